/*
 * Gathers feature flags for bank changes, payment kinds, card replacement, withdrawals,
 * contributions, alerts, online election, profile editing and claim entry, plus a recurring
 * schedule ID, a card block message and the saved bank accounts.
 */
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class SettingsDTO
    {
        public bool IsBankDetailChangeAllowed { get; set; }

        public bool IsAllowAchPayment { get; set; }

        public bool IsAllowCardPayment { get; set; }

        public bool IsAllowPostGracePBPayment { get; set; }

        public bool IsLostStolenCardReplacementAllowed { get; set; }

        public bool IsWithdrawalEnabled { get; set; }

        public bool IsAllowParticipantInitiatedContribution { get; set; }

        public bool IsUnAcknowledgedAlertsPresent { get; set; }

        public bool IsAllowOnlineElection { get; set; }

        public bool IsParticipantNameEditable { get; set; }

        public bool IsParticipantDemographicsEditable { get; set; }

        /// <summary>
        /// Determines if TPA Initiated PB AutoDraft is allowed
        /// </summary>
        public bool IsAllowOptInTPAInitiatedPBAutoDraft { get; set; }

        /// <summary>
        /// Nullable, so a user may have no recurring payment schedule.
        /// </summary>
        public long? PBRecurringPaymentScheduleID { get; set; }

        public string CardProgramBlockMessage { get; set; }

        /// <summary>
        /// Each entry carries its own IsOptInTPAInitiatedPBAutoDraft flag, separate from the
        /// IsAllowOptInTPAInitiatedPBAutoDraft setting above.
        /// </summary>
        public List<UserBankDetailDTO> UserBankDetails { get; set; }

        public bool IsPbAchFeeConfigEnabled { get; set; }

        public bool IsClaimEntryAllowed { get; set; }
    }
}
