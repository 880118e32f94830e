/*
 * Page class for a report parameters page; its load handler is empty.
 */
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.PreAuthorizationSheet
{
    public class PreAuthorizationSheetParams : Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
