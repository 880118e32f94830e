/*
 * Travel policy report parameter page; its load handler does no work.
 */
using System;
using System.Web;
using FenleRex.DordaTia.Utils;
namespace FenleRex.WelneLix.Reports.TravelPolicy
{
    public partial class TravelPolicyParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
