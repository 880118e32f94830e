using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The host that start.sh runs on 127.0.0.1:8080, and the two ways the tests sign in to it: the admin's
    /// bearer token from /token, and a Web Forms post-back with the page's hidden state fields.
    /// </summary>
    public static class Host
    {
        public const string Url = "http://127.0.0.1:8080/";

        /// <summary>
        /// Held by every sign-in of the tests: the code caches a user's record and menu in plain dictionaries on first
        /// use, so the classes, running side by side, sign in one at a time.
        /// </summary>
        public static readonly object SignInLock = new object();

        static readonly Lazy<string> adminToken = new Lazy<string>(() =>
        {
            lock (SignInLock)
            using (var http = new HttpClient { BaseAddress = new Uri(Url) })
            {
                var r = http.PostAsync("token", new FormUrlEncodedContent(new Dictionary<string, string>
                    { { "grant_type", "password" }, { "username", "admin" }, { "password", "Admin@12345" } })).Result;
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                return Regex.Match(r.Content.ReadAsStringAsync().Result, "\"access_token\":\"([^\"]+)\"").Groups[1].Value;
            }
        });

        /// <summary>A client signed in as admin with a bearer token.</summary>
        public static HttpClient BearerClient()
        {
            var http = new HttpClient { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(5) };
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", adminToken.Value);
            return http;
        }

        /// <summary>
        /// A client signed in as admin through Login.aspx, with the application chosen on AppSelection (branch 1),
        /// as a user opens the screens from the menu; the Web API answers it by the sign-in cookie too.
        /// </summary>
        public static HttpClient PageClient(int applicationId)
        {
            lock (SignInLock)
                return SignedIn(applicationId);
        }

        static HttpClient SignedIn(int applicationId)
        {
            var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
                { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(5) };
            string page = http.GetStringAsync("Login.aspx").Result;
            var r = PostBack(http, "Login.aspx", page, new Dictionary<string, string>
                { { "txtUsername", "admin" }, { "txtPassword", "Admin@12345" }, { "btnLogin", "Sign in" } });
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            r = http.GetAsync("AppSelection.aspx").Result;
            if (r.StatusCode == HttpStatusCode.OK)
                r = PostBack(http, "AppSelection.aspx", r.Content.ReadAsStringAsync().Result, new Dictionary<string, string>
                    { { "Select1", "1" }, { "APPLICATION_ID", applicationId.ToString() }, { "BRANCH_ID", "1" }, { "btnLogin", "Continue" } });
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            return http;
        }

        /// <summary>Opens a screen as the menu does and returns its HTML; it must answer 200 with the master's menu.</summary>
        public static string OpenPage(HttpClient http, string path)
        {
            var r = http.GetAsync(path).Result;
            string html = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + " answered " + (int)r.StatusCode + ": " + html);
            return html;
        }

        /// <summary>
        /// Posts a body to a route as a page's script does (a JSON string as it is, else the object as JSON); the answer
        /// must be 200 or the 400 of a mistake the code checks.
        /// </summary>
        public static string Post(HttpClient http, string route, object body)
        {
            var r = http.PostAsync(route, new StringContent(body as string ?? JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            string text = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK || r.StatusCode == HttpStatusCode.BadRequest, route + " answered " + (int)r.StatusCode + ": " + text);
            return text;
        }

        /// <summary>The message of an answer: a checked mistake's {message}, a JSON string, or the text itself.</summary>
        public static string Message(string answer)
        {
            return answer.StartsWith("{") ? (string)JObject.Parse(answer)["message"] : answer.StartsWith("\"") ? JsonConvert.DeserializeObject<string>(answer) : answer;
        }

        /// <summary>
        /// Opens a report page as its parameter page does, the fields posted as a plain form (or, with post false, in the
        /// query string), and gives its HTML, checked to be answered 200.
        /// </summary>
        public static string OpenReport(HttpClient http, string path, IEnumerable<KeyValuePair<string, string>> fields, bool post = true)
        {
            var form = new FormUrlEncodedContent(fields);
            var r = post ? http.PostAsync(path, form).Result : http.GetAsync(path + "?" + form.ReadAsStringAsync().Result).Result;
            string html = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + " answered " + (int)r.StatusCode + ": " + html);
            return html;
        }

        /// <summary>Posts a Web Forms page back with its hidden state fields and the given values.</summary>
        public static HttpResponseMessage PostBack(HttpClient http, string path, string page, Dictionary<string, string> values)
        {
            var form = new Dictionary<string, string>(values);
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            return http.PostAsync(path, new FormUrlEncodedContent(form)).Result;
        }
    }
}
