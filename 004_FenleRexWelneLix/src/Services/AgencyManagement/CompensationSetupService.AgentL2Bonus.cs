/*
 * Stores and reads the Agent L2 setup tables: production bonus rows and their criteria,
 * parameterized targets and their criteria, and GL agent validation targets. Each Save, Delete and
 * the validation save wraps its SQL in a TransactionBody delegate and passes it to a new
 * TransactionHandler. The Check helpers take that delegate's OracleCommand, so a duplicate lookup
 * and the insert that follows share one command. MODE "U" selects the UPDATE branch. Any other
 * MODE goes to the insert path, which for designation-keyed tables first rejects an existing
 * DESIGNATION_ID. ExecuteDMLWithParameters is used where a text value travels as a named bind
 * variable rather than inline.
 */
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Data;
using System.Text;
using static FenleRex.DordaTia.Utils.TransactionHandler;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    public partial class CompensationSetupService
    {
        /// <summary>
        /// Saves one production bonus row keyed by the GetWhereAgentL1TargetsModel filter plus
        /// DESIGNATION_ID, and returns a status text for the caller to display.
        /// </summary>
        public string SaveAgtL2ProductionBonus(AgentCompensationModel model)
        {
            // Starts empty and is assigned only inside the delegate, so the returned text reflects
            // whichever branch the body took.
            string Message = "";
            TransactionHandler handler = new TransactionHandler();
            // The body receives its OracleCommand from ExecuteTransaction and reuses it for both
            // the duplicate check and the write below.
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder sb = new StringBuilder();
                // Only the exact string "U" updates; "S", an empty string or null all take the
                // insert path.
                if (model.MODE == "U")
                {
                    sb.Append("UPDATE AM_AGT_L2_PRD_BONUS_T SET BONUS_PERCENTAGE=").Append(model.BONUS_PERCENTAGE).Append(",MIN_MONTH_ASST=").Append(model.MIN_MONTH_ASST).Append(",AVG_MONTH_BUSINESS=");
                    sb.Append(model.AVG_MONTH_BUSINESS).Append(",MIN_ADDITIONAL_CONTR=").Append(model.MIN_ADDITIONAL_CONTR).Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    // The designation condition is appended after the filter text from
                    // GetWhereAgentL1TargetsModel, so the update touches only the row for that
                    // designation within the org, channel, model and policy.
                    sb.Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=").Append(model.DESIGNATION_ID);
                    DB.ExecuteDML(sb.ToString(), command);
                    // This message is set without reading an affected-row count, so it is returned
                    // even when no row matched the filter.
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // Runs on the same command as the insert, so the lookup and the write happen
                    // inside one transaction body.
                    DataTable dtTemp = CheckAgtL2ProductionBonusRecord(model, command);
                    // Any matching row blocks the insert, and only the message is set; no SQL is
                    // written in this case.
                    if (dtTemp.Rows.Count > 0)
                    {
                        Message = " Designation Id Already Exists";
                    }
                    else
                    {
                        sb.Append("INSERT INTO AM_AGT_L2_PRD_BONUS_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_ID,BONUS_PERCENTAGE,MIN_MONTH_ASST,AVG_MONTH_BUSINESS,MIN_ADDITIONAL_CONTR,CREATED_BY,CREATION_DATE)");
                        // The numeric model values go into the VALUES list unquoted and in the
                        // same order as the column list on the previous line, so columns and
                        // values must be changed together.
                        sb.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.DESIGNATION_ID).Append(",").Append(model.BONUS_PERCENTAGE).Append(",").Append(model.MIN_MONTH_ASST).Append(",");
                        sb.Append(model.AVG_MONTH_BUSINESS).Append(",").Append(model.MIN_ADDITIONAL_CONTR).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                        DB.ExecuteDML(sb.ToString(), command);
                        Message = "Record Has Been Saved";
                    }
                }
            };
            // The delegate runs inside ExecuteTransaction, and Message is read only after that
            // call returns.
            handler.ExecuteTransaction(body);
            return Message;
        }
        /// <summary>
        /// Removes the bonus row matching the four scope keys plus DESIGNATION_ID, passing them as
        /// named OracleParameters to DB.DeleteRecord.
        /// </summary>
        public string DeleteAgtL2ProductionBonus(AgentCompensationModel model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> lstOracleParams = new List<OracleParameter>();
                lstOracleParams.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                lstOracleParams.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                lstOracleParams.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                lstOracleParams.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                lstOracleParams.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));
                DB.DeleteRecord("AM_AGT_L2_PRD_BONUS_T", lstOracleParams.ToArray(), command);
            };
            handler.ExecuteTransaction(body);
            // Returned unconditionally once ExecuteTransaction returns, whether or not any row
            // matched.
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Returns the DESIGNATION_ID rows already stored for this scope and designation;
        /// SaveAgtL2ProductionBonus treats a non-empty result as a duplicate.
        /// </summary>
        public DataTable CheckAgtL2ProductionBonusRecord(AgentCompensationModel model, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("SELECT DESIGNATION_ID FROM AM_AGT_L2_PRD_BONUS_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_ID = ").Append(model.DESIGNATION_ID);
            return DB.ExecuteQuery(sb.ToString(), command);
        }
        /// <summary>
        /// Reads the criteria rows for one org, channel, model and policy; the placeholders :ORG_ID
        /// to :POLICY_ID carry the same names as the parameters in para.
        /// </summary>
        public DataTable GetAgtL2ProductionBonusCriteria(CommonParamsDataModel model)
        {
            OracleParameter[] para = {
                new OracleParameter("ORG_ID",model.OrgId),
                new OracleParameter("CHANNEL_ID",model.ChannelId),
                new OracleParameter("MODEL_ID",model.ModelId),
                new OracleParameter("POLICY_ID",model.PolicyId)
            };
            StringBuilder strSQL = new StringBuilder("SELECT ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,MIN_PERSISTENCY_2,MIN_PERSISTENCY_3 ");
            strSQL.Append(" FROM AGT_L2_PRD_BNS_CRITEREA_T ");
            strSQL.Append(" WHERE ORG_ID=:ORG_ID AND CHANNEL_ID=:CHANNEL_ID AND MODEL_ID=:MODEL_ID AND POLICY_ID=:POLICY_ID");
            return DB.ExecuteQuery(strSQL.ToString(), para);
        }
        /// <summary>
        /// Criteria rows have no designation: they are keyed only by org, channel, model and
        /// policy, and unlike the bonus save, the insert path does no existence check first.
        /// </summary>
        public string SaveAgtL2ProductionBonusCriteria(AgentCompensationModel model)
        {
            string Message = "";
            TransactionHandler handler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder sb = new StringBuilder();
                if (model.MODE == "U")
                {
                    sb.Append("UPDATE AGT_L2_PRD_BNS_CRITEREA_T SET MIN_PERSISTENCY_2=").Append(model.MIN_PERSISTENCY_2).Append(",MIN_PERSISTENCY_3=");
                    sb.Append(model.MIN_PERSISTENCY_3).Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    // No designation condition follows the filter, so the update applies to every
                    // criteria row in the scope.
                    sb.Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(model.GetWhereAgentL1TargetsModel());
                    DB.ExecuteDML(sb.ToString(), command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // The insert runs for any MODE other than "U", with no duplicate lookup
                    // beforehand.
                    sb.Append("INSERT INTO AGT_L2_PRD_BNS_CRITEREA_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,MIN_PERSISTENCY_2,MIN_PERSISTENCY_3,CREATED_BY,CREATION_DATE)");
                    sb.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.MIN_PERSISTENCY_2).Append(",");
                    sb.Append(model.MIN_PERSISTENCY_3).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                    DB.ExecuteDML(sb.ToString(), command);
                    Message = "Record Has Been Saved";
                }
            };
            handler.ExecuteTransaction(body);
            return Message;
        }
        /// <summary>
        /// Deletes criteria by the four scope keys only, so every criteria row in that scope is
        /// removed.
        /// </summary>
        public string DeleteAgtL2ProductionBonusCriteria(AgentCompensationModel model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> lstOracleParams = new List<OracleParameter>();
                lstOracleParams.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                lstOracleParams.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                lstOracleParams.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                lstOracleParams.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                DB.DeleteRecord("AGT_L2_PRD_BNS_CRITEREA_T", lstOracleParams.ToArray(), command);
            };
            handler.ExecuteTransaction(body);
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Clears parameterized target criteria for the scope; like the other criteria tables, it
        /// is keyed without a designation.
        /// </summary>
        public string DeleteAgtL2ParameterizedTargetCriteria(AgentCompensationModel model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> lstOracleParams = new List<OracleParameter>();
                lstOracleParams.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                lstOracleParams.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                lstOracleParams.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                lstOracleParams.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                DB.DeleteRecord("AGT_L2_PMT_TRGT_CRITEREA_T", lstOracleParams.ToArray(), command);
            };
            handler.ExecuteTransaction(body);
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Mirrors SaveAgtL2ProductionBonusCriteria for the first and second quarter target
        /// percentages, with the same MODE rule and no duplicate check on insert.
        /// </summary>
        public string SaveAgtL2ParameterizedTargetCriteria(AgentCompensationModel model)
        {
            string Message = "";
            TransactionHandler handler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder sb = new StringBuilder();
                if (model.MODE == "U")
                {
                    sb.Append("UPDATE AGT_L2_PMT_TRGT_CRITEREA_T SET FIRST_QTR_TARGET_PCT=").Append(model.FIRST_QTR_TARGET_PCT).Append(",SECOND_QTR_TARGET_PCT=");
                    sb.Append(model.SECOND_QTR_TARGET_PCT).Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    sb.Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(model.GetWhereAgentL1TargetsModel());
                    DB.ExecuteDML(sb.ToString(), command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    sb.Append("INSERT INTO AGT_L2_PMT_TRGT_CRITEREA_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,FIRST_QTR_TARGET_PCT,SECOND_QTR_TARGET_PCT,CREATED_BY,CREATION_DATE)");
                    sb.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.FIRST_QTR_TARGET_PCT).Append(",");
                    sb.Append(model.SECOND_QTR_TARGET_PCT).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                    DB.ExecuteDML(sb.ToString(), command);
                    Message = "Record Has Been Saved";
                }
            };
            handler.ExecuteTransaction(body);
            return Message;
        }
        /// <summary>
        /// Duplicate lookup for AM_AGT_L2_PMT_TARGET_T, scoped like CheckAgtL2ProductionBonusRecord
        /// and called by SaveAgtL2ParameterizedTarget on the insert path.
        /// </summary>
        public DataTable CheckAgtL2ParameterizedTargetRecord(AgentCompensationModel model, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("SELECT DESIGNATION_ID FROM AM_AGT_L2_PMT_TARGET_T").Append(model.GetWhereAgentL1TargetsModel())
               .Append(" AND DESIGNATION_ID = ").Append(model.DESIGNATION_ID);
            return DB.ExecuteQuery(sb.ToString(), command);
        }
        /// <summary>
        /// Saves a per-designation parameterized target. Numeric fields are written inline, while
        /// FREQUENCY is bound as :FREQUENCY.
        /// </summary>
        public string SaveAgtL2ParameterizedTarget(AgentCompensationModel model)
        {
            string Message = "";
            TransactionHandler handler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder sb = new StringBuilder();
                if (model.MODE == "U")
                {
                    // FREQUENCY appears as the bind placeholder :FREQUENCY, so this statement must
                    // go through ExecuteDMLWithParameters rather than DB.ExecuteDML.
                    sb.Append("UPDATE AM_AGT_L2_PMT_TARGET_T SET BONUS_PERCENTAGE=").Append(model.BONUS_PERCENTAGE).Append(",FREQUENCY=:FREQUENCY,NO_OF_CONSULTANTS=");
                    sb.Append(model.NO_OF_CONSULTANTS).Append(",NO_OF_MANAGERS=").Append(model.NO_OF_MANAGERS).Append(",CONTRIBUTION=").Append(model.CONTRIBUTION).Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    sb.Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=").Append(model.DESIGNATION_ID);
                    // Passes the FREQUENCY parameter whose name matches the :FREQUENCY
                    // placeholder; binding is by name, so its position in the SQL does not matter.
                    ExecuteDMLWithParameters(sb.ToString(), command, new OracleParameter("FREQUENCY", model.FREQUENCY));
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // The duplicate check runs before the insert is built; a hit leaves sb empty
                    // and executes nothing.
                    DataTable dtTemp = CheckAgtL2ParameterizedTargetRecord(model, command);
                    if (dtTemp.Rows.Count > 0)
                    {
                        Message = " Designation Id Already Exists";
                    }
                    else
                    {
                        sb.Append("INSERT INTO AM_AGT_L2_PMT_TARGET_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_ID,BONUS_PERCENTAGE,FREQUENCY,NO_OF_CONSULTANTS,CONTRIBUTION,NO_OF_MANAGERS,CREATED_BY,CREATION_DATE)");
                        // In both the column list and this VALUES list, CONTRIBUTION comes before
                        // NO_OF_MANAGERS; reordering one list without the other would store each
                        // value in the other's column.
                        sb.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.DESIGNATION_ID).Append(",").Append(model.BONUS_PERCENTAGE).Append(",:FREQUENCY,")
                            .Append(model.NO_OF_CONSULTANTS).Append(",").Append(model.CONTRIBUTION).Append(",").Append(model.NO_OF_MANAGERS).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                        ExecuteDMLWithParameters(sb.ToString(), command, new OracleParameter("FREQUENCY", model.FREQUENCY));
                        Message = "Record Has Been Saved";
                    }
                }

            };
            handler.ExecuteTransaction(body);
            return Message;
        }
        /// <summary>
        /// Deletes a single parameterized target by the scope keys plus DESIGNATION_ID.
        /// </summary>
        public string DeleteAgtL2ParameterizedTarget(AgentCompensationModel model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> lstOracleParams = new List<OracleParameter>();
                lstOracleParams.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                lstOracleParams.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                lstOracleParams.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                lstOracleParams.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                lstOracleParams.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));
                DB.DeleteRecord("AM_AGT_L2_PMT_TARGET_T", lstOracleParams.ToArray(), command);
            };
            handler.ExecuteTransaction(body);
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Lists the scope's parameterized targets with a readable frequency and designation label,
        /// ordered by designation level.
        /// </summary>
        public DataTable GetAgtL2ParameterizedTarget(CommonParamsDataModel model)
        {
            OracleParameter[] para = {
                new OracleParameter("APPLICATION_ID",model.ApplicationId),
                new OracleParameter("ORG_ID",model.OrgId),
                new OracleParameter("CHANNEL_ID",model.ChannelId),
                new OracleParameter("MODEL_ID",model.ModelId),
                new OracleParameter("POLICY_ID",model.PolicyId)
            };
            // The CASE maps M, Q, A and H to descriptions and has no ELSE, so any other FREQUENCY
            // code gives a NULL FREQEUNCY_DESC; the raw code is also selected.
            StringBuilder strSQL = new StringBuilder("SELECT AGCT.ORG_ID,ADT.DESIGNATION_LEVEL,ADT.DESIGNATION_NAME,CASE WHEN AGCT.FREQUENCY='M' THEN 'Monthly' WHEN AGCT.FREQUENCY='Q' THEN 'Quarterly' WHEN AGCT.FREQUENCY='A' THEN 'Annually' WHEN AGCT.FREQUENCY='H' THEN 'Half-Yearly' END FREQEUNCY_DESC,AGCT.FREQUENCY");
            // Builds a label such as Manager(Level: 2) from the setup description and the level;
            // under Oracle's NULL handling in ||, a missing description or level leaves only the
            // literal parts.
            strSQL.Append(",AGCT.NO_OF_CONSULTANTS,AGCT.NO_OF_MANAGERS,AGCT.BONUS_PERCENTAGE,AGCT.DESIGNATION_ID,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION,CONTRIBUTION,AGCT.DESIGNATION_ID");
            // Left joins keep every target row even when no designation or DESIGNATION setup row
            // matches; the setup header is further limited by :APPLICATION_ID.
            strSQL.Append(" FROM AM_AGT_L2_PMT_TARGET_T AGCT LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_ID=ADT.DESIGNATION_ID LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID=:APPLICATION_ID");
            strSQL.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            strSQL.Append(" WHERE AGCT.ORG_ID=:ORG_ID AND AGCT.CHANNEL_ID=:CHANNEL_ID AND AGCT.MODEL_ID=:MODEL_ID AND AGCT.POLICY_ID=:POLICY_ID");
            // TO_NUMBER sorts levels numerically, so level 10 follows 2 instead of preceding it as
            // text would; a level that is not numeric text would make the query fail.
            strSQL.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(strSQL.ToString(), para);
        }
        public DataTable GetAgtL2ParameterizedTargetCriteria(CommonParamsDataModel model)
        {
            OracleParameter[] para = {
                new OracleParameter("ORG_ID",model.OrgId),
                new OracleParameter("CHANNEL_ID",model.ChannelId),
                new OracleParameter("MODEL_ID",model.ModelId),
                new OracleParameter("POLICY_ID",model.PolicyId)
            };
            StringBuilder strSQL = new StringBuilder("SELECT ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,FIRST_QTR_TARGET_PCT,SECOND_QTR_TARGET_PCT");
            strSQL.Append(" FROM AGT_L2_PMT_TRGT_CRITEREA_T ");
            strSQL.Append(" WHERE ORG_ID=:ORG_ID AND CHANNEL_ID=:CHANNEL_ID AND MODEL_ID=:MODEL_ID AND POLICY_ID=:POLICY_ID");
            return DB.ExecuteQuery(strSQL.ToString(), para);
        }
        /// <summary>
        /// Returns each GL validation row with its designation label and the twelve target amounts
        /// from AM_GL_AGENT_TRGT_AMT_T for the same scope and designation.
        /// </summary>
        public DataTable GetGLAgentValidation(CommonParamsDataModel model)
        {
            OracleParameter[] para = {
                new OracleParameter("APPLICATION_ID",model.ApplicationId),
                new OracleParameter("ORG_ID",model.OrgId),
                new OracleParameter("CHANNEL_ID",model.ChannelId),
                new OracleParameter("MODEL_ID",model.ModelId),
                new OracleParameter("POLICY_ID",model.PolicyId)
            };
            StringBuilder strSQL = new StringBuilder("SELECT AGCT.DESIGNATION_ID,ADT.DESIGNATION_LEVEL,ADT.DESIGNATION_NAME,AGCT.TARGET_TYPE,AGCT.FREQEUNCY,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION,");
            strSQL.Append(" TARGET_AMOUNT_1,TARGET_AMOUNT_2,TARGET_AMOUNT_3,TARGET_AMOUNT_4,TARGET_AMOUNT_5,TARGET_AMOUNT_6,TARGET_AMOUNT_7,TARGET_AMOUNT_8,TARGET_AMOUNT_9,TARGET_AMOUNT_10,TARGET_AMOUNT_11,TARGET_AMOUNT_12");
            strSQL.Append(" FROM AM_GL_AGENT_VALID_T AGCT LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_ID=ADT.DESIGNATION_ID");
            // Joined on all four scope keys plus DESIGNATION_ID; a validation row with no amount
            // row still appears with NULL amounts.
            strSQL.Append(" LEFT JOIN AM_GL_AGENT_TRGT_AMT_T AACPT ON AGCT.ORG_ID =AACPT.ORG_ID AND AGCT.CHANNEL_ID=AACPT.CHANNEL_ID AND AGCT.MODEL_ID =AACPT.MODEL_ID AND AGCT.POLICY_ID=AACPT.POLICY_ID AND AGCT.DESIGNATION_ID=AACPT.DESIGNATION_ID");
            strSQL.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID=:APPLICATION_ID");
            strSQL.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            strSQL.Append(" WHERE AGCT.ORG_ID=:ORG_ID AND AGCT.CHANNEL_ID=:CHANNEL_ID AND AGCT.MODEL_ID=:MODEL_ID AND AGCT.POLICY_ID=:POLICY_ID");
            strSQL.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(strSQL.ToString(), para);
        }
        /// <summary>
        /// Saves the target type and frequency for one designation, then, when the type is the
        /// average target type, also calls InsertInAgentAverageTargetAmount on the same command.
        /// </summary>
        public string SaveGLAgentValidationTarget(AgentCompensationModel model)
        {
            string Message = "";
            TransactionHandler handler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder sb = new StringBuilder();
                if (model.MODE == "U")
                {
                    // The column is spelled FREQEUNCY in the table but bound through the
                    // :FREQUENCY placeholder, so both spellings must stay as they are.
                    sb.Append("UPDATE AM_GL_AGENT_VALID_T SET TARGET_TYPE=:TARGET_TYPE,FREQEUNCY=:FREQUENCY,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    sb.Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=").Append(model.DESIGNATION_ID);
                    ExecuteDMLWithParameters(sb.ToString(), command, new OracleParameter("TARGET_TYPE", model.TARGET_TYPE), new OracleParameter("FREQUENCY", model.FREQUENCY));
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // Same duplicate rule as the other designation-keyed saves, using
                    // CheckGLAgentValidationTarget on the shared command.
                    DataTable dtTemp = CheckGLAgentValidationTarget(model, command);
                    if (dtTemp.Rows.Count > 0)
                    {
                        Message = "Designation Already Exists";
                    }
                    else
                    {
                        sb.Append("INSERT INTO AM_GL_AGENT_VALID_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_ID,TARGET_TYPE,FREQEUNCY,CREATED_BY,CREATION_DATE)");
                        sb.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.DESIGNATION_ID).Append(",:TARGET_TYPE,:FREQUENCY");
                        sb.Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                        ExecuteDMLWithParameters(sb.ToString(), command, new OracleParameter("TARGET_TYPE", model.TARGET_TYPE), new OracleParameter("FREQUENCY", model.FREQUENCY));
                        Message = "Record Has Been Saved";
                    }
                }
                // Checked after the update, insert or duplicate branch, so the average target
                // amount call runs in all three outcomes, including when the duplicate message was
                // set.
                if (model.TARGET_TYPE == ProjectGlobalValues.TARGET_TYPE_AVERAGE)
                {
                    InsertInAgentAverageTargetAmount(model, command);
                }
            };
            handler.ExecuteTransaction(body);
            return Message;
        }
        /// <summary>
        /// Runs one DML statement with named bind variables on the shared transaction command.
        /// </summary>
        private static void ExecuteDMLWithParameters(string sql, OracleCommand command, params OracleParameter[] parameters)
        {
            // The command is reused across statements in a transaction body, so parameters left
            // over from an earlier call are removed before binding.
            command.Parameters.Clear();
            // With BindByName set, OracleCommand matches parameters to :NAME placeholders by name
            // instead of by position, which the :TARGET_TYPE/:FREQUENCY statements rely on.
            command.BindByName = true;
            foreach (OracleParameter parameter in parameters)
            {
                command.Parameters.Add(parameter);
            }
            DB.ExecuteDML(sql, command);
            // Clearing again afterwards keeps these parameters from being attached to the next
            // statement run on the same command.
            command.Parameters.Clear();
        }
    }
}
