/*
 * Shows a non-cancelable dialog while the support-library fingerprint manager scans, then hands
 * the outcome to the hosting LoginActivity. The caller creates the fragment with NewInstance and
 * calls Init(true), so that the next OnResume starts a scan. One CancellationSignal per scan is
 * cancelled from the Cancel button or OnPause. The nested callback turns a success, an unmatched
 * finger or an error into a call on LoginActivity after dismissing the dialog. isScanning allows
 * one scan at a time and stops Cancel from running on a signal that was never created.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.Hardware.Fingerprint;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Login's fingerprint sign-in: asks for a finger and calls LoginActivity back with AuthenticationSuccessful or ShowError.
    /// </summary>
    public class FingerprintManagerApiDialogFragment : DialogFragment
    {
        /// <summary>
        /// These must equal the fingerprint manager's error codes: 7 is lockout after too many
        /// tries, 9 is permanent lockout and 5 is cancelled.
        /// </summary>
        private const int FingerprintErrorLockout = 7;
        private const int FingerprintErrorLockoutPermanent = 9;
        private const int FingerprintErrorCanceled = 5;

        private bool isScanning;
        private bool startScanOnResume;
        private AndroidX.Core.OS.CancellationSignal cancellationSignal;

        public static FingerprintManagerApiDialogFragment NewInstance()
        {
            return new FingerprintManagerApiDialogFragment { Cancelable = false };
        }

        public void Init(bool startScanning)
        {
            startScanOnResume = startScanning;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new AlertDialog.Builder(Activity);
            builder.SetTitle("Fingerprint Sign In");
            builder.SetMessage("Touch the fingerprint sensor to sign in.");
            builder.SetNegativeButton("Cancel", (sender, args) => StopScanning());
            return builder.Create();
        }

        public override void OnResume()
        {
            base.OnResume();
            if (startScanOnResume && !isScanning)
            {
                isScanning = true;
                cancellationSignal = new AndroidX.Core.OS.CancellationSignal();
                // A null crypto object and flags 0 mean authentication only. Results then arrive
                // on AuthenticationCallback until a success, an error or a cancellation.
                FingerprintManagerCompat.From(Activity).Authenticate(null, 0, cancellationSignal, new AuthenticationCallback(this), null);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Leaving the screen cancels the scan. startScanOnResume stays true, so the next
            // OnResume starts a fresh scan with a new signal.
            StopScanning();
        }

        private void StopScanning()
        {
            if (isScanning)
            {
                isScanning = false;
                cancellationSignal.Cancel();
            }
        }

        private void Finish(System.Action<LoginActivity> callBack)
        {
            // The cast throws InvalidCastException if any activity other than LoginActivity hosts
            // the dialog.
            var loginActivity = (LoginActivity)Activity;
            Dismiss();
            callBack(loginActivity);
        }

        private class AuthenticationCallback : FingerprintManagerCompat.AuthenticationCallback
        {
            private readonly FingerprintManagerApiDialogFragment fragment;

            public AuthenticationCallback(FingerprintManagerApiDialogFragment fragment)
            {
                this.fragment = fragment;
            }

            public override void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result)
            {
                fragment.isScanning = false;
                fragment.Finish(login => login.AuthenticationSuccessful());
            }

            public override void OnAuthenticationFailed()
            {
                // A single unmatched finger dismisses the dialog, and the dismissal cancels the
                // scan through OnPause. A retry therefore needs the dialog shown again.
                fragment.Finish(login => login.ShowError("Fingerprint not recognized", "Please try again."));
            }

            public override void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString)
            {
                fragment.isScanning = false;
                // Code 5 follows StopScanning's Cancel, from the Cancel button or OnPause.
                // Returning here keeps a scan the dialog itself stopped from reporting to
                // LoginActivity.
                if (errMsgId == FingerprintErrorCanceled)
                    return;
                // Error 7 gives "Lockout", 9 gives "Permanent Lockout" and any other code except 5
                // gives "Fingerprint Error". The system's message becomes the body in each case.
                var title = errMsgId == FingerprintErrorLockout ? "Lockout" : errMsgId == FingerprintErrorLockoutPermanent ? "Permanent Lockout" : "Fingerprint Error";
                fragment.Finish(login => login.ShowError(title, errString?.ToString()));
            }
        }
    }
}
