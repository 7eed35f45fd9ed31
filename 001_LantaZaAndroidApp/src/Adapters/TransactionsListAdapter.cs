/*
 * Binds transaction rows in a RecyclerView and raises ItemClick with the tapped row's position.
 * OnCreateViewHolder inflates transaction_list_item and routes each row's click through OnClick.
 * OnBindViewHolder looks up the row's views and chooses one of three displays: premium payments,
 * ineligible transactions that need repayment, and other claims, which split again on the receipt
 * flag and the decline code. Rows are recycled, so each branch sets the visibility of the plan
 * text and the repayment area itself instead of relying on earlier state.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.AppConstants;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.AndroidApp.Src.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace LantaZa.AndroidApp.Src.Adapters
{
    public class TransactionsListAdapter : RecyclerView.Adapter
    {
        private IList<TransactionDetailDTO> transactionsList;
        /// <summary>
        /// Carries the adapter position of the tapped row, not the item, so handlers must index the
        /// current list, for instance through GetTransactions.
        /// </summary>
        public event EventHandler<int> ItemClick;

        public TransactionsListAdapter(IList<TransactionDetailDTO> txnList)
        {
            transactionsList = txnList;
        }

        void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }

        public override int ItemCount
        {
            get
            {
                return transactionsList.Count;
            }
        }

        /// <summary>
        /// Copies the incoming list with ToList, so from then on GetTransactions returns the
        /// adapter's own copy rather than the caller's list.
        /// </summary>
        public void UpdateList(IList<TransactionDetailDTO> list)
        {
            transactionsList = list.ToList();
        }

        public IList<TransactionDetailDTO> GetTransactions()
        {
            return transactionsList;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TransactionDetailDTO item = transactionsList[position];
            var mHolder = holder as TransactionsListAdapterViewHolder;
            var dateTextview = (TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.dateText);
            var planTxtView = (TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.planText);
            var statusTextview = (TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.statusText);
            var amountTxtView = (TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.moneyText);
            var receiptImg = (ImageView)mHolder.ItemViewLayout.FindViewById(Resource.Id.txnReceiptImg);
            var txnTypeView = (TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.txnType);
            var repaymentLayout = (RelativeLayout)mHolder.ItemViewLayout.FindViewById(Resource.Id.repaymentView);

            // Only a converted value above 0 selects the declined-claim display further down.
            var declineReasonCode = (int)AppUtils.ConvertToInt(item.DeclineReasonCodeID, 0);
            // A positive MobileCustomizableElementID switches the amount and plan text to the
            // login's IconColor. That color string must be in a format Color.ParseColor accepts.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                amountTxtView.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                planTxtView.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }

            // Premium payments use their own display and return early. They show the processed
            // date, the transaction amount, and the payment method in the status line. The type
            // gets a " - <status>" suffix only when a status exists.
            if (item.TransactionType.Equals("Premium Payment"))
            {
                repaymentLayout.Visibility = ViewStates.Visible;
                var txnDate = AppUtils.ConvertNullableDateTimeToMMDDYYYY(item.ProcessedDate);
                dateTextview.Text = txnDate;
                amountTxtView.Text = AppUtils.ConvertToCurrency(item.TransactionAmount);
                planTxtView.Visibility = ViewStates.Gone;
                receiptImg.Visibility = ViewStates.Gone;
                txnTypeView.Text = string.IsNullOrEmpty(item.TransactionStatus) ? item.TransactionType : item.TransactionType + " - " + item.TransactionStatus;
                statusTextview.Text = item.PaymentMethod;
                return;
            }

            // Restored because a recycled holder may last have shown a premium payment, which
            // hides the plan text.
            planTxtView.Visibility = ViewStates.Visible;
            var date = string.Empty;
            var planType = string.Empty;
            var amount = string.Empty;
            var txnType = string.Empty;

            // Ineligible transactions take priority over receipt and decline handling. Here the
            // type and status are joined with a single space rather than " - ".
            if (item.IsIneligibleTxn)
            {
                repaymentLayout.Visibility = ViewStates.Visible;
                // if the repayment is needed show this first
                statusTextview.Text = "Repayment Required";
                date = AppUtils.ConvertNullableDateTimeToMMDDYYYY(item.ProcessedDate);
                planType = item.PlanType;
                amount = AppUtils.ConvertToCurrency(item.TransactionAmount);
                txnType = item.TransactionType + " " + item.TransactionStatus;
            }
            else
            {
                // Hidden by default with Invisible, which keeps the view's space in the layout. It
                // is shown again only when a receipt is required.
                repaymentLayout.Visibility = ViewStates.Invisible;

                if (item.IsReceiptRequired)
                {
                    repaymentLayout.Visibility = ViewStates.Visible;
                    statusTextview.Text = "Receipt Required";
                }

                // paid claim with decline DeclineReasonCodeID
                if (declineReasonCode > 0)
                {
                    // A declined claim is dated by its processed date and leaves the plan text
                    // empty.
                    date = AppUtils.ConvertNullableDateTimeToMMDDYYYY(item.ProcessedDate);
                    txnType = item.TransactionType + " - " + item.TransactionStatus;
                    amount = AppUtils.ConvertToCurrency(item.TransactionAmount);
                    planType = string.Empty;
                } else
                {
                    date = AppUtils.ConvertNullableDateTimeToMMDDYYYY(item.ServiceStartDate);
                    planType = item.PlanType;
                    // Prefers the approved amount when it is positive. ApprovedAmount 0 with
                    // TransactionAmount 25 shows 25, while ApprovedAmount 20 shows 20.
                    amount = item.ApprovedAmount > 0 ? AppUtils.ConvertToCurrency(item.ApprovedAmount) : AppUtils.ConvertToCurrency(item.TransactionAmount);
                    txnType = item.TransactionType + " - " + item.TransactionStatus;
                }
            }

            // All non-premium branches end here, writing the four texts together so a recycled row
            // does not keep the previous item's values in them.
            dateTextview.Text = date;
            planTxtView.Text = planType;
            amountTxtView.Text = amount;
            txnTypeView.Text = txnType;
        }

        /// <summary>
        /// Inflates with attachToRoot false so the RecyclerView attaches the row itself. The cast
        /// requires the layout's root to be a LinearLayout.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = (LinearLayout)LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.transaction_list_item, parent, false);

            var viewHolder = new TransactionsListAdapterViewHolder(itemView, OnClick);
            return viewHolder;
        }

        public class TransactionsListAdapterViewHolder : RecyclerView.ViewHolder
        {
            public LinearLayout ItemViewLayout { get; set; }

            public TransactionsListAdapterViewHolder(LinearLayout view, Action<int> listener) : base(view)
            {
                ItemViewLayout = view;
                // LayoutPosition is read at click time, so the reported position follows later
                // inserts or removals rather than the position at bind time.
                view.Click += delegate { listener(base.LayoutPosition); };
            }

        }
    }
}
