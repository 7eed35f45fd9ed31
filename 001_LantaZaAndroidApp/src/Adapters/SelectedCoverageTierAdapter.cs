/*
 * Lists coverage tiers as RecyclerView rows where the user marks tiers for online election. Each
 * row shows the tier name, premium, TPA fee, employer fee and the sum of those three amounts. The
 * constructor flag picks the selection control: a checkbox when isSMT is true, otherwise a radio
 * button, with the other control hidden. When the login's MobileCustomizableElementID is above
 * zero, the tier name, control tints, divider and backgrounds take colors from the login's
 * IconColor. A row tap passes its LayoutPosition through OnClick to ItemClick, and the tier list
 * sits in a static field that every instance shares.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using Color = Android.Content.Res.ColorStateList;

namespace LantaZa.AndroidApp.Src.Adapters;
class SelectedCoverageTierAdapter : RecyclerView.Adapter
{
    public static IList<PBCoverageTierDTO> coverageTierList;
    bool isUsingSMT;
    int? pbBenefitRateHeaderID;

    public event EventHandler<int> ItemClick;

    /// <summary>
    /// The tier list replaces the static list for all instances, and isSMT decides which selection
    /// control every row of this adapter shows.
    /// </summary>
    public SelectedCoverageTierAdapter(IList<PBCoverageTierDTO> tierList, bool isSMT, int? pBBenefitRateHeaderID)
    {
        coverageTierList = tierList;
        isUsingSMT = isSMT;
        this.pbBenefitRateHeaderID = pBBenefitRateHeaderID;
    }

    public override int ItemCount => coverageTierList.Count;

    private void OnClick(int position)
    {
        ItemClick?.Invoke(this, position);
    }

    /// <summary>
    /// Each item ID is simply the row position, so the IDs shift whenever tiers are inserted or
    /// removed.
    /// </summary>
    public override long GetItemId(int position)
    {
        return position;
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        PBCoverageTierDTO selectedItem = coverageTierList[position];

        // We get the reference to the holder in case we did not set the convertView in the OnCreateViewHolder
        SelectedCoverageTierAdapterViewHolder view = holder as SelectedCoverageTierAdapterViewHolder;

        // Define the properties of the view that we are interested in
        LinearLayout tierLayout = (LinearLayout)view.ItemViewLayout.FindViewById(Resource.Id.tierItemLayout);
        LinearLayout tierCostLayout = (LinearLayout)view.ItemViewLayout.FindViewById(Resource.Id.costViewLayout);
        CheckBox isChecked = (CheckBox)view.ItemViewLayout.FindViewById(Resource.Id.chkSelectTier);
        RadioButton isCheckedNoSmt = (RadioButton)view.ItemViewLayout.FindViewById(Resource.Id.radTier);
        TextView tierName = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.tierNameTextView);
        TextView cost = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.costTextView);
        TextView tpaFee = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.tpafeeTextView);
        TextView empFee = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.empfeeTextView);
        TextView totalCost = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.totalcostTextView);
        View divider = (View)view.ItemViewLayout.FindViewById(Resource.Id.costDivider);

        // The check reads global login state rather than the tier, so every row gets the same
        // colors. IconColor must be a string that Color.ParseColor accepts, or the bind throws.
        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
        {
            tierName.SetTextColor(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            isChecked.ButtonTintList = Color.ValueOf(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            isCheckedNoSmt.ButtonTintList = Color.ValueOf(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
        }

        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
        {
            tierName.SetTextColor(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            divider.SetBackgroundColor(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            // TintAndParseColor derives a background color from IconColor with a factor of 0.5.
            // The cost area and the tier area receive the same shade.
            tierCostLayout.SetBackgroundColor(AndroidUtils.TintAndParseColor(Singleton.Instance.LoginDetails.IconColor, 0.5));
            tierLayout.SetBackgroundColor(AndroidUtils.TintAndParseColor(Singleton.Instance.LoginDetails.IconColor, 0.5));
        }

        // Rows are recycled, so each branch sets the visibility of both controls. Otherwise a
        // holder bound earlier could still show the other control.
        if (isUsingSMT)
        {
            isChecked.Visibility = ViewStates.Visible;
            isCheckedNoSmt.Visibility = ViewStates.Gone;
            isChecked.Checked = selectedItem.IsSelectedForOnlineElection;
        }
        else
        {
            isChecked.Visibility = ViewStates.Gone;
            isCheckedNoSmt.Visibility = ViewStates.Visible;
            isCheckedNoSmt.Checked = selectedItem.IsSelectedForOnlineElection;
        }

        tierName.Text = selectedItem.TierDisplayName;
        cost.Text = selectedItem.Premium.ConvertToCurrency();
        tpaFee.Text = selectedItem.TpaFee.ConvertToCurrency();
        empFee.Text = selectedItem.EmployerFee.ConvertToCurrency();
        // The three amounts are summed before formatting. For example, a premium of 100.00, a TPA
        // fee of 5.00 and an employer fee of 2.50 give 107.50, which is then converted to currency
        // text.
        totalCost.Text = (selectedItem.Premium + selectedItem.TpaFee + selectedItem.EmployerFee).ConvertToCurrency();
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemTierList, parent, false);

        return new SelectedCoverageTierAdapterViewHolder(itemView, OnClick);
    }
}

class SelectedCoverageTierAdapterViewHolder : RecyclerView.ViewHolder
{
    public LinearLayout ItemViewLayout { get; set; }

    public SelectedCoverageTierAdapterViewHolder(LinearLayout view, Action<int> listener) : base(view)
    {
        ItemViewLayout = view;
        // LayoutPosition is read when the tap happens, not when the holder is created, so the
        // reported index matches the row's current place in the list.
        view.Click += (sender, e) => listener(base.LayoutPosition);
    }
}
