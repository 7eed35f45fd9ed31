/*
 * Defines the integer-backed option sets the app works with: plan, reimbursement and funding
 * kinds, statuses, statement and transaction types, page and menu identifiers, and device and
 * screen-density kinds. All of them are nested in AppEnums, so they are named as AppEnums.PageId
 * and so on. Most sets give every member an explicit value starting at 1, so 0, the default of any
 * enum field, names no member there. The three sets without values number from 0 in declaration
 * order. A cast from int never checks the value, so 7 cast to DeviceTypes gives an unnamed value
 * rather than an error; Enum.IsDefined can test it.
 */
namespace LantaZa.Business.AppConstants
{
    public class AppEnums
    {
        /// <summary>
        /// The class holds only nested enums. Its empty public constructor creates an object with
        /// no state, and the enums are reachable without one.
        /// </summary>
        public AppEnums() { }

        /// <summary>
        /// The values are explicit, so reordering members keeps each number, while changing a
        /// number changes which member an existing integer casts to.
        /// </summary>
        public enum AppPlanStructureType
        {
            AnnualRenewal = 1,
            OpenEnded = 2,
        }

        public enum ReimbursementMethod
        {
            Check = 1,
            DirectDeposit = 2,
        }

        /// <summary>
        /// Shares the name Check with ReimbursementMethod but not the number, 3 here against 1
        /// there. Casting ReimbursementMethod.Check to this type therefore gives ACH, and
        /// converting needs a match by name.
        /// </summary>
        public enum OrganizationReimbursementMethod
        {
            ACH = 1,
            ACHIfApplicable = 2,
            Check = 3,
        }

        public enum FeePayers
        {
            Participant = 1,
            Employer = 2,
            TPA = 3,
        }

        public enum MobileAlertType
        {
            AlertMessage = 1,
            RequestReceipt = 2,
            DebitCardAlert = 3,
            IneligibleExpense = 4,
        }

        public enum DeviceTypes
        {
            Android = 1,
            iPhone = 2,
        }

        public enum CalculationType
        {
            Percentage = 1,
            FlatRate = 2,
        }

        public enum BankAccountTypes
        {
            Checking = 1,
            Savings = 2,
        }

        /// <summary>
        /// Six members numbered 1 to 6; default(AppTaxTreatmentFundingMethods) is 0 and matches
        /// none of them.
        /// </summary>
        public enum AppTaxTreatmentFundingMethods
        {
            PostFICA = 1,
            PostState = 2,
            PostStateFICA = 3,
            PostTax = 4,
            PreTax = 5,
            ReturnDistributionMadeInError = 6,
        }

        public enum EmployerFundingMethod
        {
            ContributionSchedule = 1,
            SingleFund = 2,
            FundingTier = 3,
        }

        public enum MobileAppParticpantType
        {
            CDH = 1,
            PB = 2,
            CDH_PB = 3,
        }

        public enum AppHSAStatementType
        {
            Annual = 1,
            Monthly = 2,
            Form5498 = 3,
            Form8889 = 4,
            Form1099 = 5,
        }

        /// <summary>
        /// The numbers run without gaps from SplashScreen at 1 to UnfinishedClaims at 66, so the
        /// next free number is 67.
        /// </summary>
        public enum PageId
        {
            SplashScreen = 1,
            Login = 2,
            ForgotPassword = 3,
            SecurityQuestion = 4,
            ResetPassword = 5,
            LoginAlerts = 6,
            Home = 7,
            CoverageDetail = 8,
            AccountsDetail = 9,
            Transaction = 10,
            TransactionDetail = 11,
            SnapClaim = 12,
            SnapclaimImageSelector = 13,
            Profile = 14,
            EditProfile = 15,
            Cards = 16,
            Alerts = 17,
            AlertDetails = 18,
            Contact = 19,
            CardPINRequest = 20,
            ReportCard = 21,
            RegistrationStepOne = 22,
            Logout = 23,
            Withdrawal = 24,
            MakeAPayment = 25,
            EditInvestments = 26,
            Investments = 27,
            MakeARepayment = 28,
            Banking = 29,
            AddBanking = 30,
            EditBanking = 31,
            RegistrationStepTwo = 32,
            RegistrationConfirmation = 33,
            DependentCard = 34,
            RecentTransactions = 35,
            MakeADeposit = 36,
            CoverageElection = 37,
            CoverageElectionStep2 = 38,
            CoverageElectionStep3 = 39,
            CoverageElectionStep4 = 40,
            ScheduledPayments = 41,
            RecurringPayments = 42,
            ModelBreakdown = 43,
            PortfolioBreakdown = 44,
            ContributionsBreakdown = 45,
            PriorContributionsBreakdown = 46,
            ExpenseBreakdown = 47,
            YearlyExpenseBreakdown = 48,
            PBPaymentBreakdown = 49,
            HsaTaxStatement = 50,
            PBEventNotificationDetail = 51,
            Events = 52,
            RebalanceInvestmentModel = 53,
            PendingInvestmentTransactions = 54,
            RebalanceInvestmentModelConfirmation = 55,
            ClaimsVault = 56,
            Claim = 57,
            AddClaimsVaultClaim = 58,
            FsaStoreAccessSettings = 59,
            TransferFundToFund = 60,
            TransferSelectedFund = 61,
            TransferFundToFundAllocation = 62,
            TransferFundConfirmation = 63,
            DetailTradeHistory = 64,
            LiquidateToSavings = 65,
            UnfinishedClaims = 66
        }

