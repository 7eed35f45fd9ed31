namespace LantaZa.Business.Models
{
    /// <summary>
    /// Responsible for providing Participant Registration details
    /// </summary>
    public class ParticipantRegistrationDTO
    {
        /// <summary>
        /// Gets or sets the encrypted user ID.
        /// </summary>
        /// <value>
        /// The encrypted user ID.
        /// </value>
        public string EncryptedUserID { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the first security question ID.
        /// </summary>
        /// <value>
        /// The first security question ID.
        /// </value>
        public int FirstSecurityQuestionID { get; set; }

        /// <summary>
        /// Gets or sets the answer1.
        /// </summary>
        /// <value>
        /// The answer1.
        /// </value>
        public string Answer1 { get; set; }

        /// <summary>
        /// Gets or sets the second security question ID.
        /// </summary>
        /// <value>
        /// The second security question ID.
        /// </value>
        public int SecondSecurityQuestionID { get; set; }

        /// <summary>
        /// Gets or sets the answer2.
        /// </summary>
        /// <value>
        /// The answer2.
        /// </value>
        public string Answer2 { get; set; }

        /// <summary>
        /// Gets or sets the name of the login.
        /// </summary>
        /// <value>
        /// The name of the login.
        /// </value>
        public string LoginName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the name of the employer.
        /// </summary>
        /// <value>
        /// The name of the employer.
        /// </value>
        public string EmployerName { get; set; }

        /// <summary>
        /// Gets or sets the pass phrase.
        /// </summary>
        /// <value>
        /// The pass phrase.
        /// </value>
        public string PassPhrase { get; set; }

        /// <summary>
        /// Gets or sets the authentication image ID.
        /// </summary>
        /// <value>
        /// The authentication image ID.
        /// </value>
        public int AuthenticationImageID { get; set; }

        /// <summary>
        /// Gets or sets the TPA ID.
        /// </summary>
        /// <value>
        /// The TPA ID.
        /// </value>
        public long TpaID { get; set; }
    }
}
