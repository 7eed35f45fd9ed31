/*
 * Registration step one collects a TPA code, employer code, participant ID, login ID and an email
 * entered twice, then hands them to step two. The fields unlock in a chain. Losing focus on the
 * TPA field runs a lookup that enables the employer and login fields, and an employer lookup
 * enables the participant field. Each async lookup writes shared state: the hasValid flags,
 * selectedEmployerId, portalParticipantRegistrationTypeID and the Singleton TPA values that later
 * lookups read. Next checks the login ID, asks the server whether it is taken, and only then
 * validates the rest and starts step two.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Tasks;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Xamarin.Essentials;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Portrait-only, and SingleTask launch mode means Android reuses an existing instance of this
    /// activity instead of stacking a new one.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    public class RegistrationStepOneActivity : AppCompatActivity
    {
        /// <summary>
        /// Log tag used by every Log.Error call in this class.
        /// </summary>
        private const string Tag = "***LantaZa.RegistrationStepOneActivity***";
        /// <summary>
        /// Shared by the TPA, employer and participant lookups, and each lookup replaces it before
        /// showing it. VerifyLoginName uses its own local dialog instead.
        /// </summary>
        private Android.App.AlertDialog progressDialog;
        private EditText edtTpaId, edtEmployerId, edtParticipantId, edtLoginId, edtEmailId, edtConfirmEmail;
        private TextView txtTpaName, txtEmployerName, txtParticipantName;
        private Button btnNext;
        private Context registrationContext;
        /// <summary>
        /// Set only by the async lookups and read by the focus handlers and
        /// ValidateFieldsAndProceed. Gaining focus on the TPA field resets all four to false.
        /// </summary>
        private bool hasValidTpaId, hasValidErId, hasValidParticipantId, hasValidLoginId;

        /// <summary>
        /// Captured from successful lookups and forwarded in the step-two bundle.
        /// strEncryptedUserId and strParticipantName come from the participant lookup, strLoginName
        /// from the availability check.
        /// </summary>
        private string strEncryptedUserId, strLoginName, strEmployerName, strParticipantName;
        /// <summary>
        /// Zero means no employer has been resolved. This value, not the typed employer code, is
        /// what the participant lookup sends.
        /// </summary>
        private long selectedEmployerId;
        /// <summary>
        /// Copied from the employer lookup and passed through to the participant lookup; reset to 0
        /// when the TPA field regains focus.
        /// </summary>
        private int portalParticipantRegistrationTypeID;

        /// <summary>
        /// Both repositories are resolved from the IoC container on every access rather than cached
        /// in a field.
        /// </summary>
        private IUserRepository UserRepository => IocRegistration.Instance.GetInstance<IUserRepository>();
        private ILoginRepository LoginRepository => IocRegistration.Instance.GetInstance<ILoginRepository>();

        /// <summary>
        /// Sets up the toolbar with an up arrow, locks the dependent fields until their upstream
        /// lookup succeeds, and wires the handlers. The login field has no focus handler, so its
        /// availability check runs only from the Next button.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.layout_step_one_registration);

            registrationContext = this;
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // Start with nothing validated, so ValidateFieldsAndProceed rejects the form until
            // each lookup has succeeded.
            hasValidTpaId = false;
            hasValidErId = false;
            hasValidParticipantId = false;
            hasValidLoginId = false;

            edtTpaId = FindViewById<EditText>(Resource.Id.edtTpaCode);
            edtTpaId.ClearFocus();
            edtEmployerId = FindViewById<EditText>(Resource.Id.edtErCode);
            edtParticipantId = FindViewById<EditText>(Resource.Id.edtParticipantId);
            edtLoginId = FindViewById<EditText>(Resource.Id.edtLoginId);
            edtEmailId = FindViewById<EditText>(Resource.Id.edtEmail);
            edtConfirmEmail = FindViewById<EditText>(Resource.Id.edtConfirmEmail);
            // Employer and login are enabled by a successful TPA lookup, and participant by a
            // successful employer lookup.
            edtEmployerId.Enabled = false;
            edtParticipantId.Enabled = false;
            edtLoginId.Enabled = false;

            txtTpaName = FindViewById<TextView>(Resource.Id.txtTpaName);
            txtEmployerName = FindViewById<TextView>(Resource.Id.txtErName);
            txtParticipantName = FindViewById<TextView>(Resource.Id.txtParticipantName);
            btnNext = FindViewById<Button>(Resource.Id.buttonNext);

            //TPA ID Field Methods
            edtTpaId.EditorAction += ImeOptionsDelegateForTPACodeEditText;
            // This one handler does two jobs: gaining focus resets everything downstream, and
            // losing focus triggers the TPA lookup.
            edtTpaId.FocusChange += FocusChangeDelegateForTPACodeEditText;

            //Employer ID Field Methods
            edtEmployerId.EditorAction += ImeOptionsDelegateForERCodeEditText;
            edtEmployerId.FocusChange += FocusChangeDelegateForERCodeEditText;

            //Participant ID Field Methods
            edtParticipantId.EditorAction += ImeOptionsDelegateForParticipantIdEditText;
            edtParticipantId.FocusChange += FocusChangeDelegateForParticipantIdEditText;

            //Login ID Field Methods
            edtLoginId.EditorAction += ImeOptionsDelegateForLoginIdEditText;

            // The Next button is the only path to step two.
            btnNext.Click += NextButtonOnClick;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar up arrow behaves like the back key: it clears the saved step-two
                // preferences before leaving.
                case Android.Resource.Id.Home:
                    ClearStep2SavedState();
                    base.OnBackPressed();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Runs before the base call so the saved keys are gone before the activity finishes.
            ClearStep2SavedState();
            base.OnBackPressed();
        }

        /// <summary>
        /// Navigation happens only if the async availability check succeeds and
        /// ValidateFieldsAndProceed then passes; the handler itself returns before either
        /// completes.
        /// </summary>
        private void NextButtonOnClick(object sender, EventArgs e)
        {
            ValidateLoginName();

            return;
        }

        private void ImeOptionsDelegateForLoginIdEditText(object sender, TextView.EditorActionEventArgs e)
        {
            return;
        }

        private void ImeOptionsDelegateForParticipantIdEditText(object sender, TextView.EditorActionEventArgs e)
        {
            // The keyboard is hidden on every editor action, not only on Done.
            HideSoftKeyBoard();

            // On Done, when the TPA field has text, making this field non-focusable and clearing
            // focus fires its focus-loss handler, which runs the participant lookup.
            if (ImeAction.Done == e.ActionId)
            {
                if (!string.IsNullOrEmpty(edtTpaId.Text))
                {
                    edtParticipantId.Focusable = false;
                    edtParticipantId.ClearFocus();
                }
            }
        }

        private void ImeOptionsDelegateForERCodeEditText(object sender, TextView.EditorActionEventArgs e)
        {
            // Same pattern as the TPA field: Done plus clearing focus sends control to
            // FocusChangeDelegateForERCodeEditText, which runs the employer lookup.
            HideSoftKeyBoard();

            if (ImeAction.Done == e.ActionId)
            {
                if (!string.IsNullOrEmpty(edtTpaId.Text))
                {
                    edtEmployerId.Focusable = false;
                    edtEmployerId.ClearFocus();
                }
            }
        }

        private void ImeOptionsDelegateForTPACodeEditText(object sender, TextView.EditorActionEventArgs e)
        {
            HideSoftKeyBoard();

            // Clearing focus here raises FocusChange with HasFocus false, so GetTpaDetails runs
            // from the focus handler rather than from this method.
            if (ImeAction.Done == e.ActionId)
            {
                if (!string.IsNullOrEmpty(edtTpaId.Text))
                {
                    edtTpaId.Focusable = false;
                    edtTpaId.ClearFocus();
                }
            }
        }

        private void FocusChangeDelegateForTPACodeEditText(object sender, View.FocusChangeEventArgs e)
        {
            // Any edit of the TPA field makes the employer, participant and login values
            // meaningless, so gaining focus wipes them, disables their fields and clears every
            // validity flag.
            if (e.HasFocus)
            {
                // Has gained focus on TpaId editText
                txtTpaName.Text = "";
                txtTpaName.Visibility = ViewStates.Gone;
                txtEmployerName.Text = "";
                txtEmployerName.Visibility = ViewStates.Gone;
                txtParticipantName.Text = "";
                txtParticipantName.Visibility = ViewStates.Gone;

                strEmployerName = "";
                // Zeroing the employer ID stops a later participant lookup from reusing an
                // employer that belonged to the old TPA.
                selectedEmployerId = 0;
                portalParticipantRegistrationTypeID = 0;

                edtEmployerId.Text = "";
                edtParticipantId.Text = "";
                edtLoginId.Text = "";

                edtEmployerId.Enabled = false;
                edtParticipantId.Enabled = false;
                edtLoginId.Enabled = false;

                hasValidTpaId = false;
                hasValidErId = false;
                hasValidParticipantId = false;
                hasValidLoginId = false;
            }
            else
            {
                // Has lost focus on TpaId editText
                if (!string.IsNullOrEmpty(edtTpaId.Text))
                {
                    // The lookup runs only for non-empty text; an empty field shows a prompt and
                    // leaves the flags false.
                    GetTpaDetails(edtTpaId.Text);
                }
                else
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.dialog_title), "Please enter your TPA ID/URL.");
                }
            }
        }

        private void FocusChangeDelegateForERCodeEditText(object sender, View.FocusChangeEventArgs e)
        {
            // The employer lookup runs only once the TPA has been validated, because it sends the
            // Singleton TpaID. An empty field clears the flag and the name but leaves
            // selectedEmployerId untouched.
            if (!e.HasFocus)
            {
                // Has lost focus on ER Code edit text

                if (!string.IsNullOrEmpty(edtEmployerId.Text))
                {
                    if (hasValidTpaId)
                    {
                        GetEmployerDetails(edtEmployerId.Text);
                    }
                }
                else
                {
                    hasValidErId = false;
                    txtEmployerName.Text = "";
                    txtEmployerName.Visibility = ViewStates.Gone;
                }
            }
        }

        private void FocusChangeDelegateForParticipantIdEditText(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                // The prerequisites are checked in order, TPA first and then employer. The first
                // failure clears the participant field, shows its own prompt and stops there.
                if (!hasValidTpaId)
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.dialog_title), "Please enter your TPA ID/URL.");
                    edtParticipantId.Text = "";
                    return;
                }

                if (!hasValidErId)
                {
                    edtParticipantId.Text = "";
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.dialog_title), "Please enter your Employer ID.");
                    return;
                }

                // A non-empty ID starts the async lookup, while an empty one just marks the
                // participant invalid and hides the name.
                if (!string.IsNullOrEmpty(edtParticipantId.Text))
                {
                    GetParticipantName(edtParticipantId.Text);
                }
                else
                {
                    hasValidParticipantId = false;
                    txtParticipantName.Text = "";
                    txtParticipantName.Visibility = ViewStates.Gone;
                }
            }
        }

        public void ValidateLoginName()
        {
            // The length rule applies to the trimmed text: "  abc12345 " trims to 8 characters and
            // passes. The untrimmed text is what gets sent for checking and later stored as
            // strLoginName.
            if (!string.IsNullOrEmpty(edtLoginId.Text.Trim()) && edtLoginId.Text.Trim().Length >= 8)
            {
                VerifyLoginName(edtLoginId.Text);
            }
            else
            {
                // A short login ID empties the field and shows the rule; no server call is made.
                edtLoginId.Text = "";
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.dialog_title), "Login ID must be at least 8 characters! Please enter a valid Login ID.");
                hasValidLoginId = false;
            }
        }

        /// <summary>
        /// async void, so callers can't await it. Every exception is caught here and turned into a
        /// dialog. The check is scoped by the Singleton TpaID, which GetTpaDetails set earlier.
        /// </summary>
        private async void VerifyLoginName(string strLoginId)
        {
            var progressDialog = AndroidUtils.GetProgressBar(this, "Checking Login name availability..");

            try
            {
                // When there is no network, the dialog is dismissed and nothing is reported or
                // changed.
                if (AndroidUtils.IsNetworkAvailable(registrationContext))
                {
                    progressDialog.Show();

                    bool loginExists = await UserRepository.IsLoginNameAlreadyExistingAsync(strLoginId, Src.Utilities.Singleton.Instance.TpaID);
                    // A taken ID clears the field, reopens the keyboard on it and keeps the flag
                    // false, so the form cannot proceed.
                    if (loginExists)
                    {
                        edtLoginId.Text = "";
                        ShowSoftKeyBoard(edtLoginId);
                        hasValidLoginId = false;
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "Login ID already exists, please choose another ID.");
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        hasValidLoginId = true;
                        strLoginName = strLoginId;
                        Toast.MakeText(registrationContext, "Login ID is available!", ToastLength.Long).Show();
                        // This is the only caller of ValidateFieldsAndProceed, so an available
                        // login ID is what gates the remaining checks.
                        ValidateFieldsAndProceed();
                    }
                }
                else
                {
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private void ValidateFieldsAndProceed()
        {
            string strEmail = edtEmailId.Text.Trim();
            string strConfirmEmail = edtConfirmEmail.Text.Trim();

            // The three lookup flags are checked before the email. hasValidLoginId is not checked
            // here because the only path into this method has just set it.
            if (!hasValidTpaId || !hasValidErId || !hasValidParticipantId)
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "Please enter all the details.");
                return;
            }

            if (string.IsNullOrEmpty(strEmail))
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "Please enter a valid Email ID.");
                return;
            }

            // Uses Android's built-in email pattern. An empty string was already rejected above,
            // so both failures show the same message.
            if (!Android.Util.Patterns.EmailAddress.Matcher(strEmail).Matches())
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "Please enter a valid Email ID.");
                return;
            }

            if (!strEmail.Equals(strConfirmEmail))
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "Email addresses do not match!");
                return;
            }

            // Step two reads its inputs from the "StepOneBundle" extra, so these key names must
            // match what that activity expects.
            var intentStepTwoRegistration = new Intent(this, typeof(RegistrationStepTwoActivity));
            var bundle = new Bundle();
            bundle.PutString("Name", strLoginName);
            bundle.PutString("EncryptedUserID", strEncryptedUserId);
            bundle.PutString("ParticipantName", strParticipantName);
            bundle.PutString("EmployerName", strEmployerName);
            bundle.PutString("EmailID", strEmail);
            intentStepTwoRegistration.PutExtra("StepOneBundle", bundle);
            StartActivity(intentStepTwoRegistration);
        }

        private void ClearStep2SavedState()
        {
            // Leaving this screen by back or up deletes these keys from Xamarin.Essentials
            // Preferences. Anything that reads them afterwards gets the default value.
            Xamarin.Essentials.Preferences.Remove("HasSavedState");
            Xamarin.Essentials.Preferences.Remove("QuestionOneSpinnerPositionKey");
            Xamarin.Essentials.Preferences.Remove("QuestionTwoSpinnerPositionKey");
            Xamarin.Essentials.Preferences.Remove("SelectedAnswerOneKey");
            Xamarin.Essentials.Preferences.Remove("SelectedAnswerTwoKey");
            Xamarin.Essentials.Preferences.Remove("SelectedAuthImageIdKey");
            Xamarin.Essentials.Preferences.Remove("SelectedAuthImageNameKey");
            Xamarin.Essentials.Preferences.Remove("PassphraseKey");
            Xamarin.Essentials.Preferences.Remove("PasswordKey");
            Xamarin.Essentials.Preferences.Remove("ConfirmPasswordKey");
        }

        private async void GetParticipantName(string strParticipantId)
        {
            // Replaces the shared dialog field, so only the most recent lookup's dialog is held
            // here.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(registrationContext))
                {
                    progressDialog.Show();

                    // The flag and encrypted ID are cleared before the await. A not-found,
                    // incomplete or thrown lookup therefore leaves the participant invalid rather
                    // than keeping an earlier result.
                    hasValidParticipantId = false;
                    strEncryptedUserId = null;
                    // The lookup is scoped by the resolved employer ID, the Singleton TpaID and
                    // the registration type from the employer lookup, not by the text in the
                    // employer field.
                    var participantDetails = await UserRepository.GetParticipantDetailsAsync(strParticipantId, selectedEmployerId, Src.Utilities.Singleton.Instance.TpaID, portalParticipantRegistrationTypeID);
                    if (participantDetails == null)
                    {
                        edtParticipantId.Text = "";
                        txtParticipantName.Text = "";
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.dialog_title), "Participant ID not found. Please contact your system administrator.");
                        return;
                    }

                    // A record counts as found only when it has both a full name and an encrypted
                    // user ID, since step two needs both.
                    if (string.IsNullOrEmpty(participantDetails.FullName) || String.IsNullOrEmpty(participantDetails.EncryptedUserID))
                    {
                        edtParticipantId.Text = "";
                        txtParticipantName.Text = "";
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.dialog_title), "Participant ID not found. Please contact your system administrator.");
                        return;
                    }

                    // On success the name is shown and both values are stored for the step-two
                    // bundle.
                    txtParticipantName.Text = participantDetails.FullName;
                    txtParticipantName.Visibility = ViewStates.Visible;
                    hasValidParticipantId = true;
                    strParticipantName = participantDetails.FullName;
                    strEncryptedUserId = participantDetails.EncryptedUserID;

                    AndroidUtils.DismissDialog(progressDialog);
                }
                else
                {
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "There is something wrong with your application, please contact your administrator.");
            }

            return;
        }

        private async void GetEmployerDetails(string strEmployerID)
        {
            long employerId = AppUtils.ConvertToLong(strEmployerID, 0);
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your Employer details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(registrationContext))
                {
                    progressDialog.Show();

                    // Sends the raw employer code with the TPA ID. A null result or an EmployerID
                    // of 0 both count as not found and reset the employer state.
                    var employerDetails = await UserRepository.GetEmployerDetailsAsync(strEmployerID, Src.Utilities.Singleton.Instance.TpaID);
                    if (employerDetails == null || employerDetails.EmployerID == 0)
                    {
                        hasValidErId = false;
                        selectedEmployerId = 0;
                        strEmployerName = "";
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.dialog_title), "Employer ID not found. Please contact your system administrator.");
                        return;
                    }

                    strEmployerName = employerDetails.EmployerName;
                    // A participant already validated under another employer is dropped. For
                    // example, if the participant matched employer 12 and the new code resolves to
                    // 34, the participant field is cleared; if it resolves to 12 again, the
                    // participant is kept.
                    if (hasValidParticipantId && selectedEmployerId != employerDetails.EmployerID)
                    {
                        hasValidParticipantId = false;
                        edtParticipantId.Text = "";
                        txtParticipantName.Text = "";
                        txtParticipantName.Visibility = ViewStates.Gone;
                    }
                    // Must be assigned after the comparison above, otherwise that check would
                    // compare the new ID with itself.
                    selectedEmployerId = employerDetails.EmployerID;
                    portalParticipantRegistrationTypeID = employerDetails.PortalParticipantRegistrationTypeID;
                    txtEmployerName.Text = strEmployerName;
                    txtEmployerName.Visibility = ViewStates.Visible;
                    hasValidErId = true;
                    // The participant field unlocks only after a successful employer lookup.
                    edtParticipantId.Enabled = true;

                    AndroidUtils.DismissDialog(progressDialog);
                }
                else
                {
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "There is something wrong with your application, please contact your administrator.");
            }

            return;
        }

        /// <summary>
        /// Resolves the TPA code or URL and applies the checks in order. Inactive, unpaid and a
        /// zero ID together mean unknown; otherwise inactive is checked first, then unpaid. Only an
        /// active, paid TPA unlocks the form.
        /// </summary>
        private async void GetTpaDetails(string strTpa)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your TPA details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(registrationContext))
                {
                    progressDialog.Show();

                    var tpaDetails = await LoginRepository.GetTpaDetailsAsync(strTpa);
                    if (tpaDetails == null)
                    {
                        edtTpaId.Text = "";
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.dialog_title), "Contact your system administrator for assistance.");
                        return;
                    }

                    // Example: IsTpaActive false, IsTpaPaid true and TpaID 5 skips this branch and
                    // shows the not-active message.
                    if (!tpaDetails.IsTpaActive && !tpaDetails.IsTpaPaid && tpaDetails.TpaID == 0)
                    {
                        edtTpaId.Text = "";
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "Invalid TPA ID! Please check your TPA ID/URL.");
                    }
                    else if (!tpaDetails.IsTpaActive)
                    {
                        edtTpaId.Text = "";
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "TPA is not active. Please check your TPA ID/TPA URL.");
                    }
                    else if (!tpaDetails.IsTpaPaid)
                    {
                        edtTpaId.Text = "";
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "Your TPA does not have access to Mobile Feature, please contact your administrator");
                    }
                    else
                    {
                        txtTpaName.Text = tpaDetails.TpaName;
                        txtTpaName.Visibility = ViewStates.Visible;
                        hasValidTpaId = true;
                        edtEmployerId.Enabled = true;
                        edtLoginId.Enabled = true;
                        // These Singleton values are process-wide. The login, employer and
                        // participant lookups read TpaID from here, so they depend on this branch
                        // having run.
                        Src.Utilities.Singleton.Instance.TpaID = tpaDetails.TpaID;
                        Src.Utilities.Singleton.Instance.TpaOrganizationID = tpaDetails.TpaOrganizationID;
                        Src.Utilities.Singleton.Instance.TpaName = tpaDetails.TpaName;
                        Src.Utilities.Singleton.Instance.IsSnapClaimFeatureEnabled = tpaDetails.IsSnapClaimFeatureEnabled;

                        AndroidUtils.DismissDialog(progressDialog);
                    }
                }
                else
                {
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.dialog_title), "There is something wrong with your application, please contact your administrator.");
            }

            return;
        }


        /// <summary>
        /// Lets the base class dispatch the touch first. If an EditText was focused and a finger
        /// lifts outside its bounds, the keyboard is hidden and focus cleared. That fires the
        /// field's focus-loss handler, so tapping elsewhere also triggers lookups.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            View view = CurrentFocus;
            bool ret = base.DispatchTouchEvent(ev);

            if (view is EditText)
            {
                try
                {
                    // Focus is read again after dispatch, because the touch may have moved it away
                    // from view.
                    View thecurrent = CurrentFocus;
                    int[] scrcoords = new int[2];
                    thecurrent.GetLocationOnScreen(scrcoords);
                    // Converts raw screen coordinates into the view's parent coordinates. Example:
                    // the view is at screen x 100 with Left 20, and a raw x of 90 gives 90 + 20 -
                    // 100 = 10, which is less than 20, so the touch is outside.
                    float x = ev.RawX + thecurrent.Left - scrcoords[0];
                    float y = ev.RawY + thecurrent.Top - scrcoords[1];
                    if (ev.Action == MotionEventActions.Up)
                    { //To make sure the finger is up. You may remove that if you want the keyboard hidden without lifting the finger
                        if (x < thecurrent.Left || x >= thecurrent.Right || y < thecurrent.Top || y > thecurrent.Bottom)
                        {
                            InputMethodManager manager = (InputMethodManager)GetSystemService(Context.InputMethodService);
                            manager.HideSoftInputFromWindow(this.Window.CurrentFocus.WindowToken, 0);
                            view.ClearFocus();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(Tag, ex.Message);
                }

            }
            return ret;
        }

        private void HideSoftKeyBoard()
        {
            // Uses the currently focused view's window token to ask the input method manager to
            // hide the keyboard.
            InputMethodManager manager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            manager.HideSoftInputFromWindow(this.Window.CurrentFocus.WindowToken, 0);
        }

        private void ShowSoftKeyBoard(EditText editText)
        {
            // Used after a taken login ID is cleared, so the user can type a new one without
            // tapping the field.
            InputMethodManager imm = GetSystemService(Context.InputMethodService) as InputMethodManager;
            imm.ShowSoftInput(editText, ShowFlags.Forced);
            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }
    }
}
