/*
 * Moves agent commission from one agent to others in three stages. A transfer header in
 * AM_AGENT_COM_TRANSFER_T is keyed by ORG_ID and PROCESS_ID. Detail rows in
 * AM_AGENT_COM_TRANSFER_DTL_T are copied from commission-cycle rows in IL_DOC_COMMISSION_CYCLE_T.
 * Posting then shifts amounts between the giving and receiving agents' cycle rows and raises one
 * GL voucher. Read methods build SQL text and run it through DB.ExecuteQuery. Write methods put
 * their statements in a TransactionHandler body so they all run on one OracleCommand. PostRecord
 * reads the detail rows that SaveCommissionDetails stored and passes them to
 * CreateCommissionTransferVoucher.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    /// <summary>
    /// Holds no fields: every method takes its keys from the model it is given, and all shared
    /// state lives in the transfer header, transfer detail and commission-cycle tables.
    /// </summary>
    public class AgentCommissionService
    {
        /// <summary>
        /// Returns the transfer header of one process together with the giving agent's name.
        /// Because of the LEFT JOIN, a header whose AGENT_ID has no match in AM_AGENT_T still comes
        /// back, with AGENT_NAME null.
        /// </summary>
        public DataTable GetTransferRecordByAgent(CommonParamsDataModel model)
        {
            StringBuilder strQuery = new StringBuilder();
            strQuery.Append("SELECT AGT.*,AMT.AGENT_NAME FROM AM_AGENT_COM_TRANSFER_T  AGT LEFT JOIN AM_AGENT_T AMT ON AGT.AGENT_ID=AMT.AGENT_ID");
            // The ORG_ID match sits in the join condition, so it only pairs the agent with the
            // header's organisation; the WHERE clause alone filters which headers are returned.
            strQuery.Append(" AND AGT.ORG_ID=AMT.ORG_ID  WHERE AGT.PROCESS_ID=" + model.PROCESS_ID.ToString() + " AND AGT.ORG_ID=" + model.OrgId.ToString());
            return DB.ExecuteQuery(strQuery.ToString());
        }

        /// <summary>
        /// Lists every channel and model assignment of one agent, with the agent, partner, channel
        /// and model names filled in. Every join is a LEFT JOIN, so an assignment whose lookup row
        /// is missing is still returned, with a null name. Rows with termination data or a delete
        /// flag are returned as well, since nothing filters on those columns.
        /// </summary>
        public DataTable GetCurrentModelChannelByAgent(CommonParamsDataModel model)
        {
            StringBuilder strQuery = new StringBuilder("SELECT  ");
            strQuery.Append(" AMT.ORG_ID,AMT.AGENT_ID,AMT.PARTNER_ID,AMT.CHANNEL_ID,AMT.MODEL_ID,AMT.CREATED_BY,AMT.CREATION_DATE,AMT.LAST_UPDATED_BY,");
            strQuery.Append(" AMT.LAST_UPDATE_DATE,AMT.TERMINATION_ID,AMT.TERMINATION_DATE,AMT.TERMINATION_BY,AMT.DELETE_FLAG,AGT.AGENT_NAME,APT.PARTNER_NAME,");
            strQuery.Append(" ACT.CHANNEL_NAME,ACMT.MODEL_NAME  ");
            strQuery.Append(" FROM AM_AGENT_CHANNEL_MODEL_T AMT  ");
            strQuery.Append(" LEFT JOIN AM_AGENT_T AGT ON AGT.AGENT_ID = AMT.AGENT_ID AND AGT.ORG_ID = AMT.ORG_ID ");
            strQuery.Append(" LEFT JOIN AM_PARTNER_T APT ON AMT.PARTNER_ID = APT.PARTNER_ID AND AMT.ORG_ID = APT.ORG_ID  ");
            strQuery.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON AMT.CHANNEL_ID = ACT.CHANNEL_ID AND AMT.ORG_ID = ACT.ORG_ID  ");
            // Channel models are matched on CHANNEL_ID as well as MODEL_ID, so a model id only
            // resolves to a name inside the assignment's own channel.
            strQuery.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AMT.MODEL_ID = ACMT.MODEL_ID AND AMT.ORG_ID = ACMT.ORG_ID AND AMT.CHANNEL_ID = ACMT.CHANNEL_ID");
            strQuery.Append(" WHERE  ");
            // AGENT_ID is compared as a quoted string literal, so the value is converted to text
            // and its single quotes are doubled before it is embedded.
            strQuery.Append(" AMT.AGENT_ID='" + EscapeSqlLiteral(Convert.ToString(model.AgentId)) + "'  ");
            strQuery.Append(" AND AMT.ORG_ID=" + model.OrgId.ToString());
            return DB.ExecuteQuery(strQuery.ToString());
        }

        /// <summary>
        /// Returns an agent's commission-cycle rows in one channel and model that still have an
        /// amount left to move. Pending is computed as COMMISSION_AMOUNT minus COMM_SETTLED minus
        /// the total already transferred. For example, a commission of 1000 with 300 settled and
        /// 200 already transferred gives a PENDING_AMOUNT of 500. Rows whose pending is exactly
        /// zero are dropped; negative pending rows are kept.
        /// </summary>
        public DataTable GetTerminatedModelChannelDocument(CommonParamsDataModel model)
        {
            // The CTE sums TRANSFERRED_COMM_AMOUNT per commission key without PROCESS_ID or
            // TRANSFER_TO_AGENT in the grouping. Transfers of the same cycle row to several
            // agents, or across several processes, are therefore added together. Example: 150 in
            // one process plus 50 in another gives 200.
            StringBuilder strQuery = new StringBuilder("WITH DTL_TABLE AS ( SELECT ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, SERIAL_NO, COMMISSION_CYCLE_ID, CHANNEL_ID, CHANNEL_MODEL_ID, AGENT_CODE, ALLOCATION_ID, NVL(SUM(TRANSFERRED_COMM_AMOUNT), 0) TRANSFERRED_COMM_AMOUNT FROM AM_AGENT_COM_TRANSFER_DTL_T");
            strQuery.Append(" GROUP BY ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, SERIAL_NO, COMMISSION_CYCLE_ID, CHANNEL_ID, CHANNEL_MODEL_ID, AGENT_CODE, ALLOCATION_ID)");
            strQuery.Append(" SELECT IDCT.ORG_ID, IDCT.BRANCH_ID, IDCT.MAIN_PRODUCT_CODE, IDCT.SUB_PRODUCT_CODE, IDCT.RECORD_TYPE, IDCT.DOCUMENT_NO, IDCT.DOCUMENT_TYPE, IDCT.TAKAFUL_TYPE, IDCT.DOCUMENT_YEAR, IDCT.ISSUE_COUNT, IDCT.ENDORSEMENT_NO, IDCT.APPLICATION_ID, IDCT.SERIAL_NO, IDCT.COMMISSION_CYCLE_ID, IDCT.AGENT_CODE, IDCT.CHANNEL_ID, IDCT.CHANNEL_MODEL_ID, IDCT.CYCLE_LEVEL, IDCT.DESIGNATION, IDCT.ALLOCATION_CATEGORY, IDCT.CYCLE_TYPE, IDCT.COMMISSION_RATE, IDCT.COMMISSION_FLAT_AMT, IDCT.SHARES, IDCT.GROSS_CONTRIBUTION, IDCT.ACTIVITY_TYPE, IDCT.ACTIVITY_DATE, IDCT.COMM_PERCENT_SHARE, IDCT.DOC_REFERENCE_NO, IDCT.INSTALLMENT_NO, IDCT.ALLOCATION_ID, IDCT.DOC_REF_NO_KEY, IDCT.HOLD_COMMENT, IDCT.RELEASE_COMMENT, IDCT.CYCLE_NATURE, IDCT.ALLOCATION_TYPE, IDCT.TRANSFERRED_COMM_AMOUNT,");
            strQuery.Append(" CASE WHEN IDCT.AGENCY_TYPE = 'O' THEN 'Overriding' ELSE 'Primary' END AS AGENCY_TYPE, CASE WHEN IDCT.DOCUMENT_TYPE = 'Q' THEN 'PROPOSAL' ELSE 'POLICY' END AS DOCUMENT_TYPE_DISP, NVL(IDCT.COMMISSION_AMOUNT, 0) AS COMMISSION_AMOUNT, NVL(IDCT.COMM_SETTLED, 0) AS COMM_SETTLED, NVL(IDCT.COMMISSION_AMOUNT, 0) - NVL(IDCT.COMM_SETTLED, 0) - NVL(AAGCT.TRANSFERRED_COMM_AMOUNT, 0) AS PENDING_AMOUNT");
            strQuery.Append(" FROM IL_DOC_COMMISSION_CYCLE_T IDCT");
            // The join needs all seventeen key columns to be equal. A cycle row with a null in any
            // key column never matches a CTE row, so its transferred total falls back to 0 through
            // NVL.
            strQuery.Append(" LEFT JOIN DTL_TABLE AAGCT ON IDCT.ORG_ID = AAGCT.ORG_ID AND IDCT.BRANCH_ID = AAGCT.BRANCH_ID AND IDCT.MAIN_PRODUCT_CODE = AAGCT.MAIN_PRODUCT_CODE");
            strQuery.Append(" AND IDCT.SUB_PRODUCT_CODE = AAGCT.SUB_PRODUCT_CODE AND IDCT.TAKAFUL_TYPE = AAGCT.TAKAFUL_TYPE AND IDCT.DOCUMENT_TYPE = AAGCT.DOCUMENT_TYPE AND IDCT.DOCUMENT_NO = AAGCT.DOCUMENT_NO AND IDCT.RECORD_TYPE = AAGCT.RECORD_TYPE AND IDCT.DOCUMENT_YEAR = AAGCT.DOCUMENT_YEAR AND IDCT.ISSUE_COUNT = AAGCT.ISSUE_COUNT AND IDCT.ENDORSEMENT_NO = AAGCT.ENDORSEMENT_NO");
            strQuery.Append(" AND IDCT.APPLICATION_ID = AAGCT.APPLICATION_ID AND IDCT.SERIAL_NO = AAGCT.SERIAL_NO AND IDCT.COMMISSION_CYCLE_ID = AAGCT.COMMISSION_CYCLE_ID AND IDCT.CHANNEL_ID = AAGCT.CHANNEL_ID AND IDCT.CHANNEL_MODEL_ID = AAGCT.CHANNEL_MODEL_ID AND IDCT.AGENT_CODE = AAGCT.AGENT_CODE AND IDCT.ALLOCATION_ID = AAGCT.ALLOCATION_ID");
            // AGENT_CODE is compared as a quoted literal; the numeric ORG_ID, CHANNEL_MODEL_ID and
            // CHANNEL_ID are embedded unquoted.
            strQuery.Append(" WHERE IDCT.ORG_ID = " + model.OrgId.ToString() + " AND  IDCT.AGENT_CODE = '" + EscapeSqlLiteral(Convert.ToString(model.AgentId)) + "'");
            strQuery.Append(" AND IDCT.CHANNEL_MODEL_ID = " + model.ModelId.ToString() + " AND IDCT.CHANNEL_ID = " + model.ChannelId.ToString());
            // The pending expression is written out again because Oracle does not allow a
            // SELECT-list alias to be used in WHERE.
            strQuery.Append(" AND NVL(IDCT.COMMISSION_AMOUNT, 0) - NVL(IDCT.COMM_SETTLED, 0) - NVL(AAGCT.TRANSFERRED_COMM_AMOUNT, 0) <> 0");
            return DB.ExecuteQuery(strQuery.ToString());
        }

        /// <summary>
        /// Sets the agent on a transfer header. AGENT_ID is passed as the value array and ORG_ID
        /// plus PROCESS_ID as the key array to DB.UpdateRecord, which runs on the transaction's
        /// command. The fixed message is returned once ExecuteTransaction has come back.
        /// </summary>
        public string UpdateAgentRecord(CommonParamsDataModel model)
        {
            var trans = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody(command =>
            {
                var parentTableParam = new[]
                {
                      new OracleParameter("AGENT_ID", model.AgentId)
                    };

                var primaryKey = new[]
                {
                        new OracleParameter("ORG_ID", model.OrgId),
                        new OracleParameter("PROCESS_ID", model.PROCESS_ID)
                    };

                DB.UpdateRecord("AM_AGENT_COM_TRANSFER_T", parentTableParam, primaryKey, command);
            });

            trans.ExecuteTransaction(body);

            return "Agent Has Been Updated";

        }

        /// <summary>
        /// Reads one flag column of a transfer header. The column name is spliced into the SELECT
        /// text, so GetFlagColumn only lets LOCK_FLAG or POST_FLAG through. Any other RecordType
        /// throws before a query is built.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            StringBuilder strQuery = new StringBuilder("Select" + " " + GetFlagColumn(model.RecordType) + " " + "FROM AM_AGENT_COM_TRANSFER_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_ID=" + model.PROCESS_ID.ToString());
            return DB.ExecuteQuery(strQuery.ToString());
        }

        /// <summary>
        /// Returns the reason and date fields of one transfer header, chosen by ORG_ID and
        /// PROCESS_ID.
        /// </summary>
        public DataTable GetTransferRecord(CommonParamsDataModel model)
        {
            StringBuilder strQuery = new StringBuilder("Select PROCESS_ID,Transfer_REASON,Transfer_DATE FROM AM_AGENT_COM_TRANSFER_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_ID=" + model.PROCESS_ID.ToString());
            return DB.ExecuteQuery(strQuery.ToString());
        }

        /// <summary>
        /// Writes model.DocType into the flag column named by RecordType and stamps the matching
        /// user and date columns. Example: RecordType "LOCK_FLAG" with DocType "Y" sets LOCK_FLAG
        /// to 'Y', LOCKED_BY to the current user and LOCKED_DATE to now, and returns "Record Has
        /// Been Locked". With "POST_FLAG" the POSTED_BY and POSTED_DATE columns are written
        /// instead.
        /// </summary>
        public string UpdateTransferFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string message = null;
            // The switch runs before the transaction is created, so an unknown record type throws
            // without opening it. It also fixes the user and date column names that go with the
            // flag.
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordDate = "LOCKED_DATE";
                    RecordBy = "LOCKED_BY";
                    message = "Locked";
                    break;
                case "POST_FLAG":
                    RecordDate = "POSTED_DATE";
                    RecordBy = "POSTED_BY";
                    message = "Posted";
                    break;
                default:
                    throw new CustomException("Invalid Record Type");
            }
            var trans = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody(command =>
            {
                // The parameter names act as column names here. model.RecordType can be used as a
                // column name only because the switch above has already limited it to two values.
                var parentTableParam = new List<OracleParameter>
                {
                      new OracleParameter(model.RecordType, model.DocType),
                      new OracleParameter(RecordBy, UserGlobals.GetUserName()),
                      new OracleParameter(RecordDate, DateTime.Now)
                };

                var primaryKey = new List<OracleParameter>
                {
                        new OracleParameter("ORG_ID", model.OrgId),
                        new OracleParameter("PROCESS_ID", model.PROCESS_ID)

                };

                DB.UpdateRecord("AM_AGENT_COM_TRANSFER_T", parentTableParam.ToArray(), primaryKey.ToArray(), command);
            });

            trans.ExecuteTransaction(body);
            // This is checked after the update. DocType "N" changes the reply to "Record Has Been
            // Un Locked" whether the flag written was LOCK_FLAG or POST_FLAG.
            if (model.DocType == "N")
            {
                message = "Un Locked";
            }
            return "Record Has Been " + message;
        }

        /// <summary>
        /// Lists the detail rows of one process with the receiving agent's name. DOCUMENT_TYPE 'Q'
        /// is shown as QUOTATION and 'P' as POLICY; any other code yields null because the CASE has
        /// no ELSE. Pending here uses only the row's own stored amounts, not a total across
        /// processes.
        /// </summary>
        public DataTable GetTransferredProposal(CommonParamsDataModel model)
        {
            StringBuilder strQuery = new StringBuilder("SELECT ATDDT.DOC_REFERENCE_NO,CASE WHEN ATDDT.DOCUMENT_TYPE='Q' THEN 'QUOTATION' WHEN ATDDT.DOCUMENT_TYPE='P' THEN 'POLICY' END AS DOCUMENT_TYPE,");
            strQuery.Append(" ATDDT.CYCLE_TYPE,CASE WHEN ATDDT.AGENCY_TYPE = 'O' THEN 'Overriding' ELSE 'Primary' END AS AGENCY_TYPE,ATDDT.PROCESS_ID,ATDDT.ALLOCATION_ID,ATDDT.INSTALLMENT_NO,ATDDT.ORG_ID,AGT.AGENT_NAME AS TRANSFER_TO,TRANSFER_TO_AGENT,NVL(COMMISSION_AMOUNT,0) COMMISSION_AMOUNT,NVL(COMM_SETTLED,0) COMM_SETTLED,NVL(COMMISSION_AMOUNT,0)-NVL(COMM_SETTLED,0)-NVL( TRANSFERRED_COMM_AMOUNT,0) PENDING_AMOUNT,TRANSFERRED_COMM_AMOUNT");
            strQuery.Append(" FROM AM_AGENT_COM_TRANSFER_DTL_T ATDDT LEFT JOIN AM_AGENT_T AGT ON ATDDT.ORG_ID=AGT.ORG_ID  AND ATDDT.TRANSFER_TO_AGENT=AGT.AGENT_ID WHERE ATDDT.ORG_ID=" + model.OrgId.ToString() + " AND ATDDT.PROCESS_ID=" + model.PROCESS_ID.ToString() + " ");
            return DB.ExecuteQuery(strQuery.ToString());
        }

        /// <summary>
        /// Lookup of transfer headers that have an agent set, with the date formatted as text and
        /// the reason code resolved to its description through AM_AGENT_TRANSFER_REASON_T.
        /// </summary>
        public DataTable GetTransferInquiryLookup(CommonParamsDataModel model)
        {
            var strQuery = new StringBuilder("SELECT AMGT.PROCESS_ID,to_char(TRANSFER_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS TRANSFER_DATE,ATMR.DESCRIPTION AS TRANSFER_REASON,AMGT.TRANSFER_TO_AGENT,POST_FLAG,LOCK_FLAG,POST_FLAG,AMGT.AGENT_ID,AGT.AGENT_NAME FROM AM_AGENT_COM_TRANSFER_T AMGT");
            strQuery.Append(" LEFT JOIN AM_AGENT_TRANSFER_REASON_T ATMR ON AMGT.TRANSFER_REASON = ATMR.CODE");
            strQuery.Append(" LEFT JOIN AM_AGENT_T AGT ON AMGT.ORG_ID = AGT.ORG_ID AND AMGT.AGENT_ID = AGT.AGENT_ID");
            strQuery.Append(" WHERE AMGT.ORG_ID = " + model.OrgId.ToString() + " AND AMGT.AGENT_ID IS NOT NULL");

            // The date range is applied only when both ends are given; if either one is empty, all
            // dates are returned.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                // TO_DATE gives midnight, so the upper bound is ToDate plus one day. A transfer
                // made at any time on ToDate is then included, and because BETWEEN is inclusive,
                // an entry stamped exactly at the following midnight is included too.
                strQuery.Append(" AND AMGT.TRANSFER_DATE  BETWEEN  TO_DATE('" + EscapeSqlLiteral(model.FromDate) + "', '" + DateFormats.DD_MM_YYYY + "') AND  TO_DATE('" + EscapeSqlLiteral(model.ToDate) +
                                "', '" + DateFormats.DD_MM_YYYY + "') + 1");
            }
            return DB.ExecuteQuery(strQuery.ToString());
        }

        /// <summary>
        /// Removes transfer detail rows for one process, receiving agent, installment and document
        /// reference, inside a transaction.
        /// </summary>
        public string DeleteTransferDocument(AgentTransferModel model)
        {
            var trans = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody(command =>
            {
                // The row-value IN deletes every row whose twenty-column key equals the key of any
                // row matching the filters. Rows sharing that key go together even if their
                // DOC_REFERENCE_NO differs. A row with a null in any key column never equals a
                // tuple, so it is never deleted this way.
                var strQuery = new StringBuilder("DELETE FROM AM_AGENT_COM_TRANSFER_DTL_T WHERE (ORG_ID,PROCESS_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,");
                strQuery.Append("ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID,AGENT_CODE,TRANSFER_TO_AGENT,INSTALLMENT_NO) IN ");
                strQuery.Append("(SELECT ORG_ID,PROCESS_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,");
                strQuery.Append("ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID,AGENT_CODE,TRANSFER_TO_AGENT,INSTALLMENT_NO FROM AM_AGENT_COM_TRANSFER_DTL_T WHERE");
                // Numeric ids are embedded unquoted and only DOC_REFERENCE_NO is quoted, with its
                // single quotes doubled.
                strQuery.Append(" ORG_ID=" + model.ORG_ID.ToString() + " AND PROCESS_ID=" + model.PROCESS_ID.ToString() + " AND TRANSFER_TO_AGENT=" + model.TRANSFER_TO_AGENT.ToString() + " AND INSTALLMENT_NO=" + model.INSTALLMENT_NO.ToString() + " AND DOC_REFERENCE_NO='" + EscapeSqlLiteral(model.DOC_REFERENCE_NO) + "')");
                DB.ExecuteDML(strQuery.ToString(), command);
            });
            trans.ExecuteTransaction(body);
            return "Record has been Deleted";
        }

        /// <summary>
        /// Stores the chosen commission lines as transfer details, one record per line. For each
        /// record it finds the receiving agent's designation in the document's channel and model,
        /// then copies the source cycle row with the process id, designation, amount and receiving
        /// agent added. All records share one transaction body, so the first record that throws
        /// stops the records after it.
        /// </summary>
        public string SaveCommissionDetails(CommonParamsDataModel[] Model)
        {
            var trans = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody(command =>
            {
                foreach (var records in Model)
                {
                    // This header model is only used for its GetWhereCond text, which narrows
                    // queries to this one document. IssueCount and ApplicationId are turned into
                    // strings to fit the model.
                    var commDocRefModel = new DocumentHeaderModelILAS
                    {
                        OrgId = records.OrgId,
                        BranchId = records.BranchId,
                        DocType = records.DocType,
                        DocumentYear = records.DocYear,
                        DocumentNo = records.DocNo,
                        EndorsementNo = records.EndorsementNo,
                        InsuType = records.TakafulType,
                        MainProductCode = records.MainProductCode,
                        SubProductCode = records.SubProductCode,
                        IssueCount = records.IssueCount.ToString(),
                        RecordType = records.RecordType,
                        ApplicationId = records.ApplicationId.ToString(),
                    };
                    // IL_DOC_HEADER_T supplies the document's ORG_ID, CHANNEL_ID and MODEL_ID,
                    // while the receiving agent's id is put in as a literal AGENT_ID. The tuple
                    // therefore finds the receiving agent's designation under the document's own
                    // channel and model. Only the first row returned is used.
                    var strQuery = new StringBuilder("SELECT DESIGNATION_ID FROM AM_AGENT_DESIGNATION_T WHERE (ORG_ID,AGENT_ID,CHANNEL_ID,MODEL_ID) IN");
                    strQuery.Append(" (SELECT ORG_ID," + records.TransferToAgent.ToString() + " AGENT_ID,CHANNEL_ID,MODEL_ID FROM IL_DOC_HEADER_T " + commDocRefModel.GetWhereCond + ")");


                    var GetDesignation = DB.ExecuteQuery(strQuery.ToString(), command);
                    // A receiving agent with no designation in that channel and model throws, and
                    // the rest of the batch is not processed.
                    if (GetDesignation.Rows.Count == 0)
                    {
                        throw new CustomException("Designation not Found for Transfer To Agent " + records.TransferToAgent.ToString() + " in Document Channel and Model");
                    }
                    // This SELECT does two jobs. It is run first as a query to see whether the
                    // source cycle row exists, and later its text becomes the source of the
                    // INSERT. The process id, designation, transferred amount and receiving agent
                    // are written in as constant columns.
                    var strInsertQuery = new StringBuilder("SELECT ORG_ID," + records.ProcessId.ToString() + " PROCESS_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,");
                    strInsertQuery.Append("ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID,AGENT_CODE,CYCLE_LEVEL," + GetDesignation.Rows[0][0].ToString() + " DESIGNATION,CYCLE_TYPE,");
                    strInsertQuery.Append("ALLOCATION_CATEGORY,COMMISSION_RATE,COMMISSION_FLAT_AMT,COMMISSION_AMOUNT,");
                    strInsertQuery.Append("AGENCY_TYPE,SHARES,GROSS_CONTRIBUTION,ACTIVITY_TYPE,ACTIVITY_DATE,COMM_PERCENT_SHARE,DOC_REFERENCE_NO,CONTRIBUTION_RECEIVED,COMM_SETTLED,");
                    strInsertQuery.Append("INSTALLMENT_NO,ALLOCATION_ID,DOC_REF_NO_KEY,HOLD_COMMENT,RELEASE_COMMENT,CYCLE_NATURE,ALLOCATION_TYPE," + records.TransferredAmount.ToString() + " TRANSFERRED_AMOUNT," + records.TransferToAgent.ToString() + " TRANSFER_TO_AGENT FROM IL_DOC_COMMISSION_CYCLE_T");
                    // Channel, model, serial, cycle, agent and allocation narrow the document's
                    // cycle rows down to the single line being transferred.
                    strInsertQuery.Append(commDocRefModel.GetWhereCond).Append(" AND CHANNEL_ID=").Append(records.ChannelId).Append(" AND CHANNEL_MODEL_ID=").Append(records.ModelId);
                    strInsertQuery.Append(" AND SERIAL_NO=").Append(records.SerialNumber).Append(" AND COMMISSION_CYCLE_ID=").Append(records.CommissionCycleId);
                    strInsertQuery.Append(" AND AGENT_CODE=").Append(records.AgentId).Append(" AND ALLOCATION_ID=").Append(records.AllocationId);
                    var dtComissionCylce = DB.ExecuteQuery(strInsertQuery.ToString(), command);

                    // The duplicate check runs after the source lookup but before the insert. The
                    // same receiving agent already saved on this key in this process throws.
                    if (CheckTranferToAgentRecord(commDocRefModel, records, command))
                    {
                        throw new CustomException("Agent Already Selected In Same Process");
                    }

                    // When no source cycle row matches, the record is skipped without an error and
                    // nothing is inserted for it.
                    if (dtComissionCylce.Rows.Count > 0)
                    {
                        var strInsertAgentTransfer = new StringBuilder("INSERT INTO AM_AGENT_COM_TRANSFER_DTL_T (ORG_ID,PROCESS_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,");
                        strInsertAgentTransfer.Append("ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID,AGENT_CODE,CYCLE_LEVEL,DESIGNATION,CYCLE_TYPE,");
                        strInsertAgentTransfer.Append("ALLOCATION_CATEGORY,COMMISSION_RATE,COMMISSION_FLAT_AMT,COMMISSION_AMOUNT,AGENCY_TYPE,SHARES,GROSS_CONTRIBUTION,ACTIVITY_TYPE,ACTIVITY_DATE,");
                        strInsertAgentTransfer.Append("COMM_PERCENT_SHARE,DOC_REFERENCE_NO,CONTRIBUTION_RECEIVED,COMM_SETTLED,INSTALLMENT_NO,ALLOCATION_ID,DOC_REF_NO_KEY,HOLD_COMMENT,RELEASE_COMMENT,");
                        // The INSERT columns are matched to the SELECT by position, not by name.
                        // The alias TRANSFERRED_AMOUNT lands in TRANSFERRED_COMM_AMOUNT and
                        // DESIGNATION takes the looked-up value, so both lists must keep the same
                        // order.
                        strInsertAgentTransfer.Append("CYCLE_NATURE,ALLOCATION_TYPE,TRANSFERRED_COMM_AMOUNT,TRANSFER_TO_AGENT)").Append(" ").Append(strInsertQuery.ToString());

                        DB.ExecuteDML(strInsertAgentTransfer.ToString(), command);

                    }
                }
            });
            trans.ExecuteTransaction(body);
            return "Record has been saved";
        }

        /// <summary>
        /// Returns true when a transfer detail row already exists for this document key, process,
        /// channel, model, serial, cycle, receiving agent, giving agent and allocation; it runs on
        /// the caller's command.
        /// </summary>
        public bool CheckTranferToAgentRecord(DocumentHeaderModelILAS model, CommonParamsDataModel records, OracleCommand command)
        {
            var strQuery = new StringBuilder("SELECT * FROM AM_AGENT_COM_TRANSFER_DTL_T").Append(model.GetWhereCond).Append(" AND PROCESS_ID=").Append(records.ProcessId).Append(" AND CHANNEL_ID=").Append(records.ChannelId).Append(" AND CHANNEL_MODEL_ID=").Append(records.ModelId);
            strQuery.Append(" AND SERIAL_NO=").Append(records.SerialNumber).Append(" AND COMMISSION_CYCLE_ID=").Append(records.CommissionCycleId).Append("AND TRANSFER_TO_AGENT = ").Append(records.TransferToAgent);
            strQuery.Append(" AND AGENT_CODE=").Append(records.AgentId).Append(" AND ALLOCATION_ID=").Append(records.AllocationId);
            var dtRecords = DB.ExecuteQuery(strQuery.ToString(), command);
            if (dtRecords.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists the agents assigned to one partner, channel and model, as candidates to receive a
        /// transfer. The giving agent is not excluded. An assignment with no AM_AGENT_T row comes
        /// back with a null id and name.
        /// </summary>
        public DataTable GetAgentTransfer(CommonParamsDataModel model)
        {
            StringBuilder strQuery = new StringBuilder("SELECT AGT.AGENT_ID,AGT.AGENT_NAME FROM AM_AGENT_CHANNEL_MODEL_T ACMT LEFT JOIN AM_AGENT_T AGT ON ACMT.AGENT_ID=AGT.AGENT_ID  AND");
            strQuery.Append(" ACMT.ORG_ID=AGT.ORG_ID WHERE ACMT.ORG_ID=" + model.OrgId.ToString() + " AND ACMT.PARTNER_ID=" + model.PartnerId.ToString() + " AND ACMT.CHANNEL_ID=" + model.ChannelId.ToString() + " AND ACMT.MODEL_ID=" + model.ModelId.ToString());
            return DB.ExecuteQuery(strQuery.ToString());
        }



        /// <summary>
        /// Posts a process. For each detail row it adds the amount to the giving agent's cycle row
        /// and then moves the same amount onto the receiving agent. After the loop it flags the
        /// header as posted and builds the voucher. Example: 400 moved from a line of 1000 raises
        /// the source's transferred total to 400, so its pending drops to 600. The receiving
        /// agent's new row gets COMMISSION_AMOUNT 400; if it already has a row, its transferred
        /// total falls by 400, which raises its pending by 400.
        /// </summary>
        public string PostRecord(CommonParamsDataModel ReqModel)
        {
            var trans = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody(command =>
            {

                var strQuery = new StringBuilder("SELECT ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,");
                strQuery.Append("ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID,AGENT_CODE,");
                // Without its last two columns, this SELECT returns the eighteen-column cycle key
                // of the process's detail rows. The loop below reuses the same builder as the
                // subquery of each update.
                strQuery.Append("ALLOCATION_ID,TRANSFERRED_COMM_AMOUNT,TRANSFER_TO_AGENT FROM AM_AGENT_COM_TRANSFER_DTL_T WHERE ORG_ID=").Append(ReqModel.OrgId).Append(" AND PROCESS_ID=").Append(ReqModel.ProcessId);
                var dtRecords = DB.ExecuteQuery(strQuery.ToString(), command);
                // With no detail rows, nothing is updated, no header flag is set and no voucher is
                // made, yet the success message is still returned.
                if (dtRecords.Rows.Count > 0)
                {
                    // preAgentId and preDocNum hold the previous row's filter so that it can be
                    // cut out of strQuery before the next row's filter is added.
                    string preAgentId = string.Empty;
                    string preDocNum = string.Empty;
                    string transferFromAgent = string.Empty;
                    foreach (DataRow dr in dtRecords.Rows)
                    {
                        var amount = dr["TRANSFERRED_COMM_AMOUNT"].ToString() ?? "0";
                        var agentId = dr["TRANSFER_TO_AGENT"].ToString() ?? "0";
                        var docNum = dr["DOCUMENT_NO"].ToString() ?? "0";
                        var allocationId = dr["ALLOCATION_ID"].ToString() ?? "0";
                        transferFromAgent = dr["AGENT_CODE"].ToString() ?? "0";
                        // BranchId is overwritten on every row, so after the loop it holds the
                        // last row's branch; the posting date and the voucher both use that value.
                        ReqModel.BranchId = Convert.ToInt32(dr["BRANCH_ID"].ToString());

                        // On the first row both saved values are empty, so the pattern is not
                        // found. On later rows the previous filter is found and removed. The
                        // removal pattern has no leading space, which leaves one space after the
                        // PROCESS_ID value.
                        if (strQuery.ToString().Contains(" AND TRANSFER_TO_AGENT=" + preAgentId + " AND DOCUMENT_NO='" + preDocNum + "'"))
                        {
                            strQuery.Replace("AND TRANSFER_TO_AGENT=" + preAgentId + " AND DOCUMENT_NO='" + preDocNum + "'", string.Empty);
                        }

                        // After the removal above, the string never holds a TRANSFER_TO_AGENT
                        // filter, so the prefix is added again for every row.
                        if (!strQuery.ToString().Contains("TRANSFER_TO_AGENT="))
                        {
                            strQuery.Append(" AND TRANSFER_TO_AGENT=");
                        }
                        // Append and Replace both change strQuery itself, so updWhCond is the same
                        // builder. Taking out the last two columns leaves the eighteen key columns
                        // that the UPDATE tuple needs.
                        var updWhCond = strQuery.Append(agentId).Append(" AND DOCUMENT_NO='").Append(docNum).Append("'").
                            Replace(",TRANSFERRED_COMM_AMOUNT,TRANSFER_TO_AGENT", string.Empty);

                        // Adds the amount to the giving agent's cycle row. The subquery also pins
                        // SERIAL_NO, COMMISSION_CYCLE_ID and ALLOCATION_ID to this row's values;
                        // NVL treats a null total as 0.
                        var strUpdate = new StringBuilder("UPDATE IL_DOC_COMMISSION_CYCLE_T SET TRANSFERRED_COMM_AMOUNT=NVL(TRANSFERRED_COMM_AMOUNT,0)+").Append(amount);
                        strUpdate.Append(" WHERE (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,");
                        strUpdate.Append(" ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID,AGENT_CODE,ALLOCATION_ID) IN (");
                        strUpdate.Append(updWhCond.ToString()).Append(" AND SERIAL_NO=").Append(dr["SERIAL_NO"].ToString()).Append(" AND COMMISSION_CYCLE_ID=").Append(dr["COMMISSION_CYCLE_ID"].ToString()).Append(" AND ALLOCATION_ID=").Append(allocationId).Append(")");
                        DB.ExecuteDML(strUpdate.ToString(), command);

                        // Same key as the detail row, but the receiving agent id is put in as a
                        // literal in the AGENT_CODE position. The tuple therefore addresses the
                        // receiving agent's cycle row for this line.
                        var strCheckAvailInCommCycle = new StringBuilder("SELECT ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID," + agentId + ",ALLOCATION_ID");
                        strCheckAvailInCommCycle.Append(" FROM AM_AGENT_COM_TRANSFER_DTL_T WHERE ORG_ID=" + ReqModel.OrgId.ToString());
                        strCheckAvailInCommCycle.Append(" AND PROCESS_ID=" + ReqModel.ProcessId.ToString() + " AND TRANSFER_TO_AGENT=" + agentId + " AND DOCUMENT_NO=" + docNum + " AND ALLOCATION_ID=" + allocationId + " AND SERIAL_NO=" + dr["SERIAL_NO"].ToString() + " AND COMMISSION_CYCLE_ID=" + dr["COMMISSION_CYCLE_ID"].ToString());

                        var ComAgreeincome = new StringBuilder("SELECT * FROM IL_DOC_COMMISSION_CYCLE_T");
                        ComAgreeincome.Append(" WHERE (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,");
                        ComAgreeincome.Append(" ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID,AGENT_CODE,ALLOCATION_ID) IN (");
                        ComAgreeincome.Append(strCheckAvailInCommCycle.ToString()).Append(")");
                        var dtcheckAvailInCommCycle = DB.ExecuteQuery(ComAgreeincome.ToString(), command);
                        // If the receiving agent already has a cycle row for this line, the amount
                        // is subtracted from its TRANSFERRED_COMM_AMOUNT. Otherwise a new cycle
                        // row is inserted for that agent.
                        if (dtcheckAvailInCommCycle.Rows.Count > 0)
                        {
                            var strUpdateAvailInCommCycle = new StringBuilder("UPDATE IL_DOC_COMMISSION_CYCLE_T SET TRANSFERRED_COMM_AMOUNT=NVL(TRANSFERRED_COMM_AMOUNT,0)-").Append(amount);
                            strUpdateAvailInCommCycle.Append(" WHERE (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,");
                            strUpdateAvailInCommCycle.Append(" ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID,AGENT_CODE,ALLOCATION_ID) IN (");
                            strUpdateAvailInCommCycle.Append(strCheckAvailInCommCycle.ToString()).Append(")");
                            DB.ExecuteDML(strUpdateAvailInCommCycle.ToString(), command);
                        }
                        else
                        {
                            // The new cycle row is copied from the transfer detail row, which
                            // carries the receiving agent's designation. AGENT_CODE becomes the
                            // receiving agent and COMMISSION_AMOUNT becomes the moved amount.
                            // COMM_SETTLED and TRANSFERRED_COMM_AMOUNT start at 0, and the row is
                            // tagged as posted by the current user at sysdate.
                            var strInsertCommSetteledIncome = new StringBuilder("INSERT INTO IL_DOC_COMMISSION_CYCLE_T (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,");
                            strInsertCommSetteledIncome.Append("ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID,AGENT_CODE,CYCLE_LEVEL,DESIGNATION,CYCLE_TYPE,");
                            strInsertCommSetteledIncome.Append("ALLOCATION_CATEGORY,COMMISSION_RATE,COMMISSION_FLAT_AMT,COMMISSION_AMOUNT,AGENCY_TYPE,SHARES,GROSS_CONTRIBUTION,ACTIVITY_TYPE,ACTIVITY_DATE,");
                            strInsertCommSetteledIncome.Append("COMM_PERCENT_SHARE,DOC_REFERENCE_NO,CONTRIBUTION_RECEIVED,COMM_SETTLED,INSTALLMENT_NO,ALLOCATION_ID,DOC_REF_NO_KEY,HOLD_COMMENT,RELEASE_COMMENT,");
                            strInsertCommSetteledIncome.Append("CYCLE_NATURE,ALLOCATION_TYPE,TRANSFERRED_COMM_AMOUNT,POSTING_TAG,POSTED_BY,POSTED_DATE)").Append(" ").Append("(SELECT ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,");
                            strInsertCommSetteledIncome.Append("RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,SERIAL_NO,COMMISSION_CYCLE_ID,CHANNEL_ID,CHANNEL_MODEL_ID," + agentId + " AGENT_CODE,CYCLE_LEVEL,DESIGNATION,CYCLE_TYPE,");
                            strInsertCommSetteledIncome.Append("ALLOCATION_CATEGORY,COMMISSION_RATE,COMMISSION_FLAT_AMT," + amount + ",AGENCY_TYPE,SHARES,GROSS_CONTRIBUTION,ACTIVITY_TYPE,ACTIVITY_DATE,");
                            strInsertCommSetteledIncome.Append("COMM_PERCENT_SHARE,DOC_REFERENCE_NO,CONTRIBUTION_RECEIVED,0,INSTALLMENT_NO,ALLOCATION_ID,DOC_REF_NO_KEY,HOLD_COMMENT,RELEASE_COMMENT,");
                            strInsertCommSetteledIncome.Append("CYCLE_NATURE,ALLOCATION_TYPE,0,'Y' POSTING_TAG,'" + EscapeSqlLiteral(UserGlobals.GetUserName()) + "' POSTED_BY,sysdate POSTED_DATE FROM AM_AGENT_COM_TRANSFER_DTL_T WHERE ORG_ID=" + ReqModel.OrgId.ToString());
                            strInsertCommSetteledIncome.Append(" AND PROCESS_ID=" + ReqModel.ProcessId.ToString() + " AND TRANSFER_TO_AGENT=" + agentId + " AND DOCUMENT_NO=" + docNum + " AND ALLOCATION_ID=" + allocationId + " AND SERIAL_NO=" + dr["SERIAL_NO"].ToString() + " AND COMMISSION_CYCLE_ID=" + dr["COMMISSION_CYCLE_ID"].ToString() + ")");
                            DB.ExecuteDML(strInsertCommSetteledIncome.ToString(), command);
                        }

                        // These values are saved so the next row can strip this row's filter out
                        // of strQuery.
                        preAgentId = agentId;
                        preDocNum = docNum;

                    }
                    // The posting date comes from the period service for the last row's branch,
                    // using today in dd/MM/yyyy. The same date is written on the header and passed
                    // to the voucher.
                    var postingDate = PeriodSetupService.GetFreezedPeriodDateUnderwriting(ReqModel.OrgId, ReqModel.BranchId, ProjectGlobalValues.ILASAppId, DateTime.Now.ToString("dd/MM/yyyy"), command);
                    var updBatchFlag = new StringBuilder("UPDATE AM_AGENT_COM_TRANSFER_T SET POST_FLAG='Y',POSTED_BY='" + EscapeSqlLiteral(UserGlobals.GetUserName()) + "'");

                    updBatchFlag.Append(",POSTED_DATE=").Append(DBSyntax.GetStringAsDate(postingDate, DateFormats.DD_MM_YYYY)).Append(" WHERE ORG_ID=").Append(ReqModel.OrgId).Append(" AND PROCESS_ID=").Append(ReqModel.ProcessId);
                    DB.ExecuteDML(updBatchFlag.ToString(), command);
                    // transferFromAgent holds the AGENT_CODE of the last row read, and the voucher
                    // uses it as the giving agent for every line. The voucher is built on the same
                    // command after the header is flagged.
                    CreateCommissionTransferVoucher(ReqModel, dtRecords, transferFromAgent, postingDate, command);

                }
            });
            trans.ExecuteTransaction(body);
            return "Process has been posted";
        }


        /// <summary>
        /// Throws when a voucher with the same description and DOC_REF_NO already exists and is not
        /// in status 'C'. A null status counts as 'N', so it also blocks, and the first voucher
        /// number found is named in the message.
        /// </summary>
        public void CheckForCommissionTransferVoucher(string VoucherDescription, string RefNo, OracleCommand command)
        {
            var strQuery = new StringBuilder("select VOUCHER_REF_NO from GL_VOUCHER_HEADER_T where VOUCHER_DESCRIPTION = '").Append(EscapeSqlLiteral(VoucherDescription)).Append("' and DOC_REF_NO='").Append(EscapeSqlLiteral(RefNo)).Append("' and ").Append(DBSyntax.NVL).Append("(VOUCHER_STATUS,'N') <> 'C' ");
            var dtRecords = DB.ExecuteQuery(strQuery.ToString(), command);
            if (dtRecords.Rows.Count > 0)
            {
                throw new CustomException("Unable to Process, Voucher No. " + dtRecords.Rows[0][0].ToString() + " exists.");
            }
        }

        /// <summary>
        /// Builds one voucher for a posted process. Each row with a non-zero amount gives two lines
        /// on the commission provision account. One line is booked to the receiving agent's
        /// sub-ledger, and a mirror line with the opposite side goes to the giving agent's
        /// sub-ledger. Example: 400 gives a 400 debit for the receiving agent and a 400 credit for
        /// the giving agent. An amount of -150 gives a 150 credit for the receiving agent and a 150
        /// debit for the giving agent.
        /// </summary>
        public VoucherHeaderModel CreateCommissionTransferVoucher(CommonParamsDataModel record, DataTable DtRecords, string TransferFromAgent, string PostingDate, OracleCommand command)
        {
            var orgId = record.OrgId;
            var branchId = record.BranchId;
            // The period is looked up for the posting date and checked for being open before any
            // voucher data is built.
            var periodModel = PeriodSetupService.GetPeriodInfoTakaful(orgId, branchId, ProjectGlobalValues.ILASAppId, PostingDate, command);
            PeriodSetupService.CheckForPeriodOpenTakaful(periodModel);
            var voucherType = CacheManager.GetReserveWord("VOUCHER_TYPE_COMMISSION_TRANSFER");
            var voucherModel = new VoucherHeaderModel
            {
                ORG_ID = orgId,
                BRANCH_ID = branchId,
                VOUCHER_TYPE = voucherType,
                FISCAL_YEAR = periodModel.FISCAL_YEAR
            };

            var CtAgentName = GetAGentName(record.OrgId, TransferFromAgent);
            voucherModel.VOUCHER_DATE = PostingDate;
            voucherModel.VOUCHER_AMOUNT = 0;
            voucherModel.VOUCHER_DESCRIPTION = "Commission tranferred from Agent : " + CtAgentName;
            voucherModel.VOUCHER_STATUS = "A";
            voucherModel.MANUAL_TAG = "N";
            // The document reference comes from the process id, so process 57 gives "CT-IL-57".
            // The duplicate check below matches on this value together with the description.
            voucherModel.DOC_REF_NO = "CT-IL-" + record.ProcessId.ToString();
            voucherModel.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(voucherModel, command);
            voucherModel.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(voucherModel, VoucherHeaderUtility.RefNoKey, command);
            voucherModel.CREATED_BY = UserGlobals.GetUserName();
            voucherModel.VERIFIED_BY = UserGlobals.GetUserName();
            // The duplicate check comes after the voucher number and reference number have been
            // taken from VoucherHeaderUtility.
            CheckForCommissionTransferVoucher(voucherModel.VOUCHER_DESCRIPTION, voucherModel.DOC_REF_NO, command);
            var listVoucherDetails = new List<VoucherDetailModel>();
            var agencyExpCoa = CacheManager.GetReserveWord("GL_CODE_COMMISSION_PROV");
            var slTypeAgent = CacheManager.GetReserveWord("SL_TYPE_AGENT");
            // The exchange rate stays at "1" because every line is in the local currency, so
            // foreign amounts always equal base amounts.
            var exchangeRate = "1";
            var totalCTAmount = 0D;
            var MtSusAmt = 0D;
            var localCurrency = CacheManager.GetReserveWord("LOCAL_CURRENCY_CODE");
            foreach (DataRow row in DtRecords.Rows)
            {
                var amount = row["TRANSFERRED_COMM_AMOUNT"].ToString() ?? "0";
                var agentId = row["TRANSFER_TO_AGENT"].ToString() ?? "0";
                var docNum = row["DOCUMENT_NO"].ToString() ?? "0";
                var allocationId = row["ALLOCATION_ID"].ToString() ?? "0";
                var agentname = GetAGentName(record.OrgId, agentId);

                // MtSusAmt is replaced on each row, not added up. A zero amount skips the row
                // completely, including its sub-ledger check.
                MtSusAmt = Convert.ToDouble(amount);

                if (MtSusAmt != 0)
                {
                    var detailRow = new VoucherDetailModel();
                    // Comma-joined document key in this fixed order, with DOCUMENT_NO last.
                    // GetDocObjFromReferenceKey reads it back into a key model whose DocType is
                    // used to load the document. GetDocOnIssueCountOne is then applied to that
                    // document, and the result supplies the dimensions and cost center.
                    string WhereCond = row["ORG_ID"].ToString() + "," + row["BRANCH_ID"].ToString() + "," + row["MAIN_PRODUCT_CODE"].ToString() + "," + row["SUB_PRODUCT_CODE"].ToString() + "," + row["TAKAFUL_TYPE"].ToString() + "," + row["DOCUMENT_TYPE"].ToString() + "," + row["RECORD_TYPE"].ToString() + "," + row["DOCUMENT_YEAR"].ToString() + "," + row["ISSUE_COUNT"].ToString() + "," + row["ENDORSEMENT_NO"].ToString() + "," + row["APPLICATION_ID"].ToString() + "," + row["DOCUMENT_NO"].ToString();
                    DocumentHeaderModelILAS keyModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(WhereCond);
                    DocumentHeaderModelILAS docRefModel =
                        DocHeaderUtilityILAS.GetDocObj(WhereCond, "O", keyModel.DocType, command).GetDocOnIssueCountOne(command);

                    // Any missing agent, business unit or line-of-business dimension throws, so no
                    // voucher is created for the process.
                    if (string.IsNullOrEmpty(docRefModel.Dimensions.AGENT))
                        throw new CustomException("Primary Agent not Found on Document No. " + docRefModel.RefNo);

                    if (string.IsNullOrEmpty(docRefModel.Dimensions.BU))
                        throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                    if (string.IsNullOrEmpty(docRefModel.Dimensions.LOB))
                        throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                    // A document with no cost center gets one from its product. The value is
                    // written back to the document on the same command before it is used, and if
                    // the product yields none the method throws.
                    if (string.IsNullOrEmpty(docRefModel.CostCenterCode))
                    {
                        docRefModel.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(docRefModel, command);
                        if (string.IsNullOrEmpty(docRefModel.CostCenterCode))
                            throw new CustomException("Cost Center Not Found on Document No. " + docRefModel.RefNo);
                        DocHeaderUtilityILAS.UpdateCostCenterOnDoc(docRefModel, command);
                    }

                    detailRow.COA_CODE = agencyExpCoa;
                    detailRow.COST_CENTER_CODE = docRefModel.CostCenterCode;
                    detailRow.CURRENCY_CODE = localCurrency;
                    // The sign of the amount chooses the side: a positive amount is a debit, and a
                    // negative one becomes a credit of its absolute value.
                    if (MtSusAmt > 0)
                    {
                        detailRow.CREDIT_BASE_CURR = 0;
                        detailRow.CREDIT_FOREIGN_CURR = 0;
                        detailRow.DEBIT_BASE_CURR = MtSusAmt;
                        detailRow.DEBIT_FOREIGN_CURR = detailRow.DEBIT_BASE_CURR * Convert.ToDouble(exchangeRate);
                    }
                    else
                    {
                        detailRow.CREDIT_BASE_CURR = MtSusAmt * -1;
                        detailRow.CREDIT_FOREIGN_CURR = detailRow.CREDIT_BASE_CURR * Convert.ToDouble(exchangeRate);
                        detailRow.DEBIT_BASE_CURR = 0;
                        detailRow.DEBIT_FOREIGN_CURR = 0;
                    }
                    detailRow.EXCHANGE_RATE = float.Parse(exchangeRate);
                    detailRow.DOCUMENT_REFERENCE = docRefModel.MasterRefNo;
                    detailRow.ROW_DESCRIPTION = "Commission tranferred to Agent : " + agentname;
                    detailRow.POLICY_YEAR = docRefModel.Dimensions.POLICY_YEAR;
                    detailRow.POLICY_NO = docRefModel.Dimensions.POLICY_NO;
                    detailRow.ENDORSEMENT_NO = docRefModel.Dimensions.ENDORSEMENT_NO;
                    detailRow.BU = docRefModel.Dimensions.BU;
                    detailRow.LOB = docRefModel.Dimensions.LOB;
                    detailRow.LOCATION = docRefModel.Dimensions.LOCATION;
                    detailRow.AGENT = docRefModel.Dimensions.AGENT;
                    detailRow.CHANNEL = docRefModel.Dimensions.CHANNEL;
                    // The single sub-detail books the line to the agent sub-ledger type under the
                    // receiving agent's id, and repeats the detail's amounts.
                    var subDetailArray = new VoucherSubDetailModel[1];
                    var subDetailRow = new VoucherSubDetailModel
                    {
                        COST_CENTER_CODE = docRefModel.CostCenterCode,
                        COA_CODE = detailRow.COA_CODE,
                        CURRENCY_CODE = detailRow.CURRENCY_CODE,
                        SL_TYPE = slTypeAgent,
                        SL_CODE = agentId,
                        DOCUMENT_REFERENCE = docRefModel.RefNo,
                        DEBIT_BASE_CURR = detailRow.DEBIT_BASE_CURR,
                        CREDIT_BASE_CURR = detailRow.CREDIT_BASE_CURR,
                        EXCHANGE_RATE = detailRow.EXCHANGE_RATE,
                        DEBIT_FOREIGN_CURR = detailRow.DEBIT_FOREIGN_CURR,
                        CREDIT_FOREIGN_CURR = detailRow.CREDIT_FOREIGN_CURR
                    };

                    subDetailArray[0] = subDetailRow;
                    detailRow.SubDetails = subDetailArray;
                    listVoucherDetails.Add(detailRow);
                    // Only the first line's DEBIT_FOREIGN_CURR is added, so negative amounts add
                    // 0. Example: rows of 400 and -150 give a VOUCHER_AMOUNT of 400.
                    totalCTAmount += detailRow.DEBIT_FOREIGN_CURR;
                    // The suspense row gets the same account and dimensions, with the sub-detail
                    // sides swapped and the giving agent as SL_CODE. The branch below then sets
                    // the row's own amounts on the side opposite to the first line.
                    var suspenseRow = GetCTSuspenseRow(agencyExpCoa, detailRow, TransferFromAgent);

                    if (MtSusAmt > 0)
                    {
                        suspenseRow.CREDIT_BASE_CURR = MtSusAmt;
                        suspenseRow.CREDIT_FOREIGN_CURR = suspenseRow.CREDIT_BASE_CURR * Convert.ToDouble(exchangeRate);
                        suspenseRow.DEBIT_BASE_CURR = 0;
                        suspenseRow.DEBIT_FOREIGN_CURR = 0;
                        suspenseRow.ROW_DESCRIPTION = "Commission tranferred from Agent : " + CtAgentName;
                    }
                    else
                    {
                        suspenseRow.CREDIT_BASE_CURR = 0;
                        suspenseRow.CREDIT_FOREIGN_CURR = 0;
                        suspenseRow.DEBIT_BASE_CURR = MtSusAmt * -1;
                        suspenseRow.DEBIT_FOREIGN_CURR = suspenseRow.DEBIT_BASE_CURR * Convert.ToDouble(exchangeRate);
                        suspenseRow.ROW_DESCRIPTION = "Commission tranferred from Agent : " + CtAgentName;

                    }

                    listVoucherDetails.Add(suspenseRow);

                    // Only the receiving agent's sub-ledger is checked and inserted here; the
                    // giving agent's code is used on the mirror line without this call.
                    AdviceHeaderUtility.CheckAndInsertSubledger(voucherModel.ORG_ID, subDetailRow.SL_TYPE, subDetailRow.SL_CODE, command);
                }
            }
            voucherModel.VOUCHER_AMOUNT = totalCTAmount;

            // The list alternates between receiving-agent lines and their mirror lines, in the
            // order of the detail rows.
            voucherModel.Details = listVoucherDetails.ToArray();
            VoucherHeaderUtility.CreateVoucher(voucherModel, command, false);

            return voucherModel;

        }

        /// <summary>
        /// Copies the description, currency, exchange rate, reference and dimensions of a voucher
        /// line onto a new line under the given account code. Amounts and SubDetails stay at their
        /// defaults for the caller to fill in.
        /// </summary>
        private VoucherDetailModel GetDetailRow(VoucherDetailModel detail, string MTSuspenseGlCode)
        {
            var detailRow = new VoucherDetailModel();
            detailRow.ROW_DESCRIPTION = detail.ROW_DESCRIPTION;
            detailRow.COA_CODE = MTSuspenseGlCode;
            detailRow.COST_CENTER_CODE = detail.COST_CENTER_CODE;
            detailRow.CURRENCY_CODE = detail.CURRENCY_CODE;
            detailRow.EXCHANGE_RATE = detail.EXCHANGE_RATE;
            detailRow.DOCUMENT_REFERENCE = detail.DOCUMENT_REFERENCE;
            detailRow.POLICY_YEAR = detail.POLICY_YEAR;
            detailRow.POLICY_NO = detail.POLICY_NO;
            detailRow.ENDORSEMENT_NO = detail.ENDORSEMENT_NO;
            detailRow.BU = detail.BU;
            detailRow.LOB = detail.LOB;
            detailRow.LOCATION = detail.LOCATION;
            detailRow.AGENT = detail.AGENT;
            detailRow.CHANNEL = detail.CHANNEL;
            return detailRow;
        }

        /// <summary>
        /// Copies the account fields of the line and the sub-ledger fields of its first sub-detail.
        /// It reads SubDetails[0], so the line must have at least one sub-detail.
        /// </summary>
        private VoucherSubDetailModel GetSubDetailRow(VoucherDetailModel detail)
        {
            var subDetailRow = new VoucherSubDetailModel();
            subDetailRow.COST_CENTER_CODE = detail.COST_CENTER_CODE;
            subDetailRow.COA_CODE = detail.COA_CODE;
            subDetailRow.CURRENCY_CODE = detail.CURRENCY_CODE;
            subDetailRow.SL_TYPE = detail.SubDetails[0].SL_TYPE;
            subDetailRow.SL_CODE = detail.SubDetails[0].SL_CODE;
            subDetailRow.SL_DESCRIPTION = detail.SubDetails[0].SL_DESCRIPTION;
            subDetailRow.DOCUMENT_REFERENCE = detail.SubDetails[0].DOCUMENT_REFERENCE;
            return subDetailRow;
        }


        /// <summary>
        /// Makes the mirror line for a voucher line. Its sub-detail takes the debit and credit of
        /// the original, swapped, and the giving agent as SL_CODE. Example: a line debiting 400
        /// gives a sub-detail crediting 400. When the original has no sub-details, the returned
        /// line carries none.
        /// </summary>
        public VoucherDetailModel GetCTSuspenseRow(string MTSuspenseGlCode, VoucherDetailModel detail, string TransferFromAgent)
        {
            var detailRow = GetDetailRow(detail, MTSuspenseGlCode);
            var subDetailArray = new VoucherSubDetailModel[1];

            if (detail.SubDetails.Length > 0)
            {
                var crSubDetail = GetSubDetailRow(detail);
                crSubDetail.DEBIT_BASE_CURR = detail.CREDIT_BASE_CURR;
                crSubDetail.CREDIT_BASE_CURR = detail.DEBIT_BASE_CURR;
                crSubDetail.EXCHANGE_RATE = detail.EXCHANGE_RATE;
                crSubDetail.DEBIT_FOREIGN_CURR = detail.CREDIT_FOREIGN_CURR;
                crSubDetail.CREDIT_FOREIGN_CURR = detail.DEBIT_FOREIGN_CURR;
                crSubDetail.SL_CODE = TransferFromAgent;
                subDetailArray[0] = crSubDetail;
                detailRow.SubDetails = subDetailArray;
            }
            return detailRow;
        }

        /// <summary>
        /// Resolves an agent id to its name, falling back to the id itself when AM_AGENT_T has no
        /// row. It runs through DB.ExecuteQuery without a caller's command, and AgentCode is
        /// embedded unquoted.
        /// </summary>
        public string GetAGentName(int OrgId, string AgentCode)
        {
            StringBuilder strQuery = new StringBuilder("select AGENT_NAME from AM_AGENT_T where ORG_ID=").Append(OrgId).Append(" and AGENT_ID= ").Append(AgentCode);
            DataTable dtRecords = DB.ExecuteQuery(strQuery.ToString());
            string AgentName = AgentCode;
            if (dtRecords.Rows.Count > 0)
            {
                AgentName = dtRecords.Rows[0][0].ToString();
            }
            return AgentName;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, turning a'b
        /// into a''b. A null input stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only the two flag column names and returns them unchanged; any other value
        /// throws CustomException.
        /// </summary>
        private static string GetFlagColumn(string recordType)
        {
            switch (recordType)
            {
                case "LOCK_FLAG":
                case "POST_FLAG":
                    return recordType;
                default:
                    throw new CustomException("Invalid Record Type");
            }
        }
    }

}
