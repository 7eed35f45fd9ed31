/*
 * Holds app-wide constants plus one lazily created shared timer. The timer is exposed twice: a
 * public static field and a property that creates and starts the timer on first read, and both
 * share the same storage. The remaining members are compile-time integers and strings. The integer
 * request and result codes are grouped by thousands, and the string constants are key names. The
 * string values themselves are what gets matched, not the constant names, so changing a value
 * breaks lookups that used the old text.
 */
namespace LantaZa.AndroidApp.Src.Utilities
{
	public class AndroidConstants
	{
		private static string TAG = "SeesionTimer";
		/// <summary>
		/// Public and null at start, so code that assigns this field directly changes what
		/// TimerInstance returns afterwards; TimerInstance fills it only while it is still null.
		/// </summary>
		public static System.Timers.Timer timerInstance = null;
		/// <summary>
		/// The first read creates the timer and later reads return that same object, so every
		/// caller shares one timer and its Elapsed handlers.
		/// </summary>
		public static System.Timers.Timer TimerInstance
		{
			get
			{
				if (timerInstance == null)
				{
					timerInstance = new System.Timers.Timer();
					// Enabling here starts the timer at once with the System.Timers defaults (100
					// ms interval, AutoReset true) before any caller has set Interval or attached
					// a handler.
					timerInstance.Enabled = true;
				}
				return timerInstance;
			}
		}

		/// <summary>
		/// All request, result and permission codes in this class are distinct integers. A new code
		/// should stay unique, because a repeated value could not be told apart from the other use.
		/// </summary>
		public const int PROFILE_EDIT_REQUEST_CODE = 1005;
		public const int INVESTMENT_EDIT_REQUEST_CODE = 2005;
		public const int EDIT_BANKING_REQUEST_CODE = 3005;
		public const int ADD_BANKING_REQUEST_CODE = 3010;
		public const int MAKE_PB_PAYMENT_REQUEST_CODE = 4005;
		public const int REPORT_CARD_REQUEST_CODE = 5005;

		public const int TO_SNAPCLAIM_RECEIPT_SELECTOR_REQUEST_CODE = 6005;
		public const int VIEW_OR_DELETE_RECEIPT_IMAGE_REQUEST_CODE = 6010;
		public const int RECURRING_PAYMENTS_REQUEST_CODE = 7005;
		public const int TRANSFER_FUND_TO_FUND_SELECT_FUND_CANCEL_CODE = 8005;
		public const int TRANSFER_FUND_TO_FUND_ALLOCATE_FUND_CANCEL_CODE = 8006;
		public const int TRANSFER_FUND_TO_FUND_CONFIRMATION_OK_CODE = 8007;

		/// <summary>
		/// These follow 2005 in the same 2000 block, so 2005, 2006 and 2007 are three separate
		/// codes.
		/// </summary>
		public const int INVESTMENT_EDIT_REQUEST_CODE_01 = 2006;
		public const int INVESTMENT_EDIT_REQUEST_CODE_02 = 2007;

		public const int PUSHNOTIFICATION_REQUEST_CODE = 9001;

		/// <summary>
		/// The two password bounds form the range 8 to 25. Whether the ends count as valid depends
		/// on the comparison each caller uses.
		/// </summary>
		public const int MAX_NUMBER_LENGTH = 10;
		public const int PASSWORD_MIN_LENGTH = 8;
		public const int PASSWORD_MAX_LENGTH = 25;

		/// <summary>
		/// The literal 000 is plain decimal 0, since C# has no octal literals.
		/// AndroidUtils.GetIntValueFromPref returns it when a key is missing, so a stored 0 and an
		/// absent key read the same.
		/// </summary>
		public const int DEFAULT_VALUE_ZERO = 000;

