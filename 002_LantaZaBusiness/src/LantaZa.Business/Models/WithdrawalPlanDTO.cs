/*
 * Describes one plan on a withdrawal page: participant plan ID, code, name, balance, and whether
 * to show a non-qualified disclaimer and its text.
 */
namespace LantaZa.Business.Models
{
    public class WithdrawalPlanDTO
    {
        public long ParticipantPlanID { get; set; }

        public string PlanCode { get; set; }

        public string PlanName { get; set; }

        public decimal Balance { get; set; }

        public bool IsDisplayNonQualifiedDisclaimer { get; set; }

        public string NonQualifiedDisclaimerText { get; set; }
    }
}
