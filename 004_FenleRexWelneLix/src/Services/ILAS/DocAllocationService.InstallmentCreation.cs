/*
 * Builds, stores and revises the installment schedule of a policy document, and loads the
 * allocation transaction types for an organisation. GetInstallments is the core: it finds how many
 * years are already paid and where the unpaid schedule starts, then emits one row per period with
 * due date, period end, day count, indexed contribution and sum covered. The insert, create and
 * revise methods write that list to IL_DOC_INSTALLMENTS_T, refreshing rider breakups after each
 * row. The year helpers let Oracle do the month arithmetic through parameterised date strings in
 * DD_MM_YYYY form. Every database call reuses the caller's OracleCommand, so all writes join
 * whatever transaction that command carries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

using FenleRex.WelneLix.CalvoVio;

using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;

using ZulMsgHelper = FenleRex.WelneLix.CalvoVio.ProjectGlobalValues;
using ZulSecUtil = FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Loads the allocation transaction types once and caches them in _TransactionTypes. Once a
        /// non-empty list is cached, it is returned for any OrgId passed later. An empty result
        /// leaves the list empty, so the next call queries again.
        /// </summary>
        public List<AllocationTransactionTypeDataModel> GetAllocationTransactionTypes(int OrgId, OracleCommand command )
        { 
            if (_TransactionTypes != null && _TransactionTypes.Count > 0) return _TransactionTypes;
            
                StringBuilder _SQLQRY = new StringBuilder("SELECT ");
                _SQLQRY.Append(" TYPE_CODE,TYPE_DESC,DEDUCTION_TYPE,CALCULATION_TYPE,DISPLAY_ORDER,TYPE_CODE_REVERSAL ");
                // NVL makes a missing tag read as 'N', so callers never see a null flag.
                _SQLQRY.Append(" ,").Append(DBSyntax.NVL).Append("(RETAKAFUL_TAG,'N') RETAKAFUL_TAG ");
                _SQLQRY.Append(" ,").Append(DBSyntax.NVL).Append("(COMMISSION_TAG,'N') COMMISSION_TAG  ");            
                _SQLQRY.Append(" ,").Append(DBSyntax.NVL).Append("(TERM_WISE_TAG,'N') TERM_WISE_TAG  ");
                _SQLQRY.Append(" ,").Append(DBSyntax.NVL).Append("(ACTIVE,'N') ACTIVE  ");
                _SQLQRY.Append(" FROM IL_ALLOC_TRANS_TYPE_T WHERE ORG_ID = :ORG_ID ");
                var _ResultDataTable = DordaTia.Utils.DB.ExecuteQuery(_SQLQRY.ToString(), new[] { new OracleParameter("ORG_ID", OrgId) }, command);
                var data = new List<AllocationTransactionTypeDataModel>();
                foreach (DataRow row in _ResultDataTable.Rows)
                {
                    AllocationTransactionTypeDataModel AllocTransTyp = new AllocationTransactionTypeDataModel();
                    AllocTransTyp.Code = Convert.ToInt32(row["TYPE_CODE"].ToString());
                    AllocTransTyp.Description = row["TYPE_DESC"].ToString();
                    AllocTransTyp.DeductionType = row["DEDUCTION_TYPE"].ToString();
                    AllocTransTyp.CalculationType = row["CALCULATION_TYPE"].ToString();                    
                    AllocTransTyp.ReTakafulTag = row["RETAKAFUL_TAG"].ToString();
                    AllocTransTyp.CommissionTag = row["COMMISSION_TAG"].ToString();
                    AllocTransTyp.TermWiseTag = row["TERM_WISE_TAG"].ToString();
                    AllocTransTyp.ActiveTag = row["ACTIVE"].ToString();
                    // A null DISPLAY_ORDER or TYPE_CODE_REVERSAL leaves the model's default value
                    // in place instead of failing the integer conversion.
                    if (row["DISPLAY_ORDER"] != DBNull.Value)
                        AllocTransTyp.DisplayOrder = Convert.ToInt32(row["DISPLAY_ORDER"].ToString());
                    if (row["TYPE_CODE_REVERSAL"] != DBNull.Value)
                        AllocTransTyp.CodeReversal = Convert.ToInt32(row["TYPE_CODE_REVERSAL"].ToString());
                    data.Add(AllocTransTyp);                
                }
                _TransactionTypes = data;
                return _TransactionTypes;           
        }
        
        /// <summary>
        /// Delegates to a PaymentModeDataModel built from the document's payment mode and period
        /// type, so any rule for the per-installment year value lives there.
        /// </summary>
        public double GetNextYearVal(DocumentHeaderModelILAS model, int InstallmentNo)
        {
            PaymentModeDataModel PaymentMode = new PaymentModeDataModel(model.PaymentMode, model.PeriodType);
            return PaymentMode.GetNextYearVal(InstallmentNo);
        }

        public int GetPaymentModeDivisorPerYear(DocumentHeaderModelILAS model)
        {
            PaymentModeDataModel PaymentMode = new PaymentModeDataModel(model.PaymentMode, model.PeriodType);
            return PaymentMode.GetPaymentModeDivisorPerYear();
        }

        /// <summary>
        /// Counts the whole or partly started policy years before the next open installment. The
        /// month gap from commencement is divided by 12 and rounded up, so 14 months gives 2, 12
        /// gives 1 and 0 gives 0. When called from posting, no year is treated as paid.
        /// </summary>
        public int GetPaidInstallmentYears(DocumentHeaderModelILAS model, List<DocInstallmentDataModel> AllInstallments, bool FromPosting = false)
        {
            if (FromPosting) return 0;
            
            DateTime Commdate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime? nextDueDate = null;
             
            if (AllInstallments.Exists(i => !i.IsPosted))
            {
                // The next due date is the earliest installment that is neither posted nor waived.
                nextDueDate = AllInstallments.Where(i => !i.IsPosted && !i.IsWaived)
                                .Select(i => i.DUE_DATE.ToDateTime("dd/MM/yyyy").Value).Min();
                // For an alteration, the start point is instead the earliest installment due on or
                // after the alteration date, whatever its posted or waived state.
                if (model.IsAlteration)
                {
                    nextDueDate = AllInstallments.Where(i => (i.DUE_DATE.ToDateTime("dd/MM/yyyy").Value.Date >= model.AlterationDate.ToDateTime("dd/MM/yyyy").Value.Date))
                                  .Select(i => i.DUE_DATE.ToDateTime("dd/MM/yyyy").Value).Min();
                }
            }
            
            // With no open installment there is no point to measure from, so the call fails rather
            // than assume zero paid years.
            if (!FromPosting && !nextDueDate.HasValue) throw new CustomException("No Due Installments Found");
            int Months = GetDiffInMonths(nextDueDate.Value, Commdate);
            
            double YearsTemp = (Convert.ToDouble(Months) / 12);
            return (int)Math.Ceiling(YearsTemp);
        }

        /// <summary>
        /// Returns the 1-based policy year of a due date: FLOOR(MONTHS_BETWEEN(due, comm)/12)+1.
        /// For example, due 15/03/2026 and comm 15/01/2024 give 26 months, floor(2.17)=2, so year
        /// 3. If the query returns no row, the result is 1.
        /// </summary>
        public static int GetInstallmentYear(string DueDate, string CommDate, OracleCommand command )
        {
            StringBuilder _SQLQRY = new StringBuilder("select FLOOR(MONTHS_BETWEEN(to_date(");
            _SQLQRY.Append(":DUE_DATE").Append(",'");
            _SQLQRY.Append(DateFormats.DD_MM_YYYY);
            _SQLQRY.Append("'),to_date(");
            _SQLQRY.Append(":COMM_DATE");
            _SQLQRY.Append(",'");
            _SQLQRY.Append(DateFormats.DD_MM_YYYY);
            _SQLQRY.Append("'))/12)+1 from dual ");

            var _Params = new[] { new OracleParameter("DUE_DATE", (object)DueDate ?? DBNull.Value), new OracleParameter("COMM_DATE", (object)CommDate ?? DBNull.Value) };
            var _ResultDataTable = DordaTia.Utils.DB.ExecuteQuery(_SQLQRY.ToString(), _Params, command);
            if (_ResultDataTable.Rows.Count > 0)
                return _ResultDataTable.Rows[0][0].ToString().ToInt32();
            else
                return 1;
        }

        /// <summary>
        /// The same month arithmetic without the division by 12 gives the 1-based policy month. The
        /// same 26-month gap yields month 27.
        /// </summary>
        public static int GetPolicyMonth(string DueDate, string CommDate, OracleCommand command)
        {
            StringBuilder _SQLQRY = new StringBuilder("select FLOOR(MONTHS_BETWEEN(to_date(");
            _SQLQRY.Append(":DUE_DATE").Append(",'");
            _SQLQRY.Append(DateFormats.DD_MM_YYYY);
            _SQLQRY.Append("'),to_date(");
            _SQLQRY.Append(":COMM_DATE");
            _SQLQRY.Append(",'");
            _SQLQRY.Append(DateFormats.DD_MM_YYYY);
            _SQLQRY.Append("')))+1 from dual ");

            var _Params = new[] { new OracleParameter("DUE_DATE", (object)DueDate ?? DBNull.Value), new OracleParameter("COMM_DATE", (object)CommDate ?? DBNull.Value) };
            var _ResultDataTable = DordaTia.Utils.DB.ExecuteQuery(_SQLQRY.ToString(), _Params, command);
            if (_ResultDataTable.Rows.Count > 0)
                return _ResultDataTable.Rows[0][0].ToString().ToInt32();
            else
                return 1;
        }
        /// <summary>
        /// Returns 0 when EndorsementNo is 0, else CEIL(MONTHS_BETWEEN(alteration date + 1 day,
        /// comm)/12). With comm 01/01/2024, alteration 31/12/2024 gives exactly 12 months and year
        /// 1, while 01/06/2025 gives about 17 months and year 2. MIN over the single row from dual
        /// is just that value.
        /// </summary>
        public static int GetAlterationYear(int EndorsementNo, string CommDate, string AlterationDate, OracleCommand command)
        {
            StringBuilder _SQLQRY = new StringBuilder("select MIN (CASE WHEN ").Append(EndorsementNo).Append(" = 0  THEN 0");
            _SQLQRY.Append(" ELSE CEIL ( MONTHS_BETWEEN (TRUNC (to_date(");
            _SQLQRY.Append(":ALTERATION_DATE");
            _SQLQRY.Append(",'");
            _SQLQRY.Append(DateFormats.DD_MM_YYYY);
            _SQLQRY.Append("')) + 1,TRUNC (to_date(");
            _SQLQRY.Append(":COMM_DATE");
            _SQLQRY.Append(",'");
            _SQLQRY.Append(DateFormats.DD_MM_YYYY);
            _SQLQRY.Append("')))/ 12) END ) as LN_ALTERATION_YEAR ");
            _SQLQRY.Append(" from dual ");

            var _Params = new[] { new OracleParameter("ALTERATION_DATE", (object)AlterationDate ?? DBNull.Value), new OracleParameter("COMM_DATE", (object)CommDate ?? DBNull.Value) };
            var _ResultDataTable = DordaTia.Utils.DB.ExecuteQuery(_SQLQRY.ToString(), _Params, command);
            if (_ResultDataTable.Rows.Count > 0)
                return _ResultDataTable.Rows[0][0].ToString().ToInt32();
            else
                return 1;
        }

        /// <summary>
        /// Produces the unsaved installment list for the remaining payment term. Callers insert it
        /// into IL_DOC_INSTALLMENTS_T.
        /// </summary>
        public List<DocInstallmentDataModel> GetInstallments(DocumentHeaderModelILAS model, OracleCommand command, bool FromPosting = false, bool FromRevise = false)
        {
            int mod = 0;
            int divisor = 0;
            
            // An empty commencement date is filled from the issue date on the model itself, so
            // later code and the caller see the changed value.
            if (string.IsNullOrEmpty(model.CommDate))
                model.CommDate = model.IssueDate;

            int Year = model.PolicyTerm;

            DateTime dt = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime prev = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
            // By default the schedule runs from commencement and is capped at commencement plus
            // PolicyTerm years.
            DateTime next = prev.AddYears(Year);

            // Already existing installments are read from the document as first issued, so paid
            // years and serial numbers follow the original schedule.
            var _PrvsModelObj = model.GetDocOnIssueCountOne(command);

            var AllInstallments = DocHeaderUtilityILAS.GetInstallments(_PrvsModelObj, command, true);

            int YearPaid = GetPaidInstallmentYears(model, AllInstallments, FromPosting);

            // Outside an alteration, numbering continues one after the highest paid serial. In an
            // alteration, the returned number is used as is.
            int SerialNo = GetPaidInstallmentsMaxSerialNo(model, AllInstallments, model.IsAlteration, model.AlterationDate );
            if (!model.IsAlteration)
            {
                SerialNo = SerialNo + 1;
            }
            DateTime? nextDueDate = null;
            if (AllInstallments.Count > 0 && !FromPosting)
                nextDueDate = AllInstallments.Where(i => !i.IsPosted && !i.IsWaived)
                                    .Select(i => (DateTime?)i.DUE_DATE.ToDateTime("dd/MM/yyyy").Value).Min();
            if (model.IsAlteration)
                nextDueDate = model.AlterationDate.ToDateTime("dd/MM/yyyy");

            // When an open or alteration date exists, the schedule restarts there and its cap
            // shrinks by the years already paid.
            if (nextDueDate.HasValue)
            {
                dt = nextDueDate.Value;
                prev = nextDueDate.Value;
                next = prev.AddYears(Year - YearPaid);
            }
                
            // A zero contribution indexation is taken from the illustration, so indexed amounts
            // are not flattened by a missing rate.
            if (model.ContributionIndexation == 0)
                model.ContributionIndexation = model.GetIllustration().ContributionIndexation;

            double SumCovered = model.SumCoveredModal;//JIRA-1498
            // For TAK-5241  
            double BasicContributionModal = model.BasicContributionModal;
            // Indexation increase or decrease alterations index from the amounts paid up to
            // SerialNo rather than from the current modal amounts.
            if (model.IsAlterationTypeIndexationIncrease || model.IsAlterationTypeIndexationDecrease)
            {
                var t = GetPaidInstallmentsAmountTillInstallmentNo(_PrvsModelObj, SerialNo, command);
                BasicContributionModal = t.PaidBasicContributionModal;
                SumCovered  = t.PaidSumCoveredModal;
            }
            
            // mod is the number of installments per year and divisor the months per installment.
            // Annual or full payment, and any non-annual period type, give one 12-month
            // installment.
            if (model.IsPaymentModeAnnual || model.IsPaymentModeFull || !model.IsPeriodTypeAnnual )
            {
                mod = 1;
                divisor = 12;
            }
            else if (model.IsPaymentModeHalfYearly)
            {
                mod = 2;
                divisor = 6;
            }
            else if (model.IsPaymentModeQuarterly)
            {
                mod = 4;
                divisor = 3;
            }
            else if (model.IsPaymentModeMonthly)
            {
                mod = 12;
                divisor = 1;
            }

            // The installment count covers only the unpaid payment years. For example, quarterly
            // with a PaymentTerm of 10 and 2 years paid gives 4 × 8 = 32 rows. A PaymentTerm not
            // above YearPaid gives no rows.
            mod = mod * (model.PaymentTerm - YearPaid);

            List<DocInstallmentDataModel> _list = new List<DocInstallmentDataModel>();
            // Riders are reloaded for alterations before the loop, since each row's rider
            // contribution is read from model.Riders by due date.
            if (model.IsAlteration)
                model.Riders = DocHeaderUtilityILAS.GetRiders(model, command, false, 0, null);

            for (int i = 0; i < mod; i++)
            {
                // A period ends the day before the next due date but never past the schedule cap.
                // For example, due 01/01/2024 quarterly ends 31/03/2024 and counts 91 days in that
                // leap year.
                DateTime periodEnd = prev.AddMonths(divisor).AddDays(-1);
                if (periodEnd > next)
                {
                    periodEnd = next;
                }
                double installmentTotalDays = (periodEnd - prev).TotalDays + 1;

                DocInstallmentDataModel _objModel = new DocInstallmentDataModel();

                _objModel.SERIAL_NO = SerialNo;
                _objModel.DUE_DATE = prev.ToString("dd/MM/yyyy");
                _objModel.PERIOD_END_DATE = periodEnd.ToString("dd/MM/yyyy");
                _objModel.INSTALLMENT_DAYS = installmentTotalDays;
                _objModel.INSTALLMENT_YEAR = GetInstallmentYear(_objModel.DUE_DATE, model.CommDate, command);
                _objModel.ALTERATION_YEAR = GetAlterationYear(model.EndorsementNo.ToInt32(), model.CommDate, model.AlterationDate, command);
            
                // In the alteration year the base amount is used unchanged. In any other year the
                // indexed amount is rounded up to a whole unit. With no endorsement, the
                // alteration year is 0, so every row dated from commencement onward is indexed.
                if (_objModel.INSTALLMENT_YEAR == _objModel.ALTERATION_YEAR)
                    _objModel.GROSS_CONTRIBUTION = BasicContributionModal;
                else 
                    _objModel.GROSS_CONTRIBUTION = Math.Ceiling(GetIndexedAmount(model, model.ContributionIndexation, BasicContributionModal, _objModel));

                // The rider share adds loadings to the rider contribution at the due date. The
                // total is that share plus the gross basic contribution.
                _objModel.RIDER_CONTRIBUTION_MODAL = model.TotalRiderContributionModal(_objModel.DUE_DATE) //JIRA-2148
                                                    + model.TotalMainPlanLoadingContributionModal
                                                    + model.TotalRidersLoadingContributionModal
                                                    ;
                _objModel.TOTAL_CONTRIBUTION_MODAL = _objModel.RIDER_CONTRIBUTION_MODAL
                                                    + _objModel.GROSS_CONTRIBUTION;

                // Sum covered follows the same alteration-year rule, but is rounded to
                // DECIMALS_INSTALLMENTS places instead of rounded up.
                if (_objModel.INSTALLMENT_YEAR == _objModel.ALTERATION_YEAR)//JIRA-1498
                    _objModel.SUM_COVERED = SumCovered;
                else
                    _objModel.SUM_COVERED = (GetIndexedAmount(model, model.SumCoveredIndexation, SumCovered, _objModel)).Round(ZulMsgHelper.DECIMALS_INSTALLMENTS);

                int month = (i + 1) * divisor;

                _list.Add(_objModel);

                // Each due date is offset from the first one rather than chained from the previous
                // one. This avoids day drift, so a 31st start date keeps landing on month ends
                // such as 31/03 after a shorter February.
                prev = dt.AddMonths(month);
                SerialNo = SerialNo + 1;
            }

            return _list;
        }

        /// <summary>
        /// Writes one schedule row keyed by the document's where parameters plus INSTALLMENT_NO.
        /// GROSS_CONTRIBUTION is stored in the BASIC_CONTRIBUTION_MODAL column.
        /// </summary>
        private void InsertInstallmentRow(DocumentHeaderModelILAS model, DocInstallmentDataModel installment, OracleCommand command)
        {
            var listParams = model.GetWhereParams.ToList();
            listParams.Add(new OracleParameter("INSTALLMENT_NO", installment.SERIAL_NO));
            listParams.Add(new OracleParameter("DUE_DATE", installment.DUE_DATE.ToDateTime("dd/MM/yyyy").Value));
            listParams.Add(new OracleParameter("PERIOD_END_DATE", installment.PERIOD_END_DATE.ToDateTime("dd/MM/yyyy").Value));
            listParams.Add(new OracleParameter("INSTALLMENT_DAYS", installment.INSTALLMENT_DAYS));
            listParams.Add(new OracleParameter("INSTALLMENT_YEAR", installment.INSTALLMENT_YEAR));
            listParams.Add(new OracleParameter("BASIC_CONTRIBUTION_MODAL", installment.GROSS_CONTRIBUTION));
            listParams.Add(new OracleParameter("SUM_COVERED", installment.SUM_COVERED));
            listParams.Add(new OracleParameter("INSTALLMENT_TYPE", "P"));
            listParams.Add(new OracleParameter("RIDER_CONTRIBUTION_MODAL", installment.RIDER_CONTRIBUTION_MODAL));
            listParams.Add(new OracleParameter("TOTAL_CONTRIBUTION_MODAL", installment.TOTAL_CONTRIBUTION_MODAL));
            listParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            listParams.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));

            DordaTia.Utils.DB.InsertRecord("IL_DOC_INSTALLMENTS_T", listParams.ToArray(), command);
            // The rider breakup for the installment is refreshed right after each row is inserted.
            UpdateInstallmentRiderBreakup(model, installment, command);
        }

        /// <summary>
        /// Overwrites the amounts, installment year and creator stamp of an existing row. Due date,
        /// period end and day count stay unchanged.
        /// </summary>
        public void UpdateInstallmentRow(DocumentHeaderModelILAS model, DocInstallmentDataModel installment, OracleCommand command)
        {
            var listParams = model.GetWhereParams.ToList();
            listParams.Add(new OracleParameter("INSTALLMENT_NO", installment.SERIAL_NO));

            var _UpdParams = new List<OracleParameter>();            
            _UpdParams.Add(new OracleParameter("BASIC_CONTRIBUTION_MODAL", installment.GROSS_CONTRIBUTION));
            _UpdParams.Add(new OracleParameter("SUM_COVERED", installment.SUM_COVERED));
            _UpdParams.Add(new OracleParameter("INSTALLMENT_TYPE", "P"));
            _UpdParams.Add(new OracleParameter("INSTALLMENT_YEAR", installment.INSTALLMENT_YEAR));
            _UpdParams.Add(new OracleParameter("RIDER_CONTRIBUTION_MODAL", installment.RIDER_CONTRIBUTION_MODAL));
            _UpdParams.Add(new OracleParameter("TOTAL_CONTRIBUTION_MODAL", installment.TOTAL_CONTRIBUTION_MODAL));
            _UpdParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            _UpdParams.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));

            DordaTia.Utils.DB.UpdateRecord("IL_DOC_INSTALLMENTS_T", _UpdParams.ToArray(), listParams.ToArray(), command);
            UpdateInstallmentRiderBreakup(model, installment, command);
        }

        /// <summary>
        /// Creates the schedule only when the document has no installment rows yet, so repeated
        /// calls do not duplicate it.
        /// </summary>
        public void CreateInstallments(DocumentHeaderModelILAS model, OracleCommand command, bool FromPosting = false)
        {
            string _SQLQRY = "select 'y' from IL_DOC_INSTALLMENTS_T " + DordaTia.Utils.DB.GetWhereFromParam(model.GetWhereParams);
            var _ResultDataTable = DordaTia.Utils.DB.ExecuteQuery(_SQLQRY, model.GetWhereParams,command);

            if (_ResultDataTable.Rows.Count == 0 )
            {
                List<DocInstallmentDataModel> _list = GetInstallments(model, command, FromPosting);
                string pkCols = DocHeaderUtilityILAS.GetPKColsForInsert();
                string pkVals = DocHeaderUtilityILAS.GetPKValsForInsert(model);

                foreach (DocInstallmentDataModel installment in _list)
                {
                    InsertInstallmentRow(model, installment, command);
                }
                // Outside posting, the new rows are also copied into the allocation installments.
                if (!FromPosting)
                    CopyDocInstallmentsToAllocationInstallments(model, command);
            }
        }

        /// <summary>
        /// Copies the document installments into IL_DOC_INSTALLMENTS_ALLOC_T when that table holds
        /// no rows for the document key. Columns from GetIgnoredColumnsForInstallment are left out
        /// of the copy.
        /// </summary>
        public void CreateInstallmentsOnOldData(DocumentHeaderModelILAS DocObjForSuspense, OracleCommand command)
        {
            string _SQLQRY = "select 'y' from IL_DOC_INSTALLMENTS_ALLOC_T " + DordaTia.Utils.DB.GetWhereFromParam(DocObjForSuspense.GetWhereParams);
            var _ResultDataTable = DordaTia.Utils.DB.ExecuteQuery(_SQLQRY, DocObjForSuspense.GetWhereParams, command);

            if (_ResultDataTable.Rows.Count == 0)
            {
                DordaTia.Utils.DB.DeleteRecord("IL_DOC_INSTALLMENTS_ALLOC_T", DocObjForSuspense.GetWhereParams, command);

                string pkCols = DocHeaderUtilityILAS.GetPKColsForInsert();
                string pkVals = DocHeaderUtilityILAS.GetPKValsForInsert(DocObjForSuspense);
                DocHeaderUtilityILAS.CopyRecordGeneralTwoTables("IL_DOC_INSTALLMENTS_T", "IL_DOC_INSTALLMENTS_ALLOC_T", pkCols, pkVals, DocObjForSuspense.GetWhereParams, DocHeaderUtilityILAS.GetIgnoredColumnsForInstallment(), command);
            }
        }

        public void ReviseInstallmentsOnNewPaymentMode(DocumentHeaderModelILAS model, OracleCommand command, string AlterationEffectiveDate)
        {
            // The new schedule is built before anything is deleted, because GetInstallments reads
            // the existing installments to find the paid years and start date.
            List<DocInstallmentDataModel> _list = GetInstallments(model, command, false, true);
            
            var _DelParams = model.GetWhereParams.ToList();
            // Rider rows are removed first because they are chosen through a subquery on
            // IL_DOC_INSTALLMENTS_T, and that subquery would find nothing once the installments
            // were gone. Each key column is correlated between both tables.
            StringBuilder _SQLQRY = new StringBuilder("delete from IL_DOC_INST_RIDERS_T r where INSTALLMENT_NO in (select INSTALLMENT_NO from IL_DOC_INSTALLMENTS_T ");
            _SQLQRY.Append(DordaTia.Utils.DB.GetWhereFromParam(model.GetWhereParams));
            foreach (var p in model.GetWhereParams)
                _SQLQRY.Append(" and IL_DOC_INSTALLMENTS_T.").Append(p.ParameterName).Append(" = r.").Append(p.ParameterName);
            // Only open or waived installments are replaced. Posted, unwaived rows stay as paid
            // history.
            _SQLQRY.Append(" and (").Append(DBSyntax.NVL).Append("(POSTING_TAG,'N')='N' or ").Append(DBSyntax.NVL).Append("(WAIVED_TAG,'N')='Y')");
            // In an alteration, only installments due on or after the effective date are removed.
            if(model.IsAlteration)
            {
                _SQLQRY.Append(" and trunc(DUE_DATE) >= to_date(:ALTERATION_EFF_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("')");
                _DelParams.Add(new OracleParameter("ALTERATION_EFF_DATE", (object)AlterationEffectiveDate ?? DBNull.Value));
            }
            _SQLQRY.Append(")");
            DordaTia.Utils.DB.ExecuteDML(_SQLQRY.ToString(), _DelParams.ToArray(), command);

            // The parameter list is rebuilt so the installment delete binds only the key
            // parameters and, for alterations, the effective date.
            _DelParams = model.GetWhereParams.ToList();
            _SQLQRY = new StringBuilder("delete from IL_DOC_INSTALLMENTS_T ");
            _SQLQRY.Append(DordaTia.Utils.DB.GetWhereFromParam(model.GetWhereParams));
            _SQLQRY.Append(" and (").Append(DBSyntax.NVL).Append("(POSTING_TAG,'N')='N' or ").Append(DBSyntax.NVL).Append("(WAIVED_TAG,'N')='Y') ");
            if (model.IsAlteration)
            {
                _SQLQRY.Append(" and trunc(DUE_DATE) >=  to_date(:ALTERATION_EFF_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("')");
                _DelParams.Add(new OracleParameter("ALTERATION_EFF_DATE", (object)AlterationEffectiveDate ?? DBNull.Value));
            }
            DordaTia.Utils.DB.ExecuteDML(_SQLQRY.ToString(), _DelParams.ToArray(), command);
            
            // Inserting each new row also rebuilds its rider breakup.
            foreach (DocInstallmentDataModel installment in _list)
                InsertInstallmentRow(model, installment, command);
        }

        /// <summary>
        /// Keeps riders, or all entries when FromInstallment is set, that are not deleted and whose
        /// expiry date is on or after the effective date.
        /// </summary>
        public List<IllustrationRiderDataModel> GetRidersEffectiveFrom(DocumentHeaderModelILAS model, string EffectiveDate, OracleCommand command, bool FromInstallment = false)
        {
            var _Riders = DocHeaderUtilityILAS.GetRiders(model, command, true, 0, EffectiveDate);
            return _Riders.Where(r => (r.IsRider || FromInstallment) && !r.IsDeleted && EffectiveDate.ToDateTime("dd/MM/yyyy").Value <= r.ExpiryDate.ToDateTime("dd/MM/yyyy").Value ).ToList();
        }      
        /// <summary>
        /// Same filter as GetRidersEffectiveFrom. It differs only in passing false as the boolean
        /// argument to GetRiders.
        /// </summary>
        public List<IllustrationRiderDataModel> GetRidersEffectiveFromAlteration(DocumentHeaderModelILAS model, string EffectiveDate, OracleCommand command, bool FromInstallment = false)
        {
            var _Riders = DocHeaderUtilityILAS.GetRiders(model, command, false, 0, EffectiveDate);
            return _Riders.Where(r => (r.IsRider || FromInstallment) && !r.IsDeleted && EffectiveDate.ToDateTime("dd/MM/yyyy").Value <= r.ExpiryDate.ToDateTime("dd/MM/yyyy").Value).ToList();
        }
    }
}
