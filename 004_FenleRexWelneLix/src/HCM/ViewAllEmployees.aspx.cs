/*
 * ASP.NET page class with an empty Page_Load and no other handlers.
 */
using System;

namespace FenleRex.WelneLix.HCM
{
  public class ViewAllEmployees : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
