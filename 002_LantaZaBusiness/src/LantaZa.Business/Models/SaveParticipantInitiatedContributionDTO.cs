/*
 * Carries a contribution for a participant plan: tax year, funding method ID, amount, source bank
 * account and a note.
 */
namespace LantaZa.Business.Models
{
    public class SaveParticipantInitiatedContributionDTO
    {
        public long ParticipantPlanID { get; set; }

        public int TaxYear { get; set; }

        public int TaxTreatmentFundingMethodID { get; set; }

        public decimal Amount { get; set; }

        public long UserBankID { get; set; }

        public string Note { get; set; }
    }
}
