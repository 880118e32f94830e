/*
 * ASP.NET page class whose Page_Load performs no work at all.
 */
using System;

namespace FenleRex.WelneLix.HCM
{
  public class ViewAllPolicies : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
