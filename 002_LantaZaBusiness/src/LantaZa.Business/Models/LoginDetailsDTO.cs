namespace LantaZa.Business.Models
{
    using System;

    using LantaZa.Business.AppConstants;

    /// <summary>
    /// Responsible for providing Login details
    /// </summary>
    public class LoginDetailsDTO
    {
        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        /// <value>
        /// The user ID.
        /// </value>
        public long UserID { get; set; }

        /// <summary>
        /// Gets or sets the participant ID.
        /// </summary>
        /// <value>
        /// The participant ID.
        /// </value>
        public long ParticipantID { get; set; }

        /// <summary>
        /// Gets or sets the User GUID.
        /// </summary>
        /// <value>
        /// The User GUID.
        /// </value>
        public Guid? UserGuid { get; set; }

        /// <summary>
        /// Gets or sets the name of the login.
        /// </summary>
        /// <value>
        /// The name of the login.
        /// </value>
        public string LoginName { get; set; }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        /// <value>
        /// The full name.
        /// </value>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets the organization ID (OrganizationID/TPAID).
        /// </summary>
        /// <value>
        /// The organization ID.
        /// </value>
        public long OrganizationID { get; set; }

        /// <summary>
        /// Gets or sets the name of the organization (TPA/Bank)
        /// </summary>
        /// <value>
        /// The name of the organization.
        /// </value>
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the employer ID.
        /// </summary>
        /// <value>
        /// The employer ID.
        /// </value>
        public long EmployerID { get; set; }

        /// <summary>
        /// Gets or sets the login status code.
        /// </summary>
        /// <value>
        /// The login status code.
        /// </value>
        public string LoginStatusCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is temporary password.
        /// </summary>
        /// <value>
        ///  <c>true</c> if this instance is temporary password; otherwise, <c>false</c>.
        /// </value>
        public bool IsTempPassword { get; set; }

        /// <summary>
        /// Gets or sets the TPA and Bank Participant Type.
        /// </summary> 
        /// <value>
        /// TPA or Bank Participant Type.
        /// </value>
        public int MobileAppParticpantType { get; set; }

        /// <summary>
        /// Gets or sets the Customizable Element ID.
        /// </summary>
        /// <value>
        /// The Mobile Customizable Element ID.
        /// </value>
        public long MobileCustomizableElementID { get; set; }

        /// <summary>
        /// Gets or sets the page header logo.
        /// </summary>
        /// <value>
        /// The page header logo.
        /// </value>
        public string PageHeaderLogo { get; set; }

        /// <summary>
        /// Gets or sets the color of the text link.
        /// </summary>
        /// <value>
        /// The color of the text link.
        /// </value>
        public string TextLinkColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the icon.
        /// </summary>
        /// <value>
        /// The color of the icon.
        /// </value>
        public string IconColor { get; set; }
    }
}
