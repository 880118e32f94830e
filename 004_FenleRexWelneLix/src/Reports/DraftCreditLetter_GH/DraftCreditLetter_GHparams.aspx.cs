/*
 * Page whose Page_Load does nothing, so anything it shows comes from its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.DraftCreditLetter_GH
{
    public partial class DraftCreditLetter_GHparams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
