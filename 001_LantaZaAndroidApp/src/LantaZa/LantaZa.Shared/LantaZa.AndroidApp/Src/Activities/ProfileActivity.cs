/*
 * Shows the logged-in participant's profile page and reopens it for editing. OnCreate inflates the
 * page into the base activity's content frame, binds the views, and shows the "TouchIDKey"
 * preference as ON or OFF. It then wires the click handlers, applies optional login colours, and
 * starts an async fetch of the participant's details. GetParticipantDetails stores the result in
 * profileDetails and hands it to SetProfilePageLayout, which fills the views and hides empty rows.
 * The edit icon sends that same stored object as JSON to ProfileEditActivity, and an Ok result for
 * the edit request code fetches the details again so the page shows the saved changes.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.Core.Content;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Implementations;
using LantaZa.Data.Interfaces;
using Newtonsoft.Json;
using System;
using System.Linq;
using Intent = Android.Content.Intent;
using Xamarin.Essentials;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop makes a launch that targets this activity while it is already on top reuse this
    /// instance instead of stacking a second copy; the screen is locked to portrait.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProfileActivity : BaseActivity
    {
        private LinearLayout lytBanking,lytHomePhoneRow,lytWorkPhoneRow, lytFSAStoreAccessSettings;
        private ImageView imgProfileIcon,imgEditProfileIcon,imgBankingIcon,imgDeclineAlertMobile, imgDeclineAlertPortal, imgAuthAlertMobile, imgAuthAlertPortal, imgMobilePhoneIcon, imgSettingsIcon;
        private TextView txtTouchIDStatus,txtProfilePageTitle,txtProfileName,txtMobilePhone,txtAddressLine1,txtAddressLine2,txtCity,txtState,txtZipCode,txtHomePhone,txtWorkPhone,txtEmail,txtDeclinesTitle, txtAuthTitle;
        /// <summary>
        /// A new dialog is made on every fetch; the success, empty-result and error paths each
        /// dismiss it.
        /// </summary>
        private AlertDialog progressDialog;

        private const String Tag = "***LantaZa.ProfileActivity***";
        /// <summary>
        /// Resolves the repository from the container on every access; nothing is cached on the
        /// activity.
        /// </summary>
        private IProfileRepository ProfileRepository { get => IocRegistration.Instance.GetInstance<IProfileRepository>(); }
        /// <summary>
        /// Stays null until a fetch returns; the edit icon does nothing while it is null. A fetch
        /// that returns null sets it back to null, but a fetch that throws leaves the previous
        /// value in place.
        /// </summary>
        ParticipantDetailsDTO profileDetails = null;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The frame comes from the layout set up by base.OnCreate, so the page's own views
            // exist only after this inflation; every FindViewById below depends on it.
            var frameLayout = FindViewById<FrameLayout>(Resource.Id.baseContentFrameLayout);
            LayoutInflater.Inflate(Resource.Layout.ActivityProfile, frameLayout);

            //UI Elements
            lytBanking = FindViewById<LinearLayout>(Resource.Id.lytBanking);
            lytHomePhoneRow = FindViewById<LinearLayout>(Resource.Id.lytHomePhoneRow);
            lytWorkPhoneRow = FindViewById<LinearLayout>(Resource.Id.lytWorkPhoneRow);
            lytFSAStoreAccessSettings = FindViewById<LinearLayout>(Resource.Id.lytFSAStoreAccessSettings);

            imgProfileIcon = FindViewById<ImageView>(Resource.Id.imgProfileIcon);
            imgEditProfileIcon = FindViewById<ImageView>(Resource.Id.imgEditProfileIcon);
            imgBankingIcon = FindViewById<ImageView>(Resource.Id.imgBankingIcon);
            imgMobilePhoneIcon = FindViewById<ImageView>(Resource.Id.imgMobilePhoneIcon);
            imgSettingsIcon = FindViewById<ImageView>(Resource.Id.imgSettingsIcon);
            imgDeclineAlertMobile = FindViewById<ImageView>(Resource.Id.imgDeclineAlertMobile);
            imgDeclineAlertPortal = FindViewById<ImageView>(Resource.Id.imgDeclineAlertPortal);
            imgAuthAlertMobile = FindViewById<ImageView>(Resource.Id.imgAuthAlertMobile);
            imgAuthAlertPortal = FindViewById<ImageView>(Resource.Id.imgAuthAlertPortal);

            txtProfilePageTitle = FindViewById<TextView>(Resource.Id.txtProfilePageTitle);
            txtDeclinesTitle = FindViewById<TextView>(Resource.Id.txtDeclinesTitle);
            txtAuthTitle = FindViewById<TextView>(Resource.Id.txtAuthTitle);
            txtProfileName = FindViewById<TextView>(Resource.Id.txtProfileName);
            txtMobilePhone = FindViewById<TextView>(Resource.Id.txtMobilePhone);
            txtAddressLine1 = FindViewById<TextView>(Resource.Id.txtAddressLine1);
            txtAddressLine2 = FindViewById<TextView>(Resource.Id.txtAddressLine2);
            txtCity = FindViewById<TextView>(Resource.Id.txtCity);
            txtState = FindViewById<TextView>(Resource.Id.txtState);
            txtZipCode = FindViewById<TextView>(Resource.Id.txtZipCode);
            txtHomePhone = FindViewById<TextView>(Resource.Id.txtHomePhone);
            txtWorkPhone = FindViewById<TextView>(Resource.Id.txtWorkPhone);
            txtEmail = FindViewById<TextView>(Resource.Id.txtEmail);
            txtTouchIDStatus = FindViewById<TextView>(Resource.Id.txtTouchIDStatus);

            // Preferences.Get returns the default false when the key was never stored, so a fresh
            // install shows OFF.
            bool touchIDEnabled = Preferences.Get("TouchIDKey", false);

            if (touchIDEnabled)
            {
                txtTouchIDStatus.Text = "ON";
                txtTouchIDStatus.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.colorOn));
            }
            else
            {
                txtTouchIDStatus.Text = "OFF";
                txtTouchIDStatus.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.colorOff));
            }

            //Dynamic ClickHandlers
            imgEditProfileIcon.Click += EditProfileIconOnClick;
            lytBanking.Click += BankingOnClick;
            // Settings opens as a plain StartActivity call; unlike editing, no result comes back
            // here.
            lytFSAStoreAccessSettings.Click += (sender, e) => StartActivity(new Intent(this, typeof(FSAStoreAccessSettingsActivity)));

            // Colours are applied only when the login carries a positive customization ID;
            // Color.ParseColor throws on a malformed colour string.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(iconColor: Singleton.Instance.LoginDetails.IconColor,
                                       textLinkColor: Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // The fetch is async void, so OnCreate returns and the page shows before the data
            // arrives.
            GetParticipantDetails(Singleton.Instance.LoginDetails.UserID);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            // These run once per creation, after OnCreate has bound this page's views.
            SetRedDotForAlertsItem();
            SetNavDrawerIconCustomizations();
        }

        /// <summary>
        /// Each listed icon gets a colour filter and each title gets the same colour; the parsing
        /// happens once per call to ParseColor.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgProfileIcon.SetColorFilter(Color.ParseColor(iconColor));
            imgEditProfileIcon.SetColorFilter(Color.ParseColor(iconColor));
            imgBankingIcon.SetColorFilter(Color.ParseColor(iconColor));
            imgSettingsIcon.SetColorFilter(Color.ParseColor(iconColor));

            txtProfilePageTitle.SetTextColor(Color.ParseColor(iconColor));
            txtAuthTitle.SetTextColor(Color.ParseColor(iconColor));
            txtDeclinesTitle.SetTextColor(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// Banking opens with a plain StartActivity call, so the profile is not re-fetched on
        /// return.
        /// </summary>
        private void BankingOnClick(object sender, EventArgs e)
        {
            Intent intentDetailsPage = new Intent(this, typeof(BankingActivity));
            StartActivity(intentDetailsPage);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // This runs on every return to the foreground, for example coming back from Banking,
            // so the drawer marks Profile again.
            navigationView.Menu.FindItem(Resource.Id.nav_Profile).SetChecked(true);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only the edit request is handled. A cancelled edit or any other request code leaves
            // the page as it is.
            if (requestCode == AndroidConstants.PROFILE_EDIT_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    GetParticipantDetails(Singleton.Instance.LoginDetails.UserID);
                }
            }
        }

        private void EditProfileIconOnClick(object sender, EventArgs e)
        {
            // Taps before the first successful fetch, or after one that returned null, are
            // ignored.
            if (profileDetails != null)
            {
                Intent intentEditPage = new Intent(this, typeof(ProfileEditActivity));
                // The whole DTO travels as a JSON string under "ParticipantInfoDTOKey"; the edit
                // screen gets a copy, not this instance.
                intentEditPage.PutExtra("ParticipantInfoDTOKey", JsonConvert.SerializeObject(profileDetails));
                StartActivityForResult(intentEditPage, AndroidConstants.PROFILE_EDIT_REQUEST_CODE);
            }
        }

        /// <summary>
        /// Everything runs inside one try, so exceptions from the repository or from
        /// SetProfilePageLayout end in the catch and are not lost by async void. When no network is
        /// available, nothing is shown or fetched and the page keeps its current contents.
        /// </summary>
        private async void GetParticipantDetails(long userID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Profile Details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var details = await ProfileRepository.GetParticipantDetailsAsync(userID);
                    // The field is assigned before the null check, so an empty result also
                    // disables the edit icon.
                    profileDetails = details;

                    if (profileDetails == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorAlertTitle), "No details to display");
                        return;
                    }

                    SetProfilePageLayout(profileDetails);
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception ex)
            {
                // The error is written to the Android log and to the local log. The dialog is
                // closed before the generic message appears so the two never overlap.
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 14);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorAlertTitle), $"There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name; the method reads only the object passed
        /// in.
        /// </summary>
        private void SetProfilePageLayout(ParticipantDetailsDTO profileDetails)
        {
            txtProfileName.Text = profileDetails.FullName;

            // An empty mobile number makes the row Invisible, which keeps its space, while the
            // other optional rows below use Gone and collapse.
            if (!string.IsNullOrEmpty(profileDetails.MobilePhone))
                txtMobilePhone.Text = profileDetails.MobilePhone;
            else
            {
                txtMobilePhone.Visibility = Android.Views.ViewStates.Invisible;
                imgMobilePhoneIcon.Visibility = Android.Views.ViewStates.Invisible;
            }

            // Address must be non-null; a null Address throws here and the caller's catch shows
            // the generic error instead of a partial page.
            if (!string.IsNullOrEmpty(profileDetails.Address.Address1))
            {
                txtAddressLine1.Text = profileDetails.Address.Address1;
                txtAddressLine1.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                txtAddressLine1.Visibility = Android.Views.ViewStates.Gone;
            }


            if (!string.IsNullOrEmpty(profileDetails.Address.Address2))
            {
                txtAddressLine2.Text = profileDetails.Address.Address2;
                txtAddressLine2.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                txtAddressLine2.Visibility = Android.Views.ViewStates.Gone;
            }

            // City is trimmed only for the test, so a whitespace-only city is hidden, but a real
            // city is shown untrimmed; a null City throws.
            if (!string.IsNullOrEmpty(profileDetails.Address.City.Trim()))
            {
                txtCity.Text = profileDetails.Address.City;
                txtCity.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                txtCity.Visibility = Android.Views.ViewStates.Gone;
            }

            // The state name is found by matching Address.StateID in the States list. When nothing
            // matches, FirstOrDefault gives null and the field shows empty.
            txtState.Text = profileDetails.States.Where(x => x.StateID == profileDetails.Address.StateID).Select(x => x.Name).FirstOrDefault();

            // The zip code is shown as given, with no emptiness check, so an empty value leaves a
            // blank field rather than a hidden one.
            txtZipCode.Text = profileDetails.Address.ZipCode;

            if (!string.IsNullOrEmpty(profileDetails.HomePhone))
            {
                txtHomePhone.Text = profileDetails.HomePhone;
                lytHomePhoneRow.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                lytHomePhoneRow.Visibility = Android.Views.ViewStates.Gone;
            }

            if (!string.IsNullOrEmpty(profileDetails.WorkPhone))
            {
                txtWorkPhone.Text = profileDetails.WorkPhone;
                lytWorkPhoneRow.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                lytWorkPhoneRow.Visibility = Android.Views.ViewStates.Gone;
            }
            
            // Email is trimmed before display; a null address throws into the caller's catch.
            txtEmail.Text = profileDetails.EmailAddress.Trim();

            #region Declines Subscription Icon
            // A subscription record counts only when it exists and has a positive ID; each of its
            // four flags then picks check_on or check_off for its own icon.
            if (profileDetails.ParticipantAlertSubscription != null && profileDetails.ParticipantAlertSubscription.ParticipantAlertSubscriptionID > 0)
            {
                if (profileDetails.ParticipantAlertSubscription.IsDebitCardTXDeclinedAlertSubscribedForMobile)
                    imgDeclineAlertMobile.SetBackgroundResource(Resource.Drawable.check_on);
                else
                    imgDeclineAlertMobile.SetBackgroundResource(Resource.Drawable.check_off);

                if (profileDetails.ParticipantAlertSubscription.IsDebitCardTXDeclinedAlertSubscribedForPortal)
                    imgDeclineAlertPortal.SetBackgroundResource(Resource.Drawable.check_on);
                else
                    imgDeclineAlertPortal.SetBackgroundResource(Resource.Drawable.check_off);

                if (profileDetails.ParticipantAlertSubscription.IsDebitCardTXAuthorizedAlertSubscribedForMobile)
                    imgAuthAlertMobile.SetBackgroundResource(Resource.Drawable.check_on);
                else
                    imgAuthAlertMobile.SetBackgroundResource(Resource.Drawable.check_off);

                if (profileDetails.ParticipantAlertSubscription.IsDebitCardTXAuthorizedAlertSubscribedForPortal)
                    imgAuthAlertPortal.SetBackgroundResource(Resource.Drawable.check_on);
                else
                    imgAuthAlertPortal.SetBackgroundResource(Resource.Drawable.check_off);
            }
            else
            {
                // Without a record, both mobile alerts show as on and both portal alerts as off.
                imgDeclineAlertMobile.SetBackgroundResource(Resource.Drawable.check_on);
                imgAuthAlertMobile.SetBackgroundResource(Resource.Drawable.check_on);
                imgDeclineAlertPortal.SetBackgroundResource(Resource.Drawable.check_off);
                imgAuthAlertPortal.SetBackgroundResource(Resource.Drawable.check_off);
            }
            #endregion
        }
    }
}
