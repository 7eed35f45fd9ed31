using System.Linq;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>The jobs through the phone: cards, PIN, lost/stolen, profile, contact, FSA store settings.</summary>
    [Collection("Device")]
    public class CardProfileJobTests
    {
        /// <summary>
        /// Signs in as the seeded participant and opens a drawer item. Returns the text of the
        /// screen that opens.
        /// </summary>
        private static string OpenFromDrawer(JobHarness job, string item)
        {
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            return job.Phone.Run("menu " + item);
        }

        [Fact]
        public void MyCardAndRileysIssuedCardWhichGetsActivated()
        {
            using var job = new JobHarness();
            var screen = OpenFromDrawer(job, "nav_cardning");
            Assert.StartsWith("CardActivity", screen);
            Assert.Contains("TextView txtCardStatus \"Active\"", screen);
            Assert.Contains("TextView txtName \"Riley Miles\"", screen);

            // An address without a second line still shows the card and where it was mailed.
            job.Service.Store.Cards.Single(c => c.CardDetailID == 8002).CardIssuanceAddress.AddressLine2 = null;
            // The first row of the dependents grid is card 8002, which is checked in the store
            // below.
            screen = job.Phone.Run("item dependentsWithCardGridView 0");
            Assert.StartsWith("DependentCardActivity", screen);
            Assert.Contains("TextView txtCardStatus \"Issued\"", screen);
            Assert.Contains("12 Harbor Street", job.Phone.Run("tap txtMailedToLink"));
            job.Phone.Run("button neutral");

            // On a card that is only Issued, this button activates the card instead of reporting
            // it.
            screen = job.Phone.Run("tap btnReportCard");
            Assert.Contains("\"Your request for card activation has been initiated!\"", screen);
            Assert.Contains("TextView txtCardStatus \"Active\"", screen);
            Assert.Equal("Active", job.Service.Store.Cards.Single(c => c.CardDetailID == 8002).CardStatus);

            // Reported lost from Riley's screen, the replacement is activated there too.
            job.Phone.Run("button neutral");
            // The card is now Active, so the same button opens the lost/stolen report. Saving with
            // the address already filled in issues a replacement.
            job.Phone.Run("tap btnReportCard");
            job.Phone.Run("tap btnSave");
            screen = job.Phone.Run("button neutral");
            Assert.Contains("TextView txtCardStatus \"Issued\"", screen);
            screen = job.Phone.Run("tap btnReportCard");
            Assert.Contains("\"Your request for card activation has been initiated!\"", screen);
            // Riley ends with two cards, in the order they were added: the reported one and the
            // activated replacement.
            Assert.Equal(new[] { "Lost/Stolen", "Active" }, job.Service.Store.Cards.Where(c => c.UserID == 1002).Select(c => c.CardStatus));
        }

        [Fact]
        public void PinIsSavedAfterAWrongAnswerIsRefused()
        {
            using var job = new JobHarness();
            OpenFromDrawer(job, "nav_cardning");
            job.Phone.Run("tap btnRequestPIN");
            job.Phone.Run("pick spinnerSecurityQuestion 2");
            // Chicago is the wrong answer for this question. The PIN fields are filled so that
            // only the answer can cause the refusal.
            job.Phone.Run("type edtsecurityQuestionAnswer Chicago");
            job.Phone.Run("type edtPin 4071");
            job.Phone.Run("type edtConfirmPin 4071");
            var screen = job.Phone.Run("tap btnSave");
            Assert.Contains("\"You have entered a wrong answer.\"", screen);

            job.Phone.Run("button neutral");
            // Only the answer is retyped. The PIN typed before must still be there when the second
            // save succeeds.
            job.Phone.Run("type edtsecurityQuestionAnswer Boston");
            screen = job.Phone.Run("tap btnSave");
            Assert.Contains("dialog \"PIN Saved\" \"PIN saved successfully.\"", screen);
            Assert.Equal("4071", job.Service.Store.Cards.Single(c => c.CardDetailID == 8001).Pin);
        }

        [Fact]
        public void ReportedCardIsReplacedByARequestedOneSentToTheNewAddress()
        {
            using var job = new JobHarness();
            OpenFromDrawer(job, "nav_cardning");
            var screen = job.Phone.Run("tap btnReportCard");
            Assert.StartsWith("ReportCardActivity", screen);
            Assert.Contains("\"A replacement card fee of $10.00 will be charged to your account.\"", screen);

            // Typing nothing clears the city, which has to stop the save before anything is
            // reported.
            job.Phone.Run("type edtCity ");
            screen = job.Phone.Run("tap btnSave");
            Assert.Contains("\"Please enter the city name.\"", screen);

            job.Phone.Run("button neutral");
            job.Phone.Run("type edtAddressLine1 88 Beacon Street");
            job.Phone.Run("type edtCity Cambridge");
            screen = job.Phone.Run("tap btnSave");
            Assert.Contains("\"You have reported your card as Lost/Stolen.\"", screen);

            screen = job.Phone.Run("button neutral");
            Assert.StartsWith("CardActivity", screen);
            // After the report, the replacement stays Requested and the button offers activation
            // instead of another report.
            Assert.Contains("TextView txtCardStatus \"Requested\"", screen);
            Assert.Contains("Button btnReportCard \"Activate Card\"", screen);
            var cards = job.Service.Store.Cards;
            Assert.Equal("Lost/Stolen", cards.Single(c => c.CardDetailID == 8001).CardStatus);
            // The replacement must carry the newly typed address, not the address of the reported
            // card.
            Assert.Equal("Cambridge", cards.Single(c => c.UserID == 1001 && c.CardStatus == "Requested").CardIssuanceAddress.City);
        }

        [Fact]
        public void EditedProfileShowsOnProfileAndTouchIdTurnsOnAgain()
        {
            using var job = new JobHarness();
            // This starts on the sign-in screen instead of using SignIn, because Touch ID can only
            // be enabled there and its saved credentials are what the profile switch needs.
            job.Phone.Start();
            job.Phone.Run("type fieldOne jordan.miles");
            job.Phone.Run("type fieldTwo Summer#2026");
            job.Phone.Run("type fieldThree LANTAZA");
            job.Phone.Run("check enableTouchIDCheckBox");
            job.Phone.Run("tap signInLyt");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Profile");
            job.Phone.Run("tap imgEditProfileIcon");

            job.Phone.Run("check touchIDSwitch");
            // The switch is turned off and back on. Because credentials were saved at sign-in,
            // turning it back on must not say none are saved.
            var screen = job.Phone.Run("check touchIDSwitch");
            Assert.DoesNotContain("No Saved Credentials", screen);
            Assert.Contains("Switch touchIDSwitch [x]", screen);

            job.Phone.Run("type edtTextLine1 88 Beacon Street");
            job.Phone.Run("type edtTextCity Cambridge");
            job.Phone.Run("type edtTextZipCode 02139");
            job.Phone.Run("type edtTextMobilePhoneNumber 6175550199");
            job.Phone.Run("type edtTextEmailId jordan@miles.example");
            screen = job.Phone.Run("tap btnDebitCardRequestSubmit");
            Assert.Contains("dialog \"Saved\" \"Profile details saved successfully.\"", screen);

            screen = job.Phone.Run("button neutral");
            Assert.StartsWith("ProfileActivity", screen);
            Assert.Contains("TextView txtAddressLine1 \"88 Beacon Street\"", screen);
            Assert.Contains("TextView txtMobilePhone \"6175550199\"", screen);
            Assert.Contains("TextView txtEmail \"jordan@miles.example\"", screen);
            Assert.Contains("TextView txtTouchIDStatus \"ON\"", screen);
            var user = job.Service.Store.UserByID(1001);
            // The saved values are checked in the store as well as on the screen.
            Assert.Equal(("Cambridge", "jordan@miles.example"), (user.Address.City, user.EmailAddress));
        }

        [Fact]
        public void ContactShowsTheTpaAndDialsItsPhone()
        {
            using var job = new JobHarness();
            var screen = OpenFromDrawer(job, "nav_HelpContact");
            Assert.StartsWith("ContactActivity", screen);
            Assert.Contains("TextView txtTpaName \"LantaZa Benefits\"", screen);
            Assert.Contains("TextView txtEmailId \"support@lantaza.example\"", screen);

            screen = job.Phone.Run("tap txtPhone");
            // Tapping the phone opens the dialer with the number exactly as it is shown.
            Assert.Contains("opened: android.intent.action.DIAL tel:(800) 555-0142", screen);
        }

        [Fact]
        public void FsaStoreConsentIsRevokedFromProfileAfterACancel()
        {
            using var job = new JobHarness();
            OpenFromDrawer(job, "nav_Profile");
            var screen = job.Phone.Run("tap lytFSAStoreAccessSettings");
            Assert.StartsWith("FSAStoreAccessSettingsActivity", screen);
            Assert.Contains("RecyclerView rvConsentHistory 2 rows", screen);

            job.Phone.Run("check switchConsent");
            job.Phone.Run("button positive");
            job.Phone.Run("check switchConsent");
            // Cancelling the confirmation must leave the switch on and the consent unrevoked.
            screen = job.Phone.Run("button negative");
            Assert.Contains("Switch switchConsent [x]", screen);

            job.Phone.Run("check switchConsent");
            screen = job.Phone.Run("button positive");
            Assert.Contains("Switch switchConsent [ ]", screen);
            // Only the text before row [1], that is the first history row, must read Consent
            // Revoked.
            Assert.Contains("TextView lblText \"Consent Revoked\"", screen.Split("[1]")[0]);
            // The revocation must reach the store, not just the switch.
            Assert.Equal("Revoked", job.Service.Store.Consents.Single(c => c.UserConsentId == 3302).Status);
        }
    }
}
