namespace LantaZa.Business.Models
{
    /// <summary>
    /// Element type of AccountDetailsDTO.LinkedDependents and ParticipantCardDetailsDTO.Dependents.
    /// </summary>
    public class DependentDTO
    {
        /// <summary>
        /// Dependent user ID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// Full Name of the participant
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets the participant's relationship with the account owner.
        /// </summary>
        /// <value>
        /// The relationship.
        /// </value>
        public string Relationship { get; set; }
    }
}
