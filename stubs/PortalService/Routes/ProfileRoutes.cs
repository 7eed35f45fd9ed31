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
        // Names change where the employer lets them, the rest where demographics may be edited.
        app.MapPost(P + "SaveParticipantDetails", (SaveParticipantDetailsDTO x) =>
        {
            var user = s.UserByID(x.UserID);
            if (user == null) return false;
            var settings = s.EmployerOf(user).Settings;
            if (settings.IsParticipantNameEditable && !string.IsNullOrWhiteSpace(x.FirstName) && !string.IsNullOrWhiteSpace(x.LastName))
            {
                (user.FirstName, user.MiddleName, user.LastName) = (x.FirstName.Trim(), x.MiddleName?.Trim(), x.LastName.Trim());
                user.FullName = $"{user.FirstName} {user.LastName}";
            }
            if (settings.IsParticipantDemographicsEditable)
            {
                if (x.Address != null) user.Address = x.Address;
                (user.HomePhone, user.MobilePhone, user.WorkPhone, user.EmailAddress) = (x.HomePhone, x.MobilePhone, x.WorkPhone, x.EmailAddress);
            }
            if (x.ParticipantAlertSubscription != null) user.ParticipantAlertSubscription = x.ParticipantAlertSubscription;
            return true;
        });

        app.MapGet(P + "ValidateParticipant", (HttpContext c) => LoginRoutes.Matches(s.UserByID(c.L("userID")), s.Decrypt(c.Twice("password"))));

        app.MapGet(P + "GetUserConsentHistory", (HttpContext c) =>
            s.Consents.Where(x => x.UserID == c.L("userID")).OrderByDescending(x => x.CreatedDate).Select(x =>
            {
                if (x.Status == "Active" && x.ExpirationDate < DateTime.Today) (x.Status, x.DateExpired) = ("Expired", x.ExpirationDate);
                return (UserConsentDTO)x;
            }).ToList());

        app.MapPost(P + "RevokeFsaStoreUserConsent", (HttpContext c) =>
        {
            var consent = s.Consents.Find(x => x.UserID == c.L("userID") && x.Status == "Active");
            if (consent == null) return false;
            (consent.Status, consent.DateRevoked) = ("Revoked", DateTime.Now);
            return true;
        });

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
