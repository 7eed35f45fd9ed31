using System.Linq;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>The rules the card and profile screens rest on: what each card status offers, the profile's phone and e-mail checks.</summary>
    [Collection("Device")]
    public class CardProfileRulesTests
    {
        private static string OpenCards(JobHarness job)
        {
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Dashboard");
            job.Phone.Run("menu");
            return job.Phone.Run("menu nav_cardning");
        }

        [Fact]
        public void CardButtonsFollowTheServicesCardStatus()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            var card = job.Service.Store.Cards.Single(c => c.CardDetailID == 8001);

            card.PinOffset = "5892";
            var screen = OpenCards(job);
            Assert.Contains("Button btnRequestPIN \"Change PIN\"", screen);
            Assert.Contains("Button btnReportCard \"Report Lost/Stolen\"", screen);

            card.CardStatus = "Requested";
            screen = OpenCards(job);
            Assert.Contains("Button btnReportCard \"Activate Card\"", screen);
            Assert.DoesNotContain("btnRequestPIN", screen);

            foreach (var status in new[] { "Issued", "Lost/Stolen" })
            {
                card.CardStatus = status;
                screen = OpenCards(job);
                Assert.Contains($"TextView txtCardStatus \"{status}\"", screen);
                Assert.DoesNotContain("btnReportCard", screen);
            }

            job.Service.Store.Cards.Remove(card);
            screen = OpenCards(job);
            Assert.Contains("LinearLayout lytNoCardIssuedMessage", screen);
            Assert.DoesNotContain("lytCardsContent", screen);
        }

        [Fact]
        public void ProfileRefusesShortPhonesAndABadEmailAndTouchIdNeedsSavedCredentials()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Profile");
            job.Phone.Run("tap imgEditProfileIcon");

            var screen = job.Phone.Run("check touchIDSwitch");
            Assert.Contains("dialog \"No Saved Credentials\" \"Please enable Touch ID from the Login Screen.\"", screen);
            Assert.Contains("Switch touchIDSwitch [ ]", screen);
            job.Phone.Run("button neutral");

            var refusals = new[]
            {
                ("edtTextMobilePhoneNumber", "617555010", "Please enter a valid 10-digit mobile number.", "6175550102"),
                ("edtTextHomePhoneNumber", "61755501", "Please enter a valid 10-digit phone number.", "6175550101"),
                ("edtTextWorkPhoneNumber", "617555010x", "Please enter a valid 10-digit phone number.", ""),
                ("edtTextEmailId", "jordan.miles@", "Please enter a valid email address.", "jordan@miles.example"),
            };
            foreach (var (field, bad, message, good) in refusals)
            {
                job.Phone.Run($"type {field} {bad}");
                screen = job.Phone.Run("tap btnDebitCardRequestSubmit");
                Assert.Contains($"dialog \"LantaZa\" \"{message}\"", screen);
                job.Phone.Run("button neutral");
                job.Phone.Run($"type {field} {good}");
            }
            Assert.Equal("jordan.miles@example.com", job.Service.Store.UserByID(1001).EmailAddress);

            screen = job.Phone.Run("tap btnDebitCardRequestSubmit");
            Assert.Contains("dialog \"Saved\"", screen);
            var user = job.Service.Store.UserByID(1001);
            Assert.Equal(("", "jordan@miles.example"), (user.WorkPhone, user.EmailAddress));
        }
    }
}
