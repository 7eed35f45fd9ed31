/*
 * Shows the support contact details for the signed-in user's TPA inside the page frame that
 * BaseActivity supplies. OnCreate inflates the page into the base layout's body, binds the views,
 * optionally recolors them from the login's customization colors, and starts an asynchronous fetch
 * keyed by Singleton.Instance.TpaID. When the repository returns details, SetContactPageLayout
 * fills the address. It also hides each phone, fax, email or website row whose value is empty, and
 * wires tap handlers that pass the number or address to the dialer or an email app. The progress
 * dialog kept in a field is shown by the fetch and dismissed on the success, empty-result and
 * error paths.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Android.Content.PM;
using Android.Graphics;
using GApp = Android.App.Application;
using LantaZa.Data.Interfaces;
using LantaZa.Data;
using Android.Views;
using LantaZa.Business.Models;
using LantaZa.AndroidApp.Src.Utilities;
using Android.Util;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTask reuses an existing instance when the page is opened again, so OnCreate and the
    /// fetch run once per instance, while OnResume runs on every return.
    /// </summary>
    [Activity (LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContactActivity : BaseActivity
    {
        /// <summary>
        /// Row containers for the optional contact channels; each is shown, or set to Gone,
        /// depending on whether its value is empty.
        /// </summary>
        LinearLayout lytPhoneNumberRow;
        LinearLayout lytFaxNumberRow;
        LinearLayout lytEmailRow;
        LinearLayout lytTpaUrlRow;
        /// <summary>
        /// Wrapper for the whole contact body, made visible only after SetContactPageLayout has
        /// filled it.
        /// </summary>
        LinearLayout lytContactContents;

        ImageView imgContactIcon;
        TextView txtContactTitle;
        TextView txtTpaName;
        TextView txtAddressLine1;
        TextView txtAddressLine2;
        TextView txtAddressCity;
        TextView txtAddressStateAndZipcode;
        TextView txtPhone;
        TextView txtFax;
        TextView txtEmailId;
        TextView txtTpaUrl;

        /// <summary>
        /// Section headings; when customization applies they take the icon color, not the link
        /// color.
        /// </summary>
        TextView txtAddressTitle;
        TextView txtPhoneTitle;
        TextView txtFaxTitle;
        TextView txtEmailTitle;
        TextView txtWebsiteTitle;

        /// <summary>
        /// Shared progress dialog, created anew by GetTpaContactDetails and dismissed either by
        /// SetContactPageLayout on success or by the fetch on an empty result or error.
        /// </summary>
        Android.App.AlertDialog progressDialog;

        const string Tag = "***LantaZa.ContactActivity***";

        /// <summary>
        /// Resolved from the IoC container on each access rather than cached in a field.
        /// </summary>
        IContactRepository ContactRepository => IocRegistration.Instance.GetInstance<IContactRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            FrameLayout bodyLayout = FindViewById<FrameLayout>(Resource.Id.bodyLayout);
            // The page content is inflated into the body frame that the base layout provides, so
            // every FindViewById below searches the combined hierarchy.
            LayoutInflater.Inflate(Resource.Layout.activity_Contact, bodyLayout);

            lytPhoneNumberRow = FindViewById<LinearLayout>(Resource.Id.lytPhoneNumberRow);
            lytFaxNumberRow = FindViewById<LinearLayout>(Resource.Id.lytFaxNumberRow);
            lytEmailRow = FindViewById<LinearLayout>(Resource.Id.lytEmailRow);
            lytTpaUrlRow = FindViewById<LinearLayout>(Resource.Id.lytTpaUrlRow);
            lytContactContents = FindViewById<LinearLayout>(Resource.Id.lytContactContents);

            txtContactTitle = FindViewById<TextView>(Resource.Id.txtContactTitle);
            imgContactIcon = FindViewById<ImageView>(Resource.Id.imgContactIcon);
            txtTpaName = FindViewById<TextView>(Resource.Id.txtTpaName);
            txtAddressLine1 = FindViewById<TextView>(Resource.Id.txtAddressLine1);
            txtAddressLine2 = FindViewById<TextView>(Resource.Id.txtAddressLine2);
            txtAddressCity = FindViewById<TextView>(Resource.Id.txtAddressCity);
            txtAddressStateAndZipcode = FindViewById<TextView>(Resource.Id.txtAddressStateAndZipcode);
            txtAddressTitle = FindViewById<TextView>(Resource.Id.txtAddressTitle);
            txtPhoneTitle = FindViewById<TextView>(Resource.Id.txtPhoneTitle);
            txtFaxTitle = FindViewById<TextView>(Resource.Id.txtFaxTitle);
            txtEmailTitle = FindViewById<TextView>(Resource.Id.txtEmailTitle);
            txtWebsiteTitle = FindViewById<TextView>(Resource.Id.txtWebsiteTitle);
            txtPhone = FindViewById<TextView>(Resource.Id.txtPhone);
            txtFax = FindViewById<TextView>(Resource.Id.txtFax);
            txtEmailId = FindViewById<TextView>(Resource.Id.txtEmailId);
            txtTpaUrl = FindViewById<TextView>(Resource.Id.txtTpaUrl);

            // A customization ID above zero means the login carries custom colors; otherwise the
            // layout's default colors stay in place.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // The async void call returns at its first await, and the rest of the method resumes
            // on the UI thread when data arrives.
            GetTpaContactDetails(Singleton.Instance.TpaID);
        }

        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            // Both colors must be strings Color.ParseColor can parse, such as "#1A73E8", because
            // it throws otherwise and this runs during OnCreate.
            imgContactIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtContactTitle.SetTextColor(Color.ParseColor(iconColor));
            txtAddressTitle.SetTextColor(Color.ParseColor(iconColor));
            txtPhoneTitle.SetTextColor(Color.ParseColor(iconColor));
            txtFaxTitle.SetTextColor(Color.ParseColor(iconColor));
            txtEmailTitle.SetTextColor(Color.ParseColor(iconColor));
            txtWebsiteTitle.SetTextColor(Color.ParseColor(iconColor));

            txtPhone.SetTextColor(Color.ParseColor(textLinkColor));
            txtFax.SetTextColor(Color.ParseColor(textLinkColor));
            txtEmailId.SetTextColor(Color.ParseColor(textLinkColor));
            // The website uses SetLinkTextColor, which colors only link spans, so the URL takes
            // this color only where it is rendered as a link.
            txtTpaUrl.SetLinkTextColor(Color.ParseColor(textLinkColor));
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            SetRedDotForAlertsItem();
            SetNavDrawerIconCustomizations();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Checked on every resume so that the drawer highlights the Help/Contact entry even
            // when an existing instance is brought back.
            navigationView.Menu.FindItem(Resource.Id.nav_HelpContact).SetChecked(true);
        }

        private async void GetTpaContactDetails(long tpaID)
        {
            // The dialog is built before the network check but shown only inside it; with no
            // network the method returns without any message and nothing is fetched.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your TPA contact details..");

            try
            {
                if (LantaZa.AndroidApp.Src.Utilities.AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    ContactDetailsDTO contactDetails = await ContactRepository.GetTpaContactDetailsAsync(tpaID);

                    // A null result ends the flow here: the dialog is dismissed, a message is
                    // shown, and the contact body is never made visible.
                    if (contactDetails == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorTitle), "No details to display.");
                        return;
                    }
                    SetContactPageLayout(contactDetails);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the fetch or from filling the layout lands here; it is logged
                // under Tag and recorded locally against the Contact page ID, and the user sees a
                // generic error.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.Contact);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorTitle), "There is something wrong with your application, please contact your administrator.");
            }

        }

        private void SetContactPageLayout(ContactDetailsDTO contactDetails)
        {
            // The TPA name comes from the session, not from the fetched details.
            txtTpaName.Text = Singleton.Instance.TpaName;

            // Each present address part gets a trailing ", ", and a missing one becomes "", so the
            // checks below hide the line for any part that was null or empty.
            string address1 = string.IsNullOrEmpty(contactDetails.Address1) ? "" : contactDetails.Address1 + ", ";
            string address2 = string.IsNullOrEmpty(contactDetails.Address2) ? "" : contactDetails.Address2 + ", ";
            string addressCity = string.IsNullOrEmpty(contactDetails.City) ? "" : contactDetails.City + ", ";
            string state = string.IsNullOrEmpty(contactDetails.State) ? "" : contactDetails.State + ", ";
            // A missing zip becomes "." to close the line. For example, State "CA" with ZipCode
            // "94105" gives "CA, 94105", while State "CA" with no zip gives "CA, .".
            string zipCode = string.IsNullOrEmpty(contactDetails.ZipCode) ? "." : contactDetails.ZipCode;

            if (!string.IsNullOrEmpty(address1))
            {
                txtAddressLine1.Text = address1;
            }
            else
            {
                txtAddressLine1.Visibility = ViewStates.Gone;
            }

            if (!string.IsNullOrEmpty(address2))
            {
                txtAddressLine2.Text = address2;
            }
            else
            {
                txtAddressLine2.Visibility = ViewStates.Gone;
            }

            if (!string.IsNullOrEmpty(addressCity))
            {
                txtAddressCity.Text = addressCity;
            }
            else
            {
                txtAddressCity.Visibility = ViewStates.Gone;
            }

            // Unlike the other address lines, this one is never hidden; with neither state nor zip
            // it shows only ".".
            txtAddressStateAndZipcode.Text = state + zipCode;

            if (!string.IsNullOrEmpty(contactDetails.SupportPhoneNumber))
            {
                lytPhoneNumberRow.Visibility = ViewStates.Visible;
                txtPhone.Text = contactDetails.SupportPhoneNumber;
                // ActionDial opens the dialer with the number filled in rather than placing the
                // call; if no app handles the intent, StartActivity throws and a toast is shown
                // instead.
                txtPhone.Click += (object sender, System.EventArgs args) => {
                    try {
                        Intent callIntent = new Intent(Intent.ActionDial);
                        callIntent.SetData(Android.Net.Uri.Parse("tel:" + contactDetails.SupportPhoneNumber));
                        StartActivity(callIntent);
                    }
                    catch (System.Exception) {
                        Toast.MakeText(this, "Unable to make phone calls", ToastLength.Long).Show();
                    }
                };
            }
            else
            {
                lytPhoneNumberRow.Visibility = ViewStates.Gone;
            }

            if (!string.IsNullOrEmpty(contactDetails.SupportFaxNumber))
            {
                lytFaxNumberRow.Visibility = ViewStates.Visible;
                txtFax.Text = contactDetails.SupportFaxNumber;
                // The fax number goes through the same tel: dial intent as the phone number.
                txtFax.Click += (object sender, System.EventArgs args) => {
                    try {
                        Intent callIntent = new Intent(Intent.ActionDial);
                        callIntent.SetData(Android.Net.Uri.Parse("tel:" + contactDetails.SupportFaxNumber));
                        StartActivity(callIntent);
                    }
                    catch (System.Exception) {
                        Toast.MakeText(this, "Unable to make phone calls", ToastLength.Long).Show();
                    }
                };
            }
            else
            {
                lytFaxNumberRow.Visibility = ViewStates.Gone;
            }

            if (!string.IsNullOrEmpty(contactDetails.SupportEmailAddress))
            {
                lytEmailRow.Visibility = ViewStates.Visible;
                txtEmailId.Text = contactDetails.SupportEmailAddress;

                txtEmailId.Click += (object sender, System.EventArgs args) => {
                    try {
                        // ActionSendto with a bare mailto: limits the handlers to email apps, and
                        // the recipient is passed through ExtraEmail as a one-element array.
                        Intent intent = new Intent(Intent.ActionSendto);
                        intent.SetData(Android.Net.Uri.Parse("mailto:"));
                        intent.PutExtra(Intent.ExtraEmail, new string[] { contactDetails.SupportEmailAddress });
                        StartActivity(intent);
                    }
                    catch (System.Exception) {
                        Toast.MakeText(this, "Unable to open email client", ToastLength.Long).Show();
                    }
                };
            }
            else
            {
                lytEmailRow.Visibility = ViewStates.Gone;
            }

            if (!string.IsNullOrEmpty(contactDetails.SupportWebSite))
            {
                lytTpaUrlRow.Visibility = ViewStates.Visible;
                txtTpaUrl.Text = contactDetails.SupportWebSite;
            }
            else
            {
                lytTpaUrlRow.Visibility = ViewStates.Gone;
            }

            // Reached only when the details were non-null; revealing the body and dismissing the
            // dialog complete the success path.
            lytContactContents.Visibility = ViewStates.Visible;
            AndroidUtils.DismissDialog(progressDialog);
        }
    }
}
