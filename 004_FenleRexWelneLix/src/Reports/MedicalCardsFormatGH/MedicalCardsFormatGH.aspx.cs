/*
 * Page class for a report page whose load handler does nothing.
 */
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.MedicalCardsFormatGH
{
    public class MedicalCardsFormatGH : Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
