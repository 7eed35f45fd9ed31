/*
 * Shows a list of alerts, one row per alert, with a background that marks unacknowledged ones and
 * a single status line whose date, title and suffix depend on the alert type. The adapter and each
 * view holder share the current alert list: the holder resolves a tap by looking up its layout
 * position in that list and passes the alert to the adapter's ItemClick event. UpdateList replaces
 * the list and refreshes the view, and each bind copies the current list into the holder so taps
 * stay in step with it.
 */
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Content;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Utilities;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class AlertsListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Current alerts, replaced by UpdateList and read by index in binding and in the holders'
        /// click lookups.
        /// </summary>
        public IList<AlertDTO> alertsList;
        private Context context;

        public event EventHandler<AlertDTO> ItemClick;

        public AlertsListAdapter(IList<AlertDTO> alertsList, Context context)
        {
            this.alertsList = alertsList;
            this.context = context;
        }

        private void OnClick(AlertDTO item)
        {
            ItemClick?.Invoke(this, item);
        }

        /// <summary>
        /// Replaces the list and calls NotifyDataSetChanged so every visible row is rebound against
        /// the new data.
        /// </summary>
        public void UpdateList(IList<AlertDTO> list)
        {
            alertsList = list;
            NotifyDataSetChanged();
        }

        public override int ItemCount => alertsList.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            AlertDTO alert = alertsList[position];
            AlertsListAdapterViewHolder view = holder as AlertsListAdapterViewHolder;
            // A holder created before an UpdateList still holds the old list; copying the list in
            // on bind keeps its click lookup on the list now displayed.
            view.AlertsList = alertsList;
            TextView txtDate = view.ItemViewLayout.FindViewById<TextView>(Resource.Id.txtAlertDate);
            TextView txtStatus = view.ItemViewLayout.FindViewById<TextView>(Resource.Id.txtAlertStatus);
            LinearLayout lytReceiptType = view.ItemViewLayout.FindViewById<LinearLayout>(Resource.Id.lytReceiptType);

            string date = AppUtils.ConvertNullableDateTimeToMMDDYYYY(alert.MessageStartDate);
            string status = "";
            string title = alert.MessageTitle;

            // Hidden by default on each bind, since a recycled row may have shown it for a receipt
            // or repayment alert.
            lytReceiptType.Visibility = ViewStates.Gone;
            // Unacknowledged alerts get the ripple background, multiplied by a 0.5-tinted icon
            // color when theming is active; acknowledged ones get the plain list-row background.
            if (!alert.IsAcknowledged)
            {
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    Drawable background =  context.GetDrawable(Resource.Drawable.bg_ripple);
                    background.SetColorFilter(
                        AndroidUtils.TintAndParseColor(Singleton.Instance.LoginDetails.IconColor, 0.5),
                        PorterDuff.Mode.Multiply);
                    view.ItemViewLayout.Background = background;
                }
                else
                {
                    view.ItemViewLayout.Background = context.GetDrawable(Resource.Drawable.bg_ripple);
                }
            }
            else
            {
                view.ItemViewLayout.Background = context.GetDrawable(Resource.Drawable.bg_list_row);
            }

            // Type overrides: receipt requests use the claim received date and ineligible expenses
            // the transaction date, both showing the receipt layout; debit card alerts use the
            // transaction date and the transaction status as title with no suffix.
            if (alert.AlertType == Business.AppConstants.AppEnums.MobileAlertType.RequestReceipt)
            {
                lytReceiptType.Visibility = ViewStates.Visible;
                date = AppUtils.ConvertNullableDateTimeToMMDDYYYY(alert.ClaimReceivedDate);
                status = "Receipt Required";
                title = "Online Claim";
            }

            if (alert.AlertType == Business.AppConstants.AppEnums.MobileAlertType.IneligibleExpense)
            {
                lytReceiptType.Visibility = ViewStates.Visible;
                date = AppUtils.ConvertNullableDateTimeToMMDDYYYY(alert.TransactionDate);
                status = "Repayment Required";
                title = "Ineligible Expense";
            }

            if (alert.AlertType == Business.AppConstants.AppEnums.MobileAlertType.DebitCardAlert)
            {
                date = AppUtils.ConvertNullableDateTimeToMMDDYYYY(alert.TransactionDate);
                status = "";
                title = alert.TransactionStatus;
            }

            txtDate.Text = date;
            // An empty status shows the title alone; otherwise title and status are joined, so a
            // receipt request reads Online Claim - Receipt Required.
            txtStatus.Text = string.IsNullOrEmpty(status) ? title : title + " - " + status;
        }

        /// <summary>
        /// Rows are inflated as a LinearLayout, the type the view holder takes; the holder receives
        /// OnClick and the list as it is at creation.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            var itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(
                Resource.Layout.item_alert_entry, parent, false);

            return new AlertsListAdapterViewHolder(itemView, OnClick, alertsList);
        }
    }

    public class AlertsListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        internal IList<AlertDTO> AlertsList { get; set; }

        public AlertsListAdapterViewHolder(LinearLayout view, Action<AlertDTO> listener, IList<AlertDTO> alertsList) : base(view)
        {
            ItemViewLayout = view;
            AlertsList = alertsList;
            // LayoutPosition is read when the tap happens, not when the holder is built, so the
            // alert looked up is the one at the row's current position in AlertsList.
            ItemViewLayout.Click += (sender, e) => listener(AlertsList[base.LayoutPosition]);
        }
    }
}
