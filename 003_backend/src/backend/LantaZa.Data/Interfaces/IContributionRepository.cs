/*
 * Declares listing the plans open to participant-initiated contributions and saving such a
 * contribution, each in a direct and a Task-returning form.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IContributionRepository
    {
        IList<ParticipantInitiatedContributionPlanDTO> GetParticipantInitiatedContributionPlans(long participantID);
        Task<IList<ParticipantInitiatedContributionPlanDTO>> GetParticipantInitiatedContributionPlansAsync(long participantID);

        /// <summary>
        /// Returns a string, not an ID or flag; the interface leaves its content to the
        /// implementation.
        /// </summary>
        string SaveParticipantInitiatedContribution(SaveParticipantInitiatedContributionDTO participantInitiatedContribution);
        Task<string> SaveParticipantInitiatedContributionAsync(SaveParticipantInitiatedContributionDTO participantInitiatedContribution);
    }
}
