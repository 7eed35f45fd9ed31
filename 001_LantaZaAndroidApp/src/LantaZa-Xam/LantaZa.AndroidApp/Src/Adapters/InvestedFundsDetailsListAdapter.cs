/*
 * Shows the invested funds as a single-choice list. Each card has the fund name, ticker, security
 * type, allocation percent, market value and a radio button. The selection lives in the static
 * selectedPosition, which the radio click handler wired in OnCreateViewHolder sets. The handler
 * then rebinds every row so that only the chosen row stays checked. GetSelectedItem lets other
 * code read the chosen fund without an adapter instance. A row for the fund named "Savings" cannot
 * be selected and hides its ticker row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class InvestedFundsDetailsListAdapter : RecyclerView.Adapter
    {
        private Android.Content.Context context;
        /// <summary>
        /// Static, so GetSelectedItem and every instance read the list of the most recently
        /// constructed adapter.
        /// </summary>
        public static IList<FundDetailsDTO> fundDetailsList;
        /// <summary>
        /// -1 means nothing is selected. The constructor resets it so that a new list never starts
        /// with an old selection.
        /// </summary>
        public static int selectedPosition = -1;

        public InvestedFundsDetailsListAdapter(Android.Content.Context context, IList<FundDetailsDTO> funds)
        {
            this.context = context;
            fundDetailsList = funds;
            selectedPosition = -1;
        }

        public override int ItemCount => fundDetailsList.Count;

        public static FundDetailsDTO GetSelectedItem()
        {
            // Covers both the unselected -1 state and an index beyond the end of a list that has
            // shrunk, and returns null in either case.
            if (selectedPosition >= 0 && selectedPosition < fundDetailsList.Count)
                return fundDetailsList[selectedPosition];
            else
                return null;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var dataHolder = holder as InvestedFundsDetailsListAdapterViewHolder;

            FundDetailsDTO fundDetail = fundDetailsList[position];

            // Each text is written only when it differs from what the recycled view already shows.
            if (dataHolder.txtFundName.Text != fundDetail.FundName)
                dataHolder.txtFundName.Text = fundDetail.FundName.Trim();

            if (fundDetail.Ticker != null)
            {
                if (dataHolder.txtTicker.Text != fundDetail.Ticker)
                    dataHolder.txtTicker.Text = fundDetail.Ticker.Trim();
            }
            else
            {
                // A null ticker clears the field, so a recycled row shows no leftover ticker.
                dataHolder.txtTicker.Text = "";
            }
            if (fundDetail.SecurityType != null)
            {
                if (dataHolder.txtSecurityType.Text != fundDetail.SecurityType)
                    dataHolder.txtSecurityType.Text = fundDetail.SecurityType.Trim();
            }

            // The percentage gets a "%" suffix, so 25 shows as "25%".
            if (dataHolder.txtAllocPercentage.Text != fundDetail.Percentage.ToString()+"%")
                dataHolder.txtAllocPercentage.Text = fundDetail.Percentage.ToString()+"%";

            if (dataHolder.txtMarketValue.Text != AppUtils.ConvertToCurrency(fundDetail.MarketValue))
                dataHolder.txtMarketValue.Text = AppUtils.ConvertToCurrency(fundDetail.MarketValue);

            // The name match is exact and case-sensitive.
            if(fundDetail.FundName.Equals("Savings"))
            {
                dataHolder.RadioButton.Enabled = false;
                dataHolder.lytTickrRow.Visibility=ViewStates.Gone;
            }
            else
            {
                dataHolder.RadioButton.Enabled = true;
                dataHolder.lytTickrRow.Visibility=ViewStates.Visible;
            }
           

            // The checked state is recomputed from selectedPosition on every bind rather than
            // stored per row, so a recycled row does not carry over an old check.
            dataHolder.RadioButton.Checked = position == selectedPosition;
            
            // With a customizable element id above zero, the login's IconColor tints the security
            // type and the radio button. A Savings row gets a fixed tint instead.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                dataHolder.txtSecurityType.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));

                if (fundDetail.FundName.Equals("Savings"))
                {
                    dataHolder.RadioButton.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor("#636363"));
                }
                else
                {
                    dataHolder.RadioButton.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                }
            }

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.fund_list_data_card, parent, false);

            var viewHolder = new InvestedFundsDetailsListAdapterViewHolder(itemView);

            // AdapterPosition is read when the click happens, so it reflects the row's current
            // place. Rebinding the whole range clears the previous check and sets the new one
            // through the bind logic above.
            viewHolder.RadioButton.Click += (sender, e) =>
            {
                selectedPosition = viewHolder.AdapterPosition;
                NotifyItemRangeChanged(0, fundDetailsList.Count);

            };

            return viewHolder;
        }
    }

    internal class InvestedFundsDetailsListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout lytTickrRow { get; private set; }
        public TextView txtFundName { get; private set; }
        public TextView txtTicker { get; private set; }
        public TextView txtSecurityType { get; private set; }
        public TextView txtAllocPercentage { get; private set; }
        public TextView txtMarketValue { get; private set; }
        public RadioButton RadioButton { get; private set; }

        public InvestedFundsDetailsListAdapterViewHolder(View itemView) : base(itemView)
        {

            txtFundName = itemView.FindViewById<TextView>(Resource.Id.lblFundName);
            txtTicker = itemView.FindViewById<TextView>(Resource.Id.lblTickr);
            RadioButton = itemView.FindViewById<RadioButton>(Resource.Id.rbFund);
            txtSecurityType = itemView.FindViewById<TextView>(Resource.Id.txtSecType);
            txtAllocPercentage = itemView.FindViewById<TextView>(Resource.Id.txtAllocPercent);
            txtMarketValue = itemView.FindViewById<TextView>(Resource.Id.txtMktValue);
            lytTickrRow = itemView.FindViewById<LinearLayout>(Resource.Id.lytTickrRow);

        }
    }
}
