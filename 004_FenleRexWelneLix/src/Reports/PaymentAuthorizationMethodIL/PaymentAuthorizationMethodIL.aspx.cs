/*
 * Lists the commission payment lines of one batch from the IL commission tables, selected by
 * posted organisation, branch and batch number. The rows are rendered through a local RDLC report
 * on the first request, and failures are logged and written to the response.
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

namespace FenleRex.WelneLix.Reports.PaymentAuthorizationMethodIL
{
    public class PaymentAuthorizationMethodIL : Page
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
                // Missing fields give null, which EscapeSql passes through unchanged.
                string orgId = Request.Form["Orgid"];
                string branchId = Request.Form["BranchId"];
                string batchNo = Request.Form["BatchNo"];


                List<ReportDataSource> DataSources = new List<ReportDataSource>();

                // Joins the batch header to its detail lines on organisation, branch and batch,
                // then adds the agent and the client record whose code equals the agent code.
                // Lines without either record are dropped by the inner joins. The filters apply to
                // the detail columns. Column aliases such as gdh_doc_reference_no and
                // contribution_received give the same names as the non-IL query.
                string queryTranDtl =
@" SELECT rownum AS sr_no,
       b.batch_no,
        d.client_desc ,
       a.DOC_REFERENCE_NO gdh_doc_reference_no,
       c.agent_name,
       a.gross_contribution,
       a.commission_rate,
       a.commission_amount,
       a.received_amount contribution_received,
       a.COMM_PAYABLE,
       a.payment_amount
FROM  IL_COMM_CYCLE_HEADER_T b
INNER JOIN IL_COMM_CYCLE_DETAIL a ON (a.ORG_ID = b.ORG_ID AND a.BRANCH_ID = b.BRANCH_ID AND a.BATCH_NO = b.BATCH_NO)
       INNER JOIN am_agent_t c
               ON ( c.agent_id = a.agent_code
                    AND c.org_id = a.org_id )
                     INNER JOIN GLAS_CLIENT_SETUP_T d ON (d.ORG_ID=a.ORG_ID AND d.CLIENT_CODE=a.AGENT_CODE)
                    
WHERE  a.org_id ='" + EscapeSql(orgId) + @"' AND a.BRANCH_ID ='" + EscapeSql(branchId) + @"' AND a.batch_no ='" + EscapeSql(batchNo) + @"'  AND a.record_type = 'O' ";
                DataTable tranDTL = DB.ExecuteQuery(queryTranDtl);
                // The table uses the same dataset name, PaymentAuthorizationMethod, as the non-IL
                // page, but it is paired with the IL report file.
                DataSources.Add(ReportHelper.GetDataSet(tranDTL, "PaymentAuthorizationMethod"));


                RdlcReportModel Reportmodel = new RdlcReportModel();

                Reportmodel.ReportPath = Server.MapPath("../PaymentAuthorizationMethodIL/PaymentAuthorizationMethodIL.rdlc");
                Reportmodel.DataSources = DataSources;
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Exceptions from the form reads, the query or the rendering all end here.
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
