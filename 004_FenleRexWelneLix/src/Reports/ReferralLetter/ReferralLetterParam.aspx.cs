/*
 * Code-behind whose Page_Load is empty, so the page is served with no server-side setup.
 */
using System;

using System.Web;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Reports.ReferralLetter
{
    public partial class ReferralLetterParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
