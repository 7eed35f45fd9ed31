using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    /// <summary>
    /// Confirmation details for a liquidation to savings. ConfirmationDate is a preformatted
    /// string, not a DateTime. LiquidateToSavingsFunds has the same PortfolioDetailsDTO element
    /// type as LiquidateToSavingsDTO and InvestmentDetailsDTO.PortfolioDetails. AccountNumber is
    /// held as text.
    /// </summary>
    public class LiquidateToSavingsConfirmationDTO
    {

        /// <summary>
        /// Gets or sets the account owner.
        /// </summary>
        /// <value>
        /// The account owner.
        /// </value>
        public string AccountOwner { get; set; }

        /// <summary>
        /// Gets or sets the account number.
        /// </summary>
        /// <value>
        /// The account number.
        /// </value>
        public string AccountNumber { get; set; }

        /// <summary>
        /// Gets or sets the liquidation amount.
        /// </summary>
        /// <value>
        /// The liquidation amount.
        /// </value>
        public decimal LiquidationAmount { get; set; }

        /// <summary>
        /// Gets or sets the investment balance.
        /// </summary>
        /// <value>
        /// The investment balance.
        /// </value>
        public decimal InvestmentBalance { get; set; }

        /// <summary>
        /// Gets or sets the confirmation number.
        /// </summary>
        /// <value>
        /// The confirmation number.
        /// </value>
        public string ConfirmationNumber { get; set; }

        /// <summary>
        /// Gets or sets the processor.
        /// </summary>
        /// <value>
        /// The processor.
        /// </value>
        public string Processor { get; set; }

        /// <summary>
        /// Gets or sets the confirmation date.
        /// </summary>
        public string ConfirmationDate { get; set; }
        /// <summary>
        /// Gets or sets the liquidate to savings funds.
        /// </summary>
        /// <value>
        /// The liquidate to savings funds.
        /// </value>
        public IList<PortfolioDetailsDTO> LiquidateToSavingsFunds { get; set; }

    }
}
