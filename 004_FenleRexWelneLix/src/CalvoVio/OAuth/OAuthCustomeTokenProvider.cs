/*
 * Grants OWIN OAuth bearer tokens for the password flow. It accepts either an encrypted user name
 * of the form guid~authToken~userId with an encrypted password, or a plain user name and password
 * looked up in the user table. After UserService validates the credentials, customer users must
 * map to a client id. The ticket then carries the user name plus encrypted AuthToken and sid
 * claims, and its properties carry the user name, the encrypted token and, for customers, profile
 * fields. TokenEndpoint copies those properties into the token response, and GrantRefreshToken
 * reissues a ticket from the previous identity.
 */
using Microsoft.Owin.Security.OAuth;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Infrastructure;
using Microsoft.Owin.Security;
using FenleRex.BelvaVia;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.NewSecurity;
using FenleRex.WelneLix.Services;

namespace FenleRex.WelneLix.CalvoVio.OAuth
{
    public class OAuthCustomeTokenProvider : OAuthAuthorizationServerProvider
    {

        public override Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            // The whole grant runs on a thread-pool task, and exceptions are caught at the end and
            // turned into invalid_grant rather than propagating.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    UserService userService = new UserService();
                    String guid = null, authToken = null, userId = null;
                    User user = null;
                    User u = new User();
                    bool throwExceptionBase64 = false;
                    bool userNameParsed = false;
                    try
                    {
                        // A user name that decrypts to a~b~42 gives guid a, authToken b and userId
                        // 42. With fewer than three parts an index throws before userNameParsed is
                        // set, which sends the request to the plain path.
                        string userNameString = ZealEncryption.Decrypt(context.UserName);
                        guid = userNameString.Split('~')[0];
                        authToken = userNameString.Split('~')[1];
                        userId = userNameString.Split('~')[2];
                        userNameParsed = true;
                        u = new User { USERID = Convert.ToInt32(userId), PASSWORD = ZealEncryption.Decrypt(context.Password) };
                    }
                    catch (Exception ex)
                    {
                        // A failure before the username parts are read, or a Base-64 error message,
                        // means the username was not encrypted, so the plain-username path is taken.
                        // The message match relies on exact framework error text.
                        if (!userNameParsed ||
                            ex.Message.Contains("Invalid length for a Base-64 char array or string.") ||
                            ex.Message.Contains("The input is not a valid Base-64 string"))
                            throwExceptionBase64 = true;
                        else
                        {
                            LogHelper.WriteError(ex);
                            context.SetError("invalid_grant", "Either email or password is incorrect");
                        }
                    }
                    if (throwExceptionBase64)
                    {
                        // On the plain path the session and auth tokens are fresh random GUIDs.
                        // The user id comes from the first row that GetUserInfo returns for the
                        // raw user name.
                        guid = Guid.NewGuid().ToString();
                        authToken = Guid.NewGuid().ToString();
                        DataTable dt = new UserService().GetUserInfo(context.UserName);
                        if (dt.Rows.Count == 0)
                            context.SetError("invalid_grant", "Either user id or password is incorrect");
                        else
                        {
                            userId = dt.Rows[0]["USERID"].ToString();
                            u = new User { USERID = Convert.ToInt32(userId), PASSWORD = context.Password };
                        }
                    }

                    // Both paths hand ValidateUser a user id and a plain-text password; a null
                    // result means the pair did not match.
                    user = userService.ValidateUser(u);

                    if (user == null) // if user is null user name and password fail
                    {
                        context.SetError("invalid_grant", "Either user id or password is incorrect");
                        return;
                    }
                    // Looks up the client id mapped to the user name. A zero for a customer-role
                    // user ends the grant, while other roles go ahead with whatever id comes back.
                    int clientId = new CommonParamsGLASService().GetClientIdForLoggedInUser(new BaseDTO { OrgId = 5 }, user.USERNAME);
                    // means customer user is there but their is no customer with those user credentials
                    if (clientId == 0 && user.UserRole == "customer")
                    {
                        context.SetError("invalid_grant", "No Customer Mapped to this user account");
                        return;
                    }
                    UserVM ereqUser = new UserVM
                    {
                        FirstName = user.FIRST_NAME,
                        LastName = user.LAST_NAME,
                        Email = user.EMAIL,
                        Picture = user.PICTURE,
                        PhoneNo = user.PHONE,
                        UserRole = user.UserRole,

                    };

