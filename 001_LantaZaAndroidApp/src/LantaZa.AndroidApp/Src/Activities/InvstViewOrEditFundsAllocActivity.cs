/*
 * Shows a plan's current and new fund allocation percentages and submits the edited allocation.
 * OnCreate reads the pending save payload and mode flags from the launching intent, then starts an
 * async fetch that fills the RecyclerView. UpdateTotal recolours the new-total label and can
 * replace the fund list. On save, funds with a positive share are collected and, for a custom
 * model, checked to total 100 before the repository call. A successful save opens a confirmation
 * screen, and an Ok result from it closes this screen with Ok as well. fundDetailsList is the
 * state that the fetch, UpdateTotal, save and confirmation all share.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop reuses this instance if it is already on top of the stack instead of stacking a
    /// second copy; the screen is locked to portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class InvstViewOrEditFundsAllocActivity: AppCompatActivity
    {
        #region Private variables

        private TextView txtInvestmentsTitle, txtCurrrentModelTotal, txtNewModelTotal, txtCurrentModelTitle, txtNewModelTitle;
        private Button btnSave, btnBack;
        LinearLayout lytListTitle;
        RecyclerView fundDetailsRecyclerView;
        /// <summary>
        /// The save payload passed in from the previous screen; its FundDetails list is overwritten
        /// on every save attempt.
        /// </summary>
        private SaveInvestmentDetailsDTO investmentDetailsToSave;
        private bool isModelChanged;
        private bool isPercentageChanged;
        /// <summary>
        /// When true, the total must equal 100 before saving, the adapter is built in custom mode,
        /// and the new total label is not preset from the fetched data.
        /// </summary>
        private bool isCustomModelSelected;
        private string currentModelName, newModelName;
        #endregion

        #region Constants

        const string Tag = "***LantaZa.InvstViewOrEditFundsAllocActivity***";

        #endregion Constants

        #region Objects

        private Android.App.AlertDialog progressDialog;
        private IList<FundDetailsDTO> fundDetailsList;
        private RecyclerView.LayoutManager fundListLayoutManager;
        private EditOrViewFundsAllocationListAdapter fundsDetailsListAdapter;

        #endregion

        #region Properties

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field.
        /// </summary>
        private IInvestmentRepository InvestmentRepository
        {
            get { return IocRegistration.Instance.GetInstance<IInvestmentRepository>(); }
        }

        #endregion Properties
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.invst_view_edit_funds_allocation);

            AndroidX.AppCompat.Widget.Toolbar toolbar = base.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.action_bar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            txtInvestmentsTitle = FindViewById<TextView>(Resource.Id.txtInvestmentsTitle);
            txtCurrrentModelTotal = FindViewById<TextView>(Resource.Id.txtCurrrentModelTotal);
            txtNewModelTotal = FindViewById<TextView>(Resource.Id.txtNewModelTotal);
            txtCurrentModelTitle = FindViewById<TextView>(Resource.Id.txtCurrentModelTitle);
            txtNewModelTitle = FindViewById<TextView>(Resource.Id.txtNewModelTitle);
            fundDetailsRecyclerView = FindViewById<RecyclerView>(Resource.Id.fundDetailsRecyclerView);
            lytListTitle = FindViewById<LinearLayout>(Resource.Id.lytListTitle);

            investmentDetailsToSave = JsonConvert.DeserializeObject<SaveInvestmentDetailsDTO>(Intent.GetStringExtra("EditInvestmentDetailsContentKey"));
            isModelChanged = Intent.GetBooleanExtra("IsInvestmentModelChangedKey", false);
            isCustomModelSelected = Intent.GetBooleanExtra("IsCustomModelSelectedKey", false);
            isPercentageChanged = Intent.GetBooleanExtra("InvstIsPercentageChangedKey", false);
            currentModelName = Intent.GetStringExtra("InvstCurrentModelNameKey");
            newModelName = Intent.GetStringExtra("InvstNewModelNameKey");

            // Async void and not awaited, so OnCreate goes on to wire the buttons before data
            // arrives. The method's first line runs synchronously, so fundDetailsList is already
            // an empty list if Save is tapped early.
            this.GetCurrentAndSelectedInvestmentModelFundDetails(investmentDetailsToSave.ParticipantPlanID, Singleton.Instance.TpaID, investmentDetailsToSave.InvestmentModelID);

            //Save and Back Buttons
            btnSave = FindViewById<Button>(Resource.Id.btnSave);
            btnBack = FindViewById<Button>(Resource.Id.btnBack);
            btnSave.Click += SaveButtonOnClick;
            btnBack.Click += BackButtonOnClick;

            // Custom colours are applied only when the login carries a positive customization id;
            // otherwise the layout's defaults stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                this.ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }
        }

        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            txtInvestmentsTitle.SetTextColor(Color.ParseColor(iconColor));
            btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnBack.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            // The cast requires the header's background to be a GradientDrawable; its fill is set
            // to a tint of the icon colour, computed by AndroidUtils with the factor 0.5.
            var linearLaytBg = (GradientDrawable)lytListTitle.Background;
            linearLaytBg.SetColor((Color)AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytListTitle.Background = linearLaytBg;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's up arrow behaves exactly like the Back button.
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        private void BackButtonOnClick(object sender, EventArgs e)
        {
            base.OnBackPressed();
        }

        /// <summary>
        /// Reused between save attempts rather than created per click.
        /// </summary>
        private List<SaveFundDetailsDTO> saveFundDetailsList = new List<SaveFundDetailsDTO>();

        private void SaveButtonOnClick(object sender, EventArgs e)
        {
            // Cleared first so that repeated taps do not accumulate duplicate entries.
            saveFundDetailsList.Clear();
            foreach (var fundDetail in this.fundDetailsList)
            {
                // Funds at zero percent are left out of the payload, so only funds that receive
                // money are submitted.
                if (fundDetail.Percentage > 0)
                {
                    SaveFundDetailsDTO saveFundDetailDTO = new SaveFundDetailsDTO();
                    saveFundDetailDTO.FundsinPlanID = fundDetail.FundsinPlanID;
                    saveFundDetailDTO.Percentage = fundDetail.Percentage;
                    saveFundDetailsList.Add(saveFundDetailDTO);
                }
            }

            // Only a custom model is validated. For example, entries of 60 and 30 sum to 90, so an
            // error dialog is shown and nothing is sent; 60 and 40 pass.
            if (isCustomModelSelected)
            {
                if (saveFundDetailsList.Sum(x => x.Percentage) != 100)
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.msg_invalidation_failed), "Total Percentage should be equal to 100.");
                    return;
                }
            }

            // A copy is stored so that clearing saveFundDetailsList on the next tap does not empty
            // the list already attached to the payload.
            investmentDetailsToSave.FundDetails = new List<SaveFundDetailsDTO>(saveFundDetailsList);
            this.SaveInvestmentDetails(investmentDetailsToSave);
        }
        private async void GetCurrentAndSelectedInvestmentModelFundDetails(long participantPlanID, long tpaID, int selectedAllocationID)
        {
            // Reset before the network check, so if the device is offline the list stays empty and
            // no dialog or data appears.
            fundDetailsList = new List<FundDetailsDTO>();
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();
                    fundDetailsList = await InvestmentRepository.GetCurrentAndSelectedInvestmentModelFundDetailsAsync(participantPlanID, tpaID,selectedAllocationID);
                    if (fundDetailsList == null)
                    {
                        // A null result becomes an empty list so that later Sum and foreach calls
                        // on fundDetailsList do not throw.
                        fundDetailsList = new List<FundDetailsDTO>();
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.msg_invalidation_failed), "Fund details not available!");
                        return;
                    }

                    // The progress dialog is dismissed before the list UI is built from the
                    // fetched data.
                    AndroidUtils.DismissDialog(this.progressDialog);
                    SetFundDetailsListViewUI();
                }
            }
            catch (Exception exception)
            {
                // Any failure during fetch or UI setup is logged locally under the EditInvestments
                // page id, and the user sees a generic message.
                Log.Error(Tag, exception.Message);
                AndroidUtils.LogLocalException(this,exception, (int)Business.AppConstants.AppEnums.PageId.EditInvestments);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.msg_invalidation_failed), "There is something wrong with your application, please contact your administrator.");
            }
        }

        internal void UpdateTotal(double total, IList<FundDetailsDTO> fundsDetailDTO)
        {
            // Only totals above 100 turn red; for example, 105 shows as red "105%", while 100 or
            // 80 stay black.
            if (total > 100)
            {
                txtNewModelTotal.SetTextColor(Color.ParseColor("#dd2222"));
            }
            else
            {
                txtNewModelTotal.SetTextColor(Color.ParseColor("#000000"));
            }
            txtNewModelTotal.Text = total.ToString() + "%";

            // A null or empty list leaves the current fundDetailsList unchanged; otherwise a copy
            // of the supplied list replaces it, and Save then reads that copy.
            if (fundsDetailDTO != null && fundsDetailDTO.Any())
            {
                this.fundDetailsList = new List<FundDetailsDTO>(fundsDetailDTO);
            }
        }
        private void SetFundDetailsListViewUI()
        {
            txtCurrentModelTitle.Text = "Current% (" + currentModelName + ")";
            txtNewModelTitle.Text = "New% (" + newModelName + ")";
            // The current column always shows the sum of CurrentPercentage across all fetched
            // funds.
            txtCurrrentModelTotal.Text = fundDetailsList.Sum(x => x.CurrentPercentage).ToString() + "%";

            if(!isCustomModelSelected)
            {
                // For a custom model this label keeps its layout text until UpdateTotal sets it.
                txtNewModelTotal.Text = fundDetailsList.Sum(x => x.Percentage).ToString() + "%";
            }
            fundListLayoutManager = new LinearLayoutManager(this);
            fundDetailsRecyclerView.SetLayoutManager(fundListLayoutManager);
            // The adapter receives this activity, the fetched list and the custom-model flag.
            fundsDetailsListAdapter = new EditOrViewFundsAllocationListAdapter(this, fundDetailsList, isCustomModelSelected);
            fundDetailsRecyclerView.SetAdapter(fundsDetailsListAdapter);
        }

        /// <summary>
        /// The parameter shadows the field of the same name; SaveButtonOnClick passes the field
        /// itself, so both refer to one object.
        /// </summary>
        private async void SaveInvestmentDetails(SaveInvestmentDetailsDTO investmentDetailsToSave)
        {
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Saving investment details..");
            try
            {
                // When offline, the save silently does nothing and shows no message.
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();
                    SaveInvestmentDetailsResultDTO saveInvestmentDetailsResult = await InvestmentRepository.SaveInvestmentDetailsAsync(investmentDetailsToSave);
                    // A null result means nothing was confirmed; the user is told the details were
                    // not submitted, and the screen stays open for another try.
                    if (saveInvestmentDetailsResult == null)
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.msg_invalidation_failed), "Investment details not submitted!");
                        return;
                    }

                    // The confirmation screen is started before the progress dialog is dismissed.
                    ShowConfirmationScreen(saveInvestmentDetailsResult);
                    AndroidUtils.DismissDialog(this.progressDialog);
                }
            }
            catch (Exception exception)
            {
                Log.Error(Tag, exception.Message);
                AndroidUtils.LogLocalException(this,exception, (int)Business.AppConstants.AppEnums.PageId.EditInvestments);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.msg_invalidation_failed), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private void ShowConfirmationScreen(SaveInvestmentDetailsResultDTO saveInvestmentDetailsResult)
        {
            // The field itself is narrowed to funds with a positive share, so the confirmation
            // list matches what was submitted.
            fundDetailsList = fundDetailsList.Where(x => x.Percentage > 0).ToList();

            Intent intent = new Intent(this, typeof(InvestmentConfirmationActivity));
            intent.PutExtra("InvestmentConfDetailsKey", JsonConvert.SerializeObject(saveInvestmentDetailsResult));
            intent.PutExtra("InvstConfFundDetailsKey", JsonConvert.SerializeObject(fundDetailsList));
            intent.PutExtra("InvstConfIsModelChangedKey", isModelChanged);
            intent.PutExtra("InvstConfIsCashInvestedKey", investmentDetailsToSave.IsCashInvested);
            intent.PutExtra("InvstConfIsPercentageChangedKey", isPercentageChanged);
            intent.PutExtra("InvstConfNewModelNameKey", newModelName);
            intent.PutExtra("InvstConfCurrentModelNameKey", currentModelName);
            // The request code lets OnActivityResult recognise the reply from this confirmation
            // screen.
            StartActivityForResult(intent, AndroidConstants.INVESTMENT_EDIT_REQUEST_CODE_02);
        }

        // Handle the returned result from activity
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // An Ok reply from confirmation is passed back to this screen's caller and this screen
            // closes, so the whole edit flow unwinds. Any other result leaves this screen open.
            if (requestCode == AndroidConstants.INVESTMENT_EDIT_REQUEST_CODE_02 && resultCode == Result.Ok)
            {
                SetResult(Result.Ok);
                Finish();
            }
        }
    }
}
