/*
 * Builds a counter letter for one insured member as a local RDLC report, filled from the Oracle
 * database. On the first request, Page_Load reads the organisation, reference number, issue count
 * and item number from the query string and escapes them. It embeds them in a SQL query that
 * yields one row per benefit, and passes that query to GetDataSet, which runs it and wraps the
 * result as the report's main data source. Whenever the report processes a subreport, GetMedReq
 * supplies a second table of medical remarks. CounterLetterParam is a separate page whose load
 * handler is empty.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;

using Oracle.ManagedDataAccess.Client;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.CounterLetter
{
    public partial class CounterLetter : System.Web.UI.Page
    {
        /// <summary>
        /// These five strings are filled only by GetDataSet when the table name is DeclinedFCLDT2,
        /// with one line per result row; otherwise they keep their previous values.
        /// </summary>
        public string TakafulPlan = "";
        public string RequestedTakafulSum = "";
        public string ApprovedTakafulSum = "";
        public string UNDStatus = "";
        public string TermofAcceptance = "";
        /// <summary>
        /// Runs the query, names the resulting table, and returns it wrapped in a ReportDataSource
        /// under DataSetName; the caller must add the returned source to the viewer itself.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            // Only this table name triggers the text build-up; Page_Load passes DeclinedFCLDT1, so
            // its call skips this block.
            if (DataTableName == "DeclinedFCLDT2")
            {
                // The strings are reset first so that a second call rebuilds them rather than
                // appending to earlier text.
                TakafulPlan = "";
                RequestedTakafulSum = "";
                ApprovedTakafulSum = "";
                UNDStatus = "";
                TermofAcceptance = "";
                // Counts rows already read, so a newline goes before every row except the first;
                // for example, rows with Benefits "A" and "B" give TakafulPlan "A", a newline,
                // then "B".
                int bb = 0;
                foreach (DataRow item in dt.Rows)
                {
                    if (bb > 0)
                    {
                        TakafulPlan += Environment.NewLine;
                        RequestedTakafulSum += Environment.NewLine;
                        ApprovedTakafulSum += Environment.NewLine;
                        UNDStatus += Environment.NewLine;
                        TermofAcceptance += Environment.NewLine;
                    }
                    TakafulPlan += item["Benefits"].ToString();
                    RequestedTakafulSum += item["Requested_Takaful_Sum"].ToString();
                    ApprovedTakafulSum += item["Approved_Takaful_Sum"].ToString();
                    UNDStatus += item["U_W_Status"].ToString();
                    TermofAcceptance += item["TermofAcceptance"].ToString();
                    bb++;
                }
            }

            dt.AcceptChanges();

            ReportDataSource ReportDataSourceCur = new ReportDataSource();
            // Clears any sources already on the viewer's report; because Page_Load adds the
            // returned source after this call, the report ends up with just that one main source.
            ReportViewer1.LocalReport.DataSources.Clear();
            // DataSetName must match a dataset name declared in the RDLC for the report to bind
            // these rows.
            ReportDataSourceCur.Name = DataSetName;
            ReportDataSourceCur.Value = dt;
            return ReportDataSourceCur;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The handler is attached before the postback check, so it is also in place when the
            // report is processed on a postback.
            ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetMedReq);
            if (!Page.IsPostBack)
            {
                // SqlEscape only doubles single quotes; a missing parameter stays null and
                // concatenates into the SQL as an empty string.
                var r = SqlEscape(Request.QueryString["r"]);
                var o = SqlEscape(Request.QueryString["o"]);
                var IC = SqlEscape(Request.QueryString["IC"]);
                var id = SqlEscape(Request.QueryString["INO"]);

                // The inner select formats the sums with thousands separators, so 1500000 becomes
                // "1,500,000". The approved sum is the lower of sum insured and FCL: a sum insured
                // of 2,000,000 against an FCL of 1,500,000 gives "1,500,000". Status is Pending
                // when the over-age or over-FCL tag is 'Y'. The outer select groups rows per
                // benefit. A sub-standard decision with a loading rate of 25 reads "Accepted at
                // EM+25%", and a standard decision reads "Accepted at Standard". Rows are sorted
                // by benefit type, then benefit name.
                string query = @"
		SELECT OVER_AGE_TAG,Benefits,item_no,Name_Of_Member,CNIC_Ref_No,DOB,Gender,GDH_DOC_REFERENCE_NO,Age,ContactPerName,ContactPerTitle,ContactPerDesig,CompanyName,
                    CompanyAddress,CompanyAddress2,State,City,max(fcl) fcl,max(Requested_Takaful_Sum) Requested_Takaful_Sum,max(Effective_Date) Effective_Date,max(Approved_Takaful_Sum) Approved_Takaful_Sum,U_W_Status,
                    case when DECISION_CODE ='sub-standard' THEN 'Accepted at EM+'|| " + DBSyntax.NVL + @"(MAX(UW_LOADING_RATE),0)  || '%' 
                    when DECISION_CODE ='standard' THEN 'Accepted at '|| " + DBSyntax.NVL + @"(MAX(INITCAP(DECISION_CODE)),0)  || ''
                    else ''|| " + DBSyntax.NVL + @"(MAX(INITCAP(DECISION_CODE)),0)  || '' end TermofAcceptance,
                    SUM(UW_LOADING_CONTRIBUTION) UW_LOADING_CONTRIBUTION,
                    SUM(GROSS_CONTRIBUTION) GROSS_CONTRIBUTION,
                    SUM(TOTAL_GROSS_CONTRIBUTION) TOTAL_GROSS_CONTRIBUTION,
                    ENDORSEMENT_NO ,benefit_type
                    FROM (
		                SELECT DISTINCT 
                                i.OVER_AGE_TAG,
                                ben.benefit_type,
                                cc.BENEFIT_DESC Benefits,
                                BENUW.decision_code ,
                                i.item_no,
                                initcap(" + DBSyntax.NVL + @"(i.FIRST_NAME, '-')) Name_Of_Member,
                                " + DBSyntax.NVL + @"(i.CNIC_NO, '-') CNIC_Ref_No,
                                " + DBSyntax.NVL + @"(to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + @"'), '-') DOB,
	                            " + DBSyntax.NVL + @"(i.GENDER, '-') Gender,
                                " + DBSyntax.NVL + @"(a.MASTER_REF_NO, '-') GDH_DOC_REFERENCE_NO,
	                            " + DBSyntax.NVL + @"(i.age, 0) Age,
                                " + DBSyntax.NVL + @"(e.contact_name, '-') ContactPerName,
                                initcap(" + DBSyntax.NVL + @"(nob3.description, '-')) ContactPerTitle,
                                " + DBSyntax.NVL + @"(e.DESIGNATION, '-') ContactPerDesig,
	                            " + DBSyntax.NVL + @"(b.client_desc, '-') CompanyName,
	                            " + DBSyntax.NVL + @"(ea.address1, '-') CompanyAddress,
	                            " + DBSyntax.NVL + @"(ea.address2, '-') CompanyAddress2,
                                " + DBSyntax.NVL + @"(s.state_name, '-') State,
                                " + DBSyntax.NVL + @"(t.city_name, '-') City,
                                " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(i.fcl), '999,999,999,999,999')),0) fcl,
                                " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(i.SUM_INSURED), '999,999,999,999,999')),0) Requested_Takaful_Sum,
	                            " + DBSyntax.NVL + @"(to_char(BENUW.EFFECTIVE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"'), '-') Effective_Date,
	                            CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN TRIM(TO_CHAR(to_number(" + DBSyntax.NVL + @"(i.FCL,0)), '999,999,999,999,999')) ELSE " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(i.SUM_INSURED), '999,999,999,999,999')),0) END AS Approved_Takaful_Sum,
	                            CASE WHEN ((i.OVER_AGE_TAG = 'Y') OR (i.over_fcl_tag = 'Y')) THEN 'Pending'ELSE 'Accepted' END U_W_Status,
	                            BENUW.UW_LOADING_RATE,BenUW.UW_LOADING_CONTRIBUTION,BenUW.GROSS_CONTRIBUTION,BenUW.TOTAL_GROSS_CONTRIBUTION,i.ENDORSEMENT_NO 
	                            FROM TK_DOC_HEADER_T a
	                            LEFT OUTER JOIN  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
	                            LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)
                                LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
	                            LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE)
	                            LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.STATE_CODE = s.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE)
	                            LEFT OUTER JOIN  GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and a.product_code = ben.product_code and a.sub_product_code = ben.sub_product_code and a.takaful_type = ben.takaful_type and a.document_type = ben.document_type and a.record_type = ben.record_type and a.document_no = ben.document_no and a.document_year = ben.document_year and a.issue_count = ben.issue_count and a.endorsement_no = ben.endorsement_no and a.application_id = ben.application_id) 
                                LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"' AND nob3.ABBREVIATION = e.title_name)
                                LEFT OUTER join  GLAS_DOC_INSURED_BENEFIT_UW_T BenUW ON (a.ORG_ID = BenUW.ORG_ID and a.BRANCH_ID = BenUW.BRANCH_ID and a.product_code = BenUW.product_code and a.sub_product_code = BenUW.sub_product_code and a.takaful_type = BenUW.takaful_type and a.document_type = BenUW.document_type and a.record_type = BenUW.record_type and a.document_no = BenUW.document_no and a.document_year = BenUW.document_year and a.issue_count = BenUW.issue_count and a.endorsement_no = BenUW.endorsement_no and a.application_id = BenUW.application_id and i.ITEM_NO =BENUW.ITEM_NO) 
                                INNER JOIN GLAS_BENEFIT_SETUP_T cc ON (cc.ORG_ID = ben.ORg_id AND cc.BENEFIT_CODE = ben.benefit_code AND cc.APPLICATION_ID = a.APPLICATION_ID)  
	                            WHERE a.ORG_ID='" + o + "' AND a.GDH_DOC_REFERENCE_NO ='" + r + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + IC + "' and i.item_no = '" + id + @"' and ben.benefit_code = cc.benefit_code and ben.org_id = cc.org_id and e.CONTACT_TYPE ='P' and e.CATEGORY ='P'
                                and BENUW.ORG_ID =cc.org_id and benuw.BENEFIT_CODE = cc.benefit_code AND cc.APPLICATION_ID = a.APPLICATION_ID /*AND BENUW.TOTAL_GROSS_CONTRIBUTION >0*/
                                and BENUW.DECISION_CODE is not NULL                                
                                GROUP  BY BENUW.decision_code ,ea.address2,i.FIRST_NAME,i.CNIC_NO,i.DATE_OF_BIRTH,i.GENDER,a.MASTER_REF_NO,i.age,e.contact_name,e.DESIGNATION ,b.client_desc,ea.address1,s.state_name,t.city_name,i.fcl,BENUW.EFFECTIVE_DATE,i.SUM_INSURED,i.OVER_AGE_TAG ,i.over_fcl_tag, i.item_no, nob3.description,i.ENDORSEMENT_NO ,BenUW.UW_LOADING_CONTRIBUTION,BenUW.GROSS_CONTRIBUTION,BenUW.TOTAL_GROSS_CONTRIBUTION,BENUW.UW_LOADING_RATE,cc.BENEFIT_DESC ,ben.benefit_type
                                ) a 
                                GROUP BY OVER_AGE_TAG,Benefits,decision_code ,item_no,Name_Of_Member,CNIC_Ref_No,DOB,Gender,GDH_DOC_REFERENCE_NO,Age,ContactPerName,ContactPerTitle,ContactPerDesig,CompanyName, CompanyAddress,CompanyAddress2,State,City,fcl,Requested_Takaful_Sum,Approved_Takaful_Sum,U_W_Status,ENDORSEMENT_NO,benefit_type 
                                order by benefit_type,Benefits ";

                // The dataset name DeclinedFCL1 is what the RDLC binds to. The table name
                // DeclinedFCLDT1 does not trigger the multi-line text build-up in GetDataSet.
                ReportDataSource DataSourceCur_GetCBData = GetDataSet(query, "DeclinedFCL1", "DeclinedFCLDT1");
                ReportViewer1.Visible = true;
                // The path is resolved relative to this page's URL, which points back into this
                // report's own folder.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../CounterLetter/CounterLetter.rdlc");
                // The source is added only after GetDataSet has cleared the collection, so
                // clearing does not remove it.
                ReportViewer1.LocalReport.DataSources.Add(DataSourceCur_GetCBData);
            }
 
        }
        /// <summary>
        /// Called for each subreport the viewer processes. It reads the first value of the
        /// subreport's ItemNo parameter and fills the subreport from the overload below.
        /// </summary>
        void GetMedReq(object sender, SubreportProcessingEventArgs e)
        {
            string ItemNo = e.Parameters["ItemNo"].Values[0];
            DataTable dt = GetMedReq(ItemNo);
            // The name must match the dataset name declared in the subreport definition; it is the
            // same name the main report uses.
            ReportDataSource RDS = new ReportDataSource("DeclinedFCL1", dt);
            e.DataSources.Add(RDS);
        }
        /// <summary>
        /// Rebuilds its filter values from the page's query string on each call and returns the
        /// distinct medical remarks for the matched document.
        /// </summary>
        DataTable GetMedReq(string ItemNo)
        {
            var r = SqlEscape(Request.QueryString["r"]);
            var o = SqlEscape(Request.QueryString["o"]);
            var IC = SqlEscape(Request.QueryString["IC"]);
            var id = SqlEscape(Request.QueryString["INO"]);
            // The NVL(trim(...), 'N') <> 'N' test drops remarks that are null or only whitespace,
            // and also remarks equal to 'N'.
            string query = @"SELECT DISTINCT med.remarks MedInfo
	       	FROM TK_DOC_HEADER_T a
            inner join  GLAS_DOC_MED_DTL_CHLD_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and
           	a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type
            and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id
            ), GLAS_DOC_INSURED_ITEMS_T i
            WHERE a.ORG_ID='" + o + "' AND a.GDH_DOC_REFERENCE_NO ='" + r + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + IC + @"' 
            AND med.item_no = '" + id + @"' 
            AND " + DBSyntax.NVL + @"(trim(med.remarks),'N')<>'N' ";
            DataTable dt = DB.ExecuteQuery(query);
            // The freshly loaded table is marked unchanged before it is handed to the report.
            dt.AcceptChanges();
            return dt;
        }
        /// <summary>
        /// Doubles each single quote, so O'Neil becomes O''Neil inside a quoted SQL literal. A null
        /// input returns null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
    /// <summary>
    /// A page whose load handler does nothing.
    /// </summary>
    public class CounterLetterParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
