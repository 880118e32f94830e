/*
 * Builds the pre-issuance checklist report for one group scheme. It reads the identifying keys
 * from the query string or the posted form, then runs a series of parameterised Oracle queries
 * against the document header and its benefit, insured item, agent, condition and exclusion
 * tables, wrapping each result table as a named report data source. Most scheme-level queries
 * share one filter: organisation, master reference and issue count, plus document type 'P', record
 * type 'O' and endorsement 0. Conditions and exclusions are keyed by document number and year
 * instead. An earlier lookup of the base benefit's sum insured basis decides which category joins
 * the product query uses, and the collected sources plus the user name go to
 * ReportHelper.PrepareReport to fill ReportViewer1 from CheckList.rdlc.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Reporting.WebForms;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils; 

namespace FenleRex.WelneLix.Reports.CheckListPreIssuance
{
    public partial class CheckList : System.Web.UI.Page
    {
        /// <summary>
        /// Builds the report only on the first request for the page; postbacks do not re-run any of
        /// the queries.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Runs every query one after another on the request thread and hands all results to the
        /// viewer in a single call at the end. Because every step shares one try block, a failure
        /// in reading input or in any query abandons the whole report rather than showing part of
        /// it.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                // All keys start empty so the queries still run when neither the query string nor
                // the form supplies values. Oracle treats an empty string as NULL, so every
                // equality filter then matches nothing: list datasets come back empty and the
                // aggregate queries return a single row of zero or null.
                string ICCode = string.Empty, OrgId = string.Empty, MasterRef = string.Empty, AppId = string.Empty, BranchID = string.Empty, ItemNo = string.Empty, Endorsementno = string.Empty, DocNo = string.Empty, DocYear = string.Empty, ModuleCode = string.Empty, SubModuleCode = string.Empty;

                // The query string wins whenever it has any key at all, and the form is read only
                // when the URL carries none. Every key read in a branch must be present: the
                // collection indexer returns null for an absent key, and calling ToString on that
                // null throws, which lands in the catch block and aborts the report.
                if (Request.QueryString.Count > 0)
                {
                    // The IC value is bound as :ISSUE_COUNT in every scheme-level query below.
                    ICCode = Request.QueryString["IC"].ToString();
                    OrgId = Request.QueryString["o"].ToString();
                    // MRef is bound as :MASTER_REF_NO and is also what the header query returns as
                    // SchemeNumber.
                    MasterRef = Request.QueryString["MRef"].ToString();
                    AppId = Request.QueryString["a"].ToString();
                    BranchID = Request.QueryString["BranchID"].ToString();
                    // CID becomes the item number that can narrow the product query to a single
                    // insured item.
                    ItemNo = Request.QueryString["CID"].ToString();
                    Endorsementno = Request.QueryString["EndNo"].ToString();
                    // DocNo and DocYear feed only the condition and exclusion queries, which are
                    // keyed by document rather than by master reference.
                    DocNo = Request.QueryString["DocNo"].ToString();
                    DocYear = Request.QueryString["DocYear"].ToString();
                    ModuleCode = Request.QueryString["MPC"].ToString();
                    SubModuleCode = Request.QueryString["SPC"].ToString();
                }
                else if (Request.Form.Count > 0)
                {
                    // Posted forms use different key names for the same values than the query
                    // string does, for example OrgId instead of o and Branch instead of BranchID.
                    ICCode = Request.Form["IC"].ToString();
                    OrgId = Request.Form["OrgId"].ToString();
                    MasterRef = Request.Form["MasterRef"].ToString();
                    AppId = Request.Form["AppId"].ToString();
                    BranchID = Request.Form["Branch"].ToString();
                    ItemNo = Request.Form["ItemNo"].ToString();
                    Endorsementno = Request.Form["EndorsementNo"].ToString();
                    DocNo = Request.Form["DocNo"].ToString();
                    DocYear = Request.Form["DocYear"].ToString();
                }

                #region InsuranceClient Information
                // Produces the scheme header row: client, dates, rate basis, payment mode,
                // business type, industry class, free cover limit, age limits, channel and
                // submitting partner. The lookup subqueries nob, nob1, nob2 and nob3 turn
                // abbreviations into descriptions for the application id in
                // ProjectGlobalValues.GlobalParameterAppId, and NVL supplies '-' when a lookup
                // misses. The agent, channel, partner and expense margin joins are inner, so a
                // header lacking any of them yields no row. FreeCoverLimit 1500000 formats as
                // '1,500,000', with TRIM removing the format mask's leading padding. DISTINCT
                // collapses repeats from the one-to-many insured item join.
                string AutoStr = @"SELECT  DISTINCT
                                            a.issue_count,
                                            '0' WakalaSystem, 
                                            ben.age_to UnitRateAge,
                                            initcap(" + DBSyntax.NVL + @"(nob1.description,'-')) RATE_BASED_ON,
                                            initcap(" + DBSyntax.NVL + @"(t.city_name, '-')) City,
                                            a.MASTER_REF_NO SchemeNumber,
	                                        A.DOCUMENT_NO,
	                                        expense.LOADING_PERCENT Wakala,
	                                        b.CLIENT_DESC Participant,
	                                        a.ISSUE_COUNT Version,
	                                        TO_CHAR(a.GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') SchemeStartDate,
                                            TO_CHAR(a.gdh_expiry_date,'" + DateFormats.DD_MON_YYYY_DASH + @"') SchemeEndDate,
	                                        initcap(" + DBSyntax.NVL + @"(nob3.description, '-')) ModeOfPayment ,
	                                        " + DBSyntax.NVL + @"(initcap(nob.DESCRIPTION), '-') TypeofBusiness,
	                                        initcap(" + DBSyntax.NVL + @"(nob2.description,'-')) IndustryClass,
	                                        sb.description SubProductName,
	                                        a.remarks Comments,
	                                        --br.branch_desc submissionby,
	                                        sb.age_basis agebasis,
	                                         " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(ben.free_cover_limit), '999,999,999,999,999')),0) FreeCoverLimit ,
                                            ben.age_from MinimumageatEntry,
                                            ben.age_to FCLMaxAge,
                                            a.MAX_AGE_LIMIT MaxAge,
                                            '-' Fileno,
                                            channel.CHANNEL_NAME Channel,
                                            APT.PARTNER_NAME submissionby
	                                        FROM TK_DOC_HEADER_T a 
                                            LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                                            LEFT OUTER JOIN (SELECT c.APPLICATION_ID,c.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T c, GEN_PARAM_SETUP_DTL_T d where c.ORG_ID=d.ORG_ID and c.APPLICATION_ID=d.APPLICATION_ID and c.SETUP_ID=d.SETUP_ID and c.SETUP_NAME='DOC RATE BASED ON' ) nob1 ON (nob1.ORG_ID = a.org_id AND nob1.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' AND nob1.ABBREVIATION = a.rate_based_on)
                                            LEFT OUTER JOIN (SELECT a.APPLICATION_ID,a.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.SETUP_NAME='CLIENT NATURE') nob ON (nob.ORG_ID = a.org_id AND nob.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' AND nob.ABBREVIATION = b.CLIENT_NATURE)
                                            LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sb on (a.org_id = sb.org_id and a.sub_product_code = sb.sub_product_code)
                                            LEFT OUTER JOIN (SELECT c.APPLICATION_ID,c.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T c, GEN_PARAM_SETUP_DTL_T d where c.ORG_ID=d.ORG_ID and c.APPLICATION_ID=d.APPLICATION_ID and c.SETUP_ID=d.SETUP_ID and c.SETUP_NAME='OCCUPATIONAL CLASS' ) nob2 ON (nob2.ORG_ID = a.org_id AND nob2.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' AND nob2.ABBREVIATION = a.OCCUPATIONAL_CLASS)
                                            LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' AND nob3.ABBREVIATION = a.payment_mode)
                                            left outer join  TK_BRANCH_SETUP_T br ON (a.ORG_ID = br.ORG_ID and a.BRANCH_ID = br.BRANCH_ID)
                                            left outer join  GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and a.product_code = ben.product_code and a.sub_product_code = ben.sub_product_code and a.takaful_type = ben.takaful_type and a.document_type = ben.document_type and a.record_type = ben.record_type and a.document_no = ben.document_no and a.document_year = ben.document_year and a.issue_count = ben.issue_count and a.endorsement_no = ben.endorsement_no and a.application_id = ben.application_id and ben.benefit_type = 'B') 
                                            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                                            left outer JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND b.client_code = bu.CLIENT_CODE)
                                            left outer JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND bu.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
					            				left outer JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.STATE_CODE = ea.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE)
                                            INNER JOIN GLAS_DOC_AGENT_T agent ON (agent.ORG_ID = a.ORG_ID AND agent.BRANCH_ID = a.BRANCH_ID AND agent.PRODUCT_CODE = a.PRODUCT_CODE AND agent.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND agent.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND agent.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND agent.DOCUMENT_NO = a.DOCUMENT_NO AND agent.RECORD_TYPE = a.RECORD_TYPE AND agent.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND agent.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND agent.ISSUE_COUNT = a.ISSUE_COUNT AND agent.APPLICATION_ID = a.APPLICATION_ID)
		                                    INNER JOIN AM_DISTRIBUTION_CHANNEL_T channel ON (channel.ORG_ID=agent.ORG_ID AND channel.CHANNEL_ID =agent.CHANNEL_ID)
                                            INNER JOIN AM_PARTNER_T APT on( agent.ORG_ID = APT.ORG_ID AND agent.PARTNER_ID  = APT.PARTNER_ID)
	                                        INNER JOIN GLAS_DOC_EXPENSE_MARGIN_T expense ON (expense.ORG_ID = a.ORG_ID AND expense.BRANCH_ID = a.BRANCH_ID AND expense.PRODUCT_CODE = a.PRODUCT_CODE AND expense.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND expense.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND expense.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND expense.DOCUMENT_NO = a.DOCUMENT_NO AND expense.RECORD_TYPE = a.RECORD_TYPE AND expense.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND expense.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND expense.ISSUE_COUNT = a.ISSUE_COUNT AND expense.APPLICATION_ID = a.APPLICATION_ID)
                                            where a.org_id = :ORG_ID and a.MASTER_REF_NO =:MASTER_REF_NO  and a.Document_type = 'P' and a.ISSUE_COUNT = :ISSUE_COUNT AND a.RECORD_TYPE ='O' AND a.ENDORSEMENT_NO =0 ";

                // A fresh parameter array is built for each query below, always binding the same
                // organisation, master reference and issue count values by name.
                OracleParameter[] Cparameters = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode) };
                // DB.ExecuteQuery returns the result rows as a DataTable; any Oracle error raised
                // here propagates straight to the catch block.
                DataTable ClientInfoDT = DB.ExecuteQuery(AutoStr, Cparameters);
                // The WakalaSystem column in this row is a literal '0'; the report gets the
                // computed percentage from the separate WakalaSystemPercentage dataset built
                // further down.
                ReportDataSource ReportDataSource1 = ReportHelper.GetDataSet(ClientInfoDT, "Clientinfo");
                #endregion

                #region Agent and overide
                // Lists the introducing agents with agency type, designation description and
                // channel model. Comm is rendered as text with a percent sign, so a rate of 2.5
                // becomes '2.5%' and a missing rate becomes '0%'. Rows with commission type 'O'
                // are excluded, and a null type is treated as 'C' so it stays in this list. Every
                // agent here must also have a designation row and a matching channel model and
                // designation setup, because those joins are inner.
                string AgentAutoStr = @"SELECT DISTINCT nob2.DESCRIPTION AgencyType, nob1.DESCRIPTION Designation, ACM.MODEL_NAME Channel, c.AGENT_NAME IntroducerName," + DBSyntax.NVL + @"(b.COMMISSION_RATE,0) || '%' Comm  FROM TK_DOC_HEADER_T a 
                                    INNER JOIN GLAS_DOC_AGENT_T b ON(b.ORG_ID = a.ORG_ID AND b.BRANCH_ID = a.BRANCH_ID AND b.PRODUCT_CODE = a.PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND b.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND b.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND b.DOCUMENT_NO = a.DOCUMENT_NO AND b.RECORD_TYPE = a.RECORD_TYPE AND b.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND b.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND b.ISSUE_COUNT = a.ISSUE_COUNT AND b.APPLICATION_ID = a.APPLICATION_ID)
	                                    INNER JOIN AM_AGENT_T c ON(c.ORG_ID = b.ORG_ID AND c.AGENT_ID = b.AGENT_CODE)
	                                    INNER JOIN  AM_AGENT_DESIGNATION_T AGD  on c.ORG_ID = AGD.ORG_ID and c.AGENT_ID = AGD.AGENT_ID
	                                    INNER JOIN AM_CHANNEL_MODEL_T ACM  on ACM.ORG_ID = AGD.ORG_ID AND ACM.CHANNEL_ID = AGD.CHANNEL_ID AND ACM.MODEL_ID = AGD.MODEL_ID 
	                                    INNER JOIN AM_DESIGNATION_T AMD on AMD.ORG_ID = AGD.ORG_ID AND AMD.DESIGNATION_ID = AGD.DESIGNATION_ID
	                                    LEFT OUTER JOIN (SELECT c.APPLICATION_ID,c.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T c, GEN_PARAM_SETUP_DTL_T d where c.ORG_ID=d.ORG_ID and c.APPLICATION_ID=d.APPLICATION_ID and c.SETUP_ID=d.SETUP_ID and c.SETUP_NAME='DESIGNATION' ) nob1 ON (nob1.ORG_ID = a.org_id AND nob1.APPLICATION_ID = '20' AND nob1.ABBREVIATION = AMD.DESIGNATION_NAME)
	                                    LEFT JOIN (SELECT c.APPLICATION_ID,c.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T c, GEN_PARAM_SETUP_DTL_T d where c.ORG_ID=d.ORG_ID and c.APPLICATION_ID=d.APPLICATION_ID and c.SETUP_ID=d.SETUP_ID and c.SETUP_NAME='AGENCY TYPE' ) nob2 ON (nob2.ORG_ID = a.org_id AND nob2.APPLICATION_ID = '11' AND nob2.ABBREVIATION = b.AGENCY_TYPE)
                                    where a.org_id = :ORG_ID and a.MASTER_REF_NO =:MASTER_REF_NO and a.Document_type = 'P' and a.ISSUE_COUNT = :ISSUE_COUNT AND " + DBSyntax.NVL + "(b.COMMISION_TYPE,'C') <> 'O' AND a.ENDORSEMENT_NO =0";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode) };
                DataTable AgentDT = DB.ExecuteQuery(AgentAutoStr, Cparameters);
                ReportDataSource ReportDataSource2 = ReportHelper.GetDataSet(AgentDT, "Agent");
                #endregion

                #region Agent Override
                // Picks only agent rows whose commission type is exactly 'O', so null types never
                // appear here. Comm is returned as a plain number, without the '%' suffix used in
                // the agent list above.
                string AgentOverRideAutoStr = @"SELECT DISTINCT  c.AGENT_NAME IntroducerName," + DBSyntax.NVL + @"(b.COMMISSION_RATE,0) Comm  FROM	TK_DOC_HEADER_T a 
                                                INNER JOIN GLAS_DOC_AGENT_T b ON(b.ORG_ID = a.ORG_ID AND b.BRANCH_ID = a.BRANCH_ID AND b.PRODUCT_CODE = a.PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND b.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND b.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND b.DOCUMENT_NO = a.DOCUMENT_NO AND b.RECORD_TYPE = a.RECORD_TYPE AND b.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND b.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND b.ISSUE_COUNT = a.ISSUE_COUNT AND b.APPLICATION_ID = a.APPLICATION_ID)
                                                INNER JOIN AM_AGENT_T c ON(c.ORG_ID = b.ORG_ID AND c.AGENT_ID = b.AGENT_CODE)
                                                where a.org_id = :ORG_ID and a.MASTER_REF_NO =:MASTER_REF_NO and a.Document_type = 'P' and a.ISSUE_COUNT = :ISSUE_COUNT AND b.COMMISION_TYPE in ('O')";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode) };
                DataTable AgentOverRideDT = DB.ExecuteQuery(AgentOverRideAutoStr, Cparameters);
                ReportDataSource ReportDataSource3 = ReportHelper.GetDataSet(AgentOverRideDT, "AgentOverRide");
                #endregion

                #region Products
                // Stays empty when the scheme has no base benefit row, which sends the product
                // query to the final else branch below.
                string SumBasedon = "";
                // Reads the sum insured basis of the scheme's base benefit, benefit type 'B'. Only
                // the first returned row is used, so if several base benefit rows exist, whichever
                // Oracle returns first decides the join layout.
                string SumInsur = @"select ba.sum_insured_basis FROM tk_doc_header_t tk
                                                INNER JOIN glas_doc_benefit_t BA ON (tk.org_id = BA.org_id AND  tk.sub_product_code = BA.sub_product_code AND  tk.product_code = BA.product_code AND tk.document_type = BA.document_type AND  tk.document_no = BA.document_no AND tk.record_type = BA.record_type AND tk.document_year = BA.document_year AND tk.issue_count = BA.issue_count AND tk.endorsement_no = BA.endorsement_no AND  tk.application_id = BA.application_id AND tk.takaful_type = BA.takaful_type AND tk.branch_id = BA.branch_id )
                                                where ba.BENEFIT_TYPE = 'B' and tk.org_id = :ORG_ID and tk.MASTER_REF_NO = :MASTER_REF_NO and tk.Document_type = 'P' and tk.ISSUE_COUNT = :ISSUE_COUNT AND tk.RECORD_TYPE ='O' AND tk.ENDORSEMENT_NO =0 ";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode) };
                DataTable SumInsurAutoDT = DB.ExecuteQuery(SumInsur, Cparameters);
                if (SumInsurAutoDT.Rows.Count > 0)
                {
                    // Rows[0][0] is the single selected column; a database NULL becomes an empty
                    // string, because DBNull.ToString returns one.
                    SumBasedon = SumInsurAutoDT.Rows[0][0].ToString();
                }

                // Builds the per-category benefit table in three parts: this base SELECT with two
                // CTEs, a category join block chosen by SumBasedon, and the shared WHERE and ORDER
                // BY appended afterwards. The itemdata CTE totals, per category, the requested sum
                // insured and the approved sum. An item above its free cover limit counts only its
                // FCL plus its underwriter-approved amount. For example, sum insured 500,000 with
                // FCL 300,000 and approved 100,000 gives approved 400,000 and pending 100,000,
                // while 200,000 against the same FCL is approved in full with nothing pending.
                string ProductAutoStr = @"WITH itemdata AS (SELECT
										i.CATEGORY_CODE ,
										sum(i.SUM_INSURED) RequestedTakafulSum,
                                        sum(CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.FCL+ " + DBSyntax.NVL + @"(i.APPROVED_UW_SA,0) ELSE i.SUM_INSURED END) AS ApprovedTakafulSum,
                                        sum(i.SUM_INSURED) - sum(CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.FCL+ " + DBSyntax.NVL + @"(i.APPROVED_UW_SA,0) ELSE i.SUM_INSURED END) Pending
                                        FROM tk_doc_header_t a
                                        left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (i.ORG_ID = a.ORG_ID and i.BRANCH_ID = a.BRANCH_ID and i.product_code = a.product_code and i.sub_product_code = a.sub_product_code and i.takaful_type = a.takaful_type and i.document_type = a.document_type and i.record_type = a.record_type and i.document_no = a.document_no and i.document_year = a.document_year and i.issue_count = a.issue_count and i.endorsement_no = a.endorsement_no and i.application_id = a.application_id )
                                        where a.org_id = :ORG_ID and a.MASTER_REF_NO = :MASTER_REF_NO and a.Document_type = 'P' and a.ISSUE_COUNT = :ISSUE_COUNT AND a.RECORD_TYPE ='O' AND a.ENDORSEMENT_NO =0                                         
                                     	GROUP BY i.CATEGORY_CODE)

                                     	,BenefitData AS 
										(SELECT i.CATEGORY_CODE, ib.BENEFIT_CODE, sum(ib.GROSS_CONTRIBUTION) TotalCont
                                        FROM tk_doc_header_t a
                                        left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (i.ORG_ID = a.ORG_ID and i.BRANCH_ID = a.BRANCH_ID and i.product_code = a.product_code and i.sub_product_code = a.sub_product_code and i.takaful_type = a.takaful_type and i.document_type = a.document_type and i.record_type = a.record_type and i.document_no = a.document_no and i.document_year = a.document_year and i.issue_count = a.issue_count and i.endorsement_no = a.endorsement_no and i.application_id = a.application_id )
										INNER JOIN GLAS_DOC_INSURED_BENEFIT_T ib on	(ib.org_id = i.org_id AND ib.sub_product_code = i.sub_product_code AND ib.product_code = i.product_code AND ib.document_type = i.document_type AND ib.document_no = i.document_no AND ib.record_type = i.record_type AND ib.document_year = i.document_year AND ib.issue_count = i.issue_count AND ib.endorsement_no = i.endorsement_no AND ib.application_id = i.application_id AND ib.takaful_type = i.takaful_type AND ib.branch_id = i.branch_id AND ib.ITEM_NO = i.ITEM_NO)
                                        where a.org_id = :ORG_ID and a.MASTER_REF_NO = :MASTER_REF_NO and a.Document_type = 'P' and a.ISSUE_COUNT = :ISSUE_COUNT AND a.RECORD_TYPE ='O' AND a.ENDORSEMENT_NO =0                                         
                                     	GROUP BY i.CATEGORY_CODE,ib.BENEFIT_CODE)
										SELECT DISTINCT
                                        MAPP.DISPLAY_ORDER,
										bd.TotalCont Contribution,
										id.RequestedTakafulSum,
										id.ApprovedTakafulSum,
										id.Pending PendingTakafulSum,
                                        CASE  WHEN ba.SUM_INSURED_BASIS = 1 THEN ba.SALARY_FACTOR WHEN ba.SUM_INSURED_BASIS = 2 THEN ba.FLAT_AMOUNT ELSE cat.RATE_VALUE END AS RATE_VALUE,
                                        CASE WHEN cat.RATE_TYPE = 'SA' THEN 'Sum Covered' WHEN cat.RATE_TYPE = 'F' THEN 'Factor' WHEN cat.RATE_TYPE = 'PB' THEN  'Perecentage of Basic' WHEN ba.SUM_INSURED_BASIS = 1 THEN 'Salary Factor' WHEN ba.SUM_INSURED_BASIS = 2 THEN 'Flat Amount for All' ELSE '-' END AS CategoryType,
                                        cc.CATEGORY_DESC Plan,
	                                    tk.org_id,
	                                    tk.MASTER_REF_NO,
	                                    BA.benefit_code TakafulBenefits,
	                                    --CASE WHEN ben.BENEFIT_DESC = 'Medical Expense' THEN BA.RATE_BASED_ON_BASIC_SA  ELSE BA.gross_rate END GrossRate,
                                        ba.RATE_BASED_ON_BASIC_SA GrossRate,
	                                    BA.NET_RATE NetRate,
	                                    CASE WHEN ben.BENEFIT_CODE <> 5 THEN BA.NET_RATE  ELSE 0 END RTRate,
	                                    ben.BENEFIT_DESC Benefit,
	                                    BA.MONTHLY_MAX_AMOUNT,
                                        ba.basic_benefit_SA Individual
                                        FROM tk_doc_header_t tk
                                        left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (i.ORG_ID = tk.ORG_ID and i.BRANCH_ID = tk.BRANCH_ID and i.product_code = tk.product_code and i.sub_product_code = tk.sub_product_code and i.takaful_type = tk.takaful_type and i.document_type = tk.document_type and i.record_type = tk.record_type and i.document_no = tk.document_no and i.document_year = tk.document_year and i.issue_count = tk.issue_count and i.endorsement_no = tk.endorsement_no and i.application_id = tk.application_id )
                                        INNER JOIN glas_doc_benefit_t BA ON (tk.org_id = BA.org_id AND  tk.sub_product_code = BA.sub_product_code AND  tk.product_code = BA.product_code AND tk.document_type = BA.document_type AND  tk.document_no = BA.document_no AND tk.record_type = BA.record_type AND tk.document_year = BA.document_year AND tk.issue_count = BA.issue_count AND tk.endorsement_no = BA.endorsement_no AND  tk.application_id = BA.application_id AND tk.takaful_type = BA.takaful_type AND tk.branch_id = BA.branch_id )
                                        LEFT JOIN GLAS_BENEFIT_SETUP_T ben ON (tk.org_id = ben.org_id AND tk.APPLICATION_ID = ben.APPLICATION_ID AND BA.BENEFIT_CODE = BEN.BENEFIT_CODE) 
                                        LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T mapp ON(mapp.ORG_ID = ba.org_id AND mapp.MAIN_PRODUCT_CODE = ba.PRODUCT_CODE AND mapp.SUB_PRODUCT_CODE = BA.SUB_PRODUCT_CODE AND MAPP.BENEFIT_CODE = BA.BENEFIT_CODE AND MAPP.MAPPING_TYPE = BA.BENEFIT_TYPE)";

                // Every branch must join the aliases cat, CC, id and bd, because the SELECT above
                // already references cat.RATE_VALUE, cat.RATE_TYPE, cc.CATEGORY_DESC, id and bd
                // columns; leaving one out makes Oracle reject the statement. RATE_VALUE shows the
                // salary factor for basis 1, the flat amount for basis 2, and the category's own
                // rate otherwise. CategoryType checks the category rate type first and falls back
                // to the basis only when that type is not SA, F or PB.
                if (SumBasedon == "7")
                {
                    // Basis "7" reads categories from the salary category table, and matches
                    // client category, item totals and contributions on that table's category
                    // code.
                    ProductAutoStr = ProductAutoStr + @"
                                        LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_SALARY_T cat on (cat.org_id = BA.org_id AND cat.sub_product_code = BA.sub_product_code AND cat.product_code = BA.product_code AND cat.document_type = BA.document_type AND cat.document_no = BA.document_no AND cat.record_type = BA.record_type AND cat.document_year = BA.document_year AND cat.issue_count = BA.issue_count AND cat.endorsement_no = BA.endorsement_no AND cat.application_id = BA.application_id AND cat.takaful_type = BA.takaful_type AND cat.branch_id = BA.branch_id AND cat.BENEFIT_CODE =ben.BENEFIT_CODE)
                                        LEFT OUTER JOIN GLAS_CLIENT_CATEGORY_T CC ON (cc.ORG_ID = cat.ORG_ID AND cc.CLIENT_CODE = tk.PPS_PARTY_CODE AND cc.CATEGORY_CODE = cat.CATEGORY_CODE)
	                                    LEFT OUTER JOIN itemdata id ON (id.category_code = cat.CATEGORY_CODE)
	                                    LEFT OUTER JOIN BenefitData bd ON (bd.category_code = cat.CATEGORY_CODE AND bd.benefit_code = ba.BENEFIT_CODE)";
                }
                else if (SumBasedon == "1" || SumBasedon == "2")
                {
                    // Bases "1" and "2" take the category code from each insured item for the
                    // client category, item totals and contributions. They still join the
                    // per-benefit category table as cat, which supplies the rate type and rate
                    // value.
                    ProductAutoStr = ProductAutoStr + @"LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_T cat on (cat.org_id = BA.org_id AND cat.sub_product_code = BA.sub_product_code AND cat.product_code = BA.product_code AND cat.document_type = BA.document_type AND cat.document_no = BA.document_no AND cat.record_type = BA.record_type AND cat.document_year = BA.document_year AND cat.issue_count = BA.issue_count AND cat.endorsement_no = BA.endorsement_no AND cat.application_id = BA.application_id AND cat.takaful_type = BA.takaful_type AND cat.branch_id = BA.branch_id AND cat.BENEFIT_CODE =ben.BENEFIT_CODE) 
                                        LEFT OUTER JOIN GLAS_CLIENT_CATEGORY_T CC ON (cc.ORG_ID = tk.ORG_ID AND cc.CLIENT_CODE = tk.PPS_PARTY_CODE AND cc.CATEGORY_CODE = i.CATEGORY_CODE)
	                                    LEFT OUTER JOIN itemdata id ON (id.category_code = i.CATEGORY_CODE)
	                                    LEFT OUTER JOIN BenefitData bd ON (bd.category_code = i.CATEGORY_CODE AND bd.benefit_code = ba.BENEFIT_CODE)";
                }
                else
                {
                    // Any other basis, including the empty value left when no base benefit was
                    // found, uses the per-benefit category table both for rates and for the
                    // category code that links the totals.
                    ProductAutoStr = ProductAutoStr + @"LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_T cat on (cat.org_id = BA.org_id AND cat.sub_product_code = BA.sub_product_code AND cat.product_code = BA.product_code AND cat.document_type = BA.document_type AND cat.document_no = BA.document_no AND cat.record_type = BA.record_type AND cat.document_year = BA.document_year AND cat.issue_count = BA.issue_count AND cat.endorsement_no = BA.endorsement_no AND cat.application_id = BA.application_id AND cat.takaful_type = BA.takaful_type AND cat.branch_id = BA.branch_id AND cat.BENEFIT_CODE =ben.BENEFIT_CODE)
                                       LEFT OUTER JOIN GLAS_CLIENT_CATEGORY_T CC ON (cc.ORG_ID = cat.ORG_ID AND cc.CLIENT_CODE = tk.PPS_PARTY_CODE AND cc.CATEGORY_CODE = cat.CATEGORY_CODE)
	                                   LEFT OUTER JOIN itemdata id ON (id.category_code = cat.CATEGORY_CODE)
	                                   LEFT OUTER JOIN BenefitData bd ON (bd.category_code = cat.CATEGORY_CODE AND bd.benefit_code = ba.BENEFIT_CODE)";
                }

                // The WHERE clause is appended only after the category block, because in SQL the
                // joins have to come before it; it repeats the header filter that both CTEs
                // already apply internally.
                ProductAutoStr = ProductAutoStr + @" where tk.org_id = :ORG_ID and tk.MASTER_REF_NO = :MASTER_REF_NO and tk.Document_type = 'P' and tk.ISSUE_COUNT = :ISSUE_COUNT AND tk.RECORD_TYPE ='O' AND tk.ENDORSEMENT_NO =0 ";
                // An item number of "0" or empty means the whole scheme; any other value narrows
                // the rows to that one insured item through the i alias.
                if (ItemNo != "0" && ItemNo != "")
                { ProductAutoStr = ProductAutoStr + @"  and i.item_No = :ITEM_NO "; }
                // Rows are ordered by the benefit mapping's display order; benefits without a
                // mapping row have a null DISPLAY_ORDER, which Oracle places last in ascending
                // order.
                ProductAutoStr += @" ORDER BY MAPP.DISPLAY_ORDER";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode) };
                // This condition must stay identical to the one that appends the :ITEM_NO clause,
                // so the placeholder and its parameter always appear together; a placeholder left
                // without a value makes Oracle reject the statement.
                if (ItemNo != "0" && ItemNo != "")
                { Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode), new OracleParameter("ITEM_NO", ItemNo) }; }
                DataTable ProductDT = DB.ExecuteQuery(ProductAutoStr, Cparameters);
                // Contribution in each row comes from BenefitData, which sums gross contribution
                // over all insured items of that category for that benefit code. For example, two
                // items in one category contributing 120 and 80 to the same benefit show 200.
                ReportDataSource ReportDataSource4 = ReportHelper.GetDataSet(ProductDT, "Product");
                #endregion

                #region Wakala System
                // Returns one row holding the wakala percentage: the summed gross-minus-net rate
                // as a share of the summed gross rate across every benefit of the scheme, cast to
                // two decimals. For gross rates 10 and 5 with net rates 8 and 4, the result is (2
                // + 1) / 15 * 100 = 20.00. With no benefit rows the sums are null, and so is the
                // percentage. A zero summed gross rate makes Oracle raise a divide-by-zero error,
                // which ends in the catch block.
                string wakalaSystem = @"SELECT  
                                        Cast(sum(Ben.gross_rate - ben.NET_RATE) / Sum(Ben.gross_rate ) * 100 AS DECIMAL(14,2) ) WakalaSystem
                                        FROM TK_DOC_HEADER_T a
                                        left outer join  GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and a.product_code = ben.product_code and a.sub_product_code = ben.sub_product_code and a.takaful_type = ben.takaful_type and a.document_type = ben.document_type and a.record_type = ben.record_type and a.document_no = ben.document_no and a.document_year = ben.document_year and a.issue_count = ben.issue_count and a.endorsement_no = ben.endorsement_no and a.application_id = ben.application_id )
                                        where a.org_id = :ORG_ID and a.MASTER_REF_NO = :MASTER_REF_NO and a.Document_type = 'P' and a.ISSUE_COUNT = :ISSUE_COUNT AND a.RECORD_TYPE ='O' AND a.ENDORSEMENT_NO =0 ";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode) };
                DataTable wakalaDT = DB.ExecuteQuery(wakalaSystem, Cparameters);
                ReportDataSource ReportDataSource5 = ReportHelper.GetDataSet(wakalaDT, "WakalaSystemPercentage");
                #endregion

                #region Condition Texts
                // The inner join drops any mapped condition code that has no setup row, so only
                // conditions with a description and policy text reach the report.
                string ConditionText = @"select c.CN_DESC , c.CN_TEXT_POLICY
                                            FROM GLAS_DOC_CONDITIONS_MAP_T a
                                            INNER JOIN  TK_CONDITION_SETUP_T c ON (c.ORG_ID = a.ORG_ID AND C.CN_CODE  = a.CN_CODE)
                                        where a.org_id = :ORG_ID and a.DOCUMENT_NO = :DOCUMENT_NO AND a.DOCUMENT_YEAR = :DOCUMENT_YEAR AND a.ENDORSEMENT_NO =0 ";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("DOCUMENT_NO", DocNo), new OracleParameter("DOCUMENT_YEAR", DocYear) };
                DataTable ConditionDT = DB.ExecuteQuery(ConditionText, Cparameters);
                ReportDataSource ReportDataSourceCondition = ReportHelper.GetDataSet(ConditionDT, "Conditions");
                #endregion

                #region Exclusiton Texts
                // The left join keeps exclusion codes mapped to the document even when they have
                // no setup row; those rows appear with null description and text.
                string ExclusionText = @"select ex.EX_DESC, ex.EX_TEXT_POLICY
                                            from GLAS_DOC_EXCULUSION_MAP_T a
                                            LEFT OUTER JOIN  TK_EXCLUSION_SETUP_T ex ON (ex.ORG_ID = a.ORG_ID AND ex.EX_CODE = a.EX_CODE)
                                        where a.org_id = :ORG_ID and a.DOCUMENT_NO = :DOCUMENT_NO AND a.DOCUMENT_YEAR = :DOCUMENT_YEAR AND a.ENDORSEMENT_NO =0 ";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("DOCUMENT_NO", DocNo), new OracleParameter("DOCUMENT_YEAR", DocYear) };
                DataTable ExclusiontionDT = DB.ExecuteQuery(ExclusionText, Cparameters);
                ReportDataSource ReportDataSourceExclusiton = ReportHelper.GetDataSet(ExclusiontionDT, "Exclusions");
                #endregion

                #region Member Count
                // Each insured item joined to the matching header adds one row to the count
                // returned as TotalMember.
                string MemberCount = @"SELECT count(*) TotalMember
                                            FROM TK_DOC_HEADER_T a 
                                            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                                            where a.org_id = :ORG_ID and a.MASTER_REF_NO =:MASTER_REF_NO and a.Document_type = 'P' and a.ISSUE_COUNT = :ISSUE_COUNT  AND a.ENDORSEMENT_NO =0  AND a.RECORD_TYPE ='O' ";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode) };
                DataTable MemberCountDT = DB.ExecuteQuery(MemberCount, Cparameters);
                ReportDataSource MemberCountDS = ReportHelper.GetDataSet(MemberCountDT, "TotalMember");

                // An item counts as approved when its decision code is exactly 'standard' or
                // 'sub-standard' (Oracle string comparison is case-sensitive), or when its sum
                // insured is within its free cover limit. ApprovedPersonSI sums the approved
                // amount over all items, not just the counted ones, using the same rule as
                // itemdata. For example, 500,000 against FCL 300,000 with 100,000 approved adds
                // 400,000.
                string ApprovedMember = @" SELECT sum(CASE WHEN " + DBSyntax.NVL + @"(i.decision_code, 'N') IN('standard', 'sub-standard') OR " + DBSyntax.NVL + @"(i.SUM_INSURED, 0) <= " + DBSyntax.NVL + @"(i.FCL, 0) THEN 1 ELSE 0 end) ApprovedPerson,
                                                SUM(CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.FCL + " + DBSyntax.NVL + @"(i.APPROVED_UW_SA,0) ELSE i.SUM_INSURED END) ApprovedPersonSI
                                                FROM TK_DOC_HEADER_T a 
                                                left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                                                where a.org_id = :ORG_ID and a.MASTER_REF_NO =:MASTER_REF_NO and a.Document_type = 'P' and a.ISSUE_COUNT = :ISSUE_COUNT  AND a.ENDORSEMENT_NO =0 AND a.RECORD_TYPE ='O' ";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode) };
                DataTable ApprovedMemberDT = DB.ExecuteQuery(ApprovedMember, Cparameters);
                ReportDataSource ApprovedMemberDS = ReportHelper.GetDataSet(ApprovedMemberDT, "ApprovedMember");

                // Selects items still awaiting a decision: the decision code is not 'standard',
                // 'sub-standard' or 'declined' (a null code becomes 'N' and so qualifies), and the
                // sum insured is above the FCL. PendingPersonIS adds only the excess over the FCL,
                // without subtracting underwriter-approved amounts. For example, 500,000 against
                // FCL 300,000 adds 200,000.
                string PendingMember = @" SELECT count(*) PendingPerson, SUM(CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.SUM_INSURED - i.FCL ELSE 0 END) PendingPersonIS
                                              FROM TK_DOC_HEADER_T a 
                                              left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                                              LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
                                              where a.org_id = :ORG_ID and a.MASTER_REF_NO =:MASTER_REF_NO and a.Document_type = 'P' and a.ISSUE_COUNT = :ISSUE_COUNT AND " + DBSyntax.NVL + @"(i.decision_code, 'N') NOT IN('standard', 'sub-standard', 'declined') and " + DBSyntax.NVL + @"(i.SUM_INSURED, 0) > " + DBSyntax.NVL + @"(i.FCL, 0)  AND a.ENDORSEMENT_NO =0  AND a.RECORD_TYPE ='O' ";

                Cparameters = new OracleParameter[]{ new OracleParameter("ORG_ID", OrgId), new OracleParameter("MASTER_REF_NO", MasterRef), new OracleParameter("ISSUE_COUNT", ICCode) };
                DataTable PendingMemberDT = DB.ExecuteQuery(PendingMember, Cparameters);
                ReportDataSource PendingMemberDS = ReportHelper.GetDataSet(PendingMemberDT, "PendingMember");

                #endregion

                // A dataset reaches the report only if its source is added to this list; the ten
                // entries cover every data source built above.
                List<ReportDataSource> lstDataSource = new List<ReportDataSource>();
                lstDataSource.Add(ReportDataSource2);
                lstDataSource.Add(ReportDataSource1);
                lstDataSource.Add(ReportDataSource4);
                lstDataSource.Add(ReportDataSource3);
                lstDataSource.Add(MemberCountDS);
                lstDataSource.Add(ApprovedMemberDS);
                lstDataSource.Add(PendingMemberDS);
                lstDataSource.Add(ReportDataSourceCondition);
                lstDataSource.Add(ReportDataSourceExclusiton);
                lstDataSource.Add(ReportDataSource5);

                RdlcReportModel zealRdclModel = new RdlcReportModel();
                // Server.MapPath resolves the relative name against this page's own folder, so
                // CheckList.rdlc has to sit next to CheckList.aspx.
                zealRdclModel.ReportPath = Server.MapPath("CheckList.rdlc");
                List<ReportParameter> repParamList = new List<ReportParameter>();
                // UserName is the only report parameter; a session without USERNAME makes ToString
                // throw on null, and the error output replaces the report.
                repParamList.Add(new ReportParameter("UserName", Session["USERNAME"].ToString()));
                zealRdclModel.DataSources = lstDataSource;
                zealRdclModel.ReportParameters = repParamList.ToArray();
                // This is the only step that touches ReportViewer1, so nothing is rendered into
                // the viewer if any earlier read or query failed.
                ReportHelper.PrepareReport(zealRdclModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The exception is both logged and written back through the Response, so the user
                // sees an error message in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
