/*
 * Stores and reads bulk posting runs in Oracle, with one header row per process in
 * IL_DOC_BULK_POSTING_HD_T and one detail row per pending document in IL_DOC_BLK_PSTNG_DTL_LOG_T.
 * Saving first validates the request and takes the next process id for the organisation. It then
 * inserts the header and rebuilds the detail rows from GetPendingPolicies, all inside one
 * TransactionHandler body that shares a single OracleCommand. Updating rewrites the header and
 * rebuilds its details in the same way. Later calls record each document's posting result and set
 * PROCESS_TAG to 'Y', which the read methods report as 'N' until then. Each query and update key
 * includes the organisation id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    public class BulkPMDPostingService
    {
        /// <summary>
        /// Throws CustomException on a duplicate or invalid request. Otherwise model.ProcessId
        /// holds the new id after the call returns.
        /// </summary>
        public void SaveProcessHeader(BulkPMDPostingDTO model)
        {
            string Message = "";
            // Stays 0 only if the max query returns no row. An aggregate query returns one row, so
            // in practice it takes the computed value.
            int MaxProcessId = 0;
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody((OracleCommand command) => {

                // CheckSameRecordExit returns true when no header with this org and date range
                // exists, so this branch runs on a duplicate and stops the request before anything
                // is inserted.
                if (!CheckSameRecordExit(model, command))
                {
                    Message = "Same Parameter Record Already Exits";
                    throw new CustomException(Message);
                }

                // CheckMandatoryFields runs first, so an empty date is reported with its own
                // message before the other two checks read parsed values.
                CheckMandatoryFields(model);CheckFromToDate(model);CheckProcessDate(model);

                // NVL turns "no headers" into 0, so an organisation's first process gets id 1.
                // With ids 1 to 7 already saved, the next id is 8. Numbering is kept separately
                // for each organisation.
                StringBuilder queryMaxParamSetupID = new StringBuilder("SELECT NVL(MAX(PROCESS_ID),0) + 1 AS PROCESS_ID ");
                queryMaxParamSetupID.Append(" FROM IL_DOC_BULK_POSTING_HD_T WHERE ORG_ID=")
                    .Append(model.OrgId);

                DataTable dtProductMax = DB.ExecuteQuery(queryMaxParamSetupID.ToString(), command);
                if (dtProductMax.Rows.Count > 0)
                    MaxProcessId = dtProductMax.Rows[0][0].ToString().ToInt32();

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                parameters.Add(new OracleParameter("PROCESS_ID", MaxProcessId));
                parameters.Add(new OracleParameter("FROM_DATE", model.FromDate.ToDateTime("dd/MM/yyyy")));
                parameters.Add(new OracleParameter("TO_DATE", model.ToDate.ToDateTime("dd/MM/yyyy")));
                parameters.Add(new OracleParameter("PROCESS_DATE", model.ProcessDate.ToDateTime("dd/MM/yyyy")));             
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                DB.InsertRecord("IL_DOC_BULK_POSTING_HD_T", parameters.ToArray(), command);

                // This must be set before SaveProcessChild, because its delete and inserts are
                // keyed on model.ProcessId.
                model.ProcessId = MaxProcessId;
               
                SaveProcessChild(model, command);

            });
            // Every statement in the body runs on the command the handler supplies, including the
            // detail writes in SaveProcessChild.
            handler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Returns true when the request is new, meaning no header has the same ORG_ID, FROM_DATE
        /// and TO_DATE. DB.GetWhereFromParam builds the WHERE clause from the same array that is
        /// then bound.
        /// </summary>
        public bool CheckSameRecordExit(BulkPMDPostingDTO model, OracleCommand command)
        {

            OracleParameter[] DBParameters ={
                                        new OracleParameter("ORG_ID",model.OrgId),
                                        new OracleParameter("FROM_DATE",model.FromDate.ToDateTime("dd/MM/yyyy")),
                                        new OracleParameter("TO_DATE",model.ToDate.ToDateTime("dd/MM/yyyy"))
                                        };

            StringBuilder query = new StringBuilder("SELECT 'Y' FROM  IL_DOC_BULK_POSTING_HD_T ");
            query.Append(DB.GetWhereFromParam(DBParameters));
            DataTable dt = DB.ExecuteQuery(query.ToString(), DBParameters, command);
            return dt.Rows.Count == 0;
        }

        /// <summary>
        /// Checks From, then To, then Process date. The first null or empty field throws, so each
        /// call reports only one message.
        /// </summary>
        public void CheckMandatoryFields(BulkPMDPostingDTO model)
        {
            if (string.IsNullOrEmpty(model.FromDate))
                throw new CustomException("Please Select From Date.");
            if (string.IsNullOrEmpty(model.ToDate))
                throw new CustomException("Please Select To Date.");
            if (string.IsNullOrEmpty(model.ProcessDate))
                throw new CustomException("Please Select Process Date");

        }

        /// <summary>
        /// Dates are parsed as dd/MM/yyyy; a string that does not parse to a value throws when
        /// .Value is read, not a CustomException.
        /// </summary>
        public void CheckFromToDate(BulkPMDPostingDTO model)
        {
            string fromDate = model.FromDate;
            string toDate = model.ToDate;
            DateTime FromDate = fromDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime ToDate = toDate.ToDateTime("dd/MM/yyyy").Value;
            // Equal dates pass. A from date one day later than the to date throws.
            if (FromDate > ToDate)
            {
                throw new CustomException("From Date must be Less than or equal to To Date");
            }
        }

        /// <summary>
        /// The process date must fall on or after both ends of the range. Both callers run
        /// CheckFromToDate first, so From &lt;= To holds here, and any From &gt; Process case also
        /// has To &gt; Process. The first message is the one reported.
        /// </summary>
        public void CheckProcessDate(BulkPMDPostingDTO model)
        {
            string fromDate = model.FromDate;
            string toDate = model.ToDate;
            string processDate = model.ProcessDate;
            DateTime FromDate = fromDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime ToDate = toDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime ProcessDate = processDate.ToDateTime("dd/MM/yyyy").Value;

            if (FromDate > ProcessDate)
            {
                throw new CustomException("From Date must be Less than or equal to Process Date");
            }

            if (ToDate > ProcessDate)
            {
                throw new CustomException("To Date must be Less than or equal to Process Date");
            }
        }

        /// <summary>
        /// Returns a one-row table whose value is NULL when the organisation has no header, unlike
        /// the NVL(...)+1 used when saving. It reads the latest saved id and does not reserve a new
        /// one.
        /// </summary>
        public DataTable GetProcessId(CommonParamsDataModel model)
        {          
            OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId) };

            StringBuilder query = new StringBuilder();
            query.Append("SELECT MAX(PROCESS_ID) PROCESS_ID FROM IL_DOC_BULK_POSTING_HD_T WHERE ORG_ID =:ORG_ID");
            return DB.ExecuteQuery(query.ToString(), DBParameters);
        }

        /// <summary>
        /// Lists the organisation's headers with PROCESS_DATE as dd/mm/yyyy text. A null
        /// PROCESS_TAG is read as 'N', so headers not yet marked by UpdateProcessTagHeader show
        /// 'N'.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId) };

            StringBuilder query = new StringBuilder();
            query.Append("SELECT PROCESS_ID ,TO_CHAR(PROCESS_DATE,'dd/mm/yyyy') PROCESSDATE,")
                .Append(DBSyntax.NVL)
                .Append("(PROCESS_TAG,'N') PROCESS_TAG,PROCESS_BY FROM IL_DOC_BULK_POSTING_HD_T WHERE ORG_ID =:ORG_ID");
            return DB.ExecuteQuery(query.ToString(), DBParameters);
        }

        /// <summary>
        /// Returns a one-row table with the tag of the given header, or an empty table if no header
        /// matches. 'Y' appears only after UpdateProcessTagHeader has run for that header.
        /// </summary>
        public DataTable CheckProcessFlag(BulkPMDPostingDTO model)
        {
            OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId) ,
                                                new OracleParameter("PROCESS_ID", model.ProcessId)
            };

            StringBuilder query = new StringBuilder();
            query.Append("SELECT ")
                .Append(DBSyntax.NVL)
                .Append("(PROCESS_TAG,'N') PROCESS_TAG FROM IL_DOC_BULK_POSTING_HD_T WHERE ORG_ID =:ORG_ID AND PROCESS_ID=:PROCESS_ID");
            return DB.ExecuteQuery(query.ToString(), DBParameters);
        }

        /// <summary>
        /// Dates come back as dd/mm/yyyy strings, the same layout that SaveProcessHeader and
        /// UpdateProcessMaster parse, so they can be sent back unchanged.
        /// </summary>
        public DataTable GetHeaderSelectedInfo(BulkPMDPostingDTO model)
        {
            OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId)
                                              , new OracleParameter("PROCESS_ID", model.ProcessId)
                                             };

            StringBuilder query = new StringBuilder(" SELECT  ");
            query.Append(" APPT.ORG_ID,APPT.PROCESS_ID");
            query.Append(" ,TO_CHAR(APPT.FROM_DATE,'dd/mm/yyyy') FROM_DATE");
            query.Append(" ,TO_CHAR(APPT.TO_DATE,'dd/mm/yyyy') TO_DATE");         
            query.Append(" ,TO_CHAR(APPT.PROCESS_DATE,'dd/MM/yyyy') PROCESS_DATE_NEW");
            query.Append("  FROM IL_DOC_BULK_POSTING_HD_T APPT WHERE APPT.ORG_ID=:ORG_ID AND APPT.PROCESS_ID=:PROCESS_ID");
            return DB.ExecuteQuery(query.ToString(), DBParameters);
        }

        /// <summary>
        /// Returns the detail rows that SaveProcessChild wrote for this process, along with any
        /// result columns later set by UpdateBulkPostingDetail.
        /// </summary>
        public DataTable GetUnpostedPolicies(BulkPMDPostingDTO model)
        {
            OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId)
                                              , new OracleParameter("PROCESS_ID", model.ProcessId)
                                             };

            StringBuilder query = new StringBuilder(" SELECT  * FROM IL_DOC_BLK_PSTNG_DTL_LOG_T APPT WHERE APPT.ORG_ID=:ORG_ID AND APPT.PROCESS_ID=:PROCESS_ID");
            return DB.ExecuteQuery(query.ToString(), DBParameters);
        }

        /// <summary>
        /// Finds documents still waiting to be posted within the request's date range. FROM_DATE
        /// and TO_DATE are bound as the raw request strings and converted by Oracle's to_date with
        /// the DateFormats.DD_MM_YYYY pattern, not parsed in C#.
        /// </summary>
        public DataTable GetPendingPolicies(BulkPMDPostingDTO model)
        {
            OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId)
                                              , new OracleParameter("FROM_DATE", model.FromDate)
                                              , new OracleParameter("TO_DATE", model.ToDate)
                                             };

            // When no main-product parameter row matches, Oracle treats the NULL in the || chain
            // as empty text, so DESCRIPTION becomes ' - ' followed by the sub-product description.
            StringBuilder query = new StringBuilder(" SELECT a.DOC_REFERENCE_NO,a.DOC_REFERENCE_KEY,gen_paramdtl.DESCRIPTION || ' - ' || b.DESCRIPTION AS DESCRIPTION,f.CLIENT_DESC,to_char(a.SUBMIT_DATE, 'dd-Mon-yyyy') SUBMIT_DATE,c.STATUS_DESC ");

            // Table b is joined with a comma and tied to a in the WHERE clause, so a document
            // without a matching sub-product row is dropped. The other tables are LEFT OUTER JOINs
            // and keep the document even when they have no match.
            query.Append("FROM IL_DOC_HEADER_T a ")
            .Append("LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON ")
            .Append("(a.ORG_ID = PB.ORG_ID ")
            .Append("AND a.PARTNER_ID = PB.PARTNER_ID ")
            .Append("AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID) ")
            .Append("LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T c ON ")
            .Append("(a.ORG_ID = c.ORG_ID ")
            .Append("AND a.UNDWT_STATUS = c.STATUS_CODE) ")
            .Append("LEFT OUTER JOIN IL_DECISION_SETUP_T d ON ")
            .Append("(a.ORG_ID = d.ORG_ID ")
            .Append("AND a.UNDWT_DECISION = d.DECISION_CODE) ")
            .Append("LEFT OUTER JOIN GLAS_CLIENT_SETUP_T f ON ")
            .Append("(a.ORG_ID = f.ORG_ID ")
            .Append("AND a.CLIENT_CODE = f.CLIENT_CODE) ")
            .Append("LEFT OUTER JOIN GLAS_ALTERATION_TYPE_SETUP_T T ON ")
            .Append("(T.ORG_ID = a.ORG_ID ")
            .Append("AND t.ALTERATION_TYPE = a.ALTERATION_TYPE ")
            .Append("AND t.APPLICATION_ID = a.APPLICATION_ID) ")
            .Append("LEFT OUTER JOIN NON_FINANCIAL_ACTIVITY_T fin ON ")
            .Append("(fin.ORG_ID = a.ORG_ID ")
            .Append("AND fin.ACTIVITY_CODE = a.NON_FINANCIAL_ACTIVITY) ")
            .Append("LEFT OUTER JOIN NON_FINANCIAL_SUB_ACTIVITY_T sub ON ")
            .Append("(sub.ORG_ID = a.ORG_ID ")
            .Append("AND sub.SUB_ACTIVITY_CODE = a.NON_FINANCIAL_SUB_ACTIVITY) ")
            .Append("LEFT OUTER JOIN AM_AGENT_T agent ON ")
            .Append("(agent.ORG_ID = a.ORG_ID ")
            .Append("AND agent.AGENT_ID = a.AGENT_ID), ")
            .Append("GLAS_SUB_PRODUCT_SETUP_T b ")
            .Append("LEFT OUTER JOIN GEN_PARAM_SETUPHD_T gen_paramhd ON ")
            .Append("gen_paramhd.ORG_ID = b.ORG_ID ")
            .Append("AND gen_paramhd.APPLICATION_ID = b.APPLICATION_ID ")
            .Append("AND gen_paramhd.SETUP_NAME = 'MAIN PRODUCT' ")
            .Append("LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T gen_paramdtl ON ")
            .Append("gen_paramhd.ORG_ID = gen_paramdtl.ORG_ID ")
            .Append("AND gen_paramhd.SETUP_ID = gen_paramdtl.SETUP_ID ")
            .Append("AND gen_paramhd.APPLICATION_ID = gen_paramdtl.APPLICATION_ID ")
            .Append("AND gen_paramdtl.ABBREVIATION = to_char(b.MAIN_PRODUCT_CODE) ")

            .Append(" WHERE a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ")
            .Append(" AND a.ORG_ID = :ORG_ID ")
            .Append(" AND A.DOCUMENT_TYPE = 'P' ")
             .Append(" AND A.ENDORSEMENT_NO = 0 AND ")
             .Append(DBSyntax.NVL)
             .Append("(A.POSTING_TAG,'N') <> 'Y' AND A.POST_DATE IS NULL ")
             .Append(" AND trunc(A.CREATION_DATE) between to_date(:FROM_DATE, '")
            .Append(DateFormats.DD_MM_YYYY)
            .Append("') and to_date(:TO_DATE,'")
            .Append(DateFormats.DD_MM_YYYY)
            .Append("') ");
            // The filter keeps documents of type 'P' with endorsement 0, POSTING_TAG not 'Y' (null
            // counts as not 'Y'), no POST_DATE, and a creation day inside the range. trunc drops
            // the time and BETWEEN includes both ends, so a document created late on the to date
            // is still listed.
            return DB.ExecuteQuery(query.ToString(), DBParameters);
        }
          
        /// <summary>
        /// Rebuilds the details of model.ProcessId by deleting the existing rows, then inserting
        /// one row per pending document. SERIAL_NO runs 1, 2, 3 and so on, in the order the query
        /// returns the rows. When no documents are pending, the process is left with no details.
        /// </summary>
        public void SaveProcessChild(BulkPMDPostingDTO model, OracleCommand command)
        {

            // Deleting first makes a rerun for the same process replace its list, rather than add
            // a second set whose SERIAL_NO values restart at 1.
            DeleteRecord(model, command);

            int serialNumber = 1;
            DataTable dt = GetPendingPolicies(model);
            foreach (DataRow dr in dt.Rows)
            {
                List<OracleParameter> Parameters = new List<OracleParameter>();
                Parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                Parameters.Add(new OracleParameter("PROCESS_ID", model.ProcessId));
                Parameters.Add(new OracleParameter("SERIAL_NO", serialNumber));
                Parameters.Add(new OracleParameter("DOC_REFERENCE_NO", dr["DOC_REFERENCE_NO"].ToString()));
                Parameters.Add(new OracleParameter("DOC_REFERENCE_KEY", dr["DOC_REFERENCE_KEY"].ToString()));
                Parameters.Add(new OracleParameter("PRODUCT_DESCRIPTION", dr["DESCRIPTION"].ToString()));
                Parameters.Add(new OracleParameter("CLIENT_DESCRIPTION", dr["CLIENT_DESC"].ToString()));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                // Every row in one run gets its own DateTime.Now reading, taken as it is inserted.
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                     
                DB.InsertRecord("IL_DOC_BLK_PSTNG_DTL_LOG_T", Parameters.ToArray(), command);
                serialNumber++;
            }

        }

        /// <summary>
        /// Passes ORG_ID and PROCESS_ID as the match key to DB.DeleteRecord, on the caller's
        /// command.
        /// </summary>
        private void DeleteRecord(BulkPMDPostingDTO model, OracleCommand command)
        {
            OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId)
                                              , new OracleParameter("PROCESS_ID", model.ProcessId)
                                             };

            DB.DeleteRecord("IL_DOC_BLK_PSTNG_DTL_LOG_T", DBParameters, command);
        }

        /// <summary>
        /// Rewrites the dates of an existing header identified by ORG_ID and PROCESS_ID, then
        /// rebuilds its detail rows inside the same transaction. Only the three field checks run
        /// here, not CheckSameRecordExit.
        /// </summary>
        public void UpdateProcessMaster(BulkPMDPostingDTO model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody((OracleCommand command) => {

                // DBParameters selects the row to update. The list below supplies the new column
                // values and repeats the key columns.
                OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId)
                                              , new OracleParameter("PROCESS_ID", model.ProcessId)
                                             };

                // These checks run before any write, so a CustomException from them leaves the
                // header and details untouched.
                CheckMandatoryFields(model);
                CheckFromToDate(model);
                CheckProcessDate(model);

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                parameters.Add(new OracleParameter("PROCESS_ID", model.ProcessId));
                parameters.Add(new OracleParameter("FROM_DATE", model.FromDate.ToDateTime("dd/MM/yyyy")));
                parameters.Add(new OracleParameter("TO_DATE", model.ToDate.ToDateTime("dd/MM/yyyy")));
                parameters.Add(new OracleParameter("PROCESS_DATE", model.ProcessDate.ToDateTime("dd/MM/yyyy")));      
                parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));

                DB.UpdateRecord("IL_DOC_BULK_POSTING_HD_T", parameters.ToArray(), DBParameters, command);

                SaveProcessChild(model, command);


            });
            handler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Records the posting outcome of one document in a process, keyed on ORG_ID, PROCESS_ID
        /// and DocReferenceKey. Each call runs its own transaction, so every document's result is
        /// stored separately. PostDate is a dd/MM/yyyy string, and both PostDate and PostBy default
        /// to null.
        /// </summary>
        public void UpdateBulkPostingDetail(BulkPMDPostingDTO model, string Message,string StatusTag,string PostTag,string PostDate = null,string PostBy = null)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody((OracleCommand command) => {

                OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId)
                                              , new OracleParameter("PROCESS_ID", model.ProcessId)
                                              ,new OracleParameter("DOC_REFERENCE_KEY", model.DocReferenceKey)
                                             };
                           
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                parameters.Add(new OracleParameter("PROCESS_ID", model.ProcessId));
                parameters.Add(new OracleParameter("MESSAGE", Message));
                parameters.Add(new OracleParameter("STATUS_TAG", StatusTag));
                parameters.Add(new OracleParameter("POST_TAG", PostTag));
                parameters.Add(new OracleParameter("POST_DATE", PostDate.ToDateTime("dd/MM/yyyy")));
                parameters.Add(new OracleParameter("POST_BY", PostBy));
                parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));

                DB.UpdateRecord("IL_DOC_BLK_PSTNG_DTL_LOG_T", parameters.ToArray(), DBParameters, command);
                
            });
            handler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Marks a process as done by setting PROCESS_TAG to 'Y' and PROCESS_BY to the current
        /// user, which CheckProcessFlag and GetLookUp then report. The header dates and the detail
        /// rows are not changed.
        /// </summary>
        public void UpdateProcessTagHeader(BulkPMDPostingDTO model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody((OracleCommand command) => {

                OracleParameter[] DBParameters = {  new OracleParameter("ORG_ID", model.OrgId)
                                              , new OracleParameter("PROCESS_ID", model.ProcessId)
                                             };
                                              
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                parameters.Add(new OracleParameter("PROCESS_ID", model.ProcessId));
                parameters.Add(new OracleParameter("PROCESS_TAG", "Y"));
                parameters.Add(new OracleParameter("PROCESS_BY", UserGlobals.GetUserName()));                              
                parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));

                DB.UpdateRecord("IL_DOC_BULK_POSTING_HD_T", parameters.ToArray(), DBParameters, command);

            });
            handler.ExecuteTransaction(transactionBody);
        }
    }
}
