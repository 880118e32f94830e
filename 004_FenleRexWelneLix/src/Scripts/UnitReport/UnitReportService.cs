/*
 * Builds Oracle SQL reports over policy documents, unit allocation rows, fund setup and fund price
 * history, runs each query through DB.ExecuteQuery, and writes the rows to a one-sheet Excel
 * workbook with EPPlus. Four report methods share one inner query that values each allocation
 * row's units at a closing price. They differ in whether they take one cut-off date or a date
 * range, which price row they use, and which columns they group by. Each method escapes its date
 * strings, splices them into the SQL, maps every DataRow to a string-typed model by column name,
 * and saves the list with a header row. The screening report is split into a method that returns
 * the DataTable and a method that maps and saves it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.WelneLix.Models.UnitReport;
using FenleRex.DordaTia.Utils;
using OfficeOpenXml;

namespace FenleRex.WelneLix.Scripts.UnitReport
{
    /// <summary>
    /// Has no fields, so calls share no state and can run in any order.
    /// </summary>
    public class UnitReportService
    {

        /// <summary>
        /// Doubles every single quote so the value stays inside the quoted SQL literal it is
        /// spliced into. For example, 01'02 becomes 01''02. Null is returned as null, and C#
        /// concatenation then inserts nothing between the quotes.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Reports units held per policy as of DateTo, valued at each fund's bid price on that day.
        /// DateTo goes into two TO_DATE calls with 'dd-mm-yyyy' and into the cut-off with the
        /// format in DateFormats.DD_MON_YYYY_DASH, so the same text has to parse under both.
        /// </summary>
        public void ClosingUnitPolicy(String DateTo, string FilePath, string FileName)
        {
            // The escaped value replaces the parameter, so every later splice of DateTo in the
            // query uses the escaped text.
            DateTo = EscapeSqlLiteral(DateTo);
            // The WITH block takes each fund's price-history rows whose date truncates to DateTo.
            // The inner select keeps rows with these properties: original record type 'O', issue
            // count 1, endorsement 0, not revised, a reference key present, and transaction date
            // on or before DateTo. For price type 'O', the price is bid × (1 − OFFER_SPREAD_RATE);
            // otherwise it is the bid, and a missing price counts as 0. With bid 12.50 and spread
            // 0.05, the price is 11.875, so 100.123456 units give 1188.966040. The outer query
            // then sums units to 6 places and amounts to 2 places, giving 1188.97.
            string query = @"SELECT
   fund_desc,
              policy_no,
              policy_status,
              round(sum(UNITS), 6) units,
              TO_CHAR(closing_date, 'DD-MM-YYYY') nav_date,
              round(closing_price, 4) Issuance_unit_price,
              round(sum(closing_amount), 2) Issuance_amount


       FROM(WITH fund_current_bid_price
             AS(SELECT FUND_CODE, BID_PRICE
                   FROM IL_FUND_PRICE_HISTORY_T
                  WHERE TRUNC(TRANSACTION_DATE) =
                           TO_DATE('" + DateTo + @"', 'dd-mm-yyyy'))
          SELECT f.fund_desc, s.status_desc policy_status,
                 dh.master_ref_no policy_no,
                 alloc_type.type_desc alloc_type,
                 t_type.type_desc trans_type,
                 ROUND(NVL(NO_OF_UNITS, 0), 6) UNITS,
                 a.transaction_date nav_date,
                 a.UNIT_PRICE Issuance_unit_price,
                 a.TOTAL_NET_AMOUNT Issuance_amount,
                 CASE
                    WHEN f.price_type = 'O'
                    THEN
                       NVL(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE)
                    ELSE
                       NVL(fc.bid_price, 0)
                 END
                    closing_price,
                 ROUND(
                      NVL(NO_OF_UNITS, 0)
                    * CASE
                         WHEN f.price_type = 'O'
                         THEN
                            NVL(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE)
                         ELSE
                            NVL(fc.bid_price, 0)
                      END,
                    6)
                    closing_amount
                    , TO_DATE('" + DateTo + @"', 'dd-mm-yyyy') closing_date
            FROM IL_DOC_HEADER_T DH
                 left outer join IL_DOC_STATUS_SETUP_T s
                    on dh.undwt_status = s.status_code
                 INNER JOIN IL_DOC_ALLOC_DTL_BREAKUP_T A
                    ON(dh.ORG_ID = A.ORG_ID
                        AND dh.BRANCH_ID = A.BRANCH_ID
                        AND dh.MAIN_PRODUCT_CODE = A.MAIN_PRODUCT_CODE
                        AND dh.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE
                        AND dh.TAKAFUL_TYPE = A.TAKAFUL_TYPE
                        AND dh.DOCUMENT_TYPE = A.DOCUMENT_TYPE
                        AND dh.DOCUMENT_NO = A.DOCUMENT_NO
                        AND dh.RECORD_TYPE = A.RECORD_TYPE
                        AND dh.DOCUMENT_YEAR = A.DOCUMENT_YEAR
                        AND dh.ISSUE_COUNT = A.ISSUE_COUNT
                        AND dh.ENDORSEMENT_NO = A.ENDORSEMENT_NO
                        AND dh.APPLICATION_ID = A.APPLICATION_ID)
                 INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p
                    ON(dh.ORG_ID = p.ORG_ID
                        AND dh.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE
                        AND dh.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)
                 INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE
                    ON(a.ORG_ID = T_TYPE.ORG_ID
                        AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)
                 INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type
                    ON(a.ORG_ID = alloc_type.ORG_ID
                        AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE)
                 INNER JOIN FUND_SETUP_T F
                    ON(a.ORG_ID = F.ORG_ID AND a.FUND_CODE = F.FUND_CODE)
                 LEFT OUTER JOIN fund_current_bid_price fc
                    ON(fc.fund_code = f.fund_code)
           WHERE a.record_type = 'O' AND DH.DOC_REFERENCE_KEY IS NOT NULL and DH.REVISED_TAG IS NULL AND A.ISSUE_COUNT = 1 AND A.ENDORSEMENT_NO = 0 AND trunc(a.TRANSACTION_DATE) <= to_date('" + DateTo + @"', '" + DateFormats.DD_MON_YYYY_DASH + @"')
        ORDER BY fund_desc,
                 master_ref_no
                 )tab
  group by
         fund_desc,
       policy_no,
       policy_status,
       closing_date,
       closing_price

        ORDER BY
           fund_desc,
       policy_no ,policy_status,
       closing_date";

            // The outer select groups by fund, policy, status, closing date and price, so a policy
            // holding two funds yields two rows. If the price history holds two rows for one fund
            // on DateTo, each allocation row pairs with both, and each price forms its own group.
            DataTable dataTable = DB.ExecuteQuery(query);

            // Each model property is a string, so the workbook receives text values rather than
            // numbers.
            List<ClosingUnitPolicyModel> itemsList = new List<ClosingUnitPolicyModel>();
            // DataRow lookups by name ignore case when no two columns differ only by case, which
            // lets the upper-case names match the query's aliases.
            foreach (DataRow row in dataTable.Rows)
            {
                ClosingUnitPolicyModel items = new ClosingUnitPolicyModel();

                // DBNull.ToString() returns an empty string, so a null column becomes an empty
                // cell rather than an exception.
                items.FundName = row["FUND_DESC"].ToString();
                items.PolicyNumber = row["POLICY_NO"].ToString();
                items.PolicyStatus = row["POLICY_STATUS"].ToString();
                items.Units = row["UNITS"].ToString();
                items.NavUnitPrice = row["ISSUANCE_UNIT_PRICE"].ToString();
                items.NAVDate = row["NAV_DATE"].ToString();
                items.Amount = row["ISSUANCE_AMOUNT"].ToString();
                itemsList.Add(items);
            }
            // If FileName is an absolute path, Path.Combine returns it unchanged and FilePath is
            // ignored.
            string filePath = Path.Combine(FilePath, FileName);

            // The package is disposed when the using block ends, which releases its in-memory
            // workbook after the file is written.
            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                var worksheet = excelPackage.Workbook.Worksheets.Add("Sheet1");
                // Writes a header row from the model type's properties at A1, then one row per
                // item. Column order comes from the model type, not from the assignment order
                // above.
                worksheet.Cells[1, 1].LoadFromCollection(itemsList, true);
                excelPackage.SaveAs(new FileInfo(filePath));
            }
        }

        /// <summary>
        /// Uses the same valuation and filters as ClosingUnitPolicy but drops policy number and
        /// status from the grouping, so it reports one row per fund and closing price. The NVL
        /// calls in the inner select come from DBSyntax.NVL instead of being written literally.
        /// </summary>
        public void ClosingUnit(String DateTo, string FilePath, string FileName)
        {
            // Escaping happens before the concatenation below. Without it, a quote in DateTo would
            // end the SQL literal early.
            DateTo = EscapeSqlLiteral(DateTo);
            // Sums across all qualifying policies in a fund. For example, two policies holding 10
            // and 15 units of one fund at a price of 2.0 give one row with 25 units and an amount
            // of 50.00. Each row's amount is rounded to 6 places before the sum is rounded to 2
            // places.
            string query = @"
SELECT
 fund_desc,
              round(sum(UNITS), 6) units,
              TO_CHAR(closing_date,'DD-MM-YYYY') nav_date,
              round(closing_price, 4) Issuance_unit_price,
              round(sum(closing_amount), 2) Issuance_amount


               FROM(WITH fund_current_bid_price
             AS(SELECT FUND_CODE, BID_PRICE
                   FROM IL_FUND_PRICE_HISTORY_T
                  WHERE TRUNC (TRANSACTION_DATE) =
                           TO_DATE('" + DateTo + @"' , 'dd-mm-yyyy'))
          SELECT f.fund_desc, s.status_desc policy_status,
                 dh.master_ref_no policy_no,
                 alloc_type.type_desc alloc_type,
                 t_type.type_desc trans_type,
                 ROUND(" + DBSyntax.NVL + @"(NO_OF_UNITS, 0), 6) UNITS,
                 a.transaction_date nav_date,
                 a.UNIT_PRICE Issuance_unit_price,
                 a.TOTAL_NET_AMOUNT Issuance_amount,
                 CASE
                    WHEN f.price_type = 'O'
                    THEN
                       " + DBSyntax.NVL + @"(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE)
                    ELSE
                       " + DBSyntax.NVL + @"(fc.bid_price, 0)
                 END
                    closing_price,
                 ROUND(
                      " + DBSyntax.NVL + @"(NO_OF_UNITS, 0)
                    * CASE
                         WHEN f.price_type = 'O'
                         THEN
                            " + DBSyntax.NVL + @"(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE)
                         ELSE
                            " + DBSyntax.NVL + @"(fc.bid_price, 0)
                      END,
                    6)
                    closing_amount
                    , TO_DATE('" + DateTo + @"', 'dd-mm-yyyy') closing_date
            FROM IL_DOC_HEADER_T DH
                 left outer join IL_DOC_STATUS_SETUP_T s
                    on dh.undwt_status = s.status_code
                 INNER JOIN IL_DOC_ALLOC_DTL_BREAKUP_T A
                    ON(dh.ORG_ID = A.ORG_ID
                        AND dh.BRANCH_ID = A.BRANCH_ID
                        AND dh.MAIN_PRODUCT_CODE = A.MAIN_PRODUCT_CODE
                        AND dh.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE
                        AND dh.TAKAFUL_TYPE = A.TAKAFUL_TYPE
                        AND dh.DOCUMENT_TYPE = A.DOCUMENT_TYPE
                        AND dh.DOCUMENT_NO = A.DOCUMENT_NO
                        AND dh.RECORD_TYPE = A.RECORD_TYPE
                        AND dh.DOCUMENT_YEAR = A.DOCUMENT_YEAR
                        AND dh.ISSUE_COUNT = A.ISSUE_COUNT
                        AND dh.ENDORSEMENT_NO = A.ENDORSEMENT_NO
                        AND dh.APPLICATION_ID = A.APPLICATION_ID)
                 INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p
                    ON(dh.ORG_ID = p.ORG_ID
                        AND dh.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE
                        AND dh.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)
                 INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE
                    ON(a.ORG_ID = T_TYPE.ORG_ID
                        AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)
                 INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type
                    ON(a.ORG_ID = alloc_type.ORG_ID
                        AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE)
                 INNER JOIN FUND_SETUP_T F
                    ON(a.ORG_ID = F.ORG_ID AND a.FUND_CODE = F.FUND_CODE)
                 LEFT OUTER JOIN fund_current_bid_price fc
                    ON(fc.fund_code = f.fund_code)
           WHERE a.record_type = 'O' AND DH.DOC_REFERENCE_KEY IS NOT NULL and DH.REVISED_TAG IS NULL  AND A.ISSUE_COUNT = 1 AND A.ENDORSEMENT_NO = 0 ANd trunc(a.TRANSACTION_DATE) <=  to_date('" + DateTo + @"','" + DateFormats.DD_MON_YYYY_DASH + @"')
        ORDER BY fund_desc,
                 master_ref_no
                 )tab
  group by
   fund_desc,
       closing_date,
       closing_price
       ORDER BY
       fund_desc,
       closing_date";

            // The result has one row per fund, closing date and price, ordered by fund.
            DataTable dataTable = DB.ExecuteQuery(query);

            // Only the five aggregated columns are copied, matching the five columns the outer
            // select returns.
            List<ClosingUnitModel> itemsList = new List<ClosingUnitModel>();
            foreach (DataRow row in dataTable.Rows)
            {
                ClosingUnitModel items = new ClosingUnitModel();
                items.FundName = row["FUND_DESC"].ToString();
                items.Units = row["UNITS"].ToString();
                items.NavUnitPrice = row["ISSUANCE_UNIT_PRICE"].ToString();
                items.NAVDate = row["NAV_DATE"].ToString();
                items.Amount = row["ISSUANCE_AMOUNT"].ToString();
                itemsList.Add(items);
            }
            // The workbook is built and saved the same way as the policy-level closing report.
            string filePath = Path.Combine(FilePath, FileName);
            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                var worksheet = excelPackage.Workbook.Worksheets.Add("Sheet1");
                worksheet.Cells[1, 1].LoadFromCollection(itemsList, true);
                excelPackage.SaveAs(new FileInfo(filePath));
            }
        }






        /// <summary>
        /// Reports unit movements within a date range rather than holdings at a date. Each
        /// allocation row is priced from the history row for its own fund on its own transaction
        /// day, not on DateTo. The query also drops rows whose total_net_amount is zero or null.
        /// </summary>
        public void UnitIssuance(String DateFrom, String DateTo, string FilePath, string FileName)
        {
            // Both range ends are escaped, because each is spliced between single quotes in the
            // WHERE clause.
            DateFrom = EscapeSqlLiteral(DateFrom);
            DateTo = EscapeSqlLiteral(DateTo);
            // The range strings are compared with TRUNC(transaction_date) without TO_DATE. Oracle
            // therefore converts them using the session's date format, and callers have to pass
            // them in that format. BETWEEN includes both end days. nav_date is grouped as stored
            // and formatted to dd-mm-yyyy only in the select list. A row with no price for its day
            // values at 0, so its amount sums to 0 while its units still count.
            string query = @"
SELECT
              fund_desc,
              alloc_type,
              trans_type,
              round(sum(UNITS), 6) units,
              TO_CHAR(nav_date,'DD-MM-YYYY') nav_date,
              
              round(closing_price, 4) Issuance_unit_price,
              round(sum(closing_amount), 2) Issuance_amount
       FROM(
          SELECT f.fund_desc, s.status_desc policy_status,
                 dh.master_ref_no policy_no,
                 alloc_type.type_desc alloc_type,
                 t_type.type_desc trans_type,
                 ROUND(" + DBSyntax.NVL + @"(NO_OF_UNITS, 0), 6) UNITS,
                 a.transaction_date nav_date,
                 a.UNIT_PRICE Issuance_unit_price,
                 a.TOTAL_NET_AMOUNT Issuance_amount,
                 CASE
                    WHEN f.price_type = 'O'
                    THEN
                       " + DBSyntax.NVL + @"(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE)
                    ELSE
                       " + DBSyntax.NVL + @"(fc.bid_price, 0)
                 END
                    closing_price,
                 ROUND(
                      " + DBSyntax.NVL + @"(NO_OF_UNITS, 0)
                    * CASE
                         WHEN f.price_type = 'O'
                         THEN
                            " + DBSyntax.NVL + @"(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE)
                         ELSE
                            " + DBSyntax.NVL + @"(fc.bid_price, 0)
                      END,
                    6)
                    closing_amount
                    , TO_DATE('" + DateTo + @"', 'dd-mm-yyyy') closing_date
            FROM IL_DOC_HEADER_T DH
                 left outer join IL_DOC_STATUS_SETUP_T s
                    on dh.undwt_status = s.status_code
                 INNER JOIN IL_DOC_ALLOC_DTL_BREAKUP_T A
                    ON(dh.ORG_ID = A.ORG_ID
                        AND dh.BRANCH_ID = A.BRANCH_ID
                        AND dh.MAIN_PRODUCT_CODE = A.MAIN_PRODUCT_CODE
                        AND dh.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE
                        AND dh.TAKAFUL_TYPE = A.TAKAFUL_TYPE
                        AND dh.DOCUMENT_TYPE = A.DOCUMENT_TYPE
                        AND dh.DOCUMENT_NO = A.DOCUMENT_NO
                        AND dh.RECORD_TYPE = A.RECORD_TYPE
                        AND dh.DOCUMENT_YEAR = A.DOCUMENT_YEAR
                        AND dh.ISSUE_COUNT = A.ISSUE_COUNT
                        AND dh.ENDORSEMENT_NO = A.ENDORSEMENT_NO
                        AND dh.APPLICATION_ID = A.APPLICATION_ID)
                 INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p
                    ON(dh.ORG_ID = p.ORG_ID
                        AND dh.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE
                        AND dh.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)
                 INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE
                    ON(a.ORG_ID = T_TYPE.ORG_ID
                        AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)
                 INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type
                    ON(a.ORG_ID = alloc_type.ORG_ID
                        AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE)
                 INNER JOIN FUND_SETUP_T F
                    ON(a.ORG_ID = F.ORG_ID AND a.FUND_CODE = F.FUND_CODE)
                 LEFT OUTER JOIN IL_FUND_PRICE_HISTORY_T fc
                    ON(fc.fund_code = f.fund_code AND trunc(fc.transaction_date) = trunc(a.transaction_date))
           WHERE a.record_type = 'O' AND DH.DOC_REFERENCE_KEY IS NOT NULL and DH.REVISED_TAG IS NULL AND A.ISSUE_COUNT = 1 AND A.ENDORSEMENT_NO = 0 AND nvl(A.total_net_amount,0) <> 0 AND TRUNC(a.TRANSACTION_DATE) BETWEEN '" + DateFrom + @"' AND '" + DateTo + @"' 
        
                 )tab
  group by

       fund_desc,
       alloc_type,
       trans_type,
       nav_date,
       closing_price
       --Issuance_unit_price


       ORDER BY
       fund_desc,
       nav_date,
       alloc_type,
       trans_type";

            // The result has one row per fund, allocation type, transaction type, transaction date
            // and price, ordered by fund and then date.
            DataTable dataTable = DB.ExecuteQuery(query);

            // TypeOf receives the transaction type description. The model has no field for the
            // allocation type description.
            List<UnitIssuanceModel> itemsList = new List<UnitIssuanceModel>();
            foreach (DataRow row in dataTable.Rows)
            {
                // Each row becomes one model with its fields copied as strings.
                UnitIssuanceModel items = new UnitIssuanceModel();

                items.FundName = row["FUND_DESC"].ToString();
                items.TypeOf = row["TRANS_TYPE"].ToString();
                items.Units = row["UNITS"].ToString();
                items.NavUnitPrice = row["ISSUANCE_UNIT_PRICE"].ToString();
                items.NAVDate = row["NAV_DATE"].ToString();
                items.Amount = row["ISSUANCE_AMOUNT"].ToString();
                itemsList.Add(items);
            }
            // The workbook is saved under the combined path with a single sheet.
            string filePath = Path.Combine(FilePath, FileName);

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                var worksheet = excelPackage.Workbook.Worksheets.Add("Sheet1");
                worksheet.Cells[1, 1].LoadFromCollection(itemsList, true);
                excelPackage.SaveAs(new FileInfo(filePath));
            }
        }


        /// <summary>
        /// Uses the same range query as UnitIssuance, with policy number and status added to the
        /// select and grouping. Each policy's movements therefore appear on their own rows instead
        /// of being summed across the fund.
        /// </summary>
        public void UnitIssuancePolicy(String DateFrom, String DateTo, string FilePath, string FileName)
        {
            // Both range ends are escaped before they are spliced between quotes below.
            DateFrom = EscapeSqlLiteral(DateFrom);
            DateTo = EscapeSqlLiteral(DateTo);

            // For example, one policy with two subscriptions of 5 and 7 units in the same fund, of
            // the same allocation and transaction type, at the same timestamp and price, gives one
            // row of 12 units. Two policies with the same activity give two rows.
            string query = @"SELECT 
              fund_desc,
              policy_no ,
              policy_status,
              alloc_type,
              trans_type,
              round(sum(UNITS), 6) units,
               TO_CHAR(nav_date,'DD-MM-YYYY') nav_date,
            
             round(closing_price, 4) Issuance_unit_price,
             round(sum(closing_amount), 2) Issuance_amount
             FROM(
          SELECT f.fund_desc, s.status_desc policy_status,
                 dh.master_ref_no policy_no,
                 alloc_type.type_desc alloc_type,
                 t_type.type_desc trans_type,
                 ROUND(" + DBSyntax.NVL + @"(NO_OF_UNITS, 0), 6) UNITS,
                 a.transaction_date nav_date,
                 a.UNIT_PRICE Issuance_unit_price,
                 a.TOTAL_NET_AMOUNT Issuance_amount,
                 CASE
                    WHEN f.price_type = 'O'
                    THEN
                       " + DBSyntax.NVL + @"(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE)
                    ELSE
                       " + DBSyntax.NVL + @"(fc.bid_price, 0)
                 END
                    closing_price,
                 ROUND(
                      " + DBSyntax.NVL + @"(NO_OF_UNITS, 0)
                    * CASE
                         WHEN f.price_type = 'O'
                         THEN
                            " + DBSyntax.NVL + @"(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE)
                         ELSE
                            " + DBSyntax.NVL + @"(fc.bid_price, 0)
                      END,
                    6)
                    closing_amount
                    , TO_DATE('" + DateTo + @"', 'dd-mm-yyyy') closing_date
            FROM IL_DOC_HEADER_T DH
                 left outer join IL_DOC_STATUS_SETUP_T s
                    on dh.undwt_status = s.status_code
                 INNER JOIN IL_DOC_ALLOC_DTL_BREAKUP_T A
                    ON(dh.ORG_ID = A.ORG_ID
                        AND dh.BRANCH_ID = A.BRANCH_ID
                        AND dh.MAIN_PRODUCT_CODE = A.MAIN_PRODUCT_CODE
                        AND dh.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE
                        AND dh.TAKAFUL_TYPE = A.TAKAFUL_TYPE
                        AND dh.DOCUMENT_TYPE = A.DOCUMENT_TYPE
                        AND dh.DOCUMENT_NO = A.DOCUMENT_NO
                        AND dh.RECORD_TYPE = A.RECORD_TYPE
                        AND dh.DOCUMENT_YEAR = A.DOCUMENT_YEAR
                        AND dh.ISSUE_COUNT = A.ISSUE_COUNT
                        AND dh.ENDORSEMENT_NO = A.ENDORSEMENT_NO
                        AND dh.APPLICATION_ID = A.APPLICATION_ID)
                 INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p
                    ON(dh.ORG_ID = p.ORG_ID
                        AND dh.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE
                        AND dh.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)
                 INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE
                    ON(a.ORG_ID = T_TYPE.ORG_ID
                        AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)
                 INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type
                    ON(a.ORG_ID = alloc_type.ORG_ID
                        AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE)
                 INNER JOIN FUND_SETUP_T F
                    ON(a.ORG_ID = F.ORG_ID AND a.FUND_CODE = F.FUND_CODE)
                 LEFT OUTER JOIN IL_FUND_PRICE_HISTORY_T fc
                    ON(fc.fund_code = f.fund_code AND trunc(fc.transaction_date) = trunc(a.transaction_date))
           WHERE a.record_type = 'O' AND DH.DOC_REFERENCE_KEY IS NOT NULL and DH.REVISED_TAG IS NULL AND A.ISSUE_COUNT = 1 AND A.ENDORSEMENT_NO = 0 AND nvl(A.total_net_amount,0) <> 0 AND trunc(a.TRANSACTION_DATE) BETWEEN '" + DateFrom + @"' AND '" + DateTo + @"'
        
                 )tab
  group by fund_desc,
       policy_no,
       policy_status,
       alloc_type,
       trans_type,
       nav_date,
       --Issuance_unit_price,
       closing_price
        ORDER BY
         fund_desc,
       policy_no ,policy_status,
       nav_date,
       alloc_type,
       trans_type";




            // The rows arrive ordered by fund, policy, status, date, allocation type and
            // transaction type.
            DataTable dataTable = DB.ExecuteQuery(query);

            // Unlike UnitIssuance, this report copies the allocation type description into
            // AllocationCategory.
            List<UnitIssuancePolicyModel> itemsList = new List<UnitIssuancePolicyModel>();
            foreach (DataRow row in dataTable.Rows)
            {
                UnitIssuancePolicyModel items = new UnitIssuancePolicyModel();

                items.FundName = row["FUND_DESC"].ToString();
                items.PolicyNumber = row["POLICY_NO"].ToString();
                // The lower-case name still matches the ALLOC_TYPE column, because the lookup
                // ignores case.
                items.AllocationCategory = row["alloc_type"].ToString();
                items.PolicyStatus = row["POLICY_STATUS"].ToString();
                items.TypeOf = row["TRANS_TYPE"].ToString();
                items.Units = row["UNITS"].ToString();
                items.NavUnitPrice = row["ISSUANCE_UNIT_PRICE"].ToString();
                items.NAVDate = row["NAV_DATE"].ToString();
                items.Amount = row["ISSUANCE_AMOUNT"].ToString();
                itemsList.Add(items);
            }
            // The file is written to the combined path with the same single-sheet layout as the
            // other reports.
            string filePath = Path.Combine(FilePath, FileName);

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                var worksheet = excelPackage.Workbook.Worksheets.Add("Sheet1");
                worksheet.Cells[1, 1].LoadFromCollection(itemsList, true);
                excelPackage.SaveAs(new FileInfo(filePath));
            }
        }

        /// <summary>
        /// Returns screening rows from two sources joined with UNION. The first source is clients
        /// on documents of type 'P' whose issue day falls between DateFrom and DateTo, both parsed
        /// as dd-mm-yyyy. The second is directors from CLIENT_DIRECTOR_SETUP_T for ORG_ID 5, which
        /// has no date filter, so those rows appear in every run. UNION also removes rows that are
        /// identical across the two halves.
        /// </summary>
        public DataTable GetClientPeriodicScreeningData(String DateFrom, String DateTo)
        {
            // Both dates are escaped here, so callers such as ClientPeriodicScreening pass raw
            // strings.
            DateFrom = EscapeSqlLiteral(DateFrom);
            DateTo = EscapeSqlLiteral(DateTo);
            // ROWNUM numbers rows as the outer select reads them. The outer select has no ORDER
            // BY, so serial numbers follow the order the UNION returns.
            StringBuilder sql = new StringBuilder("SELECT ROWNUM serial_no,Max_Endorsement,Name,CNIC,FatherName,DOB,Address,Candidate_Match_Type,Search_Sources,Identification_Number_Type,City,Country,ISSUE_DATE ");
            // Name joins first, middle and last name with single spaces, so a missing middle name
            // leaves two adjacent spaces. Address uses address_description when CURRENT_ADDRESS is
            // 'Y' and CURRENT_ADDRESS_DESC otherwise. Max_Endorsement is the highest endorsement
            // number within each group of identical client details and commencement date.
            sql.Append(" FROM(SELECT DISTINCT max(IDH.ENDORSEMENT_NO) AS Max_Endorsement, NVL(a.first_name, '') || ' ' || NVL(a.middle_name, '') || ' ' || NVL(a.last_name, '') AS Name,NVL(b.FATHER_NAME, '') AS FatherName,TO_CHAR(b.DOB, 'DD-MM-YYYY' ) AS DOB,b.CNIC_NO AS CNIC,CASE WHEN c.CURRENT_ADDRESS = 'Y' THEN c.address_description ELSE c.CURRENT_ADDRESS_DESC END Address,'1' AS Candidate_Match_Type,'UNSC, NACTA4, NACTA1,PEP, PEPPAK, SROs' AS Search_Sources,'1' AS Identification_Number_Type,NVL(ci.city_name, '') AS City,NVL(con.country_desc, '') AS Country,to_char(IDH.COMM_DATE, 'DD-MM-YYYY') AS ISSUE_DATE ");
            // This LEFT JOIN matches on the full document key plus client code. A header with no
            // client row still produces a row, with empty client columns.
            sql.Append(" FROM IL_DOC_HEADER_T IDH LEFT JOIN IL_DOC_CLIENT_T a ON (IDH.ORG_ID = a.ORG_ID AND IDH.BRANCH_ID = a.BRANCH_ID AND IDH.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND IDH.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND IDH.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND IDH.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND IDH.DOCUMENT_NO = a.DOCUMENT_NO AND IDH.RECORD_TYPE = a.RECORD_TYPE AND IDH.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND IDH.ISSUE_COUNT = a.ISSUE_COUNT AND IDH.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND IDH.APPLICATION_ID = a.APPLICATION_ID AND IDH.CLIENT_CODE = a.CLIENT_CODE) ");
            // Personal details join on the client row's key columns. Where the client row is
            // missing, these columns are empty too.
            sql.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T b ON(b.ORG_ID = a.ORG_ID AND b.BRANCH_ID = a.BRANCH_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND b.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND b.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND b.DOCUMENT_NO = a.DOCUMENT_NO AND b.RECORD_TYPE = a.RECORD_TYPE AND b.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND b.ISSUE_COUNT = a.ISSUE_COUNT AND b.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND b.APPLICATION_ID = a.APPLICATION_ID AND b.CLIENT_CODE = a.CLIENT_CODE) ");
            // Only addresses with ADDRESS_TYPE 2 are joined. The city name is looked up by the
            // address's country, state and city codes together.
            sql.Append(" LEFT JOIN IL_DOC_ADDRESS_T c ON (c.ORG_ID = a.ORG_ID AND c.BRANCH_ID = a.BRANCH_ID AND c.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND c.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND c.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND c.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND c.DOCUMENT_NO = a.DOCUMENT_NO AND c.RECORD_TYPE = a.RECORD_TYPE AND c.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND c.ISSUE_COUNT = a.ISSUE_COUNT AND c.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND c.APPLICATION_ID = a.APPLICATION_ID AND c.CLIENT_CODE = a.CLIENT_CODE AND c.ADDRESS_TYPE = 2) LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = c.country_code AND ci.STATE_CODE = c.state_code AND ci.CITY_CODE = c.city_code) ");
            // TRUNC drops the time of day, so any issue time on the DateTo day still falls inside
            // the range.
            sql.Append(" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = c.country_code) WHERE IDH.DOCUMENT_TYPE = 'P' AND trunc(IDH.ISSUE_DATE) BETWEEN to_date('" + DateFrom + "' ,'DD-MM-YYYY') AND to_date('" + DateTo + "' , 'DD-MM-YYYY') GROUP BY a.first_name,a.middle_name,a.last_name,b.FATHER_NAME,b.DOB,b.CNIC_NO,c.CURRENT_ADDRESS,c.address_description,c.CURRENT_ADDRESS_DESC,ci.city_name,con.country_desc,IDH.COMM_DATE ");
            // UNION matches columns by position, so this select lists its columns in the same
            // order as the first half. It fills Max_Endorsement and ISSUE_DATE with NULL. TO_CHAR
            // with a thirteen-zero format pads the number with leading zeros and prefixes a sign
            // blank, so 123 becomes " 0000000000123".
            sql.Append(" UNION SELECT DISTINCT NULL AS Max_Endorsement,a.DIRECTOR_NAME Name,a.FATHER_HUSBAND_NAME AS FatherName,TO_CHAR(TRUNC(a.DIRECTOR_DOB), 'DD-MM-YYYY') AS DOB,TO_CHAR(a.DIRECTOR_CNIC, '0000000000000') AS CNIC,a.ADDRESS AS Address,'1' AS Candidate_Match_Type,'UNSC, NACTA4, NACTA1,PEP, PEPPAK, SROs' AS Search_Sources,'1' AS Identification_Number_Type,NVL(ci.city_name, '') AS City,NVL(con.country_desc, '') AS Country, NULL AS ISSUE_DATE FROM CLIENT_DIRECTOR_SETUP_T a ");
            // The closing parenthesis ends the derived table that the ROWNUM select reads from.
            sql.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = a.country_code AND ci.STATE_CODE = a.state_code AND ci.CITY_CODE = a.city_code)LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = a.country_code) WHERE a.ORG_ID = 5)");

            // The caller receives the DataTable as returned, with unquoted aliases upper-cased by
            // Oracle.
            DataTable dTable = DB.ExecuteQuery(sql.ToString());
            return dTable;
        }

        /// <summary>
        /// Maps the screening rows onto ClientPeriodicScreeningModel and saves them as a workbook.
        /// Properties with no source column are set to null, so their columns keep a header but
        /// stay empty.
        /// </summary>
        public void ClientPeriodicScreening(String DateFrom, String DateTo, string FilePath, string FileName)
        {

            // The raw dates are passed on, and escaping happens inside
            // GetClientPeriodicScreeningData.
            DataTable dtClientPeriodicScreening = GetClientPeriodicScreeningData(DateFrom, DateTo);
            List<ClientPeriodicScreeningModel> itemsList = new List<ClientPeriodicScreeningModel>();
            foreach (DataRow row in dtClientPeriodicScreening.Rows)
            {
                ClientPeriodicScreeningModel items = new ClientPeriodicScreeningModel();

                // Director rows carry a NULL issue date, which becomes an empty string here.
                items.IssueDate = row["ISSUE_DATE"].ToString();
                items.Name = row["NAME"].ToString();
                items.FatherHusbandName = row["FATHERNAME"].ToString();
                items.IdentificationNumber = row["CNIC"].ToString();
                items.DOB = row["DOB"].ToString();
                items.Address = row["ADDRESS"].ToString();
                items.CityTehsilTown = row["CITY"].ToString();
                items.Country = row["COUNTRY"].ToString();
                // Id takes the ROWNUM serial number, so it numbers rows within this run only.
                items.Id = row["serial_no"].ToString();
                items.CandidateMatchType = row["Candidate_Match_Type"].ToString();
                items.SearchSources = row["Search_Sources"].ToString();
                // These null assignments make explicit that the query supplies no value for these
                // columns.
                items.Alias = null;
                items.IdentificationNumberType = row["Identification_Number_Type"].ToString();
                items.AccountHolderNature = null;
                items.Passport = null;
                items.District = null;
                items.StateProvince = null;
                items.Address1 = null;
                items.CityTehsilTown1 = null;
                items.District1 = null;
                items.StateProvince1 = null;
                items.Country1 = null;

                itemsList.Add(items);
            }
            // The workbook is saved with the same single-sheet layout as the unit reports.
            string filePath = Path.Combine(FilePath, FileName);
            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                var worksheet = excelPackage.Workbook.Worksheets.Add("Sheet1");
                worksheet.Cells[1, 1].LoadFromCollection(itemsList, true);
                excelPackage.SaveAs(new FileInfo(filePath));
            }
        }

    }
}
