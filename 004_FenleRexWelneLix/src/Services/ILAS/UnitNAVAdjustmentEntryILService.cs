/*
 * Reads and updates NIV and unit adjustment processes kept as a header row in
 * IL_NIV_ADJUSTMENT_HD_T and per-fund rows in IL_NIV_ADJUSTMENT_DTL_T, keyed by org, branch and
 * process id. GetDocObj builds a model from the header row, the linked document header and the
 * detail rows, while the lookup and saved-data methods return raw DataTables or a DataSet. Unlock,
 * cancel, post (ClearUnitNAVAdjustment), unpost and process tagging only rewrite flag and audit
 * columns of the header table. All of them except UpdateProcessTag open their own transaction
 * through TransactionHandler, and UpdateProcessTag runs on the command its caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.BelvaVia.Services;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Mixes static and instance members: GetDocObj and UpdateProcessTag can be called without an
    /// instance, but the lookup, read and state-change methods need one.
    /// </summary>
    public class UnitNAVAdjustmentEntryILService
    {

        #region Get Document object
        /// <summary>
        /// Only ORG_ID, BRANCH_ID and PROCESS_ID are taken from the given model; the result is a
        /// new model filled from the database, not the one passed in.
        /// </summary>
        public static UnitNAVAdjustmentEntryILModel GetDocObj(UnitNAVAdjustmentEntryILModel model, OracleCommand command = null)
        {
            return GetDocObj(model.ORG_ID, model.BRANCH_ID, model.PROCESS_ID, command);
        }

        /// <summary>
        /// Runs two queries on the same optional command: the header query fills scalar fields and
        /// the linked document, and the detail query fills the per-fund array. The detail query
        /// runs even when no header row exists.
        /// </summary>
        public static UnitNAVAdjustmentEntryILModel GetDocObj(int OrgId, int BranchId, int ProcessId, OracleCommand command = null)
        {
            StringBuilder Query = new StringBuilder(@"select  ");
            Query.Append(DBSyntax.NVL + "(NIV_ADJUSTMENT_AMOUNT_REGULAR,0) NIV_ADJUSTMENT_AMOUNT_REGULAR, ");
            Query.Append(DBSyntax.NVL + "(NIV_ADJUSTMENT_AMOUNT_ADHOC,0) NIV_ADJUSTMENT_AMOUNT_ADHOC, ");
            Query.Append(DBSyntax.NVL + "(NIV_ADJUSTMENT_UNITS_REGULAR,0) NIV_ADJUSTMENT_UNITS_REGULAR, ");
            Query.Append(DBSyntax.NVL + "(NIV_ADJUSTMENT_UNITS_ADHOC,0) NIV_ADJUSTMENT_UNITS_ADHOC ");
            // Dates leave the database as text in the DateFormats.DD_MM_YYYY pattern, because
            // PROCESS_DATE and REQUEST_DATE on the model are strings.
            Query.Append(@" , to_char(PROCESS_DATE,'" + DateFormats.DD_MM_YYYY + "') PROCESS_DATE ");
            Query.Append(@" , to_char(REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE ");
            Query.Append(" ,PMD_REF_NO, PMD_REF_NO_KEY, ADJUSTMENT_TYPE, PROCESS_COMMENTS ");
            Query.Append(" ,LOCK_FLAG,POST_FLAG,CANCEL_FLAG ");
            Query.Append(" from IL_NIV_ADJUSTMENT_HD_T ");
            Query.Append(@" where org_id = :ORG_ID and branch_id = :BRANCH_ID and PROCESS_ID=:PROCESS_ID");

            OracleParameter[] Params = new OracleParameter[] {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("BRANCH_ID", BranchId),
                new OracleParameter("PROCESS_ID", ProcessId)
            };
            DataTable dt = DB.ExecuteQuery(Query.ToString(), Params, command);
            var Model = new UnitNAVAdjustmentEntryILModel();
            // The keys are set before the header row is checked, so a process id with no header
            // row still returns a model that carries the requested keys, with every other header
            // field left at its default.
            Model.ORG_ID = OrgId;
            Model.BRANCH_ID = BranchId;
            Model.PROCESS_ID = ProcessId;
            if (dt.Rows.Count > 0)
            {
                
                // Only the first returned row is read.
                DataRow Row = dt.Rows[0];
                Model.PROCESS_DATE = Row["PROCESS_DATE"].ToString();
                Model.REQUEST_DATE = Row["REQUEST_DATE"].ToString();
                Model.NIV_ADJUSTMENT_AMOUNT_REGULAR = Row["NIV_ADJUSTMENT_AMOUNT_REGULAR"].ToString().ToDouble();
                Model.NIV_ADJUSTMENT_AMOUNT_ADHOC = Row["NIV_ADJUSTMENT_AMOUNT_ADHOC"].ToString().ToDouble();
                Model.NIV_ADJUSTMENT_UNITS_REGULAR = Row["NIV_ADJUSTMENT_UNITS_REGULAR"].ToString().ToDouble();
                Model.NIV_ADJUSTMENT_UNITS_ADHOC = Row["NIV_ADJUSTMENT_UNITS_ADHOC"].ToString().ToDouble();
                Model.PMD_REF_NO_KEY = Row["PMD_REF_NO_KEY"].ToString();
                Model.LOCK_FLAG = Row["LOCK_FLAG"].ToString();
                Model.POST_FLAG = Row["POST_FLAG"].ToString();
                Model.CANCEL_FLAG = Row["CANCEL_FLAG"].ToString();
                Model.ADJUSTMENT_TYPE = Row["ADJUSTMENT_TYPE"].ToString();
                Model.PROCESS_COMMENTS = Row["PROCESS_COMMENTS"].ToString();

                // The stored PMD_REF_NO_KEY is first turned into a document header to obtain its
                // reference key, record type and doc type. Those three values then load the full
                // document through the same command, so the read joins any open transaction.
                DocumentHeaderModelILAS only_doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Row["PMD_REF_NO_KEY"].ToString());
                Model.doc = DocHeaderUtilityILAS.GetDocObj(only_doc.ReferenceKey, only_doc.RecordType, only_doc.DocType, command, false, true, false, false, null);


            }


            Params = new OracleParameter[] {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("BRANCH_ID", BranchId),
                new OracleParameter("PROCESS_ID", ProcessId)
            };
            StringBuilder DetailQuery = new StringBuilder(@"SELECT * ");
            DetailQuery.Append(@" FROM IL_NIV_ADJUSTMENT_DTL_T a ");
            DetailQuery.Append(@" where org_id = :ORG_ID and branch_id = :BRANCH_ID and PROCESS_ID=:PROCESS_ID");
            // Ordering by FUND_CODE means the details array comes back in fund-code order.
            DetailQuery.Append(" ORDER BY a.FUND_CODE");
            // Like the header query, this detail read passes the caller's command, so inside a
            // transaction it sees that transaction's uncommitted detail rows.
            dt = DB.ExecuteQuery(DetailQuery.ToString(), Params, command);
            // With no detail rows, Model.details is never assigned here and keeps whatever value
            // the model gives it at construction.
            if (dt.Rows.Count > 0)
            {
                
                var details = new List<UnitNAVAdjustmentEntryDetailModel>();
                foreach (DataRow Row in dt.Rows)
                {
                    // Each detail row takes its keys from the header model, not from the row.
                    // NIV_AMOUNT maps to FUND_NIV and NIV_UNITS maps to FUND_UNITS.
                    var data = new UnitNAVAdjustmentEntryDetailModel()
                    {
                        ORG_ID = Model.ORG_ID,
                        BRANCH_ID = Model.BRANCH_ID,
                        PROCESS_ID = Model.PROCESS_ID,

                        FUND_CODE = Row["FUND_CODE"].ToString().ToInt32(),
                        FUND_NIV = Row["NIV_AMOUNT"].ToString().ToDouble(),
                        FUND_UNITS = Row["NIV_UNITS"].ToString().ToDouble(),

                        ALLOCATION_TYPE = Row["ALLOCATION_TYPE"].ToString().ToInt32(),
                    };
                    details.Add(data);
                }

                Model.details = details.ToArray();
            }

            return Model;
        }
        #endregion

        /// <summary>
        /// Lists every adjustment process of one org and branch, ordered by process id, for a
        /// lookup grid. The CASE decodes ADJUSTMENT_TYPE, so 'U' shows as 'Unit Adjustment', 'A' as
        /// 'NIV Amount Adjustment', and any other value or null as '-'. Each date comes back twice:
        /// once in the DD_MM_YYYY edit pattern and once in the DD_MON_YYYY_DASH display pattern. No
        /// command is passed, so the query runs outside any caller transaction.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            StringBuilder Query = new StringBuilder();
            Query.Append(@"select ");
            Query.Append("a.PROCESS_ID,a.LOCK_FLAG,a.POST_FLAG,a.CANCEL_FLAG,CASE WHEN a.ADJUSTMENT_TYPE = 'U' THEN 'Unit Adjustment' WHEN a.ADJUSTMENT_TYPE = 'A' THEN 'NIV Amount Adjustment' ELSE '-' END ADJUSTMENT_TYPE");
            Query.Append(@",to_char(a.PROCESS_DATE,'" + DateFormats.DD_MM_YYYY + "') PROCESS_DATE");
            Query.Append(@", to_char(a.PROCESS_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') PROCESS_DATE_DISPLAY");
            Query.Append(@" ,a.NIV_ADJUSTMENT_AMOUNT_REGULAR,a.NIV_ADJUSTMENT_AMOUNT_ADHOC,a.PMD_REF_NO,a.PMD_REF_NO_KEY");
            Query.Append(@",to_char(a.REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE");
            Query.Append(@", to_char(a.REQUEST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') REQUEST_DATE_DISPLAY");
            Query.Append(",a.CREATED_BY,b.*,c.STATUS_DESC, d.DECISION_DESC, d.DECISION_CODE, a.PROCESS_TAG ");
            Query.Append(" from IL_NIV_ADJUSTMENT_HD_T a ");
            // All three joins are left outer joins, so a process whose document header, status or
            // decision has no match still appears with nulls in those columns. The document header
            // must match on both PMD_REF_NO and PMD_REF_NO_KEY. The status and decision
            // descriptions are reached only through the document header's UNDWT_STATUS and
            // UNDWT_DECISION.
            Query.Append(@"LEFT OUTER JOIN IL_DOC_HEADER_T b ON a.ORG_ID = b.ORG_ID  AND a.BRANCH_ID = b.BRANCH_ID  AND a.PMD_REF_NO = b.MASTER_REF_NO  AND a.PMD_REF_NO_KEY = b.DOC_REFERENCE_KEY ");
            Query.Append(@"LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T c ON (b.ORG_ID = c.ORG_ID AND b.UNDWT_STATUS = c.STATUS_CODE) ");
            Query.Append(@"LEFT OUTER JOIN IL_DECISION_SETUP_T d ON (b.ORG_ID = d.ORG_ID AND b.UNDWT_DECISION = d.DECISION_CODE) ");
            Query.Append(@" where a.ORG_ID=:ORG_ID and a.BRANCH_ID=:BRANCH_ID ");
            Query.Append(@"order by a.PROCESS_ID");
            OracleParameter[] Params = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId)
            };
            return DB.ExecuteQuery(Query.ToString(), Params);
        }


        #region Operation
        /// <summary>
        /// The WHERE clause is built from record.GetWhereParams, and the same parameter array is
        /// bound, so the clause and its bind values always come from one source. The method returns
        /// only LOCK_FLAG and CANCEL_FLAG and leaves the decision to the caller. If no header
        /// matches, the table is empty.
        /// </summary>
        public DataTable CheckLockFlag(UnitNAVAdjustmentEntryILModel record)
        {
            StringBuilder Query = new StringBuilder("select");

            Query.Append(" LOCK_FLAG,CANCEL_FLAG");
            Query.Append(" FROM IL_NIV_ADJUSTMENT_HD_T");
            Query.Append(DB.GetWhereFromParam(record.GetWhereParams));

            return DB.ExecuteQuery(Query.ToString(), record.GetWhereParams);
        }

        /// <summary>
        /// Returns the header row raw for the same where parameters, key columns included. Unlike
        /// GetDocObj, the amount and unit columns are not wrapped in NVL here.
        /// </summary>
        public DataTable GetHeaderSavedData(UnitNAVAdjustmentEntryILModel record)
        {
            StringBuilder Query = new StringBuilder(@"select  ");
            Query.Append(" to_char(a.PROCESS_DATE,'" + DateFormats.DD_MM_YYYY + "') PROCESS_DATE");
            Query.Append(",to_char(a.REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE");
            Query.Append(",a.LOCK_FLAG,a.POST_FLAG,a.CANCEL_FLAG,a.NIV_ADJUSTMENT_UNITS_REGULAR,a.NIV_ADJUSTMENT_UNITS_ADHOC");
            Query.Append(",a.ADJUSTMENT_TYPE, a.PROCESS_COMMENTS,a.PMD_REF_NO_KEY,a.PMD_REF_NO,a.NIV_ADJUSTMENT_AMOUNT_REGULAR,a.NIV_ADJUSTMENT_AMOUNT_ADHOC");
            Query.Append(",a.ORG_ID,a.BRANCH_ID,a.PROCESS_ID ");
            Query.Append(@"from IL_NIV_ADJUSTMENT_HD_T a ");
            Query.Append(DB.GetWhereFromParam(record.GetWhereParams));

            return DB.ExecuteQuery(Query.ToString(), record.GetWhereParams);
        }

        /// <summary>
        /// Builds a DataSet of three named tables for one document: its fund rows, then the saved
        /// regular details, then the saved ad hoc details of the referenced adjustment process.
        /// </summary>
        public DataSet GetSavedUnitNAVAdjustments(DocumentHeaderModelILAS model)
        {
            DataSet Ds = new DataSet();
            StringBuilder Query = new StringBuilder(@"SELECT a.FUND_CODE, nvl(a.FUND_SHARE, 0) FUND_SHARE, b.FUND_DESC, a.NO_OF_UNITS UNITS,a.CASH_VALUE NIV ");
            Query.Append(@" FROM TK_ILL_DOC_FUNDS a, FUND_SETUP_T b ");
            // Only fund rows with ENDORSEMENT_NO = 0 are read. The join to FUND_SETUP_T is an
            // inner join written in the WHERE clause, so a fund code without a setup row is
            // dropped. A null FUND_SHARE comes back as 0.
            Query.Append(@" WHERE a.ORG_ID = :ORG_ID AND a.BRANCH_ID  = :BRANCH_ID AND a.MAIN_PRODUCT_CODE  = :MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE  = :TAKAFUL_TYPE AND a.DOCUMENT_TYPE  = :DOCUMENT_TYPE AND a.DOCUMENT_NO  = :DOCUMENT_NO AND a.RECORD_TYPE = :RECORD_TYPE AND a.DOCUMENT_YEAR = :DOCUMENT_YEAR AND a.ISSUE_COUNT = :ISSUE_COUNT AND a.ENDORSEMENT_NO = 0 AND a.APPLICATION_ID = :APPLICATION_ID AND a.ORG_ID = b.ORG_ID AND a.FUND_CODE = b.FUND_CODE order by b.FUND_CODE  ");
            OracleParameter[] FundsParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("TAKAFUL_TYPE", Convert.ToString(model.InsuType)),
                new OracleParameter("DOCUMENT_TYPE", Convert.ToString(model.DocType)),
                new OracleParameter("DOCUMENT_NO", Convert.ToString(model.DocNo)),
                new OracleParameter("RECORD_TYPE", Convert.ToString(model.RecordType)),
                new OracleParameter("DOCUMENT_YEAR", Convert.ToString(model.Year)),
                new OracleParameter("ISSUE_COUNT", model.IssueCount),
                new OracleParameter("APPLICATION_ID", model.ApplicationId)
            };
            
            DataTable FundsData = DB.ExecuteQuery(Query.ToString(), FundsParams);
            FundsData.TableName = "FundsData";

            
            StringBuilder Query1 = new StringBuilder(@"SELECT * ");
            Query1.Append(@" FROM IL_NIV_ADJUSTMENT_DTL_T a ");
            // The detail rows are keyed by model.ReferenceProcessId rather than by document
            // fields. ALLOCATION_TYPE 1 fills the table named SavedDetailDataRegular, and the
            // query below uses type 2 for SavedDetailDataAdhoc.
            Query1.Append(@" WHERE a.ORG_ID = :ORG_ID AND a.BRANCH_ID  = :BRANCH_ID AND a.PROCESS_ID = :PROCESS_ID AND a.ALLOCATION_TYPE = 1 ORDER BY a.FUND_CODE");
            OracleParameter[] RegularParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("PROCESS_ID", model.ReferenceProcessId)
            };
            DataTable SavedDetailDataRegular = DB.ExecuteQuery(Query1.ToString(), RegularParams);
            SavedDetailDataRegular.TableName = "SavedDetailDataRegular";

            StringBuilder Query2 = new StringBuilder(@"SELECT * ");
            Query2.Append(@" FROM IL_NIV_ADJUSTMENT_DTL_T a ");
            Query2.Append(@" WHERE a.ORG_ID = :ORG_ID AND a.BRANCH_ID  = :BRANCH_ID AND a.PROCESS_ID = :PROCESS_ID AND a.ALLOCATION_TYPE = 2 ORDER BY a.FUND_CODE");
            OracleParameter[] AdhocParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("PROCESS_ID", model.ReferenceProcessId)
            };
            DataTable SavedDetailDataAdhoc = DB.ExecuteQuery(Query2.ToString(), AdhocParams);
            SavedDetailDataAdhoc.TableName = "SavedDetailDataAdhoc";

            // The tables are added in a fixed order under fixed names, so callers can reach them
            // either by index or by the TableName set above.
            Ds.Tables.Add(FundsData);
            Ds.Tables.Add(SavedDetailDataRegular);
            Ds.Tables.Add(SavedDetailDataAdhoc);

            return Ds;
        }


        /// <summary>
        /// Sets LOCK_FLAG to 'N' and stamps the last-update user and time on the header chosen by
        /// record.GetWhereParams.
        /// </summary>
        public void UnLockUnitNAVAdjustment(UnitNAVAdjustmentEntryILModel record)
        {
            TransactionHandler TransactionHandler = new TransactionHandler();

            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {

                OracleParameter[] HParams = new OracleParameter[] {
                                                        new OracleParameter("LOCK_FLAG", "N"),
                                                        new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                                                        new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                                                        };
                // DB.UpdateRecord takes the column values to write as HParams and the row filter
                // as the where parameters. It runs on the command that ExecuteTransaction passes
                // into the body, so the write belongs to that handler's transaction.
                DB.UpdateRecord("IL_NIV_ADJUSTMENT_HD_T", HParams, record.GetWhereParams, command);
            };


            TransactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Marks the header cancelled. CANCEL_BY and LAST_UPDATED_BY get the same current user, and
        /// both dates are taken from DateTime.Now, the local clock.
        /// </summary>
        public void CancelUnitNAVAdjustment(UnitNAVAdjustmentEntryILModel record)
        {
            TransactionHandler TransactionHandler = new TransactionHandler();

            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                OracleParameter[] HParams = new OracleParameter[] {
                                                        new OracleParameter("CANCEL_FLAG", "Y"),
                                                        new OracleParameter("CANCEL_BY", UserGlobals.GetUserName()),
                                                        new OracleParameter("CANCEL_DATE", DateTime.Now),
                                                        new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                                                        new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                                                        };
                DB.UpdateRecord("IL_NIV_ADJUSTMENT_HD_T", HParams, record.GetWhereParams, command);
            };


            TransactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Despite its name, this posts the adjustment. It sets POST_FLAG to 'Y' and records who
        /// posted it and the posting date.
        /// </summary>
        public void ClearUnitNAVAdjustment(UnitNAVAdjustmentEntryILModel record)
        {
            TransactionHandler TransactionHandler = new TransactionHandler();

            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                // The posting date comes from GetFreezedPeriodDate, called with today's date in
                // dd/MM/yyyy form. The call runs on the transaction's command before the update,
                // so it sees the same transactional state as the write.
                string PostingDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, ProjectGlobalValues.ILASAppId, DateTime.Now.ToString("dd/MM/yyyy"), command);
                OracleParameter[] HParams = new OracleParameter[] {
                                                        new OracleParameter("POST_FLAG", "Y"),
                                                        new OracleParameter("POSTED_DATE", PostingDate.ToDateTime("dd/MM/yyyy").Value),
                                                        new OracleParameter("POSTED_BY", UserGlobals.GetUserName()),
                                                        new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                                                        new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                                                        };
                DB.UpdateRecord("IL_NIV_ADJUSTMENT_HD_T", HParams, record.GetWhereParams, command);
            };


            TransactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Stamps PROCESS_TAG = 'Y', PROCESS_BY and PROCESS_DATE on the header. PROCESS_DATE is
        /// overwritten with PostingDate, which must be in dd/MM/yyyy form or .Value throws. There
        /// is no TransactionHandler here, so committing or rolling back is left to whoever owns the
        /// command passed in.
        /// </summary>
        public static void UpdateProcessTag(UnitNAVAdjustmentEntryILModel model, string PostingDate, OracleCommand command)
        {
            OracleParameter[] HParams = new OracleParameter[] {
                                                        new OracleParameter("PROCESS_BY", UserGlobals.GetUserName()),
                                                        new OracleParameter("PROCESS_TAG", "Y"),
                                                        new OracleParameter("PROCESS_DATE", PostingDate.ToDateTime("dd/MM/yyyy").Value),
                                                        new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                                                        new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                                                        };
            DB.UpdateRecord("IL_NIV_ADJUSTMENT_HD_T", HParams, model.GetWhereParams, command);
        }

        /// <summary>
        /// Reverses what ClearUnitNAVAdjustment wrote: POST_FLAG, POSTED_DATE and POSTED_BY are set
        /// to null, and only the last-update audit columns get new values. PROCESS_TAG and
        /// PROCESS_DATE written by UpdateProcessTag are left as they are.
        /// </summary>
        public void UnPostUnitNAVAdjustment(UnitNAVAdjustmentEntryILModel record)
        {
            TransactionHandler TransactionHandler = new TransactionHandler();

            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                OracleParameter[] HParams = new OracleParameter[] {
                                                        new OracleParameter("POST_FLAG", null),
                                                        new OracleParameter("POSTED_DATE", null),
                                                        new OracleParameter("POSTED_BY", null),
                                                        new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                                                        new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                                                        };
                DB.UpdateRecord("IL_NIV_ADJUSTMENT_HD_T", HParams, record.GetWhereParams, command);
            };


            TransactionHandler.ExecuteTransaction(body);
        }
        #endregion

    }
}
