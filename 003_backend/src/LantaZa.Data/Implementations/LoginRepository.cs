using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data.Implementations
{
    /// <summary>
    /// Provides the implementation of all methods associated with user login.
    /// </summary>
    public class LoginRepository : BaseRepository, ILoginRepository
    {
        #region "Dependency Injection Declarations"

        /// <summary>
        /// Login state lives on HttpHelper.HttpClient.DefaultRequestHeaders: LoginUserAsync puts
        /// the bearer token there and LogoutAsync clears it. It therefore affects every later
        /// request made through that client.
        /// </summary>
        private readonly IHttpHelper HttpHelper;

        #endregion "Dependency Injection Declarations"

        #region Public Constructors

        public LoginRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        #endregion

        /// <summary>
        /// Get the most recent mobile app version for a given mobile device type.
        /// </summary>
        /// <param name="mobileDeviceTypeID">Unique identifier to the type of device used to access the service.</param>
        /// <param name="mobileAppVersion">Unique identifier representing the latest on the current devices mobile 
        /// application installed.</param>
        /// <returns>The most current app version, if the mobileAppVersion sent is not current then the users 
        /// device needs to update.</returns>
        public string CheckAppVersion(int mobileDeviceTypeID, int mobileAppVersion)
        {
            return CheckAppVersionAsync(mobileDeviceTypeID, mobileAppVersion).Result;
        }

        /// <summary>
        /// Get the most recent mobile app version for a given mobile device type.
        /// </summary>
        /// <param name="mobileDeviceTypeID">Unique identifier to the type of device used to access the service.</param>
        /// <param name="mobileAppVersion">Unique identifier representing the latest on the current devices mobile 
        /// application installed.</param>
        /// <returns>The most current app version, if the mobileAppVersion sent is not current then the users 
        /// device needs to update.</returns>
        public async Task<string> CheckAppVersionAsync(int mobileDeviceTypeID, int mobileAppVersion)
        {
            return await Exec(() =>
        HttpHelper.CallGet<string>("CheckAppVersion",
                new
                {
                    mobileDeviceTypeID = mobileDeviceTypeID,
                    mobileAppVersion = mobileAppVersion
                })
            );
        }

        /// <summary>
        /// Get TPA details for the login page.
        /// </summary>
        /// <param name="tpa">The TPA identifier.</param>
        /// <returns>The TPA details.</returns>
        public TpaDetailsDTO GetTpaDetails(string tpa)
        {
            return GetTpaDetailsAsync(tpa).Result;
        }

        /// <summary>
        /// Get TPA details for the login page.
        /// </summary>
        /// <param name="tpa">The TPA identifier.</param>
        /// <returns>The TPA details.</returns>
        public async Task<TpaDetailsDTO> GetTpaDetailsAsync(string tpa)
        {
            return await Exec(() =>
        HttpHelper.CallGet<TpaDetailsDTO>("GetTpaDetails",
                new
                {
                    tpa = tpa
                })
            );
        }

        /// <summary>
        /// Service that validates the user name and password and returns the login details about the user.
        /// </summary>
        /// <param name="loginName">Participant login name.</param>
        /// <param name="password">Participant password.</param>
        /// <param name="deviceTypeID">Unique identifier associated with each device type.</param>
        /// <param name="imageTypeID">Unique identifier associated with each device type.</param>
        /// <returns>Details about the user and there access to the mobile app.</returns>
        public LoginDetailsDTO LoginUser(string loginName, string password, int deviceTypeID, int imageTypeID)
        {
            // The blocking overload always sends tpaID 0 and a null salt. Only LoginUserAsync lets
            // a caller pass either one.
            return LoginUserAsync(loginName, password, deviceTypeID, imageTypeID, 0, null).Result;
        }

        /// <summary>
        /// Service that validates the user name and password and returns the login details about the user.
        /// </summary>
        /// <param name="loginName">Participant login name.</param>
        /// <param name="password">Participant password.</param>
        /// <param name="deviceTypeID">Unique identifier associated with each device type.</param>
        /// <param name="imageTypeID">Unique identifier associated with each device type.</param>
        /// <param name="tpaID">TPA ID.</param>
        /// <param name="encryptionSaltValue">Encryption salt value.</param>
        /// <returns>Details about the user and there access to the mobile app.</returns>
        public async Task<LoginDetailsDTO> LoginUserAsync(string loginName, string password, int deviceTypeID, int imageTypeID, long tpaID, string encryptionSaltValue)
        {
            return await Exec(() =>
            {
                LoginDetailsDTO loginDetails = new LoginDetailsDTO();

                // Step one is a password grant against Token, with the plain password and TPAID as
                // form values. The argument order differs from the other form posts: the first
                // argument is null and the endpoint name comes second.
                Token tokenDetails = HttpHelper.PostWithFormValues<Token>(null, "Token",
                    new { grant_type = "password", username = loginName, password = password, TPAID = tpaID }, null);

                // A null token means the LoginUser request is never made.
                if (tokenDetails != null)
                {
                    //Reset the auth token
                    if (HttpHelper.HttpClient.DefaultRequestHeaders.Any(kvp => kvp.Key.ToLower() == "authorization"))
                    {
                        // The key is lowered before comparing because header names may be stored
                        // in any case. Removing the old value first makes the new token replace it
                        // instead of being added beside it.
                        HttpHelper.HttpClient.DefaultRequestHeaders.Remove("Authorization");
                    }
                    // This must come before the LoginUser call. Default headers go out with every
                    // later request from this HttpClient, so setting it afterwards would send
                    // LoginUser without the token.
                    HttpHelper.HttpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + tokenDetails.AccessToken);

                    // Step two sends the password again, this time encrypted with
                    // encryptionSaltValue. It is URL-encoded together with the login name so that
                    // reserved URL characters survive as data.
                    loginDetails = HttpHelper.CallGet<LoginDetailsDTO>("LoginUser", new
                    {
                        loginName = WebUtility.UrlEncode(loginName),
                        password = WebUtility.UrlEncode(DataEncryptor.EncryptText(password, encryptionSaltValue)),
                        deviceTypeID = deviceTypeID,
                        imageTypeID = imageTypeID
                    });
                }
                else
                {
                    //Return an appropriate error code. This case should ideally not happen.
                    loginDetails.LoginStatusCode = "004";
                }
                // loginDetails starts as a new DTO, so the failure path returns an object with
                // only LoginStatusCode set, never null. On success it holds whatever CallGet
                // returned.
                return loginDetails;
            });
        }

        /// <summary>
        /// Get Companylogo Image.
        /// </summary>
        /// <param name="url">Image URL.</param>
        /// <returns>Byte array.</returns>
        public byte[] GetImageLogo(string url)
        {
            return GetImageLogoAsync(url).Result;
        }

        /// <summary>
        /// Get Companylogo Image.
        /// </summary>
        /// <param name="url">Image URL.</param>
        /// <returns>Byte array.</returns>
        public async Task<byte[]> GetImageLogoAsync(string url)
        {
            return await Exec(() =>
            {
                byte[] image = null;

                using (WebClient client = new WebClient())
                {
                    // A new WebClient is made for each call and disposed afterwards. It bypasses
                    // HttpHelper, so none of its default headers, the bearer token included, are
                    // sent, and url must be absolute.
                    image = client.DownloadData(url);
                }
                return image;
            });
        }

        /// <summary>
        /// Save Mobile Usage Auditing Details.
        /// </summary>
        /// <param name="userID">The User identifier.</param>
        /// <param name="isLoggedIn">if set to <c>true</c> [is logged in].</param>
        public void SaveMobileUsageAuditingDetails(long userID, bool isLoggedIn)
        {
            // This is fire and forget: the async method returns void, so this call returns before
            // the request completes. The caller cannot wait for it or see its result.
            SaveMobileUsageAuditingDetailsAsync(userID, isLoggedIn);
        }

        /// <summary>
        /// Save Mobile Usage Auditing Details.
        /// </summary>
        /// <param name="userID">The User identifier.</param>
        /// <param name="isLoggedIn">if set to <c>true</c> [is logged in].</param>
        public async void SaveMobileUsageAuditingDetailsAsync(long userID, bool isLoggedIn)
        {
            // The string the helper returns is discarded.
            await Exec(() =>
        HttpHelper.PostWithFormValues<string>("SaveMobileUsageAuditingDetails", (object)null,
                new
                {
                    userID = userID,
                    isLoggedIn = isLoggedIn,
                })
            );
        }

        /// <summary>
        /// Save the registration ID to the selected table based on TPA.
        /// </summary>
        /// <param name="registrationID">Registration ID from device.</param>
        /// <param name="userID">The User identifier.</param>
        /// <param name="mobileDeviceTypeID">Mobile device type.</param>
        /// <param name="tpaOrganizationID">TPA organization identifier.</param>
        public void SaveMobileRegistrationDetails(string registrationID, long userID, int mobileDeviceTypeID, long tpaOrganizationID)
        {
            // Like SaveMobileUsageAuditingDetails, this returns without waiting for the save to
            // finish.
            SaveMobileRegistrationDetailsAsync(registrationID, userID, mobileDeviceTypeID, tpaOrganizationID);
        }

        /// <summary>
        /// Save the registration ID to the selected table based on TPA.
        /// </summary>
        /// <param name="registrationID">Registration ID from device.</param>
        /// <param name="userID">The User identifier.</param>
        /// <param name="mobileDeviceTypeID">Mobile device type.</param>
        /// <param name="tpaOrganizationID">TPA organization identifier.</param>
        public async void SaveMobileRegistrationDetailsAsync(string registrationID, long userID, int mobileDeviceTypeID, long tpaOrganizationID)
        {
            await Exec(() =>
        HttpHelper.PostWithFormValues<string>("SaveMobileRegistrationDetails", (object)null,
                new
                {
                    registrationID = registrationID,
                    userID = userID,
                    mobileDeviceTypeID = mobileDeviceTypeID,
                    tpaOrganizationID = tpaOrganizationID
                })
            );
        }

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        public void Logout()
        {
            // Logout returns without waiting, so the headers may still be present right after it
            // returns.
            LogoutAsync();
        }

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        public async void LogoutAsync()
        {
            await Exec(() =>
            {
                //Removing Authentication header when user press logout button
                try
                {
                    // This clears every default header, not only Authorization. Any exception from
                    // the clear is swallowed, so logout never fails because of it.
                    HttpHelper.HttpClient.DefaultRequestHeaders.Clear();
                }
                catch (Exception) { }
            });
        }

        /// <summary>
        /// Method will sync mobile exception log record with server.
        /// </summary>
        /// <param name="mobileExceptionLog">Mobile Exception log data.</param>
        /// <returns></returns>
        public bool SyncMobileExceptionLog(List<MobileExceptionLogDTO> mobileExceptionLog)
        {
            return SyncMobileExceptionLogAsync(mobileExceptionLog).Result;
        }

        /// <summary>
        /// Method will sync mobile exception log record with server.
        /// </summary>
        /// <param name="mobileExceptionLog">Mobile Exception log data.</param>
        /// <returns></returns>
        public async Task<bool> SyncMobileExceptionLogAsync(List<MobileExceptionLogDTO> mobileExceptionLog)
        {
            // The whole list, empty or not, is posted as one JSON body.
            return await Exec(() =>
                HttpHelper.PostWithJsonValues<bool>("SyncMobileExceptionLog", mobileExceptionLog)
            );
        }

        /// <summary>
        /// Get privacy policy.
        /// </summary>
        /// <returns>privacy policy.</returns>
        public string GetPrivacyPolicy()
        {
            return GetPrivacyPolicyAsync().Result;
        }

        /// <summary>
        /// Get privacy policy.
        /// </summary>
        /// <returns>privacy policy.</returns>
        public async Task<string> GetPrivacyPolicyAsync()
        {
            // Null parameters mean the request carries no values.
            return await Exec(() => HttpHelper.CallGet<string>("GetPrivacyPolicy", null));
        }
    }
}
