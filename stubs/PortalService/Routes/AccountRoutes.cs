// Stand-in for the portal web service: AccountRepository's calls (account details, benefits, expenses,
// HSA statements as PDFs, premium-billing coverage and events, the FSA Store sign-on link).
namespace LantaZa.PortalService;

public static class AccountRoutes
{
    public static void Map(WebApplication app, Store s)
    {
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
