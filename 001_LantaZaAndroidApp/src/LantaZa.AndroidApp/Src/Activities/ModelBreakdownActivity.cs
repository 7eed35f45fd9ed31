/*
 * Shows how an investment model splits across its funds as a pie chart with a numbered legend
 * beneath it. OnCreate takes the model name and a JSON list of FundDTO from the launching Intent,
 * copies the fund names and percentages into two parallel lists, and hands them to PlotPieChart.
 * PlotPieChart walks both lists by the same index, adding one numbered slice and one legend row
 * per fund. Each slice and its legend square take their color from the same palette entry, so they
 * match. Failures while plotting are logged and leave the chart empty.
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
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion


namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class ModelBreakdownActivity : AppCompatActivity
    {
        //Widgets:
        PlotView plotView;
        LinearLayout legendLayout;
        /// <summary>
        /// Palette of color strings, one per fund, filled in PlotPieChart; OxyColor.Parse and
        /// Color.ParseColor both read the same entry for a given fund.
        /// </summary>
        string[] colors = { };

        //Private members:
        List<string> fundNames;
        /// <summary>
        /// Parallel to fundNames: entry i of each list describes the same fund, which PlotPieChart
        /// relies on when indexing both.
        /// </summary>
        List<double> percentages;
        TextView txtModelName; 
        string modelName;
        const string Tag = "***LantaZa.ModelBreakdownActivity***";
        PlotModel plotModel { get; set; }
        IList<FundDTO> fundDetails;

        #region Create and Destroy
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ModelBreakdown);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            plotView = FindViewById<PlotView>(Resource.Id.plotView);
            legendLayout = FindViewById<LinearLayout>(Resource.Id.legendLayout);
            txtModelName = FindViewById<TextView>(Resource.Id.txtModelName);

            // The title takes the login's icon color only when a customizable element ID is set,
            // that is, greater than zero.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);

            Intent intent = Intent;
            modelName = intent.GetStringExtra("SelectedModelNameForPieChartKey");
            var jsonListDeserialized = intent.GetStringExtra("InvestmentModelsFundDetailsKey");
            fundDetails = JsonConvert.DeserializeObject<List<FundDTO>>(jsonListDeserialized);

            // When the JSON deserializes to null, the name label, chart and legend are all left
            // untouched.
            if(fundDetails != null)
            {
                txtModelName.Text = modelName;
                fundNames = fundDetails.Select(x => x.FundName).ToList();
                percentages = fundDetails.Select(x => x.Percentage).ToList();
                PlotPieChart();
            }
        }
        #endregion

        #region Private Methods
        void PlotPieChart()
        {
            try
            {
                var plotModel = new PlotModel();
                var pieSeries = new PieSeries();
                pieSeries.StrokeThickness = 1.0;
                pieSeries.InsideLabelFormat = null;
                pieSeries.OutsideLabelFormat = "{1}";
                pieSeries.AngleSpan = 360;
                pieSeries.StartAngle = 270;
                pieSeries.Stroke = OxyColors.White;
                pieSeries.Diameter = 0.9;

                // The palette is sized to the fund count, so colors[i] exists for every index the
                // loop below visits.
                colors = OxyplotColorUtils.GenerateColorPalettArray(fundNames.Count);

                for (int i = 0; i < fundNames.Count; i++)
                {
                    // The slice label is the 1-based index, which the "{1}" outside format prints,
                    // so slice 1 matches legend row 1. PieSeries sizes slices by their share of
                    // the total, so the values need not add up to 100.
                    pieSeries.Slices.Add(new PieSlice((i + 1).ToString(), percentages[i]) { IsExploded = false, Fill = OxyColor.Parse(colors[i]) });

                    // Each legend row is a horizontal layout holding a 40 by 40 color square and
                    // its text.
                    LinearLayout llyt = new LinearLayout(this);
                    llyt.Orientation = Orientation.Horizontal;

                    var lp = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                    llyt.LayoutParameters = lp;

                    //Render Legend:
                    var legendSquare = new LinearLayout.LayoutParams(40, 40);
                    var view = new View(this);
                    legendSquare.TopMargin = 5;
                    view.LayoutParameters = legendSquare;
                    view.SetBackgroundColor(Color.ParseColor(colors[i]));

                    var textView = new TextView(this);
                    textView.TextSize = 15f;
                    textView.SetTextColor(Color.Black);
                    // For a first fund named Bond at 25, this reads "  1 - Bond - 25%".
                    textView.Text = "  " + (i + 1).ToString() + " - " + fundNames[i] + " - " + percentages[i].ToString() + "%";
                    lp.LeftMargin = 8;
                    textView.LayoutParameters = lp;

                    llyt.AddView(view);
                    llyt.AddView(textView);
                    legendLayout.AddView(llyt);
                }

                plotModel.Series.Add(pieSeries);
                this.plotModel = plotModel;
                // The model is set on the view only after the series is complete.
                plotView.Model = plotModel;
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                // Exceptions are written to the Android log and passed to LogLocalException with
                // code 43, and the screen stays open.
                AndroidUtils.LogLocalException(this, ex, 43);
            }
        }

        private void ApplyPageCustomization(string iconColor)
        {
            txtModelName.SetTextColor(Color.ParseColor(iconColor));
        }
        #endregion

        #region Actionbar Events
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                // The toolbar's up arrow just closes this screen, returning to whatever launched
                // it.
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        #endregion
    }
}
