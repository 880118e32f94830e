/*
 * ASP.NET page class; Page_Load is empty, so no code-behind logic runs.
 */
using System;

namespace FenleRex.WelneLix.HCM
{
  public class LeaveMarking : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
