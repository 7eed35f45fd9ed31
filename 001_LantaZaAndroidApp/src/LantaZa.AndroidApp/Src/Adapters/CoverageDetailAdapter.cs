/*
 * Renders coverage details in a RecyclerView: plan type and name, status and tier, billing
 * schedule, dates and amounts due, and a View Events link. Each bind reads the coverage at its
 * position and formats dates through AppUtils, showing "N/A" when the result is empty. It also
 * replaces the link's click handler, so the row raises ViewEventsClick for the coverage it
 * currently shows. UpdateList swaps the backing list and GetCoverages returns it. A Java exception
 * during binding is written to the Android log and to the app's local exception log under the
 * CoverageDetail page id instead of propagating.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using Java.Lang;
using Android.Views.InputMethods;

namespace LantaZa.AndroidApp.Src.Adapters
{
    public class CoverageDetailAdapter : RecyclerView.Adapter
    {
        Context context;
        IList<PBCoverageDetailsDTO> coverageList;
        /// <summary>
        /// Log tag used by the bind error handler.
        /// </summary>
        const string Tag = "***LantaZa.CoverageDetailActivity***";

        /// <summary>
        /// Raised with the coverage of the row whose View Events link was tapped.
        /// </summary>
        public event EventHandler<PBCoverageDetailsDTO> ViewEventsClick;

        public CoverageDetailAdapter(Context context, IList<PBCoverageDetailsDTO> coverageList)
        {
            this.context = context;
            this.coverageList = coverageList;
        }

        void ViewEventsOnClick(PBCoverageDetailsDTO coverage)
        {
            ViewEventsClick?.Invoke(this, coverage);
        }

        public override int ItemCount
        {
            get { return coverageList.Count; }
        }

        /// <summary>
        /// Only replaces the list reference. The RecyclerView redraws only after the caller
        /// notifies the adapter, for example with NotifyDataSetChanged.
        /// </summary>
        public void UpdateList(IList<PBCoverageDetailsDTO> coverageList)
        {
            this.coverageList = coverageList;
        }
        public IList<PBCoverageDetailsDTO> GetCoverages()
        {
            return coverageList;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            CoverageDetailViewHolder coverageViewHolder = holder as CoverageDetailViewHolder;
            // This lookup sits outside the try, so an invalid position is not handled by the catch
            // below.
            PBCoverageDetailsDTO coverage = coverageList[position];

            try
            {
                // Custom colours apply only when MobileCustomizableElementID is above zero. The
                // icon and title share IconColor, and the link uses TextLinkColor.
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    string iconColor = Singleton.Instance.LoginDetails.IconColor;
                    coverageViewHolder.imgCoverageIcon.SetColorFilter(Color.ParseColor(iconColor));
                    coverageViewHolder.txtCoverageDetailsTitle.SetTextColor(Color.ParseColor(iconColor));
                    coverageViewHolder.txtViewEvents.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor));
                }

                coverageViewHolder.txtCoverageDetailsTitle.Text = coverage.PlanType + " - " + coverage.PlanName;
                coverageViewHolder.txtCoverageStatus.Text = coverage.Status + " | " + coverage.Tier_Level;
                coverageViewHolder.txtBillingSchedule.Text = coverage.BillingScheduleVerbiage;
                // The converter runs twice, once to test for an empty string and once for the
                // text. An empty result shows "N/A". The three dates below follow the same
                // pattern.
                coverageViewHolder.txtStartDate.Text = (AppUtils.ConvertNullableDateTimeToMMDDYYYY(coverage.StartDate).Equals(string.Empty) ? "N/A" : AppUtils.ConvertNullableDateTimeToMMDDYYYY(coverage.StartDate));
                coverageViewHolder.txtExpirationDate.Text = (AppUtils.ConvertNullableDateTimeToMMDDYYYY(coverage.ExpirationDate).Equals(string.Empty) ? "N/A" : AppUtils.ConvertNullableDateTimeToMMDDYYYY(coverage.ExpirationDate));
                coverageViewHolder.txtCurrentDueDate.Text = (AppUtils.ConvertNullableDateTimeToMMDDYYYY(coverage.CurrentDueDate).Equals(string.Empty) ? "N/A" : AppUtils.ConvertNullableDateTimeToMMDDYYYY(coverage.CurrentDueDate));
                coverageViewHolder.txtCurrentAmountDue.Text = AppUtils.ConvertToCurrency(coverage.CurrentAmountDue);
                coverageViewHolder.txtNextDueDate.Text = (AppUtils.ConvertNullableDateTimeToMMDDYYYY(coverage.NextDueDate).Equals(string.Empty) ? "N/A" : AppUtils.ConvertNullableDateTimeToMMDDYYYY(coverage.NextDueDate));
                coverageViewHolder.txtNextAmountDue.Text = AppUtils.ConvertToCurrency(coverage.NextAmountDue);
                // The paid-through date uses ConvertDateTimeToString instead of the nullable
                // converter, but keeps the same empty-means-"N/A" rule.
                coverageViewHolder.txtPaidThroughDate.Text = (AppUtils.ConvertDateTimeToString(coverage.PaidThroughDate).Equals(string.Empty) ? "N/A" : AppUtils.ConvertDateTimeToString(coverage.PaidThroughDate));
                // The handler from the previous bind is detached first. Otherwise a recycled row
                // would pile up handlers, and one tap would raise the event once for every
                // coverage the row had shown.
                if (coverageViewHolder.viewEventsHandler != null)
                {
                    coverageViewHolder.txtViewEvents.Click -= coverageViewHolder.viewEventsHandler;
                }
                // The lambda captures this bind's coverage object, so the event carries exactly
                // the item bound here.
                coverageViewHolder.viewEventsHandler = (sender, e) =>
                {
                    ViewEventsOnClick(coverage);
                };
                coverageViewHolder.txtViewEvents.Click += coverageViewHolder.viewEventsHandler;
            }
            catch (Java.Lang.Exception exc)
            {
                // Only Java.Lang.Exception reaches this handler. Other exceptions from the block
                // propagate.
                Android.Util.Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(context, exc, (int)Business.AppConstants.AppEnums.PageId.CoverageDetail);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflating with the parent but attachToRoot false applies the RecyclerView's layout
            // params without adding the view; the RecyclerView adds it itself.
            View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.coveragedetailitem, parent, false);
            return new CoverageDetailViewHolder(itemView);
        }
    }

    public class CoverageDetailViewHolder : RecyclerView.ViewHolder
    {
        public ImageView imgCoverageIcon;
        public TextView txtCoverageDetailsTitle;
        public TextView txtCoverageStatus;
        public TextView txtStartDate;
        public TextView txtExpirationDate;
        public TextView txtCurrentDueDate;
        public TextView txtCurrentAmountDue;
        public TextView txtBillingSchedule;
        public TextView txtNextDueDate;
        public TextView txtNextAmountDue;
        public TextView txtPaidThroughDate;
        public TextView txtViewEvents;
        /// <summary>
        /// Remembers the handler attached to txtViewEvents, so the next bind can detach it.
        /// </summary>
        public EventHandler viewEventsHandler;

        public CoverageDetailViewHolder(View itemView) : base(itemView)
        {

            imgCoverageIcon = itemView.FindViewById<ImageView>(Resource.Id.img_icon);
            txtCoverageDetailsTitle = itemView.FindViewById<TextView>(Resource.Id.txt_coveragedetailtitle);
            txtCoverageStatus = itemView.FindViewById<TextView>(Resource.Id.txt_status);
            txtStartDate = itemView.FindViewById<TextView>(Resource.Id.txt_startdate);
            txtExpirationDate = itemView.FindViewById<TextView>(Resource.Id.txt_expirationdate);
            txtCurrentDueDate = itemView.FindViewById<TextView>(Resource.Id.txt_currentduedate);
            txtCurrentAmountDue = itemView.FindViewById<TextView>(Resource.Id.txt_currentamountdue);
            txtBillingSchedule = itemView.FindViewById<TextView>(Resource.Id.txt_billingschedule);
            txtNextDueDate = itemView.FindViewById<TextView>(Resource.Id.txt_nextduedate);
            txtNextAmountDue = itemView.FindViewById<TextView>(Resource.Id.txt_nextamountdue);
            txtPaidThroughDate = itemView.FindViewById<TextView>(Resource.Id.txt_paidthroudate);
            txtViewEvents = itemView.FindViewById<TextView>(Resource.Id.txt_viewevents);
        }
    }
}
