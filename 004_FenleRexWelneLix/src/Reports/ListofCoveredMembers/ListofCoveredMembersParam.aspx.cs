/*
 * Holds the code-behind for a report parameter page, and its Page_Load handler does nothing on
 * load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.ListofCoveredMembers
{
    public partial class ListofCoveredMembersParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
