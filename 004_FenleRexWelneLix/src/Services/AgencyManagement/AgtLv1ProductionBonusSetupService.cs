/*
 * Computes and stores level-1 agent production bonuses for an organisation. A header row in
 * AM_LV1_PROD_BONUS_HEADER_T holds a run's date range, partner, branch, channel, model and
 * persistency type, and AM_LV1_PROD_BONUS_DTL_T holds the computed bonus rows for that run.
 * SaveProcessMaster writes the header inside a TransactionHandler body. It then calls
 * DeleteProductionBonusChildProcess and SaveProductionBonusProcess on the same OracleCommand, and
 * the latter takes its candidate rows from GetRecord and works out each bonus amount in C#. The
 * other public methods read headers and details for display and reports, and UpdateProcessFlag
 * stamps the lock or post flag with the current user and time. The private helpers bind named
 * parameters on the shared command and clear them again afterwards, so later statements on it
 * start with no parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using System.Text;
using System.Text.RegularExpressions;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    /// <summary>
    /// Holds no fields. Every method builds its SQL only from the CommonParamsDataModel it receives
    /// and, for the process steps, the command passed in.
    /// </summary>
    public class AgtLv1ProductionBonusSetupService
    {
        /// <summary>
        /// ProcessId picks the path. A positive value updates that header and rebuilds its detail
        /// rows; zero or less allocates a new id and inserts. Message starts empty and is set only
        /// at the end of each branch inside the delegate, and it is read after ExecuteTransaction
        /// returns.
        /// </summary>
        public string SaveProcessMaster(CommonParamsDataModel model)
        {
            string Message = "";
            int MaxProcessId = 0;
            TransactionHandler transaction = new TransactionHandler();
            // Each statement in the body runs on the single command that ExecuteTransaction hands
            // to the delegate, including the child delete and inserts called from here.
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                if (model.ProcessId > 0)
                {
                    // The dates and persistency type are bound. BindValue turns a null string into
                    // DBNull.Value, so TO_DATE receives NULL instead of a C# null.
                    List<OracleParameter> parameters = new List<OracleParameter>
                    {
                        new OracleParameter("P_FROM_DATE", BindValue(model.FromDate)),
                        new OracleParameter("P_TO_DATE", BindValue(model.ToDate)),
                        new OracleParameter("P_PERSISTENCY_TYPE", BindValue(model.PersistencyType))
                    };
                    // FromDate and ToDate must be strings in dd-MM-yyyy form. PreloadMasterValues
                    // returns the dates in this same form.
                    StringBuilder Query = new StringBuilder("UPDATE AM_LV1_PROD_BONUS_HEADER_T SET FROM_DATE = TO_DATE(:P_FROM_DATE, 'dd-MM-yyyy'), TO_DATE = TO_DATE(:P_TO_DATE, 'dd-MM-yyyy'), PARTNER_ID = ").Append(model.PartnerId).Append(", PARTNER_BRANCH_ID = ").Append(model.PartnerBranchId).Append(", CHANNEL_ID = ").Append(model.ChannelId).Append(", MODEL_ID = ").Append(model.ModelId).Append(", PERSISTENCY_TYPE = :P_PERSISTENCY_TYPE");
                    // AGENT_ID changes only when an agent is given. An empty AgentId leaves the
                    // stored agent as it was, whereas the insert path stores 0.
                    if (!string.IsNullOrEmpty(model.AgentId))
                    {
                        Query.Append(", AGENT_ID = :P_AGENT_ID");
                        parameters.Add(new OracleParameter("P_AGENT_ID", model.AgentId));
                    }
                    // The WHERE clause limits the update to the one header with this ProcessId in
                    // this OrgId.
                    Query.Append(", LAST_UPDATED_BY = '").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE = ").Append(DBSyntax.GetSysdateSyntax()).Append(" WHERE PROCESS_ID = ").Append(model.ProcessId).Append(" AND ORG_ID = ").Append(model.OrgId);
                    // ExecuteBoundDML clears its parameters afterwards, so the child delete and
                    // inserts that follow on the same command carry no leftover binds.
                    ExecuteBoundDML(Query.ToString(), command, parameters.ToArray());
                    // Detail rows are derived from the header's criteria. The old rows of this
                    // process are therefore deleted before SaveProductionBonusProcess rebuilds
                    // them from the updated model; without the delete, a second set of rows would
                    // be added next to the old one.
                    DeleteProductionBonusChildProcess(model,command);                   
                    SaveProductionBonusProcess(model,command);
                    Message = "Record Has Been Updated";
                }
                else
                {                   
                    // Ids are numbered per organisation as the highest PROCESS_ID for OrgId plus
                    // one. For example, existing ids 3 and 7 give 8, and NVL makes the first id 1
                    // when the org has no headers yet.
                    StringBuilder Query = new StringBuilder("SELECT NVL(MAX(PROCESS_ID), 0) + 1 AS PROCESS_ID FROM AM_LV1_PROD_BONUS_HEADER_T WHERE ORG_ID = ").Append(model.OrgId);
                    DataTable dataTable = DB.ExecuteQuery(Query.ToString(), command);
                    // An empty AgentId is stored as 0. A non-numeric AgentId makes Convert.ToInt32
                    // throw FormatException inside the transaction body, before the insert runs.
                    int agentnumber = 0;
                    if (!String.IsNullOrEmpty(model.AgentId))
                    {
                        agentnumber = Convert.ToInt32(model.AgentId);
                    }
                     // MaxProcessId stays 0 if the query yields no table or no rows.
                     if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        MaxProcessId = Convert.ToInt32(dataTable.Rows[0][0].ToString());
                    }

                    // A new header starts with LOCK_FLAG 'N', a value UpdateProcessFlag can later
                    // change. The creator and the last updater are both the current user, stamped
                    // with the database's current time.
                    StringBuilder Query2 = new StringBuilder("INSERT INTO AM_LV1_PROD_BONUS_HEADER_T (ORG_ID, PROCESS_ID, FROM_DATE, TO_DATE, PARTNER_ID, PARTNER_BRANCH_ID, CHANNEL_ID, MODEL_ID");
                    Query2.Append(", AGENT_ID,PERSISTENCY_TYPE, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE, LOCK_FLAG) VALUES (")
                    .Append(model.OrgId).Append(", ")
                    .Append(MaxProcessId).Append(", ")
                    .Append("TO_DATE(:P_FROM_DATE, 'dd-MM-yyyy'), ")
                    .Append("TO_DATE(:P_TO_DATE, 'dd-MM-yyyy'), ")
                    .Append(model.PartnerId).Append(", ")
                    .Append(model.PartnerBranchId).Append(", ")
                    .Append(model.ChannelId).Append(", ")
                    .Append(model.ModelId).Append(", ")
                     .Append(agentnumber).Append(", :P_PERSISTENCY_TYPE, '")
                    .Append(UserGlobals.GetUserName()).Append("', ")
                    .Append(DBSyntax.GetSysdateSyntax()).Append(", '")                  
                    .Append(UserGlobals.GetUserName()).Append("', ")
                    .Append(DBSyntax.GetSysdateSyntax()).Append(", 'N')");
                    ExecuteBoundDML(Query2.ToString(), command,
                        new OracleParameter("P_FROM_DATE", BindValue(model.FromDate)),
                        new OracleParameter("P_TO_DATE", BindValue(model.ToDate)),
                        new OracleParameter("P_PERSISTENCY_TYPE", BindValue(model.PersistencyType)));
                    // The new id is written back into the model before the details are built,
                    // because SaveProductionBonusProcess uses model.ProcessId as the detail key.
                    // The caller's model also holds the new id afterwards.
                    model.ProcessId = MaxProcessId;
                    SaveProductionBonusProcess(model,command);
                    Message = "Record Has Been Saved";
                }
            };
            transaction.ExecuteTransaction(body);
            return Message;
        }
        /// <summary>
        /// Returns one row holding the highest PROCESS_ID of the org. MAX over no rows still yields
        /// a single row, whose value is NULL, rather than an empty table.
        /// </summary>
        public DataTable GetProcessId(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId)
            };

            StringBuilder Query = new StringBuilder();
            Query.Append("SELECT MAX(PROCESS_ID) PROCESS_ID FROM AM_LV1_PROD_BONUS_HEADER_T WHERE ORG_ID =:ORG_ID");
            return DB.ExecuteQuery(Query.ToString(), parameters);

        }

        /// <summary>
        /// Lists every header of the org with display names from the partner, channel, model, agent
        /// and branch tables. The LEFT JOINs keep a header whose codes have no matching name row,
        /// with that name NULL. Dates come back both raw and as dd-MM-yyyy text.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            List<OracleParameter> parameters = new List<OracleParameter>();
            StringBuilder Query = new StringBuilder(" SELECT  ");
            Query.Append(" APPT.ORG_ID,APPT.PROCESS_ID,APPT.PARTNER_ID,APT.PARTNER_NAME,APPT.CHANNEL_ID,ADCT.CHANNEL_NAME,APPT.MODEL_ID ");
            Query.Append(" ,ACMT.MODEL_NAME,APPT.LOCK_FLAG,APPT.FROM_DATE,APPT.TO_DATE,APPT.AGENT_ID,AGT.AGENT_NAME,TO_CHAR(APPT.TO_DATE,'dd-MM-yyyy') TO_DATE_DISP,TO_CHAR(APPT.FROM_DATE,'dd-MM-yyyy') FROM_DATE_DISP ");
            Query.Append("  ,APPT.PARTNER_BRANCH_ID,APBT.PARTNER_BRANCH_NAME,APPT.LOCK_FLAG  ");
            Query.Append("  FROM AM_LV1_PROD_BONUS_HEADER_T APPT  ");
            Query.Append("  LEFT JOIN AM_PARTNER_T APT ON  ");
            Query.Append("  APT.PARTNER_ID = APPT.PARTNER_ID AND  ");
            Query.Append("  APT.ORG_ID = APPT.ORG_ID ");
            Query.Append("  LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON  ");
            Query.Append("  ADCT.CHANNEL_ID = APPT.CHANNEL_ID AND  ");
            Query.Append("  ADCT.ORG_ID = APPT.ORG_ID ");
            Query.Append("  LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON  ");
            Query.Append("  ACMT.MODEL_ID = APPT.MODEL_ID AND  ");
            // The model name is matched through the joined channel row. If no channel row matches,
            // ADCT.CHANNEL_ID is NULL, this condition fails and MODEL_NAME is NULL too.
            Query.Append("  ACMT.CHANNEL_ID=ADCT.CHANNEL_ID AND  ");
            Query.Append("  ACMT.ORG_ID = APPT.ORG_ID  ");
            Query.Append("  LEFT JOIN AM_AGENT_T AGT ON  ");
            Query.Append("  AGT.ORG_ID = APPT.ORG_ID AND  ");
            Query.Append("  AGT.AGENT_ID = APPT.AGENT_ID ");
            Query.Append("  LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON  ");
            Query.Append("  APPT.ORG_ID = APBT.ORG_ID AND  ");
            Query.Append("  APPT.PARTNER_ID = APBT.PARTNER_ID AND ");
            Query.Append("  APPT.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID ");
            Query.Append("  WHERE APPT.ORG_ID = :ORG_ID");
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            // The optional filter needs both dates; if either is empty, no date condition is
            // added. It filters on CREATION_DATE, the time the header was saved, and not on the
            // header's own FROM_DATE and TO_DATE.
            if (!String.IsNullOrEmpty(model.FromDate) && !String.IsNullOrEmpty(model.ToDate))
            {
                Query.Append(" AND APPT.CREATION_DATE BETWEEN TO_DATE(:P_FROM_DATE");
                Query.Append(",'" + DateFormats.DD_MM_YYYY + "') AND TO_DATE(:P_TO_DATE");
                Query.Append(",'" + DateFormats.DD_MM_YYYY + "')");
                parameters.Add(new OracleParameter("P_FROM_DATE", model.FromDate));
                parameters.Add(new OracleParameter("P_TO_DATE", model.ToDate));
            }                     
            return DB.ExecuteQuery(Query.ToString(), parameters.ToArray());
        }
        /// <summary>
        /// Reads one header by the model's PROCESS_ID property, not ProcessId. Its dates are
        /// formatted as dd-MM-yyyy, the mask SaveProcessMaster parses, so the values can be sent
        /// back to it unchanged.
        /// </summary>
        public DataTable PreloadMasterValues(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("PROCESS_ID", model.PROCESS_ID)
            };
            StringBuilder Query = new StringBuilder("Select TO_CHAR(FROM_DATE,'dd-MM-yyyy') AS FROM_DATE,TO_CHAR(TO_DATE,'dd-MM-yyyy') TO_DATE,PARTNER_ID,PARTNER_BRANCH_ID,CHANNEL_ID,MODEL_ID,AGENT_ID,PERSISTENCY_TYPE FROM AM_LV1_PROD_BONUS_HEADER_T WHERE ORG_ID = :ORG_ID AND PROCESS_ID = :PROCESS_ID");
            return DB.ExecuteQuery(Query.ToString(), parameters);
        }
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            // A column name cannot be a bind variable, so RecordType is appended to the SQL text.
            // It must be a letter or underscore followed by letters, digits or underscores.
            // Anything else, including null (which becomes "" and fails the pattern), returns an
            // empty DataTable with no columns and runs no query.
            if (!Regex.IsMatch(model.RecordType ?? "", "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return new DataTable();
            }
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("PROCESS_ID", model.PROCESS_ID)
            };
            // The result has one row and one column named after RecordType, or no rows if no
            // header has this PROCESS_ID in the org.
            StringBuilder Query = new StringBuilder("SELECT ").Append(model.RecordType).Append(" FROM AM_LV1_PROD_BONUS_HEADER_T WHERE ORG_ID = :ORG_ID AND PROCESS_ID = :PROCESS_ID");
            return DB.ExecuteQuery(Query.ToString(), parameters);
        }
        /// <summary>
        /// Sets LOCK_FLAG or POST_FLAG to DocType and stamps the matching _BY and _DATE columns
        /// with the current user and database time.
        /// </summary>
        public string UpdateProcessFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string FlagType = null;
            // The switch runs before the transaction starts. An unrecognised RecordType throws
            // ArgumentException without touching the database, and the column names appended later
            // can only be these two flags and their audit columns.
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
                    throw new ArgumentException("Invalid record type.", "model");
            }

            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                // DocType "N" turns the message into "Un Locked" whatever RecordType is, so a
                // POST_FLAG update to "N" also reports "Un Locked". Other DocType values keep
                // "Locked" or "Posted".
                if (model.DocType == "N")
                    FlagType = "Un Locked";
                StringBuilder Query = new StringBuilder("UPDATE ");
                Query.Append(" AM_LV1_PROD_BONUS_HEADER_T SET ").Append(model.RecordType).Append("=:P_DOC_TYPE,").Append(RecordBy).Append("='").Append(UserGlobals.GetUserName()).Append("',").Append(RecordDate).Append("=").Append(DBSyntax.GetSysdateSyntax()).Append(" WHERE ORG_ID=:P_ORG_ID");
                Query.Append(" AND PROCESS_ID=:P_PROCESS_ID");
                // The process key is bound from model.ProcessTypeId, while the read methods use
                // ProcessId or PROCESS_ID.
                ExecuteBoundDML(Query.ToString(), command,
                    new OracleParameter("P_DOC_TYPE", BindValue(model.DocType)),
                    new OracleParameter("P_ORG_ID", model.OrgId),
                    new OracleParameter("P_PROCESS_ID", model.ProcessTypeId));
            };
            transaction.ExecuteTransaction(body);
            return "Record Has Been " + FlagType;
        }
        /// <summary>
        /// Returns the stored detail rows of one process together with the agent's code, name,
        /// designation name and joining date. The LEFT JOINs keep a detail row even when an agent
        /// or designation lookup has no match.
        /// </summary>
        public DataTable GetProductionBonusChildRecords(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("PROCESS_ID", model.ProcessId)
            };
            StringBuilder Query = new StringBuilder();
            Query.Append("SELECT ");
            Query.Append("AGT.AGENT_CODE, ");
            Query.Append("AGT.AGENT_NAME, ");
            Query.Append("ADT.DESIGNATION_NAME, ");
            // The joining date comes from the agent's channel-model row for the same partner,
            // channel and model as the detail row, formatted as DD-MM-YYYY.
            Query.Append("TO_CHAR(AACMT.JOINING_DATE, 'DD-MM-YYYY') DOJ, ");
            Query.Append("ALDT.TARGET_AMOUNT, ");
            Query.Append("ALDT.PLAN_COUNT, ");
            Query.Append("ALDT.TARGET_PLAN_COUNT, ");
            Query.Append("ALDT.PAID_CONTRIBUTION, ");
            Query.Append("ALDT.PERSISTENCY_YEAR_2, ");
            Query.Append("ALDT.PERSISTENCY_YEAR_3, ");
            Query.Append("ALDT.BONUS_AMOUNT, ");
            Query.Append("ALDT.BONUS_PERCENTAGE ");
            Query.Append("FROM AM_LV1_PROD_BONUS_DTL_T ALDT ");            
            Query.Append("LEFT JOIN AM_AGENT_T AGT ON ");
            Query.Append("ALDT.ORG_ID = AGT.ORG_ID AND ALDT.AGENT_ID = AGT.AGENT_ID ");
            Query.Append("LEFT JOIN AM_AGENT_PARTNER_T AAPT ON ");
            Query.Append("ALDT.ORG_ID = AAPT.ORG_ID AND ALDT.AGENT_ID = AAPT.AGENT_ID AND ALDT.PARTNER_ID = AAPT.PARTNER_ID ");
            Query.Append("LEFT JOIN AM_AGENT_CHANNEL_T AACT ON ");
            Query.Append("ALDT.ORG_ID = AACT.ORG_ID AND ALDT.AGENT_ID = AACT.AGENT_ID AND ALDT.PARTNER_ID = AACT.PARTNER_ID AND ALDT.CHANNEL_ID = AACT.CHANNEL_ID ");
            Query.Append("LEFT JOIN AM_AGENT_CHANNEL_MODEL_T AACMT ON ");
            Query.Append("ALDT.ORG_ID = AACMT.ORG_ID AND ALDT.AGENT_ID = AACMT.AGENT_ID AND ALDT.PARTNER_ID = AACMT.PARTNER_ID AND ");
            Query.Append("ALDT.CHANNEL_ID = AACMT.CHANNEL_ID AND ALDT.MODEL_ID = AACMT.MODEL_ID ");
            Query.Append("LEFT JOIN AM_AGENT_DESIGNATION_T AADT ON ");
            Query.Append("AADT.ORG_ID = ALDT.ORG_ID AND AADT.AGENT_ID = ALDT.AGENT_ID AND AADT.PARTNER_ID = ALDT.PARTNER_ID AND ");
            Query.Append("AADT.CHANNEL_ID = ALDT.CHANNEL_ID AND AADT.MODEL_ID = ALDT.MODEL_ID ");
            Query.Append("LEFT JOIN AM_DESIGNATION_T ADT ON ");
            Query.Append("AADT.ORG_ID = ADT.ORG_ID AND AADT.DESIGNATION_ID = ADT.DESIGNATION_ID ");
            Query.Append("LEFT JOIN AM_LV1_PROD_BONUS_HEADER_T ASHT ON ");
            Query.Append("ALDT.ORG_ID = ASHT.ORG_ID AND ALDT.PROCESS_ID = ASHT.PROCESS_ID ");
            Query.Append("WHERE ALDT.ORG_ID=:ORG_ID AND ALDT.PROCESS_ID=:PROCESS_ID");
            DataTable dataTable = DB.ExecuteQuery(Query.ToString(), parameters);
            return dataTable;
        }

        /// <summary>
        /// Needs model.ProcessId already set and the caller's command. It inserts one
        /// AM_LV1_PROD_BONUS_DTL_T row for each candidate row from GetRecord, and writes nothing
        /// when GetRecord returns no rows.
        /// </summary>
        public void SaveProductionBonusProcess(CommonParamsDataModel model,OracleCommand command)
        {

            DataTable table = GetRecord(model,command);
            if (table.Rows.Count > 0)
            {
                foreach (DataRow drow in table.Rows)
                {
                    // A NULL database value becomes 0 before the bonus calculation and the insert.
                    double Paid_Contribution = drow["PAID_CONTRIBUTION"] == DBNull.Value ? 0 : Convert.ToDouble(drow["PAID_CONTRIBUTION"]);
                    double Target_Amount = drow["TARGET_AMOUNT"] == DBNull.Value ? 0 : Convert.ToDouble(drow["TARGET_AMOUNT"]);
                    double Target_Plan_Count = drow["TARGET_PLAN_COUNT"] == DBNull.Value ? 0 : Convert.ToDouble(drow["TARGET_PLAN_COUNT"]);
                    double Plan_Count = drow["PLAN_COUNT"] == DBNull.Value ? 0 : Convert.ToDouble(drow["PLAN_COUNT"]);
                    // Convert.ToInt32 rounds a fractional value to the nearest integer, and a
                    // value exactly halfway goes to the even neighbour. So a percentage of 92.5 is
                    // stored as 92 and 93.5 as 94.
                    int Persistency_2 = drow["PERSISTENCY_2"] == DBNull.Value ? 0 : Convert.ToInt32(drow["PERSISTENCY_2"]);
                    int Persistency_3 = drow["PERSISTENCY_3"] == DBNull.Value ? 0 : Convert.ToInt32(drow["PERSISTENCY_3"]);
                    int Bonus_Percentage = drow["BONUS_PERCENTAGE"] == DBNull.Value ? 0 : Convert.ToInt32(drow["BONUS_PERCENTAGE"]);
                    int Designation_ID = drow["DESIGNATION_ID"] == DBNull.Value ? 0 : Convert.ToInt32(drow["DESIGNATION_ID"]);
                    int Partner_ID = drow["PARTNER_ID"] == DBNull.Value ? 0 : Convert.ToInt32(drow["PARTNER_ID"]);
                    int Model_Id = drow["MODEL_ID"] == DBNull.Value ? 0 : Convert.ToInt32(drow["MODEL_ID"]);
                    int Agent_Id = drow["AGENT_ID"] == DBNull.Value ? 0 : Convert.ToInt32(drow["AGENT_ID"]);
                    int Policy_Id = drow["POLICY_ID"] == DBNull.Value ? 0 : Convert.ToInt32(drow["POLICY_ID"]);
                    int Channel_Id = drow["CHANNEL_ID"] == DBNull.Value ? 0 : Convert.ToInt32(drow["CHANNEL_ID"]);
                    decimal Bonus_Amount = 0;
                    // The bonus applies only to the part above target: (PaidContribution -
                    // TargetAmount) * BonusPercentage / 100. For example, paid 150000, target
                    // 100000 and 5 percent give 50000 * 0.05 = 2500. GetRecord only returns rows
                    // whose paid amount is at least the target, so paid equal to target gives 0.
                    if (Paid_Contribution > Target_Amount)
                    {
                        double calcamount = Paid_Contribution - Target_Amount;
                        // The percentage is divided as a decimal, so 5 becomes 0.05; integer
                        // division of 5 by 100 would give 0.
                        decimal percentagecalc = Convert.ToDecimal(Bonus_Percentage) / 100;
                        Bonus_Amount = Convert.ToDecimal(calcamount) * percentagecalc;
                    }

                    #region Save to Child Table
                    // Each row carries its own POLICY_ID. An agent who reaches more than one bonus
                    // setup row therefore gets one detail row per setup row, each with its own
                    // target and percentage.
                    StringBuilder Query = new StringBuilder("INSERT INTO AM_LV1_PROD_BONUS_DTL_T (ORG_ID, PROCESS_ID, POLICY_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID, AGENT_ID, DESIGNATION_ID, TARGET_AMOUNT, PLAN_COUNT, TARGET_PLAN_COUNT " +
                    ", PAID_CONTRIBUTION, PERSISTENCY_YEAR_2, PERSISTENCY_YEAR_3, BONUS_PERCENTAGE, BONUS_AMOUNT, CREATED_BY, CREATION_DATE) ")
                   .Append("VALUES (").Append(model.OrgId).Append(", ")
                   .Append(model.ProcessId).Append(", ")
                   .Append(Policy_Id).Append(", ")
                   .Append(Partner_ID).Append(", ")
                   .Append(Channel_Id).Append(", ")
                   .Append(Model_Id).Append(", ")
                   .Append(Agent_Id).Append(", ")
                   .Append(Designation_ID).Append(", ")
                   .Append(Target_Amount).Append(", ")
                   .Append(Plan_Count).Append(", ")
                   .Append(Target_Plan_Count).Append(", ")
                   .Append(Paid_Contribution).Append(", ")
                   .Append(Persistency_2).Append(", ")
                   .Append(Persistency_3).Append(", ")
                   .Append(Bonus_Percentage).Append(", ")
                   .Append(Bonus_Amount).Append(", '")
                   .Append(UserGlobals.GetUserName()).Append("', ")
                   .Append(DBSyntax.GetSysdateSyntax()).Append(")");
                    DB.ExecuteDML(Query.ToString(),command);
                    #endregion
                }
                
            }
        
        }
        /// <summary>
        /// Removes every detail row of model.ProcessId in the org. It runs on the caller's command,
        /// ahead of the reinserts SaveProcessMaster makes on that same command.
        /// </summary>
        public void DeleteProductionBonusChildProcess(CommonParamsDataModel model, OracleCommand command)
        {
            StringBuilder Query = new StringBuilder("DELETE FROM AM_LV1_PROD_BONUS_DTL_T WHERE ORG_ID =").Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.ProcessId); 
            DB.ExecuteDML(Query.ToString(), command);
        }
        /// <summary>
        /// Builds the bonus candidates in one query. QRYA sums each level-1 agent's credited
        /// contribution and counts plans in the date range, and QRYB and QRYB3 add year-2 and
        /// year-3 persistency at the level PersistencyType selects. QRYC and QRYD keep only agents
        /// who reach a setup's contribution, case count and minimum persistency, and QRYE requires
        /// a level-1 designation.
        /// </summary>
        public DataTable GetRecord(CommonParamsDataModel model,OracleCommand command)
        {
            StringBuilder Query = new StringBuilder();
            // TARGET_AMOUNT is the setup's CONTRIBUTION threshold and TARGET_PLAN_COUNT its
            // NO_OF_CASES; neither is measured from the agent's own business.
            Query.Append("  SELECT QRYA.ORG_ID,QRYC.POLICY_ID,QRYA.PARTNER_ID,QRYA.CHANNEL_ID,QRYA.MODEL_ID,QRYA.DESIGNATION_ID, QRYA.AGENT_ID,NVL(QRYC.CONTRIBUTION,0) TARGET_AMOUNT,QRYA.PLAN_COUNT,QRYA.PAID_CONTRIBUTION,NVL(QRYB.PERSISTENCY_PERCENTAGE,0) PERSISTENCY_2,");
            // Paid contribution credits each line by a percentage: the regular credit when
            // ALLOCATION_ID is 1, the ad hoc credit otherwise. For example, a gross contribution
            // of 10000 with a regular credit of 60 adds 10000 * 60 / 100 = 6000. PLAN_COUNT counts
            // distinct MASTER_REF_NO, so several lines of one plan count once.
            Query.Append("  NVL(QRYB3.PERSISTENCY_PERCENTAGE,0) PERSISTENCY_3,NVL(QRYC.BONUS_PERCENTAGE,0) BONUS_PERCENTAGE,NVL(QRYC.NO_OF_CASES,0) TARGET_PLAN_COUNT  FROM (SELECT SUM(NVL(IPCT.GROSS_CONTRIBUTION,0) * CASE WHEN IPCT.ALLOCATION_ID=1 THEN NVL(IPCT.BUS_CREDIT_REGULAR,0) ELSE NVL(IPCT.BUS_CREDIT_ADHOC,0) END /100 )AS PAID_CONTRIBUTION, COUNT(DISTINCT(IDHT.MASTER_REF_NO)) PLAN_COUNT,IPCT.ORG_ID,IPCT.AGENT_ID, IDHT.PARTNER_ID,IPCT.CHANNEL_ID, ");
            Query.Append("  IPCT.MODEL_ID,IPCT.DESIGNATION_ID,IDHT.PARTNER_BRANCH_ID,ISPH.PERSISTENCY_BASIS FROM IL_DOC_ALLOC_DTL_COMM_T IPCT LEFT OUTER JOIN  IL_DOC_HEADER_T IDHT ON ");
            Query.Append("  IPCT.ORG_ID = IDHT.ORG_ID AND IPCT.BRANCH_ID=IDHT.BRANCH_ID AND IPCT.MAIN_PRODUCT_CODE = IDHT.MAIN_PRODUCT_CODE AND IPCT.SUB_PRODUCT_CODE = IDHT.SUB_PRODUCT_CODE ");
            Query.Append("  AND IPCT.TAKAFUL_TYPE = IDHT.TAKAFUL_TYPE AND IPCT.DOCUMENT_TYPE = IDHT.DOCUMENT_TYPE AND IPCT.DOCUMENT_NO = IDHT.DOCUMENT_NO AND IPCT.RECORD_TYPE = IDHT.RECORD_TYPE");
            Query.Append("  AND IPCT.DOCUMENT_YEAR = IDHT.DOCUMENT_YEAR AND IPCT.ISSUE_COUNT = IDHT.ISSUE_COUNT AND IPCT.ENDORSEMENT_NO = IDHT.ENDORSEMENT_NO AND IPCT.APPLICATION_ID = IDHT.APPLICATION_ID");
            Query.Append("  LEFT OUTER JOIN IL_SUB_PROD_COMM_SETUPHD_T ISPH ON IDHT.ORG_ID = ISPH.ORG_ID AND IDHT.MAIN_PRODUCT_CODE = ISPH.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = ISPH.SUB_PRODUCT_CODE");
            // Only level-1 designations count, and only transactions less than 12 months after the
            // document's COMM_DATE. MONTHS_BETWEEN with a NULL COMM_DATE yields NULL, so such
            // lines fail the test and are left out.
            Query.Append("  AND IDHT.CHANNEL_ID = ISPH.CHANNEL_ID AND IDHT.MODEL_ID = ISPH.MODEL_ID WHERE IPCT.ORG_ID = ").Append(model.OrgId).Append(" AND DESIGNATION_LEVEL=1 AND MONTHS_BETWEEN(IPCT.TRANSACTION_DATE,IDHT.COMM_DATE) < 12 ");
            Query.Append("  AND IDHT.ORG_ID =").Append(model.OrgId).Append(" AND IDHT.PARTNER_ID=").Append(model.PartnerId).Append(" AND IDHT.CHANNEL_ID =").Append(model.ChannelId).Append(" AND IDHT.MODEL_ID=").Append(model.ModelId);
            // The dd/MM/yyyy mask reads the same dd-MM-yyyy strings SaveProcessMaster binds,
            // because Oracle's TO_DATE accepts a different punctuation character unless the FX
            // modifier is used.
            Query.Append(" AND IPCT.TRANSACTION_DATE BETWEEN TO_DATE(:P_FROM_DATE,'dd/MM/yyyy') AND TO_DATE (:P_TO_DATE,'dd/MM/yyyy') ");
            Query.Append("  GROUP BY IPCT.ORG_ID,IDHT.PARTNER_ID,IPCT.CHANNEL_ID,IPCT.MODEL_ID,IPCT.AGENT_ID,IPCT.DESIGNATION_ID,IDHT.PARTNER_BRANCH_ID,ISPH.PERSISTENCY_BASIS ) QRYA");

            // PersistencyType picks the persistency table and how finely it is matched. P matches
            // by partner (LV2 table), C by partner and channel (LV3), M by partner, channel and
            // model, and A by agent only (LV1). Later joins refer to QRYB and QRYB3, so
            // PersistencyType must be one of these four letters.
            if (model.PersistencyType == "P")
            {
                Query.Append(" LEFT JOIN (SELECT ORG_ID, AGENT_ID, PARTNER_ID, PERSISTENCY_YEAR, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, TOTAL_COUNT DUE_PLAN, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION");
                Query.Append(" FROM AM_AGENT_PERSISTENCY_LV2_T WHERE ORG_ID=").Append(model.OrgId);
                // The process year is the calendar year of ToDate. A run whose range spans two
                // years therefore uses the persistency of the later year.
                Query.Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE(:P_TO_DATE, 'dd/MM/yyyy'))");
                Query.Append(" AND PERSISTENCY_YEAR=2");
                Query.Append(" AND PARTNER_ID=").Append(model.PartnerId).Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.AGENT_ID=QRYB.AGENT_ID AND QRYA.PARTNER_ID=QRYB.PARTNER_ID LEFT JOIN");
                Query.Append(" (SELECT ORG_ID, AGENT_ID, PARTNER_ID, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, NVL(TOTAL_COUNT,0) DUE_PLAN FROM AM_AGENT_PERSISTENCY_LV2_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=3");
                Query.Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE(:P_TO_DATE, 'dd/MM/yyyy'))");
                // QRYB3 is joined on QRYB's keys, not QRYA's. A year-3 value is only found for an
                // agent who also has a year-2 row.
                Query.Append(" AND PARTNER_ID=").Append(model.PartnerId).Append(") QRYB3 ON QRYB.ORG_ID=QRYB3.ORG_ID AND QRYB.AGENT_ID=QRYB3.AGENT_ID AND QRYB.PARTNER_ID=QRYB3.PARTNER_ID");
            }
            else if (model.PersistencyType == "C")
            {
                Query.Append(" LEFT JOIN (SELECT ORG_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, PERSISTENCY_YEAR, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, TOTAL_COUNT DUE_PLAN, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION");
                Query.Append(" FROM AM_AGENT_PERSISTENCY_LV3_T WHERE ORG_ID=").Append(model.OrgId);
                Query.Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE(:P_TO_DATE, 'dd/MM/yyyy'))");
                Query.Append(" AND PERSISTENCY_YEAR=2");
                Query.Append(" AND PARTNER_ID=").Append(model.PartnerId).Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" ) QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.AGENT_ID=QRYB.AGENT_ID AND QRYA.PARTNER_ID=QRYB.PARTNER_ID AND QRYA.CHANNEL_ID=QRYB.CHANNEL_ID LEFT JOIN");
                Query.Append(" (SELECT ORG_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, NVL(TOTAL_COUNT,0) DUE_PLAN FROM AM_AGENT_PERSISTENCY_LV3_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=3");
                Query.Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE(:P_TO_DATE, 'dd/MM/yyyy'))");
                Query.Append(" AND PARTNER_ID=").Append(model.PartnerId).Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(") QRYB3 ON QRYB.ORG_ID=QRYB3.ORG_ID AND QRYB.AGENT_ID=QRYB3.AGENT_ID AND QRYB.PARTNER_ID=QRYB3.PARTNER_ID AND QRYB.CHANNEL_ID=QRYB3.CHANNEL_ID");
            }
            else if (model.PersistencyType == "M")
            {
                Query.Append("  LEFT JOIN (SELECT ORG_ID, AGENT_ID, PARTNER_ID, MODEL_ID, CHANNEL_ID, PERSISTENCY_YEAR, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, TOTAL_COUNT DUE_PLAN, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION");
                Query.Append(" FROM AM_AGENT_PERSISTENCY_T WHERE ORG_ID=").Append(model.OrgId);
                Query.Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE(:P_TO_DATE, 'dd/MM/yyyy'))");
                Query.Append(" AND PERSISTENCY_YEAR=2");
                Query.Append(" AND PARTNER_ID=").Append(model.PartnerId).Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" AND MODEL_ID=").Append(model.ModelId).Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.AGENT_ID=QRYB.AGENT_ID AND QRYA.PARTNER_ID=QRYB.PARTNER_ID AND QRYA.CHANNEL_ID=QRYB.CHANNEL_ID AND QRYA.MODEL_ID=QRYB.MODEL_ID LEFT JOIN");
                Query.Append(" (SELECT ORG_ID, AGENT_ID, PARTNER_ID, MODEL_ID, CHANNEL_ID, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, NVL(TOTAL_COUNT,0) DUE_PLAN FROM AM_AGENT_PERSISTENCY_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=3");
                Query.Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE(:P_TO_DATE, 'dd/MM/yyyy'))");
                Query.Append(" AND PARTNER_ID=").Append(model.PartnerId).Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" AND MODEL_ID=").Append(model.ModelId).Append(") QRYB3 ON QRYB.ORG_ID=QRYB3.ORG_ID AND QRYB.AGENT_ID=QRYB3.AGENT_ID AND QRYB.PARTNER_ID=QRYB3.PARTNER_ID AND QRYB.CHANNEL_ID=QRYB3.CHANNEL_ID AND QRYB.MODEL_ID=QRYB3.MODEL_ID");
            }
            else if (model.PersistencyType == "A")
            {
                Query.Append(" LEFT JOIN (SELECT ORG_ID, AGENT_ID, PERSISTENCY_YEAR, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, TOTAL_COUNT DUE_PLAN, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION");
                Query.Append(" FROM AM_AGENT_PERSISTENCY_LV1_T WHERE ORG_ID=").Append(model.OrgId);
                Query.Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE(:P_TO_DATE, 'dd/MM/yyyy'))");
                Query.Append(" AND PERSISTENCY_YEAR=2");
                Query.Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.AGENT_ID=QRYB.AGENT_ID LEFT JOIN");
                Query.Append(" (SELECT ORG_ID, AGENT_ID, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, NVL(TOTAL_COUNT,0) DUE_PLAN FROM AM_AGENT_PERSISTENCY_LV1_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=3");
                Query.Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE(:P_TO_DATE, 'dd/MM/yyyy'))");
                Query.Append(") QRYB3 ON QRYB.ORG_ID=QRYB3.ORG_ID AND QRYB.AGENT_ID=QRYB3.AGENT_ID");
            }

            // Bonus setups count only if AVPT marks their policy valid on ToDate and they map to
            // the selected partner through AM_PARTNER_POLICY_MAP_T.
            Query.Append(" INNER JOIN (SELECT ASVT.CONTRIBUTION,ASVT.BONUS_PERCENTAGE,ASVT.NO_OF_CASES,ASVT.CHANNEL_ID,ASVT.MODEL_ID,ASVT.POLICY_ID,");
            Query.Append(" APPMT.PARTNER_ID,ASVT.ORG_ID FROM AM_AGT_L1_PROD_BONUS_T ASVT INNER JOIN AM_PARTNER_POLICY_MAP_T APPMT ON ASVT.ORG_ID=APPMT.ORG_ID ");
            Query.Append(" AND ASVT.CHANNEL_ID=APPMT.CHANNEL_ID AND ASVT.MODEL_ID=APPMT.MODEL_ID AND ASVT.POLICY_ID=APPMT.POLICY_ID INNER JOIN AM_AGT_VALIDATION_POLICY_T AVPT ON");
            Query.Append(" ASVT.ORG_ID=AVPT.ORG_ID AND ASVT.CHANNEL_ID=AVPT.CHANNEL_ID AND ASVT.MODEL_ID=AVPT.MODEL_ID AND ASVT.POLICY_ID=AVPT.POLICY_ID");
            Query.Append(" WHERE TO_DATE(:P_TO_DATE,'dd/MM/yyyy') BETWEEN AVPT.POLICY_START_DATE AND AVPT.POLICY_END_DATE AND ASVT.ORG_ID=").Append(model.OrgId).Append(" AND ASVT.CHANNEL_ID=").Append(model.ChannelId);
            Query.Append(" AND ASVT.MODEL_ID=").Append(model.ModelId).Append(" AND APPMT.PARTNER_ID=").Append(model.PartnerId).Append(") QRYC ");
            // The agent is paired with a setup by thresholds, not by key equality. Every setup
            // whose CONTRIBUTION and NO_OF_CASES the agent reaches yields its own row.
            Query.Append(" ON QRYA.PAID_CONTRIBUTION >= QRYC.CONTRIBUTION AND QRYA.PLAN_COUNT >= QRYC.NO_OF_CASES INNER JOIN");
            Query.Append(" (SELECT APBT.ORG_ID,APPMT.PARTNER_ID,APBT.CHANNEL_ID,APBT.MODEL_ID,APBT.POLICY_ID,MIN_PERSISTENCY_2,MIN_PERSISTENCY_3");
            Query.Append(" FROM AGT_L1_PRD_BNS_CRITEREA_T APBT INNER JOIN AM_AGT_VALIDATION_POLICY_T AVPT ON APBT.ORG_ID=AVPT.ORG_ID AND APBT.CHANNEL_ID=AVPT.CHANNEL_ID");
            Query.Append(" AND APBT.MODEL_ID=AVPT.MODEL_ID AND APBT.POLICY_ID=AVPT.POLICY_ID INNER JOIN AM_PARTNER_POLICY_MAP_T APPMT ON APBT.ORG_ID=APPMT.ORG_ID AND APBT.CHANNEL_ID=APPMT.CHANNEL_ID");
            Query.Append(" AND APBT.MODEL_ID=APPMT.MODEL_ID AND APBT.POLICY_ID=APPMT.POLICY_ID WHERE TO_DATE(:P_TO_DATE,'dd/MM/yyyy') BETWEEN AVPT.POLICY_START_DATE AND AVPT.POLICY_END_DATE AND");
            Query.Append(" APBT.ORG_ID=").Append(model.OrgId).Append(" AND APBT.CHANNEL_ID=").Append(model.ChannelId).Append(" AND APBT.MODEL_ID=").Append(model.ModelId).Append(" AND APPMT.PARTNER_ID=").Append(model.PartnerId).Append(") QRYD");
            // QRYB and QRYB3 are left joins, but this inner join compares their percentages. For
            // an agent without a year-2 or year-3 row the comparison is NULL and the agent is
            // dropped here, so the NVL defaults in the select list never return such agents.
            Query.Append(" ON QRYB.PERSISTENCY_PERCENTAGE >= QRYD.MIN_PERSISTENCY_2 AND QRYB3.PERSISTENCY_PERCENTAGE >= QRYD.MIN_PERSISTENCY_3");
            Query.Append(" INNER JOIN (SELECT AADT.ORG_ID,AADT.AGENT_ID,AADT.DESIGNATION_ID FROM AM_AGENT_DESIGNATION_T AADT LEFT JOIN AM_DESIGNATION_T ADT ON AADT.ORG_ID=ADT.ORG_ID AND AADT.DESIGNATION_ID=ADT.DESIGNATION_ID WHERE ADT.DESIGNATION_LEVEL=1 AND AADT.ORG_ID=").Append(model.OrgId).Append(" AND AADT.PARTNER_ID=").Append(model.PartnerId).Append(" AND AADT.CHANNEL_ID=").Append(model.ChannelId).Append(" AND AADT.MODEL_ID=").Append(model.ModelId).Append(") QRYE");
            // QRYE is matched through QRYB, so it also needs a persistency row. It keeps only
            // agents holding a level-1 designation for this partner, channel and model.
            Query.Append(" ON QRYB.ORG_ID=QRYE.ORG_ID AND QRYB.AGENT_ID=QRYE.AGENT_ID");
            // With BindByName set, the single P_TO_DATE parameter serves every place it appears in
            // the query. Under ODP.NET's default positional binding, each placeholder would need
            // its own parameter in order.
            DataTable dataTable = ExecuteBoundQuery(Query.ToString(), command,
                new OracleParameter("P_FROM_DATE", BindValue(model.FromDate)),
                new OracleParameter("P_TO_DATE", BindValue(model.ToDate)));
            return dataTable;
        }
        /// <summary>
        /// Returns the detail rows of the newest process for a channel and model: the highest
        /// PROCESS_ID in the org whose header has that channel and model, whatever its partner or
        /// flags. The agent's DOJ is passed through TO_DATE with a DD-MON-YYYY mask.
        /// </summary>
        public DataTable GetProductionBonusChildRecordsForBI(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("CHANNEL_ID", model.ChannelId),
                new OracleParameter("MODEL_ID", model.ModelId)
            };
            StringBuilder Query = new StringBuilder("SELECT AGT.AGENT_CODE,AGT.AGENT_NAME,ADT.DESIGNATION_NAME,TO_DATE(AGT.DOJ,'DD-MON-YYYY') DOJ,ALDT.TARGET_AMOUNT,ALDT.PLAN_COUNT,ALDT.TARGET_PLAN_COUNT,ALDT.PAID_CONTRIBUTION,ALDT.PERSISTENCY_YEAR_2,ALDT.PERSISTENCY_YEAR_3,ALDT.BONUS_AMOUNT,ALDT.BONUS_PERCENTAGE");
            Query.Append(" FROM AM_LV1_PROD_BONUS_DTL_T ALDT LEFT JOIN AM_AGENT_T AGT ON ALDT.ORG_ID=AGT.ORG_ID AND ALDT.AGENT_ID=AGT.AGENT_ID");
            Query.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T AADT ON AADT.ORG_ID=ALDT.ORG_ID AND AADT.AGENT_ID=ALDT.AGENT_ID AND AADT.PARTNER_ID=ALDT.PARTNER_ID AND AADT.CHANNEL_ID=ALDT.CHANNEL_ID AND AADT.MODEL_ID=ALDT.MODEL_ID");
            Query.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AADT.ORG_ID=ADT.ORG_ID AND AADT.DESIGNATION_ID=ADT.DESIGNATION_ID");
            Query.Append(" LEFT JOIN AM_LV1_PROD_BONUS_HEADER_T ASHT ON ALDT.ORG_ID=ASHT.ORG_ID AND ALDT.PROCESS_ID=ASHT.PROCESS_ID WHERE ALDT.ORG_ID=:ORG_ID AND ALDT.PROCESS_ID=").Append("(SELECT MAX(PROCESS_ID) FROM AM_LV1_PROD_BONUS_HEADER_T WHERE ORG_ID=ALDT.ORG_ID AND CHANNEL_ID=:CHANNEL_ID AND MODEL_ID=:MODEL_ID)");
            DataTable dataTable = DB.ExecuteQuery(Query.ToString(), parameters);
            return dataTable;
        }

        /// <summary>
        /// Maps a C# null to DBNull.Value, the ADO.NET marker for a database NULL. Any other
        /// string, including an empty one, is passed through as is.
        /// </summary>
        private static object BindValue(string value)
        {
            return value == null ? (object)DBNull.Value : value;
        }

        /// <summary>
        /// Runs a non-query on the caller's shared command with named binding. Parameters are
        /// cleared before, in case an earlier statement left some, and again in the finally block.
        /// That way the DB.ExecuteQuery and DB.ExecuteDML calls that follow on the same command
        /// never see these binds, even when execution throws.
        /// </summary>
        private static void ExecuteBoundDML(string query, OracleCommand command, params OracleParameter[] parameters)
        {
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            command.BindByName = true;
            command.Parameters.Clear();
            command.Parameters.AddRange(parameters);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// The query counterpart of ExecuteBoundDML, with the same setup and cleanup, but an
        /// OracleDataAdapter fills a new DataTable from the command. Only the adapter is disposed;
        /// the command is left to the caller. A query with no matches gives a table with the
        /// selected columns and zero rows, which SaveProductionBonusProcess checks through
        /// Rows.Count.
        /// </summary>
        private static DataTable ExecuteBoundQuery(string query, OracleCommand command, params OracleParameter[] parameters)
        {
            DataTable table = new DataTable();
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            command.BindByName = true;
            command.Parameters.Clear();
            command.Parameters.AddRange(parameters);
            try
            {
                using (OracleDataAdapter adapter = new OracleDataAdapter(command))
                {
                    adapter.Fill(table);
                }
            }
            finally
            {
                command.Parameters.Clear();
            }
            return table;
        }
    }
}
