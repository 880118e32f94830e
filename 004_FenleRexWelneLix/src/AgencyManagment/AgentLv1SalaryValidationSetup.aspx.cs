/*
 * Partial Web Forms page class; its single Page_Load handler takes no action, so the base Page
 * supplies all behaviour.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace FenleRex.WelneLix.AgencyManagment
{
    public partial class AgentLv1SalaryValidationSetup : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
