/*
 * Reads and writes level-one agent compensation targets in Oracle: contribution and persistency
 * targets keyed by a record id, and promotion rules keyed by from-designation, to-designation and
 * duration. Each save, update or delete builds its SQL inside a delegate passed to
 * TransactionHandler.ExecuteTransaction, which gives that delegate an OracleCommand. Status text
 * is captured in a local and returned after ExecuteTransaction comes back. The Check and
 * RecordFound lookups take that same command, so they run on it before the write they guard.
 * Statements with named placeholders go through the private ExecuteDML; the rest use DB.ExecuteDML
 * or DB.ExecuteQuery, and reads without a command argument use the parameter-only DB.ExecuteQuery
 * overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.AgencyManagement;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    public partial class CompensationSetupService
    {
        /// <summary>
        /// Runs one non-query statement on a command that other steps of the same transaction body
        /// also use. BindByName is forced to true so placeholders such as :DESIGNATION_FROM are
        /// matched by name rather than by their position in the array. The caller's binding mode is
        /// saved first so it can be put back.
        /// </summary>
        private static void ExecuteDML(string sql, OracleParameter[] parameters, OracleCommand command)
        {
            bool bindByName = command.BindByName;
            try
            {
                // Drops any parameters an earlier step left on the shared command, so only this
                // statement's values are bound.
                command.Parameters.Clear();
                command.BindByName = true;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;
                command.Parameters.AddRange(parameters);
                command.ExecuteNonQuery();
            }
            finally
            {
                // Runs even when ExecuteNonQuery throws, so the next DB.ExecuteQuery or
                // DB.ExecuteDML call on this command starts with no leftover parameters and the
                // original binding mode.
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }

        /// <summary>
        /// Inserts a persistency target when RECORD_ID is zero or below, and otherwise updates the
        /// row with that RECORD_ID; the returned text says which of the two happened. Unlike
        /// UpdateAgtL1PersistancyTargets, the update branch here leaves DESIGNATION_LEVEL
        /// unchanged.
        /// </summary>
        public string SaveAgtL1PersistancyTargets(AgentCompensationModel model)
        {
            string Message = "";
            int MaxSrNo = 0;
            TransactionHandler tx = new TransactionHandler();
            // The body runs only through tx.ExecuteTransaction below; Message and MaxSrNo are
            // assigned inside it and read after that call returns.
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();

                if (model.RECORD_ID > 0)
                {
                    builder.Append("UPDATE AM_L1_AGT_PERS_TARGETS_T SET YEAR_NUMBER=");
                    builder.Append(model.YEAR_NUMBER).Append(",PERSISTANCY_PERCENTAGE=");
                    builder.Append(model.PERSISTANCY_PERCENTAGE).Append(",LAST_UPDATED_BY='");
                    builder.Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    builder.Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                    // The scope clause from GetWhereAgentL1TargetsModel is followed directly by
                    // "AND RECORD_ID=" with no space between them, so the generated text relies on
                    // that clause ending in whitespace.
                    builder.Append(model.GetWhereAgentL1TargetsModel()).Append("AND RECORD_ID=").Append(model.RECORD_ID);
                    DB.ExecuteDML(builder.ToString(), command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // The new RECORD_ID is one more than the highest already used for this ORG_ID,
                    // counted across all channels, models and policies. For example, a current
                    // maximum of 7 gives the new row 8. The query runs on the same command as the
                    // insert that follows it.
                    string maxSrNoQry = "SELECT " + DBSyntax.NVL + "(max(RECORD_ID),0)+1 FROM AM_L1_AGT_PERS_TARGETS_T WHERE ORG_ID =" + model.ORG_ID.ToString();
                    // MAX without GROUP BY always returns exactly one row, so Rows[0] exists. The
                    // value is read as text and converted to an int.
                    MaxSrNo = Convert.ToInt32(DB.ExecuteQuery(maxSrNoQry, command).Rows[0][0].ToString());
                    builder.Append("INSERT INTO AM_L1_AGT_PERS_TARGETS_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,RECORD_ID,DESIGNATION_LEVEL,YEAR_NUMBER,PERSISTANCY_PERCENTAGE,CREATED_BY,CREATION_DATE)");
                    builder.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(MaxSrNo).Append(",").Append(model.DESIGNATION_LEVEL).Append(",");
                    builder.Append(model.YEAR_NUMBER).Append(",").Append(model.PERSISTANCY_PERCENTAGE).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                    DB.ExecuteDML(builder.ToString(), command);
                    Message = "Record Has Been Saved";
                }
            };
            tx.ExecuteTransaction(body);
            return Message;
        }
        /// <summary>
        /// Returns the rows at the model's scope that already hold this DESIGNATION_LEVEL; an empty
        /// table means the level has no persistency target yet. DESIGNATION_LEVEL is written into
        /// the SQL text rather than bound.
        /// </summary>
        public DataTable CheckAgtL1PersistancyRecord(AgentCompensationModel model, OracleCommand command)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder("SELECT DESIGNATION_LEVEL FROM AM_L1_AGT_PERS_TARGETS_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_LEVEL = ").Append(model.DESIGNATION_LEVEL);

            return DB.ExecuteQuery(builder.ToString(), command);
        }

        /// <summary>
        /// Loads contribution targets matching all five keys: org, channel, model, policy and
        /// RECORD_ID. An empty table means nothing matched. No command is passed, so this query
        /// runs outside any transaction body.
        /// </summary>
        public DataTable GetAgtL1ContributionTargetsByRecord(AgentCompensationModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] 
                                            {
                                                new OracleParameter("ORG_ID", model.ORG_ID),
                                                new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                                                new OracleParameter("MODEL_ID", model.MODEL_ID),
                                                new OracleParameter("POLICY_ID", model.POLICY_ID),
                                                new OracleParameter("RECORD_ID", model.RECORD_ID),
                                            };

            System.Text.StringBuilder builder = new System.Text.StringBuilder("SELECT DESIGNATION_LEVEL,FREQEUNCY_MODE,NO_OF_CASES,CONTRIBUTION FROM AM_L1_AGT_CONT_TARGETS_T WHERE");
            builder.Append("  ORG_ID=:ORG_ID  AND CHANNEL_ID=:CHANNEL_ID  AND MODEL_ID=:MODEL_ID AND POLICY_ID=:POLICY_ID  AND RECORD_ID=:RECORD_ID");

            return DB.ExecuteQuery(builder.ToString(), parameters);
        }

        /// <summary>
        /// Same five-key lookup as GetAgtL1ContributionTargetsByRecord, but against the persistency
        /// table, and RECORD_ID is returned along with the level, year and percentage.
        /// </summary>
        public DataTable GetAgtL1PersistancyTargetsByRecord(AgentCompensationModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                new OracleParameter("MODEL_ID", model.MODEL_ID),
                new OracleParameter("POLICY_ID", model.POLICY_ID),
                new OracleParameter("RECORD_ID", model.RECORD_ID),
                    };

            System.Text.StringBuilder builder = new System.Text.StringBuilder("SELECT RECORD_ID,DESIGNATION_LEVEL,YEAR_NUMBER,PERSISTANCY_PERCENTAGE FROM AM_L1_AGT_PERS_TARGETS_T WHERE");
            builder.Append(" ORG_ID=:ORG_ID AND CHANNEL_ID=:CHANNEL_ID AND MODEL_ID=:MODEL_ID AND POLICY_ID=:POLICY_ID AND RECORD_ID=:RECORD_ID");

            return DB.ExecuteQuery(builder.ToString(), parameters);
        }

        /// <summary>
        /// Overwrites a contribution target selected by the model's scope clause plus RECORD_ID.
        /// Numeric fields are written into the text, while FREQEUNCY_MODE and the user name are
        /// bound, which is why this goes through ExecuteDML. The fixed message is returned whenever
        /// ExecuteTransaction returns, whether or not a row matched.
        /// </summary>
        public string UpdateAgtL1ContributionTargets(AgentCompensationModel model)
        {
            TransactionHandler tx = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder("UPDATE AM_L1_AGT_CONT_TARGETS_T SET DESIGNATION_LEVEL=").Append(model.DESIGNATION_LEVEL).Append(",FREQEUNCY_MODE=:FREQEUNCY_MODE");
                builder.Append(",NO_OF_CASES=");
                builder.Append(model.NO_OF_CASES).Append(",CONTRIBUTION=").Append(model.CONTRIBUTION).Append(",LAST_UPDATED_BY=:LAST_UPDATED_BY");
                builder.Append(",LAST_UPDATE_DATE=");
                builder.Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                builder.Append(model.GetWhereAgentL1TargetsModel()).Append("AND RECORD_ID=").Append(model.RECORD_ID);
                OracleParameter[] parameters = new OracleParameter[]
                {
                    new OracleParameter("FREQEUNCY_MODE", model.FREQEUNCY_MODE),
                    new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                };
                ExecuteDML(builder.ToString(), parameters, command);
            };
            tx.ExecuteTransaction(body);
            return "Record Has Been Updated";
        }
        /// <summary>
        /// Persistency update that also rewrites DESIGNATION_LEVEL. Every value, including the user
        /// name, is placed in the SQL text, so it runs through DB.ExecuteDML with no parameters. It
        /// returns the fixed message regardless of how many rows changed.
        /// </summary>
        public string UpdateAgtL1PersistancyTargets(AgentCompensationModel model)
        {
            TransactionHandler tx = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder("UPDATE AM_L1_AGT_PERS_TARGETS_T SET DESIGNATION_LEVEL=").Append(model.DESIGNATION_LEVEL).Append(",YEAR_NUMBER=");

                builder.Append(model.YEAR_NUMBER).Append(",PERSISTANCY_PERCENTAGE=");
                builder.Append(model.PERSISTANCY_PERCENTAGE).Append(",LAST_UPDATED_BY='");
                builder.Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                builder.Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                builder.Append(model.GetWhereAgentL1TargetsModel()).Append("AND RECORD_ID=").Append(model.RECORD_ID);
                DB.ExecuteDML(builder.ToString(), command);
            };
            tx.ExecuteTransaction(body);
            return "Record Has Been Updated";
        }
        /// <summary>
        /// Deletes a contribution target and, in the same transaction body, rows in
        /// AM_AGENT_CONTR_PROMOTION_T, handing DB.DeleteRecord the same five key parameters for
        /// both tables.
        /// </summary>
        public string DeleteAgtL1ContributionTargetsRecord(AgentCompensationModel model)
        {
            TransactionHandler tx = new TransactionHandler();

            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> parameters = new List<OracleParameter>();

                parameters.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameters.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameters.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameters.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameters.Add(new OracleParameter("RECORD_ID", model.RECORD_ID));

                // Both deletes run on the one command in the order shown: the targets table first,
                // then the promotion table.
                DB.DeleteRecord("AM_L1_AGT_CONT_TARGETS_T",parameters.ToArray(), command);
                DB.DeleteRecord("AM_AGENT_CONTR_PROMOTION_T",parameters.ToArray(), command);

            };
            tx.ExecuteTransaction(body);

            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Removes only the persistency target picked out by the five keys; no other table is
        /// touched.
        /// </summary>
        public string DeleteAgtL1PersistencyTargetsRecord(AgentCompensationModel model)
        {
            TransactionHandler tx = new TransactionHandler();

            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> parameters = new List<OracleParameter>();

                parameters.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameters.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameters.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameters.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameters.Add(new OracleParameter("RECORD_ID", model.RECORD_ID));

                DB.DeleteRecord("AM_L1_AGT_PERS_TARGETS_T",parameters.ToArray(), command);

            };
            tx.ExecuteTransaction(body);

            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Adds a promotion master row for DESIGNATION_FROM unless one already exists at the
        /// model's scope. A duplicate returns "Designation Already Exists" and writes nothing. The
        /// check and the insert share the command inside one transaction body.
        /// </summary>
        public string SaveAgtL1PromotionTargets(AgentCompensationModel model)
        {
            string Message = "";
            TransactionHandler tx = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                DataTable dtPromotion = CheckAgtL1PromotionRecord(model, command);
                if (dtPromotion.Rows.Count > 0)
                {
                    Message = "Designation Already Exists";
                }

                else
                {
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();

                    builder.Append("INSERT INTO AM_L1_AGT_PROMOTION_MST_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_FROM,CREATED_BY,CREATION_DATE)");
                    // Org, channel, model and policy go into the text, while DESIGNATION_FROM and
                    // the creating user are bound by name through ExecuteDML.
                    builder.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",:DESIGNATION_FROM,");
                    builder.Append(":CREATED_BY,").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                    OracleParameter[] parameters = new OracleParameter[]
                    {
                        new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM),
                        new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                    };
                    ExecuteDML(builder.ToString(), parameters, command);
                    Message = "Record Has Been Saved";
                }
            };
            tx.ExecuteTransaction(body);
            return Message;
        }

        /// <summary>
        /// A non-empty result means DESIGNATION_FROM already has a master row at the model's scope;
        /// SaveAgtL1PromotionTargets uses this to refuse a second insert.
        /// </summary>
        public DataTable CheckAgtL1PromotionRecord(AgentCompensationModel model, OracleCommand command)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder("SELECT DESIGNATION_FROM FROM AM_L1_AGT_PROMOTION_MST_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_FROM = :DESIGNATION_FROM");
            OracleParameter[] parameters = new OracleParameter[] { new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM) };

            return DB.ExecuteQuery(builder.ToString(), parameters, command);
        }

        /// <summary>
        /// Creates or updates a contribution promotion rule. An existing row is found by
        /// DESIGNATION_FROM together with DESIGNATION_PREVIOUS, and only NO_OF_CASES and
        /// CONTRIBUTION are rewritten, so that row keeps its DESIGNATION_TO and DURATIONS. When no
        /// row is found, a new one is inserted unless the exact from/to/duration triple is already
        /// stored. For example, with from 5 and to 7, a stored duration of 12 returns "Duration
        /// Already Exists".
        /// </summary>
        public string SaveAgtL1ContributionPromotionTargets(AgentCompensationModel model)
        {
            string Message = "";
            TransactionHandler tx = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();

                DataTable dtContPromo = AgtL1ContributionPromotionRecordFound(model, command);
                if (dtContPromo.Rows.Count > 0)
                {
                    builder.Append("UPDATE AM_L1_AGT_CONTR_PROMOTION_T SET NO_OF_CASES=");
                    builder.Append(model.NO_OF_CASES).Append(",CONTRIBUTION=").Append(model.CONTRIBUTION).Append(",LAST_UPDATED_BY=:LAST_UPDATED_BY");
                    builder.Append(",LAST_UPDATE_DATE=");
                    builder.Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                    // DESIGNATION_PREVIOUS is bound under the name DESIGNATION_TO, the same way
                    // AgtL1ContributionPromotionRecordFound binds it, so the update addresses the
                    // row that lookup found.
                    builder.Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_FROM=:DESIGNATION_FROM AND DESIGNATION_TO=:DESIGNATION_TO");
                    OracleParameter[] parameters = new OracleParameter[]
                    {
                        new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                        new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM),
                        new OracleParameter("DESIGNATION_TO", model.DESIGNATION_PREVIOUS),
                    };
                    ExecuteDML(builder.ToString(), parameters, command);
                    Message = "Record Has Been Updated";
                }

                else
                {
                    // Reached only when no row links DESIGNATION_FROM to DESIGNATION_PREVIOUS. It
                    // checks the full from/to/duration key before inserting.
                    DataTable dt = CheckAgtL1ContributionPromotionRecord(model, command);
                    if (dt.Rows.Count > 0)
                    {
                        Message = "Duration Already Exists";
                    }

                    else
                    {
                        builder.Append("INSERT INTO AM_L1_AGT_CONTR_PROMOTION_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_FROM,DESIGNATION_TO,DURATIONS,NO_OF_CASES,CONTRIBUTION,CREATED_BY,CREATION_DATE)");
                        // Scope ids, case count and contribution go into the text; the
                        // designations, DURATIONS and the creator are bound by name.
                        builder.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",:DESIGNATION_FROM,:DESIGNATION_TO,:DURATIONS,");
                        builder.Append(model.NO_OF_CASES).Append(",").Append(model.CONTRIBUTION).Append(",:CREATED_BY,").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                        OracleParameter[] parameters = new OracleParameter[]
                        {
                            new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM),
                            new OracleParameter("DESIGNATION_TO", model.DESIGNATION_TO),
                            new OracleParameter("DURATIONS", model.DURATIONS),
                            new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                        };
                        ExecuteDML(builder.ToString(), parameters, command);
                        Message = "Record Has Been Saved";
                    }


                }


            };
            tx.ExecuteTransaction(body);
            return Message;
        }
        /// <summary>
        /// Looks for a rule with the same DESIGNATION_FROM, DESIGNATION_TO and DURATIONS at the
        /// model's scope; a non-empty table blocks the insert in
        /// SaveAgtL1ContributionPromotionTargets.
        /// </summary>
        public DataTable CheckAgtL1ContributionPromotionRecord(AgentCompensationModel model, OracleCommand command)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder("SELECT DESIGNATION_TO,DURATIONS FROM AM_L1_AGT_CONTR_PROMOTION_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_FROM = ");
            builder.Append(":DESIGNATION_FROM AND DESIGNATION_TO = :DESIGNATION_TO AND DURATIONS = :DURATIONS");
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM),
                new OracleParameter("DESIGNATION_TO", model.DESIGNATION_TO),
                new OracleParameter("DURATIONS", model.DURATIONS),
            };

            return DB.ExecuteQuery(builder.ToString(), parameters, command);
        }

        /// <summary>
        /// Lists every contribution promotion rule that starts from one DESIGNATION_FROM, with
        /// readable labels for both ends. The LEFT JOINs keep a rule even when its designation or
        /// description is missing. Oracle concatenates a null DESCRIPTION as empty, so a
        /// description X at level 3 reads "X(Level: 3)", and a missing description reads "(Level:
        /// 3)".
        /// </summary>
        public DataTable GetAgtL1ContributionPromotionTargets(AgentCompensationModel model)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder("SELECT AGCT.DESIGNATION_FROM,ADT.DESIGNATION_LEVEL,ADT.DESIGNATION_NAME,AGCT.DURATIONS,AGCT.NO_OF_CASES,AGCT.CONTRIBUTION,AGCT.DESIGNATION_TO,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') FROM_DESIGNATION,(b1.DESCRIPTION || '(Level: ' || ADT1.DESIGNATION_LEVEL || ')') TO_DESIGNATION FROM");
            builder.Append(" AM_L1_AGT_CONTR_PROMOTION_T AGCT");
            builder.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_FROM=ADT.DESIGNATION_ID");
            // The header row is chosen by SETUP_NAME 'DESIGNATION' and the model's ApplicationId.
            // The detail row is then matched where ABBREVIATION equals the designation's
            // DESIGNATION_NAME.
            builder.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = ").Append(model.ApplicationId);
            builder.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            // The ADT1/a1/b1 joins repeat the same lookup chain for DESIGNATION_TO to build
            // TO_DESIGNATION.
            builder.Append(" LEFT JOIN AM_DESIGNATION_T ADT1 ON AGCT.ORG_ID=ADT1.ORG_ID AND AGCT.DESIGNATION_TO =ADT1.DESIGNATION_ID");
            builder.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a1 ON AGCT.ORG_ID = a1.ORG_ID AND a1.SETUP_NAME = 'DESIGNATION' AND a1.APPLICATION_ID = ").Append(model.ApplicationId);
            builder.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b1 ON a1.ORG_ID = b1.ORG_ID AND a1.APPLICATION_ID = b1.APPLICATION_ID  AND a1.SETUP_ID = b1.SETUP_ID  AND ADT1.DESIGNATION_NAME = b1.ABBREVIATION");
            builder.Append(" WHERE AGCT.ORG_ID = ").Append(model.ORG_ID).Append(" AND AGCT.CHANNEL_ID = ").Append(model.CHANNEL_ID).Append(" AND AGCT.MODEL_ID = ").Append(model.MODEL_ID).Append(" AND AGCT.POLICY_ID = ").Append(model.POLICY_ID);
            builder.Append(" AND AGCT.DESIGNATION_FROM = :DESIGNATION_FROM");
            // TO_NUMBER makes the level sort numerically, so level 10 comes after 9 rather than
            // after 1.
            builder.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            OracleParameter[] parameters = new OracleParameter[] { new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM) };
            return DB.ExecuteQuery(builder.ToString(), parameters);
        }
        /// <summary>
        /// Finds the rule that currently links DESIGNATION_FROM to DESIGNATION_PREVIOUS, which is
        /// bound as :DESIGNATION_TO. It takes the caller's command so it runs on the same command
        /// as the update or insert that follows it in SaveAgtL1ContributionPromotionTargets.
        /// </summary>
        public DataTable AgtL1ContributionPromotionRecordFound(AgentCompensationModel model, OracleCommand command)
        {
            OracleParameter[] parameters = new OracleParameter[] 
                                            {
                                                new OracleParameter("ORG_ID", model.ORG_ID),
                                                new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                                                new OracleParameter("MODEL_ID", model.MODEL_ID),
                                                new OracleParameter("POLICY_ID", model.POLICY_ID),
                                                new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM),
                                                new OracleParameter("DESIGNATION_TO", model.DESIGNATION_PREVIOUS),
                                            };

            System.Text.StringBuilder builder = new System.Text.StringBuilder("SELECT AGCT.DESIGNATION_FROM,AGCT.DURATIONS,AGCT.NO_OF_CASES,AGCT.CONTRIBUTION,AGCT.DESIGNATION_TO FROM");
            builder.Append(" AM_L1_AGT_CONTR_PROMOTION_T AGCT");
            builder.Append(" WHERE AGCT.ORG_ID=:ORG_ID AND AGCT.CHANNEL_ID=:CHANNEL_ID AND AGCT.MODEL_ID=:MODEL_ID AND AGCT.POLICY_ID=:POLICY_ID AND AGCT.DESIGNATION_FROM=:DESIGNATION_FROM AND AGCT.DESIGNATION_TO=:DESIGNATION_TO");

            return DB.ExecuteQuery(builder.ToString(), parameters, command);
        }

        /// <summary>
        /// Deletes the promotion rule matched by seven values: the four scope keys plus
        /// from-designation, to-designation and DURATIONS.
        /// </summary>
        public string DeleteAgtL1ContributionPromotionTargetsRecord(AgentCompensationModel model)
        {
            TransactionHandler tx = new TransactionHandler();

            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> parameters = new List<OracleParameter>();

                parameters.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameters.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameters.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameters.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameters.Add(new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM));
                parameters.Add(new OracleParameter("DESIGNATION_TO", model.DESIGNATION_TO));
                parameters.Add(new OracleParameter("DURATIONS", model.DURATIONS));

                DB.DeleteRecord("AM_L1_AGT_CONTR_PROMOTION_T",parameters.ToArray(), command);

            };
            tx.ExecuteTransaction(body);

            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Persistency counterpart of GetAgtL1ContributionPromotionTargets. It uses the same joins,
        /// labels, DESIGNATION_FROM filter and numeric level ordering over
        /// AM_L1_AGT_PERS_PROMOTION_T, returning RECORD_ID, YEAR_NUMBER and PERSISTENCY in place of
        /// the case and contribution figures.
        /// </summary>
        public DataTable GetAgtL1PersistancyPromotionTargets(AgentCompensationModel model)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder("SELECT AGCT.RECORD_ID,ADT.DESIGNATION_LEVEL,AGCT.DESIGNATION_FROM,ADT.DESIGNATION_NAME,AGCT.DURATIONS,AGCT.YEAR_NUMBER,AGCT.PERSISTENCY ,AGCT.DESIGNATION_TO,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') FROM_DESIGNATION,(b1.DESCRIPTION || '(Level: ' || ADT1.DESIGNATION_LEVEL || ')') TO_DESIGNATION FROM");
            builder.Append("  AM_L1_AGT_PERS_PROMOTION_T AGCT");
            builder.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_FROM=ADT.DESIGNATION_ID");
            builder.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = ").Append(model.ApplicationId);
            builder.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            builder.Append(" LEFT JOIN AM_DESIGNATION_T ADT1 ON AGCT.ORG_ID=ADT1.ORG_ID AND AGCT.DESIGNATION_TO =ADT1.DESIGNATION_ID");
            builder.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a1 ON AGCT.ORG_ID = a1.ORG_ID AND a1.SETUP_NAME = 'DESIGNATION' AND a1.APPLICATION_ID = ").Append(model.ApplicationId);
            builder.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b1 ON a1.ORG_ID = b1.ORG_ID AND a1.APPLICATION_ID = b1.APPLICATION_ID  AND a1.SETUP_ID = b1.SETUP_ID  AND ADT1.DESIGNATION_NAME = b1.ABBREVIATION");
            builder.Append(" WHERE AGCT.ORG_ID = ").Append(model.ORG_ID).Append(" AND AGCT.CHANNEL_ID = ").Append(model.CHANNEL_ID).Append(" AND AGCT.MODEL_ID = ").Append(model.MODEL_ID).Append(" AND AGCT.POLICY_ID = ").Append(model.POLICY_ID);
            builder.Append(" AND AGCT.DESIGNATION_FROM = :DESIGNATION_FROM");
            builder.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            OracleParameter[] parameters = new OracleParameter[] { new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM) };
            return DB.ExecuteQuery(builder.ToString(), parameters);
        }

    }
}
