/*
 * Lists pending investment transactions as RecyclerView rows with type, date and amount, each with
 * a delete button. Every holder gets the adapter's list and a callback when it is created. Tapping
 * delete looks up the transaction at the holder's LayoutPosition and raises DeleteTransactionClick
 * through DeleteTransactionOnClick. When the login's MobileCustomizableElementID is above zero,
 * the delete icon is tinted with IconColor on each bind.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters;
public class PendingInvestmentTransactionAdapter : RecyclerView.Adapter
{
    /// <summary>
    /// Held by reference and also handed to every view holder, so the holders' click lookups read
    /// the same list the adapter binds from.
    /// </summary>
    IList<PendingInvestmentTransactionDTO> pendingInvestmentTransactions;
    Context context;

    public event EventHandler<PendingInvestmentTransactionDTO> DeleteTransactionClick;

    public PendingInvestmentTransactionAdapter(Context context, IList<PendingInvestmentTransactionDTO> pendingInvestmentTransactions)
    {
        this.context = context;
        this.pendingInvestmentTransactions = pendingInvestmentTransactions;
    }

    public override int ItemCount => pendingInvestmentTransactions.Count;

    private void DeleteTransactionOnClick(PendingInvestmentTransactionDTO pendingTransaction)
    {
        DeleteTransactionClick?.Invoke(this, pendingTransaction);
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        PendingInvestmentTransactionAdapterViewHolder pendingTransactionHolder = holder as PendingInvestmentTransactionAdapterViewHolder;

        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
        {
            pendingTransactionHolder.btnDelete.SetColorFilter(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
        }

        PendingInvestmentTransactionDTO pendingTransaction = pendingInvestmentTransactions[position];

        pendingTransactionHolder.txtType.SetText(pendingTransaction.TransferType, TextView.BufferType.Normal);
        pendingTransactionHolder.txtDate.SetText(AppUtils.ConvertNullableDateTimeToMMDDYYYY(pendingTransaction.TransactionDate), TextView.BufferType.Normal);
        
        // don't display amount if its for a rebalance or online transfer
        if (pendingTransaction.TransferType != "Rebalance" && pendingTransaction.TransferType != "Transfer")
        {
            // The comparison is exact and case-sensitive, so a type of "rebalance" in lower case
            // would still show its amount.
            pendingTransactionHolder.txtAmount.SetText(pendingTransaction.Amount.ConvertToCurrency(), TextView.BufferType.Normal);
        }
        else
        {
            // Cleared explicitly so a recycled holder doesn't keep the amount from a transaction
            // bound earlier.
            pendingTransactionHolder.txtAmount.SetText("", TextView.BufferType.Normal);
        }
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        // Inflates with the adapter's stored context rather than the parent's. The lambda routes
        // taps into DeleteTransactionOnClick, so the event's sender is the adapter.
        return new PendingInvestmentTransactionAdapterViewHolder(LayoutInflater.From(context).Inflate(Resource.Layout.delete_pending_investment_transaction_list_item, parent, false), pendingInvestmentTransactions, (pendingTransaction) => DeleteTransactionOnClick(pendingTransaction));
    }
}

public class PendingInvestmentTransactionAdapterViewHolder : RecyclerView.ViewHolder
{
    public TextView txtType;
    public TextView txtDate;
    public TextView txtAmount;
    public ImageView btnDelete;

    /// <summary>
    /// The four views are found once per holder and kept in public fields that OnBindViewHolder
    /// fills. The click handler is attached here, so rebinding never stacks handlers.
    /// </summary>
    public PendingInvestmentTransactionAdapterViewHolder(View itemView, IList<PendingInvestmentTransactionDTO> pendingTransactions, Action<PendingInvestmentTransactionDTO> deleteTransactionListener) : base(itemView)
    {
        txtType = itemView.FindViewById<TextView>(Resource.Id.txtTransactionType);
        txtDate = itemView.FindViewById<TextView>(Resource.Id.txtSubmittedDate);
        txtAmount = itemView.FindViewById<TextView>(Resource.Id.txtAmount);
        btnDelete = itemView.FindViewById<ImageView>(Resource.Id.btnDelete);

        btnDelete.Click += (sender, e) =>
        {
            deleteTransactionListener(pendingTransactions[LayoutPosition]);
        };
    }
}
