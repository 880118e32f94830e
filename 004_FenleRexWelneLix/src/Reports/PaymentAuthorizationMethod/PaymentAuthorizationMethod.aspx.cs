/*
 * Lists the commission payment lines of one batch, selected by posted organisation, branch and
 * batch number. The rows are passed to a local RDLC report on the first request, and any failure
 * is logged and written back to the response.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Web.UI;
using Form = System.Web.UI.HtmlControls.HtmlForm;

namespace FenleRex.WelneLix.Reports.PaymentAuthorizationMethod
{
    public class PaymentAuthorizationMethod : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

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
                // These reads give null, not an exception, when a field is missing. EscapeSql
                // passes null through.
                string orgId = Request.Form["Orgid"];
                string branchId = Request.Form["BranchId"];
                string batchNo = Request.Form["BatchNo"];


                List<ReportDataSource> DataSources = new List<ReportDataSource>();

                // Each detail line with record type O gets its agent name and the client record
                // whose code equals the agent code. The inner joins drop lines that lack either
                // record. rownum numbers rows in fetch order, as there is no ORDER BY.
                string queryTranDtl =
@"  SELECT
rownum AS sr_no,
       a.batch_no,
         c.client_desc ,
       a.gdh_doc_reference_no,
       b.agent_name,
       a.gross_contribution,
       a.commission_rate,
       commission_amount,
       received_amount contribution_received,
       comm_payble,
	payment_amount
FROM   comm_cycle_detail_t a
       INNER JOIN am_agent_t b
               ON ( b.agent_id = a.agent_code
                    AND a.org_id = b.org_id )
                     INNER JOIN GLAS_CLIENT_SETUP_T c ON (c.ORG_ID=a.ORG_ID AND c.CLIENT_CODE=a.AGENT_CODE)
                    
WHERE  a.org_id ='" + EscapeSql(orgId) + @"' AND a.BRANCH_ID ='" + EscapeSql(branchId) + @"' AND a.batch_no ='" + EscapeSql(batchNo) + @"'  AND a.record_type = 'O' ";
                DataTable tranDTL = DB.ExecuteQuery(queryTranDtl);
                // The single table is added under the name PaymentAuthorizationMethod.
                DataSources.Add(ReportHelper.GetDataSet(tranDTL, "PaymentAuthorizationMethod"));


                RdlcReportModel Reportmodel = new RdlcReportModel();

                Reportmodel.ReportPath = Server.MapPath("../PaymentAuthorizationMethod/PaymentAuthorizationMethod.rdlc");
                Reportmodel.DataSources = DataSources;
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
