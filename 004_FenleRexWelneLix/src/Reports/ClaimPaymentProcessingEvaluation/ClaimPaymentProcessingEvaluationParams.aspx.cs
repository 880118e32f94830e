/*
 * Loading this page runs no server-side code, because Page_Load is empty.
 */
using System;
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.ClaimPaymentProcessingEvaluation
{
    public class ClaimPaymentProcessingEvaluationParams : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
