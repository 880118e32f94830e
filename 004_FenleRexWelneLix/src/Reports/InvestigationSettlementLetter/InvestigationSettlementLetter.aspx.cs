/*
 * Builds an RDLC investigation settlement letter for one claim reference posted to this page. On
 * the first request the page reads the organization id and claim reference from the form and runs
 * three Oracle queries. They return the letter header (investigator, contact and remaining service
 * amount), the payment instruments already issued, and the organization's branding row. Each
 * result becomes a named report data source, and the branding row also supplies the ImagePath
 * parameter. The model is then rendered into ReportViewer1 through ReportHelper.PrepareReport, and
 * any exception is logged and written back to the response.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.InvestigationSettlementLetter
{
    public partial class InvestigationSettlementLetter : Page
    {

        /// <summary>
        /// Entry point for the page life cycle; all report work is delegated to PrepareReport.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the initial request, so a postback from this page never
            // re-reads the form fields or reruns the three queries.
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
                // A missing form field makes the indexer return null and ToString throw, which
                // lands in the catch block below rather than rendering a partial letter.
                string OrgId = Request.Form["OrgId"].ToString();
                string ClaimRef = Request.Form["ClaimRefernceNo"].ToString();
                string AppId = Request.Form["AppId"].ToString();
                // Collects the data sources in the order the queries run; each one is named, and
                // ReportViewer matches a data source to the report definition's dataset by that
                // name.
                var reportDS = new List<Microsoft.Reporting.WebForms.ReportDataSource>();
                var hModal = new RdlcReportModel();


                // Letter header query. The INNER JOIN to the reimbursement table means a claim
                // with no reimbursement row yields no header row at all. The policy document
                // joined is the one whose record type is 'O' at endorsement 0 and 'P' otherwise.
                // It must also have the highest endorsement number for the insured item and a
                // cover period containing the event date. DISTINCT collapses repeats caused by the
                // one-to-many joins. REGEXP_REPLACE strips "amp;", so a stored "A &amp; B" reads
                // "A & B", while payee_name keeps the raw text. TITLE maps codes 1 to 6 to an
                // honorific and anything else, including null, to an empty string.
                string ReqLetterQuery = @"SELECT DISTINCT 
                                                abc.REMARKS AS remarks,
                                                tst.CONTACT_PERSON AS Name,
                                                tst.DESIGNATION AS designation,
                                                REGEXP_REPLACE(GSP.SP_DESC,'amp;','') AS service_provider,
                                                addr.ADDRESS1 AS address_1,
                                                addr.ADDRESS2 AS address_2,
                                                city.CITY_NAME AS city,
                                                addr.MOBILE_PHONE AS mobile_no,
                                                addr.EMAIL AS Email_Address,
                                                cit.CLAIM_REFERENCE_NO AS CLAIM_No,

                                                NVL((abc.APPROVE_AMOUNT - (SELECT 
                                                NVL(SUM(vd.DEBIT_BASE_CURR + VD.CREDIT_BASE_CURR),0) AS PAYMENT_AMOUNT
                                                FROM gl_voucher_detail_t vd
                                                INNER JOIN gl_voucher_header_t vh 
                                                ON vd.org_id = vh.org_id 
                                                AND vd.BRANCH_ID = vh.BRANCH_ID 
                                                AND vd.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                                AND vd.FISCAL_YEAR = vh.FISCAL_YEAR 
                                                AND vd.VOUCHER_NO = vh.VOUCHER_NO
                                                INNER JOIN gl_sub_ledger_detail_t sl 
                                                ON vd.org_id = sl.org_id 
                                                AND vd.BRANCH_ID = sl.BRANCH_ID 
                                                AND vd.VOUCHER_TYPE = sl.VOUCHER_TYPE 
                                                AND vd.FISCAL_YEAR = sl.FISCAL_YEAR 
                                                AND vd.VOUCHER_NO = sl.VOUCHER_NO
                                                WHERE vd.INSTRUMENT_TYPE IS NOT NULL 
                                                AND NVL(vh.VOUCHER_STATUS, 'N') = 'A' 
                                                AND vh.org_id = cit.ORG_ID 
                                                AND vh.branch_id = cit.BRANCH_ID
                                                AND EXISTS (
                                                SELECT 'x' 
                                                FROM gl_voucher_detail_t vd1
                                                WHERE vd1.claim_no = cit.CLAIM_REFERENCE_NO
                                                AND sl.sl_type = 'SER'
                                                AND NVL(VH.REVERSED_TAG, 'N') <> 'R'
                                                AND vd1.org_id = vh.org_id 
                                                AND vd1.BRANCH_ID = vh.BRANCH_ID 
                                                AND vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                                AND vd1.FISCAL_YEAR = vh.FISCAL_YEAR 
                                                AND vd1.VOUCHER_NO = vh.VOUCHER_NO))),0) AS ServiceAmount,
                                                abc.CLAIM_AMOUNT AS Claim_Amount,
                                                abc.APPROVE_AMOUNT AS Approve_Amount,
                                                GSP.SP_DESC AS payee_name,

                                                CASE 
                                                WHEN e.TITLE_NAME = 1 THEN 'Mr. '
                                                WHEN e.TITLE_NAME = 2 THEN 'Mrs. '
                                                WHEN e.TITLE_NAME = 3 THEN 'Ms. '
                                                WHEN e.TITLE_NAME = 4 THEN 'Dr. '
                                                WHEN e.TITLE_NAME = 5 THEN 'Pr. '
                                                WHEN e.TITLE_NAME = 6 THEN 'Eng. '
                                                ELSE ''

                                                END AS TITLE
                                                FROM TK_CLAIM_INTIMATION_T cit
                                   LEFT OUTER JOIN TK_DOC_HEADER_T A ON
    
			                                        cit.ORG_ID = A.ORG_ID
					                            AND cit.BRANCH_ID = A.BRANCH_ID
					                            AND cit.sub_product_code = A.sub_product_code
					                            AND cit.policy_no = A.MASTER_REF_NO
			    	                            AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
					                            and A.ENDORSEMENT_NO=(SELECT MAX(H.ENDORSEMENT_NO) FROM GLAS_DOC_INSURED_ITEMS_T H WHERE A.ORG_ID=H.ORG_ID AND A.BRANCH_ID=H.BRANCH_ID 
					                            AND A.PRODUCT_CODE=H.PRODUCT_CODE AND A.SUB_PRODUCT_CODE=H.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE=H.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=H.DOCUMENT_TYPE 
					                            AND A.DOCUMENT_NO=H.DOCUMENT_NO AND A.RECORD_TYPE=H.RECORD_TYPE AND A.DOCUMENT_YEAR=H.DOCUMENT_YEAR AND A.ISSUE_COUNT=H.ISSUE_COUNT AND A.APPLICATION_ID=H.APPLICATION_ID 
                                                AND cit.INSURED_ID=H.ITEM_NO)
					                            AND TRUNC(cit.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)

                                                LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i 
                                                ON A.ORG_ID = i.ORG_ID 
                                                AND A.BRANCH_ID = i.BRANCH_ID 
                                                AND A.PRODUCT_CODE = i.product_code 
                                                AND A.SUB_PRODUCT_CODE = i.sub_product_code 
                                                AND A.TAKAFUL_TYPE = i.takaful_type 
                                                AND A.DOCUMENT_TYPE = i.document_type 
                                                AND A.RECORD_TYPE = i.record_type
                                                AND A.DOCUMENT_NO = i.document_no 
                                                AND A.DOCUMENT_YEAR = i.document_year 
                                                AND A.ISSUE_COUNT = i.issue_count 
                                                AND A.ENDORSEMENT_NO = i.endorsement_no 
                                                AND A.APPLICATION_ID = i.application_id 
                                                AND i.ITEM_NO = cit.INSURED_ID
                                                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T cs 
                                                ON A.ORG_ID = cs.ORG_ID 
                                                AND A.PPS_PARTY_CODE = cs.CLIENT_CODE 
                                                AND CIT.POLICY_HOLDER = cs.CLIENT_CODE
                                                LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e 
                                                ON e.ORG_ID = cs.ORG_ID 
                                                AND e.CLIENT_CODE = cs.CLIENT_CODE 
                                                AND e.BUS_UNIT_CODE = i.item_branch_id
                                                INNER JOIN TK_INVEST_Reimbursement_T abc 
                                                ON cit.ORG_ID = abc.ORG_ID 
                                                AND cit.BRANCH_ID = abc.BRANCH_ID 
                                                AND cit.SUB_PRODUCT_CODE = abc.SUB_PRODUCT_CODE 
                                                AND cit.CLAIM_NO = abc.CLAIM_NO
                                                LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T GSP 
                                                ON abc.ORG_ID = GSP.ORG_ID 
                                                AND abc.INVESTIGATOR_CODE = GSP.Sp_Code
                                                LEFT OUTER JOIN ENTITY_ADDRESS_T addr 
                                                ON addr.entity_type = 'SRVPRV'
                                                AND addr.ORG_ID = GSP.org_id 
                                                AND addr.ENTITY_CODE = GSP.Sp_Code
                                                LEFT OUTER JOIN TARIFF_SETUP_T TST 
                                                ON tst.ORG_ID = GSP.ORG_ID 
                                                AND tst.sp_code = GSP.Sp_Code
                                                LEFT OUTER JOIN COUNTRY_city_t city 
                                                ON city.COUNTRY_CODE = addr.COUNTRY_CODE 
                                                AND city.STATE_CODE = addr.STATE_CODE 
                                                AND city.CITY_CODE = addr.CITY_CODE	        
                                                where cit.CLAIM_REFERENCE_NO='" + ClaimRef.Replace("'", "''") + @"' ";

                // Runs without bind parameters because the claim reference is already part of the
                // SQL text.
                var dtReqLetter = DB.ExecuteQuery(ReqLetterQuery);

                // The name "RequirementLetter" must match the dataset name in the rdlc file, or
                // the letter's header fields have no data.
                reportDS.Add(ReportHelper.GetDataSet(dtReqLetter, "RequirementLetter"));


                // Lists each payment instrument, one row per voucher line. Its filters mirror the
                // ServiceAmount subquery above, but the organization comes from the posted OrgId.
                // The branch is restricted to the branches where this claim reference was
                // intimated. DETAIL_SR_NO keeps two lines with equal date, amount and instrument
                // from being merged by DISTINCT. The instrument date is formatted as
                // day/abbreviated month/four-digit year.
                string InvestPaymentQuery = @"SELECT DISTINCT

                                            to_char(trunc(instrument_date),'dd/Mon/yyyy') AS instDate,
                                            vd.DEBIT_BASE_CURR + VD.CREDIT_BASE_CURR PAYMENT_AMOUNT,
                                            vd.INSTRUMENT_NUMBER,
                                            vd.INSTRUMENT_TYPE,
                                            vd.DETAIL_SR_NO
                                            FROM gl_voucher_detail_t vd
            
                                            inner JOIN gl_voucher_header_t vh 
                                            on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and 
                                            vd.VOUCHER_NO = vh.VOUCHER_NO)
                                            inner join gl_sub_ledger_detail_t sl    on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and 
                                            vd.VOUCHER_NO = sl.VOUCHER_NO  )
                                            WHERE vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' and vh.org_id = :OrgId
                                            and vh.branch_id in (select cit.BRANCH_ID from TK_CLAIM_INTIMATION_T cit where cit.ORG_ID = vh.org_id and cit.CLAIM_REFERENCE_NO = :ClaimRef)
                                            and exists (select 'x' from 
            
                                            gl_voucher_detail_t vd1
             
                                            where vd1.claim_no='" + ClaimRef.Replace("'", "''") + @"' 
                                            and sl.sl_type='SER'
                                            and nvl(VH.REVERSED_TAG,'N')<>'R'
                                            AND vd1.org_id = vh.org_id 
                                            and vd1.BRANCH_ID = vh.BRANCH_ID 
                                            and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                            and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR 
                                            and vd1.VOUCHER_NO = vh.VOUCHER_NO)";

                // The parameters are passed in the order :OrgId then :ClaimRef appear in the text.
                var dtInvestPay = DB.ExecuteQuery(InvestPaymentQuery, new Oracle.ManagedDataAccess.Client.OracleParameter("OrgId", OrgId), new Oracle.ManagedDataAccess.Client.OracleParameter("ClaimRef", ClaimRef));
                // "investinagtionPayment" is used exactly as spelled because it has to equal the
                // dataset name in the rdlc file.
                reportDS.Add(ReportHelper.GetDataSet(dtInvestPay, "investinagtionPayment"));




                // OrgId is placed in the SQL only after parsing as a long. For example, "12" gives
                // "org_id = 12", while "abc" gives "org_id = NULL", which matches no row and
                // leaves the table empty.
                string OrgDataSetQuery = @"SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + (long.TryParse(OrgId, out long orgIdValue) ? orgIdValue.ToString() : "NULL");

                var dtORGSet = DB.ExecuteQuery(OrgDataSetQuery);

                reportDS.Add(ReportHelper.GetDataSet(dtORGSet, "OrgDataSet"));
                // The query itself selects no ImageData column, and the parameter below reads one
                // from this same table, so this call must run before the parameter is built.
                ReportsService.SetImagePath(dtORGSet);


                List<Microsoft.Reporting.WebForms.ReportParameter> listParam = new List<Microsoft.Reporting.WebForms.ReportParameter>();
                // Reads the first organization row. An empty table, for example from a non-numeric
                // OrgId, throws here, and the catch block reports the error.
                listParam.Add(new Microsoft.Reporting.WebForms.ReportParameter("ImagePath", dtORGSet.Rows[0]["ImageData"].ToString()));

                // The path is resolved relative to this page, pointing at the rdlc stored beside
                // it.
                hModal.ReportPath = Server.MapPath("../InvestigationSettlementLetter/InvestigationSettlementLetter.rdlc");
                // The data source list is handed over as built, so the three dataset names added
                // above are the only data the report receives.
                hModal.DataSources = reportDS;
                hModal.ReportParameters = listParam.ToArray();

                // Rendering happens last, after every data source and parameter is set on the
                // model.
                ReportHelper.PrepareReport(hModal, ReportViewer1, null);
            }

            catch (Exception ex)
            {
                // Every failure in the method comes here: a missing form field, a database error
                // or a missing organization row. The error is logged first and then written to the
                // response, so no report is shown.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
