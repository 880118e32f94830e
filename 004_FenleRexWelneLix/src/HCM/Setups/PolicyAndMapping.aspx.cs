/*
 * ASP.NET page class with an empty Page_Load and no other code.
 */
using System;

namespace FenleRex.WelneLix.HCM.Setups
{
  public class PolicyAndMapping : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
