/*
 * Launch screen that starts up the app's services, checks with the server that the installed
 * version is still accepted, and then opens the login screen. OnCreate registers crash logging for
 * unhandled and unobserved task exceptions, initializes Firebase, and checks Google Play services,
 * creating the notification channel only when they are present. It then fills the IoC container,
 * which LoginRepository needs, and starts VerifyAppVersion. Only an "OK" reply continues to
 * CheckNotificationPermission. From there the flow reaches GoToLoginPage either directly or
 * through OnRequestPermissionsResult, and GoToLoginPage stores a decoded resource value in secure
 * storage, starts LoginActivity and finishes this screen.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase;
using Google.Android.Material.Dialog;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using LantaZa.AndroidApp.Src.Utilities;
using AlertDialog = Android.App.AlertDialog;
using Xamarin.Essentials;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", MainLauncher = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class SplashscreenActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// OnRequestPermissionsResult compares against this code to recognize the reply to the
        /// notification permission request.
        /// </summary>
        private const int NotificationRequestCode = 9001;

        /// <summary>
        /// Holds this activity so that dialogs shown from async continuations can check IsFinishing
        /// first.
        /// </summary>
        private Activity splashContext;
        private ProgressBar splashProgress;

        /// <summary>
        /// Looked up through the container on every access, so it only works after
        /// InitializeRegistrations has run in OnCreate.
        /// </summary>
        private ILoginRepository LoginRepository => IocRegistration.Instance.GetInstance<ILoginRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_splashscreen);

            splashContext = this;

            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

            splashProgress = FindViewById<ProgressBar>(Resource.Id.splashProgress);
            splashProgress.Visibility = ViewStates.Visible;

            FirebaseApp.InitializeApp(this);
            if (Intent.Extras != null)
            {
                foreach (var key in Intent.Extras.KeySet())
                    Intent.Extras.GetString(key);
            }

            // A missing Play services install shows an alert that does not finish the activity, so
            // startup still continues to the version check.
            IsPlayServiceAvailable();

            // Must run before VerifyAppVersion because LoginRepository is resolved from this
            // container.
            IocRegistration.Instance.InitializeRegistrations();
            // VerifyAppVersion is async void, so OnCreate returns before the check ends and any
            // navigation happens later in its continuation.
            VerifyAppVersion();
        }

        private static void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            // Wrapping the exception labels which hook caught it, and the original exception is
            // kept as the inner exception.
            var exception = new Exception("TaskSchedulerOnUnobservedTaskException", unobservedTaskExceptionEventArgs.Exception);
            LogUnhandledException(exception);
        }

        private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject is not always an Exception. When it isn't, the cast gives a null
            // inner exception and only the label is logged.
            var exception = new Exception("CurrentDomainOnUnhandledException", unhandledExceptionEventArgs.ExceptionObject as Exception);
            LogUnhandledException(exception);
        }

        /// <summary>
        /// Writes the local time and the full exception text, including inner exceptions, to the
        /// Android log under the "Crash Report" tag. Any failure while logging is swallowed so the
        /// crash handler cannot throw itself.
        /// </summary>
        internal static void LogUnhandledException(Exception exception)
        {
            try
            {
                string message = $"Time: {DateTime.Now}\r\nError: Unhandled Exception\r\n{exception.ToString()}";
                Log.Error("Crash Report", message);
            }
            catch
            {
            }
        }

        void GoToLoginPage()
        {
            // SetSalt is async void and is not awaited, so LoginActivity starts while the
            // secure-storage write may still be pending.
            SetSalt();

            // Show The Login Page
            Intent loginIntent = new Intent(this, typeof(LoginActivity));
            StartActivity(loginIntent);
            // Finishing removes the splash screen from the back stack, so pressing Back on the
            // login screen does not return here.
            Finish();
        }

        private async void SetSalt()
        {
            // Reads the encoded value from string resources, decodes it with AppUtils and writes
            // it to Xamarin.Essentials SecureStorage under a fixed key.
            string droidSaltValue = Resources.GetString(Resource.String.SaltedKey);
            await SecureStorage.SetAsync("XESS_Droid_Key_1qaz!QAZ", AppUtils.DecodeSaltValue(droidSaltValue));
        }

        /// <summary>
        /// Sends platform 1 and the installed version to the server. "OK" means continue, any other
        /// non-empty reply is used as the update URL, and a null or empty reply or any exception
        /// shows a network alert that closes the activity when OK is pressed.
        /// </summary>
        public async void VerifyAppVersion()
        {
            string result = null;

            try
            {
                var task = LoginRepository.CheckAppVersionAsync(1, AndroidUtils.GetAppVersion(this));

                result = await task;
                if (result != null && !string.IsNullOrEmpty(result))
                {
                    splashProgress.Visibility = ViewStates.Gone;
                    if (!result.Equals("OK"))
                    {
                        splashProgress.Visibility = ViewStates.Gone;
                        AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
                        alert.SetTitle("Update required");
                        alert.SetMessage("Your current app version is obsolete. Please update to the latest version.");
                        alert.SetNeutralButton(Resource.String.btnOk, (senderAlert, args) =>
                        {
                        });

                        Dialog dialog = alert.Create();
                        dialog.SetCanceledOnTouchOutside(false);
                        // The await may outlive the activity, so the dialog is not shown once it
                        // is finishing.
                        if (splashContext.IsFinishing)
                        {
                            return;
                        }
                        dialog.Show();
                        // GetButton returns the button only after Show. Attaching Click replaces
                        // the button's own listener, so the dialog is dismissed by hand.
                        Button neutralButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Neutral);

                        neutralButton.Click += (sender, args) =>
                        {
                            if (dialog.IsShowing)
                            {
                                dialog.Dismiss();
                            }
                            // The server reply is opened as a link. NewTask is required because
                            // the intent starts from the application context, not from an
                            // activity.
                            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(result));
                            intent.AddFlags(ActivityFlags.NewTask);
                            Android.App.Application.Context.StartActivity(intent);
                            Finish();
                        };
                        return;
                    }
                    // Only the "OK" reply reaches this line and continues toward login.
                    CheckNotificationPermission();
                    return;
                }
                splashProgress.Visibility = ViewStates.Gone;
                DisplayAlert("There is something wrong with your network connectivity, please check your connection.",
                        Resources.GetString(Resource.String.alert), true);

            }
            catch (Exception ex)
            {
                splashProgress.Visibility = ViewStates.Gone;
                DisplayAlert("There is something wrong with your network connectivity, please check your connection.",
                        Resources.GetString(Resource.String.alert), true);

            }
        }

        private void CheckNotificationPermission()
        {
            // For Android version 33 (Tiramisu), notifications must be asked permission
            if ((int)Build.VERSION.SdkInt >= 33)
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) != Android.Content.PM.Permission.Granted)
                {
                    // The answer arrives in OnRequestPermissionsResult, which continues to login.
                    ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.PostNotifications }, NotificationRequestCode);
                    return;
                }
                GoToLoginPage();
                return;
            }

            GoToLoginPage();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == NotificationRequestCode)
            {
                // An empty result array, from an interrupted request, counts as a denial. Denial
                // only shows a toast, and login opens either way.
                if (grantResults.Length == 0 || grantResults[0] != Android.Content.PM.Permission.Granted)
                {
                    Toast.MakeText(splashContext, this.Resources.GetString(Resource.String.notific_permissions), ToastLength.Long).Show();
                }
                GoToLoginPage();
            }
        }

        public void IsPlayServiceAvailable()
        {
            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                // Resolvable errors show Play services' own message text. In both error branches
                // no notification channel is created.
                if (Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    DisplayAlert(Android.Gms.Common.GoogleApiAvailability.Instance.GetErrorString(resultCode), "Alert", false);
                else
                    DisplayAlert("This device is not supported for receiving push notifications as Google Play Services was not found.", "Alert", false);
            }
            else
            {
                CreateNotificationChannel();
            }
        }

        void CreateNotificationChannel()
        {
            // The Sdk string is parsed and compared with O, which is API level 26.
            if (int.Parse(Android.OS.Build.VERSION.Sdk) < (int)Android.OS.BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            // Creating a channel whose ID already exists does not add a duplicate, so running this
            // on every launch is harmless.
            var channel = new NotificationChannel("lantaza_notification_channel", "LantaZa Notifications", NotificationImportance.Default)
            {
                Description = "LantaZa Push Notifications appear in this channel."
            };

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Shows a modal alert with a single OK button; when finishActivity is true, pressing OK
        /// also finishes this activity. The alert is skipped entirely if the activity is already
        /// finishing.
        /// </summary>
        public void DisplayAlert(string alertMessage, string alertTitle, bool finishActivity)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);

            alert.SetTitle(alertTitle);
            alert.SetMessage(alertMessage);
            alert.SetNeutralButton(Resource.String.btnOk, (senderAlert, args) =>
            {
            });

            Dialog dialog = alert.Create();
            dialog.SetCanceledOnTouchOutside(false);
            if (splashContext.IsFinishing)
            {
                return;
            }
            dialog.Show();

            Button neutralButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Neutral);

            neutralButton.Click += (sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
                if (finishActivity)
                {
                    Finish();
                }
            };
        }
    }
}
