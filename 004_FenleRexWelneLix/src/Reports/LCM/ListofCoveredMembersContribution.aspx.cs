/*
 * Builds a covered-members report with contribution figures for one document. Query-string values
 * pick the org, reference number, document type and issue count, and are quoted into an Oracle
 * SELECT. The filled table is bound to the page's ReportViewer1 together with an RDLC file and a
 * User parameter. getdata runs only on first load. GetDataSet fills the table through a data
 * adapter and clears the viewer's data sources, so it must run before the new source is added.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using NameTable = System.Xml.NameTable;
using ReportDataSource = Microsoft.Reporting.WebForms.ReportDataSource;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.LCM
{
    public partial class ListofCoveredMembersContribution : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Data is loaded only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                getdata();
            }
        }

        public void getdata()
        {
            try
            {
                // Any of these keys may be absent and give null. EscapeSqlLiteral turns null into
                // empty text, so a missing key still yields a runnable query with an empty literal
                // in its place.
                string pps_no = Request.QueryString["r"];
                string client_branch = Request.QueryString["a"];
                string org_id = Request.QueryString["o"];
                string dpc = Request.QueryString["DPC"];
                string IC = Request.QueryString["IC"];
                string DT = Request.QueryString["DT"];
                ReportsWeb.DataSet1 dataSet1 = new ReportsWeb.DataSet1();
                ReportViewer reportViewer1 = new ReportViewer();
                reportViewer1.ProcessingMode = ProcessingMode.Local;
                reportViewer1.SizeToReportContent = true;

                // The left joins keep the header row when no client or insured item matches, so a
                // document with no items gives one row with null member columns. Load_Cont is the
                // sum of gross and basic contribution. Every filter is spliced in as a quoted
                // literal after its quotes are doubled, and ISSUE_COUNT is compared to a quoted
                // string.
                string getproposaldetails = "SELECT  \r\n    a.gdh_doc_reference_no Quotation_Id,\r\n    b.CLIENT_DESC  Participant_Name,\r\n    " +
                                            "to_char(a.gdh_issue_date,'dd/mon/yyyy') || ' to ' || to_char(a.gdh_expiry_date,'dd/mon/yyyy') Scheme_Period,\r\n    " +
                                            "i.plan_code Plan_Code,\r\n    i.first_name Name,\r\n    i.date_of_birth DOB,\r\n    i.age Age,\r\n    i.gender Gender," +
                                            "\r\n    i.relation_code Relationship,\r\n    i.sum_insured Req_Tak_Sum,\r\n    i.fcl App_Tak_Sum," +
                                            "\r\n    i.GROSS_CONTRIBUTION Cont,\r\n    i.basic_contribution Basic_Cont,\r\n    (i.GROSS_CONTRIBUTION) + (i.basic_contribution) Load_Cont\r\n    " +

                                            "\r\n\tFROM \r\n\tTK_DOC_HEADER_T a \r\n    " +
                                            "\r\n    LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)\r\n    " +
                                            "\r\n    left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID " +
                                            "and a.product_code = i.product_code and\r\n    a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type " +
                                            "and a.document_type = i.document_type and a.record_type = i.record_type\r\n    and a.document_no = i.document_no and " +
                                            "a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id " +
                                            "= i.application_id)\r\n    \r\n    where a.org_id = '" + EscapeSqlLiteral(org_id) + "' and a.GDH_DOC_REFERENCE_NO ='" + EscapeSqlLiteral(pps_no) + "' and " +
                                            "a.Document_type = '"+ EscapeSqlLiteral(DT) +"' and a.ISSUE_COUNT = '"+ EscapeSqlLiteral(IC) +"'";

                

                // GetDataSet also clears ReportViewer1's data sources, so it must be called before
                // the Add further down, or the new source would be wiped.
                ReportDataSource proposaldtQty = GetDataSet(getproposaldetails, "ListofCoveredMembersContributionDS");

                this.ReportViewer1.Visible = true;
                // The physical path of the application root is joined to a relative segment that
                // leads to the RDLC.
                ReportViewer1.LocalReport.ReportPath = Request.MapPath(Request.ApplicationPath) + "../Reports/LCM/ListofCoveredMembers(withcontributionbreakup).rdlc";
                ReportParameter[] pparam = new ReportParameter[1];
                // The name User must match a parameter declared in the RDLC. It takes the raw U
                // query value.
                pparam[0] = new ReportParameter("User", Request.QueryString["U"]);
                ReportViewer1.LocalReport.SetParameters(pparam);
                // The source name set in GetDataSet must equal the dataset name in the RDLC for
                // the report to bind these rows.
                ReportViewer1.LocalReport.DataSources.Add(proposaldtQty);
                reportViewer1.LocalReport.Refresh();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// DataAdapter.Fill opens and closes the connection itself. TableName names both the
        /// DataTable and the returned ReportDataSource. AcceptChanges marks the loaded rows as
        /// unchanged.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string TableName)
        {
            OracleConnection conn = new OracleConnection(ProjectGlobalValues.GetConnectionString());
            OracleDataAdapter adp = new OracleDataAdapter(query, conn);
            DataTable dt = new DataTable();
            adp.Fill(dt);
            dt.TableName = TableName;
            dt.AcceptChanges();
            ReportDataSource rds = new ReportDataSource();
            ReportViewer1.LocalReport.DataSources.Clear();
            rds.Name = TableName;
            rds.Value = dt;
            return rds;
        }

        /// <summary>
        /// Null becomes empty text and each single quote is doubled, so a'b becomes a''b and stays
        /// one literal inside the surrounding quotes.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
