/*
 * Builds a plan summary report for one takaful document, selected by reference number, document
 * type and issue count, by running four Oracle queries and giving each result table to an RDLC
 * report as a named data source. On the first page load, getdata reads these keys from the query
 * string and fills the header, benefit-rate, sum-covered and monthly-maximum tables through
 * GetDataSet. It then points ReportViewer1 at PSS.rdlc and attaches the tables. GetPSS runs the
 * same four queries with keys from a CommonParamsDataModel and collects the tables in an
 * RdlcReportModel instead of the viewer. GetDataSet clears the viewer's data sources on every
 * call, so tables can only be attached after every query has run.
 */
using Microsoft.Reporting.WebForms;
using Microsoft.SqlServer.Server;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using static FenleRex.DordaTia.Utils.DateFormats;
using System.Web.UI;
using static FenleRex.DordaTia.Utils.DBSyntax;


namespace FenleRex.WelneLix.Reports.GLPSS
{
    /// <summary>
    /// Web Forms page that renders through ReportViewer1 and also exposes GetPSS, which produces
    /// the same report data as an RdlcReportModel without filling the viewer.
    /// </summary>
    public class PSS : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Viewer that getdata configures; GetDataSet also clears its LocalReport data sources on
        /// every call, including the calls made from GetPSS.
        /// </summary>
        protected ReportViewer ReportViewer1;

        /// <summary>
        /// Overload for queries with no bind variables; the empty array means no parameters are
        /// added to the command.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string TableName)
        {
            return GetDataSet(query, TableName, new OracleParameter[0]);
        }

