/*
 * Carries one elected coverage: its benefit name, tier, dependents as a single string, and cost.
 */
namespace LantaZa.Business.Models
{
    public class ElectedCoverageDTO
    {
        public string BenefitName { get; set; }

        public string Tier { get; set; }

        public string Dependents { get; set; }

        public decimal Cost { get; set; }
    }
}
