/*
 * Page class whose empty Page_Load adds no server-side behavior on load.
 */
using System;

namespace FenleRex.WelneLix.Reports.PaymentApproval
{
    public class PaymentApprovalParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
