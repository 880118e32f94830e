/*
 * Renders a claim settlement letter in a ReportViewer for one claim reference posted by a form. On
 * the first request PrepareReport reads the posted organisation id and claim reference. It then
 * runs three Oracle queries: claim and member details, payment instruments, and the organisation
 * header. Each result is added as a named report data source. The organisation row also supplies
 * the logo path passed as the ImagePath parameter before the RDLC layout is bound to the viewer.
 * Any failure, such as a missing form field or no organisation row, is logged and written to the
 * response.
 */
using System;
using Microsoft.Reporting.WebForms;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Reports.Settlement_Letter
{
    public partial class Settlement_LetterCl : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Built only on the first request; postbacks from this page do not re-run the queries.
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
                // A field that was not posted makes the indexer return null and ToString throw,
                // which the catch below handles. The claim reference is read under the name
                // ClaimRefernceNo exactly as spelled.
                var orgID = Request.Form["OrgId"].ToString();
                var ClaimReferenceNumber = Request.Form["ClaimRefernceNo"].ToString();
                var AppId = Request.Form["AppId"].ToString();
                // Collects the data sources in query order; the layout matches them by name, not
                // by position.
                List<ReportDataSource> dataSetsQuotation = new List<ReportDataSource>();
                RdlcReportModel reportDataModel = new RdlcReportModel();



                // Claim letter data for one claim reference within one organisation. Header A is
                // the highest endorsement recorded for the claimed insured item, with record type
                // 'O' for endorsement 0 and 'P' otherwise, and only if the event date (TRUNC drops
                // the time) lies between commencement and expiry. TITLE maps codes 1 to 6 to
                // honorifics and anything else to 'Unknown'. MemberName turns 'FIRST LAST' into
                // 'First Last', and DOB joins birth date and age with ' / '. Missing address or
                // city parts show as '-', and b.item_no IS NOT NULL removes claims with no
                // matching insured item.
                var cdmDataQry = "select DISTINCT  cit.CLAIM_REFERENCE_NO ClaimNumber,cit.POLICY_NO PolicyNumber,cs.CLIENT_DESC AS participate,\r\n\r\n                                       b.item_no||' ' as CertificateID,\r\n                                       cit.CLAIM_REFERENCE_NO AS ClaimNumber,\r\n                                       B.PERSONAL_ID || ' ' as EmployeeID,\r\n                                       cit.policy_no as PolicyNumber,\r\n                                       b.CNIC_NO,\r\n                                       --cit.REPORTED_EMAIL \r\n                                       e.email as Email,\r\n                                            CASE \r\n                                            WHEN e.TITLE_NAME = 1 THEN 'Mr. '\r\n                                            WHEN e.TITLE_NAME = 2 THEN 'Mrs. '\r\n                                            WHEN e.TITLE_NAME = 3 THEN 'Ms. '\r\n                                            WHEN e.TITLE_NAME = 4 THEN 'Dr. '\r\n                                            WHEN e.TITLE_NAME = 5 THEN 'Pr. '\r\n                                            WHEN e.TITLE_NAME = 6 THEN 'Eng. '\r\n                                            ELSE 'Unknown'\r\n                                          END AS TITLE,\r\n                                       --CIT.REPORTED_MOB_NM \r\n                                       e.mobile_no as mobile,\r\n                                       b.DATE_OF_BIRTH||' / '||b.AGE AS DOB,\r\n                                        INITCAP(LOWER(B.FIRST_NAME) || ' ' || LOWER(B.LAST_NAME)) AS MemberName,\r\n\t                                   cit.POLICY_HOLDER,\r\n\t                                   cit.INSURED_ID,\r\n\t                                -- B.FIRST_NAME AS name,\r\n                                       e.CONTACT_NAME AS name,\r\n\t                                   cit.INSURED_ADDRESS,\r\n                                       cs.CLIENT_DESC AS participate,\r\n                                       nvl(e.contact_name, '-') ParticipantName,nvl(e.designation, '-') designation,nvl(ea.address1, '-') || ' ' || nvl(ea.address2, '-') Address,nvl(t.city_name, '-') City,e.MOBILE_NO ContactNumber,\r\n                                              \r\n\t                                   cit.Claim_Status\r\n\t                                   FROM TK_CLAIM_INTIMATION_T cit\r\n                \r\n           LEFT OUTER JOIN TK_DOC_HEADER_T A ON\r\n    \r\n\t\t\t                cit.ORG_ID = A.ORG_ID\r\n\t\t\t\t\t    AND cit.BRANCH_ID = A.BRANCH_ID\r\n\t\t\t\t\t    AND cit.sub_product_code = A.sub_product_code\r\n\t\t\t\t\t    AND cit.policy_no = A.MASTER_REF_NO\r\n\t\t\t    \t    AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END\r\n\t\t\t\t\t    and A.ENDORSEMENT_NO=(SELECT MAX(H.ENDORSEMENT_NO) FROM GLAS_DOC_INSURED_ITEMS_T H WHERE A.ORG_ID=H.ORG_ID AND A.BRANCH_ID=H.BRANCH_ID \r\n\t\t\t\t\t    AND A.PRODUCT_CODE=H.PRODUCT_CODE AND A.SUB_PRODUCT_CODE=H.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE=H.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=H.DOCUMENT_TYPE \r\n\t\t\t\t\t    AND A.DOCUMENT_NO=H.DOCUMENT_NO AND A.RECORD_TYPE=H.RECORD_TYPE AND A.DOCUMENT_YEAR=H.DOCUMENT_YEAR AND A.ISSUE_COUNT=H.ISSUE_COUNT AND A.APPLICATION_ID=H.APPLICATION_ID \r\n                        AND cit.INSURED_ID=H.ITEM_NO)\r\n\t\t\t\t\t    AND TRUNC(cit.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)\r\n\r\n\t\t  LEFT JOIN TK_CLAIM_REQ_DOCUMENTS_T C ON cit.ORG_ID=C.ORG_ID AND cit.BRANCH_ID=C.BRANCH_ID AND cit.SUB_PRODUCT_CODE=C.SUB_PRODUCT_CODE AND cit.APPLICATION_ID=C.APPLICATION_ID AND cit.CLAIM_NO=C.CLAIM_NO\r\n                LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T b ON (a.ORG_ID = b.ORG_ID and a.BRANCH_ID = b.BRANCH_ID and a.PRODUCT_CODE = b.product_code and\r\n                                a.sub_product_code = b.sub_product_code and a.takaful_type = b.takaful_type and a.document_type = b.document_type and a.record_type = b.record_type\r\n                                and a.document_no = b.document_no and a.document_year = b.document_year and a.issue_count = b.issue_count and a.endorsement_no = b.endorsement_no and a.application_id = b.application_id and b.ITEM_NO=cit.INSURED_ID)\r\n\t\t\t\tLEFT OUTER JOIN  GLAS_CLIENT_SETUP_T cs on (a.ORG_ID = cs.ORG_ID AND a.PPS_PARTY_CODE = cs.CLIENT_CODE and CIT.POLICY_HOLDER= cs.CLIENT_CODE)\r\n\t\t\t\t\r\n\t\t\t\tLEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = cs.ORG_ID \tAND e.CLIENT_CODE = cs.CLIENT_CODE AND e.BUS_UNIT_CODE = b.item_branch_id)\r\n\t\t\t\tLEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')\r\n\t\t\t\tLEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE)\r\n\t  LEFT OUTER JOIN COUNTRY_CITY_T t ON\r\n        \r\n                                            a.ORG_ID = ea.ORG_ID\r\n                                        AND t.STATE_CODE = cit.EVENT_STATE\r\n                                        AND TO_CHAR(t.CITY_CODE) = cit.EVENT_PLACE\r\n                                                WHERE CIT.ORG_ID='" + orgID.Replace("'", "''") + "' \r\n                                                AND CIT.CLAIM_REFERENCE_NO='" + ClaimReferenceNumber.Replace("'", "''") + "' AND b.item_no IS NOT NULL";
                // C contributes no columns, so the rows it repeats per required document are
                // identical and DISTINCT folds them back into one.
                var cdmEntity = DB.ExecuteQuery(cdmDataQry);
                // ClaimData can still hold several rows when the contact person or address joins
                // match more than once, because DISTINCT folds only identical rows.
                dataSetsQuotation.Add(ReportHelper.GetDataSet(cdmEntity, "ClaimData"));

               

                // Payment instruments traced from the claim through its benefits to assessments
                // not marked 'R' and settlements not reversed (a null status or tag counts as
                // 'N'). Sub-ledger entries match when their reference equals the advice reference
                // or starts with it plus '~', so ADV1 matches ADV1 and ADV1~2. Only voucher lines
                // carrying an instrument number are kept. PAYMENT_AMOUNT adds debit and credit, so
                // debit 0 and credit 5000 gives 5000. For benefit code 16 only lines on the
                // voucher's latest instrument date remain. A row with no matched benefit fails
                // both tests and is dropped.
                var PaymentDetailSql = @"SELECT DISTINCT 
                                            VD.INSTRUMENT_TYPE, 
                                            TO_CHAR(VD.INSTRUMENT_DATE, 'dd/Mon/yyyy') AS INSTRUMENT_DATE,
                                            VD.INSTRUMENT_NUMBER,
                                            (VD.DEBIT_BASE_CURR + VD.CREDIT_BASE_CURR) AS PAYMENT_AMOUNT,
                                            ben.benefit_desc
                                        FROM TK_CLAIM_INTIMATION_T ant
                                        LEFT OUTER JOIN TK_DOC_HEADER_T A ON
                                            A.ORG_ID = ant.ORG_ID
                                            AND A.BRANCH_ID = ant.BRANCH_ID
                                            AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE
                                            AND A.MASTER_REF_NO = ant.POLICY_NO
                                            AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO
                                            AND A.APPLICATION_ID = ant.APPLICATION_ID
                                            AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
                                            AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)

                                        LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci ON
                                            ant.ORG_ID = ci.ORG_ID
                                            AND ant.BRANCH_ID = ci.BRANCH_ID
                                            AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
                                            AND ant.APPLICATION_ID = ci.APPLICATION_ID
                                            AND ant.CLAIM_NO = ci.CLAIM_NO
                                            AND ant.CLAIM_YEAR = ci.CLAIM_YEAR

                                        LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben ON
                                            ci.ORG_ID = ben.ORG_ID
                                            AND ci.BENEFIT_CODE = ben.BENEFIT_CODE
                                            AND ci.APPLICATION_ID = ben.APPLICATION_ID

                                        LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON
                                            ass.ORG_ID = ci.ORG_ID
                                            AND ass.BRANCH_ID = ci.BRANCH_ID
                                            AND ass.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
                                            AND ass.APPLICATION_ID = ci.APPLICATION_ID
                                            AND ass.CLAIM_NO = ci.CLAIM_NO
                                            AND ass.CLAIM_YEAR = ci.CLAIM_YEAR
                                            AND ass.BENEFIT_CODE = ci.BENEFIT_CODE
                                            AND NVL(ass.assessment_status, 'N') <> 'R'

                                        LEFT OUTER JOIN TK_CLAIM_SETTLEMENT_T tcs ON
                                            tcs.ORG_ID = ass.ORG_ID
                                            AND tcs.BRANCH_ID = ass.BRANCH_ID
                                            AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
                                            AND tcs.APPLICATION_ID = ass.APPLICATION_ID
                                            AND tcs.CLAIM_NO = ass.CLAIM_NO
                                            AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR
                                            AND tcs.BENEFIT_CODE = ass.BENEFIT_CODE
                                            AND tcs.ASSESSMENT_ID = ass.ASSESSMENT_ID
                                            AND NVL(reverse_tag, 'N') <> 'Y'

                                        LEFT OUTER JOIN GL_SUB_LEDGER_DETAIL_T SL ON
                                            (SL.DOCUMENT_REFERENCE = tcs.ADVICE_REFERENCE_NO OR SL.DOCUMENT_REFERENCE LIKE tcs.ADVICE_REFERENCE_NO || '~%')

                                        LEFT OUTER JOIN GL_VOUCHER_DETAIL_T VD ON
                                            VD.ORG_ID = SL.ORG_ID
                                            AND VD.BRANCH_ID = SL.BRANCH_ID
                                            AND VD.FISCAL_YEAR = SL.FISCAL_YEAR
                                            AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE
                                            AND VD.VOUCHER_NO = SL.VOUCHER_NO
                                            AND VD.INSTRUMENT_NUMBER IS NOT NULL

                                        LEFT OUTER JOIN GL_VOUCHER_HEADER_T VH ON
                                            VD.ORG_ID = VH.ORG_ID
                                            AND VD.BRANCH_ID = VH.BRANCH_ID
                                            AND VD.FISCAL_YEAR = VH.FISCAL_YEAR
                                            AND VD.VOUCHER_TYPE = VH.VOUCHER_TYPE
                                            AND VD.VOUCHER_NO = VH.VOUCHER_NO
                                            AND VH.VOUCHER_STATUS = 'A'

                                        WHERE ant.claim_reference_no = '" + ClaimReferenceNumber.Replace("'", "''") + @"'
                                            AND (
                                                ben.benefit_code != 16
                                                OR (
                                                    ben.benefit_code = 16
                                                    AND VD.INSTRUMENT_DATE = (
                                                        SELECT MAX(tcst.INSTRUMENT_DATE)
                                                        FROM GL_VOUCHER_DETAIL_T tcst
                                                        WHERE tcst.ORG_ID = VD.ORG_ID
                                                          AND tcst.BRANCH_ID = VD.BRANCH_ID
                                                          AND tcst.FISCAL_YEAR = VD.FISCAL_YEAR
                                                          AND tcst.VOUCHER_TYPE = VD.VOUCHER_TYPE
                                                          AND tcst.VOUCHER_NO = VD.VOUCHER_NO
                                                          AND tcst.INSTRUMENT_NUMBER IS NOT NULL)))";
                var PaymentEntity = DB.ExecuteQuery(PaymentDetailSql);
                // DISTINCT folds payments identical in type, date, number, amount and benefit, so
                // two such instruments appear as one row in PaymentDetailsofClaim.
                dataSetsQuotation.Add(ReportHelper.GetDataSet(PaymentEntity, "PaymentDetailsofClaim"));
                // Organisation header query; its single row feeds both OrgDataSet and the logo
                // parameter.
                string orgDtlQuery = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + orgID.Replace("'", "''") + "'";
                var orgDataset = DB.ExecuteQuery(orgDtlQuery);
                dataSetsQuotation.Add(ReportHelper.GetDataSet(orgDataset, "OrgDataSet"));
                // No ImageData column is selected, so the ImagePath read below relies on this call
                // having run first on the same table.
                ReportsService.SetImagePath(orgDataset);


                List<ReportParameter> rdParams = new List<ReportParameter>();

                // Rows[0] throws when the organisation id matches nothing, sending control to the
                // catch block.
                rdParams.Add(new ReportParameter("ImagePath", orgDataset.Rows[0]["ImageData"].ToString()));




                // Resolved relative to this page's folder, so the page and the layout must keep
                // that relative placement.
                reportDataModel.ReportPath = Server.MapPath("../Settlement_Letter/Settlement_LetterCl.rdlc");
                reportDataModel.DataSources = dataSetsQuotation;
                reportDataModel.ReportParameters = rdParams.ToArray();
                // The viewer is bound only after all three data sources and the parameter are in
                // the model.
                ReportHelper.PrepareReport(reportDataModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged and then written to the response in place of the letter;
                // nothing is rethrown.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