        /// <summary>
        /// Runs query against the connection string from ProjectGlobalValues, fills a DataTable and
        /// wraps it in a ReportDataSource whose Name equals TableName, which must match the dataset
        /// name in the report definition for ReportViewer to bind it. Fill opens the connection if
        /// it is closed and closes it again afterwards, so no explicit Open is needed. Any Oracle
        /// error propagates to the caller.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string TableName, params OracleParameter[] parameters)
        {
            var connection = new OracleConnection(ProjectGlobalValues.GetConnectionString());
            var adapter = new OracleDataAdapter(query, connection);
            // ODP.NET binds parameters by position unless BindByName is set; with it,
            // :masterRefNo, :doctype and :issuecount are matched by name, so the order of the
            // parameters in the array does not matter.
            adapter.SelectCommand.BindByName = true;
            // A null array, possible only when a caller passes null explicitly to the params
            // overload, adds nothing and the query runs without bound values.
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    adapter.SelectCommand.Parameters.Add(parameter);
                }
            }
            var dt = new DataTable();
            adapter.Fill(dt);
            // The DataTable is given the same name as the data source; AcceptChanges marks the
            // freshly loaded rows as unchanged.
            dt.TableName = TableName;
            dt.AcceptChanges();
            ReportDataSource dsrc = new ReportDataSource();
            // Because the viewer's list is emptied each time a table is fetched, getdata adds its
            // four sources only after the last GetDataSet call; a source added earlier would be
            // wiped by the next query.
            ReportViewer1.LocalReport.DataSources.Clear();
            dsrc.Name = TableName;
            dsrc.Value = dt;
            return dsrc;
        }

        /// <summary>
        /// Builds a fresh set of the three bind variables used by every query in this file, so each
        /// command gets its own parameter instances. A null value, such as a query-string key
        /// missing from the URL, is sent as DBNull. An SQL comparison with NULL is never true, so
        /// the query then returns no rows and the report receives empty tables instead of an
        /// exception.
        /// </summary>
        private static OracleParameter[] GetDocumentParameters(string masterRefNo, string doctype, string issuecount)
        {
            return new[]
            {
                new OracleParameter("masterRefNo", (object)masterRefNo ?? DBNull.Value),
                new OracleParameter("doctype", (object)doctype ?? DBNull.Value),
                new OracleParameter("issuecount", (object)issuecount ?? DBNull.Value)
            };
        }

        /// <summary>
        /// Only the initial request runs getdata; postbacks skip it, so the database is queried
        /// once per first page request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                getdata();
            }
        }


        /// <summary>
        /// Reads the document keys from the query string (r for the reference number, DT for the
        /// document type, IC for the issue count) and runs the four queries in turn. It then sets
        /// the report path, passes the optional Condition parameter and binds the four tables to
        /// ReportViewer1. Any exception, including a failed query, is rethrown.
        /// </summary>
        public void getdata()
        {

            try
            {

                var masterRefNo = Request.QueryString["r"];
                var appId = Request.QueryString["a"];
                var orgId = Request.QueryString["o"];
                var employeeClassCode = Request.QueryString["DPC"];
                var issuecount = Request.QueryString["IC"];
                var doctype = Request.QueryString["DT"];
                var condition = Request.QueryString["rp"];
                // Header query with one row per benefit row of the document, because
                // glas_doc_benefit_t is joined on the full document key. The inner joins mean a
                // document without a matching client or benefit row produces no header. Dates are
                // formatted in Oracle with the shared DD_MON_YYYY_DASH pattern. PAYMENT_MODE codes
                // are spelled out: for example 'H' becomes 'HALF YEARLY', and any unlisted code
                // becomes '-'.
                string queryHeader =
                       $@"select      tk.gdh_doc_reference_no  PlanNumber ,
            cl.client_desc ParticipantName,
            TO_CHAR(GDH_COMM_DATE,
            '{DateFormats.DD_MON_YYYY_DASH}') CommencementDate, 
            TO_CHAR(GDH_EXPIRY_DATE,
            '{DateFormats.DD_MON_YYYY_DASH}') || ' and every year thereafter' PlanAnniversaries,
            TO_CHAR(GDH_ISSUE_DATE, '{DateFormats.DD_MON_YYYY_DASH}') ContributionDueDate,
            'Non-Contributory' BasisofContribution, 
            'Compulsory to Participate' BasisofParticipation,
            BA.AGE_TO RetirementAge,
            CASE WHEN PAYMENT_MODE = 'Q' THEN 'QUARTERLY'
WHEN PAYMENT_MODE = 'A' THEN 'ANNUALLY'
WHEN PAYMENT_MODE = 'F' THEN 'FULL'
WHEN PAYMENT_MODE = 'H' THEN 'HALF YEARLY'
WHEN PAYMENT_MODE = 'M' THEN 'MONTHLY'
ELSE '-' END Frequency
,
            bEN.BENEFIT_DESC ,
            BA.FREE_COVER_LIMIT FreeCoverLimitAmount
    from TK_DOC_HEADER_T tk
    inner JOIN GLAS_CLIENT_SETUP_T cl
            on(tk.org_id = cl.org_id
            and tk.PPS_PARTY_CODE = cl.CLIENT_CODE)
    INNER JOIN glas_doc_benefit_t BA
            ON(tk.org_id = BA.org_id)
            AND(tk.sub_product_code = BA.sub_product_code)
            AND(tk.product_code = BA.product_code)
            AND(tk.document_type = BA.document_type)
            AND(tk.document_no = BA.document_no)
            AND(tk.record_type = BA.record_type)
            AND(tk.document_year = BA.document_year)
            AND(tk.issue_count = BA.issue_count)
            AND(tk.endorsement_no = BA.endorsement_no)
            AND(tk.application_id = BA.application_id)
            AND(tk.takaful_type = BA.takaful_type)
            AND(tk.branch_id = BA.branch_id)
    left join GLAS_BENEFIT_SETUP_T ben
            on(BA.org_id = ben.org_id
            AND BA.APPLICATION_ID = ben.APPLICATION_ID
            AND ba.benefit_code = ben.benefit_code)
     where tk.GDH_DOC_REFERENCE_NO =:masterRefNo and tk.Document_type = :doctype and tk.ISSUE_COUNT = :issuecount";

                // The header rows are published under the dataset name ParticipantDS.
                ReportDataSource HeaderDS = GetDataSet(queryHeader, "ParticipantDS", GetDocumentParameters(masterRefNo, doctype, issuecount));

                // Per-benefit gross rates and entry and expiry ages for the document. The benefit
                // setup join is a left join, so a benefit code with no setup row still appears,
                // with a null BENEFIT_DESC.
                string queryFooter = $@"SELECT tk.org_id,
       tk.gdh_doc_reference_no,
       BA.benefit_code TakafulBenefits,
       bA.age_from     MinimumageatEntry,
       bA.age_to       MaximumageatExpiry,
       BA.gross_rate   UnitRateper1000PerAnnum,
       BA.rate_based_on,
       ben.BENEFIT_DESC 
FROM   tk_doc_header_t tk
      
       INNER JOIN glas_doc_benefit_t BA
               ON( tk.org_id = BA.org_id )
                 AND ( tk.sub_product_code = BA.sub_product_code )
                 AND ( tk.product_code = BA.product_code )
                 AND ( tk.document_type = BA.document_type )
                 AND ( tk.document_no = BA.document_no )
                 AND ( tk.record_type = BA.record_type )
                 AND ( tk.document_year = BA.document_year )
                 AND ( tk.issue_count = BA.issue_count )
                 AND ( tk.endorsement_no = BA.endorsement_no )
                 AND ( tk.application_id = BA.application_id )
                 AND ( tk.takaful_type = BA.takaful_type )
                 AND ( tk.branch_id = BA.branch_id ) 
                left join GLAS_BENEFIT_SETUP_T ben  on (tk.org_id = ben.org_id AND tk.APPLICATION_ID = ben.APPLICATION_ID  AND BA.BENEFIT_CODE = BEN.BENEFIT_CODE) 
           where tk.GDH_DOC_REFERENCE_NO =:masterRefNo and tk.Document_type = :doctype and tk.ISSUE_COUNT = :issuecount";
                // The benefit-rate rows are published under the dataset name CompanyDS, which is
                // the name the report definition must use for them.
                ReportDataSource CompanyDS = GetDataSet(queryFooter, "CompanyDS", GetDocumentParameters(masterRefNo, doctype, issuecount));



                // Sum-covered basis per benefit. The pay_mode subquery turns each benefit's
                // SUM_INSURED_BASIS abbreviation into its description from the 'SUM INSURED BASIS'
                // parameter setup of application '11', and that description decides which columns
                // carry values. 'Category' takes rate_value from table c and zeroes the flat
                // amount and salary factor. 'Category and Salary Slab' takes the rate and salary
                // range from S. Other bases keep the flat amount and salary factor. For example, a
                // 'Category' benefit with c.rate_value 2.5 yields rate_value 2.5, FLAT_AMOUNT 0
                // and MIN_SALARY 0.
                string queryBenefits = $@"SELECT DISTINCT   pay_mode.DESCRIPTION CATEGORY_DESC ,case WHEN pay_mode.DESCRIPTION IN ( 'Category and Salary Slab','Category') THEN 
cat.category_desc  else '' end category,
case WHEN pay_mode.DESCRIPTION = 'Category' THEN 
{DBSyntax.NVL}(c.rate_value,0) WHEN pay_mode.DESCRIPTION = 'Category and Salary Slab' THEN 
{DBSyntax.NVL}(s.RATE_VALUE,0)   else 0 END rate_value,
--ben.FLAT_AMOUNT, ben.MONTHLY_MAX_AMOUNT, ben.SALARY_FACTOR,S.RATE_TYPE,
--S.MIN_SALARY,S.MAX_SALARY,S.RATE_VALUE SalarySlabRateValue, 
case WHEN pay_mode.DESCRIPTION = 'Category' THEN 
0 else {DBSyntax.NVL}(ben.FLAT_AMOUNT,0)  END FLAT_AMOUNT,
--case WHEN benifit.BENEFIT_DESC in ('Temporary Total Disability – Acc.') THEN 
--ben.MONTHLY_MAX_AMOUNT else 0  END MONTHLY_MAX_AMOUNT,
case WHEN pay_mode.DESCRIPTION = 'Category' THEN 
0 else {DBSyntax.NVL}(ben.SALARY_FACTOR,0)  END SALARY_FACTOR,
case WHEN pay_mode.DESCRIPTION IN ('Category and Salary Slab') THEN 
{DBSyntax.NVL}(S.MIN_SALARY,0)  else 0 END MIN_SALARY,
case WHEN pay_mode.DESCRIPTION  IN ('Category and Salary Slab') THEN 
{DBSyntax.NVL}(S.MAX_SALARY,0) else 0  END MAX_SALARY,
case WHEN pay_mode.DESCRIPTION IN ( 'Category and Salary Slab') THEN 
{DBSyntax.NVL}(S.RATE_VALUE,0)  else 0 END SalarySlabRateValue,
{DBSyntax.NVL}(g.MAX_SALARY,0) slabMaxSalary,{DBSyntax.NVL}(g.MIN_SALARY,0) slabMinSalary ,{DBSyntax.NVL}(g.RATE_VALUE,0) SalarySlab ,
CASE WHEN pay_mode.DESCRIPTION = 'Category' THEN 'Category'
WHEN pay_mode.DESCRIPTION = 'Category and Salary Slab' THEN 'Category and Salary Slab'
WHEN pay_mode.DESCRIPTION = 'Flat Amount for All' THEN 'Flat Amount for All'
WHEN pay_mode.DESCRIPTION = 'Individual Sum Assured' THEN 'Individual Sum Assured'
WHEN pay_mode.DESCRIPTION = 'Salary Factor' THEN 'Salary Factor'
WHEN pay_mode.DESCRIPTION = 'Salary Slab' THEN 'Salary Slab'
ELSE '-' END SumCoveredBasis
--,benifit.BENEFIT_DESC,benifit.SHORT_NAME
FROM 
TK_DOC_HEADER_T a 
LEFT OUTER JOIN GLAS_DOC_BENEFIT_T ben ON (ben.ORG_ID = a.ORG_ID 
and ben.BRANCH_ID = a.BRANCH_ID 
and ben.product_code = a.product_code
and ben.sub_product_code = a.sub_product_code 
and ben.takaful_type = a.takaful_type 
and ben.document_type = a.document_type 
and ben.record_type = a.record_type 
and ben.document_no = a.document_no 
and ben.document_year = a.document_year 
and ben.issue_count = a.issue_count 
and ben.endorsement_no = a.endorsement_no 
and ben.application_id = a.application_id )

LEFT OUTER JOIN (SELECT a.APPLICATION_ID, a.ORG_ID ,ABBREVIATION,DESCRIPTION 
FROM GEN_PARAM_SETUPHD_T a , GEN_PARAM_SETUP_DTL_T b where a.ORG_ID=b.ORG_ID 
and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.SETUP_NAME='SUM INSURED BASIS') pay_mode  ON (pay_mode.ORG_ID = a.ORG_ID AND pay_mode.APPLICATION_ID='11'  
AND pay_mode.ABBREVIATION=ben.SUM_INSURED_BASIS) 

LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_T c ON (c.ORG_ID = ben.ORG_ID 
and c.BRANCH_ID = ben.BRANCH_ID 
and c.product_code = ben.product_code
and c.sub_product_code = ben.sub_product_code 
and c.takaful_type = ben.takaful_type 
and c.document_type = ben.document_type 
and c.record_type = ben.record_type 
and c.document_no = ben.document_no 
and c.document_year = ben.document_year 
and c.issue_count = ben.issue_count 
and c.endorsement_no = ben.endorsement_no 
and c.application_id = ben.application_id ) 

LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_SALARY_T S ON (S.ORG_ID = ben.ORG_ID 
and S.BRANCH_ID = ben.BRANCH_ID 
and S.product_code = ben.product_code
and S.sub_product_code = ben.sub_product_code 
and S.takaful_type = ben.takaful_type 
and S.document_type = ben.document_type 
and S.record_type = ben.record_type 
and S.document_no = ben.document_no 
and S.document_year = ben.document_year 
and S.issue_count = ben.issue_count 
and S.endorsement_no = ben.endorsement_no 
and S.application_id = ben.application_id ) 

LEFT OUTER JOIN GLAS_DOC_BENEFIT_SALARY_T g ON (g.ORG_ID = ben.ORG_ID 
and g.BRANCH_ID = ben.BRANCH_ID 
and g.product_code = ben.product_code
and g.sub_product_code = ben.sub_product_code 
and g.takaful_type = ben.takaful_type 
and g.document_type = ben.document_type 
and g.record_type = ben.record_type 
and g.document_no = ben.document_no 
and g.document_year = ben.document_year 
and g.issue_count = ben.issue_count 
and g.endorsement_no = ben.endorsement_no 
and g.application_id = ben.application_id ) 

left outer join glas_client_category_t Cat on  (cat.ORG_ID= ben.ORG_ID and cat.CLIENT_CODE = a.pps_party_code and 
(cat.CATEGORY_CODE=case WHEN pay_mode.DESCRIPTION IN ( 'Category and Salary Slab') THEN S.CATEGORY_CODE else c.CATEGORY_CODE end  ))
--LEFT OUTER  JOIN GLAS_BENEFIT_SETUP_T benifit ON(benifit.ORG_ID=ben.ORG_ID AND benifit.BENEFIT_CODE=ben.BENEFIT_CODE)
                           where a.GDH_DOC_REFERENCE_NO =:masterRefNo and a.Document_type = :doctype and a.ISSUE_COUNT = :issuecount
            ORDER BY case WHEN pay_mode.DESCRIPTION IN ( 'Category and Salary Slab','Category') THEN cat.category_desc else ''  end ASC";

                // The tables c, S and g are each left-joined on the same document key, so a
                // benefit with several category and salary rows produces every combination of
                // them. For example, 2 category rows and 3 salary-slab rows give 6 joined rows,
                // and DISTINCT folds together those whose selected columns are equal. The category
                // description is looked up with S.CATEGORY_CODE for 'Category and Salary Slab' and
                // with c.CATEGORY_CODE otherwise. Rows are then sorted by that description for
                // category bases.
                ReportDataSource BenefitDS = GetDataSet(queryBenefits, "Benefit", GetDocumentParameters(masterRefNo, doctype, issuecount));


                // Sums the monthly maximum amounts per benefit description, skipping benefits
                // whose amount is null or zero, then pivots them into one row with two columns:
                // TTD for 'Temporary Total Disability – Acc.' and MDEX for 'Medical Expenses'.
                // Descriptions other than these two produce no column. For example, two 'Medical
                // Expenses' benefits of 500 and 300 give MDEX 800 and, with no disability benefit,
                // a null TTD.
                string queryDoctorName = $@" SELECT * FROM           
                (SELECT benifit.BENEFIT_DESC,  sum(ben.MONTHLY_MAX_AMOUNT) MONTHLY_MAX_AMOUNT FROM
            TK_DOC_HEADER_T a
LEFT OUTER JOIN GLAS_DOC_BENEFIT_T ben ON(ben.ORG_ID = a.ORG_ID
and ben.BRANCH_ID = a.BRANCH_ID
and ben.product_code = a.product_code
and ben.sub_product_code = a.sub_product_code
and ben.takaful_type = a.takaful_type
and ben.document_type = a.document_type
and ben.record_type = a.record_type
and ben.document_no = a.document_no
and ben.document_year = a.document_year
and ben.issue_count = a.issue_count
and ben.endorsement_no = a.endorsement_no
and ben.application_id = a.application_id)
LEFT OUTER  JOIN GLAS_BENEFIT_SETUP_T benifit ON(benifit.ORG_ID= ben.ORG_ID AND benifit.BENEFIT_CODE= ben.BENEFIT_CODE)
 WHERE {DBSyntax.NVL}(MONTHLY_MAX_AMOUNT,0)<> 0 AND
 a.GDH_DOC_REFERENCE_NO = :masterRefNo and a.Document_type = :doctype and a.ISSUE_COUNT = :issuecount
  GROUP BY benifit.BENEFIT_DESC
  )
 pivot
(
   SUM(MONTHLY_MAX_AMOUNT)
   for BENEFIT_DESC  in ('Temporary Total Disability – Acc.' AS TTD, 'Medical Expenses' AS MDEX)
)";


                // The single pivoted row is published under the dataset name TTDComex.
                ReportDataSource TTDComexDS = GetDataSet(queryDoctorName, "TTDComex", GetDocumentParameters(masterRefNo, doctype, issuecount));

                ReportViewer1.Visible = true;
                // The report definition path is resolved relative to this page's URL path, so
                // PSS.rdlc must sit in the GLPSS folder beside the page.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../GLPSS/PSS.rdlc");
                // The Condition report parameter is passed only when rp is present and non-empty;
                // otherwise Condition is left as the report definition declares it.
                if (Request.QueryString["rp"] != null && Request.QueryString["rp"] != "")
                {

                    ReportParameter[] parameter = new ReportParameter[1];
                    parameter[0] = new ReportParameter("Condition", Request.QueryString["rp"]);
                    ReportViewer1.LocalReport.SetParameters(parameter);
                }
                // All four tables are added together here, after the last query, so the viewer
                // ends up holding exactly these four sources.
                ReportViewer1.LocalReport.DataSources.Add(HeaderDS);
                ReportViewer1.LocalReport.DataSources.Add(CompanyDS);
                ReportViewer1.LocalReport.DataSources.Add(BenefitDS);
                ReportViewer1.LocalReport.DataSources.Add(TTDComexDS);


            }
            catch (Exception)
            {

                // A bare throw keeps the original stack trace, so the error reaches ASP.NET
                // unchanged.
                throw;
            }


        }


        /// <summary>
        /// Produces the same four tables as getdata for the document identified by DataModel's
        /// MasterRefNo, DocType and IssueCount, and returns them with the resolved report path in
        /// an RdlcReportModel. The viewer's own source list ends up empty, because each GetDataSet
        /// call clears it and nothing is added to it here. On any failure the model is still
        /// returned, holding whatever sources were added before the failure. For example, if the
        /// benefits query throws, it holds only ParticipantDS and CompanyDS.
        /// </summary>
        public RdlcReportModel GetPSS(CommonParamsDataModel DataModel)
        {
            RdlcReportModel rdlList = new RdlcReportModel();
            try
            {
                var masterRefNo = DataModel.MasterRefNo;
                var appId = DataModel.AppId.ToString();
                var orgId = DataModel.OrgId.ToString();
                var employeeClassCode = Request.QueryString["DPC"];
                // IssueCount is converted to text and bound as a string, the same way getdata
                // binds the IC value it takes from the URL.
                var issuecount = DataModel.IssueCount.ToString();
                var doctype = DataModel.DocType;
                var condition = Request.QueryString["rp"];
                rdlList.ReportPath = Server.MapPath("../GLPSS/PSS.rdlc");

                // This is the same header query as in getdata, built in pieces; each appended
                // fragment begins with a space so that tokens from adjacent pieces stay separated.
                StringBuilder queryHeader = new StringBuilder($@"select tk.gdh_doc_reference_no  PlanNumber,cl.client_desc ParticipantName,TO_CHAR(GDH_COMM_DATE,'{DateFormats.DD_MON_YYYY_DASH}') CommencementDate,TO_CHAR(GDH_EXPIRY_DATE,'{DateFormats.DD_MON_YYYY_DASH}') || ' and every year thereafter' PlanAnniversaries,");
                queryHeader.Append($@" TO_CHAR(GDH_ISSUE_DATE, '{DateFormats.DD_MON_YYYY_DASH}') ContributionDueDate,'Non-Contributory' BasisofContribution,'Compulsory to Participate' BasisofParticipation,BA.AGE_TO RetirementAge,CASE WHEN PAYMENT_MODE = 'Q' THEN 'QUARTERLY' WHEN PAYMENT_MODE = 'A' THEN 'ANNUALLY'");
                queryHeader.Append($@" WHEN PAYMENT_MODE = 'F' THEN 'FULL' WHEN PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN PAYMENT_MODE = 'M' THEN 'MONTHLY' ELSE '-' END Frequency,bEN.BENEFIT_DESC,BA.FREE_COVER_LIMIT FreeCoverLimitAmount from TK_DOC_HEADER_T tk inner JOIN GLAS_CLIENT_SETUP_T cl");
                queryHeader.Append($@" on (tk.org_id = cl.org_id  and tk.PPS_PARTY_CODE = cl.CLIENT_CODE) INNER JOIN glas_doc_benefit_t BA ON (tk.org_id = BA.org_id) AND (tk.sub_product_code = BA.sub_product_code) AND(tk.product_code = BA.product_code)  AND (tk.document_type = BA.document_type)");
                queryHeader.Append($@" AND (tk.document_no = BA.document_no) AND (tk.record_type = BA.record_type) AND (tk.document_year = BA.document_year) AND (tk.issue_count = BA.issue_count) AND(tk.endorsement_no = BA.endorsement_no)  AND (tk.application_id = BA.application_id) AND (tk.takaful_type = BA.takaful_type)");
                queryHeader.Append($@" AND(tk.branch_id = BA.branch_id) left join GLAS_BENEFIT_SETUP_T ben on(BA.org_id = ben.org_id AND BA.APPLICATION_ID = ben.APPLICATION_ID AND ba.benefit_code = ben.benefit_code)");
                queryHeader.Append($@" where tk.GDH_DOC_REFERENCE_NO =:masterRefNo and tk.Document_type = :doctype and tk.ISSUE_COUNT = :issuecount");

                ReportDataSource HeaderDS = GetDataSet(queryHeader.ToString(), "ParticipantDS", GetDocumentParameters(masterRefNo, doctype, issuecount));
                rdlList.DataSources.Add(HeaderDS);


                // This is the same benefit-rate query as the CompanyDS query in getdata, with all
                // join conditions inside one ON clause, which selects the same rows.
                StringBuilder queryFooter = new StringBuilder($@"SELECT tk.org_id,tk.gdh_doc_reference_no,BA.benefit_code TakafulBenefits,bA.age_from MinimumageatEntry,bA.age_to MaximumageatExpiry,BA.gross_rate UnitRateper1000PerAnnum,BA.rate_based_on,ben.BENEFIT_DESC FROM tk_doc_header_t tk INNER JOIN glas_doc_benefit_t BA");
                queryFooter.Append($@" ON( tk.org_id = BA.org_id AND tk.sub_product_code = BA.sub_product_code AND tk.product_code = BA.product_code AND tk.document_type = BA.document_type AND tk.document_no = BA.document_no AND tk.record_type = BA.record_type AND tk.document_year = BA.document_year AND tk.issue_count = BA.issue_count");
                queryFooter.Append($@" AND tk.endorsement_no = BA.endorsement_no AND tk.application_id = BA.application_id AND tk.takaful_type = BA.takaful_type AND tk.branch_id = BA.branch_id) left join GLAS_BENEFIT_SETUP_T ben  on (tk.org_id = ben.org_id AND tk.APPLICATION_ID = ben.APPLICATION_ID AND BA.BENEFIT_CODE = BEN.BENEFIT_CODE)");
                queryFooter.Append($@"  where tk.GDH_DOC_REFERENCE_NO =:masterRefNo and tk.Document_type = :doctype and tk.ISSUE_COUNT = :issuecount");

                ReportDataSource CompanyDS = GetDataSet(queryFooter.ToString(), "CompanyDS", GetDocumentParameters(masterRefNo, doctype, issuecount));
                rdlList.DataSources.Add(CompanyDS);


                // This is the same sum-covered-basis query as in getdata, minus its SQL comment
                // lines. The CASE rules and join keys of both copies must match for the two paths
                // to feed the report the same Benefit table.
                StringBuilder queryBenefits = new StringBuilder($@"SELECT DISTINCT pay_mode.DESCRIPTION CATEGORY_DESC ,case WHEN pay_mode.DESCRIPTION IN ( 'Category and Salary Slab','Category') THEN cat.category_desc  else '' end category,");
                queryBenefits.Append($@"case WHEN pay_mode.DESCRIPTION = 'Category' THEN {DBSyntax.NVL}(c.rate_value,0) WHEN pay_mode.DESCRIPTION = 'Category and Salary Slab' THEN {DBSyntax.NVL}(s.RATE_VALUE,0)   else 0 END rate_value,");
                queryBenefits.Append($@"case WHEN pay_mode.DESCRIPTION = 'Category' THEN 0 else {DBSyntax.NVL}(ben.FLAT_AMOUNT,0)  END FLAT_AMOUNT,case WHEN pay_mode.DESCRIPTION = 'Category' THEN 0 else {DBSyntax.NVL}(ben.SALARY_FACTOR,0)  END SALARY_FACTOR,");
                queryBenefits.Append($@"case WHEN pay_mode.DESCRIPTION IN ('Category and Salary Slab') THEN {DBSyntax.NVL}(S.MIN_SALARY,0)  else 0 END MIN_SALARY,case WHEN pay_mode.DESCRIPTION  IN ('Category and Salary Slab') THEN {DBSyntax.NVL}(S.MAX_SALARY,0) else 0  END MAX_SALARY,");
                queryBenefits.Append($@"case WHEN pay_mode.DESCRIPTION IN ( 'Category and Salary Slab') THEN {DBSyntax.NVL}(S.RATE_VALUE, 0)  else 0 END SalarySlabRateValue,{DBSyntax.NVL}(g.MAX_SALARY,0) slabMaxSalary,{DBSyntax.NVL}(g.MIN_SALARY,0) slabMinSalary ,{DBSyntax.NVL}(g.RATE_VALUE,0) SalarySlab,");
                queryBenefits.Append($@"CASE WHEN pay_mode.DESCRIPTION = 'Category' THEN 'Category' WHEN pay_mode.DESCRIPTION = 'Category and Salary Slab' THEN 'Category and Salary Slab' WHEN pay_mode.DESCRIPTION = 'Flat Amount for All' THEN 'Flat Amount for All' WHEN pay_mode.DESCRIPTION = 'Individual Sum Assured' THEN 'Individual Sum Assured'");
                queryBenefits.Append($@" WHEN pay_mode.DESCRIPTION = 'Salary Factor' THEN 'Salary Factor' WHEN pay_mode.DESCRIPTION = 'Salary Slab' THEN 'Salary Slab' ELSE '-' END SumCoveredBasis FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_BENEFIT_T ben ON (ben.ORG_ID = a.ORG_ID and ben.BRANCH_ID = a.BRANCH_ID and ben.product_code = a.product_code");
                queryBenefits.Append($@" and ben.sub_product_code = a.sub_product_code and ben.takaful_type = a.takaful_type and ben.document_type = a.document_type and ben.record_type = a.record_type and ben.document_no = a.document_no and ben.document_year = a.document_year and ben.issue_count = a.issue_count  and ben.endorsement_no = a.endorsement_no");
                queryBenefits.Append($@" and ben.application_id = a.application_id) LEFT OUTER JOIN (SELECT a.APPLICATION_ID, a.ORG_ID ,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T a , GEN_PARAM_SETUP_DTL_T b where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.SETUP_NAME='SUM INSURED BASIS') pay_mode  ON (pay_mode.ORG_ID = a.ORG_ID AND pay_mode.APPLICATION_ID='11'");
                queryBenefits.Append($@" AND pay_mode.ABBREVIATION=ben.SUM_INSURED_BASIS) LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_T c ON (c.ORG_ID = ben.ORG_ID and c.BRANCH_ID = ben.BRANCH_ID and c.product_code = ben.product_code and c.sub_product_code = ben.sub_product_code and c.takaful_type = ben.takaful_type and c.document_type = ben.document_type and c.record_type = ben.record_type and c.document_no = ben.document_no");
                queryBenefits.Append($@" and c.document_year = ben.document_year and c.issue_count = ben.issue_count and c.endorsement_no = ben.endorsement_no and c.application_id = ben.application_id) LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_SALARY_T S ON (S.ORG_ID = ben.ORG_ID and S.BRANCH_ID = ben.BRANCH_ID and S.product_code = ben.product_code and S.sub_product_code = ben.sub_product_code and S.takaful_type = ben.takaful_type");
                queryBenefits.Append($@" and S.document_type = ben.document_type and S.record_type = ben.record_type and S.document_no = ben.document_no and S.document_year = ben.document_year and S.issue_count = ben.issue_count and S.endorsement_no = ben.endorsement_no and S.application_id = ben.application_id) LEFT OUTER JOIN GLAS_DOC_BENEFIT_SALARY_T g ON (g.ORG_ID = ben.ORG_ID and g.BRANCH_ID = ben.BRANCH_ID and g.product_code = ben.product_code");
                queryBenefits.Append($@" and g.sub_product_code = ben.sub_product_code and g.takaful_type = ben.takaful_type and g.document_type = ben.document_type and g.record_type = ben.record_type and g.document_no = ben.document_no and g.document_year = ben.document_year and g.issue_count = ben.issue_count and g.endorsement_no = ben.endorsement_no and g.application_id = ben.application_id )");
                queryBenefits.Append($@" left outer join glas_client_category_t Cat on  (cat.ORG_ID= ben.ORG_ID and cat.CLIENT_CODE = a.pps_party_code and (cat.CATEGORY_CODE=case WHEN pay_mode.DESCRIPTION IN ( 'Category and Salary Slab') THEN S.CATEGORY_CODE else c.CATEGORY_CODE end)) where a.GDH_DOC_REFERENCE_NO =:masterRefNo and a.Document_type = :doctype and a.ISSUE_COUNT = :issuecount");
                queryBenefits.Append($@" ORDER BY case WHEN pay_mode.DESCRIPTION IN ( 'Category and Salary Slab','Category') THEN cat.category_desc else ''  end ASC");

                ReportDataSource BenefitDS = GetDataSet(queryBenefits.ToString(), "Benefit", GetDocumentParameters(masterRefNo, doctype, issuecount));
                rdlList.DataSources.Add(BenefitDS);

                // This is the same pivot query for TTD and MDEX as in getdata. The strings in the
                // IN list must match BENEFIT_DESC exactly, including the dash character, or that
                // column stays null.
                StringBuilder queryDoctorName = new StringBuilder($@"SELECT * FROM (SELECT benifit.BENEFIT_DESC,sum(ben.MONTHLY_MAX_AMOUNT) MONTHLY_MAX_AMOUNT FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_BENEFIT_T ben ON(ben.ORG_ID = a.ORG_ID");
                queryDoctorName.Append($@" and ben.BRANCH_ID = a.BRANCH_ID and ben.product_code = a.product_code and ben.sub_product_code = a.sub_product_code and ben.takaful_type = a.takaful_type and ben.document_type = a.document_type");
                queryDoctorName.Append($@" and ben.record_type = a.record_type and ben.document_no = a.document_no and ben.document_year = a.document_year and ben.issue_count = a.issue_count and ben.endorsement_no = a.endorsement_no");
                queryDoctorName.Append($@" and ben.application_id = a.application_id) LEFT OUTER  JOIN GLAS_BENEFIT_SETUP_T benifit ON (benifit.ORG_ID= ben.ORG_ID AND benifit.BENEFIT_CODE= ben.BENEFIT_CODE)");
                queryDoctorName.Append($@" WHERE {DBSyntax.NVL}(MONTHLY_MAX_AMOUNT,0)<> 0 AND a.GDH_DOC_REFERENCE_NO = :masterRefNo and a.Document_type = :doctype and a.ISSUE_COUNT = :issuecount");
                queryDoctorName.Append($@" GROUP BY benifit.BENEFIT_DESC) pivot (SUM(MONTHLY_MAX_AMOUNT) for BENEFIT_DESC  in ('Temporary Total Disability – Acc.' AS TTD, 'Medical Expenses' AS MDEX))");

                ReportDataSource TTDComexDS = GetDataSet(queryDoctorName.ToString(), "TTDComex", GetDocumentParameters(masterRefNo, doctype, issuecount));
                rdlList.DataSources.Add(TTDComexDS);
            }
            catch (Exception ex)
            {
                // The error is logged and then written to the HTTP response. It is not rethrown,
                // so the caller receives the model either way.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

            return rdlList;
        }
    }
}
