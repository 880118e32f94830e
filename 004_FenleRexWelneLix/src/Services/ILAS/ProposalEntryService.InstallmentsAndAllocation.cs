/*
 * Reads and rebuilds the instalment schedule and unit allocation data of a life proposal document,
 * and exposes a few lookups for loadings, riders, offer spread and financial setup. Most methods
 * build Oracle SQL by appending fragments and take both the WHERE text and the bind values from
 * model.GetWhereParams, so the model's key fields decide which rows come back. GetInstallments and
 * GetUnitAllocation set IssueCount, EndorsementNo and RecordType on the model passed in before
 * querying. RefreshAndGetInstallments deletes and recreates instalments inside one transaction,
 * then reads them back through GetInstallments once ExecuteTransaction returns. GetUnitAllocation
 * returns seven named tables in one DataSet, one of them computed in code through
 * DocAllocationService.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;
using System.Linq;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService
    {


        #region Sep18



        /// <summary>
        /// Returns one row per instalment. Dates are formatted as DD_MM_YYYY text, null amounts
        /// read as 0, and WAIVED_TAG and POSTING_TAG read as 'N' when null. IS_DUE is 'Y' or 'N'
        /// depending on the due date. The flags choose the source table and how IS_DUE is worked
        /// out.
        /// </summary>
        public DataTable GetInstallments(DocumentHeaderModelILAS model, bool FromNonFinancialAlteration = false, bool FromReinstatement = false)
        {
            string tableName = "IL_DOC_INSTALLMENTS_T a";

            // The default call, where FromNonFinancialAlteration is false, always takes this
            // branch. It reads IL_DOC_INSTALLMENTS_ALLOC_T for the original record, issue 1 and
            // endorsement 0. Only when the flag is true and RecordType is not "P" does the query
            // read IL_DOC_INSTALLMENTS_T, and then it keeps the model's own record type.
            if (FromNonFinancialAlteration == false || model.RecordType == "P")
            {
                model.IssueCount = "1";
                model.EndorsementNo = "0";
                model.RecordType = "O";
                tableName = "IL_DOC_INSTALLMENTS_ALLOC_T a";
            }

            // Replaces the local model with a header freshly loaded by reference key, record type
            // and doc type. The WHERE params below therefore come from this reloaded header, not
            // from the other fields the caller filled in.
            model = DocHeaderUtilityILAS.GetDocObjHeaderOnly(model.ReferenceKey, model.RecordType, model.DocType);

            StringBuilder fields = new StringBuilder("INSTALLMENT_NO,to_char(DUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DUE_DATE,").Append(DBSyntax.NVL).Append("(BASIC_CONTRIBUTION_MODAL,0) BASIC_CONTRIBUTION_MODAL ");
            fields.Append(" ,to_char(PERIOD_END_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') END_DATE,INSTALLMENT_DAYS,INSTALLMENT_YEAR,WAKALA_AMOUNT");
            fields.Append(" ,").Append(DBSyntax.NVL).Append("(RIDER_CONTRIBUTION_MODAL, 0) RIDER_CONTRIBUTION_MODAL ");
            fields.Append(" ,").Append(DBSyntax.NVL).Append("(TOTAL_CONTRIBUTION_MODAL, 0) TOTAL_CONTRIBUTION_MODAL ");
            // Only the codes 'P' and 'A' get a label. Any other code falls to the else branch.
            fields.Append(" ,case INSTALLMENT_TYPE when 'P' THEN 'Policy items' when 'A' then 'Alteraion items' else '' end INSTALLMENT_TYPE ");
            fields.Append(" ,to_char(POST_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') POST_DATE").Append(", ").Append(DBSyntax.NVL + "(WAIVED_TAG,'N') WAIVED_TAG, ").Append(DBSyntax.NVL + "(POSTING_TAG,'N') POSTING_TAG ");

            // For reinstatement, IS_DUE is 'Y' only for due dates up to today and, when a last
            // posting date exists, strictly after it. Example: last posted 01/03, today 15/05, due
            // dates 01/03, 01/04, 01/05, 01/06 give N, Y, Y, N. Both sides use trunc, so the time
            // of day is ignored.
            if (FromReinstatement)
            {
                fields.Append(" , case when trunc(DUE_DATE) <= TRUNC(").Append(DBSyntax.GetSysdateSyntax()).Append(") ");
                // The returned text is parsed with to_date in DD_MM_YYYY format, so it must be in
                // that format. A null or empty result drops the lower bound, and the test becomes
                // the same as the non-reinstatement one.
                string LastPostedInstallmentDate = GetLastInstallmentPostingDate(model);
                if (!string.IsNullOrEmpty(LastPostedInstallmentDate))
                    fields.Append(" and trunc(DUE_DATE) > to_date('").Append(LastPostedInstallmentDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') ");
            }
            else
                fields.Append(" , case when trunc(DUE_DATE) <= trunc(").Append(DBSyntax.GetSysdateSyntax()).Append(") ");
            // Closes the CASE opened in either branch above. The query only parses when exactly
            // one branch has run.
            fields.Append(" then 'Y' else 'N' end as IS_DUE ");

            // The same array is passed to ExecuteQuery on the next lines, so the bind names in the
            // WHERE text match the values supplied.
            string whereClause = " " + DB.GetWhereFromParam(model.GetWhereParams);
            var query = new StringBuilder("select ").Append(fields).Append(" from ").Append(tableName).Append(" ").Append(whereClause);
            return DB.ExecuteQuery(query.ToString(), model.GetWhereParams);
        }


        /// <summary>
        /// Rebuilds the instalment schedule for the original record inside one transaction, then
        /// reads it back. A quotation or an already posted document raises CustomException, and
        /// nothing is deleted in that case.
        /// </summary>
        public DataTable RefreshAndGetInstallments(DocumentHeaderModelILAS model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                DocAllocationService docAllocationService = new DocAllocationService();
                // Loaded with the transaction's command and record type "O", so the checks, delete
                // and insert all act on the original record within the same transaction. Assigning
                // to the captured parameter also changes the model that GetInstallments receives
                // after the transaction.
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, command);
                // The check runs before the delete, so the exception leaves the existing schedule
                // in place.
                if (model.IsQuotation || model.IsPosted)
                    throw new CustomException("Not a Valid Document");
                // The old rows must go before CreateInstallments writes the new schedule.
                // Reversing the order would leave old and new instalments side by side under the
                // same keys.
                DB.DeleteRecord("IL_DOC_INSTALLMENTS_T", model.GetWhereParams, command);
                docAllocationService.CreateInstallments(model, command);
            };
            transactionHandler.ExecuteTransaction(TransBody);
            // Runs outside the transaction with default flags, so it takes the first branch of
            // GetInstallments and forces issue 1, endorsement 0 and record type "O".
            return GetInstallments(model);
        }

        public DataTable GetSavedLoadings(DocumentHeaderModelILAS model)
        {
            return DocHeaderUtilityILAS.GetSavedLoadings(model);
        }

        public DataTable GetSavedRiders(DocumentHeaderModelILAS model)
        {
            return DocHeaderUtilityILAS.GetSavedRiders(model);
        }
        public List<IllustrationRiderDataModel> GetSavedRidersForAlteration(DocumentHeaderModelILAS model)
        {
            return DocHeaderUtilityILAS.GetRiders(model);
        }

        /// <summary>
        /// Returns the raw OFFER_SPREAD_RATE from product setup. GetUnitAllocation below takes its
        /// spread from DocAllocationService instead.
        /// </summary>
        public double GetOfferSpread(DocumentHeaderModelILAS model)
        {
            ProductSetupDataModel productSetupModel = ProductSetupService.GetProductInfo(model);
            return productSetupModel.OFFER_SPREAD_RATE;
        }

        #region Allocation
        /// <summary>
        /// Forces the original record keys on the passed model and returns one DataSet. It holds
        /// five tables queried from the allocation tables, a fund summary built in code, and a
        /// reinsurance table. Callers can look each table up by its TableName. TransactionDate
        /// affects only the fund summary valuation, and when it is null or empty it defaults to
        /// today, adjusted for the freeze period.
        /// </summary>
        public DataSet GetUnitAllocation(DocumentHeaderModelILAS model, string TransactionDate = null)
        {
            model.IssueCount = "1";
            model.EndorsementNo = "0";
            model.RecordType = "O";
            DataSet dataSet = new DataSet();
            StringBuilder query = new StringBuilder("select ALLOCATION_ID,ALLOCATION_TYPE,AMOUNT,POLICY_YEAR,MEMBER_AGE,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC ");
            query.Append(" ,to_char(DUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DUE_DATE");
            query.Append(" ,to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE, TYPE_DESC, a.MONTH_NO");
            query.Append(" from IL_DOC_ALLOCATIONHD_T a, IL_ALLOC_TYPE_SETUP_T alloc_type  ");
            // The alias "a" qualifies the key columns, because the joined setup tables also have
            // ORG_ID. The fragments that follow begin with "and", so this call has to emit the
            // opening WHERE.
            query.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            // This is an inner comma join, so a header whose ALLOCATION_TYPE has no setup row for
            // its ORG_ID is left out of the result.
            query.Append(" and a.ORG_ID = alloc_type.ORG_ID  ");
            query.Append(" and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE ");

            DataTable headerTable = DB.ExecuteQuery(query.ToString(), model.GetWhereParams);
            headerTable.TableName = "AllocationHeader";

            query = new StringBuilder("select  ");
            query.Append(" ALLOCATION_ID, SUB_SERIAL_NO, SUM_COVERED, CONTRIBUTION_PAID_AMT, PIA_RATE, PIA_AMOUNT, NARRATION, a.TRANSACTION_TYPE ");
            query.Append(" , b.TYPE_DESC TRANSACTION_TYPE_DESC, a.MONTH_NO,a.ALLOCATION_TYPE,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC,a.REVERSAL_TAG ");
            query.Append(" ,a.SUB_SERIAL_NO_REV,a.PREV_CASH_VALUE,a.CURRENT_CASH_VALUE,a.MEMBER_AGE ");
            query.Append(" , case when b.DEDUCTION_TYPE = 'A' then 'Allocation' else 'Deduction' end as DEDUCTION_DESC ");
            query.Append(" ,to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
            query.Append(" ,to_char(REQUESTED_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') REQUESTED_DATE ");
            query.Append(" , ben.BENEFIT_DESC RIDER_DESC ");

            query.Append(" from IL_DOC_ALLOCATIONDTL_T a");
            // The product and application conditions sit in the ON clause. Rows with no matching
            // benefit, or from another product, are still returned, just with a null RIDER_DESC.
            // The :BEN_ binds exist only in queries run with GetBenefitJoinAndWhereParams.
            query.Append(" left outer join GLAS_BENEFIT_SETUP_T ben on (ben.ORG_ID = a.ORG_ID  and ben.BENEFIT_CODE=a.BENEFIT_CODE and a.MAIN_PRODUCT_CODE=:BEN_MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=:BEN_SUB_PRODUCT_CODE AND ben.APPLICATION_ID=:BEN_APPLICATION_ID) ");
            query.Append(" , IL_ALLOC_TRANS_TYPE_T b, IL_ALLOC_TYPE_SETUP_T alloc_type  ");
            query.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            query.Append(" and a.ORG_ID = b.ORG_ID  ");
            query.Append(" and a.TRANSACTION_TYPE = b.TYPE_CODE ");
            query.Append(" and a.ORG_ID = alloc_type.ORG_ID  ");
            query.Append(" and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE ");

            // This query needs the three :BEN_ binds for the join, so it cannot use plain
            // GetWhereParams.
            DataTable detailsTable = DB.ExecuteQuery(query.ToString(), GetBenefitJoinAndWhereParams(model));
            detailsTable.TableName = "AllocationDetails";

            query = new StringBuilder("select ALLOCATION_ID, SUB_SERIAL_NO,a.CHARGE_RATE,a.CHARGE_AMOUNT,a.CHARGE_NET_RATE,a.CHARGE_NET_AMOUNT,a.RIDER_CODE, a.CHARGE_CODE, ben.BENEFIT_DESC RIDER_DESC  ");
            query.Append(" , to_char(a.CREATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CREATION_DATE ");
            query.Append(" ,to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
            query.Append(" , c.TYPE_DESC TRANSACTION_TYPE_DESC ");
            query.Append(" , a.MONTH_NO,a.ALLOCATION_TYPE,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC ");
            query.Append(" from IL_DOC_ALLOC_DTL_CHARGES_NEW_T a ");
            query.Append(" left outer join GLAS_BENEFIT_SETUP_T ben on (ben.ORG_ID = a.ORG_ID  and ben.BENEFIT_CODE=a.RIDER_CODE and a.MAIN_PRODUCT_CODE=:BEN_MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=:BEN_SUB_PRODUCT_CODE AND ben.APPLICATION_ID=:BEN_APPLICATION_ID) ");
            query.Append(" , IL_ALLOC_TRANS_TYPE_T c, IL_ALLOC_TYPE_SETUP_T alloc_type ");
            query.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            query.Append(" and a.ORG_ID = c.ORG_ID ");
            query.Append(" and a.TRANSACTION_TYPE = c.TYPE_CODE ");
            query.Append(" and a.ORG_ID = alloc_type.ORG_ID ");
            query.Append(" and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE ");

            DataTable chargesdetailsTable = DB.ExecuteQuery(query.ToString(), GetBenefitJoinAndWhereParams(model));
            chargesdetailsTable.TableName = "AllocationChargesDetails";

            // A null NO_OF_UNITS reads as 0 and is rounded to ProjectGlobalValues.DECIMALS_UNIT
            // places. UNIT_PROCESS_DATE goes through INITCAP.
            query = new StringBuilder("select ALLOCATION_ID, SUB_SERIAL_NO, FUND_DESC, FUND_SHARE, TOTAL_NET_AMOUNT, UNIT_PRICE, round(").Append(DBSyntax.NVL).Append("(NO_OF_UNITS,0),").Append(ProjectGlobalValues.DECIMALS_UNIT).Append(") NO_OF_UNITS,a.REVERSAL_TAG, a.RI_NET_AMOUNT,a.BID_OFFER_RATE,a.BID_OFFER_AMOUNT ");
            query.Append(" , to_char(a.CREATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CREATION_DATE ");
            query.Append(" ,INITCAP(to_char(UNIT_PROCESS_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("')) UNIT_PROCESS_DATE ");
            query.Append(" ,to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
            query.Append(" , case when c.DEDUCTION_TYPE = 'A' then 'Allocation' else 'Deduction' end as DEDUCTION_DESC ");
            query.Append(" , c.TYPE_DESC TRANSACTION_TYPE_DESC ");
            query.Append(" , a.MONTH_NO,a.ALLOCATION_TYPE,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC,a.UNIT_POSTING_TAG, a.ALLOCATION_POSTING_TAG ");
            query.Append(" from IL_DOC_ALLOC_DTL_BREAKUP_T a, FUND_SETUP_T b, IL_ALLOC_TRANS_TYPE_T c, IL_ALLOC_TYPE_SETUP_T alloc_type  ");
            query.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            query.Append(" and a.ORG_ID = b.ORG_ID  ");
            query.Append(" and a.FUND_CODE = b.FUND_CODE ");
            query.Append(" and a.ORG_ID = c.ORG_ID ");
            query.Append(" and a.TRANSACTION_TYPE = c.TYPE_CODE ");
            query.Append(" and a.ORG_ID = alloc_type.ORG_ID ");
            query.Append(" and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE ");
            // Drops breakup rows whose fund share and net amount are both zero or null.
            query.Append(" and ((").Append(DBSyntax.NVL).Append("(a.FUND_SHARE,0) <> 0) or (").Append(DBSyntax.NVL).Append("(a.TOTAL_NET_AMOUNT,0) <> 0)) ");

            DataTable fundBreakupTable = DB.ExecuteQuery(query.ToString(), model.GetWhereParams);
            fundBreakupTable.TableName = "AllocationFundBreakUp";

            // Every agent, channel, model and designation join is a left outer join. Commission
            // rows with no match still appear, with null names. AGENCY_TYPE codes other than 'P'
            // and 'O' show as '-'.
            query = new StringBuilder("select ALLOCATION_ID, SUB_SERIAL_NO, SERIAL_NO, a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID ");
            query.Append(" , COMMISSION_RATE, a.COMMISSION_RATE_TOPUP, COMMISSION_AMOUNT,a.RIDER_CODE, ben.BENEFIT_DESC RIDER_DESC ");
            query.Append(" , b.AGENT_NAME, agc.CHANNEL_NAME, agd.MODEL_NAME, agds.DESIGNATION_NAME, agds.DESIGNATION_LEVEL ");
            query.Append(" , case when a.AGENCY_TYPE = 'P' then 'Primary' when a.AGENCY_TYPE ='O' then 'Overriding' else '-' end as AGENCY_TYPE_DESC ");
            query.Append(" , a.AGENCY_TYPE,a.REVERSAL_TAG,a.ALLOCATION_TYPE    ");
            query.Append(" , to_char(a.CREATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CREATION_DATE ");
            query.Append(" ,to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
            query.Append(" , case when c.DEDUCTION_TYPE = 'A' then 'Allocation' else 'Deduction' end as DEDUCTION_DESC ");
            query.Append(" , c.TYPE_DESC TRANSACTION_TYPE_DESC, a.MONTH_NO,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC, a.COMMISSION_NATURE,a.DEFERRED_TAG ");
            query.Append(" , a.JUMP_TAG, a.JUMP_TAG_ADHOC, a.JUMP_TAG_BUS_CREDIT_REGULAR, a.JUMP_TAG_BUS_CREDIT_ADHOC, a.BUS_CREDIT_ADHOC, a.BUS_CREDIT_REGULAR ");
            query.Append(" from IL_DOC_ALLOC_DTL_COMM_T a  ");
            query.Append(" left outer join GLAS_BENEFIT_SETUP_T ben on (ben.ORG_ID = a.ORG_ID  and ben.BENEFIT_CODE=a.RIDER_CODE and a.MAIN_PRODUCT_CODE=:BEN_MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=:BEN_SUB_PRODUCT_CODE AND ben.APPLICATION_ID=:BEN_APPLICATION_ID) ");
            query.Append(" left outer join AM_AGENT_T b on (a.ORG_ID = b.ORG_ID and a.AGENT_ID = b.AGENT_ID) ");
            query.Append(" left outer join AM_DISTRIBUTION_CHANNEL_T agc on (a.ORG_ID = agc.ORG_ID and a.CHANNEL_ID = agc.CHANNEL_ID) ");
            query.Append(" left outer join AM_CHANNEL_MODEL_T agd on (a.ORG_ID = agd.ORG_ID and a.CHANNEL_ID = agd.CHANNEL_ID and a.MODEL_ID = agd.MODEL_ID) ");
            query.Append(" left outer join AM_DESIGNATION_T agds on (a.ORG_ID = agds.ORG_ID and a.DESIGNATION_ID = agds.DESIGNATION_ID) ");
            query.Append(" , IL_ALLOC_TRANS_TYPE_T c, IL_ALLOC_TYPE_SETUP_T alloc_type  ");
            query.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            query.Append(" and a.ORG_ID = c.ORG_ID ");
            query.Append(" and a.TRANSACTION_TYPE = c.TYPE_CODE ");
            query.Append(" and a.ORG_ID = alloc_type.ORG_ID ");
            query.Append(" and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE ");

            DataTable commissionBreakupTable = DB.ExecuteQuery(query.ToString(), GetBenefitJoinAndWhereParams(model));
            commissionBreakupTable.TableName = "AllocationCommissionBreakUp";

            // Totals units per fund, allocation type and reversal tag. This table is never added
            // to the DataSet and only drives the loop below. Because REVERSAL_TAG is in the GROUP
            // BY, one fund and type pair can come back in more than one row.
            query = new StringBuilder("select FUND_DESC, a.FUND_CODE, a.ALLOCATION_TYPE, d.TYPE_DESC ALLOCATION_TYPE_DESC, round(").Append(DBSyntax.NVL).Append("(sum(NO_OF_UNITS),0),").Append(ProjectGlobalValues.DECIMALS_UNIT).Append(") NO_OF_UNITS,a.REVERSAL_TAG ");
            query.Append(" from IL_DOC_ALLOC_DTL_BREAKUP_T a, FUND_SETUP_T b, IL_ALLOC_TRANS_TYPE_T c, IL_ALLOC_TYPE_SETUP_T d  ");
            query.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            query.Append(" and a.ORG_ID = b.ORG_ID  ");
            query.Append(" and a.FUND_CODE = b.FUND_CODE ");
            query.Append(" and a.ORG_ID = c.ORG_ID ");
            query.Append(" and a.TRANSACTION_TYPE = c.TYPE_CODE ");
            query.Append(" and a.ORG_ID = d.ORG_ID ");
            query.Append(" and a.ALLOCATION_TYPE = d.TYPE_CODE group by FUND_DESC,a.FUND_CODE, a.ALLOCATION_TYPE, d.TYPE_DESC,a.REVERSAL_TAG ");

            DataTable fundSummaryTable = DB.ExecuteQuery(query.ToString(), model.GetWhereParams);

            // Columns.Add with only a name creates string columns. The numbers stored below are
            // therefore kept as text.
            DataTable fundALLOCATIONSUMMARY = new DataTable();
            List<string> existingFunds = new List<string>();
            fundALLOCATIONSUMMARY.TableName = "AllocationFundSummary";
            fundALLOCATIONSUMMARY.Columns.Add("FUND_CODE");
            fundALLOCATIONSUMMARY.Columns.Add("FUND_DESC");
            fundALLOCATIONSUMMARY.Columns.Add("NO_OF_UNITS");
            fundALLOCATIONSUMMARY.Columns.Add("NO_OF_UNITS_ALLOCATED");
            fundALLOCATIONSUMMARY.Columns.Add("NO_OF_UNITS_UN_ALLOCATED");
            fundALLOCATIONSUMMARY.Columns.Add("BID_PRICE");
            fundALLOCATIONSUMMARY.Columns.Add("BID_PRICE_DATE");
            fundALLOCATIONSUMMARY.Columns.Add("ALLOCATION_TYPE");
            fundALLOCATIONSUMMARY.Columns.Add("ALLOCATION_TYPE_DESC");
            fundALLOCATIONSUMMARY.Columns.Add("CASH_VALUE");
            fundALLOCATIONSUMMARY.Columns.Add("NIV_ALLOCATED");
            fundALLOCATIONSUMMARY.Columns.Add("NIV_UN_ALLOCATED");

            // Loaded here so the loop can look up each fund's share and drop funds whose share is
            // zero.
            model.Funds = DocHeaderUtilityILAS.GetFunds(model);
            DocAllocationService docAlloc = new DocAllocationService();
            docAlloc.ShowLastEnteredDatePrice = true;
            docAlloc.ClearCache();
            // This is a bid factor, not the spread itself. Example: a spread of 0.05 gives
            // RoundingExtensions.Round(0.95, 2) = 0.95. Rounding to 2 places also rounds a spread of 0.055
            // to a factor of 0.95 or 0.94.
            double offerSpread = RoundingExtensions.Round(1 - docAlloc.GetOfferSpread(model), 2);

            // Holds "fundcode-allocationtype" keys such as "12-1", so each pair is valued once
            // even when GROUP BY returns it for several reversal tags.
            List<string> funds = new List<string>();
            if (string.IsNullOrEmpty(TransactionDate))
            {
                // In a custom .NET format, "/" stands for the current culture's date separator.
                // The result of GetFreezedPeriodDate then replaces this value.
                TransactionDate = System.DateTime.Now.ToString("dd/MM/yyyy");
                // Convert.ToInt32 throws a FormatException if ApplicationId is not integer text.
                TransactionDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.OrgId, model.BranchId, Convert.ToInt32(model.ApplicationId), TransactionDate);

            }

            foreach (DataRow drFund in fundSummaryTable.Rows)
            {
                AllocationDetailFundBreakupDataModel fnd = new AllocationDetailFundBreakupDataModel();
                // Both codes are parsed from text, so a non-integer FUND_CODE or ALLOCATION_TYPE
                // throws a FormatException here.
                fnd.FundCode = Convert.ToInt32(drFund["FUND_CODE"].ToString());
                fnd.AllocationType = Convert.ToInt32(drFund["ALLOCATION_TYPE"].ToString());
                string combVal = fnd.FundCode.ToString() + "-" + fnd.AllocationType.ToString();
                if (!funds.Contains(combVal))
                {
                    // The key is recorded before valuation. A pair skipped as all-zero is
                    // therefore not valued again for its other reversal-tag rows.
                    funds.Add(combVal);
                    var summary = docAlloc.GetTotalCashValueForFund(model, offerSpread, fnd.FundCode, null, fnd.AllocationType, TransactionDate, "false");
                    // A pair is left out only when units, cash value and both NIV totals are all
                    // exactly zero.
                    if (summary.TotalNoOfUnits == 0 && summary.TotalCashValue == 0 && summary.TotalNIVAllocated == 0 && summary.TotalNIVUnAllocated == 0)
                    {
                        continue;
                    }
                    else
                    {

                        DataRow fundRow = fundALLOCATIONSUMMARY.NewRow();
                        fundRow["FUND_CODE"] = fnd.FundCode;
                        fundRow["FUND_DESC"] = drFund["FUND_DESC"].ToString();
                        fundRow["NO_OF_UNITS"] = summary.TotalNoOfUnits;
                        fundRow["NO_OF_UNITS_ALLOCATED"] = summary.TotalNoOfUnitsAllocated;
                        fundRow["NO_OF_UNITS_UN_ALLOCATED"] = summary.TotalNoOfUnitsUnAllocated;
                        fundRow["BID_PRICE"] = summary.BidPrice;
                        fundRow["BID_PRICE_DATE"] = summary.LastPriceDate;
                        fundRow["ALLOCATION_TYPE"] = fnd.AllocationType;
                        fundRow["ALLOCATION_TYPE_DESC"] = drFund["ALLOCATION_TYPE_DESC"].ToString();
                        fundRow["CASH_VALUE"] = summary.TotalCashValue;
                        fundRow["NIV_ALLOCATED"] = summary.TotalNIVAllocated;
                        fundRow["NIV_UN_ALLOCATED"] = summary.TotalNIVUnAllocated;
                        double FundShare = 0;
                        // Without a break, a fund listed more than once keeps the share of its
                        // last match.
                        foreach (IllustrationFundsDataModel fundDataModel in model.Funds)
                        {
                            if (fnd.FundCode == fundDataModel.FundCode)
                                FundShare = fundDataModel.FundShare;
                        }
                        // A fund missing from model.Funds, or with a zero share, is dropped after
                        // valuation even if it still holds units.
                        if (FundShare == 0)
                        {
                            continue;
                        }
                        fundALLOCATIONSUMMARY.Rows.Add(fundRow);
                    }
                }
            }

            query = new StringBuilder("select  ");
            query.Append(" ALLOCATION_ID, SUB_SERIAL_NO, COMPANY_RETENTION, RETENTION_SA, RETENTION_CONTRIBUTION, QUOTA_SHARE,a.SUM_COVERED,a.NET_CONTRIBUTION,a.RIDER_CODE, ben.BENEFIT_DESC RIDER_DESC ");
            // Nulls read as 0. Example: sum covered 1,000,000, retention 250,000 and quota share
            // 150,000 give an EXCESS_SA of 600,000. EXCESS_CONTRIBUTION works the same way on
            // contributions.
            query.Append(" ,(").Append(DBSyntax.NVL).Append("(a.SUM_COVERED,0) - ").Append(DBSyntax.NVL).Append("(a.RETENTION_SA,0) - ").Append(DBSyntax.NVL).Append("(a.QUOTA_SHARE_SA,0)) EXCESS_SA ");
            query.Append(" ,(").Append(DBSyntax.NVL).Append("(a.NET_CONTRIBUTION,0) - ").Append(DBSyntax.NVL).Append("(a.RETENTION_CONTRIBUTION,0) - ").Append(DBSyntax.NVL).Append("(a.QUOTA_SHARE_CONTRIBUTION,0)) EXCESS_CONTRIBUTION  ");
            query.Append(" , QUOTA_SHARE_SA,QUOTA_SHARE_CONTRIBUTION,QUOTA_SHARE_LIMIT,TREATY_LIMIT, a.TRANSACTION_TYPE, b.TYPE_DESC TRANSACTION_TYPE_DESC,a.REVERSAL_TAG,a.NET_RATE ");
            query.Append(" , a.MONTH_NO,a.ALLOCATION_TYPE,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC ");
            query.Append(" , case when b.DEDUCTION_TYPE = 'A' then 'Allocation' else 'Deduction' end as DEDUCTION_DESC ");
            query.Append(" ,to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
            query.Append(" from IL_DOC_ALLOC_DTL_REINS_T a  ");
            query.Append(" left outer join GLAS_BENEFIT_SETUP_T ben on (ben.ORG_ID = a.ORG_ID  and ben.BENEFIT_CODE=a.RIDER_CODE and a.MAIN_PRODUCT_CODE=:BEN_MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=:BEN_SUB_PRODUCT_CODE AND ben.APPLICATION_ID=:BEN_APPLICATION_ID) ");
            query.Append(" , IL_ALLOC_TRANS_TYPE_T b, IL_ALLOC_TYPE_SETUP_T alloc_type  ");
            query.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            query.Append(" and a.ORG_ID = b.ORG_ID  ");
            query.Append(" and a.TRANSACTION_TYPE = b.TYPE_CODE ");
            query.Append(" and a.ORG_ID = alloc_type.ORG_ID  ");
            query.Append(" and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE ");

            DataTable reTakafulTable = DB.ExecuteQuery(query.ToString(), GetBenefitJoinAndWhereParams(model));
            reTakafulTable.TableName = "ReTakafulDetails";


            // Tables are added in a fixed order, so index positions 0 to 6 match the order of
            // these lines.
            dataSet.Tables.Add(headerTable);
            dataSet.Tables.Add(detailsTable);
            dataSet.Tables.Add(chargesdetailsTable);
            dataSet.Tables.Add(fundBreakupTable);
            dataSet.Tables.Add(commissionBreakupTable);
            dataSet.Tables.Add(fundALLOCATIONSUMMARY);
            dataSet.Tables.Add(reTakafulTable);

            return dataSet;
        }

        /// <summary>
        /// Returns a new array with the three BEN_ join binds first and the model's WHERE binds
        /// after them. This order matches where the placeholders appear, with the ON clause before
        /// the WHERE clause, so it also holds if the command binds by position.
        /// </summary>
        private static OracleParameter[] GetBenefitJoinAndWhereParams(DocumentHeaderModelILAS model)
        {
            OracleParameter[] joinParams = { new OracleParameter("BEN_MAIN_PRODUCT_CODE", model.MainProductCode),
                        new OracleParameter("BEN_SUB_PRODUCT_CODE", model.SubProductCode),
                        new OracleParameter("BEN_APPLICATION_ID", model.ApplicationId)
                                     };
            return joinParams.Concat(model.GetWhereParams).ToArray();
        }

        #endregion

        /// <summary>
        /// Returns FINANCIAL_ID, DESCRIPTION and FINANCIAL_TYPE from FINANCIAL_SETUP_T, filtered by
        /// equality on both arguments through the generated WHERE clause and its binds.
        /// </summary>
        public DataTable GetFinancialData(int ORG_ID, string FINANCIAL_TYPE)
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", ORG_ID),
                        new OracleParameter("FINANCIAL_TYPE", FINANCIAL_TYPE)
                                     };
            string tableToAccess = "FINANCIAL_SETUP_T ";
            string whereClause = DB.GetWhereFromParam(param);
            string fieldsToFetch = "FINANCIAL_ID,DESCRIPTION,FINANCIAL_TYPE";
            var query = new StringBuilder("select ").Append(fieldsToFetch).Append(" from ").Append(tableToAccess).Append(" ");
            query.Append(whereClause);
            return DB.ExecuteQuery(query.ToString(), param);
        }
        #endregion

    }
}
