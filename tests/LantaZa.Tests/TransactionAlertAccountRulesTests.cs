/*
 * Checks transaction sorting and search, the currency and date formats, and two screen flows. The
 * first class calls model and utility methods on hand-built transactions. The second signs in
 * through a JobHarness, sends text commands to job.Phone.Run and asserts on the screen text each
 * command returns, and also on the service's store.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>The rules the transaction, alert and account screens rest on: sorting, search, filters, formats, the alert dot.</summary>
    public class TransactionAlertAccountRulesTests
    {
        /// <summary>
        /// The two dates differ so each assertion can tell which one a transaction sorts or
        /// searches by.
        /// </summary>
        static readonly DateTime Service = new DateTime(2026, 3, 4), Processed = new DateTime(2026, 3, 9);

        /// <summary>
        /// Only the type, the amounts and the decline reason vary; the claimant, plan and both
        /// dates are the same on every transaction.
        /// </summary>
        static TransactionDetailDTO Txn(string type, decimal amount, decimal approved, int declineReason = 0) => new TransactionDetailDTO
        {
            TransactionType = type, TransactionStatus = "Paid", TransactionAmount = amount, ApprovedAmount = approved, DeclineReasonCodeID = declineReason,
            Claimant = "Riley Miles", PlanType = "FSA", ServiceStartDate = Service, ProcessedDate = Processed,
        };

        [Fact]
        public void TransactionsSortAndSearchByTheAmountAndDateTheListShows()
        {
            var claim = Txn("Claim", 95m, 80m);
            var declined = Txn("Debit Card", 60m, 0m, declineReason: 5);
            var premium = Txn("Premium Payment", 661.15m, 0m);

            // The claim sorts by its approved 80 rather than its 95, while the declined card,
            // approved 0, sorts by its 60.
            Assert.Equal(80m, claim.GetAmountForSorting());
            Assert.Equal(60m, declined.GetAmountForSorting());
            // The claim sorts by its service date; the declined card and the premium sort by their
            // processed date.
            Assert.Equal(Service, claim.GetDateForSorting());
            Assert.Equal(Processed, declined.GetDateForSorting());
            Assert.Equal(Processed, premium.GetDateForSorting());

            // The search text holds the claimant and, in MM/dd/yyyy, only the date that
            // transaction sorts by.
            Assert.Contains("riley miles", claim.GetSearchableFields().ToLower());
            Assert.Contains("03/04/2026", claim.GetSearchableFields());
            Assert.DoesNotContain("03/09/2026", claim.GetSearchableFields());
            Assert.Contains("03/09/2026", declined.GetSearchableFields());
        }

        [Fact]
        public void BalancesAndDatesAreWrittenTheWayTheScreensShowThem()
        {
            // 4250.00 + 7111.50 = 11361.50, written with a dollar sign, a thousands separator and
            // two decimals.
            Assert.Equal("$11,361.50", AppUtils.ConvertToCurrency(4250.00m + 7111.50m));
            Assert.Equal("$0.00", AppUtils.ConvertToCurrency((decimal?)null));
            // The expected text has no space after the comma, and it must match exactly.
            Assert.Equal("October 16,2026", AppUtils.ConvertDateTimeToFullDateString(new DateTime(2026, 10, 16)));
            Assert.Equal(string.Empty, AppUtils.ConvertDateTimeToFullDateString(null));
            Assert.Equal("10/16/2026", AppUtils.ConvertDateTimeToString(new DateTime(2026, 10, 16)));
            // The year comes first, with slashes between the parts.
            Assert.Equal("2026/01/31", AppUtils.FormatDateToyyyyMMdd(new DateTime(2026, 1, 31)));
            Assert.Equal(string.Empty, AppUtils.FormatDateToyyyyMMdd(null));
        }
    }

    /// <summary>
    /// xUnit runs the tests of one collection one at a time, never in parallel.
    /// </summary>
    [Collection("Device")]
    public class TransactionAlertAccountScreenRulesTests
    {
        [Fact]
        public void TransactionsFilterByTheServicesDateRangeThenByAmountRange()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_HistoricalTransactions");
            // The range is set in last year, so it follows today's date.
            var year = DateTime.Today.Year - 1;

            TransactionAlertAccountJobTests.FilterDates(job, new DateTime(year, 1, 1), new DateTime(year, 6, 30));
            job.Phone.Run("pick amountSpinner 2");
            var screen = job.Phone.Run("tap btnApply");

            Assert.Contains($"TextView txtTransactionDateRangeMessage \"Showing transactions from 01/01/{year} to 06/30/{year}\"", screen);
            // The moneyText values are read in screen order, so both which rows pass and their
            // order are checked.
            var amounts = Regex.Matches(screen, "moneyText \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "$150.00", "$180.00" }, amounts);

            job.Phone.Run("tap imgFilter");
            // With this amount choice, no transaction in the same date range matches.
            job.Phone.Run("pick amountSpinner 6");
            screen = job.Phone.Run("tap btnApply");
            Assert.Contains("TextView \"No transactions to display\"", screen);
        }

        [Fact]
        public void HomesAlertDotGoesWhenTheLastAlertIsRead()
        {
            using var job = new JobHarness();
            var screen = job.SignIn("pat.billing", "Winter#2026");
            Assert.Contains("ImageView ImgRedDot (red_dot)", screen);

            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Alerts");
            // Opening the first alert marks message 7101 as acknowledged in the store.
            screen = job.Phone.Run("item AlertsRecyclerView 0");
            Assert.Contains("TextView txtAlertDetailTypeTitle \"Premium due soon\"", screen);
            Assert.True(job.Service.Store.Alerts.Single(a => a.MessageID == 7101).IsAcknowledged);

            job.Phone.Run("back");
            job.Phone.Run("menu");
            screen = job.Phone.Run("menu nav_Dashboard");
            Assert.StartsWith("HomeActivity", screen);
            Assert.Contains("TextView TvName \"View My Alerts\"", screen);
            Assert.DoesNotContain("ImgRedDot", screen);
        }
    }
}
