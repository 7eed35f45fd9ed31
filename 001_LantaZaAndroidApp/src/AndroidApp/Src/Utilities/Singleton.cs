/*
 * Keeps the signed-in session's details, its bank and transaction lists and the on/off feature
 * flags in one process-wide object. Screens read and write it directly through Instance. Every
 * property is a plain get/set with no persistence, locking or change notification, so a value
 * lasts only as long as the process and a screen sees whatever was last written.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using LantaZa.Business.Models;

namespace LantaZa.AndroidApp.Src.Utilities
{
	/// <summary>
	/// The signed-in state: set by Login and Home, read by every screen, cleared by Logout.
	/// </summary>
	public sealed class Singleton
	{
		/// <summary>
		/// The private constructor leaves Instance as the only object of this type, so every screen
		/// shares the same values.
		/// </summary>
		private Singleton() { }

		/// <summary>
		/// Built once by the static initializer, with every property at its default: null
		/// references, false flags and zero IDs. WithdrawalConfirmationActivity reads LoginDetails
		/// without a null check, so LoginDetails must be set before such screens start.
		/// </summary>
		public static Singleton Instance { get; } = new Singleton();

		public LoginDetailsDTO LoginDetails { get; set; }

		public long TpaID { get; set; }

		public long TpaOrganizationID { get; set; }

		public Guid? TpaGuid { get; set; }

		public string TpaName { get; set; }

		public bool IsMasterTPA { get; set; }

		public bool IsSnapClaimFeatureEnabled { get; set; }

		public Bitmap PageHeaderLogo { get; set; }

		public List<UserBankDetailDTO> UserBankDetails { get; set; }

		public IList<TransactionDetailDTO> Transactions { get; set; }

		public bool IsFsaStoreUserConsentAccepted { get; set; }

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

		public bool IsAllowOptInTPAInitiatedPBAutoDraft { get; set; }

		public long? PBRecurringPaymentScheduleID { get; set; }

		public string CardProgramBlockMessage { get; set; }

		public bool IsPbAchFeeConfigEnabled { get; set; }

		public bool IsClaimEntryAllowed { get; set; }
	}
}
