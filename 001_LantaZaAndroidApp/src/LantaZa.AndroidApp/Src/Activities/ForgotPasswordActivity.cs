/*
 * Lets a user request a password reset by entering a TPA ID or URL and a username or email. The
 * button handler checks that both trimmed fields are filled. ResetPassword then calls
 * UserRepository.ForgotPasswordAsync and routes on the returned object: an unknown-account
 * message, a mail-sent dialog whose OK closes this screen, a hand-off to SecurityQuestionActivity,
 * or a send-failure message. A progress dialog covers the call and is dismissed on every path.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class ForgotPasswordActivity : AppCompatActivity
    {
        #region Private instance variables
        private EditText userNameEditText;
        private EditText tpaEditText;
        private Button btnResetPassword;

        private const string Tag = "***LantaZa.ForgotPasswordActivity***";
        #endregion

        #region Properties
        private IUserRepository UserRepository => IocRegistration.Instance.GetInstance<IUserRepository>();

        /// <summary>
        /// Holds this activity. It is the context for the network check, the mail-sent dialog and
        /// the error dialog.
        /// </summary>
        private Context forgotPasswordContext;
        private Android.App.AlertDialog progressDialog;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_forgot_password);
            forgotPasswordContext = this;

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.activityToolbar);
            SetSupportActionBar(toolbar);

            // The Up arrow is shown only when the toolbar became the action bar. Tapping it
            // reaches OnOptionsItemSelected as Home, which finishes the activity.
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }    

            userNameEditText = FindViewById<EditText>(Resource.Id.txtUsername);
            tpaEditText = FindViewById<EditText>(Resource.Id.txtTpaId);
            btnResetPassword = FindViewById<Button>(Resource.Id.btnResetPassword);

            btnResetPassword.Click += ResetPasswordOnClick;
        } 

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        #region Events
        private void ResetPasswordOnClick(object sender, EventArgs e)
        {
            // Because of the Trim, input made only of spaces counts as empty. For example, "  " in
            // the username field shows the prompt instead of calling the service.
            string userName = userNameEditText.Text.Trim();
            string tpa = tpaEditText.Text.Trim();

            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(tpa))
                ResetPassword(userName, tpa);
            else
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle),
                    "Enter your TPA ID/URL and your Email/Username.");
        }
        #endregion

        #region Service Calls
        private async void ResetPassword(string username, string tpa)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Resetting your password..");
            try
            { 
                if (AndroidUtils.IsNetworkAvailable(forgotPasswordContext))
                {
                    progressDialog.Show();

                    var passwordInfo = await UserRepository.ForgotPasswordAsync(username, tpa);

                    // A null response is treated as no matching TPA and username.
                    if (passwordInfo == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle), 
                            "TPA ID or Username/Email does not exist.");
                    }
                    else if(passwordInfo.IsMailSent == true && passwordInfo.IsSecurityQuestionRequired == false)
                    {
                        // Mail sent and no security question required: the user is told a
                        // temporary password was sent, and OK on that dialog finishes this
                        // activity.
                        AndroidUtils.DismissDialog(progressDialog);
                        MailSentMessage(forgotPasswordContext, "Email Sent", 
                            "A temporary password has been sent to the email address supplied.");
                    }
                    else if(passwordInfo.IsMailSent == true && passwordInfo.IsSecurityQuestionRequired == true)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        // The security question screen receives UserID, TpaID and Name inside a
                        // nested Bundle stored under the extra key "Bundle", so it must read them
                        // from there. This activity is not finished, so Back from that screen
                        // returns here.
                        var activity2 = new Intent(this, typeof(SecurityQuestionActivity));
                        Bundle bundle = new Bundle();
                        bundle.PutLong("UserID", passwordInfo.UserID);
                        bundle.PutLong("TpaID", passwordInfo.TpaID);
                        bundle.PutString("Name", passwordInfo.LoginName);
                        activity2.PutExtra("Bundle", bundle);
                        StartActivity(activity2);
                    }
                    else
                    {
                        // Any other combination of the two flags, such as mail not sent, ends
                        // here.
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle),
                            "Unable to send the email. Please try again later.");
                    }
                }
                else
                {
                    // Without a network the progress dialog was never shown, so this only clears
                    // it and the user sees no message.
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the repository call are written to the Android log under Tag and
                // shown as a generic message.
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(forgotPasswordContext, Resources.GetString(Resource.String.lantaZaTitle), 
                    "There is something wrong with your application, please contact your administrator.");
            }
        }
        #endregion

        #region NotificationDialog methods
        /// <summary>
        /// Only outside touches are disabled, so Back can still close this dialog without finishing
        /// the activity. The OK handler is attached after Show because GetButton needs a shown
        /// dialog; it dismisses the dialog and then finishes the activity.
        /// </summary>
        public void MailSentMessage(Context localContext, string strTitle, string strMessage)
        {
            Android.App.AlertDialog.Builder mResumeAlertDialog = new Android.App.AlertDialog.Builder(localContext, Resource.Style.CustomAlertDialog);
            mResumeAlertDialog.SetTitle(strTitle);
            mResumeAlertDialog.SetMessage(strMessage);
            mResumeAlertDialog.SetNeutralButton(Resources.GetString(Resource.String.dialogOkButtonTitle), (EventHandler<DialogClickEventArgs>)null);
            Android.App.AlertDialog dialog = mResumeAlertDialog.Create();
            dialog.SetCanceledOnTouchOutside(false);
            dialog.Show();

            Button okButton = dialog.GetButton((int)DialogButtonType.Neutral);
            okButton.Click += (object sender, EventArgs args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                    Finish();
                }
            };
        }
        #endregion
    }
}
