// Stand-in for the portal web service: AccountRepository's calls (account details, benefits, expenses,
// HSA statements as PDFs, premium-billing coverage and events, the FSA Store sign-on link).
using System.Globalization;
using static LantaZa.Business.AppConstants.AppEnums;

namespace LantaZa.PortalService;

public static class AccountRoutes
{
    private static readonly string[] ExpenseTypes = { "Claim", "Debit Card" };

    private static string MonthName(int month) => CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month);

    /// <summary>An HSA statement for a period: the account's transactions in it, from the store.</summary>
    private static IResult Statement(Store s, HttpContext c, string title, DateTime from, DateTime to, bool contributions, bool distributions)
    {
        var plan = s.PlanByID(c.L("participantPlanID"));
        if (plan == null) return Results.NotFound();
        var owner = s.Participant(plan.ParticipantID);
        var rows = s.Transactions.Where(t => t.ParticipantPlanID == plan.ParticipantPlan_ID && t.When() is DateTime d && d.Date >= from && d.Date <= to
            && t.TransactionStatus is not ("Declined" or "Denied" or "Pending")).OrderBy(t => t.When()).ToList();
        var credits = rows.Where(t => t.TransactionType == "Contribution").Sum(t => t.TransactionAmount);
        var debits = rows.Where(t => t.TransactionType != "Contribution").Sum(t => t.ApprovedAmount > 0 ? t.ApprovedAmount : t.TransactionAmount);
        var lines = new List<string> { $"Account holder: {owner?.FullName}", $"Account: {plan.Name} ({plan.PlanCode}-{plan.ParticipantPlan_ID})", $"Period: {Day(from)} to {Day(to)}", "" };
        if (contributions && distributions) lines.AddRange(rows.Select(t => $"{Day(t.When())}  {t.TransactionType,-14} {t.ProviderName ?? t.PaymentMethod,-30} {Money(t.TransactionAmount),12}"));
        if (contributions) lines.Add($"Total contributions: {Money(credits)}");
        if (distributions) lines.Add($"Total distributions: {Money(debits)}");
        lines.Add($"Cash balance today: {Money(plan.DisbursableBalance)}   Invested today: {Money(s.Invested(plan.ParticipantPlan_ID))}");
        return Results.File(Pdf.Make(title, lines), "application/pdf");
    }

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetAccountDetails", (HttpContext c) =>
            s.Plans.Where(p => p.ParticipantID == s.Part(c)?.ParticipantID && p.ParticipantPlanStatusID == 1).Select(p =>
            {
                p.InvestmentBalance = s.Invested(p.ParticipantPlan_ID);
                p.InvestmentBalanceAsofDate = DateTime.Today;
                return (AccountDetailsDTO)p;
            }).ToList());

        app.MapGet(P + "GetAllBenefits", (HttpContext c) =>
            s.Plans.Where(p => p.ParticipantID == s.Part(c)?.ParticipantID).Select(p => new BenefitDTO
            {
                ParticipantPlanID = p.ParticipantPlan_ID, PlanName = p.Name, PlanID = p.PlanCode, PlanDescription = p.PlanDescription,
                PlanStructureID = p.PlanStructureID, PlanStartDate = p.StartDate, PlanEndDate = p.EndDate,
            }).ToList());

        // Claims and card swipes of a plan in a date range (the plan year when none is given).
        app.MapGet(P + "GetExpensesSummaryAndBreakdown", (HttpContext c) =>
        {
            var plan = s.PlanByID(c.L("participantPlanID"));
            if (plan == null) return null;
            DateTime from = (c.D("startDate") ?? plan.StartDate).Date, to = (c.D("endDate") ?? plan.EndDate ?? DateTime.Today).Date;
            var rows = s.Transactions.Where(t => t.ParticipantPlanID == plan.ParticipantPlan_ID && ExpenseTypes.Contains(t.TransactionType)
                && t.TransactionStatus != "Declined" && t.When() is DateTime d && d.Date >= from && d.Date <= to).ToList();
            var total = rows.Sum(t => t.TransactionAmount);
            var ineligible = rows.Where(t => t.IsIneligibleTxn || t.TransactionStatus == "Denied").Sum(t => t.TransactionAmount);
            var paid = rows.Sum(t => t.ApprovedAmount);
            return new ExpensesDTO
            {
                TotalExpenses = total, TotalIneligibleAmount = ineligible, TotalEligibleExpenses = total - ineligible, TotalPaidExpenses = paid,
                TotalUnpaidAmount = Math.Max(0, total - ineligible - paid),
                ExpensesBreakdownByService = rows.Where(t => t.ServiceCodeID > 0).GroupBy(t => t.ServiceCodeID).Select(g => new ExpensesBreakdownByServiceDTO
                {
                    ServiceCodeID = g.Key, ServiceCode = g.First().ServiceCode, ServiceCategory = g.First().ServiceCategory,
                    ServiceCategoryID = s.Services.Find(x => x.ServiceCodeID == g.Key)?.ServiceCategoryID ?? 0, Amount = g.Sum(t => t.TransactionAmount),
                }).ToList(),
                ExpensesBreakdownByClaimant = rows.GroupBy(t => t.Claimant).Select(g => new ExpensesBreakdownByClaimantDTO { Claimant = g.Key, Amount = g.Sum(t => t.TransactionAmount) }).ToList(),
            };
        });

        app.MapGet(P + "GetAvailableHSAStatementDetails", (HttpContext c) =>
            s.PlanByID(c.L("participantPlanID")) is Plan { PlanType: "HSA", IsAccountStatementsEnabled: true }
                ? new List<SelectListItemDTO>
                {
                    new() { Value = (long)AppHSAStatementType.Monthly, Text = "Monthly Statement" }, new() { Value = (long)AppHSAStatementType.Annual, Text = "Annual Statement" },
                    new() { Value = (long)AppHSAStatementType.Form1099, Text = "Form 1099-SA" }, new() { Value = (long)AppHSAStatementType.Form5498, Text = "Form 5498-SA" },
                    new() { Value = (long)AppHSAStatementType.Form8889, Text = "Form 8889" },
                }
                : new List<SelectListItemDTO>());

        // Monthly statements up to last month; the annual statement and tax forms for finished years.
        app.MapGet(P + "GetStatementAvailableYears", (HttpContext c) =>
        {
            var from = (c.D("planEffectiveDate") ?? s.PlanByID(c.L("participantPlanID"))?.PlanEffectiveDate ?? DateTime.Today).Year;
            var last = c.I("statementTypeID") == (int)AppHSAStatementType.Monthly ? DateTime.Today.AddMonths(-1).Year : DateTime.Today.Year - 1;
            return Enumerable.Range(from, Math.Max(0, last - from + 1)).Reverse().Select(y => y.ToString()).ToList();
        });

        app.MapGet(P + "GetStatementAvailableMonths", (HttpContext c) =>
        {
            var effective = c.D("planEffectiveDate") ?? DateTime.MinValue;
            var year = c.I("year");
            int first = year == effective.Year ? effective.Month : 1, last = year == DateTime.Today.Year ? DateTime.Today.Month - 1 : 12;
            return Enumerable.Range(first, Math.Max(0, last - first + 1)).Select(m => new SelectListItemDTO { Value = m, Text = MonthName(m) }).ToList();
        });

        app.MapGet(P + "GetHSAStatementDocument", (HttpContext c) =>
        {
            var from = new DateTime(c.I("year"), Math.Clamp(c.I("month"), 1, 12), 1);
            return Statement(s, c, $"HSA Monthly Statement - {MonthName(from.Month)} {from.Year}", from, from.AddMonths(1).AddDays(-1), true, true);
        });

        app.MapGet(P + "GetHSAAnnualStatementDocument", (HttpContext c) =>
            Statement(s, c, $"HSA Annual Statement - {c.I("year")}", new DateTime(c.I("year"), 1, 1), new DateTime(c.I("year"), 12, 31), true, true));

        app.MapGet(P + "GetHSATaxYearDocument", (HttpContext c) =>
        {
            var type = (AppHSAStatementType)c.I("statementTypeID");
            var (title, credits, debits) = type switch
            {
                AppHSAStatementType.Form5498 => ("Form 5498-SA", true, false),
                AppHSAStatementType.Form1099 => ("Form 1099-SA", false, true),
                _ => ("Form 8889", true, true),
            };
            return Statement(s, c, $"{title} - Tax Year {c.I("year")}", new DateTime(c.I("year"), 1, 1), new DateTime(c.I("year"), 12, 31), credits, debits);
        });

        app.MapGet(P + "GetFsaStoreSsoUrl", (HttpContext c) =>
        {
            var user = s.Users.Find(u => string.Equals(u.LoginName, c.S("loginName"), StringComparison.OrdinalIgnoreCase));
            if (user == null) return J(null);
            if (string.IsNullOrWhiteSpace(user.EmailAddress)) return J(s.Encrypt("Email Address Required"));
            var consent = s.Consents.Find(x => x.UserID == user.UserID && x.Status == "Active");
            if (consent != null) consent.DateLastSSO = DateTime.Now;
            return J(s.Encrypt($"{s.TpaOf(user).FsaStoreUrl}?email={Uri.EscapeDataString(user.EmailAddress)}&session={Guid.NewGuid():N}"));
        });
    }
}
