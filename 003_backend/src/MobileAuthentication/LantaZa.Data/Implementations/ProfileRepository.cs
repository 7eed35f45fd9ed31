/*
 * Reads and saves a participant's profile, checks a password, and manages the consent history
 * through the shared HTTP helper. Each operation is a pair. The async method runs a helper call
 * inside the base class's Exec. The synchronous method blocks on the task's Result and waits for
 * the whole call. The nameof string of the synchronous method is the first argument to every call.
 * Values travel in anonymous objects whose property names become the value names.
 */
using System.Net;
using System.Threading.Tasks;
using System.Collections.Generic;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data.Implementations
{
    public class ProfileRepository : BaseRepository, IProfileRepository
    {
        private readonly IHttpHelper HttpHelper;

        public ProfileRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        public ParticipantDetailsDTO GetParticipantDetails(long userID)
        {
            return GetParticipantDetailsAsync(userID).Result;
        }

        public async Task<ParticipantDetailsDTO> GetParticipantDetailsAsync(long userID)
        {
            return await Exec(() =>
            {
                // Looks the participant up by userID. UserRepository's method of the same name
                // sends the same name string with different values.
                return HttpHelper.CallGet<ParticipantDetailsDTO>(nameof(GetParticipantDetails), new { userID });
            });
        }

        public bool SaveParticipantDetails(SaveParticipantDetailsDTO participantDetails)
        {
            return SaveParticipantDetailsAsync(participantDetails).Result;
        }

        public async Task<bool> SaveParticipantDetailsAsync(SaveParticipantDetailsDTO participantDetails)
        {
            return await Exec(() =>
            {
                // The whole DTO goes as the JSON body, and the helper's bool is returned.
                return HttpHelper.PostWithJsonValues<bool>(nameof(SaveParticipantDetails), participantDetails);
            });
        }

        public bool ValidateParticipant(long userID, string password)
        {
            return ValidateParticipantAsync(userID, password).Result;
        }

        public async Task<bool> ValidateParticipantAsync(long userID, string password)
        {
            return await Exec(() =>
            {
                // The password is URL-encoded before it goes to CallGet, so reserved characters
                // survive as a query value. For example, "a b&c" becomes "a+b%26c".
                return HttpHelper.CallGet<bool>(nameof(ValidateParticipant), new { userID, password = WebUtility.UrlEncode(password) });
            });
        }

        public IList<UserConsentDTO> GetUserConsentHistory(long userID)
        {
            return GetUserConsentHistoryAsync(userID).Result;
        }

        public async Task<IList<UserConsentDTO>> GetUserConsentHistoryAsync(long userID)
        {
            return await Exec(() =>
            {
                return HttpHelper.CallGet<IList<UserConsentDTO>>(nameof(GetUserConsentHistory), new { userID });
            });
        }

        public bool SaveFsaStoreUserConsent(string loginName)
        {
            return SaveFsaStoreUserConsentAsync(loginName).Result;
        }

        public async Task<bool> SaveFsaStoreUserConsentAsync(string loginName)
        {
            return await Exec(() =>
            {
                // Consent is saved by loginName. Revoking it uses userID, so callers need both
                // identifiers.
                return HttpHelper.PostWithFormValues<bool>(nameof(SaveFsaStoreUserConsent), null, new { loginName});
            });
        }

        public bool RevokeFsaStoreUserConsent(long userID)
        {
            return RevokeFsaStoreUserConsentAsync(userID).Result;
        }

        public async Task<bool> RevokeFsaStoreUserConsentAsync(long userID)
        {
            return await Exec(() =>
            {
                // No body is sent. The userID form value alone identifies whose consent is
                // revoked.
                return HttpHelper.PostWithFormValues<bool>(nameof(RevokeFsaStoreUserConsent), null, new { userID });
            });
        }
    }
}
