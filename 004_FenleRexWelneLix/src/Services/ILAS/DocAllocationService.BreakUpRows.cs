/*
 * Writes allocation breakup rows for one document header into Oracle tables, and reads the latest
 * fund price date, all through the caller's OracleCommand. The insert methods start from the
 * header's where-parameters, add the breakup's columns plus audit values, and write one row. For a
 * reversal they first call MarkOldRecordAsReversed to flag the earlier row and then store its
 * sub-serial on the new row. The update methods rebuild an UPDATE statement from the header's
 * where condition plus breakup key columns. For deduction transaction types, commission and fund
 * amounts are made negative before they are written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Inserts one commission breakup row into IL_DOC_ALLOC_DTL_COMM_T. It may change
        /// breakup.CommissionAmount in place, so the caller's object afterwards holds the signed
        /// value that was stored.
        /// </summary>
        public void InsertCommission(DocumentHeaderModelILAS model, AllocationDetailCommissionBreakupDataModel breakup, List<AllocationTransactionTypeDataModel> TransTypes, OracleCommand command)
        {
            // An AGENT_ID of 0 writes nothing, with no error and no reversal marking.
            if (breakup.Commission.AGENT_ID == 0)
                return;
            // FindAll(...).First() throws InvalidOperationException when no transaction type has
            // this code. If several match, the first in list order supplies IsTypeDeduction and
            // DeductionType.
            AllocationTransactionTypeDataModel TransType = TransTypes.FindAll(f => f.Code == breakup.TransactionType).First();
            // Deductions are stored as negative amounts, but only for non-reversal rows with
            // RiderCode 0; reversals and rider rows keep the sign they came with. Example: 250
            // becomes -250, -250 stays -250, and 0 is left alone by the inner check.
            if (TransType.IsTypeDeduction && !breakup.IsReversal && breakup.RiderCode == 0)
            {
                if (breakup.CommissionAmount != 0)
                    breakup.CommissionAmount = Math.Abs(breakup.CommissionAmount) * -1;
            }
            //Initialize parameter 
            List<OracleParameter> fields = model.GetWhereParams.ToList();
            // These columns follow the header's where-parameters, so the inserted row also carries
            // the header key columns that GetWhereParams supplies.
            fields.Add(new OracleParameter("ALLOCATION_ID", breakup.AllocationId));
            fields.Add(new OracleParameter("SUB_SERIAL_NO", breakup.SubSerialNo));
            fields.Add(new OracleParameter("SERIAL_NO", breakup.Commission.SERIAL_NO));
            fields.Add(new OracleParameter("CHANNEL_ID", breakup.Commission.CHANNEL_ID));
            fields.Add(new OracleParameter("MODEL_ID", breakup.Commission.MODEL_ID));
            fields.Add(new OracleParameter("AGENT_ID", breakup.Commission.AGENT_ID));
            fields.Add(new OracleParameter("PARTNER_ID", breakup.Commission.PARTNER_ID));
            fields.Add(new OracleParameter("DESIGNATION_ID", breakup.Commission.DESIGNATION_ID));
            fields.Add(new OracleParameter("DESIGNATION_LEVEL", breakup.Commission.DESIGNATION_LEVEL));
            // For ad hoc contribution allocations COMMISSION_RATE takes the top-up rate.
            // COMMISSION_RATE_TOPUP below is bound to the top-up rate in both cases, so for ad hoc
            // rows both columns hold the same value.
            if (breakup.AllocationType == ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
                fields.Add(new OracleParameter("COMMISSION_RATE", breakup.Commission.COMMISSION_RATE_TOPUP));
            else
                fields.Add(new OracleParameter("COMMISSION_RATE", breakup.Commission.COMMISSION_RATE));
            fields.Add(new OracleParameter("COMMISSION_RATE_TOPUP", breakup.Commission.COMMISSION_RATE_TOPUP));     
            fields.Add(new OracleParameter("JUMP_TAG", breakup.Commission.JUMP_TAG));
            fields.Add(new OracleParameter("COMMISSION_NATURE", breakup.Commission.COMMISSION_NATURE));
            // This is the amount after the sign rule above, not necessarily the value the caller
            // passed in.
            fields.Add(new OracleParameter("COMMISSION_AMOUNT", breakup.CommissionAmount));
            fields.Add(new OracleParameter("COMMISSION_TYPE", breakup.CommissionType));
            fields.Add(new OracleParameter("DEFERRED_TAG", breakup.DeferredTag));
            fields.Add(new OracleParameter("GROSS_CONTRIBUTION", breakup.InstallmentAmount));
            fields.Add(new OracleParameter("AGENCY_TYPE", breakup.Commission.AGENCY_TYPE));
            // TransactionDate is a string that must be in dd/MM/yyyy form, and .Value assumes the
            // conversion produced a date.
            fields.Add(new OracleParameter("TRANSACTION_DATE", breakup.TransactionDate.ToDateTime("dd/MM/yyyy").Value));
            fields.Add(new OracleParameter("ALLOCATION_TYPE", breakup.AllocationType));
            // DEDUCTION_TYPE is taken from the matched transaction type, not from the breakup.
            fields.Add(new OracleParameter("DEDUCTION_TYPE", TransType.DeductionType));
            fields.Add(new OracleParameter("TRANSACTION_TYPE", breakup.TransactionType));
            fields.Add(new OracleParameter("MONTH_NO", breakup.MonthNo));
            fields.Add(new OracleParameter("POLICY_TERM", breakup.Commission.POLICY_TERM));
            fields.Add(new OracleParameter("PK_SERIAL_NO", breakup.PKSerialNo));
            fields.Add(new OracleParameter("RIDER_CODE", breakup.RiderCode));
            fields.Add(new OracleParameter("INSTALLMENT_NO", breakup.InstallmentNo));

            // The jump-tag and business-credit columns are copied from breakup.Commission as they
            // are, with no adjustment.
            fields.Add(new OracleParameter("JUMP_TAG_ADHOC", breakup.Commission.JUMP_TAG_ADHOC));
            fields.Add(new OracleParameter("JUMP_TAG_BUS_CREDIT_ADHOC", breakup.Commission.JUMP_TAG_BUS_CREDIT_ADHOC));
            fields.Add(new OracleParameter("JUMP_TAG_BUS_CREDIT_REGULAR", breakup.Commission.JUMP_TAG_BUS_CREDIT_REGULAR));
            fields.Add(new OracleParameter("BUS_CREDIT_ADHOC", breakup.Commission.BUS_CREDIT_ADHOC));
            fields.Add(new OracleParameter("BUS_CREDIT_REGULAR", breakup.Commission.BUS_CREDIT_REGULAR));

            fields.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            // The creation date comes from GetSysdateObject on the same command, which ties it to
            // the database's clock rather than the client's.
            fields.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));

            // For a reversal the earlier row is updated before the new row is inserted. If the
            // insert then fails, whatever the caller does with the command's transaction decides
            // whether that update stays.
            if (breakup.IsReversal)
            {
                // The row that gets flagged is found by SubSerialNoReversal, not by the new row's
                // SubSerialNo.
                MarkOldRecordAsReversed(model, "IL_DOC_ALLOC_DTL_COMM_T", breakup, command);
                // SUB_SERIAL_NO_REV links the new row back to the row it reverses, and it is only
                // written for reversals.
                fields.Add(new OracleParameter("SUB_SERIAL_NO_REV", breakup.SubSerialNoReversal));
            }

            //Execute Insertion
            DB.InsertRecord("IL_DOC_ALLOC_DTL_COMM_T", fields.ToArray(), command);
        }

        /// <summary>
        /// Inserts one re-takaful breakup row into IL_DOC_ALLOC_DTL_REINS_T. Unlike
        /// InsertCommission it has no agent check and no sign rule, so amounts are written as
        /// given.
        /// </summary>
        public void InsertReTakaful(DocumentHeaderModelILAS model, AllocationDetailReTakafulBreakupDataModel breakup, List<AllocationTransactionTypeDataModel> TransTypes, OracleCommand command)
        {
            // Throws if no transaction type matches the code. The match is used only for
            // DEDUCTION_TYPE here.
            AllocationTransactionTypeDataModel TransType = TransTypes.FindAll(f => f.Code == breakup.TransactionType).First();
            //Initialize parameter 
            List<OracleParameter> fields = model.GetWhereParams.ToList();
            // RISerialNo is assigned from GetMaxSerialNoReTakaful and written back into breakup
            // before the insert. UpdateReTakaful later keys on that same RISerialNo, so the caller
            // has to keep this breakup object, or its serial, to update the row.
            breakup.RISerialNo = GetMaxSerialNoReTakaful(model, breakup.AllocationId, command);
            fields.Add(new OracleParameter("ALLOCATION_ID", breakup.AllocationId));
            fields.Add(new OracleParameter("SUB_SERIAL_NO", breakup.SubSerialNo));
            fields.Add(new OracleParameter("COMPANY_RETENTION", breakup.CompanyRetention));
            fields.Add(new OracleParameter("RETENTION_SA", breakup.RetentionSA));
            fields.Add(new OracleParameter("RETENTION_CONTRIBUTION", breakup.RetentionContribution));
            fields.Add(new OracleParameter("QUOTA_SHARE", breakup.QuotaShare));
            fields.Add(new OracleParameter("QUOTA_SHARE_SA", breakup.QuotaShareSA));
            fields.Add(new OracleParameter("QUOTA_SHARE_CONTRIBUTION", breakup.QuotaShareContribution));
            fields.Add(new OracleParameter("QUOTA_SHARE_LIMIT", breakup.QuotaShareContribution));
            fields.Add(new OracleParameter("TREATY_LIMIT", breakup.TreatyLimit));
            fields.Add(new OracleParameter("SUM_COVERED", breakup.SumCovered));
            fields.Add(new OracleParameter("NET_CONTRIBUTION", breakup.NetContribution));
            fields.Add(new OracleParameter("NET_RATE", breakup.NetRate));
            // Uses the same dd/MM/yyyy string format as the commission insert.
            fields.Add(new OracleParameter("TRANSACTION_DATE", breakup.TransactionDate.ToDateTime("dd/MM/yyyy").Value));
            fields.Add(new OracleParameter("ALLOCATION_TYPE", breakup.AllocationType));
            fields.Add(new OracleParameter("DEDUCTION_TYPE", TransType.DeductionType));
            fields.Add(new OracleParameter("TRANSACTION_TYPE", breakup.TransactionType));
            fields.Add(new OracleParameter("MONTH_NO", breakup.MonthNo));
            // Binds the serial number that was just assigned at the top of this method.
            fields.Add(new OracleParameter("RI_SR_NO", breakup.RISerialNo));
            fields.Add(new OracleParameter("CHARGE_SERIAL_NO", breakup.ChargeSerialNo));
            fields.Add(new OracleParameter("RIDER_CODE", breakup.RiderCode));
            fields.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            fields.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));

            // Same reversal order as InsertCommission: the earlier row in IL_DOC_ALLOC_DTL_REINS_T
            // is flagged first, and then the new row records which sub-serial it reverses.
            if (breakup.IsReversal)
            {
                MarkOldRecordAsReversed(model, "IL_DOC_ALLOC_DTL_REINS_T", breakup, command);
                fields.Add(new OracleParameter("SUB_SERIAL_NO_REV", breakup.SubSerialNoReversal));
            }

            //Execute Insertion
            DB.InsertRecord("IL_DOC_ALLOC_DTL_REINS_T", fields.ToArray(), command);
        }

        /// <summary>
        /// Flags the rows in TableName matching the header condition, AllocationId and
        /// SubSerialNoReversal as reversed, and stamps who did it and when. TableName is placed
        /// straight into the SQL text, so it has to be a table name that callers supply. Both
        /// insert methods above call it.
        /// </summary>
        public void MarkOldRecordAsReversed(DocumentHeaderModelILAS model, string TableName, DocAllocationCommonModel detail, OracleCommand command)
        {
            // The statement is "update <table> set ... <header where> and ...", so
            // model.GetWhereCond has to open the WHERE clause for the appended "and" terms to form
            // valid SQL.
            StringBuilder str = new StringBuilder("update ").Append(TableName).Append(" set ");
            str.Append("REVERSAL_TAG=:REVERSAL_TAG ");
            str.Append(", REVERSE_DATE=:REVERSE_DATE ");
            str.Append(", REVERSE_BY=:REVERSE_BY ");

            str.Append(", LAST_UPDATED_BY=:LAST_UPDATED_BY ");
            // LAST_UPDATE_DATE uses the database's sysdate expression inline, while REVERSE_DATE
            // below is bound from a value fetched through the command.
            str.Append(", LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
            str.Append(model.GetWhereCond);
            str.Append(" and ALLOCATION_ID=:ALLOCATION_ID");
            str.Append(" and SUB_SERIAL_NO=:SUB_SERIAL_NO");

            //Initialize Parameters
            List<OracleParameter> fields = new List<OracleParameter>();
            // REVERSAL_TAG is set to the literal "Y".
            fields.Add(new OracleParameter("REVERSAL_TAG", "Y"));
            fields.Add(new OracleParameter("REVERSE_DATE", GetSysdateObject(command)));
            fields.Add(new OracleParameter("REVERSE_BY", UserGlobals.GetUserName()));
            fields.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            fields.Add(new OracleParameter("ALLOCATION_ID", detail.AllocationId));
            // Binds SubSerialNoReversal, so the statement targets the original row and not the
            // reversing row being inserted. Every row matching this key under the header condition
            // is flagged.
            fields.Add(new OracleParameter("SUB_SERIAL_NO", detail.SubSerialNoReversal));

            //Execute Update
            DB.ExecuteDML(str.ToString(), fields.ToArray(), false, command);
        }

        /// <summary>
        /// Updates fund breakup rows in IL_DOC_ALLOC_DTL_BREAKUP_T that have not yet been
        /// unit-processed. When UpdateExistingOnly is true, only the unit price, unit count, audit
        /// columns and optional process date change, and the net amount, RI amount and bid/offer
        /// columns are left as they are.
        /// </summary>
        public void UpdateFund(DocumentHeaderModelILAS model, AllocationDetailFundBreakupDataModel breakup, List<AllocationTransactionTypeDataModel> TransTypes, OracleCommand command, bool UpdateExistingOnly = false)
        {
            // Throws if the transaction type code is not in TransTypes.
            AllocationTransactionTypeDataModel TransType = TransTypes.FindAll(f => f.Code == breakup.TransactionType).First();
            // Deductions (non-reversal) force the net amount, units and RI amount negative, and
            // the breakup object is changed in place. Unlike InsertCommission there is no
            // rider-code condition. Example: NoOfUnits 12.5 becomes -12.5. The sign is applied
            // even when UpdateExistingOnly is true, because NO_OF_UNITS is always written.
            if (TransType.IsTypeDeduction && !breakup.IsReversal)
            {
                if (breakup.TotalNetAmountNIV != 0)
                    breakup.TotalNetAmountNIV = Math.Abs(breakup.TotalNetAmountNIV) * -1;
                if (breakup.NoOfUnits != 0)
                    breakup.NoOfUnits = Math.Abs(breakup.NoOfUnits) * -1;
                if (breakup.RINetAmount != 0)
                    breakup.RINetAmount = Math.Abs(breakup.RINetAmount) * -1;
            }
            //Prepare Statement
            StringBuilder str = new StringBuilder("update IL_DOC_ALLOC_DTL_BREAKUP_T set ");
            str.Append(" UNIT_PRICE=:UNIT_PRICE ");
            str.Append(", NO_OF_UNITS=:NO_OF_UNITS ");
            str.Append(", LAST_UPDATED_BY=:LAST_UPDATED_BY ");
            str.Append(", LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
            // The UNIT_PROCESS_DATE placeholder and its parameter are guarded by the same test, so
            // the SQL and the parameter list stay matched. Leaving the date empty leaves the
            // column null, and the row stays open for later calls.
            if (!String.IsNullOrEmpty(breakup.UnitProcessDate))
                str.Append(", UNIT_PROCESS_DATE=:UNIT_PROCESS_DATE ");
            // This block has a twin in the parameter list below; a column added here needs a
            // parameter in the same position there.
            if (!UpdateExistingOnly)
            {
                str.Append(", TOTAL_NET_AMOUNT=:TOTAL_NET_AMOUNT ");
                str.Append(", RI_NET_AMOUNT=:RI_NET_AMOUNT ");
                str.Append(", BID_OFFER_RATE=:BID_OFFER_RATE ");
                str.Append(", BID_OFFER_AMOUNT=:BID_OFFER_AMOUNT ");
            }
            str.Append(model.GetWhereCond);
            str.Append(" and ALLOCATION_ID=:ALLOCATION_ID");
            str.Append(" and SUB_SERIAL_NO=:SUB_SERIAL_NO");
            str.Append(" and TRANSACTION_TYPE=:TRANSACTION_TYPE");
            str.Append(" and ALLOCATION_TYPE=:ALLOCATION_TYPE");
            str.Append(" and FUND_CODE=:FUND_CODE");
            str.Append(" and MONTH_NO=:MONTH_NO");
            // Only rows with a null UNIT_PROCESS_DATE match. Once a call sets the process date,
            // later calls with the same key update nothing, and no error is raised.
            str.Append(" and UNIT_PROCESS_DATE is null ");

            //Initialize Parameters
            List<OracleParameter> fields = new List<OracleParameter>();
            // Parameters are added in the same order as their placeholders appear in the
            // statement. Keep the two in step, since ODP.NET binds by position unless BindByName
            // is set.
            fields.Add(new OracleParameter("UNIT_PRICE", breakup.UnitPrice));
            fields.Add(new OracleParameter("NO_OF_UNITS", breakup.NoOfUnits));
            fields.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            if (!String.IsNullOrEmpty(breakup.UnitProcessDate))
                fields.Add(new OracleParameter("UNIT_PROCESS_DATE", breakup.UnitProcessDate.ToDateTime("dd/MM/yyyy").Value));
            if (!UpdateExistingOnly)
            {
                fields.Add(new OracleParameter("TOTAL_NET_AMOUNT", breakup.TotalNetAmountNIV));
                fields.Add(new OracleParameter("RI_NET_AMOUNT", breakup.RINetAmount));
                fields.Add(new OracleParameter("BID_OFFER_RATE", breakup.BidOfferSpreadRate));
                fields.Add(new OracleParameter("BID_OFFER_AMOUNT", breakup.BidOfferSpreadAmount));
            }
            // These key parameters follow the SET parameters, matching the order of the WHERE
            // placeholders.
            fields.Add(new OracleParameter("ALLOCATION_ID", breakup.AllocationId));
            fields.Add(new OracleParameter("SUB_SERIAL_NO", breakup.SubSerialNo));
            fields.Add(new OracleParameter("TRANSACTION_TYPE", breakup.TransactionType));
            fields.Add(new OracleParameter("ALLOCATION_TYPE", breakup.AllocationType));
            fields.Add(new OracleParameter("FUND_CODE", breakup.FundCode));
            fields.Add(new OracleParameter("MONTH_NO", breakup.MonthNo));

            //Execute Update
            DB.ExecuteDML(str.ToString(), fields.ToArray(), false, command);
        }

        /// <summary>
        /// Overwrites only COMMISSION_AMOUNT, plus the audit columns, on the matching commission
        /// rows. No sign rule is applied here, so a deduction amount has to arrive already negative
        /// if it should be stored that way.
        /// </summary>
        public void UpdateCommission(DocumentHeaderModelILAS model, AllocationDetailCommissionBreakupDataModel breakup, OracleCommand command)
        {
            //Prepare Statement
            StringBuilder str = new StringBuilder("update IL_DOC_ALLOC_DTL_COMM_T set ");
            str.Append("COMMISSION_AMOUNT=:COMMISSION_AMOUNT ");
            str.Append(", LAST_UPDATED_BY=:LAST_UPDATED_BY ");
            str.Append(", LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
            str.Append(model.GetWhereCond);
            str.Append(" and ALLOCATION_ID=:ALLOCATION_ID");
            str.Append(" and SUB_SERIAL_NO=:SUB_SERIAL_NO");
            // The key here is SERIAL_NO, MONTH_NO and ALLOCATION_TYPE. TRANSACTION_TYPE is not
            // part of it, so every row sharing the other keys is updated.
            str.Append(" and SERIAL_NO=:SERIAL_NO");
            str.Append(" and MONTH_NO=:MONTH_NO");
            str.Append(" and ALLOCATION_TYPE=:ALLOCATION_TYPE");

            //Initialize Parameters
            List<OracleParameter> fields = new List<OracleParameter>();
            fields.Add(new OracleParameter("COMMISSION_AMOUNT", breakup.CommissionAmount));
            fields.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            fields.Add(new OracleParameter("ALLOCATION_ID", breakup.AllocationId));
            fields.Add(new OracleParameter("SUB_SERIAL_NO", breakup.SubSerialNo));
            // SERIAL_NO comes from the commission detail, not from the breakup's own serial
            // fields.
            fields.Add(new OracleParameter("SERIAL_NO", breakup.Commission.SERIAL_NO));
            fields.Add(new OracleParameter("MONTH_NO", breakup.MonthNo));
            fields.Add(new OracleParameter("ALLOCATION_TYPE", breakup.AllocationType));

            //Execute Update
            DB.ExecuteDML(str.ToString(), fields.ToArray(), false, command);
        }

        /// <summary>
        /// Rewrites the retention, quota share, treaty and contribution columns of a re-takaful row
        /// found by its RISerialNo. NET_RATE, which the insert writes, is not changed here.
        /// </summary>
        public void UpdateReTakaful(DocumentHeaderModelILAS model, AllocationDetailReTakafulBreakupDataModel breakup, OracleCommand command)
        {
            //Prepare Statement
            StringBuilder str = new StringBuilder("update IL_DOC_ALLOC_DTL_REINS_T set ");
            str.Append("COMPANY_RETENTION=:COMPANY_RETENTION ");
            str.Append(", RETENTION_SA=:RETENTION_SA ");
            str.Append(", RETENTION_CONTRIBUTION=:RETENTION_CONTRIBUTION ");
            str.Append(", QUOTA_SHARE=:QUOTA_SHARE ");
            str.Append(", QUOTA_SHARE_SA=:QUOTA_SHARE_SA ");
            str.Append(", QUOTA_SHARE_CONTRIBUTION=:QUOTA_SHARE_CONTRIBUTION ");
            str.Append(", QUOTA_SHARE_LIMIT=:QUOTA_SHARE_LIMIT ");
            str.Append(", TREATY_LIMIT=:TREATY_LIMIT ");
            str.Append(", SUM_COVERED=:SUM_COVERED ");
            str.Append(", NET_CONTRIBUTION=:NET_CONTRIBUTION ");
            str.Append(", LAST_UPDATED_BY=:LAST_UPDATED_BY ");
            str.Append(", LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
            str.Append(model.GetWhereCond);
            str.Append(" and ALLOCATION_ID=:ALLOCATION_ID");
            str.Append(" and SUB_SERIAL_NO=:SUB_SERIAL_NO");
            str.Append(" and MONTH_NO=:MONTH_NO");
            str.Append(" and ALLOCATION_TYPE=:ALLOCATION_TYPE");
            // RI_SR_NO has to be the value InsertReTakaful assigned to this breakup, or no row
            // matches.
            str.Append(" and RI_SR_NO=:RI_SR_NO");

            //Initialize Parameters
            List<OracleParameter> fields = new List<OracleParameter>();
            fields.Add(new OracleParameter("COMPANY_RETENTION", breakup.CompanyRetention));
            fields.Add(new OracleParameter("RETENTION_SA", breakup.RetentionSA));
            fields.Add(new OracleParameter("RETENTION_CONTRIBUTION", breakup.RetentionContribution));
            fields.Add(new OracleParameter("QUOTA_SHARE", breakup.QuotaShare));
            fields.Add(new OracleParameter("QUOTA_SHARE_SA", breakup.QuotaShareSA));
            fields.Add(new OracleParameter("QUOTA_SHARE_CONTRIBUTION", breakup.QuotaShareContribution));
            fields.Add(new OracleParameter("QUOTA_SHARE_LIMIT", breakup.QuotaShareContribution));
            fields.Add(new OracleParameter("TREATY_LIMIT", breakup.TreatyLimit));
            fields.Add(new OracleParameter("SUM_COVERED", breakup.SumCovered));
            fields.Add(new OracleParameter("NET_CONTRIBUTION", breakup.NetContribution));
            fields.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            fields.Add(new OracleParameter("ALLOCATION_ID", breakup.AllocationId));
            fields.Add(new OracleParameter("SUB_SERIAL_NO", breakup.SubSerialNo));
            fields.Add(new OracleParameter("MONTH_NO", breakup.MonthNo));
            fields.Add(new OracleParameter("ALLOCATION_TYPE", breakup.AllocationType));
            fields.Add(new OracleParameter("RI_SR_NO", breakup.RISerialNo));

            //Execute Update
            DB.ExecuteDML(str.ToString(), fields.ToArray(), false, command);
        }

        /// <summary>
        /// Returns the latest TRANSACTION_DATE in IL_FUND_PRICE_HISTORY_T for the organisation,
        /// formatted by Oracle with DateFormats.DD_MM_YYYY.
        /// </summary>
        public string GetLastEnteredPriceDate(int OrgId, OracleCommand command)
        {
            StringBuilder str = new StringBuilder("select to_char(max(TRANSACTION_DATE),'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
            str.Append("   from IL_FUND_PRICE_HISTORY_T ");
            // OrgId is an int, so only digits go into the quoted literal in the SQL text.
            str.Append(" where ORG_ID='").Append(OrgId).Append("'  ");
            DataTable dt = DB.ExecuteQuery(str.ToString(), command);
            // An aggregate query without GROUP BY returns one row even when the organisation has
            // no price history. That row's value is DBNull, and DBNull.ToString() gives an empty
            // string, so callers get "" in that case.
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return null;
        }
    }
}
