/*
 * Shows a group life bill support report: a header plus one row per insured member, read from
 * Oracle for the bill picked by query-string values. Page_Load calls getdata on the first request
 * only. getdata reads the query string and builds a fresh set of bind parameters from o, r, DT and
 * IC for each of two queries. It runs both through the private GetDataSet overload, which fills a
 * DataTable and wraps it as a named ReportDataSource. Finally it sets the report path and the
 * UserName report parameter, and attaches both sources only after both queries have run.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Oracle.ManagedDataAccess.Client;
using Microsoft.Reporting.WebForms;
using System.Data;

namespace FenleRex.WelneLix.Reports.GLB
{
    public partial class GroupLifeBillSupport : System.Web.UI.Page
    {
        /// <summary>
        /// Runs a query that has no bind variables by passing an empty parameter array to the
        /// overload below.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string TableName)
        {
            return GetDataSet(query, TableName, new OracleParameter[0]);
        }

        private ReportDataSource GetDataSet(string query, string TableName, OracleParameter[] parameters)
        {
            OracleConnection myConnection = new OracleConnection(ConfigurationManager.AppSettings["constr"].ToString());
            OracleDataAdapter myCommand = new OracleDataAdapter(query, myConnection);
            // Binds by name rather than by position, so the order of the array need not match the
            // order of the placeholders in the SQL.
            myCommand.SelectCommand.BindByName = true;
            myCommand.SelectCommand.Parameters.AddRange(parameters);
            DataTable dsAPI = new DataTable();
            myCommand.Fill(dsAPI);
            dsAPI.TableName = TableName;
            dsAPI.AcceptChanges();
            ReportDataSource rds1;
            rds1 = new ReportDataSource();

            // Clears the viewer's whole source collection on every call, not just an entry with
            // the same name.
            ReportViewer1.LocalReport.DataSources.Clear();
            // The datasource name that you gave in the report when you created the data source.
            rds1.Name = TableName;
            rds1.Value = dsAPI;
            return rds1;
        }

        /// <summary>
        /// Maps o, r, DT and IC to :orgId, :refNo, :docType and :issueCount. A null, as when the
        /// query-string key is absent, becomes DBNull. Because the WHERE clauses compare with =,
        /// the queries then match no rows.
        /// </summary>
        private static OracleParameter[] GetBillParameters(string o, string r, string DT, string IC)
        {
            return new OracleParameter[]
            {
                new OracleParameter("orgId", (object)o ?? DBNull.Value),
                new OracleParameter("refNo", (object)r ?? DBNull.Value),
                new OracleParameter("docType", (object)DT ?? DBNull.Value),
                new OracleParameter("issueCount", (object)IC ?? DBNull.Value)
            };
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Runs only on the first request, so postbacks do not repeat the two queries.
                getdata();
            }
        }
        public void getdata()
        {
            try
            {

                string r = Request.QueryString["r"];
                string a = Request.QueryString["a"];
                string o = Request.QueryString["o"];
                string DPC = Request.QueryString["DPC"];
                string IC = Request.QueryString["IC"];
                string DT = Request.QueryString["DT"];
                string cid = Request.QueryString["CID"];
                string UserName = Request.QueryString["UN"];

                //--------------------------For Master Table Providing HeaderDetails
                string Query1 = "SELECT " +
                    "a.GDH_DOC_REFERENCE_NO BillNo," +
                    "nvl(b.CLIENT_DESC, '-')  ParticipantName," +
                    "nvl(to_char(a.GDH_COMM_DATE, 'dd-Mon-yyyy'), '-') || ' to ' || nvl(to_char(a.gdh_expiry_date, 'dd-Mon-yyyy'), '-') SchemePeriodFrom," +
                    "nvl(bu.bus_unit_desc, '-') BranchName," +
                    "'-' BillFrom," +
                    "'All' BenefitDesc" +
                    " FROM TK_DOC_HEADER_T a " +
                    "LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID 	AND a.PPS_PARTY_CODE = b.CLIENT_CODE)" +
                    "left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and" +
                    "	a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type" +
                    "	and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)" +
                    "	LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)" +
                    "WHERE a.ORG_ID=:orgId AND a.GDH_DOC_REFERENCE_NO =:refNo and a.Document_type = :docType and a.ISSUE_COUNT = :issueCount";
                // The header left-joins insured items on the full document key and business units
                // through each item's branch. It therefore yields at least one row per matching
                // insured item, or one row with null item data when there are none, rather than a
                // single header row.
                ReportDataSource rds1 = GetDataSet(Query1, "HeaderDetails", GetBillParameters(o, r, DT, IC));


                //---------------------Work For DataSet 2

                string Query2 = "select " +
                "initcap(i.FIRST_NAME) MemberName,"+
                "i.item_no CertificateNo,"+
                "to_char(i.DATE_OF_BIRTH, 'dd-Mon-yyyy') DOB," +
	            "i.age Age,"+
	            "to_char(a.GDH_EXPIRY_DATE, 'dd-Mon-yyyy') PolicyEndDate," +
	            "i.RELATION_CODE Relation," +
	            "sum(nvl(i.SUM_INSURED, 0)) TakafulSumRequested," +
	            "i.GROSS_CONTRIBUTION Contribution,"+
	            "'-' QuarterStartDate," +
	            "'-' QuarterEndDate," +
	            "to_char(i.joining_date, 'dd-Mon-yyyy') EffectiveDate," +
	            "CASE WHEN nvl(i.SUM_INSURED,0) > nvl(i.FCL,0) THEN i.FCL ELSE i.SUM_INSURED END AS TakafulSumApprove," +
	            "i.PERSONAL_ID EmpID" +
	            " FROM TK_DOC_HEADER_T a" +
	            " left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and" +
                " a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type" +
                " and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)" +
                " LEFT OUTER JOIN GLAS_CLIENT_CATEGORY_T c ON (a.org_id = c.ORG_ID AND i.category_code = c.CATEGORY_CODE)"+
                " WHERE a.ORG_ID=:orgId AND a.GDH_DOC_REFERENCE_NO =:refNo and a.Document_type = :docType and a.ISSUE_COUNT = :issueCount"+
                " GROUP BY i.FIRST_NAME,i.item_no,i.DATE_OF_BIRTH,i.age,a.GDH_EXPIRY_DATE,i.RELATION_CODE,i.GROSS_CONTRIBUTION,i.joining_date,i.PERSONAL_ID,i.SUM_INSURED,i.FCL";

                // Grouping by every selected item column, SUM_INSURED included, merges only items
                // that are identical in all of them and sums their amounts: two such rows of
                // 100,000 give one row with TakafulSumRequested 200,000. TakafulSumApprove caps
                // the sum at FCL: 600,000 against an FCL of 500,000 gives 500,000, while 400,000
                // stays 400,000.
                ReportDataSource rds2 = GetDataSet(Query2, "BillDetail", GetBillParameters(o, r, DT, IC));



                ReportViewer1.Visible = true;
                // The .rdlc path starts at the physical application root and then goes one
                // directory up through "../".
                ReportViewer1.LocalReport.ReportPath = Request.MapPath(Request.ApplicationPath) + "../Reports/GLB/GroupLifeBillSupport.rdlc";
                //Array to hold 1 Parameter
                ReportParameter[] rptParams = new ReportParameter[1];
                //Create New Parameter
                rptParams[0] = new ReportParameter("UserName", UserName);
                //Add Parameters To Report
                ReportViewer1.LocalReport.SetParameters(rptParams);

                ReportViewer1.LocalReport.DataSources.Add(rds1);
                ReportViewer1.LocalReport.DataSources.Add(rds2);
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
