/*
 * Supplies a spinner with TradeFundDTO rows showing the fund name, using one row layout for both
 * the closed spinner and its drop-down list. Views are reused through a holder object stored in
 * each view's Tag.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using System;
using System.Collections.Generic;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class InvstFundsListSpinnerAdapter : ArrayAdapter<TradeFundDTO>
    {
        private Context context;

        /// <summary>
        /// The same list given to the base ArrayAdapter; Count, item ids and row text are all read
        /// from it.
        /// </summary>
        private List<TradeFundDTO> funds;
        public InvstFundsListSpinnerAdapter(Context context, int resource, List<TradeFundDTO> objects) : base(context, resource, objects)
        {
            this.context = context;
           funds =  objects;
        }

        public override int Count => funds.Count;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The selected item in the closed spinner is drawn with the same row layout as the
            // drop-down entries.
            return GetCustomDropDownView(position, convertView, parent);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomDropDownView(position, convertView, parent);
        }

        public override long GetItemId(int position)
        {
            // Reports the fund's FundsinPlanID as the row id, so the spinner's selected id
            // identifies the fund rather than its position.
            return funds[position].FundsinPlanID;
        }
        private View GetCustomDropDownView(int position, View convertView, ViewGroup parent)
        {
            InvstFundsListSpinnerAdapterViewHolder holder = null;
            var item = funds[position];
            var itemView = convertView;

            // A null convertView means there is no view to recycle: inflate the row once, look up
            // its TextView and park the holder in Tag so later calls skip the lookup.
            if (itemView == null)
            {
                holder = new InvstFundsListSpinnerAdapterViewHolder();
                var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                itemView = layoutInflater.Inflate(Resource.Layout.invstFundsListRow, null);
                holder.txtFundName = itemView.FindViewById<TextView>(Resource.Id.txtFundName);
                itemView.Tag = holder;
            }
            else
            {
                holder = itemView.Tag as InvstFundsListSpinnerAdapterViewHolder;
            }

            holder.txtFundName.SetText(item.FundName, TextView.BufferType.Normal);
            return itemView;
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag only holds Java objects.
    /// </summary>
    class InvstFundsListSpinnerAdapterViewHolder : Java.Lang.Object
    {
        public TextView txtFundName { get; set; }

    }
}
