/*
 * Acts as an OWIN OAuth authorization server provider for the password grant.
 * GrantResourceOwnerCredentials checks the user name and password through UserService, builds a
 * name claim, and validates a bearer ticket whose properties come from CreateProperties. The
 * server then calls TokenEndpoint, which copies those properties into the token response, so the
 * user name comes back with the token. Client checks are split in two: token requests without a
 * client id pass ValidateClientAuthentication, and redirect URIs are accepted only for the public
 * client id given to the constructor.
 */
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.OAuth;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;

namespace FenleRex.WelneLix.CalvoVio.OAuth
{
    public class AppOAuthProvider : OAuthAuthorizationServerProvider
    {
        private readonly string _publicClientId;

        private UserService service = new UserService();
        /// <summary>
        /// Rejects null because ValidateClientRedirectUri compares against this id; an empty string
        /// is still accepted.
        /// </summary>
        public AppOAuthProvider(string publicClientId)
        {
            if (publicClientId == null)
            {
                throw new ArgumentNullException("publicClientId");
            }

            _publicClientId = publicClientId;
        }

        public override async Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            UserService userService = new UserService();

            User u = new User { USERNAME = context.UserName, PASSWORD = context.Password };
            User user = userService.ValidateUser(u);

            if (user == null) // if user is null user name and password fail
            {
                context.SetError("invalid_grant", "The user name or password is incorrect.");
                return;
            }

            var claims = new List<Claim>();
            claims.Add(new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", user.USERNAME));
            // One claim list feeds two identities. The Bearer one goes into the token ticket, and
            // the Cookies one is signed in on the current request through the OWIN authentication
            // manager.
            var oAuthClaimIdentity = new ClaimsIdentity(claims, "Bearer");
            var cookiesClaimIdentity = new ClaimsIdentity(claims, "Cookies");

            AuthenticationProperties properties = CreateProperties(user.USERNAME);
            AuthenticationTicket ticket = new AuthenticationTicket(oAuthClaimIdentity, properties);
            context.Validated(ticket);
            context.Request.Context.Authentication.SignIn(cookiesClaimIdentity);
        }

        public override Task TokenEndpoint(OAuthTokenEndpointContext context)
        {
            // Each property entry becomes a top-level field of the token response, so the userName
            // from CreateProperties appears next to access_token.
            foreach (KeyValuePair<string, string> property in context.Properties.Dictionary)
            {
                context.AdditionalResponseParameters.Add(property.Key, property.Value);
            }
            return Task.FromResult<object>(null);
        }

        public override Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            // Resource owner password credentials does not provide a client ID.
            if (context.ClientId == null)
            {
                context.Validated();
            }
            return Task.FromResult<object>(null);
        }

        public override Task ValidateClientRedirectUri(OAuthValidateClientRedirectUriContext context)
        {
            if (context.ClientId == _publicClientId)
            {
                // Takes the site root of the current request, so a call to /api/x on a host yields
                // that host's scheme and authority plus a single slash. Only an exact string match
                // with the redirect URI validates.
                Uri expectedRootUri = new Uri(context.Request.Uri, "/");
                if (expectedRootUri.AbsoluteUri == context.RedirectUri)
                {
                    context.Validated();
                }
            }
            return Task.FromResult<object>(null);
        }

        public static AuthenticationProperties CreateProperties(string userName)
        {
            IDictionary<string, string> data = new Dictionary<string, string>
            {
                { "userName", userName }
            };
            return new AuthenticationProperties(data);
        }
    }
}
