/*
 * Stores and removes per-designation agent target amounts, and reads persistency and partner
 * lookups for an org, channel, model and policy. Both target writers first query
 * AM_GL_AGENT_TRGT_AMT_T for an existing row. They then build either an UPDATE or an INSERT that
 * fills TARGET_AMOUNT_1 up to the count returned by GetNoOfRecordsOnFrequencyMode. The update also
 * sets every later column up to TARGET_AMOUNT_12 to NULL. The average writer joins the caller's
 * transaction through the OracleCommand it receives, while the individual writer and the delete
 * open their own through TransactionHandler.
 */
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    public partial class CompensationSetupService
    {
        /// <summary>
        /// Writes the same TARGET_AMOUNT into every active period column. It runs on the caller's
        /// command, so committing or rolling back is left to whoever owns that transaction.
        /// </summary>
        public void InsertInAgentAverageTargetAmount(AgentCompensationModel model, OracleCommand command)
        {
            int noOfRecords = GetNoOfRecordsOnFrequencyMode(model.FREQUENCY);
            // B works out to noOfRecords itself, since 12 - (12 - n) = n. The NULL loop below
            // therefore starts right after the last filled column.
            int A = 12 - noOfRecords;
            int B = 12 - A;
            StringBuilder strQry = new StringBuilder("");
            StringBuilder strQryInsert = new StringBuilder("");
            StringBuilder strValues = new StringBuilder("");
            // The existence check runs on the same command as the write, so both happen inside one
            // transaction. A returned row means UPDATE, and no row means INSERT.
            if (CheckGLAgentTargetAmount(model, command).Rows.Count > 0)
            {
                strQry.Append("UPDATE AM_GL_AGENT_TRGT_AMT_T SET LAST_UPDATED_BY='").Append(EscapeSqlText(UserGlobals.GetUserName())).Append("',LAST_UPDATE_DATE=");
                strQry.Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                // Each fragment starts with a comma, which follows the LAST_UPDATE_DATE
                // assignment. Example: with noOfRecords 4 and TARGET_AMOUNT 500, this emits
                // TARGET_AMOUNT_1=500 through TARGET_AMOUNT_4=500.
                for (int c = 1; c <= noOfRecords; c++)
                {
                    strQry.Append(",TARGET_AMOUNT_").Append(c).Append("=").Append(model.TARGET_AMOUNT);
                }
                // Sets the columns past the active count to NULL, so a row saved earlier with more
                // periods does not keep amounts in them. With noOfRecords 4 this covers
                // TARGET_AMOUNT_5 to TARGET_AMOUNT_12; with 12 it adds nothing.
                for (int c = B; c < 12; c++)
                {
                    strQry.Append(",TARGET_AMOUNT_").Append(c + 1).Append("=").Append("NULL");
                }
                // The key filter comes from the model, and DESIGNATION_ID is appended so only this
                // designation's row is touched.
                strQry.Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=").Append(model.DESIGNATION_ID);
            }
            else
            {
                // Only the key, audit and active target columns are listed. TARGET_AMOUNT columns
                // past noOfRecords are left out of the statement, so a new row gets their column
                // default.
                strQryInsert.Append("INSERT INTO AM_GL_AGENT_TRGT_AMT_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_ID,CREATED_BY,CREATION_DATE");
                strValues.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.DESIGNATION_ID);
                strValues.Append(",'").Append(EscapeSqlText(UserGlobals.GetUserName())).Append("',").Append(DBSyntax.GetSysdateSyntax());
                for (int c = 1; c <= noOfRecords; c++)
                {
                    strQryInsert.Append(",TARGET_AMOUNT_").Append(c);
                    strValues.Append(",").Append(model.TARGET_AMOUNT);
                }
                strQryInsert.Append(")");
                strValues.Append(")");
                // Appends the VALUES clause to the column list, and strQry now refers to that same
                // builder.
                strQry = strQryInsert.Append(strValues);
            }
            DB.ExecuteDML(strQry.ToString(), command);
        }

        /// <summary>
        /// Saves twelve separately entered period amounts in a transaction of its own. It returns a
        /// message that says whether an existing row was updated or a new one inserted.
        /// </summary>
        public string InsertInAgentIndividualTargetAmount(AgentCompensationModel model)
        {
            // Assigned inside the delegate, so it only carries a result after ExecuteTransaction
            // has run the body.
            string Message = "";
            FenleRex.DordaTia.Utils.TransactionHandler transactionHandler = new FenleRex.DordaTia.Utils.TransactionHandler();
            FenleRex.DordaTia.Utils.TransactionHandler.TransactionBody logMessageTransaction = delegate (OracleCommand command)
            {
                // Maps each column name to its model property, so the loops can fetch the value by
                // the column name they generate. Only the keys for columns 1 to noOfRecords are
                // ever read.
                Dictionary<string, int> tDict = new Dictionary<string, int>();
                tDict.Add("TARGET_AMOUNT_1", model.TARGET_AMOUNT_1);
                tDict.Add("TARGET_AMOUNT_2", model.TARGET_AMOUNT_2);
                tDict.Add("TARGET_AMOUNT_3", model.TARGET_AMOUNT_3);
                tDict.Add("TARGET_AMOUNT_4", model.TARGET_AMOUNT_4);
                tDict.Add("TARGET_AMOUNT_5", model.TARGET_AMOUNT_5);
                tDict.Add("TARGET_AMOUNT_6", model.TARGET_AMOUNT_6);
                tDict.Add("TARGET_AMOUNT_7", model.TARGET_AMOUNT_7);
                tDict.Add("TARGET_AMOUNT_8", model.TARGET_AMOUNT_8);
                tDict.Add("TARGET_AMOUNT_9", model.TARGET_AMOUNT_9);
                tDict.Add("TARGET_AMOUNT_10", model.TARGET_AMOUNT_10);
                tDict.Add("TARGET_AMOUNT_11", model.TARGET_AMOUNT_11);
                tDict.Add("TARGET_AMOUNT_12", model.TARGET_AMOUNT_12);


                StringBuilder strQry = new StringBuilder();
                StringBuilder strQryInsert = new StringBuilder();
                StringBuilder strValues = new StringBuilder();
                int noOfRecords = GetNoOfRecordsOnFrequencyMode(model.FREQUENCY);
                int A = 12 - noOfRecords;
                int B = 12 - A;
                if (CheckGLAgentTargetAmount(model, command).Rows.Count > 0)
                {
                    strQry.Append("UPDATE AM_GL_AGENT_TRGT_AMT_T SET LAST_UPDATED_BY='").Append(EscapeSqlText(UserGlobals.GetUserName())).Append("',LAST_UPDATE_DATE=");
                    strQry.Append(DBSyntax.GetSysdateSyntax()).Append(" ");

                    // The loop is zero-based, hence c + 1. With noOfRecords 3 it writes
                    // TARGET_AMOUNT_1 to _3 from their own model values, and the next loop sets _4
                    // to _12 to NULL.
                    for (int c = 0; c < noOfRecords; c++)
                    {
                        strQry.Append(",TARGET_AMOUNT_" + (c + 1)).Append("=").Append(tDict["TARGET_AMOUNT_" + (c + 1)]);
                    }

                    for (int c = B; c < 12; c++)
                    {
                        strQry.Append(",TARGET_AMOUNT_" + (c + 1)).Append("=").Append("NULL");
                    }
                    strQry.Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=").Append(model.DESIGNATION_ID);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    strQryInsert.Append("INSERT INTO AM_GL_AGENT_TRGT_AMT_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_ID,CREATED_BY,CREATION_DATE");
                    strValues.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.DESIGNATION_ID);
                    strValues.Append(",'").Append(EscapeSqlText(UserGlobals.GetUserName())).Append("',").Append(DBSyntax.GetSysdateSyntax());
                    // The column list and the VALUES list grow in step, so each column name lines
                    // up with its amount.
                    for (int c = 0; c < noOfRecords; c++)
                    {
                        strQryInsert.Append(",TARGET_AMOUNT_" + (c + 1));
                        strValues.Append(",").Append(tDict["TARGET_AMOUNT_" + (c + 1)]);
                    }
                    strQryInsert.Append(")");
                    strValues.Append(")");
                    strQry = strQryInsert.Append(strValues);
                    Message = "Record Has Been Saved";
                }
                DB.ExecuteDML(strQry.ToString(), command);
            };
            transactionHandler.ExecuteTransaction(logMessageTransaction);
            return Message;

        }

        /// <summary>
        /// Removes the designation's target-amount row and its validation row in one transaction,
        /// using the same five key parameters. The returned message is the same however many rows
        /// were deleted.
        /// </summary>
        public string DeleteGLAgentValidation(AgentCompensationModel model)
        {
            FenleRex.DordaTia.Utils.TransactionHandler transactionHandler = new FenleRex.DordaTia.Utils.TransactionHandler();
            FenleRex.DordaTia.Utils.TransactionHandler.TransactionBody logMessageTransaction = delegate (OracleCommand command)
            {
                List<OracleParameter> oracleParameters = new List<OracleParameter>();
                oracleParameters.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                oracleParameters.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                oracleParameters.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                oracleParameters.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                oracleParameters.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));
                DB.DeleteRecord("AM_GL_AGENT_TRGT_AMT_T", oracleParameters.ToArray(), command);
                DB.DeleteRecord("AM_GL_AGENT_VALID_T", oracleParameters.ToArray(), command);
            };
            transactionHandler.ExecuteTransaction(logMessageTransaction);
            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Returns DESIGNATION_ID rows for the model's keys plus the designation. A non-empty table
        /// means a validation row already exists.
        /// </summary>
        public DataTable CheckGLAgentValidationTarget(AgentCompensationModel model, OracleCommand command)
        {
            StringBuilder strQry = new StringBuilder("SELECT DESIGNATION_ID FROM AM_GL_AGENT_VALID_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_ID = ").Append(model.DESIGNATION_ID);
            return DB.ExecuteQuery(strQry.ToString(), command);
        }

        /// <summary>
        /// Existence test used by both target writers above to choose between UPDATE and INSERT.
        /// </summary>
        public DataTable CheckGLAgentTargetAmount(AgentCompensationModel model, OracleCommand command)
        {
            StringBuilder strQry = new StringBuilder("SELECT DESIGNATION_ID FROM AM_GL_AGENT_TRGT_AMT_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_ID = ").Append(model.DESIGNATION_ID);
            return DB.ExecuteQuery(strQry.ToString(), command);
        }

        public DataTable GetAgentPersistencyAmount(CommonParamsDataModel model)
        {
            // Parameters are listed in the order their placeholders appear in the SQL.
            // APPLICATION_ID comes first because a join uses it before the WHERE clause.
            OracleParameter[] oracleParameters = { new OracleParameter("APPLICATION_ID", model.ApplicationId), new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("CHANNEL_ID", model.ChannelId), new OracleParameter("MODEL_ID", model.ModelId), new OracleParameter("POLICY_ID", model.PolicyId), new OracleParameter("DESIGNATION_ID", model.DesignationId) };
            // DESIGNATION joins the setup description with the level, so description X and level 3
            // give "X(Level: 3)".
            StringBuilder strQry = new StringBuilder("SELECT AGCT.ORG_ID,AGCT.CHANNEL_ID,AGCT.MODEL_ID,AGCT.POLICY_ID,ADT.DESIGNATION_LEVEL,ADT.DESIGNATION_NAME,ACT.COMPENSATION_TYPE_NAME,AGCT.COMPENSATION_TYPE,AGCT.COMPENSATION_AMOUNT,ADT.DESIGNATION_LEVEL,AGCT.DESIGNATION_ID,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION");
            // LEFT JOINs keep every persistency row even when the designation, setup or
            // compensation type lookup finds nothing; those columns then come back null.
            strQry.Append(" FROM AM_GL_AGENT_PERS_AMT_T AGCT LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_ID=ADT.DESIGNATION_ID");
            strQry.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID=:APPLICATION_ID");
            strQry.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            strQry.Append(" LEFT JOIN AM_COMPENSATION_TYPE_T ACT ON AGCT.ORG_ID = ACT.ORG_ID AND AGCT.COMPENSATION_TYPE = ACT.COMPENSATION_TYPE_ID");
            strQry.Append(" WHERE AGCT.ORG_ID=:ORG_ID AND AGCT.CHANNEL_ID=:CHANNEL_ID AND AGCT.MODEL_ID=:MODEL_ID AND AGCT.POLICY_ID=:POLICY_ID AND AGCT.DESIGNATION_ID=:DESIGNATION_ID");
            // TO_NUMBER sorts levels as numbers, so 10 comes after 9 rather than after 1.
            strQry.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(strQry.ToString(), oracleParameters);
        }

        /// <summary>
        /// Lists partners mapped to the policy. The inner join drops mappings whose PARTNER_ID has
        /// no AM_PARTNER_T row.
        /// </summary>
        public DataTable GetPartnerMapping(CommonParamsDataModel model)
        {
            OracleParameter[] oracleParameters = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("CHANNEL_ID", model.ChannelId), new OracleParameter("MODEL_ID", model.ModelId), new OracleParameter("POLICY_ID", model.PolicyId) };
            StringBuilder strQry = new StringBuilder("SELECT APCT.PARTNER_ID, APT.PARTNER_NAME");
            strQry.Append(" FROM AM_PARTNER_POLICY_MAP_T APCT");
            strQry.Append(" INNER JOIN  AM_PARTNER_T APT ON APCT.ORG_ID = APT.ORG_ID AND APCT.PARTNER_ID = APT.PARTNER_ID ");
            strQry.Append(" WHERE APCT.ORG_ID=:ORG_ID AND APCT.CHANNEL_ID=:CHANNEL_ID AND APCT.MODEL_ID=:MODEL_ID AND APCT.POLICY_ID=:POLICY_ID");

            return DB.ExecuteQuery(strQry.ToString(), oracleParameters);
        }
    }
}
