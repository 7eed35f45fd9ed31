/*
 * Binds transaction details to RecyclerView rows and turns taps in a row into events. Each row
 * shows one of two sections: premium payments fill the PB section, and every other type fills the
 * CDH section with labels, dates, category, code, amount and an optional action button.
 * OnCreateViewHolder hands the adapter's own list object and its two private raise methods to each
 * TransactionDetailViewHolder, which hooks its click handlers once. At tap time a handler indexes
 * that shared list by LayoutPosition, and the adapter raises PbPaymentBreakdownClick or
 * ActionClick. Because holders keep that list reference, UpdateList refills the same list in
 * place.
 */
using LantaZa.Business.Models;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using LantaZa.Business.Utilities;
using LantaZa.AndroidApp.Src.Utilities;
using Android.Util;
using Android.Graphics;
using Android.Content.Res;

namespace LantaZa.AndroidApp.Src.Adapters
{
    public class TransactionDetailAdapter : RecyclerView.Adapter
    {
        private readonly Context context;
        /// <summary>
        /// Log tag used when OnBindViewHolder catches an exception.
        /// </summary>
        private const string Tag = "***LantaZa.TransactionDetailActivity***";
        /// <summary>
        /// The same instance is handed to every view holder, so reassigning it would leave existing
        /// holders indexing the old list.
        /// </summary>
        private IList<TransactionDetailDTO> txnList;

        // Event handler for Pb payment breakdown click event
        public event EventHandler<TransactionDetailDTO> PbPaymentBreakdownClick;

        // Event handler for action click (repay/upload receipt) event
        public event EventHandler<TransactionDetailDTO> ActionClick;

        public TransactionDetailAdapter(Context context, IList<TransactionDetailDTO> txnList)
        {
            this.context = context;
            // Copying detaches the adapter from the caller's list, so the caller's later edits
            // don't shift positions under bound rows.
            this.txnList = new List<TransactionDetailDTO>(txnList);
        }

        private void PbPaymentBreakdownOnClick(TransactionDetailDTO transactionDetail)
        {
            // With no subscriber the null-conditional call does nothing, so the tap has no effect.
            PbPaymentBreakdownClick?.Invoke(this, transactionDetail);
        }

        private void ActionOnClick(TransactionDetailDTO transactionDetail)
        {
            ActionClick?.Invoke(this, transactionDetail);
        }


        public override int ItemCount
        {
            get { return txnList.Count; }
        }

        /// <summary>
        /// Update txn list
        /// </summary>
        /// <param name="txnList">Transactions list</param>
        public void UpdateList(IList<TransactionDetailDTO> txnList)
        {
            // The snapshot comes first because the argument may be this very list, such as the
            // result of GetTransactions; clearing before copying would then leave nothing to add
            // back.
            var items = new List<TransactionDetailDTO>(txnList);
            // Clears and refills instead of assigning, so holders already created keep pointing at
            // the live list.
            this.txnList.Clear();
            foreach (var item in items)
            {
                this.txnList.Add(item);
            }
        }

        /// <summary>
        /// Get the transactions list
        /// </summary>
        public IList<TransactionDetailDTO> GetTransactions()
        {
            // Returns the live list, not a copy; edits through it change what rows bind and which
            // transaction a tap resolves to.
            return txnList;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as TransactionDetailViewHolder;

            try {

                // Branding colors apply only when the element id is positive; otherwise the
                // layout's own colors stay. ParseColor throws on a malformed string, and the catch
                // then logs it and skips the rest of this row's binding.
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    string iconColor = Singleton.Instance.LoginDetails.IconColor;

                    viewHolder.imgTransactionDetailsIcon.SetColorFilter(Color.ParseColor(iconColor));
                    viewHolder.txtTxnDetailTitle.SetTextColor(Color.ParseColor(iconColor));
                    viewHolder.txtPbPaymentBreakdownLink.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor));
                    viewHolder.btnAction.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
                }

                var transaction = txnList[position];

