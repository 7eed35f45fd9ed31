/*
 * Supplies a claim page with its claimants, a reimbursement method ID, a flag for overriding that
 * method, and the services to choose from.
 */
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class SnapClaimPageDetailDTO
    {
        public List<ClaimantDTO> Claimants { get; set; }

        public int ReimbursementMethodID { get; set; }

        public bool IsAllowOverrideParticipantReimbursementMethod { get; set; }

        public IList<ServiceDTO> Services { get; set; }
    }
}
