/*
 * Builds one bulk report from a batch of policy documents posted as a JSON array. Each entry
 * becomes a document header, which is checked against the database and then expanded by a
 * multi-CTE query. The rows from every document are merged into one table and bound to the main
 * report's "PSSN" dataset. The headers are kept in docList so that GetRecords, the
 * SubreportProcessing handler, can match each subreport's DocNo parameter to a header and run six
 * per-document queries. Values reach the SQL either as where-parameters built from the header or
 * as literals whose single quotes EscapeSql doubles.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using IllustrationDataModel = FenleRex.WelneLix.Models.ILAS.IllustrationDataModel;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.BulkPrintingGBAPSS
{
    public partial class BulkGBAPSS : System.Web.UI.Page
    {
        /// <summary>
        /// Filled by PrepareReport in posted order, one header per JSON entry, and searched by
        /// GetRecords. As an instance field it only lives for one request, so PrepareReport must
        /// fill it in the same request in which the viewer processes subreports.
        /// </summary>
        List<DocumentHeaderModelILAS> docList = new List<DocumentHeaderModelILAS>();
        /// <summary>
        /// Set by each GetRecords call to the header matched for that subreport, then passed to the
        /// six query methods.
        /// </summary>
        DocumentHeaderModelILAS currentDoc;

        /// <summary>
        /// Holds the header of the entry being processed in PrepareReport's loop. The SQL strings
        /// are built from it, and after the loop it refers to the last entry.
        /// </summary>
        public DocumentHeaderModelILAS doc { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The posted batch is kept on the first request, and the report is built on every
            // request so postbacks from the viewer have the header list and subreport handler.
            if (!Page.IsPostBack)
            {
                // BulkPSSData is the JSON array read by PrepareReport. OrgId and BranchId are read
                // back there too, with Request.Form taking precedence over these copies.
                ViewState["BulkPSSData"] = Request.Form["BulkPSSData"];
                ViewState["OrgId"] = Request.Form["OrgId"];
                ViewState["BranchId"] = Request.Form["BranchId"];
            }
            // Runs on both the first request and postbacks. It rebuilds docList, the merged table
            // and the handler subscription each time.
            PrepareReport();
        }
        /// <summary>
        /// Any exception while building the report goes to the catch block at the end, where it is
        /// logged and written to the response. Examples are a document that is not found, a bad
        /// product code or a failed query. One bad entry therefore stops the whole batch rather
        /// than being skipped.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                double offSetPer = 0;
                string recordType = "";
                // Takes the form value when posted, otherwise the copy kept in ViewState by
                // Page_Load.
                string BulkPSSData = Request.Form["BulkPSSData"] ?? (string)ViewState["BulkPSSData"];
                // If neither the form nor ViewState holds the key, ToString on null throws and the
                // error is reported by the catch block. The headers themselves take org and branch
                // from each JSON entry, not from these values.
                string OrgId = (Request.Form["OrgId"] ?? ViewState["OrgId"]).ToString();
                string BranchId = (Request.Form["BranchId"] ?? ViewState["BranchId"]).ToString();
                // An empty JSON array gives zero loop passes, and the report is then bound to a
                // table with no columns or rows.
                List<IllustrationDataModel> myDeserializedObjList = JsonConvert.DeserializeObject<List<IllustrationDataModel>>(BulkPSSData);
                RdlcReportModel rdclData = new RdlcReportModel();
                DocAllocationService docAlloter = new DocAllocationService();
                List<ReportDataSource> dataSourceList = new List<ReportDataSource>();
                List<ReportParameter> parameterList = new List<ReportParameter>();
                // Collects every document's rows through Merge. It starts with no schema and takes
                // its columns from the first merged result.
                DataTable dt = new DataTable();

                foreach (IllustrationDataModel items in myDeserializedObjList)
                {
                    // Key fields are copied from the JSON entry. Numeric keys are turned into
                    // strings, and product codes go through Convert.ToInt32, which throws for
                    // non-numeric text. These fields make up GetWhereParams and
                    // GetWhereParamsWihoutEndorsement, which the queries below use.
                    doc = new DocumentHeaderModelILAS
                    {
                        OrgId = items.ORG_ID,
                        BranchId = items.BRANCH_ID,
                        Year = items.DOCUMENT_YEAR.ToString(),
                        DocType = items.DOCUMENT_TYPE,
                        SubProductCode = Convert.ToInt32(items.SUB_PRODUCT_CODE),
                        MainProductCode = Convert.ToInt32(items.MAIN_PRODUCT_CODE),
                        InsuType = items.TAKAFUL_TYPE,
                        RecordType = items.RECORD_TYPE,
                        ApplicationId = items.APPLICATION_ID.ToString(),
                        IssueCount = items.ISSUE_COUNT.ToString(),
                        EndorsementNo = items.ENDORSEMENT_NO.ToString(),
                        DocNo = items.DOCUMENT_NO,
                        ClientCode = items.CLIENT_CODE.ToString(),
                        IllustrationRefNoKey = items.ILLUSTRATION_REF_NO_KEY.ToString(),
                        DOC_REFERENCE_NO = items.DOC_REFERENCE_NO.ToString()
                    };
                    // Added before the database lookup. GetRecords later finds this header by the
                    // prefix of DOC_REFERENCE_NO, which comes from the JSON entry.
                    docList.Add(doc);
                    // The basic benefit code is stored on the header. GetMandatory and GetBounus
                    // repeat the same lookup to filter product rates.
                    doc.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(doc).BENEFIT_CODE;
                    // Scales the spread returned by the service to a percentage, for example 0.05
                    // becomes 5. The value is overwritten on every entry.
                    offSetPer = docAlloter.GetOfferSpread(doc) * 100;
                    int Residence_Type = doc.BasicBenefitCode;
                    // This is replaced by doc.GetIllustration() once the header row is found.
                    IllustrationHeaderDataModel Logger = IllustrationHeaderUtility.GetDocObj(items.ILLUSTRATION_REF_NO_KEY);
                    string ROPSecPFlag = "0";
                    string Sub_ProductCode = items.SUB_PRODUCT_CODE.ToString();
                    // After the loop this holds the last entry's RECORD_TYPE, or an empty string
                    // when that was null.
                    recordType = items.RECORD_TYPE ?? string.Empty;
                    StringBuilder SQL = DocHeaderUtilityILAS.GetDocQuery(doc);
                    // Runs the header query built from the full key, including the endorsement
                    // number.
                    DataTable T1 = DB.ExecuteQuery(SQL.ToString(), doc.GetWhereParams);
                  
                    // These are the ENTRY_TYPE values SQL3 uses to join client and payer rows.
                    // Client data always uses "CL". Payer data uses "PY" unless the document has
                    // no payer code.
                    string payerDataCol1 = "CL";
                    string payerDataCol2 = "PY";
                    string refrenceNo = "";
                    string BASE_DOC_NO = "";
                    // Only the first returned row is used to fill the header.
                    if (T1.Rows.Count > 0)
                    {
                        DataRow myRow = T1.Rows[0];
                        // Fills the header from the found row. From here on, doc is the object
                        // FillHeader returns.
                        doc = DocHeaderUtilityILAS.FillHeader(myRow, doc);
                        doc.PayerCode = DocHeaderUtilityILAS.GetPayerCode(doc);
                        Logger = doc.GetIllustration();

                        // When no payer code is found, the payer join is pointed at the client row
                        // instead. For example, client code C1 with no payer gives payr.ENTRY_TYPE
                        // = 'CL' and payr.CLIENT_CODE = 'C1', so the payer columns repeat the
                        // client's name and CNIC.
                        if (string.IsNullOrEmpty(doc.PayerCode))
                        {
                            payerDataCol2 = "CL";
                            doc.PayerCode = doc.ClientCode;
                        }
                    }
                    else
                    {
                        // A header missing from the database aborts the whole batch through the
                        // catch block in PrepareReport.
                        throw new Exception("Document Not Found");
                    }
                    // The CTE picks the highest ENDORSEMENT_NO among posted headers (POSTING_TAG
                    // 'Y', with null counted as 'N') for each org and record type, using the key
                    // without the endorsement. The outer select joins on it to read that latest
                    // endorsement's contact and reference numbers.
                    StringBuilder SQL2 = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "
                                                         + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b")
                                                         + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                    SQL2.Append(" GROUP BY b.org_id, b.record_type)");
                    // SUBSTR with INSTR keeps the text before the first '-'. For example, "AB12-3"
                    // gives "AB12". Without a '-', INSTR returns 0, the length becomes -1 and
                    // Oracle returns null.
                    SQL2.Append(" SELECT cont.mobile_phone MobileNo,a.MASTER_REF_NO as DOC_REFERENCE_NO,SUBSTR(a.BASE_DOC_NO, 1, INSTR(a.BASE_DOC_NO, '-') - 1) AS BASE_DOC_NO FROM IL_DOC_HEADER_T a");
                    SQL2.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (cont.ORG_ID = a.ORG_ID AND cont.BRANCH_ID = a.BRANCH_ID AND cont.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND cont.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND cont.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND cont.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND cont.DOCUMENT_NO = a.DOCUMENT_NO AND cont.RECORD_TYPE = a.RECORD_TYPE AND cont.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND cont.ISSUE_COUNT = a.ISSUE_COUNT AND cont.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND cont.APPLICATION_ID = a.APPLICATION_ID AND cont.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)");
                    SQL2.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                    SQL2.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No");
                    DataTable DT2 = DB.ExecuteQuery(SQL2.ToString(), doc.GetWhereParamsWihoutEndorsement);
                    // If no posted row exists, refrenceNo and BASE_DOC_NO keep their initial
                    // values. They feed Query2's receipt filter below.
                    if (DT2.Rows.Count > 0)
                    {
                        refrenceNo = DT2.Rows[0]["DOC_REFERENCE_NO"].ToString();
                        BASE_DOC_NO = DT2.Rows[0]["BASE_DOC_NO"].ToString();
                    }

                    #region WHEN Query For BulkGBAPSS
                    // SQL3 has three parts. Endorsement_TABLE finds the latest posted endorsement.
                    // Query1 collects the document, client, payer, address and contribution
                    // details. Query2 collects the first receipt and agent details. The final
                    // select left-joins Query2 onto Query1.
                    StringBuilder SQL3 = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b");
                    SQL3.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG, 'N') = 'Y' GROUP BY b.org_id, b.record_type),Query1 AS (");
                    // Each distinct exclusion description from the exclusion map gives its own
                    // row. A document with several exclusions therefore adds several rows to the
                    // merged table.
                    SQL3.Append(" SELECT DISTINCT a.UNDWT_OTHER_EXCULUSIONS AS OTHER_EXCULUSIONS,x.EX_DESC,a.MASTER_REF_NO as DOC_REFERENCE_NO,SUBSTR(a.BASE_DOC_NO, 1, INSTR(a.BASE_DOC_NO, '-') - 1) AS BASE_DOC_NO,a.ANF_OPTION,a.age1 age,TO_CHAR(a.issue_date, 'dd-mm-yyyy' )AS issue_date,");
                    // NVL pieces joined with single spaces form the full name, so missing parts
                    // leave extra spaces rather than a null name.
                    SQL3.Append(" TO_CHAR(a.COMM_DATE, 'dd-mm-yyyy' ) AS COMM_DATE,pers_info.CNIC_NO ," + DBSyntax.NVL + "(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.last_name,'') AS Name,");
                    SQL3.Append(" TO_CHAR(pers_info.DOB, 'dd-mm-yyyy' ) AS DOB,CASE WHEN pers_info.GENDER='M' THEN 'Male' WHEN pers_info.GENDER='F' THEN 'Female' ELSE '-' END AS GENDER,");
                    SQL3.Append(" g.description AS PLAN,pers_info_payer.CNIC_NO as CNIC_NO_ ," + DBSyntax.NVL + "(payr.first_name, '') || ' ' || " + DBSyntax.NVL + "(payr.middle_name, '') || ' ' || " + DBSyntax.NVL + "(payr.last_name,'') AS DataColumn4, ");
                    // Uses address_description when present, otherwise CURRENT_ADDRESS_DESC.
                    SQL3.Append(" CASE WHEN ad.address_description IS NULL THEN ad.CURRENT_ADDRESS_DESC ELSE ad.address_description END Address, ci.city_name AS CITY, ci.CITY_CODE, con.country_desc AS COUNTRY,cont.mobile_phone MobileNo ,cont.OFFICE_PHONE,a.TOTAL_CONTRIBUTION_MODAL AS BASIC_CONTRIBUTION, ");
                    SQL3.Append(" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'Annually' WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly' WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly' WHEN a.PAYMENT_MODE = 'Q' THEN 'Quaterly' ELSE '-' END AS PAYMENT_MODE, ");
                    // DueDate is the MIN taken over the formatted 'DD-Mon' text. LastDueDate is
                    // the MAX of the truncated date, formatted afterwards. GROSS_CONTRIBUTION adds
                    // modal contribution and rider loading, for example 1000 + 150 = 1150.
                    // TotalAmount also adds the top-up, for example 1150 + 200 = 1350, with nulls
                    // counted as 0.
                    SQL3.Append(" MIN(TO_CHAR(INS.DUE_DATE,'DD-Mon')) AS DueDate, TO_CHAR(MAX(TRUNC(INS.DUE_DATE)), 'DD/MM/YYYY') AS LastDueDate,"+ DBSyntax.NVL + "(a.TOTAL_CONTRIBUTION_MODAL, 0) + " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) GROSS_CONTRIBUTION,nvl(ITST.TOPUP_AMOUNT,0) AS TopUpContribution,"
                        + DBSyntax.NVL + "(a.TOTAL_CONTRIBUTION_MODAL, 0) + " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) + nvl(ITST.TOPUP_AMOUNT,0) as TotalAmount ");
                    // The inner join keeps only the header row whose endorsement is the latest
                    // posted one.
                    SQL3.Append(" FROM IL_DOC_HEADER_T a INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                    // Client and payer codes are inlined as quoted literals through EscapeSql. The
                    // ENTRY_TYPE literals come from payerDataCol1 and payerDataCol2 set above.
                    SQL3.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = '" + payerDataCol1 + "' AND clnt.CLIENT_CODE = '" + EscapeSql(doc.ClientCode) + "')");
                    SQL3.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T payr ON (" + DocHeaderUtilityILAS.GetRelationWhere("payr", "a") + " AND payr.ENTRY_TYPE = '" + payerDataCol2 + "' AND payr.CLIENT_CODE = '" + EscapeSql(doc.PayerCode) + "')");
                    // Exclusions are matched with DOCUMENT_TYPE fixed to 'Q' rather than the
                    // header's own type.
                    SQL3.Append(" LEFT OUTER JOIN IL_DOC_EXCULUSION_MAP_T ex ON (ex.ORG_ID=a.ORG_ID and ex.BRANCH_ID=a.BRANCH_ID and ex.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and ex.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and ex.TAKAFUL_TYPE=a.TAKAFUL_TYPE and ex.DOCUMENT_TYPE = 'Q' and ex.RECORD_TYPE=a.RECORD_TYPE and ex.DOCUMENT_YEAR=a.DOCUMENT_YEAR and ex.ISSUE_COUNT=a.ISSUE_COUNT and ex.ENDORSEMENT_NO=a.ENDORSEMENT_NO and ex.APPLICATION_ID=a.APPLICATION_ID and ex.DOCUMENT_NO=a.DOCUMENT_NO  )");
                    SQL3.Append(" LEFT OUTER JOIN TK_EXCLUSION_SETUP_T x ON (x.ORG_ID = ex.ORG_ID AND x.EX_CODE = ex.EX_CODE) LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info", "a") + " AND pers_info.CLIENT_CODE = '" + EscapeSql(doc.ClientCode) + "')");
                    SQL3.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info_payer ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info_payer", "a") + " AND pers_info_payer.CLIENT_CODE = '" + EscapeSql(doc.PayerCode) + "')");
                    // This is an inner join, so a document with no sub-product setup row yields no
                    // Query1 row and adds nothing to the report.
                    SQL3.Append(" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T g ON (g.ORG_ID = a.org_id AND g.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE AND g.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE)");
                    // Address and contact rows use entry type 'CL' when PAYER_SAME_TAG is 'Y' or
                    // null, otherwise 'PY'.
                    SQL3.Append(" left outer join IL_DOC_ADDRESS_T ad on (ad.ORG_ID = a.ORG_ID AND ad.BRANCH_ID = a.BRANCH_ID AND ad.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ad.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ad.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ad.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ad.DOCUMENT_NO = a.DOCUMENT_NO AND ad.RECORD_TYPE = a.RECORD_TYPE AND ad.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ad.ISSUE_COUNT = a.ISSUE_COUNT AND ad.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ad.APPLICATION_ID = a.APPLICATION_ID AND ad.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)");
                    SQL3.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)");
                    SQL3.Append(" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code)");
                    SQL3.Append(" LEFT OUTER JOIN TK_ILL_DOC_RIDERS r ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
                    SQL3.Append(" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ITST ON (" + DocHeaderUtilityILAS.GetRelationWhere("ITST", "a") + ")");
                    SQL3.Append(" LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T INS ON (INS.ORG_ID = a.ORG_ID AND INS.BRANCH_ID = a.BRANCH_ID AND INS.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND INS.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND INS.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND INS.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND INS.DOCUMENT_NO = a.DOCUMENT_NO AND INS.RECORD_TYPE = a.RECORD_TYPE AND INS.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND INS.ISSUE_COUNT = a.ISSUE_COUNT AND INS.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND INS.APPLICATION_ID = a.APPLICATION_ID)");
                    SQL3.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (cont.ORG_ID = a.ORG_ID AND cont.BRANCH_ID = a.BRANCH_ID AND cont.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND cont.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND cont.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND cont.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND cont.DOCUMENT_NO = a.DOCUMENT_NO AND cont.RECORD_TYPE = a.RECORD_TYPE AND cont.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND cont.ISSUE_COUNT = a.ISSUE_COUNT AND cont.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND cont.APPLICATION_ID = a.APPLICATION_ID AND cont.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)");
                    // The where-parameters are aliased to the header table a and restricted to the
                    // latest posted endorsement.
                    SQL3.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");
                    // The MIN and MAX on installment due dates require every other selected column
                    // to be grouped. A new selected column must be added here too.
                    SQL3.Append(" GROUP BY ITST.TOPUP_AMOUNT,r.LOADING_CONTRIBUTION_MODAL,a.UNDWT_OTHER_EXCULUSIONS, x.EX_DESC, a.MASTER_REF_NO,a.BASE_DOC_NO, a.ANF_OPTION, a.age1, a.issue_date, a.COMM_DATE, pers_info.CNIC_NO, clnt.first_name, clnt.middle_name, clnt.last_name, pers_info.DOB, pers_info.GENDER, g.description, pers_info_payer.CNIC_NO, payr.first_name, payr.middle_name, payr.last_name, ad.address_description, ad.CURRENT_ADDRESS_DESC, ci.city_name, ci.CITY_CODE, con.country_desc, cont.mobile_phone, cont.OFFICE_PHONE, a.TOTAL_CONTRIBUTION_MODAL, a.PAYMENT_MODE ),Query2 AS (");
                    // Query2 reads the receipt, partner, agent, occupation and marital status of
                    // the base posted header (ENDORSEMENT_NO 0). It only uses receipt details
                    // whose MASTER_REF_NO equals either reference found by SQL2.
                    SQL3.Append(" SELECT");
                    SQL3.Append("    b.ORG_ID,");
                    // Agency_Branch_code joins the agency code with the branch manual code
                    // left-padded to four characters. For example, "AG" with "7" gives "AG0007".
                    SQL3.Append("    b.BRANCH_ID,apt.PARTNER_ID, apt.AGENCY_CODE, apt.BRANCH_CODE, apbt.PARTNER_BRANCH_ID, apbt.BRANCH_MANUAL_CODE, apt.AGENCY_CODE || LPAD(apbt.BRANCH_MANUAL_CODE, 4, '0') AS Agency_Branch_code,");
                    SQL3.Append("    TO_CHAR(ab.KNOCKOFF_DATE,'DD-MM-YYYY') AS CLEARENCE_DATE,");
                    SQL3.Append("    ab.PR_REF_NO as RECEIPT_NO,");
                    SQL3.Append("    b.RECEIVED_AMOUNT,ah.MASTER_REF_NO AS mast_header,");
                    SQL3.Append("    b.MASTER_REF_NO,SUBSTR(ah.BASE_DOC_NO, 1, INSTR(ah.BASE_DOC_NO, '-') - 1) AS BASE_DOC_NO,");
                    SQL3.Append("    b.DOCUMENT_NO,aat.AGENT_CODE as AGENT_ID,aat.USERNAME,");
                    SQL3.Append("    cll.OCCUPATION, ");
                    // There is no ELSE branch, so other marital status codes give null.
                    SQL3.Append("CASE ");
                    SQL3.Append("WHEN cl.MARITAL_STATUS = 'D' THEN 'Divorced' ");
                    SQL3.Append("WHEN cl.MARITAL_STATUS = 'M' THEN 'Married' ");
                    SQL3.Append("WHEN cl.MARITAL_STATUS = 'S' THEN 'Single' ");
                    SQL3.Append("WHEN cl.MARITAL_STATUS = 'W' THEN 'Widowed' ");
                    SQL3.Append("END AS MARITAL_STATUS ");
                    SQL3.Append(" FROM");
                    SQL3.Append("    IL_DOC_HEADER_T ah");
                    // Partner branches are joined on partner alone, so each branch of the partner
                    // forms a candidate row before FETCH FIRST keeps one.
                    SQL3.Append("    LEFT JOIN AM_PARTNER_T apt ON ( apt.ORG_ID = ah.ORG_ID AND apt.PARTNER_ID = ah.partner_ID ) LEFT JOIN AM_PARTNER_BRANCHES_T apbt ON( apt.ORG_ID = apbt.ORG_ID AND apt.PARTNER_ID = apbt.partner_ID )");
                    SQL3.Append(" LEFT JOIN IL_PR_DETAIL_T b ON");
                    SQL3.Append("    ah.ORG_ID = b.ORG_ID");
                    SQL3.Append("    AND ah.BRANCH_ID = b.BRANCH_ID");
                    SQL3.Append("    AND ah.DOCUMENT_NO = b.DOCUMENT_NO");
                    SQL3.Append("    AND ah.DOCUMENT_TYPE = b.DOCUMENT_TYPE");
                    SQL3.Append("    AND ah.ISSUE_COUNT = b.ISSUE_COUNT");
                    SQL3.Append("    AND ah.ENDORSEMENT_NO = b.ENDORSEMENT_NO");
                    SQL3.Append("    AND ah.MASTER_REF_NO = b.MASTER_REF_NO ");
                    SQL3.Append(" LEFT JOIN IL_PR_HEADER_T ab ON");
                    SQL3.Append("    ab.ORG_ID = b.ORG_ID");
                    SQL3.Append("    AND ab.BRANCH_ID = b.BRANCH_ID");
                    SQL3.Append("    AND ab.RECEIPT_NO = b.RECEIPT_NO");
                    SQL3.Append("    AND ab.PR_MONTH = b.PR_MONTH  AND ab.PR_YEAR  = b.PR_YEAR ");
                    SQL3.Append("    LEFT OUTER JOIN AM_AGENT_T aat ON (ah.ORG_ID = aat.ORG_ID AND ah.AGENT_ID = aat.AGENT_ID) ");
                    SQL3.Append("LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T cl ON ");
                    SQL3.Append("(cl.ORG_ID = ah.ORG_ID ");
                    SQL3.Append("AND cl.BRANCH_ID = ah.BRANCH_ID ");
                    SQL3.Append("AND cl.MAIN_PRODUCT_CODE = ah.MAIN_PRODUCT_CODE ");
                    SQL3.Append("AND cl.SUB_PRODUCT_CODE = ah.SUB_PRODUCT_CODE ");
                    SQL3.Append("AND cl.TAKAFUL_TYPE = ah.TAKAFUL_TYPE ");
                    SQL3.Append("AND cl.DOCUMENT_TYPE = ah.DOCUMENT_TYPE ");
                    SQL3.Append("AND cl.RECORD_TYPE = ah.RECORD_TYPE ");
                    SQL3.Append("AND cl.DOCUMENT_YEAR = ah.DOCUMENT_YEAR ");
                    SQL3.Append("AND cl.ISSUE_COUNT = ah.ISSUE_COUNT ");
                    SQL3.Append("AND cl.ENDORSEMENT_NO = ah.ENDORSEMENT_NO ");
                    SQL3.Append("AND cl.APPLICATION_ID = ah.APPLICATION_ID ");
                    SQL3.Append("AND cl.DOCUMENT_NO = ah.DOCUMENT_NO ");
                    SQL3.Append("AND cl.CLIENT_CODE = ah.CLIENT_CODE) ");
                    SQL3.Append("LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T cll ON ");
                    SQL3.Append("(cll.ORG_ID = ah.ORG_ID ");
                    SQL3.Append("AND cll.BRANCH_ID = ah.BRANCH_ID ");
                    SQL3.Append("AND cll.MAIN_PRODUCT_CODE = ah.MAIN_PRODUCT_CODE ");
                    SQL3.Append("AND cll.SUB_PRODUCT_CODE = ah.SUB_PRODUCT_CODE ");
                    SQL3.Append("AND cll.TAKAFUL_TYPE = ah.TAKAFUL_TYPE ");
                    SQL3.Append("AND cll.DOCUMENT_TYPE = ah.DOCUMENT_TYPE ");
                    SQL3.Append("AND cll.RECORD_TYPE = ah.RECORD_TYPE ");
                    SQL3.Append("AND cll.DOCUMENT_YEAR = ah.DOCUMENT_YEAR ");
                    SQL3.Append("AND cll.ISSUE_COUNT = ah.ISSUE_COUNT ");
                    SQL3.Append("AND cll.ENDORSEMENT_NO = ah.ENDORSEMENT_NO ");
                    SQL3.Append("AND cll.APPLICATION_ID = ah.APPLICATION_ID ");
                    SQL3.Append("AND cll.DOCUMENT_NO = ah.DOCUMENT_NO) ");
                    SQL3.Append(" WHERE");
                    // Both values come from SQL2 and are inlined with quotes doubled by EscapeSql.
                    SQL3.Append(" (b.MASTER_REF_NO = '" + EscapeSql(refrenceNo) + "'");
                    SQL3.Append(" OR b.MASTER_REF_NO = '" + EscapeSql(BASE_DOC_NO) + "')");
                    SQL3.Append(" AND ah.ENDORSEMENT_NO = 0 AND nvl(ah.POSTING_TAG,'N') = 'Y'");
                    // Keeps only the row with the earliest knock-off date. In ascending order
                    // Oracle sorts null dates last.
                    SQL3.Append(" ORDER BY ab.KNOCKOFF_DATE FETCH FIRST 1 ROWS ONLY)");
                    // The left join keeps Query1 rows that have no receipt, leaving the Query2
                    // columns null. It matches Query1's MASTER_REF_NO to Query2's header
                    // MASTER_REF_NO.
                    SQL3.Append(" SELECT * FROM Query1 LEFT JOIN Query2 ON Query1.DOC_REFERENCE_NO = Query2.mast_header ");
                    #endregion

                    // Only the key-without-endorsement parameters are bound. The client, payer and
                    // reference values are already inlined in the text.
                    DataTable dataTable = DB.ExecuteQuery(SQL3.ToString(), doc.GetWhereParamsWihoutEndorsement);
                    // Merge appends this document's rows and adds any columns not yet in dt.
                    dt.Merge(dataTable);
                }
                // Turns the viewer on and refreshes it before binding the merged table.
                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.Refresh();
                // "PSSN" must match the dataset name in BulkGBAPSS.rdlc.
                dataSourceList.Add(ReportHelper.GetDataSet(dt, "PSSN"));
                string recordtype = recordType;
                rdclData = new RdlcReportModel();
                rdclData.ReportPath = Server.MapPath("BulkGBAPSS.rdlc");
                rdclData.DataSources = dataSourceList;
                // Passes the report path and data sources to ReportHelper for binding to
                // ReportViewer1.
                ReportHelper.PrepareReport(rdclData, ReportViewer1, Response);
                // Subscribed on every request because event handlers are not kept across
                // postbacks. GetRecords depends on docList being filled above in this same
                // request.
                ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetRecords);
            }
            catch (Exception ex)
            {
                // The error is logged and written to the response without being rethrown, so the
                // request completes normally.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// The viewer calls this for each subreport instance and supplies the DocNo parameter. It
        /// matches the first header in docList whose DOC_REFERENCE_NO has the same text before the
        /// first '-'. For example, "R100-2" matches a header with "R100-1". When nothing matches,
        /// no data sources are added.
        /// </summary>
        public void GetRecords(object sender, SubreportProcessingEventArgs e)
        {
            try
            {
                string docNo = e.Parameters["DocNo"].Values[0];
                if (string.IsNullOrEmpty(docNo))
                {
                    // A null or empty DocNo throws, and the exception reaches the viewer through
                    // the rethrow below.
                    throw new Exception("Ref_NO parameter is missing or invalid.");
                }

                // Only the prefix is compared, so two headers that share a prefix resolve to
                // whichever was posted first.
                currentDoc = docList.FirstOrDefault(d => d.DOC_REFERENCE_NO.Split('-')[0] == docNo.Split('-')[0]);
                if (currentDoc != null)
                {
                    // Fetch data based on Ref_NO
                    DataTable dt = GetPlan(currentDoc);
                    // Each ReportDataSource name must match a dataset name in the subreport
                    // definition: "BEN", "B", "FUNDS", "MANDATORY", "Bonus" and "Loading".
                    ReportDataSource dataSource = new ReportDataSource("BEN", dt);
                    e.DataSources.Add(dataSource);
                    DataTable dt1 = GetBene(currentDoc);
                    ReportDataSource dataSourceB = new ReportDataSource("B", dt1);
                    e.DataSources.Add(dataSourceB);
                    // GetFund throws when its fund list query returns no row, which aborts this
                    // subreport's processing.
                    DataTable dt2 = GetFund(currentDoc);
                    ReportDataSource dataSourcFunds = new ReportDataSource("FUNDS", dt2);
                    e.DataSources.Add(dataSourcFunds);
                    DataTable dt4 = GetMandatory(currentDoc);
                    ReportDataSource dataSourcMandatory = new ReportDataSource("MANDATORY", dt4);
                    e.DataSources.Add(dataSourcMandatory);
                    DataTable dt5 = GetBounus(currentDoc);
                    ReportDataSource dataSourcBounus = new ReportDataSource("Bonus", dt5);
                    e.DataSources.Add(dataSourcBounus);
                    DataTable dt6 = GetLoading(currentDoc);
                    ReportDataSource dataSourcLoadings = new ReportDataSource("Loading", dt6);
                    e.DataSources.Add(dataSourcLoadings);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns one row per rider on the latest posted endorsement of the policy (DOCUMENT_TYPE
        /// 'P'), ordered by the product's display order. Riders are kept when their decision is
        /// standard, sub-standard, or null, with null treated as 0. The basic plan is labelled with
        /// the sub-product description when the benefit map marks it 'B'.
        /// </summary>
        private DataTable GetPlan(DocumentHeaderModelILAS currentDoc)
        {
            try
            {
                StringBuilder SQL = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "
                                + DB.GetWhereFromParamWithAlias(currentDoc.GetWhereParamsWihoutEndorsement, "b")
                                + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                SQL.Append(" GROUP BY b.org_id, b.record_type) SELECT " + DBSyntax.NVL + "(sp.description, '-') PLAN,CASE WHEN SPBM.MAPPING_TYPE = 'B' THEN " + DBSyntax.NVL
                 + "(sp.description, '-') ELSE c.BENEFIT_DESC END PLAN_RIDER,");
                // FACE_VALUE depends on the calculation type. Type 2 uses the monthly amount, for
                // example 5000. Type 3 gives 0. Any other type, including null, uses the sum
                // assured.
                SQL.Append(" CASE WHEN " + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) = 2 THEN " + DBSyntax.NVL + "(r.MONTHLY_AMOUNT, 0) WHEN " + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) = 3 THEN 0 ");
                SQL.Append(" ELSE " + DBSyntax.NVL + "(R.SUM_ASSURED,0) END FACE_VALUE," + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0)  BASIC_CONTRIBUTION,");
                SQL.Append(" " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) ADDITIONAL_CONTRIBUTION," + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0) + " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) GROSS_CONTRIBUTION,");
                // EXP adds RIDER_TERM years to the commencement date. MMD adds POLICY_TERM years
                // and subtracts one day, so a 15-03 start with a 10-year term gives 14-03 ten
                // years later.
                SQL.Append(" r.RIDER_TERM,ITST.TOPUP_AMOUNT AS TopUpContribution,TO_CHAR (a.COMM_DATE,'dd-mm-yyyy') AS COMM_DATE,TO_CHAR (ADD_MONTHS (a.comm_date,r.RIDER_TERM * 12),'dd-mm-yyyy') AS EXP,TO_CHAR(ADD_MONTHS(a.comm_date,a.POLICY_TERM *12) -1, 'dd-mm-yyyy' ) AS MMD,d.CONTRIBUTION_INDEX,d.SUM_COVERED_INDEX,a.POLICY_TERM,B.STATUS_DESC UNDWT_STATUS,");
                SQL.Append(" X.DECISION_DESC TERMS_OF_ACCEPTANCE,r.PAYMENT_TERM," + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) CALCULATION_TYPE," + DBSyntax.NVL + "(r.MONTHLY_AMOUNT, 0) MONTHLY_AMOUNT,");
                SQL.Append(" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'Annually' WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly' WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly' WHEN a.PAYMENT_MODE = 'Q' THEN 'Quaterly' ELSE '-' END AS PAYMENT_MODE,");
                // LOADINGS lists a rider's loadings in one string, ordered RT, CTRY, OC, then
                // others. RT entries show the rating class description. The others show 'RE', 'OE'
                // or 'FE', then the loading value and '%o'. For example, a CTRY loading of 2 reads
                // "RE 2%o".
                SQL.Append(" (SELECT LISTAGG (RATING_CLASS_DESC,', ') WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC FROM (SELECT DISTINCT CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2");
                SQL.Append(" WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON,CASE LOADING_TYPE WHEN 'RT' THEN RATING_CLASS_DESC ELSE CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' ' || loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC");
                SQL.Append(" FROM TK_ILL_DOC_LOADING loading LEFT OUTER JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE) WHERE");
                SQL.Append(" (" + DocHeaderUtilityILAS.GetRelationWhere("loading", "a") + " and loading.BENEFIT_CODE = r.benefit_code ) )) LOADINGS FROM IL_DOC_HEADER_T a");
                SQL.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN TK_ILL_DOC_RIDERS r ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
                // Plan and index fields come from the illustration row whose DOC_REFERENCE_NO
                // equals the header's ILLUSTRATION_REF_NO.
                SQL.Append(" LEFT OUTER JOIN TK_ILLUSTRATIONHD_POS d ON a.ILLUSTRATION_REF_NO = d. DOC_REFERENCE_NO  LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.ORG_ID = d.ORG_ID AND sp.MAIN_PRODUCT_CODE = d.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = d.SUB_PRODUCT_CODE)");
                SQL.Append(" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID) LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T b");
                SQL.Append(" ON (b.ORG_ID = a.ORG_ID AND b.STATUS_CODE = a.undwt_status) LEFT OUTER JOIN IL_DECISION_SETUP_T X ON (X.ORG_ID = a.ORG_ID AND X.DECISION_CODE = r.DECISION_CODE  ) LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON");
                SQL.Append(" (r.ORG_ID = SPBM.ORG_ID AND r.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE AND r.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE AND r.BENEFIT_CODE = SPBM.BENEFIT_CODE)");
                SQL.Append(" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ITST ON (ITST.ORG_ID = a.ORG_ID AND ITST.BRANCH_ID = a.BRANCH_ID AND ITST.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ITST.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ITST.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ITST.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ITST.RECORD_TYPE = a.RECORD_TYPE AND ITST.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ITST.ISSUE_COUNT = a.ISSUE_COUNT AND ITST.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ITST.APPLICATION_ID = a.APPLICATION_ID AND ITST.DOCUMENT_NO = a.DOCUMENT_NO )");
                SQL.Append(" " + DB.GetWhereFromParamWithAlias(currentDoc.GetWhereParamsWihoutEndorsement, "a") + " AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + " (a.POSTING_TAG,'N') = 'Y' ");
                SQL.Append(" AND a.ENDORSEMENT_NO = ET.End_No and ((r.DECISION_CODE in (" + ProjectGlobalValues.UNDWT_DECISION_STANDARD.ToString() + "," + ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD.ToString() + ")) or (" + DBSyntax.NVL + "(r.DECISION_CODE,0)=0)) ORDER BY SPBM.DISPLAY_ORDER");

                DataTable dt = DB.ExecuteQuery(SQL.ToString(), currentDoc.GetWhereParamsWihoutEndorsement);
                // Marks all loaded rows as unchanged before the table is handed to the viewer.
                dt.AcceptChanges();
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the beneficiaries on the latest posted endorsement of the policy. Guardian name,
        /// CNIC and relation are filled only when IS_GUARDIAN is 'Y', otherwise null. Because of
        /// the left join, a policy without beneficiaries still yields one row, with null
        /// beneficiary columns.
        /// </summary>
        private DataTable GetBene(DocumentHeaderModelILAS currentDoc)
        {
            try
            {
                StringBuilder SQL = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "
                        + DB.GetWhereFromParamWithAlias(currentDoc.GetWhereParamsWihoutEndorsement, "b")
                        + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                SQL.Append(" GROUP BY b.org_id, b.record_type) SELECT a.ANF_OPTION,b.IS_GUARDIAN,a.CONVERTED_POLICY_NO,a.DOC_REFERENCE_NO,a.DOCUMENT_NO,nob4.DESCRIPTION GUARDIAN_RELATION_CODE,case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_CNIC_NO else null end as GUARDIAN_CNIC_NO,b.PERCENTAGE,b.AGE,b.BENEFICIARY_NAME,case when b.IS_GUARDIAN = 'Y' then nob3.DESCRIPTION else null end as GUARDIAN_RELATION,b.CNIC_NO AS CNIC_NO_,case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_NAME else null end as GUARDIAN_NAME FROM IL_DOC_HEADER_T a");
                SQL.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON");
                SQL.Append(" a.ORG_ID =b.ORG_ID AND a.BRANCH_ID =b.BRANCH_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE =b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE =b.DOCUMENT_TYPE ");
                SQL.Append(" AND a.DOCUMENT_NO =b.DOCUMENT_NO AND a.RECORD_TYPE =b.RECORD_TYPE AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  AND a.ISSUE_COUNT =b.ISSUE_COUNT AND a.ENDORSEMENT_NO =b.ENDORSEMENT_NO ");
                // Both subqueries read the 'RELATION' parameter setup. nob3 is matched on the
                // guardian's relation code and output as GUARDIAN_RELATION. nob4 is matched on the
                // beneficiary's own RELATION_CODE and output under the column name
                // GUARDIAN_RELATION_CODE.
                SQL.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                SQL.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + EscapeSql(currentDoc.OrgId.ToString()) + "')  nob3 ON (nob3.ORG_ID = b.org_id  AND nob3.ABBREVIATION = b.GUARDIAN_RELATION_CODE)");
                SQL.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                SQL.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + EscapeSql(currentDoc.OrgId.ToString()) + "')  nob4 ON (nob4.ORG_ID = b.org_id  AND nob4.ABBREVIATION = b.RELATION_CODE)");
                SQL.Append(" " + DB.GetWhereFromParamWithAlias(currentDoc.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");

                DataTable dt = DB.ExecuteQuery(SQL.ToString(), currentDoc.GetWhereParamsWihoutEndorsement);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Returns the sub-product's funds that have a nonzero share in the document's
        /// illustration. TOPUP_ALLOCATION comes from the product's fund setup, and FundDistribution
        /// comes from the illustration. The NVL filter in the where clause drops funds that have no
        /// illustration row.
        /// </summary>
        private DataTable GetFund(DocumentHeaderModelILAS currentDoc)
        {
            try
            {
                IllustrationHeaderDataModel Logger = IllustrationHeaderUtility.GetDocObj(currentDoc.IllustrationRefNoKey);

                // Lists every fund description for the sub-product, each wrapped in single quotes
                // and separated by commas, for example 'A','B'.
                StringBuilder SQL1 = new StringBuilder("select listagg(''''||f.FUND_DESC||'''',',')  WITHIN GROUP (ORDER BY f.FUND_DESC)  funds_list FROM GLAS_SUB_PRODUCT_FUND_T b LEFT OUTER JOIN FUND_SETUP_T f");
                SQL1.Append(" ON (f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) WHERE b.ORG_ID = '" + EscapeSql(currentDoc.OrgId.ToString()) + "' AND b.SUB_PRODUCT_CODE = '" + currentDoc.SubProductCode.ToString() + "'");
                SQL1.Append(" AND b.MAIN_PRODUCT_CODE = '" + currentDoc.MainProductCode.ToString() + "'");
                DataTable fundCode = DB.ExecuteQuery(SQL1.ToString());
                string ROPSecPFlag = "FN";
                // If this list query returns no row, the method throws "FUNDS Not Found".
                if (fundCode.Rows.Count > 0)
                {
                    ROPSecPFlag = fundCode.Rows[0][0].ToString();
                }
                else
                {
                    throw new Exception("FUNDS Not Found");
                }

                StringBuilder SQL2 = new StringBuilder("SELECT  b.FUND_SHARE TOPUP_ALLOCATION,f.FUND_DESC FundDesc,a.FUND_SHARE FundDistribution,f.OTHER_LANG_DESC  FROM GLAS_SUB_PRODUCT_FUND_T b LEFT OUTER JOIN TK_ILL_POS_FUNDS a ");
                // The illustration's where condition is folded into the join by replacing its
                // "where" with "and". This ties each fund share to this document's illustration.
                SQL2.Append(" ON (b.org_id = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE and a.fund_code=b.fund_code  " + Logger.GetWhereCondWithAlias("a").Replace("where", "and") + ")");
                SQL2.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) where " + DBSyntax.NVL + "(a.FUND_SHARE,0) <> 0 and  b.ORG_ID ='" + EscapeSql(currentDoc.OrgId.ToString()) + "' AND b.SUB_PRODUCT_CODE = '" + currentDoc.SubProductCode.ToString() + "'");
                SQL2.Append(" AND b.MAIN_PRODUCT_CODE = '" + currentDoc.MainProductCode.ToString() + "'");
                DataTable dt = DB.ExecuteQuery(SQL2.ToString());

                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the basic benefit's product rates pivoted into the columns IAC, WAKAFEE,
        /// AdminCharges and IMC. SUM merges duplicate rows of one rate type, and a rate type with
        /// no row leaves its column null.
        /// </summary>
        private DataTable GetMandatory(DocumentHeaderModelILAS currentDoc)
        {
            try
            {
                int Residence_Type = DocHeaderUtilityILAS.GetBasicBenefitCode(currentDoc).BENEFIT_CODE;

                StringBuilder SQL = new StringBuilder("SELECT * FROM ( SELECT RATE_TYPE_ID,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID = '" + EscapeSql(currentDoc.OrgId.ToString()) + "' AND SUB_PRODUCT_CODE = '" + currentDoc.SubProductCode.ToString() + "'");
                SQL.Append(" AND MAIN_PRODUCT_CODE = '" + currentDoc.MainProductCode.ToString() + "' AND BENEFIT_CODE = " + Residence_Type.ToString() + " AND RATE_TYPE_ID IN ( " + ProjectGlobalValues.RATE_TYPE_IMC_PIF.ToString() + ",");
                SQL.Append("  " + ProjectGlobalValues.RATE_TYPE_ADMIN_INDEXATION.ToString() + "," + ProjectGlobalValues.RATE_TYPE_YEAR_WISE_ALLOTMENT_WAKALA.ToString() + "," + ProjectGlobalValues.RATE_TYPE_POLICY_FEE_ADMIN.ToString());
                SQL.Append(" )) Pivot( sum(RATE) FOR RATE_TYPE_ID IN (" + ProjectGlobalValues.RATE_TYPE_ADMIN_INDEXATION.ToString() + " IAC," + ProjectGlobalValues.RATE_TYPE_YEAR_WISE_ALLOTMENT_WAKALA.ToString() + " WAKAFEE,");
                SQL.Append(" " + ProjectGlobalValues.RATE_TYPE_POLICY_FEE_ADMIN.ToString() + " AdminCharges," + ProjectGlobalValues.RATE_TYPE_IMC_PIF.ToString() + " IMC))");

                DataTable dt = DB.ExecuteQuery(SQL.ToString());
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the basic benefit's bonus allocation rates for the sub-product, one row per
        /// POLICY_TERM (output as YEAR) with its rate and minimum residual value. The join to the
        /// sub-product setup requires that setup row to exist.
        /// </summary>
        private DataTable GetBounus(DocumentHeaderModelILAS currentDoc)
        {
            try
            {
                int Residence_Type = DocHeaderUtilityILAS.GetBasicBenefitCode(currentDoc).BENEFIT_CODE;

                StringBuilder SQL = new StringBuilder("SELECT POLICY_TERM as YEAR,RATE,MIN_RESIDUAL_VALUE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
                SQL.Append(" WHERE a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION.ToString() + " AND a.BENEFIT_CODE =" + Residence_Type.ToString() + " ");
                SQL.Append(" AND a.SUB_PRODUCT_CODE ='" + currentDoc.SubProductCode.ToString() + "' AND a.MAIN_PRODUCT_CODE ='" + currentDoc.MainProductCode.ToString() + "' AND a.org_id='" + EscapeSql(currentDoc.OrgId.ToString()) + "' ");
                SQL.Append(" AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");

                DataTable dt = DB.ExecuteQuery(SQL.ToString());
                // Marks the loaded rows as unchanged before the table goes to the viewer.
                dt.AcceptChanges();
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the loadings on the latest posted endorsement of the policy. LOADING_DESC maps
        /// RT, CTRY, OC and AL to readable labels and gives null for any other type. Because of the
        /// left join, a policy without loadings still yields one row, with null loading columns.
        /// </summary>
        private DataTable GetLoading(DocumentHeaderModelILAS currentDoc)
        {
            try
            {
                StringBuilder SQL = new StringBuilder("");
                SQL.Append(" WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b  " + DB.GetWhereFromParamWithAlias(currentDoc.GetWhereParamsWihoutEndorsement, "b ") + " AND  " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y' GROUP BY b.org_id, b.record_type)");
                SQL.Append(" SELECT load.*, CASE  WHEN load.LOADING_TYPE = 'RT' THEN 'Extra Mortality'  WHEN load.LOADING_TYPE = 'CTRY' THEN 'Residential Class'  WHEN load.LOADING_TYPE = 'OC' THEN 'Occupational Class'  WHEN load.LOADING_TYPE = 'AL' THEN 'Additional Loading' END AS LOADING_DESC, load.LOADING_TYPE, load.LOADING_CONTRIBUTION");
                SQL.Append(" FROM IL_DOC_HEADER_T a");
                SQL.Append(" LEFT OUTER JOIN TK_ILL_DOC_LOADING load ON (load.ORG_ID = a.ORG_ID AND load.BRANCH_ID = a.BRANCH_ID AND load.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND load.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND load.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND load.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND load.RECORD_TYPE = a.RECORD_TYPE AND load.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND load.ISSUE_COUNT = a.ISSUE_COUNT AND load.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND load.APPLICATION_ID = a.APPLICATION_ID AND load.DOCUMENT_NO = a.DOCUMENT_NO )");
                SQL.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID  AND ET.RECORD_TYPE = a.RECORD_TYPE  AND ET.End_No = a.ENDORSEMENT_NO)");
                SQL.Append(" " + DB.GetWhereFromParamWithAlias(currentDoc.GetWhereParamsWihoutEndorsement, "a") + " AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + " (a.POSTING_TAG,'N') = 'Y' ");
                DataTable dt = DB.ExecuteQuery(SQL.ToString(), currentDoc.GetWhereParamsWihoutEndorsement);
                dt.AcceptChanges();
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal. For example,
        /// O'Neil becomes O''Neil. A null input is returned as null, and string concatenation then
        /// adds nothing between the quotes.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
