// Stand-in for the portal web service: the in-memory store every answer is computed from.
// Load fills it from seed.json; the routes read and change these lists, so what the app saves shows later.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using LantaZa.Business.Utilities;

namespace LantaZa.PortalService;

public class Tpa : TpaDetailsDTO
{
    public string Code, Url, TextLinkColor, IconColor, PrivacyPolicy, FsaStoreUrl, AciSpeedPayUrl;
    public string StatementOfInvestmentPolicyLink, InvestmentDisclaimerLink, PrivacyPolicyLink;
    public long MobileCustomizableElementID;
    public ContactDetailsDTO Contact;
    public PasswordSettingDTO PasswordSetting;
}

public class Employer : EmployerDTO
{
    public string Code;
    public long TpaID;
    public bool IsCardPINEnabled, IsAllowOverrideParticipantReimbursementMethod;
    public decimal CardReplacementFee;
    public SettingsDTO Settings;
    public PBPaymentDetailsDTO PaymentDetails;
}

/// <summary>A participant (Relationship null) or one of the participant's dependents.</summary>
public class User : ParticipantBaseDTO
{
    public long UserID, ParticipantID, EmployerID, DependentID;
    public Guid UserGuid;
    public int Type, RelationshipID, Question1ID, Question2ID, AuthenticationImageID, ReimbursementMethodID;
    public string Relationship, ParticipantCode, LoginName, Password, TempPassword, Answer1, Answer2, PassPhrase;
    public string Status = "001";
}

public class Plan : AccountDetailsDTO
{
    public long ParticipantID;
    public string PlanCode, PlanDescription;
    public DateTime StartDate;
    public DateTime? EndDate;
    public bool IsFsaStoreLoginEnabled, IsWithdrawalAllowed, IsContributionAllowed;
    public List<int> Categories = new();
}

public class Txn : TransactionDetailDTO
{
    public long ParticipantID, ParticipantPlanID, ClaimantUserID;
    public int ServiceCategoryID, ServiceCodeID;
    public DateTime? When() => ProcessedDate ?? ServiceStartDate;
}

public class Alert : AlertDTO { public long ParticipantID; }

public class Card : CardDetailsDTO { public long UserID, ParticipantID; public string Pin; }

public class BankAccount : UserBankDetailDTO { public long ParticipantID; }

public class VaultClaim : ClaimsVaultClaimDTO { public long ParticipantID; }

public class Unfinished : UnfinishedClaimDTO { public long ParticipantID; }

public class StoredFile
{
    public long ClaimZipLineFileID, ParticipantID, ClaimDetailID;
    public string FileName;
    public Guid FileGUID;
    public byte[] Bytes;
}

public class Consent : UserConsentDTO { public long UserID; }

public class PbCoverage : PBCoverageDetailsDTO { public long ParticipantID; public decimal Premium; }

public class PbEvent : PBEventDTO { public long ParticipantID, PlanID; }

public class Document { public string DocumentID, Title, Text; }

public class PbPayment
{
    public long PBPaymentID, ParticipantID, UserBankID;
    public DateTime PaymentDate;
    public decimal Amount, ServiceFee;
    public string PaymentMethod, CheckNumber, Status;
    public List<PBPremiumPaymentBreakdownDTO> Breakdown = new();
}

public class Recurring
{
    public long PBRecurringPaymentScheduleID, ParticipantID, UserBankID;
    public DateTime DraftFirstPaymentOn;
    public List<DateTime> Skipped = new();
}

public class Election : PBOnlineElectionCoverageDTO { public long ParticipantID, PlanID; public string Status = "Open"; }

public class Fund { public int FundID, FundsinPlanID; public string FundName, Ticker, SecurityType; public decimal Price; }

public class FundShare { public int FundID; public double Percentage; public decimal Shares; }

public class Model { public int AllocationID; public string Description; public List<FundShare> Funds = new(); }

