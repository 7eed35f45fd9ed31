namespace LantaZa.Business.Models
{
    /// <summary>
    /// Get set model for PBEventAttachment
    /// </summary>
    public class PBEventAttachmentDTO
    {
        /// <summary>
        /// Gets or sets the user full name.
        /// </summary>
        public string UserFullName { get; set; }

        /// <summary>
        /// Gets or sets the type of the Address.
        /// </summary>
        public string AddressType { get; set; }

        /// <summary>
        /// Gets or sets the imaging server document list.
        /// </summary>
        public string ImagingServerDocumentIDs { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is by letter.
        /// </summary>
        public bool IsByLetter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is by email.
        /// </summary>
        public bool IsByEmail { get; set; }
    }
}
