using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    /// <summary>
    /// Adds the PIN flag, dependents and state list to every field inherited from CardDetailsDTO.
    /// </summary>
    public class ParticipantCardDetailsDTO : CardDetailsDTO
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is card PIN enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is card PIN enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCardPINEnabled { get; set; }

        /// <summary>
        /// List of dependents
        /// </summary>
        public List<DependentDTO> Dependents { get; set; }

        /// <summary>
        /// Gets or sets the states.
        /// </summary>
        public List<StateDTO> States { get; set; }
    }
}
