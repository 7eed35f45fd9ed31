/*
 * Checks the rules behind the claim screens in two ways. The receipt queue is called directly
 * through the SQLiteDBHelper instance. The snap and vault claim forms are driven through a
 * JobHarness with text commands, and the returned screen text is searched for dialogs and widget
 * states. The form tests enter dates as yyyy-MM-dd and dismiss each error dialog with the neutral
 * button before going on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaZa.Data.Database;
using LantaZa.Data.Database.Models;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>The rules the claim screens rest on: the date and amount checks of the claim forms, and the receipt queue.</summary>
    [Collection("Device")]
    public class ClaimRulesTests
    {
        /// <summary>
        /// Delegates to ClaimJobTests.Do so both claim test classes send commands the same way; its
        /// result is the screen text the assertions search.
        /// </summary>
        static string Do(JobHarness job, params string[] commands) => ClaimJobTests.Do(job, commands);

        /// <summary>
        /// Both dates are fixed once, when the class is first used.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd"), Tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");

        [Fact]
        public void TheReceiptQueueKeepsSnapClaimAndVaultReceiptsApartAndTracksUploads()
        {
            var queue = SQLiteDBHelper.GetInstance;
            // Both kinds are cleared first because the assertions below compare exact lists, and
            // any leftover receipt would break them.
            queue.DeleteAllReceipts(true);
            queue.DeleteAllReceipts(false);
            var first = new Receipt { ReceiptFileName = "a.png", ReceiptFile = new byte[] { 1, 2 }, IsSnapClaim = true };
            var second = new Receipt { ReceiptFileName = "b.pdf", ReceiptFile = new byte[] { 3 }, IsSnapClaim = true };
            var vault = new Receipt { ReceiptFileName = "c.png", ReceiptFile = new byte[] { 4, 5, 6 }, IsSnapClaim = false };
            queue.InsertReceipts(new List<Receipt> { first, second, vault });
            // Only the two snap-claim receipts come back, in insertion order; the IsSnapClaim flag
            // keeps the vault receipt apart.
            Assert.Equal(new[] { "a.png", "b.pdf" }, queue.GetAllReceiptsForUpload(true).Select(r => r.ReceiptFileName));

            // first.ReceiptID is read after the insert, so the test relies on InsertReceipts
            // writing each new ID back into its object. Recording file ID 7001 moves the receipt
            // from the upload queue to the uploaded list.
            queue.UpdateReceipt(7001, first.ReceiptID);
            Assert.Equal(new[] { "b.pdf" }, queue.GetAllReceiptsForUpload(true).Select(r => r.ReceiptFileName));
            Assert.Equal(7001, queue.GetAllUploadedReceipts(true).Single().ClaimZipLineFileID);
            // UpdateReceiptStatus marks a receipt uploaded without a file ID, so
            // ClaimZipLineFileID stays null.
            queue.UpdateReceiptStatus(second.ReceiptID);
            Assert.Empty(queue.GetAllReceiptsForUpload(true));
            Assert.Null(queue.GetAllUploadedReceipts(true).Single(r => r.ReceiptFileName == "b.pdf").ClaimZipLineFileID);

            // Deleting the snap-claim receipts must leave the vault receipt and its bytes
            // untouched.
            queue.DeleteAllReceipts(true);
            Assert.Empty(queue.GetAllReceipts(true));
            Assert.Equal(new byte[] { 4, 5, 6 }, queue.GetAllReceiptsForUpload(false).Single().ReceiptFile);
            queue.DeleteAllReceipts(false);
        }

        [Fact]
        public void TheSnapClaimFormRefusesAStartAfterTheEndAndSaysWhenNoPlanCoversTheService()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            // Start and end are both set to today first, so moving the start to tomorrow is what
            // puts it after the end.
            var screen = Do(job, "menu", "menu nav_SnapClaim", "tap txt_service_start_date", "date " + Today, "tap txt_service_end_date",
                "date " + Today, "tap txt_service_start_date", "date " + Tomorrow);
            Assert.Contains("dialog \"Error\" \"Start Date cannot fall after End Date.\"", screen);
            job.Phone.Run("button neutral");

            // No plan covers category 4 with code 1, so the plan spinner keeps only its
            // placeholder entry.
            screen = Do(job, "tap txt_service_start_date", "date " + Today, "pick spinner_service_category 4", "pick spinner_service_code 1");
            Assert.Contains("dialog \"Error\" \"There are no plans available for the selected Service details.\"", screen);
            Assert.Contains("Spinner spinner_plan \" - Select - - \" (1 of 1)", screen);
        }

        [Fact]
        public void TheVaultClaimFormChecksTheDatesTheAmountAndTheDescription()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            var screen = Do(job, "menu", "menu nav_ClaimVault", "tap lytAddClaim", "tap txtServiceStartDate", "date " + Today,
                "tap txtServiceEndDate", "date " + Today, "tap txtServiceStartDate", "date " + Tomorrow);
            Assert.Contains("\"Start Date cannot fall after End Date.\"", screen);
            Assert.Contains("Button btnSubmit \"Add To Vault\" (disabled)", screen);
            Do(job, "button neutral", "tap txtServiceStartDate", "date " + Today);

            // A missing amount is refused first; once an amount is typed, the missing description
            // is refused next.
            screen = job.Phone.Run("tap btnSubmit");
            Assert.Contains("\"Please enter a valid amount.\"", screen);
            screen = Do(job, "button neutral", "type edtClaimAmount 19.99", "tap btnSubmit");
            Assert.Contains("\"Please enter a Description of Service.\"", screen);
            Assert.Equal(2, job.Service.Store.VaultClaims.Count);
        }
    }
}
