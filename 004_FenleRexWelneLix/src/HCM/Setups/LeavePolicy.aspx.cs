/*
 * ASP.NET page class whose Page_Load does nothing on load.
 */
using System;

namespace FenleRex.WelneLix.HCM.Setups
{
  public class LeavePolicy : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
