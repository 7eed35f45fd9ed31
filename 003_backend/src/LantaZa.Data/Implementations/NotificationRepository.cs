using System.Collections.Generic;
using System.Threading.Tasks;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data.Implementations
{
    /// <summary>
    /// Methods related to notifications/alerts.
    /// </summary>
    public class NotificationRepository : BaseRepository, INotificationRepository
    {
        #region "Dependency Injection Declarations"

        /// <summary>
        /// The same helper pattern as the other repositories: every call goes through Exec and this
        /// helper.
        /// </summary>
        private readonly IHttpHelper HttpHelper;

        #endregion "Dependency Injection Declarations"

        public NotificationRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        /// <summary>
        /// Get alerts for the participant response for specific TPA and update amount in LocalNotificationPackage. 
        /// </summary>
        /// <param name="userID">The User identifier.</param>
        /// <param name="participantID">The Participant identifier.</param>
        /// <param name="isMasterTPA">if set to <c>true</c> [is master TPA].</param>
        /// <param name="isAcknowledged">null/false for pending;true for closed.</param>
        /// <returns>List of alerts for participant response.</returns>
        public IList<AlertDTO> GetAlerts(long userID, long participantID, bool isMasterTPA, bool? isAcknowledged)
        {
            return GetAlertsAsync(userID, participantID, isMasterTPA, isAcknowledged).Result;
        }

        /// <summary>
        /// Get alerts for the participant response for specific TPA and update amount in LocalNotificationPackage.
        /// </summary>
        /// <param name="userID">The User identifier.</param>
        /// <param name="participantID">The Participant identifier.</param>
        /// <param name="isMasterTPA">if set to <c>true</c> [is master TPA].</param>
        /// <param name="isAcknowledged">null/false for pending;true for closed.</param>
        /// <returns>List of alerts for participant response.</returns>
        public async Task<IList<AlertDTO>> GetAlertsAsync(long userID, long participantID, bool isMasterTPA, bool? isAcknowledged)
        {
            // isAcknowledged is passed as null rather than defaulted to false here, so the service
            // alone decides what null selects.
            return await Exec(() =>
        HttpHelper.CallGet<IList<AlertDTO>>("GetAlerts",
                new
                {
                    userID = userID,
                    participantID = participantID,
                    isMasterTPA = isMasterTPA,
                    isAcknowledged = isAcknowledged,
                })
            );
        }

        /// <summary>
        /// Save Alerts Acknowledgement.
        /// </summary>
        /// <param name="userID">The User identifier.</param>
        /// <param name="saveAlertAcknowledgements">The save alert acknowledgements.</param>
        /// <returns>True/False.</returns>
        public bool SaveAlertAcknowledgement(long userID, List<SaveAlertAcknowledgementDTO> saveAlertAcknowledgements)
        {
            return SaveAlertAcknowledgementAsync(userID, saveAlertAcknowledgements).Result;
        }

        /// <summary>
        /// Save Alerts Acknowledgement.
        /// </summary>
        /// <param name="userID">The User identifier.</param>
        /// <param name="saveAlertAcknowledgements">The save alert acknowledgements.</param>
        /// <returns>True/False.</returns>
        public async Task<bool> SaveAlertAcknowledgementAsync(long userID, List<SaveAlertAcknowledgementDTO> saveAlertAcknowledgements)
        {
            // The list is the JSON body, and userID goes in a separate third argument, so it is
            // not part of the posted list. A null or empty list is forwarded unchanged.
            return await Exec(() => HttpHelper.PostWithJsonValues<bool>("SaveAlertAcknowledgement", saveAlertAcknowledgements, new { userID = userID }));
        }
    }
}