		/// <summary>
		/// These occupy 1001 to 1003, just below PROFILE_EDIT_REQUEST_CODE's 1005, so no value
		/// collides in the 1000 block.
		/// </summary>
		public const int GALLERY_REQUEST_CODE = 1001;
		public const int CAMERA_REQUEST_CODE = 1002;
		public const int STORAGE_CAMERA_PERMISSION_REQUEST_CODE = 1003;

		
		/// <summary>
		/// 1000 is an int like the codes above but matches none of them.
		/// </summary>
		public const int NOTIFICATION_ID_CONSTANT = 1000;
		public const string NOTIFICATION_CHANNEL_ID = "lantaza_notification_channel";

		/// <summary>
		/// From here on, the constants are string keys. The value, not the constant name, is what
		/// lookups match, so changing a value stops any reader from finding data written under the
		/// old text.
		/// </summary>
		public const string NOTIFICATION_COUNTER_KEY = "NotificationCounter";

		public const string IS_FINGERPRINT_SENSOR_AVAILABLE = "IsFingerprintSensorAvailable";
		public const string PERMISSIONS_DONTASK_KEY = "PermissionsDontAskKey";
		public const string IS_TOUCH_ID_ENABLED_KEY = "TouchIDKey";
		public const string IS_REMEMBER_KEY = "RememberMe";
		public const string IS_TPA_ID_REQUIRED = "TpaIDRequired";
		public const string TPA_URL_KEY = "tpaURL";
		public const string USER_NAME_KEY = "userNamekey";
		/// <summary>
		/// "passwordkey" differs from PASSWORD_KEY's "PasswordKey" only by letter case. Java-side
		/// string keys compare case-sensitively, so these two are separate keys.
		/// </summary>
		public const string PWD_KEY = "passwordkey";
		/// <summary>
		/// "tpaID" and TPA_ID_KEY's "TpaID" also differ only in case and therefore name different
		/// entries.
		/// </summary>
		public const string REMEMBER_TPA_ID_KEY = "tpaID";

		public const string HAS_BANKING_DETAILS_CHANGED_KEY = "HasBankingDetailsChangedKeyValue";

        public const string IS_FROM_LOGIN_TO_PRIVACYPOLICY = "IsFromLoginPageToPrivacyPolicy";

        public const string COVERAGE_PLAN_ID_KEY = "CoveragePlanIDKey";
		public const string COVERAGE_PLAN_NAME_KEY = "CoveragePlanNameKey";
		public const string COVERAGE_PLAN_TYPE_KEY = "CoveragePlanTypeKey";
		public const string SELECTED_BENEFIT_PLAN_ID = "SelectedBenefitPlanId";

		public const string IS_OPEN_ENDED_KEY = "IsOpenEndedPlanKey";
		public const string PLAN_TYPE_KEY = "PlanTypeKey";
		public const string PARTICIPANT_INFO_DTO_KEY = "ParticipantInfoDTOKey";
		/// <summary>
		/// The stored text is "AvailableHSAStatementsKey", whatever the constant's own spelling.
		/// Match on the value when searching.
		/// </summary>
		public const string AVIALABLE_HSA_STATEMENTS = "AvailableHSAStatementsKey";
		public const string HSA_PLAN_EFFECTIVE_DATE = "HsaPlanEffectiveDateKey";
		public const string HSA_PARTICIPANT_PLAN_ID = "HsaParticipantPlanIDKey";

