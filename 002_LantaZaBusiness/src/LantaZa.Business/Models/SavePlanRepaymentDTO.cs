/*
 * Carries a repayment against a claim process from a bank account, with amount, notes, signature,
 * initial and an authorization date kept as a string.
 */
namespace LantaZa.Business.Models
{
    public class SavePlanRepaymentDTO
    {
        public long UserID { get; set; }

        public long ClaimProcessID { get; set; }

        public long UserBankID { get; set; }

        public decimal Amount { get; set; }

        public string Notes { get; set; }

        public string Signature { get; set; }

        public string Initial { get; set; }

        public string AuthorizationDate { get; set; }
    }
}
