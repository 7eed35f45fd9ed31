/*
 * Declares transaction reads: transactions over a date range, recent transactions for one plan,
 * and a PB premium payment breakdown, each in a direct and a Task-returning form.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface ITransactionRepository
    {
        /// <summary>
        /// startDate and endDate are strings, so their format is not checked by the type system.
        /// </summary>
        IList<TransactionDetailDTO> GetTransactions(long userID, long participantID, string startDate, string endDate);
        Task<IList<TransactionDetailDTO>> GetTransactionsAsync(long userID, long participantID, string startDate, string endDate);

        /// <summary>
        /// Narrows to one plan by participantPlanID and takes no date range.
        /// </summary>
        IList<TransactionDetailDTO> GetPlanRecentTransactions(long userID, long participantID, long participantPlanID);
        Task<IList<TransactionDetailDTO>> GetPlanRecentTransactionsAsync(long userID, long participantID, long participantPlanID);

        /// <summary>
        /// The breakdown is requested per pbReceiptID within a participant.
        /// </summary>
        IList<PBPremiumPaymentBreakdownDTO> GetPBPremiumPaymentBreakdown(long participantID, long pbReceiptID);
        Task<IList<PBPremiumPaymentBreakdownDTO>> GetPBPremiumPaymentBreakdownAsync(long participantID, long pbReceiptID);
    }
}
