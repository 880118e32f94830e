/*
 * Code-behind page class whose Page_Load is empty, so loading the page runs no server-side logic
 * of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace FenleRex.WelneLix.Reports.RequirementLetter_ClaimIntimation
{
    public partial class RequirementLetter_CIntimation_RG : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
