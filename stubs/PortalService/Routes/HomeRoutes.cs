// Stand-in for the portal web service: HomeRepository's calls (settings and feature flags, premium-billing
// summary, benefit summary), computed from the participant's rows in the store.
namespace LantaZa.PortalService;

public static class HomeRoutes
{
    public static PBSummaryDTO Summary(Store s, long participantID)
    {
        var coverages = s.PbCoverages.Where(x => x.ParticipantID == participantID).ToList();
        var last = s.PbPayments.Where(x => x.ParticipantID == participantID && x.Status == "Posted").MaxBy(x => x.PaymentDate);
        return new PBSummaryDTO
        {
            AsOnDate = Day(DateTime.Today),
            TotalBalanceDue = coverages.Sum(x => x.CurrentAmountDue),
            TotalBalanceDueDate = coverages.Where(x => x.CurrentAmountDue > 0).Min(x => x.CurrentDueDate) ?? DateTime.Today,
            LastPaymentAmount = last?.Amount ?? 0,
            LastPaymentRecievedDate = last?.PaymentDate ?? default,
            LastPaymentCheckNumber = last?.CheckNumber,
            HasGracedOutCoverageWithBalanceDue = coverages.Any(x => x.Status == "Graced Out" && x.CurrentAmountDue > 0),
            HasCoveragesToElect = s.Elections.Any(x => x.ParticipantID == participantID && x.Status == "Open"),
            PBPlans = coverages.Select(x => new PBPlanDTO { PlanID = x.PlanID, PlanName = x.PlanName, Balance = x.CurrentAmountDue }).ToList(),
        };
    }

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetSettings", (HttpContext c) =>
        {
            var user = s.Part(c);
            if (user == null) return null;
            var settings = Store.Copy<SettingsDTO>(s.EmployerOf(user).Settings);
            settings.UserBankDetails = s.BanksOf(user.ParticipantID).Cast<UserBankDetailDTO>().ToList();
            settings.IsUnAcknowledgedAlertsPresent = s.Alerts.Any(a => a.ParticipantID == user.ParticipantID && !a.IsAcknowledged);
            settings.PBRecurringPaymentScheduleID = s.RecurringPayments.Find(r => r.ParticipantID == user.ParticipantID)?.PBRecurringPaymentScheduleID ?? 0;
            return settings;
        });

        app.MapGet(P + "GetPBSummary", (HttpContext c) => s.Part(c) is User user ? Summary(s, user.ParticipantID) : null);

        app.MapGet(P + "GetBenefitSummary", (HttpContext c) =>
        {
            var user = s.Part(c);
            return s.Plans.Where(p => p.ParticipantID == user?.ParticipantID && p.ParticipantPlanStatusID == 1).Select(p => new PlanDTO
            {
                PlanID = p.ParticipantPlan_ID, PlanName = p.Name, PlanType = p.PlanType, Balance = p.DisbursableBalance,
                PlanStructureID = p.PlanStructureID, StartDate = p.StartDate, EndDate = p.EndDate ?? default,
                EffectiveDate = p.PlanEffectiveDate, IsFsaStoreLoginEnabled = p.IsFsaStoreLoginEnabled,
            }).ToList();
        });
    }
}
