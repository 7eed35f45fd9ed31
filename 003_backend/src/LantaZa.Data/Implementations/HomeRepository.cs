using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;
using SimpleInjector;

namespace LantaZa.Data.Implementations
{
    /// <summary>
    /// Home page data through the shared HTTP helper. Every call is a GET with its arguments in the
    /// query string.
    /// </summary>
    public class HomeRepository : BaseRepository, IHomeRepository
    {
        private readonly IHttpHelper HttpHelper;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="httpHelper"></param>
        public HomeRepository(IHttpHelper httpHelper)
        {
            this.HttpHelper = httpHelper;
        }

        #endregion

        #region GetSettings
        /// <summary>
        /// Function for get setting details
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="participantID"></param>
        /// <returns>settings with userID,tpadetails,isDemoParticipant,planType,employerID,feeAcknowledge,Participant name</returns>
        public SettingsDTO GetSettings(long userID, long participantID, long organizationID, bool isSnapClaimFeatureEnabled, bool isMasterTPA)
        {
            return GetSettingsAsync(userID, participantID, organizationID, isSnapClaimFeatureEnabled, isMasterTPA).Result;
        }

        /// <summary>
        /// Function for get setting details
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="participantID"></param>
        /// <returns>settings with userID,tpadetails,isDemoParticipant,planType,employerID,feeAcknowledge,Participant name</returns>
        public async Task<SettingsDTO> GetSettingsAsync(long userID, long participantID, long organizationID, bool isSnapClaimFeatureEnabled, bool isMasterTPA)
        {
            return await Exec(() => {
                // The two bools are written with bool.ToString, so they go out as "True" or
                // "False". The service has to accept that casing.
                return this.HttpHelper.CallGet<SettingsDTO>("GetSettings", new { userID, participantID, organizationID, isSnapClaimFeatureEnabled, isMasterTPA });
            });
        }
        #endregion

        #region GetPBSummary
        /// <summary>
        /// Function for Get personal benefit summary
        /// </summary>
        /// <param name="tpaID"></param>
        /// <param name="participantID"></param>
        /// <returns>Personal benefit summary with ParticipantName,FundSource amount</returns>
        public PBSummaryDTO GetPBSummary(long tpaID, long participantID)
        {
            return GetPBSummaryAsync(tpaID, participantID).Result;
        }

        /// <summary>
        /// Function for Get personal benefit summary
        /// </summary>
        /// <param name="tpaID"></param>
        /// <param name="participantID"></param>
        /// <returns>Personal benefit summary with ParticipantName,FundSource amount</returns>
        public async Task<PBSummaryDTO> GetPBSummaryAsync(long tpaID, long participantID)
        {
            return await Exec(() => {
                // A non-success status from the service gives a null summary.
                return this.HttpHelper.CallGet<PBSummaryDTO>("GetPBSummary", new { tpaID, participantID });
            });
        }

        #endregion

        #region GetBenefitSummary
        /// <summary>
        /// Function for get benefit summary
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="participantID"></param>
        /// <returns>Benefit summary with PlanName,Address1,CDHPANdHSAPlan</returns>
        public IList<PlanDTO> GetBenefitSummary(long userID, long participantID, Guid userGuid)
        {
            // This overload adds userGuid. Both overloads hit the same GetBenefitSummary action
            // and differ only in whether a userGuid key appears in the query.
            return GetBenefitSummaryAsync(userID, participantID, userGuid).Result;
        }

        /// <summary>
        /// Function for get benefit summary
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="participantID"></param>
        /// <returns>Benefit summary with PlanName,Address1,CDHPANdHSAPlan</returns>
        public async Task<IList<PlanDTO>> GetBenefitSummaryAsync(long userID, long participantID, Guid userGuid)
        {
            return await Exec(() =>
            {
                // The Guid is sent in its default ToString form, hyphenated hex digits, and then
                // escaped.
                return this.HttpHelper.CallGet<IList<PlanDTO>>("GetBenefitSummary", new { userID, participantID, userGuid });
            });
        }

        /// <summary>
        /// Function for get benefit summary
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="participantID"></param>
        /// <returns>Benefit summary</returns>
        public IList<PlanDTO> GetBenefitSummary(long userID, long participantID)
        {
            return GetBenefitSummaryAsync(userID, participantID).Result;
        }

        /// <summary>
        /// Function for get benefit summary
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="participantID"></param>
        /// <returns>Benefit summary with PlanName,Address1,CDHPANdHSAPlan</returns>
        public async Task<IList<PlanDTO>> GetBenefitSummaryAsync(long userID, long participantID)
        {
            return await Exec(() => {
                // No userGuid key is sent here, so the service sees only userID and participantID.
                return this.HttpHelper.CallGet<IList<PlanDTO>>("GetBenefitSummary", new { userID, participantID });
            });
        }
        #endregion
    }
}
