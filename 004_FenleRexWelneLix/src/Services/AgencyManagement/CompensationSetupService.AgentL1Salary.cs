/*
 * Saves, lists and deletes three kinds of agent compensation setup rows in Oracle: persistency
 * promotion targets, salary validation bands, and salary persistency amounts that sit under a
 * validation row through MASTER_RECORD_ID. Each write method builds a delegate and hands it to
 * TransactionHandler.ExecuteTransaction. The handler supplies the OracleCommand that every lookup,
 * next-id query and DML statement inside the delegate reuses. Saves choose between update and
 * insert, either by looking the row up or by testing RECORD_ID > 0, and number new rows as
 * MAX(RECORD_ID)+1 within a scope. They return a message that the delegate sets. The grid queries
 * run on their own, outside any transaction, and join designation and parameter-setup tables to
 * build display labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.AgencyManagement;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    public partial class CompensationSetupService
    {


        #region AM_L1_AGT_PERS_PROMOTION_T Start

        /// <summary>
        /// Chooses update or insert by asking AgtL1PersistancyPromotionRecordFound whether a row
        /// with the model's RECORD_ID already exists under the same ORG_ID, CHANNEL_ID, MODEL_ID
        /// and POLICY_ID. An update rewrites only YEAR_NUMBER, PERSISTENCY, DURATIONS and the audit
        /// columns, so the designation pair of an existing row never changes here.
        /// </summary>
        public string SaveAgtL1PersistancyPromotionTargets(AgentCompensationModel model)
        {
            // Captured by the delegate and assigned inside it, then returned once
            // ExecuteTransaction has run the body.
            string Message = "";
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                StringBuilder strBuilder = new StringBuilder();

                // Runs on the transaction's command, so the existence check and the following DML
                // see the same session state.
                DataTable AgentTargetsData = AgtL1PersistancyPromotionRecordFound(model, command);
                int MaxResScale = 0;

                if (AgentTargetsData.Rows.Count > 0)
                {
                    strBuilder.Append($"UPDATE AM_L1_AGT_PERS_PROMOTION_T SET YEAR_NUMBER=");
                    strBuilder.Append($":YEAR_NUMBER");
                    strBuilder.Append($",PERSISTENCY=:PERSISTENCY");
                    strBuilder.Append($",DURATIONS=:DURATIONS");
                    strBuilder.Append($",LAST_UPDATED_BY=:LAST_UPDATED_BY,LAST_UPDATE_DATE=");
                    strBuilder.Append($"{DBSyntax.GetSysdateSyntax()} ");
                    // The WHERE fragment from GetWhereAgentL1TargetsModel is pasted in as is and
                    // followed directly by "AND", so it must carry its own WHERE keyword and
                    // trailing space.
                    strBuilder.Append($"{model.GetWhereAgentL1TargetsModel()}AND RECORD_ID={model.RECORD_ID}");
                    OracleParameter[] updateParameters =
                    {
                        new OracleParameter("YEAR_NUMBER", model.YEAR_NUMBER),
                        new OracleParameter("PERSISTENCY", model.PERSISTANCY_PERCENTAGE),
                        new OracleParameter("DURATIONS", model.DURATIONS),
                        new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName())
                    };
                    // Binds the four named parameters, while the key columns come from the
                    // fragment and the RECORD_ID text.
                    ExecuteDML(strBuilder.ToString(), updateParameters, command);
                    Message = "Record Has Been Updated";
                }
                else
                {

                    // Next id is scoped by ORG_ID only, not by channel, model or policy. For
                    // example, if org 5 holds RECORD_IDs 1, 3 and 7 in any policy, the new row
                    // gets 8. An org with no rows gets NVL(NULL,0)+1 = 1.
                    string maxQuery = $"SELECT {DBSyntax.NVL}(max(RECORD_ID),0)+1 FROM AM_L1_AGT_PERS_PROMOTION_T WHERE ORG_ID ={model.ORG_ID}";
                    // An aggregate query always returns exactly one row, so Rows[0][0] exists even
                    // when the table is empty.
                    MaxResScale = Convert.ToInt32(DB.ExecuteQuery(maxQuery, command).Rows[0][0].ToString());
                    strBuilder.Append($@"INSERT INTO AM_L1_AGT_PERS_PROMOTION_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,RECORD_ID,DESIGNATION_FROM,DESIGNATION_TO,DURATIONS,YEAR_NUMBER,PERSISTENCY ,CREATED_BY,CREATION_DATE)" +
                      $" VALUES (:ORG_ID,:CHANNEL_ID,:MODEL_ID,:POLICY_ID,:RECORD_ID,:DESIGNATION_FROM,:DESIGNATION_TO,:DURATIONS,");
                    strBuilder.Append($":YEAR_NUMBER,:PERSISTENCY,:CREATED_BY,{DBSyntax.GetSysdateSyntax()})");
                    OracleParameter[] insertParameters =
                    {
                        new OracleParameter("ORG_ID", model.ORG_ID),
                        new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                        new OracleParameter("MODEL_ID", model.MODEL_ID),
                        new OracleParameter("POLICY_ID", model.POLICY_ID),
                        new OracleParameter("RECORD_ID", MaxResScale),
                        new OracleParameter("DESIGNATION_FROM", model.DESIGNATION_FROM),
                        new OracleParameter("DESIGNATION_TO", model.DESIGNATION_TO),
                        new OracleParameter("DURATIONS", model.DURATIONS),
                        new OracleParameter("YEAR_NUMBER", model.YEAR_NUMBER),
                        new OracleParameter("PERSISTENCY", model.PERSISTANCY_PERCENTAGE),
                        new OracleParameter("CREATED_BY", UserGlobals.GetUserName())
                    };
                    ExecuteDML(strBuilder.ToString(), insertParameters, command);
                    Message = "Record Has Been Saved";
                }
            };
            transactionHandler.ExecuteTransaction(transactionBody);
            return Message;
        }
        /// <summary>
        /// Returns DESIGNATION_TO and DURATIONS for every row in the targets scope with the same
        /// designation pair and durations. An empty table means that combination is not yet stored.
        /// </summary>
        public DataTable CheckAgtL1PersistancyPromotionRecord(AgentCompensationModel model, OracleCommand command)
        {
            StringBuilder strBuilder = new StringBuilder($"SELECT DESIGNATION_TO,DURATIONS FROM AM_L1_AGT_PERS_PROMOTION_T ");
            strBuilder.Append($"{model.GetWhereAgentL1TargetsModel()} AND DESIGNATION_FROM = {model.DESIGNATION_FROM} AND DESIGNATION_TO = {model.DESIGNATION_TO} AND DURATIONS = {model.DURATIONS}");
            return DB.ExecuteQuery(strBuilder.ToString(), command);
        }

        /// <summary>
        /// Exact lookup on the composite key with bind parameters. Zero rows sends the save down
        /// the insert path, one row sends it down the update path. The selected columns give the
        /// stored values of that row.
        /// </summary>
        public DataTable AgtL1PersistancyPromotionRecordFound(AgentCompensationModel model, OracleCommand command)
        {
            OracleParameter[] parameters =
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                new OracleParameter("MODEL_ID", model.MODEL_ID),
                new OracleParameter("POLICY_ID", model.POLICY_ID),
                new OracleParameter("RECORD_ID", model.RECORD_ID)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append($@"SELECT AGCT.DESIGNATION_FROM,AGCT.DURATIONS,AGCT.YEAR_NUMBER,AGCT.PERSISTENCY,AGCT.DESIGNATION_TO FROM");
            strBuilder.Append($" AM_L1_AGT_PERS_PROMOTION_T AGCT");
            strBuilder.Append($" WHERE AGCT.ORG_ID=:ORG_ID AND AGCT.CHANNEL_ID=:CHANNEL_ID AND AGCT.MODEL_ID=:MODEL_ID AND AGCT.POLICY_ID=:POLICY_ID AND AGCT.RECORD_ID=:RECORD_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters, command);

        }

        /// <summary>
        /// Deletes one promotion target by its composite key. Each parameter is named after a key
        /// column of the table passed to DB.DeleteRecord. The returned message is fixed and does
        /// not report how many rows matched.
        /// </summary>
        public string DeleteAgtL1PersistencyPromotionTargetsRecord(AgentCompensationModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                List<OracleParameter> parameterList = new List<OracleParameter>();
                parameterList.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameterList.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameterList.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameterList.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameterList.Add(new OracleParameter("RECORD_ID", model.RECORD_ID));

                DB.DeleteRecord("AM_L1_AGT_PERS_PROMOTION_T", parameterList.ToArray(), command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
            return "Record Has Been Deleted";
        }

        #endregion AM_L1_AGT_PERS_PROMOTION_T End



        #region AM_L1_AGT_SALARY_VALID_T Start

        /// <summary>
        /// RECORD_ID &gt; 0 marks an edit of an existing band. Zero or a negative value marks a new
        /// band, which is refused with "Same Record Already Exists" when the same designation and
        /// contribution range is already stored in the scope.
        /// </summary>
        public string SaveAgtL1SalaryValidation(AgentCompensationModel model)
        {
            string Message = "";
            // Declared outside the delegate and captured by it. It is only assigned on the insert
            // path.
            int MaxSrNo = 0;

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                StringBuilder strBuilder = new StringBuilder();

                // The duplicate check runs only for new rows, so an update is written as given
                // even if it now matches another band.
                if (model.RECORD_ID > 0)
                {
                    strBuilder.Append($"UPDATE AM_L1_AGT_SALARY_VALID_T SET DESIGNATION_LEVEL=");
                    strBuilder.Append($"{model.DESIGNATION_LEVEL}");
                    strBuilder.Append($",CONTRIBUTION_FROM={model.CONTRIBUTION_FROM}");
                    strBuilder.Append($",CONTRIBUTION_TO={model.CONTRIBUTION_TO}");
                    // The user name is written as a quoted string literal, while the numeric model
                    // values are written bare.
                    strBuilder.Append($",LAST_UPDATED_BY='{UserGlobals.GetUserName()}',LAST_UPDATE_DATE=");
                    strBuilder.Append($"{DBSyntax.GetSysdateSyntax()} ");
                    strBuilder.Append($"{model.GetWhereAgentL1TargetsModel()}AND RECORD_ID={model.RECORD_ID}");
                    DB.ExecuteDML(strBuilder.ToString(), command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // Matches on all three of DESIGNATION_LEVEL, CONTRIBUTION_FROM and
                    // CONTRIBUTION_TO. A band that differs in any one of them counts as new.
                    DataTable ValidationData = CheckSalaryValidation(model, command);
                    if (ValidationData.Rows.Count > 0)
                    {
                        Message = "Same Record Already Exists";
                    }
                    else
                    {
                        // Numbering restarts within whatever scope the targets WHERE fragment
                        // selects. With ids 1 and 2 already in that scope the new band gets 3, and
                        // an empty scope gives 1. The fragment is appended straight after the
                        // table name, so it must begin with a space.
                        StringBuilder strBuilder7 = new StringBuilder("SELECT NVL(MAX(RECORD_ID),0)+1 RECORD_ID FROM AM_L1_AGT_SALARY_VALID_T");
                        strBuilder7.Append($"{model.GetWhereAgentL1TargetsModel()}");
                        MaxSrNo = Convert.ToInt32(DB.ExecuteQuery(strBuilder7.ToString(), command).Rows[0][0].ToString());


                        strBuilder.Append($@"INSERT INTO AM_L1_AGT_SALARY_VALID_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_LEVEL,RECORD_ID,CONTRIBUTION_FROM,CONTRIBUTION_TO,CREATED_BY,CREATION_DATE)" +
                         $" VALUES ({model.ORG_ID},{model.CHANNEL_ID},{model.MODEL_ID},{model.POLICY_ID},{model.DESIGNATION_LEVEL},");
                        // The VALUES list is left open here. The fragment from
                        // GetInsertWHOColValue supplies the CREATED_BY and CREATION_DATE values
                        // and must close the parenthesis.
                        strBuilder.Append($"{MaxSrNo},{model.CONTRIBUTION_FROM},{model.CONTRIBUTION_TO},{model.GetInsertWHOColValue()}");

                        DB.ExecuteDML(strBuilder.ToString(), command);
                        Message = "Record Has Been Saved";
                    }
                }
            };
            transactionHandler.ExecuteTransaction(transactionBody);
            return Message;
        }
        /// <summary>
        /// Duplicate check for salary bands. Any returned row means an identical band exists in the
        /// scope.
        /// </summary>
        public DataTable CheckSalaryValidation(AgentCompensationModel model, OracleCommand command)
        {
            StringBuilder strBuilder = new StringBuilder($"SELECT * FROM AM_L1_AGT_SALARY_VALID_T ");
            strBuilder.Append($"{model.GetWhereAgentL1TargetsModel()} AND DESIGNATION_LEVEL = {model.DESIGNATION_LEVEL} AND CONTRIBUTION_FROM = {model.CONTRIBUTION_FROM} AND CONTRIBUTION_TO = {model.CONTRIBUTION_TO}");
                
            return DB.ExecuteQuery(strBuilder.ToString(), command);
        }

        #endregion AM_L1_AGT_SALARY_VALID_T End


        #region AM_L1_AGT_SALARY_PERS_T Start

        /// <summary>
        /// Same update-or-insert pattern as the salary bands, but each row belongs to a master band
        /// through MASTER_RECORD_ID. An update therefore has to match both RECORD_ID and
        /// MASTER_RECORD_ID within the scope.
        /// </summary>
        public string SaveAgtL1SalaryPersistancy(AgentCompensationModel model)
        {
            string Message = "";
            int MaxSrNo = 0;

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                StringBuilder strBuilder = new StringBuilder();

                if (model.RECORD_ID > 0)
                {
                    strBuilder.Append($"UPDATE AM_L1_AGT_SALARY_PERS_T SET COMPENSATION_TYPE=");
                    strBuilder.Append($"{model.COMPENSATION_TYPE}");
                    strBuilder.Append($",PERSISTENCY_FROM={model.PERSISTENCY_FROM}");
                    strBuilder.Append($",PERSISTENCY_TO={model.PERSISTENCY_TO}");
                    strBuilder.Append($",AMOUNT={model.AMOUNT}");
                    strBuilder.Append($",LAST_UPDATED_BY='{UserGlobals.GetUserName()}',LAST_UPDATE_DATE=");
                    strBuilder.Append($"{DBSyntax.GetSysdateSyntax()} ");
                    strBuilder.Append($"{model.GetWhereAgentL1TargetsModel()}AND RECORD_ID={model.RECORD_ID}AND MASTER_RECORD_ID={model.MASTER_RECORD_ID}");
                    DB.ExecuteDML(strBuilder.ToString(), command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // The duplicate check also covers DESIGNATION_LEVEL, MASTER_RECORD_ID and
                    // COMPENSATION_TYPE. The same persistency range may therefore exist once per
                    // compensation type under one master.
                    DataTable PersistancyData = CheckAgtL1SalaryPersistancy(model, command);
                    if (PersistancyData.Rows.Count > 0)
                    {
                        Message = "Same Record Already Exists";
                    }
                    else
                    {
                        StringBuilder strBuilder7 = new StringBuilder("SELECT NVL(MAX(RECORD_ID),0)+1 RECORD_ID FROM AM_L1_AGT_SALARY_PERS_T");
                        // Ids are numbered per master band. If master 4 has children 1 and 2, the
                        // next child is 3, while a new child under master 6 with no rows starts at
                        // 1.
                        strBuilder7.Append($"{model.GetWhereAgentL1TargetsModel()} AND MASTER_RECORD_ID = {model.MASTER_RECORD_ID}");
                        MaxSrNo = Convert.ToInt32(DB.ExecuteQuery(strBuilder7.ToString(), command).Rows[0][0].ToString());


                        strBuilder.Append($@"INSERT INTO AM_L1_AGT_SALARY_PERS_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_LEVEL,MASTER_RECORD_ID,RECORD_ID,PERSISTENCY_FROM,PERSISTENCY_TO,COMPENSATION_TYPE,AMOUNT,CREATED_BY,CREATION_DATE)" +
                         $" VALUES ({model.ORG_ID},{model.CHANNEL_ID},{model.MODEL_ID},{model.POLICY_ID},{model.DESIGNATION_LEVEL},");
                        // The model's MASTER_RECORD_ID links the row to its band.
                        // DeleteAgtL1AllSalaryPersistancy later relies on that link to remove the
                        // children.
                        strBuilder.Append($"{model.MASTER_RECORD_ID},{MaxSrNo},{model.PERSISTENCY_FROM},{model.PERSISTENCY_TO},{model.COMPENSATION_TYPE},{model.AMOUNT},{model.GetInsertWHOColValue()}");

                        DB.ExecuteDML(strBuilder.ToString(), command);
                        Message = "Record Has Been Saved";
                    }
                }
            };
            transactionHandler.ExecuteTransaction(transactionBody);
            return Message;
        }
        public DataTable CheckAgtL1SalaryPersistancy(AgentCompensationModel model, OracleCommand command)
        {
            StringBuilder strBuilder = new StringBuilder($"SELECT * FROM AM_L1_AGT_SALARY_PERS_T ");
            strBuilder.Append($"{model.GetWhereAgentL1TargetsModel()} AND DESIGNATION_LEVEL = {model.DESIGNATION_LEVEL} AND MASTER_RECORD_ID = {model.MASTER_RECORD_ID} AND PERSISTENCY_FROM = {model.PERSISTENCY_FROM} AND PERSISTENCY_TO = {model.PERSISTENCY_TO} AND COMPENSATION_TYPE ='{model.COMPENSATION_TYPE}'");
                
            return DB.ExecuteQuery(strBuilder.ToString(), command);
        }

        #endregion AM_L1_AGT_SALARY_PERS_T End

        #region G R I D S
        /// <summary>
        /// Lists the salary bands of one scope for the grid. The stored DESIGNATION_LEVEL is joined
        /// to AM_DESIGNATION_T.DESIGNATION_ID, so it is really a designation id, which is why it is
        /// also returned as DESIGNATION_ID. The label concatenates the setup description and the
        /// level, for example "Manager" and 3 give "Manager(Level: 3)".
        /// </summary>
        public DataTable GetAgtL1SalaryValidation(AgentCompensationModel model)
        {
            StringBuilder strBuilder = new StringBuilder($@"SELECT AGCT.RECORD_ID,ADT.DESIGNATION_LEVEL,AGCT.DESIGNATION_LEVEL DESIGNATION_ID, ADT.DESIGNATION_NAME,AGCT.CONTRIBUTION_FROM,AGCT.CONTRIBUTION_TO,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION FROM");
            strBuilder.Append($" AM_L1_AGT_SALARY_VALID_T AGCT");
            // Left joins keep bands whose designation or setup description is missing. Oracle
            // treats NULL as empty in ||, so such rows still get a partial label.
            strBuilder.Append($" LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_LEVEL=ADT.DESIGNATION_ID");
            strBuilder.Append($" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = {model.ApplicationId}");
            strBuilder.Append($" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            strBuilder.Append($" WHERE AGCT.ORG_ID = {model.ORG_ID} AND AGCT.CHANNEL_ID = {model.CHANNEL_ID} AND AGCT.MODEL_ID = {model.MODEL_ID} AND AGCT.POLICY_ID = {model.POLICY_ID}");
            // TO_NUMBER gives numeric order, so level 10 sorts after 9. Rows without a matching
            // designation have a NULL level and sort last under Oracle's default ascending order.
            strBuilder.Append($" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(strBuilder.ToString());
        }
        /// <summary>
        /// Lists the persistency rows of one master band and designation for the grid, with the
        /// compensation type name joined from AM_COMPENSATION_TYPE_T. Both ADT.DESIGNATION_LEVEL
        /// and AGCT.DESIGNATION_LEVEL are selected, so two columns share that name in the result.
        /// </summary>
        public DataTable GetAgtL1SalaryPersistancy(AgentCompensationModel model)
        {
            StringBuilder strBuilder = new StringBuilder($@"SELECT ADT.DESIGNATION_NAME,ADT.DESIGNATION_ID,ADT.DESIGNATION_LEVEL,AGCT.PERSISTENCY_FROM,AGCT.PERSISTENCY_TO,AGCT.AMOUNT,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION,AGCT.COMPENSATION_TYPE,ACT.COMPENSATION_TYPE_NAME,AGCT.MASTER_RECORD_ID,AGCT.DESIGNATION_LEVEL,AGCT.RECORD_ID FROM");
            strBuilder.Append($" AM_L1_AGT_SALARY_PERS_T AGCT");
            strBuilder.Append($" LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_LEVEL=ADT.DESIGNATION_ID");
            strBuilder.Append($" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = {model.ApplicationId}");
            strBuilder.Append($" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            strBuilder.Append($" LEFT JOIN AM_COMPENSATION_TYPE_T ACT ON AGCT.ORG_ID = ACT.ORG_ID AND AGCT.COMPENSATION_TYPE = ACT.COMPENSATION_TYPE_ID");
            strBuilder.Append($" WHERE AGCT.ORG_ID = {model.ORG_ID} AND AGCT.CHANNEL_ID = {model.CHANNEL_ID} AND AGCT.MODEL_ID = {model.MODEL_ID} AND AGCT.POLICY_ID = {model.POLICY_ID} AND AGCT.DESIGNATION_LEVEL = '{model.DESIGNATION_LEVEL}'" +
                $" AND AGCT.MASTER_RECORD_ID = '{model.MASTER_RECORD_ID}'");
            strBuilder.Append($" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(strBuilder.ToString());
        }
        #endregion

        #region D E L E T E
        /// <summary>
        /// Removes a salary band together with its persistency rows. The children are deleted
        /// first, through MASTER_RECORD_ID = the band's RECORD_ID, inside the same transaction body
        /// as the band itself.
        /// </summary>
        public string DeleteAgtL1SalaryValidation(AgentCompensationModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                List<OracleParameter> parameterList = new List<OracleParameter>();
                parameterList.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameterList.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameterList.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameterList.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameterList.Add(new OracleParameter("RECORD_ID", model.RECORD_ID));
                // The boolean result is ignored, and the helper swallows its own exceptions, so
                // the band delete below still runs after a failed child delete.
                DeleteAgtL1AllSalaryPersistancy(model, command);
                DB.DeleteRecord("AM_L1_AGT_SALARY_VALID_T", parameterList.ToArray(), command);                                         
            };
            transactionHandler.ExecuteTransaction(transactionBody);
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Deletes a single persistency row. The key includes MASTER_RECORD_ID and
        /// DESIGNATION_LEVEL, so a row under another band with the same RECORD_ID is not touched.
        /// </summary>
        public string DeleteAgtL1SalaryPersistancy(AgentCompensationModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                List<OracleParameter> parameterList = new List<OracleParameter>();
                parameterList.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameterList.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameterList.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameterList.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                parameterList.Add(new OracleParameter("RECORD_ID", model.RECORD_ID));
                parameterList.Add(new OracleParameter("MASTER_RECORD_ID", model.MASTER_RECORD_ID));
                parameterList.Add(new OracleParameter("DESIGNATION_LEVEL", model.DESIGNATION_LEVEL));

                DB.DeleteRecord("AM_L1_AGT_SALARY_PERS_T", parameterList.ToArray(), command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Deletes every persistency row whose MASTER_RECORD_ID equals model.RECORD_ID, so the
        /// caller must pass the parent band's model, not a child's. It must be called with an open
        /// transaction's command.
        /// </summary>
        public bool DeleteAgtL1AllSalaryPersistancy(AgentCompensationModel model, OracleCommand command)
        {
            try
            {
                List<OracleParameter> parameterList = new List<OracleParameter>();
                parameterList.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                parameterList.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                parameterList.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                parameterList.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                // Parameter name and value deliberately differ: the band's own RECORD_ID selects
                // its children.
                parameterList.Add(new OracleParameter("MASTER_RECORD_ID", model.RECORD_ID));

                DB.DeleteRecord("AM_L1_AGT_SALARY_PERS_T", parameterList.ToArray(), command);
                return true;
            }
            catch 
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Same grid query as GetAgtL1SalaryPersistancy but reads AM_L1_AGT_NEW_JOIN_PERS_T, which
        /// has no persistency range, so PERSISTENCY_FROM and PERSISTENCY_TO are not returned. Rows
        /// are filtered by scope, designation and master band.
        /// </summary>
        public DataTable GetAgtL1SalaryPersistancyNewJoin(AgentCompensationModel model)
        {
            StringBuilder strBuilder = new StringBuilder($@"SELECT ADT.DESIGNATION_NAME,ADT.DESIGNATION_ID,ADT.DESIGNATION_LEVEL,AGCT.AMOUNT,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION,AGCT.COMPENSATION_TYPE,ACT.COMPENSATION_TYPE_NAME,AGCT.MASTER_RECORD_ID,AGCT.DESIGNATION_LEVEL,AGCT.RECORD_ID FROM");
            strBuilder.Append($" AM_L1_AGT_NEW_JOIN_PERS_T AGCT");
            strBuilder.Append($" LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_LEVEL=ADT.DESIGNATION_ID");
            strBuilder.Append($" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = {model.ApplicationId}");
            strBuilder.Append($" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            strBuilder.Append($" LEFT JOIN AM_COMPENSATION_TYPE_T ACT ON AGCT.ORG_ID = ACT.ORG_ID AND AGCT.COMPENSATION_TYPE = ACT.COMPENSATION_TYPE_ID");
            strBuilder.Append($" WHERE AGCT.ORG_ID = {model.ORG_ID} AND AGCT.CHANNEL_ID = {model.CHANNEL_ID} AND AGCT.MODEL_ID = {model.MODEL_ID} AND AGCT.POLICY_ID = {model.POLICY_ID} AND AGCT.DESIGNATION_LEVEL = '{model.DESIGNATION_LEVEL}'" +
                $" AND AGCT.MASTER_RECORD_ID = '{model.MASTER_RECORD_ID}'");
            strBuilder.Append($" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(strBuilder.ToString());
        }
    }
}
