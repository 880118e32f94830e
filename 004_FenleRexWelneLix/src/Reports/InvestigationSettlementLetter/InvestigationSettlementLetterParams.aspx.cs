/*
 * Code-behind for a page whose load handler is empty, so the class adds no server-side behaviour
 * of its own.
 */
using System;
using FenleRex.WelneLix.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.InvestigationSettlementLetter
{
    public class InvestigationSettlementLetterParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
    }
}
