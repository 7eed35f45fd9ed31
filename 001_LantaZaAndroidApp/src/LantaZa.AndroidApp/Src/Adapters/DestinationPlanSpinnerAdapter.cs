/*
 * Binds destination plans to a spinner, where each row shows the plan type, the plan name and,
 * when both dates are present, a bracketed date range. The plan list lives in a static field that
 * the constructor sets and UpdateList replaces. The indexer, Count and GetView all read whichever
 * list was assigned last, across every instance of the adapter. GetView reuses a recycled row when
 * its Tag holds the view holder; otherwise it inflates custom_spinner_item0 and caches the row's
 * text view in a new holder.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class DestinationPlanSpinnerAdapter : BaseAdapter<DestinationPlanDTO>
    {
        Context context;
        /// <summary>
        /// Static, so every instance shares it; a constructor call or UpdateList on any instance
        /// replaces the list that all of them read.
        /// </summary>
        public static IList<DestinationPlanDTO> destinantionPlans;

        public DestinationPlanSpinnerAdapter(Context context, IList<DestinationPlanDTO> planList)
        {
            this.context = context;
            destinantionPlans = planList;
        }

        public override DestinationPlanDTO this[int position]
        {
            get { return destinantionPlans[position]; }
        }

        public void UpdateList(IList<DestinationPlanDTO> list)
        {
            // ToList builds a new list, so later additions or removals in the caller's collection
            // don't change what the adapter shows; the items themselves are shared.
            destinantionPlans = list.ToList();
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the id, so an id stays tied to an item only while the list
            // order stays the same.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View destinationPlanView = convertView;
            DestinationPlanSpinnerAdapterViewHolder holder = null;

            if (destinationPlanView != null)
                holder = destinationPlanView.Tag as DestinationPlanSpinnerAdapterViewHolder;

            // A null holder covers both a first call with no view and a recycled view whose Tag
            // isn't this holder type; either way a fresh row is inflated.
            if (holder == null)
            {
                holder = new DestinationPlanSpinnerAdapterViewHolder();
                var inflater = context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;

                destinationPlanView = inflater.Inflate(Resource.Layout.custom_spinner_item0, null);

                holder.TxtView = destinationPlanView.FindViewById<TextView>(Resource.Id.txtview);

                //cache the view holder
                destinationPlanView.Tag = holder;
            }

            //Populate data 
            var destinationPlanItem = destinantionPlans[position];

            string tempStartDate = AppUtils.ConvertNullableDateTimeToMMDDYYYY(destinationPlanItem.PlanStartDate);
            string tempEndDate = AppUtils.ConvertNullableDateTimeToMMDDYYYY(destinationPlanItem.PlanEndDate);

            // Used when either date formats to an empty string; type T and name N with no end date
            // show "T - N - ".
            string dates = " - ";
            if (!tempStartDate.Equals(string.Empty) && !tempEndDate.Equals(string.Empty))
            {
                // With start S and end E this gives " [S to E]", so the full text reads "T - N [S
                // to E]".
                dates = " [" + tempStartDate  + " to " + tempEndDate + "]";
            }

            holder.TxtView.Text = destinationPlanItem.PlanType + " - " + destinationPlanItem.PlanName + dates;

            return destinationPlanView;
        }

        public override int Count
        {
            // LINQ Count() on an IList reads its Count property rather than enumerating the items.
            get { return destinantionPlans.Count(); }
        }
    }

    internal class DestinationPlanSpinnerAdapterViewHolder : Java.Lang.Object
    {
        public TextView TxtView { get; set; }

    }
}
