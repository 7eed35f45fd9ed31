/*
 * Presents online-election coverages as selectable cards with a checkbox, benefit name, and
 * current tier and cost. A tap raises ItemClick with the tapped row's position. The coverage list
 * is a static field, so it is reachable without an instance and every new adapter replaces it.
 * When custom colours are active, IconColor tints the name, the arrow icon, the checkbox and the
 * card background. The adapter sets the checkbox from IsSelected on each bind and never writes the
 * checkbox state back to the item.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using System;
using LantaZa.AndroidApp.Src.Utilities;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.Res;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class CoverageElectionListAdapter : RecyclerView.Adapter
    {
        public static IList<PBOnlineElectionCoverageDTO> onlineElectionCoveragesList;

        /// <summary>
        /// Carries the adapter position, not the DTO. Handlers look the item up themselves, for
        /// example in the static list.
        /// </summary>
        public event EventHandler<int> ItemClick;

        public CoverageElectionListAdapter(IList<PBOnlineElectionCoverageDTO> coveragesList)
        {
            onlineElectionCoveragesList = coveragesList;
        }

        public override int ItemCount
        {
            get
            {
                return onlineElectionCoveragesList.Count;
            }
        }

        /// <summary>
        /// Passed to every holder. The null check means a tap with no subscribers does nothing.
        /// </summary>
        void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(this, position);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PBOnlineElectionCoverageDTO item = onlineElectionCoveragesList[position];
            var viewholder = holder as CoverageElectionListAdapterViewHolder;
            CheckBox checkbox = (CheckBox)viewholder.ItemViewLayout.FindViewById(Resource.Id.chkSelectCoverage);
            TextView txt_planname = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_planname);
            TextView txt_plandetails = (TextView)viewholder.ItemViewLayout.FindViewById(Resource.Id.txt_plandetails);
            ImageView img_downarrow = (ImageView)viewholder.ItemViewLayout.FindViewById(Resource.Id.img_downarrow);

            // Set on every bind so a recycled row does not keep the previous item's checked state.
            checkbox.Checked = item.IsSelected;

            if(Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                txt_planname.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                img_downarrow.SetColorFilter(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                checkbox.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }

            txt_planname.Text = item.BenefitName;

            // A blank CurrentTierName shows only the currency text. Otherwise the tier is trimmed
            // and prefixed: for example, tier " Employee Only " gives "Current: Employee Only, "
            // followed by the formatted cost.
            var rate = string.IsNullOrWhiteSpace(item.CurrentTierName)? AppUtils.ConvertToCurrency(item.CurrentCost) : "Current: " + item.CurrentTierName.Trim() + ", " + AppUtils.ConvertToCurrency(item.CurrentCost);

            txt_plandetails.Text = rate;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.planlistitem, parent, false);
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // Recolours only the roundedColordrawable layer of the row's LayerDrawable
                // background, so the layout's background must have that structure.
                LayerDrawable drawable = (LayerDrawable)itemView.Background;
                GradientDrawable shape = (GradientDrawable)drawable.FindDrawableByLayerId(Resource.Id.roundedColordrawable);
                shape.SetColor((int)Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemView.Background = drawable;
            }
            return new CoverageElectionListAdapterViewHolder((LinearLayout)itemView, OnClick);
        }
    }

    public class CoverageElectionListAdapterViewHolder : RecyclerView.ViewHolder
    {

        public LinearLayout ItemViewLayout { get; set; }

        public CoverageElectionListAdapterViewHolder(LinearLayout view, Action<int> listener) : base(view)
        {
            ItemViewLayout = view;
            // LayoutPosition is read when tapped, so the index reported is the row's current place
            // in the list.
            view.Click += (sender, e) => listener(base.LayoutPosition);
        }
    }
}
