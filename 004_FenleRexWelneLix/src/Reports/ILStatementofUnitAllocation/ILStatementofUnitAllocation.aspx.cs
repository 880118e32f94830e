/*
 * Handles a unit allocation statement request posted as a form. On first load it hands the form to
 * ReportHelper to render the report, then rebuilds the document header and, when asked, sends the
 * issuing SMS and email for it.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using System;
using System.Web.UI;
using FenleRex.DordaTia.Models;

namespace FenleRex.WelneLix.Reports.ILStatementofUnitAllocation
{
    public partial class ILStatementofUnitAllocation : Page
    {
        IllustrationService Service = new IllustrationService();
        ReportsService pService = new ReportsService();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
                // This runs before the header is built, so the report request is made even if the
                // later header or messaging steps throw.
                ReportHelper.ExecuteReport("Reports/ILStatementofUnitAllocation/ILStatementofUnitAllocation.aspx", Request.Form, ReportViewer1, Response);

                var header = DocHeaderUtilityILAS.GetDocObjForReport(Request.Form);

                var RefKey = Request.Form["RefKey"].ToString();

                // A non-empty RefKey takes precedence over the header built from the form fields.
                if (!string.IsNullOrEmpty(RefKey))
                    header = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(RefKey);

                // Forces the header to the original record (endorsement zero, record type O)
                // before messaging uses it.
                header.EndorsementNo = "0";
                header.RecordType = "O";

                // Messaging is sent only when the flag is exactly "Y".
                if (Request.Form["SendSMSIssuingUnitStatement"].ToString() == "Y")
                    DocMessagingService.SendIssuingUnitSMSAndEmail(header, null);

            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }

}