                // Exact, case-sensitive match; any other TransactionType value takes the CDH
                // branch.
                if (transaction.TransactionType.Equals("Premium Payment"))
                {
                    // Each branch sets both sections' visibility because a recycled holder may
                    // last have shown the other kind of row.
                    viewHolder.lytCdhTxnDetailContents.Visibility = ViewStates.Gone;
                    viewHolder.lytPbTxnDetailContents.Visibility = ViewStates.Visible;

                    viewHolder.txtPbTxnType.Text = transaction.TransactionType;
                    // For premium payments the id field shows ClaimNumber.
                    viewHolder.txtIdValue.Text = transaction.ClaimNumber.ToString();
                    viewHolder.txtPbTxnReceivedDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(transaction.ProcessedDate);
                    viewHolder.txtPbTxnPaymentMethodValue.Text = transaction.PaymentMethod;
                    viewHolder.txtPbPaymentAmountValue.Text = AppUtils.ConvertToCurrency(transaction.TransactionAmount);
                    viewHolder.txtPbStatus.Text = transaction.TransactionStatus;
                    viewHolder.txtCheckNumber.Text = transaction.CheckNumber;
                    viewHolder.txtPbPaymentBreakdownLink.Visibility = ViewStates.Visible;
                }
                else
                {
                    bool isReceiptRequired = transaction.IsReceiptRequired;
                    bool isIneligibleTxn = transaction.IsIneligibleTxn;
                    viewHolder.lytCdhTxnDetailContents.Visibility = ViewStates.Visible;
                    viewHolder.lytPbTxnDetailContents.Visibility = ViewStates.Gone;

                    // Changing plan type and name labels to Account Type and Account Name in case of HSA
                    if (transaction.PlanType != null && transaction.PlanType.Equals("HSA"))
                    {
                        viewHolder.txtPlanOrAccType.Text = "Account Type";
                        viewHolder.txtPlanOrAccName.Text = "Account Name";

                        // The qualified row appears only for HSA withdrawals and reads "Yes" or
                        // "No" from IsQualified.
                        if (transaction.TransactionType.Equals("Withdrawal"))
                        {
                            viewHolder.lytIsQualifiedRow.Visibility = ViewStates.Visible;
                            viewHolder.txtIsQualified.Text = transaction.IsQualified ? "Yes" : "No";
                        }
                        else
                        {
                            viewHolder.lytIsQualifiedRow.Visibility = ViewStates.Gone;
                        }
                    }
                    else
                    {
                        viewHolder.txtPlanOrAccType.Text = "Plan Type";
                        viewHolder.txtPlanOrAccName.Text = "Plan Name";
                        viewHolder.lytIsQualifiedRow.Visibility = ViewStates.Gone;
                    }

                    viewHolder.txtPlanOrAccTypeValue.Text = transaction.PlanType;
                    viewHolder.txtPlanOrAccNameValue.Text = transaction.PlanName;

                    viewHolder.txtClaimant.Text = transaction.Claimant;
                    viewHolder.txtTxnType.Text = transaction.TransactionType;
                    viewHolder.txtTxnStatus.Text = transaction.TransactionStatus;

                    // Changing button text and visibility
                    if (isReceiptRequired)
                    {
                        viewHolder.btnAction.Text = "Upload Receipt";
                        viewHolder.btnAction.Visibility = ViewStates.Visible;
                    }
                    else if (isIneligibleTxn)
                    {
                        viewHolder.btnAction.Text = "Repay Now";
                        viewHolder.btnAction.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        viewHolder.btnAction.Visibility = ViewStates.Gone;
                    }

                    string serviceStartDate = AppUtils.ConvertNullableDateTimeToMMDDYYYY(transaction.ServiceStartDate);
                    string serviceEndDate = AppUtils.ConvertNullableDateTimeToMMDDYYYY(transaction.ServiceEndDate);

                    // Shows only the start when the end is empty; otherwise the two are joined, so
                    // S and E give "S to E", an empty start gives " to E", and both empty give "
                    // to ".
                    if (!string.IsNullOrEmpty(serviceStartDate) && string.IsNullOrEmpty(serviceEndDate))
                    {
                        viewHolder.txtServiceDates.Text = serviceStartDate;
                    }
                    else
                    {
                        viewHolder.txtServiceDates.Text = serviceStartDate + " to " + serviceEndDate;
                    }

                    // Setting service category value if it is not null (for HSA plans)
                    if (!string.IsNullOrEmpty(transaction.ServiceCategory))
                    {
                        viewHolder.lytServiceCategory.Visibility = ViewStates.Visible;
                        viewHolder.txtServiceCategory.Text = transaction.ServiceCategory;
                    }
                    else
                    {
                        viewHolder.lytServiceCategory.Visibility = ViewStates.Gone;
                    }

                    // Setting service code value if it is not null (for HSA plans)
                    if (!string.IsNullOrEmpty(transaction.ServiceCode))
                    {
                        viewHolder.lytServiceCode.Visibility = ViewStates.Visible;
                        viewHolder.txtServiceCode.Text = transaction.ServiceCode;
                    }
                    else
                    {
                        viewHolder.lytServiceCode.Visibility = ViewStates.Gone;
                    }

                    viewHolder.txtProviderOrMerchant.Text = transaction.ProviderName;
                    
                    // ApprovedAmount is used only when positive; approved 0 with transaction 45
                    // shows 45 formatted as currency.
                    viewHolder.txtTotalAmount.Text = transaction.ApprovedAmount > 0 ? AppUtils.ConvertToCurrency(transaction.ApprovedAmount): AppUtils.ConvertToCurrency(transaction.TransactionAmount);
                }
            }
            catch (Exception e)
            {
                // The error goes to the Android log and also to LogLocalException; fields set
                // before the failing step keep their new values and later ones keep what the
                // holder last showed.
                Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(context, e, 11);
            }
        }

        /// <summary>
        /// Inflating with parent and attachToRoot false gives the row the RecyclerView's layout
        /// params without adding it; the RecyclerView attaches it later.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // On txn row item click
            return new TransactionDetailViewHolder(LayoutInflater.From(context).Inflate(Resource.Layout.transaction_detail_txn_row_item, parent, false),
                txnList, PbPaymentBreakdownOnClick, ActionOnClick);
        }
    }

    /// <summary>
    /// Looks up every row view once at creation and wires the two click handlers; OnBindViewHolder
    /// only writes into these fields.
    /// </summary>
    public class TransactionDetailViewHolder : RecyclerView.ViewHolder
    {
        /*** CDH LINEAR LAYOUTS ***/
        public LinearLayout lytCdhTxnDetailContents, lytPbTxnDetailContents, lytIsQualifiedRow, lytServiceCode,
            lytServiceCategory;


        /*** CDH TEXT VIEWS ***/
        public TextView txtTxnDetailTitle, txtPlanOrAccType, txtPlanOrAccTypeValue, txtPlanOrAccName, txtPlanOrAccNameValue,
            txtClaimant, txtTxnType, txtTxnStatus, txtIsQualified, txtServiceDates, txtProviderOrMerchant, txtTotalAmount,
            txtServiceCategory, txtServiceCode;

        /*** PB TEXT VIEWS ***/
        public TextView txtPbTxnType, txtIdValue, txtPbTxnReceivedDate, txtPbTxnPaymentMethodValue, txtPbPaymentAmountValue,
            txtPbStatus, txtCheckNumber, txtPbPaymentBreakdownLink;

        /*** OTHER UI COMPONENTS ***/
        public ImageView imgTransactionDetailsIcon;
        /// <summary>
        /// Its text switches between "Upload Receipt" and "Repay Now" per row, and it is hidden
        /// when neither applies.
        /// </summary>
        public Button btnAction;


        /// <summary>
        /// The handlers are attached once per holder and look up the transaction at tap time
        /// through LayoutPosition in the shared list, so a recycled holder reports the row it
        /// currently shows.
        /// </summary>
        public TransactionDetailViewHolder(View itemView, IList<TransactionDetailDTO> transactions,
            Action<TransactionDetailDTO> PbPaymentBreakdownListener, Action<TransactionDetailDTO> ActionListener) : base(itemView)
        {
            /*** CDH LINEAR LAYOUTS ***/
            lytCdhTxnDetailContents = itemView.FindViewById<LinearLayout>(Resource.Id.lytCdhTxnDetailContents);
            lytPbTxnDetailContents = itemView.FindViewById<LinearLayout>(Resource.Id.lytPbTxnDetailContents);
            lytIsQualifiedRow = itemView.FindViewById<LinearLayout>(Resource.Id.lytIsQualifiedRow);
            lytServiceCategory = itemView.FindViewById<LinearLayout>(Resource.Id.lytServiceCategory);
            lytServiceCode = itemView.FindViewById<LinearLayout>(Resource.Id.lytServiceCode);

            /*** CDH TEXT VIEWS ***/
            txtTxnDetailTitle = itemView.FindViewById<TextView>(Resource.Id.txtTxnDetailTitle);
            txtPlanOrAccType =itemView.FindViewById<TextView>(Resource.Id.txtPlanOrAccType);
            txtPlanOrAccTypeValue =itemView.FindViewById<TextView>(Resource.Id.txtPlanOrAccTypeValue);
            txtPlanOrAccName = itemView.FindViewById<TextView>(Resource.Id.txtPlanOrAccName);
            txtPlanOrAccNameValue = itemView.FindViewById<TextView>(Resource.Id.txtPlanOrAccNameValue);
            txtClaimant = itemView.FindViewById<TextView>(Resource.Id.txtClaimant);
            txtTxnType = itemView.FindViewById<TextView>(Resource.Id.txtTxnType);
            txtTxnStatus = itemView.FindViewById<TextView>(Resource.Id.txtTxnStatus);
            txtIsQualified = itemView.FindViewById<TextView>(Resource.Id.txtIsQualified);
            txtServiceDates = itemView.FindViewById<TextView>(Resource.Id.txtServiceDates);
            txtProviderOrMerchant = itemView.FindViewById<TextView>(Resource.Id.txtProviderOrMerchant);
            txtTotalAmount = itemView.FindViewById<TextView>(Resource.Id.txtTotalAmount);
            txtServiceCategory = itemView.FindViewById<TextView>(Resource.Id.txtServiceCategory);
            txtServiceCode = itemView.FindViewById<TextView>(Resource.Id.txtServiceCode);

            /*** PB TEXT VIEWS ***/
            txtPbTxnType = itemView.FindViewById<TextView>(Resource.Id.txtPbTxnType);
            txtIdValue = itemView.FindViewById<TextView>(Resource.Id.txtIdValue);
            txtPbTxnReceivedDate = itemView.FindViewById<TextView>(Resource.Id.txtPbTxnReceivedDate);
            txtPbTxnPaymentMethodValue = itemView.FindViewById<TextView>(Resource.Id.txtPbTxnPaymentMethodValue);
            txtPbPaymentAmountValue = itemView.FindViewById<TextView>(Resource.Id.txtPbPaymentAmountValue);
            txtPbStatus = itemView.FindViewById<TextView>(Resource.Id.txtPbStatus);
            txtCheckNumber = itemView.FindViewById<TextView>(Resource.Id.txtCheckNumber);
            txtPbPaymentBreakdownLink = itemView.FindViewById<TextView>(Resource.Id.txtPbPaymentBreakdownLink);

            /*** OTHER UI COMPONENTS ***/
            imgTransactionDetailsIcon = itemView.FindViewById<ImageView>(Resource.Id.imgTransactionDetailsIcon);
            btnAction = itemView.FindViewById<Button>(Resource.Id.btnAction);

            // Click event for pb payment breakdown
            txtPbPaymentBreakdownLink.Click += (sender, e) => { PbPaymentBreakdownListener(transactions[LayoutPosition]); };

            // Click event for repay/upload receipt button
            btnAction.Click += (sender, e) => { ActionListener(transactions[LayoutPosition]); };
        }
    }
}
