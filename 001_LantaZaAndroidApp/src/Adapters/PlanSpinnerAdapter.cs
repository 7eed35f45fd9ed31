/*
 * Supplies the rows of a plan-year dropdown from a list of BenefitDTO items, with one row per item
 * and no placeholder row. GetView reuses a recycled row when its Tag holds a
 * PlanYearSpinnerAdapterViewHolder. Otherwise it inflates benefits_title_dropdown and caches the
 * row's TextView in a new holder. The row's label then depends on the item's PlanStructureID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.AndroidApp.Src.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class PlanYearSpinnerAdapter : BaseAdapter<BenefitDTO>
    {
        private Context context;
        private List<BenefitDTO> benefitsList;
        public PlanYearSpinnerAdapter(Context context, List<BenefitDTO> benefits)
        {
            this.context = context;
            this.benefitsList = benefits;
        }

        public override int Count {
            get {
                return benefitsList.Count;
            }
        }

        public override BenefitDTO this[int position]{
            get{
                return benefitsList[position];
            }
        }

        /// <summary>
        /// Replaces the backing list with a ToList copy, so later changes to the caller's list do
        /// not reach the adapter until UpdateList is called again.
        /// </summary>
        public void UpdateList(List<BenefitDTO> list)
        {
            benefitsList = list.ToList();
        }

        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            PlanYearSpinnerAdapterViewHolder holder = null;
            if (view != null)
                holder = view.Tag as PlanYearSpinnerAdapterViewHolder;

            // A missing or foreign Tag means this adapter never built the row, so a fresh layout
            // is inflated and tagged for reuse.
            if(holder == null)
            {
                holder = new PlanYearSpinnerAdapterViewHolder();
                var inflater = context.GetSystemService("layout_inflater") as LayoutInflater;
                view = inflater.Inflate(Resource.Layout.benefits_title_dropdown, null);
                holder.TxtView = view.FindViewById<TextView>(Resource.Id.title_textView);
                view.Tag = holder;
            }

            BenefitDTO item = benefitsList[position];
            // Structure 1 shows the start and end dates joined by " - ". Any other value shows
            // only the start year, so a plan starting in year N is labelled just N.
            if (item.PlanStructureID == 1)
            {
                holder.TxtView.SetText(AppUtils.ConvertNullableDateTimeToMMDDYYYY(item.PlanStartDate) + " - " + AppUtils.ConvertNullableDateTimeToMMDDYYYY(item.PlanEndDate), TextView.BufferType.Normal);
            }
            else 
            {
                // PlanStartDate must hold a value here, because Value throws
                // InvalidOperationException on an empty nullable.
                var planStartDate = item.PlanStartDate.Value;
                holder.TxtView.SetText(planStartDate.Year.ToString(), TextView.BufferType.Normal);
            }
            return view;
        }

    }

    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored in View.Tag, which only accepts Java
    /// objects.
    /// </summary>
    class PlanYearSpinnerAdapterViewHolder : Java.Lang.Object
    {
        public TextView TxtView { get; set; }
    }
}
