/*
 * Builds a group life and disability claims report for one master policy from posted form values
 * and binds it to an RDLC viewer on the first request. Page_Load runs PrepareReport only when the
 * request is not a postback. PrepareReport reads the filters, looks up the policy period, and runs
 * the main claims query, where each "All" choice drops its filter from the SQL. It then looks up
 * the participant and branch names and the organization header row, and passes the collected data
 * sources and parameters to ReportHelper.PrepareReport. Any failure is logged and written to the
 * response instead of the report.
 */
using DevExpress.XtraPrinting;
using Microsoft.Reporting.WebForms;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Reports.GroupLifeDisabilityClaimsExpForClient
{
    /// <summary>
    /// Web Forms page whose whole output is the report rendered into ReportViewer1; it has no other
    /// handlers.
    /// </summary>
    public class GroupLifeDisabilityClaimsExpForClient : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form2;
        /// <summary>
        /// The viewer control that receives the prepared report at the end of PrepareReport.
        /// </summary>
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first load, because a postback would re-read the
            // form and run every query again.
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
                List<ReportDataSource> _RDSCollection = new List<ReportDataSource>();
                RdlcReportModel _zaldeTroRDCLData = new RdlcReportModel();
                List<ReportParameter> _paramCollection = new List<ReportParameter>();
                // Request.Form returns null for a field that was not posted, and the ToString call
                // then throws. Every field read here must therefore be present, or the catch block
                // below reports the error.
                string orgId = Request.Form["OrgId"].ToString();
                string branchId = Request.Form["BranchId"].ToString();
                string appId = Request.Form["AppId"].ToString();
                string ClaimNo = Request.Form["CLAIMREFERENCENO"].ToString();
                string ClaimStatus = Request.Form["ClaimStatus"].ToString();
                string DateFrom = Request.Form["DateFrom"].ToString();
                string DateTo = Request.Form["DateTo"].ToString();
                string SearchBasedOn = Request.Form["SearchOnBasisOf"].ToString();
                string IssueCount = Request.Form["IC"].ToString();
                string policyNo = Request.Form["MasterRef"].ToString();
                string Branch = Request.Form["Branch"].ToString();
                string ParticipantName = Request.Form["ParticipantName"].ToString();
                int index = 0;
                string Dates = "";
                // Returns the policy period as one string in the form "dd/Mon/yyyy - dd/Mon/yyyy".
                // When several rows match, only the first is used. When none match, Dates stays
                // empty and the PolicyDates parameter becomes "All".
                string DateQry = "SELECT DISTINCT TO_CHAR(A.GDH_COMM_DATE, 'dd/Mon/yyyy') || ' - ' || TO_CHAR(A.GDH_EXPIRY_DATE, 'dd/Mon/yyyy') AS Policy_Duration from  TK_DOC_HEADER_T A where A.ISSUE_COUNT = :IssueCount and A.MASTER_REF_NO = :MasterRef";
                OracleParameter[] dateParams = new OracleParameter[]
                {
                    new OracleParameter(":IssueCount", IssueCount),
                    new OracleParameter(":MasterRef", policyNo)
                };
                DataTable Date = DB.ExecuteQuery(DateQry, dateParams);
                if (Date.Rows.Count > 0)
                {
                    Dates = Date.Rows[0][0].ToString();
                }

                // Each sentinel is tested differently. An issue count of empty or "All" matches
                // every issue. A branch of empty, "All" or "ALL" matches every branch. A
                // participant matches everyone only for the exact text "ALL". Any other text, such
                // as "all", is bound as a literal value.
                bool allIssues = String.IsNullOrEmpty(IssueCount) || IssueCount == "All";
                bool allBranches = String.IsNullOrEmpty(Branch) || Branch == "All" || Branch == "ALL";
                bool allParticipants = ParticipantName == "ALL";

                // The ClaimDocuments CTE gives one row per claim with its latest document receive
                // date. It also lists the required documents where both the benefit and the
                // document status are 'P'; LISTAGG skips the NULLs, so other documents are left
                // out. The main select takes the policy header version whose commencement and
                // expiry span the event date, then joins insured item, business unit, client,
                // benefit, non-rejected assessment, non-reversed settlement and ledger voucher.
                // Final_Amount uses only the assessed amount for statuses A, C and D, and
                // otherwise falls back to the intimation amount. An "all" filter becomes "column =
                // column", which still drops rows where that column is NULL.
                string qry = @" WITH ClaimDocuments AS
(
    SELECT 
        antt.ORG_ID,
        antt.BRANCH_ID, 
        antt.SUB_PRODUCT_CODE,
        antt.CLAIM_NO,
        antt.POLICY_NO,
        antt.CLAIM_REFERENCE_NO,
        antt.CLAIM_YEAR,
        MAX(TCRDD.RECEIVE_DATE) AS MaxDocReceivedDate,
        LISTAGG(
        CASE 
            WHEN ci.CLAIM_BENEFIT_STATUS = 'P' AND TCRDD.STATUS = 'P' 
            THEN D.REQUIRED_DOCUMENT
            ELSE NULL 
        END, 
        ', ') WITHIN GROUP (ORDER BY D.REQUIRED_DOCUMENT ASC) AS Document_Attach
    FROM 
            TK_CLAIM_INTIMATION_T antt 
    LEFT JOIN TK_CLAIM_BENEFITS_T ci 
        ON antt.ORG_ID = ci.ORG_ID
        AND antt.BRANCH_ID = ci.BRANCH_ID
        AND antt.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
        AND antt.APPLICATION_ID = ci.APPLICATION_ID
        AND antt.CLAIM_NO = ci.CLAIM_NO
        AND antt.CLAIM_YEAR = ci.CLAIM_YEAR
    LEFT JOIN TK_CLAIM_REQ_DOCUMENTS_T TCRDD 
        ON antt.ORG_ID = TCRDD.ORG_ID
        AND antt.BRANCH_ID = TCRDD.BRANCH_ID
        AND antt.SUB_PRODUCT_CODE = TCRDD.SUB_PRODUCT_CODE
        AND antt.APPLICATION_ID = TCRDD.APPLICATION_ID
        AND antt.CLAIM_NO = TCRDD.CLAIM_NO
        AND antt.CLAIM_YEAR = TCRDD.CLAIM_YEAR
    LEFT JOIN LT_DOCUMENT_REQUIREMENT_MAP_T D 
        ON TCRDD.ORG_ID = D.ORG_ID 
        AND TCRDD.ATTACHMENT_CODE = D.DOC_REQUIREMENT_CODE 
        AND D.LOSS_TYPE_CODE = antt.LOSS_TYPE
    GROUP BY
        antt.ORG_ID,
        antt.BRANCH_ID, 
        antt.SUB_PRODUCT_CODE,
        antt.CLAIM_NO,
        antt.POLICY_NO,
        antt.CLAIM_REFERENCE_NO,
        antt.CLAIM_YEAR
)
SELECT 	
    bu.BUS_UNIT_DESC,
    ant.CLAIM_REFERENCE_NO,
    A.MASTER_REF_NO,
    INITCAP(NVL(b.client_desc, '-')) AS Participant_Name,
    ant.POLICY_NO AS POLICY_NO,
    i.FIRST_Name || ' ' || i.Last_Name AS Member_Name,
    i.item_no,
    i.CNIC_NO AS CNIC,
    ben.BENEFIT_DESC AS Benefit_Desc,
    NVL(TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy'), '-') AS Date_of_Event,
    NVL(TO_CHAR(ant.REPORTING_DATE, 'dd/Mon/yyyy'), '-') AS Claim_Intimation_Date,
    CASE
        WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 'Approved'
        WHEN ci.CLAIM_BENEFIT_STATUS = 'P' THEN 'Pending'
        WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN 'Cancelled'
        WHEN ci.CLAIM_BENEFIT_STATUS = 'CD' THEN 'Commite Decision'
        WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN 'Declind'
        WHEN ci.CLAIM_BENEFIT_STATUS = 'RI' THEN 'Investigate'
        WHEN ci.CLAIM_BENEFIT_STATUS = 'RO' THEN 'Reopen'
        ELSE ' '
    END AS claim_benefit_desc,
    CASE 
        WHEN ci.CLAIM_BENEFIT_STATUS IN ('C', 'D') AND ass.CLAIM_CANCELLATION_REASON = 1 THEN 'Claim Cancel'
        ELSE CD.Document_Attach
    END AS Document_Attach,
    CASE
        WHEN ci.CLAIM_BENEFIT_STATUS IN ('A', 'C', 'D') THEN ass.ASSESSMENT_AMOUNT
        ELSE COALESCE(ass.ASSESSMENT_AMOUNT, ci.INTIMATION_AMOUNT)
    END AS Final_Amount,
    CASE
           WHEN VD.INSTRUMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS = 'A' THEN 
                TO_CHAR(VD.INSTRUMENT_DATE, 'dd/Mon/yyyy')
            WHEN ass.ASSESSMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS IN ('A', 'C', 'D') THEN 
                TO_CHAR(TRUNC(ass.ASSESSMENT_DATE), 'dd/Mon/yyyy')
            ELSE NULL
        END AS settlement_date

FROM TK_CLAIM_INTIMATION_T ant
LEFT OUTER JOIN TK_DOC_HEADER_T A
    ON A.ORG_ID = ant.ORG_ID 
    AND A.BRANCH_ID = ant.BRANCH_ID 
    AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE 
    AND A.MASTER_REF_NO = ant.POLICY_NO 
    AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO 
    AND A.APPLICATION_ID = ant.APPLICATION_ID
    AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
    AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)

LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i 
    ON A.ORG_ID = i.ORG_ID
    AND A.BRANCH_ID = i.BRANCH_ID
    AND A.PRODUCT_CODE = i.product_code
    AND A.sub_product_code = i.sub_product_code
    AND A.takaful_type = i.takaful_type
    AND A.document_type = i.document_type
    AND A.record_type = i.record_type
    AND A.document_no = i.document_no
    AND A.document_year = i.document_year
    AND A.issue_count = i.issue_count
    AND A.endorsement_no = i.endorsement_no
    AND A.application_id = i.application_id
    AND ant.INSURED_ID = i.ITEM_NO

LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu 
    ON a.org_id = bu.ORG_ID 
    AND i.item_branch_id = bu.BUS_UNIT_CODE 
    AND a.pps_party_code = bu.CLIENT_CODE

JOIN ClaimDocuments CD 
    ON ant.ORG_ID = CD.ORG_ID
    AND ant.BRANCH_ID = CD.BRANCH_ID 
    AND ant.SUB_PRODUCT_CODE = CD.SUB_PRODUCT_CODE
    AND ant.CLAIM_NO = CD.CLAIM_NO
    AND ant.POLICY_NO = CD.POLICY_NO
    AND ant.CLAIM_REFERENCE_NO = CD.CLAIM_REFERENCE_NO 
    AND ant.CLAIM_YEAR = CD.CLAIM_YEAR

LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b 
    ON A.ORG_ID = b.ORG_ID 
    AND A.PPS_PARTY_CODE = b.CLIENT_CODE

LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci 
    ON ant.ORG_ID = ci.ORG_ID 
    AND ant.BRANCH_ID = ci.BRANCH_ID 
    AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE 
    AND ant.APPLICATION_ID = ci.APPLICATION_ID
    AND ant.CLAIM_NO = ci.CLAIM_NO
    AND ant.CLAIM_YEAR = ci.CLAIM_YEAR

LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben 
    ON ci.ORG_ID = ben.ORG_ID
    AND ci.BENEFIT_CODE = ben.BENEFIT_CODE
    AND ci.APPLICATION_ID = ben.APPLICATION_ID

LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass 
    ON ass.ORG_ID = ci.ORG_ID
    AND ass.BRANCH_ID = ci.BRANCH_ID
    AND ass.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
    AND ass.APPLICATION_ID = ci.APPLICATION_ID
    AND ass.CLAIM_NO = ci.CLAIM_NO
    AND ass.CLAIM_YEAR = ci.CLAIM_YEAR
    AND ass.BENEFIT_CODE = ci.BENEFIT_CODE
    AND NVL(ass.assessment_status, 'N') <> 'R'

LEFT OUTER JOIN tk_claim_settlement_t tcs 
    ON tcs.ORG_ID = ass.ORG_ID
    AND tcs.BRANCH_ID = ass.BRANCH_ID
    AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
    AND tcs.APPLICATION_ID = ass.APPLICATION_ID
    AND tcs.CLAIM_NO = ass.CLAIM_NO
    AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR
    AND tcs.BENEFIT_CODE = ass.BENEFIT_CODE
    AND NVL(reverse_tag, 'N') <> 'Y'

LEFT OUTER JOIN GL_SUB_LEDGER_DETAIL_T SL
    ON (SL.DOCUMENT_REFERENCE = tcs.ADVICE_REFERENCE_NO OR SL.DOCUMENT_REFERENCE LIKE tcs.ADVICE_REFERENCE_NO || '~%')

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
WHERE    ant.ORG_ID = :OrgId
    AND ant.BRANCH_ID = :BranchId
    AND (A.ISSUE_COUNT = " + (allIssues ? "A.ISSUE_COUNT" : ":IssueCount") + @")
    AND (bu.BUS_UNIT_CODE = " + (allBranches ? "bu.BUS_UNIT_CODE" : ":BusUnitCode") + @")
    AND A.MASTER_REF_NO = :MasterRef
    AND b.client_Code = " + (allParticipants ? "b.client_Code" : ":ClientCode") + @"
    AND ant.APPLICATION_ID = :AppId";
                // Parameters are added in the same order as their placeholders appear in the SQL
                // text, so binding works whether by name or by position. Each conditional Add must
                // match the ternary that inserted its placeholder above.
                List<OracleParameter> qryParams = new List<OracleParameter>();
                qryParams.Add(new OracleParameter(":OrgId", orgId));
                qryParams.Add(new OracleParameter(":BranchId", branchId));
                if (!allIssues)
                {
                    qryParams.Add(new OracleParameter(":IssueCount", IssueCount));
                }
                if (!allBranches)
                {
                    qryParams.Add(new OracleParameter(":BusUnitCode", Branch));
                }
                qryParams.Add(new OracleParameter(":MasterRef", policyNo));
                if (!allParticipants)
                {
                    qryParams.Add(new OracleParameter(":ClientCode", ParticipantName));
                }
                qryParams.Add(new OracleParameter(":AppId", appId));
                // This clause is appended after :AppId, and its parameter is added after AppId's,
                // so text order and list order still agree.
                if (!string.IsNullOrEmpty(ClaimStatus) && ClaimStatus != "ALL")
                {
                    qry += " AND ci.CLAIM_BENEFIT_STATUS = :ClaimStatus";
                    qryParams.Add(new OracleParameter(":ClaimStatus", ClaimStatus));
                }
                if (!string.IsNullOrEmpty(ClaimNo) && ClaimNo != "ALL")
                {
                    qry += " AND ant.CLAIM_REFERENCE_NO = :ClaimNo";
                    qryParams.Add(new OracleParameter(":ClaimNo", ClaimNo));
                }
                // For benefit code 16, the clause keeps a row only when it has no settlement (NULL
                // or 0) or it joins the lowest settlement_id for that claim benefit. Several
                // settlements then give one row. Other benefit codes keep every joined settlement
                // row.
                qry += " AND (ben.benefit_code != 16 OR ( ben.benefit_code = 16 AND ( tcs.settlement_id IS NULL OR tcs.settlement_id = 0  OR (tcs.settlement_id > 0 AND tcs.settlement_id = (SELECT MIN(TCST.settlement_id) FROM tk_claim_settlement_t tcst WHERE tcs.ORG_ID = tcst.ORG_ID AND tcs.BRANCH_ID = tcst.BRANCH_ID AND tcs.SUB_PRODUCT_CODE = tcst.SUB_PRODUCT_CODE AND tcs.APPLICATION_ID = tcst.APPLICATION_ID AND tcs.CLAIM_NO = tcst.CLAIM_NO AND tcs.CLAIM_YEAR = tcst.CLAIM_YEAR AND tcs.BENEFIT_CODE = tcst.BENEFIT_CODE)))))";
                // Keeps only the highest ASSESSMENT_ID per claim benefit, or rows with no
                // assessment at all, so earlier assessments do not repeat a claim line.
                qry += " AND (ass.ASSESSMENT_ID IS NULL OR ass.ASSESSMENT_ID = (SELECT MAX(tcat.ASSESSMENT_ID) FROM TK_CLAIM_ASSESSMENT_T tcat WHERE ass.ORG_ID = tcat.ORG_ID AND ass.BRANCH_ID = tcat.BRANCH_ID  AND ass.SUB_PRODUCT_CODE = tcat.SUB_PRODUCT_CODE  AND ass.APPLICATION_ID = tcat.APPLICATION_ID AND ass.CLAIM_NO = tcat.CLAIM_NO AND ass.CLAIM_YEAR = tcat.CLAIM_YEAR AND ass.BENEFIT_CODE = tcat.BENEFIT_CODE))";
                // ORDER BY must stay the last clause appended, so any new filter has to be added
                // before this line.
                qry += " ORDER BY ant.REPORTING_DATE";
DataTable RDLQRY = DB.ExecuteQuery(qry, qryParams.ToArray());
// "SubmitBusiness" is the dataset name the RDLC report binds this table to.
_RDSCollection.Add(ReportHelper.GetDataSet(RDLQRY, "SubmitBusiness"));

                // When the participant is "ALL", no particName parameter is passed at all.
                // Otherwise the client description is passed, or "All" when the code has no row or
                // a NULL description.
                if (ParticipantName != "ALL")
                {
                    StringBuilder partiQry = new StringBuilder(
                        "SELECT CLIENT_CODE, CLIENT_DESC FROM GLAS_CLIENT_SETUP_T WHERE org_id = :OrgId AND CLIENT_CODE = :ClientCode"
                    );

                    OracleParameter[] partiParams = new OracleParameter[]
                    {
        new OracleParameter(":OrgId", orgId),
        new OracleParameter(":ClientCode", ParticipantName)
                    };

                    DataTable partiResult = DB.ExecuteQuery(partiQry.ToString(), partiParams);
                    if (partiResult.Rows.Count > 0 && partiResult.Rows[0]["CLIENT_DESC"] != DBNull.Value)
                    {
                        _paramCollection.Add(new ReportParameter("particName", partiResult.Rows[0]["CLIENT_DESC"].ToString()));
                    }
                    else
                    {
                        _paramCollection.Add(new ReportParameter("particName", "All"));
                    }
                }


                // An empty Branch or "ALL" passes no branch parameter. Mixed-case "All" enters
                // here, fails TryParse and is shown as "All", as is any non-numeric code.
                if (!string.IsNullOrEmpty(Branch) && Branch != "ALL")
                {
                    int branchId2;
                    // The code is parsed first so that it is bound as an integer, and a
                    // non-numeric value never reaches the query.
                    if (int.TryParse(Branch, out branchId2))
                    {
                        StringBuilder branchQuery = new StringBuilder(
                            "SELECT DISTINCT BUS_UNIT_CODE, BUS_UNIT_DESC FROM GLAS_CLIENT_BUS_UNIT_T WHERE org_id = :OrgId AND BUS_UNIT_CODE = :BranchCode"
                        );
                        List<OracleParameter> parameters = new List<OracleParameter>
                       {
                       new OracleParameter(":OrgId", orgId),
                       new OracleParameter(":BranchCode", branchId2)
                          };

                        DataTable branchResult = DB.ExecuteQuery(branchQuery.ToString(), parameters.ToArray());
                        if (branchResult.Rows.Count > 0 && branchResult.Rows[0]["BUS_UNIT_DESC"] != DBNull.Value)
                        {
                            _paramCollection.Add(new ReportParameter("branch", branchResult.Rows[0]["BUS_UNIT_DESC"].ToString()));
                        }
                        else
                        {
                            _paramCollection.Add(new ReportParameter("branch", "All"));
                        }
                    }
                    else
                    {
                        _paramCollection.Add(new ReportParameter("branch", "All"));
                    }
                }



                _paramCollection.Add(new ReportParameter("PolicyNo", policyNo));
                // Only an empty value is replaced with "All". A posted "ALL" or a status code such
                // as "P" is shown exactly as received.
                _paramCollection.Add(new ReportParameter("Status", !string.IsNullOrEmpty(ClaimStatus) ? ClaimStatus : "All"));
                _paramCollection.Add(new ReportParameter("ClaimNo", !string.IsNullOrEmpty(ClaimNo) ? ClaimNo : "All"));
                _paramCollection.Add(new ReportParameter("IssueCount", !string.IsNullOrEmpty(IssueCount) ? IssueCount : "All"));

                _paramCollection.Add(new ReportParameter("PolicyDates", !string.IsNullOrEmpty(Dates) ? Dates : "All"));
                // Reads the organization header fields used by the report's heading. Only the
                // first row is used below.
                string QueryOrg = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = :OrgId";
                OracleParameter[] orgParams = new OracleParameter[]
                {
                    new OracleParameter(":OrgId", orgId)
                };
                // If the organization has no row, Rows[0] further down throws and the catch block
                // handles it.
                DataTable OrgDataSet = DB.ExecuteQuery(QueryOrg, orgParams);

                _RDSCollection.Add(ReportHelper.GetDataSet(OrgDataSet, "OrgDataSet"));
                // This call must run before ImageData is read below, because the query itself
                // selects no column by that name.
                ReportsService.SetImagePath(OrgDataSet);
                _paramCollection.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                _paramCollection.Add(new ReportParameter("ImagePath", OrgDataSet.Rows[0]["ImageData"].ToString()));

                // The path is resolved relative to this page's folder, so the .rdlc file must stay
                // beside the page.
                _zaldeTroRDCLData.ReportPath = Server.MapPath("../GroupLifeDisabilityClaimsExpForClient/GroupLifeDisabilityClaimsExpForClient.rdlc");
                _zaldeTroRDCLData.DataSources = _RDSCollection;
                _zaldeTroRDCLData.ReportParameters = _paramCollection.ToArray();
                // The data sources and parameters are attached to the model and passed together,
                // so every parameter named above must be one the RDLC file accepts.
                ReportHelper.PrepareReport(_zaldeTroRDCLData, ReportViewer1, null);

            }
            catch (Exception ex)
            {
                // Any exception from the steps above is logged and then written to the response
                // instead of the report, whether it comes from a missing form field, a query error
                // or a missing organization row.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
  }
