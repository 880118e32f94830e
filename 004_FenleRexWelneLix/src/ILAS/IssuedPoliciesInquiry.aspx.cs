/*
 * Partial Web Forms page class whose only member, Page_Load, has an empty body and adds no load
 * logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace FenleRex.WelneLix.ILAS
{
    public partial class IssuedPoliciesInquiry : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
