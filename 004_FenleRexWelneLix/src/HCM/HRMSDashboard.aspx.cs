/*
 * ASP.NET page class whose Page_Load is empty, with no server-side work.
 */
using System;

namespace FenleRex.WelneLix.HCM
{
  public class HRMSDashboard : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
