/*
 * Stores and processes agent terminations: a header row in AM_AGENT_TERMINATION_T, the
 * channel-model assignments it closes, and the policies and proposals that must move to other
 * agents before the termination is posted. Callers first queue channel models with
 * SaveTerminatedChannelModel, which can be undone with UpdateTerminatedModelChannel. They then
 * assign each pending document to a new agent with PostPendingDocument (or UpdateGLTransferAgent
 * for GL documents). UpdateTerminationFlag locks or posts the header; a post runs
 * ValidateTransfer, UpdateChannelModel and TransferringPortfolio in that order on one shared
 * OracleCommand. TransferringPortfolio re-points document headers and, through
 * UpdateAgentHierarchy and AgentLevelChange, moves subordinates to the terminated agent's own
 * supervisor. Read methods return DataTable rows, and write methods wrap their statements in a
 * TransactionHandler body.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;

using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
using System.Text;
using System.Text.RegularExpressions;

using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Services.AgencyManagement;

namespace FenleRex.WelneLix.Services.AttendanceSetup
{
    /// <summary>
    /// Each method builds its own parameters and SQL, so results depend on the arguments and the
    /// database rows. The only instance state is the two service objects below, but several methods
    /// overwrite fields of the model passed to them.
    /// </summary>
    public class AgentTerminationService
    {
        /// <summary>
        /// AgentLevelChange logs each supervisor change through this object's SaveAgentHierarchy,
        /// in addition to its own AM_HIERARCHY_TERMINATION_T insert.
        /// </summary>
        AgentSetupService AgentService = new AgentSetupService();
        DBService DBServiceObject = new DBService();

        /// <summary>
        /// Get Termination Record
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetTerminationRecordByAgent(CommonParamsDataModel model)
        {
            // Parameters follow the placeholder order in the text: ORG_ID first, then
            // TERMINATED_ID, which is compared with the header's TERMINATION_ID column.
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("TERMINATED_ID", model.TerminationId)
            };
            // The LEFT JOIN keeps the termination row even when no AM_AGENT_T row matches, and
            // AGENT_NAME is then null. The join matches on both AGENT_ID and ORG_ID, so an agent
            // with the same id in another org is not picked up.
            StringBuilder query = new StringBuilder(@"SELECT AGT.*,AMT.AGENT_NAME FROM AM_AGENT_TERMINATION_T  AGT LEFT JOIN AM_AGENT_T AMT ON AGT.AGENT_ID=AMT.AGENT_ID");
            query.Append(" AND AGT.ORG_ID=AMT.ORG_ID  WHERE AGT.ORG_ID= :ORG_ID and AGT.TERMINATION_ID= :TERMINATED_ID ");
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Get Current Model and Channel by Agent
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetCurrentModelChannelByAgent(CommonParamsDataModel model)
        {
            // Returns one row per channel-model assignment of the agent in the org. Partner,
            // channel and model names come from LEFT JOINs, so a missing name gives null instead
            // of dropping the row.
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("AGENT_ID", model.AgentId)
            };
            StringBuilder query = new StringBuilder(@"SELECT  ");
            query.Append(" AMT.ORG_ID,AMT.AGENT_ID,AMT.PARTNER_ID,AMT.CHANNEL_ID,AMT.MODEL_ID,AMT.CREATED_BY,AMT.CREATION_DATE,AMT.LAST_UPDATED_BY,");
            query.Append(" AMT.LAST_UPDATE_DATE,AMT.TERMINATION_ID,AMT.TERMINATION_DATE,AMT.TERMINATION_BY,AMT.DELETE_FLAG,AGT.AGENT_NAME,APT.PARTNER_NAME,");
            query.Append(" ACT.CHANNEL_NAME,ACMT.MODEL_NAME  ");
            query.Append(" FROM AM_AGENT_CHANNEL_MODEL_T AMT  ");
            query.Append(" LEFT JOIN AM_AGENT_T AGT ON AGT.AGENT_ID = AMT.AGENT_ID AND AGT.ORG_ID = AMT.ORG_ID");
            query.Append(" LEFT JOIN AM_PARTNER_T APT ON AMT.PARTNER_ID = APT.PARTNER_ID AND AMT.ORG_ID = APT.ORG_ID  ");
            query.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON AMT.CHANNEL_ID = ACT.CHANNEL_ID AND AMT.ORG_ID = ACT.ORG_ID  ");
            // Models are stored per channel, so the model lookup also matches CHANNEL_ID; a model
            // id alone could name a different model under another channel.
            query.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AMT.MODEL_ID = ACMT.MODEL_ID AND AMT.ORG_ID = ACMT.ORG_ID AND AMT.CHANNEL_ID = ACMT.CHANNEL_ID");
            query.Append(" WHERE  ");
            query.Append(" AMT.ORG_ID= :ORG_ID  ");
            query.Append(" and AMT.AGENT_ID= :AGENT_ID  ");
            // Only unflagged assignments are listed. SaveTerminatedChannelModel sets DELETE_FLAG
            // to 'Y' and UpdateTerminatedModelChannel resets it to NULL, so a channel model drops
            // out of this list while it is queued for termination.
            query.Append(" AND DELETE_FLAG IS NULL");
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Save Terminated Model Channel
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string SaveTerminatedChannelModel(TerminatedChannelModel model)
        {
            // Both statements run on the command handed to the body by ExecuteTransaction, so the
            // termination row and the flag change are written together in one call.
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {

                // CREATED_BY and CREATION_DATE come from the logged-in user and the application
                // server clock, not from the model.
                OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("TERMINATED_ID", model.TERMINATED_ID),
                new OracleParameter("AGENT_ID", model.AGENT_ID),
                new OracleParameter("MODEL_ID", model.MODEL_ID),
                new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                new OracleParameter("PARTNER_ID", model.PARTNER_ID),
                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                new OracleParameter("CREATION_DATE", DateTime.Now),

            };
                // This row is later read by GetTerminatedChannelModelByAgent, ValidateTransfer,
                // CheckPendingTransfer, UpdateChannelModel and TransferringPortfolio for this
                // termination.
                DB.InsertRecord("AM_TERMINATION_CHANNEL_MODEL_T", _params, command);


                // The flag update is keyed by org, partner, agent, channel and model only.
                // TERMINATED_ID from the insert above is not among these parameters.
                _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("PARTNER_ID", model.PARTNER_ID),
                new OracleParameter("AGENT_ID", model.AGENT_ID),
                new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                new OracleParameter("MODEL_ID", model.MODEL_ID),
            };
                StringBuilder query = new StringBuilder("UPDATE AM_AGENT_CHANNEL_MODEL_T SET DELETE_FLAG='Y' ");
                query.Append(DB.GetWhereFromParam(_params));
                DB.ExecuteDML(query.ToString(), _params, command);




            };
            transactionHandler.ExecuteTransaction(body);
            // The fixed message is returned once ExecuteTransaction comes back; it carries no row
            // counts.
            return "Record Has Been Saved";
        }

        /// <summary>
        /// Get Terminated Model Channel by Agent
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetTerminatedChannelModelByAgent(CommonParamsDataModel model, OracleCommand command = null)
        {
            // The optional command lets UpdateChannelModel and TransferringPortfolio read inside
            // their running transaction, while other callers can omit it.
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("TERMINATED_ID", model.TerminationId)
             };
            // In this table the termination link column is TERMINATED_ID, not TERMINATION_ID as in
            // the header. Agent, partner, channel and model names come from LEFT JOINs and may be
            // null.
            StringBuilder query = new StringBuilder(@"SELECT AMT.ORG_ID,AMT.AGENT_ID,AMT.PARTNER_ID,AMT.CHANNEL_ID,AMT.MODEL_ID,AMT.CREATED_BY,AMT.CREATION_DATE,AMT.TERMINATED_ID,AGT.AGENT_NAME,");
            query.Append(" APT.PARTNER_NAME,ACT.CHANNEL_NAME,ACMT.MODEL_NAME FROM AM_TERMINATION_CHANNEL_MODEL_T AMT LEFT JOIN AM_AGENT_T AGT ON AGT.AGENT_ID = AMT.AGENT_ID");
            query.Append(" AND AGT.ORG_ID = AMT.ORG_ID LEFT JOIN AM_PARTNER_T APT ON AMT.PARTNER_ID = APT.PARTNER_ID AND AMT.ORG_ID = APT.ORG_ID LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT");
            query.Append(" ON AMT.CHANNEL_ID = ACT.CHANNEL_ID AND AMT.ORG_ID = ACT.ORG_ID LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AMT.MODEL_ID = ACMT.MODEL_ID AND AMT.ORG_ID = ACMT.ORG_ID");
            query.Append(" AND AMT.CHANNEL_ID=ACMT.CHANNEL_ID WHERE  AMT.ORG_ID= :ORG_ID AND AMT.TERMINATED_ID= :TERMINATED_ID");

            return DB.ExecuteQuery(query.ToString(), _params, command);
        }

        /// <summary>
        /// Remove Terminated Model Channel
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string UpdateTerminatedModelChannel(TerminatedChannelModel model)
        {
            // Reverses SaveTerminatedChannelModel. It deletes the queued termination row and
            // clears DELETE_FLAG, so the assignment shows again in GetCurrentModelChannelByAgent.
            // Both statements share the transaction's command.
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {



                // The delete is keyed by the full channel-model key plus TERMINATED_ID, so the
                // same channel model queued under another termination stays.
                OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("PARTNER_ID", model.PARTNER_ID),
                new OracleParameter("MODEL_ID", model.MODEL_ID),
                new OracleParameter("AGENT_ID", model.AGENT_ID),
                new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                new OracleParameter("TERMINATED_ID", model.TERMINATED_ID),
            };
                StringBuilder query = new StringBuilder("DELETE FROM AM_TERMINATION_CHANNEL_MODEL_T ");
                query.Append(DB.GetWhereFromParam(_params));
                DB.ExecuteDML(query.ToString(), _params, command);

                // The second key leaves out TERMINATED_ID because the assignment table is matched
                // by the assignment itself.
                _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("PARTNER_ID", model.PARTNER_ID),
                new OracleParameter("AGENT_ID", model.AGENT_ID),
                new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                new OracleParameter("MODEL_ID", model.MODEL_ID),

            };
                query = new StringBuilder("UPDATE AM_AGENT_CHANNEL_MODEL_T SET DELETE_FLAG=NULL ");
                query.Append(DB.GetWhereFromParam(_params));
                DB.ExecuteDML(query.ToString(), _params, command);

            };
            transactionHandler.ExecuteTransaction(body);
            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Get Terminated Model Channel Document
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetTerminatedModelChannelDocument(CommonParamsDataModel model)
        {
            // Parameter order matches the placeholder order in the text below. ORG_ID is bound a
            // second time as DETAIL_ORG_ID because the subquery uses its own placeholder for it.
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("AGENT_ID", model.AgentId),
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("PARTNER_ID", model.PartnerId),
                new OracleParameter("MODEL_ID", model.ModelId),
                new OracleParameter("CHANNEL_ID", model.ChannelId),
                new OracleParameter("DETAIL_ORG_ID", model.OrgId),
                new OracleParameter("TERMINATION_ID", model.TerminationId)
            };
            // ISSUE_DATE and COMM_DATE are parsed with the mask 'DD-Mon-RR HH:MI:SS PM' and
            // re-emitted as 'DD-Mon-RR', so the time part is dropped. DOC_TYPE turns 'Q' and 'P'
            // into labels and is null for any other type.
            StringBuilder query = new StringBuilder(@"SELECT MASTER_REF_NO,GSPST.DESCRIPTION, CASE WHEN DCT.DOCUMENT_TYPE = 'Q' THEN 'QUOTATION/PROPOSAL' WHEN DCT.DOCUMENT_TYPE = 'P' THEN 'POLICY' END AS DOC_TYPE,DCT.DOCUMENT_TYPE,DCT.RECORD_TYPE,DCT.ISSUE_COUNT,AAPBT.PARTNER_BRANCH_NAME,DCT.CLIENT_CODE,IDCT.CLIENT_DESC,TO_CHAR(TO_DATE(ISSUE_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS ISSUE_DATE,TO_CHAR(TO_DATE(COMM_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS COMM_DATE,SUM_COVERED,GROSS_CONTRIBUTION,PAYMENT_MODE,DCT.CREATED_BY,DCT.CHANNEL_ID,DCT.MODEL_ID,DCT.PARTNER_ID,DCT.AGENT_ID,DCT.PARTNER_BRANCH_ID,BASIC_CONTRIBUTION FROM IL_DOC_HEADER_T DCT");
            query.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T AAPBT ON DCT.ORG_ID=AAPBT.ORG_ID AND DCT.PARTNER_ID=AAPBT.PARTNER_ID AND DCT.PARTNER_BRANCH_ID=AAPBT.PARTNER_BRANCH_ID");
            query.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T GSPST ON DCT.ORG_ID=GSPST.ORG_ID AND  DCT.MAIN_PRODUCT_CODE=GSPST.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE=GSPST.SUB_PRODUCT_CODE");
            // The client table is joined on the whole document key plus CLIENT_CODE, so
            // CLIENT_DESC belongs to this exact issue and endorsement of the document.
            query.Append(" LEFT JOIN IL_DOC_CLIENT_T IDCT ON  DCT.ORG_ID=IDCT.ORG_ID AND DCT.BRANCH_ID=IDCT.BRANCH_ID AND DCT.MAIN_PRODUCT_CODE=IDCT.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE=IDCT.SUB_PRODUCT_CODE");
            query.Append(" AND DCT.TAKAFUL_TYPE=IDCT.TAKAFUL_TYPE  AND  DCT.DOCUMENT_TYPE=IDCT.DOCUMENT_TYPE AND DCT.DOCUMENT_NO=IDCT.DOCUMENT_NO AND DCT.RECORD_TYPE=IDCT.RECORD_TYPE AND DCT.DOCUMENT_YEAR=IDCT.DOCUMENT_YEAR");
            query.Append(" AND DCT.ISSUE_COUNT=IDCT.ISSUE_COUNT AND DCT.ENDORSEMENT_NO=IDCT.ENDORSEMENT_NO AND DCT.APPLICATION_ID=IDCT.APPLICATION_ID AND DCT.CLIENT_CODE=IDCT.CLIENT_CODE");
            query.Append(" WHERE DCT.AGENT_ID= :AGENT_ID AND DCT.ORG_ID= :ORG_ID");
            // Only original records (RECORD_TYPE 'O') of this agent with the exact partner, model
            // and channel are listed.
            query.Append(" AND DCT.RECORD_TYPE = 'O' AND DCT.PARTNER_ID = :PARTNER_ID AND DCT.MODEL_ID = :MODEL_ID AND DCT.CHANNEL_ID = :CHANNEL_ID");
            // Rows whose UNDWT_STATUS is in this fixed list are left out. ValidateTransfer and
            // CheckPendingTransfer use the same list, so a change here should be made in all
            // three.
            query.Append(" AND DCT.UNDWT_STATUS NOT IN (4,5,10,7,6)");
            // A null POLICY_POSTED or REVISED_TAG counts as 'N' and keeps the row. A null
            // POSTING_TAG also counts as 'N' and so drops it. Only endorsement 0 qualifies.
            query.Append(" AND DCT.ENDORSEMENT_NO=0 AND NVL(DCT.POLICY_POSTED,'N')<>'Y' AND NVL (DCT.REVISED_TAG, 'N') <> 'Y' AND  NVL (DCT.POSTING_TAG, 'N') ='Y' ");
            // Documents already given a target agent under this termination by PostPendingDocument
            // are excluded, so the list shrinks as transfers are saved.
            query.Append(" AND (DCT.MASTER_REF_NO, DCT.DOCUMENT_TYPE, DCT.ORG_ID) NOT IN (SELECT DOC_REF_NO,DOC_TYPE,ORG_ID FROM AM_TERMINATION_DOC_DETAIL_T WHERE ORG_ID = :DETAIL_ORG_ID AND TERMINATION_ID= :TERMINATION_ID)");
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Get GL Terminated Model Channel Document
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetGLTerminatedModelChannelDocument(CommonParamsDataModel model)
        {
            DataTable dt = new DataTable(); 
            // Reads TK_DOC_HEADER_T, where the agent is held in PRODUCER_CODE. Each date is
            // returned twice: once in DateFormats.DD_MM_YYYY, and once as a _DISPLAY column in
            // DateFormats.DD_MON_YYYY_DASH.
            StringBuilder str = new StringBuilder(@"SELECT a.ORG_ID, a.BRANCH_ID, a.DOCUMENT_TYPE, CASE WHEN a.DOCUMENT_TYPE = 'Q' THEN 'QOUTATION/PROPOSAL' WHEN a.DOCUMENT_TYPE = 'P' THEN 'POLICY' END AS DOC_TYPE, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, b.DESCRIPTION, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, a.MASTER_REF_NO, a.PPS_PARTY_CODE, TO_CHAR (a.ISSUE_DATE, '" + DateFormats.DD_MM_YYYY + "') ISSUE_DATE, TO_CHAR (a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ISSUE_DATE_DISPLAY, TO_CHAR (a.COMM_DATE, '" + DateFormats.DD_MM_YYYY + "') COMM_DATE, TO_CHAR (a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') COMM_DATE_DISPLAY,a.PAYMENT_MODE,TO_CHAR (a.CREATION_DATE, '" + DateFormats.DD_MM_YYYY + "') CREATION_DATE, a.GDH_DOC_REFERENCE_NO FROM TK_DOC_HEADER_T a ");
            // GLAS_SUB_PRODUCT_SETUP_T is listed after a comma and matched in the WHERE clause,
            // which acts as an inner join. Documents with no sub-product setup for their org,
            // application and sub-product are not returned.
            str.Append(@" LEFT OUTER JOIN AM_AGENT_T agent ON (agent.ORG_ID = a.ORG_ID AND agent.AGENT_ID = a.PRODUCER_CODE),GLAS_SUB_PRODUCT_SETUP_T b");
            str.Append(" WHERE a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND ");
            // Only original records of the agent passed as model.AGENT_ID are read. OrgId is
            // written into the text, while the agent id is bound.
            str.Append(" a.ORG_ID = " + model.OrgId + " AND PRODUCER_CODE = :PRODUCER_CODE AND RECORD_TYPE='O'");
            // Only policies and proposals ('P', 'Q') at endorsement 0 that are not revised
            // qualify. DBSyntax.NVL supplies the null-replacement function name, and a null
            // REVISED_TAG counts as 'N'.
            str.Append(@" AND DOCUMENT_TYPE IN ('P','Q') AND " + DBSyntax.NVL + "(REVISED_TAG,'N') <>'Y' and ENDORSEMENT_NO=0  AND (a.ORG_ID, a.MASTER_REF_NO,a.DOCUMENT_TYPE) NOT IN (SELECT ORG_ID, MASTER_REF_NO,DOCUMENT_TYPE");
            // Documents already recorded for this termination by InsertInTerminationDocDetailGL
            // are excluded, by org, master reference and document type.
            str.Append(@" FROM AM_TERMINATION_DOC_DETAIL_GL_T WHERE TERMINATION_ID = " + model.TerminationId + " AND ORG_ID = " + model.OrgId + ")");
            // PRODUCER_CODE is the only bound placeholder in the text, so this array has one
            // entry.
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("PRODUCER_CODE", model.AGENT_ID)
            };
            return DB.ExecuteQuery(str.ToString(), _params);
        }

        /// <summary>
        /// Update Transfer Agent
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string UpdateTransferAgent(CommonParamsDataModel model)
        {
            // Sets the header's TRANSFER_TO_AGENT to model.AgentId. The row is matched by ORG_ID,
            // TERMINATION_ID and an AGENT_ID taken from model.BatchNo.
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                OracleParameter[] _params = new OracleParameter[]
           {
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("AGENT_ID", model.BatchNo),
                    new OracleParameter("TERMINATION_ID", model.TerminationId),
           };
                StringBuilder query = new StringBuilder("UPDATE AM_AGENT_TERMINATION_T SET TRANSFER_TO_AGENT= :TRANSFER_TO_AGENT ");
                query.Append(DB.GetWhereFromParam(_params));
                // setParams goes first in the combined array so the parameter order lines up with
                // the text, where the SET placeholder precedes the WHERE placeholders.
                OracleParameter[] setParams = new OracleParameter[] { new OracleParameter("TRANSFER_TO_AGENT", model.AgentId) };
                DB.ExecuteDML(query.ToString(), setParams.Concat(_params).ToArray(), command);

            };
            transactionHandler.ExecuteTransaction(body);
            return "Transfer to agent has been updated";

        }

        /// <summary>
        /// Update Agent
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string UpdateAgentRecord(CommonParamsDataModel model)
        {
            // Replaces the agent on an existing header matched by org and termination id. It uses
            // the same SET-before-WHERE parameter order as UpdateTransferAgent.
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                OracleParameter[] _params = new OracleParameter[]
           {
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("TERMINATION_ID", model.TerminationId)
           };
                StringBuilder query = new StringBuilder("UPDATE AM_AGENT_TERMINATION_T SET AGENT_ID= :AGENT_ID ");
                query.Append(DB.GetWhereFromParam(_params));
                OracleParameter[] setParams = new OracleParameter[] { new OracleParameter("AGENT_ID", model.AgentId) };
                DB.ExecuteDML(query.ToString(), setParams.Concat(_params).ToArray(), command);

            };
            transactionHandler.ExecuteTransaction(body);
            return "Agent Has Been Updated";

        }

        /// <summary>
        /// Get Termination Inquiry Lookup
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetTerminationInquiryLookup(CommonParamsDataModel model)
        {
            List<OracleParameter> _params = new List<OracleParameter>();
            StringBuilder sbSql = new StringBuilder();
            // POST_FLAG is selected twice. TERMINATION_DATE is formatted with
            // DateFormats.DD_MON_YYYY_DASH, and the reason column returns the description, not the
            // code.
            sbSql = new StringBuilder(@"SELECT AMGT.TERMINATION_ID,AMGT.TERMINATION_TYPE,to_char(TERMINATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS TERMINATION_DATE,ATMR.DESCRIPTION AS TERMINATION_REASON,POST_FLAG,LOCK_FLAG,POST_FLAG,AMGT.AGENT_ID,AGT.AGENT_NAME");
            // The reason lookup matches on CODE only. Both lookups are LEFT JOINs, so a header
            // with an unknown reason or agent still appears with nulls.
            sbSql.Append(@" FROM AM_AGENT_TERMINATION_T AMGT LEFT JOIN AM_TERMINATION_REASON_T ATMR ON AMGT.TERMINATION_REASON=ATMR.CODE LEFT JOIN AM_AGENT_T AGT ON AMGT.ORG_ID=AGT.ORG_ID AND AMGT.AGENT_ID=AGT.AGENT_ID WHERE AMGT.ORG_ID='" + model.OrgId + "' ");
            // Headers without an agent are never listed, and rows come back ordered by
            // TERMINATION_ID.
            sbSql.Append(@" AND AMGT.AGENT_ID IS NOT NULL");
            // The date range is applied only when both ends are given. With either end empty,
            // every termination of the org is returned.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                // Both ends are inclusive because TERMINATION_DATE is truncated to the day. A
                // FromDate equal to ToDate returns every termination made at any time on that day.
                sbSql.Append(" AND trunc(AMGT.TERMINATION_DATE ) >=  TO_DATE(:FROM_DT, '" + DateFormats.DD_MM_YYYY + "') AND trunc(TERMINATION_DATE) <= TO_DATE(:TO_DT, '" + DateFormats.DD_MM_YYYY + "')  ");
                _params.Add(new OracleParameter("FROM_DT", model.FromDate));
                _params.Add(new OracleParameter("TO_DT", model.ToDate));
            }

            sbSql.Append(@" order by AMGT.TERMINATION_ID");
            return DB.ExecuteQuery(sbSql.ToString(), _params.ToArray());
        }

        /// <summary>
        /// Update Termination Flag
        /// </summary>
        /// <param name="model"></param>
        public bool UpdateTerminationFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            // Maps the flag being set to its audit columns: LOCK_FLAG to LOCKED_BY/LOCKED_DATE,
            // and POST_FLAG to POSTED_BY/POSTED_DATE. These two are the only values that give
            // names to the audit parameters built below.
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordBy = "LOCKED_BY";
                    RecordDate = "LOCKED_DATE";
                    break;

                case "POST_FLAG":
                    RecordBy = "POSTED_BY";
                    RecordDate = "POSTED_DATE";
                    break;
            }


            bool result = false;
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                // Checks run before the flag is written. Locking with value 'N' skips
                // ValidateTransfer, while every other lock value and every post call runs it. A
                // pending document makes it throw, so the header update at the end is never
                // reached.
                if (model.RecordType == "LOCK_FLAG" && model.DocType == "N")
                {


                }
                else
                {

                    ValidateTransfer(model, command);
                }
                // A post with a value other than 'N' stamps the queued channel models and then
                // moves documents and subordinates. UpdateChannelModel overwrites the model's
                // partner, channel, model and agent fields from its rows. OrgId and TerminationId
                // keep their values because those rows were selected by them, so
                // TransferringPortfolio still reads this termination.
                if (model.RecordType == "POST_FLAG" && model.DocType != "N")
                {
                    UpdateChannelModel(model, command);
                    TransferringPortfolio(model, command);
                }



                List<OracleParameter> updateParams = new List<OracleParameter>();
                // The flag column name is model.RecordType and its value is model.DocType. For
                // example, RecordType 'POST_FLAG' with DocType 'Y' writes POST_FLAG='Y', POSTED_BY
                // as the current user and POSTED_DATE as now.
                updateParams.Add(new OracleParameter(model.RecordType, model.DocType));
                updateParams.Add(new OracleParameter(RecordBy, UserGlobals.GetUserName()));
                updateParams.Add(new OracleParameter(RecordDate, DateTime.Now));

                List<OracleParameter> whereParams = new List<OracleParameter>();
                whereParams.Add(new OracleParameter("ORG_ID", model.OrgId));
                whereParams.Add(new OracleParameter("TERMINATION_ID", model.TerminationId));
                DB.UpdateRecord("AM_AGENT_TERMINATION_T", updateParams.ToArray(), whereParams.ToArray(), command);

            };
            transactionHandler.ExecuteTransaction(body);
            // true is set only after ExecuteTransaction returns; no path in this method returns
            // false.
            result = true;
            return result;
        }

        /// <summary>
        /// Edits the reason, type and date of an existing header in one transaction.
        /// TERMINATED_DATE arrives as text and is converted with ToDateTime and the mask dd/MM/yyyy
        /// before binding.
        /// </summary>
        public string UpdateTerminationRecord(AgentTerminationModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                List<OracleParameter> updateParams = new List<OracleParameter>();
                updateParams.Add(new OracleParameter("TERMINATION_REASON", model.TERMINATION_REASON));
                updateParams.Add(new OracleParameter("TERMINATION_TYPE", model.TERMINATION_TYPE));
                updateParams.Add(new OracleParameter("TERMINATION_DATE", model.TERMINATED_DATE.ToDateTime("dd/MM/yyyy")));
                List<OracleParameter> whereParams = new List<OracleParameter>();
                whereParams.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                // The model's TERMINATED_ID property supplies the header's TERMINATION_ID column.
                whereParams.Add(new OracleParameter("TERMINATION_ID", model.TERMINATED_ID));
                DB.UpdateRecord("AM_AGENT_TERMINATION_T", updateParams.ToArray(), whereParams.ToArray(), command);
            };
            transactionHandler.ExecuteTransaction(body);
            return "Record Has Been Updated";
        }


        /// <summary>
        /// Update Terminated Channel Model of Agent
        /// </summary>
        /// <param name="model"></param>
        public bool UpdateChannelModel(CommonParamsDataModel model, OracleCommand command)
        {
            // Reads the channel models queued under this termination on the caller's command and
            // stamps each matching assignment row. When there are no rows, nothing is updated and
            // true is still returned.
            DataTable dt = GetTerminatedChannelModelByAgent(model, command);
            if (dt.Rows.Count > 0 && dt != null)
            {
                foreach (DataRow item in dt.Rows)
                {
                    // The caller's model is overwritten row by row, so after the loop it holds the
                    // last row's partner, channel, model and agent.
                    model.OrgId = Convert.ToInt32(item["ORG_ID"].ToString());
                    model.PartnerId = Convert.ToInt32(item["PARTNER_ID"].ToString());
                    model.ChannelId = Convert.ToInt32(item["CHANNEL_ID"].ToString());
                    model.ModelId = Convert.ToInt32(item["MODEL_ID"].ToString());
                    model.AgentId = item["AGENT_ID"].ToString();
                    model.TerminationId = Convert.ToInt32(item["TERMINATED_ID"].ToString());
                    List<OracleParameter> updateParams = new List<OracleParameter>();
                    // Each assignment gets this termination's id, the current time and user, and
                    // its reinstatement fields are cleared to DBNull. A set TERMINATION_ID removes
                    // the assignment from GetAgentTransfer's candidates.
                    updateParams.Add(new OracleParameter("TERMINATION_ID", model.TerminationId));
                    updateParams.Add(new OracleParameter("TERMINATION_DATE", DateTime.Now));
                    updateParams.Add(new OracleParameter("TERMINATION_BY", UserGlobals.GetUserName()));
                    updateParams.Add(new OracleParameter("REINSTATE_ID", DBNull.Value));
                    updateParams.Add(new OracleParameter("REINSTATE_DATE", DBNull.Value));
                    updateParams.Add(new OracleParameter("REINSTATE_BY", DBNull.Value));


                    // The row is matched by the full assignment key; TERMINATION_ID is in the SET
                    // list, not in the key.
                    List<OracleParameter> whereParams = new List<OracleParameter>();
                    whereParams.Add(new OracleParameter("ORG_ID", model.OrgId));
                    whereParams.Add(new OracleParameter("AGENT_ID", model.AgentId));
                    whereParams.Add(new OracleParameter("MODEL_ID", model.ModelId));
                    whereParams.Add(new OracleParameter("CHANNEL_ID", model.ChannelId));
                    whereParams.Add(new OracleParameter("PARTNER_ID", model.PartnerId));
                    DB.UpdateRecord("AM_AGENT_CHANNEL_MODEL_T", updateParams.ToArray(), whereParams.ToArray(), command);
                }

            }

            return true;


        }


        /// <summary>
        /// Post Pending Document
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool PostPendingDocument(CommonParamsDataModel model)
        {
            // Both inserts share the transaction's command and carry the same org, termination,
            // document type, reference and branch; only the agent column differs.
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                //Saving To Table AM_TERMINATION_DOC_DETAIL_T 
                List<OracleParameter> insertParams = new List<OracleParameter>();
                insertParams.Add(new OracleParameter("ORG_ID", model.OrgId));
                insertParams.Add(new OracleParameter("TERMINATION_ID", model.TerminationId));
                insertParams.Add(new OracleParameter("DOC_TYPE", model.DocType));
                insertParams.Add(new OracleParameter("DOC_REF_NO", model.MasterRefNo));
                // The detail row's receiving agent is what TransferringPortfolio later writes to
                // the document header. Its presence also removes the document from
                // GetTerminatedModelChannelDocument and ValidateTransfer.
                insertParams.Add(new OracleParameter("TRANSFER_TO_AGENT", model.AgentId));
                insertParams.Add(new OracleParameter("PARTNER_BRANCH_ID", model.PartnerBranchId));
                insertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                insertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("AM_TERMINATION_DOC_DETAIL_T", insertParams.ToArray(), command);

                //Saving To Table AM_TERMINATION_DOC_HISTORY_T 
                insertParams = new List<OracleParameter>();
                insertParams.Add(new OracleParameter("ORG_ID", model.OrgId));
                insertParams.Add(new OracleParameter("TERMINATION_ID", model.TerminationId));
                insertParams.Add(new OracleParameter("DOC_TYPE", model.DocType));
                insertParams.Add(new OracleParameter("DOC_REF_NO", model.MasterRefNo));
                // The history row records where the document came from, using the caller's
                // model.PrevAgentId instead of reading it from the header.
                insertParams.Add(new OracleParameter("TRANSFER_FROM_AGENT", model.PrevAgentId));
                insertParams.Add(new OracleParameter("PARTNER_BRANCH_ID", model.PartnerBranchId));
                insertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                insertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                DB.InsertRecord("AM_TERMINATION_DOC_HISTORY_T", insertParams.ToArray(), command);
            };
            transactionHandler.ExecuteTransaction(body);
            return true;
        }

        /// <summary>
        /// Get Transfered Proposal/Documents
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetTransferredProposal(CommonParamsDataModel model)
        {
            // Lists documents already assigned under a termination, with the receiving agent's
            // name. 'Q' and 'P' become labels, and any other type gives null.
            StringBuilder sql = new StringBuilder(@"SELECT CASE WHEN ATDDT.DOC_TYPE='Q' THEN 'PROPOSAL/QOUTATION' WHEN ATDDT.DOC_TYPE='P' THEN 'POLICY' END AS DOCUMENT_TYPE,");
            sql.Append(" ATDDT.DOC_REF_NO,ATDDT.CREATED_BY,AGT.AGENT_NAME AS TRANSFER_TO,to_char(ATDDT.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS CREATION_DATE");
            // Rows are selected by TERMINATION_ID alone; ORG_ID is used only for the agent-name
            // lookup.
            sql.Append(" FROM AM_TERMINATION_DOC_DETAIL_T ATDDT LEFT JOIN AM_AGENT_T AGT ON ATDDT.TRANSFER_TO_AGENT=AGT.AGENT_ID AND ATDDT.ORG_ID=AGT.ORG_ID WHERE TERMINATION_ID=" + model.TerminationId + "");

            return DB.ExecuteQuery(sql.ToString());
        }

        /// <summary>
        /// Get GL Transfered Proposal/Documents
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetTransferredGLProposal(CommonParamsDataModel model)
        {
            // Same listing for GL transfers, reading the MASTER_REF_NO and DOCUMENT_TYPE columns
            // that InsertInTerminationDocDetailGL writes.
            StringBuilder sql = new StringBuilder(@"SELECT CASE WHEN ATDDT.DOCUMENT_TYPE='Q' THEN 'PROPOSAL/QOUTATION' WHEN ATDDT.DOCUMENT_TYPE='P' THEN 'POLICY' END AS DOCUMENT_TYPE,");
            sql.Append(" ATDDT.MASTER_REF_NO,ATDDT.CREATED_BY,AGT.AGENT_NAME AS TRANSFER_TO,to_char(ATDDT.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS CREATION_DATE");
            sql.Append(" FROM AM_TERMINATION_DOC_DETAIL_GL_T ATDDT LEFT JOIN AM_AGENT_T AGT ON ATDDT.TRANSFER_TO_AGENT=AGT.AGENT_ID AND ATDDT.ORG_ID=AGT.ORG_ID WHERE TERMINATION_ID=" + model.TerminationId + "");

            return DB.ExecuteQuery(sql.ToString());
        }

        /// <summary>
        /// Get Transfer Agents
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetAgentTransfer(CommonParamsDataModel model)
        {
            // Candidate receivers are agents holding the same org, partner, channel and model with
            // no TERMINATION_ID. There is no DISTINCT, so an agent appears once per matching
            // assignment. The agent being terminated stays in the list until UpdateChannelModel
            // stamps its assignment.
            StringBuilder sql = new StringBuilder(@"SELECT AGT.AGENT_ID,AGT.AGENT_NAME FROM AM_AGENT_CHANNEL_MODEL_T ACMT LEFT JOIN AM_AGENT_T AGT ON ACMT.AGENT_ID=AGT.AGENT_ID  AND");
            sql.Append(" ACMT.ORG_ID=AGT.ORG_ID WHERE ACMT.ORG_ID=" + model.OrgId + " AND ACMT.PARTNER_ID=" + model.PartnerId + " AND ACMT.CHANNEL_ID=" + model.ChannelId + " AND ACMT.MODEL_ID=" + model.ModelId + " AND ACMT.TERMINATION_ID IS NULL");
            return DB.ExecuteQuery(sql.ToString());
        }

        /// <summary>
        /// Get Transfer to Agent Partner Branches
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetTransferToAgentPartnerBranch(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("AGENT_ID", model.AgentId)
            };
            // Partner branches available to the receiving agent for the given partner, used as
            // PARTNER_BRANCH_ID when a document is transferred.
            StringBuilder sql = new StringBuilder(@"SELECT AAPT.ORG_ID,AAPT.AGENT_ID,AAPT.PARTNER_ID,APBT.PARTNER_BRANCH_ID,APBT.PARTNER_BRANCH_NAME FROM AM_AGENT_PARTNER_T AAPT");
            sql.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON AAPT.ORG_ID=APBT.ORG_ID AND AAPT.PARTNER_ID=APBT.PARTNER_ID");
            // The result has one row per branch. Because of the LEFT JOIN, a partner link with no
            // branches gives a single row with a null branch.
            sql.Append(" WHERE AAPT.ORG_ID=" + model.OrgId + " AND AAPT.AGENT_ID= :AGENT_ID AND AAPT.PARTNER_ID=" + model.PartnerId + "");
            return DB.ExecuteQuery(sql.ToString(), _params);
        }
        /// <summary>
        /// Transferring Porfolio
        /// </summary>
        /// <param name="paramsDataModel"></param>
        /// <returns></returns>
        public bool TransferringPortfolio(CommonParamsDataModel paramsDataModel, OracleCommand command)
        {

            // One ProposalEntryService instance is shared by every UpdateAgentHierarchy call in
            // the loop below.
            ProposalEntryService serviceProposal = new ProposalEntryService();

            StringBuilder query = new StringBuilder(@"SELECT ORG_ID,TERMINATION_ID,DOC_TYPE,DOC_REF_NO,CREATED_BY,TRANSFER_TO_AGENT,");
            // Reads every transfer saved by PostPendingDocument for this termination on the
            // caller's command, so rows written earlier in the same transaction are seen.
            query.Append(" CREATION_DATE,PARTNER_BRANCH_ID FROM AM_TERMINATION_DOC_DETAIL_T WHERE ORG_ID=" + paramsDataModel.OrgId + " AND TERMINATION_ID=" + paramsDataModel.TerminationId + "");
            // Get Data from AM_TERMINATION_DOC_DETAIL_T
            var termDocument = DB.ExecuteQuery(query.ToString(), command);
            if (termDocument != null && termDocument.Rows.Count > 0)
            {
                foreach (DataRow dr in termDocument.Rows)
                {
                    string agent_id = dr["TRANSFER_TO_AGENT"].ToString();
                    string org_id = dr["ORG_ID"].ToString();
                    string doc_ref_no = dr["DOC_REF_NO"].ToString();
                    string doc_type = dr["DOC_TYPE"].ToString();
                    string partner_branch_id = dr["PARTNER_BRANCH_ID"].ToString();
                    List<OracleParameter> updateParams = new List<OracleParameter>();
                    // The document header gets the receiving agent and partner branch. It is
                    // matched by org, MASTER_REF_NO (stored as DOC_REF_NO in the detail table) and
                    // document type.
                    updateParams.Add(new OracleParameter("AGENT_ID", agent_id));
                    updateParams.Add(new OracleParameter("PARTNER_BRANCH_ID", partner_branch_id));

                    List<OracleParameter> whereParams = new List<OracleParameter>();
                    whereParams.Add(new OracleParameter("ORG_ID", org_id));
                    whereParams.Add(new OracleParameter("MASTER_REF_NO", doc_ref_no));
                    whereParams.Add(new OracleParameter("DOCUMENT_TYPE", doc_type));
                    DB.UpdateRecord("IL_DOC_HEADER_T", updateParams.ToArray(), whereParams.ToArray(), command);

                    // Only policies ('P') have their agent hierarchy rebuilt; proposals just get
                    // the new agent and branch.
                    if (doc_type == "P")
                        UpdateAgentHierarchy(org_id, doc_ref_no, doc_type, serviceProposal, command);
                }
            }
            // Then, for each queued channel model, the terminated agent's subordinates are moved.
            // paramsDataModel is overwritten with each row's partner, channel, model and agent
            // before AgentLevelChange reads it.
            foreach (DataRow row in GetTerminatedChannelModelByAgent(paramsDataModel, command).Rows)
            {
                paramsDataModel.PartnerId = Convert.ToInt32(row["PARTNER_ID"].ToString());
                paramsDataModel.ChannelId = Convert.ToInt32(row["CHANNEL_ID"].ToString());
                paramsDataModel.ModelId = Convert.ToInt32(row["MODEL_ID"].ToString());
                paramsDataModel.AgentId = row["AGENT_ID"].ToString();
                AgentLevelChange(paramsDataModel, command);
            }

            return true;

        }

        /// <summary>
        /// UpDate GL Transfer Agent
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string UpdateGLTransferAgent(AgentTerminationDocDetailGLModel[] model)
        {
            // Inserts one GL detail row per element on a single command. An empty array inserts
            // nothing and still returns the message, and a null array throws as soon as foreach
            // starts.
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                foreach (var result in model)
                {
                    InsertInTerminationDocDetailGL(result, command);
                }
            };
            transactionHandler.ExecuteTransaction(body);
            return "Record Has Been Transfered";

        }

        /// <summary>
        /// Static, so it touches no instance state and can be called with any open command.
        /// Parameters follow the placeholder order in the VALUES list.
        /// </summary>
        public static void InsertInTerminationDocDetailGL(AgentTerminationDocDetailGLModel model, OracleCommand command)
        {
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                new OracleParameter("PRODUCT_CODE", model.PRODUCT_CODE),
                new OracleParameter("SUB_PRODUCT_CODE", model.SUB_PRODUCT_CODE),
                new OracleParameter("TAKAFUL_TYPE", model.TAKAFUL_TYPE),
                new OracleParameter("DOCUMENT_TYPE", model.DOCUMENT_TYPE),
                new OracleParameter("DOCUMENT_NO", model.DOCUMENT_NO),
                new OracleParameter("RECORD_TYPE", model.RECORD_TYPE),
                new OracleParameter("DOCUMENT_YEAR", model.DOCUMENT_YEAR),
                new OracleParameter("ISSUE_COUNT", model.ISSUE_COUNT),
                new OracleParameter("ENDORSEMENT_NO", model.ENDORSEMENT_NO),
                new OracleParameter("APPLICATION_ID", model.APPLICATION_ID),
                new OracleParameter("GDH_DOC_REFERENCE_NO", model.GDH_DOC_REFERENCE_NO),
                new OracleParameter("MASTER_REF_NO", model.MASTER_REF_NO),
                new OracleParameter("TERMINATION_ID", model.TERMINATION_ID),
                new OracleParameter("TRANSFER_TO_AGENT", model.TRANSFER_TO_AGENT),
                new OracleParameter("PARTNER_BRANCH_ID", model.PARTNER_BRANCH_ID),
                new OracleParameter("CREATED_BY", UserGlobals.GetUserName())
            };
            StringBuilder sbSql = new StringBuilder(@"INSERT INTO AM_TERMINATION_DOC_DETAIL_GL_T (ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,GDH_DOC_REFERENCE_NO,MASTER_REF_NO,TERMINATION_ID,TRANSFER_TO_AGENT,PARTNER_BRANCH_ID,CREATED_BY,CREATION_DATE) VALUES");
            // CREATION_DATE is not bound; the SQL text from DBSyntax.GetSysdateSyntax() is placed
            // directly in the VALUES list.
            sbSql.Append(@" (:ORG_ID,:BRANCH_ID,:PRODUCT_CODE,:SUB_PRODUCT_CODE,:TAKAFUL_TYPE,:DOCUMENT_TYPE,:DOCUMENT_NO,:RECORD_TYPE,:DOCUMENT_YEAR,:ISSUE_COUNT,:ENDORSEMENT_NO,:APPLICATION_ID,:GDH_DOC_REFERENCE_NO,:MASTER_REF_NO,:TERMINATION_ID,:TRANSFER_TO_AGENT,:PARTNER_BRANCH_ID,:CREATED_BY," + DBSyntax.GetSysdateSyntax() + ")");
            DB.ExecuteDML(sbSql.ToString(), _params, command);
        }


        /// <summary>
        /// Validate whether user trying to terminate agent, has some other documents remaining to transfer
        /// </summary>
        /// <param name="paramsDataModel"></param>
        public void ValidateTransfer(CommonParamsDataModel paramsDataModel, OracleCommand command)
        {

            // Uses the same document filter as GetTerminatedModelChannelDocument. It covers every
            // agent, partner, model and channel tuple queued for this termination instead of one
            // tuple passed by the caller.
            StringBuilder query = new StringBuilder(@"SELECT MASTER_REF_NO,GSPST.DESCRIPTION, CASE WHEN DCT.DOCUMENT_TYPE = 'Q' THEN 'QUOTATION/PROPOSAL' WHEN DCT.DOCUMENT_TYPE = 'P' THEN 'POLICY' END AS DOC_TYPE,DCT.DOCUMENT_TYPE,DCT.RECORD_TYPE,DCT.ISSUE_COUNT,AAPBT.PARTNER_BRANCH_NAME,DCT.CLIENT_CODE,IDCT.CLIENT_DESC,TO_CHAR(TO_DATE(ISSUE_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS ISSUE_DATE,TO_CHAR(TO_DATE(COMM_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS COMM_DATE,SUM_COVERED,GROSS_CONTRIBUTION,PAYMENT_MODE,DCT.CREATED_BY,DCT.CHANNEL_ID,DCT.MODEL_ID,DCT.PARTNER_ID,BASIC_CONTRIBUTION FROM IL_DOC_HEADER_T DCT");
            query.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T AAPBT ON DCT.ORG_ID=AAPBT.ORG_ID AND DCT.PARTNER_ID=AAPBT.PARTNER_ID AND DCT.PARTNER_BRANCH_ID=AAPBT.PARTNER_BRANCH_ID");
            query.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T GSPST ON DCT.ORG_ID=GSPST.ORG_ID AND  DCT.MAIN_PRODUCT_CODE=GSPST.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE=GSPST.SUB_PRODUCT_CODE");
            query.Append(" LEFT JOIN IL_DOC_CLIENT_T IDCT ON  DCT.ORG_ID=IDCT.ORG_ID AND DCT.BRANCH_ID=IDCT.BRANCH_ID AND DCT.MAIN_PRODUCT_CODE=IDCT.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE=IDCT.SUB_PRODUCT_CODE");
            query.Append(" AND DCT.TAKAFUL_TYPE=IDCT.TAKAFUL_TYPE  AND  DCT.DOCUMENT_TYPE=IDCT.DOCUMENT_TYPE AND DCT.DOCUMENT_NO=IDCT.DOCUMENT_NO AND DCT.RECORD_TYPE=IDCT.RECORD_TYPE AND DCT.DOCUMENT_YEAR=IDCT.DOCUMENT_YEAR");
            query.Append(" AND DCT.ISSUE_COUNT=IDCT.ISSUE_COUNT AND DCT.ENDORSEMENT_NO=IDCT.ENDORSEMENT_NO AND DCT.APPLICATION_ID=IDCT.APPLICATION_ID AND DCT.CLIENT_CODE=IDCT.CLIENT_CODE");
            query.Append(" WHERE DCT.RECORD_TYPE = 'O' AND DCT.UNDWT_STATUS NOT IN (4,5,10,7,6)");
            query.Append(" AND DCT.ENDORSEMENT_NO=0 AND NVL(DCT.POLICY_POSTED,'N')<>'Y' AND NVL (DCT.REVISED_TAG, 'N') <> 'Y' AND  NVL (DCT.POSTING_TAG, 'N') ='Y' ");
            // Documents already assigned for this termination in AM_TERMINATION_DOC_DETAIL_T are
            // left out, so only untransferred ones remain.
            query.Append(" AND (DCT.ORG_ID, DCT.MASTER_REF_NO,DCT.DOCUMENT_TYPE) NOT IN (SELECT ATDCT.ORG_ID,ATDCT.DOC_REF_NO AS MASTER_REF_NO, ATDCT.DOC_TYPE");
            query.Append(" FROM AM_TERMINATION_DOC_DETAIL_T ATDCT WHERE ATDCT.TERMINATION_ID=" + paramsDataModel.TerminationId + " AND ATDCT.ORG_ID=" + paramsDataModel.OrgId + ")");
            // The tuple IN list ties each document to a channel model queued under this
            // termination in AM_TERMINATION_CHANNEL_MODEL_T.
            query.Append(" AND (DCT.AGENT_ID, DCT.PARTNER_ID, DCT.MODEL_ID, DCT.CHANNEL_ID)  IN (SELECT ATCMT.AGENT_ID,ATCMT.PARTNER_ID,ATCMT.MODEL_ID,ATCMT.CHANNEL_ID ");
            query.Append(" FROM AM_TERMINATION_CHANNEL_MODEL_T ATCMT WHERE ATCMT.TERMINATED_ID=" + paramsDataModel.TerminationId + " AND ATCMT.ORG_ID=" + paramsDataModel.OrgId + ")");
            var results = DB.ExecuteQuery(query.ToString(), command);
            // Any remaining row throws CustomException. For example, three qualifying documents
            // with two transfers saved leaves one row, and the call throws; UpdateTerminationFlag
            // lets this escape before its flag update.
            if (results != null && results.Rows.Count > 0)
            {
                throw new CustomException("Please Tranfer all Documents to new Agent before Terminating this Agent.");
            }
        }
        /// <summary>
        /// Checking the whether terminated agent has some pending transfer
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool CheckPendingTransfer(CommonParamsDataModel model)
        {
            // Returns true when any submitted policy or proposal of a queued channel model still
            // has no transfer row. It runs without a command, outside any transaction.
            StringBuilder query = new StringBuilder("SELECT ORG_ID,PARTNER_ID,CHANNEL_ID,MODEL_ID FROM AM_TERMINATION_CHANNEL_MODEL_T WHERE ORG_ID=" + model.OrgId + " AND TERMINATED_ID=" + model.TerminationId + "");
            var dt = DB.ExecuteQuery(query.ToString());
            int count = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // For each queued channel model, this reads the terminated agent's documents,
                    // joined on AGENT_ID, ORG_ID and TERMINATED_ID, that have that row's partner,
                    // model and channel.
                    StringBuilder sql = new StringBuilder("SELECT IDH.DOC_REFERENCE_NO FROM IL_DOC_HEADER_T IDH INNER JOIN AM_TERMINATION_CHANNEL_MODEL_T ATC ON IDH.AGENT_ID=ATC.AGENT_ID AND IDH.ORG_ID=ATC.ORG_ID AND ATC.TERMINATED_ID=" + model.TerminationId);
                    sql.Append(" AND IDH.PARTNER_ID=" + dr["PARTNER_ID"] + " AND IDH.MODEL_ID=" + dr["MODEL_ID"] + " AND IDH.CHANNEL_ID=" + dr["CHANNEL_ID"] + " WHERE IDH.RECORD_TYPE='O' AND");
                    // Unlike ValidateTransfer, this tests SUBMIT_TAG='Y' and limits document types
                    // to 'P' and 'Q'. It does not check POSTING_TAG, POLICY_POSTED, REVISED_TAG or
                    // ENDORSEMENT_NO.
                    sql.Append(" IDH.DOCUMENT_TYPE IN ('P','Q') AND IDH.SUBMIT_TAG='Y' AND IDH.UNDWT_STATUS NOT IN (4,5,10,7,6) AND IDH.ORG_ID=" + model.OrgId + " AND (IDH.ORG_ID,IDH.MASTER_REF_NO,IDH.DOCUMENT_TYPE) NOT IN (SELECT ORG_ID,MASTER_REF_NO");
                    sql.Append(" ,DOC_TYPE FROM AM_TERMINATION_DOC_DETAIL_T WHERE TERMINATION_ID=" + model.TerminationId + " AND ORG_ID=" + model.OrgId + ")");
                    var dtr = DB.ExecuteQuery(sql.ToString());
                    // Counts add up across channel models. For example, 0 + 2 + 0 gives 2, and the
                    // method returns true.
                    count += dtr.Rows.Count;

                }
            }
            if (count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Check Flag
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            // RecordType is placed in the SELECT list as a column name, so it must look like an
            // identifier: letters, digits and underscores, not starting with a digit. 'POST_FLAG'
            // passes, while 'POST FLAG' or '1FLAG' throws CustomException.
            if (string.IsNullOrEmpty(model.RecordType) || !Regex.IsMatch(model.RecordType, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new CustomException("Invalid flag column.");
            }
            StringBuilder query = new StringBuilder("Select " + model.RecordType + " FROM AM_AGENT_TERMINATION_T WHERE ORG_ID=" + model.OrgId + " AND TERMINATION_ID=" + model.TerminationId + "");
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Get Termination Details
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetTerminationRecord(CommonParamsDataModel model)
        {
            // Unlike GetTerminationInquiryLookup, this returns the raw TERMINATION_DATE and the
            // TERMINATION_REASON code, not a formatted date and description.
            StringBuilder query = new StringBuilder("Select TERMINATION_ID,TERMINATION_TYPE,TERMINATION_REASON,TERMINATION_DATE FROM AM_AGENT_TERMINATION_T WHERE ORG_ID=" + model.OrgId + " AND TERMINATION_ID=" + model.TerminationId + "");
            return DB.ExecuteQuery(query.ToString());
        }

        #region  UpdateHierarchy

        /// <summary>
        /// Update Agent Hierarchy of Posted Document
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="MasterRefNo"></param>
        /// <param name="DocType"></param>
        public void UpdateAgentHierarchy(String OrgId, String MasterRefNo, String DocType, ProposalEntryService ServiceProposal, OracleCommand command)
        {
            // Bound by name in placeholder order: org, master reference and document type.
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",OrgId),
                new OracleParameter("MASTER_REF_NO",MasterRefNo),
                new OracleParameter("DOCUMENT_TYPE",DocType)
            };
            StringBuilder query = new StringBuilder(@"select ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE ");
            query.Append(" ,DOCUMENT_YEAR,ISSUE_COUNT,APPLICATION_ID,ENDORSEMENT_NO,DOC_REFERENCE_NO ");
            // Only posted headers that are not cancelled and not rejected are read. A null
            // POSTING_TAG counts as not posted, while null CANCEL_TAG and REJECTED_TAG count as
            // clear.
            query.Append(" from IL_DOC_HEADER_T where ORG_ID=:ORG_ID and MASTER_REF_NO = :MASTER_REF_NO and DOCUMENT_TYPE= :DOCUMENT_TYPE AND " + DBSyntax.NVL + "(POSTING_TAG,'N') ='Y' and " + DBSyntax.NVL + "(CANCEL_TAG,'N')='N' and " + DBSyntax.NVL + "(REJECTED_TAG,'N')='N' ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), _params, command);
            foreach (DataRow dr in dt.Rows)
            {
                // Key columns are copied into a header model. Convert.ToInt32 throws
                // FormatException if the org, branch, product or application value is not integer
                // text.
                DocumentHeaderModelILAS model = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(dr["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(dr["BRANCH_ID"].ToString()),
                    MainProductCode = Convert.ToInt32(dr["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(dr["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = dr["TAKAFUL_TYPE"].ToString(),
                    DocType = dr["DOCUMENT_TYPE"].ToString(),
                    DocNo = dr["DOCUMENT_NO"].ToString(),
                    RecordType = dr["RECORD_TYPE"].ToString(),
                    Year = dr["DOCUMENT_YEAR"].ToString(),
                    IssueCount = dr["ISSUE_COUNT"].ToString(),
                    ApplicationId = dr["APPLICATION_ID"].ToString(),
                    AppId = Convert.ToInt32(dr["APPLICATION_ID"].ToString()),
                    EndorsementNo = dr["ENDORSEMENT_NO"].ToString()
                };
                // The model is replaced by the object DocHeaderUtilityILAS.GetDocObj loads for its
                // ReferenceKey on the same command, and that loaded object is what UpdateHierarchy
                // receives.
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType,command,false,true, false, false, null);
                ServiceProposal.UpdateHierarchy(model,command); 
            }


        }

        #endregion

        /// <summary>
        /// Moves the terminated agent's direct subordinates in one partner, channel and model to
        /// that agent's own supervisor, logging each change. It then rebuilds hierarchies for
        /// qualifying documents; every step runs on the caller's command.
        /// </summary>
        public void AgentLevelChange(CommonParamsDataModel model, OracleCommand command)
        {
            ProposalEntryService serviceProposal = new ProposalEntryService();

            StringBuilder str = new StringBuilder(@"SELECT AAGDT.SUPERVISOR_ID,ADT.DESIGNATION_LEVEL FROM AM_AGENT_DESIGNATION_T AAGDT INNER JOIN AM_DESIGNATION_T ADT");
            str.Append(" ON AAGDT.ORG_ID=ADT.ORG_ID AND AAGDT.DESIGNATION_ID=ADT.DESIGNATION_ID");
            str.Append(" WHERE AAGDT.ORG_ID=" + model.OrgId.ToString() + " AND AAGDT.PARTNER_ID=" + model.PartnerId.ToString() + " AND AAGDT.CHANNEL_ID=" + model.ChannelId.ToString() + " AND AAGDT.MODEL_ID=" + model.ModelId.ToString());
            str.Append(" AND AAGDT.AGENT_ID= :AGENT_ID");

            // Only the first returned row is used. Column 0 is SUPERVISOR_ID and column 1 is
            // DESIGNATION_LEVEL, read by position, so the SELECT order must stay as is.
            var OldDataSet = DB.ExecuteQuery(str.ToString(), new OracleParameter[] { new OracleParameter("AGENT_ID", model.AgentId) }, command);
            if (OldDataSet != null && OldDataSet.Rows.Count > 0)
            {
                String desigLevel = OldDataSet.Rows[0][1].ToString();
                string OldSupervisorId = OldDataSet.Rows[0][0].ToString();
                // Nothing happens when the agent has no designation row for this tuple or its
                // level is '1' or '0'. Any other level runs the reassignment and the document
                // rebuild below.
                if (desigLevel != "1" && desigLevel != "0")
                {
                    StringBuilder strsql = new StringBuilder("SELECT SUPERVISOR_ID FROM AM_AGENT_DESIGNATION_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PARTNER_ID=" + model.PartnerId.ToString());
                    strsql.Append(" AND CHANNEL_ID=" + model.ChannelId.ToString() + " AND MODEL_ID=" + model.ModelId.ToString() + " AND AGENT_ID= :AGENT_ID");

                    // NewDataRow re-reads the agent's designation rows. Its first SUPERVISOR_ID,
                    // the terminated agent's own supervisor, becomes the new supervisor of each
                    // subordinate.
                    var NewDataRow = DB.ExecuteQuery(strsql.ToString(), new OracleParameter[] { new OracleParameter("AGENT_ID", model.AgentId) }, command);

                    StringBuilder strQuery = new StringBuilder("SELECT AGENT_ID,SUPERVISOR_ID FROM AM_AGENT_DESIGNATION_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PARTNER_ID=" + model.PartnerId.ToString());
                    strQuery.Append(" AND CHANNEL_ID=" + model.ChannelId.ToString() + " AND MODEL_ID=" + model.ModelId.ToString() + " AND SUPERVISOR_ID= :AGENT_ID");
                    // These are designation rows in the same tuple whose SUPERVISOR_ID is the
                    // terminated agent, i.e. its direct subordinates.
                    var Agent = DB.ExecuteQuery(strQuery.ToString(), new OracleParameter[] { new OracleParameter("AGENT_ID", model.AgentId) }, command);
                    StringBuilder query;
                    if (Agent != null)
                    {
                        foreach (DataRow dr in Agent.Rows)
                        {
                            var selAgent = dr["AGENT_ID"].ToString();
                            // For example, if agent 20 reports to 10, and agents 31 and 32 report
                            // to 20, each pass logs previous 20 and new 10, then points 31 or 32
                            // at 10.
                            var selNewSupervisor = NewDataRow.Rows[0][0].ToString();
                            var selOldSupervisor = dr["SUPERVISOR_ID"].ToString();

                            // RECORD_ID is the current maximum plus one, or 1 for an empty table.
                            // It is read on every pass on the same command, so the second insert
                            // sees the first and gets the next number.
                            var RecordDataSet = DB.ExecuteQuery("SELECT NVL(MAX(RECORD_ID),0)+1 FROM AM_HIERARCHY_TERMINATION_T", command);
                            var strQPlan = new StringBuilder(@"INSERT INTO AM_HIERARCHY_TERMINATION_T  (ORG_ID,AGENT_ID,PARTNER_ID,CHANNEL_ID,MODEL_ID,PREVIOUS_SUPERVISOR_ID,NEW_SUPERVISOR_ID,CREATED_BY");
                            strQPlan.Append(",CREATION_DATE,RECORD_ID) VALUES (" + model.OrgId + ",:AGENT_ID," + model.PartnerId + "," + model.ChannelId + "," + model.ModelId + ",:PREVIOUS_SUPERVISOR_ID,:NEW_SUPERVISOR_ID,");
                            strQPlan.Append(":CREATED_BY, " + DBSyntax.GetSysdateSyntax() + "," + RecordDataSet.Rows[0][0].ToString() + ")");
                            DB.ExecuteDML(strQPlan.ToString(), new OracleParameter[]
                            {
                                new OracleParameter("AGENT_ID", selAgent),
                                new OracleParameter("PREVIOUS_SUPERVISOR_ID", selOldSupervisor),
                                new OracleParameter("NEW_SUPERVISOR_ID", selNewSupervisor),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName())
                            }, command);

                            // Matching the old SUPERVISOR_ID as well limits the update to the row
                            // that still points at the terminated agent.
                            var strUpdQuery = new StringBuilder(@"UPDATE AM_AGENT_DESIGNATION_T SET SUPERVISOR_ID= :NEW_SUPERVISOR_ID WHERE");
                            strUpdQuery.Append(" ORG_ID=" + model.OrgId.ToString() + " AND PARTNER_ID=" + model.PartnerId.ToString() + " AND CHANNEL_ID=" + model.ChannelId.ToString() + " AND MODEL_ID=" + model.ModelId.ToString());
                            strUpdQuery.Append(" AND AGENT_ID= :SEL_AGENT_ID AND SUPERVISOR_ID= :OLD_SUPERVISOR_ID");
                            DB.ExecuteDML(strUpdQuery.ToString(), new OracleParameter[]
                            {
                                new OracleParameter("NEW_SUPERVISOR_ID", selNewSupervisor),
                                new OracleParameter("SEL_AGENT_ID", selAgent),
                                new OracleParameter("OLD_SUPERVISOR_ID", selOldSupervisor)
                            }, command);

                            AgentHierarchyLogModel agentModel = new AgentHierarchyLogModel();
                            agentModel.ORG_ID = model.OrgId;
                            agentModel.PARTNER_ID = model.PartnerId;
                            agentModel.CHANNEL_ID = model.ChannelId;
                            agentModel.MODEL_ID = model.ModelId;
                            // Agent and supervisor ids must be integer text here, or
                            // Convert.ToInt32 throws FormatException out of the transaction body.
                            agentModel.AGENT_ID = Convert.ToInt32(selAgent);
                            agentModel.NEW_SUPERVISOR_ID = Convert.ToInt32(selNewSupervisor);
                            agentModel.PREVIOUS_SUPERVISOR_ID = Convert.ToInt32(selOldSupervisor);
                            agentModel.PROCESS_TYPE = "TERMINATION";

                            // The change is logged with PROCESS_TYPE 'TERMINATION' through
                            // AgentSetupService, in addition to the AM_HIERARCHY_TERMINATION_T row
                            // above.
                            AgentService.SaveAgentHierarchy(agentModel);
                        }
                    }
                    // Document keys come from all of IL_DOC_AGENT_T, with no filter on org, agent
                    // or termination. A key is kept if it has a row with AGENCY_TYPE other than
                    // 'P' and no row with 'P', which the MINUS removes. A null AGENCY_TYPE counts
                    // for neither side.
                    query = new StringBuilder(@"SELECT DISTINCT ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,");
                    query.Append(@"RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,APPLICATION_ID,ENDORSEMENT_NO FROM IL_DOC_AGENT_T WHERE AGENCY_TYPE !='P' minus");
                    query.Append(@" SELECT DISTINCT ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,");
                    query.Append(@"RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,APPLICATION_ID,ENDORSEMENT_NO FROM IL_DOC_AGENT_T WHERE AGENCY_TYPE ='P'");
                    var data = DB.ExecuteQuery(query.ToString(), command);
                    if (data != null)
                    {
                        foreach (DataRow dr in data.Rows)
                        {
                            string SelOrgId = dr["ORG_ID"].ToString();
                            string SelBranchId = dr["BRANCH_ID"].ToString();
                            string SelMainProdCode = dr["MAIN_PRODUCT_CODE"].ToString();
                            string SelSubProdCode = dr["SUB_PRODUCT_CODE"].ToString();
                            string SelInsuType = dr["TAKAFUL_TYPE"].ToString();
                            string SelDocType = dr["DOCUMENT_TYPE"].ToString();
                            string SelDocNo = dr["DOCUMENT_NO"].ToString();
                            string SelRecordType = dr["RECORD_TYPE"].ToString();
                            string SelYear = dr["DOCUMENT_YEAR"].ToString();
                            string SelIssueCount = dr["ISSUE_COUNT"].ToString();
                            string SelAppId = dr["APPLICATION_ID"].ToString();
                            string SelEndorsementNo = dr["ENDORSEMENT_NO"].ToString();

                            // Same maximum-plus-one record id, read again for each inserted
                            // document.
                            var RecordDataSet = DB.ExecuteQuery("SELECT NVL(MAX(RECORD_ID),0)+1 FROM AM_OVERRDING_DOC_DETAIL_T", command);
                            var strQPlan = new StringBuilder(@"INSERT INTO AM_OVERRDING_DOC_DETAIL_T (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,");
                            strQPlan.Append("DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,APPLICATION_ID,ENDORSEMENT_NO,CREATED_DATE,CREATED_BY,RECORD_ID) VALUES (:ORG_ID,:BRANCH_ID,");
                            strQPlan.Append(":MAIN_PRODUCT_CODE,:SUB_PRODUCT_CODE,:TAKAFUL_TYPE,:DOCUMENT_TYPE,:DOCUMENT_NO,:RECORD_TYPE,:DOCUMENT_YEAR,");
                            strQPlan.Append(":ISSUE_COUNT,:APPLICATION_ID,:ENDORSEMENT_NO," + DBSyntax.GetSysdateSyntax() + ",:CREATED_BY," + RecordDataSet.Rows[0][0].ToString() + ")");

                            // All key values are bound by name from the selected row, and
                            // CREATED_BY is the current user.
                            DB.ExecuteDML(strQPlan.ToString(), new OracleParameter[]
                            {
                                new OracleParameter("ORG_ID", SelOrgId),
                                new OracleParameter("BRANCH_ID", SelBranchId),
                                new OracleParameter("MAIN_PRODUCT_CODE", SelMainProdCode),
                                new OracleParameter("SUB_PRODUCT_CODE", SelSubProdCode),
                                new OracleParameter("TAKAFUL_TYPE", SelInsuType),
                                new OracleParameter("DOCUMENT_TYPE", SelDocType),
                                new OracleParameter("DOCUMENT_NO", SelDocNo),
                                new OracleParameter("RECORD_TYPE", SelRecordType),
                                new OracleParameter("DOCUMENT_YEAR", SelYear),
                                new OracleParameter("ISSUE_COUNT", SelIssueCount),
                                new OracleParameter("APPLICATION_ID", SelAppId),
                                new OracleParameter("ENDORSEMENT_NO", SelEndorsementNo),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName())
                            }, command);
                            // The header model is built from the same row as in
                            // UpdateAgentHierarchy, with the same integer conversions.
                            DocumentHeaderModelILAS HeaderModelILAS = new DocumentHeaderModelILAS()
                            {
                                OrgId = Convert.ToInt32(dr["ORG_ID"].ToString()),
                                BranchId = Convert.ToInt32(dr["BRANCH_ID"].ToString()),
                                MainProductCode = Convert.ToInt32(dr["MAIN_PRODUCT_CODE"].ToString()),
                                SubProductCode = Convert.ToInt32(dr["SUB_PRODUCT_CODE"].ToString()),
                                InsuType = dr["TAKAFUL_TYPE"].ToString(),
                                DocType = dr["DOCUMENT_TYPE"].ToString(),
                                DocNo = dr["DOCUMENT_NO"].ToString(),
                                RecordType = dr["RECORD_TYPE"].ToString(),
                                Year = dr["DOCUMENT_YEAR"].ToString(),
                                IssueCount = dr["ISSUE_COUNT"].ToString(),
                                ApplicationId = dr["APPLICATION_ID"].ToString(),
                                AppId = Convert.ToInt32(dr["APPLICATION_ID"].ToString()),
                                EndorsementNo = dr["ENDORSEMENT_NO"].ToString()
                            };
                            // The loaded document object, not the hand-built key model, is passed
                            // to UpdateHierarchy on the same command.
                            HeaderModelILAS = DocHeaderUtilityILAS.GetDocObj(HeaderModelILAS.ReferenceKey, HeaderModelILAS.RecordType, HeaderModelILAS.DocType,command,false,true, false, false, null);
                            serviceProposal.UpdateHierarchy(HeaderModelILAS, command);
                        }
                    }

                }
            }

        }


    }
}
