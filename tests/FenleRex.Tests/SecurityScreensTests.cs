/*
 * Drives the security screens and their Web API routes end to end against a running host, checking
 * both the answer text and the database rows read through Db. Each test builds its own clients:
 * cookie page clients from Host.PageClient, bearer clients from Host.BearerClient or UserClient,
 * and anonymous ones. Mail-driven flows poll the SMTP sink with Mail, then follow the mailed link
 * with SetPasswordThroughLink. Rows a test makes are queued on undo and removed by Dispose, or
 * deleted in a finally block; menu, role and mapping rows carry the random app id so
 * RemoveApplicationRows can clear them. xUnit makes a new instance for each test, so tag, app and
 * undo are fresh every time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The security screens (NewSecurity pages, the agent sign-in and error pages) and the jobs of the
    /// NewSecurity controllers, through the host that start.sh runs: users (save, profile, passwords, OTP,
    /// activation mail into the SMTP sink run/smtp.log, bulk upload), applications, menus, roles and mappings.
    /// Menus, roles and mappings are made under a throw-away application id, and removed again.
    /// </summary>
    public class SecurityScreensTests : IDisposable
    {
        /// <summary>
        /// Goes three folders up from the test output folder to reach run/smtp.log; GetFullPath
        /// resolves the ".." parts so the error in Mail shows a plain path.
        /// </summary>
        static readonly string SmtpLog = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "run", "smtp.log"));
        /// <summary>
        /// "s" plus the first 9 hex digits of a new GUID, 10 characters in all. It serves as user
        /// name, description and menu text, so each test finds its own rows among everyone else's
        /// and does not trip the duplicate-name check.
        /// </summary>
        readonly string tag = "s" + Guid.NewGuid().ToString("N").Substring(0, 9);
        /// <summary>
        /// Random.Next excludes its upper bound, so ids run from 90000 to 99998; the copy test also
        /// uses app + 1, which is at most 99999.
        /// </summary>
        readonly int app = new Random().Next(90000, 99999);
        /// <summary>
        /// Belongs to this test instance only; Then queues a removal and Dispose runs the queue.
        /// </summary>
        readonly Cleanup undo = new Cleanup();

        /// <summary>Deletes the rows the test made, by their exact key, the last made first.</summary>
        public void Dispose()
        {
            undo.Run();
        }

        /// <summary>A user of Db.NewUser, removed with its rows at the test's end.</summary>
        string NewUser(string password)
        {
            string user = Db.NewUser(password);
            // Queued straight after the user is made, so the user is removed even when a later
            // assertion throws.
            undo.Then(() => Db.RemoveUser(user));
            return user;
        }

        /// <summary>
        /// A null body means GET, otherwise the body is posted as Newtonsoft JSON; every call
        /// blocks on .Result. The body text is returned even when a non-OK status is expected, so
        /// callers can check error messages on BadRequest answers.
        /// </summary>
        static string Send(HttpClient http, string route, object body, HttpStatusCode expected = HttpStatusCode.OK)
        {
            var r = body == null ? http.GetAsync(route).Result
                : http.PostAsync(route, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            string text = r.Content.ReadAsStringAsync().Result;
            // The failure message carries the route, the numeric status and the body, so a wrong
            // answer shows what the server said.
            Assert.True(r.StatusCode == expected, route + " answered " + (int)r.StatusCode + ": " + text);
            return text;
        }

        /// <summary>The line of the SMTP sink's log that holds both texts (the mail queue is sent within seconds).</summary>
        static string Mail(string text1, string text2)
        {
            // Up to 30 tries one second apart, about half a minute in all, re-reading the whole
            // file each time because the sink appends to it.
            for (int i = 0; i < 30; i++)
            {
                // FileShare.ReadWrite lets the open succeed while the sink still holds the file
                // for writing.
                using (var reader = new StreamReader(new FileStream(SmtpLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    // Each mail must sit on one line. Callers wrap the user name as ">name<", so
                    // it matches only as the whole content of an element and not inside a longer
                    // name.
                    string line = reader.ReadToEnd().Split('\n').FirstOrDefault(l => l.Contains(text1) && l.Contains(text2));
                    if (line != null) return line;
                }
                Thread.Sleep(1000);
            }
            throw new Exception("no mail with '" + text1 + "' and '" + text2 + "' in " + SmtpLog);
        }

        /// <summary>
        /// Db.Field reads the USERID column of the user's row; it is converted to int for routes
        /// and request bodies.
        /// </summary>
        static int UserId(string user) { return Convert.ToInt32(Db.Field(user, "USERID")); }

        /// <summary>
        /// The fields UserSetup Save takes for a new user; the mail address is built from the user
        /// name, so each user's mail is distinct.
        /// </summary>
        static object NewUserRecord(string user) { return new { USERNAME = user, FIRST_NAME = "Ann", LAST_NAME = "Lee", EMAIL = user + "@example.com", PHONE = "123", ACTIVE = "1" }; }

        /// <summary>Follows a mailed link to a page that sets the password with the token (UserActivation, UserPasswordReset).</summary>
        static string SetPasswordThroughLink(string mailLine, string page, string password)
        {
            // Group 1 is the link without its leading slash, so it resolves against BaseAddress.
            // With no match, Value is empty, which the next assertion rejects.
            string link = Regex.Match(mailLine, "href=\"/(NewSecurity/" + page + "\\.aspx\\?token=[^\"]+)\"").Groups[1].Value;
            Assert.NotEqual("", link);
            // A client of its own with a cookie container, so the page's session cookie carries
            // from the GET to the postback.
            var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Host.Url) };
            string html = Host.OpenPage(http, link);
            // Reads the value attribute of the input with the given id, HTML-decoded, so the user
            // name and token that the page filled in from the link are posted back as they were.
            // The pattern only matches when id comes before value in the tag.
            Func<string, string> value = id => WebUtility.HtmlDecode(Regex.Match(html, "id=\"" + id + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);
            // The new password goes into both fields and btnLogin names the submit button; the
            // returned page text lets callers check the message shown.
            var r = Host.PostBack(http, link, html, new Dictionary<string, string> {
                { "txtUsername", value("txtUsername") }, { "txtSecurityToken", value("txtSecurityToken") },
                { "txtNewPass", password }, { "txtConfirmNewPass", password }, { "btnLogin", "x" } });
            return r.Content.ReadAsStringAsync().Result;
        }

        [Theory]
        [InlineData("NewSecurity/UserSetup.aspx", true)]
        [InlineData("NewSecurity/UserProfileSetup.aspx", true)]
        [InlineData("NewSecurity/UserActivation.aspx", false)]
        [InlineData("NewSecurity/UserPasswordReset.aspx", false)]
        [InlineData("AgentLoginPage.aspx", false)]
        [InlineData("ErrorPages/404.aspx", false)]
        [InlineData("ErrorPages/Default.aspx", false)]
        public void PageOpensWithItsForm(string path, bool signedIn)
        {
            // Screens that need a sign-in use Host.PageClient(1); the others get a plain client
            // with no cookies or token.
            var http = signedIn ? Host.PageClient(1) : new HttpClient { BaseAddress = new Uri(Host.Url) };
            string html = Host.OpenPage(http, path);
            Assert.Contains("<form", html);
            // Signed-in screens are told apart by their data-screen attribute, the others by the
            // form id form1.
            Assert.Contains(signedIn ? "data-screen" : "id=\"form1\"", html);
        }

        [Fact]
        public void UserSetupSavesListsEditsAndMailsTheNewUser()
        {
            // Queued before the Save, so the user is removed even if an assertion after the insert
            // fails.
            undo.Then(() => Db.RemoveUser(tag));
            var http = Host.PageClient(1);
            // The route answers with a JSON string, so the expected text keeps its quotes.
            Assert.Equal("\"Record Saved Successfully\"", Send(http, "api/UserSetup/Save", NewUserRecord(tag)));
            Assert.Contains("\"USERNAME\":\"" + tag + "\"", Send(http, "api/UserSetup/1/GetData", null));
            // The returned line is not used; the check is that Mail finds it before it throws.
            Mail(">" + tag + "<", "UserActivation.aspx?token=");

            // UPDATE "Y" together with the USERID turns Save into an update of the same row;
            // ACTIVE goes to "0".
            Assert.Equal("\"Record Updated Successfully\"", Send(http, "api/UserSetup/Save",
                new { UPDATE = "Y", USERID = UserId(tag), USERNAME = tag, FIRST_NAME = "Anna", LAST_NAME = "Lee", EMAIL = tag + "@example.com", PHONE = "456", ACTIVE = "0" }));
            // Single throws unless the tag appears exactly once in the list.
            var row = JArray.Parse(Send(http, "api/UserSetup/1/GetData", null)).Single(u => (string)u["USERNAME"] == tag);
            Assert.Equal("Anna|456", row["FIRST_NAME"] + "|" + row["PHONE"]);
        }

        [Fact]
        public void UserSetupShowsTheCodesMessageForAnEmptyFieldAndADuplicateName()
        {
            var http = Host.PageClient(1);
            // The first request leaves out FIRST_NAME, the second uses an existing user name; both
            // are expected as BadRequest carrying the code's message.
            Assert.Contains("Please Enter First Name", Send(http, "api/UserSetup/Save",
                new { USERNAME = tag, LAST_NAME = "Lee", EMAIL = tag + "@example.com" }, HttpStatusCode.BadRequest));
            Assert.Contains("User Already Exists with given Username: admin", Send(http, "api/UserSetup/Save",
                new { USERNAME = "admin", FIRST_NAME = "A", LAST_NAME = "B", EMAIL = "x@example.com" }, HttpStatusCode.BadRequest));
        }

        [Fact]
        public void UserMadeAndMappedOnUserSetupIsActivatedByMailAndSignsInToTheDashboard()
        {
            var http = Host.PageClient(1);
            // The screen is opened before the Save so its Map buttons, with their route and body
            // templates, can be read from the markup.
            string page = Host.OpenPage(http, "NewSecurity/UserSetup.aspx");
            Send(http, "api/UserSetup/Save", NewUserRecord(tag));
            int id = UserId(tag);
            try
            {
                // the user chosen in the list, mapped with the screen's Map buttons (their data-body, the fields put in)
                var chosen = new Dictionary<string, string> { { "USERID", id.ToString() }, { "USERNAME", tag }, { "APPLICATION_ID", "1" }, { "ROLE_ID", "1" }, { "ORG_ID", "1" }, { "BRANCH_ID", "1" } };
                // Captures the route and the body template of each button whose text begins "Map
                // "; the screen must have exactly three.
                var buttons = Regex.Matches(page, "data-route=\"([^\"]+)\" data-body='([^']+)'>Map ");
                Assert.Equal(3, buttons.Count);
                // Each template is HTML-decoded, then every {NAME} becomes the chosen value, for
                // example {USERID} becomes the new id; a placeholder missing from chosen throws
                // KeyNotFoundException. JToken.Parse turns the text back into JSON for Send.
                foreach (Match b in buttons)
                    Assert.Contains("Saved Successfully", Send(http, b.Groups[1].Value,
                        JToken.Parse(Regex.Replace(WebUtility.HtmlDecode(b.Groups[2].Value), "\\{(\\w+)\\}", m => chosen[m.Groups[1].Value]))));
                // sent again: within a minute of the first mail the code sends the same token
                Assert.Equal("\"Email Sent Successfully\"", Send(http, "api/UserSetup/" + id + "/SendActivationEmail", null));
                string line = Mail(">" + tag + "<", "UserActivation.aspx?token=");
                // a password the policy refuses (the user name) leaves the user inactive, the link still usable
                Assert.Contains("UserID and Password must not be same", SetPasswordThroughLink(line, "UserActivation", tag));
                // The record was saved with ACTIVE "1", yet the row reads "0" until an activation
                // succeeds.
                Assert.Equal("0", Db.Field(tag, "ACTIVE"));
                Assert.Contains("User Activation Successfull", SetPasswordThroughLink(line, "UserActivation", "Welcome@123"));

                // AllowAutoRedirect is off, so the Found answers can be asserted and their
                // Location read.
                var user = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(Host.Url) };
                HttpResponseMessage r;
                // Host.SignInLock is held across both the sign-in postback and AppSelection, so no
                // other test's sign-in runs between them.
                lock (Host.SignInLock)
                {
                    // The login page is fetched first so PostBack has its HTML to build the form
                    // from.
                    r = Host.PostBack(user, "Login.aspx", user.GetStringAsync("Login.aspx").Result,
                        new Dictionary<string, string> { { "txtUsername", tag }, { "txtPassword", "Welcome@123" }, { "btnLogin", "Sign in" } });
                    Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                    // one application and one branch: AppSelection chooses them itself
                    r = user.GetAsync("AppSelection.aspx").Result;
                    Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                }
                // The Location of the AppSelection redirect is the dashboard, opened with the same
                // cookies.
                string dashboard = Host.OpenPage(user, r.Headers.Location.ToString());
                Assert.Contains("Ann Lee", dashboard);
                Assert.Contains("Head Office", dashboard);
                Assert.Contains("User Setup", dashboard);
            }
            finally { Db.RemoveUser(tag); }
        }

        [Fact]
        public void ForgottenPasswordMailLinkResetsThePassword()
        {
            string user = NewUser("Start@123");
            // The row gets an address so ForgetPassword can match both the name and the address.
            Db.Set(user, "EMAIL = '" + user + "@example.com'");
            var anonymous = new HttpClient { BaseAddress = new Uri(Host.Url) };
            // An anonymous client, with no cookies or token, as a user who cannot sign in would
            // have.
            Assert.Equal("\"Email Sent Successfully on your Email Address.\"", Send(anonymous, "api/UserSetup/ForgetPassword", new { USERNAME = user, EMAIL = user + "@example.com" }));
            Assert.Contains("Password Reset Successfull", SetPasswordThroughLink(Mail(">" + user + "<", "UserPasswordReset.aspx"), "UserPasswordReset", "Again@1234"));
            // Signing in with the new password through the Login route shows the reset took
            // effect.
            Assert.Equal("\"Logged in Successfully\"", Send(anonymous, "api/UserSetup/Login", new { USERNAME = user, PASSWORD = "Again@1234" }));
        }

        [Fact]
        public void ForgottenUserNameIsMailed()
        {
            string user = NewUser("Start@123");
            Db.Set(user, "EMAIL = '" + user + "@example.com'");
            // Only the address is sent; the mail found must name the user and carry the text
            // "requested UserId Info".
            Assert.Equal("\"Email Sent Successfully\"", Send(new HttpClient { BaseAddress = new Uri(Host.Url) }, "api/UserSetup/ForgetUser", new { EMAIL = user + "@example.com" }));
            Mail(">" + user + "<", "requested UserId Info");
        }

        /// <summary>A client signed in as the given user with a bearer token.</summary>
        internal static HttpClient UserClient(string user, string password)
        {
            // Password grant on the token endpoint, form-encoded; the access_token from its JSON
            // answer becomes the Bearer header of a second, separate client.
            var r = new HttpClient { BaseAddress = new Uri(Host.Url) }.PostAsync("token", new FormUrlEncodedContent(new Dictionary<string, string>
                { { "grant_type", "password" }, { "username", user }, { "password", password } })).Result;
            var http = new HttpClient { BaseAddress = new Uri(Host.Url) };
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)JObject.Parse(r.Content.ReadAsStringAsync().Result)["access_token"]);
            return http;
        }

        [Fact]
        public void UserEditsTheirProfileAndSeesItAgain()
        {
            string user = NewUser("Start@123");
            var http = UserClient(user, "Start@123");
            // The profile route is keyed by the UserId query value.
            string profile = "api/UserSetup/GetUserInfo?UserId=" + UserId(user);
            // The asserted first name is the one the row from Db.NewUser holds before the edit.
            Assert.Contains("\"FIRST_NAME\":\"Test\"", Send(http, profile, null));
            Assert.Equal("\"User Profile Saved Successfully\"", Send(http, "api/UserSetup/EditProfile",
                new { USERID = UserId(user), FIRST_NAME = "Bea", LAST_NAME = "Moss", EMAIL = user + "@example.com", PHONE = "777" }));
            var row = JArray.Parse(Send(http, profile, null))[0];
            Assert.Equal("Bea|Moss|777", row["FIRST_NAME"] + "|" + row["LAST_NAME"] + "|" + row["PHONE"]);
        }

        [Fact]
        public void SignedInUserChangesTheirPassword()
        {
            string user = NewUser("Start@123");
            // Made without a token, so the Login route is checked the way an anonymous caller sees
            // it.
            var login = new HttpClient { BaseAddress = new Uri(Host.Url) };
            var http = UserClient(user, "Start@123");
            // PASSWORD_OLD must match the current password for the change to go through.
            Assert.Equal("\"Password Changed Successfully\"", Send(http, "api/UserSetup/ChangePassword", new { USERNAME = user, PASSWORD_OLD = "Start@123", PASSWORD = "Changed@123" }));
            Assert.Equal("\"Logged in Successfully\"", Send(login, "api/UserSetup/Login", new { USERNAME = user, PASSWORD = "Changed@123" }));
        }

        [Fact]
        public void AdminResetsAUsersPassword()
        {
            string user = NewUser("Start@123");
            Assert.Equal("\"Password Reset Successfull\"", Send(Host.BearerClient(), "api/UserSetup/ResetPassword", new { USERNAME = user, PASSWORD = "Reset@1234" }));
            // After an admin reset, the row is flagged so the user must change the password.
            Assert.Equal("Y", Db.Field(user, "FORCE_PASSWORD_CHANGE"));
        }

        [Fact]
        public void OtpIsVerifiedAndUsed()
        {
            string user = NewUser("Start@123");
            // Puts an unused OTP row in directly. TOKEN_ID is one past the largest, and nvl gives
            // 1 on an empty table; the user id is bound as a parameter.
            Db.Execute("insert into SM_EMAIL_TOKENS_T (TOKEN_ID, TOKEN, USERID, TOKEN_REASON, CREATION_DATE, TOKEN_USED) " +
                "values ((select nvl(max(TOKEN_ID),0)+1 from SM_EMAIL_TOKENS_T), '424242', :ID, 'OTP on Application', sysdate, 'N')", new OracleParameter("ID", UserId(user)));
            var http = new HttpClient { BaseAddress = new Uri(Host.Url) };
            // The wrong code is tried first, while the row is still unused, then the right one.
            Assert.Contains("Not a Valid OTP", Send(http, "api/UserSetup/VerifyOTP", new { USERNAME = user, OTP = "1" }, HttpStatusCode.BadRequest));
            Assert.Equal("\"OTP Verified Successfully\"", Send(http, "api/UserSetup/VerifyOTP", new { USERNAME = user, OTP = "424242" }));
        }

        [Fact]
        public void ProfilePictureIsUploadedAndShown()
        {
            string user = NewUser("Start@123");
            var http = Host.BearerClient();
            var form = new MultipartFormDataContent();
            // Raw bytes sent as form field "file" named me.png; the View route is later asked for
            // that same name.
            form.Add(new ByteArrayContent(new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 }), "file", "me.png");
            var r = http.PostAsync("api/UserSetup/" + UserId(user) + "/Upload", form).Result;
            // Read directly rather than through Send, which only posts JSON.
            Assert.Equal("\"Uploaded Successfully\"", r.Content.ReadAsStringAsync().Result);
            // Assert.Equal compares the arrays element by element, so the stored file must come
            // back byte for byte.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 }, http.GetByteArrayAsync("api/UserSetup/View?UserId=" + UserId(user) + "&f=me.png").Result);
        }

        [Fact]
        public void BulkUploadMakesTheUsersOfTheSheet()
        {
            undo.Then(() => Db.RemoveUser(tag));
            byte[] workbook;
            // The workbook is built in memory: headers in row 1, the user in row 2; cells are
            // 1-based, hence c + 1.
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Sheet1");
                string[] head = { "USERNAME", "FIRST_NAME", "LAST_NAME", "EMAIL", "HRBP", "SUPERVISOR", "APPLICATION_ID", "ROLES", "PASSWORD", "ORG_ID" };
                for (int c = 0; c < head.Length; c++) sheet.Cells[1, c + 1].Value = head[c];
                // APPLICATION_ID and ORG_ID go in as numbers, ROLES as the text "1".
                object[] row = { tag, "Bulk", "User", tag + "@example.com", "", "", 1, "1", "Bulk@1234", 1 };
                for (int c = 0; c < row.Length; c++) sheet.Cells[2, c + 1].Value = row[c];
                workbook = package.GetAsByteArray();
            }
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(workbook), "file", tag + ".xlsx");
            var r = Host.BearerClient().PostAsync("api/UserSetup/UploadBulkUsers", form).Result;
            Assert.Equal("\"Users Uploaded Successfully\"", r.Content.ReadAsStringAsync().Result);
            // Db.Field takes an SQL expression here; Oracle's || joins first name and ACTIVE, so
            // "Bulk|1" means the uploaded user is active.
            Assert.Equal("Bulk|1", Db.Field(tag, "FIRST_NAME || '|' || ACTIVE"));
            Assert.Equal("\"Logged in Successfully\"", Send(new HttpClient { BaseAddress = new Uri(Host.Url) }, "api/UserSetup/Login", new { USERNAME = tag, PASSWORD = "Bulk@1234" }));
        }

        [Theory]
        [InlineData("api/UserSetup/GetDataForDisplayAll", "(admin) (Active)")]
        [InlineData("api/UserSetup/GetDataForDisplay", "System Administrator (admin)")]
        [InlineData("api/UserSetup/GetUserRoles/1", "\"ROLE_ID\":1.0")]
        [InlineData("api/UserSetup/GetUserMenu?AppId=1&UserId=1", "User Setup")]
        [InlineData("api/UserSetup/AppSelection/GetData?u=admin", "Head Office")]
        [InlineData("api/ApplicationSetupHD/GetData", "Security")]
        [InlineData("api/ApplicationMenu/GetData", "User Setup")]
        [InlineData("api/ApplicationSetup/GetData", "USER_ACTIVATION_URL")]
        [InlineData("api/Dashboard/GetDataForBackOffice?date=01/01/2026", "PendingApprovalsShariahTagging")]
        [InlineData("api/ApplicationSetup/UrduJason/Download?p1=1&p2=1", "[")]
        public void ListRouteAnswers(string route, string expected)
        {
            // Each route is a GET with the admin bearer client; numeric columns come back as
            // floats, as "ROLE_ID":1.0 shows.
            Assert.Contains(expected, Send(Host.BearerClient(), route, null));
        }

        [Fact]
        public void ApplicationSetupSavesItsOneRowAsRead()
        {
            var http = Host.BearerClient();
            // The first row of the list, read before the save.
            var before = (JObject)JArray.Parse(Send(http, "api/ApplicationSetup/GetData", null))[0];
            // Whole-number floats go back as integers, so 5.0 is sent as 5 while 5.5 stays as it
            // is; every other value is copied as read.
            var record = new JObject(before.Properties().Select(p => new JProperty(p.Name,
                p.Value.Type == JTokenType.Float && (double)p.Value == Math.Floor((double)p.Value) ? (JToken)(long)(double)p.Value : p.Value)));
            Assert.Equal("\"Record Saved Successfully\"", Send(http, "api/ApplicationSetup/Save", record));
            var after = (JObject)JArray.Parse(Send(http, "api/ApplicationSetup/GetData", null))[0];
            // CREATED_BY and CREATION_DATE are left out; every other field must read back
            // unchanged.
            foreach (var p in before.Properties().Where(p => p.Name != "CREATED_BY" && p.Name != "CREATION_DATE"))
                Assert.True(JToken.DeepEquals(p.Value, after[p.Name]), p.Name + ": " + p.Value + " became " + after[p.Name]);
        }

        [Fact]
        public void ApplicationIsSavedListedAndUpdated()
        {
            var http = Host.BearerClient();
            try
            {
                // Without an APPLICATION_ID, Save inserts a new row.
                Assert.Equal("\"Record Saved Successfully\"", Send(http, "api/ApplicationSetupHD/Save", new { APPLICATION_DESC = tag, APP_SHORT_CODE = "T", ACTIVE = 1, BRANCH_REQUIRED = "Y", OTP_REQUIRED = "N" }));
                var row = JArray.Parse(Send(http, "api/ApplicationSetupHD/GetDataAll", null)).Single(a => (string)a["APPLICATION_DESC"] == tag);
                // With the id from the list, the same Save updates that row instead.
                Assert.Equal("\"Record Updated Successfully\"", Send(http, "api/ApplicationSetupHD/Save", new { APPLICATION_ID = (int)row["APPLICATION_ID"], APPLICATION_DESC = tag, APP_SHORT_CODE = "U", ACTIVE = 0, BRANCH_REQUIRED = "N", OTP_REQUIRED = "N" }));
                // Read straight from the table to see that both changed fields were stored.
                Assert.Equal("U|0", Db.Query("select APP_SHORT_CODE || '|' || ACTIVE from SM_APPLICATION_SETUPHD_T where APPLICATION_DESC = :D", new OracleParameter("D", tag)).Rows[0][0]);
            }
            finally { Db.Execute("delete from SM_APPLICATION_SETUPHD_T where APPLICATION_DESC = :D", new OracleParameter("D", tag)); }
        }

        [Fact]
        public void RoleIsSavedAndListed()
        {
            var http = Host.BearerClient();
            try
            {
                Assert.Equal("\"Record Saved Successfully\"", Send(http, "api/RoleSetup/Save", new { ROLE_DESC = tag, APPLICATION_ID = app, ACTIVE = "1", ROLE_START_DATE = "01/01/2026" }));
                // Contains checks the exact JSON text, so the field order and the .0 on the
                // application id must match too.
                Assert.Contains("\"ROLE_DESC\":\"" + tag + "\",\"ACTIVE\":\"1\",\"APPLICATION_ID\":" + app + ".0,\"ROLE_START_DATE\":\"01/01/2026\"", Send(http, "api/RoleSetup/GetDataAll", null));
            }
            finally { Db.Execute("delete from SM_ROLE_SETUP_T where APPLICATION_ID = :A", new OracleParameter("A", app)); }
        }

        /// <summary>A menu entry of the throw-away application, saved through the route; its id.</summary>
        int NewMenu(HttpClient http, int application)
        {
            Assert.Equal("\"Record Saved Successfully\"", Send(http, "api/ApplicationMenu/Save",
                new { APPLICATION_ID = application, MENU_DESC = tag, MENU_DESC_DETAIL = tag, MENU_URL = "NewSecurity/UserSetup.aspx", MENU_TYPE = "C", DISPLAY_ORDER = 1, ACTIVE = 1, DEFAULT_MENU = "N" }));
            // The application id is fresh, so Single finds only the menu just saved; a second menu
            // under it would make Single throw.
            return (int)JArray.Parse(Send(http, "api/ApplicationMenu/GetDataAll", null)).Single(m => (int)m["APPLICATION_ID"] == application)["MENU_ID"];
        }

        void RemoveApplicationRows(params int[] applications)
        {
            // Each table is cleared by APPLICATION_ID for each given application in turn, in the
            // order of the array; table names come only from this fixed list.
            foreach (int a in applications)
                foreach (string table in new[] { "SM_APP_USER_MENU_EXCEPTIONS_T", "SM_APP_MENU_ROLE_TABS_T", "SM_APP_MENU_ROLE_MAPPING_T", "SM_RESTRICTIONS_ROLE_MAPPING_T",
                    "SM_APPLICATION_MENU_TABS_T", "SM_USER_MENU_ACCESS_HIST_T", "SM_APPLICATION_MENU_T", "SM_USER_ROLE_MAPPING_T", "SM_APPLICATION_USER_MAPPING_T" })
                    Db.Execute("delete from " + table + " where APPLICATION_ID = :A", new OracleParameter("A", a));
        }

        [Fact]
        public void MenuWithATabIsSavedAndCopiedToAnotherApplication()
        {
            var http = Host.BearerClient();
            try
            {
                int menu = NewMenu(http, app);
                Assert.Equal("\"Record Saved Successfully\"", Send(http, "api/ApplicationMenuTab/Save", new { APPLICATION_ID = app, MENU_ID = menu, TAB_DESC = "Tab " + tag, TAB_HTML_ID = "tab1", ACTIVE = "1" }));
                Assert.Contains("Tab " + tag, Send(http, "api/ApplicationMenuTab/" + app + "/" + menu + "/GetData", null));
                // CopyMenu takes an array; the copy goes to app + 1 and names its source through
                // PREVIOUS_APPLICATION_ID and PREVIOUS_MENU_ID.
                Assert.Equal("\"Menu Copied Successfully\"", Send(http, "api/ApplicationMenu/CopyMenu", new[] { new { APPLICATION_ID = app + 1, MENU_DESC = tag, MENU_TYPE = "C", DISPLAY_ORDER = 1, ACTIVE = 1, DEFAULT_MENU = "N", PREVIOUS_APPLICATION_ID = app, PREVIOUS_MENU_ID = menu } }));
                // The copied tab is read under menu id 1 of app + 1, the id the copy gets in that
                // empty application.
                Assert.Contains("Tab " + tag, Send(http, "api/ApplicationMenuTab/" + (app + 1) + "/1/GetData", null));
            }
            finally { RemoveApplicationRows(app, app + 1); }
        }

        [Fact]
        public void OpenedMenuShowsAmongTheFavourites()
        {
            var http = Host.BearerClient();
            try
            {
                int menu = NewMenu(http, app);
                // A GET with app, menu and 1 in the route records a visit; its answer is not
                // checked.
                Send(http, "api/ApplicationMenuAccess/" + app + "/" + menu + "/1/Save", null);
                // One visit shows as TIMES_VISITED 1.0 next to the menu's id and text.
                Assert.Contains("\"TIMES_VISITED\":1.0,\"MENU_ID\":" + menu + ".0,\"MENU_DESC\":\"" + tag + "\"", Send(http, "api/UserSetup/Favourtes/" + app + "/GetFavouriteLinks", null));
            }
            finally { RemoveApplicationRows(app); }
        }

        [Fact]
        public void MenuRoleMappingIsSavedWithItsTabsAndRestrictions()
        {
            var http = Host.BearerClient();
            try
            {
                int menu = NewMenu(http, app);
                // One request carries the header keys and three lists: menu rights, tab rights and
                // restrictions.
                Assert.Equal("\"Mapping Saved Successfully\"", Send(http, "api/ApplicationMenuRoleMapping/Save", new
                {
                    APPLICATION_ID = app, ROLE_ID = 1, MENU_ID = menu,
                    MenuRoles = new[] { new { APPLICATION_ID = app, ROLE_ID = 1, MENU_ID = menu, CONTROL_VIEW = "Y", CONTROL_ADD = "N", CONTROL_UPDATE = "N", CONTROL_DELETE = "N", CONTROL_VERIFY = "N", CONTROL_APPROVE = "N" } },
                    MenuTabRoles = new[] { new { APPLICATION_ID = app, ROLE_ID = 1, MENU_ID = menu, TAB_ID = 1, CONTROL_VIEW = "Y" } },
                    OtherRestrictions = new[] { new { APPLICATION_ID = app, ROLE_ID = 1, RESTRICTION_ID = 1, RESTRICTION_VALUE = 5 } }
                }));
                var data = JObject.Parse(Send(http, "api/ApplicationMenuRoleMapping/GetData", null));
                // Only rows of app count; "Y|N" means exactly one menu row, with view on and add
                // off.
                Assert.Equal("Y|N", string.Join("|", data["MenuRoles"].Where(m => (int)m["APPLICATION_ID"] == app).Select(m => m["CONTROL_VIEW"] + "|" + m["CONTROL_ADD"])));
                Assert.Single(data["MenuTabRoles"].Where(m => (int)m["APPLICATION_ID"] == app));
                Assert.Equal("5", (string)data["OtherRestrictions"].Single(m => (int)m["APPLICATION_ID"] == app)["RESTRICTION_VALUE"]);
            }
            finally { RemoveApplicationRows(app); }
        }

        [Fact]
        public void UserIsMappedToAnApplicationRole()
        {
            string user = NewUser("Start@123");
            var http = Host.BearerClient();
            try
            {
                Assert.Equal("\"Mapping Saved Successfully\"", Send(http, "api/ApplicationUserMapping/Save", new[] { new { APPLICATION_ID = app, USERID = UserId(user), ROLE_ID = 1, ROLE_START_DATE = "01/01/2026" } }));
                // a save that fails (a start date not in dd/MM/yyyy) leaves the saved mapping as it was
                Send(http, "api/ApplicationUserMapping/Save", new[] { new { APPLICATION_ID = app, USERID = UserId(user), ROLE_ID = 1, ROLE_START_DATE = "2026-02-01" } }, HttpStatusCode.InternalServerError);
                // The earlier mapping still reads with its first start date after the failed save.
                Assert.Contains("{\"APPLICATION_ID\":" + app + ".0,\"USERID\":" + UserId(user) + ".0,\"ROLE_ID\":1.0,\"ROLE_START_DATE\":\"01/01/2026\"", Send(http, "api/ApplicationUserMapping/GetData", null));
                Assert.Contains("\"APPLICATION_ID\":" + app + ".0,\"USERID\":" + UserId(user) + ".0", Send(http, "api/ApplicationUserMapping/GetDataForAppCombo", null));
            }
            finally { RemoveApplicationRows(app); }
        }

        [Fact]
        public void MenuExceptionIsSavedAndDeleted()
        {
            string user = NewUser("Start@123");
            var http = Host.BearerClient();
            try
            {
                int menu = NewMenu(http, app);
                // USERID goes as text; the same array is sent again to Delete.
                var exception = new[] { new { APPLICATION_ID = app, MENU_ID = menu, USERID = UserId(user).ToString(), EXCEPTION_TYPE = "Exclude" } };
                Assert.Equal("\"Record Saved Successfully\"", Send(http, "api/ApplicationUserMenuException/Save", exception));
                Assert.Contains("\"EXCEPTION_TYPE\":\"Exclude\",\"MENU_ID\":" + menu + ".0,\"MENU_DESC\":\"" + tag + "\"", Send(http, "api/ApplicationUserMenuException/GetData", null));
                Assert.Equal("\"Records Deleted Successfully\"", Send(http, "api/ApplicationUserMenuException/Delete", exception));
                // After the delete, the menu text of this test no longer appears among the
                // exceptions.
                Assert.DoesNotContain("\"MENU_DESC\":\"" + tag + "\"", Send(http, "api/ApplicationUserMenuException/GetData", null));
            }
            finally { RemoveApplicationRows(app); }
        }
    }
}
