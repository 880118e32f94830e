/*
 * Page class whose load handler is empty, so it adds no server-side behaviour.
 */
using System;

namespace FenleRex.WelneLix.Reports.BillingStatement
{
    public partial class BillingStatementParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
