/*
 * A page class whose load handler is empty, so loading it runs no server-side code at all.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace FenleRex.WelneLix.Reports.GroupLifeDisabilityClaimsExpForClient
{
    public partial class GroupLifeDisabilityClaimsExpForClientParams : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
