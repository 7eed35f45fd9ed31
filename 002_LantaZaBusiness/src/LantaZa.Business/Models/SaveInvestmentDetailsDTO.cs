/*
 * Carries investment settings to save for a participant plan: change and cash flags, an integer
 * allocation percentage, a cash amount, an investment model ID and per-fund details.
 */
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class SaveInvestmentDetailsDTO
    {
        public bool IsDetailChanged { get; set; }

        public bool IsCashInvested { get; set; }

        public long TpaID { get; set; }

        public long ParticipantPlanID { get; set; }

        public int InvestmentAllocationPercentage { get; set; }

        public decimal Cash { get; set; }

        public int InvestmentModelID { get; set; }

        public List<SaveFundDetailsDTO> FundDetails { get; set; }
    }
}
