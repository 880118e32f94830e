/*
 * ASP.NET page class whose Page_Load does nothing on any request.
 */
using System;

namespace FenleRex.WelneLix.HCM.Setups
{
  public class ElementEntriesSetup : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
