/*
 * Integration tests that seed database rows with SQL, open report pages through the client from
 * Host.PageClient, and assert on the text of the rendered page. Each test instance draws its own
 * tag and number base n. IlPolicy, IlInstalments and GroupPolicy insert linked policy rows keyed
 * by them, and Key and IlDocFields repeat the same key values so posted fields find those rows.
 * Tests send report parameters through Post or Get, then check dataset row counts and tagged
 * values in the page. Dispose deletes the inserted rows after each test by tag prefix, by n-based
 * numbers or by two fixed dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The report pages of Reports/ProvisionalReportILAS to Reports/TaggingReport, opened signed in through the host
    /// that start.sh runs (application 34, Reports): each parameter page shows its form, and each report shows the rows
    /// the test inserted (tagged, deleted again in Dispose) for the parameters its parameter page sends (or, for a
    /// report that no parameter page opens, the fields its code reads).
    /// Its individual life rows have text document numbers in the numbered year: it shares the proposals' collection.
    /// </summary>
    [Collection("Individual life proposals")]
    public class ReportsProvisionalToTaggingTests : IDisposable
    {
        /// <summary>
        /// One client per test instance, used by Get, Post and the Host page helpers, so every
        /// request in a test shares the same session.
        /// </summary>
        readonly HttpClient http = Host.PageClient(34);
        // Test rows carry this tag in their text keys; number keys are n to n + 9 (within Int32: the code reads some as int).
        readonly string tag = "G7T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        /// <summary>
        /// Next returns an int from 100000000 to 199999999, and the 10L factor makes the product a
        /// long before it can overflow, giving a multiple of ten from 1000000000 to 1999999990. n +
        /// 9 is then at most 1999999999, below Int32.MaxValue (2147483647). Each test instance
        /// draws a new n, and tests use n, n + 1 and n + 2 as ids for linked rows.
        /// </summary>
        readonly long n = new Random().Next(100000000, 200000000) * 10L;

        // The reference key of the ILAS policy that IlPolicy inserts.
        string Key { get { return "1,1,13,1301,F,P,O,2026,1,0,13," + tag; } }

        /// <summary>
        /// xUnit creates one instance per test and disposes it afterwards, so this runs once per
        /// test with that test's own tag and n. The deletes run in order, and if one Db.Execute
        /// throws, the remaining statements are skipped.
        /// </summary>
        public void Dispose()
        {
            // The LIKE pattern is the tag followed by %, so it matches every text key that begins
            // with the tag, such as the tag-REF, tag-POL or tag-CLM suffixes the tests build.
            string t = "'" + tag + "%'";
            // Only the rows these tests insert, by tag or exact key: screens tested in parallel number theirs max + 1, just above n.
            foreach (string sql in new[] {
                "delete from IL_DOC_HEADER_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_CLIENT_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_MED_DTL_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_INSTALLMENTS_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_INSTALLMENTS_ALLOC_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_ALLOC_DTL_REINS_T where DOCUMENT_NO like " + t,
                "delete from IL_ALLOC_TRANS_TYPE_T where TYPE_DESC like " + t,
                "delete from IL_DOC_SETTLEMENT_HD_T where PMD_REF_NO_KEY = '" + Key + "'",
                "delete from IL_PR_HEADER_T where PR_REF_NO like " + t,
                "delete from IL_PR_DETAIL_T where GDH_DOC_REFERENCE_NO like " + t,
                "delete from GL_BANK_SETUP_T where BANK_NAME like " + t,
                "delete from GL_BANK_BRANCH_SETUP_T where BRANCH_NAME like " + t,
                "delete from GL_BANK_ACCOUNT_T where ACCOUNT_TITLE like " + t,
                "delete from TK_DOC_HEADER_T where DOCUMENT_NO like " + t,
                "delete from GLAS_DOC_INSURED_ITEMS_T where DOCUMENT_NO like " + t,
                "delete from GLAS_DOC_MED_DTL_T where DOCUMENT_NO like " + t,
                "delete from GLAS_CLIENT_SETUP_T where CLIENT_DESC like " + t,
                "delete from GLAS_CLIENT_BUS_UNIT_T where BUS_UNIT_DESC like " + t,
                "delete from GLAS_CLIENT_CONTACTPERSON_T where CONTACT_NAME like " + t,
                "delete from GLAS_SERVICE_PROVIDER_T where SP_DESC like " + t,
                "delete from ENTITY_ADDRESS_T where ENTITY_TYPE = 'SRVPRV' and ADDRESS1 like " + t,
                "delete from GLAS_UNDWT_REQ_SETUP_T where DESCRIPTION like " + t,
                "delete from GLAS_UNDWT_REQ_DTL_SETUP_T where DESCRIPTION like " + t,
                "delete from TK_CLAIM_INTIMATION_T where CLAIM_NO like " + t,
                "delete from TK_CLAIM_REQ_DOCUMENTS_T where CLAIM_NO like " + t,
                "delete from LT_DOCUMENT_REQUIREMENT_MAP_T where LOSS_TYPE_CODE like " + t,
                "delete from AM_AGENT_T where AGENT_NAME like " + t,
                "delete from AM_AGENT_REINSTATE_HEADER_T where REINSTATE_ID = " + n,
                "delete from AM_PARTNER_T where PARTNER_NAME like " + t,
                "delete from AM_PARTNER_BRANCHES_T where PARTNER_BRANCH_NAME like " + t,
                "delete from AM_AGENT_PARTNER_BRANCHES_T where AGENT_ID = " + n,
                "delete from CANDIDATE where FIRSTNAME like " + t,
                "delete from APPLICANT_SCREENING_HEADER_T where CANDIDATE_ID = " + (n + 1),
                "delete from REC_JOB_OPENING_T where POSTING_TITLE like " + t,
                "delete from REC_CANDIDATE_QUALIFICATION_T where MAJORSUBJECTS like " + t,
                "delete from REC_CANDIDATE_EXPERIENCE_T where EMPLOYER like " + t,
                "delete from EMPLOYEE where EMPLOYEENUMBER like " + t,
                "delete from ASSIGNMENTS where ASSIGNMENTID = '" + n + "'",
                "delete from LOCATIONS where NAME like " + t,
                "delete from GRADES where NAME like " + t,
                "delete from POSITION where POSITIONNAME like " + t,
                "delete from ORGANIZATIONS where ORGANIZATIONNAME like " + t,
                "delete from PAYELEMENTS where REPORTINGNAME like " + t,
                "delete from ELEMENTENTRIESDETAIL where EMPLOYEEID = '" + n + "'",
                "delete from PAYTIMEPERIODSDATES where PAYROLLCALANDERID = " + n,
                "delete from GL_VOUCHER_HEADER_T where VOUCHER_NO like " + t,
                "delete from GL_VOUCHER_DETAIL_T where VOUCHER_NO like " + t,
                "delete from GL_SUB_LEDGER_DETAIL_T where VOUCHER_NO like " + t,
                "delete from GL_SUBLEDGER_ACCOUNTS where SL_TYPE like " + t,
                "delete from xbrl.COMPANY_SETUP_LOCK_YEAR where VERIFIED_DATE in (date '2091-03-17', date '2091-03-18')" })
                Db.Execute(sql);
        }

        /// <summary>
        /// Executes each statement in the given order. A test that inserts linked rows lists them
        /// in the order the tables need, and an exception from one statement stops the rest.
        /// </summary>
        static void Run(params string[] sqls)
        {
            // Db.Execute is called once per statement, with no transaction around the group.
            foreach (string sql in sqls) Db.Execute(sql);
        }

        /// <summary>
        /// Builds a query string from alternating name and value arguments and returns the page
        /// body after asserting a 200 answer. An odd number of arguments throws
        /// IndexOutOfRangeException at keyValues[i + 1].
        /// </summary>
        string Get(string path, params string[] keyValues)
        {
            var q = new List<string>();
            // Only the values are escaped; names go into the query as given. For example, ("o",
            // "1", "IC", "1") gives "o=1&IC=1".
            for (int i = 0; i < keyValues.Length; i += 2) q.Add(keyValues[i] + "=" + Uri.EscapeDataString(keyValues[i + 1]));
            // The ? is appended even with no pairs. The .Result calls block until the request and
            // the body read finish.
            var r = http.GetAsync(path + "?" + string.Join("&", q)).Result;
            string page = r.Content.ReadAsStringAsync().Result;
            // The body is read before the assert so a failed status shows the server's message in
            // the test output.
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + " answered " + (int)r.StatusCode + ": " + page);
            return page;
        }

        /// <summary>Posts a plain form to a report page, as a parameter page with data-method="post" does.</summary>
        string Post(string path, params string[] keyValues)
        {
            // Pairs are taken two at a time, as in Get, so the argument count must be even.
            // Repeated names stay as separate form entries.
            var form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < keyValues.Length; i += 2) form.Add(new KeyValuePair<string, string>(keyValues[i], keyValues[i + 1]));
            // Host.OpenReport receives the shared client, so the post carries the test's signed-in
            // session.
            return Host.OpenReport(http, path, form);
        }

        /// <summary>The document fields DocHeaderUtilityILAS.GetDocObjForReport reads, for the policy of IlPolicy.</summary>
        string[] IlDocFields(params string[] more)
        {
            // The values follow the same order and contents as Key (org, branch, main product, sub
            // product, takaful type, document type, record type, year, issue count, endorsement,
            // application, document number). A change to IlPolicy's keys must be made here and in
            // Key as well. Any extra pairs in more are appended after these fields.
            return new[] { "ORG_ID", "1", "BRANCH_ID", "1", "MAIN_PRODUCT_CODE", "13", "SUB_PRODUCT_CODE", "1301", "TAKAFUL_TYPE", "F",
                "DOCUMENT_TYPE", "P", "RECORD_TYPE", "O", "DOCUMENT_YEAR", "2026", "ISSUE_COUNT", "1", "ENDORSEMENT_NO", "0",
                "APPLICATION_ID", "13", "DOCUMENT_NO", tag }.Concat(more).ToArray();
        }

        /// <summary>An individual life policy (seeded product 13/1301, annual mode) of participant n with agent n.</summary>
        void IlPolicy()
        {
            // The header's DOC_REFERENCE_KEY is Key, its CLIENT_CODE and AGENT_ID are both n, and
            // its reference, master and base numbers are the tag with -REF, -MEM and -BASE. Tests
            // look for these values in the report pages. The client setup row and the agent row
            // also use n, which links them to this header. GroupPolicy inserts a
            // GLAS_CLIENT_SETUP_T row with the same client code n, and no test calls both.
            Run("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                "DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, DOC_REFERENCE_NO, DOC_REFERENCE_KEY, MASTER_REF_NO, BASE_DOC_NO, " +
                "CLIENT_CODE, CNIC_NO, COMM_DATE, ISSUE_DATE, EXPIRY_DATE, PAYMENT_MODE, POLICY_TERM, PAYMENT_TERM, AGENT_ID) values (1, 1, '13', 13, 1301, " +
                "'F', 'P', '" + tag + "', 'O', '2026', '1', '0', '" + tag + "-REF', '" + Key + "', '" + tag + "-MEM', '" + tag + "-BASE', " + n + ", " +
                "'42101-9', date '2026-01-01', date '2026-01-01', date '2036-01-01', 'A', 10, 10, " + n + ")",
                "insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC, CLIENT_TYPE) values (1, " + n + ", '" + tag + " Participant', 'ID')",
                "insert into IL_DOC_CLIENT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                "DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ENTRY_TYPE, CLIENT_CODE, CLIENT_DESC) values (1, 1, '13', 13, 1301, " +
                "'F', 'P', '" + tag + "', 'O', '2026', '1', '0', 'CL', '" + n + "', '" + tag + " Member')",
                "insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME) values (1, " + n + ", '" + tag + "', '" + tag + " Agent')");
        }

        /// <summary>Two unposted instalments (98765 and 98766) of the IlPolicy policy.</summary>
        void IlInstalments(string table)
        {
            // For i = 5, the instalment number is 2 and both contribution columns are 98765. For i
            // = 6, they are 3 and 98766. The due-date year and the post-date month are also built
            // by concatenating digits from i, so i must stay a single digit. POSTING_TAG 'N' marks
            // both as unposted. The table name is a parameter so the same two rows can go into the
            // plain table and the allocation table.
            foreach (int i in new[] { 5, 6 })
                Run("insert into " + table + " (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, INSTALLMENT_NO, DUE_DATE, POST_DATE, TOTAL_CONTRIBUTION_MODAL, " +
                    "BASIC_CONTRIBUTION_MODAL, POSTING_TAG) values (1, 1, '13', 13, 1301, 'F', 'P', '" + tag + "', 'O', '2026', '1', '0', " + (i - 3) +
                    ", date '202" + (i + 1) + "-01-01', date '2026-0" + i + "-05', 9876" + i + ", 9876" + i + ", 'N')");
        }

        /// <summary>A group policy (master reference tag-POL) of participant n with two members pending medical requirements.</summary>
        void GroupPolicy()
        {
            // The header is application 11 with master reference tag-POL and reference tag-REF,
            // and its PPS_PARTY_CODE n ties it to the client, business unit and contact rows. The
            // service provider n gets an SRVPRV address row, and requirement n gets one detail
            // line. Claim and referral tests find members and requirements through these shared n
            // keys.
            Run("insert into TK_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, GDH_DOC_REFERENCE_NO, GDH_COMM_DATE, GDH_EXPIRY_DATE, GDH_ISSUE_DATE, " +
                "PPS_PARTY_CODE) values (1, 1, 11, 'G7', '1', 'G', 'P', 'O', '" + tag + "', '2026', 1, 0, '" + tag + "-POL', '" + tag + "-REF', " +
                "date '2026-01-01', date '2026-12-31', date '2026-01-01', " + n + ")",
                "insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC) values (1, " + n + ", '" + tag + " Participant')",
                "insert into GLAS_CLIENT_BUS_UNIT_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, BUS_UNIT_DESC) values (1, " + n + ", 1, '" + tag + " Head Office')",
                "insert into GLAS_CLIENT_CONTACTPERSON_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, CONTACT_NAME, DESIGNATION, CONTACT_TYPE, CATEGORY) " +
                "values (1, " + n + ", 1, '" + tag + " Contact', 'HR Manager', 'P', 'P')",
                "insert into GLAS_SERVICE_PROVIDER_T (ORG_ID, SP_CODE, SP_DESC, SP_TYPE) values (1, " + n + ", '" + tag + " Lab', 'MB')",
                "insert into ENTITY_ADDRESS_T (ORG_ID, ENTITY_TYPE, ENTITY_CODE, ADDRESS1, ADDRESS2, PHONE1) values (1, 'SRVPRV', " + n + ", '" + tag + " Street', 'Block 2', '021-2')",
                "insert into GLAS_UNDWT_REQ_SETUP_T (ORG_ID, APPLICATION_ID, REQ_CODE, REQ_TYPE_CODE, DESCRIPTION) values (1, '11', " + n + ", 1, '" + tag + " Medical exam')",
                "insert into GLAS_UNDWT_REQ_DTL_SETUP_T (ORG_ID, REQ_CODE, REQ_DTL_CODE, DESCRIPTION) values (1, " + n + ", '1', '" + tag + " Blood test')");
            // Items 1 and 2 each get an insured member and a medical detail row pointing at
            // service provider n and requirement n with status P. Tests expect two rows per member
            // dataset because of these two items. The item number also feeds the name suffix
            // (Member1, Member2), the ID number suffix and the day of birth.
            foreach (int item in new[] { 1, 2 })
                Run("insert into GLAS_DOC_INSURED_ITEMS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ITEM_NO, FIRST_NAME, LAST_NAME, CNIC_NO, PERSONAL_ID, ITEM_BRANCH_ID, " +
                    "OVER_AGE_TAG, DATE_OF_BIRTH) values (1, 1, '11', 'G7', '1', 'G', 'P', 'O', '" + tag + "', '2026', '1', 0, " + item + ", '" + tag +
                    " Member" + item + "', 'Last', '42101-" + item + "', 'EMP" + item + "', 1, 'Y', date '1960-01-0" + item + "')",
                    "insert into GLAS_DOC_MED_DTL_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                    "DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ITEM_NO, SERVICE_PROVIDER, UW_CODE, UW_STATUS, DISPLAY_ORDER) values (1, 1, '11', " +
                    "'G7', 1, 'G', 'P', 'O', '" + tag + "', '2026', '1', '0', " + item + ", " + n + ", " + n + ", 'P', 1)");
        }

        /// <summary>
        /// Each case opens a page with no test data. A parameter page is checked for the data-open
        /// attribute naming the report page it launches, and a report page is checked for its
        /// viewer or its own error text.
        /// </summary>
        [Theory]
        [InlineData("Reports/ReferralLetter/ReferralLetterParam.aspx", "data-open=\"Reports/Referral/Referral.aspx\"")]
        [InlineData("Reports/RenewalEndorsementLetter/RenewalEndorsementLetterParam.aspx", "data-open=\"Reports/RenewalEndorsementLetter/RenewalEndorsementLetter.aspx\"")]
        [InlineData("Reports/RenewalLetter/RenewalLetterParam.aspx", "data-open=\"Reports/RenewalLetter/RenewalLetter.aspx\"")]
        [InlineData("Reports/RequirementLetter/ClaimIntimationReportGenerator.aspx", "data-open=\"Reports/RequirementLetter/RequirementLetter.aspx\"")]
        [InlineData("Reports/RequirementLetter_ClaimIntimation/RequirementLetter_CIntimation_RG.aspx", "data-open=\"Reports/RequirementLetter_ClaimIntimation/RequirementLetter_ClaimIntimation.aspx\"")]
        [InlineData("Reports/Retakaful_RI_Report/RI_ReportParam.aspx", "data-open=\"Reports/Retakaful_RI_Report/RI_Report.aspx\"")]
        [InlineData("Reports/Settlement_Letter/Settlement_Letterparam.aspx", "data-open=\"Reports/Settlement_Letter/Settlement_LetterCl.aspx\"")]
        [InlineData("Reports/ShariahAuditReporthistory/Shariah.aspx", "data-open=\"Reports/Shariah_Audit_Report_history/Shariah_Audit_Report_history.aspx\"")]
        [InlineData("Reports/SubLedgerReport/SubLedgerReport.aspx", "data-open=\"Reports/GLReportViewer.aspx\"")]
        [InlineData("Reports/SubLedgerReport/SLReportWithDimension.aspx", "data-open=\"Reports/GLReportViewer.aspx\"")]
        [InlineData("Reports/TaggingReport/TaggingReportParam.aspx", "data-open=\"Reports/TaggingReport/TaggingReport.aspx\"")]
        // Report pages that no parameter page opens: a report read by GET shows its empty report, one that reads posted
        // fields answers the code's own message when opened from the menu without them.
        [InlineData("Reports/ReferralLetterforMedicalExaminationAndLabs/DoctorSupport.aspx", "id=\"ReportViewer1\"")]
        [InlineData("Reports/SubmittedBusiness/SubmittedBusinessRe.aspx", "id=\"ReportViewer1\"")]
        [InlineData("Reports/ProvisionalReportILAS/ProvisionalReport.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/Recruitement/CandidateReport.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/RefLetter/Referral.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/ReinstatementLetter/Reinstatement_Letter.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/ReinstatementReq/ReinstatementReq.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/RenewalDeductionTopup/RenewalDeductionTopup.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/RenewalDeductionTopup/RenewalDeductionTopupFail.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/RenewalNotice/RenewalNotice.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/RenewalReminderLetter/RenewalReminder.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/Salary/Salary.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/SalaryCertificate/SalaryCertificate.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/SurrenderCertificate/SurrenderCertificate.aspx", "Unable to Open Report, Please Refer logs")]
        [InlineData("Reports/SurrenderCertificateIL/SurrenderCertificateIL.aspx", "Unable to Open Report, Please Refer logs")]
        public void PageOpensFromTheMenu(string path, string expected)
        {
            // Host.OpenPage uses the shared client, so these pages are reached with the same
            // session as the report tests.
            Assert.Contains(expected, Host.OpenPage(http, path));
        }

        /// <summary>
        /// Seeds one bank, branch and account, then two provisional receipts against the IlPolicy
        /// policy. It posts both receipt references at once and expects one row per receipt in each
        /// dataset.
        /// </summary>
        [Fact]
        public void ProvisionalReceiptShowsTheReceipts()
        {
            IlPolicy();
            // The bank code is n, the branch code is 9876 and the account code is ACC; the receipt
            // headers repeat these three values, so the page can show the account title with its
            // code.
            Run("insert into GL_BANK_SETUP_T (ORG_ID, BANK_CODE, BANK_NAME) values (1, " + n + ", '" + tag + " Bank')",
                "insert into GL_BANK_BRANCH_SETUP_T (ORG_ID, BANK_CODE, BRANCH_CODE, BRANCH_NAME) values (1, '" + n + "', '9876', '" + tag + " Branch')",
                "insert into GL_BANK_ACCOUNT_T (ORG_ID, BANK_CODE, BRANCH_CODE, ACCOUNT_CODE, ACCOUNT_TITLE) values (1, " + n + ", '9876', 'ACC', '" + tag + " Account')");
            // Receipt numbers are n + 1 and n + 2 with references tag-1 and tag-2. Amounts are
            // built as i followed by 500, so receipt 1 is 1500 and receipt 2 is 2500. The detail
            // row points each receipt at the policy through tag-REF.
            foreach (int i in new[] { 1, 2 })
                Run("insert into IL_PR_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, RECEIPT_NO, PR_YEAR, PR_MONTH, PR_REF_NO, SL_CODE, SL_TYPE, BANK_CODE, " +
                    "BRANCH_CODE, BANK_ACCOUNT, INSTRUMENT_TYPE, INSTRUMENT_NUMBER, INSTRUMENT_AMOUNT, KNOCKOFF_DATE, CREATION_DATE) values (1, 1, '13', " +
                    (n + i) + ", '2026', '05', '" + tag + "-" + i + "', '" + n + "', 'CLT', '" + n + "', 9876, 'ACC', 'CHQ', 'CHQ" + i + "', " + i + "500, " +
                    "date '2026-05-02', date '2026-05-02')",
                    "insert into IL_PR_DETAIL_T (ORG_ID, BRANCH_ID, APPLICATION_ID, RECEIPT_NO, PR_YEAR, PR_MONTH, GDH_DOC_REFERENCE_NO, DOCUMENT_TYPE, " +
                    "DOCUMENT_NO, RECEIVED_AMOUNT) values (1, 1, '13', " + (n + i) + ", '2026', '05', '" + tag + "-REF', 'P', '" + tag + "', " + i + "500)");

            // RecieptNo carries both references joined by a comma, and PrMonth and PrYear are left
            // empty, so the receipts are chosen by reference alone.
            string page = Post("Reports/ProvisionalReportILAS/ProvisionalReport.aspx", "OrgId", "1", "BranchId", "1", "AppId", "13",
                "RecieptNo", tag + "-1," + tag + "-2", "PrMonth", "", "PrYear", "", "OR", "N", "ReportName", "~/Reports/ProvisionalReportILAS/ProvisionalReport.rdlc");
            Assert.Contains("DataSet1 (2 rows)", page);
            Assert.Contains("DataSet2 (2 rows)", page);
            Assert.Contains(tag + " Account (ACC)", page);
            // This is 2500, the second receipt's amount, written in words.
            Assert.Contains("Two Thousand Five Hundred", page);
        }

        /// <summary>
        /// Builds a chain of ids: candidate n has APP_CANDIDATE_ID n + 1, the screening header for
        /// n + 1 applied for n + 2, and job opening n + 2 carries the tagged posting title. The
        /// report is posted with candidate n.
        /// </summary>
        [Fact]
        public void CandidateReportShowsTheCandidate()
        {
            // The two qualification rows (one with a null DEGREE) produce the two
            // CandidateQualification rows the test expects.
            Run("insert into CANDIDATE (ORG_ID, CANDIDATE_ID, APP_CANDIDATE_ID, FIRSTNAME, MIDDLE_NAME, LAST_NAME, CNIC) values (1, " + n + ", '" + (n + 1) + "', '" + tag + "', 'Q', 'Person', '42101-7')",
                "insert into APPLICANT_SCREENING_HEADER_T (ORG_ID, CANDIDATE_ID, APPLIED_FOR) values (1, " + (n + 1) + ", " + (n + 2) + ")",
                "insert into REC_JOB_OPENING_T (ORG_ID, JOB_OPENING_ID, POSTING_TITLE, IS_BSR) values (1, '" + (n + 2) + "', '" + tag + " Job', 'N')",
                "insert into REC_CANDIDATE_QUALIFICATION_T (ORG_ID, CANDIDATE_ID, QUALIFICATION_ID, MAJORSUBJECTS, DEGREE) values (1, '" + n + "', 1, '" + tag + " Physics', 'O'), " +
                "(1, '" + n + "', 2, '" + tag + " Maths', null)",
                "insert into REC_CANDIDATE_EXPERIENCE_T (ORG_ID, CANDIDATE_ID, EXP_ID, EMPLOYER) values (1, '" + n + "', 1, '" + tag + " Employer')");

            string page = Post("Reports/Recruitement/CandidateReport.aspx", "ORG_ID", "1", "CANDIDATE_ID", n.ToString(), "APP_ID", "16");
            // The name is built from FIRSTNAME (the tag), MIDDLE_NAME Q and LAST_NAME Person.
            Assert.Contains(tag + " Q Person", page);
            Assert.Contains("CandidateQualification (2 rows)", page);
            Assert.Contains(tag + " Physics", page);
            // The second request uses a new client with no session and with redirects turned off,
            // so whatever comes back is the page's own first answer; only its body is checked, not
            // its status.
            Assert.Contains(tag + " Employer", page);
            // Without a sign-in the page sends the caller to the sign-in page and shows no candidate.
            using (var anonymous = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(Host.Url) })
                Assert.DoesNotContain(tag + " Q Person", anonymous.PostAsync("Reports/Recruitement/CandidateReport.aspx", new FormUrlEncodedContent(new Dictionary<string, string>
                    { { "ORG_ID", "1" }, { "CANDIDATE_ID", n.ToString() }, { "APP_ID", "16" } })).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Adds two underwriting requirements for application 13 to the IlPolicy policy: n with
        /// status P and n + 1 with a null status. Both appear in the letter's two rows. The
        /// document is found through the fields from IlDocFields.
        /// </summary>
        [Fact]
        public void RefLetterShowsThePendingMedicalRequirements()
        {
            IlPolicy();
            Run("insert into GLAS_UNDWT_REQ_SETUP_T (ORG_ID, APPLICATION_ID, REQ_CODE, REQ_TYPE_CODE, DESCRIPTION) values (1, '13', " + n + ", 1, '" + tag + " Medical exam'), " +
                "(1, '13', " + (n + 1) + ", 1, '" + tag + " ECG')",
                "insert into IL_DOC_MED_DTL_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, " +
                "RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, UW_CODE, REQ_TYPE_CODE, UW_STATUS, ITEM_NO) values (1, 1, '13', 13, 1301, 'F', 'P', '" + tag +
                "', 'O', '2026', '1', '0', " + n + ", 1, 'P', '1'), (1, 1, '13', 13, 1301, 'F', 'P', '" + tag + "', 'O', '2026', '1', '0', " + (n + 1) + ", 1, null, '1')");

            string page = Post("Reports/RefLetter/Referral.aspx", IlDocFields());
            Assert.Contains("ReferralLetterDS (2 rows)", page);
            Assert.Contains(tag + " Medical exam", page);
            Assert.Contains(tag + " ECG", page);
            // The participant name comes from the GLAS_CLIENT_SETUP_T row that IlPolicy inserts
            // for client n.
            Assert.Contains(tag + " Participant", page);
        }

        /// <summary>
        /// Posts the group policy by its master reference, with Branch and ItemNo at 0. The letter
        /// shows one row for each of the two GroupPolicy members, with a sub-report of requirements
        /// for each item.
        /// </summary>
        [Fact]
        public void ReferralLetterShowsEachMemberWithItsRequirements()
        {
            GroupPolicy();
            string page = Post("Reports/Referral/Referral.aspx", "OrgId", "1", "AppId", "11", "MasterRef", tag + "-POL", "IC", "1", "Branch", "0", "ItemNo", "0");
            Assert.Contains("ReferralLetterDS (2 rows)", page);
            Assert.Contains("Certificate ID: 1", page);
            Assert.Contains("Certificate ID: 2", page);
            // ADDRESS1 and ADDRESS2 of the service provider's address row, joined by a space.
            Assert.Contains(tag + " Street Block 2", page);
            Assert.Contains("Sub-report (Item_No = 2)", page);
            Assert.Contains(tag + " Blood test", page);
            // Confirms that the sub-report for each item rendered, not just the main dataset.
            Assert.DoesNotContain("Sub-report could not be shown", page);
        }

        /// <summary>
        /// Gives member 1 a second requirement, n + 1, besides the n that GroupPolicy inserts, so
        /// member 1 has two pending medical lines.
        /// </summary>
        [Fact]
        public void DoctorSupportShowsTheMember()
        {
            GroupPolicy();
            Run("insert into GLAS_UNDWT_REQ_SETUP_T (ORG_ID, APPLICATION_ID, REQ_CODE, REQ_TYPE_CODE, DESCRIPTION) values (1, '11', " + (n + 1) + ", 1, '" + tag + " ECG')",
                "insert into GLAS_DOC_MED_DTL_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ITEM_NO, SERVICE_PROVIDER, UW_CODE, UW_STATUS) values (1, 1, '11', 'G7', 1, 'G', 'P', 'O', '" +
                tag + "', '2026', '1', '0', 1, " + n + ", " + (n + 1) + ", 'P')");

            // The report is read by GET with short query names: r is the group reference tag-REF,
            // a the application, o the organisation, and CID the item number 1.
            string page = Get("Reports/ReferralLetterforMedicalExaminationAndLabs/DoctorSupport.aspx", "r", tag + "-REF", "a", "11", "o", "1", "DPC", "",
                "IC", "1", "DT", "P", "CID", "1");
            // The two rows are member 1's requirements n and n + 1.
            Assert.Contains("DoctorSupport (2 rows)", page);
            Assert.Contains(tag + " Medical exam", page);
            Assert.Contains(tag + " ECG", page);
            Assert.Contains(tag + " Member1", page);
        }

        /// <summary>
        /// Inserts agent n and reinstatement n for that agent, then posts only the reinstatement
        /// id.
        /// </summary>
        [Fact]
        public void ReinstatementLetterShowsTheAgent()
        {
            Run("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME) values (1, " + n + ", '" + tag + "', '" + tag + " Agent')",
                "insert into AM_AGENT_REINSTATE_HEADER_T (ORG_ID, REINSTATE_ID, AGENT_ID, REINSTATE_DATE) values (1, " + n + ", " + n + ", date '2026-04-01')");
            string page = Post("Reports/ReinstatementLetter/Reinstatement_Letter.aspx", "OrgId", "1", "ReinstateId", n.ToString());
            Assert.Contains("Reinstatement_Letter (1 row)", page);
            Assert.Contains(tag + " Agent", page);
            // The reinstatement date is expected day first, with a slash between the parts.
            Assert.Contains("01/04/2026", page);
        }

        /// <summary>
        /// Posts the IlPolicy document fields plus hide = N. The report finds the policy and its
        /// financial obligations, each as one row.
        /// </summary>
        [Fact]
        public void ReinstatementRequirementsShowThePolicy()
        {
            IlPolicy();
            string page = Post("Reports/ReinstatementReq/ReinstatementReq.aspx", IlDocFields("hide", "N"));
            Assert.Contains("ReinstatementReq (1 row)", page);
            Assert.Contains(tag + "-REF", page);
            Assert.Contains("FinancialObligations (1 row)", page);
            // The master reference number of the IlPolicy header, tag-MEM.
            Assert.Contains(tag + "-MEM", page);
        }

        /// <summary>
        /// Posts the same fields as the test above without inserting a policy, so the document
        /// number names nothing in the database.
        /// </summary>
        [Fact]
        public void ReinstatementRequirementsOfAnUnknownPolicyShowTheCodesMessage()
        {
            string page = Post("Reports/ReinstatementReq/ReinstatementReq.aspx", IlDocFields("hide", "N"));
            Assert.Contains("Document Not Found", page);
        }

        /// <summary>
        /// Both report pages read the same posted fields and the same two unposted instalments from
        /// the allocation table.
        /// </summary>
        [Theory]
        [InlineData("RenewalDeductionTopup")]
        [InlineData("RenewalDeductionTopupFail")]
        public void RenewalDeductionLetterShowsTheDueInstalments(string report)
        {
            IlPolicy();
            IlInstalments("IL_DOC_INSTALLMENTS_ALLOC_T");
            // RefNo is the base document number tag-BASE from IlPolicy. RefKey and TYPE are sent
            // empty alongside the document fields.
            string page = Post("Reports/RenewalDeductionTopup/" + report + ".aspx", IlDocFields("OrgId", "1", "RefNo", tag + "-BASE", "RefKey", "", "TYPE", ""));
            Assert.Contains("DueInstallment (2 rows)", page);
            // 98765 and 98766 are the two instalment amounts from IlInstalments, shown with a
            // thousands separator here.
            Assert.Contains("98,765", page);
            Assert.Contains("98,766", page);
            Assert.Contains(tag + "-REF", page);
        }

        /// <summary>
        /// Adds a second header row to the GroupPolicy document, with record type P, endorsement 1
        /// and its own issue date. Asking for EndNo All then gives one row per header.
        /// </summary>
        [Fact]
        public void RenewalEndorsementLetterShowsEachEndorsement()
        {
            GroupPolicy();
            Run("insert into TK_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, GDH_COMM_DATE, GDH_EXPIRY_DATE, GDH_ISSUE_DATE, PPS_PARTY_CODE) " +
                "values (1, 1, 11, 'G7', '1', 'G', 'P', 'P', '" + tag + "', '2026', 1, 1, '" + tag + "-POL', date '2026-01-01', date '2026-12-31', date '2026-02-17', " + n + ")");
            // The query names are the page's own (o, a, MRef, EndNo and so on). CID and BranchID
            // are 0, and MPC and SPC are sent empty.
            string page = Get("Reports/RenewalEndorsementLetter/RenewalEndorsementLetter.aspx", "o", "1", "a", "11", "MRef", tag + "-POL", "IC", "1", "EndNo", "All",
                "DocNo", tag, "DocYear", "2026", "BranchID", "0", "CID", "0", "MPC", "", "SPC", "");
            Assert.Contains("RenewalLetter (2 rows)", page);
            // The issue date of the endorsement row, in day, short month and year form.
            Assert.Contains("17-Feb-2026", page);
            Assert.Contains(tag + "-POL", page);
            Assert.Contains("TotalMember (1 row)", page);
        }

        /// <summary>
        /// Posts endorsement 0 of the group policy with ItemNo 0, so both members of that
        /// endorsement appear.
        /// </summary>
        [Fact]
        public void RenewalLetterShowsTheMembersOfTheEndorsement()
        {
            GroupPolicy();
            string page = Post("Reports/RenewalLetter/RenewalLetter.aspx", "OrgId", "1", "AppId", "11", "MasterRef", tag + "-POL", "IC", "1",
                "EndorsementNo", "0", "Branch", "0", "ItemNo", "0");
            Assert.Contains("RenewalLetter (2 rows)", page);
            Assert.Contains(tag + "-POL", page);
            // The group policy's expiry date from GroupPolicy, in day, short month and year form.
            Assert.Contains("31-Dec-2026", page);
        }

        /// <summary>
        /// Selects by document reference (IsDocumentNo true with DocReferenceNo tag-REF) rather
        /// than by a date range. Both IlInstalments rows from the allocation table appear.
        /// </summary>
        [Fact]
        public void RenewalNoticeShowsTheOpenInstalments()
        {
            IlPolicy();
            IlInstalments("IL_DOC_INSTALLMENTS_ALLOC_T");
            string page = Post("Reports/RenewalNotice/RenewalNotice.aspx", "OrgId", "1", "FromDate", "", "ToDate", "", "IsDocumentNo", "true",
                "DocReferenceNo", tag + "-REF", "InstallmentNo", "0", "Channel", "0", "SubProduct", "0", "Partner", "0", "TYPE", "");
            Assert.Contains("RenewalNoticeSec (2 rows)", page);
            Assert.Contains(tag + " Member", page);
            // Here the amount of instalment 3 is expected without a thousands separator.
            Assert.Contains("98766", page);
            // IlPolicy sets PAYMENT_MODE 'A', and the notice is expected to show it as Annually.
            Assert.Contains("Annually", page);
        }

        /// <summary>
        /// Organisation 2 gets the page's own message when the report is not set up for that
        /// organisation. No rows are inserted.
        /// </summary>
        [Fact]
        public void RenewalNoticeOfAnOrganisationWithoutTheReportShowsTheCodesMessage()
        {
            string page = Post("Reports/RenewalNotice/RenewalNotice.aspx", "OrgId", "2", "FromDate", "", "ToDate", "", "IsDocumentNo", "true",
                "DocReferenceNo", tag, "InstallmentNo", "0");
            Assert.Contains("Report Info not found in RDLC Table for Reports/RenewalNotice/RenewalNotice.aspx", page);
        }

        /// <summary>
        /// Posts the IlPolicy document fields plus OrgId. The letter's WL dataset is expected to
        /// hold the one policy row.
        /// </summary>
        [Fact]
        public void RenewalReminderShowsTheParticipant()
        {
            IlPolicy();
            string page = Post("Reports/RenewalReminderLetter/RenewalReminder.aspx", IlDocFields("OrgId", "1"));
            Assert.Contains("WL (1 row)", page);
            Assert.Contains(tag + "-REF", page);
            Assert.Contains(tag + "-MEM", page);
        }

        /// <summary>
        /// Each case posts a claim reference to a different letter, and the expected row count of
        /// the claim dataset differs per letter.
        /// </summary>
        [Theory]
        [InlineData("RequirementLetter/RequirementLetter.aspx", "RequirementLetter (2 rows)")]
        [InlineData("RequirementLetter_ClaimIntimation/RequirementLetter_ClaimIntimation.aspx", "RequirementLetter (1 row)")]
        [InlineData("Settlement_Letter/Settlement_LetterCl.aspx", "ClaimData (1 row)")]
        public void ClaimLetterShowsTheClaim(string report, string claimRows)
        {
            GroupPolicy();
            // The claim is application 30, number tag with reference tag-CLM, on policy tag-POL
            // for insured item 1, and its loss type is the tag. The requirement map lists two
            // documents for that loss type (codes n and n + 1). The claim's document rows mark n
            // as P and leave n + 1 with a null status.
            Run("insert into TK_CLAIM_INTIMATION_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, CLAIM_REFERENCE_NO, POLICY_NO, " +
                "INSURED_ID, EVENT_DATE, LOSS_TYPE, POLICY_HOLDER, ENDORSEMENT_NO, CLAIM_STATUS) values (1, 1, 30, '1', '" + tag + "', '2026', '" + tag + "-CLM', '" +
                tag + "-POL', 1, date '2026-05-05', '" + tag + "', '" + n + "', '0', 'I')",
                "insert into LT_DOCUMENT_REQUIREMENT_MAP_T (ORG_ID, APPLICATION_ID, DOC_REQUIREMENT_CODE, LOSS_TYPE_CODE, REQUIRED_DOCUMENT) values " +
                "(1, '30', '" + n + "', '" + tag + "', '" + tag + " Death certificate'), (1, '30', '" + (n + 1) + "', '" + tag + "', '" + tag + " Burial receipt')",
                "insert into TK_CLAIM_REQ_DOCUMENTS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, ATTACHMENT_CODE, STATUS) values " +
                "(1, 1, '30', 1, '" + tag + "', '2026', " + n + ", 'P'), (1, 1, '30', 1, '" + tag + "', '2026', " + (n + 1) + ", null)");

            // ClaimRefernceNo is spelled as the report page reads it.
            string page = Post("Reports/" + report, "OrgId", "1", "AppId", "30", "ClaimRefernceNo", tag + "-CLM");
            Assert.Contains(claimRows, page);
            Assert.Contains(tag + "-CLM", page);
            // The participant name comes from GroupPolicy's client row, reached through
            // POLICY_HOLDER n.
            Assert.Contains(tag + " Participant", page);
            // The settlement letter has no document dataset, so the two required documents are
            // checked only for the requirement letters.
            if (!report.StartsWith("Settlement"))
            {
                Assert.Contains("RequirementletterDocs (2 rows)", page);
                Assert.Contains(tag + " Burial receipt", page);
            }
        }

        /// <summary>
        /// Adds a transaction type n and two ceded allocation rows of the IlPolicy policy, then
        /// posts a date range around both transaction dates with the policy's Key.
        /// </summary>
        [Fact]
        public void RetakafulReportShowsTheCededAllocations()
        {
            IlPolicy();
            Run("insert into IL_ALLOC_TRANS_TYPE_T (ORG_ID, TYPE_CODE, TYPE_DESC) values (1, " + n + ", '" + tag + " Monthly')");
            // For i = 1 and 2: the allocation id is i, the transaction day is 1 followed by i (11
            // and 12), SUM_COVERED is i followed by 00000 (100000 and 200000), QUOTA_SHARE_SA is 0
            // and 100000, and QUOTA_SHARE_CONTRIBUTION is 24 followed by i (241 and 242).
            foreach (int i in new[] { 1, 2 })
                Run("insert into IL_DOC_ALLOC_DTL_REINS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ALLOCATION_TYPE, ALLOCATION_ID, SUB_SERIAL_NO, TRANSACTION_TYPE, RIDER_CODE, " +
                    "TRANSACTION_DATE, SUM_COVERED, RETENTION_SA, QUOTA_SHARE_SA, NET_RATE, NET_CONTRIBUTION, RETENTION_CONTRIBUTION, QUOTA_SHARE_CONTRIBUTION) " +
                    "values (1, 1, '13', 13, 1301, 'F', 'P', '" + tag + "', 'O', '2026', '1', '0', 1, " + i + ", 1, " + n + ", 0, date '2026-03-1" + i + "', " +
                    i + "00000, 100000, " + (i - 1) + "00000, 1.2, 300, 60, 24" + i + ")");

            // The dates are posted day-month-year with dashes, and ddlPolicies carries the full
            // reference key rather than the document number.
            string page = Post("Reports/Retakaful_RI_Report/RI_Report.aspx", "OrgId", "1", "ddlDateFrom", "01-03-2026", "ddlDateTo", "31-03-2026", "ddlPolicies", Key);
            Assert.Contains("Retakaful (2 rows)", page);
            Assert.Contains(tag + " Monthly", page);
            Assert.Contains("11-03-2026", page);
            // 242 is the quota share contribution of the second allocation row.
            Assert.Contains("242", page);
        }

        /// <summary>
        /// Both pages read the same query for employee n, payroll calendar n and pay period n + 1.
        /// Each case checks its own dataset and totals.
        /// </summary>
        [Theory]
        [InlineData("Salary/Salary.aspx", "GrossElements (2 rows)")]
        [InlineData("SalaryCertificate/SalaryCertificate.aspx", "PayrollperiodDS (1 row)")]
        public void SalaryReportShowsTheEmployeesPay(string report, string rows)
        {
            // Employee n gets an assignment whose location, grade, position and organisation are
            // all n. Pay elements n and n + 1 are gross (GROSSELEMENT 1) at 50000 and 20000, and
            // element n + 2 is an income tax of 3000 with GROSSELEMENT 0. All three entries fall
            // in period n + 1, and calendar n holds periods n and n + 1.
            Run("insert into EMPLOYEE (EMPLOYEEID, ORG_ID, EMPLOYEENUMBER, FIRSTNAME, MIDDLENAME, LASTNAME, DATEOFJOINING) values (" + n + ", 1, '" + tag + "', '" +
                tag + "', 'Q', 'Worker', date '2020-01-01')",
                "insert into LOCATIONS (ORG_ID, ID, NAME) values (1, '" + n + "', '" + tag + " Karachi')",
                "insert into GRADES (ORG_ID, GRADEID, NAME) values (1, '" + n + "', '" + tag + " Grade')",
                "insert into POSITION (ORG_ID, POSITIONID, POSITIONNAME) values (1, '" + n + "', '" + tag + " Officer')",
                "insert into ORGANIZATIONS (ORG_ID, ORGANIZATIONID, ORGANIZATIONNAME) values (1, " + n + ", '" + tag + " Dept')",
                "insert into ASSIGNMENTS (ORG_ID, ASSIGNMENTID, EMPLOYEEID, LOCATIONID, GRADEID, POSITIONID, ORGANIZATIONID, DATEFROM) values (1, '" + n + "', '" + n +
                "', '" + n + "', '" + n + "', '" + n + "', " + n + ", date '2020-01-01')",
                "insert into PAYELEMENTS (ORG_ID, ELEMENTID, ELEMENTNAME, REPORTINGNAME, CLASSIFICATION, GROSSELEMENT, PROCESSINGPERIORITY) values " +
                "(1, '" + n + "', 'basic', '" + tag + " Basic Pay', 1, 1, '1'), (1, '" + (n + 1) + "', 'house', '" + tag + " House Rent', 1, 1, '2'), " +
                "(1, '" + (n + 2) + "', 'income tax', '" + tag + " Income Tax', 2, 0, '3')",
                "insert into ELEMENTENTRIESDETAIL (ORG_ID, ELEMENTENTRIESDETAILID, ELEMENTID, EMPLOYEEID, PAYPERIODSDATESID, PAYROLLCALANDERID, PAYVALUE, ATTRIBUTE1, ATTRIBUTE13) " +
                "values (1, " + n + ", '" + n + "', '" + n + "', '" + (n + 1) + "', '" + n + "', 50000, 50000, null), (1, " + (n + 1) + ", '" + (n + 1) + "', '" + n + "', '" +
                (n + 1) + "', '" + n + "', 20000, 20000, null), (1, " + (n + 2) + ", '" + (n + 2) + "', '" + n + "', '" + (n + 1) + "', '" + n + "', 3000, null, 3000)",
                "insert into PAYTIMEPERIODSDATES (ORG_ID, PAYROLLCALANDERID, PAYPERIODSDATESID, PERIODNUMBER, STARTDATE, ENDDATE) values " +
                "(1, " + n + ", " + n + ", 1, date '2026-04-01', date '2026-04-30'), (1, " + n + ", " + (n + 1) + ", 2, date '2026-05-01', date '2026-05-31')");

            // PayRollReport is the calendar n, PeriodReport the second period n + 1, and
            // EmployeeReport the employee n; NetPayInWords is sent empty.
            string page = Get("Reports/" + report, "OrgId", "1", "PayRollReport", n.ToString(), "PeriodReport", (n + 1).ToString(), "EmployeeReport", n.ToString(),
                "SlipDateReport", "May-2026", "NetPayInWords", "");
            Assert.Contains(rows, page);
            // The name is built from FIRSTNAME (the tag), MIDDLENAME Q and LASTNAME Worker.
            Assert.Contains(tag + " Q Worker", page);
            if (report.StartsWith("Salary/"))
            {
                Assert.Contains(tag + " House Rent", page);
                // 67,000.00 matches the two gross elements, 50000 + 20000, less the 3000 of the
                // income tax element.
                Assert.Contains("67,000.00", page);
            }
            else
            {
                // 3000 is the income tax entry, written in words.
                Assert.Contains("Three Thousand", page);
                Assert.Contains("APR 2026", page);
            }
        }

        /// <summary>
        /// The lock-year rows carry no tag, so Dispose deletes them by these two verified dates,
        /// and both places must use the same values.
        /// </summary>
        [Fact]
        public void ShariahAuditHistoryShowsTheVerifiedYears()
        {
            Run("insert into xbrl.COMPANY_SETUP_LOCK_YEAR (VERIFIED_DATE) values (date '2091-03-17'), (date '2091-03-18')");
            // FD and TD are the from and to dates in year-month-day form and cover exactly the two
            // inserted rows.
            string page = Get("Reports/Shariah_Audit_Report_history/Shariah_Audit_Report_history.aspx", "FD", "2091-03-17", "TD", "2091-03-18");
            Assert.Contains("LyDS (2 rows)", page);
            Assert.Contains("18-Mar-2091", page);
        }

        /// <summary>
        /// Both report names are posted to the same GL report viewer with the same fields, changing
        /// only tn and the report file.
        /// </summary>
        [Theory]
        [InlineData("SubLedgerReport")]
        [InlineData("SLReportWithDimension")]
        public void SubLedgerReportShowsTheVoucherLines(string report)
        {
            // One approved JV voucher in fiscal year 2091 with a 700 debit line and a 700 credit
            // line. Each line has a sub-ledger row of SL type tag, with codes C1 and C2, whose
            // descriptions come from the sub-ledger accounts.
            Run("insert into GL_VOUCHER_HEADER_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, VOUCHER_DATE, VOUCHER_STATUS) values (1, 1, 'JV', '2091', '" +
                tag + "', date '2091-02-10', 'A')",
                "insert into GL_VOUCHER_DETAIL_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, DETAIL_SR_NO, COA_CODE, COST_CENTER_CODE, DEBIT_BASE_CURR, " +
                "CREDIT_BASE_CURR, ROW_DESCRIPTION) values (1, 1, 'JV', '2091', '" + tag + "', 1, '1301001', '01', 700, 0, '" + tag + " debit'), " +
                "(1, 1, 'JV', '2091', '" + tag + "', 2, '1301101', '01', 0, 700, '" + tag + " credit')",
                "insert into GL_SUB_LEDGER_DETAIL_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, DETAIL_SR_NO, SL_TYPE, SL_CODE, DEBIT_BASE_CURR, " +
                "CREDIT_BASE_CURR) values (1, 1, 'JV', '2091', '" + tag + "', 1, '" + tag + "', 'C1', 700, 0), (1, 1, 'JV', '2091', '" + tag + "', 2, '" + tag + "', 'C2', 0, 700)",
                "insert into GL_SUBLEDGER_ACCOUNTS (ORG_ID, SL_TYPE, SL_CODE, SL_DESC) values (1, '" + tag + "', 'C1', '" + tag + " One'), (1, '" + tag + "', 'C2', '" + tag + " Two')");

            // The fields of Reports/SubLedgerReport/<report>.aspx, posted to the GL report viewer it opens.
            string page = Post("Reports/GLReportViewer.aspx", "o", "1", "p17", "1", "p19", "api/CommonParamsGL/GetSLReportWithDimension", "tn", report,
                "OrgName", "", "ReportName", "~/Reports/SubLedgerReport/" + report + ".rdlc", "p2", "8", "p1", "2091", "p3", "01/01/2091", "p4", "31/12/2091",
                "p7", tag, "p5", "0", "p6", "", "p8", "1", "p9", "1", "p18", "", "p20", "01", "p21", "01", "p22", "1301001", "p23", "1301999");
            // One row per voucher line. The dataset is named after the report posted in tn.
            Assert.Contains(report + " (2 rows)", page);
            Assert.Contains(tag + " One", page);
            Assert.Contains(tag + " credit", page);
            // The voucher's status 'A' is expected to appear as Approved.
            Assert.Contains("Approved", page);
        }

        /// <summary>
        /// Sends the same viewer fields with p1 empty and no account range, and expects the page's
        /// own message asking for a fiscal year.
        /// </summary>
        [Fact]
        public void SubLedgerReportWithoutAFiscalYearShowsTheCodesMessage()
        {
            // Posts directly rather than through Post, and reads the body without checking the
            // status code.
            string page = http.PostAsync("Reports/GLReportViewer.aspx", new FormUrlEncodedContent(new Dictionary<string, string> {
                { "o", "1" }, { "p17", "1" }, { "p19", "api/CommonParamsGL/GetSLReportWithDimension" }, { "tn", "SubLedgerReport" }, { "OrgName", "" },
                { "ReportName", "~/Reports/SubLedgerReport/SubLedgerReport.rdlc" }, { "p2", "8" }, { "p1", "" }, { "p3", "01/01/2026" }, { "p4", "31/12/2026" },
                { "p7", "0" }, { "p5", "0" }, { "p6", "" }, { "p8", "1" }, { "p9", "1" }, { "p18", "" } })).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("Please Select Fiscal Year", page);
        }

        /// <summary>
        /// Inserts nothing, so the one row comes from whatever the database already holds for this
        /// report.
        /// </summary>
        [Fact]
        public void SubmittedBusinessShowsItsDataSet()
        {
            Assert.Contains("SubmitBusiness (1 row)", Host.OpenPage(http, "Reports/SubmittedBusiness/SubmittedBusinessRe.aspx"));
        }

        /// <summary>
        /// Both certificates read the same settlement. The plain certificate is expected to show
        /// SETT_AMOUNT 55555, and the IL certificate NET_SETTLEMENT_AMOUNT 54321.
        /// </summary>
        [Theory]
        [InlineData("SurrenderCertificate/SurrenderCertificate.aspx", "55555")]
        [InlineData("SurrenderCertificateIL/SurrenderCertificateIL.aspx", "54321")]
        public void SurrenderCertificateShowsTheSettlement(string report, string amount)
        {
            IlPolicy();
            // The two instalments go into both the plain and the allocation instalment tables.
            IlInstalments("IL_DOC_INSTALLMENTS_T");
            IlInstalments("IL_DOC_INSTALLMENTS_ALLOC_T");
            // Settlement n is tied to the policy through PMD_REF_NO_KEY = Key, which Dispose also
            // uses to delete it.
            Run("insert into IL_DOC_SETTLEMENT_HD_T (ORG_ID, BRANCH_ID, SETT_NO, PMD_REF_NO_KEY, SETT_DATE, SETT_AMOUNT, NET_SETTLEMENT_AMOUNT) values (1, 1, " + n +
                ", '" + Key + "', date '2026-06-01', 55555, 54321)");
            // SettNo and DocRefNoKey are the settlement number and the policy's reference key.
            string page = Post("Reports/" + report, "OrgId", "1", "BranchId", "1", "SettNo", n.ToString(), "DocRefNoKey", Key);
            Assert.Contains("WL (1 row)", page);
            Assert.Contains(tag + "-REF", page);
            // The settlement date, in day, short month and year form.
            Assert.Contains("01-Jun-2026", page);
            Assert.Contains(amount, page);
        }

        /// <summary>
        /// Partner n has branch n + 1 (active Y) and branch n + 2 (active N). Agent n is linked
        /// only to branch n + 1, yet both branches are expected as rows.
        /// </summary>
        [Fact]
        public void TaggingReportShowsThePartnersBranches()
        {
            Run("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME, IS_PARTNER) values (1, " + n + ", '" + tag + " Partner', 1)",
                "insert into AM_PARTNER_BRANCHES_T (ORG_ID, PARTNER_ID, PARTNER_BRANCH_ID, PARTNER_BRANCH_NAME, BRANCH_MANUAL_CODE, ACTIVE) values " +
                "(1, " + n + ", " + (n + 1) + ", '" + tag + " Branch A', 'A1', 'Y'), (1, " + n + ", " + (n + 2) + ", '" + tag + " Branch B', 'B1', 'N')",
                "insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME, FIRST_NAME, LAST_NAME) values (1, " + n + ", '" + tag + "', '" + tag + " Agent', '" + tag + "', 'RM')",
                "insert into AM_AGENT_PARTNER_BRANCHES_T (ORG_ID, AGENT_ID, PARTNER_ID, BRANCH_ID) values (1, " + n + ", " + n + ", " + (n + 1) + ")");
            // 5thPillarRegion is sent empty, so only the partner selects the rows.
            string page = Post("Reports/TaggingReport/TaggingReport.aspx", "OrgId", "1", "Partner", n.ToString(), "5thPillarRegion", "");
            Assert.Contains("TaggingReport (2 rows)", page);
            Assert.Contains(tag + " Branch A", page);
            Assert.Contains(tag + " Branch B", page);
            // The agent's FIRST_NAME (the tag) and LAST_NAME RM joined by a space.
            Assert.Contains(tag + " RM", page);
        }
    }
}
