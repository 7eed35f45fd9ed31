/*
 * Describes one saved bank account: IDs, bank name, routing and account numbers, account type, a
 * default flag, the last four digits and two status flags.
 */
namespace LantaZa.Business.Models
{
    public class UserBankDetailDTO
    {
        public long UserBankID { get; set; }

        /// <summary>
        /// Nullable, unlike UserBankID, so an account may have no bank ID.
        /// </summary>
        public int? BankID { get; set; }

        public string BankName { get; set; }

        public string RoutingNo { get; set; }

        public string AccountNumber { get; set; }

        public int BankAccountTypeID { get; set; }

        public bool IsDefault { get; set; }

        public string LastFour { get; set; }

        /// <summary>
        /// Determines if TPA Initiated PB AutoDraft is enabled
        /// </summary>
        public bool IsOptInTPAInitiatedPBAutoDraft { get; set; }

        public bool IsDisabledForNSF { get; set; }
    }
}
