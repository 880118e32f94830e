/*
 * ASP.NET page class whose Page_Load is empty, adding no logic.
 */
using System;

namespace FenleRex.WelneLix.HCM.Setups
{
  public class BenefitSetup : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
