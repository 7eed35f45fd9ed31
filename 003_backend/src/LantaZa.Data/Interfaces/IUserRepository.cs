/*
 * Declares the user data-access contract for password recovery and reset, security questions,
 * login-name checks, employer and participant lookup, participant registration and password
 * settings. Every operation has a synchronous form and a Task-returning form with the same
 * parameters. Most lookups are scoped by a tpa ID.
 */
using System.Collections.Generic;
using LantaZa.Business.Models;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IUserRepository
    {
        /// <summary>
        /// The tpa is passed here as a string, while the other tpa-scoped members take a long
        /// tpaID.
        /// </summary>
        ForgotPasswordDTO ForgotPassword(string userNameOrEmailID, string tpa);
        Task<ForgotPasswordDTO> ForgotPasswordAsync(string userNameOrEmailID, string tpa);
        bool SetNewPassword(long userID, string password, long tpaID);
        Task<bool> SetNewPasswordAsync(long userID, string password, long tpaID);
        IList<SecurityQuestionDTO> GetSecurityQuestions(long tpaID);
        Task<IList<SecurityQuestionDTO>> GetSecurityQuestionsAsync(long tpaID);
        /// <summary>
        /// This is keyed by the user ID alone, with no tpa ID, unlike GetSecurityQuestions.
        /// </summary>
        SecurityQuestionAnswerDTO GetSecurityQuestionAnswer(long userID);
        Task<SecurityQuestionAnswerDTO> GetSecurityQuestionAnswerAsync(long userID);
        bool IsLoginNameAlreadyExisting(string loginName, long tpaID);
        Task<bool> IsLoginNameAlreadyExistingAsync(string loginName, long tpaID);
        EmployerDTO GetEmployerDetails(string employerID, long tpaID);
        Task<EmployerDTO> GetEmployerDetailsAsync(string employerID, long tpaID);
        /// <summary>
        /// The employerID is a long here, but GetEmployerDetails takes it as a string.
        /// </summary>
        ParticipantUserDTO GetParticipantDetails(string participantID, long employerID, long tpaID, int portalParticipantRegistrationTypeID);
        Task<ParticipantUserDTO> GetParticipantDetailsAsync(string participantID, long employerID, long tpaID, int portalParticipantRegistrationTypeID);
        bool SaveParticipantRegistraionDetails(ParticipantRegistrationDTO participantDetails);
        Task<bool> SaveParticipantRegistraionDetailsAsync(ParticipantRegistrationDTO participantDetails);
        /// <summary>
        /// The settings are scoped by both the tpa ID and an organization ID.
        /// </summary>
        PasswordSettingDTO GetPasswordSetting(long tpaID, long organizationID);
        Task<PasswordSettingDTO> GetPasswordSettingAsync(long tpaID, long organizationID);
    }
}
