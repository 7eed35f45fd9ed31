/*
 * Lists the coverages elected in the fourth step of coverage election. Each row shows benefit
 * name, tier, dependents and currency-formatted cost. The list is held in a static field, so every
 * constructor call replaces the list all instances read. Rows are created as
 * ReviewElectedCoveragesListAdapterViewHolder wrapping the inflated LinearLayout, and each bind
 * looks up the four TextViews again through its ItemViewLayout.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class CoverageElectionStepFourListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Static and public: shared across instances and reachable without an adapter.
        /// </summary>
        public static IList<ElectedCoverageDTO> electedCoverages;

        public CoverageElectionStepFourListAdapter(IList<ElectedCoverageDTO> items)
        {
            electedCoverages = items;
        }

        public override int ItemCount
        {
            get
            {
                return electedCoverages.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ElectedCoverageDTO item = electedCoverages[position];
            var viewholder = holder as ReviewElectedCoveragesListAdapterViewHolder;
            // The TextViews are found on every bind instead of being cached, so the row layout
            // must contain all four ids.
            TextView txt_planname = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_planname);
            TextView txt_plantier = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_plantier);
            TextView txt_plandependents = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_plandependents);
            TextView txt_plancost = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_plancost);

            txt_planname.Text = item.BenefitName;
            txt_plantier.Text = item.Tier;
            txt_plandependents.Text = item.Dependents;
            // Cost is formatted by AppUtils.ConvertToCurrency.
            txt_plancost.Text = AppUtils.ConvertToCurrency(item.Cost);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The cast requires the layout's root element to be a LinearLayout. Any other root
            // throws InvalidCastException.
            View itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.takeelectchangereviewplanlistitem, parent, false);
            ReviewElectedCoveragesListAdapterViewHolder vh = new ReviewElectedCoveragesListAdapterViewHolder((LinearLayout)itemView);
            return vh;
        }
    }

    internal class ElectedCoveragesListAdapterViewHolder : RecyclerView.ViewHolder
    {

        /// <summary>
        /// The row root, exposed so binding can look up child views by id.
        /// </summary>
        public LinearLayout ItemViewLayout { get; set; }

        public ElectedCoveragesListAdapterViewHolder(LinearLayout view) : base(view)
        {
            ItemViewLayout = view;
        }
    }
}
