// Stand-in for the portal web service: LoginRepository's calls (version check, TPA look-up, the token and
// sign-in, the logo, device registration, usage audit, exception logs, privacy policy).
namespace LantaZa.PortalService;

public static class LoginRoutes
{
    // A blank 1x1 PNG: the TPA's logo.
    private static readonly byte[] Logo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII=");

    public static bool Matches(User user, string password) =>
        user != null && password != null && (password == user.Password || password == user.TempPassword);

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "CheckAppVersion", (HttpContext c) =>
            J(c.I("mobileAppVersion") >= s.MinimumAppVersion ? "OK" : s.StoreUrl));

        app.MapGet(P + "GetTpaDetails", (HttpContext c) => (TpaDetailsDTO)s.TpaByText(c.S("tpa")) ?? new TpaDetailsDTO());

        app.MapPost("/Token", async (HttpContext c) =>
        {
            var form = await c.Request.ReadFormAsync();
            var user = s.Users.Find(u => string.Equals(u.LoginName, form["username"], StringComparison.OrdinalIgnoreCase));
            long.TryParse(form["TPAID"], out var tpaID);
            if (form["grant_type"] != "password" || !Matches(user, form["password"]) || (tpaID != 0 && s.TpaOf(user).TpaID != tpaID))
            {
                return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
            }
            var token = Guid.NewGuid().ToString("N");
            s.Tokens[token] = user.UserID;
            return Results.Json(new { access_token = token, token_type = "bearer", expires_in = 1209599, userName = user.LoginName });
        });

        app.MapGet(P + "LoginUser", (HttpContext c) =>
        {
            var loginName = c.Twice("loginName");
            var password = s.Decrypt(c.Twice("password"));
            var user = s.Users.Find(u => string.Equals(u.LoginName, loginName, StringComparison.OrdinalIgnoreCase));
            if (!Matches(user, password)) return new LoginDetailsDTO { LoginStatusCode = "004" };
            if (user.Status != "001") return new LoginDetailsDTO { LoginStatusCode = user.Status };
            var employer = s.EmployerOf(user);
            var tpa = s.TpaOf(user);
            return new LoginDetailsDTO
            {
                UserID = user.UserID, ParticipantID = user.ParticipantID, UserGuid = user.UserGuid, LoginName = user.LoginName,
                FullName = user.FullName, OrganizationID = employer.EmployerID, OrganizationName = employer.EmployerName,
                EmployerID = employer.EmployerID, LoginStatusCode = "001", IsTempPassword = password == user.TempPassword,
                MobileAppParticpantType = user.Type, MobileCustomizableElementID = tpa.MobileCustomizableElementID,
                PageHeaderLogo = $"{c.Request.Scheme}://{c.Request.Host}/Images/Logo/{tpa.TpaID}.png",
                TextLinkColor = tpa.TextLinkColor, IconColor = tpa.IconColor,
            };
        });

        app.MapGet("/Images/Logo/{tpaID}.png", () => Results.Bytes(Logo, "image/png"));

        app.MapPost(P + "SaveMobileRegistrationDetails", (HttpContext c) =>
        {
            s.DeviceRegistrations.Add($"{c.S("registrationID")} user {c.L("userID")} device {c.I("mobileDeviceTypeID")} tpa {c.L("tpaOrganizationID")}");
            return J("OK");
        });

        app.MapPost(P + "SaveMobileUsageAuditingDetails", (HttpContext c) =>
        {
            s.UsageAudits.Add($"{DateTime.Now:s} user {c.L("userID")} {(c.B("isLoggedIn") == true ? "signed in" : "signed out")}");
            return J("OK");
        });

        app.MapGet(P + "GetPrivacyPolicy", (HttpContext c) => J((s.TpaOf(s.Me(c)) ?? s.Tpas[0]).PrivacyPolicy));

        app.MapPost(P + "SyncMobileExceptionLog", (List<MobileExceptionLogDTO> logs) =>
        {
            s.ExceptionLogs.AddRange(logs ?? new());
            return true;
        });
    }
}
