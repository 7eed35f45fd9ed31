/*
 * First step of password recovery. It receives a user ID, a TPA ID and a name in an intent bundle,
 * fetches the user's two security questions and stored answers from the user repository, and shows
 * both questions. Submit compares both trimmed answers with the stored ones. When both match, it
 * opens ResetPasswordActivity with the same three values in a bundle of the same shape. The
 * fetched object is the state shared by the fetch and the submit handler; while it is null, every
 * submit is treated as a wrong answer.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Xamarin.Essentials;
using Exception = System.Exception;
namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SecurityQuestionActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        #region Private Members

        private AlertDialog progressDialog;
        private Context securityQuestionContext;
        private Button btnSubmit;
        private TextView txtQuestion1;
        private TextView txtQuestion2;
        private SecurityQuestionAnswerDTO securityQuestionAnswerDTO;
        private EditText txtAnswer1;
        private EditText txtAnswer2;
        long userId;
        long tpaId;
        string loginName;
        const string Tag = "***LantaZa.SecurityQuestionActivity***";
        #endregion

        private IUserRepository UserRepository => IocRegistration.Instance.GetInstance<IUserRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_security_questionn);

            securityQuestionContext = this;
            // The starting intent must carry a bundle under "Bundle" with UserID, TpaID and Name;
            // missing long keys read as 0.
            var bundle = Intent.GetBundleExtra("Bundle");
            userId = bundle.GetLong("UserID");
            tpaId = bundle.GetLong("TpaID");
            loginName = bundle.GetString("Name");

            // Get controls
            txtQuestion1 = FindViewById<TextView>(Resource.Id.txtQuestion1);
            txtQuestion2 = FindViewById<TextView>(Resource.Id.txtQuestion2);
            txtAnswer1 = FindViewById<EditText>(Resource.Id.txtAnswer1);
            txtAnswer2 = FindViewById<EditText>(Resource.Id.txtAnswer2);
            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);

            btnSubmit.Click += ClickOnSubmitBtn;

            GetTwoSecurityQuestion();
        }

        /// <summary>
        /// This is async void and runs without being awaited. Without a network connection the
        /// progress dialog is dismissed unshown, no message appears, and the stored object stays
        /// null.
        /// </summary>
        private async void GetTwoSecurityQuestion()
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Security Question..");
            // Cleared first so submit sees "not loaded" until this particular fetch succeeds.
            securityQuestionAnswerDTO = null;
            if (AndroidUtils.IsNetworkAvailable(securityQuestionContext))
            {
                try
                {
                    progressDialog.Show();
                    var securityQuestionAnswerTask = UserRepository.GetSecurityQuestionAnswerAsync(userId);
                    securityQuestionAnswerDTO = await securityQuestionAnswerTask;
                    SetSecurityQuestions(securityQuestionAnswerDTO);
                    AndroidUtils.DismissDialog(progressDialog);
                }
                catch (Org.Apache.Http.Conn.ConnectTimeoutException)
                {
                    // A connection timeout gets a network warning. Other exceptions are logged to
                    // the Android log and the local exception log under the SecurityQuestion page
                    // ID.
                    AndroidUtils.DismissDialog(progressDialog);
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Warning), "Network is weak, please check your network.");
                }
                catch (Exception e)
                {
                    Android.Util.Log.Error(Tag, e.Message);
                    AndroidUtils.LogLocalException(securityQuestionContext, e, (int)Business.AppConstants.AppEnums.PageId.SecurityQuestion);
                    AndroidUtils.DismissDialog(progressDialog);
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Warning), "There is something wrong with your application, please contact your administrator.");
                }
            }
            else
            {
                AndroidUtils.DismissDialog(progressDialog);
            }
        }

        private void SetSecurityQuestions(SecurityQuestionAnswerDTO securityQuestionAnswerDTO)
        {
            if (securityQuestionAnswerDTO != null)
            {
                txtQuestion1.Text = securityQuestionAnswerDTO.Question1;
                txtQuestion2.Text = securityQuestionAnswerDTO.Question2;
            }
        }

        private void ClickOnSubmitBtn(object sender, EventArgs e)
        {
            if (txtAnswer1.Text.Trim().Equals(string.Empty) || txtAnswer2.Text.Trim().Equals(string.Empty))
            { AndroidUtils.DisplayDialog(securityQuestionContext, Resources.GetString(Resource.String.Warning), "Answer field cannot be empty."); return; }

            // Both answers must match after trimming, compared ordinally and case-sensitively.
            // Once the object is set, both Answer1 and Answer2 are expected to be non-null.
            if (securityQuestionAnswerDTO != null && txtAnswer1.Text.Trim().Equals(securityQuestionAnswerDTO.Answer1.Trim()) && txtAnswer2.Text.Trim().Equals(securityQuestionAnswerDTO.Answer2.Trim()))
            {
                AndroidUtils.DismissDialog(progressDialog);
                Intent newActivity = new Intent(this, typeof(ResetPasswordActivity));
                var bundle = new Bundle();
                bundle.PutLong("UserID", userId);
                bundle.PutLong("TpaID", tpaId);
                // These keys must match the ones ResetPasswordActivity reads in its OnCreate.
                bundle.PutString("Name", loginName);
                newActivity.PutExtra("Bundle", bundle);
                // This screen stays in the back stack. A successful reset later clears the whole
                // task when it opens the login screen.
                StartActivity(newActivity);
            }
            else
            {
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(securityQuestionContext, Resources.GetString(Resource.String.Warning), "Wrong answer, please try again.");
            }
        }
    }
}
