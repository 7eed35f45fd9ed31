/*
 * Lets a user report a card as lost or stolen and confirm the address a replacement is shipped to.
 * The caller supplies a JSON list of states, the card detail ID, a user ID and a shipping-address
 * option ID through intent extras. When that option ID is above zero, the activity fetches the
 * page details, shows any replacement fee, and prefills the address form and state spinner. Save
 * validates the form, writes the edited values into the fetched address object and submits the
 * report. The activity ends with Result.Ok only after the success alert's button is tapped; the
 * back button, the up arrow and Cancel all end it with Result.Canceled.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content.PM;
using System.Collections.Generic;
using LantaZa.Data.Interfaces;
using LantaZa.Data;
using LantaZa.Business.Models;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.AndroidApp.Src.Adapters;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using Newtonsoft.Json;
using Google.Android.Material.TextField;
using GApp = Android.App.Application;
using Android.Graphics.Drawables;
using Android.Graphics;
using static Android.Text.Layout;
using Android.Content.Res;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// An empty label keeps the action bar title blank.
    /// </summary>
    [Activity (Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ReportCardActivity : AppCompatActivity
    {
        ImageView imgCardsIcon;
        TextView txtReportCardTitle;
        TextView txtReplacementFeeNote;
        TextView txtStatTitle;

        EditText edtAddressLine1;
        EditText edtAddressLine2;
        EditText edtCity;
        EditText edtZipcode;
        Spinner stateSpinner;

        Button btnSave;
        Button btnCancel;
        LinearLayout lytReplacementFeeNote;

        TextInputLayout address1Layout;
        TextInputLayout address2Layout;
        TextInputLayout cityLayout;
        TextInputLayout zipcodeLayout;

        ICardRepository CardRepository => IocRegistration.Instance.GetInstance<ICardRepository>();

        const string Tag = "***LantaZa.ReportCardActivity***";

        /// <summary>
        /// States come from the intent. The spinner adapter is built from this same list, so a
        /// spinner position indexes straight back into it.
        /// </summary>
        List<StateDTO> statesList;
        /// <summary>
        /// Null until the fetch succeeds, and Save does nothing while it is null. Its
        /// CardIssuanceAddress is the object that gets edited and submitted.
        /// </summary>
        LostStolenCardPageDetailsDTO reportLostOrStolenPageDetails;
        /// <summary>
        /// Read from intent extras, defaulting to 0 when absent.
        /// </summary>
        long participantDependentCardDetailId;
        long userID;
        /// <summary>
        /// Only a value above zero triggers the page-details fetch in OnCreate.
        /// </summary>
        int cardShippingAddressOptionID;

        /// <summary>
        /// Each network call replaces this with a new dialog carrying that call's message.
        /// </summary>
        Android.App.AlertDialog progressDialog;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_ReportCard);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            // Enabling the up arrow makes taps on it arrive in OnOptionsItemSelected as
            // Android.Resource.Id.Home.
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // These keys must exactly match those the caller used, including the lowercase first
            // letter of "cardShippingAddressOptionID".
            statesList = JsonConvert.DeserializeObject<List<StateDTO>>(Intent.GetStringExtra("StatesListKey"));
            participantDependentCardDetailId = Intent.GetLongExtra("ParticipantDependentCardDetailID", 0);
            userID = Intent.GetLongExtra("CardUserIDKey", 0);
            cardShippingAddressOptionID = Intent.GetIntExtra("cardShippingAddressOptionID", 0);

            imgCardsIcon = FindViewById<ImageView>(Resource.Id.imgCardsIcon);
            txtReportCardTitle = FindViewById<TextView>(Resource.Id.txtReportCardTitle);
            txtReplacementFeeNote = FindViewById<TextView>(Resource.Id.txtReplacementFeeNote);
            edtAddressLine1 = FindViewById<EditText>(Resource.Id.edtAddressLine1);
            edtAddressLine2 = FindViewById<EditText>(Resource.Id.edtAddressLine2);
            edtCity = FindViewById<EditText>(Resource.Id.edtCity);
            edtZipcode = FindViewById<EditText>(Resource.Id.edtZipcode);
            stateSpinner = FindViewById<Spinner>(Resource.Id.stateSpinner);
            lytReplacementFeeNote = FindViewById<LinearLayout>(Resource.Id.lytPayPeriodInfo);
            txtStatTitle = FindViewById<TextView>(Resource.Id.txtStatTitle);

            address1Layout = FindViewById<TextInputLayout>(Resource.Id.address1Layout);
            address2Layout = FindViewById<TextInputLayout>(Resource.Id.address2Layout);
            cityLayout = FindViewById<TextInputLayout>(Resource.Id.cityLayout);
            zipcodeLayout = FindViewById<TextInputLayout>(Resource.Id.zipcodeLayout);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnSave = FindViewById<Button>(Resource.Id.btnSave);

            btnSave.Click += SaveButtonOnClick;
            btnCancel.Click += CancelButtonOnClick;

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // With an option ID of 0 nothing is fetched, so the form stays empty and Save
            // validates but never submits, because the details stay null.
            if (cardShippingAddressOptionID > 0)
            {
                GetLostStolenCardPageDetails();
            }
        }

        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgCardsIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtReportCardTitle.SetTextColor(Color.ParseColor(iconColor));
            txtStatTitle.SetTextColor(Color.ParseColor(iconColor));
            address1Layout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            address2Layout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            cityLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            zipcodeLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            // The fee note's background must be a GradientDrawable or this cast throws. It is
            // recolored with AndroidUtils.TintAndParseColor applied to the icon color and 0.5,
            // then assigned back.
            GradientDrawable lytBgShape = (GradientDrawable)lytReplacementFeeNote.Background;
            lytBgShape.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytReplacementFeeNote.Background = lytBgShape;

            btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // Home is the up arrow enabled in OnCreate; it closes the page as a cancel, the same
            // as the Cancel button and back.
            if (id == Android.Resource.Id.Home)
            {
                SetResult(Result.Canceled);
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        void CancelButtonOnClick(object sender, System.EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        /// <summary>
        /// Back ends the page the same way Cancel does, with Result.Canceled.
        /// </summary>
        public override void OnBackPressed()
        {
            SetResult(Result.Canceled);
            Finish();
        }

        void SaveButtonOnClick(object sender, System.EventArgs e)
        {
            // Validation runs first, so its error dialogs appear even when page details were never
            // loaded; the null check then stops the submit without any message.
            bool isValid = ValidateFields();
            if (!isValid || reportLostOrStolenPageDetails == null)
            {
                return;
            }

            // Trimmed form values overwrite the fetched address in place, so the submitted object
            // keeps any address fields the form does not edit.
            reportLostOrStolenPageDetails.CardIssuanceAddress.AddressLine1 = edtAddressLine1.Text.Trim();
            reportLostOrStolenPageDetails.CardIssuanceAddress.AddressLine2 = edtAddressLine2.Text.Trim();
            reportLostOrStolenPageDetails.CardIssuanceAddress.City = edtCity.Text.Trim();
            reportLostOrStolenPageDetails.CardIssuanceAddress.ZipCode = edtZipcode.Text.Trim();
            // The selected position maps to a StateDTO because the adapter wraps statesList; for
            // example, position 2 gives statesList[2].StateID.
            reportLostOrStolenPageDetails.CardIssuanceAddress.StateID = statesList[stateSpinner.SelectedItemPosition].StateID;

            // Replacement is always requested from this page, so the allowed flag is passed as
            // true.
            ReportLostStolen(participantDependentCardDetailId, Singleton.Instance.LoginDetails.LoginName, reportLostOrStolenPageDetails.CardIssuanceAddress, true);
        }

        async void ReportLostStolen(long participantDependentCardDetailId, string loginName, CardIssuanceAddressDTO cardIssuanceAddress, bool isLostStolenCardReplacementAllowed)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Reporting your Card as Lost/Stolen..");

            try
            {
                // With no network this method shows nothing and the report is not sent.
                if (LantaZa.AndroidApp.Src.Utilities.AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    bool isSuccess = await CardRepository.ReportLostStolenAsync(participantDependentCardDetailId, loginName, cardIssuanceAddress, isLostStolenCardReplacementAllowed);

                    // The dialog is dismissed before branching so that neither result dialog
                    // overlaps it. On failure the page stays open for another try; on success,
                    // DisplayAlert's button ends it.
                    AndroidUtils.DismissDialog(progressDialog);
                    if (isSuccess)
                    {
                        DisplayAlert(this, "", "You have reported your card as Lost/Stolen.");
                    }
                    else
                    {
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorTitle), "There was a problem Reporting your card as Lost/Stolen! Please try again later.");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged under Tag, recorded locally against the ReportCard page ID
                // and shown as a generic error, and the page stays open.
                global::Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.ReportCard);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }

        async void GetLostStolenCardPageDetails()
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your Card Details..");

            try
            {
                if (LantaZa.AndroidApp.Src.Utilities.AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    // The request combines the user ID from the intent with the participant and
                    // organization IDs of the current login.
                    reportLostOrStolenPageDetails = await CardRepository.GetLostStolenCardPageDetailsAsync(userID, Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.LoginDetails.OrganizationID, cardShippingAddressOptionID);
                    AndroidUtils.DismissDialog(progressDialog);

                    // A null result leaves the form unfilled and the spinner without an adapter,
                    // since both are set only in SetReportCardPageLayout.
                    if (reportLostOrStolenPageDetails == null)
                    {
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorTitle), "No details to display");
                        return;
                    }
                    SetReportCardPageLayout(reportLostOrStolenPageDetails);
                }
            }
            catch (System.Exception ex)
            {
                global::Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.ReportCard);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private void SetReportCardPageLayout(LostStolenCardPageDetailsDTO lostOrStolenPageDetails)
        {
            // The fee note appears only for a positive fee; the resource string's "~$$~"
            // placeholder is replaced with the fee as formatted by AppUtils.ConvertToCurrency.
            if (lostOrStolenPageDetails.CardReplacementFee > 0)
            {
                lytReplacementFeeNote.Visibility = ViewStates.Visible;
                txtReplacementFeeNote.Text = Resources.GetString(Resource.String.ReplacementFeeNote).Replace("~$$~", Business.Utilities.AppUtils.ConvertToCurrency(lostOrStolenPageDetails.CardReplacementFee));
            }
            else
            {
                lytReplacementFeeNote.Visibility = ViewStates.Gone;
            }

            edtAddressLine1.Text = lostOrStolenPageDetails.CardIssuanceAddress.AddressLine1;
            edtAddressLine2.Text = lostOrStolenPageDetails.CardIssuanceAddress.AddressLine2;
            edtCity.Text = lostOrStolenPageDetails.CardIssuanceAddress.City;
            edtZipcode.Text = lostOrStolenPageDetails.CardIssuanceAddress.ZipCode;

            // The adapter is attached only here, after details arrive, so the spinner is empty
            // until the fetch succeeds.
            StateSpinnerAdapter stateSpinnerAdapter = new StateSpinnerAdapter(this, statesList);
            stateSpinner.Adapter = stateSpinnerAdapter;

            // Linear search for the address's state. For example, with StateIDs [5, 12, 30] and a
            // StateID of 12, the loop stops at position 1. If no ID matches, no selection is set
            // and the spinner keeps its default position.
            int position = 0;
            foreach (StateDTO state in statesList)
            {
                if (state.StateID == lostOrStolenPageDetails.CardIssuanceAddress.StateID)
                {
                    stateSpinner.SetSelection(position);
                    break;
                }
                position++;
            }
        }

        private bool ValidateFields()
        {
            string addressLine1 = edtAddressLine1.Text.Trim();

            if (string.IsNullOrEmpty(addressLine1))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorTitle), "Address Line 1 cannot be empty.");
                return false;
            }

            string city = edtCity.Text.Trim();
            if (string.IsNullOrEmpty(city))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorTitle), "Please enter the city name.");
                return false;
            }

            string zipCode = edtZipcode.Text.Trim();
            // Only the trimmed length is tested: 5 or 9 characters pass, so "123456789" is
            // accepted while "12345-6789", at 10 characters, is rejected.
            if (zipCode.Length != 5 && zipCode.Length != 9)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorTitle), "Please enter a valid Zip Code.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the success alert with a single stretched OK button whose tap closes the page
        /// with Result.Ok.
        /// </summary>
        private void DisplayAlert(Context context, string title, string message)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(context);

            // An empty title, as the success call passes, leaves the dialog untitled.
            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }

            builder.SetMessage(message);
            // A null handler still creates the neutral button; its actual behavior is attached
            // after Show.
            builder.SetNeutralButton(Resource.String.ok, (System.EventHandler<DialogClickEventArgs>)null);
            Android.App.AlertDialog dialog = builder.Create();
            // Touches outside the dialog do not dismiss it.
            dialog.SetCanceledOnTouchOutside(false);

            // A dialog cannot be shown for an activity whose window is going away, so the alert is
            // skipped once the activity is finishing.
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            // GetButton returns the button only after the dialog is shown, which is why this step
            // follows Show; the new LayoutParams stretch the button across the bar and center it.
            Button neutralButton = dialog.GetButton((int)(DialogButtonType.Neutral));
            var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            layoutParams.Weight = 1f;
            layoutParams.Gravity = GravityFlags.Center;
            neutralButton.LayoutParameters = layoutParams;
            // The IsShowing guard makes a second tap do nothing; the first tap dismisses the
            // dialog, sets Result.Ok for the caller and finishes the activity.
            neutralButton.Click += (object sender, System.EventArgs args) => {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();

                    SetResult(Result.Ok);

                    Finish();
                }
            };
        }
    }
}
