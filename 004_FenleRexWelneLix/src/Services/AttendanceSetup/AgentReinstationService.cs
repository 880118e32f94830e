/*
 * Agent reinstatement documents are managed in Oracle: a header row in AM_AGENT_REINSTATE_HEADER_T
 * holds reason, date, agent and lock/post flags, and detail rows in AM_REINSTATE_CHANNEL_MODEL_T
 * name the terminated channel models the document restores. Write methods run their DB calls
 * inside a TransactionHandler body, while read methods build SQL text and return a DataTable.
 * Posting ties the two tables together: UpdateReinstateFlag with POST_FLAG calls
 * UpdateChannelModel within its transaction body, and that method clears the termination fields on
 * matching AM_AGENT_CHANNEL_MODEL_T rows. Detail rows are picked from
 * GetTerminatedChannelModelByAgent, which hides combinations already saved under the same
 * document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
namespace FenleRex.WelneLix.Services.AttendanceSetup
{
    /// <summary>
    /// Holds no fields, so every method depends only on its arguments and one instance can serve
    /// any number of calls.
    /// </summary>
    public class AgentReinstationService
    {
        /// <summary>
        /// Changes only the reason and date of the header row matched by ORG_ID and REINSTATE_ID.
        /// REINSTATE_DATE must be text with day, month and four-digit year separated by slashes,
        /// because it is parsed with that exact pattern.
        /// </summary>
        public string UpdateAgentReinstation(CommonParamsDataModel model)
        {
            var transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody t = command =>
            {

                var dataSet = new List<OracleParameter>
                {

                    new OracleParameter("REINSTATE_REASON", model.REINSTATE_REASON),
                    new OracleParameter("REINSTATE_DATE", model.REINSTATE_DATE.ToDateTime("dd/MM/yyyy")),
                };
                var conditionSet = new List<OracleParameter>
                  {
                     new OracleParameter("ORG_ID", model.OrgId),
                     new OracleParameter("REINSTATE_ID", model.REINSTATE_ID)
                  };
                DB.UpdateRecord("AM_AGENT_REINSTATE_HEADER_T", dataSet.ToArray(),conditionSet.ToArray(), command);
            };
            // The body runs only when handed to ExecuteTransaction. The message after it is a
            // constant, so it is the same whether zero or several rows matched.
            transactionHandler.ExecuteTransaction(t);

            return "Record Has Been Updated";

        }
        /// <summary>
        /// RecordType picks the flag column and its audit columns, and DocType is the value written
        /// into that flag.
        /// </summary>
        public string UpdateReinstateFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string returnSuccessMessage = null;
            // The switch runs before any database work, so an unknown RecordType throws
            // ArgumentException without opening a transaction. LOCK_FLAG pairs with LOCKED_BY and
            // LOCKED_DATE, and POST_FLAG pairs with POSTED_BY and POSTED_DATE.
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordBy = "LOCKED_BY";
                    RecordDate = "LOCKED_DATE";
                    returnSuccessMessage = "Locked";
                    break;
                case "POST_FLAG":
                    RecordBy = "POSTED_BY";
                    RecordDate = "POSTED_DATE";
                    returnSuccessMessage = "Posted";
                    break;
                default:
                    throw new ArgumentException("Unknown record type.", nameof(model));
            }

            var transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody t = command =>
            {

                // The flag column name is RecordType itself. For example, RecordType "LOCK_FLAG"
                // with DocType "N" sets LOCK_FLAG to N, LOCKED_BY to the current user and
                // LOCKED_DATE to the current time.
                var dataSet = new List<OracleParameter>
                {
                    new OracleParameter(model.RecordType, model.DocType),
                    new OracleParameter(RecordBy, UserGlobals.GetUserName()),
                    new OracleParameter(RecordDate, DateTime.Now),
                };

                var conditionSet = new List<OracleParameter>

                {
                   new OracleParameter("ORG_ID", model.OrgId),
                   new OracleParameter("REINSTATE_ID", model.REINSTATE_ID)
                };

                DB.UpdateRecord("AM_AGENT_REINSTATE_HEADER_T", dataSet.ToArray(), conditionSet.ToArray(), command);

                // Only a post with a DocType other than "N" pushes the reinstatement onto the
                // agent's channel models. It passes the same command, so the header update and the
                // channel-model updates run in one transaction body. Un-posting with "N" does not
                // put the termination fields back.
                if (model.RecordType == "POST_FLAG" && model.DocType != "N")
                {
                    UpdateChannelModel(model, command);
                }
            };
            transactionHandler.ExecuteTransaction(t);

            // DocType "N" reports "Un Locked" for either record type. So POST_FLAG with "N"
            // returns "Record Has Been Un Locked".
            if (model.DocType == "N")
            {
                returnSuccessMessage = "Un Locked";
            }
            return "Record Has Been " + returnSuccessMessage;

        }
        /// <summary>
        /// Sets only AGENT_ID on the header row chosen by ORG_ID and REINSTATE_ID; the other header
        /// columns are left untouched.
        /// </summary>
        public string UpdateReinstateAgentRecord(CommonParamsDataModel model)
        {
            var transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody t = command =>
            {
                var dataSet = new List<OracleParameter>
                {
                    new OracleParameter("AGENT_ID", model.AgentId),
                };
                var conditionSet = new List<OracleParameter>
                {
                  new OracleParameter("ORG_ID", model.OrgId),
                  new OracleParameter("REINSTATE_ID", model.REINSTATE_ID)
                };
                DB.UpdateRecord("AM_AGENT_REINSTATE_HEADER_T", dataSet.ToArray(), conditionSet.ToArray(), command);
            };
            transactionHandler.ExecuteTransaction(t);

            return "Agent Has Been Updated";
        }
        /// <summary>
        /// The LEFT JOIN keeps the header row even when AGENT_ID is null or has no agent row, in
        /// which case AGENT_NAME comes back null. Both IDs are appended as bare text, so they must
        /// be numbers for the query to parse.
        /// </summary>
        public DataTable GetReinstateRecordByAgent(CommonParamsDataModel model)
        {
            var builder = new StringBuilder();
            builder.Append("SELECT AARHT.*, AGT.AGENT_NAME ");
            builder.Append("FROM AM_AGENT_REINSTATE_HEADER_T AARHT ");
            builder.Append("LEFT JOIN AM_AGENT_T AGT ");
            builder.Append("ON AARHT.AGENT_ID = AGT.AGENT_ID ");
            builder.Append("AND AARHT.ORG_ID = AGT.ORG_ID ");
            builder.Append("WHERE AARHT.REINSTATE_ID = ");
            builder.Append(model.REINSTATE_ID);
            builder.Append(" AND AARHT.ORG_ID = ");
            builder.Append(model.OrgId);
            return DB.ExecuteQuery(builder.ToString());
        }
        /// <summary>
        /// Lists the agent's channel models that are terminated and not yet reinstated, minus any
        /// combination already saved as a detail row of this reinstatement. For example, if models
        /// 1 and 2 are terminated and model 1 is already saved under the given REINSTATE_ID, only
        /// model 2 is returned.
        /// </summary>
        public DataTable GetTerminatedChannelModelByAgent(CommonParamsDataModel model)
        {
            var builder = new StringBuilder();
            builder.Append("SELECT AMT.ORG_ID, AMT.AGENT_ID, AMT.PARTNER_ID, AMT.CHANNEL_ID, AMT.MODEL_ID, ");
            builder.Append("AMT.TERMINATION_ID, AMT.REINSTATE_ID, AMT.CREATED_BY, AMT.CREATION_DATE, ");
            builder.Append("AGT.AGENT_NAME, APT.PARTNER_NAME, ACT.CHANNEL_NAME, ACMT.MODEL_NAME ");
            builder.Append("FROM AM_AGENT_CHANNEL_MODEL_T AMT ");
            builder.Append("LEFT JOIN AM_AGENT_T AGT ON AMT.AGENT_ID = AGT.AGENT_ID AND AMT.ORG_ID = AGT.ORG_ID ");
            builder.Append("LEFT JOIN AM_PARTNER_T APT ON AMT.PARTNER_ID = APT.PARTNER_ID AND AMT.ORG_ID = APT.ORG_ID ");
            builder.Append("LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON AMT.CHANNEL_ID = ACT.CHANNEL_ID AND AMT.ORG_ID = ACT.ORG_ID ");
            builder.Append("LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AMT.MODEL_ID = ACMT.MODEL_ID ");
            builder.Append("AND AMT.ORG_ID = ACMT.ORG_ID AND AMT.CHANNEL_ID = ACMT.CHANNEL_ID ");
            builder.Append("WHERE AMT.AGENT_ID = ").Append(model.AgentId).Append(" ");
            builder.Append("AND AMT.ORG_ID = ").Append(model.OrgId).Append(" ");
            builder.Append("AND AMT.TERMINATION_ID IS NOT NULL ");
            builder.Append("AND AMT.REINSTATE_ID IS NULL ");
            builder.Append("AND (AMT.ORG_ID, AMT.AGENT_ID, AMT.PARTNER_ID, AMT.CHANNEL_ID, AMT.MODEL_ID) NOT IN (");
            builder.Append("SELECT ORG_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID ");
            builder.Append("FROM AM_REINSTATE_CHANNEL_MODEL_T ");
            builder.Append("WHERE AGENT_ID = ").Append(model.AgentId).Append(" ");
            builder.Append("AND ORG_ID = ").Append(model.OrgId).Append(" ");
            builder.Append("AND REINSTATE_ID = ").Append(model.REINSTATE_ID).Append(")");
            return DB.ExecuteQuery(builder.ToString());
        }
        /// <summary>
        /// Adds one detail row and stamps the current user and time as creator. No duplicate check
        /// is made here before the insert.
        /// </summary>
        public string SaveTerminatedChannelModel(ReinstateChannelModel model)
        {
            var transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody t = command =>
            {

                var dataSet = new List<OracleParameter>
                {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("REINSTATE_ID", model.REINSTATE_ID),
                    new OracleParameter("AGENT_ID", model.AGENT_ID),
                    new OracleParameter("PARTNER_ID", model.PARTNER_ID),
                    new OracleParameter("CHANNEL_ID",model.CHANNEL_ID),
                    new OracleParameter("MODEL_ID",model.MODEL_ID),
                    new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                    new OracleParameter("CREATION_DATE", DateTime.Now),
                };

                DB.InsertRecord("AM_REINSTATE_CHANNEL_MODEL_T", dataSet.ToArray(), command);
            };
            transactionHandler.ExecuteTransaction(t);

            return "Record has been Reinstated";
        }
        /// <summary>
        /// Returns the document's detail rows with display names. UpdateChannelModel relies on this
        /// query for the PARTNER_ID, CHANNEL_ID and MODEL_ID of each row to reinstate.
        /// </summary>
        public DataTable GetReinstateModelChannel(CommonParamsDataModel model)
        {
            var builder = new StringBuilder();
            builder.Append("SELECT AMT.ORG_ID, AMT.AGENT_ID, AMT.PARTNER_ID, AMT.CHANNEL_ID, AMT.MODEL_ID, ");
            builder.Append("AMT.REINSTATE_ID, AMT.CREATED_BY, AMT.CREATION_DATE, AGT.AGENT_NAME, ");
            builder.Append("APT.PARTNER_NAME, ACT.CHANNEL_NAME, ACMT.MODEL_NAME ");
            builder.Append("FROM AM_REINSTATE_CHANNEL_MODEL_T AMT ");
            builder.Append("LEFT JOIN AM_AGENT_T AGT ON AMT.AGENT_ID = AGT.AGENT_ID AND AMT.ORG_ID = AGT.ORG_ID ");
            builder.Append("LEFT JOIN AM_PARTNER_T APT ON AMT.PARTNER_ID = APT.PARTNER_ID AND AMT.ORG_ID = APT.ORG_ID ");
            builder.Append("LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON AMT.CHANNEL_ID = ACT.CHANNEL_ID AND AMT.ORG_ID = ACT.ORG_ID ");
            builder.Append("LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON AMT.MODEL_ID = ACMT.MODEL_ID ");
            builder.Append("AND AMT.ORG_ID = ACMT.ORG_ID AND AMT.CHANNEL_ID = ACMT.CHANNEL_ID ");
            builder.Append("WHERE AMT.AGENT_ID = ").Append(model.AgentId).Append(" ");
            builder.Append("AND AMT.ORG_ID = ").Append(model.OrgId).Append(" ");
            builder.Append("AND AMT.REINSTATE_ID = ").Append(model.REINSTATE_ID);
            return DB.ExecuteQuery(builder.ToString());
        }
        /// <summary>
        /// Matches on all six key columns, so only that exact combination is removed from the
        /// document. AM_AGENT_CHANNEL_MODEL_T is not touched, so a delete after posting leaves the
        /// channel model reinstated.
        /// </summary>
        public string DeleteReinstatedModelChannel(ReinstateChannelModel model)
        {
            var transactionHandler = new TransactionHandler();

            TransactionHandler.TransactionBody t = command =>
            {

                var conditionSet = new List<OracleParameter>

                {

                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("REINSTATE_ID", model.REINSTATE_ID),
                    new OracleParameter("AGENT_ID", model.AGENT_ID),
                    new OracleParameter("PARTNER_ID", model.PARTNER_ID),
                    new OracleParameter("CHANNEL_ID",model.CHANNEL_ID),
                    new OracleParameter("MODEL_ID", model.MODEL_ID),
                };

                DB.DeleteRecord("AM_REINSTATE_CHANNEL_MODEL_T", conditionSet.ToArray(), command);
            };

            transactionHandler.ExecuteTransaction(t);

            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Returns agents with at least one terminated, unreinstated channel model. DISTINCT folds
        /// an agent with several such models into a single row.
        /// </summary>
        public DataTable GetTerminatedAgent(CommonParamsDataModel model)
        {
            var builder = new StringBuilder();
            builder.Append("SELECT DISTINCT AMT.AGENT_ID, AGT.AGENT_NAME ");
            builder.Append("FROM AM_AGENT_CHANNEL_MODEL_T AMT ");
            builder.Append("LEFT JOIN AM_AGENT_T AGT ON AMT.AGENT_ID = AGT.AGENT_ID AND AMT.ORG_ID = AGT.ORG_ID ");
            builder.Append("WHERE AMT.ORG_ID = ").Append(model.OrgId).Append(" ");
            builder.Append("AND AMT.REINSTATE_ID IS NULL ");
            builder.Append("AND AMT.TERMINATION_ID IS NOT NULL");


            return DB.ExecuteQuery(builder.ToString());
        }
        public DataTable GetReinstateInquiryLookup(CommonParamsDataModel model)
        {
            // Formats REINSTATE_DATE as display text and takes the reason description from the
            // reason table. The LEFT JOINs keep headers whose reason code or agent has no match.
            var builder = new StringBuilder(@"SELECT ARHT.ORG_ID, ARHT.REINSTATE_ID, ARHT.AGENT_ID, AGT.AGENT_NAME, TO_CHAR(ARHT.REINSTATE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS REINSTATE_DATE, ARHT.REINSTATE_REASON, ARRT.DESCRIPTION AS REASON_DESCRIPTION, ARHT.LOCK_FLAG, ARHT.LOCKED_DATE, ARHT.LOCKED_BY, ARHT.POST_FLAG, ARHT.POSTED_DATE, ARHT.POSTED_BY FROM AM_AGENT_REINSTATE_HEADER_T ARHT");
            builder.Append(@" LEFT JOIN AM_AGENT_REINSTATE_REASON_T ARRT ON ARHT.REINSTATE_REASON=ARRT.CODE");
            builder.Append(@" LEFT JOIN AM_AGENT_T AGT ON ARHT.AGENT_ID = AGT.AGENT_ID AND ARHT.ORG_ID = AGT.ORG_ID");
            builder.Append(@" WHERE ARHT.ORG_ID='").Append(model.OrgId).Append("'");

            // The date filter applies only when both bounds are given; a single bound is ignored.
            // Quotes in the input are doubled so they stay inside the literal. BETWEEN includes
            // both ends, and both bounds are parsed with the day-month-year pattern.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                builder.Append(@" AND ARHT.REINSTATE_DATE BETWEEN TO_DATE('").Append(model.FromDate.Replace("'", "''")).Append("', '"+DateFormats.DD_MM_YYYY+"') and TO_DATE('").Append(model.ToDate.Replace("'", "''")).Append("', '"+DateFormats.DD_MM_YYYY+"')");
            }

            // Sorting by REINSTATE_ID lists documents in the order of their IDs.
            builder.Append(" order by ARHT.REINSTATE_ID");

            return DB.ExecuteQuery(builder.ToString());
        }


        //Update Channel Model In Agency Management.
        public string UpdateChannelModel(CommonParamsDataModel model, OracleCommand command)
        {
            // The detail rows are read through DB.ExecuteQuery rather than through the passed
            // command. With no detail rows the loop is skipped and the method still returns its
            // posted message.
            DataTable dataTable = GetReinstateModelChannel(model);

            if (dataTable.Rows.Count > 0 && dataTable != null)
            {
                foreach (DataRow dr in dataTable.Rows)
                {

                    // Each pass overwrites PartnerId, ChannelId and ModelId on the caller's model,
                    // so after the call they hold the values from the last row.
                    model.PartnerId = Convert.ToInt32(dr["PARTNER_ID"].ToString());
                    model.ChannelId = Convert.ToInt32(dr["CHANNEL_ID"].ToString());
                    model.ModelId = Convert.ToInt32(dr["MODEL_ID"].ToString());

                    // Stamps the reinstatement ID, time and user, and nulls the termination fields
                    // and DELETE_FLAG. The listing queries require TERMINATION_ID not null and
                    // REINSTATE_ID null, so the row drops out of GetTerminatedAgent and
                    // GetTerminatedChannelModelByAgent.
                    var dataSet = new List<OracleParameter>
                    {
                        new OracleParameter("REINSTATE_ID", model.REINSTATE_ID),
                        new OracleParameter("REINSTATE_DATE", DateTime.Now),
                        new OracleParameter("REINSTATE_BY", UserGlobals.GetUserName()),
                        new OracleParameter("TERMINATION_ID", DBNull.Value ),
                        new OracleParameter("TERMINATION_DATE", DBNull.Value),
                        new OracleParameter("TERMINATION_BY", DBNull.Value),
                        new OracleParameter("DELETE_FLAG", DBNull.Value),
                    };

                    // The agent comes from model.AgentId on the caller's model, while partner,
                    // channel and model come from the current detail row.
                    var conditionSet = new List<OracleParameter>
                    {
                        new OracleParameter("ORG_ID", model.OrgId),
                        new OracleParameter("AGENT_ID", model.AgentId),
                        new OracleParameter("PARTNER_ID", model.PartnerId),
                        new OracleParameter("CHANNEL_ID", model.ChannelId),
                        new OracleParameter("MODEL_ID", model.ModelId),
                    };
                    DB.UpdateRecord("AM_AGENT_CHANNEL_MODEL_T", dataSet.ToArray(), conditionSet.ToArray(), command);
                }
            }
            // Returns a constant, and UpdateReinstateFlag does not use the value.
            return "Document Has Been Posted";
        }

        //Check Flag Function.
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            var builder = new StringBuilder();
            builder.Append("SELECT ").Append(FlagColumn(model.RecordType)).Append(" ");
            builder.Append("FROM AM_AGENT_REINSTATE_HEADER_T ");
            builder.Append("WHERE ORG_ID = ").Append(model.OrgId).Append(" ");
            builder.Append("AND REINSTATE_ID = ").Append(model.REINSTATE_ID);
            return DB.ExecuteQuery(builder.ToString());
        }
        /// <summary>
        /// Returns its input only for the two known flag names. Anything else, including null,
        /// throws ArgumentException before a query is built.
        /// </summary>
        private static string FlagColumn(string recordType)
        {
            switch (recordType)
            {
                case "LOCK_FLAG":
                case "POST_FLAG":
                    return recordType;
                default:
                    throw new ArgumentException("Unknown record type.", nameof(recordType));
            }
        }
        /// <summary>
        /// Returns the reason and the raw REINSTATE_DATE for one document. Unlike the inquiry list,
        /// the date is not formatted to text in SQL.
        /// </summary>
        public DataTable GetReinstationRecord(CommonParamsDataModel model)
        {
            var builder = new StringBuilder();
            builder.Append("SELECT REINSTATE_ID, REINSTATE_REASON, REINSTATE_DATE ");
            builder.Append("FROM AM_AGENT_REINSTATE_HEADER_T ");
            builder.Append("WHERE ORG_ID = ").Append(model.OrgId).Append(" ");
            builder.Append("AND REINSTATE_ID = ").Append(model.REINSTATE_ID);
            return DB.ExecuteQuery(builder.ToString());
        }



    }
}
