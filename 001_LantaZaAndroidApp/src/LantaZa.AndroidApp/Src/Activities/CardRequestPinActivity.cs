/*
 * Android screen where the logged-in user answers one of two security questions fetched for them
 * and then sets a PIN for a card detail passed in through the intent. OnCreate binds the views,
 * wires the buttons, optionally recolours the page and starts an async fetch whose result is kept
 * in securityQuestionAnswerDto. The spinner handler reads that DTO to set rightAnswer, and
 * ValidateFields later compares the typed answer against it. Saving runs SaveButtonOnClick, then
 * ValidateFields, then SavePin, which encrypts the PIN and maps the service's reply string to a
 * dialog. Both async methods are async void, so each catches its own exceptions, logs them and
 * reports them in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using Google.Android.Material.Snackbar;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Activity to add and edit PIN
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]

    public class CardRequestPinActivity : AppCompatActivity
    {
        private TextView txtRequestPinTitle;
        private ImageView imgRequestPinIcon;
        private Spinner spinnerSecurityQuestion;
        private EditText edtsecurityQuestionAnswer;
        private EditText edtPin;
        private EditText edtConfirmPin;
        private Button btnSave;
        private Button btnCancel;
        private string answer1Value;
        private string answer2Value;
        private string question1Value;
        private string question2Value;
        /// <summary>
        /// Expected answer for the selected question, copied from the DTO by the spinner handler;
        /// it stays null until position 1 or 2 is picked.
        /// </summary>
        private string rightAnswer;
        private List<string> securityQuestions;
        private TextInputLayout securityQuestionLayout;
        private TextInputLayout pinLayout;
        private TextInputLayout confirmPinLayout;
        /// <summary>
        /// Card detail the PIN is saved against, read once in OnCreate and passed unchanged to
        /// SavePin.
        /// </summary>
        private long participantDependentCardDetailID;
        private const string Tag = "***LantaZa.CardRequestPinActivity***";
        /// <summary>
        /// Shared by both async operations; each one replaces it with a new dialog, and its catch
        /// block dismisses whichever dialog is current.
        /// </summary>
        private Android.App.AlertDialog progressDialog;
        /// <summary>
        /// Holds both questions and both answers for the user; the spinner handler reads it, so it
        /// must be loaded before a question can be chosen.
        /// </summary>
        private SecurityQuestionAnswerDTO securityQuestionAnswerDto;

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field; the same
        /// holds for UserRepository below.
        /// </summary>
        private ICardRepository CardRepository => IocRegistration.Instance.GetInstance<ICardRepository>();

        private IUserRepository UserRepository => IocRegistration.Instance.GetInstance<IUserRepository>();

        #region LifeCycleMethods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_card_request_pin);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.detToolBar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgRequestPinIcon = FindViewById<ImageView>(Resource.Id.imgRequestPinIcon);
            txtRequestPinTitle = FindViewById<TextView>(Resource.Id.txtRequestPinTitle);
            edtsecurityQuestionAnswer = FindViewById<EditText>(Resource.Id.edtsecurityQuestionAnswer);
            edtPin = FindViewById<EditText>(Resource.Id.edtPin);
            edtConfirmPin = FindViewById<EditText>(Resource.Id.edtConfirmPin);
            spinnerSecurityQuestion = FindViewById<Spinner>(Resource.Id.spinnerSecurityQuestion);
            securityQuestionLayout = FindViewById<TextInputLayout>(Resource.Id.securityQuestionLayout);
            pinLayout = FindViewById<TextInputLayout>(Resource.Id.pinLayout);
            confirmPinLayout = FindViewById<TextInputLayout>(Resource.Id.confirmPinLayout);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnSave = FindViewById<Button>(Resource.Id.btnSave);

            //Event Listeners Register
            btnSave.Click += SaveButtonOnClick;
            btnCancel.Click += CancelButtonOnClick;
            // GetLongExtra returns 0 when the caller supplied no such extra, and 0 is then what
            // SavePin sends.
            participantDependentCardDetailID =
                Intent.GetLongExtra("ParticipantDependentCardDetailID", 0);

            // Branding colours are applied only when the login carries a positive customization
            // element ID; otherwise the layout's own colours stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor,
                    Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // The fetch is async void, so OnCreate returns before the questions arrive and the
            // spinner has no adapter until then.
            GetSecurityQuestions(Singleton.Instance.LoginDetails.UserID);
        }
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            // Every tint on this page uses iconColor; Color.ParseColor throws for a string it
            // cannot parse, and that would fail OnCreate.
            imgRequestPinIcon.SetColorFilter(Color.ParseColor(iconColor));

            txtRequestPinTitle.SetTextColor(Color.ParseColor(iconColor));

            btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            securityQuestionLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            pinLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            confirmPinLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// gets security questions
        /// </summary>
        private async void GetSecurityQuestions(long userID)
        {
            // The dialog is built before the network check so the catch block always has one to
            // dismiss; with no network the method returns without showing anything.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Security Questions..");
            try

            {
                if (!AndroidUtils.IsNetworkAvailable(this)) return;

                progressDialog.Show();

                var response = UserRepository.GetSecurityQuestionAnswerAsync(userID);

                securityQuestionAnswerDto = await response;

                AndroidUtils.DismissDialog(progressDialog);

                // A null DTO leaves the spinner without an adapter, so no question can be chosen
                // and validation stops at the first check.
                if (securityQuestionAnswerDto == null)
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                    "There is something wrong with your application, please contact your administrator.");
                    return;
                }

                // Positions matter: 0 is the placeholder prompt, 1 is Question1 and 2 is
                // Question2, and SecurityQuestionSpinnerItemSelected maps positions to answers on
                // exactly this layout.
                securityQuestions = new List<string>();
                securityQuestions.Insert(0, "Choose a security question");
                securityQuestions.Insert(1, securityQuestionAnswerDto.Question1);
                securityQuestions.Insert(2, securityQuestionAnswerDto.Question2);

                // Creating adapter for spinner
                var dataAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, securityQuestions);

                //Setting the adapter for the security question spinner
                spinnerSecurityQuestion.Adapter = dataAdapter;
                spinnerSecurityQuestion.SetSelection(0);
                spinnerSecurityQuestion.ItemSelected += SecurityQuestionSpinnerItemSelected;
            }

            catch (Exception e)
            {

                Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.CardPINRequest);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                 "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Sets the right answer using the index selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SecurityQuestionSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            //If the index is 0 which is the hint, then clear the text 
            if (e.Position == 0)
            {
                // Choosing the placeholder clears the typed answer but leaves rightAnswer
                // unchanged; ValidateFields rejects position 0 before it compares answers, so that
                // old value is never checked.
                edtsecurityQuestionAnswer.Text = "";
            }
            //Set the right answer to the first question, since they are 3 items in the array, with 0 as the Hint
            else if (e.Position == 1)
            {
                // For example, choosing the item at position 1 (Question1) makes Answer1 the value
                // the typed text must equal.
                rightAnswer = securityQuestionAnswerDto.Answer1;
            }
            //Set the right answer to the second question, since they are 3 items in the array, the start index is 0 which is the Hint
            else if (e.Position == 2)
            {
                rightAnswer = securityQuestionAnswerDto.Answer2;
            }
        }

        #endregion

        /// <summary>
        /// On Support Navigate Up
        /// </summary>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the up arrow enabled in OnCreate; it closes the screen without saving,
                // the same as the Cancel button.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:

                    return base.OnOptionsItemSelected(item);
            }
        }

        #region EventHandlers
        //Event handler for the CancelButton, closes the activity
        private void CancelButtonOnClick(object sender, EventArgs e)
        {
            Finish();
        }

        //Event handler for the saveButton
        private void SaveButtonOnClick(object sender, EventArgs e)
        {
            // ValidateFields has already shown its own failure dialog, so this method only needs
            // to stop here.
            var response = ValidateFields();
            if (response == false)
            {
                return;
            }

            //Save the PIN
            SavePin(participantDependentCardDetailID, edtPin.Text.Trim(), Singleton.Instance.LoginDetails.LoginName, Singleton.Instance.LoginDetails.OrganizationName);
                    
        }

        #endregion


        /// <summary>
        /// Saves the User's PIN
        /// </summary>
        /// <param name="participantDependentCardDetailID"></param>
        /// <param name="pin"></param>
        private async void SavePin(long participantDependentCardDetailID, string pin, string loginName, string organizationName)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Saving your PIN..");
            try
            {
                // Without a network connection the save is silently skipped: no dialog is shown
                // and the fields are left as entered.
                if (!AndroidUtils.IsNetworkAvailable(this)) return;

                progressDialog.Show();

                // The PIN is passed to the repository only in encrypted form, using DataEncryptor
                // with the salt from AndroidUtils.GetSalt.
                var serviceResponseMessage = CardRepository.SavePinAsync(participantDependentCardDetailID, DataEncryptor.EncryptText(pin, AndroidUtils.GetSalt()), loginName, organizationName);

                var response = await serviceResponseMessage;

                AndroidUtils.DismissDialog(progressDialog);

                // An empty or null reply reports failure but keeps the entered values, unlike the
                // final else branch, which clears them.
                if (string.IsNullOrEmpty(response))
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                        "PIN saving failed.");
                    return;
                }
                // Success is either a reply equal to the system_success_status resource or any
                // reply exactly four characters long; both clear the form before confirming.
                if (string.Equals(response, Resources.GetString(Resource.String.system_success_status)) ||
                    response.Length == 4)
                {
                    //clear fields
                    ClearFields();

                    AndroidUtils.DisplayDialog(this, "PIN Saved",
                        "PIN saved successfully.");
                }
                else if (string.Equals(response, Resources.GetString(Resource.String.restricted_pin)))
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                        "The PIN you have entered is restricted, please try another PIN.");
                }
                else if (string.Equals(response, Resources.GetString(Resource.String.request_timeout_status)))
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                   "PIN could not be saved due to time out.");
                }
                else
                {
                   //clear fields
                    ClearFields();

                    // Any other reply is a generic failure, and here the form is reset to the
                    // placeholder question with empty inputs.
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                        "PIN saving failed.");
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.CardPINRequest);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                 "There is something wrong with your application, please contact your administrator.");
            }
        }



        //Clears the fields
        private void ClearFields()
        {
            // Resetting the spinner to position 0 means the next save attempt is rejected until a
            // question is chosen again.
            spinnerSecurityQuestion.SetSelection(0);
            edtsecurityQuestionAnswer.Text = "";
            edtPin.Text = "";
            edtConfirmPin.Text = "";
        }

        /// <summary>
        /// Validates the entries for the form fields
        /// </summary>
        /// <returns>True or False depending on the state of the form</returns>
        private bool ValidateFields()
        {
            // Text is already a string, so ToString here and the culture overloads below return
            // the text unchanged.
            var securityQuestionAnswer = edtsecurityQuestionAnswer.Text.ToString();
            string pin = edtPin.Text.ToString(CultureInfo.InvariantCulture.NumberFormat);
            string confirmPin = edtConfirmPin.Text.ToString(CultureInfo.InvariantCulture.NumberFormat);

            // Checks run in a fixed order and the first failure shows its message and returns
            // false, so each tap reports only one problem.
            if (spinnerSecurityQuestion.SelectedItemPosition == 0)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                        Resources.GetString(Resource.String.sq_not_selected));

                return false;
            }

            if (String.IsNullOrEmpty(securityQuestionAnswer))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                    "Enter the Security Question's Answer");
                return false;
            }

            // Check if the answer captured is correct
            else if (!String.Equals(securityQuestionAnswer, rightAnswer))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                   "You have entered a wrong answer.");
                return false;
            }

            //Check the pin
            else if (String.IsNullOrEmpty(pin) || pin.Length < 4)
            {

                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                    "Please enter a 4-digit PIN.");
                return false;

            }

            else if (String.IsNullOrEmpty(confirmPin))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                   "Re - enter the PIN.");
                return false;
            }

            //Check if the pin does not match
            else if (!String.Equals(pin, confirmPin))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.failure_dialog_title),
                    "The entered PINs do not match, please re-enter the PIN.");
                return false;

            }

            return true;

        }
    }
}
