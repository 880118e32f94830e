/*
 * Moves documents through status and underwriting-decision changes, and keeps the document history
 * table in step with them. ChangeDocStatus and ChangeDocDecision are the entry points. Each uses
 * FromNewUnderwriting to pick between the header table and the underwriting header table, updates
 * the in-memory document to match, and sends history through InsertDocHistory, which skips a row
 * whose status and decision equal the latest one. Every database call goes through the caller's
 * OracleCommand. The remaining helpers read history, build and parse comma-separated document key
 * strings, build alias join conditions over the key columns, and list the proposal tables in
 * ascending key order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.BelvaVia.Utils;
using System.Net.Http;
using System.Net.Http.Headers;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Writes the new underwriting status to IL_DOC_HEADER_UNDWT_T. The row is matched by org,
        /// branch and ProcessId rather than by the full document key. Afterwards it copies StatusId
        /// into model.doc.DocStatus, so later steps in ChangeDocStatus see the new status.
        /// </summary>
        private static void ChangeStatusOnPMDUnderwriting(ChangeDocStatusDataModel model, OracleCommand command)
        {
            string TableName = "IL_DOC_HEADER_UNDWT_T";
            OracleParameter[] queryArr = 
            {
                new OracleParameter("ORG_ID", model.doc.OrgId), 
                new OracleParameter("BRANCH_ID", model.doc.BranchId),
                new OracleParameter("PROCESS_ID", model.ProcessId)
            };
            List<OracleParameter> setParams = new List<OracleParameter>();
            // StatusId is placed in the SQL text as a quoted literal, not bound. Only the columns
            // added below are parameters.
            StringBuilder query_sql = new StringBuilder("update ").Append(TableName).Append(" set UNDWT_STATUS='").Append(model.StatusId).Append("' ");
            // PROPOSAL_APPROVED_BY is set only when the change comes from an approval; otherwise
            // that column keeps its value.
            if (model.FromApprove)
            {
                query_sql.Append(" ,PROPOSAL_APPROVED_BY=:PROPOSAL_APPROVED_BY ");
                setParams.Add(new OracleParameter("PROPOSAL_APPROVED_BY", UserGlobals.GetUserName()));
            }
            query_sql.Append(",LAST_UPDATED_BY=:LAST_UPDATED_BY")
                .Append(", LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(DB.GetWhereFromParam(queryArr));
            setParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            // The set parameters come first, then the where parameters, which is the same order
            // their placeholders appear in the statement. Keep that order if binding is
            // positional.
            setParams.AddRange(queryArr);
            DB.ExecuteDML(query_sql.ToString(), setParams.ToArray(), command);
            model.doc.DocStatus = model.StatusId;
        }
        /// <summary>
        /// Used for an alteration raised by a top-up request. It writes the new status to the
        /// document's own IL_DOC_HEADER_T row, then logs a status-changed history entry against a
        /// copy of the document.
        /// </summary>
        private static void ChangeStatusOnTopUpRequest(ChangeDocStatusDataModel model, OracleCommand command)
        {
            // The copy has EndorsementNo "0" and IssueCount "1". Because InsertDocHistory reads
            // its where parameters from Hmodel.doc, the history lookup and insert use this copy's
            // key, not the alteration's.
            DocumentHeaderModelILAS DocTemp = GetDocCopy(model.doc);
            DocTemp.EndorsementNo = "0";
            DocTemp.IssueCount = "1";
            // This runs before model.doc.DocStatus is overwritten below. In the new-underwriting
            // path, ChangeStatusOnPMDUnderwriting has already set DocStatus to StatusId by this
            // point.
            DocTemp.DocStatus = model.doc.DocStatus;

            OracleParameter[] updParams = new OracleParameter[] {
               new OracleParameter("UNDWT_STATUS", model.StatusId),
               new OracleParameter("PROPOSAL_APPROVED_BY",UserGlobals.GetUserName()),
               new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
               new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)   
            };
            DB.UpdateRecord("IL_DOC_HEADER_T", updParams, model.doc.GetWhereParams, command);

            // The history row's StatusCode is read from model.doc after this assignment, so it
            // records the new status.
            model.doc.DocStatus = model.StatusId;
            DocHistoryDataModel Hmodel = new DocHistoryDataModel();
            Hmodel.HistoryType = CalvoVio.ProjectGlobalValues.HISTORY_TYPE_STATUS_CHANGED;
            Hmodel.description = model.Remarks;
            Hmodel.DecisionCode = model.doc.DecisionCode;
            Hmodel.StatusCode = model.doc.DocStatus;
            Hmodel.StatusDate = model.StatusDate;
            Hmodel.doc = model.doc;
            Hmodel.ProcessId = model.ProcessId;
            // This later assignment replaces the earlier Hmodel.doc = model.doc, so the copy is
            // what InsertDocHistory receives.
            Hmodel.doc = DocTemp;
            Hmodel.ProcessId = model.ProcessId;            
            Hmodel.StatusDate = model.StatusDate;

            InsertDocHistory(Hmodel, command);
        }
        /// <summary>
        /// Runs the status change in a fixed order and returns StatusId. Outside new underwriting,
        /// quotations go to ChangeStatusOnProposal and policies to ChangeStatusOnPolicy. A linked
        /// top-up request then has its requirement tag set or cleared. In new underwriting, the
        /// underwriting header is updated first, then the alteration and top-up steps run.
        /// </summary>
        public static int ChangeDocStatus(ChangeDocStatusDataModel model, OracleCommand command)
        {
            if (!model.FromNewUnderwriting && model.doc.IsQuotation)
                ChangeStatusOnProposal(model, command);
            if (!model.FromNewUnderwriting && model.doc.IsPolicy)
                ChangeStatusOnPolicy(model, command);
            // Both a process type and a process reference are needed to find the top-up row.
            // Otherwise the tag is left untouched.
            if(model.ProcessTypeId != 0 && !string.IsNullOrEmpty(model.ProcessIdRef))
            {
                // The tag is set to 'Y' only for a top-up request moving into the requirement
                // status. Any other status on a process with a reference clears it.
                if (model.ProcessTypeId == CalvoVio.ProjectGlobalValues.PROCESS_TOP_UP_REQUEST && model.StatusId == CalvoVio.ProjectGlobalValues.DOC_STATUS_REQUIREMENT)
                    UpdateRequirementTagOnTopUp(model, command, true);
                else
                    UpdateRequirementTagOnTopUp(model, command, false);
            }                
            // The quotation and policy checks above are skipped in this path. An alteration that
            // is also a top-up request runs both ChangeStatusOnAlteration and
            // ChangeStatusOnTopUpRequest.
            if (model.FromNewUnderwriting)
            {
                ChangeStatusOnPMDUnderwriting(model, command);
                if (model.doc.IsAlteration)
                    ChangeStatusOnAlteration(model, command);
                if (model.doc.IsAlteration && model.ProcessTypeId == CalvoVio.ProjectGlobalValues.PROCESS_TOP_UP_REQUEST)
                    ChangeStatusOnTopUpRequest(model, command);
            }
                

            return model.StatusId;
        }
        
        /// <summary>
        /// Sets or clears REQUIREMENT_TAG on the IL_TOPUP_REQUEST_T row whose TOP_UP_ID equals
        /// ProcessIdRef. Org and branch are written into the SQL as literals, and only TOP_UP_ID is
        /// bound.
        /// </summary>
        public static void UpdateRequirementTagOnTopUp(ChangeDocStatusDataModel model, OracleCommand command, Boolean IsRequirement)
        {
            OracleParameter[] topUpParams = { new OracleParameter("TOP_UP_ID", model.ProcessIdRef) };
            if (IsRequirement)
            {
                StringBuilder query_sql = new StringBuilder("update IL_TOPUP_REQUEST_T set REQUIREMENT_TAG='Y' ");
                query_sql.Append("Where ORG_ID = ").Append(model.doc.OrgId)
                    .Append(" AND BRANCH_ID = ").Append(model.doc.BranchId)
                    .Append(" AND TOP_UP_ID = :TOP_UP_ID ");
                DB.ExecuteDML(query_sql.ToString(), topUpParams, command);
            }
            else
            {
                // Clearing writes null rather than a blank value, so the column reads as unset.
                StringBuilder query_sql = new StringBuilder("update IL_TOPUP_REQUEST_T set REQUIREMENT_TAG=null ");
                query_sql.Append("Where ORG_ID = ").Append(model.doc.OrgId)
                    .Append(" AND BRANCH_ID = ").Append(model.doc.BranchId)
                    .Append(" AND TOP_UP_ID = :TOP_UP_ID ");
                DB.ExecuteDML(query_sql.ToString(), topUpParams, command);
            }

        }

        /// <summary>
        /// Convenience overload that packs its arguments into a ChangeDocDecisionDataModel.
        /// FromNewUnderwriting is taken from doc.FromPMDUnderwriting, so the caller does not choose
        /// the table. The returned decision code is written back onto doc.
        /// </summary>
        public static void ChangeDocDecision(DocumentHeaderModelILAS doc, string Remarks, int DecisionCode, bool SystemDecision, string DecisionRemarks, string StatusDate, OracleCommand command, int ProcessId = 0)
        {
            ChangeDocDecisionDataModel model = new ChangeDocDecisionDataModel();
            model.doc = doc;
            model.Remarks = Remarks;
            model.DecisionCode = DecisionCode;
            model.SystemDecision = SystemDecision;
            model.DecisionRemarks = DecisionRemarks;
            model.StatusDate = StatusDate;
            model.FromNewUnderwriting = doc.FromPMDUnderwriting;

            // ProcessId defaults to 0. It only matters in the new-underwriting path, where it is
            // part of the key for the underwriting header row.
            model.ProcessId = ProcessId;

            doc.DecisionCode = ChangeDocDecision(model, command);
        }
        /// <summary>
        /// Writes a decision to the header table, keyed by the document's where parameters. In new
        /// underwriting it writes to the underwriting header instead, keyed by org, branch and
        /// ProcessId.
        /// </summary>
        public static void UpdateDecisionOnDoc(ChangeDocDecisionDataModel model, OracleCommand command)
        {
            string TableName = "IL_DOC_HEADER_T";
            OracleParameter[] whParams = model.doc.GetWhereParams;
            if (model.FromNewUnderwriting)
            {
                TableName = "IL_DOC_HEADER_UNDWT_T";
                whParams = new OracleParameter[] { 
                    new OracleParameter("ORG_ID", model.doc.OrgId), 
                    new OracleParameter("BRANCH_ID", model.doc.BranchId), 
                    new OracleParameter("PROCESS_ID", model.ProcessId) 
                };
            }
            List<OracleParameter> UpdParamList = new List<OracleParameter>(){
                      new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
                      new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                };
            // A system decision goes to UNDWT_DECISION_SYSTEM together with its reason. A manual
            // decision goes to UNDWT_DECISION. The two are stored in separate columns, so one
            // never overwrites the other.
            if (model.SystemDecision)
            {
                UpdParamList.Add(new OracleParameter("UNDWT_DECISION_SYSTEM", model.DecisionCode));
                UpdParamList.Add(new OracleParameter("UNDWT_DECISION_REASON", model.DecisionRemarks));
            }
            else
                UpdParamList.Add(new OracleParameter("UNDWT_DECISION", model.DecisionCode));
            DB.UpdateRecord(TableName, UpdParamList.ToArray(), whParams, command);
        }

        /// <summary>
        /// Saves the decision, mirrors it on model.doc, and returns DecisionCode.
        /// </summary>
        public static int ChangeDocDecision(ChangeDocDecisionDataModel model, OracleCommand command)
        {
            UpdateDecisionOnDoc(model, command);
            
            model.doc.DecisionCode = model.DecisionCode;

            // Only quotations have their status derived from the decision. For other document
            // types DocStatus stays as it was.
            if (model.doc.IsQuotation)
                model.doc.DocStatus = GetDecisionStatus(model.doc.OrgId, model.doc.DecisionCode, command);

            // History is written only for manual decisions outside new underwriting. System
            // decisions and underwriting-header decisions leave no history row here.
            if (!model.FromNewUnderwriting && !model.SystemDecision)
            {
                DocHistoryDataModel Hmodel = new DocHistoryDataModel();
                Hmodel.HistoryType = CalvoVio.ProjectGlobalValues.HISTORY_TYPE_DECISION_CHANGED;
                Hmodel.description = model.Remarks;
                Hmodel.DecisionCode = model.doc.DecisionCode;
                Hmodel.StatusCode = model.doc.DocStatus;
                Hmodel.StatusDate = model.StatusDate;
                Hmodel.doc = model.doc;
                Hmodel.ProcessId = model.ProcessId;
                
                InsertDocHistory(Hmodel, command);
            }

            return model.DecisionCode;
        }
        /// <summary>
        /// Returns the document's history rows, newest first. Each row carries status and decision
        /// codes with their descriptions, a date in the DateFormats.DD_MM_YYYY layout, and a
        /// display date that includes the time.
        /// </summary>
        public static DataTable GetDocStatus(DocumentHeaderModelILAS docObj, OracleCommand command)
        {
            StringBuilder query_sql = new StringBuilder("select a.STATUS_CODE, c.STATUS_DESC, d.DECISION_DESC, d.DECISION_CODE, to_char(a.STATUS_DATE,'" 
                + DateFormats.DD_MM_YYYY + "') CREATION_DATE, to_char(a.STATUS_DATE,'dd/mm/yyyy hh24:mi:ss') CREATION_DATE_DISPLAY ");
            query_sql.Append(" from IL_DOC_HISTORY_T a ");
            // The outer joins keep history rows even when their status or decision code has no
            // setup entry. The description column is then null.
            query_sql.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.STATUS_CODE = c.STATUS_CODE) ");
            query_sql.Append(" left outer join IL_DECISION_SETUP_T d on (a.ORG_ID = d.ORG_ID and a.DECISION_CODE = d.DECISION_CODE) ");
            // The same where parameters serve twice: once, with the alias, to build the condition,
            // and again to bind its values.
            query_sql.Append(DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "a"));
            query_sql.Append(" order by a.SERIAL_NO desc ");
            return DB.ExecuteQuery(query_sql.ToString(), docObj.GetWhereParams, command);
        }

        /// <summary>
        /// The command defaults to null, so this can be called without a surrounding command.
        /// </summary>
        public static DateTime? GetStatusDateFromHistory(DocumentHeaderModelILAS model, int StatusCode, OracleCommand command = null)
        {
            DateTime? dt = null;
            StringBuilder query_sql = new StringBuilder("select to_char(STATUS_DATE,'" + DateFormats.DD_MM_YYYY + "') CREATION_DATE from IL_DOC_HISTORY_T ");
            query_sql.Append(DB.GetWhereFromParam(model.GetWhereParams));
            // Takes the most recent row with this status; the date string is parsed back with
            // dd/MM/yyyy, so DateFormats.DD_MM_YYYY must produce that layout. Returns null
            // when the status never occurred.
            query_sql.Append(" and STATUS_CODE='").Append(StatusCode).Append("' order by SERIAL_NO desc ");
            DataTable dtDoc = DB.ExecuteQuery(query_sql.ToString(), model.GetWhereParams, command);
            if (dtDoc.Rows.Count > 0)
            {
                DataRow dr = dtDoc.Rows[0];
                // Only the first row, which is the newest, is read. .Value throws if the parsed
                // result has no value.
                dt = dr["CREATION_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
            }
            return dt;
        }

        /// <summary>
        /// Looks for the status the document held before its latest history entry. The newest
        /// serial number is left out, as is any row whose status equals StatusCodeToExclude, and
        /// the newest remaining status is returned; if nothing remains the result is 0. Example:
        /// rows 1→10, 2→20, 3→30, excluding 20. Serial 3 is dropped as the newest, serial 2 is
        /// dropped for its status, so the result is 10.
        /// </summary>
        public static int GetLastStatusCodeFromHistory(DocumentHeaderModelILAS model, int StatusCodeToExclude, OracleCommand command)
        {
            int statusCode = 0;
            StringBuilder query_sql = new StringBuilder("select STATUS_CODE from IL_DOC_HISTORY_T ");
            query_sql.Append(DB.GetWhereFromParam(model.GetWhereParams));
            query_sql.Append(" and SERIAL_NO < (select max(SERIAL_NO) from IL_DOC_HISTORY_T ");
            // The max(SERIAL_NO) subquery is limited by GetWhereCond, which is text rather than
            // parameters, so it must select the same document as the outer where clause.
            query_sql.Append(model.GetWhereCond);
            query_sql.Append(" ) AND STATUS_CODE <> ").Append(StatusCodeToExclude).Append(" order by SERIAL_NO desc  ");
            DataTable dtDoc = DB.ExecuteQuery(query_sql.ToString(), model.GetWhereParams, command);
            if (dtDoc.Rows.Count > 0)
            {
                DataRow dr = dtDoc.Rows[0];
                statusCode = dr["STATUS_CODE"].ToString().ToInt32();
            }
            return statusCode;
        }

        /// <summary>
        /// Appends one row to IL_DOC_HISTORY_T. Nothing is added when the latest row already has
        /// the same status and decision codes, so repeated identical changes leave a single entry.
        /// </summary>
        public static void InsertDocHistory(DocHistoryDataModel model, OracleCommand command)
        {
            String PKCols = GetPKColsForInsert();
            String PKVals = GetPKValsForInsert(model.doc);
            // An empty StatusDate becomes the current date and time. A supplied date gets the
            // current time appended, giving the dd/MM/yyyy HH:mm:ss form parsed below. The
            // caller's model is changed in place.
            if (String.IsNullOrEmpty(model.StatusDate))
            {
                model.StatusDate = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            }
            else
            {
                String time = DateTime.Now.ToString("HH:mm:ss");
                model.StatusDate += " " + time;
            }
            Boolean IsHistorySame = false;
            StringBuilder qry = new StringBuilder("select * from IL_DOC_HISTORY_T ").Append(DB.GetWhereFromParam(model.doc.GetWhereParams)).Append(" order by SERIAL_NO desc");
            DataTable dt = DB.ExecuteQuery(qry.ToString(), model.doc.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                String StatusCode = dt.Rows[0]["STATUS_CODE"].ToString();
                String DecisionCode = dt.Rows[0]["DECISION_CODE"].ToString();
                // Codes are compared as strings. A null DECISION_CODE reads as empty, so it never
                // matches a decision code, which is always numeric.
                if (StatusCode == model.StatusCode.ToString() && DecisionCode == model.DecisionCode.ToString())
                    IsHistorySame = true;
            }
            if (!IsHistorySame)
            {
                // NVL(max,0)+1 starts a document's history at serial 1 and otherwise continues
                // from the highest serial present.
                StringBuilder qry1 = new StringBuilder("select ")
                    .Append(DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from IL_DOC_HISTORY_T " + DB.GetWhereFromParam(model.doc.GetWhereParams));
                int serialNo = Convert.ToInt32(DB.ExecuteQuery(qry1.ToString(), model.doc.GetWhereParams, command).Rows[0][0].ToString());
                // The document's key parameters become the row's key columns. The serial and the
                // history fields are added after them.
                List<OracleParameter> PkColsToInsert = model.doc.GetWhereParams.ToList();
                PkColsToInsert.Add(new OracleParameter("SERIAL_NO", serialNo));
                PkColsToInsert.Add(new OracleParameter("HIST_TYPE", model.HistoryType));
                PkColsToInsert.Add(new OracleParameter("HISTORY_DESCRIPTION", model.description));
                PkColsToInsert.Add(new OracleParameter("DECISION_CODE", model.DecisionCode));
                PkColsToInsert.Add(new OracleParameter("STATUS_CODE", model.StatusCode));
                PkColsToInsert.Add(new OracleParameter("STATUS_DATE", model.StatusDate.ToDateTime("dd/MM/yyyy HH:mm:ss")));
                PkColsToInsert.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                PkColsToInsert.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("IL_DOC_HISTORY_T", PkColsToInsert.ToArray(), command);
            }
        }
        /// <summary>
        /// Forwards a table name and key parameters unchanged, using the caller's command.
        /// </summary>
        public static void Delete(String TableName, OracleParameter[] query_params, OracleCommand command)
        {
            DB.DeleteRecord(TableName, query_params, command);
        }
        /// <summary>
        /// Proposal table names keyed by integer. A SortedDictionary enumerates keys in ascending
        /// order, so callers walking it see IL_DOC_INST_RIDERS_T first and IL_DOC_CONDITIONS_MAP_T
        /// last. Only the relative order of keys matters; numbers that are skipped change nothing.
        /// </summary>
        public static SortedDictionary<int, String> GetProposalTables()
        {
            SortedDictionary<int, String> dicTables = new SortedDictionary<int, string>();
            dicTables.Add(0, "IL_DOC_INST_RIDERS_T");
            dicTables.Add(1, "IL_DOC_ALLOC_DTL_BREAKUP_T");
            dicTables.Add(2, "IL_DOC_ALLOC_DTL_REINS_T");
            dicTables.Add(3, "IL_DOC_ALLOC_DTL_COMM_T");
            dicTables.Add(4, "IL_DOC_ALLOC_DTL_CHARGES_NEW_T");
            dicTables.Add(5, "IL_DOC_ALLOCATIONDTL_T");
            dicTables.Add(6, "IL_DOC_ALLOCATIONHD_T");
            dicTables.Add(7, "IL_DOC_INSTALLMENTS_T");
            dicTables.Add(8, "IL_DOC_POSTING_HISTORY_T");
            dicTables.Add(9, "IL_NA_FINANCIAL_T");
            dicTables.Add(10, "INSURANCE_HISTORY_DETAIL_T");
            dicTables.Add(11, "INSURANCE_HISTORY_T");
            dicTables.Add(12, "IL_NA_INSURANCE_NEED_T");
            dicTables.Add(13, "IL_NA_FINANCIAL_PRIORITY_T");
            dicTables.Add(14, "IL_NEED_ANALYSIS_HD_T");
            dicTables.Add(15, "IL_DOC_ATTACH_T");
            dicTables.Add(16, "IL_DOC_AGENT_T");
            dicTables.Add(18, "IL_DOC_CLIENT_BNF_ATT_T");
            dicTables.Add(19, "IL_DOC_CLIENT_NOM_ATT_T");
            dicTables.Add(20, "IL_DOC_NOMINEE_T");
            dicTables.Add(21, "IL_DOC_BENEFICIARY_T");
            dicTables.Add(22, "IL_DOC_CLIENT_IMMN_HIST_T");
            dicTables.Add(23, "IL_DOC_CLNT_FAM_MED_HIST_T");
            dicTables.Add(24, "IL_DOC_CLIENT_FAM_HIST_T");
            dicTables.Add(25, "IL_DOC_CLIENT_EMP_HIST_T");
            dicTables.Add(26, "IL_DOC_CLIENT_EDU_HISTORY_T");
            dicTables.Add(27, "IL_DOC_CLIENT_BANK_T");
            dicTables.Add(28, "IL_DOC_CLNT_MED_HIST_T");
            dicTables.Add(29, "IL_DOC_CLIENT_ANNX_01_T");
            dicTables.Add(30, "IL_DOC_CLIENT_ANNX_03_T");
            dicTables.Add(31, "IL_DOC_CLIENT_ANNX_04_T");
            dicTables.Add(32, "IL_DOC_CLIENT_SOCIAL_ACC_T");
            dicTables.Add(33, "IL_DOC_ADDRESS_T");
            dicTables.Add(34, "IL_DOC_CONTACT_T");
            dicTables.Add(35, "IL_DOC_CLIENT_PROF_INFO_T");
            dicTables.Add(36, "IL_DOC_CLIENT_PERS_INFO_T");
            dicTables.Add(38, "IL_DOC_MED_DTL_HIST_T");
            dicTables.Add(40, "IL_DOC_MED_DTL_CHLD_T");
            dicTables.Add(41, "IL_DOC_MED_DTL_T");
            dicTables.Add(42, "IL_DOC_HISTORY_T");
            dicTables.Add(43, "IL_DOC_COMM_HIERARCHY_T");
            dicTables.Add(44, "IL_DOC_COMM_CONSO_T");
            dicTables.Add(45, "TK_ILL_DOC_UNDWT_REASONS");
            dicTables.Add(46, "IL_DOC_ILLUSTRATION_DTL_T");
            dicTables.Add(47, "TK_ILL_DOC_LOADING");
            dicTables.Add(48, "TK_ILL_DOC_FUNDS");
            dicTables.Add(49, "TK_ILL_DOC_RIDERS");
            dicTables.Add(50, "TK_ILL_DOC_FAP");
            dicTables.Add(51, "TK_ILL_DOC_CBC_T");
            dicTables.Add(52, "IL_DOC_CHARGES_T");
            dicTables.Add(53, "IL_DOC_DEDUCTION_T");    
            dicTables.Add(54, "IL_DOC_UW_COMMENTS_T");
            dicTables.Add(55, "IL_DOC_SUM_COVERED_HISTORY_T");
            dicTables.Add(56, "IL_DOC_CLIENT_T");
            dicTables.Add(57, "IL_PROF_INCOME_SOURCE_T");
            dicTables.Add(58, "IL_DOC_CASE_MANAGEMENT_T");
            dicTables.Add(59, "IL_DOC_ASSIGNEE_T");
            dicTables.Add(60, "IL_DOC_HEADER_T");
            dicTables.Add(61, "IL_DOC_EXCULUSION_MAP_T");
            dicTables.Add(62, "IL_DOC_CONDITIONS_MAP_T");
            return dicTables;            
        }
        /// <summary>
        /// Builds a quoted, comma-separated key from eight values: org, branch, main product, sub
        /// product, year, issue count, application id and document number, followed by a trailing
        /// space.
        /// </summary>
        public static String GetApiPKValsForInsert(DocumentHeaderModelILAS NewDocObj)
        {
            return new StringBuilder("'").Append(NewDocObj.OrgId.ToString())
                .Append("','").Append(NewDocObj.BranchId.ToString())
                .Append("','").Append(NewDocObj.MainProductCode.ToString())
                .Append("','").Append(NewDocObj.SubProductCode.ToString())
                .Append("','").Append(NewDocObj.Year)
                .Append("','").Append(NewDocObj.IssueCount)
                .Append("','").Append(NewDocObj.ApplicationId)
                .Append("','").Append(NewDocObj.DocNo).Append("' ").ToString();
        }        
        public static String GetApiReferenceKey(DocumentHeaderModelILAS model)
        {
            // Stripping quotes and trimming the trailing space turns "'1','2',…,'8' " into
            // "1,2,…,8". That gives eight parts, while GetDocObjFromReferenceKey reads twelve.
            return GetApiPKValsForInsert(model).Replace("'", "").Trim();
        }
        public static String GetReferenceKey(DocumentHeaderModelILAS model)
        {
            // Does the same stripping for the key text that GetPKValsForInsert produces.
            return GetPKValsForInsert(model).Replace("'", "").Trim();
        }

        /// <summary>
        /// Returns the highest value of ColumnName among rows matching params_arr. NVL makes the
        /// result 0 when no row matches. Convert.ToInt32 throws if the value is fractional or too
        /// large for an int.
        /// </summary>
        public static int GetMaxCode(String ColumnName, String TableName, OracleParameter[] params_arr, OracleCommand command)
        {
            StringBuilder query_sql = new StringBuilder("SELECT to_number(").Append(DBSyntax.NVL)
                    .Append("(MAX(").Append(ColumnName).Append("),0)) FROM ")
                    .Append(TableName).Append(DB.GetWhereFromParam(params_arr));
            DataTable dtGeneral = DB.ExecuteQuery(query_sql.ToString(), params_arr, command);
            return Convert.ToInt32(dtGeneral.Rows[0][0].ToString());
        }

        public static DocumentHeaderModelILAS GetDocObjFromReferenceKey(String key)//ReferenceKey is like a PK value string
        {            
            // Parts are read by position with no trimming. Fewer than twelve parts throws
            // IndexOutOfRangeException, and the first four parts must be integers or
            // Convert.ToInt32 throws.
            String[] strArr = key.Split(',');//comma (,) is the seperator for PK value, No comma in PK value itself
            // The twelve positions follow the column order in GetGroupHealthPKColsArray, from
            // ORG_ID through DOCUMENT_NO.
            DocumentHeaderModelILAS model = new DocumentHeaderModelILAS();
            model.OrgId = Convert.ToInt32(strArr[0]);
            model.BranchId = Convert.ToInt32(strArr[1]);
            model.MainProductCode = Convert.ToInt32(strArr[2]);
            model.SubProductCode = Convert.ToInt32(strArr[3]);
            model.InsuType = strArr[4];//TakafulType
            model.DocType = strArr[5];
            model.RecordType = strArr[6];
            model.Year = strArr[7];
            model.IssueCount = strArr[8];
            model.EndorsementNo = strArr[9];
            model.ApplicationId = strArr[10];
            model.DocNo = strArr[11];
            return model;
        }

        /// <summary>
        /// Checks that the document's current status is flagged TOP_UP_TAG='Y' in the status setup
        /// for its org, and throws CustomException otherwise. If the status has no setup row, it is
        /// rejected too.
        /// </summary>
        public static void CheckValidStatusForTopUpRequest(DocumentHeaderModelILAS docObj, OracleCommand command)
        {

            OracleParameter[] queryParams = { 
                  new OracleParameter("ORG_ID", docObj.OrgId),
                  new OracleParameter("STATUS_CODE", docObj.DocStatus)                                     
            };
            StringBuilder qry = new StringBuilder("select 'y' from IL_DOC_STATUS_SETUP_T where ORG_ID = :ORG_ID and STATUS_CODE = :STATUS_CODE and TOP_UP_TAG='Y' ");
            DataTable dt = DB.ExecuteQuery(qry.ToString(), queryParams, command);
            bool CpVal = dt.Rows.Count > 0;
            if (!CpVal)
                throw new CustomException("Not a Valid PMD Status for Top Up Request");
        }

        /// <summary>
        /// Joins "alias1.COL=alias2.COL" for every column from GetPKCols with " and ". For example,
        /// aliases h and d with ORG_ID and BRANCH_ID give "h.ORG_ID=d.ORG_ID and
        /// h.BRANCH_ID=d.BRANCH_ID". An empty list yields an empty string.
        /// </summary>
        public static String GetRelationWhere(String alias1, String alias2)
        {
            List<String> PKCols = GetPKCols();
            List<String> strconds = new List<string>();
            foreach (String col in PKCols)
            {
                strconds.Add(new StringBuilder("").Append(alias1).Append(".").Append(col).Append("=").Append(alias2).Append(".").Append(col).ToString());
            }
            return String.Join(" and ", strconds);
        }

        /// <summary>
        /// Same join condition, built over the twelve group health key columns.
        /// </summary>
        public static String GetGroupHealthRelationWhere(String alias1, String alias2)
        {
            List<String> PKCols = GetGroupHealthPKCols();
            List<String> strconds = new List<string>();
            foreach (String col in PKCols)
            {
                strconds.Add(new StringBuilder("").Append(alias1).Append(".").Append(col).Append("=").Append(alias2).Append(".").Append(col).ToString());
            }
            return String.Join(" and ", strconds);
        }

        public static String[] GetGroupHealthPKColsArray()
        {
            // A new array is built on each call, so a caller may change the returned array without
            // affecting later calls.
            String[] PKColsGroupHealthArray = { 
                                "ORG_ID",
                                "BRANCH_ID",                                                                                                         
                                "PRODUCT_CODE",
                                "SUB_PRODUCT_CODE",
                                "TAKAFUL_TYPE",                                
                                "DOCUMENT_TYPE",
                                "RECORD_TYPE",
                                "DOCUMENT_YEAR",
                                "ISSUE_COUNT",
                                "ENDORSEMENT_NO",                                                                 
                                "APPLICATION_ID",
                                "DOCUMENT_NO",
                              };
            return PKColsGroupHealthArray;
        }

        public static List<String> GetGroupHealthPKCols()
        {
            return GetGroupHealthPKColsArray().ToList();
        }

        /// <summary>
        /// Leaves out ENDORSEMENT_NO and ISSUE_COUNT, so rows from any issue or endorsement of the
        /// same document match one another.
        /// </summary>
        public static String GetRelationWhereWithoutIssueCountAndEndorsementNo(String alias1, String alias2)
        {
            List<String> PKCols = GetPKCols();
            List<String> strconds = new List<string>();
            foreach (String col in PKCols)
            {
                if (col == "ENDORSEMENT_NO" || col == "ISSUE_COUNT")
                    continue;
                strconds.Add(new StringBuilder("").Append(alias1).Append(".").Append(col).Append("=").Append(alias2).Append(".").Append(col).ToString());
            }
            return String.Join(" and ", strconds);
        }
        /// <summary>
        /// Expects the header row to exist. If the query returns no row, Rows[0] throws, and a null
        /// DOC_REFERENCE_NO comes back as an empty string.
        /// </summary>
        public static String GetDocRefNo(DocumentHeaderModelILAS model, OracleCommand command)
        {
            String qry = "select DOC_REFERENCE_NO FROM IL_DOC_HEADER_T " + DB.GetWhereFromParam(model.GetWhereParams);
            return DB.ExecuteQuery(qry, model.GetWhereParams, command).Rows[0][0].ToString();
        }
    }
}
