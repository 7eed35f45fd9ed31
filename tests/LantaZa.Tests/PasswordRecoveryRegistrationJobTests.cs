/*
 * Runs the login page's side flows on the simulated phone: password recovery by mail or by
 * security questions, the reset that follows, the three registration steps, and the privacy
 * policy. Tests chain commands through Do and check the dumped screen, then the portal service
 * store for what was sent, saved or left unchanged. Fields keep their text after a dialog is
 * dismissed, so the table-driven tests add one correction per step. The message at each step shows
 * which check the screen applies next.
 */
using System.Linq;
using System.Text.RegularExpressions;
using LantaZa.Device;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>Password recovery, registration and the privacy policy, from the app's start.</summary>
    [Collection("Device")]
    public class PasswordRecoveryRegistrationJobTests
    {
        /// <summary>
        /// Runs the commands in order and returns only the last screen. With no commands it returns
        /// null.
        /// </summary>
        static string Do(Phone phone, params string[] commands)
        {
            string screen = null;
            foreach (var command in commands) screen = phone.Run(command);
            return screen;
        }

        [Fact]
        public void ForgotPasswordByMailSendsATemporaryPasswordThatLeadsToANewOne()
        {
            using var job = new JobHarness();
            job.Phone.Start();
            // Giving an email address instead of a login name sends a mail and skips the security
            // questions, unlike the next test.
            var screen = Do(job.Phone, "tap forgotPasswordTextview", "type txtUsername jordan.miles@example.com", "type txtTpaId LANTAZA", "tap btnResetPassword");
            Assert.Contains("dialog \"Email Sent\" \"A temporary password has been sent to the email address supplied.\"", screen);
            var mail = Assert.Single(job.Service.Store.SentMails);
            // The temporary password is the last run of non-space characters at the end of the
            // single mail. Signing in with it leads to ResetPasswordActivity rather than Home.
            var temporary = Regex.Match(mail, @"password is (\S+)$").Groups[1].Value;

            Assert.StartsWith("LoginActivity", job.Phone.Run("button neutral"));
            screen = Do(job.Phone, "type fieldOne jordan.miles", "type fieldTwo " + temporary, "type fieldThree LANTAZA", "tap signInLyt");
            Assert.StartsWith("ResetPasswordActivity", screen);
            Assert.Contains("TextView txtQuestion \"What was the name of your first pet?\"", screen);

            // The new password is typed twice along with the answer to the shown question. Success
            // writes it to user 1001, and the sign-in below proves the new password works.
            screen = Do(job.Phone, "type edtEnterPassword Maple#2027", "type edtConfirmPassword Maple#2027", "type edtAnswer Rex", "tap btnSave");
            Assert.Contains("dialog \"Success\" \"Password changed successfully\"", screen);
            Assert.Equal("Maple#2027", job.Service.Store.UserByID(1001).Password);
            Assert.StartsWith("HomeActivity", job.SignIn("jordan.miles", "Maple#2027"));
        }

        [Fact]
        public void ForgotPasswordByLoginNameAsksTheQuestionsThenTheNewPasswordSignsIn()
        {
            using var job = new JobHarness();
            job.Phone.Start();
            // Here the TPA is given in its URL form rather than its ID. A login name leads to two
            // security questions, and no mail is sent.
            var screen = Do(job.Phone, "tap forgotPasswordTextview", "type txtUsername pat.billing", "type txtTpaId lantaza.portal.example", "tap btnResetPassword");
            Assert.StartsWith("SecurityQuestionActivity", screen);
            Assert.Contains("TextView txtQuestion2 \"In what city were you born?\"", screen);
            Assert.Empty(job.Service.Store.SentMails);

            screen = Do(job.Phone, "type txtAnswer1 Rex", "type txtAnswer2 Boston", "tap btnSubmit");
            Assert.StartsWith("ResetPasswordActivity", screen);
            // After the success dialog, 'button neutral' returns to the login page instead of
            // signing in.
            screen = Do(job.Phone, "type edtEnterPassword Spring#2027", "type edtConfirmPassword Spring#2027", "type edtAnswer Rex", "tap btnSave", "button neutral");
            Assert.StartsWith("LoginActivity", screen);

            // The old password must now fail. After that dialog only the password is retyped,
            // because the name and TPA fields keep their text.
            screen = Do(job.Phone, "type fieldOne pat.billing", "type fieldTwo Winter#2026", "type fieldThree LANTAZA", "tap signInLyt");
            Assert.Contains("dialog \"Login\" \"Invalid credentials, please try again.\"", screen);
            screen = Do(job.Phone, "button neutral", "type fieldTwo Spring#2027", "tap signInLyt");
            Assert.StartsWith("HomeActivity", screen);
        }

        [Fact]
        public void RegistrationInThreeStepsThenTheNewLoginSignsIn()
        {
            using var job = new JobHarness();
            job.Phone.Start();
            // Step one looks up the employer and participant names as the codes are typed, before
            // Next is tapped.
            var screen = Do(job.Phone, "tap registerTextview", "type edtTpaCode LANTAZA", "type edtEmail casey.newman@example.com",
                "type edtConfirmEmail casey.newman@example.com", "type edtErCode ACME", "type edtParticipantId P2201", "type edtLoginId casey.newman");
            Assert.Contains("TextView txtErName \"Acme Manufacturing\"", screen);
            Assert.Contains("TextView txtParticipantName \"Casey Newman\"", screen);

            screen = job.Phone.Run("tap buttonNext");
            Assert.StartsWith("RegistrationStepTwoActivity", screen);
            // Moving to step two confirms the login ID is free and loads nine authentication
            // images.
            Assert.Contains("toast \"Login ID is available!\"", screen);
            Assert.Contains("RecyclerView authImageList 9 rows", screen);

            // Spinner position 2 is stored as question ID 3 and image row 1 as image ID 2
            // (auth_camera), as the assertions below show.
            screen = Do(job.Phone, "pick questionTwoSpinner 2", "type answerOneEditField Whiskers", "type answerTwoEditField Hughes",
                "item authImageList 1", "type passPhraseTextField Blue skies ahead", "type passwordTextField Autumn#2027",
                "type confirmPasswordTextField Autumn#2027", "tap NextButton");
            Assert.StartsWith("RegistrationConfirmationActivity", screen);
            Assert.Contains("TextView txtQuestionTwo \"What is your mother's maiden name?\"", screen);
            Assert.Contains("ImageView imgAuthImage (auth_camera)", screen);

            screen = job.Phone.Run("tap btnConfirm");
            Assert.Contains("dialog \"Success\" \"Your registration is complete.", screen);
            // User 1201 exists before registration with no login name, as the step one test
            // checks. Confirming fills in the login, password, second question, answer and image.
            var casey = job.Service.Store.UserByID(1201);
            Assert.Equal(("casey.newman", "Autumn#2027", 3, "Hughes", 2), (casey.LoginName, casey.Password, casey.Question2ID, casey.Answer2, casey.AuthenticationImageID));

            // Dismissing the success dialog signs the new user in directly. The logout and fresh
            // sign-in then prove the saved credentials work.
            screen = job.Phone.Run("button neutral");
            Assert.StartsWith("HomeActivity", screen);
            Assert.Contains("TextView txt_planname \"Health Reimbursement Arrangement\"", screen);
            Do(job.Phone, "menu", "menu nav_Logout");
            screen = Do(job.Phone, "type fieldOne casey.newman", "type fieldTwo Autumn#2027", "type fieldThree LANTAZA", "tap signInLyt");
            Assert.StartsWith("HomeActivity", screen);
        }

        [Fact]
        public void PrivacyPolicyReadsFromTheLoginPageAndFromTheDrawer()
        {
            using var job = new JobHarness();
            job.Phone.Start();
            var screen = job.Phone.Run("tap privacyPolicyTextview");
            Assert.StartsWith("PrivacyPolicyActivity", screen);
            Assert.Contains("WebView webviewPrivacyPolicyContent \"LantaZa Benefits Privacy Policy", screen);
            // Opening the menu on the policy page, when not signed in, leads back to
            // LoginActivity.
            Assert.StartsWith("LoginActivity", job.Phone.Run("menu"));

            job.SignIn("jordan.miles", "Summer#2026");
            Do(job.Phone, "menu");
            screen = job.Phone.Run("menu nav_PrivacyPolicy");
            Assert.StartsWith("PrivacyPolicyActivity", screen);
            Assert.Contains("WebView webviewPrivacyPolicyContent \"LantaZa Benefits Privacy Policy", screen);
            // When the policy is opened from the drawer, 'back' returns to Home.
            Assert.StartsWith("HomeActivity", job.Phone.Run("back"));
        }

        [Fact]
        public void ForgotPasswordAndSecurityQuestionsRefuseEmptyFieldsUnknownUsersAndWrongAnswers()
        {
            using var job = new JobHarness();
            job.Phone.Start();
            // With the TPA left empty, the dialog appears before any user is looked up.
            var screen = Do(job.Phone, "tap forgotPasswordTextview", "type txtUsername jordan.miles", "tap btnResetPassword");
            Assert.Contains("dialog \"LantaZa\" \"Enter your TPA ID/URL and your Email/Username.\"", screen);
            screen = Do(job.Phone, "button neutral", "type txtTpaId LANTAZA", "type txtUsername nobody@example.com", "tap btnResetPassword");
            Assert.Contains("dialog \"LantaZa\" \"TPA ID or Username/Email does not exist.\"", screen);

            // The login name reaches the question screen, and an empty second answer is reported
            // first. The lowercase 'boston' below is refused where 'Boston' is accepted in other
            // tests, so answers are compared case-sensitively.
            screen = Do(job.Phone, "button neutral", "type txtUsername jordan.miles", "tap btnResetPassword", "type txtAnswer1 Rex", "tap btnSubmit");
            Assert.Contains("dialog \"Warning\" \"Answer field cannot be empty.\"", screen);
            screen = Do(job.Phone, "button neutral", "type txtAnswer2 boston", "tap btnSubmit");
            Assert.Contains("dialog \"Warning\" \"Wrong answer, please try again.\"", screen);
            Assert.StartsWith("SecurityQuestionActivity", screen);
        }

        [Fact]
        public void ResetPasswordChecksPresenceMatchLengthAndTheAnswerBeforeSaving()
        {
            using var job = new JobHarness();
            job.Phone.Start();
            Do(job.Phone, "tap forgotPasswordTextview", "type txtUsername jordan.miles", "type txtTpaId LANTAZA", "tap btnResetPassword",
                "type txtAnswer1 Rex", "type txtAnswer2 Boston", "tap btnSubmit");
            (string Commands, string Message)[] steps =
            {
                ("type edtEnterPassword Maple#2027", "Please enter password"),
                ("type edtConfirmPassword Maple#2027", "Answer field cannot be empty."),
                ("type edtAnswer Boston", "Wrong answer, please try again."),
                ("type edtConfirmPassword Maple#2028", "New password and your confirmation password do not match, please try again."),
                ("type edtEnterPassword Short#1;type edtConfirmPassword Short#1", "Password must be 8-25 characters long."),
            };
            // Each step types over the state the previous step left. Step 1 lacks the
            // confirmation, step 2 the answer, and step 3 has the wrong answer. Steps 4 and 5 keep
            // that wrong answer yet report the mismatch and then the length (Short#1 is 7
            // characters), so both are checked before the answer.
            foreach (var (commands, message) in steps)
            {
                // A step may hold several commands separated by ';', and Save is appended to each.
                var screen = Do(job.Phone, commands.Split(';').Append("tap btnSave").ToArray());
                Assert.Contains("dialog \"Warning\" \"" + message + "\"", screen);
                job.Phone.Run("button neutral");
            }
            // None of the refused attempts may change the stored password.
            Assert.Equal("Summer#2026", job.Service.Store.UserByID(1001).Password);
        }

        [Fact]
        public void RegistrationStepOneChecksTpaLoginIdAndEmails()
        {
            using var job = new JobHarness();
            job.Phone.Start();
            // 'type edtTpaCode ' types an empty TPA, and moving on to the email field raises the
            // TPA alert before Next is tapped.
            var screen = Do(job.Phone, "tap registerTextview", "type edtTpaCode ", "type edtEmail casey.newman@example");
            Assert.Contains("dialog \"Alert\" \"Please enter your TPA ID/URL.\"", screen);
            Do(job.Phone, "button neutral", "type edtTpaCode LANTAZA", "type edtConfirmEmail casey@example.com", "type edtErCode ACME",
                "type edtParticipantId P2201", "type edtLoginId casey");
            (string Login, string Message)[] steps =
            {
                ("casey", "Login ID must be at least 8 characters! Please enter a valid Login ID."),
                ("pat.billing", "Login ID already exists, please choose another ID."),
                ("casey.newman", "Please enter a valid Email ID."),
            };
            // The first ID is 5 characters, under the minimum of 8, and the second is already in
            // use. The third passes, so the check reaches the email typed earlier, which is
            // refused. The full address typed afterwards passes but differs from the confirmation.
            foreach (var (login, message) in steps)
            {
                screen = Do(job.Phone, "type edtLoginId " + login, "tap buttonNext");
                Assert.Contains("dialog \"Alert\" \"" + message + "\"", screen);
                job.Phone.Run("button neutral");
            }
            screen = Do(job.Phone, "type edtEmail casey.newman@example.com", "tap buttonNext");
            Assert.Contains("dialog \"Alert\" \"Email addresses do not match!\"", screen);
            // Failed checks leave user 1201 without a login name.
            Assert.Null(job.Service.Store.UserByID(1201).LoginName);
        }

        [Fact]
        public void RegistrationStepTwoChecksQuestionsAnswersImagePassPhraseAndPassword()
        {
            using var job = new JobHarness();
            job.Phone.Start();
            // Step one is completed with valid values, so every check below runs on step two.
            Do(job.Phone, "tap registerTextview", "type edtTpaCode LANTAZA", "type edtEmail casey.newman@example.com",
                "type edtConfirmEmail casey.newman@example.com", "type edtErCode ACME", "type edtParticipantId P2201",
                "type edtLoginId casey.newman", "tap buttonNext");
            (string Commands, string Message)[] steps =
            {
                ("screen", "Security questions cannot be the same."),
                ("pick questionTwoSpinner 1", "Answer field cannot be empty."),
                ("type answerOneEditField Whiskers;type answerTwoEditField Denver", "Please select and authentication image."),
                ("item authImageList 4", "Please enter a pass phrase."),
                ("type passPhraseTextField Blue skies #1", "Special characters are not allowed in the pass phrase."),
                ("type passPhraseTextField Blue skies ahead?;type passwordTextField Autumn#2027;type confirmPasswordTextField Autumn#2028",
                    "Both passwords must be the same."),
                ("type passwordTextField Short#1;type confirmPasswordTextField Short#1", "Password must be 8-25 characters long."),
            };
            // The first step taps Next with the spinners untouched, and both questions are
            // reported as the same. Later steps fill one item each: answers, image, then pass
            // phrase. '#' is refused in the pass phrase, while the phrase ending in '?' passes and
            // the check moves to the passwords.
            foreach (var (commands, message) in steps)
            {
                var screen = Do(job.Phone, commands.Split(';').Append("tap NextButton").ToArray());
                Assert.Contains("dialog \"Error\" \"" + message + "\"", screen);
                job.Phone.Run("button neutral");
            }
            // Once the passwords match and are long enough, Next reaches the confirmation.
            Assert.StartsWith("RegistrationConfirmationActivity",
                Do(job.Phone, "type passwordTextField Autumn#2027", "type confirmPasswordTextField Autumn#2027", "tap NextButton"));
        }
    }
}
