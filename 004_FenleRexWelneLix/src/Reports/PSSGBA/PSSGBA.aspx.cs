/*
 * Builds one policy statement report in a web page. On the first request it reads the document
 * keys and form values that were posted to the page and loads the policy header. It then runs a
 * series of SQL queries for the client, address, benefits, loadings, beneficiaries, funds, charges
 * and receipts. Each result becomes a named data source, and all of them are handed with a single
 * "Bid" parameter to the shared report helper, which renders a local report definition into the
 * viewer or the response. Most queries are keyed by the header object, so the header must be
 * loaded first. Any exception ends the run and is written back through the helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Reports.PSSGBA
{
    /// <summary>
    /// Page whose only job is to gather report data on first load. It keeps no state between
    /// requests other than its service field.
    /// </summary>
    public class PSSGBA : System.Web.UI.Page
    {
        /// <summary>
        /// Server form control declared for the page markup; this class does not use it directly.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Viewer control that ReportHelper.PrepareReport receives together with the response once
        /// every data source is gathered.
        /// </summary>
        protected ReportViewer ReportViewer1;

        /// <summary>
        /// Created with each page instance and used only to get the offer spread that feeds the
        /// "Bid" parameter.
        /// </summary>
        private DocAllocationService DocAllocationService = new DocAllocationService();
        /// <summary>
        /// Builds the report only when the page is not handling a postback. Postbacks raised by the
        /// viewer's own controls therefore do not re-run the queries.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // IsPostBack is false on the first GET or cross-page POST that opens the report, which
            // is when the form fields read below are present.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        /// <summary>
        /// Runs the steps in a fixed order. It resolves the document, loads its header and corrects
        /// the payer, then executes each query region in turn and appends its table to dataSources.
        /// Two string values, docRef and baseDocNo, pass from the Contact region to the final
        /// Account region, so that order must be kept. Everything runs inside one try block, so a
        /// failure anywhere aborts the whole report rather than rendering part of it.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                // Filled in region order below. The report finds each table by the label passed to
                // GetDataSet, not by its position in this list.
                List<ReportDataSource> dataSources = new List<ReportDataSource>();
                DataTable dt;
                DataTable dt1;
                DataTable dt2;
                DataTable dt3;
                DataTable dt4;
                DataTable dt5;
                DataTable dt6;
                DataTable dt7;
                DataTable dt8;
                DataTable dt9;
                DataTable dt10;
                DataTable dt11;
                DataTable dt12;
                DataTable dt13;
                DataTable dt14;
                string fundKeyword;

                // The raw posted form is logged so a report run can be traced back to the exact
                // inputs the calling screen sent.
                LogHelper.WriteToLog("*******PSS Report******",false);
                LogHelper.WriteToLog(Request.Form.ToString(), false);

                // The document keys are first taken from the request. If a ReferenceKey field was
                // posted, they are replaced entirely by the document that key resolves to.
                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                LogHelper.WriteToLog(docObj.DocNo, false);
                if (Request.Form["ReferenceKey"] != null)
                    docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Request.Form["ReferenceKey"]);
                // The basic benefit code is looked up from the resolved document and stored on it
                // before the spread and rate queries use it.
                docObj.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(docObj).BENEFIT_CODE;
                // The spread comes back as a fraction and is scaled to a percentage, so 0.05
                // becomes 5. That value becomes the "Bid" report parameter.
                double offerSpread = DocAllocationService.GetOfferSpread(docObj) * 100;
                // A second lookup of the same benefit code is kept as an int. It is spliced into
                // the rate-setup queries below, which take no bind parameters.
                int basicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(docObj).BENEFIT_CODE;
                // The initial illustration comes from the posted IllustrationRefNo. It is replaced
                // by the document's own illustration once the header row is found.
                IllustrationHeaderDataModel illObj = IllustrationHeaderUtility.GetDocObj(Request.Form["IllustrationRefNo"]);

                // Exculsion 
                string exc_Code = (Request.Form["Ex_Code"] ?? string.Empty).Replace("'", "''"); // Passed By Screen
                // Escaped the same way, because it is also concatenated into the exclusion query
                // as a quoted literal.
                string SubProductId = (Request.Form["SUB_PRODUCT_ID"] ?? string.Empty).Replace("'", "''"); // Passed By Screen
                // Any non-empty TYPE switches the report model to PDF-only rendering at the end.
                string type = Request.Form["TYPE"] ?? string.Empty;


                // The header query and its parameters come from the document object.
                // GetWhereParams includes the endorsement, so this reads one specific endorsement
                // row.
                StringBuilder query = DocHeaderUtilityILAS.GetDocQuery(docObj);
                DataTable headerDt = DB.ExecuteQuery(query.ToString(), docObj.GetWhereParams);
                // Entry-type codes for the client join and the payer join in the first query. The
                // payer code can be switched to the client code below.
                string inName = "CL";
                string payerIN_ID = "PY";
                string docRef = "";
                string baseDocNo = "";
                // Only the first header row is used. It fills the document object, derives the
                // payer and reloads the illustration from the document.
                if (headerDt.Rows.Count > 0)
                {
                    DataRow drHeader = headerDt.Rows[0];
                    docObj = DocHeaderUtilityILAS.FillHeader(drHeader, docObj);
                    docObj.PayerCode = DocHeaderUtilityILAS.GetPayerCode(docObj);
                    illObj = docObj.GetIllustration();
                    // When no payer is recorded, the payer joins fall back to the client. Entry
                    // type CL and the client code make the payer columns repeat the client's CNIC
                    // and name.
                    if (string.IsNullOrEmpty(docObj.PayerCode))
                    {
                        payerIN_ID = "CL";
                        docObj.PayerCode = docObj.ClientCode;
                    }
                }
                else
                {
                    // A missing header stops the report. The catch block below logs this message
                    // and writes it to the response.
                    throw new Exception("Document Not Found");
                }
                #region "PSSN"
                

                // Every region that uses Endorsement_TABLE follows the same pattern. The CTE takes
                // the highest posted endorsement per org and record type, using the keys without
                // the endorsement number, and joining on it limits alias a to that latest posted
                // endorsement. If endorsements 0, 1 and 2 exist but only 0 and 1 are posted,
                // End_No is 1.
                StringBuilder query1 = new StringBuilder(@"WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b");
                query1.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG, 'N') = 'Y' GROUP BY b.org_id, b.record_type)");
                query1.Append(@" SELECT DISTINCT a.UNDWT_OTHER_EXCULUSIONS AS OTHER_EXCULUSIONS,x.EX_DESC,a.MASTER_REF_NO as DOC_REFERENCE_NO,a.ANF_OPTION,a.age1 age,TO_CHAR(a.issue_date, 'dd-mm-yyyy' )AS issue_date,");
                // Name parts are joined with single spaces after replacing null parts with empty
                // strings. A missing middle name therefore leaves two spaces between first and
                // last name.
                query1.Append(@" TO_CHAR(a.COMM_DATE, 'dd-mm-yyyy' ) AS COMM_DATE,pers_info.CNIC_NO ," + DBSyntax.NVL + "(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.last_name,'') AS Name,");
                query1.Append(" TO_CHAR(pers_info.DOB, 'dd-mm-yyyy' ) AS DOB,CASE WHEN pers_info.GENDER='M' THEN 'Male' WHEN pers_info.GENDER='F' THEN 'Female' ELSE '-' END AS GENDER,");  
                query1.Append(@" g.description AS PLAN,pers_info_payer.CNIC_NO as CNIC_NO_ ," + DBSyntax.NVL + "(payr.first_name, '') || ' ' || " + DBSyntax.NVL + "(payr.middle_name, '') || ' ' || " + DBSyntax.NVL + "(payr.last_name,'') AS DataColumn4 ");
                query1.Append(@" FROM IL_DOC_HEADER_T a INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                // Client rows are matched on entry type CL and the client code. The code is
                // escaped by SqlText because it is inlined as a literal.
                query1.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = '" + inName.ToString() + "' AND clnt.CLIENT_CODE = '" + SqlText(docObj.ClientCode) + "')");
                // The payer join uses payerIN_ID and PayerCode. After the fallback above, both may
                // point at the client.
                query1.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T payr ON (" + DocHeaderUtilityILAS.GetRelationWhere("payr", "a") + " AND payr.ENTRY_TYPE = '" + payerIN_ID.ToString() + "' AND payr.CLIENT_CODE = '" + SqlText(docObj.PayerCode) + "')");
                // The exclusion map is joined on document type 'Q' while the header row itself is
                // type 'P'. Each mapped exclusion adds a row, and DISTINCT removes exact
                // duplicates produced by the other joins.
                query1.Append(@" LEFT OUTER JOIN IL_DOC_EXCULUSION_MAP_T ex ON (ex.ORG_ID=a.ORG_ID and ex.BRANCH_ID=a.BRANCH_ID and ex.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and ex.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and ex.TAKAFUL_TYPE=a.TAKAFUL_TYPE and ex.DOCUMENT_TYPE = 'Q' and ex.RECORD_TYPE=a.RECORD_TYPE and ex.DOCUMENT_YEAR=a.DOCUMENT_YEAR and ex.ISSUE_COUNT=a.ISSUE_COUNT and ex.ENDORSEMENT_NO=a.ENDORSEMENT_NO and ex.APPLICATION_ID=a.APPLICATION_ID and ex.DOCUMENT_NO=a.DOCUMENT_NO  )");
                query1.Append(@" LEFT OUTER JOIN TK_EXCLUSION_SETUP_T x ON (x.ORG_ID = ex.ORG_ID AND x.EX_CODE = ex.EX_CODE) LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info", "a") + " AND pers_info.CLIENT_CODE = '" + SqlText(docObj.ClientCode) + "')");
                query1.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info_payer ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info_payer", "a") + " AND pers_info_payer.CLIENT_CODE = '" + SqlText(docObj.PayerCode) + "')");
                query1.Append(@" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T g ON (g.ORG_ID = a.org_id AND g.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE AND g.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE)");
                // The parameter set passed to ExecuteQuery is the same one both where clauses were
                // built from, the one aliased b in the CTE and the one aliased a here.
                query1.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");

                dt = DB.ExecuteQuery(query1.ToString(), docObj.GetWhereParamsWihoutEndorsement);
                // One row per exclusion, or a single row when none are mapped, is handed to the
                // report as "PSSN".
                dataSources.Add(ReportHelper.GetDataSet(dt, "PSSN"));
                #endregion

                #region "ADDress"
                StringBuilder query2 = new StringBuilder(@"WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                query2.Append(" GROUP BY b.org_id, b.record_type)");

                // The stored address description wins. The current address description is used
                // only when the stored one is null.
                query2.Append(" SELECT CASE WHEN ad.address_description IS null THEN ad.CURRENT_ADDRESS_DESC  ELSE ad.address_description END Address, ci.city_name AS CITY, ci.CITY_CODE, con.country_desc AS COUNTRY ");
                query2.Append(" From IL_DOC_HEADER_T a ");
                // Picks the client's address when PAYER_SAME_TAG is 'Y' or null, and otherwise the
                // payer's (PY) address.
                query2.Append(" left outer join IL_DOC_ADDRESS_T ad on (ad.ORG_ID = a.ORG_ID AND ad.BRANCH_ID = a.BRANCH_ID AND ad.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ad.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ad.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ad.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ad.DOCUMENT_NO = a.DOCUMENT_NO AND ad.RECORD_TYPE = a.RECORD_TYPE AND ad.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ad.ISSUE_COUNT = a.ISSUE_COUNT AND ad.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ad.APPLICATION_ID = a.APPLICATION_ID AND ad.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)");
                query2.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)");
                query2.Append(" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code)");
                query2.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                query2.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "a") + " AND a.DOCUMENT_TYPE = 'P' AND a.ENDORSEMENT_NO = ET.End_No");


                dt1 = DB.ExecuteQuery(query2.ToString(), docObj.GetWhereParamsWihoutEndorsement);
                dataSources.Add(ReportHelper.GetDataSet(dt1, "Address"));
                #endregion

                #region "Contact"
                StringBuilder query3 = new StringBuilder(@"WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                query3.Append(" GROUP BY b.org_id, b.record_type)");
                // BASE_DOC_NO keeps the text before the first hyphen, so ABC-12 gives ABC. With no
                // hyphen, INSTR returns 0 and SUBSTR gets a negative length.
                query3.Append(" SELECT cont.mobile_phone MobileNo,a.MASTER_REF_NO as DOC_REFERENCE_NO,SUBSTR(a.BASE_DOC_NO, 1, INSTR(a.BASE_DOC_NO, '-') - 1) AS BASE_DOC_NO FROM IL_DOC_HEADER_T a");
                // Contact details follow the same client-or-payer choice as the address join,
                // driven by PAYER_SAME_TAG.
                query3.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (cont.ORG_ID = a.ORG_ID AND cont.BRANCH_ID = a.BRANCH_ID AND cont.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND cont.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND cont.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND cont.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND cont.DOCUMENT_NO = a.DOCUMENT_NO AND cont.RECORD_TYPE = a.RECORD_TYPE AND cont.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND cont.ISSUE_COUNT = a.ISSUE_COUNT AND cont.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND cont.APPLICATION_ID = a.APPLICATION_ID AND cont.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)");
                query3.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                query3.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No");
                dt2 = DB.ExecuteQuery(query3.ToString(), docObj.GetWhereParamsWihoutEndorsement);
                if (dt.Rows.Count > 0)
                {
                    // The reference and base numbers from the first Contact row are kept for the
                    // receipt lookup in the Account region, which matches on either of them.
                    docRef = dt2.Rows[0]["DOC_REFERENCE_NO"].ToString();
                    baseDocNo = dt2.Rows[0]["BASE_DOC_NO"].ToString();
                }
                dataSources.Add(ReportHelper.GetDataSet(dt2, "Contact"));
                #endregion

                #region"Benifits"

                StringBuilder query4 = new StringBuilder(@"WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                query4.Append(" GROUP BY b.org_id, b.record_type) ");
                // A row mapped as the basic plan (MAPPING_TYPE 'B') shows the plan description as
                // PLAN_RIDER. Riders show their benefit description instead.
                query4.Append(" SELECT " + DBSyntax.NVL + "(sp.description, '-') PLAN,CASE WHEN SPBM.MAPPING_TYPE = 'B' THEN " + DBSyntax.NVL + "(sp.description, '-') ELSE c.BENEFIT_DESC END PLAN_RIDER,");
                // FACE_VALUE depends on the benefit's calculation type. Type 2 shows the monthly
                // amount, type 3 shows 0, and anything else, including null treated as 0, shows
                // the sum assured.
                query4.Append(" CASE WHEN " + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) = 2 THEN " + DBSyntax.NVL + "(r.MONTHLY_AMOUNT, 0) WHEN " + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) = 3 THEN 0 ");
                query4.Append(" ELSE " + DBSyntax.NVL + "(R.SUM_ASSURED,0) END FACE_VALUE," + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0)  BASIC_CONTRIBUTION,");
                // Gross contribution is basic plus loading modal contribution with nulls as 0, so
                // 1,000 plus 150 gives 1,150.
                query4.Append(" " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) ADDITIONAL_CONTRIBUTION," + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0) + " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) GROSS_CONTRIBUTION,");
                // EXP adds RIDER_TERM years as months to the commencement date, so a term of 10
                // adds 120 months.
                query4.Append(" r.RIDER_TERM,ITST.TOPUP_AMOUNT AS TopUpContribution,TO_CHAR (a.COMM_DATE,'dd-mm-yyyy') AS COMM_DATE,TO_CHAR (ADD_MONTHS (a.comm_date,r.RIDER_TERM * 12),'dd-mm-yyyy') AS EXP,d.CONTRIBUTION_INDEX,d.SUM_COVERED_INDEX,a.POLICY_TERM,B.STATUS_DESC UNDWT_STATUS,");
                query4.Append(" X.DECISION_DESC TERMS_OF_ACCEPTANCE,r.PAYMENT_TERM," + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) CALCULATION_TYPE," + DBSyntax.NVL + "(r.MONTHLY_AMOUNT, 0) MONTHLY_AMOUNT,");
                query4.Append(" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'Annually' WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly' WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly' WHEN a.PAYMENT_MODE = 'Q' THEN 'Quaterly' ELSE '-' END AS PAYMENT_MODE,");
                // LOADINGS is a correlated subquery that joins one rider's loadings into a
                // comma-separated text. Rating-class loadings come first and show the class
                // description. Residential, occupational and other loadings follow as RE, OE or FE
                // plus the value and '%o'.
                query4.Append(" (SELECT LISTAGG (RATING_CLASS_DESC,', ') WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC FROM (SELECT DISTINCT CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2");
                // For example, a CTRY loading with value 2 renders as "RE 2%o", listed after any
                // RT entries because of ORDER_BY_ON.
                query4.Append(" WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON,CASE LOADING_TYPE WHEN 'RT' THEN RATING_CLASS_DESC ELSE CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' ' || loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC");
                query4.Append(" FROM TK_ILL_DOC_LOADING loading LEFT OUTER JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE) WHERE");
                query4.Append(" (" + DocHeaderUtilityILAS.GetRelationWhere("loading", "a") + " and loading.BENEFIT_CODE = r.benefit_code ) )) LOADINGS FROM IL_DOC_HEADER_T a");
                query4.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN TK_ILL_DOC_RIDERS r ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
                query4.Append(" LEFT OUTER JOIN TK_ILLUSTRATIONHD_POS d ON a.ILLUSTRATION_REF_NO = d. DOC_REFERENCE_NO  LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.ORG_ID = d.ORG_ID AND sp.MAIN_PRODUCT_CODE = d.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = d.SUB_PRODUCT_CODE)");
                query4.Append(" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID) LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T b");
                query4.Append(" ON (b.ORG_ID = a.ORG_ID AND b.STATUS_CODE = a.undwt_status) LEFT OUTER JOIN IL_DECISION_SETUP_T X ON (X.ORG_ID = a.ORG_ID AND X.DECISION_CODE = r.DECISION_CODE  ) LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON");
                query4.Append(" (r.ORG_ID = SPBM.ORG_ID AND r.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE AND r.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE AND r.BENEFIT_CODE = SPBM.BENEFIT_CODE)");
                query4.Append(" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ITST ON (ITST.ORG_ID = a.ORG_ID AND ITST.BRANCH_ID = a.BRANCH_ID AND ITST.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ITST.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ITST.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ITST.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ITST.RECORD_TYPE = a.RECORD_TYPE AND ITST.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ITST.ISSUE_COUNT = a.ISSUE_COUNT AND ITST.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ITST.APPLICATION_ID = a.APPLICATION_ID AND ITST.DOCUMENT_NO = a.DOCUMENT_NO )");
                query4.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "a") + " AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + " (a.POSTING_TAG,'N') = 'Y' ");
                // Only riders whose decision is standard or sub-standard, or that have no decision
                // yet (null or 0), are kept. Rows are ordered by the sub-product's benefit display
                // order.
                query4.Append(" AND a.ENDORSEMENT_NO = ET.End_No and ((r.DECISION_CODE in (" + ProjectGlobalValues.UNDWT_DECISION_STANDARD + "," + ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD + ")) or (" + DBSyntax.NVL + "(r.DECISION_CODE,0)=0)) ORDER BY SPBM.DISPLAY_ORDER");
                dt3 = DB.ExecuteQuery(query4.ToString(), docObj.GetWhereParamsWihoutEndorsement);
                dataSources.Add(ReportHelper.GetDataSet(dt3, "BEN"));
                #endregion

                #region"LoadingsNew"
                StringBuilder query5 = new StringBuilder(@"");
                query5.Append(" WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b  " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "b ") + " AND  " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y' GROUP BY b.org_id, b.record_type)");
                // Each loading type gets a readable label. Types other than the four listed get a
                // null LOADING_DESC.
                query5.Append(" SELECT load.*, CASE " +
                           " WHEN load.LOADING_TYPE = 'RT' THEN 'Extra Mortality' " +
                           " WHEN load.LOADING_TYPE = 'CTRY' THEN 'Residential Class' " +
                           " WHEN load.LOADING_TYPE = 'OC' THEN 'Occupational Class' " +
                           " WHEN load.LOADING_TYPE = 'AL' THEN 'Additional Loading'" +
                           " END AS LOADING_DESC, load.LOADING_TYPE, load.LOADING_CONTRIBUTION");
                query5.Append(" FROM IL_DOC_HEADER_T a");
                // A left join means a policy with no loadings still yields one row, with null
                // loading columns.
                query5.Append(" LEFT OUTER JOIN TK_ILL_DOC_LOADING load ON (load.ORG_ID = a.ORG_ID AND load.BRANCH_ID = a.BRANCH_ID AND load.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND load.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND load.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND load.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND load.RECORD_TYPE = a.RECORD_TYPE AND load.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND load.ISSUE_COUNT = a.ISSUE_COUNT AND load.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND load.APPLICATION_ID = a.APPLICATION_ID AND load.DOCUMENT_NO = a.DOCUMENT_NO )");
                query5.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID  AND ET.RECORD_TYPE = a.RECORD_TYPE  AND ET.End_No = a.ENDORSEMENT_NO)");
                query5.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "a") + " AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + " (a.POSTING_TAG,'N') = 'Y' ");

                dt4 = DB.ExecuteQuery(query5.ToString(), docObj.GetWhereParamsWihoutEndorsement);
                dataSources.Add(ReportHelper.GetDataSet(dt4, "Loading"));
                #endregion

                #region"Beneficiary"
                StringBuilder query6 = new StringBuilder(@"WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                // Guardian name, CNIC and relation are returned only when IS_GUARDIAN is 'Y'.
                // Otherwise they are null even if stored.
                query6.Append(" GROUP BY b.org_id, b.record_type) SELECT b.IS_GUARDIAN,a.CONVERTED_POLICY_NO,a.DOC_REFERENCE_NO,a.DOCUMENT_NO,nob4.DESCRIPTION GUARDIAN_RELATION_CODE,case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_CNIC_NO else null end as GUARDIAN_CNIC_NO,b.PERCENTAGE,b.AGE,b.BENEFICIARY_NAME,case when b.IS_GUARDIAN = 'Y' then nob3.DESCRIPTION else null end as GUARDIAN_RELATION,b.CNIC_NO AS CNIC_NO_,case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_NAME else null end as GUARDIAN_NAME FROM IL_DOC_HEADER_T a");
                query6.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON");  
                query6.Append(" a.ORG_ID =b.ORG_ID AND a.BRANCH_ID =b.BRANCH_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE =b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE =b.DOCUMENT_TYPE ");
                query6.Append(" AND a.DOCUMENT_NO =b.DOCUMENT_NO AND a.RECORD_TYPE =b.RECORD_TYPE AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  AND a.ISSUE_COUNT =b.ISSUE_COUNT AND a.ENDORSEMENT_NO =b.ENDORSEMENT_NO ");  
                // nob3 and nob4 are the same RELATION parameter lookup filtered to this org. nob3
                // translates the guardian's relation code and nob4 the beneficiary's own relation
                // code, which is output under the name GUARDIAN_RELATION_CODE.
                query6.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                query6.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId + "' and e.Org_id='" + SqlText(docObj.OrgId) + "')  nob3 ON (nob3.ORG_ID = b.org_id  AND nob3.ABBREVIATION = b.GUARDIAN_RELATION_CODE)");
                query6.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                query6.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId + "' and e.Org_id='" + SqlText(docObj.OrgId) + "')  nob4 ON (nob4.ORG_ID = b.org_id  AND nob4.ABBREVIATION = b.RELATION_CODE)");
                query6.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");
                dt5 = DB.ExecuteQuery(query6.ToString(), docObj.GetWhereParamsWihoutEndorsement);
                dataSources.Add(ReportHelper.GetDataSet(dt5, "B"));
                #endregion

                #region"Product_Plan"
                StringBuilder query7 = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM  IL_DOC_HEADER_T b " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                // TOPUP_CHARGE is the top-up allocation minus 100, so an allocation of 95 gives
                // -5. A null allocation is treated as 0 and gives -100.
                query7.Append(" GROUP BY b.org_id, b.record_type ) SELECT (" + DBSyntax.NVL + "(sp.topup_allocation,0) - 100) as TOPUP_CHARGE," + DBSyntax.NVL + "(sp.description, '-') Plan," + DBSyntax.NVL + "(a.COVER_MULTIPLE, 0)  DataColumn7," + DBSyntax.NVL + "(a.POLICY_TERM,0) MembershipTerm,");
                query7.Append(" " + DBSyntax.NVL + "(a.PAYMENT_TERM,0) ContTerm," + DBSyntax.NVL + "(a.SUM_COVERED, 0) SumCovered," + DBSyntax.NVL + "(a.BASIC_CONTRIBUTION_MODAL, 0) AnnualContribution,TO_CHAR(a.COMM_DATE, 'dd-mm-yyyy' ) AS COMM_DATE,");
                // exp is commencement plus POLICY_TERM years and ANNIVERSARY is commencement plus
                // 12 months. MMD is the day before exp, so a 10-year term ends one day short of
                // 120 months.
                query7.Append(" TO_CHAR(ADD_MONTHS(a.comm_date,a.POLICY_TERM *12), 'dd-mm-yyyy' ) AS exp,TO_CHAR(ADD_MONTHS(a.comm_date,12), 'dd-mm-yyyy' ) AS ANNIVERSARY,TO_CHAR(ADD_MONTHS(a.comm_date,POLICY_TERM *12) -1, 'dd-mm-yyyy' ) AS MMD");
                query7.Append(" FROM IL_DOC_HEADER_T a INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON");
                query7.Append(" (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
                query7.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y'");
                dt6 = DB.ExecuteQuery(query7.ToString(), docObj.GetWhereParamsWihoutEndorsement);
                dataSources.Add(ReportHelper.GetDataSet(dt6, "BENN"));
                #endregion

                #region"DueDates"
                // Reads due dates from the installment allocation of the exact endorsement in
                // GetWhereParams. LastDueDate is the latest due date. Because there is no GROUP
                // BY, the query returns one row even when no installments exist.
                StringBuilder query8 = new StringBuilder("SELECT MIN(TO_CHAR(a.DUE_DATE,'DD-Mon')) AS DueDate, TO_CHAR(MAX(TRUNC(a.DUE_DATE)), 'DD/MM/YYYY') AS LastDueDate ");
                query8.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T a");
                query8.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "a"));
                DataTable dtDueDates = DB.ExecuteQuery(query8.ToString(), docObj.GetWhereParams);
                dataSources.Add(ReportHelper.GetDataSet(dtDueDates, "DUEDATES"));
                #endregion

                #region"Mandatory"

                // The rate setup is filtered to the document's org, product and basic benefit,
                // with all values inlined as escaped literals, so this query runs without bind
                // parameters.
                StringBuilder query9 = new StringBuilder("SELECT * FROM ( SELECT RATE_TYPE_ID,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID = '" + SqlText(docObj.OrgId) + "' AND SUB_PRODUCT_CODE = '" + SqlText(docObj.SubProductCode) + "'");
                query9.Append(" AND MAIN_PRODUCT_CODE = '" + SqlText(docObj.MainProductCode) + "' AND BENEFIT_CODE = " + basicBenefitCode.ToString() + " AND RATE_TYPE_ID IN ( " + ProjectGlobalValues.RATE_TYPE_IMC_PIF + ",");
                query9.Append("  " + ProjectGlobalValues.RATE_TYPE_ADMIN_INDEXATION + "," + ProjectGlobalValues.RATE_TYPE_YEAR_WISE_ALLOTMENT_WAKALA + "," + ProjectGlobalValues.RATE_TYPE_POLICY_FEE_ADMIN);
                // PIVOT turns the four rate types into one row with columns IAC, WAKAFEE,
                // AdminCharges and IMC. Each column sums the rates of its type and is null when
                // that type has no rate.
                query9.Append(" )) Pivot( sum(RATE) FOR RATE_TYPE_ID IN (" + ProjectGlobalValues.RATE_TYPE_ADMIN_INDEXATION + " IAC," + ProjectGlobalValues.RATE_TYPE_YEAR_WISE_ALLOTMENT_WAKALA + " WAKAFEE,");
                query9.Append(" " + ProjectGlobalValues.RATE_TYPE_POLICY_FEE_ADMIN + " AdminCharges," + ProjectGlobalValues.RATE_TYPE_IMC_PIF + " IMC))");

                dt7 = DB.ExecuteQuery(query9.ToString());
                dataSources.Add(ReportHelper.GetDataSet(dt7, "MANDATORY"));
                #endregion

                #region"Fund_List"
                // Joins the sub-product's fund descriptions, each wrapped in single quotes and
                // separated by commas in alphabetical order, into one value such as 'A Fund','B
                // Fund'.
                StringBuilder query10 = new StringBuilder("select listagg(''''||f.FUND_DESC||'''',',')  WITHIN GROUP (ORDER BY f.FUND_DESC)  funds_list FROM GLAS_SUB_PRODUCT_FUND_T b LEFT OUTER JOIN FUND_SETUP_T f");
                query10.Append(" ON (f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) WHERE b.ORG_ID = '" + SqlText(docObj.OrgId) + "' AND b.SUB_PRODUCT_CODE = '" + SqlText(docObj.SubProductCode) + "'");
                query10.Append(" AND b.MAIN_PRODUCT_CODE = '" + SqlText(docObj.MainProductCode) + "'");
                DataTable fundsList = DB.ExecuteQuery(query10.ToString());
                fundKeyword = "FN";
                if (fundsList.Rows.Count > 0)
                {
                    fundKeyword = fundsList.Rows[0][0].ToString();
                }
                else
                {
                    // Reaching this branch aborts the report through the shared catch block, just
                    // as a missing header does.
                    throw new Exception("FUNDS Not Found");
                }
                #endregion

                #region"Funds"
                // Lists the sub-product's funds with their share in the current illustration.
                StringBuilder query11 = new StringBuilder("SELECT  b.FUND_SHARE TOPUP_ALLOCATION,f.FUND_DESC FundDesc,a.FUND_SHARE FundDistribution,f.OTHER_LANG_DESC  FROM GLAS_SUB_PRODUCT_FUND_T b LEFT OUTER JOIN TK_ILL_POS_FUNDS a ");
                // The illustration's where clause is moved into the join condition by replacing
                // "where" with "and". Replace is case-sensitive, so only lower-case occurrences
                // change.
                query11.Append(" ON (b.org_id = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE and a.fund_code=b.fund_code  " + illObj.GetWhereCondWithAlias("a").Replace("where", "and") + ")");
                // Funds whose illustration share is null or 0 are dropped here, so the report
                // lists only funds that actually receive an allocation.
                query11.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) where " + DBSyntax.NVL + "(a.FUND_SHARE,0) <> 0 and  b.ORG_ID ='" + SqlText(docObj.OrgId) + "' AND b.SUB_PRODUCT_CODE = '" + SqlText(docObj.SubProductCode) + "'");
                query11.Append(" AND b.MAIN_PRODUCT_CODE = '" + SqlText(docObj.MainProductCode) + "'");
                dt8 = DB.ExecuteQuery(query11.ToString());
                dataSources.Add(ReportHelper.GetDataSet(dt8, "FUNDS"));
                #endregion

                #region "FundSwitch"
                StringBuilder query12 = new StringBuilder(" WITH Endorsement_TABLE AS (SELECT  b.org_id, max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM  IL_DOC_HEADER_T b " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                // Returns the sub-product's fund switch charges next to the policy's
                // Fund_Change_Tag for the latest posted endorsement.
                query12.Append(" GROUP BY b.org_id, b.record_type ) SELECT b.Fund_Switch_Charges,a.Fund_Change_Tag FROM IL_DOC_HEADER_T a ");
                query12.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                query12.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T b ON (a.org_id = b.org_id AND a.main_product_code = b.main_product_code AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE)");
                query12.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");

                dt9 = DB.ExecuteQuery(query12.ToString(), docObj.GetWhereParamsWihoutEndorsement);
                dataSources.Add(ReportHelper.GetDataSet(dt9, "FundSwitch"));
                #endregion

                #region "SurrenderCharge"
                // Builds one line of surrender rates ordered by year. Each rate is shown as a
                // percentage with an ordinal year, so year 2 with rate 0.03 becomes "2nd Year:
                // 3%".
                StringBuilder query13 = new StringBuilder(" SELECT  LISTAGG(Policy_term || CASE " +
                           " WHEN Policy_term = 1 THEN  'st Year:'" +
                           " WHEN Policy_term = 2 THEN 'nd Year: ' " +
                           " WHEN Policy_term = 3 THEN 'rd Year: '" +
                           " ELSE 'th Year: '" +
                           " END || rate * 100 || '%' ,', ') WITHIN GROUP (ORDER BY POLICY_TERM)" +
                           " AS Surrender" +
                           " FROM ");

                // Limited to the basic benefit of this sub-product and to rate type 16. The
                // benefit code is compared as a quoted literal here, while other regions compare
                // it unquoted.
                query13.Append(" ILAS_SUB_PROD_RATES_SETUP_T " +
                               " WHERE" +
                               " SUB_PRODUCT_CODE = '" + SqlText(docObj.SubProductCode) + "' " +
                               "  AND ORG_ID = '" + SqlText(docObj.OrgId) + "' " +
                               "  AND MAIN_PRODUCT_CODE = '" + SqlText(docObj.MainProductCode) + "' " +
                               "  AND BENEFIT_CODE = '" + basicBenefitCode + "' " +
                               "  AND RATE_TYPE_ID = 16 ");
                DataTable dtSurrenderCharge = DB.ExecuteQuery(query13.ToString());
                dataSources.Add(ReportHelper.GetDataSet(dtSurrenderCharge, "SurrenderCharge"));
                #endregion

                #region"Riders"

                // Rider rows are read from the illustration tables, not the policy document, and
                // are filtered by the illustration's own keys.
                StringBuilder query14 = new StringBuilder("SELECT " + DBSyntax.NVL + "(sp.description, '-') Plan," + DBSyntax.NVL + "(b.BENEFIT_DESC,'-') BENEFIT_CODE," + DBSyntax.NVL + "(a.RIDER_TERM,0) RIDER_TERM,");
                query14.Append(" CASE WHEN c.PAYMENT_MODE = 'A' THEN 'Annually' WHEN c.PAYMENT_MODE = 'H' THEN 'Half Yearly' WHEN c.PAYMENT_MODE = 'Q' THEN 'Quarterly' WHEN c.PAYMENT_MODE = 'M' THEN 'Monthly' ELSE '-' END AS ModeOfPayment,");
                query14.Append(" X.DECISION_DESC," + DBSyntax.NVL + "(a.PAYMENT_TERM,0) PAYMENT_TERM," + DBSyntax.NVL + "(c.POLICY_TERM, 0) MembershipTerm," + DBSyntax.NVL + "(c.PAYMENT_TERM, 0) ContTerm,");
                query14.Append(" " + DBSyntax.NVL + "(a.SUM_ASSURED,0)  FACE_VALUE," + DBSyntax.NVL + "(b.CALCULATION_TYPE_IL,0) CALCULATION_TYPE," + DBSyntax.NVL + "(a.MONTHLY_AMOUNT,0) MONTHLY_AMOUNT,");
                // Sum covered and modal contribution are formatted as text with thousands
                // separators, so 1500000 becomes "1,500,000". A null value falls back to 0.
                query14.Append(" " + DBSyntax.NVL + "(TRIM (TO_CHAR (TO_NUMBER (c.SUM_COVERED), '999,999,999,999,999')),0) SUM_COVERED," + DBSyntax.NVL + "(a.MODE_CONTRIBUTION,0) MODE_CONTRIBUTION," + DBSyntax.NVL + "(a.MODE_LOADING_CONTRIBUTION,0) MODE_LOADING_CONTRIBUTION,");
                query14.Append(" " + DBSyntax.NVL + "(a.MODE_CONTRIBUTION,0) + " + DBSyntax.NVL + "(a.MODE_LOADING_CONTRIBUTION,0) CONTRIBUTION," + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(c.BASIC_CONTRIBUTION_MODAL), '999,999,999,999,999')),0) Contribution_Modal,");
                // Starting from the illustration header with a left join keeps one row even when
                // the illustration has no riders.
                query14.Append(" " + DBSyntax.NVL + "(c.BASIC_CONTRIBUTION,0) ANNUAL_CONTRIBUTION FROM TK_ILLUSTRATIONHD_POS c LEFT JOIN TK_ILL_POS_RIDERS a ON (c.ORG_ID =  a.ORG_ID  AND c.BRANCH_ID = a.BRANCH_ID AND c.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND c.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
                query14.Append(" AND c.DOCUMENT_NO = a.DOCUMENT_NO AND c.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND c.APPLICATION_ID = a.APPLICATION_ID AND c.ISSUE_COUNT = a.ISSUE_COUNT) LEFT JOIN GLAS_BENEFIT_SETUP_T b ON"); 
                query14.Append(" (a.ORG_ID = b.ORG_ID AND a.BENEFIT_CODE = b.BENEFIT_CODE AND a.APPLICATION_ID = b.APPLICATION_ID) LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.ORG_ID = c.ORG_ID AND sp.MAIN_PRODUCT_CODE = c.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = c.SUB_PRODUCT_CODE)");
                query14.Append(" LEFT JOIN IL_DECISION_SETUP_T X ON (X.ORG_ID = a.ORG_ID AND X.DECISION_CODE = a.DECISION_CODE)"); 
                // The same decision filter as the Benefits region is applied: standard,
                // sub-standard, or no decision.
                query14.Append(" " + DB.GetWhereFromParamWithAlias(illObj.GetWhereParams, "c") + " and ((a.DECISION_CODE in (" + ProjectGlobalValues.UNDWT_DECISION_STANDARD + "," + ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD + ")) or (" + DBSyntax.NVL + "(a.DECISION_CODE,0)=0)) ORDER BY b.BENEFIT_DESC");

                // The parameters come from illObj. After a header is found that is the document's
                // own illustration, not the one named in the form.
                dt10 = DB.ExecuteQuery(query14.ToString(), illObj.GetWhereParams);
                dataSources.Add(ReportHelper.GetDataSet(dt10, "Riders"));
                #endregion

                #region"Allocation"
                // Reads allocation percentages for policy years 1 to 5 of the basic benefit,
                // together with the sub-product's allocation notes.
                StringBuilder query15 = new StringBuilder("SELECT * FROM (SELECT POLICY_TERM,Rate,b.ALLOCATION_NOTES Notes FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
                query15.Append(" where a.POLICY_TERM IN (1,2,3,4,5) AND a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE + " AND ");
                query15.Append(" a.BENEFIT_CODE =" + basicBenefitCode + " AND a.SUB_PRODUCT_CODE ='" + SqlText(docObj.SubProductCode) + "' AND a.MAIN_PRODUCT_CODE ='" + SqlText(docObj.MainProductCode) + "' ");
                query15.Append(" AND a.org_id='" + SqlText(docObj.OrgId) + "' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ");
                // PIVOT produces one row per distinct Notes value, with Rate1 to Rate5 as columns.
                // A year with no rate leaves its column null, and years after 5 are excluded
                // above.
                query15.Append(" ORDER BY a.POLICY_TERM ) Pivot( sum(RATE) for POLICY_TERM in (1 Rate1,2 Rate2,3 Rate3,4 Rate4,5 Rate5))");
                dt11 = DB.ExecuteQuery(query15.ToString());
                dataSources.Add(ReportHelper.GetDataSet(dt11, "ALLOCATIONS"));
                #endregion

                #region"ExculsionPlan"
                // Lists the setup exclusions matching the posted Ex_Code and SUB_PRODUCT_ID. The
                // header c is joined only on org id, and its where clause restricts it to the
                // exact document.
                StringBuilder query16 = new StringBuilder("SELECT  c.UNDWT_OTHER_EXCULUSIONS Plan,b.ORG_ID,a.SUB_PRODUCT_ID,a.EX_CODE,a.DEFAULT_TAG,b.EX_DESC Face FROM il_doc_header_t c INNER JOIN TK_SUB_PRODUCT_EXCLUSION_MAP_T a  ON (c.ORG_ID=a.org_id)");
                // exc_Code and SubProductId are concatenated without SqlText because they were
                // already quote-escaped when read from the form.
                query16.Append(" INNER JOIN TK_EXCLUSION_SETUP_T b  ON (b.ORG_ID=a.org_id AND a.ex_code = b.ex_code) " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "c") + " AND a.ORG_ID = '" + SqlText(docObj.OrgId) + "' AND a.ex_code = '" + exc_Code + "' AND a.org_id = '" + SqlText(docObj.OrgId) + "'");
                query16.Append(" AND a.SUB_PRODUCT_ID = '" + SubProductId + "' AND " + DBSyntax.NVL + "(c.POSTING_TAG,'N') = 'Y'  ORDER BY a.EX_CODE");

                dt12 = DB.ExecuteQuery(query16.ToString(), docObj.GetWhereParams);
                dataSources.Add(ReportHelper.GetDataSet(dt12, "A"));
                #endregion

                #region"Boneous"
                // Bonus allocation rates for the basic benefit, one row per policy year with its
                // minimum residual value and in no guaranteed order.
                StringBuilder query17 = new StringBuilder("SELECT POLICY_TERM as YEAR,RATE,MIN_RESIDUAL_VALUE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
                query17.Append(" WHERE a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION + " AND a.BENEFIT_CODE =" + basicBenefitCode + " ");
                query17.Append(" AND a.SUB_PRODUCT_CODE ='" + SqlText(docObj.SubProductCode) + "' AND a.MAIN_PRODUCT_CODE ='" + SqlText(docObj.MainProductCode) + "' AND a.org_id='" + SqlText(docObj.OrgId) + "' ");
                query17.Append(" AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
                dt13 = DB.ExecuteQuery(query17.ToString());
                dataSources.Add(ReportHelper.GetDataSet(dt13, "Bonus"));
                #endregion

                #region "Account"
                StringBuilder query18 = new StringBuilder();
                query18.Append(" SELECT");
                query18.Append("    b.ORG_ID,");
                // Agency_Branch_code joins the agency code with the branch manual code left-padded
                // to four characters, so code 7 becomes 0007 after the agency code.
                query18.Append("    b.BRANCH_ID,apt.PARTNER_ID, apt.AGENCY_CODE, apt.BRANCH_CODE, apbt.PARTNER_BRANCH_ID, apbt.BRANCH_MANUAL_CODE, apt.AGENCY_CODE || LPAD(apbt.BRANCH_MANUAL_CODE, 4, '0') AS Agency_Branch_code,");
                query18.Append("    TO_CHAR(ab.KNOCKOFF_DATE,'DD-MM-YYYY') AS CLEARENCE_DATE,");
                query18.Append("    ab.PR_REF_NO as RECEIPT_NO,");
                query18.Append("    b.RECEIVED_AMOUNT,ah.MASTER_REF_NO AS mast_header,");
                query18.Append("    b.MASTER_REF_NO,SUBSTR(ah.BASE_DOC_NO, 1, INSTR(ah.BASE_DOC_NO, '-') - 1) AS BASE_DOC_NO,");
                query18.Append("    b.DOCUMENT_NO,aat.AGENT_CODE as AGENT_ID,aat.USERNAME,");
                query18.Append("    cll.OCCUPATION, ");
                // Marital status codes D, M, S and W are mapped to words. Any other code gives
                // null.
                query18.Append("CASE ");
                query18.Append("WHEN cl.MARITAL_STATUS = 'D' THEN 'Divorced' ");
                query18.Append("WHEN cl.MARITAL_STATUS = 'M' THEN 'Married' ");
                query18.Append("WHEN cl.MARITAL_STATUS = 'S' THEN 'Single' ");
                query18.Append("WHEN cl.MARITAL_STATUS = 'W' THEN 'Widowed' ");
                query18.Append("END AS MARITAL_STATUS ");
                query18.Append(" FROM");
                query18.Append("    IL_DOC_HEADER_T ah");
                // The partner-branch join matches on partner only, so one row is produced for each
                // branch of the partner before the final row limit.
                query18.Append("    LEFT JOIN AM_PARTNER_T apt ON ( apt.ORG_ID = ah.ORG_ID AND apt.PARTNER_ID = ah.partner_ID ) LEFT JOIN AM_PARTNER_BRANCHES_T apbt ON( apt.ORG_ID = apbt.ORG_ID AND apt.PARTNER_ID = apbt.partner_ID )");
                query18.Append(" LEFT JOIN IL_PR_DETAIL_T b ON");
                query18.Append("    ah.ORG_ID = b.ORG_ID");
                query18.Append("    AND ah.BRANCH_ID = b.BRANCH_ID");
                query18.Append("    AND ah.DOCUMENT_NO = b.DOCUMENT_NO");
                query18.Append("    AND ah.DOCUMENT_TYPE = b.DOCUMENT_TYPE");
                query18.Append("    AND ah.ISSUE_COUNT = b.ISSUE_COUNT");
                query18.Append("    AND ah.ENDORSEMENT_NO = b.ENDORSEMENT_NO");
                query18.Append("    AND ah.MASTER_REF_NO = b.MASTER_REF_NO ");
                query18.Append(" LEFT JOIN IL_PR_HEADER_T ab ON");
                query18.Append("    ab.ORG_ID = b.ORG_ID");
                query18.Append("    AND ab.BRANCH_ID = b.BRANCH_ID");
                query18.Append("    AND ab.RECEIPT_NO = b.RECEIPT_NO");
                query18.Append("    AND ab.PR_MONTH = b.PR_MONTH  AND ab.PR_YEAR  = b.PR_YEAR ");
                query18.Append("    LEFT OUTER JOIN AM_AGENT_T aat ON (ah.ORG_ID = aat.ORG_ID AND ah.AGENT_ID = aat.AGENT_ID) ");
                query18.Append("LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T cl ON ");
                query18.Append("(cl.ORG_ID = ah.ORG_ID ");
                query18.Append("AND cl.BRANCH_ID = ah.BRANCH_ID ");
                query18.Append("AND cl.MAIN_PRODUCT_CODE = ah.MAIN_PRODUCT_CODE ");
                query18.Append("AND cl.SUB_PRODUCT_CODE = ah.SUB_PRODUCT_CODE ");
                query18.Append("AND cl.TAKAFUL_TYPE = ah.TAKAFUL_TYPE ");
                query18.Append("AND cl.DOCUMENT_TYPE = ah.DOCUMENT_TYPE ");
                query18.Append("AND cl.RECORD_TYPE = ah.RECORD_TYPE ");
                query18.Append("AND cl.DOCUMENT_YEAR = ah.DOCUMENT_YEAR ");
                query18.Append("AND cl.ISSUE_COUNT = ah.ISSUE_COUNT ");
                query18.Append("AND cl.ENDORSEMENT_NO = ah.ENDORSEMENT_NO ");
                query18.Append("AND cl.APPLICATION_ID = ah.APPLICATION_ID ");
                query18.Append("AND cl.DOCUMENT_NO = ah.DOCUMENT_NO ");
                query18.Append("AND cl.CLIENT_CODE = ah.CLIENT_CODE) ");
                query18.Append("LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T cll ON ");
                query18.Append("(cll.ORG_ID = ah.ORG_ID ");
                query18.Append("AND cll.BRANCH_ID = ah.BRANCH_ID ");
                query18.Append("AND cll.MAIN_PRODUCT_CODE = ah.MAIN_PRODUCT_CODE ");
                query18.Append("AND cll.SUB_PRODUCT_CODE = ah.SUB_PRODUCT_CODE ");
                query18.Append("AND cll.TAKAFUL_TYPE = ah.TAKAFUL_TYPE ");
                query18.Append("AND cll.DOCUMENT_TYPE = ah.DOCUMENT_TYPE ");
                query18.Append("AND cll.RECORD_TYPE = ah.RECORD_TYPE ");
                query18.Append("AND cll.DOCUMENT_YEAR = ah.DOCUMENT_YEAR ");
                query18.Append("AND cll.ISSUE_COUNT = ah.ISSUE_COUNT ");
                query18.Append("AND cll.ENDORSEMENT_NO = ah.ENDORSEMENT_NO ");
                query18.Append("AND cll.APPLICATION_ID = ah.APPLICATION_ID ");
                query18.Append("AND cll.DOCUMENT_NO = ah.DOCUMENT_NO) ");
                query18.Append(" WHERE");
                // Receipts are matched on either the document reference or the base number taken
                // from the Contact region, which is why that region must run first.
                query18.Append(" (b.MASTER_REF_NO = '" + SqlText(docRef) + "'");
                query18.Append(" OR b.MASTER_REF_NO = '" + SqlText(baseDocNo) + "')");
                // Only the posted base document (endorsement 0) is considered. Ordering by
                // knock-off date and keeping the first row returns the earliest cleared receipt.
                query18.Append(" AND ah.ENDORSEMENT_NO = 0 AND nvl(ah.POSTING_TAG,'N') = 'Y'");
                query18.Append(" ORDER BY ab.KNOCKOFF_DATE FETCH FIRST 1 ROWS ONLY");

                string query20 = query18.ToString();
                // The query has every value inlined, so it runs without bind parameters.
                dt14 = DB.ExecuteQuery(query20);
                dataSources.Add(ReportHelper.GetDataSet(dt14, "acc"));
                #endregion


                ReportParameter[] reportParameters = new ReportParameter[1];
                
                // The spread is sent as text in the server's current culture, so 5.5 may render
                // with a comma decimal separator under some cultures.
                reportParameters[0] = new ReportParameter("Bid", offerSpread.ToString());

                // The report definition path is resolved relative to this page on the server.
                // Every data source gathered above is passed together with the single parameter.
                RdlcReportModel zealRDCLDataModel = new RdlcReportModel
                {
                    ReportPath = Server.MapPath("PSSFGBA.rdlc"),
                    DataSources = dataSources,
                    ReportParameters = reportParameters.ToArray(),
                    RenderPDFOnly = !string.IsNullOrEmpty(type)
                };


                // Rendering is delegated to the helper, which receives the model, the viewer
                // control and the response.
                ReportHelper.PrepareReport(zealRDCLDataModel, ReportViewer1, Response);
            }
            catch (Exception ex)
            {
                // Every failure in the steps above ends up here, including the two explicit
                // not-found exceptions. It is logged, then written to the response through the
                // report helper.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL literal. A null value becomes an
        /// empty string, and any other value is converted with ToString and has each ' doubled, so
        /// AB'C becomes AB''C. The caller must supply the surrounding quotes.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
