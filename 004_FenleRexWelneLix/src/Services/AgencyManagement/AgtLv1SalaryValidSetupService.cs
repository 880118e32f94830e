/*
 * Computes level-one agent salary and allowances for one organisation, partner, channel and model,
 * stores them as a header row with detail rows, and reads them back for lookup, grid, spreadsheet
 * and BI screens. GetRecords builds one large Oracle query that totals each agent's credited
 * contribution, joins a persistency figure, and matches both against salary slabs.
 * SaveProcessMaster writes or rewrites the header in AM_LV1_SLRY_HEADER_T, then SaveChildProcess
 * reruns GetRecords on the same OracleCommand and inserts one detail row per result into
 * AM_LV1_SLRY_DETAIL_T. Later calls read those rows, change the lock or post flag on the header,
 * or pivot the detail rows into one row per agent.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using System.Web;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    /// <summary>
    /// Holds no fields, so every method depends only on the CommonParamsDataModel it is given and,
    /// for the save path, the OracleCommand shared across one transaction body.
    /// </summary>
    public class AgtLv1SalaryValidSetupService
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Brien becomes O''Brien; null stays null and is appended as nothing by StringBuilder.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region SELECT QUERY FOR SIXTEENTH SCREEN
        /// <summary>
        /// Returns one row per agent and matching salary slab line, built from three inline views:
        /// QRYA for contribution totals, QRYB for persistency, QRYC for slab ranges and amounts. It
        /// takes the caller's command so that SaveChildProcess can run it inside the same
        /// transaction as the header write.
        /// </summary>
        public DataTable GetRecords(CommonParamsDataModel model, OracleCommand command)
        {
            // The dates are quoted once here because they are spliced into TO_DATE literals both
            // in QRYA and in every QRYB branch.
            string fromDate = EscapeSql(model.FromDate);
            string toDate = EscapeSql(model.ToDate);
            StringBuilder sqlSelect = new StringBuilder("SELECT QRYA.PAID_CONTRIBUTION,QRYB.PERSISTENCY_PERCENTAGE,QRYC.COMPENSATION_TYPE,QRYC.AMOUNT,QRYA.PARTNER_ID,QRYA.MODEL_ID,");
            sqlSelect.Append(" QRYA.CHANNEL_ID,QRYA.DESIGNATION_ID,QRYA.AGENT_ID,QRYA.PLAN_COUNT,QRYC.POLICY_ID,QRYC.PERSISTENCY_FROM,QRYC.PERSISTENCY_TO");
            // Credited contribution per row is the gross amount times a percentage that depends on
            // ALLOCATION_ID, divided by 100, then summed per agent; for example gross 1000 with
            // ALLOCATION_ID 1 and BUS_CREDIT_REGULAR 80 adds 1000 × 80 / 100 = 800. NVL turns
            // missing values into zero, so a row with no gross or no credit adds nothing.
            sqlSelect.Append(" FROM (SELECT SUM(NVL(IPCT.GROSS_CONTRIBUTION,0)*CASE WHEN IPCT.ALLOCATION_ID=1 THEN NVL(IPCT.BUS_CREDIT_REGULAR,0) ELSE NVL(IPCT.BUS_CREDIT_ADHOC,0) END /100) AS PAID_CONTRIBUTION,");
            sqlSelect.Append(" COUNT(DISTINCT(IDHT.MASTER_REF_NO)) PLAN_COUNT,IPCT.ORG_ID,IPCT.AGENT_ID,IDHT.PARTNER_ID,IPCT.CHANNEL_ID,IPCT.MODEL_ID,IPCT.DESIGNATION_ID, ");
            sqlSelect.Append(" IDHT.PARTNER_BRANCH_ID,ISPH.PERSISTENCY_BASIS FROM IL_DOC_ALLOC_DTL_COMM_T IPCT LEFT OUTER JOIN IL_DOC_HEADER_T IDHT ON IPCT.ORG_ID = IDHT.ORG_ID");
            sqlSelect.Append(" AND IPCT.BRANCH_ID=IDHT.BRANCH_ID AND IPCT.MAIN_PRODUCT_CODE = IDHT.MAIN_PRODUCT_CODE AND IPCT.SUB_PRODUCT_CODE = IDHT.SUB_PRODUCT_CODE ");
            sqlSelect.Append(" AND IPCT.TAKAFUL_TYPE = IDHT.TAKAFUL_TYPE AND IPCT.DOCUMENT_TYPE = IDHT.DOCUMENT_TYPE AND IPCT.DOCUMENT_NO = IDHT.DOCUMENT_NO ");
            sqlSelect.Append(" AND IPCT.RECORD_TYPE = IDHT.RECORD_TYPE AND IPCT.DOCUMENT_YEAR = IDHT.DOCUMENT_YEAR AND IPCT.ISSUE_COUNT = IDHT.ISSUE_COUNT ");
            sqlSelect.Append(" AND IPCT.ENDORSEMENT_NO = IDHT.ENDORSEMENT_NO AND IPCT.APPLICATION_ID = IDHT.APPLICATION_ID LEFT OUTER JOIN IL_SUB_PROD_COMM_SETUPHD_T ISPH ");
            sqlSelect.Append(" ON IDHT.ORG_ID = ISPH.ORG_ID AND IDHT.MAIN_PRODUCT_CODE = ISPH.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = ISPH.SUB_PRODUCT_CODE ");
            sqlSelect.Append(" AND IDHT.CHANNEL_ID = ISPH.CHANNEL_ID AND IDHT.MODEL_ID = ISPH.MODEL_ID WHERE IPCT.ORG_ID = ").Append(model.OrgId).Append(" AND DESIGNATION_LEVEL=1 ");
            // Only transactions dated less than 12 months after the header's COMM_DATE are
            // counted, and the header must belong to the requested partner, channel and model.
            sqlSelect.Append(" AND MONTHS_BETWEEN(IPCT.TRANSACTION_DATE,IDHT.COMM_DATE) < 12 AND IDHT.ORG_ID =").Append(model.OrgId).Append(" AND IDHT.PARTNER_ID=").Append(model.PartnerId).Append(" AND IDHT.CHANNEL_ID =").Append(model.ChannelId).Append(" AND IDHT.MODEL_ID=").Append(model.ModelId);
            // The date range is applied only when both dates are given; with either missing, every
            // qualifying transaction is totalled regardless of date.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                sqlSelect.Append(" AND IPCT.TRANSACTION_DATE BETWEEN TO_DATE('").Append(fromDate).Append("','dd/MM/yyyy') AND TO_DATE('").Append(toDate).Append("','dd/MM/yyyy')");
            }
            // The grouping keys are the columns later used to join QRYB and QRYC and to filter by
            // partner branch, so they must stay in step with those joins.
            sqlSelect.Append(" GROUP BY IPCT.ORG_ID,IDHT.PARTNER_ID,IPCT.CHANNEL_ID,IPCT.MODEL_ID,IPCT.AGENT_ID,IPCT.DESIGNATION_ID,IDHT.PARTNER_BRANCH_ID,ISPH.PERSISTENCY_BASIS) QRYA ");
            // PersistencyType picks the persistency table and the key width of the QRYB join: P
            // joins on organisation, partner and agent; A on organisation and agent; M adds
            // channel and model; C adds channel only. Every branch reads PERSISTENCY_YEAR 2 for
            // the process year taken from the year part of ToDate.
            if (model.PersistencyType == "P")
            {
                sqlSelect.Append(" LEFT JOIN (SELECT ORG_ID,PARTNER_ID,AGENT_ID,PERSISTENCY_YEAR,PERSISTENCY_PERCENTAGE,CONTRIBUTION_PERS_PERCENTAGE FROM AM_AGENT_PERSISTENCY_LV2_T ");
                sqlSelect.Append(" WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=2 AND PARTNER_ID=").Append(model.PartnerId).Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE('" + toDate + "', 'dd/MM/yyyy'))").Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.PARTNER_ID=QRYB.PARTNER_ID ");
                sqlSelect.Append(" AND QRYA.AGENT_ID=QRYB.AGENT_ID");
            }
            else if (model.PersistencyType == "A")
            {
                sqlSelect.Append(" LEFT JOIN (SELECT ORG_ID,AGENT_ID,PERSISTENCY_YEAR,PERSISTENCY_PERCENTAGE,CONTRIBUTION_PERS_PERCENTAGE FROM AM_AGENT_PERSISTENCY_LV1_T ");
                sqlSelect.Append(" WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=2 AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE('" + toDate + "', 'dd/MM/yyyy'))").Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID ");
                sqlSelect.Append(" AND QRYA.AGENT_ID=QRYB.AGENT_ID");
            }
            else if (model.PersistencyType == "M")
            {
                sqlSelect.Append(" LEFT JOIN (SELECT ORG_ID,PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID,PERSISTENCY_YEAR,PERSISTENCY_PERCENTAGE,CONTRIBUTION_PERS_PERCENTAGE FROM AM_AGENT_PERSISTENCY_T ");
                sqlSelect.Append(" WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=2 AND PARTNER_ID=").Append(model.PartnerId).Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" AND MODEL_ID=").Append(model.ModelId).Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE('" + toDate + "', 'dd/MM/yyyy'))").Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.PARTNER_ID=QRYB.PARTNER_ID AND QRYA.CHANNEL_ID=QRYB.CHANNEL_ID AND QRYA.MODEL_ID=QRYB.MODEL_ID ");
                sqlSelect.Append(" AND QRYA.AGENT_ID=QRYB.AGENT_ID");
            }
            else if (model.PersistencyType == "C")
            {
                sqlSelect.Append(" LEFT JOIN (SELECT ORG_ID,PARTNER_ID,CHANNEL_ID,AGENT_ID,PERSISTENCY_YEAR,PERSISTENCY_PERCENTAGE,CONTRIBUTION_PERS_PERCENTAGE FROM AM_AGENT_PERSISTENCY_LV3_T ");
                sqlSelect.Append(" WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=2 AND PARTNER_ID=").Append(model.PartnerId).Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" AND PROCESS_YEAR=").Append("EXTRACT(YEAR FROM TO_DATE('" + toDate + "', 'dd/MM/yyyy'))").Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.PARTNER_ID=QRYB.PARTNER_ID AND QRYA.CHANNEL_ID=QRYB.CHANNEL_ID");
                sqlSelect.Append(" AND QRYA.AGENT_ID=QRYB.AGENT_ID");
            }
            // QRYC pairs each salary slab with its persistency bands through RECORD_ID =
            // MASTER_RECORD_ID, and keeps only policies mapped to a partner in
            // AM_PARTNER_POLICY_MAP_T, which is where its PARTNER_ID comes from.
            sqlSelect.Append(" INNER JOIN (SELECT ASVT.DESIGNATION_LEVEL DESIGNATION_ID,ASVT.CONTRIBUTION_FROM,ASVT.CONTRIBUTION_TO,ASPT.PERSISTENCY_FROM,ASPT.PERSISTENCY_TO,ASPT.COMPENSATION_TYPE, ");
            sqlSelect.Append(" ASPT.AMOUNT,ASVT.CHANNEL_ID,ASVT.MODEL_ID,ASVT.POLICY_ID,APPMT.PARTNER_ID,ASVT.ORG_ID FROM AM_L1_AGT_SALARY_VALID_T ASVT LEFT JOIN AM_L1_AGT_SALARY_PERS_T ASPT ON ");
            sqlSelect.Append(" ASVT.ORG_ID=ASPT.ORG_ID AND ASVT.CHANNEL_ID=ASPT.CHANNEL_ID AND ASVT.MODEL_ID=ASPT.MODEL_ID AND ASVT.POLICY_ID=ASPT.POLICY_ID AND ASVT.DESIGNATION_LEVEL=ASPT.DESIGNATION_LEVEL ");
            sqlSelect.Append(" AND ASVT.RECORD_ID=ASPT.MASTER_RECORD_ID INNER JOIN AM_PARTNER_POLICY_MAP_T APPMT ON ASVT.ORG_ID=APPMT.ORG_ID AND ASVT.CHANNEL_ID=APPMT.CHANNEL_ID AND ASVT.MODEL_ID=APPMT.MODEL_ID");
            sqlSelect.Append(" AND ASVT.POLICY_ID=APPMT.POLICY_ID ORDER BY ASVT.DESIGNATION_LEVEL,CONTRIBUTION_FROM,PERSISTENCY_FROM ) QRYC ON QRYA.ORG_ID=QRYC.ORG_ID AND QRYA.PARTNER_ID=QRYC.PARTNER_ID ");
            // An agent matches a slab only when the agent's designation equals the slab's level
            // and the credited contribution falls inside CONTRIBUTION_FROM to CONTRIBUTION_TO,
            // both ends inclusive.
            sqlSelect.Append(" AND QRYA.CHANNEL_ID=QRYC.CHANNEL_ID AND QRYA.MODEL_ID=QRYC.MODEL_ID AND QRYA.DESIGNATION_ID=QRYC.DESIGNATION_ID AND QRYA.PAID_CONTRIBUTION BETWEEN QRYC.CONTRIBUTION_FROM AND QRYC.CONTRIBUTION_TO ");
            // PERSISTENCY_BASIS from the product setup chooses which persistency figure is tested:
            // P uses PERSISTENCY_PERCENTAGE, anything else uses CONTRIBUTION_PERS_PERCENTAGE. A
            // row where the chosen figure is null cannot satisfy BETWEEN, so the inner join drops
            // that agent.
            sqlSelect.Append(" AND CASE WHEN QRYA.PERSISTENCY_BASIS='P' THEN QRYB.PERSISTENCY_PERCENTAGE ELSE QRYB.CONTRIBUTION_PERS_PERCENTAGE END BETWEEN QRYC.PERSISTENCY_FROM AND PERSISTENCY_TO");
            sqlSelect.Append(" WHERE QRYA.ORG_ID =").Append(model.OrgId).Append("AND QRYA.PARTNER_ID=").Append(model.PartnerId).Append("AND QRYA.CHANNEL_ID =").Append(model.ChannelId).Append("AND QRYA.MODEL_ID =").Append(model.ModelId);
            // A PartnerBranchId of 0 means all branches, so the branch filter is added only for a
            // non-zero id.
            if (!string.IsNullOrEmpty(model.PartnerBranchId.ToString()) && model.PartnerBranchId != 0)
            {
                sqlSelect.Append(" AND QRYA.PARTNER_BRANCH_ID=").Append(model.PartnerBranchId);
            }
            DataTable table = DB.ExecuteQuery(sqlSelect.ToString(), command);
            return table;
        }
        #endregion
        #region SAVE DATA
        /// <summary>
        /// Saves a salary run inside one transaction body and returns the message text set inside
        /// it; a ProcessId above zero updates that run, otherwise a new run is created.
        /// </summary>
        public string SaveProcessMaster(CommonParamsDataModel model)
        {
            string Message = "";
            int MaxProcessId = 0;
            TransactionHandler handler = new TransactionHandler();

            // Message and MaxProcessId are captured by the lambda and only hold their final values
            // after ExecuteTransaction returns.
            TransactionHandler.TransactionBody txBody = (OracleCommand command) =>
            {
                if (model.ProcessId > 0)
                {
                    // Dates are parsed as dd-MM-yyyy here, and the header stores the same partner,
                    // branch, channel, model and persistency type that GetRecords later reads from
                    // the model.
                    StringBuilder rawUpdate = new StringBuilder("UPDATE AM_LV1_SLRY_HEADER_T SET FROM_DATE = TO_DATE('").Append(EscapeSql(model.FromDate)).Append("', 'dd-MM-yyyy'), TO_DATE = TO_DATE('").Append(EscapeSql(model.ToDate)).Append("', 'dd-MM-yyyy'), PARTNER_ID = ").Append(model.PartnerId).Append(", PARTNER_BRANCH_ID = ").Append(model.PartnerBranchId).Append(", CHANNEL_ID = ").Append(model.ChannelId).Append(", MODEL_ID = ").Append(model.ModelId).Append(", PERSISTENCY_TYPE = '").Append(EscapeSql(model.PersistencyType)).Append("'");
                    // AGENT_ID is only overwritten when an agent is given, so an empty AgentId
                    // leaves the stored agent unchanged; Convert.ToInt32 throws on non-numeric
                    // text.
                    if (!string.IsNullOrEmpty(model.AgentId))
                    {
                        rawUpdate.Append(", AGENT_ID = ").Append(Convert.ToInt32(model.AgentId));
                    }
                    rawUpdate.Append(", LAST_UPDATED_BY = '").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE = ").Append(DBSyntax.GetSysdateSyntax()).Append(" WHERE PROCESS_ID = ").Append(model.ProcessId).Append(" AND ORG_ID = ").Append(model.OrgId);
                    DB.ExecuteDML(rawUpdate.ToString(), command);

                    // Old detail rows are deleted before recomputing so that the run holds only
                    // the rows from this save; reversing the two calls would delete the newly
                    // inserted rows.
                    DeleteChildProcess(model, command);
                    SaveChildProcess(model, command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // The next id is the organisation's highest PROCESS_ID plus one, or 1 when the
                    // organisation has no runs yet; for example a current maximum of 7 gives 8.
                    StringBuilder rawSelect = new StringBuilder("SELECT NVL(MAX(PROCESS_ID), 0) + 1 AS PROCESS_ID FROM AM_LV1_SLRY_HEADER_T WHERE ORG_ID = ").Append(model.OrgId);
                    DataTable dt = DB.ExecuteQuery(rawSelect.ToString(), command);
                    int agentId = 0;
                    // On insert a missing agent is stored as 0 rather than left out.
                    if (!string.IsNullOrEmpty(model.AgentId))
                    {
                        agentId = Convert.ToInt32(model.AgentId);
                    }
                    // MaxProcessId stays 0 if the query returns no rows, and that value is then
                    // inserted.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        MaxProcessId = Convert.ToInt32(dt.Rows[0][0].ToString());
                    }
                    StringBuilder rawInsert = new StringBuilder("INSERT INTO AM_LV1_SLRY_HEADER_T (ORG_ID, PROCESS_ID, FROM_DATE, TO_DATE, PARTNER_ID, PARTNER_BRANCH_ID, CHANNEL_ID, MODEL_ID");
                    // A new header starts with LOCK_FLAG 'N' and records the current user and
                    // database sysdate as both creator and last updater.
                    rawInsert.Append(", AGENT_ID,PERSISTENCY_TYPE, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE, LOCK_FLAG) VALUES (").Append(model.OrgId).Append(", ").Append(MaxProcessId).Append(", ").Append("TO_DATE('").Append(EscapeSql(model.FromDate)).Append("', 'dd-MM-yyyy'), ").Append("TO_DATE('").Append(EscapeSql(model.ToDate)).Append("', 'dd-MM-yyyy'), ").Append(model.PartnerId).Append(", ").Append(model.PartnerBranchId).Append(", ").Append(model.ChannelId).Append(", ").Append(model.ModelId).Append(", ").Append(agentId).Append(", '").Append(EscapeSql(model.PersistencyType)).Append("', '").Append(UserGlobals.GetUserName()).Append("', ").Append(DBSyntax.GetSysdateSyntax()).Append(", '").Append(UserGlobals.GetUserName()).Append("', ").Append(DBSyntax.GetSysdateSyntax()).Append(", 'N')");
                    DB.ExecuteDML(rawInsert.ToString(), command);
                    // The new id is written back to the model before SaveChildProcess because
                    // every detail row takes its PROCESS_ID from model.ProcessId.
                    model.ProcessId = MaxProcessId;

                    SaveChildProcess(model, command);
                    Message = "Record Has Been Saved";
                }
            };
            handler.ExecuteTransaction(txBody);
            return Message;
        }
        /// <summary>
        /// Returns the organisation's highest PROCESS_ID, without the plus one used when saving;
        /// when no run exists the single row holds a null. Unlike the other queries, the
        /// organisation id is sent as a bound parameter.
        /// </summary>
        public DataTable GetProcessId(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new OracleParameter[]{
                new OracleParameter("ORG_ID", model.OrgId)
            };
            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT MAX(PROCESS_ID) PROCESS_ID FROM AM_LV1_SLRY_HEADER_T WHERE ORG_ID =:ORG_ID");
            return DB.ExecuteQuery(sqlQuery.ToString(), oraParam);
        }
        /// <summary>
        /// Reruns the calculation with the same command and writes every returned row as a detail
        /// row of model.ProcessId; an empty result writes nothing.
        /// </summary>
        public void SaveChildProcess(CommonParamsDataModel model, OracleCommand command)
        {
            DataTable dt = GetRecords(model, command);
            if(dt.Rows.Count>0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each null column becomes 0. Convert.ToInt32 rounds fractional values to the
                    // nearest whole number with halves going to the even number, so a credited
                    // contribution of 800.5 is stored as 800 and 801.5 as 802.
                    int designationId = dr["DESIGNATION_ID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["DESIGNATION_ID"]);
                    int partnerId = dr["PARTNER_ID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["PARTNER_ID"]);
                    int modelId = dr["MODEL_ID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["MODEL_ID"]);
                    int agentId = dr["AGENT_ID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["AGENT_ID"]);
                    int policyId = dr["POLICY_ID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["POLICY_ID"]);
                    int channelId = dr["CHANNEL_ID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["CHANNEL_ID"]);
                    // Only PERSISTENCY_PERCENTAGE is read, even when the slab was matched on
                    // CONTRIBUTION_PERS_PERCENTAGE, and it is stored in the
                    // CONTRIBUTION_PERCENTAGE column.
                    int persisConPercent = dr["PERSISTENCY_PERCENTAGE"] == DBNull.Value ? 0 : Convert.ToInt32(dr["PERSISTENCY_PERCENTAGE"]);
                    int compensationTypeId = dr["COMPENSATION_TYPE"] == DBNull.Value ? 0 : Convert.ToInt32(dr["COMPENSATION_TYPE"]);
                    int amount = dr["AMOUNT"] == DBNull.Value ? 0 : Convert.ToInt32(dr["AMOUNT"]);
                    int paidContribution = dr["PAID_CONTRIBUTION"] == DBNull.Value ? 0 : Convert.ToInt32(dr["PAID_CONTRIBUTION"]);
                    int planCount = dr["PLAN_COUNT"] == DBNull.Value ? 0 : Convert.ToInt32(dr["PLAN_COUNT"]);

                    // Organisation and process id come from the model, while the partner, channel,
                    // model, agent, policy and amounts come from the calculated row.
                    StringBuilder sqlInsert = new StringBuilder("INSERT INTO AM_LV1_SLRY_DETAIL_T (ORG_ID, PROCESS_ID, POLICY_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID, AGENT_ID, DESIGNATION_LEVEL, PLAN_COUNT, PAID_CONTRIBUTION, CONTRIBUTION_PERCENTAGE, COMPENSATION_TYPE_ID, COMPENSATION_AMOUNT, CREATED_BY, CREATION_DATE) ").Append("VALUES (").Append(model.OrgId).Append(", ").Append(model.ProcessId).Append(", ").Append(policyId).Append(", ").Append(partnerId).Append(", ").Append(channelId).Append(", ").Append(modelId).Append(", ").Append(agentId).Append(", ").Append(designationId).Append(", ").Append(planCount).Append(", ").Append(paidContribution).Append(", ").Append(persisConPercent).Append(", ").Append(compensationTypeId).Append(", ").Append(amount).Append(", '").Append(UserGlobals.GetUserName()).Append("', ").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                    DB.ExecuteDML(sqlInsert.ToString(), command);
                }                
            }
        }
        /// <summary>
        /// Removes every detail row of the run so a rewrite starts empty; it runs on the caller's
        /// command and so belongs to the same transaction as the header update.
        /// </summary>
        public void DeleteChildProcess(CommonParamsDataModel model, OracleCommand command)
        {
            StringBuilder queryDelete = new StringBuilder("DELETE FROM AM_LV1_SLRY_DETAIL_T WHERE ORG_ID =").Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.ProcessId);
            DB.ExecuteDML(queryDelete.ToString(), command);
        }
        #endregion
        #region SECTION FOR LOOKUP
        /// <summary>
        /// Lists salary run headers with partner, channel, model, agent and branch names; left
        /// joins keep a header even when a name row is missing, leaving that name null.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            StringBuilder sqlQuery = new StringBuilder(" SELECT  ");
            sqlQuery.Append(" APPT.ORG_ID,APPT.PROCESS_ID,APPT.PARTNER_ID,APT.PARTNER_NAME,APPT.CHANNEL_ID,ADCT.CHANNEL_NAME,APPT.MODEL_ID ");
            sqlQuery.Append(" ,ACMT.MODEL_NAME,APPT.LOCK_FLAG,APPT.FROM_DATE,APPT.TO_DATE,APPT.AGENT_ID,AGT.AGENT_NAME,TO_CHAR(APPT.TO_DATE,'dd-MM-yyyy') TO_DATE_DISP,TO_CHAR(APPT.FROM_DATE,'dd-MM-yyyy') FROM_DATE_DISP ");
            sqlQuery.Append("  ,APPT.PARTNER_BRANCH_ID,APBT.PARTNER_BRANCH_NAME,APPT.LOCK_FLAG  ");
            sqlQuery.Append("  FROM AM_LV1_SLRY_HEADER_T APPT  ");
            sqlQuery.Append("  LEFT JOIN AM_PARTNER_T APT ON  ");
            sqlQuery.Append("  APT.PARTNER_ID = APPT.PARTNER_ID AND  ");
            sqlQuery.Append("  APT.ORG_ID = APPT.ORG_ID ");
            sqlQuery.Append("  LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON  ");
            sqlQuery.Append("  ADCT.CHANNEL_ID = APPT.CHANNEL_ID AND  ");
            sqlQuery.Append("  ADCT.ORG_ID = APPT.ORG_ID ");
            sqlQuery.Append("  LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON  ");
            sqlQuery.Append("  ACMT.MODEL_ID = APPT.MODEL_ID AND  ");
            // The model name is matched against the channel found by the previous join, so a
            // header whose channel has no AM_DISTRIBUTION_CHANNEL_T row also gets no model name.
            sqlQuery.Append("  ACMT.CHANNEL_ID=ADCT.CHANNEL_ID AND  ");
            sqlQuery.Append("  ACMT.ORG_ID = APPT.ORG_ID  ");
            sqlQuery.Append("  LEFT JOIN AM_AGENT_T AGT ON  ");
            sqlQuery.Append("  AGT.ORG_ID = APPT.ORG_ID AND  ");
            sqlQuery.Append("  AGT.AGENT_ID = APPT.AGENT_ID ");
            sqlQuery.Append("  LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON  ");
            sqlQuery.Append("  APPT.ORG_ID = APBT.ORG_ID AND  ");
            sqlQuery.Append("  APPT.PARTNER_ID = APBT.PARTNER_ID AND ");
            sqlQuery.Append("  APPT.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID ");
            // The organisation id is compared as a quoted literal here, whereas the other queries
            // append it unquoted.
            sqlQuery.Append("  WHERE APPT.ORG_ID = '");
            sqlQuery.Append(model.OrgId);
            sqlQuery.Append("'");
            // When both dates are given they limit runs by CREATION_DATE, the day the header was
            // saved, not by the run's own FROM_DATE and TO_DATE.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                sqlQuery.Append(" AND APPT.CREATION_DATE BETWEEN TO_DATE('");
                sqlQuery.Append(EscapeSql(model.FromDate));
                sqlQuery.Append("','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('");
                sqlQuery.Append(EscapeSql(model.ToDate));
                sqlQuery.Append("','" + DateFormats.DD_MM_YYYY + "')");
            }
            return DB.ExecuteQuery(sqlQuery.ToString());
        }
        #endregion
        #region PRELOAD MASTER VALUES
        /// <summary>
        /// Loads one header to refill the entry form, with both dates formatted as dd-MM-yyyy text
        /// to match the format SaveProcessMaster parses.
        /// </summary>
        public DataTable PreloadMasterValues(CommonParamsDataModel model)
        {
            StringBuilder sqlQuery = new StringBuilder("Select TO_CHAR(FROM_DATE,'dd-MM-yyyy') AS FROM_DATE,TO_CHAR(TO_DATE,'dd-MM-yyyy') TO_DATE,PARTNER_ID,PARTNER_BRANCH_ID,CHANNEL_ID,MODEL_ID,AGENT_ID,PERSISTENCY_TYPE FROM AM_LV1_SLRY_HEADER_T WHERE ORG_ID = ").Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.PROCESS_ID);
            return DB.ExecuteQuery(sqlQuery.ToString());
        }
        #endregion

        #region CHECK RECORD FLAG
        /// <summary>
        /// Reads a single column of one header, the column being named by RecordType.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            // RecordType is spliced in as a column name rather than a quoted value, so only text
            // made of letters, digits and underscores that does not begin with a digit is used;
            // anything else, or null, returns an empty table with no columns.
            if (model.RecordType == null || !Regex.IsMatch(model.RecordType, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return new DataTable();
            }
            StringBuilder sqlQuery = new StringBuilder("SELECT ").Append(model.RecordType).Append(" FROM AM_LV1_SLRY_HEADER_T WHERE ORG_ID = ").Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.PROCESS_ID);
            return DB.ExecuteQuery(sqlQuery.ToString());
        }
        #endregion

        #region LOCK UNLOCK POST NOPOST
        /// <summary>
        /// Sets the lock or post flag of one header, stamping who changed it and when, and returns
        /// a message naming the action.
        /// </summary>
        public string UpdateProcessFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string FlagType = null;
            string FlagColumn = null;
            // RecordType selects the flag column and its user and date columns: LOCK_FLAG pairs
            // with LOCKED_BY and LOCKED_DATE, POST_FLAG with POSTED_BY and POSTED_DATE.
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    FlagColumn = "LOCK_FLAG";
                    RecordBy = "LOCKED_BY";
                    RecordDate = "LOCKED_DATE";
                    FlagType = "Locked";
                    break;
                case "POST_FLAG":
                    FlagColumn = "POST_FLAG";
                    RecordBy = "POSTED_BY";
                    RecordDate = "POSTED_DATE";
                    FlagType = "Posted";
                    break;
            }

            TransactionHandler handler = new TransactionHandler();

            TransactionHandler.TransactionBody txBody = (OracleCommand command) =>
            {
                // DocType is the value written to the flag; "N" changes the returned wording to
                // "Un Locked", otherwise the wording set by the switch stays.
                if (model.DocType == "N")
                    FlagType = "Un Locked";

                StringBuilder sqlQuery = new StringBuilder("UPDATE ");
                sqlQuery.Append(" AM_LV1_SLRY_HEADER_T SET ").Append(FlagColumn).Append("='").Append(EscapeSql(model.DocType)).Append("',").Append(RecordBy).Append("='").Append(UserGlobals.GetUserName()).Append("',").Append(RecordDate).Append("=").Append(DBSyntax.GetSysdateSyntax()).Append(" WHERE ORG_ID=").Append(model.OrgId).Append("");
                // The header is chosen by model.ProcessTypeId here, not by ProcessId.
                sqlQuery.Append(" AND PROCESS_ID=").Append(model.ProcessTypeId);
                DB.ExecuteDML(sqlQuery.ToString(),command);
            };
            handler.ExecuteTransaction(txBody);
            // FlagType is read after the transaction body has run, so it reflects the DocType
            // check made inside the body.
            return ("Record Has Been " + FlagType);
        }
        #endregion

        #region SELECT CHILD RECORD FOR FULL DETAILS IN GRID MGMT
        /// <summary>
        /// Returns the stored detail rows of one run for the grid, one row per detail row and
        /// compensation type, with agent, designation, joining date and compensation type names
        /// looked up through left joins.
        /// </summary>
        public DataTable GetChildRecords(CommonParamsDataModel model)
        {
            StringBuilder sqlQuery = new StringBuilder("SELECT AGT.AGENT_CODE,AGT.AGENT_NAME,ADT.DESIGNATION_NAME,TO_CHAR(AACMT.JOINING_DATE, 'DD-MM-YYYY') DOJ,ALDT.PLAN_COUNT,ALDT.PAID_CONTRIBUTION,ALDT.CONTRIBUTION_PERCENTAGE,ACTT.COMPENSATION_TYPE_NAME,ALDT.COMPENSATION_AMOUNT");
            sqlQuery.Append(" FROM AM_LV1_SLRY_DETAIL_T ALDT LEFT JOIN AM_AGENT_T AGT ON ALDT.ORG_ID=AGT.ORG_ID AND ALDT.AGENT_ID=AGT.AGENT_ID");
            sqlQuery.Append(" LEFT JOIN AM_AGENT_PARTNER_T AAPT ON ");
            sqlQuery.Append(" AGT.ORG_ID = AAPT.ORG_ID AND AGT.AGENT_ID = AAPT.AGENT_ID ");
            sqlQuery.Append(" LEFT JOIN AM_AGENT_CHANNEL_T AACT ON ");
            sqlQuery.Append(" AGT.ORG_ID = AACT.ORG_ID AND AGT.AGENT_ID = AACT.AGENT_ID AND AAPT.PARTNER_ID = AACT.PARTNER_ID ");
            sqlQuery.Append(" LEFT JOIN AM_AGENT_CHANNEL_MODEL_T AACMT ON ");
            // The joining date comes from the agent's partner, channel and model record that
            // matches the detail row's own keys.
            sqlQuery.Append(" ALDT.ORG_ID = AACMT.ORG_ID AND ALDT.AGENT_ID = AACMT.AGENT_ID  AND ");
            sqlQuery.Append(" ALDT.PARTNER_ID = AACMT.PARTNER_ID AND ALDT.CHANNEL_ID = AACMT.CHANNEL_ID  AND ALDT.MODEL_ID = AACMT.MODEL_ID ");
            sqlQuery.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T AADT ON AADT.ORG_ID=ALDT.ORG_ID AND AADT.AGENT_ID=ALDT.AGENT_ID AND AADT.PARTNER_ID=ALDT.PARTNER_ID AND AADT.CHANNEL_ID=ALDT.CHANNEL_ID AND AADT.MODEL_ID=ALDT.MODEL_ID");
            sqlQuery.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AADT.ORG_ID=ADT.ORG_ID AND AADT.DESIGNATION_ID=ADT.DESIGNATION_ID");
            sqlQuery.Append(" LEFT JOIN AM_COMPENSATION_TYPE_T ACTT ON ALDT.ORG_ID=ACTT.ORG_ID AND ALDT.COMPENSATION_TYPE_ID=ACTT.COMPENSATION_TYPE_ID");
            sqlQuery.Append(" LEFT JOIN AM_LV1_SLRY_HEADER_T ASHT ON ALDT.ORG_ID=ASHT.ORG_ID AND ALDT.PROCESS_ID=ASHT.PROCESS_ID WHERE ALDT.ORG_ID=").Append(model.OrgId).Append(" AND ALDT.PROCESS_ID=").Append(model.ProcessId);
            DataTable dt = DB.ExecuteQuery(sqlQuery.ToString());
            return dt;
        }
        #endregion

        #region SELECT CHILD RECORD FOR FULL DETAILS IN EXCEL
        /// <summary>
        /// Returns one row per agent for a spreadsheet by pivoting the run's detail rows so each
        /// compensation type becomes its own column.
        /// </summary>
        public DataTable GetRecordsForExcel(CommonParamsDataModel model)
        {
            StringBuilder sqlQuery = new StringBuilder();

            sqlQuery.Append("SELECT ");
            sqlQuery.Append("AGENT_CODE, ");
            sqlQuery.Append("AGENT_NAME, ");
            sqlQuery.Append("DESIGNATION_NAME, ");
            sqlQuery.Append("DOJ, ");
            sqlQuery.Append("PLAN_COUNT, ");
            sqlQuery.Append("PAID_CONTRIBUTION, ");
            sqlQuery.Append("CONTRIBUTION_PERCENTAGE, ");
            // Types the agent does not receive come out of the pivot as null and are shown as 0.
            sqlQuery.Append("NVL(Salary, 0) AS Salary, ");
            sqlQuery.Append("NVL(Mobile, 0) AS Mobile, ");
            sqlQuery.Append("NVL(Medical, 0) AS Medical, ");
            sqlQuery.Append("NVL(Fuel, 0) AS Fuel, ");
            // TOTAL_SALARY adds the four pivoted amounts after NVL; for example Salary 5000 and
            // Mobile 200 with no Medical or Fuel give 5200.
            sqlQuery.Append("NVL(Salary, 0) + NVL(Mobile, 0) + NVL(Medical, 0) + NVL(Fuel, 0) AS TOTAL_SALARY ");
            sqlQuery.Append("FROM (");
            sqlQuery.Append("SELECT ");
            sqlQuery.Append("AGT.AGENT_CODE, ");
            sqlQuery.Append("AGT.AGENT_NAME, ");
            sqlQuery.Append("ADT.DESIGNATION_NAME, ");
            sqlQuery.Append("TO_CHAR(AACMT.JOINING_DATE, 'DD-MM-YYYY') DOJ, ");
            sqlQuery.Append("ALDT.PLAN_COUNT, ");
            sqlQuery.Append("ALDT.PAID_CONTRIBUTION, ");
            sqlQuery.Append("ALDT.CONTRIBUTION_PERCENTAGE, ");
            sqlQuery.Append("ACTT.COMPENSATION_TYPE_NAME, ");
            // Pivot rows are grouped by every inner column other than COMPENSATION_TYPE_NAME and
            // COMPENSATION_AMOUNT, so an agent appears once only when all those other columns
            // agree across the agent's detail rows.
            sqlQuery.Append("NVL(ALDT.COMPENSATION_AMOUNT, 0) COMPENSATION_AMOUNT ");
            sqlQuery.Append("FROM AM_LV1_SLRY_DETAIL_T ALDT ");
            sqlQuery.Append("LEFT JOIN AM_AGENT_T AGT ON ");
            sqlQuery.Append("ALDT.ORG_ID = AGT.ORG_ID AND ALDT.AGENT_ID = AGT.AGENT_ID ");
            sqlQuery.Append("LEFT JOIN AM_AGENT_PARTNER_T AAPT ON ");
            sqlQuery.Append("AGT.ORG_ID = AAPT.ORG_ID AND AGT.AGENT_ID = AAPT.AGENT_ID ");
            sqlQuery.Append("LEFT JOIN AM_AGENT_CHANNEL_T AACT ON ");
            sqlQuery.Append("AGT.ORG_ID = AACT.ORG_ID AND AGT.AGENT_ID = AACT.AGENT_ID AND AAPT.PARTNER_ID = AACT.PARTNER_ID ");
            sqlQuery.Append("LEFT JOIN AM_AGENT_CHANNEL_MODEL_T AACMT ON ");
            sqlQuery.Append("AGT.ORG_ID = AACMT.ORG_ID AND AGT.AGENT_ID = AACMT.AGENT_ID AND ");
            sqlQuery.Append("AAPT.PARTNER_ID = AACMT.PARTNER_ID AND AACT.CHANNEL_ID = AACMT.CHANNEL_ID ");
            sqlQuery.Append("LEFT JOIN AM_AGENT_DESIGNATION_T AADT ON ");
            sqlQuery.Append("AADT.ORG_ID = ALDT.ORG_ID AND AADT.AGENT_ID = ALDT.AGENT_ID AND ");
            sqlQuery.Append("AADT.PARTNER_ID = ALDT.PARTNER_ID AND AADT.CHANNEL_ID = ALDT.CHANNEL_ID AND ");
            sqlQuery.Append("AADT.MODEL_ID = ALDT.MODEL_ID ");
            sqlQuery.Append("LEFT JOIN AM_DESIGNATION_T ADT ON ");
            sqlQuery.Append("AADT.ORG_ID = ADT.ORG_ID AND AADT.DESIGNATION_ID = ADT.DESIGNATION_ID ");
            sqlQuery.Append("LEFT JOIN AM_COMPENSATION_TYPE_T ACTT ON ");
            sqlQuery.Append("ALDT.ORG_ID = ACTT.ORG_ID AND ALDT.COMPENSATION_TYPE_ID = ACTT.COMPENSATION_TYPE_ID ");
            sqlQuery.Append("LEFT JOIN AM_LV1_SLRY_HEADER_T ASHT ON ");
            sqlQuery.Append("ALDT.ORG_ID = ASHT.ORG_ID AND ALDT.PROCESS_ID = ASHT.PROCESS_ID ");
            // Only type names equal to Mobile, Medical, Fuel or Salary, compared case-sensitively,
            // fill a column; amounts of any other type name are left out of the output and of the
            // total.
            sqlQuery.Append(" WHERE ALDT.ORG_ID=").Append(model.OrgId).Append(" AND ALDT.PROCESS_ID=").Append(model.ProcessId).Append(") PIVOT (SUM(COMPENSATION_AMOUNT) FOR COMPENSATION_TYPE_NAME IN ('Mobile' AS Mobile, 'Medical' AS Medical, 'Fuel' AS Fuel,'Salary' AS Salary))");
            DataTable dt = DB.ExecuteQuery(sqlQuery.ToString());
            return dt;
        }
        #endregion
        #region SELECT CHILD RECORD FOR F008 BI
        /// <summary>
        /// Gives the same per-agent pivot as GetRecordsForExcel, but for the newest run of a
        /// channel and model instead of a run chosen by the caller.
        /// </summary>
        public DataTable GetSalaryValidationRecordForBI(CommonParamsDataModel model)
        {
            StringBuilder sqlQuery = new StringBuilder("SELECT AGENT_CODE,AGENT_NAME,DESIGNATION_NAME,DOJ,PLAN_COUNT,PAID_CONTRIBUTION,CONTRIBUTION_PERCENTAGE,NVL(Salary, 0) AS Salary,NVL(Mobile, 0) AS Mobile,NVL(Medical, 0) AS Medical,");
            // The joining date here is AGT.DOJ converted with the DD-MON-YYYY format rather than
            // the channel-model joining date used by the other two detail queries.
            sqlQuery.Append(" NVL(Fuel, 0) AS Fuel,NVL(Salary, 0)+NVL(Mobile, 0)+NVL(Medical, 0)+NVL(Fuel, 0) AS TOTAL_SALARY  FROM (SELECT AGT.AGENT_CODE,AGT.AGENT_NAME,ADT.DESIGNATION_NAME,TO_DATE(AGT.DOJ, 'DD-MON-YYYY') DOJ,ALDT.PLAN_COUNT,ALDT.PAID_CONTRIBUTION,");
            sqlQuery.Append(" ALDT.CONTRIBUTION_PERCENTAGE,ACTT.COMPENSATION_TYPE_NAME,NVL(ALDT.COMPENSATION_AMOUNT,0) COMPENSATION_AMOUNT FROM  AM_LV1_SLRY_DETAIL_T ALDT LEFT JOIN AM_AGENT_T AGT");
            sqlQuery.Append(" ON ALDT.ORG_ID = AGT.ORG_ID AND ALDT.AGENT_ID = AGT.AGENT_ID LEFT JOIN AM_AGENT_DESIGNATION_T AADT  ON AADT.ORG_ID = ALDT.ORG_ID ");
            sqlQuery.Append(" AND AADT.AGENT_ID = ALDT.AGENT_ID AND AADT.PARTNER_ID = ALDT.PARTNER_ID AND AADT.CHANNEL_ID = ALDT.CHANNEL_ID AND AADT.MODEL_ID = ALDT.MODEL_ID");
            sqlQuery.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AADT.ORG_ID = ADT.ORG_ID AND AADT.DESIGNATION_ID = ADT.DESIGNATION_ID LEFT JOIN AM_COMPENSATION_TYPE_T ACTT");
            sqlQuery.Append(" ON ALDT.ORG_ID = ACTT.ORG_ID AND ALDT.COMPENSATION_TYPE_ID = ACTT.COMPENSATION_TYPE_ID LEFT JOIN AM_LV1_SLRY_HEADER_T ASHT ON ALDT.ORG_ID = ASHT.ORG_ID AND ALDT.PROCESS_ID = ASHT.PROCESS_ID");
            // The run is the highest PROCESS_ID in the detail table for the organisation, channel
            // and model; runs that saved no detail rows are never chosen, and with none at all the
            // result is empty.
            sqlQuery.Append(" WHERE ALDT.ORG_ID=").Append(model.OrgId).Append(" AND ALDT.PROCESS_ID=").Append("(SELECT MAX(PROCESS_ID) FROM AM_LV1_SLRY_DETAIL_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" AND MODEL_ID=").Append(model.ModelId).Append(")").Append(") PIVOT (SUM(COMPENSATION_AMOUNT) FOR COMPENSATION_TYPE_NAME IN ('Mobile' AS Mobile, 'Medical' AS Medical, 'Fuel' AS Fuel,'Salary' AS Salary))");
            DataTable dt = DB.ExecuteQuery(sqlQuery.ToString());
            return dt;
        }
        #endregion
    }
}
