/*
 * Builds the top-up addition report. On the first load, PrepareReport reads the organisation,
 * branch and top-up ids as integers. It takes the address and name data through
 * TopUpRequestService and ReportsService, and queries the top-up's amount and transfer date. Both
 * tables are bound to TopupAdditionRe.rdlc.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.TopupAddition
{
    public partial class TopupAdditionRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request; postbacks leave the viewer as it is.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<ReportDataSource> reportDataSources = new List<ReportDataSource>();
                // Convert.ToInt32 throws on a missing or non-numeric field, so the catch handles
                // bad input before any query runs. After this, the three ids can only hold digits
                // and a sign.
                int orgId = Convert.ToInt32(Request.Form["OrgId"].ToString());
                int branchId = Convert.ToInt32(Request.Form["BranchId"].ToString());
                int TopUpId = Convert.ToInt32(Request.Form["TopUpId"].ToString());
                
                
                // The document object is found from the three ids and is the only input used for
                // the address and name data.
                DocumentHeaderModelILAS docObjILAS = TopUpRequestService.GetDocObj(orgId,branchId,TopUpId);
                DataTable AddAddt = ReportsService.GetAddressAndName(docObjILAS);
                reportDataSources.Add(ReportHelper.GetDataSet(AddAddt, "TopupAddData"));


                // Each integer is written inside quotes, so the columns are compared with quoted
                // values such as '12'. The transfer date comes back as text in the
                // DD_MON_YYYY_DASH format.
                string quaeyslni = @"SELECT
	                                itr.TOPUP_AMOUNT topupAmount,
                                    to_char(itr.TRANSFER_DATE,'"+ DateFormats.DD_MON_YYYY_DASH + @"') transferdate
	                                FROM
                                IL_TOPUP_REQUEST_T 	itr 
                                WHERE itr.ORG_ID = '" + orgId.ToString() + @"' AND itr.BRANCH_ID = '" + branchId.ToString() + @"' AND itr.TOP_UP_ID = '" + TopUpId.ToString() + @"'";
                DataTable topAddData = DB.ExecuteQuery(quaeyslni);

                // The RDLC reads "TopupAddData" and "TopupAddData2" as two separate data sets.
                reportDataSources.Add(ReportHelper.GetDataSet(topAddData, "TopupAddData2"));

                RdlcReportModel rptParams = new RdlcReportModel();
                rptParams.ReportPath = Server.MapPath("../TopupAddition/TopupAdditionRe.rdlc");
                rptParams.DataSources = reportDataSources;
                ReportHelper.PrepareReport(rptParams, this.ReportViewer1);
            }
            catch (Exception ex)
            {
                // A failed conversion or query ends here: the error is logged, then written to the
                // response.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
