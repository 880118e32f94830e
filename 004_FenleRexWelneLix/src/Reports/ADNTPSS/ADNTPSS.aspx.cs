/*
 * Builds a multi-section report for one posted document and hands it to a ReportViewer, or renders
 * it as a PDF. The document is first identified from the posted form values, then its header row
 * is reloaded from the database. Next, a fixed sequence of SQL queries runs, and each result table
 * is wrapped as a named data source that the ADNTPSSF.rdlc layout binds to. Most queries share an
 * Endorsement_TABLE CTE, so they read only the highest posted endorsement of the document. Three
 * values from earlier steps feed later queries: the header load fills the client and payer codes,
 * the illustration model and the first query's MASTER_REF_NO. Any exception is logged and written
 * to the response, and no report is produced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.ADNTPSS
{
    /// <summary>
    /// An ASP.NET Web Forms page whose only work happens on the first, non-postback request. The
    /// PrepareReport method both collects the data and starts rendering.
    /// </summary>
    public class ADNTPSS : System.Web.UI.Page
    {
        /// <summary>
        /// Markup-declared form that hosts the viewer; wired by the page framework, not assigned in
        /// this class.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Target control that ReportHelper.PrepareReport fills with the data sources and
        /// parameters built below.
        /// </summary>
        protected ReportViewer ReportViewer1;

        /// <summary>
        /// A new instance is created with every page object, so nothing carries between requests.
        /// It is used only to read the offer spread for the report's Bid parameter.
        /// </summary>
        private DocAllocationService DocAllocationService = new DocAllocationService();

        /// <summary>
        /// Runs the report build only on the initial request. Postbacks raised later, for example
        /// by the viewer's own controls, do not rerun the queries.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles every single quote so that the value can be placed between '...' in the
        /// hand-built SQL without ending the literal early. For example, O'Neil becomes O''Neil. A
        /// null value gives an empty string, so the concatenation always receives text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Builds every data source in one pass and renders the report. A failure at any step jumps
        /// to the catch block, so either all sections are produced or the response carries the
        /// error instead.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                // Collects one ReportDataSource per query. The names passed to
                // ReportHelper.GetDataSet must match the dataset names defined in the rdlc file,
                // or that section shows no data.
                List<ReportDataSource> Datasources = new List<ReportDataSource>();
                // Marks the start of this report's entries in the log and records the raw posted
                // form, so that a failed run can be traced back to its inputs.
                LogHelper.WriteToLog("*******PSS Report******", false);
                LogHelper.WriteToLog(Request.Form.ToString(), false);

                // The first identification of the document comes from the request. Its DocNo is
                // logged before any optional replacement by the reference key.
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                LogHelper.WriteToLog(doc.DocNo, false);
                if (Request.Form["ReferenceKey"] != null)
                    doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Request.Form["ReferenceKey"]);
                    doc.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(doc).BENEFIT_CODE;

                // The service value is scaled by 100 before it becomes the Bid parameter. A
                // returned 0.05 therefore reaches the report as 5.
                double spread = DocAllocationService.GetOfferSpread(doc) * 100;

                // The basic benefit code is read again from the current doc. It is used as a
                // filter in the rate, surrender, allocation and bonus queries, and it is placed
                // unquoted in most of them, so it must be numeric there.
                var basicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(doc).BENEFIT_CODE;
                // The illustration is first located by the posted IllustrationRefNo. Once the
                // header row is found, it is replaced by the illustration linked to the header, so
                // the later fund and rider queries use the header's illustration.
                IllustrationHeaderDataModel illustraionModel = IllustrationHeaderUtility.GetDocObj(Request.Form["IllustrationRefNo"]);

                // Ex_Code and SUB_PRODUCT_ID are used only by the exclusions query. TYPE only
                // decides between PDF output and the interactive viewer, and a missing TYPE
                // becomes an empty string.
                var Ex_Code = Request.Form["Ex_Code"];
                var SUB_PRODUCT_ID = Request.Form["SUB_PRODUCT_ID"];
                string TYPE = Request.Form["TYPE"] ?? string.Empty;

                // Loads the header row using the full key parameters, including the endorsement,
                // so this lookup is tied to the exact endorsement held in doc.
                StringBuilder docHeaderQuery = DocHeaderUtilityILAS.GetDocQuery(doc);
                DataTable docHeader = DB.ExecuteQuery(docHeaderQuery.ToString(), doc.GetWhereParams);

                // Entry-type codes used by the client and payer joins in the main details query.
                // PayerValue may switch to the client code below.
                string ClientValue = "CL";
                string PayerValue = "PY";
                var docno = "";
                // A missing header stops the whole report. The thrown exception is caught at the
                // end of the method, and its message is written to the response.
                if (docHeader.Rows.Count > 0)
                {
                    DataRow dr = docHeader.Rows[0];
                    // FillHeader copies the database row into doc. The payer code and illustration
                    // are then derived from the refreshed object, so this order must be kept.
                    doc = DocHeaderUtilityILAS.FillHeader(dr, doc);
                    doc.PayerCode = DocHeaderUtilityILAS.GetPayerCode(doc);
                    illustraionModel = doc.GetIllustration();
                    // When no separate payer exists, the payer is treated as the client: both the
                    // entry type and the code switch to the client's. The payer joins then return
                    // the client's own rows. For example, client C1 with an empty payer code gives
                    // payer rows for CL/C1.
                    if (string.IsNullOrEmpty(doc.PayerCode))
                    {
                        PayerValue = "CL";
                        doc.PayerCode = doc.ClientCode;
                    }
                }
                else
                {
                    throw new Exception("Document Not Found");
                }

                // Endorsement_TABLE finds, for each org_id and record_type, the highest
                // endorsement number among the posted rows matching the document keys without
                // endorsement. A null POSTING_TAG counts as 'N' and is ignored. For example, with
                // endorsements 0, 1 and 2 where only 2 is unposted, End_No is 1. The main query
                // then joins on End_No so that only that endorsement's rows remain.
                StringBuilder tranQuery = new StringBuilder("WITH Endorsement_TABLE AS " +
                " (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b");
                tranQuery.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") +
                                 " AND " + DBSyntax.NVL + "(b.POSTING_TAG, 'N') = 'Y' " +
                                 "GROUP BY b.org_id, b.record_type)");
                // DISTINCT removes duplicate rows that the outer joins can produce. Each different
                // exclusion description still yields its own row, so this table can hold several
                // rows for one document.
                tranQuery.Append(" SELECT DISTINCT a.UNDWT_OTHER_EXCULUSIONS AS OTHER_EXCULUSIONS,x.EX_DESC,a.MASTER_REF_NO as DOC_REFERENCE_NO,a.ANF_OPTION,a.age1 age,TO_CHAR(a.issue_date, 'dd-Mon-yyyy' )AS issue_date,clnt.RESIDENCEY,");
                // Dates are formatted as text in the SQL, so the report receives strings and not
                // date values. The name is assembled from three parts with NVL, so a missing part
                // leaves blank spaces instead of making the whole name null.
                tranQuery.Append(" TO_CHAR(a.COMM_DATE, 'dd-mm-yyyy' ) AS COMM_DATE,pers_info_payer.PASSPORT_NO,nvl(to_char(pers_info_payer.PASSPORT_EXPIRY_DATE, 'dd-Mon-yyyy'), '') PASSPORT_EXPIRY_DATE,pers_info.CNIC_NO, TO_CHAR(pers_info.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH +"') CNIC_EXPIRY_DATE ," + DBSyntax.NVL + "(clnt.first_name, '') || ' ' ||" + DBSyntax.NVL + "(clnt.middle_name, '') || ' ' ||" + DBSyntax.NVL + "(clnt.last_name,'') AS Name,");
                // Annualises the modal contribution from the payment mode: monthly times 12,
                // quarterly times 4, half-yearly times 2, and any other mode unchanged. A monthly
                // 5,000 gives 60,000.
                tranQuery.Append(" TO_CHAR(pers_info.DOB, 'dd-Mon-yyyy' ) AS DOB, CO.COUNTRY_DESC AS NATIONALITY,CASE WHEN pers_info.GENDER='M' THEN 'Male' WHEN pers_info.GENDER='F' THEN 'Female' ELSE '-' END AS GENDER, CASE WHEN a.PAYMENT_MODE = 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN a.PAYMENT_MODE = 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN a.PAYMENT_MODE = 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TOTAL_CONTRIBUTION_ANNUAL, ");
                // DataColumn4 carries the payer's full name. TotalContribution is formatted text:
                // the FM mask drops padding and keeps two decimals with thousands separators, so
                // 1234.5 becomes 1,234.50.
                tranQuery.Append(" g.description AS PLAN,pers_info_payer.CNIC_NO as CNIC_NO_ ," + DBSyntax.NVL + "(payr.first_name, '') || ' ' || " + DBSyntax.NVL + "(payr.middle_name, '') || ' ' || " + DBSyntax.NVL + "(payr.last_name,'') AS DataColumn4,TO_CHAR(a.TOTAL_CONTRIBUTION_MODAL,'FM999,999,999,990.00') AS TotalContribution ");
                // The inner join to Endorsement_TABLE is what limits this query to the latest
                // posted endorsement.
                tranQuery.Append(" FROM IL_DOC_HEADER_T a INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");                          
                // Client and payer rows come from the same table and are told apart by ENTRY_TYPE
                // and CLIENT_CODE. The codes are inlined as escaped literals, not passed as
                // parameters.
                tranQuery.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = '" + ClientValue +
                                "' AND clnt.CLIENT_CODE = '" + EscapeSqlLiteral(doc.ClientCode) + "')");
                tranQuery.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T payr ON (" + DocHeaderUtilityILAS.GetRelationWhere("payr", "a") + " AND payr.ENTRY_TYPE = '" + PayerValue +
                                      "' AND payr.CLIENT_CODE = '" + EscapeSqlLiteral(doc.PayerCode) + "')");
                // Exclusions are matched on the full document key but with DOCUMENT_TYPE 'Q',
                // while the header rows themselves are filtered to type 'P'.
                tranQuery.Append(" LEFT OUTER JOIN IL_DOC_EXCULUSION_MAP_T ex ON (ex.ORG_ID=a.ORG_ID and ex.BRANCH_ID=a.BRANCH_ID and ex.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and ex.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and ex.TAKAFUL_TYPE=a.TAKAFUL_TYPE and ex.DOCUMENT_TYPE = 'Q' and ex.RECORD_TYPE=a.RECORD_TYPE and ex.DOCUMENT_YEAR=a.DOCUMENT_YEAR and ex.ISSUE_COUNT=a.ISSUE_COUNT and ex.ENDORSEMENT_NO=a.ENDORSEMENT_NO and ex.APPLICATION_ID=a.APPLICATION_ID and ex.DOCUMENT_NO=a.DOCUMENT_NO  )");
                // Personal information for the insured is matched by the client code, and a second
                // copy is matched by the payer code below. This gives separate CNIC and passport
                // columns for each.
                tranQuery.Append(" LEFT OUTER JOIN TK_EXCLUSION_SETUP_T x ON (x.ORG_ID = ex.ORG_ID AND x.EX_CODE = ex.EX_CODE) LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info", "a") + " AND pers_info.CLIENT_CODE = '" + EscapeSqlLiteral(doc.ClientCode) + "')");
                tranQuery.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info_payer ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info_payer", "a") + " AND pers_info_payer.CLIENT_CODE = '" + EscapeSqlLiteral(doc.PayerCode) + "')");
                // Nationality is resolved from the insured's record, not the payer's.
                tranQuery.Append(" LEFT JOIN COUNTRY CO ON pers_info.NATIONALITY_CODE=CO.COUNTRY_CODE");
                // This is an inner join, so a header without a matching sub-product setup row
                // produces no output row at all.
                tranQuery.Append(" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T g ON (g.ORG_ID = a.org_id AND g.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE AND g.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE)");
                // The header rows are filtered to posted documents of type 'P' at the latest
                // posted endorsement. Both WHERE fragments use the same parameter collection that
                // is passed to ExecuteQuery.
                tranQuery.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") +
                                 " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P'" +
                                 " AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");

                // docno takes MASTER_REF_NO from the first row and stays empty when no rows
                // return. It is later the only filter of the receipt query.
                DataTable tb = DB.ExecuteQuery(tranQuery.ToString(), doc.GetWhereParamsWihoutEndorsement);
                if (tb.Rows.Count > 0)
                {
                    docno = tb.Rows[0]["DOC_REFERENCE_NO"].ToString();
                }
                // Added even when empty, so the report always has a PSSN dataset to bind.
                Datasources.Add(ReportHelper.GetDataSet(tb, "PSSN"));

                // The address row belongs to the client when PAYER_SAME_TAG is 'Y' or null, and to
                // the payer otherwise. The description falls back to CURRENT_ADDRESS_DESC when
                // address_description is null.
                StringBuilder addressQuery = new StringBuilder("WITH Endorsement_TABLE AS " +
                " (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "
                + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") + " AND " +
                                  DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                addressQuery.Append(" GROUP BY b.org_id, b.record_type)");
                addressQuery.Append(" SELECT CASE WHEN ad.address_description IS null THEN ad.CURRENT_ADDRESS_DESC  ELSE ad.address_description END Address, ci.city_name AS CITY, ci.CITY_CODE, con.country_desc AS COUNTRY ");
                addressQuery.Append(" From IL_DOC_HEADER_T a ");
                addressQuery.Append(" left outer join IL_DOC_ADDRESS_T ad on (ad.ORG_ID = a.ORG_ID AND ad.BRANCH_ID = a.BRANCH_ID AND ad.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ad.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ad.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ad.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ad.DOCUMENT_NO = a.DOCUMENT_NO AND ad.RECORD_TYPE = a.RECORD_TYPE AND ad.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ad.ISSUE_COUNT = a.ISSUE_COUNT AND ad.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ad.APPLICATION_ID = a.APPLICATION_ID AND ad.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)");
                // City is matched on country, state and city codes together, so a row whose state
                // code does not match leaves CITY null.
                addressQuery.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)");
                addressQuery.Append(" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code)");
                addressQuery.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                addressQuery.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") +
                                    " AND a.DOCUMENT_TYPE = 'P' AND a.ENDORSEMENT_NO = ET.End_No");
                DataTable addressTable = DB.ExecuteQuery(addressQuery.ToString(), doc.GetWhereParamsWihoutEndorsement);
                Datasources.Add(ReportHelper.GetDataSet(addressTable, "Address"));

                // The mobile number is chosen with the same client-or-payer rule as the address,
                // based on PAYER_SAME_TAG.
                StringBuilder contactQuery = new StringBuilder("WITH Endorsement_TABLE AS " +
                " (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "
                + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") + " AND " +
                                  DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                contactQuery.Append(" GROUP BY b.org_id, b.record_type)");
                contactQuery.Append(" SELECT cont.mobile_phone MobileNo FROM IL_DOC_HEADER_T a");
                contactQuery.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (cont.ORG_ID = a.ORG_ID AND cont.BRANCH_ID = a.BRANCH_ID AND cont.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND cont.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND cont.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND cont.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND cont.DOCUMENT_NO = a.DOCUMENT_NO AND cont.RECORD_TYPE = a.RECORD_TYPE AND cont.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND cont.ISSUE_COUNT = a.ISSUE_COUNT AND cont.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND cont.APPLICATION_ID = a.APPLICATION_ID AND cont.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)");
                contactQuery.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                contactQuery.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No");
                DataTable contactTable = DB.ExecuteQuery(contactQuery.ToString(), doc.GetWhereParamsWihoutEndorsement);
                Datasources.Add(ReportHelper.GetDataSet(contactTable, "Contact"));

                // One row per rider of the latest posted endorsement. Rows are ordered by the
                // product's benefit display order, so the report lists benefits in setup order.
                StringBuilder tranQuery1 = new StringBuilder("WITH Endorsement_TABLE AS "+
                " (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "
                + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") + " AND " +
                                  DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                tranQuery1.Append(" GROUP BY b.org_id, b.record_type)");
                // For the basic benefit (MAPPING_TYPE 'B'), the plan description is shown as
                // PLAN_RIDER, and riders show their own benefit description.
                tranQuery1.Append(" SELECT SPBM.BUILT_IN,SPBM.MAPPING_TYPE, " + DBSyntax.NVL + "(sp.description, '-') PLAN,CASE WHEN SPBM.MAPPING_TYPE = 'B' THEN " + DBSyntax.NVL + "(sp.description, '-') ELSE c.BENEFIT_DESC END PLAN_RIDER,");
                // FACE_VALUE depends on the benefit's calculation type: type 2 shows the monthly
                // amount, type 3 shows 0, and any other type, including null, shows the sum
                // assured. GROSS_CONTRIBUTION is the basic plus the loading contribution, for
                // example 1,000 + 150 = 1,150. EXP adds RIDER_TERM times 12 months to the
                // commencement date, so a term of 10 adds 120 months.
                tranQuery1.Append(" CASE WHEN " + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) = 2 THEN " + DBSyntax.NVL + "(r.MONTHLY_AMOUNT, 0) WHEN " + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) = 3 THEN 0 " + 
                                  "ELSE " + DBSyntax.NVL + "(r.SUM_ASSURED,0) END FACE_VALUE," + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL,0)  BASIC_CONTRIBUTION," +
                                  DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) ADDITIONAL_CONTRIBUTION," + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL,0) + " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) GROSS_CONTRIBUTION," +
                                  "r.RIDER_TERM,ITST.TOPUP_AMOUNT AS TopUpContribution,TO_CHAR (a.COMM_DATE,'dd-mm-yyyy') AS COMM_DATE,TO_CHAR (ADD_MONTHS (a.comm_date,r.RIDER_TERM * 12),'dd-mm-yyyy') AS EXP,"+
                                  "d.CONTRIBUTION_INDEX,d.SUM_COVERED_INDEX,a.POLICY_TERM,B.STATUS_DESC UNDWT_STATUS,X.DECISION_DESC TERMS_OF_ACCEPTANCE," +
                                  "r.PAYMENT_TERM,"+ DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) CALCULATION_TYPE," + DBSyntax.NVL + "(r.MONTHLY_AMOUNT, 0) MONTHLY_AMOUNT,CASE WHEN d.SMOKER_TAG = 'Y' THEN 'Smoker' ELSE 'Non-Smoker' END AS smok,"+
                                  "CASE WHEN a.PAYMENT_MODE = 'A' THEN 'Annually' WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly' WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly' WHEN a.PAYMENT_MODE = 'Q' THEN 'Quaterly' ELSE '-' END AS PAYMENT_MODE,");
                // LOADINGS joins all loadings of the rider into one text with ', '. RT entries
                // come first, then CTRY, then OC, then the rest. RT entries show the rating class
                // description, and the others show a short code followed by the loading value. The
                // correlation to r.benefit_code keeps each rider's list separate.
                tranQuery1.Append("(SELECT LISTAGG (RATING_CLASS_DESC,', ') WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC FROM (SELECT DISTINCT CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2 " +
                                  "WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON,CASE LOADING_TYPE WHEN 'RT' THEN RATING_CLASS_DESC ELSE CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' ' || loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC " +
                                  "FROM TK_ILL_DOC_LOADING loading LEFT OUTER JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE) WHERE "+
                                  "(" + DocHeaderUtilityILAS.GetRelationWhere("loading", "a") + " and loading.BENEFIT_CODE = r.benefit_code ) )) LOADINGS FROM IL_DOC_HEADER_T a");
                tranQuery1.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN TK_ILL_DOC_RIDERS r ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
                // The illustration header is matched through ILLUSTRATION_REF_NO, and the plan
                // description shown comes from the illustration's product, not the header's.
                tranQuery1.Append(" LEFT OUTER JOIN TK_ILLUSTRATIONHD_POS d ON a.ILLUSTRATION_REF_NO = d. DOC_REFERENCE_NO  LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.ORG_ID = d.ORG_ID AND sp.MAIN_PRODUCT_CODE = d.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = d.SUB_PRODUCT_CODE)");
                tranQuery1.Append(" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID) LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T b");
                tranQuery1.Append(" ON (b.ORG_ID = a.ORG_ID AND b.STATUS_CODE = a.undwt_status) LEFT OUTER JOIN IL_DECISION_SETUP_T X ON (X.ORG_ID = a.ORG_ID AND X.DECISION_CODE = r.DECISION_CODE  ) LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON");
                tranQuery1.Append(" (r.ORG_ID = SPBM.ORG_ID AND r.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE AND r.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE AND r.BENEFIT_CODE = SPBM.BENEFIT_CODE)");
                tranQuery1.Append(" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ITST ON (ITST.ORG_ID = a.ORG_ID AND ITST.BRANCH_ID = a.BRANCH_ID AND ITST.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ITST.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ITST.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ITST.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ITST.RECORD_TYPE = a.RECORD_TYPE AND ITST.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ITST.ISSUE_COUNT = a.ISSUE_COUNT AND ITST.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ITST.APPLICATION_ID = a.APPLICATION_ID AND ITST.DOCUMENT_NO = a.DOCUMENT_NO )");
                tranQuery1.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") + " AND a.DOCUMENT_TYPE = 'P' AND "+ DBSyntax.NVL + " (a.POSTING_TAG,'N') = 'Y' ");
                // Keeps riders whose decision is one of the two configured underwriting decisions,
                // or that have no decision (null or 0). Riders with any other decision are left
                // out of this section.
                tranQuery1.Append(" AND a.ENDORSEMENT_NO = ET.End_No and ((r.DECISION_CODE in ("+ProjectGlobalValues.UNDWT_DECISION_STANDARD+","+ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD+")) or ("+DBSyntax.NVL+"(r.DECISION_CODE,0)=0)) ORDER BY SPBM.DISPLAY_ORDER");
                
                DataTable tb1 = DB.ExecuteQuery(tranQuery1.ToString(), doc.GetWhereParamsWihoutEndorsement);
                Datasources.Add(ReportHelper.GetDataSet(tb1, "BEN"));

                // Beneficiaries of the latest posted endorsement. The guardian name, CNIC and
                // relation are null unless IS_GUARDIAN is 'Y'.
                StringBuilder beneficiaryQuery = new StringBuilder("WITH Endorsement_TABLE AS " +
                " (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "
                + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") + " AND " +
                                  DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                beneficiaryQuery.Append(" GROUP BY b.org_id, b.record_type) SELECT nob4.DESCRIPTION Relation,TO_CHAR(trunc(b.DOB),'dd-Mon-yyyy') as DOB, b.IS_GUARDIAN,a.CONVERTED_POLICY_NO,a.DOC_REFERENCE_NO,a.DOCUMENT_NO,nob4.DESCRIPTION GUARDIAN_RELATION_CODE," +
                                        "case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_CNIC_NO else null end as GUARDIAN_CNIC_NO,b.PERCENTAGE || CASE WHEN b.PERCENTAGE  <> '' THEN '' ELSE '%' END as PERCENTAGE ,b.AGE,b.BENEFICIARY_NAME," +
                                        "case when b.IS_GUARDIAN = 'Y' then nob3.DESCRIPTION else null end as GUARDIAN_RELATION,b.CNIC_NO AS CNIC_NO_,case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_NAME else null end as GUARDIAN_NAME FROM IL_DOC_HEADER_T a");
                beneficiaryQuery.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON");
                beneficiaryQuery.Append(" a.ORG_ID =b.ORG_ID AND a.BRANCH_ID =b.BRANCH_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE =b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE =b.DOCUMENT_TYPE ");
                beneficiaryQuery.Append(" AND a.DOCUMENT_NO =b.DOCUMENT_NO AND a.RECORD_TYPE =b.RECORD_TYPE AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  AND a.ISSUE_COUNT =b.ISSUE_COUNT AND a.ENDORSEMENT_NO =b.ENDORSEMENT_NO ");
                // Both nob3 and nob4 are the same RELATION lookup from the general parameter
                // setup, restricted to the global parameter application and the document's org.
                // nob3 translates the guardian relation code, and nob4 translates the
                // beneficiary's own relation code.
                beneficiaryQuery.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                beneficiaryQuery.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + EscapeSqlLiteral(doc.OrgId.ToString()) + "')  nob3 ON (nob3.ORG_ID = b.org_id  AND nob3.ABBREVIATION = b.GUARDIAN_RELATION_CODE)");
                beneficiaryQuery.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                beneficiaryQuery.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + EscapeSqlLiteral(doc.OrgId.ToString()) + "')  nob4 ON (nob4.ORG_ID = b.org_id  AND nob4.ABBREVIATION = b.RELATION_CODE)");
                beneficiaryQuery.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") +
                                        " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P'" +
                                        " AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");
                DataTable beneficiaryTable = DB.ExecuteQuery(beneficiaryQuery.ToString(), doc.GetWhereParamsWihoutEndorsement);
                Datasources.Add(ReportHelper.GetDataSet(beneficiaryTable, "B"));

                // A single plan summary row for the latest posted endorsement, joined to the
                // product setup.
                StringBuilder tranQuery1_1 = new StringBuilder("WITH Endorsement_TABLE AS " +
                " (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "
                + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") + " AND " +
                                  DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                tranQuery1_1.Append(" GROUP BY b.org_id, b.record_type)");

                // TOPUP_CHARGE is the product's top-up allocation minus 100. An allocation of 105
                // gives 5, and a missing allocation gives -100.
                tranQuery1_1.Append(" SELECT (" + DBSyntax.NVL + "(sp.topup_allocation,0) - 100) as TOPUP_CHARGE,"+ DBSyntax.NVL+"(sp.description, '-') Plan, "+ DBSyntax.NVL +"(a.COVER_MULTIPLE,0) DataColumn7,"+ DBSyntax.NVL +"(a.POLICY_TERM,0) MembershipTerm,");
                tranQuery1_1.Append("  "+ DBSyntax.NVL +"(a.PAYMENT_TERM,0) ContTerm,"+ DBSyntax.NVL +"(a.SUM_COVERED,0) SumCovered,"+ DBSyntax.NVL +"(a.BASIC_CONTRIBUTION_MODAL,0) AnnualContribution,TO_CHAR(a.COMM_DATE, 'dd-Mon-yyyy' ) AS COMM_DATE,");
                // exp and MMD both add POLICY_TERM years to the commencement date. MMD is one day
                // earlier and uses a different date format. ANNIVERSARY is exactly 12 months after
                // commencement.
                tranQuery1_1.Append("  to_char(ADD_MONTHS(a.comm_date,a.POLICY_TERM *12), 'dd-mm-yyyy' ) AS exp,TO_CHAR(ADD_MONTHS(a.comm_date,12), 'dd-mm-yyyy' ) AS ANNIVERSARY,TO_CHAR(ADD_MONTHS(a.comm_date,POLICY_TERM *12) -1,'dd-Mon-yyyy') AS MMD");
                tranQuery1_1.Append("  FROM IL_DOC_HEADER_T a INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON" +
                                    "(sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
                tranQuery1_1.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") +
                                    " AND a.ENDORSEMENT_NO = ET.End_No  AND a.DOCUMENT_TYPE = 'P'" +
                                    " AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y'");

                DataTable tb11 = DB.ExecuteQuery(tranQuery1_1.ToString(), doc.GetWhereParamsWihoutEndorsement);
                Datasources.Add(ReportHelper.GetDataSet(tb11, "BENN"));

                // Installment due dates use the full key parameters, including the endorsement,
                // unlike most other sections. LastDueDate is the latest due date, truncated to the
                // day.
                StringBuilder gtr = new StringBuilder("SELECT MIN(TO_CHAR(a.DUE_DATE,'DD-Mon')) AS DueDate,");
                gtr.Append(" TO_CHAR(MAX(TRUNC(a.DUE_DATE)), 'DD/MM/YYYY') AS LastDueDate ");
                gtr.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T a");
                gtr.Append(" " +
                DB.GetWhereFromParamWithAlias(doc.GetWhereParams, "a"));
                DataTable tb12 = DB.ExecuteQuery(gtr.ToString(), doc.GetWhereParams);
                Datasources.Add(ReportHelper.GetDataSet(tb12, "DUEDATES"));

                // Reads four product rate types for the basic benefit and pivots them into one row
                // with columns IAC, WAKAFEE, AdminCharges and IMC. A rate type with no setup row
                // leaves its column null. Every value is inlined, so ExecuteQuery is called
                // without parameters.
                StringBuilder tranQuery2 = new StringBuilder("SELECT * FROM ("+
                "SELECT RATE_TYPE_ID,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID = '"+EscapeSqlLiteral(doc.OrgId.ToString())+"' AND SUB_PRODUCT_CODE = '"+EscapeSqlLiteral(doc.SubProductCode.ToString())+"'");
                tranQuery2.Append(" AND MAIN_PRODUCT_CODE = '" + EscapeSqlLiteral(doc.MainProductCode.ToString()) + "' AND BENEFIT_CODE = "+basicBenefitCode.ToString() +" AND RATE_TYPE_ID IN ( "+ProjectGlobalValues.RATE_TYPE_IMC_PIF.ToString()+",");
                tranQuery2.Append("  " + ProjectGlobalValues.RATE_TYPE_ADMIN_INDEXATION.ToString() + "," + ProjectGlobalValues.RATE_TYPE_YEAR_WISE_ALLOTMENT_WAKALA.ToString() + "," + ProjectGlobalValues.RATE_TYPE_POLICY_FEE_ADMIN.ToString());
                tranQuery2.Append(" )) Pivot( sum(RATE) FOR RATE_TYPE_ID IN (" + ProjectGlobalValues.RATE_TYPE_ADMIN_INDEXATION.ToString() + " IAC," + ProjectGlobalValues.RATE_TYPE_YEAR_WISE_ALLOTMENT_WAKALA.ToString() + " WAKAFEE,");
                tranQuery2.Append(" " + ProjectGlobalValues.RATE_TYPE_POLICY_FEE_ADMIN.ToString() + " AdminCharges," + ProjectGlobalValues.RATE_TYPE_IMC_PIF.ToString() + " IMC))");
                DataTable tb13 = DB.ExecuteQuery(tranQuery2.ToString());
                Datasources.Add(ReportHelper.GetDataSet(tb13, "MANDATORY"));

                // Produces one text value listing every product fund description, each wrapped in
                // single quotes and sorted: for example, 'Fund A','Fund B'. The four quotes in the
                // SQL literal form one quote character.
                StringBuilder fundsQuery = new StringBuilder("select listagg(''''||f.FUND_DESC||'''',',')  WITHIN GROUP (ORDER BY f.FUND_DESC)  funds_list FROM GLAS_SUB_PRODUCT_FUND_T b LEFT OUTER JOIN FUND_SETUP_T f" +
                    " ON (f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) WHERE b.ORG_ID = '" + EscapeSqlLiteral(doc.OrgId.ToString()) + "' AND b.SUB_PRODUCT_CODE = '" + EscapeSqlLiteral(doc.SubProductCode.ToString()) + "'" +
                    " AND b.MAIN_PRODUCT_CODE = '" + EscapeSqlLiteral(doc.MainProductCode.ToString()) + "'");
                DataTable fundListtb = DB.ExecuteQuery(fundsQuery.ToString());
                string panel = "FN";
                // No row stops the report with "FUNDS Not Found". The exception is handled by the
                // same catch block as every other failure.
                if (fundListtb.Rows.Count > 0)
                {
                    panel = fundListtb.Rows[0][0].ToString();
                }
                else
                {
                    throw new Exception("FUNDS Not Found");
                }

                // Fund distribution for the illustration. GetWhereCondWithAlias returns a WHERE
                // clause, and the case-sensitive Replace turns its lowercase "where" into "and" so
                // that it can sit inside the ON clause. The NVL(a.FUND_SHARE,0) <> 0 test in the
                // outer WHERE removes funds without an illustration share. TOPUP_ALLOCATION holds
                // the product-level share, and FundDistribution holds the illustration share.
                StringBuilder tranQuery3 = new StringBuilder("SELECT  b.FUND_SHARE TOPUP_ALLOCATION,f.FUND_DESC FundDesc,a.FUND_SHARE FundDistribution,f.OTHER_LANG_DESC  FROM GLAS_SUB_PRODUCT_FUND_T b LEFT OUTER JOIN TK_ILL_POS_FUNDS a " +
                    " ON (b.org_id = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE and a.fund_code=b.fund_code  " + illustraionModel.GetWhereCondWithAlias("a").Replace("where", "and") + ")" +
                    " LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) where " + DBSyntax.NVL + "(a.FUND_SHARE,0) <> 0 and  b.ORG_ID ='" + EscapeSqlLiteral(doc.OrgId.ToString()) + "' AND b.SUB_PRODUCT_CODE = '" + EscapeSqlLiteral(doc.SubProductCode.ToString()) + "'" +
                    " AND b.MAIN_PRODUCT_CODE = '" + EscapeSqlLiteral(doc.MainProductCode.ToString()) + "'");

                DataTable ta = DB.ExecuteQuery(tranQuery3.ToString());
                Datasources.Add(ReportHelper.GetDataSet(ta, "FUNDS"));

                // Reads the product's fund switch charges and the document's fund change tag at
                // the latest posted endorsement.
                StringBuilder tranQuery4 = new StringBuilder(" WITH Endorsement_TABLE AS " +
                " (SELECT  b.org_id, max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM  IL_DOC_HEADER_T b "
                +DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") + " AND " +
                                  DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                tranQuery4.Append(" GROUP BY b.org_id, b.record_type ) SELECT b.Fund_Switch_Charges,a.Fund_Change_Tag FROM IL_DOC_HEADER_T a ");
                tranQuery4.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                tranQuery4.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T b ON (a.org_id = b.org_id AND a.main_product_code = b.main_product_code AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE)");
                tranQuery4.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") +
                                  " AND a.ENDORSEMENT_NO = ET.End_No  AND a.DOCUMENT_TYPE = 'P'" +
                                  " AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");
                DataTable tb4 = DB.ExecuteQuery(tranQuery4.ToString(), doc.GetWhereParamsWihoutEndorsement);
                Datasources.Add(ReportHelper.GetDataSet(tb4, "FundSwitch"));

                //fund switch ends now we will  surrender charges

                StringBuilder tranQuery5 = new StringBuilder(" SELECT  LISTAGG(POLICY_TERM || case  when POLICY_TERM = 1 THEN  'st Year:' when POLICY_TERM = 2 THEN 'nd Year: '  when POLICY_TERM = 3 THEN 'rd Year: ' " +
                                                             " else 'th Year: ' end || RATE * 100 ||  '%' ,', ') WITHIN GROUP (ORDER BY POLICY_TERM)" +
                                                             " AS Surrender  FROM  ILAS_SUB_PROD_RATES_SETUP_T  WHERE " +
                                                             " SUB_PRODUCT_CODE = '" + EscapeSqlLiteral(doc.SubProductCode.ToString()) +"' "+
                                                             " AND ORG_ID = '" + EscapeSqlLiteral(doc.OrgId.ToString()) + "' AND MAIN_PRODUCT_CODE = '" + EscapeSqlLiteral(doc.MainProductCode.ToString()) + "'" +
                                                             " AND BENEFIT_CODE = '" + EscapeSqlLiteral(basicBenefitCode.ToString()) + "'" +
                                                             " AND RATE_TYPE_ID = 16 ");
                // Surrender charges are joined into one text ordered by year. Years 1 to 3 get st,
                // nd or rd and every later year gets th, with RATE scaled by 100: rates 0.05 and
                // 0.03 for years 1 and 2 give "1st Year:5%, 2nd Year: 3%". The spacing after the
                // colon differs between year 1 and later years. Without matching rows, the
                // aggregate yields a null text.
                DataTable tb5 = DB.ExecuteQuery(tranQuery5.ToString());
                Datasources.Add(ReportHelper.GetDataSet(tb5, "SurrenderCharge"));

                // Riders are read from the illustration tables, not the document, and filtered by
                // the illustration's key parameters. Sums are formatted as grouped integer text.
                // CONTRIBUTION is the mode contribution plus the mode loading. The same standard,
                // sub-standard or no-decision filter as the document riders applies, and the rows
                // are sorted by benefit description.
                StringBuilder ridersQuery = new StringBuilder("SELECT " + DBSyntax.NVL + "(sp.description, '-') Plan, "+ DBSyntax.NVL +"(b.BENEFIT_DESC,'-') BENEFIT_CODE,"+ DBSyntax.NVL +"(a.RIDER_TERM,0) RIDER_TERM,"+
                    "CASE WHEN c.PAYMENT_MODE = 'A' THEN 'Annually' WHEN c.PAYMENT_MODE  = 'H' THEN 'Half Yearly' WHEN c.PAYMENT_MODE = 'Q' THEN 'Quarterly' WHEN c.PAYMENT_MODE  = 'M' THEN 'Monthly' ELSE '-' END AS ModeOfPayment,"+
                    "X.DECISION_DESC," + DBSyntax.NVL + "(a.PAYMENT_TERM,0) PAYMENT_TERM ," + DBSyntax.NVL + "(c.POLICY_TERM, 0) MembershipTerm," + DBSyntax.NVL + "(c.PAYMENT_TERM, 0) ContTerm,"+
                    "" + DBSyntax.NVL + "(TRIM (TO_CHAR (TO_NUMBER (a.SUM_ASSURED), '999,999,999,999,999')),0)  FACE_VALUE,"+DBSyntax.NVL+"(b.CALCULATION_TYPE_IL,0) CALCULATION_TYPE," + DBSyntax.NVL + "(a.MONTHLY_AMOUNT,0) MONTHLY_AMOUNT," +
                    "" + DBSyntax.NVL + "(TRIM (TO_CHAR (TO_NUMBER (c.SUM_COVERED), '999,999,999,999,999')),0) SUM_COVERED," + DBSyntax.NVL + "(a.MODE_CONTRIBUTION,0) MODE_CONTRIBUTION," + DBSyntax.NVL + "(a.MODE_LOADING_CONTRIBUTION,0) MODE_LOADING_CONTRIBUTION," +
                    "" + DBSyntax.NVL + "(a.MODE_CONTRIBUTION,0) + "+DBSyntax.NVL+"(a.MODE_LOADING_CONTRIBUTION,0) CONTRIBUTION,"+DBSyntax.NVL+"(TRIM(TO_CHAR(to_number(c.BASIC_CONTRIBUTION_MODAL), '999,999,999,999,999')),0) Contribution_Modal,"+
                    "" + DBSyntax.NVL + " (c.BASIC_CONTRIBUTION,0) ANNUAL_CONTRIBUTION FROM TK_ILLUSTRATIONHD_POS c LEFT JOIN TK_ILL_POS_RIDERS a ON (c.ORG_ID =  a.ORG_ID  AND c.BRANCH_ID = a.BRANCH_ID AND c.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND c.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE"+
                    "  AND c.DOCUMENT_NO = a.DOCUMENT_NO AND c.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND c.APPLICATION_ID = a.APPLICATION_ID AND c.ISSUE_COUNT = a.ISSUE_COUNT) LEFT JOIN GLAS_BENEFIT_SETUP_T b ON"+
                    " (a.ORG_ID = b.ORG_ID AND a.BENEFIT_CODE = b.BENEFIT_CODE AND a.APPLICATION_ID = b.APPLICATION_ID) LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.ORG_ID = c.ORG_ID AND sp.MAIN_PRODUCT_CODE = c.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = c.SUB_PRODUCT_CODE)" +
                    " LEFT JOIN IL_DECISION_SETUP_T X ON (X.ORG_ID = a.ORG_ID AND X.DECISION_CODE = a.DECISION_CODE)" +
                    " " + DB.GetWhereFromParamWithAlias(illustraionModel.GetWhereParams,"c")+ " and ((a.DECISION_CODE in ("+ProjectGlobalValues.UNDWT_DECISION_STANDARD+","+ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD+")) or ("+DBSyntax.NVL+"(a.DECISION_CODE,0)=0)) ORDER BY b.BENEFIT_DESC" );

                DataTable tb6 = DB.ExecuteQuery(ridersQuery.ToString(), illustraionModel.GetWhereParams);
                Datasources.Add(ReportHelper.GetDataSet(tb6, "Riders"));
                
                // Pivots the allocation percentages of policy years 1 to 5 into the columns Rate1
                // to Rate5 next to the product's allocation notes. A year with no rate leaves its
                // column null, and years beyond 5 are ignored.
                StringBuilder allocationQuery = new StringBuilder("SELECT * FROM (SELECT POLICY_TERM,Rate,b.ALLOCATION_NOTES Notes FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
                allocationQuery.Append(" where a.POLICY_TERM IN (1,2,3,4,5) AND a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE + " AND ");
                allocationQuery.Append(" a.BENEFIT_CODE =" + basicBenefitCode.ToString() + " AND a.SUB_PRODUCT_CODE ='" + EscapeSqlLiteral(doc.SubProductCode.ToString()) + "' AND a.MAIN_PRODUCT_CODE ='" + EscapeSqlLiteral(doc.MainProductCode.ToString()) + "' ");
                allocationQuery.Append(" and a.org_id='" + EscapeSqlLiteral(doc.OrgId.ToString()) + "' and b.org_id = a.org_id and b.main_product_code=a.main_product_code and b.sub_product_code = a.sub_product_code ");
                allocationQuery.Append(" order by a.POLICY_TERM ) Pivot( sum(RATE) for POLICY_TERM in (1 Rate1,2 Rate2,3 Rate3,4 Rate4,5 Rate5))");
                DataTable tb7 = DB.ExecuteQuery(allocationQuery.ToString());
                Datasources.Add(ReportHelper.GetDataSet(tb7, "ALLOCATIONS"));

                // Exclusions of the product are filtered by the posted Ex_Code and SUB_PRODUCT_ID.
                // The header row is limited to the highest posted endorsement for its record type
                // through the correlated MAX subquery, not through the shared CTE. A missing form
                // value is escaped to an empty literal.
                StringBuilder benefitsQuery = new StringBuilder("SELECT  c.UNDWT_OTHER_EXCULUSIONS Plan,b.ORG_ID,a.SUB_PRODUCT_ID,a.EX_CODE,a.DEFAULT_TAG,b.EX_DESC Face FROM il_doc_header_t c INNER JOIN TK_SUB_PRODUCT_EXCLUSION_MAP_T a  ON (c.ORG_ID=a.org_id)");
                benefitsQuery.Append(" INNER JOIN TK_EXCLUSION_SETUP_T b  ON (b.ORG_ID=a.org_id AND a.ex_code = b.ex_code) " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "c") +
                                     " AND c.DOCUMENT_TYPE = 'P' AND c.ENDORSEMENT_NO = (SELECT MAX(e.ENDORSEMENT_NO) FROM IL_DOC_HEADER_T e " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "e") +
                                     " AND e.RECORD_TYPE = c.RECORD_TYPE AND " + DBSyntax.NVL + "(e.POSTING_TAG,'N') = 'Y')" +
                                     " AND a.ORG_ID = '" + EscapeSqlLiteral(doc.OrgId.ToString()) + "' AND a.ex_code = '" + EscapeSqlLiteral(Ex_Code) + "' and a.org_id = '" + EscapeSqlLiteral(doc.OrgId.ToString()) + "'");
                benefitsQuery.Append(" AND a.SUB_PRODUCT_ID = '" + EscapeSqlLiteral(SUB_PRODUCT_ID) + "' AND " + DBSyntax.NVL + "(c.POSTING_TAG,'N') = 'Y'  ORDER BY a.EX_CODE");

                DataTable tb8 = DB.ExecuteQuery(benefitsQuery.ToString(), doc.GetWhereParamsWihoutEndorsement);
                Datasources.Add(ReportHelper.GetDataSet(tb8, "A"));
                // Bonus allocation rates per policy year, with their minimum residual values, for
                // the basic benefit of the product.
                StringBuilder bonusQuery = new StringBuilder("SELECT POLICY_TERM as YEAR,RATE,MIN_RESIDUAL_VALUE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
                bonusQuery.Append(" WHERE a.RATE_TYPE_ID ="+ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION+" AND a.BENEFIT_CODE = "+basicBenefitCode.ToString()+" ");
                bonusQuery.Append(" AND a.SUB_PRODUCT_CODE ='" + EscapeSqlLiteral(doc.SubProductCode.ToString()) + "' AND a.MAIN_PRODUCT_CODE ='" + EscapeSqlLiteral(doc.MainProductCode.ToString()) + "' AND a.org_id='" + EscapeSqlLiteral(doc.OrgId.ToString()) + "' ");
                bonusQuery.Append(" AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
                DataTable tb9 = DB.ExecuteQuery(bonusQuery.ToString());
                Datasources.Add(ReportHelper.GetDataSet(tb9, "Bonus"));

                // Receipt and agent details for the document identified by docno, at the highest
                // endorsement of the receipt's document. The ORDER BY together with FETCH FIRST 1
                // ROWS ONLY keeps only the receipt with the earliest clearance date. It also adds
                // the client's occupation and marital status.
                StringBuilder afnq = new StringBuilder("");
                afnq.Append("SELECT");
                afnq.Append("    b.ORG_ID,");
                afnq.Append("    b.BRANCH_ID,");
                afnq.Append("    ab.CLEARENCE_DATE,");
                afnq.Append("    b.RECEIPT_NO,");
                afnq.Append("    b.RECEIVED_AMOUNT,");
                afnq.Append("    b.MASTER_REF_NO,");
                afnq.Append("    b.DOCUMENT_NO,aat.AGENT_ID,aat.USERNAME,");
                afnq.Append("cll.OCCUPATION, ");
                // Maps the marital status codes D, M, S and W to words. Any other code, or no
                // code, gives null because the CASE has no ELSE.
                afnq.Append("CASE ");
                afnq.Append("WHEN cl.MARITAL_STATUS = 'D' THEN 'Divorced' ");
                afnq.Append("WHEN cl.MARITAL_STATUS = 'M' THEN 'Married' ");
                afnq.Append("WHEN cl.MARITAL_STATUS = 'S' THEN 'Single' ");
                afnq.Append("WHEN cl.MARITAL_STATUS = 'W' THEN 'Widowed' ");
                afnq.Append("END AS MARITAL_STATUS ");
                afnq.Append(" FROM");
                afnq.Append("    IL_DOC_HEADER_T ah");
                afnq.Append(" LEFT JOIN IL_PR_DETAIL_T b ON");
                afnq.Append("    ah.ORG_ID = b.ORG_ID");
                afnq.Append("    AND ah.BRANCH_ID = b.BRANCH_ID");
                afnq.Append("    AND ah.DOCUMENT_NO = b.DOCUMENT_NO");
                afnq.Append("    AND ah.DOCUMENT_TYPE = b.DOCUMENT_TYPE");
                afnq.Append("    AND ah.ISSUE_COUNT = b.ISSUE_COUNT");
                afnq.Append("    AND ah.ENDORSEMENT_NO = b.ENDORSEMENT_NO");
                afnq.Append(" LEFT JOIN IL_PR_HEADER_T ab ON");
                afnq.Append("    ab.ORG_ID = b.ORG_ID");
                afnq.Append("    AND ab.BRANCH_ID = b.BRANCH_ID");
                afnq.Append("    AND ab.RECEIPT_NO = b.RECEIPT_NO");
                afnq.Append("    LEFT OUTER JOIN AM_AGENT_T aat ON (ah.ORG_ID = aat.ORG_ID AND ah.AGENT_ID = aat.AGENT_ID) ");
                afnq.Append("LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T cl ON ");
                afnq.Append("(cl.ORG_ID = ah.ORG_ID ");
                afnq.Append("AND cl.BRANCH_ID = ah.BRANCH_ID ");
                afnq.Append("AND cl.MAIN_PRODUCT_CODE = ah.MAIN_PRODUCT_CODE ");
                afnq.Append("AND cl.SUB_PRODUCT_CODE = ah.SUB_PRODUCT_CODE ");
                afnq.Append("AND cl.TAKAFUL_TYPE = ah.TAKAFUL_TYPE ");
                afnq.Append("AND cl.DOCUMENT_TYPE = ah.DOCUMENT_TYPE ");
                afnq.Append("AND cl.RECORD_TYPE = ah.RECORD_TYPE ");
                afnq.Append("AND cl.DOCUMENT_YEAR = ah.DOCUMENT_YEAR ");
                afnq.Append("AND cl.ISSUE_COUNT = ah.ISSUE_COUNT ");
                afnq.Append("AND cl.ENDORSEMENT_NO = ah.ENDORSEMENT_NO ");
                afnq.Append("AND cl.APPLICATION_ID = ah.APPLICATION_ID ");
                afnq.Append("AND cl.DOCUMENT_NO = ah.DOCUMENT_NO ");
                afnq.Append("AND cl.CLIENT_CODE = ah.CLIENT_CODE) ");
                afnq.Append("LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T cll ON ");
                afnq.Append("(cll.ORG_ID = ah.ORG_ID ");
                afnq.Append("AND cll.BRANCH_ID = ah.BRANCH_ID ");
                afnq.Append("AND cll.MAIN_PRODUCT_CODE = ah.MAIN_PRODUCT_CODE ");
                afnq.Append("AND cll.SUB_PRODUCT_CODE = ah.SUB_PRODUCT_CODE ");
                afnq.Append("AND cll.TAKAFUL_TYPE = ah.TAKAFUL_TYPE ");
                afnq.Append("AND cll.DOCUMENT_TYPE = ah.DOCUMENT_TYPE ");
                afnq.Append("AND cll.RECORD_TYPE = ah.RECORD_TYPE ");
                afnq.Append("AND cll.DOCUMENT_YEAR = ah.DOCUMENT_YEAR ");
                afnq.Append("AND cll.ISSUE_COUNT = ah.ISSUE_COUNT ");
                afnq.Append("AND cll.ENDORSEMENT_NO = ah.ENDORSEMENT_NO ");
                afnq.Append("AND cll.APPLICATION_ID = ah.APPLICATION_ID ");
                afnq.Append("AND cll.DOCUMENT_NO = ah.DOCUMENT_NO) ");
                afnq.Append(" WHERE");
                // docno is empty when the main details query returned no rows. This clause then
                // matches no receipt, and the acc dataset is empty.
                afnq.Append("    b.MASTER_REF_NO = '" + EscapeSqlLiteral(docno) + "'");
                afnq.Append("    AND b.ENDORSEMENT_NO = (");
                afnq.Append("        SELECT MAX(ah1.ENDORSEMENT_NO)");
                afnq.Append("        FROM IL_DOC_HEADER_T ah1");
                afnq.Append("        WHERE ah1.ORG_ID = b.ORG_ID");
                afnq.Append("        AND ah1.BRANCH_ID = b.BRANCH_ID");
                afnq.Append("        AND ah1.DOCUMENT_NO = b.DOCUMENT_NO");
                afnq.Append("        AND ah1.DOCUMENT_TYPE = b.DOCUMENT_TYPE");
                afnq.Append("        AND ah1.ISSUE_COUNT = b.ISSUE_COUNT");
                afnq.Append("    )");
                afnq.Append(" ORDER BY ab.CLEARENCE_DATE");
                afnq.Append(" FETCH FIRST 1 ROWS ONLY");
                string dt032 = afnq.ToString();

                // Runs without bind parameters, because the only filter value is inlined as an
                // escaped literal.
                DataTable tbll = DB.ExecuteQuery(dt032);
                Datasources.Add(ReportHelper.GetDataSet(tbll, "acc"));

                // The layout file is resolved relative to this page, so ADNTPSSF.rdlc must sit in
                // the same folder.
                RdlcReportModel reportModel = new RdlcReportModel();
                reportModel.ReportPath = Server.MapPath("ADNTPSSF.rdlc");

                List<ReportParameter> Parameter = new List<ReportParameter>();
                // Bid is the only report parameter and carries the scaled offer spread as text, so
                // its formatting follows the current culture.
                Parameter.Add(new ReportParameter("Bid", spread.ToString()));

                reportModel.DataSources = Datasources;
                reportModel.ReportParameters = Parameter.ToArray();
                // Any non-empty TYPE posted with the form asks for PDF output only. A missing or
                // empty TYPE keeps the interactive viewer.
                reportModel.RenderPDFOnly = !string.IsNullOrEmpty(TYPE);
                ReportHelper.PrepareReport(reportModel, ReportViewer1, Response);
            }
            catch (Exception ex)
            {
                // Errors are logged with their stack, then written into the response instead of
                // being rethrown, so the caller receives an error page body rather than a report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
