/*
 * Report page that, on every load including postbacks, passes Session, Request and Response to a
 * login check.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.BelvaVia.Utils;


namespace FenleRex.WelneLix.Reports.SubLedgerReport
{
    public partial class SubLedgerReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            UserGlobals.CheckForValidLogin(Session, Request, Response);

        }
    }
}
