/*
 * Binds a list of account records to a RecyclerView, picking one of four row layouts per account
 * and filling it with currency amounts, plan-specific explanation text and optional theme colors.
 * GetItemViewType classifies each account, OnCreateViewHolder inflates the matching layout into an
 * AccountDetailViewHolder, and OnBindViewHolder repeats the same classification to decide which
 * fields to fill, so the two branch orders must stay identical. Taps on the recent transactions,
 * investments and tax statement rows go through SetClickHandler, which keeps one handler per view
 * in a shared dictionary, and are raised as events carrying the bound account. Theme colors come
 * from the login details held by Singleton.Instance.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.AppConstants;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using Android.Graphics.Drawables;
using Android.Util;

namespace LantaZa.AndroidApp.Src.Adapters
{
    /// <summary>
    /// Rows are recycled across accounts of the same view type, which is why binding clears stale
    /// text, swaps the dependents adapter and replaces click handlers instead of only adding them.
    /// </summary>
    public class AccountDetailAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Used for inflating rows, reading string resources, building the dependents adapter and
        /// logging bind errors.
        /// </summary>
        private Context context;
        /// <summary>
        /// Backing list read by position in ItemCount, GetItemViewType and OnBindViewHolder.
        /// </summary>
        private IList<AccountDetailsDTO> accList;
        private const string Tag = "***LantaZa.AccountDetailsActivity***";
        /// <summary>
        /// Maps each row view to the one Click handler currently attached to it, so SetClickHandler
        /// can detach it before attaching a new one; entries live as long as the adapter.
        /// </summary>
        private readonly Dictionary<Android.Views.View, EventHandler> clickHandlers = new Dictionary<Android.Views.View, EventHandler>();

        /// <summary>
        /// Raised with the account bound to the row when its recent transactions row is tapped; the
        /// investments and tax statements events below work the same way for their rows.
        /// </summary>
        public event EventHandler<AccountDetailsDTO> RecentTransactionsClick;
        public event EventHandler<AccountDetailsDTO> ViewInvestmentsClick;
        public event EventHandler<AccountDetailsDTO> TaxStatementsClick;

        public AccountDetailAdapter(Context context, IList<AccountDetailsDTO> accList) : base()
        {
            this.context = context;
            this.accList = accList;
        }

        void RecentTransactionsOnClick(AccountDetailsDTO account)
        {
            RecentTransactionsClick?.Invoke(this, account);
        }

        void ViewInvestmentsOnClick(AccountDetailsDTO account)
        {
            ViewInvestmentsClick?.Invoke(this, account);
        }

        void TaxStatementsOnClick(AccountDetailsDTO account)
        {
            TaxStatementsClick?.Invoke(this, account);
        }

        /// <summary>
        /// Replaces, rather than adds to, the click handler on a view. A recycled view is rebound
        /// to a different account, so a plain += would leave the earlier handler attached and one
        /// tap would raise the event for both the old and the new account; keeping the previous
        /// delegate in clickHandlers is what lets it be removed with -=.
        /// </summary>
        private void SetClickHandler(Android.Views.View view, Action action)
        {
            if (clickHandlers.TryGetValue(view, out EventHandler previous))
            {
                view.Click -= previous;
            }
            EventHandler handler = delegate { action(); };
            clickHandlers[view] = handler;
            view.Click += handler;
        }

        /// <summary>
        /// Counts whatever list is current, so after UpdateList it reflects the new list.
        /// </summary>
        public override int ItemCount => accList.Count;

        /// <summary>
        /// Only swaps the reference; no change notification is raised by this method.
        /// </summary>
        public void UpdateList(IList<AccountDetailsDTO> accList)
        {
            this.accList = accList;
        }

        /// <summary>
        /// Returns the same list instance the adapter reads, not a copy, so changes to it affect
        /// later binds.
        /// </summary>
        public IList<AccountDetailsDTO> GetAccounts() { return accList; }

        /// <summary>
        /// Fills a recycled holder for the account at position. The cast succeeds because
        /// OnCreateViewHolder always builds an AccountDetailViewHolder, inflated with the layout
        /// GetItemViewType chose for this account's category.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as AccountDetailViewHolder;
            AccountDetailsDTO account = accList[position];

            try
            {
                // planStructureId== 2 is Support Plan (HSA etc)
                bool isInvestmentsPlan = (account.PlanStructureID == 2);

                // Theme colors apply only when the login has a customizable element id above zero;
                // Color.ParseColor throws on a color string it cannot parse, which lands in the
                // catch below.
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    string iconColor = Singleton.Instance.LoginDetails.IconColor;
                    vh.imgAccountIcon.SetColorFilter(Color.ParseColor(iconColor));
                    vh.imgRecentTxnIcon.SetColorFilter(Color.ParseColor(iconColor));
                    vh.txtAccountDetailTitle.SetTextColor(Color.ParseColor(iconColor));
                    vh.txtLinkedDependentsTitle.SetTextColor(Color.ParseColor(iconColor));
                    vh.dividerLineView1.SetBackgroundColor(Color.ParseColor(iconColor));
                    vh.dividerLineView2.SetBackgroundColor(Color.ParseColor(iconColor));

                    // get the background of the balance layout, which is a layer drawable
                    // this lets us change the background circle's color, while keeping the shadow
                    var balanceBgLayerDrawable = (LayerDrawable)vh.lytBalanceRow.Background;

                    // get the correct layer with the id from the xml layout 
                    GradientDrawable balanceBgDrawable =
                        (GradientDrawable)balanceBgLayerDrawable.FindDrawableByLayerId(Resource.Id.v_background);

                    // finally, set the color of that layer to iconColor
                    balanceBgDrawable.SetColor(Color.ParseColor(iconColor));

                    // set the balance layout's background to the modified drawable
                    vh.lytBalanceRow.Background = balanceBgLayerDrawable;

                    // Non-investment rows recolor the explanation box with a 0.5-tinted version of
                    // the icon color; investment rows tint the investments and tax statement icons
                    // instead.
                    if (!isInvestmentsPlan)
                    {
                        // get the drawable for the white/tinted background of the balance explanation
                        var balanceExplanationBgDrawable = (GradientDrawable)vh.lytBalanceExplanation.Background;
                        balanceExplanationBgDrawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
                        vh.lytBalanceExplanation.Background = balanceExplanationBgDrawable;
                    }
                    else
                    {
                        vh.imgInvstIcon.SetColorFilter(Color.ParseColor(iconColor));
                        vh.imgTaxStatementIcon.SetColorFilter(Color.ParseColor(iconColor));
                    }
                }

                // Plan name, year-to-date reimbursements, pending debits and the disbursable
                // balance are set for every account type.
                vh.txtPlanName.Text = account.Name;
                vh.txtReimbursementsYtd.Text = AppUtils.ConvertToCurrency(account.ReimbursementYeartoDateAmount);
                vh.txtPendingDebits.Text = AppUtils.ConvertToCurrency(account.PendingDebits);

                // The formatted balance is kept in balanceString because the FSA grace-period row
                // reuses the same text.
                string balanceString = AppUtils.ConvertToCurrency(account.DisbursableBalance);
                vh.txtBalance.Text = balanceString;

                // A fresh LinkedDependentsAdapter is built on each bind; setting null when there
                // are no dependents clears any grid left over from the account previously bound to
                // this recycled view.
                if (account.LinkedDependents.Count > 0)
                {
                    LinkedDependentsAdapter linkedDepAdapter = new LinkedDependentsAdapter(context, account.LinkedDependents);
                    vh.dependentsGridView.Adapter = linkedDepAdapter;
                }
                else
                {
                    vh.dependentsGridView.Adapter = null;
                }

                // Every account type wires the recent transactions row; the lambda captures this
                // bind's account, so the event carries the account currently shown.
                SetClickHandler(vh.lytRecentTransactions, () => RecentTransactionsOnClick(account));

                // Investments render
                if (isInvestmentsPlan)
                {
                    // Account Overview
                    vh.txtContributionsYtd.Text = AppUtils.ConvertToCurrency(account.ContributionsToDate);
                    vh.txtcontributionsPerPayPeriod.Text = AppUtils.ConvertToCurrency(account.PerPayPeriodContribution); 
                    // Total value is the disbursable balance plus the investment balance, e.g.
                    // 1,200.00 + 3,800.00 gives 5,000.00; with decimal? arithmetic a null on
                    // either side makes the total null.
                    decimal? totalAccountValue = account.DisbursableBalance + account.InvestmentBalance;
                    string totalAccountsValueString = AppUtils.ConvertToCurrency(totalAccountValue);
                    vh.txtTotalAccountsValue.Text = totalAccountsValueString;
                    vh.txtInvestments.Text = AppUtils.ConvertToCurrency(account.InvestmentBalance);
                    // The label is the localized as-of prefix, a space, then the investment
                    // balance date formatted with its time.
                    vh.txtInvestmentsAsOf.Text = context.Resources.GetString(Resource.String.accDetails_investments_as_of) + " " + AppUtils.ConvertDateTimeToStringWithTime(account.InvestmentBalanceAsofDate);

                    // The investments link shows only for an account with participant plan status
                    // 1 that both allows investments and is enrolled in them; otherwise the link
                    // and its spacer are hidden.
                    if (account.ParticipantPlanStatusID == 1 && account.IsAllowInvestmentEnabled && account.IsInvestmentEnrolled)
                    {
                        vh.lytViewInvestments.Visibility = Android.Views.ViewStates.Visible;
                        SetClickHandler(vh.lytViewInvestments, () => ViewInvestmentsOnClick(account));
                    }
                    else
                    {
                        vh.space1.Visibility = Android.Views.ViewStates.Gone;
                        vh.lytViewInvestments.Visibility = Android.Views.ViewStates.Gone;
                    }

                    // Tax statements follow the same pattern, gated only by
                    // IsAccountStatementsEnabled, with space2 as the spacer.
                    if (account.IsAccountStatementsEnabled)
                    {
                        vh.lytTaxStatements.Visibility = Android.Views.ViewStates.Visible;
                        SetClickHandler(vh.lytTaxStatements, () => TaxStatementsOnClick(account));
                    }
                    else
                    {
                        vh.space2.Visibility = Android.Views.ViewStates.Gone;
                        vh.lytTaxStatements.Visibility = Android.Views.ViewStates.Gone;
                    }
                }

                // FSA renders
                else if (account.PlanType.Equals("FSA") || account.PlanType.Equals("LFSA"))
                {
                    // FSA and LFSA rows add the annual election and contribution figures to the
                    // common fields.
                    vh.txtAnnualElection.Text = AppUtils.ConvertToCurrency(account.AnnualElectionAmount);
                    vh.txtContributionsYtd.Text = AppUtils.ConvertToCurrency(account.ContributionsToDate);
                    vh.txtcontributionsPerPayPeriod.Text = AppUtils.ConvertToCurrency(account.PerPayPeriodContribution); 

                    // grace period
                    if (account.IsInGracePeriod && account.DisbursableBalance > 0)
                    {
                        // The grace-period row appears only while in the grace period with a
                        // balance above zero and repeats the formatted balance; otherwise its text
                        // is cleared so a recycled row shows no earlier account's amount.
                        vh.lytAvailableGracePeriodAmount.Visibility = Android.Views.ViewStates.Visible;
                        vh.txtAvailableGracePeriodAmount.Text = balanceString;
                    }
                    else
                    {
                        vh.lytAvailableGracePeriodAmount.Visibility = Android.Views.ViewStates.Gone;
                        vh.txtAvailableGracePeriodAmount.Text = "";
                    }

                    // A positive carryover balance shows the carryover row and switches to the
                    // carryover wording; zero or less hides the row and uses the plain
                    // available-balance wording.
                    if (account.CarryoverBalance > 0)
                    {
                        vh.lytCarryOverBalance.Visibility = Android.Views.ViewStates.Visible;
                        vh.txtCarryoverBalance.Text = AppUtils.ConvertToCurrency(account.CarryoverBalance);
                        vh.txtBalanceExplanation.Text = context.Resources.GetString(Resource.String.accDetails_available_balance_carryover);
                    }
                    else
                    {
                        vh.lytCarryOverBalance.Visibility = Android.Views.ViewStates.Gone;
                        vh.txtBalanceExplanation.Text = context.Resources.GetString(Resource.String.accDetails_available_balance);
                    }
                }

                // HRA render
                else if (account.PlanType.Equals("HRA"))
                {
                    // HRA rows show the benefit value in place of election and contribution
                    // figures.
                    vh.txtBenefitValue.Text = AppUtils.ConvertToCurrency(account.BenefitValue);

                    if (account.CarryoverBalance > 0)
                    {
                        vh.lytCarryOverBalance.Visibility = Android.Views.ViewStates.Visible;
                        vh.txtCarryoverBalance.Text = AppUtils.ConvertToCurrency(account.CarryoverBalance);
                        // FundingMethodID = 1 is Benefit Amount, FundingMethodID = 2 is Available Balance
                        vh.txtBalanceExplanation.Text = account.EmployerFundingMethodID == 1 ?
                            context.Resources.GetString(Resource.String.accDetails_available_balance_hra_carryover) :
                            context.Resources.GetString(Resource.String.accDetails_available_balance_hra_available_carryover);
                    }
                    else
                    {
                        vh.lytCarryOverBalance.Visibility = Android.Views.ViewStates.Gone;
                        // Without a carryover the wording still depends on the funding method: 1
                        // picks the benefit-amount text and any other value, not only 2, picks the
                        // available-balance text.
                        vh.txtBalanceExplanation.Text = account.EmployerFundingMethodID == 1 ? 
                            context.Resources.GetString(Resource.String.accDetails_available_balance_hra) : 
                            context.Resources.GetString(Resource.String.accDetails_available_balance_hra_available);
                    }
                }

                // Health Care Renders
                else
                {
                    // Every account that is not structure 2 and not an FSA, LFSA or HRA plan type
                    // lands here, with the FSA fields but no grace-period row and health-care
                    // wording.
                    vh.txtAnnualElection.Text = AppUtils.ConvertToCurrency(account.AnnualElectionAmount);
                    vh.txtContributionsYtd.Text = AppUtils.ConvertToCurrency(account.ContributionsToDate);  
                    vh.txtcontributionsPerPayPeriod.Text = AppUtils.ConvertToCurrency(account.PerPayPeriodContribution); 

                    if (account.CarryoverBalance > 0)
                    {
                        vh.lytCarryOverBalance.Visibility = Android.Views.ViewStates.Visible;
                        vh.txtCarryoverBalance.Text = AppUtils.ConvertToCurrency(account.CarryoverBalance);
                        vh.txtBalanceExplanation.Text = context.Resources.GetString(Resource.String.accDetails_available_balance_healthcare_carryover);
                    }
                    else
                    {
                        vh.lytCarryOverBalance.Visibility = Android.Views.ViewStates.Gone;
                        vh.txtBalanceExplanation.Text = context.Resources.GetString(Resource.String.accDetails_available_balance_healthcare);
                    }
                }

            }
            catch (Java.Lang.Exception ex)
            {
                // Errors while binding are logged under Tag and recorded against the accounts
                // detail page id; the row keeps whatever was filled before the error.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(context, ex, (int)AppEnums.PageId.AccountsDetail);
            }
        }

        /// <summary>
        /// Classifies an account into view type 1 to 4. PlanStructureID 2 is tested first, so an
        /// account with structure 2 and plan type FSA is type 1, not 2; string.Equals is exact and
        /// case-sensitive, so a plan type of fsa falls through to type 4.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            AccountDetailsDTO account = accList[position];
            bool isInvestmentType = (account.PlanStructureID == 2);
            if (isInvestmentType)
            {
                return 1; // 1 is the layout for Investments items
            }
            else if (account.PlanType.Equals("FSA") || account.PlanType.Equals("LFSA"))
            {
                return 2; // 2 is the layout for FSA items
            }
            else if (account.PlanType.Equals("HRA"))
            {
                return 3; // 3 is the layout for HRA items
            }
            else
            {
                return 4; // 4 is the layout for Health Care items
            }
        }

        /// <summary>
        /// Inflates the layout for the view type from GetItemViewType; since that method returns
        /// only 1 to 4, each call matches one branch. Passing attachToRoot false leaves attaching
        /// the row to the RecyclerView.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            AccountDetailViewHolder viewHolder = null;

            if (viewType == 1)
            {
                viewHolder = new AccountDetailViewHolder(Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.item_account_detail_investments, parent, false));
            }
            else if (viewType == 2)
            {
                viewHolder = new AccountDetailViewHolder(Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.item_account_detail_fsa, parent, false));
            }
            else if (viewType == 3)
            {
                viewHolder = new AccountDetailViewHolder(Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.item_account_detail_hra, parent, false));
            }
            else if (viewType == 4)
            {
                viewHolder = new AccountDetailViewHolder(Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.item_account_detail_healthcare, parent, false));
            }

            return viewHolder;
        }
    }
}
