/*
 * Page_Load is empty, so loading this letter parameter page runs no server-side code.
 */
using System;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;


namespace FenleRex.WelneLix.Reports.AgentAptLetter
{
    public partial class AgentAptLetterParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
