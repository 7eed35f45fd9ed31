using System;
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    /// <summary>
    /// No constructor or initialisers, so every property starts at its type default (0, null,
    /// DateTime.MinValue) until the caller sets it.
    /// </summary>
    public class ReimburseClaimsVaultClaimDTO //This is the model that the actual Vault call takes in
    {
        public Int64 UserID { get; set; } //The user the claim belongs to
        /// <summary>
        /// Since the default is 0, leaving this unset makes the claim read as new.
        /// </summary>
        public Int64 ExistingClaimDetailID { get; set; } //Identifies a updated existing claim. Pass 0 for a new claim.
        public Int64 ClaimantUserID { get; set; } //The user the claim will be submitted for
        public Int32 ReimbursementMethodID { get; set; } //The reimbursement method
        public DateTime ServiceStartDate { get; set; } //The start date of the service
        public DateTime ServiceEndDate { get; set; } //The end date of the servie
        public Decimal Amount { get; set; } //The cost of the service
        public Int32 ServiceCategoryID { get; set; } //The category the claim falls under
        public Int32 ServiceCodeID { get; set; } //The code of the category
        public Int64 DestinationPlanID { get; set; } //The plan the claim is directed towards
        public String ProviderDescription { get; set; } //A description of the provider
        public String ServiceDescription { get; set; } //A description of the service
        public String Note { get; set; } //A note
        public DateTime? ClaimReceivedDate { get; set; } //Date the claim was received
        /// <summary>
        /// Stays null unless the caller assigns a list.
        /// </summary>
        public List<Int64> UploadedZipLineFileIDs { get; set; } //The IDs of the files to associate with the claim
    }
}
