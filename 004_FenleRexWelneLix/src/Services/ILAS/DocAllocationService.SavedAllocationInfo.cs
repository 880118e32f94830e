/*
 * Loads a document's saved allocations from the database and rebuilds them as nested objects:
 * header rows from IL_DOC_ALLOCATIONHD_T, each header with its detail rows, and each detail with
 * its charges, fund breakup, commission breakup and retakaful breakup. GetSavedAllocationInfo runs
 * one header query, then one detail query per header, then four child queries per detail. Every
 * query uses the same WHERE parameters from the document model and runs through the caller's
 * OracleCommand. Child rows are matched on the header's ALLOCATION_ID and the detail's
 * SUB_SERIAL_NO, and detail and child queries skip rows flagged as reversed. Nullable columns are
 * wrapped in NVL so the Convert calls get parseable text, and dates come back as strings formatted
 * with DateFormats.DD_MM_YYYY.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {

        /// <summary>
        /// AllocationId of 0 loads every header that matches the model's WHERE parameters, and any
        /// other value limits the result to that one header. SubSerialNo of 0 loads all
        /// non-reversed detail rows, and any other value narrows them by the rules applied to the
        /// detail query. The number of queries grows with the data: two headers with three details
        /// each take 1 + 2 + 2*3*4 = 27 round trips.
        /// </summary>
        public List<AllocationHeaderDataModel> GetSavedAllocationInfo(DocumentHeaderModelILAS model
            , int AllocationId, int SubSerialNo, OracleCommand command)
        {
            // Callers get an empty list, never null, when no header row matches, because this list
            // is returned as-is whether or not the loop runs.
            List<AllocationHeaderDataModel> allocationHdInfo = new List<AllocationHeaderDataModel>();

            // DUE_DATE is selected raw here and again as DUE_DATE_FORMATTED below; only the
            // formatted column is read into the model.
            StringBuilder sql = new StringBuilder("select ALLOCATION_ID,ALLOCATION_TYPE,AMOUNT,DUE_DATE,POLICY_YEAR,MONTH_NO,MEMBER_AGE");
            sql.Append(", ").Append(DBSyntax.NVL).Append("(IMC_RATE,0) IMC_RATE ");
            sql.Append(", ").Append(DBSyntax.NVL).Append("(IMC_RATE_TOPUP,0) IMC_RATE_TOPUP ");
            sql.Append(", ").Append(DBSyntax.NVL).Append("(ADMIN_CHARGES,0) ADMIN_CHARGES ");
            sql.Append(", ").Append(DBSyntax.NVL).Append("(ADMIN_INDEXATION,0) ADMIN_INDEXATION,INSTALLMENT_NO ");
            //Transaction Date & Due Date formatted
            sql.Append(" , to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
            // The date is turned into text in SQL with DateFormats.DD_MM_YYYY, so the model holds
            // a string and not a DateTime. The same format is used to turn the header's
            // TransactionDate back into a date in the ad hoc detail filter.
            sql.Append(" , to_char(DUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DUE_DATE_FORMATTED ");
            // The clause from GetWhereFromParam must already open a WHERE condition, because every
            // filter appended after it starts with " and ". The same parameter list is then bound
            // to each query in this method.
            sql.Append(" from IL_DOC_ALLOCATIONHD_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            // A zero AllocationId adds no filter, so every header matching the model's parameters
            // is returned.
            if (AllocationId != 0)
                sql.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("'  ");
            // Passing the caller's command to each query keeps all reads on one command object and
            // whatever connection and transaction it carries.
            DataTable dtH = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);
            if (dtH.Rows.Count > 0)
            {
                foreach (DataRow drH in dtH.Rows)
                {
                    // The parameter is overwritten with the current header's id on each pass. The
                    // detail and child queries below therefore use the header row's own id, which
                    // is how children are found when the caller passed 0.
                    AllocationId = Convert.ToInt32(drH["ALLOCATION_ID"].ToString());

                    AllocationHeaderDataModel allocationMonthly = new AllocationHeaderDataModel();
                    allocationMonthly.AllocationId = AllocationId;
                    allocationMonthly.AllocationType = Convert.ToInt32(drH["ALLOCATION_TYPE"].ToString());
                    allocationMonthly.Amount = Convert.ToDouble(drH["AMOUNT"].ToString());
                    // DueDate takes the formatted string, not the raw DUE_DATE value, so it is
                    // always in DateFormats.DD_MM_YYYY text form.
                    allocationMonthly.DueDate = drH["DUE_DATE_FORMATTED"].ToString();
                    allocationMonthly.PolicyYear = Convert.ToInt32(drH["POLICY_YEAR"].ToString());
                    allocationMonthly.MonthNo = Convert.ToInt32(drH["MONTH_NO"].ToString());
                    allocationMonthly.InstallmentNo = Convert.ToInt32(drH["INSTALLMENT_NO"].ToString());

                    // These four rates and charges can be read without null checks because the
                    // header query wraps them in NVL with a default of 0.
                    allocationMonthly.IMCRate = Convert.ToDouble(drH["IMC_RATE"].ToString());
                    allocationMonthly.IMCRateTopUp = Convert.ToDouble(drH["IMC_RATE_TOPUP"].ToString());
                    allocationMonthly.AdminCharges = Convert.ToDouble(drH["ADMIN_CHARGES"].ToString());
                    allocationMonthly.AdminIndexation = Convert.ToDouble(drH["ADMIN_INDEXATION"].ToString());
                    // TransactionDate must be set before the detail query is built, because the ad
                    // hoc contribution filter inserts this string into the SQL.
                    allocationMonthly.TransactionDate = drH["TRANSACTION_DATE"].ToString();

                    // The detail list is created fresh for each header, so details never leak
                    // between headers in the result.
                    List<AllocationDetailDataModel> allocationDetail = new List<AllocationDetailDataModel>();


                    // The detail query takes the same column set for every header. Only the WHERE
                    // conditions change with the header's id, its allocation type and the
                    // SubSerialNo argument.
                    sql = new StringBuilder("select ALLOCATION_ID, SUB_SERIAL_NO, MONTH_NO, TRANSACTION_TYPE, ALLOCATION_TYPE");

                    sql.Append(", ").Append(DBSyntax.NVL).Append("(SUM_COVERED,0) SUM_COVERED ");
                    sql.Append(", ").Append(DBSyntax.NVL).Append("(CONTRIBUTION_PAID_AMT,0) CONTRIBUTION_PAID_AMT ");
                    sql.Append(", ").Append(DBSyntax.NVL).Append("(PIA_RATE,0) PIA_RATE, PIA_RATE ");
                    sql.Append(", ").Append(DBSyntax.NVL).Append("(PIA_AMOUNT,0) PIA_AMOUNT ");
                    sql.Append(", ").Append(DBSyntax.NVL).Append("(PIA_NET_RATE,0) PIA_NET_RATE ");
                    sql.Append(", ").Append(DBSyntax.NVL).Append("(PIA_NET_AMOUNT,0) PIA_NET_AMOUNT ");
                    // COMM_PROCESSED_TAG defaults to 'N' when null, so CommissionProcessTag holds
                    // a tag value, not an empty string, for rows with no tag.
                    sql.Append(", ").Append(DBSyntax.NVL).Append("(COMM_PROCESSED_TAG,'N') COMM_PROCESSED_TAG ");
                    sql.Append(", NARRATION ");
                    sql.Append(", to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");

                    // Details are matched to the current header through the AllocationId
                    // reassigned from the header row, not the value the caller passed.
                    sql.Append(" from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
                    sql.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("'  ");
                    // A detail row counts as live only when REVERSAL_TAG is 'N' or null and
                    // SUB_SERIAL_NO_REV is 0 or null. The four child queries repeat this test so
                    // their rows follow the same rule.
                    sql.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");

                    // For a regular contribution header, a nonzero SubSerialNo keeps only the
                    // detail row with that sub serial number. For other header types this branch
                    // adds nothing.
                    if (SubSerialNo != 0 && allocationMonthly.AllocationType == ALLOCATION_TYPE_REGULAR_CONTRIBUTION)
                        sql.Append(" and SUB_SERIAL_NO='").Append(SubSerialNo).Append("' ");

                    // For an ad hoc contribution header, a nonzero SubSerialNo keeps that sub
                    // serial's row plus any IMC transaction dated after the header. If the
                    // header's date is day D, IMC rows dated after day D are kept whatever their
                    // sub serial. trunc drops the time part, so a row on day D itself is not
                    // included through the date branch.
                    if (SubSerialNo != 0 && allocationMonthly.AllocationType == ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
                        sql.Append(" and ((SUB_SERIAL_NO='").Append(SubSerialNo).Append("') or (trunc(TRANSACTION_DATE) > to_date('").Append(allocationMonthly.TransactionDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_IMC).Append("' )) ");


                    // When SubSerialNo is 0, or the header type matches neither constant, this
                    // query returns every live detail row of the header.
                    DataTable dtD = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);
                    if (dtD.Rows.Count > 0)
                    {
                        foreach (DataRow drD in dtD.Rows)
                        {
                            AllocationDetailDataModel allocation = new AllocationDetailDataModel();
                            // ALLOCATION_ID, SUB_SERIAL_NO, MONTH_NO, TRANSACTION_TYPE and
                            // ALLOCATION_TYPE are not wrapped in NVL. A null in any of them gives
                            // an empty string, and Convert then throws a FormatException.
                            allocation.AllocationId = Convert.ToInt32(drD["ALLOCATION_ID"].ToString());
                            allocation.SubSerialNo = Convert.ToInt32(drD["SUB_SERIAL_NO"].ToString());
                            allocation.MonthNo = Convert.ToInt32(drD["MONTH_NO"].ToString());
                            allocation.TransactionType = Convert.ToInt32(drD["TRANSACTION_TYPE"].ToString());
                            allocation.AllocationType = Convert.ToInt32(drD["ALLOCATION_TYPE"].ToString());
                            allocation.SumCovered = Convert.ToDouble(drD["SUM_COVERED"].ToString());
                            allocation.ContributionPaidAmount = Convert.ToDouble(drD["CONTRIBUTION_PAID_AMT"].ToString());

                            allocation.PIARate = Convert.ToDouble(drD["PIA_RATE"].ToString());
                            allocation.PIAAmount = Convert.ToDouble(drD["PIA_AMOUNT"].ToString());
                            allocation.PIANetRate = Convert.ToDouble(drD["PIA_NET_RATE"].ToString());
                            allocation.PIANetAmount = Convert.ToDouble(drD["PIA_NET_AMOUNT"].ToString());

                            // Narration is not wrapped in NVL, so a null narration reaches the
                            // model as an empty string through DBNull's ToString.
                            allocation.CommissionProcessTag = drD["COMM_PROCESSED_TAG"].ToString();
                            allocation.Narration = drD["NARRATION"].ToString();
                            allocation.TransactionDate = drD["TRANSACTION_DATE"].ToString();

                            //Charges
                            List<AllocationDetailChargesDataModel> allocationCharges = new List<AllocationDetailChargesDataModel>();

                            // The charges query returns every live charge row for this detail,
                            // matched on the header's ALLOCATION_ID and the detail's
                            // SUB_SERIAL_NO.
                            sql = new StringBuilder("select ALLOCATION_ID, SUB_SERIAL_NO, MONTH_NO, TRANSACTION_TYPE, ALLOCATION_TYPE,SERIAL_NO");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(CHARGE_NATURE, '') CHARGE_NATURE ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(CHARGE_RATE, '0') CHARGE_RATE ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(CHARGE_AMOUNT, '0') CHARGE_AMOUNT ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(RIDER_CODE, '0') RIDER_CODE ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(CHARGE_CODE, '0') CHARGE_CODE ");
                            sql.Append(", to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
                            // The charge query also applies the model's WHERE parameters, so a
                            // charge row must match both the document filter and the allocation
                            // keys.
                            sql.Append(" from IL_DOC_ALLOC_DTL_CHARGES_NEW_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
                            sql.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("'  ");
                            // The sub serial filter uses the value read from the detail row, not
                            // the SubSerialNo argument. Each detail therefore gets only its own
                            // children, even when the ad hoc filter pulled in rows with other sub
                            // serials.
                            sql.Append(" and SUB_SERIAL_NO='").Append(allocation.SubSerialNo).Append("'  ");

                            sql.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");


                            DataTable dtC = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);
                            if (dtC.Rows.Count > 0)
                            {
                                foreach (DataRow drC in dtC.Rows)
                                {
                                    AllocationDetailChargesDataModel charges = new AllocationDetailChargesDataModel();

                                    charges.AllocationId = Convert.ToInt32(drC["ALLOCATION_ID"].ToString());
                                    charges.SubSerialNo = Convert.ToInt32(drC["SUB_SERIAL_NO"].ToString());
                                    charges.MonthNo = Convert.ToInt32(drC["MONTH_NO"].ToString());
                                    charges.TransactionType = Convert.ToInt32(drC["TRANSACTION_TYPE"].ToString());
                                    charges.AllocationType = Convert.ToInt32(drC["ALLOCATION_TYPE"].ToString());
                                    charges.SerialNo = Convert.ToInt32(drC["SERIAL_NO"].ToString());

                                    charges.TransactionDate = drC["TRANSACTION_DATE"].ToString();
                                    charges.ChargeNature = drC["CHARGE_NATURE"].ToString();
                                    charges.Rate = Convert.ToDouble(drC["CHARGE_RATE"].ToString());
                                    charges.Amount = Convert.ToDouble(drC["CHARGE_AMOUNT"].ToString());
                                    charges.RiderCode = Convert.ToInt32(drC["RIDER_CODE"].ToString());
                                    charges.ChargesCode = Convert.ToInt32(drC["CHARGE_CODE"].ToString());
                                    allocationCharges.Add(charges);
                                }

                                // ChargesDetails is assigned only when at least one charge row
                                // exists. With no rows, the property keeps whatever the new detail
                                // object started with.
                                allocation.ChargesDetails = allocationCharges.ToArray();
                            }


                            //Fund Breakup
                            List<AllocationDetailFundBreakupDataModel> allocationFundBreakup = new List<AllocationDetailFundBreakupDataModel>();
                            // The commission list is declared next to the fund list but is only
                            // filled by the commission breakup loop further down.
                            List<AllocationDetailCommissionBreakupDataModel> allocationCommissionBreakup = new List<AllocationDetailCommissionBreakupDataModel>();
                            AllocationDetailReTakafulBreakupDataModel allocationReTakafulBreakup = new AllocationDetailReTakafulBreakupDataModel();


                            // Fund breakup rows record how this detail's amount is split across
                            // funds, one row per FUND_CODE with its share, price and units.
                            sql = new StringBuilder("select ALLOCATION_ID, SUB_SERIAL_NO, MONTH_NO, TRANSACTION_TYPE, ALLOCATION_TYPE, FUND_CODE,FUND_SHARE");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(UNIT_PRICE,0) UNIT_PRICE");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(TOTAL_NET_AMOUNT,0) TOTAL_NET_AMOUNT");
                            // NO_OF_UNITS is rounded in SQL to ProjectGlobalValues.DECIMALS_UNIT
                            // places before it reaches the model. With a setting of 4, a stored
                            // 12.345678 is read as 12.3457.
                            sql.Append(", round(").Append(DBSyntax.NVL).Append("(NO_OF_UNITS,0),").Append(ProjectGlobalValues.DECIMALS_UNIT).Append(") NO_OF_UNITS");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(RI_NET_AMOUNT,0) RI_NET_AMOUNT");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(BID_OFFER_RATE,0) BID_OFFER_RATE");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(BID_OFFER_AMOUNT,0) BID_OFFER_AMOUNT ");
                            sql.Append(", to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
                            sql.Append(", to_char(UNIT_PROCESS_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') UNIT_PROCESS_DATE ");
                            // FUND_CODE and FUND_SHARE have no NVL, so they must be non-null for
                            // the Convert calls below to succeed.
                            sql.Append(" from IL_DOC_ALLOC_DTL_BREAKUP_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
                            sql.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("'  ");
                            sql.Append(" and SUB_SERIAL_NO='").Append(allocation.SubSerialNo).Append("'  ");

                            sql.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");


                            // Each fund row gets its own AllocationDetailFundBreakupDataModel, and
                            // all of them are collected before being attached to the detail as one
                            // array.
                            DataTable dtF = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);
                            if (dtF.Rows.Count > 0)
                            {
                                foreach (DataRow drF in dtF.Rows)
                                {
                                    AllocationDetailFundBreakupDataModel Fund = new AllocationDetailFundBreakupDataModel();
                                    Fund.AllocationId = Convert.ToInt32(drF["ALLOCATION_ID"].ToString());
                                    Fund.SubSerialNo = Convert.ToInt32(drF["SUB_SERIAL_NO"].ToString());
                                    Fund.MonthNo = Convert.ToInt32(drF["MONTH_NO"].ToString());
                                    Fund.TransactionType = Convert.ToInt32(drF["TRANSACTION_TYPE"].ToString());
                                    Fund.AllocationType = Convert.ToInt32(drF["ALLOCATION_TYPE"].ToString());
                                    Fund.FundCode = Convert.ToInt32(drF["FUND_CODE"].ToString());
                                    Fund.FundShare = Convert.ToDouble(drF["FUND_SHARE"].ToString());
                                    Fund.TransactionDate = drF["TRANSACTION_DATE"].ToString();

                                    Fund.UnitPrice = Convert.ToDouble(drF["UNIT_PRICE"].ToString());
                                    Fund.TotalNetAmountNIV = Convert.ToDouble(drF["TOTAL_NET_AMOUNT"].ToString());
                                    Fund.NoOfUnits = Convert.ToDouble(drF["NO_OF_UNITS"].ToString());
                                    Fund.RINetAmount = Convert.ToDouble(drF["RI_NET_AMOUNT"].ToString());
                                    Fund.BidOfferSpreadRate = Convert.ToDouble(drF["BID_OFFER_RATE"].ToString());
                                    Fund.BidOfferSpreadAmount = Convert.ToDouble(drF["BID_OFFER_AMOUNT"].ToString());
                                    // to_char of a null UNIT_PROCESS_DATE stays null, so this
                                    // check leaves UnitProcessDate untouched for units not yet
                                    // processed instead of storing an empty string.
                                    if (drF["UNIT_PROCESS_DATE"] != DBNull.Value)
                                        Fund.UnitProcessDate = drF["UNIT_PROCESS_DATE"].ToString();

                                    allocationFundBreakup.Add(Fund);
                                }

                                // As with charges, FundBreakUpDetails is set only when the breakup
                                // query returned rows.
                                allocation.FundBreakUpDetails = allocationFundBreakup.ToArray();
                            }


                            //Commission Breakup
                            sql = new StringBuilder("select ALLOCATION_ID, SUB_SERIAL_NO, MONTH_NO, TRANSACTION_TYPE, ALLOCATION_TYPE ");

                            // SERIAL_NO is read without NVL and must be non-null. The other
                            // commission columns get defaults of 0, 'N' or 'N/A' so the reads
                            // below never see DBNull.
                            sql.Append(", SERIAL_NO");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(CHANNEL_ID,0) CHANNEL_ID");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(MODEL_ID,0) MODEL_ID");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(AGENT_ID,0) AGENT_ID");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(PARTNER_ID,0) PARTNER_ID");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(DESIGNATION_ID,0) DESIGNATION_ID");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(DESIGNATION_LEVEL,0) DESIGNATION_LEVEL");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(COMMISSION_RATE,0) COMMISSION_RATE");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(COMMISSION_RATE_TOPUP,0) COMMISSION_RATE_TOPUP");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(COMMISSION_AMOUNT,0) COMMISSION_AMOUNT");
                            // Text columns default to 'N/A' or 'N' when null, so the commission
                            // model always holds a non-empty marker for agency type, nature, jump
                            // tags, commission type and deferred tag.
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(AGENCY_TYPE,'N/A') AGENCY_TYPE");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(RIDER_CODE,0) RIDER_CODE, TRANSACTION_TYPE");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(COMMISSION_NATURE,'N/A') COMMISSION_NATURE");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(JUMP_TAG,'N') JUMP_TAG ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(JUMP_TAG_ADHOC,'N') JUMP_TAG_ADHOC ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(JUMP_TAG_BUS_CREDIT_ADHOC,'N') JUMP_TAG_BUS_CREDIT_ADHOC ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(JUMP_TAG_BUS_CREDIT_REGULAR,'N') JUMP_TAG_BUS_CREDIT_REGULAR ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(BUS_CREDIT_ADHOC,'0') BUS_CREDIT_ADHOC ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(BUS_CREDIT_REGULAR,'0') BUS_CREDIT_REGULAR ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(COMMISSION_TYPE,'N') COMMISSION_TYPE ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(DEFERRED_TAG,'N') DEFERRED_TAG ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(INSTALLMENT_NO,'0') INSTALLMENT_NO ");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(GROSS_CONTRIBUTION,'0') GROSS_CONTRIBUTION ");

                            sql.Append(" , to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
                            // Commission rows are filtered like the other child tables: document
                            // parameters, the header's id, this detail's sub serial and the
                            // live-row test.
                            sql.Append(" from IL_DOC_ALLOC_DTL_COMM_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
                            sql.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("'  ");
                            sql.Append(" and SUB_SERIAL_NO='").Append(allocation.SubSerialNo).Append("'  ");

                            sql.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");

                            DataTable dtBrk = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);
                            if (dtBrk.Rows.Count > 0)
                            {
                                foreach (DataRow drBrk in dtBrk.Rows)
                                {
                                    // The agent, channel and rate data go into a
                                    // DocCommissionDataModel. The allocation keys, amount and
                                    // installment data go into the breakup object that wraps it.
                                    DocCommissionDataModel commission = new DocCommissionDataModel();
                                    commission.SERIAL_NO = Convert.ToInt32(drBrk["SERIAL_NO"].ToString());
                                    commission.CHANNEL_ID = Convert.ToInt32(drBrk["CHANNEL_ID"].ToString());
                                    commission.MODEL_ID = Convert.ToInt32(drBrk["MODEL_ID"].ToString());
                                    commission.AGENT_ID = Convert.ToInt32(drBrk["AGENT_ID"].ToString());
                                    commission.PARTNER_ID = Convert.ToInt32(drBrk["PARTNER_ID"].ToString());
                                    commission.DESIGNATION_ID = Convert.ToInt32(drBrk["DESIGNATION_ID"].ToString());
                                    commission.DESIGNATION_LEVEL = Convert.ToInt32(drBrk["DESIGNATION_LEVEL"].ToString());
                                    commission.COMMISSION_RATE = Convert.ToDouble(drBrk["COMMISSION_RATE"].ToString());
                                    commission.COMMISSION_RATE_TOPUP = Convert.ToDouble(drBrk["COMMISSION_RATE_TOPUP"].ToString());
                                    commission.COMMISSION_NATURE = drBrk["COMMISSION_NATURE"].ToString();
                                    commission.JUMP_TAG = drBrk["JUMP_TAG"].ToString();
                                    commission.JUMP_TAG_ADHOC = drBrk["JUMP_TAG_ADHOC"].ToString();
                                    commission.JUMP_TAG_BUS_CREDIT_ADHOC = drBrk["JUMP_TAG_BUS_CREDIT_ADHOC"].ToString();
                                    commission.JUMP_TAG_BUS_CREDIT_REGULAR = drBrk["JUMP_TAG_BUS_CREDIT_REGULAR"].ToString();
                                    commission.AGENCY_TYPE = drBrk["AGENCY_TYPE"].ToString();
                                    commission.COMMISSION_TYPE = drBrk["COMMISSION_TYPE"].ToString();
                                    commission.DEFERRED_TAG = drBrk["DEFERRED_TAG"].ToString();
                                    commission.BUS_CREDIT_ADHOC = Convert.ToInt32(drBrk["BUS_CREDIT_ADHOC"].ToString());
                                    commission.BUS_CREDIT_REGULAR = Convert.ToInt32(drBrk["BUS_CREDIT_REGULAR"].ToString());

                                    // Each commission row yields one breakup object holding its
                                    // own commission model, so no commission model is shared
                                    // between rows.
                                    AllocationDetailCommissionBreakupDataModel Brk = new AllocationDetailCommissionBreakupDataModel();
                                    Brk.AllocationId = Convert.ToInt32(drBrk["ALLOCATION_ID"].ToString());
                                    Brk.SubSerialNo = Convert.ToInt32(drBrk["SUB_SERIAL_NO"].ToString());
                                    Brk.MonthNo = Convert.ToInt32(drBrk["MONTH_NO"].ToString());
                                    Brk.TransactionType = Convert.ToInt32(drBrk["TRANSACTION_TYPE"].ToString());
                                    Brk.AllocationType = Convert.ToInt32(drBrk["ALLOCATION_TYPE"].ToString());
                                    Brk.TransactionDate = drBrk["TRANSACTION_DATE"].ToString();
                                    Brk.Commission = commission;
                                    Brk.RiderCode = Convert.ToInt32(drBrk["RIDER_CODE"].ToString());
                                    Brk.CommissionAmount = Convert.ToDouble(drBrk["COMMISSION_AMOUNT"].ToString());
                                    Brk.InstallmentNo = Convert.ToInt32(drBrk["INSTALLMENT_NO"].ToString());
                                    // InstallmentAmount is filled from the GROSS_CONTRIBUTION
                                    // column, which defaults to '0' when null.
                                    Brk.InstallmentAmount = Convert.ToDouble(drBrk["GROSS_CONTRIBUTION"].ToString());
                                    allocationCommissionBreakup.Add(Brk);
                                }

                                // CommissionDetails is assigned only when the commission query
                                // returned at least one row.
                                allocation.CommissionDetails = allocationCommissionBreakup.ToArray();
                            }


                            //Retakaful Breakup
                            sql = new StringBuilder("select ALLOCATION_ID, SUB_SERIAL_NO, MONTH_NO, TRANSACTION_TYPE, ALLOCATION_TYPE,RI_SR_NO ");
                            sql.Append(" , COMPANY_RETENTION");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(RETENTION_SA,0) RETENTION_SA");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(RETENTION_CONTRIBUTION,0) RETENTION_CONTRIBUTION");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(QUOTA_SHARE,0) QUOTA_SHARE");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(QUOTA_SHARE_SA,0) QUOTA_SHARE_SA");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(QUOTA_SHARE_CONTRIBUTION,0) QUOTA_SHARE_CONTRIBUTION");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(QUOTA_SHARE_LIMIT,0) QUOTA_SHARE_LIMIT");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(TREATY_LIMIT,0) TREATY_LIMIT");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(SUM_COVERED,0) SUM_COVERED");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(NET_CONTRIBUTION,0) NET_CONTRIBUTION");
                            sql.Append(", ").Append(DBSyntax.NVL).Append("(NET_RATE,0) NET_RATE ");
                            sql.Append(", to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
                            // Retakaful rows are keyed on the same ALLOCATION_ID and SUB_SERIAL_NO
                            // as the other child tables and use the same live-row test.
                            sql.Append(" from IL_DOC_ALLOC_DTL_REINS_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
                            sql.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("'  ");
                            sql.Append(" and SUB_SERIAL_NO='").Append(allocation.SubSerialNo).Append("'  ");

                            sql.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");

                            // Unlike the other child tables, retakaful data is a single object per
                            // detail, not an array.
                            DataTable dtRI = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);
                            if (dtRI.Rows.Count > 0)
                            {
                                // Only the first returned row is read, and any further retakaful
                                // rows for this detail are not loaded.
                                DataRow drRI = dtRI.Rows[0];

                                AllocationDetailReTakafulBreakupDataModel Reins = new AllocationDetailReTakafulBreakupDataModel();
                                Reins.AllocationId = Convert.ToInt32(drRI["ALLOCATION_ID"].ToString());
                                Reins.SubSerialNo = Convert.ToInt32(drRI["SUB_SERIAL_NO"].ToString());
                                Reins.MonthNo = Convert.ToInt32(drRI["MONTH_NO"].ToString());
                                Reins.TransactionType = Convert.ToInt32(drRI["TRANSACTION_TYPE"].ToString());
                                Reins.AllocationType = Convert.ToInt32(drRI["ALLOCATION_TYPE"].ToString());

                                Reins.RISerialNo = Convert.ToInt32(drRI["RI_SR_NO"].ToString());
                                Reins.TransactionDate = drRI["TRANSACTION_DATE"].ToString();

                                Reins.RetentionContribution = Convert.ToDouble(drRI["RETENTION_CONTRIBUTION"].ToString());
                                Reins.RetentionSA = Convert.ToDouble(drRI["RETENTION_SA"].ToString());
                                Reins.QuotaShareSA = Convert.ToDouble(drRI["QUOTA_SHARE_SA"].ToString());
                                Reins.QuotaShareContribution = Convert.ToDouble(drRI["QUOTA_SHARE_CONTRIBUTION"].ToString());
                                Reins.CompanyRetention = Convert.ToDouble(drRI["COMPANY_RETENTION"].ToString());
                                Reins.QuotaShare = Convert.ToDouble(drRI["QUOTA_SHARE"].ToString());
                                Reins.QuotaShareLimit = Convert.ToDouble(drRI["QUOTA_SHARE_LIMIT"].ToString());
                                Reins.SumCovered = Convert.ToDouble(drRI["SUM_COVERED"].ToString());
                                Reins.NetContribution = Convert.ToDouble(drRI["NET_CONTRIBUTION"].ToString());
                                Reins.NetRate = Convert.ToDouble(drRI["NET_RATE"].ToString());

                                // ReTakafulDetails is assigned only inside this branch, so a
                                // detail with no live retakaful row keeps the property's initial
                                // value.
                                allocationReTakafulBreakup = Reins;
                                allocation.ReTakafulDetails = allocationReTakafulBreakup;
                            }
                            // The detail is added after all four child queries, whether or not any
                            // of them returned rows.
                            allocationDetail.Add(allocation);
                        }

                        // AllocationDetails is set only when the detail query returned rows. A
                        // header with no live details keeps the property's initial value.
                        allocationMonthly.AllocationDetails = allocationDetail.ToArray();
                    }

                    // Every header row is added, even one with no live detail rows, so the list
                    // has exactly one entry per header returned by the first query.
                    allocationHdInfo.Add(allocationMonthly);
                }
            }

            // The list keeps the row order of the header query, which adds no ORDER BY, and each
            // detail and child array keeps its own query's row order.
            return allocationHdInfo;

        }

    }
}
