// Stand-in for the portal web service: InvestmentRepository's calls for an HSA's investments (models and funds,
// elections, cash invested, portfolio, rebalance, fund-to-fund transfers, liquidation to savings, trade history).
// Trades take effect on the holdings at once and stay listed as pending until cancelled, which undoes them.
namespace LantaZa.PortalService;

public static class InvestmentRoutes
{
    // The cash an HSA keeps before it can invest.
    private const decimal MinimumCash = 1000;

    private record Context(Plan Plan, InvestmentAccount Account, User Owner);

    private static Context Find(Store s, HttpContext c) => Find(s, c.L("participantPlanID"));

    private static Context Find(Store s, long planID) =>
        s.PlanByID(planID) is Plan p && s.InvestmentAccounts.Find(a => a.ParticipantPlanID == planID) is InvestmentAccount a ? new Context(p, a, s.Participant(p.ParticipantID)) : null;

    private static Fund FundOf(Store s, int fundID) => s.Funds.Find(f => f.FundID == fundID);

    private static decimal Value(Store s, FundShare h) => Math.Round(h.Shares * (FundOf(s, h.FundID)?.Price ?? 0), 2);

    private static List<FundShare> ModelFunds(Store s, InvestmentAccount a, int allocationID) =>
        s.Models.Find(m => m.AllocationID == allocationID) is Model m ? (m.Description == "Custom" ? a.CustomFunds : m.Funds) : new();

    private static string Now() => DateTime.Now.ToString("MM/dd/yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);

    private static PortfolioDetailsDTO Portfolio(Store s, FundShare h) => FundOf(s, h.FundID) is Fund f
        ? new PortfolioDetailsDTO { FundID = f.FundID, FundsinPlanID = f.FundsinPlanID, Fund = f.FundName, Ticker = f.Ticker, Share = h.Shares, MarketValue = Value(s, h) }
        : null;

    /// <summary>Moves shares of a fund (negative sells) and writes the trade; the move is kept so a cancel can undo it.</summary>
    private static void Trade(Store s, Context x, PendingTxn pending, int fundID, decimal dollars, string type, string text)
    {
        var fund = FundOf(s, fundID);
        var shares = Math.Round(dollars / fund.Price, 3);
        var holding = x.Account.Holdings.Find(h => h.FundID == fundID);
        if (holding == null) x.Account.Holdings.Add(holding = new FundShare { FundID = fundID });
        holding.Shares += shares;
        pending.Moves.Add(new FundShare { FundID = fundID, Shares = shares });
        var trade = new Trade
        {
            ParticipantPlanID = x.Plan.ParticipantPlan_ID, Date = DateTime.Today, BatchID = pending.BatchID ?? 0, ReferenceNumber = $"TR-{s.NewID()}", FundID = fundID,
            TransactionType = text, Transaction = type, DollarValue = Math.Abs(dollars), Shares = Math.Abs(shares), SharePrice = fund.Price, IsCash = type == "Sell", IsSave = true,
        };
        s.Fill(trade);
        s.Trades.Add(trade);
    }

    private static PendingTxn Pending(Store s, Context x, string type, decimal amount, decimal cash)
    {
        var pending = new PendingTxn { ParticipantPlanID = x.Plan.ParticipantPlan_ID, BatchID = (int)s.NewID(), TransactionDate = DateTime.Today, TransferType = type, Amount = amount, Cash = cash };
        s.PendingInvestments.Add(pending);
        x.Plan.DisbursableBalance -= cash;
        return pending;
    }

    private static FundDetailsDTO Details(Store s, Context x, Fund f, double current, double selected) => new()
    {
        FundID = f.FundID, FundsinPlanID = f.FundsinPlanID, FundName = f.FundName, Ticker = f.Ticker, SecurityType = f.SecurityType, CurrentPercentage = current, Percentage = selected,
        MarketValue = x.Account.Holdings.Find(h => h.FundID == f.FundID) is FundShare h ? Value(s, h) : 0,
    };

    private static List<Trade> Trades(Store s, HttpContext c)
    {
        var fund = c.I("fundsInPlanID");
        DateTime? from = c.D("startDate"), to = c.D("endDate");
        return s.Trades.Where(t => t.ParticipantPlanID == c.L("participantPlanID") && (fund <= 0 || s.Funds.Find(f => f.FundID == t.FundID)?.FundsinPlanID == fund)
            && (from == null || t.Date >= from.Value.Date) && (to == null || t.Date <= to.Value.Date)).OrderByDescending(t => t.Date).ToList();
    }

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetInvestmentDetails", (HttpContext c) =>
        {
            var x = Find(s, c);
            if (x == null) return null;
            var tpa = s.TpaOf(x.Owner);
            return new InvestmentDetailsDTO
            {
                InvestmentBalance = s.Invested(x.Plan.ParticipantPlan_ID), InvestmentBalanceAsofDate = DateTime.Today,
                InvestmentUpto = Math.Max(0, Math.Min(x.Account.InvestmentLimit, x.Plan.DisbursableBalance - MinimumCash)),
                InvestmentAllocationPercentage = x.Account.AllocationPercentage,
                InvestmentModels = s.Models.Select(m => new InvestmentModelDTO { AllocationID = m.AllocationID, Description = m.Description, IsCurrentModel = m.AllocationID == x.Account.AllocationID }).ToList(),
                PortfolioDetails = x.Account.Holdings.Where(h => h.Shares > 0).Select(h => Portfolio(s, h))
                    .Append(new PortfolioDetailsDTO { Fund = "Savings", Share = x.Plan.DisbursableBalance, MarketValue = x.Plan.DisbursableBalance, Ticker = "" }).ToList(),
                StatementOfInvestmentPolicyLink = tpa.StatementOfInvestmentPolicyLink, InvestmentDisclaimerLink = tpa.InvestmentDisclaimerLink, PrivacyPolicyLink = tpa.PrivacyPolicyLink,
            };
        });

