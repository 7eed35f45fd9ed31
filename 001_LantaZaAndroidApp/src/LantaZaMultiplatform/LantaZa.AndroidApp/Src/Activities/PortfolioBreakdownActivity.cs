/*
 * Shows how a portfolio splits between savings and investments, and how the investments split
 * among funds, as a progress bar, a pie chart and a legend built in code. OnCreate reads two
 * intent extras: a breakdown type and a JSON list of portfolio rows. It moves the row whose fund
 * is "Savings" into separate totals and keeps the other rows' rounded shares and market values in
 * lists that line up with the fund names. It then fills the savings-versus-investments texts and
 * the per-fund percentages for the chosen type. PlotPieChart turns those shared fields into slices
 * and legend rows, so it must run after this parsing, because it reads every list by the same
 * position.
 */
using System;
using System.Linq;
using System.Collections.Generic;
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
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PortfolioBreakdownActivity : AppCompatActivity
    {
        PlotView plotView;
        LinearLayout legendLayout;
        /// <summary>
        /// fundNames, shares and marketValues line up: position i in each is the same non-savings
        /// fund, and also the pie slice and legend row numbered i + 1.
        /// </summary>
        List<string> fundNames;
        List<decimal> shares;
        List<decimal> marketValues;
        /// <summary>
        /// Each fund's percent of the investment total for the selected type, in the same order as
        /// fundNames; a fund with a zero amount gets 0.
        /// </summary>
        List<double> valuePercentages = new List<double>();
        /// <summary>
        /// Color strings from the palette helper, one per fund, used for both the slice fill and
        /// the legend box so the two match.
        /// </summary>
        string[] colors = new string[] { };
        TextView txtSavingsVsInvstTitle, txtPiechartTitle, txtSavingsPercentage, txtInvstPercentage;
        ProgressBar savingsInvstProgressBar;
        private PlotModel plotModel { get; set; }
        /// <summary>
        /// Unrounded totals taken from the Savings row; they stay 0 when no such row exists.
        /// </summary>
        decimal savingShares, savingsMarketValue;
        /// <summary>
        /// Set from the intent; "SHARES" or "MARKETVALUE" decides which texts, percentages and
        /// legend labels are filled, and any other value fills none of them.
        /// </summary>
        string selectedType;
        private const string Tag = "***LantaZa.PortfolioBreakdownActivity***";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view from the "PortfolioBreakdown" layout resource
            SetContentView(Resource.Layout.portfolio_breakdown);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.titleAppBar);
            SetSupportActionBar(toolbar);
            // Guarded because SupportActionBar may be null; OnOptionsItemSelected handles the up
            // arrow enabled here by finishing the activity.
            if(SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            plotView = FindViewById<PlotView>(Resource.Id.plot_Investments);
            legendLayout = FindViewById<LinearLayout>(Resource.Id.legendLayout);

            savingsInvstProgressBar = FindViewById<ProgressBar>(Resource.Id.savingsInvstProgressBar);
            txtSavingsVsInvstTitle = FindViewById<TextView>(Resource.Id.txtSavingsVsInvstTitle);
            txtPiechartTitle = FindViewById<TextView>(Resource.Id.txtPiechartTitle);

            txtSavingsPercentage = FindViewById<TextView>(Resource.Id.txtSavingsPercentage);
            txtInvstPercentage = FindViewById<TextView>(Resource.Id.txtInvstPercentage);

            // Branding colors are applied only when login details exist and carry a positive
            // customization id.
            if (Singleton.Instance.LoginDetails != null && Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }
            try
            {
                Intent intent = this.Intent;
                selectedType = intent.GetStringExtra("InvestmentDetailsBreakdownTypeKey");
                string breakdownData = intent.GetStringExtra("InvestmentPortfolioBreakdownDetailsKey");
                var portfolioDetails = JsonConvert.DeserializeObject<List<PortfolioDetailsDTO>>(breakdownData);
                int savingsIndex = -1;
                shares = new List<decimal>();
                marketValues = new List<decimal>();

                // A single pass splits the rows. The Savings row, matched without regard to case,
                // feeds the savings totals. Every other row adds its share and market value
                // rounded to 2 decimals, or 0 when the value is missing.
                for (int i = 0; i < portfolioDetails.Count; i++)
                {
                    if (portfolioDetails[i].Fund.Equals("Savings", StringComparison.OrdinalIgnoreCase))
                    {
                        savingShares = portfolioDetails[i].Share.Value;
                        savingsMarketValue = portfolioDetails[i].MarketValue.Value;
                        savingsIndex = i;
                    }
                    else
                    {
                        decimal shareValue = (portfolioDetails[i].Share.HasValue) ? decimal.Round(portfolioDetails[i].Share.Value, 2) : decimal.Zero;
                        shares.Add(shareValue);

                        decimal marketValue = (portfolioDetails[i].MarketValue.HasValue) ? decimal.Round(portfolioDetails[i].MarketValue.Value, 2) : decimal.Zero;
                        marketValues.Add(marketValue);
                    }
                }

                // Removing the Savings row after the loop keeps portfolioDetails in the same order
                // as shares and marketValues, so fundNames built from it matches them position by
                // position.
                if (savingsIndex >= 0)
                {
                    portfolioDetails.RemoveAt(savingsIndex);
                }

                // Savings as a percent of savings plus all fund amounts, or 0 when that total is
                // 0. Example: 50 savings shares with funds of 30 and 20 gives 50 / (50 + 50) * 100
                // = 50.
                var savingsPercentageInvstDetails = (savingShares + shares.Sum()) != decimal.Zero ? (savingShares / (savingShares + shares.Sum()) * 100) : decimal.Zero;
                var savingsMarketValInvstPercentage = (savingsMarketValue + marketValues.Sum()) != decimal.Zero ? (savingsMarketValue / (savingsMarketValue + marketValues.Sum()) * 100) : decimal.Zero;

                fundNames = portfolioDetails.Select(x => x.Fund).ToList();

                if (selectedType.Equals("SHARES"))
                {
                    decimal shrSum = shares.Sum();

                    // The cast truncates, so 49.9% fills the bar to 49.
                    savingsInvstProgressBar.Progress = (int)savingsPercentageInvstDetails;

                    // Above 99% the split is shown with five decimals, so a small investment part
                    // such as 0.00123% does not display as 0.00.
                    if (savingsPercentageInvstDetails > 99)
                    {
                        txtSavingsPercentage.Text = "Savings : " + decimal.Round(savingsPercentageInvstDetails, 5) + "%";
                        txtInvstPercentage.Text = "Investments : " + decimal.Round((100 - savingsPercentageInvstDetails), 5) + "%";
                    }
                    else
                    {
                        txtSavingsPercentage.Text = "Savings : " + decimal.Round(savingsPercentageInvstDetails, 2) + "%";
                        txtInvstPercentage.Text = "Investments : " + decimal.Round((100 - savingsPercentageInvstDetails), 2) + "%";
                    }

                    txtPiechartTitle.Text = "Shares Breakdown";

                    valuePercentages = new List<double>();
                    // Each fund's percent of the fund-only total: funds of 30 and 20 shares give
                    // 60 and 40. Zero amounts skip the division, which also avoids dividing by a
                    // zero sum when every fund is 0.
                    for (int i = 0; i < shares.Count; i++)
                    {
                        if (shares[i] != decimal.Zero)
                        {
                            decimal val = (shares[i] / shrSum) * 100;
                            double percentage = decimal.ToDouble(val);
                            valuePercentages.Add(percentage);
                        }
                        else
                        {
                            valuePercentages.Add(0);
                        }
                    }
                }
                else if (selectedType.Equals("MARKETVALUE"))
                {
                    decimal marketValSum = marketValues.Sum();

                    // Here the bar uses the market-value percentage, while the texts show dollar
                    // amounts instead of percents.
                    savingsInvstProgressBar.Progress = (int)savingsMarketValInvstPercentage;

                    txtSavingsPercentage.Text = "Savings Market Value : $" + decimal.Round(savingsMarketValue, 2);
                    txtInvstPercentage.Text = "Investments Market Value : $" + decimal.Round(marketValSum, 2);

                    txtPiechartTitle.Text = "Market Values Breakdown";

                    valuePercentages = new List<double>();
                    for (int i = 0; i < marketValues.Count; i++)
                    {
                        if (marketValues[i] != decimal.Zero)
                        {
                            decimal val = (marketValues[i] / marketValSum) * 100;
                            double percentage = decimal.ToDouble(val);
                            valuePercentages.Add(percentage);
                        }
                        else
                        {
                            valuePercentages.Add(0);
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.PortfolioBreakdown);
            }
            // Runs even when parsing failed; PlotPieChart has its own try/catch that logs any
            // error.
            PlotPieChart();
        }
        /// <summary>
        /// Parses the color string with Android's color parser and applies it to both section
        /// titles.
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {            
            txtSavingsVsInvstTitle.SetTextColor(Color.ParseColor(iconColor));
            txtPiechartTitle.SetTextColor(Color.ParseColor(iconColor));
        }
        private void PlotPieChart()
        {
            try
            {
                var model = new PlotModel();

                // Inside labels are off, and the outside label uses format item {1}, the slice
                // label. That label is the fund's 1-based number, and the legend below maps each
                // number to a fund name.
                var pieSeries = new PieSeries
                {
                    StrokeThickness = 1.0,
                    InsideLabelFormat = null,
                    OutsideLabelFormat = "{1}",
                    AngleSpan = 360,
                    StartAngle = 270,
                    Stroke = OxyColors.White,
                    Diameter = 0.9
                };

                // One color per fund, read by slice position for both the slice and its legend
                // box.
                colors = OxyplotColorUtils.GenerateColorPalettArray(fundNames.Count);

                for (int i = 0; i < fundNames.Count; i++)
                {
                    // Slices take the percentages rather than the raw amounts; a pie sizes slices
                    // by their share of the series total, so both give the same angles.
                    pieSeries.Slices.Add(new PieSlice((i + 1).ToString(), valuePercentages[i])
                    {
                        IsExploded = false,
                        Fill = OxyColor.Parse(colors[i])
                    });

                    // Create a LinearLayout for each legend item
                    var itemLayout = new LinearLayout(this);
                    itemLayout.Orientation = Android.Widget.Orientation.Horizontal;
                    var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                    itemLayout.LayoutParameters = layoutParams;

                    // Create a View for the color box
                    var colorBoxLayoutParams = new LinearLayout.LayoutParams(40, 40);
                    var colorBox = new View(this);
                    colorBoxLayoutParams.TopMargin = 5;
                    colorBox.LayoutParameters = colorBoxLayoutParams;                    
                    colorBox.SetBackgroundColor(Android.Graphics.Color.ParseColor(colors[i]));

                    // Create a TextView for the label
                    var label = new TextView(this);
                    label.TextSize = 15;
                    label.SetTextColor(Android.Graphics.Color.Black);
                    if (selectedType.Equals("SHARES"))
                    {
                        // Share counts are shown as rounded in OnCreate, to 2 decimals.
                        label.Text = "  " + (i + 1).ToString() + " - " + fundNames[i] + " - " + shares[i].ToString() + " shares";
                    }
                    else if (selectedType.Equals("MARKETVALUE"))
                    {
                        // "#.##" drops trailing zeros and prints nothing for 0, so a zero market
                        // value shows as just "$".
                        label.Text = "  " + (i + 1).ToString() + " - " + fundNames[i] + " - $" + marketValues[i].ToString("#.##");
                    }
                    layoutParams.LeftMargin = 8;
                    label.LayoutParameters = layoutParams;

                    // Add the colorBox and label to the itemLayout
                    itemLayout.AddView(colorBox);
                    itemLayout.AddView(label);

                    // Add itemLayout to legendLayout
                    legendLayout.AddView(itemLayout);
                }

                // The model is attached to the view only after every slice is added, so the view
                // receives the complete series.
                model.Series.Add(pieSeries);
                plotModel = model;
                plotView.Model = plotModel;
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.PortfolioBreakdown);
            }

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // Android.Resource.Id.Home is the up arrow enabled in OnCreate; it closes this screen
            // and reports the event as handled.
            if (id == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
