/*
 * Declares reading and saving participant profile details, checking a password for a user, reading
 * consent history, and granting or revoking FSA store consent, each in a direct and a
 * Task-returning form.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IProfileRepository
    {
        ParticipantDetailsDTO GetParticipantDetails(long userID);
        Task<ParticipantDetailsDTO> GetParticipantDetailsAsync(long userID);

        bool SaveParticipantDetails(SaveParticipantDetailsDTO participantDetails);
        Task<bool> SaveParticipantDetailsAsync(SaveParticipantDetailsDTO participantDetails);

        /// <summary>
        /// Takes the password as a plain string and returns a bool.
        /// </summary>
        bool ValidateParticipant(long userID, string password);
        Task<bool> ValidateParticipantAsync(long userID, string password);

        IList<UserConsentDTO> GetUserConsentHistory(long userID);
        Task<IList<UserConsentDTO>> GetUserConsentHistoryAsync(long userID);

        /// <summary>
        /// Consent is saved by loginName but revoked by userID, so the two calls need different
        /// identifiers.
        /// </summary>
        bool SaveFsaStoreUserConsent(string loginName);
        Task<bool> SaveFsaStoreUserConsentAsync(string loginName);

        bool RevokeFsaStoreUserConsent(long userID);
        Task<bool> RevokeFsaStoreUserConsentAsync(long userID);
    }
}
