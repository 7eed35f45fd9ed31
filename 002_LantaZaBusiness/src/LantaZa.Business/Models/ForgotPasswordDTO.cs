namespace LantaZa.Business.Models
{
    /// <summary>
    /// Represents forgot password details
    /// </summary>
    public class ForgotPasswordDTO
    {
        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        /// <value>
        /// The user ID.
        /// </value>
        public long UserID { get; set; }

        /// <summary>
        /// Gets or sets the name of the login.
        /// </summary>
        /// <value>
        /// The name of the login.
        /// </value>
        public string LoginName { get; set; }

        /// <summary>
        /// Gets or sets the TPA ID.
        /// </summary>
        /// <value>
        /// The TPA ID.
        /// </value>
        public long TpaID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is mail sent.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is mail sent; otherwise, <c>false</c>.
        /// </value>
        public bool IsMailSent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is security question required.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is security question required; otherwise, <c>false</c>.
        /// </value>
        public bool IsSecurityQuestionRequired { get; set; }
    }
}
