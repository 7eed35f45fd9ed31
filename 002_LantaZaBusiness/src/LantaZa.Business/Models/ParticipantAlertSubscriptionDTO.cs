namespace LantaZa.Business.Models
{
    /// <summary>
    /// Represents Participant Alert Subscription Details
    /// </summary>
    public class ParticipantAlertSubscriptionDTO
    {
        /// <summary>
        /// Gets or sets the participant alert subscription ID.
        /// </summary>
        /// <value>
        /// The participant alert subscription ID.
        /// </value>
        public long ParticipantAlertSubscriptionID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is debit card transaction declined alert subscribed for mobile.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is debit card transaction declined alert subscribed for mobile; otherwise, <c>false</c>.
        /// </value>
        public bool IsDebitCardTXDeclinedAlertSubscribedForMobile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is debit card transaction declined alert subscribed for portal.
        /// </summary>
        /// <value>
        ///  <c>true</c> if this instance is debit card transaction declined alert subscribed for portal; otherwise, <c>false</c>.
        /// </value>
        public bool IsDebitCardTXDeclinedAlertSubscribedForPortal { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is debit card Transaction authorized alert subscribed for mobile.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is debit card Transaction authorized alert subscribed for mobile; otherwise, <c>false</c>.
        /// </value>
        public bool IsDebitCardTXAuthorizedAlertSubscribedForMobile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is debit card Transaction authorized alert subscribed for portal.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is debit card Transaction authorized alert subscribed for portal; otherwise, <c>false</c>.
        /// </value>
        public bool IsDebitCardTXAuthorizedAlertSubscribedForPortal { get; set; }
    }
}
