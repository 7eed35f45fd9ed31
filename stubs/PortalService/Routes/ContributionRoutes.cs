// Stand-in for the portal web service: ContributionRepository's calls (plans open to the participant's own
// deposits, and a deposit from a bank account, which the plan's balance and transactions then show).
namespace LantaZa.PortalService;

public static class ContributionRoutes
{
    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetParticipantInitiatedContributionPlans", (HttpContext c) =>
            s.Plans.Where(p => p.ParticipantID == s.Part(c)?.ParticipantID && p.IsContributionAllowed && p.ParticipantPlanStatusID == 1)
                .Select(p => new ParticipantInitiatedContributionPlanDTO
                {
                    ParticipantPlanID = p.ParticipantPlan_ID, PlanCode = p.PlanCode, PlanName = p.Name, Balance = p.DisbursableBalance, PlanStartDate = p.StartDate, PlanEndDate = p.EndDate,
                }).ToList());

        app.MapPost(P + "SaveParticipantInitiatedContribution", (SaveParticipantInitiatedContributionDTO x) =>
        {
            var plan = s.PlanByID(x.ParticipantPlanID);
            if (plan == null || !plan.IsContributionAllowed) return J("This plan does not take deposits.");
            if (!s.BanksOf(plan.ParticipantID).Any(b => b.UserBankID == x.UserBankID)) return J("Please choose one of your bank accounts.");
            if (x.Amount <= 0) return J("Please enter a valid amount.");
            if (x.TaxYear != DateTime.Today.Year && x.TaxYear != DateTime.Today.Year - 1) return J($"Deposits can only be made for tax year {DateTime.Today.Year - 1} or {DateTime.Today.Year}.");
            plan.DisbursableBalance += x.Amount;
            if (x.TaxYear == DateTime.Today.Year) plan.ContributionsToDate += x.Amount;
            var deposit = new Txn
            {
                ClaimNumber = s.NewID(), ParticipantID = plan.ParticipantID, ParticipantPlanID = plan.ParticipantPlan_ID, ClaimantUserID = s.Participant(plan.ParticipantID).UserID,
                TransactionType = "Contribution", TransactionStatus = "Posted", ProcessedDate = DateTime.Today, TransactionAmount = x.Amount, ApprovedAmount = x.Amount,
                PaymentMethod = x.TaxTreatmentFundingMethodID == 6 ? "Return of distribution made in error" : $"Bank deposit, tax year {x.TaxYear}",
            };
            s.Fill(deposit);
            s.Transactions.Add(deposit);
            return J("OK");
        });
    }
}
