/*
 * Builds the policy activation report. PrepareReport reads the filter values from the query
 * string, or from the posted form if the query string is empty. It splices them into one large SQL
 * statement, runs that through DB.ExecuteQuery, and binds the table and seven echo parameters to
 * ReportViewer1 through ReportHelper. Each user value passes through EscapeSql before it is placed
 * between single quotes. The report is built only on the first load, and any exception during the
 * build is logged and written to the response instead of propagating.
 */
using System;
using System.Web.UI;
using Microsoft.Reporting.WebForms;
using System.Collections.Generic;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.DordaTia.Utils;
using System.Web.UI.HtmlControls;
using FenleRex.WelneLix;

namespace FenleRex.WelneLix.Reports.PolicyActivationReport
{
    public partial class PolicyActivationReport : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ReportViewer ReportViewer1;
        /// <summary>
        /// Postbacks raised by the page skip the rebuild, so they do not rerun the query.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for example
        /// ab'c becomes ab''c. A null stays null, and concatenating that null into the query yields
        /// empty quotes.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> RDSList = new List<ReportDataSource>();
                List<ReportParameter> reportParameters = new List<ReportParameter>();
                // The filters keep these empty values when the request has neither query-string
                // nor form fields. An empty CHANNEL_ID or AGENT_ID is not "0" and an empty
                // GDH_REF_DOC_NO is not "All", so each optional filter is then appended with an
                // empty value.
                String orgId = String.Empty, CHANNEL_ID = String.Empty, AGENT_ID = String.Empty, GDH_REF_DOC_NO = String.Empty;
                String DateFrom = String.Empty, DateTo = String.Empty;
                string AGENT_NAME = string.Empty, CHANNEL_NAME = string.Empty;

                // The query string wins: if it has any key at all, the form is ignored. A missing
                // key comes back null, which also differs from "0" and "All", so that condition is
                // added and compares against empty quotes.
                if (Request.QueryString.Count != 0)
                {
                    orgId = Request.QueryString["OrgId"];
                    CHANNEL_ID = Request.QueryString["CHANNEL_ID"];
                    AGENT_NAME = Request.QueryString["AGENT_NAME"];
                    CHANNEL_NAME = Request.QueryString["CHANNEL_NAME"];
                    AGENT_ID = Request.QueryString["AGENT_ID"];
                    GDH_REF_DOC_NO = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    DateFrom = Request.QueryString["DateFrom"];
                    DateTo = Request.QueryString["DateTo"];
                }
                else if (Request.Form.Count != 0)
                {
                    orgId = Request.Form["OrgId"];
                    CHANNEL_ID = Request.Form["CHANNEL_ID"];
                    AGENT_ID = Request.Form["AGENT_ID"];
                    GDH_REF_DOC_NO = Request.Form["GDH_DOC_REFERENCE_NO"];
                    // ToString on a missing DateFrom or DateTo field throws, and the catch below
                    // then shows the error instead of a report.
                    DateFrom = Request.Form["DateFrom"].ToString();
                    DateTo = Request.Form["DateTo"].ToString();
                    AGENT_NAME = Request.Form["AGENT_NAME"];
                    CHANNEL_NAME = Request.Form["CHANNEL_NAME"];
                }

