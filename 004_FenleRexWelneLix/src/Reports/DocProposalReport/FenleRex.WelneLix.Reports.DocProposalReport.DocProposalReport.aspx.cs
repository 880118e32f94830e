/*
 * Builds a proposal document report. On the first request it reads the document key from the query
 * string and runs nine SQL queries against the document header and its client, benefit,
 * insured-item and condition tables. It wraps each result as a named report data source. All
 * queries filter on the same organisation, reference number, document type and issue count.
 * GetDataSet empties the viewer's data source collection on every call, so Page_Load collects
 * every source first and only then attaches them all to ReportViewer1 with the DocProposal.rdlc
 * layout.
 */
using Microsoft.Reporting.WebForms;
using System;

namespace FenleRex.WelneLix.Reports.DocProposalReport
{
    public partial class DocProposalReport : System.Web.UI.Page
    {
        /// <summary>
        /// Runs the query through DB.ExecuteQuery, names the resulting table and marks its rows
        /// unchanged with AcceptChanges. It returns the table under DataSetName, which must match a
        /// dataset name defined in the report layout for the viewer to bind it.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            var dt = DordaTia.Utils.DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            dt.AcceptChanges();
            ReportDataSource ds = new ReportDataSource();
            // Every call empties the viewer's data source collection, so a source added before a
            // later GetDataSet call would be lost; callers must add sources only after their last
            // call.
            ReportViewer1.LocalReport.DataSources.Clear();
            ds.Name = DataSetName;
            ds.Value = dt;
            return ds;
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal without ending
        /// it, e.g. O'Neil becomes O''Neil. A missing query-string value stays null, and string
        /// concatenation turns it into empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Queries and binding run only on the initial request; postbacks skip the whole block.
            if (!this.Page.IsPostBack)
            {
                // Query-string keys: r is matched against GDH_DOC_REFERENCE_NO, o against ORG_ID,
                // DT against DOCUMENT_TYPE and IC against ISSUE_COUNT in every query below.
                var ProposalVersion = SqlText(Request.QueryString["r"]);
                var ApplicationId = Request.QueryString["a"];
                var OrgId = SqlText(Request.QueryString["o"]);
                var Currency = Request.QueryString["DPC"];
                var IC = SqlText(Request.QueryString["IC"]);
                var RecordType = SqlText(Request.QueryString["DT"]);

                // Client block for the header. Issue and expiry dates are formatted with the
                // shared day-month-year pattern, and contact fields default to '-'. The two
                // address lines are joined with a space, each blank when null. It also returns
                // state, city, country, agent name and the client description as policy holder.
                // Every join is outer, so a header with no client, contact or address still yields
                // rows carrying the defaults.
                String ClientDetailsSQL = @"	SELECT 
	            to_char(a.GDH_ISSUE_DATE,'" + DordaTia.Utils.DateFormats.DD_MON_YYYY_DASH + @"') ProposalIssueDate,
                to_char(a.GDH_EXPIRY_DATE,'" + DordaTia.Utils.DateFormats.DD_MON_YYYY_DASH + @"') ProposalValidity,
                " + DordaTia.Utils.DBSyntax.NVL + @"(e.CONTACT_NAME,'-') CONTACT_NAME,
                " + DordaTia.Utils.DBSyntax.NVL + @"(e.DESIGNATION,'-') DESIGNATION,
	            " + DordaTia.Utils.DBSyntax.NVL + @"(e.LANDLINE_NO,'-') PHONE_NO,
	            " + DordaTia.Utils.DBSyntax.NVL + @"(e.EMAIL,'-') EMAIL,
	            e.MOBILE_NO CONTACT_NUMBER,
                " + DordaTia.Utils.DBSyntax.NVL + @"(ea.ADDRESS1,'') || ' ' || " + DordaTia.Utils.DBSyntax.NVL + @"(ea.ADDRESS2,'')  COMPANYADDRESS,
                " + DordaTia.Utils.DBSyntax.NVL + @"(s.state_name, '-') State,
                " + DordaTia.Utils.DBSyntax.NVL + @"(t.city_name, '-') City,
	         	con.country_desc,
                a.GDH_DOC_REFERENCE_NO ProposalVersion,
                ag.AGENT_NAME AgentBrokerName,
                c.client_desc PolicyHolder
	            FROM TK_DOC_HEADER_T a 
                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID 	AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE )
	            left outer join  ENTITY_ADDRESS_T ea ON (ea.ENTITY_TYPE='CLT' AND ea.ENTITY_CODE = a.PPS_PARTY_CODE AND ea.ORG_ID = a.ORG_ID)
                LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE)
	            LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.STATE_CODE = s.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE)
                LEFT OUTER JOIN COUNTRY con ON (con.country_code = ea.country_code) 
                left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
            	a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type)
                left outer join GLAS_CLIENT_SETUP_T c on (a.org_id = c.org_id and a.pps_party_code = c.client_code)
                left outer join AM_AGENT_T ag on (a.org_id = ag.org_id and a.producer_code = ag.AGENT_ID)
                where a.org_id = '" + OrgId + "' and a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + "' and a.ISSUE_COUNT = '" + IC + "'";

                ReportDataSource ClientDetailsDS = GetDataSet(ClientDetailsSQL, "ClientDetailsDS", "ClientDetailsDT");

                // Coverage specification. Only benefit rows with BENEFIT_TYPE 'B' are joined, and
                // the payment mode abbreviation is translated through the 'PAYMENT MODE' parameter
                // setup for the global parameter application id. Ages are built as text: AGE_FROM
                // 18 and MAX_AGE_LIMIT 64 give '18 Years to 64 Years' for entry and '65 Years '
                // for expiry. SchemeTerm reuses the payment mode description in initial capitals,
                // or '-'.
                string CoverageSpecsSQL = @"select 
                nob3.description ContPayFreq,
                cs.CURRENCY_NAME Currency,
	            ben.free_cover_limit FCL,
                (ben.age_from) || ' Years to ' || (a.MAX_AGE_LIMIT) || ' Years ' CovEntryAge,
                 a.MAX_AGE_LIMIT +1 || ' Years ' CovExpiryAge,
                initcap(" + DordaTia.Utils.DBSyntax.NVL + @"(nob3.description,'-')) SchemeTerm,
                ben.age_to || ' Years ' FCLApplicableuptoAge
	            FROM TK_DOC_HEADER_T a 
                left outer join  GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and a.product_code = ben.product_code and
                a.sub_product_code = ben.sub_product_code and a.takaful_type = ben.takaful_type and a.document_type = ben.document_type and a.record_type = ben.record_type
                and a.document_no = ben.document_no and a.document_year = ben.document_year and a.issue_count = ben.issue_count and a.endorsement_no = ben.endorsement_no and a.application_id = ben.application_id
                and ben.benefit_type = 'B')
                LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM
				GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f
				where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID
				and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + CalvoVio.ProjectGlobalValues.GlobalParameterAppId.ToString() + @"' AND nob3.ABBREVIATION = a.payment_mode)
                left outer join CURRENCY_SETUP_T cs on (a.currency_code = cs.currency_code)
                where a.org_id = '" + OrgId + "' and a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + "' and a.ISSUE_COUNT = '" + IC + "'";

                ReportDataSource CoverageSpecsDS = GetDataSet(CoverageSpecsSQL, "CoverageSpecs", "CoverageSpecsDT");

                // One row per joined benefit, sorted by benefit description. The basis text is
                // chosen by the 'SUM INSURED BASIS' description, looked up under application id
                // '11'. FLAT_AMOUNT 24 under Salary Factor gives 'Salary Factor x 24', and 500000
                // under Flat Amount for All gives 'Flat Amount for All (500,000)'.
                // PERCENT_OF_BASIC 50 with SA_FROM 10000 and SA_TO 100000 gives '50 Percent of
                // Basic Benefit Min 10000, Max 100000'. The three category and slab bases append '
                // Based', and any other basis shows '-'.
                string PlanBenefitsSQL = @"select 
                c.BENEFIT_DESC  BenefitsRequired,
                CASE WHEN nob.description = 'Salary Factor' then nob.description || ' x '|| TRIM(TO_CHAR(to_number(ben.FLAT_AMOUNT), '999,999,999,999,999')) 
                WHEN nob.description = 'Flat Amount for All' then nob.description || ' ('|| TRIM(TO_CHAR(to_number(ben.FLAT_AMOUNT), '999,999,999,999,999')) || ')'
                WHEN nob.description = 'Category and Salary Slab' then nob.description || ' Based'
                WHEN nob.description = 'Category' then nob.description || ' Based'
                WHEN nob.description = 'Salary Slab' then nob.description || ' Based'
                WHEN nob.description = 'Percent of Basic Benefit' THEN ben.PERCENT_OF_BASIC || ' Percent of Basic Benefit Min ' || ben.SA_FROM || ', Max ' || ben.SA_TO
                ELSE '-' END AS BasisofCoverage 
	            FROM TK_DOC_HEADER_T a 
                left outer join  GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and a.product_code = ben.product_code and
                a.sub_product_code = ben.sub_product_code and a.takaful_type = ben.takaful_type and a.document_type = ben.document_type and a.record_type = ben.record_type
                and a.document_no = ben.document_no and a.document_year = ben.document_year and a.issue_count = ben.issue_count and a.endorsement_no = ben.endorsement_no and a.application_id = ben.application_id)
                LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON (ben.benefit_code = c.benefit_code and ben.org_id = c.org_id and c.application_id = ben.application_id)
                LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM
				GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f
				where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID
				and e.SETUP_NAME='SUM INSURED BASIS' ) nob ON (nob.ORG_ID = a.org_id AND nob.APPLICATION_ID = '11' AND nob.ABBREVIATION = ben.SUM_INSURED_BASIS)
                where a.org_id = '" + OrgId + "' and a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + "' and a.ISSUE_COUNT = '" + IC + "' order by c.benefit_desc asc";

                ReportDataSource PlanBenefitsDS = GetDataSet(PlanBenefitsSQL, "PlanBenefits", "PlanBenefitsDT");

                // Rate and provisional contribution per benefit, grouped by description, rate and
                // gross contribution. The insured-items join uses only document keys, not the
                // benefit. So a group's TotalSumCovered adds the sum insured of all the document's
                // insured items once for each benefit row that falls into that group.
                String ContRatesandAmtSQL = @"SELECT 
                c.BENEFIT_DESC  BenefitsCoverage,
                BEN.RATE_BASED_ON_BASIC_SA Rate,
                ben.GROSS_CONTRIBUTION ProvisionalCont,
                sum(i.SUM_INSURED) TotalSumCovered
	            FROM TK_DOC_HEADER_T a 
                left outer join  GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and a.product_code = ben.product_code and
                a.sub_product_code = ben.sub_product_code and a.takaful_type = ben.takaful_type and a.document_type = ben.document_type and a.record_type = ben.record_type
                and a.document_no = ben.document_no and a.document_year = ben.document_year and a.issue_count = ben.issue_count and a.endorsement_no = ben.endorsement_no and a.application_id = ben.application_id)
                LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON (ben.benefit_code = c.benefit_code and ben.org_id = c.org_id)
                left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
    			a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
   				and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                where a.org_id = '" + OrgId + "' and a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + "' and a.ISSUE_COUNT = '" + IC + @"'
                GROUP BY c.BENEFIT_DESC,BEN.RATE_BASED_ON_BASIC_SA,ben.GROSS_CONTRIBUTION order by c.benefit_desc asc";

                ReportDataSource ContRatesandAmtDS = GetDataSet(ContRatesandAmtSQL, "ContRatesandAmt", "ContRatesandAmtDt");

                // Per-category breakdown: for each client category description, ordered by it,
                // lives are counted and sum insured and gross contribution are totalled.
                // TTD_A_Month is always 0, and RequestedTakafulSum is the sum insured total with
                // null turned into 0.
                string PlanCatWiseContBreakupSQL = @"select          
     			count(*) NoofLives,
                sum(sum_insured) IndividualTakafulSum,
                0 TTD_A_Month,
                sum(i.GROSS_CONTRIBUTION) ProvisionalContribution,
                " + DordaTia.Utils.DBSyntax.NVL + @"(sum(i.SUM_INSURED),0) RequestedTakafulSum,
                c.category_desc Category
                FROM TK_DOC_HEADER_T a 
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
                a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
                and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_CATEGORY_T c ON (a.org_id = c.ORG_ID AND i.category_code = c.CATEGORY_CODE)
               	where a.org_id = '" + OrgId + "' and a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + "' and a.ISSUE_COUNT = '" + IC + @"'
				GROUP BY c.CATEGORY_DESC ORDER BY c.CATEGORY_DESC";

                ReportDataSource PlanCatWiseContBreakupDS = GetDataSet(PlanCatWiseContBreakupSQL, "PlanCatWiseContBreakup", "PlanCatWiseContBreakupDT");

                // Lives aged 18 to 59 inclusive. With no GROUP BY the query always returns one
                // row, and NVL shows 0 instead of null when no insured item falls in the range.
                // Because the age test sits in WHERE, header rows without a matching insured item
                // are filtered out rather than kept by the outer join.
                string CoveredPersonsSummary1SQL = @"SELECT  
	            count(*) NoofLives18_59,
	            " + DordaTia.Utils.DBSyntax.NVL + @"(sum(i.SUM_INSURED),0) SumCovered18_59
                FROM TK_DOC_HEADER_T a 
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
                a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
                and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                where a.org_id = '" + OrgId + "' and a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + @"' and a.ISSUE_COUNT = '" + IC + @"' 
                AND i.age  BETWEEN 18 AND 59   ";

                ReportDataSource CoveredPersonsSummary1DS = GetDataSet(CoveredPersonsSummary1SQL, "CoveredPersonsSummary1", "CoveredPersonsSummaryDT1");

                // Same shape for ages 60 to 64 inclusive. Ages below 18 or above 64 fall in
                // neither band and appear only in the totals of CoveredPersonsSummary5.
                string CoveredPersonsSummary2SQL = @"SELECT  
	            count(*) NoofLives60_64,
	            " + DordaTia.Utils.DBSyntax.NVL + @"(sum(i.SUM_INSURED),0) SumCovered60_64
                FROM TK_DOC_HEADER_T a 
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
                a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
                and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                where a.org_id = '" + OrgId + "' and a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + @"' and a.ISSUE_COUNT = '" + IC + @"'
                AND i.age  BETWEEN 60 AND 64  ";

                ReportDataSource CoveredPersonsSummary2DS = GetDataSet(CoveredPersonsSummary2SQL, "CoveredPersonsSummary2", "CoveredPersonsSummaryDT2");

                // Acceptance split. A life is accepted when both OVER_AGE_TAG and OVER_FCL_TAG are
                // 'N', and pending when either is 'Y'; a tag holding null or any other value puts
                // the life in neither count. Accepted cover caps each sum insured at its FCL, and
                // pending cover is the remainder. Sum insured 800000 with FCL 500000 gives 500000
                // accepted and 300000 pending, while 300000 with the same FCL gives 300000 and 0.
                // A null FCL counts as 0, so that life's whole sum insured becomes pending.
                string CoveredPersonsSummary4SQL = @" SELECT  
                sum( case when (i.over_age_tag= 'N') and (i.over_fcl_tag = 'N') then 1 else 0 end ) AcceptedLives,
                sum( case when (i.over_age_tag= 'Y') or (i.over_fcl_tag = 'Y') then 1 else 0 end ) PendingLives,
                sum(CASE WHEN " + DordaTia.Utils.DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DordaTia.Utils.DBSyntax.NVL + @"(i.FCL,0) THEN " + DordaTia.Utils.DBSyntax.NVL + @"(i.FCL,0) ELSE i.SUM_INSURED END)  AS AcceptedSumCover,
                sum(i.SUM_INSURED) - sum(CASE WHEN " + DordaTia.Utils.DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DordaTia.Utils.DBSyntax.NVL + @"(i.FCL,0) THEN " + DordaTia.Utils.DBSyntax.NVL + @"(i.FCL,0) ELSE i.SUM_INSURED END)  AS PendingSumCovered
                FROM TK_DOC_HEADER_T a 
                left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
                a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
                and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                where a.org_id = '" + OrgId + "' and a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + "' and a.ISSUE_COUNT = '" + IC + "'";

                ReportDataSource CoveredPersonsSummary4DS = GetDataSet(CoveredPersonsSummary4SQL, "CoveredPersonsSummary4", "CoveredPersonsSummaryDT4");

                // Document totals: all insured lives and their sum insured, with 0 in place of a
                // null sum.
                string CoveredPersonsSummary5SQL = @"SELECT  
	            count(*) TotalLives,
                " + DordaTia.Utils.DBSyntax.NVL + @"(sum(i.sum_insured),0) TotalCovered
                FROM TK_DOC_HEADER_T a
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
                a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
                and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                WHERE a.ORG_ID='" + OrgId + "' AND a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + "' and a.ISSUE_COUNT = '" + IC + "'";

                ReportDataSource CoveredPersonsSummary5DS = GetDataSet(CoveredPersonsSummary5SQL, "CoveredPersonsSummary5", "CoveredPersonsSummaryDT5");

                // Conditions mapped to the document, each matched to its setup row by CN_CODE. The
                // CN_CODE test in WHERE keeps only headers that have mapped conditions. A null
                // description shows 'Please define Condition' and null quotation text shows '-'.
                string TermsConditionsSQL = @"SELECT 
                " + DordaTia.Utils.DBSyntax.NVL + @"(c.cn_desc, 'Please define Condition') cn_desc,
                " + DordaTia.Utils.DBSyntax.NVL + @"(c.cn_text_quotation, '-') cn_text_quotation
                FROM TK_DOC_HEADER_T a
                LEFT OUTER JOIN GLAS_DOC_CONDITIONS_MAP_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
            	a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
            	and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id),TK_CONDITION_SETUP_T c
                where a.org_id = '" + OrgId + "' and a.GDH_DOC_REFERENCE_NO ='" + ProposalVersion + "' and a.Document_type = '" + RecordType + @"' and a.ISSUE_COUNT = '" + IC + @"'
                AND c.CN_CODE = i.CN_CODE";

                ReportDataSource TermsConditionsDS = GetDataSet(TermsConditionsSQL, "TermsConditionsDS", "TermsConditionsDT");

                this.ReportViewer1.Visible = true;
                // The layout path is resolved relative to this page's folder.
                this.ReportViewer1.LocalReport.ReportPath = Server.MapPath("../DocProposalReport/DocProposal.rdlc");
                // Attached only here, after the last GetDataSet call, because each call clears
                // this collection. The order of adding does not matter, since the report binds
                // each source by its name.
                this.ReportViewer1.LocalReport.DataSources.Add(ClientDetailsDS);
                this.ReportViewer1.LocalReport.DataSources.Add(CoverageSpecsDS);
                this.ReportViewer1.LocalReport.DataSources.Add(PlanBenefitsDS);
                this.ReportViewer1.LocalReport.DataSources.Add(ContRatesandAmtDS);
                this.ReportViewer1.LocalReport.DataSources.Add(PlanCatWiseContBreakupDS);
                this.ReportViewer1.LocalReport.DataSources.Add(TermsConditionsDS);
                this.ReportViewer1.LocalReport.DataSources.Add(CoveredPersonsSummary1DS);
                this.ReportViewer1.LocalReport.DataSources.Add(CoveredPersonsSummary2DS);
                this.ReportViewer1.LocalReport.DataSources.Add(CoveredPersonsSummary4DS);
                this.ReportViewer1.LocalReport.DataSources.Add(CoveredPersonsSummary5DS);
            }
        }
    }

}
