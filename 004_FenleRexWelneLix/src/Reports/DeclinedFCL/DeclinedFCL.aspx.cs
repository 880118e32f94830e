/*
 * Renders a declined-beyond-FCL letter for insured members as a local RDLC report. On first load,
 * Page_Load reads filter values from the posted form and builds an Oracle query for members with a
 * 'declined' benefit decision and a positive FCL. It adds optional branch, item and endorsement
 * filters, then fetches the rows through GetDataSet into ReportViewer1. SubreportProcessing is
 * wired to GetMedReq, which supplies each subreport with that item's medical remarks. Posted
 * values are passed through SqlEscape before being spliced into the SQL.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Reports.DeclinedFCL
{
    public partial class DeclinedFCL : System.Web.UI.Page
    {
        /// <summary>
        /// Fills a table from its own OracleConnection and wraps it as a ReportDataSource named
        /// DataSetName, the name the RDLC dataset binds to.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            OracleConnection conn = new OracleConnection(ProjectGlobalValues.GetConnectionString());
            OracleDataAdapter OraDA = new OracleDataAdapter(query, conn);
            DataTable dt = new DataTable();
            // DataAdapter.Fill opens the connection if it is closed and closes it again
            // afterwards, so no explicit Open is needed here.
            OraDA.Fill(dt);
            // The table is named after the dataset name, not the DataTableName argument.
            dt.TableName = DataSetName;
            dt.AcceptChanges();
            ReportDataSource ReportDataSourceCur = new ReportDataSource();
            // Clears the viewer's existing sources; the caller adds the returned source
            // afterwards, so that order has to be kept.
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportDataSourceCur.Name = DataSetName;
            ReportDataSourceCur.Value = dt;
            return ReportDataSourceCur;
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            // Setup runs only on the first request, not on postbacks.
            if (!Page.IsPostBack)
            {
                // Each of these form fields must be posted; a missing one makes Request.Form
                // return null and ToString throw before any query runs.
                var b = SqlEscape(Request.Form["IC"].ToString());
                var oid = SqlEscape(Request.Form["OrgId"].ToString());
                var mrn = SqlEscape(Request.Form["MasterRef"].ToString());
                var appid = Request.Form["AppId"].ToString();
                var branchid = SqlEscape(Request.Form["Branch"].ToString());
                var item = SqlEscape(Request.Form["ItemNo"].ToString());
                var endno = SqlEscape(Request.Form["EndorsementNo"].ToString());

                // Every member row carries fixed texts "Limited upto FCL" and "Accepted upto FCL
                // only". Approved_Takaful_Sum is the FCL formatted with thousands separators. The
                // WHERE clause keeps only documents of type 'P' for the given org, master
                // reference and issue count, with FCL above zero and a 'declined' decision. It
                // also keeps only primary contact persons. The optional filters below are ANDed
                // onto this clause.
                string query = @"	SELECT  
                DISTINCT ben.benefit_type,
                t.display_order,
                i.item_no,
                CASE WHEN i.GENDER = 'M' THEN 'Mr.' WHEN i.GENDER = 'F' THEN 'Ms.' ELSE '' END AS MemberTitle,
                " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(i.SUM_INSURED), '999,999,999,999,999')),0) Requested_Takaful_Sum,
	       		--" + DBSyntax.NVL + @"(to_char(i.joining_date, '" + DateFormats.DD_MON_YYYY_DASH + @"'), '-') Effective_Date,
                " + DBSyntax.NVL + @"(TRIM(TO_CHAR(" + DBSyntax.NVL + @"(i.FCL,0), '999,999,999,999,999')),0)  Approved_Takaful_Sum,
                initcap(" + DBSyntax.NVL + @"(i.FIRST_NAME, '-')) Name_Of_Member,
                " + DBSyntax.NVL + @"(i.CNIC_NO, '-') CNIC_Ref_No,
                " + DBSyntax.NVL + @"(to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + @"'), '-') DOB,
	            " + DBSyntax.NVL + @"(i.GENDER, '-') Gender,
                " + DBSyntax.NVL + @"(a.MASTER_REF_NO, '-') GDH_DOC_REFERENCE_NO,
	            " + DBSyntax.NVL + @"(i.age, 0) Age,
                initcap(" + DBSyntax.NVL + @"(e.contact_name, '-')) ContactPerName,
                initcap(" + DBSyntax.NVL + @"(e.DESIGNATION, '-')) ContactPerDesig,
                initcap(" + DBSyntax.NVL + @"(nob3.description, '-')) ContactPerTitle,
	            initcap(" + DBSyntax.NVL + @"(b.client_desc, '-')) CompanyName,
	            initcap(" + DBSyntax.NVL + @"(ea.address1, '-')) CompanyAddress,
	            initcap(" + DBSyntax.NVL + @"(ea.address2, '-')) CompanyAddress2,
                initcap(" + DBSyntax.NVL + @"(s.state_name, '-')) State,
                initcap(" + DBSyntax.NVL + @"(ct.city_name, '-')) City,
                " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(i.fcl), '999,999,999,999,999')),0) fcl,
	         	cc.benefit_desc Benefits,
	         	con.country_desc,
                'Limited upto FCL'   u_w_status,
	         	'Accepted upto FCL only' TermofAcceptance
	            FROM TK_DOC_HEADER_T a
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
                a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
                and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                left outer join  GLAS_DOC_INSURED_BENEFIT_UW_T ib ON (ib.ORG_ID = a.ORG_ID and ib.BRANCH_ID = a.BRANCH_ID and ib.product_code = a.product_code and
                ib.sub_product_code = a.sub_product_code and ib.takaful_type = a.takaful_type and ib.document_type = a.document_type and ib.record_type = a.record_type
                and ib.document_no = a.document_no and ib.document_year = a.document_year and ib.issue_count = a.issue_count and ib.endorsement_no = a.endorsement_no and ib.application_id = a.application_id
                AND ib.item_no = i.ITEM_NO)
                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
	            LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
	            LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE)
	            LEFT OUTER JOIN COUNTRY_CITY_T ct ON (a.org_id = ea.org_id AND ct.STATE_CODE = s.STATE_CODE AND ct.CITY_CODE = ea.CITY_CODE)
                    LEFT OUTER JOIN COUNTRY con ON (con.country_code = ea.country_code) 
                    LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f
				    where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID
				    and p.SETUP_NAME='CLIENT TITLE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"' AND nob3.ABBREVIATION = e.title_name)
	            left outer join  GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and a.product_code = ben.product_code and
             	a.sub_product_code = ben.sub_product_code and a.takaful_type = ben.takaful_type and a.document_type = ben.document_type and a.record_type = ben.record_type
             	and a.document_no = ben.document_no and a.document_year = ben.document_year and a.issue_count = ben.issue_count and a.endorsement_no = ben.endorsement_no and a.application_id = ben.application_id AND ben.benefit_code = ib.benefit_code
             	),GLAS_BENEFIT_SETUP_T cc,  GLAS_SUB_PROD_BENEFIT_MAP_T t
	            WHERE a.ORG_ID='" + oid + "' AND cc.application_id = a.application_id AND a.MASTER_REF_NO ='" + mrn + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + b + @"' and i.fcl > 0
                AND ib.decision_code = 'declined'
                and ben.benefit_code = cc.benefit_code and ben.org_id = cc.org_id and e.CONTACT_TYPE = 'P' AND e.CATEGORY = 'P'
                AND t.org_id = cc.org_id AND t.Main_product_code = a.product_code AND t.sub_product_code = a.sub_product_code AND t.benefit_code = cc.benefit_code ";

                // The branch filter applies only when no specific item is chosen. Branch "12" with
                // item "0" adds bu.BUS_UNIT_CODE='12', while branch "12" with item "5" adds only
                // the item filter.
                if(branchid != "0" && branchid != "" && (item=="0" || item==""))
                {
                    query = query + @" and bu.BUS_UNIT_CODE='"+ branchid + @"'";
                }
                // Both "0" and an empty string mean all items.
                if (item != "0" && item!= "")
                {
                    query = query + @" and i.item_No='" + item + @"'";
                }

                // "0" and "All" both mean every endorsement; any other value restricts rows to
                // that endorsement number.
                if (endno != "0" && endno != "All")
                {
                    query = query + @" and a.Endorsement_No='" + endno + @"'";
                }

                // ORDER BY has to be appended after all optional filters, because the filters
                // extend the WHERE clause and nothing may follow the ORDER BY.
                query += @" order by t.display_order, i.item_no,ben.benefit_type";

                ReportDataSource DataSourceCur_GetCBData = GetDataSet(query, "DeclinedFCL1", "DeclinedFCLDT1");
                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../DeclinedFCL/DeclinedFCL.rdlc");
                ReportViewer1.LocalReport.DataSources.Add(DataSourceCur_GetCBData);
                // The handler runs during rendering, once per subreport instance.
                ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetMedReq);
            }
        }
        /// <summary>
        /// Supplies each subreport's data. It takes the first value of its ItemNo parameter and
        /// adds the remarks as a source named "DeclinedFCL1".
        /// </summary>
        void GetMedReq(object sender, SubreportProcessingEventArgs e)
        {
            string ItemNo = e.Parameters["ItemNo"].Values[0];
            DataTable dt = GetMedReq(ItemNo);
            ReportDataSource RDS = new ReportDataSource("DeclinedFCL1", dt);
            e.DataSources.Add(RDS);
        }
        /// <summary>
        /// Fetches the distinct non-blank medical remarks for the given item, within the document
        /// selected by the posted org, master reference and issue count.
        /// </summary>
        DataTable GetMedReq(string ItemNo)
        {
            // Re-reads the same posted fields as Page_Load; they still have to be present while
            // the subreport renders.
            var b = SqlEscape(Request.Form["IC"].ToString());
            var oid = SqlEscape(Request.Form["OrgId"].ToString());
            var mrn = SqlEscape(Request.Form["MasterRef"].ToString());
            var appid = Request.Form["AppId"].ToString();
            var branchid = Request.Form["Branch"].ToString();
            var item = Request.Form["ItemNo"].ToString();
            // The item filter uses the subreport's ItemNo, escaped, not the posted ItemNo field.
            // NVL(trim(remarks),'N')<>'N' drops null and blank remarks, plus any remark that is
            // exactly 'N' after trimming.
            string query = @"SELECT  
            DISTINCT 
	       	med.remarks MedInfo
	       	FROM TK_DOC_HEADER_T a
            inner join  GLAS_DOC_MED_DTL_CHLD_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and
           	a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type
            and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id
            ), GLAS_DOC_INSURED_ITEMS_T i
            WHERE a.ORG_ID='" + oid + @"' AND a.MASTER_REF_NO ='" + mrn + @"' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + b + @"'
            AND med.item_no = '" + SqlEscape(ItemNo) + @"' 
            AND " + DBSyntax.NVL + @"(trim(med.remarks),'N')<>'N' ";
            // DB.ExecuteQuery runs the text as built; AcceptChanges then marks the fetched rows
            // Unchanged.
            DataTable dt = DB.ExecuteQuery(query);
            dt.AcceptChanges();
            return dt;
        }
        /// <summary>
        /// Doubles single quotes so the value can be placed inside a quoted SQL literal; for
        /// example, ab'c becomes ab''c. Null stays null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