public class InvestmentAccount
{
    public long ParticipantPlanID;
    public int AllocationID, AllocationPercentage;
    public decimal InvestmentLimit;
    public bool RebalancePending;
    public string AccountNumber, Processor;
    public List<FundShare> CustomFunds = new(), Holdings = new();
}

public class Trade : TradeHistoryDTO { public long ParticipantPlanID; public DateTime Date; public int BatchID; }

/// <summary>A pending investment transaction; Moves and Cash are what cancelling it gives back.</summary>
public class PendingTxn : PendingInvestmentTransactionDTO
{
    public long ParticipantPlanID;
    public int SourceFundID;
    public decimal Cash;
    public List<FundShare> Moves = new();
}

public class Store
{
    public List<Tpa> Tpas = new();
    public List<Employer> Employers = new();
    public List<User> Users = new();
    public List<Plan> Plans = new();
    public List<Txn> Transactions = new();
    public List<Alert> Alerts = new();
    public List<Card> Cards = new();
    public List<BankAccount> BankAccounts = new();
    public List<BankDTO> Banks = new();
    public List<StateDTO> States = new();
    public List<SecurityQuestionDTO> SecurityQuestions = new();
    public List<ServiceDTO> Services = new();
    public List<VaultClaim> VaultClaims = new();
    public List<Unfinished> UnfinishedClaims = new();
    public List<StoredFile> Files = new();
    public List<Consent> Consents = new();
    public List<PbCoverage> PbCoverages = new();
    public List<PbEvent> PbEvents = new();
    public List<Document> Documents = new();
    public List<PbPayment> PbPayments = new();
    public List<Recurring> RecurringPayments = new();
    public List<Election> Elections = new();
    public List<Fund> Funds = new();
    public List<Model> Models = new();
    public List<InvestmentAccount> InvestmentAccounts = new();
    public List<Trade> Trades = new();
    public List<PendingTxn> PendingInvestments = new();

    // What the service only records.
    public List<string> SentMails = new(), DeviceRegistrations = new(), UsageAudits = new();
    public List<MobileExceptionLogDTO> ExceptionLogs = new();
    public Dictionary<string, long> Tokens = new();

    // Settings (appsettings.json).
    public string Salt, StoreUrl;
    public int MinimumAppVersion;

    private long lastID = 900000;

    public long NewID() => ++lastID;

    public static readonly JsonSerializerOptions SeedOptions = new()
    {
        IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true, Converters = { new SeedDate() },
    };

