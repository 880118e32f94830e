/*
 * ASP.NET page class; its Page_Load handler is empty.
 */
using System;

namespace FenleRex.WelneLix.HCM.Setups
{
  public class SalaryIncrement : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
