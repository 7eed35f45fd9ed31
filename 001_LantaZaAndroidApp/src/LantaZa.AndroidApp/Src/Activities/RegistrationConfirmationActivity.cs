/*
 * Shows a read-only summary of the registration details handed over in the "StepTwoBundle" intent
 * extra, and submits them as a ParticipantRegistrationDTO through the user repository when Confirm
 * is pressed. A successful save opens a dialog whose OK button starts a login with the same login
 * name and password. A successful login stores the result in the shared Singleton, sends the
 * Firebase messaging token and a usage audit record, then checks storage and camera permissions
 * before opening HomeActivity. OnCreate must fill the fields from the bundle before anything else
 * reads them, and both async flows reuse the progressDialog field. The "PermissionsDontAskKey"
 * preference records whether the system permission prompt should be skipped in favour of a
 * rationale message.
 */
using Android.App;
using Android.Content;
using Android.Gms.Extensions;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Firebase.Messaging;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using LantaZa.Business.AppConstants;
using LantaZa.Data;
using LantaZa.AndroidApp.Src.Utilities;
using Xamarin.Essentials;
using AlertDialog = Android.App.AlertDialog;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop means a new launch while this activity is already on top reuses the instance
    /// instead of stacking another one; the screen is locked to portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RegistrationConfirmationActivity : AppCompatActivity
    {
        /// <summary>
        /// Prefix used for every Log.Error call in the catch blocks below.
        /// </summary>
        const string Tag = "***LantaZa.RegistrationConfirmationActivity***";

        /// <summary>
        /// Assigned anew at the start of each async flow and dismissed on every branch of that
        /// flow, including the exception path.
        /// </summary>
        AlertDialog progressDialog;

        /// <summary>
        /// Set to this in OnCreate and used as the Context for dialogs, network checks, permission
        /// checks and drawable lookups, so it must be assigned before any of those run.
        /// </summary>
        Context registrationContext;

        /// <summary>
        /// Copied from the incoming bundle in OnCreate; they feed the on-screen summary, the
        /// registration DTO and the follow-up login.
        /// </summary>
        string strEncryptedUserId;
        string strLoginName;
        string strEmployerName;
        string strParticipantName;
        string strEmailId;

        string selectedAuthImageId;
        string selectedAuthImageName;
        string strPassword;
        string strSecurityQuestionOne;
        string strSecurityQuestionTwo;
        string strAnswerOne;
        string strAnswerTwo;
        string strAuthImageName;
        string strPassphrase;

        /// <summary>
        /// Read with GetInt, which yields 0 when a key is absent from the bundle.
        /// </summary>
        int questionOneId;
        int questionTwoId;
        int authImageId;

        TextView txtName, txtEmployer, txtTpa, txtLoginId, txtPassword, txtEmail, 
                 txtQuestionOne, txtQuestionTwo, txtAnswerOne, txtAnswerTwo, txtPassphrase;
        ImageView imgAuthImage;
        Button btnConfirm, btnBack;

        /// <summary>
        /// Both repositories are resolved from the IoC container on every access rather than being
        /// cached in a field.
        /// </summary>
        private IUserRepository UserRepository => IocRegistration.Instance.GetInstance<IUserRepository>();
        private ILoginRepository LoginRepository => IocRegistration.Instance.GetInstance<ILoginRepository>();

        /// <summary>
        /// The order matters: the layout must be inflated before FindViewById, and the bundle must
        /// be read before SetConfirmationScreenUI copies the fields into the views.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_confirm_registration);

            registrationContext = this;

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // The launching intent must carry this bundle, since every read below dereferences it
            // directly.
            var registrationBundle = Intent.GetBundleExtra("StepTwoBundle");

            strParticipantName = registrationBundle.GetString("ParticipantName");
            strEmployerName = registrationBundle.GetString("EmployerName");
            strLoginName = registrationBundle.GetString("Name");
            strEncryptedUserId = registrationBundle.GetString("EncryptedUserID");
            strPassword = registrationBundle.GetString("PasswordKey");

            strEmailId = registrationBundle.GetString("EmailID");
            strSecurityQuestionOne = registrationBundle.GetString("QuestionOneKey");
            strSecurityQuestionTwo = registrationBundle.GetString("QuestionTwoKey");
            questionOneId = registrationBundle.GetInt("QuestionOneIdKey");
            questionTwoId = registrationBundle.GetInt("QuestionTwoIdKey");
            strAnswerOne = registrationBundle.GetString("AnswerOneKey");
            // Bundle keys are case-sensitive; this key starts in lowercase, unlike its neighbours,
            // and has to match the sender's spelling exactly.
            strAnswerTwo = registrationBundle.GetString("answerTwoKey");
            strAuthImageName = registrationBundle.GetString("AuthImgNameKey");
            authImageId = registrationBundle.GetInt("AuthImgIdKey");
            strPassphrase = registrationBundle.GetString("PassphraseKey");

            txtName = FindViewById<TextView>(Resource.Id.txtName);
            txtEmployer = FindViewById<TextView>(Resource.Id.txtEmployer);
            txtTpa = FindViewById<TextView>(Resource.Id.txtTpa);
            txtLoginId = FindViewById<TextView>(Resource.Id.txtLoginId);
            txtPassword = FindViewById<TextView>(Resource.Id.txtPassword);
            txtEmail = FindViewById<TextView>(Resource.Id.txtEmail);
            txtQuestionOne = FindViewById<TextView>(Resource.Id.txtQuestionOne);
            txtQuestionTwo = FindViewById<TextView>(Resource.Id.txtQuestionTwo);
            txtAnswerOne = FindViewById<TextView>(Resource.Id.txtAnswerOne);
            txtAnswerTwo = FindViewById<TextView>(Resource.Id.txtAnswerTwo);
            txtPassphrase = FindViewById<TextView>(Resource.Id.txtPassphrase);
            imgAuthImage = FindViewById<ImageView>(Resource.Id.imgAuthImage);

            btnBack = FindViewById<Button>(Resource.Id.btnBack);
            btnConfirm = FindViewById<Button>(Resource.Id.btnConfirm);

            btnConfirm.Click += ConfirmButtonOnClick;
            btnBack.Click += BackButtonOnClick;

            // Runs last because it needs both the field values from the bundle and the view
            // references found above.
            SetConfirmationScreenUI();
        }

        /// <summary>
        /// The toolbar's up arrow is handled as a back press, and any other menu item falls through
        /// to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Closes this screen without submitting anything.
        /// </summary>
        private void BackButtonOnClick(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// Builds the request from the bundle values; TpaID comes from the shared Singleton, so it
        /// must have been set before this screen opens.
        /// </summary>
        private void ConfirmButtonOnClick(object sender, EventArgs e)
        {
            ParticipantRegistrationDTO registrationDto = new ParticipantRegistrationDTO();
            registrationDto.EncryptedUserID = strEncryptedUserId;
            registrationDto.Email = strEmailId;
            registrationDto.FirstSecurityQuestionID = questionOneId;
            registrationDto.Answer1 = strAnswerOne;
            registrationDto.SecondSecurityQuestionID = questionTwoId;
            registrationDto.Answer2 = strAnswerTwo;
            registrationDto.LoginName = strLoginName;
            registrationDto.Password = strPassword;
            registrationDto.EmployerName = strEmployerName;
            registrationDto.PassPhrase = strPassphrase;
            registrationDto.AuthenticationImageID = authImageId;
            registrationDto.TpaID = Singleton.Instance.TpaID;

            // SaveParticipantRegistraionDetails is async void, so this handler returns right away
            // and the save continues in the background.
            SaveParticipantRegistraionDetails(registrationDto);
        }

        /// <summary>
        /// The progress dialog is created before the try block so that the catch block can always
        /// dismiss it. Because the method is async void, its exceptions are handled only by its own
        /// catch and never reach the caller.
        /// </summary>
        private async void SaveParticipantRegistraionDetails(ParticipantRegistrationDTO registrationDto)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Registering your account..");

            try
            {
                // When there is no network the dialog is dismissed without ever having been shown,
                // and no message is displayed from here.
                if (AndroidUtils.IsNetworkAvailable(registrationContext))
                {
                    progressDialog.Show();

                    bool savedSuccessfully = false;
                    if (await UserRepository.SaveParticipantRegistraionDetailsAsync(registrationDto))
                    {
                        savedSuccessfully = true;
                    }

                    if (savedSuccessfully)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        // Login does not start here; it begins only when the user presses OK on
                        // this dialog, whose handler calls GetStarted.
                        DisplayCustomDialog(registrationContext, "Success", "Your registration is complete. Be sure to keep a record of your ID and Password.");

                        // The saved step-two values are cleared only when the HasSavedState flag
                        // is set.
                        if (Preferences.Get("HasSavedState", false))
                        {
                            ClearStep2SavedState();
                        }
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(registrationContext, "Registration Failed", "Could not complete your registration. Please try again.");                       
                    }
                }
                else
                {
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception exc)
            {
                Android.Util.Log.Error(Tag, exc.Message);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.DefaultApplicationErrorTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Removes ten preference keys, including the HasSavedState flag itself, so later reads of
        /// these keys return their defaults.
        /// </summary>
        private void ClearStep2SavedState()
        {
            Preferences.Remove("HasSavedState");
            Preferences.Remove("QuestionOneSpinnerPositionKey");
            Preferences.Remove("QuestionTwoSpinnerPositionKey");
            Preferences.Remove("SelectedAnswerOneKey");
            Preferences.Remove("SelectedAnswerTwoKey");
            Preferences.Remove("SelectedAuthImageIdKey");
            Preferences.Remove("SelectedAuthImageNameKey");
            Preferences.Remove("PassphraseKey");
            Preferences.Remove("PasswordKey");
            Preferences.Remove("ConfirmPasswordKey");
        }

        /// <summary>
        /// Fills every summary view from the fields; the TPA name comes from the Singleton rather
        /// than from the bundle.
        /// </summary>
        private void SetConfirmationScreenUI()
        {
            txtName.Text = strParticipantName;
            txtEmployer.Text = strEmployerName;
            txtTpa.Text = Singleton.Instance.TpaName;
            txtLoginId.Text = strLoginName;
            txtPassword.Text = strPassword;
            txtEmail.Text = strEmailId;
            txtQuestionOne.Text = strSecurityQuestionOne;
            txtQuestionTwo.Text = strSecurityQuestionTwo;
            txtAnswerOne.Text = strAnswerOne;
            txtAnswerTwo.Text = strAnswerTwo;
            txtPassphrase.Text = strPassphrase;

            // When no drawable matches the name, GetIdentifier returns 0, and
            // SetBackgroundResource(0) leaves the image without a background.
            imgAuthImage.SetBackgroundResource(GetImageId(strAuthImageName));
        }

        /// <summary>
        /// Resolves a drawable resource id by its file name inside this app's package, so a name
        /// matching a drawable returns that drawable's id. Any exception yields -1.
        /// </summary>
        private int GetImageId(string imageName)
        {
            try
            {
                var drawableType = "drawable";
                string packageName = registrationContext.PackageName;
                var resourceId = registrationContext.Resources.GetIdentifier(imageName, drawableType, packageName);

                return resourceId;
            }
            catch (Exception)
            {
                return -1;
            }
        }


        /// <summary>
        /// Signs in with the credentials that were just registered, using the same progress-dialog
        /// pattern as the save.
        /// </summary>
        private async void GetStarted()
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Logging in..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(registrationContext))
                {
                    progressDialog.Show();

                    var loginDetails = await LoginRepository.LoginUserAsync(strLoginName,
                                                                        strPassword,
                                                                        1,
                                                                        AndroidUtils.GetDensityID(this),
                                                                        Singleton.Instance.TpaID,
                                                                        AndroidUtils.GetSalt());
                    // A null result produces a generic contact-your-administrator message.
                    if (loginDetails != null)
                    {
                        // "001" is treated as success; any other status code is used as a key into
                        // AppConstants.loginStatusErrorMessages to choose the message shown.
                        if (loginDetails.LoginStatusCode.Equals("001"))
                        {
                            // Stored in the shared Singleton before any navigation takes place.
                            Singleton.Instance.LoginDetails = loginDetails;
                            AndroidUtils.DismissDialog(progressDialog);

                            // Neither call is awaited (one is async void, the other only starts a
                            // repository call), so CheckPermissionsAndSignIn runs without waiting
                            // for the token or the audit save.
                            SaveRegistrationDetails(loginDetails.UserID, 1, Singleton.Instance.TpaOrganizationID);
                            SaveUsageAuditDetails(loginDetails.UserID, true);

                            CheckPermissionsAndSignIn();
                        }
                        else
                        {
                            AndroidUtils.DismissDialog(progressDialog);
                            AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.DefaultApplicationErrorTitle), LantaZa.Business.AppConstants.AppConstants.loginStatusErrorMessages[loginDetails.LoginStatusCode]);
                        }
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.DefaultApplicationErrorTitle), "Contact your system administrator for assistance.");
                    }
                }
                else
                {
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception exc)
            {
                Android.Util.Log.Error(Tag, exc.Message);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.DefaultApplicationErrorTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Any failure while fetching the token or starting the save is logged and swallowed, so
        /// token problems never block sign-in. The task returned by the repository call is not
        /// awaited here.
        /// </summary>
        private async void SaveRegistrationDetails(long userID, int mobileDeviceTypeID, long tpaOrganizationID)
        {
            try
            {
                // GetToken returns an awaitable Java task, and ToString on its result yields the
                // token string.
                string messagingDeviceRegistrationToken = (await FirebaseMessaging.Instance.GetToken()).ToString();

                LoginRepository.SaveMobileRegistrationDetailsAsync(messagingDeviceRegistrationToken, userID, mobileDeviceTypeID,
                       tpaOrganizationID);
            }
            catch (Exception exc)
            {
                Android.Util.Log.Error(Tag, exc.Message);
            }
        }

        /// <summary>
        /// Starts the audit call without awaiting it; GetStarted passes true for isLoggedIn.
        /// </summary>
        private void SaveUsageAuditDetails(long userID, bool isLoggedIn)
        {
            LoginRepository.SaveMobileUsageAuditingDetailsAsync(userID, isLoggedIn);
        }

        /// <summary>
        /// Collects every missing permission, then takes one of three paths: if all are granted it
        /// goes home, if the user has opted out of prompts it shows only the rationale message, and
        /// otherwise it requests the missing ones from the system.
        /// </summary>
        private void CheckPermissionsAndSignIn()
        {
            List<string> permissionsRequired = new List<string>();

            bool read = false;
            bool write = false;
            bool camera = false;

            // From API 33 (Tiramisu) only ReadMediaImages is checked and write is treated as
            // granted. For example, on API 33 with images allowed but the camera denied, read and
            // write are true, camera is false, and permissionsRequired holds only Camera, so the
            // request path is taken.
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Tiramisu)
            {
                if (ContextCompat.CheckSelfPermission(registrationContext, Android.Manifest.Permission.ReadMediaImages) == Android.Content.PM.Permission.Granted)
                {
                    read = true;
                }

                else
                {
                    read = false;
                    permissionsRequired.Add(Android.Manifest.Permission.ReadMediaImages);
                }
                write = true;
            }
            else
            {
                // Below API 33 the older external storage read and write permissions are checked
                // separately, and each missing one is added to the request list.
                if (ContextCompat.CheckSelfPermission(registrationContext, Android.Manifest.Permission.ReadExternalStorage) == Android.Content.PM.Permission.Granted)
                {
                    read = true;
                }

                else
                {
                    read = false;
                    permissionsRequired.Add(Android.Manifest.Permission.ReadExternalStorage);
                }

                if (ContextCompat.CheckSelfPermission(registrationContext, Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted)
                {
                    write = true;
                }

                else
                {
                    write = false;
                    permissionsRequired.Add(Android.Manifest.Permission.WriteExternalStorage);
                }
            }

            if (ContextCompat.CheckSelfPermission(registrationContext, Android.Manifest.Permission.Camera) == Android.Content.PM.Permission.Granted)
            {
                camera = true;
            }

            else
            {
                camera = false;
                permissionsRequired.Add(Android.Manifest.Permission.Camera);
            }

            // The opt-out flag is reset whenever every permission is already granted.
            if (read && write && camera)
            {
                Preferences.Set("PermissionsDontAskKey", false);
                GoToHomeActivity();
                return;
            }
            else if (Preferences.Get("PermissionsDontAskKey", false))
            {
                // With the flag set, no system prompt is shown; the user only sees the message
                // explaining why the permissions are needed.
                AndroidUtils.DisplayDialog(registrationContext,
                                            Resources.GetString(Resource.String.AllowPermissionRationaleTitle),
                                            Resources.GetString(Resource.String.AllowPermissionRationaleMessage));
            }
            else
            {
                // The request code lets OnRequestPermissionsResult recognise the answer to this
                // particular request.
                RequestPermissions(permissionsRequired.ToArray(), AndroidConstants.STORAGE_CAMERA_PERMISSION_REQUEST_CODE);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            switch (requestCode)
            {
                case AndroidConstants.STORAGE_CAMERA_PERMISSION_REQUEST_CODE:
                    {
                        // An empty grantResults array, as happens when the request is interrupted,
                        // counts as a denial, just like any single denied entry.
                        if ((grantResults.Length > 0) && grantResults.ToList().TrueForAll(x => x == Android.Content.PM.Permission.Granted))
                        {
                            Preferences.Set("PermissionsDontAskKey", false);
                            GoToHomeActivity();
                        }
                        else
                        {
                            // After a denial, ShouldShowRequestPermissionRationale returning false
                            // is taken to mean the user chose not to be asked again. It also
                            // returns false for a permission that was just granted, so in a mixed
                            // result one granted entry is enough to set the flag.
                            foreach (var permission in permissions)
                            {
                                if(!ShouldShowRequestPermissionRationale(permission))
                                {
                                    Preferences.Set("PermissionsDontAskKey", true);
                                }
                            }

                            AndroidUtils.DisplayDialog(registrationContext,
                                                            Resources.GetString(Resource.String.AllowPermissionRationaleTitle),
                                                            Resources.GetString(Resource.String.AllowPermissionRationaleMessage));
                        }
                        // Returns so that the base handler is not called for this request code.
                        return;
                    }
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Starts HomeActivity without finishing this activity, after clearing the opt-out flag
        /// once more.
        /// </summary>
        public void GoToHomeActivity()
        {
            Preferences.Set("PermissionsDontAskKey", false);
            
            Intent homeIntent = new Intent(this, typeof(HomeActivity));
            StartActivity(homeIntent);
        }

        /// <summary>
        /// The OK button is added with a null listener, and its Click handler is then attached
        /// directly to the button view. That replaces the dialog's own dismiss-on-click behaviour,
        /// which is why the handler dismisses the dialog itself.
        /// </summary>
        public void DisplayCustomDialog(Context context, string title, string message)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context, Resource.Style.AlertDialogCustom);
            // An empty title leaves the dialog without a title bar.
            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }
            builder.SetMessage(message);
            builder.SetNeutralButton(Resource.String.OK, (EventHandler<DialogClickEventArgs>)null);

            var dialog = builder.Create();
            // Touches outside the dialog do not cancel it; the back key is not blocked here.
            dialog.SetCanceledOnTouchOutside(false);
            // The context must be an Activity for this cast to succeed; the dialog is not shown
            // while that activity is finishing.
            if (!((Activity)context).IsFinishing) dialog.Show();

            // This runs after Show because the dialog creates its button views when it is first
            // shown.
            var btnPositive = dialog.GetButton((int)DialogButtonType.Neutral);
            // Stretches the single button across the full width and centres it.
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.Weight = 1;
            layoutParams.Gravity = GravityFlags.Center;
            btnPositive.LayoutParameters = layoutParams;

            btnPositive.Click += (object sender, EventArgs args) =>
            {
                // Login starts before the dialog is dismissed, and GetStarted runs on without
                // being awaited.
                GetStarted();

                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            };
        }
    }
}
