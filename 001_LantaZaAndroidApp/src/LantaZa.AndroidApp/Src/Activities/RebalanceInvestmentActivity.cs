/*
 * Lets the participant start or withdraw a rebalance request for one benefit plan. OnCreate reads
 * the plan id from the "SelectedBenefitPlanId" extra, hides all three panels and wires the
 * buttons. It then asks the investment repository whether a request already exists, and that
 * answer decides which panels appear. Saving submits the request and, on a non-null result,
 * replaces this page with RebalanceConfirmationActivity, passing the result as JSON; Continue
 * withdraws the pending request. Every server call shares one progressDialog field, runs only when
 * AndroidUtils reports a network, and turns any exception into a log entry and a generic error
 * dialog.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using LantaZa.AndroidApp.Src.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    [global::Android.App.ActivityAttribute(Label = "", LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class RebalanceInvestmentActivity : AppCompatActivity
    {
        private ImageView imgRebalanceIcon;
        private TextView txtRebalanceTitle, txtWhatIsRebalanceTitle;
        private LinearLayout lytSaveRebalance, lytCancelRebalance, lytWhatIsRebalance;
        private Button btnCancelSaveRebalance, btnSaveRebalance, btnCancel, btnContinue;
        /// <summary>
        /// Each of the three server calls reassigns this at its start, so it refers to the dialog
        /// of the latest call.
        /// </summary>
        private Android.App.AlertDialog progressDialog;

        private const string Tag = "***LantaZa.RebalanceInvestmentActivity***";

        /// <summary>
        /// Resolved from the IoC container on every access rather than stored; whether repeated
        /// reads return the same object depends on that registration.
        /// </summary>
        private IInvestmentRepository InvestmentRepository
        {
            get
            {
                return IocRegistration.Instance.GetInstance<IInvestmentRepository>();
            }
        }

        /// <summary>
        /// Plan id taken from the intent; it is 0 when the extra is absent, and it is passed to the
        /// repository unchanged.
        /// </summary>
        private long planID;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_rebalance_investment);

            var savedTransactionPageToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.appPageToolbar);
            SetSupportActionBar(savedTransactionPageToolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // planID must be read before the presence check at the end of OnCreate, which passes
            // it to the repository.
            this.planID = this.Intent.GetLongExtra("SelectedBenefitPlanId", 0);

            imgRebalanceIcon = FindViewById<ImageView>(Resource.Id.imgRebalanceIcon);
            txtRebalanceTitle = FindViewById<TextView>(Resource.Id.txtRebalanceTitle);
            txtWhatIsRebalanceTitle = FindViewById<TextView>(Resource.Id.txtWhatIsRebalanceTitle);
            lytSaveRebalance = FindViewById<LinearLayout>(Resource.Id.lytSaveRebalance);
            lytCancelRebalance = FindViewById<LinearLayout>(Resource.Id.lytCancelRebalance);
            lytWhatIsRebalance = FindViewById<LinearLayout>(Resource.Id.lytWhatIsRebalance);
            btnCancelSaveRebalance = FindViewById<Button>(Resource.Id.btnCancelSaveRebalance);
            btnSaveRebalance = FindViewById<Button>(Resource.Id.btnSaveRebalance);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnContinue = FindViewById<Button>(Resource.Id.btnContinue);

            // All three panels start hidden, so nothing actionable shows until the server answers
            // which state applies.
            lytSaveRebalance.Visibility = ViewStates.Gone;
            lytCancelRebalance.Visibility = ViewStates.Gone;
            lytWhatIsRebalance.Visibility = ViewStates.Gone;

            // Both cancel buttons only close the page and make no server call.
            btnCancelSaveRebalance.Click += (object sender, EventArgs EventArgs) =>
            {
                this.Finish();
            };
            btnSaveRebalance.Click += (object sender, EventArgs EventArgs) =>
            {
                SaveRebalanceInvestment();
            };
            btnCancel.Click += (object sender, EventArgs EventArgs) =>
            {
                this.Finish();
            };
            btnContinue.Click += (object sender, EventArgs EventArgs) =>
            {
                CancelRebalanceInvestmentRequest();
            };

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // Runs last because it toggles the panels bound above.
            IsRebalancePortfolioRequestPresent(planID, Singleton.Instance.TpaID);
        }

        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgRebalanceIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtRebalanceTitle.SetTextColor(Color.ParseColor(iconColor));
            txtWhatIsRebalanceTitle.SetTextColor(Color.ParseColor(iconColor));
            btnCancelSaveRebalance.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnSaveRebalance.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnContinue.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// The caller does not wait for this async void method; the try block catches faults from
        /// the awaited repository call. With a pending request (true), only the cancel panel shows.
        /// With none (false), the save panel and its explanation show. When no network is reported,
        /// no dialog appears and all panels stay hidden.
        /// </summary>
        private async void IsRebalancePortfolioRequestPresent(long planID, long tpaID)
        {
            // Created before the network check, so the catch block has a dialog to dismiss even
            // when it was never shown.
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Fetching rebalance details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();
                    Task<bool> isRebalancePortfolioRequestPresentTask = this.InvestmentRepository.IsRebalancePortfolioRequestPresentAsync(planID, tpaID);
                    bool isRebalancePortfolioRequestPresent = await isRebalancePortfolioRequestPresentTask;
                    AndroidUtils.DismissDialog(this.progressDialog);
                    if (isRebalancePortfolioRequestPresent)
                    {
                        lytSaveRebalance.Visibility = ViewStates.Gone;
                        lytCancelRebalance.Visibility = ViewStates.Visible;
                        lytWhatIsRebalance.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        lytSaveRebalance.Visibility = ViewStates.Visible;
                        lytCancelRebalance.Visibility = ViewStates.Gone;
                        lytWhatIsRebalance.Visibility = ViewStates.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception lands here: it is written to logcat under Tag and through
                // LogLocalException, the progress dialog is dismissed, and the user sees a generic
                // message instead of the exception text.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 53);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.errorPageTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Submits the rebalance for the logged-in user, this plan and the shared TPA id. A null
        /// result counts as not submitted: the dialog is dismissed, an error is shown and the page
        /// stays open for another try.
        /// </summary>
        private async void SaveRebalanceInvestment()
        {
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Rebalancing the investment model..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();
                    Task<SaveRebalancePortfolioResultDTO> saveRebalancePortfolioResultTask = this.InvestmentRepository.SaveRebalancePortfolioAsync(Singleton.Instance.LoginDetails.UserID, planID, Singleton.Instance.TpaID);
                    SaveRebalancePortfolioResultDTO saveRebalancePortfolioResult = await saveRebalancePortfolioResultTask;
                    if (saveRebalancePortfolioResult == null)
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.errorPageTitle), "Rebalance request not submitted!");
                        return;
                    }

                    AndroidUtils.DismissDialog(this.progressDialog);
                    // Finishing before starting the confirmation removes this page from the back
                    // stack, so backing out of the confirmation does not return here.
                    this.Finish();
                    Intent confirmationPage = new Intent(this, typeof(RebalanceConfirmationActivity));
                    // The DTO travels as a JSON string under the same key that
                    // RebalanceConfirmationActivity reads and deserializes.
                    confirmationPage.PutExtra("RebalancePortfolioRequestResultKey", JsonConvert.SerializeObject(saveRebalancePortfolioResult));
                    this.StartActivity(confirmationPage);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 53);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.errorPageTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }
        /// <summary>
        /// Withdraws the pending request for this plan and TPA; only an explicit false from the
        /// repository is reported as not submitted.
        /// </summary>
        private async void CancelRebalanceInvestmentRequest()
        {
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Cancelling the rebalance investment model request..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();
                    Task<bool> cancelRebalancePortfolioResultTask = this.InvestmentRepository.CancelRebalancePortfolioAsync(planID, Singleton.Instance.TpaID);
                    bool cancelRebalancePortfolioResult = await cancelRebalancePortfolioResultTask;
                    if (cancelRebalancePortfolioResult == false)
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.errorPageTitle), "Cancel rebalance request not submitted!");
                        return;
                    }

                    AndroidUtils.DismissDialog(this.progressDialog);
                    // Success goes through DisplayAlert with a true flag, while the failure paths
                    // use DisplayDialog; both reuse the error page title string.
                    AndroidUtils.DisplayAlert(this, this.Resources.GetString(Resource.String.errorPageTitle), "Rebalance investment model request cancelled.", true);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 53);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.errorPageTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }
    }
}
