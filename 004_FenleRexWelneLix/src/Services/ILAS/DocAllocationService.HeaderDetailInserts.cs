/*
 * Writes a document's allocation records to Oracle through the caller's OracleCommand: the
 * allocation header, detail rows, other charges, fund breakups and re-takaful links. Every
 * statement starts from a copy of model.GetWhereParams, which scopes the SELECT and UPDATE filters
 * and supplies the key columns for inserts. InsertDetail drives the main path. It normalises signs
 * for deduction types, rejects backdated dates and inserts the detail. It then walks the charges,
 * commission, fund and re-takaful children, inserting each one when a lookup returns 0 and
 * updating it otherwise. A reversal first marks the old row as reversed, then writes the new row
 * with SUB_SERIAL_NO_REV.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services.ILAS
{
  public partial class DocAllocationService
  {
    /// <summary>
    /// Finds the live re-takaful breakup row that matches the document keys, allocation, month,
    /// allocation type and sub serial, and returns its RI_SR_NO, or 0 when there is none. The
    /// transaction type is passed in separately rather than read from breakup. InsertDetail passes
    /// the detail's type and InsertOtherCharges passes the charge's type.
    /// </summary>
    public int ReTakafulBreakUpFound(
      DocumentHeaderModelILAS model,
      AllocationDetailReTakafulBreakupDataModel breakup,
      int TransactionType,
      OracleCommand command)
    {
      // Copies the document's where-parameters into a new list so the extra filters below can be
      // appended without touching the model's own array.
      List<OracleParameter> list = ((IEnumerable<OracleParameter>) model.GetWhereParams).ToList<OracleParameter>();
      StringBuilder sql = new StringBuilder("select RI_SR_NO from IL_DOC_ALLOC_DTL_REINS_T ");
      // The " and " conditions appended after this assume the generated clause already holds a
      // WHERE with at least one condition.
      sql.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
      sql.Append(" and ALLOCATION_ID=:ALLOCATION_ID  ");
      list.Add(new OracleParameter("ALLOCATION_ID", (object) breakup.AllocationId));
      sql.Append(" and TRANSACTION_TYPE=:TRANSACTION_TYPE  ");
      list.Add(new OracleParameter("TRANSACTION_TYPE", (object) TransactionType));
      sql.Append(" and MONTH_NO=:MONTH_NO ");
      list.Add(new OracleParameter("MONTH_NO", (object) breakup.MonthNo));
      sql.Append(" and ALLOCATION_TYPE=:ALLOCATION_TYPE ");
      list.Add(new OracleParameter("ALLOCATION_TYPE", (object) breakup.AllocationType));
      sql.Append(" and SUB_SERIAL_NO=:SUB_SERIAL_NO ");
      list.Add(new OracleParameter("SUB_SERIAL_NO", (object) breakup.SubSerialNo));
      // A ChargeSerialNo of 0 leaves this filter out. InsertOtherCharges sets it to the charge's
      // serial, so charge-level lookups are narrowed to that charge.
      if (breakup.ChargeSerialNo != 0)
      {
        sql.Append(" and CHARGE_SERIAL_NO=:CHARGE_SERIAL_NO ");
        list.Add(new OracleParameter("CHARGE_SERIAL_NO", (object) breakup.ChargeSerialNo));
      }
      // Keeps only rows that have not been reversed: REVERSAL_TAG is null or 'N', and
      // SUB_SERIAL_NO_REV is null or 0. DBSyntax.NVL supplies the null-replacement function name.
      sql.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ")
        .Append(DBSyntax.NVL)
        .Append("(SUB_SERIAL_NO_REV,0)=0 ");
      DataTable dataTable = DB.ExecuteQuery(sql.ToString(), list.ToArray(), command);
      // Only the first returned row is read. An empty result maps to 0, which callers treat as
      // "insert a new row".
      return dataTable.Rows.Count > 0 ? Convert.ToInt32(dataTable.Rows[0][0].ToString()) : 0;
    }

    /// <summary>
    /// Rider-level counterpart of ReTakafulBreakUpFound. It takes the transaction type from breakup
    /// itself and filters by RIDER_CODE instead of CHARGE_SERIAL_NO, with the same reversal
    /// exclusion and the same 0-when-absent result.
    /// </summary>
    public int ReTakafulRiderBreakUpFound(
      DocumentHeaderModelILAS model,
      AllocationDetailReTakafulBreakupDataModel breakup,
      OracleCommand command)
    {
      List<OracleParameter> list = ((IEnumerable<OracleParameter>) model.GetWhereParams).ToList<OracleParameter>();
      StringBuilder sql = new StringBuilder("select RI_SR_NO from IL_DOC_ALLOC_DTL_REINS_T ");
      sql.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
      sql.Append(" and ALLOCATION_ID=:ALLOCATION_ID  ");
      list.Add(new OracleParameter("ALLOCATION_ID", (object) breakup.AllocationId));
      sql.Append(" and TRANSACTION_TYPE=:TRANSACTION_TYPE  ");
      list.Add(new OracleParameter("TRANSACTION_TYPE", (object) breakup.TransactionType));
      sql.Append(" and MONTH_NO=:MONTH_NO ");
      list.Add(new OracleParameter("MONTH_NO", (object) breakup.MonthNo));
      sql.Append(" and ALLOCATION_TYPE=:ALLOCATION_TYPE ");
      list.Add(new OracleParameter("ALLOCATION_TYPE", (object) breakup.AllocationType));
      sql.Append(" and SUB_SERIAL_NO=:SUB_SERIAL_NO ");
      list.Add(new OracleParameter("SUB_SERIAL_NO", (object) breakup.SubSerialNo));
      sql.Append(" and RIDER_CODE=:RIDER_CODE ");
      list.Add(new OracleParameter("RIDER_CODE", (object) breakup.RiderCode));
      sql.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ")
        .Append(DBSyntax.NVL)
        .Append("(SUB_SERIAL_NO_REV,0)=0 ");
      DataTable dataTable = DB.ExecuteQuery(sql.ToString(), list.ToArray(), command);
      return dataTable.Rows.Count > 0 ? Convert.ToInt32(dataTable.Rows[0][0].ToString()) : 0;
    }

    /// <summary>
    /// Month numbers count from 1. Annual mode is due in months 1, 13, 25 and so on; half-yearly in
    /// 1, 7, 13; quarterly in 1, 4, 7; monthly in every month. For MonthNo 7, (7-1)%3 and (7-1)%6
    /// are 0 but (7-1)%12 is 6, so a quarterly or half-yearly policy gets true and an annual one
    /// gets false. If no mode flag is set, the result is false. For MonthNo 0, the remainder is -1,
    /// so only monthly mode returns true.
    /// </summary>
    public bool IsNewInstallment(DocumentHeaderModelILAS model, int MonthNo)
    {
      bool annualDue = model.IsPaymentModeAnnual && (MonthNo - 1) % 12 == 0;
      bool monthlyDue = model.IsPaymentModeMonthly;
      bool quarterlyDue = model.IsPaymentModeQuarterly && (MonthNo - 1) % 3 == 0;
      bool halfYearlyDue = model.IsPaymentModeHalfYearly && (MonthNo - 1) % 6 == 0;
      return annualDue | monthlyDue | quarterlyDue | halfYearlyDue;
    }

    /// <summary>
    /// Recomputes the header's AMOUNT from GetTotalPaidAmountForAllocation and writes it to the
    /// IL_DOC_ALLOCATIONHD_T row identified by the document keys, allocation id and allocation
    /// type.
    /// </summary>
    public void UpdateAllocationHeader(
      DocumentHeaderModelILAS model,
      AllocationHeaderDataModel model_alloc,
      OracleCommand command)
    {
      double totalPaidAmountForAllocation = this.GetTotalPaidAmountForAllocation(model, model_alloc, command);
      List<OracleParameter> list = ((IEnumerable<OracleParameter>) model.GetWhereParams).ToList<OracleParameter>();
      // AMOUNT is inserted at the front so the list follows placeholder order: AMOUNT, then the
      // where-parameters, then ALLOCATION_ID and ALLOCATION_TYPE. That order matters if the
      // parameters are bound by position.
      list.Insert(0, new OracleParameter("AMOUNT", (object) totalPaidAmountForAllocation));
      StringBuilder sql = new StringBuilder("update IL_DOC_ALLOCATIONHD_T set AMOUNT=:AMOUNT ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and ALLOCATION_ID=:ALLOCATION_ID and ALLOCATION_TYPE=:ALLOCATION_TYPE ");
      list.Add(new OracleParameter("ALLOCATION_ID", (object) model_alloc.AllocationId));
      list.Add(new OracleParameter("ALLOCATION_TYPE", (object) model_alloc.AllocationType));
      DB.ExecuteDML(sql.ToString(), list.ToArray(), command);
    }

    /// <summary>
    /// Inserts one row into IL_DOC_ALLOCATIONHD_T. Each parameter is named after its column, so the
    /// list built here defines the inserted columns, starting with the document key columns from
    /// GetWhereParams.
    /// </summary>
    public void InsertHeader(
      DocumentHeaderModelILAS model,
      AllocationHeaderDataModel model_alloc,
      OracleCommand command)
    {
      List<OracleParameter> list = ((IEnumerable<OracleParameter>) model.GetWhereParams).ToList<OracleParameter>();
      list.Add(new OracleParameter("ALLOCATION_ID", (object) model_alloc.AllocationId));
      // The text date must parse as dd/MM/yyyy, because the parse result's Value is used directly.
      list.Add(new OracleParameter("TRANSACTION_DATE", (object) model_alloc.TransactionDate.ToDateTime("dd/MM/yyyy").Value));
      list.Add(new OracleParameter("ALLOCATION_TYPE", (object) model_alloc.AllocationType));
      list.Add(new OracleParameter("AMOUNT", (object) model_alloc.Amount));
      // DUE_DATE is optional. When the text is null or empty, the column is left out of the insert
      // entirely.
      if (!string.IsNullOrEmpty(model_alloc.DueDate))
        list.Add(new OracleParameter("DUE_DATE", (object) model_alloc.DueDate.ToDateTime("dd/MM/yyyy").Value));
      list.Add(new OracleParameter("POLICY_YEAR", (object) model_alloc.PolicyYear));
      list.Add(new OracleParameter("MEMBER_AGE", (object) model_alloc.MemberAge));
      list.Add(new OracleParameter("PREVIOUS_YEAR_CASH_VALUE", (object) model_alloc.PreviousCashValue));
      list.Add(new OracleParameter("ADMIN_CHARGES", (object) model_alloc.AdminCharges));
      list.Add(new OracleParameter("ADMIN_INDEXATION", (object) model_alloc.AdminIndexation));
      list.Add(new OracleParameter("IMC_RATE", (object) model_alloc.IMCRate));
      list.Add(new OracleParameter("IMC_RATE_TOPUP", (object) model_alloc.IMCRateTopUp));
      list.Add(new OracleParameter("MONTH_NO", (object) model_alloc.MonthNo));
      list.Add(new OracleParameter("INSTALLMENT_NO", (object) model_alloc.InstallmentNo));
      list.Add(new OracleParameter("TABARRU_DISCOUNT_RATE", (object) model_alloc.DiscountRateTabarru));
      list.Add(new OracleParameter("TABARRU_DISCOUNT_NET_RATE", (object) model_alloc.DiscountNetRateTabarru));
      list.Add(new OracleParameter("CREATED_BY", (object) UserGlobals.GetUserName()));
      // The creation timestamp is fetched through the same command as the insert.
      list.Add(new OracleParameter("CREATION_DATE", (object) this.GetSysdateObject(command)));
      DB.InsertRecord("IL_DOC_ALLOCATIONHD_T", list.ToArray(), command);
    }

    /// <summary>
    /// Inserts one allocation detail row and then, unless FromReversal is set, writes its child
    /// records. Charges get consecutive serials and may carry their own commissions and re-takaful.
    /// Fund breakups, detail-level commissions and the detail's re-takaful record are each
    /// inserted, or updated when a live match already exists.
    /// </summary>
    public void InsertDetail(
      DocumentHeaderModelILAS model,
      AllocationDetailDataModel detail,
      List<AllocationTransactionTypeDataModel> TransTypes,
      OracleCommand command,
      bool FromReversal = false)
    {
      // First throws if TransTypes holds no entry whose Code equals the detail's transaction type,
      // so the caller must pass a complete list.
      AllocationTransactionTypeDataModel transactionTypeDataModel = ((IEnumerable<AllocationTransactionTypeDataModel>) TransTypes.FindAll((Predicate<AllocationTransactionTypeDataModel>) (f => f.Code == detail.TransactionType))).First<AllocationTransactionTypeDataModel>();
      // For a deduction that is not a reversal, every nonzero amount and rate is forced negative,
      // so 150 and -150 both become -150. Zero is skipped so it is not turned into -0.0.
      if (transactionTypeDataModel.IsTypeDeduction && !detail.IsReversal)
      {
        if (detail.PIARate != 0.0)
          detail.PIARate = Math.Abs(detail.PIARate) * -1.0;
        if (detail.PIAAmount != 0.0)
          detail.PIAAmount = Math.Abs(detail.PIAAmount) * -1.0;
        if (detail.PIANetRate != 0.0)
          detail.PIANetRate = Math.Abs(detail.PIANetRate) * -1.0;
        if (detail.PIANetAmount != 0.0)
          detail.PIANetAmount = Math.Abs(detail.PIANetAmount) * -1.0;
        if (detail.ContributionPaidAmount != 0.0)
          detail.ContributionPaidAmount = Math.Abs(detail.ContributionPaidAmount) * -1.0;
      }
      // A NaN PIAAmount passes through the sign step unchanged, because NaN != 0. It is stored as
      // 0 here.
      if (double.IsNaN(detail.PIAAmount))
        detail.PIAAmount = 0.0;
      List<OracleParameter> list = ((IEnumerable<OracleParameter>) model.GetWhereParams).ToList<OracleParameter>();
      list.Add(new OracleParameter("ALLOCATION_ID", (object) detail.AllocationId));
      list.Add(new OracleParameter("SUB_SERIAL_NO", (object) detail.SubSerialNo));
      list.Add(new OracleParameter("ALLOCATION_TYPE", (object) detail.AllocationType));
      list.Add(new OracleParameter("TRANSACTION_TYPE", (object) detail.TransactionType));
      list.Add(new OracleParameter("TRANSACTION_DATE", (object) detail.TransactionDate.ToDateTime("dd/MM/yyyy").Value));
      list.Add(new OracleParameter("MONTH_NO", (object) detail.MonthNo));
      list.Add(new OracleParameter("SUM_COVERED", (object) detail.SumCovered));
      list.Add(new OracleParameter("CONTRIBUTION_PAID_AMT", (object) detail.ContributionPaidAmount));
      list.Add(new OracleParameter("PIA_RATE", (object) detail.PIARate));
      list.Add(new OracleParameter("PIA_AMOUNT", (object) detail.PIAAmount));
      list.Add(new OracleParameter("PIA_NET_RATE", (object) detail.PIANetRate));
      list.Add(new OracleParameter("PIA_NET_AMOUNT", (object) detail.PIANetAmount));
      list.Add(new OracleParameter("PREV_CASH_VALUE", (object) detail.PreviousCashValue));
      list.Add(new OracleParameter("CURRENT_CASH_VALUE", (object) detail.CurrentCashValue));
      list.Add(new OracleParameter("NARRATION", (object) detail.Narration));
      list.Add(new OracleParameter("MEMBER_AGE", (object) detail.MemberAge));
      list.Add(new OracleParameter("COMM_UNIT_PROCESS_ID", (object) detail.CommissionUnitProcessId));
      list.Add(new OracleParameter("COMM_PROCESSED_TAG", (object) detail.CommissionProcessTag));
      list.Add(new OracleParameter("SOURCE_REF_NO", (object) detail.SourceRefNo));
      list.Add(new OracleParameter("BENEFIT_CODE", (object) detail.RiderCode));
      list.Add(new OracleParameter("LOADING_TYPE", (object) detail.LoadingType));
      list.Add(new OracleParameter("LOADING_CODE", (object) detail.LoadingCode));
      list.Add(new OracleParameter("CREATED_BY", (object) UserGlobals.GetUserName()));
      list.Add(new OracleParameter("CREATION_DATE", (object) this.GetSysdateObject(command)));
      if (!string.IsNullOrEmpty(detail.TransactionDateRequested))
        list.Add(new OracleParameter("REQUESTED_DATE", (object) detail.TransactionDateRequested.ToDateTime("dd/MM/yyyy").Value));
      if (!string.IsNullOrEmpty(detail.DueDate))
        list.Add(new OracleParameter("DUE_DATE", (object) detail.DueDate.ToDateTime("dd/MM/yyyy").Value));
      // The old row is marked as reversed before the backdate check below. A backdated reversal
      // that is then rejected has already issued that update on the command.
      if (detail.IsReversal)
      {
        this.MarkOldRecordAsReversed(model, "IL_DOC_ALLOCATIONDTL_T", detail, command);
        list.Add(new OracleParameter("SUB_SERIAL_NO_REV", (object) detail.SubSerialNoReversal));
      }
      // The check is skipped for the unit simulator and when no day-end posting date is set. Only
      // calendar dates are compared: with a posting date of 15/03/2024, a transaction on
      // 14/03/2024 throws, while one on 15/03/2024 passes.
      if (!this.FromUnitSimulator && !string.IsNullOrEmpty(this.PostingDateDayEnd) && detail.TransactionDate.ToDateTime("dd/MM/yyyy").Value.Date < this.PostingDateDayEnd.ToDateTime("dd/MM/yyyy").Value.Date)
        throw new CustomException("Backdated Transaction Date Cannot be Processed");
      DB.InsertRecord("IL_DOC_ALLOCATIONDTL_T", list.ToArray(), command);
      // Reversal callers get only the detail row. No charges, fund, commission or re-takaful
      // children are written.
      if (FromReversal)
        return;
      int SUB_SERIAL_NO = detail.SubSerialNo;
      // Charge serials start from this value and rise by one per charge. If it returns 5, three
      // charges get serials 5, 6 and 7, and each charge's commissions carry that charge's serial.
      int OtherChargesPK = this.GetMaxSerialNoOtherCharges(model, detail.AllocationId, command);
      if (detail.ChargesDetails != null)
      {
        foreach (AllocationDetailChargesDataModel chargesDetail in detail.ChargesDetails)
        {
          chargesDetail.SerialNo = OtherChargesPK;
          this.InsertOtherCharges(model, chargesDetail, TransTypes, command);
          if (chargesDetail.CommissionDetails != null)
          {
            foreach (AllocationDetailCommissionBreakupDataModel commissionDetail in chargesDetail.CommissionDetails)
            {
              // The commission key is fetched again for each item. When a match is found below, it
              // is replaced with the existing row's serial.
              commissionDetail.PKSerialNo = this.GetMaxSerialNoCommission(model, commissionDetail.AllocationId, command);
              commissionDetail.SubSerialNo = detail.SubSerialNo;
              commissionDetail.ChargeSerialNo = OtherChargesPK;
              // Charge-level commissions are matched using the charge's transaction type, not the
              // detail's.
              int foundSerialNo = this.CommissionBreakUpFound(model, commissionDetail, chargesDetail.TransactionType, command);
              if (foundSerialNo == 0)
              {
                this.InsertCommission(model, commissionDetail, TransTypes, command);
              }
              else
              {
                commissionDetail.PKSerialNo = foundSerialNo;
                this.UpdateCommission(model, commissionDetail, command);
              }
            }
          }
          // The serial advances even for charges that have no commissions, so serials stay aligned
          // with the charge order.
          ++OtherChargesPK;
        }
      }
      if (detail.FundBreakUpDetails != null)
      {
        foreach (AllocationDetailFundBreakupDataModel breakUpDetail in detail.FundBreakUpDetails)
        {
          // Fund breakups are tied to the detail through its sub serial and are matched using the
          // detail's transaction type.
          breakUpDetail.SubSerialNo = SUB_SERIAL_NO;
          int foundSerialNo = this.FundBreakUpFound(model, breakUpDetail, detail.TransactionType, command);
          if (foundSerialNo == 0)
            this.InsertFund(model, breakUpDetail, TransTypes, command);
          else
            this.UpdateFund(model, breakUpDetail, TransTypes, command, false);
        }
      }
      if (detail.CommissionDetails != null)
      {
        foreach (AllocationDetailCommissionBreakupDataModel commissionDetail in detail.CommissionDetails)
        {
          commissionDetail.PKSerialNo = this.GetMaxSerialNoCommission(model, commissionDetail.AllocationId, command);
          commissionDetail.SubSerialNo = SUB_SERIAL_NO;
          int foundSerialNo = this.CommissionBreakUpFound(model, commissionDetail, detail.TransactionType, command);
          if (foundSerialNo == 0)
            this.InsertCommission(model, commissionDetail, TransTypes, command);
          else
            this.UpdateCommission(model, commissionDetail, command);
        }
      }
      // ReTakafulDetails is a single record, not a list. When it is absent, the method ends here.
      if (detail.ReTakafulDetails == null)
        return;
      detail.ReTakafulDetails.SubSerialNo = SUB_SERIAL_NO;
      int reTakafulSerialNo = this.ReTakafulBreakUpFound(model, detail.ReTakafulDetails, detail.TransactionType, command);
      if (reTakafulSerialNo == 0)
      {
        this.InsertReTakaful(model, detail.ReTakafulDetails, TransTypes, command);
      }
      else
      {
        // On a match, the existing RI_SR_NO is copied in so the update targets that row.
        detail.ReTakafulDetails.RISerialNo = reTakafulSerialNo;
        this.UpdateReTakaful(model, detail.ReTakafulDetails, command);
      }
    }

    /// <summary>
    /// Inserts one charge row into IL_DOC_ALLOC_DTL_CHARGES_NEW_T using the SerialNo the caller has
    /// already assigned. The net rate and amount columns come from the PIANetRate and PIANetAmount
    /// properties. If the charge carries a re-takaful record, that record is then inserted, or
    /// updated when a match exists.
    /// </summary>
    public void InsertOtherCharges(
      DocumentHeaderModelILAS model,
      AllocationDetailChargesDataModel charge,
      List<AllocationTransactionTypeDataModel> TransTypes,
      OracleCommand command)
    {
      List<OracleParameter> list = ((IEnumerable<OracleParameter>) model.GetWhereParams).ToList<OracleParameter>();
      list.Add(new OracleParameter("ALLOCATION_ID", (object) charge.AllocationId));
      list.Add(new OracleParameter("SUB_SERIAL_NO", (object) charge.SubSerialNo));
      list.Add(new OracleParameter("CHARGE_RATE", (object) charge.Rate));
      list.Add(new OracleParameter("CHARGE_AMOUNT", (object) charge.Amount));
      list.Add(new OracleParameter("ALLOCATION_TYPE", (object) charge.AllocationType));
      list.Add(new OracleParameter("TRANSACTION_TYPE", (object) charge.TransactionType));
      list.Add(new OracleParameter("TRANSACTION_DATE", (object) charge.TransactionDate.ToDateTime("dd/MM/yyyy").Value));
      list.Add(new OracleParameter("MONTH_NO", (object) charge.MonthNo));
      list.Add(new OracleParameter("RIDER_CODE", (object) charge.RiderCode));
      list.Add(new OracleParameter("SERIAL_NO", (object) charge.SerialNo));
      list.Add(new OracleParameter("CHARGE_CODE", (object) charge.ChargesCode));
      list.Add(new OracleParameter("CHARGE_NATURE", (object) charge.ChargeNature));
      list.Add(new OracleParameter("CHARGE_NET_RATE", (object) charge.PIANetRate));
      list.Add(new OracleParameter("CHARGE_NET_AMOUNT", (object) charge.PIANetAmount));
      list.Add(new OracleParameter("CREATED_BY", (object) UserGlobals.GetUserName()));
      list.Add(new OracleParameter("CREATION_DATE", (object) this.GetSysdateObject(command)));
      // A reversal marks the original charge row first and records which sub serial it reverses.
      if (charge.IsReversal)
      {
        this.MarkOldRecordAsReversed(model, "IL_DOC_ALLOC_DTL_CHARGES_NEW_T", charge, command);
        list.Add(new OracleParameter("SUB_SERIAL_NO_REV", (object) charge.SubSerialNoReversal));
      }
      DB.InsertRecord("IL_DOC_ALLOC_DTL_CHARGES_NEW_T", list.ToArray(), command);
      if (charge.ReTakafulDetails == null)
        return;
      // Links the re-takaful record to this charge through sub serial, charge serial and rider
      // code. The nonzero ChargeSerialNo makes ReTakafulBreakUpFound filter on it.
      charge.ReTakafulDetails.SubSerialNo = charge.SubSerialNo;
      charge.ReTakafulDetails.ChargeSerialNo = charge.SerialNo;
      charge.ReTakafulDetails.RiderCode = charge.RiderCode;
      int foundSerialNo = this.ReTakafulBreakUpFound(model, charge.ReTakafulDetails, charge.TransactionType, command);
      if (foundSerialNo == 0)
      {
        this.InsertReTakaful(model, charge.ReTakafulDetails, TransTypes, command);
      }
      else
      {
        charge.ReTakafulDetails.RISerialNo = foundSerialNo;
        this.UpdateReTakaful(model, charge.ReTakafulDetails, command);
      }
    }

    /// <summary>
    /// Inserts one fund breakup row into IL_DOC_ALLOC_DTL_BREAKUP_T. It applies the same deduction
    /// sign rule as InsertDetail and copies DEDUCTION_TYPE from the matching transaction type, so
    /// TransTypes must contain breakup.TransactionType or First throws.
    /// </summary>
    public void InsertFund(
      DocumentHeaderModelILAS model,
      AllocationDetailFundBreakupDataModel breakup,
      List<AllocationTransactionTypeDataModel> TransTypes,
      OracleCommand command)
    {
      AllocationTransactionTypeDataModel transactionTypeDataModel = ((IEnumerable<AllocationTransactionTypeDataModel>) TransTypes.FindAll((Predicate<AllocationTransactionTypeDataModel>) (f => f.Code == breakup.TransactionType))).First<AllocationTransactionTypeDataModel>();
      // For a deduction that is not a reversal, the nonzero net amount, unit count and RI net
      // amount become negative. A deduction of 12.5 units is stored as -12.5, and zero values stay
      // as they are.
      if (transactionTypeDataModel.IsTypeDeduction && !breakup.IsReversal)
      {
        if (breakup.TotalNetAmountNIV != 0.0)
          breakup.TotalNetAmountNIV = Math.Abs(breakup.TotalNetAmountNIV) * -1.0;
        if (breakup.NoOfUnits != 0.0)
          breakup.NoOfUnits = Math.Abs(breakup.NoOfUnits) * -1.0;
        if (breakup.RINetAmount != 0.0)
          breakup.RINetAmount = Math.Abs(breakup.RINetAmount) * -1.0;
      }
      // A NaN unit count, for example one left by a division without a price, survives the sign
      // step and is stored as 0.
      if (double.IsNaN(breakup.NoOfUnits))
        breakup.NoOfUnits = 0.0;
      List<OracleParameter> list = ((IEnumerable<OracleParameter>) model.GetWhereParams).ToList<OracleParameter>();
      list.Add(new OracleParameter("ALLOCATION_ID", (object) breakup.AllocationId));
      list.Add(new OracleParameter("SUB_SERIAL_NO", (object) breakup.SubSerialNo));
      list.Add(new OracleParameter("FUND_CODE", (object) breakup.FundCode));
      // UNIT_PROCESS_DATE, REQUESTED_DATE and DUE_DATE are included only when their text is
      // present, and each must parse as dd/MM/yyyy.
      if (!string.IsNullOrEmpty(breakup.UnitProcessDate))
        list.Add(new OracleParameter("UNIT_PROCESS_DATE", (object) breakup.UnitProcessDate.ToDateTime("dd/MM/yyyy").Value));
      list.Add(new OracleParameter("FUND_SHARE", (object) breakup.FundShare));
      list.Add(new OracleParameter("TOTAL_NET_AMOUNT", (object) breakup.TotalNetAmountNIV));
      list.Add(new OracleParameter("RI_NET_AMOUNT", (object) breakup.RINetAmount));
      list.Add(new OracleParameter("UNIT_PRICE", (object) breakup.UnitPrice));
      list.Add(new OracleParameter("NO_OF_UNITS", (object) breakup.NoOfUnits));
      list.Add(new OracleParameter("ALLOCATION_TYPE", (object) breakup.AllocationType));
      list.Add(new OracleParameter("DEDUCTION_TYPE", (object) transactionTypeDataModel.DeductionType));
      list.Add(new OracleParameter("TRANSACTION_TYPE", (object) breakup.TransactionType));
      list.Add(new OracleParameter("TRANSACTION_DATE", (object) breakup.TransactionDate.ToDateTime("dd/MM/yyyy").Value));
      list.Add(new OracleParameter("MONTH_NO", (object) breakup.MonthNo));
      list.Add(new OracleParameter("BID_OFFER_RATE", (object) breakup.BidOfferSpreadRate));
      list.Add(new OracleParameter("BID_OFFER_AMOUNT", (object) breakup.BidOfferSpreadAmount));
      list.Add(new OracleParameter("PIA_AMOUNT", (object) breakup.PIAAmount));
      if (!string.IsNullOrEmpty(breakup.TransactionDateRequested))
        list.Add(new OracleParameter("REQUESTED_DATE", (object) breakup.TransactionDateRequested.ToDateTime("dd/MM/yyyy").Value));
      if (!string.IsNullOrEmpty(breakup.DueDate))
        list.Add(new OracleParameter("DUE_DATE", (object) breakup.DueDate.ToDateTime("dd/MM/yyyy").Value));
      list.Add(new OracleParameter("CREATED_BY", (object) UserGlobals.GetUserName()));
      list.Add(new OracleParameter("CREATION_DATE", (object) this.GetSysdateObject(command)));
      // A reversal marks the old breakup row as reversed before the new row is inserted with
      // SUB_SERIAL_NO_REV.
      if (breakup.IsReversal)
      {
        this.MarkOldRecordAsReversed(model, "IL_DOC_ALLOC_DTL_BREAKUP_T", breakup, command);
        list.Add(new OracleParameter("SUB_SERIAL_NO_REV", (object) breakup.SubSerialNoReversal));
      }
      DB.InsertRecord("IL_DOC_ALLOC_DTL_BREAKUP_T", list.ToArray(), command);
    }
  }
}
