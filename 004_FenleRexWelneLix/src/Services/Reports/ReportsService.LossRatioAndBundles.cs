/*
 * Builds and runs a loss-ratio report query, and lists report bundle folders and files on disk.
 * GetLossRatioData builds a single Oracle statement from two common table expressions: one sums
 * approved claim assessments per claim, and the other sums installment contributions and prorated
 * earned amounts per policy document. It joins the two and passes the text to DB.ExecuteQuery.
 * GetBundleTypes and GetBundleFiles read the REPORT_BUNDLE_PATH reserve word from CacheManager and
 * turn directory listings beneath it into DataTables. GetBundleFiles also uses IsWithinFolder to
 * check its combined path and FormatSize to render file lengths.
 */
using DevExpress.Office.Utils;
using HtmlAgilityPack;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using static System.Net.Mime.MediaTypeNames;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Returns one row per claim joined to its policy's contribution rows. The final WHERE
        /// tests Dcc.DUE_DATE, so a claim with no matching contribution row inside the date range
        /// yields no row, even though the join is a left join.
        /// </summary>
        public DataTable GetLossRatioData(CommonParamsDataModel model)
        {
            var sbQry = new StringBuilder();


            // CLAIM_INTIMATION groups by claim reference number among other keys, so each row is
            // one claim. Only assessments with status 'A' are joined, and NVL turns a claim with
            // no such assessment into an amount of 0. ISSUE_COUNT 1 is labelled New Business and
            // any other value Renewal.
            sbQry.Append("WITH CLAIM_INTIMATION AS ( ");
            sbQry.Append("SELECT C_INT.CLAIM_REFERENCE_NO AS claimNo, ");
            sbQry.Append("C_INT.ORG_ID, ");
            sbQry.Append("C_INT.BRANCH_ID, ");
            sbQry.Append("C_INT.SUB_PRODUCT_CODE, ");
            sbQry.Append("C_INT.APPLICATION_ID, ");
            sbQry.Append("C_INT.POLICY_HOLDER, ");
            sbQry.Append("CASE WHEN C_INT.ISSUE_COUNT = 1 THEN 'New Business' ELSE 'Renewal' END AS TypeofBusiness, ");
            sbQry.Append("b.CLIENT_DESC, ");
            sbQry.Append("b.CLIENT_CODE, ");
            sbQry.Append("C_INT.POLICY_NO, ");
            sbQry.Append("C_INT.issue_count, ");
            sbQry.Append("SUM(NVL(C_ASS.ASSESSMENT_AMOUNT, 0)) AS ASSESSMENT_AMOUNT, ");
            sbQry.Append("COUNT(DISTINCT C_INT.CLAIM_REFERENCE_NO) AS total_no_claims ");
            sbQry.Append("FROM TK_CLAIM_INTIMATION_T C_INT ");
            sbQry.Append("LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T C_ASS ON C_INT.ORG_ID = C_ASS.ORG_ID AND C_INT.BRANCH_ID = C_ASS.BRANCH_ID ");
            sbQry.Append("AND C_INT.SUB_PRODUCT_CODE = C_ASS.SUB_PRODUCT_CODE AND C_INT.APPLICATION_ID = C_ASS.APPLICATION_ID ");
            sbQry.Append("AND C_INT.CLAIM_NO = C_ASS.CLAIM_NO AND C_INT.CLAIM_YEAR = C_ASS.CLAIM_YEAR AND C_ASS.ASSESSMENT_STATUS IN ('A') ");
            sbQry.Append("LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (C_INT.ORG_ID = b.ORG_ID AND C_INT.POLICY_HOLDER = b.CLIENT_CODE) ");
            sbQry.Append("GROUP BY b.CLIENT_CODE, b.CLIENT_DESC, C_INT.ORG_ID, C_INT.BRANCH_ID, C_INT.SUB_PRODUCT_CODE, C_INT.APPLICATION_ID, ");
            sbQry.Append("C_INT.POLICY_HOLDER, C_INT.POLICY_NO, C_INT.ISSUE_COUNT, C_INT.CLAIM_REFERENCE_NO), ");
            // DOC_Contribution groups by installment due date and by the commission amount and
            // settled columns as well as the document keys. One policy document can therefore
            // produce several rows, one per distinct due date and commission combination.
            sbQry.Append("DOC_Contribution AS ( ");
            sbQry.Append("SELECT TO_CHAR(a.GDH_COMM_DATE, 'dd-mon-yyyy') AS policy_Start_Date, ");
            sbQry.Append("TO_CHAR(a.GDH_EXPIRY_DATE, 'dd-mon-yyyy') AS Policy_end_Date, ");
            sbQry.Append("SUM(NVL(i.gross_cont_after_disc, 0)) GrossContribution, ");
            // Only installments due today or earlier count towards DueGrossContribution, while
            // GrossContribution sums every installment regardless of due date.
            sbQry.Append("SUM(CASE WHEN TRUNC(i.DUE_DATE) <= TRUNC(SYSDATE) THEN NVL(i.gross_cont_after_disc, 0) ELSE 0 END) DueGrossContribution, ");
            sbQry.Append("SUM(NVL(i.RECEIVED_AMOUNT, 0)) ReceivedContribution, ");
            sbQry.Append("SUM(NVL(i.gross_cont_after_disc, 0)) - SUM(NVL(i.WAKALA_AMOUNT, 0)) AS NetContribution, ");
            sbQry.Append("a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, ");
            sbQry.Append("a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID, ");
            // Earned days count both end dates and stop at expiry. For a policy starting 1 January
            // and expiring 31 December, on 10 March of a non-leap year this gives 68 + 1 = 69.
            // After expiry it gives the full term, 365.
            sbQry.Append("CASE WHEN TRUNC(SYSDATE) > TRUNC(a.GDH_EXPIRY_DATE) THEN TRUNC(a.GDH_EXPIRY_DATE) - TRUNC(a.GDH_COMM_DATE) + 1 ELSE ");
            sbQry.Append("TRUNC(SYSDATE) - TRUNC(a.GDH_COMM_DATE) + 1 END AS Earned_Days, ");
            // Earned gross is the summed contribution divided by 365 and multiplied by the earned
            // days. For example, 36500 over 69 days gives 100 × 69 = 6900. This sum has no NVL, so
            // a document with no installment rows yields null here.
            sbQry.Append("(SUM(i.gross_cont_after_disc) / 365) * CASE WHEN TRUNC(SYSDATE) > TRUNC(a.GDH_EXPIRY_DATE) THEN TRUNC(a.GDH_EXPIRY_DATE) ");
            sbQry.Append("- TRUNC(a.GDH_COMM_DATE) + 1 ELSE TRUNC(SYSDATE) - TRUNC(a.GDH_COMM_DATE) + 1 END AS Earned_Gross_Contribution, ");
            // The net figure prorates gross minus wakala in the same way, so 36500 gross with 7300
            // wakala over 69 days gives 80 × 69 = 5520.
            sbQry.Append("((SUM(NVL(i.gross_cont_after_disc, 0)) - SUM(NVL(i.WAKALA_AMOUNT, 0))) / 365) * CASE WHEN TRUNC(SYSDATE) > ");
            sbQry.Append("TRUNC(a.GDH_EXPIRY_DATE) THEN TRUNC(a.GDH_EXPIRY_DATE) - TRUNC(a.GDH_COMM_DATE) + 1 ELSE TRUNC(SYSDATE) - TRUNC(a.GDH_COMM_DATE) + 1 END ");
            sbQry.Append("AS Earned_Net_Contribution, a.MASTER_REF_NO, ch.AGENT_ID AgentCode, ch.AGENT_NAME AgentName, dc.CHANNEL_NAME, ");
            // Remaining days are expiry minus now while the policy is in force, and 0 once SYSDATE
            // reaches expiry. ROUND is applied because SYSDATE carries a time of day.
            sbQry.Append("a.PRODUCER_CODE, dc.CHANNEL_ID, i.DUE_DATE, re.PARTNER_REGION_ID, Round(a.GDH_EXPIRY_DATE - CASE WHEN SYSDATE < a.GDH_EXPIRY_DATE THEN ");
            sbQry.Append("SYSDATE ELSE a.GDH_EXPIRY_DATE END ) AS PolRemainingDays, dcom.COMMISSION_AMOUNT, ");
            sbQry.Append("DCOM.COMM_SETTLED ");
            sbQry.Append("FROM TK_DOC_HEADER_T a ");
            sbQry.Append("LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.PRODUCER_CODE = ch.AGENT_ID) ");
            sbQry.Append("LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T ap ON (ap.ORG_ID = a.ORG_ID AND ap.AGENT_ID = a.PRODUCER_CODE) ");
            sbQry.Append("LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = ap.partner_id AND apbt.PARTNER_BRANCH_ID = 14) ");
            sbQry.Append("LEFT OUTER JOIN AM_PARTNER_REGION_T re ON (re.ORG_ID = a.ORG_ID AND re.PARTNER_ID = apbt.PARTNER_ID AND re.PARTNER_REGION_ID = APBT.REGION_ID) ");
            sbQry.Append("LEFT OUTER JOIN AM_AGENT_CHANNEL_MODEL_T acm ON (acm.ORG_ID = APBT.ORG_ID AND ACM.AGENT_ID = CH.AGENT_ID AND acm.PARTNER_ID = re.PARTNER_ID) ");
            sbQry.Append("LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T dc ON (dc.ORG_ID = ACM.ORG_ID AND dc.CHANNEL_ID = ACM.CHANNEL_ID) ");
            sbQry.Append("LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T i ON a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code ");
            sbQry.Append("AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type ");
            sbQry.Append("AND a.record_type = i.record_type AND a.document_no = i.document_no AND a.document_year = i.document_year ");
            sbQry.Append("AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id ");
            sbQry.Append("LEFT OUTER JOIN GLAS_DOC_COMMISSION_CYCLE_T dcom ON (dcom.ORG_ID = i.ORG_ID AND dcom.BRANCH_ID = i.BRANCH_ID AND dcom.product_code = i.product_code ");
            sbQry.Append("AND dcom.sub_product_code = i.sub_product_code AND dcom.takaful_type = i.takaful_type AND dcom.document_type = i.document_type ");
            sbQry.Append("AND dcom.record_type = i.record_type AND dcom.document_no = i.document_no AND dcom.document_year = i.document_year ");
            sbQry.Append("AND dcom.issue_count = i.issue_count AND dcom.endorsement_no = i.endorsement_no AND dcom.application_id = i.application_id) ");
            // Restricts documents to the model's OrgId, to the fixed document type, posting tag
            // and record type values shown, and to documents that have a reference number.
            sbQry.Append("WHERE a.ORG_ID = " + model.OrgId.ToString() + " AND a.Document_type = 'P' AND a.POSTING_TAG = 'Y' AND a.record_type = 'O' ");
            sbQry.Append("AND a.GDH_DOC_REFERENCE_NO IS NOT NULL ");
            sbQry.Append("GROUP BY dcom.COMMISSION_AMOUNT, DCOM.COMM_SETTLED, re.PARTNER_REGION_ID, ch.AGENT_ID, a.GDH_EXPIRY_DATE, a.GDH_COMM_DATE, a.PRODUCER_CODE, dc.CHANNEL_ID, ");
            sbQry.Append("i.DUE_DATE, ch.AGENT_NAME, dc.CHANNEL_NAME, a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, ");
            sbQry.Append("a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID, TO_CHAR(a.GDH_COMM_DATE, 'dd-mon-yyyy'), ");
            sbQry.Append("TO_CHAR(a.GDH_EXPIRY_DATE, 'dd-mon-yyyy'), TRUNC(a.GDH_COMM_DATE), TRUNC(a.GDH_EXPIRY_DATE), a.MASTER_REF_NO) ");

            // The outer select renames the columns to the report's names. Blance_Contribution is
            // the due gross contribution minus the amount received, so an overpaid policy shows a
            // negative balance.
            sbQry.Append("SELECT ASSESSMENT_AMOUNT ClaimsPaidNotifiedA, COMMISSION_AMOUNT commdue, COMM_SETTLED commpaid, PolRemainingDays PolicyRemainingDays, ");
            sbQry.Append("dcc.master_ref_no PolicyNo, CLIENT_DESC ParticipantName, AgentCode, AgentName, CHANNEL_NAME, policy_Start_Date PolStartDate, Policy_end_Date PolEndDate, ");
            sbQry.Append("TypeofBusiness, Dcc.Earned_Days EarnedDays, ROUND(Dcc.Earned_Net_Contribution) EarnedNetContriB, Dcc.ReceivedContribution ReceivedCont, ");
            sbQry.Append("Dcc.DueGrossContribution - Dcc.ReceivedContribution AS Blance_Contribution, Dcc.DueGrossContribution GrossCont, ");
            // Each ratio divides the approved assessment amount by earned contribution and scales
            // by 100, rounded to 2 places. Assessments of 20000 against earned 50000 give 40.00.
            // A zero or missing earned contribution returns 0 instead of dividing by zero.
            sbQry.Append("ROUND(CASE WHEN NVL(Dcc.Earned_Gross_Contribution, 0) = 0 THEN 0 ELSE (NVL(c_intm.assessment_amount, 0) / Dcc.Earned_Gross_Contribution * 100) END, 2) AS GrossLossRatio, ");
            sbQry.Append("ROUND(CASE WHEN NVL(Dcc.Earned_Net_Contribution, 0) = 0 THEN 0 ELSE (NVL(c_intm.assessment_amount, 0) / Dcc.Earned_Net_Contribution * 100) END, 2) AS EarnedNetLossRatio, ");
            sbQry.Append("Dcc.NetContribution ");
            sbQry.Append("FROM CLAIM_INTIMATION c_intm ");
            // A claim matches contribution rows by branch, sub-product, application and issue
            // count, with the claim's POLICY_NO compared to the document's MASTER_REF_NO.
            sbQry.Append("LEFT OUTER JOIN DOC_Contribution Dcc ON c_intm.ORG_ID = dcc.org_id AND c_intm.BRANCH_ID = dcc.BRANCH_ID AND c_intm.SUB_PRODUCT_CODE = dcc.SUB_PRODUCT_CODE ");
            sbQry.Append("AND c_intm.APPLICATION_ID = dcc.APPLICATION_ID AND c_intm.policy_no = dcc.MASTER_REF_NO AND c_intm.ISSUE_COUNT = dcc.ISSUE_COUNT ");
            // DateFrom and ToDate must be in DD-MM-YYYY form to match the TO_DATE mask. BETWEEN
            // includes both ends, and they pass through EscapeSqlLiteral before being embedded in
            // the text.
            sbQry.Append("WHERE DCC.DUE_DATE BETWEEN TO_DATE('" + EscapeSqlLiteral(model.DateFrom) + "', 'DD-MM-YYYY')    AND TO_DATE('" + EscapeSqlLiteral(model.ToDate) + "', 'DD-MM-YYYY')");

            // The query text is executed as built, and the resulting table is returned unchanged.
            var data = DB.ExecuteQuery(sbQry.ToString());

            return data;

        }

        /// <summary>
        /// Both paths are resolved to absolute form, and the base is forced to end in exactly one
        /// separator. Because of that separator, a base of C:\Bundles does not accept
        /// C:\BundlesOld\x, and the base folder itself, without a trailing separator, returns
        /// false. The comparison ignores case, and a null or empty base means the current
        /// directory.
        /// </summary>
        private static bool IsWithinFolder(string basePath, string path)
        {
            var baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            var full = System.IO.Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Divides by 1024 while the rounded quotient is at least 1, counting steps to pick an
        /// entry from suffixes. For 1536 the first step gives 1.5 and the next quotient rounds to
        /// 0, so the result is "1.5" with suffixes[1]. Math.Round rounds halves to even, so 512
        /// bytes stays at counter 0, but 600 bytes gives 0.586, which rounds to 1, and becomes
        /// "0.6" with suffixes[1].
        /// </summary>
        public static string FormatSize(long bytes)
        {
            int counter = 0;
            decimal number = (decimal)bytes;
            while (Math.Round(number / 1024) >= 1)
            {
                number = number / 1024;
                counter++;
            }
            return string.Format("{0:n1} {1}", number, suffixes[counter]);
        }

        /// <summary>
        /// Lists the immediate subfolders of the bundle root, with both columns holding the folder
        /// name. If the root does not exist, the result is an empty table that still has its two
        /// columns.
        /// </summary>
        public DataTable GetBundleTypes(CommonParamsOrgDTO record)
        {
            var rootPath = CacheManager.GetReserveWord("REPORT_BUNDLE_PATH");

            DataTable dt = new DataTable();
            dt.Columns.Add("CODE");
            dt.Columns.Add("DESCRIPTION");

            if (System.IO.Directory.Exists(rootPath))
            {
                var folders = System.IO.Directory.GetDirectories(rootPath);
                foreach (var file in folders)
                {
                    DataRow row = dt.NewRow();
                    // Stripping the root plus a backslash leaves only the folder name when
                    // rootPath has no trailing separator. With a trailing separator the pattern
                    // does not match, and the full path remains.
                    row[0] = file.Replace(rootPath + "\\", "");
                    row[1] = file.Replace(rootPath + "\\", "");
                    // The check is case-sensitive and runs against the full path, including the
                    // root. The row has already been built at this point, but it is discarded
                    // without being added.
                    if (file.Contains("Temp"))
                        continue;
                    dt.Rows.Add(row);
                }
            }
            return dt;
        }

        public DataTable GetBundleFiles(CommonParamsOrgDTO record)
        {

            var rootPath = CacheManager.GetReserveWord("REPORT_BUNDLE_PATH");
            string reportType = record.p1;
            DateTime dt = record.p2.ToDateTime("dd/MM/yyyy").Value;
            // Bundles are laid out as root, report type, year, month and day. Month and day come
            // from int.ToString with no padding, so 5 March gives folders "3" and "5".
            var reportPath = System.IO.Path.Combine(rootPath, reportType, dt.Year.ToString(), dt.Month.ToString(), dt.Day.ToString());

            DataTable table = new DataTable();
            table.Columns.Add("CODE");
            table.Columns.Add("DESCRIPTION");
            table.Columns.Add("FILE_SIZE");
            table.Columns.Add("CREATION_DATE");
            // The containment check comes before the existence check. A report type that resolves
            // outside the root, such as one holding "..", yields an empty table rather than a
            // listing.
            if (IsWithinFolder(rootPath, reportPath) && System.IO.Directory.Exists(reportPath))
            {
                var files = System.IO.Directory.GetFiles(reportPath);
                foreach (var file in files)
                {
                    DataRow row = table.NewRow();
                    row[0] = file.Replace(reportPath + "\\", "");
                    row[1] = file.Replace(reportPath + "\\", "");

                    row[2] = FormatSize(new System.IO.FileInfo(file).Length);
                    // Creation time is local time. The day and month names and the AM/PM marker
                    // follow the current culture.
                    row[3] = System.IO.File.GetCreationTime(file).ToString("dddd, dd MMMM yyyy HH:mm:ss tt");
                    table.Rows.Add(row);
                }
            }

            return table;
        }
    }
}
