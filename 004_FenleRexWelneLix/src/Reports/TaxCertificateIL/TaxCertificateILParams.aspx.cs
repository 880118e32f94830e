/*
 * Code-behind for the IL tax certificate parameter page; Page_Load is empty, leaving the form
 * entirely to the page markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Reports.TaxCertificateIL
{
    public partial class TaxCertificateILParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

           
           

        }

       

       
    }
}