        app.MapGet(P + "GetInvestmentModelFundDetails", (HttpContext c) =>
        {
            var x = Find(s, c);
            var ids = (c.S("allocationIDs") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(int.Parse);
            return x == null ? null : ids.SelectMany(id => ModelFunds(s, x.Account, id).Select(f => new FundDTO { AllocationID = id, FundName = FundOf(s, f.FundID)?.FundName, Percentage = f.Percentage })).ToList();
        });

        app.MapGet(P + "GetCurrentInvestmentModelFundDetails", (HttpContext c) =>
        {
            var x = Find(s, c);
            var id = c.I("currentAllocationID") is var i && i > 0 ? i : x?.Account.AllocationID ?? 0;
            return x == null ? null : ModelFunds(s, x.Account, id).Select(f => new FundDTO { AllocationID = id, FundName = FundOf(s, f.FundID)?.FundName, Percentage = f.Percentage }).ToList();
        });

        // Every fund of the current or the selected model (all funds for Custom), with both percentages.
        app.MapGet(P + "GetCurrentAndSelectedInvestmentModelFundDetails", (HttpContext c) =>
        {
            var x = Find(s, c);
            if (x == null) return null;
            var selectedID = c.I("selectedAllocationID");
            List<FundShare> current = ModelFunds(s, x.Account, x.Account.AllocationID), selected = ModelFunds(s, x.Account, selectedID);
            var custom = s.Models.Find(m => m.AllocationID == selectedID)?.Description == "Custom";
            return s.Funds.Where(f => custom || current.Concat(selected).Any(m => m.FundID == f.FundID))
                .Select(f => Details(s, x, f, current.Find(m => m.FundID == f.FundID)?.Percentage ?? 0, selected.Find(m => m.FundID == f.FundID)?.Percentage ?? 0)).ToList();
        });

        // A new model, contribution % and custom split; cash invested buys the model's funds now.
        app.MapPost(P + "SaveInvestmentDetails", (SaveInvestmentDetailsDTO d) =>
        {
            var x = Find(s, d.ParticipantPlanID);
            var model = s.Models.Find(m => m.AllocationID == d.InvestmentModelID);
            var upto = x == null ? 0 : Math.Min(x.Account.InvestmentLimit, x.Plan.DisbursableBalance - MinimumCash);
            var custom = d.FundDetails?.Where(f => f.Percentage > 0).Select(f => new FundShare { FundID = f.FundID > 0 ? f.FundID : s.Funds.Find(p => p.FundsinPlanID == f.FundsinPlanID)?.FundID ?? 0, Percentage = f.Percentage })
                .ToList();   // the app sends a fund's FundsinPlanID only
            if (x == null || model == null || d.InvestmentAllocationPercentage is < 0 or > 100 || d.Cash < 0 || (d.IsCashInvested && d.Cash > upto)
                || (model.Description == "Custom" && custom?.Count > 0 && Math.Abs(custom.Sum(f => f.Percentage) - 100) > 0.01))
            {
                return null;
            }
            x.Account.AllocationID = model.AllocationID;
            x.Account.AllocationPercentage = d.InvestmentAllocationPercentage;
            if (model.Description == "Custom" && custom?.Count > 0) x.Account.CustomFunds = custom;
            var cash = d.IsCashInvested ? d.Cash : 0;
            if (cash > 0)
            {
                var pending = Pending(s, x, "Investment", cash, cash);
                x.Account.InvestmentLimit -= cash;
                ModelFunds(s, x.Account, model.AllocationID).ForEach(f => Trade(s, x, pending, f.FundID, Math.Round(cash * (decimal)f.Percentage / 100, 2), "Buy", "Cash invested"));
            }
            return new SaveInvestmentDetailsResultDTO
            {
                AccountOwner = x.Owner?.FullName, AccountNumber = x.Account.AccountNumber, FutureContributionsAllocation = x.Account.AllocationPercentage.ToString(),
                CashAllocation = cash.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), InvestmentModel = model.Description, ConfirmationNumber = (int)s.NewID(), Processor = x.Account.Processor, ConfirmationDate = Now(),
            };
        });

