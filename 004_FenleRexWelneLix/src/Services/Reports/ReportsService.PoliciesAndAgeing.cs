/*
 * Builds Oracle report queries, runs them through DB.ExecuteQuery and hands back the rows, plus
 * two static helpers for report setup. The policy count query counts, per partner, installment
 * allocations due in a date range and in the same range shifted back a year, splits each count
 * into first-policy-year (F) and later-year (R) columns, and derives percentage changes. The
 * ageing query spreads each outstanding advice sub-ledger amount into day buckets measured from
 * one as-at date. SetUpdatedValuesInReport can overwrite fields of a caller's report DataRow from
 * the latest financial alteration and installments. GetRDLCPath looks up a report's RDLC path and
 * child class, throwing CustomException when either is missing.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
      
        /// <summary>
        /// Returns one row per partner/partner name combining current-range and previous-year-range
        /// counts of allocations on type 'P' documents with ENDORSEMENT_NO 0. A partner appears
        /// only if it has at least one allocation due in either range.
        /// </summary>
        public DataTable GetDailyBusinessNoOfPoliciesData(CommonParamsDataModel model)
        {
            // The outer query sums the two UNION ALL rows per partner and computes the change. For
            // example, current 15 and last 12 gives ROUND((15-12)/12*100,2) = 25. Last 0 with
            // current 5 gives 100 instead of dividing by zero, and both 0 gives 0. The R columns
            // get no percentage.
            StringBuilder sbQuery = new StringBuilder("SELECT " +
                "PARTNER_ID," +
                "PARTNER_NAME," +
                "SUM(FOR_THE_MONTH_CURRENT_YEAR_F) FOR_THE_MONTH_CURRENT_YEAR_F," +
                "SUM(FOR_THE_MONTH_LAST_YEAR_F) FOR_THE_MONTH_LAST_YEAR_F, " +
                " CASE WHEN SUM(FOR_THE_MONTH_LAST_YEAR_F) = 0 AND SUM(FOR_THE_MONTH_CURRENT_YEAR_F) = 0 THEN 0 WHEN SUM(FOR_THE_MONTH_LAST_YEAR_F) = 0 THEN 100 ELSE ROUND((SUM(FOR_THE_MONTH_CURRENT_YEAR_F) - SUM(FOR_THE_MONTH_LAST_YEAR_F)) / SUM(FOR_THE_MONTH_LAST_YEAR_F) * 100, 2) END AS PCT_INCREASE_MONTH_F," +
                "SUM(YEAR_TO_DATE_CURRENT_YEAR_F) YEAR_TO_DATE_CURRENT_YEAR_F," +
                "SUM(YEAR_TO_DATE_LAST_YEAR_F) YEAR_TO_DATE_LAST_YEAR_F, " +
                "CASE WHEN SUM(YEAR_TO_DATE_LAST_YEAR_F) = 0 AND SUM(YEAR_TO_DATE_CURRENT_YEAR_F) = 0 THEN 0 WHEN SUM(YEAR_TO_DATE_LAST_YEAR_F) = 0 THEN 100 ELSE ROUND((SUM(YEAR_TO_DATE_CURRENT_YEAR_F) - SUM(YEAR_TO_DATE_LAST_YEAR_F)) / SUM(YEAR_TO_DATE_LAST_YEAR_F) * 100, 2) END AS PCT_INCREASE_YTD_F," +

                "SUM(FOR_THE_MONTH_CURRENT_YEAR_R) FOR_THE_MONTH_CURRENT_YEAR_R," +
                "SUM(FOR_THE_MONTH_LAST_YEAR_R) FOR_THE_MONTH_LAST_YEAR_R," +
                "SUM(YEAR_TO_DATE_CURRENT_YEAR_R) YEAR_TO_DATE_CURRENT_YEAR_R," +
                "SUM(YEAR_TO_DATE_LAST_YEAR_R) YEAR_TO_DATE_LAST_YEAR_R");

            // Current-range block. An allocation counts as F when DUE_DATE falls on or before
            // ADD_MONTHS(COMM_DATE,12)-1, the last day of the first policy year, and as R after
            // that. With COMM_DATE 15-03-2023, a due date of 14-03-2024 is F and 15-03-2024 is R.
            // The last-year columns are literal 0 so both UNION ALL branches have the same column
            // list.
            sbQuery.Append(" FROM (" +
                "SELECT IDHT.PARTNER_ID, APT.PARTNER_NAME, " +
                "   SUM(CASE WHEN IDIAT.DUE_DATE >= TO_DATE(:MONTH_FROM_F, 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) FOR_THE_MONTH_CURRENT_YEAR_F, " +
                "   SUM(CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) YEAR_TO_DATE_CURRENT_YEAR_F, " +
                "   0 FOR_THE_MONTH_LAST_YEAR_F, " +
                "   0 YEAR_TO_DATE_LAST_YEAR_F, " +
                "   SUM(CASE WHEN IDIAT.DUE_DATE >= TO_DATE(:MONTH_FROM_R, 'DD-MM-YYYY') AND IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) FOR_THE_MONTH_CURRENT_YEAR_R, " +
                "   SUM(CASE WHEN IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) YEAR_TO_DATE_CURRENT_YEAR_R, " +
                "   0 FOR_THE_MONTH_LAST_YEAR_R, " +
                "   0 YEAR_TO_DATE_LAST_YEAR_R " +
                "FROM IL_DOC_HEADER_T IDHT");

            // Allocations are matched to the header on the full document key. Because the WHERE
            // clause tests IDIAT.DUE_DATE, headers without an allocation in range drop out even
            // though this is a LEFT JOIN.
            sbQuery.Append(" LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT " +
                "   ON IDHT.ORG_ID = IDIAT.ORG_ID " +
                "   AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID " +
                "   AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE " +
                "   AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE " +
                "   AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE " +
                "   AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE " +
                "   AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO " +
                "   AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE " +
                "   AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR " +
                "   AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT " +
                "   AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO " +
                "   AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");

            sbQuery.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID = APT.ORG_ID " +
                "   AND IDHT.PARTNER_ID = APT.PARTNER_ID");

            // Only allocations due between DATE_FROM and DATE_TO inclusive are counted, grouped
            // per partner before the outer merge.
            sbQuery.Append(" WHERE IDIAT.DUE_DATE BETWEEN TO_DATE(:DATE_FROM, 'DD-MM-YYYY') " +
                "   AND TO_DATE(:DATE_TO, 'DD-MM-YYYY') AND IDHT.DOCUMENT_TYPE = 'P' AND IDHT.ENDORSEMENT_NO = 0 GROUP BY IDHT.PARTNER_ID, APT.PARTNER_NAME");
            // Previous-year block, mirroring the current block with every date bound moved back 12
            // months by ADD_MONTHS(...,-12). The current-year columns are literal 0, so after the
            // outer SUM each partner row carries both years.
            sbQuery.Append(" UNION ALL " +
                "SELECT IDHT.PARTNER_ID, APT.PARTNER_NAME,0 FOR_THE_MONTH_CURRENT_YEAR_F,0 YEAR_TO_DATE_CURRENT_YEAR_F," +
                "SUM(CASE WHEN IDIAT.DUE_DATE >= ADD_MONTHS(TO_DATE(:MONTH_FROM_LY_F, 'DD-MM-YYYY'), -12) AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) FOR_THE_MONTH_LAST_YEAR_F,SUM(CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) YEAR_TO_DATE_LAST_YEAR_F," +
                "0 FOR_THE_MONTH_CURRENT_YEAR_R,0 YEAR_TO_DATE_CURRENT_YEAR_R,SUM(CASE WHEN IDIAT.DUE_DATE >= ADD_MONTHS(TO_DATE(:MONTH_FROM_LY_R, 'DD-MM-YYYY'), -12) AND IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) FOR_THE_MONTH_LAST_YEAR_R,SUM(CASE WHEN IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) YEAR_TO_DATE_LAST_YEAR_R " +
                "FROM IL_DOC_HEADER_T IDHT");

            sbQuery.Append(" LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT " +
                "   ON IDHT.ORG_ID = IDIAT.ORG_ID " +
                "   AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID " +
                "   AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE " +
                "   AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE " +
                "   AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE " +
                "   AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE " +
                "   AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO " +
                "   AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE " +
                "   AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR " +
                "   AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT " +
                "   AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO " +
                "   AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");

            sbQuery.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID = APT.ORG_ID " +
                "   AND IDHT.PARTNER_ID = APT.PARTNER_ID");

            // The range here is DATE_FROM..DATE_TO minus 12 months, for example
            // 01-01-2024..31-01-2024 becomes 01-01-2023..31-01-2023. The closing GROUP BY then
            // folds the inner rows into one per partner.
            sbQuery.Append(" WHERE IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE(:DATE_FROM_LY, 'DD-MM-YYYY'), -12) " +
                "   AND ADD_MONTHS(TO_DATE(:DATE_TO_LY, 'DD-MM-YYYY'), -12) AND IDHT.DOCUMENT_TYPE = 'P' AND IDHT.ENDORSEMENT_NO = 0 GROUP BY IDHT.PARTNER_ID, APT.PARTNER_NAME) A " +
                " GROUP BY PARTNER_ID, PARTNER_NAME");

            // DATE_FROM, DATE_FROM_LY and the MONTH_FROM entries carry the same value, as do DATE_TO
            // and DATE_TO_LY. Each placeholder has its own entry, in query order, because each one
            // appears once in the query text. The
            // dates must be text in DD-MM-YYYY form to match TO_DATE. A null date becomes DBNull,
            // and the BETWEEN filter then matches no rows.
            OracleParameter[] param = new OracleParameter[] {
                new OracleParameter("MONTH_FROM_F", (object)model.DateFrom ?? DBNull.Value),
                new OracleParameter("MONTH_FROM_R", (object)model.DateFrom ?? DBNull.Value),
                new OracleParameter("DATE_FROM", (object)model.DateFrom ?? DBNull.Value),
                new OracleParameter("DATE_TO", (object)model.ToDate ?? DBNull.Value),
                new OracleParameter("MONTH_FROM_LY_F", (object)model.DateFrom ?? DBNull.Value),
                new OracleParameter("MONTH_FROM_LY_R", (object)model.DateFrom ?? DBNull.Value),
                new OracleParameter("DATE_FROM_LY", (object)model.DateFrom ?? DBNull.Value),
                new OracleParameter("DATE_TO_LY", (object)model.ToDate ?? DBNull.Value)
            };

            DataTable dt_years = DB.ExecuteQuery(sbQuery.ToString(), param, null);


            return dt_years;
        }

		/// <summary>
		/// Overwrites address, index, payment mode and contribution columns of row_Report for doc.
		/// row_Report must already have those columns, since the DataRow indexer throws for unknown
		/// names. Columns are written only when the matching data is found; otherwise their earlier
		/// values stay.
		/// </summary>
		public static void SetUpdatedValuesInReport(DataRow row_Report, DocumentHeaderModelILAS doc, string EntryType, string ClientCode)
		{
			// The address and index lookups run only when a financial alteration exists (number
			// above 0), and both pin ENDORSEMENT_NO to that number.
			int endorsement = DocHeaderUtilityILAS.GetLastFinancialAlterationNo(doc);
			if (endorsement > 0)
			{
				// Reads the correspondence address (CORRESPONDENCE_TAG = 'Y') for the given entry
				// type and client, on the header row selected by doc's key condition plus the
				// alteration's endorsement number.
				string strQuery = @"select b.CURRENT_ADDRESS Current_Address_Tag,
										b.address_description AS address_1,
										b.CURRENT_ADDRESS_DESC,
					                    b.CURRENT_CITY 
					                    FROM
                                        il_doc_header_t a
                                        INNER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = :ENTRY_TYPE AND b.CLIENT_CODE = :CLIENT_CODE) " +
										doc.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("A") + " and a.ENDORSEMENT_NO='" + endorsement.ToString() + "' ";
				OracleParameter[] addressParam = new OracleParameter[] {
					new OracleParameter("ENTRY_TYPE", (object)EntryType ?? DBNull.Value),
					new OracleParameter("CLIENT_CODE", (object)ClientCode ?? DBNull.Value)
				};
				DataTable dt = DB.ExecuteQuery(strQuery.ToString(), addressParam, null);
				// Only the first returned row is used. With no rows, the four address columns keep
				// their earlier values.
				if (dt.Rows.Count > 0)
				{
					DataRow dr = dt.Rows[0];
					row_Report["Current_Address_Tag"] = dr["Current_Address_Tag"];
					row_Report["address_1"] = dr["address_1"];
					row_Report["CURRENT_ADDRESS_DESC"] = dr["CURRENT_ADDRESS_DESC"];
					row_Report["CURRENT_CITY"] = dr["CURRENT_CITY"];
				}

				// Both indexes are stored as fractions and scaled by 100, so 0.05 becomes 5, and a
				// null index becomes 0. PAYMENTMODE is the initcapped description of the 'PAYMENT
				// MODE' setup entry whose abbreviation matches the header's payment_mode.
				string strQuerynew = @" SELECT NVL(a.SUM_COVERED_INDEX,0) * 100  SUMCOVEREDINDEX, NVL(a.CONTRIBUTION_INDEX,0) * 100 CONTRIBUTIONINDEX
                                                    ,initcap(" + DBSyntax.NVL + @"(nob.description, '')) PAYMENTMODE
                                                    FROM IL_DOC_HEADER_T a 
                                                    LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T INSTA ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "INSTA") + @") 
                                                    LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f
							                            where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID
							                            and e.SETUP_NAME='PAYMENT MODE' ) nob ON (nob.ORG_ID = a.org_id AND nob.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"' AND nob.ABBREVIATION = a.payment_mode)
                                                    " + doc.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("A") + " and a.ENDORSEMENT_NO='" + endorsement.ToString() + "' ";
				DataTable dtnew = DB.ExecuteQuery(strQuerynew.ToString());
				// The installment join can repeat the header values once per installment, and only
				// the first row is read.
				if (dtnew.Rows.Count > 0)
				{
					DataRow drnew = dtnew.Rows[0];
					row_Report["SUMCOVEREDINDEX"] = drnew["SUMCOVEREDINDEX"];
					row_Report["CONTRIBUTIONINDEX"] = drnew["CONTRIBUTIONINDEX"];
					row_Report["PAYMENTMODE"] = drnew["PAYMENTMODE"];
				}
			}
			//Replace as per latest postings
			List<DocInstallmentDataModel> list_installment = DocHeaderUtilityILAS.GetInstallments(doc, null, true);
			// We need to check for changes only in the non-posted installment for this report
			if (list_installment.Exists((DocInstallmentDataModel d) => !d.IsPosted))
			{
				// If any installment is unposted, the lowest-serial unposted one supplies the
				// contributions. For serials 1 and 2 posted and 3 and 4 unposted, serial 3 is
				// used.
				DocInstallmentDataModel di = list_installment
					.OrderBy((DocInstallmentDataModel d) => d.SERIAL_NO)
					.Where((DocInstallmentDataModel d) => !d.IsPosted)
					.First();
				row_Report["basicCont"] = di.GROSS_CONTRIBUTION;
				row_Report["RiderCont"] = di.RIDER_CONTRIBUTION_MODAL;
			}
			else if (list_installment.Exists(d => d.IsPosted))
			{
				// Reached only when every installment is posted, and the highest-serial one is
				// used. With an empty list neither branch runs and basicCont/RiderCont are left
				// unchanged.
				DocInstallmentDataModel di = list_installment
					.OrderBy((DocInstallmentDataModel d) => d.SERIAL_NO)
					.Where((DocInstallmentDataModel d) => d.IsPosted)
					.Last();
				row_Report["basicCont"] = di.GROSS_CONTRIBUTION;
				row_Report["RiderCont"] = di.RIDER_CONTRIBUTION_MODAL;
			}
		}

		/// <summary>
		/// Returns every sub-ledger line with a non-zero outstanding amount (debit minus adjusted),
		/// placing that amount in exactly one age bucket relative to model.AsDate. No filter on the
		/// as-at date is applied.
		/// </summary>
		public DataTable GetOsAdviceAgeingData(CommonParamsDataModel model)
        {
            List<OracleParameter> param = new List<OracleParameter>();
            // Each call adds a new parameter holding model.AsDate, named from the current list
            // size (AS_DATE_0, AS_DATE_1, …), and returns its placeholder. The list order
            // therefore always matches placeholder order in the text. The query ends up with 11
            // parameters.
            Func<string> asDateParam = () =>
            {
                string name = "AS_DATE_" + param.Count;
                param.Add(new OracleParameter(name, (object)model.AsDate ?? DBNull.Value));
                return ":" + name;
            };

            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT ");
            sbQuery.Append("GAHT.ADVICE_DATE, ");
            sbQuery.Append("GAHT.ADVICE_TYPE, ");
            sbQuery.Append("GAHT.ADVICE_DESCRIPTION, ");
            sbQuery.Append("GAHT.ADVICE_NO, ");
            // This difference is the outstanding amount repeated in the bucket columns. If
            // ADJUSTED_AMOUNT is null the result is null, and the WHERE clause drops the row.
            sbQuery.Append("(GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) AS AMOUNT, ");
            sbQuery.Append("GAHT.VOUCHER_REF_NO, ");
            sbQuery.Append("GAHT.APPROVAL_DATE, ");
            sbQuery.Append("CASE ");
            // Age counts the advice day itself: as-at 31/01 with advice 02/01 gives 29+1 = 30, in
            // this bucket. Advice 01/01 gives 31, which falls in DAYS_31_60. Ages of zero or below
            // also land here.
            sbQuery.Append("WHEN (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 30 ");
            sbQuery.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sbQuery.Append("ELSE 0 ");
            sbQuery.Append("END AS DAYS_1_30, ");

            sbQuery.Append("CASE ");
            sbQuery.Append("WHEN (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 30 ");
            sbQuery.Append("AND (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 60 ");
            sbQuery.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sbQuery.Append("ELSE 0 ");
            sbQuery.Append("END AS DAYS_31_60, ");

            sbQuery.Append("CASE ");
            sbQuery.Append("WHEN (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 60 ");
            sbQuery.Append("AND (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 90 ");
            sbQuery.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sbQuery.Append("ELSE 0 ");
            sbQuery.Append("END AS DAYS_61_90, ");

            sbQuery.Append("CASE ");
            sbQuery.Append("WHEN (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 90 ");
            sbQuery.Append("AND (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 180 ");
            sbQuery.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sbQuery.Append("ELSE 0 ");
            sbQuery.Append("END AS DAYS_91_180, ");

            sbQuery.Append("CASE ");
            sbQuery.Append("WHEN (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 180 ");
            sbQuery.Append("AND (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 365 ");
            sbQuery.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sbQuery.Append("ELSE 0 ");
            sbQuery.Append("END AS DAYS_181_365, ");

            sbQuery.Append("CASE ");
            sbQuery.Append("WHEN (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 365 ");
            sbQuery.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sbQuery.Append("ELSE 0 ");
            sbQuery.Append("END AS DAYS_366, ");

            sbQuery.Append("CASE ");
            // This column matches only when the computed age is exactly 0, and such rows also fall
            // in DAYS_1_30 because 0 <= 30. A null AsDate makes every age null, so all buckets are
            // 0.
            sbQuery.Append("WHEN (TO_DATE(" + asDateParam() + ", 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) = 0  ");
            sbQuery.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sbQuery.Append("ELSE 0 ");
            sbQuery.Append("END AS_AT_DATE ");

            sbQuery.Append("FROM GL_ADVICE_HEADER_T GAHT ");
            // The RIGHT JOIN keeps sub-ledger lines without a header. Their header columns are
            // null, the age is null, and every bucket yields 0.
            sbQuery.Append("RIGHT JOIN GL_ADVICE_SUB_LEDGER_T GASLT ");
            sbQuery.Append("ON GAHT.ORG_ID = GASLT.ORG_ID ");
            sbQuery.Append("AND GAHT.BRANCH_ID = GASLT.BRANCH_ID ");
            sbQuery.Append("AND GAHT.ADVICE_TYPE = GASLT.ADVICE_TYPE ");
            sbQuery.Append("AND GAHT.FISCAL_YEAR = GASLT.FISCAL_YEAR ");
            sbQuery.Append("AND GAHT.ADVICE_NO = GASLT.ADVICE_NO ");
            sbQuery.Append("WHERE (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) <> 0 ");

            // param is complete only once the text is fully built, so ToArray must follow all
            // asDateParam calls.
            DataTable dt_adviceData = DB.ExecuteQuery(sbQuery.ToString(), param.ToArray(), null);

            return dt_adviceData;
        }

		/// <summary>
		/// Looks up the RDLC_PATH and CHILD_CLASS for an organisation and report path, optionally
		/// inside the caller's OracleCommand. Only the first matching row is read.
		/// </summary>
		public static (string rdlcPath,string childClass) GetRDLCPath(int OrgId, string ReportPath, OracleCommand command = null)
		{
			// Every "../" is removed, so "../../Reports/X.rdlc" is looked up as "Reports/X.rdlc".
			ReportPath = ReportPath.Replace("../", "");
			OracleParameter[] param = new OracleParameter[] {
				new OracleParameter("ORG_ID", OrgId),
				new OracleParameter("REPORT_PATH", ReportPath)
			};
			StringBuilder sb = new StringBuilder("select RDLC_PATH, CHILD_CLASS from REPORTS_RDLC_PATH_T");
			// The filter on ORG_ID and REPORT_PATH is generated from the same parameter array that
			// is bound below.
			sb.Append(DB.GetWhereFromParam(param));
			DataTable DT = DB.ExecuteQuery(sb.ToString(), param, command);
			if (DT.Rows.Count == 0)
				throw new CustomException("Report Info not found in RDLC Table for " + ReportPath);
			// A null column reads as DBNull, whose ToString is empty, so a null path or class
			// raises the same CustomException as an empty one.
			if (string.IsNullOrEmpty(DT.Rows[0][0].ToString()))
                throw new CustomException("RDLC Path not found in RDLC Table for " + ReportPath);
			if (string.IsNullOrEmpty(DT.Rows[0][1].ToString()))
				throw new CustomException("Implementation Child Class not found in RDLC Table for " + ReportPath);
			return (DT.Rows[0][0].ToString(), DT.Rows[0][1].ToString());
		}
    }
}
