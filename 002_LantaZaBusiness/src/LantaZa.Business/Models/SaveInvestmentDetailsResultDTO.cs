/*
 * Confirms saved investment settings with the account owner and number, allocations and model as
 * text, a numeric confirmation number, the processor and the confirmation date as a string.
 */
namespace LantaZa.Business.Models
{
    public class SaveInvestmentDetailsResultDTO
    {
        public string AccountOwner { get; set; }

        public string AccountNumber { get; set; }

        public string FutureContributionsAllocation { get; set; }

        public string CashAllocation { get; set; }

        public string InvestmentModel { get; set; }

        public int ConfirmationNumber { get; set; }

        public string Processor { get; set; }

        public string ConfirmationDate { get; set; }
    }
}
