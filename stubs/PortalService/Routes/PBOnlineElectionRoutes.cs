// Stand-in for the portal web service: PBOnlineElectionRepository's calls (coverages open for election, checking
// and saving an election). Saving closes the participant's open election: chosen coverages take the chosen tier
// (a new coverage is billed from next month), the others are waived.
namespace LantaZa.PortalService;

public static class PBOnlineElectionRoutes
{
    private static PBCoverageTierDTO Tier(PBOnlineElectionCoverageDTO x) =>
        x.PBCoverageTiers?.FirstOrDefault(t => t.IsSelectedForOnlineElection) ?? x.PBCoverageTiers?.FirstOrDefault(t => t.PBBenefitRateHeaderID == x.PBBenefitRateHeaderID);

    private static string Check(Store s, List<PBOnlineElectionCoverageDTO> coverages)
    {
        var chosen = (coverages ?? new()).Where(x => x.IsSelected).ToList();
        if (chosen.Count == 0) return "Please select a coverage to elect.";
        foreach (var x in chosen)
        {
            var open = s.Elections.Find(e => e.PBCoverageHeaderID == x.PBCoverageHeaderID && e.Status == "Open");
            var tier = Tier(x);
            if (open == null) return $"{x.BenefitName} is not open for election.";
            if (tier == null || !open.PBCoverageTiers.Any(t => t.PBBenefitRateHeaderID == tier.PBBenefitRateHeaderID)) return $"Please choose a coverage tier for {x.BenefitName}.";
            if (tier.TierName == "EE" && x.PBCoveredDependents?.Any(d => d.IsCovered) == true) return $"{x.BenefitName}: the {tier.TierDisplayName} tier covers no dependents.";
        }
        return "ok";
    }

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetPBOnlineElectionCoverages", (HttpContext c) =>
            s.Elections.Where(e => e.ParticipantID == s.Part(c)?.ParticipantID && e.Status == "Open").Cast<PBOnlineElectionCoverageDTO>().ToList());

        app.MapPost(P + "ValidatePBOnlineElection", (List<PBOnlineElectionCoverageDTO> coverages) => J(Check(s, coverages)));

        app.MapPost(P + "SavePBOnlineElection", (HttpContext c, List<PBOnlineElectionCoverageDTO> coverages) =>
        {
            var participantID = s.Part(c)?.ParticipantID ?? 0;
            if (Check(s, coverages) != "ok" || coverages.Any(x => s.Elections.Find(e => e.PBCoverageHeaderID == x.PBCoverageHeaderID)?.ParticipantID != participantID)) return null;
            var result = new SavePBOnlineElectionResultDTO { CompletionDate = DateTime.Now, ElectedCoverages = new List<ElectedCoverageDTO>() };
            foreach (var x in coverages.Where(x => x.IsSelected))
            {
                var election = s.Elections.Find(e => e.PBCoverageHeaderID == x.PBCoverageHeaderID);
                var tier = Tier(x);
                var covered = (x.PBCoveredDependents ?? new List<PBCoveredDependentDTO>()).Where(d => d.IsCovered).ToList();
                (election.Status, election.CurrentTierName, election.CurrentCost, election.PBBenefitRateHeaderID) = ("Elected", tier.TierDisplayName, tier.Premium, tier.PBBenefitRateHeaderID);
                election.PBCoveredDependents = x.PBCoveredDependents;
                var coverage = s.PbCoverages.Find(p => p.PlanID == election.PlanID && p.ParticipantID == participantID);
                if (coverage == null)
                {
                    var start = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
                    s.PbCoverages.Add(coverage = new PbCoverage
                    {
                        PlanID = election.PlanID, ParticipantID = participantID, PlanType = election.PlanType, PlanName = election.BenefitName, Status = "Active",
                        StartDate = start, ExpirationDate = start.AddYears(1).AddDays(-1), CurrentDueDate = start, CurrentAmountDue = tier.Premium,
                        NextDueDate = start.AddMonths(1), PaidThroughDate = start.AddDays(-1), BillingScheduleVerbiage = "Monthly premium, due on the first of each month",
                    });
                }
                (coverage.Tier_Level, coverage.Premium, coverage.NextAmountDue) = (tier.TierDisplayName, tier.Premium, tier.Premium);
                result.ElectedCoverages.Add(new ElectedCoverageDTO
                {
                    BenefitName = x.BenefitName, Tier = tier.TierDisplayName, Cost = tier.Premium + tier.TpaFee + tier.EmployerFee,
                    Dependents = covered.Count == 0 ? "None" : string.Join(", ", covered.Select(d => $"{d.FirstName} {d.LastName}")),
                });
            }
            s.Elections.Where(e => e.ParticipantID == participantID && e.Status == "Open").ToList().ForEach(e => e.Status = "Waived");
            return result;
        });
    }
}
