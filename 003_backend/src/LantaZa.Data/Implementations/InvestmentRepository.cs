using System.Collections.Generic;
using System.Threading.Tasks;
using LantaZa.Data.Interfaces;
using LantaZa.Business.Models;

namespace LantaZa.Data.Implementations
{
    /// <summary>
    /// Class for Investments
    /// </summary>
    public class InvestmentRepository : BaseRepository, IInvestmentRepository
    {
        #region "Dependency Injection Declarations"

        /// <summary>
        /// Every method in this repository hands its request to this helper. Nothing is cached or
        /// kept in the repository, so each call is a fresh round trip and its result reflects the
        /// service at that moment.
        /// </summary>
        private readonly IHttpHelper HttpHelper;

        #endregion

        #region Public Constructors

        /// <summary>
        /// The helper is not null-checked here, so a missing helper shows up only when the first
        /// method runs, not when the repository is built.
        /// </summary>
        public InvestmentRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get Data needed to render investment details page based on participant plan id and tpa id.
        /// </summary>
        /// <param name="participantPlanID"></param>
        /// <param name="tpaID"></param>
        /// <returns></returns>
        public InvestmentDetailsDTO GetInvestmentDetails(long participantPlanID, long tpaID)
        {
            // This blocks until the request finishes, because .Result holds the calling thread on
            // the async method. A failure comes out wrapped in an AggregateException rather than
            // as the original exception. Every synchronous method in this class follows this
            // pattern.
            return GetInvestmentDetailsAsync(participantPlanID, tpaID).Result;
        }

        /// <summary>
        /// Get Data needed to render investment details page based on participant plan id and tpa id.
        /// </summary>
        /// <param name="participantPlanID"></param>
        /// <param name="tpaID"></param>
        /// <returns></returns>
        public async Task<InvestmentDetailsDTO> GetInvestmentDetailsAsync(long participantPlanID, long tpaID)
        {
            // The request sits inside a lambda handed to Exec from BaseRepository, so it does not
            // start until Exec invokes it. The helper receives the property names of the anonymous
            // object. Renaming one changes the request, even though C# callers still compile.
            return await Exec(() =>
        HttpHelper.CallGet<InvestmentDetailsDTO>("GetInvestmentDetails",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID
                })
            );
        }

        /// <summary>
        /// Save the new investment details for the selected participant plan.
        /// </summary>
        /// <param name="investmentDetails">SaveInvestmentDetailsDTO.</param>
        /// <returns>True - Invstment details saved successfully; false - there was an error saving the investment details changes.</returns>
        public SaveInvestmentDetailsResultDTO SaveInvestmentDetails(SaveInvestmentDetailsDTO investmentDetails)
        {
            // There is no null check on investmentDetails here, so a null DTO goes to the helper
            // as it is.
            return SaveInvestmentDetailsAsync(investmentDetails).Result;
        }

        /// <summary>
        /// Save the new investment details for the selected participant plan.
        /// </summary>
        /// <param name="investmentDetails">SaveInvestmentDetailsDTO.</param>
        /// <returns>True - Invstment details saved successfully; false - there was an error saving the investment details changes.</returns>
        public async Task<SaveInvestmentDetailsResultDTO> SaveInvestmentDetailsAsync(SaveInvestmentDetailsDTO investmentDetails)
        {
            // The whole DTO is posted as a JSON body. Unlike the form posts further down, there is
            // no separate object of named values.
            return await Exec(() =>
                HttpHelper.PostWithJsonValues<SaveInvestmentDetailsResultDTO>("SaveInvestmentDetails", investmentDetails)
            );
        }

        /// <summary>
        /// Get list of fund details based on allocation id.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">tpa id.</param>
        /// <param name="allocationIDs">Comma  seperated allocation ids.</param>
        /// <returns>List of Fund details.</returns>
        public IList<FundDTO> GetInvestmentModelFundDetails(long participantPlanID, long tpaID, string allocationIDs)
        {
            // allocationIDs stays one comma-separated string. This class never splits, trims,
            // sorts or deduplicates it, so null, empty or repeated ids reach the service
            // unchanged. For allocations 3 and 7 the caller passes "3,7".
            return GetInvestmentModelFundDetailsAsync(participantPlanID, tpaID, allocationIDs).Result;
        }

