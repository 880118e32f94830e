/*
 * Runs the agent level-change workflow (promotion or demotion of an agent's designation) against
 * Oracle tables through the DB helper. A change header lives in AM_AGENT_LEVEL_CHANGE_T, and its
 * per-partner/channel/model detail rows live in AM_LEVEL_CHANNEL_MODEL_T. Read methods return
 * DataTables for those rows and their lookups. Write methods wrap DB calls in TransactionHandler
 * bodies that receive an OracleCommand. A typical sequence is: edit the header, insert detail rows
 * with SaveChildRecords, lock via LockFlag (gated by CheckSuperVisor), then post via
 * UpdateLevelFlag, which calls UpdateLevel to rewrite designations, move supervisors and refresh
 * proposal hierarchies. Supervisor moves are logged through the shared AgentSetupService field.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    /// <summary>
    /// Holds no per-call state except the AgentService field. Each write method creates its own
    /// TransactionHandler, and many SQL fragments are built by string concatenation, with agent ids
    /// first normalised through AgentIdLiteral.
    /// </summary>
    public class AgentLevelChangeProcessService
    {
        /// <summary>
        /// Lists level-change headers for one org, with agent name and reason description, skipping
        /// headers whose AGENT_ID is null. The LEFT JOINs keep headers that have no matching reason
        /// or agent row; those columns then come back null.
        /// </summary>
        public DataTable GetLevelInquiryLookup(CommonParamsDataModel model)
        {
            List<OracleParameter> parameters = new List<OracleParameter>();
            StringBuilder sql = new StringBuilder("SELECT AAHCT.LEVEL_CHANGE_TYPE, AAHCT.LEVEL_CHANGE_ID,AAHCT.ORG_ID,AAHCT.AGENT_ID,AGT.AGENT_NAME,LEVEL_CHANGE_DATE,AAHRT.DESCRIPTION AS CHANGE_REASON,LOCK_FLAG,AAHCT.POST_FLAG");
            sql.Append(" FROM AM_AGENT_LEVEL_CHANGE_T AAHCT");
            sql.Append(" LEFT JOIN AM_LEVEL_CHANGE_REASON_T AAHRT ON AAHCT.ORG_ID = AAHRT.ORG_ID AND AAHCT.LEVEL_CHANGE_REASON = AAHRT.CODE");
            sql.Append(" LEFT JOIN AM_AGENT_T AGT ON AAHCT.ORG_ID = AGT.ORG_ID AND AAHCT.AGENT_ID = AGT.AGENT_ID");
            sql.Append(" WHERE AAHCT.ORG_ID = ").Append(model.OrgId).Append(" AND AAHCT.AGENT_ID IS NOT NULL");
            // The date window applies only when both bounds are non-empty. For example, FromDate
            // set and ToDate empty adds no date condition at all, so every header of the org is
            // returned.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                // Both bounds are inclusive and are parsed with the DD_MM_YYYY pattern through
                // bound parameters. TO_DATE yields midnight, so the upper bound is the start of
                // the DATE_TO day.
                sql.Append(" AND LEVEL_CHANGE_DATE  >=  TO_DATE(:DATE_FROM, '" + DateFormats.DD_MM_YYYY + "') AND LEVEL_CHANGE_DATE <= TO_DATE(:DATE_TO, '" + DateFormats.DD_MM_YYYY + "')");
                parameters.Add(new OracleParameter("DATE_FROM", model.FromDate));
                parameters.Add(new OracleParameter("DATE_TO", model.ToDate));
            }
            return (DB.ExecuteQuery(sql.ToString(), parameters.ToArray()));

        }
        /// <summary>
        /// Returns every header column for one LEVEL_CHANGE_ID in the org, plus the agent's name.
        /// Because of the LEFT JOIN, the header row still comes back with a null AGENT_NAME when no
        /// agent row matches.
        /// </summary>
        public DataTable GetAgentRecord(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("SELECT AGT.*,AMT.AGENT_NAME FROM AM_AGENT_LEVEL_CHANGE_T AGT");
            sql.Append(" LEFT JOIN AM_AGENT_T AMT ON AGT.AGENT_ID=AMT.AGENT_ID  AND AGT.ORG_ID=AMT.ORG_ID");
            sql.Append(" WHERE AGT.LEVEL_CHANGE_ID = ").Append(model.LevelChangeId).Append(" AND AGT.ORG_ID = ").Append(model.OrgId);
            return DB.ExecuteQuery(sql.ToString());
        }
        /// <summary>
        /// Reads a single header column whose name is supplied in RecordType, for example LOCK_FLAG
        /// or POST_FLAG, for one change id.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            // RecordType becomes a column name in the SQL text, so it must be a plain identifier.
            // "LOCK_FLAG" passes; "LOCK FLAG" or null fails. A failing value returns an empty
            // DataTable with no columns and no rows, without touching the database.
            if (model.RecordType == null || !Regex.IsMatch(model.RecordType, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return new DataTable();
            }
            StringBuilder sql = new StringBuilder(@"Select " + model.RecordType + " FROM AM_AGENT_LEVEL_CHANGE_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND LEVEL_CHANGE_ID=" + model.LevelChangeId.ToString());
            return DB.ExecuteQuery(sql.ToString());
        }
        /// <summary>
        /// Returns the editable header fields of one change: date, reason, agent and type.
        /// </summary>
        public DataTable GetChangeRecord(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder(@"Select LEVEL_CHANGE_ID,LEVEL_CHANGE_DATE,LEVEL_CHANGE_REASON,AGENT_ID,LEVEL_CHANGE_TYPE FROM AM_AGENT_LEVEL_CHANGE_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND LEVEL_CHANGE_ID=" + model.LevelChangeId.ToString());
            return DB.ExecuteQuery(sql.ToString());
        }
        /// <summary>
        /// Returns the detail rows of one change. Previous and new designations are rendered as
        /// "NAME (Level: n)"; for example, name X with level 3.0 gives "X (Level: 3)". When a
        /// designation id has no AM_DESIGNATION_T match, Oracle concatenation treats the nulls as
        /// empty and the label reads " (Level: )". Channel and model names come from LEFT JOINs and
        /// may be null.
        /// </summary>
        public DataTable GetDetail(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("SELECT AHMCT.ORG_ID,AHMCT.LEVEL_CHANGE_ID,(ADT.DESIGNATION_NAME || ' (Level: '|| cast(adt.DESIGNATION_LEVEL as integer )||')' ) PREVIOUS_LEVEL,(adts.DESIGNATION_NAME || ' (Level: '|| cast(adts.DESIGNATION_LEVEL as integer )||')' ) NEW_LEVEL,AHMCT.PARTNER_ID,AHMCT.CHANNEL_ID,AHMCT.MODEL_ID,ADCT.CHANNEL_NAME,ACMT.MODEL_NAME ");
            sql.Append(" FROM AM_LEVEL_CHANNEL_MODEL_T AHMCT");
            sql.Append(" LEFT JOIN AM_AGENT_T AGT1 ON AHMCT.ORG_ID = AGT1.ORG_ID AND AHMCT.PREVIOUS_LEVEL = AGT1.AGENT_ID");
            sql.Append(" LEFT JOIN AM_DESIGNATION_T adt ON AHMCT.ORG_ID =ADT.ORG_ID AND AHMCT.PREVIOUS_LEVEL =ADT.DESIGNATION_ID");
            sql.Append(" LEFT JOIN AM_DESIGNATION_T adts ON AHMCT.ORG_ID =adts.ORG_ID AND AHMCT.NEW_LEVEL =adts.DESIGNATION_ID");
            sql.Append(" LEFT JOIN AM_AGENT_T AGT2 ON AHMCT.ORG_ID = AGT2.ORG_ID AND AHMCT.NEW_LEVEL = AGT2.AGENT_ID");
            sql.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON AHMCT.ORG_ID = ADCT.ORG_ID AND AHMCT.CHANNEL_ID = ADCT.CHANNEL_ID");
            sql.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AHMCT.ORG_ID = ACMT.ORG_ID AND AHMCT.CHANNEL_ID = ACMT.CHANNEL_ID AND AHMCT.MODEL_ID = ACMT.MODEL_ID");
            sql.Append(" WHERE AHMCT.ORG_ID=").Append(model.OrgId).Append(" AND AHMCT.LEVEL_CHANGE_ID=").Append(model.LevelChangeId);


            return DB.ExecuteQuery(sql.ToString());
        }
        /// <summary>
        /// Removes one detail row identified by org, change id, partner, channel and model. The
        /// confirmation text is returned once ExecuteTransaction returns and does not depend on how
        /// many rows matched.
        /// </summary>
        public string DeleteDetailModel(CommonParamsDataModel model)
        {
            TransactionHandler txn = new TransactionHandler();
            TransactionHandler.TransactionBody body = (OracleCommand command) =>
            {
                OracleParameter[] values = { new OracleParameter("ORG_ID", model.OrgId),
                                             new OracleParameter("LEVEL_CHANGE_ID", model.LevelChangeId),
                                             new OracleParameter("PARTNER_ID", model.PartnerId),
                                             new OracleParameter("CHANNEL_ID", model.ChannelId),
                                             new OracleParameter("MODEL_ID", model.ModelId)};
                DB.DeleteRecord("AM_LEVEL_CHANNEL_MODEL_T", values, command);
            };
            txn.ExecuteTransaction(body);
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Re-points the change header at another agent (AgentId), keyed by org and change id.
        /// Existing detail rows are not touched here.
        /// </summary>
        public string UpdateAgentRecord(CommonParamsDataModel model)
        {
            TransactionHandler txn = new TransactionHandler();
            TransactionHandler.TransactionBody body = (OracleCommand command) =>
            {
                OracleParameter[] to_Update = { new OracleParameter("AGENT_ID", model.AgentId) };
                OracleParameter[] where_Clause = { new OracleParameter("ORG_ID", model.OrgId),
                                                   new OracleParameter("LEVEL_CHANGE_ID", model.LevelChangeId)};
                DB.UpdateRecord("AM_AGENT_LEVEL_CHANGE_T", to_Update, where_Clause, command);
            };
            txn.ExecuteTransaction(body);
            return "Agent Has Been Updated";
        }
        /// <summary>
        /// Returns the agent's live channel-model assignments (TERMINATION_ID null) in the org,
        /// with partner, channel and model names and the current designation. Assignments already
        /// attached to the given level change are left out.
        /// </summary>
        public DataTable GetCurrentModelChannelByAgent(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("AGENT_ID", model.AgentId) };
            var sql = new StringBuilder("SELECT  ");

            sql.Append(" ADT.DESIGNATION_NAME ,ADT.DESIGNATION_LEVEL,ADT.DESIGNATION_ID,AGD.DESIGNATION_ID,  ");
            sql.Append(" AMT.ORG_ID,AMT.AGENT_ID,AMT.PARTNER_ID,AMT.CHANNEL_ID,AMT.MODEL_ID,AMT.CREATED_BY,AMT.CREATION_DATE,AMT.LAST_UPDATED_BY,");
            sql.Append(" AMT.LAST_UPDATE_DATE,AMT.TERMINATION_ID,AMT.TERMINATION_DATE,AMT.TERMINATION_BY,AMT.DELETE_FLAG,AGT.AGENT_NAME,APT.PARTNER_NAME,");
            sql.Append(" ACT.CHANNEL_NAME,ACMT.MODEL_NAME  ");
            sql.Append(" FROM AM_AGENT_CHANNEL_MODEL_T AMT  ");
            sql.Append(" LEFT JOIN AM_AGENT_T AGT ON AGT.AGENT_ID = AMT.AGENT_ID AND AGT.ORG_ID = AMT.ORG_ID");
            sql.Append(" LEFT JOIN AM_PARTNER_T APT ON AMT.PARTNER_ID = APT.PARTNER_ID AND AMT.ORG_ID = APT.ORG_ID  ");
            sql.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON AMT.CHANNEL_ID = ACT.CHANNEL_ID AND AMT.ORG_ID = ACT.ORG_ID  ");
            sql.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AMT.MODEL_ID = ACMT.MODEL_ID AND AMT.ORG_ID = ACMT.ORG_ID AND AMT.CHANNEL_ID = ACMT.CHANNEL_ID");
            // The designation is found through AM_AGENT_DESIGNATION_T on all five keys. An
            // assignment without a designation row still appears, with null designation columns.
            sql.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T AGD ON AMT.ORG_ID=AGD.ORG_ID AND AMT.AGENT_ID= AGD.AGENT_ID AND AMT.PARTNER_ID= AGD.PARTNER_ID AND AMT.CHANNEL_ID =AGD.CHANNEL_ID AND AMT.MODEL_ID= AGD.MODEL_ID");
            sql.Append(" LEFT JOIN AM_DESIGNATION_T adt ON AGD.ORG_ID =ADT.ORG_ID AND AGD.DESIGNATION_ID =ADT.DESIGNATION_ID ");
            sql.Append(" WHERE  ");
            sql.Append(" AMT.AGENT_ID = :AGENT_ID  ");
            sql.Append(" AND AMT.ORG_ID = ").Append(model.OrgId).Append("  ");
            sql.Append(" AND AMT.TERMINATION_ID IS NULL");
            // An assignment is dropped only if a detail row with the same
            // org/agent/partner/channel/model exists for this LEVEL_CHANGE_ID. For example, after
            // SaveChildRecords inserts partner 1/channel 2/model 3 for change 10, that assignment
            // no longer appears for change 10, but it still appears for change 11.
            sql.Append(" AND NOT EXISTS (SELECT ORG_ID,AGENT_ID ,PARTNER_ID,CHANNEL_ID ,MODEL_ID  FROM AM_LEVEL_CHANNEL_MODEL_T WHERE ORG_ID = AMT.ORG_ID  AND AGENT_ID = AMT.AGENT_ID  AND PARTNER_ID = AMT.PARTNER_ID  AND CHANNEL_ID = AMT.CHANNEL_ID  AND MODEL_ID =AMT.MODEL_ID AND LEVEL_CHANGE_ID=" + model.LevelChangeId.ToString() + ")");
            return DB.ExecuteQuery(sql.ToString(), parameters);
        }
        /// <summary>
        /// Returns the agent's designation rows for one partner/channel/model. It adds the
        /// supervisor's name, a "NAME (Level: n) " label, the integer level as D_LEVEL, and the
        /// description from the 'DESIGNATION' parameter setup of the given application. Because of
        /// the inner joins, a designation with no setup detail whose ABBREVIATION equals its name
        /// yields no row.
        /// </summary>
        public DataTable CustomQueryForDesignation(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("APPLICATION_ID", model.AppId),
                                              new OracleParameter("ORG_ID", model.OrgId),
                                              new OracleParameter("AGENT_ID", model.AGENT_ID),
                                              new OracleParameter("PARTNER_ID", model.PartnerId),
                                              new OracleParameter("CHANNEL_ID", model.ChannelId),
                                              new OracleParameter("MODEL_ID", model.ModelId)};

            var sql = new StringBuilder();

            sql.Append("select ad.*,agent.AGENT_NAME,(d.DESIGNATION_NAME || ' (Level: '|| cast(d.DESIGNATION_LEVEL as integer )||') ' )DESIGNATION_NAME ,cast(d.DESIGNATION_LEVEL as integer )D_LEVEL, (b.DESCRIPTION) DESIGNATION ");
            // ad must stay last in this comma-separated FROM list. The following LEFT JOIN
            // attaches to the table written directly before it, and its ON clause refers to ad.
            sql.Append("from  AM_DESIGNATION_T d, GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, AM_AGENT_DESIGNATION_T ad ");
            sql.Append("left join AM_AGENT_T agent on agent.ORG_ID = ad.ORG_ID AND agent.AGENT_ID = ad.SUPERVISOR_ID ");
            sql.Append("where  a.ORG_ID = b.ORG_ID AND b.ORG_ID = d.ORG_ID AND a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND  b.ABBREVIATION = d.DESIGNATION_NAME and ad.ORG_ID = d.ORG_ID and ad.DESIGNATION_ID = d.DESIGNATION_ID and ");
            sql.Append("a.APPLICATION_ID = :APPLICATION_ID and a.SETUP_NAME = 'DESIGNATION' and ad.ORG_ID = :ORG_ID AND ad.AGENT_ID= :AGENT_ID and ad.PARTNER_ID= :PARTNER_ID  and ad.CHANNEL_ID= :CHANNEL_ID  and ad.MODEL_ID= :MODEL_ID");

            return DB.ExecuteQuery(sql.ToString(), parameters);

        }
        /// <summary>
        /// Returns the agent's designation and supervisor for one org/partner/channel/model, with
        /// LEVEL_DESC built like the other "NAME (Level: n)" labels. The LEFT JOIN keeps the agent
        /// row when the designation id has no match; the name and level are then null.
        /// </summary>
        public DataTable GetAgentDesignationLevel(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId),
                                             new OracleParameter("AGENT_ID", model.AGENT_ID),
                                             new OracleParameter("PARTNER_ID", model.PartnerId),
                                             new OracleParameter("CHANNEL_ID", model.ChannelId),
                                             new OracleParameter("MODEL_ID", model.ModelId)};

            var sql = new StringBuilder();

            sql.Append("SELECT AADT.AGENT_ID,AADT.PARTNER_ID, AADT.CHANNEL_ID, AADT.MODEL_ID, AADT.DESIGNATION_ID,ADT.DESIGNATION_NAME,ADT.DESIGNATION_LEVEL," + DBSyntax.NVL + "((ADT.DESIGNATION_NAME || ' (Level: '|| cast(adt.DESIGNATION_LEVEL as integer )||')' ), ' ') LEVEL_DESC,");
            sql.Append(" AADT.SUPERVISOR_ID FROM AM_AGENT_DESIGNATION_T AADT");
            sql.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AADT.ORG_ID = ADT.ORG_ID AND AADT.DESIGNATION_ID = ADT.DESIGNATION_ID");
            sql.Append(" WHERE AADT.ORG_ID = :ORG_ID AND AADT.AGENT_ID= :AGENT_ID and AADT.PARTNER_ID= :PARTNER_ID  and AADT.CHANNEL_ID= :CHANNEL_ID  and AADT.MODEL_ID= :MODEL_ID");

            return DB.ExecuteQuery(sql.ToString(), parameters);

        }
        /// <summary>
        /// Lists the designations the agency defines for a channel/model, as id plus "NAME (Level:
        /// n)" label, ordered by designation id, to choose a target level from.
        /// </summary>
        public DataTable GetAgentDesignation(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("DESIGNATION_LEVEL", model.DesignationLevel), new OracleParameter("CHANNEL_ID", model.ChannelId), new OracleParameter("MODEL_ID", model.ModelId) };
            var sql = new StringBuilder();
            
                sql.Append("SELECT ad.DESIGNATION_ID,(ADT.DESIGNATION_NAME || ' (Level: '|| CAST(adt.DESIGNATION_LEVEL AS INTEGER )||')' ) Level_desc ");
            
            sql.Append(" FROM AM_AGENCY_DESIGNATION_T ad INNER JOIN AM_DESIGNATION_T adt ON ad.designation_id=adt.designation_id WHERE ad.ORG_ID =" + model.OrgId.ToString());
            sql.Append(" AND ad.CHANNEL_ID=" + model.ChannelId.ToString() + " AND ad.MODEL_ID=" + model.ModelId.ToString());
            // LevelType "D" keeps levels at or below DesignationLevel; any other value keeps
            // levels at or above it. With DesignationLevel 3, "D" returns levels up to and
            // including 3, while "P" returns 3 and higher; in both cases the current level 3
            // itself is included.
            if (model.LevelType == "D")
            {
                sql.Append(" AND cast(adt.DESIGNATION_LEVEL as integer) <= " + model.DesignationLevel.ToString() + "  ORDER BY ad.DESIGNATION_ID ASC");
            }
            else
            {
                sql.Append(" AND cast(adt.DESIGNATION_LEVEL as integer) >= " + model.DesignationLevel.ToString() + "  ORDER BY ad.DESIGNATION_ID ASC");
            }


            return DB.ExecuteQuery(sql.ToString());
        }
        /// <summary>
        /// A single AgentSetupService shared by every call on this instance. The demotion and
        /// promotion supervisor methods call its SaveAgentHierarchy to record each supervisor
        /// change; they pass it only the log model, not the OracleCommand.
        /// </summary>
        AgentSetupService AgentService = new AgentSetupService();
        /// <summary>
        /// Inserts one detail row for the change. It records the slot (partner/channel/model), the
        /// previous and new designation ids and a proposed NEW_SUPERVISOR_ID, stamped with the
        /// current user and local time. CheckSuperVisor and UpdateAgentSupervisor later read
        /// NEW_SUPERVISOR_ID when the agent has no current supervisor.
        /// </summary>
        public string SaveChildRecords(CommonParamsDataModel model)
        {
            TransactionHandler txn = new TransactionHandler();
            TransactionHandler.TransactionBody body = (OracleCommand command) =>
            {
                OracleParameter[] values = {
                                               new OracleParameter("ORG_ID",model.OrgId),
                                               new OracleParameter("LEVEL_CHANGE_ID",model.LevelChangeId),
                                               new OracleParameter("AGENT_ID", model.AgentId),
                                               new OracleParameter("MODEL_ID", model.ModelId),
                                               new OracleParameter("CHANNEL_ID", model.ChannelId),
                                               new OracleParameter("PARTNER_ID", model.PartnerId),
                                               new OracleParameter("PREVIOUS_LEVEL", model.PreviousLevelId),
                                               new OracleParameter("NEW_LEVEL", model.NewLevelId),
                                               new OracleParameter("NEW_SUPERVISOR_ID", model.NewSupervisorId),
                                               new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                               new OracleParameter("CREATION_DATE", DateTime.Now),
                                              };
                DB.InsertRecord("AM_LEVEL_CHANNEL_MODEL_T", values, command);
            };
            txn.ExecuteTransaction(body);
            return "Level Has Been Changed";
        }
        /// <summary>
        /// Returns the agent's proposal documents in one partner/channel/model. They are restricted
        /// to RECORD_TYPE 'O', DOCUMENT_TYPE 'P', ENDORSEMENT_NO 0, and an underwriting status
        /// outside the listed set.
        /// </summary>
        public DataTable GetPendingProposal(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("AGENT_ID", model.AgentId) };
            var sql = new StringBuilder("SELECT * FROM IL_DOC_HEADER_T DCT WHERE AGENT_ID=:AGENT_ID AND ORG_ID=" + model.OrgId.ToString());
            sql.Append(" AND RECORD_TYPE = 'O' AND PARTNER_ID = " + model.PartnerId.ToString() + " AND MODEL_ID = " + model.ModelId.ToString() + " AND CHANNEL_ID = " + model.ChannelId.ToString());
            sql.Append(" AND DOCUMENT_TYPE='P' AND UNDWT_STATUS NOT IN (4,5,10,7,6)");
            sql.Append(" AND DCT.ENDORSEMENT_NO=0");
            return DB.ExecuteQuery(sql.ToString(), parameters);
        }
        /// <summary>
        /// Updates the header's reason, type and date. ChangeDate must be in dd/MM/yyyy form for
        /// ConversionExtensions.ToDateTime. The LevelType stored here as LEVEL_CHANGE_TYPE decides,
        /// at posting time, whether UpdateLevel runs the demotion ("D") or promotion ("P")
        /// supervisor logic.
        /// </summary>
        public string UpdateLevelHeader(CommonParamsDataModel model)
        {
            TransactionHandler txn = new TransactionHandler();
            TransactionHandler.TransactionBody body = (OracleCommand command) =>
            {
                OracleParameter[] to_Update = {  new OracleParameter("LEVEL_CHANGE_REASON", model.LevelChangeReason), 
                                                 new OracleParameter("LEVEL_CHANGE_TYPE", model.LevelType), 
                                                 new OracleParameter("LEVEL_CHANGE_DATE", ConversionExtensions.ToDateTime(model.ChangeDate,"dd/MM/yyyy"))};
                OracleParameter[] where_Clause = { new OracleParameter("ORG_ID", model.OrgId),
                                                   new OracleParameter("LEVEL_CHANGE_ID", model.LevelChangeId)};
                DB.UpdateRecord("AM_AGENT_LEVEL_CHANGE_T", to_Update, where_Clause, command);
            };
            txn.ExecuteTransaction(body);
            return "Record Has Been Updated";
        }
        /// <summary>
        /// Sets the header column named by RecordType to DocType and stamps LOCKED_BY/LOCKED_DATE,
        /// whatever RecordType names. The lambda assigns Message, which is returned after
        /// ExecuteTransaction. When CheckSuperVisor reports that no supervisor is known, no update
        /// is written and the caller gets "Please Assign Supervisor" instead.
        /// </summary>
        public string LockFlag(CommonParamsDataModel model)
        {

            string RecordDate = "LOCKED_DATE";
            string RecordBy = "LOCKED_BY";
            string Message = "";
            TransactionHandler txn = new TransactionHandler();
            TransactionHandler.TransactionBody body = (OracleCommand command) =>
            {
                List<OracleParameter> to_update = new List<OracleParameter>();
                to_update.Add(new OracleParameter(model.RecordType, model.DocType));
                to_update.Add(new OracleParameter(RecordBy, UserGlobals.GetUserName()));
                to_update.Add(new OracleParameter(RecordDate, DateTime.Now));
                List<OracleParameter> where_clause = new List<OracleParameter>();
                where_clause.Add(new OracleParameter("ORG_ID", model.OrgId));
                where_clause.Add(new OracleParameter("LEVEL_CHANGE_ID", model.LevelChangeId));
                // CheckSuperVisor runs on the same command as the update, so it sees rows written
                // earlier in this transaction. A true result means "no supervisor", which blocks
                // the lock.
                if(CheckSuperVisor(model, command))
                {
                    Message = "Please Assign Supervisor";
                }
                else
                {
                    DB.UpdateRecord("AM_AGENT_LEVEL_CHANGE_T", to_update.ToArray(), where_clause.ToArray(), command);
                    Message = "Record Has Been Locked";
                }
                
            };
            txn.ExecuteTransaction(body);
            return Message;
        }

        /// <summary>
        /// Returns false when a supervisor is known for the agent's slot and true otherwise. The
        /// slot is joined to its level-change detail rows without a LEVEL_CHANGE_ID filter, and
        /// only the first returned row is examined. No joined row at all also gives true.
        /// </summary>
        public bool CheckSuperVisor(CommonParamsDataModel model,OracleCommand command)
        {
            StringBuilder sql = new StringBuilder("SELECT AGDT.SUPERVISOR_ID,AACMT.NEW_SUPERVISOR_ID FROM AM_AGENT_DESIGNATION_T AGDT INNER JOIN AM_LEVEL_CHANNEL_MODEL_T  AACMT");
            sql.Append(" ON AGDT.ORG_ID=AACMT.ORG_ID AND AGDT.AGENT_ID=AACMT.AGENT_ID AND AGDT.PARTNER_ID=AACMT.PARTNER_ID AND AGDT.CHANNEL_ID=AACMT.CHANNEL_ID AND AGDT.MODEL_ID=AACMT.MODEL_ID ");
            sql.Append(" WHERE AGDT.ORG_ID=" + model.OrgId.ToString() + " AND AGDT.PARTNER_ID=" + model.PartnerId.ToString() + " AND AGDT.CHANNEL_ID=" + model.ChannelId.ToString());
            sql.Append(" AND AGDT.MODEL_ID=" + model.ModelId.ToString() + " AND AGDT.AGENT_ID=" + AgentIdLiteral(model.AgentId));
            var dt = DB.ExecuteQuery(sql.ToString(), command);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Empty values become "0", so Convert.ToInt32 can parse them. For example,
                // SUPERVISOR_ID null with NEW_SUPERVISOR_ID 57 gives "0" and "57"; 57 > 0, so the
                // method returns false and the lock proceeds. With both null it returns true.
                string SuperVisor = dt.Rows[0][0].ToString() != "" ? dt.Rows[0][0].ToString() : "0";
                string NewSuperVisor = dt.Rows[0][1].ToString() != "" ? dt.Rows[0][1].ToString() : "0";
                if (Convert.ToInt32(SuperVisor) > 0 || Convert.ToInt32(NewSuperVisor) > 0)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Normalises an agent id before it goes into SQL text by parsing it as a long with the
        /// invariant culture and printing it back. For example, " 0042" becomes "42" and "-5" stays
        /// "-5". Non-numeric text throws FormatException, null throws ArgumentNullException, and
        /// values outside the long range throw OverflowException, so the result holds only digits
        /// and an optional minus sign.
        /// </summary>
        private static string AgentIdLiteral(string agentId)
        {
            return long.Parse(agentId, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Sets a header flag column (named by RecordType) to DocType, together with the matching
        /// BY/DATE audit columns. Posting with any DocType other than "N" also applies the level
        /// change through UpdateLevel.
        /// </summary>
        public string UpdateLevelFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string recordText = null;
            // Only LOCK_FLAG and POST_FLAG select audit column names and message text. For any
            // other RecordType, the three names stay null, and the final message reads "Record Has
            // Been " with nothing after it.
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordDate = "LOCKED_DATE";
                    RecordBy = "LOCKED_BY";
                    recordText = "Locked";
                    break;
                case "POST_FLAG":
                    RecordDate = "POSTED_DATE";
                    RecordBy = "POSTED_BY";
                    recordText = "Posted";
                    break;
                default:
                    break;
            }

            TransactionHandler txn = new TransactionHandler();
            TransactionHandler.TransactionBody body = (OracleCommand command) =>
            {
                List<OracleParameter> to_update = new List<OracleParameter>();
                to_update.Add(new OracleParameter(model.RecordType, model.DocType));
                to_update.Add(new OracleParameter(RecordBy, UserGlobals.GetUserName()));
                to_update.Add(new OracleParameter(RecordDate, DateTime.Now));
                List<OracleParameter> where_clause = new List<OracleParameter>();
                where_clause.Add(new OracleParameter("ORG_ID", model.OrgId));
                where_clause.Add(new OracleParameter("LEVEL_CHANGE_ID", model.LevelChangeId));
                DB.UpdateRecord("AM_AGENT_LEVEL_CHANGE_T", to_update.ToArray(), where_clause.ToArray(), command);
                // UpdateLevel is given no command; it opens its own TransactionHandler for each
                // detail row. DocType "N" never triggers it, so un-posting does not reverse
                // designation changes.
                if (model.RecordType == "POST_FLAG" && model.DocType != "N")
                {
                    UpdateLevel(model);
                }
            };
            txn.ExecuteTransaction(body);
            // DocType "N" overrides the text for either flag. For example, RecordType POST_FLAG
            // with DocType "N" returns "Record Has Been Un Locked".
            if (model.DocType == "N")
            {
                recordText = "Un Locked";
            }
            return "Record Has Been " + recordText;
        }
        /// <summary>
        /// Applies a posted change. For each detail row from GetLevelModelChannel, in its own
        /// transaction: set the agent's DESIGNATION_ID to NEW_LEVEL, adjust supervisors according
        /// to the header's change type, then refresh commission hierarchies on the agent's open
        /// proposals. The caller's model is overwritten row by row and ends up holding the last
        /// row's values. The same message is returned when there are no rows.
        /// </summary>
        public string UpdateLevel(CommonParamsDataModel model)
        {
            DataTable dt = GetLevelModelChannel(model);
            ProposalEntryService ServiceProposal = new ProposalEntryService();
            if(dt.Rows.Count > 0 && dt != null)
            {
                foreach (DataRow rowSub in dt.Rows)
                {
                    // Later steps read the slot keys from model, so these assignments must happen
                    // before the transaction body runs. An empty or non-numeric id column makes
                    // Convert.ToInt32 throw.
                    model.AgentId = rowSub["AGENT_ID"].ToString();
                    model.PartnerId = Convert.ToInt32(rowSub["PARTNER_ID"].ToString());
                    model.ChannelId = Convert.ToInt32(rowSub["CHANNEL_ID"].ToString());
                    model.ModelId = Convert.ToInt32(rowSub["MODEL_ID"].ToString());
                    model.NewLevelId = Convert.ToInt32(rowSub["NEW_LEVEL"].ToString());
                    // LevelChangeReason is reused to carry LEVEL_CHANGE_TYPE ("D", "P" or anything
                    // else) for the branch below; it does not hold the header's reason code here.
                    model.LevelChangeReason = rowSub["LEVEL_CHANGE_TYPE"].ToString();

                    TransactionHandler txn = new TransactionHandler();
                    TransactionHandler.TransactionBody body = (OracleCommand command) =>
                    {
                        OracleParameter[] to_Update = { new OracleParameter("DESIGNATION_ID", model.NewLevelId) };
                        OracleParameter[] where_Clause = { new OracleParameter("ORG_ID",model.OrgId),
                                                           new OracleParameter("AGENT_ID",model.AgentId),
                                                           new OracleParameter("MODEL_ID",model.ModelId),
                                                           new OracleParameter("CHANNEL_ID",model.ChannelId),
                                                           new OracleParameter("PARTNER_ID",model.PartnerId)};
                        DB.UpdateRecord("AM_AGENT_DESIGNATION_T", to_Update, where_Clause, command);

                        // "D" reattaches the agent's direct reports to the agent's supervisor. "P"
                        // finds the agent a new supervisor higher up the chain. Any other type,
                        // including null from the LEFT JOIN, changes no supervisor but still
                        // refreshes hierarchies.
                        if (model.LevelChangeReason != null && model.LevelChangeReason == "D" )
                        {
                            UpdateAgentSupervisor(model, command);
                        }
                        else if(model.LevelChangeReason !=null && model.LevelChangeReason == "P")
                        {
                            UpdateAgentSupervisorAfterPromotion(model, command);
                        }
                        // Runs after the designation and supervisor updates on the same command,
                        // so the hierarchy rebuild works from the changed rows.
                        UpdateAgentHierarchy(model, ServiceProposal, command);
                    };
                    txn.ExecuteTransaction(body);
                }
            }
            string message = "Record Has Been Updated";
            return message;
        }
        /// <summary>
        /// Returns the detail rows of one change together with the header's LEVEL_CHANGE_TYPE. When
        /// no header matches, the LEFT JOIN leaves the type null.
        /// </summary>
        public DataTable GetLevelModelChannel(CommonParamsDataModel model)
        {
            var sql = new StringBuilder(@"SELECT ALCMT.ORG_ID,ALCMT.LEVEL_CHANGE_ID,ALCMT.AGENT_ID,ALCMT.PARTNER_ID,ALCMT.CHANNEL_ID,ALCMT.MODEL_ID,ALCMT.PREVIOUS_LEVEL,ALCMT.NEW_LEVEL,");
            sql.Append("AAGLC.LEVEL_CHANGE_TYPE FROM AM_LEVEL_CHANNEL_MODEL_T ALCMT LEFT JOIN AM_AGENT_LEVEL_CHANGE_T AAGLC ON AAGLC.ORG_ID=ALCMT.ORG_ID AND AAGLC.LEVEL_CHANGE_ID=ALCMT.LEVEL_CHANGE_ID");
            sql.Append(" WHERE ALCMT.ORG_ID=" + model.OrgId.ToString() + " AND ALCMT.LEVEL_CHANGE_ID=" + model.LevelChangeId.ToString());
            return DB.ExecuteQuery(sql.ToString());
        }
        /// <summary>
        /// Finds each distinct open proposal (same status filters as GetPendingProposal, not
        /// cancelled or rejected) that has an open commission-hierarchy row (END_DATE null) for the
        /// agent's slot. For each one, it reloads the full document and asks ProposalEntryService
        /// to rebuild its hierarchy on the caller's command. The WHERE conditions on IDAT make the
        /// LEFT JOIN behave as an inner join. DISTINCT collapses documents that carry several
        /// hierarchy rows for the agent into one.
        /// </summary>
        public void UpdateAgentHierarchy(CommonParamsDataModel model, ProposalEntryService ServiceProposal,OracleCommand command)
        {
            var sql = new StringBuilder(@"SELECT DISTINCT IDHT.ORG_ID,IDHT.BRANCH_ID,IDHT.MAIN_PRODUCT_CODE,IDHT.SUB_PRODUCT_CODE,IDHT.TAKAFUL_TYPE,IDHT.DOCUMENT_TYPE,IDHT.DOCUMENT_NO,IDHT.RECORD_TYPE,");
            sql.Append(" IDHT.DOCUMENT_YEAR,IDHT.ISSUE_COUNT,IDHT.APPLICATION_ID,IDHT.ENDORSEMENT_NO,IDHT.DOC_REFERENCE_NO FROM IL_DOC_HEADER_T IDHT LEFT JOIN IL_DOC_COMM_HIERARCHY_T IDAT ON");
            sql.Append(" IDHT.ORG_ID=IDAT.ORG_ID AND IDHT.BRANCH_ID=IDAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE=IDAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE=IDAT.SUB_PRODUCT_CODE");
            sql.Append(" AND IDHT.TAKAFUL_TYPE=IDAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE=IDAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO=IDAT.DOCUMENT_NO AND IDHT.RECORD_TYPE=IDAT.RECORD_TYPE AND");
            sql.Append(" IDHT.DOCUMENT_YEAR=IDAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT=IDAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO=IDAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID=IDAT.APPLICATION_ID");
            sql.Append(" WHERE IDAT.ORG_ID=" + model.OrgId.ToString() + " AND IDAT.AGENT_ID=" + AgentIdLiteral(model.AgentId) + " AND IDAT.PARTNER_ID =" + model.PartnerId.ToString() + " AND IDAT.CHANNEL_ID=" + model.ChannelId.ToString() + " AND IDAT.MODEL_ID=" + model.ModelId.ToString() + " AND  IDHT.RECORD_TYPE = 'O' AND  IDHT.DOCUMENT_TYPE='P'");
            sql.Append(" AND  IDHT.UNDWT_STATUS NOT IN (4,5,10,7,6) AND  IDHT.ENDORSEMENT_NO=0 AND  " + DBSyntax.NVL + "(CANCEL_TAG,'N')='N' and " + DBSyntax.NVL + "(REJECTED_TAG,'N')='N'AND IDAT.END_DATE IS NULL");
            var dt = DB.ExecuteQuery(sql.ToString(), command);
            foreach (DataRow row in dt.Rows)
            {
                var reqDocHeader = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(row["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString()),
                    MainProductCode = Convert.ToInt32(row["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(row["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = row["TAKAFUL_TYPE"].ToString(),
                    DocType = row["DOCUMENT_TYPE"].ToString(),
                    DocNo = row["DOCUMENT_NO"].ToString(),
                    RecordType = row["RECORD_TYPE"].ToString(),
                    Year = row["DOCUMENT_YEAR"].ToString(),
                    IssueCount = row["ISSUE_COUNT"].ToString(),
                    ApplicationId = row["APPLICATION_ID"].ToString(),
                    AppId = Convert.ToInt32(row["APPLICATION_ID"].ToString()),
                    EndorsementNo = row["ENDORSEMENT_NO"].ToString(),
                    RefNo = row["DOC_REFERENCE_NO"].ToString()
                };
                // The object built from the row is replaced by what GetDocObj returns. Only its
                // ReferenceKey, RecordType and DocType are passed, so UpdateHierarchy works on the
                // reloaded document.
                reqDocHeader = DocHeaderUtilityILAS.GetDocObj(reqDocHeader.ReferenceKey, reqDocHeader.RecordType, reqDocHeader.DocType, command, false, true);
                ServiceProposal.UpdateHierarchy(reqDocHeader, command);
            }
        }
        /// <summary>
        /// Demotion handling. Reads the agent's current SUPERVISOR_ID and this change's
        /// NEW_SUPERVISOR_ID; if the agent has no supervisor, it takes the proposed one. It then
        /// logs and reattaches everyone the agent directly supervised to that supervisor. Example:
        /// agent 42 under 17 with reports 50 and 51 logs 50→17 and 51→17 (previous 42), then sets
        /// SUPERVISOR_ID=17 where it was 42. With no joined row nothing changes.
        /// </summary>
        public void UpdateAgentSupervisor(CommonParamsDataModel model,OracleCommand command)
        {
            StringBuilder sql = new StringBuilder("SELECT AGDT.SUPERVISOR_ID,AACMT.NEW_SUPERVISOR_ID FROM AM_AGENT_DESIGNATION_T AGDT INNER JOIN AM_LEVEL_CHANNEL_MODEL_T  AACMT");
            sql.Append(" ON AGDT.ORG_ID=AACMT.ORG_ID AND AGDT.AGENT_ID=AACMT.AGENT_ID AND AGDT.PARTNER_ID=AACMT.PARTNER_ID AND AGDT.CHANNEL_ID=AACMT.CHANNEL_ID AND AGDT.MODEL_ID=AACMT.MODEL_ID ");
            sql.Append(" WHERE AGDT.ORG_ID=" + model.OrgId.ToString() + " AND AGDT.PARTNER_ID=" + model.PartnerId.ToString() + " AND AGDT.CHANNEL_ID=" + model.ChannelId.ToString());
            sql.Append(" AND AGDT.MODEL_ID=" + model.ModelId.ToString() + " AND AGDT.AGENT_ID=" + AgentIdLiteral(model.AgentId) + " AND AACMT.LEVEL_CHANGE_ID=" + model.LevelChangeId.ToString());
            var dt = DB.ExecuteQuery(sql.ToString(),command);
            if(dt!=null && dt.Rows.Count > 0)
            {
                string SuperVisor = dt.Rows[0][0].ToString();
                // An existing supervisor wins, and NEW_SUPERVISOR_ID is ignored. Only when the
                // agent has none is the proposed id written, or the text "NULL", which lands in
                // the SQL as a null value.
                if(string.IsNullOrEmpty(SuperVisor))
                {
                    SuperVisor = dt.Rows[0][1].ToString() != "" ? dt.Rows[0][1].ToString() : "NULL";
                    var SupervisorUpdate = new StringBuilder("Update AM_AGENT_DESIGNATION_T SET SUPERVISOR_ID=" +SuperVisor+ " WHERE");
                    SupervisorUpdate.Append(" ORG_ID=" + model.OrgId.ToString() + " AND PARTNER_ID=" + model.PartnerId.ToString() + " AND CHANNEL_ID=" + model.ChannelId.ToString());
                    SupervisorUpdate.Append(" AND MODEL_ID=" + model.ModelId.ToString() + " AND AGENT_ID=" + AgentIdLiteral(model.AgentId));
                    DB.ExecuteDML(SupervisorUpdate.ToString(), command);
                }
                // "NULL" marks that neither a current nor a proposed supervisor exists. In that
                // case no log rows are written, but the reattach below still runs and leaves the
                // former reports without a supervisor.
                if (SuperVisor != "NULL")
                {
                    StringBuilder sql1 = new StringBuilder(@"SELECT AGENT_ID,SUPERVISOR_ID FROM AM_AGENT_DESIGNATION_T WHERE ORG_ID=" + model.OrgId.ToString()
                    + " AND PARTNER_ID=" + model.PartnerId.ToString());
                    sql1.Append(" AND CHANNEL_ID=" + model.ChannelId.ToString() + " AND MODEL_ID=" + model.ModelId.ToString() + " AND SUPERVISOR_ID=" + AgentIdLiteral(model.AgentId));
                    // The reports must be read before the final UPDATE. Afterwards their
                    // SUPERVISOR_ID no longer equals the agent's id, and they could not be found
                    // for logging.
                    DataTable dtAD = DB.ExecuteQuery(sql1.ToString(), command);
                    if (dtAD != null)
                    {
                        for (int j = 0; j < dtAD.Rows.Count; j++)
                        {
                            DataRow rowT = dtAD.Rows[j];
                            // A blank AGENT_ID becomes "0", so Convert.ToInt32 yields 0 instead of
                            // throwing.
                            string agents = rowT[0].ToString().Trim() != "" ? rowT[0].ToString().Trim() : "0";
                            AgentHierarchyLogModel AgentHierarchy = new AgentHierarchyLogModel();
                            AgentHierarchy.ORG_ID = model.OrgId;
                            AgentHierarchy.PARTNER_ID = model.PartnerId;
                            AgentHierarchy.CHANNEL_ID = model.ChannelId;
                            AgentHierarchy.MODEL_ID = model.ModelId;
                            AgentHierarchy.AGENT_ID = Convert.ToInt32(agents);
                            AgentHierarchy.NEW_SUPERVISOR_ID = Convert.ToInt32(SuperVisor);
                            AgentHierarchy.PREVIOUS_SUPERVISOR_ID = Convert.ToInt32(model.AgentId);
                            AgentHierarchy.PROCESS_TYPE = "Demotion";
                            AgentService.SaveAgentHierarchy(AgentHierarchy);
                        }
                    }
                }

                // Reattaches every row in the slot's partner/channel/model that the demoted agent
                // supervised, whether or not log rows were written above.
                var SupervisorUpdate1 = new StringBuilder("Update AM_AGENT_DESIGNATION_T SET SUPERVISOR_ID=" + SuperVisor + " WHERE");
                SupervisorUpdate1.Append(" ORG_ID=" + model.OrgId.ToString() + " AND PARTNER_ID=" + model.PartnerId.ToString() + " AND CHANNEL_ID=" + model.ChannelId.ToString());
                SupervisorUpdate1.Append(" AND MODEL_ID=" + model.ModelId.ToString() + " AND SUPERVISOR_ID=" + AgentIdLiteral(model.AgentId));
                DB.ExecuteDML(SupervisorUpdate1.ToString(), command);
            }
        }
        /// <summary>
        /// Promotion handling. Looks up the numeric level of the new designation, then walks the
        /// agent's supervisor chain upward. It makes the nearest-ranked ancestor whose level
        /// exceeds the new level the agent's supervisor; if no such ancestor exists, it clears the
        /// supervisor. Either way, it logs a "Promotion" hierarchy entry. Both Rows[0] reads
        /// require that the designation and the agent's designation row exist; otherwise they
        /// throw.
        /// </summary>
        public void UpdateAgentSupervisorAfterPromotion(CommonParamsDataModel model, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder(@"SELECT DESIGNATION_LEVEL FROM AM_DESIGNATION_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND DESIGNATION_ID=" + model.NewLevelId.ToString());
            var dt = DB.ExecuteQuery(sql.ToString(), command);
            int designationLevel = Convert.ToInt32(dt.Rows[0][0].ToString());

            StringBuilder sql1 = new StringBuilder(@"SELECT SUPERVISOR_ID FROM AM_AGENT_DESIGNATION_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND AGENT_ID=" + AgentIdLiteral(model.AgentId));
            sql1.Append(" AND PARTNER_ID =" + model.PartnerId.ToString() + " AND CHANNEL_ID =" + model.ChannelId.ToString() + " AND MODEL_ID =" + model.ModelId.ToString());
            DataTable dtLevel = DB.ExecuteQuery(sql1.ToString(), command);
            StringBuilder sql2 = new StringBuilder(@"SELECT QRYA.AGENT_ID,QRYA.AGENT_NAME,QRYA.AGENT_LEVEL, QRYA.AGENT_DESIGNATION,QRYA.SUPERVISOR_ID,QRYA.SUPERVISOR_NAME");
            sql2.Append(" FROM (SELECT AGDT.AGENT_ID,AGT.AGENT_NAME,ADT.DESIGNATION_LEVEL AGENT_LEVEL,ADT.DESIGNATION_NAME AGENT_DESIGNATION,");
            sql2.Append(" AGDT.SUPERVISOR_ID,AGTSPR.agent_name SUPERVISOR_NAME FROM AM_AGENT_DESIGNATION_T AGDT INNER JOIN AM_AGENT_T AGT");
            sql2.Append(" ON AGDT.ORG_ID = AGT.ORG_ID AND AGDT.AGENT_ID = AGT.AGENT_ID LEFT OUTER JOIN AM_AGENT_T AGTSPR ON AGDT.ORG_ID = AGTSPR.ORG_ID");
            sql2.Append(" AND AGDT.SUPERVISOR_ID = AGTSPR.AGENT_ID INNER JOIN AM_DESIGNATION_T ADT ON AGDT.ORG_ID = ADT.ORG_ID AND AGDT.DESIGNATION_ID = ADT.DESIGNATION_ID");
            // CONNECT BY starts at the agent and climbs SUPERVISOR_ID links. PRIOR
            // AGDT.SUPERVISOR_ID = AGDT.AGENT_ID makes each next row the previous row's
            // supervisor, kept within the same org/partner/channel/model.
            sql2.Append(" WHERE AGDT.ORG_ID = "+ model.OrgId.ToString()+ " AND AGDT.PARTNER_ID ="+ model.PartnerId.ToString() + " AND AGDT.CHANNEL_ID = "+ model.ChannelId.ToString()+ " AND AGDT.MODEL_ID = "+ model.ModelId.ToString() + " START WITH AGDT.AGENT_ID = "+ AgentIdLiteral(model.AgentId));
            sql2.Append(" CONNECT BY PRIOR AGDT.SUPERVISOR_ID = AGDT.AGENT_ID AND PRIOR AGDT.ORG_ID = AGDT.ORG_ID AND PRIOR AGDT.PARTNER_ID = AGDT.PARTNER_ID");
            // Ancestors at or below the new level drop out, and the lowest remaining level comes
            // first. Example: new level 3, chain A(level 2) → B(5) → C(6). A is filtered out, B
            // and C remain, and B becomes the supervisor.
            sql2.Append(" AND PRIOR AGDT.CHANNEL_ID = AGDT.CHANNEL_ID AND PRIOR AGDT.MODEL_ID = AGDT.MODEL_ID ) QRYA WHERE QRYA.AGENT_LEVEL>" + designationLevel.ToString() + " ORDER BY QRYA.AGENT_LEVEL ASC");
            var dt1 = DB.ExecuteQuery(sql2.ToString());
            if(dt1.Rows.Count > 0)
            {
                string SuperVisorIdnew = dt1.Rows[0][0].ToString();

                StringBuilder sql3 = new StringBuilder("UPDATE AM_AGENT_DESIGNATION_T SET SUPERVISOR_ID=" + SuperVisorIdnew);
                sql3.Append(" WHERE ORG_ID=").Append(model.OrgId).Append(" AND AGENT_ID=").Append(AgentIdLiteral(model.AgentId)).Append(" AND PARTNER_ID=").Append(model.PartnerId);
                sql3.Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" AND MODEL_ID=").Append(model.ModelId);
                DB.ExecuteDML(sql3.ToString(), command);

                AgentHierarchyLogModel AgentHierarchy = new AgentHierarchyLogModel();
                AgentHierarchy.ORG_ID = model.OrgId;
                AgentHierarchy.PARTNER_ID = model.PartnerId;
                AgentHierarchy.CHANNEL_ID = model.ChannelId;
                AgentHierarchy.MODEL_ID = model.ModelId;
                AgentHierarchy.AGENT_ID = Convert.ToInt32(model.AgentId);
                AgentHierarchy.NEW_SUPERVISOR_ID = Convert.ToInt32(SuperVisorIdnew);
                // The previous supervisor is logged only when the agent had one. Otherwise
                // PREVIOUS_SUPERVISOR_ID keeps the model's default.
                if (dtLevel.Rows[0][0].ToString() != "") AgentHierarchy.PREVIOUS_SUPERVISOR_ID = Convert.ToInt32(dtLevel.Rows[0][0].ToString());
                AgentHierarchy.PROCESS_TYPE = "Promotion";
                AgentService.SaveAgentHierarchy(AgentHierarchy);
            }
            else
            {
                // No ancestor outranks the new level, so the agent is left without a supervisor.
                // The log entry below carries no NEW_SUPERVISOR_ID.
                StringBuilder sql4 = new StringBuilder("UPDATE AM_AGENT_DESIGNATION_T SET SUPERVISOR_ID=null");
                sql4.Append(" WHERE ORG_ID=").Append(model.OrgId).Append(" AND AGENT_ID=").Append(AgentIdLiteral(model.AgentId)).Append(" AND PARTNER_ID=").Append(model.PartnerId);
                sql4.Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" AND MODEL_ID=").Append(model.ModelId);
                DB.ExecuteDML(sql4.ToString(), command);

                AgentHierarchyLogModel AgentHierarchy = new AgentHierarchyLogModel();
                AgentHierarchy.ORG_ID = model.OrgId;
                AgentHierarchy.PARTNER_ID = model.PartnerId;
                AgentHierarchy.CHANNEL_ID = model.ChannelId;
                AgentHierarchy.MODEL_ID = model.ModelId;
                AgentHierarchy.AGENT_ID = Convert.ToInt32(model.AgentId);
                if (dtLevel.Rows[0][0].ToString() != "") AgentHierarchy.PREVIOUS_SUPERVISOR_ID = Convert.ToInt32(dtLevel.Rows[0][0].ToString());
                AgentHierarchy.PROCESS_TYPE = "Promotion";
                AgentService.SaveAgentHierarchy(AgentHierarchy);
            }
        }
        /// <summary>
        /// Returns the history of level changes for one agent slot. It gives previous and new
        /// designation descriptions from the parameter setup (matched on ABBREVIATION = designation
        /// name) and the detail row's creation date formatted with DD_MON_YYYY_DASH. PROCESS_TYPE
        /// is 'DEMOTION' for type 'D' and 'PROMOTION' for every other value, including null. No
        /// lock or post flag is checked, so unposted changes appear too. The inner joins drop rows
        /// whose designations lack a setup description.
        /// </summary>
        public DataTable GetDesignationLog(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("AGENT_ID", model.AgentId) };
            StringBuilder sql = new StringBuilder(@"SELECT GPSDT.DESCRIPTION PREVIOUS_DESIGNATION,GPSDT1.DESCRIPTION NEW_DESIGNATION,TO_CHAR(ALCT.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"')");
            sql.Append(" CHANGE_DATE,CASE WHEN ALCT.LEVEL_CHANGE_TYPE='D' THEN 'DEMOTION' ELSE 'PROMOTION' END AS PROCESS_TYPE FROM AM_LEVEL_CHANNEL_MODEL_T ALCMT");
            sql.Append(" INNER JOIN AM_AGENT_LEVEL_CHANGE_T ALCT ON ALCMT.ORG_ID=ALCT.ORG_ID AND ALCMT.LEVEL_CHANGE_ID=ALCT.LEVEL_CHANGE_ID INNER JOIN AM_DESIGNATION_T ADT");
            sql.Append(" ON ALCMT.ORG_ID=ADT.ORG_ID  AND ALCMT.PREVIOUS_LEVEL=ADT.DESIGNATION_ID INNER JOIN AM_DESIGNATION_T ADT1 ON  ALCMT.ORG_ID=ADT1.ORG_ID  AND ALCMT.NEW_LEVEL=ADT1.DESIGNATION_ID");
            sql.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T GPSDT ON ADT.ORG_ID=GPSDT.ORG_ID AND  ADT.DESIGNATION_NAME=GPSDT.ABBREVIATION");
            sql.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T GPSDT1 ON ADT1.ORG_ID=GPSDT1.ORG_ID AND  ADT1.DESIGNATION_NAME=GPSDT1.ABBREVIATION");
            sql.Append("  WHERE ALCMT.ORG_ID=" + model.OrgId.ToString() + " AND ALCMT.AGENT_ID=:AGENT_ID AND ALCMT.PARTNER_ID=" + model.PartnerId.ToString() + " AND ALCMT.CHANNEL_ID=" + model.ChannelId.ToString() + " AND ALCMT.MODEL_ID=" + model.ModelId.ToString());
            var dt = DB.ExecuteQuery(sql.ToString(), parameters);
            return dt;
        }
        public class LevelInfo
        {
            public int LevelId { get; set; }
            public int LevelNo { get; set; }
        }
    }
}
