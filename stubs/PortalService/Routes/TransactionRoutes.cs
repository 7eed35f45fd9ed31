// Stand-in for the portal web service: TransactionRepository's calls (transactions by dates, a plan's recent
// transactions, how a premium payment was applied). Premium payments show as "Premium Payment" rows.
namespace LantaZa.PortalService;

public static class TransactionRoutes
{
    public static IEnumerable<TransactionDetailDTO> Of(Store s, long participantID)
    {
        var asOn = Day(DateTime.Today);
        foreach (var t in s.Transactions.Where(t => t.ParticipantID == participantID))
        {
            t.AsOnDate = asOn;
            t.ServiceStartDate ??= t.ProcessedDate;   // the app dates (and sorts) a transaction by its service date; a deposit's is its own date
            yield return t;
        }
        foreach (var p in s.PbPayments.Where(p => p.ParticipantID == participantID))
        {
            yield return new TransactionDetailDTO
            {
                AsOnDate = asOn, ClaimNumber = p.PBPaymentID, ClaimDetailID = p.PBPaymentID, ProcessedDate = p.PaymentDate, TransactionAmount = p.Amount,
                ApprovedAmount = p.Breakdown.Sum(b => b.AmountApplied), PaymentMethod = p.PaymentMethod, TransactionType = "Premium Payment",
                TransactionStatus = p.Status, CheckNumber = p.CheckNumber,
            };
        }
    }

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetTransactions", (HttpContext c) =>
        {
            // no dates given: the last 365 days up to today, as the Transactions screen's first label says
            DateTime start = c.D("startDate") ?? DateTime.Today.AddDays(-365), end = c.D("endDate") ?? DateTime.Today;
            return Of(s, s.Part(c)?.ParticipantID ?? 0)
                .Where(t => (t.ProcessedDate ?? t.ServiceStartDate) is DateTime d && d.Date >= start.Date && d.Date <= end.Date)
                .OrderByDescending(t => t.ProcessedDate ?? t.ServiceStartDate).ToList();
        });

        app.MapGet(P + "GetPlanRecentTransactions", (HttpContext c) =>
            s.Transactions.Where(t => t.ParticipantPlanID == c.L("participantPlanID")).OrderByDescending(t => t.When()).Take(20)
                .Select(t => { t.AsOnDate = Day(DateTime.Today); t.ServiceStartDate ??= t.ProcessedDate; return (TransactionDetailDTO)t; }).ToList());

        app.MapGet(P + "GetPBPremiumPaymentBreakdown", (HttpContext c) =>
            s.PbPayments.Find(p => p.PBPaymentID == c.L("pbReceiptID") && p.ParticipantID == s.Part(c)?.ParticipantID)?.Breakdown ?? new());
    }
}