		public const string FUND_DETAILS_KEY = "InvestmentModelsFundDetailsKey";
		public const string SELECTED_MODEL_NAME_PIECHART_KEY = "SelectedModelNameForPieChartKey";
		public const string INVST_DETAILS_KEY = "InvestmentModelsDetailsKey";
		public const string ACC_BALANCE_KEY = "AccountBalanceKey";
		public const string TOTAL_ACC_VALUE_KEY = "TotalAccountsValueKey";
		public const string TOTAL_AMOUNT_DUE_KEY = "TotalAmountDueKey";
		public const string ACI_SPEEDPAY_AMOUNT_LIMIT_KEY = "AciSpeedPayAmountLimitKey";
		public const string CONTRIBUTIONS_PER_PAY_PERIOD_KEY = "ContributionsPerPayPeriodKey";
		public const string INVST_CURRENTMODEL_KEY = "InvestmentCurrentModelsKey";
		public const string INVST_PERCENTAGE_TO_INVEST_KEY = "PercentageToInvestKey";
		public const string PRIOR_CONTRIBUTIONS_KEY = "PriorContributionsKey";
		public const string INVST_CURRENTMODEL_FUND_DETAILS_KEY = "InvestmentCurrentModelFundDetailsKey";
		public const string INVST_EDIT_INVESTMENT_DETAILS_KEY = "EditInvestmentDetailsContentKey";
		public const string INVST_IS_MODEL_CHANGED_KEY = "IsInvestmentModelChangedKey";
		public const string INVST_IS_CUSTOM_MODEL_SELECTED_KEY = "IsCustomModelSelectedKey";
		public const string INVST_CURRENT_MODEL_NAME_KEY = "InvstCurrentModelNameKey";
		public const string INVST_IS_PERCENT_CHANGED_KEY = "InvstIsPercentageChangedKey";
		/// <summary>
		/// The value is spelled "InvstIsChashInvestedKey". It must stay exactly like this for
		/// anything written with it to be found again.
		/// </summary>
		public const string INVST_IS_CASH_INVESTED_KEY = "InvstIsChashInvestedKey";
		public const string INVST_NEW_MODEL_SELECTED_KEY = "InvstNewModelNameKey";
		/// <summary>
		/// The INVST_CONF_ keys parallel the INVST_ ones above with different strings, so
		/// confirmation values and edit values do not overwrite each other under one key.
		/// </summary>
		public const string INVST_CONFIRMATION_DETAILS_KEY = "InvestmentConfDetailsKey";
		public const string INVST_CONF_IS_MODEL_CHANGED_KEY = "InvstConfIsModelChangedKey";
		public const string INVST_CONF_IS_CASH_INVESTED_KEY = "InvstConfIsCashInvestedKey";
		public const string INVST_CONF_IS_PERCENT_CHANGED_KEY = "InvstConfIsPercentageChangedKey";
		public const string INVST_CONF_NEW_MODEL_SELECTED_KEY = "InvstConfNewModelNameKey";
		public const string INVST_CONF_CURRENT_MODEL_KEY = "InvstConfCurrentModelNameKey";
		public const string INVST_CONF_FUND_DETAILS_KEY = "InvstConfFundDetailsKey";

		public const string IS_PRIMARY_BANK_KEY = "IsPrimaryBankKey";

		public const string REPAYMENT_SERVICEDATE_KEY = "RepaymentServiceDateKey";
		public const string REPAYMENT_PROVIDER_KEY = "RepaymentProviderKey";
		public const string REPAYMENT_TXN_AMOUNT_KEY = "RepaymentTxnAmountKey";
		public const string REPAYMENT_BALANCEDUE_AMOUNT_KEY = "RepaymentBalanceDueKey";
		public const string REPAYMENT_CLAIMPROCESSID_KEY = "RepaymentClaimProcessIdKey";

		
		public const string SCREEN_ON_OFF_KEY = "Screen_On_Off";		
		public const string USER_ID_KEY = "UserID";
		public const string TPA_ID_KEY = "TpaID";
		public const string BUNDLE_KEY = "Bundle";
		public const string LOGIN_NAME_KEY = "Name";
		public const string ENCRYPTED_USER_ID_KEY = "EncryptedUserID";
		public const string PARTICIPANT_NAME_KEY = "ParticipantName";
		public const string EMPLOYER_NAME_KEY = "EmployerName";
		public const string STEP_ONE_BUNDLE_KEY = "StepOneBundle";
		public const string EMAIL_ID_KEY = "EmailID";
		/// <summary>
		/// The character class accepts letters, digits, space, and a literal '.' and '?' (both are
		/// literal inside brackets). With no anchors and a '*', the empty match succeeds on any
		/// text. Input is only restricted when the caller requires the whole string to match, e.g.
		/// "Hi there?" passes but "a,b" fails.
		/// </summary>
		public const string PATTERN = "[a-zA-Z0-9.? ]*";

