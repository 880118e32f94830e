/*
 * Runs a deferred production-commission process over Oracle tables, with one master row per run
 * and detail rows per commission allocation. GetDefferedProposal reads deferred, unreversed
 * allocations for a date range and a selection, and its columns come back in the fixed order that
 * SaveProcessChild reads by index. SaveProcessMaster gives the run a new PROCESS_ID, and
 * SaveProcessChild copies the proposal rows under the model's ProcessTypeId. UpdateProcessChild
 * then reprices those detail rows from commission slabs and persistency data. The other methods
 * reload, edit, delete or list the master and detail rows, always keyed by ORG_ID plus a process
 * id.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    /// <summary>
    /// Has no state of its own apart from the field below, so each call depends only on its
    /// CommonParamsDataModel and the database.
    /// </summary>
    public class ProductionCommisionProcessService
    {
        DBService DBServiceObject = new DBService();
        /// <summary>
        /// Builds the body of a SQL IN list: each value is wrapped in single quotes around its
        /// SqlText.Literal form, and the items are joined by commas. Two values therefore give
        /// 'x','y', where x and y are their Literal forms. The values go through
        /// Cast&lt;object&gt;, so any IEnumerable works, including the string arrays passed here.
        /// </summary>
        private static string QuoteList(System.Collections.IEnumerable values)
        {
            return string.Join(",", values.Cast<object>().Select(v => "'" + SqlText.Literal(v) + "'"));
        }
        /// <summary>
        /// Returns the allocation rows still marked deferred for one organisation and designation
        /// level, with agent and designation names added. The column order of the SELECT is a
        /// contract: SaveProcessChild reads columns 0 to 44 by position, so reordering, adding or
        /// removing a column here means changing those indexes too.
        /// </summary>
        public DataTable GetDefferedProposal(CommonParamsDataModel model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT IDHT.MASTER_REF_NO,IDACT.BRANCH_ID,IDACT.MAIN_PRODUCT_CODE,IDACT.SUB_PRODUCT_CODE,IDACT.TAKAFUL_TYPE,IDACT.DOCUMENT_TYPE,IDACT.DOCUMENT_NO,IDACT.RECORD_TYPE,IDACT.DOCUMENT_YEAR,");
            sbQuery.Append(" IDACT.ISSUE_COUNT,IDACT.ENDORSEMENT_NO,IDACT.APPLICATION_ID,IDACT.ALLOCATION_ID,IDACT.SUB_SERIAL_NO,IDACT.SERIAL_NO,IDHT.CHANNEL_ID,IDHT.MODEL_ID,IDHT.PARTNER_ID,IDACT.DESIGNATION_ID,");
            sbQuery.Append(" IDACT.DESIGNATION_LEVEL,IDACT.COMMISSION_RATE,to_char(IDACT.TRANSACTION_DATE,'dd-MM-yyyy') AS TRANSACTION_DATE,IDACT.MONTH_NO,IDACT.ALLOCATION_TYPE,IDACT.TRANSACTION_TYPE,IDACT.COMMISSION_AMOUNT,IDACT.AGENT_ID,IDACT.COMMISSION_RATE_TOPUP,");
            sbQuery.Append(" IDACT.AGENCY_TYPE,IDACT.REVERSAL_TAG,IDACT.SUB_SERIAL_NO_REV,IDACT.POLICY_TERM,IDACT.PK_SERIAL_NO,IDACT.CHARGE_SERIAL_NO,IDACT.RIDER_CODE,IDACT.COMMISSION_NATURE,IDACT.JUMP_TAG,IDACT.DEFERRED_TAG,");
            sbQuery.Append(" IDAT.CONTRIBUTION_PAID_AMT,AGT.AGENT_NAME,ADT.DESIGNATION_NAME,IDACT.INSTALLMENT_NO,IDHT.DOC_REFERENCE_NO,IDACT.BUS_CREDIT_ADHOC,IDACT.BUS_CREDIT_REGULAR");
            // The header, allocation detail and commission tables are inner-joined on the full
            // document key, so a commission row appears only when both parent rows exist. Agent
            // and designation are outer joins, so a missing master record gives null names but
            // keeps the row.
            sbQuery.Append(" FROM IL_DOC_HEADER_T IDHT INNER JOIN IL_DOC_ALLOCATIONDTL_T IDAT ON"); 
            sbQuery.Append(" (IDHT.ORG_ID = IDAT.ORG_ID AND IDHT.BRANCH_ID = IDAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDAT.SUB_PRODUCT_CODE");
            sbQuery.Append(" AND IDHT.TAKAFUL_TYPE =IDAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDAT.RECORD_TYPE");
            sbQuery.Append(" AND IDHT.DOCUMENT_YEAR =IDAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDAT.APPLICATION_ID)");
            sbQuery.Append(" INNER JOIN IL_DOC_ALLOC_DTL_COMM_T IDACT ON (IDAT.ORG_ID = IDACT.ORG_ID AND IDAT.BRANCH_ID = IDACT.BRANCH_ID AND IDAT.MAIN_PRODUCT_CODE = IDACT.MAIN_PRODUCT_CODE AND IDAT.SUB_PRODUCT_CODE = IDACT.SUB_PRODUCT_CODE");
            sbQuery.Append(" AND IDAT.TAKAFUL_TYPE =IDACT.TAKAFUL_TYPE AND IDAT.DOCUMENT_TYPE = IDACT.DOCUMENT_TYPE AND IDAT.DOCUMENT_NO = IDACT.DOCUMENT_NO AND IDAT.RECORD_TYPE = IDACT.RECORD_TYPE");
            sbQuery.Append(" AND IDAT.DOCUMENT_YEAR =IDACT.DOCUMENT_YEAR AND IDAT.ISSUE_COUNT = IDACT.ISSUE_COUNT AND IDAT.ENDORSEMENT_NO = IDACT.ENDORSEMENT_NO AND IDAT.APPLICATION_ID = IDACT.APPLICATION_ID");
            sbQuery.Append(" AND IDAT.ALLOCATION_ID=IDACT.ALLOCATION_ID AND IDAT.SUB_SERIAL_NO=IDACT.SUB_SERIAL_NO) LEFT OUTER JOIN AM_AGENT_T AGT ON IDACT.AGENT_ID=AGT.AGENT_ID AND IDACT.ORG_ID=AGT.ORG_ID");
            sbQuery.Append(" LEFT OUTER JOIN AM_DESIGNATION_T ADT ON IDACT.DESIGNATION_ID=ADT.DESIGNATION_ID AND IDACT.ORG_ID=ADT.ORG_ID");
            // Only rows with DEFERRED_TAG 'Y' are picked; REVERSAL_TAG, SUB_SERIAL_NO_REV and
            // ENDORSEMENT_NO are filtered further below.
            sbQuery.Append(" WHERE IDACT.DEFERRED_TAG = 'Y' ");
            sbQuery.Append("AND IDHT.ORG_ID = ").Append(model.OrgId).Append(" ");
            sbQuery.Append("AND IDACT.DESIGNATION_LEVEL = ").Append(model.DesignationLevel).Append(" ");
            // ProductionType chooses the selection filter: R by sub-product, C by channel, M by
            // model, P by partner, PC by partner and channel, CM by channel and model. Any other
            // value adds no selection filter, which leaves only org, level, dates and agent.
            if (model.ProductionType == "R")
            { 
                sbQuery.Append("AND IDACT.SUB_PRODUCT_CODE IN (").Append(QuoteList(model.SelectedProducts)).Append(")");
            }
            else if (model.ProductionType == "C")
                sbQuery.Append("AND IDHT.CHANNEL_ID IN (").Append(QuoteList(model.SelectedChannels)).Append(")");
            else if (model.ProductionType == "M")
                sbQuery.Append("AND IDHT.MODEL_ID IN (").Append(QuoteList(model.SelectedModels)).Append(")");
            else if (model.ProductionType == "P")
            {
                sbQuery.Append("AND IDHT.PARTNER_ID IN (").Append(QuoteList(model.ProductionPartner)).Append(")");
            }
            else if (model.ProductionType == "PC")
            {
                sbQuery.Append("AND IDHT.PARTNER_ID IN (").Append(QuoteList(model.ProductionPartner)).Append(")");
                sbQuery.Append("AND IDHT.CHANNEL_ID IN (").Append(QuoteList(model.SelectedChannels)).Append(")");
            }
            else if (model.ProductionType == "CM")
            {
                sbQuery.Append("AND IDHT.CHANNEL_ID IN (").Append(QuoteList(model.SelectedChannels)).Append(")");
                sbQuery.Append("AND IDHT.MODEL_ID IN (").Append(QuoteList(model.SelectedModels)).Append(")");
            }
            // Drops reversed rows and reversal entries, and with ENDORSEMENT_NO = 0 keeps only the
            // base document and no endorsements.
            sbQuery.Append("AND IDACT.REVERSAL_TAG IS NULL ");
            sbQuery.Append("AND IDACT.SUB_SERIAL_NO_REV IS NULL ");
            sbQuery.Append("AND IDHT.ENDORSEMENT_NO = 0 ");
            // Both dates must be dd-MM-yyyy text; BETWEEN includes both ends, so 01-01-yyyy to
            // 31-01-yyyy takes rows dated on either boundary day.
            sbQuery.Append("AND IDACT.TRANSACTION_DATE BETWEEN TO_DATE('").Append(SqlText.Literal(model.DateFrom)).Append("', 'dd-MM-yyyy') ");
            sbQuery.Append("AND TO_DATE('").Append(SqlText.Literal(model.DateTo)).Append("', 'dd-MM-yyyy') ");
            // The agent filter is optional; a null or empty AgentId returns every agent at the
            // level.
            if (!string.IsNullOrEmpty(model.AgentId))
            {
                sbQuery.Append(" AND IDACT.AGENT_ID='" + SqlText.Literal(model.AgentId) + "'");
            }
            // Rows come back grouped by master reference, then allocation and sub-serial, which is
            // the order SaveProcessChild inserts them.
            sbQuery.Append(" ORDER BY IDHT.MASTER_REF_NO,IDACT.ALLOCATION_ID,IDACT.SUB_SERIAL_NO");
            DataTable resultDataTable = DB.ExecuteQuery(sbQuery.ToString());
            return resultDataTable;
        }

        /// <summary>
        /// Inserts one master row for a new run and returns its PROCESS_ID. The new id is one more
        /// than the current maximum for the organisation. If the table has no rows for that org,
        /// MAX returns null, which reads as an empty string, and the id stays 1. For example, an
        /// existing maximum of 7 gives 8.
        /// </summary>
        public int SaveProcessMaster(CommonParamsDataModel model)
        {
            int MaxProcessId = 1;
            TransactionHandler transactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                string sQuery = "SELECT MAX(PROCESS_ID) AS PROCESS_ID FROM IL_PRODUCTION_COMM_PROCESS_T WHERE ORG_ID=" + model.OrgId.ToString();
                DataTable dt = DB.ExecuteQuery(sQuery);
                // MaxProcessId starts at 1, so both an empty result table and a null MAX give the
                // first id.
                if (dt != null && dt.Rows.Count != 0)
                {
                    if (dt.Rows[0][0].ToString() == "")
                    {
                        MaxProcessId = 1;
                    }
                    else
                    {  
                        MaxProcessId = Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;
                    }
                }
                // The column list and the value appends below correspond by position; PARTNER_ID,
                // CHANNEL_ID, MODEL_ID and SUB_PRODUCT_CODE are stored as 0, and the actual
                // selections go into the PRODUCTION_PARTNER and MULTI_* text columns.
                StringBuilder sbQuery = new StringBuilder("INSERT INTO IL_PRODUCTION_COMM_PROCESS_T (ORG_ID, PROCESS_ID, PROCESS_DATE_FROM, PROCESS_DATE_TO, PARTNER_ID, CHANNEL_ID, MODEL_ID, LEVEL_ID, AGENT_ID, PERSISTENCY_TYPE, MASTER_REF_NO,PRODUCTION_TYPE,PRODUCTION_PARTNER,CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE,SUB_PRODUCT_CODE,MULTI_CHANNELS,MULTI_MODELS,MULTI_SUB_PRODUCT,LOCK_FLAG, POST_FLAG) VALUES (");
                sbQuery.Append(model.OrgId).Append(", ");
                sbQuery.Append(MaxProcessId).Append(", ");
                sbQuery.Append("TO_DATE('").Append(SqlText.Literal(model.DateFrom)).Append("', 'dd-MM-yyyy'), ");
                sbQuery.Append("TO_DATE('").Append(SqlText.Literal(model.DateTo)).Append("', 'dd-MM-yyyy'), ");
                sbQuery.Append(0).Append(", ");
                sbQuery.Append(0).Append(", "); 
                sbQuery.Append(0).Append(", ");
                sbQuery.Append(model.DesignationLevel).Append(", '");
                sbQuery.Append(SqlText.Literal(model.AgentId)).Append("', '");
                sbQuery.Append(model.PersistencyType).Append("', '");
                sbQuery.Append(SqlText.Literal(model.MasterRefNo)).Append("', '");
                sbQuery.Append(model.ProductionType).Append("', '");
                // A multi-selection is stored as one comma-separated string, so partners 10 and 20
                // become 10,20 and one partner is stored as itself. The arrays must not be null,
                // because .Length is read. An empty array joins to an empty string.
                sbQuery.Append(SqlText.Literal(model.ProductionPartner.Length == 1 ? model.ProductionPartner[0] : string.Join(",", model.ProductionPartner))).Append("', '");
                sbQuery.Append(UserGlobals.GetUserName()).Append("', ");
                sbQuery.Append(DBSyntax.GetSysdateSyntax()).Append(", '");
                sbQuery.Append(UserGlobals.GetUserName()).Append("', ");
                sbQuery.Append(DBSyntax.GetSysdateSyntax()).Append(", ");
                sbQuery.Append(0).Append(", '");
                sbQuery.Append(SqlText.Literal(model.SelectedChannels.Length == 1 ? model.SelectedChannels[0] : string.Join(",", model.SelectedChannels))).Append("', '");
                sbQuery.Append(SqlText.Literal(model.SelectedModels.Length == 1 ? model.SelectedModels[0] : string.Join(",", model.SelectedModels))).Append("', '");
                sbQuery.Append(SqlText.Literal(model.SelectedProducts.Length == 1 ? model.SelectedProducts[0] : string.Join(",", model.SelectedProducts))).Append("'");
                // A new run starts with LOCK_FLAG and POST_FLAG both 'N'; CheckFlag can read these
                // columns later.
                sbQuery.Append(", 'N', 'N')");
                DB.ExecuteDML(sbQuery.ToString(), command);
            };
            // The id is assigned inside the delegate, so the value returned is the one used in the
            // INSERT once ExecuteTransaction has run the body.
            transactionHandlerObject.ExecuteTransaction(body);
            return MaxProcessId;
        }
        /// <summary>
        /// Copies every row of model.dtRecords into the detail table under PROCESS_ID =
        /// model.ProcessTypeId. Each row is inserted through its own TransactionHandler, one at a
        /// time, and not as one batch. An empty table inserts nothing and still returns the saved
        /// message.
        /// </summary>
        public string SaveProcessChild(CommonParamsDataModel model)
        {
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");
            if (model.dtRecords.Rows.Count > 0)
            {
                for (int i = 0; i < model.dtRecords.Rows.Count; i++)
                {
                    // Column positions follow the SELECT order of GetDefferedProposal, for example
                    // 21 is TRANSACTION_DATE as dd-MM-yyyy text and 43 and 44 are the two
                    // business-credit percentages.
                    string MASTER_REF_NO = model.dtRecords.Rows[i][0].ToString();
                    // Values spliced into the INSERT without quotes fall back to "0" when empty,
                    // because an empty value would leave a gap such as ",," in the VALUES list.
                    // Text columns placed inside quotes, such as TAKAFUL_TYPE or JUMP_TAG, are
                    // left as they are and store an empty string.
                    string BRANCH_ID = model.dtRecords.Rows[i][1].ToString() != "" ? model.dtRecords.Rows[i][1].ToString() : "0";
                    string MAIN_PRODUCT_CODE = model.dtRecords.Rows[i][2].ToString() != "" ? model.dtRecords.Rows[i][2].ToString() : "0";
                    string SUB_PRODUCT_CODE = model.dtRecords.Rows[i][3].ToString() != "" ? model.dtRecords.Rows[i][3].ToString() : "0";
                    string TAKAFUL_TYPE = model.dtRecords.Rows[i][4].ToString();
                    string DOCUMENT_TYPE = model.dtRecords.Rows[i][5].ToString();
                    string DOCUMENT_NO = model.dtRecords.Rows[i][6].ToString();
                    string RECORD_TYPE = model.dtRecords.Rows[i][7].ToString();
                    string DOCUMENT_YEAR = model.dtRecords.Rows[i][8].ToString();
                    string ISSUE_COUNT = model.dtRecords.Rows[i][9].ToString() != "" ? model.dtRecords.Rows[i][9].ToString() : "0";
                    string ENDORSEMENT_NO = model.dtRecords.Rows[i][10].ToString() != "" ? model.dtRecords.Rows[i][10].ToString() : "0";
                    string APPLICATION_ID = model.dtRecords.Rows[i][11].ToString() != "" ? model.dtRecords.Rows[i][11].ToString() : "0";
                    string ALLOCATION_ID = model.dtRecords.Rows[i][12].ToString() != "" ? model.dtRecords.Rows[i][12].ToString() : "0";
                    string SUB_SERIAL_NO = model.dtRecords.Rows[i][13].ToString() != "" ? model.dtRecords.Rows[i][13].ToString() : "0";
                    string SERIAL_NO = model.dtRecords.Rows[i][14].ToString() != "" ? model.dtRecords.Rows[i][14].ToString() : "0";
                    string CHANNEL_ID = model.dtRecords.Rows[i][15].ToString() != "" ? model.dtRecords.Rows[i][15].ToString() : "0";
                    string MODEL_ID = model.dtRecords.Rows[i][16].ToString() != "" ? model.dtRecords.Rows[i][16].ToString() : "0";
                    string PARTNER_ID = model.dtRecords.Rows[i][17].ToString() != "" ? model.dtRecords.Rows[i][17].ToString() : "0";
                    string DESIGNATION_ID = model.dtRecords.Rows[i][18].ToString() != "" ? model.dtRecords.Rows[i][18].ToString() : "0";
                    string DESIGNATION_LEVEL = model.dtRecords.Rows[i][19].ToString() != "" ? model.dtRecords.Rows[i][19].ToString() : "0";
                    string COMMISSION_RATE = model.dtRecords.Rows[i][20].ToString() != "" ? model.dtRecords.Rows[i][20].ToString() : "0";
                    string TRANSACTION_DATE = model.dtRecords.Rows[i][21].ToString();
                    string MONTH_NO = model.dtRecords.Rows[i][22].ToString() != "" ? model.dtRecords.Rows[i][22].ToString() : "0";
                    string ALLOCATION_TYPE = model.dtRecords.Rows[i][23].ToString() != "" ? model.dtRecords.Rows[i][23].ToString() : "0";
                    string TRANSACTION_TYPE = model.dtRecords.Rows[i][24].ToString() != "" ? model.dtRecords.Rows[i][24].ToString() : "0";
                    string COMMISSION_AMOUNT = model.dtRecords.Rows[i][25].ToString() != "" ? model.dtRecords.Rows[i][25].ToString() : "0";
                    string AGENT_ID = model.dtRecords.Rows[i][26].ToString() != "" ? model.dtRecords.Rows[i][26].ToString() : "0";
                    string COMMISSION_RATE_TOPUP = model.dtRecords.Rows[i][27].ToString() != "" ? model.dtRecords.Rows[i][27].ToString() : "0";
                    string AGENCY_TYPE = model.dtRecords.Rows[i][28].ToString();
                    string REVERSAL_TAG = model.dtRecords.Rows[i][29].ToString();
                    string SUB_SERIAL_NO_REV = model.dtRecords.Rows[i][30].ToString() != "" ? model.dtRecords.Rows[i][30].ToString() : "0";
                    string POLICY_TERM = model.dtRecords.Rows[i][31].ToString() != "" ? model.dtRecords.Rows[i][31].ToString() : "0";
                    string PK_SERIAL_NO = model.dtRecords.Rows[i][32].ToString() != "" ? model.dtRecords.Rows[i][32].ToString() : "0";
                    string CHARGE_SERIAL_NO = model.dtRecords.Rows[i][33].ToString() != "" ? model.dtRecords.Rows[i][33].ToString() : "0";
                    string RIDER_CODE = model.dtRecords.Rows[i][34].ToString() != "" ? model.dtRecords.Rows[i][34].ToString() : "0";
                    string COMMISSION_NATURE = model.dtRecords.Rows[i][35].ToString();
                    string JUMP_TAG = model.dtRecords.Rows[i][36].ToString();
                    string DEFERRED_TAG = model.dtRecords.Rows[i][37].ToString();
                    string CONTRIBUTION_PAID_AMT = model.dtRecords.Rows[i][38].ToString() != "" ? model.dtRecords.Rows[i][38].ToString() : "0";
                    string AGENT_NAME = model.dtRecords.Rows[i][39].ToString();
                    string DESIGNATION_NAME = model.dtRecords.Rows[i][40].ToString();
                    string INSTALLMENT_NO = model.dtRecords.Rows[i][41].ToString() != "" ? model.dtRecords.Rows[i][41].ToString() : "0";
                    string DOC_REFERENCE_NO = model.dtRecords.Rows[i][42].ToString() != "" ? model.dtRecords.Rows[i][42].ToString() : "0";
                    string BUS_CREDIT_ADHOC = model.dtRecords.Rows[i][43].ToString() != "" ? model.dtRecords.Rows[i][43].ToString() : "0"; ;
                    string BUS_CREDIT_REGULAR = model.dtRecords.Rows[i][44].ToString() != "" ? model.dtRecords.Rows[i][44].ToString() : "0"; 
                    // BUS_CREDIT is the percentage of the paid contribution that counts as
                    // business. Allocation type 1 uses the regular percentage and 2 uses the ad
                    // hoc one; everything else, including an empty type that was defaulted to "0",
                    // counts in full as 100.
                    string BUS_CREDIT = null;
                    switch (ALLOCATION_TYPE)
                    {
                        case "1":
                            BUS_CREDIT = BUS_CREDIT_REGULAR;
                            break;
                        case "2":
                            BUS_CREDIT = BUS_CREDIT_ADHOC;
                            break;
                        default:
                            BUS_CREDIT = "100";
                            break;
                    }
                    TransactionHandler transactionHandlerObject = new TransactionHandler();
                    TransactionHandler.TransactionBody body = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
                    {
                        // The insert column list matches the VALUES order below by position;
                        // CREATED_BY and CREATION_DATE come from the current user and the database
                        // sysdate and not from the row.
                        StringBuilder sbQuery = new StringBuilder("INSERT INTO IL_PROD_COMM_PROCESS_DTL_T(ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT");
                        sbQuery.Append(" ,ENDORSEMENT_NO,APPLICATION_ID,ALLOCATION_ID,SUB_SERIAL_NO,SERIAL_NO,CHANNEL_ID,MODEL_ID,PARTNER_ID,DESIGNATION_ID,DESIGNATION_LEVEL,COMMISSION_RATE");
                        sbQuery.Append(" ,TRANSACTION_DATE,CREATED_BY,CREATION_DATE,MONTH_NO,ALLOCATION_TYPE,TRANSACTION_TYPE,COMMISSION_AMOUNT,AGENT_ID,COMMISSION_RATE_TOPUP");
                        sbQuery.Append(" ,AGENCY_TYPE,REVERSAL_TAG,SUB_SERIAL_NO_REV,POLICY_TERM,PK_SERIAL_NO,CHARGE_SERIAL_NO,RIDER_CODE,COMMISSION_NATURE,JUMP_TAG,DEFERRED_TAG,MASTER_REF_NO,CONTRIBUTION_PAID_AMT,PROCESS_ID,INSTALLMENT_NO,DOC_REFERENCE_NO,BUS_CREDIT) VALUES");
                        sbQuery.Append(" (" + model.OrgId.ToString() + "," + BRANCH_ID + "," + MAIN_PRODUCT_CODE + "," + SUB_PRODUCT_CODE + ",'" + TAKAFUL_TYPE + "','" + DOCUMENT_TYPE + "','" + DOCUMENT_NO + "','" + RECORD_TYPE + "','" + DOCUMENT_YEAR + "'," + ISSUE_COUNT + "," + ENDORSEMENT_NO + "," + APPLICATION_ID + ",");
                        // TRANSACTION_DATE is parsed back with the DateFormats.DD_MM_YYYY pattern,
                        // so it has to stay in the same day-month-year text form that the proposal
                        // query's to_char produced.
                        sbQuery.Append(" " + ALLOCATION_ID + "," + SUB_SERIAL_NO + "," + SERIAL_NO + "," + CHANNEL_ID + "," + MODEL_ID + "," + PARTNER_ID + "," + DESIGNATION_ID + "," + DESIGNATION_LEVEL + "," + COMMISSION_RATE + ",to_date('" + TRANSACTION_DATE + "', '" + DateFormats.DD_MM_YYYY + "'),'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + "," + MONTH_NO + "," + ALLOCATION_TYPE + ",");
                        // PROCESS_ID is filled from model.ProcessTypeId, so UpdateProcessChild,
                        // DeleteProcessChild and GetChildRecords find these rows only when they
                        // are called with the same id.
                        sbQuery.Append(" " + TRANSACTION_TYPE + "," + COMMISSION_AMOUNT + "," + AGENT_ID + "," + COMMISSION_RATE_TOPUP + ",'" + AGENCY_TYPE + "','" + REVERSAL_TAG + "'," + SUB_SERIAL_NO_REV + "," + POLICY_TERM + "," + PK_SERIAL_NO + "," + CHARGE_SERIAL_NO + "," + RIDER_CODE + ",'" + COMMISSION_NATURE + "','" + JUMP_TAG + "','" + DEFERRED_TAG + "','" + MASTER_REF_NO + "'," + CONTRIBUTION_PAID_AMT + "," + model.ProcessTypeId.ToString() + "," + INSTALLMENT_NO + ",'" + DOC_REFERENCE_NO + "'," + BUS_CREDIT + ")");
                        DB.ExecuteDML(sbQuery.ToString(), command);
                    };
                    transactionHandlerObject.ExecuteTransaction(body);
                }
            }
            return "Record Has Been Saved";
        }
        /// <summary>
        /// Reprices the detail rows of one process in a single transaction. A SELECT groups the
        /// rows into buckets and finds the commission slab for each bucket, then an UPDATE writes
        /// the slab's rates back to the matching detail rows. A bucket with no matching slab still
        /// comes back, through the LEFT JOIN, with rates of 0, so its rows get a rate and amount of
        /// 0.
        /// </summary>
        public string UpdateProcessChild(CommonParamsDataModel model)
        {
            TransactionHandler transactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                // Columns are read by position in the loop below: 0 is the regular rate, 10 is the
                // ad hoc rate, and 2 to 9 are the bucket keys used in the UPDATE's WHERE clause.
                StringBuilder selectQuery = new StringBuilder("SELECT  NVL(QRYB.REGULAR_RATE,0),QRYA.CONTRIBUTION_PAID_AMT,QRYA.AGENT_ID,QRYA.MAIN_PRODUCT_CODE,QRYA.SUB_PRODUCT_CODE,QRYA.CHANNEL_ID,QRYA.MODEL_ID,QRYA.DESIGNATION_ID,QRYA.DESIGNATION_LEVEL,QRYA.POLICY_YEAR,NVL(QRYB.ADHOC_RATE,0) FROM");
                // QRYA sums contribution weighted by business credit, so 5000 paid at BUS_CREDIT
                // 80 counts as 4000. POLICY_YEAR is whole years from the header's COMM_DATE to the
                // installment's DUE_DATE, plus one: 30 months gives floor(2.5)+1 = 3. If either
                // date is missing the result is 1.
                selectQuery.Append(" (SELECT SUM(IPCT.CONTRIBUTION_PAID_AMT*NVL(IPCT.BUS_CREDIT,0)/100) AS CONTRIBUTION_PAID_AMT,IPCT.AGENT_ID,IPCT.MAIN_PRODUCT_CODE,IPCT.SUB_PRODUCT_CODE,IPCT.PARTNER_ID,IPCT.CHANNEL_ID,IPCT.MODEL_ID,DESIGNATION_ID,DESIGNATION_LEVEL,NVL(FLOOR(MONTHS_BETWEEN(IDIAT.DUE_DATE,IDHT.COMM_DATE)/12)+1,1) POLICY_YEAR");
                selectQuery.Append(" FROM IL_PROD_COMM_PROCESS_DTL_T IPCT LEFT OUTER JOIN IL_DOC_HEADER_T IDHT ON IPCT.ORG_ID = IDHT.ORG_ID AND IPCT.BRANCH_ID=IDHT.BRANCH_ID AND IPCT.MAIN_PRODUCT_CODE = IDHT.MAIN_PRODUCT_CODE AND IPCT.SUB_PRODUCT_CODE = IDHT.SUB_PRODUCT_CODE AND IPCT.TAKAFUL_TYPE = IDHT.TAKAFUL_TYPE");
                selectQuery.Append(" AND IPCT.DOCUMENT_TYPE = IDHT.DOCUMENT_TYPE AND IPCT.DOCUMENT_NO = IDHT.DOCUMENT_NO AND IPCT.RECORD_TYPE = IDHT.RECORD_TYPE AND IPCT.DOCUMENT_YEAR = IDHT.DOCUMENT_YEAR AND IPCT.ISSUE_COUNT = IDHT.ISSUE_COUNT AND IPCT.ENDORSEMENT_NO = IDHT.ENDORSEMENT_NO AND IPCT.APPLICATION_ID = IDHT.APPLICATION_ID");
                selectQuery.Append(" LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT ON IPCT.ORG_ID = IDIAT.ORG_ID AND IPCT.BRANCH_ID=IDIAT.BRANCH_ID AND IPCT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IPCT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE AND IPCT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IPCT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE");
                selectQuery.Append(" AND IPCT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IPCT.RECORD_TYPE = IDIAT.RECORD_TYPE AND IPCT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IPCT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IPCT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IPCT.APPLICATION_ID = IDIAT.APPLICATION_ID  AND IPCT.INSTALLMENT_NO = IDIAT.INSTALLMENT_NO WHERE PROCESS_ID = " + model.ProcessTypeId.ToString() + " AND IPCT.ORG_ID = " + model.OrgId.ToString());
                selectQuery.Append(" GROUP BY IPCT.AGENT_ID,IPCT.MAIN_PRODUCT_CODE,IPCT.SUB_PRODUCT_CODE,IPCT.PARTNER_ID,IPCT.CHANNEL_ID,IPCT.MODEL_ID,DESIGNATION_ID,DESIGNATION_LEVEL,NVL(FLOOR(MONTHS_BETWEEN(IDIAT.DUE_DATE,IDHT.COMM_DATE)/12)+1,1)) QRYA LEFT JOIN");
                // PersistencyType chooses the persistency table and its join keys: A by agent
                // only, M by partner, channel, model and agent, P by partner and agent, C by
                // partner, channel and agent. Only rows for the current calendar year from
                // DateTime.Now are used.
                if (model.PersistencyType == "A")
                {
                    // QRYD holds the highest persistency year per key, and QRYC is joined at the
                    // policy year capped at that maximum. With policy year 5 and a maximum of 3,
                    // the year-3 persistency figures are used.
                    selectQuery.Append(" (SELECT AGENT_ID,max(PERSISTENCY_YEAR) MAX_PERSISTENCY_YEAR FROM  AM_AGENT_PERSISTENCY_LV1_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_YEAR = '" + System.DateTime.Now.Year.ToString() + "' group by AGENT_ID) QRYD ON QRYA.AGENT_ID=QRYD.AGENT_ID");
                    selectQuery.Append(" LEFT JOIN (SELECT AGENT_ID,PERSISTENCY_YEAR,PERSISTENCY_PERCENTAGE,CONTRIBUTION_PERS_PERCENTAGE FROM  AM_AGENT_PERSISTENCY_LV1_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_YEAR='" + System.DateTime.Now.Year.ToString() + "') QRYC ON QRYA.AGENT_ID=QRYC.AGENT_ID AND CASE WHEN QRYA.POLICY_YEAR > QRYD.MAX_PERSISTENCY_YEAR THEN QRYD.MAX_PERSISTENCY_YEAR  ELSE QRYA.POLICY_YEAR END = QRYC.PERSISTENCY_YEAR");
                }
                else if (model.PersistencyType == "M")
                {
                    selectQuery.Append(" (SELECT PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID,max(PERSISTENCY_YEAR) MAX_PERSISTENCY_YEAR FROM AM_AGENT_PERSISTENCY_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_YEAR = '" + System.DateTime.Now.Year.ToString() + "' group by PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID) QRYD ON QRYA.PARTNER_ID=QRYD.PARTNER_ID AND QRYA.CHANNEL_ID=QRYD.CHANNEL_ID AND QRYA.MODEL_ID=QRYD.MODEL_ID AND QRYA.AGENT_ID=QRYD.AGENT_ID");
                    selectQuery.Append(" LEFT JOIN (SELECT PARTNER_ID,CHANNEL_ID,MODEL_ID,AGENT_ID,PERSISTENCY_YEAR,PERSISTENCY_PERCENTAGE,CONTRIBUTION_PERS_PERCENTAGE FROM AM_AGENT_PERSISTENCY_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_YEAR='" + System.DateTime.Now.Year.ToString() + "') QRYC ON QRYA.PARTNER_ID=QRYC.PARTNER_ID AND QRYA.CHANNEL_ID=QRYC.CHANNEL_ID AND QRYA.MODEL_ID=QRYC.MODEL_ID AND QRYA.AGENT_ID=QRYC.AGENT_ID AND CASE WHEN QRYA.POLICY_YEAR > QRYD.MAX_PERSISTENCY_YEAR THEN QRYD.MAX_PERSISTENCY_YEAR  ELSE QRYA.POLICY_YEAR END = QRYC.PERSISTENCY_YEAR");
                }
                else if (model.PersistencyType == "P")
                {
                    selectQuery.Append(" (SELECT PARTNER_ID,AGENT_ID,max(PERSISTENCY_YEAR) MAX_PERSISTENCY_YEAR FROM AM_AGENT_PERSISTENCY_LV2_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_YEAR = '" + System.DateTime.Now.Year.ToString() + "' group by PARTNER_ID,AGENT_ID) QRYD ON QRYA.PARTNER_ID=QRYD.PARTNER_ID AND QRYA.AGENT_ID=QRYD.AGENT_ID");
                    selectQuery.Append(" LEFT JOIN (SELECT PARTNER_ID,AGENT_ID,PERSISTENCY_YEAR,PERSISTENCY_PERCENTAGE,CONTRIBUTION_PERS_PERCENTAGE FROM AM_AGENT_PERSISTENCY_LV2_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_YEAR='" + System.DateTime.Now.Year.ToString() + "') QRYC ON QRYA.PARTNER_ID=QRYC.PARTNER_ID AND QRYA.AGENT_ID=QRYC.AGENT_ID AND CASE WHEN QRYA.POLICY_YEAR > QRYD.MAX_PERSISTENCY_YEAR THEN QRYD.MAX_PERSISTENCY_YEAR  ELSE QRYA.POLICY_YEAR END = QRYC.PERSISTENCY_YEAR");
                }
                else if (model.PersistencyType == "C")
                {
                    selectQuery.Append(" (SELECT PARTNER_ID,CHANNEL_ID,AGENT_ID,max(PERSISTENCY_YEAR) MAX_PERSISTENCY_YEAR FROM AM_AGENT_PERSISTENCY_LV3_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_YEAR = '" + System.DateTime.Now.Year.ToString() + "' group by PARTNER_ID,CHANNEL_ID,AGENT_ID) QRYD ON QRYA.PARTNER_ID=QRYD.PARTNER_ID AND QRYA.CHANNEL_ID=QRYD.CHANNEL_ID AND QRYA.AGENT_ID=QRYD.AGENT_ID");
                    selectQuery.Append(" LEFT JOIN (SELECT PARTNER_ID,CHANNEL_ID,AGENT_ID,PERSISTENCY_YEAR,PERSISTENCY_PERCENTAGE,CONTRIBUTION_PERS_PERCENTAGE FROM AM_AGENT_PERSISTENCY_LV3_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_YEAR='" + System.DateTime.Now.Year.ToString() + "') QRYC ON QRYA.PARTNER_ID=QRYC.PARTNER_ID AND QRYA.CHANNEL_ID=QRYC.CHANNEL_ID AND QRYA.AGENT_ID=QRYC.AGENT_ID AND CASE WHEN QRYA.POLICY_YEAR > QRYD.MAX_PERSISTENCY_YEAR THEN QRYD.MAX_PERSISTENCY_YEAR  ELSE QRYA.POLICY_YEAR END = QRYC.PERSISTENCY_YEAR");
                }
                // QRYB lists the commission slabs for the model's designation level, each with a
                // rate pair and a minimum and maximum band, and takes PERSISTENCY_BASIS from the
                // setup header when one exists.
                selectQuery.Append(" LEFT JOIN (SELECT ISPS.MINIMUM_CONTRIBUTION,ISPS.MAXIMUM_CONTRIBUTION,NVL(ISPS.REGULAR_RATE,0) REGULAR_RATE,NVL(ISPS.ADHOC_RATE,0) ADHOC_RATE,ISPC.CHANNEL_MODEL,ISPC.DISTRIBUTIN_CHANNEL,");
                selectQuery.Append(" ISPC.DESIGNATION_LEVEL,ISPC.DESIGNATION_MODEL,ISPC.MAIN_PRODUCT_CODE,ISPC.SUB_PRODUCT_CODE,ISPC.POLICY_TERM,ISPC.COMMISSION_TYPE,ISPH.PERSISTENCY_BASIS FROM ILAS_SUB_PROD_COMM_SETUP_T ISPC INNER JOIN ILAS_SUB_PROD_COMM_SLABS_T ISPS ON ISPC.ORG_ID = ISPS.ORG_ID AND ISPC.MAIN_PRODUCT_CODE = ISPS.MAIN_PRODUCT_CODE AND ISPC.SUB_PRODUCT_CODE = ISPS.SUB_PRODUCT_CODE");
                selectQuery.Append(" AND ISPC.COMM_RATE_ID = ISPS.COMM_RATE_ID LEFT OUTER JOIN IL_SUB_PROD_COMM_SETUPHD_T ISPH ON ISPC.ORG_ID = ISPH.ORG_ID AND ISPC.MAIN_PRODUCT_CODE = ISPH.MAIN_PRODUCT_CODE AND ISPC.SUB_PRODUCT_CODE = ISPH.SUB_PRODUCT_CODE AND ISPC.DISTRIBUTIN_CHANNEL = ISPH.CHANNEL_ID AND ISPC.CHANNEL_MODEL = ISPH.MODEL_ID");
                selectQuery.Append(" WHERE ISPC.ORG_ID = " + model.OrgId.ToString() + " AND ISPC.DESIGNATION_LEVEL = " + model.DesignationLevel.ToString() + ") QRYB ON QRYA.MAIN_PRODUCT_CODE = QRYB.MAIN_PRODUCT_CODE AND QRYA.SUB_PRODUCT_CODE = QRYB.SUB_PRODUCT_CODE");
                // A slab matches when its POLICY_TERM equals the policy year for COMMISSION_TYPE
                // V, or the capped persistency year for P. Its band must contain the weighted
                // contribution for V. For P, the band must contain either the persistency
                // percentage, when PERSISTENCY_BASIS is 'P', or the contribution persistency
                // percentage. Other commission types match nothing.
                selectQuery.Append(" AND QRYA.DESIGNATION_ID = QRYB.DESIGNATION_MODEL AND QRYA.DESIGNATION_LEVEL = QRYB.DESIGNATION_LEVEL AND QRYA.CHANNEL_ID = QRYB.DISTRIBUTIN_CHANNEL AND QRYA.MODEL_ID = QRYB.CHANNEL_MODEL AND CASE QRYB.COMMISSION_TYPE WHEN 'V' THEN QRYA.POLICY_YEAR WHEN 'P' THEN QRYC.PERSISTENCY_YEAR END = QRYB.POLICY_TERM AND CASE QRYB.COMMISSION_TYPE WHEN 'V' then QRYA.CONTRIBUTION_PAID_AMT WHEN 'P' THEN CASE WHEN QRYB.PERSISTENCY_BASIS='P' ");
                selectQuery.Append(" THEN QRYC.PERSISTENCY_PERCENTAGE ELSE QRYC.CONTRIBUTION_PERS_PERCENTAGE END END BETWEEN QRYB.MINIMUM_CONTRIBUTION AND QRYB.MAXIMUM_CONTRIBUTION");
                DataTable dtData = DB.ExecuteQuery(selectQuery.ToString(), command);
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    string REGULAR_RATE = dtData.Rows[i][0].ToString();
                    string ADHOC_RATE = dtData.Rows[i][10].ToString();
                    // ALLOCATION_TYPE 1 takes the regular rate and any other type takes the ad hoc
                    // rate. The amount is the unweighted CONTRIBUTION_PAID_AMT times the rate over
                    // 100, rounded to whole units: 12345 at 7.5 gives 925.875, rounded to 926.
                    StringBuilder updateQuery = new StringBuilder("UPDATE IL_PROD_COMM_PROCESS_DTL_T SET COMMISSION_RATE=CASE WHEN ALLOCATION_TYPE=1 THEN " + REGULAR_RATE + " ELSE " + ADHOC_RATE + " END, COMMISSION_AMOUNT= round(CONTRIBUTION_PAID_AMT * CASE WHEN ALLOCATION_TYPE=1 THEN " + REGULAR_RATE + " ELSE " + ADHOC_RATE + " END / 100 ,0)");
                    updateQuery.Append(" WHERE AGENT_ID=" + dtData.Rows[i][2].ToString() + " AND MAIN_PRODUCT_CODE=" + dtData.Rows[i][3].ToString() + " AND SUB_PRODUCT_CODE=" + dtData.Rows[i][4].ToString());
                    updateQuery.Append(" AND CHANNEL_ID=" + dtData.Rows[i][5].ToString() + " AND MODEL_ID=" + dtData.Rows[i][6].ToString() + " AND DESIGNATION_ID=" + dtData.Rows[i][7].ToString() + " AND DESIGNATION_LEVEL=" + dtData.Rows[i][8].ToString());
                    // POLICY_TERM on the detail rows is compared with the computed policy year, so
                    // only rows whose stored term equals that year are repriced.
                    updateQuery.Append(" AND ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_ID=" + model.ProcessTypeId.ToString() + " AND POLICY_TERM=" + dtData.Rows[i][9].ToString());
                    DB.ExecuteDML(updateQuery.ToString(), command);
                }
            };
            transactionHandlerObject.ExecuteTransaction(body);
            return "Process has been completed";
        }
        /// <summary>
        /// Removes every detail row of one process for the organisation; the master row in
        /// IL_PRODUCTION_COMM_PROCESS_T is kept.
        /// </summary>
        public string DeleteProcessChild(CommonParamsDataModel model)
        {
            TransactionHandler transactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                StringBuilder sbQuery = new StringBuilder("DELETE FROM IL_PROD_COMM_PROCESS_DTL_T WHERE ORG_ID= ").Append(model.OrgId).Append("AND PROCESS_ID= ").Append(model.ProcessTypeId);
                DB.ExecuteDML(sbQuery.ToString(), command);
            };
            transactionHandlerObject.ExecuteTransaction(body);
            return "Record Has Been Deleted";
        }
        /// <summary>
        /// Rewrites the master row's dates, selections, level and types for an existing process,
        /// using the same comma-joined encoding as SaveProcessMaster. AgentId and MasterRefNo are
        /// changed only when they are non-empty, so passing empty values keeps the stored ones.
        /// </summary>
        public string UpdateProcessMaster(CommonParamsDataModel model)
        {
            TransactionHandler transactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                StringBuilder sbQuery = new StringBuilder("UPDATE IL_PRODUCTION_COMM_PROCESS_T SET ");
                sbQuery.Append("PROCESS_DATE_FROM = TO_DATE('").Append(SqlText.Literal(model.DateFrom)).Append("', 'dd-MM-yyyy'), ");
                sbQuery.Append("PROCESS_DATE_TO = TO_DATE('").Append(SqlText.Literal(model.DateTo)).Append("', 'dd-MM-yyyy'), ");
                // The selection arrays must not be null, because .Length is read; this matches
                // SaveProcessMaster, so master rows always hold one comma-separated string for
                // each selection.
                sbQuery.Append("MULTI_CHANNELS = '").Append(SqlText.Literal(model.SelectedChannels.Length == 1 ? model.SelectedChannels[0] : string.Join(",", model.SelectedChannels))).Append("', ");
                sbQuery.Append("MULTI_MODELS ='").Append(SqlText.Literal(model.SelectedModels.Length == 1 ? model.SelectedModels[0] : string.Join(",", model.SelectedModels))).Append("', ");
                sbQuery.Append("LEVEL_ID = ").Append(model.DesignationLevel).Append(", ");
                sbQuery.Append("PERSISTENCY_TYPE = '").Append(model.PersistencyType).Append("', ");
                sbQuery.Append("PRODUCTION_TYPE = '").Append(model.ProductionType).Append("', ");
                sbQuery.Append("PRODUCTION_PARTNER = '").Append(SqlText.Literal(model.ProductionPartner.Length == 1 ? model.ProductionPartner[0] : string.Join(",", model.ProductionPartner))).Append("', ");
                sbQuery.Append("LAST_UPDATED_BY = '").Append(UserGlobals.GetUserName()).Append("', ");
                sbQuery.Append("LAST_UPDATE_DATE = ").Append(DBSyntax.GetSysdateSyntax()).Append(", ");
                sbQuery.Append("MULTI_SUB_PRODUCT= '").Append(SqlText.Literal(model.SelectedProducts.Length == 1 ? model.SelectedProducts[0] : string.Join(",", model.SelectedProducts))).Append("'");
                if(!string.IsNullOrEmpty(model.AgentId))
                {
                    sbQuery.Append(", AGENT_ID = '").Append(SqlText.Literal(model.AgentId)).Append("'");
                }
                if(!string.IsNullOrEmpty(model.MasterRefNo))
                {
                    sbQuery.Append(", MASTER_REF_NO = '").Append(SqlText.Literal(model.MasterRefNo)).Append("'");
                }
                // The row is found by ProcessTypeId and OrgId, the same pair the detail methods
                // use.
                sbQuery.Append(" WHERE PROCESS_ID = ").Append(model.ProcessTypeId).Append(" ");
                sbQuery.Append("AND ORG_ID = ").Append(model.OrgId);
                DB.ExecuteDML(sbQuery.ToString(), command);
            };
            transactionHandlerObject.ExecuteTransaction(body);
            return "Record has been updated";
        }

        /// <summary>
        /// Returns the master row of one process with dates formatted as dd-MON-yyyy, so a month
        /// comes back as a name and not as a number. The table starts empty and is replaced inside
        /// the transaction body, so a caller gets a non-null table even if the body assigns
        /// nothing.
        /// </summary>
        public DataTable GetProcessMaster(CommonParamsDataModel model)
        {
            DataTable _responseDataTable = new DataTable();
            TransactionHandler transactionHandlerObject = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                StringBuilder sbQuery = new StringBuilder("SELECT ORG_ID,PROCESS_ID,TO_CHAR(PROCESS_DATE_FROM,'dd-MON-yyyy') AS PROCESS_DATE_FROM,TO_CHAR(PROCESS_DATE_TO,'dd-MON-yyyy') AS PROCESS_DATE_TO,PARTNER_ID,CHANNEL_ID,MODEL_ID,LEVEL_ID");
                sbQuery.Append(" ,AGENT_ID,MASTER_REF_NO,PERSISTENCY_TYPE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE FROM IL_PRODUCTION_COMM_PROCESS_T ");
                sbQuery.Append(" WHERE PROCESS_ID=").Append(model.ProcessTypeId).Append(" AND ORG_ID=").Append(model.OrgId);
                _responseDataTable = DB.ExecuteQuery(sbQuery.ToString(), command);
            };
            transactionHandlerObject.ExecuteTransaction(body);
            return _responseDataTable;
        }

        /// <summary>
        /// Returns the detail rows of one process for display, sorted by master reference, with
        /// agent and designation names and the allocation type shown as its TYPE_DESC.
        /// BUS_CREDIT_AMOUNT is the paid contribution times BUS_CREDIT over 100: 2000 at 50 gives
        /// 1000.
        /// </summary>
        public DataTable GetChildRecords(CommonParamsDataModel model)
        {
            DataTable dtData = DB.ExecuteQuery("SELECT LEVEL_ID,AGENT_ID,MASTER_REF_NO FROM IL_PRODUCTION_COMM_PROCESS_T  WHERE PROCESS_ID=" + model.ProcessTypeId.ToString() + " AND ORG_ID=" + model.OrgId.ToString());
            StringBuilder sbQuery = new StringBuilder("SELECT IDACPT.MASTER_REF_NO,AGT.AGENT_NAME,ADT.DESIGNATION_NAME,IDACPT.CONTRIBUTION_PAID_AMT,IDACPT.COMMISSION_RATE");
            sbQuery.Append(" ,IDACPT.COMMISSION_AMOUNT,to_char(IDACPT.TRANSACTION_DATE,'dd-MM-yyyy') AS TRANSACTION_DATE,IATST.TYPE_DESC ALLOCATION_TYPE,IDACPT.BUS_CREDIT,(IDACPT.CONTRIBUTION_PAID_AMT * IDACPT.BUS_CREDIT) /100 AS BUS_CREDIT_AMOUNT FROM IL_PROD_COMM_PROCESS_DTL_T IDACPT LEFT OUTER JOIN AM_AGENT_T AGT ON IDACPT.AGENT_ID=AGT.AGENT_ID AND");
            sbQuery.Append(" IDACPT.ORG_ID=AGT.ORG_ID LEFT OUTER JOIN AM_DESIGNATION_T ADT");
            sbQuery.Append(" ON IDACPT.DESIGNATION_ID=ADT.DESIGNATION_ID AND IDACPT.ORG_ID=ADT.ORG_ID LEFT OUTER JOIN IL_ALLOC_TYPE_SETUP_T IATST ON IDACPT.ORG_ID=IATST.ORG_ID AND IDACPT.ALLOCATION_TYPE=IATST.TYPE_CODE");
            sbQuery.Append(" WHERE PROCESS_ID=" + model.ProcessTypeId.ToString() + " AND IDACPT.ORG_ID=" + model.OrgId.ToString());
            sbQuery.Append(" ORDER BY IDACPT.MASTER_REF_NO");
            DataTable dtStrucLevel = DB.ExecuteQuery(sbQuery.ToString());
            return dtStrucLevel;
        }
        /// <summary>
        /// Reads named columns of one master row, found by model.PROCESS_ID and not by
        /// ProcessTypeId. RecordType is the select list. It must be non-empty and contain only
        /// letters, digits, underscores and commas, so it can name one column such as LOCK_FLAG or
        /// several, such as LOCK_FLAG,POST_FLAG. Anything else throws ArgumentException before a
        /// query is built.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            string recordType = Convert.ToString(model.RecordType);
            if (string.IsNullOrEmpty(recordType) || !recordType.All(c => char.IsLetterOrDigit(c) || c == '_' || c == ','))
                throw new ArgumentException("Invalid record type.");
            StringBuilder Query = new StringBuilder("Select " + recordType + " FROM IL_PRODUCTION_COMM_PROCESS_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_ID=" + model.PROCESS_ID.ToString());
            return DB.ExecuteQuery(Query.ToString());
        }
        /// <summary>
        /// Reloads one master row by model.PROCESS_ID for editing. Dates come back as dd-MM-yyyy,
        /// the same text form that SaveProcessMaster and UpdateProcessMaster pass to TO_DATE, and
        /// the MULTI_* columns return the comma-joined selections stored there.
        /// </summary>
        public DataTable PreloadMasterValues(CommonParamsDataModel model)
        {
            StringBuilder Query = new StringBuilder("Select TO_CHAR(PROCESS_DATE_FROM,'dd-MM-yyyy') AS PROCESS_DATE_FROM,TO_CHAR(PROCESS_DATE_TO,'dd-MM-yyyy') PROCESS_DATE_TO,PARTNER_ID,CHANNEL_ID,MODEL_ID,LEVEL_ID,AGENT_ID,MASTER_REF_NO,SUB_PRODUCT_CODE,PERSISTENCY_TYPE,PRODUCTION_TYPE,PRODUCTION_PARTNER,MULTI_SUB_PRODUCT,MULTI_CHANNELS,MULTI_MODELS FROM IL_PRODUCTION_COMM_PROCESS_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND PROCESS_ID=" + model.PROCESS_ID.ToString());
            return DB.ExecuteQuery(Query.ToString());
        }
        /// <summary>
        /// Lists the id and name of every partner in the organisation, without filtering or
        /// ordering.
        /// </summary>
        public DataTable GetPartner(CommonParamsDataModel model)
        {
            StringBuilder Query = new StringBuilder("Select PARTNER_ID,PARTNER_NAME FROM AM_PARTNER_T WHERE ORG_ID=" + model.OrgId.ToString());
            return DB.ExecuteQuery(Query.ToString());
        }
    }
}
