// Stand-in for OWIN (Microsoft.Owin.Security, .Infrastructure, .Cookies), which isn't served: the types and
// members the code calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.Owin.Security
{
    public class AuthenticationProperties
    {
        private const string IssuedUtcKey = ".issued";
        private const string ExpiresUtcKey = ".expires";

        public AuthenticationProperties() : this(null) { }

        public AuthenticationProperties(IDictionary<string, string> dictionary)
        {
            Dictionary = dictionary ?? new Dictionary<string, string>(StringComparer.Ordinal);
        }

        public IDictionary<string, string> Dictionary { get; }

        public DateTimeOffset? IssuedUtc
        {
            get { return Get(IssuedUtcKey); }
            set { Set(IssuedUtcKey, value); }
        }

        public DateTimeOffset? ExpiresUtc
        {
            get { return Get(ExpiresUtcKey); }
            set { Set(ExpiresUtcKey, value); }
        }

        private DateTimeOffset? Get(string key)
        {
            string value;
            DateTimeOffset result;
            if (Dictionary.TryGetValue(key, out value) &&
                DateTimeOffset.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result))
                return result;
            return null;
        }

        private void Set(string key, DateTimeOffset? value)
        {
            if (value.HasValue)
                Dictionary[key] = value.Value.ToString("r", CultureInfo.InvariantCulture);
            else
                Dictionary.Remove(key);
        }
    }

    public class AuthenticationTicket
    {
        public AuthenticationTicket(ClaimsIdentity identity, AuthenticationProperties properties)
        {
            Identity = identity;
            Properties = properties ?? new AuthenticationProperties();
        }

        public ClaimsIdentity Identity { get; private set; }
        public AuthenticationProperties Properties { get; private set; }
    }

    /// <summary>
    /// Only SignIn is declared; Katana's IAuthenticationManager also has SignOut, Challenge,
    /// AuthenticateAsync and the User property.
    /// </summary>
    public interface IAuthenticationManager
    {
        void SignIn(params ClaimsIdentity[] identities);
    }
}

namespace Microsoft.Owin.Security.Infrastructure
{
    public interface IAuthenticationTokenProvider
    {
        void Create(AuthenticationTokenCreateContext context);
        Task CreateAsync(AuthenticationTokenCreateContext context);
        void Receive(AuthenticationTokenReceiveContext context);
        Task ReceiveAsync(AuthenticationTokenReceiveContext context);
    }

    public class AuthenticationTokenCreateContext
    {
        public AuthenticationTokenCreateContext(IOwinContext context, AuthenticationTicket ticket)
        {
            OwinContext = context;
            Ticket = ticket;
        }

        public IOwinContext OwinContext { get; private set; }
        public AuthenticationTicket Ticket { get; private set; }
        public string Token { get; private set; }

        public void SetToken(string tokenValue)
        {
            Token = tokenValue;
        }
    }

    public class AuthenticationTokenReceiveContext
    {
        public AuthenticationTokenReceiveContext(IOwinContext context, string token)
        {
            OwinContext = context;
            Token = token;
        }

        public IOwinContext OwinContext { get; private set; }
        public string Token { get; private set; }
        public AuthenticationTicket Ticket { get; private set; }

        public void SetTicket(AuthenticationTicket ticket)
        {
            Ticket = ticket;
        }
    }
}

namespace Microsoft.Owin.Security.Cookies
{
    public static class CookieAuthenticationDefaults
    {
        public const string AuthenticationType = "Cookies";
        public const string CookiePrefix = ".AspNet.";
    }
}
