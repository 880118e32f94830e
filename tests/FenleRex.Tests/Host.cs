using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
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

        static readonly Lazy<string> adminToken = new Lazy<string>(() =>
        {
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
