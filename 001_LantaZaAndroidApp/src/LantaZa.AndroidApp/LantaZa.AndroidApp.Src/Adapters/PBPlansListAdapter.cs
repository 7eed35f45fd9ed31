/*
 * Shows one RecyclerView row per PBPlanDTO with the plan name, the balance as currency and a fixed
 * Current Due label, and raises ItemClick with the tapped plan. A login with a customization
 * element id above zero tints the balance text and the circle layer of each row's background with
 * its IconColor. Each holder keeps the list passed at creation and looks entries up by
 * LayoutPosition when tapped.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using System;
using System.Collections.Generic;

namespace LantaZa.AndroidApp.Src.Adapters
{
     class PBPlansListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Public field read by position in bind and handed to every holder.
        /// </summary>
        public List<PBPlanDTO> planList;
     
        private readonly Context context;

        public event EventHandler<PBPlanDTO> ItemClick;

        public PBPlansListAdapter(List<PBPlanDTO> planlist, Context context)
        {
            planList = planlist;
            this.context = context;

        }

        public override int ItemCount => planList.Count;
        void OnClick(PBPlanDTO planItem)
        {
            ItemClick?.Invoke(this, planItem);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PBPlanDTO myPlan = planList[position];

            PBPlansListAdapterViewHolder itemHolder = holder as PBPlansListAdapterViewHolder;

            TextView txtPlanName = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtPlanName);
            TextView txtBalance = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtBalance);
            TextView txtCurrentDue = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtCurrentDueLbl);

            // Tinting happens on every bind before the text is set, and the color string is parsed
            // each time.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                txtBalance.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
            // The name is trimmed, so padding in the data does not show.
            txtPlanName.Text = myPlan.PlanName.ToString().Trim();
            txtBalance.Text = AppUtils.ConvertToCurrency(myPlan.Balance);
            // The label is constant and does not come from the plan.
            txtCurrentDue.Text = "Current Due";
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.pbPlansListRow, parent, false);
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // Only the circleShape layer of the layered background takes the custom color.
                LayerDrawable background = (LayerDrawable)itemView.Background;
                Android.Graphics.Drawables.GradientDrawable circle = (Android.Graphics.Drawables.GradientDrawable)background.FindDrawableByLayerId(Resource.Id.circleShape);
                circle.SetColor((int)Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemView.Background = background;
            }
            return new PBPlansListAdapterViewHolder(itemView, OnClick, planList);
        }
    }

    public class PBPlansListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        public PBPlansListAdapterViewHolder(LinearLayout view, Action<PBPlanDTO> listener, List<PBPlanDTO> planList) : base(view)
        {
            ItemViewLayout = view;

            // LayoutPosition is read at tap time, so a recycled holder reports the plan it now
            // shows.
            view.Click += (object sender, EventArgs e) => { listener(planList[LayoutPosition]); };
        }
    }
}
