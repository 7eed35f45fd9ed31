/*
 * Reads transaction data through the shared HTTP helper: a participant's transactions in a date
 * range, a plan's recent transactions, and the premium breakdown for one receipt. Each operation
 * is a pair. The async method wraps a CallGet in the base class's Exec. The synchronous twin
 * blocks on the task's Result until the call finishes, and failures arrive wrapped in an
 * AggregateException. The first argument is the synchronous method's nameof string.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data.Implementations
{
    public class TransactionRepository : BaseRepository, ITransactionRepository
    {
        private readonly IHttpHelper HttpHelper;

        public TransactionRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        public IList<TransactionDetailDTO> GetTransactions(long userID, long participantID, string startDate, string endDate)
        {
            // Blocks until the async call completes.
            return GetTransactionsAsync(userID, participantID, startDate, endDate).Result;
        }

        public async Task<IList<TransactionDetailDTO>> GetTransactionsAsync(long userID, long participantID, string startDate, string endDate)
        {
            return await Exec(() =>
            {
                // The start and end dates are strings passed through untouched, so their format is
                // whatever the caller supplies. Nothing here parses or orders them.
                return HttpHelper.CallGet<IList<TransactionDetailDTO>>(nameof(GetTransactions), new { userID, participantID, startDate, endDate });
            });
        }

        public IList<TransactionDetailDTO> GetPlanRecentTransactions(long userID, long participantID, long participantPlanID)
        {
            return GetPlanRecentTransactionsAsync(userID, participantID, participantPlanID).Result;
        }

        public async Task<IList<TransactionDetailDTO>> GetPlanRecentTransactionsAsync(long userID, long participantID, long participantPlanID)
        {
            return await Exec(() =>
            {
                // Takes the same user and participant pair as GetTransactions, narrowed to one
                // participantPlanID and with no date range.
                return HttpHelper.CallGet<IList<TransactionDetailDTO>>(nameof(GetPlanRecentTransactions), new { userID, participantID, participantPlanID });
            });
        }

        public IList<PBPremiumPaymentBreakdownDTO> GetPBPremiumPaymentBreakdown(long participantID, long pbReceiptID)
        {
            return GetPBPremiumPaymentBreakdownAsync(participantID, pbReceiptID).Result;
        }

        public async Task<IList<PBPremiumPaymentBreakdownDTO>> GetPBPremiumPaymentBreakdownAsync(long participantID, long pbReceiptID)
        {
            return await Exec(() =>
            {
                // The breakdown is keyed by participantID together with pbReceiptID.
                return HttpHelper.CallGet<IList<PBPremiumPaymentBreakdownDTO>>(nameof(GetPBPremiumPaymentBreakdown), new { participantID, pbReceiptID });
            });
        }
    }
}
