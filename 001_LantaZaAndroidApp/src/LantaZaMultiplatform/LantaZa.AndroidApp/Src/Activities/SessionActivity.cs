/*
 * Logs the user out after a period without interaction, using one timer held in
 * AndroidConstants.TimerInstance whose Elapsed handler points at this activity. OnResume, OnPause
 * and every user interaction restart that timer with a 600000 ms (10 minute) interval. The static
 * isHomeButtonPressed and the "Screen_On_Off", "IsTimerExpired" and "IsIntract" preferences carry
 * state between the timer callback and the lifecycle methods. A timeout while Screen_On_Off is
 * false logs out at once, while one that follows a home-button pause is stored and acted on at the
 * next OnResume. Logout records an audit entry, uploads locally stored exceptions, clears the task
 * and opens LoginActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Database;
using LantaZa.Data.Interfaces;
using Xamarin.Essentials;
using static LantaZa.AndroidApp.Src.Utilities.AndroidConstants;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]

    public class SessionActivity : AppCompatActivity
    {
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached.
        /// </summary>
        private ILoginRepository LoginRepository => IocRegistration.Instance.GetInstance<ILoginRepository>();

        string TAG = "SeesionTimer";
        /// <summary>
        /// Static, so every instance of this activity shares it; ResetTimer writes it, and it is
        /// true when the restart came from OnPause.
        /// </summary>
        private static bool isHomeButtonPressed = false;

        /// <summary>
        /// Counts elapses down from 1; only the elapse that reaches exactly 0 triggers the timeout,
        /// and OnResume sets it back to 1.
        /// </summary>
        int timerCounter = 1;
        double timeInterval = 600000;
        /// <summary>
        /// Registered for screen on and off broadcasts in OnCreate and unregistered in OnDestroy.
        /// </summary>
        ScreenReceiver screenreceiver;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Preferences.Set("IsIntract", false);

            screenreceiver = new ScreenReceiver();

            IntentFilter screenStateFilter = new IntentFilter();
            screenStateFilter.AddAction(Intent.ActionScreenOn);
            screenStateFilter.AddAction(Intent.ActionScreenOff);
            RegisterReceiver(screenreceiver, screenStateFilter);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // A timeout recorded while the activity was paused is handled here: the flag is
            // cleared so it acts once, the shared timer is stopped, and the user is sent to login.
            if (Preferences.Get("IsTimerExpired", false))
            {
                Preferences.Set("IsTimerExpired", false);

                if (AndroidConstants.TimerInstance != null)
                {
                    AndroidConstants.TimerInstance.Enabled = false;
                    AndroidConstants.TimerInstance.Stop();
                }
                Android.Util.Log.Info(TAG, "on resume inSide esle check======>>>>>>>>>>>>>>>>>>>>>>>>");
                CallLoginActivity();
            }
            else
            {
                // Otherwise the countdown starts fresh, and Screen_On_Off set to false tells
                // OnTimedEvent that OnResume ran last.
                timerCounter = 1;
                timeInterval = 600000;
                Android.Util.Log.Info(TAG, "On Resume method is called==============================>>>>>>>>>>>>>>>>>>>>>>>>");
                Preferences.Set("Screen_On_Off", false);
                StartTimer(false);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            Android.Util.Log.Info(TAG, "On Pause Home Button is pressed==============================>>>>>>>>>>>>>>>>>>>>>>>>");
            // Marks the activity as paused and restarts the timer with isHomeButtonPressed true,
            // which also stops OnUserInteraction from restarting it.
            Preferences.Set("Screen_On_Off", true);
            StartTimer(true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (AndroidConstants.TimerInstance != null)
            {
                // The timer outlives this activity, so the handler is detached to keep the timer
                // from calling back into a destroyed instance.
                AndroidConstants.TimerInstance.Elapsed -= OnTimedEvent;
            }
            if (screenreceiver != null)
            {
                UnregisterReceiver(screenreceiver);
            }

        }

        public override void OnUserInteraction()
        {
            base.OnUserInteraction();
            Android.Util.Log.Info(TAG, " OnUserInteraction ============>>>>>>>>>>>>>>>>>>>>>>>isHomeButtonPressed>>>>>>>>>>>>>>>>>>>" + isHomeButtonPressed);

            // Each touch or key press restarts the full interval, except after OnPause; the reset
            // in OnResume clears that flag again.
            if (!isHomeButtonPressed)
            {
                StartTimer(false);
            }
        }

        void StartTimer(bool isHomeButtonClicked)
        {
            ResetTimer(AndroidConstants.TimerInstance, isHomeButtonClicked);
        }

        void OnTimedEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            timerCounter -= 1;

            // The null check comes first because the timer is shared and may not exist.
            if (AndroidConstants.TimerInstance != null && timerCounter == 0)
            {
                AndroidConstants.TimerInstance.Enabled = false;
                AndroidConstants.TimerInstance.Stop();
                Preferences.Set("IsIntract", true);

                var isScreenOn = Preferences.Get("Screen_On_Off", false);

                Android.Util.Log.Info(TAG, "User device touch event========="
                    + isHomeButtonPressed + "====isScreenOn========" + isScreenOn + "======>>>>>>>>>>>>>>>>>>>>>>>>");

                // A timeout after a home-button pause only records the expiry for OnResume and
                // clears the flag.
                if (isHomeButtonPressed && isScreenOn)
                {
                    Preferences.Set("IsTimerExpired", true);
                    Android.Util.Log.Info(TAG, "inSide Home check======>>>>>>>>>>>>>>>>>>>>>>>>");
                    isHomeButtonPressed = false;
                }

                // Both sides of this test need Screen_On_Off to be false, so logout happens right
                // away only when OnResume ran last; a paused activity without the home flag does
                // nothing more.
                if ((!isHomeButtonPressed && !isScreenOn) || !isScreenOn)
                {
                    Android.Util.Log.Info(TAG, "inSide !isHomeButtonPressed && !isScreenOn) || !isScreenOn======>>>>>>>>>>>>>>>>>>>>>>>>");
                    CallLoginActivity();
                }
            }
        }

        void CallLoginActivity()
        {
            try
            {
                // Audit save failures are logged locally and do not stop the logout.
                SaveUsageAuditDetails(Singleton.Instance.LoginDetails.UserID, false);
            }
            catch (Exception ex)
            {
                InsertExceptionAfterSessionOut(ex);
            }

            // SyncExceptionLogs is async void and not awaited, so the upload runs while logout and
            // navigation go on.
            SyncExceptionLogs();

            Intent intent = new Intent(this, typeof(LoginActivity));
            Android.OS.Bundle bundle = new Android.OS.Bundle();
            bundle.PutBoolean("ISFinish", false);
            // ClearTop, NewTask and ClearTask together clear the existing task, so LoginActivity
            // starts with no activities behind it.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.NewTask);
            intent.AddFlags(ActivityFlags.ClearTask);
            LoginRepository.Logout();
            StartActivity(intent);
        }
        private void SaveUsageAuditDetails(long userID, bool isLoggedIn)
        {
            LoginRepository.SaveMobileUsageAuditingDetailsAsync(userID, isLoggedIn);
        }

        void ResetTimer(System.Timers.Timer timer1, bool isHomeButtonClicked1)
        {
            isHomeButtonPressed = isHomeButtonClicked1;
            if (timer1 != null)
            {
                timer1.Enabled = false;
                timer1.Stop();
                // Stopping first and then reapplying timeInterval restarts the countdown from the
                // beginning instead of continuing the old one.
                timer1.Interval = timeInterval;
                // Removing before adding leaves exactly one subscription from this instance, no
                // matter how often the timer is reset.
                timer1.Elapsed -= OnTimedEvent;
                timer1.Elapsed += OnTimedEvent;
                timer1.Enabled = true;
                timer1.Start();
            }
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // Focus is read before dispatch and again after it, so the check uses the new focus if
            // the touch moved it and the old view otherwise.
            var view = CurrentFocus;
            var ret = base.DispatchTouchEvent(ev);
            if (view is EditText)
            {
                var w = CurrentFocus ?? view;
                var scrcoords = new int[2];
                w.GetLocationOnScreen(scrcoords);
                // Converts raw screen coordinates into the view's parent coordinates. Example: a
                // view at screen x 100 with Left 20 and a tap at raw x 90 gives 90 + 20 - 100 =
                // 10, which is less than Left, so the tap is outside the field.
                float x = ev.RawX + w.Left - scrcoords[0];
                float y = ev.RawY + w.Top - scrcoords[1];
                if (ev.Action == MotionEventActions.Up)
                {
                    // Lifting a finger outside the focused field hides the soft keyboard.
                    if (x < w.Left || x >= w.Right || y < w.Top || y > w.Bottom)
                    {
                        var imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromWindow(w.WindowToken, 0);
                    }

                }

            }
            return ret;
        }

        private void InsertExceptionAfterSessionOut(Exception ex)
        {
            AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.Logout);
        }

        private async void SyncExceptionLogs()
        {
            try
            {
            // Copies every locally stored exception row into the DTO form that the upload call
            // takes.
            List<MobileExceptionLogDTO> exceptionLogs = SQLiteDBHelper.GetInstance.GetAllExceptions()
                .Select(x => new MobileExceptionLogDTO
                {
                    TpaID = x.TpaID,
                    TpaOrganizationID = x.TpaOrganizationID,
                    EmployerOrganizationID = x.EmployerOrganizationID,
                    UserID = x.UserID,
                    PageID = x.PageID,
                    DeviceID = x.DeviceID,
                    MobileDeviceTypeID = x.MobileDeviceTypeID,
                    LogTraceDetail = x.LogTraceDetail,
                    LoggedDate = x.LoggedDate
                }).ToList();

                var saveExceptionResult = await LoginRepository.SyncMobileExceptionLogAsync(exceptionLogs);

                // Local rows are deleted only after the server call reports success, so a failed
                // sync keeps them for a later attempt.
                if (saveExceptionResult)
                {
                    SQLiteDBHelper.GetInstance.DeleteAllExceptions();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("SessionActivity", ex.Message);
            }
        }
    }
}
