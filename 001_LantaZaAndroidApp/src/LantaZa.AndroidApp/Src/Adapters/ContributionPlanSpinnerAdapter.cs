/*
 * Feeds participant-initiated contribution plans to a spinner, showing each one as "PlanCode -
 * PlanName". Only GetView is overridden, so BaseAdapter's default drop-down uses the same row.
 * Rows are recycled through a holder kept in the view's Tag. The plan list lives in a static
 * field, so every instance reads the list given to the most recently constructed adapter.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using LantaZa.Business.Utilities;
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Java.Lang;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class ContributionPlanSpinnerAdapter : BaseAdapter<ParticipantInitiatedContributionPlanDTO>
    {
        Context context;
        /// <summary>
        /// Static and public: shared by all instances and readable without an adapter.
        /// </summary>
        public static IList<ParticipantInitiatedContributionPlanDTO> plans;

        public ContributionPlanSpinnerAdapter(Context context, IList<ParticipantInitiatedContributionPlanDTO> planList)
        {
            this.context = context;
            plans = planList;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override int Count
        {
            get { return plans.Count; }
        }

        public override ParticipantInitiatedContributionPlanDTO this[int position]
        {
            get { return plans[position]; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View v = convertView;

            ContributionPlanSpinnerAdapterViewHolder holder = null;

            // A recycled view is reused only when its Tag holds this holder type. Otherwise a
            // fresh row is inflated below.
            if (v != null)
            {
                holder = v.Tag as ContributionPlanSpinnerAdapterViewHolder;
            }

            if (holder == null)
            {
                holder = new ContributionPlanSpinnerAdapterViewHolder();
                // JavaCast is used because GetSystemService returns a Java object wrapper, which a
                // plain C# cast does not convert.
                var inflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
                v = inflater.Inflate(Resource.Layout.contributionplanspinneritem, null);
                holder.TxtView = v.FindViewById<TextView>(Resource.Id.txt_planname);
                v.Tag = holder;
            }

            var plan = plans[position];

            // For example, PlanCode "HSA" and PlanName "Health Savings" produce "HSA - Health
            // Savings".
            holder.TxtView.Text = plan.PlanCode + " - " + plan.PlanName;

            return v;
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored in View.Tag.
    /// </summary>
    internal class ContributionPlanSpinnerAdapterViewHolder : Java.Lang.Object
    {
        public TextView TxtView { get; set; }
    }
}
