/*
 * Supplies a withdrawal page with its plans, a reimbursement method ID and a flag for overriding
 * that method.
 */
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class WithdrawalPageDetailsDTO
    {
        public List<WithdrawalPlanDTO> Plans { get; set; }

        public int ReimbursementMethodID { get; set; }

        public bool IsAllowOverrideParticipantReimbursementMethod { get; set; }
    }
}
