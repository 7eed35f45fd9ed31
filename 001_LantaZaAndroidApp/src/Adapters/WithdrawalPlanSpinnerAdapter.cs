/*
 * Feeds a plan-choice spinner whose first row is a fixed " Select a plan " prompt, followed by one
 * row per WithdrawalPlanDTO. Count, the indexer and GetView all shift positions by one to make
 * room for that prompt. Rows are reused through a PlanSpinnerAdapterViewHolder kept in the view's
 * Tag.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using LantaZa.AndroidApp;
using LantaZa.Business.Models;
using System;
using System.Collections.Generic;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class WithdrawalPlanSpinnerAdapter : BaseAdapter<WithdrawalPlanDTO>
    {
        private Context context;
        private List<WithdrawalPlanDTO> withdrawalPlanList;

        public WithdrawalPlanSpinnerAdapter(Context context, List<WithdrawalPlanDTO> withdrawalPlanList)
        {
            this.context = context;
            this.withdrawalPlanList = withdrawalPlanList;
        }

        /// <summary>
        /// Position 0 is the prompt and yields null, so callers must treat a null selection as no
        /// plan chosen. With three plans, position 2 returns withdrawalPlanList[1].
        /// </summary>
        public override WithdrawalPlanDTO this[int position] {
            get {
                if (position == 0)
                {
                    return null;
                }
                else
                {
                    return withdrawalPlanList[position - 1];
                }
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            PlanSpinnerAdapterViewHolder holder = null;
            if (view != null)
                holder = view.Tag as PlanSpinnerAdapterViewHolder;

            if (holder == null)
            {
                holder = new PlanSpinnerAdapterViewHolder();
                var inflater = context.GetSystemService("layout_inflater") as LayoutInflater;
                view = inflater.Inflate(Resource.Layout.plan_list_item, null);
                holder.TxtView = view.FindViewById<TextView>(Resource.Id.planTitleText);
                view.Tag = holder;
            }

            if (position == 0)
            {
                holder.TxtView.Text = " Select a plan ";
            }
            else
            {
                var item = withdrawalPlanList[position-1];

                // Rows read as code, hyphen, name, with both parts trimmed, so code "A1" and name
                // " Dental " give "A1-Dental". PlanName and PlanCode must be non-null.
                var planName = item.PlanName.Trim();
                var planCode = item.PlanCode.Trim();
                var planTitle = planCode.ToString() + "-" + planName;

                holder.TxtView.Text = planTitle;
            }
           

            return view;
        }

        public override int Count 
        {
            get
            {
                // Adds one row for the prompt, so an empty plan list still gives a Count of 1.
                return withdrawalPlanList.Count + 1;
            }
        }

    }

    /// <summary>
    /// Derives from Java.Lang.Object because it is stored in View.Tag, which takes Java objects.
    /// </summary>
    class PlanSpinnerAdapterViewHolder : Java.Lang.Object
    {
        public TextView TxtView { get; set; }
    }
}
