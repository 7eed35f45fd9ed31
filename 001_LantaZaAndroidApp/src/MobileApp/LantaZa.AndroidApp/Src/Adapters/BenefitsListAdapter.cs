/*
 * Shows the user's benefit plans as RecyclerView cards with name, balance and a date line. A tap
 * raises ItemClick with the tapped plan's PlanID. When custom colours are active, both the balance
 * text and the card background's rounded layer use the login IconColor. Each holder receives the
 * list and the OnClick callback at creation, and resolves the plan from its layout position at tap
 * time.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.AndroidApp.Src.Utilities;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Graphics;

namespace LantaZa.AndroidApp.Src.Adapters
{
    public class BenefitsListAdapter : RecyclerView.Adapter
    {
        private IList<PlanDTO> benefitList;
        /// <summary>
        /// Carries the tapped plan's PlanID, not its position or the DTO.
        /// </summary>
        public event EventHandler<long> ItemClick;

        public BenefitsListAdapter(IList<PlanDTO> planlist)
        {
            benefitList = planlist;
        }

        /// <summary>
        /// Given to each holder as its tap callback. With no subscribers, a tap does nothing.
        /// </summary>
        private void OnClick(long planId)
        {
            ItemClick?.Invoke(this, planId);
        }

        public override int ItemCount
        {
            get
            {
                return benefitList.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PlanDTO item = benefitList[position];
            var viewholder = holder as BenefitsListAdapterViewHolder;
            TextView txt_planname = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_planname);
            TextView txt_planbalance = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_planbalance);
            TextView txt_titlebalance = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_titlebalance);
            TextView txt_plandate = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_plandate);

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                txt_planbalance.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }

            // The name is trimmed so padded values display flush.
            txt_planname.Text = item.PlanName.ToString().Trim();
            txt_planbalance.Text = AppUtils.ConvertToCurrency(item.Balance);
            txt_titlebalance.Text = "Balance";

            // PlanStructureID 1 shows a start-to-end plan year, and 2 shows a single effective
            // date. Any other value leaves txt_plandate's text as it was.
            if (item.PlanStructureID == 1)
            {
                txt_plandate.Text = "Plan Year : " + AppUtils.ConvertDateTimeToString(item.StartDate) + " - " + AppUtils.ConvertDateTimeToString(item.EndDate);
            }
            else if (item.PlanStructureID == 2)
            {
                txt_plandate.Text = "Plan Effective Date : " + AppUtils.ConvertDateTimeToString(item.EffectiveDate);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.benefitslistitem, parent, false);

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // The row background must be a LayerDrawable with a GradientDrawable layer whose
                // id is roundedColordrawable. Only that layer is recoloured, and the drawable is
                // then assigned back to the row.
                LayerDrawable drawable = (LayerDrawable)itemView.Background;
                GradientDrawable shape = (GradientDrawable)drawable.FindDrawableByLayerId(Resource.Id.roundedColordrawable);
                shape.SetColor((int)Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemView.Background = drawable;
            }

            return new BenefitsListAdapterViewHolder(itemView, OnClick, benefitList);
        }
    }


    public class BenefitsListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        public BenefitsListAdapterViewHolder(LinearLayout view, Action<long> listener, IList<PlanDTO> benefitList) : base(view)
        {
            ItemViewLayout = view;
            // LayoutPosition is read when tapped, so the PlanID comes from the item the row shows
            // now.
            view.Click += (sender, e) => listener(benefitList[base.LayoutPosition].PlanID);
        }
    }
}
