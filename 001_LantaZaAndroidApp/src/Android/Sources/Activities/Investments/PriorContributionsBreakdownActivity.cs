/*
 * Draws a pie chart of how a chosen percentage of the prior contributions would be split across a
 * model's funds, with a legend listing each fund's amount. OnCreate reads four intent extras into
 * fields: contributions text, percentage, fund list JSON and model name. When at least one fund
 * exists, SetPriorContributionsLayout computes the amount to invest and calls PlotPieChart.
 * PlotPieChart turns fund percentages into amounts and builds the slices and legend rows with
 * matching numbers and colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity (Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PriorContributionsBreakdownActivity : AppCompatActivity
    {
        private PlotView plotView;
        private RecyclerView legendsRecyclerView;
        private PieChartLegendListAdapter piechartLegendListAdapter;
        private RecyclerView.LayoutManager legendListLayoutManager;
        private List<LegendItemDTO> legendItemsList;
        private List<string> fundNames;
        private List<double> percentages;
        private List<double> amounts;
        private TextView txtModelName;
        private TextView txtTotalValue;
        /// <summary>
        /// Starts empty and is replaced in PlotPieChart by a palette sized to the fund count.
        /// </summary>
        private string[] colors = new string[] { };

        private int investmentPercentage;
        private string modelName;
        private string priorContributions;
        private decimal totalAmountToInvest;
        private IList<FundDTO> fundDetails;

        private PlotModel plotModel { get; set; }

        private const string Tag = "***LantaZa.PriorContributionsBreakdownActivity***";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PriorContributionsBreakdown);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            plotView = FindViewById<PlotView>(Resource.Id.priorContributionsPlotView);
            txtModelName = FindViewById<TextView>(Resource.Id.txtPriorContributionsModelName);
            txtTotalValue = FindViewById<TextView>(Resource.Id.txtPriorContributionsTotalValue);
            legendsRecyclerView = FindViewById<RecyclerView>(Resource.Id.legendsList);


            // Created empty only here. PlotPieChart appends one entry per fund, so amounts[i]
            // lines up with fundNames[i] and percentages[i].
            amounts = new List<double>();

            Intent intent = this.Intent;
            priorContributions = intent.GetStringExtra("PriorContributionsKey");
            // Missing extra gives 0, which makes the amount to invest and every slice amount 0.
            investmentPercentage = intent.GetIntExtra("PercentageToInvestKey", defaultValue: 0);
            fundDetails = JsonConvert.DeserializeObject<IList<FundDTO>>(intent.GetStringExtra("InvestmentCurrentModelFundDetailsKey"));
            modelName = intent.GetStringExtra("SelectedModelNameForPieChartKey");

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                this.ApplyPageCustomization(iconColor: Singleton.Instance.LoginDetails.IconColor);
            }

            // The chart and legend are built only when there is at least one fund; otherwise those
            // views stay empty.
            if (fundDetails.Count > 0)
            {
                SetPriorContributionsLayout();
            }
        }

        private void SetPriorContributionsLayout()
        {
            fundNames = fundDetails.Select(x => x.FundName).ToList();
            percentages = fundDetails.Select(x => x.Percentage).ToList();

            // The TryParse result is ignored. On a parse failure amount stays 0. The 100m keeps
            // the division in decimal: 40 / 100 in int would be 0, while 40 / 100m * 5000 gives
            // 2000.
            decimal.TryParse(priorContributions.ToString(), out decimal amount);
            totalAmountToInvest = (investmentPercentage / 100m) * amount;

            // The model name is shown with " Growth Portfolio" appended.
            txtModelName.Text = modelName + " Growth Portfolio";

            this.PlotPieChart();
        }

        private void PlotPieChart()
        {
            //Conversion logic
            foreach (double percentage in percentages)
            {
                // Example: a fund at 25 percent of 2000 gives 0.25 * 2000 = 500. This loop runs
                // outside the try below, so an exception here is not caught by it.
                double unFormattedAmount = ((percentage / 100.0) * (double)totalAmountToInvest);
                amounts.Add(unFormattedAmount);
            }

            try
            {
                var plotModel = new PlotModel();
                var pieSeries = new PieSeries();
                legendItemsList = new List<LegendItemDTO>();

                pieSeries.StrokeThickness = 1.0;
                // No label inside the slices; outside, OxyPlot's {1} shows the slice label, which
                // is set to the slice number below.
                pieSeries.InsideLabelFormat = null;
                pieSeries.OutsideLabelFormat = "{1}";
                pieSeries.AngleSpan = 360;
                pieSeries.StartAngle = 270;
                pieSeries.Stroke = OxyColors.White;
                pieSeries.Diameter = 0.85;

                // The palette size equals fundNames.Count, so colors[i] exists for each slice
                // index.
                colors = OxyplotColorUtils.GenerateColorPalettArray(fundNames.Count);

                for (int i = 0; i < fundNames.Count; i++)
                {
                    // Slice size comes from the percentage, not the amount. The label i+1 matches
                    // SliceNumber in the legend, so each chart number points to its legend row.
                    pieSeries.Slices.Add(new PieSlice((i + 1).ToString(), percentages[i])
                    {
                        IsExploded = false,
                        Fill = OxyColor.Parse(colors[i])
                    });
                    LegendItemDTO dto = new LegendItemDTO
                    {
                        ColorValue = colors[i],
                        SliceNumber = i + 1,
                        FundName = fundNames[i],
                        Amount = AppUtils.ConvertToCurrency(amounts[i])
                    };
                    legendItemsList.Add(dto);
                }
                plotModel.Series.Add(pieSeries);

                // The model is kept in the property and given to the view, which then renders the
                // chart.
                this.plotModel = plotModel;
                plotView.Model = this.plotModel;

                legendListLayoutManager = new LinearLayoutManager(this);
                legendsRecyclerView.SetLayoutManager(legendListLayoutManager);
                piechartLegendListAdapter = new PieChartLegendListAdapter(legendItemsList, this);
                legendsRecyclerView.SetAdapter(piechartLegendListAdapter);

                // The total is the sum of the slice amounts. Example: 60 and 40 percent of 2000
                // give 1200 + 800 = 2000; it equals totalAmountToInvest only when the percentages
                // add up to 100.
                txtTotalValue.Text = AppUtils.ConvertToCurrency(amounts.Sum());
            }
            catch (Exception ex)
            {
                // An exception in the chart or legend setup is logged only, which can leave the
                // chart, legend or total partly set with no message to the user.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 46);
            }
        }

        private void ApplyPageCustomization(string iconColor)
        {
            txtModelName.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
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
    }
}
