/*
 * Page code-behind whose load handler does nothing, so any report work happens elsewhere.
 */
using System;
using System.Web;
using System.Web.UI;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.ListOfCoveredMembersGH
{
    public partial class ListOfCoveredMembersGH : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
