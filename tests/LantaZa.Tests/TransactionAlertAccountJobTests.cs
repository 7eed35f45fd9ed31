/*
 * Signs in as the benefits participant and walks the screens reached from home and the drawer,
 * checking what each screen shows and what the service store holds afterwards. PickEntry finds a
 * spinner entry by its text rather than its index. FilterDates opens the filter and sets both
 * dates but leaves applying them to the caller. Row counts, amounts and the claim, alert and
 * message numbers all depend on the data the store starts with.
 */
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using LantaZa.AndroidApp.Src.Activities;
using LantaZa.Business.AppConstants;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>The jobs as jordan.miles, from the app's start: transactions, alerts, accounts, expenses, tax statements, videos.</summary>
    [Collection("Device")]
    public class TransactionAlertAccountJobTests
    {
        /// <summary>Picks the spinner entry with that text (entries follow the data, so their places vary).</summary>
        internal static string PickEntry(JobHarness job, string spinner, string text)
        {
            // Picks index 0, 1, 2 and so on, reading the screen after each pick. It returns the
            // first screen whose spinner shows the text, with that entry left selected.
            for (int i = 0; ; i++)
            {
                var screen = job.Phone.Run($"pick {spinner} {i}");
                if (screen.Contains($"Spinner {spinner} \"{text}\"")) return screen;
            }
        }

        /// <summary>Opens the transaction filter and chooses its dates.</summary>
        internal static void FilterDates(JobHarness job, DateTime start, DateTime end)
        {
            // Dates are sent to the picker as yyyy-MM-dd, and the caller must tap btnApply
            // afterwards.
            job.Phone.Run("tap imgFilter");
            job.Phone.Run("tap txtStartdate");
            job.Phone.Run("date " + start.ToString("yyyy-MM-dd"));
            job.Phone.Run("tap txtEndDate");
            job.Phone.Run("date " + end.ToString("yyyy-MM-dd"));
        }

        [Fact]
        public void BrowseTransactionsWithAFilterAndSortOpenOneAndSeeAnAccountsRecentTransactions()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            // Entry 5 of the home list opens Transactions, which starts with the last 365 days.
            var screen = job.Phone.Run("item i_want_to_recycle_view 5");
            Assert.StartsWith("TransactionsActivity", screen);
            // The first list holds just the year its label names.
            var yearAgo = DateTime.Today.AddDays(-365);
            Assert.Contains($"txtTransactionDateRangeMessage \"Showing transactions from {yearAgo:MM/dd/yyyy} to {DateTime.Today:MM/dd/yyyy}\"", screen);
            Assert.Contains("RecyclerView rvTransactionsList 12 rows", screen);
            // Every row date, parsed as MM/dd/yyyy with the invariant culture, must lie between
            // that start and today.
            Assert.All(Regex.Matches(screen, "dateText \"([^\"]*)\"").Select(m => DateTime.ParseExact(m.Groups[1].Value, "MM/dd/yyyy", CultureInfo.InvariantCulture)),
                d => Assert.InRange(d, yearAgo.Date, DateTime.Today));

            // A start of yesterday with an end ten days ago puts the start after the end, so Apply
            // is refused.
            FilterDates(job, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(-10));
            screen = job.Phone.Run("tap btnApply");
            Assert.Contains("dialog \"Alert\" \"Start Date cannot fall after End Date.\"", screen);

            job.Phone.Run("button neutral");
            job.Phone.Run("tap imgFilter");
            // Claim type together with Paid status leaves 3 rows.
            PickEntry(job, "txnTypeSpinner", "Claim");
            PickEntry(job, "statusSpinner", "Paid");
            screen = job.Phone.Run("tap btnApply");
            Assert.Contains("RecyclerView rvTransactionsList 3 rows", screen);

            // Sorting high to low orders the amounts of those three rows as 400, 250, 120.
            job.Phone.Run("tap imgSort");
            screen = job.Phone.Run("menu sort_amounthightolow");
            var amounts = Regex.Matches(screen, "moneyText \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "$400.00", "$250.00", "$120.00" }, amounts);

            // Row 0 is now the $400.00 claim, and its detail screen labels the plan line Account
            // Type and names the provider.
            screen = job.Phone.Run("item rvTransactionsList 0");
            Assert.StartsWith("TransactionDetailActivity", screen);
            Assert.Contains("TextView txtPlanOrAccType \"Account Type\"", screen);
            Assert.Contains("TextView txtProviderOrMerchant \"Straight Line Orthodontics\"", screen);

            job.Phone.Run("back");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Dashboard");
            // Home entry 1 is the Health Care FSA. Its recent transactions list only that plan's 4
            // rows, one of which still needs a receipt.
            job.Phone.Run("item benefitsRecyclerView 1");
            screen = job.Phone.Run("tap lytRecentTransactions");
            Assert.StartsWith("RecentTransactionsActivity", screen);
            Assert.Contains("RecyclerView rvTransactionsList 4 rows", screen);
            Assert.Equal(4, Regex.Matches(screen, "planText \"FSA\"").Count);
            Assert.Contains("TextView statusText \"Receipt Required\"", screen);
        }

        [Fact]
        public void UploadAReceiptFromAnAccountsRecentTransactions()
        {
            TransactionsActivity.transactionsListAdapter = null;   // a new run of the app: the Transactions screen never opened
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("item benefitsRecyclerView 1");
            job.Phone.Run("tap lytRecentTransactions");
            // Row 1 of the FSA list is the transaction needing a receipt, so its detail offers
            // Upload Receipt.
            var screen = job.Phone.Run("item rvTransactionsList 1");
            Assert.Contains("Button btnAction \"Upload Receipt\"", screen);
            job.Phone.Run("tap btnAction");
            // The image path comes from the claim tests' helper. Finishing the upload must record
            // no crash, must remove the action button, and must clear the receipt flag on claim
            // 6004 in the store.
            job.Phone.Run("tap galleryBtn");
            job.Phone.Run("attach " + ClaimJobTests.Receipt("pharmacy-receipt.png"));
            screen = job.Phone.Run("tap finishSnapclaimBtn");
            Assert.Empty(StandIn.Host.Crashes);
            Assert.DoesNotContain("btnAction", screen);
            Assert.False(job.Service.Store.Transactions.Single(t => t.ClaimNumber == 6004).IsReceiptRequired);
        }

        [Fact]
        public void ReadTheAlertsOpenOneAndItIsAcknowledged()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            // The full list has 5 alerts, among them the ineligible expense awaiting repayment.
            var screen = job.Phone.Run("menu nav_Alerts");
            Assert.StartsWith("AlertsActivity", screen);
            Assert.Contains("RecyclerView AlertsRecyclerView 5 rows", screen);
            Assert.Contains("TextView txtAlertStatus \"Ineligible Expense - Repayment Required\"", screen);

            // Opening alert 0 shows its title and HTML body and marks message 7001 acknowledged in
            // the store.
            screen = job.Phone.Run("item AlertsRecyclerView 0");
            Assert.Contains("TextView txtAlertDetailTypeTitle \"Open enrollment starts soon\"", screen);
            Assert.Contains("WebView webViewContent \"Open enrollment for next year's benefits", screen);
            Assert.True(job.Service.Store.Alerts.Single(a => a.MessageID == 7001).IsAcknowledged);

            job.Phone.Run("back");
            // The filter switch narrows the list to 2 rows, and row 1 of those is the $45.00
            // ineligible expense with a Repay Now action.
            screen = job.Phone.Run("check switchFilterAlerts");
            Assert.Contains("RecyclerView AlertsRecyclerView 2 rows", screen);
            screen = job.Phone.Run("item AlertsRecyclerView 1");
            Assert.Contains("TextView txtLine3 \"Wellness Labs: $45.00(Ineligible)\"", screen);
            Assert.Contains("Button btnAction \"Repay Now\"", screen);

            // An ineligible expense is only cleared by repaying it: opening it leaves it unread, and Home's red dot stays.
            Assert.False(job.Service.Store.Alerts.Single(a => a.AlertType == AppEnums.MobileAlertType.IneligibleExpense && a.ParticipantID == 2001).IsAcknowledged);
            job.Phone.Run("back");
            job.Phone.Run("menu");
            screen = job.Phone.Run("menu nav_Dashboard");
            Assert.Contains("ImageView ImgRedDot (red_dot)", screen);
        }

        [Fact]
        public void OpenAnAccountFromHomeAndSeeItsDetailsAndTabs()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            // Home entry 1 opens account details on the FSA page, showing its balance, carryover
            // and two dependents, while the tab dots carry no text.
            var screen = job.Phone.Run("item benefitsRecyclerView 1");
            Assert.StartsWith("AccountDetailsActivity", screen);
            Assert.Contains("TabLayout tabDots \"\" [] \"\"", screen);
            Assert.Contains("TextView txtPlanName \"Health Care FSA\"", screen);
            Assert.Contains("TextView txtBalance \"$1,360.00\"", screen);
            Assert.Contains("TextView txtCarryoverBalance \"$150.00\"", screen);
            Assert.Contains("GridView dependentsGridView 2 rows", screen);

            // Tab 0 is the HSA, with a total across its accounts and a link to investments.
            screen = job.Phone.Run("pick tabDots 0");
            Assert.Contains("TextView txtPlanName \"Health Savings Account\"", screen);
            Assert.Contains("TextView txtTotalAccountsValue \"$11,361.50\"", screen);
            Assert.Contains("LinearLayout lytViewInvestments", screen);

            // Tab 2 shows a benefit amount, no carryover section and one dependent.
            screen = job.Phone.Run("pick tabDots 2");
            Assert.Contains("TextView txtBenefitValue \"$1,500.00\"", screen);
            Assert.DoesNotContain("lytCarryOverBalance", screen);
            Assert.Contains("GridView dependentsGridView 1 rows", screen);
        }

        [Fact]
        public void SeeExpensesByCategoryForAPlanYear()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            // Entry 6 of the home list opens the expense summary, which starts empty.
            var screen = job.Phone.Run("item i_want_to_recycle_view 6");
            Assert.Contains("TextView txtNoExpensesToDisplay \"You have no expenses to display.\"", screen);

            // The HSA is open-ended: its years are calendar years, and it had no expenses two years ago.
            job.Phone.Run("pick ExpensesPlanSpinner 1");
            // Year index 2 is two calendar years back, and having no expenses it also raises a
            // dialog.
            screen = job.Phone.Run("pick ExpensesYearSpinner 2");
            Assert.Contains("Spinner ExpensesYearSpinner \"" + (DateTime.Today.Year - 2) + "\"", screen);
            Assert.Contains("dialog \"Expense Summary\" \"You have no expenses to display.\"", screen);

            job.Phone.Run("button neutral");
            // Plan 2 runs on plan years, so year index 1 reads as last year's January 1 to
            // December 31 range.
            job.Phone.Run("pick ExpensesPlanSpinner 2");
            screen = job.Phone.Run("pick ExpensesYearSpinner 1");
            var lastYear = DateTime.Today.Year - 1;
            Assert.Contains($"Spinner ExpensesYearSpinner \"01/01/{lastYear} - 12/31/{lastYear}\"", screen);
            // Of the 330.00 total, Medical is 150.00, and 150 / 330 gives the 45.45% shared by
            // slice 2 and the legend. The rest, 180.00, is slice 1 at 54.55%.
            Assert.Contains("TextView txtTotalExpenses \"$330.00\"", screen);
            Assert.Contains("slice \"1\" 54.55", screen);
            Assert.Contains("slice \"2\" 45.45", screen);
            Assert.Contains("TextView lblFundName \"Medical\"", screen);
            Assert.Contains("TextView lblFundAmount \"$150.00 - 45.45%\"", screen);

            // Grouping by claimant lists people instead of funds and hides the category spinner.
            screen = job.Phone.Run("check rbClaimant");
            Assert.Contains("TextView lblFundName \"Riley Miles\"", screen);
            Assert.DoesNotContain("ExpensecategorySpinner", screen);
        }

        [Fact]
        public void GetAnHsaTaxStatementForAYear()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("item benefitsRecyclerView 0");
            var screen = job.Phone.Run("tap lytTaxStatements");
            Assert.StartsWith("HsaTaxStatementActivity", screen);

            // Tapping Get with no statement type picked is refused.
            screen = job.Phone.Run("tap btnGetHsaStatement");
            Assert.Contains("\"Please select an option.\"", screen);

            job.Phone.Run("button neutral");
            job.Phone.Run("check rbAnnualStatement");
            // Year index 1 of the annual list is two years back.
            var year = DateTime.Today.Year - 2;
            job.Phone.Run("pick spnYearAnnual 1");
            screen = job.Phone.Run("tap btnGetHsaStatement");
            // The opened content URI carries the file path after the provider authority. The test
            // reads that file straight from disk and checks that it is a PDF with the year and the
            // account-holder line.
            var opened = Regex.Match(screen, @"opened: android.intent.action.VIEW content://com.lantaza.androidapp.provider(\S+)");
            Assert.True(opened.Success, screen);
            var path = opened.Groups[1].Value;
            Assert.StartsWith($"HSA_Statement_{year}", Path.GetFileName(path));
            var pdf = File.ReadAllText(path);
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains($"HSA Annual Statement - {year}", pdf);
            Assert.Contains("Account holder: Jordan Miles", pdf);
        }

        [Fact]
        public void OpenTheInformationalVideos()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            var screen = job.Phone.Run("menu nav_Informational_Videos");
            Assert.StartsWith("InformationalVideosActivity", screen);
            // The videos page holds five video frames.
            Assert.Equal(5, Regex.Matches(screen, "FrameLayout lytVideo").Count);

            // Video 3 opens a VIEW intent with that video's delivery address.
            screen = job.Phone.Run("tap lytVideo3");
            Assert.Contains("opened: android.intent.action.VIEW https://embed-ssl.wistia.com/deliveries/4acdccbdcdf1c1e51e821ef568acd1dc64b907d1.bin", screen);

            // Choosing the page that is already open only closes the drawer.
            screen = job.Phone.Run("menu");
            // The [x] marks the page that is open now.
            Assert.Contains("item nav_Informational_Videos \"Informational Videos\" [x]", screen);
            screen = job.Phone.Run("menu nav_Informational_Videos");
            Assert.StartsWith("InformationalVideosActivity", screen);
            Assert.DoesNotContain("item nav_", screen);
            Assert.DoesNotContain("opened:", screen);
        }
    }
}
