/*
 * Fetches privacy policy HTML through the login repository and renders it in a WebView. OnCreate
 * picks the icon and title colors from the "IsFromLoginPageToPrivacyPolicy" extra and then starts
 * the async fetch. On success, SetPrivacyPolicyLayout loads the returned string into the WebView.
 * A null result or an exception shows an error dialog instead.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.AppCompat.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using AlertDialog = Android.App.AlertDialog;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PrivacyPolicyActivity : AppCompatActivity
    {
        private ImageView imgPrivacyIcon;
        private TextView txtPrivacyPolicyTitle;

        private AlertDialog progressDialog;

        private WebView webViewContent;

        /// <summary>
        /// Resolved from the container on every access rather than stored.
        /// </summary>
        private ILoginRepository LoginRepository => IocRegistration.Instance.GetInstance<ILoginRepository>();

        private const string Tag = "***LantaZa.PrivacyPolicyActivity***";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.PrivacyPolicy);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            webViewContent = FindViewById<WebView>(Resource.Id.webviewPrivacyPolicyContent);
            txtPrivacyPolicyTitle = FindViewById<TextView>(Resource.Id.txtPrivacyPolicyTitle);
            imgPrivacyIcon = FindViewById<ImageView>(Resource.Id.imgPrivacyPolicy);

            var bundle = this.Intent;
            // Missing extra reads as false, so callers that do not set it go through the
            // login-details customization branch.
            bool IsFromLoginPageToPrivacyPolicy = bundle.GetBooleanExtra("IsFromLoginPageToPrivacyPolicy", false);

            // The login-details colors are read only on the non-login path; the login-page path
            // uses a fixed icon color instead.
            if (IsFromLoginPageToPrivacyPolicy != true)
            {
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    this.ApplyPageCustomization(iconColor: Singleton.Instance.LoginDetails.IconColor);
                }
            }
            else
            {
                // Only the icon is tinted on this path; the title keeps its layout color.
                imgPrivacyIcon.SetColorFilter(Android.Graphics.Color.ParseColor("#003DA6"));
            }

            this.GetPrivacyPolicy();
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

        /// <summary>
        /// With no network nothing is requested and no message is shown. A null result dismisses
        /// the progress dialog and shows an error, leaving the WebView empty. An empty string
        /// passes the null check and loads a blank page.
        /// </summary>
        private async void GetPrivacyPolicy()
        {
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Fetching privacy policy..");

            try
            {

                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();

                    var content = await LoginRepository.GetPrivacyPolicyAsync();

                    if (content == null)
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.common_text_exception),
                           "There was a problem fetching Privacy Policy. Please try again later.");
                        return;
                    }

                    AndroidUtils.DismissDialog(this.progressDialog);
                    this.SetPrivacyPolicyLayout(privacyPolicy: content);
                }
            }
            catch (Exception ex)
            {
                // Unlike the null case, the exception path logs to the device log before it
                // dismisses the progress dialog and shows a generic message.
                Log.Error(Tag, ex.Message);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.common_text_exception),
                        "There is something wrong with your application, please contact your administrator.");
            }
        }

        private void SetPrivacyPolicyLayout(string privacyPolicy)
        {
            try
            {
                // A null base URL means relative links in the HTML have no site to resolve
                // against. The content is loaded as UTF-8 HTML, and any exception is logged only.
                webViewContent.LoadDataWithBaseURL(null, privacyPolicy, "text/html", "UTF-8", null);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
            }
        }

        /// <summary>
        /// The title text and the icon tint both take iconColor, which must be a string that
        /// Color.ParseColor accepts.
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {
            txtPrivacyPolicyTitle.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            imgPrivacyIcon.SetColorFilter(Android.Graphics.Color.ParseColor(iconColor));
        }
    }
}
