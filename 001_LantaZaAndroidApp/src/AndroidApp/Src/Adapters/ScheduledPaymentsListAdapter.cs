/*
 * Shows scheduled payments as RecyclerView rows with the effective date, payment method and bank
 * account. Payments with a positive ID also show the amount, service fee and their total. The list
 * is a static field shared by all instances and read by each holder's delete-button handler, which
 * passes the tapped payment to ItemClick through OnClick. When the login's
 * MobileCustomizableElementID is above zero, the labels, delete icon, fee and total rows, and the
 * card outline take colors from IconColor. UpdateList replaces the static list with a fresh copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters;
class ScheduledPaymentsListAdapter : RecyclerView.Adapter
{
    Context context;

    /// <summary>
    /// Static so that ScheduledPaymentsListAdapterViewHolder can read it on a delete tap. Any new
    /// adapter or UpdateList call changes it for every instance.
    /// </summary>
    public static IList<ScheduledPBPaymentDTO> scheduledPaymentsList;

    public event EventHandler<ScheduledPBPaymentDTO> ItemClick;

    public ScheduledPaymentsListAdapter(Context context, IList<ScheduledPBPaymentDTO> scheduledPayments)
    {
        this.context = context;
        scheduledPaymentsList = scheduledPayments;
    }

    public override int ItemCount => scheduledPaymentsList.Count;

    private void OnClick(ScheduledPBPaymentDTO item)
    {
        ItemClick?.Invoke(this, item);
    }

    /// <summary>
    /// ToList builds a new List, so later edits to the caller's list don't reach the adapter. This
    /// method raises no change notification itself, so rows already drawn keep their content until
    /// the RecyclerView is told to refresh.
    /// </summary>
    public void UpdateList(IList<ScheduledPBPaymentDTO> list)
    {
        scheduledPaymentsList = list.ToList<ScheduledPBPaymentDTO>();
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        ScheduledPBPaymentDTO selectedItem = scheduledPaymentsList[position];

        // We get the reference to the holder in case we did not set the convertView in the OnCreateViewHolder
        ScheduledPaymentsListAdapterViewHolder view = holder as ScheduledPaymentsListAdapterViewHolder;

        // Define the properties of the view that we are interested in
        TextView effectiveDate = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.effectiveDateTextView);
        TextView paymentMethod = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.paymentMethodTextView);
        TextView bankAccount = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.bankAccountTextView);
        TextView paymentAmount = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.paymentAmountTextView);
        ImageView deleteButton = (ImageView)view.ItemViewLayout.FindViewById(Resource.Id.deletePaymentButton);
        TextView serviceFee = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.serviceFeeTextView);
        TextView totalPayment = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.totalPaymentTextView);
        TextView totalLabel = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.totalLabelTextView);
        LinearLayout mainLinearLayout = (LinearLayout)view.ItemViewLayout.FindViewById(Resource.Id.payment_list_item);
        LinearLayout paymentRow = (LinearLayout)view.ItemViewLayout.FindViewById(Resource.Id.paymentRow);
        LinearLayout serviceFeeRow = (LinearLayout)view.ItemViewLayout.FindViewById(Resource.Id.serviceFeeRow);
        LinearLayout totalAmountRow = (LinearLayout)view.ItemViewLayout.FindViewById(Resource.Id.totalAmountRow);

        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
        {
            effectiveDate.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            totalLabel.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            totalPayment.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            deleteButton.SetColorFilter(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            serviceFeeRow.SetBackgroundColor(AndroidUtils.TintAndParseColor(Singleton.Instance.LoginDetails.IconColor, 0.5));
            totalAmountRow.SetBackgroundColor(AndroidUtils.TintAndParseColor(Singleton.Instance.LoginDetails.IconColor, 0.5));
            // The cast requires the row's background to be a GradientDrawable, such as one defined
            // as a shape. Any other background type throws InvalidCastException here.
            GradientDrawable mainLinearDrawable = (GradientDrawable)mainLinearLayout.Background;
            // dp values are converted to pixels by screen density. At density 2.0 the stroke is 2
            // px and the corner radius 6 px. At 1.5 the int cast truncates the stroke to 1 px,
            // while the radius stays 4.5.
            mainLinearDrawable.SetStroke((int)(1 * context.Resources.DisplayMetrics.Density), Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            mainLinearDrawable.SetCornerRadius(3 * context.Resources.DisplayMetrics.Density);
            mainLinearLayout.Background = mainLinearDrawable;
        }


        // Entries without a positive PBPaymentID hide the amount row and blank all three texts, so
        // a recycled holder never keeps an earlier payment's figures. For example, an amount of
        // 250.00 with a fee of 1.50 shows a total of 251.50.
        if (selectedItem.PBPaymentID > 0)
        {
            paymentRow.Visibility = ViewStates.Visible;
            paymentAmount.Text = selectedItem.PaymentAmount.ConvertToCurrency();
            serviceFee.Text = selectedItem.ServiceFee.ConvertToCurrency();
            totalPayment.Text = (selectedItem.PaymentAmount + selectedItem.ServiceFee).ConvertToCurrency();
        }
        else
        {
            paymentRow.Visibility = ViewStates.Gone;
            paymentAmount.Text = "";
            serviceFee.Text = "";
            totalPayment.Text = "";
        }

        paymentMethod.Text = selectedItem.PaymentMethod;
        bankAccount.Text = selectedItem.BankAccount;
        // PaymentDate goes through AppUtils.ConvertDateTimeToString, so the date format is set
        // there rather than in this adapter.
        effectiveDate.Text = AppUtils.ConvertDateTimeToString(selectedItem.PaymentDate);
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemScheduledPayment, parent, false);
        return new ScheduledPaymentsListAdapterViewHolder(itemView, OnClick);
    }
}

class ScheduledPaymentsListAdapterViewHolder : RecyclerView.ViewHolder
{
    public LinearLayout ItemViewLayout { get; set; }
    /// <summary>
    /// Found once when the holder is created, and the click handler is attached in the same place.
    /// Each holder therefore has exactly one handler, however often it is rebound.
    /// </summary>
    public ImageView imgDeleteButton { get; set; }

    public ScheduledPaymentsListAdapterViewHolder(LinearLayout view, Action<ScheduledPBPaymentDTO> listener) : base(view)
    {
        ItemViewLayout = view;
        imgDeleteButton = ItemViewLayout.FindViewById<ImageView>(Resource.Id.deletePaymentButton);

        imgDeleteButton.Click += (sender, e) =>
        {
            // Indexes the static list by LayoutPosition at tap time, so a tap after UpdateList
            // reports the payment from the new list.
            listener(ScheduledPaymentsListAdapter.scheduledPaymentsList[LayoutPosition]);
        };
    }
}
