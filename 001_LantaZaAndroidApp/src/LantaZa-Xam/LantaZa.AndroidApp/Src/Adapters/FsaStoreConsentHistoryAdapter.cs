/*
 * Lists a user's consent history, one card per UserConsentDTO, each with a date, a label and an
 * icon. The record's Status decides which date is shown and whether the card reads as revoked or
 * as provided.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class FsaStoreConsentHistoryAdapter : RecyclerView.Adapter
    {
        private Android.Content.Context context;
        /// <summary>
        /// Kept by reference and read live by ItemCount.
        /// </summary>
        public IList<UserConsentDTO> consentHistoryList;

        public FsaStoreConsentHistoryAdapter(IList<UserConsentDTO> consentList, Android.Content.Context context)
        {
            this.context = context;
            consentHistoryList = consentList;
        }

        public override int ItemCount => consentHistoryList.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var data = consentHistoryList[position];

            var historyHolder = holder as FsaStoreConsentHistoryAdapterViewHolder;

            TextView txtDate = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblDateValue));
            TextView txtText = (TextView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.lblText));
            ImageView imgConsent = (ImageView)(historyHolder.ItemViewLayout.FindViewById(Resource.Id.imgConsent));

            // The match is exact and case-sensitive, so only "Revoked" takes this branch. Every
            // other status, including "revoked", is shown as provided, with CreatedDate.
            if (data.Status.Equals("Revoked"))
            {
                // A revoked entry shows when the consent was withdrawn. AppUtils formats the
                // nullable date with its time.
                txtDate.Text = AppUtils.ConvertNullableDateTimeToStringWithTime(data.DateRevoked);
                txtText.Text = "Consent Revoked";
                imgConsent.SetImageResource(Resource.Drawable.smallbluex);
            }
            else
            {
                txtDate.Text = AppUtils.ConvertNullableDateTimeToStringWithTime(data.CreatedDate);
                txtText.Text = "Consent Provided";
                imgConsent.SetImageResource(Resource.Drawable.smallbluecheck);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The card is inflated against the parent with attachToRoot false, because
            // RecyclerView attaches rows itself.
            var itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.consent_history_card, parent, false);
            return new FsaStoreConsentHistoryAdapterViewHolder(itemView);
        }
    }

    internal class FsaStoreConsentHistoryAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }

        public FsaStoreConsentHistoryAdapterViewHolder(LinearLayout view) : base(view)
        {
            ItemViewLayout = view;
        }
    }
}
