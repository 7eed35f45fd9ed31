namespace LantaZa.Business.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Returns InvestmentDetailsDTO values
    /// </summary>
    public class InvestmentDetailsDTO
    {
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
        /// Gets or sets the investment up to amount.
        /// </summary>
        /// <value>
        /// The investment up to amount.
        /// </value>
        public decimal InvestmentUpto { get; set; }

        /// <summary>
        /// Gets or sets the investment allocation percentage.
        /// </summary>
        /// <value>
        /// The investment allocation percentage.
        /// </value>
        public int InvestmentAllocationPercentage { get; set; }

        /// <summary>
        /// Gets or sets the investment models.
        /// </summary>
        /// <value>
        /// The investment models.
        /// </value>
        public List<InvestmentModelDTO> InvestmentModels { get; set; }

        /// <summary>
        /// Gets or sets the portfolio details.
        /// </summary>
        /// <value>
        /// The portfolio details.
        /// </value>
        public List<PortfolioDetailsDTO> PortfolioDetails { get; set; }

        /// <summary>
        /// Gets or sets the statement of investment policy link.
        /// </summary>
        /// <value>
        /// The statement of investment policy link.
        /// </value>
        public string StatementOfInvestmentPolicyLink { get; set; }

        /// <summary>
        /// Gets or sets the investment disclaimer link.
        /// </summary>
        /// <value>
        /// The investment disclaimer link.
        /// </value>
        public string InvestmentDisclaimerLink { get; set; }

        /// <summary>
        /// Gets or sets the privacy policy link.
        /// </summary>
        /// <value>
        /// The privacy policy link.
        /// </value>
        public string PrivacyPolicyLink { get; set; }
    }
}
