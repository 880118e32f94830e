/*
 * Stores and reads agent compensation setup in Oracle: validation policies, level-one
 * contribution, persistency and promotion targets, and a twelve-slot per-period contribution row
 * linked to each contribution target. Read methods build SQL text and return the rows as a
 * DataTable. Save methods put their work in a TransactionHandler body delegate. That delegate
 * receives one OracleCommand, and each helper it calls is given that same command, so lookups,
 * duplicate checks and writes all share one transaction. New keys come from a max-plus-one query
 * per ORG_ID, run inside that transaction just before the insert. Saving an average-type
 * contribution target first writes the target row and then fills the CONTRIBUTION_n and
 * NO_OF_CASES_n slots, with the number of filled slots set by the frequency mode.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Oracle.ManagedDataAccess.Client;

using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models.AgencyManagement;

using FenleRex.DordaTia.Utils;

using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
	public partial class CompensationSetupService
	{
        /*
         * To get the records from the AM_KPI_TYPE_T database table
         * */
        public DataTable GetKPIType(CommonParamsDataModel model)
        {
            // The single bound value fills the :ORG_ID placeholder, so every KPI type of that
            // organisation is returned.
            OracleParameter[] objCollection = new OracleParameter[1]
                {
                    new OracleParameter("ORG_ID", model.OrgId)
                };
            StringBuilder sbSQLQuery = new StringBuilder("SELECT KPI_CODE,KPI_DESCRIPTION FROM AM_KPI_TYPE_T WHERE");

            // The starting text ends in "WHERE" with no trailing space, so the leading spaces here
            // keep the keyword and the column name apart.
            sbSQLQuery.Append("  ORG_ID=:ORG_ID");

            return DB.ExecuteQuery(sbSQLQuery.ToString(), objCollection);
        }

        /*
         * To get All Validation Policies
         * */
        public DataTable GetAllValidationPolicies(CommonParamsDataModel model)
        {
            // The three parameters are matched by name to :ORG_ID, :CHANNEL_ID and :MODEL_ID
            // below, which limits the result to one organisation, channel and model combination.
            OracleParameter[] objCollection = new OracleParameter[3]
                {
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("CHANNEL_ID", model.ChannelId),
                    new OracleParameter("MODEL_ID", model.ModelId)
                };
            // Each policy date is returned twice: as the raw date column and as DD-MM-yyyy text
            // under a _DISP alias. Callers can read either form.
            StringBuilder sbSQLQuery = new StringBuilder("SELECT POLICY_ID,POLICY_DESCRIPTION,POLICY_START_DATE,to_char(POLICY_START_DATE, 'DD-MM-yyyy') POLICY_START_DATE_DISP,POLICY_END_DATE,to_char(POLICY_END_DATE, 'DD-MM-yyyy') POLICY_END_DATE_DISP FROM AM_AGT_VALIDATION_POLICY_T WHERE");

            sbSQLQuery.Append("  ORG_ID=:ORG_ID AND CHANNEL_ID=:CHANNEL_ID AND MODEL_ID=:MODEL_ID");

            return DB.ExecuteQuery(sbSQLQuery.ToString(), objCollection);
        }


        /// <summary>
        /// To check Policy Start Date cannance before Policy End Date
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool CheckPolicyStartEndDate(AgentCompensationModel model, OracleCommand command)
        {
            // The organisation, channel and model IDs are written straight into the SQL text. This
            // limits the overlap search to policies of the same combination.
            StringBuilder sbSQLQuery = new StringBuilder("Select * FROM AM_AGT_VALIDATION_POLICY_T WHERE ORG_ID = ").Append(model.ORG_ID).Append(" AND CHANNEL_ID = ").Append(model.CHANNEL_ID).Append(" AND MODEL_ID = ").Append(model.MODEL_ID);
            // Any existing policy whose end date is after the new start date counts as an overlap.
            // This includes later periods as well as the previous one. The date string is parsed
            // with the DateFormats.DD_MM_YYYY format, and single quotes are doubled before it is
            // embedded in the SQL.
            sbSQLQuery.Append(" AND TO_DATE('").Append((model.POLICY_START_DATE ?? "").Replace("'", "''")).Append("', '" + DateFormats.DD_MM_YYYY + "') < POLICY_END_DATE");

            // The query runs on the caller's command, so it also sees policy rows already written
            // earlier in the same transaction.
            DataTable dtRecord = DB.ExecuteQuery(sbSQLQuery.ToString(), command);

            // A single overlapping row is enough to return true. For example, if one stored policy
            // ends after the new start date, the count is 1 and SaveRecord refuses the insert.
            if (dtRecord.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /*
        * To save data to database
        * */
        public string SaveRecord(AgentCompensationModel model)
        {
            // Holds the policy ID actually used. On insert it is the newly computed ID, and on
            // update it is copied from the model.
            int MaxSrNo = 0;
            // The delegate below captures this variable and assigns it. It is read only after
            // ExecuteTransaction returns.
            string Message = "";

            TransactionHandler Transaction = new TransactionHandler();
            // The handler passes its own OracleCommand into this body, and every DB call inside
            // passes that command on.
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                // This list starts with the columns shared by insert and update. Each branch then
                // appends its own key and audit columns.
                List<OracleParameter> objCollection = new List<OracleParameter>();

                objCollection.Add(new OracleParameter("POLICY_DESCRIPTION", model.POLICY_DESCRIPTION));
                // The start and end dates are parsed as dd/MM/yyyy here. The overlap check instead
                // passes the raw string to DateFormats.DD_MM_YYYY, so both must accept the same
                // input.
                objCollection.Add(new OracleParameter("POLICY_START_DATE", model.POLICY_START_DATE.ToDateTime("dd/MM/yyyy")));
                // ACTIVE_TAG is passed through as given, with no conversion.
                objCollection.Add(new OracleParameter("POLICY_END_DATE", model.POLICY_END_DATE.ToDateTime("dd/MM/yyyy")));
                objCollection.Add(new OracleParameter("ACTIVE_TAG", model.ACTIVE_TAG));

                // A POLICY_ID of 0 means a new policy, and any other value updates that policy.
                // Only the insert path runs the overlap check, so an update can change dates
                // without it.
                if (model.POLICY_ID == 0)
                {
                    // When an overlap is found, only the message is set. No row is written, and
                    // the transaction body ends without any DML.
                    if (CheckPolicyStartEndDate(model, command))
                    {
                        Message = "Policy Start Date cannot be before previous Policy End Date";
                    }
                    else
                    {
                        StringBuilder sbQuery = new StringBuilder();
                        // The next ID is the highest POLICY_ID for this organisation plus one. NVL
                        // turns the empty case into 0 + 1 = 1. For example, stored IDs 1, 2 and 5
                        // give 6. The counter is shared across all channels and models of the
                        // organisation.
                        sbQuery.Append("SELECT " + DBSyntax.NVL + "(max(POLICY_ID), 0) + 1 " +
                                       "FROM AM_AGT_VALIDATION_POLICY_T " +
                                       "WHERE ORG_ID = ").Append(model.ORG_ID);
                        // An aggregate query like this returns exactly one row, so Rows[0][0] is
                        // always present. The value is converted through its string form.
                        MaxSrNo = Convert.ToInt32(DB.ExecuteQuery(sbQuery.ToString(), command).Rows[0][0].ToString());

                        // The key columns are added only on insert. On update they go into the
                        // WHERE list instead, so the update does not change them.
                        objCollection.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                        objCollection.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                        objCollection.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                        objCollection.Add(new OracleParameter("APP_ID", model.APP_ID));
                        objCollection.Add(new OracleParameter("POLICY_ID", MaxSrNo));
                        // The creating user and the current local time are recorded with the new
                        // row.
                        objCollection.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        objCollection.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                        DB.InsertRecord("AM_AGT_VALIDATION_POLICY_T", objCollection.ToArray(), command);
                        Message = "Record Has Been Saved";
                    }
                }
                else
                {
                    // On update the key comes from the model rather than from a new max-plus-one
                    // lookup.
                    MaxSrNo = model.POLICY_ID;
                    // POLICY_ID, CREATED_BY and CREATION_DATE are also placed in the value list
                    // passed to UpdateRecord, together with the shared columns.
                    objCollection.Add(new OracleParameter("POLICY_ID", MaxSrNo));
                    objCollection.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    objCollection.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                    // These four columns together identify the policy row being updated.
                    List<OracleParameter> objCollectionWhere = new List<OracleParameter>();
                    objCollectionWhere.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                    objCollectionWhere.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                    objCollectionWhere.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                    objCollectionWhere.Add(new OracleParameter("POLICY_ID", MaxSrNo));

                    DB.UpdateRecord("AM_AGT_VALIDATION_POLICY_T", objCollection.ToArray(), objCollectionWhere.ToArray(), command);
                    Message = "Record Has Been Updated";
                }
            });

            // The body runs here. Message has one of its three texts afterwards, depending on the
            // path taken.
            Transaction.ExecuteTransaction(body);

            return Message;
        }

        /*
        * To delete data from database
        * */
        public string DeleteValidationPolicyRecord(AgentCompensationModel model)
        {
            TransactionHandler Transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                // DeletePolicyChild gets the transaction's command, so all of its statements share
                // this one transaction.
                DeletePolicyChild(model, command);
            });

            Transaction.ExecuteTransaction(body);

            // The returned text is fixed and does not depend on how many rows were removed.
            return "Record Has Been Deleted";
        }

        /*
        * To get Agent L1 Contribution Targets
        * */
        public DataTable GetAgtL1ContributionTargets(CommonParamsDataModel model)
        {
            // DESIGNATION joins the description and the level into one label. For example,
            // description "Manager" and level 3 give "Manager(Level: 3)". If either left join
            // finds nothing, the concatenation uses null parts.
            StringBuilder sbSQLQuery = new StringBuilder("SELECT AGCT.RECORD_ID,ADT.DESIGNATION_LEVEL,ADT.DESIGNATION_NAME,AGCT.CONTRIBUTION_TARGET_TYPE,AGCT.FREQEUNCY_MODE,AGCT.NO_OF_CASES,AGCT.CONTRIBUTION,AGCT.DESIGNATION_LEVEL,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION,");
            sbSQLQuery.Append(" AACPT.CONTRIBUTION_1,AACPT.NO_OF_CASES_1,AACPT.CONTRIBUTION_2,AACPT.NO_OF_CASES_2,AACPT.CONTRIBUTION_3,AACPT.NO_OF_CASES_3,AACPT.CONTRIBUTION_4,AACPT.NO_OF_CASES_4,AACPT.CONTRIBUTION_5,AACPT.NO_OF_CASES_5,AACPT.CONTRIBUTION_6,AACPT.NO_OF_CASES_6,AACPT.CONTRIBUTION_7,AACPT.NO_OF_CASES_7,AACPT.CONTRIBUTION_8,AACPT.NO_OF_CASES_8,AACPT.CONTRIBUTION_9,AACPT.NO_OF_CASES_9,AACPT.CONTRIBUTION_10,AACPT.NO_OF_CASES_10,AACPT.CONTRIBUTION_11,AACPT.NO_OF_CASES_11,AACPT.CONTRIBUTION_12,AACPT.NO_OF_CASES_12");
            sbSQLQuery.Append(" FROM AM_L1_AGT_CONT_TARGETS_T AGCT LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_LEVEL=ADT.DESIGNATION_ID");
            // This left join keeps targets that have no per-period row, and their twelve slot
            // pairs come back null. The full five-part key, including RECORD_ID, links a target to
            // its per-period row.
            sbSQLQuery.Append(" LEFT JOIN AM_AGENT_CONTR_PROMOTION_T AACPT ON AGCT.ORG_ID =AACPT.ORG_ID AND AGCT.CHANNEL_ID=AACPT.CHANNEL_ID AND AGCT.MODEL_ID =AACPT.MODEL_ID AND AGCT.POLICY_ID=AACPT.POLICY_ID AND AGCT.RECORD_ID=AACPT.RECORD_ID");
            // The description is looked up in two steps. First the setup header named
            // 'DESIGNATION' for the given application is found. Then the detail row whose
            // ABBREVIATION equals the designation name is taken.
            sbSQLQuery.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = ").Append(model.ApplicationId);
            sbSQLQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            sbSQLQuery.Append(" WHERE AGCT.ORG_ID = ").Append(model.OrgId).Append(" AND AGCT.CHANNEL_ID = ").Append(model.ChannelId).Append(" AND AGCT.MODEL_ID = ").Append(model.ModelId).Append(" AND AGCT.POLICY_ID = ").Append(model.PolicyId);
            // TO_NUMBER sorts the levels by number rather than as text, so level 2 comes before
            // level 10.
            sbSQLQuery.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");

            // No command is passed, so this read runs on its own and not inside a save
            // transaction.
            return DB.ExecuteQuery(sbSQLQuery.ToString());
        }

        /*
        * To get Agent L1 Persistancy Targets
        * */
        public DataTable GetAgtL1PersistancyTargets(AgentCompensationModel model)
        {
            // Each row gives a designation's year number and persistency percentage, labelled the
            // same way as in the contribution query.
            StringBuilder sbSQLQuery = new StringBuilder("SELECT AGCT.RECORD_ID,ADT.DESIGNATION_LEVEL,AGCT.DESIGNATION_LEVEL,ADT.DESIGNATION_NAME,AGCT.YEAR_NUMBER,AGCT.PERSISTANCY_PERCENTAGE,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION FROM");
            sbSQLQuery.Append(" AM_L1_AGT_PERS_TARGETS_T AGCT LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_LEVEL=ADT.DESIGNATION_ID");
            sbSQLQuery.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = ").Append(model.ApplicationId);
            sbSQLQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            sbSQLQuery.Append(" WHERE AGCT.ORG_ID = ").Append(model.ORG_ID).Append(" AND AGCT.CHANNEL_ID = ").Append(model.CHANNEL_ID).Append(" AND AGCT.MODEL_ID = ").Append(model.MODEL_ID).Append(" AND AGCT.POLICY_ID = ").Append(model.POLICY_ID);
            sbSQLQuery.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(sbSQLQuery.ToString());
        }

        /*
        * To get Agent L1 Promotion Targets
        * */
        public DataTable GetAgtL1PromotionTargets(AgentCompensationModel model)
        {
            // Promotion master rows are shown with their channel and model names. DESIGNATION_FROM
            // is resolved to a designation and its level.
            StringBuilder sbSQLQuery = new StringBuilder("SELECT APMT.ORG_ID,APMT.CHANNEL_ID,ADCT.CHANNEL_NAME,APMT.MODEL_ID,ACMT.MODEL_NAME,APMT.POLICY_ID,APMT.DESIGNATION_FROM,ADT.DESIGNATION_NAME,ADT.DESIGNATION_LEVEL,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION FROM AM_L1_AGT_PROMOTION_MST_T APMT");
            // The outer joins keep master rows even when the channel, model or designation lookup
            // finds nothing. In that case the name columns are null.
            sbSQLQuery.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON APMT.ORG_ID = ADCT.ORG_ID AND APMT.CHANNEL_ID = ADCT.CHANNEL_ID");
            sbSQLQuery.Append(" LEFT OUTER JOIN AM_CHANNEL_MODEL_T ACMT ON APMT.ORG_ID = ACMT.ORG_ID AND APMT.CHANNEL_ID = ACMT.CHANNEL_ID AND APMT.MODEL_ID = ACMT.MODEL_ID");
            sbSQLQuery.Append(" LEFT OUTER JOIN AM_DESIGNATION_T ADT ON APMT.ORG_ID=ADT.ORG_ID AND APMT.DESIGNATION_FROM = ADT.DESIGNATION_ID");
            sbSQLQuery.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON APMT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = ").Append(model.ApplicationId);
            sbSQLQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            sbSQLQuery.Append(" WHERE APMT.ORG_ID = ").Append(model.ORG_ID).Append(" AND APMT.CHANNEL_ID = ").Append(model.CHANNEL_ID).Append(" AND APMT.MODEL_ID = ").Append(model.MODEL_ID).Append(" AND APMT.POLICY_ID = ").Append(model.POLICY_ID);
            // The rows are ordered by the level of the source designation, numerically.
            sbSQLQuery.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(sbSQLQuery.ToString());
        }

        /*
        * To save data to database
        * */
        public string SaveAgtL1ContributionTargets(AgentCompensationModel model)
        {
            // Set on each path inside the delegate and returned after the transaction.
            string Message = "";
            int MaxSrNo = 0;

            TransactionHandler Transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                StringBuilder sbSQLQuery = new StringBuilder();

                // A RECORD_ID above zero edits that target row. Zero or a negative value leads to
                // the duplicate check and an insert.
                if (model.RECORD_ID > 0)
                {
                    // Text values have every single quote doubled before being placed between
                    // quotes. For example, a'b becomes a''b.
                    sbSQLQuery.Append("UPDATE AM_L1_AGT_CONT_TARGETS_T SET CONTRIBUTION_TARGET_TYPE='").Append((model.CONTRIBUTION_TARGET_TYPE ?? "").Replace("'", "''")).Append("',FREQEUNCY_MODE='").Append((model.FREQEUNCY_MODE ?? "").Replace("'", "''")).Append("',NO_OF_CASES=");
                    sbSQLQuery.Append(model.NO_OF_CASES).Append(",CONTRIBUTION=").Append(model.CONTRIBUTION).Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    // The update is limited by the model's WHERE text together with the RECORD_ID.
                    // DBSyntax supplies the database's current-date expression for
                    // LAST_UPDATE_DATE.
                    sbSQLQuery.Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND RECORD_ID=").Append(model.RECORD_ID);

                    DB.ExecuteDML(sbSQLQuery.ToString(), command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // Any row returned means that DESIGNATION_LEVEL is already present under the
                    // model's WHERE conditions, so no second target is added for it.
                    DataTable dtRecord = CheckAgtL1ContributionRecord(model, command);
                    if (dtRecord.Rows.Count > 0)
                    {
                        // The duplicate case only sets the message. The average-contribution step
                        // below is skipped for it.
                        Message = " Designation Level Already Exists";
                    }
                    else
                    {
                        StringBuilder sbQuery = new StringBuilder();
                        // The record ID uses the same per-organisation max-plus-one scheme as
                        // POLICY_ID.
                        sbQuery.Append("SELECT " + DBSyntax.NVL + "(max(RECORD_ID),0)+1 FROM AM_L1_AGT_CONT_TARGETS_T WHERE ORG_ID =").Append(model.ORG_ID);
                        MaxSrNo = Convert.ToInt32(DB.ExecuteQuery(sbQuery.ToString(), command).Rows[0][0].ToString());
                        // The new ID is written back to the model because the average-contribution
                        // step checks RECORD_ID > 0 and uses it as the key of the per-period row.
                        // Without this line a new record would skip that step.
                        model.RECORD_ID = MaxSrNo;

                        sbSQLQuery.Append("INSERT INTO AM_L1_AGT_CONT_TARGETS_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,RECORD_ID,DESIGNATION_LEVEL,CONTRIBUTION_TARGET_TYPE,FREQEUNCY_MODE,NO_OF_CASES,CONTRIBUTION,CREATED_BY,CREATION_DATE)");
                        sbSQLQuery.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(MaxSrNo).Append(",'").Append((Convert.ToString(model.DESIGNATION_LEVEL) ?? "").Replace("'", "''"));
                        sbSQLQuery.Append("','").Append((model.CONTRIBUTION_TARGET_TYPE ?? "").Replace("'", "''")).Append("','").Append((model.FREQEUNCY_MODE ?? "").Replace("'", "''")).Append("',");
                        sbSQLQuery.Append(model.NO_OF_CASES).Append(",").Append(model.CONTRIBUTION).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");

                        // The insert and the max-plus-one lookup above run on the same command,
                        // inside one transaction.
                        DB.ExecuteDML(sbSQLQuery.ToString(), command);
                        Message = "Record Has Been Saved";
                    }
                }

                //To Insert in Agent Average Contribution if Target type is Average
                if (model.CONTRIBUTION_TARGET_TYPE == ProjectGlobalValues.CONTRIBUTION_TARGET_TYPE_AVERAGE && model.RECORD_ID > 0)
                {
                    // This runs after both a successful update and a successful insert. An edited
                    // average-type target therefore also refreshes its per-period slots.
                    InsertInAgentAverageContribution(model, command);
                }
            });
            Transaction.ExecuteTransaction(body);

            return Message;
        }

        /*
        * To Check Repeting record entry
        * */
        public DataTable CheckAgtL1ContributionRecord(AgentCompensationModel model, OracleCommand command)
        {
            // The method returns the matching rows rather than a bool, and the caller tests
            // Rows.Count. Quotes in the level text are doubled in the same way as elsewhere.
            StringBuilder sbSQLQuery = new StringBuilder("SELECT DESIGNATION_LEVEL FROM AM_L1_AGT_CONT_TARGETS_T ");
            sbSQLQuery.Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_LEVEL = '").Append((Convert.ToString(model.DESIGNATION_LEVEL) ?? "").Replace("'", "''")).Append("'");
            return DB.ExecuteQuery(sbSQLQuery.ToString(), command);
        }

        /// <summary>
        /// Converts a frequency mode into the number of periods per year: annual 1, half-year 2,
        /// quarter 4, month 12. Any other value gives 0, and then the slot-filling loops write no
        /// values.
        /// </summary>
        public int GetNoOfRecordsOnFrequencyMode(string FrequemcyMode)
        {
            if (FrequemcyMode == ProjectGlobalValues.FREQUENCY_MODE_ANNUAL)
                return 1;
            else if (FrequemcyMode == ProjectGlobalValues.FREQUENCY_MODE_HALF_YEAR)
                return 2;
            else if (FrequemcyMode == ProjectGlobalValues.FREQUENCY_MODE_QUATER)
                return 4;
            else if (FrequemcyMode == ProjectGlobalValues.FREQUENCY_MODE_MONTH)
                return 12;
            else
                return 0;
        }

        /// <summary>
        /// To Get Agent Individual Contribution
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public DataTable GetAgentIndividualContribution(AgentCompensationModel model, OracleCommand command)
        {
            // The rows returned here are used only through Rows.Count, to choose between UPDATE
            // and INSERT.
            StringBuilder sbSQLQuery = new StringBuilder("SELECT * FROM AM_AGENT_CONTR_PROMOTION_T").Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND RECORD_ID=").Append(model.RECORD_ID);
            DataTable dtRecord = DB.ExecuteQuery(sbSQLQuery.ToString(), command);
            return dtRecord;
        }

        /// <summary>
        /// To Insert in Agent Average Contribution
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool InsertInAgentAverageContribution(AgentCompensationModel model, OracleCommand command)
        {
            // Start works out to 12 - (12 - n) = n, so it always equals NoOfInserts. For example,
            // quarterly gives n = 4, EmptySlot 8 and Start 4.
            int NoOfInserts = GetNoOfRecordsOnFrequencyMode(model.FREQEUNCY_MODE);
            int EmptySlot = 12 - NoOfInserts;
            int Start = 12 - EmptySlot;
            StringBuilder sbSQLQuery = new StringBuilder("");
            StringBuilder strInsertSql = new StringBuilder("");
            StringBuilder strInsertValues = new StringBuilder("");

            // If a per-period row already exists for this record it is updated; otherwise a new
            // one is inserted.
            if (GetAgentIndividualContribution(model, command).Rows.Count > 0)
            {
                // The audit columns come first in the SET list, so every slot assignment appended
                // below can start with a comma.
                sbSQLQuery.Append("UPDATE AM_AGENT_CONTR_PROMOTION_T SET LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                sbSQLQuery.Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                // Slots 1 to n all receive the same contribution and case count. For quarterly,
                // CONTRIBUTION_1 to CONTRIBUTION_4 each get model.CONTRIBUTION.
                for (int i = 1; i <= NoOfInserts; i++)
                {
                    sbSQLQuery.Append(",CONTRIBUTION_").Append(i).Append("=").Append(model.CONTRIBUTION);
                    sbSQLQuery.Append(",NO_OF_CASES_").Append(i).Append("=").Append(model.NO_OF_CASES);
                }

                // The loop index runs from Start up to 11, which writes slots Start + 1 to 12 as
                // NULL. This clears values left from an earlier, more frequent mode. For example,
                // moving from monthly to quarterly clears slots 5 to 12, and a mode that maps to 0
                // clears all twelve.
                for (int i = Start; i < 12; i++)
                {
                    sbSQLQuery.Append(",CONTRIBUTION_").Append(i + 1).Append("=").Append("NULL");
                    sbSQLQuery.Append(",NO_OF_CASES_").Append(i + 1).Append("=").Append("NULL");
                }
                sbSQLQuery.Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND RECORD_ID=").Append(model.RECORD_ID);
            }
            else
            {
                // The insert names only the key columns, the audit columns and the n filled slots.
                // The slots after n are left out of the column list.
                strInsertSql.Append("INSERT INTO AM_AGENT_CONTR_PROMOTION_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,RECORD_ID,CREATED_BY,CREATION_DATE");
                strInsertValues.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.RECORD_ID).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax());
                for (int i = 1; i <= NoOfInserts; i++)
                {
                    strInsertSql.Append(",CONTRIBUTION_").Append(i).Append(",NO_OF_CASES_").Append(i);
                    strInsertValues.Append(",").Append(model.CONTRIBUTION).Append(",").Append(model.NO_OF_CASES);
                }

                strInsertSql.Append(")");
                strInsertValues.Append(")");
                // Append returns strInsertSql itself, so sbSQLQuery now refers to the combined
                // column list and VALUES text.
                sbSQLQuery = strInsertSql.Append(strInsertValues);
            }
            DB.ExecuteDML(sbSQLQuery.ToString(), command);
            // Returns true once the DML call returns, whichever statement was run.
            return true;
        }

        /// <summary>
        /// To Insert a row in Agent Individual Contribution
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string InsertInAgentIndividualContribution(AgentCompensationModel model)
        {
            string Message = "";

            TransactionHandler Transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                // Each slot value is keyed by its column name, so the loops below can fetch a
                // value by building the name from the slot number.
                Dictionary<string, int> Individual_Contribution = new Dictionary<string, int>();
                Individual_Contribution.Add("CONTRIBUTION_1", model.CONTRIBUTION_1);
                Individual_Contribution.Add("CONTRIBUTION_2", model.CONTRIBUTION_2);
                Individual_Contribution.Add("CONTRIBUTION_3", model.CONTRIBUTION_3);
                Individual_Contribution.Add("CONTRIBUTION_4", model.CONTRIBUTION_4);
                Individual_Contribution.Add("CONTRIBUTION_5", model.CONTRIBUTION_5);
                Individual_Contribution.Add("CONTRIBUTION_6", model.CONTRIBUTION_6);
                Individual_Contribution.Add("CONTRIBUTION_7", model.CONTRIBUTION_7);
                Individual_Contribution.Add("CONTRIBUTION_8", model.CONTRIBUTION_8);
                Individual_Contribution.Add("CONTRIBUTION_9", model.CONTRIBUTION_9);
                Individual_Contribution.Add("CONTRIBUTION_10", model.CONTRIBUTION_10);
                Individual_Contribution.Add("CONTRIBUTION_11", model.CONTRIBUTION_11);
                Individual_Contribution.Add("CONTRIBUTION_12", model.CONTRIBUTION_12);

                Dictionary<string, int> No_Of_Cases = new Dictionary<string, int>();
                No_Of_Cases.Add("NO_OF_CASES_1", model.NO_OF_CASES_1);
                No_Of_Cases.Add("NO_OF_CASES_2", model.NO_OF_CASES_2);
                No_Of_Cases.Add("NO_OF_CASES_3", model.NO_OF_CASES_3);
                No_Of_Cases.Add("NO_OF_CASES_4", model.NO_OF_CASES_4);
                No_Of_Cases.Add("NO_OF_CASES_5", model.NO_OF_CASES_5);
                No_Of_Cases.Add("NO_OF_CASES_6", model.NO_OF_CASES_6);
                No_Of_Cases.Add("NO_OF_CASES_7", model.NO_OF_CASES_7);
                No_Of_Cases.Add("NO_OF_CASES_8", model.NO_OF_CASES_8);
                No_Of_Cases.Add("NO_OF_CASES_9", model.NO_OF_CASES_9);
                No_Of_Cases.Add("NO_OF_CASES_10", model.NO_OF_CASES_10);
                No_Of_Cases.Add("NO_OF_CASES_11", model.NO_OF_CASES_11);
                No_Of_Cases.Add("NO_OF_CASES_12", model.NO_OF_CASES_12);

                StringBuilder sbSQLQuery = new StringBuilder();
                StringBuilder strInsertSql = new StringBuilder();
                StringBuilder strInsertValues = new StringBuilder();

                // As in the average path, start ends up equal to no_of_records, so the filled and
                // cleared ranges meet with no gap.
                int no_of_records = GetNoOfRecordsOnFrequencyMode(model.FREQEUNCY_MODE);
                int empty_slot = 12 - no_of_records;
                int start = 12 - empty_slot;

                // An existing per-period row for this record is updated; otherwise a new one is
                // inserted.
                if (GetAgentIndividualContribution(model, command).Rows.Count > 0)
                {
                    sbSQLQuery.Append("UPDATE AM_AGENT_CONTR_PROMOTION_T SET LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    sbSQLQuery.Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                    // The loop is zero-based, and i + 1 forms both the column number and the
                    // dictionary key. Each slot takes its own value from the model rather than one
                    // shared value.
                    for (int i = 0; i < no_of_records; i++)
                    {
                        sbSQLQuery.Append(",CONTRIBUTION_" + (i + 1).ToString()).Append("=").Append(Individual_Contribution["CONTRIBUTION_" + (i + 1).ToString()]);
                        sbSQLQuery.Append(",NO_OF_CASES_" + (i + 1).ToString()).Append("=").Append(No_Of_Cases["NO_OF_CASES_" + (i + 1).ToString()]);
                    }

                    // Slots after the mode's period count are set to NULL. For half-year mode that
                    // is slots 3 to 12.
                    for (int i = start; i < 12; i++)
                    {
                        sbSQLQuery.Append(",CONTRIBUTION_" + (i + 1).ToString()).Append("=").Append("NULL");
                        sbSQLQuery.Append(",NO_OF_CASES_" + (i + 1).ToString()).Append("=").Append("NULL");
                    }
                    sbSQLQuery.Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND RECORD_ID=").Append(model.RECORD_ID);

                    Message = "Record Has Been Updated";
                }
                else
                {
                    // Only the filled slots are named in the insert's column list.
                    strInsertSql.Append("INSERT INTO AM_AGENT_CONTR_PROMOTION_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,RECORD_ID,CREATED_BY,CREATION_DATE");
                    strInsertValues.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.RECORD_ID).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax());
                    for (int i = 0; i < no_of_records; i++)
                    {
                        strInsertSql.Append(",CONTRIBUTION_" + (i + 1).ToString()).Append(",NO_OF_CASES_" + (i + 1).ToString());
                        strInsertValues.Append(",").Append(Individual_Contribution["CONTRIBUTION_" + (i + 1).ToString()]).Append(",").Append(No_Of_Cases["NO_OF_CASES_" + (i + 1).ToString()]);
                    }
                    strInsertSql.Append(")");
                    strInsertValues.Append(")");
                    sbSQLQuery = strInsertSql.Append(strInsertValues);

                    Message = "Record Has Been Updated";
                }
                // Exactly one statement is run: the UPDATE or the INSERT, whichever the branch
                // above built.
                DB.ExecuteDML(sbSQLQuery.ToString(), command);
            });

            // The body runs inside the handler's transaction. The message is returned after it
            // finishes.
            Transaction.ExecuteTransaction(body);

            return Message;
        }
    }
}
