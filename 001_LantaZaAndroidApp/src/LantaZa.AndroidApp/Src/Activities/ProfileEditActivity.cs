/*
 * Lets a signed-in participant view and change their name, address, phone numbers, email and
 * debit-card alert settings, plus a locally stored Touch ID preference. OnCreate binds every view
 * and reads the participant JSON passed in the starting intent. It may recolor the page from the
 * login customization, then fills the form through SetUpProfileData. Save runs ValidateFields,
 * builds a SaveParticipantDetailsDTO and sends it through the profile repository, finishing with
 * Ok on success, while Cancel and the up arrow finish with Canceled. Turning off the mobile
 * authorization alert asks for confirmation and password re-entry, and each refusal or failure in
 * that flow turns the switch back on. Methods share state through the view fields, the
 * deserialized participantInfoDto and the single progressDialog field.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using System;
using Google.Android.Material.TextField;
using Xamarin.Essentials;
using LantaZa.Business.Utilities;
using Newtonsoft.Json;
using LantaZa.Data.Interfaces;
using LantaZa.Data;
using AlertDialog = Android.App.AlertDialog;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// The screen is fixed to portrait, and SingleInstance launch mode keeps this activity alone in
    /// its own task.
    /// </summary>
    [Activity(Label = "", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProfileEditActivity : AppCompatActivity
    {
        private TextView txtPageTitle, txtNoEditPermissionNote;
        private TextView txtNameTitle, txtAddressTitle, txtStateTitle, txtPhoneNumbersTitles, txtEmailTitle, txtLoginTitle, txtDebitCardSubsTitle, txtDeclinesTitle, txtAuthTitle;
        private ImageView imgProfileIcon;
        private TextInputLayout firstNameLayout, middleInitialLayout, lastNameLayout, address1LAyout, address2Layout, cityLayout, zipcodeLayout, mobileLayout, homeLayout, workLayout, emailLayout;
        private LinearLayout lytDemographicsContents, lytNoEditPermissions;
        private TextInputEditText edtFirstName, edtMiddleName, edtLastName, edtAddressLine1, edtAddressLine2, edtCity, edtZipCode, edtMobilePhone, edtHomePhone, edtWorkPhone, edtEmailId;
        private Switch switchTouchID, switchDebitCardDeclineMobile, switchDebitCardDeclinePortal, switchDebitCardAuthMobile, switchDebitCardAuthPortal;
        private Button btnCancel, btnSave;
        private View dividerLine1, dividerLine2;
        private Spinner spinnerStatesList;
        /// <summary>
        /// Log tag used when the async handlers write caught exceptions to the Android log.
        /// </summary>
        private const string Tag = "***LantaZa.ProfileEditActivity***";
        /// <summary>
        /// Deserialized once in OnCreate and read by SetUpProfileData and SaveButtonClick. The save
        /// path takes the address ID, the state list and the portal alert values from this object,
        /// not from the screen.
        /// </summary>
        private ParticipantDetailsDTO participantInfoDto;
        /// <summary>
        /// Shared by the password check and the save. Each of them builds a fresh progress dialog
        /// and stores it here before showing it.
        /// </summary>
        private AlertDialog progressDialog;

        #region implementation of abstract methods

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field.
        /// </summary>
        private IProfileRepository ProfileRepository => IocRegistration.Instance.GetInstance<IProfileRepository>();

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The content view must be set before the FindViewById calls below, because they look
            // views up in this layout.
            SetContentView(Resource.Layout.activity_edit_profile);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            // The toolbar becomes the action bar, and its up arrow arrives in
            // OnOptionsItemSelected as the Home item.
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            lytDemographicsContents = FindViewById<LinearLayout>(Resource.Id.lytDemographicsContent);
            lytNoEditPermissions = FindViewById<LinearLayout>(Resource.Id.lytNoEditPermissions);
            txtNoEditPermissionNote = FindViewById<TextView>(Resource.Id.txtEditNotPossibleNote);

            txtPageTitle = FindViewById<TextView>(Resource.Id.txtPageTitle);
            imgProfileIcon = FindViewById<ImageView>(Resource.Id.imgProfileIcon);
            txtNameTitle = FindViewById<TextView>(Resource.Id.txtNameTitle);
            txtAddressTitle = FindViewById<TextView>(Resource.Id.txtAddressTitle);
            txtStateTitle = FindViewById<TextView>(Resource.Id.txtStateTitle);
            txtPhoneNumbersTitles = FindViewById<TextView>(Resource.Id.txtPhoneNumbersTitle);
            txtEmailTitle = FindViewById<TextView>(Resource.Id.txtEmailTitle);
            txtLoginTitle = FindViewById<TextView>(Resource.Id.txtLoginTitle);
            txtDebitCardSubsTitle = FindViewById<TextView>(Resource.Id.txtDebitCardAlertsTitle);
            txtDeclinesTitle = FindViewById<TextView>(Resource.Id.txtDeclinesTitle);
            txtAuthTitle = FindViewById<TextView>(Resource.Id.txtAuthTitle);

            dividerLine1 = FindViewById<View>(Resource.Id.dividerLine1);
            dividerLine2 = FindViewById<View>(Resource.Id.dividerLine2);

            firstNameLayout = FindViewById<TextInputLayout>(Resource.Id.firstNameTextInputLayout);
            middleInitialLayout = FindViewById<TextInputLayout>(Resource.Id.middleInitialTextInputLayout);
            lastNameLayout = FindViewById<TextInputLayout>(Resource.Id.lastNameTextInputLayout);
            address1LAyout = FindViewById<TextInputLayout>(Resource.Id.line1TextInputLayout);
            address2Layout = FindViewById<TextInputLayout>(Resource.Id.line2TextInputLayout);
            cityLayout = FindViewById<TextInputLayout>(Resource.Id.cityTextInputLayout);
            zipcodeLayout = FindViewById<TextInputLayout>(Resource.Id.zipCodeTextInputLayout);
            mobileLayout = FindViewById<TextInputLayout>(Resource.Id.mobileTextInputLayout);
            homeLayout = FindViewById<TextInputLayout>(Resource.Id.homeTextInputLayout);
            workLayout = FindViewById<TextInputLayout>(Resource.Id.workTextInputLayout);
            emailLayout = FindViewById<TextInputLayout>(Resource.Id.emailTextInputLayout);

            edtFirstName = FindViewById<TextInputEditText>(Resource.Id.ediTextMemberFirstName);
            edtMiddleName = FindViewById<TextInputEditText>(Resource.Id.ediTextMemberMI);
            edtLastName = FindViewById<TextInputEditText>(Resource.Id.ediTextMemberLastName);
            edtAddressLine1 = FindViewById<TextInputEditText>(Resource.Id.edtTextLine1);
            edtAddressLine2 = FindViewById<TextInputEditText>(Resource.Id.edtTextLine2);
            edtCity = FindViewById<TextInputEditText>(Resource.Id.edtTextCity);
            edtZipCode = FindViewById<TextInputEditText>(Resource.Id.edtTextZipCode);
            edtMobilePhone = FindViewById<TextInputEditText>(Resource.Id.edtTextMobilePhoneNumber);
            edtHomePhone = FindViewById<TextInputEditText>(Resource.Id.edtTextHomePhoneNumber);
            edtWorkPhone = FindViewById<TextInputEditText>(Resource.Id.edtTextWorkPhoneNumber);
            edtEmailId = FindViewById<TextInputEditText>(Resource.Id.edtTextEmailId);

            switchTouchID = FindViewById<Switch>(Resource.Id.touchIDSwitch);
            switchDebitCardDeclineMobile = FindViewById<Switch>(Resource.Id.switchDebitCardDeclinedMobile);
            switchDebitCardDeclinePortal = FindViewById<Switch>(Resource.Id.switchDebitCardDeclinedPortal);
            switchDebitCardAuthMobile = FindViewById<Switch>(Resource.Id.switchDebitAuthMobile);
            switchDebitCardAuthPortal = FindViewById<Switch>(Resource.Id.switchDebitAuthPortal);
            // This handler is attached before SetUpProfileData runs, and it acts only when the
            // switch turns off. Loading data can therefore open the confirmation dialog only if
            // the switch was on and the loaded state turns it off.
            switchDebitCardAuthMobile.CheckedChange += DebitCardAuthAlertMobileSwitchToggle;


            btnCancel = FindViewById<Button>(Resource.Id.btnClose);
            btnSave = FindViewById<Button>(Resource.Id.btnDebitCardRequestSubmit);
            spinnerStatesList = FindViewById<Spinner>(Resource.Id.spinnerStatesList);

            // The saved preference sets the starting state of the Touch ID switch, and it reads as
            // false when the key was never written.
            var touchIDKey = Preferences.Get("TouchIDKey", false);

            if (touchIDKey == true)
            {
                switchTouchID.Checked = true;
            }
            else
            {
                switchTouchID.Checked = false;
            }

            // The handler is attached only after the initial Checked assignment, so restoring the
            // saved state does not run the credential check.
            switchTouchID.CheckedChange += TouchIDSwitchToggleEvent;


            btnSave.Click += SaveButtonClick;
            btnCancel.Click += CancelButtonClick;

            Intent intent = Intent;
            // The starting activity must supply the participant as JSON under this key, because
            // everything SetUpProfileData shows comes from it.
            participantInfoDto = JsonConvert.DeserializeObject<ParticipantDetailsDTO>(intent.GetStringExtra("ParticipantInfoDTOKey"));

            // Custom colors apply only when the login details carry a positive customization
            // element ID; otherwise the layout's own colors stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // Runs last so that every view field above is already bound and every handler is
            // already attached.
            SetUpProfileData();
        }

        /// <summary>
        /// Recolors titles, dividers, hints, switches and buttons from one color string.
        /// Color.ParseColor throws for a string it cannot parse, so iconColor must be a color
        /// string in a form like #RRGGBB or #AARRGGBB.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgProfileIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtPageTitle.SetTextColor(Color.ParseColor(iconColor));

            // The cast needs the notice panel's background to be a GradientDrawable, and any other
            // drawable type throws InvalidCastException. The fill comes from
            // AndroidUtils.TintAndParseColor with a factor of 0.5, and the drawable is then
            // assigned back.
            GradientDrawable drawable = (GradientDrawable)lytNoEditPermissions.Background;
            drawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytNoEditPermissions.Background = drawable;
            txtNameTitle.SetTextColor(Color.ParseColor(iconColor));
            txtAddressTitle.SetTextColor(Color.ParseColor(iconColor));
            txtStateTitle.SetTextColor(Color.ParseColor(iconColor));
            txtPhoneNumbersTitles.SetTextColor(Color.ParseColor(iconColor));
            txtEmailTitle.SetTextColor(Color.ParseColor(iconColor));
            txtLoginTitle.SetTextColor(Color.ParseColor(iconColor));
            txtDebitCardSubsTitle.SetTextColor(Color.ParseColor(iconColor));
            txtDeclinesTitle.SetTextColor(Color.ParseColor(iconColor));
            txtAuthTitle.SetTextColor(Color.ParseColor(iconColor));

            dividerLine1.SetBackgroundColor(Color.ParseColor(iconColor));
            dividerLine2.SetBackgroundColor(Color.ParseColor(iconColor));

            // ColorStateList.ValueOf gives a single color that is used for every state of each
            // input layout's hint.
            firstNameLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            middleInitialLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            lastNameLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            address1LAyout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            address2Layout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            cityLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            zipcodeLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            mobileLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            homeLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            workLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            emailLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));


            // Each switch gets a thumb tint list and a track tint list, both built by AndroidUtils
            // from the same icon color.
            switchTouchID.ThumbTintList = AndroidUtils.GetCustomThumbForSwitch(iconColor);
            switchTouchID.TrackTintList = AndroidUtils.GetCustomTrackForSwitch(iconColor);
            switchDebitCardDeclineMobile.ThumbTintList = AndroidUtils.GetCustomThumbForSwitch(iconColor);
            switchDebitCardDeclineMobile.TrackTintList = AndroidUtils.GetCustomTrackForSwitch(iconColor);
            switchDebitCardDeclinePortal.ThumbTintList = AndroidUtils.GetCustomThumbForSwitch(iconColor);
            switchDebitCardDeclinePortal.TrackTintList = AndroidUtils.GetCustomTrackForSwitch(iconColor);
            switchDebitCardAuthMobile.ThumbTintList = AndroidUtils.GetCustomThumbForSwitch(iconColor);
            switchDebitCardAuthMobile.TrackTintList = AndroidUtils.GetCustomTrackForSwitch(iconColor);
            switchDebitCardAuthPortal.ThumbTintList = AndroidUtils.GetCustomThumbForSwitch(iconColor);
            switchDebitCardAuthPortal.TrackTintList = AndroidUtils.GetCustomTrackForSwitch(iconColor);

            btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the toolbar up arrow enabled in OnCreate. It leaves the same way Cancel
                // does, returning Canceled to the caller, and the event is reported as handled.
                case Android.Resource.Id.Home:
                    SetResult(Result.Canceled);
                    Finish();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Copies the participant DTO into the form, selects the saved state, sets the alert
        /// switches and applies the two edit-permission flags. Both participantInfoDto and its
        /// Address must be non-null.
        /// </summary>
        private void SetUpProfileData()
        {
            int stateId = participantInfoDto.Address.StateID;

            edtFirstName.Text = participantInfoDto.FirstName;
            edtMiddleName.Text = participantInfoDto.MiddleName;
            edtLastName.Text = participantInfoDto.LastName;
            edtAddressLine1.Text = participantInfoDto.Address.Address1;
            edtAddressLine2.Text = participantInfoDto.Address.Address2;
            edtCity.Text = participantInfoDto.Address.City;
            edtZipCode.Text = participantInfoDto.Address.ZipCode;
            edtMobilePhone.Text = participantInfoDto.MobilePhone;
            edtHomePhone.Text = participantInfoDto.HomePhone;
            edtWorkPhone.Text = participantInfoDto.WorkPhone;
            edtEmailId.Text = participantInfoDto.EmailAddress;

            // The adapter and the search loop below walk the same States list in the same order,
            // so the loop counter equals the spinner position.
            var stateList = new StateSpinnerAdapter(this, participantInfoDto.States);
            spinnerStatesList.Adapter = stateList;
            int position = 0;

            // Example: if the saved StateID belongs to the third entry, position reaches 2 and the
            // spinner selects it. If no entry matches, no selection is made, and the spinner stays
            // on its default first item, which a later save would send.
            foreach (var state in participantInfoDto.States)
            {
                if (state.StateID == stateId)
                {
                    spinnerStatesList.SetSelection(position);
                    break;
                }

                position++;
            }

            // The portal switches are display-only here. SaveButtonClick takes the portal values
            // from participantInfoDto, not from these switches.
            switchDebitCardDeclinePortal.Enabled = false;
            switchDebitCardAuthPortal.Enabled = false;

            // A stored subscription counts only when it is non-null and has a positive ID. In that
            // case each of the four switches mirrors its stored flag.
            if (participantInfoDto.ParticipantAlertSubscription != null && participantInfoDto.ParticipantAlertSubscription.ParticipantAlertSubscriptionID > 0)
            {
                if (participantInfoDto.ParticipantAlertSubscription.IsDebitCardTXAuthorizedAlertSubscribedForMobile)
                {
                    switchDebitCardAuthMobile.Checked = true;
                }
                else
                {
                    switchDebitCardAuthMobile.Checked = false;
                }

                if (participantInfoDto.ParticipantAlertSubscription.IsDebitCardTXDeclinedAlertSubscribedForMobile)
                {
                    switchDebitCardDeclineMobile.Checked = true;
                }
                else
                {
                    switchDebitCardDeclineMobile.Checked = false;
                }

                if (participantInfoDto.ParticipantAlertSubscription.IsDebitCardTXDeclinedAlertSubscribedForPortal)
                {
                    switchDebitCardDeclinePortal.Checked = true;
                }
                else
                {
                    switchDebitCardDeclinePortal.Checked = false;
                }

                if (participantInfoDto.ParticipantAlertSubscription.IsDebitCardTXAuthorizedAlertSubscribedForPortal)
                {
                    switchDebitCardAuthPortal.Checked = true;
                }
                else
                {
                    switchDebitCardAuthPortal.Checked = false;
                }
            }
            else
            {

                // With no stored subscription, both mobile alerts start on and both portal alerts
                // start off, and a save then sends subscription ID 0.
                switchDebitCardAuthMobile.Checked = true;

                switchDebitCardDeclineMobile.Checked = true;

                switchDebitCardDeclinePortal.Checked = false;

                switchDebitCardAuthPortal.Checked = false;
            }

            // The name lock uses Focusable, while the demographics lock below uses Enabled. The
            // name fields still look normal but cannot take focus.
            if (!Singleton.Instance.IsParticipantNameEditable)
            {
                lytNoEditPermissions.Visibility = ViewStates.Visible;
                txtNoEditPermissionNote.Text = "You do not have permissions to edit your Profile Name. Please contact your administrator.";
                edtFirstName.Focusable = false;
                edtMiddleName.Focusable = false;
                edtLastName.Focusable = false;
            }
            else
            {
                lytNoEditPermissions.Visibility = ViewStates.Gone;
                edtFirstName.Focusable = true;
                edtMiddleName.Focusable = true;
                edtLastName.Focusable = true;
            }

            // This check runs after the name check and writes the same panel and note, so its
            // visibility and text are what remain. Example: a locked name with editable
            // demographics leaves the panel Gone, and both locked leaves the demographics message
            // showing.
            if (!Singleton.Instance.IsParticipantDemographicsEditable)
            {
                lytNoEditPermissions.Visibility = ViewStates.Visible;
                txtNoEditPermissionNote.Text = "You do not have permissions to edit your Profile. Please contact your administrator.";
                edtAddressLine1.Enabled = false;
                edtAddressLine2.Enabled = false;
                edtCity.Enabled = false;
                edtZipCode.Enabled = false;
                edtMobilePhone.Enabled = false;
                edtHomePhone.Enabled = false;
                edtWorkPhone.Enabled = false;
                edtEmailId.Enabled = false;
                spinnerStatesList.Enabled = false;
            }
            else
            {
                lytNoEditPermissions.Visibility = ViewStates.Gone;
                edtAddressLine1.Enabled = true;
                edtAddressLine2.Enabled = true;
                edtCity.Enabled = true;
                edtZipCode.Enabled = true;
                edtMobilePhone.Enabled = true;
                edtHomePhone.Enabled = true;
                edtWorkPhone.Enabled = true;
                edtEmailId.Enabled = true;
                spinnerStatesList.Enabled = true;
            }
        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            // ValidateFields has already shown a message for the first failing field, so on false
            // nothing is built or sent.
            var isValidData = ValidateFields();

            if (!isValidData)
            {
                return;
            }

            // User ID, login name and organization come from the in-memory login details, not from
            // the form.
            var participantDetails = new SaveParticipantDetailsDTO
            {
                UserID = Singleton.Instance.LoginDetails.UserID,
                LoginName = Singleton.Instance.LoginDetails.LoginName,
                OrganizationName = Singleton.Instance.LoginDetails.OrganizationName
            };

            var enteredFirstName = edtFirstName.Text.Trim();
            var enteredMiddleName = edtMiddleName.Text.Trim();
            var enteredLastName = edtLastName.Text.Trim();
            participantDetails.FirstName = enteredFirstName;
            participantDetails.MiddleName = enteredMiddleName;
            participantDetails.LastName = enteredLastName;
            // The full name joins the trimmed parts with single spaces and leaves out an empty
            // middle name. Example: "A", "", "C" gives "A C", and "A", "B", "C" gives "A B C".
            string fullname = string.IsNullOrEmpty(enteredMiddleName)
                ? enteredFirstName + " " + enteredLastName
                : enteredFirstName + " " + enteredMiddleName + " " + enteredLastName;
            participantDetails.FullName = fullname;
            // AddressID is kept from the loaded record. StateID is read by spinner position from
            // the same States list the adapter shows, so the two must stay in the same order.
            participantDetails.Address = new UserAddressDTO
            {
                Address1 = edtAddressLine1.Text.Trim(),
                Address2 = edtAddressLine2.Text.Trim(),
                AddressID = participantInfoDto.Address.AddressID,
                City = edtCity.Text.Trim(),
                ZipCode = edtZipCode.Text.Trim(),
                StateID = participantInfoDto.States[spinnerStatesList.SelectedItemPosition].StateID
            };
            participantDetails.HomePhone = edtHomePhone.Text.Trim();
            participantDetails.WorkPhone = edtWorkPhone.Text.Trim();
            participantDetails.MobilePhone = edtMobilePhone.Text.Trim();
            participantDetails.EmailAddress = edtEmailId.Text.Trim();

            // The mobile flags come from the switches. The portal flags and the subscription ID
            // are carried over from the loaded subscription through null-conditional access, and
            // become false and 0 when none was loaded.
            participantDetails.ParticipantAlertSubscription = new ParticipantAlertSubscriptionDTO()
            {
                IsDebitCardTXAuthorizedAlertSubscribedForMobile = switchDebitCardAuthMobile.Checked,
                IsDebitCardTXDeclinedAlertSubscribedForMobile = switchDebitCardDeclineMobile.Checked,
                IsDebitCardTXAuthorizedAlertSubscribedForPortal = participantInfoDto.ParticipantAlertSubscription?.IsDebitCardTXAuthorizedAlertSubscribedForPortal ?? false,
                IsDebitCardTXDeclinedAlertSubscribedForPortal = participantInfoDto.ParticipantAlertSubscription?.IsDebitCardTXDeclinedAlertSubscribedForPortal ?? false,
                ParticipantAlertSubscriptionID = participantInfoDto.ParticipantAlertSubscription?.ParticipantAlertSubscriptionID ?? 0
            };

            SaveParticipantDetails(participantDetails);
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            // Canceled tells the caller that nothing was saved.
            SetResult(Result.Canceled);
            Finish();
        }

        private void DebitCardAuthAlertMobileSwitchToggle(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Only a change to off starts the flow. Each later "Checked = true" reset raises this
            // event again with IsChecked true, which does nothing.
            if (e.IsChecked == false)
            {
                ConfirmDesubscription();
            }
        }

        /// <summary>
        /// A two-step flow: a yes/no confirmation first, then a password popup. Every path that
        /// stops the flow sets the switch back on, and the switch stays off only when the password
        /// check does not reject it.
        /// </summary>
        private void ConfirmDesubscription()
        {
            var debitCardDesubscribeConfirmationDialog = new AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
            debitCardDesubscribeConfirmationDialog.SetTitle(Resources.GetString(Resource.String.appName));
            debitCardDesubscribeConfirmationDialog.SetMessage("This alert is meant to assist you in identifying any possible fraudulent use of your card(s).  Are you sure you no longer wish to receive these alerts?");
            // Null listeners leave the buttons unwired at build time, and the real handlers are
            // attached after Show.
            debitCardDesubscribeConfirmationDialog.SetNegativeButton(Resources.GetString(Resource.String.word_no), (IDialogInterfaceOnClickListener)null);
            debitCardDesubscribeConfirmationDialog.SetPositiveButton(Resources.GetString(Resource.String.word_yes), (IDialogInterfaceOnClickListener)null);
            var dialog = debitCardDesubscribeConfirmationDialog.Create();
            // Outside taps do not close the dialog, so the user settles the switch by choosing a
            // button.
            dialog.SetCanceledOnTouchOutside(false);

            dialog.Show();
            // GetButton returns the buttons only after the dialog is shown, so these calls must
            // follow Show. Setting Click replaces the button's own listener, so each handler
            // dismisses its dialog itself.
            Button negativeButton = dialog.GetButton((int)DialogButtonType.Negative);
            Button positiveButton = dialog.GetButton((int)DialogButtonType.Positive);
            positiveButton.Click += ((s, a) =>
            {
                dialog.Dismiss();

                var layoutInflater = LayoutInflater.From(this);
                // The popup layout carries its own text field and buttons, so Submit and Cancel
                // are looked up on the inflated view, not on the activity.
                var view = layoutInflater.Inflate(Resource.Layout.edit_account_password, null);
                var passwordPopupDialog = new AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
                passwordPopupDialog.SetView(view);

                var editText = view.FindViewById<EditText>(Resource.Id.edtMainPopupEditText);
                var btnSubmit = view.FindViewById<Button>(Resource.Id.btnMainPopupSubmit);
                var btnCancel = view.FindViewById<Button>(Resource.Id.btnMainPopupCancel);

                var alertDialog = passwordPopupDialog.Create();
                alertDialog.SetCanceledOnTouchOutside(false);
                alertDialog.Show();

                btnSubmit.Click += ((submitSender, submitArgs) =>
                {
                    // An empty entry shows a message and keeps the popup open so the user can try
                    // again.
                    if (string.IsNullOrEmpty(editText.Text))
                    {
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "Please Enter Password");
                    }
                    else
                    {
                        // The text is read before Dismiss, and the check then runs asynchronously
                        // while the switch remains off.
                        var password = editText.Text;
                        alertDialog.Dismiss();
                        ValidateParticipantPassword(Singleton.Instance.LoginDetails.UserID, password);
                    }
                });

                btnCancel.Click += ((cancelSender, cancelArgs) =>
                {
                    // Cancelling the password step turns the alert back on before the popup
                    // closes.
                    switchDebitCardAuthMobile.Checked = true;
                    alertDialog.Dismiss();
                });
            });

            negativeButton.Click += ((s, a) =>
            {
                switchDebitCardAuthMobile.Checked = true;
                dialog.Dismiss();
            });
        }

        /// <summary>
        /// Declared async void so the click handler can start it, and the awaited repository call
        /// resumes on the UI thread before switches and dialogs are touched. There is no success
        /// branch: an accepted password simply leaves the switch off.
        /// </summary>
        private async void ValidateParticipantPassword(long userID, string password)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Validating your password..");
            var isValidUser = false;
            try
            {
                progressDialog.Show();

                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    // The password goes through DataEncryptor.EncryptText with the salt from
                    // AndroidUtils before it is sent with the user ID.
                    isValidUser = await ProfileRepository.ValidateParticipantAsync(userID, DataEncryptor.EncryptText(password, AndroidUtils.GetSalt()));
                }
                else
                {
                    // Without a network connection, the switch goes back on and a connection
                    // message is shown.
                    switchDebitCardAuthMobile.Checked = true;
                    AndroidUtils.DismissDialog(progressDialog);
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "Please check your internet connection.");
                }

                AndroidUtils.DismissDialog(progressDialog);

                if (!isValidUser)
                {
                    // A false result from the repository shows the message and puts the switch
                    // back on.
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "Your password is incorrect! Please try again.");
                    switchDebitCardAuthMobile.Checked = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged under Tag and through AndroidUtils, the switch goes back
                // on, and the progress dialog closes before the error message appears.
                Android.Util.Log.Error(Tag, ex.Message);
                switchDebitCardAuthMobile.Checked = true;
                AndroidUtils.LogLocalException(this, ex, 15);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Called only after ValidateFields passes. On success, the progress dialog closes, the
        /// login FullName takes the new value and SavedPopUp ends the activity. A false result
        /// shows an error and leaves the form open for another try.
        /// </summary>
        private async void SaveParticipantDetails(SaveParticipantDetailsDTO participantDetails)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Saving your details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var isDetailsSaved = await ProfileRepository.SaveParticipantDetailsAsync(participantDetails);

                    if (isDetailsSaved)
                    {
                        var popUpMessage = "Profile details saved successfully.";
                        AndroidUtils.DismissDialog(progressDialog);
                        // Keeps the in-memory signed-in name in step with the name that was just
                        // saved.
                        Singleton.Instance.LoginDetails.FullName = participantDetails.FullName;
                        SavedPopUp(popUpMessage);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "An error occured while saving your profile details. You changes were not saved!");
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 15);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Shows the success message. Its OK button both closes the dialog and finishes with
        /// Result.Ok, so the caller can tell that a save happened.
        /// </summary>
        private void SavedPopUp(string strMessage)
        {
            AlertDialog.Builder confirmDialog = new AlertDialog.Builder(this);
            confirmDialog.SetTitle("Saved");
            confirmDialog.SetMessage(strMessage);
            confirmDialog.SetNeutralButton(Resource.String.word_ok, (IDialogInterfaceOnClickListener)null);

            AlertDialog dialog = confirmDialog.Create();
            dialog.SetCanceledOnTouchOutside(false);

            // If the activity is already finishing, the popup is dropped and no result is set
            // here.
            if (IsFinishing)
            {
                return;
            }
            dialog.Show();

            // Like the confirmation dialog, the button exists only after Show. It is laid out full
            // width with weight 1 and centered.
            Button positiveButton = dialog.GetButton((int)DialogButtonType.Neutral);
            LinearLayout.LayoutParams positiveButtonLL = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            positiveButtonLL.Weight = 1;
            positiveButtonLL.Gravity = GravityFlags.Center;
            positiveButton.LayoutParameters = positiveButtonLL;
            positiveButton.Click += (sender, args) =>
            {
                // The IsShowing guard stops a second tap after dismissal from calling SetResult
                // and Finish again.
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                    SetResult(Result.Ok);
                    Finish();
                }
            };
        }

        private bool ValidateFields()
        {
            var enteredFirstNmae = edtFirstName.Text.Trim();

            if (string.IsNullOrEmpty(enteredFirstNmae))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "Please enter your First Name.");
                return false;
            }

            var enteredLastNmae = edtLastName.Text.Trim();
            if (string.IsNullOrEmpty(enteredLastNmae))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "Please enter your Last Name.");
                return false;
            }

            var line1 = edtAddressLine1.Text.Trim();

            if (string.IsNullOrEmpty(line1))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "Address Line 1 cannot be empty.");
                return false;
            }

            var zipCode = edtZipCode.Text.Trim();
            // This length gate lets through only 5, 9 or 10 characters before the pattern runs.
            if ((zipCode.Length != 5) && (zipCode.Length != 9) && (zipCode.Length != 10))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "Please enter a valid Zip Code.");
                return false;
            }

            // The pattern needs five digits, then an optional hyphen or whitespace, then
            // optionally four digits. "12345", "123456789", "12345-6789" and "12345 6789" pass.
            // "1234567890" passes the length gate but fails here, because a tenth digit has no
            // place in the pattern.
            var zipCodeMatch = System.Text.RegularExpressions.Regex.IsMatch(zipCode, "^\\d{5}([-]|\\s*)?(\\d{4})?$");

            if (!zipCodeMatch)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "Please enter a valid Zip Code.");
                return false;
            }

            // Each phone number must match Android's Patterns.Phone and be exactly 10 characters
            // after trimming. Formatted input such as "(012) 345-6789", at 14 characters, is
            // rejected, while "0123456789" passes.
            var homeNumber = edtHomePhone.Text.ToString().Trim();

            if (!homeNumber.Equals(string.Empty))
            {
                var isValidPhoneNumber = Android.Util.Patterns.Phone.Matcher(homeNumber).Matches();
                if ((!isValidPhoneNumber) || (homeNumber.Length != 10))
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), Resources.GetString(Resource.String.invalid_phone_number));
                    return false;
                }
            }

            var workNumber = edtWorkPhone.Text.ToString().Trim();
            if (!workNumber.Equals(string.Empty))
            {
                var isValidPhoneNumber = Android.Util.Patterns.Phone.Matcher(workNumber).Matches();
                if ((!isValidPhoneNumber) || (workNumber.Length != 10))
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), Resources.GetString(Resource.String.invalid_phone_number));
                    return false;
                }
            }

            var mobileNumber = edtMobilePhone.Text.ToString().Trim();
            if (!mobileNumber.Equals(string.Empty))
            {
                var isValidPhoneNumber = Android.Util.Patterns.Phone.Matcher(mobileNumber).Matches();
                if ((!isValidPhoneNumber) || (mobileNumber.Length != 10))
                {
                    // The mobile number uses its own message resource, while home and work share
                    // one.
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), Resources.GetString(Resource.String.invalid_mobile_number));
                    return false;
                }
            }

            var emailId = edtEmailId.Text.ToString().Trim();
            if (!emailId.Equals(string.Empty))
            {
                // Email is checked only against Android's Patterns.EmailAddress matcher.
                var isValidEmailAddress = Android.Util.Patterns.EmailAddress.Matcher(emailId).Matches();
                if (!isValidEmailAddress)
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.appName), "Please enter a valid email address.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Turning Touch ID on needs a stored URL, user name and a SecureStorage password; only
        /// then is TouchIDKey saved as true. Otherwise the switch is set back off, which raises
        /// this handler again with IsChecked false and stores false.
        /// </summary>
        private void TouchIDSwitchToggleEvent(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                var url = Preferences.Get("tpaURL", "");
                var username = Preferences.Get("userNamekey", "");
                // SecureStorage is read synchronously by taking Result of the returned task.
                var password = SecureStorage.GetAsync("passwordkey").Result;

                if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                {
                    // The switch is already on here, so this assignment does not raise
                    // CheckedChange again.
                    switchTouchID.Checked = true;
                    Preferences.Set("TouchIDKey", true);
                }
                else
                {
                    switchTouchID.Checked = false;
                    AndroidUtils.DisplayDialog(this, "No Saved Credentials", "Please enable Touch ID from the Login Screen.");
                }
            }
            else
            {
                // The switch is already off here, so only the stored preference actually changes.
                switchTouchID.Checked = false;
                Preferences.Set("TouchIDKey", false);
            }
        }

        #endregion
    }
}
