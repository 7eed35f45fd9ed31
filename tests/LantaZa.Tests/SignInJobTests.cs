/*
 * Signs in through the login screen and checks what each kind of participant sees afterwards, both
 * on screen and in the service store. The Device collection makes these tests run one after
 * another with the other Device tests rather than in parallel.
 */
using System;
using System.Linq;
using Xunit;

namespace LantaZa.Tests
{
    [Collection("Device")]
    public class SignInJobTests
    {
        [Fact]
        public void SignInShowsHomeAndTheFingerSignsInAgainAfterLogout()
        {
            using var job = new JobHarness();
            // Start returns the login screen, which carries the app version.
            var screen = job.Phone.Start();
            Assert.StartsWith("LoginActivity", screen);
            Assert.Contains("TextView appVersionTextview \"Version 4.2.0\"", screen);

            job.Phone.Run("type fieldOne jordan.miles");
            job.Phone.Run("type fieldTwo Summer#2026");
            job.Phone.Run("type fieldThree lantaza");
            // The Touch ID box is ticked here, and after logout the login screen waits for a
            // finger instead of a password.
            job.Phone.Run("check enableTouchIDCheckBox");
            screen = job.Phone.Run("tap signInLyt");

            Assert.StartsWith("HomeActivity", screen);
            Assert.Contains("TextView txt_planname \"Health Savings Account\"", screen);
            Assert.Contains("TextView TvName \"Visit FSA Store\"", screen);
            Assert.DoesNotContain("billings_section_layout", screen);
            // Signing in records a device registration with the expected token prefix.
            Assert.Contains(job.Service.Store.DeviceRegistrations, r => r.StartsWith("standin-fcm-"));

            screen = job.Phone.Run("menu");
            // The marker shows Dashboard as the open page, and this participant's drawer includes
            // SnapClaim.
            Assert.Contains("item nav_Dashboard \"Dashboard\" [x]", screen);
            Assert.Contains("item nav_SnapClaim", screen);

            screen = job.Phone.Run("menu nav_Logout");
            Assert.StartsWith("LoginActivity", screen);
            Assert.Contains("waiting for a finger", screen);
            Assert.Contains(job.Service.Store.UsageAudits, a => a.EndsWith("signed out"));

            screen = job.Phone.Run("finger ok");
            Assert.StartsWith("HomeActivity", screen);
            // There are two sign-in audits: one from the password and one from the finger.
            Assert.Equal(2, job.Service.Store.UsageAudits.Count(a => a.EndsWith("signed in")));
        }

        [Fact]
        public void SignInRefusalsShowTheirMessages()
        {
            using var job = new JobHarness();
            // An empty password gives the missing-fields message. In the second attempt only the
            // password is retyped, and the wrong one gives the invalid-credentials message while
            // the login screen stays.
            var screen = job.SignIn("jordan.miles", "");
            Assert.Contains("dialog \"Login\" \"Please enter username and password\"", screen);

            job.Phone.Run("button neutral");
            job.Phone.Run("type fieldTwo Autumn#2026");
            screen = job.Phone.Run("tap signInLyt");
            Assert.StartsWith("LoginActivity", screen);
            Assert.Contains("dialog \"Login\" \"Invalid credentials, please try again.\"", screen);
        }

        [Fact]
        public void PremiumBillingParticipantSeesBillingAndNoBenefitItemsInTheDrawer()
        {
            using var job = new JobHarness();
            // This participant has billing only. Home shows the amount due and plan but no benefit
            // section, and the drawer hides the five benefit pages while keeping Logout.
            var screen = job.SignIn("pat.billing", "Winter#2026", "lantaza.portal.example");

            Assert.Contains("TextView totalAmountDueValue \"$661.15\"", screen);
            Assert.Contains("TextView txtPlanName \"PPO Gold\"", screen);
            Assert.DoesNotContain("benefit_section_layout", screen);

            screen = job.Phone.Run("menu");
            foreach (var hidden in new[] { "nav_SnapClaim", "nav_Withdrawal", "nav_MakeDeposit", "nav_ClaimVault", "nav_cardning" })
                Assert.DoesNotContain("item " + hidden, screen);
            Assert.Contains("item nav_Logout", screen);
        }
    }
}
