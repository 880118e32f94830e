/*
 * Builds an underwriting sheet for one insured item of a group scheme and renders it in the page's
 * report viewer. Page_Load calls PrepareReport on a first request, which reads scheme, issue, item
 * and BMI values from the posted form. It first finds the highest endorsement number for the
 * scheme and issue count, and every later query filters on that number and on the record type it
 * implies. The general-info and coverage results feed the net-rate calculation, whose result is
 * embedded in the category query. Each result table is wrapped as a named data source, and the
 * whole set goes to ReportHelper with the report definition and the user name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.uwSheetReport
{
    public partial class uwSheetReport : System.Web.UI.Page
    {


        int MaxEndNo;
       /// <summary>
       /// Collects the report path, parameters and data sources during PrepareReport, then is
       /// handed to ReportHelper.PrepareReport together with ReportViewer1.
       /// </summary>
       RdlcReportModel Reportmodel = new RdlcReportModel();
        /// <summary>
        /// Renames the table and wraps it in a ReportDataSource under the same name; the report
        /// definition binds datasets by this name, so a mismatch leaves that dataset empty in the
        /// rendered report.
        /// </summary>
        public static Microsoft.Reporting.WebForms.ReportDataSource GetDataSet(DataTable dt, string TableName)
        {
            dt.TableName = TableName;
            // Commits pending row states so the table is handed over with every row marked
            // unchanged.
            dt.AcceptChanges();
            Microsoft.Reporting.WebForms.ReportDataSource rds = new Microsoft.Reporting.WebForms.ReportDataSource();
            rds.Name = TableName;
            rds.Value = dt;
            return rds;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal without ending
        /// it, e.g. O'Hara becomes O''Hara; null is returned as null rather than turned into an
        /// empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the report only when the request is not a postback of this page, so later
        /// postbacks do not run the queries again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
          if (!this.Page.IsPostBack)
            
            {
                PrepareReport();
            }

        }


        /// <summary>
        /// The Obsolete attribute does not change what the method does at run time; Page_Load calls
        /// it directly.
        /// </summary>
        [Obsolete]
        public void PrepareReport()
        {
            // Any failure below, such as a missing form field (ToString on null), a non-numeric
            // id, an empty max endorsement result or a missing session value, is caught at the end
            // and reported instead of the report.
            try
            {


                // Holds every dataset the report binds to; each entry's name must match a dataset
                // in uwSheetReport.rdlc.
                List<Microsoft.Reporting.WebForms.ReportDataSource> extraDS = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

                // IC is used as the ISSUE_COUNT value in every query below.
                string id = EscapeSql(Request.Form["IC"].ToString());
                string orgId = EscapeSql(Request.Form["OrgId"].ToString());
                // The unescaped master reference is used here only to build refCount for GetDocObj
                // and never placed in SQL text; masterRef below is the escaped copy used in
                // queries.
                string refId = Request.Form["MasterRef"].ToString();
                string appId = EscapeSql(Request.Form["AppId"].ToString());
                string branch = EscapeSql(Request.Form["Branch"].ToString());
                // Several queries compare this against first name, last name, CNIC and item number
                // joined as "first last - (cnic) - item", so the form must post that full label,
                // e.g. "A B - (123) - 7", not a bare item number.
                string itemNo = EscapeSql(Request.Form["ItemNo"].ToString());
                string masterRef = EscapeSql(Request.Form["MasterRef"].ToString());
                string endNo = Request.Form["EndorsementNo"].ToString();


                // These BMI values come straight from the form and are not read from any table;
                // they reach the report through the one-row query built below.
                string height_feet = EscapeSql(Request.Form["height_feet"].ToString());
                string height_inches = EscapeSql(Request.Form["height_inches"].ToString());
                string weight_kg = EscapeSql(Request.Form["weight_kg"].ToString());
                string bmi = EscapeSql(Request.Form["bmi"].ToString());
                string bmi_remarks = EscapeSql(Request.Form["bmi_remarks"].ToString());

                // Selects each form value as a quoted literal from dual, giving a single row whose
                // columns carry the form text; the escaping above keeps each value inside its own
                // literal.
                string reportQuerybmi = "select ";
                 reportQuerybmi += " '" + height_feet + "' as height_feet, ";
                reportQuerybmi += " '" + height_inches + "' as height_inches, ";
                reportQuerybmi += " '" + weight_kg + "' as weight_kg, ";
                reportQuerybmi += " '" + bmi + "' as bmi, ";
                reportQuerybmi += " '" + bmi_remarks + "' as bmi_remarks from dual ";


                // The max over matching headers is what ties all later queries to the latest
                // endorsement of this scheme and issue count.
                string activeMaxEndorsementNo = "SELECT max(endorsement_no) FROM TK_DOC_HEADER_T a WHERE a.ORG_ID='" + orgId + "' AND a.MASTER_REF_NO ='" + masterRef + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + id + "'";

                // An aggregate without GROUP BY returns one row even when nothing matches, so
                // Rows[0] exists.
                DataTable dt = DB.ExecuteQuery(activeMaxEndorsementNo);

                // When no header matches, max returns NULL, which becomes an empty string, so
                // int.Parse throws and the catch block handles it.
                MaxEndNo = int.Parse(dt.Rows[0][0].ToString());

                // Joins master reference, issue count and latest endorsement with dashes, e.g.
                // "M1", "2" and 3 give "M1-2-3"; Convert.ToInt32 on the next line throws if org or
                // branch is not numeric.
                string refCount = refId + "-" + id + "-" + MaxEndNo;

                // This header object is used later only as an input to GetNetRate.
                DocumentHeaderModel docHeader = new InsuredItemsUploadService().GetDocObj(Convert.ToInt32(orgId), Convert.ToInt32(branch), refCount);


                // The item join keeps the item-label match inside its ON clause, so header rows
                // survive when no item matches and the item columns fall back to their NVL
                // defaults such as '-' or 0; payment mode letters A, H, M and Q map to text and
                // anything else shows '-'.
                string generalInfoQuery = @"SELECT  
                DISTINCT 
                " + DBSyntax.NVL + @"(a.MASTER_REF_NO, '-') schemeNumber,
                initcap(" + DBSyntax.NVL + @"(b.client_desc, '-')) ParticipantName,
                a.gdh_comm_date ||' TO '|| a.gdh_expiry_date schemePeriod,
	                CASE
		                WHEN a.PAYMENT_MODE = 'A' THEN 'Annualy'
		                WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly'
		                WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly'
		                WHEN a.PAYMENT_MODE = 'Q' THEN 'Quaterly'
		                ELSE '-'
	                END AS term,
                EXTRACT (YEAR FROM a.gdh_expiry_date) - EXTRACT (YEAR FROM a.GDH_COMM_DATE) notUsing,
                " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(i.fcl), '999,999,999,999,999')),0) fcLimit,
               	expen.LOADING_PERCENT wakalah,
                agt.AGENT_NAME agName,
                initcap(" + DBSyntax.NVL + @"(i.FIRST_NAME, '-')) memName,
                i.item_no cNo,
	            " + DBSyntax.NVL + @"(i.CNIC_NO, '-') crNo,
	            " + DBSyntax.NVL + @"(i.age, 0) age,
	            " + DBSyntax.NVL + @"(to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + @"'), '-') dob,
	            i.GENDER,
	            i.SMOKER_TYPE,
                i.OVER_AGE_TAG overage,
	            i.personal_id empCode,
	            initcap(" + DBSyntax.NVL + @"(i.DECISION_CODE, 'pending')) uwStatus,
	            CASE 
	            	WHEN i.POLICY_ITEM = 'Y' THEN 'Commencement'
	            	ELSE 'Alteration'
	            END AS empStatus,
	            nob3.short_code indClass,
	            nob3.description indClassDesc,
	            nob4.group_desc||' - '||nob4.description|| ' - '||nob4.class_description nOfBusiness,
                 " + DBSyntax.NVL + @"(to_char(i.Effective_Date, '" + DateFormats.DD_MON_YYYY_DASH + @"'), '-') Effective_Date
	            FROM TK_DOC_HEADER_T a
                INNER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.PRODUCER_CODE)
	            left outer join GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
                a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
                and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id  AND NVL(i.first_name,'') || ' ' || NVL(i.LAST_NAME,'') || ' - (' || i.CNIC_NO || ') - ' || i.item_no = '" + itemNo + @"')
                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION,SHORT_CODE FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f
				where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID
				and p.SETUP_NAME='OCCUPATIONAL CLASS' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' AND nob3.ABBREVIATION = a.occupational_class)                
				LEFT OUTER JOIN (SELECT c.ORG_ID,d.DETAIL_CODE,d.DESCRIPTION, g.DESCRIPTION GROUP_DESC, a.DESCRIPTION Class_Description,ABBREVIATION,a.APPLICATION_ID 				
				FROM INDUSTRY_DETAIL_T d inner join INDUSTRY_GROUP_T g  on (g.GROUP_CODE=d.GROUP_CODE and g.ORG_ID=d.ORG_ID)
				inner join GEN_PARAM_SETUPHD_T c on (c.ORG_ID=d.ORG_ID ) 
				inner join GEN_PARAM_SETUP_DTL_T a  on (a.ORG_ID=c.ORG_ID and a.APPLICATION_ID = c.APPLICATION_ID and a.SETUP_ID=c.SETUP_ID and a.ABBREVIATION=to_char(d.OCCUPATIONAL_CLASS))
				where c.ORG_ID=a.ORG_ID and c.APPLICATION_ID=12 and c.SETUP_ID=a.SETUP_ID
				and c.SETUP_NAME='OCCUPATIONAL CLASS' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.DETAIL_CODE = b.NATURE_OF_BUSINESS)
				LEFT OUTER JOIN GLAS_DOC_EXPENSE_MARGIN_T expen ON (a.ORG_ID = expen.ORG_ID AND a.BRANCH_ID = expen.BRANCH_ID AND a.PRODUCT_CODE = expen.PRODUCT_CODE
				AND a.SUB_PRODUCT_CODE = expen.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = expen.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = expen.DOCUMENT_TYPE AND a.DOCUMENT_NO = expen.DOCUMENT_NO
				AND a.RECORD_TYPE = expen.RECORD_TYPE AND a.DOCUMENT_YEAR = expen.DOCUMENT_YEAR AND a.ISSUE_COUNT = expen.ISSUE_COUNT AND a.ENDORSEMENT_NO = expen.ENDORSEMENT_NO
				AND a.APPLICATION_ID = expen.APPLICATION_ID)
				WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + masterRef + @"' AND a.Document_type = 'P' AND a.ISSUE_COUNT = '" + id + @"' and a.endorsement_no = '"+ MaxEndNo +"'";
                // Endorsement 0 is paired with the original record type 'O', any later endorsement
                // with 'P'; the same rule is appended to each query below, e.g. MaxEndNo 2 gives
                // RECORD_TYPE 'P'.
                if(MaxEndNo == 0)
                {
                    generalInfoQuery += @"AND a.RECORD_TYPE = 'O'";


                }
                else
                {
                    generalInfoQuery += @"AND a.RECORD_TYPE = 'P'";

                }
                // These stay empty when the general-info query returns no rows, which leaves the
                // TSAR query at its default and skips the net-rate call.
                string crNo = string.Empty;
                string overAge = string.Empty;
                string empGender = string.Empty;
                string empSmoker = string.Empty;
                string empage = string.Empty;

                DataTable genInfo = DB.ExecuteQuery(generalInfoQuery);
                // Only the first row is read, even when DISTINCT leaves several.
                if (genInfo.Rows.Count > 0)
                {
                    crNo = genInfo.Rows[0]["crNo"].ToString();
                    overAge = genInfo.Rows[0]["overage"].ToString();
                    empGender = genInfo.Rows[0]["GENDER"].ToString();
                    empSmoker = genInfo.Rows[0]["SMOKER_TYPE"].ToString();
                    empage = genInfo.Rows[0]["age"].ToString(); ;
                }

                extraDS.Add(ReportHelper.GetDataSet(genInfo, "genInfo"));




                // For each benefit, penTakSum is the amount of SUM_INSURED above FCL and appTakSum
                // the part up to FCL: SUM_INSURED 1,500,000 with FCL 1,000,000 gives 500,000 and
                // 1,000,000, while SUM_INSURED 800,000 gives 0 and 800,000. Unlike general info,
                // the item-label match is in WHERE, so headers without the item return no rows.
                string takafulCoverageQuery = @"SELECT tk.org_id,
                tk.gdh_doc_reference_no,
               ba.benefit_code       takafulbenefits,
               ba.TREATY_DETAIL_CODE,
               ben.benefit_desc      benefites,
               CASE ba.BENEFIT_TYPE when 'B' then 'Basic' else 'Rider'  end benefits,
               ba.gross_rate         rate,
               i.FCL,
               i.SUM_INSURED as reqTakSum,
               CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.SUM_INSURED - i.FCL ELSE 0 END penTakSum,
               CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.FCL ELSE i.SUM_INSURED END appTakSum
               FROM       tk_doc_header_t tk
                INNER JOIN glas_doc_benefit_t BA
                ON         (
                          tk.org_id = ba.org_id
                   AND        tk.sub_product_code = ba.sub_product_code
                   AND        tk.product_code = ba.product_code
                   AND        tk.document_type = ba.document_type
                   AND        tk.document_no = ba.document_no
                   AND        tk.record_type = ba.record_type
                   AND        tk.document_year = ba.document_year
                   AND        tk.issue_count = ba.issue_count
                   AND        tk.endorsement_no = ba.endorsement_no
                   AND        tk.application_id = ba.application_id
                   AND        tk.takaful_type = ba.takaful_type
                   AND        tk.branch_id = ba.branch_id )
                LEFT JOIN  glas_benefit_setup_t ben
                ON         (
                                      tk.org_id = ben.org_id
                           AND        tk.application_id = ben.application_id
                           AND        ba.benefit_code = ben.benefit_code)
                LEFT JOIN GLAS_SUB_PROD_BENEFIT_MAP_T prod_ben
                ON          (
                                      tk.org_id = prod_ben.org_id
		                AND tk.PRODUCT_CODE = prod_ben.main_product_code
		                AND tk.SUB_PRODUCT_CODE = PROD_BEN.SUB_PRODUCT_CODE
		                AND ba.benefit_code = prod_ben.benefit_code)
                LEFT OUTER JOIN glas_doc_insured_items_t i
                ON         (
                                      tk.org_id = i.org_id
                           AND        tk.branch_id = i.branch_id
                           AND        tk.product_code = i.product_code
                           AND        tk.sub_product_code = i.sub_product_code
                           AND        tk.takaful_type = i.takaful_type
                           AND        tk.document_type = i.document_type
                           AND        tk.record_type = i.record_type
                           AND        tk.document_no = i.document_no
                           AND        tk.document_year = i.document_year
                           AND        tk.issue_count = i.issue_count
                           AND        tk.endorsement_no = i.endorsement_no
                           AND        tk.application_id = i.application_id)
                WHERE      tk.org_id='" + orgId + @"'
                AND        tk.document_type = 'P'
                AND        tk.issue_count = '" + id + @"'    
                AND        tk.MASTER_REF_NO ='" + masterRef + @"'
                AND NVL(i.first_name,'') || ' ' || NVL(i.LAST_NAME,'') || ' - (' || i.CNIC_NO || ') - ' || i.item_no  = '" + itemNo + @"'
";
                // Appended after the raw string so the endorsement filter follows the item-label
                // condition.
                takafulCoverageQuery += "                AND        tk.endorsement_no = '"+ MaxEndNo + "'";

                // For an item flagged over age, only basic benefits are returned.
                if (overAge == "Y")
                {


                    takafulCoverageQuery += @" AND ba.BENEFIT_TYPE = 'B' ";
                }
                // ORDER BY ends the statement, so this must stay the last piece appended to the
                // coverage query.
                if (MaxEndNo == 0)
                {
                    takafulCoverageQuery += @"AND tk.RECORD_TYPE = 'O' ORDER BY prod_ben.DISPLAY_ORDER";


                }
                else
                {
                    takafulCoverageQuery += @"AND tk.RECORD_TYPE = 'P' ORDER BY prod_ben.DISPLAY_ORDER";

                }
                string takBenName = string.Empty;
                string takBenCode = string.Empty;
                string penTakulSum = string.Empty;
                DataTable takafulCoverage = DB.ExecuteQuery(takafulCoverageQuery);
                // Takes code, treaty detail code and excess amount from the Basic row; when
                // several Basic rows exist the last one in display order wins, and when rows exist
                // but none is Basic the three strings stay empty.
                if (takafulCoverage.Rows.Count > 0)
                {

                    foreach (DataRow item in takafulCoverage.Rows)
                    {
                        if (item["benefits"].ToString() == "Basic")
                        {
                            takBenCode = item["takafulbenefits"].ToString();
                            takBenName = item["TREATY_DETAIL_CODE"].ToString();
                            penTakulSum = item["penTakSum"].ToString();
                        }
                    }

                }
                else
                {
                    // With no coverage rows the excess is "0", so the conversion at the net-rate
                    // call receives a number.
                    penTakulSum = "0";
                }
              
                // Counts joined item rows across the whole latest header, not just the selected
                // item.
                string totalLivesQuery = @"SELECT count(*) totalLives
             	FROM TK_DOC_HEADER_T a left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code AND
				a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type 
				and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
				WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + masterRef + @"' AND a.Document_type = 'P' AND a.ISSUE_COUNT = '" + id + @"' and a.endorsement_no = '"+ MaxEndNo +"'";

                if (MaxEndNo == 0)
                {
                    totalLivesQuery += @"AND a.RECORD_TYPE = 'O'";


                }
                else
                {
                    totalLivesQuery += @"AND a.RECORD_TYPE = 'P'";

                }

                // Counts every joined item row of the latest header and sums each item's
                // SUM_INSURED above FCL, the same excess as penTakSum summed over all items.
                string pendingLivesQuery = @"SELECT count(*) PendingLives, 
                SUM(CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.SUM_INSURED - i.FCL ELSE 0 END) PendingPersonSI
				FROM TK_DOC_HEADER_T a left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code AND
				a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type 
				and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
				LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
				WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + masterRef + @"' AND a.Document_type = 'P' AND a.ISSUE_COUNT = '" + id + @"'and a.endorsement_no = '"+ MaxEndNo +"'";
                if (MaxEndNo == 0)
                {
                    pendingLivesQuery += @"AND a.RECORD_TYPE = 'O'";


                }
                else
                {
                    pendingLivesQuery += @"AND a.RECORD_TYPE = 'P'";

                }


                // An item counts as accepted when its decision is standard or sub-standard, or
                // when SUM_INSURED does not exceed FCL; its approved amount is FCL plus
                // APPROVED_UW_SA when above FCL, else SUM_INSURED, e.g. 1,500,000 with FCL
                // 1,000,000 and approved 300,000 gives 1,300,000.
                string acceptedLivesQuery = @"SELECT 
                sum(CASE WHEN " + DBSyntax.NVL + @"(i.decision_code, 'N') IN('standard', 'sub-standard') OR " + DBSyntax.NVL + @"(i.SUM_INSURED, 0) <= " + DBSyntax.NVL + @"(i.FCL, 0) THEN 1 ELSE 0 end) AcceptedLives,
				SUM(CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.FCL + " + DBSyntax.NVL + @"(i.APPROVED_UW_SA,0) ELSE i.SUM_INSURED END) ApprovedPersonSI
				FROM TK_DOC_HEADER_T a left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code AND
				a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type 
				and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
				WHERE a.ORG_ID='" + orgId + @"' AND a.MASTER_REF_NO ='" + masterRef + @"' AND a.Document_type = 'P' AND a.ISSUE_COUNT = '" + id + @"' and a.endorsement_no = '" + MaxEndNo + "'";

                if (MaxEndNo == 0)
                {
                    acceptedLivesQuery += @"AND a.RECORD_TYPE = 'O'";


                }
                else
                {
                    acceptedLivesQuery += @"AND a.RECORD_TYPE = 'P'";

                }
                // Returns the distinct medical requirement descriptions for the selected item,
                // matched by ITEM_NO to the item row; unlike the other queries it also filters on
                // branch.
                string medReqQuery = @"SELECT DISTINCT a.DISPLAY_ORDER,
	                b.DESCRIPTION AS MedReq
                FROM
	                GLAS_DOC_MED_DTL_T a,
	                TK_DOC_HEADER_T doc_header,
                    GLAS_DOC_INSURED_ITEMS_T i,
	                GLAS_UNDWT_REQ_SETUP_T b
                WHERE
	                a.ORG_ID = b.ORG_ID
	                AND a.UW_CODE = b.REQ_CODE
	                AND a.APPLICATION_ID = b.APPLICATION_ID
	                AND a.ORG_ID = doc_header.ORG_ID
	                AND a.BRANCH_ID = doc_header.BRANCH_ID
	                AND a.TAKAFUL_TYPE = doc_header.TAKAFUL_TYPE
	                AND a.PRODUCT_CODE = doc_header.PRODUCT_CODE
	                AND a.SUB_PRODUCT_CODE = doc_header.SUB_PRODUCT_CODE
	                AND a.DOCUMENT_TYPE = doc_header.DOCUMENT_TYPE
	                AND a.DOCUMENT_NO = doc_header.DOCUMENT_NO
	                AND a.RECORD_TYPE = doc_header.RECORD_TYPE
	                AND a.DOCUMENT_YEAR = doc_header.DOCUMENT_YEAR
	                AND a.ISSUE_COUNT = doc_header.ISSUE_COUNT
	                AND a.ENDORSEMENT_NO = doc_header.ENDORSEMENT_NO
	                AND a.APPLICATION_ID = doc_header.APPLICATION_ID
                    AND doc_header.ORG_ID = i.ORG_ID
		            AND doc_header.BRANCH_ID = i.BRANCH_ID
		            AND doc_header.product_code = i.product_code
		            AND doc_header.sub_product_code = i.sub_product_code
		            AND doc_header.takaful_type = i.takaful_type
		            AND doc_header.document_type = i.document_type
		            AND doc_header.record_type = i.record_type
		            AND doc_header.document_no = i.document_no
		            AND doc_header.document_year = i.document_year
		            AND doc_header.issue_count = i.issue_count
		            AND doc_header.endorsement_no = i.endorsement_no
		            AND doc_header.application_id = i.application_id
		            AND i.ITEM_NO = a.ITEM_NO
	                AND doc_header.ORG_ID = '" + orgId + @"'
	                AND doc_header.BRANCH_ID = '" + branch + @"'
	                AND doc_header.MASTER_REF_NO = '" + masterRef + @"'
	                AND doc_header.ISSUE_COUNT = '" + id + @"'
	                AND NVL(i.first_name,'') || ' ' || NVL(i.LAST_NAME,'') || ' - (' || i.CNIC_NO || ') - ' || i.item_no = '" + itemNo + @"'";

                if (MaxEndNo == 0)
                {
                    medReqQuery += @"AND a.RECORD_TYPE = 'O' ORDER BY a.DISPLAY_ORDER";


                }
                else
                {
                    medReqQuery += @"AND a.RECORD_TYPE = 'P' ORDER BY a.DISPLAY_ORDER";

                }


                // Gives one row per scheme period for the original records, summing
                // GROSS_CONT_AFTER_DISC over their installments; the nested lives count joins
                // items whose issue count is one more than the header's, at the latest endorsement
                // and its record type chosen inline.
                string pClaimStatusQuery = @"SELECT
	                sum(" + DBSyntax.NVL + @"(GROSS_CONT_AFTER_DISC , 0)) annCont,
	                dh.gdh_comm_date || ' TO ' || dh.gdh_expiry_date policyPeriod,
	                (
	                SELECT
		                count(*) totalLives
	                FROM
		                TK_DOC_HEADER_T a
	                LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T ii ON
		                (a.ORG_ID = ii.ORG_ID
			                AND a.BRANCH_ID = ii.BRANCH_ID
			                AND a.product_code = ii.product_code
			                AND a.sub_product_code = ii.sub_product_code
			                AND a.takaful_type = ii.takaful_type
			                AND a.document_type = ii.document_type
			                AND a.record_type = ii.record_type
			                AND a.document_no = ii.document_no
			                AND a.document_year = ii.document_year
			                AND a.issue_count = ii.issue_count - 1
			                AND a.endorsement_no = ii.endorsement_no
			                AND a.application_id = ii.application_id)
	                WHERE
		                a.ORG_ID = '" + orgId + @"'
		                AND a.MASTER_REF_NO = '" + masterRef + @"'
		                AND a.endorsement_no = '" + MaxEndNo+@"'
		                AND a.RECORD_TYPE = '" + (MaxEndNo == 0 ? "O" : "P") + @"'
	                ) lives
                FROM
	                TK_DOC_HEADER_T dh
                LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T i 
                        ON(
                        i.ORG_ID = dh.ORG_ID
	                AND i.BRANCH_ID = dh.BRANCH_ID
	                AND i.product_code = dh.product_code
	                AND i.sub_product_code = dh.sub_product_code
	                AND i.takaful_type = dh.takaful_type
	                AND i.document_type = dh.document_type
	                AND i.record_type = dh.record_type
	                AND i.document_no = dh.document_no
	                AND i.document_year = dh.document_year
	                AND i.issue_count = dh.issue_count
	                AND i.endorsement_no = dh.endorsement_no
	                AND i.application_id = dh.application_id
                       )
                WHERE
	                dh.record_type = 'O'
	                AND dh.MASTER_REF_NO = '" + masterRef + @"'
                GROUP BY
	                dh.gdh_comm_date || ' TO ' || dh.gdh_expiry_date";

                // Gives one row per original-record header with issue count up to the selected
                // one, summing due and received amounts of posted installments (a null POSTING_TAG
                // counts as 'N'); Outstanding sums due minus received over posted installments of
                // the header with the issue count one lower, across its endorsements.
                string pBillingStatusQuery = @"SELECT 
                sum(" + DBSyntax.NVL + @"(GROSS_CONT_AFTER_DISC ,0)) dueCont,
                dh.gdh_comm_date ||' TO '|| dh.gdh_expiry_date polPeriod,
                sum(" + DBSyntax.NVL + @"(RECEIVED_AMOUNT,0)) rCont,
                nvl((SELECT sum(nvl(ins.GROSS_CONT_AFTER_DISC ,0)- nvl(ins.RECEIVED_AMOUNT,0)) 
                FROM GLAS_DOC_INSTALLMENTS_T ins WHERE ins.ORG_ID = dh.ORG_ID AND ins.BRANCH_ID = dh.BRANCH_ID 
                                AND ins.product_code = dh.product_code AND ins.sub_product_code = dh.sub_product_code
                                AND ins.takaful_type = dh.takaful_type AND ins.document_type = dh.document_type AND ins.record_type = dh.record_type
                                AND ins.document_no = dh.document_no
                                AND ins.document_year = dh.document_year 
                                AND ins.issue_count = dh.issue_count - 1
                                AND ins.application_id = dh.application_id
                                AND nvl(ins.POSTING_TAG,'N')='Y' 
                ),0) AS Outstanding
                FROM TK_DOC_HEADER_T dh 
                LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T i 
                ON (
                                i.ORG_ID = dh.ORG_ID
                                AND i.BRANCH_ID = dh.BRANCH_ID
                                AND i.product_code = dh.product_code
                                AND i.sub_product_code = dh.sub_product_code
                                AND i.takaful_type = dh.takaful_type
                                AND i.document_type = dh.document_type
                                AND i.record_type = dh.record_type
                                AND i.document_no = dh.document_no
                                AND i.document_year = dh.document_year
                                AND i.issue_count = dh.issue_count
                                AND i.endorsement_no = dh.endorsement_no
                                AND i.application_id = dh.application_id
                )

                where dh.record_type='O' AND dh.MASTER_REF_NO ='" + masterRef + @"' and dh.ISSUE_COUNT <= '" + id + @"' AND " + DBSyntax.NVL + @"(i.POSTING_TAG,'N')='Y' group by dh.gdh_comm_date ||' TO '|| dh.gdh_expiry_date,dh.ORG_ID,dh.BRANCH_ID,dh.product_code,dh.sub_product_code,dh.takaful_type,dh.document_type,dh.record_type,dh.document_no,dh.document_year,dh.issue_count,dh.application_id";
                // Newest issue count comes first in the billing rows.
                pBillingStatusQuery += @" order by dh.issue_count desc";
                InsuredCalculationService icService = new InsuredCalculationService();
                // Stays 0 when general info found no item gender, and that 0 is what the category
                // query then carries.
                double rate = 0;
                if (!string.IsNullOrEmpty(empGender))
                {
                    // Uses the item's age, basic benefit code, treaty detail code, smoker type,
                    // gender and excess sum; age comes from NVL(i.age, 0), so it parses, and
                    // penTakulSum must hold a number here.
                    rate = icService.GetNetRate(int.Parse(empage.ToString()), takBenCode ?? "", takBenName, docHeader, empSmoker, empGender, Convert.ToDouble(penTakulSum));

                }
                // The computed rate is written into the SQL as a literal column, so every category
                // row carries the same NetRateFromTreaty value, e.g. a rate of 0.0025 appears as
                // 0.0025 NetRateFromTreaty.
                string catQuery = @"SELECT
	                DISTINCT " + DBSyntax.NVL + @"(a.GDH_DOC_REFERENCE_NO, '-') schemeNumber,
	                client_cat.CATEGORY_DESC category_type,
                    ben.SALARY_FACTOR salfac,
	                " + DBSyntax.NVL + @"(desig.DESIGNATION_DESC,'-') AS description,
	                det.DESCRIPTION AS benifitCriteria,
                    i.SUM_INSURED as takafulSum,
	                " + DBSyntax.NVL + @"(i.SALARY, 0) salaryMultiple, " + rate.ToString() + @" NetRateFromTreaty ";
                // The WHERE condition on ben.BENEFIT_TYPE drops headers without a basic benefit
                // row; the parameter tables turn the benefit's SUM_INSURED_BASIS into the
                // benifitCriteria text for the given application id.
                catQuery += @" FROM
	                TK_DOC_HEADER_T a
                LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
	                (a.ORG_ID = i.ORG_ID
		                AND a.BRANCH_ID = i.BRANCH_ID
		                AND a.product_code = i.product_code
		                AND a.sub_product_code = i.sub_product_code
		                AND a.takaful_type = i.takaful_type
		                AND a.document_type = i.document_type
		                AND a.record_type = i.record_type
		                AND a.document_no = i.document_no
		                AND a.document_year = i.document_year
		                AND a.issue_count = i.issue_count
		                AND a.endorsement_no = i.endorsement_no
		                AND a.application_id = i.application_id
		                AND NVL(i.first_name,'') || ' ' || NVL(i.LAST_NAME,'') || ' - (' || i.CNIC_NO || ') - ' || i.item_no = '" + itemNo + @"')
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
	                (a.ORG_ID = b.ORG_ID
		                AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                LEFT OUTER JOIN GLAS_CLIENT_DESIGNATION_T desig ON
	                (a.ORG_ID = desig.ORG_ID
		                AND a.PPS_PARTY_CODE = desig.CLIENT_CODE
		                AND desig.DESIGNATION_CODE = i.DESIGNATION_CODE)
                LEFT OUTER JOIN GLAS_CLIENT_CATEGORY_T client_cat ON
	                (a.ORG_ID = client_cat.ORG_ID
		                AND a.PPS_PARTY_CODE = client_cat.CLIENT_CODE
		                AND client_cat.CATEGORY_CODE = i.CATEGORY_CODE)
                LEFT OUTER JOIN GLAS_DOC_BENEFIT_T ben
                ON
	                (a.ORG_ID = ben.ORG_ID
		                AND a.BRANCH_ID = ben.BRANCH_ID
		                AND a.PRODUCT_CODE = ben.PRODUCT_CODE
		                AND a.SUB_PRODUCT_CODE = ben.SUB_PRODUCT_CODE
		                AND a.TAKAFUL_TYPE = ben.TAKAFUL_TYPE
		                AND a.DOCUMENT_TYPE = ben.DOCUMENT_TYPE
		                AND a.DOCUMENT_NO = ben.DOCUMENT_NO
		                AND a.RECORD_TYPE = ben.RECORD_TYPE
		                AND a.DOCUMENT_YEAR = ben.DOCUMENT_YEAR
		                AND a.ISSUE_COUNT = ben.ISSUE_COUNT
		                AND a.ENDORSEMENT_NO = ben.ENDORSEMENT_NO
		                AND a.APPLICATION_ID = ben.APPLICATION_ID
                )
                LEFT OUTER JOIN GEN_PARAM_SETUPHD_T c ON
	                c.ORG_ID = ben.ORG_ID
	                AND c.APPLICATION_ID = '" + appId + @"'
	                AND c.SETUP_NAME = 'SUM INSURED BASIS'
                LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T det ON
	                c.ORG_ID = det.ORG_ID
	                AND c.SETUP_ID = det.SETUP_ID
	                AND c.APPLICATION_ID = det.APPLICATION_ID
	                AND det.ABBREVIATION = BEN.SUM_INSURED_BASIS
                WHERE
	                a.ORG_ID = '" + orgId + @"'
	                AND a.MASTER_REF_NO = '" + masterRef + @"'
	                AND a.Document_type = 'P'
	                AND a.ISSUE_COUNT = '" + id + @"'
	                AND a.endorsement_no = '" + MaxEndNo + @"'
	                AND ben.BENEFIT_TYPE = 'B' ";

                 // Same endorsement-to-record-type rule as the other queries.
                 if (MaxEndNo == 0)
                {
                    catQuery += @"AND a.RECORD_TYPE = 'O'";


                }
                else
                {
                    catQuery += @"AND a.RECORD_TYPE = 'P'";

                }
                // This default gives a one-row result from dual, so the TSAR dataset is still
                // supplied when no CNIC was found.
                string tsarQuery = "SELECT * FROM DUAL";
                if (!string.IsNullOrEmpty(crNo))
                {
                // Sums SUM_INSURED per scheme for every scheme of the organisation with this issue
                // count whose latest endorsement has not expired, for items with the same CNIC;
                // the CASE picks record type from each header's own endorsement, mirroring the
                // rule in C#.
                tsarQuery = @"SELECT
	                " + DBSyntax.NVL + @"(a.MASTER_REF_NO, '-') schemeNumber,
	                SUM(" + DBSyntax.NVL + @"(i.SUM_INSURED, 0)) TSAR
                FROM
	                                TK_DOC_HEADER_T a
                INNER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
	                                (a.ORG_ID = i.ORG_ID
		                AND a.BRANCH_ID = i.BRANCH_ID
		                AND a.product_code = i.product_code
		                AND a.sub_product_code = i.sub_product_code
		                AND a.takaful_type = i.takaful_type
		                AND a.document_type = i.document_type
		                AND a.record_type = i.record_type
		                AND a.document_no = i.document_no
		                AND a.document_year = i.document_year
		                AND a.issue_count = i.issue_count
		                AND a.endorsement_no = i.endorsement_no
		                AND a.application_id = i.application_id
		                )
                WHERE
	                a.ORG_ID = '" + orgId + @"'
	                AND a.Document_type = 'P'
	                AND a.ISSUE_COUNT = '" + id + @"'
	                AND a.RECORD_TYPE = CASE
		                WHEN a.endorsement_no = 0 THEN 'O'
		                ELSE 'P'
	                END
	                AND a.ENDORSEMENT_NO = (
	                SELECT
		                max(endorsement_no)
	                FROM
		                TK_DOC_HEADER_T a1
	                WHERE
		                a.ORG_ID = a1.org_id
		                AND a.MASTER_REF_NO = a1.MASTER_REF_NO
		                AND a.Document_type = a1.DOCUMENT_TYPE
		                AND a.ISSUE_COUNT = a1.ISSUE_COUNT 
		                )
	                AND a.GDH_EXPIRY_DATE >= TRUNC(" + DBSyntax.GetSysdateSyntax() + @")";
                    // The CNIC came from the database, not the form, and is escaped here because
                    // it is placed inside a quoted literal.
                    tsarQuery += @" AND i.CNIC_NO = '" + EscapeSql(crNo) + @"'";
                    tsarQuery += @" GROUP BY a.MASTER_REF_NO";
                }
                // Each result is added as soon as it is read; the dataset names below are the ones
                // the report definition binds to.
                DataTable dtGetTotalLives = DB.ExecuteQuery(totalLivesQuery);

                extraDS.Add(ReportHelper.GetDataSet(dtGetTotalLives, "totalLives"));

                DataTable dtGetPendingLivs = DB.ExecuteQuery(pendingLivesQuery);

                extraDS.Add(ReportHelper.GetDataSet(dtGetPendingLivs, "PendingLives"));

                DataTable dtGetAcceptedLives = DB.ExecuteQuery(acceptedLivesQuery);

                extraDS.Add(ReportHelper.GetDataSet(dtGetAcceptedLives, "AcceptedLives"));

                DataTable dtGetMedReq = DB.ExecuteQuery(medReqQuery);

                extraDS.Add(ReportHelper.GetDataSet(dtGetMedReq, "MedReq"));

               // Runs the one-row BMI query built from the form values.
               DataTable dataTableBMIIndex = DB.ExecuteQuery(reportQuerybmi);

                extraDS.Add(ReportHelper.GetDataSet(dataTableBMIIndex, "BMI_Index"));

                DataTable dtGetPClaimStatus = DB.ExecuteQuery(pClaimStatusQuery);

                extraDS.Add(ReportHelper.GetDataSet(dtGetPClaimStatus, "pClaimStatus"));

                DataTable dtGetPBillingStatus = DB.ExecuteQuery(pBillingStatusQuery);

                extraDS.Add(ReportHelper.GetDataSet(dtGetPBillingStatus, "pBillingStatus"));

                // The coverage table was read earlier for the net rate and is reused here without
                // another query.
                extraDS.Add(ReportHelper.GetDataSet(takafulCoverage, "takafulCoverage"));

                DataTable dtGetCategory = DB.ExecuteQuery(catQuery);

                extraDS.Add(ReportHelper.GetDataSet(dtGetCategory, "category"));
               
                DataTable dtGetTSAR= DB.ExecuteQuery(tsarQuery);

                 extraDS.Add(ReportHelper.GetDataSet(dtGetTSAR, "TSAR"));

                // Resolves the report definition relative to this page's folder on the server.
                Reportmodel.ReportPath = Server.MapPath(@"../uwSheetReport/uwSheetReport.rdlc");



                List<Microsoft.Reporting.WebForms.ReportParameter> reportParameters = new List<Microsoft.Reporting.WebForms.ReportParameter>();

                // Throws when the session has no USERNAME, which the catch block then handles.
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("UserName", Session["USERNAME"].ToString()));

                Reportmodel.ReportParameters = reportParameters.ToArray();

                Reportmodel.DataSources = extraDS;
                // Hands the collected path, parameter and datasets to ReportHelper for rendering
                // in the viewer control declared on the page.
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1);

            }
            catch (Exception ex)
            {
                // The error is logged first and then written to the response, so the page shows
                // the error instead of a report.
                LogHelper.WriteError(ex);

                ReportHelper.WriteError(Response, ex);

            }
        }

    }
}
