/*
 * Computes agent persistency figures for an organisation from policy installment data, stores them
 * as process runs, and later publishes them into agent-level summary tables. A run is a header row
 * in AM_PERSISTANCY_PROCESS_T. SaveProcessMaster or UpdateProcessMaster writes that row, then
 * SaveProcessChild re-reads it on the same OracleCommand and rebuilds the per-agent,
 * per-persistency-year rows of AM_PERSIST_PROCESS_DETAIL_T. UpdateProcessFlag sets the lock or
 * post flag; posting first calls UpdateMainProcess, which clears matching keys through
 * DeleteBeforePosting and copies the detail into four agent persistency tables. The other methods
 * are reads for lookups and checks, and they identify a run through different model members
 * (ProcessId, ProcessTypeId, PROCESS_ID), so a caller must fill the one each method reads.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    /// <summary>
    /// Keeps no per-call state in fields. Each method builds its SQL text fresh from the model it
    /// receives, and the write methods pass one OracleCommand between helpers so their statements
    /// run on the same command.
    /// </summary>
    public class PersistancyCalculationProcessService
    {
        DBService DBServiceObject = new DBService();

        /// <summary>
        /// Doubles every single quote so a value can sit between quotes in SQL text without ending
        /// the literal early; for example, O'Neil becomes O''Neil. A null input returns null, and
        /// appending a null string to a StringBuilder adds nothing, so callers end up with the
        /// literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only a name that starts with a letter or underscore and continues with letters,
        /// digits or underscores. POST_FLAG passes, while "1FLAG", "LOCK FLAG" or anything with
        /// punctuation fails; null and empty return false before the regex runs. CheckFlag uses it
        /// because the name goes into SELECT text as a column, where a bind parameter cannot stand.
        /// </summary>
        private static bool IsColumnName(string name)
        {
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

        #region GetDefferedProposal

        /// <summary>
        /// Lists renewal installments due on or before the as-at date for policies whose
        /// underwriting status counts for persistency, with agent name, payment mode and capped
        /// persistency year. A policy is left out when any first-year installment is unposted, when
        /// a claim not in status CA exists, or when it has sat in status 19, 20 or 23 for more than
        /// 12 months before the as-at date. Optional partner, channel, model and agent filters
        /// narrow the rows.
        /// </summary>
        public DataTable GetDefferedProposal(CommonParamsDataModel model)
        {
            StringBuilder SqlQuery = new StringBuilder();
            List<OracleParameter> Parameters = new List<OracleParameter>();

            // DUE_DATE, PERIOD_END_DATE and POST_DATE come back as dd-MM-yyyy text, so callers get
            // strings, not DateTime values.
            SqlQuery.Append("SELECT DISTINCT IDHT.AGENT_ID, IDHT.MASTER_REF_NO, IDAT.INSTALLMENT_NO, TO_CHAR(IDAT.DUE_DATE, 'dd-MM-yyyy') DUE_DATE,");
            SqlQuery.Append(" IDAT.TOTAL_CONTRIBUTION_MODAL, TO_CHAR(IDAT.PERIOD_END_DATE, 'dd-MM-yyyy') PERIOD_END_DATE, AGT.AGENT_NAME,");
            // An installment with no posting tag reads as 'N'.
            SqlQuery.Append(" TO_CHAR(IDAT.POST_DATE, 'dd-MM-yyyy') POST_DATE, NVL(IDAT.POSTING_TAG,'N') POSTING_TAG,");
            // Payment mode comes from the rounded month gap between period end and due date: 1
            // gives Monthly, 3 Quarterly, 6 Half-Yearly and 12 Annually. Any other gap, such as 2,
            // leaves PAY_MODE null.
            SqlQuery.Append(" CASE ROUND(MONTHS_BETWEEN(IDAT.PERIOD_END_DATE, IDAT.DUE_DATE), 0)");
            SqlQuery.Append(" WHEN 6 THEN 'Half-Yearly' WHEN 3 THEN 'Quarterly' WHEN 12 THEN 'Annually' WHEN 1 THEN 'Monthly' END PAY_MODE,");
            // Persistency year is the number of whole policy years from commencement to due date,
            // plus one, capped at the highest configured target year. Example: COMM_DATE
            // 15-03-2020 and DUE_DATE 15-09-2022 give 30 months; 30/12 = 2.5, floored to 2, plus 1
            // = 3. With MAX_YEAR_NUMBER 2 the result is 2. If QRYA has no row, the null comparison
            // is not true and the uncapped year is used.
            SqlQuery.Append(" CASE WHEN QRYA.MAX_YEAR_NUMBER < FLOOR(MONTHS_BETWEEN(IDAT.DUE_DATE, IDHT.COMM_DATE) / 12) + 1");
            SqlQuery.Append(" THEN QRYA.MAX_YEAR_NUMBER ELSE FLOOR(MONTHS_BETWEEN(IDAT.DUE_DATE, IDHT.COMM_DATE) / 12) + 1 END PERSISTENCY_YEAR");
            SqlQuery.Append(" FROM IL_DOC_HEADER_T IDHT");
            SqlQuery.Append(" INNER JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDAT ON");
            SqlQuery.Append(" IDHT.ORG_ID = IDAT.ORG_ID AND IDHT.BRANCH_ID = IDAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDAT.MAIN_PRODUCT_CODE");
            SqlQuery.Append(" AND IDHT.SUB_PRODUCT_CODE = IDAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDAT.TAKAFUL_TYPE");
            SqlQuery.Append(" AND IDHT.DOCUMENT_TYPE = IDAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDAT.DOCUMENT_NO");
            SqlQuery.Append(" AND IDHT.RECORD_TYPE = IDAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDAT.DOCUMENT_YEAR");
            SqlQuery.Append(" AND IDHT.ISSUE_COUNT = IDAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDAT.APPLICATION_ID");
            SqlQuery.Append(" INNER JOIN IL_DOC_COMM_HIERARCHY_T IDCH ON IDHT.ORG_ID = IDCH.ORG_ID AND IDHT.BRANCH_ID = IDCH.BRANCH_ID");
            SqlQuery.Append(" AND IDHT.MAIN_PRODUCT_CODE = IDCH.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDCH.SUB_PRODUCT_CODE");
            SqlQuery.Append(" AND IDHT.TAKAFUL_TYPE = IDCH.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDCH.DOCUMENT_TYPE");
            SqlQuery.Append(" AND IDHT.DOCUMENT_NO = IDCH.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDCH.RECORD_TYPE");
            SqlQuery.Append(" AND IDHT.DOCUMENT_YEAR = IDCH.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDCH.ISSUE_COUNT");
            SqlQuery.Append(" AND IDHT.ENDORSEMENT_NO = IDCH.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDCH.APPLICATION_ID AND IDCH.END_DATE IS NULL");
            SqlQuery.Append(" LEFT OUTER JOIN AM_AGENT_T AGT ON IDCH.ORG_ID = AGT.ORG_ID AND IDCH.AGENT_ID = AGT.AGENT_ID");
            // QRYA finds, per organisation, the highest YEAR_NUMBER among persistency targets
            // whose validation policy covers the as-at date for the requested channel and model.
            // Its only use is the year cap above.
            SqlQuery.Append(" LEFT JOIN (SELECT ALPT.ORG_ID, MAX(YEAR_NUMBER) MAX_YEAR_NUMBER FROM AM_L1_AGT_PERS_TARGETS_T ALPT");
            SqlQuery.Append(" INNER JOIN AM_AGT_VALIDATION_POLICY_T AVPT ON ALPT.ORG_ID = AVPT.ORG_ID AND ALPT.CHANNEL_ID = AVPT.CHANNEL_ID");
            SqlQuery.Append(" AND ALPT.MODEL_ID = AVPT.MODEL_ID AND ALPT.POLICY_ID = AVPT.POLICY_ID");
            // Channel and model ids go into this subquery whether or not they are positive, so a 0
            // id makes it look for channel or model 0.
            SqlQuery.Append(" WHERE ALPT.CHANNEL_ID = ").Append(model.ChannelId).Append(" AND ALPT.MODEL_ID = ").Append(model.ModelId);
            SqlQuery.Append(" AND TO_DATE(:P_AS_AT_DATE1, 'dd/MM/yyyy') BETWEEN TRUNC(AVPT.POLICY_START_DATE) AND TRUNC(AVPT.POLICY_END_DATE)");
            // Each bind parameter is added right after its placeholder is appended, which keeps
            // the list in the order the placeholders occur in the text; keep that pairing when
            // moving clauses. A null as-at date binds DBNull, TO_DATE then gives null, and QRYA
            // matches nothing.
            Parameters.Add(new OracleParameter("P_AS_AT_DATE1", (object)model.AsAtDate ?? DBNull.Value));
            SqlQuery.Append(" GROUP BY ALPT.ORG_ID) QRYA ON IDHT.ORG_ID = QRYA.ORG_ID");
            // QRYB takes the latest STATUS_DATE from the history table for each document and
            // status code. Joining it on UNDWT_STATUS = STATUS_CODE leaves CURRENT_STATUS_DATE as
            // the latest date the document entered its present status.
            SqlQuery.Append(" LEFT JOIN (SELECT ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE,");
            SqlQuery.Append(" DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, STATUS_CODE, MAX(STATUS_DATE) CURRENT_STATUS_DATE");
            SqlQuery.Append(" FROM IL_DOC_HISTORY_T WHERE ORG_ID = ").Append(model.OrgId).Append(" GROUP BY ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE,");
            SqlQuery.Append(" TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, STATUS_CODE) QRYB ON");
            SqlQuery.Append(" IDHT.ORG_ID = QRYB.ORG_ID AND IDHT.BRANCH_ID = QRYB.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = QRYB.MAIN_PRODUCT_CODE");
            SqlQuery.Append(" AND IDHT.SUB_PRODUCT_CODE = QRYB.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = QRYB.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = QRYB.DOCUMENT_TYPE");
            SqlQuery.Append(" AND IDHT.DOCUMENT_NO = QRYB.DOCUMENT_NO AND IDHT.RECORD_TYPE = QRYB.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = QRYB.DOCUMENT_YEAR");
            SqlQuery.Append(" AND IDHT.ISSUE_COUNT = QRYB.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = QRYB.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = QRYB.APPLICATION_ID");
            SqlQuery.Append(" AND IDHT.UNDWT_STATUS = QRYB.STATUS_CODE WHERE IDHT.ORG_ID = ").Append(model.OrgId);

            // The due-date ceiling is added only when an as-at date is given; without one,
            // installments of any due date qualify.
            if (!string.IsNullOrEmpty(model.AsAtDate))
            {
                SqlQuery.Append(" AND IDAT.DUE_DATE <= TO_DATE(:P_AS_AT_DATE2, '").Append(DateFormats.DD_MM_YYYY).Append("')");
                Parameters.Add(new OracleParameter("P_AS_AT_DATE2", model.AsAtDate));
            }
            // Partner, channel and model filters apply only to positive ids, so 0 or less means
            // all.
            if (model.PartnerId > 0)
            {
                SqlQuery.Append(" AND IDHT.PARTNER_ID = ").Append(model.PartnerId);
            }
            if (model.ChannelId > 0)
            {
                SqlQuery.Append(" AND IDHT.CHANNEL_ID = ").Append(model.ChannelId);
            }
            if (model.ModelId > 0)
            {
                SqlQuery.Append(" AND IDHT.MODEL_ID = ").Append(model.ModelId);
            }
            // The agent filter checks the active commission hierarchy row (END_DATE null), not the
            // header.
            if (!string.IsNullOrEmpty(model.AgentId))
            {
                SqlQuery.Append(" AND IDCH.AGENT_ID = :P_AGENT_ID");
                Parameters.Add(new OracleParameter("P_AGENT_ID", model.AgentId));
            }

            SqlQuery.Append(" AND IDAT.INSTALLMENT_NO > 1"); // Exclude first installments
            SqlQuery.Append(" AND FLOOR(MONTHS_BETWEEN(IDAT.DUE_DATE, IDHT.COMM_DATE) / 12) + 1 > 1"); // Exclude PY1
            // Only documents whose current underwriting status is marked for persistency in the
            // status setup table pass; a null mark counts as 'N'.
            SqlQuery.Append(" AND IDHT.UNDWT_STATUS IN (SELECT STATUS_CODE FROM IL_DOC_STATUS_SETUP_T WHERE NVL(PERSISTENCY_FLAG, 'N') = 'Y')");
            // Drops a policy entirely if any installment due from commencement up to the day
            // before its first anniversary has no post date. Example: COMM_DATE 01-01-2021 checks
            // installments due from 01-01-2021 through 31-12-2021.
            SqlQuery.Append(" AND NOT EXISTS (SELECT 'X' FROM IL_DOC_INSTALLMENTS_ALLOC_T IDAT1 WHERE");
            SqlQuery.Append(" IDHT.ORG_ID = IDAT1.ORG_ID AND IDHT.BRANCH_ID = IDAT1.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDAT1.MAIN_PRODUCT_CODE");
            SqlQuery.Append(" AND IDHT.SUB_PRODUCT_CODE = IDAT1.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDAT1.TAKAFUL_TYPE");
            SqlQuery.Append(" AND IDHT.DOCUMENT_TYPE = IDAT1.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDAT1.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDAT1.RECORD_TYPE");
            SqlQuery.Append(" AND IDHT.DOCUMENT_YEAR = IDAT1.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDAT1.ISSUE_COUNT");
            SqlQuery.Append(" AND IDHT.ENDORSEMENT_NO = IDAT1.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDAT1.APPLICATION_ID");
            SqlQuery.Append(" AND IDAT1.DUE_DATE BETWEEN IDHT.COMM_DATE AND ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 AND IDAT1.POST_DATE IS NULL)");
            // A claim intimation on the same application and policy number excludes the policy
            // unless its status is CA. A null claim status is read as 'Y', so it excludes the
            // policy too.
            SqlQuery.Append(" AND NOT EXISTS (SELECT 'X' FROM TK_CLAIM_INTIMATION_T TCLM WHERE TCLM.ORG_ID = IDHT.ORG_ID");
            SqlQuery.Append(" AND TCLM.APPLICATION_ID = IDHT.APPLICATION_ID AND TCLM.POLICY_NO = IDHT.MASTER_REF_NO AND NVL(TCLM.CLAIM_STATUS, 'Y') != 'CA')");
            // For underwriting statuses 19, 20 and 23, the policy stays only while at most 12
            // months have passed from its latest status date to the as-at date; other statuses
            // compare 0 and always pass. Example: as-at 31/12/2023 and status date 15/06/2022 give
            // about 18.5 months, so the row is dropped. A missing QRYB row or a null as-at date
            // makes the value null, which also drops the row.
            SqlQuery.Append(" AND CASE WHEN IDHT.UNDWT_STATUS IN (19, 20, 23) THEN MONTHS_BETWEEN(TO_DATE(:P_AS_AT_DATE3, 'dd/MM/yyyy'),");
            Parameters.Add(new OracleParameter("P_AS_AT_DATE3", (object)model.AsAtDate ?? DBNull.Value));
            SqlQuery.Append(" TRUNC(QRYB.CURRENT_STATUS_DATE)) ELSE 0 END <= 12");

            // The text and the parameter array go to DB.ExecuteQuery, and its table is returned as
            // is.
            return DB.ExecuteQuery(SqlQuery.ToString(), Parameters.ToArray());
        }

        #endregion


        #region GetHeaderSelectedInfo
        /// <summary>
        /// Reads one run header by org and process id, adding channel, model, partner and agent
        /// names. Outer joins keep the header even when a name lookup finds no row; that name is
        /// then null.
        /// </summary>
        public DataTable GetHeaderSelectedInfo(CommonParamsDataModel model)
        {
            OracleParameter[] Parameters = new OracleParameter[2];
            Parameters[0] = new OracleParameter("ORG_ID", model.OrgId);
            Parameters[1] = new OracleParameter("PROCESS_ID", model.ProcessId);


            StringBuilder SqlQuery = new StringBuilder();
            SqlQuery.Append("SELECT AAPT.PROCESS_ID,AAPT.AGENT_ID,AAPT.ORG_ID,AAPT.CHANNEL_ID,ACT.CHANNEL_NAME,AAPT.MODEL_ID,AMT.MODEL_NAME,AAPT.PARTNER_ID,APT.PARTNER_NAME,AGT.AGENT_NAME ");
            SqlQuery.Append("FROM AM_PERSISTANCY_PROCESS_T AAPT LEFT OUTER JOIN AM_AGENT_T AGT ON (AAPT.ORG_ID = AGT.ORG_ID AND AAPT.AGENT_ID = AGT.AGENT_ID)");
            SqlQuery.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON (AAPT.ORG_ID = ACT.ORG_ID AND AAPT.CHANNEL_ID = ACT.CHANNEL_ID)");
            SqlQuery.Append(" LEFT OUTER JOIN AM_CHANNEL_MODEL_T AMT ON (AAPT.ORG_ID = AMT.ORG_ID AND AAPT.CHANNEL_ID = AMT.CHANNEL_ID AND AAPT.MODEL_ID = AMT.MODEL_ID)");
            SqlQuery.Append(" LEFT OUTER JOIN AM_PARTNER_T APT ON (AAPT.ORG_ID = APT.ORG_ID AND AAPT.PARTNER_ID = APT.PARTNER_ID)"); SqlQuery.Append(" WHERE AAPT.ORG_ID =:ORG_ID AND AAPT.PROCESS_ID =:PROCESS_ID");
            return DB.ExecuteQuery(SqlQuery.ToString(), Parameters);
        }
        #endregion

        #region GetPersistancyDetail
        /// <summary>
        /// Reads the stored detail rows of one run with names attached. Inner joins drop a detail
        /// row whose agent, channel, model or partner has no matching master row.
        /// </summary>
        public DataTable GetPersistancyDetail(CommonParamsDataModel model)
        {
            OracleParameter[] Parameters = new OracleParameter[2];
            Parameters[0] = new OracleParameter("ORG_ID", model.OrgId);
            Parameters[1] = new OracleParameter("PROCESS_ID", model.ProcessId);


            StringBuilder SqlQuery = new StringBuilder();
            SqlQuery.Append("SELECT AAPT.PROCESS_ID,AAPT.AGENT_ID,AAPT.ORG_ID,AAPT.CHANNEL_ID,ACT.CHANNEL_NAME,AAPT.MODEL_ID,AMT.MODEL_NAME,AAPT.PARTNER_ID,APT.PARTNER_NAME,PROCESS_YEAR,TOTAL_COUNT,PAID_COUNT,PERSISTENCY_PERCENTAGE,AGT.AGENT_NAME, ");
            SqlQuery.Append(" AAPT.PERSISTENCY_YEAR,AAPT.DUE_CONTRIBUTION,AAPT.RENEWED_CONTRIBUTION,AAPT.CONTRIBUTION_PERS_PERCENTAGE FROM AM_PERSIST_PROCESS_DETAIL_T AAPT INNER JOIN AM_AGENT_T AGT ON (AAPT.ORG_ID = AGT.ORG_ID AND AAPT.AGENT_ID = AGT.AGENT_ID)");
            SqlQuery.Append(" INNER JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON (AAPT.ORG_ID = ACT.ORG_ID AND AAPT.CHANNEL_ID = ACT.CHANNEL_ID)");
            SqlQuery.Append(" INNER JOIN AM_CHANNEL_MODEL_T AMT ON (AAPT.ORG_ID = AMT.ORG_ID AND AAPT.CHANNEL_ID = AMT.CHANNEL_ID AND AAPT.MODEL_ID = AMT.MODEL_ID)");
            SqlQuery.Append(" INNER JOIN AM_PARTNER_T APT ON (AAPT.ORG_ID = APT.ORG_ID AND AAPT.PARTNER_ID = APT.PARTNER_ID)"); SqlQuery.Append(" WHERE AAPT.ORG_ID =:ORG_ID AND AAPT.PROCESS_ID =:PROCESS_ID");
            return DB.ExecuteQuery(SqlQuery.ToString(), Parameters);
        }
        #endregion

        #region SaveProcessMaster

        /// <summary>
        /// Creates a new run header and its detail rows on one transaction command. A duplicate
        /// check runs first; if it finds a row, the body stops and returns the duplicate message
        /// without inserting. Otherwise the header is inserted with a new process id and both flags
        /// set to 'N', and SaveProcessChild computes the detail from that header. Message starts
        /// empty and is set only inside the body, so an empty string comes back if the body reaches
        /// neither assignment.
        /// </summary>
        public string SaveProcessMaster(CommonParamsDataModel model)
        {
            string Message = "";
            int MaxProcessId = 0;
            TransactionHandler _TransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _TransactionBody = delegate (OracleCommand command)
            {
                // CheckSameRecordExit returns false when a matching header exists, hence the
                // negation.
                if (!CheckSameRecordExit(model, command))
                {
                    Message = "Same Parameter Record Already Exits";
                    return;
                }
                string SqlQuery;
                // The next id is the organisation's highest PROCESS_ID plus one; for example, 41
                // gives 42. An organisation with no runs gets NVL(NULL,0)+1 = 1. The aggregate
                // always yields one row.
                SqlQuery = "SELECT NVL(MAX(PROCESS_ID),0) + 1 AS PROCESS_ID FROM AM_PERSISTANCY_PROCESS_T WHERE ORG_ID=" + model.OrgId.ToString();
                DataTable ProcessIds = DB.ExecuteQuery(SqlQuery, command);
                // An empty agent id is stored as 0, which SaveProcessChild later treats as no
                // agent filter. A non-numeric agent id makes Convert.ToInt32 throw
                // FormatException.
                int AgentId = 0;
                if (!string.IsNullOrEmpty(model.AgentId))
                {
                    AgentId = Convert.ToInt32(model.AgentId);
                }
                if (ProcessIds != null && ProcessIds.Rows.Count != 0)
                {
                    MaxProcessId = Convert.ToInt32(ProcessIds.Rows[0][0].ToString());
                }
                StringBuilder SqlQ = new StringBuilder();

                // Numeric ids and the user name go into the text directly. The as-at date is
                // parsed as dd-MM-yyyy, so a date in another layout fails or is read differently.
                SqlQ.Append("INSERT INTO AM_PERSISTANCY_PROCESS_T (ORG_ID, PROCESS_ID, PROCESS_DATE, AS_AT_DATE, PARTNER_ID, CHANNEL_ID, MODEL_ID,");
                SqlQ.Append(" AGENT_ID, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE, LOCK_FLAG, POST_FLAG) VALUES (");
                SqlQ.Append(model.OrgId).Append(", ");
                SqlQ.Append(MaxProcessId).Append(", ");
                SqlQ.Append(DBSyntax.GetSysdateSyntax()).Append(", ");
                SqlQ.Append("TO_DATE('").Append(SqlText(model.AsAtDate)).Append("', 'dd-MM-yyyy'), ");
                SqlQ.Append(model.PartnerId).Append(", ");
                SqlQ.Append(model.ChannelId).Append(", ");
                SqlQ.Append(model.ModelId).Append(", ");
                SqlQ.Append(AgentId).Append(", '");
                SqlQ.Append(UserGlobals.GetUserName()).Append("', ");
                SqlQ.Append(DBSyntax.GetSysdateSyntax()).Append(", '");
                SqlQ.Append(UserGlobals.GetUserName()).Append("', ");
                SqlQ.Append(DBSyntax.GetSysdateSyntax()).Append(", 'N', 'N')");
                DB.ExecuteDML(SqlQ.ToString(), command);
                // IsEditMode false tells SaveProcessChild there are no old detail rows to delete
                // for this new id. ProcessId must be the new id because SaveProcessChild re-reads
                // the header by it, so the insert above has to come first for that read to find
                // the row.
                model.IsEditMode = false;
                model.ProcessId = MaxProcessId;
                SaveProcessChild(model, command);
                Message = "Record Has Been Saved";
            };
            // The body runs with the OracleCommand the handler supplies, so the duplicate check,
            // id lookup, header insert and detail writes all share that command.
            _TransactionHandler.ExecuteTransaction(_TransactionBody);
            return Message;
        }
        #endregion


        #region CheckAsDate

        /// <summary>
        /// Returns the as-at dates of locked runs in the organisation that fall after the given
        /// date; an empty table means no locked run is later. The input is read as DD/MM/YYYY, and
        /// a null date binds DBNull, so the comparison matches nothing.
        /// </summary>
        public DataTable CheckAsDate(CommonParamsDataModel model)
        {
            OracleParameter[] Parameters = new OracleParameter[1];
            Parameters[0] = new OracleParameter("P_AS_AT_DATE", (object)model.AsAtDate ?? DBNull.Value);
            StringBuilder query = new StringBuilder("SELECT AS_AT_DATE FROM AM_PERSISTANCY_PROCESS_T WHERE LOCK_FLAG='Y' AND ORG_ID = ").Append(model.OrgId).Append(" AND AS_AT_DATE > TO_DATE(:P_AS_AT_DATE")
                .Append(", 'DD/MM/YYYY')");
            DataTable Result = DB.ExecuteQuery(query.ToString(), Parameters);
            return Result;
        }
        #endregion

        #region GetProcessId

        /// <summary>
        /// Returns one row holding the organisation's highest process id, or a null value when it
        /// has none.
        /// </summary>
        public DataTable GetProcessId(CommonParamsDataModel model)
        {

            OracleParameter[] Parameters = new OracleParameter[1];
            Parameters[0] = new OracleParameter("ORG_ID", model.OrgId);

            StringBuilder SqlQuery = new StringBuilder();
            SqlQuery.Append("SELECT MAX(PROCESS_ID) PROCESS_ID FROM AM_PERSISTANCY_PROCESS_T WHERE ORG_ID =:ORG_ID");

            return DB.ExecuteQuery(SqlQuery.ToString(), Parameters);
        }
        #endregion

        #region Save Header & its Child

        /// <summary>
        /// Looks for an existing header with the same org, channel, model and partner, and the same
        /// agent when one is given. With no agent id, a header for any agent counts as a match.
        /// Returns true when none is found and false when one exists.
        /// </summary>
        public bool CheckSameRecordExit(CommonParamsDataModel model, OracleCommand command)
        {
            StringBuilder SqlQ = new StringBuilder("SELECT * FROM  AM_PERSISTANCY_PROCESS_T WHERE ORG_ID= ").Append(model.OrgId).Append("AND CHANNEL_ID = ").Append(model.ChannelId);
            SqlQ.Append(" AND MODEL_ID =").Append(model.ModelId).Append(" AND PARTNER_ID = ").Append(model.PartnerId);
            if (!string.IsNullOrEmpty(model.AgentId))
            {
                SqlQ.Append(" AND AGENT_ID = '").Append(SqlText(model.AgentId)).Append("'");
            }
            DataTable reader = DB.ExecuteQuery(SqlQ.ToString(), command);
            if (reader.Rows.Count > 0)
            {
                return false;
            }
            return true;
        }

        public string DeleteProcessChild(CommonParamsDataModel model)
        {
            TransactionHandler _TransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _TransactionBody = delegate (OracleCommand command)
            {
                // Removes commission detail rows from IL_PROD_COMM_PROCESS_DTL_T keyed by
                // ProcessTypeId, not ProcessId. The success text is returned whatever the delete
                // affected.
                StringBuilder query = new StringBuilder("DELETE FROM IL_PROD_COMM_PROCESS_DTL_T WHERE ORG_ID= ").Append(model.OrgId).Append("AND PROCESS_ID= ").Append(model.ProcessTypeId);
                DB.ExecuteDML(query.ToString(), command);
            };
            _TransactionHandler.ExecuteTransaction(_TransactionBody);
            return "Record Has Been Deleted";
        }

        public string UpdateProcessMaster(CommonParamsDataModel model)
        {
            TransactionHandler _TransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _TransactionBody = delegate (OracleCommand command)
            {
                // Overwrites the header fields with the model values. A null or empty AgentId
                // becomes '' in the text, which Oracle stores as NULL.
                StringBuilder SqlQ = new StringBuilder(@"UPDATE AM_PERSISTANCY_PROCESS_T SET AS_AT_DATE=TO_DATE('")
                .Append(SqlText(model.AsAtDate)).Append("', 'dd-MM-yyyy'),PARTNER_ID=").Append(model.PartnerId).Append(",CHANNEL_ID=").Append(model.ChannelId).Append(",MODEL_ID=")
                .Append(model.ModelId).Append(",AGENT_ID='").Append(SqlText(model.AgentId)).Append("' ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=")
                .Append(DBSyntax.GetSysdateSyntax()).Append(" WHERE PROCESS_ID=").Append(model.ProcessId).Append(" AND ORG_ID=").Append(model.OrgId);
                DB.ExecuteDML(SqlQ.ToString(), command);

                // Edit mode makes SaveProcessChild delete this run's existing detail rows before
                // writing new ones, so an update replaces the detail rather than adding to it.
                model.IsEditMode = true;
                SaveProcessChild(model, command);

            };
            _TransactionHandler.ExecuteTransaction(_TransactionBody);
            return "Record has been updated";
        }

        /// <summary>
        /// Reads a production commission process row from IL_PRODUCTION_COMM_PROCESS_T by
        /// ProcessTypeId inside a transaction body. The empty table created first is what returns
        /// if the body never assigns a result.
        /// </summary>
        public DataTable GetProcessMaster(CommonParamsDataModel model)
        {
            DataTable _responseDataTable = new DataTable();
            TransactionHandler _TransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _TransactionBody = delegate (OracleCommand command)
            {
                // Period dates come back as text in dd-MON-yyyy form.
                StringBuilder SqlQ = new StringBuilder("SELECT ORG_ID,PROCESS_ID,TO_CHAR(PROCESS_DATE_FROM,'dd-MON-yyyy') AS PROCESS_DATE_FROM,TO_CHAR(PROCESS_DATE_TO,'dd-MON-yyyy') AS PROCESS_DATE_TO,PARTNER_ID,CHANNEL_ID,MODEL_ID,LEVEL_ID");

                SqlQ.Append(" ,AGENT_ID,MASTER_REF_NO,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE FROM IL_PRODUCTION_COMM_PROCESS_T ");

                SqlQ.Append(" WHERE PROCESS_ID=").Append(model.ProcessTypeId).Append(" AND ORG_ID=").Append(model.OrgId);
                _responseDataTable = DB.ExecuteQuery(SqlQ.ToString(), command);
            };
            _TransactionHandler.ExecuteTransaction(_TransactionBody);
            return _responseDataTable;
        }

        /// <summary>
        /// Sets either LOCK_FLAG or POST_FLAG on a run to the value in DocType and stamps the
        /// matching user and date columns. RecordType selects the column pair. Any other RecordType
        /// leaves RecordBy null, so no update runs, and the reply ends with no flag word unless
        /// DocType is "N".
        /// </summary>
        public string UpdateProcessFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string FlagType = null;
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordBy = "LOCKED_BY";
                    RecordDate = "LOCKED_DATE";
                    FlagType = "Locked";
                    break;

                case "POST_FLAG":
                    RecordBy = "POSTED_BY";
                    RecordDate = "POSTED_DATE";
                    FlagType = "Posted";
                    break;
                default:
                    break;
            }
            TransactionHandler _TransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _TransactionBody = delegate (OracleCommand command)
            {
                // Posting publishes the detail through UpdateMainProcess before the flag is set,
                // on the same command, so the summary tables and the flag change within one body.
                if (model.RecordType == "POST_FLAG")
                {
                    UpdateMainProcess(model, command);
                    FlagType = "Posted";
                }

                // A DocType of "N" turns the reply into "Un Locked" for either flag type;
                // POST_FLAG with "N" still reports "Un Locked".
                if (model.DocType == "N")
                    FlagType = "Un Locked";
                // Only the two switch values set RecordBy, so the column name placed in the UPDATE
                // text below is always LOCK_FLAG or POST_FLAG.
                if (RecordBy == null)
                    return;
                // Example: LOCK_FLAG with DocType "Y" produces SET LOCK_FLAG='Y', LOCKED_BY=user,
                // LOCKED_DATE=sysdate, and the reply "Record Has Been Locked".
                StringBuilder SqlQ = new StringBuilder("UPDATE ");
                SqlQ.Append(" AM_PERSISTANCY_PROCESS_T SET ").Append(model.RecordType).Append("='").Append(SqlText(model.DocType))
                .Append("',").Append(RecordBy).Append("='").Append(UserGlobals.GetUserName()).Append("',").Append(RecordDate)
                .Append("=").Append(DBSyntax.GetSysdateSyntax()).Append(" WHERE ORG_ID=").Append(model.OrgId).Append("");
                // The row is chosen by ProcessTypeId.
                SqlQ.Append(" AND PROCESS_ID=").Append(model.ProcessTypeId);
                DB.ExecuteDML(SqlQ.ToString(), command);
            };
            _TransactionHandler.ExecuteTransaction(_TransactionBody);
            return "Record Has Been " + FlagType;
        }
        /// <summary>
        /// Rebuilds the detail rows of one run from live policy data. It reads the header by
        /// model.ProcessId, runs a three-level aggregation, deletes old detail rows, and inserts
        /// one row per partner, channel, model, agent and persistency year. It uses the caller's
        /// command and starts no transaction of its own. If the header is not found, nothing
        /// happens.
        /// </summary>
        public void SaveProcessChild(CommonParamsDataModel model, OracleCommand command)
        {
            StringBuilder Sqlqury = new StringBuilder("SELECT ORG_ID,PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID,TO_CHAR(AS_AT_DATE, 'dd/MM/yyyy') FROM AM_PERSISTANCY_PROCESS_T");
            Sqlqury.Append(" WHERE ORG_ID = ").Append(model.OrgId).Append(" AND PROCESS_ID=").Append(model.ProcessId);
            DataTable TableResult = DB.ExecuteQuery(Sqlqury.ToString(), command);
            if (TableResult.Rows.Count > 0)
            {
                // Header values are read by position and turned into text; a null column becomes
                // "" through DBNull.ToString, which switches off the matching filter below.
                // AsAtDate is already formatted as dd/MM/yyyy to fit the TO_DATE calls.
                string PartnerId = TableResult.Rows[0][1].ToString()??null;
                string ChannelId = TableResult.Rows[0][2].ToString()??null;
                string ModelId = TableResult.Rows[0][3].ToString()??null;
                string AgentId = TableResult.Rows[0][4].ToString()??null;
                string AsAtDate = TableResult.Rows[0][5].ToString()??null;

                // The outer level sums policy results per partner, channel, model, agent and year.
                // Contribution persistency is posted contribution over due contribution times 100,
                // rounded to a whole number, and 0 when nothing is due. Example: 500 posted of 800
                // due gives 62.5, which Oracle ROUND makes 63.
                StringBuilder SqlQ = new StringBuilder();
                SqlQ.Append("SELECT ");
                SqlQ.Append("PARTNER_ID, ");
                SqlQ.Append("CHANNEL_ID, ");
                SqlQ.Append("MODEL_ID, ");
                SqlQ.Append("AGENT_ID, ");
                SqlQ.Append("PERSISTENCY_YEAR, ");
                SqlQ.Append("SUM(PAID_COUNT) AS PAID_COUNT, ");
                SqlQ.Append("SUM(TOTAL_COUNT) AS TOTAL_COUNT, ");
                SqlQ.Append("SUM(POSTED_TOTAL_MODAL_CONTRIBUTION) AS RENEWED_CONTRIBUTION, ");
                SqlQ.Append("SUM(TOTAL_CONTRIBUTION_MODAL) AS DUE_CONTRIBUTION, ");
                SqlQ.Append("ROUND(CASE WHEN SUM(TOTAL_CONTRIBUTION_MODAL) = 0 ");
                SqlQ.Append("THEN 0 ");
                SqlQ.Append("ELSE (SUM(POSTED_TOTAL_MODAL_CONTRIBUTION)/SUM(TOTAL_CONTRIBUTION_MODAL)) * 100 ");
                SqlQ.Append("END, 0) AS CONTRIBUTION_PERSISTENCY_PERCENTAGE ");
                SqlQ.Append("FROM ( ");
                // The middle level collapses each policy's installments within one persistency
                // year. TOTAL_COUNT is 1 and PAID_COUNT is the smallest posted flag, so a policy
                // counts as paid only when every such installment is posted. Example: posted,
                // posted, unposted gives PAID_COUNT 0, while posted contribution still sums the
                // two posted amounts.
                SqlQ.Append("SELECT ");
                SqlQ.Append("PARTNER_ID, ");
                SqlQ.Append("CHANNEL_ID, ");
                SqlQ.Append("MODEL_ID, ");
                SqlQ.Append("AGENT_ID, ");
                SqlQ.Append("PERSISTENCY_YEAR, ");
                SqlQ.Append("MASTER_REF_NO, ");
                SqlQ.Append("MIN(PAID_COUNT) AS PAID_COUNT, ");
                SqlQ.Append("1 AS TOTAL_COUNT, ");
                SqlQ.Append("SUM(POSTED_TOTAL_MODAL_CONTRIBUTION) POSTED_TOTAL_MODAL_CONTRIBUTION, ");
                SqlQ.Append("SUM(TOTAL_CONTRIBUTION_MODAL) TOTAL_CONTRIBUTION_MODAL");
                SqlQ.Append(" FROM ( ");
                // The innermost level yields one row per installment due by the as-at date, with a
                // 1/0 posted flag and the posted amount (0 when unposted). Agent, channel and
                // model come from active hierarchy rows; partner comes from the header.
                SqlQ.Append("SELECT ");
                SqlQ.Append("IDHT.PARTNER_ID, ");
                SqlQ.Append("IDAHT.CHANNEL_ID, ");
                SqlQ.Append("IDAHT.MODEL_ID, ");
                SqlQ.Append("IDAHT.AGENT_ID, ");
                SqlQ.Append("IDHT.MASTER_REF_NO, ");
                // Uses the same capped persistency year as GetDefferedProposal: whole years since
                // commencement plus one, limited by QRYA's highest target year when QRYA has a
                // row.
                SqlQ.Append("CASE WHEN QRYA.MAX_YEAR_NUMBER < FLOOR(MONTHS_BETWEEN(IDAT.DUE_DATE, IDHT.COMM_DATE)/ 12)+ 1 THEN QRYA.MAX_YEAR_NUMBER ELSE FLOOR(MONTHS_BETWEEN(IDAT.DUE_DATE, IDHT.COMM_DATE)/ 12)+ 1 END PERSISTENCY_YEAR, ");
                SqlQ.Append("CASE WHEN IDAT.POST_DATE IS NOT NULL THEN 1 ELSE 0 END AS PAID_COUNT, ");
                SqlQ.Append("CASE WHEN IDAT.POST_DATE IS NOT NULL THEN IDAT.TOTAL_CONTRIBUTION_MODAL ELSE 0 END AS POSTED_TOTAL_MODAL_CONTRIBUTION, ");
                SqlQ.Append("IDAT.TOTAL_CONTRIBUTION_MODAL, FLOOR(MONTHS_BETWEEN(IDAT.DUE_DATE, IDHT.COMM_DATE)/ 12)+ 1 POLICY_YEAR  ");
                SqlQ.Append("FROM IL_DOC_HEADER_T IDHT ");
                SqlQ.Append("INNER JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDAT ON ( ");
                SqlQ.Append("IDHT.ORG_ID = IDAT.ORG_ID AND IDHT.BRANCH_ID = IDAT.BRANCH_ID ");
                SqlQ.Append("AND IDHT.MAIN_PRODUCT_CODE = IDAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDAT.SUB_PRODUCT_CODE ");
                SqlQ.Append("AND IDHT.TAKAFUL_TYPE = IDAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDAT.DOCUMENT_TYPE ");
                SqlQ.Append("AND IDHT.DOCUMENT_NO = IDAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDAT.RECORD_TYPE ");
                SqlQ.Append("AND IDHT.DOCUMENT_YEAR = IDAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDAT.ISSUE_COUNT ");
                SqlQ.Append("AND IDHT.ENDORSEMENT_NO = IDAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDAT.APPLICATION_ID) ");
                // IDAHT keeps distinct active hierarchy rows (END_DATE null) with agent, model and
                // channel. A document with several active agents gives one installment row per
                // agent, so each of those agents gets the policy in its figures.
                SqlQ.Append("INNER JOIN (SELECT DISTINCT ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,");
                SqlQ.Append("RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,AGENT_ID,MODEL_ID,CHANNEL_ID FROM IL_DOC_COMM_HIERARCHY_T WHERE END_DATE IS NULL) IDAHT");
                SqlQ.Append(" ON IDHT.ORG_ID = IDAHT.ORG_ID AND IDHT.BRANCH_ID = IDAHT.BRANCH_ID ");
                SqlQ.Append("AND IDHT.MAIN_PRODUCT_CODE = IDAHT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDAHT.SUB_PRODUCT_CODE ");
                SqlQ.Append("AND IDHT.TAKAFUL_TYPE = IDAHT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDAHT.DOCUMENT_TYPE ");
                SqlQ.Append("AND IDHT.DOCUMENT_NO = IDAHT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDAHT.RECORD_TYPE ");
                SqlQ.Append("AND IDHT.DOCUMENT_YEAR = IDAHT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDAHT.ISSUE_COUNT ");
                SqlQ.Append(" AND IDHT.ENDORSEMENT_NO = IDAHT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDAHT.APPLICATION_ID");
                // Values taken from the header go into this subquery as text, not as bind
                // parameters.
                SqlQ.Append(" LEFT JOIN (SELECT ALPT.ORG_ID,MAX(YEAR_NUMBER) MAX_YEAR_NUMBER FROM AM_L1_AGT_PERS_TARGETS_T ALPT INNER JOIN AM_AGT_VALIDATION_POLICY_T AVPT ON ALPT.ORG_ID=AVPT.ORG_ID AND ALPT.CHANNEL_ID=AVPT.CHANNEL_ID");
                SqlQ.Append(" AND ALPT.MODEL_ID=AVPT.MODEL_ID AND ALPT.POLICY_ID=AVPT.POLICY_ID WHERE ALPT.CHANNEL_ID=").Append(ChannelId).Append(" AND ALPT.MODEL_ID=").Append(ModelId).Append(" AND TO_DATE('").Append(AsAtDate).Append("','dd/MM/yyyy') BETWEEN TRUNC(AVPT.POLICY_START_DATE) AND TRUNC(AVPT.POLICY_END_DATE) GROUP BY ALPT.ORG_ID) QRYA ON IDHT.ORG_ID=QRYA.ORG_ID");
                SqlQ.Append(" LEFT JOIN (SELECT ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,STATUS_CODE,MAX(STATUS_DATE) CURRENT_STATUS_DATE FROM IL_DOC_HISTORY_T WHERE ORG_ID =").Append(model.OrgId);
                SqlQ.Append(" GROUP BY ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,STATUS_CODE) QRYB ON ");
                SqlQ.Append(" IDHT.ORG_ID = QRYB.ORG_ID AND IDHT.BRANCH_ID = QRYB.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = QRYB.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = QRYB.SUB_PRODUCT_CODE");
                SqlQ.Append(" AND IDHT.TAKAFUL_TYPE =QRYB.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = QRYB.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = QRYB.DOCUMENT_NO AND IDHT.RECORD_TYPE = QRYB.RECORD_TYPE");
                SqlQ.Append(" AND IDHT.DOCUMENT_YEAR =QRYB.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = QRYB.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = QRYB.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = QRYB.APPLICATION_ID AND IDHT.UNDWT_STATUS = QRYB.STATUS_CODE ");
                SqlQ.Append(" WHERE IDHT.ORG_ID = ").Append(model.OrgId).Append(" AND IDAT.DUE_DATE <= TO_DATE('").Append(AsAtDate).Append("','dd/MM/yyyy') ");
                // An agent id of "" or "0" means no agent filter, which matches the 0 that
                // SaveProcessMaster stores for no agent. Partner, channel and model filter on any
                // non-empty value, including "0".
                if (!string.IsNullOrEmpty(AgentId) && AgentId != "0") SqlQ.Append("AND IDAHT.AGENT_ID = ").Append(AgentId).Append(" ");
                if (!string.IsNullOrEmpty(PartnerId)) SqlQ.Append("AND IDHT.PARTNER_ID = ").Append(PartnerId).Append(" ");
                if (!string.IsNullOrEmpty(ChannelId)) SqlQ.Append("AND IDAHT.CHANNEL_ID = ").Append(ChannelId).Append(" ");
                if (!string.IsNullOrEmpty(ModelId)) SqlQ.Append("AND IDAHT.MODEL_ID = ").Append(ModelId).Append(" ");
                // The exclusion rules follow GetDefferedProposal: an unposted installment due in
                // the first policy year, an underwriting status not marked for persistency, a
                // claim not in status CA, or more than 12 months in status 19, 20 or 23 before the
                // as-at date.
                SqlQ.Append("AND NOT EXISTS ( ");
                SqlQ.Append("SELECT 'X' FROM IL_DOC_INSTALLMENTS_ALLOC_T IDAT1 ");
                SqlQ.Append("WHERE IDHT.ORG_ID = IDAT1.ORG_ID AND IDHT.BRANCH_ID = IDAT1.BRANCH_ID ");
                SqlQ.Append("AND IDHT.MAIN_PRODUCT_CODE = IDAT1.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDAT1.SUB_PRODUCT_CODE ");
                SqlQ.Append("AND IDHT.TAKAFUL_TYPE = IDAT1.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDAT1.DOCUMENT_TYPE ");
                SqlQ.Append("AND IDHT.DOCUMENT_NO = IDAT1.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDAT1.RECORD_TYPE ");
                SqlQ.Append("AND IDHT.DOCUMENT_YEAR = IDAT1.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDAT1.ISSUE_COUNT ");
                SqlQ.Append("AND IDHT.ENDORSEMENT_NO = IDAT1.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDAT1.APPLICATION_ID ");
                SqlQ.Append("AND IDAT1.DUE_DATE BETWEEN IDHT.COMM_DATE AND ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 ");
                SqlQ.Append("AND IDAT1.POST_DATE IS NULL) ");
                SqlQ.Append("AND IDHT.UNDWT_STATUS IN (SELECT STATUS_CODE FROM IL_DOC_STATUS_SETUP_T WHERE NVL(PERSISTENCY_FLAG,'N') = 'Y') ");
                SqlQ.Append(" AND NOT EXISTS (SELECT 'X' FROM TK_CLAIM_INTIMATION_T TCLM WHERE TCLM.ORG_ID=IDHT.ORG_ID AND TCLM.APPLICATION_ID=IDHT.APPLICATION_ID AND TCLM.POLICY_NO=IDHT.MASTER_REF_NO AND NVL(TCLM.CLAIM_STATUS,'Y') !='CA')");
                // This check takes the as-at date from the model, not from the header, and expects
                // it in dd/MM/yyyy form.
                SqlQ.Append(" AND CASE WHEN IDHT.UNDWT_STATUS IN (19,20,23) THEN MONTHS_BETWEEN (TO_DATE('").Append(SqlText(model.AsAtDate)).Append("','dd/MM/yyyy'),TRUNC(QRYB.CURRENT_STATUS_DATE)) ELSE 0 END <= 12");
                SqlQ.Append("ORDER BY IDHT.MASTER_REF_NO, IDAT.DUE_DATE ");
                SqlQ.Append(") ");

                SqlQ.Append("GROUP BY PARTNER_ID, CHANNEL_ID, MODEL_ID, AGENT_ID, MASTER_REF_NO, PERSISTENCY_YEAR");
                SqlQ.Append(" ORDER BY AGENT_ID, MASTER_REF_NO, PERSISTENCY_YEAR ");
                SqlQ.Append(") ");

                SqlQ.Append("WHERE PERSISTENCY_YEAR > 1 "); // Exclude PY1 from final results

                SqlQ.Append("GROUP BY PARTNER_ID, CHANNEL_ID, MODEL_ID, AGENT_ID, PERSISTENCY_YEAR ");
                DataTable DataTable = DB.ExecuteQuery(SqlQ.ToString(), command);

                // In edit mode all detail rows of this run are removed first, so the insert loop
                // below writes a fresh set.
                if (model.IsEditMode)
                {
                    StringBuilder query = new StringBuilder("DELETE FROM AM_PERSIST_PROCESS_DETAIL_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PROCESS_ID=").Append(model.ProcessId);
                    DB.ExecuteDML(query.ToString(), command);
                }
                // With no result rows, only the edit-mode delete above has touched existing
                // detail.
                if (DataTable.Rows.Count > 0)
                {
                    // Before inserting, removes every detail row, from any run and for every
                    // agent, that has the same org, partner, channel and model and a PROCESS_YEAR
                    // equal to the current calendar year. The IN over the same table amounts to
                    // matching on those columns.
                    StringBuilder SqlQRY = new StringBuilder("DELETE FROM AM_PERSIST_PROCESS_DETAIL_T WHERE (ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID) IN");
                    SqlQRY.Append(" (SELECT ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID FROM AM_PERSIST_PROCESS_DETAIL_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PARTNER_ID=").Append(PartnerId).Append(" AND CHANNEL_ID=").Append(ChannelId).Append(" AND MODEL_ID=").Append(ModelId).Append(" AND PROCESS_YEAR=").Append(DateTime.Now.Year).Append(")");
                    DB.ExecuteDML(SqlQRY.ToString(), command);
                    // Inserts one detail row per aggregated row. Each row carries this run's
                    // process id and a process year taken from the server clock's current year,
                    // not from the as-at date.
                    foreach (DataRow Row in DataTable.Rows)
                    {
                        string ACTUAL_POLICY_YEAR = Row["PERSISTENCY_YEAR"].ToString();
                        string TOTAL_COUNT = Row["TOTAL_COUNT"].ToString() ?? "0";
                        string PAID_COUNT = Row["PAID_COUNT"].ToString() ?? "0";
                        string AGENT_ID = Row["AGENT_ID"].ToString() ?? "0";
                        string DUE_CONTRIBUTION = Row["DUE_CONTRIBUTION"].ToString() ?? "0";
                        string RENEWED_CONTRIBUTION = Row["RENEWED_CONTRIBUTION"].ToString() ?? "0";
                        string CONTRIBUTION_PERSISTENCY_PERCENTAGE = Row["CONTRIBUTION_PERSISTENCY_PERCENTAGE"].ToString() ?? "0";

                        int TotalCount = TOTAL_COUNT.ToInt32();
                        int PaidCount = PAID_COUNT.ToInt32();
                        decimal PersistancyPercentage;
                        PersistancyPercentage = 0;
                        // Count persistency is paid policies over total policies times 100, and
                        // stays 0 when the total is 0.
                        if (TotalCount != 0)
                        {
                            PersistancyPercentage = ((decimal)PaidCount / (decimal)TotalCount) * 100;
                        }

                        StringBuilder ssql = new StringBuilder("INSERT INTO AM_PERSIST_PROCESS_DETAIL_T (ORG_ID, PROCESS_ID, AGENT_ID, PROCESS_YEAR, PERSISTENCY_YEAR, TOTAL_COUNT, PAID_COUNT, PERSISTENCY_PERCENTAGE, PARTNER_ID, CHANNEL_ID, MODEL_ID, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION,CONTRIBUTION_PERS_PERCENTAGE,CREATED_BY, CREATION_DATE) ");
                        // Math.Round on a decimal with no mode rounds half to even, unlike the
                        // Oracle ROUND used for the contribution figure: 1 of 8 gives 12.5 and
                        // stores 12, while 3 of 8 gives 37.5 and stores 38. The row's values go
                        // into the text unquoted, so they must be numeric.
                        ssql.Append("VALUES (").Append(model.OrgId).Append(",").Append(model.ProcessId).Append(",").Append(AGENT_ID).Append(",").Append(DateTime.Now.Year)
                            .Append(",").Append(ACTUAL_POLICY_YEAR).Append(",").Append(TOTAL_COUNT).Append(",").Append(PAID_COUNT).Append(",").Append(Math.Round(PersistancyPercentage, 0))
                            .Append(",").Append(PartnerId).Append(",").Append(ChannelId).Append(",").Append(ModelId).Append(",").Append(DUE_CONTRIBUTION)
                            .Append(",").Append(RENEWED_CONTRIBUTION).Append(",").Append(CONTRIBUTION_PERSISTENCY_PERCENTAGE).Append(",")
                            .Append("'").Append(UserGlobals.GetUserName()).Append("', ")
                            .Append(DBSyntax.GetSysdateSyntax()).Append(")");
                        DB.ExecuteDML(ssql.ToString(), command);
                    }
                }
            }
        }
        #endregion

        #region GetChildRecords

        /// <summary>
        /// Lists the commission detail rows of a production commission process, keyed by
        /// ProcessTypeId, adding agent and designation names. Outer joins keep rows whose agent or
        /// designation is not found, and rows come sorted by MASTER_REF_NO.
        /// </summary>
        public DataTable GetChildRecords(CommonParamsDataModel model)
        {
            DataTable dt = DB.ExecuteQuery("SELECT LEVEL_ID,AGENT_ID,MASTER_REF_NO FROM IL_PRODUCTION_COMM_PROCESS_T  WHERE PROCESS_ID=" + model.ProcessTypeId.ToString() + " AND ORG_ID=" + model.OrgId.ToString());
            StringBuilder query = new StringBuilder("SELECT IDACPT.MASTER_REF_NO,AGT.AGENT_NAME,ADT.DESIGNATION_NAME,IDACPT.CONTRIBUTION_PAID_AMT,IDACPT.COMMISSION_RATE");
            query.Append(" ,IDACPT.COMMISSION_AMOUNT,to_char(IDACPT.TRANSACTION_DATE,'dd-MM-yyyy') AS TRANSACTION_DATE FROM IL_PROD_COMM_PROCESS_DTL_T IDACPT LEFT OUTER JOIN AM_AGENT_T AGT ON IDACPT.AGENT_ID=AGT.AGENT_ID AND");
            query.Append(" IDACPT.ORG_ID=AGT.ORG_ID LEFT OUTER JOIN AM_DESIGNATION_T ADT");
            query.Append(" ON IDACPT.DESIGNATION_ID=ADT.DESIGNATION_ID AND IDACPT.ORG_ID=ADT.ORG_ID");
            query.Append(" WHERE IDACPT.ORG_ID = ").Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.ProcessTypeId);
            query.Append(" ORDER BY IDACPT.MASTER_REF_NO");
            DataTable cmdResult = DB.ExecuteQuery(query.ToString());
            return cmdResult;
        }

        #endregion
        #region CheckFlag

        /// <summary>
        /// Returns the value of one flag column of a run, keyed by model.PROCESS_ID.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            // The column name is placed into the SELECT text, so it must pass IsColumnName first.
            // A failing name returns a new table with no columns and no rows, and no query runs.
            if (!IsColumnName(model.RecordType))
            {
                return new DataTable();
            }
            StringBuilder SqlQ = new StringBuilder("SELECT ").Append(model.RecordType).Append(" FROM AM_PERSISTANCY_PROCESS_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PROCESS_ID=").Append(model.PROCESS_ID);
            return DB.ExecuteQuery(SqlQ.ToString());
        }

        #endregion

        #region Beforepost

        /// <summary>
        /// Returns the stored header values of one run, keyed by model.PROCESS_ID, with process and
        /// as-at dates as dd-MM-yyyy text.
        /// </summary>
        public DataTable PreloadMasterValues(CommonParamsDataModel model)
        {
            StringBuilder Query = new StringBuilder("Select TO_CHAR(PROCESS_DATE,'dd-MM-yyyy') AS PROCESS_DATE,TO_CHAR(AS_AT_DATE,'dd-MM-yyyy') AS_AT_DATE,PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID FROM AM_PERSISTANCY_PROCESS_T WHERE ORG_ID = ").Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.PROCESS_ID);
            return DB.ExecuteQuery(Query.ToString());
        }


        /// <summary>
        /// Lists every partner id and name in the organisation.
        /// </summary>
        public DataTable GetPartner(CommonParamsDataModel model)
        {

            StringBuilder Query = new StringBuilder("Select PARTNER_ID,PARTNER_NAME FROM AM_PARTNER_T WHERE ORG_ID=" + model.OrgId.ToString());
            return DB.ExecuteQuery(Query.ToString());
        }

        #endregion Beforepost
        #region GetLookUpDtails

        /// <summary>
        /// Lists the organisation's runs with partner, channel, model and agent names and both
        /// flags. As-at and process dates come back both raw and as dd-MM-yyyy text. Left joins
        /// keep a run when a name is missing.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            List<OracleParameter> Parameters = new List<OracleParameter>();

            StringBuilder SqlQuery = new StringBuilder(" SELECT  ");
            SqlQuery.Append(" APPT.ORG_ID,APPT.PROCESS_ID,APPT.PARTNER_ID,APT.PARTNER_NAME,APPT.CHANNEL_ID,ADCT.CHANNEL_NAME,APPT.MODEL_ID ");
            SqlQuery.Append(" ,ACMT.MODEL_NAME,APPT.LOCK_FLAG,APPT.POST_FLAG,APPT.PROCESS_DATE,APPT.AS_AT_DATE,APPT.AGENT_ID,AGT.AGENT_NAME,TO_CHAR(APPT.AS_AT_DATE,'dd-MM-yyyy') AS_A_DATE,TO_CHAR(APPT.PROCESS_DATE,'dd-MM-yyyy') PROCESS_DATE_NEW ");
            SqlQuery.Append("  FROM AM_PERSISTANCY_PROCESS_T APPT  ");
            SqlQuery.Append("  LEFT JOIN AM_PARTNER_T APT ON  ");
            SqlQuery.Append("  APT.PARTNER_ID = APPT.PARTNER_ID AND  ");
            SqlQuery.Append("  APT.ORG_ID = APPT.ORG_ID ");
            SqlQuery.Append("  LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON  ");
            SqlQuery.Append("  ADCT.CHANNEL_ID = APPT.CHANNEL_ID AND  ");
            SqlQuery.Append("  ADCT.ORG_ID = APPT.ORG_ID ");
            // The model join also needs the channel matched through ADCT, so when the channel
            // lookup finds nothing the model name is null as well.
            SqlQuery.Append("  LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON  ");
            SqlQuery.Append("  ACMT.MODEL_ID = APPT.MODEL_ID AND  ");
            SqlQuery.Append("  ACMT.CHANNEL_ID=ADCT.CHANNEL_ID AND  ");
            SqlQuery.Append("  ACMT.ORG_ID = APPT.ORG_ID  ");
            SqlQuery.Append("  LEFT JOIN AM_AGENT_T AGT ON  ");
            SqlQuery.Append("  AGT.ORG_ID = APPT.ORG_ID AND  ");
            SqlQuery.Append("  AGT.AGENT_ID = APPT.AGENT_ID ");
            SqlQuery.Append("  WHERE APPT.ORG_ID = '");
            SqlQuery.Append(model.OrgId);
            SqlQuery.Append("'");

            // The process-date range applies only when both dates are given, and BETWEEN includes
            // both ends. A single date adds no filter.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                SqlQuery.Append(" AND APPT.PROCESS_DATE BETWEEN TO_DATE(:P_FROM_DATE");
                Parameters.Add(new OracleParameter("P_FROM_DATE", model.FromDate));
                SqlQuery.Append(",'" + DateFormats.DD_MM_YYYY + "') AND TO_DATE(:P_TO_DATE");
                Parameters.Add(new OracleParameter("P_TO_DATE", model.ToDate));
                SqlQuery.Append(",'" + DateFormats.DD_MM_YYYY + "')");
            }

            return DB.ExecuteQuery(SqlQuery.ToString(), Parameters.ToArray());
        }


        /// <summary>
        /// Publishes one run's detail rows into the agent persistency table and three rollups, all
        /// on the caller's command. Existing rows with the same keys are deleted first, so posting
        /// the same run twice does not double the rows. The run is chosen by ProcessTypeId.
        /// </summary>
        public string UpdateMainProcess(CommonParamsDataModel model, OracleCommand command)
        {

            DeleteBeforePosting(model, command);

            // Detail rows are copied as they are into AM_AGENT_PERSISTENCY_T, stamped with the
            // posting user and date.
            StringBuilder SqlString = new StringBuilder("INSERT INTO AM_AGENT_PERSISTENCY_T (ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID,PERSISTENCY_YEAR,TOTAL_COUNT,PAID_COUNT,PERSISTENCY_PERCENTAGE,RENEWED_CONTRIBUTION,DUE_CONTRIBUTION,CONTRIBUTION_PERS_PERCENTAGE,CREATED_BY,CREATION_DATE)");
            SqlString.Append(" (SELECT ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID,PERSISTENCY_YEAR,TOTAL_COUNT,PAID_COUNT,PERSISTENCY_PERCENTAGE,RENEWED_CONTRIBUTION,DUE_CONTRIBUTION,CONTRIBUTION_PERS_PERCENTAGE,")
                .Append("'").Append(UserGlobals.GetUserName()).Append("' CREATED_BY,").Append(DBSyntax.GetSysdateSyntax()).Append(" CREATION_DATE ")
                .Append("FROM AM_PERSIST_PROCESS_DETAIL_T ")
                .Append("WHERE ORG_ID=").Append(model.OrgId).Append(" AND PROCESS_ID=").Append(model.ProcessTypeId).Append(")");
            DB.ExecuteDML(SqlString.ToString(), command);
            // LV1 totals per agent, process year and persistency year across partners, channels
            // and models. Percentages are recomputed from the summed counts and contributions
            // rather than averaged from stored ones, and they are not rounded. Detail rows of 3/4
            // and 1/2 give 4/6, about 66.67, where their average would be 62.5. Zero totals give
            // 0.
            StringBuilder SqlString1 = new StringBuilder("INSERT INTO AM_AGENT_PERSISTENCY_LV1_T (ORG_ID,PROCESS_YEAR,AGENT_ID,PERSISTENCY_YEAR,TOTAL_COUNT,PAID_COUNT,PERSISTENCY_PERCENTAGE,RENEWED_CONTRIBUTION,DUE_CONTRIBUTION,CONTRIBUTION_PERS_PERCENTAGE,CREATED_BY,CREATION_DATE)");
            SqlString1.Append(" (SELECT ORG_ID,PROCESS_YEAR,AGENT_ID,PERSISTENCY_YEAR,SUM(TOTAL_COUNT),SUM(PAID_COUNT),")
                .Append("CASE WHEN SUM(TOTAL_COUNT)=0 THEN 0 ELSE SUM(PAID_COUNT)/SUM(TOTAL_COUNT)*100 END AS COUNT_PERSISTENCY_PERCENTAGE,")
                .Append("SUM(RENEWED_CONTRIBUTION),SUM(DUE_CONTRIBUTION),")
                .Append("CASE WHEN SUM(DUE_CONTRIBUTION)=0 THEN 0 ELSE SUM(RENEWED_CONTRIBUTION)/SUM(DUE_CONTRIBUTION)*100 END AS CONTRIBUTION_PERSISTENCY_PERCENTAGE,")
                .Append("'").Append(UserGlobals.GetUserName()).Append("' CREATED_BY,").Append(DBSyntax.GetSysdateSyntax()).Append(" CREATION_DATE ")
                .Append("FROM AM_PERSIST_PROCESS_DETAIL_T ")
                .Append("WHERE ORG_ID=").Append(model.OrgId).Append(" AND PROCESS_ID=").Append(model.ProcessTypeId)
                .Append(" GROUP BY ORG_ID,PROCESS_YEAR,AGENT_ID,PERSISTENCY_YEAR").Append(")");
            DB.ExecuteDML(SqlString1.ToString(), command);


            // LV2 uses the same sums and ratios, grouped by partner as well.
            StringBuilder SqlString2 = new StringBuilder("INSERT INTO AM_AGENT_PERSISTENCY_LV2_T (ORG_ID,PROCESS_YEAR,PARTNER_ID,AGENT_ID,PERSISTENCY_YEAR,TOTAL_COUNT,PAID_COUNT,PERSISTENCY_PERCENTAGE,RENEWED_CONTRIBUTION,DUE_CONTRIBUTION,CONTRIBUTION_PERS_PERCENTAGE,CREATED_BY,CREATION_DATE)");
            SqlString2.Append(" (SELECT ORG_ID,PROCESS_YEAR,PARTNER_ID,AGENT_ID,PERSISTENCY_YEAR,SUM(TOTAL_COUNT),SUM(PAID_COUNT),")
                .Append("CASE WHEN SUM(TOTAL_COUNT)=0 THEN 0 ELSE SUM(PAID_COUNT)/SUM(TOTAL_COUNT)*100 END AS COUNT_PERSISTENCY_PERCENTAGE,")
                .Append("SUM(RENEWED_CONTRIBUTION),SUM(DUE_CONTRIBUTION),")
                .Append("CASE WHEN SUM(DUE_CONTRIBUTION)=0 THEN 0 ELSE SUM(RENEWED_CONTRIBUTION)/SUM(DUE_CONTRIBUTION)*100 END AS CONTRIBUTION_PERSISTENCY_PERCENTAGE,")
                .Append("'").Append(UserGlobals.GetUserName()).Append("' CREATED_BY,").Append(DBSyntax.GetSysdateSyntax()).Append(" CREATION_DATE ")
                .Append("FROM AM_PERSIST_PROCESS_DETAIL_T ")
                .Append("WHERE ORG_ID=").Append(model.OrgId).Append(" AND PROCESS_ID=").Append(model.ProcessTypeId)
                .Append(" GROUP BY ORG_ID,PROCESS_YEAR,PARTNER_ID,AGENT_ID,PERSISTENCY_YEAR").Append(")");
            DB.ExecuteDML(SqlString2.ToString(), command);


            // LV3 groups by partner and channel as well. Model is not a key at any rollup level.
            StringBuilder SqlString3 = new StringBuilder("INSERT INTO AM_AGENT_PERSISTENCY_LV3_T (ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,AGENT_ID,PERSISTENCY_YEAR,TOTAL_COUNT,PAID_COUNT,PERSISTENCY_PERCENTAGE,RENEWED_CONTRIBUTION,DUE_CONTRIBUTION,CONTRIBUTION_PERS_PERCENTAGE,CREATED_BY,CREATION_DATE)");
            SqlString3.Append(" (SELECT ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,AGENT_ID,PERSISTENCY_YEAR,SUM(TOTAL_COUNT),SUM(PAID_COUNT),")
                .Append("CASE WHEN SUM(TOTAL_COUNT)=0 THEN 0 ELSE SUM(PAID_COUNT)/SUM(TOTAL_COUNT)*100 END AS COUNT_PERSISTENCY_PERCENTAGE,")
                .Append("SUM(RENEWED_CONTRIBUTION),SUM(DUE_CONTRIBUTION),")
                .Append("CASE WHEN SUM(DUE_CONTRIBUTION)=0 THEN 0 ELSE SUM(RENEWED_CONTRIBUTION)/SUM(DUE_CONTRIBUTION)*100 END AS CONTRIBUTION_PERSISTENCY_PERCENTAGE,")
                .Append("'").Append(UserGlobals.GetUserName()).Append("' CREATED_BY,").Append(DBSyntax.GetSysdateSyntax()).Append(" CREATION_DATE ")
                .Append("FROM AM_PERSIST_PROCESS_DETAIL_T ")
                .Append("WHERE ORG_ID=").Append(model.OrgId).Append(" AND PROCESS_ID=").Append(model.ProcessTypeId)
                .Append(" GROUP BY ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,AGENT_ID,PERSISTENCY_YEAR").Append(")");
            DB.ExecuteDML(SqlString3.ToString(), command);
            return "Record Has Been Posted";

        }
        /// <summary>
        /// Clears the rows UpdateMainProcess is about to insert, matching each target table on the
        /// key columns it shares with this run's detail rows. It has to run before the inserts.
        /// </summary>
        private void DeleteBeforePosting(CommonParamsDataModel model, OracleCommand command)
         {
            // Each agent's detail key removes every AM_AGENT_PERSISTENCY_T row with the same org,
            // process year, partner, channel, model and agent, whichever run created it.
            StringBuilder Sqlstring = new StringBuilder("DELETE FROM AM_AGENT_PERSISTENCY_T WHERE (ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID) IN");
            Sqlstring.Append(" (SELECT ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID FROM AM_PERSIST_PROCESS_DETAIL_T WHERE ORG_ID = ")
                .Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.ProcessTypeId).Append(")");
            DB.ExecuteDML(Sqlstring.ToString(), command);
            // LV1 is matched on org, process year and agent only, so an agent's LV1 rows for that
            // year are cleared whatever partner or channel they came from.
            StringBuilder Sqlstring1 = new StringBuilder("DELETE FROM AM_AGENT_PERSISTENCY_LV1_T WHERE (ORG_ID,PROCESS_YEAR,AGENT_ID) IN");
            Sqlstring1.Append(" (SELECT ORG_ID,PROCESS_YEAR,AGENT_ID FROM AM_PERSIST_PROCESS_DETAIL_T WHERE ORG_ID=")
                .Append(model.OrgId).Append(" AND PROCESS_ID=").Append(model.ProcessTypeId).Append(")");
            DB.ExecuteDML(Sqlstring1.ToString(), command);
            // LV2 is matched on org, process year, partner and agent, so rows for other channels
            // under the same partner and agent are cleared too.
            StringBuilder Sqlstring2 = new StringBuilder("DELETE FROM AM_AGENT_PERSISTENCY_LV2_T WHERE (ORG_ID,PROCESS_YEAR,PARTNER_ID,AGENT_ID) IN");
            Sqlstring2.Append(" (SELECT ORG_ID,PROCESS_YEAR,PARTNER_ID,AGENT_ID FROM AM_PERSIST_PROCESS_DETAIL_T WHERE ORG_ID = ")
                .Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.ProcessTypeId).Append(")");
            DB.ExecuteDML(Sqlstring2.ToString(), command);
            StringBuilder Sqlstring3 = new StringBuilder("DELETE FROM AM_AGENT_PERSISTENCY_LV3_T WHERE (ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,AGENT_ID) IN");
            Sqlstring3.Append(" (SELECT ORG_ID,PROCESS_YEAR,PARTNER_ID,CHANNEL_ID,AGENT_ID FROM AM_PERSIST_PROCESS_DETAIL_T WHERE ORG_ID = ")
                .Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.ProcessTypeId).Append(")");
            DB.ExecuteDML(Sqlstring3.ToString(), command);


        }

        #endregion GetLookUpDtails
        #region Get Documentno
        /// <summary>
        /// Returns the highest COMMISSION_CYCLE_ID recorded for the organisation. The aggregate
        /// always yields exactly one row, so Rows[0] exists.
        /// </summary>
        internal int GetMaxIlDocNo(int OrgId, OracleCommand command)
        {
            // The MAX is wrapped in DBSyntax.NVL with a 0 default, so an organisation with no
            // cycles yields 0 rather than null.
            StringBuilder Query = new StringBuilder("SELECT to_number(").Append(DBSyntax.NVL).Append("(MAX(COMMISSION_CYCLE_ID),0)) FROM IL_DOC_COMMISSION_CYCLE_T").Append(" WHERE ORG_ID=").Append(OrgId);
            DataTable Result = DB.ExecuteQuery(Query.ToString(), command);
            // int.Parse throws if the returned text is not a whole number.
            int ICycleId = int.Parse(Result.Rows[0][0].ToString());

            return ICycleId;
        }
        #endregion

    }
}
