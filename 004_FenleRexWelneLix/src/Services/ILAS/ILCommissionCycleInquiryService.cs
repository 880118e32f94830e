/*
 * Builds SQL text for the commission cycle inquiry and returns the raw result tables. GetLookUp
 * lists document issues that have commission cycles. GetCommissionCycle then returns the cycle
 * lines of one chosen master reference and issue count.
 */
using System.Data;
using System.Text;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class ILCommissionCycleInquiryService
    {
        /// <summary>
        /// The MASTER_REF_NO and ISSUE_COUNT columns returned here are the same values that
        /// GetCommissionCycle filters on through RefNo and IssueCount.
        /// </summary>
        public DataTable GetLookUp(BaseDTO model)
        {
            // DISTINCT collapses the many cycle rows of one document issue into a single
            // reference, year and issue count.
            StringBuilder sql = new StringBuilder("select DISTINCT B.MASTER_REF_NO, B.DOCUMENT_YEAR, B.ISSUE_COUNT from IL_DOC_COMMISSION_CYCLE_T A ");
            sql.Append("left join IL_DOC_HEADER_T B on A.DOC_REFERENCE_NO=B.DOC_REFERENCE_NO AND A.ISSUE_COUNT=B.ISSUE_COUNT AND A.RECORD_TYPE=B.RECORD_TYPE ");
            sql.Append(" AND A.RECORD_TYPE='O' AND A.ORG_ID=" + model.OrgId.ToString());
            return DB.ExecuteQuery(sql.ToString());
        }
        public DataTable GetCommissionCycle(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("select ");
            sql.Append("DOCUMENT_NO,a.DOCUMENT_TYPE,d.DESCRIPTION,a.AGENT_CODE,AGENCY_TYPE,f.DESCRIPTION,b.AGENT_NAME");
            // NVL comes from DBSyntax, so a null commission amount is returned as 0 in whatever
            // dialect it names.
            sql.Append(",a.SHARES,a.ENDORSEMENT_NO,a.SERIAL_NO,a.COMMISSION_CYCLE_ID,a.COMMISSION_RATE," + DBSyntax.NVL + "(a.COMMISSION_AMOUNT,0) COMMISSION_AMOUNT, ");
            // This CASE has no ELSE, so any activity code other than S or A comes back null.
            sql.Append(" GROSS_CONTRIBUTION,case  a.ACTIVITY_TYPE WHEN 'S' THEN 'Business Share Change' when 'A' then 'Agency / Share change' END ACTIVITY_TYPE ");
            sql.Append(",a.DOC_REFERENCE_NO,a.COMM_PERCENT_SHARE,TO_CHAR(ACTIVITY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ACTIVITY_DATE,COMM_PERCENT_SHARE");
            sql.Append(", TO_CHAR(POSTED_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') POSTED_DATE,POSTED_BY,INSTALLMENT_NO, a.CYCLE_LEVEL,a.CYCLE_NATURE ");
            // Unlike ACTIVITY_TYPE, any other nature code, including null, maps to 'N/A'.
            sql.Append(",case when a.CYCLE_NATURE = 'B' then 'Basic' when a.CYCLE_NATURE ='O' then 'Overriding' else 'N/A' end as COMMISSION_NATURE_NAME ");
            sql.Append(",case when a.AGENCY_TYPE = 'P' then 'Primary' when a.AGENCY_TYPE ='O' then 'Overriding' else 'N/A' end as AGENCY_TYPE_DESC");
            sql.Append(",alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC,ACMT.MODEL_NAME,ADCT.CHANNEL_NAME,GSPST.DESCRIPTION AS PROD_DESC,nvl(a.COMM_SETTLED,0) COMM_SETTLED,nvl(a.TRANSFERRED_COMM_AMOUNT,0) TRANSFERRED_COMM_AMOUNT ");
            sql.Append(" from IL_DOC_COMMISSION_CYCLE_T a ");
            sql.Append(" inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID) ");
            sql.Append(" INNER JOIN DOCUMENT_TYPE_SETUP_T d on (a.DOCUMENT_TYPE=d.DOCUMENT_TYPE and a.ORG_ID=d.ORG_ID) ");
            // Rows c and f turn the agency type code into its description from the 'AGENCY TYPE'
            // parameter setup of this application. Because these are inner joins, a cycle row
            // whose code has no parameter detail is dropped.
            sql.Append("  inner join GEN_PARAM_SETUPHD_T c on (c.ORG_ID=a.ORG_ID  AND C.SETUP_NAME='AGENCY TYPE' and c.APPLICATION_ID=" + model.AppId.ToString() + ") ");
            sql.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T f ON (f.Org_id = c.Org_id AND f.APPLICATION_ID = c.APPLICATION_ID and f.SETUP_ID=c.SETUP_ID AND f.ABBREVIATION = a.AGENCY_TYPE ) ");
            // This is an outer join, so rows without an allocation type stay in the result with a
            // null ALLOCATION_TYPE_DESC.
            sql.Append(" left outer join IL_ALLOC_TYPE_SETUP_T alloc_type ON (a.ORG_ID = alloc_type.ORG_ID and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE) ");
            // These inner joins drop any cycle row that has no matching channel, channel model or
            // sub-product setup.
            sql.Append(" INNER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON a.ORG_ID=ADCT.ORG_ID AND a.CHANNEL_ID=ADCT.CHANNEL_ID");
            sql.Append(" INNER JOIN AM_CHANNEL_MODEL_T  ACMT ON a.ORG_ID= ACMT.ORG_ID AND a.CHANNEL_ID=ACMT.CHANNEL_ID AND a.CHANNEL_MODEL_ID=ACMT.MODEL_ID");
            sql.Append(" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T GSPST ON a.ORG_ID=GSPST.ORG_ID AND a.MAIN_PRODUCT_CODE=GSPST.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE=GSPST.SUB_PRODUCT_CODE");
            sql.Append(" where a.ORG_ID='" + model.OrgId.ToString() + "' and a.record_type='O' ");
            // EXISTS only filters the rows, so several matching header rows never duplicate a
            // cycle line.
            sql.Append(" and exists ( select 'x' from il_doc_header_t dh  where a.DOC_REFERENCE_NO = dh.DOC_REFERENCE_NO and a.issue_count = dh.issue_count ");
            // A null RefNo becomes an empty string. Doubling quotes turns O'NEIL into O''NEIL,
            // which keeps the value a single literal.
            sql.Append(" AND dh.master_ref_no='" + (model.RefNo ?? string.Empty).Replace("'", "''") + "' and dh.ISSUE_COUNT='" + model.IssueCount.ToString() + "') ");
            sql.Append(" ORDER BY a.ENDORSEMENT_NO , a.AGENCY_TYPE, a.AGENT_CODE ");

            DataTable ds = DB.ExecuteQuery(sql.ToString());
            return ds;
        }
    }
}
