/*
 * Code-behind for CBCInquiry with an empty Page_Load, so it runs no server logic.
 */
using System;
using System.Web.UI;

namespace FenleRex.WelneLix.DocIssuance
{
    public partial class CBCInquiry : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
