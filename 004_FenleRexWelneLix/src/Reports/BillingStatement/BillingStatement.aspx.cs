/*
 * Builds a billing statement report for one master reference from posted form values, using a
 * local report definition with per-branch subreports. On first load it runs a header query and a
 * benefits query, joins the benefit names into one text parameter, and passes both tables and the
 * period, branch and bill-type parameters to a shared report helper. The list of report data
 * sources is a field shared with the subreport handler. Each subreport instance later raises an
 * event carrying a branch name, and the handler runs seven branch-level queries (installments,
 * deletions, additions, underwriting updates, financial changes, receipts and previous balance)
 * and hands all pending data sources to that subreport.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.BillingStatement
{
    public partial class BillingStatement : System.Web.UI.Page
    {
        /// <summary>
        /// Newline-joined text of the BENEFITS column, rebuilt from scratch by SetBenefits or by
        /// GetDataSet for the BillStatementDT2 table, and sent to the report as the Benefits
        /// parameter.
        /// </summary>
        public string BenefitsDesc = "";
        List<string> Branches = new List<string>();
        /// <summary>
        /// Data sources waiting to be handed to the report; Page_Load fills it for the main report
        /// and the subreport handler adds to it, drains it and replaces it.
        /// </summary>
        private List<ReportDataSource> DataSources = new List<ReportDataSource>();
        /// <summary>
        /// Carries the data sources and parameters into ReportHelper.PrepareReport; its DataSources
        /// property is given this page's list object itself, not a copy.
        /// </summary>
        private RdlcReportModel Reportmodel = new RdlcReportModel();

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil; null passes through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs the query, names the resulting table, and wraps it in a ReportDataSource whose Name
        /// must match a dataset name in the report definition. For the table named BillStatementDT2
        /// it also rebuilds BenefitsDesc, in the same way SetBenefits does.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dataTable = DB.ExecuteQuery(query);
            dataTable.TableName = DataTableName;
            if (DataTableName == "BillStatementDT2")
            {
                BenefitsDesc = "";
                int cnt = 0;
                foreach (DataRow dr in dataTable.Rows)
                {
                    // A separator goes only before the second and later rows, so there is no
                    // leading or trailing newline; an empty table leaves BenefitsDesc empty.
                    if (cnt > 0)
                        BenefitsDesc += Environment.NewLine;

                    BenefitsDesc += dr["BENEFITS"].ToString();
                    cnt++;

                }

            }
            // Marks every row as unchanged, so the table holds no pending row edits when the
            // report reads it.
            dataTable.AcceptChanges();

            ReportDataSource dataSource = new ReportDataSource();
            dataSource.Name = DataSetName;
            dataSource.Value = dataTable;
            return dataSource;
        }

        /// <summary>
        /// Joins the BENEFITS value of each row with Environment.NewLine, in row order. For rows
        /// "Death" and "Disability" the result is "Death", a newline, then "Disability".
        /// BenefitsDesc is reset first, so repeated calls never pile up text.
        /// </summary>
        public void SetBenefits(DataTable dt)
        {
            BenefitsDesc = "";
            int cnt = 0;
            foreach (DataRow dr in dt.Rows)
            {
                if (cnt > 0)
                    BenefitsDesc += Environment.NewLine;

                BenefitsDesc += dr["BENEFITS"].ToString();
                cnt++;

            }
        }


        /// <summary>
        /// Runs the query and returns its table with all rows accepted, without naming it or
        /// wrapping it for the report.
        /// </summary>
        public DataTable GetDataTable(string query)
        {
            DataTable dataTable = DB.ExecuteQuery(query);

            dataTable.AcceptChanges();

            return dataTable;
        }

        /// <summary>
        /// Work happens only on the first request; a postback rebuilds nothing and attaches no
        /// subreport handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Every field read here must be present in the posted form: a missing key gives
                // null, and the ToString call then throws.
                string AppId = Request.Form["AppId"].ToString();
                // IC, OrgId and MasterRef are placed inside quoted literals in the queries below,
                // so they pass through SqlText first.
                string IC = SqlText(Request.Form["IC"].ToString());
                string OrgId = SqlText(Request.Form["OrgId"].ToString());
                string DateFrom = Request.Form["DateFrom"].ToString();
                string DateTo = Request.Form["DateTo"].ToString();
                string MasterRef = SqlText(Request.Form["MasterRef"].ToString());
                string Branch = Request.Form["Branch"].ToString();
                string BillType = Request.Form["BillType"].ToString();

                // Header query: one distinct row per item branch of the policy document, with
                // client, branch-contact, address, city, payment-mode and branch names. NVL turns
                // each missing value into '-'. The payment-mode description comes from the
                // 'PAYMENT MODE' parameter setup under the global parameter application id. Dates
                // are formatted as text with the shared DD-MON-YYYY pattern.
                string query = "SELECT Distinct ITEM_BRANCH_ID, to_char(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE, to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE, \r\n                " +
                    DBSyntax.NVL + "(a.MASTER_REF_NO, '-') GDH_DOC_REFERENCE_NO,\r\n\t            --" + DBSyntax.NVL + "(sp.description, '-') SubProduct,\r\n\t            " + DBSyntax.NVL + "(e.contact_name, '-') contact_name,\r\n\t            " + DBSyntax.NVL + "(e.designation, '-') designation,\r\n                " + DBSyntax.NVL + "(ea.address1, '-') CompanyAddress,\r\n                " + DBSyntax.NVL + "(ea.address2, '-') CompanyAddress2,\r\n                --" + DBSyntax.NVL + "(s.state_name, '-') State,\r\n                " + DBSyntax.NVL + "(t.city_name, '-') City,\r\n                " + DBSyntax.NVL + "(b.CLIENT_DESC, '-') Name_of_Participan,\r\n                " + DBSyntax.NVL + "(to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') || ' to '  Scheme_Period,\r\n                '-' Billing_Period,\r\n                initcap( " + DBSyntax.NVL + "(nob3.description, '-')) Mode_of_Payment,\r\n    \t\t\t" + DBSyntax.NVL + "(bu.bus_unit_desc, '-') BranchName\r\n\t            FROM TK_DOC_HEADER_T a \r\n\t            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and\r\n            \ta.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type\r\n            \tand a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)\r\n\t            LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)\r\n\t            LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)\r\n\t\t\t\tLEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID AND e.CLIENT_CODE = b.CLIENT_CODE AND e.BUS_UNIT_CODE = bu.BUS_UNIT_CODE)\r\n\t            --LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (a.org_id = sp.ORG_ID AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE )\r\n            \tLEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (ea.org_id = bu.org_id AND bu.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')\r\n            \t--LEFT OUTER JOIN COUNTRY con ON ( a.org_id = bu.org_id AND con.COUNTRY_CODE = bu.COUNTRY_CODE)\r\n            \t--LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = bu.org_id AND s.STATE_CODE = bu.STATE_CODE)\r\n\t            LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = bu.org_id AND t.STATE_CODE = bu.STATE_CODE AND t.CITY_CODE = bu.CITY_CODE)\r\n\t            LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM\r\n\t            GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f\r\n\t            where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID\r\n\t            and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = a.payment_mode)\r\n                WHERE a.ORG_ID='" + OrgId + "' AND a.MASTER_REF_NO ='" + MasterRef + "' " +
                    "and a.Document_type = 'P' and a.ISSUE_COUNT  = '" + IC + "' and \r\n\t\t\t\tCATEGORY='P' and CONTACT_TYPE ='P' ";
                // "All" and "CMB" leave the header unfiltered by branch. Any other value is
                // converted with to_number, so it must be numeric text or the database rejects the
                // query.
                if (Branch != "All" && Branch != "CMB")
                {
                    query += " AND I.ITEM_BRANCH_ID = to_number('" + SqlText(Branch) + "')";
                }


                DataTable dataTable = DB.ExecuteQuery(query);
                // The dataset name "BillStatement1" must match the dataset the report definition
                // binds to.
                DataSources.Add(ReportHelper.GetDataSet(dataTable, "BillStatement1"));

                // Benefits query: benefit descriptions for the base document only (ENDORSEMENT_NO
                // = 0), with LOADING_PERCENT summed per benefit.
                string query2 = "SELECT Distinct \r\n                map.display_order, " + DBSyntax.NVL + "(c.benefit_desc, '-') Benefits, SUM(LOADING_PERCENT) LOADING\r\n         \t\tFROM TK_DOC_HEADER_T a \r\n                inner join GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and a.product_code = ben.product_code and\r\n                a.sub_product_code = ben.sub_product_code and a.takaful_type = ben.takaful_type and a.document_type = ben.document_type and a.document_no = ben.document_no \r\n                and a.record_type = ben.record_type and a.document_year = ben.document_year and a.issue_count = ben.issue_count and a.endorsement_no = ben.endorsement_no \r\n                and a.application_id = ben.application_id) \r\n                LEFT OUTER JOIN  GLAS_BENEFIT_SETUP_T c ON (ben.org_id = c.org_id and ben.application_id = c.application_id and ben.benefit_code = c.benefit_code )\r\n                LEFT OUTER JOIN  GLAS_SUB_PROD_BENEFIT_MAP_T map ON (map.org_id = ben.org_id and map.main_product_code = ben.product_code and map.sub_product_code = ben.sub_product_code \r\n                and map.benefit_code = ben.benefit_code)\r\n                WHERE a.ORG_ID='" + OrgId + "' AND a.MASTER_REF_NO ='" + MasterRef + "' and a.Document_type = 'P'  and a.ENDORSEMENT_NO = 0 and a.ISSUE_COUNT = '" + IC + "'";

                // Grouping by display order and description gives one row per benefit, and the
                // ORDER BY sets the order of the lines in the Benefits text built below.
                query2 += " group by map.display_order,benefit_desc order by map.display_order ";

                DataTable dataTable2 = DB.ExecuteQuery(query2);
                DataSources.Add(ReportHelper.GetDataSet(dataTable2, "BillStatement2"));
                // Builds BenefitsDesc from the same rows that were just registered as
                // BillStatement2. It has to run before the parameter list is built, or the
                // Benefits parameter would be empty.
                SetBenefits(dataTable2);

                ReportViewer1.Visible = true;
                // The report definition is resolved relative to this page's folder on the server.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("BillingStatement.rdlc");

                List<ReportParameter> reportParameters = new List<ReportParameter>();
                // Parameter names have to match the parameters declared in the report definition.
                reportParameters.Add(new ReportParameter("Benefits", BenefitsDesc));
                reportParameters.Add(new ReportParameter("PeriodStart", DateFrom));
                reportParameters.Add(new ReportParameter("PeriodEnd", DateTo));
                reportParameters.Add(new ReportParameter("Branch", Branch));
                reportParameters.Add(new ReportParameter("BillType", BillType));



                // Hands over the field list itself, so anything added to DataSources later is
                // still visible through Reportmodel until the handler swaps in a new list.
                Reportmodel.DataSources = DataSources;
                Reportmodel.ReportParameters = reportParameters.ToArray();


                ReportHelper.PrepareReport(Reportmodel, ReportViewer1, null);

                // Each subreport instance raises SubreportProcessing and receives its data through
                // GetRecords. The handler is attached only on the first request, together with the
                // rest of the setup.
                ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetRecords);
            }
        }

        /// <summary>
        /// Subreport data supplier: it reads the subreport's BranchName parameter, builds that
        /// branch's tables, and adds them to the subreport's data sources under fixed names.
        /// </summary>
        private void GetRecords(object sender, SubreportProcessingEventArgs e)
        {

            try
            {
                // Only the first value of the BranchName parameter is used; a subreport without
                // that parameter throws here.
                string BranchName = e.Parameters["BranchName"].Values[0];
                // Runs all seven branch-level queries against the form values of the current
                // request; each table has already been named inside the DataSet.
                DataSet dataSet = GetRecords(BranchName);
                // Tables are looked up by the names set in GetRecords(string), so the Tables.Add
                // order there does not matter. Renaming a table on either side alone makes this
                // lookup return null.
                DataTable dataTable = dataSet.Tables["BillStatement3"];
                DataSources.Add(ReportHelper.GetDataSet(dataTable, "BillStatement3"));

                DataTable dataTable2 = dataSet.Tables["BillStatement4"];
                DataSources.Add(ReportHelper.GetDataSet(dataTable2, "BillStatement4"));

                DataTable dataTable3 = dataSet.Tables["BillStatement5"];
                DataSources.Add(ReportHelper.GetDataSet(dataTable3, "BillStatement5"));

                DataTable dataTable4 = dataSet.Tables["BillStatement6"];
                DataSources.Add(ReportHelper.GetDataSet(dataTable4, "BillStatement6"));

                DataTable dataTable5 = dataSet.Tables["BillStatement7"];
                DataSources.Add(ReportHelper.GetDataSet(dataTable5, "BillStatement7"));

                DataTable dataTable6 = dataSet.Tables["BillStatement8"];
                DataSources.Add(ReportHelper.GetDataSet(dataTable6, "BillStatement8"));

                DataTable dataTable7 = dataSet.Tables["BillStatementPrevBal"];
                DataSources.Add(ReportHelper.GetDataSet(dataTable7, "BillStatementPrevBal"));


                // At this point the list holds every source added since it was last reset: on the
                // first call this includes BillStatement1 and BillStatement2 from Page_Load, plus
                // the BillStatement5 entry added inside GetRecords(string), followed by the seven
                // added above.
                foreach (ReportDataSource item in DataSources)
                {
                    e.DataSources.Add(item);
                }
                // Replacing the list means the next subreport instance starts with an empty list
                // and receives only its own branch's tables.
                DataSources = new List<ReportDataSource>();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds one DataSet for one branch name. Each query filters on the same organisation,
        /// master reference, issue count and document type 'P', plus the branch description; most
        /// also filter on a post-date range from the form.
        /// </summary>
        private DataSet GetRecords(string BranchName)
        {
            try
            {
                DataSet dataSet = new DataSet();

                // The branch name comes from report parameter data and is placed inside quoted
                // literals, so it passes through SqlText like the form values.
                BranchName = SqlText(BranchName);
                string AppId = SqlText(Request.Form["AppId"].ToString());
                string IC = SqlText(Request.Form["IC"].ToString());
                string OrgId = SqlText(Request.Form["OrgId"].ToString());
                string DateFrom = SqlText(Request.Form["DateFrom"].ToString());
                string DateTo = SqlText(Request.Form["DateTo"].ToString());
                string MasterRef = SqlText(Request.Form["MasterRef"].ToString());
                string Branch = Request.Form["Branch"].ToString();
                string query = "";

                // Installment lines for posted original records (record_type 'O', posting tag 'Y',
                // endorsement 0) with active items (status 'N' or null) in this branch. SrNo
                // numbers the rows 1, 2, 3 in due-date order. DateFrom and DateTo are quoted text,
                // so they must be in a form the database can compare with POST_DATE.
                query = $"SELECT \r\n\t\t\t\tROW_NUMBER() OVER (ORDER BY ins.due_date ASC) AS SrNo,\r\n                count({DBSyntax.NVL}(i.ITEM_STATUS,'N'))  NoofLives,\r\n\t\t\t    to_char(ins.due_date, '{DateFormats.DD_MON_YYYY_DASH}') DueDate, \r\n\t\t\t\t{DBSyntax.NVL}(to_number(ins.GROSS_CONTRIBUTION),0) Amount,\r\n\t\t\t\t{DBSyntax.NVL}(ins.GROSS_CONTRIBUTION,0) Total\r\n                ,SUm({DBSyntax.NVL}(i.approved_sa,0)) SUM_INSURED,{DBSyntax.NVL}(to_char(a.GDH_COMM_DATE, '{DateFormats.DD_MON_YYYY_DASH}'), '-') || ' to '  Scheme_Period\r\n                ,initcap( {DBSyntax.NVL}(nob3.description, '-')) Mode_of_Payment\r\n\t            FROM TK_DOC_HEADER_T a \r\n\t            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and\r\n            \ta.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type\r\n            \tand a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id )\r\n            \tLEFT OUTER JOIN  GLAS_DOC_ITEM_BRANCH_INSTMT_T ins on (ins.ORG_ID = a.ORG_ID and ins.BRANCH_ID = a.BRANCH_ID and ins.product_code = a.product_code and\r\n            \tins.sub_product_code = a.sub_product_code and ins.takaful_type = a.takaful_type and ins.document_type = a.document_type and ins.record_type = a.record_type\r\n            \tand ins.document_no = a.document_no and ins.document_year = a.document_year and ins.issue_count = a.issue_count and ins.endorsement_no = a.endorsement_no and ins.application_id = a.application_id AND INS.item_branch_id = i.item_branch_id)\r\n                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)\r\n                LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM\r\n\t\t\t\tGEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f\r\n\t\t\t\twhere e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID\r\n\t\t\t\tand e.SETUP_NAME='PAYMENT MODE'  and e.APPLICATION_ID ='{ProjectGlobalValues.GlobalParameterAppId.ToString() }' and e.Org_id='{OrgId}') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID ='{ProjectGlobalValues.GlobalParameterAppId.ToString() }' AND nob3.ABBREVIATION = a.payment_mode)\r\n\t\t\t\tWHERE a.ORG_ID='{OrgId}' and a.record_type='O'  and  {DBSyntax.NVL}(a.posting_tag,'N') = 'Y' and a.endorsement_no =0 AND a.MASTER_REF_NO ='{MasterRef}' and {DBSyntax.NVL}(i.ITEM_STATUS,'N') ='N' and a.Document_type = 'P' and a.ISSUE_COUNT = '{IC}'\r\n\t\t\t\tand bu.BUS_UNIT_DESC= '{BranchName}' and  ins.post_date between '{DateFrom}' and '{DateTo}'  ";
                // Grouping on due date and contribution gives one line per installment amount,
                // with the number of lives and the summed approved sum insured on that line.
                query += "\r\n                GROUP BY a.GDH_COMM_DATE,ins.due_date,ins.GROSS_CONTRIBUTION,nob3.description,ins.GROSS_CONTRIBUTION ";
                DataTable dataTable = DB.ExecuteQuery(query);
                // With no installments in range, a single row from dual with zero lives, amount
                // and sum insured stands in, so the subreport still gets one row.
                if (dataTable.Rows.Count == 0)
                {
                    query = $@"SELECT ROW_NUMBER() OVER (ORDER BY 1 ASC) AS SrNo, 0 NoofLives, 0 Amount, 0 SUM_INSURED from dual";
                    dataTable = DB.ExecuteQuery(query);
                }
                dataTable.TableName = "BillStatement3";

                // Deleted lives: the first branch of the union counts items with status 'D' on
                // posted endorsements that have an installment posted in range, and sums their sum
                // insured. The second branch sums contribution after discount for modify, increase
                // and pro-rata alterations. The outer sums with NVL return a single row, with 0
                // when nothing matches.
                string query4 = $@"SELECT {DBSyntax.NVL}(sum (item_cnt) , 0) DelNoofLives, {DBSyntax.NVL}(SUM (SI), 0) SUM_INSURED, {DBSyntax.NVL}(SUM (gc), 0) DelAmount
                FROM (SELECT 0 gc, sum({DBSyntax.NVL}(i.sum_insured,0)) SI, COUNT (i.item_no) item_cnt 
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type
                AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='{OrgId}' AND a.MASTER_REF_NO ='{MasterRef}' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '{IC}'
                AND bu.BUS_UNIT_DESC = '{BranchName}' AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND i.ITEM_STATUS = 'D' AND a.Application_Id = '{AppId}'
                and exists (
                select 'x' from GLAS_DOC_ITEM_BRANCH_INSTMT_T ins where I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code
                AND i.sub_product_code = ins.sub_product_code AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type AND i.record_type = ins.record_type
                AND i.document_no = ins.document_no AND i.document_year = ins.document_year AND i.issue_count = ins.issue_count AND i.endorsement_no = iNS.endorsement_no
                AND i.application_id = ins.application_id AND ins.ITEM_BRANCH_ID = i.ITEM_BRANCH_ID AND ins.POST_DATE BETWEEN '{DateFrom}' and '{DateTo}')
                union 
                SELECT sum({DBSyntax.NVL}(i.gross_cont_after_disc,0)) gc, 0 SI, 0 item_cnt
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no
                AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='{OrgId}' AND a.MASTER_REF_NO ='{MasterRef}' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '{IC}'
                AND bu.BUS_UNIT_DESC = '{BranchName}' AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND a.alteration_type in ('ALT_MODIFY','ALT_INC','ALT_PRO','ALT_PRO_NR')
                AND a.Application_Id = '{AppId}' AND i.POST_DATE BETWEEN '{DateFrom}' and '{DateTo}') ";
                DataTable dataTable4 = DB.ExecuteQuery(query4);
                dataTable4.TableName = "BillStatement4";

                // Additions work the same way as the deletion totals, but count items with status
                // 'N' on endorsements and take the contribution from ALT_ADD alterations only.
                query = $@"SELECT {DBSyntax.NVL}(sum (item_cnt) , 0) AddNoofLives, {DBSyntax.NVL}(SUM (SI), 0) AddSumInsured, {DBSyntax.NVL}(SUM (gc), 0) AddAmount
                FROM (SELECT 0 gc, sum({DBSyntax.NVL}(i.sum_insured,0)) SI, COUNT (i.item_no) item_cnt
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type
                AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='{OrgId}' AND a.MASTER_REF_NO ='{MasterRef}' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '{IC}'
                and bu.BUS_UNIT_DESC= '{BranchName}' AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND i.ITEM_STATUS = 'N' AND a.Application_Id = '{AppId}'
                and exists (
                select 'x' from GLAS_DOC_ITEM_BRANCH_INSTMT_T ins
                where I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code AND i.sub_product_code = ins.sub_product_code
                AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type AND i.record_type = ins.record_type AND i.document_no = ins.document_no
                AND i.document_year = ins.document_year AND i.issue_count = ins.issue_count AND i.endorsement_no = iNS.endorsement_no AND i.application_id = ins.application_id
                AND ins.ITEM_BRANCH_ID = i.ITEM_BRANCH_ID AND ins.POST_DATE BETWEEN '{DateFrom}' and '{DateTo}')
                union 
                SELECT sum({DBSyntax.NVL}(i.gross_cont_after_disc,0)) gc, 0 SI, 0 item_cnt
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID
                AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type
                AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no
                AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id) 
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='{OrgId}' AND a.MASTER_REF_NO ='{MasterRef}' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '{IC}'
                and bu.BUS_UNIT_DESC= '{BranchName}' AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND a.alteration_type in ('ALT_ADD')
                AND a.Application_Id = '{AppId}' AND i.POST_DATE BETWEEN '{DateFrom}' and '{DateTo}') ";
                DataTable dataTable5 = DB.ExecuteQuery(query);
                // This table goes into DataSources directly, as well as into the DataSet later, so
                // the handler finds a BillStatement5 entry already in its list.
                DataSources.Add(ReportHelper.GetDataSet(dataTable5, "BillStatement5"));
                dataTable5.TableName = "BillStatement5";

                // Underwriting updates: items with status 'U' on ALT_UNDWT endorsements, summing
                // the approved underwriting sum insured, with contribution taken from ALT_UNDWT
                // installments posted in range.
                query = $@"SELECT {DBSyntax.NVL}(sum (item_cnt) , 0) UpdateNoofLives, {DBSyntax.NVL}(SUM (SI), 0) UpdateSumInsured, {DBSyntax.NVL}(SUM (gc), 0) UpdateAmount
                FROM (SELECT 0 gc, sum(nvl(i.approved_uw_sa,0)) SI, COUNT (i.item_no) item_cnt 
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type
                AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='{OrgId}' AND a.MASTER_REF_NO ='{MasterRef}' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '{IC}'
                and bu.BUS_UNIT_DESC= '{BranchName}' AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND a.Application_Id = '{AppId}' AND i.ITEM_STATUS = 'U' AND a.ALTERATION_TYPE = 'ALT_UNDWT'
                and exists (
                select 'x' from GLAS_DOC_ITEM_BRANCH_INSTMT_T ins where I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code AND i.sub_product_code = ins.sub_product_code
                AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type AND i.record_type = ins.record_type AND i.document_no = ins.document_no AND i.document_year = ins.document_year
                AND i.issue_count = ins.issue_count AND i.endorsement_no = iNS.endorsement_no AND i.application_id = ins.application_id AND ins.ITEM_BRANCH_ID = i.ITEM_BRANCH_ID                        
                AND ins.POST_DATE BETWEEN '{DateFrom}' and '{DateTo}')
                union 
                SELECT sum({DBSyntax.NVL}(i.gross_cont_after_disc,0)) gc, 0 SI, 0 item_cnt
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no
                AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='{OrgId}' AND a.MASTER_REF_NO ='{MasterRef}' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '{IC}'
                and bu.BUS_UNIT_DESC= '{BranchName}' AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND a.alteration_type in ('ALT_UNDWT')
                AND a.Application_Id = '{AppId}' AND i.POST_DATE BETWEEN '{DateFrom}' and '{DateTo}')";

                DataTable dataTable6 = DB.ExecuteQuery(query);
                dataTable6.TableName = "BillStatement6";

                // Financial changes: for FINANCIAL alterations whose original item status is 'U',
                // each group counts distinct items as negative when the record type is 'D'. So 5
                // lives in one group and 3 in a 'D' group give ChangeNoofLives 5 - 3 = 2.
                // Contribution comes from the installment row of the matching record type and
                // serial number.
                query = $@"SELECT sum(item_no_cnt)  ChangeNoofLives, {DBSyntax.NVL}(sum(ch_sum_insured),0) ChangeSumInsured, {DBSyntax.NVL}(sum (gc), 0) ChangeAmount
                FROM (SELECT I.ORG_ID, i.RECORD_type, I.BRANCH_ID, I.product_code, i.sub_product_code, i.takaful_type, i.document_type, i.document_no, i.document_year, i.issue_count, i.endorsement_no, i.application_id,
                INS.item_BRANCH_ID, ins1.gross_cont_after_disc gc, sum(i.sum_insured) ch_sum_insured, COUNT(DISTINCT i.item_no ) * case i.RECORD_type when 'D' THEN -1 ELSE 1 END  item_no_cnt
                FROM GLAS_DOC_INSURED_ITEMS_T i 
                LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T ia ON (ia.ORG_ID = i.ORG_ID AND ia.BRANCH_ID = i.BRANCH_ID AND ia.product_code = i.product_code AND ia.sub_product_code = i.sub_product_code AND ia.takaful_type = i.takaful_type
                AND ia.document_type = i.document_type AND ia.record_type = 'O' AND ia.document_no = i.document_no AND ia.document_year = i.document_year AND ia.issue_count = i.issue_count AND ia.endorsement_no = i.endorsement_no 
                AND ia.application_id = i.application_id AND ia.ITEM_NO = i.item_no)
                LEFT OUTER JOIN TK_DOC_HEADER_T a ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type 
                AND a.document_type = i.document_type AND a.record_type = 'O' AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no
                AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T ins ON (I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code AND i.sub_product_code = ins.sub_product_code 
                AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type AND ins.record_type  ='O' AND i.document_no = ins.document_no AND i.document_year = ins.document_year AND i.issue_count = ins.issue_count 
                AND i.endorsement_no = iNS.endorsement_no AND i.application_id = ins.application_id AND ins.ITEM_BRANCH_ID = i.ITEM_BRANCH_ID)
                LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T ins1 ON (ins.ORG_ID = ins1.ORG_ID AND ins.BRANCH_ID = ins1.BRANCH_ID AND ins.product_code = ins1.product_code AND ins.sub_product_code = ins1.sub_product_code
                AND ins.takaful_type = ins1.takaful_type AND ins.document_type = ins1.document_type AND i.RECORD_TYPE= ins1.record_type AND ins.document_no = ins1.document_no AND ins.document_year = ins1.document_year 
                AND ins.issue_count = ins1.issue_count AND ins.endorsement_no = iNS1.endorsement_no AND ins.application_id = ins1.application_id AND ins.ITEM_BRANCH_ID= ins1.ITEM_BRANCH_ID and ins.serial_no=ins1.serial_no)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='{OrgId}' AND a.MASTER_REF_NO ='{MasterRef}' AND a.Document_type = 'P' AND a.POSTING_TAG = 'Y' AND a.ISSUE_COUNT = '{IC}'
                and bu.BUS_UNIT_DESC= '{BranchName}' AND I.record_type NOT IN ('O','P') AND a.ENDORSEMENT_NO > 0 AND ia.ITEM_STATUS = 'U' AND a.ALTERATION_TYPE = 'FINANCIAL' 
                and ins.POST_DATE between '{DateFrom}' and '{DateTo}' and a.Application_Id='{AppId}'
                GROUP BY I.ORG_ID, i.RECORD_type, I.BRANCH_ID, I.product_code, i.sub_product_code, i.takaful_type, i.document_type, i.document_no, i.document_year, i.issue_count, i.endorsement_no,
                i.application_id, INS.item_BRANCH_ID,ins1.gross_cont_after_disc) i";

                DataTable dataTable7 = DB.ExecuteQuery(query);
                dataTable7.TableName = "BillStatement7";

                // Receipts for this branch in the period: received amount and special discount are
                // summed. The other columns are fixed zeros so the row has the columns the
                // subreport expects.
                query =  $@"SELECT 
				bu.bus_unit_desc,sum({DBSyntax.NVL}(ins.RECEIVED_AMOUNT,0)) ContReceived,
				0 total, 0 TotalContPayable, 0 PreviousBalance, 0 AddNoofLives, 0 Loading,
				sum({DBSyntax.NVL}(INS.SPECIAL_DISCOUNT,0)) Discount
	            FROM TK_DOC_HEADER_T a
				LEFT OUTER JOIN  GLAS_DOC_ITEM_BRANCH_INSTMT_T ins on (ins.ORG_ID = a.ORG_ID and ins.BRANCH_ID = a.BRANCH_ID and ins.product_code = a.product_code and
            	ins.sub_product_code = a.sub_product_code and ins.takaful_type = a.takaful_type and ins.document_type = a.document_type and ins.record_type = a.record_type
            	and ins.document_no = a.document_no and ins.document_year = a.document_year and ins.issue_count = a.issue_count and ins.endorsement_no = a.endorsement_no and ins.application_id = a.application_id)
            	LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND ins.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
	            WHERE a.ORG_ID='{OrgId}' AND a.MASTER_REF_NO ='{MasterRef}' and a.Document_type = 'P' and a.record_type ='O' and a.ISSUE_COUNT = '{IC}'";
                query += $@" AND INS.item_branch_id = bu.BUS_UNIT_CODE and bu.BUS_UNIT_DESC= '{BranchName}' and ins.POST_DATE between '{DateFrom}' and '{DateTo}'";
                // Grouping by branch description gives at most one row, because the filter above
                // pins one description.
                query += $@" GROUP BY bu.bus_unit_desc";
                DataTable dataTable8 = DB.ExecuteQuery(query);
                dataTable8.TableName = "BillStatement8";

                // Previous balance: contribution after discount minus received amount, summed over
                // all earlier issue counts of the master reference with no date filter, then
                // rounded to whole units; e.g. 1500.40 owed and 1000 received give 500.
                query = $@"SELECT 
				nvl(round(SUM(NVL(ins.GROSS_CONT_AFTER_DISC,0) - NVL(ins.RECEIVED_AMOUNT,0)),0),0) AS PreviousBalanceNew
	            FROM TK_DOC_HEADER_T a
				LEFT OUTER JOIN  GLAS_DOC_ITEM_BRANCH_INSTMT_T ins on (ins.ORG_ID = a.ORG_ID and ins.BRANCH_ID = a.BRANCH_ID and ins.product_code = a.product_code and
            	ins.sub_product_code = a.sub_product_code and ins.takaful_type = a.takaful_type and ins.document_type = a.document_type and ins.record_type = a.record_type
            	and ins.document_no = a.document_no and ins.document_year = a.document_year and ins.issue_count = a.issue_count and ins.endorsement_no = a.endorsement_no and ins.application_id = a.application_id)
            	LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND ins.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
	            WHERE a.ORG_ID='{OrgId}' AND a.MASTER_REF_NO ='{MasterRef}' and a.Document_type = 'P' and a.record_type ='O' and a.ISSUE_COUNT < to_number('{IC}') ";
                query += $@" AND INS.item_branch_id = bu.BUS_UNIT_CODE and bu.BUS_UNIT_DESC= '{BranchName}' ";
                query += $@" GROUP BY bu.bus_unit_desc";
                DataTable dataTable9 = DB.ExecuteQuery(query);
                dataTable9.TableName = "BillStatementPrevBal";

                // Tables are collected under the names set above; the handler reads them back by
                // name.
                dataSet.Tables.Add(dataTable);
                dataSet.Tables.Add(dataTable4);
                dataSet.Tables.Add(dataTable6);
                dataSet.Tables.Add(dataTable5);
                dataSet.Tables.Add(dataTable7);
                dataSet.Tables.Add(dataTable8);
                dataSet.Tables.Add(dataTable9);

                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
