using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.WelneLix.Models.SystemParameters.Security;

namespace FenleRex.WelneLix.CalvoVio
{
    //Global configuration parameters 

    public class PortfolioGlobals
    {
        /// <summary>
        /// Both getters read the same session key, so each works only if the stored object is of
        /// the type it casts to.
        /// </summary>
        public static LoggedUser GetUserObjOld(System.Web.SessionState.HttpSessionState Session)
        {
            return (LoggedUser)Session["USER_INFO_INSTANCE"];
        }

        public static User GetUserObj(System.Web.SessionState.HttpSessionState Session)
        {
            return (User)Session["USER_INFO_INSTANCE"];
        }



        public static bool IsAppSecurityModule(System.Web.SessionState.HttpSessionState Session)
        {
            if (Session["APP_ID"] != null)
            {
                // An APP_ID is compared as text with the reserved word, so a missing key gives
                // false rather than an exception.
                return Session["APP_ID"].ToString() == BriroTo.GetReserveWord("SECURITY_MODULE_APP_ID");
            }
            else
                return false;
        }

        public static bool IsAdminUser(System.Web.SessionState.HttpSessionState Session)
        {
            string role = "";
            if (Session["UserRole"] != null)
                role = Session["UserRole"].ToString().ToLower();
            // The role is lower-cased first, so the match ignores case; with no role set the empty
            // string matches neither name.
            return (role=="zealadmin" || role=="superadmin");
        }

        public static string GetFilingUploadPath()
        {
            return BriroTo.GetReserveWord("CLIENT_ATTACHMENT_PATH");
        }

        public static string GetEmailTag()
        {
            string compName = System.Configuration.ConfigurationManager.AppSettings["email_tag"];
            return compName;
        }

        public static string GetConnectionString()
        {
            string connString = System.Configuration.ConfigurationManager.AppSettings["constr"];
            return connString;
        }


    }


}
