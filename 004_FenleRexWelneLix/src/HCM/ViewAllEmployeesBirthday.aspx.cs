/*
 * ASP.NET page class; Page_Load is empty, so nothing runs on load.
 */
using System;

namespace FenleRex.WelneLix.HCM
{
  public class ViewAllEmployeesBirthday : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
