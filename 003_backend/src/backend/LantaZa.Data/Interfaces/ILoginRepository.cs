/*
 * Declares the sign-in side of a mobile client: app version check, TPA lookup by string, login,
 * logo image download, usage and registration auditing, logout, exception log sync and privacy
 * policy text. Most operations pair a direct form with an Async-named form.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface ILoginRepository
    {
        string CheckAppVersion(int mobileDeviceTypeID, int mobileAppVersion);
        Task<string> CheckAppVersionAsync(int mobileDeviceTypeID, int mobileAppVersion);

        TpaDetailsDTO GetTpaDetails(string tpa);
        Task<TpaDetailsDTO> GetTpaDetailsAsync(string tpa);

        /// <summary>
        /// LoginUser takes four parameters, while LoginUserAsync also takes tpaID and
        /// encryptionSaltValue, so the two are not interchangeable.
        /// </summary>
        LoginDetailsDTO LoginUser(string loginName, string password, int deviceTypeID, int imageTypeID);
        Task<LoginDetailsDTO> LoginUserAsync(string loginName, string password, int deviceTypeID, int imageTypeID, long tpaID, string encryptionSaltValue);

        /// <summary>
        /// Fetches image bytes by url string.
        /// </summary>
        byte[] GetImageLogo(string url);
        Task<byte[]> GetImageLogoAsync(string url);

        void SaveMobileUsageAuditingDetails(long userID, bool isLoggedIn);
        void SaveMobileUsageAuditingDetailsAsync(long userID, bool isLoggedIn);

        /// <summary>
        /// registrationID is a string, and the device type and tpaOrganizationID are recorded with
        /// it.
        /// </summary>
        void SaveMobileRegistrationDetails(string registrationID, long userID, int mobileDeviceTypeID, long tpaOrganizationID);
        void SaveMobileRegistrationDetailsAsync(string registrationID, long userID, int mobileDeviceTypeID, long tpaOrganizationID);

        void Logout();
        void LogoutAsync();

        /// <summary>
        /// Takes a batch of exception log entries and returns one bool for the batch.
        /// </summary>
        bool SyncMobileExceptionLog(List<MobileExceptionLogDTO> mobileExceptionLog);
        Task<bool> SyncMobileExceptionLogAsync(List<MobileExceptionLogDTO> mobileExceptionLog);

        string GetPrivacyPolicy();
        Task<string> GetPrivacyPolicyAsync();
    }
}
