/*
 * Declares the data behind a home screen: settings for a user and participant, a PB summary and a
 * benefit summary of plans. Each comes in a direct and a Task-returning form with the same
 * parameters.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IHomeRepository
    {
        /// <summary>
        /// The two feature flags are passed in by the caller instead of being looked up from the
        /// IDs.
        /// </summary>
        SettingsDTO GetSettings(long userID, long participantID, long organizationID, bool isSnapClaimFeatureEnabled, bool isMasterTPA);
        Task<SettingsDTO> GetSettingsAsync(long userID, long participantID, long organizationID, bool isSnapClaimFeatureEnabled, bool isMasterTPA);

        PBSummaryDTO GetPBSummary(long tpaID, long participantID);
        Task<PBSummaryDTO> GetPBSummaryAsync(long tpaID, long participantID);

        /// <summary>
        /// System.Guid is written in full here; the overload below omits the Guid and uses only the
        /// two numeric IDs.
        /// </summary>
        IList<PlanDTO> GetBenefitSummary(long userID, long participantID, System.Guid userGuid);
        Task<IList<PlanDTO>> GetBenefitSummaryAsync(long userID, long participantID, System.Guid userGuid);

        IList<PlanDTO> GetBenefitSummary(long userID, long participantID);
        Task<IList<PlanDTO>> GetBenefitSummaryAsync(long userID, long participantID);
    }
}
