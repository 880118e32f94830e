/*
 * ASP.NET page class with an empty Page_Load and no other members defined.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.HCM.Setups
{
    public class EmployeeSetup : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
