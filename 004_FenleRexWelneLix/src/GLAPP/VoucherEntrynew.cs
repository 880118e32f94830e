/*
 * Non-partial page class whose load handler is empty and does nothing.
 */
using System;
using System.Web.UI;

namespace FenleRex.WelneLix.GLAPP
{
    public class VoucherEntrynew : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
