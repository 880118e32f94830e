/*
 * Posts insurance documents to the general ledger and applies alteration changes to the posted
 * copy of a document, all through SQL run on one OracleCommand that each public entry point gets
 * from a TransactionHandler. Post, PostBulk, LockDocument and ApproveDocument read the document
 * row with GetDocData and then take the static balanceLock. Posting then validates and applies
 * alterations, and for financial document types walks the due installments. For each installment
 * it updates the installment tags and commission cycle, then runs every mapped accounting matrix
 * through UpdateMatrixVariables and CreateAdvice to write advice header, detail and sub-ledger
 * rows, a voucher and posting history. Last it marks the header posted. Sysdate is cached per
 * instance, so one instance gives one posting run a single date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Http.Results;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// Holds no state besides the two cached sysdate fields, so callers that want one frozen date
    /// across a whole posting run must reuse the same instance. Methods take an OracleCommand and
    /// build their SQL as strings. Row selection mostly comes from
    /// DocumentHeaderModel.GetWhereCond, which names the posted ("P"), original ("O") or history
    /// ("A") instance of a document.
    /// </summary>
    public class PostingService
    {
        /// <summary>
        /// Static, so it serializes Post, PostBulk, LockDocument and ApproveDocument across every
        /// PostingService instance in the process, not only within one object. UpdateSubProduct and
        /// UpdateAMLRiskProfile do not take it.
        /// </summary>
        private static readonly object balanceLock = new object();
        /// <summary>
        /// Compared against model.MODULE_CODE in GetYear, InstallmentWisePost, Post, LockDocument,
        /// ApproveDocument and the tag-update methods. GetDocData and GetPostingDate compare
        /// against ProjectGlobalValues constants instead.
        /// </summary>
        public static readonly string MODULE_UNDERWRITING = "001";

        //One instance so all will use same sysdate.
        //If need to freeze for more instances, better to make this part of context.
        private string _Sysdate = null;

        /// <summary>
        /// Get Sysdate as string
        /// </summary>
        /// <param name="command"></param>
        /// <returns>DD/MM/YYYY</returns>
        public string GetSysdate(OracleCommand command)
        {
            // Only the first call queries the database. Later calls return the cached string and
            // ignore the command they are passed. Split(' ')[0] keeps the date part of a value
            // such as "DD/MM/YYYY HH:MI:SS".
            if (_Sysdate == null)
                _Sysdate = FenleRex.DordaTia.Utils.DBSyntax.GetSysdate(command).Split(' ')[0];
            return _Sysdate;
        }

        /// <summary>
        /// Cache for GetSysdateObject. It stays null until the first call, then holds the same
        /// DateTime for the life of the instance.
        /// </summary>
        private DateTime? _SysdateObject = null;
        /// <summary>
        /// Get Sysdate as DateTime
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public DateTime GetSysdateObject(OracleCommand command)
        {
            // The command is used only when nothing is cached yet. GetYear passes null here and
            // relies on an earlier call having filled the cache, or on DBSyntax coping with a null
            // command. CreateAdvice calls this for every inserted row and gets the same timestamp
            // each time.
            if(_SysdateObject == null)
                _SysdateObject = FenleRex.DordaTia.Utils.DBSyntax.GetSysdateObject(command);
            return (DateTime)_SysdateObject;
        }

        /// <summary>
        /// Fetch Document Header Info along with Dimesions
        /// </summary>
        /// <param name="model"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public DataTable GetDocData(PostingDataModel model, OracleCommand transaction)
        {
            // Returned unchanged when MODULE_CODE matches neither module, so callers that read
            // Rows[0] fail on any other module code.
            DataTable dt = new DataTable();

            // The underwriting query returns one TK_DOC_HEADER_T row per matching document. Most
            // date columns come back as strings in the global input format, and ISSUE_DATE_YEAR
            // holds only the year, which GetYear reads.
            if (model.MODULE_CODE == ProjectGlobalValues.MODULE_UNDERWRITING)
            {
                // BASE_CURRENCY_CODE is a fixed literal column. CreateAdvice compares
                // CURRENCY_CODE with it to decide whether EXCHANGE_RATE is read from the row or
                // taken as 1.
                string sql = "select ";
                sql += "  ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO,PPS_PARTY_CODE, ";
                sql += " PPS_FOLIO_CODE,";
                sql += DBSyntax.GetDateAsString("GDH_ISSUE_DATE", PelnoLor.GetGlobalInputDateFormat()) + " GDH_ISSUE_DATE"; sql += " ,";
                sql += DBSyntax.GetDateAsString("GDH_ISSUE_DATE", DateFormats.YYYY) + " ISSUE_DATE_YEAR"; sql += " ,";
                sql += DBSyntax.GetDateAsString("GDH_COMM_DATE", PelnoLor.GetGlobalInputDateFormat()) + " GDH_COMM_DATE"; sql += " ,";
                sql += DBSyntax.GetDateAsString("GDH_EXPIRY_DATE", PelnoLor.GetGlobalInputDateFormat()) + " GDH_EXPIRY_DATE"; sql += " ,GDH_SUM_INSURED,GDH_GROSS_PREMIUM,GDH_NET_PREMIUM,GDH_POLICYCHARGES,";
                sql += DBSyntax.GetDateAsString("CREATION_DATE", PelnoLor.GetGlobalInputDateFormat()) + " CREATION_DATE"; sql += " , ";
                sql += " CREATED_BY,";
                sql += DBSyntax.GetDateAsString("LAST_UPDATE_DATE", PelnoLor.GetGlobalInputDateFormat()) + " LAST_UPDATE_DATE"; sql += " ,LAST_UPDATED_BY,REMARKS,MEMBER_ID_TYPE,PREMIUM_BASIS,PRODUCER_CODE,CURRENCY_CODE,PAYMENT_MODE,PAYER_TYPE, ";
                sql += " RATE_BASED_ON,DATA_TYPE,MEMBER_ID_LABEL,WAKALA_FEE,LOADING_OVRD_RATE,LOADING_RATE,POLICY_FEE,OVERRIDING_RATE,EXCHANGE_RATE,";
                sql += DBSyntax.GetDateAsString("NEXT_DUE_DATE", PelnoLor.GetGlobalInputDateFormat()) + " NEXT_DUE_DATE";
                sql += " , ";
                sql += DBSyntax.GetDateAsString("QUOTATION_DATE", PelnoLor.GetGlobalInputDateFormat()) + " QUOTATION_DATE";
                sql += " ,SUB_DOCUMENT_NO,ISSUE_COUNT,STANDARD_TREATY,"; sql += DBSyntax.GetDateAsString("POST_DATE", PelnoLor.GetGlobalInputDateFormat()) + " POST_DATE"; sql += " ,POSTING_TAG,POST_USER, 'PKR' BASE_CURRENCY_CODE ";
                // "where 1=1" lets every key filter below be appended uniformly with a leading "
                // and ".
                sql += " from TK_DOC_HEADER_T where 1=1 ";

                // The key must be present in model.keys, or the dictionary indexer throws before
                // any SQL runs. The value is stored on the model for the posting and lock code
                // that follows.
                model.APPLICATION_ID = model.keys["APPLICATION_ID"].ToInt32();

                // This permanently removes the key from model.keys. It is therefore missing from
                // the WHERE clause here and from every later use of the same dictionary, such as
                // GetRefKey and the sub-ledger placeholders.
                if (model.IsGroupHealth)
                    model.keys.Remove("NEW_PRODUCT_CODE");

                // Each non-empty key becomes an equality filter, and ISSUE_DATE is never used.
                // Column names pass through ColumnIdentifier and values have single quotes
                // doubled. For example, DOCUMENT_NO = O'1 becomes " and DOCUMENT_NO = 'O''1' ".
                // Empty values are dropped, so an all-empty dictionary selects every header row.
                foreach (KeyValuePair<string, string> kv in model.keys)
                {
                    if (!string.IsNullOrEmpty(kv.Value) && kv.Key != "ISSUE_DATE")
                        sql += " and " + ColumnIdentifier(kv.Key) + " = '" + kv.Value.Replace("'", "''") + "' ";
                }

                // Runs on the caller's command, so the read sees uncommitted changes made earlier
                // in the same transaction.
                dt = DB.ExecuteQuery(sql, transaction);
            }
            else if (model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM)
            {
                //fetching additional columns for claims
                var sql = new StringBuilder("select ").Append(DBSyntax.GetDateAsString("a.REPORTING_DATE", DateFormats.YYYY) + " AS ISSUE_DATE_YEAR,");
                // The left join pulls currency and exchange rate from the policy header matching
                // the claim's policy and endorsement. With no match these columns are null, and
                // CreateAdvice will then throw on the missing currency.
                sql.Append("b.CURRENCY_CODE,b.EXCHANGE_RATE, 'PKR' BASE_CURRENCY_CODE ");
                sql.Append(" from TK_CLAIM_INTIMATION_T a left join tk_doc_header_t b on a.org_id=b.org_id and a.branch_id=b.branch_id and a.application_id=b.application_id and a.policy_no=b.master_ref_no and a.endorsement_no=b.endorsement_no ");
                sql.Append(" where 1=1 ");

                // The listed keys are never turned into filters. Every other non-empty key filters
                // on table alias a (the intimation table), using the same column check and quote
                // doubling as the underwriting branch.
                foreach (KeyValuePair<string, string> kv in model.keys)
                {
                    if (!string.IsNullOrEmpty(kv.Value)
                        && (kv.Key != "ASSESSMENT_ID" && kv.Key != "BENEFIT_CODE" && kv.Key != "SERIAL_CODE" && kv.Key != "INVESTIGATOR_CODE" && kv.Key != "SETTLEMENT_ID" && kv.Key != "TREATY_CODE"))
                        sql.Append(" and a." + ColumnIdentifier(kv.Key) + " = '" + kv.Value.Replace("'", "''") + "' ");
                }

                // The claim query selects only the year and currency columns, so claim rows lack
                // fields such as GDH_DOC_REFERENCE_NO that the underwriting-only methods read.
                dt = DB.ExecuteQuery(sql.ToString(), transaction);
            }

            return dt;
        }

        /// <summary>
        /// Accepts a name only if, after trimming, it starts with an ASCII letter and contains only
        /// letters, digits, '_', '$' or '#'. " POLICY_NO " returns "POLICY_NO". "1ABC", "A-B" and
        /// null (treated as "") throw CustomException. It is used wherever a caller-supplied key or
        /// column list is spliced into SQL.
        /// </summary>
        private static string ColumnIdentifier(string name)
        {
            string trimmed = (name ?? "").Trim();
            bool valid = trimmed.Length > 0 && ((trimmed[0] >= 'A' && trimmed[0] <= 'Z') || (trimmed[0] >= 'a' && trimmed[0] <= 'z'))
                && trimmed.All(ch => (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') || ch == '_' || ch == '$' || ch == '#');
            if (!valid)
                throw new CustomException("Invalid column name: " + name);
            return trimmed;
        }

        /// <summary>
        /// Returns true or throws, never false. It throws when any benefit row of the document has
        /// a quotation net or gross rate different from its policy rate. ValidateDocument calls it
        /// only for financial document types.
        /// </summary>
        public bool isQuotationRateNotEqualToPolciyRate(DocumentHeaderModel docHeader, OracleCommand transaction)
        {

            //this check restricts stamp duty calculations which might differ due to difference in premium when Gross Rate differ from quotation rate.
            string sql = "select Q_NET_RATE from GLAS_DOC_BENEFIT_T " + docHeader.GetWhereCond + " AND (Q_NET_RATE<> NET_RATE OR Q_GROSS_RATE <> GROSS_RATE) ";
            DataTable dt = DB.ExecuteQuery(sql, transaction);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("Gross Rate not equal to Quation Gross Rate or net rate not equal to quotation net rate");
            }

            return true;
        }

        public void UpdateCostCenterCodeOnDoc(DocumentHeaderModel docHeader, string CostCenterCode, OracleCommand transaction)
        {
            // Stamps the cost center together with the current user and database sysdate on the
            // header rows matched by docHeader.GetWhereCond.
            string sql = "update TK_DOC_HEADER_T set COST_CENTER_CODE='" + CostCenterCode + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + docHeader.GetWhereCond;
            DB.ExecuteDML(sql, transaction);
        }

        /// <summary>
        /// Get List of GL Matrices Mapped for Document or SubProduct based on ModuleType
        /// </summary>
        /// <param name="model"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public SortedList<int, AccountingMatrixDataModel> GetMatrix(PostingDataModel model, OracleCommand transaction)
        {
            // The returned SortedList is keyed by int, so InstallmentWisePost runs the matrices in
            // ascending key order.
            AccountingMatrixService service = AccountingMatrixService.GetInstance();
            //fetch GL Matrix Details for all matrices
            return service.GetMappedMatrix(model, transaction);
        }

        #region Accounting Matrix Handling - Fetching Variable Values & Recording Variable Values

        /// <summary>
        /// Joins the placeholder values, each preceded by "~", with keys ignored. {ORG_ID:"1",
        /// BRANCH_ID:"2"} gives "~1~2", and an empty dictionary gives "". The result follows the
        /// order in which the dictionary enumerates its entries.
        /// </summary>
        public string GetRefKey(Dictionary<string, string> Placeholders)
        {
            string RefKey = "";
            foreach (KeyValuePair<string, string> kv in Placeholders)
            {
                RefKey = RefKey + "~" + kv.Value;
            }
            return RefKey;
        }

        public int GetYear(PostingDataModel model, DataTable dt_DocInfo)
        {
            // Starts from the cached sysdate year; this is the year for every module except
            // underwriting.
            int PostingYear = GetSysdateObject(null).Year;

            //Get YEAR from Document
            if (model.MODULE_CODE == MODULE_UNDERWRITING)
                PostingYear = Convert.ToInt32(dt_DocInfo.Rows[0]["ISSUE_DATE_YEAR"].ToString());

            // For underwriting, dt_DocInfo must have at least one row holding a numeric
            // ISSUE_DATE_YEAR, or Rows[0] or Convert.ToInt32 throws.
            return PostingYear;
        }

        public string GetPostingDate(PostingDataModel model, OracleCommand command)
        {
            // Claims and everything else use different period-setup lookups. Both are given
            // today's database date without its time part and return the date string that posting
            // then uses throughout.
            if (model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM)
                return PeriodSetupService.GetFreezedPeriodDateClaim(model.ORG_ID, model.BRANCH_ID, model.APPLICATION_ID, DBSyntax.GetSysdate(command).Split(' ')[0], command);
            else
                return PeriodSetupService.GetFreezedPeriodDateUnderwriting(model.ORG_ID, model.BRANCH_ID, model.APPLICATION_ID, DBSyntax.GetSysdate(command).Split(' ')[0], command);
        }

        public bool GetFinancial(DocumentHeaderModel model, OracleCommand command)
        {
            // Stays "" when the document type has no setup row, so the method returns false and
            // the document is treated as non-financial.
            string FinancialValue = "";

            // Built before the branch but run only for non-alteration documents. Alterations take
            // the tag from their alteration type instead of the document type.
            string sql = "select * from DOCUMENT_TYPE_SETUP_T ";
            sql += " WHERE ORG_ID='" + model.OrgId.ToString() + "' and DOCUMENT_TYPE='" + model.DocType + "' ";

            if (model.IsAlteration)
            {
                FinancialValue = AlterationTypeService.GetAlterationTypeInfo(model.OrgId, model.AlterationType).FINANCIAL_TAG;
            }
            else
            {
                DataTable dt = DB.ExecuteQuery(sql, command);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    FinancialValue = dr["FINANCIAL_TAG"].ToString();
                }
            }
            // Only an exact "Y" counts as financial; "y", null or any other value gives false.
            return (FinancialValue == "Y");
        }

        #endregion

        #region Alteration Processing of Items

        /// <summary>
        /// Removes from the posted ("P") copy every item that the alteration marks with ITEM_STATUS
        /// 'D', along with its dependent data. A null status counts as 'N', so unmarked items are
        /// kept.
        /// </summary>
        public void ProcessDeletedAlterationItems(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);

            //get original posted document
            var DocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "P", command);

            InsuredCalculationService service = new InsuredCalculationService();

            // The alteration document decides which items are deleted, but the rows actually
            // deleted belong to the posted document (DocObj).
            string sql = " select ITEM_NO from GLAS_DOC_INSURED_ITEMS_T " + AlterationDocObj.GetWhereCond
                + " and " + DBSyntax.NVL + "(ITEM_STATUS,'N')='D' ";
            DataTable dt = DB.ExecuteQuery(sql, command);
            foreach (DataRow dr in dt.Rows)
            {
                //Delete Item Data
                string ItemCond = DocObj.GetWhereCond;
                // ITEM_NO is quoted as a string literal and appended to the posted document's
                // condition, so each pass touches one item only.
                ItemCond += " AND ITEM_NO ='" + dr["ITEM_NO"].ToString() + "' ";
                // Dependent item data is removed through InsuredCalculationService before the item
                // row itself is deleted.
                service.DeleteItemData(ItemCond, command);

                //Delete Item
                string sql2 = "delete from GLAS_DOC_INSURED_ITEMS_T " + ItemCond;
                DB.ExecuteDML(sql2, command);
            }

        }

        /// <summary>
        /// For items the alteration marks 'U', rebuilds the posted copy's underwriting benefits and
        /// medicals. What happens to the item and benefit rows depends on whether the alteration
        /// type is financial.
        /// </summary>
        public void ProcessUpdatedAlterationItems(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);

            //get original posted document
            var DocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "P", command);

            InsuredCalculationService service = new InsuredCalculationService();

            string sql = " select ITEM_NO," + DBSyntax.NVL + "(COUNTER_OFFER_TAG,'N') COUNTER_OFFER_TAG from GLAS_DOC_INSURED_ITEMS_T " + AlterationDocObj.GetWhereCond
                + " and " + DBSyntax.NVL + "(ITEM_STATUS,'N') = 'U' ";
            DataTable dt = DB.ExecuteQuery(sql, command);

            // Key columns, creator and creation date are excluded from copying, so copied rows
            // take the target document's keys and keep their own audit fields.
            var keys_to_not_copy = DocHeaderUtility.GetPKCols();
            keys_to_not_copy.Add("CREATED_BY");
            keys_to_not_copy.Add("CREATION_DATE");

            foreach (DataRow dr in dt.Rows)
            {
                //orignal doc object for item where condition
                string ItemCond = DocObj.GetWhereCond;
                ItemCond += " AND ITEM_NO ='" + dr["ITEM_NO"].ToString() + "' ";

                string COUNTER_OFFER_TAG = dr["COUNTER_OFFER_TAG"].ToString();

                //in credit shield if counter offer tag is Y then we will set it which counteroffer we will set it down below
                sql = "update GLAS_DOC_INSURED_ITEMS_T set COUNTER_OFFER_TAG= CASE WHEN '" + COUNTER_OFFER_TAG + "' ='Y' THEN 'Y' ELSE COUNTER_OFFER_TAG END " + ItemCond;
                DB.ExecuteDML(sql, command);

                //Delete Item Benefits
                sql = "delete from GLAS_DOC_INSURED_BENEFIT_UW_T " + ItemCond;
                DB.ExecuteDML(sql, command);

                //Delete Item Medicals
                sql = "delete from GLAS_DOC_MED_DTL_CHLD_T " + ItemCond;
                // The child medical table is deleted before its parent table.
                DB.ExecuteDML(sql, command);
                sql = "delete from GLAS_DOC_MED_DTL_T " + ItemCond;
                DB.ExecuteDML(sql, command);

                // Financial alterations replace the posted item and its benefits entirely with the
                // rows from the history ("A") instance. Non-financial ones keep the posted rows
                // and add the alteration's amounts to them.
                if (AlterationDocObj.IsAlterationTypeFinancial) //if alteration is financial
                {
                    //Get Infor for posted instance from history
                    var OriginalDocObj = new InsuredItemsUploadService().GetDocObj(org, br, AlterationDocObj.RefNo, "A", command);

                    //Delete Item Benefit
                    sql = "delete from GLAS_DOC_INSURED_BENEFIT_T " + ItemCond;
                    // The posted item and its benefit rows are removed so that CopyRecordInternal
                    // below can insert the history versions without clashing keys.
                    DB.ExecuteDML(sql, command);

                    //delete Item
                    sql = "delete from GLAS_DOC_INSURED_ITEMS_T " + ItemCond;
                    DB.ExecuteDML(sql, command);

                    // Holds only the item filter. CopyRecordInternal gets the source and target
                    // documents separately and applies this filter on top.
                    string ItemCond2 = " AND ITEM_NO ='" + dr["ITEM_NO"].ToString() + "' ";

                    // Copies from the history instance (OriginalDocObj) into the posted document,
                    // parent item table first and the two medical tables last.
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_ITEMS_T", ItemCond2, keys_to_not_copy, OriginalDocObj, DocObj, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_T", ItemCond2, keys_to_not_copy, OriginalDocObj, DocObj, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_UW_T", ItemCond2, keys_to_not_copy, OriginalDocObj, DocObj, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_MED_DTL_T", ItemCond2, keys_to_not_copy, OriginalDocObj, DocObj, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_MED_DTL_CHLD_T", ItemCond2, keys_to_not_copy, OriginalDocObj, DocObj, command);
                }
                else
                {
                    // Non-financial path: underwriting benefits and medicals are copied straight
                    // from the alteration into the posted document, replacing the rows deleted
                    // above.
                    string ItemCond2 = " AND ITEM_NO ='" + dr["ITEM_NO"].ToString() + "' ";

                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_UW_T", ItemCond2, keys_to_not_copy, AlterationDocObj, DocObj, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_MED_DTL_T", ItemCond2, keys_to_not_copy, AlterationDocObj, DocObj, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_MED_DTL_CHLD_T", ItemCond2, keys_to_not_copy, AlterationDocObj, DocObj, command);

                    // Benefits
                    StringBuilder sqlBen = new StringBuilder("MERGE INTO GLAS_DOC_INSURED_BENEFIT_T insBen ");
                    sqlBen.Append(" USING(SELECT ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,'P' RECORD_TYPE,DOCUMENT_YEAR, ");
                    sqlBen.Append(" ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,ITEM_NO,BENEFIT_CODE,max(SUM_ASSURED) SUM_ASSURED,");
                    sqlBen.Append(" SUM(GROSS_CONTRIBUTION) GROSS_CONTRIBUTION,SUM(NET_CONTRIBUTION) NET_CONTRIBUTION, ");
                    sqlBen.Append(" SUM(RETENTION_CONTRIBUTION) RETENTION_CONTRIBUTION,SUM(QUOTA_SHARE_CONTRIBUTION) QUOTA_SHARE_CONTRIBUTION ");
                    sqlBen.Append(" FROM GLAS_DOC_INSURED_BENEFIT_T ").Append(AlterationDocObj.GetWhereCond).Append(ItemCond2);
                    sqlBen.Append(" GROUP BY ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,DOCUMENT_YEAR,  ");
                    sqlBen.Append(" ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,ITEM_NO,BENEFIT_CODE) s_data  ");
                    sqlBen.Append(" ON(insBen.ORG_ID = s_data.ORG_ID AND insBen.BRANCH_ID = s_data.BRANCH_ID  ");
                    sqlBen.Append(" AND insBen.PRODUCT_CODE = s_data.PRODUCT_CODE AND insBen.SUB_PRODUCT_CODE = s_data.SUB_PRODUCT_CODE  ");
                    sqlBen.Append(" AND insBen.TAKAFUL_TYPE = s_data.TAKAFUL_TYPE AND insBen.DOCUMENT_TYPE = s_data.DOCUMENT_TYPE  ");
                    sqlBen.Append(" AND insBen.DOCUMENT_NO = s_data.DOCUMENT_NO AND insBen.RECORD_TYPE = s_data.RECORD_TYPE  ");
                    sqlBen.Append(" AND insBen.DOCUMENT_YEAR = s_data.DOCUMENT_YEAR AND insBen.ENDORSEMENT_NO = s_data.ENDORSEMENT_NO  ");
                    sqlBen.Append(" AND insBen.ISSUE_COUNT = s_data.ISSUE_COUNT AND insBen.APPLICATION_ID = s_data.APPLICATION_ID AND insBen.ITEM_NO = s_data.ITEM_NO  ");
                    sqlBen.Append(" AND insBen.BENEFIT_CODE = s_data.BENEFIT_CODE " + @"            )  ");
                    sqlBen.Append(" WHEN MATCHED THEN ");
                    sqlBen.Append(" UPDATE SET ");
                    sqlBen.Append(" SUM_ASSURED =  S_DATA.SUM_ASSURED, ");
                    sqlBen.Append(" GROSS_CONTRIBUTION = " + DBSyntax.NVL + "(insBen.GROSS_CONTRIBUTION,0) + S_DATA.GROSS_CONTRIBUTION, ");
                    sqlBen.Append(" NET_CONTRIBUTION = " + DBSyntax.NVL + "(insBen.NET_CONTRIBUTION,0) + S_DATA.NET_CONTRIBUTION, ");
                    sqlBen.Append(" RETENTION_CONTRIBUTION = " + DBSyntax.NVL + "(insBen.RETENTION_CONTRIBUTION,0) + S_DATA.RETENTION_CONTRIBUTION, ");
                    sqlBen.Append(" QUOTA_SHARE_CONTRIBUTION = " + DBSyntax.NVL + "(insBen.QUOTA_SHARE_CONTRIBUTION,0) + S_DATA.QUOTA_SHARE_CONTRIBUTION ");
                    DB.ExecuteDML(sqlBen.ToString(), command);

                    //Items
                    sqlBen = new StringBuilder("MERGE INTO GLAS_DOC_INSURED_ITEMS_T insBen ");
                    sqlBen.Append(" USING(SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE,SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, 'P' RECORD_TYPE, DOCUMENT_YEAR, ");
                    sqlBen.Append(" ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ITEM_NO, GENDER, DATE_OF_BIRTH, DESIGNATION_CODE, CATEGORY_CODE, SALARY, ");
                    sqlBen.Append(" SUM_INSURED, ITEM_BRANCH_ID, SMOKER_TYPE, OVER_AGE_TAG, BELOW_AGE_TAG, OVER_FCL_TAG, BELOW_FCL_TAG, FCL, BASIC_CONTRIBUTION, ");
                    sqlBen.Append(" GROSS_CONTRIBUTION, AGE, APPROVED_SA, DECISION_CODE, OCCUPATIONAL_CLASS, NET_CONTRIBUTION, WAKALA_FEE, RETAKAFUL_CONTRIBUTION, ");
                    sqlBen.Append(" APPROVED_UW_SA, RETAKAFUL_SA ");
                    sqlBen.Append(" FROM GLAS_DOC_INSURED_ITEMS_T ").Append(AlterationDocObj.GetWhereCond).Append(ItemCond2);
                    sqlBen.Append(" ) s_data  ");
                    sqlBen.Append(" ON(insBen.ORG_ID = s_data.ORG_ID AND insBen.BRANCH_ID = s_data.BRANCH_ID  ");
                    sqlBen.Append(" AND insBen.PRODUCT_CODE = s_data.PRODUCT_CODE AND insBen.SUB_PRODUCT_CODE = s_data.SUB_PRODUCT_CODE  ");
                    sqlBen.Append(" AND insBen.TAKAFUL_TYPE = s_data.TAKAFUL_TYPE AND insBen.DOCUMENT_TYPE = s_data.DOCUMENT_TYPE  ");
                    sqlBen.Append(" AND insBen.DOCUMENT_NO = s_data.DOCUMENT_NO AND insBen.RECORD_TYPE = s_data.RECORD_TYPE  ");
                    sqlBen.Append(" AND insBen.DOCUMENT_YEAR = s_data.DOCUMENT_YEAR AND insBen.ENDORSEMENT_NO = s_data.ENDORSEMENT_NO  ");
                    sqlBen.Append(" AND insBen.ISSUE_COUNT = s_data.ISSUE_COUNT AND insBen.APPLICATION_ID = s_data.APPLICATION_ID AND insBen.ITEM_NO = s_data.ITEM_NO  ");
                    sqlBen.Append(" )  ");
                    sqlBen.Append(" WHEN MATCHED THEN ");
                    sqlBen.Append(" UPDATE SET ");
                    sqlBen.Append(" BASIC_CONTRIBUTION = " + DBSyntax.NVL + "(insBen.BASIC_CONTRIBUTION,0) + S_DATA.BASIC_CONTRIBUTION, ");
                    sqlBen.Append(" GROSS_CONTRIBUTION = " + DBSyntax.NVL + "(insBen.GROSS_CONTRIBUTION,0) + S_DATA.GROSS_CONTRIBUTION, ");
                    sqlBen.Append(" NET_CONTRIBUTION = " + DBSyntax.NVL + "(insBen.NET_CONTRIBUTION,0) + S_DATA.NET_CONTRIBUTION, ");
                    sqlBen.Append(" WAKALA_FEE = " + DBSyntax.NVL + "(insBen.WAKALA_FEE,0) + S_DATA.WAKALA_FEE, ");
                    sqlBen.Append(" RETAKAFUL_CONTRIBUTION = " + DBSyntax.NVL + "(insBen.RETAKAFUL_CONTRIBUTION,0) + S_DATA.RETAKAFUL_CONTRIBUTION ,");
                    sqlBen.Append(" GENDER = S_DATA.GENDER ,");
                    sqlBen.Append(" DATE_OF_BIRTH = S_DATA.DATE_OF_BIRTH ,");
                    sqlBen.Append(" AGE = S_DATA.AGE ,");
                    sqlBen.Append(" DESIGNATION_CODE = S_DATA.DESIGNATION_CODE ,");
                    sqlBen.Append(" CATEGORY_CODE = S_DATA.CATEGORY_CODE ,");
                    sqlBen.Append(" SALARY = S_DATA.SALARY ,");
                    sqlBen.Append(" SUM_INSURED = S_DATA.SUM_INSURED ,");
                    sqlBen.Append(" ITEM_BRANCH_ID = S_DATA.ITEM_BRANCH_ID ,");
                    sqlBen.Append(" SMOKER_TYPE = S_DATA.SMOKER_TYPE ,");
                    sqlBen.Append(" OVER_AGE_TAG = S_DATA.OVER_AGE_TAG ,");
                    sqlBen.Append(" BELOW_AGE_TAG = S_DATA.BELOW_AGE_TAG ,");
                    sqlBen.Append(" BELOW_FCL_TAG = S_DATA.BELOW_FCL_TAG ,");
                    sqlBen.Append(" APPROVED_SA = S_DATA.APPROVED_SA ,");
                    sqlBen.Append(" DECISION_CODE = S_DATA.DECISION_CODE ,");
                    sqlBen.Append(" OCCUPATIONAL_CLASS = S_DATA.OCCUPATIONAL_CLASS ,");
                    sqlBen.Append(" APPROVED_UW_SA = S_DATA.APPROVED_UW_SA ,");
                    sqlBen.Append(" RETAKAFUL_SA = S_DATA.RETAKAFUL_SA ");
                    DB.ExecuteDML(sqlBen.ToString(), command);
                }
            }
        }

        /// <summary>
        /// Works only on the alteration document itself. Every item whose status is not 'U' (null
        /// counts as 'N') is removed with its dependent data, so only updated items remain for
        /// ProcessUpdatedAlterationItems to apply.
        /// </summary>
        public void DeleteNotUpdatedAlterationItems(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);
            InsuredCalculationService service = new InsuredCalculationService();

            string sql = " select ITEM_NO from GLAS_DOC_INSURED_ITEMS_T " + AlterationDocObj.GetWhereCond
                        + " and " + DBSyntax.NVL + "(ITEM_STATUS,'N') <> 'U' ";
            DataTable dt = DB.ExecuteQuery(sql, command);

            foreach (DataRow dr in dt.Rows)
            {
                //orignal doc object for item where condition
                string ItemCond = AlterationDocObj.GetWhereCond;
                // The condition comes from the alteration document, not the posted one, unlike the
                // other Process methods.
                ItemCond += " AND ITEM_NO ='" + dr["ITEM_NO"].ToString() + "' ";

                //Delete Item Data
                service.DeleteItemData(ItemCond, command);

                //Delete Item
                string sql2 = "delete from GLAS_DOC_INSURED_ITEMS_T " + ItemCond;
                DB.ExecuteDML(sql2, command);
            }
        }

        /// <summary>
        /// Copies items that are new in the alteration (status 'N', or null status) and absent from
        /// the posted document into the posted document, with their benefits, underwriting benefits
        /// and medicals.
        /// </summary>
        public void ProcessNewAlterationItems(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);

            //get original posted document
            var DocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "P", command);

            InsuredCalculationService service = new InsuredCalculationService();

            var keys_to_not_copy = DocHeaderUtility.GetPKCols();
            keys_to_not_copy.Add("CREATED_BY");
            keys_to_not_copy.Add("CREATION_DATE");

            // For a credit shield product whose alteration adds insured persons, all posted items,
            // their data and the monthly header rows are wiped first. The alteration's monthly
            // data is copied in, and the loop below then re-copies every item as new, because the
            // posted document now has none.
            if (AlterationDocObj.IsCreditSheildProduct && AlterationDocObj.IsAlterationTypeAdditionOfInsuredPerson)
            {
                //delete previous installments
                service.DeleteItemData(DocObj.GetWhereCond, command);

                //delete previous insured persons
                //delete insured person in posted
                var sb = new StringBuilder("delete from GLAS_DOC_INSURED_ITEMS_T ").Append(DocObj.GetWhereCond);
                DB.ExecuteDML(sb.ToString(), command);

                //delete monthly data
                string sql2 = "delete from TK_DOC_HEADER_MONTH_T " + DocObj.GetWhereCond;
                DB.ExecuteDML(sql2, command);

                #region Copy Monthly Data , other data will be copied below
                // A blank condition copies every monthly row of the alteration document.
                DocHeaderUtility.CopyRecordInternal("TK_DOC_HEADER_MONTH_T", " ", keys_to_not_copy, AlterationDocObj, DocObj, command);
                #endregion
            }

            // The NOT IN subquery runs after any wipe above, so for the credit shield addition
            // case every alteration item with status 'N' is selected.
            string sql = " select ITEM_NO from GLAS_DOC_INSURED_ITEMS_T " + AlterationDocObj.GetWhereCond
                        + " and " + DBSyntax.NVL + "(ITEM_STATUS,'N') = 'N' and ITEM_NO not in (select ITEM_NO from GLAS_DOC_INSURED_ITEMS_T " + DocObj.GetWhereCond + ") ";
            DataTable dt = DB.ExecuteQuery(sql, command);

            foreach (DataRow dr in dt.Rows)
            {
                //orignal doc object for item where condition
                string ItemCond = " AND ITEM_NO ='" + dr["ITEM_NO"].ToString() + "' ";

                // Monthly item rows are copied only for credit shield products, before the item
                // rows themselves.
                if (AlterationDocObj.IsCreditSheildProduct)
                {
                    //GLAS_DOC_INS_ITEMS_MONTHLY_T needs to be copied if product doctype allows it
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INS_ITEMS_MONTHLY_T", ItemCond, keys_to_not_copy, AlterationDocObj, DocObj, command);
                }

                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_ITEMS_T", ItemCond, keys_to_not_copy, AlterationDocObj, DocObj, command);
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_T", ItemCond, keys_to_not_copy, AlterationDocObj, DocObj, command);
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_UW_T", ItemCond, keys_to_not_copy, AlterationDocObj, DocObj, command);
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_MED_DTL_T", ItemCond, keys_to_not_copy, AlterationDocObj, DocObj, command);
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_MED_DTL_CHLD_T", ItemCond, keys_to_not_copy, AlterationDocObj, DocObj, command);
            }
        }

        /// <summary>
        /// Copies selected header fields and personal details of updated items from the original
        /// ("O") instance onto the posted ("P") instance, without touching amounts.
        /// </summary>
        public void ProcessUpdatedPolicyDocument(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);

            //Get Infor for posted instance from history
            var OriginalDocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "O", command);
            string ItemCondOriginal = OriginalDocObj.GetWhereCond;

            //get original posted document
            var DocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "P", command);
            string ItemCond = DocObj.GetWhereCond;

            string sql;

            #region Update Document Header

            // Only DATA_TYPE, MAX_AGE_LIMIT and REMARKS are written back. The other selected
            // columns are read but not used.
            sql = " select  ";
            sql += " OCCUPATIONAL_CLASS ";
            sql += " ,CLASS_LOAD_BASIS ";
            sql += " ,RECEIVABLE_FROM ";
            sql += " ,PRODUCER_CODE ";
            sql += " ,MEMBER_ID_TYPE ";
            sql += " ,MEMBER_ID_LABEL ";
            sql += " ,DATA_TYPE ";
            sql += " ,MAX_AGE_LIMIT ";
            sql += " ,REMARKS ";
            sql += "  from TK_DOC_HEADER_T ";
            sql += " " + ItemCondOriginal;
            DataTable dt = DB.ExecuteQuery(sql, command);
            // If several original header rows match, each one updates the same posted rows and the
            // last row read wins.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string REMARKS = dr["REMARKS"].ToString();

                    sql = "update TK_DOC_HEADER_T set ";
                    sql += "  DATA_TYPE ='" + dr["DATA_TYPE"] + "' ";
                    sql += ", MAX_AGE_LIMIT ='" + dr["MAX_AGE_LIMIT"] + "' ";
                    // Only REMARKS has its quotes doubled. DATA_TYPE and MAX_AGE_LIMIT are
                    // inserted as read.
                    sql += ", REMARKS ='" + dr["REMARKS"].ToString().Replace("'", "''") + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ";
                    sql += ItemCond;
                    DB.ExecuteDML(sql, command);
                }
            }

            #endregion

            #region Update Document Items

            // Only items the original instance marks 'U' are updated. Dates are read as formatted
            // strings so they can be placed directly in the UPDATE as quoted literals.
            sql = " select  ";
            sql += " FIRST_NAME,ITEM_NO ";
            sql += " ,FATHER_NAME ";
            sql += " ,LAST_NAME ";
            sql += " ,GENDER ";
            sql += " ,NATIONALITY_CODE ";
            sql += " ,to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MON_YYYY_DASH + "') DATE_OF_BIRTH ";
            sql += " ,to_char(JOINING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') JOINING_DATE ";
            sql += " ,to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_DATE ";
            sql += " ,DESIGNATION_CODE ";
            sql += " ,ITEM_BRANCH_ID ";
            sql += " ,ACCOUNT_NO ";
            sql += " ,PERSONAL_ID ";
            sql += " ,AGE ";
            sql += " ,to_char(RETIREMENT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') RETIREMENT_DATE ";
            sql += " ,CNIC_NO ";
            sql += " ,to_char(CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_ISSUE_DATE ";
            sql += " ,to_char(CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE ";

            sql += " ,EMPLOYEE_EMAIL_ADDRESS ";
            sql += " ,EMPLOYEE_CONTACT ";
            sql += "  from GLAS_DOC_INSURED_ITEMS_T  ";
            sql += " " + ItemCondOriginal + " AND " + DBSyntax.NVL + "(ITEM_STATUS,'N')='U'";
            dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {

                    sql = "update GLAS_DOC_INSURED_ITEMS_T set ";
                    sql += " 	FIRST_NAME	='" + dr["FIRST_NAME"].ToString().Replace("'", "''") + "' ";
                    sql += " ,	FATHER_NAME	='" + dr["FATHER_NAME"].ToString().Replace("'", "''") + "' ";
                    sql += " ,	LAST_NAME	='" + dr["LAST_NAME"].ToString().Replace("'", "''") + "' ";
                    sql += " ,	GENDER	='" + dr["GENDER"] + "' ";
                    sql += " ,	NATIONALITY_CODE	='" + dr["NATIONALITY_CODE"] + "' ";
                    // Null dates are left out of the SET list, so the posted row keeps its current
                    // date instead of being cleared.
                    if (dr["DATE_OF_BIRTH"] != DBNull.Value)
                        sql += " ,	DATE_OF_BIRTH	='" + dr["DATE_OF_BIRTH"] + "' ";
                    if (dr["JOINING_DATE"] != DBNull.Value)
                        sql += " ,	JOINING_DATE	='" + dr["JOINING_DATE"] + "' ";
                    if (dr["EFFECTIVE_DATE"] != DBNull.Value)
                        sql += " ,	EFFECTIVE_DATE	='" + dr["EFFECTIVE_DATE"] + "' ";
                    sql += " ,	DESIGNATION_CODE	='" + dr["DESIGNATION_CODE"] + "' ";
                    sql += " ,	ITEM_BRANCH_ID	='" + dr["ITEM_BRANCH_ID"] + "' ";
                    sql += " ,	ACCOUNT_NO	='" + dr["ACCOUNT_NO"] + "' ";
                    sql += " ,	PERSONAL_ID	='" + dr["PERSONAL_ID"] + "' ";
                    sql += " ,	AGE	='" + dr["AGE"] + "' ";
                    if (dr["RETIREMENT_DATE"] != DBNull.Value)
                        sql += " ,	RETIREMENT_DATE	='" + dr["RETIREMENT_DATE"] + "' ";
                    if (dr["CNIC_ISSUE_DATE"] != DBNull.Value)
                        sql += " ,	CNIC_ISSUE_DATE	='" + dr["CNIC_ISSUE_DATE"] + "' ";
                    if (dr["CNIC_EXPIRY_DATE"] != DBNull.Value)
                        sql += " ,	CNIC_EXPIRY_DATE	='" + dr["CNIC_EXPIRY_DATE"] + "' ";
                    sql += " ,	CNIC_NO	='" + dr["CNIC_NO"] + "' ";
                    // Name, email and contact values have quotes doubled. Code and number columns
                    // are inserted as read.
                    sql += " ,	EMPLOYEE_EMAIL_ADDRESS	='" + dr["EMPLOYEE_EMAIL_ADDRESS"].ToString().Replace("'", "''") + "' ";
                    sql += " ,	EMPLOYEE_CONTACT	='" + dr["EMPLOYEE_CONTACT"].ToString().Replace("'", "''") + "' ";

                    // Limits the update to the same ITEM_NO in the posted document.
                    sql += ItemCond + " and item_no ='" + dr["ITEM_NO"] + "'";
                    DB.ExecuteDML(sql, command);
                }
            }

            #endregion
        }

        /// <summary>
        /// Replaces the posted document's benefit setup in five tables with the alteration's rows,
        /// wholesale rather than per item.
        /// </summary>
        public void ProcessUpdatedDocBenefits(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);

            //this doc has only updated records
            string ItemCondDoc = AlterationDocObj.GetWhereCond;

            //get original posted document
            var DocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "P", command);
            string ItemCond = DocObj.GetWhereCond;

            // The tables are deleted in the reverse of the order in which they are copied back
            // below: category salary, category, rates, salary, then benefit.
            string sql = "delete from GLAS_DOC_BENEFIT_CAT_SALARY_T " + ItemCond;
            DB.ExecuteDML(sql, command);
            sql = "delete from GLAS_DOC_BENEFIT_CAT_T " + ItemCond;
            DB.ExecuteDML(sql, command);
            sql = "delete from GLAS_DOC_BENEFIT_RATES_T " + ItemCond;
            DB.ExecuteDML(sql, command);
            sql = "delete from GLAS_DOC_BENEFIT_SALARY_T " + ItemCond;
            DB.ExecuteDML(sql, command);
            sql = "delete from GLAS_DOC_BENEFIT_T " + ItemCond;
            DB.ExecuteDML(sql, command);

            // An empty extra condition makes CopyRecordInternal copy every row of each table for
            // the alteration document.
            string insertCond = "";

            var keys_to_not_copy = DocHeaderUtility.GetPKCols();
            keys_to_not_copy.Add("CREATED_BY");
            keys_to_not_copy.Add("CREATION_DATE");

            DocHeaderUtility.CopyRecordInternal("GLAS_DOC_BENEFIT_T", insertCond, keys_to_not_copy, AlterationDocObj, DocObj, command);

            DocHeaderUtility.CopyRecordInternal("GLAS_DOC_BENEFIT_SALARY_T", insertCond, keys_to_not_copy, AlterationDocObj, DocObj, command);

            DocHeaderUtility.CopyRecordInternal("GLAS_DOC_BENEFIT_RATES_T", insertCond, keys_to_not_copy, AlterationDocObj, DocObj, command);

            DocHeaderUtility.CopyRecordInternal("GLAS_DOC_BENEFIT_CAT_T", insertCond, keys_to_not_copy, AlterationDocObj, DocObj, command);

            DocHeaderUtility.CopyRecordInternal("GLAS_DOC_BENEFIT_CAT_SALARY_T", insertCond, keys_to_not_copy, AlterationDocObj, DocObj, command);
        }

        /// <summary>
        /// Adds to the posted document any exclusion codes present on the alteration but not on the
        /// posted copy. Exclusions already posted are neither removed nor changed.
        /// </summary>
        public void ProcessNewExclusion(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);

            //this doc has only updated records
            string ItemCondDoc = AlterationDocObj.GetWhereCond;

            //get original posted document
            var DocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "P", command);
            string ItemCond = DocObj.GetWhereCond;

            string sql = " select EX_CODE from GLAS_DOC_EXCULUSION_MAP_T " + AlterationDocObj.GetWhereCond
                        + "  and EX_CODE not in (select EX_CODE from GLAS_DOC_EXCULUSION_MAP_T " + DocObj.GetWhereCond + ") ";
            DataTable dt = DB.ExecuteQuery(sql, command);

            var keys_to_not_copy = DocHeaderUtility.GetPKCols();
            keys_to_not_copy.Add("CREATED_BY");
            keys_to_not_copy.Add("CREATION_DATE");

            foreach (DataRow dr in dt.Rows)
            {
                // EX_CODE is quoted as a string and narrows each copy to one exclusion.
                string ItemCond2 = " AND EX_CODE ='" + dr["EX_CODE"].ToString() + "' ";
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_EXCULUSION_MAP_T", ItemCond2, keys_to_not_copy, AlterationDocObj, DocObj, command);
            }
        }

        /// <summary>
        /// Same add-only logic as ProcessNewExclusion, applied to condition codes.
        /// </summary>
        public void ProcessCondition(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);

            //this doc has only updated records
            string ItemCondDoc = AlterationDocObj.GetWhereCond;

            //get original posted document
            var DocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "P", command);
            string ItemCond = DocObj.GetWhereCond;

            string sql = " select CN_CODE from GLAS_DOC_CONDITIONS_MAP_T " + AlterationDocObj.GetWhereCond
                        + "  and CN_CODE not in (select CN_CODE from GLAS_DOC_CONDITIONS_MAP_T " + DocObj.GetWhereCond + ") ";
            DataTable dt = DB.ExecuteQuery(sql, command);

            var keys_to_not_copy = DocHeaderUtility.GetPKCols();
            keys_to_not_copy.Add("CREATED_BY");
            keys_to_not_copy.Add("CREATION_DATE");

            foreach (DataRow dr in dt.Rows)
            {
                string ItemCond2 = " AND CN_CODE ='" + dr["CN_CODE"].ToString() + "' ";
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_CONDITIONS_MAP_T", ItemCond2, keys_to_not_copy, AlterationDocObj, DocObj, command);
            }
        }

        /// <summary>
        /// For items the alteration marks 'U', replaces the posted medical rows (child table before
        /// parent) with the alteration's copies.
        /// </summary>
        public void ProcessMedicalRequirements(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);

            //this doc has only updated records
            string ItemCondDoc = AlterationDocObj.GetWhereCond;

            //get original posted document
            var DocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "P", command);
            string ItemCond = DocObj.GetWhereCond;

            string sql = " select ITEM_NO from GLAS_DOC_INSURED_ITEMS_T " + AlterationDocObj.GetWhereCond
                        + " and " + DBSyntax.NVL + "(ITEM_STATUS,'N') = 'U' ";
            DataTable dt = DB.ExecuteQuery(sql, command);

            var keys_to_not_copy = DocHeaderUtility.GetPKCols();
            keys_to_not_copy.Add("CREATED_BY");
            keys_to_not_copy.Add("CREATION_DATE");

            foreach (DataRow dr in dt.Rows)
            {
                //Delete Item Medicals
                string ItemCond2 = DocObj.GetWhereCond;
                ItemCond2 += " AND ITEM_NO ='" + dr["ITEM_NO"].ToString() + "' ";
                sql = "delete from GLAS_DOC_MED_DTL_CHLD_T " + ItemCond2;
                DB.ExecuteDML(sql, command);

                sql = "delete from GLAS_DOC_MED_DTL_T " + ItemCond2;
                DB.ExecuteDML(sql, command);

                //Copy Medicals
                ItemCond2 = " AND ITEM_NO ='" + dr["ITEM_NO"].ToString() + "' ";

                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_MED_DTL_T", ItemCond2, keys_to_not_copy, AlterationDocObj, DocObj, command);
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_MED_DTL_CHLD_T", ItemCond2, keys_to_not_copy, AlterationDocObj, DocObj, command);
            }
        }

        /// <summary>
        /// Runs the insured person step and then the benefit step, each given the alteration and
        /// the posted document.
        /// </summary>
        public void ProcessInception(DocumentHeaderModel AlterationDocObj, OracleCommand command)
        {
            int org = Convert.ToInt32(AlterationDocObj.OrgId);
            int br = Convert.ToInt32(AlterationDocObj.BranchId);

            //get original posted document
            var DocObj = new InsuredItemsUploadService().GetDocObj(org, br , AlterationDocObj.RefNo, "P", command);
            ProcessInceptionInsuredPerson(AlterationDocObj, DocObj, command);
            ProcessInceptionInsuredBenefits(AlterationDocObj, DocObj, command);
        }

        //Deduction of Member if alteration of prorata
        public void ProcessInceptionInsuredPerson(DocumentHeaderModel AlterationDocObj, DocumentHeaderModel AlterationDocOriginalObj, OracleCommand command)
        {
            // Selects items on the first document that are missing from the second, copies them
            // from the second document into the first, and then negates the first document's
            // SUM_INSURED, FCL, BASIC_CONTRIBUTION and GROSS_CONTRIBUTION for each.
            string sql = " select ITEM_NO from GLAS_DOC_INSURED_ITEMS_T " + AlterationDocObj.GetWhereCond
                        + "  and ITEM_NO not in (select ITEM_NO from GLAS_DOC_INSURED_ITEMS_T " + AlterationDocOriginalObj.GetWhereCond + ") ";
            DataTable dt = DB.ExecuteQuery(sql, command);

            var keys_to_not_copy = DocHeaderUtility.GetPKCols();
            keys_to_not_copy.Add("CREATED_BY");
            keys_to_not_copy.Add("CREATION_DATE");

            foreach (DataRow dr in dt.Rows)
            {
                string ItemCond2 = " AND ITEM_NO ='" + dr["ITEM_NO"].ToString() + "' ";
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_ITEMS_T", ItemCond2, keys_to_not_copy, AlterationDocOriginalObj, AlterationDocObj, command);

                //Budgeted SA , Contribution and FCL will be opposite to current one
                double PrevSA = 0;
                // These stay 0 when the row is missing or a column is null or empty, so the update
                // below then writes 0.
                double PrevFCL = 0;
                double PrevContribution = 0;
                double PrevGrossContribution = 0;
                sql = "select SUM_INSURED,FCL,BASIC_CONTRIBUTION,GROSS_CONTRIBUTION from GLAS_DOC_INSURED_ITEMS_T " + AlterationDocObj.GetWhereCond + ItemCond2;
                DataTable dt_Temp = DB.ExecuteQuery(sql, command);
                if (dt_Temp.Rows.Count > 0)
                {
                    DataRow drTemp = dt_Temp.Rows[0];
                    PrevSA = string.IsNullOrEmpty(drTemp["SUM_INSURED"].ToString()) ? 0.0 : Convert.ToDouble(drTemp["SUM_INSURED"].ToString());
                    PrevFCL = string.IsNullOrEmpty(drTemp["FCL"].ToString()) ? 0.0 : Convert.ToDouble(drTemp["FCL"].ToString());
                    PrevContribution = string.IsNullOrEmpty(drTemp["BASIC_CONTRIBUTION"].ToString()) ? 0.0 : Convert.ToDouble(drTemp["BASIC_CONTRIBUTION"].ToString());
                    PrevGrossContribution = string.IsNullOrEmpty(drTemp["GROSS_CONTRIBUTION"].ToString()) ? 0.0 : Convert.ToDouble(drTemp["GROSS_CONTRIBUTION"].ToString());
                }

                #region Added to ensure only new budget and contributions are stored for existing members
                sql = "Update GLAS_DOC_INSURED_ITEMS_T";
                sql += " Set ";
                // The values are read into C# and written back as literals multiplied by -1. A
                // SUM_INSURED of 500000 becomes -500000, and running the method a second time
                // turns it back to 500000.
                sql += "  SUM_INSURED = " + PrevSA.ToString() + " *-1";
                sql += ", FCL = " + PrevFCL.ToString() + " *-1";
                sql += ", BASIC_CONTRIBUTION = " + PrevContribution.ToString() + "*-1 ";
                sql += ", GROSS_CONTRIBUTION = " + PrevGrossContribution.ToString() + "*-1 ";

                //set where conditions
                sql += AlterationDocObj.GetWhereCond + ItemCond2;
                DB.ExecuteDML(sql, command);
                #endregion
            }
        }

        //Deduction of Budgeted SA & Contribution & View Exc Pts if alteration is prorata
        public void ProcessInceptionInsuredBenefits(DocumentHeaderModel AlterationDocObj, DocumentHeaderModel AlterationDocOriginalObj, OracleCommand command)
        {
            // A benefit row is selected only if both its BENEFIT_CODE and its ITEM_NO are absent
            // from the second document's benefits. It is then copied from the second document into
            // the first, and its rates and amounts are negated in place.
            string sql = " select BENEFIT_CODE, ITEM_NO from GLAS_DOC_INSURED_BENEFIT_T " + AlterationDocObj.GetWhereCond
                        + "  and BENEFIT_CODE not in (select BENEFIT_CODE from GLAS_DOC_INSURED_BENEFIT_T " + AlterationDocOriginalObj.GetWhereCond + ") "
                        + "  and ITEM_NO not in (select ITEM_NO from GLAS_DOC_INSURED_BENEFIT_T " + AlterationDocOriginalObj.GetWhereCond + ") ";
            DataTable dt = DB.ExecuteQuery(sql, command);

            var keys_to_not_copy = DocHeaderUtility.GetPKCols();
            keys_to_not_copy.Add("CREATED_BY");
            keys_to_not_copy.Add("CREATION_DATE");

            foreach (DataRow dr in dt.Rows)
            {
                string ItemCond2 = " AND BENEFIT_CODE ='" + dr["BENEFIT_CODE"].ToString() + "' AND ITEM_NO='" + dr["ITEM_NO"].ToString() + "'";
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_T", ItemCond2, keys_to_not_copy, AlterationDocOriginalObj, AlterationDocObj, command);

                #region Added to ensure only new budget and contributions are stored for existing members
                sql = "Update GLAS_DOC_INSURED_BENEFIT_T";
                sql += " Set ";
                // Each column is negated by SQL on its current value. Null columns stay null, and
                // a rate of 2.5 becomes -2.5.
                sql += "  GROSS_RATE = GROSS_RATE *-1";
                sql += ", GR_AS_PER_BSA = GR_AS_PER_BSA *-1";
                sql += ", GROSS_CONTRIBUTION = GROSS_CONTRIBUTION *-1";
                sql += ", NET_RATE = NET_RATE*-1";
                sql += ", NET_CONTRIBUTION = NET_CONTRIBUTION *-1";
                sql += ", RETENTION_SA = RETENTION_SA*-1";
                sql += ", RETENTION_CONTRIBUTION = RETENTION_CONTRIBUTION*-1";
                sql += ", QUOTA_SHARE_SA = QUOTA_SHARE_SA*-1";
                sql += ", QUOTA_SHARE_CONTRIBUTION = QUOTA_SHARE_CONTRIBUTION*-1";
                sql += " " + AlterationDocObj.GetWhereCond + ItemCond2;
                DB.ExecuteDML(sql, command);
                #endregion
            }
        }

        /// <summary>
        /// Selects, copies and negates GLAS_DOC_INSURED_BENEFIT_T rows with exactly the same
        /// statements as ProcessInceptionInsuredBenefits. No underwriting table is touched.
        /// </summary>
        public void ProcessInceptionInsuredBenefitUW(DocumentHeaderModel AlterationDocObj, DocumentHeaderModel AlterationDocOriginalObj, OracleCommand command)
        {
            string sql = " select BENEFIT_CODE, ITEM_NO from GLAS_DOC_INSURED_BENEFIT_T " + AlterationDocObj.GetWhereCond
                        + "  and BENEFIT_CODE not in (select BENEFIT_CODE from GLAS_DOC_INSURED_BENEFIT_T " + AlterationDocOriginalObj.GetWhereCond + ") "
                        + "  and ITEM_NO not in (select ITEM_NO from GLAS_DOC_INSURED_BENEFIT_T " + AlterationDocOriginalObj.GetWhereCond + ") ";
            DataTable dt = DB.ExecuteQuery(sql, command);

            var keys_to_not_copy = DocHeaderUtility.GetPKCols();
            keys_to_not_copy.Add("CREATED_BY");
            keys_to_not_copy.Add("CREATION_DATE");

            foreach (DataRow dr in dt.Rows)
            {
                string ItemCond2 = " AND BENEFIT_CODE ='" + dr["BENEFIT_CODE"].ToString() + "' AND ITEM_NO='" + dr["ITEM_NO"].ToString() + "'";
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_T", ItemCond2, keys_to_not_copy, AlterationDocOriginalObj, AlterationDocObj, command);

                #region Added to ensure only new budget and contributions are stored for existing members
                sql = "Update GLAS_DOC_INSURED_BENEFIT_T";
                sql += " Set ";
                sql += "  GROSS_RATE = GROSS_RATE *-1";
                sql += ", GR_AS_PER_BSA = GR_AS_PER_BSA *-1";
                sql += ", GROSS_CONTRIBUTION = GROSS_CONTRIBUTION *-1";
                sql += ", NET_RATE = NET_RATE*-1";
                sql += ", NET_CONTRIBUTION = NET_CONTRIBUTION *-1";
                sql += ", RETENTION_SA = RETENTION_SA*-1";
                sql += ", RETENTION_CONTRIBUTION = RETENTION_CONTRIBUTION*-1";
                sql += ", QUOTA_SHARE_SA = QUOTA_SHARE_SA*-1";
                sql += ", QUOTA_SHARE_CONTRIBUTION = QUOTA_SHARE_CONTRIBUTION*-1";
                sql += " " + AlterationDocObj.GetWhereCond + ItemCond2;
                DB.ExecuteDML(sql, command);
                #endregion
            }
        }

        #endregion

        #region Document Validation before Post

        /// <summary>
        /// Checks run in order and the first failure throws CustomException. One side effect
        /// happens before the financial checks: a missing cost center is looked up from the product
        /// and written to the header.
        /// </summary>
        public void ValidateDocument(DocumentHeaderModel docHeader, bool IsFinancialDocType, OracleCommand command)
        {
            if (docHeader.IsAlteration)
            {
                if (string.IsNullOrEmpty(docHeader.AlterationType))
                    throw new CustomException("Please Select Alteration Type");
            }

            // Effective-date and already-posted checks run for every document, financial or not.
            DocHeaderUtility.ValidateEffectiveDate(docHeader, command);

            DocHeaderUtility.CheckForPosted(docHeader, command);

            //Update Cost Center Code if not provided
            if (string.IsNullOrEmpty(docHeader.CostCenterCode))
            {
                string CostCenterCode = DocHeaderUtility.GetCostCenterFromProduct(docHeader, command);
                UpdateCostCenterCodeOnDoc(docHeader, CostCenterCode, command);
            }

            //added on 27-05-2019 : to restrict adding members with 0 contribution.
            if (!docHeader.IsAlterationTypeFinancial && !docHeader.IsAlterationTypeUpdateOfInsuredPerson && !docHeader.IsAlterationTypeDeleteOfFamily && docHeader.IsGroupHealth)
            {
                if (DocHeaderUtility.IsDocMemberContributionZero(docHeader, command))
                    throw new CustomException("Please delete members with zero contribution");
            }

            // Every financial check throws on failure. isQuotationRateNotEqualToPolciyRate either
            // passes or throws, so its return value is not needed.
            if (IsFinancialDocType)
            {
                isQuotationRateNotEqualToPolciyRate(docHeader, command);

                //Expense Margin Must not zero.
                if (docHeader.AppId != ProjectGlobalValues.GHASAppId && docHeader.AppId != ProjectGlobalValues.IHASAppId)
                {
                    if (!DocHeaderUtility.IsWakalaFeesFound(docHeader, command))
                        throw new CustomException("Expense Margin cannot be zero");
                }

                if (!DocHeaderUtility.IsAgentFound(docHeader, command) && !docHeader.IsAlteration)
                    throw new CustomException("Agent Not Found");

                // Charges are required only for non-alteration, non-renewal documents with a
                // non-zero gross premium.
                if (!DocHeaderUtility.IsChargesFound(docHeader, command) && !docHeader.IsAlteration && docHeader.GrossPremium != 0 && !docHeader.IsRenewalDocument)
                    throw new CustomException("Charges Not Found");

                //Check if Agent Dimension not Available
                if (string.IsNullOrEmpty(docHeader.Dimensions.AGENT))
                    throw new CustomException("Primary Agent not Found on Document No. " + docHeader.RefNo);

                if (string.IsNullOrEmpty(docHeader.Dimensions.BU))
                    throw new CustomException("Business Unit not Found in Branch Setup ");

                if (string.IsNullOrEmpty(docHeader.Dimensions.LOB))
                    throw new CustomException("Line of Business not Found in Application Setup ");
            }
        }

        /// <summary>
        /// For every item of the document that also exists on the original instance, inserts one
        /// log row with the old and new gender, date of birth, branch, age, relation, plan and
        /// marital status.
        /// </summary>
        public void UpdateInsuredLog(DocumentHeaderModel docHeaderModel, OracleCommand command)
        {

            List<OracleParameter> prms = new List<OracleParameter>();

            // The first query is parameterized through GetWhereParams. Date of birth is selected
            // as DD/MM/YYYY text so it can be parsed back with the matching format below.
            StringBuilder sqlan = new StringBuilder("select TO_CHAR(A.DATE_OF_BIRTH,'DD/MM/YYYY')AS DATE_OF_BIRTH,A.* from GLAS_DOC_INSURED_ITEMS_T A").Append(DB.GetWhereFromParam(docHeaderModel.GetWhereParams));

            DataTable dt = DB.ExecuteQuery(sqlan.ToString(), docHeaderModel.GetWhereParams);
            DataTable dt2 = new DataTable();


            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // This query is built from GetOriginalWhereCond with ITEM_NO appended
                    // unquoted. Like the first query, it is not passed the command.
                    sqlan = new StringBuilder("select TO_CHAR(A.DATE_OF_BIRTH,'DD/MM/YYYY')AS DATE_OF_BIRTH,A.* from GLAS_DOC_INSURED_ITEMS_T A").Append(docHeaderModel.GetOriginalWhereCond).Append(" and ITEM_NO=").Append(dr["ITEM_NO"].ToString());
                    dt2 = DB.ExecuteQuery(sqlan.ToString());


                    if (dt2.Rows.Count > 0)
                    {
                        // The list starts from the document's key parameters, and the item number
                        // and both sets of values are added as named parameters for InsertRecord.
                        prms = docHeaderModel.GetWhereParamsList;
                        prms.Add(new OracleParameter("ITEM_NO", dr["ITEM_NO"].ToString()));
                        prms.Add(new OracleParameter("NEW_GENDER", dr["GENDER"].ToString()));
                        // ToDateTime with "dd/MM/yyyy" matches the TO_CHAR format used in the
                        // query above.
                        prms.Add(new OracleParameter("NEW_DATE_OF_BIRTH", dr["DATE_OF_BIRTH"].ToString().ToDateTime("dd/MM/yyyy")));
                        prms.Add(new OracleParameter("NEW_ITEM_BRANCH_ID", dr["ITEM_BRANCH_ID"].ToString()));
                        prms.Add(new OracleParameter("NEW_AGE", dr["AGE"].ToString()));
                        prms.Add(new OracleParameter("NEW_RELATION_CODE", dr["RELATION_CODE"].ToString()));
                        prms.Add(new OracleParameter("NEW_PLAN_CODE", dr["PLAN_CODE"].ToString()));
                        prms.Add(new OracleParameter("NEW_MARITAL_STATUS", dr["MARITAL_STATUS"].ToString()));
                        prms.Add(new OracleParameter("OLD_GENDER", dt2.Rows[0]["GENDER"].ToString()));
                        prms.Add(new OracleParameter("OLD_DATE_OF_BIRTH", dt2.Rows[0]["DATE_OF_BIRTH"].ToString().ToDateTime("dd/MM/yyyy")));
                        prms.Add(new OracleParameter("OLD_ITEM_BRANCH_ID", dt2.Rows[0]["ITEM_BRANCH_ID"].ToString()));
                        prms.Add(new OracleParameter("OLD_AGE", dt2.Rows[0]["AGE"].ToString()));
                        prms.Add(new OracleParameter("OLD_RELATION_CODE", dt2.Rows[0]["RELATION_CODE"].ToString()));
                        prms.Add(new OracleParameter("OLD_PLAN_CODE", dt2.Rows[0]["PLAN_CODE"].ToString()));
                        prms.Add(new OracleParameter("OLD_MARITAL_STATUS", dt2.Rows[0]["MARITAL_STATUS"].ToString()));

                        prms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        prms.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject()));

                        DB.InsertRecord("GLAS_DOC_INSURED_ITEMS_LOG_T", prms.ToArray(), command);
                    }
                }
            }

        }

        #endregion

        #region Alteration Process

        public void ProcessForAlteration(DocumentHeaderModel docHeader, OracleCommand command)
        {
            // Only alteration types other than addition, delete of family and update of insured
            // person write the insured log.
            if (docHeader.IsAlteration
                && !docHeader.IsAlterationTypeAdditionOfInsuredPerson
                && !docHeader.IsAlterationTypeDeleteOfFamily
                && !docHeader.IsAlterationTypeUpdateOfInsuredPerson)
            {
                UpdateInsuredLog(docHeader, command);
            }

            // Item-level add and delete handling covers update, delete-of-family, addition, pro
            // rata, inception and non-refundable pro rata alterations. Deletes run before
            // additions.
            if (docHeader.IsAlteration &&
              ((docHeader.IsAlterationTypeUpdateOfInsuredPerson ||
              docHeader.IsAlterationTypeDeleteOfFamily ||
              docHeader.IsAlterationTypeAdditionOfInsuredPerson ||
              docHeader.IsAlterationTypeProrata ||
              docHeader.IsAlterationTypeInception) ||
              docHeader.IsAlterationTypeProrataNonRefundable))
            {
                ProcessDeletedAlterationItems(docHeader, command);
                ProcessNewAlterationItems(docHeader, command);
            }

            // Underwriting-decision and financial alterations first strip non-updated items from
            // the alteration document, then apply the remaining updated items to the posted
            // document.
            if (docHeader.IsAlteration && (docHeader.IsAlterationTypeUnderwritingDecision || docHeader.IsAlterationTypeFinancial))
            {
                DeleteNotUpdatedAlterationItems(docHeader, command);
                ProcessUpdatedAlterationItems(docHeader, command);
            }

            // Exclusion and condition changes add new codes only.
            if (docHeader.IsAlteration && docHeader.IsAlterationTypeAdditionOrRemoveExcCond)
            {
                ProcessNewExclusion(docHeader, command);
                ProcessCondition(docHeader, command);
            }

            // Non-financial change runs the broadest set of steps. Like the financial path, it
            // starts by removing non-updated items from the alteration document.
            if (docHeader.IsAlteration && docHeader.IsAlterationTypeNonFinancialChange)
            {
                DeleteNotUpdatedAlterationItems(docHeader, command);
                ProcessUpdatedPolicyDocument(docHeader, command);
                ProcessNewExclusion(docHeader, command);
                ProcessCondition(docHeader, command);
                ProcessMedicalRequirements(docHeader, command);

            }

            // The blocks are not exclusive. An alteration whose flags match several blocks runs
            // every matching one, in the order written.
            if (docHeader.IsAlteration && docHeader.IsAlterationTypeNonFinancialBenefitChange)
            {
                ProcessUpdatedDocBenefits(docHeader, command);
            }

        }
        #endregion

        #region Commission Cycle Processing

        /// <summary>
        /// Alterations rebuild commission from the base policy's commission lines; other documents
        /// rebuild it from the agent table. Both paths first delete the installment's existing
        /// rows.
        /// </summary>
        public void ProcessCommissionCycle(DocumentHeaderModel docHeader, int InstallmentNo, OracleCommand command)
        {
            if (docHeader.IsAlteration)
            {
                InsertInCommissionCycleAlterations(docHeader, InstallmentNo, command);
            }
            else
            {
                InsertInCommissionCycle(docHeader, InstallmentNo, command);
            }
        }

        #endregion

        #region Document Posting Handling

        /// <summary>
        /// For a given document, post the first installment and subsequent installments for which due date is less than the sysdate.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="docHeader"></param>
        /// <param name="FromBulk"></param>
        /// <param name="dt_DocInfo"></param>
        /// <param name="RefNo"></param>
        /// <param name="PostingDate"></param>
        /// <param name="command"></param>
        public void InstallmentWisePost(PostingDataModel model, DocumentHeaderModel docHeader, bool FromBulk, DataTable dt_DocInfo, string RefNo, string PostingDate, OracleCommand command)
        {
            //List of installments for current document where due date is less or equals to sysdate
            var Installments = GetValidInstallments(docHeader, command);

            // Posts every due installment that is not yet posted: tags, commission cycle, then
            // each mapped matrix. stampDutyAdded lives outside the installment loop, so the
            // STAMP_DUTY matrix runs at most once per call however many installments are posted.
            bool stampDutyAdded = false;

            // RefKey is computed once, before INSTALLMENT_NO is added to model.keys below, so it
            // is the same for every installment. It tags the matrix values stored by
            // UpdateMatrixVariables and the sub-ledger DOCUMENT_REFERENCE.
            string RefKey = GetRefKey(model.keys);

            // PostingDate must be in dd/MM/yyyy form; an unparsable value gives a null that .Value
            // throws on.
            int PostingYear = PostingDate.ToDateTime("dd/MM/yyyy").Value.Year;// Normally it is year of posting

            //process installments one by one
            foreach (DocInstallmentDataModel di in Installments)
            {
                // Already-posted installments are skipped entirely: no tags, commission or
                // advices.
                if (di.IsPosted)
                    continue;

                int InstallmentNo = di.SERIAL_NO;

                // Bulk posting uses each installment's own due date as its posting date and fiscal
                // year, so catching up on old installments posts them into their original periods.
                if (FromBulk)
                {
                    PostingDate = di.DUE_DATE;
                    PostingYear = PostingDate.ToDateTime("dd/MM/yyyy").Value.Year;
                }

                //Update Installment Posting Tags
                UpdateInstallmentPostingTags(docHeader, InstallmentNo, PostingDate, command);

                //Create some extra keys need to be available incase of Sub Ledger Mapping of that Variable
                //Adding this keys, so the program picks the correct installment no when variable is Subledger
                //Previously if there were 4 instalments & installment 3 is not yet posted and we are posting installment 4, it was failing to fetch the subledger because it was fetching the 1st installment 
                //instalment_no is required where new key will be replaced after posting for that installment.
                if (model.keys.ContainsKey("INSTALLMENT_NO"))
                    model.keys.Remove("INSTALLMENT_NO");
                // The key is removed and re-added so that model.keys always carries the
                // installment being posted. Sub-ledger variable resolution in CreateAdvice reads
                // it, and the commission cycle is processed next.
                model.keys.Add("INSTALLMENT_NO", InstallmentNo.ToString() + "");

                //Process Commission Cycle Entries
                ProcessCommissionCycle(docHeader, InstallmentNo, command);

                //For Alterations
                if (docHeader.IsAlteration
                    && di.GROSS_AFTER_DISCOUNT == 0 && docHeader.AlterationType == "FINANCIAL")
                {
                    // Financial alterations with a zero installment amount stop here. Their
                    // installment is already tagged posted and their commission cycle written, but
                    // no advice is created.
                    continue;
                }

                //Get Matrices on all levels to process

                var AvailableMatrix = GetMatrix(model, command);


                //register and post matrices one by one
                foreach (KeyValuePair<int, AccountingMatrixDataModel> item in AvailableMatrix)
                {
                    // STAMP_DUTY is skipped on every installment after the first one that ran it,
                    // and always skipped in bulk posting.
                    if (stampDutyAdded && item.Value.MATRIX_ID == "STAMP_DUTY")
                    { continue; }

                    if (FromBulk && item.Value.MATRIX_ID == "STAMP_DUTY")
                    { continue; }

                    if (item.Value.MATRIX_ID == "STAMP_DUTY")
                        stampDutyAdded = true;


                    // Matrix is the same object held in AvailableMatrix, so the rename and
                    // FillMatrixDetails below change that entry itself.
                    AccountingMatrixDataModel Matrix = item.Value;

                    // For an alteration with a negative installment amount and a matrix that
                    // allows reversal, the matrix is swapped for its "_REV" variant. A matrix
                    // "PREM" becomes "PREM_REV". If the variant has no details it is skipped, and
                    // nothing is posted for that matrix.
                    if (docHeader.IsAlteration
                         && di.GROSS_AFTER_DISCOUNT < 0
                         && Matrix.IsReversalAllowed)
                    {
                        var service = AccountingMatrixService.GetInstance();
                        Matrix.MATRIX_ID = Matrix.MATRIX_ID + "_REV";
                        service.FillMatrixDetails(Matrix, command);

                        if (Matrix.MatrixDetails == null || Matrix.MatrixDetails.Length == 0)
                            continue;

                        LogHelper.WriteToLog(" ******* Calling Matrix " + Matrix.MATRIX_ID, false);
                        // Document variables are saved before matrix values, and both are written
                        // before CreateAdvice reads the details.
                        if (model.MODULE_CODE == MODULE_UNDERWRITING)
                            UpdateUnderwritingDocVariables(dt_DocInfo, Matrix.MatrixDetails, command);

                        UpdateMatrixVariables(Matrix.MatrixDetails, RefKey, command);
                        CreateAdvice(model, Matrix, PostingYear, PostingDate, RefKey, RefNo, dt_DocInfo, command);
                        LogHelper.WriteToLog(" ******* Calling Matrix Successfull for " + Matrix.MATRIX_ID, false);
                    }
                    else if (di.GROSS_AFTER_DISCOUNT != 0)
                    {
                        // Reached for positive amounts, and for negative amounts whose matrix does
                        // not allow reversal, which then post with the normal matrix. A zero
                        // amount posts nothing.
                        LogHelper.WriteToLog(" ******* Calling Matrix " + Matrix.MATRIX_ID, false);
                        if (model.MODULE_CODE == MODULE_UNDERWRITING)
                            UpdateUnderwritingDocVariables(dt_DocInfo, Matrix.MatrixDetails, command);

                        UpdateMatrixVariables(Matrix.MatrixDetails, RefKey, command);
                        CreateAdvice(model, Matrix, PostingYear, PostingDate, RefKey, RefNo, dt_DocInfo, command);
                        LogHelper.WriteToLog(" ******* Calling Matrix Successfull for " + Matrix.MATRIX_ID, false);
                    }
                }
            }// End Installment
        }

        /// <summary>
        /// Loads the original ("O") header, copies its type, alteration flags and application id
        /// onto the model, validates and applies alterations (single posting only), then posts
        /// installments if the document type is financial and finally marks the header posted
        /// (single posting only).
        /// </summary>
        public void PostProcessInternal(PostingDataModel model, string RefNo, DataTable dt_DocInfo, bool FromBulk, OracleCommand command)
        {
            int OrgId = Convert.ToInt32(model.ORG_ID);
            int BranchId = Convert.ToInt32(model.BRANCH_ID);

            //get the document header
            DocumentHeaderModel docHeader = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, RefNo, "O", command, false, model.APPLICATION_ID);

            // These model fields must be set before GetMatrix and CreateAdvice use the model.
            model.DOC_TYPE = docHeader.DocType;
            model.ALTERATION_TYPE = docHeader.AlterationType;
            model.IsAlteration = docHeader.IsAlteration;
            model.APPLICATION_ID = Convert.ToInt32(docHeader.ApplicationId);

            DocHeaderUtility.FillPostingModel(model, docHeader);

            //Is financial tag from document type is yes for this doc type
            bool IsFinancialDocType = GetFinancial(docHeader, command);

            // Bulk posting skips validation and alteration processing, since the documents it
            // picks are already posted and only their later installments are due.
            if (!FromBulk)
            {
                ValidateDocument(docHeader, IsFinancialDocType, command);
                ProcessForAlteration(docHeader, command);
            }

            // Computed once here. InstallmentWisePost replaces it per installment only in bulk
            // mode.
            string PostingDate = GetPostingDate(model, command);

            //if document is financial
            if (IsFinancialDocType)
            {
                // Non-financial documents get no installment tags, commission or advices, but are
                // still marked posted below.
                InstallmentWisePost(model, docHeader, FromBulk, dt_DocInfo, RefNo, PostingDate, command);
            }

            // Bulk runs leave the header tags, reference number and issue date untouched.
            if (!FromBulk)
            {
                //Update Posting tag for document
                UpdatePostingTag(model, PostingDate, dt_DocInfo, command);
            }
        }
        #endregion

        #region Post - Single and Bulk posting


        /// <summary>
        /// Finds posted documents of one org and application that still have due, unposted
        /// installments, and posts each inside one transaction. Returns how many document rows were
        /// found, not how many advices were made.
        /// </summary>
        public int PostBulk(int OrgId, int appId)
        {
            DataTable dt = null;
            // One model object is reused for every document, so values set for one document (keys,
            // flags, dates) can remain for the next unless overwritten.
            PostingDataModel model = new PostingDataModel();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING; // can be either Underwriting or Claim
            TransactionHandler zth = new TransactionHandler();
            TransactionHandler.TransactionBody tBody = delegate (OracleCommand command)
            {
                // Holding the static lock for the whole batch blocks single posts, locks and
                // approvals in this process until the batch ends.
                lock (balanceLock)
                {
                    #region Get List Of Posted Documents made after Posting
                    StringBuilder sql = new StringBuilder("");
                    sql.Append("SELECT ");
                    sql.Append("	DISTINCT GDH_DOC_REFERENCE_NO, ");
                    sql.Append("	a.ORG_ID, ");
                    sql.Append("	a.BRANCH_ID, ");
                    sql.Append("	a.TAKAFUL_TYPE ");
                    sql.Append("FROM ");
                    sql.Append("	TK_DOC_HEADER_T a, ");
                    sql.Append("	GLAS_DOC_INSTALLMENTS_T b ");
                    sql.Append("WHERE ");
                    sql.Append("	b.ORG_ID = a.ORG_ID ");
                    sql.Append("	AND b.BRANCH_ID = a.BRANCH_ID ");
                    sql.Append("	AND b.PRODUCT_CODE = a.PRODUCT_CODE ");
                    sql.Append("	AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ");
                    sql.Append("	AND b.TAKAFUL_TYPE = a.TAKAFUL_TYPE ");
                    sql.Append("	AND b.DOCUMENT_TYPE = a.DOCUMENT_TYPE ");
                    sql.Append("	AND b.DOCUMENT_NO = a.DOCUMENT_NO ");
                    sql.Append("	AND b.RECORD_TYPE = a.RECORD_TYPE ");
                    sql.Append("	AND b.DOCUMENT_YEAR = a.DOCUMENT_YEAR ");
                    sql.Append("	AND b.ENDORSEMENT_NO = a.ENDORSEMENT_NO ");
                    sql.Append("	AND b.ISSUE_COUNT = a.ISSUE_COUNT ");
                    sql.Append("	AND b.APPLICATION_ID = a.APPLICATION_ID ");
                    sql.Append("	AND a.ORG_ID = ").Append(OrgId).Append(" ");
                    sql.Append("	AND a.APPLICATION_ID = ").Append(appId).Append(" ");
                    // Selects posted type 'P' headers whose installment is due by today's date and
                    // untagged. Alterations of type ALT_NF are excluded; a null alteration type
                    // counts as ALT_NF, so such rows pass only when ENDORSEMENT_NO is 0.
                    sql.Append("	AND b.DUE_DATE <= trunc(" + DBSyntax.GetSysdateSyntax() + ") and a.POSTING_TAG='Y' and "
                        + DBSyntax.NVL + "(b.POSTING_TAG,'N')='N' and a.DOCUMENT_TYPE='P' AND ("
                        + DBSyntax.NVL + "(A.ALTERATION_TYPE,'ALT_NF' ) <>'ALT_NF' or "
                        + " a.ENDORSEMENT_NO=0)");

                    dt = DB.ExecuteQuery(sql.ToString(), command);


                    LogHelper.WriteToLog("** " + dt.Rows.Count.ToString() + " Documents found for Bulk posting **", false);
                    #endregion

                    #region Post each found document
                    // Every document goes through the same command inside the single
                    // ExecuteTransaction call.
                    foreach (DataRow dr in dt.Rows)
                    {
                        model.ORG_ID = Convert.ToInt32(dr["ORG_ID"].ToString());
                        model.BRANCH_ID = Convert.ToInt32(dr["BRANCH_ID"].ToString());
                        model.REF_NO = dr["GDH_DOC_REFERENCE_NO"].ToString();
                        model.TAKAFUL_TYPE = dr["TAKAFUL_TYPE"].ToString();

                        string RefNo = dr["GDH_DOC_REFERENCE_NO"].ToString();
                        // Loaded only to fill the posting model before GetDocData, which needs the
                        // keys FillPostingModel sets.
                        DocumentHeaderModel DocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, RefNo, "O", command);

                        DocHeaderUtility.FillPostingModel(model, DocObj);
                        DataTable dt_DocInfo = GetDocData(model, command);
                        PostProcessInternal(model, RefNo, dt_DocInfo, true, command);
                    }
                    #endregion
                }
            };
            zth.ExecuteTransaction(tBody);
            // dt is assigned inside the delegate, so this relies on ExecuteTransaction having run
            // the delegate.
            return dt.Rows.Count;
        }

        /// <summary>
        /// Posts one document inside a transaction while holding balanceLock.
        /// </summary>
        public void Post(PostingDataModel model)
        {
            TransactionHandler zth = new TransactionHandler();
            TransactionHandler.TransactionBody tBody = delegate (OracleCommand command)
            {
                lock (balanceLock)
                {
                    //Fetch Document Info like Org_Id, Branch_ID, Reference_No etc
                    DataTable dt_DocInfo = GetDocData(model, command);
                    // GetDocData must return at least one row; an empty table makes Rows[0] throw
                    // before anything is written.
                    DataRow dr = dt_DocInfo.Rows[0];

                    //get Reference No, can come from multiple columns, there is no link column
                    string RefNo = null;

                    string _SYSDATE = DBSyntax.GetSysdate(command);

                    // Only underwriting documents are posted; for other modules the transaction
                    // runs with no changes.
                    if (model.MODULE_CODE == MODULE_UNDERWRITING)
                    {
                        RefNo = dr["GDH_DOC_REFERENCE_NO"].ToString();
                        PostProcessInternal(model, RefNo, dt_DocInfo, false, command);
                    }
                }
            };
            zth.ExecuteTransaction(tBody);
        }

        #endregion

        #region Document Lock

        /// <summary>
        /// Creates pending approval rows for the document type (if any are configured) and sets the
        /// lock tag, user and date on the header inside one transaction.
        /// </summary>
        public void LockDocument(PostingDataModel model)
        {
            TransactionHandler zth = new TransactionHandler();
            TransactionHandler.TransactionBody tBody = delegate (OracleCommand command)
            {
                lock (balanceLock)
                {
                    //Fetch Document Info like Org_Id, Branch_ID, Reference_No etc
                    DataTable dt_DocInfo = GetDocData(model, command);
                    DataRow dr = dt_DocInfo.Rows[0];

                    // The period-setup posting date becomes the LOCK_DATE.
                    string PostingDate = GetPostingDate(model, command);

                    if (model.MODULE_CODE == MODULE_UNDERWRITING)
                    {
                        var _service = new CommonParamsService();
                        var _params = new CommonParamsDataModel();
                        _params.OrgId = model.ORG_ID;
                        _params.AppId = model.APPLICATION_ID;
                        _params.DocType = model.DOC_TYPE;
                        DataTable dtApproval = _service.GetDocumentApprovals(_params);

                        // Approval rows are inserted before the lock tag, so a failure in
                        // UpdateLockTag leaves both steps to the transaction handler.
                        if (dtApproval.Rows.Count > 0)
                            AddGLDocumentApproval(dtApproval, model, command);

                        UpdateLockTag(model, PostingDate, dt_DocInfo, command);
                    }
                }
            };
            zth.ExecuteTransaction(tBody);
        }

        /// <summary>
        /// Inserts one GLAS_DOC_APPROVAL_T row per configured approver, with status 'N'. COLS and
        /// VALS are paired by position. COLS ["ORG_ID","DOCUMENT_NO"] with VALS ["1","O'1"] gives
        /// "ORG_ID,DOCUMENT_NO" and "'1','O''1'". Invalid column names throw through
        /// ColumnIdentifier.
        /// </summary>
        public void AddGLDocumentApproval(DataTable dtApproval, PostingDataModel model, OracleCommand command)
        {
            string Cols = string.Join(",", model.COLS.Select(c => ColumnIdentifier(c)));
            string Vals = string.Join(",", model.VALS.Select(c => "'" + (c ?? "").Replace("'", "''") + "'"));

            foreach (DataRow dr in dtApproval.Rows)
            {
                // The key columns come from the model and the approval columns are added after
                // them, so VALS must list values in the same order as COLS.
                StringBuilder sql = new StringBuilder("insert into GLAS_DOC_APPROVAL_T(" + Cols + ",APPROVAL_ORDER,APPROVER,APPROVAL_STATUS,CREATED_BY,CREATION_DATE)");
                sql.Append(string.Format(" values({0},'{1}','{2}','{3}','{4}',{5})", Vals, dr["APPROVAL_ORDER"], dr["APPROVER"], "N", UserGlobals.GetUserName(), DBSyntax.GetSysdateSyntax()));
                DB.ExecuteDML(sql.ToString(), command);
            }
        }

        /// <summary>
        /// Sets the lock tag on the original header and, for alterations, on the posted header too.
        /// Group health documents must first have at least one plan and one benefit.
        /// </summary>
        public void UpdateLockTag(PostingDataModel model, string PostingDate, DataTable dt_DocInfo, OracleCommand transaction)
        {

            string _SYSDATE = DBSyntax.GetSysdateSyntax();
            string UserName = UserGlobals.GetUserName();

            //Document Update Code
            if (model.MODULE_CODE == MODULE_UNDERWRITING)
            {
                int OrgId = Convert.ToInt32(dt_DocInfo.Rows[0]["ORG_ID"].ToString());
                int BranchId = Convert.ToInt32(dt_DocInfo.Rows[0]["BRANCH_ID"].ToString());
                string DocRefNo = dt_DocInfo.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
                DocumentHeaderModel docObj = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, DocRefNo, "O", transaction, false, model.APPLICATION_ID);

                // Both counts are taken before any update, so a failing check throws before
                // anything is changed.
                if (model.IsGroupHealth)
                {
                    int PlanCount = GetGHDocumentPlanCount(docObj, transaction);
                    int BenefitCount = GetGHDocumentBenefitCount(docObj, transaction);

                    if (PlanCount == 0)
                    {
                        throw new CustomException("Can not lock the document. The document has no Plan.");
                    }
                    if (BenefitCount == 0)
                    {
                        throw new CustomException("Can not lock the document. The document has no Benefit.");
                    }
                }

                string sql = "update TK_DOC_HEADER_T set  ";
                sql += " LOCK_TAG='Y' ";
                sql += " , LOCK_USER='" + UserName + "' ";
                // PostingDate must be a DD/MM/YYYY string to match the to_date format.
                sql += " , LOCK_DATE= to_date('" + PostingDate + "','" + DateFormats.DD_MM_YYYY + "') ";
                sql += " ,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ";
                sql += " ";
                sql += docObj.GetWhereCond;
                DB.ExecuteDML(sql, transaction);

                // The posted ("P") copy of an alteration gets the same lock tag, user and date,
                // without its last-updated columns being changed.
                if (model.IsAlteration)
                {
                    //get original posted document
                    var originalDocObj = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, docObj.RefNo, "P", transaction, false);
                    sql = "update TK_DOC_HEADER_T set  ";
                    sql += " LOCK_TAG='Y' ";
                    sql += " , LOCK_USER='" + UserName + "' ";
                    sql += " , LOCK_DATE= to_date('" + PostingDate + "','" + DateFormats.DD_MM_YYYY + "') ";
                    sql += " ";
                    sql += originalDocObj.GetWhereCond;
                    DB.ExecuteDML(sql, transaction);

                }

                LogHelper.WriteToLog("Document " + docObj.RefNo + " Locked Successfully by " + UserName, false);
            }
        }

        /// <summary>
        /// count(*) always returns one row, so Rows[0] is safe and an empty plan table gives 0.
        /// </summary>
        public int GetGHDocumentPlanCount(DocumentHeaderModel docHeader, OracleCommand command)
        {
            var sql = "select count(*) from GHAS_DOC_PLANS_T " + docHeader.GetWhereCond;

            return DB.ExecuteQuery(sql, command).Rows[0][0].ToString().ToInt32();
        }

        public int GetGHDocumentBenefitCount(DocumentHeaderModel docHeader, OracleCommand command)
        {
            var sql = "select count(*) from GHAS_DOC_BENEFIT_T " + docHeader.GetWhereCond;

            return DB.ExecuteQuery(sql, command).Rows[0][0].ToString().ToInt32();
        }

        #endregion

        #region Document Approve

        /// <summary>
        /// Records the current user's approval decision for a document inside one transaction,
        /// under balanceLock.
        /// </summary>
        public void ApproveDocument(PostingDataModel model)
        {
            TransactionHandler zth = new TransactionHandler();
            TransactionHandler.TransactionBody tBody = delegate (OracleCommand command)
            {
                lock (balanceLock)
                {
                    //Fetch Document Info like Org_Id, Branch_ID, Reference_No etc
                    DataTable dt_DocInfo = GetDocData(model, command);
                    DataRow dr = dt_DocInfo.Rows[0];

                    string PostingDate = GetPostingDate(model, command);

                    if (model.MODULE_CODE == MODULE_UNDERWRITING)
                    {
                        UpdateDocumentApproval(model, PostingDate, dt_DocInfo, command);
                    }
                }
            };
            zth.ExecuteTransaction(tBody);
        }

        /// <summary>
        /// Writes the status and comments to the header, sets the current user's approver row,
        /// appends a history row and, for alterations, mirrors the status and comments onto the
        /// posted header.
        /// </summary>
        public void UpdateDocumentApproval(PostingDataModel model, string PostingDate, DataTable dt_DocInfo, OracleCommand transaction)
        {

            string _SYSDATE = DBSyntax.GetSysdateSyntax();
            string UserName = UserGlobals.GetUserName();

            //Document Update Code
            if (model.MODULE_CODE == MODULE_UNDERWRITING)
            {
                int OrgId = Convert.ToInt32(dt_DocInfo.Rows[0]["ORG_ID"].ToString());
                int BranchId = Convert.ToInt32(dt_DocInfo.Rows[0]["BRANCH_ID"].ToString());
                string DocRefNo = dt_DocInfo.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
                DocumentHeaderModel docObj = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, DocRefNo, "O", transaction, false, model.APPLICATION_ID);

                // Null status or comments become "" and quotes are doubled before being placed in
                // SQL.
                string approvalStatus = (model.APPROVAL_STATUS ?? "").Replace("'", "''");
                string approvalComments = (model.APPROVAL_COMMENTS ?? "").Replace("'", "''");

                string sql = "update TK_DOC_HEADER_T set  ";
                sql += " APPROVE_TAG='" + approvalStatus + "', APPROVAL_COMMENTS='" + approvalComments + "' ";
                sql += " ,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ";
                sql += " ";
                sql += docObj.GetWhereCond;
                DB.ExecuteDML(sql, transaction);

                // Only "A" counts as approval; every other status, including null, sets the
                // approver row to 'N'.
                var status = model.APPROVAL_STATUS == "A" ? "Y" : "N";

                // Only rows whose APPROVER equals the current user name change; other approvers'
                // rows keep their status.
                sql = "update GLAS_DOC_APPROVAL_T set APPROVAL_STATUS='" + status + "' " + docObj.GetWhereCond + " AND APPROVER='" + UserGlobals.GetUserName() + "'";
                DB.ExecuteDML(sql, transaction);


                string Cols = string.Join(",", model.COLS.Select(c => ColumnIdentifier(c)));
                string Vals = string.Join(",", model.VALS.Select(c => "'" + (c ?? "").Replace("'", "''") + "'"));
                // The next history serial number for this document, so history rows number 1, 2, 3
                // and so on per document.
                int maxId = GetMaxHistorySerialNo(docObj, transaction);

                // ACTION_TYPE is always 'A'. ACTION holds the approval status, and APPROVER and
                // CREATED_BY are both the current user.
                sql = "insert into GLAS_DOC_APPROVAL_HISTORY_T(" + Cols + ",SERIAL_NO,ACTION_TYPE,ACTION,COMMENTS,APPROVER,CREATED_BY,CREATION_DATE,ACTION_DATE)";
                sql += string.Format("values({0},{1},'A','{2}','{3}','{4}','{5}',{6},{7})", Vals, maxId, approvalStatus, approvalComments, UserGlobals.GetUserName(), UserGlobals.GetUserName(), DBSyntax.GetSysdateSyntax(), DBSyntax.GetSysdateSyntax());
                DB.ExecuteDML(sql, transaction);

                if (model.IsAlteration)
                {
                    //get original posted document
                    var originalDocObj = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, docObj.RefNo, "P", transaction);
                    sql = "update TK_DOC_HEADER_T set  ";
                    sql += " APPROVE_TAG='" + approvalStatus + "', APPROVAL_COMMENTS='" + approvalComments + "' ";
                    sql += " ";
                    sql += originalDocObj.GetWhereCond;
                    DB.ExecuteDML(sql, transaction);

                }

                LogHelper.WriteToLog("Document " + docObj.RefNo + " approval status updated Successfully by " + UserName, false);
            }
        }

        /// <summary>
        /// Returns the highest SERIAL_NO plus one, with null (no rows yet) treated as 0. No rows
        /// gives 1; a maximum of 3 gives 4. Two concurrent callers could compute the same number;
        /// within this class the callers hold balanceLock.
        /// </summary>
        public int GetMaxHistorySerialNo(DocumentHeaderModel docHeader, OracleCommand command)
        {
            string sql = "select " + DBSyntax.IsNull("max(SERIAL_NO)", "0") + "+1 FROM GLAS_DOC_APPROVAL_HISTORY_T " + docHeader.GetWhereCond;

            return Convert.ToInt32(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());
        }

        #endregion

        #region Update Installment Tables

        /// <summary>
        /// Marks one installment as posted in four installment tables (document, item-branch, item
        /// and item-benefit level) with the same user, posting date and audit columns.
        /// </summary>
        public void UpdateInstallmentPostingTags(DocumentHeaderModel docHeader, int InstallmentNo, string PostingDate, OracleCommand command)
        {
            string UserName = UserGlobals.GetUserName();

            StringBuilder sql = new StringBuilder(" update GLAS_DOC_INSTALLMENTS_T set ");
            sql.Append(" POSTING_TAG='Y' ");
            sql.Append(" , POST_USER='").Append(UserName).Append("' ");
            // Installments of type 'A' get their DUE_DATE reset to the posting date; other types
            // keep their scheduled due date.
            sql.Append(" , DUE_DATE= case when INSTALLMENT_TYPE='A'  then to_date('").Append(PostingDate).Append("','" + DateFormats.DD_MM_YYYY + "') else DUE_DATE end ");
            sql.Append(" , POST_DATE= to_date('").Append(PostingDate).Append("','" + DateFormats.DD_MM_YYYY + "'), LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
            // SERIAL_NO is compared to a quoted number, so the installment is matched by string
            // literal.
            sql.Append(docHeader.GetWhereCond).Append(" and SERIAL_NO = '").Append(InstallmentNo).Append("' ");
            DB.ExecuteDML(sql.ToString(), command);

            // The same update is repeated per table, so every level carries the same posting date
            // for one installment number.
            sql = new StringBuilder(" update GLAS_DOC_ITEM_BRANCH_INSTMT_T set ");
            sql.Append(" POSTING_TAG='Y' ");
            sql.Append(" , POST_USER='").Append(UserName).Append("' ");
            sql.Append(" , DUE_DATE= case when INSTALLMENT_TYPE='A'  then to_date('").Append(PostingDate).Append("','" + DateFormats.DD_MM_YYYY + "') else DUE_DATE end ");
            sql.Append(" , POST_DATE= to_date('").Append(PostingDate).Append("','" + DateFormats.DD_MM_YYYY + "'), LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
            sql.Append(docHeader.GetWhereCond).Append(" and SERIAL_NO = '").Append(InstallmentNo).Append("' ");
            DB.ExecuteDML(sql.ToString(), command);

            sql = new StringBuilder(" update GLAS_DOC_ITEM_INSTALLMENTS_T set ");
            sql.Append(" POSTING_TAG='Y' ");
            sql.Append(" , POST_USER='").Append(UserName).Append("' ");
            sql.Append(" , DUE_DATE= case when INSTALLMENT_TYPE='A'  then to_date('").Append(PostingDate).Append("','" + DateFormats.DD_MM_YYYY + "') else DUE_DATE end ");
            sql.Append(" , POST_DATE= to_date('").Append(PostingDate).Append("','" + DateFormats.DD_MM_YYYY + "'), LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
            sql.Append(docHeader.GetWhereCond).Append(" and SERIAL_NO = '").Append(InstallmentNo).Append("' ");
            DB.ExecuteDML(sql.ToString(), command);

            sql = new StringBuilder(" update GLAS_DOC_ITEM_BENEFIT_INSTMT_T set ");
            sql.Append(" POSTING_TAG='Y' ");
            sql.Append(" , POST_USER='").Append(UserName).Append("' ");
            sql.Append(" , DUE_DATE= case when INSTALLMENT_TYPE='A'  then to_date('").Append(PostingDate).Append("','" + DateFormats.DD_MM_YYYY + "') else DUE_DATE end ");
            sql.Append(" , POST_DATE= to_date('").Append(PostingDate).Append("','" + DateFormats.DD_MM_YYYY + "'), LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
            sql.Append(docHeader.GetWhereCond).Append(" and SERIAL_NO = '").Append(InstallmentNo).Append("' ");
            DB.ExecuteDML(sql.ToString(), command);

        }

        #endregion

        #region Installment handling

        /// <summary>
        /// Fetch Installments whose DUE_DATE &lt;= SYSDATE, for posting.
        /// </summary>
        /// <param name="docHeader"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public List<DocInstallmentDataModel> GetValidInstallments(DocumentHeaderModel docHeader, OracleCommand command)
        {
            // Returns installments due on or before today's database date, posted ones included.
            // InstallmentWisePost skips the posted ones itself. The query has no ORDER BY, so
            // installments come in whatever order the database returns them.
            List<DocInstallmentDataModel> Installments = new List<DocInstallmentDataModel>();

            // A null POSTING_TAG is returned as 'N' and a null amount as 0, so the conversions
            // below never meet a null.
            StringBuilder sql = new StringBuilder("select SERIAL_NO INSTALLMENT_NO,to_char(DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') DUE_DATE, "
                + DBSyntax.NVL + "(POSTING_TAG,'N') POSTING_TAG , " + DBSyntax.NVL + "(GROSS_CONT_AFTER_DISC,0) GROSS_AFTER_DISCOUNT from GLAS_DOC_INSTALLMENTS_T ").Append(docHeader.GetWhereCond).Append(" and DUE_DATE <= trunc(" + DBSyntax.GetSysdateSyntax() + ") ");

            DataTable dt = DB.ExecuteQuery(sql.ToString(), command);

            foreach (DataRow dr in dt.Rows)
            {
                DocInstallmentDataModel dim = new DocInstallmentDataModel();
                dim.SERIAL_NO = Convert.ToInt32(dr["INSTALLMENT_NO"].ToString());
                dim.DUE_DATE = dr["DUE_DATE"].ToString();
                dim.POSTING_TAG = dr["POSTING_TAG"].ToString();
                // This amount decides later whether an installment posts normally, posts with a
                // reversal matrix, or is skipped.
                dim.GROSS_AFTER_DISCOUNT = Convert.ToDouble(dr["GROSS_AFTER_DISCOUNT"].ToString());
                Installments.Add(dim);
            }

            return Installments;
        }
        #endregion

        #region Other Functions

        /// <summary>
        /// Update document Subproduct and mapped Benefits, Charges, Conditions, Exclusions
        /// </summary>
        /// <param name="model"></param>
        /// <param name="NewProductCode"></param>
        public void UpdateSubProduct(PostingDataModel model, string NewProductCode)
        {
            // Switches the document to a new sub product: deletes its charges, benefits,
            // exclusions and conditions, sets the new code on the header, then inserts the new sub
            // product's default charges, benefits, exclusions and conditions, all in one
            // transaction.
            TransactionHandler zth = new TransactionHandler();
            TransactionHandler.TransactionBody tBody = delegate (OracleCommand command)
            {
                //Fetch Document Info like Org_Id, Branch_ID, Reference_No etc
                DataTable dt_DocInfo = GetDocData(model, command);

                #region PreEstablish Variables From Document
                int OrgId = Convert.ToInt32(dt_DocInfo.Rows[0]["ORG_ID"].ToString());
                int BranchId = Convert.ToInt32(dt_DocInfo.Rows[0]["BRANCH_ID"].ToString());
                string RefNo = dt_DocInfo.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
                // The original ("O") instance supplies the condition used by every delete and the
                // header update.
                var DocObj = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, RefNo, "O", command);
                string ORG_ID = dt_DocInfo.Rows[0]["ORG_ID"].ToString();
                string BRANCH_ID = dt_DocInfo.Rows[0]["BRANCH_ID"].ToString();
                string oldPRODUCT_CODE = dt_DocInfo.Rows[0]["PRODUCT_CODE"].ToString();
                // Null becomes "" and quotes are doubled before the new code is placed in SQL.
                string newPRODUCT_CODE = (NewProductCode ?? "").Replace("'", "''");
                string TAKAFUL_TYPE = dt_DocInfo.Rows[0]["TAKAFUL_TYPE"].ToString();
                string DOCUMENT_TYPE = dt_DocInfo.Rows[0]["DOCUMENT_TYPE"].ToString();
                string RECORD_TYPE = dt_DocInfo.Rows[0]["RECORD_TYPE"].ToString();
                string DOCUMENT_YEAR = dt_DocInfo.Rows[0]["DOCUMENT_YEAR"].ToString();
                string DOCUMENT_NO = dt_DocInfo.Rows[0]["DOCUMENT_NO"].ToString();
                string ItemCond = DocObj.GetWhereCond;
                #endregion

                // The condition is appended straight after the table name, so it must start with
                // its own leading space.
                string sql = "delete  from GLAS_DOC_CHARGES_T" + ItemCond;
                DB.ExecuteDML(sql, command);

                sql = "delete  from GLAS_DOC_BENEFIT_T" + ItemCond;
                DB.ExecuteDML(sql, command);

                sql = "delete  from GLAS_DOC_EXCULUSION_MAP_T" + ItemCond;
                DB.ExecuteDML(sql, command);

                sql = "delete  from GLAS_DOC_CONDITIONS_MAP_T" + ItemCond;
                DB.ExecuteDML(sql, command);

                // Only SUB_PRODUCT_CODE changes. PRODUCT_CODE keeps its old value on the header
                // and on every row inserted below.
                sql = "update TK_DOC_HEADER_T Set SUB_PRODUCT_CODE='" + newPRODUCT_CODE + "'" + ItemCond;
                DB.ExecuteDML(sql, command);

                //ADD CHARGES
                sql = "Select a.CHARGE_CODE, a.CHARGE_RATE, a.CHARGE_FLAT_AMT, " + DBSyntax.NVL + "(b.POLICY_TAG, 'N') POLICY_TAG from GLAS_SUB_PRODUCT_CHARGES_T a "
                    + " INNER JOIN TK_CHARGES_SETUP_T b on a.ORG_ID = b.ORG_ID "
                    + " AND A.CHARGE_CODE = b.CHARGE_CODE "
                    + " where a.ORG_ID =" + ORG_ID
                    + " AND a.SUB_PRODUCT_CODE='" + newPRODUCT_CODE + "' AND a.DEFAULT_TAG='Y'";
                DataTable dt = DB.ExecuteQuery(sql, command);
                sql = "";
                foreach (DataRow dr in dt.Rows)
                {
                    // Charges are inserted only for policy documents (type 'P') and charges tagged
                    // for policies; for other document types every charge is skipped.
                    if (DOCUMENT_TYPE == "P" && dr["POLICY_TAG"].ToString() == "Y")
                    {
                        sql = @" Insert into GLAS_DOC_CHARGES_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE,DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, CHARGE_CODE, CHARGE_RATE, CHARGE_FLAT_AMT, CREATED_BY, CREATION_DATE)";
                        // A null flat amount is written as SQL null. CHARGE_CODE and CHARGE_RATE
                        // are inserted unquoted as read.
                        sql += "Values ('" + ORG_ID + "','" + BRANCH_ID + "','" + oldPRODUCT_CODE + "','" + newPRODUCT_CODE + "','" + TAKAFUL_TYPE + "','" + DOCUMENT_TYPE + "','"
                                + DOCUMENT_NO + "','" + RECORD_TYPE + "','" + DOCUMENT_YEAR + "'," + dr["CHARGE_CODE"].ToString() + "," + dr["CHARGE_RATE"].ToString() + "," + (dr["CHARGE_FLAT_AMT"] == DBNull.Value ? "null" : dr["CHARGE_FLAT_AMT"].ToString()) + ",'"
                                + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";
                        DB.ExecuteDML(sql, command);
                    }
                }

                //ADD BENEFIT
                sql = "Select BENEFIT_CODE, MAPPING_TYPE "
                    + " from GLAS_SUB_PROD_BENEFIT_MAP_T "
                    + " where ORG_ID =" + ORG_ID
                    + " AND SUB_PRODUCT_CODE='" + newPRODUCT_CODE + "' AND DEFAULT_TAG='Y'";
                // Every default benefit mapping is inserted, with its MAPPING_TYPE as
                // BENEFIT_TYPE.
                dt = DB.ExecuteQuery(sql, command);
                sql = "";
                foreach (DataRow dr in dt.Rows)
                {
                    sql = @" Insert into GLAS_DOC_BENEFIT_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE,DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, BENEFIT_CODE, BENEFIT_TYPE,  SUM_INSURED_BASIS,  CREATED_BY, CREATION_DATE)";
                    // SUM_INSURED_BASIS is always the fixed value '2' for these inserted benefits.
                    sql += "Values ('" + ORG_ID + "','" + BRANCH_ID + "','" + oldPRODUCT_CODE + "','" + newPRODUCT_CODE + "','" + TAKAFUL_TYPE + "','" + DOCUMENT_TYPE + "','"
                            + DOCUMENT_NO + "','" + RECORD_TYPE + "','" + DOCUMENT_YEAR + "'," + dr["BENEFIT_CODE"].ToString() + ",'" + dr["MAPPING_TYPE"].ToString() + "','2','"
                            + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";
                    DB.ExecuteDML(sql, command);
                }

                //ADD EXCLUSION
                sql = "Select EX_CODE "
                    + " from TK_SUB_PRODUCT_EXCLUSION_MAP_T "
                    + " where ORG_ID =" + ORG_ID
                    + " AND SUB_PRODUCT_ID='" + newPRODUCT_CODE + "' AND  DEFAULT_TAG='Y'";
                // Exclusions are looked up by SUB_PRODUCT_ID in their mapping table, against the
                // same new code.
                dt = DB.ExecuteQuery(sql, command);
                sql = "";
                foreach (DataRow dr in dt.Rows)
                {
                    sql = @" Insert into GLAS_DOC_EXCULUSION_MAP_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE,DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, EX_CODE, CREATED_BY, CREATION_DATE)";
                    sql += "Values ('" + ORG_ID + "','" + BRANCH_ID + "','" + oldPRODUCT_CODE + "','" + newPRODUCT_CODE + "','" + TAKAFUL_TYPE + "','" + DOCUMENT_TYPE + "','"
                            + DOCUMENT_NO + "','" + RECORD_TYPE + "','" + DOCUMENT_YEAR + "'," + dr["EX_CODE"].ToString() + ",'"
                            + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";
                    DB.ExecuteDML(sql, command);
                }

                //ADD CONDITION              
                sql = "Select CN_CODE "
                   + " from TK_SUB_PRODUCT_CONDITION_MAP_T "
                   + " where ORG_ID =" + ORG_ID
                   + " AND SUB_PRODUCT_ID='" + newPRODUCT_CODE + "' AND  DEFAULT_TAG='Y'";
                // Conditions follow the same pattern as exclusions, with CN_CODE inserted
                // unquoted.
                dt = DB.ExecuteQuery(sql, command);
                sql = "";
                foreach (DataRow dr in dt.Rows)
                {
                    sql = @" Insert into GLAS_DOC_CONDITIONS_MAP_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE,DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, CN_CODE, CREATED_BY, CREATION_DATE)";
                    sql += "Values ('" + ORG_ID + "','" + BRANCH_ID + "','" + oldPRODUCT_CODE + "','" + newPRODUCT_CODE + "','" + TAKAFUL_TYPE + "','" + DOCUMENT_TYPE + "','"
                            + DOCUMENT_NO + "','" + RECORD_TYPE + "','" + DOCUMENT_YEAR + "'," + dr["CN_CODE"].ToString() + ",'"
                            + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";
                    DB.ExecuteDML(sql, command);
                }
            };
            zth.ExecuteTransaction(tBody);
        }

        /// <summary>
        /// Sets AML_RISK_PROFILE on the header only if an AML checklist answer exists for the
        /// document, and throws otherwise.
        /// </summary>
        public void UpdateAMLRiskProfile(DocumentHeaderModel DocObj, string AmlRiskProfile)
        {
            TransactionHandler zth = new TransactionHandler();
            TransactionHandler.TransactionBody tBody = delegate (OracleCommand command)
            {
                #region Update Aml Risk Profile on Document

                string RiskProfile = (AmlRiskProfile ?? "").Replace("'", "''");
                string sql = "";
                string ItemCond = DocObj.GetWhereCond;

                // The checklist key is the comma-joined document key fields followed by the sub
                // product code and "-AMLCFT_RISK". OrgId 1 and BranchId 2 give
                // "1,2,...,<SubProductCode>-AMLCFT_RISK". Changing the field order or separator
                // would stop existing answers from being found.
                var KeyString = new StringBuilder("")
                    .Append(DocObj.OrgId).Append(",")
                    .Append(DocObj.BranchId).Append(",")
                    .Append(DocObj.MainProductCode).Append(",")
                    .Append(DocObj.InsuType).Append(",")
                    .Append(DocObj.DocType).Append(",")
                    .Append(DocObj.DocNo).Append(",")
                    .Append(DocObj.RecordType).Append(",")
                    .Append(DocObj.Year).Append(",")
                    .Append(DocObj.EndorsementNo).Append(",")
                    .Append(DocObj.ApplicationId).Append(",")
                    .Append(DocObj.IssueCount).Append(",")
                    .Append(DocObj.SubProductCode).Append("-AMLCFT_RISK");

                var sqlQuery = new StringBuilder("SELECT * FROM CHECKLIST_ANSWERS_T WHERE CHECKLIST_KEY ='")
                    .Append(KeyString.ToString())
                    .Append("'");

                // This lookup is not given the command, unlike the update below.
                DataTable dt = DB.ExecuteQuery(sqlQuery.ToString());

                // Any matching answer row is enough; its contents are not inspected.
                if (dt.Rows.Count > 0)
                {
                    sql = "update TK_DOC_HEADER_T Set AML_RISK_PROFILE='" + RiskProfile + "' " + ItemCond;
                    DB.ExecuteDML(sql, command);
                }
                else
                {
                    throw new CustomException("Please Fill AML Risk Assesment first.");
                }
                #endregion
            };
            zth.ExecuteTransaction(tBody);
        }

        public DocumentHeaderModel CopyDocument(PostingDataModel model)
        {
            // CopyDocument, ReviseQuote, ConvertToPolicy and CopyProposal all call CreateDocument
            // and differ only in the model flags set first.
            return DocHeaderUtility.CreateDocument(model);
        }

        public DocumentHeaderModel ReviseQuote(PostingDataModel model)
        {
            // The flag is set on the caller's model, so it stays set on that object after the
            // call.
            model.ReviseQuotation = true;
            return DocHeaderUtility.CreateDocument(model);
        }

        public DocumentHeaderModel ConvertToPolicy(PostingDataModel model)
        {
            model.ConvertToPolicy = true;
            // Converting to policy also forces the new document type to "P".
            model.NEW_DOC_TYPE = "P";
            return DocHeaderUtility.CreateDocument(model);
        }

        /// <summary>
        /// Sets only the CopyProposal flag; NewProductCode is not passed on.
        /// </summary>
        public DocumentHeaderModel CopyProposal(PostingDataModel model, string NewProductCode)
        {
            model.CopyProposal = true;
            return DocHeaderUtility.CreateDocument(model);
        }

        #endregion

        #region Alteration Matrix Handling

        // Underwriting Document Variable Values are Fetched from Gl Tables, as variables exists during document processing
        // To support matrix and variables during claims processing, claims module will also maintain their variables
        public void UpdateUnderwritingDocVariables(DataTable dt_DocInfo, AccountingMatrixDetailDataModel[] MatrixDetails, OracleCommand transaction)
        {
            // Replaces the document's stored variable values with those of the given matrix
            // details. Each call deletes all values for the document first, so only the last
            // matrix processed keeps its values.
            int OrgId = Convert.ToInt32(dt_DocInfo.Rows[0]["ORG_ID"].ToString());
            int BranchId = Convert.ToInt32(dt_DocInfo.Rows[0]["BRANCH_ID"].ToString());
            string DocRefNo = dt_DocInfo.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
            DocumentHeaderModel docObj = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, DocRefNo, "O", transaction);


            //Delete Old Values
            StringBuilder sql = new StringBuilder("delete from GLAS_DOC_VARIABLE_VALUES_T ").Append(docObj.GetWhereCond);
            DB.ExecuteDML(sql.ToString(), transaction);

            string _SYSDATE = DBSyntax.GetSysdateSyntax();

            List<string> keys = new List<string>();
            //Recreate Values for Matrix
            foreach (AccountingMatrixDetailDataModel dr in MatrixDetails)
            {
                // A variable used on several matrix lines is inserted once, with the value from
                // its first line.
                if (keys.Contains(dr.Variable.VARIABLE_NAME))
                    continue;
                sql = new StringBuilder("insert into GLAS_DOC_VARIABLE_VALUES_T (  ");
                sql.Append(" ORG_ID ");
                sql.Append(" ,BRANCH_ID ");
                sql.Append(" ,PRODUCT_CODE ");
                sql.Append(" ,SUB_PRODUCT_CODE ");
                sql.Append(" ,TAKAFUL_TYPE ");
                sql.Append(" ,DOCUMENT_TYPE ");
                sql.Append(" ,DOCUMENT_NO ");
                sql.Append(" , RECORD_TYPE ");
                sql.Append(" ,DOCUMENT_YEAR ");
                sql.Append(" ,ISSUE_COUNT");
                sql.Append(" ,ENDORSEMENT_NO");
                sql.Append(" ,APPLICATION_ID");
                sql.Append(" ,VARIABLE_NAME ");
                sql.Append(" ,VARIABLE_VALUE ");
                sql.Append(" ,CREATED_BY ");
                sql.Append(" ,CREATION_DATE ");
                sql.Append(" ) values ( ");
                sql.Append(" '").Append(docObj.OrgId).Append("'");
                sql.Append(" ,'").Append(docObj.BranchId).Append("'");
                sql.Append(" ,'").Append(docObj.MainProductCode).Append("'");
                sql.Append(" ,'").Append(docObj.SubProductCode).Append("'");
                sql.Append(" ,'").Append(docObj.InsuType).Append("'");
                sql.Append(" ,'").Append(docObj.DocType).Append("'");
                sql.Append(" ,'").Append(docObj.DocNo).Append("'");
                sql.Append(" ,'").Append(docObj.RecordType).Append("'");
                sql.Append(" ,'").Append(docObj.Year).Append("'");
                sql.Append(" ,'").Append(docObj.IssueCount).Append("'");
                sql.Append(" ,'").Append(docObj.EndorsementNo).Append("'");
                sql.Append(" ,'").Append(docObj.ApplicationId).Append("'");
                sql.Append(" ,'").Append(dr.Variable.VARIABLE_NAME).Append("'");
                // Values are inserted as quoted text as held on the variable.
                sql.Append(" ,'").Append(dr.Variable.VARIABLE_VALUE).Append("'");
                sql.Append(" ,'").Append(UserGlobals.GetUserName()).Append("'");
                sql.Append(" ,").Append(_SYSDATE);
                sql.Append(" ) ");
                keys.Add(dr.Variable.VARIABLE_NAME);
                DB.ExecuteDML(sql.ToString(), transaction);
            }
        }

        // For any matrix and its variables, unique key to be used is TAKAFUL_ID, REF_NO
        // As REF_NO is not common between UW and Claims. In Claims, GDH_DOC_NO is NOT a unique key
        // For a given matrix. CLAIM_NO or RELATED matrix, UW can call/process more than one occurence of matrix for different installment etc.
        // which needs more unique key to be retained under loop. 
        // Matrix is currently loaded by query from database, which can be buffered to avoid multiple queries and instant variable value resolution
        public void UpdateMatrixVariables(AccountingMatrixDetailDataModel[] MatrixDetails, string RefKey, OracleCommand transaction)
        {
            //delete oldvariable values for current matrix. As variables from each earlier processed matrix are stored
            // Same matrix Id is being used for all three levels. Insurar/Operator, Branch and SubProduct
            StringBuilder where = new StringBuilder(" where ORG_ID='").Append(MatrixDetails[0].ORG_ID).Append("' and MATRIX_ID='").Append(MatrixDetails[0].MATRIX_ID).Append("' ");
            // The delete uses ORG_ID and MATRIX_ID from the first detail, so MatrixDetails must
            // not be empty. Values for that matrix are removed for every RefKey, not only the
            // current one, then re-inserted tagged with RefKey.
            StringBuilder sql = new StringBuilder("delete from GL_ACCOUNT_MATRIX_VALUES_T ").Append(where);
            DB.ExecuteDML(sql.ToString(), transaction);
            sql = new StringBuilder("delete from GL_ACCOUNT_MATRIX_SL_VALUES_T ").Append(where);
            DB.ExecuteDML(sql.ToString(), transaction);

            //Recreate Values for Matrix
            string _SYSDATE = DBSyntax.GetSysdateSyntax();
            foreach (AccountingMatrixDetailDataModel dr in MatrixDetails)
            {
                // Reset for each detail, so the same subledger type and code can appear under
                // different matrix lines but only once within one line.
                List<string> Done = new List<string>();

                // Check if it is subledger
                if (dr.Variable.IsSubLedger)
                {
                    foreach (var subledger in dr.Variable.VARIABLE_VALUES_FOR_SL)
                    {
                        // Combines type and code as the duplicate key, for example type "AG" and
                        // code "A01" give "AG~A01".
                        string skey = subledger.SL_TYPE + "~" + subledger.SL_CODE;
                        if (Done.Contains(skey))
                            continue;

                        Done.Add(skey);

                        sql = new StringBuilder("insert into GL_ACCOUNT_MATRIX_SL_VALUES_T (");
                        sql.Append(" ORG_ID ");
                        sql.Append(" ,MATRIX_DETAIL_ID ");
                        sql.Append(" ,MATRIX_ID ");
                        sql.Append(" ,REF_KEY ");
                        sql.Append(" ,VARIABLE_NAME ");
                        sql.Append(" ,SL_TYPE ");
                        sql.Append(" ,SL_CODE");
                        sql.Append(" ,VARIABLE_VALUE ");
                        sql.Append(" ,CREATED_BY ");
                        sql.Append(" ,CREATION_DATE ");
                        sql.Append(" ) values ( ");
                        sql.Append(" '").Append(dr.ORG_ID).Append("'");
                        sql.Append(" ,'").Append(dr.MATRIX_DETAIL_ID).Append("'");
                        sql.Append(" ,'").Append(dr.MATRIX_ID).Append("'");
                        sql.Append(" ,'").Append(RefKey).Append("'");
                        sql.Append(" ,'").Append(dr.Variable.VARIABLE_NAME).Append("'");
                        sql.Append(" ,'").Append(subledger.SL_TYPE).Append("'");
                        sql.Append(" ,'").Append(subledger.SL_CODE).Append("'");
                        sql.Append(" ,'").Append(subledger.AMOUNT).Append("'");
                        sql.Append(" ,'").Append(UserGlobals.GetUserName()).Append("'");
                        sql.Append(" ,").Append(_SYSDATE);
                        sql.Append(" ) ");
                        DB.ExecuteDML(sql.ToString(), transaction);
                    }
                }
                else
                {
                    // Non-subledger variables store one value row per detail line, with no
                    // de-duplication across lines.
                    sql = new StringBuilder("insert into GL_ACCOUNT_MATRIX_VALUES_T (");
                    sql.Append(" ORG_ID ");
                    sql.Append(" ,MATRIX_DETAIL_ID ");
                    sql.Append(" ,MATRIX_ID ");
                    sql.Append(" ,REF_KEY ");
                    sql.Append(" ,VARIABLE_NAME ");
                    sql.Append(" ,VARIABLE_VALUE ");
                    sql.Append(" ,CREATED_BY ");
                    sql.Append(" ,CREATION_DATE ");
                    sql.Append(" ) values ( ");
                    sql.Append(" '").Append(dr.ORG_ID).Append("'");
                    sql.Append(" ,'").Append(dr.MATRIX_DETAIL_ID).Append("'");
                    sql.Append(" ,'").Append(dr.MATRIX_ID).Append("'");
                    sql.Append(" ,'").Append(RefKey).Append("'");
                    sql.Append(" ,'").Append(dr.Variable.VARIABLE_NAME).Append("'");
                    sql.Append(" ,'").Append(dr.Variable.VARIABLE_VALUE).Append("'");
                    sql.Append(" ,'").Append(UserGlobals.GetUserName()).Append("'");
                    sql.Append(" ,").Append(_SYSDATE);
                    sql.Append(" ) ");

                    DB.ExecuteDML(sql.ToString(), transaction);
                }
            }
        }

        // handling string values. Claims module will have equivalent string interpritation of variable values
        public string GetVariableValueFromMatrix(AccountingMatrixDataModel Matrix, string VariableName)
        {
            // Scans every line without stopping, so when a variable appears more than once the
            // last line's value is returned. A missing or empty value throws.
            string value = null;
            //this function works on combined matrix. So Variable Names must used combined matrix.
            foreach (AccountingMatrixDetailDataModel dr in Matrix.MatrixDetails)
            {
                if (dr.Variable.VARIABLE_NAME == VariableName)
                    value = dr.Variable.VARIABLE_VALUE;
            }
            if (string.IsNullOrEmpty(value))
                throw new CustomException("Variable Value not found for: " + VariableName);

            return value;
        }

        // repetitive variable value fetching from DataTable which is stored in session.
        public string GetValueFromDocInfo(DataTable dt_DocInfo, string VariableName)
        {
            // The name is upper-cased to match the column alias, so "currency_code" reads
            // CURRENCY_CODE. Every row must hold a non-empty value or the method throws. The last
            // row's value is returned, and an empty table returns null.
            VariableName = VariableName.ToUpper();
            string value = null;
            foreach (DataRow dr in dt_DocInfo.Rows)
            {
                if (dr[VariableName] == DBNull.Value || string.IsNullOrEmpty(dr[VariableName].ToString()))
                    throw new CustomException("Value not found in Document Query for: " + VariableName);

                value = dr[VariableName].ToString();
            }
            return value;
        }

        // Subledger advice handling is very similar. Subledger is fetched from variable instead of GL Account Matrix Header
        // Advice will be inserted into sub ledger advice table, instead of 
        public string CheckAndInsertSubledger(int OrgId, string SubledgerType, string SubledgerCode, Dictionary<string, string> Placeholders, string RefNo, bool ResolveVariable, OracleCommand command)
        {
            // When ResolveVariable is true, SubledgerCode is treated as a variable name and
            // resolved with the placeholders plus GDH_DOC_REFERENCE_NO. Either way the resulting
            // code is made sure of through AdviceHeaderUtility and returned.
            var service = AccountingMatrixService.GetInstance();
            Dictionary<string, string> Additional = new Dictionary<string, string>();
            Additional.Add("GDH_DOC_REFERENCE_NO", RefNo);

            string SL_Code = SubledgerCode;
            if (ResolveVariable)
            {
                var variable = service.GetVariableInfo(OrgId, SubledgerCode, command);
                SL_Code = service.GetVariableValue(variable, Placeholders, Additional, command);
            }

            AdviceHeaderUtility.CheckAndInsertSubledger(OrgId, SubledgerType, SL_Code, command);

            return SL_Code;
        }

        /// <summary>
        /// Builds one advice for a matrix: inserts the header, one detail row per non-subledger
        /// line, one sub-ledger row per subledger line or subledger value. If any row was written,
        /// it sets the header amount, creates a voucher and records posting history. An advice with
        /// no rows keeps only its header and no voucher.
        /// </summary>
        public AdviceHeaderModel CreateAdvice(PostingDataModel model, AccountingMatrixDataModel Matrix, int PostingYear, string PostingDate, string RefKey, string RefNo, DataTable dt_DocInfo, OracleCommand transaction, string docReferenceNo = "")
        {
            bool _advice_has_atleast_one_row = false;

            int OrgId = Convert.ToInt32(model.ORG_ID);
            int BranchId = Convert.ToInt32(model.BRANCH_ID);
            // Claims look up the document by the optional docReferenceNo, while underwriting uses
            // RefNo.
            string DocRefNo = model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM ? docReferenceNo : RefNo;
            string type = "";
            if (model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM)
            {
                // For claims a reference containing "DT" is labelled Death and any other reference
                // Disability. The label goes into descriptions only.
                type = RefNo.Contains("DT") ? "Death" : "Disability";
            }
            var docObj = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, DocRefNo, "O", transaction);

            #region Create Advice Header
            AdviceHeaderModel ah = new AdviceHeaderModel();
            ah.ORG_ID = Matrix.ORG_ID;
            ah.BRANCH_ID = model.BRANCH_ID;
            ah.ADVICE_DATE = PostingDate;
            ah.ADVICE_TYPE = Matrix.ADVICE_CODE;
            ah.ADVICE_DESCRIPTION = model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM ? model.Activity + "_" + model.Benefit + "_" + type + "-" + RefNo + "-" + docObj.Dimensions.POLICY_NO : RefNo;
            ah.FISCAL_YEAR = PostingYear.ToString() + "";
            // The advice number is drawn for this header's org, branch, type and fiscal year
            // before anything is inserted.
            ah.ADVICE_NO = AdviceHeaderUtility.GetNewDocNo(ah, transaction);
            ah.MATRIX_ID = Matrix.MATRIX_ID;
            ah.DOC_REF_NO = RefNo;
            ah.CREATED_BY = UserGlobals.GetUserName();
            ah.VERIFIED_BY = UserGlobals.GetUserName();

            // START
            //Check if Type Exists - Universal Error Not depending on the Context
            string sql = "select * from GL_ADVICE_TYPE_T where ORG_ID='" + Matrix.ORG_ID.ToString() + "' and ADVICE_TYPE='" + Matrix.ADVICE_CODE + "'";
            DataTable dtAdviceType = DB.ExecuteQuery(sql, transaction);
            if (dtAdviceType.Rows.Count == 0)
            {
                throw new CustomException("Advice Type " + Matrix.ADVICE_CODE + " not found for Matrix: " + Matrix.MATRIX_ID);
            }
            // END
            OracleParameter[] prms = new OracleParameter[] { 
                new OracleParameter("ORG_ID", ah.ORG_ID), 
                new OracleParameter("BRANCH_ID", ah.BRANCH_ID), 
                new OracleParameter("ADVICE_TYPE", ah.ADVICE_TYPE), 
                new OracleParameter("FISCAL_YEAR", ah.FISCAL_YEAR), 
                new OracleParameter("ADVICE_NO", ah.ADVICE_NO), 
                new OracleParameter("ADVICE_DATE", ah.ADVICE_DATE.ToDateTime("dd/MM/yyyy")),
                new OracleParameter("ADVICE_DESCRIPTION", ah.ADVICE_DESCRIPTION), 
                new OracleParameter("ADVICE_STATUS", "A"), 
                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()), 
                new OracleParameter("VERIFIED_BY", UserGlobals.GetUserName()), 
                new OracleParameter("APPROVED_BY", UserGlobals.GetUserName()), 
                new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)), 
                new OracleParameter("VERIFIED_DATE", GetSysdateObject(transaction)), 
                new OracleParameter("APPROVAL_DATE", GetSysdateObject(transaction)) 
            };

            // The header is inserted before any detail, so detail and sub-ledger rows share its
            // key values.
            DB.InsertRecord("GL_ADVICE_HEADER_T", prms, transaction);
            #endregion

            #region Generate Advices
            // Running base-currency totals. Only DEBITS is written to the header as ADVICE_AMOUNT;
            // CREDITS is accumulated but not stored.
            double DEBITS = 0.0;
            double CREDITS = 0.0;
            int DETAIL_SR_NO = 1;

            #region Generate Regular Advices
            // Lines with a SUBLEDGER_TYPE are left to the sub-ledger pass below.
            foreach (AccountingMatrixDetailDataModel amt in Matrix.MatrixDetails)
            {
                //if already a subledger type, it will handled in subledger session.
                if (!string.IsNullOrEmpty(amt.SUBLEDGER_TYPE))
                    continue;

                if (amt.IsIgnoreZeroVariable && (string.IsNullOrEmpty(amt.Variable.VARIABLE_VALUE) || Convert.ToDouble(amt.Variable.VARIABLE_VALUE) == 0))
                    continue;

                _advice_has_atleast_one_row = true;

                #region Advice Parts
                //Dimensions - Fetch from Document

                string COST_CENTER_CODE = DocHeaderUtility.GetCostCenterFromProduct(docObj, transaction);
                // The cost center is looked up again for every row and must exist on the product.
                if (string.IsNullOrEmpty(COST_CENTER_CODE))
                    throw new CustomException("Cost Center Not Found on Product");

                string ROW_DESCRIPTION = model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM ? model.Activity + "-" + model.Benefit + "-" + type + "-" + RefNo + "-" + docObj.Dimensions.POLICY_NO : RefNo;

                string DOCUMENT_REFERENCE = RefNo;

                string COA_CODE = null;
                // Currency is read from the document row; a missing value throws inside
                // GetValueFromDocInfo before the check here.
                string CURRENCY_CODE = GetValueFromDocInfo(dt_DocInfo, "currency_code");
                if (string.IsNullOrEmpty(CURRENCY_CODE))
                    throw new CustomException("Currency not found");

                string BASE_CURRENCY_CODE = GetValueFromDocInfo(dt_DocInfo, "base_currency_code");
                string EXCHANGE_RATE = "1";

                // The exchange rate stays 1 when currency equals the base currency. Otherwise it
                // is read from the row: with USD against base PKR at rate 280, a value of 100
                // gives 100 foreign and 28000 base.
                if ((!string.IsNullOrEmpty(CURRENCY_CODE) && !string.IsNullOrEmpty(BASE_CURRENCY_CODE) && CURRENCY_CODE != BASE_CURRENCY_CODE))
                    EXCHANGE_RATE = GetValueFromDocInfo(dt_DocInfo, "exchange_rate");

                if (string.IsNullOrEmpty(EXCHANGE_RATE))
                    throw new CustomException("Exchange Rate not found");

                double DEBIT_BASE_CURR = 0;
                double CREDIT_BASE_CURR = 0;
                double DEBIT_FOREIGN_CURR = 0;
                double CREDIT_FOREIGN_CURR = 0;
                // A line with a debit GL code posts a debit and any other line a credit, so each
                // row has only one side filled and a negative value posts a negative amount on
                // that side.
                if (!string.IsNullOrEmpty(amt.GL_CODE_DEBIT))
                {
                    COA_CODE = amt.GL_CODE_DEBIT;
                    CREDIT_FOREIGN_CURR = 0;
                    CREDIT_BASE_CURR = 0;
                    DEBIT_FOREIGN_CURR = Convert.ToDouble(amt.Variable.VARIABLE_VALUE);
                    DEBIT_BASE_CURR = DEBIT_FOREIGN_CURR * Convert.ToDouble(EXCHANGE_RATE);
                    DEBITS = DEBITS + DEBIT_BASE_CURR;

                }
                else
                {
                    COA_CODE = amt.GL_CODE_CREDIT;
                    DEBIT_BASE_CURR = 0;
                    DEBIT_FOREIGN_CURR = 0;
                    CREDIT_FOREIGN_CURR = Convert.ToDouble(amt.Variable.VARIABLE_VALUE);
                    CREDIT_BASE_CURR = CREDIT_FOREIGN_CURR * Convert.ToDouble(EXCHANGE_RATE);
                    CREDITS = CREDITS + CREDIT_BASE_CURR;
                }
                #endregion

                OracleParameter[] oprm = new OracleParameter[]{ 
                    new OracleParameter("ORG_ID", ah.ORG_ID), 
                    new OracleParameter("BRANCH_ID", ah.BRANCH_ID), 
                    new OracleParameter("ADVICE_TYPE", ah.ADVICE_TYPE), 
                    new OracleParameter("FISCAL_YEAR", ah.FISCAL_YEAR), 
                    new OracleParameter("ADVICE_NO", ah.ADVICE_NO), 
                    new OracleParameter("DETAIL_SR_NO", DETAIL_SR_NO), 
                    new OracleParameter("ROW_DESCRIPTION", ROW_DESCRIPTION), 
                    new OracleParameter("COST_CENTER_CODE", COST_CENTER_CODE), 
                    new OracleParameter("COA_CODE", COA_CODE), 
                    new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR), 
                    new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR), 
                    new OracleParameter("CURRENCY_CODE", CURRENCY_CODE), 
                    new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE), 
                    new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR), 
                    new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR), 
                    new OracleParameter("DOCUMENT_REFERENCE", DOCUMENT_REFERENCE), 
                    new OracleParameter("POLICY_YEAR", docObj.Dimensions.POLICY_YEAR), 
                    new OracleParameter("POLICY_NO", docObj.Dimensions.POLICY_NO), 
                    new OracleParameter("ENDORSEMENT_NO", docObj.Dimensions.ENDORSEMENT_NO), 
                    new OracleParameter("BU", docObj.Dimensions.BU), 
                    new OracleParameter("LOB", docObj.Dimensions.LOB), 
                    new OracleParameter("LOCATION", docObj.Dimensions.LOCATION), 
                    new OracleParameter("AGENT", docObj.Dimensions.AGENT), 
                    new OracleParameter("CHANNEL", docObj.Dimensions.CHANNEL), 
                    new OracleParameter("CREATED_BY", UserGlobals.GetUserName()), 
                    new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)),
                    new OracleParameter("MATRIX_ID",ah.MATRIX_ID),
                    new OracleParameter("CLAIM_NO", model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM ? RefNo : "")
                };

                // DETAIL_SR_NO numbers detail rows 1, 2, 3… within this advice only.
                DB.InsertRecord("GL_ADVICE_DETAIL_T", oprm, transaction);

                DETAIL_SR_NO++;

            }
            #endregion

            #region Generate SubLedger Advices
            // Sub-ledger rows are numbered separately from detail rows, starting at 1.
            int SL_SR_NO = 1;
            foreach (AccountingMatrixDetailDataModel amt in Matrix.MatrixDetails)
            {
                //regular explained above are moved to else part
                if (string.IsNullOrEmpty(amt.SUBLEDGER_TYPE))
                    continue;

                // The line's SUBLEDGER_CODE is resolved as a variable with model.keys, which
                // carries the current INSTALLMENT_NO, so the subledger follows the installment
                // being posted.
                string TheSubledgerCode = CheckAndInsertSubledger(ah.ORG_ID, amt.SUBLEDGER_TYPE, amt.SUBLEDGER_CODE, model.keys, RefNo, true, transaction);

                //Dimensions - Fetch from Document
                string COST_CENTER_CODE = DocHeaderUtility.GetCostCenterFromProduct(docObj, transaction);
                if (string.IsNullOrEmpty(COST_CENTER_CODE))
                    throw new CustomException("Cost Center Not Found on Product");

                string SL_DESCRIPTION = model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM ? model.Activity + "-" + model.Benefit + "-" + type + "-" + RefNo + "-" + docObj.Dimensions.POLICY_NO : RefNo;

                string COA_CODE = null;
                string SL_TYPE = amt.SUBLEDGER_TYPE;
                // Sub-ledger rows carry RefKey as their document reference, while detail rows
                // carry RefNo.
                string DOCUMENT_REFERENCE = RefKey;
                string CURRENCY_CODE = GetValueFromDocInfo(dt_DocInfo, "currency_code");
                if (string.IsNullOrEmpty(CURRENCY_CODE))
                    throw new CustomException("Currency not found");

                string BASE_CURRENCY_CODE = GetValueFromDocInfo(dt_DocInfo, "base_currency_code");
                string EXCHANGE_RATE = "1";
                if ((!string.IsNullOrEmpty(CURRENCY_CODE) && !string.IsNullOrEmpty(BASE_CURRENCY_CODE) && CURRENCY_CODE != BASE_CURRENCY_CODE))
                    EXCHANGE_RATE = GetValueFromDocInfo(dt_DocInfo, "exchange_rate");

                if (string.IsNullOrEmpty(EXCHANGE_RATE))
                    throw new CustomException("Exchange Rate not found");

                // A subledger-valued variable yields one row per subledger entry, each with its
                // own type, code and amount. These codes are used as given (ResolveVariable
                // false).
                if (amt.Variable.IsSubLedger)
                {
                    foreach (VariableSetupSubledger vsl in amt.Variable.VARIABLE_VALUES_FOR_SL)
                    {
                        SL_TYPE = vsl.SL_TYPE;
                        TheSubledgerCode = CheckAndInsertSubledger(ah.ORG_ID, vsl.SL_TYPE, vsl.SL_CODE, model.keys, RefNo, false, transaction);
                        double variablevalue = vsl.AMOUNT;

                        // Zero entries are skipped only when the line ignores zeros; otherwise a
                        // zero row is written.
                        if (amt.IsIgnoreZeroVariable && variablevalue == 0)
                            continue;

                        double DEBIT_BASE_CURR = 0;
                        double CREDIT_BASE_CURR = 0;
                        double DEBIT_FOREIGN_CURR = 0;
                        double CREDIT_FOREIGN_CURR = 0;
                        if (!string.IsNullOrEmpty(amt.GL_CODE_DEBIT))
                        {
                            COA_CODE = amt.GL_CODE_DEBIT;
                            CREDIT_FOREIGN_CURR = 0;
                            CREDIT_BASE_CURR = 0;
                            DEBIT_FOREIGN_CURR = Convert.ToDouble(variablevalue);
                            DEBIT_BASE_CURR = DEBIT_FOREIGN_CURR * Convert.ToDouble(EXCHANGE_RATE);
                            DEBITS = DEBITS + DEBIT_BASE_CURR;

                        }
                        else
                        {
                            COA_CODE = amt.GL_CODE_CREDIT;
                            DEBIT_BASE_CURR = 0;
                            DEBIT_FOREIGN_CURR = 0;
                            CREDIT_FOREIGN_CURR = Convert.ToDouble(variablevalue);
                            CREDIT_BASE_CURR = CREDIT_FOREIGN_CURR * Convert.ToDouble(EXCHANGE_RATE);
                            CREDITS = CREDITS + CREDIT_BASE_CURR;
                        }

                        _advice_has_atleast_one_row = true;

                        // When IGNORE_KNOCKOFF is "Y" the full foreign amount is recorded as
                        // already adjusted, otherwise 0.
                        double ADJUSTED_AMT = 0;
                        if (amt.IGNORE_KNOCKOFF == "Y")
                            ADJUSTED_AMT = variablevalue;

                        OracleParameter[] oprm = new OracleParameter[]{ 
                        new OracleParameter("ORG_ID", ah.ORG_ID), 
                        new OracleParameter("BRANCH_ID", ah.BRANCH_ID), 
                        new OracleParameter("ADVICE_TYPE", ah.ADVICE_TYPE), 
                        new OracleParameter("FISCAL_YEAR", ah.FISCAL_YEAR), 
                        new OracleParameter("ADVICE_NO", ah.ADVICE_NO), 
                        new OracleParameter("SL_SR_NO", SL_SR_NO), 
                        new OracleParameter("COST_CENTER_CODE", COST_CENTER_CODE), 
                        new OracleParameter("COA_CODE", COA_CODE), 
                        new OracleParameter("SL_TYPE", SL_TYPE), 
                        new OracleParameter("SL_CODE", TheSubledgerCode), 
                        new OracleParameter("SL_DESCRIPTION", SL_DESCRIPTION), 
                        new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR), 
                        new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR), 
                        new OracleParameter("CURRENCY_CODE", CURRENCY_CODE), 
                        new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE), 
                        new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR), 
                        new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR), 
                        new OracleParameter("DOCUMENT_REFERENCE", DOCUMENT_REFERENCE), 
                        new OracleParameter("POLICY_YEAR", docObj.Dimensions.POLICY_YEAR), 
                        new OracleParameter("POLICY_NO", docObj.Dimensions.POLICY_NO), 
                        new OracleParameter("ENDORSEMENT_NO", docObj.Dimensions.ENDORSEMENT_NO), 
                        new OracleParameter("BU", docObj.Dimensions.BU), 
                        new OracleParameter("LOB", docObj.Dimensions.LOB), 
                        new OracleParameter("LOCATION", docObj.Dimensions.LOCATION), 
                        new OracleParameter("AGENT", docObj.Dimensions.AGENT), 
                        new OracleParameter("CHANNEL", docObj.Dimensions.CHANNEL), 
                        new OracleParameter("CREATED_BY", UserGlobals.GetUserName()), 
                        new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)),
                        new OracleParameter("CLAIM_NO", model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM ? RefNo : ""),
                        new OracleParameter("ADJUSTED_AMOUNT", ADJUSTED_AMT)
                    };

                        DB.InsertRecord("GL_ADVICE_SUB_LEDGER_T", oprm, transaction);
                        SL_SR_NO++;
                    }
                }
                else
                {
                    // A plain variable on a subledger line gives one row using the code resolved
                    // at the top of this iteration.
                    double DEBIT_BASE_CURR = 0;
                    double CREDIT_BASE_CURR = 0;
                    double DEBIT_FOREIGN_CURR = 0;
                    double CREDIT_FOREIGN_CURR = 0;
                    if (!string.IsNullOrEmpty(amt.GL_CODE_DEBIT))
                    {
                        COA_CODE = amt.GL_CODE_DEBIT;
                        CREDIT_FOREIGN_CURR = 0;
                        CREDIT_BASE_CURR = 0;
                        DEBIT_FOREIGN_CURR = Convert.ToDouble(amt.Variable.VARIABLE_VALUE);
                        DEBIT_BASE_CURR = DEBIT_FOREIGN_CURR * Convert.ToDouble(EXCHANGE_RATE);
                        DEBITS = DEBITS + DEBIT_BASE_CURR;

                    }
                    else
                    {
                        COA_CODE = amt.GL_CODE_CREDIT;
                        DEBIT_BASE_CURR = 0;
                        DEBIT_FOREIGN_CURR = 0;
                        CREDIT_FOREIGN_CURR = Convert.ToDouble(amt.Variable.VARIABLE_VALUE);
                        CREDIT_BASE_CURR = CREDIT_FOREIGN_CURR * Convert.ToDouble(EXCHANGE_RATE);
                        CREDITS = CREDITS + CREDIT_BASE_CURR;
                    }

                    // This zero check runs after the totals were updated. Since both amounts are
                    // zero at that point, the totals are unchanged.
                    if (amt.IsIgnoreZeroVariable && DEBIT_BASE_CURR == 0 && CREDIT_BASE_CURR == 0)
                        continue;

                    _advice_has_atleast_one_row = true;

                    double ADJUSTED_AMT = 0;
                    if (amt.IGNORE_KNOCKOFF == "Y")
                        ADJUSTED_AMT = Convert.ToDouble(amt.Variable.VARIABLE_VALUE);

                    OracleParameter[] oprm = new OracleParameter[]{ 
                        new OracleParameter("ORG_ID", ah.ORG_ID), 
                        new OracleParameter("BRANCH_ID", ah.BRANCH_ID), 
                        new OracleParameter("ADVICE_TYPE", ah.ADVICE_TYPE), 
                        new OracleParameter("FISCAL_YEAR", ah.FISCAL_YEAR), 
                        new OracleParameter("ADVICE_NO", ah.ADVICE_NO), 
                        new OracleParameter("SL_SR_NO", SL_SR_NO), 
                        new OracleParameter("COST_CENTER_CODE", COST_CENTER_CODE), 
                        new OracleParameter("COA_CODE", COA_CODE), 
                        new OracleParameter("SL_TYPE", SL_TYPE), 
                        new OracleParameter("SL_CODE", TheSubledgerCode), 
                        new OracleParameter("SL_DESCRIPTION", SL_DESCRIPTION), 
                        new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR), 
                        new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR), 
                        new OracleParameter("CURRENCY_CODE", CURRENCY_CODE), 
                        new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE), 
                        new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR), 
                        new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR), 
                        new OracleParameter("DOCUMENT_REFERENCE", DOCUMENT_REFERENCE), 
                        new OracleParameter("POLICY_YEAR", docObj.Dimensions.POLICY_YEAR), 
                        new OracleParameter("POLICY_NO", docObj.Dimensions.POLICY_NO), 
                        new OracleParameter("ENDORSEMENT_NO", docObj.Dimensions.ENDORSEMENT_NO), 
                        new OracleParameter("BU", docObj.Dimensions.BU), 
                        new OracleParameter("LOB", docObj.Dimensions.LOB), 
                        new OracleParameter("LOCATION", docObj.Dimensions.LOCATION), 
                        new OracleParameter("AGENT", docObj.Dimensions.AGENT), 
                        new OracleParameter("CHANNEL", docObj.Dimensions.CHANNEL), 
                        new OracleParameter("CREATED_BY", UserGlobals.GetUserName()), 
                        new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)),
                        new OracleParameter("CLAIM_NO", model.MODULE_CODE == ProjectGlobalValues.MODULE_GL_CLAIM ? RefNo : ""),
                        new OracleParameter("ADJUSTED_AMOUNT", ADJUSTED_AMT)
                    };

                    DB.InsertRecord("GL_ADVICE_SUB_LEDGER_T", oprm, transaction);
                    SL_SR_NO++;
                }
            }
            #endregion
            #endregion

            // The header gets its final reference, debit total and matrix id only when at least
            // one row exists. The voucher and posting history follow, all on the same transaction.
            if (_advice_has_atleast_one_row)
            {
                sql = @"Update GL_ADVICE_HEADER_T ";
                sql += " set DOC_REF_NO = '" + RefNo + "' ";
                sql += " , ADVICE_AMOUNT='" + DEBITS.ToString() + "' ";
                sql += " , MATRIX_ID='" + Matrix.MATRIX_ID + "' ";
                sql += ah.GetWhereCond;
                DB.ExecuteDML(sql, transaction);

                LogHelper.WriteToLog("New Advice Created " + ah.ADVICE_TYPE + "-" + ah.FISCAL_YEAR.Trim() + "-" + ah.ADVICE_NO, false);

                //Create Voucher from Advice
                VoucherHeaderModel vh = AdviceHeaderUtility.CreateVoucherOnAdvice(ah, transaction, true);
                LogHelper.WriteToLog("New Voucher Created " + vh.VOUCHER_TYPE + "-" + ah.FISCAL_YEAR.Trim() + "-" + vh.VOUCHER_NO, false);

                //Create Posting History
                InsertPostingHistory(docObj, vh, ah, transaction);
            }
            // The header is returned even when no rows were written.
            return ah;
        }
        #endregion

        /// <summary>
        /// Marks the original header posted with user, posting date and issue date, and assigns it
        /// a newly generated reference number. Alterations also update their posted ("P") copy the
        /// same way.
        /// </summary>
        public void UpdatePostingTag(PostingDataModel model, string PostingDate, DataTable dt_DocInfo, OracleCommand transaction)
        {

            string _SYSDATE = DBSyntax.GetSysdateSyntax();
            string UserName = UserGlobals.GetUserName();

            //Document Update Code
            if (model.MODULE_CODE == MODULE_UNDERWRITING)
            {
                int OrgId = Convert.ToInt32(dt_DocInfo.Rows[0]["ORG_ID"].ToString());
                int BranchId = Convert.ToInt32(dt_DocInfo.Rows[0]["BRANCH_ID"].ToString());
                string DocRefNo = dt_DocInfo.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
                DocumentHeaderModel docObj = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, DocRefNo, "O", transaction, false, model.APPLICATION_ID);

                string sql = "update TK_DOC_HEADER_T set  ";
                sql += " POSTING_TAG='Y' ";
                sql += " , POST_USER='" + UserName + "' ";
                sql += " , POST_DATE= to_date('" + PostingDate + "','" + DateFormats.DD_MM_YYYY + "') ";
                sql += " , GDH_ISSUE_DATE= to_date('" + PostingDate + "','" + DateFormats.DD_MM_YYYY + "') ";
                // GetRefNo generates the reference number here, and the header is updated to it in
                // the same statement as the posting tags.
                docObj.RefNo = DocHeaderUtility.GetRefNo(docObj, DocHeaderUtility.RefNoKey, transaction);
                sql += " , GDH_DOC_REFERENCE_NO= '" + docObj.RefNo + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ";
                sql += " ";
                sql += docObj.GetWhereCond;
                DB.ExecuteDML(sql, transaction);

                // The posted copy is looked up by the newly assigned reference number and then
                // gets its own reference number from GetRefNo.
                if (model.IsAlteration)
                {

                    //get original posted document
                    var originalDocObj = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, docObj.RefNo, "P", transaction, false, model.APPLICATION_ID);
                    sql = "update TK_DOC_HEADER_T set  ";
                    sql += " POSTING_TAG='Y' ";
                    sql += " , POST_USER='" + UserName + "' ";
                    sql += " , POST_DATE= to_date('" + PostingDate + "','" + DateFormats.DD_MM_YYYY + "') ";
                    sql += " , GDH_ISSUE_DATE= to_date('" + PostingDate + "','" + DateFormats.DD_MM_YYYY + "') ";
                    originalDocObj.RefNo = DocHeaderUtility.GetRefNo(originalDocObj, DocHeaderUtility.RefNoKey, transaction);
                    sql += " , GDH_DOC_REFERENCE_NO= '" + originalDocObj.RefNo + "' ";
                    sql += " ";
                    sql += originalDocObj.GetWhereCond;
                    DB.ExecuteDML(sql, transaction);

                }

                LogHelper.WriteToLog("Document " + docObj.RefNo + " Posted Successfully by " + UserName, false);
            }
        }



        /// <summary>
        /// Rebuilds the commission cycle rows of one installment from the document's agents. The
        /// installment's rows are deleted first, so re-running replaces them instead of adding
        /// duplicates.
        /// </summary>
        public void InsertInCommissionCycle(DocumentHeaderModel docHeader, int InstallmentNo, OracleCommand command)
        {
            string sql = " delete from GLAS_DOC_COMMISSION_CYCLE_T " + docHeader.GetWhereCond + " and INSTALLMENT_NO='" + InstallmentNo.ToString() + "' ";
            DB.ExecuteDML(sql, command);

            sql = " select * from GLAS_DOC_AGENT_T " + docHeader.GetWhereCond;
            DataTable dt = DB.ExecuteQuery(sql, command);

            double GROSS_CONTRIBUTION = 0;

            // Gross premium net of special discount, with nulls as 0. It is used only to skip
            // documents whose net premium is zero.
            sql = "select " + DBSyntax.NVL + "(GDH_GROSS_PREMIUM,0) - " + DBSyntax.NVL + "(SPECIALDISCOUNTAMOUNT,0) GDH_GROSS_PREMIUM from TK_DOC_HEADER_T " + docHeader.GetWhereCond;
            DataTable dt1 = DB.ExecuteQuery(sql, command);
            if (dt1.Rows.Count > 0)
            {
                DataRow dr1 = dt1.Rows[0];
                if (dr1["GDH_GROSS_PREMIUM"] != DBNull.Value)
                    GROSS_CONTRIBUTION = Convert.ToDouble(dr1["GDH_GROSS_PREMIUM"].ToString());
            }

            double CommissionableAmount = 0;
            double CONTRIBUTION = 0;

            // By default the commissionable amount is the installment's gross contribution after
            // discount.
            sql = "select GROSS_CONT_AFTER_DISC gross_contribution  from GLAS_DOC_INSTALLMENTS_T " + docHeader.GetWhereCond + " and serial_no='" + InstallmentNo.ToString() + "'";
            DataTable dt2 = DB.ExecuteQuery(sql, command);
            if (dt2.Rows.Count > 0)
            {
                DataRow dr1 = dt2.Rows[0];
                if (dr1["gross_contribution"] != DBNull.Value)
                {
                    CONTRIBUTION = Convert.ToDouble(dr1["gross_contribution"].ToString());
                    CommissionableAmount = CONTRIBUTION;
                }
            }

            // GHAS and IHAS applications use the installment's rounded COMMISSION_AMOUNT as the
            // commissionable amount instead, while CONTRIBUTION stays the gross amount.
            if (docHeader.AppId == ProjectGlobalValues.GHASAppId || docHeader.AppId == ProjectGlobalValues.IHASAppId)
            {
                sql = "select round(nvl(COMMISSION_AMOUNT,0),0) gross_contribution_comm  from GLAS_DOC_INSTALLMENTS_T " + docHeader.GetWhereCond + " and serial_no='" + InstallmentNo.ToString() + "'";
                DataTable dt3 = DB.ExecuteQuery(sql, command);
                if (dt3.Rows.Count > 0)
                {
                    DataRow dr1 = dt3.Rows[0];
                    if (dr1["gross_contribution_comm"] != DBNull.Value)
                        CommissionableAmount = Convert.ToDouble(dr1["gross_contribution_comm"].ToString());
                }
            }

            // No rows are inserted when there are no agents or when the premium or commissionable
            // amount is zero.
            if (dt.Rows.Count > 0 && GROSS_CONTRIBUTION != 0 && CommissionableAmount != 0)
            {
                // Serial and cycle ids continue from the highest values for the whole org, not per
                // document, and are raised by one for each inserted row.
                sql = "SELECT to_number(" + DBSyntax.NVL + "(MAX(SERIAL_NO),0)) FROM GLAS_DOC_COMMISSION_CYCLE_T ";
                sql += " WHERE ORG_ID=" + docHeader.OrgId.ToString();
                DataTable dtMaxSrNo = DB.ExecuteQuery(sql, command);
                int SerialNo = int.Parse(dtMaxSrNo.Rows[0][0].ToString());

                sql = "SELECT to_number(" + DBSyntax.NVL + "(MAX(COMMISSION_CYCLE_ID),0)) FROM GLAS_DOC_COMMISSION_CYCLE_T ";
                sql += " WHERE ORG_ID=" + docHeader.OrgId.ToString();
                DataTable dtMaxCommissionId = DB.ExecuteQuery(sql, command);
                int CommissionId = int.Parse(dtMaxCommissionId.Rows[0][0].ToString());

                double Commission_Amount = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    SerialNo = SerialNo + 1;
                    CommissionId = CommissionId + 1;
                    Commission_Amount = 0;
                    if (dr["COMMISSION_RATE"] != DBNull.Value)
                        Commission_Amount = CommissionableAmount * Convert.ToDouble(dr["COMMISSION_RATE"].ToString()) / 100;

                    string PKCols = DocHeaderUtility.GetPKColsForInsert();
                    string PKVals = DocHeaderUtility.GetPKValsForInsert(docHeader);

                    string SHARES = "0";
                    // Agency type 'P' gets a 100 share; every other type, or null, gets 0.
                    if (dr["AGENCY_TYPE"] != DBNull.Value && dr["AGENCY_TYPE"].ToString() == "P")
                        SHARES = "100";

                    sql = "Insert into   GLAS_DOC_COMMISSION_CYCLE_T  ("
                        + PKCols
                        + ",INSTALLMENT_NO,AGENT_CODE,COMMISSION_RATE, COMMISSION_AMOUNT,AGENCY_TYPE,SERIAL_NO,COMMISSION_CYCLE_ID,SHARES,GROSS_CONTRIBUTION,COMMISSIONABLE_GROSS,GDH_DOC_REFERENCE_NO,COMM_PERCENT_SHARE,POSTING_TAG,POSTED_DATE,POSTED_BY,CREATION_DATE,CREATED_BY) "

                        + "values(" + PKVals + " ,'" + InstallmentNo.ToString() + "','" + dr["AGENT_CODE"].ToString() + "' ,'"
                        + dr["COMMISSION_RATE"].ToString() + "' , '" + Commission_Amount.ToString() + "' ,'" + dr["AGENCY_TYPE"].ToString() + "', '" + SerialNo.ToString() + "','" + CommissionId.ToString()
                        + "','" + SHARES + "','" + CONTRIBUTION.ToString() + "','" + CommissionableAmount.ToString() + "','" + docHeader.RefNo + "',100,'Y'," + DBSyntax.GetSysdateSyntax() + ",'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ",'" + UserGlobals.GetUserName() + "')";
                    DB.ExecuteDML(sql, command);
                }
            }
        }

        /// <summary>
        /// For alterations, rates and shares come from the base policy's commission cycle rows
        /// (endorsement 0) plus activity rows. If none exist, the method falls back to
        /// InsertInCommissionCycle.
        /// </summary>
        public void InsertInCommissionCycleAlterations(DocumentHeaderModel docHeader, int InstallmentNo, OracleCommand command)
        {
            string sql = " delete from GLAS_DOC_COMMISSION_CYCLE_T " + docHeader.GetWhereCond + " and INSTALLMENT_NO='" + InstallmentNo.ToString() + "' ";
            DB.ExecuteDML(sql, command);

            // Rows are grouped by agent, rate and agency type, and rates, shares and percent
            // shares are summed within each group.
            sql = " select AGENT_CODE, AGENCY_TYPE, sum(" + DBSyntax.NVL + "(COMMISSION_RATE,0)) COMMISSION_RATE, sum(" + DBSyntax.NVL + "(SHARES,0)) SHARES, sum(" + DBSyntax.NVL + "(COMM_PERCENT_SHARE,0)) COMM_PERCENT_SHARE ";
            sql += " from ";
            sql += " ( ";
            sql += " SELECT ";
            sql += "  AGENT_CODE, COMMISSION_RATE, AGENCY_TYPE, SHARES, COMM_PERCENT_SHARE  ";
            // GHAS and IHAS read the base rows of the same installment number; other applications
            // always read installment 1.
            if (docHeader.AppId == ProjectGlobalValues.GHASAppId || docHeader.AppId == ProjectGlobalValues.IHASAppId)
            {
                sql += " FROM GLAS_DOC_COMMISSION_CYCLE_T " + docHeader.GetWhereCondWihoutEndorsement + " and endorsement_no = 0  and INSTALLMENT_NO='" + InstallmentNo.ToString() + "' and activity_type is null ";
            }
            else
            {
                sql += " FROM GLAS_DOC_COMMISSION_CYCLE_T " + docHeader.GetWhereCondWihoutEndorsement + " and endorsement_no = 0  and INSTALLMENT_NO='1' and activity_type is null ";
            }
            sql += " union all ";
            sql += " SELECT ";
            // Activity rows contribute their shares with rate 0, so they form their own groups
            // with a zero rate.
            sql += " AGENT_CODE, 0 COMMISSION_RATE, AGENCY_TYPE, SHARES, COMM_PERCENT_SHARE ";
            sql += " FROM GLAS_DOC_COMMISSION_CYCLE_T " + docHeader.GetWhereCondWihoutEndorsement + " and activity_type is not null and ACTIVITY_DATE <= ACTIVITY_DATE ";
            sql += " ) ";
            sql += " group by  AGENT_CODE, COMMISSION_RATE, AGENCY_TYPE ";

            DataTable dt = DB.ExecuteQuery(sql, command);

            if (dt.Rows.Count > 0)
            {
                double GROSS_CONTRIBUTION = 0;

                sql = "select " + DBSyntax.NVL + "(GDH_GROSS_PREMIUM,0) - " + DBSyntax.NVL + "(SPECIALDISCOUNTAMOUNT,0) GDH_GROSS_PREMIUM from TK_DOC_HEADER_T " + docHeader.GetWhereCond;
                DataTable dt1 = DB.ExecuteQuery(sql, command);
                if (dt1.Rows.Count > 0)
                {
                    DataRow dr1 = dt1.Rows[0];
                    if (dr1["GDH_GROSS_PREMIUM"] != DBNull.Value)
                        GROSS_CONTRIBUTION = Convert.ToDouble(dr1["GDH_GROSS_PREMIUM"].ToString());
                }

                double CONTRIBUTION = 0;

                sql = "select GROSS_CONT_AFTER_DISC gross_contribution  from GLAS_DOC_INSTALLMENTS_T " + docHeader.GetWhereCond + " and serial_no='" + InstallmentNo.ToString() + "'";
                // For GHAS and IHAS the base amount is the installment's commission amount instead
                // of its gross contribution after discount.
                if (docHeader.AppId == ProjectGlobalValues.GHASAppId || docHeader.AppId == ProjectGlobalValues.IHASAppId)
                {
                    sql = "select nvl(COMMISSION_AMOUNT,0) gross_contribution  from GLAS_DOC_INSTALLMENTS_T " + docHeader.GetWhereCond + " and serial_no='" + InstallmentNo.ToString() + "'";
                }

                DataTable dt2 = DB.ExecuteQuery(sql, command);
                if (dt2.Rows.Count > 0)
                {
                    DataRow dr1 = dt2.Rows[0];
                    if (dr1["gross_contribution"] != DBNull.Value)
                        CONTRIBUTION = Convert.ToDouble(dr1["gross_contribution"].ToString());
                }

                if (dt.Rows.Count > 0 && GROSS_CONTRIBUTION != 0 && CONTRIBUTION != 0)
                {
                    sql = "SELECT to_number(" + DBSyntax.NVL + "(MAX(SERIAL_NO),0)) FROM GLAS_DOC_COMMISSION_CYCLE_T ";
                    sql += " WHERE ORG_ID=" + docHeader.OrgId.ToString();
                    DataTable dtMaxSrNo = DB.ExecuteQuery(sql, command);
                    int SerialNo = int.Parse(dtMaxSrNo.Rows[0][0].ToString());

                    sql = "SELECT to_number(" + DBSyntax.NVL + "(MAX(COMMISSION_CYCLE_ID),0)) FROM GLAS_DOC_COMMISSION_CYCLE_T ";
                    sql += " WHERE ORG_ID=" + docHeader.OrgId.ToString();
                    DataTable dtMaxCommissionId = DB.ExecuteQuery(sql, command);
                    int CommissionId = int.Parse(dtMaxCommissionId.Rows[0][0].ToString());

                    double Commission_Amount = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        SerialNo = SerialNo + 1;
                        CommissionId = CommissionId + 1;
                        // The amount applies both the rate and the percent share, each in percent:
                        // 10000 at rate 5 with a 50 share gives 10000 × 5 × 50 / 10000 = 250.
                        if (dr["COMMISSION_RATE"] != DBNull.Value)
                            Commission_Amount = CONTRIBUTION * Convert.ToDouble(dr["COMMISSION_RATE"].ToString()) * Convert.ToDouble(dr["COMM_PERCENT_SHARE"].ToString()) / 10000;

                        string PKCols = DocHeaderUtility.GetPKColsForInsert();
                        string PKVals = DocHeaderUtility.GetPKValsForInsert(docHeader);

                        sql = "Insert into   GLAS_DOC_COMMISSION_CYCLE_T  ("
                            + PKCols
                            + ",INSTALLMENT_NO,AGENT_CODE,COMMISSION_RATE, COMMISSION_AMOUNT,AGENCY_TYPE,SERIAL_NO,COMMISSION_CYCLE_ID,SHARES,";
                        sql += "GROSS_CONTRIBUTION,GDH_DOC_REFERENCE_NO,COMM_PERCENT_SHARE,POSTING_TAG,POSTED_DATE,POSTED_BY,CREATION_DATE,CREATED_BY) "
                           + "values(" + PKVals + " ,'" + InstallmentNo.ToString() + "','" + dr["AGENT_CODE"].ToString() + "' ,'"
                           + dr["COMMISSION_RATE"].ToString() + "' , '" + Commission_Amount.ToString() + "' ,'" + dr["AGENCY_TYPE"].ToString() + "', '" + SerialNo.ToString() + "','" + CommissionId.ToString()
                           + "','" + dr["SHARES"].ToString();
                        sql += "','" + CONTRIBUTION.ToString() + "','" + docHeader.RefNo + "','" + dr["COMM_PERCENT_SHARE"].ToString()
                         + "','Y'," + DBSyntax.GetSysdateSyntax() + ",'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ",'" + UserGlobals.GetUserName() + "')";
                        DB.ExecuteDML(sql, command);
                    }
                }
            }
            else
            {
                // Reached when the base policy has no commission rows to copy; the standard
                // agent-based calculation is used instead.
                InsertInCommissionCycle(docHeader, InstallmentNo, command);
            }
        }

        #region Posting Data Inserts

        // Ensure Posting History entry is only made when a document is finally posted
        public void InsertPostingHistory(DocumentHeaderModel docHeader, VoucherHeaderModel VoucherInfo, AdviceHeaderModel AdviceInfo, OracleCommand command)
        {
            // Builds composite voucher and advice numbers as org-branch-type-year-number, for
            // example org 1, branch 2 gives "1-2-TYPE-YEAR-NO".
            string VOUCHER_NO = VoucherInfo.ORG_ID.ToString() + "-" + VoucherInfo.BRANCH_ID.ToString() + "-" + VoucherInfo.VOUCHER_TYPE + "-" + VoucherInfo.FISCAL_YEAR + "-" + VoucherInfo.VOUCHER_NO;
            string ADVICE_NO = AdviceInfo.ORG_ID.ToString() + "-" + AdviceInfo.BRANCH_ID.ToString() + "-" + AdviceInfo.ADVICE_TYPE + "-" + AdviceInfo.FISCAL_YEAR + "-" + AdviceInfo.ADVICE_NO;

            string _SYSDATE = DBSyntax.GetSysdateSyntax();

            // The serial number is the document's highest SERIAL_NO plus one, starting at 1.
            string sql = "SELECT " + DBSyntax.NVL + "(MAX(SERIAL_NO),0)+1 FROM GLAS_DOC_POSTING_HISTORY_T ";
            sql += docHeader.GetWhereCond;

            DataTable dt = DB.ExecuteQuery(sql, command);

            int SERIAL_NO = Convert.ToInt32(dt.Rows[0][0].ToString());

            string PKCols = DocHeaderUtility.GetPKColsForInsert();
            string PKVals = DocHeaderUtility.GetPKValsForInsert(docHeader);



            // POST_DATE is the voucher's date parsed as DD/MM/YYYY, so every advice of one posting
            // run records its own voucher date.
            sql = "Insert into GLAS_DOC_POSTING_HISTORY_T  ("
                + PKCols
                + ",SERIAL_NO,POST_BY, POST_DATE,MATRIX_ID,VOUCHER_NO,ADVICE_NO,CREATED_BY,CREATION_DATE) "

                + "values(" + PKVals + " ,'" + SERIAL_NO.ToString() + "' ,'" + UserGlobals.GetUserName() + "' , to_date('" + VoucherInfo.VOUCHER_DATE + "','" + DateFormats.DD_MM_YYYY + "'),'"
                + VoucherInfo.MATRIX_ID + "', '" + VOUCHER_NO + "','" + ADVICE_NO + "','" + UserGlobals.GetUserName() + "'," + _SYSDATE + ")";
            DB.ExecuteDML(sql, command);
        }

        /// <summary>
        /// Inserts only the document's key columns into the tracking table; no other columns are
        /// set.
        /// </summary>
        public void InsertDocumentTracking(DocumentHeaderModel docHeader, OracleCommand command)
        {
            string PKCols = DocHeaderUtility.GetPKColsForInsert();
            string PKVals = DocHeaderUtility.GetPKValsForInsert(docHeader);

            string sql = "Insert into   ILAS_DOCUMENT_TRACKING_T  ("
                + PKCols + ") values(" + PKVals + ")";
            DB.ExecuteDML(sql, command);
        }

        #endregion

    }
}
