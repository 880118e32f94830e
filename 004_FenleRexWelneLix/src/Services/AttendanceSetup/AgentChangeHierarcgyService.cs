/*
 * Records changes to an agent's supervisor hierarchy. A header row in AM_AGENT_HIERARCHY_CHANGE_T
 * holds the change; child rows in AM_HIERARCHY_CHANNEL_MODEL_T each pair one partner/channel/model
 * assignment with its previous and new supervisor. Lookups return the agent's current assignments,
 * open documents, candidate supervisors and saved change rows. Every write runs inside a
 * TransactionHandler body that receives an OracleCommand. Posting through UpdateHierarchyFlag with
 * DocType other than "N" replays each child row: it rewrites the supervisor in
 * AM_AGENT_DESIGNATION_T, logs through AgentSetupService and updates matching policy headers
 * through ProposalEntryService.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using System.Net.Http;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using FenleRex.WelneLix.Models;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Models;
using System.Web.UI;
using System.Web.Security;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.WelneLix.Services.AgencyManagement;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.AttendanceSetup
{
    public class AgentChangeHierarcgyService
    {
        /// <summary>
        /// Created once per service instance. UpdateSupervisor uses it to write the hierarchy log
        /// entry for each child row it applies.
        /// </summary>
        internal AgentSetupService AgentService = new AgentSetupService();
        /// <summary>
        /// Returns the header row for one change, matched on ChangeId and OrgId. The agent's name
        /// is joined from AM_AGENT_T. Because the join is a LEFT JOIN, a header whose agent is
        /// missing still returns, with a null AGENT_NAME.
        /// </summary>
        public DataTable GetAgentRecord(CommonParamsDataModel model)
        {
            StringBuilder sbSql = new StringBuilder("SELECT AGT.*,AMT.AGENT_NAME FROM AM_AGENT_HIERARCHY_CHANGE_T AGT");
            sbSql.Append(" LEFT JOIN AM_AGENT_T AMT ON AGT.AGENT_ID=AMT.AGENT_ID  AND AGT.ORG_ID=AMT.ORG_ID");
            sbSql.Append(" WHERE AGT.CHANGE_ID = ").Append(model.ChangeId).Append(" AND AGT.ORG_ID = ").Append(model.OrgId);
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString());
        }

        /// <summary>
        /// Lists the agent's active partner/channel/model assignments, meaning rows with a null
        /// TERMINATION_ID. Partner, channel and model names are added through LEFT JOINs. Model
        /// names are matched on channel as well as model, because a MODEL_ID is only resolved
        /// within its channel.
        /// </summary>
        public DataTable GetCurrentModelChannelByAgent( CommonParamsDataModel model)
        {
            StringBuilder sbSql = new StringBuilder("SELECT ");
            sbSql.Append(" AMT.ORG_ID,AMT.AGENT_ID,AMT.PARTNER_ID,AMT.CHANNEL_ID,AMT.MODEL_ID,AMT.CREATED_BY,AMT.CREATION_DATE,AMT.LAST_UPDATED_BY,");
            sbSql.Append(" AMT.LAST_UPDATE_DATE,AMT.TERMINATION_ID,AMT.TERMINATION_DATE,AMT.TERMINATION_BY,AMT.DELETE_FLAG,AGT.AGENT_NAME,APT.PARTNER_NAME,");
            sbSql.Append(" ACT.CHANNEL_NAME,ACMT.MODEL_NAME  ");
            sbSql.Append(" FROM AM_AGENT_CHANNEL_MODEL_T AMT  ");
            sbSql.Append(" LEFT JOIN AM_AGENT_T AGT ON AGT.AGENT_ID = AMT.AGENT_ID AND AGT.ORG_ID = AMT.ORG_ID ");
            sbSql.Append(" LEFT JOIN AM_PARTNER_T APT ON AMT.PARTNER_ID = APT.PARTNER_ID AND AMT.ORG_ID = APT.ORG_ID  ");
            sbSql.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON AMT.CHANNEL_ID = ACT.CHANNEL_ID AND AMT.ORG_ID = ACT.ORG_ID  ");
            sbSql.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AMT.MODEL_ID = ACMT.MODEL_ID AND AMT.ORG_ID = ACMT.ORG_ID AND AMT.CHANNEL_ID = ACMT.CHANNEL_ID ");
            sbSql.Append(" WHERE  ");
            // The agent id is bound as :AGENT_ID, while OrgId is written into the SQL text.
            sbSql.Append(" AMT.AGENT_ID = :AGENT_ID  ");
            sbSql.Append(" AND AMT.ORG_ID = ").Append(model.OrgId).Append("  ");
            sbSql.Append(" AND AMT.TERMINATION_ID IS NULL");
            OracleParameter[] param = new OracleParameter[] {
                new OracleParameter("AGENT_ID", model.AgentId)
            };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString(), param);
        }

        /// <summary>
        /// Changes only CHANGE_REASON and CHANGE_DATE on the header row keyed by ORG_ID and
        /// CHANGE_ID. It returns a fixed message whether or not any row matched.
        /// </summary>
        public string UpdateHierarchyHeader(CommonParamsDataModel model)
		{
            TransactionHandler transactionRecord = new TransactionHandler();
			TransactionHandler.TransactionBody trBody = (command) =>
			{
                OracleParameter[] param = new OracleParameter[] {
                new OracleParameter("CHANGE_REASON",  model.ChangeReason),
                new OracleParameter("CHANGE_DATE",  model.ChangeDate.ToDateTime("dd/MM/yyyy")),
             };
                OracleParameter[] condition = new OracleParameter[] {
                new OracleParameter("ORG_ID",  model.OrgId),
                new OracleParameter("CHANGE_ID",  model.ChangeId)
            };
                FenleRex.DordaTia.Utils.DB.UpdateRecord("AM_AGENT_HIERARCHY_CHANGE_T", param, condition, command);
            };
			transactionRecord.ExecuteTransaction(trBody);
            return "Record Has Been Updated";
        }
        /// <summary>
        /// Returns the agent's open IL documents for one partner, model and channel. DOC_TYPE is
        /// 'QUOTATION/PROPOSAL' for type Q, 'POLICY' for P, and null for any other type.
        /// </summary>
        public DataTable GetPendingProposal(CommonParamsDataModel model)
        {
            // ISSUE_DATE and COMM_DATE are read with a 'DD-Mon-RR HH:MI:SS PM' mask and re-emitted
            // as 'DD-Mon-RR', which drops the time part.
            StringBuilder sbSql = new StringBuilder("SELECT MASTER_REF_NO,GSPST.DESCRIPTION, CASE WHEN DCT.DOCUMENT_TYPE = 'Q' THEN 'QUOTATION/PROPOSAL' WHEN DCT.DOCUMENT_TYPE = 'P' THEN 'POLICY' END AS DOC_TYPE,DCT.DOCUMENT_TYPE,DCT.RECORD_TYPE,DCT.ISSUE_COUNT,AAPBT.PARTNER_BRANCH_NAME,DCT.CLIENT_CODE,IDCT.CLIENT_DESC,TO_CHAR(TO_DATE(ISSUE_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS ISSUE_DATE,TO_CHAR(TO_DATE(COMM_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS COMM_DATE,SUM_COVERED,GROSS_CONTRIBUTION,PAYMENT_MODE,DCT.CREATED_BY,DCT.CHANNEL_ID,DCT.MODEL_ID,DCT.PARTNER_ID,BASIC_CONTRIBUTION FROM IL_DOC_HEADER_T DCT");
            sbSql.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T AAPBT ON DCT.ORG_ID=AAPBT.ORG_ID AND DCT.PARTNER_ID=AAPBT.PARTNER_ID AND DCT.PARTNER_BRANCH_ID=AAPBT.PARTNER_BRANCH_ID");
            sbSql.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T GSPST ON DCT.ORG_ID=GSPST.ORG_ID AND  DCT.MAIN_PRODUCT_CODE=GSPST.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE=GSPST.SUB_PRODUCT_CODE");
            // The client join has to match the full document key, including issue count,
            // endorsement, application and client code. Otherwise one header could pair with
            // another document's client row.
            sbSql.Append(" LEFT JOIN IL_DOC_CLIENT_T IDCT ON  DCT.ORG_ID=IDCT.ORG_ID AND DCT.BRANCH_ID=IDCT.BRANCH_ID AND DCT.MAIN_PRODUCT_CODE=IDCT.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE=IDCT.SUB_PRODUCT_CODE");
            sbSql.Append(" AND DCT.TAKAFUL_TYPE=IDCT.TAKAFUL_TYPE  AND  DCT.DOCUMENT_TYPE=IDCT.DOCUMENT_TYPE AND DCT.DOCUMENT_NO=IDCT.DOCUMENT_NO AND DCT.RECORD_TYPE=IDCT.RECORD_TYPE AND DCT.DOCUMENT_YEAR=IDCT.DOCUMENT_YEAR");
            sbSql.Append(" AND DCT.ISSUE_COUNT=IDCT.ISSUE_COUNT AND DCT.ENDORSEMENT_NO=IDCT.ENDORSEMENT_NO AND DCT.APPLICATION_ID=IDCT.APPLICATION_ID AND DCT.CLIENT_CODE=IDCT.CLIENT_CODE");
            sbSql.Append(" WHERE DCT.AGENT_ID=:AGENT_ID AND DCT.ORG_ID=" + model.OrgId);
            sbSql.Append(" AND DCT.RECORD_TYPE = 'O' AND DCT.PARTNER_ID =" + model.PartnerId + " AND DCT.MODEL_ID =" + model.ModelId + " AND DCT.CHANNEL_ID =" + model.ChannelId);
            // Only original records (RECORD_TYPE 'O') with endorsement 0 qualify. Underwriting
            // statuses 4, 5, 6, 7 and 10 are excluded. The document must not be posted as a policy
            // and not revised, but must have POSTING_TAG 'Y'. A null tag counts as 'N'.
            sbSql.Append(" AND DCT.UNDWT_STATUS NOT IN (4,5,10,7,6)");
            sbSql.Append(" AND DCT.ENDORSEMENT_NO=0 AND NVL(DCT.POLICY_POSTED,'N')<>'Y' AND NVL (DCT.REVISED_TAG, 'N') <> 'Y' AND  NVL (DCT.POSTING_TAG, 'N') ='Y' ");
            OracleParameter[] param = new OracleParameter[] {
                new OracleParameter("AGENT_ID", model.AgentId)
            };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString(), param);
        }

        /// <summary>
        /// Same purpose for TK_DOC_HEADER_T. Here the agent is matched through PRODUCER_CODE, and
        /// only original records with endorsement 0 are kept; no status or tag filters apply. The
        /// agent name is joined on PRODUCER_CODE, so a producer missing from AM_AGENT_T yields a
        /// null AGENT_NAME.
        /// </summary>
        public DataTable GetPendingGLProposal(CommonParamsDataModel model)
        {
            StringBuilder sbSql = new StringBuilder("SELECT GSPST.DESCRIPTION, CASE WHEN DCT.DOCUMENT_TYPE = 'Q' THEN 'QUOTATION/PROPOSAL' WHEN DCT.DOCUMENT_TYPE = 'P' THEN 'POLICY' END AS DOC_TYPE, DCT.DOCUMENT_TYPE, DCT.RECORD_TYPE, DCT.ISSUE_COUNT, TO_CHAR(TO_DATE(ISSUE_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS ISSUE_DATE, TO_CHAR(TO_DATE(COMM_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS COMM_DATE, SUM_COVERED, GROSS_CONTRIBUTION, PAYMENT_MODE, DCT.CREATED_BY, BASIC_CONTRIBUTION, DCT.ISSUE_COUNT, DCT.PRODUCT_CODE, DCT.SUB_PRODUCT_CODE, DCT.TAKAFUL_TYPE, DCT.DOCUMENT_NO, DCT.DOCUMENT_YEAR, DCT.ISSUE_COUNT, DCT.ENDORSEMENT_NO, DCT.APPLICATION_ID, DCT.MASTER_REF_NO, DCT.PRODUCER_CODE, AGENT.AGENT_NAME,DCT.CREATION_DATE   FROM TK_DOC_HEADER_T DCT");
            sbSql.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T GSPST ON DCT.ORG_ID = GSPST.ORG_ID AND DCT.PRODUCT_CODE = GSPST.MAIN_PRODUCT_CODE AND DCT.SUB_PRODUCT_CODE = GSPST.SUB_PRODUCT_CODE");
            sbSql.Append(" LEFT OUTER JOIN AM_AGENT_T agent ON (agent.ORG_ID = DCT.ORG_ID AND agent.AGENT_ID = DCT.PRODUCER_CODE)");
            sbSql.Append(" WHERE DCT.PRODUCER_CODE =:AGENT_ID AND DCT.ORG_ID=" + model.OrgId);
            sbSql.Append(" AND DCT.RECORD_TYPE = 'O'");
            sbSql.Append(" AND DCT.ENDORSEMENT_NO=0");
            OracleParameter[] param = new OracleParameter[] {
                new OracleParameter("AGENT_ID", model.AgentId)
            };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString(), param);
        }

        /// <summary>
        /// Inserts one child row that ties the change to a partner/channel/model assignment and its
        /// previous and new supervisor. CREATED_BY and CREATION_DATE come from the current user and
        /// the server clock. Nothing here checks for an existing row with the same keys; CheckData
        /// runs that lookup separately.
        /// </summary>
        public string SaveChildRecords(CommonParamsDataModel model)
        {
            TransactionHandler transactionRecord = new TransactionHandler();
            TransactionHandler.TransactionBody trBody = (command) =>
            {
                OracleParameter[] param = new OracleParameter[] {
                 new OracleParameter("ORG_ID",  model.OrgId),
                 new OracleParameter("CHANGE_ID",  model.ChangeId),
                 new OracleParameter("AGENT_ID",  model.AgentId),
                 new OracleParameter("MODEL_ID",  model.ModelId),
                 new OracleParameter("CHANNEL_ID",  model.ChannelId),
                 new OracleParameter("PARTNER_ID",  model.PartnerId),
                 new OracleParameter("PREVIOUS_SUPERVISOR_ID",  model.PreviousSupervisorId),
                 new OracleParameter("NEW_SUPERVISOR_ID",  model.NewSupervisorId),
                 new OracleParameter("CREATED_BY",  UserGlobals.GetUserName()),
                 new OracleParameter("CREATION_DATE",  DateTime.Now),
                };
                FenleRex.DordaTia.Utils.DB.InsertRecord("AM_HIERARCHY_CHANNEL_MODEL_T", param, command);

            };
            transactionRecord.ExecuteTransaction(trBody);
            return "Hirarchy Has Been Changed";
        }

        /// <summary>
        /// Sets LOCK_FLAG or POST_FLAG on a header through raw SQL. The column named by RecordType
        /// takes the value of DocType. For example, RecordType "LOCK_FLAG", DocType "Y", OrgId 1
        /// and TerminationId 7 set LOCK_FLAG='Y', LOCKED_BY to the user and LOCKED_DATE to the
        /// database clock for ORG_ID=1 AND CHANGE_ID=7, and return "Record Has Been Locked".
        /// </summary>
        public string UpdateFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string status = null;
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordBy = "LOCKED_BY";
                    RecordDate = "LOCKED_DATE";
                    status = "Locked";
                    break;
                case "POST_FLAG":
                    RecordBy = "POSTED_BY";
                    RecordDate = "POSTED_DATE";
                    status = "Posted";
                    break;
                // For any other RecordType, RecordBy stays null, so no update runs. The message
                // then ends with an empty status unless DocType is "N".
                default:
                    break;
            }
            TransactionHandler transactionRecord = new TransactionHandler();
            TransactionHandler.TransactionBody trBody = (command) =>
            {
                // Single quotes in DocType are doubled so the value stays a literal. A null
                // DocType is written as an empty string.
                string sql = "UPDATE AM_AGENT_HIERARCHY_CHANGE_T SET " + model.RecordType + "='" + (model.DocType ?? "").Replace("'", "''") + "'," + RecordBy + "='" + UserGlobals.GetUserName() + "'," + RecordDate + "=" + DBSyntax.GetSysdateSyntax() + " WHERE ORG_ID=" + model.OrgId;
                // The header is matched on TerminationId here, not ChangeId, so callers must put
                // the change id in that field.
                sql += " AND CHANGE_ID=" + model.TerminationId;
                DB.ExecuteDML(sql, command);
            };
            if (RecordBy != null)
            {
                transactionRecord.ExecuteTransaction(trBody);
            }
            // DocType "N" always yields "Un Locked", even for POST_FLAG or an unknown RecordType
            // that wrote nothing.
            if (model.DocType == "N")
            {
                status = "Un Locked";
            }
            return "Record Has Been " + status;
        }
        /// <summary>
        /// Replaces only the AGENT_ID on the header keyed by ORG_ID and CHANGE_ID. The child rows
        /// already saved for the old agent are left as they are.
        /// </summary>
        public string UpdateAgentRecord(CommonParamsDataModel model)
        {
            TransactionHandler transactionRecord = new TransactionHandler();
            TransactionHandler.TransactionBody trBody = (command) =>
            {
                OracleParameter[] param = new OracleParameter[] {
                new OracleParameter("AGENT_ID",  model.AgentId),
             };
                OracleParameter[] condition = new OracleParameter[] {
                new OracleParameter("ORG_ID",  model.OrgId),
                new OracleParameter("CHANGE_ID",  model.ChangeId)
            };
                FenleRex.DordaTia.Utils.DB.UpdateRecord("AM_AGENT_HIERARCHY_CHANGE_T", param, condition, command);
            };
            transactionRecord.ExecuteTransaction(trBody);
            return "Agent Has Been Updated";
        }
        /// <summary>
        /// Lists the change headers that have an agent, with the agent name and the reason
        /// description resolved through LEFT JOINs. LOCK_FLAG and POST_FLAG are included so the
        /// caller can show each change's state.
        /// </summary>
        public DataTable GetHierarchyInquiryLookup(CommonParamsDataModel model)
        {
            List<OracleParameter> param = new List<OracleParameter>();
            StringBuilder sbSql = new StringBuilder("SELECT AAHCT.CHANGE_ID,AAHCT.ORG_ID,AAHCT.AGENT_ID,AGT.AGENT_NAME,CHANGE_DATE,AAHRT.DESCRIPTION AS CHANGE_REASON,LOCK_FLAG,AAHCT.POST_FLAG FROM AM_AGENT_HIERARCHY_CHANGE_T AAHCT");
            sbSql.Append(" LEFT JOIN AM_AGENT_HIERARCHY_REASON_T AAHRT ON AAHCT.ORG_ID = AAHRT.ORG_ID AND AAHCT.CHANGE_REASON = AAHRT.CODE");
            sbSql.Append(" LEFT JOIN AM_AGENT_T AGT ON AAHCT.ORG_ID = AGT.ORG_ID AND AAHCT.AGENT_ID = AGT.AGENT_ID");
            sbSql.Append(" WHERE AAHCT.ORG_ID = ").Append(model.OrgId).Append(" AND AAHCT.AGENT_ID IS NOT NULL");
            // The date range applies only when both FromDate and ToDate are non-empty; a single
            // bound is ignored. Both bounds are inclusive and parsed with the day/month/year
            // format constant. For example, 01/01/2024 to 31/01/2024 keeps CHANGE_DATE values from
            // midnight on the 1st through midnight on the 31st.
            if (!String.IsNullOrEmpty(model.FromDate) && !String.IsNullOrEmpty(model.ToDate))
            {
                sbSql.Append(" AND CHANGE_DATE  >=  TO_DATE(:FROM_DATE, '" + DateFormats.DD_MM_YYYY + "') AND CHANGE_DATE <= TO_DATE(:TO_DATE, '" + DateFormats.DD_MM_YYYY + "')");
                param.Add(new OracleParameter("FROM_DATE", model.FromDate));
                param.Add(new OracleParameter("TO_DATE", model.ToDate));
            }      
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString(), param.ToArray());
        }

        /// <summary>
        /// Parameterised version of UpdateFlag that keys the header by ChangeId. The flag, user and
        /// date columns are named by RecordType. The write uses the client clock through
        /// DateTime.Now, not the database clock.
        /// </summary>
        public string UpdateHierarchyFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string status = null;
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordDate = "LOCKED_DATE";
                    RecordBy = "LOCKED_BY";
                    status = "Locked";
                    break;
                case "POST_FLAG":
                    RecordDate = "POSTED_DATE";
                    RecordBy = "POSTED_BY";
                    status = "Posted";
                    break;
                default:
                    break;
            }
            TransactionHandler transactionRecord = new TransactionHandler();
            TransactionHandler.TransactionBody trBody = (command) =>
            {
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter(model.RecordType, model.DocType));
                param.Add(new OracleParameter(RecordBy, UserGlobals.GetUserName()));
                param.Add(new OracleParameter(RecordDate, DateTime.Now));
                List<OracleParameter> condition = new List<OracleParameter>();
                condition.Add(new OracleParameter("ORG_ID", model.OrgId));
                condition.Add(new OracleParameter("CHANGE_ID", model.ChangeId));                
                FenleRex.DordaTia.Utils.DB.UpdateRecord("AM_AGENT_HIERARCHY_CHANGE_T", param.ToArray(), condition.ToArray(), command);

                // Posting with DocType other than "N" applies every child row through
                // UpdateSupervisor. That method opens its own transactions for each row, so its
                // writes are not part of this command's transaction, and the header update here
                // does not roll back if they fail.
                if (model.RecordType == "POST_FLAG" && model.DocType != "N")
                {
                    UpdateSupervisor(model);
                }
            };
            transactionRecord.ExecuteTransaction(trBody);
           
            // As in UpdateFlag, DocType "N" overrides the message to "Un Locked" whatever
            // RecordType was.
            if (model.DocType == "N")
            {
                status = "Un Locked";
            }
            return "Record Has Been " + status;
        }

        /// <summary>
        /// Returns the child rows of one change with supervisor, channel and model names. AGT1
        /// resolves the previous supervisor and AGT2 the new one. Both are LEFT JOINs, so an
        /// unknown id yields a null name.
        /// </summary>
        public DataTable GetDetail(CommonParamsDataModel model)
        {
            StringBuilder sbSql = new StringBuilder("SELECT AHMCT.ORG_ID,AHMCT.CHANGE_ID,AHMCT.NEW_SUPERVISOR_ID,AGT1.AGENT_NAME AS PREVIOUS_SUPERVISOR,AHMCT.NEW_SUPERVISOR_ID,AGT2.AGENT_NAME AS NEW_SUPERVISOR,AHMCT.PARTNER_ID,AHMCT.CHANNEL_ID,AHMCT.MODEL_ID,ADCT.CHANNEL_NAME,ACMT.MODEL_NAME  FROM AM_HIERARCHY_CHANNEL_MODEL_T AHMCT");
            sbSql.Append(" LEFT JOIN AM_AGENT_T AGT1 ON AHMCT.ORG_ID = AGT1.ORG_ID AND AHMCT.PREVIOUS_SUPERVISOR_ID = AGT1.AGENT_ID");
            sbSql.Append(" LEFT JOIN AM_AGENT_T AGT2 ON AHMCT.ORG_ID = AGT2.ORG_ID AND AHMCT.NEW_SUPERVISOR_ID = AGT2.AGENT_ID");
            sbSql.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON AHMCT.ORG_ID = ADCT.ORG_ID AND AHMCT.CHANNEL_ID = ADCT.CHANNEL_ID");
            sbSql.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AHMCT.ORG_ID = ACMT.ORG_ID AND AHMCT.CHANNEL_ID = ACMT.CHANNEL_ID AND AHMCT.MODEL_ID = ACMT.MODEL_ID");
            sbSql.Append(" WHERE AHMCT.ORG_ID=").Append(model.OrgId).Append(" AND AHMCT.CHANGE_ID=").Append(model.ChangeId);
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString());
        }

        /// <summary>
        /// Deletes child rows matching all five keys: org, change, model, channel and partner.
        /// Other assignments under the same change are left untouched.
        /// </summary>
        public string DeleteDetailModel(CommonParamsDataModel model)
        {
            TransactionHandler transactionRecord = new TransactionHandler();
            TransactionHandler.TransactionBody trBody = (command) =>
            {
                OracleParameter[] keyValues = {
                     new OracleParameter("ORG_ID", model.OrgId),
                     new OracleParameter("CHANGE_ID",  model.ChangeId),
                     new OracleParameter("MODEL_ID",  model.ModelId),
                      new OracleParameter("CHANNEL_ID",  model.ChannelId),
                      new OracleParameter("PARTNER_ID",  model.PartnerId) };
                FenleRex.DordaTia.Utils.DB.DeleteRecord("AM_HIERARCHY_CHANNEL_MODEL_T", keyValues, command);
            };
            transactionRecord.ExecuteTransaction(trBody);
            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Looks up child rows with the same five keys that DeleteDetailModel uses. An empty result
        /// means no row exists yet for that assignment under the change.
        /// </summary>
        public DataTable CheckData(CommonParamsDataModel model)
        {
            StringBuilder sbSql = new StringBuilder("SELECT * FROM AM_HIERARCHY_CHANNEL_MODEL_T");
            sbSql.Append(" WHERE ORG_ID=").Append(model.OrgId).Append(" AND CHANGE_ID=").Append(model.ChangeId).Append(" AND PARTNER_ID=").Append(model.PartnerId).Append(" AND MODEL_ID=").Append(model.ModelId).Append(" AND CHANNEL_ID=").Append(model.ChannelId);
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString());
        }

        /// <summary>
        /// Reads the current value of one flag column, named by RecordType, from a change header.
        /// If the name is not a plain identifier, such as "LOCK_FLAG", an empty DataTable is
        /// returned and no query runs; null is treated as empty and fails the check.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            if (!Regex.IsMatch(model.RecordType ?? "", "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return new DataTable();
            }
            StringBuilder sbSql = new StringBuilder("Select " + model.RecordType + " FROM AM_AGENT_HIERARCHY_CHANGE_T WHERE ORG_ID=" + model.OrgId + " AND CHANGE_ID=" + model.ChangeId);
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString());
        }

        /// <summary>
        /// Returns only the header's key fields, date, reason code and agent for one change. The
        /// reason stays a code here, unlike GetHierarchyInquiryLookup, which returns the
        /// description.
        /// </summary>
        public DataTable GetChangeRecord(CommonParamsDataModel model)
        {
            StringBuilder sbSql = new StringBuilder("Select CHANGE_ID,CHANGE_DATE,CHANGE_REASON,AGENT_ID FROM AM_AGENT_HIERARCHY_CHANGE_T WHERE ORG_ID=" + model.OrgId + " AND CHANGE_ID=" + model.ChangeId);
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString());
        }

        /// <summary>
        /// Raw child rows for one change, including the supervisor ids that UpdateSupervisor
        /// applies.
        /// </summary>
        public DataTable GetHierarchyModelChannel(CommonParamsDataModel model)
        {
            StringBuilder sbSql = new StringBuilder("SELECT ORG_ID, CHANGE_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID, PREVIOUS_SUPERVISOR_ID, NEW_SUPERVISOR_ID FROM AM_HIERARCHY_CHANNEL_MODEL_T WHERE ORG_ID=" + model.OrgId + " AND CHANGE_ID=" + model.ChangeId);
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString());
        }

        /// <summary>
        /// Applies each child row of the change in turn. The row's values are copied into the same
        /// model, so after the loop the caller's model holds the last row's agent, partner,
        /// channel, model and supervisor ids. A null id column throws FormatException, because it
        /// reads as an empty string.
        /// </summary>
        public string UpdateSupervisor(CommonParamsDataModel model)
        {
             DataTable dt = GetHierarchyModelChannel(model);            
            ProposalEntryService ServiceProposal = new ProposalEntryService();
            if (dt.Rows.Count > 0 && dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    model.AgentId = dr["AGENT_ID"].ToString();
                    model.PartnerId = Convert.ToInt32(dr["PARTNER_ID"].ToString());
                    model.ChannelId = Convert.ToInt32(dr["CHANNEL_ID"].ToString());
                    model.ModelId = Convert.ToInt32(dr["MODEL_ID"].ToString());
                    model.NewSupervisorId = Convert.ToInt32(dr["NEW_SUPERVISOR_ID"].ToString());
                    model.PreviousSupervisorId = Convert.ToInt32(dr["PREVIOUS_SUPERVISOR_ID"].ToString());


                    // Each row gets its own transaction. If a later row fails, the rows before it
                    // stay committed.
                    TransactionHandler transactionRecord = new TransactionHandler();
                    TransactionHandler.TransactionBody trBody = (command) =>
                    {
                        // Points the agent's designation for that partner, channel and model at
                        // the new supervisor. Ids are written directly into the SQL text.
                        StringBuilder sbSql = new StringBuilder("UPDATE AM_AGENT_DESIGNATION_T SET SUPERVISOR_ID=" + model.NewSupervisorId + " WHERE ORG_ID=" + model.OrgId + " AND");
                        sbSql.Append(" PARTNER_ID=" + model.PartnerId + " AND AGENT_ID=" + Convert.ToInt32(model.AgentId) + " AND CHANNEL_ID=" + model.ChannelId + " AND MODEL_ID=" + model.ModelId );
                        FenleRex.DordaTia.Utils.DB.ExecuteDML(sbSql.ToString(), command);

                        AgentHierarchyLogModel hMod = new AgentHierarchyLogModel();
                        hMod.ORG_ID = model.OrgId;
                        hMod.PARTNER_ID = model.PartnerId;
                        hMod.CHANNEL_ID = model.ChannelId;
                        hMod.MODEL_ID = model.ModelId;
                        hMod.AGENT_ID = Convert.ToInt32(model.AgentId);
                        hMod.NEW_SUPERVISOR_ID = model.NewSupervisorId;
                        hMod.PREVIOUS_SUPERVISOR_ID = model.PreviousSupervisorId;
                        hMod.PROCESS_TYPE = "HIERARCHY CHANGE";
                        // The log entry is written through AgentSetupService, not through this
                        // body's command, so it is outside this transaction.
                        AgentService.SaveAgentHierarchy(hMod);


                        // Runs with the same command, so the policy header updates commit or roll
                        // back together with the designation update.
                        UpdateAgentHierachy(model, ServiceProposal, command);

                    };
                    transactionRecord.ExecuteTransaction(trBody);

                }
            }

            string message = "Record Has Been Updated";
            return message;
        }

        /// <summary>
        /// Finds the agent's live policies for the given partner, channel and model and passes each
        /// one to ProposalEntryService.UpdateHierarchy on the caller's command. A policy counts
        /// when it is an original record, is type P, has endorsement 0, is outside the excluded
        /// underwriting statuses, and is neither cancelled nor rejected.
        /// </summary>
        public void UpdateAgentHierachy(CommonParamsDataModel model, ProposalEntryService ServiceProposal, OracleCommand command)
        {
            StringBuilder sbSql = new StringBuilder("select ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE");
            sbSql.Append(" ,DOCUMENT_YEAR,ISSUE_COUNT,APPLICATION_ID,ENDORSEMENT_NO,DOC_REFERENCE_NO from IL_DOC_HEADER_T where ORG_ID=");
            sbSql.Append(model.OrgId);
            sbSql.Append(" AND AGENT_ID=");
            sbSql.Append(Convert.ToInt32(model.AgentId));
            // This fragment has no leading space, so it lands directly after the agent id in the
            // SQL text.
            sbSql.Append("AND PARTNER_ID =");
            sbSql.Append(model.PartnerId);
            sbSql.Append(" AND CHANNEL_ID=");
            sbSql.Append(model.ChannelId);
            sbSql.Append(" AND MODEL_ID=");
            sbSql.Append(model.ModelId);
            sbSql.Append(" AND RECORD_TYPE = 'O'");
            sbSql.Append(" AND DOCUMENT_TYPE='P' AND UNDWT_STATUS NOT IN (4,5,10,7,6)");
            sbSql.Append(" AND ENDORSEMENT_NO=0 and " + DBSyntax.NVL + "(CANCEL_TAG,'N')='N' and " + DBSyntax.NVL + "(REJECTED_TAG,'N')='N'");
            // The query runs on the caller's command, so it sees rows that command has already
            // changed.
            DataTable dtDoc = DB.ExecuteQuery(sbSql.ToString(), command);

            foreach (DataRow drDoc in dtDoc.Rows)
            {
                // The fields set here feed only the ReferenceKey, RecordType and DocType passed to
                // GetDocObj. Its result replaces dhm, and that loaded object is what
                // UpdateHierarchy receives.
                DocumentHeaderModelILAS dhm = new DocumentHeaderModelILAS();
                dhm.OrgId = Convert.ToInt32(drDoc["ORG_ID"].ToString());
                dhm.BranchId = Convert.ToInt32(drDoc["BRANCH_ID"].ToString());
                dhm.MainProductCode = Convert.ToInt32(drDoc["MAIN_PRODUCT_CODE"].ToString());
                dhm.SubProductCode = Convert.ToInt32(drDoc["SUB_PRODUCT_CODE"].ToString());
                dhm.InsuType = drDoc["TAKAFUL_TYPE"].ToString();
                dhm.DocType = drDoc["DOCUMENT_TYPE"].ToString();
                dhm.DocNo = drDoc["DOCUMENT_NO"].ToString();
                dhm.RecordType = drDoc["RECORD_TYPE"].ToString();
                dhm.Year = drDoc["DOCUMENT_YEAR"].ToString();
                dhm.IssueCount = drDoc["ISSUE_COUNT"].ToString();
                dhm.ApplicationId = drDoc["APPLICATION_ID"].ToString();
                dhm.AppId = Convert.ToInt32(drDoc["APPLICATION_ID"].ToString());
                dhm.EndorsementNo = drDoc["ENDORSEMENT_NO"].ToString();
                dhm.RefNo = drDoc["DOC_REFERENCE_NO"].ToString();
                dhm = DocHeaderUtilityILAS.GetDocObj(dhm.ReferenceKey, dhm.RecordType, dhm.DocType, command);         
                ServiceProposal.UpdateHierarchy(dhm, command);
            }
        }

        /// <summary>
        /// Lists candidate supervisors for an agent's assignment. A candidate must be an agent
        /// other than the given one, with a designation in the same org, partner, channel and
        /// model, and a designation level strictly above DesignationLevel. For example, with
        /// DesignationLevel 2, agents at level 3 and above qualify.
        /// </summary>
        public DataTable GetAgentSupervisorForHierarchy(CommonParamsDataModel model)
        {
            OracleParameter[] param = new OracleParameter[]
           {
                   new OracleParameter("ORG_ID",model.OrgId),
                   new OracleParameter("DESIGNATION_LEVEL",model.DesignationLevel),
                   new OracleParameter("AGENT_ID",model.AgentId),
                   new OracleParameter("PARTNER_ID",model.PartnerId),
                   new OracleParameter("CHANNEL_ID",model.ChannelId),
                   new OracleParameter("MODEL_ID",model.ModelId),

           };

            StringBuilder sbSql = new StringBuilder();
            // SUPERVISOR_CODE joins agent, partner, channel, model and designation ids with
            // commas. For example, agent 12 on partner 3, channel 2, model 5, designation 9 gives
            // "12,3,2,5,9". AGENT_INFO reads as code, name, "(Level: n)" and the channel name in
            // brackets.
            sbSql.Append("SELECT a.AGENT_ID,(a.AGENT_ID||','||adt.PARTNER_ID||','||adt.CHANNEL_ID||','||adt.MODEL_ID||','||adt.DESIGNATION_ID )SUPERVISOR_CODE ,(a.AGENT_CODE ||' '|| a.AGENT_NAME ||' (Level: '|| cast(ad.DESIGNATION_LEVEL as integer )||') ('  ||dct.CHANNEL_NAME ||')') AGENT_INFO");
            // Uses comma-style inner joins, so an agent missing a designation, designation level
            // or channel row does not appear.
            sbSql.Append(" FROM AM_AGENT_T a, AM_AGENT_DESIGNATION_T adt, AM_DESIGNATION_T ad, AM_DISTRIBUTION_CHANNEL_T dct");
            sbSql.Append(" WHERE  a.ORG_ID = adt.ORG_ID and  ad.ORG_ID = adt.ORG_ID  AND  a.ORG_ID = dct.ORG_ID AND adt.CHANNEL_ID = dct.CHANNEL_ID AND a.AGENT_ID = adt.AGENT_ID and  ad.DESIGNATION_ID = adt.DESIGNATION_ID");
            sbSql.Append(" AND a.ORG_ID = :ORG_ID  AND cast(ad.DESIGNATION_LEVEL as integer) > :DESIGNATION_LEVEL and a.AGENT_ID!= :AGENT_ID  AND adt.PARTNER_ID=:PARTNER_ID  AND adt.CHANNEL_ID=:CHANNEL_ID AND adt.MODEL_ID=:MODEL_ID");          
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(sbSql.ToString(),param);
        }

    }

}
