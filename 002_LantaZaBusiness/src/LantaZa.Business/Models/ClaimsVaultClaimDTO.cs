/*
 * Carries a stored claim with its service dates, total amount, reimbursement method, descriptions
 * and note, plus the files attached to it; each attached file pairs a name with an ID and a GUID.
 */
namespace LantaZa.Business.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents Claims Vault Claims
    /// </summary>
    public class ClaimsVaultClaimDTO
    {
        /// <summary>
        /// Claim detail ID
        /// </summary>
        public long ClaimDetailID { get; set; }

        /// <summary>
        /// Claim Process ID
        /// </summary>
        public long ClaimProcessID { get; set; }

        public long ClaimantUserID { get; set; }

        public DateTime ServiceStartDate { get; set; }

        public DateTime ServiceEndDate { get; set; }

        public decimal TotalClaimAmount { get; set; }

        public int ReimbursementMethodID { get; set; }

        public string ProviderDescription { get; set; }

        public string ServiceDescription { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// The received date is nullable, unlike the service dates, so a claim may carry no
        /// received date.
        /// </summary>
        public DateTime? ClaimReceivedDate { get; set; }

        /// <summary>
        /// Nothing here creates this list, so it stays null until a caller assigns it.
        /// </summary>
        public List<ClaimZipLineFileDTO> ClaimZipLineFiles { get; set; }
    }

    public class ClaimZipLineFileDTO
    {
        public long ClaimZipLineFileID { get; set; }

        public string FileName { get; set; }

        public Guid FileGUID { get; set; }
    }
}
