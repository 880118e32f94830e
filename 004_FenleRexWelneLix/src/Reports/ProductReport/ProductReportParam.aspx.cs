/*
 * Backs a product report parameter page; loading it runs no code.
 */
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.ProductReport
{
    public class ProductReportParam : Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
