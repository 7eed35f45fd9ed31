namespace LantaZa.Business.Models
{
    /// <summary>
    /// Bank lookup entry. RoutingNo is a string so leading zeros are kept, and
    /// AppUtils.IsRoutingNumberValid can check it.
    /// </summary>
    public class BankDTO
    {
        /// <summary>
        /// Gets or sets the bank ID.
        /// </summary>
        public int BankID { get; set; }

        /// <summary>
        /// Gets or sets the name of the bank.
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// Gets or sets the routing no.
        /// </summary>
        public string RoutingNo { get; set; }
    }
}
