/*
 * Declares reading a user's alerts and saving acknowledgements of them, each in a direct and a
 * Task-returning form.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface INotificationRepository
    {
        /// <summary>
        /// isAcknowledged is nullable, so callers may pass null as well as true or false; how null
        /// filters is left to the implementation.
        /// </summary>
        IList<AlertDTO> GetAlerts(long userID, long participantID, bool isMasterTPA, bool? isAcknowledged);
        Task<IList<AlertDTO>> GetAlertsAsync(long userID, long participantID, bool isMasterTPA, bool? isAcknowledged);

        /// <summary>
        /// Acknowledgements are saved as a list under one userID.
        /// </summary>
        bool SaveAlertAcknowledgement(long userID, List<SaveAlertAcknowledgementDTO> saveAlertAcknowledgements);
        Task<bool> SaveAlertAcknowledgementAsync(long userID, List<SaveAlertAcknowledgementDTO> saveAlertAcknowledgements);
    }
}
