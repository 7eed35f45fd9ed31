// Stand-in for the portal web service: ClaimRepository's calls (claim page details, destination plans, receipt
// files, snap claims, the claims vault, unfinished claims, withdrawals). A submitted claim becomes a pending
// "Claim" transaction of its plan, with its receipts.
namespace LantaZa.PortalService;

public static class ClaimRoutes
{
    public static List<ClaimantDTO> Claimants(Store s, long participantID) =>
        s.Users.Where(u => u.ParticipantID == participantID).OrderBy(u => u.Relationship != null)
            .Select(u => new ClaimantDTO { ClaimantUserID = u.UserID, FullName = u.FullName, DependentID = u.DependentID }).ToList();

    private static List<ClaimZipLineFileDTO> FilesOf(Store s, long claimDetailID) =>
        s.Files.Where(f => f.ClaimDetailID == claimDetailID)
            .Select(f => new ClaimZipLineFileDTO { ClaimZipLineFileID = f.ClaimZipLineFileID, FileName = f.FileName, FileGUID = f.FileGUID }).ToList();

    private static void Attach(Store s, IEnumerable<long> fileIDs, long claimDetailID) =>
        s.Files.Where(f => fileIDs?.Contains(f.ClaimZipLineFileID) == true).ToList().ForEach(f => f.ClaimDetailID = claimDetailID);

