/*
 * Page that calls PrepareReport on its first load only; PrepareReport wraps an empty try block in
 * a handler that logs any exception and writes it to the response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.BanksRevenue
{
    public class BankRevenue : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
            }
            catch (Exception ex)
            {
                DordaTia.Utils.LogHelper.WriteError(ex);
                CalvoVio.ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
