using System;
using System.Threading.Tasks;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;
using SimpleInjector;
using System.Collections.Generic;

namespace LantaZa.Data.Implementations
{
    /// <summary>
    /// Claim data access over HTTP. Each synchronous method blocks on its async twin, and each
    /// async method sends exactly one call to the service through Exec from BaseRepository. The
    /// action name string is the last URL segment after the helper's default controller path, so
    /// editing it changes the endpoint called.
    /// </summary>
    public class ClaimRepository : BaseRepository, IClaimRepository
    {        
        /// <summary>
        /// The helper returns default(T) when the service answers with a non-success status. That
        /// means null for DTOs and lists, 0 for long ids and false for flags, not an exception.
        /// </summary>
        private readonly IHttpHelper HttpHelper;
             
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="httpHelper"></param>
        public ClaimRepository(IHttpHelper httpHelper)
        {
            this.HttpHelper = httpHelper;
        }
        #endregion

        #region GetWithdrawalPageDetails
        /// <summary>
        /// Function for get withdrawal page details
        /// </summary>
        /// <param name="participantID"></param>
        /// <param name="organizationID"></param>
        /// <returns>Withdrawal page details and related user record details</returns>
        public WithdrawalPageDetailsDTO GetWithdrawalPageDetails(long participantID, long organizationID)
		{
            // Blocks until the async call finishes. A fault from it comes out wrapped in an
            // AggregateException, not as its own exception type.
            return GetWithdrawalPageDetailsAsync(participantID, organizationID).Result;
        }
		
		/// <summary>
		/// Function for get withdrawal page details
		/// </summary>
		/// <param name="participantID"></param>
		/// <param name="organizationID"></param>
		/// <returns>Withdrawal page details and related user record details</returns>
		public async Task<WithdrawalPageDetailsDTO> GetWithdrawalPageDetailsAsync(long participantID, long organizationID)
		{
			return await Exec(() => {
			    // The anonymous object's property names become the query keys. For example,
			    // participantID 12 and organizationID 3 give
			    // "GetWithdrawalPageDetails?participantID=12&organizationID=3".
			    return this.HttpHelper.CallGet<WithdrawalPageDetailsDTO>("GetWithdrawalPageDetails", new { participantID, organizationID });
			});
		}
		#endregion

        #region Save Withdrawal Details

        /// <summary>
        /// Function for save withdrawal information which submitted by user
        /// </summary>
        /// <param name="saveWithdrawalDetails">All withdrawal details inputted by the user</param>
        /// <returns>true, if withdrawal details are saved</returns>
        public long SaveWithdrawalDetails(SaveWithdrawalDetailsDTO saveWithdrawalDetails)
        {
            // Blocks on the POST, so faults arrive wrapped in an AggregateException, as in the
            // other synchronous wrappers.
            return SaveWithdrawalDetailsAsync(saveWithdrawalDetails).Result;
        }

        /// <summary>
        /// Function for save withdrawal information which submitted by user
        /// </summary>
        /// <param name="saveWithdrawalDetails">All withdrawal details inputted by the user</param>
        /// <returns>true, if withdrawal details are saved</returns>
        public async Task<long> SaveWithdrawalDetailsAsync(SaveWithdrawalDetailsDTO saveWithdrawalDetails)
        {
            return await Exec(() =>
            {
                // The DTO is the whole JSON body, and the named argument leaves the query string
                // empty. The long is read from the response body and is 0 on a non-success status.
                return this.HttpHelper.PostWithJsonValues<long>("SaveWithdrawalDetails", values: saveWithdrawalDetails);
            });
        }
        #endregion

        #region Get Snap claim page details
        /// <summary>
        /// Function for get snap claim page details
        /// </summary>
        /// <param name="participantID"></param>
        /// <param name="organizationID"></param>
        /// <returns>Snap claim page details</returns>
        public SnapClaimPageDetailDTO GetSnapClaimPageDetails(long participantID, long organizationID)
        {
            return GetSnapClaimPageDetailsAsync(participantID, organizationID).Result;
        }

        /// <summary>
        /// Function for get snap claim page details
        /// </summary>
        /// <param name="participantID"></param>
        /// <param name="organizationID"></param>
        /// <returns>Snap claim page details</returns>
        public async Task<SnapClaimPageDetailDTO> GetSnapClaimPageDetailsAsync(long participantID, long organizationID)
        {
            return await Exec(() => {
                return this.HttpHelper.CallGet<SnapClaimPageDetailDTO>("GetSnapClaimPageDetails", new { participantID, organizationID });
            });
        }
        #endregion

