namespace LantaZa.Business.Models
{
    /// <summary>
    /// Responsible for providing card details
    /// </summary>
    public class CardDetailsDTO
    {
        /// <summary>
        /// Card identifier. The dates in this class are strings, not DateTime, so they arrive
        /// already formatted and are not parsed here. CardIssuanceAddress is null unless assigned,
        /// and CardShippingAddressOptionID reads 0 when unset. ParticipantCardDetailsDTO inherits
        /// all of these fields.
        /// </summary>
        public long CardDetailID { get; set; }

        /// <summary>
        /// Card holder name
        /// </summary>
        public string CardHolderName { get; set; }

        /// <summary>
        /// Card number last 4 digits
        /// </summary>
        public string LastFour { get; set; }

        /// <summary>
        /// Card status 
        /// </summary>
        public string CardStatus { get; set; }

        /// <summary>
        /// Gets or sets the pin offset.
        /// </summary>
        public string PinOffset { get; set; }

        /// <summary>
        /// Gets or sets the effective date.
        /// </summary>
        public string EffectiveDate { get; set; }

        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        public string ExpirationDate { get; set; }

        /// <summary>
        /// Card shipping address option ID
        /// </summary>
        public int CardShippingAddressOptionID { get; set; }

        /// <summary>
        /// Card shipping address option
        /// </summary>
        public string CardShippingAddressOption { get; set; }

        /// <summary>
        /// Card shipping address
        /// </summary>
        public CardIssuanceAddressDTO CardIssuanceAddress { get; set; }

        /// <summary>
        /// Card mailed date
        /// </summary>
        public string MailedDate { get; set; }

        /// <summary>
        /// Gets or sets the shipping tracking number.
        /// </summary>
        /// <value>
        /// The shipping tracking number.
        /// </value>
        public string ShippingTrackingNumber { get; set; }

        /// <summary>
        /// Gets or sets the shipping method.
        /// </summary>
        public string ShippingMethod { get; set; }
    }
}
