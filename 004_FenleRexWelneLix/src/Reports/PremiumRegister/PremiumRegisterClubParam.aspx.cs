/*
 * Code-behind for a report parameter page whose load handler does nothing; any page behaviour lies
 * outside this class.
 */
using FenleRex.DordaTia.Utils;
using System;
using System.Web.Security;
using System.Web;
using System.Web.Configuration;
using System.Web.Management;

namespace FenleRex.WelneLix.Reports.PremiumRegister
{
    public partial class PremiumRegisterClubParam : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs _e)
        {

        }
    }
}
