/*
 * Web Forms page whose Page_Load is empty, so loading it runs no code.
 */
using System;

namespace FenleRex.WelneLix.Reports.PamentAuthorizationMemo
{
    public class PamentAuthMemoRG : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
