/*
 * Renders a pending-requirements letter as a main report listing branches, with a sub-report
 * filled per branch; PendingReqLetterParam does nothing on load. On the first load, Page_Load
 * reads posted values, stores five of them in ViewState, and queries the distinct branches that
 * have pending items. It binds those branches as "Branches". Whenever the viewer processes a
 * sub-report, it raises SubreportProcessing, and GetData reads that instance's BranchName
 * parameter. GetData(string) then reloads the ViewState values, finds the highest endorsement
 * number and queries member rows for that branch. The handler is attached on every request, so
 * sub-reports can still be filled during postback processing.
 */
using System; 
using System.Collections.Generic; 
using System.Web; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using FenleRex.DordaTia; 
using FenleRex.DordaTia.Utils; 
using System.Data; 
using System.Text.RegularExpressions; 
using FenleRex.WelneLix; 
using FenleRex.WelneLix.CalvoVio; 
using FenleRex.WelneLix.Controllers;
using System.Web.UI.HtmlControls;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Data.Common;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Reports.PendingReqLetter
{
    public class PendingReqLetterParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }

    public class PendingReqLetter : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ReportViewer ReportViewer1;
        /// <summary>
        /// Per-request state: both fields are recreated on each request and used only during the
        /// first load.
        /// </summary>
        private List<ReportDataSource> DataSources = new List<ReportDataSource>();
        private RdlcReportModel Reportmodel = new RdlcReportModel();

        /// <summary>
        /// Same quote-doubling as elsewhere: a null stays null and concatenates as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dtTable = DB.ExecuteQuery(query);
            dtTable.TableName = DataTableName;
            dtTable.AcceptChanges();
            ReportDataSource rptDataSource = new ReportDataSource();
            ReportViewer1.LocalReport.DataSources.Clear();
            rptDataSource.Name = DataSetName;
            rptDataSource.Value = dtTable;
            return rptDataSource;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Every one of these form fields must be posted. A missing field makes the indexer
                // return null, and ToString then throws; nothing in this method catches that.
                string IC = Request.Form["IC"].ToString();
                string OrgId = Request.Form["OrgId"].ToString();
                string MasterRef = Request.Form["MasterRef"].ToString();
                string AppId = Request.Form["AppId"].ToString();
                string Branch = Request.Form["Branch"].ToString();
                string ItemNo = Request.Form["ItemNo"].ToString();
                string EndorsementNo = Request.Form["EndorsementNo"].ToString();
                // Persisted so that GetData can rebuild its query on later postbacks, when the
                // form values are no longer read. Branch and AppId are used only by the first-load
                // query and are not stored.
                ViewState["IC"] = IC;
                ViewState["OrgId"] = OrgId;
                ViewState["MasterRef"] = MasterRef;
                ViewState["ItemNo"] = ItemNo;
                ViewState["EndorsementNo"] = EndorsementNo;

                // Lists branches only for posted policy documents, where posting_tag defaults to
                // 'N' and must be 'Y' and the document type is 'P'. Branches whose trimmed
                // description is empty or null are excluded by the NVL fallback 'N'.
                string Branchquery = @"SELECT distinct bu.bus_unit_desc, bu.bus_unit_code
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type
		        AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='" + SqlText(OrgId) + "' AND a.MASTER_REF_NO ='" + SqlText(MasterRef) + @"' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + SqlText(IC) + @"' AND " + DBSyntax.NVL + "(a.posting_tag, 'N') = 'Y' AND " + DBSyntax.NVL + "(trim(bu.bus_unit_desc), 'N')<> 'N'";
                // The branch filter applies only when no item is chosen. For example, Branch "12"
                // with ItemNo "0" filters by branch, while Branch "12" with ItemNo "5" filters by
                // item alone.
                if (Branch != "0" && Branch != "" && (ItemNo == "0" || ItemNo == ""))
                {
                    Branchquery = Branchquery + " and bu.BUS_UNIT_CODE='" + SqlText(Branch) + "'";
                }
                if (ItemNo != "0" && ItemNo != "")
                {
                    Branchquery = Branchquery + " and i.item_No='" + SqlText(ItemNo) + "'";
                }
                // "0" or "All" adds no endorsement filter here, so branches from any endorsement
                // qualify; GetData narrows its rows to the highest endorsement instead.
                if (EndorsementNo != "0" && EndorsementNo != "All")
                {
                    Branchquery = Branchquery + " and a.Endorsement_No='" + SqlText(EndorsementNo) + "'";
                }

                DataTable dtTableBranch = DB.ExecuteQuery(Branchquery);
                // The sub-report's BranchName parameter is the branch's description (the layout binds it to bus_unit_desc).
                dtTableBranch.Columns.Add("BranchName", typeof(string), "BUS_UNIT_DESC");
                // The "Branches" data set drives one sub-report instance per branch row.
                DataSources.Add(ReportHelper.GetDataSet(dtTableBranch, "Branches"));



                // The layout path is set directly on the viewer before PrepareReport binds the
                // data sources.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath(@"../PendingReqLetter/PendingRequirementsLetter.rdlc");
                Reportmodel.DataSources = DataSources;
                ReportHelper.PrepareReport(Reportmodel, this.ReportViewer1);
            }
            // Attached outside the postback check because the viewer can raise this event on any
            // request that processes the report.
            ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetData);
        }
            /// <summary>
            /// Fills the data for one sub-report instance. The name "PendingReqLetter" must match
            /// the data set the sub-report layout declares.
            /// </summary>
            private void GetData(object sender, SubreportProcessingEventArgs e)
            {
                // Only the first value is used. Because it is the branch description rather than
                // its code, branches sharing a description receive the same rows.
                string BranchName1 = e.Parameters["BranchName"].Values[0];
                DataTable dtgetpack = GetData(BranchName1);
                ReportDataSource rds = new ReportDataSource("PendingReqLetter", dtgetpack);
                e.DataSources.Add(rds);
            }

            private DataTable GetData(string BranchName)
        {
                // These values come from ViewState saved on the first load. If the entries are
                // absent, ToString on null throws.
                string IC = ViewState["IC"].ToString();
                string OrgId = ViewState["OrgId"].ToString();
                string MasterRef = ViewState["MasterRef"].ToString();
                string ItemNo = ViewState["ItemNo"].ToString();
                string EndorsementNo = ViewState["EndorsementNo"].ToString();
                int EndorsementNoint;
                // Finds the latest endorsement for the policy. If no header matches, MAX yields
                // null, the cell text is empty, and int.Parse throws FormatException.
                var strQuery12 = "SELECT max(endorsement_no) FROM TK_DOC_HEADER_T a WHERE a.ORG_ID='" + SqlText(OrgId) + "' AND a.MASTER_REF_NO ='" + SqlText(MasterRef) + @"' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + SqlText(IC) + "'";
                DataTable dtTable = DB.ExecuteQuery(strQuery12);
                EndorsementNoint = int.Parse(dtTable.Rows[0][0].ToString());



            // Builds one row per pending member, with the medical requirement short descriptions
            // merged by LISTAGG in display_order. The approved sum is the lower of the sum insured
            // and FCL, and PendingTakaful is the excess. For example, a sum insured of 500000 with
            // FCL 300000 gives 300000 approved and 200000 pending, while 200000 with FCL 300000
            // gives 200000 and 0. The WHERE clause keeps only over-age or over-FCL items, so
            // U_W_Status is always 'Pending' here.
            var query = @"SELECT distinct
                i.item_no,
                bu.bus_unit_desc BranchDesc,
	            bu.bus_unit_code Company_Branch,
                e.contact_name ContactPerName,
                e.DESIGNATION ContactPerDesig,
	            b.client_desc CompanyName,
	            initcap(" + DBSyntax.NVL + @"(ea.address1, '-')) CompanyAddress,
	            initcap(" + DBSyntax.NVL + @"(ea.address2, '-')) CompanyAddress2,
	            initcap(" + DBSyntax.NVL + @"(s.state_name, '-')) State,
	            initcap(" + DBSyntax.NVL + @"(t.city_name, '-')) City,
	            initcap(" + DBSyntax.NVL + @"(i.FIRST_NAME, '-')) PendingPerName,
                initcap(" + DBSyntax.NVL + @"(nob3.description, '-')) ContactPerTitle,
	            i.item_no CertificateNo,
	            --('Re : Group Family Takaful Coverage - '|| a.MASTER_REF_NO || ', Cert. ID - ' || i.item_no || ' Head Office (for Pending Membership)') Subject,
	            i.CNIC_NO CNIC_Ref_No,
                to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + "') DOB,\r\n";
                // DocRef joins the master reference and the issue count with a hyphen, e.g.
                // "GF100" and 2 give "GF100-2".
                query += @"                a.MASTER_REF_NO || '-' || a.ISSUE_COUNT DocRef,
	            i.GENDER Gender,
	            i.age Age,
	            i.SUM_INSURED Requested_Takaful_Sum,
	            LISTAGG(SHORT_DESC, ', ') WITHIN GROUP (ORDER BY med.display_order ASC) AS MedReq,
	            to_char(i.joining_date, 'dd/Mon/yyyy') Effective_Date,
	            CASE WHEN " + DBSyntax.NVL + "(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.FCL ELSE i.SUM_INSURED END AS Approved_Takaful_Sum,
	            CASE WHEN ((i.OVER_AGE_TAG = 'Y') OR (i.over_fcl_tag = 'Y')) THEN 'Pending'ELSE 'Accepted' END U_W_Status,
                CASE WHEN " + DBSyntax.NVL + "(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN (i.SUM_INSURED - i.FCL) ELSE 0 END AS PendingTakaful,
	            i.PERSONAL_ID Emp_ID
	            FROM TK_DOC_HEADER_T a 
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
            	a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
            	and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
	            LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)
                LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
	            LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE)
	            LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.STATE_CODE = s.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f
				where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID
				and p.SETUP_NAME='CLIENT TITLE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' AND nob3.ABBREVIATION = e.title_name)
                left outer join  GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and
                a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type
                and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id
                AND i.item_no = med.ITEM_NO AND med.UW_STATUS <> 'N') 
                LEFT OUTER JOIN glas_undwt_req_setup_t u ON (a.org_id = u.org_id AND u.REQ_CODE = MED.UW_CODE)
                WHERE i.DECISION_CODE IS null and e.CONTACT_TYPE = 'P' AND e.CATEGORY = 'P' AND a.ORG_ID='" + SqlText(OrgId) + "' and a.MASTER_REF_NO ='" + SqlText(MasterRef) + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + SqlText(IC) + @"'
                AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y')) and bu.BUS_UNIT_DESC= '" + SqlText(BranchName) + "'";     
            // A highest endorsement of 0 selects record type 'O'; any later endorsement selects
            // 'P'.
            if (EndorsementNoint == 0)
            {
                query = query + "AND a.RECORD_TYPE = 'O'";

            }
            else
            {
                query = query + "AND a.RECORD_TYPE = 'P'";

            }
            if (ItemNo != "0" && ItemNo != "")
            {
                query = query + " and i.item_No='" + SqlText(ItemNo) + "'";
            }
            // An explicit endorsement number is used as given. "0" or "All" falls back to the
            // highest one found above; for example, a maximum of 3 adds Endorsement_No='3'.
            if (EndorsementNo != "0" && EndorsementNo != "All")
            {
                query = query + " and a.Endorsement_No='" + SqlText(EndorsementNo) + "'";
            }
            else
            {
                query = query + " and a.Endorsement_No='" + EndorsementNoint.ToString() + "'";
            }

                // Every non-aggregated column in the SELECT must appear here so that LISTAGG can
                // collapse the medical rows per member. Adding a selected column means adding it
                // to this list too.
                query += " GROUP BY nob3.description,ea.address2,i.item_no,e.contact_name ,e.DESIGNATION ,b.client_desc ,ea.address1 ,s.state_name ,t.city_name ,i.FIRST_NAME,a.MASTER_REF_NO ,i.CNIC_NO ,                i.DATE_OF_BIRTH,i.GENDER ,i.age ,bu.bus_unit_desc, bu.bus_unit_code ,a.ISSUE_COUNT,i.SUM_INSURED ,i.joining_date,i.FCL,i.OVER_AGE_TAG,i.over_fcl_tag,i.PERSONAL_ID";
                // Orders the rows by item number, so each branch's letter lists members in that
                // order.
                query += " ORDER BY i.ITEM_NO ";
                DataTable dt = DB.ExecuteQuery(query);
                dt.AcceptChanges();

                // An empty table is valid and yields a sub-report with no member rows.
                return dt;

            }
        }
    }
