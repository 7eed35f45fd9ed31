/*
 * Checks the step two election rules: a coverage counts only with exactly one tier chosen that
 * fits the dependents it keeps, and choices last within one visit to the election but not across
 * visits. StepTwo signs in unless told not to, follows the home banner, checks consent and taps
 * Next, returning the step two screen. The second test passes signIn false because its harness is
 * already signed in.
 */
using Xunit;

namespace LantaZa.Tests
{
    [Collection("Device")]
    public class CoverageElectionRulesTests
    {
        static string StepTwo(JobHarness job, bool signIn = true)
        {
            if (signIn) job.SignIn("pat.billing", "Winter#2026");
            job.Phone.Run("link electCoverageBannerNoteText");
            job.Phone.Run("check cbConsent");
            return job.Phone.Run("tap btnNext");
        }

        [Fact]
        public void ACoverageCountsOnlyWithOneTierChosenThatFitsItsDependents()
        {
            using var job = new JobHarness();
            StepTwo(job);

            // Coverage 1 is confirmed without a tier, so it does not count and Next is refused.
            job.Phone.Run("item coveragesList 1");
            var screen = job.Phone.Run("tap positiveButton");   // no tier chosen
            Assert.Contains("TextView txtTotalCost \"Total: $0.00\"", screen);
            screen = job.Phone.Run("tap btnNext");
            Assert.Contains("dialog \"Elections\" \"Please select a coverage from the list to proceed.\"", screen);
            job.Phone.Run("button neutral");

            screen = job.Phone.Run("item coveragesList 0");
            Assert.Contains("RadioButton radTier [x]", screen);   // the current tier comes chosen
            // Picking another tier replaces the pre-chosen one, so exactly one tier radio stays
            // checked.
            screen = job.Phone.Run("item benefitTiersList 0");
            Assert.Single(screen.Split('\n'), l => l.Contains("RadioButton radTier [x]"));
            screen = job.Phone.Run("tap positiveButton");
            Assert.Contains("CheckBox chkSelectCoverage [x]", screen);
            Assert.Contains("TextView txtTotalCost \"Total: $430.00\"", screen);

            screen = job.Phone.Run("tap btnNext");   // Chris stays covered, which Employee Only does not allow
            Assert.StartsWith("CoverageElectionStep2Activity", screen);
            Assert.Contains("dialog \"Elections\" \"PPO Gold: the Employee Only tier covers no dependents.\"", screen);
            // The refused Next leaves every election in the store Open.
            Assert.All(job.Service.Store.Elections, e => Assert.Equal("Open", e.Status));
            job.Phone.Run("button neutral");

            screen = job.Phone.Run("item coveragesList 0");   // tapping a chosen coverage drops it
            Assert.Contains("TextView txtTotalCost \"Total: $0.00\"", screen);
        }

        [Fact]
        public void ChoicesSurviveGoingBackToStepOneAndAreForgottenWhenTheElectionIsLeft()
        {
            using var job = new JobHarness();
            StepTwo(job);
            job.Phone.Run("item coveragesList 1");
            job.Phone.Run("item benefitTiersList 2");
            job.Phone.Run("tap positiveButton");

            // Going back to step one and forward again keeps the family tier and its $36.00 total.
            var screen = job.Phone.Run("tap btnPrev");
            Assert.StartsWith("CoverageElectionStep1Activity", screen);
            screen = job.Phone.Run("tap btnNext");
            Assert.Contains("TextView \"Vision Plus :  FAM\"", screen);
            Assert.Contains("TextView txtTotalCost \"Total: $36.00\"", screen);

            // Two backs leave the election for home; entering again starts with nothing chosen.
            job.Phone.Run("back");
            screen = job.Phone.Run("back");
            Assert.StartsWith("HomeActivity", screen);
            screen = StepTwo(job, signIn: false);
            Assert.Contains("TextView txtTotalCost \"Total: $0.00\"", screen);
        }
    }
}
