namespace LantaZa.Business.Models
{
    /// <summary>
    /// Carries the user ID only in encrypted form, alongside the name.
    /// </summary>
    public class ParticipantUserDTO
    {
        /// <summary>
        /// To query an oranizational admin
        /// </summary>
        public string EncryptedUserID { get; set; }

        /// <summary>
        /// To send in the resent email
        /// </summary>
        public string FullName { get; set; }


    }
}