                    // AuthToken and sid are stored encrypted. SolletixPublicApiHandler decrypts
                    // them and compares them with the authtoken and session cookies of later
                    // requests.
                    var claims = new List<Claim>()
                    {
                        new Claim(ClaimTypes.Sid, Convert.ToString(user.USERNAME)),
                        new Claim(ClaimTypes.Name, user.USERNAME),
                        new Claim("AuthToken",ZealEncryption.Encrypt(authToken)),
                        new Claim("sid",ZealEncryption.Encrypt(guid)),

                    };

                    IDictionary<string, string> data = new Dictionary<string, string>
                                                       {
                                                           { "userName", user.USERNAME },
                                                           { "AuthToken", ZealEncryption.Encrypt(authToken) },
                                                       };


                    // Only customer-role users get the profile fields. Each null profile value
                    // becomes an empty string, and every entry reaches the token response through
                    // TokenEndpoint.
                    if (user.UserRole == "customer")
                    {
                        data.Add("FirstName", ereqUser.FirstName == null ? "" : ereqUser.FirstName);
                        data.Add("LastName", ereqUser.LastName == null ? "" : ereqUser.LastName);
                        data.Add("Email", ereqUser.Email == null ? "" : ereqUser.Email);
                        data.Add("Picture", ereqUser.Picture == null ? "" : ereqUser.Picture);
                        data.Add("CNICNo", "1111122222333");
                        data.Add("ClientId", clientId.ToString() ?? "");
                        data.Add("Address", "1 Sample Road, Example Town");
                        data.Add("PhoneNo", ereqUser.PhoneNo == null ? "" : ereqUser.PhoneNo);
                        data.Add("UserRole", ereqUser.UserRole == null ? "" : ereqUser.UserRole);
                    }

                    AuthenticationProperties properties = new AuthenticationProperties(data);
                    var oauthIdentity = new ClaimsIdentity(claims, OAuthDefaults.AuthenticationType);

                    AuthenticationTicket ticket = new AuthenticationTicket(oauthIdentity, properties);
                    context.Validated(ticket);
                }
                catch (Exception e)
                {
                    LogHelper.WriteError(e);
                    context.SetError("invalid_grant", "Either user id or password is incorrect");
                }
            });
        }

        /// <summary>
        /// Builds a new identity from the existing claims and reuses the same properties, so a
        /// refreshed token keeps the original AuthToken, sid and profile data.
        /// </summary>
        public override Task GrantRefreshToken(OAuthGrantRefreshTokenContext context)
        {
            var originalClient = context.Ticket.Identity;

            // chance to change authentication ticket for refresh token requests
            var newIdentity = new ClaimsIdentity(originalClient);
            var newTicket = new AuthenticationTicket(newIdentity, context.Ticket.Properties);
            context.Validated(newTicket);

            return Task.FromResult<object>(null);
        }

        public override Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            // Only requests without a client id are validated. A request that names a client is
            // left unvalidated, which the OAuth server treats as a failed client check.
            if (context.ClientId == null)
                context.Validated();
            return Task.FromResult<object>(null);
        }

        public override Task TokenEndpoint(OAuthTokenEndpointContext context)
        {
            foreach (KeyValuePair<string, string> property in context.Properties.Dictionary)
            {
                // The .issued and .expires entries are rewritten from IssuedUtc and ExpiresUtc in
                // the round-trip "o" format in UTC, so clients get ISO 8601 timestamps. Every
                // other property is copied as stored.
                if (property.Key == ".issued")
                {
                    context.AdditionalResponseParameters.Add(property.Key, context.Properties.IssuedUtc.Value.UtcDateTime.ToString("o"));
                }
                else if (property.Key == ".expires")
                {
                    context.AdditionalResponseParameters.Add(property.Key, context.Properties.ExpiresUtc.Value.UtcDateTime.ToString("o"));
                }
                else
                {
                    context.AdditionalResponseParameters.Add(property.Key, property.Value);
                }
            }
            return Task.FromResult<object>(null);
        }
    }
}
