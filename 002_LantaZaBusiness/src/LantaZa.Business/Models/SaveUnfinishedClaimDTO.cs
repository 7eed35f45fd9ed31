/*
 * Holds a claim saved before it is complete, with participant, claimant, service dates, amount,
 * text fields and the IDs of uploaded files.
 */
using System;
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class SaveUnfinishedClaimDTO
    {
        public long ParticipantID { get; set; }

        public long ClaimantUserID { get; set; }

        public DateTime ServiceStartDate { get; set; }

        public DateTime ServiceEndDate { get; set; }

        /// <summary>
        /// Category, code, destination plan and payment method are nullable, so a partial claim may
        /// leave any of them unset.
        /// </summary>
        public int? ServiceCategoryID { get; set; }

        public int? ServiceCodeID { get; set; }

        public long? DestinationPlanID { get; set; }

        public int? ClaimPaymentMethodID { get; set; }

        public decimal Amount { get; set; }

        public string ProviderDescription { get; set; }

        public string ServiceDescription { get; set; }

        public string Note { get; set; }

        public List<long> UploadedZipLineFileIDs { get; set; }
    }
}
