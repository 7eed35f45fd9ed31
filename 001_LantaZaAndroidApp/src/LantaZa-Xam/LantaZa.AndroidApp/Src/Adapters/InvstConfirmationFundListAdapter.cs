/*
 * Lists the funds on a confirmation card, showing each fund's name and percentage. The fund list
 * is held in a static field, so the most recently constructed adapter decides what every instance
 * shows.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class InvstConfirmationFundListAdapter : RecyclerView.Adapter
    {
        private Android.Content.Context context;
        public static IList<FundDetailsDTO> fundDetailsList;

        public InvstConfirmationFundListAdapter(Android.Content.Context context, IList<FundDetailsDTO> funds)
        {
            this.context = context;
            fundDetailsList = funds;
        }
        /// <summary>
        /// The position is used as the id, so an id is valid only while the list order stays the
        /// same.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var data = fundDetailsList[position];

            var confHolder = holder as InvstConfirmationFundListAdapterViewHolder;
            TextView txtFundName = (TextView)(confHolder.ItemViewLayout.FindViewById(Resource.Id.lblFund));
            // The percentage goes into the card's view with id lblMarketValue.
            TextView txtPercentage = (TextView)(confHolder.ItemViewLayout.FindViewById(Resource.Id.lblMarketValue));
            txtFundName.Text = data.FundName;
            // The percentage gets a "%" suffix, so 60 shows as "60%".
            txtPercentage.Text = data.Percentage + "%";
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = (LinearLayout)LayoutInflater.From(parent.Context).
                Inflate(Resource.Layout.confirm_trade_data_card, parent, false);

            return new InvstConfirmationFundListAdapterViewHolder(itemView);
        }

        /// <summary>
        /// Reads the static list, so the count follows whichever list the latest constructor
        /// stored.
        /// </summary>
        public override int ItemCount => fundDetailsList.Count;
    }

    internal class InvstConfirmationFundListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        public InvstConfirmationFundListAdapterViewHolder(LinearLayout view) : base(view)
        {
            ItemViewLayout = view;
        }
    }
}
