namespace LantaZa.Business.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Expense totals as exact decimal amounts, plus breakdown lists by service and by claimant.
    /// </summary>
    public class ExpensesDTO
    {
        /// <summary>
        /// Gets or sets the total expenses.
        /// </summary>
        /// <value>
        /// The Total expenses amount.
        /// </value>
        public decimal TotalExpenses { get; set; }

        /// <summary>
        /// The totals default to 0 when unset, and the breakdown lists stay null unless assigned.
        /// </summary>
        public decimal TotalIneligibleAmount { get; set; }

        public decimal TotalEligibleExpenses { get; set; }

        public decimal TotalPaidExpenses { get; set; }

        public decimal TotalUnpaidAmount { get; set; }
        
        /// <summary>
        /// Gets or sets the expenses breakdown by service.
        /// </summary>
        /// <value>
        /// The expenses breakdown by service.
        /// </value>
        public IList<ExpensesBreakdownByServiceDTO> ExpensesBreakdownByService { get; set; }

        /// <summary>
        /// Gets or sets the expenses breakdown by claimant.
        /// </summary>
        /// <value>
        /// The expenses breakdown by claimant.
        /// </value>
        public IList<ExpensesBreakdownByClaimantDTO> ExpensesBreakdownByClaimant { get; set; }
    }
}
