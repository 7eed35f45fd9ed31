/*
 * Drives the investment screens through a JobHarness after InvestmentJobTests.OpenInvestments,
 * choosing actions by index in iWantTorecyclerView: 5 opens pending transactions, 6 a transfer, 7
 * trade history and 8 liquidation. Some tests change the harness store first, with a seeded
 * pending transaction or a RebalancePending flag, then check both the screen and the store.
 * Refused entries show a dialog that the neutral button dismisses before the corrected entry.
 * Downloads are checked through OpenedPdf.
 */
using System;
using System.IO;
using System.Linq;
using LantaZa.PortalService;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>Fund-to-fund transfers, pending transactions, liquidation and trade history, on Jordan's Custom model.</summary>
    [Collection("Device")]
    public class FundTransferJobTests
    {
        /// <summary>
        /// Returns the date daysAgo days before today as yyyy-MM-dd, the form the date command
        /// takes.
        /// </summary>
        static string Day(int daysAgo) => DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd");

        /// <summary>The PDF a screen opened: the file behind the content URI, which must hold a PDF.</summary>
        static string OpenedPdf(string screen)
        {
            // Single requires exactly one opened line; the file path follows the provider part of
            // the URI.
            var line = screen.Split('\n').Single(l => l.StartsWith("opened: android.intent.action.VIEW content://com.lantaza.androidapp.provider"));
            var path = line.Substring(line.IndexOf("provider") + "provider".Length).Trim();
            Assert.StartsWith("%PDF", File.ReadAllText(path));
            // Only the file name is returned, so callers can check the prefix each kind of
            // download uses.
            return Path.GetFileName(path);
        }

        [Fact]
        public void TransferFromOneFundToTwoOthersAndSeeItPending()
        {
            using var job = new JobHarness();
            InvestmentJobTests.OpenInvestments(job);
            var screen = job.Phone.Run("item iWantTorecyclerView 6");
            Assert.Contains("RecyclerView rvInvestedFunds 4 rows", screen);

            job.Phone.Run("item rvInvestedFunds 0 rbFund");
            screen = job.Phone.Run("tap btnContinue");
            Assert.Contains("TextView tvInvstTransferSelectedFundAvailableAmount \"($3,648.00 available)\"", screen);
            // 5000 exceeds the $3,648.00 available, so it is refused with that cap; 600 is then
            // accepted and the allocation step opens.
            job.Phone.Run("type tvInvstTransferSelectedFundDollarOrPercent 5000");
            Assert.Contains("\"You can only transfer up to: $3,648.00\"", job.Phone.Run("tap btnInvstBackToHistory"));

            job.Phone.Run("button neutral");
            job.Phone.Run("type tvInvstTransferSelectedFundDollarOrPercent 600");
            screen = job.Phone.Run("tap btnInvstBackToHistory");
            Assert.Contains("\"Amount to be transferred : $600.00 from Fidelity 500 Index\"", screen);
            // Each allocation field is focused with an item command before typing. Rows 0 and 2
            // get 60 and 40, making the 100% the next step needs.
            foreach (var (row, percent) in new[] { (0, 60), (2, 40) })
            {
                job.Phone.Run($"item rvListAllocateFunds {row} edtAllocPercentage");
                screen = job.Phone.Run("type edtAllocPercentage " + percent);
            }
            Assert.Contains("TextView txtAllocationTotal \"100%\"", screen);

            screen = job.Phone.Run("tap btnContinue");
            Assert.StartsWith("InvstTransferFundToFundConfirmationActivity", screen);
            Assert.Contains("TextView tvInvstTransferFundTransferredValue \"$600.00\"", screen);
            Assert.Contains("TextView txtFundName \"T. Rowe Price Mid-Cap Growth\"", screen);
            Assert.Contains("TextView txtFundPercentage \"40%\"", screen);

            Assert.StartsWith("InvestmentActivity", job.Phone.Run("tap btnInvstTransferFundToFundConfirmationOk"));
            // The new transfer joins the pending list, which now has two rows.
            screen = job.Phone.Run("item iWantTorecyclerView 5");
            Assert.Contains("RecyclerView pendingTransactionsList 2 rows", screen);
            Assert.Contains("TextView txtTransactionType \"Transfer\"", screen);
            // 240 is 40% of the 600 transferred, so fund 14's shares valued at 98.75 each must
            // come to 240; Math.Round hides the rounding of the share count.
            var account = job.Service.Store.InvestmentAccounts.Single(a => a.ParticipantPlanID == 5001);
            Assert.Equal(240m, Math.Round(account.Holdings.Single(h => h.FundID == 14).Shares * 98.75m));
        }

        [Fact]
        public void CancelAPendingTransaction()
        {
            using var job = new JobHarness();
            var store = job.Service.Store;
            // The flag and batch 70002 are seeded before the screens open, so the pending list
            // shows the rebalance next to a contribution.
            store.InvestmentAccounts.Single(a => a.ParticipantPlanID == 5001).RebalancePending = true;
            store.PendingInvestments.Add(new PendingTxn { ParticipantPlanID = 5001, BatchID = 70002, TransactionDate = DateTime.Today, TransferType = "Rebalance", Amount = 0 });
            InvestmentJobTests.OpenInvestments(job);
            job.Phone.Run("item iWantTorecyclerView 5");

            // Row 1 is a $25.00 contribution dated yesterday; its delete button asks for
            // confirmation.
            var screen = job.Phone.Run("item pendingTransactionsList 1 btnDelete");
            Assert.Contains("\"Are you sure you want to cancel this transaction to Contribution $25.00 on " + DateTime.Today.AddDays(-1).ToString("MM/dd/yyyy") + " ?\"", screen);
            Assert.Contains("[negative No] [positive Yes]", screen);
            screen = job.Phone.Run("button positive");
            Assert.Contains("\"Transaction cancelled.\"", screen);

            // Dismissing the notice returns to the list, where only the seeded rebalance remains,
            // and the store keeps only batch 70002.
            screen = job.Phone.Run("button negative");
            Assert.Contains("RecyclerView pendingTransactionsList 1 rows", screen);
            Assert.Contains("TextView txtTransactionType \"Rebalance\"", screen);
            Assert.Equal(new int?[] { 70002 }, store.PendingInvestments.Select(p => p.BatchID));
        }

        [Fact]
        public void LiquidateToSavingsAndDownloadTheConfirmation()
        {
            using var job = new JobHarness();
            InvestmentJobTests.OpenInvestments(job);
            var screen = job.Phone.Run("item iWantTorecyclerView 8");
            // The cap shown is $7,111.50, so 9000 is refused and 1200.50 goes through.
            Assert.Contains("TextView txtLiquidateUptoValue \"$7,111.50\"", screen);
            job.Phone.Run("type edtAmount 9000");
            Assert.Contains("\"You can only liquidate up to: $7,111.50\"", job.Phone.Run("tap btnSaveInvstOrder"));

            job.Phone.Run("button neutral");
            job.Phone.Run("type edtAmount 1200.50");
            screen = job.Phone.Run("tap btnSaveInvstOrder");
            Assert.StartsWith("InvstLiquidateToSavingsConfirmationActivity", screen);
            Assert.Contains("TextView txtLiquidationAmount \"$1,200.50\"", screen);
            Assert.Contains("RecyclerView rvFundsList 3 rows", screen);
            Assert.Equal(5450.50m, job.Service.Store.Plans.Single(p => p.ParticipantPlan_ID == 5001).DisbursableBalance);

            // The download link opens a PDF whose name starts with
            // LiquidateToSavingsConfirmation_.
            screen = job.Phone.Run("tap txtDownloadLink");
            Assert.StartsWith("LiquidateToSavingsConfirmation_", OpenedPdf(screen));
            Assert.StartsWith("InvestmentActivity", job.Phone.Run("tap btnOk"));
        }

        [Fact]
        public void SeeAFundsTradeHistoryForADateRangeAndDownloadIt()
        {
            using var job = new JobHarness();
            InvestmentJobTests.OpenInvestments(job);
            var screen = job.Phone.Run("item iWantTorecyclerView 7");
            Assert.Contains("Spinner spinnerSelectFund \"All Funds\" (1 of 6)", screen);

            job.Phone.Run("pick spinnerSelectFund 3");
            // A start 250 days ago falls after an end 300 days ago, so viewing is refused; moving
            // the end to 50 days ago makes the range valid.
            job.Phone.Run("tap txtStartDate");
            job.Phone.Run("date " + Day(250));
            job.Phone.Run("tap txtEndDate");
            job.Phone.Run("date " + Day(300));
            Assert.Contains("\"Start Date cannot fall after End Date.\"", job.Phone.Run("tap btnViewTrades"));

            job.Phone.Run("button neutral");
            job.Phone.Run("tap txtEndDate");
            job.Phone.Run("date " + Day(50));
            screen = job.Phone.Run("tap btnViewTrades");
            // Only the chosen fund's trades in the range are listed: two rows, none from another
            // fund. The PDF is named after that fund.
            Assert.Contains("RecyclerView rvDetailTradeHistory 2 rows", screen);
            Assert.Contains("TextView lblRefValue \"TR-40202\"", screen);
            Assert.Contains("TextView lblTransaction \"Buy\"", screen);
            Assert.DoesNotContain("TextView lblFundName \"Fidelity 500 Index\"", screen);

            screen = job.Phone.Run("tap txtDownloadLink");
            Assert.StartsWith("Vanguard Total International Stock Index_DetailTradeHistory_", OpenedPdf(screen));
        }
    
        [Fact]
        public void ATransferNeedsAFreeFundAValidAmountAndPercentagesOfAtMostAHundred()
        {
            using var job = new JobHarness();
            // A pending transfer out of fund 12 is seeded before opening, so choosing that fund is
            // refused at Continue.
            job.Service.Store.PendingInvestments.Add(new PendingTxn { ParticipantPlanID = 5001, BatchID = 70003, TransactionDate = DateTime.Today, TransferType = "Transfer", SourceFundID = 12 });
            InvestmentJobTests.OpenInvestments(job);
            job.Phone.Run("item iWantTorecyclerView 6");
            job.Phone.Run("item rvInvestedFunds 0 rbFund");
            Assert.Contains("\"A transfer out of Fidelity 500 Index is already pending. Cancel it or wait until it is done.\"", job.Phone.Run("tap btnContinue"));

            job.Phone.Run("button neutral");
            job.Phone.Run("item rvInvestedFunds 1 rbFund");
            job.Phone.Run("tap btnContinue");
            Assert.Contains("\"Please enter a valid amount.\"", job.Phone.Run("tap btnInvstBackToHistory"));
            job.Phone.Run("button neutral");
            // In percentage mode, 150 is refused and 50 accepted.
            job.Phone.Run("check rbInvstTransferSelFundPercentage");
            job.Phone.Run("type tvInvstTransferSelectedFundDollarOrPercent 150");
            Assert.Contains("\"Please enter a valid percentage value.\"", job.Phone.Run("tap btnInvstBackToHistory"));

            job.Phone.Run("button neutral");
            job.Phone.Run("type tvInvstTransferSelectedFundDollarOrPercent 50");
            Assert.Contains("\"Amount to be transferred : 50% from Vanguard Total International Stock Index\"", job.Phone.Run("tap btnInvstBackToHistory"));
            // Typing 150 into row 0 and moving on clears that field, so the total stays 0% and
            // Continue is refused.
            job.Phone.Run("item rvListAllocateFunds 0 edtAllocPercentage");
            job.Phone.Run("type edtAllocPercentage 150");
            var screen = job.Phone.Run("item rvListAllocateFunds 1 edtAllocPercentage");
            Assert.EndsWith("EditText edtAllocPercentage \"\" (%)", screen.Split('\n').First(l => l.Contains("edtAllocPercentage")));
            Assert.Contains("TextView txtAllocationTotal \"0%\"", screen);
            Assert.Contains("\"Total Percentage should be equal to 100.\"", job.Phone.Run("tap btnContinue"));
        }

        [Fact]
        public void LiquidationNeedsAnAmountAndNoPendingRebalance()
        {
            using var job = new JobHarness();
            InvestmentJobTests.OpenInvestments(job);
            job.Phone.Run("item iWantTorecyclerView 8");
            Assert.Contains("\"Please enter a valid amount.\"", job.Phone.Run("tap btnSaveInvstOrder"));

            job.Phone.Run("button neutral");
            job.Phone.Run("tap btnCancel");
            // The flag is set after the investment screen opened, yet tapping liquidation still
            // shows the refusal, so the check runs when the action is chosen.
            job.Service.Store.InvestmentAccounts.Single(a => a.ParticipantPlanID == 5001).RebalancePending = true;
            var screen = job.Phone.Run("item iWantTorecyclerView 8");
            Assert.Contains("\"A rebalance request is pending; liquidation is available once it is done.\"", screen);
            Assert.StartsWith("InvestmentActivity", job.Phone.Run("button neutral"));
        }

        [Fact]
        public void TradeHistoryNeedsDatesAndAStartDateAloneRunsToToday()
        {
            using var job = new JobHarness();
            InvestmentJobTests.OpenInvestments(job);
            job.Phone.Run("item iWantTorecyclerView 7");
            Assert.Contains("\"Please pick a start date and end date.\"", job.Phone.Run("tap btnViewTrades"));

            job.Phone.Run("button neutral");
            job.Phone.Run("tap txtStartDate");
            // Picking only a start date fills the end with today as MM/dd/yyyy.
            var screen = job.Phone.Run("date " + Day(30));
            Assert.Contains("TextView txtEndDate \"" + DateTime.Today.ToString("MM/dd/yyyy") + "\"", screen);
            // No trades fall in the last 30 days, so the no-trades text shows and no download link
            // is offered.
            screen = job.Phone.Run("tap btnViewTrades");
            Assert.Contains("TextView txtNoTradesText", screen);
            Assert.DoesNotContain("txtDownloadLink", screen);
        }
    }
}
