/*
 * Issues and redeems refresh tokens held only in process memory. CreateAsync stores a copy of the
 * access ticket under a new GUID string and hands that GUID out as the token, and ReceiveAsync
 * removes the entry and restores its ticket.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Infrastructure;

namespace FenleRex.WelneLix.CalvoVio.OAuth
{
    public class OAuthCustomRefreshTokenProvider : IAuthenticationTokenProvider
    {

        /// <summary>
        /// Static, so every provider instance shares one store. Entries are lost when the process
        /// restarts and are removed only when redeemed.
        /// </summary>
        private static ConcurrentDictionary<string, AuthenticationTicket> _refreshTokens = new ConcurrentDictionary<string, AuthenticationTicket>();
        public async Task CreateAsync(AuthenticationTokenCreateContext context)
        {
            var guid = Guid.NewGuid().ToString();
            // Copies the ticket properties but gives the refresh ticket its own expiry, 40 minutes
            // after creation.
            var refreshTokenProperties = new AuthenticationProperties(context.Ticket.Properties.Dictionary)
            {
                IssuedUtc = context.Ticket.Properties.IssuedUtc,
                ExpiresUtc = DateTime.UtcNow.AddMinutes(40)
            };
            var refreshTokenTicket = await Task.Run(() => new AuthenticationTicket(context.Ticket.Identity, refreshTokenProperties));
            _refreshTokens.TryAdd(guid, refreshTokenTicket);

            context.SetToken(guid);
        }
        public async Task ReceiveAsync(AuthenticationTokenReceiveContext context)
        {
            string authHeader = await Task.Run(() => context.OwinContext.Request.Headers["Authorization"]);
            AuthenticationTicket ticket;
            // TryRemove makes each token single-use: a second redemption finds no entry, sets no
            // ticket, and the refresh fails.
            if (_refreshTokens.TryRemove(context.Token, out ticket))
                context.SetTicket(ticket);
        }

        public void Create(AuthenticationTokenCreateContext context)
        {
        }

        public void Receive(AuthenticationTokenReceiveContext context)
        {
        }
    }
}
