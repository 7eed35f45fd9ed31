// Stand-in for the portal web service: UserRepository's calls (forgot password, security questions, new
// password, registration look-ups and registration, password rules).
namespace LantaZa.PortalService;

public static class UserRoutes
{
    public static void Map(WebApplication app, Store s)
    {
        // By e-mail: a temporary password is mailed (recorded in SentMails). By login name: the security questions.
        app.MapPost(P + "ForgotPassword", (HttpContext c) =>
        {
            var tpa = s.TpaByText(c.S("tpa"));
            var text = c.S("userNameOrEmailID")?.Trim();
            var user = s.Users.Find(u => u.LoginName != null && s.TpaOf(u) == tpa && (string.Equals(u.LoginName, text, StringComparison.OrdinalIgnoreCase)
                || string.Equals(u.EmailAddress, text, StringComparison.OrdinalIgnoreCase)));
            if (user == null || tpa == null) return null;
            var byMail = text.Contains('@');
            if (byMail)
            {
                user.TempPassword = "Temp" + Random.Shared.Next(100000, 999999) + "!";
                s.SentMails.Add($"To {user.EmailAddress}: your temporary {tpa.TpaName} password is {user.TempPassword}");
                Console.WriteLine("Mail sent: " + s.SentMails[^1]);   // so a person running the service by hand can read it
            }
            return new ForgotPasswordDTO { UserID = user.UserID, LoginName = user.LoginName, TpaID = tpa.TpaID, IsMailSent = true, IsSecurityQuestionRequired = !byMail };
        });

        app.MapPost(P + "SetNewPassword", (HttpContext c) =>
        {
            var user = s.UserByID(c.L("userID"));
            var password = s.Decrypt(c.Twice("password"));
            if (user?.LoginName == null || string.IsNullOrEmpty(password)) return false;
            user.Password = password;
            user.TempPassword = null;
            return true;
        });

        app.MapGet(P + "GetSecurityQuestions", () => s.SecurityQuestions);

        app.MapGet(P + "GetSecurityQuestionAnswer", (HttpContext c) => s.UserByID(c.L("userID")) is User u
            ? new SecurityQuestionAnswerDTO
            {
                Question1 = s.SecurityQuestions.Find(q => q.SecurityQuestionID == u.Question1ID)?.Question, Answer1 = u.Answer1,
                Question2 = s.SecurityQuestions.Find(q => q.SecurityQuestionID == u.Question2ID)?.Question, Answer2 = u.Answer2,
            }
            : null);

        app.MapGet(P + "IsLoginNameAlreadyExisting", (HttpContext c) =>
            s.Users.Any(u => string.Equals(u.LoginName, c.S("loginName")?.Trim(), StringComparison.OrdinalIgnoreCase)));

        app.MapGet(P + "GetEmployerDetails", (HttpContext c) =>
        {
            var code = c.S("employerID")?.Trim();
            var tpaID = c.L("tpaID");
            var employer = s.Employers.Find(e => (tpaID == 0 || e.TpaID == tpaID)
                && (string.Equals(e.Code, code, StringComparison.OrdinalIgnoreCase) || e.EmployerID.ToString() == code));
            return employer == null ? null : new EmployerDTO
            {
                EmployerID = employer.EmployerID, EmployerName = employer.EmployerName, PortalParticipantRegistrationTypeID = employer.PortalParticipantRegistrationTypeID,
            };
        });

        // One path, two calls: ProfileRepository passes userID, registration passes participantID and employerID.
        app.MapGet(P + "GetParticipantDetails", (HttpContext c) =>
        {
            if (c.S("userID") != null) return J(ProfileRoutes.Details(s, s.UserByID(c.L("userID"))));
            var code = c.S("participantID")?.Trim();
            var user = s.Users.Find(u => u.Relationship == null && u.LoginName == null && u.EmployerID == c.L("employerID")
                && (string.Equals(u.ParticipantCode, code, StringComparison.OrdinalIgnoreCase) || u.ParticipantID.ToString() == code));
            return J(user == null ? null : new ParticipantUserDTO { EncryptedUserID = s.Encrypt(user.UserID.ToString()), FullName = user.FullName });
        });

        app.MapPost(P + "SaveParticipantRegistraionDetails", (ParticipantRegistrationDTO r) =>
        {
            var user = long.TryParse(s.Decrypt(r.EncryptedUserID), out var userID) ? s.UserByID(userID) : null;
            if (user == null || user.LoginName != null || string.IsNullOrWhiteSpace(r.LoginName) || string.IsNullOrEmpty(r.Password)
                || s.Users.Any(u => string.Equals(u.LoginName, r.LoginName.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
            user.LoginName = r.LoginName.Trim();
            user.Password = s.Decrypt(r.Password);
            user.EmailAddress = r.Email;
            (user.Question1ID, user.Answer1, user.Question2ID, user.Answer2) = (r.FirstSecurityQuestionID, r.Answer1, r.SecondSecurityQuestionID, r.Answer2);
            (user.PassPhrase, user.AuthenticationImageID) = (r.PassPhrase, r.AuthenticationImageID);
            return true;
        });

        app.MapGet(P + "GetPasswordSetting", (HttpContext c) => s.Tpas.Find(t => t.TpaID == c.L("tpaID"))?.PasswordSetting);
    }
}
