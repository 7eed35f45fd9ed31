namespace LantaZa.Business.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Responsible for providing Account Details
    /// </summary>
    public class AccountDetailsDTO
    {
        /// <summary>
        /// Employer Elegible Plan ID mapping
        /// </summary>
        public long ParticipantPlan_ID { get; set; }

        /// <summary>
        /// Plan Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Plan Type
        /// </summary>
        public string PlanType { get; set; }

        /// <summary>
        /// Same name and type as BenefitDTO.PlanStructureID. As a non-nullable int it reads 0 when
        /// unset. The non-nullable dates in this class read DateTime.MinValue when unset, which the
        /// AppUtils date formatters render as an empty string.
        /// </summary>
        public int PlanStructureID { get; set; }

        /// <summary>
        /// Linked Dependents
        /// </summary>
        public List<DependentDTO> LinkedDependents { get; set; }

        /// <summary>
        /// Participant Contribution amount
        /// </summary>
        public decimal AnnualElectionAmount { get; set; }

        /// <summary>
        /// Claims paid amount for the account
        /// </summary>
        public decimal ReimbursementYeartoDateAmount { get; set; }

        /// <summary>
        /// Claims pending debits amount for the account
        /// </summary>
        public decimal PendingDebits { get; set; }

        /// <summary>
        /// Contribution cycles to date amount
        /// </summary>
        public decimal ContributionsToDate { get; set; }

        /// <summary>
        /// Contribution per pay period amount, either current/previous pay period
        /// </summary>
        public decimal PerPayPeriodContribution { get; set; }

        /// <summary>
        /// Disbursable balance amount
        /// </summary>
        public decimal DisbursableBalance { get; set; }

        /// <summary>
        /// Carryover balance amount
        /// </summary>
        public decimal CarryoverBalance { get; set; }

        /// <summary>
        /// Indeicated if account is in grace perios or not
        /// </summary>
        public bool IsInGracePeriod { get; set; }

        /// <summary>
        /// Gets or sets the investment balance.
        /// </summary>
        /// <value>
        /// The investment balance.
        /// </value>
        public decimal InvestmentBalance { get; set; }

        /// <summary>
        /// Gets or sets the investment balance asof date.
        /// </summary>
        /// <value>
        /// The investment balance asof date.
        /// </value>
        public DateTime InvestmentBalanceAsofDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is allow investment enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is allow investment enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowInvestmentEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is investment enrolled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is investment enrolled; otherwise, <c>false</c>.
        /// </value>
        public bool IsInvestmentEnrolled { get; set; }

        /// <summary>
        /// Contribution per pay period amount of prior pay periodfor gap events
        /// </summary>
        public decimal PriorPerPayPeriodContribution { get; set; }

        /// <summary>
        /// Gets or sets the plan effective date.
        /// </summary>
        public DateTime PlanEffectiveDate { get; set; }

        /// <summary>
        /// Identifies if account statements feature is enabled for account.
        /// </summary>
        public bool IsAccountStatementsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the benefit value.
        /// </summary>
        public decimal BenefitValue { get; set; }

        /// <summary>
        /// Gets or sets the employer funding method ID.
        /// </summary>
        public int EmployerFundingMethodID { get; set; }

        /// <summary>
        /// Gets or sets the participant plan status ID.
        /// </summary>
        public int ParticipantPlanStatusID { get; set; }
    }
}
