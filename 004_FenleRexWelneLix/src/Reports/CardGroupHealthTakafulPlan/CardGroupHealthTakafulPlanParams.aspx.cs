/*
 * Page_Load is empty, so this page runs no server-side code when it loads.
 */
using System;
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.CardGroupHealthTakafulPlan
{
    public class CardGroupHealthTakafulPlanParams : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
