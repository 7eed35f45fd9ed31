/*
 * Pairs one plan's ID and name with its balance.
 */
namespace LantaZa.Business.Models
{
    public class PBPlanDTO
    {
        public long PlanID { get; set; }

        public string PlanName { get; set; }

        public decimal Balance { get; set; }
    }
}
