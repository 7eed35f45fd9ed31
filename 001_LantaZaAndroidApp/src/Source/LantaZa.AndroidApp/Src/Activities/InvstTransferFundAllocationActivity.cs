/*
 * Lets the user split a transfer out of one selected fund across the plan's funds by percentage,
 * then submits it. OnCreate reads the plan id, the source fund as JSON, the transfer type and the
 * entered value from the intent, labels the amount, and loads the full portfolio asynchronously.
 * The loaded portfolio feeds an allocation list adapter, whose static percentage list the Continue
 * handler checks and packs into a SaveFundToFundTransferDTO for saving. A saved result opens a
 * confirmation screen, and an Ok result from that screen finishes this activity with Ok too.
 * UpdateTotal refreshes the displayed total from a running total passed to it.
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
    /// SingleTop means a new launch intent while this screen is on top does not stack a second copy
    /// of it.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class InvstTransferFundAllocationActivity : AppCompatActivity
    {
        #region Private Variables
        private ImageView imgTransferFundIcon;
        public TextView txtTransferFundTitle;
        public TextView txtAmountToBeTransferredText;
        public TextView txtAllocationTotal;
        private LinearLayout lytListTitle;

        private RecyclerView rvListAllocateFunds;
        private RecyclerView.LayoutManager allocateFundListLayoutManager;
        private InvstTransferFundAllocationListAdapter allocateFundsListAdapter;
        
        private Button btnCancel;
        private Button btnBack;
        private Button btnContinue;
        /// <summary>
        /// 'D' means a dollar amount and 'P' a percentage. 'I' is the fallback when the intent
        /// carries no type.
        /// </summary>
        private char transferType;
        private Android.App.AlertDialog progressDialog;
        private long planID;
        /// <summary>
        /// Raw text of the entered amount or percentage. It is parsed to a decimal only on submit.
        /// </summary>
        string transferValue;
        /// <summary>
        /// Source fund deserialized from the intent JSON. Its FundsinPlanID, FundID and FundName
        /// are reused for loading and for saving.
        /// </summary>
        private FundDetailsDTO selectedFund;

        #endregion
        private IInvestmentRepository InvestmentRepository => IocRegistration.Instance.GetInstance<IInvestmentRepository>(); // Fetch Instance of Investment Repository

        private const string Tag = "***LantaZa.InvstTransferFundAllocationActivity***";
        /// <summary>
        /// Portfolio rows from the repository. SaveFundToFundTransfer also checks this list, so a
        /// save result is not acted on unless the portfolio loaded.
        /// </summary>
        IList<PortfolioDetailsDTO> fullPortFolioList;
        /// <summary>
        /// One row per portfolio fund with a percentage. It is built at zero and replaced by copies
        /// handed to UpdateTotal.
        /// </summary>
        List<SaveFundDetailsDTO> fundsDetailDTO;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.invst_transfer_fund_allocation_activity);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }
            // Initialize View Components
            imgTransferFundIcon = FindViewById<ImageView>(Resource.Id.imgTransferFundIcon);
            txtTransferFundTitle = FindViewById<TextView>(Resource.Id.txtTransferFundTitle);
            txtAllocationTotal = FindViewById<TextView>(Resource.Id.txtAllocationTotal);
            txtAmountToBeTransferredText = FindViewById<TextView>(Resource.Id.txtAmountToBeTransferredText);
            rvListAllocateFunds = FindViewById<RecyclerView>(Resource.Id.rvListAllocateFunds);
            lytListTitle = FindViewById<LinearLayout>(Resource.Id.lytListTitle);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnBack = FindViewById<Button>(Resource.Id.btnBack);
            btnContinue = FindViewById<Button>(Resource.Id.btnContinue);

            // Fetch Data from Previous Activity
            planID = Intent.GetLongExtra("SelectedBenefitPlanId", 0);
            selectedFund = JsonConvert.DeserializeObject<FundDetailsDTO>(Intent.GetStringExtra("SelectedCustomFundToTransfer"));
            // With the fallback 'I', neither label branch below runs and the portfolio is never
            // loaded. The list then stays empty.
            transferType = Intent.GetCharExtra("DollarOrPercentToTransfer", 'I');
            transferValue = Intent.GetStringExtra("EnteredAmountOrPercentToTransfer");

            // Apply Customizations
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            // Dollar transfers format the value as currency, while percent transfers append a '%'
            // sign to the raw text.
            if (transferType == 'D')
            {
                txtAmountToBeTransferredText.Text = string.Format("Amount to be transferred : {0} from {1}", AppUtils.ConvertToCurrency(transferValue), selectedFund.FundName);
            }
            else if (transferType == 'P')
            {
                txtAmountToBeTransferredText.Text = string.Format("Amount to be transferred : {0}% from {1}", transferValue, selectedFund.FundName);
            }

            // The list is only filled when both a source fund and a real transfer type were passed
            // in.
            if (selectedFund != null && transferType != 'I')
            {
                // Get Selected Fund Details and Assign it to the List
                GetFullPortfolio(planID, Singleton.Instance.TpaID, selectedFund.FundsinPlanID);
            }

            #region Click to submit allocation
            btnContinue.Click += btnSubmitOnClick;
            #endregion

            #region Click to cancel the request
            btnCancel.Click += BtnCancelOnClick;
            #endregion

            #region Click to go back
            btnBack.Click += BtnBackOnClick;
            #endregion
        }

        /// <summary>
        /// Back returns Canceled, while Cancel below returns Ok. The launching activity can
        /// therefore tell the two buttons apart by result code.
        /// </summary>
        private void BtnBackOnClick(object sender, EventArgs e)
        {
            SetResult(Android.App.Result.Canceled);
            Finish();
        }


        private void BtnCancelOnClick(object sender, EventArgs e)
        {
            SetResult(Android.App.Result.Ok);
            Finish();
        }

        private void btnSubmitOnClick(object sender, EventArgs e)
        {
            // Percentages come from the adapter's static list, not from fundsDetailDTO. The sum
            // must be exactly 100, so 60 + 40 passes, but 60 + 30 or 70 + 40 shows the dialog and
            // stops.
            var sumAllListValues = InvstTransferFundAllocationListAdapter.listWithPercentage.Sum(x => x.Percentage);
            if (sumAllListValues != 100)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "Total Percentage should be equal to 100.");
                return;
            }
            var saveFundToFundDetails = new SaveFundToFundTransferDTO();
            saveFundToFundDetails.UserID = Singleton.Instance.LoginDetails.UserID;
            saveFundToFundDetails.ParticipantPlanID = planID;
            saveFundToFundDetails.TpaID = Singleton.Instance.TpaID;
            // Invariant culture makes '.' the decimal separator whatever the device locale, so
            // "12.50" becomes 12.50.
            saveFundToFundDetails.TransferredValue = Convert.ToDecimal(transferValue, System.Globalization.CultureInfo.InvariantCulture);
            saveFundToFundDetails.TransferredFund = selectedFund.FundName;
            saveFundToFundDetails.TransferType = transferType;
            saveFundToFundDetails.TransferFundID = selectedFund.FundID;
            saveFundToFundDetails.TransferredFundsinPlanID = selectedFund.FundsinPlanID;
            // Only funds given a positive share are sent. For example, rows of 70, 30 and 0
            // produce two FundDetails entries.
            saveFundToFundDetails.FundDetails = InvstTransferFundAllocationListAdapter.listWithPercentage.Where(x => x.Percentage > 0).ToList();
            SaveFundToFundTransfer(saveFundToFundDetails);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    SetResult(Android.App.Result.Canceled);
                    Finish();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Every parse uses the same color string, so an empty or malformed IconColor makes
        /// Color.ParseColor throw here.
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {
            // Update Image Icon Color
            imgTransferFundIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtTransferFundTitle.SetTextColor(Color.ParseColor(iconColor));
            btnCancel.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnContinue.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnBack.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            // Assumes the header background is a GradientDrawable. It is filled with the icon
            // color, tinted by 0.5.
            var drawable = (Android.Graphics.Drawables.GradientDrawable)lytListTitle.Background;
            drawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytListTitle.Background = drawable;
        }

        /// <summary>
        /// Loads the Fund Details into the UI Elements.
        /// </summary>
        private async void GetFullPortfolio(long planID, long tpaID, int fundsinPlanID)
        {
            // A new progress dialog replaces the shared field on each call. When the network is
            // unavailable it is never shown, and nothing else happens.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var task = InvestmentRepository.GetFullPortfolioAsync(planID, tpaID, fundsinPlanID);
                    fullPortFolioList = await task;
                    // Null and empty results are treated alike, so the adapter is only created
                    // when at least one row exists.
                    if (fullPortFolioList == null || !fullPortFolioList.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "Fund details not available!");
                        return;
                    }
                    // Always true at this point, because the empty case has already returned.
                    if (fullPortFolioList.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        SetFullPortfolioListUI();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 62);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private async void SaveFundToFundTransfer(SaveFundToFundTransferDTO fundTransferDetailsDTO)
        {
            // Reuses the same progressDialog field as the portfolio load, overwriting whatever
            // dialog it held.
            progressDialog = AndroidUtils.GetProgressBar(this, "Saving investment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var task = InvestmentRepository.SaveFundToFundTransferAsync(fundTransferDetailsDTO);
                    var result = await task;
                    // A failed save and a missing portfolio both give the same "not submitted"
                    // message.
                    if (result == null || fullPortFolioList == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "Investment details not submitted!");
                        return;
                    }
                    // Navigation happens only when the portfolio loaded has rows. Otherwise the
                    // progress dialog is left as is.
                    if (fullPortFolioList.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        NavigateToConfirmationPage(result);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 62);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// The save result travels as JSON. The request code lets OnActivityResult recognise the
        /// confirmation screen's reply.
        /// </summary>
        private void NavigateToConfirmationPage(SaveFundToFundTransferResultDTO result)
        {
            Intent intent = new Intent(this, typeof(InvstTransferFundToFundConfirmationActivity));
            intent.PutExtra("ResultFundToFundTransfer", JsonConvert.SerializeObject(result));
            StartActivityForResult(intent, AndroidConstants.TRANSFER_FUND_TO_FUND_CONFIRMATION_OK_CODE);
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
            // -1 is Android's Result.Ok value. Any other result code or request code leaves this
            // screen open.
            if (requestCode == AndroidConstants.TRANSFER_FUND_TO_FUND_CONFIRMATION_OK_CODE && (int)resultCode == -1)
            {
                SetResult(Android.App.Result.Ok);
                Finish();
            }
        }

        /// <summary>
        /// Sets the UI elements with the Full Portfoilo details.
        /// </summary>
        private void SetFullPortfolioListUI()
        {
            // Projects each portfolio row into a save row with the same ids, the Fund text as
            // FundName, and Percentage 0, so every fund starts unallocated.
            fundsDetailDTO = fullPortFolioList.Select(item => new SaveFundDetailsDTO { FundID = item.FundID, FundsinPlanID = item.FundsinPlanID, FundName = item.Fund, Percentage = 0 }).ToList();
            allocateFundListLayoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(this);
            rvListAllocateFunds.SetLayoutManager(allocateFundListLayoutManager);
            // The adapter receives this activity, the portfolio and the zeroed rows, which lets it
            // call back into UpdateTotal.
            allocateFundsListAdapter = new InvstTransferFundAllocationListAdapter(this, fullPortFolioList, fundsDetailDTO);
            rvListAllocateFunds.SetAdapter(allocateFundsListAdapter);
        }

        /// <summary>
        /// Receives the running total and the current rows. For example, 120 shows "120%" in red,
        /// while exactly 100 stays black.
        /// </summary>
        internal void UpdateTotal(double total, List<SaveFundDetailsDTO> fundsDetail)
        {
            if (total > 100)
            {
                txtAllocationTotal.SetTextColor(Color.ParseColor("#dd2222")); // RED
            }
            else
            {
                txtAllocationTotal.SetTextColor(Color.ParseColor("#000000")); // BLACK
            }
            txtAllocationTotal.Text = total.ToString() + "%";
            // A null or empty list leaves the stored rows untouched. Otherwise a new list is made,
            // so later changes to the caller's list are not reflected.
            if (fundsDetail != null && fundsDetail.Any())
            {
                // Get Data from Adapter class
                fundsDetailDTO = new List<SaveFundDetailsDTO>(fundsDetail);
            }
        }
    }
}
