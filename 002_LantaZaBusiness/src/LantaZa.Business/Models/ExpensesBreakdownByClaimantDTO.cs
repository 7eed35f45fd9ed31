namespace LantaZa.Business.Models
{
    /// <summary>
    /// Claimant is display text, not an ID.
    /// </summary>
    public class ExpensesBreakdownByClaimantDTO
    {   
        /// <summary>
        /// Claimant associated with an expense
        /// </summary>
        public string Claimant { get; set; }

        /// <summary>
        /// Service cost amount by Claimant
        /// </summary>
        public decimal Amount { get; set; }
    }
}
