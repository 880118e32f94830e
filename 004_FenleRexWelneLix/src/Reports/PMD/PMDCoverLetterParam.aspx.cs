using Microsoft.Reporting.WebForms;
using System;
using System.Web;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using BelvaVia.DTO.Documents;
using FenleRex.WelneLix.CalvoVio;
using System.Web.UI.HtmlControls;
using FenleRex.DordaTia.Exceptions;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Enums;
using FenleRex.WelneLix.Models.Reports;


namespace FenleRex.WelneLix.Reports.PMD
{
    public partial class PMDCoverLetterParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