    /// <summary>A claim sent for reimbursement: a pending transaction of its plan. 0 when the plan is not the participant's.</summary>
    private static long Submit(Store s, long participantID, long planID, long claimantID, int codeID, DateTime start, DateTime end, decimal amount,
        int methodID, string provider, IEnumerable<long> fileIDs)
    {
        var plan = s.PlanByID(planID);
        if (plan == null || plan.ParticipantID != participantID || amount <= 0) return 0;
        var claim = new Txn
        {
            ClaimNumber = s.NewID(), ParticipantID = participantID, ParticipantPlanID = planID, ClaimantUserID = claimantID, ServiceCodeID = codeID,
            ServiceCategoryID = s.Services.Find(x => x.ServiceCodeID == codeID)?.ServiceCategoryID ?? 0, ServiceStartDate = start, ServiceEndDate = end,
            ProcessedDate = DateTime.Today, TransactionAmount = amount, TransactionType = "Claim", TransactionStatus = "Pending", ProviderName = provider,
            PaymentMethod = methodID == 2 ? "Direct Deposit" : "Check", IsQualified = true,
        };
        s.Fill(claim);
        s.Transactions.Add(claim);
        plan.PendingDebits += amount;
        Attach(s, fileIDs, claim.ClaimNumber);
        return claim.ClaimNumber;
    }

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetWithdrawalPageDetails", (HttpContext c) =>
        {
            var user = s.Part(c);
            if (user == null) return null;
            return new WithdrawalPageDetailsDTO
            {
                Plans = s.Plans.Where(p => p.ParticipantID == user.ParticipantID && p.IsWithdrawalAllowed && p.ParticipantPlanStatusID == 1).Select(p => new WithdrawalPlanDTO
                {
                    ParticipantPlanID = p.ParticipantPlan_ID, PlanCode = p.PlanCode, PlanName = p.Name, Balance = p.DisbursableBalance, IsDisplayNonQualifiedDisclaimer = p.PlanType == "HSA",
                    NonQualifiedDisclaimerText = p.PlanType == "HSA" ? "A non-qualified distribution is taxable income and, before age 65, carries an additional 20% tax." : null,
                }).ToList(),
                ReimbursementMethodID = s.BanksOf(user.ParticipantID).Count > 0 ? user.ReimbursementMethodID : 1,
                IsAllowOverrideParticipantReimbursementMethod = s.EmployerOf(user).IsAllowOverrideParticipantReimbursementMethod,
            };
        });

        // A withdrawal up to the plan's balance (direct deposit needs a bank account); the balance drops at once.
        app.MapPost(P + "SaveWithdrawalDetails", (SaveWithdrawalDetailsDTO x) =>
        {
            var plan = s.PlanByID(x.DestinationPlanID);
            if (plan == null || plan.ParticipantID != x.ParticipantID || !plan.IsWithdrawalAllowed || x.Amount <= 0 || x.Amount > plan.DisbursableBalance
                || (x.DistributionMethodID == 2 && s.BanksOf(x.ParticipantID).Count == 0))
            {
                return 0L;
            }
            plan.DisbursableBalance -= x.Amount;
            var withdrawal = new Txn
            {
                ClaimNumber = s.NewID(), ParticipantID = x.ParticipantID, ParticipantPlanID = plan.ParticipantPlan_ID, ClaimantUserID = s.Participant(x.ParticipantID).UserID,
                TransactionType = "Withdrawal", TransactionStatus = "Pending", ProcessedDate = DateTime.Today, TransactionAmount = x.Amount, ApprovedAmount = x.Amount,
                PaymentMethod = x.DistributionMethodID == 2 ? "Direct Deposit" : "Check", IsQualified = x.IsQualified,
            };
            s.Fill(withdrawal);
            s.Transactions.Add(withdrawal);
            return withdrawal.ClaimNumber;
        });

        app.MapGet(P + "GetSnapClaimPageDetails", (HttpContext c) =>
        {
            var user = s.Part(c);
            if (user == null) return null;
            return new SnapClaimPageDetailDTO
            {
                Claimants = Claimants(s, user.ParticipantID), ReimbursementMethodID = s.BanksOf(user.ParticipantID).Count > 0 ? user.ReimbursementMethodID : 1,
                IsAllowOverrideParticipantReimbursementMethod = s.EmployerOf(user).IsAllowOverrideParticipantReimbursementMethod, Services = s.Services,
            };
        });

        app.MapGet(P + "GetClaimants", (HttpContext c) => Claimants(s, s.Part(c)?.ParticipantID ?? 0));

        // The participant's active plans that cover the claimant, the service dates and the service category.
        app.MapGet(P + "GetDestinationPlans", (HttpContext c) =>
        {
            var user = s.Part(c);
            DateTime? start = c.D("startDate"), end = c.D("endDate") ?? start;
            long claimant = c.L("claimantUserID"), category = c.L("serviceCategoryID");
            return s.Plans.Where(p => p.ParticipantID == user?.ParticipantID && p.ParticipantPlanStatusID == 1 && (category == 0 || p.Categories.Contains((int)category))
                    && (claimant == user.UserID || claimant == 0 || p.LinkedDependents?.Any(d => d.UserID == claimant) == true)
                    && (start == null || p.StartDate.Date <= start.Value.Date) && (end == null || p.EndDate == null || end.Value.Date <= p.EndDate.Value.Date))
                .Select(p => new DestinationPlanDTO { PlanID = p.ParticipantPlan_ID, PlanName = p.Name, PlanType = p.PlanType, PlanStartDate = p.StartDate, PlanEndDate = p.EndDate })
                .ToList();
        });

        // A receipt for a transaction that asked for one: the request is met.
        app.MapPost(P + "UploadReceipt", (HttpContext c, ReceiptDTO receipt) =>
        {
            var claimID = c.L("claimDetailID");
            var user = s.Part(c);
            if (user == null || receipt?.ReceiptFile == null || receipt.ReceiptFile.Length == 0) return false;
            s.Files.Add(new StoredFile { ClaimZipLineFileID = s.NewID(), ParticipantID = user.ParticipantID, ClaimDetailID = claimID, FileName = receipt.ReceiptFileName, FileGUID = Guid.NewGuid(), Bytes = receipt.ReceiptFile });
            s.Transactions.Where(t => t.ClaimDetailID == claimID).ToList().ForEach(t => t.IsReceiptRequired = false);
            s.Alerts.Where(a => a.ClaimDetailID == claimID && a.AlertType == LantaZa.Business.AppConstants.AppEnums.MobileAlertType.RequestReceipt).ToList().ForEach(a => a.IsAcknowledged = true);
            return true;
        });

        app.MapPost(P + "UploadZipLineFile", (HttpContext c, ReceiptDTO receipt) =>
        {
            var user = s.Part(c);
            if (user == null || receipt?.ReceiptFile == null || receipt.ReceiptFile.Length == 0) return 0L;
            var file = new StoredFile { ClaimZipLineFileID = s.NewID(), ParticipantID = user.ParticipantID, FileName = receipt.ReceiptFileName, FileGUID = Guid.NewGuid(), Bytes = receipt.ReceiptFile };
            s.Files.Add(file);
            return file.ClaimZipLineFileID;
        });

        app.MapPost(P + "DeleteZipLineFiles", (List<long> ids) => s.Files.RemoveAll(f => ids?.Contains(f.ClaimZipLineFileID) == true) >= 0);

        app.MapGet(P + "GetUploadedReceiptFile", (HttpContext c) =>
            s.Files.Find(f => f.FileGUID.ToString() == c.S("documentID") || f.ClaimZipLineFileID.ToString() == c.S("documentID")) is StoredFile f
                ? Results.File(f.Bytes ?? Array.Empty<byte>(), f.FileName?.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) == true ? "application/pdf" : "application/octet-stream")
                : Results.NotFound());

        app.MapPost(P + "SaveSnapClaim", (SaveSnapClaimDTO x) =>
            Submit(s, x.ParticipantID, x.DestinationPlanID, x.ClaimantUserID, x.ServiceCodeID, x.ServiceStartDate, x.ServiceEndDate, x.Amount, x.ReimbursementMethodID, x.Provider, x.UploadedZipLineFileIDs));

        app.MapPost(P + "SaveClaimsVaultClaim", (SaveClaimsVaultClaimDTO x) =>
        {
            if (s.Participant(x.ParticipantID) == null || x.Amount <= 0) return 0L;
            var id = s.NewID();
            s.VaultClaims.Add(new VaultClaim
            {
                ClaimDetailID = id, ClaimProcessID = id, ParticipantID = x.ParticipantID, ClaimantUserID = x.ClaimantUserID, ServiceStartDate = x.ServiceStartDate,
                ServiceEndDate = x.ServiceEndDate, TotalClaimAmount = x.Amount, ReimbursementMethodID = s.Participant(x.ParticipantID).ReimbursementMethodID,
                ProviderDescription = x.ProviderDescription, ServiceDescription = x.ServiceDescription, Note = x.Note, ClaimReceivedDate = DateTime.Today,
            });
            Attach(s, x.UploadedZipLineFileIDs, id);
            return id;
        });

        app.MapGet(P + "GetClaimsVaultClaimDetails", (HttpContext c) =>
            s.VaultClaims.Where(v => v.ParticipantID == s.Part(c)?.ParticipantID).Select(v => { v.ClaimZipLineFiles = FilesOf(s, v.ClaimDetailID); return (ClaimsVaultClaimDTO)v; }).ToList());

        // A vault or unfinished claim (or a new one) sent for reimbursement; the draft leaves its list.
        app.MapPost(P + "SubmitClaimForReimbursement", (ReimburseClaimDTO x) =>
        {
            var participant = s.UserByID(x.UserID) is User u ? s.Participant(u.ParticipantID) : null;
            if (participant == null) return false;
            var fileIDs = s.Files.Where(f => x.ExistingClaimDetailID != 0 && f.ClaimDetailID == x.ExistingClaimDetailID).Select(f => f.ClaimZipLineFileID)
                .Concat(x.UploadedZipLineFileIDs ?? new()).ToList();
            var id = Submit(s, participant.ParticipantID, x.DestinationPlanID, x.ClaimantUserID, x.ServiceCodeID, x.ServiceStartDate, x.ServiceEndDate, x.Amount,
                x.ReimbursementMethodID, x.ProviderDescription, fileIDs);
            if (id == 0) return false;
            s.VaultClaims.RemoveAll(v => v.ClaimDetailID == x.ExistingClaimDetailID && v.ParticipantID == participant.ParticipantID);
            s.UnfinishedClaims.RemoveAll(v => v.ClaimDetailID == x.ExistingClaimDetailID && v.ParticipantID == participant.ParticipantID);
            return true;
        });

        app.MapPost(P + "DeleteClaim", (HttpContext c) =>
        {
            var id = c.L("claimDetailID");
            var found = s.VaultClaims.RemoveAll(v => v.ClaimDetailID == id) + s.UnfinishedClaims.RemoveAll(v => v.ClaimDetailID == id) > 0;
            if (found) s.Files.RemoveAll(f => f.ClaimDetailID == id);
            return found;
        });

        app.MapPost(P + "SaveUnfinishedClaim", (SaveUnfinishedClaimDTO x) =>
        {
            if (s.Participant(x.ParticipantID) == null) return 0L;
            var id = s.NewID();
            s.UnfinishedClaims.Add(new Unfinished
            {
                ClaimDetailID = id, ClaimProcessID = id, ParticipantID = x.ParticipantID, ClaimReceivedDate = DateTime.Today, ClaimantUserID = x.ClaimantUserID,
                Claimant = s.UserByID(x.ClaimantUserID)?.FullName, ServiceStartDate = x.ServiceStartDate, ServiceEndDate = x.ServiceEndDate,
                ServiceCategoryID = x.ServiceCategoryID, ServiceCodeID = x.ServiceCodeID, DestinationPlanID = x.DestinationPlanID, Amount = x.Amount,
                ClaimPaymentMethodID = x.ClaimPaymentMethodID, ProviderDescription = x.ProviderDescription, ServiceDescription = x.ServiceDescription, Note = x.Note,
            });
            Attach(s, x.UploadedZipLineFileIDs, id);
            return id;
        });

        app.MapGet(P + "GetUnfinishedClaimDetails", (HttpContext c) =>
            s.UnfinishedClaims.Where(v => v.ParticipantID == s.Part(c)?.ParticipantID).Select(v => { v.ClaimZipLineFiles = FilesOf(s, v.ClaimDetailID); return (UnfinishedClaimDTO)v; }).ToList());
    }
}
