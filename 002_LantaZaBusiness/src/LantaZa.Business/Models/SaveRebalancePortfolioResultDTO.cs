/*
 * Confirms a portfolio rebalance with account number, numeric confirmation number, processor,
 * confirmation date as text and the current investment model.
 */
namespace LantaZa.Business.Models
{
    public class SaveRebalancePortfolioResultDTO
    {
        public string AccountNumber { get; set; }

        public int ConfirmationNumber { get; set; }

        public string Processor { get; set; }

        public string ConfirmationDate { get; set; }

        public string CurrentInvestmentModel { get; set; }
    }
}
