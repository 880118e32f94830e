/*
 * Defines a page class whose load handler does no work on any request.
 */
using System;
using System.Web.UI;


namespace FenleRex.WelneLix.Reports.RenewalLetter
{
    public partial class RenewalLetterParam : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
