/*
 * Resolves the current user name and answers questions about the logged-in user for the services.
 * GetUserName picks the name source from PelnoLor flags and the HTTP context. The other lookups
 * take that name, fetch the user's row through UserService, and in two cases cache the result in
 * CacheManager.UserInfo under the upper-cased name. The login check compares session values with
 * request cookies, and on success it refreshes the display name and sets no-cache headers.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Data;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;

namespace FenleRex.BelvaVia.Utils
{
    public class UserGlobals
    {
        /// <summary>
        /// The checks run in order. The web identity is used only outside testing mode, when
        /// running from web and when a context and user exist. Testing mode returns a fixed label.
        /// External lookup happens when not from web or when async. A web call with no HttpContext
        /// that is not async returns null.
        /// </summary>
        public static string GetUserName()
        {
            string user = null;
            if (!PelnoLor.GetTestingMode() && PelnoLor.GetFromWeb() && HttpContext.Current != null && HttpContext.Current.User != null)
                user = HttpContext.Current.User.Identity.Name;
            else if (PelnoLor.GetTestingMode())
                user = "Testing Mode";
            else if (!PelnoLor.GetFromWeb() || PelnoLor.GetFromAsync())
                user = PelnoLor.GetUserNameExternal();
                

            return user;
        }

        /// <summary>
        /// Returns "0" when no user row exists or ENTITY_ID is DBNull. This lookup reads the
        /// database on every call and does not use the cache.
        /// </summary>
        public static string GetEntityId()
        {
            UserService userService = new UserService();
            DataTable dt = userService.GetUserInfo(UserGlobals.GetUserName());

            string result = "0";
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["ENTITY_ID"] != System.DBNull.Value)
                {
                    result = dt.Rows[0]["ENTITY_ID"].ToString();
                }
            }
            return result;
        }

        public static string GetLoggedUserName()
        {

            DataTable dt = new DataTable();

            // The cache key is upper-cased, so names differing only in case share one entry.
            if (CacheManager.UserInfo.ContainsKey(UserGlobals.GetUserName().ToUpper()))
                dt = CacheManager.UserInfo[UserGlobals.GetUserName().ToUpper()];
            else
            {
                UserService userService = new UserService();
                dt = userService.GetUserInfo(UserGlobals.GetUserName());
                // On a miss the fetched table is cached, so later calls in this process skip the
                // database.
                CacheManager.UserInfo.Add(UserGlobals.GetUserName().ToUpper(), dt);
            }


            // "0" is returned as text when the user has no row or a null USERNAME.
            string result = "0";
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["USERNAME"] != System.DBNull.Value)
                {
                    result = dt.Rows[0]["USERNAME"].ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same cache path as GetLoggedUserName and returns 0 when no user row is found.
        /// </summary>
        public static int GetLoggedUserId()
        {

            DataTable dt = new DataTable();

            if (CacheManager.UserInfo.ContainsKey(UserGlobals.GetUserName().ToUpper()))
                dt = CacheManager.UserInfo[UserGlobals.GetUserName().ToUpper()];
            else
            {
                UserService userService = new UserService();
                dt = userService.GetUserInfo(UserGlobals.GetUserName());
                CacheManager.UserInfo.Add(UserGlobals.GetUserName().ToUpper(), dt);
            }


            int result = 0;
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["USERNAME"] != System.DBNull.Value)
                {
                    result = Convert.ToInt32(dt.Rows[0]["USERID"].ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// Valid only when the session holds USERNAME, USER and AuthToken, the AuthToken cookie
        /// matches the session token, and the session "sid" matches the ASP.NET_SessionId cookie. A
        /// session whose stored User has an empty or null FullName also fails. A session without
        /// USER_INFO_INSTANCE passes that second check.
        /// </summary>
        public static bool IsValidLoggedUser(HttpSessionState Session, HttpRequest Request)
        {

            if(!(Session["USERNAME"] != null && Session["USER"] != null && Session["AuthToken"] != null && Request.Cookies["AuthToken"] != null && Session["AuthToken"].ToString().Equals(Request.Cookies["AuthToken"].Value)) || Session["sid"] == null || Request.Cookies["ASP.NET_SessionId"] == null || !Session["sid"].ToString().Equals(Request.Cookies["ASP.NET_SessionId"].Value))
            {
                return false;
            }
            else if(Session["USER_INFO_INSTANCE"] != null && (((User)Session["USER_INFO_INSTANCE"]).FullName == null || ((User)Session["USER_INFO_INSTANCE"]).FullName.Length==0))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// An invalid login clears the stored user and redirects to the login page. A valid login
        /// refreshes the display name and then marks the response as not cacheable.
        /// </summary>
        public static void CheckForValidLogin(HttpSessionState Session, HttpRequest Request, HttpResponse Response)
        {
            if (!IsValidLoggedUser(Session, Request))
            {
                Session["USER_INFO_INSTANCE"] = null;
                Response.Redirect("~/Login.aspx");
            }
            else
            {
                try
                {
                    // Any exception here, such as a missing user row, is swallowed, so the headers
                    // below are still set.
                    User user = (User)Session["USER_INFO_INSTANCE"];
                    UserService userService = new UserService();
                    DataTable dt = userService.GetUserInfo(user.USERNAME);
                    string userFirstName = dt.Rows[0]["FIRST_NAME"].ToString();
                    string userLastName = dt.Rows[0]["LAST_NAME"].ToString();
                    string userFullName = userFirstName + " " + userLastName;
                    // Session["UserFullName"] is written only when the first and last name from
                    // the database differ from the stored FullName.
                    if (userFullName != user.FullName)
                    {
                        Session["UserFullName"] = userFullName;
                    }
                }
                catch (Exception)
                {
                }
                


                // Headers set earlier on this response are cleared before the no-cache headers are
                // added.
                Response.ClearHeaders();
                Response.AddHeader("Cache-Control", "no-cache, no-store, max-age=0, must-revalidate"); // HTTP 1.1.  
                Response.AddHeader("Pragma", "no-cache"); // HTTP 1.0.  
            }


        }
    }
}