        app.MapGet(P + "IsRebalancePortfolioRequestPresent", (HttpContext c) => Find(s, c)?.Account.RebalancePending == true);

        app.MapPost(P + "SaveRebalancePortfolio", (HttpContext c) =>
        {
            var x = Find(s, c);
            if (x == null || x.Account.RebalancePending) return null;
            x.Account.RebalancePending = true;
            var pending = Pending(s, x, "Rebalance", s.Invested(x.Plan.ParticipantPlan_ID), 0);
            return new SaveRebalancePortfolioResultDTO
            {
                AccountNumber = x.Account.AccountNumber, ConfirmationNumber = pending.BatchID ?? 0, Processor = x.Account.Processor, ConfirmationDate = Now(),
                CurrentInvestmentModel = s.Models.Find(m => m.AllocationID == x.Account.AllocationID)?.Description,
            };
        });

        app.MapPost(P + "CancelRebalancePortfolio", (HttpContext c) =>
        {
            var x = Find(s, c);
            if (x?.Account.RebalancePending != true) return false;
            x.Account.RebalancePending = false;
            s.PendingInvestments.RemoveAll(p => p.ParticipantPlanID == x.Plan.ParticipantPlan_ID && p.TransferType == "Rebalance");
            return true;
        });

        app.MapGet(P + "GetPendingInvestmentTransactions", (HttpContext c) =>
            s.PendingInvestments.Where(p => p.ParticipantPlanID == c.L("participantPlanID")).OrderByDescending(p => p.TransactionDate).Cast<PendingInvestmentTransactionDTO>().ToList());

        // Undoes what the pending transaction did to the holdings and the cash, and drops its trades.
        app.MapPost(P + "CancelPendingTransaction", (HttpContext c) =>
        {
            var x = Find(s, c);
            var type = c.S("transactionType");
            var pending = s.PendingInvestments.Find(p => p.ParticipantPlanID == x?.Plan.ParticipantPlan_ID && p.BatchID == c.I("batchId") && (type == null || p.TransferType == type));
            if (pending == null) return false;
            foreach (var move in pending.Moves) x.Account.Holdings.Find(h => h.FundID == move.FundID).Shares -= move.Shares;
            x.Account.Holdings.RemoveAll(h => h.Shares <= 0);
            x.Plan.DisbursableBalance += pending.Cash;
            if (pending.TransferType == "Investment") x.Account.InvestmentLimit += pending.Cash;
            if (pending.TransferType == "Rebalance") x.Account.RebalancePending = false;
            s.Trades.RemoveAll(t => t.BatchID == pending.BatchID);
            s.PendingInvestments.Remove(pending);
            return true;
        });

        app.MapGet(P + "GetInvestedFundDetails", (HttpContext c) =>
        {
            var x = Find(s, c);
            if (x == null) return null;
            var total = s.Invested(x.Plan.ParticipantPlan_ID);
            var model = ModelFunds(s, x.Account, x.Account.AllocationID);
            return x.Account.Holdings.Where(h => h.Shares > 0).Select(h => Details(s, x, FundOf(s, h.FundID), total == 0 ? 0 : (double)Math.Round(Value(s, h) / total * 100, 2),
                    model.Find(m => m.FundID == h.FundID)?.Percentage ?? 0))
                .Append(new FundDetailsDTO { FundName = "Savings", SecurityType = "Cash", Ticker = "", MarketValue = x.Plan.DisbursableBalance }).ToList();
        });