                // Endorsement_TABLE keeps, for each policy document, the highest endorsement
                // number among rows whose record type is 'O' at endorsement 0 and 'P' otherwise.
                // Joining on hd.ENDORSEMENT_NO = End_No, together with HD.ENDORSEMENT_NO = 0,
                // passes only policies whose latest endorsement is 0. CLAIM_INTIMATION sums
                // approved ('A') assessments; because it is inner-joined, policies with no claim
                // intimation are dropped. DOC_INSTALLMENT gives the latest due date and is joined
                // only to unposted rows. DOC_INSURED counts insured items, and its outer join
                // counts 1 for a header with none.
                string Query = @"
WITH Endorsement_TABLE AS (
                                            SELECT  b.ORG_ID,b.BRANCH_ID,b.SUB_PRODUCT_CODE, b.TAKAFUL_TYPE, b.DOCUMENT_TYPE,b.DOCUMENT_NO, max(b.RECORD_TYPE) AS RECORD_TYPE, b.DOCUMENT_YEAR,b.ISSUE_COUNT, b.APPLICATION_ID,                                  
                                            max(B.ENDORSEMENT_NO) AS End_No
                                            FROM 
                                            TK_DOC_HEADER_T b
                                       where b.ORG_ID=5 AND B.DOCUMENT_TYPE ='P'  AND B.RECORD_TYPE = CASE WHEN B.ENDORSEMENT_NO =0 THEN 'O' ELSE 'P' END 
                                          GROUP BY  b.ORG_ID,b.BRANCH_ID,b.SUB_PRODUCT_CODE, b.TAKAFUL_TYPE, b.DOCUMENT_TYPE,b.DOCUMENT_NO, b.DOCUMENT_YEAR,b.ISSUE_COUNT, b.APPLICATION_ID
                                           
                                           )

,
 CLAIM_INTIMATION AS(
SELECT C_INT.ORG_ID,C_INT.BRANCH_ID,C_INT.SUB_PRODUCT_CODE,C_INT.APPLICATION_ID,C_INT.POLICY_HOLDER,C_INT.ENDORSEMENT_NO,C_INT.POLICY_NO,
SUM(C_ASS.ASSESSMENT_AMOUNT)AS ASSESSMENT_AMOUNT FROM TK_CLAIM_INTIMATION_T C_INT 
LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T C_ASS ON(C_INT.ORG_ID=C_ASS.ORG_ID AND C_INT.BRANCH_ID=C_ASS.BRANCH_ID AND C_INT.SUB_PRODUCT_CODE=C_ASS.SUB_PRODUCT_CODE AND
C_INT.APPLICATION_ID=C_ASS.APPLICATION_ID AND C_INT.CLAIM_NO=C_ASS.CLAIM_NO AND C_ASS.ASSESSMENT_STATUS IN ('A')) 
WHERE C_INT.ORG_ID=5 AND C_INT.BRANCH_ID=14 AND C_INT.SUB_PRODUCT_CODE=1 AND C_INT.APPLICATION_ID=11 
GROUP BY(C_INT.ORG_ID,C_INT.BRANCH_ID,C_INT.SUB_PRODUCT_CODE,C_INT.APPLICATION_ID,C_INT.POLICY_HOLDER,C_INT.ENDORSEMENT_NO,C_INT.POLICY_NO)),

DOC_INSTALLMENT AS (SELECT TO_CHAR(MAX(DUE_DATE), '" + DateFormats.DD_MON_YYYY_DASH + @"')DUE_DATE,ORG_ID,BRANCH_ID,SUB_PRODUCT_CODE,DOCUMENT_TYPE,TAKAFUL_TYPE,
RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,DOCUMENT_NO,POSTING_TAG FROM  GLAS_DOC_INSTALLMENTS_T  WHERE ORG_ID=5
AND BRANCH_ID=14 AND APPLICATION_ID=11 AND SUB_PRODUCT_CODE=1  GROUP BY(ORG_ID,BRANCH_ID,SUB_PRODUCT_CODE,DOCUMENT_TYPE,TAKAFUL_TYPE,RECORD_TYPE,
DOCUMENT_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,DOCUMENT_NO,POSTING_TAG)),

DOC_INSURED AS (SELECT count(*)totalLives,A.ORG_ID,A.BRANCH_ID,A.APPLICATION_ID,A.SUB_PRODUCT_CODE,A.ENDORSEMENT_NO,A.ISSUE_COUNT,A.PPS_PARTY_CODE,A.master_ref_no 
FROM TK_DOC_HEADER_T a left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code AND
a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type 
and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
GROUP BY(A.ORG_ID,A.BRANCH_ID,A.APPLICATION_ID,A.SUB_PRODUCT_CODE,A.ENDORSEMENT_NO,A.ISSUE_COUNT,A.PPS_PARTY_CODE,A.master_ref_no))

SELECT
SUM (BR.SUM_INSURED)ReqTakSum,
SUM (BR.APPROVED_SA)AppTakSum,
BR.ENDORSEMENT_NO,
TO_CHAR(HD.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') PolAppDate,
com.COMM_PERCENT_SHARE,
--BRS.SUM_INSURED,
--BRS.APPROVED_SA,
--NO OF LIVES,
--HD.GDH_DOC_REFERENCE_NO PolicyNo,
hd.pps_party_code,
hd.master_ref_no PolicyNo,
c_intm.assessment_amount,
INST.DUE_DATE Renewal,
INS.totalLives Live,
hd.ENDORSEMENT_NO ,
hd.ISSUE_COUNT ,
CASE hd.PAYMENT_MODE  
WHEN 'M' THEN 'MONTHLY'  
WHEN 'Q' THEN 'QUATERLY'  
WHEN 'H' THEN 'HALF_YEARLY'  
ELSE 'ANUALLY' END AS PaymentMode,
CLT.CLIENT_DESC Participant,
TO_CHAR(HD.GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') PolStartDate,
TO_CHAR(HD.GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') PolEndDate,

nvl(CLT.VAT_REG_NO,'-') ntnNo,
AGT.AGENT_NAME AgentName, 
AGT.AGENT_ID AgentCode,
nvl(HD.BASIC_CONTRIBUTION,0) currentt,
nvl(HD.GDH_GROSS_PREMIUM,0) Annualized,
HD.NET_CONTRIBUTION,
c_intm.assessment_amount ClaimsAmount,
ROUND (c_intm.assessment_amount/nvl(HD.GDH_GROSS_PREMIUM,0) * 100,2) AS GrossLoss,
ROUND (c_intm.assessment_amount/nvl(HD.NET_CONTRIBUTION,0) * 100,2) AS NetLoss
--SELECT *
from tk_doc_header_t hd

INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = hd.ORG_ID AND ET.BRANCH_ID = hd.BRANCH_ID
AND ET.SUB_PRODUCT_CODE = hd.SUB_PRODUCT_CODE AND ET.TAKAFUL_TYPE = hd.TAKAFUL_TYPE AND ET.DOCUMENT_TYPE = hd.DOCUMENT_TYPE AND ET.RECORD_TYPE = hd.RECORD_TYPE
AND ET.DOCUMENT_YEAR = hd.DOCUMENT_YEAR AND ET.ISSUE_COUNT = hd.ISSUE_COUNT  AND ET.APPLICATION_ID = hd.APPLICATION_ID
AND ET.DOCUMENT_NO = hd.DOCUMENT_NO AND hd.ENDORSEMENT_NO = ET.End_No  )

join claim_intimation c_intm on ( C_INTM.ORG_ID = HD.org_id AND C_INTM.BRANCH_ID = HD.BRANCH_ID AND C_INTM.SUB_PRODUCT_CODE = HD.SUB_PRODUCT_CODE
AND C_INTM.APPLICATION_ID =HD.APPLICATION_ID AND C_INTM.POLICY_NO =hd.master_ref_no AND C_INTM.ENDORSEMENT_NO =HD.endorsement_no AND  C_INTM.POLICY_HOLDER =HD.pps_party_code)

LEFT JOIN DOC_INSTALLMENT INST 
ON  INST.ORG_ID=HD.ORG_ID and INST.BRANCH_ID=HD.BRANCH_ID  and INST.SUB_PRODUCT_CODE=HD.SUB_PRODUCT_CODE and INST.TAKAFUL_TYPE=HD.TAKAFUL_TYPE 
 and INST.DOCUMENT_TYPE=HD.DOCUMENT_TYPE and INST.RECORD_TYPE=HD.RECORD_TYPE and INST.DOCUMENT_YEAR=HD.DOCUMENT_YEAR and INST.ISSUE_COUNT=HD.ISSUE_COUNT 
 and INST.ENDORSEMENT_NO=HD.ENDORSEMENT_NO and INST.APPLICATION_ID=HD.APPLICATION_ID and INST.DOCUMENT_NO=HD.DOCUMENT_NO AND nvl(INST.POSTING_TAG, 'N') <> 'Y'

LEFT JOIN DOC_INSURED INS ON (INS.ORG_ID=HD.ORG_ID AND INS.BRANCH_ID=HD.BRANCH_ID AND INS.SUB_PRODUCT_CODE=HD.SUB_PRODUCT_CODE AND INS.ENDORSEMENT_NO=HD.ENDORSEMENT_NO 
AND INS.APPLICATION_ID=HD.APPLICATION_ID AND INS.PPS_PARTY_CODE=HD.PPS_PARTY_CODE AND INS.master_ref_no=HD.MASTER_REF_NO)

LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T BR ON (hd.ORG_ID = BR.ORG_ID and hd.BRANCH_ID = BR.BRANCH_ID and hd.product_code = BR.product_code AND
hd.sub_product_code = BR.sub_product_code and hd.takaful_type = BR.takaful_type and hd.document_type = BR.document_type and hd.record_type = BR.record_type 
and hd.document_no = BR.document_no and hd.document_year = BR.document_year and hd.issue_count = BR.issue_count and BR.endorsement_no=hd.endorsement_no and hd.application_id = BR.application_id)

LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T BRS ON (hd.ORG_ID = BRS.ORG_ID and hd.BRANCH_ID = BRS.BRANCH_ID and hd.product_code = BRS.product_code AND
hd.sub_product_code = BRS.sub_product_code and hd.takaful_type = BRS.takaful_type and hd.document_type = BRS.document_type and hd.record_type = BRS.record_type 
and hd.document_no = BRS.document_no and hd.document_year = BRS.document_year and hd.issue_count = BRS.issue_count and BRS.endorsement_no=0 and hd.application_id = BRS.application_id)

LEFT outer join  GLAS_DOC_COMMISSION_CYCLE_T COM ON (hd.ORG_ID = COM.ORG_ID and hd.BRANCH_ID = COM.BRANCH_ID and hd.product_code = COM.product_code AND
hd.sub_product_code = COM.sub_product_code and hd.takaful_type = COM.takaful_type and hd.document_type = COM.document_type and hd.record_type = COM.record_type 
and hd.document_no = COM.document_no and hd.document_year = COM.document_year and hd.issue_count = COM.issue_count and hd.endorsement_no = COM.endorsement_no 
and hd.application_id = COM.application_id AND COM.AGENCY_TYPE ='P')

LEFT OUTER JOIN GLAS_CLIENT_SETUP_T CLT ON (HD.ORG_ID = CLT.ORG_ID AND HD.PPS_PARTY_CODE = CLT.CLIENT_CODE)

LEFT OUTER JOIN am_agent_t AGT ON AGT.ORG_ID = HD.ORG_ID AND  AGT.AGENT_ID = HD.PRODUCER_CODE
 WHERE  HD.ORG_ID='" + EscapeSql(orgId) + @"' and HD.GDH_DOC_REFERENCE_NO IS NOT NULL AND HD.DOCUMENT_TYPE = 'P'
AND HD.POSTING_TAG = 'Y' AND HD.ENDORSEMENT_NO = 0  AND  HD.GDH_ISSUE_DATE BETWEEN '" + EscapeSql(DateFrom) + @"' AND '" + EscapeSql(DateTo) + @"'";

                // These filters extend the WHERE clause, so they must be appended before the GROUP
                // BY text. "0" means any channel. Any other value keeps rows whose producer agent
                // has a matching AM_AGENT_CHANNEL_T row, and EXISTS does this without multiplying
                // rows.
                if (CHANNEL_ID != "0")
                {
                    Query += "and exists (select 1 from AM_AGENT_CHANNEL_T CHANN where CHANN.ORG_ID = AGT.ORG_ID and CHANN.AGENT_ID = AGT.AGENT_ID and CHANN.CHANNEL_ID='" + EscapeSql(CHANNEL_ID) + @"')";
                }
                // "0" means any agent. Otherwise a policy with no matching agent row has a null
                // AGT.AGENT_ID and is excluded.
                if (AGENT_ID != "0")
                {
                    Query += @" AND AGT.AGENT_ID ='" + EscapeSql(AGENT_ID) + "'";
                }
                // "All" keeps every reference number. Any other value limits the report to that
                // one policy reference.
                if (GDH_REF_DOC_NO != "All")
                {
                    Query += @" AND HD.GDH_DOC_REFERENCE_NO ='" + EscapeSql(GDH_REF_DOC_NO) + "' ";
                }
                // Only the two SUMs over BR aggregate, so every other selected column must appear
                // in this list; a new selected column must be added here too. PaymentMode turns
                // every code other than M, Q and H, null included, into 'ANUALLY'. GrossLoss is
                // claims over gross premium as a percentage to two places: an assessment of 2500
                // against a premium of 10000 gives 25.
                Query += @"Group by HD.POST_DATE,com.COMM_PERCENT_SHARE,hd.pps_party_code,hd.master_ref_no,c_intm.assessment_amount,INST.DUE_DATE,INS.totalLives,HD.BASIC_CONTRIBUTION,";
                Query += @"hd.ENDORSEMENT_NO ,hd.ISSUE_COUNT , hd.PAYMENT_MODE, CLT.CLIENT_DESC,HD.GDH_COMM_DATE,HD.GDH_EXPIRY_DATE,CLT.VAT_REG_NO,AGT.AGENT_NAME,AGT.AGENT_ID,";
                Query += @"HD.GDH_GROSS_PREMIUM,HD.NET_CONTRIBUTION,c_intm.assessment_amount,c_intm.assessment_amount,HD.GDH_GROSS_PREMIUM,c_intm.assessment_amount,HD.NET_CONTRIBUTION,BR.ENDORSEMENT_NO";

                var dt = DB.ExecuteQuery(Query);

                RDSList.Add(ReportHelper.GetDataSet(dt, "PolicyActivationReport"));

                RdlcReportModel DataObject = new RdlcReportModel();
                // The path goes up one level into PolicyActivationReports, which is not this
                // page's own PolicyActivationReport folder.
                DataObject.ReportPath = Server.MapPath("../PolicyActivationReports/PolicyActivationReportGL.rdlc");
                DataObject.DataSources = RDSList;

                // The parameters echo the raw inputs, not the escaped ones, and their names must
                // match those declared in the report definition.
                reportParameters.Add(new ReportParameter("DateFrom", DateFrom));
                reportParameters.Add(new ReportParameter("DateTo", DateTo));
                reportParameters.Add(new ReportParameter("GDH_DOC_REFERENCE_NO", GDH_REF_DOC_NO));
                reportParameters.Add(new ReportParameter("Channel", CHANNEL_ID));
                reportParameters.Add(new ReportParameter("Agent", AGENT_ID));
                reportParameters.Add(new ReportParameter("ChannelName", CHANNEL_NAME));
                reportParameters.Add(new ReportParameter("AgentName", AGENT_NAME));
                // This is always true here, since seven parameters were just added.
                if (reportParameters.Count > 0)
                    DataObject.ReportParameters = reportParameters.ToArray();
                // This call runs last, after the path, data sources and parameters are set, so
                // ReportHelper receives a complete model.
                ReportHelper.PrepareReport(DataObject, ReportViewer1, null);
            }
            catch (Exception e)
            {
                // The query and the report setup both sit inside this try, so a database or report
                // error is logged and sent to the response.
                LogHelper.WriteError(e);
                ReportHelper.WriteError(Response, e);
            }
        }
    }
}
