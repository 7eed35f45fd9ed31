// Stand-in for the portal web service: BankRepository's calls (banks with routing numbers, the participant's
// bank accounts added and changed; GetSettings lists them).
namespace LantaZa.PortalService;

public static class BankRoutes
{
    /// <summary>Copies the form onto the account; false when the numbers cannot be a US bank account.</summary>
    private static bool Apply(Store s, BankAccount account, SaveUserBankDetailDTO x)
    {
        var number = x.AccountNumber?.Trim() ?? "";
        if (x.RoutingNo?.Trim().Length != 9 || !x.RoutingNo.Trim().All(char.IsDigit) || number.Length < 4 || number.Length > 17) return false;
        var bank = s.Banks.Find(b => b.BankID == x.BankID);
        account.BankID = bank?.BankID;
        account.BankName = bank?.BankName ?? x.BankName?.Trim();
        account.RoutingNo = x.RoutingNo.Trim();
        account.AccountNumber = number;
        account.LastFour = number[^4..];
        account.BankAccountTypeID = x.BankAccountTypeID;
        account.IsOptInTPAInitiatedPBAutoDraft = x.IsOptInTPAInitiatedPBAutoDraft;
        var others = s.BanksOf(account.ParticipantID).Where(b => b != account).ToList();
        account.IsDefault = x.IsDefault || !others.Any(b => b.IsDefault);
        if (x.IsDefault) others.ForEach(b => b.IsDefault = false);
        return true;
    }

    private static long ParticipantOf(Store s, SaveUserBankDetailDTO x) =>
        s.Participant(x.ParticipantID)?.ParticipantID ?? s.UserByID(x.UserID)?.ParticipantID ?? 0;

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetBanks", () => s.Banks);

        app.MapPost(P + "AddBankDetails", (SaveUserBankDetailDTO x) =>
        {
            var account = new BankAccount { UserBankID = s.NewID(), ParticipantID = ParticipantOf(s, x) };
            if (account.ParticipantID == 0 || !Apply(s, account, x)) return 0L;
            s.BankAccounts.Add(account);
            return account.UserBankID;
        });

        app.MapPost(P + "UpdateBankDetails", (SaveUserBankDetailDTO x) =>
            s.BankAccounts.Find(b => b.UserBankID == x.UserBankID && b.ParticipantID == ParticipantOf(s, x)) is BankAccount account && Apply(s, account, x));
    }
}
