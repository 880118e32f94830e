/*
 * Drives sign-in over HTTP the way a browser does, against the running host at Host.Url. Each test
 * instance owns one HttpClient whose CookieContainer carries the cookies that Login.aspx sets into
 * later requests. Redirects are not followed, so tests can assert the 302 and its Location. SignIn
 * fetches Login.aspx and posts the form back through Host.PostBack, holding Host.SignInLock
 * throughout. Tests that create users or branches remove them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// Sign-in as a user does it, through the host that start.sh runs on 127.0.0.1:8080:
    /// Login.aspx, AppSelection.aspx, the master layout's menu, and the Web API behind [Authorize].
    /// </summary>
    public class SignInTests
    {
        const string Url = Host.Url;
        /// <summary>
        /// Shared with the handler, so tests can read the AuthToken cookie that sign-in sets and
        /// add a forged one.
        /// </summary>
        readonly CookieContainer cookies = new CookieContainer();
        readonly HttpClient http;

        public SignInTests()
        {
            // AllowAutoRedirect is false: a good sign-in answers 302 Found, and the tests check
            // that status and its Location header instead of landing on the next page.
            http = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false }) { BaseAddress = new Uri(Url) };
        }

        string Get(string path, out HttpStatusCode code)
        {
            // Blocks on Result, because the tests are synchronous.
            var r = http.GetAsync(path).Result;
            code = r.StatusCode;
            // Returns the body and hands back the status through the out parameter, so callers can
            // check both.
            return r.Content.ReadAsStringAsync().Result;
        }

        HttpResponseMessage PostBack(string path, string page, Dictionary<string, string> values)
        {
            // Passes the HTML of the earlier GET to Host.PostBack, which builds the form post from
            // that page.
            return Host.PostBack(http, path, page, values);
        }

        HttpResponseMessage SignIn(string user, string password)
        {
            // Holds one lock from the GET to the POST. The lock comes from Host, so sign-ins from
            // any class that uses it never interleave.
            lock (Host.SignInLock)
            {
                string page = Get("Login.aspx", out HttpStatusCode code);
                Assert.Equal(HttpStatusCode.OK, code);
                // txtUsername, txtPassword and btnLogin are the form's control names. The button
                // value marks which button was pressed.
                return PostBack("Login.aspx", page, new Dictionary<string, string> { { "txtUsername", user }, { "txtPassword", password }, { "btnLogin", "Sign in" } });
            }
        }

        [Fact]
        public void WrongPasswordShowsInvalidCredentialsAndWritesHistory()
        {
            string name = Db.NewUser("Secret@123");
            try
            {
                var r = SignIn(name, "Wrong@123");
                // A failed sign-in stays on Login.aspx with 200 and shows the message, rather than
                // redirecting.
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                Assert.Contains(FenleRex.WelneLix.Labels.NewSecurity.UserSetup.invalid_credentials, r.Content.ReadAsStringAsync().Result);
                Assert.Equal("1", Db.Query("select count(*) from SM_USER_LOGIN_HIST_T where USERNAME = :N and STATUS_TAG = 'E'",
                    new OracleParameter("N", name)).Rows[0][0].ToString());
                // The new user starts with no failures, so one wrong password must leave
                // LOGIN_ATTEMPTS at "1".
                Assert.Equal("1", Db.Field(name, "LOGIN_ATTEMPTS"));
            }
            finally { Db.RemoveUser(name); }
        }

        [Fact]
        public void AdminSignsInWithPageAndWithToken()
        {
            // Signs in with the seeded admin account through the page.
            var r = SignIn("admin", "Admin@12345");
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            // Success redirects to AppSelection.aspx.
            Assert.EndsWith("/AppSelection.aspx", r.Headers.Location.ToString());
            // Success also sets an AuthToken cookie for the host.
            Assert.NotNull(cookies.GetCookies(new Uri(Url))["AuthToken"]);
            // A successful sign-in must leave the admin's failure count at zero.
            Assert.Equal("0", Db.Field("admin", "LOGIN_ATTEMPTS"));

            // Separately, the "token" endpoint takes an OAuth password grant as form fields.
            var token = http.PostAsync("token", new FormUrlEncodedContent(new Dictionary<string, string>
                { { "grant_type", "password" }, { "username", "admin" }, { "password", "Admin@12345" } })).Result;
            Assert.Equal(HttpStatusCode.OK, token.StatusCode);
            // The JSON answer must hold a non-empty access_token string.
            Assert.Matches("\"access_token\":\"[^\"]+\"", token.Content.ReadAsStringAsync().Result);
        }
    

        [Fact]
        public void UserListNeedsSignIn()
        {
            // Before any sign-in, the client holds no cookie, so the API must answer 401.
            Get("api/UserSetup/GetDataForDisplay", out HttpStatusCode code);
            Assert.Equal(HttpStatusCode.Unauthorized, code);
            SignIn("admin", "Admin@12345");
            // After SignIn, the same client sends the cookies it received, so the call is
            // authorised.
            string json = Get("api/UserSetup/GetDataForDisplay", out code);
            Assert.Equal(HttpStatusCode.OK, code);
            // The user list shows each user as "Full Name (username)".
            Assert.Contains("System Administrator (admin)", json);
        }
    

        [Fact]
        public void ApiRefusesWrongApiKeyAndForgedAuthTokenCookie()
        {
            SignIn("admin", "Admin@12345");
            var wrongKey = new HttpRequestMessage(HttpMethod.Get, "api/UserSetup/GetDataForDisplay");
            // A signed-in request that carries a wrong X-ApiKey header must still be refused.
            wrongKey.Headers.Add("X-ApiKey", "not-the-key");
            Assert.Equal(HttpStatusCode.Unauthorized, http.SendAsync(wrongKey).Result.StatusCode);

            // Adds an AuthToken cookie with a made-up value. The API must then answer 401 rather
            // than accept it.
            cookies.Add(new Uri(Url), new Cookie("AuthToken", "forged"));
            Get("api/UserSetup/GetDataForDisplay", out HttpStatusCode code);
            Assert.Equal(HttpStatusCode.Unauthorized, code);
        }
    

        [Fact]
        public void UserWithTwoBranchesChoosesOneOnAppSelection()
        {
            // The out value is the branch id, which the finally block uses for cleanup.
            string name = Db.NewUserWithTwoBranches("Secret@123", out int branch);
            try
            {
                SignIn(name, "Secret@123");
                string page = Get("AppSelection.aspx", out HttpStatusCode code);
                Assert.Equal(HttpStatusCode.OK, code);
                // AppSelection must list the organisation, the Security application and the new
                // branch, which is named "Branch " plus the user name.
                Assert.Contains("Head Organisation", page);
                Assert.Contains(">Security</option>", page);
                Assert.Contains(">Branch " + name + "</option>", page);

                // Chooses the organisation, application 1 and the second branch. The host answers
                // with a redirect, which the test follows by hand.
                var r = PostBack("AppSelection.aspx", page, new Dictionary<string, string>
                    { { "Select1", "1" }, { "APPLICATION_ID", "1" }, { "BRANCH_ID", branch.ToString() }, { "btnLogin", "Continue" } });
                Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                string layout = Get(r.Headers.Location.ToString(), out code);
                Assert.Equal(HttpStatusCode.OK, code);
                // The master layout's menu must offer User Setup and show the chosen branch.
                Assert.Contains("User Setup", layout);
                Assert.Contains("Branch " + name, layout);
            }
            finally
            {
                Db.RemoveUser(name);
                // The branch row is deleted by its id after the user, since RemoveUser is given
                // only the name.
                Db.Execute("delete from TK_BRANCH_SETUP_T where BRANCH_ID = :B", new OracleParameter("B", branch));
            }
        }
    }
}
