namespace LantaZa.Business.Models
{
    using LantaZa.Business.AppConstants;

    /// <summary>
    /// Shared participant profile fields, extended by ParticipantDetailsDTO. Address and
    /// ParticipantAlertSubscription are nested objects that stay null unless assigned, so check
    /// them before reading their fields. Phone numbers are strings, which keeps formatting and
    /// leading zeros.
    /// </summary>
    public class ParticipantBaseDTO
    {
        /// <summary>
        /// First name of the participant
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Middle name of the participant
        /// </summary>
        public string MiddleName { get; set; }

        /// <summary>
        /// Last name of the participant
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Full Name of the participant
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Address of the participant
        /// </summary>
        public UserAddressDTO Address { get; set; }

        /// <summary>
        /// Contact number of the participant
        /// </summary>
        public string HomePhone { get; set; }

        /// <summary>
        /// Mobile number of the participant
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// Work phone of the participant
        /// </summary>
        public string WorkPhone { get; set; }

        /// <summary>
        /// Email address of the participant
        /// </summary>
        public string EmailAddress { get; set; }
        
        /// <summary>
        /// Contains participant alert settings
        /// </summary>
        /// <value>
        /// The participant alert subscription.
        /// </value>
        public ParticipantAlertSubscriptionDTO ParticipantAlertSubscription { get; set; }
    }
}
