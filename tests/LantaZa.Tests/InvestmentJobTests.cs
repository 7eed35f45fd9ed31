/*
 * Drives the investment hub of HSA plan 5001 through the simulated phone. Each test asserts on the
 * text dump that each command returns and then on the portal service's in-memory store. Each test
 * builds its own JobHarness and reaches the hub through OpenInvestments. The Device collection
 * runs these tests one at a time, because each harness sets the process-wide service URL variable.
 * 'button neutral' dismisses a dialog, and 'item list row field' selects a row's field before
 * 'type' writes to it.
 */
using System.Linq;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>The investment hub's jobs: Jordan's HSA 5001, on the Custom model with 25% of contributions invested.</summary>
    [Collection("Device")]
    public class InvestmentJobTests
    {
        /// <summary>Signs in, opens the HSA from Home's benefits list and taps "View Investments": the investment hub.</summary>
        internal static string OpenInvestments(JobHarness job)
        {
            job.SignIn("jordan.miles", "Summer#2026");
            // Fails early if the first benefit row does not open the account details screen, which
            // is where the investments link is tapped.
            Assert.StartsWith("AccountDetailsActivity", job.Phone.Run("item benefitsRecyclerView 0"));
            return job.Phone.Run("tap lytViewInvestments");
        }

        [Fact]
        public void ChangeTheModelAndContributionAndInvestCash()
        {
            using var job = new JobHarness();
            var screen = OpenInvestments(job);
            Assert.Contains("TextView txtInvestmentModel \"Custom\"", screen);
            Assert.Contains("TextView txtInvestmentAllocation \"25%\"", screen);

            job.Phone.Run("tap imgEditIcon");
            job.Phone.Run("type txtInvestFutContributions 120");
            screen = job.Phone.Run("tap button_Next");
            // 120 is outside the inclusive 0 to 100 range, so Next shows this dialog and stays on
            // the edit screen until 'button neutral' dismisses it.
            Assert.Contains("\"Contribution percentage should be between 0 and 100 (including 0 & 100). Please enter a valid contribution percentage.\"", screen);

            job.Phone.Run("button neutral");
            job.Phone.Run("type txtInvestFutContributions 40");
            job.Phone.Run("check rb_balanced");
            // Three changes go in at once: contribution from 25% to 40%, model from Custom to
            // Balanced, and 500 of cash. The confirmation lists all three in one comma-joined
            // message.
            job.Phone.Run("type txtInvestAvailableCash 500");
            screen = job.Phone.Run("tap button_Next");
            Assert.Contains("TextView txtNewModelTitle \"New% (Balanced)\"", screen);
            Assert.Contains("TextView txtNewValue \"35\"", screen);

            screen = job.Phone.Run("tap btnSave");
            Assert.StartsWith("InvestmentConfirmationActivity", screen);
            Assert.Contains("\"Future contribution allocation changed,Cash invested,Investment Model changed from Custom to Balanced\"", screen);
            Assert.Contains("TextView txtContributionsVal \"40%\"", screen);
            Assert.Contains("TextView txtCashVal \"$500.00\"", screen);
            Assert.Contains("RecyclerView fundListRecyclerView 5 rows", screen);

            screen = job.Phone.Run("tap btnOk");
            Assert.StartsWith("InvestmentActivity", screen);
            Assert.Contains("TextView txtInvestmentModel \"Balanced\"", screen);
            Assert.Contains("TextView txtInvestmentAllocation \"40%\"", screen);
            // Balanced is stored as AllocationID 3 with the new 40%. The disbursable balance drops
            // by the invested cash, 4250 − 500 = 3750, and the 500 is queued as a pending
            // Investment transfer.
            var account = job.Service.Store.InvestmentAccounts.Single(a => a.ParticipantPlanID == 5001);
            Assert.Equal((3, 40), (account.AllocationID, account.AllocationPercentage));
            Assert.Equal(3750m, job.Service.Store.Plans.Single(p => p.ParticipantPlan_ID == 5001).DisbursableBalance);
            Assert.Contains(job.Service.Store.PendingInvestments, p => p.TransferType == "Investment" && p.Amount == 500);
        }

        [Fact]
        public void ChooseTheCustomModelAndSetEachFundsPercentage()
        {
            using var job = new JobHarness();
            OpenInvestments(job);
            job.Phone.Run("tap imgEditIcon");
            // The plan is already on Custom, so Next with nothing else changed opens the five-row
            // fund editor. It does not show the 'make any change' dialog seen in the last test.
            var screen = job.Phone.Run("tap button_Next");
            Assert.Contains("RecyclerView fundDetailsRecyclerView 5 rows", screen);

            // Each row is selected first so that 'type edtNewValue' writes into that row's field.
            // Rows 0, 1 and 3 get 10 + 40 + 15 = 65 while the total shows 95%, so the untouched
            // rows 2 and 4 hold 30 between them.
            foreach (var (row, percent) in new[] { (0, 10), (1, 40), (3, 15) })
            {
                job.Phone.Run($"item fundDetailsRecyclerView {row} edtNewValue");
                screen = job.Phone.Run("type edtNewValue " + percent);
            }
            Assert.Contains("TextView txtNewModelTotal \"95%\"", screen);
            screen = job.Phone.Run("tap btnSave");
            // Save is refused until the fund percentages add up to exactly 100.
            Assert.Contains("dialog \"Error\" \"Total Percentage should be equal to 100.\"", screen);

            job.Phone.Run("button neutral");
            job.Phone.Run("item fundDetailsRecyclerView 2 edtNewValue");
            // Row 2 becomes 35, and the confirmation's 100% total then means row 4 holds 0. That
            // is why the confirmation lists only four funds.
            job.Phone.Run("type edtNewValue 35");
            screen = job.Phone.Run("tap btnSave");
            Assert.StartsWith("InvestmentConfirmationActivity", screen);
            Assert.Contains("TextView txtTotalNewPercent \"100%\"", screen);
            Assert.Contains("RecyclerView fundListRecyclerView 4 rows", screen);

            Assert.StartsWith("InvestmentActivity", job.Phone.Run("tap btnOk"));
            var custom = job.Service.Store.InvestmentAccounts.Single(a => a.ParticipantPlanID == 5001).CustomFunds;
            // Fund IDs 11 to 14 match the editor's rows 0 to 3. Percentage is a double, and
            // ordering by FundID makes the comparison independent of the store's order.
            Assert.Equal(new[] { (11, 10.0), (12, 40.0), (13, 35.0), (14, 15.0) }, custom.Select(f => (f.FundID, f.Percentage)).OrderBy(f => f.FundID));
        }

        [Fact]
        public void SeeAModelsBreakdownAndTheContributionBreakdowns()
        {
            using var job = new JobHarness();
            OpenInvestments(job);
            job.Phone.Run("tap imgEditIcon");
            job.Phone.Run("check rb_aggressive");
            // The breakdown link is followed from the edit screen, and the edit is then abandoned
            // with Cancel.
            var screen = job.Phone.Run("tap txtAggressiveLink");
            Assert.StartsWith("ModelBreakdownActivity", screen);
            Assert.Contains("TextView txtModelName \"Aggressive Growth Portfolio\"", screen);
            Assert.Contains("TextView \"  2 - Fidelity 500 Index - 45%\"", screen);

            job.Phone.Run("back");
            job.Phone.Run("tap button_Cancel");
            // Row 0 of the hub's action list opens the current contribution breakdown. Its link
            // opens the prior contributions breakdown, which has its own totals.
            screen = job.Phone.Run("item iWantTorecyclerView 0");
            Assert.StartsWith("ContributionBreakdownActivity", screen);
            Assert.Contains("TextView txtInvestmentValue \"$25.00\"", screen);
            Assert.Contains("TextView fundAmountLabel \"$12.50\"", screen);

            screen = job.Phone.Run("tap txtShowPriorContributionBreakdownLink");
            Assert.StartsWith("PriorContributionsBreakdownActivity", screen);
            Assert.Contains("TextView fundAmountLabel \"$11.25\"", screen);
            Assert.Contains("TextView txtPriorContributionsTotalValue \"$22.50\"", screen);
        }

        [Fact]
        public void SeeThePortfolioAndItsBreakdownsByMarketValueAndShares()
        {
            using var job = new JobHarness();
            OpenInvestments(job);
            // Rows 1, 2 and 3 of the action list open the portfolio, its market value chart and
            // its share breakdown. 'back' returns to the hub between them.
            var screen = job.Phone.Run("item iWantTorecyclerView 1");
            Assert.StartsWith("PortfolioActivity", screen);
            Assert.Contains("TextView lblMarketValue \"$3,648.00\"", screen);
            Assert.Contains("TextView txtPortfolioValue \"$11,361.50\"", screen);

            job.Phone.Run("back");
            screen = job.Phone.Run("item iWantTorecyclerView 2");
            Assert.Contains("TextView txtPiechartTitle \"Market Values Breakdown\"", screen);
            Assert.Contains("TextView \"  3 - Vanguard Total Bond Market Index - $1477.5\"", screen);

            job.Phone.Run("back");
            screen = job.Phone.Run("item iWantTorecyclerView 3");
            Assert.Contains("TextView txtSavingsPercentage \"Savings : 94.87%\"", screen);
            Assert.Contains("TextView \"  3 - Vanguard Total Bond Market Index - 150.00 shares\"", screen);
        }

        [Fact]
        public void RebalanceThenCancelThePendingRebalance()
        {
            using var job = new JobHarness();
            OpenInvestments(job);
            var screen = job.Phone.Run("item iWantTorecyclerView 4");
            Assert.Contains("LinearLayout lytWhatIsRebalance", screen);

            // Saving only flags the account as pending a rebalance. The same row then offers
            // cancelling instead of the explanation.
            screen = job.Phone.Run("tap btnSaveRebalance");
            Assert.StartsWith("RebalanceConfirmationActivity", screen);
            Assert.Contains("TextView txtCurrentInvestmentModelVal \"Custom\"", screen);
            // The account object is fetched once and asserted again after cancelling, so the
            // service is expected to change this stored instance in place.
            var account = job.Service.Store.InvestmentAccounts.Single(a => a.ParticipantPlanID == 5001);
            Assert.True(account.RebalancePending);

            job.Phone.Run("tap btnOk");
            screen = job.Phone.Run("item iWantTorecyclerView 4");
            Assert.Contains("LinearLayout lytCancelRebalance", screen);
            screen = job.Phone.Run("tap btnContinue");
            Assert.Contains("\"Rebalance investment model request cancelled.\"", screen);
            Assert.StartsWith("InvestmentActivity", job.Phone.Run("button neutral"));
            Assert.False(account.RebalancePending);
            // Cancelling clears both the flag and the pending Rebalance transfer.
            Assert.DoesNotContain(job.Service.Store.PendingInvestments, p => p.TransferType == "Rebalance");
        }
    
        [Fact]
        public void CashToInvestIsHeldToWhatTheYearStillAllows()
        {
            using var job = new JobHarness();
            OpenInvestments(job);
            job.Phone.Run("tap imgEditIcon");
            // 3250.01 is one cent over the remaining $3,250.00, and '.' is not a number. Both get
            // the same dialog, and each value is typed over the previous one.
            foreach (var cash in new[] { "3250.01", "." })
            {
                job.Phone.Run("type txtInvestAvailableCash " + cash);
                var screen = job.Phone.Run("tap button_Next");
                Assert.Contains("\"Please enter a valid cash value to invest. You can invest up to $3,250.00\"", screen);
                job.Phone.Run("button neutral");
            }

            // The limit is changed in the store after the hub has loaded. The test therefore
            // leaves the editor and the account screen and reopens the hub before editing again.
            // With a limit of 0 even 10 is refused, with a different message.
            job.Service.Store.InvestmentAccounts.Single(a => a.ParticipantPlanID == 5001).InvestmentLimit = 0;
            job.Phone.Run("tap button_Cancel");
            job.Phone.Run("back");
            job.Phone.Run("tap lytViewInvestments");
            job.Phone.Run("tap imgEditIcon");
            job.Phone.Run("type txtInvestAvailableCash 10");
            Assert.Contains("\"You have exceeded the maximum allowed investment amount for this year.\"", job.Phone.Run("tap button_Next"));
        }

        [Fact]
        public void AModelMustChangeSomethingAndAFundTakesAtMostAHundredPercent()
        {
            using var job = new JobHarness();
            // Set before sign-in, so the plan already uses the model stored as 3 in the first
            // test, which was Balanced. With nothing edited, Next refuses to go on.
            job.Service.Store.InvestmentAccounts.Single(a => a.ParticipantPlanID == 5001).AllocationID = 3;
            OpenInvestments(job);
            job.Phone.Run("tap imgEditIcon");
            Assert.Contains("\"Please make any change in the investment details to save the changes.\"", job.Phone.Run("tap button_Next"));

            job.Phone.Run("button neutral");
            job.Phone.Run("check rb_custom");
            job.Phone.Run("tap button_Next");
            job.Phone.Run("item fundDetailsRecyclerView 0 edtNewValue");
            // 150 is over 100, so moving focus to row 1 turns row 0 into 0, which adds nothing to
            // the 30% total. Row 1 shows an empty field.
            job.Phone.Run("type edtNewValue 150");
            var screen = job.Phone.Run("item fundDetailsRecyclerView 1 edtNewValue");
            // Takes the edtNewValue lines from the dump in row order and compares the quoted text
            // of the first two.
            var rows = screen.Split('\n').Where(l => l.Contains("EditText edtNewValue")).ToList();
            Assert.Equal(new[] { "\"0\"", "\"\"" }, rows.Take(2).Select(l => l.Substring(l.IndexOf('"'))));
            Assert.Contains("TextView txtNewModelTotal \"30%\"", screen);
        }
    }
}
