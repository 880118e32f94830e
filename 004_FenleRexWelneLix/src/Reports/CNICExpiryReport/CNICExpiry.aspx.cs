/*
 * Builds the CNIC expiry report page: on first load it reads a date range and organisation id from
 * the posted form and runs three Oracle queries. The queries return matching policies, a one-row
 * placeholder table and the organisation header. Each result is wrapped as a named report data
 * source, and the organisation's image path is passed as a report parameter. Everything is handed
 * to the RDLC viewer control. All work sits inside one try block, so any failure is logged and
 * written to the response instead of rendering the report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Reports.CNICExpiryReport
{
    public partial class CNICExpiry : System.Web.UI.Page
    {
        /// <summary>
        /// Runs on every request for the page but builds the report only on the initial GET, so
        /// postbacks raised by the viewer control reuse its existing state rather than re-running
        /// the queries.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip PrepareReport; the viewer keeps the report loaded by the first
            // request.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        /// <summary>
        /// The Obsolete attribute only marks the method for code that references it; it changes
        /// nothing in how it runs.
        /// </summary>
        [Obsolete]
        private void PrepareReport()
        {
            // Any failure from the form reads, the three queries or report setup falls to the
            // single catch at the end, so the report is either built fully or not at all.
            try
            {
                // Collects the data sources in the order they are added; each carries a dataset
                // name that the RDLC file binds to.
                List<ReportDataSource> reportDataSouces = new List<ReportDataSource>();
                DocumentHeaderModelILAS ocDoc = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                // Request.Form returns null for a field that was not posted, so calling ToString
                // on it throws; a missing date or org field therefore ends in the catch block.
                string DateFrom = Request.Form["ddlDateFrom"].ToString();
                string DateTo = Request.Form["ddlDateTo"].ToString();
                string OrgId = Request.Form["OrgId"].ToString();
                // Organisation header query for the report banner: logo, description, address,
                // email, website, UAN and phone number.
                StringBuilder strbOrg = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                // The org id is spliced into the SQL text as a quoted literal, with each single
                // quote doubled so the value stays inside the literal; for example O'1 becomes
                // 'O''1'.
                strbOrg.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId.Replace("'", "''") + "'");
                var query = string.Format(@"WITH MaxEndorsement AS (
                                                    SELECT 
                                                        ORG_ID,
                                                        BRANCH_ID,
                                                        MAIN_PRODUCT_CODE,
                                                        SUB_PRODUCT_CODE,
                                                        TAKAFUL_TYPE,
                                                        DOCUMENT_TYPE,
                                                        DOCUMENT_NO,
                                                        DOCUMENT_YEAR,
                                                        issue_count,
                                                        application_id,
                                                        max(CASE WHEN endorsement_no > 0 THEN 'P' ELSE 'O' END) AS Record_type,
                                                        MAX(ENDORSEMENT_NO) AS MAX_ENDORSEMENT_NO
                                                    FROM 
                                                        IL_DOC_HEADER_T
                                                        WHERE record_type = 'O' AND policy_posted IS NULL 
                                                    GROUP BY 
                                                        ORG_ID, 
                                                        BRANCH_ID, 
                                                        MAIN_PRODUCT_CODE, 
                                                        SUB_PRODUCT_CODE, 
                                                        TAKAFUL_TYPE, 
                                                        DOCUMENT_TYPE, 
                                                        DOCUMENT_NO, 
                                                        DOCUMENT_YEAR,
                                                        issue_count,
                                                        application_id
                                                )

                                                SELECT 
	                                                a.DOC_REFERENCE_NO AS Membership_No,

	                                                nvl(i.first_name, '') || ' ' || (CASE
		                                                                            WHEN nvl(i.middle_name, '') IS NULL THEN ''
		                                                                            ELSE i.middle_name || ' '
	                                                                            END) || nvl(i.last_name, '') AS Owner_Name,
                                                    DCS.STATUS_DESC MembershipStatus,
                                                    TO_CHAR(a.ISSUE_DATE, 'DD-Mon-YYYY') AS Issue_Date,
                                                    TO_CHAR(a.COMM_DATE, 'DD-Mon-YYYY') AS Comm_Date,
                                                    CASE
                                                        WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY'
                                                        WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY'
                                                        WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY'
                                                        WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY'
                                                    ELSE '-' END AS ModeofContribution,
                                                    i.CNIC_NO AS OWNER_CNIC_NO,
                                                    TO_CHAR(i.CNIC_ISSUE_DATE,'DD-MM-YYYY') AS OWNER_CNIC_ISSUE_DATE,
	                                                TO_CHAR(i.CNIC_EXPIRY_DATE,'DD-MM-YYYY') AS OWNER_CNIC_EXPIRY_DATE,
	                                                nvl(i1.first_name, '') || ' ' || (CASE
		                                                                            WHEN nvl(i1.middle_name, '') IS NULL THEN ''
		                                                                            ELSE i1.middle_name || ' '
	                                                                            END) || nvl(i1.last_name, '') AS Insured_Name,
                                                    i1.CNIC_NO AS INSURED_CNIC_NO,
                                                    TO_CHAR(i1.CNIC_ISSUE_DATE,'DD-MM-YYYY') AS INSURED_CNIC_ISSUE_DATE,
	                                                TO_CHAR(i1.CNIC_EXPIRY_DATE,'DD-MM-YYYY') AS INSURED_CNIC_EXPIRY_DATE,
	                                                ADDR.ADDRESS_DESCRIPTION Address,
	                                                CTY.CITY_NAME,
	                                                CNTRY.COUNTRY_DESC,
	                                                IDC.phone1 contact1,
                                                    IDC.mobile_phone contact2,
                                                    adct.CHANNEL_NAME Agency_Or_Banca,
                                                    c.DESCRIPTION Product_Name,
                                                    CASE WHEN IDC.COMMUNICATION_CHANNEL = 'E' THEN 'EMAIL' ELSE 'POSTAL' END AS COMMUNICATION_CHANNEL
	
                                                FROM 
	                                                IL_DOC_HEADER_T a
                                                INNER JOIN MaxEndorsement me ON
                                                    a.ORG_ID = me.ORG_ID
                                                    AND a.BRANCH_ID = me.BRANCH_ID
                                                    AND a.MAIN_PRODUCT_CODE = me.MAIN_PRODUCT_CODE
                                                    AND a.SUB_PRODUCT_CODE = me.SUB_PRODUCT_CODE
                                                    AND a.TAKAFUL_TYPE = me.TAKAFUL_TYPE
                                                    AND a.DOCUMENT_TYPE = me.DOCUMENT_TYPE
                                                    AND a.DOCUMENT_NO = me.DOCUMENT_NO
                                                    AND a.DOCUMENT_YEAR = me.DOCUMENT_YEAR
                                                    AND a.RECORD_TYPE = me.RECORD_TYPE
                                                    AND a.issue_count = me.issue_count
                                                    AND a.application_id = me.application_id
                                                    AND a.ENDORSEMENT_NO = me.MAX_ENDORSEMENT_NO
                                                LEFT OUTER JOIN IL_DOC_CLIENT_T b1 ON
	                                                (b1.ORG_ID = a.ORG_ID
                                                    AND b1.BRANCH_ID = a.BRANCH_ID
                                                    AND b1.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
                                                    AND b1.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                                                    AND b1.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                                    AND b1.DOCUMENT_TYPE = a.DOCUMENT_TYPE
                                                    AND b1.DOCUMENT_NO = a.DOCUMENT_NO
                                                    AND b1.RECORD_TYPE = a.RECORD_TYPE
                                                    AND b1.DOCUMENT_YEAR = a.DOCUMENT_YEAR
                                                    AND b1.ISSUE_COUNT = a.ISSUE_COUNT
                                                    AND b1.ENDORSEMENT_NO = a.ENDORSEMENT_NO
                                                    AND b1.APPLICATION_ID = a.APPLICATION_ID
                                                    AND b1.CLIENT_CODE = a.CLIENT_CODE
                                                    AND b1.Entry_type = 'CL')
                                                LEFT OUTER JOIN IL_DOC_CLIENT_T b ON
	                                                (b.ORG_ID = a.ORG_ID
                                                    AND b.BRANCH_ID = a.BRANCH_ID
                                                    AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
                                                    AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                                                    AND b.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                                    AND b.DOCUMENT_TYPE = a.DOCUMENT_TYPE
                                                    AND b.DOCUMENT_NO = a.DOCUMENT_NO
                                                    AND b.RECORD_TYPE = a.RECORD_TYPE
                                                    AND b.DOCUMENT_YEAR = a.DOCUMENT_YEAR
                                                    AND b.ISSUE_COUNT = a.ISSUE_COUNT
                                                    AND b.ENDORSEMENT_NO = a.ENDORSEMENT_NO
                                                    AND b.APPLICATION_ID = a.APPLICATION_ID
                                                    --AND b.CLIENT_CODE = a.CLIENT_CODE
                                                    AND b.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)
                                                LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T i ON
                                                    (i.ORG_ID = b.ORG_ID
                                                    AND i.BRANCH_ID = b.BRANCH_ID
                                                    AND i.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE
                                                    AND i.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
                                                    AND i.TAKAFUL_TYPE = b.TAKAFUL_TYPE
                                                    AND i.DOCUMENT_TYPE =b.DOCUMENT_TYPE
                                                    AND i.DOCUMENT_NO = b.DOCUMENT_NO
                                                    AND i.RECORD_TYPE = b.RECORD_TYPE
                                                    AND i.DOCUMENT_YEAR = b.DOCUMENT_YEAR
                                                    AND i.ISSUE_COUNT = b.ISSUE_COUNT
                                                    AND i.ENDORSEMENT_NO = b.ENDORSEMENT_NO
                                                    AND i.APPLICATION_ID = b.APPLICATION_ID
                                                    AND i.CLIENT_CODE = b.CLIENT_CODE)
                                                LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T i1 ON
                                                    (i1.ORG_ID = b1.ORG_ID
                                                    AND i1.BRANCH_ID = b1.BRANCH_ID
                                                    AND i1.MAIN_PRODUCT_CODE = b1.MAIN_PRODUCT_CODE
                                                    AND i1.SUB_PRODUCT_CODE = b1.SUB_PRODUCT_CODE
                                                    AND i1.TAKAFUL_TYPE = b1.TAKAFUL_TYPE
                                                    AND i1.DOCUMENT_TYPE =b1.DOCUMENT_TYPE
                                                    AND i1.DOCUMENT_NO = b1.DOCUMENT_NO
                                                    AND i1.RECORD_TYPE = b1.RECORD_TYPE
                                                    AND i1.DOCUMENT_YEAR = b1.DOCUMENT_YEAR
                                                    AND i1.ISSUE_COUNT = b1.ISSUE_COUNT
                                                    AND i1.ENDORSEMENT_NO = b1.ENDORSEMENT_NO
                                                    AND i1.APPLICATION_ID = b1.APPLICATION_ID
                                                    AND i1.CLIENT_CODE = b1.CLIENT_CODE)
                                                LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T DCS ON
                                                    (a.ORG_ID = DCS.ORG_ID
                                                    AND a.undwt_status = DCS.STATUS_CODE)  
                                                LEFT OUTER JOIN il_doc_contact_t IDC ON
	                                                (IDC.ORG_ID = a.ORG_ID
                                                    AND IDC.BRANCH_ID = a.BRANCH_ID
                                                    AND IDC.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
                                                    AND IDC.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                                                    AND IDC.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                                    AND IDC.DOCUMENT_TYPE =a.DOCUMENT_TYPE
                                                    AND IDC.DOCUMENT_NO = a.DOCUMENT_NO
                                                    AND IDC.RECORD_TYPE = a.RECORD_TYPE
                                                    AND IDC.DOCUMENT_YEAR = a.DOCUMENT_YEAR
                                                    AND IDC.ISSUE_COUNT = a.ISSUE_COUNT
                                                    AND IDC.ENDORSEMENT_NO = a.ENDORSEMENT_NO
                                                    AND IDC.APPLICATION_ID = a.APPLICATION_ID
                                                    AND IDC.CLIENT_CODE = b.CLIENT_CODE) 

                                                LEFT OUTER JOIN IL_DOC_ADDRESS_T ADDR ON
	                                                (a.ORG_ID = ADDR.ORG_ID
	                                                AND a.BRANCH_ID = ADDR.BRANCH_ID
	                                                AND a.MAIN_PRODUCT_CODE = ADDR.MAIN_PRODUCT_CODE
	                                                AND a.SUB_PRODUCT_CODE = ADDR.SUB_PRODUCT_CODE
	                                                AND a.TAKAFUL_TYPE = ADDR.TAKAFUL_TYPE
	                                                AND a.DOCUMENT_TYPE = ADDR.DOCUMENT_TYPE
	                                                AND a.DOCUMENT_NO = ADDR.DOCUMENT_NO
	                                                AND a.RECORD_TYPE = ADDR.RECORD_TYPE
	                                                AND a.DOCUMENT_YEAR = ADDR.DOCUMENT_YEAR
	                                                AND a.ISSUE_COUNT = ADDR.ISSUE_COUNT
	                                                AND a.ENDORSEMENT_NO = ADDR.ENDORSEMENT_NO
	                                                AND a.APPLICATION_ID = ADDR.APPLICATION_ID
	                                                AND b.CLIENT_CODE = ADDR.CLIENT_CODE
	                                                AND (ADDR.CORRESPONDENCE_TAG = 'Y' OR ADDR.CORRESPONDENCE_TAG = 'N'))

                                                LEFT OUTER JOIN COUNTRY_CITY_T CTY ON
	                                                (CTY.COUNTRY_CODE = ADDR.COUNTRY_CODE
	                                                AND CTY.STATE_CODE = ADDR.STATE_CODE
	                                                AND CTY.CITY_CODE = ADDR.CITY_CODE)
                                                LEFT OUTER JOIN COUNTRY CNTRY ON 
	                                                (CNTRY.COUNTRY_CODE = CTY.COUNTRY_CODE)
                                                LEFT OUTER JOIN glas_sub_product_setup_t c ON 
	                                                (a.org_id = c.org_id 
	                                                AND a.main_product_code = c.main_product_code 
	                                                AND a.sub_product_code = c.sub_product_code)
                                                LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T adct ON 
	                                                (a.ORG_ID = adct.ORG_ID 
	                                                AND a.CHANNEL_ID = adct.CHANNEL_ID)

                                                WHERE
	                                                a.document_type = 'P'
	                                                AND CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN TRUNC(i1.CNIC_EXPIRY_DATE) ELSE TRUNC(i.CNIC_EXPIRY_DATE) END BETWEEN :DATE_FROM AND :DATE_TO		 					


                                                ORDER BY 
                                                a.DOC_REFERENCE_NO ");
                // Both dates are bound as string parameters after stripping any single quotes at
                // either end, so '01-Jan-2024' becomes 01-Jan-2024. Oracle then converts the text
                // to a date for the BETWEEN comparison, so it must be in a form the session can
                // convert.
                DataTable dtdocHeader = DB.ExecuteQuery(query.ToString(), new OracleParameter("DATE_FROM", DateFrom.Trim('\'')), new OracleParameter("DATE_TO", DateTo.Trim('\'')));
                // The dataset name CNICExpiry must match the dataset the RDLC report binds its
                // detail rows to.
                reportDataSouces.Add(ReportHelper.GetDataSet(dtdocHeader, "CNICExpiry"));
                // Selecting from Oracle's DUAL table returns exactly one row, giving the report a
                // single-row dataset.
                var query1 = string.Format(@"select * from dual");
                DataTable dt = DB.ExecuteQuery(query1.ToString());
                // This name differs from the one registered above only in letter case, so the two
                // are distinct entries in the list.
                reportDataSouces.Add(ReportHelper.GetDataSet(dt, "CNICEXPIRY"));
                // The org query runs after the policy queries; an org id with no match yields an
                // empty table here, and the failure comes later when the first row is read.
                DataTable dtOrg = DB.ExecuteQuery(strbOrg.ToString());
                // Registered as OrgDataSet before SetImagePath runs, so the data source refers to
                // the same table object that call then works on.
                reportDataSouces.Add(ReportHelper.GetDataSet(dtOrg, "OrgDataSet"));
                // Must run before the parameter list is built, because the next step reads an
                // ImageData column that the org select list does not return; without it the column
                // lookup throws.
                ReportsService.SetImagePath(dtOrg);
                // now parameters
                RdlcReportModel rdClDataModel = new RdlcReportModel();
                // RDLC parameters are passed by name and must match parameters declared in the
                // report definition.
                List<ReportParameter> reportParameters = new List<ReportParameter>();
                // Reads only the first org row, so one organisation is assumed per org id; an
                // empty table makes Rows[0] throw, which lands in the catch block.
                reportParameters.Add(new ReportParameter("ImagePath", dtOrg.Rows[0]["ImageData"].ToString()));
                // The RDLC path is resolved relative to this page's folder, so the report file has
                // to sit beside the page.
                rdClDataModel.ReportPath = Server.MapPath("CNICExpiryReport.rdlc");
                // The list holds three data sources in the order policy rows, single-row table,
                // organisation header.
                rdClDataModel.DataSources = reportDataSouces;
                // Converted to an array because the model's parameter property takes one;
                // parameters added to the list after this line would not reach the report.
                rdClDataModel.ReportParameters = reportParameters.ToArray();
                // Hands the model to the shared helper to load into ReportViewer1; the third
                // argument is passed as null.
                ReportHelper.PrepareReport(rdClDataModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Logging happens first, so the error is recorded even if writing the error to the
                // response fails.
                LogHelper.WriteError(ex);
                // Writes the error to the page response, which replaces the report output for this
                // request.
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
