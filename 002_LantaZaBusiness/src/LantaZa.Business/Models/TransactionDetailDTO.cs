/*
 * Describes one row in a claims list, card declines and premium payments included, and derives the
 * text, amount and date used to filter and sort it. GetSearchableFields joins amounts, claimant,
 * type, status and plan type, then appends dates and status phrases case by case.
 * GetAmountForSorting and GetDateForSorting each pick one of two values.
 */
using System;
using LantaZa.Business.Utilities;

namespace LantaZa.Business.Models
{
	public class TransactionDetailDTO
	{
        /// <summary>
        /// A string, while the other dates here are nullable DateTime values.
        /// </summary>
        public string AsOnDate { get; set; }

		public long ClaimNumber { get; set; }

        public long ClaimDetailID { get; set; }

        public long ClaimProcessID { get; set; }

        public DateTime? ServiceStartDate { get; set; }

        public DateTime? ServiceEndDate { get; set; }

        public DateTime? ProcessedDate { get; set; }

		public string ServiceCategory { get; set; }

        public string ServiceCode { get; set; }

        public decimal TransactionAmount { get; set; }

        public decimal ApprovedAmount { get; set; }

		public string PaymentMethod { get; set; }

		public string TransactionType { get; set; }

        public string TransactionStatus { get; set; }

		public string Claimant { get; set; }

		public string PlanType { get; set; }

		public string PlanName { get; set; }

		public bool IsQualified { get; set; }

        public bool IsIneligibleTxn { get; set; }

        public decimal BalanceDue { get; set; }

        public bool IsReceiptRequired { get; set; }

        //fields for debit card transaction
        public string ProviderName { get; set; }

        public string MerchantName { get; set; }

        public string MerchantType { get; set; }

        /// <summary>
        /// Zero counts as no decline when sorting; the search check instead needs a value above
        /// zero.
        /// </summary>
        public int DeclineReasonCodeID { get; set; }

        public string DebitCardDeclinedDescription { get; set; }

        public string CardHolderName { get; set; }

        public string CardNumber { get; set; }

        public string CheckNumber { get; set; }

        //Gets string fields for filtering claims by text
        public string GetSearchableFields()
        {
            // Decimals format in the current culture, and a null Claimant, type, status or plan
            // type joins as an empty string, leaving its spaces in place.
            var fields = string.Concat(TransactionAmount.ToString(), " ", ApprovedAmount.ToString(), " ", Claimant,
                " ", TransactionType, " ", TransactionStatus, " ", PlanType);

            if (ServiceStartDate.HasValue)
                fields += ' ' + AppUtils.ConvertNullableDateTimeToMMDDYYYY(ServiceStartDate);

            // The processed date is searchable only for premium payments, ineligible transactions
            // or rows with a decline code above zero; a null ProcessedDate adds nothing.
            if (ProcessedDate.HasValue)
            {
                var declineReasonCodeID = AppUtils.ConvertToInt(DeclineReasonCodeID, 0);
                // Equals on TransactionType needs it to be non-null here and matches the exact,
                // case-sensitive text "Premium Payment".
                if (TransactionType.Equals("Premium Payment") || IsIneligibleTxn || declineReasonCodeID > 0)
                    fields += ' ' + AppUtils.ConvertNullableDateTimeToMMDDYYYY(ProcessedDate);
            }

            // Fixed phrases let a text search for "Repayment Required" or "Receipt Required" find
            // rows with these flags.
            if (IsIneligibleTxn)
                fields += " Repayment Required";

            if (IsReceiptRequired)
                fields += " Receipt Required";

            return fields;
        }

        //Gets amount to be used for sorting by amount column
        public decimal GetAmountForSorting()
        {
            // Falls back to TransactionAmount when ApprovedAmount is zero or below: approved 0
            // with transaction 40 sorts as 40, approved 25 sorts as 25.
            return ApprovedAmount > 0 ? ApprovedAmount : TransactionAmount;
        }

        //Gets date to be used for sorting by date column
        public DateTime? GetDateForSorting()
        {
            // Uses ServiceStartDate for ordinary claims and ProcessedDate for declined or premium
            // payment rows; either date may be null, and TransactionType is only read when
            // DeclineReasonCodeID is 0.
            return (DeclineReasonCodeID == 0 && !TransactionType.Equals("Premium Payment")) ? ServiceStartDate : ProcessedDate;
        }
	}
}
