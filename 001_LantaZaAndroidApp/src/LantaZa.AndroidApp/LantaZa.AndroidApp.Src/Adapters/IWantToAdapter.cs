/*
 * Binds a list of IWantToDTO entries to RecyclerView rows that show an icon, a text label and a
 * red dot for highlighted entries, and raises ItemClick with the tapped entry. The adapter keeps
 * its own copy of the list. It hands that same list object to every view holder, so holders
 * resolve taps against its current contents. UpdateList refills that copy in place rather than
 * replacing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.AndroidApp.Src.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    public class IWantToAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raised with the entry of the tapped row; OnClick is the bridge each view holder calls.
        /// </summary>
        public event EventHandler<IWantToDTO> ItemClick;
        private IList<IWantToDTO> Items;
        private Context Context;

        public IWantToAdapter(Context context, IList<IWantToDTO> items)
        {
            Context = context;
            // Copied so that UpdateList's in-place clearing never touches the caller's list.
            Items = items.ToList();
        }

        public override int ItemCount => Items.Count;

        void OnClick(IWantToDTO item)
        {
            ItemClick?.Invoke(this, item);
        }

        public void UpdateList(IList<IWantToDTO> list)
        {
            // The copy is taken before Clear, so the incoming entries survive even if list is the
            // adapter's own Items object.
            var newItems = list.ToList();
            // Cleared and refilled rather than reassigned because each view holder captured this
            // same list object when it was created; a new list would leave their click lookups on
            // the old data.
            Items.Clear();
            foreach (var newItem in newItems)
                Items.Add(newItem);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            IWantToAdapterViewHolder adapterViewHolder = holder as IWantToAdapterViewHolder;

            var item = Items[position];
            // Invisible rather than Gone keeps the dot's space, so rows stay aligned whether or
            // not they are highlighted.
            if (item.IsHighlighted)
                adapterViewHolder.RedDot.Visibility = ViewStates.Visible;
            else
                adapterViewHolder.RedDot.Visibility = ViewStates.Invisible;

            adapterViewHolder.Icon.SetImageResource(item.Icon);
            // Only a login with a customization element id above zero tints the icon, using its
            // IconColor string parsed by Color.ParseColor.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                adapterViewHolder.Icon.SetColorFilter(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
            adapterViewHolder.Name.SetText(item.Text, TextView.BufferType.Normal);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new IWantToAdapterViewHolder(LayoutInflater.From(Context).Inflate(Resource.Layout.iwanttoRowItem, parent, false), Items, OnClick);
        }
    }

    public class IWantToAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout LytMain;
        public ImageView RedDot;
        public ImageView Icon;
        public TextView Name;

        public IWantToAdapterViewHolder(View itemView, IList<IWantToDTO> items, Action<IWantToDTO> onClickListener) : base(itemView)
        {
            LytMain = itemView.FindViewById<LinearLayout>(Resource.Id.iWantToRowLyt);
            RedDot = itemView.FindViewById<ImageView>(Resource.Id.ImgRedDot);
            Icon = itemView.FindViewById<ImageView>(Resource.Id.ImgIcon);
            Name = itemView.FindViewById<TextView>(Resource.Id.TvName);

            LytMain.Click += (sender, e) =>
            {
                // LayoutPosition is read at click time, so a recycled holder reports the entry it
                // currently shows.
                onClickListener(items[LayoutPosition]);
            };
        }
    }
}
