/*
 * Signs in as one of two seeded participants and walks the money flows on the phone. These are
 * premium payment and its breakdown, recurring payments and their schedule, repayment, an HSA
 * deposit and withdrawal, and adding and editing a bank account. Each test checks amounts and
 * labels on the dumped screens, then the matching payments, transactions, plan balances or bank
 * accounts in the portal service store. The HSA's disbursable balance starts at 4250 in each test
 * that reads it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>The jobs of payments, recurring and scheduled payments, repayment, deposit, withdrawal, bank accounts.</summary>
    [Collection("Device")]
    public class PaymentBankingJobTests
    {
        [Fact]
        public void PayThePremiumDueNowAndSeeItInTheBreakdown()
        {
            using var job = new JobHarness();
            job.SignIn("pat.billing", "Winter#2026");
            var screen = job.Phone.Run("tap payNowLinkTextView");
            // The amount field is prefilled with the amount due, and the total adds the 2.50
            // service fee asserted below: 661.15 + 2.50 = 663.65.
            Assert.Contains("EditText paymentAmountEditText \"661.15\"", screen);
            Assert.Contains("TextView totalPaymentTextView \"$663.65\"", screen);

            job.Phone.Run("type paymentAmountEditText 700.00");
            job.Phone.Run("check acknowledgementCheckbox");
            screen = job.Phone.Run("tap saveButton");
            // The typed 700.00 is stored as Amount 700. Its PBPaymentID is the confirmation number
            // in the dialog and later the ID on the transaction detail.
            var payment = job.Service.Store.PbPayments.Single(p => p.Amount == 700m);
            Assert.Contains("dialog \"Payment Posted\" \"Your payment was posted at ", screen);
            Assert.Contains("confirmation number " + payment.PBPaymentID, screen);
            Assert.Equal(2.50m, payment.ServiceFee);

            screen = job.Phone.Run("button neutral");
            Assert.StartsWith("HomeActivity", screen);
            // Paying more than was due leaves $0.00 due on Home.
            Assert.Contains("TextView totalAmountDueValue \"$0.00\"", screen);

            // Row 0 of Home's list opens the transactions, and their first row is the new payment.
            job.Phone.Run("item i_want_to_recycle_view 0");
            screen = job.Phone.Run("item rvTransactionsList 0");
            Assert.Contains("TextView txtIdValue \"" + payment.PBPaymentID + "\"", screen);
            screen = job.Phone.Run("tap txtPbPaymentBreakdownLink");
            Assert.StartsWith("PBPaymentBreakdownActivity", screen);
            Assert.Contains("slice \"1\" 87.49", screen);
            Assert.Contains("slice \"3\" 5.55", screen);
            Assert.Contains("TextView fundNameLabel \"Dental Basic\"", screen);
            // Each fund's amount is shown with its share of the payment: 38.85 / 700 = 5.55%,
            // which matches slice 3 of the chart.
            Assert.Contains("TextView fundAmountLabel \"$38.85 - 5.55%\"", screen);
            Assert.Contains("TextView txtTotalValue \"$700.00\"", screen);
        }

        [Fact]
        public void SetUpARecurringPaymentThenSeeTheScheduledPayments()
        {
            using var job = new JobHarness();
            job.SignIn("pat.billing", "Winter#2026");
            var screen = job.Phone.Run("tap txtRecurringPaymentLink");
            Assert.Contains("TextView txtRecurringPaymentsTitle \"Add Recurring Payment\"", screen);
            Assert.Contains("TextView txtTotaRecurringPaymentAmountValue \"$663.65\"", screen);

            // Three days ahead keeps the draft date in the future. The date command takes
            // yyyy-MM-dd, while screens show MM/dd/yyyy.
            var firstDraft = DateTime.Today.AddDays(3);
            job.Phone.Run("tap imgCalendarIcon");
            job.Phone.Run("date " + firstDraft.ToString("yyyy-MM-dd"));
            job.Phone.Run("check acknowledgementCheckbox");
            screen = job.Phone.Run("tap btnSave");
            Assert.StartsWith("HomeActivity", screen);
            Assert.Contains("toast \"Recurring payments scheduled succsesfully!\"", screen);
            Assert.Equal(firstDraft, job.Service.Store.RecurringPayments.Single().DraftFirstPaymentOn);

            // With a recurring payment saved, the same link opens it for editing and shows the
            // stored first draft as the next due date. The acknowledgement box is checked again
            // before this save.
            screen = job.Phone.Run("tap txtRecurringPaymentLink");
            Assert.Contains("TextView txtRecurringPaymentsTitle \"Edit Recurring Payment\"", screen);
            Assert.Contains("TextView txtNextDueDateValue \"" + firstDraft.ToString("MM/dd/yyyy") + "\"", screen);
            job.Phone.Run("check acknowledgementCheckbox");
            job.Phone.Run("tap btnSave");

            screen = job.Phone.Run("tap txtViewSchedulesLink");
            // The schedule lists four drafts, the first on the chosen date.
            Assert.Contains("RecyclerView rvScheduledPaymentsList 4 rows", screen);
            Assert.Contains("TextView effectiveDateTextView \"" + firstDraft.ToString("MM/dd/yyyy") + "\"", screen);
            Assert.Contains("TextView paymentMethodTextView \"Recurring ACH\"", screen);
            Assert.Contains("TextView paymentAmountTextView \"$100.00\"", screen);

            // Deleting row 0 and confirming with 'button positive' removes that draft from the
            // list and records its date in Skipped. The draft three months later still shows.
            job.Phone.Run("item rvScheduledPaymentsList 0 deletePaymentButton");
            screen = job.Phone.Run("button positive");
            Assert.DoesNotContain("TextView effectiveDateTextView \"" + firstDraft.ToString("MM/dd/yyyy") + "\"", screen);
            Assert.Contains("TextView effectiveDateTextView \"" + firstDraft.AddMonths(3).ToString("MM/dd/yyyy") + "\"", screen);
            Assert.Equal(firstDraft, job.Service.Store.RecurringPayments.Single().Skipped.Single());
        }

        [Fact]
        public void RepayAnIneligibleTransaction()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_HistoricalTransactions");
            // Row 7 of the history is a transaction with a balance due, and btnAction opens its
            // repayment form.
            var screen = job.Phone.Run("item rvTransactionsList 7");
            Assert.Contains("TextView txtProviderOrMerchant \"Wellness Labs\"", screen);
            screen = job.Phone.Run("tap btnAction");
            Assert.Contains("TextView txtBalancedueValue \"$45.00\"", screen);
            Assert.Contains("Spinner spinnerBankAccount \"First National Bank-6789\" (1 of 2)", screen);

            // Position 1 selects the second of the two bank accounts, the one the confirmation
            // shows.
            job.Phone.Run("pick spinnerBankAccount 1");
            job.Phone.Run("type edtRepaymentAmount 45");
            job.Phone.Run("type edtNotes Lab test was not covered");
            job.Phone.Run("type edtName Jordan Miles");
            job.Phone.Run("type edtInitials JM");
            job.Phone.Run("check cbTerms");
            screen = job.Phone.Run("tap btnSubmit");
            Assert.Contains("TextView txtConfirmationTitle \"Repayment Confirmation\"", screen);
            Assert.Contains("TextView txtBankAccValue \"Harbor Savings Bank - 4321\"", screen);
            Assert.Contains("TextView txtConfirmationTotalRepaymentValue \"$45.00\"", screen);

            // The original transaction, claim 6006, is fully repaid. A new Repayment transaction
            // is added, and its ClaimNumber is the confirmation number.
            var txn = job.Service.Store.Transactions.Single(t => t.ClaimNumber == 6006);
            Assert.Equal(0m, txn.BalanceDue);
            Assert.Equal("Repaid", txn.TransactionStatus);
            var repayment = job.Service.Store.Transactions.Single(t => t.TransactionType == "Repayment");
            Assert.Contains("TextView txtConfirmationNumberValue \"" + repayment.ClaimNumber + "\"", screen);
        }

        [Fact]
        public void MakeADepositToTheHsa()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            var screen = job.Phone.Run("menu nav_MakeDeposit");
            Assert.Contains("TextView textBalance \"$4,250.00\"", screen);
            // Reads N from the spinner's '(1 of N)' text so that the last entry is picked whatever
            // the year count. The confirmation shows the current year as the tax year for that
            // entry.
            var years = int.Parse(Regex.Match(screen, "Spinner spinnerYear \"\\d+\" \\(1 of (\\d+)\\)").Groups[1].Value);

            job.Phone.Run("pick spinnerYear " + (years - 1));
            job.Phone.Run("pick spinnerSelectBank 1");
            job.Phone.Run("type edtEnterDepositAmount 250.00");
            job.Phone.Run("type edtNotes Birthday money");
            job.Phone.Run("check checkBox");
            screen = job.Phone.Run("tap btnSubmit");
            Assert.Contains("TextView txtAmountValue \"$250.00\"", screen);
            // The bank is shown as its masked last four digits, a bar, then the bank name.
            Assert.Contains("TextView txtBankValue \"****4321|Harbor Savings Bank\"", screen);
            Assert.Contains("TextView txtNoteValue \"Birthday money\"", screen);
            Assert.Contains("TextView txtDepositToValue \"Normal contribution\"", screen);
            Assert.Contains("TextView txtTaxYearValue \"" + DateTime.Today.Year + "\"", screen);

            screen = job.Phone.Run("tap btnOk");
            Assert.Contains("dialog \"Deposit Submitted\" \"Deposit request submitted Successfully!\"", screen);
            // The balance becomes 4250 + 250 = 4500 once the deposit is confirmed.
            Assert.Equal(4500m, job.Service.Store.Plans.Single(p => p.ParticipantPlan_ID == 5001).DisbursableBalance);
            var deposit = job.Service.Store.Transactions.Single(t => t.TransactionType == "Contribution" && t.TransactionAmount == 250m);
            Assert.Equal("Bank deposit, tax year " + DateTime.Today.Year, deposit.PaymentMethod);
        }

        [Fact]
        public void RequestAWithdrawalAndSeeItsConfirmation()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Withdrawal");
            // Position 1 of the plan spinner is the HSA, with Direct Deposit preselected as the
            // second of three methods.
            var screen = job.Phone.Run("pick spinnerPlanNames 1");
            Assert.Contains("TextView txtBalanceValue \"$4,250.00\"", screen);
            Assert.Contains("Spinner spinnerDistributionMethods \"Direct Deposit\" (2 of 3)", screen);

            job.Phone.Run("check cbNonQualifiedDisclaimer");
            job.Phone.Run("type edtWithdrawalAmount 300.00");
            job.Phone.Run("type edtNotesText Dental bill");
            job.Phone.Run("check cbTermsAndConditions");
            screen = job.Phone.Run("tap btnSubmit");
            Assert.StartsWith("WithdrawalConfirmationActivity", screen);
            Assert.Contains("TextView txtPlanNameValue \"Health Savings Account\"", screen);
            Assert.Contains("TextView txtIsQualifiedValue \"Qualified\"", screen);
            Assert.Contains("TextView txtAmountValue \"$300.00\"", screen);
            // The confirmation shows the balance after the request, 4250 − 300 = 3950, which
            // matches the stored disbursable balance.
            Assert.Contains("TextView txtBalanceValue \"$3,950.00\"", screen);
            Assert.Contains("TextView txtDistMethodValue \"Direct Deposit\"", screen);
            Assert.Contains("TextView txtNotesValue \"Dental bill\"", screen);

            // Takes the last Withdrawal in the store as the new one, whose claim number must be
            // the one on screen.
            var withdrawal = job.Service.Store.Transactions.Last(t => t.TransactionType == "Withdrawal");
            Assert.Contains("TextView txtClaimNumberValue \"" + withdrawal.ClaimNumber + "\"", screen);
            Assert.Equal(3950m, job.Service.Store.Plans.Single(p => p.ParticipantPlan_ID == 5001).DisbursableBalance);
            Assert.StartsWith("HomeActivity", job.Phone.Run("tap btnOk"));
        }

        [Fact]
        public void AddABankAccountThenEditIt()
        {
            using var job = new JobHarness();
            job.SignIn("pat.billing", "Winter#2026");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Profile");
            var screen = job.Phone.Run("tap lytBanking");
            // The billing participant starts with one bank account, shown in slot 1.
            Assert.Contains("TextView txtBankName1 \"Metro Credit Union\"", screen);

            screen = job.Phone.Run("tap lytAddBank");
            Assert.StartsWith("AddBankingActivity", screen);
            // Picker positions are zero-based: position 3 of the routing spinner shows as 4 of 4.
            job.Phone.Run("pick acTxtBankName 3");
            screen = job.Phone.Run("pick spinnerRoutingNumber 3");
            Assert.Contains("AutoCompleteTextView acTxtBankName \"Harbor Savings Bank\"", screen);
            Assert.Contains("Spinner spinnerRoutingNumber \"211370545\" (4 of 4)", screen);
            job.Phone.Run("type edtAccountNumber 44455566");
            job.Phone.Run("check rbSaving");
            screen = job.Phone.Run("tap btnSave");
            Assert.Contains("dialog \"Alert\" \"Your bank account has been added.\"", screen);

            screen = job.Phone.Run("button neutral");
            Assert.StartsWith("BankingActivity", screen);
            // The new account fills slot 2 and shows only its last four digits after six X's.
            // Savings is stored as account type 2, and with two accounts on file the add option is
            // gone.
            Assert.Contains("TextView txtAccountNumber2 \"XXXXXX5566\"", screen);
            Assert.Contains("TextView txtAccountType2 \"Savings Account\"", screen);
            Assert.DoesNotContain("lytAddBank", screen);
            var added = job.Service.Store.BankAccounts.Single(b => b.ParticipantID == 2101 && b.LastFour == "5566");
            Assert.Equal(("Harbor Savings Bank", "211370545", 2), (added.BankName, added.RoutingNo, added.BankAccountTypeID));

            job.Phone.Run("tap imgEditBank2");
            job.Phone.Run("type edtAccountNumber 44455577");
            job.Phone.Run("check cbIsDefault");
            screen = job.Phone.Run("tap btnSave");
            Assert.Contains("dialog \"Alert\" \"Your bank details have been updated.\"", screen);
            screen = job.Phone.Run("button neutral");
            Assert.Contains("TextView txtAccountNumber2 \"XXXXXX5577\"", screen);
            Assert.Contains("TextView txtIsDefault2 \"Default\"", screen);
            // The record fetched before the edit now holds the new number and the default flag.
            // The first account, 4101, has lost its default.
            Assert.Equal(("44455577", true), (added.AccountNumber, added.IsDefault));
            Assert.False(job.Service.Store.BankAccounts.Single(b => b.UserBankID == 4101).IsDefault);
        }
    }
}
