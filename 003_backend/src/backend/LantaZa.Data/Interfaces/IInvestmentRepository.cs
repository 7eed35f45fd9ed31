/*
 * Declares investment operations for a participant plan under a tpaID: reading investment details
 * and model fund lists, saving allocations, rebalancing, pending transaction handling,
 * fund-to-fund transfers, trade history, fund documents and liquidation to savings. Every
 * operation has a direct and a Task-returning form with identical parameters. Most calls are keyed
 * by participantPlanID together with tpaID, and several narrow further by fundsInPlanID.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IInvestmentRepository
    {
        /// <summary>
        /// Read and save use separate DTO types: details come back as InvestmentDetailsDTO, while a
        /// save takes SaveInvestmentDetailsDTO and returns its own result type.
        /// </summary>
        InvestmentDetailsDTO GetInvestmentDetails(long participantPlanID, long tpaID);
        Task<InvestmentDetailsDTO> GetInvestmentDetailsAsync(long participantPlanID, long tpaID);

        SaveInvestmentDetailsResultDTO SaveInvestmentDetails(SaveInvestmentDetailsDTO investmentDetails);
        Task<SaveInvestmentDetailsResultDTO> SaveInvestmentDetailsAsync(SaveInvestmentDetailsDTO investmentDetails);

        /// <summary>
        /// allocationIDs is a single string here, whereas the current and selected model lookups
        /// below take one int allocation ID.
        /// </summary>
        IList<FundDTO> GetInvestmentModelFundDetails(long participantPlanID, long tpaID, string allocationIDs);
        Task<IList<FundDTO>> GetInvestmentModelFundDetailsAsync(long participantPlanID, long tpaID, string allocationIDs);

        IList<FundDTO> GetCurrentInvestmentModelFundDetails(long participantPlanID, long tpaID, int currentAllocationID);
        Task<IList<FundDTO>> GetCurrentInvestmentModelFundDetailsAsync(long participantPlanID, long tpaID, int currentAllocationID);

        /// <summary>
        /// Returns FundDetailsDTO rather than FundDTO, covering both the current model and the
        /// selected one.
        /// </summary>
        IList<FundDetailsDTO> GetCurrentAndSelectedInvestmentModelFundDetails(long participantPlanID, long tpaID, int selectedAllocationID);
        Task<IList<FundDetailsDTO>> GetCurrentAndSelectedInvestmentModelFundDetailsAsync(long participantPlanID, long tpaID, int selectedAllocationID);

        /// <summary>
        /// Only the rebalance save needs a userID; cancelling and checking a rebalance use the plan
        /// and tpaID alone.
        /// </summary>
        SaveRebalancePortfolioResultDTO SaveRebalancePortfolio(long userID, long participantPlanID, long tpaID);
        Task<SaveRebalancePortfolioResultDTO> SaveRebalancePortfolioAsync(long userID, long participantPlanID, long tpaID);

        bool CancelRebalancePortfolio(long participantPlanID, long tpaID);
        Task<bool> CancelRebalancePortfolioAsync(long participantPlanID, long tpaID);

        IList<PendingInvestmentTransactionDTO> GetPendingInvestmentTransactions(long participantPlanID, long tpaID);
        Task<IList<PendingInvestmentTransactionDTO>> GetPendingInvestmentTransactionsAsync(long participantPlanID, long tpaID);

        /// <summary>
        /// A pending transaction is chosen by a string transactionType plus an int batchId.
        /// </summary>
        bool CancelPendingTransaction(long participantPlanID, long tpaID, string transactionType, int batchId);
        Task<bool> CancelPendingTransactionAsync(long participantPlanID, long tpaID, string transactionType, int batchId);

        /// <summary>
        /// Reports as a bool whether a rebalance request already exists for the plan.
        /// </summary>
        bool IsRebalancePortfolioRequestPresent(long participantPlanID, long tpaID);
        Task<bool> IsRebalancePortfolioRequestPresentAsync(long participantPlanID, long tpaID);

        IList<FundDetailsDTO> GetInvestedFundDetails(long participantPlanID, long tpaID);
        Task<IList<FundDetailsDTO>> GetInvestedFundDetailsAsync(long participantPlanID, long tpaID);

        /// <summary>
        /// Returns a string rather than a bool; what the string holds is left to the
        /// implementation.
        /// </summary>
        string CheckForExistingFundTransferRequest(long participantPlanID, long tpaID, int fundsInPlanID);
        Task<string> CheckForExistingFundTransferRequestAsync(long participantPlanID, long tpaID, int fundsInPlanID);

        IList<PortfolioDetailsDTO> GetFullPortfolio(long participantPlanID, long tpaID, int fundsInPlanID);
        Task<IList<PortfolioDetailsDTO>> GetFullPortfolioAsync(long participantPlanID, long tpaID, int fundsInPlanID);

        /// <summary>
        /// Takes a single SaveFundToFundTransferDTO and returns a dedicated result type.
        /// </summary>
        SaveFundToFundTransferResultDTO SaveFundToFundTransfer(SaveFundToFundTransferDTO fundToFundTransferDetail);
        Task<SaveFundToFundTransferResultDTO> SaveFundToFundTransferAsync(SaveFundToFundTransferDTO fundToFundTransferDetail);

        /// <summary>
        /// Returns the trade history page details, keyed only by plan and tpaID.
        /// </summary>
        TradeHistoryPageDTO GetTradeHistoryPageDetails(long participantPlanID, long tpaID);
        Task<TradeHistoryPageDTO> GetTradeHistoryPageDetailsAsync(long participantPlanID, long tpaID);

        /// <summary>
        /// startDate and endDate are strings, and the PDF variant below takes exactly the same
        /// parameters.
        /// </summary>
        IList<TradeHistoryDTO> GetTradeHistory(long participantPlanID, long tpaID, int fundsInPlanID, string startDate, string endDate);
        Task<IList<TradeHistoryDTO>> GetTradeHistoryAsync(long participantPlanID, long tpaID, int fundsInPlanID, string startDate, string endDate);

        byte[] GetTradeHistoryPDF(long participantPlanID, long tpaID, int fundsInPlanID, string startDate, string endDate);
        Task<byte[]> GetTradeHistoryPDFAsync(long participantPlanID, long tpaID, int fundsInPlanID, string startDate, string endDate);

        LiquidateToSavingsDTO GetLiquidateToSavingsDetails(long participantPlanID, long tpaID);
        Task<LiquidateToSavingsDTO> GetLiquidateToSavingsDetailsAsync(long participantPlanID, long tpaID);

        /// <summary>
        /// fundID and documentType pick the document, and a string comes back rather than bytes.
        /// </summary>
        string GetFundFactsAndProspectusLink(int fundID, string documentType);
        Task<string> GetFundFactsAndProspectusLinkAsync(int fundID, string documentType);

        /// <summary>
        /// liquidationAmount is a decimal, and the confirmation returned is the same type
        /// GetLiquidateToSavingsConfirmationPDF accepts.
        /// </summary>
        LiquidateToSavingsConfirmationDTO LiquidateToSavings(long participantPlanID, long tpaID, long userID, decimal liquidationAmount);
        Task<LiquidateToSavingsConfirmationDTO> LiquidateToSavingsAsync(long participantPlanID, long tpaID, long userID, decimal liquidationAmount);

        byte[] GetLiquidateToSavingsConfirmationPDF(LiquidateToSavingsConfirmationDTO liquidateToSavingsConfirmation);
        Task<byte[]> GetLiquidateToSavingsConfirmationPDFAsync(LiquidateToSavingsConfirmationDTO liquidateToSavingsConfirmation);
    }
}
