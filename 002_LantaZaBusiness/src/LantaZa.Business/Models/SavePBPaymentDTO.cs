/*
 * Carries a one-time payment for a participant and organization: bank account, payment amount, fee
 * payer and fee amount, and authorization date.
 */
using System;

namespace LantaZa.Business.Models
{
    public class SavePBPaymentDTO
    {
        public long ParticipantID { get; set; }

        public long OrganizationID { get; set; }

        public long UserBankID { get; set; }

        public decimal PaymentAmount { get; set; }

        public int FeePayerID { get; set; }

        public decimal FeeAmount { get; set; }

        public DateTime AuthorizationDate { get; set; }
    }
}
