/*
 * Collects a claim submission with organization and participant identity, login name, claimant,
 * reimbursement method, service dates, category and code, amount, provider, service description,
 * notes, destination plan and uploaded file IDs.
 */
using System;
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class SaveSnapClaimDTO
    {
        public long OrganizationID { get; set; }

        public string OrganizationName { get; set; }

        public string LoginName { get; set; }

        public long ParticipantID { get; set; }

        public long UserID { get; set; }

        public long ClaimantUserID { get; set; }

        public int ReimbursementMethodID { get; set; }

        public DateTime ServiceStartDate { get; set; }

        public DateTime ServiceEndDate { get; set; }

        public int ServiceCategoryID { get; set; }

        public int ServiceCodeID { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// Named Provider and Notes here, where the other claim DTOs in this folder use
        /// ProviderDescription and Note.
        /// </summary>
        public string Provider { get; set; }

        public string ServiceDescription { get; set; }

        public string Notes { get; set; }

        public long DestinationPlanID { get; set; }

        public List<long> UploadedZipLineFileIDs { get; set; }
    }
}
