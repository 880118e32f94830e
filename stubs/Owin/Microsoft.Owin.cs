// Stand-in for OWIN (Microsoft.Owin), which isn't served: the request and context members the code calls,
// over System.Web's HttpContext.
using System;
using System.Web;
using Microsoft.Owin.Security;

namespace Microsoft.Owin
{
    public interface IHeaderDictionary
    {
        string this[string key] { get; }
    }

    public interface IOwinRequest
    {
        Uri Uri { get; }
        IHeaderDictionary Headers { get; }
        IOwinContext Context { get; }
    }

    public interface IOwinContext
    {
        IOwinRequest Request { get; }
        IAuthenticationManager Authentication { get; }
    }

    public class OwinContext : IOwinContext
    {
        public OwinContext(HttpContext context)
        {
            Request = new OwinRequest(this, context);
            Authentication = new Host.SystemWeb.CookieAuthenticationManager(context);
        }

        public IOwinRequest Request { get; }
        public IAuthenticationManager Authentication { get; }
    }

    public class OwinRequest : IOwinRequest, IHeaderDictionary
    {
        private readonly HttpContext _context;

        public OwinRequest(IOwinContext owinContext, HttpContext context)
        {
            Context = owinContext;
            _context = context;
        }

        public Uri Uri => _context.Request.Url;
        public IHeaderDictionary Headers => this;
        public IOwinContext Context { get; }
        public string this[string key] => _context.Request.Headers[key];
    }
}

namespace Microsoft.Owin.Infrastructure
{
    public class SystemClock
    {
        public DateTimeOffset UtcNow
        {
            get
            {
                // Whole seconds, as tickets keep them.
                DateTime utcNow = DateTime.UtcNow;
                return new DateTimeOffset(utcNow.AddTicks(-(utcNow.Ticks % TimeSpan.TicksPerSecond)));
            }
        }
    }
}

namespace System.Web
{
    public static class HttpContextExtensions
    {
        /// <summary>
        /// Always gives a context; Katana's GetOwinContext throws InvalidOperationException when
        /// the request carries no OWIN environment.
        /// </summary>
        public static Microsoft.Owin.IOwinContext GetOwinContext(this HttpContext context)
        {
            return new Microsoft.Owin.OwinContext(context);
        }
    }
}