		public const string PASSWORD_KEY = "PasswordKey";
		public const string QUESTION_ONE_KEY = "QuestionOneKey";
		public const string QUESTION_TWO_KEY = "QuestionTwoKey";
		public const string QUESTION_ONEID_KEY = "QuestionOneIdKey";
		public const string QUESTION_TWOID_KEY = "QuestionTwoIdKey";
		public const string ANSWER_ONE_KEY = "AnswerOneKey";
		/// <summary>
		/// The lowercase start ("answerTwoKey" versus "AnswerOneKey") is part of the key and must
		/// be kept.
		/// </summary>
		public const string ANSWER_TWO_KEY = "answerTwoKey";
		public const string AUTH_IMG_ID_KEY = "AuthImgIdKey";
		public const string AUTH_IMG_NAME_KEY = "AuthImgNameKey";
		public const string PASSPHRASE_KEY = "PassphraseKey";
		public const string STEP_TWOBUNDLE_KEY = "StepTwoBundle";

		public const string SELECTED_ALERT_ITEM = "SelectedAlertItem";
		public const string STATES_LIST_KEY = "StatesListKey";
		public const string PARTICIPANT_DEPENDENT_CARD_DETAIL_ID_KEY = "ParticipantDependentCardDetailID";
		public const string CARD_USER_ID_KEY = "CardUserIDKey";
		/// <summary>
		/// The value begins lowercase, unlike the constant name's casing, and lookups must use
		/// exactly this text.
		/// </summary>
		public const string CARD_SHIPPING_ADDRESS_OPTION_ID_KEY = "cardShippingAddressOptionID";
		public const string SELECTED_DEPENDENT_KEY = "SelectedDependentCard";
		public const string IS_CARD_PIN_ENABLED = "IsCardPinEnabled";


		public const string SELECTED_TXN_ITEM_POSITION = "SelectedTransactionItemPosition";


		public const string PARTICIPANT_PLAN_ID_KEY = "ParticipantPlanIdKey";
		public const string PBCOVERAGE_HEADER_ID_KEY = "CoverageHeaderIdKey";
		public const string PBCOVERAGE_EVENT_NOTIF_DETAIL_KEY = "PbCoverageEventNotificationDetailKey";
		public const string PBCOVERAGE_EVENT_NOTIF_COVERAGE_NAME_KEY = "PbCoverageEventNotificationCoverageNameKey";
		public const string PBCOVERAGE_EVENT_NOTIF_COVERAGE_TYPE_KEY = "PbCoverageEventNotificationCoverageTypeKey";
		public const string WITHDRAW_CONF_CLAIM_NUMBER = "WithdrawalClaimNumberKey";
		public const string WITHDRAW_CONF_PLAN_NAME = "WithdrawalPlanNameKey";
		public const string WITHDRAW_CONF_IS_CUST_ENABLED = "WithdrawalIsCustodianEnabledKey";
		public const string WITHDRAW_CONF_IS_QUALIFIED = "WithdrawalIsQualifiedKey";
		public const string WITHDRAW_CONF_AMOUNT = "WithdrawalAmountKey";
		public const string WITHDRAW_CONF_BALANCE = "WithdrawalBalanceKey";
		public const string WITHDRAW_CONF_NOTES = "WithdrawalNotesKey";
		/// <summary>
		/// Every WITHDRAW_CONF_ value ends in "Key", while the constant names do not. Only the
		/// value counts for matching.
		/// </summary>
		public const string WITHDRAW_CONF_DISTRIBUTION_METHOD = "WithdrawalDistMethodKey";