        app.MapGet(P + "CheckForExistingFundTransferRequest", (HttpContext c) =>
        {
            var fund = s.Funds.Find(f => f.FundsinPlanID == c.I("fundsInPlanID"));
            var busy = s.PendingInvestments.Any(p => p.ParticipantPlanID == c.L("participantPlanID") && p.TransferType == "Transfer" && p.SourceFundID == fund?.FundID);
            return J(busy ? $"A transfer out of {fund.FundName} is already pending. Cancel it or wait until it is done." : "");
        });

        // The funds a transfer can go to: every fund of the plan but the one it comes from.
        app.MapGet(P + "GetFullPortfolio", (HttpContext c) =>
        {
            var x = Find(s, c);
            return x == null ? null : s.Funds.Where(f => f.FundsinPlanID != c.I("fundsInPlanID"))
                .Select(f => Portfolio(s, x.Account.Holdings.Find(h => h.FundID == f.FundID) ?? new FundShare { FundID = f.FundID })).ToList();
        });

        // From one fund (dollars 'D' or percent 'P' of it) to others by percentage.
        app.MapPost(P + "SaveFundToFundTransfer", (SaveFundToFundTransferDTO d) =>
        {
            var x = Find(s, d.ParticipantPlanID);
            var source = s.Funds.Find(f => f.FundID == d.TransferFundID || (d.TransferFundID == 0 && f.FundsinPlanID == d.TransferredFundsinPlanID));
            var holding = x?.Account.Holdings.Find(h => h.FundID == source?.FundID);
            var worth = holding == null ? 0 : Value(s, holding);
            var amount = Math.Round(d.TransferType == 'P' ? worth * d.TransferredValue / 100 : d.TransferredValue, 2);
            var targets = d.FundDetails?.Where(f => f.Percentage > 0 && f.FundID != source?.FundID && FundOf(s, f.FundID) != null).ToList() ?? new();
            if (holding == null || amount <= 0 || amount > worth || targets.Count == 0 || Math.Abs(targets.Sum(f => f.Percentage) - 100) > 0.01
                || s.PendingInvestments.Any(p => p.ParticipantPlanID == d.ParticipantPlanID && p.TransferType == "Transfer" && p.SourceFundID == source.FundID))
            {
                return null;
            }
            var pending = Pending(s, x, "Transfer", amount, 0);
            pending.SourceFundID = source.FundID;
            Trade(s, x, pending, source.FundID, -amount, "Transfer Out", "Fund to fund transfer");
            targets.ForEach(f => Trade(s, x, pending, f.FundID, Math.Round(amount * (decimal)f.Percentage / 100, 2), "Transfer In", $"Transfer from {source.FundName}"));
            return new SaveFundToFundTransferResultDTO
            {
                DestinationFunds = targets.Select(f => new FundDTO { FundName = FundOf(s, f.FundID).FundName, Percentage = f.Percentage }).ToList(), AccountNumber = x.Account.AccountNumber,
                SourceFund = source.FundName, ConfirmationNumber = pending.BatchID.ToString(), ConfirmationDate = Now(), TransferType = d.TransferType, TransferredValue = d.TransferredValue,
            };
        });

        app.MapGet(P + "GetTradeHistoryPageDetails", (HttpContext c) =>
        {
            var x = Find(s, c);
            if (x == null) return null;
            var trades = s.Trades.Where(t => t.ParticipantPlanID == x.Plan.ParticipantPlan_ID).ToList();
            return new TradeHistoryPageDTO
            {
                StartDate = Day(trades.Count > 0 ? trades.Min(t => t.Date) : x.Plan.PlanEffectiveDate), EndDate = Day(DateTime.Today),
                TradeFunds = s.Funds.Select(f => new TradeFundDTO { FundsinPlanID = f.FundsinPlanID, FundName = f.FundName }).ToList(),
            };
        });

        app.MapGet(P + "GetTradeHistory", (HttpContext c) => Trades(s, c).Cast<TradeHistoryDTO>().ToList());

