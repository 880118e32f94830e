/*
 * Reads and writes agent transfers: one header row in AM_AGENT_TRANSFER_T keyed by ORG_ID and
 * TRANSFER_ID, plus per-document detail rows in AM_TRANSFER_DOC_DETAIL_T for IL_DOC_HEADER_T
 * documents and in AM_TRANSFER_DETAIL_GL_T for TK_DOC_HEADER_T documents. The read methods build
 * SQL text from the model's ids and return DataTables. The lists of candidate documents leave out
 * any document already picked for the same transfer, so PostPendingDocument, UpdateGLTransferAgent
 * and the two delete methods move documents out of and back into those lists. Every write runs
 * inside a delegate passed to TransactionHandler.ExecuteTransaction, which supplies the
 * OracleCommand the delegate's writes share. Posting through UpdateTransferFlag sets the flag and,
 * with that same command, calls TransferDocument, which moves each picked IL document to the new
 * agent and refreshes the hierarchy for policies.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using FenleRex.DordaTia.Services;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;
#endregion

namespace FenleRex.WelneLix.Services.AttendanceSetup
{
    /// <summary>
    /// Stateless apart from its field: every method takes the ids it needs from its argument, so
    /// one instance can serve any number of transfers.
    /// </summary>
    public class AgentTransferService
    {
        DBService DBServiceObject = new DBService();

        /// <summary>
        /// Returns the transfer header for one ORG_ID and TRANSFER_ID with every column of
        /// AM_AGENT_TRANSFER_T. The LEFT JOIN adds AGENT_NAME, which is null when no matching agent
        /// row exists in the same org.
        /// </summary>
        public DataTable GetTransferRecordByAgent(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT AGT.*, AMT.AGENT_NAME ");
            builder.Append("FROM AM_AGENT_TRANSFER_T AGT ");
            builder.Append("LEFT JOIN AM_AGENT_T AMT ON AGT.AGENT_ID = AMT.AGENT_ID ");
            builder.Append("AND AGT.ORG_ID = AMT.ORG_ID ");
            // TRANSFER_ID and OrgId are appended as bare values with no quotes, so the SQL only
            // parses when both render as numbers.
            builder.Append("WHERE AGT.TRANSFER_ID = ").Append(model.TRANSFER_ID).Append(" ");
            builder.Append("AND AGT.ORG_ID = ").Append(model.OrgId);
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Lists the channel and model assignments an agent holds now in AM_AGENT_CHANNEL_MODEL_T,
        /// with display names for the agent, partner, channel and model. Each LEFT JOIN also
        /// matches on ORG_ID, so a name from another org never attaches, and a missing name comes
        /// back as null instead of dropping the row.
        /// </summary>
        public DataTable GetCurrentModelChannelByAgent(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder("SELECT  ");
            builder.Append(" AMT.ORG_ID,AMT.AGENT_ID,AMT.PARTNER_ID,AMT.CHANNEL_ID,AMT.MODEL_ID,AMT.CREATED_BY,AMT.CREATION_DATE,AMT.LAST_UPDATED_BY,");
            builder.Append(" AMT.LAST_UPDATE_DATE,AMT.TERMINATION_ID,AMT.TERMINATION_DATE,AMT.TERMINATION_BY,AMT.DELETE_FLAG,AGT.AGENT_NAME,APT.PARTNER_NAME,");
            builder.Append(" ACT.CHANNEL_NAME,ACMT.MODEL_NAME  ");
            builder.Append(" FROM AM_AGENT_CHANNEL_MODEL_T AMT  ");
            builder.Append(" LEFT JOIN AM_AGENT_T AGT ON AGT.AGENT_ID = AMT.AGENT_ID AND AGT.ORG_ID = AMT.ORG_ID ");
            builder.Append(" LEFT JOIN AM_PARTNER_T APT ON AMT.PARTNER_ID = APT.PARTNER_ID AND AMT.ORG_ID = APT.ORG_ID  ");
            builder.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON AMT.CHANNEL_ID = ACT.CHANNEL_ID AND AMT.ORG_ID = ACT.ORG_ID  ");
            // Model names are keyed by channel as well, so the same MODEL_ID under two channels
            // resolves to two different rows of AM_CHANNEL_MODEL_T.
            builder.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AMT.MODEL_ID = ACMT.MODEL_ID AND AMT.ORG_ID = ACMT.ORG_ID AND AMT.CHANNEL_ID = ACMT.CHANNEL_ID");
            builder.Append(" WHERE");
            builder.Append(" AMT.AGENT_ID = ").Append(model.AgentId);
            builder.Append(" AND AMT.ORG_ID = ").Append(model.OrgId);
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Same joins and display names as GetCurrentModelChannelByAgent, but reads from
        /// AM_TRANSFER_CHANNEL_MODEL_T and returns only the id, creator and name columns.
        /// </summary>
        public DataTable GetTerminatedChannelModelByAgent(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder(@"SELECT AMT.ORG_ID,AMT.AGENT_ID,AMT.PARTNER_ID,AMT.CHANNEL_ID,AMT.MODEL_ID,AMT.CREATED_BY,AMT.CREATION_DATE,AGT.AGENT_NAME, APT.PARTNER_NAME,ACT.CHANNEL_NAME,ACMT.MODEL_NAME FROM AM_TRANSFER_CHANNEL_MODEL_T AMT");
            builder.Append(" LEFT JOIN AM_AGENT_T AGT ON AGT.AGENT_ID = AMT.AGENT_ID AND AGT.ORG_ID = AMT.ORG_ID");
            builder.Append(" LEFT JOIN AM_PARTNER_T APT ON AMT.PARTNER_ID = APT.PARTNER_ID AND AMT.ORG_ID = APT.ORG_ID");
            builder.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON AMT.CHANNEL_ID = ACT.CHANNEL_ID AND AMT.ORG_ID = ACT.ORG_ID");
            builder.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AMT.MODEL_ID = ACMT.MODEL_ID AND AMT.ORG_ID = ACMT.ORG_ID AND AMT.CHANNEL_ID = ACMT.CHANNEL_ID");
            builder.Append(" WHERE AMT.ORG_ID = ").Append(model.OrgId);
            builder.Append(" AND AMT.AGENT_ID = ").Append(model.AgentId);
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Lists the IL_DOC_HEADER_T documents an agent still holds under one partner, channel and
        /// model that can be picked for this transfer. A row must be an original record type 'O' at
        /// endorsement 0, must not carry any of the listed underwriting statuses, must be marked
        /// for posting but not yet posted or revised, and must not already be picked for
        /// TRANSFER_ID.
        /// </summary>
        public DataTable GetTerminatedModelChannelDocument(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder();
            // DOC_TYPE turns 'Q' and 'P' into display labels and is null for any other code.
            // ISSUE_DATE and COMM_DATE are read with the 'DD-Mon-RR HH:MI:SS PM' mask and returned
            // as 'DD-Mon-RR' text, so the time part is dropped.
            builder.Append("SELECT MASTER_REF_NO, GSPST.DESCRIPTION, CASE WHEN DCT.DOCUMENT_TYPE = 'Q' THEN 'QUOTATION/PROPOSAL' WHEN DCT.DOCUMENT_TYPE = 'P' THEN 'POLICY' END AS DOC_TYPE, DCT.DOCUMENT_TYPE, DCT.RECORD_TYPE, DCT.ISSUE_COUNT, AAPBT.PARTNER_BRANCH_NAME, DCT.CLIENT_CODE, IDCT.CLIENT_DESC, TO_CHAR(TO_DATE(ISSUE_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS ISSUE_DATE, TO_CHAR(TO_DATE(COMM_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS COMM_DATE, SUM_COVERED, GROSS_CONTRIBUTION, PAYMENT_MODE, DCT.CREATED_BY, DCT.CHANNEL_ID, DCT.MODEL_ID, DCT.PARTNER_ID, DCT.AGENT_ID, DCT.PARTNER_BRANCH_ID, BASIC_CONTRIBUTION ");
            builder.Append("FROM IL_DOC_HEADER_T DCT ");
            builder.Append("LEFT JOIN AM_PARTNER_BRANCHES_T AAPBT ON DCT.ORG_ID = AAPBT.ORG_ID AND DCT.PARTNER_ID = AAPBT.PARTNER_ID AND DCT.PARTNER_BRANCH_ID = AAPBT.PARTNER_BRANCH_ID ");
            builder.Append("LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T GSPST ON DCT.ORG_ID = GSPST.ORG_ID AND DCT.MAIN_PRODUCT_CODE = GSPST.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE = GSPST.SUB_PRODUCT_CODE ");
            // The client join has to match every part of the document key, from org and branch
            // through client code, or one header could pair with another document's client rows.
            builder.Append("LEFT JOIN IL_DOC_CLIENT_T IDCT ON DCT.ORG_ID = IDCT.ORG_ID AND DCT.BRANCH_ID = IDCT.BRANCH_ID AND DCT.MAIN_PRODUCT_CODE = IDCT.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE = IDCT.SUB_PRODUCT_CODE ");
            builder.Append("AND DCT.TAKAFUL_TYPE = IDCT.TAKAFUL_TYPE AND DCT.DOCUMENT_TYPE = IDCT.DOCUMENT_TYPE AND DCT.DOCUMENT_NO = IDCT.DOCUMENT_NO AND DCT.RECORD_TYPE = IDCT.RECORD_TYPE AND DCT.DOCUMENT_YEAR = IDCT.DOCUMENT_YEAR ");
            builder.Append("AND DCT.ISSUE_COUNT = IDCT.ISSUE_COUNT AND DCT.ENDORSEMENT_NO = IDCT.ENDORSEMENT_NO AND DCT.APPLICATION_ID = IDCT.APPLICATION_ID AND DCT.CLIENT_CODE = IDCT.CLIENT_CODE ");
            builder.Append("WHERE DCT.AGENT_ID = ").Append(model.AgentId).Append(" ");
            builder.Append("AND DCT.ORG_ID = ").Append(model.OrgId).Append(" ");
            builder.Append("AND DCT.RECORD_TYPE = 'O' AND DCT.PARTNER_ID = ").Append(model.PartnerId).Append(" AND DCT.MODEL_ID = ").Append(model.ModelId).Append(" AND DCT.CHANNEL_ID = ").Append(model.ChannelId).Append(" ");
            builder.Append("AND DCT.UNDWT_STATUS NOT IN (4,5,10,7,6) ");
            // NVL treats a null flag as 'N'. A null POLICY_POSTED or REVISED_TAG therefore passes,
            // while a null POSTING_TAG fails because it must equal 'Y'.
            builder.Append("AND DCT.ENDORSEMENT_NO = 0 AND NVL(DCT.POLICY_POSTED, 'N') <> 'Y' AND NVL(DCT.REVISED_TAG, 'N') <> 'Y' AND NVL(DCT.POSTING_TAG, 'N') = 'Y' ");
            // The tuple NOT IN drops documents already stored in AM_TRANSFER_DOC_DETAIL_T for this
            // transfer. After PostPendingDocument inserts a row, that document leaves this list,
            // and DeleteTransferDocument brings it back.
            builder.Append("AND (DCT.MASTER_REF_NO, DCT.DOCUMENT_TYPE, DCT.ORG_ID) NOT IN (SELECT DOC_REF_NO, DOC_TYPE, ORG_ID FROM AM_TRANSFER_DOC_DETAIL_T WHERE ORG_ID = ").Append(model.OrgId).Append(" AND TRANSFER_ID = ").Append(model.TRANSFER_ID).Append(")");
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// The GL counterpart of GetTerminatedModelChannelDocument, reading TK_DOC_HEADER_T. The
        /// agent is matched through PRODUCER_CODE, only original policies at endorsement 0 are
        /// listed, and there is no partner, channel, model or posting filter. The extra key columns
        /// are selected so each row can be turned into an AgentTransferDocDetailGLModel.
        /// </summary>
        public DataTable GetGLTerminatedModelChannelDocument(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder(@"SELECT MASTER_REF_NO,GSPST.DESCRIPTION, CASE WHEN DCT.DOCUMENT_TYPE = 'Q' THEN 'QUOTATION/PROPOSAL' WHEN DCT.DOCUMENT_TYPE = 'P' THEN 'POLICY' END AS DOC_TYPE,DCT.DOCUMENT_TYPE,DCT.RECORD_TYPE,DCT.ISSUE_COUNT,TO_CHAR(TO_DATE(ISSUE_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS ISSUE_DATE,TO_CHAR(TO_DATE(COMM_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS COMM_DATE,SUM_COVERED,GROSS_CONTRIBUTION,PAYMENT_MODE,DCT.CREATED_BY,BASIC_CONTRIBUTION,DCT.ISSUE_COUNT, DCT.PRODUCT_CODE, DCT.SUB_PRODUCT_CODE, DCT.TAKAFUL_TYPE, DCT.DOCUMENT_NO, DCT.DOCUMENT_YEAR, DCT.ISSUE_COUNT, DCT.ENDORSEMENT_NO, DCT.APPLICATION_ID, DCT.MASTER_REF_NO FROM TK_DOC_HEADER_T DCT");
            builder.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T GSPST ON DCT.ORG_ID=GSPST.ORG_ID AND  DCT.PRODUCT_CODE=GSPST.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE=GSPST.SUB_PRODUCT_CODE");
            builder.Append(" WHERE DCT.PRODUCER_CODE=").Append(model.AgentId).Append(" AND DCT.ORG_ID=").Append(model.OrgId);
            builder.Append(" AND DCT.RECORD_TYPE = 'O'");
            builder.Append(" AND DCT.DOCUMENT_TYPE='P'");
            builder.Append(" AND DCT.ENDORSEMENT_NO=0");
            // Excludes documents already inserted into AM_TRANSFER_DETAIL_GL_T for this
            // TRANSFER_ID, matched on MASTER_REF_NO, DOCUMENT_TYPE and ORG_ID.
            builder.Append(" AND (DCT.MASTER_REF_NO, DCT.DOCUMENT_TYPE, DCT.ORG_ID) NOT IN (SELECT MASTER_REF_NO,DOCUMENT_TYPE,ORG_ID FROM AM_TRANSFER_DETAIL_GL_T WHERE ORG_ID = ").Append(model.OrgId).Append(" AND TRANSFER_ID =").Append(model.TRANSFER_ID).Append(")");
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Sets TRANSFER_TO_AGENT on the transfer header to model.AgentId. The header row is chosen
        /// by ORG_ID and TRANSFER_ID, passed as the condition parameters.
        /// </summary>
        public string UpdateTransferAgent(CommonParamsDataModel model)
        {
            TransactionHandler TransactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody Transaction = delegate (OracleCommand command)
            {
                OracleParameter[] parameterValues = new OracleParameter[]
                    {
                        new OracleParameter("TRANSFER_TO_AGENT",model.AgentId)
                    };
                OracleParameter[] parameterCond = new OracleParameter[]
                        {
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("TRANSFER_ID",model.TRANSFER_ID)
                        };
                DB.UpdateRecord("AM_AGENT_TRANSFER_T", parameterValues, parameterCond, command);
            };
            TransactionHandlerObject.ExecuteTransaction(Transaction);
            // The message is returned whenever ExecuteTransaction returns, whether or not any row
            // matched the condition.
            return "Agent Has Been Updated";
        }

        /// <summary>
        /// Identical to UpdateTransferAgent except that model.AgentId is written to AGENT_ID, the
        /// agent the transfer starts from, instead of TRANSFER_TO_AGENT.
        /// </summary>
        public string UpdateAgentRecord(CommonParamsDataModel model)
        {
            TransactionHandler TransactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody Transaction = delegate (OracleCommand command)
            {
                OracleParameter[] parameterValues = new OracleParameter[]
                    {
                        new OracleParameter("AGENT_ID",model.AgentId)
                    };
                OracleParameter[] parameterCond = new OracleParameter[]
                        {
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("TRANSFER_ID",model.TRANSFER_ID)
                        };
                DB.UpdateRecord("AM_AGENT_TRANSFER_T", parameterValues, parameterCond, command);
            };
            TransactionHandlerObject.ExecuteTransaction(Transaction);
            return "Agent Has Been Updated";
        }

        /// <summary>
        /// Returns the current value of a single flag column for one transfer.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder();
            // RecordType is spliced into the SELECT as a column name, so only the two flag columns
            // are accepted. Any other value throws ArgumentException before the query text is
            // built.
            if (model.RecordType != "LOCK_FLAG" && model.RecordType != "POST_FLAG")
                throw new ArgumentException("Invalid record type.", nameof(model));
            builder.Append("Select ").Append(model.RecordType).Append(" FROM AM_AGENT_TRANSFER_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND TRANSFER_ID=").Append(model.TRANSFER_ID);
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Returns only the id, type, reason and date of one transfer header, the fields
        /// UpdateTransferRecord can change.
        /// </summary>
        public DataTable GetTransferRecord(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Select Transfer_ID,Transfer_TYPE,Transfer_REASON,Transfer_DATE FROM AM_AGENT_TRANSFER_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND TRANSFER_ID=").Append(model.TRANSFER_ID);
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Sets LOCK_FLAG or POST_FLAG on a transfer header to model.DocType, together with the
        /// matching *_BY user and *_DATE timestamp. DocType carries the flag value here, not a
        /// document type.
        /// </summary>
        public string UpdateTransferFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string Message = null;
            // The switch picks the audit column pair and the message word. Any other RecordType
            // throws before any transaction is started.
            switch (model.RecordType)
            {
                case ("LOCK_FLAG"):
                    RecordDate = "LOCKED_DATE";
                    RecordBy = "LOCKED_BY";
                    Message = "Locked";
                    break;
                case ("POST_FLAG"):
                    RecordDate = "POSTED_DATE";
                    RecordBy = "POSTED_BY";
                    Message = "Posted";
                    break;
                default:
                    throw new ArgumentException("Invalid record type.", nameof(model));
            }
            TransactionHandler TransactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody Transaction = delegate (OracleCommand command)
            {
                List<OracleParameter> parameterValues = new List<OracleParameter>();
                // The flag column name comes from model.RecordType, which the switch has already
                // limited to the two known values.
                parameterValues.Add(new OracleParameter(model.RecordType, model.DocType));
                parameterValues.Add(new OracleParameter(RecordBy, UserGlobals.GetUserName()));
                parameterValues.Add(new OracleParameter(RecordDate, DateTime.Now));
                List<OracleParameter> parameterCond = new List<OracleParameter>();
                parameterCond.Add(new OracleParameter("ORG_ID", model.OrgId));
                parameterCond.Add(new OracleParameter("TRANSFER_ID", model.TRANSFER_ID));
                DB.UpdateRecord("AM_AGENT_TRANSFER_T", parameterValues.ToArray(), parameterCond.ToArray(), command);
                // Documents are moved only when posting with a value other than "N". The
                // transfer's picked documents are read and rewritten through the same command as
                // the flag update. Example: RecordType "POST_FLAG" with DocType "Y" sets POST_FLAG
                // = 'Y', POSTED_BY and POSTED_DATE, then runs TransferDocument and returns "Record
                // Has Been Posted".
                if (model.RecordType == "POST_FLAG" && model.DocType != "N")
                    TransferDocument(model, command);
            };
            TransactionHandlerObject.ExecuteTransaction(Transaction);
            // The message override depends only on DocType. Example: "LOCK_FLAG" with DocType "N"
            // returns "Record Has Been Un Locked", and so does "POST_FLAG" with "N".
            if (model.DocType == "N")
            {
                Message = "Un Locked";
            }
            return "Record Has Been " + Message;
        }

        /// <summary>
        /// Changes the reason and date of a transfer header.
        /// </summary>
        public string UpdateTransferRecord(AgentTransferModel model)
        {
            TransactionHandler TransactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody Transaction = delegate (OracleCommand command)
            {
                // TRANSFER_DATE arrives as text and is parsed with the "dd/MM/yyyy" pattern, so
                // "05/03/2024" means 5 March. ToDateTime is called inside the delegate, so it runs
                // only once ExecuteTransaction invokes the body.
                OracleParameter[] parameterValues = new OracleParameter[]
                    {
                        new OracleParameter("TRANSFER_REASON",model.TRANSFER_REASON),
                        new OracleParameter("TRANSFER_DATE",model.TRANSFER_DATE.ToDateTime("dd/MM/yyyy"))
                    };
                OracleParameter[] parameterCond = new OracleParameter[]
                        {
                            new OracleParameter("ORG_ID",model.ORG_ID),
                            new OracleParameter("TRANSFER_ID",model.TRANSFER_ID)
                        };
                DB.UpdateRecord("AM_AGENT_TRANSFER_T", parameterValues, parameterCond, command);
            };
            TransactionHandlerObject.ExecuteTransaction(Transaction);
            return "Record Has Been Updated";
        }

        /// <summary>
        /// Picks one document for the transfer by inserting a row into AM_TRANSFER_DOC_DETAIL_T.
        /// The row records the source and target agents, the document's partner, channel, model and
        /// partner branch, and the creating user and time. Nothing in IL_DOC_HEADER_T changes until
        /// the transfer is posted and TransferDocument reads these rows.
        /// </summary>
        public string PostPendingDocument(CommonParamsDataModel model)
        {
            TransactionHandler TransactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody Transaction = delegate (OracleCommand command)
            {
                OracleParameter[] parameterValues = new OracleParameter[]
                    {
                        new OracleParameter("ORG_ID",model.OrgId),
                        new OracleParameter("TRANSFER_ID",model.TRANSFER_ID),
                        new OracleParameter("DOC_TYPE",model.DocType),
                        new OracleParameter("DOC_REF_NO",model.MasterRefNo),
                        new OracleParameter("TRANSFER_TO_AGENT",model.AgentId),
                        new OracleParameter("TRANSFER_FROM_AGENT",model.PrevAgentId),
                        new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                        new OracleParameter("CREATION_DATE",DateTime.Now),
                        new OracleParameter("MODEL_ID",model.ModelId),
                        new OracleParameter("CHANNEL_ID",model.ChannelId),
                        new OracleParameter("PARTNER_ID",model.PartnerId),
                        new OracleParameter("PARTNER_BRANCH_ID",model.PartnerBranchId)
                    };
                DB.InsertRecord("AM_TRANSFER_DOC_DETAIL_T", parameterValues, command);
            };
            TransactionHandlerObject.ExecuteTransaction(Transaction);
            return "Selected Document Has Been Transfered";
        }

        /// <summary>
        /// Lists the documents picked for a transfer with the target agent's name and the creation
        /// date formatted by DateFormats.DD_MON_YYYY_DASH. In this query DOC_TYPE 'P' is labelled
        /// 'PROPOSAL', and any code other than 'Q' or 'P' gives null.
        /// </summary>
        public DataTable GetTransferredProposal(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder(@"SELECT CASE WHEN ATDDT.DOC_TYPE='Q' THEN 'QUOTATION' WHEN ATDDT.DOC_TYPE='P' THEN 'PROPOSAL' END AS DOCUMENT_TYPE,");
            builder.Append(" ATDDT.DOC_REF_NO,ATDDT.CREATED_BY,AGT.AGENT_NAME AS TRANSFER_TO,to_char(ATDDT.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS CREATION_DATE,TRANSFER_ID");
            builder.Append(" FROM AM_TRANSFER_DOC_DETAIL_T ATDDT LEFT JOIN AM_AGENT_T AGT ON ATDDT.TRANSFER_TO_AGENT=AGT.AGENT_ID AND ATDDT.ORG_ID=AGT.ORG_ID WHERE ATDDT.ORG_ID=").Append(model.OrgId).Append(" AND ATDDT.TRANSFER_ID=").Append(model.TRANSFER_ID);
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Lists the partner branches an agent can be given under one partner, read through the
        /// AM_AGENT_PARTNER_T link. A partner with no branches still returns one row, with null
        /// branch columns, because of the LEFT JOIN.
        /// </summary>
        public DataTable GetTransferToAgentPartnerBranch(CommonParamsDataModel model)
        {
            StringBuilder QueryString = new StringBuilder(@"SELECT AAPT.ORG_ID,AAPT.AGENT_ID,AAPT.PARTNER_ID,APBT.PARTNER_BRANCH_ID,APBT.PARTNER_BRANCH_NAME FROM AM_AGENT_PARTNER_T AAPT");
            QueryString.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON AAPT.ORG_ID=APBT.ORG_ID AND AAPT.PARTNER_ID=APBT.PARTNER_ID");
            QueryString.Append(" WHERE AAPT.ORG_ID=");
            QueryString.Append(model.OrgId);
            QueryString.Append(" AND AAPT.AGENT_ID=");
            QueryString.Append(model.AgentId);
            QueryString.Append(" AND AAPT.PARTNER_ID=");
            QueryString.Append(model.PartnerId);
            return DB.ExecuteQuery(QueryString.ToString());
        }

        /// <summary>
        /// Backs the transfer inquiry list: every transfer in the org that has an AGENT_ID set,
        /// with the reason description and the source agent's name, ordered by TRANSFER_ID.
        /// </summary>
        public DataTable GetTransferInquiryLookup(CommonParamsDataModel model)
        {
            StringBuilder SB = new StringBuilder("SELECT AMGT.TRANSFER_ID,AMGT.TRANSFER_TYPE,to_char(TRANSFER_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS TRANSFER_DATE,ATMR.DESCRIPTION AS TRANSFER_REASON,AMGT.TRANSFER_TO_AGENT,POST_FLAG,LOCK_FLAG,POST_FLAG,AMGT.AGENT_ID,AGT.AGENT_NAME FROM AM_AGENT_TRANSFER_T AMGT");
            // The reason lookup joins on CODE alone, without ORG_ID.
            SB.Append(" LEFT JOIN AM_AGENT_TRANSFER_REASON_T ATMR ON AMGT.TRANSFER_REASON = ATMR.CODE");
            SB.Append(" LEFT JOIN AM_AGENT_T AGT ON AMGT.ORG_ID = AGT.ORG_ID AND AMGT.AGENT_ID = AGT.AGENT_ID");
            SB.Append(" WHERE AMGT.ORG_ID = " + model.OrgId + " AND AMGT.AGENT_ID IS NOT NULL");
            // The date range is applied only when both ends are given. If either is empty,
            // transfers of all dates are returned.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                // Single quotes in the date text are doubled before it is placed inside the SQL
                // literals. Both ends are parsed with DateFormats.DD_MM_YYYY, and BETWEEN includes
                // both boundary days.
                SB.Append(" AND AMGT.TRANSFER_DATE  BETWEEN  TO_DATE('" + model.FromDate.Replace("'", "''") + "', '" + DateFormats.DD_MM_YYYY + "') AND  TO_DATE('" + model.ToDate.Replace("'", "''") + "', '" + DateFormats.DD_MM_YYYY + "')");
            }
            SB.Append(" order by AMGT.TRANSFER_ID");
            return DB.ExecuteQuery(SB.ToString());
        }

        /// <summary>
        /// Un-picks one document by deleting its AM_TRANSFER_DOC_DETAIL_T row, matched on ORG_ID,
        /// TRANSFER_ID and DOC_REF_NO. The document then shows up again in
        /// GetTerminatedModelChannelDocument.
        /// </summary>
        public string DeleteTransferDocument(AgentTransferModel model)
        {
            TransactionHandler TransactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody Transaction = delegate (OracleCommand command)
            {
                OracleParameter[] parameterCond = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.ORG_ID),
                    new OracleParameter("TRANSFER_ID",model.TRANSFER_ID),
                    new OracleParameter("DOC_REF_NO",model.DOC_REF_NO)
                };

                DB.DeleteRecord("AM_TRANSFER_DOC_DETAIL_T", parameterCond, command);
            };
            TransactionHandlerObject.ExecuteTransaction(Transaction);
            return "Record has been Deleted";
        }

        /// <summary>
        /// Runs inside the posting transaction of UpdateTransferFlag and uses the caller's command
        /// for every read and write. For each document picked for the transfer, it writes the
        /// target agent and partner branch onto the matching IL_DOC_HEADER_T rows. With no picked
        /// rows, or a null table, it does nothing.
        /// </summary>
        public void TransferDocument(CommonParamsDataModel model, OracleCommand command)
        {
            // A single ProposalEntryService is created per call and reused for every policy in the
            // loop.
            ProposalEntryService ServiceProposal = new ProposalEntryService();
            StringBuilder BuilderString = new StringBuilder("SELECT ORG_ID,TRANSFER_ID,DOC_TYPE,DOC_REF_NO,CREATED_BY,TRANSFER_TO_AGENT,MODEL_ID,CHANNEL_ID,PARTNER_ID,");
            BuilderString.Append("CREATION_DATE,PARTNER_BRANCH_ID FROM AM_TRANSFER_DOC_DETAIL_T WHERE ORG_ID=").Append(model.OrgId.ToString()).Append(" AND TRANSFER_ID=").Append(model.TRANSFER_ID.ToString());
            // The picked rows are read through the posting command, so the lookup runs on the same
            // command as the flag update made just before it.
            DataTable dtTransferDoc = DB.ExecuteQuery(BuilderString.ToString(), command);
            if (dtTransferDoc != null && dtTransferDoc.Rows.Count > 0)
            {
                foreach (DataRow dr in dtTransferDoc.Rows)
                {
                    // Every column is converted with ToString, so a null PARTNER_BRANCH_ID becomes
                    // an empty string and is written as that value.
                    string TransferToAgent = dr["TRANSFER_TO_AGENT"].ToString();
                    string OrgId = dr["ORG_ID"].ToString();
                    string MasterRefNo = dr["DOC_REF_NO"].ToString();
                    string DocType = dr["DOC_TYPE"].ToString();
                    string ChannelId = dr["CHANNEL_ID"].ToString();
                    string ModelId = dr["MODEL_ID"].ToString();
                    string PartnerId = dr["PARTNER_ID"].ToString();
                    string PartnerBranchId = dr["PARTNER_BRANCH_ID"].ToString();
                    OracleParameter[] parameterValue = new OracleParameter[]
                    {
                        new OracleParameter("AGENT_ID", TransferToAgent),
                        new OracleParameter("PARTNER_BRANCH_ID", PartnerBranchId)
                    };
                    // The condition has no issue count, record type or endorsement number, so
                    // every header row sharing the master reference, type, model, channel and
                    // partner is moved to the new agent.
                    OracleParameter[] parameterCond = new OracleParameter[]
                    {
                        new OracleParameter("ORG_ID", OrgId),
                        new OracleParameter("DOCUMENT_TYPE", DocType),
                        new OracleParameter("MASTER_REF_NO", MasterRefNo),
                        new OracleParameter("MODEL_ID", ModelId),
                        new OracleParameter("CHANNEL_ID", ChannelId),
                        new OracleParameter("PARTNER_ID", PartnerId)
                    };
                    DB.UpdateRecord("IL_DOC_HEADER_T", parameterValue, parameterCond, command);
                    // Only policies ('P') get a hierarchy refresh, and it runs after the header
                    // update for that document.
                    if (DocType == "P")
                        UpdateAgentHierarchy(OrgId, MasterRefNo, DocType, ServiceProposal, command);
                }
            }
        }

        /// <summary>
        /// Reloads each live header row of one document and passes it to
        /// ProposalEntryService.UpdateHierarchy on the caller's command. Live rows are those whose
        /// CANCEL_TAG and REJECTED_TAG are null or 'N'.
        /// </summary>
        public void UpdateAgentHierarchy(string OrgId, string MasterRefNo, string DocType, ProposalEntryService ServiceProposal, OracleCommand command)
        {
            OracleParameter[] parameter = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("MASTER_REF_NO", MasterRefNo),
                new OracleParameter("DOCUMENT_TYPE", DocType)
            };
            StringBuilder BuilderDataSource = new StringBuilder("select ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE ");
            BuilderDataSource.Append(" ,DOCUMENT_YEAR,ISSUE_COUNT,APPLICATION_ID,ENDORSEMENT_NO,DOC_REFERENCE_NO ");
            // This query uses bind variables (:ORG_ID, :MASTER_REF_NO, :DOCUMENT_TYPE) matched to
            // the parameter array above. DBSyntax.NVL supplies the null-replacement function name.
            BuilderDataSource.Append(" from IL_DOC_HEADER_T where ORG_ID=:ORG_ID and MASTER_REF_NO = :MASTER_REF_NO and DOCUMENT_TYPE= :DOCUMENT_TYPE and " + DBSyntax.NVL + "(CANCEL_TAG,'N')='N' and " + DBSyntax.NVL + "(REJECTED_TAG,'N')='N' ");
            DataTable dtDataSource = DB.ExecuteQuery(BuilderDataSource.ToString(), parameter, command);
            foreach (DataRow item in dtDataSource.Rows)
            {
                // ORG_ID, BRANCH_ID, both product codes and APPLICATION_ID go through
                // Convert.ToInt32. An empty or non-numeric value throws FormatException, which
                // stops the loop inside the posting delegate.
                DocumentHeaderModelILAS DocHeaderModel = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(item["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(item["BRANCH_ID"].ToString()),
                    MainProductCode= Convert.ToInt32(item["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(item["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = item["TAKAFUL_TYPE"].ToString(),
                    DocType = item["DOCUMENT_TYPE"].ToString(),
                    DocNo = item["DOCUMENT_NO"].ToString(),
                    RecordType = item["RECORD_TYPE"].ToString(),
                    Year = item["DOCUMENT_YEAR"].ToString(),
                    IssueCount = item["ISSUE_COUNT"].ToString(),
                    ApplicationId = item["APPLICATION_ID"].ToString(),
                    AppId = Convert.ToInt32(item["APPLICATION_ID"].ToString()),
                    EndorsementNo = item["ENDORSEMENT_NO"].ToString(),
                    RefNo = item["DOC_REFERENCE_NO"].ToString()
                };
                // The hand-built model is used only to supply ReferenceKey, RecordType and DocType
                // to GetDocObj. The object GetDocObj returns replaces it and is the one passed to
                // UpdateHierarchy.
                DocHeaderModel = DocHeaderUtilityILAS.GetDocObj(DocHeaderModel.ReferenceKey, DocHeaderModel.RecordType, DocHeaderModel.DocType, command, false, true, false, false, null);
                ServiceProposal.UpdateHierarchy(DocHeaderModel, command);
            }
        }

        /// <summary>
        /// Lists the agents assigned to one partner, channel and model combination, the choices for
        /// the agent a transfer goes to. A row whose AGENT_ID has no AM_AGENT_T match still
        /// appears, with null id and name, because of the LEFT JOIN.
        /// </summary>
        public DataTable GetAgentTransfer(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder("SELECT AGT.AGENT_ID,AGT.AGENT_NAME FROM AM_AGENT_CHANNEL_MODEL_T ACMT LEFT JOIN AM_AGENT_T AGT ON ACMT.AGENT_ID=AGT.AGENT_ID AND");
            builder.Append(" ACMT.ORG_ID=AGT.ORG_ID WHERE ACMT.ORG_ID=").Append(model.OrgId).Append(" AND ACMT.PARTNER_ID=").Append(model.PartnerId).Append(" AND ACMT.CHANNEL_ID=").Append(model.ChannelId).Append(" AND ACMT.MODEL_ID=").Append(model.ModelId);
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Picks GL documents for a transfer by inserting one AM_TRANSFER_DETAIL_GL_T row per array
        /// element, all inside a single delegate run on one command. An empty array inserts nothing
        /// and still returns the success message.
        /// </summary>
        public string UpdateGLTransferAgent(AgentTransferDocDetailGLModel[] model)
        {
            TransactionHandler TransactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody Transaction = delegate (OracleCommand command)
            {
                foreach (AgentTransferDocDetailGLModel items in model)
                {
                    InsertInTransferDocDetailGL(items, command);
                }
            };
            TransactionHandlerObject.ExecuteTransaction(Transaction);
            return "Record Has Been Transfered";
        }

        /// <summary>
        /// Static so it can be called with any command already in use. It copies the full TK
        /// document key, the master reference, the transfer, the target agent and the partner
        /// branch, and stamps the current user and DateTime.Now as creator and creation time.
        /// </summary>
        public static void InsertInTransferDocDetailGL(AgentTransferDocDetailGLModel model, OracleCommand command)
        {
            OracleParameter[] parameterCond = new OracleParameter[]
            {
                        new OracleParameter("ORG_ID",model.ORG_ID),
                        new OracleParameter("BRANCH_ID",model.BRANCH_ID),
                        new OracleParameter("PRODUCT_CODE",model.PRODUCT_CODE),
                        new OracleParameter("SUB_PRODUCT_CODE",model.SUB_PRODUCT_CODE),
                        new OracleParameter("TAKAFUL_TYPE",model.TAKAFUL_TYPE),
                        new OracleParameter("DOCUMENT_TYPE",model.DOCUMENT_TYPE),
                        new OracleParameter("DOCUMENT_NO",model.DOCUMENT_NO),
                        new OracleParameter("RECORD_TYPE",model.RECORD_TYPE),
                        new OracleParameter("DOCUMENT_YEAR",model.DOCUMENT_YEAR),
                        new OracleParameter("ISSUE_COUNT",model.ISSUE_COUNT),
                        new OracleParameter("ENDORSEMENT_NO",model.ENDORSEMENT_NO),
                        new OracleParameter("APPLICATION_ID",model.APPLICATION_ID),
                        new OracleParameter("GDH_DOC_REFERENCE_NO",model.GDH_DOC_REFERENCE_NO),
                        new OracleParameter("MASTER_REF_NO",model.MASTER_REF_NO),
                        new OracleParameter("TRANSFER_ID",model.TRANSFER_ID),
                        new OracleParameter("TRANSFER_TO_AGENT",model.TRANSFER_TO_AGENT),
                        new OracleParameter("PARTNER_BRANCH_ID",model.PARTNER_BRANCH_ID),
                        new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                        new OracleParameter("CREATION_DATE",DateTime.Now)

            };
            DB.InsertRecord("AM_TRANSFER_DETAIL_GL_T", parameterCond, command);
        }

        /// <summary>
        /// GL counterpart of GetTransferredProposal, reading AM_TRANSFER_DETAIL_GL_T. Here
        /// DOCUMENT_TYPE 'P' is labelled 'POLICY', and the date is formatted with
        /// DateFormats.DD_MON_YYYY_DASH.
        /// </summary>
        public DataTable GetTransferredGLProposal(CommonParamsDataModel model)
        {
            StringBuilder builder = new StringBuilder(@"SELECT CASE WHEN ATDDT.DOCUMENT_TYPE='Q' THEN 'QUOTATION' WHEN ATDDT.DOCUMENT_TYPE='P' THEN 'POLICY' END AS DOCUMENT_TYPE,");
            builder.Append(" ATDDT.MASTER_REF_NO,ATDDT.CREATED_BY,AGT.AGENT_NAME AS TRANSFER_TO,to_char(ATDDT.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS CREATION_DATE,TRANSFER_ID");
            builder.Append(" FROM AM_TRANSFER_DETAIL_GL_T ATDDT LEFT JOIN AM_AGENT_T AGT ON ATDDT.TRANSFER_TO_AGENT=AGT.AGENT_ID AND ATDDT.ORG_ID=AGT.ORG_ID WHERE ATDDT.ORG_ID=").Append(model.OrgId).Append(" AND ATDDT.TRANSFER_ID=").Append(model.TRANSFER_ID);
            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Un-picks a GL document by deleting its row, matched on ORG_ID, TRANSFER_ID and
        /// MASTER_REF_NO, so it shows up again in GetGLTerminatedModelChannelDocument. Every row
        /// for that master reference in the transfer matches this condition.
        /// </summary>
        public string DeleteTransferGLDocument(AgentTransferDocDetailGLModel model)
        {
            TransactionHandler TransactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody Transaction = delegate (OracleCommand command)
            {
                OracleParameter[] parameterCond = new OracleParameter[]
                {
                           new OracleParameter("ORG_ID",model.ORG_ID),
                           new OracleParameter("TRANSFER_ID",model.TRANSFER_ID),
                           new OracleParameter("MASTER_REF_NO",model.MASTER_REF_NO)
                 };

                DB.DeleteRecord("AM_TRANSFER_DETAIL_GL_T", parameterCond, command);
            };
            TransactionHandlerObject.ExecuteTransaction(Transaction);
            return "Record has been Deleted";
        }
    }
}
