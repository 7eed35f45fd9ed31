/*
 * Lets a user set a new password once they have identified themselves, using a user ID, a TPA ID
 * and a name passed in an intent bundle under the key "Bundle". On creation the screen loads the
 * user's security question from the user repository and shows the first question. The Save handler
 * checks the two password fields, then checks the typed answer against the fetched first answer.
 * If every check passes, it sends the password, encrypted with a salt, to the repository. A
 * successful change shows a dialog whose OK button opens the login screen on a cleared task. The
 * fetched question-and-answer object is state shared by the fetch and the Save check, and it is
 * reset to null at the start of each fetch.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Xamarin.Essentials;
using Button = Android.Widget.Button;
using Exception = System.Exception;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// With single-top launch mode, an intent aimed at an instance already on top of the task goes
    /// to that instance instead of creating a second one.
    /// </summary>
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ResetPasswordActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        #region Private Members
        /// <summary>
        /// Tag used for Android log entries written when the fetch or the reset throws.
        /// </summary>
        private const string Tag = "***LantaZa.ResetPasswordActivity***";

        private Button btnSave;
        /// <summary>
        /// Holds whichever progress dialog GetSecurityQuestion or ResetPassword created last; each
        /// of those calls replaces it, so a later dismiss reaches only the newest one.
        /// </summary>
        private AlertDialog progressDialog;
        private Context resetPasswordContext;

        /// <summary>
        /// Result of the latest security-question fetch. It stays null while a fetch is running and
        /// after a failed one. The Save handler treats a null object or a null Answer1 as "not
        /// loaded" and fetches again.
        /// </summary>
        private SecurityQuestionAnswerDTO securityQuestionAnswerDTO;
        private EditText edtEnterPassword;
        private EditText edtConfirmPassword;
        private EditText edtAnswer;
        private ImageView imgUnmaskPwd;
        private ImageView imgUnmaskConfirmPwd;
        private TextView txtQuestion;
        /// <summary>
        /// Read from the bundle with GetLong, which yields 0 when the key is missing.
        /// </summary>
        private long userID;
        private long tpaID;
        private string loginName;
        #endregion

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field.
        /// </summary>
        private IUserRepository UserRepository => IocRegistration.Instance.GetInstance<IUserRepository>();

        #region Events

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Android requires the window feature to be requested before the content view is set,
            // so this call must stay ahead of SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_reset_password);

            resetPasswordContext = this;
            // The starting intent must carry this bundle; SecurityQuestionActivity builds it with
            // the UserID, TpaID and Name keys read below.
            var bundle = Intent.GetBundleExtra("Bundle");
            userID = bundle.GetLong("UserID");
            tpaID = bundle.GetLong("TpaID");
            loginName = bundle.GetString("Name");

            // Get controls
            edtEnterPassword = FindViewById<EditText>(Resource.Id.edtEnterPassword);
            edtConfirmPassword = FindViewById<EditText>(Resource.Id.edtConfirmPassword);
            txtQuestion = FindViewById<TextView>(Resource.Id.txtQuestion);
            edtAnswer = FindViewById<EditText>(Resource.Id.edtAnswer);
            btnSave = FindViewById<Button>(Resource.Id.btnSave);
            imgUnmaskPwd = FindViewById<ImageView>(Resource.Id.imgUnmaskPwd);
            imgUnmaskConfirmPwd = FindViewById<ImageView>(Resource.Id.imgUnmaskConfirmPwd);

            // Both eye icons share one handler, which tells them apart by view ID.
            btnSave.Click += ClickOnSaveBtn;
            imgUnmaskPwd.Click += UnmaskPasswordToggle;
            imgUnmaskConfirmPwd.Click += UnmaskPasswordToggle;
            // The fetch runs asynchronously, so Save can be pressed before it finishes; the Save
            // handler guards against that case.
            GetSecurityQuestion();
        }

        private void ClickOnSaveBtn(object sender, EventArgs e)
        {
            #region Validations
            // Checks run in this order: blank passwords, blank answer, match, length, answer
            // loaded, answer correct. The first failure shows a warning and stops. Trimming makes
            // whitespace-only input count as empty.
            if (edtEnterPassword.Text.Trim().Equals(string.Empty) ||
                edtConfirmPassword.Text.Trim().Equals(string.Empty))
            { AndroidUtils.DisplayDialog(resetPasswordContext, Resources.GetString(Resource.String.Warning), "Please enter password"); return; }

            if (edtAnswer.Text.Trim().Equals(string.Empty))
            { AndroidUtils.DisplayDialog(resetPasswordContext, Resources.GetString(Resource.String.Warning), "Answer field cannot be empty."); return; }
            #endregion

            // Both sides are trimmed first, so "secret12 " and "secret12" count as matching.
            if (edtEnterPassword.Text.Trim().Equals(edtConfirmPassword.Text.Trim()))
            {

                // The trimmed length must be between 8 and 25 inclusive. For example, 7 characters
                // gets the ResetPwdTxtLimit warning, and 25 characters passes.
                if (edtEnterPassword.Text.Trim().Length >= 8 && edtEnterPassword.Text.Trim().Length <= 25)
                {
                    // A missing answer means the fetch has not succeeded yet, so the handler warns
                    // and starts another fetch instead of comparing.
                    if (securityQuestionAnswerDTO?.Answer1 == null)
                    {
                        AndroidUtils.DisplayDialog(resetPasswordContext, Resources.GetString(Resource.String.Warning),
                            "Unable to fetch security question, please try again.");
                        GetSecurityQuestion();
                        return;
                    }

                    // The comparison is ordinal and case-sensitive after trimming both sides, so
                    // "Blue" does not match a stored "blue".
                    if (!edtAnswer.Text.Trim().Equals(securityQuestionAnswerDTO.Answer1.Trim()))
                    {
                        AndroidUtils.DisplayDialog(resetPasswordContext, Resources.GetString(Resource.String.Warning),
                            "Wrong answer, please try again.");
                        return;
                    }

                    // The raw text, not the trimmed form used by the checks above, is what gets
                    // encrypted and sent.
                    string enteredPwd = edtEnterPassword.Text;
                    ResetPassword(enteredPwd);
                }
                else
                {
                    AndroidUtils.DisplayDialog(resetPasswordContext, Resources.GetString(Resource.String.Warning),
                        Resources.GetString(Resource.String.ResetPwdTxtLimit));
                }
            }
            else
            {
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(resetPasswordContext, Resources.GetString(Resource.String.Warning),
                    "New password and your confirmation password do not match, please try again.");
            }
        }

        /// <summary>
        /// The handler looks at the field's current InputType. If it equals exactly ClassText plus
        /// VisiblePassword, the field is masked again and shows the disabled-eye icon. Otherwise it
        /// is revealed with the enabled-eye icon. Any other InputType value, including the initial
        /// one, counts as masked, so the first tap reveals.
        /// </summary>
        private void UnmaskPasswordToggle(object sender1, EventArgs e)
        {
            var imageView = (ImageView)sender1;
            switch (imageView.Id)
            {
                case Resource.Id.imgUnmaskPwd:
                    {
                        if (edtEnterPassword.InputType == (Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword))
                        {
                            edtEnterPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                            // Setting the transformation method together with the input type is
                            // what actually hides or shows the characters; setting it to null
                            // shows plain text.
                            edtEnterPassword.TransformationMethod = Android.Text.Method.PasswordTransformationMethod.Instance;
                            imgUnmaskPwd.SetImageResource(Resource.Mipmap.ic_eye_disabled);
                        }
                        else
                        {
                            edtEnterPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword;
                            edtEnterPassword.TransformationMethod = null;
                            imgUnmaskPwd.SetImageResource(Resource.Mipmap.ic_eye_enabled);
                        }
                        break;
                    }
                case Resource.Id.imgUnmaskConfirmPwd:
                    {
                        if (edtConfirmPassword.InputType == (Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword))
                        {
                            edtConfirmPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                            edtConfirmPassword.TransformationMethod = Android.Text.Method.PasswordTransformationMethod.Instance;
                            imgUnmaskConfirmPwd.SetImageResource(Resource.Mipmap.ic_eye_disabled);
                        }
                        else
                        {
                            edtConfirmPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword;
                            edtConfirmPassword.TransformationMethod = null;
                            imgUnmaskConfirmPwd.SetImageResource(Resource.Mipmap.ic_eye_enabled);
                        }
                        break;
                    }
            }
        }
        #endregion

        /// <summary>
        /// This is async void, so callers do not wait for it; its own catch blocks handle failures.
        /// Without a network connection the progress dialog is dismissed without ever being shown,
        /// no message appears, and the stored object stays null.
        /// </summary>
        private async void GetSecurityQuestion()
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Security Question.");
            // Clearing the result first makes Save treat the question as unloaded until this
            // particular fetch succeeds, rather than using an older result.
            securityQuestionAnswerDTO = null;
            if (AndroidUtils.IsNetworkAvailable(resetPasswordContext))
            {
                try
                {
                    progressDialog.Show();
                    var securityQuestionAnswerTask = UserRepository.GetSecurityQuestionAnswerAsync(userID);
                    securityQuestionAnswerDTO = await securityQuestionAnswerTask;
                    SetSecurityQuestion(securityQuestionAnswerDTO);
                    AndroidUtils.DismissDialog(progressDialog);
                }
                catch (Org.Apache.Http.Conn.ConnectTimeoutException)
                {
                    // A connection timeout gets a network warning. Any other exception is logged
                    // both to the Android log and to the local exception log under the
                    // ResetPassword page ID.
                    AndroidUtils.DismissDialog(progressDialog);
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Warning), "Network is weak, please check your network.");
                }
                catch (Exception e)
                {
                    Android.Util.Log.Error(Tag, e.Message);
                    AndroidUtils.LogLocalException(resetPasswordContext, e, (int)Business.AppConstants.AppEnums.PageId.ResetPassword);
                    AndroidUtils.DismissDialog(progressDialog);
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Warning), "There is something wrong with your application, please contact your administrator.");
                }
            }
            else
            {
                AndroidUtils.DismissDialog(progressDialog);
            }
        }

        /// <summary>
        /// Only Question1 is shown; a null result leaves the question text unchanged.
        /// </summary>
        private void SetSecurityQuestion(SecurityQuestionAnswerDTO securityQuestionAnswerDTO)
        {
            if (securityQuestionAnswerDTO != null)
            {
                txtQuestion.Text = securityQuestionAnswerDTO.Question1;
            }
        }

        /// <summary>
        /// The progress dialog is shown before the network check. The password is encrypted with
        /// DataEncryptor and the salt from AndroidUtils.GetSalt, then sent with the user and TPA
        /// IDs. If a call throws, its catch block shows a warning and isPasswordSet stays false.
        /// Execution then continues to the final branch, which also shows "Unable to reset
        /// password".
        /// </summary>
        private async void ResetPassword(string password)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Resetting your password..");
            var isPasswordSet = false;

            progressDialog.Show();
            if (AndroidUtils.IsNetworkAvailable(resetPasswordContext))
            {
                try
                {
                    var newPasswordTask = UserRepository.SetNewPasswordAsync(userID,
                        DataEncryptor.EncryptText(password, AndroidUtils.GetSalt()), tpaID);
                    isPasswordSet = await newPasswordTask;
                }
                catch (Org.Apache.Http.Conn.ConnectTimeoutException)
                {
                    AndroidUtils.DismissDialog(progressDialog);
                    AndroidUtils.DisplayDialog(resetPasswordContext, Resources.GetString(Resource.String.Warning), "Network is weak, please check your network.");
                }
                catch (Exception e)
                {
                    Android.Util.Log.Error(Tag, e.Message);
                    AndroidUtils.LogLocalException(resetPasswordContext, e, (int)Business.AppConstants.AppEnums.PageId.ResetPassword);
                    AndroidUtils.DismissDialog(progressDialog);
                    AndroidUtils.DisplayDialog(resetPasswordContext, Resources.GetString(Resource.String.Warning), "There is something wrong with your application, please contact your administrator.");
                }
            }
            else
            {
                // Without a network connection the handler returns silently after closing the
                // progress dialog.
                AndroidUtils.DismissDialog(progressDialog);
                return;
            }
            if (isPasswordSet)
            {
                AndroidUtils.DismissDialog(progressDialog);
                PasswordChanged(resetPasswordContext, Resources.GetString(Resource.String.succesTitleText), "Password changed successfully");
            }
            else
            {
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(resetPasswordContext, Resources.GetString(Resource.String.Warning), "Unable to reset password, please try again.");
            }
        }
        /// <summary>
        /// The OK handler is attached after Show because GetButton returns the dialog's buttons
        /// only once the dialog is shown. Only touch-outside cancelling is turned off here.
        /// </summary>
        private void PasswordChanged(Context context, string title, string message)
        {
            var alertDialogBuilder = new AlertDialog.Builder(context, Resource.Style.AppCompatAlertDialogStyle);
            alertDialogBuilder.SetTitle(title);
            alertDialogBuilder.SetMessage(message);
            alertDialogBuilder.SetNeutralButton(Resources.GetString(Resource.String.btnTxtOk), (EventHandler<DialogClickEventArgs>)null);

            var dialog = alertDialogBuilder.Create();
            dialog.SetCanceledOnTouchOutside(false);
            dialog.Show();
            var button = dialog.GetButton((int)DialogButtonType.Neutral);

            button.Click += (sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                    var intent = new Intent(this, typeof(LoginActivity));
                    // ClearTask only takes effect together with NewTask. Combined, they empty the
                    // current task so the login screen becomes its only activity and Back cannot
                    // return to the reset screens.
                    intent.SetFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.NewTask);
                    StartActivity(intent);
                }
            };
        }
    }
}
