/*
 * Runs as a Web API message handler ahead of the requests it is registered for, and decides
 * whether each request continues down the pipeline or gets an immediate 401 with a JSON message.
 * It copies the authtoken and ASP.NET session cookie values into request properties. When the
 * current user has a claims identity, it compares those values with the decrypted AuthToken and
 * sid claims issued by OAuthCustomeTokenProvider. If that passes and an X-ApiKey header is
 * present, the key must equal the configured public key, and a match installs a public-user
 * principal.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.CalvoVio
{
    public class SolletixPublicApiHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var authorized = true;
            IEnumerable<string> values = null;

            if (request.Headers.TryGetValues("Cookie", out values))
            {
                string cookie = values.First();
                // Only the first Cookie header value is read. Its pairs are split on semicolons
                // and matched by case-insensitive substring.
                string[] keyValuePairs = values.First().Split(new char[] { ';' });
                foreach (var keyValuePair in keyValuePairs)
                {
                    if (keyValuePair.Trim().ToLower().Contains("authtoken"))
                    {
                        var token = keyValuePair.Split(new char[] { '=' })[1].Trim();
                        if (!request.Properties.ContainsKey(token))
                            request.Properties["AuthToken"] = token;
                        if (request.Properties["AuthToken"].ToString() != token)
                            authorized = false;
                    }
                    if (keyValuePair.Trim().ToLower().Contains("asp.net_sessionid"))
                    {
                        var token = keyValuePair.Split(new char[] { '=' })[1].Trim();
                        if (!request.Properties.ContainsKey(token))
                            request.Properties["sid"] = token;
                        if (request.Properties["sid"].ToString() != token)
                            authorized = false;
                    }
                }
                // The claim values are stored encrypted in the token, so they are decrypted before
                // being compared with the cookie values; a mismatch on either pair rejects the
                // request.
                var oauthIdentity = HttpContext.Current.User.Identity as ClaimsIdentity;

                if (oauthIdentity != null)
                {
                    var claims = oauthIdentity.Claims;
                    if (oauthIdentity.FindFirst("AuthToken") != null && request.Properties.ContainsKey("AuthToken"))
                    {
                        string oauthIdentityToken = ZealEncryption.Decrypt(oauthIdentity.FindFirst("AuthToken").Value);
                        string requestToken = request.Properties["AuthToken"].ToString();
                        if (oauthIdentityToken != requestToken)
                            authorized = false;
                    }
                    if (oauthIdentity.FindFirst("sid") != null && request.Properties.ContainsKey("sid"))
                    {
                        string oauthIdentityToken = ZealEncryption.Decrypt(oauthIdentity.FindFirst("sid").Value);
                        string requestToken = request.Properties["sid"].ToString();
                        if (oauthIdentityToken != requestToken)
                            authorized = false;
                    }

                }


            }
            if (authorized)
            {
                // Requests without an X-ApiKey header pass on unchanged. When the header is
                // present, its value must equal PelnoLor.GetPublicApiKey exactly.
                if (request.Headers.TryGetValues("X-ApiKey", out values))
                {
                    string key = values.First();
                    string publickApiKey = PelnoLor.GetPublicApiKey();
                    if (key != publickApiKey)
                        authorized = false;
                    if (authorized)
                    {
                        Claim claim = new Claim("Public Solletix User", "PublicUser");
                        ClaimsIdentity identity = new ClaimsIdentity(new[] { claim }, "ApiKey");
                        ClaimsPrincipal principal = new ClaimsPrincipal(identity);
                        // A matching key replaces the thread principal with an ApiKey identity
                        // that holds a single public-user claim.
                        Thread.CurrentPrincipal = principal;
                    }
                }
            }
            if (!authorized)
            {
                HttpResponseMessage unauth = new HttpResponseMessage();
                unauth.StatusCode = HttpStatusCode.Unauthorized;
                unauth.Content = new StringContent(
                    JsonConvert.SerializeObject("Authorization has been denied for this request."));
                // Returns an already-completed task holding the 401, so the inner handlers and the
                // controller never run.
                var tcs = new TaskCompletionSource<HttpResponseMessage>();
                tcs.SetResult(unauth);
                return tcs.Task;
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
