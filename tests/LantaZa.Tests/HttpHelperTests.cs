/*
 * Checks HttpHelper and LoginRepository against a local recorder. The recorder returns queued
 * (status, body) answers in order and keeps each request's method, path, body, content type and
 * authorization. Each test enqueues one answer per expected call and reads Requests back by index,
 * so the order of the calls matters.
 */
using System;
using System.Net.Http;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data.Implementations;
using Xunit;

namespace LantaZa.Tests
{
    public class HttpHelperTests
    {
        [Fact]
        public void GetSendsMethodAndEscapedQueryUnderTheControllerPath()
        {
            using var recorder = new Recorder();
            recorder.Answers.Enqueue((200, "\"OK\""));
            // The base address loses its trailing slash and the controller path gets a leading one
            // here, while the next test does the opposite. Both must produce the same
            // /api/PPService/... path.
            var helper = new HttpHelper(recorder.Address.TrimEnd('/'), "/api/PPService");

            // Query keys follow the anonymous object's property order. The space becomes %20, the
            // ampersand %26, and the null value leaves an empty value after its key.
            var answer = helper.CallGet<string>("CheckAppVersion", new { versionCode = 7, name = "a b&c", empty = (string)null });

            Assert.Equal("OK", answer);
            Assert.Equal("/api/PPService/CheckAppVersion?versionCode=7&name=a%20b%26c&empty=", recorder.Requests[0].Url);
        }

        [Fact]
        public void PostsCarryQueryOrJsonBodiesAndAFailedStatusGivesTheDefault()
        {
            using var recorder = new Recorder();
            recorder.Answers.Enqueue((200, "true"));
            recorder.Answers.Enqueue((200, "5"));
            recorder.Answers.Enqueue((500, "{}"));
            recorder.Answers.Enqueue((404, "x"));
            var helper = new HttpHelper(recorder.Address, "api/PPService");

            Assert.True(helper.PostWithFormValues<bool>("ActivateCard", null, new { cardID = 3 }));
            Assert.Equal(5L, helper.PostWithJsonValues<long>("SaveSnapClaim", new { Amount = 1.5m }));
            // A 500 answer gives default(long), which is 0, instead of throwing. The 404 on
            // GetByteArray below is expected to surface as an AggregateException.
            Assert.Equal(0L, helper.PostWithJsonValues<long>("SaveSnapClaim", new { Amount = 2m }));
            Assert.Throws<AggregateException>(() => helper.GetByteArray("GetPdf", null));

            var form = recorder.Requests[0];
            Assert.Equal(("POST", "/api/PPService/ActivateCard?cardID=3", ""), (form.Method, form.Url, form.Body));
            Assert.StartsWith("application/x-www-form-urlencoded", form.ContentType);
            var json = recorder.Requests[1];
            Assert.Equal(("/api/PPService/SaveSnapClaim", "{\"Amount\":1.5}", "application/json"), (json.Url, json.Body, json.ContentType));
        }

        [Fact]
        public async System.Threading.Tasks.Task SignInPostsTheTokenFormAtTheRootThenCallsLoginUserWithTheBearer()
        {
            using var recorder = new Recorder();
            recorder.Answers.Enqueue((200, "{\"access_token\":\"tok\",\"token_type\":\"bearer\"}"));
            recorder.Answers.Enqueue((200, "{\"LoginStatusCode\":\"001\",\"UserID\":9}"));
            var repository = new LoginRepository(new HttpHelper(recorder.Address, "api/PPService"));

            // The test checks only that 42 reaches the token form as TPAID and that salt-value is
            // the key the password is encrypted with.
            LoginDetailsDTO details = await repository.LoginUserAsync("john doe", "p@ss w+rd", 1, 3, 42, "salt-value");

            Assert.Equal(9, details.UserID);
            var token = recorder.Requests[0];
            // The token request goes to /Token at the root, not under the controller path. Its
            // form body encodes the space as + and escapes @ and + as %40 and %2B.
            Assert.Equal(("POST", "/Token", "grant_type=password&username=john+doe&password=p%40ss+w%2Brd&TPAID=42"),
                (token.Method, token.Url, token.Body));
            var login = recorder.Requests[1];
            // The login call turns the name's space into + and then escapes that + as %2B. The
            // password is sent encrypted.
            Assert.StartsWith("/api/PPService/LoginUser?loginName=john%2Bdoe&password=", login.Url);
            Assert.Equal("Bearer tok", login.Authorization);
            // The password parameter is escaped twice, so it is unescaped twice before DecryptText
            // with the same salt must return the original.
            var sent = Uri.UnescapeDataString(Uri.UnescapeDataString(login.Url.Split("password=")[1].Split('&')[0]));
            Assert.Equal("p@ss w+rd", DataEncryptor.DecryptText(sent, "salt-value"));
        }
    }
}
