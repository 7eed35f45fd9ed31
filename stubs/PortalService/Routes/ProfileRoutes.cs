// Stand-in for the portal web service: ProfileRepository's calls (profile details and their change, password
// check, FSA Store consent and its history).
namespace LantaZa.PortalService;

public static class ProfileRoutes
{
    public static ParticipantDetailsDTO Details(Store s, User user)
    {
        if (user == null) return null;
        var details = Store.Copy<ParticipantDetailsDTO>(user);
        details.States = s.States;
        return details;
    }

    public static void Map(WebApplication app, Store s)
    {
        app.MapPost(P + "SaveFsaStoreUserConsent", (HttpContext c) =>
        {
            var user = s.Users.Find(u => string.Equals(u.LoginName, c.S("loginName"), StringComparison.OrdinalIgnoreCase));
            if (user == null) return false;
            if (!s.Consents.Any(x => x.UserID == user.UserID && x.Status == "Active"))
            {
                s.Consents.Add(new Consent
                {
                    UserID = user.UserID, UserConsentId = s.NewID(), ConsentType = "FSA Store data sharing", CreatedDate = DateTime.Now,
                    ExpirationDate = DateTime.Today.AddYears(1), Status = "Active",
                });
            }
            return true;
        });
    }
}