        #region Get destination plan list
        /// <summary>
        /// Function for get destination plan list
        /// </summary>
        /// <param name="participantID"></param>
        /// <param name="claimantUserID"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="serviceCategoryID"></param>
        /// <returns>Return list of destination plans</returns>
        public IList<DestinationPlanDTO> GetDestinationPlans(long participantID, long claimantUserID, string startDate, string endDate, long serviceCategoryID)
        {
            // startDate and endDate go out as the caller's strings. This layer neither parses nor
            // checks their format.
            return GetDestinationPlansAsync(participantID, claimantUserID, startDate, endDate, serviceCategoryID).Result;
        }

        /// <summary>
        /// Function for get destination plan list
        /// </summary>
        /// <param name="participantID"></param>
        /// <param name="claimantUserID"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="serviceCategoryID"></param>
        /// <returns>Return list of destination plans</returns>
        public async Task<IList<DestinationPlanDTO>> GetDestinationPlansAsync(long participantID, long claimantUserID, string startDate, string endDate, long serviceCategoryID)
        {
            return await Exec(() => {
                // Each value is escaped with Uri.EscapeDataString, so a '/' inside a date string
                // is sent as "%2F" and stays part of one value.
                return this.HttpHelper.CallGet<IList<DestinationPlanDTO>>("GetDestinationPlans", new { participantID, claimantUserID, startDate, endDate, serviceCategoryID });
            });
        }

        #endregion

        #region Upload receipt file
        /// <summary>
        /// Function for Upload receipt file
        /// </summary>
        /// <param name="participantID"></param>
        /// <param name="employerID"></param>
        /// <param name="claimDetailID"></param>
        /// <param name="receipt">Receipt file details</param>
        /// <returns>Return a flag whether the receipt file uploaded or not</returns>
        public bool UploadReceipt(long participantID, long employerID, long claimDetailID, ReceiptDTO receipt)
        {
            return UploadReceiptAsync(participantID, employerID, claimDetailID, receipt).Result;
        }

        /// <summary>
        /// Function for Upload receipt file
        /// </summary>
        /// <param name="participantID"></param>
        /// <param name="employerID"></param>
        /// <param name="claimDetailID"></param>
        /// <param name="receipt">Receipt file details</param>
        /// <returns>Return a flag whether the receipt file uploaded or not</returns>
        public async Task<bool> UploadReceiptAsync(long participantID, long employerID, long claimDetailID, ReceiptDTO receipt)
        {
            return await Exec(() => {
                // The receipt travels in the JSON body while the three ids travel in the query
                // string. The service has to read them from those two places.
                return this.HttpHelper.PostWithJsonValues<bool>("UploadReceipt", receipt, new { participantID, employerID, claimDetailID });
            });
        }
        #endregion

        #region Upload zipline file

        /// <summary>
        /// Function for upload zip line file and get documentID
        /// </summary>
        /// <param name="participantID"></param>
        /// <param name="employerID"></param>
        /// <param name="receipt">Receipt details file</param>
        /// <returns>Return a flag whether the file uploaded or not</returns>
        public long UploadZipLineFile(long participantID, long employerID, ReceiptDTO receipt)
        {
            return UploadZipLineFileAsync(participantID, employerID, receipt).Result;
        }

        /// <summary>
        /// Function for upload zip line file and get documentID
        /// </summary>
        /// <param name="participantID"></param>
        /// <param name="employerID"></param>
        /// <param name="receipt">Receipt details file</param>
        /// <returns>Return a flag whether the file uploaded or not</returns>
        public async Task<long> UploadZipLineFileAsync(long participantID, long employerID, ReceiptDTO receipt)
        {
            return await Exec(() => {
                // This uses the same split as UploadReceipt: the receipt goes in the body, and
                // participantID and employerID go in the query. The long result is 0 on a
                // non-success status.
                return this.HttpHelper.PostWithJsonValues<long>("UploadZipLineFile", receipt, new { participantID, employerID });
            });
        }
        #endregion

        #region Save Snap Claim
        /// <summary>
        /// Function to save snap claim
        /// </summary>
        /// <param name="snapClaim">Snap calim details to be saved</param>
        /// <returns>Return a flag whether claim saved or not</returns>
        public long SaveSnapClaim(SaveSnapClaimDTO snapClaim)
        {
            return SaveSnapClaimAsync(snapClaim).Result;
        }

