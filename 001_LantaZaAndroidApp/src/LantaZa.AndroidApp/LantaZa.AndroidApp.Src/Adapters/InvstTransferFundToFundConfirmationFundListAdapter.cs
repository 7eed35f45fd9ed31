/*
 * Lists funds on a transfer confirmation screen, one row per FundDTO with its name and percentage.
 * The list is held in a static field, so creating a new adapter replaces the list seen by any
 * earlier instance.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class InvstTransferFundToFundConfirmationFundListAdapter : RecyclerView.Adapter
    {
        private Context context;
        public static IList<FundDTO> fundDetailsList;

        public InvstTransferFundToFundConfirmationFundListAdapter(Context context, IList<FundDTO> funds)
        {
            this.context = context;
            fundDetailsList = funds;

        }
        /// <summary>
        /// The row id is just the position, so ids shift when entries move.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            FundDTO fundDetails = fundDetailsList[position];

            InvstTransferFundToFundConfirmationFundListAdapterViewHolder itemHolder = holder as InvstTransferFundToFundConfirmationFundListAdapterViewHolder;

            // Child views are looked up on every bind from the holder's layout instead of being
            // cached in the holder.
            TextView fundName = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtFundName);
            TextView fundPercentage = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtFundPercentage);

            fundName.Text = fundDetails.FundName;
            // Appending the char gives, for a percentage of 25, the text "25%".
            fundPercentage.Text = fundDetails.Percentage.ToString() + '%';


        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.invstTransferFundToFundConfirmationListRowItem, parent, false);

            return new InvstTransferFundToFundConfirmationFundListAdapterViewHolder(itemView);
        }



        public override int ItemCount => fundDetailsList.Count;


    }

    class InvstTransferFundToFundConfirmationFundListAdapterViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Only the inflated row layout is kept; its child views are found at bind time.
        /// </summary>
        public LinearLayout ItemViewLayout { get; set; }

        public InvstTransferFundToFundConfirmationFundListAdapterViewHolder(LinearLayout view) : base(view)
        {
            ItemViewLayout = view;
        }

    }

}
