/*
 * Shows how a participant's per-pay-period contribution is split across the funds of their current
 * investment model, as an OxyPlot pie chart with a matching legend list. OnCreate reads the plan
 * ID, contribution amounts, invest percentage and serialized model from the intent, then fetches
 * that model's fund details. The fetched fundDetails drive SetContributionBreakdownLayout, which
 * computes the amount to invest and calls PlotPieChart. PlotPieChart turns the shared percentages,
 * fundNames, totalAmountToInvest and colors into slices, legend rows and a total. A link forwards
 * the same inputs, plus the fetched funds, to the prior-contributions breakdown screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;


namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContributionBreakdownActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        #region declarations and singletons

        private PlotView plotView;
        private PlotModel plotModel { get; set; }
        private RecyclerView legendsRecyclerView;
        private PieChartLegendListAdapter piechartLegendListAdapter;
        private RecyclerView.LayoutManager legendListLayoutManager;
        private List<LegendItemDTO> legendItemsList;
        private List<string> fundNames;
        /// <summary>
        /// Parallel to fundNames: index i of percentages, amounts and colors all describe the same
        /// fund and pie slice.
        /// </summary>
        private List<double> percentages, amounts;

        private TextView txtModelName, txtTotalValue, txtShowPriorContributionBreakdownLink, txtContributionsValue, txtInvestmentValue, txtContributionPerPay;
        private string modelName, perPayPeriodContributions, priorContributions;

        private long planID;
        private int investmentPercentage, currentAllocationID;
        /// <summary>
        /// The currency share of one pay period's contribution that goes to investment; see
        /// SetContributionBreakdownLayout.
        /// </summary>
        private decimal totalAmountToInvest;
        private InvestmentModelDTO currentModel;
        private const string Tag = "***LantaZa.ContributionBreakdownActivity***";
        private AlertDialog progressDialog;
        private IInvestmentRepository InvestmentRepository => IocRegistration.Instance.GetInstance<IInvestmentRepository>();
        private IList<FundDTO> fundDetails;

        #endregion

        #region Overriden methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_contributionbreakdown);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            plotView = FindViewById<PlotView>(Resource.Id.plotView);
            txtModelName = FindViewById<TextView>(Resource.Id.txtModelName);
            txtTotalValue = FindViewById<TextView>(Resource.Id.txtTotalValue);
            txtShowPriorContributionBreakdownLink = FindViewById<TextView>(Resource.Id.txtShowPriorContributionBreakdownLink);

            txtContributionsValue = FindViewById<TextView>(Resource.Id.txtContributionsValue);
            txtInvestmentValue = FindViewById<TextView>(Resource.Id.txtInvestmentValue);

            txtContributionPerPay = FindViewById<TextView>(Resource.Id.txtContributionPerPay);
            legendsRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewLegends);

            amounts = new List<double>();

            // A missing plan ID or percentage extra becomes 0. The model extra is JSON and may
            // deserialize to null, which skips the fetch below.
            planID = Intent.GetLongExtra("SelectedBenefitPlanId", 0);
            perPayPeriodContributions = Intent.GetStringExtra("ContributionsPerPayPeriodKey");
            priorContributions = Intent.GetStringExtra("PriorContributionsKey");
            investmentPercentage = Intent.GetIntExtra("PercentageToInvestKey", 0);
            currentModel = JsonConvert.DeserializeObject<InvestmentModelDTO>(Intent.GetStringExtra("InvestmentCurrentModelsKey"));
            modelName = Intent.GetStringExtra("SelectedModelNameForPieChartKey");


            // The handler reads the fields at click time, not at registration, so it forwards the
            // model name as overwritten from currentModel and whatever fundDetails holds when
            // tapped.
            txtShowPriorContributionBreakdownLink.Click += delegate (object sender, EventArgs EventArgs)
            {
                Intent intent = new Intent(this, typeof(PriorContributionsBreakdownActivity));
                intent.PutExtra("PriorContributionsKey", priorContributions);
                intent.PutExtra("PercentageToInvestKey", investmentPercentage);
                intent.PutExtra("SelectedModelNameForPieChartKey", modelName);
                intent.PutExtra("InvestmentCurrentModelFundDetailsKey", JsonConvert.SerializeObject(fundDetails));
                StartActivity(intent);
            };

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // Without a current model nothing is fetched, and the chart, totals and legend stay
            // unset.
            if (currentModel != null)
            {
                // The model's description replaces the model name passed in the intent extra.
                modelName = currentModel.Description;
                currentAllocationID = currentModel.AllocationID;
                GetCurrentModelFundDetails(planID, Singleton.Instance.TpaID, currentAllocationID);
            }
        }
        #endregion

        #region Private methods and API fetches

        /// <summary>
        /// Get fund details of the participant
        /// </summary>
        private async void GetCurrentModelFundDetails(long participantPlanID, long tpaID, int modelId)
        {
            // The progress dialog is shown only when the network is available; otherwise the
            // method ends silently.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    fundDetails = await InvestmentRepository.GetCurrentInvestmentModelFundDetailsAsync(participantPlanID, tpaID, modelId);
                    // Both a null and an empty fund list show the same "not available" dialog and
                    // leave the chart unbuilt.
                    if (fundDetails == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_dialog_title), "Fund details not available!");
                        return;
                    }
                    else
                    {
                        if (fundDetails.Count > 0)
                        {
                            // Runs before the dialog is dismissed. PlotPieChart catches its own
                            // exceptions, so the dismissal still happens when chart building
                            // fails.
                            SetContributionBreakdownLayout();
                            AndroidUtils.DismissDialog(progressDialog);
                        }
                        else
                        {
                            AndroidUtils.DismissDialog(progressDialog);
                            AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_dialog_title), "Fund details not available!");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, 45);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_dialog_title), "There is something wrong with your application, please contact your administrator.");
            }
        }


        /// <summary>
        /// Set up the pie chart
        /// </summary>
        private void SetContributionBreakdownLayout()
        {
            // The suffix is appended to whatever name is current, e.g. "Balanced" displays as
            // "Balanced Growth Portfolio".
            txtModelName.Text = modelName + " Growth Portfolio";
            fundNames = fundDetails.Select(x => x.FundName).ToList();
            percentages = fundDetails.Select(x => x.Percentage).ToList();
            // A value that fails to parse leaves the amount at 0, so the totals show zero rather
            // than failing.
            decimal.TryParse(perPayPeriodContributions.ToString(), out decimal perPayPeriodContributionsAmount);
            decimal.TryParse(priorContributions.ToString(), out decimal priorContributionsAmount);

            // Dividing by 100m keeps the arithmetic in decimal; integer division would turn 10 /
            // 100 into 0. Example: 10% of 2500.00 per pay gives 250.00.
            totalAmountToInvest = (investmentPercentage / 100m) * perPayPeriodContributionsAmount;

            txtContributionsValue.Text = AppUtils.ConvertToCurrency(perPayPeriodContributionsAmount);
            txtInvestmentValue.Text = AppUtils.ConvertToCurrency(totalAmountToInvest);


            // The prior-contributions link is made visible only for a positive prior amount;
            // otherwise it keeps the visibility set in the layout.
            if (priorContributionsAmount > 0)
            {
                txtShowPriorContributionBreakdownLink.Visibility = ViewStates.Visible;
            }
            PlotPieChart();
        }
             

        /// <summary>
        /// Display the pie chart and the corresponding legends
        /// </summary>
        private void PlotPieChart()
        {
            // Each fund's share of the invested amount: with 250.00 to invest, a 40% fund gets
            // 100.00 and a 60% fund 150.00. Entries are appended in the same order as percentages,
            // so amounts[i] matches fundNames[i].
            foreach (var percentage in percentages)
            {
                var amount = (percentage / 100) * (double)totalAmountToInvest;
                amounts.Add(amount);
            }
            try
            {
                // Local variable that shadows the plotModel property; the property is assigned
                // from it after the series is added.
                var plotModel = new PlotModel();
                var series1 = new PieSeries();
                legendItemsList = new List<LegendItemDTO>();
                series1.StrokeThickness = 1.0;
                // Inside labels are turned off, and each slice's label text (its 1-based number)
                // is drawn outside. The legend rows carry the fund names and amounts for those
                // numbers.
                series1.InsideLabelFormat = null;
                series1.OutsideLabelFormat = "{1}";
                series1.AngleSpan = 360;
                series1.StartAngle = 270;
                series1.Stroke = OxyColors.White;
                series1.Diameter = 0.85;
                // Must return at least fundNames.Count color strings, because colors[i] is read
                // for every fund. An index error would be caught below and only logged.
                colors = OxyplotColorUtils.GenerateColorPalettArray(fundNames.Count);
                for (var i = 0; i < fundNames.Count; i++)
                {                
                    // Slice "i + 1" and legend row SliceNumber i + 1 share colors[i], which ties
                    // each numbered slice to its fund in the legend.
                    series1.Slices.Add(new PieSlice((i + 1).ToString(), percentages[i]) { IsExploded = false, Fill = OxyColor.Parse(colors[i]) });
                    var legendItem = new LegendItemDTO()
                    {
                        ColorValue = colors[i],
                        SliceNumber = i + 1,
                        FundName = fundNames[i],
                        Amount = AppUtils.ConvertToCurrency(amounts[i])
                    };
                    legendItemsList.Add(legendItem);
                }

                plotModel.Series.Add(series1);

                this.plotModel = plotModel;
                plotView.Model = plotModel;

                legendListLayoutManager = new LinearLayoutManager(this);
                legendsRecyclerView.SetLayoutManager(legendListLayoutManager);
                piechartLegendListAdapter = new PieChartLegendListAdapter(legendItemsList, this);
                legendsRecyclerView.SetAdapter(piechartLegendListAdapter);
                // Sums the per-fund amounts rather than reusing totalAmountToInvest. The two match
                // when the percentages add to 100, up to double rounding.
                txtTotalValue.Text = AppUtils.ConvertToCurrency(amounts.Sum());
            }
            catch (Exception e)
            {
                // Only logged. No dialog is shown, so the chart or legend may be left partly
                // built.
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, 45);
            }
        }

        /// <summary>
        /// Starts empty and is replaced with a palette sized to the fund count each time the chart
        /// is plotted.
        /// </summary>
        private string[] colors = new string[] { };


        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            txtContributionPerPay.SetTextColor(Color.ParseColor(iconColor));
            txtModelName.SetTextColor(Color.ParseColor(iconColor));
            txtShowPriorContributionBreakdownLink.SetTextColor(Color.ParseColor(textLinkColor));
        }

        #endregion

        #region Option item menu
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's up arrow closes this screen the same way the system back button
                // would.
                case Android.Resource.Id.Home: //Back button
                    this.Finish();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        #endregion
    }
}
