/*
 * Caches references to every view an account detail row may contain, looked up once when the row
 * is created so that binding only reads fields. The same holder class serves all four account
 * layouts, and FindViewById returns null for an id absent from the inflated layout, so which
 * fields are usable depends on the layout chosen for the view type.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Widget;

namespace LantaZa.AndroidApp.Src.Adapters
{
    /// <summary>
    /// Kept per inflated row and reused by the RecyclerView for other accounts of the same view
    /// type; AccountDetailAdapter writes into these views on each bind.
    /// </summary>
    public class AccountDetailViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Row sections whose visibility, background or click handler the adapter changes per
        /// account.
        /// </summary>
        public LinearLayout lytBalanceExplanation, lytTaxStatements, lytViewInvestments, lytRecentTransactions, lytFsaStore;
        /// <summary>
        /// The adapter casts lytBalanceRow's background to a LayerDrawable to recolor one layer;
        /// the other two rows are shown or hidden by grace period and carryover.
        /// </summary>
        public RelativeLayout lytAvailableGracePeriodAmount, lytCarryOverBalance, lytBalanceRow;
        /// <summary>
        /// Text views for amounts, dates and labels, filled with currency strings or localized
        /// resource text.
        /// </summary>
        public TextView txtAccountDetailTitle, txtPlanName, txtCarryoverBalance, txtAnnualElection, txtContributionsYtd, txtReimbursementsYtd, txtPendingDebits,
            txtBalance, txtcontributionsPerPayPeriod, txtAvailableGracePeriodAmount, txtInvestments, txtTotalAccountsValue,
            txtInvestmentsAsOf, txtBalanceExplanation, txtLinkedDependentsTitle, txtBenefitValue;
        /// <summary>
        /// Icons tinted with the login's icon color when theming is active.
        /// </summary>
        public ImageView imgAccountIcon, imgRecentTxnIcon, imgInvstIcon, imgTaxStatementIcon, imgFsaStoreIcon;
        public View dividerLineView1, dividerLineView2;
        /// <summary>
        /// Receives a LinkedDependentsAdapter, or null when the account has no linked dependents.
        /// </summary>
        public GridView dependentsGridView;
        /// <summary>
        /// Spacers hidden together with the investments and tax statements links.
        /// </summary>
        public View space1, space2;

        /// <summary>
        /// Finds each view by resource id in the inflated row; this runs once per holder, not once
        /// per bind.
        /// </summary>
        public AccountDetailViewHolder(View itemView) : base(itemView)
        {
            lytBalanceExplanation = itemView.FindViewById<LinearLayout>(Resource.Id.lytBalanceExplanation);
            lytTaxStatements = itemView.FindViewById<LinearLayout>(Resource.Id.lytTaxStatements);
            lytViewInvestments = itemView.FindViewById<LinearLayout>(Resource.Id.lytViewInvestments);
            lytRecentTransactions = itemView.FindViewById<LinearLayout>(Resource.Id.lytRecentTransactions);
            lytFsaStore = itemView.FindViewById<LinearLayout>(Resource.Id.lytFsaStore);
            lytAvailableGracePeriodAmount = itemView.FindViewById<RelativeLayout>(Resource.Id.lytAvailableGracePeriodAmount);
            lytCarryOverBalance = itemView.FindViewById<RelativeLayout>(Resource.Id.lytCarryOverBalance);
            lytBalanceRow = itemView.FindViewById<RelativeLayout>(Resource.Id.lytBalanceRow);

            txtAccountDetailTitle = itemView.FindViewById<TextView>(Resource.Id.txtAccountDetailTitle);
            txtPlanName = itemView.FindViewById<TextView>(Resource.Id.txtPlanName);
            txtCarryoverBalance = itemView.FindViewById<TextView>(Resource.Id.txtCarryoverBalance);
            txtAnnualElection = itemView.FindViewById<TextView>(Resource.Id.txtAnnualElection);
            txtContributionsYtd = itemView.FindViewById<TextView>(Resource.Id.txtContributionsYtd);
            txtReimbursementsYtd = itemView.FindViewById<TextView>(Resource.Id.txtReimbursementsYtd);
            txtPendingDebits = itemView.FindViewById<TextView>(Resource.Id.txtPendingDebits);
            txtBalance = itemView.FindViewById<TextView>(Resource.Id.txtBalance);
            txtcontributionsPerPayPeriod = itemView.FindViewById<TextView>(Resource.Id.txtcontributionsPerPayPeriod);
            txtAvailableGracePeriodAmount = itemView.FindViewById<TextView>(Resource.Id.txtAvailableGracePeriodAmount);
            txtTotalAccountsValue = itemView.FindViewById<TextView>(Resource.Id.txtTotalAccountsValue);
            txtInvestments = itemView.FindViewById<TextView>(Resource.Id.txtInvestments);
            txtInvestmentsAsOf = itemView.FindViewById<TextView>(Resource.Id.txtInvestmentsAsOf);
            txtBalanceExplanation = itemView.FindViewById<TextView>(Resource.Id.txtBalanceExplanation);
            txtLinkedDependentsTitle = itemView.FindViewById<TextView>(Resource.Id.txtLinkedDependentsTitle);
            txtBenefitValue = itemView.FindViewById<TextView>(Resource.Id.txtBenefitValue);

            imgAccountIcon = itemView.FindViewById<ImageView>(Resource.Id.imgAccountIcon);
            imgRecentTxnIcon = itemView.FindViewById<ImageView>(Resource.Id.imgRecentTxnIcon);
            imgInvstIcon = itemView.FindViewById<ImageView>(Resource.Id.imgInvstIcon);
            imgTaxStatementIcon = itemView.FindViewById<ImageView>(Resource.Id.imgTaxStatementIcon);
            imgFsaStoreIcon = itemView.FindViewById<ImageView>(Resource.Id.imgFsaStoreIcon);

            dividerLineView1 = itemView.FindViewById<View>(Resource.Id.dividerLineView1);
            dividerLineView2 = itemView.FindViewById<View>(Resource.Id.dividerLineView2);
            dependentsGridView = itemView.FindViewById<GridView>(Resource.Id.dependentsGridView);
            space1 = itemView.FindViewById<View>(Resource.Id.space1);
            space2 = itemView.FindViewById<View>(Resource.Id.space2);
        }
    }
}
