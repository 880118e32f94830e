/*
 * Backs a renewal endorsement letter parameter page with an empty load handler.
 */
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.RenewalEndorsementLetter
{
    public class RenewalEndorsementLetterParam : Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