        /// <summary>
        /// Values step by 100, from Balance at 100 to Disbursement at 400. Values such as 0 or 150
        /// name no member.
        /// </summary>
        public enum AppTransactionType
        {
            Balance = 100,
            Claim = 200,
            Contribution = 300,
            Disbursement = 400
        }

        public enum ParticipantPlanStatus
        {
            Active = 1,
            Inactive = 2,
            QualifiedBenefit = 3,
            COBRA = 4,
            QualifiedRetiree = 5,
            Retiree = 6,
            QualifiedDirectBill = 7,
            DirectBill = 8,
            Suspended = 9,
            Pending = 10,
        }

        public enum BenefitDetailsLayoutType
        {
            OpenEnded = 1,
            AnnualRenewal_FSA = 2,
            AnnualRenewal_HRA = 3,
            AnnualRenewal_Others = 4,
        }

        /// <summary>
        /// Shares names with PageId but not numbers. ClaimsVault is 9 here and 56 in PageId, so
        /// casting it to PageId gives AccountsDetail.
        /// </summary>
        public enum IWantToItem
        {
            RecentTransactions = 1,
            Alerts = 2,
            Profile = 3,
            SnapClaim = 4,
            Withdrawal = 5,
            Deposit = 6,
            Cards = 7,
            ExpenseByCategory = 8,
            ClaimsVault = 9,
            FSAStore = 10,
            ContributionsBreakdown = 11,
            Portfolio = 12,
            MarketValueBreakdown = 13,
            SharesBreakdown = 14,
            Rebalance = 15,
            PendingTransactions = 16,
            TransferFundToFund = 17,
            StatementOfInvestment = 18,
            InvestmentDisclaimer = 19,
            PrivacyPolicy = 20,
            DetailTradeHistory = 21,
            LiquidateToSavings = 22
        }

        public enum AndroidDensityId
        {
            MDPI = 1,
            HDPI = 2,
            XHDPI = 3,
            XXHDPI = 4,
            NORMAL = 5,
            RETINA = 6,
        }

        /// <summary>
        /// No explicit values, so the members number from 0, Home, up to 12, Logout. Inserting a
        /// member shifts every later number by one.
        /// </summary>
        public enum AndroidNavMenuItems
        {
            Home,
            Transactions,
            Alerts,
            Snapclaim,
            Withdraw,
            Deposit,
            ClaimsVault,
            Cards,
            Profile,
            Contact,
            InformationalVideos,
            PrivacyPolicy,
            Logout,
        }

        /// <summary>
        /// MARKETVALUE is 0 and SHARES is 1, so default(BreakdownType) is MARKETVALUE, unlike the
        /// sets that start at 1.
        /// </summary>
        public enum BreakdownType
        {
            MARKETVALUE,
            SHARES,
        }

        /// <summary>
        /// Also numbered from 0, but with fewer members than AndroidNavMenuItems, so the same names
        /// differ: Cards is 6 here and 7 there, and Logout is 9 here and 12 there.
        /// </summary>
        public enum iOSNavMenuItems
        {
            Home,
            Transactions,
            Alerts,
            Snapclaim,
            Withdrawal,
            Deposit,
            Cards,
            Profile,
            Contact,
            Logout,
        }
    }
}
