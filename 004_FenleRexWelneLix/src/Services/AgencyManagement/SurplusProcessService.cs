/*
 * Stores and computes surplus distribution runs. Each run is a header row in
 * IL_DOC_SURPLUS_PROCESS_HD_T, and its per-document shares are detail rows in
 * IL_DOC_SURPLUS_PROCESS_DTL_T. SaveProcessMaster and UpdateProcessMaster validate the model and
 * write the header. Both then call SaveProcessChild on the same OracleCommand, which pulls the
 * period's unit allocation totals through GetUnitAllocationTransactions and splits TotalAmount
 * across documents in proportion to their share. The model is mutated along the way (ProcessId
 * after insert, IsEditMode before update), and SaveProcessChild depends on those values. The
 * remaining methods read headers, details and flags back, toggle the lock and post flags, and load
 * a run with its documents through the static GetDocObj.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Services;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    /// <summary>
    /// Instance methods hold no fields and share no state apart from the model objects passed in
    /// and the command handed between them inside a transaction.
    /// </summary>
    public class SurplusProcessService
    {
        // Get DataLookup for WebGrid
        public DataTable GetLookUp(SurplusProcessSearchDTO model)
        {
            // The reserve word selects which application's parameter setup supplies the
            // payment-mode descriptions joined in below.
            string GeneralAppId = CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID");
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));

            StringBuilder StrQry = new StringBuilder(" SELECT  ");
            StrQry.Append(" APPT.ORG_ID,APPT.PROCESS_ID"); 
            StrQry.Append(" ,TO_CHAR(APPT.AS_AT_DATE,'dd-MM-yyyy') AS_A_DATE");
            StrQry.Append(" ,TO_CHAR(APPT.PROCESS_DATE,'dd-MM-yyyy') PROCESS_DATE_NEW");
            StrQry.Append(" , gp.DESCRIPTION PAYMENT_FREQUENCY, APPT.PAYMENT_MODE, APPT.TOTAL_AMOUNT ");
            // NVL maps never-set flags to 'N', so callers always see Y or N rather than null.
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.LOCK_FLAG,'N') LOCK_FLAG ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.POST_FLAG,'N') POST_FLAG ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.PROCESS_TAG,'N') PROCESS_TAG ");
            StrQry.Append("  FROM IL_DOC_SURPLUS_PROCESS_HD_T APPT  ");
            StrQry.Append(" ,GEN_PARAM_SETUPHD_T g ,GEN_PARAM_SETUP_DTL_T gp ");
            StrQry.Append("  WHERE APPT.ORG_ID = :ORG_ID");
            StrQry.Append(" and gp.ABBREVIATION = APPT.PAYMENT_MODE ");
            StrQry.Append(" AND g.ORG_ID = APPT.ORG_ID ");
            StrQry.Append("	AND gp.ORG_ID = g.ORG_ID  AND gp.SETUP_ID = g.SETUP_ID ");
            // The joins to the parameter setup tables are inner joins, so a header whose
            // PAYMENT_MODE has no matching 'PAYMENT MODE' abbreviation is left out of the grid.
            StrQry.Append(" and g.SETUP_NAME='PAYMENT MODE' AND g.APPLICATION_ID  = '" + GeneralAppId + "' ");

            // The date range is applied only when both ends are given; with one or neither, every
            // header of the organisation is returned. The strings are parsed by Oracle with the
            // DD_MM_YYYY format.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                parameters.Add(new OracleParameter("FROM_DT", model.FromDate));
                parameters.Add(new OracleParameter("TO_DT", model.ToDate));
                StrQry.Append(" AND APPT.AS_AT_DATE BETWEEN TO_DATE(:FROM_DT,'" + DateFormats.DD_MM_YYYY + "') AND TO_DATE(:TO_DT,'" + DateFormats.DD_MM_YYYY + "')");
            }

            return DB.ExecuteQuery(StrQry.ToString(), parameters.ToArray());
        }
        // Function is use to Lock and UnLock
        public string UpdateProcessFlag(CommonParamsDataModel model)
        {
            // These three locals are filled by the switch and captured by the delegate below, so
            // the delegate and the returned message see the same values.
            string RecordDate = null;
            string RecordBy = null;
            string FlagType = null;
            // An unknown RecordType leaves all three null; the delegate then throws on RecordBy,
            // and the return statement is never reached.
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

            var transaction = new TransactionHandler();
            // The body runs through TransactionHandler with its supplied command, so the update
            // uses that handler's connection.
            TransactionHandler.TransactionBody m = delegate (OracleCommand command)
            {
                if (model.RecordType == "POST_FLAG")
                {
                    FlagType = "Posted";
                }
                // A DocType of "N" selects the "Un Locked" message for either record type, because
                // it overrides the value set by the switch.
                if (model.DocType == "N")
                    FlagType = "Un Locked";

                if (RecordBy == null)
                    throw new CustomException("Invalid Record Type");

                // Parameter names serve as column names for DB.UpdateRecord. The column named by
                // RecordType gets DocType, and the matching _BY and _DATE columns get the current
                // user and time.
                OracleParameter[] values = { new OracleParameter(model.RecordType, model.DocType),
                                             new OracleParameter(RecordBy, UserGlobals.GetUserName()),
                                             new OracleParameter(RecordDate, DateTime.Now) };
                OracleParameter[] whereParams = { new OracleParameter("ORG_ID", model.OrgId),
                                                  new OracleParameter("PROCESS_ID", model.ProcessTypeId) };

                DB.UpdateRecord("IL_DOC_SURPLUS_PROCESS_HD_T", values, whereParams, command);
            };

            transaction.ExecuteTransaction(m);

            // The message is built from FlagType after the transaction, so it reflects any change
            // the delegate made.
            return "Record Has Been " + FlagType;
        }
        /// <summary>
        /// Returns one row per first-issue document, holding the sum of its regular contribution
        /// PIA_AMOUNT over the period that ends at the as-at date. The period length is set by the
        /// payment mode. An optional command lets SaveProcessChild run it inside its transaction.
        /// </summary>
        public DataTable GetUnitAllocationTransactions(SurplusProcessSearchDTO model, OracleCommand command = null)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId),
                                             new OracleParameter("ALLOCATION_TYPE", DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION) };

            // The month offset is negative so AddMonths steps back from the as-at date. A payment
            // mode matching none of the four flags keeps 0, which reduces the window to the as-at
            // day alone.
            int _monthCount = 0;
            PaymentModeDataModel dmPayMode = new PaymentModeDataModel(model.PaymentMode);
            if (dmPayMode.IsPaymentModeAnnual)
                _monthCount = -12;
            else if (dmPayMode.IsPaymentModeHalfYearly)
                _monthCount = -6;
            else if (dmPayMode.IsPaymentModeQuarterly)
                _monthCount = -3;
            else if (dmPayMode.IsPaymentModeMonthly)
                _monthCount = -1;
            // AddMonths clamps to the month's last day, so an as-at date on the 31st with a
            // monthly mode starts the window on the 30th of a 30-day month. The .Value call
            // assumes the as-at string converted to a date.
            string _fromDate = model.AsAtDate.ToDateTime("dd/MM/yyyy").Value.AddMonths(_monthCount).ToString("dd/MM/yyyy");
            string _toDate = model.AsAtDate.ToDateTime("dd/MM/yyyy").Value.ToString("dd/MM/yyyy");

            StringBuilder StrQry = new StringBuilder("select  ");

            StrQry.Append(" doc_header.DOC_REFERENCE_KEY, doc_header.MASTER_REF_NO, sum(PIA_AMOUNT) PIA_AMOUNT ");
            StrQry.Append("  ");
            StrQry.Append(" from IL_DOC_HEADER_T doc_header ");
            // The join condition between header and allocation detail comes from
            // DocHeaderUtilityILAS rather than being written here.
            StrQry.Append(" inner join IL_DOC_ALLOCATIONDTL_T a on (" + DocHeaderUtilityILAS.GetRelationWhere("doc_header", "a") + ")");
            // Because the WHERE clause later requires doc_status.SURPLUS_TAG='Y', documents with
            // no matching status row are dropped despite this outer join.
            StrQry.Append(" left outer join IL_DOC_STATUS_SETUP_T doc_status on(doc_header.ORG_ID = doc_status.ORG_ID and doc_header.UNDWT_STATUS = doc_status.STATUS_CODE), ");
            StrQry.Append(" IL_ALLOC_TRANS_TYPE_T b, IL_ALLOC_TYPE_SETUP_T alloc_type  ");
            // This emits the WHERE on alias a for ORG_ID and ALLOCATION_TYPE, which is why every
            // following condition begins with "and".
            StrQry.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            StrQry.Append(" and trunc(a.TRANSACTION_DATE) between ");
            StrQry.Append(" to_date('" + _fromDate + "','" + DateFormats.DD_MM_YYYY + "') ");
            StrQry.Append(" and ");
            StrQry.Append(" to_date('" + _toDate + "','" + DateFormats.DD_MM_YYYY + "') ");
            // ENDORSEMENT_NO=0 and ISSUE_COUNT=1 keep only the original issue of each document.
            // The NVL tests below exclude reversed lines and reversal sub-serials.
            StrQry.Append(" and doc_header.ENDORSEMENT_NO=0 and doc_header.ISSUE_COUNT = 1 ");
            StrQry.Append(" and " + DBSyntax.NVL + "(a.REVERSAL_TAG,'N')='N' ");
            StrQry.Append(" and " + DBSyntax.NVL + "(a.SUB_SERIAL_NO_REV,0)=0 ");
            StrQry.Append(" and b.SURPLUS_TAG='Y' and doc_status.SURPLUS_TAG='Y' ");
            StrQry.Append(" and a.ORG_ID = b.ORG_ID  ");
            StrQry.Append(" and a.TRANSACTION_TYPE = b.TYPE_CODE ");
            StrQry.Append(" and a.ORG_ID = alloc_type.ORG_ID  ");
            StrQry.Append(" and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE ");
            // Grouping by reference key and master number produces one summed PIA_AMOUNT per
            // document. Ordering by MASTER_REF_NO fixes the order in which SaveProcessChild
            // assigns serial numbers.
            StrQry.Append(" group by doc_header.DOC_REFERENCE_KEY, doc_header.MASTER_REF_NO ");
            StrQry.Append(" order by doc_header.MASTER_REF_NO ");


            return DB.ExecuteQuery(StrQry.ToString(), parameters, command);
        }

        /// <summary>
        /// Returns the header of one run, matched by organisation and process id, with the same
        /// columns as GetLookUp. AS_A_DATE comes back as dd/mm/yyyy here, whereas the grid lookup
        /// uses dashes.
        /// </summary>
        public DataTable GetHeaderSelectedInfo(SurplusProcessSearchDTO model)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId),
                                             new OracleParameter("PROCESS_ID", model.ProcessId) };

            string GeneralAppId = CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID");
            StringBuilder StrQry = new StringBuilder(" SELECT  ");
            StrQry.Append(" APPT.ORG_ID,APPT.PROCESS_ID");
            StrQry.Append(" ,TO_CHAR(APPT.AS_AT_DATE,'dd/mm/yyyy') AS_A_DATE");
            StrQry.Append(" ,TO_CHAR(APPT.PROCESS_DATE,'dd-MM-yyyy') PROCESS_DATE_NEW");
            StrQry.Append(" , gp.DESCRIPTION PAYMENT_FREQUENCY, APPT.PAYMENT_MODE, APPT.TOTAL_AMOUNT ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.LOCK_FLAG,'N') LOCK_FLAG ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.POST_FLAG,'N') POST_FLAG ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.PROCESS_TAG,'N') PROCESS_TAG ");
            StrQry.Append("  FROM IL_DOC_SURPLUS_PROCESS_HD_T APPT  ");
            StrQry.Append(" ,GEN_PARAM_SETUPHD_T g ,GEN_PARAM_SETUP_DTL_T gp ");
            StrQry.Append(DB.GetWhereFromParamWithAlias(parameters, "APPT"));
            StrQry.Append(" and gp.ABBREVIATION = APPT.PAYMENT_MODE ");
            StrQry.Append(" AND g.ORG_ID = APPT.ORG_ID ");
            StrQry.Append("	AND gp.ORG_ID = g.ORG_ID  AND gp.SETUP_ID = g.SETUP_ID ");
            StrQry.Append(" and g.SETUP_NAME='PAYMENT MODE' AND g.APPLICATION_ID  = '" + GeneralAppId + "' ");

            return DB.ExecuteQuery(StrQry.ToString(), parameters);
        }
        /// <summary>
        /// Reads the stored detail rows of one run; it uses model.ProcessId, whereas CheckFlag and
        /// PreloadMasterValues use model.PROCESS_ID.
        /// </summary>
        public DataTable GetSurplusDetail(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId) , 
                                             new OracleParameter("PROCESS_ID",model.ProcessId)};
            StringBuilder strQry = new StringBuilder();
            strQry.Append("SELECT a.DOC_REFERENCE_KEY, a.DOC_REFERENCE_NO, a.PIA_AMOUNT ");
            strQry.Append(" , a.PTF_AMOUNT, a.SURPLUS_AMOUNT, a.SURPLUS_RATIO, SURPLUS_AMOUNT_TOTAL ");
            strQry.Append(" from IL_DOC_SURPLUS_PROCESS_DTL_T a ");
            strQry.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            return DB.ExecuteQuery(strQry.ToString(), parameters);
        }
        /// <summary>
        /// Creates a new run. It rejects a duplicate organisation and as-at date, validates the
        /// fields, takes the next process id, inserts the header, then computes and inserts the
        /// detail rows, all on the one command supplied by TransactionHandler.
        /// </summary>
        public void SaveProcessMaster(SurplusProcessSearchDTO model)
        {
            string Message = "";
            int MaxProcessId = 0;
            var transaction = new TransactionHandler();
            TransactionHandler.TransactionBody obj = delegate (OracleCommand command)
            {
                // CheckSameRecordExit returns true when no header exists yet, so false here means
                // a run for this organisation and as-at date is already stored.
                if (CheckSameRecordExit(model, command) == false)
                {
                    Message = "Same Parameter Record Already Exits";
                    throw new CustomException(Message);
                }

                CheckMandatoryFields(model);
                CheckAsAtDate(model);

                OracleParameter[] orgParameters = { new OracleParameter("ORG_ID", model.OrgId) };
                // The next id is one above the organisation's highest. NVL turns the null MAX of
                // an organisation with no runs into 0, so its first run gets id 1.
                var query = new StringBuilder("SELECT NVL(MAX(PROCESS_ID),0) + 1 AS PROCESS_ID ");
                query.Append(" FROM IL_DOC_SURPLUS_PROCESS_HD_T WHERE ORG_ID=:ORG_ID");
                DataTable dtMaxProcess = DB.ExecuteQuery(query.ToString(), orgParameters, command);
                // MaxProcessId stays 0 only if the query returns no rows.
                if (dtMaxProcess.Rows.Count > 0)
                    MaxProcessId = dtMaxProcess.Rows[0][0].ToString().ToInt32();
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                parameters.Add(new OracleParameter("PROCESS_ID", MaxProcessId));
                parameters.Add(new OracleParameter("AS_AT_DATE", model.AsAtDate.ToDateTime("dd/MM/yyyy")));
                parameters.Add(new OracleParameter("PROCESS_DATE", model.ProcessDate.ToDateTime("dd/MM/yyyy")));
                parameters.Add(new OracleParameter("PAYMENT_MODE", model.PaymentMode));
                parameters.Add(new OracleParameter("TOTAL_AMOUNT", model.TotalAmount));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("IL_DOC_SURPLUS_PROCESS_HD_T", parameters.ToArray(), command);
                // SaveProcessChild and GetUnitAllocationTransactions read ProcessId from the
                // model, so it must be set to the new id before the child rows are written.
                model.ProcessId = MaxProcessId;
                SaveProcessChild(model, command);
            };
            transaction.ExecuteTransaction(obj);
        }

        /// <summary>
        /// Returns false when any locked header of the organisation has an as-at date later than
        /// the given one, and true otherwise. The date goes to Oracle as the raw string and is
        /// parsed with DD_MM_YYYY.
        /// </summary>
        public bool CheckAsDate(SurplusProcessSearchDTO model)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId),
                                             new OracleParameter("AS_AT_DATE", model.AsAtDate) };
            var query = new StringBuilder("SELECT ");
            query.Append(" AS_AT_DATE ");
            query.Append(" FROM IL_DOC_SURPLUS_PROCESS_HD_T ");
            query.Append(" WHERE LOCK_FLAG='Y' ");
            query.Append(" AND ORG_ID = :ORG_ID ");
            query.Append(" AND AS_AT_DATE > TO_DATE(:AS_AT_DATE, '" + DateFormats.DD_MM_YYYY + "')");
            DataTable dtMaxProcess = DB.ExecuteQuery(query.ToString(), parameters);
            if (dtMaxProcess.Rows.Count > 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// MAX yields one row even when the organisation has no runs; PROCESS_ID is then null.
        /// </summary>
        public DataTable GetProcessId(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId) };
            StringBuilder StrQry = new StringBuilder();
            StrQry.Append("SELECT MAX(PROCESS_ID) PROCESS_ID FROM IL_DOC_SURPLUS_PROCESS_HD_T WHERE ORG_ID =:ORG_ID");
            return DB.ExecuteQuery(StrQry.ToString(), parameters);
        }

        /// <summary>
        /// Returns true when no header matches the organisation and as-at date. Here the date is
        /// bound as a converted DateTime, not as a string.
        /// </summary>
        public bool CheckSameRecordExit(SurplusProcessSearchDTO model, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId) ,
                                             new OracleParameter("AS_AT_DATE",model.AsAtDate.ToDateTime("dd/MM/yyyy"))};
            StringBuilder StrQry = new StringBuilder("SELECT 'y' FROM  IL_DOC_SURPLUS_PROCESS_HD_T ");
            StrQry.Append(DB.GetWhereFromParam(parameters));
            DataTable dt = DB.ExecuteQuery(StrQry.ToString(), parameters, command);
            return (dt.Rows.Count == 0);
        }
        /// <summary>
        /// Removes every detail row of the run identified by the model's organisation and process
        /// id, leaving the header in place.
        /// </summary>
        public void DeleteProcessChild(SurplusProcessSearchDTO model)
        {
            var transaction = new TransactionHandler();
            TransactionHandler.TransactionBody obj = delegate (OracleCommand command)
            {
                DeleteRecord(model, command);
            };
            transaction.ExecuteTransaction(obj);
        }
        /// <summary>
        /// Equal dates pass; only an as-at date later than the process date throws. Both strings
        /// must convert with dd/MM/yyyy for .Value to succeed.
        /// </summary>
        public void CheckAsAtDate(SurplusProcessSearchDTO model)
        {
            string AsAtDate = model.AsAtDate;
            string ProcessDate = model.ProcessDate;
            DateTime dtAsAtDate = AsAtDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime dtProcessDate = ProcessDate.ToDateTime("dd/MM/yyyy").Value;
            if (dtAsAtDate > dtProcessDate)
            {
                throw new CustomException("As at Date must be Less than or equal to Process Date");
            }
        }
        /// <summary>
        /// Checks run in order, and the first empty field throws, so only one message is reported
        /// at a time.
        /// </summary>
        public void CheckMandatoryFields(SurplusProcessSearchDTO model)
        {
            if (string.IsNullOrEmpty(model.AsAtDate))
                throw new CustomException("Please Select As At Date.");
            if (string.IsNullOrEmpty(model.ProcessDate))
                throw new CustomException("Please Select Process Date.");
            if (string.IsNullOrEmpty(model.PaymentMode))
                throw new CustomException("Please Select Payment Mode");
            // Only an exact zero is rejected; a negative TotalAmount passes this check.
            if (model.TotalAmount == 0)
                throw new CustomException("Total Amount can not be 0");
        }
        /// <summary>
        /// Rewrites the header of an existing run and regenerates its detail rows in one
        /// transaction, after the same field and date checks as a new run.
        /// </summary>
        public void UpdateProcessMaster(SurplusProcessSearchDTO model)
        {
            var transaction = new TransactionHandler();
            TransactionHandler.TransactionBody obj = delegate (OracleCommand command)
            {
                // These two parameters form the WHERE of the update. The list below holds the new
                // column values, which also repeat ORG_ID and PROCESS_ID.
                OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId) ,
                                             new OracleParameter("PROCESS_ID",model.ProcessId)};
                CheckMandatoryFields(model);
                CheckAsAtDate(model);
                List<OracleParameter> oracleParameters = new List<OracleParameter>();
                oracleParameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                oracleParameters.Add(new OracleParameter("PROCESS_ID", model.ProcessId));
                oracleParameters.Add(new OracleParameter("AS_AT_DATE", model.AsAtDate.ToDateTime("dd/MM/yyyy")));
                oracleParameters.Add(new OracleParameter("PROCESS_DATE", model.ProcessDate.ToDateTime("dd/MM/yyyy")));
                oracleParameters.Add(new OracleParameter("PAYMENT_MODE", model.PaymentMode));
                oracleParameters.Add(new OracleParameter("TOTAL_AMOUNT", model.TotalAmount));
                oracleParameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                oracleParameters.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                DB.UpdateRecord("IL_DOC_SURPLUS_PROCESS_HD_T", oracleParameters.ToArray(), parameters, command);
                // Setting IsEditMode makes SaveProcessChild delete the old detail rows first, so
                // the regenerated rows do not collide with the existing serial numbers.
                model.IsEditMode = true;
                SaveProcessChild(model, command);
            };
            transaction.ExecuteTransaction(obj);
        }
        /// <summary>
        /// The table starts empty and is replaced by the header query when the delegate runs.
        /// </summary>
        public DataTable GetProcessMaster(SurplusProcessSearchDTO model)
        {
            DataTable _responseDataTable = new DataTable();
            var transaction = new TransactionHandler();
            TransactionHandler.TransactionBody obj = delegate (OracleCommand command)
            {
                _responseDataTable = GetHeaderSelectedInfo(model);
            };
            transaction.ExecuteTransaction(obj);
            return _responseDataTable;
        }

        /// <summary>
        /// SELECT * returns all detail columns in SERIAL_NO order, which is the order
        /// SaveProcessChild inserted them.
        /// </summary>
        public DataTable GetChildRecords(SurplusProcessSearchDTO model)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId) ,
                                             new OracleParameter("PROCESS_ID",model.ProcessId)};
            StringBuilder StrQry = new StringBuilder("SELECT * from IL_DOC_SURPLUS_PROCESS_DTL_T ");
            StrQry.Append(DB.GetWhereFromParam(parameters));
            StrQry.Append(" ORDER BY SERIAL_NO");
            return DB.ExecuteQuery(StrQry.ToString(), parameters);
        }

        //Delete table if already exits before add and update 
        private void DeleteRecord(SurplusProcessSearchDTO model, OracleCommand command)
        {
            // Deletes all detail rows of the run on the caller's command, so it becomes part of
            // the caller's transaction.
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId) ,
                                             new OracleParameter("PROCESS_ID",model.ProcessId)};
            DB.DeleteRecord("IL_DOC_SURPLUS_PROCESS_DTL_T", parameters, command);
        }
        /// <summary>
        /// Splits model.TotalAmount across the period's documents. Each document gets PTF = PIA ×
        /// 0.55 rounded to 6 places, and its ratio is its PTF over the sum of all PTFs, rounded to
        /// 4 places. For example, PIA 1000 and 3000 give PTF 550 and 1650 out of 2200, ratios 0.25
        /// and 0.75, and with a total of 400 the surplus amounts are 100 and 300.
        /// </summary>
        public void SaveProcessChild(SurplusProcessSearchDTO model, OracleCommand command)
        {
            // In edit mode the run's old detail rows are removed first, because the loop below
            // always restarts serials at 1.
            if (model.IsEditMode)
                DeleteRecord(model, command);
            int SerialNo = 1;
            double ActualAmount = 0;
            double TakafulOperatorShare = 0.55;
            DataTable unitAllocationTransactionDtTbl = GetUnitAllocationTransactions(model, command);
            // A first pass is needed because each ratio depends on the sum of every document's
            // PTF. Summing the already rounded values keeps that sum equal to the sum of the
            // stored PTF_AMOUNT values.
            foreach (DataRow dr in unitAllocationTransactionDtTbl.Rows)
            {
                ActualAmount = ActualAmount + RoundingExtensions.Round(dr["PIA_AMOUNT"].ToString().ToDouble() * TakafulOperatorShare, 6);
            }

            // With no allocation rows, nothing is inserted and the run has a header only.
            foreach (DataRow dr in unitAllocationTransactionDtTbl.Rows)
            {
                double _PTF = RoundingExtensions.Round(dr["PIA_AMOUNT"].ToString().ToDouble() * TakafulOperatorShare, 6);
                // Rounding the ratio to 4 places means the amounts need not add up exactly to
                // TotalAmount. Three equal documents each get 0.3333, so together they receive
                // 0.9999 of the total.
                double _SurplusRatio = RoundingExtensions.Round(_PTF / ActualAmount, 4);
                double _SurplusAmount = RoundingExtensions.Round(model.TotalAmount * _SurplusRatio, 6);
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                parameters.Add(new OracleParameter("PROCESS_ID", model.ProcessId));
                parameters.Add(new OracleParameter("SERIAL_NO", SerialNo));
                parameters.Add(new OracleParameter("DOC_REFERENCE_NO", dr["MASTER_REF_NO"].ToString()));
                parameters.Add(new OracleParameter("DOC_REFERENCE_KEY", dr["DOC_REFERENCE_KEY"].ToString()));
                parameters.Add(new OracleParameter("PIA_AMOUNT", dr["PIA_AMOUNT"].ToString().ToDouble()));
                parameters.Add(new OracleParameter("PTF_AMOUNT", _PTF));
                parameters.Add(new OracleParameter("SURPLUS_RATIO", _SurplusRatio));
                parameters.Add(new OracleParameter("SURPLUS_AMOUNT", _SurplusAmount));
                // SURPLUS_AMOUNT_TOTAL stores the summed PTF, not model.TotalAmount, and it is the
                // same for every row of the run.
                parameters.Add(new OracleParameter("SURPLUS_AMOUNT_TOTAL", ActualAmount));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                DB.InsertRecord("IL_DOC_SURPLUS_PROCESS_DTL_T", parameters.ToArray(), command);

                // Serial numbers follow the query's MASTER_REF_NO order and are contiguous from 1
                // within the run.
                SerialNo++;
            }
        }

        /// <summary>
        /// Reads a single flag column of one header. The column name is concatenated into the SQL,
        /// so the switch lets only the three known flag names through and throws on anything else.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId) ,
                                             new OracleParameter("PROCESS_ID",model.PROCESS_ID)};
            string FlagColumn;
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                case "POST_FLAG":
                case "PROCESS_TAG":
                    FlagColumn = model.RecordType;
                    break;
                default:
                    throw new CustomException("Invalid Record Type");
            }
            StringBuilder StrQry = new StringBuilder("Select " + FlagColumn + " FROM IL_DOC_SURPLUS_PROCESS_HD_T ");
            StrQry.Append(DB.GetWhereFromParam(parameters));
            return DB.ExecuteQuery(StrQry.ToString(), parameters);
        }

        /// <summary>
        /// Loads the header for editing. It matches GetHeaderSelectedInfo except that it takes
        /// model.PROCESS_ID and formats both dates with slashes.
        /// </summary>
        public DataTable PreloadMasterValues(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.OrgId) ,
                                             new OracleParameter("PROCESS_ID",model.PROCESS_ID)};

            string GeneralAppId = CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID");
            StringBuilder StrQry = new StringBuilder(" SELECT  ");
            StrQry.Append(" APPT.ORG_ID,APPT.PROCESS_ID");
            // Slash-formatted dates here match the dd/MM/yyyy pattern used when the model's dates
            // are converted back on save.
            StrQry.Append(" ,TO_CHAR(APPT.AS_AT_DATE,'dd/mm/yyyy') AS_A_DATE");
            StrQry.Append(" ,TO_CHAR(APPT.PROCESS_DATE,'dd/MM/yyyy') PROCESS_DATE_NEW");
            StrQry.Append(" , gp.DESCRIPTION PAYMENT_FREQUENCY, APPT.PAYMENT_MODE, APPT.TOTAL_AMOUNT ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.LOCK_FLAG,'N') LOCK_FLAG ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.POST_FLAG,'N') POST_FLAG ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.PROCESS_TAG,'N') PROCESS_TAG ");
            StrQry.Append("  FROM IL_DOC_SURPLUS_PROCESS_HD_T APPT  ");
            StrQry.Append(" ,GEN_PARAM_SETUPHD_T g ,GEN_PARAM_SETUP_DTL_T gp ");
            StrQry.Append(DB.GetWhereFromParamWithAlias(parameters, "APPT"));
            StrQry.Append(" and gp.ABBREVIATION = APPT.PAYMENT_MODE ");
            StrQry.Append(" AND g.ORG_ID = APPT.ORG_ID ");
            StrQry.Append("	AND gp.ORG_ID = g.ORG_ID  AND gp.SETUP_ID = g.SETUP_ID ");
            StrQry.Append(" and g.SETUP_NAME='PAYMENT MODE' AND g.APPLICATION_ID  = '" + GeneralAppId + "' ");
            return DB.ExecuteQuery(StrQry.ToString(), parameters);
        }




        /// <summary>
        /// Delegates to the string overload using the model's ORG_ID and PROCESS_ID.
        /// </summary>
        public static SurplusProcessDataModel GetDocObj(SurplusProcessDataModel model, OracleCommand command = null)
        {
            return GetDocObj(model.ORG_ID, model.PROCESS_ID, command);
        }
        /// <summary>
        /// Builds a run object from its header and detail rows. ORG_ID and PROCESS_ID are always
        /// set from the arguments, even when no header is found, so callers must not take a
        /// returned object as proof that the run exists.
        /// </summary>
        public static SurplusProcessDataModel GetDocObj(string OrgId, string ProcessId, OracleCommand command = null)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", OrgId),
                                             new OracleParameter("PROCESS_ID", ProcessId) };

            string GeneralAppId = CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID");
            StringBuilder StrQry = new StringBuilder(" SELECT  ");
            StrQry.Append(" APPT.ORG_ID,APPT.PROCESS_ID");
            StrQry.Append(" ,TO_CHAR(APPT.AS_AT_DATE,'dd/mm/yyyy') AS_A_DATE");
            StrQry.Append(" ,TO_CHAR(APPT.PROCESS_DATE,'dd-MM-yyyy') PROCESS_DATE_NEW");
            StrQry.Append(" , gp.DESCRIPTION PAYMENT_FREQUENCY, APPT.PAYMENT_MODE, APPT.TOTAL_AMOUNT ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.LOCK_FLAG,'N') LOCK_FLAG ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.POST_FLAG,'N') POST_FLAG ");
            StrQry.Append(" , " + DBSyntax.NVL + "(APPT.PROCESS_TAG,'N') PROCESS_TAG ");
            StrQry.Append("  FROM IL_DOC_SURPLUS_PROCESS_HD_T APPT  ");
            StrQry.Append(" ,GEN_PARAM_SETUPHD_T g ,GEN_PARAM_SETUP_DTL_T gp ");
            StrQry.Append(DB.GetWhereFromParamWithAlias(parameters, "APPT"));
            StrQry.Append(" and gp.ABBREVIATION = APPT.PAYMENT_MODE ");
            StrQry.Append(" AND g.ORG_ID = APPT.ORG_ID ");
            StrQry.Append("	AND gp.ORG_ID = g.ORG_ID  AND gp.SETUP_ID = g.SETUP_ID ");
            StrQry.Append(" and g.SETUP_NAME='PAYMENT MODE' AND g.APPLICATION_ID  = '" + GeneralAppId + "' ");

            DataTable dt = DB.ExecuteQuery(StrQry.ToString(), parameters, command);

            // TOTAL_AMOUNT, AS_AT_DATE and Details are filled only when the header query returns a
            // row; otherwise they keep the model's defaults.
            SurplusProcessDataModel rtnObject = new SurplusProcessDataModel();
            rtnObject.ORG_ID = OrgId;
            rtnObject.PROCESS_ID = ProcessId;
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                rtnObject.TOTAL_AMOUNT = Convert.ToDouble(dr["TOTAL_AMOUNT"].ToString());
                rtnObject.AS_AT_DATE = dr["AS_A_DATE"].ToString();

                // A new parameter array is built for the detail query rather than reusing the one
                // already bound to the header query.
                parameters = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
                                             new OracleParameter("PROCESS_ID", ProcessId)};
                List<SurplusProcessDetailDataModel> lstData = new List<SurplusProcessDetailDataModel>();
                StrQry = new StringBuilder(" select SERIAL_NO, SURPLUS_AMOUNT, DOC_REFERENCE_KEY ");
                StrQry.Append(" from IL_DOC_SURPLUS_PROCESS_DTL_T ");
                StrQry.Append(DB.GetWhereFromParam(parameters));
                dt = DB.ExecuteQuery(StrQry.ToString(), parameters, command);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        // Detail rows without a reference key are skipped, so Details can hold
                        // fewer entries than the table has rows for the run.
                        if (string.IsNullOrEmpty(item["DOC_REFERENCE_KEY"].ToString()))
                            continue;
                        SurplusProcessDetailDataModel thisObject = new SurplusProcessDetailDataModel()
                        {
                            SERIAL_NO = item["SERIAL_NO"].ToString().ToInt32(),
                            SURPLUS_AMOUNT = item["SURPLUS_AMOUNT"].ToString().ToDouble(),
                            doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(item["DOC_REFERENCE_KEY"].ToString())
                        };
                        lstData.Add(thisObject);
                    }
                    // Details is assigned only when at least one detail row exists, even if every
                    // row was skipped, in which case it becomes an empty array.
                    rtnObject.Details = lstData.ToArray();
                }
            }


            return rtnObject;
        }



        /// <summary>
        /// Marks a run as processed on the caller's command. It sets PROCESS_TAG to Y, records the
        /// user, and overwrites PROCESS_DATE with the posting date, which must convert with
        /// dd/MM/yyyy. The rows updated are chosen by the model's GetWhereParams.
        /// </summary>
        public static void UpdateProcessTag(SurplusProcessDataModel model, string PostingDate, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("PROCESS_BY", UserGlobals.GetUserName()),
                                             new OracleParameter("PROCESS_TAG", "Y"),
                                             new OracleParameter("PROCESS_DATE", PostingDate.ToDateTime("dd/MM/yyyy").Value),
                                             new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                                             new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
            };

            DB.UpdateRecord("IL_DOC_SURPLUS_PROCESS_HD_T", parameters, model.GetWhereParams, command);
        }
    }
}
