/*
 * ASP.NET page class with an empty Page_Load; the imported web namespaces go unused here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.HCM.Setups
{
    public class AssignBulkElements : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
