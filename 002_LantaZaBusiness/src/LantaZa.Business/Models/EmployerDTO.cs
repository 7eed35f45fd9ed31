namespace LantaZa.Business.Models
{
    /// <summary>
    /// Responsible for providing employer
    /// </summary>
    public class EmployerDTO
    {
        /// <summary>
        /// Gets or sets the employer ID.
        /// </summary>
        /// <value>
        /// The employer ID.
        /// </value>
        public long EmployerID { get; set; }

        /// <summary>
        /// Gets or sets the name of the employer.
        /// </summary>
        /// <value>
        /// The name of the employer.
        /// </value>
        public string EmployerName { get; set; }

        /// <summary>
        /// Gets or sets the portal participant registration type ID.
        /// </summary>
        /// <value>
        /// The portal participant registration type ID.
        /// </value>
        public int PortalParticipantRegistrationTypeID { get; set; }
    }
}