    public static Store Load(string seedPath, IConfiguration settings)
    {
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(seedPath), SeedOptions);
        store.Salt = settings["Salt"];
        store.StoreUrl = settings["StoreUrl"];
        store.MinimumAppVersion = int.Parse(settings["MinimumAppVersion"] ?? "0");
        store.Transactions.ForEach(store.Fill);
        store.Trades.ForEach(store.Fill);
        return store;
    }

    /// <summary>A copy of the properties and fields that two types share (a DTO out of a stored row).</summary>
    public static T Copy<T>(object source) =>
        JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(source, source.GetType(), SeedOptions), SeedOptions);

    /// <summary>Completes a transaction's display fields from its plan, claimant and service.</summary>
    public void Fill(Txn t)
    {
        var plan = Plans.Find(p => p.ParticipantPlan_ID == t.ParticipantPlanID);
        t.PlanType ??= plan?.PlanType;
        t.PlanName ??= plan?.Name;
        t.Claimant ??= UserByID(t.ClaimantUserID)?.FullName;
        var service = Services.Find(s => s.ServiceCodeID == t.ServiceCodeID);
        t.ServiceCategory ??= service?.CategoryType;
        t.ServiceCode ??= service?.Description;
        if (t.ClaimDetailID == 0) t.ClaimDetailID = t.ClaimNumber;
        if (t.ClaimProcessID == 0) t.ClaimProcessID = t.ClaimNumber;
    }

    public void Fill(Trade t)
    {
        var fund = Funds.Find(f => f.FundID == t.FundID);
        t.FundName ??= fund?.FundName;
        t.SecurityType ??= fund?.SecurityType;
        t.TradeTxnDate ??= Day(t.Date);
    }

    /// <summary>The market value of what a plan holds in funds.</summary>
    public decimal Invested(long participantPlanID) =>
        InvestmentAccounts.Find(a => a.ParticipantPlanID == participantPlanID)?.Holdings
            .Sum(h => Math.Round(h.Shares * (Funds.Find(f => f.FundID == h.FundID)?.Price ?? 0), 2)) ?? 0;

    public User UserByID(long userID) => Users.Find(u => u.UserID == userID);

    public User Participant(long participantID) => Users.Find(u => u.ParticipantID == participantID && u.Relationship == null);

    public Plan PlanByID(long participantPlanID) => Plans.Find(p => p.ParticipantPlan_ID == participantPlanID);

    public Employer EmployerOf(User user) => Employers.Find(e => e.EmployerID == user?.EmployerID) ?? Employers.FirstOrDefault();

    public Tpa TpaOf(User user) => Tpas.Find(t => t.TpaID == EmployerOf(user)?.TpaID) ?? Tpas.FirstOrDefault();

    public Tpa TpaByText(string text) => Tpas.Find(t => string.Equals(t.Code, text?.Trim(), StringComparison.OrdinalIgnoreCase)
        || string.Equals(t.Url, text?.Trim().Replace("https://", "").Replace("http://", "").TrimEnd('/'), StringComparison.OrdinalIgnoreCase));

    /// <summary>The user the bearer token of the request was issued to.</summary>
    public User Me(HttpContext c)
    {
        var header = c.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ") && Tokens.TryGetValue(header[7..].Trim(), out var id) ? UserByID(id) : null;
    }

    /// <summary>The participant a request is about: its participantID or userID, else the signed-in user.</summary>
    public User Part(HttpContext c)
    {
        if (c.L("participantID") is var pid && pid > 0) return Participant(pid);
        var user = c.L("userID") is var uid && uid > 0 ? UserByID(uid) : Me(c);
        return user == null ? null : Participant(user.ParticipantID);
    }

    public List<User> DependentsOf(long participantID) =>
        Users.Where(u => u.ParticipantID == participantID && u.Relationship != null).ToList();

    public List<BankAccount> BanksOf(long participantID) => BankAccounts.Where(b => b.ParticipantID == participantID).ToList();

    public string Encrypt(string text) => DataEncryptor.EncryptText(text, Salt);

    /// <summary>Decrypts what the app encrypted with the salt; text that is not encrypted comes back as it is.</summary>
    public string Decrypt(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        try { return DataEncryptor.DecryptText(text.Replace(' ', '+'), Salt); } catch (Exception) { return text; }
    }
}

/// <summary>Dates in the seed: "T", "T-30", "T+5" (days from today), "Y-01-31", "Y-1-06-15" (in this year or n years off), or ISO.
/// Also reads the app's JSON dates and writes every answer's dates without a zone, as the app sends them.</summary>
public class SeedDate : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
    {
        var text = reader.GetString();
        var today = DateTime.Today;
        if (text.StartsWith("T")) return today.AddDays(text.Length > 1 ? int.Parse(text[1..], CultureInfo.InvariantCulture) : 0);
        if (!text.StartsWith("Y")) return DateTime.Parse(text, CultureInfo.InvariantCulture);
        var parts = text[1..].Split('-', StringSplitOptions.RemoveEmptyEntries);
        var offset = parts.Length == 3 ? int.Parse(text[1..text.IndexOf('-', 2)], CultureInfo.InvariantCulture) : 0;
        return new DateTime(today.Year + offset, int.Parse(parts[^2]), int.Parse(parts[^1]));
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
}
