/*
 * Fills RecyclerView rows that review elected coverages, one row per entry. Each row shows the
 * benefit name, its tier names, its QBs and the total cost formatted as currency. The constructor
 * stores the entries in a static field, and each bind reads from it by position. The holder keeps
 * only the root LinearLayout, so the four text views are looked up again on every bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters;
class ReviewElectedCoveragesListAdapter : RecyclerView.Adapter
{
    /// <summary>
    /// Static, so constructing another adapter replaces the list that every instance binds from.
    /// </summary>
    public static IList<ReviewCoverageElectionDTO> electedItemsList;

    public ReviewElectedCoveragesListAdapter(IList<ReviewCoverageElectionDTO> items)
    {
        electedItemsList = items;
    }

    public override int ItemCount => electedItemsList.Count;

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        ReviewCoverageElectionDTO selectedItem = electedItemsList[position];

        // We get the reference to the holder in case we did not set the convertView in the OnCreateViewHolder
        ReviewElectedCoveragesListAdapterViewHolder view = holder as ReviewElectedCoveragesListAdapterViewHolder;

        // Define the properties of the view that we are interested in
        TextView coverageName = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.txtCoverageName);
        TextView coverageTier = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.TierText);
        TextView coverageQB = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.QBText);
        TextView coveragePremium = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.CostText);

        coverageName.Text = selectedItem.BenefitName;

        // An empty TierNames list leaves this blank. For example, ["Employee", "Spouse"] becomes
        // "Employee, Spouse".
        string tierlist = "";

        if (selectedItem.TierNames.Count == 1)
        {
            tierlist = selectedItem.TierNames[0];
        }
        else if (selectedItem.TierNames.Count > 1)
        {
            tierlist = string.Join(", ", selectedItem.TierNames.ToArray());
        }

        coverageTier.Text = tierlist.Trim();

        string qblist = "";

        if (selectedItem.QBs.Count == 1)
        {
            // Only a lone QB is trimmed on its own. With several QBs the entries are joined
            // untrimmed and only the outer Trim below applies, so [" A", "B "] gives " A, B " and
            // then "A, B".
            qblist = selectedItem.QBs[0].Trim();
        }
        else if (selectedItem.QBs.Count > 1)
        {
            qblist = string.Join(", ", selectedItem.QBs.ToArray());
        }

        coverageQB.Text = qblist.Trim();
        // TotalCost goes through the business-layer ConvertToCurrency extension to become display
        // text.
        coveragePremium.Text = selectedItem.TotalCost.ConvertToCurrency();
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemReviewElections, parent, false);
        return new ReviewElectedCoveragesListAdapterViewHolder(itemView);
    }
}

class ReviewElectedCoveragesListAdapterViewHolder : RecyclerView.ViewHolder
{
    public LinearLayout ItemViewLayout { get; set; }

    public ReviewElectedCoveragesListAdapterViewHolder(LinearLayout view) : base(view)
    {
        ItemViewLayout = view;
    }
}
