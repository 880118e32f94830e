/*
 * Code-behind for an ASP.NET page whose Page_Load handler is empty, so requests run no server-side
 * logic beyond the base Page lifecycle.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.WelneLix.Models.GLApp;

namespace FenleRex.WelneLix.GLAPP
{
    public partial class KnockOff : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
} 
