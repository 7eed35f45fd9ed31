/*
 * Shows one fund allocation row per portfolio entry, with fund name, ticker, market value and an
 * editable percentage, and writes user edits back into a parallel list of SaveFundDetailsDTO
 * entries. After each accepted edit it sums all percentages and passes the total and the list to
 * InvstTransferFundAllocationActivity.UpdateTotal when the context is that activity. Both lists
 * are static fields, so every instance shares them and the most recent constructor call replaces
 * them. Entry n of the percentage list belongs to row n of the portfolio list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class InvstTransferFundAllocationListAdapter : RecyclerView.Adapter
    {
        public static IList<PortfolioDetailsDTO> portfolioDetailsList;
        /// <summary>
        /// Indexed by row position in parallel with portfolioDetailsList, so it must hold at least
        /// as many entries as that list.
        /// </summary>
        public static List<SaveFundDetailsDTO> listWithPercentage;
        private Context mContext;
        public InvstTransferFundAllocationListAdapter(Context context, IList<PortfolioDetailsDTO> portfolio, List<SaveFundDetailsDTO> listPercentage)
        {
            portfolioDetailsList = portfolio;
            listWithPercentage = listPercentage;
            mContext = context;
        }

        public override int ItemCount => portfolioDetailsList.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            InvstTransferFundAllocationListAdapterViewHolder myHolder = holder as InvstTransferFundAllocationListAdapterViewHolder;
            var item = portfolioDetailsList[position];
            myHolder.txtFundName.Text = item.Fund.Trim();
            // A null ticker shows as empty text instead of throwing on Trim.
            myHolder.txtTicker.Text = (item.Ticker != null) ? item.Ticker.Trim() : "";
            myHolder.txtMarketValue.Text = AppUtils.ConvertToCurrency(item.MarketValue);
            // A percentage of zero or less shows an empty box instead of 0.
            myHolder.edtAllocPercentage.Text = (listWithPercentage[position].Percentage > 0) ? listWithPercentage[position].Percentage.ToString() : "";
            // Holders are recycled, so handlers are attached only the first time a holder is
            // bound; without this flag every rebind would stack another pair of handlers on the
            // same EditText.
            if (myHolder.HandlersAttached) return;
            myHolder.HandlersAttached = true;

            myHolder.edtAllocPercentage.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                EditText edtTxt = (EditText)sender;
                if (AppUtils.IsValidPositivePercentage(edtTxt.Text))
                {
                    try
                    {
                        // AdapterPosition is read when the text changes, so the edit lands in the
                        // entry the recycled holder currently shows, not the one it was first
                        // bound to.
                        listWithPercentage[myHolder.AdapterPosition].Percentage = AppUtils.ConvertToDouble(edtTxt.Text);
                        // Example: entries of 50 and 30 plus a third edited to 20 give a sum of
                        // 100 passed to UpdateTotal.
                        var sum = listWithPercentage.Sum(x => x.Percentage);
                        if (mContext is Activities.InvstTransferFundAllocationActivity)
                        {
                            ((Activities.InvstTransferFundAllocationActivity)mContext).UpdateTotal(sum, listWithPercentage);
                        }
                    }
                    catch (Exception ex)
                    {
                       Log.Error("ADAPTER*****", ex.Message);
                    }
                }
            };

            myHolder.edtAllocPercentage.FocusChange += (object sender, View.FocusChangeEventArgs e) =>
            {
                try
                {
                    EditText edtTxt = sender as EditText;
                    // On losing focus, empty text stays empty.
                    if (!edtTxt.HasFocus && string.IsNullOrEmpty(edtTxt.Text))
                    {
                        edtTxt.Text = "";
                    }
                    else if (AppUtils.IsValidPositivePercentage(edtTxt.Text))
                    {
                        double perValue = 0;
                        double.TryParse(edtTxt.Text, out perValue);
                        // Values above 100 are replaced with "0" on a focus change: 150 becomes
                        // "0", while 25.5 stays "25.5".
                        edtTxt.Text = (perValue > 100) ? "0" : perValue.ToString();
                    }
                    else
                    {
                        // Any text that is not a valid positive percentage is cleared.
                        edtTxt.Text = "";
                    }
                    // Unlike the TextChanged path, this path always stores the value of the
                    // normalized text, so leaving a field also recomputes the total.
                    listWithPercentage[myHolder.AdapterPosition].Percentage = AppUtils.ConvertToDouble(edtTxt.Text);
                    var sum = listWithPercentage.Sum(x => x.Percentage);
                    if (mContext is Activities.InvstTransferFundAllocationActivity)
                    {
                        ((Activities.InvstTransferFundAllocationActivity)mContext).UpdateTotal(sum, listWithPercentage);
                    }
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error("ADAPTER*****", ex.Message);
                }

            }; 

          
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.invstTransFundAllocationListRow, parent, false);
            return new InvstTransferFundAllocationListAdapterViewHolder(itemView);
        }

    }

    class InvstTransferFundAllocationListAdapterViewHolder : RecyclerView.ViewHolder
    {
       public TextView txtFundName { get; private set; }
       public TextView txtTicker { get; private set; }
        public EditText edtAllocPercentage { get; private set; }
       public TextView txtMarketValue { get; private set; }
       /// <summary>
       /// Set by the adapter once this holder's EditText handlers are wired.
       /// </summary>
       public bool HandlersAttached { get; set; }


        public InvstTransferFundAllocationListAdapterViewHolder(View itemView) : base(itemView)
        {
            txtFundName = itemView.FindViewById<TextView>(Resource.Id.txtFundName);
            txtTicker = itemView.FindViewById<TextView>(Resource.Id.txtTicker);
            edtAllocPercentage = itemView.FindViewById<EditText>(Resource.Id.edtAllocPercentage);
            txtMarketValue = itemView.FindViewById<TextView>(Resource.Id.txtMarketValue);
        }
    }
}
