/*
 * Displays a list of authentication images, each resolved by name to a drawable resource and
 * marked with a checked, disabled checkbox when selected. The adapter binds image and checkbox
 * state from the list, and the view holder turns a tap into the item at the row's position, raised
 * through the adapter's ItemClick event. Holders read the list instance they were given when
 * created.
 */
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using System;
using System.Collections.Generic;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class AuthenticationImageListAdapter : RecyclerView.Adapter
    {
        public List<AuthImageItemDTO> authImagesItems;
        private readonly Android.Content.Context context;

        public AuthenticationImageListAdapter(List<AuthImageItemDTO> authImageItems, Android.Content.Context context)
        {
            this.authImagesItems = authImageItems;
            this.context = context;
        }

        public override int ItemCount => authImagesItems.Count;

        public event EventHandler<AuthImageItemDTO> ItemClick;

        private void OnClick(AuthImageItemDTO authImagesItems)
        {
            ItemClick?.Invoke(this, authImagesItems);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            AuthImageItemDTO authimages = authImagesItems[position];
            AuthenticationImageListAdapterViewHolder view = holder as AuthenticationImageListAdapterViewHolder;
            CheckBox chk = view.ItemViewLayout.FindViewById<CheckBox>(Resource.Id.chk);
            var img = view.ItemViewLayout.FindViewById<ImageView>(Resource.Id.imageView);
            // The image name is looked up as a drawable in this app's package; the background is
            // set unless the lookup threw.
            int imageId = GetImageId(authimages.ImageName);
            if (imageId != -1)
            {
                img.SetBackgroundResource(imageId);
            }
            // Selected items show a checked checkbox disabled so it cannot be toggled on its own;
            // unselected ones hide it and clear its check.
            if (authimages.IsSelected)
            {
                chk.Visibility = Android.Views.ViewStates.Visible;
                chk.Checked = true;
                chk.Enabled = false;
            }
            else
            {
                chk.Visibility = Android.Views.ViewStates.Gone;
                chk.Checked = false;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            var itemView = (LinearLayout)Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_authentication_image_list, parent, false);
            return new AuthenticationImageListAdapterViewHolder(itemView, OnClick, authImagesItems);
        }

        /// <summary>
        /// Returns the id Resources.GetIdentifier reports for the name in the drawable type, or -1
        /// if the call throws.
        /// </summary>
        private int GetImageId(string imageName)
        {
            try
            {
                string resName = "drawable";
                string pkgName = context.PackageName;
                return context.Resources.GetIdentifier(imageName, resName, pkgName);
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }

    internal class AuthenticationImageListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        public AuthenticationImageListAdapterViewHolder(LinearLayout view, Action<AuthImageItemDTO> listener, List<AuthImageItemDTO> authImagesItems) : base(view)
        {
            ItemViewLayout = view;
            // The position is read at tap time, so the item returned is the one currently at this
            // row in the list captured here.
            ItemViewLayout.Click += (sender, e) => listener(authImagesItems[base.LayoutPosition]);
        }
    }
}
