/*
 * Fills a chart legend list from LegendItemDTO entries, one card per slice, showing a color
 * swatch, the slice number, the fund name and the amount. Holders keep only the inflated card, so
 * each bind looks up the four child views by id again.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class ExpensePieChartLegendListAdapter : RecyclerView.Adapter
    {
        private Android.Content.Context context;
        /// <summary>
        /// Kept by reference and read live by ItemCount. Changes to the list need a notify call on
        /// the adapter before they are shown.
        /// </summary>
        public List<LegendItemDTO> legendDetails;

        public ExpensePieChartLegendListAdapter(List<LegendItemDTO> legendDetails, Android.Content.Context context)
        {
            this.legendDetails = legendDetails;
            this.context = context;
        }

        public override int ItemCount => legendDetails.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            var data = legendDetails[position];

            var innerHolder = holder as ExpensePieChartLegendListAdapterViewHolder;

            View lblColor = (View)(innerHolder.ItemViewLayout.FindViewById(Resource.Id.lblColor));
            TextView txtFundNum = (TextView)(innerHolder.ItemViewLayout.FindViewById(Resource.Id.txtFundNum));
            TextView txtFundName = (TextView)(innerHolder.ItemViewLayout.FindViewById(Resource.Id.lblFundName));
            TextView txtFundAmount = (TextView)(innerHolder.ItemViewLayout.FindViewById(Resource.Id.lblFundAmount));
          
            // ColorValue goes to Color.ParseColor, which expects a color string such as a
            // "#RRGGBB" hex value and throws on text it cannot parse.
            lblColor.SetBackgroundColor(Color.ParseColor(data.ColorValue));
            // The slice number gets a trailing separator, so slice 3 shows as "3 - " ahead of the
            // fund name.
            txtFundNum.Text = data.SliceNumber + " - ";
            txtFundName.Text = data.FundName;
            // The amount is shown exactly as given, with no formatting here.
            txtFundAmount.Text = data.Amount;

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.fund_pie_chart_legend_data_card, parent, false);

            return new ExpensePieChartLegendListAdapterViewHolder(itemView);
        }
    }

    internal class ExpensePieChartLegendListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        public ExpensePieChartLegendListAdapterViewHolder(LinearLayout view) : base(view)
        {
            ItemViewLayout = view;
        }
    }
}