        app.MapGet(P + "GetTradeHistoryPDF", (HttpContext c) =>
        {
            var x = Find(s, c);
            var trades = Trades(s, c);
            if (x == null || trades.Count == 0) return Results.Bytes(Array.Empty<byte>(), "application/pdf");
            var lines = new List<string> { $"Account holder: {x.Owner?.FullName}", $"Account: {x.Account.AccountNumber}", $"Period: {c.S("startDate")} to {c.S("endDate")}", "" }
                .Concat(trades.Select(t => $"{t.TradeTxnDate}  {t.Transaction,-12} {t.FundName,-42} {t.Shares,10:0.000} sh @ {Money(t.SharePrice)} = {Money(t.DollarValue)}"));
            return Results.File(Pdf.Make("Detail Trade History", lines), "application/pdf");
        });

        app.MapGet(P + "GetLiquidateToSavingsDetails", (HttpContext c) =>
        {
            var x = Find(s, c);
            if (x == null) return null;
            var invested = s.Invested(x.Plan.ParticipantPlan_ID);
            return new LiquidateToSavingsDTO
            {
                ErrorMessage = x.Account.RebalancePending ? "A rebalance request is pending; liquidation is available once it is done." : invested == 0 ? "You have no investments to liquidate." : null,
                InvestmentBalance = invested, LiquidateToSavingsFunds = x.Account.Holdings.Where(h => h.Shares > 0).Select(h => Portfolio(s, h)).ToList(),
            };
        });

        // Sells every fund in proportion to its value; the HSA's cash grows by the amount.
        app.MapPost(P + "LiquidateToSavings", (HttpContext c) =>
        {
            var x = Find(s, c);
            var amount = Math.Round(c.M("liquidationAmount"), 2);
            var invested = x == null ? 0 : s.Invested(x.Plan.ParticipantPlan_ID);
            if (x == null || amount <= 0 || amount > invested || x.Account.RebalancePending) return null;
            var pending = Pending(s, x, "Liquidation", amount, -amount);
            var sold = x.Account.Holdings.Where(h => h.Shares > 0).ToList().Select(h => (h.FundID, Dollars: Math.Round(amount * Value(s, h) / invested, 2))).ToList();
            sold.ForEach(f => Trade(s, x, pending, f.FundID, -f.Dollars, "Sell", "Liquidation to savings"));
            return new LiquidateToSavingsConfirmationDTO
            {
                AccountOwner = x.Owner?.FullName, AccountNumber = x.Account.AccountNumber, LiquidationAmount = amount, InvestmentBalance = s.Invested(x.Plan.ParticipantPlan_ID),
                ConfirmationNumber = pending.BatchID.ToString(), Processor = x.Account.Processor, ConfirmationDate = Now(),
                LiquidateToSavingsFunds = sold.Select(f => new PortfolioDetailsDTO
                {
                    FundID = f.FundID, FundsinPlanID = FundOf(s, f.FundID).FundsinPlanID, Fund = FundOf(s, f.FundID).FundName, Ticker = FundOf(s, f.FundID).Ticker,
                    MarketValue = f.Dollars, Share = Math.Round(f.Dollars / FundOf(s, f.FundID).Price, 3),
                }).ToList(),
            };
        });

        app.MapPost(P + "GetLiquidateToSavingsConfirmationPDF", (LiquidateToSavingsConfirmationDTO d) =>
        {
            var lines = new List<string>
            {
                $"Account owner: {d.AccountOwner}", $"Account number: {d.AccountNumber}", $"Amount liquidated: {Money(d.LiquidationAmount)}",
                $"Investment balance after: {Money(d.InvestmentBalance)}", $"Confirmation number: {d.ConfirmationNumber}", $"Processor: {d.Processor}", $"Date: {d.ConfirmationDate}", "",
            };
            lines.AddRange((d.LiquidateToSavingsFunds ?? new List<PortfolioDetailsDTO>()).Select(f => $"{f.Fund} ({f.Ticker}): {Money(f.MarketValue ?? 0)}, {f.Share:0.000} shares"));
            return Results.File(Pdf.Make("Liquidate to Savings Confirmation", lines), "application/pdf");
        });

        app.MapGet(P + "GetFundFactsAndProspectusLink", (HttpContext c) =>
            J(FundOf(s, c.I("fundID")) is Fund f ? $"https://lantaza.portal.example/funds/{f.Ticker}/{Uri.EscapeDataString(c.S("documentType") ?? "factsheet")}.pdf" : null));
    }
}
