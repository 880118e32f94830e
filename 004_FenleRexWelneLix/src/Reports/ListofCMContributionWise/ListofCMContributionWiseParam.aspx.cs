/*
 * Page class whose load handler is empty, so it adds no server-side behaviour.
 */
using System;

namespace FenleRex.WelneLix.Reports.ListofCMContributionWise
{
    public partial class ListofCMContributionWiseParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
