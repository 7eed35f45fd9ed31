using System;
using System.Threading.Tasks;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LantaZa.Data.Implementations
{
    /// <summary>
    /// Contribution data access through the shared HTTP helper. Each synchronous method blocks on
    /// its async counterpart.
    /// </summary>
    public class ContributionRepository : BaseRepository, IContributionRepository
    {
        private readonly IHttpHelper HttpHelper;

        #region Constructor
        public ContributionRepository(IHttpHelper httpHelper)
        {
            this.HttpHelper = httpHelper;
        }
        #endregion

        #region Get participant initiated contribution plans

        /// <summary>
        /// Function for get participant initiated contribution plans
        /// </summary>
        /// <param name="participantID"></param>
        /// <returns>Include all the ParticipantInitiatedContributionPlans</returns>
        public IList<ParticipantInitiatedContributionPlanDTO> GetParticipantInitiatedContributionPlans(long participantID)
        {
            return GetParticipantInitiatedContributionPlansAsync(participantID).Result;
        }

        /// <summary>
        /// Function for get participant initiated contribution plans
        /// </summary>
        /// <param name="participantID"></param>
        /// <returns>Include all the ParticipantInitiatedContributionPlans</returns>
        public async Task<IList<ParticipantInitiatedContributionPlanDTO>> GetParticipantInitiatedContributionPlansAsync(long participantID)
        {
            return await Exec(() => {
                return this.HttpHelper.CallGet<IList<ParticipantInitiatedContributionPlanDTO>>("GetParticipantInitiatedContributionPlans", new { participantID });
            });
        }
        #endregion

        #region Save participant initiated contribution
        /// <summary>
        /// Function to save participant initiated contribution
        /// </summary>
        /// <param name="participantInitiatedContribution"></param>
        /// <returns>Return contribution ID if contribution successfully saved or an error message if fails.</returns>       
        public string SaveParticipantInitiatedContribution(SaveParticipantInitiatedContributionDTO participantInitiatedContribution)
        {
            // Blocks on the async call, so service or transport faults come out wrapped in an
            // AggregateException.
            return SaveParticipantInitiatedContributionAsync(participantInitiatedContribution).Result;
        }
                
        /// <summary>
        /// Function to save participant initiated contribution
        /// </summary>
        /// <param name="participantInitiatedContribution"></param>
        /// <returns>Return contribution ID if contribution successfully saved or an error message if fails.</returns>
        public async Task<string> SaveParticipantInitiatedContributionAsync(SaveParticipantInitiatedContributionDTO participantInitiatedContribution)
        {
            return await Exec(() => {
                // The DTO is passed by position as the JSON body, and no query string is added.
                // The string result is deserialized from the JSON response. A non-success status
                // gives null, not an error message.
                return this.HttpHelper.PostWithJsonValues<string>("SaveParticipantInitiatedContribution", participantInitiatedContribution);
            });
        }
        #endregion
    }
}
