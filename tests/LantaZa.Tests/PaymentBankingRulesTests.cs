/*
 * Drives the payment, withdrawal, repayment, deposit and bank-account forms on the harness's phone
 * and checks that each refusal appears in the order the form tests its fields. Every refused tap
 * raises a dialog, which the test closes with the neutral button before changing the next field,
 * so the following tap reads a fresh screen. Each test then reads the service store to show that
 * the refused or unfinished requests left the balance, payment or bank record unchanged.
 */
using System.Linq;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>The checks the payment and banking screens make before anything reaches the service: amounts, fees, balances, bank numbers.</summary>
    [Collection("Device")]
    public class PaymentBankingRulesTests
    {
        /// <summary>
        /// The first payment method adds a flat $2.50 fee, so an entry of 1,000.00 totals
        /// $1,002.50. The total is shown even when the missing authorization stops the request.
        /// </summary>
        [Fact]
        public void PaymentAddsTheFeeAndChecksAmountCardMaximumAndAuthorization()
        {
            using var job = new JobHarness();
            job.SignIn("pat.billing", "Winter#2026");
            var screen = job.Phone.Run("tap payNowLinkTextView");
            Assert.Contains("TextView serviceFeeTextView \"+ $2.50 Service Fee\"", screen);

            // An empty amount is the first check, so it fails before the authorization box is
            // looked at.
            job.Phone.Run("type paymentAmountEditText ");
            Assert.Contains("\"Please enter a valid amount.\"", job.Phone.Run("tap saveButton"));
            job.Phone.Run("button neutral");
            job.Phone.Run("type paymentAmountEditText 1,000.00");
            screen = job.Phone.Run("tap saveButton");
            Assert.Contains("\"Please check the Authorization checkbox before submitting the payment request.\"", screen);
            Assert.Contains("TextView totalPaymentTextView \"$1,002.50\"", screen);
            job.Phone.Run("button neutral");

            // Method index 1 drops the fee line and applies a cap of $2912.00, so 3000 fails on
            // the cap even with authorization ticked.
            job.Phone.Run("pick paymentMethodSpinner 1");
            job.Phone.Run("type paymentAmountEditText 3000");
            job.Phone.Run("check acknowledgementCheckbox");
            screen = job.Phone.Run("tap saveButton");
            Assert.Contains("\"The maximum payment amount cannot exceed $2912.00.\"", screen);
            Assert.DoesNotContain("serviceFeeTextView", screen);
            job.Phone.Run("button neutral");

            // Authorization is still ticked from the last attempt, so 120.50 passes. The screen
            // shows the external payment address carrying participant 2101 and the amount. The
            // store holds no payment for the refused 1,000.00 or for this one.
            job.Phone.Run("type paymentAmountEditText 120.50");
            screen = job.Phone.Run("tap saveButton");
            Assert.Contains("https://speedpay.example/pay?participant=2101&amount=120.50", screen);
            Assert.DoesNotContain(job.Service.Store.PbPayments, p => p.Amount == 1000m || p.Amount == 120.50m);
        }

        [Fact]
        public void WithdrawalChecksDistributionTermsAmountAndBalance()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Withdrawal");
            // Plan index 1 needs the non-qualified disclaimer ticked, and method index 0 counts as
            // no method chosen.
            job.Phone.Run("pick spinnerPlanNames 1");
            job.Phone.Run("check cbNonQualifiedDisclaimer");
            job.Phone.Run("pick spinnerDistributionMethods 0");
            Assert.Contains("\"Please select a Distribution Method.\"", job.Phone.Run("tap btnSubmit"));
            job.Phone.Run("button neutral");
            job.Phone.Run("pick spinnerDistributionMethods 2");
            Assert.Contains("\"Please acknowledge the Terms & Conditions.\"", job.Phone.Run("tap btnSubmit"));
            job.Phone.Run("button neutral");
            // The checks run in the order method, terms, then amount. Both an empty field and a
            // lone decimal point fail as invalid amounts.
            job.Phone.Run("check cbTermsAndConditions");
            Assert.Contains("\"Please enter a valid amount.\"", job.Phone.Run("tap btnSubmit"));
            job.Phone.Run("button neutral");
            job.Phone.Run("type edtWithdrawalAmount .");
            Assert.Contains("\"Please enter a valid amount.\"", job.Phone.Run("tap btnSubmit"));
            job.Phone.Run("button neutral");
            // Plan 5001 holds 4250.00, so one cent more is refused, and the balance stays as it
            // was.
            job.Phone.Run("type edtWithdrawalAmount 4250.01");
            Assert.Contains("\"You do not have sufficient balance to make this Withdrawal.\"", job.Phone.Run("tap btnSubmit"));

            Assert.Equal(4250m, job.Service.Store.Plans.Single(p => p.ParticipantPlan_ID == 5001).DisbursableBalance);
        }

        [Fact]
        public void RepaymentChecksAmountAgainstBalanceDueSignatureInitialsAndAuthorization()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Alerts");
            // The fourth alert in the full list is the ineligible expense for claim 6006, which
            // has a balance due of 45.00. Its action opens the repayment form, where 45.01 is
            // refused because it is over that balance.
            job.Phone.Run("item AlertsRecyclerView 3");
            job.Phone.Run("tap btnAction");
            job.Phone.Run("type edtRepaymentAmount 45.01");
            Assert.Contains("\"Please enter a valid amount.\"", job.Phone.Run("tap btnSubmit"));
            job.Phone.Run("button neutral");
            job.Phone.Run("type edtRepaymentAmount 20");
            // A digit in the name fails the signature check, while an apostrophe in the retyped
            // name is accepted.
            job.Phone.Run("type edtName Jordan M1les");
            Assert.Contains("\"Please enter your full name as your signature.\"", job.Phone.Run("tap btnSubmit"));
            job.Phone.Run("button neutral");
            job.Phone.Run("type edtName Jordan O'Miles");
            // A dot makes the initials fail, while three letters pass, leaving only the
            // authorization box to refuse the request.
            job.Phone.Run("type edtInitials J.M");
            Assert.Contains("\"Please enter your initials (1 to 3 letters).\"", job.Phone.Run("tap btnSubmit"));
            job.Phone.Run("button neutral");
            job.Phone.Run("type edtInitials JOM");
            Assert.Contains("\"Please check the Authorization checkbox before submitting the payment request.\"", job.Phone.Run("tap btnSubmit"));

            // The claim still owes the full 45.00 because no repayment was sent.
            Assert.Equal(45m, job.Service.Store.Transactions.Single(t => t.ClaimNumber == 6006).BalanceDue);
        }

        [Fact]
        public void DepositChecksTheAmountAndShowsTheServiceRefusal()
        {
            using var job = new JobHarness();
            job.SignIn("jordan.miles", "Summer#2026");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_MakeDeposit");
            // Zero is refused under the Invalid Amount title. Then 1234567 has seven whole digits,
            // one more than the six allowed, and gets the longer message.
            job.Phone.Run("type edtEnterDepositAmount 0");
            Assert.Contains("dialog \"Invalid Amount\" \"Please enter a valid amount.\"", job.Phone.Run("tap btnSubmit"));
            job.Phone.Run("button neutral");
            job.Phone.Run("type edtEnterDepositAmount 1234567");
            Assert.Contains("\"Please enter a valid amount. You can enter up to 6 digits and 2 decimals. E.g. 123456.00\"", job.Phone.Run("tap btnSubmit"));
            job.Phone.Run("button neutral");

            // 100.5, with one decimal, passes the form. With year index 0 and the box set, the
            // confirming OK sends the request. The service refuses it over the tax year, and its
            // message is shown under Request Failed.
            job.Phone.Run("type edtEnterDepositAmount 100.5");
            job.Phone.Run("pick spinnerYear 0");
            job.Phone.Run("check checkBox");
            job.Phone.Run("tap btnSubmit");
            var screen = job.Phone.Run("tap btnOk");
            Assert.Contains("dialog \"Request Failed\" \"Deposits can only be made for tax year ", screen);
            // Plan 5001's balance is still 4250.00 after the refused deposit.
            Assert.Equal(4250m, job.Service.Store.Plans.Single(p => p.ParticipantPlan_ID == 5001).DisbursableBalance);
        }

        [Fact]
        public void BankAccountFormChecksBankRoutingAndAccountNumbers()
        {
            using var job = new JobHarness();
            job.SignIn("pat.billing", "Winter#2026");
            job.Phone.Run("menu");
            job.Phone.Run("menu nav_Profile");
            job.Phone.Run("tap lytBanking");
            job.Phone.Run("tap lytAddBank");
            // The bank form checks in this order: bank chosen, a typed bank name once list entry 1
            // is picked, routing number chosen, routing number valid, then account number valid.
            Assert.Contains("\"Please select a Bank\"", job.Phone.Run("tap btnSave"));
            job.Phone.Run("button neutral");
            job.Phone.Run("pick acTxtBankName 1");
            Assert.Contains("\"Please enter a valid Bank Name\"", job.Phone.Run("tap btnSave"));
            job.Phone.Run("button neutral");
            job.Phone.Run("type edtBankName Lakeside Community Bank");
            Assert.Contains("\"Please select a Routing Number\"", job.Phone.Run("tap btnSave"));
            job.Phone.Run("button neutral");
            job.Phone.Run("pick spinnerRoutingNumber 1");
            // Both routing numbers have nine digits and differ only in the last one, so the
            // refusal of the first is not about length.
            job.Phone.Run("type edtRoutingNumber 021000022");
            Assert.Contains("\"Please enter a valid Routing Number\"", job.Phone.Run("tap btnSave"));
            job.Phone.Run("button neutral");
            job.Phone.Run("type edtRoutingNumber 021000021");
            job.Phone.Run("type edtAccountNumber 987");
            Assert.Contains("\"Please enter a valid Account Number\"", job.Phone.Run("tap btnSave"));
            job.Phone.Run("button neutral");
            // The participant still has exactly one bank account, so none of the refused saves
            // added one.
            Assert.Single(job.Service.Store.BankAccounts, b => b.ParticipantID == 2101);

            job.Phone.Run("back");
            // Editing the existing account with a name that is not a list entry is refused with a
            // hint to use the Other entry. Account 4101 keeps its stored bank name.
            job.Phone.Run("tap imgEditBank1");
            job.Phone.Run("type acTxtBankName Lakeside Community Bank");
            var screen = job.Phone.Run("tap btnSave");
            Assert.Contains("\"You have entered a Bank Name that is not in the list. To add new Bank details, please type 'Other' and pick the 'Other' option from the dropdown.\"", screen);
            Assert.Equal("Metro Credit Union", job.Service.Store.BankAccounts.Single(b => b.UserBankID == 4101).BankName);
        }
    }
}
