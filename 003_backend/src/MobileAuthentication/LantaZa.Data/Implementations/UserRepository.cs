/*
 * Handles pre-login and registration steps through the shared HTTP helper: password recovery and
 * reset, security questions, login-name checks, employer and participant lookup, saving a
 * registration, and password rules. Each operation is a pair. The async method wraps a helper call
 * in the base class's Exec, and the synchronous twin blocks on that task's Result. Most calls
 * carry a tpaID or tpa value alongside their own arguments. The first argument of every helper
 * call is the nameof string of the synchronous method, so the names as spelled here are the names
 * sent.
 */
using System.Net;
using System.Threading.Tasks;
using System.Collections.Generic;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data.Implementations
{
    public class UserRepository : BaseRepository, IUserRepository
    {
        private readonly IHttpHelper HttpHelper;

        public UserRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        public ForgotPasswordDTO ForgotPassword(string userNameOrEmailID, string tpa)
        {
            // Blocks the calling thread until the async request finishes.
            return ForgotPasswordAsync(userNameOrEmailID, tpa).Result;
        }

        public async Task<ForgotPasswordDTO> ForgotPasswordAsync(string userNameOrEmailID, string tpa)
        {
            return await Exec(() =>
            {
                // Both strings go as form values with a null body. The user name or email shares
                // one field, and tpa is a string here, unlike the long tpaID used elsewhere.
                return HttpHelper.PostWithFormValues<ForgotPasswordDTO>(nameof(ForgotPassword), null, new { userNameOrEmailID, tpa });
            });
        }

        public bool SetNewPassword(long userID, string password, long tpaID)
        {
            return SetNewPasswordAsync(userID, password, tpaID).Result;
        }

        public async Task<bool> SetNewPasswordAsync(long userID, string password, long tpaID)
        {
            return await Exec(() =>
            {
                // As in ValidateParticipant, the password is URL-encoded before being sent. For
                // example, "p@ss word" becomes "p%40ss+word".
                return HttpHelper.PostWithFormValues<bool>(nameof(SetNewPassword), null, new { userID, password = WebUtility.UrlEncode(password),  tpaID});
            });
        }

        public IList<SecurityQuestionDTO> GetSecurityQuestions(long tpaID)
        {
            return GetSecurityQuestionsAsync(tpaID).Result;
        }

        public async Task<IList<SecurityQuestionDTO>> GetSecurityQuestionsAsync(long tpaID)
        {
            return await Exec(() =>
            {
                // The question list depends only on tpaID, not on any user.
                return HttpHelper.CallGet<IList<SecurityQuestionDTO>>(nameof(GetSecurityQuestions), new { tpaID });
            });
        }

        public SecurityQuestionAnswerDTO GetSecurityQuestionAnswer(long userID)
        {
            return GetSecurityQuestionAnswerAsync(userID).Result;
        }

        public async Task<SecurityQuestionAnswerDTO> GetSecurityQuestionAnswerAsync(long userID)
        {
            return await Exec(() =>
            {
                // Looks up by userID alone, with no tpaID.
                return HttpHelper.CallGet<SecurityQuestionAnswerDTO>(nameof(GetSecurityQuestionAnswer), new { userID});
            });
        }

        public bool IsLoginNameAlreadyExisting(string loginName, long tpaID)
        {
            return IsLoginNameAlreadyExistingAsync(loginName, tpaID).Result;
        }

        public async Task<bool> IsLoginNameAlreadyExistingAsync(string loginName, long tpaID)
        {
            return await Exec(() =>
            {
                // The existence check is scoped by tpaID. The same loginName under a different
                // tpaID is a separate query.
                return HttpHelper.CallGet<bool>(nameof(IsLoginNameAlreadyExisting), new { loginName,  tpaID });
            });
        }

        public EmployerDTO GetEmployerDetails(string employerID, long tpaID)
        {
            return GetEmployerDetailsAsync(employerID, tpaID).Result;
        }

        public async Task<EmployerDTO> GetEmployerDetailsAsync(string employerID, long tpaID)
        {
            return await Exec(() =>
            {
                // The employer id is a string here, but GetParticipantDetails takes the employer
                // id as a long.
                return HttpHelper.CallGet<EmployerDTO>(nameof(GetEmployerDetails), new { employerID, tpaID });
            });
        }

        public ParticipantUserDTO GetParticipantDetails(string participantID, long employerID, long tpaID, int portalParticipantRegistrationTypeID)
        {
            return GetParticipantDetailsAsync(participantID, employerID, tpaID, portalParticipantRegistrationTypeID).Result;
        }

        public async Task<ParticipantUserDTO> GetParticipantDetailsAsync(string participantID, long employerID, long tpaID, int portalParticipantRegistrationTypeID)
        {
            return await Exec(() =>
            {
                // The participant id is a string here, while ProfileRepository's method of the
                // same name takes a long userID. Both send the name string "GetParticipantDetails"
                // with different values.
                return HttpHelper.CallGet<ParticipantUserDTO>(nameof(GetParticipantDetails), new { participantID, employerID, tpaID, portalParticipantRegistrationTypeID });
            });
        }

        public bool SaveParticipantRegistraionDetails(ParticipantRegistrationDTO participantDetails)
        {
            return SaveParticipantRegistraionDetailsAsync(participantDetails).Result;
        }

        public async Task<bool> SaveParticipantRegistraionDetailsAsync(ParticipantRegistrationDTO participantDetails)
        {
            return await Exec(() =>
            {
                // The name sent is "SaveParticipantRegistraionDetails", spelled exactly as the
                // method is. The DTO goes as the JSON body.
                return HttpHelper.PostWithJsonValues<bool>(nameof(SaveParticipantRegistraionDetails), participantDetails);
            });
        }

        public PasswordSettingDTO GetPasswordSetting(long tpaID, long organizationID)
        {
            return GetPasswordSettingAsync(tpaID, organizationID).Result;
        }

        public async Task<PasswordSettingDTO> GetPasswordSettingAsync(long tpaID, long organizationID)
        {
            return await Exec(() =>
            {
                // Password rules are requested per tpaID and organizationID together.
                return HttpHelper.CallGet<PasswordSettingDTO>(nameof(GetPasswordSetting), new { tpaID, organizationID });
            });
        }
    }
}
