/*
 * Reads and posts production-commission processes held in IL_PRODUCTION_COMM_PROCESS_T and its
 * detail table. GetLookUp lists an organisation's processes with partner, channel and model names,
 * optionally limited to a date window. UpdateProcessFlag sets the lock or post flag of one
 * process. When posting, it first calls UpdateMainProcess, which copies each detail row's
 * commission onto its deferred allocation row in IL_DOC_ALLOC_DTL_COMM_T. UpdateMainProcess then
 * inserts a matching IL_DOC_COMMISSION_CYCLE_T row, numbered through GetMaxIlDocNo. All work in a
 * posting run goes through the one OracleCommand handed to the transaction delegate, so queries
 * later in the loop run on the same command as the rows written earlier in it.
 */
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using System.Data;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    public class ProductionCommissionInquiryService
    {
        public int OrgId
        {
            get;
            set;
        }
        /// <summary>
        /// Builds one SELECT over the process table. The LEFT JOINs keep a process even when its
        /// partner, channel or model row is missing; the name columns then come back null. The
        /// model join also matches on the channel found by the channel join, so a model is named
        /// only when both IDs resolve. Process dates are returned as DD-MM-YYYY text.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {

            var lookUpQuery = new StringBuilder(" SELECT  ");
            lookUpQuery.Append(" IPCPT.ORG_ID,IPCPT.PROCESS_ID,IPCPT.PARTNER_ID,APT.PARTNER_NAME,IPCPT.CHANNEL_ID,ADCT.CHANNEL_NAME,IPCPT.MODEL_ID ");
            lookUpQuery.Append(" ,ACMT.MODEL_NAME,IPCPT.LOCK_FLAG,IPCPT.POST_FLAG,TO_CHAR(IPCPT.PROCESS_DATE_FROM,'DD-MM-YYYY') PROCESS_DATE_FROM, TO_CHAR(IPCPT.PROCESS_DATE_TO,'DD-MM-YYYY') PROCESS_DATE_TO ");
            lookUpQuery.Append("  FROM IL_PRODUCTION_COMM_PROCESS_T IPCPT  ");
            lookUpQuery.Append("  LEFT JOIN AM_PARTNER_T APT ON  ");
            lookUpQuery.Append("  APT.PARTNER_ID = IPCPT.PARTNER_ID AND  ");
            lookUpQuery.Append("  APT.ORG_ID = IPCPT.ORG_ID ");
            lookUpQuery.Append("  LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON  ");
            lookUpQuery.Append("  ADCT.CHANNEL_ID = IPCPT.CHANNEL_ID AND  ");
            lookUpQuery.Append("  ADCT.ORG_ID = IPCPT.ORG_ID ");
            lookUpQuery.Append("  LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON  ");
            lookUpQuery.Append("  ACMT.MODEL_ID = IPCPT.MODEL_ID AND  ");
            lookUpQuery.Append("  ACMT.CHANNEL_ID=ADCT.CHANNEL_ID AND  ");
            lookUpQuery.Append("  ACMT.ORG_ID = IPCPT.ORG_ID  ");
            lookUpQuery.Append("  WHERE IPCPT.ORG_ID = '");
            lookUpQuery.Append(model.OrgId);
            lookUpQuery.Append("'");
            // The date window is applied only when both bounds are given; if either is blank,
            // every process of the organisation is returned. When applied, a process qualifies
            // only if its whole period lies inside the window. For example, a process running from
            // the first to the last day of a month matches a window covering that month, but not
            // one ending mid-month.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                lookUpQuery.Append(" AND IPCPT.PROCESS_DATE_FROM >= TO_DATE('");
                // Doubling single quotes keeps each date inside its SQL literal. The text must
                // match the DD_MM_YYYY format given to TO_DATE, or Oracle rejects the query.
                lookUpQuery.Append(model.FromDate.Replace("'", "''"));
                lookUpQuery.Append("','" + DateFormats.DD_MM_YYYY + "') AND IPCPT.PROCESS_DATE_TO <= TO_DATE('");
                lookUpQuery.Append(model.ToDate.Replace("'", "''"));
                lookUpQuery.Append("','" + DateFormats.DD_MM_YYYY + "')");
            }
            return DB.ExecuteQuery(lookUpQuery.ToString());
        }
        /// <summary>
        /// Sets LOCK_FLAG or POST_FLAG of one process (OrgId and ProcessTypeId) to the value in
        /// model.DocType. It also stamps the matching BY and DATE columns with the current user and
        /// the database time, then returns a message built from the record type.
        /// </summary>
        public string UpdateProcessFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string retMessage = null;
            // RecordType is placed in the SQL as a column name, so only these two values are
            // accepted; anything else throws before any database work.
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordBy = "LOCKED_BY";
                    RecordDate = "LOCKED_DATE";
                    retMessage = "Locked";
                    break;
                case "POST_FLAG":
                    RecordBy = "POSTED_BY";
                    RecordDate = "POSTED_DATE";
                    retMessage = "Posted";
                    break;
                default:
                    throw new CustomException("Invalid record type");
            }
            TransactionHandler ZTH = new TransactionHandler();
            var transactionBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                var updateQuery = new StringBuilder("UPDATE ");
                // Example: RecordType "LOCK_FLAG" with DocType "Y" gives SET LOCK_FLAG='Y',
                // LOCKED_BY set to the user name and LOCKED_DATE set to the sysdate syntax, for
                // the given ORG_ID and PROCESS_ID. A null DocType is written as an empty string.
                updateQuery.Append(" IL_PRODUCTION_COMM_PROCESS_T SET ").Append(model.RecordType).Append("='").Append((model.DocType ?? "").Replace("'", "''")).Append("',").Append(RecordBy).Append("='" + UserGlobals.GetUserName()).Append("',").Append(RecordDate).Append("=" + DBSyntax.GetSysdateSyntax()).Append(" WHERE ORG_ID=" + model.OrgId + "");
                updateQuery.Append(" AND PROCESS_ID=" + model.ProcessTypeId);
                DB.ExecuteDML(updateQuery.ToString(), command);
            });
            // Posting runs through UpdateMainProcess in its own transaction before the flag
            // transaction below executes. If posting throws, the exception leaves this method and
            // POST_FLAG is not changed.
            if (model.RecordType == "POST_FLAG")
            {
                UpdateMainProcess(model);
            }
            ZTH.ExecuteTransaction(transactionBody);
            // A DocType of "N" turns the message into "Record Has Been Un Locked" for either
            // record type; otherwise it reads "Locked" or "Posted".
            if(model.DocType =="N")
            {
                retMessage = "Un Locked";
            }
            return "Record Has Been " +retMessage;
        }
        /*Posting from IL_PROD_COMM_PROCESS_DTL_T to IL_DOC_ALLOC_DTL_COMM_T*/
        public string UpdateMainProcess(CommonParamsDataModel model)
        {
            // Posts every detail row of one process that has a non-zero commission rate. For each
            // row it reads the DEFERRED_TAG of the allocation row with the same key, overwrites
            // that row's rate and amount, and clears the tag. Then, when the row has an amount and
            // an agent, it inserts a commission-cycle row. Returns a fixed message once the
            // transaction has run.
            TransactionHandler ZTH = new TransactionHandler();
            var transactionBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
               
                // These parameters both build the WHERE clause and bind its values, so ORG_ID and
                // PROCESS_ID are the only filter besides the non-zero rate.
                OracleParameter[] GetWhereParams =
                {
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("PROCESS_ID", model.ProcessTypeId) 
                };
                var selectQuery = new StringBuilder("SELECT CHANNEL_ID,MODEL_ID,PARTNER_ID,DESIGNATION_ID,DESIGNATION_LEVEL,COMMISSION_RATE,COMMISSION_AMOUNT,ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,AGENT_ID");
                selectQuery.Append(" ,ENDORSEMENT_NO,APPLICATION_ID,ALLOCATION_ID,SUB_SERIAL_NO,SERIAL_NO");
                selectQuery.Append(" ,TRANSACTION_DATE,CREATED_BY,CREATION_DATE,MONTH_NO,ALLOCATION_TYPE,TRANSACTION_TYPE,COMMISSION_AMOUNT,COMMISSION_RATE_TOPUP");
                selectQuery.Append(" ,AGENCY_TYPE,REVERSAL_TAG,SUB_SERIAL_NO_REV,POLICY_TERM,PK_SERIAL_NO,CHARGE_SERIAL_NO,RIDER_CODE,COMMISSION_NATURE,JUMP_TAG,DEFERRED_TAG,MASTER_REF_NO,CONTRIBUTION_PAID_AMT,PROCESS_ID,INSTALLMENT_NO,DOC_REFERENCE_NO,COMMISSION_NATURE,BUS_CREDIT");
                selectQuery.Append(" FROM IL_PROD_COMM_PROCESS_DTL_T ").Append(DB.GetWhereFromParam(GetWhereParams)).Append(" AND COMMISSION_RATE !=0");
                var dt = DB.ExecuteQuery(selectQuery.ToString(), GetWhereParams, command);
                // Rows are read by position, so the order of the select list above must not
                // change. COMMISSION_AMOUNT and COMMISSION_NATURE each appear twice in it;
                // position 46 is the second COMMISSION_NATURE.
                for (int rowVar = 0; rowVar < dt.Rows.Count; rowVar++)
                {
                    var dr = dt.Rows[rowVar];
                    // The key model built from the row supplies the WHERE parameters of the
                    // allocation update, and the key columns and values of the cycle insert.
                    DocumentHeaderModelILAS PKModel = DocHeaderUtilityILAS.FillPKOnlyFromRow(dr, new DocumentHeaderModelILAS(), command);
                    // Blank fields become "0" so the numeric comparisons in the queries below
                    // still have a value; for example, an empty BRANCH_ID gives "BRANCH_ID=0".
                    string CommissionRatePercent = (dr[5].ToString().Trim() != "") ? dr[5].ToString().Trim() : "0";
                    string CommissionAmount = (dr[6].ToString().Trim() != "") ? dr[6].ToString().Trim() : "0";
                    string OrgId = (dr[7].ToString().Trim() != "") ? dr[7].ToString().Trim() : "0";
                    string BranchId = (dr[8].ToString().Trim() != "") ? dr[8].ToString().Trim() : "0";
                    string MainProductCode = (dr[9].ToString().Trim() != "") ? dr[9].ToString().Trim() : "0";
                    string SubProductCode = (dr[10].ToString().Trim() != "") ? dr[10].ToString().Trim() : "0";
                    string TakafulType = (dr[11].ToString().Trim() != "") ? dr[11].ToString().Trim() : "0";
                    string DocType = (dr[12].ToString().Trim() != "") ? dr[12].ToString().Trim() : "0";
                    string DocNo = (dr[13].ToString().Trim() != "") ? dr[13].ToString().Trim() : "0";
                    string DocYear = (dr[15].ToString().Trim() != "") ? dr[15].ToString().Trim() : "0";
                    string RecordType = (dr[14].ToString().Trim() != "") ? dr[14].ToString().Trim() : "0";
                    string IssueCount = (dr[16].ToString().Trim() != "") ? dr[16].ToString().Trim() : "0";
                    string EndorsementNo = (dr[18].ToString().Trim() != "") ? dr[18].ToString().Trim() : "0";
                    string ApplicationId = (dr[19].ToString().Trim() != "") ? dr[19].ToString().Trim() : "0";
                    string ChannelId = (dr[0].ToString().Trim() != "") ? dr[0].ToString().Trim() : "0";
                    string ModelId = (dr[1].ToString().Trim() != "") ? dr[1].ToString().Trim() : "0";
                    string DesignationId = (dr[3].ToString().Trim() != "") ? dr[3].ToString().Trim() : "0";
                    string DesignationLevel = (dr[4].ToString().Trim() != "") ? dr[4].ToString().Trim() : "0";
                    string AgentId = (dr[17].ToString().Trim() != "") ? dr[17].ToString().Trim() : "0";
                    string StpSerial = (dr[35].ToString().Trim() != "") ? dr[35].ToString().Trim() : "0";
                    string Installment = (dr[20].ToString().Trim() != "") ? dr[20].ToString().Trim() : "0";
                    string AllocationType = (dr[27].ToString().Trim() != "") ? dr[27].ToString().Trim() : "0";
                    // These fields are used as read, with no "0" default. Several names differ
                    // from the columns they read: Installment above is ALLOCATION_ID (20),
                    // CreationDate is CONTRIBUTION_PAID_AMT (42), MasterRefNo is INSTALLMENT_NO
                    // (44), CommPercentShare is AGENCY_TYPE (31), AgencyType is DOC_REFERENCE_NO
                    // (45), CommAmount is COMMISSION_NATURE (46) and BusinessCredit is BUS_CREDIT
                    // (47).
                    string SubserialNo = dr[21].ToString().Trim();
                    string SerialNo = dr[22].ToString().Trim();
                    string CreationDate= dr[42].ToString().Trim();
                    string MasterRefNo = dr[44].ToString().Trim();
                    string CommPercentShare = dr[31].ToString().Trim();
                    string AgencyType =dr[45].ToString().Trim();
                    string CommAmount = dr[46].ToString().Trim();
                    string BusinessCredit=dr[47].ToString().Trim();
                    // Finds the allocation row that matches the detail row on the full document
                    // key, plus allocation type, allocation ID, both serial numbers and
                    // PK_SERIAL_NO. The update below uses the same extra keys.
                    var AlocQuery = new StringBuilder("SELECT DEFERRED_TAG FROM IL_DOC_ALLOC_DTL_COMM_T");
                    AlocQuery.Append(" WHERE ORG_ID=" + OrgId + " AND  BRANCH_ID=" + BranchId + " AND MAIN_PRODUCT_CODE=" + MainProductCode + " AND");
                    AlocQuery.Append(" SUB_PRODUCT_CODE=" + SubProductCode + " AND TAKAFUL_TYPE='" + TakafulType + "' AND DOCUMENT_TYPE='" + DocType + "' AND");
                    AlocQuery.Append(" DOCUMENT_NO='" + DocNo + "' AND RECORD_TYPE='" + RecordType + "' AND DOCUMENT_YEAR='" + DocYear + "' AND ISSUE_COUNT=" + IssueCount + " AND");
                    AlocQuery.Append(" ENDORSEMENT_NO=" + EndorsementNo + " AND APPLICATION_ID=" + ApplicationId);
                    AlocQuery.Append(" AND ALLOCATION_TYPE=").Append(AllocationType);
                    AlocQuery.Append(" AND ALLOCATION_ID=").Append(Installment);
                    AlocQuery.Append(" AND SUB_SERIAL_NO=").Append(SubserialNo);
                    AlocQuery.Append(" AND SERIAL_NO=").Append(SerialNo);
                    AlocQuery.Append(" AND PK_SERIAL_NO=").Append(StpSerial);
                    var dtAloc = DB.ExecuteQuery(AlocQuery.ToString(), command);
                    // Only an allocation still marked deferred ("Y") is posted; any other tag
                    // throws and ends the run at this row. Because the update sets DEFERRED_TAG to
                    // 'N', posting the same process a second time reaches this exception on its
                    // first row. If no allocation row matches, Rows[0] has nothing to index and an
                    // exception is thrown as well.
                    if (dtAloc.Rows[0][0].ToString() == "Y")
                    {
                        var updateQuery = new StringBuilder("UPDATE IL_DOC_ALLOC_DTL_COMM_T ");
                        updateQuery.Append(" SET COMMISSION_RATE=").Append(CommissionRatePercent).Append(" ");
                        updateQuery.Append(" ,COMMISSION_AMOUNT=").Append(CommissionAmount).Append(" ");
                        updateQuery.Append(" ,DEFERRED_TAG='N' ");
                        updateQuery.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax());
                        updateQuery.Append(DB.GetWhereFromParam(PKModel.GetWhereParams));
                        updateQuery.Append(" AND ALLOCATION_TYPE=").Append(AllocationType);
                        updateQuery.Append(" AND ALLOCATION_ID=").Append(Installment);
                        updateQuery.Append(" AND SUB_SERIAL_NO=").Append(SubserialNo);
                        updateQuery.Append(" AND SERIAL_NO=").Append(SerialNo);
                        updateQuery.Append(" AND PK_SERIAL_NO=").Append(StpSerial);
                        DB.ExecuteDML(updateQuery.ToString(), PKModel.GetWhereParams, command);

                        // Computed for each posted row through the same command, so ids inserted
                        // earlier in this loop count. For example, with a current maximum of 41
                        // the first insert gets 42 and the next gets 43.
                        int MaxCommissionSerial = GetMaxIlDocNo(model.OrgId,command) + 1;
                        // Compared as text: only an amount or agent equal to "0", including blanks
                        // defaulted to "0", skips the insert.
                        if (CommissionAmount !="0" && AgentId !="0")
                        {
                            string docCols = DocHeaderUtilityILAS.GetPKColsForInsert();
                            string docVals = DocHeaderUtilityILAS.GetPKValsForInsert(PKModel);
                            var insQuery = new StringBuilder("INSERT INTO IL_DOC_COMMISSION_CYCLE_T( ");
                            insQuery.Append(" " + docCols + " ");
                            insQuery.Append(" , SERIAL_NO ");
                            insQuery.Append(" , COMMISSION_CYCLE_ID ");
                            insQuery.Append(" , CHANNEL_ID ");
                            insQuery.Append(" , CHANNEL_MODEL_ID ");
                            insQuery.Append(" , AGENT_CODE ");
                            insQuery.Append(" , CYCLE_LEVEL ");
                            insQuery.Append(" , DESIGNATION ");
                            insQuery.Append(" , ALLOCATION_CATEGORY ");
                            insQuery.Append(" , COMMISSION_RATE ");
                            insQuery.Append(" , COMMISSION_AMOUNT ");
                            insQuery.Append(" , AGENCY_TYPE ");
                            insQuery.Append(" ,SHARES ");
                            insQuery.Append(" , GROSS_CONTRIBUTION ");
                            insQuery.Append(" ,DOC_REFERENCE_NO ");
                            insQuery.Append(" ,COMM_PERCENT_SHARE ");
                            insQuery.Append(" ,ALLOCATION_ID");
                            insQuery.Append(" ,CONTRIBUTION_RECEIVED ");
                            insQuery.Append(" , INSTALLMENT_NO ");
                            insQuery.Append(" , POSTING_TAG ");
                            insQuery.Append(" ,POSTED_DATE ");
                            insQuery.Append(" ,POSTED_BY ");
                            insQuery.Append(" ,CREATION_DATE ");
                            insQuery.Append(" ,CREATED_BY ");
                            insQuery.Append(" ,ALLOCATION_TYPE ");
                            insQuery.Append(" ,CYCLE_NATURE)");
                            // Values follow the column list one for one. Through the renamed
                            // variables, each source field lands in the column of the same
                            // meaning: AGENCY_TYPE gets position 31, DOC_REFERENCE_NO gets 45,
                            // SHARES gets BUS_CREDIT, and both GROSS_CONTRIBUTION and
                            // CONTRIBUTION_RECEIVED get CONTRIBUTION_PAID_AMT.
                            insQuery.Append(" VALUES(").Append(docVals).Append(" ");
                            insQuery.Append(" ,").Append(SerialNo).Append(" ");
                            insQuery.Append(" ,").Append(MaxCommissionSerial).Append(" ");
                            insQuery.Append(" ,").Append(ChannelId).Append(" ");
                            insQuery.Append(" ,").Append(ModelId).Append(" ");
                            insQuery.Append(" , ").Append(AgentId).Append(" ");
                            insQuery.Append(" , '").Append(DesignationLevel).Append("' ");
                            insQuery.Append(" , '").Append(DesignationId).Append("' ");
                            insQuery.Append(" , '").Append(AllocationType).Append("' ");
                            insQuery.Append(" , ").Append(CommissionRatePercent).Append(" ");
                            insQuery.Append(" , ").Append(CommissionAmount).Append(" ");
                            insQuery.Append(" ,'").Append(CommPercentShare).Append("' ");
                            insQuery.Append(" , "+ BusinessCredit+ " ");
                            insQuery.Append(" ,").Append(CreationDate).Append(" ");
                            insQuery.Append(" , '"+AgencyType+"' ");
                            // COMM_PERCENT_SHARE is always '100' for rows inserted here.
                            insQuery.Append(" , '100' ");
                            insQuery.Append(" ,").Append(Installment).Append(" ");
                            insQuery.Append(" ,").Append(CreationDate).Append(" ");
                            insQuery.Append(" ,").Append(MasterRefNo).Append(" ");
                            // The cycle row is inserted already posted: POSTING_TAG 'Y', with
                            // posted and created date and user both set to the database time and
                            // the current user.
                            insQuery.Append(" ,'Y' ");
                            insQuery.Append(" ,"+ DBSyntax.GetSysdateSyntax() + " ");
                            insQuery.Append(" ,'"+UserGlobals.GetUserName()+"' ");
                            insQuery.Append(" ,"+ DBSyntax.GetSysdateSyntax() + " ");
                            insQuery.Append(" ,'"+UserGlobals.GetUserName()+"' ");
                            insQuery.Append(" ,'"+AllocationType+"' ");
                            insQuery.Append(" ,'"+CommAmount+"')");
                            DB.ExecuteDML(insQuery.ToString(), command);
                        }
                    }
                    else
                    {
                        // Thrown from inside the delegate, so no later detail row of this process
                        // is handled in this run.
                        throw new CustomException("Please checked commision already created");
                    }
                }
            });
            // The whole loop runs in one delegate, so all rows of the process are handled by a
            // single ExecuteTransaction call.
            ZTH.ExecuteTransaction(transactionBody);
            return "Record Has Been Saved";
        }
        /// <summary>
        /// Returns the highest COMMISSION_CYCLE_ID of the organisation, or 0 when it has none, so
        /// callers add one to get the next id. It runs on the caller's command, the one used for
        /// the inserts made earlier in the posting loop.
        /// </summary>
        internal int GetMaxIlDocNo(int OrgId,OracleCommand command)
        {
            string query = "SELECT to_number(" + DBSyntax.NVL +"(MAX(COMMISSION_CYCLE_ID),0)) FROM IL_DOC_COMMISSION_CYCLE_T";
            query = query + " WHERE ORG_ID=" + OrgId.ToString();
            DataTable dt = DB.ExecuteQuery(query, command);
            // int.Parse needs a whole number here; the 0 fallback keeps the value non-null for an
            // organisation with no rows.
            int MaxIssueCount = int.Parse(dt.Rows[0][0].ToString());
            return MaxIssueCount;
        }
    }
}
