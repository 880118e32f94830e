/*
 * Builds a claims investigation register from posted form values and renders it in a ReportViewer.
 * On the first load, Page_Load calls PrepareReport. That method reads the filters and passes them
 * through SqlText or SqlNumber. It then appends optional conditions to one large Oracle query and
 * binds the rows as the SubmitBusiness data source. Next it adds report parameters, loads the
 * organization row as OrgDataSet, and hands the report path, data sources and parameters to
 * ReportHelper.PrepareReport. Any exception along the way is logged and written to the response
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Text.RegularExpressions;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.DordaTia.Models;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System.Text;

namespace FenleRex.WelneLix.Reports.ClaimsInvestigationRegister
{
    public partial class ClaimsInvestigationRegisterRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the report; on postback PrepareReport is skipped, so
            // the database is not queried again.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Brien
        /// becomes O''Brien; null passes through, and a null string concatenates as an empty string
        /// in C#.
        /// </summary>
        private static string SqlText(string _value)
        {
            return _value == null ? null : _value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only an optional minus, digits and an optional decimal fraction, trimming
        /// surrounding whitespace: " 12 " gives 12 and "-3.5" gives -3.5, while "12a", "1e5" or
        /// null give the literal NULL. A comparison such as cit.ORG_ID = NULL is never true in SQL,
        /// so a non-numeric id yields no rows.
        /// </summary>
        private static string SqlNumber(string _value)
        {
            return _value != null && Regex.IsMatch(_value, @"^\s*-?\d+(\.\d+)?\s*$") ? _value.Trim() : "NULL";
        }

        /// <summary>
        /// Reads the posted filters, builds and runs the data queries, collects report parameters,
        /// and passes everything to the viewer. All steps share one try block, so any failure,
        /// including a missing form field, ends in the catch.
        /// </summary>
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // Data sources and parameters accumulate in these lists and are attached to the
                // model only at the end, after every query has run.
                List<ReportDataSource> _ReportDataSrcLst = new List<ReportDataSource>();

                RdlcReportModel _ReportBatchModel = new RdlcReportModel();
                List<ReportParameter> _ReportParamsList = new List<ReportParameter>();

                // Request.Form returns null for a field that was not posted, and calling ToString
                // on null throws, so each of these fields must be present or the whole report goes
                // to the catch.
                var _Orgid = (Request.Form["OrgId"]).ToString();
                var _BranchId = (Request.Form["BranchId"]).ToString();
                var _ApplnId = (Request.Form["AppId"]).ToString();
                var _Claim_Ref_No = (Request.Form["CLAIMREFERENCENO"]).ToString();
                var _Status = (Request.Form["INVESTIGATOR_STATUSS"]).ToString();
                var _FromDate = (Request.Form["DateFrom"]).ToString();
                var _ToDate = (Request.Form["DateTo"]).ToString();
                var _InvestigatorId = (Request.Form["InvestigatorCode"]).ToString();
                var _InvestigatorName = (Request.Form["InvestigatorCode"]).ToString();
                // Names the tki date column used for the date range filter; it is spliced into the
                // SQL as a column name rather than as a quoted value.
                var _rbnttype = (Request.Form["SearchOnBasisOf"]).ToString();


                // Starts from claim intimations and left-joins policy, insured, client, benefit,
                // assessment, investigator, reimbursement and ledger voucher rows, so one claim
                // can produce several rows. The policy header join takes record type O when the
                // endorsement number is 0 and P otherwise, and only a header whose cover dates
                // contain the event date. The ledger join matches the advice reference exactly or
                // followed by a tilde, so ADV1 matches ADV1 and ADV1~2. Deducted_amount is claim
                // minus approved, e.g. 1000 - 800 = 200; because NVL wraps the whole difference, a
                // null operand gives 0.
                string _query = @"SELECT 
               

                                    cit.CLAIM_REFERENCE_NO AS Claim_Ref,
                                    gsp.DESCRIPTION AS LOB,
                                    cit.CLAIM_NO AS Ref_No,
                                    i.FIRST_Name || ' ' || i.LAST_Name AS Insured_Name,
                                    ben.benefit_desc Claim_Benefit,
                                    NVL(ci.CLAIM_AMOUNT, 0) AS sum_covred,
                                    initcap(nvl(b.client_desc, '-')) Participant_Name,
                                    REGEXP_REPLACE(kji.SP_DESC,'amp;','') AS investigator_name,
                                    to_char(tki.APPOINTMENT_DATE,'dd/Mon/yyyy') AS assigned_date,
                                    to_char(tki.SUBMISSION_DATE,'dd/Mon/yyyy') AS target_date,
                                    CASE	
                                        WHEN tki.SUBMISSION_STATUS = 'S' THEN 'Submitted'
                                        WHEN tki.SUBMISSION_STATUS = 'NS' THEN 'Non Submitted ' 
                                    ELSE NULL
                                    END AS status,
                                    NVL(TO_CHAR(tki.SUBMISSION_DATE, 'dd/Mon/yyyy'), '-') AS Closed_Date,
                                    NVL(abc.CLAIM_AMOUNT, 0) AS CLAIM_AMOUNT,
                                    NVL(abc.APPROVE_AMOUNT, 0) AS Approved_Amount,
                                    NVL(abc.CLAIM_AMOUNT - abc.APPROVE_AMOUNT,0) AS Deducted_amount,
                                    VD.INSTRUMENT_TYPE AS INSTRUMENT_TYPE,
                                    to_char(VD.INSTRUMENT_DATE,'dd/Mon/yyyy') AS instDate,
                                    VD.INSTRUMENT_NUMBER AS INSTRUMENT_NUMBER,
                                    (vd.DEBIT_BASE_CURR + VD.CREDIT_BASE_CURR) AS PAYMENT_AMOUNT,
                                    NVL(abc.APPROVE_AMOUNT - (vd.DEBIT_BASE_CURR + VD.CREDIT_BASE_CURR),0) AS ServiceAmount
--                                    CASE 
--                                        WHEN VH.REVERSED_TAG = 'R' THEN 'Reversed' 
--                                        ELSE NULL 
--                                    END AS ReversedStatus

                                FROM TK_CLAIM_INTIMATION_T cit

                                LEFT OUTER JOIN TK_DOC_HEADER_T A

                                    ON A.ORG_ID = cit.ORG_ID 
                                    AND A.BRANCH_ID = cit.BRANCH_ID 
                                    AND A.SUB_PRODUCT_CODE = cit.SUB_PRODUCT_CODE 
                                    AND A.MASTER_REF_NO = cit.POLICY_NO 
                                    AND A.ENDORSEMENT_NO = cit.ENDORSEMENT_NO 
                                    AND A.APPLICATION_ID = cit.APPLICATION_ID
                                    AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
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
                
                                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b 

                                    ON A.ORG_ID = b.ORG_ID 
                                    AND A.PPS_PARTY_CODE = b.CLIENT_CODE 
                                    AND CIT.POLICY_HOLDER = b.CLIENT_CODE
   
                                LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci

                                    ON cit.ORG_ID = ci.ORG_ID 
                                    AND cit.BRANCH_ID = ci.BRANCH_ID 
                                    AND cit.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE 
                                    AND cit.APPLICATION_ID = ci.APPLICATION_ID
                                    AND cit.CLAIM_NO = ci.CLAIM_NO 
                                    AND cit.CLAIM_YEAR = ci.CLAIM_YEAR                  

                                LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass 
                                    ON ass.ORG_ID = cit.ORG_ID
                                    AND ass.BRANCH_ID = cit.BRANCH_ID
                                    AND ass.SUB_PRODUCT_CODE = cit.SUB_PRODUCT_CODE
                                    AND ass.APPLICATION_ID = cit.APPLICATION_ID
                                    AND ass.CLAIM_NO = cit.CLAIM_NO
                                    AND ass.CLAIM_YEAR = cit.CLAIM_YEAR
                                    AND ass.BENEFIT_CODE = ci.BENEFIT_CODE		    		    

                                LEFT OUTER JOIN tk_claim_settlement_t tcs 
                                    ON tcs.ORG_ID = ass.ORG_ID
                                    AND tcs.BRANCH_ID = ass.BRANCH_ID
                                    AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
                                    AND tcs.APPLICATION_ID = ass.APPLICATION_ID
                                    AND tcs.CLAIM_NO = ass.CLAIM_NO 
                                    AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR        
                                    AND tcs.BENEFIT_CODE = ci.BENEFIT_CODE		    

                                LEFT OUTER JOIN glas_sub_product_setup_t gsp 
                                    ON gsp.ORG_ID = A.ORG_ID
                                    AND gsp.sub_product_code = A.sub_product_code
                                    AND gsp.application_id = A.application_id
                                    AND gsp.main_product_code = A.product_code

                                LEFT OUTER JOIN glas_benefit_setup_t ben 
                                    ON ci.org_id = ben.org_id
                                    AND ci.application_id = ben.application_id
                                    AND ci.benefit_code = ben.BENEFIT_CODE
			        
                                LEFT OUTER JOIN tk_claim_investigator_t tki 
                                    ON tki.ORG_ID = cit.ORG_ID 
                                    AND tki.application_id = cit.application_id
                                    AND tki.BRANCH_ID = cit.BRANCH_ID 
                                    AND tki.SUB_PRODUCT_CODE = cit.SUB_PRODUCT_CODE 
                                    AND tki.CLAIM_NO = cit.CLAIM_NO
                                    AND tki.benefit_code = ben.benefit_code
                                    AND tki.ASSESSMENT_ID = ass.ASSESSMENT_ID
      
                                LEFT OUTER JOIN TK_INVEST_Reimbursement_T abc 
                                    ON cit.ORG_ID = abc.ORG_ID 
                                    AND cit.BRANCH_ID = abc.BRANCH_ID 
                                    AND cit.SUB_PRODUCT_CODE = abc.SUB_PRODUCT_CODE 
                                    AND cit.CLAIM_NO = abc.CLAIM_NO
                                    AND cit.CLAIM_YEAR = abc.CLAIM_YEAR
                                    AND cit.APPLICATION_ID = abc.APPLICATION_ID
                                    AND ass.ASSESSMENT_ID = abc.ASSESSMENT_ID
                                    AND tki.INVESTIGATOR_CODE = abc.INVESTIGATOR_CODE
                                    AND tki.SERIAL_CODE = abc.SERIAL_CODE
		                                
                                LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T kji 

                                        ON tki.ORG_ID = kji.ORG_ID 
                                    AND tki.INVESTIGATOR_CODE = kji.Sp_Code

                                LEFT OUTER JOIN GL_SUB_LEDGER_DETAIL_T SL 
                                    ON SL.ORG_ID = abc.ORG_ID
                                    AND (SL.DOCUMENT_REFERENCE = abc.ADVICE_REFERENCE_NO OR SL.DOCUMENT_REFERENCE LIKE abc.ADVICE_REFERENCE_NO || '~%')

                                LEFT OUTER JOIN GL_VOUCHER_DETAIL_T VD 
                                    ON VD.ORG_ID = SL.ORG_ID 
                                    AND VD.BRANCH_ID = SL.BRANCH_ID 
                                    AND VD.FISCAL_YEAR = SL.FISCAL_YEAR 
                                    AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE 
                                    AND VD.VOUCHER_NO = SL.VOUCHER_NO 
                                    AND VD.INSTRUMENT_NUMBER IS NOT NULL

                                LEFT OUTER JOIN GL_VOUCHER_HEADER_T VH 

                                        ON VD.ORG_ID = VH.ORG_ID 
                                    AND VD.BRANCH_ID = VH.BRANCH_ID 
                                    AND VD.FISCAL_YEAR = VH.FISCAL_YEAR 
                                    AND VD.VOUCHER_TYPE = VH.VOUCHER_TYPE 
                                    AND VD.VOUCHER_NO = VH.VOUCHER_NO 
                                    AND VH.VOUCHER_STATUS = 'A'

                                WHERE                                                                                                                             
		                                        cit.ORG_ID = "+ SqlNumber(_Orgid) + @"
                                          AND cit.BRANCH_ID = "+ SqlNumber(_BranchId) + @"
                                        
                                          AND cit.APPLICATION_ID = "+ SqlNumber(_ApplnId) + @"" ;

                // ALL means no investigator filter; any other value goes through SqlNumber before
                // being compared with INVESTIGATOR_CODE.
                if (_InvestigatorId != "ALL")
                {
                    _query += "AND tki.INVESTIGATOR_CODE=" + SqlNumber(_InvestigatorId) + "";
                }

                // An empty, null or ALL status keeps every status; otherwise the escaped value is
                // matched as text against SUBMISSION_STATUS, whose codes S and NS the select maps
                // to Submitted and Non Submitted.
                if (_Status != "" && _Status!=null && _Status != "ALL")
                {

                    _query += " AND tki.SUBMISSION_STATUS='" + SqlText(_Status) + "'";

                }
                // A column name cannot be quoted like a value, so it is used only if it has
                // identifier shape: a letter or underscore followed by letters, digits or
                // underscores. For example, APPOINTMENT_DATE passes, while anything with spaces or
                // punctuation is ignored and no date filter is added.
                if (!string.IsNullOrEmpty(_rbnttype) && Regex.IsMatch(_rbnttype, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                {

                    // The range is added only when both ends are given; with either date missing,
                    // no date condition is applied. Both strings are parsed by TO_DATE with the
                    // DateFormats.DD_MM_YYYY mask, so text in another layout fails when Oracle
                    // parses it.
                    if (_FromDate != "" && _FromDate != null && _ToDate != "" && _ToDate != null)
                    {
                        _query += " AND tki." + _rbnttype + " BETWEEN TO_DATE('" + SqlText(_FromDate) + "','" + DateFormats.DD_MM_YYYY + "') AND  TO_DATE('" + SqlText(_ToDate) + "','" + DateFormats.DD_MM_YYYY + "')";

                    }
                }
                // Any value other than ALL limits the result to one claim reference, compared as
                // escaped text.
                if (_Claim_Ref_No != "ALL")
                {
                    _query += " AND cit.CLAIM_REFERENCE_NO = '" + SqlText(_Claim_Ref_No) + "'";
                }

                // Requiring a service provider description drops every row whose investigator has
                // no GLAS_SERVICE_PROVIDER_T match, including claims with no investigator row. In
                // effect, this turns those left joins into a filter.
                _query += " AND kji.SP_DESC IS NOT NULL";
                // NVL makes a missing reimbursement row count as N, so claims without a
                // reimbursement stay in and only rows tagged Y are excluded.
                _query += " and nvl(abc.reverse_tag,'N')<>'Y'";
                // Rows reach the report ordered by the claim's reporting date.
                _query += "order by cit.REPORTING_DATE";

                // Runs the assembled query; its rows become the report's main data source under
                // the name SubmitBusiness.
                DataTable _dtbl0 = DB.ExecuteQuery(_query);
                _ReportDataSrcLst.Add(ReportHelper.GetDataSet(_dtbl0, "SubmitBusiness"));

                // For ALL, the InvestigatorName parameter is the literal ALL rather than a
                // looked-up name.
                if (_InvestigatorId != "ALL")
                {

                    // Fetches the display name for the single selected investigator, stripping
                    // amp; so "A &amp; B" shows as "A & B". The select gives that expression no
                    // alias, so the row is read back by the same expression text.
                    StringBuilder _querybuilder = new StringBuilder("select REGEXP_REPLACE(SP_DESC,'amp;',''),SP_CODE from GLAS_SERVICE_PROVIDER_T where org_id=").Append(SqlNumber(_Orgid)).Append(" AND SP_CODE=").Append(SqlNumber(_InvestigatorId));
                    DataTable _dt = DB.ExecuteQuery(_querybuilder.ToString());
                    // When no provider row exists or its name is DBNull, no InvestigatorName
                    // parameter is added at all.
                    if (_dt.Rows.Count > 0)
                    {
                        if(_dt.Rows[0]["REGEXP_REPLACE(SP_DESC,'amp;','')"] != System.DBNull.Value)
                        _ReportParamsList.Add(new ReportParameter("InvestigatorName", _dt.Rows[0]["REGEXP_REPLACE(SP_DESC,'amp;','')"].ToString()));
                    }
                }
                else
                    _ReportParamsList.Add(new ReportParameter("InvestigatorName", _InvestigatorId));

                // Status and claim reference are passed exactly as posted, so a filter left at ALL
                // reaches the report as ALL.
                _ReportParamsList.Add(new ReportParameter("Status", _Status));
                _ReportParamsList.Add(new ReportParameter("ClaimNo", _Claim_Ref_No));

                // An empty date is passed to the report as the word All rather than as an empty
                // string; the same applies to DateTo below.
                if (!string.IsNullOrEmpty(_FromDate))
                {
                    _ReportParamsList.Add(new ReportParameter("DateFrom", _FromDate));
                }
                else
                {
                    _ReportParamsList.Add(new ReportParameter("DateFrom", "All"));
                }
                if (!string.IsNullOrEmpty(_ToDate))
                {
                    _ReportParamsList.Add(new ReportParameter("DateTo", _ToDate));
                }
                else
                {
                    _ReportParamsList.Add(new ReportParameter("DateTo", "All"));
                }

                // Loads the organization header row for the same org id; an id that SqlNumber
                // turns into NULL matches nothing here either.
                string _query1 = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + SqlNumber(_Orgid);
                DataTable _dtbl1 = DB.ExecuteQuery(_query1);
                _ReportDataSrcLst.Add(ReportHelper.GetDataSet(_dtbl1, "OrgDataSet"));
                // SetImagePath is given the organization table before ImageData is read from its
                // first row; with no organization row, Rows[0] throws and control goes to the
                // catch.
                ReportsService.SetImagePath(_dtbl1);
                // The current user's name is supplied from UserGlobals rather than from the posted
                // form.
                _ReportParamsList.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                _ReportParamsList.Add(new ReportParameter("ImagePath", _dtbl1.Rows[0]["ImageData"].ToString()));

                // The RDLC file is located through a path relative to this page's folder, mapped
                // to a physical path by the server.
                _ReportBatchModel.ReportPath = Server.MapPath("../ClaimsInvestigationRegister/ClaimsInvestigationRegisterRe.rdlc");
                _ReportBatchModel.DataSources = _ReportDataSrcLst;
                _ReportBatchModel.ReportParameters = _ReportParamsList.ToArray();
                // Hands the report path, data sources and parameters to the viewer on this page
                // for rendering.
                ReportHelper.PrepareReport(_ReportBatchModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged and also written to the response, so the failure is reported
                // on the page as well as in the log.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

       
    }
}
