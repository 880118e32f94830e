/*
 * Builds and shows one of four RDLC reports, chosen by the posted ReportParam field: receipts,
 * knock-offs, outstanding advice ageing, or cheque issuance. PrepareReport reads the posted dates
 * and organisation id and calls the matching Get...Data method, which runs a hand-built SQL query
 * through DB.ExecuteQuery. It also loads the organisation's logo row through query_logo. Each
 * branch wraps both tables as named report data sources, adds report parameters and points the
 * model at an .rdlc file, then ReportHelper.PrepareReport binds everything to ReportViewer1.
 * Posted values reach the SQL text only after ToSqlNumber or ToSqlText has reshaped them.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;
using System;
using System.Collections.Generic;
using System.Web.UI;
using Microsoft.Reporting.WebForms;
using System.Data;
using System.Text;
using System.Globalization;
using System.Web.UI.HtmlControls;

namespace FenleRex.WelneLix.Reports.KnockOffReportNew
{
	public class KnockOffReportViewer : System.Web.UI.Page
	{
        protected HtmlForm form1;
        protected ReportViewer ReportViewer1;

        ReportZipService ReportService = new ReportZipService();
        /// <summary>
        /// The report is built only on the first request; postbacks skip PrepareReport, so nothing
        /// is queried or rebound on them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				PrepareReport();
			}
		}
        /// <summary>
        /// Any exception in the block, including a missing form field or an empty logo result, ends
        /// in the catch, which logs it and writes the error to the response instead of rendering a
        /// report.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSources = new List<ReportDataSource>();
                RdlcReportModel rdclReport = new RdlcReportModel();
                List<ReportParameter> parameters = new List<ReportParameter>();
                // Every one of these form fields must be posted whatever the report; ToString on
                // an absent field throws, and the catch below handles it.
                string ReportParam = Request.Form["ReportParam"].ToString();
                string DateFrom = Request.Form["DateFrom"].ToString();
                string DateTo = Request.Form["DateTo"].ToString();
                string AsDate = Request.Form["AsDate"].ToString();
                string OrgId = Request.Form["OrgId"].ToString();
                var docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                Dictionary<string, ReportQueryModel> reportList = new Dictionary<string, ReportQueryModel>();

                RdlcReportModel report = new RdlcReportModel();

                // RR, KR and OS pick their reports; any other value, including an empty one, falls
                // to the cheque issuance report in the default branch.
                switch (ReportParam)
                {
                    case "RR":
                        DataTable ReceiptRptData = GetReceiptReportData(OrgId, DateFrom, DateTo);
                        // The names given to GetDataSet, such as "Receipt" and "OrgDataSet", are
                        // the data set names the .rdlc file binds to, so they must match the
                        // report definition.
                        dataSources.Add(ReportHelper.GetDataSet(ReceiptRptData, "Receipt"));
                        DataTable orgdataImagePath = DB.ExecuteQuery(query_logo(OrgId));
                        dataSources.Add(ReportHelper.GetDataSet(orgdataImagePath, "OrgDataSet"));
                        ReportsService.SetImagePath(orgdataImagePath);
                        parameters.Add(new ReportParameter("DateFrom", DateFrom));
                        parameters.Add(new ReportParameter("DateTo", DateTo));
                        // The logo query selects no ImageData column, so this read depends on the
                        // table as it stands after ReportsService.SetImagePath has run on it;
                        // Rows[0] also requires the organisation to exist.
                        parameters.Add(new ReportParameter("ImagePath", orgdataImagePath.Rows[0]["ImageData"].ToString()));                      
                        rdclReport.ReportPath = Server.MapPath("../ReceiptReport/ReceiptReport.rdlc");

                        rdclReport.DataSources = dataSources;
                        break;

                    case "KR":
                        DataTable data = GetKnockOffDetailData(DateFrom, DateTo);
                        dataSources.Add(ReportHelper.GetDataSet(data, "KnockOff"));
                        DataTable orgdata8ImagePath = DB.ExecuteQuery(query_logo(OrgId));
                        dataSources.Add(ReportHelper.GetDataSet(orgdata8ImagePath, "OrgDataSet"));
                        ReportsService.SetImagePath(orgdata8ImagePath);
                        parameters.Add(new ReportParameter("DateFrom", DateFrom));
                        parameters.Add(new ReportParameter("DateTo", DateTo));
                        parameters.Add(new ReportParameter("ImagePath", orgdata8ImagePath.Rows[0]["ImageData"].ToString()));
                        rdclReport.ReportPath = Server.MapPath("../KnockOffReport/KnockOffReport.rdlc");
                        rdclReport.DataSources = dataSources;
                        break;
                    case "OS":

                        DataTable OsAdviceData = GetOsAdviceAgeingDetailData(AsDate);
                        dataSources.Add(ReportHelper.GetDataSet(OsAdviceData, "OsAdvice"));
                        DataTable orgdata9ImagePath = DB.ExecuteQuery(query_logo(OrgId));
                        dataSources.Add(ReportHelper.GetDataSet(orgdata9ImagePath, "OrgDataSet"));
                        ReportsService.SetImagePath(orgdata9ImagePath);
                        // The ageing report is cut at a single date, so it gets AsDate instead of
                        // the DateFrom and DateTo pair the other branches pass.
                        parameters.Add(new ReportParameter("AsDate", AsDate));
                        parameters.Add(new ReportParameter("ImagePath", orgdata9ImagePath.Rows[0]["ImageData"].ToString()));
                        rdclReport.ReportPath = Server.MapPath("../OSAdviceWithAgeing/OSAdviceWithAgeing.rdlc");
                        rdclReport.DataSources = dataSources;
                        break;
                    default:
                        rdclReport.ReportPath = Server.MapPath("../CheckIssuance/CheckIssuance.rdlc");

                        DataTable CheckIssuanceData = GetChequeIssuanceData(DateFrom,DateTo);
                        dataSources.Add(ReportHelper.GetDataSet(CheckIssuanceData, "CheckIssuance"));
                        DataTable orgdata10ImagePath = DB.ExecuteQuery(query_logo(OrgId));
                        dataSources.Add(ReportHelper.GetDataSet(orgdata10ImagePath, "OrgDataSet"));
                        ReportsService.SetImagePath(orgdata10ImagePath);
                        rdclReport.DataSources = dataSources;
                        parameters.Add(new ReportParameter("DateFrom", DateFrom));
                        parameters.Add(new ReportParameter("DateTo", DateTo));
                        parameters.Add(new ReportParameter("ImagePath", orgdata10ImagePath.Rows[0]["ImageData"].ToString()));

                        break;
                }
                // Every branch adds ImagePath, so the parameter set always includes it; the viewer
                // receives the parameters as an array built from the list once the switch has
                // finished.
                rdclReport.ReportParameters = parameters.ToArray();
                ReportHelper.PrepareReport(rdclReport, ReportViewer1, null);

            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Turns a posted id into SQL number text: "42" becomes "42", while "abc", an empty string
        /// or null becomes the literal NULL. A comparison with NULL matches no row, so a bad id
        /// yields an empty result rather than a broken query.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; O'Neil
        /// becomes O''Neil. Null stays null.
        /// </summary>
        private static string ToSqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Returns the SQL for one organisation's logo, name and contact columns; with a
        /// non-numeric OrgId the filter becomes org_id = NULL and no row comes back.
        /// </summary>
        public string query_logo(string OrgId)
        {
            StringBuilder strQrystrQry = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");

            strQrystrQry.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + ToSqlNumber(OrgId) + "");
            return strQrystrQry.ToString();
        }

        /// <summary>
        /// Combines posted knock-offs from the regular header and detail tables with those from the
        /// bulk header and detail tables, each joined to its bank instrument details. UNION drops
        /// rows that are identical across both halves.
        /// </summary>
        public DataTable GetKnockOffDetailData(string DateFrom, string DateTo)
        {
            DateFrom = ToSqlText(DateFrom);
            DateTo = ToSqlText(DateTo);
            var sb = new StringBuilder();

            sb.Append("SELECT KPHT.KNOCKOFF_ID, BKDT.KNOCKOFF_AMOUNT, BKDT.ADVICE_NO, KPHT.VOUCHER_REF_NO, ");
            sb.Append("KPHT.POSTED_DATE, KPHT.KNOCKOFF_DATE, KBD.INSTRUMENT_NARRATION AS LEDGER_DESCRIPTION, ");
            sb.Append("KBD.INSTRUMENT_TYPE, KBD.INSTRUMENT_NUMBER, KBD.INSTRUMENT_DATE ");
            sb.Append("FROM KNOCKOFF_PAYMENTS_DETAIL_T BKDT ");
            sb.Append("LEFT OUTER JOIN KNOCKOFF_PAYMENTS_HEADER_T KPHT ON ");
            sb.Append("BKDT.ORG_ID = KPHT.ORG_ID AND BKDT.KNOCKOFF_ID = KPHT.KNOCKOFF_ID AND BKDT.BRANCH_ID = KPHT.BRANCH_ID ");
            sb.Append("LEFT OUTER JOIN KNOCKOFF_BANK_DETAILS KBD ON KBD.ORG_ID = BKDT.ORG_ID AND KBD.KNOCKOFF_ID = BKDT.KNOCKOFF_ID AND KBD.BRANCH_ID = BKDT.BRANCH_ID ");
            // The header is left-joined, yet this filter on KPHT.POST_FLAG drops any detail row
            // that has no matching header, because a null flag is not 'Y'.
            sb.Append("WHERE KPHT.POST_FLAG = 'Y'");
            // The date range applies only when both dates are given; if either is empty, all
            // posted knock-offs of every date are returned. TRUNC drops the time of day, so both
            // end dates are inclusive.
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
            {
                sb.Append(" AND TRUNC(KPHT.KNOCKOFF_DATE) BETWEEN TO_DATE('").Append(DateFrom).Append("', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('").Append(DateTo).Append("', '" + DateFormats.DD_MM_YYYY + "')");
            }
            sb.Append("UNION ");
            sb.Append("SELECT BKDT.KNOCKOFF_ID,BKDT.KNOCKOFF_AMOUNT, BKDT.ADVICE_NO, BKDT.VOUCHER_REF_NO, ");
            sb.Append("BKHD.POSTED_DATE,BKHD.KNOCKOFF_DATE, KBD.INSTRUMENT_NARRATION AS LEDGER_DESCRIPTION, ");
            sb.Append("KBD.INSTRUMENT_TYPE, KBD.INSTRUMENT_NUMBER, KBD.INSTRUMENT_DATE ");
            sb.Append("FROM BULK_KO_DETAIL_T BKDT ");
            sb.Append("LEFT OUTER JOIN BULK_KO_HEADER_T BKHD ");
            sb.Append("ON BKDT.ORG_ID = BKHD.ORG_ID AND BKDT.KNOCKOFF_ID = BKHD.KNOCKOFF_ID AND BKDT.BRANCH_ID = BKHD.BRANCH_ID ");
            sb.Append("LEFT OUTER JOIN KNOCKOFF_BANK_DETAILS KBD ON KBD.ORG_ID = BKDT.ORG_ID AND KBD.KNOCKOFF_ID = BKDT.KNOCKOFF_ID AND KBD.BRANCH_ID = BKDT.BRANCH_ID ");
            sb.Append("WHERE POST_FLAG = 'Y'");
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
            {
                sb.Append(" AND TRUNC(BKHD.KNOCKOFF_DATE) BETWEEN TO_DATE('").Append(DateFrom).Append("', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('").Append(DateTo).Append("', '" + DateFormats.DD_MM_YYYY + "')");
            }
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Lists each advice sub-ledger line with an unpaid balance and spreads that balance into
        /// age buckets measured from ADVICE_DATE up to AsDate. The balance always lands in exactly
        /// one bucket column, and the others show 0.
        /// </summary>
        public DataTable GetOsAdviceAgeingDetailData(string AsDate)
        {
            AsDate = ToSqlText(AsDate);
            var sb = new StringBuilder();

            sb.Append("SELECT ");
            sb.Append("GAHT.ADVICE_DATE, ");
            sb.Append("GAHT.ADVICE_TYPE, ");
            sb.Append("GAHT.ADVICE_DESCRIPTION, ");
            sb.Append("GAHT.ADVICE_NO, ");
            sb.Append("(GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) AS AMOUNT, ");
            sb.Append("GAHT.VOUCHER_REF_NO, ");
            sb.Append("GAHT.APPROVAL_DATE, ");
            sb.Append("CASE ");
            // Age counts both end days: an advice dated 01/01 with AsDate 31/01 gives 30 + 1 = 31
            // and falls in DAYS_31_60, while a same-day advice gives 1 and lands here.
            sb.Append("WHEN (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 30 ");
            sb.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sb.Append("ELSE 0 ");
            sb.Append("END AS DAYS_1_30, ");
            sb.Append("CASE ");
            sb.Append("WHEN (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 30 ");
            sb.Append("AND (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 60 ");
            sb.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sb.Append("ELSE 0 ");
            sb.Append("END AS DAYS_31_60, ");
            sb.Append("CASE ");
            sb.Append("WHEN (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 60 ");
            sb.Append("AND (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 90 ");
            sb.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sb.Append("ELSE 0 ");
            sb.Append("END AS DAYS_61_90, ");
            sb.Append("CASE ");
            sb.Append("WHEN (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 90 ");
            sb.Append("AND (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 180 ");
            sb.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sb.Append("ELSE 0 ");
            sb.Append("END AS DAYS_91_180, ");
            sb.Append("CASE ");
            sb.Append("WHEN (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 180 ");
            sb.Append("AND (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) <= 365 ");
            sb.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sb.Append("ELSE 0 ");
            sb.Append("END AS DAYS_181_365, ");
            sb.Append("CASE ");
            // Anything older than 365 days lands in DAYS_366; a null ADVICE_DATE makes every WHEN
            // unknown, so all six buckets show 0 for that row.
            sb.Append("WHEN (TO_DATE('" + AsDate + "', 'DD/MM/YYYY') - GAHT.ADVICE_DATE + 1) > 365 ");
            sb.Append("THEN (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) ");
            sb.Append("ELSE 0 ");
            sb.Append("END AS DAYS_366 ");
            sb.Append("FROM GL_ADVICE_HEADER_T GAHT ");
            // The right join keeps every sub-ledger line even when no header matches, in which
            // case the header columns come back null.
            sb.Append("RIGHT JOIN GL_ADVICE_SUB_LEDGER_T GASLT ");
            sb.Append("ON GAHT.ORG_ID = GASLT.ORG_ID ");
            sb.Append("AND GAHT.BRANCH_ID = GASLT.BRANCH_ID ");
            sb.Append("AND GAHT.ADVICE_TYPE = GASLT.ADVICE_TYPE ");
            sb.Append("AND GAHT.FISCAL_YEAR = GASLT.FISCAL_YEAR ");
            sb.Append("AND GAHT.ADVICE_NO = GASLT.ADVICE_NO ");
            // Only lines with a non-zero remaining balance are listed; if either amount is null
            // the difference is null, and the row is excluded.
            sb.Append("WHERE (GASLT.DEBIT_BASE_CURR - GASLT.ADJUSTED_AMOUNT) <> 0 ");

            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Merges provisional receipts from PROVISIONAL_RECEIPT_HEADER_T and IL_PR_HEADER_T for one
        /// organisation, with client, bank and branch names looked up by code. Both halves need the
        /// same column list and order for the UNION to work.
        /// </summary>
        public DataTable GetReceiptReportData(string OrgId, string DateFrom, string DateTo)
        {
            OrgId = ToSqlNumber(OrgId);
            DateFrom = ToSqlText(DateFrom);
            DateTo = ToSqlText(DateTo);
            var sb = new StringBuilder();

            sb.Append("SELECT ");
            sb.Append("    RECEIPT_NO, ");
            sb.Append("    PR_REF_NO, ");
            sb.Append("    GBST.BANK_NAME BANK_CODE, ");
            sb.Append("    GBBST.BRANCH_NAME BRANCH_CODE, ");
            sb.Append("    BANK_ACCOUNT, ");
            sb.Append("    gcst.CLIENT_DESC, ");
            sb.Append("    CASE ");
            // Instrument codes become display names; any other code, including null, is shown as
            // 'Pay Order'.
            sb.Append("        WHEN INSTRUMENT_TYPE = 'CSH' THEN 'Cash' ");
            sb.Append("        WHEN INSTRUMENT_TYPE = 'DD' THEN 'Demand Draft' ");
            sb.Append("        WHEN INSTRUMENT_TYPE = 'CHQ' THEN 'Cheque' ");
            sb.Append("        WHEN INSTRUMENT_TYPE = 'ONL' THEN 'Online' ");
            sb.Append("        ELSE 'Pay Order' ");
            sb.Append("    END AS INSTRUMENT_TYPE, ");
            sb.Append("    INSTRUMENT_NUMBER, ");
            sb.Append("    INSTRUMENT_AMOUNT, ");
            sb.Append("    POLICY, ");
            // The creation date is what the report shows as CLEARENCE_DATE, and the date range
            // below filters on the same column.
            sb.Append("    prht.CREATION_DATE CLEARENCE_DATE, ");
            sb.Append("    STATUS ");
            sb.Append("FROM ");
            sb.Append("    PROVISIONAL_RECEIPT_HEADER_T prht ");
            sb.Append(" LEFT JOIN GLAS_CLIENT_SETUP_T gcst ON prht.ORG_ID=gcst.ORG_ID AND prht.SL_CODE=gcst.CLIENT_CODE");
            sb.Append(" LEFT JOIN GL_BANK_SETUP_T gbst ON PRHT.ORG_ID = GBST.ORG_ID  AND PRHT.BANK_CODE = GBST.BANK_CODE ");
            sb.Append(" LEFT JOIN GL_BANK_BRANCH_SETUP_T gbbst ON prht.ORG_ID = GBBST.ORG_ID  AND prht.BANK_CODE = GBBST.BANK_CODE AND prht.BRANCH_CODE  = GBBST.BRANCH_CODE");
            // OrgId has already passed through ToSqlNumber, so it goes in unquoted as a number or
            // as NULL, which matches nothing.
            sb.Append(" WHERE prht.ORG_ID = ").Append(OrgId).Append("");
            
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
            {
                sb.Append(" AND TRUNC(prht.CREATION_DATE) BETWEEN TO_DATE('").Append(DateFrom).Append("', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('").Append(DateTo).Append("', '" + DateFormats.DD_MM_YYYY + "')");
            }
            sb.Append("UNION ");
            sb.Append("SELECT ");
            sb.Append("    RECEIPT_NO, ");
            sb.Append("    PR_REF_NO, ");
            sb.Append("    GBST.BANK_NAME BANK_CODE, ");
            sb.Append("    GBBST.BRANCH_NAME BRANCH_CODE, ");
            sb.Append("    BANK_ACCOUNT, ");
            sb.Append("    gcst.CLIENT_DESC, ");
            sb.Append("    CASE ");
            sb.Append("        WHEN INSTRUMENT_TYPE = 'CSH' THEN 'Cash' ");
            sb.Append("        WHEN INSTRUMENT_TYPE = 'DD' THEN 'Demand Draft' ");
            sb.Append("        WHEN INSTRUMENT_TYPE = 'CHQ' THEN 'Cheque' ");
            sb.Append("        WHEN INSTRUMENT_TYPE = 'ONL' THEN 'Online' ");
            sb.Append("        ELSE 'Pay Order' ");
            sb.Append("    END AS INSTRUMENT_TYPE, ");
            sb.Append("    INSTRUMENT_NUMBER, ");
            sb.Append("    INSTRUMENT_AMOUNT, ");
            sb.Append("    POLICY, ");
            sb.Append("    ipht.CREATION_DATE CLEARENCE_DATE, ");
            sb.Append("    STATUS ");
            sb.Append("FROM ");
            sb.Append("    IL_PR_HEADER_T ipht");
            sb.Append(" LEFT JOIN GLAS_CLIENT_SETUP_T gcst ON ipht.ORG_ID=gcst.ORG_ID AND ipht.SL_CODE=gcst.CLIENT_CODE");
            sb.Append(" LEFT JOIN GL_BANK_SETUP_T gbst ON ipht.ORG_ID = GBST.ORG_ID  AND ipht.BANK_CODE = GBST.BANK_CODE ");
            sb.Append(" LEFT JOIN GL_BANK_BRANCH_SETUP_T gbbst ON ipht.ORG_ID = GBBST.ORG_ID  AND ipht.BANK_CODE = GBBST.BANK_CODE AND ipht.BRANCH_CODE  = GBBST.BRANCH_CODE");
            sb.Append(" WHERE ipht.ORG_ID = ").Append(OrgId).Append("");
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
            {
                sb.Append(" AND TRUNC(ipht.CREATION_DATE) BETWEEN TO_DATE('").Append(DateFrom).Append("', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('").Append(DateTo).Append("', '" + DateFormats.DD_MM_YYYY + "')");
            }
                return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Lists approved cheque payments, one row per voucher detail line with a client SL_CODE
        /// and instrument type CHQ, and labels each row 'Paid'. Dates come back as DD/MM/YYYY text,
        /// already formatted for the report.
        /// </summary>
        public DataTable GetChequeIssuanceData(string DateFrom, string DateTo)
        {
            DateFrom = ToSqlText(DateFrom);
            DateTo = ToSqlText(DateTo);
            var sb = new StringBuilder();
            sb.AppendLine("SELECT TO_CHAR(VHT.VOUCHER_DATE,'DD/MM/YYYY') KNOCKOFF_DATE,");
            sb.AppendLine("VHT.VOUCHER_AMOUNT KNOCKOFF_AMOUNT,");
            sb.AppendLine("VHT.VOUCHER_REF_NO KNOCKOFF_VOUVHER_NUMBER,");
            sb.AppendLine("VDT.SL_CODE,");
            sb.AppendLine("VDT.INSTRUMENT_NUMBER,");
            sb.AppendLine("TO_CHAR(VDT.INSTRUMENT_DATE,'DD/MM/YYYY') INSTRUMENT_DATE,");
            // A detail line carries its amount on one side, so the sum gives that amount: a debit
            // of 500 and a credit of 0 give 500.
            sb.AppendLine("VDT.DEBIT_BASE_CURR+VDT.CREDIT_BASE_CURR AS INSTRUMENT_AMOUNT,");
            sb.AppendLine("'Paid' Status");
            sb.AppendLine("FROM GL_VOUCHER_HEADER_T VHT");
            sb.AppendLine("LEFT JOIN GL_VOUCHER_DETAIL_T VDT ON");
            sb.AppendLine("VHT.ORG_ID=VDT.ORG_ID AND");
            sb.AppendLine("VHT.BRANCH_ID=VDT.BRANCH_ID AND");
            sb.AppendLine("VHT.VOUCHER_TYPE=VDT.VOUCHER_TYPE AND");
            sb.AppendLine("VHT.FISCAL_YEAR=VDT.FISCAL_YEAR AND");
            sb.AppendLine("VHT.VOUCHER_NO=VDT.VOUCHER_NO");
            sb.AppendLine("WHERE APPROVED_BY IS NOT NULL AND");
            // The left join to the detail table behaves as an inner join here, because these
            // filters need a matching detail row.
            sb.AppendLine("VDT.SL_CODE IS NOT NULL AND");
            sb.AppendLine("VDT.INSTRUMENT_TYPE='CHQ'");
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
            {
                // AppendLine ends the previous line with a newline, so this clause starts on its
                // own line. VOUCHER_DATE is compared without TRUNC, so any time of day stored on
                // it affects whether the DateTo day is included.
                sb.Append(" AND VHT.VOUCHER_DATE BETWEEN TO_DATE('").Append(DateFrom).Append("', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('").Append(DateTo).Append("', '" + DateFormats.DD_MM_YYYY + "')");
            }
            return DB.ExecuteQuery(sb.ToString());
        }



    }
}