        /// <summary>
        /// Function to save snap claim
        /// </summary>
        /// <param name="snapClaim">Snap calim details to be saved</param>
        /// <returns>Return a flag whether claim saved or not</returns>
        public async Task<long> SaveSnapClaimAsync(SaveSnapClaimDTO snapClaim)
        {
            return await Exec(() =>
            {
                // The named argument binds the DTO as the body and leaves queryStringValues at its
                // null default, so no '?' is added.
                return this.HttpHelper.PostWithJsonValues<long>("SaveSnapClaim", values: snapClaim);
            });
        }

        #endregion

        #region Delete zip line files
        /// <summary>
        /// Function to delete zipline file
        /// </summary>
        /// <param name="zipLineFileIDs">Zipline file IDs to be deleted</param>
        /// <returns>Return a flag whether file deleted or not</returns>
        public bool DeleteZipLineFiles(List<long> zipLineFileIDs)
        {
            return DeleteZipLineFilesAsync(zipLineFileIDs).Result;
        }

        /// <summary>
        /// Function to delete zipline file
        /// </summary>
        /// <param name="zipLineFileIDs">Zipline file IDs to be deleted</param>
        /// <returns>Return a flag whether file deleted or not</returns>
        public async Task<bool> DeleteZipLineFilesAsync(List<long> zipLineFileIDs)
        {
            return await Exec(() =>
            {
                // The list is serialized as a bare JSON array, so ids 4 and 9 become [4,9]. An
                // empty list sends [], and a null list sends the text null.
                return this.HttpHelper.PostWithJsonValues<bool>("DeleteZipLineFiles", values: zipLineFileIDs);
            });
        }
        #endregion

        #region Save claims vault claim
        /// <summary>
        /// Function to save claims vault claim
        /// </summary>
        /// <param name="claimsVaultClaim">Claims vault details to be saved</param>
        /// <returns>Return a flag whether claim saved or not</returns>
        public long SaveClaimsVaultClaim(SaveClaimsVaultClaimDTO claimsVaultClaim)
        {
            return SaveClaimsVaultClaimAsync(claimsVaultClaim).Result;
        }

        /// <summary>
        /// Function to save claims vault claim
        /// </summary>
        /// <param name="claimsVaultClaim">Claims vault details to be saved</param>
        /// <returns>Return a flag whether claim saved or not</returns>
        public async Task<long> SaveClaimsVaultClaimAsync(SaveClaimsVaultClaimDTO claimsVaultClaim)
        {
            return await Exec(() =>
            {
                // The DTO forms the whole JSON body. A non-success status yields 0, not an id.
                return this.HttpHelper.PostWithJsonValues<long>("SaveClaimsVaultClaim", values: claimsVaultClaim);
            });
        }
        #endregion

        #region Get claims vault claim details
        /// <summary>
        /// Function to get claims vault claim details
        /// </summary>
        /// <param name="participantID"></param>
        /// <returns>Return a claim history list</returns>
        public IList<ClaimsVaultClaimDTO> GetClaimsVaultClaimDetails(long participantID)
        {
            return GetClaimsVaultClaimDetailsAsync(participantID).Result;
        }

        /// <summary>
        /// Function to get claims vault claim details
        /// </summary>
        /// <param name="participantID"></param>
        /// <returns>Return a claim history list</returns>
        public async Task<IList<ClaimsVaultClaimDTO>> GetClaimsVaultClaimDetailsAsync(long participantID)
        {
            return await Exec(() =>
            {
                // A non-success status yields null, not an empty list, so callers must check for
                // null before iterating.
                return this.HttpHelper.CallGet<IList<ClaimsVaultClaimDTO>>("GetClaimsVaultClaimDetails", new { participantID });
            });
        }
        #endregion

        #region Get uploaded receipt file 
        /// <summary>
        /// Function to get uploaded receipt file
        /// </summary>
        /// <param name="documentID">Document ID of the uploaded file</param>
        /// <param name="fileName">File name of the document</param>
        /// <returns>return uploaded file as a byte array</returns>
        public byte[] GetUploadedReceiptFile(string documentID, string fileName)
        {
            // A failed download does not fall back to a default value here. The byte fetch throws
            // on a non-success status, and the error arrives inside an AggregateException.
            return GetUploadedReceiptFileAsync(documentID, fileName).Result;
        }

        /// <summary>
        /// Function to get uploaded receipt file
        /// </summary>
        /// <param name="documentID">Document ID of the uploaded file</param>
        /// <param name="fileName">File name of the document</param>
        /// <returns>return uploaded file as a byte array</returns>
        public async Task<byte[]> GetUploadedReceiptFileAsync(string documentID, string fileName)
        {
            return await Exec(() => {
                // Both values go in the query string and are escaped, so a file name containing
                // spaces or '&' stays a single value.
                return this.HttpHelper.GetByteArray("GetUploadedReceiptFile", new { documentID, fileName });
            });
        }

