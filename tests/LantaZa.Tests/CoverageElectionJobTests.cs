/*
 * Walks the coverage screens through a JobHarness phone: a plan's coverage details opened from the
 * home list, its events, a notice attachment opened as a PDF, and the four-step election started
 * from the home banner. Each test signs in on a fresh harness that is disposed at the end.
 * Commands are sent with job.Phone.Run, and the tests assert on the screen text it returns, which
 * begins with the activity shown. The election test also reads the harness store to confirm that
 * completing step three saved the choices.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>
    /// xUnit runs classes in the same collection one after another, so tests sharing the Device
    /// collection never use the harness device at the same time.
    /// </summary>
    [Collection("Device")]
    public class CoverageElectionJobTests
    {
        [Fact]
        public void APlanFromHomeShowsItsCoverageDetailsOneTabPerCoverage()
        {
            using var job = new JobHarness();
            job.SignIn("pat.billing", "Winter#2026");

            // Row 1 of the home billing list is the dental plan, and its details open on that
            // plan's tab.
            var screen = job.Phone.Run("item billingsRecyclerView 1");
            Assert.StartsWith("CoverageDetailsActivity", screen);
            Assert.Contains("TextView txt_coveragedetailtitle \"Dental - Dental Basic\"", screen);
            Assert.Contains("TextView txt_status \"Active | Employee Only\"", screen);
            Assert.Contains("TextView txt_currentamountdue \"$48.75\"", screen);

            // Tab 0 holds the medical coverage; switching tabs swaps the title, status and tier
            // shown.
            screen = job.Phone.Run("pick tabLayout 0");
            Assert.Contains("TextView txt_coveragedetailtitle \"Medical - PPO Gold\"", screen);
            Assert.Contains("TextView txt_status \"Active | Employee + Spouse\"", screen);
        }

        [Fact]
        public void APlansEventsListAndAnEventsNoticeOpensAsASavedPdf()
        {
            using var job = new JobHarness();
            job.SignIn("pat.billing", "Winter#2026");
            job.Phone.Run("item billingsRecyclerView 1");

            // The dental plan has one event; going back and switching to the medical tab shows
            // that plan's three.
            var screen = job.Phone.Run("tap txt_viewevents");
            Assert.StartsWith("EventsActivity", screen);
            Assert.Contains("activity_events_list 1 rows", screen);
            Assert.Contains("TextView txtEventName \"Dental coverage started\"", screen);

            job.Phone.Run("back");
            job.Phone.Run("pick tabLayout 0");
            screen = job.Phone.Run("tap txt_viewevents");
            Assert.Contains("activity_events_list 3 rows", screen);
            Assert.Contains("TextView txtEventName \"Premium payment received\"", screen);

            screen = job.Phone.Run("item activity_events_list 1");   // no attachments: it stays
            Assert.StartsWith("EventsActivity", screen);

            // Row 0 has attachments, so it opens the notice detail, where the email and letter
            // icons differ.
            screen = job.Phone.Run("item activity_events_list 0");
            Assert.StartsWith("PbEventNotificationDetailActivity", screen);
            Assert.Contains("TextView txtCoverageNameType \"Medical - PPO Gold\"", screen);
            Assert.Contains("ImageView vwEmailCheck (greencheck)", screen);
            Assert.Contains("ImageView vwLetterCheck (redcheck)", screen);

            // Tapping the first attachment sends a VIEW intent for a content URI. Exactly one such
            // line must appear, the text after provider is the local file path, and a file
            // beginning with %PDF proves a PDF was saved.
            screen = job.Phone.Run("item recyclerViewMyFundsList 0");
            var opened = screen.Split('\n').Single(l => l.StartsWith("opened: android.intent.action.VIEW content://com.lantaza.androidapp.provider"));
            var path = opened.Substring(opened.IndexOf("provider", StringComparison.Ordinal) + "provider".Length).Trim();
            Assert.EndsWith(".pdf", path);
            Assert.StartsWith("%PDF", File.ReadAllText(path));
        }

        [Fact]
        public void CoverageIsElectedInFourStepsFromHomesBannerAndHomeShowsIt()
        {
            using var job = new JobHarness();
            job.SignIn("pat.billing", "Winter#2026");

            // The banner link opens step one, where Next is refused until the consent box is
            // checked.
            var screen = job.Phone.Run("link electCoverageBannerNoteText");
            Assert.StartsWith("CoverageElectionStep1Activity", screen);
            screen = job.Phone.Run("tap btnNext");
            Assert.Contains("\"Please read this form carefully and check the consent checkbox before proceeding.\"", screen);
            job.Phone.Run("button neutral");
            job.Phone.Run("check cbConsent");
            screen = job.Phone.Run("tap btnNext");
            Assert.StartsWith("CoverageElectionStep2Activity", screen);

            // Each coverage is opened, a tier is chosen by index and confirmed with
            // positiveButton. The summary then lists both choices and a $843.00 total that steps
            // three and four must repeat.
            job.Phone.Run("item coveragesList 0");
            job.Phone.Run("item benefitTiersList 2");
            job.Phone.Run("tap positiveButton");
            job.Phone.Run("item coveragesList 1");
            job.Phone.Run("item benefitTiersList 0");
            screen = job.Phone.Run("tap positiveButton");
            Assert.Contains("TextView \"PPO Gold :  FAM\"", screen);
            Assert.Contains("TextView \"Vision Plus :  EE\"", screen);
            Assert.Contains("TextView txtTotalCost \"Total: $843.00\"", screen);

            screen = job.Phone.Run("tap btnNext");
            Assert.StartsWith("CoverageElectionStep3Activity", screen);
            Assert.Contains("TextView TierText \"Family\"", screen);
            Assert.Contains("TextView QBText \"Chris\"", screen);
            Assert.Contains("TextView txtTotalCost \"Total : $843.00\"", screen);

            // Completing step three writes to the store: every election of participant 2101
            // becomes Elected, and the coverage for plan 8101 takes the Family tier.
            screen = job.Phone.Run("tap btnComplete");
            Assert.StartsWith("CoverageElectionStep4Activity", screen);
            Assert.Contains("TextView txtGreeting1 \"Congratulations Pat Billing!\"", screen);
            Assert.Contains("TextView txt_plandependents \"Chris Billing\"", screen);
            Assert.Contains("TextView txtTotalCost \"Total : $843.00\"", screen);
            var store = job.Service.Store;
            Assert.All(store.Elections.Where(e => e.ParticipantID == 2101), e => Assert.Equal("Elected", e.Status));
            Assert.Equal("Family", store.PbCoverages.Single(c => c.PlanID == 8101).Tier_Level);

            // Back home, the election banner is gone, the newly elected plan is listed, and row 0
            // now shows the Family tier.
            screen = job.Phone.Run("tap btnStep4Ok");
            Assert.StartsWith("HomeActivity", screen);
            Assert.DoesNotContain("electCoverageBannerLayout", screen);
            Assert.Contains("TextView txtPlanName \"Vision Plus\"", screen);
            screen = job.Phone.Run("item billingsRecyclerView 0");
            Assert.Contains("TextView txt_status \"Active | Family\"", screen);
        }
    }
}
