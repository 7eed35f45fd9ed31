/*
 * Binds a list of legend entries to RecyclerView rows, where each row shows a color swatch, a
 * slice number, a fund name and an amount. OnCreateViewHolder inflates the row layout and wraps it
 * in a holder that keeps only the root LinearLayout. OnBindViewHolder then finds the child views
 * inside that layout and fills them from the entry at the given position.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters;
class PieChartLegendListAdapter : RecyclerView.Adapter
{
    Context context;

    /// <summary>
    /// The adapter stores a reference to the caller's list, so ItemCount and every bind follow
    /// whatever list this public field holds at that moment.
    /// </summary>
    public List<LegendItemDTO> legendDetails;
    public PieChartLegendListAdapter(List<LegendItemDTO> legendDetails, Context context)
    {
        this.legendDetails = legendDetails;
        this.context = context;
    }

    public override int ItemCount => legendDetails.Count;

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        LegendItemDTO selectedItem = legendDetails[position];

        // We get the reference to the holder in case we did not set the convertView in the OnCreateViewHolder
        PieChartLegendListAdapterViewHolder view = holder as PieChartLegendListAdapterViewHolder;

        // Define the properties of the view that we are interested in
        View colorLabel = view.ItemViewLayout.FindViewById(Resource.Id.colorLabel);
        TextView sliceNumberLabel = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.sliceNumberLabel);
        TextView fundNameLabel = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.fundNameLabel);
        TextView fundAmountLabel = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.fundAmountLabel);

        // Set the background color and text of the labels
        colorLabel.SetBackgroundColor(Color.ParseColor(selectedItem.ColorValue));
        // Produces text such as "3 - " for slice 3, so the number and separator come before the
        // fund name. ColorValue, parsed with Color.ParseColor just above, must be a form such as
        // "#RRGGBB"; an unrecognised string throws during bind.
        sliceNumberLabel.Text = selectedItem.SliceNumber.ToString() + " - ";
        fundNameLabel.Text = selectedItem.FundName;
        fundAmountLabel.Text = selectedItem.Amount;
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        // Passing the parent with attachToRoot false gives the row the parent's layout params and
        // leaves attaching to RecyclerView. The cast requires the layout's root to be a
        // LinearLayout.
        LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemPieChartLegend, parent, false);
        return new PieChartLegendListAdapterViewHolder(itemView);
    }
}

class PieChartLegendListAdapterViewHolder : RecyclerView.ViewHolder
{
    public LinearLayout ItemViewLayout { get; set; }

    public PieChartLegendListAdapterViewHolder(LinearLayout view) : base(view)
    {
        ItemViewLayout = view;
    }
}
