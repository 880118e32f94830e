/*
 * Builds a claim payment processing evaluation report in a ReportViewer from a single claim
 * reference posted to the page. On the first request, the page reads the organisation id, claim
 * reference and application id from the posted form. It then looks up the claim's policy number
 * and that policy's highest issue count, and runs a fixed series of Oracle queries whose SQL text
 * is built by string concatenation around those values. Each result table is wrapped as a named
 * data source and, together with user name and logo path parameters, handed to ReportHelper to
 * render the RDLC file that sits beside this page. An exception at any step is logged and written
 * to the response instead of a report.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Reports.ClaimPaymentProcessingEvaluation
{
    /// <summary>
    /// Web Forms page that does all its work in PrepareReport. Its inputs are read from
    /// Request.Form on a request that is not a postback, so the claim fields must arrive in a form
    /// posted to this page from another page.
    /// </summary>
    public class ClaimPaymentProcessingEvaluation : System.Web.UI.Page
    {
        /// <summary>
        /// Protected so that the markup control with the same ID is bound to this field when the
        /// page is built; the code-behind does not reference it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form2;
        /// <summary>
        /// Viewer that ReportHelper.PrepareReport fills at the end of PrepareReport; its name must
        /// match the viewer's ID in the page markup, or it stays null here.
        /// </summary>
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        /// <summary>
        /// Entry point for every request to the page; it decides only whether the report has to be
        /// built.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the initial load. Postbacks skip PrepareReport, so the
            // form fields are read and every query runs just once for each view of a claim.
            if (!Page.IsPostBack)
            {
                // Runs all lookups and the render in one call; it catches its own exceptions, so
                // nothing propagates out of Page_Load.
                PrepareReport();
            }
        }


        /// <summary>
        /// Gathers every dataset the report needs and renders it. The order of steps matters:
        /// PolicyNo must be resolved from the claim before IssueCount, and both must be known
        /// before the participant query, because their values are pasted into its SQL text. The
        /// contribution, contribution-status and claim-history queries also depend on PolicyNo. The
        /// claim-level queries filter on ClaimReferenceNo instead. The organisation query runs last
        /// because its first row also supplies the ImagePath parameter.
        /// </summary>
        [Obsolete]
        void PrepareReport()
        {

            // One try block covers every step, so a failure in any query, conversion or render
            // call leaves no partial report; control goes to the catch, which logs and prints the
            // error.
            try
            {
                // The round trip through Int64 means OrgId holds only an optional sign and digits,
                // because it is pasted unquoted into the lives subquery and the organisation
                // query. For example, "007" becomes "7". A non-numeric value throws
                // FormatException. A missing field gives null from Request.Form, so ToString
                // throws; either way control goes to the catch.
                string OrgId = Convert.ToInt64(Request.Form["OrgId"].ToString()).ToString();
                // Doubling single quotes lets the value sit inside a quoted SQL literal without
                // ending it, so AB'12 is written as AB''12. The form field key is read exactly as
                // spelled, so the posting page must use the same name.
                string ClaimReferenceNo = Request.Form["ClaimRefernceNo"].ToString().Replace("'", "''");
                // Escaped the same way; only the contribution query uses it, as its application_id
                // filter.
                string ApplicationId = Request.Form["AppId"].ToString().Replace("'", "''");


                // Collects one data source per query in the order they run. The RDLC binds each
                // dataset by the name given to ReportHelper.GetDataSet, so those names must match
                // the report definition.
                List<Microsoft.Reporting.WebForms.ReportDataSource> ds = new List<Microsoft.Reporting.WebForms.ReportDataSource>();
                // Carries the report path, data sources and parameters to ReportHelper; it is
                // filled only after every query has succeeded.
                Models.Reports.RdlcReportModel rptData = new Models.Reports.RdlcReportModel();
                // Starts at 0 and is replaced by the policy's highest issue count from the lookup
                // below.
                int IssueCount = 0;

                // Stays empty when no intimation row has this claim reference; the later queries
                // still run with the empty value.
                string PolicyNo = "";

                // First lookup: maps the claim reference to its policy number; if several rows
                // match, only the first one returned is used.
                string query = "select POLICY_NO from TK_CLAIM_INTIMATION_T where CLAIM_REFERENCE_NO = '" + ClaimReferenceNo + "'";

                // Returns the rows as a DataTable, from which only the first cell is read.
                DataTable dtt = DordaTia.Utils.DB.ExecuteQuery(query);

                // Guards against a claim reference that matches no row; PolicyNo then keeps its
                // empty default.
                if (dtt.Rows.Count > 0)
                {
                    // Escaped again because the value comes back from the database and is pasted
                    // into the quoted literals of four later queries, just like the form input.
                    PolicyNo = dtt.Rows[0][0].ToString().Replace("'", "''");
                }

                // Finds the latest issue of the policy's document headers, so that the lives count
                // in the participant query counts insured items of that issue only.
                string query1 = "select max(issue_count) from TK_DOC_HEADER_T where MASTER_REF_NO = '" + PolicyNo + "'";

                // Runs the aggregate; the result always has exactly one row, because MAX without
                // GROUP BY returns a row even when nothing matches.
                DataTable dt1 = DordaTia.Utils.DB.ExecuteQuery(query1);

                // Since the aggregate always yields one row, this check always passes for this
                // query.
                if (dt1.Rows.Count > 0)
                {
                    // With no matching header rows the cell is DBNull, whose string form is empty,
                    // so Convert.ToInt32 throws FormatException and the whole report goes to the
                    // catch. A value such as 3 makes the lives subquery filter on issue_count = 3.
                    IssueCount = Convert.ToInt32(dt1.Rows[0][0].ToString());
                }


                // Participant header for the claim. Each claim joins to the header whose
                // endorsement, application and policy match, whose record type is 'O' for
                // endorsement 0 and 'P' otherwise, and whose cover period contains the event date.
                // Earned_Days counts inclusive days from commencement to today, capped at expiry.
                // For example, commencement on day 10 with today at day 40 gives 40 - 10 + 1 = 31.
                // Once past expiry, the count stops at expiry minus commencement plus one. The
                // lives subquery counts insured-item rows of endorsement '0' at the latest issue
                // count. ParticipantName falls back to '-'.
                string participantInfo = @"SELECT
                                                        ant.POLICY_NO as SchemeNo,
                                                        ant.CLAIM_REFERENCE_NO AS claim_no,
                                                        INITCAP(NVL(b.client_desc, '-')) AS ParticipantName,
                                                        TO_CHAR(A.GDH_COMM_DATE, 'dd/Mon/yyyy') || ' - ' || TO_CHAR(A.GDH_EXPIRY_DATE, 'dd/Mon/yyyy') AS SchemePeriod,
                                                        a.MAX_AGE_LIMIT AS RetrimentAge,                                                        
                                                        CASE
                                                        WHEN trunc(SYSDATE) > trunc(a.GDH_EXPIRY_DATE)
                                                        THEN
                                                        trunc(a.GDH_EXPIRY_DATE) - trunc(a.GDH_COMM_DATE) + 1
                                                        ELSE
                                                        trunc(SYSDATE) - trunc(a.GDH_COMM_DATE) + 1
                                                        END
                                                        AS Earned_Days,
                                                        agtt.AGENT_NAME AS AgentName,

	                                                    (SELECT count(*) totalLives FROM TK_DOC_HEADER_T a
	                                                    LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T ii ON 
		                                                (a.ORG_ID = ii.ORG_ID AND a.BRANCH_ID = ii.BRANCH_ID AND a.product_code = ii.product_code AND a.sub_product_code = ii.sub_product_code AND a.takaful_type = ii.takaful_type 
		                                                AND a.document_type = ii.document_type AND a.record_type = ii.record_type AND a.document_no = ii.document_no 
		                                                AND a.document_year = ii.document_year AND a.issue_count = ii.issue_count AND a.endorsement_no = ii.endorsement_no AND a.application_id = ii.application_id)
		                                                WHERE a.ORG_ID = " + OrgId + " AND a.MASTER_REF_NO = '" + PolicyNo + @"' and a.issue_count= " + IssueCount.ToString() + @"  AND a.endorsement_no = '0' AND a.RECORD_TYPE = CASE WHEN a.ENDORSEMENT_NO = 0 THEN 'O' ELSE 'P' END) AS lives

                                                        FROM TK_CLAIM_INTIMATION_T ant
                        
                                                    LEFT OUTER JOIN  TK_DOC_HEADER_T A

                                                        ON A.ORG_ID = ant.ORG_ID 
                                                        AND A.BRANCH_ID = ant.BRANCH_ID 
                                                        AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE 
                                                        AND A.MASTER_REF_NO = ant.POLICY_NO 
                                                        AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO 
                                                        AND A.APPLICATION_ID = ant.APPLICATION_ID
                                                        AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
                                                        AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)        

                                                    LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
                         
                                                                A.ORG_ID = i.ORG_ID
                                                            AND A.BRANCH_ID = i.BRANCH_ID
                                                            AND A.PRODUCT_CODE = i.product_code
                                                            AND A.sub_product_code = i.sub_product_code
                                                            AND A.takaful_type = i.takaful_type
                                                            AND A.document_type = i.document_type
                                                            AND A.record_type = i.record_type
                                                            AND A.document_no = i.document_no
                                                            AND A.document_year = i.document_year
                                                            AND A.issue_count = i.issue_count
                                                            AND A.endorsement_no = i.endorsement_no
                                                            AND A.application_id = i.application_id
                                                            AND ant.INSURED_ID = i.ITEM_NO
                    
                
                                                       LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
    
                                                                A.ORG_ID = b.ORG_ID
                                                            AND A.PPS_PARTY_CODE = b.CLIENT_CODE

	
	                                               LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON
        
                                                            e.ORG_ID = b.ORG_ID
                                                        AND e.CLIENT_CODE = b.CLIENT_CODE
                                                        AND e.BUS_UNIT_CODE = i.item_branch_id
                                                        
                                                  LEFT OUTER JOIN AM_AGENT_T agtt ON

                                                         A.org_id = agtt.org_id
                                                     AND A.PRODUCER_CODE = agtt.AGENT_Id
                WHERE ant.CLAIM_REFERENCE_NO='" + ClaimReferenceNo + @"'";


                // Executes the participant query; at least one row is expected per matching
                // intimation, since every join after the intimation table is an outer join.
                DataTable participantDetails = DordaTia.Utils.DB.ExecuteQuery(participantInfo);
                // Bound under the name ParticipateDT; renaming it here requires the same change in
                // the RDLC dataset.
                ds.Add(ReportHelper.GetDataSet(participantDetails, "ParticipateDT"));

                // Member cover details for the claim. Alias i is the insured person on the claim,
                // matched through INSURED_ID. Alias ii is the employee item, matched through
                // Employee_id, so MemberName and Employeename differ for dependants. The branch
                // comes from the client business unit of the insured item, and the category comes
                // from the plan with the insured's plan code. Relation codes 1 to 9 map to fixed
                // labels, and any other code, including null, shows '-'. DateOfBirth appends the
                // stored age, for example a stored age of 34 renders as "(34 years)" after the
                // formatted date.
                string MemberList = @"SELECT 
                                            GDPT.PLAN_DESCRIPTION AS category,
                                            bu.BUS_UNIT_DESC AS branch,
                                            i.FIRST_Name || ' ' || i.Last_Name AS MemberName,
                                            ii.FIRST_Name || ' ' || ii.Last_Name AS Employeename,
                                            i.item_no AS Certificate_No,
                                            TO_CHAR(i.DATE_OF_BIRTH, 'dd/Mon/yyyy') || ' (' || i.AGE || ' years)' AS DateOfBirth,
                                            i.PERSONAL_ID AS Idetification_No,
                                            TO_CHAR(A.GDH_COMM_DATE, 'dd/Mon/yyyy') AS Commencement_Date,
                                            ant.CLAIM_REFERENCE_NO AS claim_no,
                                            CASE i.RELATION_CODE
			                                 WHEN 1 THEN 'Self'
			                                 WHEN 2 THEN 'Spouse'
			                                 WHEN 3 THEN 'Son'
			                                 WHEN 4 THEN 'Daughter'
			                                 WHEN 5 THEN 'Father'
			                                 WHEN 6 THEN 'Mother'
			                                 WHEN 7 THEN 'Brother'
			                                 WHEN 8 THEN 'Grandfather'
			                                 WHEN 9 THEN 'Grandmother'
			                                 ELSE '-'
			                                END AS Relation,
			                                TO_CHAR(i.EFFECTIVE_DATE, 'dd/Mon/yyyy') AS enrolment_date,
			                                i.ITEM_STATUS AS status
			    
                                    FROM TK_CLAIM_INTIMATION_T ant 
                        
                                      LEFT OUTER JOIN  TK_DOC_HEADER_T A

                                            ON A.ORG_ID = ant.ORG_ID 
                                            AND A.BRANCH_ID = ant.BRANCH_ID 
                                            AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE 
                                            AND A.MASTER_REF_NO = ant.POLICY_NO 
                                            AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO 
                                            AND A.APPLICATION_ID = ant.APPLICATION_ID
                                            AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
                                            AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)        

                                        LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
                         
                                                    A.ORG_ID = i.ORG_ID
                                                AND A.BRANCH_ID = i.BRANCH_ID
                                                AND A.PRODUCT_CODE = i.product_code
                                                AND A.sub_product_code = i.sub_product_code
                                                AND A.takaful_type = i.takaful_type
                                                AND A.document_type = i.document_type
                                                AND A.record_type = i.record_type
                                                AND A.document_no = i.document_no
                                                AND A.document_year = i.document_year
                                                AND A.issue_count = i.issue_count
                                                AND A.endorsement_no = i.endorsement_no
                                                AND A.application_id = i.application_id
                                                AND ant.Insured_id = i.ITEM_NO
                   
                                     LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T ii ON
                         
                                                A.ORG_ID = ii.ORG_ID
                                            AND A.BRANCH_ID = ii.BRANCH_ID
                                            AND A.PRODUCT_CODE = ii.product_code
                                            AND A.sub_product_code = ii.sub_product_code
                                            AND A.takaful_type = ii.takaful_type
                                            AND A.document_type = ii.document_type
                                            AND A.record_type = ii.record_type
                                            AND A.document_no = ii.document_no
                                            AND A.document_year = ii.document_year
                                            AND A.issue_count = ii.issue_count
                                            AND A.endorsement_no = ii.endorsement_no
                                            AND A.application_id = ii.application_id
                                            AND ant.Employee_id = ii.ITEM_NO
                                            
                                        LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON

                                                  A.ORG_ID = b.ORG_ID
                                              AND A.PPS_PARTY_CODE = b.CLIENT_CODE

                                        LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID 
                                                
                                                 AND i.item_branch_id = bu.BUS_UNIT_CODE 
                                                 AND a.pps_party_code = bu.CLIENT_CODE)          
                                                 
                                        LEFT OUTER JOIN  GHAS_DOC_PLANS_T GDPT ON
                         
                                                A.ORG_ID = GDPT.ORG_ID
                                            AND A.BRANCH_ID = GDPT.BRANCH_ID
                                            AND A.PRODUCT_CODE = GDPT.product_code
                                            AND A.sub_product_code = GDPT.sub_product_code
                                            AND A.takaful_type = GDPT.takaful_type
                                            AND A.document_type = GDPT.document_type
                                            AND A.record_type = GDPT.record_type
                                            AND A.document_no = GDPT.document_no
                                            AND A.document_year = GDPT.document_year
                                            AND A.issue_count = GDPT.issue_count
                                            AND A.endorsement_no = GDPT.endorsement_no
                                            AND A.application_id = GDPT.application_id
                                            AND i.Plan_code=GDPT.Plan_code

                                   WHERE ant.CLAIM_REFERENCE_NO='" + ClaimReferenceNo + @"'";

                // Runs the member query with the same claim-reference filter as the participant
                // query.
                DataTable memberList = DordaTia.Utils.DB.ExecuteQuery(MemberList);
                // Bound under MemberCoverDT for the report's member section.
                ds.Add(ReportHelper.GetDataSet(memberList, "MemberCoverDT"));

                // Contribution summary for the policy's base document. The hospitalization CTE
                // sums gross and net contributions of benefits flagged as neither maternity nor
                // OPD. The maternity CTE takes benefits with the maternity flag 'Y' and no OPD
                // flag. Null flags count as 'N', and OPD benefits fall in neither CTE. Each CTE
                // groups per document and benefit description, rounded to 2 places. The total adds
                // both gross figures, with a missing side treated as 0, so 1200.50 plus no
                // maternity gives 1200.50. Payment mode codes A, H, M and Q map to labels, and
                // anything else is blank. Rows are limited to the policy, endorsement '0', the
                // posted application id and document type 'P'.
                string contrinfo = @"WITH CTE_BenefitData_Hospitalization AS (

                                            SELECT
    
                                                 i.ORG_ID,
                                                 i.BRANCH_ID,
                                                 i.PRODUCT_CODE,
                                                 i.SUB_PRODUCT_CODE,
                                                 i.TAKAFUL_TYPE,
                                                 i.DOCUMENT_TYPE,
                                                 i.RECORD_TYPE,
                                                 i.DOCUMENT_YEAR,
                                                 i.ISSUE_COUNT,
                                                 i.ENDORSEMENT_NO,
                                                 i.APPLICATION_ID,
                                                 i.DOCUMENT_NO,
                                                 c.benefit_desc AS Benefit_Desc_Hospitalization,
                                                 ROUND(SUM(b.gross_contribution), 2) AS Hospitalization_Gross_Contribution,
                                                 ROUND(SUM(b.net_contribution), 2) AS Hospitalization_Net_Contribution
        
                                            FROM TK_DOC_HEADER_T i
    
                                            INNER JOIN GLAS_DOC_INSURED_ITEMS_T a
    
                                                 ON a.ORG_ID = i.ORG_ID
                                                AND a.BRANCH_ID = i.BRANCH_ID
                                                AND a.PRODUCT_CODE = i.PRODUCT_CODE
                                                AND a.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE
                                                AND a.TAKAFUL_TYPE = i.TAKAFUL_TYPE
                                                AND a.DOCUMENT_TYPE = i.DOCUMENT_TYPE
                                                AND a.RECORD_TYPE = i.RECORD_TYPE
                                                AND a.DOCUMENT_NO = i.DOCUMENT_NO
                                                AND a.DOCUMENT_YEAR = i.DOCUMENT_YEAR
                                                AND a.ISSUE_COUNT = i.ISSUE_COUNT
                                                AND a.ENDORSEMENT_NO = i.ENDORSEMENT_NO
                                                AND a.APPLICATION_ID = i.APPLICATION_ID
        
                                            INNER JOIN GLAS_BENEFIT_SETUP_T c
    
                                                 ON c.ORG_ID = a.ORG_ID
                                                AND c.application_id = a.application_id
                                                AND COALESCE(c.IS_MATERNITY, 'N') = 'N'
                                                AND COALESCE(c.IS_OPD, 'N') = 'N'
        
                                            INNER JOIN GLAS_DOC_INSURED_BENEFIT_T b
    
                                                 ON a.ORG_ID = b.ORG_ID
                                                AND a.BRANCH_ID = b.BRANCH_ID
                                                AND a.PRODUCT_CODE = b.PRODUCT_CODE
                                                AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
                                                AND a.TAKAFUL_TYPE = b.TAKAFUL_TYPE
                                                AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE
                                                AND a.RECORD_TYPE = b.RECORD_TYPE
                                                AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR
                                                AND a.ISSUE_COUNT = b.ISSUE_COUNT
                                                AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO
                                                AND a.APPLICATION_ID = b.APPLICATION_ID
                                                AND a.DOCUMENT_NO = b.DOCUMENT_NO
                                                AND a.ITEM_NO = b.ITEM_NO
                                                AND c.BENEFIT_CODE = b.BENEFIT_CODE       
        
                                            GROUP BY c.benefit_desc,
                                                     i.ORG_ID,
                                                     i.BRANCH_ID,
                                                     i.PRODUCT_CODE,
                                                     i.SUB_PRODUCT_CODE,
                                                     i.TAKAFUL_TYPE,
                                                     i.DOCUMENT_TYPE,
                                                     i.RECORD_TYPE,
                                                     i.DOCUMENT_YEAR,
                                                     i.ISSUE_COUNT,
                                                     i.ENDORSEMENT_NO,
                                                     i.APPLICATION_ID,
                                                     i.DOCUMENT_NO),
                                        CTE_BenefitData_Maternity AS (
                                            SELECT
    
                                                 i.ORG_ID,
                                                 i.BRANCH_ID,
                                                 i.PRODUCT_CODE,
                                                 i.SUB_PRODUCT_CODE,
                                                 i.TAKAFUL_TYPE,
                                                 i.DOCUMENT_TYPE,
                                                 i.RECORD_TYPE,
                                                 i.DOCUMENT_YEAR,
                                                 i.ISSUE_COUNT,
                                                 i.ENDORSEMENT_NO,
                                                 i.APPLICATION_ID,
                                                 i.DOCUMENT_NO,
                                                c.benefit_desc AS Benefit_Desc_Maternity,
                                                ROUND(SUM(b.gross_contribution), 2) AS Maternity_Gross_Contribution,
                                                ROUND(SUM(b.net_contribution), 2) AS Maternity_Net_Contribution
                                            FROM TK_DOC_HEADER_T i
                                            INNER JOIN GLAS_DOC_INSURED_ITEMS_T a
                                                ON a.ORG_ID = i.ORG_ID
                                                AND a.BRANCH_ID = i.BRANCH_ID
                                                AND a.PRODUCT_CODE = i.PRODUCT_CODE
                                                AND a.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE
                                                AND a.TAKAFUL_TYPE = i.TAKAFUL_TYPE
                                                AND a.DOCUMENT_TYPE = i.DOCUMENT_TYPE
                                                AND a.RECORD_TYPE = i.RECORD_TYPE
                                                AND a.DOCUMENT_NO = i.DOCUMENT_NO
                                                AND a.DOCUMENT_YEAR = i.DOCUMENT_YEAR
                                                AND a.ISSUE_COUNT = i.ISSUE_COUNT
                                                AND a.ENDORSEMENT_NO = i.ENDORSEMENT_NO
                                                AND a.APPLICATION_ID = i.APPLICATION_ID
                                            INNER JOIN GLAS_BENEFIT_SETUP_T c
                                                ON c.ORG_ID = a.ORG_ID
                                                AND c.application_id = a.application_id
                                                AND COALESCE(c.IS_MATERNITY, 'N') = 'Y'
                                                AND COALESCE(c.IS_OPD, 'N') = 'N'
                                            INNER JOIN GLAS_DOC_INSURED_BENEFIT_T b
                                                ON a.ORG_ID = b.ORG_ID
                                                AND a.BRANCH_ID = b.BRANCH_ID
                                                AND a.PRODUCT_CODE = b.PRODUCT_CODE
                                                AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
                                                AND a.TAKAFUL_TYPE = b.TAKAFUL_TYPE
                                                AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE
                                                AND a.RECORD_TYPE = b.RECORD_TYPE
                                                AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR
                                                AND a.ISSUE_COUNT = b.ISSUE_COUNT
                                                AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO
                                                AND a.APPLICATION_ID = b.APPLICATION_ID
                                                AND a.DOCUMENT_NO = b.DOCUMENT_NO
                                                AND a.ITEM_NO = b.ITEM_NO
                                                AND c.BENEFIT_CODE = b.BENEFIT_CODE
                                            GROUP BY c.benefit_desc,
                                                     i.ORG_ID,
	                                                 i.BRANCH_ID,
	                                                 i.PRODUCT_CODE,
	                                                 i.SUB_PRODUCT_CODE,
	                                                 i.TAKAFUL_TYPE,
	                                                 i.DOCUMENT_TYPE,
	                                                 i.RECORD_TYPE,
	                                                 i.DOCUMENT_YEAR,
	                                                 i.ISSUE_COUNT,
	                                                 i.ENDORSEMENT_NO,
	                                                 i.APPLICATION_ID,
	                                                 i.DOCUMENT_NO)
                                        SELECT

                                            ab.Benefit_Desc_Hospitalization,
                                            ab.Hospitalization_Gross_Contribution,
                                            ab.Hospitalization_Net_Contribution,
                                            abc.Benefit_Desc_Maternity,
                                            abc.Maternity_Gross_Contribution,
                                            abc.Maternity_Net_Contribution,
                                            NVL(ab.Hospitalization_Gross_Contribution,0)+NVL(abc.Maternity_Gross_Contribution,0) total_gross_contribution,
                                            e.CONTACT_NAME AS ContectPersonName,
                                            e.MOBILE_NO AS Mobile,
                                            e.Email AS ContectPersonEmail,
                                            e.LANDLINE_NO AS LandLine,
                                            CASE 
                                                WHEN tdht.PAYMENT_MODE = 'A' THEN 'Annually'
                                                WHEN tdht.PAYMENT_MODE = 'H' THEN 'Half Yearly'
                                                WHEN tdht.PAYMENT_MODE = 'M' THEN 'Monthly'
                                                WHEN tdht.PAYMENT_MODE = 'Q' THEN 'Quarterly'
                                                ELSE ''
                                             END AS ModeOfPayment

                                        FROM TK_DOC_HEADER_T tdht 

                                        LEFT OUTER JOIN CTE_BenefitData_Hospitalization ab

                                                    ON tdht.ORG_ID = ab.ORG_ID
                                                AND tdht.BRANCH_ID = ab.BRANCH_ID
                                                AND tdht.PRODUCT_CODE = ab.PRODUCT_CODE
                                                AND tdht.SUB_PRODUCT_CODE = ab.SUB_PRODUCT_CODE
                                                AND tdht.TAKAFUL_TYPE = ab.TAKAFUL_TYPE
                                                AND tdht.DOCUMENT_TYPE = ab.DOCUMENT_TYPE
                                                AND tdht.RECORD_TYPE = ab.RECORD_TYPE
                                                AND tdht.DOCUMENT_YEAR = ab.DOCUMENT_YEAR
                                                AND tdht.ISSUE_COUNT = ab.ISSUE_COUNT
                                                AND tdht.ENDORSEMENT_NO = ab.ENDORSEMENT_NO
                                                AND tdht.APPLICATION_ID = ab.APPLICATION_ID
                                                AND tdht.DOCUMENT_NO = ab.DOCUMENT_NO

                                        LEFT OUTER JOIN CTE_BenefitData_Maternity abc

                                                    ON tdht.ORG_ID = abc.ORG_ID
                                                AND tdht.BRANCH_ID = abc.BRANCH_ID
                                                AND tdht.PRODUCT_CODE = abc.PRODUCT_CODE
                                                AND tdht.SUB_PRODUCT_CODE = abc.SUB_PRODUCT_CODE
                                                AND tdht.TAKAFUL_TYPE = abc.TAKAFUL_TYPE
                                                AND tdht.DOCUMENT_TYPE = abc.DOCUMENT_TYPE
                                                AND tdht.RECORD_TYPE = abc.RECORD_TYPE
                                                AND tdht.DOCUMENT_YEAR = abc.DOCUMENT_YEAR
                                                AND tdht.ISSUE_COUNT = abc.ISSUE_COUNT
                                                AND tdht.ENDORSEMENT_NO = abc.ENDORSEMENT_NO
                                                AND tdht.APPLICATION_ID = abc.APPLICATION_ID
                                                AND tdht.DOCUMENT_NO = abc.DOCUMENT_NO
        
                                           LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON

                                                    tdht.ORG_ID = b.ORG_ID
                                               AND tdht.PPS_PARTY_CODE = b.CLIENT_CODE
       
                                           LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON

                                                       e.ORG_ID = b.ORG_ID
                                                  AND e.CLIENT_CODE = b.CLIENT_CODE

                                                  WHERE
                                                tdht.master_ref_no = '" + PolicyNo + @"'
                                                AND tdht.ENDORSEMENT_NO = '0'
                                                AND tdht.application_id = '" + ApplicationId + @"'
                                                AND  tdht.Document_type = 'P'";

                // Runs the contribution query; because every join is a left outer join, a matching
                // header yields rows even when no benefit contributions exist, with the sums left
                // null.
                DataTable ContrInfo = DordaTia.Utils.DB.ExecuteQuery(contrinfo);
                // Bound under ContriInfoDT; the contact person columns come from every contact of
                // the policy holder client, since this join does not filter on business unit.
                ds.Add(ReportHelper.GetDataSet(ContrInfo, "ContriInfoDT"));

                // Claims experience per benefit description across every claim on the policy, not
                // just this one. Benefit lines whose status is not C or D are counted as claims.
                // Paid sums assessed amounts of status 'A'. Pending sums, for other open statuses,
                // the assessed amount or else the claimed amount. Total adds both. Gross_Loss
                // divides the total by summed gross contribution, rounded to 2. A null status
                // fails every test, because NOT IN against null is unknown, so such lines add
                // nothing to the count or the sums.
                string partcontinfo = @"SELECT 
  
                                            ben.BENEFIT_DESC AS benefit_desc,
                                            SUM(benn.GROSS_CONTRIBUTION) AS annulaized_contr,
                                         COUNT(CASE 
                                                WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('C', 'D') THEN ant.CLAIM_REFERENCE_NO 
                                            END) AS total_no_claims,
                                            SUM(CASE 
                                                WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN ass.ASSESSMENT_AMOUNT 
                                                ELSE 0 
                                            END) AS PaidClaimsAmount,
    
                                            SUM(CASE 
                                                WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('A', 'C', 'D') 
                                                THEN COALESCE(ass.ASSESSMENT_AMOUNT, ci.CLAIM_AMOUNT)
                                                ELSE 0 
                                            END) AS PendingClaimsAmount,
    
                                            SUM(CASE    
                                                WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN ass.ASSESSMENT_AMOUNT 
                                                WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('A', 'C', 'D') 
                                                THEN COALESCE(ass.ASSESSMENT_AMOUNT, ci.CLAIM_AMOUNT)
                                                ELSE 0 
                                            END) AS TotalClaimsAmount,
    
                                          ROUND(
                                            (
                                                SUM(
                                                    CASE 
                                                        WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN ass.ASSESSMENT_AMOUNT 
                                                        WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('A', 'C', 'D') THEN 
                                                            COALESCE(ass.ASSESSMENT_AMOUNT, ci.CLAIM_AMOUNT)
                                                        ELSE 0 
                                                    END
                                                ) 
                                                / NULLIF(SUM(benn.GROSS_CONTRIBUTION), 0) -- Prevent division by zero
                                            ), 2
                                        ) AS Gross_Loss
  
                                               FROM TK_CLAIM_INTIMATION_T  ant 
    
                                                LEFT OUTER JOIN  TK_DOC_HEADER_T A

                                                ON A.ORG_ID = ant.ORG_ID 
                                                AND A.BRANCH_ID = ant.BRANCH_ID 
                                                AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE 
                                                AND A.MASTER_REF_NO = ant.POLICY_NO 
                                                AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO 
                                                AND A.APPLICATION_ID = ant.APPLICATION_ID
                                                AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
                                                AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)        

	                                        LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci ON
	
	                                            ant.ORG_ID = ci.ORG_ID AND
	                                            ant.BRANCH_ID = ci.BRANCH_ID AND
	                                            ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE AND
	                                            ant.APPLICATION_ID = ci.APPLICATION_ID AND
	                                            ant.CLAIM_NO = ci.CLAIM_NO AND
	                                            ant.CLAIM_YEAR = ci.CLAIM_YEAR
	    
	                                        LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben ON
	
	                                            ci.ORG_ID = ben.ORG_ID AND
	                                            ci.BENEFIT_CODE = ben.BENEFIT_CODE AND
	                                            ci.APPLICATION_ID = ben.APPLICATION_ID
                                        LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i 
                                            ON A.ORG_ID = i.ORG_ID
                                            AND A.BRANCH_ID = i.BRANCH_ID
                                            AND A.PRODUCT_CODE = i.product_code
                                            AND A.sub_product_code = i.sub_product_code
                                            AND A.takaful_type = i.takaful_type
                                            AND A.document_type = i.document_type
                                            AND A.record_type = i.record_type
                                            AND A.document_no = i.document_no
                                            AND A.document_year = i.document_year
                                            AND A.issue_count = i.issue_count
                                            AND A.endorsement_no = i.endorsement_no
                                            AND A.application_id = i.application_id
                                            AND ant.INSURED_ID = i.ITEM_NO
	    
                                        LEFT OUTER JOIN GLAS_DOC_INSURED_BENEFIT_T benn 

                                                ON i.ORG_ID = benn.ORG_ID
                                            AND i.BRANCH_ID = benn.BRANCH_ID
                                            AND i.PRODUCT_CODE = benn.product_code
                                            AND i.sub_product_code = benn.sub_product_code
                                            AND i.takaful_type = benn.takaful_type
                                            AND i.document_type = benn.document_type
                                            AND i.record_type = benn.record_type
                                            AND i.document_no = benn.document_no
                                            AND i.document_year = benn.document_year
                                            AND i.issue_count = benn.issue_count
                                            AND i.endorsement_no = benn.endorsement_no
                                            AND i.application_id = benn.application_id
                                            AND ben.benefit_code = benn.benefit_code  
	                                        AND i.ITEM_NO = benn.ITEM_NO    
	                                        LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON
	
	                                            ant.ORG_ID = ass.ORG_ID AND
	                                            ant.BRANCH_ID = ass.BRANCH_ID AND
	                                            ant.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE AND
	                                            ant.APPLICATION_ID = ass.APPLICATION_ID AND
	                                            ant.CLAIM_NO = ass.CLAIM_NO AND
	                                            ci.BENEFIT_CODE = ass.BENEFIT_CODE AND
	                                            ant.CLAIM_YEAR = ass.CLAIM_YEAR 
	
                                           WHERE    
                                                ant.policy_no = '" + PolicyNo + @"'
                                        GROUP BY 
                                              ben.BENEFIT_DESC";

                // Worked example of the aggregation: paid 2000 and pending 1000 give a total of
                // 3000; against contributions of 12000 this yields a Gross_Loss of 0.25. When
                // contributions sum to zero, NULLIF makes the ratio null instead of raising a
                // division error.
                DataTable PartContriWiseDT = DordaTia.Utils.DB.ExecuteQuery(partcontinfo);
                // Bound under PartContiStatus; each row is one benefit description, and claims
                // without a benefit line group under a null description.
                ds.Add(ReportHelper.GetDataSet(PartContriWiseDT, "PartContiStatus"));

                string participateCalc = @"Select * from dual";

                DataTable participateCalcDT = DordaTia.Utils.DB.ExecuteQuery(participateCalc);
                ds.Add(ReportHelper.GetDataSet(participateCalcDT, "BenefitPartCalcul"));
               

                // current benefit details query
                string curbenedetails = @"SELECT
                
                                            ant.CLAIM_REFERENCE_NO AS claim_no,
                                            i.PLAN_CODE AS PlaneCode, 
                                            GDPT.PLAN_DESCRIPTION as PlainDesc
                
                                    FROM TK_CLAIM_INTIMATION_T ant 
                        
                                      LEFT OUTER JOIN  TK_DOC_HEADER_T A

                                            ON A.ORG_ID = ant.ORG_ID 
                                            AND A.BRANCH_ID = ant.BRANCH_ID 
                                            AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE 
                                            AND A.MASTER_REF_NO = ant.POLICY_NO 
                                            AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO 
                                            AND A.APPLICATION_ID = ant.APPLICATION_ID
                                            AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
                                            AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)        

                                        LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
                         
                                                    A.ORG_ID = i.ORG_ID
                                                AND A.BRANCH_ID = i.BRANCH_ID
                                                AND A.PRODUCT_CODE = i.product_code
                                                AND A.sub_product_code = i.sub_product_code
                                                AND A.takaful_type = i.takaful_type
                                                AND A.document_type = i.document_type
                                                AND A.record_type = i.record_type
                                                AND A.document_no = i.document_no
                                                AND A.document_year = i.document_year
                                                AND A.issue_count = i.issue_count
                                                AND A.endorsement_no = i.endorsement_no
                                                AND A.application_id = i.application_id
                                                AND ant.INSURED_ID = i.ITEM_NO

                                           LEFT OUTER JOIN  GHAS_DOC_PLANS_T GDPT ON
                         
                                                    A.ORG_ID = GDPT.ORG_ID
                                                AND A.BRANCH_ID = GDPT.BRANCH_ID
                                                AND A.PRODUCT_CODE = GDPT.product_code
                                                AND A.sub_product_code = GDPT.sub_product_code
                                                AND A.takaful_type = GDPT.takaful_type
                                                AND A.document_type = GDPT.document_type
                                                AND A.record_type = GDPT.record_type
                                                AND A.document_no = GDPT.document_no
                                                AND A.document_year = GDPT.document_year
                                                AND A.issue_count = GDPT.issue_count
                                                AND A.endorsement_no = GDPT.endorsement_no
                                                AND A.application_id = GDPT.application_id
                                                AND i.Plan_code=GDPT.Plan_code


                                        WHERE ant.CLAIM_REFERENCE_NO='" + ClaimReferenceNo + @"'";

                // Runs the current-benefit query built above: the claimed person's plan code and
                // plan description, reached through the same header and insured-item joins used by
                // the member query.
                DataTable currdeatails = DordaTia.Utils.DB.ExecuteQuery(curbenedetails);
                // Bound under CurrentBeneDT, one row per matching claim intimation.
                ds.Add(ReportHelper.GetDataSet(currdeatails, "CurrentBeneDT"));

                //participate claim history
                string participateClaimH = @"--participate claim history
SELECT
                
                                            ant.CLAIM_REFERENCE_NO AS claim_no,
                                            TO_CHAR(TRUNC(ant.REPORTING_DATE), 'dd/Mon/yyyy') AS Claim_Intimation_Date,
                                            TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy') AS Date_of_Event,
                                            TO_CHAR(A.GDH_COMM_DATE, 'dd/Mon/yyyy') || ' - ' || TO_CHAR(A.GDH_EXPIRY_DATE, 'dd/Mon/yyyy') AS Policy_Period,
                                            CASE 
                                            	 WHEN ant.CLAIM_TYPE ='N' THEN 'Non Panel'
                                            	 WHEN ant.CLAIM_TYPE ='P' THEN 'Panel'
	                                            ELSE '-'
                                            END AS claim_type,
                                            CASE
					                        WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 'Approved'
                                            WHEN ci.CLAIM_BENEFIT_STATUS = 'P' THEN 'Pending'
                                            WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN 'Cancelled'
                                            WHEN ci.CLAIM_BENEFIT_STATUS = 'CD' THEN 'Commite Decision'
                                            WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN 'Declind'
                                            WHEN ci.CLAIM_BENEFIT_STATUS = 'RI' THEN 'Investigate'
                                            WHEN ci.CLAIM_BENEFIT_STATUS = 'RO' THEN 'Reopen'
					                        ELSE '-'
										    END AS claim_Status,
										    ben.benefit_desc,
										CASE
										    WHEN ass.assessment_amount IS NULL THEN ci.claim_amount
										    ELSE ass.assessment_amount
										END AS claim_amount
              
                                  FROM TK_CLAIM_INTIMATION_T ant 
                        
                                      LEFT OUTER JOIN  TK_DOC_HEADER_T A

                                            ON A.ORG_ID = ant.ORG_ID 
                                            AND A.BRANCH_ID = ant.BRANCH_ID 
                                            AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE 
                                            AND A.MASTER_REF_NO = ant.POLICY_NO 
                                            AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO 
                                            AND A.APPLICATION_ID = ant.APPLICATION_ID
                                            AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
                                            AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)        

                                        LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
                         
                                                    A.ORG_ID = i.ORG_ID
                                                AND A.BRANCH_ID = i.BRANCH_ID
                                                AND A.PRODUCT_CODE = i.product_code
                                                AND A.sub_product_code = i.sub_product_code
                                                AND A.takaful_type = i.takaful_type
                                                AND A.document_type = i.document_type
                                                AND A.record_type = i.record_type
                                                AND A.document_no = i.document_no
                                                AND A.document_year = i.document_year
                                                AND A.issue_count = i.issue_count
                                                AND A.endorsement_no = i.endorsement_no
                                                AND A.application_id = i.application_id
                                                AND ant.INSURED_ID = i.ITEM_NO

                                      LEFT OUTER JOIN  TK_CLAIM_BENEFITS_T ci ON

	                                                ant.ORG_ID = ci.ORG_ID 
	                                            AND ant.BRANCH_ID = ci.BRANCH_ID 
	                                            AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE 
	                                            AND ant.APPLICATION_ID = ci.APPLICATION_ID
	                                            AND ant.CLAIM_NO = ci.CLAIM_NO
	                                            AND ant.CLAIM_YEAR = ci.CLAIM_YEAR

                                        LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben ON

		                                            ci.ORG_ID = ben.ORG_ID
		                                        AND ci.BENEFIT_CODE = ben.BENEFIT_CODE
		                                        AND ci.APPLICATION_ID = ben.APPLICATION_ID         
                                                
                                          LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON

                                                 (ass.ORG_ID = ant.ORG_ID
                                             AND ass.BRANCH_ID = ant.BRANCH_ID
                                             AND ass.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE
                                             AND ass.APPLICATION_ID = ant.APPLICATION_ID
                                             AND ass.CLAIM_NO = ant.CLAIM_NO
                                             AND ass.CLAIM_YEAR = ant.CLAIM_YEAR
                                             AND ass.BENEFIT_CODE = ci.BENEFIT_CODE)
        
                                        WHERE
                                           ant.policy_no='" + PolicyNo + "'";

                // Runs the claim history query: every claim on the policy, one row per claim
                // benefit line. Each row carries the intimation date, event date, cover period,
                // panel or non-panel type, and a status label mapped from the code. Codes outside
                // the listed ones show '-'. The amount shows the assessed amount when an
                // assessment exists for that benefit, and otherwise the claimed amount, so a claim
                // of 5000 assessed at 4200 shows 4200.
                DataTable participateClaimHistDt = DordaTia.Utils.DB.ExecuteQuery(participateClaimH);
                // Bound under ClaimHistoryDT; unlike the claim-level queries, this one filters on
                // PolicyNo, so it depends on the earlier policy lookup.
                ds.Add(ReportHelper.GetDataSet(participateClaimHistDt, "ClaimHistoryDT"));

                // payee name

                string payeeNameQry = @"SELECT 

                                GSP.SP_DESC AS Payee_name,
                                ant.CAUSE_DETAIL,
                                ci.claim_amount AS claim_amount,
                                ass.assessment_amount AS approved_amount,
                                nvl(ci.claim_amount - ass.assessment_amount,0) AS deducted_amount


                                FROM  TK_CLAIM_INTIMATION_T ant 


                                LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T GSP ON

                                          ant.ORG_ID = GSP.ORG_ID
                                    AND ANT.PANEL_HOSPITAL = GSP.SP_CODE

                                LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci 

                                       ON ant.ORG_ID = ci.ORG_ID 
                                    AND ant.BRANCH_ID = ci.BRANCH_ID 
                                    AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE 
                                    AND ant.APPLICATION_ID = ci.APPLICATION_ID 
                                    AND ant.CLAIM_NO = ci.CLAIM_NO 
                                    AND ant.CLAIM_YEAR = ci.CLAIM_YEAR              
    
                                  LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON

                                         (ass.ORG_ID = ant.ORG_ID
                                     AND ass.BRANCH_ID = ant.BRANCH_ID
                                     AND ass.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE
                                     AND ass.APPLICATION_ID = ant.APPLICATION_ID
                                     AND ass.CLAIM_NO = ant.CLAIM_NO
                                     AND ass.CLAIM_YEAR = ant.CLAIM_YEAR
                                     AND ass.BENEFIT_CODE = ci.BENEFIT_CODE)    

                                WHERE ant.CLAIM_REFERENCE_NO = '" + ClaimReferenceNo + "'";

                // Runs the payee query for this claim. The payee name is the service provider
                // whose code equals the claim's panel hospital. It returns one row per claim
                // benefit line, with claimed, assessed and deducted amounts. Deducted is claimed
                // minus assessed, so 5000 claimed and 4200 assessed gives 800. It becomes 0 when
                // either amount is null, because the null difference is replaced by NVL.
                DataTable payeeNameDt = DordaTia.Utils.DB.ExecuteQuery(payeeNameQry);
                // Bound under PayeeNameDT for the payment section of the report.
                ds.Add(ReportHelper.GetDataSet(payeeNameDt, "PayeeNameDT"));


                // Organisation branding and contact fields for the report header; OrgId goes in
                // unquoted, which is why it was normalised to digits at the start.
                string email = @"SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + OrgId;

                // The first row of this table is read again below for the logo path, so an
                // organisation id with no setup row makes Rows[0] throw.
                DataTable orgDataSet = DordaTia.Utils.DB.ExecuteQuery(email);
                // Added as OrgDataSet before SetImagePath runs, so the report binds the same
                // DataTable instance that SetImagePath works on.
                ds.Add(ReportHelper.GetDataSet(orgDataSet, "OrgDataSet"));

                // Must run before the ImagePath parameter is built: the ImageData column read
                // below is not in the query's select list, so it has to be present on the table
                // after this call.
                ReportsService.SetImagePath(orgDataSet);

                // Report parameters are passed by name and must match those declared in the RDLC.
                List<ReportParameter> param = new List<ReportParameter>();
                // Supplies the signed-in user's name to the report under the parameter name
                // UserName.
                param.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));

                // Takes the image path from the first organisation row; this throws when the table
                // is empty or lacks the ImageData column, and control goes to the catch.
                param.Add(new ReportParameter("ImagePath", orgDataSet.Rows[0]["ImageData"].ToString()));

                // The path goes up one folder and back into ClaimPaymentProcessingEvaluation, so
                // it resolves to the RDLC file in this page's own folder.
                rptData.ReportPath = Server.MapPath("../ClaimPaymentProcessingEvaluation/ClaimPaymentProcessingEvaluation.rdlc");
                // Hands over every data source collected above, in query order; binding is by the
                // dataset names.
                rptData.DataSources = ds;
                // Converted to an array because the model takes the parameters in that form.
                rptData.ReportParameters = param.ToArray();

                // Renders into ReportViewer1 with the filled model; the third argument is left
                // null.
                ReportHelper.PrepareReport(rptData, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Logs the exception first, so it is recorded even if writing to the response
                // fails.
                LogHelper.WriteError(ex);
                // Writes the error into the page response in place of the report; the viewer is
                // never filled on this path.
                ReportHelper.WriteError(Response, ex);
            }
        }


    }
}
