/*
 * ASP.NET page class; its Page_Load handler does nothing.
 */
using System;

namespace FenleRex.WelneLix.HCM
{
  public class Events : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
