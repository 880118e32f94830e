// Stand-in for OWIN's host in ASP.NET (Microsoft.Owin.Host.SystemWeb), which isn't served: an IHttpModule that
// serves the OAuth token endpoint through the app's provider, and sets the request's principal from an
// "Authorization: Bearer" token or from the sign-in cookie that IAuthenticationManager.SignIn writes.
// Tickets are protected with MachineKey, as Katana does under IIS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Claims;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;
using Microsoft.Owin.Infrastructure;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;
using Microsoft.Owin.Security.OAuth;

namespace Microsoft.Owin.Host.SystemWeb
{
    public class OwinHttpModule : IHttpModule
    {
        /// <summary>Set at application start; null leaves the token endpoint off.</summary>
        public static OAuthAuthorizationServerOptions OAuthOptions { get; set; }

        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) => OnAuthenticateRequest(((HttpApplication)sender).Context);
        }

        public void Dispose() { }

        private static void OnAuthenticateRequest(HttpContext context)
        {
            AuthenticationTicket ticket = null;
            string authorization = context.Request.Headers["Authorization"];
            if (authorization != null && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                ticket = TicketProtector.Unprotect(authorization.Substring(7).Trim(), TicketProtector.AccessTokenPurpose);
            else if (context.Request.Cookies[CookieAuthenticationManager.CookieName] != null)
                ticket = TicketProtector.Unprotect(context.Request.Cookies[CookieAuthenticationManager.CookieName].Value, TicketProtector.CookiePurpose);
            // A ticket with no ExpiresUtc is refused here, while Katana's bearer and cookie
            // handlers accept it; the sign-in cookie is also never renewed on use, unlike Katana's
            // default sliding expiration.
            if (ticket != null && ticket.Properties.ExpiresUtc.HasValue && ticket.Properties.ExpiresUtc.Value >= new SystemClock().UtcNow)
            {
                var principal = new ClaimsPrincipal(ticket.Identity);
                context.User = principal;
                Thread.CurrentPrincipal = principal;
            }

            var options = OAuthOptions;
            if (options != null && context.Request.HttpMethod == "POST" &&
                string.Equals(context.Request.Path, options.TokenEndpointPath, StringComparison.OrdinalIgnoreCase))
            {
                InvokeTokenEndpoint(context, options);
                context.ApplicationInstance.CompleteRequest();
            }
        }

        private static void InvokeTokenEndpoint(HttpContext context, OAuthAuthorizationServerOptions options)
        {
            var owinContext = new OwinContext(context);
            var form = context.Request.Form;
            string clientId = form["client_id"];

            var clientContext = new OAuthValidateClientAuthenticationContext(owinContext, clientId);
            options.Provider.ValidateClientAuthentication(clientContext).GetAwaiter().GetResult();
            if (!clientContext.IsValidated)
            {
                WriteError(context, clientContext.Error ?? "invalid_client", clientContext.ErrorDescription);
                return;
            }

            // Only the password grant is served; Katana also runs client_credentials,
            // refresh_token and authorization_code through the provider, which here all get
            // unsupported_grant_type.
            if (form["grant_type"] != "password")
            {
                WriteError(context, "unsupported_grant_type", null);
                return;
            }
            var grantContext = new OAuthGrantResourceOwnerCredentialsContext(owinContext, form["username"], form["password"]);
            options.Provider.GrantResourceOwnerCredentials(grantContext).GetAwaiter().GetResult();
            if (!grantContext.IsValidated || grantContext.Ticket == null)
            {
                WriteError(context, grantContext.Error ?? "invalid_grant", grantContext.ErrorDescription);
                return;
            }

            AuthenticationTicket ticket = grantContext.Ticket;
            DateTimeOffset now = new SystemClock().UtcNow;
            ticket.Properties.IssuedUtc = now;
            ticket.Properties.ExpiresUtc = now.Add(options.AccessTokenExpireTimeSpan);

            var tokenContext = new OAuthTokenEndpointContext(ticket);
            options.Provider.TokenEndpoint(tokenContext).GetAwaiter().GetResult();

            var body = new Dictionary<string, object>
            {
                { "access_token", TicketProtector.Protect(ticket, TicketProtector.AccessTokenPurpose) },
                { "token_type", "bearer" },
                { "expires_in", (long)options.AccessTokenExpireTimeSpan.TotalSeconds },
            };
            foreach (var parameter in tokenContext.AdditionalResponseParameters)
                body[parameter.Key] = parameter.Value;
            WriteJson(context, 200, body);
        }

        private static void WriteError(HttpContext context, string error, string errorDescription)
        {
            var body = new Dictionary<string, object> { { "error", error } };
            if (errorDescription != null)
                body.Add("error_description", errorDescription);
            WriteJson(context, 400, body);
        }

        private static void WriteJson(HttpContext context, int statusCode, Dictionary<string, object> body)
        {
            context.Response.Clear();
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = "application/json";
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            context.Response.Write(new JavaScriptSerializer().Serialize(body));
        }
    }

    /// <summary>IAuthenticationManager.SignIn: writes the identity into the protected sign-in cookie.</summary>
    public class CookieAuthenticationManager : IAuthenticationManager
    {
        public const string CookieName = CookieAuthenticationDefaults.CookiePrefix + CookieAuthenticationDefaults.AuthenticationType;
        public static readonly TimeSpan ExpireTimeSpan = TimeSpan.FromDays(14);

        private readonly HttpContext _context;

        public CookieAuthenticationManager(HttpContext context)
        {
            _context = context;
        }

        public void SignIn(params ClaimsIdentity[] identities)
        {
            DateTimeOffset now = new SystemClock().UtcNow;
            var properties = new AuthenticationProperties { IssuedUtc = now, ExpiresUtc = now.Add(ExpireTimeSpan) };
            // Only the first identity is written, and it goes straight into the response cookie;
            // Katana's SignIn only records a grant that the cookie middleware turns into the
            // cookie when the response starts.
            string value = TicketProtector.Protect(new AuthenticationTicket(identities[0], properties), TicketProtector.CookiePurpose);
            _context.Response.Cookies.Set(new HttpCookie(CookieName, value) { HttpOnly = true, Path = "/" });
        }
    }

    /// <summary>Serializes a ticket (claims and properties) and protects it with MachineKey.</summary>
    public static class TicketProtector
    {
        public const string AccessTokenPurpose = "Access_Token";
        public const string CookiePurpose = "Cookies";

        public static string Protect(AuthenticationTicket ticket, string purpose)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                var claims = new List<Claim>(ticket.Identity.Claims);
                writer.Write(ticket.Identity.AuthenticationType ?? "");
                writer.Write(claims.Count);
                // Each claim keeps only its type and value; Katana's ticket serializer also keeps
                // value type, issuer and original issuer, so those come back as defaults here.
                foreach (Claim claim in claims)
                {
                    writer.Write(claim.Type);
                    writer.Write(claim.Value);
                }
                writer.Write(ticket.Properties.Dictionary.Count);
                foreach (var property in ticket.Properties.Dictionary)
                {
                    writer.Write(property.Key);
                    writer.Write(property.Value ?? "");
                }
                writer.Flush();
                return HttpServerUtility.UrlTokenEncode(MachineKey.Protect(stream.ToArray(), "Microsoft.Owin", purpose));
            }
        }

        public static AuthenticationTicket Unprotect(string protectedText, string purpose)
        {
            try
            {
                byte[] data = MachineKey.Unprotect(HttpServerUtility.UrlTokenDecode(protectedText), "Microsoft.Owin", purpose);
                using (var reader = new BinaryReader(new MemoryStream(data)))
                {
                    string authenticationType = reader.ReadString();
                    var claims = new List<Claim>();
                    for (int count = reader.ReadInt32(); count > 0; count--)
                        claims.Add(new Claim(reader.ReadString(), reader.ReadString()));
                    var dictionary = new Dictionary<string, string>(StringComparer.Ordinal);
                    for (int count = reader.ReadInt32(); count > 0; count--)
                        dictionary[reader.ReadString()] = reader.ReadString();
                    return new AuthenticationTicket(new ClaimsIdentity(claims, authenticationType), new AuthenticationProperties(dictionary));
                }
            }
            catch (Exception)
            {
                // A token that is malformed, tampered with or from another key is no sign-in.
                return null;
            }
        }
    }
}
