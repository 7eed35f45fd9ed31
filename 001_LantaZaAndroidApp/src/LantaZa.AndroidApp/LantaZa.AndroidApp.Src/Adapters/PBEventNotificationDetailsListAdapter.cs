/*
 * Shows the attachments of one notification event as RecyclerView rows. Each row carries the event
 * name and coverage text shared by the whole list, plus the attachment's recipient name, address
 * type, and whether it goes out by letter and by email. Tapping a row raises ItemClick with that
 * attachment. When the login has a customization element id above zero, the event text, chevron,
 * check icons and the circle layer of the row background are tinted with the login's IconColor.
 * View holders keep the list reference handed to them at creation.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class PBEventNotificationDetailsListAdapter : RecyclerView.Adapter
    {
        public IList<PBEventAttachmentDTO> pbEventAttachements;
        private Context context;
        public event EventHandler<PBEventAttachmentDTO> ItemClick;
        /// <summary>
        /// Same text on every row, set once in the constructor.
        /// </summary>
        public string coverageNameType;
        public string eventName;

        public PBEventNotificationDetailsListAdapter(Context context, IList<PBEventAttachmentDTO> pbAttachements, string coverageDetail, string eventname)
        {
            this.context = context;
            pbEventAttachements = pbAttachements;
            coverageNameType = coverageDetail;
            eventName = eventname;
        }

        public override int ItemCount => pbEventAttachements.Count;

        void OnClick(PBEventAttachmentDTO pvEventDetailItem)
        {
            ItemClick?.Invoke(this, pvEventDetailItem);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PBEventAttachmentDTO myPBEventAttachment = pbEventAttachements[position];
            PBEventNotificationDetailsListAdapterViewHolder itemHolder = holder as PBEventNotificationDetailsListAdapterViewHolder;

            // Child views are looked up from the row layout on each bind rather than cached in the
            // holder.
            TextView txtEvent = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtEvent);
            TextView txtCovNameType = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtCoverageNameType);
            TextView txtUserFullName = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtUserFullName);
            TextView txtAddress = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtAddress);
            ImageView imgVwChevron = (ImageView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.vwChevron);
            ImageView imgVwEmailCheck = (ImageView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.vwEmailCheck);
            ImageView imgVwLetterCheck = (ImageView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.vwLetterCheck);

            txtEvent.Text = eventName;
            txtCovNameType.Text = coverageNameType;
            txtUserFullName.Text = myPBEventAttachment.UserFullName;
            txtAddress.Text = myPBEventAttachment.AddressType;

            // Any value other than true shows the red check.
            if (myPBEventAttachment.IsByLetter == true)
            {
                imgVwLetterCheck.SetImageResource(Resource.Drawable.greencheck);
            }
            else
            {
                imgVwLetterCheck.SetImageResource(Resource.Drawable.redcheck);
            }

            if (myPBEventAttachment.IsByEmail == true)
            {
                imgVwEmailCheck.SetImageResource(Resource.Drawable.greencheck);
            }
            else
            {
                imgVwEmailCheck.SetImageResource(Resource.Drawable.redcheck);
            }

            // ParseColor runs on the IconColor string once for each of the four views; the string
            // has to be a format ParseColor accepts, such as "#RRGGBB".
            if (Utilities.Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                txtEvent.SetTextColor(Color.ParseColor(Utilities.Singleton.Instance.LoginDetails.IconColor));
                imgVwChevron.SetColorFilter(Color.ParseColor(Utilities.Singleton.Instance.LoginDetails.IconColor));
                imgVwEmailCheck.SetColorFilter(Color.ParseColor(Utilities.Singleton.Instance.LoginDetails.IconColor));
                imgVwLetterCheck.SetColorFilter(Color.ParseColor(Utilities.Singleton.Instance.LoginDetails.IconColor));
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.pbEventNotificationDetailsRowItem, parent, false);

            if (Utilities.Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // The inflated row background is a LayerDrawable; only the layer with id
                // circleShape is recolored, and the other layers keep their designed look.
                LayerDrawable background = (LayerDrawable)itemView.Background;
                Android.Graphics.Drawables.GradientDrawable circle = (Android.Graphics.Drawables.GradientDrawable)background.FindDrawableByLayerId(Resource.Id.circleShape);
                circle.SetColor((int)Color.ParseColor(Utilities.Singleton.Instance.LoginDetails.IconColor));
                itemView.Background = background;
            }
            // Passing OnClick routes holder taps to ItemClick. The list passed here is the one
            // each holder indexes, so assigning a new list to pbEventAttachements later does not
            // reach existing holders.
            return new PBEventNotificationDetailsListAdapterViewHolder(itemView, OnClick, pbEventAttachements);
        }  
    }

    class PBEventNotificationDetailsListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        public PBEventNotificationDetailsListAdapterViewHolder(LinearLayout view, Action<PBEventAttachmentDTO> listener, IList<PBEventAttachmentDTO> eventList) : base(view)
        {
            ItemViewLayout = view;

            // LayoutPosition is resolved when tapped, so a recycled holder reports its current
            // row.
            view.Click += (object sender, EventArgs e) => { listener(eventList[LayoutPosition]); };
        }
    }
}
