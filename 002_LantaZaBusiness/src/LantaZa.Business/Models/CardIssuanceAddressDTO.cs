namespace LantaZa.Business.Models
{
    /// <summary>
    /// Responsible for providing card address
    /// </summary>
    public class CardIssuanceAddressDTO
    {
        /// <summary>
        /// Gets or sets the first line of the card address.
        /// </summary>
        public string AddressLine1 { get; set; }

        /// <summary>
        /// Gets or sets the second line of the card address.
        /// </summary>
        public string AddressLine2 { get; set; }

        /// <summary>
        /// Gets or sets the city of the card address.
        /// </summary>
        /// <value>
        /// The city of the card address.
        /// </value>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the State ID of the card address.
        /// </summary>
        /// <value>
        /// The state identifier of the card address.
        /// </value>
        public int? StateID { get; set; }

        /// <summary>
        /// Gets or sets the zip code of the card address.
        /// </summary>
        /// <value>
        /// The zip code of the card address.
        /// </value>
        public string ZipCode { get; set; }
    }
}
