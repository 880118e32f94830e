/*
 * ASP.NET page class whose Page_Load performs no server-side work.
 */
using System;

namespace FenleRex.WelneLix.HCM.Setups
{
  public class UploadFilerList : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
