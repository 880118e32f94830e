/*
 * Reads and maintains salary-validation setup, which is kept as header rows in AM_MGR_SALARY_HD_T
 * and detail rows in AM_MGR_SALARY_DTL_T, and also runs read-only lookups of promotion targets,
 * compensation, hospitalization benefit and persistency bonus rows. The read methods that take
 * only the model each run one query through DB.ExecuteQuery. The methods that take an
 * OracleCommand work on the command handed in by the caller, such as the one a TransactionHandler
 * body receives, so they run inside that caller's transaction. Queries and the save's UPDATE or
 * INSERT on that command go through ExecuteBoundQuery and ExecuteBoundDML, which switch the shared
 * command to bind-by-name for one statement and then clear its parameters and restore the flag.
 * Saving a detail first looks for an existing row for the header and compensation type, then
 * updates or inserts; deleting a header removes its detail rows first, in the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using System.Text;
using FenleRex.WelneLix.Models.AgencyManagement;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
namespace FenleRex.WelneLix.Services.AgencyManagement
{
    public partial class CompensationSetupService
    {
        /// <summary>
        /// Lists the header rows for one organisation, channel, model and policy, with channel,
        /// model and designation names joined in. The left joins keep a header even when a lookup
        /// row is missing. The array lists its parameters in the order their placeholders appear in
        /// the SQL, with APPLICATION_ID first because it sits in a join ahead of the WHERE clause.
        /// </summary>
        public DataTable GetAgtL2SalaryValidations(AgentCompensationModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("APPLICATION_ID", model.ApplicationId),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                    new OracleParameter("MODEL_ID", model.MODEL_ID),
                    new OracleParameter("POLICY_ID", model.POLICY_ID)
            };

            // DESIGNATION joins the parameter description to the level. Oracle treats a NULL in ||
            // as empty, so a designation with no matching description still shows as "(Level: 3)".
            StringBuilder sbSql = new StringBuilder("SELECT APMT.ORG_ID,APMT.CHANNEL_ID,ADCT.CHANNEL_NAME,APMT.MODEL_ID,ACMT.MODEL_NAME,APMT.POLICY_ID,APMT.RECORD_ID,APMT.DESIGNATION_ID,ADT.DESIGNATION_NAME,ADT.DESIGNATION_LEVEL,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION,");
            // Any TARGET_FREQUENCY other than A, Q or H, including NULL, is displayed as 'Month'.
            sbSql.Append("TARGET_TYPE,APMT.CONTRIBUTION_FROM,APMT.CONTRIBUTION_TO,TARGET_FREQUENCY,CASE WHEN TARGET_FREQUENCY = 'A' THEN 'Annually' WHEN TARGET_FREQUENCY = 'Q' THEN 'Quaterly' WHEN TARGET_FREQUENCY = 'H' THEN 'Half Yearly' ELSE 'Month' END AS TARGET_FREQUENCY_DISP FROM AM_MGR_SALARY_HD_T APMT");
            sbSql.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON APMT.ORG_ID = ADCT.ORG_ID AND APMT.CHANNEL_ID = ADCT.CHANNEL_ID");
            sbSql.Append(" LEFT OUTER JOIN AM_CHANNEL_MODEL_T ACMT ON APMT.ORG_ID = ACMT.ORG_ID AND APMT.CHANNEL_ID = ACMT.CHANNEL_ID AND APMT.MODEL_ID = ACMT.MODEL_ID");
            sbSql.Append(" LEFT OUTER JOIN AM_DESIGNATION_T ADT ON APMT.ORG_ID=ADT.ORG_ID AND APMT.DESIGNATION_ID = ADT.DESIGNATION_ID");
            // The designation description is found through the generic parameter tables. The join
            // takes the setup header named 'DESIGNATION' for the given application, then the
            // detail row whose ABBREVIATION equals the designation name.
            sbSql.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON APMT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = :APPLICATION_ID");
            sbSql.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            sbSql.Append(" WHERE APMT.ORG_ID = :ORG_ID");
            sbSql.Append(" AND APMT.CHANNEL_ID = :CHANNEL_ID");
            sbSql.Append(" AND APMT.MODEL_ID = :MODEL_ID");
            sbSql.Append(" AND APMT.POLICY_ID = :POLICY_ID");
            // Sorts on the level as a number, so levels 2 and 10 come out as 2 then 10 rather than
            // the text order 10 then 2. A non-numeric level makes TO_NUMBER raise an error, and
            // the query fails.
            sbSql.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");

            return DB.ExecuteQuery(sbSql.ToString(), parameters);
        }



        /// <summary>
        /// Loads SQL and parameters onto a command that may still carry parameters from an earlier
        /// statement in the transaction. Clearing first keeps those old parameters from being bound
        /// again.
        /// </summary>
        private void PrepareBoundCommand(string sql, OracleParameter[] parameters, OracleCommand command)
        {
            command.CommandText = sql;
            command.CommandType = CommandType.Text;
            // ODP.NET binds by position unless BindByName is set. Binding by name lets the arrays
            // be listed in any order, and lets a placeholder that appears twice, such as
            // :COMPENSATION_TYPE in the save's UPDATE, take a single parameter.
            command.BindByName = true;
            command.Parameters.Clear();
            command.Parameters.AddRange(parameters);
        }

        /// <summary>
        /// Runs a SELECT on the caller's command and returns every row in a new DataTable. An empty
        /// result gives a table with columns and no rows.
        /// </summary>
        private DataTable ExecuteBoundQuery(string sql, OracleParameter[] parameters, OracleCommand command)
        {
            // The caller's bind mode is saved so the finally block can restore it, leaving the
            // shared command as it was for whatever runs next on it.
            bool bindByName = command.BindByName;
            PrepareBoundCommand(sql, parameters, command);
            try
            {
                DataTable dtResults = new DataTable();
                // The reader is disposed before the method returns. DataTable.Load has already
                // copied every row, so the table stays usable.
                using (OracleDataReader reader = command.ExecuteReader())
                {
                    dtResults.Load(reader);
                }
                return dtResults;
            }
            finally
            {
                // Runs even when the query throws, so a failed statement does not leave its
                // parameters or bind mode on the command.
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }

        /// <summary>
        /// Uses the same save, prepare and restore steps as ExecuteBoundQuery, for UPDATE and
        /// INSERT. The affected-row count from ExecuteNonQuery is discarded, so an update that
        /// matches no rows passes without notice.
        /// </summary>
        private void ExecuteBoundDML(string sql, OracleParameter[] parameters, OracleCommand command)
        {
            bool bindByName = command.BindByName;
            PrepareBoundCommand(sql, parameters, command);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }

        /// <summary>
        /// Returns true when model.CONTRIBUTION_FROM is greater than the highest CONTRIBUTION_FROM
        /// already stored for the same filter, designation, target frequency and target type.
        /// Example: stored starts of 0 and 5000 give a maximum of 5000, so a new start of 5000
        /// returns false and 5001 returns true.
        /// </summary>
        public bool CheckAMSalaryValidationContributionFromRecord(AgentCompensationModel model, OracleCommand command)
        {
            int MaxValue = 0;
            // The base filter text comes from model.GetWhereAgentL1TargetsModel; only the three
            // extra conditions get bound parameters here.
            StringBuilder sbSql = new StringBuilder("SELECT MAX(CONTRIBUTION_FROM) CONTRIBUTION_FROM FROM AM_MGR_SALARY_HD_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_ID = :DESIGNATION_ID AND TARGET_FREQUENCY = :TARGET_FREQUENCY AND TARGET_TYPE = :TARGET_TYPE");
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));
            parameters.Add(new OracleParameter("TARGET_FREQUENCY", model.TARGET_FREQUENCY));
            parameters.Add(new OracleParameter("TARGET_TYPE", model.TARGET_TYPE));
            // In update mode the record being edited is left out, so its own stored value cannot
            // make it fail against itself.
            if (model.MODE == "U")
            {
                sbSql.Append(" AND RECORD_ID <> :RECORD_ID");
                parameters.Add(new OracleParameter("RECORD_ID", model.RECORD_ID));
            }

            DataTable dtResults = ExecuteBoundQuery(sbSql.ToString(), parameters.ToArray(), command);
            if (dtResults.Rows.Count > 0)
            {

                // MAX over no matching rows still yields one row, holding NULL. That value reads
                // as DBNull and turns into an empty string, so MaxValue stays 0, and a new start
                // of 0 or less then returns false.
                if (!string.IsNullOrEmpty(dtResults.Rows[0][0].ToString()))
                {
                    // Convert.ToInt32 throws if the stored maximum lies outside the int range.
                    MaxValue = Convert.ToInt32(dtResults.Rows[0][0]);
                }

                int ContibutionFromMode = model.CONTRIBUTION_FROM;
                if (ContibutionFromMode <= MaxValue)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Uses the same filter and update-mode exclusion as the check above, but compares the new
        /// CONTRIBUTION_FROM with the highest stored CONTRIBUTION_TO, so a new band has to start
        /// above the end of every other band. Example: stored bands 0–1000 and 1001–2000 give 2000,
        /// so a start of 1500 or 2000 returns false and 2001 returns true.
        /// </summary>
        public bool CheckAMSalaryValidationRecord(AgentCompensationModel model, OracleCommand command)
        {
            int MaxValue = 0;
            StringBuilder sbSql = new StringBuilder("SELECT MAX(CONTRIBUTION_TO) CONTRIBUTION_TO FROM AM_MGR_SALARY_HD_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_ID = :DESIGNATION_ID AND TARGET_FREQUENCY = :TARGET_FREQUENCY AND TARGET_TYPE = :TARGET_TYPE");
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));
            parameters.Add(new OracleParameter("TARGET_FREQUENCY", model.TARGET_FREQUENCY));
            parameters.Add(new OracleParameter("TARGET_TYPE", model.TARGET_TYPE));
            if (model.MODE == "U")
            {
                sbSql.Append(" AND RECORD_ID <> :RECORD_ID");
                parameters.Add(new OracleParameter("RECORD_ID", model.RECORD_ID));
            }

            DataTable dtResults = ExecuteBoundQuery(sbSql.ToString(), parameters.ToArray(), command);
            if (dtResults.Rows.Count > 0)
            {

                // With no stored rows, MAX returns NULL and MaxValue stays 0, so only a start
                // above 0 passes.
                if (!string.IsNullOrEmpty(dtResults.Rows[0][0].ToString()))
                {
                    MaxValue = Convert.ToInt32(dtResults.Rows[0][0]);
                }

                int ContibutionFromMode = model.CONTRIBUTION_FROM;
                if (ContibutionFromMode <= MaxValue)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Finds the detail rows for one header and compensation type on the caller's command, so
        /// it also sees rows written earlier in the same transaction. The save treats a non-empty
        /// result as the signal to update instead of insert.
        /// </summary>
        public DataTable GetAgentL2SalaryValidationDetail(AgentCompensationModel model, OracleCommand command)
        {
            StringBuilder sbSql = new StringBuilder("SELECT * FROM AM_MGR_SALARY_DTL_T").Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND HD_RECORD_ID=:HD_RECORD_ID AND COMPENSATION_TYPE=:COMPENSATION_TYPE");
            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("HD_RECORD_ID", model.HD_RECORD_ID),
                    new OracleParameter("COMPENSATION_TYPE", model.COMPENSATION_TYPE)
            };
            DataTable dtResults = ExecuteBoundQuery(sbSql.ToString(), parameters, command);
           return dtResults;
        }

        /// <summary>
        /// Saves one detail row inside a transaction and returns a message saying what happened. If
        /// a row already exists for the header and compensation type, mode "S" only sets a message
        /// and writes nothing, and any other mode updates the row. If no row exists, the method
        /// inserts whatever the mode, so an update request for a missing row creates it.
        /// </summary>
        public string SaveAgtL2SalaryValidationsDetails(AgentCompensationModel model)
        {
            // Set inside the delegate and read after ExecuteTransaction returns. It stays empty if
            // the body never reaches one of the assignments.
            string Message="";
            TransactionHandler objUtil = new TransactionHandler();
            TransactionHandler.TransactionBody objBody = delegate (OracleCommand command)
            {

                // Holds the twelve period values keyed by column name, so the loops below can look
                // each one up by building "VALUE_" plus its position.
                Dictionary<string, int> listData = new Dictionary<string, int>();
                listData.Add("VALUE_1", model.VALUE_1);
                listData.Add("VALUE_2", model.VALUE_2);
                listData.Add("VALUE_3", model.VALUE_3);
                listData.Add("VALUE_4", model.VALUE_4);
                listData.Add("VALUE_5", model.VALUE_5);
                listData.Add("VALUE_6", model.VALUE_6);
                listData.Add("VALUE_7", model.VALUE_7);
                listData.Add("VALUE_8", model.VALUE_8);
                listData.Add("VALUE_9", model.VALUE_9);
                listData.Add("VALUE_10", model.VALUE_10);
                listData.Add("VALUE_11", model.VALUE_11);
                listData.Add("VALUE_12", model.VALUE_12);
                StringBuilder oraInsertSql = new StringBuilder();
                StringBuilder oraInsertSql1 = new StringBuilder();
                StringBuilder oraInsertSql2 = new StringBuilder();

                // ValueCount is how many period columns the target frequency fills, and it must be
                // 0 to 12. A larger count looks up a key such as "VALUE_13" that the dictionary
                // lacks, which throws KeyNotFoundException inside the transaction.
                int ValueCount = GetNoOfRecordsOnFrequencyMode(model.TARGET_FREQUENCY);
                int NullCount = (12 - ValueCount);
                // This works out to ValueCount again. With ValueCount 4, NullCount is 8 and
                // TotalNumOfNull is 12 - 8 = 4, so the later loop sets VALUE_5 to VALUE_12 to
                // NULL.
                int TotalNumOfNull = (12 - NullCount);
                if (GetAgentL2SalaryValidationDetail(model, command).Rows.Count > 0)
                {
                    if (model.MODE == "S")
                    {
                        Message = "Compensation Type Already Exists !";
                    }
                    else
                    {
                        oraInsertSql.Append("UPDATE AM_MGR_SALARY_DTL_T SET KPI_WEIGHT = :KPI_WEIGHT, COMPENSATION_TYPE = :COMPENSATION_TYPE, LAST_UPDATED_BY = :LAST_UPDATED_BY");
                        // The database's current-date expression is written into the SQL text from
                        // DBSyntax rather than bound.
                        oraInsertSql.Append(", LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");

                        // Period values are written into the SQL as integer literals, not bound
                        // parameters. With ValueCount 2, VALUE_1 = 100 and VALUE_2 = 200, this
                        // adds ",VALUE_1=100,VALUE_2=200".
                        for (int i = 0; i < ValueCount; i++)
                        {
                            oraInsertSql.Append(",VALUE_" + (i + 1) + "").Append("=").Append(listData["VALUE_" + (i + 1) + ""]);
                        }
                        // Sets the periods the frequency does not use to NULL, so moving to a
                        // frequency with fewer periods leaves no old values in the higher columns.
                        for (int i = TotalNumOfNull; i < 12; i++)
                        {
                            oraInsertSql.Append(",VALUE_" + (i + 1) + "").Append("=").Append("NULL");
                        }
                        oraInsertSql.Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND HD_RECORD_ID=:HD_RECORD_ID AND COMPENSATION_TYPE=:COMPENSATION_TYPE");
                        // COMPENSATION_TYPE is used in both SET and WHERE. Because the command
                        // binds by name, this one parameter fills both places.
                        OracleParameter[] updateParams = new OracleParameter[]
                        {
                                new OracleParameter("KPI_WEIGHT", model.KPI_WEIGHT),
                                new OracleParameter("COMPENSATION_TYPE", model.COMPENSATION_TYPE),
                                new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("HD_RECORD_ID", model.HD_RECORD_ID)
                        };
                        ExecuteBoundDML(oraInsertSql.ToString(), updateParams, command);
                        Message = "Record Has Been Updated";
                    }
                }
                else
                {

                    // The column list and the value list are built side by side in two builders,
                    // so each VALUE_n column lines up with its literal. Appending the value
                    // builder to the column builder then gives the full INSERT.
                    oraInsertSql1.Append("INSERT INTO AM_MGR_SALARY_DTL_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,HD_RECORD_ID,DESIGNATION_ID,COMPENSATION_TYPE,KPI_WEIGHT,CREATED_BY,CREATION_DATE");
                    oraInsertSql2.Append(" VALUES (:ORG_ID,:CHANNEL_ID,");
                    oraInsertSql2.Append(":MODEL_ID,:POLICY_ID,:HD_RECORD_ID,:DESIGNATION_ID");
                    oraInsertSql2.Append(",:COMPENSATION_TYPE,:KPI_WEIGHT");
                    oraInsertSql2.Append(",:CREATED_BY,").Append(DBSyntax.GetSysdateSyntax());

                    // Only the first ValueCount period columns are named. The others are left out
                    // of the INSERT and take whatever the table defines for them.
                    for (int i = 0; i < ValueCount; i++)
                    {
                        oraInsertSql1.Append(",VALUE_" + (i + 1) + "");
                        oraInsertSql2.Append("," + listData["VALUE_" + (i + 1) + ""] + "");
                    }
                    oraInsertSql1.Append(")");
                    oraInsertSql2.Append(")");
                    oraInsertSql = oraInsertSql1.Append(oraInsertSql2);

                    OracleParameter[] insertParams = new OracleParameter[]
                    {
                            new OracleParameter("ORG_ID", model.ORG_ID),
                            new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                            new OracleParameter("MODEL_ID", model.MODEL_ID),
                            new OracleParameter("POLICY_ID", model.POLICY_ID),
                            new OracleParameter("HD_RECORD_ID", model.HD_RECORD_ID),
                            new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID),
                            new OracleParameter("COMPENSATION_TYPE", model.COMPENSATION_TYPE),
                            new OracleParameter("KPI_WEIGHT", model.KPI_WEIGHT),
                            new OracleParameter("CREATED_BY", UserGlobals.GetUserName())
                    };
                    ExecuteBoundDML(oraInsertSql.ToString(), insertParams, command);
                    Message = "Record Has Been Saved";
                }
            };
            // The body runs with a command supplied by TransactionHandler, and the message is
            // returned only after ExecuteTransaction comes back.
            objUtil.ExecuteTransaction(objBody);

            return Message;
        }
        /// <summary>
        /// Deletes one header and all of its detail rows in a single transaction. It returns a
        /// fixed message without checking how many rows were removed.
        /// </summary>
        public string DeleteAgtL2SalaryValidationTargets(AgentCompensationModel model)
        {
            TransactionHandler objUtil = new TransactionHandler();
            TransactionHandler.TransactionBody objBody = delegate (OracleCommand command)
            {
                // Detail rows are removed before their header so no detail row is left pointing at
                // a deleted header. Both deletes run in the same transaction. A failed detail
                // delete throws, so the header delete is rolled back with it.
                DeleteAgtL2SalaryValidationAllDetail(model, command);
             
                List<OracleParameter> whereConditionParams = new List<OracleParameter>();
                whereConditionParams.Add(new OracleParameter("ORG_ID", model.ORG_ID));

                whereConditionParams.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));

                whereConditionParams.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));

                whereConditionParams.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));

                whereConditionParams.Add(new OracleParameter("RECORD_ID", model.RECORD_ID));

                // The header is matched on organisation, channel, model, policy and RECORD_ID.
                // These are the same values the detail delete above uses, with RECORD_ID serving
                // as HD_RECORD_ID.
                DB.DeleteRecord("AM_MGR_SALARY_HD_T", whereConditionParams.ToArray(), command);
                
            };
            objUtil.ExecuteTransaction(objBody);
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Deletes a single detail row, chosen by its header, designation and compensation type, in
        /// a transaction of its own.
        /// </summary>
        public string DeleteAgtL2SalaryValidationDetailTargets(AgentCompensationModel model)
        {
            TransactionHandler objUtil = new TransactionHandler();
            TransactionHandler.TransactionBody objBody = delegate (OracleCommand command)
            {
                DeleteAgtL2SalaryValidationDetail(model, command);

            };
            objUtil.ExecuteTransaction(objBody);
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Deletes the one detail row for this header, designation and compensation type. Any
        /// exception is passed on to the caller.
        /// </summary>
        public bool DeleteAgtL2SalaryValidationDetail(AgentCompensationModel model, OracleCommand command)
        {
            try
            {
               

                List<OracleParameter> whereConditionParams = new List<OracleParameter>();
                whereConditionParams.Add(new OracleParameter("ORG_ID", model.ORG_ID));

                whereConditionParams.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));

                whereConditionParams.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));

                whereConditionParams.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));

                // Takes the header link from model.HD_RECORD_ID, while the delete-all method below
                // takes it from model.RECORD_ID.
                whereConditionParams.Add(new OracleParameter("HD_RECORD_ID", model.HD_RECORD_ID));

                whereConditionParams.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));

                whereConditionParams.Add(new OracleParameter("COMPENSATION_TYPE", model.COMPENSATION_TYPE));


                DB.DeleteRecord("AM_MGR_SALARY_DTL_T", whereConditionParams.ToArray(), command);
                // The result is true whenever the method returns, so callers learn of a failure
                // only through the exception.
                return true;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Deletes every detail row under the header, matched by HD_RECORD_ID, whatever the
        /// compensation type. Exceptions are passed on to the caller.
        /// </summary>
        public bool DeleteAgtL2SalaryValidationAllDetail(AgentCompensationModel model, OracleCommand command)
        {
            try
            {


                List<OracleParameter> whereConditionParams = new List<OracleParameter>();
                whereConditionParams.Add(new OracleParameter("ORG_ID", model.ORG_ID));

                whereConditionParams.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));

                whereConditionParams.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));

                whereConditionParams.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));

                // Fills HD_RECORD_ID from model.RECORD_ID, treating the header's own key as the
                // link, so callers set RECORD_ID rather than HD_RECORD_ID.
                whereConditionParams.Add(new OracleParameter("HD_RECORD_ID", model.RECORD_ID));


                DB.DeleteRecord("AM_MGR_SALARY_DTL_T", whereConditionParams.ToArray(), command);
                return true;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Lists the promotion target rows in AM_MGR_PROMOTION_DTL_T for one designation and record
        /// type, with all twelve period values and the KPI description. The left join keeps a row
        /// whose KPI code has no description, leaving KPI_DESCRIPTION NULL.
        /// </summary>
        public DataTable GetAgtL2PromotionsTargetsDetails(AgentCompensationModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                    new OracleParameter("MODEL_ID", model.MODEL_ID),
                    new OracleParameter("POLICY_ID", model.POLICY_ID),
                    new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID),
                    new OracleParameter("RECORD_TYPE", model.RECORD_TYPE)
            };
            StringBuilder sbSql = new StringBuilder("SELECT AMPDT.CHANNEL_ID, AMPDT.MODEL_ID,AMPDT.DESIGNATION_ID,AMPDT.KPI_TYPE,AKT.KPI_DESCRIPTION,AMPDT.KPI_WEIGHT,AMPDT.RECORD_TYPE,AMPDT.VALUE_1,AMPDT.VALUE_2,AMPDT.VALUE_3,AMPDT.VALUE_4,AMPDT.VALUE_5,AMPDT.VALUE_6,AMPDT.VALUE_7,AMPDT.VALUE_8,AMPDT.VALUE_9,AMPDT.VALUE_10,AMPDT.VALUE_11,AMPDT.VALUE_12");
            sbSql.Append(" FROM AM_MGR_PROMOTION_DTL_T AMPDT");
            sbSql.Append(" LEFT OUTER JOIN AM_KPI_TYPE_T AKT ON AMPDT.ORG_ID=AKT.ORG_ID AND AMPDT.KPI_TYPE = AKT.KPI_CODE");
            sbSql.Append(" LEFT OUTER JOIN AM_DESIGNATION_T ADT ON AMPDT.ORG_ID=ADT.ORG_ID AND AMPDT.DESIGNATION_ID = ADT.DESIGNATION_ID");
            sbSql.Append(" WHERE AMPDT.ORG_ID=" + ":ORG_ID AND AMPDT.CHANNEL_ID=" + ":CHANNEL_ID AND AMPDT.MODEL_ID=" + ":MODEL_ID AND AMPDT.POLICY_ID=" + ":POLICY_ID AND AMPDT.DESIGNATION_ID=" + ":DESIGNATION_ID AND AMPDT.RECORD_TYPE=" + ":RECORD_TYPE");


            return DB.ExecuteQuery(sbSql.ToString(), parameters);
        }
        /// <summary>
        /// Lists every detail row under one header, across all compensation types, with the
        /// compensation type name joined in. Unlike GetAgentL2SalaryValidationDetail, it does not
        /// filter by compensation type and does not run on a caller's command. There is no ORDER
        /// BY, so the database decides the row order.
        /// </summary>
        public DataTable GetAgtL2SalaryValidationDetail(AgentCompensationModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("CHANNEL_ID", model.CHANNEL_ID),
                    new OracleParameter("MODEL_ID", model.MODEL_ID),
                    new OracleParameter("POLICY_ID", model.POLICY_ID),
                    new OracleParameter("HD_RECORD_ID", model.HD_RECORD_ID)
            };
            StringBuilder sbSql = new StringBuilder("SELECT AMPDT.HD_RECORD_ID, AMPDT.CHANNEL_ID, AMPDT.MODEL_ID,AMPDT.DESIGNATION_ID,AMPDT.COMPENSATION_TYPE,ACT.COMPENSATION_TYPE_NAME,AMPDT.KPI_WEIGHT,AMPDT.VALUE_1,AMPDT.VALUE_2,AMPDT.VALUE_3,AMPDT.VALUE_4,AMPDT.VALUE_5,AMPDT.VALUE_6,AMPDT.VALUE_7,AMPDT.VALUE_8,AMPDT.VALUE_9,AMPDT.VALUE_10,AMPDT.VALUE_11,AMPDT.VALUE_12");
            sbSql.Append(" FROM AM_MGR_SALARY_DTL_T AMPDT");
            sbSql.Append(" LEFT JOIN AM_COMPENSATION_TYPE_T ACT ON AMPDT.ORG_ID = ACT.ORG_ID AND AMPDT.COMPENSATION_TYPE = ACT.COMPENSATION_TYPE_ID");
            sbSql.Append(" LEFT OUTER JOIN AM_DESIGNATION_T ADT ON AMPDT.ORG_ID=ADT.ORG_ID AND AMPDT.DESIGNATION_ID = ADT.DESIGNATION_ID");
            sbSql.Append(" WHERE AMPDT.ORG_ID=" + ":ORG_ID AND AMPDT.CHANNEL_ID=" + ":CHANNEL_ID AND AMPDT.MODEL_ID=" + ":MODEL_ID AND AMPDT.POLICY_ID=" + ":POLICY_ID AND AMPDT.HD_RECORD_ID=" + ":HD_RECORD_ID");


            return DB.ExecuteQuery(sbSql.ToString(), parameters);
        }

        /// <summary>
        /// Reads compensation rows for one organisation and designation. The comma joins act as
        /// inner joins, so a row appears only when its SALARY_TYPE matches the abbreviation of an
        /// active ('Y') detail under the 'SALARY TYPE' setup. The application id in that match is a
        /// literal 20 in the SQL, not a value from the model.
        /// </summary>
        public DataTable GetCompensationSetup(AgentCompensationModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID)
            };
            StringBuilder sbSql = new StringBuilder("select c.ORG_ID,c.DESIGNATION_ID ,c.COMPENSATION_ID, c.SALARY_TYPE ,c.MONTHLY_STIPEND,c.SECTORIAL_ALLOWANCE, c.SEMI_ANNUAL_PERF_INCENTIVE,");
            sbSql.Append(" c.MONTHLY_FUEL_LIMIT,c.MONTHLY_MOBILE_ALLOWANCE,c.TABLET_PC,c.LAPTOP,c.CAR_MAKE_ID,c.CAR_MODEL_ID,c.ANNUAL_LIFE_INSURANCE,b.DESCRIPTION, DEFAULT_TAG");
            sbSql.Append(" FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, AM_COMPENSATION_T c");
            sbSql.Append(" where a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID and a.APPLICATION_ID = 20 and a.SETUP_NAME = 'SALARY TYPE' and b.ACTIVE = 'Y'");
            sbSql.Append(" and c.ORG_ID = a.ORG_ID and c.SALARY_TYPE = b.ABBREVIATION and  c.ORG_ID = :ORG_ID and c.DESIGNATION_ID = :DESIGNATION_ID");
            return DB.ExecuteQuery(sbSql.ToString(), parameters);
        }

        /// <summary>
        /// Reads hospitalization benefit rows for one designation, keeping each only if its
        /// RELATION_TYPE matches an active entry under the 'RELATION TYPE' setup for model.APP_ID.
        /// Here an entry counts as active when ACTIVE = '1', while the other two lookups compare
        /// with 'Y'.
        /// </summary>
        public DataTable GetHospitalizationBenefit(AgentCompensationModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("APPLICATION_ID", model.APP_ID),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID)
            };
            // The "\t" puts a tab into the SQL, which Oracle reads as whitespace.
            StringBuilder sbSql = new StringBuilder("select "+
                "\t h.ORG_ID,  h.DESIGNATION_ID , h.H_BENEFIT_ID, h.RELATION_TYPE , h.BENEFIT_AMOUNT ,b.ABBREVIATION,b.DESCRIPTION, DEFAULT_TAG");
            sbSql.Append(" FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, AM_HOSPITALIZATION_BENEFIT_T h");
            sbSql.Append(" where a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID and a.APPLICATION_ID = :APPLICATION_ID and a.SETUP_NAME = 'RELATION TYPE' and b.ACTIVE = '1'");
            sbSql.Append(" and h.ORG_ID = a.ORG_ID and h.RELATION_TYPE = b.ABBREVIATION and h.ORG_ID = :ORG_ID and h.DESIGNATION_ID = :DESIGNATION_ID");
            return DB.ExecuteQuery(sbSql.ToString(), parameters);
        }
        /// <summary>
        /// Reads persistency bonus rows for one designation whose BONUS_TYPE matches an active
        /// ('Y') entry under the 'BONUS TYPE' setup for model.APP_ID. The inner joins drop any
        /// bonus row without such a match.
        /// </summary>
        public DataTable GetPersistencyBonus(AgentCompensationModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("APPLICATION_ID", model.APP_ID),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID)
            };
            // BONUS_FROM and BONUS_TO come back as dd-mm-yyyy text rather than dates. Callers that
            // sort or compare them get string order, which compares the day before the month or
            // year.
            StringBuilder sbSql = new StringBuilder("select h.ORG_ID,  h.DESIGNATION_ID , h.P_BONUS_ID, h.BONUS_TYPE , h.PERCENTAGE,to_char(h.BONUS_FROM,'dd-mm-yyyy')BONUS_FROM,to_char(h.BONUS_TO,'dd-mm-yyyy')BONUS_TO,b.ABBREVIATION,b.DESCRIPTION, DEFAULT_TAG");
            sbSql.Append(" FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, AM_PERSISTENCY_BONUS_T h");
            sbSql.Append(" where a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID and a.APPLICATION_ID = :APPLICATION_ID and a.SETUP_NAME = 'BONUS TYPE' and b.ACTIVE = 'Y'");
            sbSql.Append(" and h.ORG_ID = a.ORG_ID and h.BONUS_TYPE = b.ABBREVIATION and h.ORG_ID = :ORG_ID and h.DESIGNATION_ID = :DESIGNATION_ID");
            return DB.ExecuteQuery(sbSql.ToString(), parameters);
        }
    }
}
