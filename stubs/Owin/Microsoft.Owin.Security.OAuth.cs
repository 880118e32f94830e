// Stand-in for OWIN (Microsoft.Owin.Security.OAuth), which isn't served: the provider base class and the
// contexts the code's providers use, and the options the token endpoint module reads.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Owin.Security.OAuth
{
    public static class OAuthDefaults
    {
        public const string AuthenticationType = "Bearer";
    }

    /// <summary>
    /// Katana's options also have AllowInsecureHttp, false by default, under which the token
    /// endpoint is not served over plain HTTP; this module serves it on any scheme.
    /// </summary>
    public class OAuthAuthorizationServerOptions
    {
        public string TokenEndpointPath { get; set; }
        public OAuthAuthorizationServerProvider Provider { get; set; }
        public TimeSpan AccessTokenExpireTimeSpan { get; set; } = TimeSpan.FromMinutes(20);
    }

    public class OAuthAuthorizationServerProvider
    {
        public virtual Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context) { return Task.FromResult<object>(null); }
        public virtual Task ValidateClientRedirectUri(OAuthValidateClientRedirectUriContext context) { return Task.FromResult<object>(null); }
        public virtual Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context) { return Task.FromResult<object>(null); }
        public virtual Task GrantRefreshToken(OAuthGrantRefreshTokenContext context) { return Task.FromResult<object>(null); }
        public virtual Task TokenEndpoint(OAuthTokenEndpointContext context) { return Task.FromResult<object>(null); }
    }

    public abstract class BaseValidatingContext
    {
        protected BaseValidatingContext(IOwinContext context)
        {
            OwinContext = context;
        }

        public IOwinContext OwinContext { get; private set; }
        public IOwinRequest Request => OwinContext.Request;
        public bool IsValidated { get; private set; }
        public string Error { get; private set; }
        public string ErrorDescription { get; private set; }

        public virtual bool Validated()
        {
            IsValidated = true;
            return true;
        }

        public void SetError(string error, string errorDescription)
        {
            Error = error;
            ErrorDescription = errorDescription;
            IsValidated = false;
        }
    }

    public abstract class BaseValidatingTicketContext : BaseValidatingContext
    {
        protected BaseValidatingTicketContext(IOwinContext context, AuthenticationTicket ticket) : base(context)
        {
            Ticket = ticket;
        }

        public AuthenticationTicket Ticket { get; private set; }

        public bool Validated(AuthenticationTicket ticket)
        {
            Ticket = ticket;
            return Validated();
        }
    }

    /// <summary>
    /// ClientId is set from the constructor; in Katana it stays null until the provider calls
    /// Validated(clientId), which this stub lacks.
    /// </summary>
    public class OAuthValidateClientAuthenticationContext : BaseValidatingContext
    {
        public OAuthValidateClientAuthenticationContext(IOwinContext context, string clientId) : base(context)
        {
            ClientId = clientId;
        }

        public string ClientId { get; private set; }
    }

    public class OAuthValidateClientRedirectUriContext : BaseValidatingContext
    {
        public OAuthValidateClientRedirectUriContext(IOwinContext context, string clientId, string redirectUri) : base(context)
        {
            ClientId = clientId;
            RedirectUri = redirectUri;
        }

        public string ClientId { get; private set; }
        public string RedirectUri { get; private set; }
    }

    public class OAuthGrantResourceOwnerCredentialsContext : BaseValidatingTicketContext
    {
        public OAuthGrantResourceOwnerCredentialsContext(IOwinContext context, string userName, string password)
            : base(context, null)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }
        public string Password { get; private set; }
    }

    public class OAuthGrantRefreshTokenContext : BaseValidatingTicketContext
    {
        public OAuthGrantRefreshTokenContext(IOwinContext context, AuthenticationTicket ticket) : base(context, ticket)
        {
        }
    }

    public class OAuthTokenEndpointContext
    {
        public OAuthTokenEndpointContext(AuthenticationTicket ticket)
        {
            Properties = ticket.Properties;
            AdditionalResponseParameters = new Dictionary<string, object>(StringComparer.Ordinal);
        }

        public AuthenticationProperties Properties { get; private set; }
        public IDictionary<string, object> AdditionalResponseParameters { get; private set; }
    }
}
