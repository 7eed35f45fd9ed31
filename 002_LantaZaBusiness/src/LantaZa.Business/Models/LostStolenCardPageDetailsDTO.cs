namespace LantaZa.Business.Models
{
    /// <summary>
    /// Represents lost/stolen card page details
    /// </summary>
    public class LostStolenCardPageDetailsDTO
    {
        /// <summary>
        /// Gets or sets the card replacement fee.
        /// </summary>
        /// <value>
        /// The card replacement fee.
        /// </value>
        public decimal CardReplacementFee { get; set; }
       
        /// <summary>
        /// Gets or sets the card issuance address.
        /// </summary>
        /// <value>
        /// The card issuance address.
        /// </value>
        public CardIssuanceAddressDTO CardIssuanceAddress { get; set; }
    }
}
