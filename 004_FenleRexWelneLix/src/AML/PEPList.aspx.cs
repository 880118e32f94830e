/*
 * ASP.NET Web Forms page class deriving from Page; its Page_Load handler has an empty body and
 * does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace FenleRex.WelneLix.AML
{
    public partial class PEPList : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
