/*
 * Builds a reinsurance report in a ReportViewer from values posted by a form: a date range, an
 * optional policy and an organisation id. PrepareReport reads those fields and builds two Oracle
 * SQL strings, one for the period's allocation rows and one for the organisation header. It runs
 * both through DB.ExecuteQuery, adds the results as named report data sources with the dates and
 * logo path as parameters, and binds them to the RDLC layout. Any failure is logged and written to
 * the response instead.
 */
using System;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;
using System.Collections.Generic;
using System.Data;
using FenleRex.DordaTia.Utils;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Text;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Reports.Retakaful_RI_Report
{
    public partial class RI_Report : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the report; postbacks from this page skip
            // PrepareReport, so the queries are not re-run.
            if (!Page.IsPostBack)
            {

                PrepareReport();
            }
        }
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSetsQuotation = new List<ReportDataSource>();
                DocumentHeaderModelILAS objPara = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                // Each ToString throws if the field was not posted, because the indexer then
                // returns null, and the catch below handles it. Dates must arrive as DD-MM-YYYY,
                // the mask the SQL gives to_date.
                var FromDate = Request.Form["ddlDateFrom"].ToString();
                var ToDate = Request.Form["ddlDateTo"].ToString();
                var PolicyNo = Request.Form["ddlPolicies"].ToString();
                var OrgId = Request.Form["OrgId"].ToString();
                // Organisation header query; its single row supplies the logo and contact details.
                StringBuilder OrgQuery = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                // Doubling each single quote keeps the posted value inside one SQL string literal;
                // every posted value appended below is treated the same way.
                OrgQuery.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId.Replace("'", "''") + "'");
                // Main detail query: one row per reinsurance allocation line joined to its policy
                // header, with dates returned as DD-MM-YYYY text rather than date values.
                StringBuilder returnInstallmentQuery = new StringBuilder(@"  SELECT To_Char(a.TRANSACTION_DATE, 'DD-MM-YYYY') AS TRANSACTION_DATE,b.DOC_REFERENCE_NO AS policy_number,x.MEMBER_AGE AS AGE,To_char(b.COMM_DATE, 'DD-MM-YYYY') AS policy_start,");
                // Policy_End moves the commencement date forward 12 × Policy_Term months, so a
                // term of 5 gives 60 months.
                returnInstallmentQuery.Append(@" To_char(ADD_MONTHS(b.COMM_DATE, 12 * b.Policy_Term), 'DD-MM-YYYY') AS Policy_End, c.BENEFIT_DESC AS Benefit_Desc,sp.description AS Plan_Desc,ADC.CHANNEL_NAME AS Distribution_Channel,d.Type_Desc AS transaction_Type,");
                // Cover_Start is the last monthly anniversary of commencement on or before the
                // transaction. FLOOR drops the part-month, so a transaction two months and five
                // days after a start on the 15th gives 2 and a cover start on the 15th two months
                // on.
                returnInstallmentQuery.Append(@" To_char(ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE))), 'DD-MM-YYYY') Cover_Start,");
                // Cover_End is the day before the next monthly anniversary; in the example, the
                // 14th three months after commencement.
                returnInstallmentQuery.Append(@" TO_CHAR(ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE)) + 1) - 1, 'DD-MM-YYYY') AS Cover_End,");
                // Cover_Days counts both ends, so the 15th of a 31-day month through the 14th of
                // the next gives 30 + 1 = 31.
                returnInstallmentQuery.Append(@" ((ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE)) + 1) - 1) - (ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE))))) + 1 AS Cover_Days,");
                returnInstallmentQuery.Append(@" a.SUM_COVERED AS Total_Sum_Covered,a.RETENTION_SA AS Retained_SC,a.QUOTA_SHARE_SA AS Ceeded_SC,a.NET_RATE AS BASE_RATE,b.LOADING_RATE AS Loaded_Rate,");
                // Base cover rows (rider_code 0) take the amount from allocation detail x; rider
                // rows take it from the matching charge row z.
                returnInstallmentQuery.Append(@" CASE WHEN a.rider_code = 0 THEN x.PIA_AMOUNT ELSE z.CHARGE_AMOUNT END AS Tabarru_Charge,");
                // Wakala repeats that choice and adds NET_CONTRIBUTION, so it equals
                // Tabarru_Charge plus Total_PTF_Amount; a null on either side makes it null.
                returnInstallmentQuery.Append(@" CASE WHEN a.rider_code = 0 THEN x.PIA_AMOUNT ELSE z.CHARGE_AMOUNT END + a.NET_CONTRIBUTION AS Wakala,");
                returnInstallmentQuery.Append(@" a.NET_CONTRIBUTION AS Total_PTF_Amount,a.RETENTION_CONTRIBUTION AS Retained, a.QUOTA_SHARE_CONTRIBUTION AS Ceeded_Contribution");
                returnInstallmentQuery.Append(" FROM IL_DOC_HEADER_T b");
                returnInstallmentQuery.Append(" LEFT OUTER JOIN IL_DOC_ALLOC_DTL_REINS_T a ON (b.ORG_ID = a.ORG_ID AND b.BRANCH_ID = a.BRANCH_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND b.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND b.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND b.DOCUMENT_NO = a.DOCUMENT_NO AND b.RECORD_TYPE = a.RECORD_TYPE AND b.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND b.ISSUE_COUNT = a.ISSUE_COUNT AND b.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND b.APPLICATION_ID = a.APPLICATION_ID)");
                returnInstallmentQuery.Append(" LEFT OUTER JOIN IL_DOC_ALLOC_DTL_CHARGES_NEW_T z ON (a.ORG_ID = z.ORG_ID AND a.BRANCH_ID = z.BRANCH_ID AND a.MAIN_PRODUCT_CODE = z.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = z.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = z.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = z.DOCUMENT_TYPE AND a.DOCUMENT_NO = z.DOCUMENT_NO AND a.RECORD_TYPE = z.RECORD_TYPE AND a.DOCUMENT_YEAR = z.DOCUMENT_YEAR AND a.ISSUE_COUNT = z.ISSUE_COUNT AND a.ENDORSEMENT_NO = z.ENDORSEMENT_NO AND a.APPLICATION_ID = z.APPLICATION_ID AND a.ALLOCATION_TYPE = z.ALLOCATION_TYPE AND a.ALLOCATION_ID = z.ALLOCATION_ID AND a.SUB_SERIAL_NO = z.SUB_SERIAL_NO AND a.TRANSACTION_TYPE = z.TRANSACTION_TYPE AND a.RIDER_CODE = z.RIDER_CODE)");
                returnInstallmentQuery.Append(" LEFT OUTER JOIN IL_DOC_ALLOCATIONDTL_T x ON (a.ORG_ID = x.ORG_ID AND a.BRANCH_ID = x.BRANCH_ID AND a.MAIN_PRODUCT_CODE = x.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = x.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = x.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = x.DOCUMENT_TYPE AND a.DOCUMENT_NO = x.DOCUMENT_NO AND a.RECORD_TYPE = x.RECORD_TYPE AND a.DOCUMENT_YEAR = x.DOCUMENT_YEAR AND a.ISSUE_COUNT = x.ISSUE_COUNT AND a.ENDORSEMENT_NO = x.ENDORSEMENT_NO AND a.APPLICATION_ID = x.APPLICATION_ID AND a.ALLOCATION_TYPE = x.ALLOCATION_TYPE AND a.ALLOCATION_ID = x.ALLOCATION_ID AND a.SUB_SERIAL_NO = x.SUB_SERIAL_NO AND a.TRANSACTION_TYPE = x.TRANSACTION_TYPE)");
                returnInstallmentQuery.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON(sp.ORG_ID = b.ORG_ID AND sp.APPLICATION_ID = b.APPLICATION_ID AND sp.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE)");
                // For base rows any benefit mapped with type 'B' matches; for rider rows only the
                // benefit whose code equals the rider code matches, whatever its mapping type.
                returnInstallmentQuery.Append(" LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T e ON (e.ORG_ID = sp.ORG_ID AND e.MAIN_PRODUCT_CODE = sp.MAIN_PRODUCT_CODE AND e.SUB_PRODUCT_CODE = sp.SUB_PRODUCT_CODE AND (e.mapping_type = 'B' OR a.rider_code != 0) AND (e.benefit_code = a.rider_code OR a.rider_code = 0))");
                returnInstallmentQuery.Append(" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON(e.ORG_ID = c.ORG_ID AND sp.APPLICATION_ID = c.APPLICATION_ID AND e.BENEFIT_CODE = c.BENEFIT_CODE)");
                // This inner join drops any header with no reinsurance allocation row, because a's
                // columns are then null and cannot match d.
                returnInstallmentQuery.Append(@" INNER JOIN IL_ALLOC_TRANS_TYPE_T d ON (d.ORG_ID = a.ORG_ID AND d.TYPE_CODE = a.TRANSACTION_TYPE)");
                returnInstallmentQuery.Append(@" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADC ON (ADC.ORG_ID = b.ORG_ID AND ADC.CHANNEL_ID = b.CHANNEL_ID)");
                // Rows are chosen by cover start, not transaction date; BETWEEN includes both
                // ends.
                returnInstallmentQuery.Append(@" WHERE ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE))) BETWEEN to_date('" + FromDate.Replace("'", "''") + "' ,'DD-MM-YYYY')  AND to_date('" + ToDate.Replace("'", "''") + "' , 'DD-MM-YYYY')");

                // An empty value or "0" keeps all policies; anything else narrows the rows to one
                // DOC_REFERENCE_KEY.
                if (!string.IsNullOrEmpty(PolicyNo))
                {
                    if (PolicyNo != "0")
                    {
                        returnInstallmentQuery.Append(" and b.DOC_REFERENCE_KEY = '" + PolicyNo.Replace("'", "''") + "' ");
                    }
                }


                DataTable returnInstallmentEntity = DB.ExecuteQuery(returnInstallmentQuery.ToString());
                // Data sources are added under the names the RDLC layout reads them by, so the
                // names and the layout must change together.
                dataSetsQuotation.Add(ReportHelper.GetDataSet(returnInstallmentEntity, "Retakaful"));

                DataTable OrgEntity = DB.ExecuteQuery(OrgQuery.ToString());
                dataSetsQuotation.Add(ReportHelper.GetDataSet(OrgEntity, "ORG_DATASET"));
                // The query selects no ImageData column, so reading it below depends on this call
                // having run first on the same table.
                ReportsService.SetImagePath(OrgEntity);


                RdlcReportModel reportDataModel = new RdlcReportModel();

                List<ReportParameter> rdParams = new List<ReportParameter>();

                rdParams.Add(new ReportParameter("From_Date", FromDate));
                rdParams.Add(new ReportParameter("To_Date", ToDate));
                // Rows[0] assumes the organisation id matched a row; an unknown id throws here and
                // ends in the catch block.
                rdParams.Add(new ReportParameter("ImagePath", OrgEntity.Rows[0]["ImageData"].ToString()));


                // Resolved relative to this page's folder, so the page and the layout must keep
                // that relative placement.
                reportDataModel.ReportPath = Server.MapPath("../Retakaful_RI_Report/RI_Report.rdlc");
                reportDataModel.DataSources = dataSetsQuotation;
                reportDataModel.ReportParameters = rdParams.ToArray();
                ReportHelper.PrepareReport(reportDataModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged and then written to the response in place of the report;
                // nothing is rethrown.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

    }
}
