/*
 * Builds a claim processing report for one claim reference posted to the page and renders it in
 * the ReportViewer declared in the designer partial. On the first request, PrepareReport reads the
 * posted form fields and resolves the claim's policy number. It then runs a series of Oracle
 * queries, some keyed by the claim reference and some by the policy number. Each resulting
 * DataTable is wrapped as a named ReportDataSource and added to one shared list, and an
 * organisation logo is passed as a report parameter. ReportHelper.PrepareReport then binds
 * everything to the .rdlc definition. Any exception along the way is logged and written to the
 * response in place of the report.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using DataSet = Microsoft.Reporting.WebForms.ReportDataSource;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.Drawing.Imaging;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.ClaimProcessingSheetTTD
{
  public partial class ClaimProcessingSheetTTD : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      // The report is built only on the initial request. Postbacks raised later by controls on the
      // page skip PrepareReport, so the whole chain of database queries is not run again for each
      // of them.
      if (!this.Page.IsPostBack)
      {
        PrepareReport();
      }
    }

    /// <summary>
    /// Gathers every dataset the report needs and passes them to ReportHelper.PrepareReport. The
    /// queries run one after another in the order written, and all of them share one try block, so
    /// the first failure stops the rest and no report is bound. The policy number resolved at the
    /// start feeds the claims history and number-of-lives queries, while the other sections filter
    /// by claim reference. The method reads Request.Form every time it runs, so it only works
    /// inside a request that carries the expected fields.
    /// </summary>
    public void PrepareReport()
    {
      try
      {
        // Collects one ReportDataSource per section, in the order the sections are added. The list
        // becomes reportQueryModel.DataSources just before binding, so every section has to be
        // added before that assignment near the end.
        List<ReportDataSource> DataSources = new List<ReportDataSource>();
        // Stays empty until the end of the method, when it receives the report path, the collected
        // data sources and the parameter array in one go.
        RdlcReportModel reportQueryModel = new RdlcReportModel();
        List<ReportParameter> reportParameters = new List<ReportParameter>();

        // If a form field is missing, the indexer yields null and ToString then throws, and
        // control jumps straight to the catch block. The page therefore expects a POST carrying
        // OrgId, ClaimRefernceNo and AppId. org_id is quote-doubled later, at the only place where
        // it is spliced into SQL.
        string org_id = Request.Form["OrgId"].ToString();
        // Single quotes are doubled because the claim reference is pasted inside quoted literals
        // in every claim-keyed query below. For example, O'B-12 becomes O''B-12, which Oracle
        // reads back as O'B-12 within the literal.
        string claimRefernceNo = Request.Form["ClaimRefernceNo"].ToString().Replace("'", "''");
        string product_code = Request.Form["AppId"].ToString();
        // Set from the issue-count lookup below; none of the dataset queries reads it afterwards.
        int issuCount = 0;
        // Stays as initialised when no intimation row matches the claim reference. The
        // policy-keyed queries are still run with it in that case.
        string policyNo = "";

        // The policy number is resolved before anything else. The issue-count lookup, the claims
        // history and the number-of-lives sections are keyed by policy rather than by claim, so
        // they need it first.
        string query = "select POLICY_NO from TK_CLAIM_INTIMATION_T where CLAIM_REFERENCE_NO = '" + claimRefernceNo + "'";
        DataTable oPolicyNoDt = DB.ExecuteQuery(query);
        // When several intimation rows share the reference, only the first row returned is used.
        if(oPolicyNoDt.Rows.Count > 0)
        {
          // The policy number is quote-doubled as well, because it is spliced into quoted literals
          // through the @policyNo replacements further down, in the same way as the claim
          // reference.
          policyNo = oPolicyNoDt.Rows[0][0].ToString().Replace("'", "''");
        }

        // Asks for the highest issue count among the document headers whose master reference is
        // the resolved policy.
        string issueCountQuery = "select max(issue_count) from TK_DOC_HEADER_T where MASTER_REF_NO = '" + policyNo + "'";
        DataTable oissuCount = DB.ExecuteQuery(issueCountQuery);
        // MAX is an aggregate, so this query returns exactly one row even when no header matches,
        // and this guard always passes.
        if (oissuCount.Rows.Count > 0)
        {
          // The single cell must parse as an integer. A NULL maximum, which is what MAX yields
          // when no header matched, makes Convert.ToInt32 throw, and the outer catch then reports
          // the error instead of the report.
          issuCount = Convert.ToInt32(oissuCount.Rows[0][0].ToString());
        }

        //data source for participantdetails
        string query1 = @"SELECT DISTINCT
                                    ant.CLAIM_REFERENCE_NO AS System_Claim,
                                    ant.REMARKS,
                                    INITCAP(NVL(b.client_desc, '-')) AS Participant_Name,
                                    i.FIRST_Name || ' ' || i.Last_Name AS Member_Name,
                                    ant.POLICY_NO AS POLICY_NO,
                                         to_char(A.GDH_COMM_DATE, 'dd/Mon/yyyy') AS Policy_Start_Date,
                                        to_char(A.GDH_EXPIRY_DATE, 'dd/mm/yyyy') AS Policy_End_Date,
                                    TO_CHAR(A.GDH_COMM_DATE, 'dd-Mon-yyyy') || ' TO ' || TO_CHAR(A.GDH_EXPIRY_DATE, 'dd-Mon-yyyy') AS Policy_Period,
                                    i.FCL AS Free_Cover_Limit_FCL,
                                    agtt.AGENT_NAME AS Marketing_Executive,
                                    TBS.BRANCH_DESC,
                                    A.POLICY_TERM,
                                    e.CONTACT_NAME AS Contact_Person,
                                    e.DESIGNATION AS designation,
                                    e.MOBILE_NO AS contect,
                                    e.Email AS email,
                                    nvl(ea.address1, '-') || ' ' || nvl(ea.address2, '-') AS Address,
                                    nvl(tt.city_name, '-') AS City,
                                    CASE 
                                        WHEN A.PAYMENT_MODE = 'A' THEN 'Annually'
                                        WHEN A.PAYMENT_MODE = 'H' THEN 'Half Yearly'
                                        WHEN A.PAYMENT_MODE = 'M' THEN 'Monthly'
                                        WHEN A.PAYMENT_MODE = 'Q' THEN 'Quarterly'
                                        ELSE ''
                                    END AS Payment_Mode

	                            FROM  TK_CLAIM_INTIMATION_T ant
                                LEFT OUTER JOIN TK_DOC_HEADER_T A ON
                                    ant.ORG_ID = A.ORG_ID
                                AND ant.BRANCH_ID = A.BRANCH_ID
                                AND ant.sub_product_code = A.sub_product_code
                                AND ant.policy_no = A.MASTER_REF_NO
                                AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
                                AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)
                            LEFT OUTER JOIN GLAS_CLIENT_SETUP_T B ON
                                    A.ORG_ID = B.ORG_ID 
                                AND A.PPS_PARTY_CODE = B.CLIENT_CODE	    
                                LEFT OUTER JOIN  GLAS_DOC_INSURED_ITEMS_T i ON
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
                            LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON
		                            e.ORG_ID = B.ORG_ID     
		                        AND e.CLIENT_CODE = B.CLIENT_CODE 
		                        AND e.BUS_UNIT_CODE = i.item_branch_id	    
                            LEFT OUTER JOIN  ENTITY_ADDRESS_T ea ON
		                            A.ORG_ID = ea.ORG_ID 
		                        AND e.BUS_UNIT_CODE = ea.ENTITY_CODE 
		                        AND ea.ENTITY_TYPE = 'CLTBR'	    
                            LEFT OUTER JOIN COUNTRY_STATE_T s ON 
		                            A.ORG_ID = ea.ORG_ID 
		                        AND s.STATE_CODE = ea.STATE_CODE	    
                            LEFT OUTER JOIN COUNTRY_CITY_T tt ON 
		                            A.ORG_ID = ea.ORG_ID 
		                        AND tt.STATE_CODE = s.STATE_CODE 
		                        AND tt.CITY_CODE = ea.CITY_CODE	
                            left outer join  TK_BRANCH_SETUP_T TBS ON 
                                    (A.ORG_ID = TBS.ORG_ID 
                                and A.BRANCH_ID = TBS.BRANCH_ID)            
                            LEFT OUTER JOIN AM_AGENT_T agtt ON
                                    A.org_id = agtt.org_id
                                AND A.PRODUCER_CODE = agtt.AGENT_Id         
		                  where 

                            ant.CLAIM_REFERENCE_NO = @claimRefernceNo
                            AND i.item_no is NOT NULL";

        // The participant query starts from the claim intimation and joins the policy header whose
        // cover period contains the event date. It accepts a header with endorsement 0 only as
        // record type O and later endorsements only as P. The final condition i.item_no IS NOT
        // NULL keeps only claims whose insured item matched, so the outer join to insured items
        // acts as a filter. DISTINCT collapses duplicates multiplied by the contact and address
        // joins. Payment modes A, H, M and Q get labels, and any other value shows blank.
        query1 = query1.Replace("@claimRefernceNo", "'" + claimRefernceNo + "'");
        // A claim that matches nothing still produces an empty table, and the section is added
        // anyway, so the report receives every dataset it expects.
        DataTable dt1 = DB.ExecuteQuery(query1);


        // GetDataSet pairs the table with the section name given here; the alias at the top makes
        // DataSet mean ReportDataSource in this file, not System.Data.DataSet.
        DataSet dataSet1 = ReportHelper.GetDataSet(dt1, "Participant_Information");
        // The sections are appended in a fixed order: participant information, contribution,
        // claims history, lives, member, benefits, claim information, breakup, member history,
        // requirement documents, TTD data, then organisation details.
        DataSources.Add(dataSet1);

        // data source for Participant contribution

        string query2 = @"WITH CLAIM_INTIMATION AS ( SELECT C_INT.CLAIM_REFERENCE_NO AS

                                                      claimNo,
                                                      C_INT.ORG_ID,
                                                      C_INT.BRANCH_ID,
                                                      C_INT.SUB_PRODUCT_CODE,
                                                      C_INT.APPLICATION_ID,
                                                      C_INT.POLICY_HOLDER,
                                                      C_INT.POLICY_NO,
                                                      C_INT.issue_count,
                                                      SUM (C_ASS.ASSESSMENT_AMOUNT) AS ASSESSMENT_AMOUNT,
                                                      COUNT (DISTINCT C_INT.CLAIM_REFERENCE_NO) AS total_no_claims
                  
                                                 FROM TK_CLAIM_INTIMATION_T C_INT
             
                                                      LEFT OUTER JOIN
                                                         TK_CLAIM_ASSESSMENT_T C_ASS
                                                      ON     C_INT.ORG_ID = C_ASS.ORG_ID
                                                         AND C_INT.BRANCH_ID = C_ASS.BRANCH_ID
                                                         AND C_INT.SUB_PRODUCT_CODE = C_ASS.SUB_PRODUCT_CODE
                                                         AND C_INT.APPLICATION_ID = C_ASS.APPLICATION_ID
                                                         AND C_INT.CLAIM_NO = C_ASS.CLAIM_NO
                                                         AND C_INT.CLAIM_YEAR = C_ASS.CLAIM_YEAR
                                           --              AND C_ASS.ASSESSMENT_STATUS IN ('A')
                                                WHERE     C_INT.ORG_ID = 5
                                                      AND C_INT.BRANCH_ID = 14
                                                      AND C_INT.SUB_PRODUCT_CODE = 1
                                                      AND C_INT.APPLICATION_ID = 11
                                                      AND C_INT.CLAIM_REFERENCE_NO = '" + claimRefernceNo + @"'
                                             GROUP BY C_INT.ORG_ID,
                                                      C_INT.BRANCH_ID,
                                                      C_INT.SUB_PRODUCT_CODE,
                                                      C_INT.APPLICATION_ID,
                                                      C_INT.POLICY_HOLDER,
                                                      C_INT.POLICY_NO,
                                                      C_INT.ISSUE_COUNT,
                                                      C_INT.CLAIM_REFERENCE_NO),
                  
                                         DOC_Contribution
                                         AS (SELECT TO_CHAR (a.GDH_COMM_DATE, 'dd-mon-yyyy') AS policy_Start_Date,
                                                      TO_CHAR (a.GDH_EXPIRY_DATE, 'dd-mon-yyyy') AS Policy_end_Date,
                                                      SUM (NVL (i.gross_cont_after_disc, 0)) GrossContribution,
                                                      SUM (
                                                         CASE
                                                            WHEN TRUNC (i.DUE_DATE) <= TRUNC (SYSDATE)
                                                            THEN
                                                               NVL (i.gross_cont_after_disc, 0)
                                                            ELSE
                                                               0
                                                         END)
                                                         DueGrossContribution,
                                                      SUM (NVL (i.RECEIVED_AMOUNT, 0)) ReceivedContribution,
                                                        SUM (NVL (i.gross_cont_after_disc, 0))
                                                      - SUM (NVL (i.WAKALA_AMOUNT, 0))
                                                         AS NetContribution,
                                                      a.ORG_ID,
                                                      a.BRANCH_ID,
                                                      a.PRODUCT_CODE,
                                                      a.SUB_PRODUCT_CODE,
                                                      a.TAKAFUL_TYPE,
                                                      a.DOCUMENT_TYPE,
                                                      a.DOCUMENT_NO,
                                                      a.RECORD_TYPE,
                                                      a.DOCUMENT_YEAR,
                                                      a.ISSUE_COUNT,
                                                      a.APPLICATION_ID,
                                                      --Earned_Days
                                                      CASE
                                                         WHEN trunc(SYSDATE) > trunc(a.GDH_EXPIRY_DATE)
                                                         THEN
                                                            trunc(a.GDH_EXPIRY_DATE) - trunc(a.GDH_COMM_DATE) + 1
                                                         ELSE
                                                           trunc(SYSDATE) - trunc(a.GDH_COMM_DATE) + 1
                                                      END
                                                         AS Earned_Days,
                                                        -- Earned_Gross_Contribution
                                                       ( sum(i.gross_cont_after_disc) / 365)
                                                      *  CASE
                                                         WHEN trunc(SYSDATE) > trunc(a.GDH_EXPIRY_DATE)
                                                         THEN
                                                            trunc(a.GDH_EXPIRY_DATE) - trunc(a.GDH_COMM_DATE) + 1
                                                         ELSE
                                                            trunc(SYSDATE) - trunc(a.GDH_COMM_DATE) + 1
                                                      END
                                                         AS Earned_Gross_Contribution,
                                                        -- Earned_Net_Contribution
                                                        (  (  SUM (NVL (i.gross_cont_after_disc, 0))
                                                            - SUM (NVL (i.WAKALA_AMOUNT, 0)))
                                                         / 365)
                                                      *  CASE
                                                         WHEN trunc(SYSDATE) > trunc(a.GDH_EXPIRY_DATE)
                                                         THEN
                                                            trunc(a.GDH_EXPIRY_DATE) - trunc(a.GDH_COMM_DATE) + 1
                                                         ELSE
                                                            trunc(SYSDATE) - trunc(a.GDH_COMM_DATE) + 1
                                                      END
                                                         AS Earned_Net_Contribution,
                                                      a.PAYMENT_MODE,
                                                      a.MASTER_REF_NO
                                                 FROM TK_DOC_HEADER_T a
             
                                                      LEFT OUTER JOIN  GLAS_DOC_INSTALLMENTS_T i ON     
                  
                                                             a.ORG_ID = i.ORG_ID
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
                     
                                                WHERE    
                                                          a.ORG_ID = '5'
                                                      AND a.Document_type = 'P'
                                                      AND a.POSTING_TAG = 'Y'
                                                      AND a.record_type = 'O'
                                                      AND a.Application_Id = '11'
                                                      AND a.GDH_DOC_REFERENCE_NO IS NOT NULL
                                             GROUP BY 
                                                      a.ORG_ID,
                                                      a.BRANCH_ID,
                                                      a.PRODUCT_CODE,
                                                      a.SUB_PRODUCT_CODE,
                                                      a.TAKAFUL_TYPE,
                                                      a.DOCUMENT_TYPE,
                                                      a.DOCUMENT_NO,
                                                      a.RECORD_TYPE,
                                                      a.DOCUMENT_YEAR,
                                                      a.ISSUE_COUNT,
                                                      a.APPLICATION_ID,
                                                      TO_CHAR (a.GDH_COMM_DATE, 'dd-mon-yyyy'),
                                             TO_CHAR (a.GDH_EXPIRY_DATE, 'dd-mon-yyyy'), 
                                             Trunc (a.GDH_COMM_DATE) ,
                                             Trunc (a.GDH_EXPIRY_DATE), 
                                                      a.PAYMENT_MODE,
                                                      a.MASTER_REF_NO)
                                    SELECT
                                           c_intm.claimNo,
                                           dcc.master_ref_no,
                                           Dcc.GrossContribution,
                                           Dcc.NetContribution,
                                           Dcc.GrossContribution - Dcc.NetContribution AS wakalaAmount,
                                           Dcc.DueGrossContribution,
                                           Dcc.ReceivedContribution,
                                           Dcc.DueGrossContribution - Dcc.ReceivedContribution AS Blance_Contribution,
                                           NVL(c_intm.ASSESSMENT_AMOUNT, 0) AS ClaimsAmount,
                                           Dcc.Earned_Days,
                                           Dcc.Earned_Gross_Contribution,
                                           Dcc.Earned_Net_Contribution,
                                        ROUND(c_intm.ASSESSMENT_AMOUNT / Dcc.Earned_Gross_Contribution*100, 2) AS Earned_Gross_Loss_Ratio,
                                        ROUND(c_intm.ASSESSMENT_AMOUNT / Dcc.Earned_Net_Contribution*100, 2) AS Earned_Net_Loss_Ratio,                       
                                           CASE dcc.PAYMENT_MODE
                                              WHEN 'M' THEN 'MONTHLY'
                                              WHEN 'Q' THEN 'QUATERLY'
                                              WHEN 'H' THEN 'HALF_YEARLY'
                                              ELSE 'ANUALLY'
                                           END
                                              AS PaymentMode

                                      FROM    CLAIM_INTIMATION c_intm
                                      
                                           LEFT OUTER JOIN
                                           
                                              DOC_Contribution Dcc
                                           ON     c_intm.ORG_ID = dcc.org_id
                                              AND c_intm.BRANCH_ID = dcc.BRANCH_ID
                                              AND c_intm.SUB_PRODUCT_CODE = dcc.SUB_PRODUCT_CODE
                                              AND c_intm.APPLICATION_ID = dcc.APPLICATION_ID
                                              AND c_intm.policy_no = dcc.MASTER_REF_NO
                                              AND c_intm.ISSUE_COUNT = dcc.ISSUE_COUNT

                where c_intm.claimNo = '" + claimRefernceNo + "'";

        // The contribution query builds two CTEs. CLAIM_INTIMATION sums every assessment amount of
        // this claim, with the organisation, branch, sub-product and application fixed to literal
        // values. DOC_Contribution totals installments per posted original policy document that
        // has a document reference. They are joined on policy number and issue count, so the
        // contribution figures come from the issue the claim was made under. DueGrossContribution
        // counts only installments due on or before today. For example, with 12 monthly
        // installments of 1000, 3 of them due and 2000 received, Due is 3000 and
        // Blance_Contribution is 1000.
        DataTable dt2 = DB.ExecuteQuery(query2);


        // Earned_Days counts inclusive days from commencement to today, capped at expiry. For a
        // cover starting 1 Jan in a non-leap year, on 10 Mar that is 68 + 1 = 69 days. With gross
        // 36500, the earned gross is 36500 / 365 * 69 = 6900, and an assessment of 1380 gives
        // Earned_Gross_Loss_Ratio 1380 / 6900 * 100 = 20.00. Once the cover has expired (1 Jan to
        // 31 Dec = 365 days), the whole gross counts as earned. A payment mode other than M, Q or
        // H is labelled annual.
        DataSet dataSet2 = ReportHelper.GetDataSet(dt2, "Participant_Contribution_Information");
        // wakalaAmount in this section is gross minus net, which is the summed WAKALA_AMOUNT of
        // the installments.
        DataSources.Add(dataSet2);

        // data source for Participant Claims History

        string query3 = @"WITH

                                    CLAIM_INTIMATION AS (                                          
                                        SELECT 
                                            C_INT.ORG_ID,
                                            C_INT.BRANCH_ID,
                                            C_INT.SUB_PRODUCT_CODE,
                                            C_INT.APPLICATION_ID,
                                            C_INT.POLICY_HOLDER,
                                            C_INT.POLICY_NO,
                                            C_INT.issue_count,
                                            C_INT.Loss_Nature AS loss_nature,
                                            
                                            COUNT(CASE    
                                            WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('C', 'D') THEN C_INT.CLAIM_REFERENCE_NO 
                                            END) AS total_no_claims,
                                             
											SUM(CASE 
											    WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN C_ASS.ASSESSMENT_AMOUNT 
											    ELSE 0 
											END) AS PaidClaimsAmount,
											
											SUM(CASE 
											    WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('A', 'C', 'D') 
											    THEN COALESCE(C_ASS.ASSESSMENT_AMOUNT, ci.CLAIM_AMOUNT)
											    ELSE 0 
											END) AS PendingClaimsAmount,
											
											SUM(CASE 
											    WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN C_ASS.ASSESSMENT_AMOUNT 
											    WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('A', 'C', 'D') 
											    THEN COALESCE(C_ASS.ASSESSMENT_AMOUNT, ci.CLAIM_AMOUNT)
											    ELSE 0 
											END) AS TotalClaimsAmount
                                          
                                        FROM  
                                        
                                       TK_CLAIM_INTIMATION_T C_INT
                                        
                                        LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci ON
        
                                                C_INT.ORG_ID = ci.ORG_ID 
                                            AND C_INT.BRANCH_ID = ci.BRANCH_ID
                                            AND C_INT.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE 
                                            AND C_INT.APPLICATION_ID = ci.APPLICATION_ID
                                            AND C_INT.CLAIM_NO = ci.CLAIM_NO
                                            AND C_INT.CLAIM_YEAR = ci.CLAIM_YEAR
            
                                        LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T C_ASS ON
        
                                                ci.ORG_ID = C_ASS.ORG_ID
                                            AND ci.BRANCH_ID = C_ASS.BRANCH_ID
                                            AND ci.SUB_PRODUCT_CODE = C_ASS.SUB_PRODUCT_CODE
                                            AND ci.APPLICATION_ID = C_ASS.APPLICATION_ID
                                            AND ci.CLAIM_NO = C_ASS.CLAIM_NO
                                            AND ci.CLAIM_YEAR = C_ASS.CLAIM_YEAR
                                            AND ci.BENEFIT_CODE = C_ASS.BENEFIT_CODE
                                            AND nvl(C_ASS.assessment_status,'N') NOT IN ('R','D')
                                            
                                       WHERE  
                                                C_INT.ORG_ID = 5  
                                            AND C_INT.BRANCH_ID = 14  
                                            AND C_INT.APPLICATION_ID = 11
                                            AND ci.CLAIM_BENEFIT_STATUS NOT IN ('C', 'D')
                                            AND C_INT.CLAIM_REFERENCE_NO IN (SELECT TC.CLAIM_REFERENCE_NO FROM TK_CLAIM_INTIMATION_T TC WHERE TC.POLICY_NO = @policyNo)
                                            AND Nvl(C_INT.ISSUE_COUNT,0) > (SELECT NVL(TC.ISSUE_COUNT-3,0) FROM TK_CLAIM_INTIMATION_T TC WHERE TC.CLAIM_REFERENCE_NO ='" + claimRefernceNo + @"') 
                                          
                                       GROUP BY                    
                                       
                                            C_INT.ORG_ID,
                                            C_INT.BRANCH_ID,
                                            C_INT.SUB_PRODUCT_CODE,
                                            C_INT.APPLICATION_ID,
                                            C_INT.POLICY_HOLDER,
                                            C_INT.POLICY_NO,
                                            C_INT.ISSUE_COUNT,
                                            C_INT.Loss_Nature),
                                    DOC_Contribution AS (
                                        SELECT                 
                                            TO_CHAR(a.GDH_COMM_DATE, 'dd-Mon-yyyy') || ' To ' || TO_CHAR(a.GDH_EXPIRY_DATE, 'dd-Mon-yyyy') AS Policy_Period,
                                            SUM(NVL(i.gross_cont_after_disc, 0)) GrossContribution,
                                            SUM(NVL(i.gross_cont_after_disc, 0)) - SUM(NVL(i.WAKALA_AMOUNT, 0)) AS NetContribution,
                                            a.PAYMENT_MODE, a.MASTER_REF_NO, a.ORG_ID, a.BRANCH_ID,
                                            a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE,
                                            a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID
            
                                        FROM TK_DOC_HEADER_T a
        
                                        LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T i ON  
        
                                                a.ORG_ID = i.ORG_ID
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
                                            
							            WHERE
							            
								        a.ORG_ID = 5
								    AND a.Document_type = 'P'
								    AND a.POSTING_TAG = 'Y'
								    AND a.record_type = 'O'
								    AND a.Application_Id = 11
								    AND a.MASTER_REF_NO = @policyNo

                                        GROUP BY
                                        
                                            a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE,
                                            a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE,
                                            a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID,
                                            TO_CHAR(a.GDH_COMM_DATE, 'dd-Mon-yyyy'),
                                            TO_CHAR(a.GDH_EXPIRY_DATE, 'dd-Mon-yyyy'), 
                                            TRUNC(a.GDH_COMM_DATE),
                                            TRUNC(a.GDH_EXPIRY_DATE), a.PAYMENT_MODE, a.MASTER_REF_NO)
                                       SELECT
                                       
                                            dcc.MASTER_REF_NO AS POLICY_NO,                                  
                                            dcc.Policy_Period,
                                            NVL(dcc.GrossContribution, 0) AS Annualized_Con,
                                            NVL(c_intm.total_no_claims, 0) AS total_no_claims,
                                            NVL(c_intm.PendingClaimsAmount, 0) AS PendingClaimsAmount,
                                            NVL(c_intm.PaidClaimsAmount, 0) AS PaidClaimsAmount,
                                            NVL(c_intm.TotalClaimsAmount, 0) AS TotalClaimsAmount,

                                            CASE 
										        WHEN Claim_type.claim_nature = 'N' THEN 'Death'
										        WHEN Claim_type.claim_nature = 'A' THEN 'Non-Death'
										        ELSE '-'
										    END AS Loss_Nature,
                                            -- Calculate Gross Loss for each row
                                            ROUND((c_intm.TotalClaimsAmount / dcc.GrossContribution) * 100, 2) || '%' AS Gross_Loss_poliy,
    
                                            -- Calculate Net Loss for each row
                                            ROUND((c_intm.TotalClaimsAmount / dcc.NetContribution) * 100, 2) || '%' AS Net_LossGross_Loss_poliy,

                                            -- Sum of Gross Loss for the same Policy_Period
                                            ROUND(
                                                SUM((c_intm.TotalClaimsAmount / dcc.GrossContribution) * 100) 
                                                OVER (PARTITION BY dcc.Policy_Period), 2
                                            ) || '%' AS Gross_Loss,

                                            -- Sum of Net Loss for the same Policy_Period
                                            ROUND(
                                                SUM((c_intm.TotalClaimsAmount / dcc.NetContribution) * 100) 
                                                OVER (PARTITION BY dcc.Policy_Period), 2
                                            ) || '%' AS Net_Loss     

                                        FROM DOC_Contribution dcc 
                                        
                                        LEFT OUTER JOIN  (SELECT 'N' AS claim_nature, 'Death' AS Claim_Nature_Desc FROM dual 
											    UNION 
											    SELECT 'A' AS claim_nature, 'Non Death' AS Claim_Nature_Desc FROM dual) Claim_type
										    ON  1 = 1     
                                        
                                        LEFT OUTER JOIN CLAIM_INTIMATION c_intm ON
                                        
                                                c_intm.ORG_ID = dcc.ORG_ID
                                            AND c_intm.BRANCH_ID = dcc.BRANCH_ID
                                            AND c_intm.SUB_PRODUCT_CODE = dcc.SUB_PRODUCT_CODE
                                            AND c_intm.APPLICATION_ID = dcc.APPLICATION_ID
                                            AND c_intm.policy_no = dcc.MASTER_REF_NO
                                            AND c_intm.ISSUE_COUNT = dcc.ISSUE_COUNT
                                            AND c_intm.Loss_Nature = Claim_type.claim_nature";

        // The claims history covers only issues after the claim's own issue count minus three. For
        // a claim on issue 5, the subquery yields 2 and issues 3, 4 and 5 are kept. A claim with
        // no issue count yields 0, so every issue from 1 up is kept. The history spans all claims
        // on the same policy and only counts benefits not in status C or D. Because that status
        // test sits in WHERE, intimations with no benefit row drop out entirely.
        query3 = query3.Replace("@policyNo", "'" + policyNo + "'");
        // Per policy, issue and loss nature, an A benefit adds its assessed amount to
        // PaidClaimsAmount. Any other status outside C and D adds the assessed amount, or the
        // claimed amount when there is no assessment, to PendingClaimsAmount. Total is the sum of
        // both. For example, A assessed at 1000 plus P claimed at 400 with no assessment gives
        // Paid 1000, Pending 400 and Total 1400. Assessments in status R or D are not joined, and
        // a missing status counts as N.
        DataTable dt3 = DB.ExecuteQuery(query3);

        // Each policy-document contribution row is joined with both claim natures, N and A, so
        // every policy period appears twice, labelled Death and Non-Death. The claim figures
        // attach only when the claim's loss nature equals that code. The per-row loss is
        // TotalClaimsAmount / contribution * 100, rounded and suffixed with %, so 1400 against
        // 14000 shows 10%. Gross_Loss and Net_Loss add the per-row ratios within one policy
        // period, so 5% and 3% show 8% on both rows.
        DataSet dataSet3 = ReportHelper.GetDataSet(dt3, "Participant_Claim_History");
        // Rows without matching claims keep zero amounts through NVL, but their loss percentages
        // come out NULL and are skipped by the period sums.
        DataSources.Add(dataSet3);

        // data source for No of lives
        string query4 = @"with max_endo as (select MASTER_REF_NO ,issue_count, max(endorsement_no) max_endorsement_no
                                         FROM    TK_DOC_HEADER_T a WHERE a.ORG_ID = '5' and document_type='P' AND a.MASTER_REF_NO = @policyNo  
                                group by MASTER_REF_NO, issue_count)
                                SELECT
                                    a.ISSUE_COUNT,
                                    a.MASTER_REF_NO AS policy_no,
                                    TO_CHAR(a.GDH_COMM_DATE, 'dd-Mon-yyyy') || ' To ' || TO_CHAR(a.GDH_EXPIRY_DATE, 'dd-Mon-yyyy') AS Policy_Period,
                                    COUNT(*) AS totalLives
                                FROM
                                    TK_DOC_HEADER_T a
                                LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T ii ON
                                    a.ORG_ID = ii.ORG_ID
                                    AND a.BRANCH_ID = ii.BRANCH_ID
                                    AND a.product_code = ii.product_code
                                    AND a.sub_product_code = ii.sub_product_code
                                    AND a.takaful_type = ii.takaful_type
                                    AND a.document_type = ii.document_type
                                    AND a.record_type = ii.record_type
                                    AND a.document_no = ii.document_no
                                    AND a.document_year = ii.document_year
                                    AND a.issue_count = ii.issue_count
                                    AND a.endorsement_no = ii.endorsement_no
                                    AND a.application_id = ii.application_id
                                inner join max_endo on (max_endo.MASTER_REF_NO =a.MASTER_REF_NO  and  max_endo.issue_count=a.ISSUE_COUNT and max_endo.max_endorsement_no = a.endorsement_no )
                                WHERE
                                    a.ORG_ID = '5' and a.document_type='P'
                                    AND a.MASTER_REF_NO = @policyNo 
                                    AND a.RECORD_TYPE = CASE WHEN a.ENDORSEMENT_NO = 0 THEN 'O' ELSE 'P' END
                                GROUP BY
                                    a.ISSUE_COUNT,
                                    a.MASTER_REF_NO,
                                    TO_CHAR(a.GDH_COMM_DATE, 'dd-Mon-yyyy') || ' To ' || TO_CHAR(a.GDH_EXPIRY_DATE, 'dd-Mon-yyyy')
                                ORDER BY
                                    a.MASTER_REF_NO,
                                    a.ISSUE_COUNT DESC";
        // For each issue of the policy, the number-of-lives query keeps only the header with the
        // highest endorsement number. The max_endo CTE finds that number, and the inner join
        // discards earlier endorsements. It then counts insured-item rows per issue and cover
        // period. Because the item join is an outer join, an issue with no items still counts as
        // 1. Results are ordered by policy and then newest issue first.
        query4 = query4.Replace("@policyNo", "'" + policyNo + "'");
        // The record-type rule matches the other sections: endorsement 0 must be O, later
        // endorsements P. Together with the max_endo filter, this gives the latest endorsement of
        // each issue.
        DataTable dt4 = DB.ExecuteQuery(query4);

        // With the empty policy number left when no intimation row matched, this section comes
        // back with no rows.
        DataSet dataSet4 = ReportHelper.GetDataSet(dt4, "No_Of_Lives_Dt");
        DataSources.Add(dataSet4);

        //data source for member covered information

        string query5 = @"SELECT DISTINCT 
                                                i.FIRST_Name || ' ' || i.Last_Name AS Member_Name,
                                                CASE 
                        	                        WHEN i.Gender='M' THEN 'Male'
                        	                        WHEN i.Gender='F' THEN 'Female'			                                                 
                                                END AS  Gender,
                                                i.CNIC_NO AS CNIC,
                                                to_char(i.DATE_OF_BIRTH, 'dd/Mon/yyyy') AS DATE_OF_BIRTH,
	                                            to_char(i.EFFECTIVE_DATE, 'dd/Mon/yyyy') AS Enrollment_Date,

                                                TRUNC(MONTHS_BETWEEN(ant.EVENT_DATE, i.DATE_OF_BIRTH) / 12) AS age,
                                                to_char(i.DATE_OF_BIRTH, 'dd/Mon/yyyy') || ' - ' || TRUNC(MONTHS_BETWEEN(ant.EVENT_DATE, i.DATE_OF_BIRTH) / 12) AS DATE_OF_BIRTH_AND_AGE,
                                                COALESCE(i.PERSONAL_ID, '-') AS E_ID,
                                                i.ITEM_NO AS Cert_ID,
                                                cete.CATEGORY_DESC AS category

                                        from TK_CLAIM_INTIMATION_T ant

                                    LEFT OUTER JOIN TK_DOC_HEADER_T A ON

                                                        ant.ORG_ID = A.ORG_ID
                                                    AND ant.BRANCH_ID = A.BRANCH_ID
                                                    AND ant.sub_product_code = A.sub_product_code
                                                    AND ant.policy_no = A.MASTER_REF_NO
                                                    AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
                                                    AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)

                                    LEFT OUTER JOIN  GLAS_DOC_INSURED_ITEMS_T i ON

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

                                     LEFT OUTER JOIN  GLAS_CLIENT_CATEGORY_T cete ON
                            
	                                                cete.ORG_ID = i.ORG_ID
	                                            AND cete.CATEGORY_CODE = i.CATEGORY_CODE
                            
                                                where ant.CLAIM_REFERENCE_NO = @claimRefernceNo";

        // The member query describes the claimant's own insured item in the header covering the
        // event date. Age is whole years at the event: born 15 Jun 1980 with an event on 10 Mar
        // 2020 gives about 476.8 months, / 12 = 39.7, truncated to 39. DATE_OF_BIRTH_AND_AGE joins
        // the two with a dash. Gender codes other than M and F give NULL, and a missing personal
        // id shows -.
        query5 = query5.Replace("@claimRefernceNo", "'" + claimRefernceNo + "'");
        // DISTINCT removes copies when several headers or categories match the same member.
        DataTable dt5 = DB.ExecuteQuery(query5);

        // The category comes from the client category setup, matched on the insured item's
        // category code.
        DataSet dataSet5 = ReportHelper.GetDataSet(dt5, "Member_Covered_Information");
        // This section and the benefits section below both describe only the insured member named
        // in the intimation, not the whole policy.
        DataSources.Add(dataSet5);

        //data source for Current Benefits and Premium of Covered Member

        string query6 = @"SELECT 

      	                                          master_ref_no,
                                                  Benefit_Desc,
                                                  Req_sum_coverd,
			                                      Fcl,
			                                      Fcl - Req_sum_coverd AS Above_fcl,
                                                  max(Effective_Date) Effective_Date,
                                                  sum(Approve_sum_coved) AS Approve_sum_coved,              
                                                  sum(Approve_sum_coved_ext) AS Approve_sum_coved_ext,              
                                                  sum(std_contri) AS std_contri,
                                                  sum(ext_contri) AS ext_contri,
                                                  sum(std_contri) + sum(ext_contri) AS total_contri
                                    FROM 
                                    ( 

                                    with claim_data  AS (SELECT tk.POLICY_NO  policy_no,tk.INSURED_ID  insured_id,tk.ISSUE_COUNT  issue_count FROM TK_CLAIM_INTIMATION_T tk WHERE tk.CLAIM_REFERENCE_NO = @claiManRefNo)
									SELECT  				a.master_ref_no,
											ben.BENEFIT_DESC AS Benefit_Desc,
											i.SUM_INSURED AS Req_sum_coverd,
											i.FCL AS Fcl,
											to_char(i.EFFECTIVE_DATE, 'dd/Mon/yyyy') AS Effective_Date,
											ib.sum_assured AS Approve_sum_coved,              
											ibuw.sum_assured AS Approve_sum_coved_ext,              
											COALESCE(ib.GROSS_CONTRIBUTION, 0) AS std_contri,
											COALESCE(ibuw.TOTAL_GROSS_CONTRIBUTION, 0) AS ext_contri                              
					FROM TK_DOC_HEADER_T A  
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
								  LEFT OUTER JOIN GLAS_DOC_INSURED_BENEFIT_T ib ON

												i.ORG_ID = ib.ORG_ID
											AND i.BRANCH_ID = ib.BRANCH_ID
											AND i.PRODUCT_CODE = ib.product_code
											AND i.sub_product_code = ib.sub_product_code
											AND i.takaful_type = ib.takaful_type
											AND i.document_type = ib.document_type
											AND i.record_type = ib.record_type
											AND i.document_no = ib.document_no
											AND i.document_year = ib.document_year
											AND i.issue_count = ib.issue_count
											AND i.endorsement_no = ib.endorsement_no
											AND i.application_id = ib.application_id
											AND i.ITEM_NO=ib.ITEM_NO

							             LEFT OUTER JOIN GLAS_DOC_INSURED_BENEFIT_UW_T ibuw ON

											ibuw.ORG_ID = ib.ORG_ID
										AND ibuw.BRANCH_ID = ib.BRANCH_ID
										AND ibuw.PRODUCT_CODE = ib.product_code
										AND ibuw.sub_product_code = ib.sub_product_code
										AND ibuw.takaful_type = ib.takaful_type
										AND ibuw.document_type = ib.document_type
										AND ibuw.record_type = ib.record_type
										AND ibuw.document_no = ib.document_no
										AND ibuw.document_year = ib.document_year
										AND ibuw.issue_count = ib.issue_count
										AND ibuw.endorsement_no = ib.endorsement_no
										AND ibuw.application_id = ib.application_id
										AND ibuw.ITEM_NO=ib.ITEM_NO         
										AND ibuw.BENEFIT_CODE=ib.BENEFIT_CODE
					
							               LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben ON
											    ib.ORG_ID = ben.ORG_ID
										    AND ib.BENEFIT_CODE = ben.BENEFIT_CODE
										    AND ib.APPLICATION_ID = ben.APPLICATION_ID
							                INNER join	claim_data c ON (
								            A.MASTER_REF_NO=c.policy_no
										    AND A.issue_count = c.issue_count
										    And i.item_no =c.insured_id
										    )
                                        WHERE A.RECORD_TYPE = 'O'  

                                    ) GROUP BY 

				                                  master_ref_no,
				                                  Benefit_Desc,
				                                  Req_sum_coverd,
				                                  Fcl

                                                  ORDER BY STD_CONTRI desc";

        // The benefits query restricts its inner select through the claim_data CTE, taking the
        // policy, issue count and insured id of this claim. It lists every benefit row of that
        // member on original-record headers, with standard and underwriting-extension sums and
        // contributions, and treats a missing contribution as 0. The outer query groups by policy,
        // benefit, requested sum and FCL, so amounts from several endorsements of the same benefit
        // are added together. Rows are listed with the largest standard contribution first.
        query6 = query6.Replace("@claiManRefNo", "'" + claimRefernceNo + "'");
        // Above_fcl is FCL minus the requested sum: an FCL of 500000 with 300000 requested gives
        // 200000. total_contri adds the two summed contribution columns.
        DataTable dt6 = DB.ExecuteQuery(query6);

        // The inner join to claim_data means a claim whose insured id matches no item on that
        // issue produces no benefit rows at all.
        DataSet dataSet6 = ReportHelper.GetDataSet(dt6, "Current_Bene_Contri_Cov_Mem");
        DataSources.Add(dataSet6);

        //data source for member claim Information and Processing days
        string query7 = @"SELECT 

                                               ant.CLAIM_REFERENCE_NO AS System_Claim,
                                               TO_CHAR(i.EFFECTIVE_DATE, 'dd/Mon/yyyy') AS Effective_Date,
                                               TO_CHAR(ant.REPORTING_DATE, 'dd/Mon/yyyy') AS Claim_Intimation_Date,
                                               CASE 
                                                   WHEN ant.REPORTING_DATE >= ant.EVENT_DATE THEN
                                                       FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE) / 12) || ' years, ' ||
                                                       MOD(FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE)), 12) || ' months, ' ||
                                                       TRUNC(ant.REPORTING_DATE - ADD_MONTHS(ant.EVENT_DATE, FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE))) + 1) || ' days'
                                                   ELSE '0 years, 0 months, 0 days'
                                               END AS Intimation_EventEvent_Date,
       
                                               CASE 
                                                   WHEN ant.EVENT_DATE >= i.EFFECTIVE_DATE THEN
                                                       FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE) / 12) || ' years, ' ||
                                                       MOD(FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE)), 12) || ' months, ' ||
                                                       TRUNC(ant.EVENT_DATE - ADD_MONTHS(i.EFFECTIVE_DATE, FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE))) + 1) || ' days'
                                                   ELSE '0 years, 0 months, 0 days'
                                               END AS intervalEventDate_Enrolmentdate,
                                               TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy') AS Date_of_Event,
                                               ben.BENEFIT_DESC AS Benefit_Desc,
                                               CASE 
                                                   WHEN ant.LOSS_NATURE = 'L' THEN 'Life'
                                                   WHEN ant.LOSS_NATURE = 'A' THEN 'Accident'
                                                   WHEN ant.LOSS_NATURE = 'N' THEN 'Natural'
                                                   ELSE ant.LOSS_NATURE
                                               END AS Cause_of_Event,
                                               NVL(t.city_name, '-') AS Place_of_Event,
                                               GIC.DESCRIPTION AS proximate_Cause,
										      (SELECT SUM(NVL(ci_inner.CLAIM_AMOUNT, 0)) 
										       FROM TK_CLAIM_BENEFITS_T ci_inner
										       WHERE ci_inner.ORG_ID = ant.ORG_ID 
										       AND ci_inner.BRANCH_ID = ant.BRANCH_ID
										       AND ci_inner.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE
										       AND ci_inner.APPLICATION_ID = ant.APPLICATION_ID
										       AND ci_inner.CLAIM_NO = ant.CLAIM_NO
										       AND ci_inner.CLAIM_YEAR = ant.CLAIM_YEAR) AS CLAIM_AMOUNT,

                                               TO_CHAR(MAX(C.RECEIVE_DATE), 'YYYY-Mon-DD') AS Comple_Document,
                                               TO_CHAR(MAX(TCC.DECISION_DATE), 'dd/Mon/yyyy') AS Claim_Processsing_date,
           
                                                CASE 
                                                    WHEN ROUND(MAX(C.RECEIVE_DATE) - ant.REPORTING_DATE) < 0 THEN '0 Days'
                                                    ELSE ROUND(MAX(C.RECEIVE_DATE) - ant.REPORTING_DATE + 1) || ' Days'
                                                END AS Completion_Document_Days,
                                           CASE 
                                           WHEN MAX(TCC.DECISION_DATE) - TRUNC(MAX(C.RECEIVE_DATE)) < 0 THEN '0 Days'
                                           ELSE TRUNC(MAX(TCC.DECISION_DATE) - TRUNC(MAX(C.RECEIVE_DATE))) + 1 || ' Days'
                                           END AS Days_Difference_Claim_Processing
                                         

                                        FROM TK_CLAIM_INTIMATION_T ant
                                        LEFT OUTER JOIN TK_DOC_HEADER_T A ON
                                            ant.ORG_ID = A.ORG_ID AND
                                            ant.BRANCH_ID = A.BRANCH_ID AND
                                            ant.sub_product_code = A.sub_product_code AND
                                            ant.policy_no = A.MASTER_REF_NO AND
                                            A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END AND
                                            TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)
                                        LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci ON
                                            ant.ORG_ID = ci.ORG_ID AND
                                            ant.BRANCH_ID = ci.BRANCH_ID AND
                                            ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE AND
                                            ant.APPLICATION_ID = ci.APPLICATION_ID AND
                                            ant.CLAIM_NO = ci.CLAIM_NO AND
                                            ant.CLAIM_YEAR = ci.CLAIM_YEAR
                                        LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON
                            
                                                ass.ORG_ID = ci.ORG_ID
                                            AND ass.BRANCH_ID = ci.BRANCH_ID
                                            AND ass.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
                                            AND ass.APPLICATION_ID = ci.APPLICATION_ID
                                            AND ass.CLAIM_NO = ci.CLAIM_NO
                                            AND ass.CLAIM_YEAR = ci.CLAIM_YEAR
                                            AND ass.BENEFIT_CODE = ci.BENEFIT_CODE
	
								        LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben ON

										        ci.ORG_ID = ben.ORG_ID
									        AND ci.BENEFIT_CODE = ben.BENEFIT_CODE
									        AND ci.APPLICATION_ID = ben.APPLICATION_ID
									
                                        LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
                                            A.ORG_ID = i.ORG_ID AND
                                            A.BRANCH_ID = i.BRANCH_ID AND
                                            A.PRODUCT_CODE = i.product_code AND
                                            A.sub_product_code = i.sub_product_code AND
                                            A.takaful_type = i.takaful_type AND
                                            A.document_type = i.document_type AND
                                            A.record_type = i.record_type AND
                                            A.document_no = i.document_no AND
                                            A.document_year = i.document_year AND
                                            A.issue_count = i.issue_count AND
                                            A.endorsement_no = i.endorsement_no AND
                                            A.application_id = i.application_id AND
                                            i.item_no = ant.INSURED_ID
                                        LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
                                            A.ORG_ID = b.ORG_ID AND
                                            A.PPS_PARTY_CODE = b.CLIENT_CODE
								        LEFT OUTER JOIN GLAS_ICD10_SETUP GIC ON
						                    ant.ORG_ID = GIC.ORG_ID 
						                AND ant.PROXIMATE_CAUSE = GIC.CODE
                
                                        LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON
                            
	                                            e.ORG_ID = B.ORG_ID     
		                                    AND e.CLIENT_CODE = B.CLIENT_CODE 
        		                            AND e.BUS_UNIT_CODE = i.item_branch_id

                                        LEFT OUTER JOIN TK_CLAIM_COMMITTE_DECISION_T TCC ON
	                                            TCC.ORG_ID = ci.ORG_ID 
		                                    AND TCC.BRANCH_ID = ci.BRANCH_ID 
		                                    AND TCC.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE 
		                                    AND TCC.APPLICATION_ID = ci.APPLICATION_ID
		                                    AND TCC.CLAIM_NO = ci.CLAIM_NO
		                                    AND TCC.CLAIM_YEAR = ci.CLAIM_YEAR    
                                        LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON
                                            a.ORG_ID = ea.ORG_ID AND
                                            e.BUS_UNIT_CODE = ea.ENTITY_CODE AND
                                            ea.ENTITY_TYPE = 'CLTBR'
                                        LEFT OUTER JOIN COUNTRY_STATE_T s ON 
                                            a.ORG_ID = ea.ORG_ID AND
                                            s.STATE_CODE = ea.STATE_CODE
                                        LEFT OUTER JOIN COUNTRY_CITY_T t ON 
                                            a.ORG_ID = ea.ORG_ID AND
                                            t.STATE_CODE = ant.EVENT_STATE AND
                                            t.CITY_CODE = ant.EVENT_PLACE
                                        LEFT OUTER JOIN TK_CLAIM_REQ_DOCUMENTS_T C ON 
                                            ant.ORG_ID = C.ORG_ID AND
                                            ant.BRANCH_ID = C.BRANCH_ID AND
                                            ant.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE AND
                                            ant.APPLICATION_ID = C.APPLICATION_ID AND
                                            ant.CLAIM_NO = C.CLAIM_NO AND
                                            ant.CLAIM_YEAR = C.CLAIM_YEAR
                                        LEFT OUTER JOIN LT_DOCUMENT_REQUIREMENT_MAP_T D ON 
                                            C.ORG_ID = D.ORG_ID AND
                                            C.ATTACHMENT_CODE = D.DOC_REQUIREMENT_CODE AND
                                            D.LOSS_TYPE_CODE = ant.LOSS_TYPE AND
                                            C.APPLICATION_ID = D.APPLICATION_ID
                                        WHERE ant.CLAIM_REFERENCE_NO = @claimRefernceNo
                                        
                                        GROUP BY 
                                            ant.CLAIM_REFERENCE_NO,
                                            TO_CHAR(i.EFFECTIVE_DATE, 'dd/Mon/yyyy'),
                                            TO_CHAR(ant.REPORTING_DATE, 'dd/Mon/yyyy'),
                                            CASE 
                                                WHEN ant.REPORTING_DATE >= ant.EVENT_DATE THEN
                                                    FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE) / 12) || ' years, ' ||
                                                    MOD(FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE)), 12) || ' months, ' ||
                                                    TRUNC(ant.REPORTING_DATE - ADD_MONTHS(ant.EVENT_DATE, FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE)))) || ' days'
                                                ELSE '0 years, 0 months, 0 days'
                                            END,
                                            CASE 
                                                WHEN ant.EVENT_DATE >= i.EFFECTIVE_DATE THEN
                                                    FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE) / 12) || ' years, ' ||
                                                    MOD(FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE)), 12) || ' months, ' ||
                                                    TRUNC(ant.EVENT_DATE - ADD_MONTHS(i.EFFECTIVE_DATE, FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE)))) || ' days'
                                                ELSE '0 years, 0 months, 0 days'
                                            END,
                                            TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy'),
                                              to_char(trunc(TCC.DECISION_DATE), 'dd/Mon/yyyy'),
                                            ben.BENEFIT_DESC,
                                            CASE 
                                                WHEN ant.LOSS_NATURE = 'L' THEN 'Life'
                                                WHEN ant.LOSS_NATURE = 'A' THEN 'Accident'
                                                WHEN ant.LOSS_NATURE = 'N' THEN 'Natural'
                                                ELSE ant.LOSS_NATURE
                                            END,
                                            NVL(t.city_name, '-'),
                                            GIC.DESCRIPTION,
                                            ant.REPORTING_DATE,
                                            TCC.DECISION_DATE,
                                            ant.EVENT_DATE,
                                            i.EFFECTIVE_DATE,
                                            ant.ORG_ID,
                                            ant.BRANCH_ID,
                                            ant.SUB_PRODUCT_CODE,
                                            ant.APPLICATION_ID,
                                            ant.CLAIM_NO,
                                            ant.CLAIM_YEAR";

        // Intervals are split into years, months and remaining inclusive days. With reporting on
        // 20 Mar 2024 and the event on 5 Jan 2024, MONTHS_BETWEEN gives 2 and a fraction, floored
        // to 2. That makes 0 years and 2 months, and 20 Mar minus 5 Mar plus 1 gives 16 days: "0
        // years, 2 months, 16 days". If the later date precedes the earlier one, the text is all
        // zeros. The event-to-enrolment interval follows the same steps.
        query7 = query7.Replace("@claimRefernceNo", "'" + claimRefernceNo + "'");
        // Completion_Document_Days counts from the reporting date to the latest document receipt.
        // A receipt at 25 Mar 14:00 against reporting at 20 Mar gives 5.58, and ROUND(6.58) shows
        // "7 Days". Days_Difference_Claim_Processing truncates the receipt date: a decision at 2
        // Apr 09:00 gives 8.375, truncated to 8, plus 1, so "9 Days". A negative difference shows
        // "0 Days".
        DataTable dt7 = DB.ExecuteQuery(query7);


        // CLAIM_AMOUNT comes from a correlated subquery over all benefits of the claim, so the
        // grouping and the many outer joins cannot multiply it. The row count depends on the GROUP
        // BY: distinct benefits, decision dates, places or causes each produce their own row.
        DataSet dataSet7 = ReportHelper.GetDataSet(dt7, "Member_Claim_Information");
        // The place of event is looked up from the intimation's event state and city, not from the
        // client address joined above.
        DataSources.Add(dataSet7);

        //data source for Breakup of Claim Amount
        string query8 = @"SELECT 

                                                        ben.BENEFIT_DESC AS Benefit_Desc,
                                                        ci.CLAIM_AMOUNT,
		                                            CASE 
		                                                WHEN ass.RETENTION_CLAIM_AMOUNT IS NOT NULL THEN ass.RETENTION_CLAIM_AMOUNT 
		                                                ELSE ci.RETENTION_CLAIM_AMOUNT 
		                                                END AS retention_amount,
		                                            CASE 
		                                                WHEN ass.QUOTA_SHARE_AMOUNT IS NOT NULL THEN ass.QUOTA_SHARE_AMOUNT 
		                                                ELSE ci.QUOTA_SHARE_AMOUNT 
		                                                END AS Queta_share_amount    
    
                                                from TK_CLAIM_INTIMATION_T ant

                                            LEFT OUTER JOIN TK_DOC_HEADER_T A ON
    
                                                            ant.ORG_ID = A.ORG_ID
		                                                AND ant.BRANCH_ID = A.BRANCH_ID
		                                                AND ant.sub_product_code = A.sub_product_code
		                                                AND ant.policy_no = A.MASTER_REF_NO
		                                                AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
		                                                AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)
		                                                AND A.endorsement_no = (SELECT max(dh.endorsement_no) FROM TK_DOC_HEADER_T dh WHERE dh.MASTER_REF_NO = A.master_ref_no)
		    
                                            LEFT OUTER JOIN  TK_CLAIM_BENEFITS_T ci ON

		                                                    ant.ORG_ID = ci.ORG_ID 
		                                                AND ant.BRANCH_ID = ci.BRANCH_ID 
		                                                AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE 
		                                                AND ant.APPLICATION_ID = ci.APPLICATION_ID
		                                                AND ant.CLAIM_NO = ci.CLAIM_NO
		                                                AND ant.CLAIM_YEAR = ci.CLAIM_YEAR
           
                                            LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON

		                                                    ass.ORG_ID = ant.ORG_ID
		                                                AND ass.BRANCH_ID = ant.BRANCH_ID
		                                                AND ass.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE
		                                                AND ass.APPLICATION_ID = ant.APPLICATION_ID
		                                                AND ass.CLAIM_NO = ant.CLAIM_NO
		                                                AND ass.CLAIM_YEAR = ant.CLAIM_YEAR
		                                                AND ass.BENEFIT_CODE = ci.BENEFIT_CODE		    		    
	    		    
                                            LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben ON

		                                                    ci.ORG_ID = ben.ORG_ID
		                                                AND ci.BENEFIT_CODE = ben.BENEFIT_CODE
		                                                AND ci.APPLICATION_ID = ben.APPLICATION_ID

                                                 where ant.CLAIM_REFERENCE_NO = @claimRefernceNo";

        // The breakup query gives one row per claimed benefit, with the claimed amount and the
        // retention and quota-share amounts. Each of those takes the assessment value when an
        // assessment row exists, otherwise the value stored on the benefit. The header join also
        // requires the highest endorsement number among all headers sharing the policy's master
        // reference.
        query8 = query8.Replace("@claimRefernceNo", "'" + claimRefernceNo + "'");
        // Several assessment rows for the same benefit would each produce their own row here, as
        // there is no grouping or DISTINCT.
        DataTable dt8 = DB.ExecuteQuery(query8);


        // The benefit description comes from the benefit setup, matched on organisation, benefit
        // code and application.
        DataSet dataSet8 = ReportHelper.GetDataSet(dt8, "Breakup_Claim_Amount");
        DataSources.Add(dataSet8);


        // data soruce for Memeber Claim History
        string query9 = @" SELECT  DISTINCT 

	                                                            ant.CLAIM_REFERENCE_NO AS System_Claim,
		                                                        to_char(ant.REPORTING_DATE, 'dd/Mon/yyyy') AS Claim_Intimation_Date,
		                                                        to_char(ant.EVENT_DATE, 'dd/Mon/yyyy') AS Date_of_Event,
                                                                CASE
											                        WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 'Approved'
                                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'P' THEN 'Pending'
                                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN 'Cancelled'
                                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'CD' THEN 'Commite Decision'
                                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN 'Declind'
                                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'RI' THEN 'Investigate'
                                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'RO' THEN 'Reopen'
											                        ELSE ' '
										                        END AS claim_Status,
		                                                        ben.BENEFIT_DESC AS Benefit_Desc,
		                                                        TO_CHAR(A.GDH_COMM_DATE, 'dd-Mon-yyyy') || ' TO ' || TO_CHAR(A.GDH_EXPIRY_DATE, 'dd-Mon-yyyy') AS Policy_Period,
		                                                        COALESCE(ass.ASSESSMENT_AMOUNT, ci.CLAIM_AMOUNT) AS App_Amount

                                                            from TK_CLAIM_INTIMATION_T ant

                                                        LEFT OUTER JOIN TK_DOC_HEADER_T A ON
    
                                                                        ant.ORG_ID = A.ORG_ID
		                                                            AND ant.BRANCH_ID = A.BRANCH_ID
		                                                            AND ant.sub_product_code = A.sub_product_code
		                                                            AND ant.policy_no = A.MASTER_REF_NO
		                                                            AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
		                                                            AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)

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

                                                 where ant.CLAIM_REFERENCE_NO = @claimRefernceNo";

        // The member-history query lists this claim's benefits with readable statuses. A, P, C,
        // CD, D, RI and RO get labels, and any other code shows a single space. App_Amount is the
        // assessed amount when present, else the claimed amount. The policy period text comes from
        // the header covering the event date. DISTINCT removes repeats caused by the joins.
        query9 = query9.Replace("@claimRefernceNo", "'" + claimRefernceNo + "'");
        // Although labelled history, the filter is the single claim reference, so only this
        // claim's benefits appear.
        DataTable dt9 = DB.ExecuteQuery(query9);


        DataSet dataSet9 = ReportHelper.GetDataSet(dt9, "Claim_History_Covered_Member");
        DataSources.Add(dataSet9);

        // data source for Requirement letterDocs
        string queryRequirementDocs = @"SELECT 
                                                        ROW_NUMBER() OVER (ORDER BY C.STATUS) AS Row_Num,
                                                        REGEXP_REPLACE(D.REQUIRED_DOCUMENT,'amp;','') Requirements,
                                                        C.STATUS as status
                                                    FROM TK_CLAIM_INTIMATION_T cit
                                                    LEFT OUTER JOIN TK_CLAIM_REQ_DOCUMENTS_T C 
                                                        ON cit.ORG_ID = C.ORG_ID 
                                                        AND cit.BRANCH_ID = C.BRANCH_ID 
                                                        AND cit.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE 
                                                        AND cit.APPLICATION_ID = C.APPLICATION_ID 
                                                        AND cit.CLAIM_NO = C.CLAIM_NO
                                                        AND cit.CLAIM_YEAR = C.CLAIM_YEAR
                                                    LEFT OUTER JOIN LT_DOCUMENT_REQUIREMENT_MAP_T D 
                                                        ON C.ORG_ID = D.ORG_ID 
                                                        AND C.ATTACHMENT_CODE = D.DOC_REQUIREMENT_CODE 
                                                        AND D.LOSS_TYPE_CODE = cit.LOSS_TYPE
                                                        AND C.APPLICATION_ID = D.APPLICATION_ID
                                                    WHERE cit.CLAIM_REFERENCE_NO = @claimRefernceNo
                                                        AND D.REQUIRED_DOCUMENT IS NOT NULL
                                                    ORDER BY Row_Num";

        // Lists the documents required for this claim's loss type. REGEXP_REPLACE strips the text
        // amp; so a stored &amp; shows as &. Rows are numbered by document status and returned in
        // that order; documents with the same status have no fixed order among themselves.
        // Requirements without a mapped description are dropped by the IS NOT NULL filter, so a
        // claim with no mapped documents yields an empty list.
        queryRequirementDocs = queryRequirementDocs.Replace("@claimRefernceNo", "'" + claimRefernceNo + "'");
        // The requirement-code mapping also has to match the claim's application id, so a mapping
        // entered for another application is not listed.
        DataTable dtRequirementDocs = DB.ExecuteQuery(queryRequirementDocs);


        DataSet dataSetRequirementDocs = ReportHelper.GetDataSet(dtRequirementDocs, "RequirementletterDocs");
        DataSources.Add(dataSetRequirementDocs);

        // data source for TTD part data
        string query10 = @"SELECT DISTINCT 
                                        ant.Claim_Reference_No,
                                        TO_CHAR(ant.ADMISSION_DATE, 'dd/Mon/yyyy') AS ADMISSION_DATE,
                                        TO_CHAR(ant.DISCHARGE_DATE, 'dd/Mon/yyyy') AS DISCHARGE_DATE,
                                        CASE 
                                            WHEN ant.TOTAL_DAYS IS NULL THEN TRUNC(ant.DISCHARGE_DATE) - TRUNC(ant.ADMISSION_DATE) + 1
                                            ELSE ant.TOTAL_DAYS
                                        END AS TTD_Days,
                                        ci.claim_amount AS claim_amount_ttd,
                                        GDB.MONTHLY_MAX_AMOUNT AS TTD
    
                                    FROM TK_CLAIM_INTIMATION_T  ant

                                    LEFT OUTER JOIN TK_DOC_HEADER_T A ON

                                            ant.ORG_ID = A.ORG_ID
                                        AND ant.BRANCH_ID = A.BRANCH_ID
                                        AND ant.sub_product_code = A.sub_product_code
                                        AND ant.policy_no = A.MASTER_REF_NO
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
    
                                    LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci ON

                                        ant.ORG_ID = ci.ORG_ID 
                                        AND ant.BRANCH_ID = ci.BRANCH_ID 
                                        AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE 
                                        AND ant.APPLICATION_ID = ci.APPLICATION_ID
                                        AND ant.CLAIM_NO = ci.CLAIM_NO
                                        AND ant.CLAIM_YEAR = ci.CLAIM_YEAR
    
                                     LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON

                                            ass.ORG_ID = ant.ORG_ID
                                        AND ass.BRANCH_ID = ant.BRANCH_ID
                                        AND ass.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE
                                        AND ass.APPLICATION_ID = ant.APPLICATION_ID
                                        AND ass.CLAIM_NO = ant.CLAIM_NO
                                        AND ass.CLAIM_YEAR = ant.CLAIM_YEAR
                                        AND ass.BENEFIT_CODE = ci.BENEFIT_CODE

                                    LEFT OUTER  JOIN   GLAS_DOC_BENEFIT_T GDB ON
                                        a.ORG_ID = GDB.ORG_ID
                                        AND a.BRANCH_ID = GDB.BRANCH_ID
                                        AND a.PRODUCT_CODE = GDB.product_code
                                        AND a.sub_product_code = GDB.sub_product_code
                                        AND a.takaful_type = GDB.takaful_type
                                        AND a.document_type = GDB.document_type
                                        AND a.record_type = GDB.record_type
                                        AND a.document_no = GDB.document_no
                                        AND a.document_year = GDB.document_year
                                        AND a.issue_count = GDB.issue_count
                                        AND a.endorsement_no = GDB.endorsement_no
                                        AND a.application_id = GDB.application_id
                                        AND ci.BENEFIT_CODE = GDB.BENEFIT_CODE

                                 WHERE ant.CLAIM_REFERENCE_NO = @claimRefernceNo";

        // The TTD query gives the hospital stay and limits for this claim. TTD_Days uses the
        // stored TOTAL_DAYS when present, otherwise the inclusive days from admission to
        // discharge. Admitted 1 Mar and discharged 10 Mar gives 10 - 1 + 1 = 10. TTD is the
        // benefit's MONTHLY_MAX_AMOUNT on the covering header, matched through the claimed benefit
        // code. DISTINCT collapses rows repeated by the joins.
        query10 = query10.Replace("@claimRefernceNo", "'" + claimRefernceNo + "'");
        // The result holds one row per claimed benefit; a claim with several benefits shows each
        // with its own claim amount and monthly maximum.
        DataTable dt10 = DB.ExecuteQuery(query10);


        // The section is named ttdPartdata.
        DataSet datasetttd = ReportHelper.GetDataSet(dt10, "ttdPartdata");
        DataSources.Add(datasetttd);

        // Org details Dataset
        string query11 = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = @org_id";
        // org_id is quote-doubled only here, because this is the one query it is spliced into.
        query11 = query11.Replace("@org_id", "'" + org_id.Replace("'", "''") + "'");
        // The organisation query returns the logo, name, second address line and contact details
        // for the posted organisation id.
        DataTable logodt = DB.ExecuteQuery(query11);
        // SetImagePath receives the organisation table before it is wrapped, so anything it sets
        // on the table is seen by both the OrgDataSet section and the ImagePath parameter read
        // below.
        ReportsService.SetImagePath(logodt);
        DataSources.Add(ReportHelper.GetDataSet(logodt, "OrgDataSet"));
        // ImagePath is the only parameter passed to the report.
        List<ReportParameter> customReprotParameters = new List<ReportParameter>();
        // This reads an ImageData column from the first row, which the SELECT above does not
        // return itself. The line only succeeds when that column exists after SetImagePath. An
        // unknown org id leaves no first row, and the indexer then throws into the catch block.
        customReprotParameters.Add(new ReportParameter("ImagePath", logodt.Rows[0]["ImageData"].ToString()));

        // The relative path resolves against the current page's folder, so
        // ../ClaimProcessingSheetTTD/ leads back to the folder of this page and its .rdlc.
        reportQueryModel.ReportPath = Server.MapPath("../ClaimProcessingSheetTTD/ClaimProcessingSheetTTD.rdlc");
        reportQueryModel.DataSources = DataSources;
        // The collected parameters are converted to an array for the model.
        reportQueryModel.ReportParameters = customReprotParameters.ToArray();
        // Binding happens only after every section has been added. An exception here, or in any
        // query above, is reported by the catch block instead of the report.
        ReportHelper.PrepareReport(reportQueryModel, ReportViewer1, null);
      }
      catch (Exception ex)
      {
        // The full exception goes to the log first, so the details survive even though the page
        // only shows the message.
        LogHelper.WriteError(ex);
        // The exception message is written directly into the response, so the user sees this text
        // where the report would have appeared.
        Response.Write("Error.. Unable to Open Report, Please Refer logs" + ex.Message);
      }
    }
  }
}
