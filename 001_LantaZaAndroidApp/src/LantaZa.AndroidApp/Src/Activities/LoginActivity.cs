/*
 * Drives the sign-in screen, where the user signs in either with typed credentials or with a
 * fingerprint scan that replays credentials saved earlier. OnCreate wires the views, restores
 * remembered values from Preferences, checks whether a fingerprint scan is possible and may open
 * the scan dialog at once. Both sign-in paths meet in LoginUser, which first checks the TPA entry
 * with the repository, then signs the user in, stores session data on Singleton.Instance, saves
 * the remember-me and fingerprint choices, and moves to the reset-password or home screen. Every
 * exit from LoginUser hides the progress layout and makes the sign-in button clickable again.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Util;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.Hardware.Fingerprint;
using Xamarin.Essentials;
using LantaZa.Business.AppConstants;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;

using LantaZa.AndroidApp.Src.Utilities;
using Android.Text;
using Android.Text.Method;

using Firebase.Messaging;
using Android.Gms.Extensions;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleInstance keeps one instance of this screen in its own task, and the screen is locked
    /// to portrait.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : Activity
    {
        /// <summary>
        /// Only ever set to zero before a scan starts.
        /// </summary>
        private int SCAN_COUNT;
        /// <summary>
        /// True only when CheckFingerprintEligibility finds a sensor, a secure lock screen and at
        /// least one enrolled fingerprint.
        /// </summary>
        private bool canScan;
        /// <summary>
        /// Tracks the sensor alone, so it can be true while canScan is false, for example when no
        /// fingerprint is enrolled.
        /// </summary>
        private bool isHardwareAvailable;
        /// <summary>
        /// Mirrors the fingerprint checkbox; set in OnCreate from the stored TouchIDKey and updated
        /// on every checkbox click.
        /// </summary>
        private bool isTouchIDEnabled;

        /// <summary>
        /// Created only when a scan is about to start, so it stays null while scanning is
        /// impossible or the box is unchecked.
        /// </summary>
        FingerprintManagerApiDialogFragment fingerprintPromptDialog;
        FingerprintManagerCompat _fingerprintManager;

        /// <summary>
        /// Log tag used by the fingerprint warnings; errors are logged under Tag further down.
        /// </summary>
        private static readonly string TAG = "X:" + typeof(LoginActivity).Name;

        private static readonly string DIALOG_FRAGMENT_TAG = "fingerprint_auth_fragment";
        private static readonly int ERROR_TIMEOUT = 250;

        /// <summary>
        /// Resolves the repository from the IoC container on every access instead of caching it.
        /// </summary>
        private ILoginRepository LoginRepository { get { return IocRegistration.Instance.GetInstance<ILoginRepository>(); } }

        private Context loginContext;
        private RelativeLayout lytLoginProgress;
        private EditText userNameEditText;
        private EditText passwordEditText;
        private EditText tpaEditText;
        private CheckBox rememberMeCheckBox;
        private CheckBox enableTouchIDCheckBox;
        private ImageView unmaskPasswordImageView;
        private RelativeLayout signInLyt;
        private TextView forgotPasswordTextview;
        private TextView registerTextview;
        private TextView appVersionTextview;
        private TextView fingerprintErrorTextView;
        private TextView privacyPolicyLink;

        /// <summary>
        /// Log tag used by Log.Error in the sign-in and password-storage code.
        /// </summary>
        const string Tag = "***LantaZa.LoginActivity***";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Xamarin.Essentials is set up before Preferences and SecureStorage are read below.
            Platform.Init(this, savedInstanceState);

            SetContentView(Resource.Layout.LoginPage);

            loginContext = this;
            userNameEditText = FindViewById<EditText>(Resource.Id.fieldOne);
            passwordEditText = FindViewById<EditText>(Resource.Id.fieldTwo);
            tpaEditText = FindViewById<EditText>(Resource.Id.fieldThree);
            lytLoginProgress = FindViewById<RelativeLayout>(Resource.Id.lytLoginProgress);
            unmaskPasswordImageView = FindViewById<ImageView>(Resource.Id.imgUnmaskPassword);
            unmaskPasswordImageView.Click += ToggleUnmaskPassword;
            rememberMeCheckBox = FindViewById<CheckBox>(Resource.Id.rememberMeCheckBox);
            enableTouchIDCheckBox = FindViewById<CheckBox>(Resource.Id.enableTouchIDCheckBox);
            forgotPasswordTextview = FindViewById<TextView>(Resource.Id.forgotPasswordTextview);
            registerTextview = FindViewById<TextView>(Resource.Id.registerTextview);
            appVersionTextview = FindViewById<TextView>(Resource.Id.appVersionTextview);
            fingerprintErrorTextView = FindViewById<TextView>(Resource.Id.fingerprintError);
            privacyPolicyLink = FindViewById<TextView>(Resource.Id.privacyPolicyTextview);

            signInLyt = FindViewById<RelativeLayout>(Resource.Id.signInLyt);
            signInLyt.Click += SignInOnClicked;

            forgotPasswordTextview.Click += ForgotPasswordClicked;
            registerTextview.Click += RegisterLinkClicked;
            enableTouchIDCheckBox.Click += EnableTouchIDOnClicked;

            // Only the username and TPA entry are filled in; the password field is never
            // pre-filled here.
            if (Xamarin.Essentials.Preferences.Get("RememberMe", false))
            {
                rememberMeCheckBox.Checked = true;
                string username = Xamarin.Essentials.Preferences.Get("userNamekey", "");
                string tpaURL = Xamarin.Essentials.Preferences.Get("tpaURL", "");

                userNameEditText.Text = username;
                tpaEditText.Text = tpaURL;
            }
            privacyPolicyLink.Click += PrivacyPolicyLink_Click;

            // The version name of the installed package is shown, for example "Version 2.1" for a
            // version name of 2.1.
            var packageInfo = loginContext.PackageManager.GetPackageInfo(loginContext.PackageName, 0);
            var version = packageInfo.VersionName;
            appVersionTextview.Text = "Version " + version;

            // Both branches make the checkbox visible; they differ only in its checked state and
            // isTouchIDEnabled, and the box is hidden again below when no sensor exists.
            if (Xamarin.Essentials.Preferences.Get("TouchIDKey", false))
            {
                enableTouchIDCheckBox.Visibility = ViewStates.Visible;
                enableTouchIDCheckBox.Checked = true;
                isTouchIDEnabled = true;
            }
            else
            {
                enableTouchIDCheckBox.Visibility = ViewStates.Visible;
                enableTouchIDCheckBox.Checked = false;
                isTouchIDEnabled = false;
            }

            // Eligibility checks below need this manager, so it must be set before
            // CheckFingerprintEligibility runs.
            _fingerprintManager = FingerprintManagerCompat.From(this);

            // Check if scan is possible
            CheckFingerprintEligibility();

            // A scan starts automatically only when the device can scan and the user turned
            // fingerprint sign-in on in an earlier successful sign-in.
            if (canScan)
            {
                // Prep the fingerprint scanner dialog
                if (enableTouchIDCheckBox.Checked)
                {
                    fingerprintPromptDialog = FingerprintManagerApiDialogFragment.NewInstance();

                    // Start the scan
                    SCAN_COUNT = 0;
                    StartFingerprintScan();
                }

                Preferences.Set("IsFingerprintSensorAvailable", true);
            }
            else
            {
                // With a sensor present but no lock screen or no enrolled fingerprint, the
                // checkbox stays visible and the sensor is still recorded as available.
                if (!isHardwareAvailable)
                {
                    // Hide the fingerprint view
                    enableTouchIDCheckBox.Visibility = ViewStates.Gone;
                    fingerprintErrorTextView.Visibility = ViewStates.Gone;
                    Preferences.Set("IsFingerprintSensorAvailable", false);
                }
                else
                    Preferences.Set("IsFingerprintSensorAvailable", true);
            }

			
        }

        /// <summary>
        /// The extra tells the privacy policy screen that it was opened from here.
        /// </summary>
        private void PrivacyPolicyLink_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(PrivacyPolicyActivity));
            intent.PutExtra("IsFromLoginPageToPrivacyPolicy", true);
            StartActivity(intent);
        }

        private void RegisterLinkClicked(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(RegistrationStepOneActivity));
            StartActivity(intent);
        }

        private void ForgotPasswordClicked(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ForgotPasswordActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Handles the typed-credentials sign-in; it disables the button while a sign-in is in
        /// progress.
        /// </summary>
        private void SignInOnClicked(object sender, EventArgs e)
        {

            // While the fingerprint box is checked on a device that cannot scan, tapping sign-in
            // does nothing until the box is unchecked.
            if (isTouchIDEnabled && !canScan)
                return;

            InputMethodManager inputMethodManager = GetSystemService(Context.InputMethodService) as InputMethodManager;

            if ((inputMethodManager != null) && inputMethodManager.IsAcceptingText)
            {
                //Hide Keyboard
                inputMethodManager.HideSoftInputFromWindow(Window.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }

            // Surrounding spaces are trimmed from the password as well as from the username and
            // TPA entry.
            var username = userNameEditText.Text.Trim();
            var password = passwordEditText.Text.Trim();
            var tpa = tpaEditText.Text.Trim();

            // The button is disabled before validation; ValidateFields and LoginUser both
            // re-enable it on every path that ends the attempt.
            signInLyt.Clickable = false;

            var canAuthenticate = ValidateFields(username, password, tpa);

            if (canAuthenticate == true)
            {
                LoginUser(username, password, tpa);
            }

        }

        /// <summary>
        /// Returns false and shows a dialog on the first empty field, checking username and
        /// password before the TPA entry; for example, all three empty gives only the
        /// username-and-password message.
        /// </summary>
        private bool ValidateFields(string username, string password, string tpa)
        {
            if (username.Equals(string.Empty) || password.Equals(string.Empty))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.login_title), "Please enter username and password");
                signInLyt.Clickable = true;
                return false;
            }
            if (tpa.Equals(string.Empty))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.login_title), "Please enter your TPA ID/TPA URL.");
                signInLyt.Clickable = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shared by the typed path and the fingerprint path; async void, so callers do not wait
        /// for it and failures surface only through the dialogs and the catch block.
        /// </summary>
        private async void LoginUser(string strUsername, string strPassword, string strTpa)
        {
            try
            {
                // Without a network the attempt ends silently: the button is re-enabled and no
                // dialog is shown.
                if (AndroidUtils.IsNetworkAvailable(loginContext))
                {
                    lytLoginProgress.Visibility = ViewStates.Visible;

                    var tparesult = await LoginRepository.GetTpaDetailsAsync(strTpa);

                    if (tparesult == null)
                    {
                        lytLoginProgress.Visibility = ViewStates.Invisible;
                        signInLyt.Clickable = true;
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.login_title), "Contact your system administrator for assistance.");
                        return;
                    }
                    // Inactive, unpaid and an ID of zero together count as an unknown TPA; a
                    // result that is inactive but paid with ID 5 skips this and gets the
                    // not-active message below.
                    if (!tparesult.IsTpaActive && !tparesult.IsTpaPaid && tparesult.TpaID == 0)
                    {
                        lytLoginProgress.Visibility = ViewStates.Invisible;
                        signInLyt.Clickable = true;
                        AndroidUtils.DisplayDialog(loginContext, Resources.GetString(Resource.String.login_title), "Invalid TPA ID! Please check your TPA ID/URL.");
                        return;
                    }
                    if (!tparesult.IsTpaActive)
                    {
                        lytLoginProgress.Visibility = ViewStates.Invisible;
                        signInLyt.Clickable = true;
                        AndroidUtils.DisplayDialog(loginContext, Resources.GetString(Resource.String.login_title), "TPA is not active. Please check your TPA ID/TPA URL.");
                        return;
                    }
                    if (!tparesult.IsTpaPaid)
                    {
                        lytLoginProgress.Visibility = ViewStates.Invisible;
                        signInLyt.Clickable = true;
                        AndroidUtils.DisplayDialog(loginContext, Resources.GetString(Resource.String.login_title), "Your TPA does not have access to Mobile Feature, please contact your administrator");
                        return;
                    }

                    // TPA details are stored on the shared singleton before the user sign-in call
                    // so the next screens can read them.
                    Singleton.Instance.TpaID = tparesult.TpaID;
                    Singleton.Instance.TpaOrganizationID = tparesult.TpaOrganizationID;
                    Singleton.Instance.TpaGuid = tparesult.TpaGuid;
                    Singleton.Instance.TpaName = tparesult.TpaName;
                    Singleton.Instance.IsMasterTPA = tparesult.IsMasterTPA;
                    Singleton.Instance.IsSnapClaimFeatureEnabled = tparesult.IsSnapClaimFeatureEnabled;

                    var loginDetailsDto = await LoginRepository.LoginUserAsync(strUsername, strPassword, 1, AndroidUtils.GetDensityID(this), tparesult.TpaID, AndroidUtils.GetSalt());

                    if (loginDetailsDto != null)
                    {

                        // Only status code "001" leads into the signed-in path; any other code is
                        // looked up in AppConstants.loginStatusErrorMessages for the dialog text.
                        if (loginDetailsDto.LoginStatusCode.Equals("001"))
                        {
                            Singleton.Instance.LoginDetails = loginDetailsDto;
                            // The logo is fetched only when a logo value is present; a null image
                            // leaves any earlier PageHeaderLogo in place.
                            if(!string.IsNullOrEmpty(loginDetailsDto.PageHeaderLogo))
                            {
                                var image=await LoginRepository.GetImageLogoAsync(loginDetailsDto.PageHeaderLogo);
                                if(image!=null)
                                {
                                    Singleton.Instance.PageHeaderLogo= AndroidUtils.ConvertByteArrayToBitmap(image);
                                }
                            }
                            // Unchecking remember-me only clears the flag, so OnCreate stops
                            // filling the fields while the stored username and TPA stay in
                            // Preferences.
                            if (rememberMeCheckBox.Checked)
                            {
                                Xamarin.Essentials.Preferences.Set("tpaURL", strTpa);
                                Xamarin.Essentials.Preferences.Set("userNamekey", strUsername);
                                Xamarin.Essentials.Preferences.Set("RememberMe", true);
                                Xamarin.Essentials.Preferences.Set("tpaID", tparesult.TpaID);
                            }
                            else
                            {
                                Xamarin.Essentials.Preferences.Set("RememberMe", false);
                            }

                            // Username and TPA are saved here too, so a later fingerprint sign-in
                            // can replay them even without remember-me; the password goes to
                            // SecureStorage and any copy in Preferences is removed.
                            if (enableTouchIDCheckBox.Checked)
                            {
                                Xamarin.Essentials.Preferences.Set("tpaURL", strTpa);
                                Xamarin.Essentials.Preferences.Set("userNamekey", strUsername);
                                await Xamarin.Essentials.SecureStorage.SetAsync("passwordkey", strPassword);
                                Xamarin.Essentials.Preferences.Remove("passwordkey");
                                Xamarin.Essentials.Preferences.Set("TouchIDKey", true);
                            }
                            else
                            {
                                Xamarin.Essentials.Preferences.Set("TouchIDKey", false);
                            }

                            // A temporary password sends the user to reset it instead of home, and
                            // the registration and audit calls are skipped on that path.
                            if (loginDetailsDto.IsTempPassword)
                            {
                                lytLoginProgress.Visibility = ViewStates.Invisible;
                                signInLyt.Clickable = true;
                                enableTouchIDCheckBox.Checked = false;
                                NavigateToResetPassword(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.TpaID, Singleton.Instance.LoginDetails.LoginName);
                            }
                            else
                            {
                                lytLoginProgress.Visibility = ViewStates.Invisible;
                                signInLyt.Clickable = true;
                                // SaveRegistrationDetails is async void and SaveUsageAuditDetails
                                // does not await its call, so navigation to home does not wait for
                                // either.
                                SaveRegistrationDetails(loginDetailsDto.UserID, 1, tparesult.TpaOrganizationID);
                                SaveUsageAuditDetails(loginDetailsDto.UserID,true);
                                GoToHomeActivity();
                            }
                        }
                        else 
                        {
                            lytLoginProgress.Visibility = ViewStates.Invisible;
                            signInLyt.Clickable = true;
                            AndroidUtils.DisplayDialog(loginContext, Resources.GetString(Resource.String.login_title), AppConstants.loginStatusErrorMessages[loginDetailsDto.LoginStatusCode]);
                        }

                    }
                    else
                    {
                        lytLoginProgress.Visibility = ViewStates.Invisible;
                        signInLyt.Clickable = true;
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.login_title), "Contact your system administrator for assistance.");
                    }
                }
                else
                {
                    lytLoginProgress.Visibility = ViewStates.Invisible;
                    signInLyt.Clickable = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above, including repository and storage failures,
                // ends here with the generic dialog.
                Log.Error(Tag, ex.Message);
                lytLoginProgress.Visibility = ViewStates.Invisible;
                signInLyt.Clickable = true;
                AndroidUtils.DisplayDialog(loginContext, Resources.GetString(Resource.String.login_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Packs the user ID, TPA ID and login name into a nested Bundle stored under the "Bundle"
        /// extra.
        /// </summary>
        private void NavigateToResetPassword(long userID, long tpaID, string loginName)
        {
            lytLoginProgress.Visibility = ViewStates.Invisible;
            signInLyt.Clickable = true;
            Intent intent = new Intent(this, typeof(ResetPasswordActivity));
            var bundle = new Bundle();
            bundle.PutLong("UserID", userID);
            bundle.PutLong("TpaID", tpaID);
            bundle.PutString("Name", loginName);
            intent.PutExtra("Bundle", bundle);
            StartActivity(intent);
        }

        /// <summary>
        /// Any input type other than the visible-password one is treated as masked, so the first
        /// tap shows the password.
        /// </summary>
        void ToggleUnmaskPassword(object sender1, EventArgs e)
        {
            if (passwordEditText.InputType == (InputTypes.ClassText | InputTypes.TextVariationVisiblePassword))
            {
                passwordEditText.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                // The transformation method is set as well as the input type, because the input
                // type alone does not change how the text is drawn.
                passwordEditText.TransformationMethod = PasswordTransformationMethod.Instance;

                unmaskPasswordImageView.SetImageResource(Resource.Drawable.mask_icon);  // "mask" image
            }
            else
            {
                passwordEditText.InputType = InputTypes.ClassText | InputTypes.TextVariationVisiblePassword;
                passwordEditText.TransformationMethod = null;

                unmaskPasswordImageView.SetImageResource(Resource.Drawable.unmask_icon); // "unmask" image
            }
        }


        /// <summary>
        /// Registers the Firebase push token for this user and organization; any failure is only
        /// logged, so sign-in goes on.
        /// </summary>
        private async void SaveRegistrationDetails(long userID, int mobileDeviceTypeID, long tpaOrganizationID)
        {
            try
            {
                // Get the device token for push notifications
                var token = await FirebaseMessaging.Instance.GetToken();
                LoginRepository.SaveMobileRegistrationDetailsAsync(token.ToString(), userID, mobileDeviceTypeID, tpaOrganizationID);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
            }
        }

        /// <summary>
        /// Records the sign-in with the repository; the returned task is not awaited.
        /// </summary>
        private void SaveUsageAuditDetails(long userID,bool isLoggedIn)
        {
            LoginRepository.SaveMobileUsageAuditingDetailsAsync(userID,isLoggedIn);
        }

        /// <summary>
        /// Clears PermissionsDontAskKey on every navigation home.
        /// </summary>
        public void GoToHomeActivity()
        {
            signInLyt.Clickable = true;
            Xamarin.Essentials.Preferences.Set("PermissionsDontAskKey", false);
            Intent intent = new Intent(this, typeof(HomeActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// The checkbox choice is saved to Preferences only after the next successful sign-in, not
        /// here.
        /// </summary>
        private void EnableTouchIDOnClicked(object sender, EventArgs e)
        {
            isTouchIDEnabled = enableTouchIDCheckBox.Checked ? true : false;
            // The error text shows only when a sensor exists but scanning is impossible, such as
            // with no lock screen or no enrolled fingerprint.
            if (enableTouchIDCheckBox.Checked && !canScan && isHardwareAvailable)
                fingerprintErrorTextView.Visibility = ViewStates.Visible;
            else
                fingerprintErrorTextView.Visibility = ViewStates.Gone;

            return;
        }
        #region TouchID Methods

        /// <summary>
        /// Callers must have created fingerprintPromptDialog first; OnCreate and the Retry button
        /// in ShowError both do so.
        /// </summary>
        public void StartFingerprintScan()
        {
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.UseFingerprint) == Permission.Granted)
            {
                fingerprintPromptDialog.Init(true);
                fingerprintPromptDialog.Show(FragmentManager, DIALOG_FRAGMENT_TAG);
            }
            else
            {
                Toast.MakeText(loginContext, "Missing fingerprint permissions", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Starts from true and lets each failed check clear canScan, so all three checks run and
        /// the message left in msg is the last failure, which is only logged.
        /// </summary>
        public void CheckFingerprintEligibility()
        {
            // Check conditions
            canScan = true;
            isHardwareAvailable = true;
            var msg = "";

            // Check if device has a touch ID compatible sensor
            if (!_fingerprintManager.IsHardwareDetected)
            {
                canScan = false;
                isHardwareAvailable = false;

                msg = "This device does not have a fingerprint scanner.";
                Log.Warn(TAG, msg);
            }

            // Check to see if the user had their pass lock set.
            var keyguardManager = (KeyguardManager)GetSystemService(KeyguardService);

            if (!keyguardManager.IsKeyguardSecure)
            {
                msg = Resources.GetString(Resource.String.lock_not_set);
                canScan = false;
                Log.Warn(TAG, msg);
            }

            if (!_fingerprintManager.HasEnrolledFingerprints)
            {
                canScan = false;
                msg = Resources.GetString(Resource.String.no_finger);
                Log.Warn(TAG, msg);
            }

        }

        /// <summary>
        /// The two lockout titles get fixed texts with no Retry; any other title shows the given
        /// message with Retry and Cancel buttons.
        /// </summary>
        public void ShowError(string title, string message)
        {
            if (title.Equals("Lockout"))
            {
                AndroidUtils.DisplayDialog(this, title, "You've crossed 5 incorrect attempts to verify fingerprint! Please login using your credentials or try again after 30 seconds.");
                return;
            }
            if (title.Equals("Permanent Lockout"))
            {
                AndroidUtils.DisplayDialog(this, title, "Too many failed attempts. Fingerprint scanner disabled! Please login using your credentials or restart your device");
                return;
            }
            // Show error state on the UI
            var dialog = new Android.App.AlertDialog.Builder(this, Resource.Style.AlertDialogTheme).Create();
            dialog.SetMessage(message);
            dialog.SetTitle(title);
            // Retry recreates the dialog fragment when it was never created, for example when
            // OnCreate skipped it.
            dialog.SetButton("Retry", delegate
            {
                if (fingerprintPromptDialog == null)
                    fingerprintPromptDialog = FingerprintManagerApiDialogFragment.NewInstance();

                StartFingerprintScan();
            });

            dialog.SetButton2("Cancel", delegate
            {
                if (dialog.IsShowing)
                    dialog.Dismiss();
            });

            dialog.Show();
        }

        /// <summary>
        /// Replays the saved credentials through LoginUser; they exist only after an earlier
        /// successful sign-in with the fingerprint box checked, otherwise the empty defaults reach
        /// LoginUser.
        /// </summary>
        public async void AuthenticationSuccessful()
        {
            var strUsername = Xamarin.Essentials.Preferences.Get("userNamekey", "");
            var strPassword = await GetStoredPasswordAsync();
            var strTpa = Xamarin.Essentials.Preferences.Get("tpaURL", "");

            LoginUser(strUsername, strPassword, strTpa);
        }

        /// <summary>
        /// Returns the SecureStorage password; if there is none it falls back to the Preferences
        /// copy, moves a non-empty one into SecureStorage, and returns "" when neither exists or a
        /// storage call throws.
        /// </summary>
        private async Task<string> GetStoredPasswordAsync()
        {
            try
            {
                var password = await Xamarin.Essentials.SecureStorage.GetAsync("passwordkey");
                if (password != null)
                    return password;

                // Move a password kept by earlier versions into secure storage
                var legacyPassword = Xamarin.Essentials.Preferences.Get("passwordkey", "");
                if (!string.IsNullOrEmpty(legacyPassword))
                {
                    await Xamarin.Essentials.SecureStorage.SetAsync("passwordkey", legacyPassword);
                    Xamarin.Essentials.Preferences.Remove("passwordkey");
                }
                // An empty Preferences value is returned as "" without being written to
                // SecureStorage.
                return legacyPassword;
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                return "";
            }
        }
        #endregion





    }
}
