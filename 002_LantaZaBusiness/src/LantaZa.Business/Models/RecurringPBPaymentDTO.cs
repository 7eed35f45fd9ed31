/*
 * Describes a recurring payment schedule: its ID, the bank account, the total amount due, the
 * first draft date, the fee payer and the service fee.
 */
using System;

namespace LantaZa.Business.Models
{
    public class RecurringPBPaymentDTO
    {
        public long PBRecurringPaymentScheduleID { get; set; }

        public long UserBankID { get; set; }

        /// <summary>
        /// Nullable, so a schedule may have no next due date set.
        /// </summary>
        public DateTime? NextDueDate { get; set; }

        public decimal TotalAmountDue { get; set; }

        public DateTime DraftFirstPaymentOn { get; set; }

        public int FeePayerID { get; set; }

        public decimal ServiceFee { get; set; }
    }
}
