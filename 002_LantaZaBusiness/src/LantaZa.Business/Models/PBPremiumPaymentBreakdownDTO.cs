/*
 * Records how much of a payment was applied to one named coverage.
 */
namespace LantaZa.Business.Models
{
    public class PBPremiumPaymentBreakdownDTO
    {
        public string CoverageName { get; set; }

        public decimal AmountApplied { get; set; }
    }
}
