/*
 * Binds claims-vault entries to RecyclerView rows that show the service date range, an optional
 * provider and description, the total amount, and a submit link. Each row holder receives the
 * shared claims list and a callback when it is created. Tapping the submit link looks up the claim
 * at the holder's current layout position and raises SubmitClick with that claim. Link colours and
 * the submit link's visibility come from the app-wide Singleton login details and claim-entry
 * flag, which are read again on every bind.
 */
using Android.Content.Res;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    public class ClaimsVaultListAdapter : RecyclerView.Adapter
    {
        IList<ClaimsVaultClaimDTO> claims;
        /// <summary>
        /// Raised with the claim whose submit link was tapped.
        /// </summary>
        public event EventHandler<ClaimsVaultClaimDTO> SubmitClick;

        public ClaimsVaultListAdapter(IList<ClaimsVaultClaimDTO> claimsList)
        {
            claims = claimsList;
        }

        public override int ItemCount
        {
            get
            {
                return claims.Count;
            }
        }

        /// <summary>
        /// Handed to every holder as its submit callback. The null check makes a tap with no
        /// subscribers do nothing.
        /// </summary>
        void SubmitOnClick(ClaimsVaultClaimDTO claimsVaultClaim)
        {
            if (SubmitClick != null)
            {
                SubmitClick(this, claimsVaultClaim);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var receiptsViewHolder = holder as ClaimsVaultListAdapterViewHolder;

            //Set Colors
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // A MobileCustomizableElementID above zero turns on custom colours. IconColor and
                // TextLinkColor go through Color.ParseColor, so they must be strings it accepts,
                // such as "#RRGGBB".
                receiptsViewHolder.txtAmount.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                receiptsViewHolder.txtSubmit.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor));
            }

            // Visibility is set in both branches because rows are recycled. A row that hid the
            // link on one bind must show it again on a later one.
            if(!Singleton.Instance.IsClaimEntryAllowed)
            {
                receiptsViewHolder.txtSubmit.Visibility = ViewStates.Gone;
            }
            else
            {
                receiptsViewHolder.txtSubmit.Visibility = ViewStates.Visible;
            }

            // Dates are joined as "start to end" using the AppUtils date formatter.
            ClaimsVaultClaimDTO claim = claims[position];

            //Set Data
            receiptsViewHolder.txtDates.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(claim.ServiceStartDate) + " to " + AppUtils.ConvertNullableDateTimeToMMDDYYYY(claim.ServiceEndDate);

            // A null or empty provider hides the line with Gone, so it takes no space. The Visible
            // branch resets rows reused from a hidden state.
            if (claim.ProviderDescription != null && claim.ProviderDescription != "")
            {
                receiptsViewHolder.txtProvider.Visibility = ViewStates.Visible;
                receiptsViewHolder.txtProvider.Text = "Provider: " + claim.ProviderDescription;
            }
            else
            {
                receiptsViewHolder.txtProvider.Visibility = ViewStates.Gone;
            }

            // Follows the same show-or-hide rule as the provider line, with its own label prefix.
            if (claim.ServiceDescription != null && claim.ServiceDescription != "")
            {
                receiptsViewHolder.txtDescription.Visibility = ViewStates.Visible;
                receiptsViewHolder.txtDescription.Text = "Description: " + claim.ServiceDescription;
            }
            else
            {
                receiptsViewHolder.txtDescription.Visibility = ViewStates.Gone;
            }

            // The total is formatted by AppUtils.ConvertToCurrency.
            receiptsViewHolder.txtAmount.Text = AppUtils.ConvertToCurrency(claim.TotalClaimAmount);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            //Setup your layout here
            View itemView = LayoutInflater.From(parent.Context).
                   Inflate(Resource.Layout.claimsvaultlistitem, parent, false);

            // The holder gets SubmitOnClick once at creation, so the click handler is attached
            // once per holder and not again on each bind.
            var vh = new ClaimsVaultListAdapterViewHolder(itemView, claims, SubmitOnClick);
            return vh;
        }

        public class ClaimsVaultListAdapterViewHolder : RecyclerView.ViewHolder
        {
            public TextView txtDates;
            public TextView txtProvider;
            public TextView txtDescription;
            public TextView txtAmount;
            public TextView txtSubmit;

            public ClaimsVaultListAdapterViewHolder(View itemView, IList<ClaimsVaultClaimDTO> claims, Action<ClaimsVaultClaimDTO> submitListener) : base(itemView)
            {
                txtDates = itemView.FindViewById<TextView>(Resource.Id.txtDates);
                txtProvider = itemView.FindViewById<TextView>(Resource.Id.txtProvider);
                txtDescription = itemView.FindViewById<TextView>(Resource.Id.txtDescription);
                txtAmount = itemView.FindViewById<TextView>(Resource.Id.txtAmount);
                txtSubmit = itemView.FindViewById<TextView>(Resource.Id.txtSubmit);
                // LayoutPosition is read at tap time, so the claim matches what the row shows now,
                // even after the holder has been rebound to another position.
                txtSubmit.Click += (sender, e) => submitListener(claims[base.LayoutPosition]);
            }
        }
    }
}
