/*
 * Lists notification events with name and date, and raises ItemClick with the tapped PBEventDTO.
 * Events that have attachments are drawn in a link color: the login's TextLinkColor when a
 * customization element id above zero is set, otherwise a fixed blue.
 */
using Android.Content;
using Android.Graphics;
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
    class PBNotificationEventsListAdapter : RecyclerView.Adapter
    {
        public IList<PBEventDTO> pbEventsList;
        private Context context;

        public event EventHandler<PBEventDTO> ItemClick;

        public PBNotificationEventsListAdapter(IList<PBEventDTO> pbEvents, Context context)
        {
            pbEventsList = pbEvents;
            this.context = context;
        }

        public override int ItemCount => pbEventsList.Count;

        void OnClick(PBEventDTO pbEventItem)
        {
            ItemClick?.Invoke(this, pbEventItem);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PBEventDTO myPBEvent = pbEventsList[position];

            PBNotificationEventsListAdapterViewHolder itemHolder = holder as PBNotificationEventsListAdapterViewHolder;

            TextView txtEventName = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtEventName);
            TextView txtEventDate = (TextView)itemHolder.ItemViewLayout.FindViewById(Resource.Id.txtEventDate);

            txtEventName.Text = myPBEvent.Event.ToString();
            // Formatting of the nullable date, including a missing one, is left to AppUtils.
            txtEventDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(myPBEvent.EventDate);

            if (myPBEvent.Attachements.Count > 0) {
                // Fixed default link color, set first so the customized color below can override
                // it.
                txtEventName.SetTextColor(Color.ParseColor("#003CA5"));
                if (Utilities.Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    txtEventName.SetTextColor(Color.ParseColor(Utilities.Singleton.Instance.LoginDetails.TextLinkColor));
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.pbNotificationEventsListRow, parent, false);
            // Holders receive OnClick and this same list object, and index it by LayoutPosition
            // when tapped.
            return new PBNotificationEventsListAdapterViewHolder(itemView, OnClick, pbEventsList);
        }
    }

    class PBNotificationEventsListAdapterViewHolder : RecyclerView.ViewHolder {

        public LinearLayout ItemViewLayout { get; set; }

        public PBNotificationEventsListAdapterViewHolder(LinearLayout view,  Action<PBEventDTO> listener, IList<PBEventDTO> eventList) : base (view)
        {
            ItemViewLayout = view;

            view.Click += (object sender, EventArgs e) => { listener(eventList[LayoutPosition]); };
        }
        
    }
}
