/*
 * Declares claim operations for a participant: withdrawal and snap claim pages and saves,
 * destination plan lookup, receipt and ZipLine file uploads, claims vault and unfinished claim
 * storage, reimbursement submission, claimant lists and claim deletion. Each operation has a
 * direct and a Task-returning form with identical parameters. Saves mostly return a long, while
 * submissions and deletions return a bool.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IClaimRepository
    {
        WithdrawalPageDetailsDTO GetWithdrawalPageDetails(long participantID, long organizationID);
        Task<WithdrawalPageDetailsDTO> GetWithdrawalPageDetailsAsync(long participantID, long organizationID);

        long SaveWithdrawalDetails(SaveWithdrawalDetailsDTO saveWithdrawalDetails);
        Task<long> SaveWithdrawalDetailsAsync(SaveWithdrawalDetailsDTO saveWithdrawalDetails);

        SnapClaimPageDetailDTO GetSnapClaimPageDetails(long participantID, long organizationID);
        Task<SnapClaimPageDetailDTO> GetSnapClaimPageDetailsAsync(long participantID, long organizationID);

        /// <summary>
        /// startDate and endDate are strings, and serviceCategoryID further filters the plans
        /// returned for the claimant.
        /// </summary>
        IList<DestinationPlanDTO> GetDestinationPlans(long participantID, long claimantUserID, string startDate, string endDate, long serviceCategoryID);
        Task<IList<DestinationPlanDTO>> GetDestinationPlansAsync(long participantID, long claimantUserID, string startDate, string endDate, long serviceCategoryID);

        /// <summary>
        /// A receipt upload is tied to an existing claimDetailID and reports only success as a
        /// bool.
        /// </summary>
        bool UploadReceipt(long participantID, long employerID, long claimDetailID, ReceiptDTO receipt);
        Task<bool> UploadReceiptAsync(long participantID, long employerID, long claimDetailID, ReceiptDTO receipt);

        /// <summary>
        /// A ZipLine upload takes no claim ID and returns a long, the same type that
        /// DeleteZipLineFiles accepts in its list.
        /// </summary>
        long UploadZipLineFile(long participantID, long employerID, ReceiptDTO receipt);
        Task<long> UploadZipLineFileAsync(long participantID, long employerID, ReceiptDTO receipt);

        long SaveSnapClaim(SaveSnapClaimDTO snapClaim);
        Task<long> SaveSnapClaimAsync(SaveSnapClaimDTO snapClaim);

        /// <summary>
        /// Takes several file IDs at once and returns a single bool for the whole list.
        /// </summary>
        bool DeleteZipLineFiles(List<long> zipLineFileIDs);
        Task<bool> DeleteZipLineFilesAsync(List<long> zipLineFileIDs);

        long SaveClaimsVaultClaim(SaveClaimsVaultClaimDTO claimsVaultClaim);
        Task<long> SaveClaimsVaultClaimAsync(SaveClaimsVaultClaimDTO claimsVaultClaim);

        IList<ClaimsVaultClaimDTO> GetClaimsVaultClaimDetails(long participantID);
        Task<IList<ClaimsVaultClaimDTO>> GetClaimsVaultClaimDetailsAsync(long participantID);

        /// <summary>
        /// A stored receipt is fetched by a string documentID plus a fileName, and comes back as
        /// raw bytes.
        /// </summary>
        byte[] GetUploadedReceiptFile(string documentID, string fileName);
        Task<byte[]> GetUploadedReceiptFileAsync(string documentID, string fileName);

        bool SubmitClaimForReimbursement(ReimburseClaimDTO claim);
        Task<bool> SubmitClaimForReimbursementAsync(ReimburseClaimDTO claim);

        IList<ClaimantDTO> GetClaimants(long participantID);
        Task<IList<ClaimantDTO>> GetClaimantsAsync(long participantID);

        bool DeleteClaim(long claimDetailID);
        Task<bool> DeleteClaimAsync(long claimDetailID);

        /// <summary>
        /// Saving an unfinished claim returns a long, and GetUnfinishedClaimDetails reads such
        /// claims back per participant.
        /// </summary>
        long SaveUnfinishedClaim(SaveUnfinishedClaimDTO unfinishedClaim);
        Task<long> SaveUnfinishedClaimAsync(SaveUnfinishedClaimDTO unfinishedClaim);

        IList<UnfinishedClaimDTO> GetUnfinishedClaimDetails(long participantID);
        Task<IList<UnfinishedClaimDTO>> GetUnfinishedClaimDetailsAsync(long participantID);
    }
}
