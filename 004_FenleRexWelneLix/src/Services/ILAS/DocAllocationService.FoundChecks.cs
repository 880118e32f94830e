/*
 * Database lookups and cleanup for one insurance document's allocation records, all run on the
 * caller's OracleCommand so every statement shares its connection and any open transaction. Each
 * query combines the document key filter from DB.GetWhereFromParam with model.GetWhereParams bound
 * as parameters, then adds allocation, transaction and month conditions as literal text. The
 * lookup methods return a key, count or sum from the first row, and return 0 or false when nothing
 * matches, so callers treat 0 as "not found". DeleteData undoes an allocation run and resets
 * header, history and status data. CopyAllocationInstallmentsToDocInstallments rebuilds the
 * document's installment rows from the allocation copies.
 */
using HtmlAgilityPack;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Replaces the document's installment and rider rows with copies of the allocation-side
        /// rows. Source rows are read through the issue-count-one document, and new rows are keyed
        /// with the current model's primary key values. The installments held by the current model
        /// are therefore overwritten by those of the first issue.
        /// </summary>
        public void CopyAllocationInstallmentsToDocInstallments(DocumentHeaderModelILAS model, OracleCommand command)
        {
            DocumentHeaderModelILAS model_inst = model.GetDocOnIssueCountOne(command);

            // Runs before the deletes and copies, and works on the issue-count-one document that
            // the copies below read from.
            CreateInstallmentsOnOldData(model_inst, command);

            // Rider rows are cleared together with the installment rows so that no rider row
            // outlives the installment it belongs to before the copy.
            DB.DeleteRecord("IL_DOC_INST_RIDERS_T", model.GetWhereParams, command);
            DB.DeleteRecord("IL_DOC_INSTALLMENTS_T", model.GetWhereParams, command);

            string PKCols = DocHeaderUtilityILAS.GetPKColsForInsert();
            string PKVAls = DocHeaderUtilityILAS.GetPKValsForInsert(model);

            // The copy filters the source table with model_inst's where parameters and writes
            // PKCols/PKVAls from the current model. Columns returned by
            // GetIgnoredColumnsForInstallment are left out of both copies.
            DocHeaderUtilityILAS.CopyRecordGeneralTwoTables("IL_DOC_INSTALLMENTS_ALLOC_T", "IL_DOC_INSTALLMENTS_T", PKCols,
                PKVAls, model_inst.GetWhereParams, DocHeaderUtilityILAS.GetIgnoredColumnsForInstallment(), command);

            DocHeaderUtilityILAS.CopyRecordGeneralTwoTables("IL_DOC_INST_RIDERS_ALLOC_T", "IL_DOC_INST_RIDERS_T", PKCols,
                PKVAls, model_inst.GetWhereParams, DocHeaderUtilityILAS.GetIgnoredColumnsForInstallment(), command);
        }


        /// <summary>
        /// Undoes an allocation run for a document. Allocation rows, posting tags, status-change
        /// history and message rows are always cleared, and the status is recalculated. When
        /// FromPosting is false, installments, GL matrix values and day-end rows are also removed
        /// and the header's posting fields are reset.
        /// </summary>
        public void DeleteData(DocumentHeaderModelILAS model, bool FromPosting, OracleCommand command)
        {

            // Reloads the document from ReferenceKey and DocType, so every step below uses the
            // stored document rather than the fields the caller filled in. The caller's own object
            // is not changed.
            model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, command, false, true);

            // Child tables are removed before IL_DOC_ALLOCATIONDTL_T and IL_DOC_ALLOCATIONHD_T, so
            // header and detail rows go last.
            DB.DeleteRecord("IL_DOC_COMMISSION_CYCLE_T", model.GetWhereParams, command);

            DB.DeleteRecord("IL_DOC_ALLOC_DTL_BREAKUP_T", model.GetWhereParams, command);
            DB.DeleteRecord("IL_DOC_ALLOC_DTL_CHARGES_T", model.GetWhereParams, command);
            DB.DeleteRecord("IL_DOC_ALLOC_DTL_CHARGES_NEW_T", model.GetWhereParams, command);
            DB.DeleteRecord("IL_DOC_ALLOC_DTL_COMM_T", model.GetWhereParams, command);
            DB.DeleteRecord("IL_DOC_ALLOC_DTL_REINS_T", model.GetWhereParams, command);
            DB.DeleteRecord("IL_DOC_ALLOCATIONDTL_T", model.GetWhereParams, command);
            DB.DeleteRecord("IL_DOC_ALLOCATIONHD_T", model.GetWhereParams, command);



            // Installments stay in place here, but their POSTING_TAG is cleared in both the
            // allocation table and the document table, so they read as unposted again.
            String str = "update IL_DOC_INSTALLMENTS_ALLOC_T set POSTING_TAG=null " + DB.GetWhereFromParam(model.GetWhereParams) + " ";
            DB.ExecuteDML(str, model.GetWhereParams, command);

            str = "update IL_DOC_INSTALLMENTS_T set POSTING_TAG=null " + DB.GetWhereFromParam(model.GetWhereParams) + " ";
            DB.ExecuteDML(str, model.GetWhereParams, command);

            // Only history rows of the status-changed type are removed. Other history entries for
            // the document stay.
            str = "delete from IL_DOC_HISTORY_T " + DB.GetWhereFromParam(model.GetWhereParams) + " and HIST_TYPE='" + ProjectGlobalValues.HISTORY_TYPE_STATUS_CHANGED + "'";
            DB.ExecuteDML(str, model.GetWhereParams, command);

            //email 
            //sms messages delete 
            str = "delete from EMAIL_MESSAGES_T WHERE REF_NO like :REF_NO ";
            // The key is wrapped in % on both sides, so any REF_NO that contains the key matches.
            // For key 123, both 123 and A1234 are deleted.
            DB.ExecuteDML(str, new OracleParameter[] { new OracleParameter("REF_NO", "%" + model.ReferenceKey + "%") }, command);

            str = "delete from SMS_MESSAGES_T WHERE REF_NO like :REF_NO ";
            DB.ExecuteDML(str, new OracleParameter[] { new OracleParameter("REF_NO", "%" + model.ReferenceKey + "%") }, command);


            AllocationProcessDataModel ProcessModel = new AllocationProcessDataModel();
            // The status change is dated with today's date in dd/MM/yyyy form.
            ProcessModel.TransactionDate = DateTime.Now.ToString("dd/MM/yyyy");

            // The decision status comes from the document's DecisionCode and is then used to reset
            // the document status in the same way the monthly process does.
            int DecisionStatus = DocHeaderUtilityILAS.GetDecisionStatus(model.OrgId, model.DecisionCode, command);

            DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(model, DecisionStatus, ProcessModel, command);


            RefreshAgentHierarchy(model, command);

            // The posting path keeps installments, top-up suspense and GL values. Only a plain
            // delete removes them.
            if (FromPosting == false)
            {

                DB.DeleteRecord("IL_TOPUP_SUSPENSE_T", model.GetWhereParams, command);
                DB.DeleteRecord("IL_DOC_INST_RIDERS_ALLOC_T", model.GetWhereParams, command);
                DB.DeleteRecord("IL_DOC_INST_RIDERS_T", model.GetWhereParams, command);
                DB.DeleteRecord("IL_DOC_INSTALLMENTS_ALLOC_T", model.GetWhereParams, command);
                DB.DeleteRecord("IL_DOC_INSTALLMENTS_T", model.GetWhereParams, command);

                str = "DELETE FROM GL_ACCOUNT_MATRIX_VALUES_T WHERE REF_KEY LIKE :REF_KEY";
                // Prefix match: every REF_KEY that starts with the reference key is deleted, which
                // includes keys extended with suffixes.
                DB.ExecuteDML(str, new OracleParameter[] { new OracleParameter("REF_KEY", model.ReferenceKey + "%") }, command);

                str = "DELETE FROM GL_ACCOUNT_MATRIX_SL_VALUES_T WHERE REF_KEY LIKE :REF_KEY";
                DB.ExecuteDML(str, new OracleParameter[] { new OracleParameter("REF_KEY", model.ReferenceKey + "%") }, command);

                str = "DELETE FROM IL_DAY_END_PROCESS_T WHERE DOC_REFERENCE_KEY LIKE :REF_KEY";
                DB.ExecuteDML(str, new OracleParameter[] { new OracleParameter("REF_KEY", model.ReferenceKey + "%") }, command);

                // Zeroes the advance and top-up amounts, clears the post date, tag and user, and
                // stamps the current user and database sysdate on this document's header.
                str = "update IL_DOC_HEADER_T set ADVANCE_AMOUNT=0,TOPUP_AMOUNT=0,POST_DATE=NULL, POSTING_TAG=NULL, POST_USER=NULL ," +
                "LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + DB.GetWhereFromParam(model.GetWhereParams) + "";

                DB.ExecuteDML(str, model.GetWhereParams, command);

                if (model.IsPolicy)
                {
                    // For a policy, the linked proposal (taken at issue count one) also has its
                    // posting fields reset.
                    DocumentHeaderModelILAS proposal = model.GetProposal(command).GetDocOnIssueCountOne(command);

                    // The where text leaves out issue count and endorsement, so every header row
                    // of the proposal is updated. POLICY_POSTED is cleared there as well.
                    str = "update IL_DOC_HEADER_T set POLICY_POSTED=null,ADVANCE_AMOUNT=0,TOPUP_AMOUNT=0,POST_DATE=NULL, POSTING_TAG=NULL, POST_USER=NULL ," +
                    "LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + proposal.GetWhereCondWihoutIssueCountAndEndorsement + "";
                    // Runs with no bound parameters because the proposal's condition is already
                    // written into the SQL text.
                    DB.ExecuteDML(str, command);
                }

                // Resets this document's header posting fields once more, after the proposal
                // update, with the same values and the bound where parameters.
                str = "update IL_DOC_HEADER_T set ADVANCE_AMOUNT=0,TOPUP_AMOUNT=0,POST_DATE=NULL, POSTING_TAG=NULL, POST_USER=NULL ," +
                "LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + DB.GetWhereFromParam(model.GetWhereParams) + "";
                DB.ExecuteDML(str, model.GetWhereParams, command);
            }
        }

        /// <summary>
        /// True when the document has at least one allocation header of the ad hoc contribution
        /// type.
        /// </summary>
        public bool TopUpHeaderFound(DocumentHeaderModelILAS model, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select 'y' from IL_DOC_ALLOCATIONHD_T ");
            str.Append(DB.GetWhereFromParam(model.GetWhereParams) + " ");
            str.Append(" and ALLOCATION_TYPE='").Append(ALLOCATION_TYPE_ADHOC_CONTRIBUTION).Append("' ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            return Dt.Rows.Count > 0;

        }


        /// <summary>
        /// Returns the ALLOCATION_ID of the matching header, or 0 when none exists. It also sets
        /// IsHeaderFound, IsAllocated and IsInLapsePeriod on model_alloc. Regular contribution
        /// headers are also matched on InstallmentNo. Other types are matched on type alone, so
        /// only the first returned row is read.
        /// </summary>
        public int HeaderFound(DocumentHeaderModelILAS model, AllocationHeaderDataModel model_alloc, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select  ");
            str.Append(" ALLOCATION_ID,AMOUNT,MONTH_NO ");
            str.Append(", to_char(DUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DUE_DATE  ");
            str.Append(" from IL_DOC_ALLOCATIONHD_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            str.Append(" and ALLOCATION_TYPE='").Append(model_alloc.AllocationType).Append("' ");
            if (model_alloc.AllocationType == ALLOCATION_TYPE_REGULAR_CONTRIBUTION) str.Append(" and INSTALLMENT_NO='").Append(model_alloc.InstallmentNo).Append("' ");



            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);

            // Reset first so that a model reused from an earlier lookup does not keep a stale
            // true.
            model_alloc.IsHeaderFound = false;
            if (Dt.Rows.Count > 0)
            {
                model_alloc.IsHeaderFound = true;
                // Allocated means AMOUNT is not null and is greater than zero. An amount of 0
                // counts as not allocated.
                model_alloc.IsAllocated = Dt.Rows[0]["AMOUNT"] != DBNull.Value && Convert.ToDouble(Dt.Rows[0]["AMOUNT"].ToString()) > 0;

                string Duedt = Dt.Rows[0]["DUE_DATE"].ToString();
                // Without a due date, or without a reinstatement in the history, the header is
                // never in the lapse period.
                model_alloc.IsInLapsePeriod = false;
                if (string.IsNullOrEmpty(Duedt) == false)
                {
                    DateTime DueDateTime = ConversionExtensions.ToDateTime(Duedt, "dd/MM/yyyy").Value;

                    DateTime? ReinstatementDT = GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_INFORCE_REINSTATED, command);
                    if (ReinstatementDT != null)
                    {
                        int ReinstatementMonth = DocAllocationService.GetReinstatementMonth(ReinstatementDT.Value.ToString("dd/MM/yyyy"), model.CommDate, command);
                        // The three checks together mean the due date falls on an earlier calendar
                        // day than the reinstatement. For example, due 15/03/2023 with
                        // reinstatement 10/04/2023 matches the month check and gives true.
                        if (DueDateTime.Year < ReinstatementDT.Value.Year)
                            model_alloc.IsInLapsePeriod = true;
                        else if (DueDateTime.Month < ReinstatementDT.Value.Month && DueDateTime.Year == ReinstatementDT.Value.Year)
                            model_alloc.IsInLapsePeriod = true;
                        else if (DueDateTime.Day < ReinstatementDT.Value.Day && DueDateTime.Year == ReinstatementDT.Value.Year && DueDateTime.Month == ReinstatementDT.Value.Month)
                            model_alloc.IsInLapsePeriod = true;

                        // The policy month of the reinstatement is compared with MonthNo as
                        // supplied in model_alloc. When they are equal, the lapse flag is cleared
                        // even if the due date came earlier.
                        if (ReinstatementMonth == model_alloc.MonthNo)
                            model_alloc.IsInLapsePeriod = false;
                    }
                }
                // Column 0 is ALLOCATION_ID, the first selected column.
                return Convert.ToInt32(Dt.Rows[0][0].ToString());
            }
            else return 0;
        }

        /// <summary>
        /// Converts a reinstatement date in dd/MM/yyyy into a policy month number relative to
        /// CommDate, by passing both dates to GetPolicyMonth.
        /// </summary>
        public static int GetReinstatementMonth(string ReisntatementDate, string CommDate, OracleCommand command)
        {
            return GetPolicyMonth(ReisntatementDate, CommDate, command);
        }

        /// <summary>
        /// Returns the highest ALLOCATION_ID for the document and allocation type and copies that
        /// header's POLICY_YEAR into model_alloc.PolicyYear.
        /// </summary>
        public int GetLastSavedAllocationId(DocumentHeaderModelILAS model, AllocationHeaderDataModel model_alloc, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select  ");
            // An aggregate with NVL always gives exactly one row. With no headers, AllocationId is
            // 0, the second query looks for ALLOCATION_ID 0, and PolicyYear stays as it was.
            str.Append(" ").Append(DBSyntax.NVL).Append("(max(ALLOCATION_ID),0)  ");
            str.Append(" from IL_DOC_ALLOCATIONHD_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            str.Append(" and ALLOCATION_TYPE='").Append(model_alloc.AllocationType).Append("' ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);


            if (Dt.Rows.Count > 0)
            {
                int AllocationId = Convert.ToInt32(Dt.Rows[0][0].ToString());


                str = new StringBuilder("select POLICY_YEAR  ");
                str.Append(" from IL_DOC_ALLOCATIONHD_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
                str.Append(" and ALLOCATION_TYPE='").Append(model_alloc.AllocationType).Append("' and ALLOCATION_ID='").Append(AllocationId).Append("' ");


                Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
                if (Dt.Rows.Count > 0)
                {
                    model_alloc.PolicyYear = Convert.ToInt32(Dt.Rows[0][0].ToString());
                }

                return AllocationId;
            }
            else return 0;
        }


        /// <summary>
        /// Highest POLICY_YEAR among the document's headers of the given type, with 0 when there
        /// are none.
        /// </summary>
        public int GetCurrentPolicyYear(DocumentHeaderModelILAS model, int AllocationType, OracleCommand command = null)
        {
            int Year = 0;
            StringBuilder str = new StringBuilder("select  ");
            str.Append(" ").Append(DBSyntax.NVL).Append("(max(POLICY_YEAR),0)  ");
            str.Append(" from IL_DOC_ALLOCATIONHD_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            str.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("' ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);

            if (Dt.Rows.Count > 0)
            {
                Year = Convert.ToInt32(Dt.Rows[0][0].ToString());
            }
            return Year;
        }

        /// <summary>
        /// Adds the highest policy year to Age1 of the issue-count-one document. For example, Age1
        /// 35 and a maximum year of 3 give 38. With no headers, NVL yields 0 and the result is Age1
        /// itself.
        /// </summary>
        public int GetCurrentMemberAge(DocumentHeaderModelILAS model, int AllocationType, OracleCommand command = null)
        {
            DocumentHeaderModelILAS model_inst = model.GetDocOnIssueCountOne(command);

            int Year = 0;
            int Age = model_inst.Age1;
            StringBuilder str = new StringBuilder("select  ");
            str.Append(" ").Append(DBSyntax.NVL).Append("(max(POLICY_YEAR),0)  ");
            // Filters on the issue-count-one document, not on the model passed in.
            str.Append(" from IL_DOC_ALLOCATIONHD_T ").Append(DB.GetWhereFromParam(model_inst.GetWhereParams)).Append("  ");
            str.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("' ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model_inst.GetWhereParams, command);

            if (Dt.Rows.Count > 0)
            {
                Year = Convert.ToInt32(Dt.Rows[0][0].ToString()) + Age;
            }
            return Year;
        }

        /// <summary>
        /// Sums CONTRIBUTION_PAID_AMT over premium detail rows of regular contributions. Rows whose
        /// REVERSAL_TAG is not N, or whose SUB_SERIAL_NO_REV is set, are excluded. NVL makes the
        /// result 0 when nothing matches.
        /// </summary>
        public double GetTotalAllocatedPremiumAmount(DocumentHeaderModelILAS model, OracleCommand command)
        {
            double Amt = 0;
            StringBuilder str = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(sum(CONTRIBUTION_PAID_AMT),0) from IL_DOC_ALLOCATIONDTL_T ");
            str.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            str.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 and TRANSACTION_TYPE='")
                .Append(TRANSACTION_TYPE_PREMIUM).Append("' and ALLOCATION_TYPE='").Append(ALLOCATION_TYPE_REGULAR_CONTRIBUTION).Append("' ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            if (Dt.Rows.Count > 0) Amt = Convert.ToDouble(Dt.Rows[0][0].ToString());
            return Amt;
        }

        /// <summary>
        /// Same sum as GetTotalAllocatedPremiumAmount, but over ad hoc contribution rows.
        /// </summary>
        public double GetTotalAllocatedPremiumAmountAdhoc(DocumentHeaderModelILAS model, OracleCommand command)
        {
            double Amt = 0;
            StringBuilder str = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(sum(CONTRIBUTION_PAID_AMT),0) from IL_DOC_ALLOCATIONDTL_T ");
            str.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            str.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 and TRANSACTION_TYPE='")
                .Append(TRANSACTION_TYPE_PREMIUM).Append("' and ALLOCATION_TYPE='").Append(ALLOCATION_TYPE_ADHOC_CONTRIBUTION).Append("' ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            if (Dt.Rows.Count > 0) Amt = Convert.ToDouble(Dt.Rows[0][0].ToString());
            return Amt;
        }

        /// <summary>
        /// Returns the SUB_SERIAL_NO of the unreversed detail row with this allocation id,
        /// transaction type, month and allocation type, or 0 when none exists.
        /// </summary>
        public int DetailFound(DocumentHeaderModelILAS model, AllocationDetailDataModel detail, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select SUB_SERIAL_NO from IL_DOC_ALLOCATIONDTL_T ");
            str.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            str.Append(" and ALLOCATION_ID='").Append(detail.AllocationId).Append("'  ");
            str.Append(" and TRANSACTION_TYPE='").Append(detail.TransactionType).Append("' ");
            str.Append(" and MONTH_NO='").Append(detail.MonthNo).Append("' ");
            str.Append(" and ALLOCATION_TYPE='").Append(detail.AllocationType).Append("' ");
            str.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            if (Dt.Rows.Count > 0) return Convert.ToInt32(Dt.Rows[0][0].ToString());
            else return 0;
        }


        /// <summary>
        /// Same as DetailFound, but the row must also have BENEFIT_CODE equal to the detail's
        /// RiderCode, so each rider gets its own row.
        /// </summary>
        public int DetailFoundRider(DocumentHeaderModelILAS model, AllocationDetailDataModel detail, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select SUB_SERIAL_NO from IL_DOC_ALLOCATIONDTL_T ");
            str.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            str.Append(" and ALLOCATION_ID='").Append(detail.AllocationId).Append("'  ");
            str.Append(" and TRANSACTION_TYPE='").Append(detail.TransactionType).Append("' ");
            str.Append(" and MONTH_NO='").Append(detail.MonthNo).Append("' ");
            str.Append(" and ALLOCATION_TYPE='").Append(detail.AllocationType).Append("' ");
            str.Append(" and BENEFIT_CODE='").Append(detail.RiderCode).Append("' ");
            str.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            if (Dt.Rows.Count > 0) return Convert.ToInt32(Dt.Rows[0][0].ToString());
            else return 0;
        }

        /// <summary>
        /// Decides from the count of unreversed fee, IMC, tabarru and premium rows whether regular
        /// allocation already ran for MonthNo. The count needs to be 4 only when all of these hold:
        /// the document has due suspense for the installment, the installment is new, its due date
        /// is on or before MonthAllocationDate, and it is unposted. In every other case a count of
        /// 3 is enough.
        /// </summary>
        public bool UnitAllocationAlreadyRunForMonth(DocumentHeaderModelILAS model, int MonthNo, AllocationProcessDataModel ProcessModel, DocInstallmentDataModel installment
            , bool ExistingInstallment, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select count(TRANSACTION_TYPE) from IL_DOC_ALLOCATIONDTL_T ");
            str.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            str.Append(" and TRANSACTION_TYPE in ('").Append(TRANSACTION_TYPE_FEES).Append("','").Append(TRANSACTION_TYPE_IMC).Append("','")
                .Append(TRANSACTION_TYPE_TABARRU).Append("','").Append(TRANSACTION_TYPE_PREMIUM).Append("') ");
            str.Append(" and MONTH_NO='").Append(MonthNo).Append("' ");
            str.Append(" and ALLOCATION_TYPE='").Append(ALLOCATION_TYPE_REGULAR_CONTRIBUTION).Append("' ");
            str.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            if (Dt.Rows.Count > 0)
            {
                // count() without grouping always returns one row, so this branch always runs and
                // a month with no rows yields 0.
                int Count = Convert.ToInt32(Dt.Rows[0][0].ToString());

                DateTime prs_dt = ConversionExtensions.ToDateTime(ProcessModel.MonthAllocationDate, "dd/MM/yyyy").Value;
                DateTime tntl_month_aloc_dt = ConversionExtensions.ToDateTime(installment.DUE_DATE, "dd/MM/yyyy").Value;

                bool HasSuspense = model.TotalDueSuspenseAmount(installment, false) > 0;
                if (HasSuspense && ExistingInstallment == false
                    && tntl_month_aloc_dt <= prs_dt && installment.IsPosted == false)
                    return Count >= 4;
                else return Count >= 3;
            }
            else return false;
        }


        /// <summary>
        /// Like DetailFound but with no month filter, so it returns the SUB_SERIAL_NO of the first
        /// unreversed row for the allocation and transaction type.
        /// </summary>
        public int PremiumFound(DocumentHeaderModelILAS model, AllocationDetailDataModel detail, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select SUB_SERIAL_NO from IL_DOC_ALLOCATIONDTL_T ")
                .Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            str.Append(" and ALLOCATION_ID='").Append(detail.AllocationId).Append("'  ");
            str.Append(" and TRANSACTION_TYPE='").Append(detail.TransactionType).Append("' ");
            str.Append(" and ALLOCATION_TYPE='").Append(detail.AllocationType).Append("' ");
            str.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            if (Dt.Rows.Count > 0) return Convert.ToInt32(Dt.Rows[0][0].ToString());
            else return 0;
        }

        /// <summary>
        /// Returns the SUB_SERIAL_NO of the unreversed fund breakup row matching allocation id, sub
        /// serial number and fund code, or 0.
        /// </summary>
        public int FundBreakUpFound(DocumentHeaderModelILAS model, AllocationDetailFundBreakupDataModel breakup, int TransactionType, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select SUB_SERIAL_NO from IL_DOC_ALLOC_DTL_BREAKUP_T ")
                .Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            str.Append(" and ALLOCATION_ID='").Append(breakup.AllocationId).Append("'  ");
            str.Append(" and SUB_SERIAL_NO='").Append(breakup.SubSerialNo).Append("'  ");
            str.Append(" and FUND_CODE='").Append(breakup.FundCode).Append("'  ");
            str.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            if (Dt.Rows.Count > 0) return Convert.ToInt32(Dt.Rows[0][0].ToString());
            else return 0;
        }

        /// <summary>
        /// Returns the SUB_SERIAL_NO of the unreversed commission breakup row, or 0. The
        /// transaction type filter uses the value from the breakup.
        /// </summary>
        public int CommissionBreakUpFound(DocumentHeaderModelILAS model, AllocationDetailCommissionBreakupDataModel breakup, int TransactionType, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select SUB_SERIAL_NO from IL_DOC_ALLOC_DTL_COMM_T ")
                .Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            str.Append(" and ALLOCATION_ID='").Append(breakup.AllocationId).Append("'  ");
            str.Append(" and SUB_SERIAL_NO='").Append(breakup.SubSerialNo).Append("'  ");

            str.Append(" and SERIAL_NO='").Append(breakup.Commission.SERIAL_NO).Append("' ");
            str.Append(" and TRANSACTION_TYPE='").Append(breakup.TransactionType).Append("' ");
            // A ChargeSerialNo or RiderCode of 0 adds no condition, so rows with any value in that
            // column can match.
            if (breakup.ChargeSerialNo != 0) str.Append(" and CHARGE_SERIAL_NO='").Append(breakup.ChargeSerialNo).Append("' ");
            if (breakup.RiderCode != 0) str.Append(" and RIDER_CODE='").Append(breakup.RiderCode).Append("' ");

            str.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");

            DataTable Dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            if (Dt.Rows.Count > 0) return Convert.ToInt32(Dt.Rows[0][0].ToString());
            else return 0;
        }
    }
}
