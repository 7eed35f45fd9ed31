/*
 * Describes one scheduled payment: bank account, amount and date, payment ID and method, service
 * fee and total draft amount.
 */
using System;

namespace LantaZa.Business.Models
{
    public class ScheduledPBPaymentDTO
    {
        public string BankAccount { get; set; }

        public decimal PaymentAmount { get; set; }

        public DateTime PaymentDate { get; set; }

        public long PBPaymentID { get; set; }

        public string PaymentMethod { get; set; }

        public decimal ServiceFee { get; set; }

        public decimal TotalDraftAmount { get; set; }
    }
}
