/*
 * Shows a participant's trade history for one benefit plan. OnCreate reads the plan ID from the
 * launching intent and loads page details through the investment repository. That response fills
 * the fund spinner, with an "All Funds" entry placed first, and wires the two date pickers. The
 * user picks a date range; View Trades validates it and loads the matching trades into the
 * RecyclerView, and the download link then fetches the same range as a PDF and opens it. The
 * picked-date flags, the two DateTime fields and isDownloaded are shared across these handlers,
 * and OnResume uses isDownloaded to clear the form after a download. Every fetch reuses the single
 * progressDialog field.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AlertDialog = Android.App.AlertDialog;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop reuses this instance when it is relaunched while already on top of the stack,
    /// instead of stacking a second copy; the screen is locked to portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class InvstDetailTradeHistoryActivity : AppCompatActivity
    {
        #region Member Variables
        /// <summary>
        /// Prefix used for every Android log entry written by this activity.
        /// </summary>
        const string Tag = "***LantaZa.InvstDetailTradeHistoryActivity***";
        private ImageView imgDetailTradeHistoryIcon;
        public TextView txtDetailTradeHistoryTitle, txtSelectFundTitle, txtStartDateTitle, txtEndDateTitle, txtStartDate, txtEndDate, txtDownloadLink, txtTradeHistoryListTitle, txtNoTradesText;
        private AlertDialog progressDialog;
        private RecyclerView rvDetailTradeHistory;
        private RecyclerView.LayoutManager tradeHistoryListLayoutManager;
        private InvstDetailTradeHistoryAdapter tradeHistoryListAdapter;
        private Button btnViewTrades;
        Spinner spinnerSelectFund;
        private long planID;
        /// <summary>
        /// The two picked flags gate View Trades. isDownloaded is set only after a PDF has been
        /// fetched, and OnResume reads it and clears it.
        /// </summary>
        private bool isStartDatePicked, isEndDatePicked, isDownloaded;
        /// <summary>
        /// These values are used only for the start-before-end check; the requests themselves send
        /// the text shown in the date fields.
        /// </summary>
        private DateTime startDateTime, endDateTime;
        private AlertDialog downloadProgressDialogue;

        /// <summary>
        /// Resolved from the IoC container on every access rather than stored in a field.
        /// </summary>
        private IInvestmentRepository InvestmentRepository { get { return IocRegistration.Instance.GetInstance<IInvestmentRepository>(); } }
        #endregion

        #region OnCreate 
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.actvty_detail_trade_history_page);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }
            isDownloaded = false;
            //Initialize all widgets
            imgDetailTradeHistoryIcon = FindViewById<ImageView>(Resource.Id.imgDetailTradeHistoryIcon);
            txtDetailTradeHistoryTitle = FindViewById<TextView>(Resource.Id.txtDetailTradeHistoryTitle);
            txtSelectFundTitle = FindViewById<TextView>(Resource.Id.txtSelectFundTitle);
            txtStartDateTitle = FindViewById<TextView>(Resource.Id.txtStartDateTitle);
            txtEndDateTitle = FindViewById<TextView>(Resource.Id.txtEndDateTitle);
            txtStartDate = FindViewById<TextView>(Resource.Id.txtStartDate);
            txtEndDate = FindViewById<TextView>(Resource.Id.txtEndDate);
            txtDownloadLink = FindViewById<TextView>(Resource.Id.txtDownloadLink);
            txtTradeHistoryListTitle = FindViewById<TextView>(Resource.Id.txtTradeHistoryListTitle);
            txtNoTradesText = FindViewById<TextView>(Resource.Id.txtNoTradesText);
            rvDetailTradeHistory = FindViewById<RecyclerView>(Resource.Id.rvDetailTradeHistory);
            btnViewTrades = FindViewById<Button>(Resource.Id.btnViewTrades);
            spinnerSelectFund = FindViewById<Spinner>(Resource.Id.spinnerSelectFund);
            // Event handlers
            spinnerSelectFund.ItemSelected += SpinnerSelectFund_ItemSelected;
            // Branding colors are applied only when a customization ID is set; otherwise the
            // layout's own colors stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            Intent intent = Intent;
            // Falls back to 0 when the extra is absent, and then no page details load and the
            // spinner never gets an adapter.
            planID = intent.GetLongExtra("SelectedBenefitPlanId", 0);
            if (planID > 0)
            {
                // This is an async void call that is not awaited, so OnCreate goes on to attach
                // the click handlers before the data arrives.
                GetTradeHistoryPageDetails(planID, Singleton.Instance.TpaID);
            }

            //OnClick
            btnViewTrades.Click += BtnViewTrades_Click;
            txtDownloadLink.Click += TxtDownloadLink_Click;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs after returning from the PDF viewer opened by GetTradeHistoryPDF: results are
            // hidden and both dates cleared, so a new range must be picked. On the first resume
            // isDownloaded is still false, so nothing changes.
            if (isDownloaded)
            {
                rvDetailTradeHistory.Visibility = ViewStates.Gone;
                txtDownloadLink.Visibility = ViewStates.Gone;
                btnViewTrades.Enabled = true;
                isDownloaded = false;
                isStartDatePicked = false;
                isEndDatePicked = false;
                txtStartDate.Text = "";
                txtStartDate.Hint = "Start Date";
                txtEndDate.Text = "";
                txtEndDate.Hint = "End Date";
            }
        }

        /// <summary>
        /// Any fund change makes the shown list and download link stale for the new fund, so both
        /// are hidden and View Trades is enabled again.
        /// </summary>
        private void SpinnerSelectFund_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            rvDetailTradeHistory.Visibility = ViewStates.Gone;
            txtDownloadLink.Visibility = ViewStates.Gone;
            btnViewTrades.Enabled = true;
        }
        #endregion

        #region Handling Toolbar Actions
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            switch (id)
            {
                // The toolbar's up arrow simply closes this screen.
                case Android.Resource.Id.Home:
                    {
                        // R.Id.home is the back button.
                        Finish();
                        return true;
                    }
                default:
                    {
                        return base.OnOptionsItemSelected(item);
                    }
            }
        }
        #endregion

        #region Optional Page Customization
        /// <summary>
        /// Each Color.ParseColor call throws if the stored color string is not a valid color.
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {
            imgDetailTradeHistoryIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtDetailTradeHistoryTitle.SetTextColor(Color.ParseColor(iconColor));
            btnViewTrades.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            txtSelectFundTitle.SetTextColor(Color.ParseColor(iconColor));
            txtStartDateTitle.SetTextColor(Color.ParseColor(iconColor));
            txtEndDateTitle.SetTextColor(Color.ParseColor(iconColor));
            txtTradeHistoryListTitle.SetTextColor(Color.ParseColor(iconColor));

            // Index 2 of the relative compound drawables is the end-side icon of each date field,
            // which is tinted to match.
            txtStartDate.GetCompoundDrawablesRelative()[2].SetTint(Color.ParseColor(iconColor));
            txtEndDate.GetCompoundDrawablesRelative()[2].SetTint(Color.ParseColor(iconColor));
            //Custom app color
            txtDownloadLink.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor));
        }
        #endregion

        #region Call to GetTradeHistoryPageDetails API
        /// <summary>
        /// If no network is available, nothing is shown and no request is made. Any exception from
        /// the repository is logged locally with this page's ID and replaced by a generic error
        /// dialog.
        /// </summary>
        private async void GetTradeHistoryPageDetails(long planID, long tpaID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    TradeHistoryPageDTO tradeHistoryPageDetails = await InvestmentRepository.GetTradeHistoryPageDetailsAsync(planID, tpaID);

                    // A null response shows an error and the "no trades" text; the spinner stays
                    // empty and the date pickers are never wired.
                    if (tradeHistoryPageDetails == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.popup_error_text), "No investment details for the selected benefit.");
                        txtNoTradesText.Visibility = ViewStates.Visible;
                        return;
                    }
                    AndroidUtils.DismissDialog(progressDialog);
                    SetDetailTradeHistoryPageLayout(tradeHistoryPageDetails);
                }
            }
            catch (Exception exc)
            {
                Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(this, exc, (int)Business.AppConstants.AppEnums.PageId.DetailTradeHistory);
                AndroidUtils.DismissDialog(progressDialog);

                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.popup_error_text), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// The date fields only respond to taps once page details have loaded, because their
        /// handlers are attached here. Both pickers open on the date captured at load time.
        /// </summary>
        private void SetDetailTradeHistoryPageLayout(TradeHistoryPageDTO tradeHistoryPageDetails)
        {
            DateTime startDate = DateTime.Now;
            txtStartDate.Click += delegate (object sender, EventArgs args)
            {
                // DatePickerDialog takes a zero-based month, so March (3) is passed as 2. MaxDate
                // set to the current time in milliseconds blocks future dates.
                var picker = new DatePickerDialog(this, OnStartDateSet, startDate.Year, startDate.Month - 1, startDate.Day);
                picker.DatePicker.MaxDate = Java.Lang.JavaSystem.CurrentTimeMillis();
                picker.Show();
            };
            DateTime endDate = DateTime.Now;
            txtEndDate.Click += delegate (object sender, EventArgs args)
            {
                var picker = new DatePickerDialog(this, OnEndDateSet, endDate.Year, endDate.Month - 1, endDate.Day);
                picker.DatePicker.MaxDate = Java.Lang.JavaSystem.CurrentTimeMillis();
                picker.Show();
            };

            var tradeFunds = tradeHistoryPageDetails.TradeFunds.ToList();
            // A sentinel entry with FundsinPlanID -1 is put at position 0, so the spinner starts
            // on "All Funds".
            tradeFunds.Insert(0, new TradeFundDTO { FundsinPlanID = -1, FundName = "All Funds" });
            var fundTypeAdapter = new InvstFundsListSpinnerAdapter(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, tradeFunds);
            spinnerSelectFund.Adapter = fundTypeAdapter;
        }

        private void BtnViewTrades_Click(object sender, EventArgs e)
        {
            if (!isStartDatePicked || !isEndDatePicked)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.popup_error_text), "Please pick a start date and end date.");
                return;
            }
            // The ID comes from the spinner adapter's GetItemId for the selected row and is
            // narrowed to int for the request.
            int fundsInPlanID = (int)spinnerSelectFund.SelectedItemId;
            DateTime validStartDate = startDateTime;
            DateTime validEndDate = endDateTime;
            // Equal dates pass this check, so a single-day range is allowed.
            if (validEndDate < validStartDate)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.popup_error_text), "Start Date cannot fall after End Date.");
                return;
            }
            // Disabled to block repeat requests. It is enabled again when the result is empty, or
            // by any date or fund change.
            btnViewTrades.Enabled = false;
            // Dates are sent as the displayed text made by ConvertNullableDateTimeToMMDDYYYY, not
            // as the DateTime fields.
            GetTradeHistory(planID, Singleton.Instance.TpaID, fundsInPlanID, txtStartDate.Text, txtEndDate.Text);
        }

        private void TxtDownloadLink_Click(object sender, EventArgs e)
        {
            // The link stays disabled until a later successful GetTradeHistory enables it again.
            txtDownloadLink.Enabled = false;
            int selectedFundsInPlanID = (int)spinnerSelectFund.SelectedItemId;
            // Reads the fund name from the first child of the selected spinner row, expected to be
            // a LinearLayout holding a TextView. For example "All Funds" gives the file name "All
            // Funds_DetailTradeHistory_.pdf".
            var selectedView = (LinearLayout)spinnerSelectFund.SelectedView;
            var selectedFund = (TextView)selectedView.GetChildAt(0) as TextView;
            string fundName = selectedFund.Text;
            string fileName = fundName + "_DetailTradeHistory_.pdf";
            GetTradeHistoryPDF(planID, Singleton.Instance.TpaID, selectedFundsInPlanID, txtStartDate.Text, txtEndDate.Text, fileName);
        }

        private async void GetTradeHistoryPDF(long participantPlandID, long tpaID, int fundsInPlanID, string startDate, string endDate, string fileName)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your trade history data..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    Byte[] pdfStatementFile = await InvestmentRepository.GetTradeHistoryPDFAsync(participantPlandID, tpaID, fundsInPlanID, startDate, endDate);
                    // A null or zero-length byte array is treated the same as no statement.
                    if (pdfStatementFile != null && pdfStatementFile.Length > 0)
                    {
                        // Set before the viewer opens, so that OnResume resets the form when the
                        // user comes back.
                        isDownloaded = true;
                        AndroidUtils.DismissDialog(progressDialog);

                        AndroidUtils.SaveAndViewPdfFile(this, pdfStatementFile, fileName);
                    }
                    else
                    {
                        isDownloaded = false;
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.popup_error_text), "No statement details available.");
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(this, exc, (int)Business.AppConstants.AppEnums.PageId.DetailTradeHistory);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.popup_error_text), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private async void GetTradeHistory(long planID, long tpaID, int selectedFundsInPlanID, string startDate, string endDate)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    IList<TradeHistoryDTO> tradeHistoryDetails = await InvestmentRepository.GetTradeHistoryAsync(planID, tpaID, selectedFundsInPlanID, startDate, endDate);

                    // An empty list is handled like a null one: no list, no download link, and the
                    // "no trades" text is shown.
                    if (tradeHistoryDetails != null && tradeHistoryDetails.Any())
                    {
                        txtNoTradesText.Visibility = ViewStates.Gone;
                        txtDownloadLink.Visibility = ViewStates.Visible;
                        // The layout manager and adapter are created on the first non-empty result
                        // only; later results swap the adapter's list and trigger a full refresh.
                        if (tradeHistoryListAdapter == null)
                        {
                            tradeHistoryListLayoutManager = new LinearLayoutManager(this);
                            rvDetailTradeHistory.SetLayoutManager(tradeHistoryListLayoutManager);
                            tradeHistoryListAdapter = new InvstDetailTradeHistoryAdapter(tradeHistoryDetails);
                            rvDetailTradeHistory.SetAdapter(tradeHistoryListAdapter);
                        }
                        else
                        {
                            tradeHistoryListAdapter.UpdateList(tradeHistoryDetails);
                            tradeHistoryListAdapter.NotifyDataSetChanged();
                        }
                        rvDetailTradeHistory.Visibility = ViewStates.Visible;
                        // The download link is enabled here because TxtDownloadLink_Click disables
                        // it on each tap.
                        txtDownloadLink.Enabled = true;
                        AndroidUtils.DismissDialog(progressDialog);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        txtDownloadLink.Visibility = ViewStates.Gone;
                        txtNoTradesText.Visibility = ViewStates.Visible;
                        // View Trades is enabled again so the user can change the range and retry.
                        btnViewTrades.Enabled = true;
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(this, exc, (int)Business.AppConstants.AppEnums.PageId.DetailTradeHistory);
                AndroidUtils.DismissDialog(progressDialog);

                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.popup_error_text), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Any new start date hides current results. If no end date is chosen yet, the end date is
        /// filled in as one year after the start, capped at now. For example, a start of 01/15/2023
        /// gives an end of 01/15/2024, or today if that date is still in the future. If an end date
        /// already exists, only the start changes and the order is checked later by
        /// BtnViewTrades_Click.
        /// </summary>
        void OnStartDateSet(object sender, DatePickerDialog.DateSetEventArgs startDateEventArgs)
        {
            isStartDatePicked = true;
            rvDetailTradeHistory.Visibility = ViewStates.Gone;
            txtDownloadLink.Visibility = ViewStates.Gone;
            btnViewTrades.Enabled = true;

            if (!isEndDatePicked)
            {
                txtStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
                startDateTime = startDateEventArgs.Date;
                // AddYears(1) on a 29 February start gives 28 February of the next year.
                endDateTime = startDateEventArgs.Date.AddYears(1);

                // DateTime.Now includes the current time, while the picked date is at midnight, so
                // a capped end keeps today's time of day.
                if (endDateTime > DateTime.Now)
                {
                    endDateTime = DateTime.Now;
                }

                txtEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(endDateTime);
                isEndDatePicked = true;
                btnViewTrades.Enabled = true;
            }
            else
            {
                txtStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
                startDateTime = startDateEventArgs.Date;
            }
        }

        /// <summary>
        /// Only the end date changes here. If the end is picked first, isStartDatePicked stays
        /// false, so View Trades still asks for both dates.
        /// </summary>
        void OnEndDateSet(object sender, DatePickerDialog.DateSetEventArgs endDateEventArgs)
        {
            isEndDatePicked = true;
            rvDetailTradeHistory.Visibility = ViewStates.Gone;
            txtDownloadLink.Visibility = ViewStates.Gone;
            btnViewTrades.Enabled = true;
            txtEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(endDateEventArgs.Date);
            endDateTime = endDateEventArgs.Date;
        }

        #endregion
    }
}
