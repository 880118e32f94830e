/*
 * ASP.NET page class with an empty Page_Load, adding no server-side behavior.
 */
using System;

namespace FenleRex.WelneLix.HCM
{
  public class CoreHRReports : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
