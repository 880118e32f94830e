/*
 * Builds a billing statement for one master reference, issue count and organisation, and renders
 * it in the ReportViewer on the first request only. Page_Load reads the filter values from the
 * posted form and runs nine SQL queries through DB.ExecuteQuery. Each result table is wrapped by
 * ReportHelper.GetDataSet under a fixed data set name, and the names must match the data sets the
 * RDLC report declares. The benefits result also fills the shared BenefitsDesc string, which must
 * happen before the report parameters are built. The data sources and parameters then go together
 * to ReportHelper.PrepareReport.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;



namespace FenleRex.WelneLix.Reports.BillingStatement
{
    public partial class BillingStatementMain : System.Web.UI.Page
    {
       
        /// <summary>
        /// Newline-joined benefit descriptions that are passed to the report as the Benefits
        /// parameter. SetBenefits and GetDataSet rebuild it from scratch, and Page_Load reads it
        /// only after SetBenefits has run.
        /// </summary>
        public string BenefitsDesc = "";


        /// <summary>
        /// Runs a query and wraps the result as a ReportDataSource whose Name is DataSetName. When
        /// the table name is BillStatementDT2, it also rebuilds BenefitsDesc from the BENEFITS
        /// column. Each call clears the viewer's current LocalReport data sources, so sources
        /// already attached to ReportViewer1 are gone after it returns.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {


            // The table name is set after the query so that the BillStatementDT2 check below can
            // depend on it.
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            // BenefitsDesc is rebuilt only for the benefits table. Any other table name leaves its
            // current value untouched.
            if (DataTableName == "BillStatementDT2")
            {
                BenefitsDesc = "";
                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {

                    // The counter puts a separator before every row except the first, so rows "A",
                    // "B" give "A" + NewLine + "B" with no trailing newline. An empty table leaves
                    // BenefitsDesc as an empty string.
                    if(i>0)
                        BenefitsDesc += System.Environment.NewLine;

                    BenefitsDesc += dr["BENEFITS"].ToString();
                    i++;
                }
            }
            // Marks every row as unchanged, so the table carries no pending row states when the
            // report reads it.
            dt.AcceptChanges();

            ReportDataSource rds = new ReportDataSource();
            // This empties the viewer's own collection, not the returned object. Callers add the
            // returned source themselves.
            ReportViewer1.LocalReport.DataSources.Clear();

      
            rds.Name = DataSetName;
            rds.Value = dt;
            return rds;
        }

        /// <summary>
        /// Gives BenefitsDesc the same join as the BillStatementDT2 branch of GetDataSet, but for a
        /// table that is already loaded. The table must have a BENEFITS column, or the row indexer
        /// throws. A DBNull value becomes an empty line because ToString on DBNull returns an empty
        /// string.
        /// </summary>
        public void SetBenefits(DataTable dt)
        {
           
            BenefitsDesc = "";
            int i = 0;
            foreach (DataRow dr in dt.Rows)
            {

                if (i > 0)
                    BenefitsDesc += System.Environment.NewLine;

                BenefitsDesc += dr["BENEFITS"].ToString();
                i++;
            }
           
        }


        /// <summary>
        /// Runs the query and returns the table with all rows accepted, without wrapping it as a
        /// report source or touching the viewer.
        /// </summary>
        public DataTable GetDataTable(string query)
        {
            DataTable dt = DB.ExecuteQuery(query);
            dt.AcceptChanges();

            return dt;
        }




        /// <summary>
        /// All the work happens on the first GET or POST into the page. On postbacks, such as the
        /// viewer's own paging or export requests, the report already set up is left alone.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Without this guard, every viewer postback would repeat the nine queries and rebuild
            // the data sources.
            if (!Page.IsPostBack)
            {

                // Collects the report sources in the order they are added. The names given to
                // GetDataSet matter, not the order.
                List<ReportDataSource> rds = new List<ReportDataSource>();
                RdlcReportModel rptSource = new RdlcReportModel();


           
                   // Each filter is read from the posted form. A missing field makes the indexer
                   // return null, and ToString then throws. Values placed inside quoted SQL
                   // literals have each single quote doubled, so O'Brien becomes O''Brien within
                   // the quotes.
                   string appId = Request.Form["AppId"].ToString().Replace("'", "''");
                    string issueCnt = Request.Form["IC"].ToString().Replace("'", "''");
                    string orgId = Request.Form["OrgId"].ToString().Replace("'", "''");
                     string DateFrom = Request.Form["DateFrom"].ToString().Replace("'", "''");
                    string DateTo = Request.Form["DateTo"].ToString().Replace("'", "''");
                    // Branch is not quote-doubled because it never goes into SQL. It is used only
                    // as the Branch report parameter.
                    string branch = Request.Form["Branch"].ToString();
                    string MasterRef = Request.Form["MasterRef"].ToString().Replace("'", "''");
                    // BillType, like branch, goes only to the BillType report parameter.
                    string BillType = Request.Form["BillType"].ToString();


                // Header data for the statement: dates in the DD_MON_YYYY_DASH format, the
                // contact, the business unit address and city, the client name and the payment
                // mode description. Null text columns fall back to '-'. TITLE_NAME codes '1', '2'
                // and '3' map to Mr, Mrs and Ms, and any other code gives a null Title. Only the
                // base policy row is matched (Document_type 'P', ENDORSEMENT_NO 0). Left joins
                // keep the header row even when contact, address or payment-mode data is absent,
                // though more than one insured item or contact can repeat it.
                string DataTable1Query = @"SELECT to_char(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') GDH_COMM_DATE, to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') GDH_EXPIRY_DATE, 
                 " + DBSyntax.NVL + @"(a.MASTER_REF_NO, '-') GDH_DOC_REFERENCE_NO,
	            " + DBSyntax.NVL + @"(e.contact_name, '-') contact_name,
	            " + DBSyntax.NVL + @"(e.designation, '-') designation,
                " + DBSyntax.NVL + @"(ea.address1, '-') CompanyAddress,
                " + DBSyntax.NVL + @"(ea.address2, '-') CompanyAddress2,
                " + DBSyntax.NVL + @"(t.city_name, '-') City,
                " + DBSyntax.NVL + @"(b.CLIENT_DESC, '-') Name_of_Participan,
                " + DBSyntax.NVL + @"(to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"'), '-') || ' to '  Scheme_Period,
                '-' Billing_Period,
				initcap( " + DBSyntax.NVL + @"(nob3.description, '-')) Mode_of_Payment,
    			" + DBSyntax.NVL + @"(bu.bus_unit_desc, '-') bus_unit_desc,
                case e.TITLE_NAME when '1' then 'Mr'   when '2' then 'Mrs' when '3' then 'Ms' end Title
	            FROM TK_DOC_HEADER_T a 
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
            	a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
            	and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
	            LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
				LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE)
	            --LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (a.org_id = sp.ORG_ID AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE )
	            LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
            	LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (ea.org_id = bu.org_id AND bu.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
            	--LEFT OUTER JOIN COUNTRY con ON ( a.org_id = bu.org_id AND con.COUNTRY_CODE = bu.COUNTRY_CODE)
            	--LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = bu.org_id AND s.STATE_CODE = bu.STATE_CODE)
	            LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = bu.org_id AND t.STATE_CODE = bu.STATE_CODE AND t.CITY_CODE = bu.CITY_CODE)
	            LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM
	            GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f
	            where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID
	            and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"' AND nob3.ABBREVIATION = a.payment_mode)
                WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P' and a.ISSUE_COUNT  = '" + issueCnt + @"' and a.ENDORSEMENT_NO =0";

                DataTable dt1 = DB.ExecuteQuery(DataTable1Query);

                // BillStatement1 and the names that follow must match the data set names inside
                // BillingStatementMain.rdlc, or those report regions receive no data.
                rds.Add(ReportHelper.GetDataSet(dt1, "BillStatement1"));


                // Lists the distinct benefits attached to the base policy, with their display
                // order and summed LOADING_PERCENT. The inner join to GLAS_DOC_BENEFIT_T means a
                // policy with no benefits returns no rows. The left join to the setup table makes
                // a missing description show as '-'.
                string DataTable2Query = @"SELECT Distinct 
                map.display_order, " + DBSyntax.NVL + @"(c.benefit_desc, '-') Benefits, SUM(LOADING_PERCENT) LOADING
         		FROM TK_DOC_HEADER_T a 
                inner join GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and a.product_code = ben.product_code and
                a.sub_product_code = ben.sub_product_code and a.takaful_type = ben.takaful_type and a.document_type = ben.document_type and a.document_no = ben.document_no 
                and a.record_type = ben.record_type and a.document_year = ben.document_year and a.issue_count = ben.issue_count and a.endorsement_no = ben.endorsement_no 
                and a.application_id = ben.application_id) 
                LEFT OUTER JOIN  GLAS_BENEFIT_SETUP_T c ON (ben.org_id = c.org_id and ben.application_id = c.application_id and ben.benefit_code = c.benefit_code )
                LEFT OUTER JOIN  GLAS_SUB_PROD_BENEFIT_MAP_T map ON (map.org_id = ben.org_id and map.main_product_code = ben.product_code and map.sub_product_code = ben.sub_product_code 
                        and map.benefit_code = ben.benefit_code  )
                WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P'  and a.ENDORSEMENT_NO = 0 and a.ISSUE_COUNT = '" + issueCnt + @"'";

                // Grouping by display order and description folds repeated benefit rows into one
                // row with a loading total. The order-by fixes the sequence in which SetBenefits
                // joins the descriptions.
                DataTable2Query += @" group by map.display_order,benefit_desc order by map.display_order ";

                DataTable dt2 = DB.ExecuteQuery(DataTable2Query);

                rds.Add(ReportHelper.GetDataSet(dt2, "BillStatement2"));
                // This must run before the parameter list is built, because the Benefits parameter
                // reads BenefitsDesc, which starts as an empty string.
                SetBenefits(dt2);

                // One row per installment due date and gross contribution amount for posted
                // base-policy rows ('O' record, posting tag 'Y', endorsement 0). Only items whose
                // status is null or 'N' are counted, and only installments whose post_date falls
                // between DateFrom and DateTo. BETWEEN includes both ends. NoofLives counts the
                // joined item rows in each group. SrNo numbers the rows by due date, so the
                // earliest due date gets 1.
                string DataTable3Query = @"SELECT 
				ROW_NUMBER() OVER (ORDER BY ins.due_date ASC) AS SrNo,
                count(" + DBSyntax.NVL + @"(i.ITEM_STATUS,'N'))  NoofLives,
			    to_char(ins.due_date, '" + DateFormats.DD_MON_YYYY_DASH + @"') DueDate, 
				" + DBSyntax.NVL + @"(to_number(ins.GROSS_CONTRIBUTION),0) Amount,
				sum(" + DBSyntax.NVL + @"(ins.GROSS_CONTRIBUTION,0)) Total
                ,sum(" + DBSyntax.NVL + @"(i.SUM_INSURED,0)) SUM_INSURED
	            FROM TK_DOC_HEADER_T a 
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
            	a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
            	and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id )
			  	
            	LEFT OUTER JOIN  GLAS_DOC_INSTALLMENTS_T ins on (ins.ORG_ID = a.ORG_ID and ins.BRANCH_ID = a.BRANCH_ID and ins.product_code = a.product_code and
            	ins.sub_product_code = a.sub_product_code and ins.takaful_type = a.takaful_type and ins.document_type = a.document_type and ins.record_type = a.record_type
            	and ins.document_no = a.document_no and ins.document_year = a.document_year and ins.issue_count = a.issue_count and ins.endorsement_no = a.endorsement_no and ins.application_id = a.application_id)
                
				WHERE a.ORG_ID='" + orgId + @"' and a.record_type='O'  and  " + DBSyntax.NVL + @"(a.posting_tag,'N') = 'Y' and a.endorsement_no =0 AND a.MASTER_REF_NO ='" + MasterRef + @"' and " + DBSyntax.NVL + @"(i.ITEM_STATUS,'N') ='N' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + issueCnt + @"'
				and  ins.post_date between '" + DateFrom + @"' and '" + DateTo + @"'  
                GROUP BY ins.due_date,ins.GROSS_CONTRIBUTION ";

                DataTable dt3 = DB.ExecuteQuery(DataTable3Query);

                rds.Add(ReportHelper.GetDataSet(dt3, "BillStatement3"));

                // Totals for deleted lives on posted endorsements (ENDORSEMENT_NO > 0). The first
                // branch counts items with status 'D' and sums their sum insured, and only when an
                // installment for the same item branch was posted in the date range. The second
                // branch sums the discounted gross contribution of the modify, increase and
                // pro-rata alteration installments posted in the range. Each branch puts zeros in
                // the columns it does not supply, so the outer sums merge them. For example, (0,
                // 500000, 3) and (1200, 0, 0) give DelNoofLives 3, SUM_INSURED 500000 and
                // DelAmount 1200.
                string DataTable4Query = @"SELECT " + DBSyntax.NVL + @"(sum (item_cnt) , 0) DelNoofLives, " + DBSyntax.NVL + @"(SUM (SI), 0) SUM_INSURED, " + DBSyntax.NVL + $@"(SUM (gc), 0) DelAmount
                FROM (SELECT 0 gc, sum({DBSyntax.NVL}(i.sum_insured,0)) SI, COUNT (i.item_no) item_cnt 
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type
                AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '" + issueCnt + @"'
                AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND i.ITEM_STATUS = 'D' AND a.Application_Id = '" + appId + @"'
                and exists (
                select 'x' from GLAS_DOC_ITEM_BRANCH_INSTMT_T ins where I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code
                AND i.sub_product_code = ins.sub_product_code AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type AND i.record_type = ins.record_type
                AND i.document_no = ins.document_no AND i.document_year = ins.document_year AND i.issue_count = ins.issue_count AND i.endorsement_no = iNS.endorsement_no
                AND i.application_id = ins.application_id AND ins.ITEM_BRANCH_ID = i.ITEM_BRANCH_ID AND ins.POST_DATE BETWEEN '" + DateFrom + @"' and '" + DateTo + $@"')
                union 
                SELECT sum({DBSyntax.NVL}(i.gross_cont_after_disc,0)) gc, 0 SI, 0 item_cnt
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no
                AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '" + issueCnt + @"'
                AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND a.alteration_type in ('ALT_MODIFY','ALT_INC','ALT_PRO','ALT_PRO_NR')
                AND a.Application_Id = '" + appId + @"' AND i.POST_DATE BETWEEN '" + DateFrom + @"' and '" + DateTo + @"') ";

                // UNION drops duplicate rows. If both branches return identical rows, such as (0,
                // 0, 0) when nothing matches, only one is kept, which does not change the sums.
                DataTable dt4 = DB.ExecuteQuery(DataTable4Query);

                rds.Add(ReportHelper.GetDataSet(dt4, "BillStatement4"));

                // Totals for added lives, built the same way as the deletion totals. The first
                // branch counts items with status 'N' on posted endorsements that have an
                // installment posted in the range. The second branch sums the discounted gross
                // contribution of ALT_ADD installments posted in the range. The outer NVLs turn
                // empty results into 0.
                string DataTable5Query = @"SELECT " + DBSyntax.NVL + @"(sum (item_cnt) , 0) AddNoofLives, " + DBSyntax.NVL + @"(SUM (SI), 0) AddSumInsured, " + DBSyntax.NVL + $@"(SUM (gc), 0) AddAmount
                            FROM (SELECT 0 gc, sum({DBSyntax.NVL}(i.sum_insured,0)) SI, COUNT (i.item_no) item_cnt
                            FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                            AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type
                            AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                            LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                            WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '" + issueCnt + @"'
                            AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND i.ITEM_STATUS = 'N' AND a.Application_Id = '" + appId + @"'
                            and exists (
                            select 'x' from GLAS_DOC_ITEM_BRANCH_INSTMT_T ins
                            where I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code AND i.sub_product_code = ins.sub_product_code
                            AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type AND i.record_type = ins.record_type AND i.document_no = ins.document_no
                            AND i.document_year = ins.document_year AND i.issue_count = ins.issue_count AND i.endorsement_no = iNS.endorsement_no AND i.application_id = ins.application_id
                            AND ins.ITEM_BRANCH_ID = i.ITEM_BRANCH_ID AND ins.POST_DATE BETWEEN '" + DateFrom + @"' and '" + DateTo + $@"')
                            union 
                            SELECT sum({DBSyntax.NVL}(i.gross_cont_after_disc,0)) gc, 0 SI, 0 item_cnt
                            FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID
                            AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type
                            AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no
                            AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id) 
                            LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                            WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '" + issueCnt + @"'
                            AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND a.alteration_type in ('ALT_ADD')
                            AND a.Application_Id = '" + appId + @"' AND i.POST_DATE BETWEEN '" + DateFrom + @"' and '" + DateTo + @"') ";

                DataTable dt5 = DB.ExecuteQuery(DataTable5Query);

                rds.Add(ReportHelper.GetDataSet(dt5, "BillStatement5"));

                // Totals for underwriting updates. The first branch counts items with status 'U'
                // on ALT_UNDWT endorsements that have an in-range installment, and sums their
                // approved_uw_sa rather than sum_insured. The second branch sums the discounted
                // gross contribution of ALT_UNDWT installments posted in the range. The outer sums
                // combine the two branches as in the deletion query.
                string DataTable6Query = @"SELECT " + DBSyntax.NVL + @"(sum (item_cnt) , 0) UpdateNoofLives, " + DBSyntax.NVL + @"(SUM (SI), 0) UpdateSumInsured, " + DBSyntax.NVL + $@"(SUM (gc), 0) UpdateAmount
                FROM (SELECT 0 gc, sum(nvl(i.approved_uw_sa,0)) SI, COUNT (i.item_no) item_cnt 
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type
                AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '" + issueCnt + @"'
                AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND a.Application_Id = '" + appId + @"' AND i.ITEM_STATUS = 'U' AND a.ALTERATION_TYPE = 'ALT_UNDWT'
                and exists (
                select 'x' from GLAS_DOC_ITEM_BRANCH_INSTMT_T ins where I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code AND i.sub_product_code = ins.sub_product_code
                AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type AND i.record_type = ins.record_type AND i.document_no = ins.document_no AND i.document_year = ins.document_year
                AND i.issue_count = ins.issue_count AND i.endorsement_no = iNS.endorsement_no AND i.application_id = ins.application_id AND ins.ITEM_BRANCH_ID = i.ITEM_BRANCH_ID                        
                AND ins.POST_DATE BETWEEN '" + DateFrom + @"' and '" + DateTo + $@"')
                union 
                SELECT sum({DBSyntax.NVL}(i.gross_cont_after_disc,0)) gc, 0 SI, 0 item_cnt
                FROM TK_DOC_HEADER_T a LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code
                AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no
                AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P' and a.POSTING_TAG ='Y' and a.ISSUE_COUNT = '" + issueCnt + @"'
                AND a.record_type = 'O' AND a.ENDORSEMENT_NO > 0 AND a.alteration_type in ('ALT_UNDWT')
                AND a.Application_Id = '" + appId + @"' AND i.POST_DATE BETWEEN '" + DateFrom + @"' and '" + DateTo + @"')";

                DataTable dt6 = DB.ExecuteQuery(DataTable6Query);

                rds.Add(ReportHelper.GetDataSet(dt6, "BillStatement6"));

                // Net change in lives, sum insured and contribution for FINANCIAL alterations
                // whose item has a matching 'O' record with status 'U'. Item rows are grouped by
                // document key, record type and item branch. Groups with record type 'D' count
                // their distinct items as negative. For example, 2 items under 'D' and 3 under
                // another type give ChangeNoofLives 1. Record types 'O' and 'P' are excluded, and
                // the installment must be posted in the date range. Only the sum insured and
                // amount are wrapped in NVL, so with no matching rows ChangeNoofLives comes back
                // null rather than 0.
                string DataTable7Query = @"SELECT sum(item_no_cnt)  ChangeNoofLives, " + DBSyntax.NVL + $@"(sum(ch_sum_insured),0) ChangeSumInsured, " + DBSyntax.NVL + $@"(sum (gc), 0) ChangeAmount
                FROM (SELECT I.ORG_ID, i.RECORD_type, I.BRANCH_ID, I.product_code, i.sub_product_code, i.takaful_type, i.document_type, i.document_no, i.document_year, i.issue_count, i.endorsement_no, i.application_id,
                INS.item_BRANCH_ID, ins1.gross_cont_after_disc gc, sum(i.sum_insured) ch_sum_insured, COUNT(DISTINCT i.item_no ) * case i.RECORD_type when 'D' THEN -1 ELSE 1 END  item_no_cnt
                FROM GLAS_DOC_INSURED_ITEMS_T i LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T ia ON (ia.ORG_ID = i.ORG_ID AND ia.BRANCH_ID = i.BRANCH_ID AND ia.product_code = i.product_code AND ia.sub_product_code = i.sub_product_code AND ia.takaful_type = i.takaful_type
                AND ia.document_type = i.document_type AND ia.record_type = 'O' AND ia.document_no = i.document_no AND ia.document_year = i.document_year AND ia.issue_count = i.issue_count AND ia.endorsement_no = i.endorsement_no
                AND ia.application_id = i.application_id AND ia.ITEM_NO = i.item_no)
                LEFT OUTER JOIN TK_DOC_HEADER_T a ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type
                AND a.record_type = 'O' AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id) 
                LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T ins ON (I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code AND i.sub_product_code = ins.sub_product_code AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type
                AND ins.record_type  ='O' AND i.document_no = ins.document_no AND i.document_year = ins.document_year AND i.issue_count = ins.issue_count AND i.endorsement_no = iNS.endorsement_no AND i.application_id = ins.application_id AND ins.ITEM_BRANCH_ID = i.ITEM_BRANCH_ID)
                LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T ins1 ON (ins.ORG_ID = ins1.ORG_ID AND ins.BRANCH_ID = ins1.BRANCH_ID AND ins.product_code = ins1.product_code AND ins.sub_product_code = ins1.sub_product_code AND ins.takaful_type = ins1.takaful_type AND ins.document_type = ins1.document_type
                AND i.RECORD_TYPE= ins1.record_type AND ins.document_no = ins1.document_no AND ins.document_year = ins1.document_year AND ins.issue_count = ins1.issue_count AND ins.endorsement_no = iNS1.endorsement_no AND ins.application_id = ins1.application_id
                AND ins.ITEM_BRANCH_ID= ins1.ITEM_BRANCH_ID and ins.serial_no=ins1.serial_no)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' AND a.Document_type = 'P' AND a.POSTING_TAG = 'Y' AND a.ISSUE_COUNT = '" + issueCnt + @"' AND I.record_type NOT IN ('O','P')
		        AND a.ENDORSEMENT_NO > 0 AND ia.ITEM_STATUS = 'U' AND a.ALTERATION_TYPE = 'FINANCIAL' and ins.POST_DATE between '" + DateFrom + @"' and '" + DateTo + @"' and a.Application_Id='" + appId + @"'
				GROUP BY I.ORG_ID, i.RECORD_type, I.BRANCH_ID, I.product_code, i.sub_product_code, i.takaful_type, i.document_type, i.document_no, i.document_year, i.issue_count, i.endorsement_no,
				i.application_id, INS.item_BRANCH_ID,ins1.gross_cont_after_disc) i";

                DataTable dt7 = DB.ExecuteQuery(DataTable7Query);

                rds.Add(ReportHelper.GetDataSet(dt7, "BillStatement7"));

                // Contribution received and special discount summed over installments of the base
                // record type 'O' for this issue count. The constant zero columns supply the
                // fields under these names that the BillStatement8 data set carries.
                string DataTable8Query = @"SELECT 
				sum(" + DBSyntax.NVL + @"(ins.RECEIVED_AMOUNT,0)) ContReceived,
				0 total, 0 TotalContPayable, 0 PreviousBalance, 0 AddNoofLives, 0 Loading,
				sum(" + DBSyntax.NVL + @"(INS.SPECIAL_DISCOUNT,0)) Discount
	            FROM TK_DOC_HEADER_T a
				LEFT OUTER JOIN  GLAS_DOC_ITEM_BRANCH_INSTMT_T ins on (ins.ORG_ID = a.ORG_ID and ins.BRANCH_ID = a.BRANCH_ID and ins.product_code = a.product_code and
            	ins.sub_product_code = a.sub_product_code and ins.takaful_type = a.takaful_type and ins.document_type = a.document_type and ins.record_type = a.record_type
            	and ins.document_no = a.document_no and ins.document_year = a.document_year and ins.issue_count = a.issue_count and ins.endorsement_no = a.endorsement_no and ins.application_id = a.application_id)
	            WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P' and a.record_type ='O' and a.ISSUE_COUNT = '" + issueCnt + @"'";

                // The date filter is appended as a separate string. Because it tests ins.POST_DATE
                // after a left join, header rows with no installment in the range are filtered
                // out, and the sums then come back null.
                DataTable8Query += @" and ins.POST_DATE between '" + DateFrom + @"' and '" + DateTo + @"'";

                DataTable dt8 = DB.ExecuteQuery(DataTable8Query);

                rds.Add(ReportHelper.GetDataSet(dt8, "BillStatement8"));

                // Outstanding balance from earlier issues: the discounted gross contribution minus
                // the received amount, summed over installments of every issue count below the
                // current one and rounded to a whole number. For example, 1000 due and 600
                // received give PreviousBalance 400. The outer NVL gives 0 when there are no
                // earlier issues.
                string DataTablePrev = @"SELECT 
				nvl(round(SUM(NVL(ins.GROSS_CONT_AFTER_DISC,0) - NVL(ins.RECEIVED_AMOUNT,0)),0),0) AS PreviousBalance
	            FROM TK_DOC_HEADER_T a
				LEFT OUTER JOIN  GLAS_DOC_ITEM_BRANCH_INSTMT_T ins on (ins.ORG_ID = a.ORG_ID and ins.BRANCH_ID = a.BRANCH_ID and ins.product_code = a.product_code and
            	ins.sub_product_code = a.sub_product_code and ins.takaful_type = a.takaful_type and ins.document_type = a.document_type and ins.record_type = a.record_type
            	and ins.document_no = a.document_no and ins.document_year = a.document_year and ins.issue_count = a.issue_count and ins.endorsement_no = a.endorsement_no and ins.application_id = a.application_id)
	            WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + MasterRef + @"' and a.Document_type = 'P' and a.record_type ='O' and a.ISSUE_COUNT < '" + issueCnt + @"' ";

                DataTable dtPrevPremAmt = DB.ExecuteQuery(DataTablePrev);

                rds.Add(ReportHelper.GetDataSet(dtPrevPremAmt, "BillStatementPrevBal"));


                ReportViewer1.Visible = true;
                // The path is resolved relative to this page's folder, so the RDLC file must stay
                // beside the page.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../BillingStatement/BillingStatementMain.rdlc");

                // The parameter names must match parameters declared in the RDLC file. PeriodStart
                // and PeriodEnd pass the quote-doubled date strings as they were entered.
                List<ReportParameter> parameters = new List<ReportParameter>();
                parameters.Add(new ReportParameter("Benefits", BenefitsDesc));
                parameters.Add(new ReportParameter("PeriodStart", DateFrom));
                parameters.Add(new ReportParameter("PeriodEnd", DateTo));
                parameters.Add(new ReportParameter("Branch", branch));
                parameters.Add(new ReportParameter("BillType", BillType));
             
               
                    

                // The sources and parameters are handed over together, and
                // ReportHelper.PrepareReport applies them to ReportViewer1. Nothing is rendered by
                // this page after that call.
                rptSource.DataSources = rds;
                rptSource.ReportParameters = parameters.ToArray();
                ReportHelper.PrepareReport(rptSource, ReportViewer1, null);
            }
        }
    }
}
