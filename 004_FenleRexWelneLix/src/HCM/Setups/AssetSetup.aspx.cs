/*
 * ASP.NET page class with an empty Page_Load and no other members.
 */
using System;

namespace FenleRex.WelneLix.HCM.Setups
{
  public class AssetSetup : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
