/*
 * Web Forms page code-behind; its Page_Load handler performs no work on any request at all.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Investment
{
    public partial class DistinctiveCertificateNumbersEntry : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
