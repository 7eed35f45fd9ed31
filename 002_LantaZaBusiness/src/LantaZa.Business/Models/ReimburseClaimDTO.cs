/*
 * Collects the input for a reimbursement claim: the user and claimant, an existing claim detail
 * ID, the reimbursement method, service dates, category and code, amount, destination plan,
 * descriptive text and the IDs of uploaded files.
 */
using System;
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class ReimburseClaimDTO
    {
        public long UserID { get; set; }

        public long ExistingClaimDetailID { get; set; }

        public long ClaimantUserID { get; set; }

        public int ReimbursementMethodID { get; set; }

        public DateTime ServiceStartDate { get; set; }

        public DateTime ServiceEndDate { get; set; }

        public decimal Amount { get; set; }

        public int ServiceCategoryID { get; set; }

        public int ServiceCodeID { get; set; }

        public long DestinationPlanID { get; set; }

        public string ProviderDescription { get; set; }

        public string ServiceDescription { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// The only nullable date here, so a claim may be sent without a received date.
        /// </summary>
        public DateTime? ClaimReceivedDate { get; set; }

        public List<long> UploadedZipLineFileIDs { get; set; }
    }
}
