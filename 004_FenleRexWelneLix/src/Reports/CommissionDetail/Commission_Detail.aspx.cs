/*
 * Renders a commission detail report on the first request only. It reads the document header from
 * the request and runs one fixed join over document headers, allocation details and their
 * commission rows. It then hands the resulting table to ReportHelper together with the .rdlc path
 * and an empty parameter list. The DataTable, the ReportDataSource list and the RdlcReportModel
 * are built fresh per request and flow straight into ReportViewer1. Any exception along the way is
 * logged and written to the response instead of escaping the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.CommissionDetail
{
    public partial class Commission_Detail : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the initial load builds the report; later postbacks on the page do not run the
            // query again.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }

        }
        public void PrepareReport()
        {
            try
            {
                List<Microsoft.Reporting.WebForms.ReportDataSource> PassDataSource = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

                DocumentHeaderModelILAS Doc = DocHeaderUtilityILAS.GetDocObjForReport(Request);



                // The inner joins keep a row only where the header, allocation detail and
                // commission row match on the whole composite document key, plus allocation id and
                // sub-serial number for the commission row. The agent, partner branch, sub-product
                // and designation joins are outer, so a missing lookup leaves those columns null
                // instead of dropping the row. AGENT_STATUS maps 'A' and 'T' and sends every other
                // value, null included, to RESIGN. STATUS_TYPE has no ELSE, so it is null for any
                // type other than 'P' and 'T'.
                string Query = " SELECT IDHT.MASTER_REF_NO,GPSDT.DESCRIPTION AS PRODUCT,IDACT.BRANCH_ID,IDHT.PARTNER_BRANCH_ID,IDACT.COMMISSION_RATE,IDACT.COMMISSION_AMOUNT,IDAT.CONTRIBUTION_PAID_AMT,AAT.AGENT_CODE,AAT.AGENT_NAME,\r\n                                        CASE WHEN AAT.AGENT_STATUS = 'A' THEN 'ACTIVE' WHEN AAT.AGENT_STATUS = 'T' THEN 'TERMINATE' ELSE 'RESIGN' END AS AGENT_STATUS,CASE WHEN AAT.AGENT_TYPE = 'P'\r\n                                        THEN 'PRIMARY' WHEN AAT.AGENT_TYPE = 'T' THEN 'OVERRIDE' END AS STATUS_TYPE , APBT.PARTNER_BRANCH_NAME,ADT.DESIGNATION_NAME\r\n                                        FROM IL_DOC_HEADER_T IDHT INNER JOIN IL_DOC_ALLOCATIONDTL_T IDAT ON(IDHT.ORG_ID = IDAT.ORG_ID AND IDHT.BRANCH_ID = IDAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDAT.SUB_PRODUCT_CODE\r\n                                        AND IDHT.TAKAFUL_TYPE = IDAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDAT.RECORD_TYPE\r\n                                        AND IDHT.DOCUMENT_YEAR = IDAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDAT.APPLICATION_ID)\r\n                                        INNER JOIN IL_DOC_ALLOC_DTL_COMM_T IDACT ON(IDAT.ORG_ID = IDACT.ORG_ID AND IDAT.BRANCH_ID = IDACT.BRANCH_ID AND IDAT.MAIN_PRODUCT_CODE = IDACT.MAIN_PRODUCT_CODE AND IDAT.SUB_PRODUCT_CODE = IDACT.SUB_PRODUCT_CODE\r\n                                        AND IDAT.TAKAFUL_TYPE = IDACT.TAKAFUL_TYPE AND IDAT.DOCUMENT_TYPE = IDACT.DOCUMENT_TYPE AND IDAT.DOCUMENT_NO = IDACT.DOCUMENT_NO AND IDAT.RECORD_TYPE = IDACT.RECORD_TYPE\r\n                                        AND IDAT.DOCUMENT_YEAR = IDACT.DOCUMENT_YEAR AND IDAT.ISSUE_COUNT = IDACT.ISSUE_COUNT AND IDAT.ENDORSEMENT_NO = IDACT.ENDORSEMENT_NO AND IDAT.APPLICATION_ID = IDACT.APPLICATION_ID\r\n                                        AND IDAT.ALLOCATION_ID = IDACT.ALLOCATION_ID AND IDAT.SUB_SERIAL_NO = IDACT.SUB_SERIAL_NO) LEFT OUTER JOIN AM_AGENT_T AAT ON IDHT.ORG_ID = AAT.ORG_ID AND IDHT.AGENT_ID = AAT.AGENT_ID\r\n                                        LEFT OUTER JOIN AM_PARTNER_BRANCHES_T APBT ON IDHT.ORG_ID = APBT.ORG_ID AND IDHT.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID AND IDHT.PARTNER_ID = APBT.PARTNER_ID LEFT OUTER JOIN\r\n                                        GLAS_SUB_PRODUCT_SETUP_T GPSDT ON IDACT.SUB_PRODUCT_CODE = GPSDT.SUB_PRODUCT_CODE AND IDACT.ORG_ID = GPSDT.ORG_ID\r\n                                        LEFT JOIN AM_DESIGNATION_T ADT ON IDACT.DESIGNATION_ID = ADT.DESIGNATION_ID AND IDACT.ORG_ID = ADT.ORG_ID";
                // The SQL text has no WHERE clause of its own; the header object's GetWhereParams
                // is handed to ExecuteQuery alongside it.
                System.Data.DataTable Commission_Detail = FenleRex.DordaTia.Utils.DB.ExecuteQuery(Query, Doc.GetWhereParams);

                PassDataSource.Add(ReportHelper.GetDataSet(Commission_Detail, "Commission_Detail"));



                RdlcReportModel ReportModel = new RdlcReportModel();
                // The relative path climbs out of this page's folder and back into
                // CommissionDetail, so it resolves to the file next to this page.
                ReportModel.ReportPath = Server.MapPath("../CommissionDetail/Commission_Detail.rdlc");

                var Params = new List<Microsoft.Reporting.WebForms.ReportParameter>();
                ReportModel.DataSources = PassDataSource;

                // No parameters are added, so the report receives an empty array.
                ReportModel.ReportParameters = Params.ToArray();


                ReportHelper.PrepareReport(ReportModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