        /// <summary>
        /// Get list of fund details based on allocation id.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">tpa id.</param>
        /// <param name="allocationIDs">Comma  seperated allocation ids.</param>
        /// <returns>List of Fund details.</returns>
        public async Task<IList<FundDTO>> GetInvestmentModelFundDetailsAsync(long participantPlanID, long tpaID, string allocationIDs)
        {
            // The list travels as one value named allocationIDs, not as separate ids.
            return await Exec(() =>
        HttpHelper.CallGet<IList<FundDTO>>("GetInvestmentModelFundDetails",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                    allocationIDs = allocationIDs
                })
            );
        }

        /// <summary>
        /// Get list of fund details based on allocation id.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">tpa id.</param>
        /// <param name="currentAllocationID">Current Allocation ids.</param>
        /// <returns>List of Fund details.</returns>
        public IList<FundDTO> GetCurrentInvestmentModelFundDetails(long participantPlanID, long tpaID, int currentAllocationID)
        {
            // Unlike GetInvestmentModelFundDetails, this takes a single int id, so each call can
            // ask about only one allocation.
            return GetCurrentInvestmentModelFundDetailsAsync(participantPlanID, tpaID, currentAllocationID).Result;
        }

        /// <summary>
        /// Get list of fund details based on allocation id.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">tpa id.</param>
        /// <param name="currentAllocationID">Current investment model allocation ids.</param>
        /// <returns>List of Fund details.</returns>
        public async Task<IList<FundDTO>> GetCurrentInvestmentModelFundDetailsAsync(long participantPlanID, long tpaID, int currentAllocationID)
        {
            return await Exec(() =>
        HttpHelper.CallGet<IList<FundDTO>>("GetCurrentInvestmentModelFundDetails",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                    currentAllocationID = currentAllocationID
                })
            );
        }

        /// <summary>
        /// Get list of current and selected fund details for participant rebalance portfolio.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">Tpa id.</param>
        /// <param name="selectedAllocationID">Investment model allocation id.</param>
        /// <returns>List of fund details.</returns>
        public IList<FundDetailsDTO> GetCurrentAndSelectedInvestmentModelFundDetails(long participantPlanID, long tpaID, int selectedAllocationID)
        {
            // This returns FundDetailsDTO, the same item type as GetInvestedFundDetails, rather
            // than the FundDTO used by the two lookups above.
            return GetCurrentAndSelectedInvestmentModelFundDetailsAsync(participantPlanID, tpaID, selectedAllocationID).Result;
        }

        /// <summary>
        /// Get list of current and selected fund details for participant rebalance portfolio.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">Tpa id.</param>
        /// <param name="selectedAllocationID">Selected investment model allocation id.</param>
        /// <returns>List of fund details.</returns>
        public async Task<IList<FundDetailsDTO>> GetCurrentAndSelectedInvestmentModelFundDetailsAsync(long participantPlanID, long tpaID, int selectedAllocationID)
        {
            return await Exec(() =>
        HttpHelper.CallGet<IList<FundDetailsDTO>>("GetCurrentAndSelectedInvestmentModelFundDetails",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                    selectedAllocationID = selectedAllocationID
                })
            );
        }

        /// <summary>
        /// Save the new investment mode id for the selected participant plan.
        /// </summary>
        /// <param name="userID">User id.</param>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">Tpa id.</param>
        /// <returns>True - Invstment model id saved successfully; false - there was an error saving the investment details changes.</returns>
        public SaveRebalancePortfolioResultDTO SaveRebalancePortfolio(long userID, long participantPlanID, long tpaID)
        {
            return SaveRebalancePortfolioAsync(userID, participantPlanID, tpaID).Result;
        }

        /// <summary>
        /// Save the new investment mode id for the selected participant plan.
        /// </summary>
        /// <param name="userID">User id.</param>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">Tpa id.</param>
        /// <returns>True - Invstment model id saved successfully; false - there was an error saving the investment details changes.</returns>
        public async Task<SaveRebalancePortfolioResultDTO> SaveRebalancePortfolioAsync(long userID, long participantPlanID, long tpaID)
        {
            // The (object)null cast fixes the compile-time type of that argument, which decides
            // which PostWithFormValues overload binds. The values travel in the anonymous object.
            // No allocation id is sent: the request carries only the user, plan and TPA ids.
            return await Exec(() =>
                HttpHelper.PostWithFormValues<SaveRebalancePortfolioResultDTO>("SaveRebalancePortfolio", (object)null,
                new
                {
                    userID = userID,
                    participantPlanID = participantPlanID,
                    tpaID = tpaID
                })
            );
        }

        /// <summary>
        /// Cancel a rebalance portfolio request for the given user.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">Tpa id.</param>
        /// <returns>True - Rebalance protfolio cancelled sucessfully, Flase - Unable to cancel rebalance portfolio request.</returns>
        public bool CancelRebalancePortfolio(long participantPlanID, long tpaID)
        {
            return CancelRebalancePortfolioAsync(participantPlanID, tpaID).Result;
        }

        /// <summary>
        /// Cancel a rebalance portfolio request for the given user.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">Tpa id.</param>
        /// <returns>True - Rebalance protfolio cancelled sucessfully, Flase - Unable to cancel rebalance portfolio request.</returns>
        public async Task<bool> CancelRebalancePortfolioAsync(long participantPlanID, long tpaID)
        {
            // The bool is whatever the helper returns. This method adds no check or mapping of its
            // own.
            return await Exec(() =>
                HttpHelper.PostWithFormValues<bool>("CancelRebalancePortfolio", (object)null,
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID
                })
            );
        }

        /// <summary>
        /// Get list of pending investment transactions.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <returns>list of pending investment transactions</returns>
        public IList<PendingInvestmentTransactionDTO> GetPendingInvestmentTransactions(long participantPlanID, long tpaID)
        {
            return GetPendingInvestmentTransactionsAsync(participantPlanID, tpaID).Result;
        }

        /// <summary>
        /// Get list of pending investment transactions.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <returns>list of pending investment transactions</returns>
        public async Task<IList<PendingInvestmentTransactionDTO>> GetPendingInvestmentTransactionsAsync(long participantPlanID, long tpaID)
        {
            return await Exec(() =>
        HttpHelper.CallGet<IList<PendingInvestmentTransactionDTO>>("GetPendingInvestmentTransactions",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID
                })
            );
        }

        /// <summary>
        /// Cancel a pending transactionn.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <param name="transactionType">Transaction type - Provided by enum PendingInvestmentTransactionType.</param>
        /// <param name="batchId">Batch id.</param>
        /// <returns>True - Pending transaction cancelled sucessfully, Flase - Unable to cancel pending transaction.</returns>
        public bool CancelPendingTransaction(long participantPlanID, long tpaID, string transactionType, int batchId)
        {
            // transactionType stays a string. A value outside PendingInvestmentTransactionType is
            // still sent, because nothing here checks it against the enum.
            return CancelPendingTransactionAsync(participantPlanID, tpaID, transactionType, batchId).Result;
        }

        /// <summary>
        /// Cancel a pending transactionn.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <param name="transactionType">Transaction type - Provided by enum PendingInvestmentTransactionType.</param>
        /// <param name="batchId">Batch id.</param>
        /// <returns>True - Pending transaction cancelled sucessfully, Flase - Unable to cancel pending transaction.</returns>
        public async Task<bool> CancelPendingTransactionAsync(long participantPlanID, long tpaID, string transactionType, int batchId)
        {
            // This uses the same (object)null overload choice as the other form posts. batchId
            // goes as an int, next to the three other values.
            return await Exec(() =>
                HttpHelper.PostWithFormValues<bool>("CancelPendingTransaction", (object)null,
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                    transactionType = transactionType,
                    batchId = batchId
                })
            );
        }

        /// <summary>
        /// Check for existing rebalance portfolio request.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <returns>True - Request is present, False - No request is present.</returns>
        public bool IsRebalancePortfolioRequestPresent(long participantPlanID, long tpaID)
        {
            return IsRebalancePortfolioRequestPresentAsync(participantPlanID, tpaID).Result;
        }

        /// <summary>
        /// Check for existing rebalance portfolio request.
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <returns>True - Request is present, False - No request is present.</returns>
        public async Task<bool> IsRebalancePortfolioRequestPresentAsync(long participantPlanID, long tpaID)
        {
            return await Exec(() =>
               HttpHelper.CallGet<bool>("IsRebalancePortfolioRequestPresent",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID
                })
            );
        }

        /// <summary>
        /// Get all investment transaction of funds
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID</param>
        /// <param name="tpaID">tpa id</param>
        /// <returns>List of fund details</returns>
        public IList<FundDetailsDTO> GetInvestedFundDetails(long participantPlanID, long tpaID)
        {
            return GetInvestedFundDetailsAsync(participantPlanID, tpaID).Result;
        }

        /// <summary>
        /// Get all investment transaction of funds
        /// </summary>
        /// <param name="participantPlanID">Participant plan ID</param>
        /// <param name="tpaID">tpa id</param>
        /// <returns>List of fund details</returns>
        public async Task<IList<FundDetailsDTO>> GetInvestedFundDetailsAsync(long participantPlanID, long tpaID)
        {
            return await Exec(() =>
                HttpHelper.CallGet<IList<FundDetailsDTO>>("GetInvestedFundDetails",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID
                })
            );
        }

        /// <summary>
        /// Check for existing fund to fund transfer request
        /// </summary>
        /// <param name="participantPlanID">Participant plan id</param>
        /// <param name="tpaID">tpa id</param>
        /// <param name="fundsInPlanID">Funds in plan id</param>
        /// <returns>Returns string - ERROR_MESSAGE - Message if an error occurs, empty if no request is present.</returns>
        public string CheckForExistingFundTransferRequest(long participantPlanID, long tpaID, int fundsInPlanID)
        {
            // The answer is a string rather than a bool. This method does not turn a null result
            // from the helper into an empty string, so callers that test only for empty should
            // also allow for null.
            return CheckForExistingFundTransferRequestAsync(participantPlanID, tpaID, fundsInPlanID).Result;
        }

        /// <summary>
        /// Check for existing fund to fund transfer request
        /// </summary>
        /// <param name="participantPlanID">Participant plan id</param>
        /// <param name="tpaID">tpa id</param>
        /// <param name="fundsInPlanID">Funds in plan id</param>
        /// <returns>Returns string - ERROR_MESSAGE - Message if an error occurs, empty if no request is present.</returns>
        public async Task<string> CheckForExistingFundTransferRequestAsync(long participantPlanID, long tpaID, int fundsInPlanID)
        {
            // Only plan, TPA and fund-in-plan ids are sent; the target fund of the transfer is not
            // part of this check.
            return await Exec(() =>
                HttpHelper.CallGet<string>("CheckForExistingFundTransferRequest",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                    fundsInPlanID = fundsInPlanID
                })
            );
        }

        /// <summary>
        /// Get the full portfolio details
        /// </summary>
        /// <param name="participantPlanID">Participant plan id</param>
        /// <param name="tpaID">tpa id</param>
        /// <param name="fundsInPlanID">Funds in plan id</param>
        /// <returns>List of portflio details</returns>
        public IList<PortfolioDetailsDTO> GetFullPortfolio(long participantPlanID, long tpaID, int fundsInPlanID)
        {
            return GetFullPortfolioAsync(participantPlanID, tpaID, fundsInPlanID).Result;
        }

        /// <summary>
        /// Get the full portfolio details
        /// </summary>
        /// <param name="participantPlanID">Participant plan id</param>
        /// <param name="tpaID">tpa id</param>
        /// <param name="fundsInPlanID">Funds in plan id</param>
        /// <returns>List of portflio details</returns>
        public async Task<IList<PortfolioDetailsDTO>> GetFullPortfolioAsync(long participantPlanID, long tpaID, int fundsInPlanID)
        {
            // This takes the same three ids as CheckForExistingFundTransferRequest.
            return await Exec(() =>
                HttpHelper.CallGet<IList<PortfolioDetailsDTO>>("GetFullPortfolio",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                    fundsInPlanID = fundsInPlanID
                })
            );
        }

        /// <summary>
        /// Save fund to fund transfer request
        /// </summary>
        /// <param name="fundToFundTransferDetail">Save fund to fund details</param>
        /// <returns>SaveFundToFundTransferResultDTO</returns>
        public SaveFundToFundTransferResultDTO SaveFundToFundTransfer(SaveFundToFundTransferDTO fundToFundTransferDetail)
        {
            // There is no null check on fundToFundTransferDetail; it is posted as given.
            return SaveFundToFundTransferAsync(fundToFundTransferDetail).Result;
        }

        /// <summary>
        ///  Save fund to fund transfer request
        /// </summary>
        /// <param name="fundToFundTransferDetail">Save fund to fund details</param>
        /// <returns>SaveFundToFundTransferResultDTO</returns>
        public async Task<SaveFundToFundTransferResultDTO> SaveFundToFundTransferAsync(SaveFundToFundTransferDTO fundToFundTransferDetail)
        {
            // As with SaveInvestmentDetails, the DTO is the JSON body, and the result type is a
            // DTO rather than a bool.
            return await Exec(() =>
                HttpHelper.PostWithJsonValues<SaveFundToFundTransferResultDTO>("SaveFundToFundTransfer", fundToFundTransferDetail)
            );
        }

        /// <summary>
        /// Get the data for the trade history page.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">tpa id.</param>
        /// <returns>TradeHistoryPageDTO</returns>
        public TradeHistoryPageDTO GetTradeHistoryPageDetails(long participantPlanID, long tpaID)
        {
            return GetTradeHistoryPageDetailsAsync(participantPlanID, tpaID).Result;
        }

        /// <summary>
        /// Get the data for the trade history page.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">tpa id.</param>
        /// <returns>TradeHistoryPageDTO</returns>
        public async Task<TradeHistoryPageDTO> GetTradeHistoryPageDetailsAsync(long participantPlanID, long tpaID)
        {
            return await Exec(() =>
        HttpHelper.CallGet<TradeHistoryPageDTO>("GetTradeHistoryPageDetails",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                })
            );
        }

        /// <summary>
        /// Get the  trade history details
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <param name="fundsInPlanID">Funds in plan id.</param>
        /// <param name="startDate">Optional start date.</param>
        /// <param name="endDate">Optional end date.</param>
        /// <returns>TradeHistoryDTO</returns>
        public IList<TradeHistoryDTO> GetTradeHistory(long participantPlanID, long tpaID, int fundsInPlanID, string startDate, string endDate)
        {
            // The dates stay strings. Nothing here parses or compares them, so the format, the
            // meaning of null or empty, and a start that falls after the end are all left to the
            // service.
            return GetTradeHistoryAsync(participantPlanID, tpaID, fundsInPlanID, startDate, endDate).Result;
        }

        /// <summary>
        /// Get the trade history details
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <param name="fundsInPlanID">Funds in plan id.</param>
        /// <param name="startDate">Optional start date.</param>
        /// <param name="endDate">Optional end date.</param>
        /// <returns>TradeHistoryDTO</returns>
        public async Task<IList<TradeHistoryDTO>> GetTradeHistoryAsync(long participantPlanID, long tpaID, int fundsInPlanID, string startDate, string endDate)
        {
            // Null dates are still listed in the anonymous object. Whether they are left out or
            // sent empty depends on the helper.
            return await Exec(() =>
        HttpHelper.CallGet<IList<TradeHistoryDTO>>("GetTradeHistory",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                    fundsInPlanID = fundsInPlanID,
                    startDate = startDate,
                    endDate = endDate 
                })
            );
        }

        /// <summary>
        /// Get the trade history PDF.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <param name="fundsInPlanID">Funds in plan id.</param>
        /// <param name="startDate">Optional start date.</param>
        /// <param name="endDate">Optional end date.</param>
        /// <returns>Byte array representing the PDF.</returns>
        public byte[] GetTradeHistoryPDF(long participantPlanID, long tpaID, int fundsInPlanID, string startDate, string endDate)
        {
            // This gives the same selection as GetTradeHistory, but as document bytes instead of
            // rows. Keep both parameter lists in step when one changes.
            return GetTradeHistoryPDFAsync(participantPlanID, tpaID, fundsInPlanID, startDate, endDate).Result;
        }

        /// <summary>
        /// Get the trade history PDF.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <param name="fundsInPlanID">Funds in plan id.</param>
        /// <param name="startDate">Optional start date.</param>
        /// <param name="endDate">Optional end date.</param>
        /// <returns>Byte array representing the PDF.</returns>
        public async Task<byte[]> GetTradeHistoryPDFAsync(long participantPlanID, long tpaID, int fundsInPlanID, string startDate, string endDate)
        {
            // There is no type argument: the helper returns byte[] directly, and it is passed
            // through as the PDF content.
            return await Exec(() =>
        HttpHelper.GetByteArray("GetTradeHistoryPDF",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                    fundsInPlanID = fundsInPlanID,
                    startDate = startDate,
                    endDate = endDate,
                })
            );
        }

        /// <summary>
        /// Gets the liquidate to savings details for a participant plan ID.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <returns>Liquidate to savings details.</returns>
        public LiquidateToSavingsDTO GetLiquidateToSavingsDetails(long participantPlanID, long tpaID)
        {
            return GetLiquidateToSavingsDetailsAsync(participantPlanID, tpaID).Result;
        }

        /// <summary>
        /// Gets the liquidate to savings details for a participant plan ID.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <returns>Liquidate to savings details.</returns>
        public async Task<LiquidateToSavingsDTO> GetLiquidateToSavingsDetailsAsync(long participantPlanID, long tpaID)
        {
            return await Exec(() =>
        HttpHelper.CallGet<LiquidateToSavingsDTO>("GetLiquidateToSavingsDetails",
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                })
            );
        }

        /// <summary>
        /// Gets the fund facts and prospectus link.
        /// </summary>
        /// <param name="fundID">The fund identifier.</param>
        /// <param name="documentType">Type of the document.</param>
        /// <returns>Fund facts and prospectus link.</returns>
        public string GetFundFactsAndProspectusLink(int fundID, string documentType)
        {
            // This returns a string link, and this class does not check that it is a well-formed
            // URL.
            return GetFundFactsAndProspectusLinkAsync(fundID, documentType).Result;
        }

        /// <summary>
        /// Gets the fund facts and prospectus link.
        /// </summary>
        /// <param name="fundID">The fund identifier.</param>
        /// <param name="documentType">Type of the document.</param>
        /// <returns>Fund facts and prospectus link.</returns>
        public async Task<string> GetFundFactsAndProspectusLinkAsync(int fundID, string documentType)
        {
            // Unlike every other lookup in this class, no participant plan or TPA id is sent, only
            // the fund and document type.
            return await Exec(() =>
        HttpHelper.CallGet<string>("GetFundFactsAndProspectusLink",
                new
                {
                    fundID = fundID,
                    documentType = documentType
                })
            );
        }

        /// <summary>
        /// Liquidate to savings.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <param name="userID">User ID.</param>
        /// <param name="liquidationAmount">Amount to liquidate.</param>
        /// <returns>
        /// Liquidate to savings confirmation, null if something prevents the liquidate from being processed, such as an in progress transaction.
        /// </returns>
        public LiquidateToSavingsConfirmationDTO LiquidateToSavings(long participantPlanID, long tpaID, long userID, decimal liquidationAmount)
        {
            // liquidationAmount is forwarded as it is. Zero, negative or larger-than-balance
            // amounts are not caught here.
            return LiquidateToSavingsAsync(participantPlanID, tpaID, userID, liquidationAmount).Result;
        }

        /// <summary>
        /// Liquidate to savings.
        /// </summary>
        /// <param name="participantPlanID">Participant plan id.</param>
        /// <param name="tpaID">TPA id.</param>
        /// <param name="userID">User ID.</param>
        /// <param name="liquidationAmount">Amount to liquidate.</param>
        /// <returns>
        ///  Liquidate to savings confirmation, null if something prevents the liquidate from being processed, such as an in progress transaction.
        /// </returns>
        public async Task<LiquidateToSavingsConfirmationDTO> LiquidateToSavingsAsync(long participantPlanID, long tpaID, long userID, decimal liquidationAmount)
        {
            // userID goes along with the plan and TPA ids; this and SaveRebalancePortfolio are the
            // only calls here that send it.
            return await Exec(() =>
                HttpHelper.PostWithFormValues<LiquidateToSavingsConfirmationDTO>("LiquidateToSavings", (object)null,
                new
                {
                    participantPlanID = participantPlanID,
                    tpaID = tpaID,
                    userID = userID,
                    liquidationAmount = liquidationAmount
                })
            );
        }

        /// <summary>
        /// Get the liquidate to savings confirmation PDF.
        /// </summary>
        /// <param name="liquidateToSavingsConfirmation">Liquidate to savings confirmation details</param>
        /// <returns>Byte array representing the PDF.</returns>
        public byte[] GetLiquidateToSavingsConfirmationPDF(LiquidateToSavingsConfirmationDTO liquidateToSavingsConfirmation)
        {
            // The usual input is the confirmation returned by LiquidateToSavings, which its docs
            // allow to be null. Nothing here stops a null confirmation from being posted.
            return GetLiquidateToSavingsConfirmationPDFAsync(liquidateToSavingsConfirmation).Result;
        }

        /// <summary>
        /// Get the liquidate to savings confirmation PDF.
        /// </summary>
        /// <param name="liquidateToSavingsConfirmation">Liquidate to savings confirmation details</param>
        /// <returns>Byte array representing the PDF.</returns>
        public async Task<byte[]> GetLiquidateToSavingsConfirmationPDFAsync(LiquidateToSavingsConfirmationDTO liquidateToSavingsConfirmation)
        {
            // This is a POST rather than a GET because the whole confirmation object travels as a
            // JSON body. The response is the PDF bytes.
            return await Exec(() =>
                HttpHelper.GetByteArrayByPostWithJsonValues("GetLiquidateToSavingsConfirmationPDF", liquidateToSavingsConfirmation)
            );
        }
        #endregion Public Methods

    }
}
