/*
 * Shows how one premium payment was applied across coverages as a pie chart, a legend list and the
 * payment total. OnCreate reads the claim number and amount from the Intent and fetches the
 * breakdown only when both are positive; otherwise it shows the no-details message.
 * GetPBPaymentBreakDownDetails loads the list from the transaction repository.
 * SetPBPaymentBreakdownData then turns each positive applied amount, plus any unapplied remainder,
 * into a percentage of the payment and a legend entry. PlotPieChart draws the slices from those
 * two parallel lists and reads the shared colors field, so each slice matches its legend row.
 */
#region Imports

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion


namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PBPaymentBreakdownActivity : AppCompatActivity
    {
        //Widgets:
        PlotView plotView;
        PlotModel plotModel;
        PieSeries pieSeries;
        RecyclerView legendsRecyclerView;
        PieChartLegendListAdapter piechartLegendListAdapter;
        RecyclerView.LayoutManager legendListLayoutManager;
        TextView txtNoDetailsToDisplay;
        TextView txtTotalValue;
        TextView txtModelName;
        LinearLayout lytLegendContents;
        /// <summary>
        /// Palette shared between SetPBPaymentBreakdownData, which copies entries into legend
        /// items, and PlotPieChart, which fills slices from the same indexes.
        /// </summary>
        string[] colors = { };

        decimal transactionAmount;
        long claimNumValue;
        /// <summary>
        /// percentages and legendItemsList are filled together and stay the same length; entry i of
        /// each describes slice i+1.
        /// </summary>
        List<double> percentages;
        List<LegendItemDTO> legendItemsList;
        const string Tag = "***LantaZa.PBPaymentBreakdownActivity***";
        Android.App.AlertDialog progressDialog;

        #region Repository Implementations
        /// <summary>
        /// Resolved from the IoC container on each access rather than kept in a field.
        /// </summary>
        ITransactionRepository TransactionRepository => IocRegistration.Instance.GetInstance<ITransactionRepository>();
        #endregion

        #region Create and Destroy
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.PBPremiumPayments);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            plotView = FindViewById<PlotView>(Resource.Id.plotView);
            txtModelName = FindViewById<TextView>(Resource.Id.txtModelName);
            txtTotalValue = FindViewById<TextView>(Resource.Id.txtTotalValue);
            legendsRecyclerView = FindViewById<RecyclerView>(Resource.Id.pieChartlegendsRecyclerView);
            txtNoDetailsToDisplay = FindViewById<TextView>(Resource.Id.txtNoDetailsToDisplay);
            lytLegendContents = FindViewById<LinearLayout>(Resource.Id.legendLayout);

            // A missing extra gives claim number 0, which skips the fetch below.
            claimNumValue = Intent.GetLongExtra("PBTransactionClaimNumberKey", 0);
            var transactionAmountValue = Intent.GetStringExtra("PBTransactionAmountKey");
            transactionAmount = 0;
            // If the amount string is missing or not a number, TryParse leaves transactionAmount
            // at 0, so the no-details view is shown.
            Decimal.TryParse(transactionAmountValue, out transactionAmount);

            legendItemsList = new List<LegendItemDTO>();
            percentages = new List<double>();
            plotModel = new PlotModel();
            pieSeries = new PieSeries();

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);

            // Requiring a positive amount also keeps the later divisions by transactionAmount away
            // from zero.
            if (claimNumValue > 0 && transactionAmount > 0)
                GetPBPaymentBreakDownDetails(Singleton.Instance.LoginDetails.ParticipantID, claimNumValue);
            else
            {
                txtNoDetailsToDisplay.Visibility = ViewStates.Visible;
                lytLegendContents.Visibility = ViewStates.Gone;
                plotView.Visibility = ViewStates.Gone;
            }  
        }

        private void ApplyPageCustomization(string iconColor)
        {
            txtModelName.SetTextColor(Color.ParseColor(iconColor));
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// async void so OnCreate can start it without waiting; its own catch handles failures
        /// because no caller can observe them. When there is no network, no dialog is shown and the
        /// views keep whatever visibility the layout gives them.
        /// </summary>
        private async void GetPBPaymentBreakDownDetails(long participantID, long claimNumValue)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your payment breakdown details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    var pbPaymentBreakdownList = await TransactionRepository.GetPBPremiumPaymentBreakdownAsync(participantID,claimNumValue);

                    // A null or empty result is treated like a missing claim: the message is shown
                    // and the chart and legend are hidden.
                    if (pbPaymentBreakdownList == null || !pbPaymentBreakdownList.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        txtNoDetailsToDisplay.Visibility = ViewStates.Visible;
                        lytLegendContents.Visibility = ViewStates.Gone;
                        plotView.Visibility = ViewStates.Gone;
                        return;
                    }

                    AndroidUtils.DismissDialog(progressDialog);
                    txtNoDetailsToDisplay.Visibility = ViewStates.Gone;
                    lytLegendContents.Visibility = ViewStates.Visible;
                    plotView.Visibility = ViewStates.Visible;
                    SetPBPaymentBreakdownData(pbPaymentBreakdownList);   

                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 49);
                AndroidUtils.DismissDialog(progressDialog);
                // Any exception from the fetch or from building the data is logged with code 49
                // and shown to the user as a generic message.
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private void SetPBPaymentBreakdownData(IList<PBPremiumPaymentBreakdownDTO> pbPaymentBreakdownList)
        {
            legendItemsList.Clear();
            percentages.Clear();

            // Up to Count applied entries plus one Unapplied entry can be added, so the palette
            // needs at least Count + 1 colors; it is made larger than that.
            colors = OxyplotColorUtils.GenerateColorPalettArray(pbPaymentBreakdownList.Count + 5);
            // Sums every AmountApplied, including zero or negative ones that the loop below skips.
            var TotalApplied = pbPaymentBreakdownList.Sum(x => x.AmountApplied);

            int i = 0;

            foreach (PBPremiumPaymentBreakdownDTO item in pbPaymentBreakdownList)
            {
                // Non-positive amounts get no slice and do not advance i, so slice numbers and
                // colors stay contiguous.
                if (item.AmountApplied > 0)
                {
                    // Example: a 200.00 payment with 150.00 applied gives 75.00. decimal.Round
                    // uses banker's rounding to two places.
                    var applied = (item.AmountApplied / transactionAmount) * 100;
                    var calculatedPercentage = decimal.Round(applied, 2);
                    percentages.Add((double)calculatedPercentage);

                    LegendItemDTO legendItemDTO = new LegendItemDTO()
                    {
                        ColorValue = colors[i],
                        SliceNumber = i + 1,
                        FundName = item.CoverageName,
                        Amount = AppUtils.ConvertToCurrency(item.AmountApplied) + " - " + calculatedPercentage.ToString() + "%"
                    };
                    legendItemsList.Add(legendItemDTO);
                    i++;
                }

            }

            // Continuing the example with a second item of 30.00: TotalApplied is 180.00, so 20.00
            // is Unapplied. It becomes a 10.00% slice numbered after the applied ones and uses
            // colors[i], where i equals the number of applied slices.
            if (TotalApplied < transactionAmount)
            {
                var Unapplied = transactionAmount - TotalApplied;
                var applied = (Unapplied / transactionAmount) * 100;
                var calculatedPercentage = decimal.Round(applied, 2);
                percentages.Add((double)calculatedPercentage);

                LegendItemDTO legendItemDTO = new LegendItemDTO()
                {
                    ColorValue = colors[i],
                    SliceNumber = i + 1,
                    FundName = "Unapplied",
                    Amount = AppUtils.ConvertToCurrency(Unapplied) + " - " + calculatedPercentage.ToString() + "%"
                };
                legendItemsList.Add(legendItemDTO);
            }

            // The arguments are the fields themselves, now holding the rebuilt data.
            PlotPieChart(legendItemsList, percentages);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Reuses the same PlotModel and PieSeries fields and clears both first, so a repeated call
        /// redraws the slices instead of stacking them.
        /// </summary>
        void PlotPieChart(List<LegendItemDTO> legendItemsList, List<double> percentages)
        {
            try
            {

                plotModel.Series.Clear();
                pieSeries.Slices.Clear();

                pieSeries.StrokeThickness = 1.0;
                pieSeries.InsideLabelFormat = null;
                pieSeries.OutsideLabelFormat = "{1}";
                pieSeries.AngleSpan = 360;
                pieSeries.StartAngle = 270;
                pieSeries.Stroke = OxyColors.White;
                pieSeries.Diameter = 0.9;

                for (int i = 0; i < legendItemsList.Count; i++)
                {
                    // Slice labels are 1-based numbers printed outside the pie that match
                    // SliceNumber in the legend. OxyPlot sizes slices by their share of the sum,
                    // so rounded percentages need not total 100.
                    pieSeries.Slices.Add(new PieSlice((i + 1).ToString(), percentages[i]) { IsExploded = false, Fill = OxyColor.Parse(colors[i]) });
                }

                plotModel.Series.Add(pieSeries);
                // InvalidatePlot(true) makes OxyPlot recompute the model from the updated series
                // before the view displays it.
                plotModel.InvalidatePlot(true);
                plotView.Model = plotModel;

                legendListLayoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(this);
                legendsRecyclerView.SetLayoutManager(legendListLayoutManager);
                // The legend list gets a new layout manager and adapter on each call, built from
                // the same legend items as the slices.
                piechartLegendListAdapter = new PieChartLegendListAdapter(legendItemsList, this);
                legendsRecyclerView.SetAdapter(piechartLegendListAdapter);
                // The total shows the whole payment, not only the applied part.
                txtTotalValue.Text = AppUtils.ConvertToCurrency(transactionAmount);

            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                // Rendering errors are only logged; the caller has already dismissed the progress
                // dialog.
                AndroidUtils.LogLocalException(this, ex, 49);
            }
        }
        #endregion
    }
}