		public const string DRAFT_CLAIM_KEY = "SnapClaimDraftKey";
		public const string DRAFT_CLAIM_RECEIPT_COUNT_KEY = "SnapClaimDraftReceiptCountKey";
		public const string DRAFT_CLAIM_UPLOADED_RECEIPTIDS_KEY = "SnapClaimDraftUploadedReceiptsKey";
		public const string IS_FROM_SNAPCLAIM_CLAIM_KEY = "IsFromSnapClaimKey";
		public const string SELECTED_IMAGE_BITMAP_KEY = "SelectedImageBitmapForViewKey";
		public const string SELECTED_IMAGE_FILENAME_KEY = "SelectedImageFilenameForViewKey";
		public const string DELETED_RECEIPT_IMAGE_KEY = "DeletedReceiptImageKey";
		public const string HAS_ALL_IMAGES_UPLOADED_KEY = "HasAllClaimImagesUploadedKey";

		public const string SNAPCLAIM_CONF_CLAIM_NUMBER = "SnapClaimConfClaimNumberKey";
		public const string SNAPCLAIM_CONF_DETAILS = "SnapClaimConfDetailsKey";
		public const string SNAPCLAIM_CONF_CLAIMANT = "SnapClaimConfClaimantNameKey";
		public const string SNAPCLAIM_CONF_PLAN_NAME = "SnapClaimConfPlanNameKey";
		public const string SNAPCLAIM_CONF_SER_CAT = "SnapClaimConfServiceCategoryKey";
		public const string SNAPCLAIM_CONF_SER_CODE = "SnapClaimConfServiceCodeKey";

		/// <summary>
		/// The step numbers in these names and in their values do not line up, for example STEP2's
		/// value says "Step3". Refer to the constant, not the number in the text.
		/// </summary>
		public const string PB_COVERAGE_ELECTION_STEP1_COVERAGES_LIST = "CoveragesListKeyForCoverageElection";
		public const string PB_COVERAGE_ELECTION_STEP2_SELECTED_COVERAGES_LIST = "SelectedCoveragesListKeyForStep3";
		public const string PB_COVERAGE_ELECTION_STEP3_SAVED_RESULT = "SavedCoveragesElectionResultKey";
		public const string INVST_PORTFOLIO_DETAILS_KEY = "InvestmentPortfolioBreakdownDetailsKey";
		public const string INVST_SELECTED_BREAKDOWN_TYPE_KEY = "InvestmentDetailsBreakdownTypeKey";
		public const string INVST_LIQUIDATION_CONFIRMATION_DETAILS_KEY = "InvestmentLiquidationConfirmationDetailsKey";

		public const string CLAIM_NUMBER_KEY = "PBTransactionClaimNumberKey";
		public const string PB_TXN_AMOUNT_KEY = "PBTransactionAmountKey";
		public const string REBALANCE_PORTFOLIO_REQUEST_RESULT_KEY = "RebalancePortfolioRequestResultKey";

		public const string CLAIMS_VAULT_CLAIM = "ClaimsVaultClaim";

		public const string SELECTED_FUND_TO_TRANSFER = "SelectedCustomFundToTransfer";
		public const string ENTERED_AMOUNT_OR_PERCENT_TO_TRANSFER = "EnteredAmountOrPercentToTransfer";
		public const string DOLLAR_OR_PERCENT_TO_TRANSFER = "DollarOrPercentToTransfer";

		public const string RESULT_FUND_TO_FUND_TRANSFER = "ResultFundToFundTransfer";

		public const string SELECTED_UNFINISHED_CLAIM_ITEM = "SelectedUnfinishedClaimItem";
		/// <summary>
		/// Together with SELECTED_UNFINISHED_CLAIM_ITEM this ends the keys. Any new key should get
		/// a string value not used by another constant here.
		/// </summary>
		public const string IS_UNFINISHED_CLAIM_KEY = "IsUnfinishedClaimKey";
	}
}
