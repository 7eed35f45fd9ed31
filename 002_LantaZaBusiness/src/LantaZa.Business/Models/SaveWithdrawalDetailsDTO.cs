/*
 * Carries a withdrawal: user and participant, destination plan, amount, distribution method, note,
 * login and organization names, and a qualified flag.
 */
namespace LantaZa.Business.Models
{
    public class SaveWithdrawalDetailsDTO
    {
        public long UserID { get; set; }

        public long ParticipantID { get; set; }

        public int DestinationPlanID { get; set; }

        public decimal Amount { get; set; }

        public int DistributionMethodID { get; set; }

        public string Note { get; set; }

        public string LoginName { get; set; }

        public string OrganizationName { get; set; }

        public bool IsQualified { get; set; }
    }
}
