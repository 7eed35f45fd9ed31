/*
 * Shows unfinished claims in a RecyclerView and raises ItemClick with the tapped claim itself
 * rather than its position. Each view holder keeps a reference to a claim list and resolves a
 * click by indexing that list with the row's layout position at the moment of the tap. UpdateList
 * swaps in a new list, so OnBindViewHolder reassigns the holder's reference on every bind to keep
 * clicks pointed at the list being shown.
 */
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.AppConstants;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.AndroidApp.Src.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using Android.Graphics;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class UnfinishedClaimsAdapter : RecyclerView.Adapter
    {
        private IList<UnfinishedClaimDTO> claimsList;
        public event EventHandler<UnfinishedClaimDTO> ItemClick;

        public UnfinishedClaimsAdapter(IList<UnfinishedClaimDTO> list)
        {
            claimsList = list;
        }

        void OnClick(UnfinishedClaimDTO item)
        {
            ItemClick?.Invoke(this, item);
        }

        public override int ItemCount
        {
            get
            {
                return claimsList.Count;
            }
        }

        /// <summary>
        /// Replaces the list with a ToList copy. Holders created earlier still point at the old
        /// list until they are rebound.
        /// </summary>
        public void UpdateList(IList<UnfinishedClaimDTO> list)
        {
            claimsList = list.ToList();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            UnfinishedClaimDTO item = claimsList[position];
            var mHolder = holder as UnfinishedClaimsAdapterViewHolder;
            // Without this line, a holder created before UpdateList would return a claim from the
            // old list, or index out of range if the new list is shorter.
            mHolder.ClaimsList = claimsList;

            TextView claimNameTextview = ((TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.claimant));
            TextView date = ((TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.dateText));
            TextView amount = ((TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.claimAmount));
            TextView providerTxt = ((TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.providerNameText));
            TextView methodtxt = ((TextView)mHolder.ItemViewLayout.FindViewById(Resource.Id.paymentMtdText));

            claimNameTextview.Text = item.Claimant.Trim();
            // A ServiceStartDate equal to AppConstants.sqlMinDateTime counts as no date and shows
            // a single space instead of a formatted value.
            date.Text = item.ServiceStartDate.Equals(AppConstants.sqlMinDateTime) ?
                " " : AppUtils.ConvertNullableDateTimeToMMDDYYYY(item.ServiceStartDate);

            amount.Text = AppUtils.ConvertToCurrency(item.Amount);
            // Claimant and ProviderDescription are trimmed, so both must be non-null.
            providerTxt.Text = "Provider : " + item.ProviderDescription.Trim();

            // ClaimPaymentMethodID 2 shows ACH and 1 shows Check. Any other value leaves methodtxt
            // unchanged by this bind.
            if (item.ClaimPaymentMethodID == 2)
            {
                methodtxt.Text = "Payment Method : ACH";
            }
            else if (item.ClaimPaymentMethodID == 1)
            {
                methodtxt.Text = "Payment Method : Check";
            }

            // The claimant name takes IconColor only when a customizable element is configured,
            // and IconColor must parse with Color.ParseColor.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                claimNameTextview.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = (ConstraintLayout)LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.unfinished_claims_item, parent, false);

            var viewHolder = new UnfinishedClaimsAdapterViewHolder(itemView, OnClick, claimsList);
            return viewHolder;
        }

        public class UnfinishedClaimsAdapterViewHolder : RecyclerView.ViewHolder
        {
            public ConstraintLayout ItemViewLayout { get; set; }
            internal IList<UnfinishedClaimDTO> ClaimsList { get; set; }

            public UnfinishedClaimsAdapterViewHolder(ConstraintLayout view, Action<UnfinishedClaimDTO> listener, IList<UnfinishedClaimDTO> claimsList) : base(view)
            {
                ItemViewLayout = view;
                ClaimsList = claimsList;
                // The claim is looked up when the row is tapped, using ClaimsList as it stands at
                // that moment.
                view.Click += delegate { listener(ClaimsList[base.LayoutPosition]); };
            }

        }
    }
}
