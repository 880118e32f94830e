/*
 * Builds the underwriting checklist report for one takaful document on the first load of the page.
 * It first resolves the document header from the request and database. The filled header model
 * then supplies the where-parameters, org id, client code and payer code that every later query
 * reuses. A probe for existing checklist answers decides how the three question queries are
 * shaped. Each query result is wrapped as a named report data source, and these go with a few
 * scalar parameters to the ReportViewer. The header lookup must succeed before anything else runs,
 * because an empty result stops the page with an exception.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.CheckList
{
    public partial class CheckList : System.Web.UI.Page
    {
        /// <summary>
        /// Doubles every single quote so the value can be pasted between single quotes in SQL text;
        /// for example a'b becomes a''b, which the database reads back as a'b. A null input returns
        /// null, and the caller then concatenates it as an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs the whole report build once, on the initial GET. All queries run in sequence
        /// against the same header filter, so the order only matters where a later step reads a
        /// value set earlier, such as PayerCode or the answer probe.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip every query and parameter below, so the report is assembled only on
            // the first request for the page.
            if (!this.Page.IsPostBack)
            {

                List<ReportDataSource> _dataSetsList = new List<ReportDataSource>();

                RdlcReportModel rdlcDataModel = new RdlcReportModel();

                // The header model built from the request carries the filter values
                // (GetWhereParams) that are handed to nearly every query below. ClientCode is then
                // taken from the posted form rather than from that model.
                DocumentHeaderModelILAS documentHeaderModelILAS = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                documentHeaderModelILAS.ClientCode = Request.Form["ClientCode"];
                // Read now and passed untouched as the Comments report parameter; if the form has
                // no such field the parameter receives null.
                string customerComments = Request.Form["CUSTOMER_PROFILE_COMMENTS"];

                IllustrationHeaderDataModel illustrationHeaderDataModel = null;

                // Loads the header row for the document identified by the request, using the same
                // parameter set that the later queries bind.
                StringBuilder docQueryCL = DocHeaderUtilityILAS.GetDocQuery(documentHeaderModelILAS);
                System.Data.DataTable dt = DB.ExecuteQuery(docQueryCL.ToString(), documentHeaderModelILAS.GetWhereParams);

                string paramType = "CL";
                String nobType = "PY";
                // Only the first matching row is used to fill the header; extra rows are ignored.
                if (dt.Rows.Count > 0)
                {
                    System.Data.DataRow dr = dt.Rows[0];
                    documentHeaderModelILAS = DocHeaderUtilityILAS.FillHeader(dr, documentHeaderModelILAS);
                    // The payer code drives the source-of-income query further down, which joins
                    // family, personal and professional info on it.
                    documentHeaderModelILAS.PayerCode = DocHeaderUtilityILAS.GetPayerCode(documentHeaderModelILAS);
                    illustrationHeaderDataModel = documentHeaderModelILAS.GetIllustration();
                    // When the document has no separate payer, the client is treated as the payer.
                    // For example, an empty PayerCode with ClientCode X makes the later joins look
                    // up X's records, and nobType switches from PY to CL.
                    if (String.IsNullOrEmpty(documentHeaderModelILAS.PayerCode))
                    {
                        nobType = "CL";
                        documentHeaderModelILAS.PayerCode = documentHeaderModelILAS.ClientCode;
                    }
                }
                else
                {
                    // Without a header row there are no filter values to build the report from, so
                    // the page stops here instead of rendering an empty report.
                    throw new Exception("Document Not Found");
                }

                UnderwritingEntryService underwritingEntryService = new UnderwritingEntryService();
                // The three metrics taken from the customer profile are not queried again; they
                // reach the report only as the TSAR, APAI and BMI string parameters set at the
                // end.
                CustomerProfileDataModel customerProfileDataModel = underwritingEntryService.GetCustomerProfiles(documentHeaderModelILAS);
                double TSAR = customerProfileDataModel.TSAR;
                double APAI = customerProfileDataModel.AP_AI;
                double BMI = customerProfileDataModel.BMI;

                ////////////////////////Get answers count from checklist///////////////////////////////////////
                string SQLQuery1 = @"SELECT DISTINCT ans.CHECKLIST_KEY FROM IL_DOC_HEADER_T h 
                INNER JOIN CHECKLIST_ANSWERS_T ans ON (ans.ORG_ID = h.ORG_ID AND ans.CHECKLIST_KEY = h.ORG_ID||','|| h.BRANCH_ID||','|| h.MAIN_PRODUCT_CODE||','|| h.SUB_PRODUCT_CODE
		        ||','|| h.TAKAFUL_TYPE ||','|| h.DOCUMENT_TYPE||','|| h.DOCUMENT_NO ||','|| h.RECORD_TYPE ||','||
		        h.DOCUMENT_YEAR||','|| h.ISSUE_COUNT ||','|| h.ENDORSEMENT_NO ||','|| h.APPLICATION_ID)	 
                " + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "h");

                // Probes whether this document has any checklist answers. The key is the header's
                // twelve identifying columns joined with commas in a fixed order (org, branch,
                // main product, sub product, takaful type, document type, document no, record
                // type, year, issue count, endorsement, application). The number of keys found
                // decides the shape of all three question queries below.
                DataTable ChecklistAnswersCount = DB.ExecuteQuery(SQLQuery1, documentHeaderModelILAS.GetWhereParams);
                //////////////////////////////////////////////////////MAIN QUERY///////////////////////////////////////////////////////////////////////////////

                string mainQuery = @"SELECT DISTINCT
                RPQ.QUESTION_ID,
                RPQ.QUESTION_DESC,
                RPQ.RISK_PROFILE_FACTOR_ID,
                RPF.FACTOR_DESC,
				RPQ.MAXIMUM_SCORE,
				RPQ.VALUESET_ID,
				VALUESET_DESC,
				RPQ.ACTIVE,
				RPQ.QUESTION_TYPE,
				RPQ.REMARKS_ON,
				RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR,
				RPQ.DISPLAY_ORDER ";

                // With answers present, answer codes are shown as text: ANSWER 300 becomes Yes,
                // 301 becomes No, and any other value or a missing answer becomes a dash.
                if (ChecklistAnswersCount.Rows.Count > 0)
                {
                    mainQuery += @",CASE WHEN  ans.ANSWER = 300 THEN 'Yes' WHEN ans.ANSWER = 301 THEN 'No' ELSE '-' END AS ans,
	                ans.REMARKS";
                }
                else
                {
                    // Without answers the query still returns the ans and Remarks columns, as
                    // constants, so the report sees the same column names either way. The answer
                    // table is still joined, but none of its columns are selected, so DISTINCT
                    // folds the duplicate rows that join produces.
                    mainQuery += " ,'' ans, '-' Remarks";
                }
                // The question setup, risk factor and header tables are joined with comma syntax,
                // so their link conditions live in the WHERE clause. The fixed conditions appended
                // after the header filter begin with AND, so that filter fragment has to open the
                // WHERE clause.
                mainQuery += @" FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ 
                left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID)
                LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON (ans.QUESTION_ID = RPQ.QUESTION_ID),
                PF_RISK_PROFILE_FACTOR_T RPF,IL_DOC_HEADER_T h 
                 " + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "h") + @"                 
		        
                AND RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and RPF.active='Y' 
                and RPQ.QUESTION_TYPE='UNDWT_CHECKLIST' AND RISK_PROFILE_FACTOR_ID =5 ";

                // This condition sits in the WHERE clause, so once answers exist only questions
                // that have an answer row under this document's key are returned. Answers recorded
                // for other documents on the same question are excluded.
                if (ChecklistAnswersCount.Rows.Count > 0)
                {
                    mainQuery += @" AND ans.CHECKLIST_KEY = h.ORG_ID||','|| h.BRANCH_ID||','|| h.MAIN_PRODUCT_CODE||','|| h.SUB_PRODUCT_CODE
                || ',' || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||
                h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID ";
                }

                mainQuery += " order by QUESTION_ID ASC ";

                // The header filter values are bound here as parameters; the key expression and
                // the factor id are part of the SQL text.
                DataTable dt1 = DB.ExecuteQuery(mainQuery, documentHeaderModelILAS.GetWhereParams);

                // Each data source name given here must match a dataset name in the RDLC file, or
                // the report will not find the table.
                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(dt1, "RiskProfile"));
                ///////////////////////////////////////////////// RISK PROFILE CHECK LIST 2 /////////////////////////////////////////////////////////////
                string mainQuery2 = @"SELECT DISTINCT
                            h.RISK_PROFILE_COMMENTS,
                            RPQ.QUESTION_ID,
                            RPQ.QUESTION_DESC,
                            RPQ.RISK_PROFILE_FACTOR_ID,
                            RPF.FACTOR_DESC,
                RPQ.MAXIMUM_SCORE,
                RPQ.VALUESET_ID,
                VALUESET_DESC,
                RPQ.ACTIVE,
                RPQ.QUESTION_TYPE,
                RPQ.REMARKS_ON,
                RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR,
                RPQ.DISPLAY_ORDER ";
                // Same construction as the first question query, with two differences: the factor
                // id is 6 instead of 5, and the header's RISK_PROFILE_COMMENTS column is also
                // selected. As a result every returned question row repeats that comment.
                if (ChecklistAnswersCount.Rows.Count > 0)
                {
                    mainQuery2 += @",CASE WHEN  ans.ANSWER = 300 THEN 'Yes' WHEN ans.ANSWER = 301 THEN 'No' ELSE '-' END AS ans,
                             ans.REMARKS";
                }
                else
                {
                    mainQuery2 += " ,'' ans, '-' Remarks";
                }
                mainQuery2 += @" FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ 
                            left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID)
                            LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON (ans.QUESTION_ID = RPQ.QUESTION_ID),
                            PF_RISK_PROFILE_FACTOR_T RPF,IL_DOC_HEADER_T h 
                             " + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "h") + @"                 
                            AND RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and RPF.active='Y' 
                            and RPQ.QUESTION_TYPE='UNDWT_CHECKLIST' AND RISK_PROFILE_FACTOR_ID =6 ";

                if (ChecklistAnswersCount.Rows.Count > 0)
                {
                    mainQuery2 += @" AND ans.CHECKLIST_KEY = h.ORG_ID||','|| h.BRANCH_ID||','|| h.MAIN_PRODUCT_CODE||','|| h.SUB_PRODUCT_CODE
                            || ',' || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||
                            h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID ";
                }
                mainQuery2 += " order by QUESTION_ID ASC ";

                DataTable dt2 = DB.ExecuteQuery(mainQuery2, documentHeaderModelILAS.GetWhereParams);

                // The factor-6 questions are exposed to the report as CheckList1, not under a
                // factor-related name.
                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(dt2, "CheckList1"));
                ////////////////////// FROM UW_Notes
                string mainQueryUWNotes = @"
                                        SELECT
	                                        DISTINCT       
	                                        RPQ.COMMENTS RISK_PROFILE_COMMENTS
                                        FROM
	                                        IL_DOC_UW_COMMENTS_T RPQ LEFT OUTER JOIN  
	                                        IL_DOC_HEADER_T h
	                                        ON h.ORG_ID = rpq.ORG_ID  
	                                        AND h.BRANCH_ID = RPQ .BRANCH_ID 
	                                        AND h.MAIN_PRODUCT_CODE = rpq.MAIN_PRODUCT_CODE 
	                                        AND h.SUB_PRODUCT_CODE = RPQ.SUB_PRODUCT_CODE  
	                                        AND h.TAKAFUL_TYPE = rpq.TAKAFUL_TYPE 
	                                        AND h.DOCUMENT_TYPE = RPQ.DOCUMENT_TYPE 
	                                        AND h.DOCUMENT_NO = rpq.DOCUMENT_NO 
	                                        AND h.RECORD_TYPE = rpq.RECORD_TYPE 
	                                        AND h.DOCUMENT_YEAR = rpq.DOCUMENT_YEAR 
	                                        AND h.ISSUE_COUNT = rpq.ISSUE_COUNT 
	                                        AND h.ENDORSEMENT_NO = rpq.ENDORSEMENT_NO 
	                                        AND h.APPLICATION_ID = rpq.APPLICATION_ID
" + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "h") + @"
                                            ";
                // Returns the distinct underwriting comment texts for the document. The comments
                // are the driving side of the outer join, but the header filter in the WHERE
                // clause keeps only comments whose header matches, so comments with no matching
                // header drop out.
                DataTable UWNotes = DB.ExecuteQuery(mainQueryUWNotes, documentHeaderModelILAS.GetWhereParams);
                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(UWNotes, "UWNotes"));

                ///////////////////////////////////////////////// RISK PROFILE CHECK LIST 3 /////////////////////////////////////////////////////////////
                string mainQuery3 = @"SELECT DISTINCT
                RPQ.QUESTION_ID,
                RPQ.QUESTION_DESC,
                RPQ.RISK_PROFILE_FACTOR_ID,
                RPF.FACTOR_DESC,
				RPQ.MAXIMUM_SCORE,
				RPQ.VALUESET_ID,
				VALUESET_DESC,
				RPQ.ACTIVE,
				RPQ.QUESTION_TYPE,
				RPQ.REMARKS_ON,
				RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR,
				RPQ.DISPLAY_ORDER ";

                // Third checklist section, built exactly like the first but restricted to factor
                // id 7. It is published as CheckList2.
                if (ChecklistAnswersCount.Rows.Count > 0)
                {
                    mainQuery3 += @",CASE WHEN  ans.ANSWER = 300 THEN 'Yes' WHEN ans.ANSWER = 301 THEN 'No' ELSE '-' END AS ans,
	                ans.REMARKS";
                }
                else
                {
                    mainQuery3 += " ,'' ans, '-' Remarks";
                }
                mainQuery3 += @" FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ 
                left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID)
                LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON (ans.QUESTION_ID = RPQ.QUESTION_ID),
                PF_RISK_PROFILE_FACTOR_T RPF,IL_DOC_HEADER_T h 
                 " + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "h") + @"                 
                AND RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and RPF.active='Y' 
                and RPQ.QUESTION_TYPE='UNDWT_CHECKLIST' AND RISK_PROFILE_FACTOR_ID =7 ";

                if (ChecklistAnswersCount.Rows.Count > 0)
                {
                    mainQuery3 += @" AND ans.CHECKLIST_KEY = h.ORG_ID||','|| h.BRANCH_ID||','|| h.MAIN_PRODUCT_CODE||','|| h.SUB_PRODUCT_CODE
                || ',' || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||
                h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID ";
                }
                mainQuery3 += " order by QUESTION_ID ASC ";

                DataTable dt3 = DB.ExecuteQuery(mainQuery3, documentHeaderModelILAS.GetWhereParams);

                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(dt3, "CheckList2"));

                ///*****************BENEFITs***************************/

                string CASSES = @"SELECT LISTAGG(SHORT_NAME, ', ') WITHIN GROUP (ORDER BY c.BENEFIT_CODE ASC) AS BEN_TYPE
                FROM IL_DOC_HEADER_T a
	            INNER JOIN TK_ILL_DOC_RIDERS r  ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + @")
                INNER JOIN GLAS_BENEFIT_SETUP_T c ON
	            (c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID)
	            " + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "a")
                    + @" and c.BENEFIT_CODE <> 4 and ((r.DECISION_CODE in (" +
                        ProjectGlobalValues.UNDWT_DECISION_STANDARD.ToString() + "," +
                        ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD.ToString() + ")) or (" + DBSyntax.NVL + "(r.DECISION_CODE,0)=0)) ";

                // Produces a single row with one comma-separated string of rider short names
                // ordered by benefit code; for example, riders with codes 2 and 1 named B and A
                // give "A, B". Riders are kept when their decision code is the standard or
                // sub-standard value, or when it is null or 0 (NVL maps null to 0). Benefit code 4
                // is always left out.
                DataTable CAS = DB.ExecuteQuery(CASSES, documentHeaderModelILAS.GetWhereParams);
                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(CAS, "TakafulBenefits"));


                //////////////// Customer Details

                string CustDet = @"SELECT DISTINCT 
                TO_CHAR(a.LAST_UPDATE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') ApprovedDate,
                a.PROPOSAL_APPROVED_BY,
                CASE WHEN a.RISK_PROFILE = 'H' THEN 'High' WHEN a.RISK_PROFILE = 'MH' THEN 'Medium High' WHEN a.RISK_PROFILE = 'S' THEN 'Standard' WHEN a.RISK_PROFILE = 'ML' THEN 'Medium Low' WHEN a.RISK_PROFILE = 'L' THEN 'Low' ELSE '-' END RISK_PROFILE,
				nob3.description CONTRIBUTION_TYPE,
                TO_CHAR(c.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') CNICEXPIRYDATE,
				TO_CHAR(c.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') CNICISSUEDATE,
				c.CNIC_NO,				
				a.DOC_REFERENCE_NO DocRefNo,
				c.FIRST_NAME || ' ' || c.middle_name || ' ' || c.LAST_NAME CustomerName,
				c.MOTHER_NAME,
				c.FATHER_NAME,
                a.age1 CoveredAge,
                e.occupation_desc,
                pro.DAILY_DUTIES,
                sp.DESCRIPTION BasicPlan,
                a.sum_covered BasicSumCovered,
                " + DBSyntax.NVL + @"(r.CONTRIBUTION_MODAL, 0) + " + DBSyntax.NVL + @"(r.LOADING_CONTRIBUTION_MODAL, 0)  contribution,
                CASE WHEN a.payment_mode = 'M' THEN 'Monthly' WHEN a.payment_mode = 'H' THEN 'Half Yearly' WHEN a.payment_mode = 'A' THEN 'Annually' WHEN a.payment_mode = 'Q' THEN 'Quarterly' ELSE '-' END PAYMENT_MODE,
                listagg(ben.BENEFICIARY_NAME,',') within group(order by ben.BENEFICIARY_NAME) as BENEFICIARY_NAME
                FROM IL_DOC_HEADER_T A
                LEFT JOIN TK_ILLUSTRATIONHD_POS B ON A.BASE_DOC_NO=B.DOC_REFERENCE_NO
                LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (a.ORG_ID=c.ORG_ID and a.BRANCH_ID=c.BRANCH_ID and a.MAIN_PRODUCT_CODE=c.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=c.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE=c.TAKAFUL_TYPE and a.DOCUMENT_TYPE=c.DOCUMENT_TYPE and a.RECORD_TYPE=c.RECORD_TYPE and a.DOCUMENT_YEAR=c.DOCUMENT_YEAR and a.ISSUE_COUNT=c.ISSUE_COUNT and a.ENDORSEMENT_NO=c.ENDORSEMENT_NO and a.APPLICATION_ID=c.APPLICATION_ID and a.DOCUMENT_NO=c.DOCUMENT_NO AND A.CLIENT_CODE=C.CLIENT_CODE)
                LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T pro ON (a.ORG_ID=pro.ORG_ID and a.BRANCH_ID=pro.BRANCH_ID and a.MAIN_PRODUCT_CODE=pro.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=pro.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE=pro.TAKAFUL_TYPE and a.DOCUMENT_TYPE=pro.DOCUMENT_TYPE and a.RECORD_TYPE=pro.RECORD_TYPE and a.DOCUMENT_YEAR=pro.DOCUMENT_YEAR and a.ISSUE_COUNT=pro.ISSUE_COUNT and a.ENDORSEMENT_NO=pro.ENDORSEMENT_NO and a.APPLICATION_ID=pro.APPLICATION_ID and a.DOCUMENT_NO=pro.DOCUMENT_NO AND A.CLIENT_CODE=pro.CLIENT_CODE)
                LEFT JOIN IL_DOC_BENEFICIARY_T ben ON (a.ORG_ID=ben.ORG_ID and a.BRANCH_ID=ben.BRANCH_ID and a.MAIN_PRODUCT_CODE=ben.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=ben.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE=ben.TAKAFUL_TYPE and a.DOCUMENT_TYPE=ben.DOCUMENT_TYPE and a.RECORD_TYPE=ben.RECORD_TYPE and a.DOCUMENT_YEAR=ben.DOCUMENT_YEAR and a.ISSUE_COUNT=ben.ISSUE_COUNT and a.ENDORSEMENT_NO=ben.ENDORSEMENT_NO and a.APPLICATION_ID=ben.APPLICATION_ID and a.DOCUMENT_NO=ben.DOCUMENT_NO )
                LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (a.ORG_ID=sp.ORG_ID and a.MAIN_PRODUCT_CODE=sp.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=sp.SUB_PRODUCT_CODE )
                LEFT JOIN GLAS_OCCUPATION_SETUP_T E ON (e.org_id = a.org_id AND e.occupation_code = pro.occupation)
                LEFT JOIN TK_ILL_DOC_RIDERS r ON (a.ORG_ID=r.ORG_ID and a.MAIN_PRODUCT_CODE=r.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=r.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE=r.TAKAFUL_TYPE and a.DOCUMENT_TYPE=r.DOCUMENT_TYPE and a.RECORD_TYPE=r.RECORD_TYPE and a.DOCUMENT_YEAR=r.DOCUMENT_YEAR and a.ISSUE_COUNT=r.ISSUE_COUNT and a.ENDORSEMENT_NO=r.ENDORSEMENT_NO and a.APPLICATION_ID=r.APPLICATION_ID and a.DOCUMENT_NO=r.DOCUMENT_NO)
                LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='CONTRIBUTION TYPE IL'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' and e.Org_id='" + documentHeaderModelILAS.OrgId.ToString() + @"') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + @"' AND nob3.ABBREVIATION = a.CONTRIBUTION_TYPE)
                 " + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "a") +
                 @" group by TO_CHAR(a.LAST_UPDATE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"'), a.PROPOSAL_APPROVED_BY, CASE WHEN a.RISK_PROFILE = 'H' THEN 'High' WHEN a.RISK_PROFILE = 'MH' THEN 'Medium High' WHEN a.RISK_PROFILE = 'S' THEN 'Standard' WHEN a.RISK_PROFILE = 'ML' THEN 'Medium Low' WHEN a.RISK_PROFILE = 'L' THEN 'Low' ELSE '-' END, nob3.description, TO_CHAR(c.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"'), TO_CHAR(c.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"'), c.CNIC_NO, a.DOC_REFERENCE_NO, c.FIRST_NAME || ' ' || c.middle_name || ' ' || c.LAST_NAME, c.MOTHER_NAME, c.FATHER_NAME, a.age1, e.occupation_desc, pro.DAILY_DUTIES, sp.DESCRIPTION, a.sum_covered, a.basic_contribution, CASE WHEN a.payment_mode = 'M' THEN 'Monthly' WHEN a.payment_mode = 'H' THEN 'Half Yearly' WHEN a.payment_mode = 'A' THEN 'Annually' WHEN a.payment_mode = 'Q' THEN 'Quarterly' ELSE '-' END, " + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0) + " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) ";
                // Customer block. LISTAGG over beneficiary names forces the GROUP BY, which
                // repeats every non-aggregate select expression, so a column added or changed in
                // the select list must also be changed in the grouping. Contribution is NVL(modal,
                // 0) + NVL(loading, 0); for example 1000 with no loading gives 1000. Because
                // riders are joined without aggregation, a document with riders of different
                // contribution sums yields one Customer row per distinct sum. Payment mode codes
                // M, H, A and Q map to text, and anything else becomes a dash.
                DataTable CUST = DB.ExecuteQuery(CustDet, documentHeaderModelILAS.GetWhereParams);
                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(CUST, "Customer"));

                //GET all records

                string existingRecords = @"SELECT DISTINCT
                d.DECISION_DESC RATING,
                " + DBSyntax.NVL + @"(sp.description, '-') PLAN,
                b.description DocType,
                a.DOC_REFERENCE_NO,
                to_char(ISSUE_DATE, '" + DateFormats.DD_MM_YYYY + @"') EFFECTIVE_DATE ,
                a.SUM_COVERED SUM_COVERED,
                " + DBSyntax.NVL + @"(a.TOPUP_AMOUNT, 0) TOPUP,
                c.STATUS_DESC,
                to_char(COMM_DATE, '" + DateFormats.DD_MM_YYYY + @"') DUE_DATE,
                 " + DBSyntax.NVL + @"(r.contribution,0) +  " + DBSyntax.NVL + @"(r.LOADING_CONTRIBUTION,0) TOTAL_LOADING_CONTRIBUTION
	            FROM IL_DOC_HEADER_T A
                LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T SP ON (SP.ORG_ID = A.ORG_ID AND SP.MAIN_PRODUCT_CODE = A.MAIN_PRODUCT_CODE AND SP.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE)
                LEFT JOIN GLAS_CLIENT_SETUP_T f ON a.ORG_ID = f.ORG_ID AND a.CLIENT_CODE = f.CLIENT_CODE
				LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T c ON (a.ORG_ID = c.ORG_ID AND a.UNDWT_STATUS = c.STATUS_CODE)
				LEFT JOIN TK_ILL_DOC_RIDERS r ON (a.ORG_ID=r.ORG_ID and a.MAIN_PRODUCT_CODE=r.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=r.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE=r.TAKAFUL_TYPE and a.DOCUMENT_TYPE=r.DOCUMENT_TYPE and a.RECORD_TYPE=r.RECORD_TYPE and a.DOCUMENT_YEAR=r.DOCUMENT_YEAR and a.ISSUE_COUNT=r.ISSUE_COUNT and a.ENDORSEMENT_NO=r.ENDORSEMENT_NO and a.APPLICATION_ID=r.APPLICATION_ID and a.DOCUMENT_NO=r.DOCUMENT_NO)
                LEFT OUTER JOIN IL_DECISION_SETUP_T d ON (d.ORG_ID = a.org_id AND d.DECISION_CODE = a.UNDWT_DECISION), DOCUMENT_TYPE_SETUP_T b
				WHERE " + DBSyntax.NVL + @"(REVISED_TAG, 'N') = 'N' AND a.ORG_ID = b.ORG_ID AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND ((a.DOCUMENT_TYPE = 'P') OR (a.DOCUMENT_TYPE = 'Q' AND " + DBSyntax.NVL + @"(a.CONVERT_TAG, 'N')= 'N'))
				AND a.ORG_ID = '" + documentHeaderModelILAS.OrgId.ToString() + "' AND a.CLIENT_CODE = '" + EscapeSqlLiteral(documentHeaderModelILAS.ClientCode) + @"' ";
                // Unlike the other queries, this one does not use the document filter. It lists
                // every document of the same client in the org: policies (type P) and quotations
                // (type Q) not yet converted, both excluding revised ones. Its values are inlined
                // into the text, so it runs without bound parameters, and the rider join can
                // repeat a document once per distinct rider total.
                DataTable ER = DB.ExecuteQuery(existingRecords);
                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(ER, "ExistingRecords"));

                //COMMENTS
                string totalinf = @"SELECT
	                                        IDHT.CUSTOMER_PROFILE_COMMENTS AS CP_COMMENTS,
	                                        IDUC.COMMENTS,
	                                        IDUC.CREATED_BY AS USER_NAME,
	                                        TO_CHAR(IDUC.CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') AS CREATION_DATE,
	                                        TO_CHAR(IDUC.CREATION_DATE, 'HH24:MI:SS') AS CREATION_TIME
                                        FROM
	                                        IL_DOC_HEADER_T  IDHT
                                        LEFT JOIN
	                                        IL_DOC_UW_COMMENTS_T IDUC ON
	                                        (IDHT.ORG_ID = IDUC.ORG_ID
	                                        AND IDHT.BRANCH_ID = IDUC.BRANCH_ID
	                                        AND IDHT.MAIN_PRODUCT_CODE = IDUC.MAIN_PRODUCT_CODE
	                                        AND IDHT.SUB_PRODUCT_CODE = IDUC.SUB_PRODUCT_CODE
	                                        AND IDHT.TAKAFUL_TYPE = IDUC.TAKAFUL_TYPE
	                                        AND IDHT.DOCUMENT_TYPE = IDUC.DOCUMENT_TYPE
	                                        AND IDHT.DOCUMENT_NO = IDUC.DOCUMENT_NO
	                                        AND IDHT.RECORD_TYPE = IDUC.RECORD_TYPE
	                                        AND IDHT.DOCUMENT_YEAR = IDUC.DOCUMENT_YEAR
	                                        AND IDHT.ISSUE_COUNT = IDUC.ISSUE_COUNT
	                                        AND IDHT.ENDORSEMENT_NO = IDUC.ENDORSEMENT_NO
	                                        AND IDHT.APPLICATION_ID = IDUC.APPLICATION_ID)
                 " + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "IDHT");


                // The header is the driving side here, so a document with no underwriting comments
                // still gives one row carrying the customer profile comment, with null comment
                // fields.
                DataTable tot = DB.ExecuteQuery(totalinf, documentHeaderModelILAS.GetWhereParams);
                if (tot.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow drall in tot.Rows)
                    {
                        // A null comment from the outer join arrives as DBNull and its ToString
                        // gives an empty string, so such rows stay empty.
                        string input = drall["COMMENTS"].ToString();
                        // Decoding runs before tag stripping so that encoded markup also gets
                        // removed. For example, &lt;b&gt;Note&lt;/b&gt; decodes to <b>Note</b>,
                        // and the regex then leaves Note. A double-encoded &amp;nbsp; turns into
                        // &nbsp; here and is dropped by the pattern.
                        input = System.Web.HttpUtility.HtmlDecode(input);
                        // The cleaned text is written back into the same DataTable row, so the
                        // report receives plain text in the COMMENTS column.
                        drall["COMMENTS"] = System.Text.RegularExpressions.Regex.Replace(input, "<[^>]+>|&nbsp;", "").Trim();
                    }
                }
                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(tot, "COMMENTS"));

                // Selecting from dual returns exactly one row, so the TotalInForce dataset always
                // has a single row whatever the document is.
                string TotalINF = "select * from dual ";

                DataTable TIF = DB.ExecuteQuery(TotalINF);
                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(TIF, "TotalInForce"));

                string cbcsta = @"SELECT status_desc CBCStatus
                FROM TK_ILL_DOC_CBC_T a
                LEFT OUTER JOIN IL_CBC_STATUS_SETUP_T s ON (s.ORG_ID = a.ORG_ID AND s.STATUS_ID = a.CBC_STATUS_CODE)
                 " + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "a")
                 + @" AND a.REMINDER_DATE = (SELECT MAX(REMINDER_DATE) FROM TK_ILL_DOC_CBC_T  " +
                 documentHeaderModelILAS.GetWhereCond + ") ";


                // Keeps only the CBC rows whose reminder date equals the latest one found by the
                // subquery, so the report sees the most recent status. Several rows sharing that
                // date all come back, and no CBC rows gives an empty dataset.
                DataTable CBCSTATUS = DB.ExecuteQuery(cbcsta, documentHeaderModelILAS.GetWhereParams);

                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(CBCSTATUS, "CBCStatus"));


                string Soi = @"SELECT
	                                E.OCCUPATION_DESC,
                                    D.DESIGNATION,
	                                D.LENGTH_OF_SERVICE AS LENGTH_OF_SERVICE,
	                                D.RETIREMENT_AGE AS RETIREMENT_AGE,
	                                LISTAGG(nob3.description,',') WITHIN GROUP (ORDER BY nob3.description) AS SourceOfIncome,
	                                D.ANNUAL_SALARY AS ANNUAL_SALARY,
                                    D.EMPLOYER_DETAIL AS BUSINESS,
	                                CASE
		                                WHEN d.TYPE_OF_EMPLOYMENT = 1 THEN '-'
		                                ELSE emp_type.EMPLOYMENT_TYPE
	                                END AS BUSSINESS_TYPE
	                                
                                FROM
	                                IL_DOC_HEADER_T A
                                LEFT JOIN IL_DOC_CLIENT_FAM_HIST_T B ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.client_code = '" + EscapeSqlLiteral(documentHeaderModelILAS.PayerCode) + @"')
                                LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON  (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.client_code = '" + EscapeSqlLiteral(documentHeaderModelILAS.PayerCode) + @"')
                                LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T D ON  ( " + DocHeaderUtilityILAS.GetRelationWhere("a", "d") + " AND d.client_code = '" + EscapeSqlLiteral(documentHeaderModelILAS.PayerCode) + @"')
                                LEFT JOIN GLAS_OCCUPATION_SETUP_T E ON  (E.org_id=D.org_id AND E.OCCUPATION_CODE=D.occupation )
                                LEFT OUTER JOIN EMPLOYMENT_TYPE_T EMP_TYPE ON
	                                (
                                        EMP_TYPE.ORG_ID = d.org_id
		                                AND EMP_TYPE.EMPLOYMENT_CLASS_ID = D.EMPLOYMENT_CLASS
		                                AND EMP_TYPE.EMPLOYMENT_TYPE_ID = D.TYPE_OF_EMPLOYMENT
                                    )
                                LEFT OUTER JOIN IL_PROF_INCOME_SOURCE_T p ON
	                                ( " + DocHeaderUtilityILAS.GetRelationWhere("d", "p") + @"
		                                AND d.CLIENT_CODE = p.CLIENT_CODE
		                                AND d.INFO_ID = p.INFO_ID
	                                )
                                LEFT OUTER JOIN (
	                                SELECT
		                                e.APPLICATION_ID,
		                                e.ORG_ID,
		                                ABBREVIATION,
		                                DESCRIPTION
	                                FROM
		                                GEN_PARAM_SETUPHD_T e,
		                                GEN_PARAM_SETUP_DTL_T f
	                                WHERE
		                                e.ORG_ID = f.ORG_ID
		                                AND e.APPLICATION_ID = f.APPLICATION_ID
		                                AND e.SETUP_ID = f.SETUP_ID
		                                AND e.SETUP_NAME = 'SOURCE OF INCOME' ) nob3 ON
	                                (nob3.ORG_ID = a.org_id
		                                AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"'
		                                AND nob3.ABBREVIATION = p.income_source_id)

                                " + DB.GetWhereFromParamWithAlias(documentHeaderModelILAS.GetWhereParams, "a")
                                + @" GROUP BY E.OCCUPATION_DESC,D.DESIGNATION,D.LENGTH_OF_SERVICE,D.RETIREMENT_AGE,D.ANNUAL_SALARY ,D.EMPLOYER_DETAIL, CASE WHEN d.TYPE_OF_EMPLOYMENT = 1 THEN '-' ELSE emp_type.EMPLOYMENT_TYPE  END  ";


                // Source of income for the payer resolved earlier, which is the client when no
                // payer exists. Family, personal and professional rows are joined on the payer's
                // code, and income source ids are mapped to descriptions through the SOURCE OF
                // INCOME parameter setup and joined into one comma list. TYPE_OF_EMPLOYMENT 1
                // shows a dash instead of the employment type. The GROUP BY collapses the multiple
                // income sources into one row per professional profile.
                DataTable SOIC = DB.ExecuteQuery(Soi, documentHeaderModelILAS.GetWhereParams);

                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(SOIC, "SourceofIncome"));

                ////////////Organization Details

                StringBuilder getOrgName = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                // The org id is appended without quotes, so the filter is a direct comparison
                // against the value's text form.
                getOrgName.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + documentHeaderModelILAS.OrgId.ToString());

                DataTable orgDataTable = DB.ExecuteQuery(getOrgName.ToString());
                _dataSetsList.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(orgDataTable, "OrgDataSet"));
                // The ImageData column read further down is not selected by the query itself, so
                // this call has to run before the ImagePath parameter is built.
                ReportsService.SetImagePath(orgDataTable);

                RdlcReportModel rdlcReportModel = new RdlcReportModel();
                ReportViewer1.Visible = true;
                // The path resolves relative to this page, so the RDLC file is expected in the
                // same CheckList folder.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../CheckList/CheckList.rdlc");
                List<ReportParameter> paramList = new List<ReportParameter>();
                // Only the first organization row is used; if no row matched the org id, Rows[0]
                // throws and no report is produced.
                paramList.Add(new ReportParameter("ImagePath", orgDataTable.Rows[0]["ImageData"].ToString()));
                paramList.Add(new ReportParameter("Comments", customerComments));
                // The three profile metrics are passed as strings formatted with the current
                // culture's default double formatting.
                paramList.Add(new ReportParameter("TSAR", TSAR.ToString()));
                paramList.Add(new ReportParameter("APAI", APAI.ToString()));
                paramList.Add(new ReportParameter("BMI", BMI.ToString()));
                // Requires the session to hold USERNAME; when it is missing, ToString on null
                // throws before the report is prepared.
                paramList.Add(new ReportParameter("UserName", Session["USERNAME"].ToString()));

                rdlcDataModel.DataSources = _dataSetsList;
                rdlcDataModel.ReportParameters = paramList.ToArray();
                // The data sources and parameters collected above are handed over together. The
                // report needs every dataset name it declares to be present in the list built by
                // this method.
                ReportHelper.PrepareReport(rdlcDataModel, ReportViewer1);
            }
        }
    }
}
