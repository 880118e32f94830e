/*
 * ASP.NET page class; Page_Load is empty and does no work.
 */
using System;

namespace FenleRex.WelneLix.HCM.Setups
{
  public class EndEmployment : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
