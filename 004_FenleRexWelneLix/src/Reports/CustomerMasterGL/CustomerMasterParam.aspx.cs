/*
 * Backs the Customer Master parameter page; its load handler does nothing.
 */
using System;

namespace FenleRex.WelneLix.Reports.CustomerMasterGL
{
    public partial class CustomerMasterParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
