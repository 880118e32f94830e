/*
 * Maintains three groups of compensation setup: L1 new-join persistency rows, L2 promotion targets
 * split into a header table and KPI detail rows, and L2 salary validation headers. Every write
 * runs inside a TransactionHandler delegate, and helpers that take an OracleCommand join that same
 * delegate's work. Header updates and header deletes also clear the matching promotion detail
 * rows, so KPI details never outlive or mismatch their header settings. KPI detail saves enforce a
 * combined KPI_WEIGHT of at most 100 per designation and record type, and fill VALUE_1..VALUE_12
 * according to the number of values the frequency needs. Text values concatenated into SQL pass
 * through EscapeSqlText.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.AgencyManagement;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    public partial class CompensationSetupService
    {
        /****************************************************************************************
                                 Agent L1 Salary Persistancy New Join Start
        *****************************************************************************************/

        #region "Agent L1 Salary Persistancy New Join"

        //Used When User Save Or Update
        public string SaveAgtL1SalaryPersistancyNewJoin(AgentCompensationModel model)
        {
            // Holds the status text returned to the caller; it stays empty only if the delegate
            // assigns nothing.
            string Message = "";
            // Receives the next RECORD_ID computed on the insert path; it is not used on the
            // update path.
            int MaxSrNo = 0;
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                StringBuilder sb = new StringBuilder();

                // A positive RECORD_ID means the row already exists and is updated; zero or a
                // negative id takes the insert path.
                if (model.RECORD_ID > 0)
                {

                    sb.Append("UPDATE AM_L1_AGT_NEW_JOIN_PERS_T SET COMPENSATION_TYPE='");
                    sb.Append(EscapeSqlText(model.COMPENSATION_TYPE)).Append("',AMOUNT=").Append(model.AMOUNT).Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE="); ;
                    // The update is narrowed by the target filter plus RECORD_ID and
                    // MASTER_RECORD_ID, so only one persistency row under a master is changed.
                    sb.Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND RECORD_ID=");
                    sb.Append(model.RECORD_ID).Append("AND MASTER_RECORD_ID=").Append(model.MASTER_RECORD_ID);
                    DB.ExecuteDML(sb.ToString(), command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // The duplicate test uses level, master and compensation type, so the same
                    // type may be added once per master and level but a second copy is rejected.
                    DataTable dt = CheckAgtL1SalaryPersistancyNewJoin(model, command);
                    if (dt.Rows.Count > 0)
                    {
                        Message = "Same Record Already Exists";
                    }
                    else
                    {
                        // Numbers rows within one master: with no rows NVL gives 0, so the first
                        // id is 1; if the highest id is 4, the next is 5.
                        StringBuilder Sbf = new StringBuilder(@"SELECT NVL(MAX(RECORD_ID),0)+1 RECORD_ID FROM AM_L1_AGT_NEW_JOIN_PERS_T");
                        Sbf.Append(model.GetWhereAgentL1TargetsModel()).Append(" AND MASTER_RECORD_ID = ").Append(model.MASTER_RECORD_ID);
                        // Read on the transaction's command just before the insert, so the
                        // computed id is used in the same transaction body.
                        MaxSrNo = Convert.ToInt32(DB.ExecuteQuery(Sbf.ToString(), command).Rows[0][0].ToString());
                        sb.Append("INSERT INTO AM_L1_AGT_NEW_JOIN_PERS_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_LEVEL,MASTER_RECORD_ID,RECORD_ID,COMPENSATION_TYPE,AMOUNT,CREATED_BY,CREATION_DATE)");
                        sb.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",");
                        sb.Append(model.DESIGNATION_LEVEL).Append(",").Append(model.MASTER_RECORD_ID).Append(",").Append(MaxSrNo).Append(",'").Append(EscapeSqlText(model.COMPENSATION_TYPE)).Append("'");
                        // GetInsertWHOColValue fills the CREATED_BY and CREATION_DATE positions
                        // named in the column list above.
                        sb.Append(",").Append(model.AMOUNT).Append(",").Append(model.GetInsertWHOColValue());
                        DB.ExecuteDML(sb.ToString(), command);
                        Message = "Record Has Been Saved";
                    }
                }
            };
            txnHandler.ExecuteTransaction(transactionBody);
            return Message;
        }

        //Use For Checking Previous Record Exists Be4 Inserting new Records
        public DataTable CheckAgtL1SalaryPersistancyNewJoin(AgentCompensationModel model, OracleCommand command)
        {
            // Returns every column of a matching row, but the callers only test whether the row
            // count is above zero.
            StringBuilder SB = new StringBuilder("SELECT * FROM AM_L1_AGT_NEW_JOIN_PERS_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_LEVEL = ")
                .Append(model.DESIGNATION_LEVEL).Append(" AND MASTER_RECORD_ID = ").Append(model.MASTER_RECORD_ID).Append(" AND COMPENSATION_TYPE ='").Append(EscapeSqlText(model.COMPENSATION_TYPE)).Append("'");
            return DB.ExecuteQuery(SB.ToString(), command);
        }

        /// <summary>
        /// Deletes one persistency row using all seven key columns, including RECORD_ID,
        /// MASTER_RECORD_ID and DESIGNATION_LEVEL.
        /// </summary>
        public string DeleteAgtL1SalaryPersistancyNewJoin(AgentCompensationModel model)
        {
            //Used Whenever We Delete or No Because Of Transactions Handling.
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameters.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameters.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameters.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameters.Add(new OracleParameter("RECORD_ID", model.RECORD_ID));
                parameters.Add(new OracleParameter("MASTER_RECORD_ID", model.MASTER_RECORD_ID));
                parameters.Add(new OracleParameter("DESIGNATION_LEVEL", model.DESIGNATION_LEVEL));
                DB.DeleteRecord("AM_L1_AGT_NEW_JOIN_PERS_T", parameters.ToArray(), command);
            };
            txnHandler.ExecuteTransaction(transactionBody);
            return "Record Has Been Deleted";
        }

        #endregion

        /****************************************************************************************
                                Agent L1 Salary Persistancy New Join  End
        *****************************************************************************************/


        /****************************************************************************************
                                  AGENT Promotion L2 Targets Start
        *****************************************************************************************/

        #region "Agent Level 2 Promotion Targets Head"

        public DataTable GetAgtL2PromotionsTargets(AgentCompensationModel model)
        {
            // Reads promotion headers for one scope and record type, adding channel, model and
            // designation names through left joins so that headers without lookups still appear.
            StringBuilder SbCommon = new StringBuilder(@"SELECT APMT.ORG_ID,APMT.CHANNEL_ID,ADCT.CHANNEL_NAME,APMT.MODEL_ID,ACMT.MODEL_NAME,APMT.POLICY_ID,APMT.DESIGNATION_ID,ADT.DESIGNATION_NAME,ADT.DESIGNATION_LEVEL,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION,");
            // Unlike the CASE in the parameterized target query, this one has an ELSE, so any code
            // other than A, Q or H, including NULL, is shown as Month.
            SbCommon.Append("TARGET_TYPE,APMT.RECORD_TYPE,TARGET_FREQUENCY,CASE WHEN TARGET_FREQUENCY = 'A' THEN 'Annually' WHEN TARGET_FREQUENCY = 'Q' THEN 'Quaterly' WHEN TARGET_FREQUENCY = 'H' THEN 'Half Yearly' ELSE 'Month' END AS TARGET_FREQUENCY_DISP FROM AM_MGR_PROMOTION_HD_T APMT");
            SbCommon.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON APMT.ORG_ID = ADCT.ORG_ID AND APMT.CHANNEL_ID = ADCT.CHANNEL_ID");
            SbCommon.Append(" LEFT OUTER JOIN AM_CHANNEL_MODEL_T ACMT ON APMT.ORG_ID = ACMT.ORG_ID AND APMT.CHANNEL_ID = ACMT.CHANNEL_ID AND APMT.MODEL_ID = ACMT.MODEL_ID");
            SbCommon.Append(" LEFT OUTER JOIN AM_DESIGNATION_T ADT ON APMT.ORG_ID=ADT.ORG_ID AND APMT.DESIGNATION_ID = ADT.DESIGNATION_ID");
            // ApplicationId is placed inside the join condition, so a non-matching setup only
            // blanks the description instead of dropping header rows.
            SbCommon.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON APMT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = ").Append(model.ApplicationId);
            SbCommon.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            // RECORD_TYPE is compared as a quoted, escaped literal; the numeric keys are appended
            // unquoted.
            SbCommon.Append(" WHERE APMT.ORG_ID = ").Append(model.ORG_ID).Append(" AND APMT.CHANNEL_ID = ").Append(model.CHANNEL_ID).Append(" AND APMT.MODEL_ID = ")
                .Append(model.MODEL_ID).Append(" AND APMT.POLICY_ID = ").Append(model.POLICY_ID).Append(" AND APMT.RECORD_TYPE = '").Append(EscapeSqlText(model.RECORD_TYPE)).Append("'");
            SbCommon.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");

            // Runs without an OracleCommand, outside any transaction body, unlike the check
            // helpers.
            return DB.ExecuteQuery(SbCommon.ToString());
        }

        //Used When User Save Or Update
        public string SaveAgtL2PromotionsTargets(AgentCompensationModel model)
        {
            string Message = "";

            //Used Whenever We Delete or No Because Of Transactions Handling.
            TransactionHandler txnHandler = new TransactionHandler();
            // The header write and the detail clean-up on update run in one delegate, so both go
            // through the same command.
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                StringBuilder sb = new StringBuilder();

                // Only "U" updates; every other MODE value goes to the duplicate check and the
                // insert path.
                if (model.MODE == "U")
                {
                    // Only TARGET_TYPE and TARGET_FREQUENCY change; the keys in the WHERE clause,
                    // including RECORD_TYPE, pick the header.
                    sb.Append("UPDATE AM_MGR_PROMOTION_HD_T SET TARGET_TYPE='").Append(EscapeSqlText(model.TARGET_TYPE));
                    sb.Append("',TARGET_FREQUENCY='").Append(EscapeSqlText(model.TARGET_FREQUENCY));
                    sb.Append("' ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=")
                    .Append(model.DESIGNATION_ID).Append(" AND RECORD_TYPE='").Append(EscapeSqlText(model.RECORD_TYPE)).Append("'");

                    DB.ExecuteDML(sb.ToString(), command);
                    // All KPI detail rows for this designation and record type are removed after
                    // the header update, because their VALUE_n columns were laid out for the
                    // previous frequency and must be entered again.
                    DeleteAgtL2PromotionsDetailTargetsAllRecord(model, command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // The header is unique per scope, designation and record type; a match stops
                    // the insert and only sets the message.
                    DataTable dt = CheckAMPromotionRecord(model, command);
                    if (dt.Rows.Count > 0)
                    {
                        Message = " Designation Already Exists";
                    }
                    else
                    {
                        sb.Append("INSERT INTO AM_MGR_PROMOTION_HD_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_ID,TARGET_TYPE,TARGET_FREQUENCY,RECORD_TYPE,CREATED_BY,CREATION_DATE)");
                        sb.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID);
                        // These text fields are escaped and quoted, and the VALUES order must
                        // match the column list above.
                        sb.Append(",'").Append(EscapeSqlText(model.DESIGNATION_ID)).Append("','").Append(EscapeSqlText(model.TARGET_TYPE)).Append("','").Append(EscapeSqlText(model.TARGET_FREQUENCY)).Append("','").Append(EscapeSqlText(model.RECORD_TYPE));
                        sb.Append("','").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");

                        DB.ExecuteDML(sb.ToString(), command);
                        Message = "Record Has Been Saved";
                    }
                }

            };
            txnHandler.ExecuteTransaction(transactionBody);
            return Message;
        }

        //Use For Checking Previous Record Exists Be4 Inserting new Records
        public DataTable CheckAMPromotionRecord(AgentCompensationModel model, OracleCommand command)
        {
            // Existence check for a promotion header, including RECORD_TYPE so the same
            // designation can hold one header per record type.
            StringBuilder SB = new StringBuilder("SELECT DESIGNATION_ID FROM AM_MGR_PROMOTION_HD_T ").Append(model.GetWhereAgentL1TargetsModel())
                .Append(" AND DESIGNATION_ID = ").Append(model.DESIGNATION_ID).Append(" AND RECORD_TYPE ='").Append(EscapeSqlText(model.RECORD_TYPE)).Append("'");

            return DB.ExecuteQuery(SB.ToString(), command);
        }

        public string DeleteAgtL2PromotionsTargetsRecord(AgentCompensationModel model)
        {
            //Used Whenever We Delete or No Because Of Transactions Handling.
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                // Detail rows are deleted before the header in the same body, so no KPI rows are
                // left keyed to a header that has been removed.
                DeleteAgtL2PromotionsDetailTargetsAllRecord(model, command);
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameters.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameters.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameters.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameters.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));
                parameters.Add(new OracleParameter("RECORD_TYPE", model.RECORD_TYPE));
                DB.DeleteRecord("AM_MGR_PROMOTION_HD_T", parameters.ToArray(), command);
            };
            txnHandler.ExecuteTransaction(transactionBody);
            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Removes one KPI detail row; KPI_TYPE in the key leaves the other KPIs of the designation
        /// in place.
        /// </summary>
        public string DeleteAgtL2PromotionsTargetDetails(AgentCompensationModel model)
        {
            //Used Whenever We Delete or No Because Of Transactions Handling.
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                DeleteAgtL2PromotionsDetailTargetsRecord(model, command);
            };
            txnHandler.ExecuteTransaction(transactionBody);
            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Deletes every KPI detail row for a designation and record type, because KPI_TYPE is left
        /// out of the key list; it is used by both the header update and the header delete.
        /// </summary>
        public bool DeleteAgtL2PromotionsDetailTargetsAllRecord(AgentCompensationModel model, OracleCommand command)
        {
            //Used Whenever We Delete or No Because Of Transactions Handling.
            try
            {
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameters.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameters.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameters.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameters.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));
                parameters.Add(new OracleParameter("RECORD_TYPE", model.RECORD_TYPE));
                DB.DeleteRecord("AM_MGR_PROMOTION_DTL_T", parameters.ToArray(), command);
                return true;
            }
            catch
            {
                // A failure is rethrown unchanged to the transaction body, so this method never
                // returns false; true only means the delete call returned.
                throw;
            }
        }

        /// <summary>
        /// Same as DeleteAgtL2PromotionsDetailTargetsAllRecord except that KPI_TYPE is added,
        /// narrowing the delete to one KPI.
        /// </summary>
        public bool DeleteAgtL2PromotionsDetailTargetsRecord(AgentCompensationModel model, OracleCommand command)
        {
            //Used Whenever We Delete or No Because Of Transactions Handling.
            try
            {
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameters.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameters.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameters.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameters.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));
                parameters.Add(new OracleParameter("KPI_TYPE", model.KPI_TYPE));
                parameters.Add(new OracleParameter("RECORD_TYPE", model.RECORD_TYPE));
                DB.DeleteRecord("AM_MGR_PROMOTION_DTL_T", parameters.ToArray(), command);
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the single VALUE_1 into each of the first N value columns, where N comes from the
        /// target frequency; it updates when GetAgentL2Promtion finds a row and inserts otherwise.
        /// </summary>
        public bool InsertInAgentL2AverageContribution(AgentCompensationModel model, OracleCommand command)
        {
            int NoOfRecordOnFrequencyMode = GetNoOfRecordsOnFrequencyMode(model.TARGET_FREQUENCY);
            // LoopFactor is how many of the twelve value columns the frequency leaves unused.
            int LoopFactor = 12 - NoOfRecordOnFrequencyMode;
            // Works out to N itself: if GetNoOfRecordsOnFrequencyMode returns 4, LoopFactor is 8
            // and f is 4.
            int f = 12 - LoopFactor;

            // StringBuilder Append Initialization
            StringBuilder sb = new StringBuilder("");
            StringBuilder sb1 = new StringBuilder("");
            StringBuilder sb2 = new StringBuilder("");
            if (GetAgentL2Promtion(model, command).Rows.Count > 0)
            {
                sb.Append("UPDATE AM_MGR_PROMOTION_DTL_T SET LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                sb.Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                // Each leading column gets the same VALUE_1; with N = 4, VALUE_1 through VALUE_4
                // receive it.
                for (int i = 1; i <= NoOfRecordOnFrequencyMode; i++)
                {
                    sb.Append(",VALUE_").Append(i).Append("=").Append(model.VALUE_1);
                }
                // Continuing the N = 4 case, ii runs from 4 to 11 and sets VALUE_5 through
                // VALUE_12 to NULL, clearing slots left over from a longer frequency.
                for (int ii = f; ii < 12; ii++)
                {
                    sb.Append(",VALUE_").Append(ii + 1).Append("=").Append("NULL");
                }
                sb.Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=").Append(model.DESIGNATION_ID);
            }
            else
            {
                // The column list and the values are built in parallel in sb1 and sb2, so each
                // VALUE_n column added in the loop has a matching value.
                sb1.Append("INSERT INTO AM_MGR_PROMOTION_DTL_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_ID,CREATED_BY,CREATION_DATE");
                sb2.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",");
                sb2.Append(model.POLICY_ID).Append(",").Append(model.DESIGNATION_ID).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax());
                for (int ii = 1; ii <= NoOfRecordOnFrequencyMode; ii++)
                {
                    sb1.Append(",VALUE_").Append(ii);
                    sb2.Append(",").Append(model.VALUE_1);
                }
                sb1.Append(")");
                sb2.Append(")");
                // Appending sb2 onto sb1 gives one INSERT text; sb then refers to sb1.
                sb = sb1.Append(sb2); ;
            }
            DB.ExecuteDML(sb.ToString(), command);

            return true;
        }

        /// <summary>
        /// Finds the KPI detail row for a designation, KPI type and record type. The save methods
        /// use its row count to choose between update and insert.
        /// </summary>
        public DataTable GetAgentL2Promtion(AgentCompensationModel model, OracleCommand command)
        {
            StringBuilder SB = new StringBuilder("SELECT * FROM AM_MGR_PROMOTION_DTL_T").Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=")
                .Append(model.DESIGNATION_ID).Append("AND KPI_TYPE='").Append(EscapeSqlText(model.KPI_TYPE)).Append("'").Append("AND RECORD_TYPE='").Append(EscapeSqlText(model.RECORD_TYPE)).Append("'");
            DataTable dt = DB.ExecuteQuery(SB.ToString(), command);
            return dt;
        }
        //Use For To Calculate Total Allocation In Agent L2 Promotion Targets
        public  bool GetAgentL2WeightValue(AgentCompensationModel model, OracleCommand command)
        {
            // SUM without GROUP BY always returns one row, whose value is NULL when no detail rows
            // match.
            StringBuilder SB = new StringBuilder("SELECT SUM(KPI_WEIGHT) KPI_WEIGHT FROM AM_MGR_PROMOTION_DTL_T").Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=")
                .Append(model.DESIGNATION_ID).Append("AND RECORD_TYPE='").Append(EscapeSqlText(model.RECORD_TYPE)).Append("'");
            // In update mode, the KPI being edited is excluded so its old weight is not counted
            // together with its new one. With weights 40 and 30 stored and the 30 row changed to
            // 50, the check sees 40 + 50 = 90, not 120.
            if (model.MODE == "U")
            {
                // In Case of Update When Update the record then there is a situation of adding up previous value ofo kpi_weight
                SB.Append(" AND KPI_TYPE <> '").Append(EscapeSqlText(model.KPI_TYPE)).Append("'");
            }
            DataTable dt1 = DB.ExecuteQuery(SB.ToString(), command);
            if (dt1.Rows.Count > 0)
            {
                int Tot_Allocation = 0;
                // A NULL sum comes back as DBNull, whose ToString is empty, so the existing total
                // is treated as 0 and only the new weight is counted.
                if (string.IsNullOrEmpty(dt1.Rows[0][0].ToString()))
                {
                    Tot_Allocation = (Tot_Allocation + model.KPI_WEIGHT);
                }
                else
                {
                    Tot_Allocation = (Convert.ToInt32(dt1.Rows[0][0]) + model.KPI_WEIGHT);
                }
                // A total of exactly 100 passes; only a total above 100 fails the check.
                if (Tot_Allocation > 100)
                {
                    return false ;
                }
            }
            return true;
        }

        //Used When User Save Or Update
        public string SaveAgtL2PromotionsTargetsDetails(AgentCompensationModel model)
        {
            // Saves one KPI detail row after checking that the combined weight stays within 100,
            // and returns a status text or a validation message.
            string Message = "";
            //Used Whenever We Delete or No Because Of Transactions Handling.
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                #region Inserting Values in Dictionary
                // Maps the column names VALUE_1..VALUE_12 to the model's properties, so the loops
                // below can look values up by index.
                Dictionary<string, int> dictionary = new Dictionary<string, int>();
                dictionary.Add("VALUE_1", model.VALUE_1);
                dictionary.Add("VALUE_2", model.VALUE_2);
                dictionary.Add("VALUE_3", model.VALUE_3);
                dictionary.Add("VALUE_4", model.VALUE_4);
                dictionary.Add("VALUE_5", model.VALUE_5);
                dictionary.Add("VALUE_6", model.VALUE_6);
                dictionary.Add("VALUE_7", model.VALUE_7);
                dictionary.Add("VALUE_8", model.VALUE_8);
                dictionary.Add("VALUE_9", model.VALUE_9);
                dictionary.Add("VALUE_10", model.VALUE_10);
                dictionary.Add("VALUE_11", model.VALUE_11);
                dictionary.Add("VALUE_12", model.VALUE_12);
                #endregion
                #region StringBuilder Append Initialization
                StringBuilder sb = new StringBuilder();
                StringBuilder sb1 = new StringBuilder();
                StringBuilder sb2 = new StringBuilder();
                #endregion
                #region Loop Factor and Loop Factor Initialization
                // N is the number of leading VALUE columns the frequency uses, as in
                // InsertInAgentL2AverageContribution.
                int NoOfRecordOnFrequencyMode = GetNoOfRecordsOnFrequencyMode(model.TARGET_FREQUENCY);
                int LoopFactor = 12 - NoOfRecordOnFrequencyMode;
                // Equals N, so the clearing loop begins at VALUE_(N+1).
                int f = 12 - LoopFactor;// THIS LOOP IS USED WHEN UPDATE THAN DESTROY THE REDUNDANT VALUES FROM DB 
                #endregion
                // The weight check runs first; if it fails, nothing is written and only the weight
                // message is returned.
                if (GetAgentL2WeightValue(model, command))
                {
                    #region Saving Portion
                    if (GetAgentL2Promtion(model, command).Rows.Count > 0)
                    {
                        #region Updating
                        // An existing KPI row with MODE "S" is reported as a duplicate; any other
                        // MODE updates that row.
                        if (model.MODE == "S")
                        {
                            Message = "KPI Type Already Exists !";

                        } else
                        {
                                sb.Append("UPDATE AM_MGR_PROMOTION_DTL_T SET KPI_WEIGHT = ").Append(model.KPI_WEIGHT).Append(", LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=");
                                sb.Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                                // Writes VALUE_1..VALUE_N from the dictionary; with N = 2, VALUE_1
                                // and VALUE_2 take the model values and the next loop sets
                                // VALUE_3..VALUE_12 to NULL.
                                for (int i = 0; i < NoOfRecordOnFrequencyMode; i++)
                                {
                                    sb.Append(",VALUE_" + (i + 1).ToString()).Append("=").Append(dictionary["VALUE_" + (i + 1).ToString()]);
                                }
                                for (int ii = f; ii < 12; ii++)
                                {
                                    sb.Append(",VALUE_" + (ii + 1).ToString()).Append("=").Append("NULL");
                                }
                                // The update is narrowed to one KPI by adding KPI_TYPE and
                                // RECORD_TYPE to the filter and designation.
                                sb.Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=").Append(model.DESIGNATION_ID)
                                    .Append("AND KPI_TYPE='").Append(EscapeSqlText(model.KPI_TYPE)).Append("'").Append("AND RECORD_TYPE='").Append(EscapeSqlText(model.RECORD_TYPE)).Append("'");
                                DB.ExecuteDML(sb.ToString(), command);
                                Message = "Record Has Been Updated";
                        }

                        #endregion
                    } 
                    else
                    {
                        #region Inserting
                        // A missing KPI row is inserted whatever the MODE, and only the first N
                        // value columns are listed, so the others are left out of the insert.
                        sb1.Append("INSERT INTO AM_MGR_PROMOTION_DTL_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_ID,KPI_TYPE,KPI_WEIGHT,RECORD_TYPE,CREATED_BY,CREATION_DATE");
                        sb2.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",");
                        sb2.Append(model.POLICY_ID).Append(",").Append(model.DESIGNATION_ID).Append(",'").Append(EscapeSqlText(model.KPI_TYPE)).Append("'");
                        sb2.Append(",").Append(model.KPI_WEIGHT);
                        sb2.Append(",'").Append(EscapeSqlText(model.RECORD_TYPE));
                        sb2.Append("','").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax());
                        for (int i = 0; i < NoOfRecordOnFrequencyMode; i++)
                        {
                            sb1.Append(",VALUE_" + (i + 1).ToString());
                            sb2.Append(",").Append(dictionary["VALUE_" + (i + 1).ToString()]);
                        }
                        sb1.Append(")");
                        sb2.Append(")");
                        // Joins the column list and the values into one statement, as in
                        // InsertInAgentL2AverageContribution.
                        sb = sb1.Append(sb2);
                        Message = "Record Has Been Saved";

                        DB.ExecuteDML(sb.ToString(), command);
                        #endregion
                    }
                    #endregion
                } else {
                    // Reached only when GetAgentL2WeightValue returns false, meaning the total
                    // would go past 100.
                    Message = "KPI Weight should not be greater than 100 !";
                }
            };
            txnHandler.ExecuteTransaction(transactionBody);
            return Message;
        }

        #endregion

        /****************************************************************************************
                                 AGENT Promotion L2 Targets End
        *****************************************************************************************/

        /****************************************************************************************
                                  Distributor L1 Salary Validations Start
        *****************************************************************************************/

        #region "Distributor L1 Salary Validations"

        //Used When User Save Or Update
        public string SaveAgtL2SalaryValidations(AgentCompensationModel model)
        {
            // Saves a salary validation header whose contribution range must pass the two
            // CheckAMSalaryValidation helpers before it is written.
            string Message = "";
            //Used Whenever We Delete or No Because Of Transactions Handling.
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                StringBuilder sb = new StringBuilder();
                // Set only on the insert path; updates keep the model's RECORD_ID.
                int Record_ID = 0;
                // An update must pass both checks, in this order: the contribution-from check,
                // then the range check; the first failure sets its message and skips the write.
                if (model.MODE == "U")
                {
                    if (!CheckAMSalaryValidationContributionFromRecord(model, command))
                    {
                        Message = "Max Contribution From Record Already Exists First Delete then Update this Record";
                    }
                    else
                    if (!CheckAMSalaryValidationRecord(model, command))
                    {
                        Message = "Contribution From should be greater than Contribution To when Designation, Frequency And Type are same ";
                    }
                    else
                    {
                        // TARGET_TYPE and TARGET_FREQUENCY are escaped string literals, while
                        // CONTRIBUTION_FROM and CONTRIBUTION_TO are written as bare numbers.
                        sb.Append("UPDATE AM_MGR_SALARY_HD_T SET TARGET_TYPE='").Append(EscapeSqlText(model.TARGET_TYPE));
                        sb.Append("',TARGET_FREQUENCY='").Append(EscapeSqlText(model.TARGET_FREQUENCY) + "',"); 
                        sb.Append("CONTRIBUTION_FROM=").Append(model.CONTRIBUTION_FROM).Append(",CONTRIBUTION_TO=").Append(model.CONTRIBUTION_TO).Append(" ")
                            .Append(model.GetWhereAgentL1TargetsModel()).Append("AND RECORD_ID=").Append(model.RECORD_ID);
                        DB.ExecuteDML(sb.ToString(), command);
                        Message = "Record Has Been Updated";
                        // Runs after the header update on the same command, so the detail rows of
                        // the updated header are cleared in the same transaction body.
                        DeleteAgtL2SalaryValidationAllDetail(model, command);
                    }
                }
                else
                {
                    // Inserts need only the range check; the contribution-from check applies to
                    // updates alone.
                    if (!CheckAMSalaryValidationRecord(model, command))
                    {
                        Message = "Contribution From should be greater than Contribution To when Designation, Frequency And Type are same ";
                    }
                    else
                    {
                        // RECORD_ID is numbered across the whole ORG_ID, not per channel, model or
                        // policy: if the highest id in the org is 17, the new row gets 18, and an
                        // org with no rows starts at 1.
                        string maxrecord= "SELECT "+ DBSyntax.NVL + "(max(RECORD_ID),0)+1 FROM AM_MGR_SALARY_HD_T WHERE ORG_ID =" + model.ORG_ID.ToString();
                        Record_ID = Convert.ToInt32(DB.ExecuteQuery(maxrecord, command).Rows[0][0].ToString());
                        sb.Append("INSERT INTO AM_MGR_SALARY_HD_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,RECORD_ID,DESIGNATION_ID,TARGET_TYPE,TARGET_FREQUENCY,CONTRIBUTION_FROM,CONTRIBUTION_TO,CREATED_BY,CREATION_DATE)");
                        sb.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(Record_ID);
                        // DESIGNATION_ID is written here as a quoted, escaped text literal.
                        sb.Append(",'").Append(EscapeSqlText(model.DESIGNATION_ID)).Append("','").Append(EscapeSqlText(model.TARGET_TYPE));
                        sb.Append("','").Append(EscapeSqlText(model.TARGET_FREQUENCY)).Append("',").Append(model.CONTRIBUTION_FROM).Append(",").Append(model.CONTRIBUTION_TO);
                        sb.Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");

                        DB.ExecuteDML(sb.ToString(), command);
                        Message = "Record Has Been Saved";
                    }
                }

            };
            txnHandler.ExecuteTransaction(transactionBody);
            return Message;
        }

        #endregion

        /****************************************************************************************
                                 Distributor  L1 Salary Validations End
        *****************************************************************************************/

        //Doubles single quotes so a value stays inside its SQL string literal
        private static string EscapeSqlText(object value)
        {
            // A null value returns null, and appending null to a StringBuilder adds nothing, so a
            // null field becomes an empty literal between its quotes. Other values use their
            // ToString text; for example it's becomes it''s.
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
