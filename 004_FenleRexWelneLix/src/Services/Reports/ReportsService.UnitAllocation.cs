/*
 * Builds Oracle-style SQL text for unit-allocation reports over IL_DOC_ALLOC_DTL_BREAKUP_T, runs
 * it through DB.ExecuteQuery and returns the resulting DataTable. The regular and adhoc methods
 * share one query shape. An inner subquery dates each breakup row to its policy month and splits
 * its units into report-group buckets. An outer query joins fund setup and price history and sums
 * the buckets per month, fund and allocation. The two differ in their allocation-type filters, and
 * the adhoc column aliases end in 1; GetReportFundWise instead lists raw breakup rows with their
 * lookup descriptions, and date arguments are text in the DateFormats.DD_MM_YYYY layout.
 */
using System;

using System.Data;
using System.Linq;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Returns one row per policy month, fund, fund share, allocation id and bid price for
        /// regular-contribution allocations, skipping allocation types whose REPORT_CODE is ADHOC.
        /// Rows with REVERSAL_TAG other than N, rows with a SUB_SERIAL_NO_REV and rows whose
        /// fund_share is zero or null are left out. Current_BID_PRICE equals BID_PRICE unless the
        /// fund's price_type is O, where it becomes BID_PRICE × (1 − OFFER_SPREAD_RATE) rounded to
        /// 4 places, e.g. 12.5 with spread 0.05 gives 11.875.
        /// </summary>
        public DataTable GetReportUnitAllocation(DocumentHeaderModelILAS model, int AllocationType, string DateFrom, string ToDate, int DivisibleBy)
        {
            // Both dates are spliced into several TO_DATE literals below, so they pass through
            // EscapeSqlLiteral before any concatenation; the result must still match
            // DateFormats.DD_MM_YYYY for TO_DATE to parse it.
            DateFrom = EscapeSqlLiteral(DateFrom);
            ToDate = EscapeSqlLiteral(ToDate);
            // New_Transaction_date moves each transaction back to the latest monthly anniversary
            // of IDH.COMM_DATE. With commencement on the 15th and a transaction 2 months and 5
            // days later, MONTHS_BETWEEN is about 2.16, FLOOR gives 2, and ADD_MONTHS yields the
            // 15th two months on; a transaction 1.8 months in lands on the first anniversary. Each
            // row's NO_OF_UNITS goes into at most one bucket by REPORT_GROUP_CODE, and a null code
            // becomes N and matches none. UNITS_ALLOCATED takes every row, and AllocationAmount
            // takes TOTAL_NET_AMOUNT of CONT rows only.
            string query = @"
             
                                SELECT
	
                                                       
	                                TO_CHAR(A.New_Transaction_date, '" + DateFormats.DD_MON_YYYY_DASH + @"') TransactionDate,
	                                A.fund_Code AS fund_Code,
	                                F.FUND_DESC AS FUND_DESC,
	                                A.ALLOCATION_ID AS ALLOCATION_ID,
	                                a.allocation_type allocation_type,
	                                --A.CONTRIBUTION_PAID_AMT contribution,
	                                --allocation_percentage,
	                                A.fund_share fund_share,
	                                --ph.transaction_date,
	                                PH.BID_PRICE BID_PRICE ,
	                                --ALLOC.ALLOCATION_AMOUNT,
	                                Sum(A.AllocationAmount) ALLOCATION_AMOUNT,
	                                SUM(WaqfDonation) Waqf_Donation,
	                                SUM(AdminCharges) Admin_Charges,
	                                SUM(IMC) IMC,
	                                SUM(NIV) NIV,
	                                MAX(UNIT_PRICE) OFFER_PRICE,
	                                SUM(UNITS_ALLOCATED) UNITS_ALLOCATED,
	                                SUM(allocation_percentage) allocation_percentage,
	                                SUM(ADJUSTMENT_UNITS) UNITS_ADJUSTMENT,
	                                CASE
		                                WHEN f.price_type = 'O' THEN round(PH.BID_PRICE * (1 - A.OFFER_SPREAD_RATE), 4)
		                                ELSE PH.BID_PRICE
	                                END Current_BID_PRICE
                                FROM
	                                (
	                                SELECT
		                                A.ORG_ID,
		                                A.fund_Code,
		                                A.fund_share ,
		                                A.ALLOCATION_ID,
		                                A.transaction_date,
                                        p.OFFER_SPREAD_RATE,
		                                --DTL.CONTRIBUTION_PAID_AMT,-- Added
		                                ADD_MONTHS(IDH.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, IDH.COMM_DATE))) AS New_Transaction_date,
		                                a.allocation_type
                                        
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'WAQF' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END WaqfDonation 
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'ADMIN' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END AdminCharges
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'IMC' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END IMC
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'CONT' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END allocation_percentage
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'CONT' THEN round(" + DBSyntax.NVL + @"(A.TOTAL_NET_AMOUNT,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END AllocationAmount
                                        
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'SURR' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END NIV
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'ADJ' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS, 0), 6) ELSE 0 END ADJUSTMENT_UNITS
                                        ,UNIT_PRICE  
                                        ,round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0), 6) UNITS_ALLOCATED
		                                
	                                FROM
		                                IL_DOC_ALLOC_DTL_BREAKUP_T A
	                                LEFT OUTER JOIN IL_DOC_HEADER_T IDH ON
		                                (" + DocHeaderUtilityILAS.GetRelationWhere("IDH", "A") + @")
                                    INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p
                                        ON (    IDH.ORG_ID = p.ORG_ID
                                            AND IDH.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE
                                            AND IDH.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)
	
	                                INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE ON
		                                (a.ORG_ID = T_TYPE.ORG_ID
			                                AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)
	                                INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type ON
		                                (a.ORG_ID = alloc_type.ORG_ID
			                                AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE
			                                AND nvl(ALLOC_TYPE.REPORT_CODE, 'N') <> 'ADHOC') ";
            // GetWhereCondWithAlias must supply text that opens the subquery's WHERE clause, since
            // AND follows it directly; the closing parenthesis then ends the subquery as A. The
            // outer WHERE compares ph.transaction_date, so the price history join acts as an inner
            // join and a fund month with no qualifying price is dropped. The price used is the
            // latest one on or before the earlier of ToDate and the day before the next
            // anniversary: for a month from the 15th to the 14th, a ToDate before that 14th wins,
            // otherwise the 14th does.
            query += " " + model.GetWhereCondWithAlias("a") + " AND " + DBSyntax.NVL + @"(a.REVERSAL_TAG,'N') = 'N' 
                                                    AND a.SUB_SERIAL_NO_REV IS NULL " + " and a.ALLOCATION_TYPE= '" + DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION + @"' " + @") A
                                                     INNER JOIN FUND_SETUP_T F ON (a.ORG_ID = F.ORG_ID  AND a.FUND_CODE = F.FUND_CODE)
                                                    LEFT OUTER JOIN IL_FUND_PRICE_HISTORY_T ph on(PH.ORG_ID= F.ORG_ID AND PH.FUND_CODE= F.FUND_CODE) 
                                                    where trunc(ph.transaction_date) =
                                                    ( SELECT max(trunc(fph.transaction_date)) FROM IL_FUND_PRICE_HISTORY_T fph WHERE fph.org_id=ph.org_id AND fph.fund_code= ph.fund_code AND trunc(fph.transaction_date) < =case when TO_DATE('" + ToDate + @"' ,'" + DateFormats.DD_MM_YYYY + @"') < add_months(trunc(A.New_Transaction_date), 1)-1 then TO_DATE('" + ToDate + @"' ,'" + DateFormats.DD_MM_YYYY + @"') else add_months(trunc(A.New_Transaction_date), 1)-1 end )  
                                                    AND trunc(a.TRANSACTION_DATE) between TO_DATE('" + DateFrom + @"' ,'" + DateFormats.DD_MM_YYYY + @"') and TO_DATE('" + ToDate + @"' ,'" + DateFormats.DD_MM_YYYY + @"') and nvl(a.fund_share,0) <> 0
                                                     GROUP BY A.New_Transaction_date,A.OFFER_SPREAD_RATE,A.fund_Code,F.FUND_DESC, A.fund_share ,A.ALLOCATION_ID,a.allocation_type,f.price_type,PH.BID_PRICE
                                                     ORDER BY A.New_Transaction_date";
            // ORDER BY sorts only on the policy-month date, so rows sharing a month come back in
            // no set order; columns carry the aliases given in the SELECT.
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Same shape and arithmetic as GetReportUnitAllocation, but limited to allocation types
        /// whose REPORT_CODE is ADHOC, and every output column name ends in 1. a.ALLOCATION_TYPE is
        /// compared with the AllocationType argument as text and also with
        /// DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, so a row must equal both
        /// values. There is no fund_share filter here, so zero-share rows can appear.
        /// </summary>
        public DataTable GetReportUnitAllocationAdhoc(DocumentHeaderModelILAS model, int AllocationType, string DateFrom, string ToDate, int DivisibleBy)
        {
            // ToDate is used three times below, twice in the price-date cap and once as the
            // range's upper end, so every use sees the escaped text.
            DateFrom = EscapeSqlLiteral(DateFrom);
            ToDate = EscapeSqlLiteral(ToDate);
            // Column aliases differ from the regular query only by the trailing 1, so code reading
            // this DataTable must use those names; the bucket and month derivations are identical.
            string query = @"
             
                                SELECT
	
                                                       
	                                TO_CHAR(A.New_Transaction_date, '" + DateFormats.DD_MON_YYYY_DASH + @"') TransactionDate1,
	                                A.fund_Code AS fund_Code1,
	                                F.FUND_DESC AS FUND_DESC1,
	                                A.ALLOCATION_ID AS ALLOCATION_ID1,
	                                a.allocation_type allocation_type1,
	                                --A.CONTRIBUTION_PAID_AMT contribution1,
	                                --allocation_percentage,
	                                A.fund_share fund_share1,
	                                --ph.transaction_date,
	                                PH.BID_PRICE BID_PRICE1 ,
	                                --ALLOC.ALLOCATION_AMOUNT1,
	                                Sum(A.AllocationAmount) ALLOCATION_AMOUNT1,
	                                SUM(WaqfDonation) Waqf_Donation1,
	                                SUM(AdminCharges) Admin_Charges1,
	                                SUM(IMC) IMC1,
	                                SUM(NIV) NIV1,
	                                MAX(UNIT_PRICE) OFFER_PRICE1,
	                                SUM(UNITS_ALLOCATED) UNITS_ALLOCATED1,
	                                SUM(allocation_percentage) allocation_percentage1,
	                                SUM(ADJUSTMENT_UNITS) UNITS_ADJUSTMENT1,
	                                CASE
		                                WHEN f.price_type = 'O' THEN round(PH.BID_PRICE * (1 - A.OFFER_SPREAD_RATE), 4)
		                                ELSE PH.BID_PRICE
	                                END Current_BID_PRICE1
                                FROM
	                                (
	                                SELECT
		                                A.ORG_ID,
		                                A.fund_Code,
		                                A.fund_share ,
		                                A.ALLOCATION_ID,
		                                A.transaction_date,
                                        p.OFFER_SPREAD_RATE,
		                                --DTL.CONTRIBUTION_PAID_AMT,-- Added
		                                ADD_MONTHS(IDH.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, IDH.COMM_DATE))) AS New_Transaction_date,
		                                a.allocation_type
                                        
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'WAQF' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END WaqfDonation 
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'ADMIN' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END AdminCharges
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'IMC' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END IMC
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'CONT' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END allocation_percentage
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'CONT' THEN round(" + DBSyntax.NVL + @"(A.TOTAL_NET_AMOUNT,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END AllocationAmount
                                        
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'SURR' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") ELSE 0 END NIV
                                        ,CASE WHEN " + DBSyntax.NVL + @"(T_TYPE.REPORT_GROUP_CODE, 'N') = 'ADJ' THEN round(" + DBSyntax.NVL + @"(NO_OF_UNITS, 0), 6) ELSE 0 END ADJUSTMENT_UNITS
                                        ,UNIT_PRICE  
                                        ,round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0), 6) UNITS_ALLOCATED
		                                
	                                FROM
		                                IL_DOC_ALLOC_DTL_BREAKUP_T A
	                                LEFT OUTER JOIN IL_DOC_HEADER_T IDH ON (" + DocHeaderUtilityILAS.GetRelationWhere("IDH", "A") + @")
                                    INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p ON (IDH.ORG_ID = p.ORG_ID AND IDH.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE AND IDH.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)
	                                INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE ON (a.ORG_ID = T_TYPE.ORG_ID AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)
	                                INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type ON
		                                (a.ORG_ID = alloc_type.ORG_ID
			                                AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE
			                                AND nvl(ALLOC_TYPE.REPORT_CODE, 'N') = 'ADHOC')";
            // AllocationType is written through ToString into a quoted literal, so SQL compares
            // a.ALLOCATION_TYPE with its decimal text; the price window and date range that follow
            // work as in the regular query.
            query += " " + model.GetWhereCondWithAlias("a") + " AND " + DBSyntax.NVL + @"(a.REVERSAL_TAG,'N') = 'N' 
                                                    AND a.SUB_SERIAL_NO_REV IS NULL AND a.ALLOCATION_TYPE ='" + AllocationType.ToString() + @"' " + " and a.ALLOCATION_TYPE= '" + DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION + @"' " + @") A
                                                     INNER JOIN FUND_SETUP_T F ON (a.ORG_ID = F.ORG_ID  AND a.FUND_CODE = F.FUND_CODE)
                                                      
                                                    LEFT OUTER JOIN IL_FUND_PRICE_HISTORY_T ph on(PH.ORG_ID= F.ORG_ID AND PH.FUND_CODE= F.FUND_CODE) 
                                                    where trunc(ph.transaction_date) = 
                                                    ( SELECT max(trunc(fph.transaction_date)) FROM IL_FUND_PRICE_HISTORY_T fph WHERE fph.org_id=ph.org_id AND fph.fund_code= ph.fund_code AND trunc(fph.transaction_date) < =case when TO_DATE('" + ToDate + @"' ,'" + DateFormats.DD_MM_YYYY + @"') < add_months(trunc(A.New_Transaction_date), 1)-1 then TO_DATE('" + ToDate + @"' ,'" + DateFormats.DD_MM_YYYY + @"') else add_months(trunc(A.New_Transaction_date), 1)-1 end )  
                                                    AND trunc(a.TRANSACTION_DATE) between TO_DATE('" + DateFrom + @"' ,'" + DateFormats.DD_MM_YYYY + @"') and TO_DATE('" + ToDate + @"' ,'" + DateFormats.DD_MM_YYYY + @"')
                                                     GROUP BY A.New_Transaction_date,A.OFFER_SPREAD_RATE,A.fund_Code,F.FUND_DESC, A.fund_share ,A.ALLOCATION_ID,a.allocation_type,f.price_type,PH.BID_PRICE
                                                     ORDER BY A.New_Transaction_date";
            // Returns the grouped rows ordered by policy month.
            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Lists every breakup row matching the model's condition with fund, transaction type and
        /// allocation type descriptions. It applies no grouping, no reversal filter and no ORDER
        /// BY, so reversed rows are included and row order is up to the database. The tables are
        /// joined in the WHERE clause, so a row lacking a fund, transaction type or allocation type
        /// setup row is dropped.
        /// </summary>
        public DataTable GetReportFundWise(DocumentHeaderModelILAS model)
        {
            // NO_OF_UNITS is rounded to ProjectGlobalValues.DECIMALS_UNIT places, with null
            // treated as 0.
            string sql = @"select ALLOCATION_ID, SUB_SERIAL_NO, FUND_DESC, FUND_SHARE, TOTAL_NET_AMOUNT, UNIT_PRICE, round(" + DBSyntax.NVL + @"(NO_OF_UNITS,0)," + ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") NO_OF_UNITS, a.REVERSAL_TAG, a.RI_NET_AMOUNT ";
            sql += @" , to_char(a.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + @"') CREATION_DATE ";
            sql += @" ,to_char(UNIT_PROCESS_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') UNIT_PROCESS_DATE ";
            // INITCAP capitalizes only each word's first letter, so an all-capitals month
            // abbreviation comes out like Mar, while the other two date columns keep the format's
            // own casing.
            sql += @" ,INITCAP(to_char(TRANSACTION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"')) TRANSACTION_DATE ";
            // Any DEDUCTION_TYPE other than A, including null, is shown as Deduction.
            sql += @" , case when c.DEDUCTION_TYPE = 'A' then 'Allocation' else 'Deduction' end as DEDUCTION_DESC ";
            sql += @" , c.TYPE_DESC TRANSACTION_TYPE_DESC ";
            sql += @" , a.MONTH_NO,a.ALLOCATION_TYPE,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC,a.UNIT_POSTING_TAG, a.ALLOCATION_POSTING_TAG ";
            sql += @" from IL_DOC_ALLOC_DTL_BREAKUP_T a, FUND_SETUP_T b, IL_ALLOC_TRANS_TYPE_T c, IL_ALLOC_TYPE_SETUP_T alloc_type  ";
            // The model's condition must open the WHERE clause, because each join condition
            // appended after it starts with and.
            sql += @" " + model.GetWhereCondWithAlias("a") + " "; 
            sql += @" and a.ORG_ID = b.ORG_ID  ";
            sql += @" and a.FUND_CODE = b.FUND_CODE ";
            sql += @" and a.ORG_ID = c.ORG_ID ";
            sql += @" and a.TRANSACTION_TYPE = c.TYPE_CODE ";
            sql += @" and a.ORG_ID = alloc_type.ORG_ID ";
            sql += @" and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE ";
            return DB.ExecuteQuery(sql);
        }
    }

}
