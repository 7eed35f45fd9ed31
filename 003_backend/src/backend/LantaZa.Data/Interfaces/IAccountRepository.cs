/*
 * Declares the account data a caller can read for a participant: PB coverage and event details,
 * account and benefit lists, an expense summary and breakdown, HSA statement choices and
 * documents, and an FSA store single sign-on link. Every operation is declared twice with
 * identical parameters, once returning its result directly and once returning a Task of the same
 * type. Documents and attachments come back as raw byte arrays, and nothing here fixes their
 * format.
 */
using LantaZa.Business.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IAccountRepository
    {
        IList<PBCoverageDetailsDTO> GetPBCoverageDetails(long participantID, long tpaID);

        Task<IList<PBCoverageDetailsDTO>> GetPBCoverageDetailsAsync(long participantID, long tpaID);

        /// <summary>
        /// This overload of GetAccountDetails also takes the user's Guid; the overload below
        /// identifies the user by the two numeric IDs only.
        /// </summary>
        IList<AccountDetailsDTO> GetAccountDetails(long userID, long participantID, Guid userGuid);

        Task<IList<AccountDetailsDTO>> GetAccountDetailsAsync(long userID, long participantID, Guid userGuid);

        IList<AccountDetailsDTO> GetAccountDetails(long userID, long participantID);

        Task<IList<AccountDetailsDTO>> GetAccountDetailsAsync(long userID, long participantID);

        /// <summary>
        /// The start and end dates are plain strings, so their format is settled between callers
        /// and the implementation rather than by the type system.
        /// </summary>
        ExpensesDTO GetExpensesSummaryAndBreakdown(long participantPlanID, string startDate, string endDate);
        Task<ExpensesDTO> GetExpensesSummaryAndBreakdownAsync(long participantPlanID, string startDate, string endDate);

        IList<BenefitDTO> GetAllBenefits(long participantID);
        Task<IList<BenefitDTO>> GetAllBenefitsAsync(long participantID);

        IList<SelectListItemDTO> GetAvailableHSAStatementDetails(long participantPlanID, DateTime planEffectiveDate, long tpaID);
        Task<IList<SelectListItemDTO>> GetAvailableHSAStatementDetailsAsync(long participantPlanID, DateTime planEffectiveDate, long tpaID);

        /// <summary>
        /// statementTypeID narrows which statement kind the years are listed for; the same ID is
        /// taken again by GetHSATaxYearDocument.
        /// </summary>
        IList<string> GetStatementAvailableYears(long participantPlanID, DateTime planEffectiveDate, int statementTypeID, long tpaID);
        Task<IList<string>> GetStatementAvailableYearsAsync(long participantPlanID, DateTime planEffectiveDate, int statementTypeID, long tpaID);

        /// <summary>
        /// Unlike the year lookup, the month list takes no participantPlanID or tpaID, only the
        /// plan effective date and a year typed as long.
        /// </summary>
        IList<SelectListItemDTO> GetStatementAvailableMonths(DateTime planEffectiveDate, long year);
        Task<IList<SelectListItemDTO>> GetStatementAvailableMonthsAsync(DateTime planEffectiveDate, long year);

        byte[] GetHSATaxYearDocument(long participantPlanID, int year, int statementTypeID, long tpaID);
        Task<byte[]> GetHSATaxYearDocumentAsync(long participantPlanID, int year, int statementTypeID, long tpaID);

        byte[] GetHSAAnnualStatementDocument(long participantPlanID, int year, long tpaID);
        Task<byte[]> GetHSAAnnualStatementDocumentAsync(long participantPlanID, int year, long tpaID);

        byte[] GetHSAStatementDocument(long participantPlanID, int month, int year, long tpaID);
        Task<byte[]> GetHSAStatementDocumentAsync(long participantPlanID, int month, int year, long tpaID);

        IList<PBEventDTO> GetPBEventDetails(long participantID, long tpaID, long planID);
        Task<IList<PBEventDTO>> GetPBEventDetailsAsync(long participantID, long tpaID, long planID);

        /// <summary>
        /// documentIDs is a single string, yet one byte array is returned for the whole value.
        /// </summary>
        byte[] GetPBEventAttachment(string documentIDs);
        Task<byte[]> GetPBEventAttachmentAsync(string documentIDs);

        string GetFsaStoreSsoUrl(Guid tpaGuid, string loginName);
        Task<string> GetFsaStoreSsoUrlAsync(Guid tpaGuid, string loginName);
    }
}
