/*
 * Gives static helpers for the signed-in web user. GetEntityId and GetLoggedUserName take the
 * identity name, fetch that user's row through UserService and read one column from it, falling
 * back to "0" when no row exists or the column is DB null. CheckForValidLogin uses the User object
 * cached in session state instead: a missing or nameless one clears that session slot and
 * redirects to the login page. Otherwise it re-reads the user's first and last name, stores a
 * changed full name in session, and sets no-cache response headers.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;

namespace FenleRex.WelneLix.CalvoVio
{
    public class UserGlobals
    {
        public static string GetUserName()
        {
            return HttpContext.Current.User.Identity.Name;
        }

        public static string GetEntityId()
        {
            DataTable dtSelect = new UserService().GetUserInfo(GetUserName());
            // "0" is what callers get both when the lookup returns no rows and when ENTITY_ID is
            // DB null, so those two cases look the same to them.
            string entityId = "0";
            if (dtSelect.Rows.Count > 0 && dtSelect.Rows[0]["ENTITY_ID"] != DBNull.Value)
            {
                entityId = dtSelect.Rows[0]["ENTITY_ID"].ToString();
            }
            return entityId;
        }

        public static string GetLoggedUserName()
        {
            DataTable dtSelect = new UserService().GetUserInfo(GetUserName());
            string userName = "0";
            if (dtSelect.Rows.Count > 0 && dtSelect.Rows[0]["USERNAME"] != DBNull.Value)
            {
                userName = dtSelect.Rows[0]["USERNAME"].ToString();
            }
            return userName;
        }

        public static void CheckForValidLogin(System.Web.SessionState.HttpSessionState Session,HttpResponse Response)
        {
            // The cast throws InvalidCastException if something other than a User was stored under
            // this key.
            User UserInfo = (User)Session["USER_INFO_INSTANCE"];
            if (UserInfo == null || UserInfo.FullName == null || UserInfo.FullName.Length == 0)
            {
                Session["USER_INFO_INSTANCE"] = null;
                Response.Redirect("~/Login.aspx");
            }
            else
            {
                // Any failure in this refresh, including a lookup with no rows making Rows[0]
                // throw, is swallowed, so the cache headers below are still set and the request
                // goes on.
                try
                {
                    DataTable dtUsers = new UserService().GetUserInfo(UserInfo.USERNAME);
                    string firstName = dtUsers.Rows[0]["FIRST_NAME"].ToString();
                    string lastName = dtUsers.Rows[0]["LAST_NAME"].ToString();
                    string fullName = firstName + " " + lastName;
                    // Only a changed name is written, and to the separate UserFullName key; the
                    // cached User object keeps its old FullName.
                    if (fullName != UserInfo.FullName)
                        Session["UserFullName"] = fullName;
                }
                catch (Exception exSub)
                {

                }

                // Existing headers are cleared first, then directives are added that tell browsers
                // and proxies not to store the page. A page reached by going back is fetched again
                // and passes through this check.
                Response.ClearHeaders();
                Response.AddHeader("Cache-Control", "no-cache, no-store, max-age=0, must-revalidate");
                Response.AddHeader("Pragma", "no-cache");
            }
        }

       
    }
}
