/*
 * Carries a recurring payment schedule ID, the first draft date, the participant and the bank
 * account to save.
 */
using System;

namespace LantaZa.Business.Models
{
    public class SaveRecurringPBPaymentDTO
    {
        public long PBRecurringPaymentScheduleID { get; set; }

        public DateTime DraftFirstPaymentOn { get; set; }

        public long ParticipantID { get; set; }

        public long UserBankID { get; set; }
    }
}
