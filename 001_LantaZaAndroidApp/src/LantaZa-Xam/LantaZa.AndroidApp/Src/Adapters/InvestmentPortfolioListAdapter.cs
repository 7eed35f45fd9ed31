/*
 * Lists portfolio holdings from PortfolioDetailsDTO entries, one card per entry, showing the fund,
 * the share count and the market value. Holders keep only the card, so each bind finds the three
 * TextViews by id again.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class InvestmentPortfolioListAdapter : RecyclerView.Adapter
    {
        private Android.Content.Context context;
        /// <summary>
        /// Kept by reference and read on demand by ItemCount, so the caller's later changes need a
        /// notify call before they are shown.
        /// </summary>
        public List<PortfolioDetailsDTO> portfolioDetails;

        public InvestmentPortfolioListAdapter(List<PortfolioDetailsDTO> portfolioDetails, Android.Content.Context context)
        {
            this.portfolioDetails = portfolioDetails;
            this.context = context;
        }

        public override int ItemCount => portfolioDetails.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var data = portfolioDetails[position];

            var portfolioHolder = holder as InvestmentPortfolioListAdapterViewHolder;
            TextView txtFund = (TextView)(portfolioHolder.ItemViewLayout.FindViewById(Resource.Id.lblFund));
            TextView txtShare = (TextView)(portfolioHolder.ItemViewLayout.FindViewById(Resource.Id.lblShareValue));
            TextView txtMarketValue = (TextView)(portfolioHolder.ItemViewLayout.FindViewById(Resource.Id.lblMarketValue));

            // The texts use the Normal buffer type. AppUtils formats the nullable share count, and
            // it formats the market value as currency.
            txtFund.SetText(data.Fund, TextView.BufferType.Normal);
            txtShare.SetText(AppUtils.ConvertNullableDecimalToString(data.Share), TextView.BufferType.Normal);
            txtMarketValue.SetText(AppUtils.ConvertToCurrency(data.MarketValue), TextView.BufferType.Normal);

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflated against the parent with attachToRoot false, because RecyclerView adds the
            // row itself.
            var itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.investmentportfolio_simple_data_card, parent, false);

            return new InvestmentPortfolioListAdapterViewHolder(itemView);
        }
    }

    public class InvestmentPortfolioListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        public InvestmentPortfolioListAdapterViewHolder(LinearLayout view) : base(view)
        {
            ItemViewLayout = view;
        }
    }

}
