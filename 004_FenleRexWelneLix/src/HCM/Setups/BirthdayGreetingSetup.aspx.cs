/*
 * ASP.NET page class; its Page_Load handler performs no work.
 */
using System;

namespace FenleRex.WelneLix.HCM.Setups
{
  public class BirthdayGreetingSetup : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
