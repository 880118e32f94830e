/*
 * Runs read-only history queries for a life-insurance document and returns each result as a
 * DataTable from DB.ExecuteQuery. Most queries are built as SQL text, with caller values embedded
 * through SqlLiteral. The face-value and supervisor queries instead take their filter from the
 * model's parameter list and pass the same list for binding. Several methods first set RecordType,
 * EndorsementNo and IssueCount on the caller's model, so the object passed in is modified as a
 * side effect. The methods keep no state between calls and can be called in any order.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Models.DTO;
namespace FenleRex.WelneLix.Services.ILAS
{
    public class DocHistoryService
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Brien becomes O''Brien. It does not escape the % and _ wildcards used by LIKE.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Builds its select list from the renewal log and takes BASE_DOC_NO from the header
        /// through an outer join, so log rows with no matching header are still returned with that
        /// column empty. Both optional filters are added after "where 1=1", so each can start with
        /// AND whether or not the other is present.
        /// </summary>
        public DataTable GetDayEndProcessLogRenewal(RenewalInquiryDTO model)
        {

            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" b.PROCESS_DATE, b.PROCESS_STATUS, b.PROCESS_MESSAGE,a.BASE_DOC_NO,b.DOC_REFERENCE_KEY");
            sb.Append(" ,to_char(b.DAYEND_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') DAYEND_DATE ");
            sb.Append(" ,to_char(b.DUE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') DUE_DATE ");

            sb.Append(" ,to_char(b.TOPUP_EFF_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') TOPUP_EFF_DATE ");

            sb.Append(" from IL_AUTO_RENEWAL_LOG_T b LEFT OUTER JOIN IL_DOC_HEADER_T a ON b.ORG_ID = a.ORG_ID");
            sb.Append(" AND b.DOC_REFERENCE_KEY = a.DOC_REFERENCE_KEY where 1=1 ");

            if (!string.IsNullOrEmpty(model.AsAtDate))
            {
                // A row matches when either its process date or its day-end date falls on
                // AsAtDate, compared by day through trunc. AsAtDate is parsed with the DD_MM_YYYY
                // format, so text in another format makes to_date fail in the database.
                sb.Append(" and ((trunc(b.PROCESS_DATE) = to_date('").Append(SqlLiteral(model.AsAtDate)).Append("','").Append(DateFormats.DD_MM_YYYY).Append("'))");
                sb.Append(" or (trunc(b.DAYEND_DATE) = to_date('").Append(SqlLiteral(model.AsAtDate)).Append("','").Append(DateFormats.DD_MM_YYYY).Append("'))) ");
            }

            // A DocumentNo of "0" is treated the same as no filter. Any other value is matched as
            // a substring of PROCESS_MESSAGE, so "123" also matches a message containing "41234".
            if (!string.IsNullOrEmpty(model.DocumentNo) && model.DocumentNo != "0")
                sb.Append(" AND b.PROCESS_MESSAGE like '%").Append(SqlLiteral(model.DocumentNo)).Append("%' ");

            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Overwrites three header fields on the caller's model, although the query reads only
        /// ReferenceKey.
        /// </summary>
        public DataTable GetDayEndProcessLog(DocumentHeaderModelILAS DocObj)
        {
            DocObj.IssueCount = "1";
            DocObj.EndorsementNo = "0";
            DocObj.RecordType = "O";

            StringBuilder sb = new StringBuilder("select PROCESS_DATE, PROCESS_STATUS, PROCESS_MESSAGE,to_char(DAYEND_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') DAYEND_DATE from IL_DAY_END_PROCESS_T ");
            // Prefix match on the reference key: the key "ABC" matches "ABC", "ABC1" and "ABC-9".
            sb.Append(" where DOC_REFERENCE_KEY like '").Append(SqlLiteral(DocObj.ReferenceKey)).Append("%").Append("'");

            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// The fixed record type, endorsement number and issue count are assigned before
        /// GetWhereCondWithAlias is called, so the where text is built from these values and not
        /// from the caller's. The three left joins add descriptions without dropping history rows
        /// that have no setup entry.
        /// </summary>
        public DataTable GetStatusHistory(DocumentHeaderModelILAS model)
        {
            model.RecordType = "O";
            model.EndorsementNo = "0";
            model.IssueCount = "1";

            string _sql = "";

            _sql = "select idht.SERIAL_NO,idht.STATUS_DATE,idht.HISTORY_DESCRIPTION,idhtt.HISTORY_TYPE_DESC,idst.DECISION_DESC,idsst.STATUS_DESC,idht.DECISION_CODE,idht.STATUS_CODE, idht.STATUS_CODE UNDWT_STATUS from IL_DOC_HISTORY_T IDHT Left join IL_DOC_HISTORY_TYPE_T idhtt on idht.HIST_TYPE = IDHTT.HISTORY_TYPE_ID Left join IL_DECISION_SETUP_T idst on idht.ORG_ID = idst.ORG_ID and idht.DECISION_CODE = idst.DECISION_CODE left join IL_DOC_STATUS_SETUP_T idsst on idht.ORG_ID = idsst.ORG_ID and idht.STATUS_CODE = idsst.STATUS_CODE  " + model.GetWhereCondWithAlias("IDHT");

            return DB.ExecuteQuery(_sql);
        }

        public DataTable GetGainLossHistory(DocumentHeaderModelILAS model)
        {
            model.RecordType = "O";
            model.EndorsementNo = "0";
            model.IssueCount = "1";

            StringBuilder sb = new StringBuilder("SELECT gl.ORG_ID,gl.PROCESS_DATE,gl.MASTER_REF_NO,gl.PMD_YEAR,gl.ALLOCATION_TYPE,gl.FUND_CODE,gl.NO_OF_UNTS,gl.LAST_DAY_PRICE,gl.CURRENT_DAY_PRICE,gl.LAST_DAY_AMOUNT,gl.CURRENT_DAY_AMOUNT,gl.GAINLOSS_AMOUNT,gl.POST_TAG,to_char(gl.POST_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') POST_DATE,gl.CREATED_BY,gl.CREATION_DATE,gl.COST_CENTER_CODE,gl.CURRENCY_CODE,gl.BU,gl.LOB,gl.LOCATION,gl.CHANNEL,gl.AGENT,gl.BRANCH_ID,fs.FUND_DESC,ats.TYPE_DESC");
            sb.Append(" FROM IL_POLICYWISE_DAILY_GAINLOSS_T gl");
            sb.Append(" LEFT OUTER JOIN fund_setup_t fs ON (gl.ORG_ID = fs.ORG_ID AND gl.FUND_CODE = fs.FUND_CODE)");
            sb.Append(" LEFT OUTER JOIN IL_ALLOC_TYPE_SETUP_T ats ON (gl.ORG_ID = ats.ORG_ID AND gl.ALLOCATION_TYPE = ats.TYPE_CODE)");
            // Filters by organisation and master reference only.
            sb.Append(" WHERE gl.ORG_ID='").Append(SqlLiteral(model.OrgId)).Append("' AND gl.MASTER_REF_NO='").Append(SqlLiteral(model.MasterRefNo)).Append("'");
            return DB.ExecuteQuery(sb.ToString());
        }

        public DataTable GetFundHistory(DocumentHeaderModelILAS model)
        {
            model.RecordType = "O";
            model.EndorsementNo = "0";
            model.IssueCount = "1";

            // The original issue (ENDORSEMENT_NO 0) reports its FUND_SHARE, while later
            // endorsements report FUND_SHARE_NEW. NVL turns a missing share into 0.
            StringBuilder _sql = new StringBuilder(" SELECT a.ENDORSEMENT_NO, a.DOC_REFERENCE_NO,a.ALTERATION_DATE,a.CREATED_BY, case when a.ENDORSEMENT_NO=0  then ").Append(DordaTia.Utils.DBSyntax.NVL).Append("(FUND_SHARE,0) else ").Append(DordaTia.Utils.DBSyntax.NVL).Append("(FD.FUND_SHARE_NEW,0) end FUND_SHARE, FD.FUND_CODE, fst.FUND_DESC  ");
            _sql.Append(" FROM IL_DOC_HEADER_T a ");

            _sql.Append(" inner join TK_ILL_DOC_FUNDS FD ON (");
            // GetRelationWhere yields a where clause, and stripping the lowercase word "where"
            // reuses it as the join condition. Replace removes every lowercase occurrence of that
            // word, not only the leading one.
            _sql.Append(DocHeaderUtilityILAS.GetRelationWhere("a", "FD").Replace("where", ""));
            _sql.Append(") ");

            _sql.Append(" LEFT JOIN FUND_SETUP_T fst ON (FD.ORG_ID = fst.ORG_ID AND FD.FUND_CODE = fst.FUND_CODE )   ");
            _sql.Append(" ");

            _sql.Append(model.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("a"));

            // Narrows the helper's condition to the original issue plus fund-change alterations,
            // so other endorsements do not appear in the fund history.
            _sql.Append(" and (a.ENDORSEMENT_NO=0 or a.ALTERATION_TYPE='" + ProjectGlobalValues.ALTERATION_TYPE_FUND_CHANGE + "') ");

            _sql.Append(" order by FD.SERIAL_NO  ");

            return DB.ExecuteQuery(_sql.ToString());

        }

        public DataTable GetFaceValueHistory(DocumentHeaderModelILAS model)
        {
            model.RecordType = "O";
            model.EndorsementNo = "0";
            model.IssueCount = "1";

            StringBuilder _sql = new StringBuilder(" SELECT * from IL_DOC_SUM_COVERED_HISTORY_T  ");

            // The same parameter list builds the where clause and is bound at execution, so the
            // placeholder names in the text match the values supplied.
            _sql.Append(DB.GetWhereFromParam(model.GetWhereParams));

            return DB.ExecuteQuery(_sql.ToString(), model.GetWhereParams);

        }

        public DataTable GetSupervisorApprovalHistory(DocumentHeaderModelILAS model)
        {

            StringBuilder _sql = new StringBuilder(" select ");
            _sql.Append(" a.SERIAL_NO, SUPERVISOR_ID, SUPR_ACTION_TAKEN, REMARKS, b.AGENT_NAME SUPERVISOR_NAME ");
            _sql.Append(" ,to_char(a.CREATION_DATE, 'dd/mm/yyyy hh24:mi:ss') LAST_UPDATE_DATE ");
            _sql.Append(" from IL_DOC_SUPR_APPROVAL_HIST_T a left outer join AM_AGENT_T b on (a.ORG_ID = b.ORG_ID and a.SUPERVISOR_ID = b.AGENT_ID)");
            // The alias variant prefixes the filter columns with "a", which keeps them from being
            // ambiguous against the joined agent table.
            _sql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));

            return DB.ExecuteQuery(_sql.ToString(), model.GetWhereParams);
        }

        public DataTable GetAssigneeInfoHistory(CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder("SELECT ASSIGNEE.*");
            sb.Append(",to_char(ASSIGNEE.ASSIGNMENT_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ASSIGNMENT_DATE_DISPLAY");
            sb.Append(",HEAD.ALTERATION_TYPE,HEAD.ENDORSEMENT_NO ALTERATION_NO,ASSIGNEESETUP.ASSIGNEE_NAME,ALTTYPE.DESCRIPTION ");
            sb.Append("FROM IL_DOC_ASSIGNEE_T ASSIGNEE ");
            // GetRelationWhere supplies the join condition with "where" removed, as in
            // GetFundHistory.
            sb.Append("LEFT OUTER JOIN IL_DOC_HEADER_T HEAD ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("ASSIGNEE", "HEAD").Replace("where", "")).Append(") ");
            sb.Append("LEFT OUTER JOIN GLAS_ALTERATION_TYPE_SETUP_T ALTTYPE ON (HEAD.ORG_ID = ALTTYPE.ORG_ID AND HEAD.ALTERATION_TYPE = ALTTYPE.ALTERATION_TYPE) ");
            // The inner join drops any assignment whose code has no entry in the assignee setup.
            sb.Append("INNER JOIN IL_ASSIGNEE_SETUP_T ASSIGNEESETUP ON ASSIGNEE.ORG_ID = ASSIGNEESETUP.ORG_ID AND ASSIGNEE.ASSIGNEE_CODE = ASSIGNEESETUP.ASSIGNEE_CODE ");
            // Filtering on HEAD columns after the outer join discards assignee rows with no
            // matching header, so only original-record (O) documents of type P are kept.
            sb.Append("WHERE HEAD.RECORD_TYPE = 'O' and HEAD.DOCUMENT_TYPE='P' AND HEAD.DOCUMENT_NO = '" + SqlLiteral(model.DocNo) + "'");
            return DB.ExecuteQuery(sb.ToString());
        }

        public DataTable GetDocumentHistory(CommonParamsDataModel model)
        {
            // Combines agent terminations and agent transfers that moved this document into one
            // list. RECORD_TYPE tells the two apart, and each branch keeps only posted rows
            // (POST_FLAG 'Y').
            StringBuilder sb = new StringBuilder("SELECT * FROM (SELECT AGT.AGENT_NAME AS TRANSFER_FROM,AGT.AGENT_CODE AS OLD_AGENT_CODE,TRAGT.AGENT_NAME AS TRANSFER_TO, TRAGT.AGENT_CODE AS NEW_AGENT_CODE,ATDDT.DOC_REF_NO,ATDDT.DOC_TYPE,");
            sb.Append(" TO_CHAR(AATT.TERMINATION_DATE,'dd-MM-yyyy') AS RECORD_DATE,'TERMINATION' AS RECORD_TYPE FROM AM_AGENT_TERMINATION_T AATT");
            sb.Append(" LEFT JOIN AM_TERMINATION_DOC_DETAIL_T ATDDT ON AATT.TERMINATION_ID=ATDDT.TERMINATION_ID AND AATT.ORG_ID=ATDDT.ORG_ID");
            sb.Append(" LEFT JOIN AM_AGENT_T AGT ON AATT.ORG_ID=AGT.ORG_ID AND AATT.AGENT_ID=AGT.AGENT_ID");
            sb.Append(" LEFT JOIN AM_AGENT_T TRAGT ON ATDDT.ORG_ID=TRAGT.ORG_ID AND ATDDT.TRANSFER_TO_AGENT=TRAGT.AGENT_ID");
            sb.Append(" WHERE AATT.POST_FLAG='Y' AND ATDDT.DOC_REF_NO='").Append(SqlLiteral(model.MasterRefNo)).Append("' AND AATT.ORG_ID='").Append(SqlLiteral(model.OrgId)).Append("'");
            sb.Append(" UNION SELECT AGT.AGENT_NAME AS TRANSFER_FROM,AGT.AGENT_CODE AS OLD_AGENT_CODE,TRAGT.AGENT_NAME AS TRANSFER_TO,TRAGT.AGENT_CODE AS NEW_AGENT_CODE,ATRDT.DOC_REF_NO,ATRDT.DOC_TYPE, TO_CHAR(AATR.TRANSFER_DATE,'dd-MM-yyyy')");
            sb.Append(" AS RECORD_DATE,'TRANSFER'AS RECORD_TYPE FROM AM_AGENT_TRANSFER_T AATR LEFT JOIN AM_TRANSFER_DOC_DETAIL_T ATRDT");
            sb.Append(" ON AATR.TRANSFER_ID=ATRDT.TRANSFER_ID AND AATR.ORG_ID=ATRDT.ORG_ID");
            sb.Append(" LEFT JOIN AM_AGENT_T AGT ON AATR.ORG_ID=AGT.ORG_ID AND AATR.AGENT_ID=AGT.AGENT_ID");
            sb.Append(" LEFT JOIN AM_AGENT_T TRAGT ON ATRDT.ORG_ID=TRAGT.ORG_ID AND ATRDT.TRANSFER_TO_AGENT=TRAGT.AGENT_ID");
            // The transfer branch filters the organisation on the detail table, while the
            // termination branch filters it on the header table. UNION removes rows that are
            // identical in both branches.
            sb.Append(" WHERE AATR.POST_FLAG='Y' AND ATRDT.DOC_REF_NO='").Append(SqlLiteral(model.MasterRefNo)).Append("' AND ATRDT.ORG_ID='").Append(SqlLiteral(model.OrgId)).Append("')");
            return DB.ExecuteQuery(sb.ToString());
        }
    }
}
