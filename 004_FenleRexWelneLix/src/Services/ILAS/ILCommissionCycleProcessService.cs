/*
 * Runs a commission cycle batch workflow against Oracle. It reads outstanding commission lines
 * from IL_DOC_COMMISSION_CYCLE_T, saves chosen lines into a batch in IL_COMM_CYCLE_DETAIL under a
 * header in IL_COMM_CYCLE_HEADER_T, edits or removes those lines, and puts documents on hold or
 * releases them. Posting goes through UpdateILCommisionHeader, which checks holds, adds each
 * payment to the document's settled amount, groups lines by agent and sign, updates the header
 * flags and dates, and calls CreateAdvice to write GL advices and vouchers. Read methods return
 * DataTables. Write methods run their statements inside a TransactionHandler body that shares one
 * OracleCommand. A saved line's S_NO holds the SERIAL_NO of its source document row, and the
 * lookup uses this link to hide lines already in a batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Operations;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Has no fields, so every call depends only on its arguments. Each public write method builds
    /// its own TransactionHandler and sends all its statements through the OracleCommand that
    /// handler supplies. CreateAdvice and GetCycleRow instead take the caller's command, so their
    /// work becomes part of the posting run in UpdateILCommisionHeader.
    /// </summary>
    public class ILCommissionCycleProcessService
    {

        #region UnlockRecord
        /// <summary>
        /// Sets LOCK_FLAG to 'N' on the one header row picked out by org, branch and batch number.
        /// Only the flag changes; the batch's detail lines and posting state are left as they are.
        /// </summary>
        public void UnlockRecord(CommisionCycleProcessHeader record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {

                // The key values are appended straight into the SQL text. ORG_ID and BRANCH_ID go
                // in as bare numbers, while BATCH_NO is wrapped in quotes and compared as a
                // string.
                StringBuilder query = new StringBuilder("update IL_COMM_CYCLE_HEADER_T SET ");
                query.Append("LOCK_FLAG='N' ");
                query.Append("where ORG_ID=").Append(record.ORG_ID).Append("  ");
                query.Append("and BRANCH_ID=").Append(record.BRANCH_ID).Append("  ");
                query.Append("AND BATCH_NO='").Append(record.BATCH_NO).Append("'  ");

                DB.ExecuteDML(query.ToString(), command);
            };

            transactionHandler.ExecuteTransaction(transactionBody);
        }
        #endregion

        #region CheckHoldFlagOnLock
        /// <summary>
        /// Runs through every detail line of the header and looks up the hold flag of its source
        /// document row. It throws on the first line that is on hold, so the later lines are never
        /// checked. If Details is empty, the method finds nothing and returns normally. The method
        /// only reads data and never changes anything.
        /// </summary>
        public void CheckHoldFlagOnLock(CommisionCycleProcessHeader record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                Dictionary<string, List<CommmisionCycleProcessDetailModel>> postiveList = new Dictionary<string, List<CommmisionCycleProcessDetailModel>>();
                Dictionary<string, List<CommmisionCycleProcessDetailModel>> NegativeList = new Dictionary<string, List<CommmisionCycleProcessDetailModel>>();

                foreach (CommmisionCycleProcessDetailModel obj in record.Details)
                {
                    string HOLD_FLAG = "";
                    OracleParameter[] holdParams = {
                        new OracleParameter("ORG_ID", record.ORG_ID),
                        new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                        new OracleParameter("DOC_REFERENCE_NO", obj.DOC_REFERENCE_NO),
                        new OracleParameter("INSTALLMENT_NO", obj.INSTALLMENT_NO),
                        new OracleParameter("DOCUMENT_TYPE", obj.DOCUMENT_TYPE),
                        new OracleParameter("ENDORSEMENT_NO", obj.ENDORSEMENT_NO),
                        new OracleParameter("AGENT_CODE", obj.AGENT_CODE) };
                    // NVL turns a null HOLD_FLAG into 'N'. Only a stored 'Y' blocks the lock; any
                    // other value lets the line pass.
                    StringBuilder holdCheckQuery = new StringBuilder("Select " + DBSyntax.NVL + "(HOLD_FLAG,'N') AS HOLD_FLAG FROM IL_DOC_COMMISSION_CYCLE_T  ");
                    holdCheckQuery.Append("where ORG_ID=:ORG_ID  ");
                    holdCheckQuery.Append("and BRANCH_ID=:BRANCH_ID  ");
                    holdCheckQuery.Append("AND DOC_REFERENCE_NO=:DOC_REFERENCE_NO  ");
                    holdCheckQuery.Append("AND INSTALLMENT_NO=:INSTALLMENT_NO  ");
                    holdCheckQuery.Append("AND DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
                    holdCheckQuery.Append("AND ENDORSEMENT_NO=:ENDORSEMENT_NO  ");
                    holdCheckQuery.Append("AND AGENT_CODE=:AGENT_CODE  ");

                    DataTable holdcheck = DB.ExecuteQuery(holdCheckQuery.ToString(), holdParams, command);

                    // If no source row matches the seven keys, HOLD_FLAG stays an empty string and
                    // the line is treated as not held.
                    if (holdcheck.Rows.Count > 0)
                    {
                        DataRow dr = holdcheck.Rows[0];
                        HOLD_FLAG = dr["HOLD_FLAG"].ToString();
                    }

                    // A held document ends the whole transaction body with a CustomException. The
                    // caller gets the message instead of a lock.
                    if (HOLD_FLAG == "Y")
                    {
                        throw new CustomException("Document Is Hold Commision Cannot Be Lock!");
                    }
                }
            };

            transactionHandler.ExecuteTransaction(transactionBody);
        }
        #endregion

        #region  GetSavedDetail
        /// <summary>
        /// Returns the saved lines of one batch with each line's agent name. The inner join to
        /// AM_AGENT_T drops any line whose AGENT_CODE has no matching agent in the same org.
        /// </summary>
        public System.Data.DataTable GetSavedDetail(CommisionCycleProcessHeader record)
        {
            string tables = "IL_COMM_CYCLE_DETAIL a inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID)";
            string fields = "rownum as sr_no,a.*, b.AGENT_NAME";
            // The filter values are concatenated into the SQL. BATCH_NO is unquoted here, so it is
            // compared as a number. This is unlike UnlockRecord, which compares it as a string.
            string where = " where a.ORG_ID=" + record.ORG_ID.ToString() + " and a.BRANCH_ID=" + record.BRANCH_ID.ToString() + " and a.record_type='O'  AND a.BATCH_NO=" + record.BATCH_NO.ToString() + " ";
            string sql = new StringBuilder("select ").Append(fields).Append(" from ").Append(tables).Append(" ").Append(where).ToString();

            return DB.ExecuteQuery(sql);
        }
        #endregion

        #region GetLookUpFormEntry
        /// <summary>
        /// Builds the candidate lines that can be added to a commission batch. Each document
        /// commission row comes with its agent and its matching allocation-detail row (dc), if one
        /// exists. It also gets its designation, allocation type and allocation header (docalo).
        /// The query keeps only rows with a non-zero gross contribution and a non-zero outstanding
        /// amount. Optional filters narrow the result by batch, channel, channel model and
        /// transaction-date range.
        /// </summary>
        public DataTable GetCommissionCycleData(CommisionCycleProcessHeader model)
        {
            StringBuilder query = new StringBuilder("select ");
            query.Append(" rownum as sr_no,a.SERIAL_NO, a.COMMISSION_CYCLE_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE");
            query.Append(",a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR");
            query.Append(", a.ISSUE_COUNT  ,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.INSTALLMENT_NO,a.AGENT_CODE,a.COMMISSION_RATE");
            query.Append(",a.COMMISSION_FLAT_AMT,a.COMMISSION_AMOUNT,a.AGENCY_TYPE,a.SHARES,a.GROSS_CONTRIBUTION,a.ACTIVITY_TYPE");
            query.Append(",a.COMM_PERCENT_SHARE,b.AGENT_NAME,a.DOC_REFERENCE_NO,a.COMM_SETTLED,a.HOLD_COMMENT,a.RELEASE_COMMENT," + DBSyntax.NVL + "(a.HOLD_FLAG,'N') HOLD_FLAG");
            // COMM_PAYBLE scales the commission by the share of contribution received, rounded to
            // whole units. For example, commission 1000 with 600 received out of a gross of 2000
            // gives round(1000*600/2000) = 300.
            query.Append(", a.CONTRIBUTION_RECEIVED,round((" + DBSyntax.NVL + "(a.COMMISSION_AMOUNT ,0)* " + DBSyntax.NVL + "(a.CONTRIBUTION_RECEIVED,0))/" + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0),0) COMM_PAYBLE");
            query.Append(",a.CHANNEL_ID,CHANNEL_MODEL_ID");
            // Comm_OS is the payable amount less what has already been settled or transferred. For
            // example, payable 300 with 100 settled and 50 transferred gives 150.
            query.Append(", round((" + DBSyntax.NVL + "(a.COMMISSION_AMOUNT ,0)* " + DBSyntax.NVL + "(a.CONTRIBUTION_RECEIVED,0))/" + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0),0)- " + DBSyntax.NVL + "(a.COMM_SETTLED,0)-" + DBSyntax.NVL + "(a.TRANSFERRED_COMM_AMOUNT,0) Comm_OS");
            // The nature label prefers the allocation-detail row's COMMISSION_NATURE and falls
            // back to the row's own CYCLE_NATURE. 'B' and 'O' become readable labels, and anything
            // else shows as N/A. The DESIGNATION_LEVEL, COMMISSION_NATURE and ADHOC_CONTRIBUTION
            // columns on the next line follow the same dc-first fallback.
            query.Append(",case when nvl(dc.COMMISSION_NATURE,a.CYCLE_NATURE) = 'B' then 'Basic' when nvl(dc.COMMISSION_NATURE,a.CYCLE_NATURE) ='O' then 'Overriding' else 'N/A' end as COMMISSION_NATURE_NAME ");
            query.Append(",case when a.AGENCY_TYPE = 'P' then 'Primary' when a.AGENCY_TYPE ='O' then 'Overriding' else 'N/A' end as AGENCY_TYPE_DESC");
            query.Append(",agds.DESIGNATION_NAME,b.AGENT_CODE,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC,alloc_type.TYPE_CODE ALLOCATION_TYPE,docalo.POLICY_YEAR,a.ALLOCATION_ID, NVL(DC.GROSS_CONTRIBUTION,a.GROSS_CONTRIBUTION) ADHOC_CONTRIBUTION,nvl(dc.DESIGNATION_LEVEL,CYCLE_LEVEL) DESIGNATION_LEVEL,nvl(dc.COMMISSION_NATURE,CYCLE_NATURE) COMMISSION_NATURE ");
            query.Append(" from IL_DOC_COMMISSION_CYCLE_T a ");
            query.Append(" inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID) ");
            query.Append(" INNER JOIN DOCUMENT_TYPE_SETUP_T d on (a.DOCUMENT_TYPE=d.DOCUMENT_TYPE and a.ORG_ID=d.ORG_ID) ");
            // This left join matches the allocation-detail row on the full document key, plus
            // channel, model, designation, agent, agency type, installment, allocation type, level
            // and the exact commission amount. If any of these differ, dc stays null and the
            // a-side values are used.
            query.Append(" left outer  join IL_DOC_ALLOC_DTL_COMM_T dc on (dc.BRANCH_ID=a.BRANCH_ID and dc.ORG_ID=a.ORG_ID and dc.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE ");
            query.Append(" and dc.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and dc.TAKAFUL_TYPE=a.TAKAFUL_TYPE and dc.DOCUMENT_TYPE=a.DOCUMENT_TYPE and dc.DOCUMENT_NO=a.DOCUMENT_NO ");
            query.Append(" and dc.RECORD_TYPE=a.RECORD_TYPE and dc.DOCUMENT_YEAR=a.DOCUMENT_YEAR and dc.ISSUE_COUNT=a.ISSUE_COUNT and dc.ENDORSEMENT_NO=a.ENDORSEMENT_NO ");
            query.Append(" and dc.APPLICATION_ID=a.APPLICATION_ID and dc.ALLOCATION_ID=a.ALLOCATION_ID \tAND dc.CHANNEL_ID=a.CHANNEL_ID AND a.CHANNEL_MODEL_ID=dc.MODEL_ID ");
            query.Append(" AND a.DESIGNATION=dc.DESIGNATION_ID AND a.AGENT_CODE=dc.AGENT_ID AND A.AGENCY_TYPE = dc.AGENCY_TYPE AND a.INSTALLMENT_NO =dc.INSTALLMENT_NO AND a.ALLOCATION_TYPE =dc.ALLOCATION_TYPE AND a.CYCLE_LEVEL=dc.DESIGNATION_LEVEL and a.COMMISSION_AMOUNT = dc.COMMISSION_AMOUNT) ");
            // The designation lookup uses dc's org and designation when dc matched, and the row's
            // own values otherwise. So DESIGNATION_NAME is filled even when no allocation-detail
            // row exists.
            query.Append(" left outer  join AM_DESIGNATION_T agds on(nvl(dc.ORG_ID,a.ORG_ID) = agds.ORG_ID and nvl(dc.DESIGNATION_ID,a.DESIGNATION) = agds.DESIGNATION_ID) ");
            // The allocation type lookup uses the same dc-first fallback, giving ALLOCATION_TYPE
            // and its description.
            query.Append(" left outer join IL_ALLOC_TYPE_SETUP_T alloc_type ON (NVL(dc.ORG_ID,a.ORG_ID) = alloc_type.ORG_ID AND NVL(DC.ALLOCATION_TYPE,a.ALLOCATION_TYPE) = alloc_type.TYPE_CODE) ");
            // Joins the allocation header on the document key and allocation id. It supplies
            // POLICY_YEAR and the last fallback transaction date used by the date filter.
            query.Append(" left outer join IL_DOC_ALLOCATIONHD_T docalo ON (a.ORG_ID = docalo.ORG_ID AND  docalo.BRANCH_ID=a.BRANCH_ID and docalo.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE ");
            query.Append(" and docalo.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and docalo.TAKAFUL_TYPE=a.TAKAFUL_TYPE and docalo.DOCUMENT_TYPE=a.DOCUMENT_TYPE and docalo.DOCUMENT_NO=a.DOCUMENT_NO ");
            query.Append(" and docalo.RECORD_TYPE=a.RECORD_TYPE and docalo.DOCUMENT_YEAR=a.DOCUMENT_YEAR and docalo.ISSUE_COUNT=a.ISSUE_COUNT and docalo.ENDORSEMENT_NO=a.ENDORSEMENT_NO ");
            query.Append(" and docalo.APPLICATION_ID=a.APPLICATION_ID and docalo.ALLOCATION_ID=a.ALLOCATION_ID )");
            // Rows whose gross contribution is null or zero are removed here, so the division by
            // GROSS_CONTRIBUTION in the outstanding test only sees non-zero values. ORG_ID is
            // compared as a quoted string and BRANCH_ID as a number.
            query.Append("where a.ORG_ID='" + model.ORG_ID.ToString() + "' and a.BRANCH_ID=" + model.BRANCH_ID.ToString() + " and a.record_type='O' and " + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0)<>0 ");
            // Repeats the Comm_OS expression so that only lines with something still outstanding,
            // positive or negative, are offered. A line that is fully settled (outstanding 0) is
            // left out.
            query.Append("and round((" + DBSyntax.NVL + "(a.COMMISSION_AMOUNT ,0)* " + DBSyntax.NVL + "(a.CONTRIBUTION_RECEIVED,0))/" + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0),0)- " + DBSyntax.NVL + "(a.COMM_SETTLED,0)-" + DBSyntax.NVL + "(a.TRANSFERRED_COMM_AMOUNT,0) <>0 ");

            // When a batch number is given, a line is hidden if an equal line is already saved in
            // that batch. This stops the same commission from being added to one batch twice. A
            // BATCH_NO of 0 skips this check, so every outstanding line is listed.
            if (model.BATCH_NO != 0)
            {
                // RD.S_NO is compared with a.SERIAL_NO. SaveDetail stores the source row's
                // SERIAL_NO in S_NO, which lets this test recognise lines already saved.
                query.Append(" AND NOT EXISTS (SELECT 'X' FROM IL_COMM_CYCLE_DETAIL RD WHERE RD.ORG_ID=a.ORG_ID AND RD.BRANCH_ID=a.BRANCH_ID AND a.SERIAL_NO=RD.S_NO ");
                query.Append(" and a.MAIN_PRODUCT_CODE=RD.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE=RD.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE=RD.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=RD.DOCUMENT_TYPE ");
                query.Append(" AND A.DOCUMENT_NO=RD.DOCUMENT_NO AND A.RECORD_TYPE=RD.RECORD_TYPE AND A.DOCUMENT_YEAR=RD.DOCUMENT_YEAR AND RD.ISSUE_COUNT=A.ISSUE_COUNT ");
                query.Append(" AND A.ENDORSEMENT_NO=RD.ENDORSEMENT_NO AND A.APPLICATION_ID=RD.APPLICATION_ID AND A.COMMISSION_CYCLE_ID=RD.COMMISSION_CYCLE_ID  AND A.CHANNEL_ID=RD.CHANNEL_ID ");
                query.Append(" AND A.CHANNEL_MODEL_ID=RD.CHANNEL_MODEL_ID AND A.AGENT_CODE=RD.AGENT_CODE AND  RD.BATCH_NO=");
                query.Append(model.BATCH_NO);
                query.Append(" AND a.ALLOCATION_TYPE = RD.ALLOCATION_TYPE AND a.CYCLE_LEVEL=RD.CYCLE_LEVEL AND a.INSTALLMENT_NO =RD.INSTALLMENT_NO AND a.ALLOCATION_ID=RD.ALLOCATION_ID AND agds.DESIGNATION_NAME=RD.DESIGNATION)");
            }

            // Channel and channel-model filters apply only when the id is positive, so 0 or a
            // negative value means no filter.
            if (model.CHANNEL_ID > 0)
            {
                query.Append(" AND a.CHANNEL_ID=" + model.CHANNEL_ID.ToString());
            }

            if (model.CHANNEL_MODEL_ID > 0)
            {
                query.Append(" AND a.CHANNEL_MODEL_ID=" + model.CHANNEL_MODEL_ID.ToString());
            }

            // The date filter is added only when both ends are given. A single bound on its own is
            // ignored. Any single quote in the input is doubled before it is placed in the
            // literal, and the text is parsed with DateFormats.DD_MM_YYYY.
            if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
            {
                // The date compared is the row's own TRANSACTION_DATE, otherwise dc's, otherwise
                // docalo's, truncated to the day. The range includes both ends. A row where all
                // three dates are null never matches.
                query.Append(" AND TRUNC(NVL(a.TRANSACTION_DATE,NVL(dc.TRANSACTION_DATE,docalo.TRANSACTION_DATE))) BETWEEN TO_DATE('" + model.DateFrom.ToLower().Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + model.DateTo.ToLower().Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "')");
            }
            return DB.ExecuteQuery(query.ToString());
        }
        #endregion

        #region GetCommissionCycleDetail
        /// <summary>
        /// Returns every column of the saved lines of one batch. The where clause is built by
        /// DB.GetWhereFromParam from the org, branch and batch parameters.
        /// </summary>
        public DataTable GetCommissionCycleDetail(CommonParamsDataModel model)
        {

            Oracle.ManagedDataAccess.Client.OracleParameter[] whereParams1 = { new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId),
                                                                                 new Oracle.ManagedDataAccess.Client.OracleParameter("BRANCH_ID", model.BranchId),
                                                                                 new Oracle.ManagedDataAccess.Client.OracleParameter("BATCH_NO", model.BatchNo) };

            string sql = "select * from IL_COMM_CYCLE_DETAIL " + DB.GetWhereFromParam(whereParams1);
            return DB.ExecuteQuery(sql, whereParams1);
        }
        #endregion

        #region GetLookUpForEntry
        /// <summary>
        /// Returns the saved lines of one batch for display, with agent name, allocation type
        /// description and readable nature and agency labels. Only rows with record_type 'O' are
        /// included.
        /// </summary>
        public DataTable GetLookUpForEntry(CommonParamsDataModel model)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] whereParams1 = { new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId),
                                                                                 new Oracle.ManagedDataAccess.Client.OracleParameter("BRANCH_ID", model.BranchId),
                                                                                 new Oracle.ManagedDataAccess.Client.OracleParameter("BATCH_NO", model.BatchNo) };

            StringBuilder query = new StringBuilder("select ");
            query.Append(" rownum as sr_no,a.CYCLE_LEVEL,a.BATCH_NO,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.DOCUMENT_YEAR,ENDORSEMENT_NO");
            query.Append(",DOC_REFERENCE_NO,INSTALLMENT_NO,b.AGENT_NAME,a.GROSS_CONTRIBUTION,COMMISSION_RATE,COMMISSION_FLAT_AMT,COMMISSION_AMOUNT");
            query.Append(",AGENCY_TYPE,a.AGENT_CODE,RECEIVED_AMOUNT,COMM_PAYABLE,COMM_SETTLED,COMM_PENDING,PAYMENT_AMOUNT,a.SERIAL_NO,a.CYCLE_TYPE, a.CYCLE_NATURE, a.CYCLE_LEVEL, a.ALLOCATION_TYPE,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC ");
            // The labels here come from the saved CYCLE_NATURE. 'B' becomes Basic, 'O' becomes
            // Overriding and anything else N/A.
            query.Append(",case when a.CYCLE_NATURE = 'B' then 'Basic' when a.CYCLE_NATURE ='O' then 'Overriding' else 'N/A' end as COMMISSION_NATURE_NAME ");
            // AGENCY_TYPE_DESC is derived from CYCLE_TYPE, not from the AGENCY_TYPE column. 'P'
            // becomes Primary and 'O' becomes Overriding.
            query.Append(",case when a.CYCLE_TYPE = 'P' then 'Primary' when a.CYCLE_TYPE ='O' then 'Overriding' else 'N/A' end as AGENCY_TYPE_DESC");
            query.Append(" from IL_COMM_CYCLE_DETAIL a ");
            // This is an inner join, so a saved line whose agent is missing from AM_AGENT_T is not
            // returned.
            query.Append(" inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID) ");
            query.Append(" left outer join IL_ALLOC_TYPE_SETUP_T alloc_type ON (a.ORG_ID = alloc_type.ORG_ID AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE) ");
            // The generated where clause is qualified with alias a. The record_type condition is
            // then added with a leading "and", so it depends on that where clause already being in
            // place.
            query.Append(DB.GetWhereFromParamWithAlias(whereParams1, "a"));
            query.Append(" and a.record_type='O' ");

            return DB.ExecuteQuery(query.ToString(), whereParams1);
        }
        #endregion

        #region LookUp
        /// <summary>
        /// Lists the batch headers of an org and branch, newest batch number first. Each header
        /// carries the total payment amount of its lines, its flags, formatted dates and allocation
        /// type description. Optional filters narrow the list by channel, model and creation-date
        /// range.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {

            OracleParameter[] whereParams1 = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId) };


            StringBuilder query = new StringBuilder("select ");
            // NVL around the sum makes a batch with no lines, or only null payments, report 0. For
            // example, lines of 300 and 200 give PAYMENT_AMOUNT 500. LOCK_FLAG and POST_FLAG
            // default to 'N' when null.
            query.Append(DBSyntax.NVL + "(sum(D.PAYMENT_AMOUNT),0) PAYMENT_AMOUNT,R.BATCH_NO,R.BATCH_NAME,R.DESCRIPTION,to_char(R.BATCH_DATE,'DD-MM-yyyy') BATCH_DATE");
            query.Append(",to_char(R.BATCH_DATE,'yyyy-MM-DD') BATCH_DATE_DISPLAY,NVL(R.LOCK_FLAG,'N') LOCK_FLAG,NVL(R.POST_FLAG,'N') POST_FLAG,to_char(R.CREATION_DATE,'yyyy-MM-DD') CREATION_DATE ");
            query.Append(",R.POSTED_USER_NAME,to_char(R.POST_DATE,'yyyy-MM-DD') POST_DATE,R.CREATED_BY,to_char(R.FROM_DATE,'yyyy-MM-DD') FROM_DATE,to_char(R.TO_DATE,'yyyy-MM-DD') TO_DATE, R.ALLOCATION_TYPE, alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC ");
            query.Append(" from IL_COMM_CYCLE_HEADER_T R ");
            // The left join keeps headers that have no saved lines yet. Such headers still appear,
            // with PAYMENT_AMOUNT 0.
            query.Append(" LEFT OUTER JOIN IL_COMM_CYCLE_DETAIL D ON (D.ORG_ID=R.ORG_ID and R.BRANCH_ID =D.BRANCH_ID and R.BATCH_NO=D.BATCH_NO) ");
            query.Append(" left outer join IL_ALLOC_TYPE_SETUP_T alloc_type ON (R.ORG_ID = alloc_type.ORG_ID AND R.ALLOCATION_TYPE = alloc_type.TYPE_CODE) ");
            query.Append(DB.GetWhereFromParamWithAlias(whereParams1, "R"));

            if (model.ChannelId > 0)
            {
                query.Append(" AND R.CHANNEL_ID=" + model.ChannelId.ToString());
            }

            if (model.ModelId > 0)
            {
                query.Append(" AND R.MODEL_ID=" + model.ModelId.ToString());
            }

            // Both dates must be present for this filter to apply. It matches on the header's
            // creation day, both ends included, using the same quote doubling and DD_MM_YYYY
            // parsing as the candidate lookup.
            if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
            {
                query.Append(" AND TRUNC(R.CREATION_DATE) BETWEEN TO_DATE('" + model.DateFrom.ToLower().Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + model.DateTo.ToLower().Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "')");
            }
            // Every non-aggregated header column in the select list, and the allocation type
            // description, must appear here. A column added to the select has to be added to this
            // list too, or the query fails.
            query.Append(" group by R.BATCH_NO,R.BATCH_NAME,R.DESCRIPTION,R.BATCH_DATE,R.LOCK_FLAG,R.POST_FLAG,R.CREATION_DATE ,R.POSTED_USER_NAME,R.POST_DATE,R.CREATED_BY,R.FROM_DATE,R.TO_DATE, R.ALLOCATION_TYPE,alloc_type.TYPE_DESC ");
            query.Append(" ORDER BY R.BATCH_NO DESC");
            return DB.ExecuteQuery(query.ToString(), whereParams1);

        }
        #endregion

        #region GetSavedHeader
        /// <summary>
        /// Reads one batch header by org, branch and batch number for editing. Dates come back as
        /// text in two forms, and LOCK_FLAG and POST_FLAG are returned as stored, with no null
        /// default.
        /// </summary>
        public DataTable GetSavedHeader(CommonParamsDataModel model)
        {

            OracleParameter[] whereParams1 = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId), new OracleParameter("BATCH_NO", model.BatchNo) };


            StringBuilder query = new StringBuilder("select ");
            query.Append("rownum as sr_no,R.BATCH_NO,R.BATCH_NAME,R.DESCRIPTION");
            // BATCH_DATE is returned in the DateFormats.DD_MM_YYYY pattern, and BATCH_DATE_DISPLAY
            // as year-month-day. Both are built from the same column.
            query.Append(",to_char(R.BATCH_DATE,'" + DateFormats.DD_MM_YYYY + "') BATCH_DATE");
            query.Append(",to_char(R.BATCH_DATE,'yyyy-MM-DD') BATCH_DATE_DISPLAY");
            query.Append(",to_char(R.FROM_DATE,'" + DateFormats.DD_MM_YYYY + "') FROM_DATE");
            query.Append(",to_char(R.TO_DATE,'" + DateFormats.DD_MM_YYYY + "') TO_DATE");
            query.Append(",R.LOCK_FLAG,R.POST_FLAG");
            query.Append(",to_char(R.CREATION_DATE,'yyyy-MM-DD') CREATION_DATE ");
            query.Append(",R.POSTED_USER_NAME,to_char(R.POST_DATE,'yyyy-MM-DD') POST_DATE");
            query.Append(",R.CREATED_BY,ALLOCATION_TYPE,CHANNEL_ID,MODEL_ID ");
            query.Append(" from IL_COMM_CYCLE_HEADER_T R");
            query.Append(DB.GetWhereFromParamWithAlias(whereParams1, "R"));
            return DB.ExecuteQuery(query.ToString(), whereParams1);

        }
        #endregion

        #region CheckHEADERLOCKFLAG
        /// <summary>
        /// Returns a one-column table holding the batch's LOCK_FLAG, with null read as 'N'. If the
        /// header does not exist, the table has no rows, so callers must check the row count before
        /// reading.
        /// </summary>
        public DataTable CheckHeaderLockFlag(CommonParamsDataModel model)
        {

            OracleParameter[] whereParams1 = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId), new OracleParameter("BATCH_NO", model.BatchNo) };


            StringBuilder query = new StringBuilder("select NVL(LOCK_FLAG,'N') LOCK_FLAG from IL_COMM_CYCLE_HEADER_T R");
            query.Append(DB.GetWhereFromParamWithAlias(whereParams1, "R"));
            return DB.ExecuteQuery(query.ToString(), whereParams1);


        }
        #endregion

        #region SaveDetail
        /// <summary>
        /// Appends the header's detail lines to the batch in IL_COMM_CYCLE_DETAIL inside one
        /// transaction. Each line gets a new SERIAL_NO that continues from the batch's current
        /// highest value. Each line also keeps its source row's SERIAL_NO in S_NO. If Details is
        /// empty, the serial is read but nothing is inserted.
        /// </summary>
        public void SaveDetail(CommisionCycleProcessHeader record)
        {

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {


                Oracle.ManagedDataAccess.Client.OracleParameter[] whereParams1 = { new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", record.ORG_ID),
                                                                                 new Oracle.ManagedDataAccess.Client.OracleParameter("BRANCH_ID", record.BRANCH_ID),
                                                                                 new Oracle.ManagedDataAccess.Client.OracleParameter("BATCH_NO", record.BATCH_NO) };

                // Finds the highest SERIAL_NO already used in this org, branch and batch. NVL
                // turns an empty batch into 0.
                string query2 = "select to_number(" + DBSyntax.NVL + "(max(SERIAL_NO),0)) from IL_COMM_CYCLE_DETAIL  " + DB.GetWhereFromParam(whereParams1);
                DataTable dt1 = DB.ExecuteQuery(query2, whereParams1, command);
                // For example, if the batch already holds serials up to 4, the first new line gets
                // 5 and the next gets 6. For an empty batch, numbering starts at 1. The value is
                // parsed as int, so a non-integer maximum would throw here.
                int serial = int.Parse(dt1.Rows[0][0].ToString());
                serial++;
                foreach (CommmisionCycleProcessDetailModel obj in record.Details)
                {

                    StringBuilder insertCycleQuery = new StringBuilder("insert into IL_COMM_CYCLE_DETAIL ( ");
                    insertCycleQuery.Append("SERIAL_NO ");
                    insertCycleQuery.Append(",ORG_ID ");
                    insertCycleQuery.Append(",BRANCH_ID ");
                    insertCycleQuery.Append(",DOCUMENT_NO ");
                    insertCycleQuery.Append(",DOCUMENT_TYPE ");
                    insertCycleQuery.Append(",COMMISSION_CYCLE_ID ");
                    insertCycleQuery.Append(",DOC_REFERENCE_NO ");
                    insertCycleQuery.Append(",INSTALLMENT_NO ");
                    insertCycleQuery.Append(",TAKAFUL_TYPE ");
                    insertCycleQuery.Append(",COMMISSION_RATE ");
                    insertCycleQuery.Append(",COMMISSION_FLAT_AMT ");
                    insertCycleQuery.Append(",COMMISSION_AMOUNT ");
                    insertCycleQuery.Append(",ISSUE_COUNT ");
                    insertCycleQuery.Append(",S_NO ");
                    insertCycleQuery.Append(",AGENT_CODE ");
                    insertCycleQuery.Append(",ENDORSEMENT_NO ");
                    insertCycleQuery.Append(",APPLICATION_ID ");
                    insertCycleQuery.Append(",COMM_PAYABLE ");
                    insertCycleQuery.Append(",COMM_SETTLED ");
                    insertCycleQuery.Append(",RECEIVED_AMOUNT ");
                    insertCycleQuery.Append(",COMM_PENDING ");
                    insertCycleQuery.Append(",PAYMENT_AMOUNT ");
                    insertCycleQuery.Append(",GROSS_CONTRIBUTION ");
                    insertCycleQuery.Append(",MAIN_PRODUCT_CODE ");
                    insertCycleQuery.Append(",SUB_PRODUCT_CODE ");
                    insertCycleQuery.Append(",RECORD_TYPE ");
                    insertCycleQuery.Append(",DOCUMENT_YEAR ");
                    insertCycleQuery.Append(",ALLOCATION_ID ");
                    insertCycleQuery.Append(",CREATED_BY ");
                    insertCycleQuery.Append(",CREATION_DATE ");
                    insertCycleQuery.Append(",CHANNEL_ID ");
                    insertCycleQuery.Append(",CHANNEL_MODEL_ID ");
                    insertCycleQuery.Append(",CYCLE_LEVEL");
                    insertCycleQuery.Append(",CYCLE_TYPE");
                    insertCycleQuery.Append(",CYCLE_NATURE");
                    insertCycleQuery.Append(",ALLOCATION_TYPE");
                    insertCycleQuery.Append(",AGENCY_TYPE");
                    insertCycleQuery.Append(",ALLOCATION_CATEGORY");
                    insertCycleQuery.Append(",DESIGNATION");
                    insertCycleQuery.Append(",BATCH_NO )");
                    List<OracleParameter> insertParams = new List<OracleParameter>();
                    insertCycleQuery.Append(" values (  ");
                    insertCycleQuery.Append(":SERIAL_NO  ");
                    insertParams.Add(new OracleParameter("SERIAL_NO", serial));
                    insertCycleQuery.Append(",:ORG_ID  ");
                    insertParams.Add(new OracleParameter("ORG_ID", record.ORG_ID));
                    insertCycleQuery.Append(",:BRANCH_ID  ");
                    insertParams.Add(new OracleParameter("BRANCH_ID", record.BRANCH_ID));
                    insertCycleQuery.Append(",:DOCUMENT_NO ");
                    insertParams.Add(new OracleParameter("DOCUMENT_NO", obj.DOCUMENT_NO));
                    insertCycleQuery.Append(",:DOCUMENT_TYPE  ");
                    insertParams.Add(new OracleParameter("DOCUMENT_TYPE", obj.DOCUMENT_TYPE));
                    insertCycleQuery.Append(",:COMMISSION_CYCLE_ID  ");
                    insertParams.Add(new OracleParameter("COMMISSION_CYCLE_ID", obj.COMMISSION_CYCLE_ID));
                    insertCycleQuery.Append(",:DOC_REFERENCE_NO  ");
                    insertParams.Add(new OracleParameter("DOC_REFERENCE_NO", obj.DOC_REFERENCE_NO));
                    insertCycleQuery.Append(",:INSTALLMENT_NO  ");
                    insertParams.Add(new OracleParameter("INSTALLMENT_NO", obj.INSTALLMENT_NO));
                    insertCycleQuery.Append(",:TAKAFUL_TYPE  ");
                    insertParams.Add(new OracleParameter("TAKAFUL_TYPE", obj.TAKAFUL_TYPE));
                    insertCycleQuery.Append(",:COMMISSION_RATE  ");
                    insertParams.Add(new OracleParameter("COMMISSION_RATE", obj.COMMISSION_RATE));
                    insertCycleQuery.Append(",:COMMISSION_FLAT_AMT  ");
                    insertParams.Add(new OracleParameter("COMMISSION_FLAT_AMT", obj.COMMISSION_FLAT_AMT));
                    insertCycleQuery.Append(",:COMMISSION_AMOUNT  ");
                    insertParams.Add(new OracleParameter("COMMISSION_AMOUNT", obj.COMMISSION_AMOUNT));
                    insertCycleQuery.Append(",:ISSUE_COUNT  ");
                    insertParams.Add(new OracleParameter("ISSUE_COUNT", obj.ISSUE_COUNT));
                    insertCycleQuery.Append(",:S_NO  ");
                    // S_NO receives the source document row's SERIAL_NO. GetCommissionCycleData
                    // compares this value against a.SERIAL_NO to hide lines already saved.
                    insertParams.Add(new OracleParameter("S_NO", obj.SERIAL_NO));
                    insertCycleQuery.Append(",:AGENT_CODE  ");
                    insertParams.Add(new OracleParameter("AGENT_CODE", obj.AGENT_CODE));
                    insertCycleQuery.Append(",:ENDORSEMENT_NO  ");
                    insertParams.Add(new OracleParameter("ENDORSEMENT_NO", obj.ENDORSEMENT_NO));
                    insertCycleQuery.Append(",:APPLICATION_ID  ");
                    insertParams.Add(new OracleParameter("APPLICATION_ID", obj.APPLICATION_ID));
                    insertCycleQuery.Append(",:COMM_PAYABLE  ");
                    // The value comes from COMM_PAYBLE, the model property spelled like the alias
                    // in the candidate query. It is stored in the COMM_PAYABLE column.
                    insertParams.Add(new OracleParameter("COMM_PAYABLE", obj.COMM_PAYBLE));
                    insertCycleQuery.Append(",:COMM_SETTLED  ");
                    insertParams.Add(new OracleParameter("COMM_SETTLED", obj.COMM_SETTLED));
                    insertCycleQuery.Append(",:RECEIVED_AMOUNT  ");
                    insertParams.Add(new OracleParameter("RECEIVED_AMOUNT", obj.RECEIVED_AMOUNT));
                    insertCycleQuery.Append(",:COMM_PENDING  ");
                    insertParams.Add(new OracleParameter("COMM_PENDING", obj.COMM_PENDING));
                    insertCycleQuery.Append(",:PAYMENT_AMOUNT  ");
                    // The stored payment amount starts equal to the pending amount. UpdateDetail
                    // can later replace PAYMENT_AMOUNT for each line.
                    insertParams.Add(new OracleParameter("PAYMENT_AMOUNT", obj.COMM_PENDING));
                    insertCycleQuery.Append(",:GROSS_CONTRIBUTION  ");
                    insertParams.Add(new OracleParameter("GROSS_CONTRIBUTION", obj.GROSS_CONTRIBUTION));
                    insertCycleQuery.Append(",:MAIN_PRODUCT_CODE  ");
                    // MAIN_PRODUCT_CODE is filled from the model's PRODUCT_CODE property.
                    insertParams.Add(new OracleParameter("MAIN_PRODUCT_CODE", obj.PRODUCT_CODE));
                    insertCycleQuery.Append(",:SUB_PRODUCT_CODE  ");
                    insertParams.Add(new OracleParameter("SUB_PRODUCT_CODE", obj.SUB_PRODUCT_CODE));
                    insertCycleQuery.Append(",:RECORD_TYPE  ");
                    insertParams.Add(new OracleParameter("RECORD_TYPE", obj.RECORD_TYPE));
                    insertCycleQuery.Append(",:DOCUMENT_YEAR  ");
                    insertParams.Add(new OracleParameter("DOCUMENT_YEAR", obj.DOCUMENT_YEAR));
                    insertCycleQuery.Append(",:ALLOCATION_ID  ");
                    insertParams.Add(new OracleParameter("ALLOCATION_ID", obj.ALLOCATION_ID));

                    insertCycleQuery.Append(",:CREATED_BY  ");
                    // If the line carries no creator (null or empty), the current user's name is
                    // recorded instead.
                    if (string.IsNullOrEmpty(obj.CREATED_BY))
                    {
                        insertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    }
                    else
                    {
                        insertParams.Add(new OracleParameter("CREATED_BY", obj.CREATED_BY));
                    }

                    // The creation date is the database's current date, written as SQL text, so no
                    // bind parameter is added for it. The column list and values list still line
                    // up one-to-one.
                    insertCycleQuery.Append(",").Append(DBSyntax.GetSysdateSyntax()).Append("");
                    insertCycleQuery.Append(",:CHANNEL_ID  ");
                    insertParams.Add(new OracleParameter("CHANNEL_ID", obj.CHANNEL_ID));
                    insertCycleQuery.Append(",:CHANNEL_MODEL_ID  ");
                    insertParams.Add(new OracleParameter("CHANNEL_MODEL_ID", obj.CHANNEL_MODEL_ID));

                    insertCycleQuery.Append(",:CYCLE_LEVEL  ");
                    insertParams.Add(new OracleParameter("CYCLE_LEVEL", obj.CYCLE_LEVEL));
                    insertCycleQuery.Append(",:CYCLE_TYPE  ");
                    insertParams.Add(new OracleParameter("CYCLE_TYPE", obj.CYCLE_TYPE));
                    insertCycleQuery.Append(",:CYCLE_NATURE  ");
                    insertParams.Add(new OracleParameter("CYCLE_NATURE", obj.CYCLE_NATURE));
                    insertCycleQuery.Append(",:ALLOCATION_TYPE  ");
                    insertParams.Add(new OracleParameter("ALLOCATION_TYPE", obj.ALLOCATION_TYPE));
                    insertCycleQuery.Append(",:AGENCY_TYPE  ");
                    insertParams.Add(new OracleParameter("AGENCY_TYPE", obj.AGENCY_TYPE));
                    insertCycleQuery.Append(",:ALLOCATION_CATEGORY  ");
                    insertParams.Add(new OracleParameter("ALLOCATION_CATEGORY", obj.ALLOCATION_CATEGORY));
                    insertCycleQuery.Append(",:DESIGNATION  ");
                    insertParams.Add(new OracleParameter("DESIGNATION", obj.DESIGNATION));

                    insertCycleQuery.Append(",:BATCH_NO  ");
                    insertParams.Add(new OracleParameter("BATCH_NO", record.BATCH_NO));
                    insertCycleQuery.Append(")");

                    DB.ExecuteDML(insertCycleQuery.ToString(), insertParams.ToArray(), command);
                    // The serial advances after each insert, so the lines of one call get
                    // consecutive numbers in Details order.
                    serial++;
                }

            };

            transactionHandler.ExecuteTransaction(transactionBody);
        }

        #endregion

        #region DeleteDetail
        /// <summary>
        /// Deletes one saved batch line. Only the first entry of Details is used to identify it, so
        /// Details must hold at least one item, or the index lookup throws before any SQL runs.
        /// </summary>
        public void DeleteDetail(CommisionCycleProcessHeader record)
        {

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                // The row is identified by batch and the line's agent, document type, document
                // reference, installment, document number, allocation type and SERIAL_NO.
                // SERIAL_NO here is the batch-line serial assigned by SaveDetail.
                OracleParameter[] deleteParams = {
                    new OracleParameter("ORG_ID", record.ORG_ID),
                    new OracleParameter("BATCH_NO", record.BATCH_NO),
                    new OracleParameter("AGENT_CODE", record.Details[0].AGENT_CODE),
                    new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                    new OracleParameter("DOCUMENT_TYPE", record.Details[0].DOCUMENT_TYPE),
                    new OracleParameter("DOC_REFERENCE_NO", record.Details[0].DOC_REFERENCE_NO),
                    new OracleParameter("INSTALLMENT_NO", record.Details[0].INSTALLMENT_NO),
                    new OracleParameter("DOCUMENT_NO", record.Details[0].DOCUMENT_NO),
                    new OracleParameter("ALLOCATION_TYPE", record.Details[0].ALLOCATION_TYPE),
                    new OracleParameter("SERIAL_NO", record.Details[0].SERIAL_NO) };
                StringBuilder deleteCycleQuery = new StringBuilder("delete from IL_COMM_CYCLE_DETAIL  ");
                deleteCycleQuery.Append("where ORG_ID=:ORG_ID  ");
                deleteCycleQuery.Append("and BATCH_NO=:BATCH_NO  ");
                deleteCycleQuery.Append("and AGENT_CODE=:AGENT_CODE  ");
                deleteCycleQuery.Append("and BRANCH_ID=:BRANCH_ID  ");
                deleteCycleQuery.Append("and DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
                deleteCycleQuery.Append("and DOC_REFERENCE_NO=:DOC_REFERENCE_NO  ");
                deleteCycleQuery.Append("and INSTALLMENT_NO=:INSTALLMENT_NO  ");
                deleteCycleQuery.Append("AND DOCUMENT_NO=:DOCUMENT_NO  ");
                deleteCycleQuery.Append("AND ALLOCATION_TYPE=:ALLOCATION_TYPE  ");
                deleteCycleQuery.Append("AND SERIAL_NO=:SERIAL_NO");

                DB.ExecuteDML(deleteCycleQuery.ToString(), deleteParams, command);

            };

            transactionHandler.ExecuteTransaction(transactionBody);
        }
        #endregion

        #region UpdateDetail
        /// <summary>
        /// Writes each detail's PAYMENT_AMOUNT and LAST_UPDATED_BY onto its saved batch line in one
        /// transaction. A line that matches no row changes nothing and raises no error.
        /// </summary>
        public void UpdateDetail(CommisionCycleProcessHeader record)
        {

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                foreach (CommmisionCycleProcessDetailModel obj in record.Details)
                {
                    // The match uses the batch key plus the line's document, agent, installment,
                    // allocation type and SERIAL_NO. Every key must equal the stored values for
                    // the update to take effect.
                    OracleParameter[] updateParams = {
                        new OracleParameter("PAYMENT_AMOUNT", obj.PAYMENT_AMOUNT),
                        new OracleParameter("LAST_UPDATED_BY", obj.LAST_UPDATED_BY),
                        new OracleParameter("ORG_ID", record.ORG_ID),
                        new OracleParameter("BATCH_NO", record.BATCH_NO),
                        new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                        new OracleParameter("DOCUMENT_NO", obj.DOCUMENT_NO),
                        new OracleParameter("AGENT_CODE", obj.AGENT_CODE),
                        new OracleParameter("DOCUMENT_TYPE", obj.DOCUMENT_TYPE),
                        new OracleParameter("INSTALLMENT_NO", obj.INSTALLMENT_NO),
                        new OracleParameter("DOC_REFERENCE_NO", obj.DOC_REFERENCE_NO),
                        new OracleParameter("ALLOCATION_TYPE", obj.ALLOCATION_TYPE),
                        new OracleParameter("SERIAL_NO", obj.SERIAL_NO) };
                    StringBuilder updateCycleQuery = new StringBuilder("UPDATE IL_COMM_CYCLE_DETAIL SET  ");
                    updateCycleQuery.Append("PAYMENT_AMOUNT=:PAYMENT_AMOUNT , ");
                    updateCycleQuery.Append("LAST_UPDATED_BY=:LAST_UPDATED_BY , ");
                    // LAST_UPDATE_DATE is set from the database's current date, written inline as
                    // SQL rather than bound.
                    updateCycleQuery.Append("LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                    updateCycleQuery.Append("where ORG_ID=:ORG_ID  ");
                    updateCycleQuery.Append("and BATCH_NO=:BATCH_NO  ");
                    updateCycleQuery.Append("and BRANCH_ID=:BRANCH_ID  ");
                    updateCycleQuery.Append("AND DOCUMENT_NO=:DOCUMENT_NO  ");
                    updateCycleQuery.Append("AND AGENT_CODE=:AGENT_CODE  ");
                    updateCycleQuery.Append("AND DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
                    updateCycleQuery.Append("and INSTALLMENT_NO=:INSTALLMENT_NO  ");
                    updateCycleQuery.Append("AND DOC_REFERENCE_NO=:DOC_REFERENCE_NO  ");
                    updateCycleQuery.Append("AND ALLOCATION_TYPE=:ALLOCATION_TYPE  ");
                    updateCycleQuery.Append("AND SERIAL_NO=:SERIAL_NO  ");

                    DB.ExecuteDML(updateCycleQuery.ToString(), updateParams, command);
                }

            };

            transactionHandler.ExecuteTransaction(transactionBody);
        }
        #endregion

        #region CreateAdvice
        /// <summary>
        /// For each agent key in CommCycleRecords, writes one GL advice header, then one detail
        /// line and one sub-ledger line per record, sets the advice amount, and creates a voucher
        /// from it. The negative flag reverses the sides: false gives a payable advice with
        /// provision debits and payable credits; true gives a receivable advice with provision
        /// credits and payable debits. An empty dictionary creates nothing. All work uses the
        /// caller's transaction.
        /// </summary>
        public void CreateAdvice(CommisionCycleProcessHeader CommCycleHeader, Dictionary<string, List<CommmisionCycleProcessDetailModel>> CommCycleRecords, bool negative, OracleCommand transaction)
        {

            int orgId = CommCycleHeader.ORG_ID;
            int branchId = CommCycleHeader.BRANCH_ID;
            // The GL codes, sub-ledger type and both advice types are reserve words read once per
            // call. The same values are then used for every agent.
            string GlCode_Comm_Cycle_Payable = CacheManager.GetReserveWord("GL_CODE_COMMISSION_CYCLE_PAYABLE");
            string GlCode_Comm_Prov = CacheManager.GetReserveWord("GL_CODE_COMMISSION_PROV");
            string SL_TYPE_Agent = CacheManager.GetReserveWord("SL_TYPE_AGENT");
            string Adv_Type_Receivable = CacheManager.GetReserveWord("IL_ADV_TYPE_COMM_CYCLE_RECEIVABLE");
            string Adv_Type_Payable = CacheManager.GetReserveWord("IL_ADV_TYPE_COMM_CYCLE_PAYABLE");


            // Each agent key yields a separate advice, numbered and posted on its own.
            foreach (String AgentCode in CommCycleRecords.Keys)//Start of Record loop
            {

                List<CommmisionCycleProcessDetailModel> records = CommCycleRecords[AgentCode];

                // The advice date is the part of the database's current date text before the first
                // space. It is later parsed with dd/MM/yyyy, so GetSysdate must return a date in
                // that layout.
                string Advice_Date = DBSyntax.GetSysdate(transaction).Split(' ')[0];
                // The fiscal year is the calendar year of the application server's clock, not the
                // database date used for the advice date.
                string fiscalYear = DateTime.Now.Year.ToString() ?? "";

                string BatchName = CommCycleHeader.BATCH_NAME;
                string Advice_Desc = "Commission Cycle Batch No: " + CommCycleHeader.BATCH_NO.ToString() + ", Batch Name :" + BatchName + ", Agent id :" + AgentCode;
                bool UseReversal_Wording = false;
                bool UseWrittenAmount_Sign = true;

                string Advice_Type = Adv_Type_Payable;
                // For a negative batch, the advice type becomes receivable and both entry sides
                // are flipped. The positive case keeps the payable type.
                if (negative)
                {
                    UseReversal_Wording = true;
                    UseWrittenAmount_Sign = false;
                    Advice_Type = Adv_Type_Receivable;
                }

                AdviceHeaderModel adviceHeader = new AdviceHeaderModel();
                adviceHeader.ORG_ID = orgId;
                adviceHeader.BRANCH_ID = branchId;
                adviceHeader.ADVICE_DATE = Advice_Date;
                adviceHeader.ADVICE_TYPE = Advice_Type;
                adviceHeader.ADVICE_DESCRIPTION = Advice_Desc;

                adviceHeader.FISCAL_YEAR = fiscalYear ?? "";
                // The advice number is issued by AdviceHeaderUtility.GetNewDocNo from the header
                // already filled above. This happens within the same transaction as the insert.
                adviceHeader.ADVICE_NO = AdviceHeaderUtility.GetNewDocNo(adviceHeader, transaction); ;

                // The in-memory header keeps DOC_REF_NO in the "IL-COMM-" plus batch number form.
                // The stored row's DOC_REF_NO is set later by the final update.
                adviceHeader.DOC_REF_NO = "IL-COMM-" + CommCycleHeader.BATCH_NO.ToString();
                adviceHeader.CREATED_BY = UserGlobals.GetUserName();
                adviceHeader.VERIFIED_BY = UserGlobals.GetUserName();

                adviceHeader.COMMISSION_BATCH_NUMBER = "IL-COMM-" + CommCycleHeader.BATCH_NO.ToString();

                // The advice type must exist for this org in GL_ADVICE_TYPE_T. Otherwise a
                // CustomException stops the posting before any advice row is written.
                string query = "select * from GL_ADVICE_TYPE_T where ORG_ID='" + orgId.ToString() + "' and ADVICE_TYPE='" + adviceHeader.ADVICE_TYPE + "'";
                DataTable dt = DB.ExecuteQuery(query, transaction);
                if (dt.Rows.Count == 0)
                    throw new CustomException("Advice Type " + adviceHeader.ADVICE_TYPE + " not found ");

                // The header row is inserted with status 'A', and the current user is recorded as
                // creator, verifier and approver. Creation, verification and approval are all
                // stamped with the same current time.
                Oracle.ManagedDataAccess.Client.OracleParameter[] param1 = {
                                                        new OracleParameter("ORG_ID",adviceHeader.ORG_ID)
                                                        ,new OracleParameter("BRANCH_ID",adviceHeader.BRANCH_ID)
                                                        ,new OracleParameter("ADVICE_TYPE",adviceHeader.ADVICE_TYPE)
                                                        ,new OracleParameter("FISCAL_YEAR",adviceHeader.FISCAL_YEAR)
                                                        ,new OracleParameter("ADVICE_NO",adviceHeader.ADVICE_NO)
                                                        ,new OracleParameter("ADVICE_DATE",ConversionExtensions.ToDateTime(adviceHeader.ADVICE_DATE,"dd/MM/yyyy"))
                                                        ,new OracleParameter("ADVICE_DESCRIPTION",adviceHeader.ADVICE_DESCRIPTION)
                                                        ,new OracleParameter("ADVICE_STATUS","A")
                                                        ,new OracleParameter("CREATED_BY",UserGlobals.GetUserName())
                                                        ,new OracleParameter("VERIFIED_BY",UserGlobals.GetUserName())
                                                        ,new OracleParameter("APPROVED_BY",UserGlobals.GetUserName())
                                                        ,new OracleParameter("CREATION_DATE",DateTime.Now)
                                                        ,new OracleParameter("VERIFIED_DATE",DateTime.Now)
                                                        ,new OracleParameter("APPROVAL_DATE",DateTime.Now)
                                                        ,new OracleParameter("COMMISSION_BATCH_NUMBER",adviceHeader.COMMISSION_BATCH_NUMBER)
                                                        };

                DB.InsertRecord("GL_ADVICE_HEADER_T", param1, transaction);

                // These totals accumulate across both loops below, so each ends up holding the sum
                // of one side of the whole advice.
                double debitBaseCurrency = 0;
                double creditBaseCurrency = 0;
                int detailSrNo = 1;
                foreach (CommmisionCycleProcessDetailModel obj in records)
                {
                    // DOC_TYPE is copied from DOCUMENT_TYPE here. The sub-ledger loop below only
                    // checks DOC_TYPE, so it depends on this loop running first. A record with no
                    // document type throws.
                    obj.DOC_TYPE = obj.DOCUMENT_TYPE;
                    if (string.IsNullOrEmpty(obj.DOC_TYPE)) { throw new Exception("DOC_TYPE not set "); }

                    // Loads the source document by its DOC_REF_NO_KEY to get cost center, currency
                    // and the dimension values. UpdateILCommisionHeader rebuilds keys that contain
                    // "undefined" before this method is called.
                    DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObj(obj.DOC_REF_NO_KEY, "O", obj.DOC_TYPE, transaction, false, true, false, false, null);

                    string CostCenter = DocHeaderUtilityILAS.GetCostCenterFromProduct(docObj, transaction);
                    if (string.IsNullOrEmpty(CostCenter)) { throw new CustomException("Cost Center Not Found on Product"); }

                    string gl_coa_code = null;
                    string sl_description = Advice_Desc + "-" + obj.GDH_DOC_REFERENCE_NO;

                    string currency = docObj.CurrencyCode;
                    if (string.IsNullOrEmpty(currency)) { throw new CustomException("Currency not found"); }

                    // The exchange rate is fixed at 1, so every base-currency amount equals its
                    // foreign amount.
                    string exRate = "1";
                    if (string.IsNullOrEmpty(exRate)) { throw new CustomException("Exchange Rate not found"); }

                    double amount_base = 0;
                    double amount_base_2 = 0;
                    double amount_foreign = 0;
                    double amount_foreign_2 = 0;

                    // Detail lines always post to the commission provision account. Only the debit
                    // or credit side changes with the sign.
                    gl_coa_code = GlCode_Comm_Prov;

                    // Payable case: the provision is debited with the absolute payment. For
                    // example, payments of 300 and 200 give detail debits of 300 and 200 and add
                    // 500 to debitBaseCurrency.
                    if (UseWrittenAmount_Sign)
                    {
                        amount_foreign_2 = 0;
                        amount_base_2 = 0;
                        amount_foreign = Math.Abs(obj.PAYMENT_AMOUNT);
                        amount_base = amount_foreign * Convert.ToDouble(exRate);
                        debitBaseCurrency += amount_base;
                    }
                    else
                    {
                        amount_foreign = 0;
                        amount_base = 0;
                        // Receivable case: the absolute amount goes to the credit side, so a
                        // payment of -300 becomes a credit of 300.
                        amount_foreign_2 = Math.Abs(obj.PAYMENT_AMOUNT);
                        amount_base_2 = amount_foreign_2 * Convert.ToDouble(exRate);
                        creditBaseCurrency += amount_base_2;
                    }

                    Oracle.ManagedDataAccess.Client.OracleParameter[] param2 = {
                      new OracleParameter("ORG_ID",adviceHeader.ORG_ID)
                     ,new OracleParameter("BRANCH_ID",adviceHeader.BRANCH_ID)
                     ,new OracleParameter("ADVICE_TYPE",adviceHeader.ADVICE_TYPE)
                     ,new OracleParameter("FISCAL_YEAR",adviceHeader.FISCAL_YEAR)
                     ,new OracleParameter("ADVICE_NO",adviceHeader.ADVICE_NO)
                     ,new OracleParameter("DETAIL_SR_NO",detailSrNo)
                     ,new OracleParameter("ROW_DESCRIPTION",sl_description)
                     ,new OracleParameter("COST_CENTER_CODE",CostCenter)
                     ,new OracleParameter("COA_CODE",gl_coa_code)
                     ,new OracleParameter("DEBIT_BASE_CURR",amount_base)
                     ,new OracleParameter("CREDIT_BASE_CURR",amount_base_2)
                     ,new OracleParameter("CURRENCY_CODE",currency)
                     ,new OracleParameter("EXCHANGE_RATE",exRate)
                     ,new OracleParameter("DEBIT_FOREIGN_CURR",amount_foreign)
                     ,new OracleParameter("CREDIT_FOREIGN_CURR",amount_foreign_2)
                     ,new OracleParameter("DOCUMENT_REFERENCE",obj.DOC_REFERENCE_NO)
                     ,new OracleParameter("POLICY_YEAR",docObj.Dimensions.POLICY_YEAR)
                     ,new OracleParameter("POLICY_NO",docObj.Dimensions.POLICY_NO)
                     ,new OracleParameter("ENDORSEMENT_NO",docObj.Dimensions.ENDORSEMENT_NO)
                     ,new OracleParameter("BU",docObj.Dimensions.BU)
                     ,new OracleParameter("LOB",docObj.Dimensions.LOB)
                     ,new OracleParameter("LOCATION",docObj.Dimensions.LOCATION)
                     ,new OracleParameter("AGENT",docObj.Dimensions.AGENT)
                     ,new OracleParameter("CHANNEL",docObj.Dimensions.CHANNEL)
                     ,new OracleParameter("SL_TYPE",SL_TYPE_Agent)
                     ,new OracleParameter("SL_CODE",obj.AGENT_CODE)
                     ,new OracleParameter("CREATED_BY",UserGlobals.GetUserName())
                     ,new OracleParameter("CREATION_DATE",DateTime.Now)
                 };

                    DB.InsertRecord("GL_ADVICE_DETAIL_T", param2, transaction);

                    detailSrNo++;
                }

                // Second pass over the same records writes the sub-ledger lines against the cycle
                // payable account, numbered from 1 separately from the detail lines.
                int detailSrNoSL = 1;
                foreach (CommmisionCycleProcessDetailModel obj in records)
                {
                    if (string.IsNullOrEmpty(obj.DOC_TYPE)) { throw new Exception("DOC_TYPE not set "); }

                    DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObj(obj.DOC_REF_NO_KEY, "O", obj.DOC_TYPE, transaction, false, true, false, false, null);
                    // Ensures the agent's sub-ledger account exists before a sub-ledger line
                    // references it.
                    AdviceHeaderUtility.CheckAndInsertSubledger(orgId, SL_TYPE_Agent, obj.AGENT_CODE, transaction);

                    string sl_code = obj.AGENT_CODE;
                    string CostCenter = DocHeaderUtilityILAS.GetCostCenterFromProduct(docObj, transaction);
                    if (string.IsNullOrEmpty(CostCenter)) { throw new CustomException("Cost Center Not Found on Product"); }

                    string sl_description = Advice_Desc + "-" + obj.GDH_DOC_REFERENCE_NO;
                    string gl_coa_code = null;
                    string sl_type = SL_TYPE_Agent;
                    string docReference = obj.DOC_REFERENCE_NO;

                    string currency = docObj.CurrencyCode;
                    if (string.IsNullOrEmpty(currency)) { throw new CustomException("Currency not found"); }

                    string exRate = "1";
                    if (string.IsNullOrEmpty(exRate)) { throw new CustomException("Exchange Rate not found"); }

                    double amount_base = 0;
                    double amount_base_2 = 0;
                    double amount_foreign = 0;
                    double amount_foreign_2 = 0;

                    // Sub-ledger lines post to the commission cycle payable account, tagged with
                    // the agent sub-ledger type and the agent code.
                    gl_coa_code = GlCode_Comm_Cycle_Payable;

                    // UseReversal_Wording is true only for negative batches, where the payable
                    // side is debited. Otherwise it is credited. This mirrors the detail loop, so
                    // each record produces one debit and one credit of equal size.
                    if (UseReversal_Wording)
                    {
                        amount_foreign_2 = 0;
                        amount_base_2 = 0;
                        amount_foreign = Math.Abs(obj.PAYMENT_AMOUNT);
                        amount_base = amount_foreign * Convert.ToDouble(exRate);
                        debitBaseCurrency += amount_base;
                    }
                    else
                    {
                        amount_foreign = 0;
                        amount_base = 0;
                        amount_foreign_2 = Math.Abs(obj.PAYMENT_AMOUNT);
                        amount_base_2 = amount_foreign_2 * Convert.ToDouble(exRate);
                        creditBaseCurrency += amount_base_2;
                    }

                    Oracle.ManagedDataAccess.Client.OracleParameter[] param2 = {
                      new OracleParameter("ORG_ID",adviceHeader.ORG_ID)
                     ,new OracleParameter("BRANCH_ID",adviceHeader.BRANCH_ID)
                     ,new OracleParameter("ADVICE_TYPE",adviceHeader.ADVICE_TYPE)
                     ,new OracleParameter("FISCAL_YEAR",adviceHeader.FISCAL_YEAR)
                     ,new OracleParameter("ADVICE_NO",adviceHeader.ADVICE_NO)
                     ,new OracleParameter("SL_SR_NO",detailSrNoSL)
                     ,new OracleParameter("COST_CENTER_CODE",CostCenter)
                     ,new OracleParameter("COA_CODE",gl_coa_code)
                     ,new OracleParameter("SL_TYPE",sl_type)
                     ,new OracleParameter("SL_CODE",sl_code)
                     ,new OracleParameter("SL_DESCRIPTION",sl_description)
                     ,new OracleParameter("DEBIT_BASE_CURR",amount_base)
                     ,new OracleParameter("CREDIT_BASE_CURR",amount_base_2)
                     ,new OracleParameter("CURRENCY_CODE",currency)
                     ,new OracleParameter("EXCHANGE_RATE",exRate)
                     ,new OracleParameter("DEBIT_FOREIGN_CURR",amount_foreign)
                     ,new OracleParameter("CREDIT_FOREIGN_CURR",amount_foreign_2)
                     ,new OracleParameter("DOCUMENT_REFERENCE",docReference)
                     ,new OracleParameter("POLICY_YEAR",docObj.Dimensions.POLICY_YEAR)
                     ,new OracleParameter("POLICY_NO",docObj.Dimensions.POLICY_NO)
                     ,new OracleParameter("ENDORSEMENT_NO",docObj.Dimensions.ENDORSEMENT_NO)
                     ,new OracleParameter("BU",docObj.Dimensions.BU)
                     ,new OracleParameter("LOB",docObj.Dimensions.LOB)
                     ,new OracleParameter("LOCATION",docObj.Dimensions.LOCATION)
                     ,new OracleParameter("AGENT",docObj.Dimensions.AGENT)
                     ,new OracleParameter("CHANNEL",docObj.Dimensions.CHANNEL)
                     ,new OracleParameter("CREATED_BY",UserGlobals.GetUserName())
                     ,new OracleParameter("CREATION_DATE",DateTime.Now)                     
                 };

                    DB.InsertRecord("GL_ADVICE_SUB_LEDGER_T", param2, transaction);

                    detailSrNoSL++;
                }


                // ADVICE_AMOUNT is the debit total. Because every record adds its absolute amount
                // to exactly one debit line, payments of 300 and 200 give 500 whether the batch is
                // positive or negative.
                string upsql = "Update GL_ADVICE_HEADER_T ";
                upsql = upsql + " set DOC_REF_NO = :DOC_REF_NO ";
                upsql = upsql + " , ADVICE_AMOUNT='" + debitBaseCurrency.ToString() + "' ";
                upsql += adviceHeader.GetWhereCond;
                // The stored DOC_REF_NO is overwritten with the advice description. The header row
                // is found with the key condition from adviceHeader.GetWhereCond.
                OracleParameter[] upParams = { new OracleParameter("DOC_REF_NO", Advice_Desc) };
                DB.ExecuteDML(upsql, upParams, transaction);

                LogHelper.WriteToLog("New Advice Created " + adviceHeader.ADVICE_TYPE + "-" + adviceHeader.FISCAL_YEAR.Trim() + "-" + adviceHeader.ADVICE_NO, false);

                // Creates a voucher from the finished advice on the same transaction and logs its
                // type and number.
                VoucherHeaderModel newVoucherHeader = AdviceHeaderUtility.CreateVoucherOnAdvice(adviceHeader, transaction, true);

                LogHelper.WriteToLog("New Voucher Created " + newVoucherHeader.VOUCHER_TYPE + "-" + adviceHeader.FISCAL_YEAR.Trim() + "-" + newVoucherHeader.VOUCHER_NO, false);

            }//End of Main Record loop


        }

        #endregion

        #region GetCycleRow
        /// <summary>
        /// Returns the first IL_COMM_CYCLE_DETAIL row matching the model's GetWhereParams, or null
        /// when none matches. It runs on the caller's command and does not change data.
        /// </summary>
        public DataRow GetCycleRow(CommmisionCycleProcessDetailModel obj, OracleCommand command)
        {

            StringBuilder holdCheckQuery = new StringBuilder("Select * FROM IL_COMM_CYCLE_DETAIL  ");
            holdCheckQuery.Append(DB.GetWhereFromParam(obj.GetWhereParams));

            DataTable holdcheck = DB.ExecuteQuery(holdCheckQuery.ToString(), obj.GetWhereParams, command);

            if (holdcheck.Rows.Count > 0)
                return holdcheck.Rows[0];
            else
                return null;
        }
        #endregion

        #region UpdateILCommisionHeader

        /// <summary>
        /// Posts a batch in one transaction. For each detail line, it reads the source document's
        /// hold flag, repairs a DOC_REF_NO_KEY containing "undefined", refuses held documents, and
        /// adds the payment to COMM_SETTLED. It then splits the lines by sign per agent. Next it
        /// writes the header flags, user and dates, and finally calls CreateAdvice for the positive
        /// group and then the negative group. Any exception stops the rest of the body.
        /// </summary>
        public void UpdateILCommisionHeader(CommisionCycleProcessHeader record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                // Both maps are keyed by agent code, and each list holds that agent's lines in
                // Details order. CreateAdvice builds one advice per key.
                Dictionary<string, List<CommmisionCycleProcessDetailModel>> postiveList = new Dictionary<string, List<CommmisionCycleProcessDetailModel>>();
                Dictionary<string, List<CommmisionCycleProcessDetailModel>> NegativeList = new Dictionary<string, List<CommmisionCycleProcessDetailModel>>();

                foreach (CommmisionCycleProcessDetailModel obj in record.Details)
                {
                    // Org and branch are copied onto each line from the header before any of the
                    // line's where-parameter properties are read.
                    obj.ORG_ID = record.ORG_ID;
                    obj.BRANCH_ID = record.BRANCH_ID;

                    string HOLD_FLAG = "";
                    // The parameter list is copied from the model's array before three extra P_
                    // parameters are added, so the model's own list is left unchanged.
                    List<OracleParameter> holdParams = new List<OracleParameter>(obj.GetWherewithoutSerialnoParams);
                    holdParams.Add(new OracleParameter("P_DOC_REFERENCE_NO", obj.DOC_REFERENCE_NO));
                    holdParams.Add(new OracleParameter("P_INSTALLMENT_NO", obj.INSTALLMENT_NO));
                    holdParams.Add(new OracleParameter("P_ALLOCATION_TYPE", obj.ALLOCATION_TYPE));
                    StringBuilder holdCheckQuery = new StringBuilder("Select * FROM IL_DOC_COMMISSION_CYCLE_T  ");
                    holdCheckQuery.Append(DB.GetWhereFromParam(obj.GetWherewithoutSerialnoParams));
                    holdCheckQuery.Append(" AND DOC_REFERENCE_NO=:P_DOC_REFERENCE_NO  ");
                    holdCheckQuery.Append(" AND INSTALLMENT_NO=:P_INSTALLMENT_NO  ");
                    holdCheckQuery.Append(" AND ALLOCATION_TYPE=:P_ALLOCATION_TYPE  ");

                    DataTable holdcheck = DB.ExecuteQuery(holdCheckQuery.ToString(), holdParams.ToArray(), command);

                    if (holdcheck.Rows.Count > 0)
                    {
                        DataRow dr = holdcheck.Rows[0];
                        HOLD_FLAG = dr["HOLD_FLAG"].ToString();
                        // A null or empty stored flag counts as 'N'. If no row matches, HOLD_FLAG
                        // stays empty, which also passes the hold test.
                        if (string.IsNullOrEmpty(HOLD_FLAG)) HOLD_FLAG = "N";

                    }

                    // A key containing "undefined" is rebuilt from the saved batch line through
                    // DocHeaderUtilityILAS.FillPKOnlyFromRow. It is then written back to the
                    // document rows, so CreateAdvice can load the document by a valid key. If no
                    // batch line is found, the key is left as it is.
                    if (obj.DOC_REF_NO_KEY != null && obj.DOC_REF_NO_KEY.Contains("undefined"))
                    {
                        DataRow docRow = GetCycleRow(obj, command);
                        if (docRow != null)
                        {
                            DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.FillPKOnlyFromRow(docRow, new DocumentHeaderModelILAS(), command);
                            obj.DOC_REF_NO_KEY = docHeader.ReferenceKey;

                            List<OracleParameter> keyParams = new List<OracleParameter>();
                            keyParams.Add(new OracleParameter("P_DOC_REF_NO_KEY", obj.DOC_REF_NO_KEY));
                            keyParams.AddRange(obj.GetWherewithoutSerialnoParams);
                            StringBuilder postingquery = new StringBuilder("update IL_DOC_COMMISSION_CYCLE_T set DOC_REF_NO_KEY=:P_DOC_REF_NO_KEY ").Append(DB.GetWhereFromParam(obj.GetWherewithoutSerialnoParams));

                            DB.ExecuteDML(postingquery.ToString(), keyParams.ToArray(), command);
                        }
                    }

                    // The hold test runs after the key repair but before the settlement update. So
                    // a held line causes no change to COMM_SETTLED before the exception ends the
                    // body.
                    if (HOLD_FLAG == "Y")
                    {
                        throw new CustomException("Document Is Hold Commision Cannot Be Posted ");
                    }

                    StringBuilder updateDoc = new StringBuilder("update IL_DOC_COMMISSION_CYCLE_T SET ");

                    // The payment is added to the running settled amount, with null counted as 0.
                    // For example, settled 100 plus a payment of 150 gives 250, and a payment of
                    // -50 would reduce 100 to 50.
                    updateDoc.Append("COMM_SETTLED=" + DBSyntax.NVL + "(COMM_SETTLED,0)+").Append(obj.PAYMENT_AMOUNT).Append("  ");

                    List<OracleParameter> updateDocParams = new List<OracleParameter>(obj.GetWherewithoutSerialnoParams);
                    updateDocParams.Add(new OracleParameter("P_DOC_REFERENCE_NO", obj.DOC_REFERENCE_NO));
                    updateDocParams.Add(new OracleParameter("P_INSTALLMENT_NO", obj.INSTALLMENT_NO));
                    updateDocParams.Add(new OracleParameter("P_ALLOCATION_TYPE", obj.ALLOCATION_TYPE));
                    updateDoc.Append(DB.GetWhereFromParam(obj.GetWherewithoutSerialnoParams));
                    updateDoc.Append(" AND DOC_REFERENCE_NO=:P_DOC_REFERENCE_NO  ");
                    updateDoc.Append("AND INSTALLMENT_NO=:P_INSTALLMENT_NO  ");
                    updateDoc.Append("AND ALLOCATION_TYPE=:P_ALLOCATION_TYPE  ");

                    DB.ExecuteDML(updateDoc.ToString(), updateDocParams.ToArray(), command);

                    // Only strictly negative payments go to the negative group. Zero payments join
                    // the positive group and produce zero-amount advice lines.
                    if (obj.PAYMENT_AMOUNT < 0)
                    {
                        string key = obj.AGENT_CODE;
                        List<CommmisionCycleProcessDetailModel> list = new List<CommmisionCycleProcessDetailModel>();
                        // The list is taken out, extended and stored again under the same key. The
                        // result is the same as appending to the agent's existing list.
                        if (NegativeList.ContainsKey(key))
                        {
                            list = NegativeList[key];
                            NegativeList.Remove(key);
                        }

                        list.Add(obj);
                        NegativeList.Add(key, list);
                    }
                    else
                    {
                        string key = obj.AGENT_CODE;
                        List<CommmisionCycleProcessDetailModel> list = new List<CommmisionCycleProcessDetailModel>();
                        if (postiveList.ContainsKey(key))
                        {
                            list = postiveList[key];
                            postiveList.Remove(key);
                        }

                        list.Add(obj);
                        postiveList.Add(key, list);
                    }
                }

                CommonParamsGLService commonsGLService = new CommonParamsGLService();
                CommonParamsDataModel commonsGLModel = new CommonParamsDataModel();
                commonsGLModel.OrgId = record.ORG_ID;
                commonsGLModel.BranchId = record.BRANCH_ID;

                // The frozen period decides the posting date. Its first column, when present,
                // overrides the date the user supplied.
                DataTable freezedPeriod = commonsGLService.GetFreezedPeriod(commonsGLModel);

                List<OracleParameter> headerParams = new List<OracleParameter>();
                StringBuilder updateCommCycleheader = new StringBuilder("UPDATE IL_COMM_CYCLE_HEADER_T  SET  ");
                updateCommCycleheader.Append("POSTED_USER_NAME=:POSTED_USER_NAME, ");
                headerParams.Add(new OracleParameter("POSTED_USER_NAME", record.POSTED_USER_NAME));
                updateCommCycleheader.Append("LOCK_FLAG=:LOCK_FLAG,  ");
                headerParams.Add(new OracleParameter("LOCK_FLAG", record.LOCK_FLAG));
                updateCommCycleheader.Append("POST_FLAG=:POST_FLAG  ");
                headerParams.Add(new OracleParameter("POST_FLAG", record.POST_FLAG));
                // There are three cases. If a row exists with a date, both POST_DATE and
                // BATCH_DATE are set to it. If a row exists with a null date, neither is set. If
                // there is no row, only POST_DATE is set, from record.POST_DATE.
                if (freezedPeriod.Rows.Count > 0)
                {
                    if (freezedPeriod.Rows[0][0] != DBNull.Value)
                    {
                        updateCommCycleheader.Append(",POST_DATE=").Append(DBSyntax.GetStringAsDate(freezedPeriod.Rows[0][0].ToString(), DateFormats.DD_MM_YYYY)).Append(" ");
                        updateCommCycleheader.Append(",BATCH_DATE=").Append(DBSyntax.GetStringAsDate(freezedPeriod.Rows[0][0].ToString(), DateFormats.DD_MM_YYYY)).Append(" ");
                    }
                }
                else
                {
                    updateCommCycleheader.Append(",POST_DATE=").Append(DBSyntax.GetStringAsDate(record.POST_DATE, DateFormats.DD_MM_YYYY)).Append("  ");

                }

                Oracle.ManagedDataAccess.Client.OracleParameter[] whereParams1 = { new OracleParameter("ORG_ID", record.ORG_ID),
                                                                                    new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                                                                                    new OracleParameter("BATCH_NO",record.BATCH_NO) };
                // The header where clause is appended after the SET list. Its parameters are added
                // last, following the order in which the SET placeholders appear in the text.
                updateCommCycleheader.Append(DB.GetWhereFromParam(whereParams1));
                headerParams.AddRange(whereParams1);

                DB.ExecuteDML(updateCommCycleheader.ToString(), headerParams.ToArray(), command);

                // Positive advices are created before negative ones. Both run after all document
                // rows and the header have been updated in this transaction.
                CreateAdvice(record, postiveList, false, command);
                CreateAdvice(record, NegativeList, true, command);

            };

            transactionHandler.ExecuteTransaction(transactionBody);
        }

        #endregion

        #region GetLookUpForHold
        /// <summary>
        /// Lists document commission rows of an org and branch that can be held or released. Only
        /// rows with ENDORSEMENT_NO 0 and a non-zero difference between commission and settled
        /// amount are included, newest serial first, each with the agent's name and agency type
        /// description.
        /// </summary>
        public DataTable GetLookUpForHold(BaseDTO record)
        {

            OracleParameter[] whereParams1 = { new OracleParameter("ORG_ID", record.OrgId), new OracleParameter("BRANCH_ID", record.BranchId) };

            string tables = "IL_DOC_COMMISSION_CYCLE_T R inner join AM_AGENT_T b on (b.AGENT_ID=R.AGENT_CODE and R.ORG_ID=b.ORG_ID)";

            // The agency type description comes from the generic parameter setup named 'AGENCY
            // TYPE', matched by abbreviation. Because both joins are inner, a row whose agency
            // type has no setup entry is left out.
            tables += " inner join GEN_PARAM_SETUPHD_T c on (c.ORG_ID=R.ORG_ID AND c.APPLICATION_ID = R.APPLICATION_ID AND C.SETUP_NAME='AGENCY TYPE') ";
            tables += " INNER JOIN GEN_PARAM_SETUP_DTL_T f ON (    f.Org_id = c.Org_id AND f.APPLICATION_ID = c.APPLICATION_ID and f.SETUP_ID=c.SETUP_ID AND f.ABBREVIATION = R.AGENCY_TYPE ) ";

            //fields
            string fields = "rownum as sr_no,f.DESCRIPTION AGENT_TYPE,b.AGENT_ID,b.AGENT_NAME,R.SERIAL_NO," + DBSyntax.NVL + "(R.HOLD_FLAG,'N') HOLD_FLAG,R.HOLD_BY,to_char(R.HOLD_DATE,'yyyy-MM-DD') HOLD_DATE,R.TAKAFUL_TYPE,R.DOCUMENT_TYPE,to_char(R.CREATION_DATE,'yyyy-MM-DD') CREATION_DATE,R.DOCUMENT_NO,R.RECORD_TYPE,R.DOCUMENT_YEAR,R.COMMISSION_RATE,R.COMMISSION_AMOUNT,R.DOC_REFERENCE_NO,R.CREATED_BY,R.GROSS_CONTRIBUTION,R.POSTING_TAG,R.POSTED_BY,R.HOLD_COMMENT,R.RELEASE_COMMENT,R.COMMISSION_CYCLE_ID,R.CHANNEL_ID,R.CHANNEL_MODEL_ID,R.AGENT_CODE ";
            fields += ",R.SUB_PRODUCT_CODE,R.TAKAFUL_TYPE ,R.DOCUMENT_TYPE,R.DOCUMENT_NO,R.RECORD_TYPE,R.DOCUMENT_YEAR , R.ISSUE_COUNT,R.ENDORSEMENT_NO,R.APPLICATION_ID,R.ALLOCATION_ID,R.MAIN_PRODUCT_CODE";
            //where
            string where = " where R.ORG_ID=:ORG_ID and R.BRANCH_ID=:BRANCH_ID AND ENDORSEMENT_NO=0 AND " + DBSyntax.NVL + "(r.COMMISSION_AMOUNT,0)-" + DBSyntax.NVL + "(r.COMM_SETTLED,0) <> 0 ORDER BY R.SERIAL_NO DESC ";

            string sql = new StringBuilder("select ").Append(fields).Append(" from ").Append(tables).Append(" ").Append(where).ToString();

            return DB.ExecuteQuery(sql, whereParams1);

        }
        #endregion

        #region UpdateDocCommisionCycleUlip
        /// <summary>
        /// Sets or clears the hold on each listed document commission row, then appends an audit
        /// row to IL_COMM_CYC_PR_HOLD_HISTORY_T, all in one transaction. Every line gets the
        /// header's HOLD_STATUS and comment. HOLD_STATUS must not be null, since Contains is called
        /// on it when the history row is built.
        /// </summary>
        public void UpdateDocCommisionCycleUlip(CommisionCycleProcessHeader record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                foreach (CommmisionCycleProcessDetailModel obj in record.Details)
                {
                    List<OracleParameter> ulipParams = new List<OracleParameter>();
                    StringBuilder updateDocCommisionCycleUlip = new StringBuilder("UPDATE IL_DOC_COMMISSION_CYCLE_T SET  ");
                    updateDocCommisionCycleUlip.Append("HOLD_FLAG=:HOLD_FLAG , ");
                    ulipParams.Add(new OracleParameter("HOLD_FLAG", record.HOLD_STATUS));

                    // Exactly "Y" stores the hold comment. Any other status stores the release
                    // comment instead. A null comment is saved as an empty string. Only one of the
                    // two comment columns is written per call.
                    if (record.HOLD_STATUS == "Y")
                    {
                        updateDocCommisionCycleUlip.Append("HOLD_COMMENT=:HOLD_COMMENT , ");
                        ulipParams.Add(new OracleParameter("HOLD_COMMENT", record.HOLD_COMMENT ?? ""));
                    }
                    else
                    {
                        updateDocCommisionCycleUlip.Append("RELEASE_COMMENT=:RELEASE_COMMENT , ");
                        ulipParams.Add(new OracleParameter("RELEASE_COMMENT", record.RELEASE_COMMENT ?? ""));
                    }

                    updateDocCommisionCycleUlip.Append("HOLD_BY=:HOLD_BY ,");
                    ulipParams.Add(new OracleParameter("HOLD_BY", UserGlobals.GetUserName()));
                    // HOLD_BY and HOLD_DATE record the current user and database date for both
                    // holding and releasing.
                    updateDocCommisionCycleUlip.Append("HOLD_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                    // The row is matched on its full document key, including SERIAL_NO, commission
                    // cycle, channel, model, agent and record type.
                    updateDocCommisionCycleUlip.Append("where ORG_ID=:ORG_ID  ");
                    updateDocCommisionCycleUlip.Append("and SERIAL_NO=:SERIAL_NO  ");
                    updateDocCommisionCycleUlip.Append("and BRANCH_ID=:BRANCH_ID  ");
                    updateDocCommisionCycleUlip.Append("AND COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID  ");
                    updateDocCommisionCycleUlip.Append("and MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ");
                    updateDocCommisionCycleUlip.Append("and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
                    updateDocCommisionCycleUlip.Append("AND TAKAFUL_TYPE=:TAKAFUL_TYPE  ");
                    updateDocCommisionCycleUlip.Append("and DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
                    updateDocCommisionCycleUlip.Append("and DOCUMENT_NO=:DOCUMENT_NO  ");
                    updateDocCommisionCycleUlip.Append("AND DOCUMENT_YEAR=:DOCUMENT_YEAR  ");
                    updateDocCommisionCycleUlip.Append("and ISSUE_COUNT=:ISSUE_COUNT  ");
                    updateDocCommisionCycleUlip.Append("and ENDORSEMENT_NO=:ENDORSEMENT_NO  ");
                    updateDocCommisionCycleUlip.Append("AND APPLICATION_ID=:APPLICATION_ID  ");
                    updateDocCommisionCycleUlip.Append("and ALLOCATION_ID=:ALLOCATION_ID  ");
                    updateDocCommisionCycleUlip.Append("and CHANNEL_ID=:CHANNEL_ID  ");
                    updateDocCommisionCycleUlip.Append("AND CHANNEL_MODEL_ID=:CHANNEL_MODEL_ID  ");
                    updateDocCommisionCycleUlip.Append("and AGENT_CODE=:AGENT_CODE  ");
                    updateDocCommisionCycleUlip.Append("AND RECORD_TYPE=:RECORD_TYPE  ");
                    ulipParams.Add(new OracleParameter("ORG_ID", record.ORG_ID));
                    ulipParams.Add(new OracleParameter("SERIAL_NO", obj.SERIAL_NO));
                    ulipParams.Add(new OracleParameter("BRANCH_ID", record.BRANCH_ID));
                    ulipParams.Add(new OracleParameter("COMMISSION_CYCLE_ID", obj.COMMISSION_CYCLE_ID));
                    ulipParams.Add(new OracleParameter("MAIN_PRODUCT_CODE", obj.MAIN_PRODUCT_CODE));
                    ulipParams.Add(new OracleParameter("SUB_PRODUCT_CODE", obj.SUB_PRODUCT_CODE));
                    ulipParams.Add(new OracleParameter("TAKAFUL_TYPE", obj.TAKAFUL_TYPE));
                    ulipParams.Add(new OracleParameter("DOCUMENT_TYPE", obj.DOCUMENT_TYPE));
                    ulipParams.Add(new OracleParameter("DOCUMENT_NO", obj.DOCUMENT_NO));
                    ulipParams.Add(new OracleParameter("DOCUMENT_YEAR", obj.DOCUMENT_YEAR));
                    ulipParams.Add(new OracleParameter("ISSUE_COUNT", obj.ISSUE_COUNT));
                    ulipParams.Add(new OracleParameter("ENDORSEMENT_NO", obj.ENDORSEMENT_NO));
                    ulipParams.Add(new OracleParameter("APPLICATION_ID", obj.APPLICATION_ID));
                    ulipParams.Add(new OracleParameter("ALLOCATION_ID", obj.ALLOCATION_ID));
                    ulipParams.Add(new OracleParameter("CHANNEL_ID", obj.CHANNEL_ID));
                    ulipParams.Add(new OracleParameter("CHANNEL_MODEL_ID", obj.CHANNEL_MODEL_ID));
                    ulipParams.Add(new OracleParameter("AGENT_CODE", obj.AGENT_CODE));
                    ulipParams.Add(new OracleParameter("RECORD_TYPE", obj.RECORD_TYPE));

                    DB.ExecuteDML(updateDocCommisionCycleUlip.ToString(), ulipParams.ToArray(), command);

                    //History
                    OracleParameter[] historyParams = {
                        new OracleParameter("ORG_ID", record.ORG_ID),
                        new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                        new OracleParameter("SERIAL_NO", obj.SERIAL_NO),
                        new OracleParameter("COMMISSION_CYCLE_ID", obj.COMMISSION_CYCLE_ID),
                        new OracleParameter("TAKAFUL_TYPE", obj.TAKAFUL_TYPE),
                        new OracleParameter("ISSUE_COUNT", obj.ISSUE_COUNT),
                        new OracleParameter("ENDORSEMENT_NO", obj.ENDORSEMENT_NO),
                        new OracleParameter("APPLICATION_ID", obj.APPLICATION_ID),
                        new OracleParameter("SUB_PRODUCT_CODE", obj.SUB_PRODUCT_CODE),
                        new OracleParameter("RECORD_TYPE", obj.RECORD_TYPE),
                        new OracleParameter("DOCUMENT_YEAR", obj.DOCUMENT_YEAR),
                        new OracleParameter("DOCUMENT_NO", obj.DOCUMENT_NO),
                        new OracleParameter("DOCUMENT_TYPE", obj.DOCUMENT_TYPE) };
                    // History numbers are allocated per document key within org and branch. The
                    // key does not include installment, so lines that differ only by installment
                    // share one sequence.
                    StringBuilder query2 = new StringBuilder("select to_number(" + DBSyntax.NVL + "(max(S_NO),0)) from IL_COMM_CYC_PR_HOLD_HISTORY_T  where org_id= :ORG_ID and branch_id=:BRANCH_ID  AND SERIAL_NO=:SERIAL_NO AND COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID ");
                    query2.Append("AND TAKAFUL_TYPE=:TAKAFUL_TYPE AND ISSUE_COUNT=:ISSUE_COUNT AND ENDORSEMENT_NO=:ENDORSEMENT_NO AND APPLICATION_ID=:APPLICATION_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
                    query2.Append("AND RECORD_TYPE=:RECORD_TYPE AND DOCUMENT_YEAR=:DOCUMENT_YEAR AND DOCUMENT_NO=:DOCUMENT_NO AND DOCUMENT_TYPE=:DOCUMENT_TYPE ");


                    DataTable dt1 = DB.ExecuteQuery(query2.ToString(), historyParams, command);
                    // The next S_NO is the current maximum plus one. For example, a key whose
                    // highest S_NO is 2 gets 3, and a key with no history gets 1.
                    int in_s_no = int.Parse(dt1.Rows[0][0].ToString());
                    in_s_no++;


                    StringBuilder holdDoc = new StringBuilder("insert into IL_COMM_CYC_PR_HOLD_HISTORY_T ( ");
                    holdDoc.Append("S_NO ");
                    holdDoc.Append(",ORG_ID ");
                    holdDoc.Append(",BRANCH_ID ");
                    holdDoc.Append(",SERIAL_NO ");
                    holdDoc.Append(",COMMISSION_CYCLE_ID ");
                    holdDoc.Append(",INSTALLMENT_NO ");
                    holdDoc.Append(",TAKAFUL_TYPE ");
                    holdDoc.Append(",ISSUE_COUNT ");
                    holdDoc.Append(",ENDORSEMENT_NO ");
                    holdDoc.Append(",APPLICATION_ID ");
                    holdDoc.Append(",SUB_PRODUCT_CODE ");
                    holdDoc.Append(",RECORD_TYPE ");
                    holdDoc.Append(",DOCUMENT_YEAR ");
                    holdDoc.Append(",DOCUMENT_NO ");
                    holdDoc.Append(",DOCUMENT_TYPE ");
                    holdDoc.Append(",ACTION_TYPE ");
                    holdDoc.Append(",HOLD_ACTION ");
                    holdDoc.Append(",ACTION_BY ");
                    holdDoc.Append(",ACTION_DATE )");
                    List<OracleParameter> holdDocParams = new List<OracleParameter>();
                    holdDoc.Append(" values (  ");
                    holdDoc.Append(":S_NO  ");
                    holdDocParams.Add(new OracleParameter("S_NO", in_s_no));
                    holdDoc.Append(",:ORG_ID  ");
                    holdDocParams.Add(new OracleParameter("ORG_ID", record.ORG_ID));
                    holdDoc.Append(",:BRANCH_ID  ");
                    holdDocParams.Add(new OracleParameter("BRANCH_ID", record.BRANCH_ID));
                    holdDoc.Append(",:SERIAL_NO  ");
                    holdDocParams.Add(new OracleParameter("SERIAL_NO", obj.SERIAL_NO));
                    holdDoc.Append(",:COMMISSION_CYCLE_ID  ");
                    holdDocParams.Add(new OracleParameter("COMMISSION_CYCLE_ID", obj.COMMISSION_CYCLE_ID));
                    holdDoc.Append(",:INSTALLMENT_NO  ");
                    holdDocParams.Add(new OracleParameter("INSTALLMENT_NO", obj.INSTALLMENT_NO));
                    holdDoc.Append(",:TAKAFUL_TYPE  ");
                    holdDocParams.Add(new OracleParameter("TAKAFUL_TYPE", obj.TAKAFUL_TYPE));
                    holdDoc.Append(",:ISSUE_COUNT  ");
                    holdDocParams.Add(new OracleParameter("ISSUE_COUNT", obj.ISSUE_COUNT));
                    holdDoc.Append(",:ENDORSEMENT_NO  ");
                    holdDocParams.Add(new OracleParameter("ENDORSEMENT_NO", obj.ENDORSEMENT_NO));
                    holdDoc.Append(",:APPLICATION_ID  ");
                    holdDocParams.Add(new OracleParameter("APPLICATION_ID", obj.APPLICATION_ID));
                    holdDoc.Append(",:SUB_PRODUCT_CODE  ");
                    holdDocParams.Add(new OracleParameter("SUB_PRODUCT_CODE", obj.SUB_PRODUCT_CODE));
                    holdDoc.Append(",:RECORD_TYPE  ");
                    holdDocParams.Add(new OracleParameter("RECORD_TYPE", obj.RECORD_TYPE));
                    holdDoc.Append(",:DOCUMENT_YEAR  ");
                    holdDocParams.Add(new OracleParameter("DOCUMENT_YEAR", obj.DOCUMENT_YEAR));
                    holdDoc.Append(",:DOCUMENT_NO  ");
                    holdDocParams.Add(new OracleParameter("DOCUMENT_NO", obj.DOCUMENT_NO));
                    holdDoc.Append(",:DOCUMENT_TYPE  ");
                    holdDocParams.Add(new OracleParameter("DOCUMENT_TYPE", obj.DOCUMENT_TYPE));
                    // ACTION_TYPE is written as a fixed 'Hold' when the status contains "Y" and
                    // 'Release' otherwise. HOLD_ACTION stores the raw status value.
                    if (record.HOLD_STATUS.Contains("Y"))
                    {
                        holdDoc.Append(",'Hold'");
                    }
                    else
                    {
                        holdDoc.Append(",'Release'");
                    }
                    holdDoc.Append(",:HOLD_ACTION");
                    holdDocParams.Add(new OracleParameter("HOLD_ACTION", record.HOLD_STATUS));
                    holdDoc.Append(",:ACTION_BY  ");
                    holdDocParams.Add(new OracleParameter("ACTION_BY", UserGlobals.GetUserName()));
                    holdDoc.Append(",").Append(DBSyntax.GetSysdateSyntax()).Append("");
                    holdDoc.Append(")");

                    DB.ExecuteDML(holdDoc.ToString(), holdDocParams.ToArray(), command);
                }
            };

            transactionHandler.ExecuteTransaction(transactionBody);
        }
        #endregion
    }
}
