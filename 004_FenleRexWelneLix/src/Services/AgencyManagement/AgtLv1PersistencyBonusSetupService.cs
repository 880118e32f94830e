/*
 * Records level-one persistency bonus runs as one header row per process in
 * AM_LV1_PERS_BONUS_HEADER_T, with detail rows in AM_LV1_PERS_BONUS_DTL_T computed from
 * installment data. SaveProcessMaster runs in one transaction. It either rewrites an existing
 * header, deletes its details and recomputes them, or allocates the next PROCESS_ID for the org,
 * inserts a header and computes details. Detail computation takes two steps on the same command:
 * GetBonusPersistencyRecords builds one large query, and SavePersistencyBonusProcess inserts one
 * detail row per result row. The remaining methods read headers and details or set the lock and
 * post flags. Statements are built as text, with quotes in text values doubled by SqlText and
 * column names filtered by SqlIdentifier.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    /// <summary>
    /// Stateless service. Every method builds its SQL from the model passed in and runs it through
    /// DB, either on its own or on an OracleCommand supplied by a transaction.
    /// </summary>
    public class AgtLv1PersistencyBonusSetupService
    {
        #region Save

        /// <summary>
        /// Saves the header and regenerates its bonus details. A ProcessId above zero updates that
        /// process, and zero or below inserts a new one. The returned text is whatever the
        /// transaction body last assigned to Message, and it stays empty if the body never reaches
        /// an assignment.
        /// </summary>
        public String SaveProcessMaster(CommonParamsDataModel model)
        {
            String Message = "";
            // Stays 0 if the id query returns no row, and the header would then be inserted with
            // PROCESS_ID 0.
            int MaxProcessId = 0;

            FenleRex.DordaTia.Utils.TransactionHandler transactionHandler =
                                                    new FenleRex.DordaTia.Utils.TransactionHandler();

            FenleRex.DordaTia.Utils.TransactionHandler.TransactionBody transactionBody =
              (command) =>
              {
                  #region UPDATE

                  // The update path is keyed by ProcessId together with OrgId, so the same id
                  // under another org is never touched.
                  if (model.ProcessId > 0)
                  {
                      // FromDate and ToDate must be day-month-year text separated by dashes to
                      // match the 'dd-MM-yyyy' mask. Ids are appended as their numeric text.
                      StringBuilder UpdateASPH = new StringBuilder(
                                      @"UPDATE AM_LV1_PERS_BONUS_HEADER_T
                                       SET    FROM_DATE = TO_DATE('").Append(SqlText(model.FromDate)).Append(@"', 'dd-MM-yyyy'),
                                              TO_DATE = TO_DATE('").Append(SqlText(model.ToDate)).Append(@"', 'dd-MM-yyyy'),
                                              PARTNER_ID = ").Append(model.PartnerId).Append(@",
                                              PARTNER_BRANCH_ID = ").Append(model.PartnerBranchId).Append(@",
                                              CHANNEL_ID = ").Append(model.ChannelId).Append(@",
                                              MODEL_ID = ").Append(model.ModelId).Append(@",
                                              PERSISTENCY_TYPE = '").Append(SqlText(model.PersistencyType)).Append(@"'");
                      // A blank AgentId leaves the stored AGENT_ID unchanged. Non-numeric text
                      // makes Convert.ToInt32 throw a FormatException before any SQL runs.
                      if (!string.IsNullOrEmpty(model.AgentId))
                      {
                          UpdateASPH.Append(", AGENT_ID = ").Append(Convert.ToInt32(model.AgentId));
                      }
                      // Audit columns get the current user name and the database's current-date
                      // syntax from DBSyntax.
                      UpdateASPH.Append(", LAST_UPDATED_BY = '").Append(UserGlobals.GetUserName()).Append(@"',
                                              LAST_UPDATE_DATE = ").Append(DBSyntax.GetSysdateSyntax()).Append(@"
                                       WHERE  PROCESS_ID = ").Append(model.ProcessId)
                                         .Append(@" AND ORG_ID = ").Append(model.OrgId);

                      //Update Lv1 Persistency Processing
                      DB.ExecuteDML(UpdateASPH.ToString(), command);

                      //Delete child records before fresh entry
                      DeletePersistencyBonusChildProcess(model, command);
                      // The delete must come first. Without it, the recomputed rows would be added
                      // next to the old ones for the same process. Both statements use the
                      // transaction's command.
                      SavePersistencyBonusProcess(model, command);

                      Message = "Record Has Been Updated";
                  }
                  #endregion

                  #region SAVE

                  else
                  {
                      // The next id is computed per org. An org with no headers gets 1, and an org
                      // whose highest PROCESS_ID is 7 gets 8.
                      StringBuilder QMaxProcessId = new StringBuilder(
                                          @"SELECT NVL(MAX(PROCESS_ID), 0) + 1 AS PROCESS_ID
                                           FROM  AM_LV1_PERS_BONUS_HEADER_T
                                           WHERE ORG_ID = ").Append(model.OrgId);

                      DataTable DtprocessId = DB.ExecuteQuery(QMaxProcessId.ToString(), command);
                      // Unlike the update path, a blank AgentId is stored here as 0 rather than
                      // left untouched.
                      int AgentId = 0;
                      if (!string.IsNullOrEmpty(model.AgentId))
                      {
                          AgentId = Convert.ToInt32(model.AgentId);
                      }

                      // NVL makes the query return a single non-null row, so this normally reads
                      // the computed id.
                      if (DtprocessId != null && DtprocessId.Rows.Count > 0)
                      {
                          MaxProcessId = Convert.ToInt32(DtprocessId.Rows[0][0].ToString());
                      }

                      StringBuilder InsertPTH = new StringBuilder(
                                               @"INSERT INTO AM_LV1_PERS_BONUS_HEADER_T (ORG_ID, PROCESS_ID, FROM_DATE,
                                       TO_DATE,PARTNER_ID, PARTNER_BRANCH_ID, CHANNEL_ID, MODEL_ID");
                      // New headers start with LOCK_FLAG 'N'. Created and last-updated fields are
                      // both set to the current user and date.
                      InsertPTH.Append(@", AGENT_ID,PERSISTENCY_TYPE, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE, LOCK_FLAG)
                                       VALUES (").Append(model.OrgId).Append(", ").Append(MaxProcessId).Append(",")
                                       .Append("TO_DATE('").Append(SqlText(model.FromDate)).Append("', 'dd-MM-yyyy'), ")
                                       .Append("TO_DATE('").Append(SqlText(model.ToDate)).Append("', 'dd-MM-yyyy'), ")
                                       .Append(model.PartnerId).Append(", ")
                                       .Append(model.PartnerBranchId).Append(", ")
                                       .Append(model.ChannelId).Append(", ")
                                       .Append(model.ModelId).Append(", ").Append(AgentId)
                                       .Append(", '" + SqlText(model.PersistencyType) + "', '")
                                       .Append(UserGlobals.GetUserName()).Append("', ")
                                       .Append(DBSyntax.GetSysdateSyntax()).Append(",'")
                                       .Append(UserGlobals.GetUserName()).Append("', ")
                                       .Append(DBSyntax.GetSysdateSyntax()).Append(", 'N')");

                      DB.ExecuteDML(InsertPTH.ToString(), command);

                      // Writes the new id back to the model so the detail inserts carry it and the
                      // caller can read it after the save.
                      model.ProcessId = MaxProcessId;
                      SavePersistencyBonusProcess(model, command);
                      
                      Message = "Record Has Been Saved";
                  }

                  #endregion
              };
            // The handler supplies the command to the body, so the header DML, detail delete,
            // detail query and inserts all share it.
            transactionHandler.ExecuteTransaction(transactionBody);
            return Message;
        }


        #region GetProcessId

        /// <summary>
        /// Returns one row holding the highest PROCESS_ID for the org. MAX over no rows yields a
        /// single row with NULL, not an empty table. OrgId is passed as a bind parameter matching
        /// :ORG_ID.
        /// </summary>
        public DataTable GetProcessId(CommonParamsDataModel model)
        {
            OracleParameter[] oracleParameters ={new OracleParameter("ORG_ID", model.OrgId)};

            StringBuilder QRYMAIN = new StringBuilder();
            QRYMAIN.Append(@"SELECT MAX(PROCESS_ID) PROCESS_ID FROM AM_LV1_PERS_BONUS_HEADER_T WHERE ORG_ID =:ORG_ID");
            return DB.ExecuteQuery(QRYMAIN.ToString(), oracleParameters);
        }
        #endregion
        #endregion

        #region GetLookUp

        /// <summary>
        /// Lists the headers of an org together with partner, channel, model, agent and branch
        /// names, plus display copies of the dates. Left joins keep a header even when a lookup row
        /// is missing, and the name then comes back NULL.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            StringBuilder QRYMAIN = new StringBuilder(
                @" SELECT  ");
            QRYMAIN.Append(@" APPT.ORG_ID,APPT.PROCESS_ID,APPT.PARTNER_ID,APT.PARTNER_NAME,APPT.CHANNEL_ID,ADCT.CHANNEL_NAME,APPT.MODEL_ID ");
            QRYMAIN.Append(@" ,ACMT.MODEL_NAME,APPT.LOCK_FLAG,APPT.FROM_DATE,APPT.TO_DATE,APPT.AGENT_ID,AGT.AGENT_NAME,TO_CHAR(APPT.TO_DATE,'dd-MM-yyyy') TO_DATE_DISP,TO_CHAR(APPT.FROM_DATE,'dd-MM-yyyy') FROM_DATE_DISP ");
            QRYMAIN.Append(@"  ,APPT.PARTNER_BRANCH_ID,APBT.PARTNER_BRANCH_NAME,APPT.LOCK_FLAG  ");
            QRYMAIN.Append(@"  FROM AM_LV1_PERS_BONUS_HEADER_T APPT  ");
            QRYMAIN.Append(@"  LEFT JOIN AM_PARTNER_T APT ON  ");
            QRYMAIN.Append(@"  APT.PARTNER_ID = APPT.PARTNER_ID AND  ");
            QRYMAIN.Append(@"  APT.ORG_ID = APPT.ORG_ID ");
            QRYMAIN.Append(@"  LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON  ");
            QRYMAIN.Append(@"  ADCT.CHANNEL_ID = APPT.CHANNEL_ID AND  ");
            QRYMAIN.Append(@"  ADCT.ORG_ID = APPT.ORG_ID ");
            QRYMAIN.Append(@"  LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON  ");
            QRYMAIN.Append(@"  ACMT.MODEL_ID = APPT.MODEL_ID AND  ");
            QRYMAIN.Append(@"  ACMT.CHANNEL_ID=ADCT.CHANNEL_ID AND  ");
            QRYMAIN.Append(@"  ACMT.ORG_ID = APPT.ORG_ID  ");
            QRYMAIN.Append(@"  LEFT JOIN AM_AGENT_T AGT ON  ");
            QRYMAIN.Append(@"  AGT.ORG_ID = APPT.ORG_ID AND  ");
            QRYMAIN.Append(@"  AGT.AGENT_ID = APPT.AGENT_ID ");
            QRYMAIN.Append(@"  LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON  ");
            QRYMAIN.Append(@"  APPT.ORG_ID = APBT.ORG_ID AND  ");
            QRYMAIN.Append(@"  APPT.PARTNER_ID = APBT.PARTNER_ID AND ");
            QRYMAIN.Append(@"  APPT.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID ");
            // OrgId is compared as a quoted text literal, which Oracle converts implicitly against
            // the numeric column.
            QRYMAIN.Append(@"  WHERE APPT.ORG_ID = '");
            QRYMAIN.Append(model.OrgId);
            QRYMAIN.Append("'");

            // The filter is applied only when both dates are given. It tests CREATION_DATE, not
            // the header's FROM_DATE or TO_DATE. TO_DATE without a time yields midnight, so
            // headers created later on the end day fall outside the range.
            if (!String.IsNullOrEmpty(model.FromDate) && !String.IsNullOrEmpty(model.ToDate))
            {
                QRYMAIN.Append(" AND APPT.CREATION_DATE BETWEEN TO_DATE('");
                QRYMAIN.Append(SqlText(model.FromDate));
                // The mask comes from DateFormats.DD_MM_YYYY, so FromDate and ToDate text must
                // follow that constant.
                QRYMAIN.Append("','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('");
                QRYMAIN.Append(SqlText(model.ToDate));
                QRYMAIN.Append("','" + DateFormats.DD_MM_YYYY + "')");
            }

            return DB.ExecuteQuery(QRYMAIN.ToString());
        }
        #endregion

        #region PreloadMasterRecords

        /// <summary>
        /// Loads one header's editable fields, with dates formatted as dd-MM-yyyy text. It is keyed
        /// by the model's PROCESS_ID member, not ProcessId.
        /// </summary>
        public DataTable PreloadMasterValues(CommonParamsDataModel model)
        {
            StringBuilder QRYSH = new StringBuilder("Select TO_CHAR(FROM_DATE,'dd-MM-yyyy') AS FROM_DATE,TO_CHAR(TO_DATE,'dd-MM-yyyy') TO_DATE,PARTNER_ID,PARTNER_BRANCH_ID,CHANNEL_ID,MODEL_ID,AGENT_ID,PERSISTENCY_TYPE FROM AM_LV1_PERS_BONUS_HEADER_T WHERE ORG_ID = ")
                .Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.PROCESS_ID);

            return DB.ExecuteQuery(QRYSH.ToString());
        }

        /// <summary>
        /// Reads the column named by RecordType for one process. SqlIdentifier turns a name
        /// containing anything other than letters, digits or underscore into an empty string. That
        /// leaves no column in the SELECT, and the database rejects the statement.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            StringBuilder QRYFL = new StringBuilder(@"SELECT ").Append(SqlIdentifier(model.RecordType)).Append(" FROM AM_LV1_PERS_BONUS_HEADER_T WHERE ORG_ID = ")
                .Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.PROCESS_ID);

            return DB.ExecuteQuery(QRYFL.ToString());
        }
        #endregion

        #region UpdateRecordFlag

        /// <summary>
        /// Sets LOCK_FLAG or POST_FLAG to the DocType value and stamps the matching by and date
        /// columns. Any other RecordType leaves RecordBy, RecordDate and FlagType null.
        /// StringBuilder appends a null string as nothing.
        /// </summary>
        public String UpdateProcessFlag(CommonParamsDataModel model)
        {
            String RecordDate = null;
            String RecordBy = null;
            string FlagType = null;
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
            }

            FenleRex.DordaTia.Utils.TransactionHandler transactionHandler = new FenleRex.DordaTia.Utils.TransactionHandler();

            FenleRex.DordaTia.Utils.TransactionHandler.TransactionBody transactionBody =
              (command) =>
              {
                  // DocType "N" turns the message into "Un Locked" whichever flag is set. For
                  // example, LOCK_FLAG with "Y" gives "Record Has Been Locked", and POST_FLAG with
                  // "N" gives "Record Has Been Un Locked".
                  if (model.DocType == "N")
                      FlagType = "Un Locked";
                  StringBuilder QRYUF = new StringBuilder("UPDATE ");
                  // The flag column name goes through SqlIdentifier, and the new value goes
                  // through SqlText as a quoted literal.
                  QRYUF.Append(" AM_LV1_PERS_BONUS_HEADER_T SET ").Append(SqlIdentifier(model.RecordType)).Append("='").Append(SqlText(model.DocType)).
                      Append("',").Append(RecordBy).Append("='").Append(UserGlobals.GetUserName()).Append("',")
                      .Append(RecordDate).Append("=").Append(DBSyntax.GetSysdateSyntax()).Append(" WHERE ORG_ID=").Append(model.OrgId)
                      .Append("");
                  // The row is matched on the ProcessTypeId member of the model, not ProcessId.
                  QRYUF.Append(" AND PROCESS_ID=").Append(model.ProcessTypeId);
                  DB.ExecuteDML(QRYUF.ToString(), command);
              };

            transactionHandler.ExecuteTransaction(transactionBody);
            // String concatenation treats a null FlagType as empty, giving "Record Has Been ".
            return "Record Has Been " + FlagType;
        }
        #endregion

        #region ExecuteProcess

        /// <summary>
        /// Builds and runs one query that returns one row per agent who qualifies for a bonus. QRYA
        /// aggregates second-year installments per agent and partner, channel and model. QRYB and
        /// QRYB3 bring year-2 and year-3 persistency percentages at the level chosen by
        /// PersistencyType. QRYC picks the bonus slab, QRYD applies the minimum criteria, and QRYE
        /// restricts the result to level-one designations. It runs on the caller's command, so it
        /// sees rows written earlier in the same transaction.
        /// </summary>
        public DataTable GetBonusPersistencyRecords(CommonParamsDataModel model, OracleCommand command)
        {
            // Both dates have their quotes doubled once here and are reused in every date literal
            // below.
            string FromDate = SqlText(model.FromDate);
            string ToDate = SqlText(model.ToDate);
            StringBuilder QPRO = new StringBuilder();
            QPRO.Append(@" SELECT NVL(QRYA.DUE_PLAN,0) DUE_PLAN, NVL(QRYA.DUE_CONTRIBUTION,0) DUE_CONTRIBUTION, NVL(QRYA.RENEWED_CONTRIBUTION,0) RENEWED_CONTRIBUTION");
            QPRO.Append(@", NVL(QRYB.CONTRIBUTION_PERS_PERCENTAGE,0) PERS_YEAR_2, NVL(QRYB3.CONTRIBUTION_PERS_PERCENTAGE,0) PERS_YEAR_3");
            // Bonus is a percentage of renewed contribution. A PERSISTENCY_BONUS of 5 with 20000
            // renewed gives 5/100 * 20000 = 1000.
            QPRO.Append(@", NVL(QRYC.PERSISTENCY_BONUS,0)/100 * NVL(QRYA.RENEWED_CONTRIBUTION,0) BONUS_AMOUNT, QRYC.PARTNER_ID, QRYC.CHANNEL_ID, QRYC.MODEL_ID, QRYC.POLICY_ID");
            QPRO.Append(@", QRYB.AGENT_ID, QRYE.DESIGNATION_ID,QRYC.PERSISTENCY_BONUS FROM (");
            QPRO.Append(@" SELECT IDHT.ORG_ID,IDHT.PARTNER_ID, ");
            QPRO.Append(@" IDHT.CHANNEL_ID, ");
            QPRO.Append(@" IDHT.MODEL_ID, ");
            QPRO.Append(@" IDHT.AGENT_ID, ");
            QPRO.Append(@" SUM(DUE_PLAN) DUE_PLAN, ");
            QPRO.Append(@" SUM(PAID_COUNT) PAID_COUNT, ");
            QPRO.Append(@" SUM(DUE_CONTRIBUTION) DUE_CONTRIBUTION, ");
            QPRO.Append(@" SUM(RENEWED_CONTRIBUTION) RENEWED_CONTRIBUTION ");
            QPRO.Append(@" FROM (SELECT IDHT.ORG_ID,IDHT.PARTNER_ID, ");
            QPRO.Append(@" IDHT.CHANNEL_ID, ");
            QPRO.Append(@" IDHT.MODEL_ID, ");
            QPRO.Append(@" IDHT.AGENT_ID, ");
            // The inner level groups installments per MASTER_REF_NO. PAID_COUNT is 1 only if every
            // installment has a POST_DATE, because MIN takes the lowest. DUE_PLAN counts each
            // policy once. For two installments of 500 with one posted, the group gives PAID_COUNT
            // 0, RENEWED 500, DUE 1000 and DUE_PLAN 1.
            QPRO.Append(@" MIN(CASE WHEN IDAT.POST_DATE IS NOT NULL THEN 1 ELSE 0 END) AS PAID_COUNT, ");
            QPRO.Append(@" SUM(CASE WHEN IDAT.POST_DATE IS NOT NULL THEN IDAT.TOTAL_CONTRIBUTION_MODAL ELSE 0 END) AS RENEWED_CONTRIBUTION, ");
            QPRO.Append(@" SUM(IDAT.TOTAL_CONTRIBUTION_MODAL) DUE_CONTRIBUTION, ");
            QPRO.Append(@" 1 AS DUE_PLAN ");
            QPRO.Append(@" FROM IL_DOC_HEADER_T IDHT ");
            QPRO.Append(@" INNER JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDAT ");
            QPRO.Append(@" ON (IDHT.ORG_ID = IDAT.ORG_ID ");
            QPRO.Append(@" AND IDHT.BRANCH_ID = IDAT.BRANCH_ID ");
            QPRO.Append(@" AND IDHT.MAIN_PRODUCT_CODE = IDAT.MAIN_PRODUCT_CODE ");
            QPRO.Append(@" AND IDHT.SUB_PRODUCT_CODE = IDAT.SUB_PRODUCT_CODE ");
            QPRO.Append(@" AND IDHT.TAKAFUL_TYPE = IDAT.TAKAFUL_TYPE ");
            QPRO.Append(@" AND IDHT.DOCUMENT_TYPE = IDAT.DOCUMENT_TYPE ");
            QPRO.Append(@" AND IDHT.DOCUMENT_NO = IDAT.DOCUMENT_NO ");
            QPRO.Append(@" AND IDHT.RECORD_TYPE = IDAT.RECORD_TYPE ");
            QPRO.Append(@" AND IDHT.DOCUMENT_YEAR = IDAT.DOCUMENT_YEAR ");
            QPRO.Append(@" AND IDHT.ISSUE_COUNT = IDAT.ISSUE_COUNT ");
            QPRO.Append(@" AND IDHT.ENDORSEMENT_NO = IDAT.ENDORSEMENT_NO ");
            QPRO.Append(@" AND IDHT.APPLICATION_ID = IDAT.APPLICATION_ID) ");
            // Selects installments in the second policy year. A due date 18 months after COMM_DATE
            // gives FLOOR(1.5)+1 = 2 and is kept. One at 24 months gives 3 and is dropped.
            QPRO.Append(@" WHERE FLOOR(MONTHS_BETWEEN(IDAT.DUE_DATE, IDHT.COMM_DATE) / 12) + 1 = 2 ");
            // The mask uses slashes while other methods use dashes. Oracle's TO_DATE matches
            // punctuation loosely unless the FX modifier is given, so either separator parses.
            QPRO.Append(@" AND IDAT.DUE_DATE BETWEEN TO_DATE('" + FromDate + "','DD/MM/YYYY') AND TO_DATE('" + ToDate + "','DD/MM/YYYY') ");
            QPRO.Append(@" GROUP BY IDHT.ORG_ID,IDHT.MASTER_REF_NO, IDHT.PARTNER_ID, IDHT.CHANNEL_ID, IDHT.MODEL_ID, IDHT.AGENT_ID) IDHT ");
            QPRO.Append(@" GROUP BY IDHT.ORG_ID,IDHT.PARTNER_ID, IDHT.CHANNEL_ID, IDHT.MODEL_ID, IDHT.AGENT_ID ");
            // HAVING drops agent groups with nothing renewed in the range.
            QPRO.Append(@" HAVING SUM(RENEWED_CONTRIBUTION) <> 0) QRYA LEFT JOIN ");
            // PersistencyType selects the percentage source. "P" uses the LV2 table joined on
            // agent and partner, "C" uses LV3 and adds channel, "M" uses AM_AGENT_PERSISTENCY_T
            // and adds model, and "A" uses LV1 joined on agent alone. Any other value appends
            // nothing after the trailing LEFT JOIN.
            if (model.PersistencyType == "P")
            {
                QPRO.Append(@" (SELECT ORG_ID, AGENT_ID, PARTNER_ID, PERSISTENCY_YEAR, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, TOTAL_COUNT DUE_PLAN, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION");
                // Percentages are taken for the calendar year of ToDate. QRYB3 is joined to QRYB,
                // not QRYA, so a missing year-2 row also leaves year 3 empty.
                QPRO.Append(@" FROM AM_AGENT_PERSISTENCY_LV2_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=2 AND PROCESS_YEAR="+ "EXTRACT(YEAR FROM TO_DATE('" + ToDate + "', 'dd/MM/yyyy'))").Append(" AND PARTNER_ID=").Append(model.PartnerId)
                    .Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.AGENT_ID=QRYB.AGENT_ID AND QRYA.PARTNER_ID=QRYB.PARTNER_ID LEFT JOIN");
                QPRO.Append(@" (SELECT ORG_ID, AGENT_ID, PARTNER_ID, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, NVL(TOTAL_COUNT,0) DUE_PLAN FROM AM_AGENT_PERSISTENCY_LV2_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=3");
                QPRO.Append(" AND PROCESS_YEAR=" + "EXTRACT(YEAR FROM TO_DATE('" + ToDate + "', 'dd/MM/yyyy'))").Append(" AND PARTNER_ID=").Append(model.PartnerId)
                    .Append(") QRYB3 ON QRYB.ORG_ID=QRYB3.ORG_ID AND QRYB.AGENT_ID=QRYB3.AGENT_ID AND QRYB.PARTNER_ID=QRYB3.PARTNER_ID");
            }
            else if (model.PersistencyType == "C")
            {
                QPRO.Append(@" (SELECT ORG_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, PERSISTENCY_YEAR, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, TOTAL_COUNT DUE_PLAN, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION");
                QPRO.Append(@" FROM AM_AGENT_PERSISTENCY_LV3_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=2 AND PROCESS_YEAR=" + "EXTRACT(YEAR FROM TO_DATE('" + ToDate + "', 'dd/MM/yyyy'))").Append(" AND PARTNER_ID=").Append(model.PartnerId)
                    .Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" ) QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.AGENT_ID=QRYB.AGENT_ID AND QRYA.PARTNER_ID=QRYB.PARTNER_ID AND QRYA.CHANNEL_ID=QRYB.CHANNEL_ID LEFT JOIN");
                QPRO.Append(@" (SELECT ORG_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, NVL(TOTAL_COUNT,0) DUE_PLAN FROM AM_AGENT_PERSISTENCY_LV3_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=3");
                QPRO.Append(" AND PROCESS_YEAR=" + "EXTRACT(YEAR FROM TO_DATE('" + ToDate + "', 'dd/MM/yyyy'))").Append(" AND PARTNER_ID=").Append(model.PartnerId)
                    .Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(") QRYB3 ON QRYB.ORG_ID=QRYB3.ORG_ID AND QRYB.AGENT_ID=QRYB3.AGENT_ID AND QRYB.PARTNER_ID=QRYB3.PARTNER_ID AND QRYB.CHANNEL_ID=QRYB3.CHANNEL_ID");
            }
            else if (model.PersistencyType == "M")
            {
                QPRO.Append(@" (SELECT ORG_ID, AGENT_ID, PARTNER_ID, MODEL_ID, CHANNEL_ID, PERSISTENCY_YEAR, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, TOTAL_COUNT DUE_PLAN, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION");
                QPRO.Append(@" FROM AM_AGENT_PERSISTENCY_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=2 AND PROCESS_YEAR=" + "EXTRACT(YEAR FROM TO_DATE('" + ToDate + "', 'dd/MM/yyyy'))").Append(" AND PARTNER_ID=").Append(model.PartnerId)
                    .Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" AND MODEL_ID=").Append(model.ModelId).Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.AGENT_ID=QRYB.AGENT_ID AND QRYA.PARTNER_ID=QRYB.PARTNER_ID AND QRYA.CHANNEL_ID=QRYB.CHANNEL_ID AND QRYA.MODEL_ID=QRYB.MODEL_ID LEFT JOIN");
                QPRO.Append(@" (SELECT ORG_ID, AGENT_ID, PARTNER_ID, MODEL_ID, CHANNEL_ID, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, NVL(TOTAL_COUNT,0) DUE_PLAN FROM AM_AGENT_PERSISTENCY_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=3");
                QPRO.Append(" AND PROCESS_YEAR=" + "EXTRACT(YEAR FROM TO_DATE('" + ToDate + "', 'dd/MM/yyyy'))").Append(" AND PARTNER_ID=").Append(model.PartnerId)
                    .Append(" AND CHANNEL_ID=").Append(model.ChannelId).Append(" AND MODEL_ID=").Append(model.ModelId).Append(") QRYB3 ON QRYB.ORG_ID=QRYB3.ORG_ID AND QRYB.AGENT_ID=QRYB3.AGENT_ID AND QRYB.PARTNER_ID=QRYB3.PARTNER_ID AND QRYB.CHANNEL_ID=QRYB3.CHANNEL_ID AND QRYB.MODEL_ID=QRYB3.MODEL_ID");
            }
            else if (model.PersistencyType == "A")
            {
                QPRO.Append(@" (SELECT ORG_ID, AGENT_ID, PERSISTENCY_YEAR, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, TOTAL_COUNT DUE_PLAN, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION");
                QPRO.Append(@" FROM AM_AGENT_PERSISTENCY_LV1_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=2 AND PROCESS_YEAR="+ "EXTRACT(YEAR FROM TO_DATE('" + ToDate + "', 'dd/MM/yyyy'))").Append(") QRYB ON QRYA.ORG_ID=QRYB.ORG_ID AND QRYA.AGENT_ID=QRYB.AGENT_ID LEFT JOIN");
                QPRO.Append(@" (SELECT ORG_ID, AGENT_ID, PERSISTENCY_PERCENTAGE, CONTRIBUTION_PERS_PERCENTAGE, NVL(TOTAL_COUNT,0) DUE_PLAN FROM AM_AGENT_PERSISTENCY_LV1_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND PERSISTENCY_YEAR=3");
                QPRO.Append(" AND PROCESS_YEAR="+ "EXTRACT(YEAR FROM TO_DATE('" + ToDate + "', 'dd/MM/yyyy'))")
                    .Append(") QRYB3 ON QRYB.ORG_ID=QRYB3.ORG_ID AND QRYB.AGENT_ID=QRYB3.AGENT_ID");
            }
            // QRYC holds the bonus slabs for the model's channel, model and partner whose
            // validation policy period contains ToDate.
            QPRO.Append(@" INNER JOIN (SELECT ASVT.PERSISTENCY_RATIO_FROM,ASVT.PERSISTENCY_RATIO_TO,ASVT.PERSISTENCY_BONUS,ASVT.CHANNEL_ID,ASVT.MODEL_ID,ASVT.POLICY_ID,");
            QPRO.Append(@" APPMT.PARTNER_ID,ASVT.ORG_ID FROM AM_AGT_L1_PERS_BONUS_T ASVT INNER JOIN AM_PARTNER_POLICY_MAP_T APPMT ON ASVT.ORG_ID=APPMT.ORG_ID");
            QPRO.Append(@" AND ASVT.CHANNEL_ID=APPMT.CHANNEL_ID AND ASVT.MODEL_ID=APPMT.MODEL_ID AND ASVT.POLICY_ID=APPMT.POLICY_ID INNER JOIN AM_AGT_VALIDATION_POLICY_T AVPT ON");
            QPRO.Append(@" ASVT.ORG_ID=AVPT.ORG_ID AND ASVT.CHANNEL_ID=AVPT.CHANNEL_ID AND ASVT.MODEL_ID=AVPT.MODEL_ID AND ASVT.POLICY_ID=AVPT.POLICY_ID");
            QPRO.Append(@" WHERE TO_DATE('").Append(ToDate).Append("','dd/MM/yyyy') BETWEEN AVPT.POLICY_START_DATE AND AVPT.POLICY_END_DATE AND ASVT.ORG_ID=").Append(model.OrgId)
                .Append(" AND ASVT.CHANNEL_ID=").Append(model.ChannelId).Append(" AND ASVT.MODEL_ID=").Append(model.ModelId).Append(" AND APPMT.PARTNER_ID=").Append(model.PartnerId).Append(") QRYC ");
            // This inner join drops agents whose year-2 percentage is NULL, because NULL BETWEEN
            // is never true. An agent at 85 matches a slab from 80 to 90.
            QPRO.Append(@" ON  QRYB.CONTRIBUTION_PERS_PERCENTAGE BETWEEN QRYC.PERSISTENCY_RATIO_FROM AND PERSISTENCY_RATIO_TO INNER JOIN");
            
            QPRO.Append(@" (SELECT APBT.ORG_ID,APPMT.PARTNER_ID,APBT.CHANNEL_ID,APBT.MODEL_ID,APBT.POLICY_ID,MIN_DUE_PLAN,MIN_DUE_CONTRIBUTION_2YEAR,MIN_PERSISTENCY_3");
            QPRO.Append(@" FROM AGT_L1_PRS_BNS_CRITEREA_T APBT INNER JOIN AM_AGT_VALIDATION_POLICY_T AVPT ON APBT.ORG_ID=AVPT.ORG_ID AND APBT.CHANNEL_ID=AVPT.CHANNEL_ID ");
            QPRO.Append(@" AND APBT.MODEL_ID=AVPT.MODEL_ID AND APBT.POLICY_ID=AVPT.POLICY_ID INNER JOIN AM_PARTNER_POLICY_MAP_T APPMT ON APBT.ORG_ID=APPMT.ORG_ID AND APBT.CHANNEL_ID=APPMT.CHANNEL_ID");
            QPRO.Append(@" AND APBT.MODEL_ID=APPMT.MODEL_ID AND APBT.POLICY_ID=APPMT.POLICY_ID WHERE TO_DATE('").Append(ToDate).Append("','dd/MM/yyyy') BETWEEN AVPT.POLICY_START_DATE AND AVPT.POLICY_END_DATE AND");
            QPRO.Append(@" APBT.ORG_ID=").Append(model.OrgId).Append(" AND APBT.CHANNEL_ID=").Append(model.ChannelId).Append(" AND APBT.MODEL_ID=").Append(model.ModelId).Append(" AND APPMT.PARTNER_ID=").Append(model.PartnerId).Append(") QRYD");
            // Year-3 persistency must reach MIN_PERSISTENCY_3 unless the agent has no year-3
            // plans. Due contribution and plan count must also reach their minimums, so with
            // MIN_DUE_PLAN 10 an agent with 12 plans passes and one with 8 does not.
            QPRO.Append(@" ON (QRYB3.CONTRIBUTION_PERS_PERCENTAGE >= QRYD.MIN_PERSISTENCY_3 OR NVL(QRYB3.DUE_PLAN,0)=0) AND QRYA.DUE_CONTRIBUTION >= QRYD.MIN_DUE_CONTRIBUTION_2YEAR AND QRYA.DUE_PLAN >= QRYD.MIN_DUE_PLAN");
            // The DESIGNATION_LEVEL test sits in WHERE, so only designations with a matching
            // level-1 row pass. Agents without one are removed by the inner join.
            QPRO.Append(@" INNER JOIN (SELECT AADT.ORG_ID,AADT.AGENT_ID,AADT.DESIGNATION_ID FROM AM_AGENT_DESIGNATION_T AADT LEFT JOIN AM_DESIGNATION_T ADT ON AADT.ORG_ID=ADT.ORG_ID AND AADT.DESIGNATION_ID=ADT.DESIGNATION_ID WHERE ADT.DESIGNATION_LEVEL=1 AND AADT.ORG_ID=").Append(model.OrgId).Append(" AND AADT.PARTNER_ID=").Append(model.PartnerId).Append(" AND AADT.CHANNEL_ID=").Append(model.ChannelId).Append(" AND AADT.MODEL_ID=").Append(model.ModelId).Append(") QRYE");
            QPRO.Append(@" ON QRYB.ORG_ID=QRYE.ORG_ID AND QRYB.AGENT_ID=QRYE.AGENT_ID");

            DataTable Table = DB.ExecuteQuery(QPRO.ToString(), command);
            return Table;
        }

        /// <summary>
        /// Reads the stored detail rows of one process, adding agent code, name, designation name
        /// and joining date as dd-MM-yyyy text. Left joins keep detail rows whose agent data is
        /// missing. It runs outside any transaction and is keyed by ProcessId.
        /// </summary>
        public DataTable GetPersistencyBonusChildRecords(CommonParamsDataModel model)
        {

            StringBuilder QryToGetChildRecords = new StringBuilder();
            QryToGetChildRecords.Append("SELECT ");
            QryToGetChildRecords.Append("AGT.AGENT_CODE, ");
            QryToGetChildRecords.Append("AGT.AGENT_NAME, ");
            QryToGetChildRecords.Append("ADT.DESIGNATION_NAME, ");
            QryToGetChildRecords.Append("TO_CHAR(AACMT.JOINING_DATE, 'DD-MM-YYYY') DOJ, ");
            QryToGetChildRecords.Append("ALDT.DUE_PLAN, ");
            QryToGetChildRecords.Append("ALDT.DUE_CONTRIBUTION, ");
            QryToGetChildRecords.Append("ALDT.RENEWED_CONTRIBUTION, ");
            QryToGetChildRecords.Append("ALDT.PERSISTENCY_YEAR_2, ");
            QryToGetChildRecords.Append("ALDT.PERSISTENCY_YEAR_3, ");
            QryToGetChildRecords.Append("ALDT.BONUS_AMOUNT, ");
            QryToGetChildRecords.Append("ALDT.PERSISTENCY_BONUS ");
            QryToGetChildRecords.Append("FROM AM_LV1_PERS_BONUS_DTL_T ALDT ");
            QryToGetChildRecords.Append("LEFT JOIN AM_AGENT_T AGT ON ");
            QryToGetChildRecords.Append("ALDT.ORG_ID = AGT.ORG_ID AND ALDT.AGENT_ID = AGT.AGENT_ID ");
            QryToGetChildRecords.Append("LEFT JOIN AM_AGENT_PARTNER_T AAPT ON ");
            QryToGetChildRecords.Append("ALDT.ORG_ID = AAPT.ORG_ID AND ALDT.AGENT_ID = AAPT.AGENT_ID AND ALDT.PARTNER_ID = AAPT.PARTNER_ID ");
            QryToGetChildRecords.Append("LEFT JOIN AM_AGENT_CHANNEL_T AACT ON ");
            QryToGetChildRecords.Append("ALDT.ORG_ID = AACT.ORG_ID AND ALDT.AGENT_ID = AACT.AGENT_ID AND ALDT.PARTNER_ID = AACT.PARTNER_ID AND ALDT.CHANNEL_ID = AACT.CHANNEL_ID ");
            QryToGetChildRecords.Append("LEFT JOIN AM_AGENT_CHANNEL_MODEL_T AACMT ON ");
            QryToGetChildRecords.Append("ALDT.ORG_ID = AACMT.ORG_ID AND ALDT.AGENT_ID = AACMT.AGENT_ID AND ALDT.PARTNER_ID = AACMT.PARTNER_ID AND ALDT.CHANNEL_ID = AACMT.CHANNEL_ID AND ALDT.MODEL_ID = AACMT.MODEL_ID ");
            QryToGetChildRecords.Append("LEFT JOIN AM_AGENT_DESIGNATION_T AADT ON ");
            QryToGetChildRecords.Append("AADT.ORG_ID = ALDT.ORG_ID AND AADT.AGENT_ID = ALDT.AGENT_ID AND AADT.PARTNER_ID = ALDT.PARTNER_ID AND AADT.CHANNEL_ID = ALDT.CHANNEL_ID AND AADT.MODEL_ID = AACMT.MODEL_ID ");
            QryToGetChildRecords.Append("LEFT JOIN AM_DESIGNATION_T ADT ON ");
            QryToGetChildRecords.Append("AADT.ORG_ID = ADT.ORG_ID AND AADT.DESIGNATION_ID = ADT.DESIGNATION_ID ");
            QryToGetChildRecords.Append("LEFT JOIN AM_LV1_PERS_BONUS_HEADER_T ASHT ON ");
            QryToGetChildRecords.Append("ALDT.ORG_ID = ASHT.ORG_ID AND ALDT.PROCESS_ID = ASHT.PROCESS_ID ");
            QryToGetChildRecords.Append("WHERE ALDT.ORG_ID=").Append(model.OrgId).Append(" AND ALDT.PROCESS_ID=").Append(model.ProcessId);
            DataTable Table = DB.ExecuteQuery(QryToGetChildRecords.ToString());
            return Table;
        }
        #endregion

        #region SaveBonusPersistencyProcess
        /// <summary>
        /// Inserts one AM_LV1_PERS_BONUS_DTL_T row per row returned by GetBonusPersistencyRecords,
        /// on the same command. model.ProcessId must already hold the header's id.
        /// </summary>
        public void SavePersistencyBonusProcess(CommonParamsDataModel model, OracleCommand command)
        {
            DataTable Dt = GetBonusPersistencyRecords(model, command);
            // An empty result inserts no details, and the header is still saved.
            if (Dt.Rows.Count > 0)
            {
                foreach (DataRow Row in Dt.Rows)
                {
                    // NULL columns become 0. Numeric values go through Convert.ToInt32, which
                    // rounds halves to even, so a BONUS_AMOUNT of 1234.5 is stored as 1234 and
                    // 1235.5 as 1236. Percentages and contributions are rounded the same way. Only
                    // PERSISTENCY_BONUS keeps its decimals.
                    int DuePlan = Row["DUE_PLAN"] == DBNull.Value ? 0 : Convert.ToInt32(Row["DUE_PLAN"]);
                    int DueContribution = Row["DUE_CONTRIBUTION"] == DBNull.Value ? 0 : Convert.ToInt32(Row["DUE_CONTRIBUTION"]);
                    int RenewedContribution = Row["RENEWED_CONTRIBUTION"] == DBNull.Value ? 0 : Convert.ToInt32(Row["RENEWED_CONTRIBUTION"]);
                    int PersYear2 = Row["PERS_YEAR_2"] == DBNull.Value ? 0 : Convert.ToInt32(Row["PERS_YEAR_2"]);
                    int PersYear3 = Row["PERS_YEAR_3"] == DBNull.Value ? 0 : Convert.ToInt32(Row["PERS_YEAR_3"]);
                    int BonusAmount = Row["BONUS_AMOUNT"] == DBNull.Value ? 0 : Convert.ToInt32(Row["BONUS_AMOUNT"]);
                    int DesignationId = Row["DESIGNATION_ID"] == DBNull.Value ? 0 : Convert.ToInt32(Row["DESIGNATION_ID"]);
                    int PartnerId = Row["PARTNER_ID"] == DBNull.Value ? 0 : Convert.ToInt32(Row["PARTNER_ID"]);
                    int ModelId = Row["MODEL_ID"] == DBNull.Value ? 0 : Convert.ToInt32(Row["MODEL_ID"]);
                    int AgentId = Row["AGENT_ID"] == DBNull.Value ? 0 : Convert.ToInt32(Row["AGENT_ID"]);
                    int PolicyId = Row["POLICY_ID"] == DBNull.Value ? 0 : Convert.ToInt32(Row["POLICY_ID"]);
                    int ChannelId = Row["CHANNEL_ID"] == DBNull.Value ? 0 : Convert.ToInt32(Row["CHANNEL_ID"]);
                    decimal PersistencyBonus = Row["PERSISTENCY_BONUS"] == DBNull.Value ? 0 : Convert.ToDecimal(Row["PERSISTENCY_BONUS"]);

                    // Each detail row is stamped with the current user and date. No last-updated
                    // columns are set here.
                    StringBuilder QRYPBPIN = new StringBuilder("INSERT INTO AM_LV1_PERS_BONUS_DTL_T (ORG_ID, PROCESS_ID, POLICY_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID, AGENT_ID, DESIGNATION_ID, DUE_PLAN, DUE_CONTRIBUTION, RENEWED_CONTRIBUTION, PERSISTENCY_YEAR_2, PERSISTENCY_YEAR_3, BONUS_AMOUNT,PERSISTENCY_BONUS, CREATED_BY, CREATION_DATE) ")
                        .Append("VALUES (").Append(model.OrgId).Append(", ").Append(model.ProcessId).Append(", ").Append(PolicyId).Append(", ").Append(PartnerId).Append(", ")
                        .Append(ChannelId).Append(", ").Append(ModelId).Append(", ").Append(AgentId).Append(", ").Append(DesignationId).Append(", ")
                        .Append(DuePlan).Append(", ").Append(DueContribution).Append(", ").Append(RenewedContribution).Append(", ")
                        .Append(PersYear2).Append(", ").Append(PersYear3).Append(", ").Append(BonusAmount).Append(",").Append(PersistencyBonus).Append(", '")
                        .Append(UserGlobals.GetUserName()).Append("', ").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                    DB.ExecuteDML(QRYPBPIN.ToString(), command);

                }
            }
        }
        #endregion

        #region DeleteProcess
        /// <summary>
        /// Removes every detail row of the org and process. It runs on the caller's command, so it
        /// belongs to the same transaction as the recompute that follows it.
        /// </summary>
        public void DeletePersistencyBonusChildProcess(CommonParamsDataModel model, OracleCommand command)
        {
            StringBuilder QryToDelPersistencyChildProcess = new StringBuilder("DELETE FROM AM_LV1_PERS_BONUS_DTL_T WHERE ORG_ID =").Append(model.OrgId).Append(" AND PROCESS_ID = ").Append(model.ProcessId);
            DB.ExecuteDML(QryToDelPersistencyChildProcess.ToString(), command);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Doubles single quotes so a value stays one SQL string literal, turning a'b into a''b.
        /// Null stays null, and StringBuilder then appends nothing between the quotes.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps a value only if every character is a letter, digit or underscore. "LOCK_FLAG"
        /// passes, while "LOCK FLAG" becomes empty. An empty input stays empty, and
        /// char.IsLetterOrDigit also accepts non-Latin letters.
        /// </summary>
        private static string SqlIdentifier(string value)
        {
            return value != null && value.All(c => char.IsLetterOrDigit(c) || c == '_') ? value : string.Empty;
        }
        #endregion
    }
}