        #endregion

        /// <summary>
        /// Function to submit claim for reimbursement
        /// </summary>
        /// <param name="claim">reimbursement claim details</param>
        /// <returns>Return a flag whether claim submitted or not</returns>
        public bool SubmitClaimForReimbursement(ReimburseClaimDTO claim)
        {
            return SubmitClaimForReimbursementAsync(claim).Result;
        }

        /// <summary>
        /// Function to submit claim for reimbursement
        /// </summary>
        /// <param name="claim">reimbursement claim details</param>
        /// <returns>Return a flag whether claim submitted or not</returns>
        public async Task<bool> SubmitClaimForReimbursementAsync(ReimburseClaimDTO claim)
        {
            return await Exec(() =>
            {
                // The claim is the JSON body. A non-success status gives false, the same value as
                // a service-side refusal.
                return this.HttpHelper.PostWithJsonValues<bool>("SubmitClaimForReimbursement", values: claim);
            });
        }

        #region GetClaimants
        /// <summary>
        /// Function for get Claimants
        /// </summary>
        /// <param name="participantID"></param>
        /// <returns>Return a claimants list</returns>
        public IList<ClaimantDTO> GetClaimants(long participantID)
        {
            return GetClaimantsAsync(participantID).Result;
        }
        
        /// <summary>
        /// Function for get Claimants
        /// </summary>
        /// <param name="participantID"></param>
        /// <returns>Return a claimants list</returns>
        public async Task<IList<ClaimantDTO>> GetClaimantsAsync(long participantID)
        {
            return await Exec(() => {
                // A non-success status yields null, not an empty list.
                return this.HttpHelper.CallGet<IList<ClaimantDTO>>("GetClaimants", new { participantID });
            });
        }
        #endregion
        #region Delete claim
        /// <summary>
        /// Function to delete claim
        /// </summary>
        /// <param name="claimDetailID"></param>
        /// <returns>Return a flag whether claim deleted or not</returns>
        public bool DeleteClaim(long claimDetailID)
        {
            return DeleteClaimAsync(claimDetailID).Result;
        }

        /// <summary>
        /// Function to delete claim
        /// </summary>
        /// <param name="claimDetailID"></param>
        /// <returns>Return a flag whether claim deleted or not</returns>
        public async Task<bool> DeleteClaimAsync(long claimDetailID)
        {
            return await Exec(() => {
                // Sent as a form POST with an empty body. Null form values become an empty
                // dictionary, so claimDetailID travels only in the query string.
                return this.HttpHelper.PostWithFormValues<bool>("DeleteClaim", null, new { claimDetailID });
            });
        }
        #endregion
        #region Save unfinished claim
        /// <summary>
        /// Function to save unfinished claim
        /// </summary>
        /// <param name="unfinishedClaim"></param>
        /// <returns>Return a flag whether unfinished claim saved or not</returns>
        public long SaveUnfinishedClaim(SaveUnfinishedClaimDTO unfinishedClaim)
        {
            return SaveUnfinishedClaimAsync(unfinishedClaim).Result;
        }

        /// <summary>
        /// Function to save unfinished claim
        /// </summary>
        /// <param name="unfinishedClaim"></param>
        /// <returns>Return a flag whether unfinished claim saved or not</returns>
        public async Task<long> SaveUnfinishedClaimAsync(SaveUnfinishedClaimDTO unfinishedClaim)
        {
            return await Exec(() =>
            {
                // The DTO is the JSON body. A non-success status gives 0.
                return this.HttpHelper.PostWithJsonValues<long>("SaveUnfinishedClaim", values: unfinishedClaim);
            });
        }

        #endregion
        #region Get unfinished claim details
        /// <summary>
        /// Function to get unfinished claim details
        /// </summary>
        /// <param name="participantID"></param>
        /// <returns>Return a unfinished claim list</returns>
        public IList<UnfinishedClaimDTO> GetUnfinishedClaimDetails(long participantID)
        {
            return GetUnfinishedClaimDetailsAsync(participantID).Result;
        }

        /// <summary>
        /// Function to get unfinished claim details
        /// </summary>
        /// <param name="participantID"></param>
        /// <returns>Return a unfinished claim list</returns>
        public async Task<IList<UnfinishedClaimDTO>> GetUnfinishedClaimDetailsAsync(long participantID)
        {
            return await Exec(() =>
            {
                // A non-success status yields null, not an empty list.
                return this.HttpHelper.CallGet<IList<UnfinishedClaimDTO>>("GetUnfinishedClaimDetails", new { participantID });
            });
        }
        #endregion
    }
}
