/*
 * Lists the funds invested under a plan with their allocation and market value totals, and lets
 * the user pick the source fund for a fund-to-fund transfer. OnCreate loads the invested funds
 * asynchronously into a list adapter. Continue reads the adapter's static selection and asks the
 * repository whether an earlier transfer request blocks this fund. When nothing blocks it and the
 * fund's rounded market value is positive, the selected-fund activity is started for a result. An
 * Ok result from it closes this screen as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop keeps a relaunch while this screen is on top from adding a second copy.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class InvstTransferFundToFundActivity : AppCompatActivity
    {
        #region Private Variables
        private ImageView imgTransferFundToFundIcon;
        private TextView txtTransferFundToFundTitle;

        private TextView txtAllocPercentTotal, txtMarketValueTotal;
        private Button btnCancel, btnContinue;

        private LinearLayout lytListTitle;

        /// <summary>
        /// Plan id from the intent, with 0 if it is absent. It is passed to the repository and
        /// forwarded to the next screen.
        /// </summary>
        private long planID;
        private Android.App.AlertDialog progressDialog;
        #endregion

        private IInvestmentRepository InvestmentRepository => IocRegistration.Instance.GetInstance<IInvestmentRepository>(); // Fetch Instance of Investment Repository

        private const string Tag = "***LantaZa.InvstTransferFundToFundActivity***";
        private RecyclerView rvInvestedFunds;
        private RecyclerView.LayoutManager investedFundListLayoutManager;
        private InvestedFundsDetailsListAdapter fundsListAdapter;

        /// <summary>
        /// Funds returned by the repository. They are kept in a field and also handed to the
        /// adapter and the totals.
        /// </summary>
        private IList<FundDetailsDTO> investedFunds;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.invst_transfer_fund_to_fund_activity);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // Receive Data from Previous Activity
            planID = Intent.GetLongExtra("SelectedBenefitPlanId", 0);

            // Initialize View Components
            imgTransferFundToFundIcon = FindViewById<ImageView>(Resource.Id.imgTransferFundToFundIcon);
            txtTransferFundToFundTitle = FindViewById<TextView>(Resource.Id.txtTransferFundToFundTitle);
            rvInvestedFunds = FindViewById<RecyclerView>(Resource.Id.rvInvestedFunds);
            lytListTitle = FindViewById<LinearLayout>(Resource.Id.lytListTitle);
            txtAllocPercentTotal = FindViewById<TextView>(Resource.Id.txtAllocPercentTotal);
            txtMarketValueTotal = FindViewById<TextView>(Resource.Id.txtMarketValueTotal);

            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Click += BtnCancelOnClick;

            btnContinue = FindViewById<Button>(Resource.Id.btnContinue);
            btnContinue.Click += BtnContinueOnClick;

            // Apply Customizations
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            // Fetch Investment Details from the DTO.
            GetInvestedFundDetails(planID, Singleton.Instance.TpaID);
        }

        /// <summary>
        /// Finishes without setting a result, so the caller receives the default Canceled.
        /// </summary>
        private void BtnCancelOnClick(object sender, EventArgs e)
        {
            Finish();
        }

        private void BtnContinueOnClick(object sender, EventArgs e)
        {
            // The selection is read from a static accessor on the adapter class, not from the
            // fundsListAdapter instance.
            var selectedItem = InvestedFundsDetailsListAdapter.GetSelectedItem();
            if (selectedItem != null)
            {
                // Check for any existing Fund to Fund transfer requests and perform validations.
                CheckForExistingFundTransferRequest(planID, Singleton.Instance.TpaID, selectedItem);
            }
            else
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "Please select a fund to continue.");
            }
        }

        /// <summary>
        /// The repository answers with a string. Null means the lookup failed, empty means no
        /// restriction, and any other text is a message to show.
        /// </summary>
        private async void CheckForExistingFundTransferRequest(long planID, long tpaID, FundDetailsDTO selectedItem)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var task = InvestmentRepository.CheckForExistingFundTransferRequestAsync(planID, tpaID, selectedItem.FundsinPlanID);
                    var result = await task;
                    // A null answer is reported as missing fund details and nothing more happens.
                    if (result == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "Fund details not available!");
                        return;
                    }

                    // Only the exact empty string counts as clear. A whitespace answer falls to
                    // the alert branch.
                    if (result == "")
                    {
                        // If no restrictions, continue with the transaction.
                        ValidateMarketValueAndContinue(selectedItem);
                        AndroidUtils.DismissDialog(progressDialog);
                    }
                    else
                    {
                        // The repository text is shown as-is under the title "Alert", and the
                        // transfer does not proceed.
                        AndroidUtils.DisplayDialog(this, "Alert", result);
                        AndroidUtils.DismissDialog(progressDialog);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 61);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Validate if the fund selected has a MarketValue > 0.00.
        /// </summary>
        /// <param name="selectedItem"></param>
        private void ValidateMarketValueAndContinue(FundDetailsDTO selectedItem)
        {
            // Rounded to two decimals before the check, so 0.004 becomes 0.00 and is rejected,
            // while 0.006 becomes 0.01 and passes.
            var MarketValue = Math.Round((decimal)selectedItem.MarketValue, 2);
            if (MarketValue > 0)
            {
                Intent intent = new Intent(this, typeof(InvstTransferSelectedFundActivity));
                intent.PutExtra("SelectedBenefitPlanId", planID);
                // The fund travels as JSON under the same key that the allocation screen later
                // reads as its source fund.
                intent.PutExtra("SelectedCustomFundToTransfer", JsonConvert.SerializeObject(selectedItem));
                // The request code is matched in OnActivityResult to close this screen when the
                // chain reports Ok.
                StartActivityForResult(intent, AndroidConstants.TRANSFER_FUND_TO_FUND_SELECT_FUND_CANCEL_CODE);
            }
            else
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "Please select a fund with Market Value greater than zero to continue.");
            }
        }

        /// <summary>
        /// Handles the Result from Activities and performs required Tasks.
        /// </summary>
        /// <param name="requestCode">Request Code.</param>
        /// <param name="resultCode">Result Code.</param>
        /// <param name="data">Intent.</param>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // -1 equals Android's Result.Ok. Other results, such as Back from the next screen,
            // keep this list open for another choice.
            if (requestCode == AndroidConstants.TRANSFER_FUND_TO_FUND_SELECT_FUND_CANCEL_CODE && (int)resultCode == -1)
            {
                this.Finish();
            }
        }

        /// <summary>
        /// Detect clicks on the back button.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>True or False</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar Up arrow behaves like Cancel: it finishes with no result set.
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Applies UI customizations.
        /// </summary>
        /// <param name="iconColor">Icon Color.</param>
        private void ApplyPageCustomization(string iconColor)
        {
            // Update Image Icon Color
            imgTransferFundToFundIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtTransferFundToFundTitle.SetTextColor(Color.ParseColor(iconColor));
            btnCancel.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnContinue.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            // Requires the header background to be a GradientDrawable. It gets a half-tinted
            // version of the icon color.
            var drawable = (Android.Graphics.Drawables.GradientDrawable)lytListTitle.Background;
            drawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytListTitle.Background = drawable;
        }

        /// <summary>
        /// Loads the Fund Details into the UI Elements.
        /// </summary>
        private async void GetInvestedFundDetails(long planID, long tpaID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");
            try
            {
                // With no network the method does nothing, and the progress dialog is never shown.
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var task = InvestmentRepository.GetInvestedFundDetailsAsync(planID, tpaID);
                    investedFunds = await task;
                    // Only null is rejected here. An empty list still builds the adapter and shows
                    // totals of 0.
                    if (investedFunds == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "Fund details not available!");
                        return;
                    }
                    // The list and totals are bound before the dialog is dismissed.
                    SetInvestedFundsList(investedFunds);
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 61);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Sets the UI elements with the Fund Details.
        /// </summary>
        /// <param name="investedFunds">Collection of Fund Details.</param>
        private void SetInvestedFundsList(IList<FundDetailsDTO> investedFunds)
        {
            investedFundListLayoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(this);
            rvInvestedFunds.SetLayoutManager(investedFundListLayoutManager);
            fundsListAdapter = new InvestedFundsDetailsListAdapter(this, investedFunds);
            rvInvestedFunds.SetAdapter(fundsListAdapter);
            // The allocation percentages are summed for the footer. For example, funds at 40 and
            // 60 show "100%".
            txtAllocPercentTotal.Text = investedFunds.Sum(x => x.Percentage).ToString() + "%";
            // Market values are summed and formatted as currency by the shared utility.
            txtMarketValueTotal.Text = AppUtils.ConvertToCurrency(investedFunds.Sum(x => x.MarketValue));
        }
    }
}
