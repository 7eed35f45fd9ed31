/*
 * Displays trade history records as cards. Each card lists the fund, date, transaction,
 * transaction type, shares, dollar amount, reference number, share price and security type. The
 * list can be replaced through UpdateList. Every bind looks up all nine child views by id from the
 * stored card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class InvstDetailTradeHistoryAdapter : RecyclerView.Adapter
    {
        public IList<TradeHistoryDTO> tradeHistoryDetails;

        public InvstDetailTradeHistoryAdapter(IList<TradeHistoryDTO> tradeHistoryList)
        {
            tradeHistoryDetails = tradeHistoryList;
        }

        public override int ItemCount => tradeHistoryDetails.Count;

        /// <summary>
        /// Stores a copy made with ToList, so later changes to the passed list do not reach the
        /// adapter. It does not notify the RecyclerView, so the caller has to trigger a refresh
        /// before the new rows appear.
        /// </summary>
        public void UpdateList(IList<TradeHistoryDTO> list)
        {
            tradeHistoryDetails = list.ToList();
        }

        public override long GetItemId(int position)
        {
            // The position is used as the id, so an id is stable only while the list order stays
            // the same.
            return position;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            var data = tradeHistoryDetails[position];

            var historyHolder = holder as DetailTradeHistoryAdapterViewHolder;

            TextView txtFundName = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblFundName));
            TextView txtDateValue = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblDateValue));
            TextView txtTransaction = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblTransaction));
            TextView txtTransactionType = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblTransactionType));
            TextView txtShareValue = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblSharesValue));
            TextView txtAmountValue = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblAmountValue));
            TextView txtRefValue = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblRefValue));
            TextView txtSharePrice = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblSharePriceValue));
            TextView txtSecurityType = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.securityTypeTrade));

                // The fund name is trimmed. The amount and the share price both go through
                // AppUtils.ConvertToCurrency, and the price is placed after a "Share Price : "
                // label.
                txtFundName.Text = data.FundName.Trim();
                txtDateValue.Text = data.TradeTxnDate;
                txtAmountValue.Text = AppUtils.ConvertToCurrency(data.DollarValue);
                txtSharePrice.Text = "Share Price : "+AppUtils.ConvertToCurrency(data.SharePrice);

                // The match ignores case, so "sell" or "Sell" also get the sell color and "buy"
                // gets the buy color. Any other transaction value leaves the text color unchanged.
                if (string.Equals(data.Transaction, "SELL", StringComparison.CurrentCultureIgnoreCase))
                {
                    txtTransaction.SetTextColor(Color.ParseColor("#b00202"));
                }
                else if (string.Equals(data.Transaction, "BUY", StringComparison.CurrentCultureIgnoreCase))
                {
                    txtTransaction.SetTextColor(Color.ParseColor("#106210"));
                }
                txtTransaction.Text = data.Transaction;
                txtTransactionType.Text = "Transaction Type : " + data.TransactionType;
                // Shares is nullable. AppUtils turns it into text before the " shares" suffix is
                // added.
                txtShareValue.Text = AppUtils.ConvertNullableDecimalToString(data.Shares)+ " shares";
                txtRefValue.Text = data.ReferenceNumber;
                txtSecurityType.Text = data.SecurityType;

            // When the login has a customizable element id above zero, the security type text uses
            // the login's IconColor.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                txtSecurityType.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.fund_trade_data_card, parent, false);

            return new DetailTradeHistoryAdapterViewHolder(itemView);
        }
    }

    internal class DetailTradeHistoryAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        public DetailTradeHistoryAdapterViewHolder(LinearLayout view) : base(view)
        {
            ItemViewLayout = view;
        }
    }

}
