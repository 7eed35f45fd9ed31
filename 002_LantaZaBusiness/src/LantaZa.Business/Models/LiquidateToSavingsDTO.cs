using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    /// <summary>
    /// Investment balance and funds for a liquidation to savings, with ErrorMessage as text for the
    /// caller.
    /// </summary>
    public class LiquidateToSavingsDTO
    {
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the investment balance.
        /// </summary>
        public decimal InvestmentBalance { get; set; }

        /// <summary>
        /// Gets or sets the liquidate to savings funds.
        /// </summary>
        /// <value>
        /// The liquidate to savings funds.
        /// </value>
        public IList<PortfolioDetailsDTO> LiquidateToSavingsFunds { get; set; }
    }
}
