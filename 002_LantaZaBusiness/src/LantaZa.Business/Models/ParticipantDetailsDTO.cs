namespace LantaZa.Business.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Participant profile plus the list of states.
    /// </summary>
    public class ParticipantDetailsDTO : ParticipantBaseDTO
    {
        /// <summary>
        /// Gets or sets the states.
        /// </summary>
        public List<StateDTO> States { get; set; }
    }
}
