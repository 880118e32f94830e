/*
 * ASP.NET page class whose Page_Load handler does nothing.
 */
using System;

namespace FenleRex.WelneLix.HCM
{
  public class SupervisorDetails : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
