// Stand-in for the portal web service: PaymentRepository's calls (premium payments and their fees, the card
// payment portal link, scheduled and recurring payments, repayment of an ineligible expense).
// A payment is applied to the coverages' amounts due at once; one dated later is also listed as scheduled.
namespace LantaZa.PortalService;

public static class PaymentRoutes
{
    private static string BankText(Store s, long userBankID) =>
        s.BankAccounts.Find(b => b.UserBankID == userBankID) is BankAccount b ? $"{b.BankName} XXXX{b.LastFour}" : "";

    /// <summary>The recurring draft dates still to come (monthly from the first draft), less the skipped ones.</summary>
    private static IEnumerable<DateTime> Drafts(Recurring r) =>
        Enumerable.Range(0, 24).Select(m => r.DraftFirstPaymentOn.Date.AddMonths(m)).Where(d => d >= DateTime.Today && !r.Skipped.Contains(d)).Take(3);

    public static void Map(WebApplication app, Store s)
    {
        app.MapPost(P + "SavePBPayment", (SavePBPaymentDTO x) =>
        {
            if (s.Participant(x.ParticipantID) == null || x.PaymentAmount <= 0 || !s.BanksOf(x.ParticipantID).Any(b => b.UserBankID == x.UserBankID)) return J(null);
            var payment = new PbPayment
            {
                PBPaymentID = s.NewID(), ParticipantID = x.ParticipantID, UserBankID = x.UserBankID, Amount = x.PaymentAmount, ServiceFee = x.FeeAmount,
                PaymentDate = x.AuthorizationDate.Date < DateTime.Today ? DateTime.Today : x.AuthorizationDate.Date, PaymentMethod = "ACH", CheckNumber = "",
            };
            payment.Status = payment.PaymentDate > DateTime.Today ? "Scheduled" : "Posted";
            var left = x.PaymentAmount;
            foreach (var coverage in s.PbCoverages.Where(c => c.ParticipantID == x.ParticipantID && c.CurrentAmountDue > 0).OrderBy(c => c.CurrentDueDate))
            {
                var applied = Math.Min(left, coverage.CurrentAmountDue);
                if (applied <= 0) break;
                coverage.CurrentAmountDue -= applied;
                left -= applied;
                payment.Breakdown.Add(new PBPremiumPaymentBreakdownDTO { CoverageName = coverage.PlanName, AmountApplied = applied });
            }
            s.PbPayments.Add(payment);
            return J($"{DateTime.Now:MM/dd/yyyy hh:mm tt}, confirmation number {payment.PBPaymentID}");
        });

        app.MapGet(P + "GetPBPaymentDetails", (HttpContext c) => s.Employers.Find(e => e.EmployerID == c.L("organizationID"))?.PaymentDetails);

        app.MapGet(P + "GetAciSpeedPaySsoUrl", (HttpContext c) =>
        {
            var user = s.Part(c);
            var amount = c.M("paymentAmount");
            return J(user == null || amount <= 0 ? null
                : s.Encrypt($"{s.TpaOf(user).AciSpeedPayUrl}?participant={user.ParticipantID}&amount={amount:0.00}&session={Guid.NewGuid():N}"));
        });

        app.MapGet(P + "GetScheduledPBPayments", (HttpContext c) =>
        {
            var participantID = s.Part(c)?.ParticipantID;
            var premium = s.PbCoverages.Where(x => x.ParticipantID == participantID).Sum(x => x.Premium);
            var fee = s.EmployerOf(s.Participant(participantID ?? 0))?.PaymentDetails?.ServiceFee ?? 0;
            var oneTime = s.PbPayments.Where(p => p.ParticipantID == participantID && p.Status == "Scheduled" && p.PaymentDate >= DateTime.Today)
                .Select(p => new ScheduledPBPaymentDTO
                {
                    PBPaymentID = p.PBPaymentID, PaymentDate = p.PaymentDate, PaymentAmount = p.Amount, ServiceFee = p.ServiceFee, TotalDraftAmount = p.Amount + p.ServiceFee,
                    PaymentMethod = "One-time ACH", BankAccount = BankText(s, p.UserBankID),
                });
            var recurring = s.RecurringPayments.Where(r => r.ParticipantID == participantID).SelectMany(r => Drafts(r).Select(d => new ScheduledPBPaymentDTO
            {
                PaymentDate = d, PaymentAmount = premium, ServiceFee = fee, TotalDraftAmount = premium + fee, PaymentMethod = "Recurring ACH", BankAccount = BankText(s, r.UserBankID),
            }));
            return oneTime.Concat(recurring).OrderBy(p => p.PaymentDate).ToList();
        });

        // A one-time payment (its amounts go back on the coverages), or one draft of the recurring schedule.
        app.MapPost(P + "CancelScheduledPBPayment", (HttpContext c) =>
        {
            var participantID = s.Part(c)?.ParticipantID;
            var id = c.L("pbPaymentID");
            if (id == 0)
            {
                var schedule = s.RecurringPayments.Find(r => r.ParticipantID == participantID);
                schedule?.Skipped.Add((c.D("paymentDate") ?? DateTime.MinValue).Date);
                return schedule != null;
            }
            var payment = s.PbPayments.Find(p => p.PBPaymentID == id && p.ParticipantID == participantID && p.Status == "Scheduled");
            if (payment == null) return false;
            foreach (var part in payment.Breakdown)
            {
                var coverage = s.PbCoverages.Find(x => x.ParticipantID == participantID && x.PlanName == part.CoverageName);
                if (coverage != null) coverage.CurrentAmountDue += part.AmountApplied;
            }
            s.PbPayments.Remove(payment);
            return true;
        });

        app.MapGet(P + "GetRecurringPBPaymentDetails", (HttpContext c) =>
        {
            var user = s.Part(c);
            if (user == null) return null;
            var schedule = s.RecurringPayments.Find(r => r.ParticipantID == user.ParticipantID);
            var coverages = s.PbCoverages.Where(x => x.ParticipantID == user.ParticipantID).ToList();
            var nextDue = coverages.Min(x => x.NextDueDate) ?? DateTime.Today.AddMonths(1);
            var details = s.EmployerOf(user).PaymentDetails;
            return new RecurringPBPaymentDTO
            {
                PBRecurringPaymentScheduleID = schedule?.PBRecurringPaymentScheduleID ?? 0,
                UserBankID = schedule?.UserBankID ?? s.BanksOf(user.ParticipantID).Find(b => b.IsDefault)?.UserBankID ?? 0,
                NextDueDate = schedule == null ? nextDue : Drafts(schedule).Cast<DateTime?>().FirstOrDefault(), TotalAmountDue = coverages.Sum(x => x.Premium),
                DraftFirstPaymentOn = schedule?.DraftFirstPaymentOn ?? nextDue, FeePayerID = details.FeePayerID, ServiceFee = details.ServiceFee,
            };
        });

        app.MapPost(P + "SaveRecurringPBPayment", (SaveRecurringPBPaymentDTO x) =>
        {
            if (s.Participant(x.ParticipantID) == null || !s.BanksOf(x.ParticipantID).Any(b => b.UserBankID == x.UserBankID)) return false;
            var schedule = s.RecurringPayments.Find(r => r.ParticipantID == x.ParticipantID);
            if (schedule == null) s.RecurringPayments.Add(schedule = new Recurring { PBRecurringPaymentScheduleID = s.NewID(), ParticipantID = x.ParticipantID });
            schedule.UserBankID = x.UserBankID;
            // Changing a schedule sends no first draft date (the app hides it then): the drafts stay on their days.
            if (x.DraftFirstPaymentOn != DateTime.MinValue) schedule.DraftFirstPaymentOn = x.DraftFirstPaymentOn.Date;
            return true;
        });

        app.MapPost(P + "CancelRecurringPBPayment", (HttpContext c) =>
            s.RecurringPayments.RemoveAll(r => r.PBRecurringPaymentScheduleID == c.L("pbRecurringPaymentScheduleID")) > 0);

        // Paying back an ineligible expense: its balance due drops and the plan gets the money back.
        app.MapPost(P + "SavePlanRepayment", (SavePlanRepaymentDTO x) =>
        {
            var participantID = s.UserByID(x.UserID)?.ParticipantID ?? 0;
            var txn = s.Transactions.Find(t => t.ClaimProcessID == x.ClaimProcessID && t.ParticipantID == participantID);
            if (txn == null || x.Amount <= 0 || x.Amount > txn.BalanceDue || !s.BanksOf(participantID).Any(b => b.UserBankID == x.UserBankID)) return null;
            txn.BalanceDue -= x.Amount;
            txn.IsIneligibleTxn = txn.BalanceDue > 0;
            if (txn.BalanceDue == 0) txn.TransactionStatus = "Repaid";
            foreach (var alert in s.Alerts.Where(a => a.ClaimProcessID == x.ClaimProcessID && a.ParticipantID == participantID))
            {
                alert.BalanceDue = txn.BalanceDue;
                alert.IsAcknowledged |= txn.BalanceDue == 0;
            }
            var plan = s.PlanByID(txn.ParticipantPlanID);
            if (plan != null) plan.DisbursableBalance += x.Amount;
            var repayment = new Txn
            {
                ClaimNumber = s.NewID(), ParticipantID = participantID, ParticipantPlanID = txn.ParticipantPlanID, ClaimantUserID = txn.ClaimantUserID,
                TransactionType = "Repayment", TransactionStatus = "Posted", ProcessedDate = DateTime.Today, TransactionAmount = x.Amount, ApprovedAmount = x.Amount,
                PaymentMethod = "ACH", ProviderName = txn.ProviderName,
            };
            s.Fill(repayment);
            s.Transactions.Add(repayment);
            return new SavePlanRepaymentResultDTO { PlanRepaymentID = repayment.ClaimNumber, ProcessedDate = Day(DateTime.Today) };
        });
    }
}
