/*
 * ASP.NET page class whose Page_Load handler is empty, so it adds no server-side logic.
 */
using System;

namespace FenleRex.WelneLix.HCM
{
  public class AnnouncementAndMapping : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }
  }
}
