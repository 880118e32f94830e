/*
 * Integration tests that drive report pages and Reports Web API routes end to end: each test
 * writes its own rows with raw SQL, requests a page or route, and checks the returned HTML, JSON,
 * PDF or workbook for values only those rows carry. xUnit builds a new instance of the class for
 * every test and calls Dispose after it, so the tag and number key drawn in the field initialisers
 * belong to one test and its cleanup alone. Sql and Report replace the {T} and {N} placeholders in
 * SQL and form values with that tag and number, so inserts, requests and the Dispose deletes all
 * use the same keys. Page requests share one page client, API calls open a bearer client per test,
 * and the proposal test also removes rows the application creates under its own numbers.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The report pages of Reports/ADNTPSS to Reports/BulkPrintingPROR, opened signed in through the host that start.sh
    /// runs (application 34, Reports): each parameter page shows its form, and each report shows the rows the test
    /// inserted (tagged, deleted again in Dispose) for the parameters its parameter page (or calling screen) sends.
    /// Its illustrations and proposals take the next free numbers of organisation 1: it shares the proposals' collection.
    /// </summary>
    [Collection("Individual life proposals")]
    public class ReportsAToBulkTests : IDisposable
    {
        /// <summary>
        /// One page client serves every page request of the single test this instance runs. The API
        /// tests do not use it: each opens its own bearer client inside a using block.
        /// </summary>
        readonly HttpClient http = Host.PageClient(34);
        // Test rows carry this tag in their text keys; number keys start at n, an Int32 as the code's ids (max + 1) are.
        readonly string tag = "G1T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        /// <summary>
        /// Next returns an int from 100000000 to 199999999, and multiplying by 10L gives a long
        /// from 1000000000 to 1999999990, still below Int32.MaxValue. Because n always ends in 0,
        /// the keys n + 1 to n + 9 that tests use never equal another instance's n. n / 10 gives
        /// back the drawn int: for a draw of 123456789, n is 1234567890 and n / 10 is 123456789.
        /// </summary>
        readonly long n = new Random().Next(100000000, 200000000) * 10L;

        /// <summary>
        /// Runs after every test, passed or failed, and removes what the test inserted: text keys
        /// are matched by the tag prefix, number keys by n or n / 10. A table that a given test
        /// never touched simply loses no rows, so this one list serves every test in the class.
        /// Rows keyed by numbers the application assigns itself are removed in the proposal test's
        /// finally block instead.
        /// </summary>
        public void Dispose()
        {
            // A quoted LIKE pattern for any value that begins with the tag, such as the tag
            // followed by -POL, -REF1 or " Client". The trailing % is what lets one pattern match
            // every suffixed key.
            string t = "'" + tag + "%'";
            // The GEN_PARAM tables are cleaned twice. The first pair deletes setup n / 10 under
            // application 13, which is the bundle test's attachment type. The second pair deletes
            // everything under application id n / 10, which is the advice inquiry test's private
            // application. AGENT_ID is compared as quoted text and TRANSFER_ID as a bare number,
            // matching how each test inserts them.
            foreach (string sql in new[] {
                "delete from TK_DOC_HEADER_T where DOCUMENT_NO like " + t,
                "delete from GLAS_CLIENT_SETUP_T where CLIENT_DESC like " + t,
                "delete from GLAS_CLIENT_CONTACTPERSON_T where CONTACT_NAME like " + t,
                "delete from GLAS_CLIENT_BUS_UNIT_T where BUS_UNIT_DESC like " + t,
                "delete from ENTITY_ADDRESS_T where ADDRESS1 like " + t,
                "delete from DOC_PRINTING_DOC_MAPPING_T where PERSON_NAME like " + t,
                "delete from GLAS_DOC_INSURED_ITEMS_T where DOCUMENT_NO like " + t,
                "delete from GLAS_DOC_ITEM_INSTALLMENTS_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_HEADER_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_ADDRESS_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_CLIENT_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_CLIENT_ANNX_04_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_INSTALLMENTS_T where DOCUMENT_NO like " + t,
                "delete from TK_ILLUSTRATIONHD_POS where DOC_REFERENCE_NO like " + t,
                "delete from AM_AGENT_T where AGENT_NAME like " + t,
                "delete from AM_PARTNER_T where PARTNER_NAME like " + t,
                "delete from AM_AGENT_DESIGNATION_T where AGENT_ID = '" + n + "'",
                "delete from AM_AGENT_CHANNEL_MODEL_T where AGENT_ID = '" + n + "'",
                "delete from AM_AGENT_TRANSFER_T where TRANSFER_ID = " + n,
                "delete from AM_AGENT_TRANSFER_REASON_T where REASON_SUBJECT like " + t,
                "delete from AM_TRANSFER_DOC_DETAIL_T where DOC_REF_NO like " + t,
                "delete from CHART_OF_ACCOUNT_GL_T where COA_DESC like " + t,
                "delete from GL_ADVICE_HEADER_T where ADVICE_NO like " + t,
                "delete from GL_ADVICE_DETAIL_T where ADVICE_NO like " + t,
                "delete from GL_ADVICE_SUB_LEDGER_T where ADVICE_NO like " + t,
                "delete from EMPLOYEE where EMPLOYEENUMBER like " + t,
                "delete from HR_EMPLOYEE_ATTENDANCE_T where EMP_ID like " + t,
                "delete from GLAS_DOC_INSTALLMENTS_T where DOCUMENT_NO like " + t,
                "delete from GLAS_DOC_ITEM_BENEFIT_INSTMT_T where DOCUMENT_NO like " + t,
                "delete from GLAS_DOC_INSURED_BENEFIT_T where DOCUMENT_NO like " + t,
                "delete from GLAS_DOC_BENEFIT_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_ALLOC_DTL_COMM_T where DOCUMENT_NO like " + t,
                "delete from IL_COMM_CYCLE_DETAIL where DOCUMENT_NO like " + t,
                "delete from IL_DOC_INSTALLMENTS_ALLOC_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_ALLOC_DTL_REINS_T where DOCUMENT_NO like " + t,
                "delete from IL_ALLOC_TRANS_TYPE_T where TYPE_DESC like " + t,
                "delete from IL_DOC_SETTLEMENT_HD_T where PMD_REF_NO like " + t,
                "delete from GL_VOUCHER_HEADER_T where VOUCHER_NO like " + t,
                "delete from GL_VOUCHER_DETAIL_T where VOUCHER_NO like " + t,
                "delete from TICKET_T where TICKET_REF_NO like " + t,
                "delete from TKT_RESPONSIBLE_DEPT_T where DEPT_NAME like " + t,
                "delete from TKT_RESP_DEPT_ISM_T where ISM_DESC like " + t,
                "delete from DOC_PRINTING_SETUP_T where DOC_PRINTING_DESC like " + t,
                "delete from IL_RPT_BUNDLE_T where BUNDLE_ID = " + n / 10,
                "delete from IL_BUNDLE_ATTACHEMENT_T where BUNDLE_ID = " + n / 10,
                "delete from GEN_PARAM_SETUP_DTL_T where APPLICATION_ID = 13 and SETUP_ID = " + n / 10,
                "delete from GEN_PARAM_SETUPHD_T where APPLICATION_ID = 13 and SETUP_ID = " + n / 10,
                "delete from GEN_PARAM_SETUP_DTL_T where APPLICATION_ID = " + n / 10,
                "delete from GEN_PARAM_SETUPHD_T where APPLICATION_ID = " + n / 10,
                "delete from GL_BANK_SETUP_T where BANK_NAME like " + t,
                "delete from GL_BANK_BRANCH_SETUP_T where BRANCH_NAME like " + t,
                "delete from GL_BANK_ACCOUNT_T where ACCOUNT_TITLE like " + t,
                "delete from PROVISIONAL_RECEIPT_HEADER_T where PR_REF_NO like " + t,
                "delete from PROVISIONAL_RECEIPT_DETAIL_T where DOCUMENT_NO like " + t,
                "delete from IL_PR_HEADER_T where PR_REF_NO like " + t,
                "delete from IL_PR_DETAIL_T where DOCUMENT_NO like " + t,
                "delete from PF_RISK_PROFILE_FACTOR_T where FACTOR_DESC like " + t,
                "delete from PF_RISK_PROF_QUESTION_SETUP_T where QUESTION_DESC like " + t,
                "delete from CHECKLIST_ANSWERS_T where CHECKLIST_KEY like " + t })
                Db.Execute(sql);
            http.Dispose();
        }

        /// <summary>Runs the SQL with {T} as the tag and {N} as the first number key.</summary>
        void Sql(string sql)
        {
            // Substitution is plain text replacement, so the caller writes the quotes: '{T}
            // Client' becomes a string literal and {N} a bare number such as 1234567890. An offset
            // such as n + 1 is either concatenated by the caller in C# or written as "{N} + 1" for
            // the database to add.
            Db.Execute(sql.Replace("{T}", tag).Replace("{N}", n.ToString()));
        }

        /// <summary>Opens a report page as its parameter page does: fields in the query string, or posted as a form.</summary>
        string Report(string path, bool post, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            // Fields come as alternating names and values, for example "OrgId", "1", "TransferId",
            // "{N}". An odd count makes fields[i + 1] throw IndexOutOfRangeException, and a
            // repeated name keeps its last value because the indexer overwrites. Only values get
            // the {T} and {N} substitution, never names. Calling with no fields sends an empty
            // set.
            for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1].Replace("{T}", tag).Replace("{N}", n.ToString());
            string html = Host.OpenReport(http, path, form, post);
            // Every report request stops here if the page answered with a JSON error status. A
            // test that expects such an error, like the missing basic benefit one, therefore has
            // to post on its own.
            Assert.DoesNotContain("\"status\":\"error\"", html);
            return html;
        }

        /// <summary>
        /// Supplies eighteen cases to PageShowsItsForm, each a page path relative to Reports/
        /// paired with a marker its HTML must contain. The first seven are parameter pages and must
        /// carry a data-open attribute pointing into Reports/. The other eleven must render a
        /// posted form by themselves.
        /// </summary>
        public static IEnumerable<object[]> Pages()
        {
            foreach (string p in new[] {
                "AgingReport/AgingParam.aspx", "AMLParamLetter/AMLParamLetterParam.aspx", "AgencyReports/rpt_AgencyReportParameter.aspx",
                "AgentAptLetter/AgentAptLetterParam.aspx", "BillDetailStatement/BillDetailParam.aspx", "BillingStatement/BillingStatementParam.aspx",
                "BulkPrintingPROR/BulkPROR_Parameter.aspx" })
                yield return new object[] { p, "data-open=\"Reports/" };
            // report pages with a menu entry of their own that show without a posted form
            foreach (string p in new[] {
                "AMLLetter/AMLLetterWelcome.aspx", "AMLLetter/AMLLetter.aspx", "AMLLetterNew/AMLLetterNew.aspx",
                "AgentWiseBusinessReport/AgentWiseBusiness.aspx", "ApologyLetter/ApologyLetter.aspx", "AttendanceReport/AttendanceReport.rdlc.aspx",
                "BankRevenue/BankRevenue.rdlc.aspx", "BanksRevenue/BankRevenue.rdlc.aspx", "BillSummary/BillSummary.aspx",
                "BranchWiseBussiness/Branch_Wise_Bussiness.rdlc.aspx", "BranchWiseCommissionCirculation/Branch_Wise_Commission_Circulation.aspx" })
                yield return new object[] { p, "<form method=\"post\"" };
        }

        [Theory]
        [MemberData(nameof(Pages))]
        public void PageShowsItsForm(string page, string form)
        {
            // Runs once for each case from Pages; the Reports/ prefix is added here, so Pages
            // lists its paths relative to that folder.
            Assert.Contains(form, Host.OpenPage(http, "Reports/" + page));
        }

        /// <summary>
        /// Both older AML letters are reached by the TK header's document reference and the
        /// organisation. They find the client through PPS_PARTY_CODE n, the same number used as
        /// client code, contact client code and address entity code.
        /// </summary>
        [Fact]
        public void AmlLettersShowTheClient()
        {
            Sql("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC) values (1, {N}, '{T} Client')");
            // GDH_DOC_REFERENCE_NO holds '{T}-REF', the r value the first two letters receive.
            // MASTER_REF_NO '{T}-POL' is what AMLParamLetter is posted with. Both suffixes keep
            // the rows under the Dispose tag pattern.
            Sql("insert into TK_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, DOCUMENT_TYPE, DOCUMENT_NO, MASTER_REF_NO, GDH_DOC_REFERENCE_NO, " +
                "PPS_PARTY_CODE, ISSUE_COUNT, ENDORSEMENT_NO, GDH_ISSUE_DATE) values (1, 1, 1, 'P', '{T}', '{T}-POL', '{T}-REF', {N}, 1, 0, date '2024-01-05')");
            Sql("insert into GLAS_CLIENT_CONTACTPERSON_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, CONTACT_NAME, DESIGNATION, CONTACT_TYPE, CATEGORY) " +
                "values (1, {N}, {N}, '{T} Contact', 'Manager', 'P', 'P')");
            // Two addresses for code n, one for each entity type. The CLT street must appear in
            // the first two letters and the CLTBR branch street in AMLLetterNew. "{T} Street" is
            // not a substring of "{T} Branch Street", so the two asserts cannot satisfy each
            // other.
            Sql("insert into ENTITY_ADDRESS_T (ORG_ID, ENTITY_TYPE, ENTITY_CODE, ADDRESS1) values (1, 'CLT', {N}, '{T} Street'), (1, 'CLTBR', {N}, '{T} Branch Street')");
            // A signer mapping for document type 'P', matching the header's DOCUMENT_TYPE. Nothing
            // asserts on it, and its tagged PERSON_NAME lets Dispose find it.
            Sql("insert into DOC_PRINTING_DOC_MAPPING_T (ORG_ID, DOCTYPE_CODE, PERSON_NAME, DESIGNATION) values (1, 'P', '{T} Signer', 'CEO')");
            foreach (string page in new[] { "AMLLetter/AMLLetterWelcome.aspx", "AMLLetter/AMLLetter.aspx" })
            {
                // Sent as a query string. "ClientDetailsDS (" checks only that the data set is
                // present and leaves its row count open.
                string html = Report("Reports/" + page, false, "r", "{T}-REF", "o", "1");
                Assert.Contains("ClientDetailsDS (", html);
                Assert.Contains(tag + " Client", html);
                Assert.Contains(tag + " Street", html);
            }
            // The same two fields, in the other order. AMLLetterNew must show the policy's master
            // reference and the branch street.
            string letter = Report("Reports/AMLLetterNew/AMLLetterNew.aspx", false, "o", "1", "r", "{T}-REF");
            Assert.Contains(tag + "-POL", letter);
            Assert.Contains(tag + " Branch Street", letter);
            // Posted as a form with EndorsementNo "All" and AMLTYPE "C". Exactly one RenewalLetter
            // row must come back for the tagged master reference.
            string param = Report("Reports/AMLParamLetter/AMLParamLetter.aspx", true, "OrgId", "1", "AppId", "1", "MasterRef", "{T}-POL",
                "IC", "1", "EndorsementNo", "All", "AMLTYPE", "C");
            Assert.Contains("RenewalLetter (1 row)", param);
            Assert.Contains(tag + "-POL", param);
        }

        /// <summary>
        /// One advice with status 'A', two balanced lines of 100 and one sub-ledger line. It is
        /// read first under application 8, then under a private application whose setup gives the
        /// status and the sub-ledger type their own descriptions.
        /// </summary>
        [Fact]
        public void AdviceInquiryShowsTheAdviceLines()
        {
            Sql("insert into CHART_OF_ACCOUNT_GL_T (ORG_ID, COA_CODE, COA_DESC) values (1, '{T}', '{T} Account')");
            Sql("insert into GL_ADVICE_HEADER_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, ADVICE_DATE, ADVICE_STATUS, ADVICE_DESCRIPTION) " +
                "values (1, 1, 'SP', '2024', '{T}', date '2024-05-01', 'A', '{T} Advice')");
            Sql("insert into GL_ADVICE_DETAIL_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, DETAIL_SR_NO, COST_CENTER_CODE, COA_CODE, " +
                "ROW_DESCRIPTION, DEBIT_BASE_CURR, CREDIT_BASE_CURR) values (1, 1, 'SP', '2024', '{T}', 1, '01', '{T}', '{T} Debit line', 100, 0), " +
                "(1, 1, 'SP', '2024', '{T}', 2, '01', '{T}', '{T} Credit line', 0, 100)");
            Sql("insert into GL_ADVICE_SUB_LEDGER_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, SL_SR_NO, COST_CENTER_CODE, COA_CODE, " +
                "SL_TYPE, SL_CODE, SL_DESCRIPTION, DEBIT_BASE_CURR, CREDIT_BASE_CURR) values (1, 1, 'SP', '2024', '{T}', 1, '01', '{T}', 'AGT', '7', '{T} Sub-ledger line', 100, 0)");
            string html = Report("Reports/AdviceInquiry/AdviceInquery.aspx", true, "OrgId", "1", "BranchId", "1", "FISCAL_YEAR", "2024",
                "ADVICE_NO", "{T}", "ADVICE_TYPE", "SP", "AppId", "8", "Params", "Title=Advice");
            // Three rows: the two detail lines and the sub-ledger line, all keyed by the tagged
            // advice number.
            Assert.Contains("AInquiryDS (3 rows)", html);
            Assert.Contains(tag + " Debit line", html);
            Assert.Contains(tag + " Credit line", html);
            Assert.Contains(tag + " Sub-ledger line", html);
            // Under application 8, status 'A' must be shown with the text Approved.
            Assert.Contains("Approved", html);
            // another application's advice statuses and sub-ledger types name the sub-ledger line too
            Sql("insert into GEN_PARAM_SETUPHD_T (ORG_ID, APPLICATION_ID, SETUP_ID, SETUP_NAME, ACTIVE) values (1, " + n / 10 + ", 1, 'ADVICE STATUS', 'Y'), " +
                "(1, " + n / 10 + ", 2, 'SUBLEDGER TYPE', 'Y')");
            // Status code 3 with abbreviation 'A' matches the header's ADVICE_STATUS, and
            // abbreviation 'AGT' matches the sub-ledger row's SL_TYPE. The page must therefore
            // take both descriptions from this application's rows.
            Sql("insert into GEN_PARAM_SETUP_DTL_T (ORG_ID, APPLICATION_ID, SETUP_ID, CODE, ABBREVIATION, DESCRIPTION, ACTIVE) values " +
                "(1, " + n / 10 + ", 1, 3, 'A', '{T} Approved', 'Y'), (1, " + n / 10 + ", 2, 1, 'AGT', '{T} Agent type', 'Y')");
            html = Report("Reports/AdviceInquiry/AdviceInquery.aspx", true, "OrgId", "1", "BranchId", "1", "FISCAL_YEAR", "2024",
                "ADVICE_NO", "{T}", "ADVICE_TYPE", "SP", "AppId", (n / 10).ToString(), "Params", "Title=Advice");
            Assert.Contains("AInquiryDS (3 rows)", html);
            Assert.Contains(tag + " Sub-ledger line", html);
            Assert.Contains(tag + " Agent type", html);
            // The bare >Approved< cell must be gone. The status now reads "{T} Approved", which
            // still contains the word but not directly between tags.
            Assert.DoesNotContain(">Approved<", html);
        }

        /// <summary>
        /// Agent n reports to supervisor n + 1, and both names are tagged. The designation and
        /// channel model rows tie agent n to partner n, channel 1 and model 1, the four values the
        /// letter is posted with; the channel field is named Channal, as sent.
        /// </summary>
        [Fact]
        public void AgentAppointmentLetterShowsTheAgent()
        {
            Sql("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME) values (1, '{N}', 'AGT-{N}', '{T} Agent'), (1, '" + (n + 1) + "', 'AGT-S', '{T} Supervisor')");
            Sql("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME) values (1, {N}, '{T} Partner')");
            Sql("insert into AM_AGENT_DESIGNATION_T (ORG_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID, SUPERVISOR_ID) values (1, '{N}', {N}, 1, 1, '" + (n + 1) + "')");
            Sql("insert into AM_AGENT_CHANNEL_MODEL_T (ORG_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID, JOINING_DATE) values (1, '{N}', {N}, 1, 1, date '2024-02-01')");
            string html = Report("Reports/AgentAptLetter/AgentAptLetter.aspx", true, "Agent", "{N}", "Partner", "{N}", "Channal", "1", "Model", "1");
            Assert.Contains("AgentAgtLetter (1 row)", html);
            Assert.Contains(tag + " Agent", html);
            Assert.Contains(tag + " Partner", html);
            // The channel model's joining date must appear as day, month and year separated by
            // dashes.
            Assert.Contains("01-02-2024", html);
        }

        /// <summary>
        /// Transfer n moves agent n's policy '{T}-POL' to agent n + 1 for reason n. The IL header
        /// and client rows give the letter the policy's participant, under client code n.
        /// </summary>
        [Fact]
        public void AgentTransferLetterShowsTheTransfer()
        {
            Sql("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME) values (1, '{N}', 'AGT-OLD', '{T} Old Agent'), (1, '" + (n + 1) + "', 'AGT-NEW', '{T} New Agent')");
            Sql("insert into AM_AGENT_TRANSFER_REASON_T (ORG_ID, CODE, REASON_SUBJECT) values (1, {N}, '{T} Reason')");
            // TRANSFER_ID, AGENT_ID and TRANSFER_REASON all take n, so one number links the
            // transfer to the old agent and to the reason row.
            Sql("insert into AM_AGENT_TRANSFER_T (ORG_ID, TRANSFER_ID, AGENT_ID, TRANSFER_REASON, TRANSFER_DATE) values (1, {N}, {N}, {N}, date '2024-03-01')");
            // TRANSFER_TO_AGENT holds n + 1 as text: the new agent, whose name must appear beside
            // the old one.
            Sql("insert into AM_TRANSFER_DOC_DETAIL_T (ORG_ID, TRANSFER_ID, DOC_REF_NO, DOC_TYPE, TRANSFER_TO_AGENT) values (1, {N}, '{T}-POL', 'P', '" + (n + 1) + "')");
            Sql("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, CLIENT_CODE) values (1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', '{T}-POL', {N})");
            Sql("insert into IL_DOC_CLIENT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, CLIENT_CODE, CLIENT_DESC) values (1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', '{N}', '{T} Participant')");
            // Only the organisation and the transfer id are posted; everything the letter shows
            // has to be reached through transfer n.
            string html = Report("Reports/AgentTransferLetters/AgentTransferLetters.aspx", true, "OrgId", "1", "TransferId", "{N}");
            Assert.Contains("AgentTransferLetters (1 row)", html);
            Assert.Contains(tag + "-POL", html);
            Assert.Contains(tag + " Old Agent", html);
            Assert.Contains(tag + " New Agent", html);
            Assert.Contains(tag + " Participant", html);
        }

        /// <summary>Two policies of a tagged agent and partner (with a branch), the second one posted.</summary>
        void InsertIlPolicies()
        {
            Sql("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME) values (1, '{N}', 'AGT-{N}', '{T} Agent')");
            Sql("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME) values (1, {N}, '{T} Partner')");
            // Document '{T}-1' is an unposted quotation, type 'Q', with basic contribution 1000.
            // Document '{T}-2' is a policy, type 'P', posted 'Y', with 2000. Both belong to agent
            // n and partner n.
            Sql("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, AGENT_ID, PARTNER_ID, POSTING_TAG, BASIC_CONTRIBUTION) values " +
                "(1, 1, '1', 1, 1, 'F', 'Q', 'O', '2024', '{T}-1', '1', '0', {N}, {N}, null, 1000), (1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}-2', '1', '0', {N}, {N}, 'Y', 2000)");
        }

        [Fact]
        public void AgentWiseBusinessShowsTheAgentsPolicies()
        {
            InsertIlPolicies();
            // Sent with no fields at all. Only the data set's presence and the tagged agent's name
            // are checked.
            string html = Report("Reports/AgentWiseBusinessReport/AgentWiseBusiness.aspx", false);
            Assert.Contains("AgentwiseDT (", html);
            Assert.Contains(tag + " Agent", html);
        }

        [Fact]
        public void BranchWiseBusinessShowsThePartnersPolicies()
        {
            InsertIlPolicies();
            string html = Report("Reports/BranchWiseBussiness/Branch_Wise_Bussiness.rdlc.aspx", false);
            Assert.Contains("Branch_Wise_Bussiness (", html);
            Assert.Contains(tag + " Partner", html);
            // No inserted row carries this date, so the page must print it without any posted
            // field.
            Assert.Contains("01-JAN-2023", html);
        }

        [Fact]
        public void BranchWiseCommissionCirculationShowsItsPeriod()
        {
            // No rows are inserted. The page must show its own title and the period end it prints
            // without any field.
            string html = Report("Reports/BranchWiseCommissionCirculation/Branch_Wise_Commission_Circulation.aspx", false);
            Assert.Contains("Branch_Wise_Commission_Circulation", html);
            Assert.Contains("31-JAN-2023", html);
        }

        /// <summary>
        /// Two documents of client n that differ only in number and references. Posting the full
        /// key of '{T}' must show its master reference but never '{T}-OTHER', so each page has to
        /// filter by document, not by client alone.
        /// </summary>
        [Fact]
        public void AnnexturesShowTheDocument()
        {
            Sql("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, DOC_REFERENCE_NO, CLIENT_CODE) values " +
                "(1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', '{T}-POL', '{T}-DOC', {N}), (1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}-X', '1', '0', '{T}-OTHER', '{T}-DOC2', {N})");
            // Annexture01 and Annexture04 receive the same posted key and are checked the same
            // way.
            foreach (string page in new[] { "Annexture01", "Annexture04" })
            {
                // No row holds "{T} Owner", so its appearance shows the page prints the posted
                // MEMBER value.
                string html = Report("Reports/AnnextureReport/" + page + ".aspx", true, "OrgId", "1", "CLIENT_CODE", "{N}", "MEMBER", "{T} Owner",
                    "ORG_ID", "1", "BRANCH_ID", "1", "DOCUMENT_YEAR", "2024", "DOCUMENT_TYPE", "P", "SUB_PRODUCT_CODE", "1", "MAIN_PRODUCT_CODE", "1",
                    "TAKAFUL_TYPE", "F", "RECORD_TYPE", "O", "APPLICATION_ID", "1", "ISSUE_COUNT", "1", "ENDORSEMENT_NO", "0", "DOCUMENT_NO", "{T}");
                Assert.Contains(tag + "-POL", html);
                Assert.Contains(tag + " Owner", html);
                Assert.DoesNotContain(tag + "-OTHER", html);
            }
            // Annexture02: the document's annexure row, with the application number of its document
            Sql("insert into IL_DOC_CLIENT_ANNX_04_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO) values (1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0')");
            string annexure = Report("Reports/AnnextureReport/Annexture02.aspx", true, "OrgId", "1", "CLIENT_CODE", "{N}", "ORG_ID", "1", "BRANCH_ID", "1",
                "DOCUMENT_YEAR", "2024", "DOCUMENT_TYPE", "P", "SUB_PRODUCT_CODE", "1", "MAIN_PRODUCT_CODE", "1", "TAKAFUL_TYPE", "F", "RECORD_TYPE", "O",
                "APPLICATION_ID", "1", "ISSUE_COUNT", "1", "ENDORSEMENT_NO", "0", "DOCUMENT_NO", "{T}");
            Assert.Contains("Annexture02 (1 row)", annexure);
            // "{T}-DOC" is the DOC_REFERENCE_NO of the posted document.
            Assert.Contains(tag + "-DOC", annexure);
        }

        /// <summary>
        /// The header's illustration reference '{T}-ILL' leads to the illustration row that holds
        /// the member's three name parts. PAYER_SAME_TAG on the header is 'Y'.
        /// </summary>
        [Fact]
        public void ApologyLetterShowsTheMember()
        {
            Sql("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, " +
                "ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, DOC_REFERENCE_NO, PAYER_SAME_TAG, ILLUSTRATION_REF_NO) values " +
                "(1, 1, '1', 1, 1, 'F', 'P', '{T}', '1', '0', '{T}-POL', '{T}-DOC', 'Y', '{T}-ILL')");
            // Two client addresses on the document, of which only the first has CORRESPONDENCE_TAG
            // 'Y'. "{T} Old Street" does not contain "{T} Street", so the later assert can only be
            // met by the correspondence address.
            Sql("insert into IL_DOC_ADDRESS_T (ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, " +
                "ADDRESS_DESCRIPTION, CORRESPONDENCE_TAG, ENTRY_TYPE) values (1, 1, 1, 1, 'F', 'P', '{T}', '{T} Street', 'Y', 'CL'), (1, 1, 1, 1, 'F', 'P', '{T}', '{T} Old Street', 'N', 'CL')");
            Sql("insert into TK_ILLUSTRATIONHD_POS (ORG_ID, DOC_REFERENCE_NO, NAME1, MIDDLE_NAME1, LAST_NAME1) values (1, '{T}-ILL', '{T}', 'Apology', 'Member')");
            // Sent as a query string, with DocRef and MasterRef naming the document's two
            // references.
            string html = Report("Reports/ApologyLetter/ApologyLetter.aspx", false, "OrgId", "1", "BranchID", "1", "APPLICATION_ID", "1",
                "ISSUE_COUNT", "1", "DocRef", "{T}-DOC", "EndorsementNo", "0", "MasterRef", "{T}-POL");
            Assert.Contains("PolicyAdminLetter (1 row)", html);
            Assert.Contains(tag + " Street", html);
            // The tag, "Apology" and "Member" must appear joined by single spaces, in first,
            // middle and last order.
            Assert.Contains(tag + " Apology Member", html);
        }

        [Fact]
        public void AttendanceReportShowsTheEmployeesDays()
        {
            // The employee is found by EMPLOYEEID n, the EmpId sent below. EMPLOYEENUMBER and the
            // attendance rows' EMP_ID carry the tag so that Dispose reaches both tables.
            Sql("insert into EMPLOYEE (ORG_ID, EMPLOYEEID, EMPLOYEENUMBER, FIRSTNAME, MIDDLENAME, LASTNAME) values (1, {N}, '{T}', '{T}', 'Attendance', 'Person')");
            // Two attendance days with times stored as four-digit text; "0915" must come back as
            // 09:15.
            Sql("insert into HR_EMPLOYEE_ATTENDANCE_T (ORG_ID, EMPLOYEE_ID, EMP_ID, WEEK_DATE, TIMEIN, TIMEOUT, REMARKS) values " +
                "(1, '{N}', '{T}', date '2024-04-02', '0900', '1700', '{T} Present'), (1, '{N}', '{T}', date '2024-04-03', '0915', '1700', '{T} Late')");
            // rptMonth 4 and rptYear 2024 select the month both rows fall in, so the report must
            // hold exactly two rows.
            string html = Report("Reports/AttendanceReport/AttendanceReport.rdlc.aspx", false, "OrgId", "1", "EmpId", "{N}", "rptMonth", "4", "rptYear", "2024");
            Assert.Contains("AttendanceReport (2 rows)", html);
            // First, middle and last name joined with spaces.
            Assert.Contains(tag + " Attendance Person", html);
            Assert.Contains(tag + " Late", html);
            Assert.Contains("09:15", html);
        }

        /// <summary>
        /// Dispose still removes these organisation 5 rows, because its deletes match only on tag
        /// prefixes, whatever the organisation. The partner row goes by its tagged name.
        /// </summary>
        [Fact]
        public void BankRevenueShowsThePartnersPolicies()
        {
            // The page reads partner 2 of organisation 5.
            Sql("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME) values (5, 2, '{T} Bank')");
            // Each pass adds one policy in organisation 5 for partner 2. For d = 1 that is
            // document '{T}-1' with master reference '{T}-POL1'; for d = 2 it is '{T}-2' with
            // '{T}-POL2'. d also fills the month digit of the date literals, so the creation and
            // due dates fall on day 10 of month d.
            foreach (string d in new[] { "1", "2" })
            {
                // DOC_REFERENCE_KEY is the same 'K' for both documents; the master references are
                // what tell them apart in the output.
                Sql("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                    "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, DOC_REFERENCE_KEY, PARTNER_ID, CREATION_DATE) values " +
                    "(5, 1, '1', 1, 1, 'F', 'P', 'O', '2023', '{T}-" + d + "', '1', '0', '{T}-POL" + d + "', 'K', 2, date '2023-0" + d + "-10')");
                Sql("insert into IL_DOC_INSTALLMENTS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, INSTALLMENT_NO, DUE_DATE) values " +
                    "(5, 1, '1', 1, 1, 'F', 'P', 'O', '2023', '{T}-" + d + "', '1', '0', 1, date '2023-0" + d + "-10')");
            }
            // A wide range with an empty master reference must list both policies. The second
            // policy's date must come back with a three-letter month.
            string html = Report("Reports/BankRevenue/BankRevenue.rdlc.aspx", false, "MASTER_REF_NO", "", "DateFrom", "03-Jan-2022", "DateTo", "30-Jul-2023");
            Assert.Contains(tag + "-POL1", html);
            Assert.Contains(tag + "-POL2", html);
            Assert.Contains("10-Feb-2023", html);
            // a narrower range leaves the January policy out; a reference shows only its policy
            html = Report("Reports/BankRevenue/BankRevenue.rdlc.aspx", false, "MASTER_REF_NO", "", "DateFrom", "01-Feb-2023", "DateTo", "28-Feb-2023");
            Assert.Contains(tag + "-POL2", html);
            Assert.DoesNotContain(tag + "-POL1", html);
            // "{T}-POL1" is not a substring of "{T}-POL2", so filtering by the first reference
            // must drop the second policy entirely.
            html = Report("Reports/BankRevenue/BankRevenue.rdlc.aspx", false, "MASTER_REF_NO", "{T}-POL1", "DateFrom", "03-Jan-2022", "DateTo", "30-Jul-2023");
            Assert.Contains(tag + "-POL1", html);
            Assert.DoesNotContain(tag + "-POL2", html);
        }

        [Fact]
        public void BillSummaryShowsItsEightDataSets()
        {
            string html = Report("Reports/BillSummary/BillSummary.aspx", false, "r", "01-Jan-2024", "a", "31-Jan-2024", "o", "1");
            // No rows are inserted. Each of the eight data sets, BillSummary1 to BillSummary8,
            // must still hold exactly one row for the range sent as r and a.
            for (int i = 1; i <= 8; i++) Assert.Contains("BillSummary" + i + " (1 row)", html);
        }

        /// <summary>A posted group life policy of a tagged client with a branch and two members, instalments posted in March 2024.</summary>
        void InsertGroupPolicy()
        {
            // Client n, its business unit n and a contact under both. The TK header links the
            // client through PPS_PARTY_CODE n and is posted.
            Sql("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC) values (1, {N}, '{T} Client')");
            Sql("insert into GLAS_CLIENT_BUS_UNIT_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, BUS_UNIT_DESC) values (1, {N}, {N}, '{T} Branch')");
            Sql("insert into GLAS_CLIENT_CONTACTPERSON_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, CONTACT_NAME, CONTACT_TYPE, CATEGORY) values (1, {N}, {N}, '{T} Contact', 'P', 'P')");
            Sql("insert into TK_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, POSTING_TAG, PPS_PARTY_CODE) values " +
                "(1, 1, '11', 'GL', '1', 'G', 'P', 'O', '{T}', '2024', '1', '0', '{T}-POL', 'Y', {N})");
            // Members 1 and 2 get a sum insured of i followed by 000, so 1000 and 2000.
            // ITEM_BRANCH_ID n ties both members to business unit n.
            foreach (string i in new[] { "1", "2" })
            {
                Sql("insert into GLAS_DOC_INSURED_ITEMS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                    "DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ITEM_NO, FIRST_NAME, SUM_INSURED, ITEM_BRANCH_ID) values " +
                    "(1, 1, '11', 'GL', '1', 'G', 'P', 'O', '{T}', '2024', '1', 0, " + i + ", '{T} Member " + i + "', " + i + "000, {N})");
                // One instalment per member, with gross contribution i followed by 5, so 15 and
                // 25. Its due and post dates both lie in the month the billing tests ask for.
                Sql("insert into GLAS_DOC_ITEM_INSTALLMENTS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ITEM_NO, SERIAL_NO, DUE_DATE, POSTING_TAG, POST_DATE, GROSS_CONT_AFTER_DISC) values " +
                    "(1, 1, '11', 'GL', 1, 'G', 'P', 'O', '{T}', '2024', '1', '0', " + i + ", 1, date '2024-03-01', 'Y', date '2024-03-05', " + i + "5)");
            }
        }

        [Fact]
        public void GroupLifeBillSupportShowsTheMembers()
        {
            InsertGroupPolicy();
            string html = Report("Reports/BillDetailStatement/GroupLifeBillSupport.aspx", true, "OrgId", "1", "AppId", "11", "MasterRef", "{T}-POL",
                "IC", "1", "EndorsementNo", "All", "Branch", "0", "BranchName", "", "ItemNo", "0", "DateFrom", "01/03/2024", "DateTo", "31/03/2024",
                "ReportParam", "BillDetail");
            // One row per member, so two rows.
            Assert.Contains("GLBCommEndSummary (2 rows)", html);
            Assert.Contains(tag + " Client", html);
            // "2000" is member 2's sum insured.
            Assert.Contains("2000", html);
        }

        [Fact]
        public void BillingStatementShowsTheBranch()
        {
            InsertGroupPolicy();
            // Branch "All" and BillType "P" are posted with a range covering the instalments'
            // month.
            string html = Report("Reports/BillingStatement/BillingStatement.aspx", true, "OrgId", "1", "AppId", "11", "MasterRef", "{T}-POL", "IC", "1",
                "Branch", "All", "DateFrom", "01-Mar-2024", "DateTo", "31-Mar-2024", "BillType", "P");
            Assert.Contains("BillStatement1 (1 row)", html);
            Assert.Contains(tag + " Contact", html);
            // The branch sub-report must be called with the tagged business unit's name.
            Assert.Contains("Sub-report (BranchName = " + tag + " Branch)", html);
            Assert.Contains("BillStatement3 (1 row)", html);
        }
        [Fact]
        public void BillingStatementMainShowsThePolicy()
        {
            InsertGroupPolicy();
            string html = Report("Reports/BillingStatement/BillingStatementMain.aspx", true, "OrgId", "1", "AppId", "11", "MasterRef", "{T}-POL", "IC", "1",
                "Branch", "All", "DateFrom", "01-Mar-2024", "DateTo", "31-Mar-2024", "BillType", "P");
            // The contact of client n is the only tagged text this page is checked for.
            Assert.Contains(tag + " Contact", html);
            // the deletions', additions' and updates' totals (their SQL names NVL through an interpolated string)
            Assert.Contains("BillStatement4 (1 row)", html);
            Assert.Contains("BillStatement5 (1 row)", html);
            Assert.Contains("BillStatement6 (1 row)", html);
        }

        /// <summary>
        /// Partner n, agent n and one posted policy of both in channel 1 and model 1, with two
        /// commission instalments. Three page reports and three API routes then read the same rows.
        /// </summary>
        [Fact]
        public void AgencyReportsShowThePartnersBusiness()
        {
            Sql("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME) values (1, {N}, '{T} Partner')");
            Sql("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME) values (1, '{N}', 'AGT-{N}', '{T} Agent')");
            Sql("insert into AM_AGENT_CHANNEL_MODEL_T (ORG_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID) values (1, '{N}', {N}, 1, 1)");
            // The header carries both a master reference and a document reference, so the asserts
            // can tell which of the two each report prints.
            Sql("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, DOC_REFERENCE_NO, DOC_REFERENCE_KEY, PARTNER_ID, POSTING_TAG, UNDWT_STATUS, " +
                "CHANNEL_ID, MODEL_ID, AGENT_ID, ISSUE_DATE) values (1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', '{T}-POL', '{T}-DOC', '{T}-KEY', {N}, 'Y', 8, " +
                "1, 1, {N}, date '2024-08-05')");
            // For i = 1 and 2, the allocation's transaction day is 5 + i, so day 6 and day 7, each
            // with gross 1000 and commission 50. The cycle detail's commission is "5" followed by
            // i, so 51 and 52, in batch n.
            foreach (string i in new[] { "1", "2" })
            {
                Sql("insert into IL_DOC_ALLOC_DTL_COMM_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, INSTALLMENT_NO, COMMISSION_NATURE, TRANSACTION_DATE, GROSS_CONTRIBUTION, " +
                    "COMMISSION_AMOUNT, ALLOCATION_TYPE) values (1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', " + i + ", 'B', date '2024-08-0" + (5 + int.Parse(i)) + "', 1000, 50, 1)");
                Sql("insert into IL_COMM_CYCLE_DETAIL (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                    "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, AGENT_CODE, CHANNEL_ID, CHANNEL_MODEL_ID, DOC_REFERENCE_NO, BATCH_NO, INSTALLMENT_NO, " +
                    "COMMISSION_AMOUNT, CYCLE_LEVEL) values (1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', '{N}', 1, 1, '{T}-DOC', {N}, " + i + ", 5" + i + ", 1)");
            }
            foreach (string report in new[] { "DBR", "BRR", "SCR" })
            {
                string html = Report("Reports/AgencyReports/rpt_AgencyReport.aspx", true, "OrgId", "1", "Partner", "{N}", "PartnerName", "{T} Partner",
                    "sumbDateFrom", "01-Aug-2024", "sumbDateTo", "31-Aug-2024", "BatchNo", "{N}", "ReportParam", report);
                // SCR prints the agent's name; DBR and BRR print the partner's.
                Assert.Contains(report == "SCR" ? tag + " Agent" : tag + " Partner", html);
                // DBR prints the master reference; BRR and SCR print the document reference.
                Assert.Contains(report == "DBR" ? tag + "-POL" : tag + "-DOC", html);
            }
            // Partner and BatchNo are both n as text, matching the partner row and the cycle rows'
            // batch.
            var model = new { OrgId = "1", Partner = n.ToString(), DateFrom = "01-Aug-2024", ToDate = "31-Aug-2024", BatchNo = n.ToString(), ReportDropdownValue = "X" };
            using (var api = Host.BearerClient())
            {
                // Two revenue rows, as many as the allocation rows, and each must carry the tagged
                // partner's name.
                JArray revenue = (JArray)JObject.Parse(Host.Post(api, "api/Reports/GetBankRevenueReport", model))["data"];
                Assert.Equal(2, revenue.Count);
                Assert.All(revenue, r => Assert.Equal(tag + " Partner", (string)r["PARTNER_NAME"]));
                JArray commission = (JArray)JObject.Parse(Host.Post(api, "api/Reports/GetSalesCommissionReport", model))["data"];
                // The sales commission rows must carry the cycle detail amounts 51 and 52. They
                // are sorted before comparing, so the route's row order does not matter.
                Assert.Equal(new[] { 51m, 52m }, commission.Select(r => (decimal)r["COMMISSION_AMOUNT"]).OrderBy(x => x));
                // For the daily business route only the returned message is checked, and it must
                // hold the partner filter built from n.
                Assert.Contains("amt.Partner_ID = '" + n + "'", Host.Message(Host.Post(api, "api/Reports/GetDailyBusinessReport", model)));
            }
        }

        /// <summary>A bank with a branch and an account (number-like codes: the receipt tables keep the branch as a number) and a client.</summary>
        void InsertBankAndClient()
        {
            Sql("insert into GL_BANK_SETUP_T (ORG_ID, BANK_CODE, BANK_NAME) values (1, {N}, '{T} Bank')");
            Sql("insert into GL_BANK_BRANCH_SETUP_T (ORG_ID, BANK_CODE, BRANCH_CODE, BRANCH_NAME) values (1, '{N}', '{N}', '{T} Bank Branch')");
            Sql("insert into GL_BANK_ACCOUNT_T (ORG_ID, BANK_CODE, BRANCH_CODE, ACCOUNT_CODE, ACCOUNT_TITLE) values (1, {N}, '{N}', '{T}', '{T} Account')");
            // The receipts below use client n as SL_CODE with SL_TYPE 'CLT'. Agent n is the
            // producer on the documents they pay for.
            Sql("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC, CLIENT_TYPE) values (1, {N}, '{T} Client', 'ID')");
            Sql("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME) values (1, '{N}', 'AGT-{N}', '{T} Agent')");
        }

        [Fact]
        public void BulkPrintGlShowsTheReceipts()
        {
            InsertBankAndClient();
            // A GL document with reference '{T}-REF', which the receipt details point at. Its
            // producer is agent n.
            Sql("insert into TK_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, GDH_DOC_REFERENCE_NO, MASTER_REF_NO, PRODUCER_CODE) " +
                "values (1, 1, '11', 'P', 'O', '{T}', '{T}-REF', '{T}-POL', '{N}')");
            foreach (string i in new[] { "1", "2" })
            {
                // Receipt i gets number n + i, added by the database from "{N} + i". Its reference
                // is '{T}-i', its cheque '{T}-CHQi', and its amount i followed by 500, so 1500 and
                // 2500. It is knocked off on day 11 or 12.
                Sql("insert into PROVISIONAL_RECEIPT_HEADER_T (ORG_ID, BRANCH_ID, RECEIPT_NO, PR_REF_NO, PR_MONTH, PR_YEAR, BANK_CODE, BRANCH_CODE, BANK_ACCOUNT, SL_CODE, " +
                    "SL_TYPE, INSTRUMENT_TYPE, INSTRUMENT_NUMBER, INSTRUMENT_AMOUNT, KNOCKOFF_DATE, VOUCHER_TYPE) values (1, 1, {N} + " + i + ", '{T}-" + i + "', '01', '2024', " +
                    "{N}, '{N}', '{T}', '{N}', 'CLT', 'C', '{T}-CHQ" + i + "', " + i + "500, date '2024-01-1" + i + "', 'PR')");
                // Each detail row repeats its receipt's number, month and year and applies the
                // full amount to '{T}-REF'.
                Sql("insert into PROVISIONAL_RECEIPT_DETAIL_T (ORG_ID, BRANCH_ID, RECEIPT_NO, PR_MONTH, PR_YEAR, GDH_DOC_REFERENCE_NO, DOCUMENT_TYPE, DOCUMENT_NO, " +
                    "RECEIVED_AMOUNT, GDH_GROSS_PREMIUM) values (1, 1, {N} + " + i + ", '01', '2024', '{T}-REF', 'P', '{T}', " + i + "500, " + i + "500)");
            }
            // BulkData lists receipt references separated by commas, each followed by a tilde and
            // a second value. Both receipts are requested, so each data set must hold two rows.
            string html = Report("Reports/BulkPrintingGL/BulkPrintGL.aspx", true, "OrgId", "1", "BranchId", "1", "BulkData", "{T}-1~a,{T}-2~b", "OR", "");
            Assert.Contains("DataSet1 (2 rows)", html);
            Assert.Contains("DataSet2 (2 rows)", html);
            Assert.Contains(tag + "-CHQ2", html);
            Assert.Contains(tag + " Bank Branch", html);
            // The sub-report is called once per receipt reference; only the first reference is
            // checked.
            Assert.Contains("Sub-report (PR_REF_NO = " + tag + "-1)", html);
            // 2500, the second receipt's amount, written out in words.
            Assert.Contains("Two Thousand Five Hundred", html);
        }

        [Fact]
        public void BulkPrintProrShowsTheReceipts()
        {
            InsertBankAndClient();
            // An IL document of application 13 for agent n and client n, with reference '{T}-REF'.
            Sql("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_YEAR, " +
                "DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, DOC_REFERENCE_NO, AGENT_ID, CLIENT_CODE, PAYER_SAME_TAG) values " +
                "(1, 1, '13', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', '{T}-POL', '{T}-REF', {N}, {N}, 'Y')");
            // The client row with ENTRY_TYPE 'CL' carries the name "{T} Owner", which the receipts
            // must show.
            Sql("insert into IL_DOC_CLIENT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_YEAR, " +
                "DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, CLIENT_CODE, CLIENT_DESC, ENTRY_TYPE) values (1, 1, '13', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', '{N}', '{T} Owner', 'CL')");
            foreach (string i in new[] { "1", "2" })
            {
                // As in the GL test but in the IL tables: receipt n + i in month 02, amount i
                // followed by 00 (so 100 and 200), and cheque '{T}-ILi'. Here BANK_CODE is text
                // and BRANCH_CODE is a number.
                Sql("insert into IL_PR_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, RECEIPT_NO, PR_REF_NO, PR_MONTH, PR_YEAR, BANK_CODE, BRANCH_CODE, BANK_ACCOUNT, SL_CODE, " +
                    "SL_TYPE, INSTRUMENT_TYPE, INSTRUMENT_NUMBER, INSTRUMENT_AMOUNT, KNOCKOFF_DATE, VOUCHER_TYPE) values (1, 1, '13', {N} + " + i + ", '{T}-" + i + "', '02', '2024', " +
                    "'{N}', {N}, '{T}', '{N}', 'CLT', 'C', '{T}-IL" + i + "', " + i + "00, date '2024-02-1" + i + "', 'PR')");
                Sql("insert into IL_PR_DETAIL_T (ORG_ID, BRANCH_ID, APPLICATION_ID, RECEIPT_NO, PR_MONTH, PR_YEAR, GDH_DOC_REFERENCE_NO, DOCUMENT_TYPE, DOCUMENT_NO, " +
                    "RECEIVED_AMOUNT, GDH_GROSS_PREMIUM) values (1, 1, '13', {N} + " + i + ", '02', '2024', '{T}-REF', 'P', '{T}', " + i + "00, " + i + "00)");
            }
            // Plain comma-separated references, without the tilde form the GL page takes, plus the
            // application id.
            string html = Report("Reports/BulkPrintingPROR/BulkPROR.aspx", true, "OrgId", "1", "BranchId", "1", "ApplicationId", "13", "BulkData", "{T}-1,{T}-2", "OR", "");
            Assert.Contains("DataSet1 (2 rows)", html);
            Assert.Contains("DataSet2 (2 rows)", html);
            Assert.Contains(tag + "-IL2", html);
            Assert.Contains(tag + " Owner", html);
            Assert.Contains("Sub-report (PR_REF_NO = " + tag + "-1)", html);
        }

        /// <summary>
        /// Builds a real proposal through the Illustration API, then opens four report pages on it.
        /// The proposal's keys are recorded as soon as the conversion returns, so the finally block
        /// deletes only what was actually created. The illustration rows are deleted by the tagged
        /// CNIC in every case.
        /// </summary>
        [Fact]
        public void AdntPssShowsTheProposalsRider()
        {
            // docNo, docYear and client stay null until the conversion succeeds. The finally block
            // checks docNo and client before deleting by them.
            string cnic = tag + "-CNIC", docNo = null, docYear = null, client = null;
            using (var api = Host.BearerClient())
                try
                {
                    // The header call returns the illustration's DocYear and DocNo, which key
                    // every later call. CommDate is today's date in day/month/year form.
                    var illustration = JObject.Parse(Host.Post(api, "api/Illustration/SaveIllustrationHeader", new
                    {
                        OrgId = 1, BranchId = 1, ApplicationId = "13", MainProductCode = 13, SubProductCode = 1301, Name1 = tag, LastName1 = "Tester", CNICNo = cnic,
                        DOB = "01/01/1990", Age1 = 36, Gender1 = "M", MobileNo = "03001234567", PolicyTerm = 10, PaymentTerm = 10, PaymentMode = "A",
                        BasicContributionModal = 50000, BasicContributionAnnual = 50000, TotalContributionModal = 50000, CoverMultiple = 5, SumCoveredModal = 250000,
                        CommDate = DateTime.Now.ToString("dd/MM/yyyy"), ChannelId = 1, ModelId = 1, AgentId = 1, PartnerId = 1, PartnerBranchId = 1, NoOfPersons = 1,
                        TaxStatus = "N", TitleCode = "1"
                    }));
                    string year = (string)illustration["DocYear"], illNo = (string)illustration["DocNo"];
                    // The keys object is sent to SaveDetail spread into its fields, and to
                    // ConvertToProposal as ParamsPost, so both calls address the same
                    // illustration.
                    var keys = new { o = "1", p1 = "13", p3 = "1", p4 = "13", p5 = year, p6 = illNo, p7 = "1", p8 = "1301" };
                    // p9 holds one rider as a JSON array: code 2, sum 123000 and contribution 321,
                    // the figures the report must show. The route must answer with the literal
                    // text true.
                    Assert.Equal("true", Host.Post(api, "api/Illustration/SaveDetail", new { keys.o, keys.p1, keys.p3, keys.p4, keys.p5, keys.p6, keys.p7, keys.p8, p10 = "", p11 = "",
                        p9 = "[{\"RiderCode\":2,\"RiderSA\":123000,\"RiderRate\":1,\"RiderContribution\":321,\"RiderContributionModal\":321,\"RiderNetContribution\":321," +
                            "\"RiderNetContributionModal\":321,\"RiderTerm\":10,\"PaymentTerm\":10,\"Chargable\":true}]" }));
                    // The conversion answers with the proposal's DocNo, Year, ClientCode, InsuType
                    // and RefNo, all of which are used below.
                    var proposal = JObject.Parse(Host.Post(api, "api/Illustration/ConvertToProposal", new { ParamsPost = keys }));
                    docNo = (string)proposal["DocNo"];
                    docYear = (string)proposal["Year"];
                    client = (string)proposal["ClientCode"];
                    // ReferenceKey joins twelve comma-separated values in the same order the bulk
                    // schedule below sends them by name: organisation, branch, main and sub
                    // product, takaful type, document type Q, record type O, year, issue count,
                    // endorsement, application and document number. IllustrationRefNo matches the
                    // ILLUSTRATION_REF_NO_KEY sent there.
                    string html = Report("Reports/ADNTPSS/ADNTPSS.aspx", true, "ReferenceKey", "1,1,13,1301," + (string)proposal["InsuType"] + ",Q,O," + (string)proposal["Year"] + ",1,0,13," + docNo,
                        "IllustrationRefNo", "1,1,13,1301," + year + ",1,13," + illNo);
                    Assert.Contains("Riders (1 row)", html);
                    // 123000 must print with a thousands separator, and 321 as a cell of its own.
                    Assert.Contains("123,000", html);
                    Assert.Contains(">321<", html);
                    // the application form of the same proposal, with its partner's logo
                    Sql("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME) values (1, {N}, '{T} Partner')");
                    // a suitability question answered for another document only: its answer stays off this proposal's risk profile
                    Sql("insert into PF_RISK_PROFILE_FACTOR_T (ORG_ID, FACTOR_ID, FACTOR_DESC, ACTIVE) values (1, 10, '{T} Factor', 'Y')");
                    // Question n of type SUITE_ANALYSIS belongs to factor 10. The factor id is
                    // fixed, and Dispose removes the factor row by its tagged description.
                    Sql("insert into PF_RISK_PROF_QUESTION_SETUP_T (ORG_ID, QUESTION_ID, QUESTION_DESC, QUESTION_TYPE, RISK_PROFILE_FACTOR_ID, ACTIVE) " +
                        "values (1, {N}, '{T} Question', 'SUITE_ANALYSIS', 10, 'Y')");
                    // The answer belongs to checklist key '{T}-SU_ANALYSIS', not to this proposal,
                    // so its remarks must not appear. Dispose removes it by the key's tag prefix.
                    Sql("insert into CHECKLIST_ANSWERS_T (ORG_ID, CHECKLIST_KEY, QUESTION_ID, ANSWER, REMARKS) values (1, '{T}-SU_ANALYSIS', {N}, '1', '{T} Other remarks')");
                    // The same reference key as the ADNTPSS call, rebuilt for the application
                    // form.
                    string key = "1,1,13,1301," + (string)proposal["InsuType"] +
                        ",Q,O," + (string)proposal["Year"] + ",1,0,13," + docNo;
                    string form = Report("Reports/ApplicationFormVELMEBEX/ApplicationFormVELMEBEX.aspx", true, "ReferenceKey", key, "PARTNER_ID", n.ToString());
                    // With PARTNER_ID n, the logo data set must hold one row. The question text
                    // must appear, while the other document's remarks stay out.
                    Assert.Contains("Partner_logo (1 row)", form);
                    Assert.Contains(tag, form);
                    Assert.Contains(tag + " Question", form);
                    Assert.DoesNotContain(tag + " Other remarks", form);
                    // without a partner it shows the form all the same
                    form = Report("Reports/ApplicationFormVELMEBEX/ApplicationFormVELMEBEX.aspx", true, "ReferenceKey", key);
                    // Only the data set's presence is checked; its row count is left open.
                    Assert.Contains("Partner_logo (", form);
                    Assert.Contains(tag, form);
                    // the bulk schedule of the same document (its sections read posted policies only)
                    string bulk = Report("Reports/BulkPrintingGBAPSS/BulkGBAPSS.aspx", true, "OrgId", "1", "BranchId", "1", "BulkPSSData", new JArray(new JObject {
                        { "ORG_ID", 1 }, { "BRANCH_ID", 1 }, { "DOCUMENT_YEAR", (string)proposal["Year"] }, { "DOCUMENT_TYPE", "Q" }, { "SUB_PRODUCT_CODE", 1301 },
                        { "MAIN_PRODUCT_CODE", 13 }, { "TAKAFUL_TYPE", (string)proposal["InsuType"] }, { "RECORD_TYPE", "O" }, { "APPLICATION_ID", 13 }, { "ISSUE_COUNT", 1 },
                        { "ENDORSEMENT_NO", 0 }, { "DOCUMENT_NO", docNo }, { "CLIENT_CODE", client }, { "ILLUSTRATION_REF_NO_KEY", "1,1,13,1301," + year + ",1,13," + illNo },
                        { "DOC_REFERENCE_NO", (string)proposal["RefNo"] } }).ToString());
                    // BulkPSSData is a JSON array with one object naming the proposal's full key
                    // plus its client, illustration key and reference. "PSSN (" checks presence
                    // only.
                    Assert.Contains("PSSN (", bulk);
                }
                finally
                {
                    // the proposal's rows in every table that keys on its document (organisation 1, plan 1301, type Q, its year and number), its client
                    // and the illustration
                    if (docNo != null)
                        using (var c = new Npgsql.NpgsqlConnection("Host=127.0.0.1;Port=5432;Database=welnelix;Username=welnelix;Password=welnelix"))
                        {
                            c.Open();
                            new Npgsql.NpgsqlCommand(@"DO $$ DECLARE r record; BEGIN
                                FOR r IN SELECT c.table_name t FROM information_schema.columns c JOIN information_schema.columns s ON s.table_schema = c.table_schema
                                         AND s.table_name = c.table_name AND s.column_name = 'sub_product_code' JOIN information_schema.tables b ON b.table_schema = c.table_schema
                                         AND b.table_name = c.table_name AND b.table_type = 'BASE TABLE' WHERE c.column_name = 'document_no' AND c.table_schema = 'public'
                                         AND c.data_type LIKE 'char%' AND c.table_name IN (SELECT k.table_name FROM information_schema.columns k WHERE k.table_schema = 'public'
                                         AND k.column_name IN ('org_id', 'document_type', 'document_year') GROUP BY k.table_name HAVING count(*) = 3) LOOP
                                    EXECUTE format('DELETE FROM public.%I WHERE org_id::text = %L AND sub_product_code::text = %L AND document_type = %L
                                        AND document_year = %L AND document_no = %L', r.t, '1', '1301', 'Q', '" + docYear + @"', '" + docNo + @"');
                                END LOOP; END $$", c).ExecuteNonQuery();
                        }
                    // The client rows are removed from three client tables by the code the
                    // conversion returned, compared as text.
                    if (client != null)
                        foreach (string t in new[] { "glas_client_setup_t", "glas_client_pers_info_t", "glas_client_records_header_t" })
                            Db.Execute("delete from " + t + " where org_id = 1 and client_code::text = '" + client + "'");
                    // Riders go first: their delete finds the illustrations by CNIC in
                    // tk_illustrationhd_pos, which the next statement empties.
                    Db.Execute("delete from tk_ill_pos_riders where org_id = 1 and sub_product_code = 1301 and (document_no, document_year) in " +
                        "(select document_no, document_year from tk_illustrationhd_pos where cnic_no = '" + cnic + "')");
                    Db.Execute("delete from tk_illustrationhd_pos where cnic_no = '" + cnic + "'");
                    // The ad hoc client row carries the same CNIC.
                    Db.Execute("delete from tk_ill_adhoc_client_t where cnic_no = '" + cnic + "'");
                }
        }

        [Fact]
        public void AdntPssNamesTheMissingBasicBenefit()
        {
            // a plan without a basic benefit in its product setup: the code's own message
            var r = http.PostAsync("Reports/ADNTPSS/ADNTPSS.aspx", new FormUrlEncodedContent(new Dictionary<string, string> {
                { "ORG_ID", "1" }, { "BRANCH_ID", "1" }, { "MAIN_PRODUCT_CODE", "13" }, { "SUB_PRODUCT_CODE", "987654" }, { "DOCUMENT_NO", tag } })).Result;
            // Posted directly with the page client rather than through Report, whose check rejects
            // an answer with an error status. The body is parsed as JSON and its message compared
            // word for word.
            Assert.Equal("Main Plan Benefit (Type=Basic) Not Found in Product Setup > Benefit Mapping", (string)JObject.Parse(r.Content.ReadAsStringAsync().Result)["message"]);
        }

        // ---------------------------------------------------------------- the Reports Web API

        /// <summary>The route fetches the illustration page from the host over HTTPS at the deployment path and returns its PDF.</summary>
        [Fact]
        public void GenerateReportPdfHoldsTheIllustration()
        {
            string agent = (n / 10).ToString();  // the illustration reads its agent's id as an int
            Sql("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_NAME, AGENT_STATUS) values (1, '" + agent + "', '{T} Agent', 'A')");
            // An illustration with the tag as document number, year 1999, main product 13 and plan
            // 1301, whose agent is n / 10 as text. Its tagged DOC_REFERENCE_NO lets Dispose remove
            // it, and the agent goes by its tagged name.
            Sql("insert into TK_ILLUSTRATIONHD_POS (ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, APPLICATION_ID, " +
                "DOC_REFERENCE_NO, NAME1, LAST_NAME1, GENDER1, AGE1, DOB1, POLICY_TERM, PAYMENT_TERM, SUM_COVERED_MODAL, BASIC_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION, " +
                "TOTAL_CONTRIBUTION_MODAL, NO_OF_PERSONS, PAYMENT_MODE, COMM_DATE, ISSUE_DATE, CREATION_DATE, AGENT_ID) values (1, 1, 13, 1301, '{T}', '1999', '1', '13', '{T}-ILL', " +
                "'{T} Person', 'Illustrated', 'M', 36, date '1963-01-01', 10, 10, 250000, 50000, 50000, 50000, 1, 'A', date '1999-03-03', date '1999-03-03', date '1999-03-03', '" + agent + "')");
            using (var api = Host.BearerClient())
            {
                // The request names the same document key. FileName must be "Illustration-"
                // followed by the tag, and FileByte holds the PDF as Base64.
                var file = JObject.Parse(Host.Post(api, "api/AppReport/GenerateReportPDF", new { OrgId = 1, BranchId = 1, MainProductCode = 13, SubProductCode = 1301,
                    DocumentYear = "1999", ApplicationId = "13", DocumentNo = tag, ReportType = "Illustration" }));
                Assert.Equal("Illustration-" + tag, (string)file["FileName"]);
                // PdfPig opens the decoded bytes, and the using block disposes of the document.
                using (var pdf = UglyToad.PdfPig.PdfDocument.Open(Convert.FromBase64String((string)file["FileByte"])))
                {
                    // the words as they stand (a wide table's cells wrap, so longer values come in pieces)
                    string text = string.Concat(pdf.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
                    // The words are joined with no separator, so the caption "(1 row)" is matched
                    // as "(1row)".
                    Assert.Contains("Illustration_BasicDetails(1row)", text);
                    Assert.Contains(tag, text);
                }
            }
        }

        [Fact]
        public void UnderwritingRoutesShowTheGroupPolicy()
        {
            InsertGroupPolicy();
            foreach (string i in new[] { "1", "2" })
            {
                // The shared start of both value lists: the group policy's document key, ITEM_NO i
                // and BENEFIT_CODE 1. It is left open so that each insert appends its own columns.
                string keys = "(1, 1, '11', 'GL', 1, 'G', 'P', 'O', '{T}', '2024', '1', '0', " + i + ", 1, ";
                // Benefit instalment serial 1 for member i, with gross contribution 4 followed by
                // i, so 41 and 42.
                Sql("insert into GLAS_DOC_ITEM_BENEFIT_INSTMT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ITEM_NO, BENEFIT_CODE, SERIAL_NO, DUE_DATE, GROSS_CONTRIBUTION) values " + keys + "1, date '2024-03-01', 4" + i + ")");
                // Insured benefit 1 for member i, with sum assured i followed by 000, so 1000 and
                // 2000.
                Sql("insert into GLAS_DOC_INSURED_BENEFIT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ITEM_NO, BENEFIT_CODE, SUM_ASSURED) values " + keys + i + "000)");
            }
            // Benefit 1 of the document, with BENEFIT_TYPE 'B'.
            Sql("insert into GLAS_DOC_BENEFIT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, BENEFIT_CODE, BENEFIT_TYPE) values (1, 1, '11', 'GL', 1, 'G', 'P', 'O', '{T}', '2024', '1', '0', 1, 'B')");
            // Bill parameters for the group policy's master reference over the instalments' month,
            // with Branch and CID "0".
            var bill = new { ReportParam = "BillDetail", OrgId = "1", AppId = "11", MasterRefNo = tag + "-POL", IC = "1", EndorsementNo = "All", Branch = "0",
                CID = "0", DateFrom = "01/03/2024", DateTo = "31/03/2024" };
            using (var api = Host.BearerClient())
            {
                foreach (string route in new[] { "GetUWReportData", "GetBillDetailData" })
                {
                    JArray data = (JArray)JObject.Parse(Host.Post(api, "api/Reports/" + route, bill))["data"];
                    // Names are upper-cased before comparing, so the route's casing does not
                    // matter. The tag is already upper-case, so "{T} MEMBER 1" matches what "{T}
                    // Member 1" becomes.
                    Assert.Equal(new[] { tag + " MEMBER 1", tag + " MEMBER 2" }, data.Select(r => ((string)r["MEMBERNAME"]).ToUpperInvariant()).OrderBy(x => x));
                }
                JArray extract = (JArray)JObject.Parse(Host.Post(api, "api/Reports/GLDataExtractwithReTakaful",
                    new { ReportParam = "DEWR", OrgId = "1", DateFrom = "01-Mar-2024", DateTo = "31-Mar-2024" }))["data"];
                // The extract covers the whole organisation, so only this policy's rows are
                // counted. There must be one per member, with sums assured 1000 and 2000 in the
                // 1_SUM_ASSURED column.
                var mine = extract.Where(r => (string)r["POLICYNO"] == tag + "-POL").ToList();
                Assert.Equal(2, mine.Count);
                Assert.Equal(new[] { 1000m, 2000m }, mine.Select(r => (decimal)r["1_SUM_ASSURED"]).OrderBy(x => x));
            }
        }

        [Fact]
        public void PremiumRegisterShowsThePostedInstalments()
        {
            Sql("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME) values (1, '{N}', 'AGT-{N}', '{T} Agent')");
            Sql("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC) values (1, {N}, '{T} Client')");
            // A posted GL policy of client n, produced by agent n, with payment mode 'M' and a
            // term that spans the requested year.
            Sql("insert into TK_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, " +
                "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, POSTING_TAG, PPS_PARTY_CODE, PRODUCER_CODE, PAYMENT_MODE, GDH_COMM_DATE, GDH_EXPIRY_DATE) values " +
                "(1, 1, '11', 'GL', '1', 'G', 'P', 'O', '{T}', '2024', '1', '0', '{T}-POL', 'Y', {N}, '{N}', 'M', date '2024-01-01', date '2024-12-31')");
            // Instalment 1 falls in March with gross 300 and wakala 30; instalment 2 falls in
            // April with 400 and 40. Both are posted.
            Sql("insert into GLAS_DOC_INSTALLMENTS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, SERIAL_NO, DUE_DATE, POSTING_TAG, POST_DATE, GROSS_CONTRIBUTION, WAKALA_AMOUNT) values " +
                "(1, 1, '11', 'GL', 1, 'G', 'P', 'O', '{T}', '2024', '1', '0', 1, date '2024-03-01', 'Y', date '2024-03-05', 300, 30), " +
                "(1, 1, '11', 'GL', 1, 'G', 'P', 'O', '{T}', '2024', '1', '0', 2, date '2024-04-01', 'Y', date '2024-04-05', 400, 40)");
            using (var api = Host.BearerClient())
            {
                var set = JObject.Parse(Host.Post(api, "api/Reports/GetPremiumRegisterReport", new { OrgId = "1", AppId = "11", DateFrom = "01-Jan-2024", ToDate = "31-Dec-2024" }));
                // The register spans the organisation, so rows are filtered by the policy number,
                // and two must belong to it.
                var mine = ((JArray)set["BillRegisterReportAllDetailData"]).Where(r => (string)r["POLICYNO"] == tag + "-POL").ToList();
                Assert.Equal(2, mine.Count);
                // Summing a month column over the policy's rows makes the check hold whichever row
                // carries the figure: 300 for March gross, 40 for April wakala.
                Assert.Equal(300m, mine.Sum(r => (decimal)r["MARCH"]));
                Assert.Equal(40m, mine.Sum(r => (decimal)r["APRIL_WF"]));
                Assert.All(mine, r => Assert.Equal(tag + " Client", (string)r["PARTICIPANTNAME"]));
            }
        }

        [Fact]
        public void TaskReportsShowTheDepartmentsTickets()
        {
            Sql("insert into TKT_RESPONSIBLE_DEPT_T (ORG_ID, DEPT_ID, DEPT_NAME) values (1, '{T}', '{T} Dept')");
            Sql("insert into TKT_RESP_DEPT_ISM_T (ORG_ID, DEPT_ID, ISM_CODE, ISM_DESC) values (1, '{T}', '{T}', '{T} Ism')");
            // ticket ids are numbers, as the ticket screen numbers them (max + 1 of the organisation's): two free ones above the highest
            long ticket = Convert.ToInt64(Db.Scalar("select nvl(max(to_number(TICKET_ID)), 0) from TICKET_T where ORG_ID = 1 and TICKET_ID ~ '^[0-9]+$'")) + new Random().Next(10, 100);
            // Both tickets are closed, with status 'C', in the same department and ISM. Dispose
            // removes them by the tagged TICKET_REF_NO.
            Sql("insert into TICKET_T (ORG_ID, TICKET_ID, TICKET_REF_NO, TICKET_DETAIL, DOCUMENT_NO, ISM_DEPARTMENT, ISM, TICKET_STATUS, CREATION_DATE, CLOSED_AT, CREATED_BY) values " +
                "(1, '" + ticket + "', '{T}-REF1', '{T} first task', '{T}-POL', '{T}', '{T}', 'C', timestamp '2024-06-03 10:00:00', timestamp '2024-06-04 10:00:00', 'admin'), " +
                "(1, '" + (ticket + 1) + "', '{T}-REF2', '{T} second task', '{T}-POL', '{T}', '{T}', 'C', timestamp '2024-06-05 10:00:00', timestamp '2024-06-10 10:00:00', 'admin')");
            // DepartmentName and DepartmentCode both carry the tag, which is the department's id.
            // The other filters are sent as 0, All or -1.
            var model = new { OrgId = "1", DateFrom = "01-Jun-2024", ToDate = "30-Jun-2024", DepartmentName = tag, DepartmentCode = tag, Membership = "0", policies = "0",
                TaskStatus = "All", TurnAroundTime = "-1", ChannelName = "0", ReportDropdownValue = "X" };
            using (var api = Host.BearerClient())
            {
                JArray count = (JArray)JObject.Parse(Host.Post(api, "api/Reports/GetTaskCountReport", model))["data"];
                Assert.Equal(new[] { tag + "-REF1", tag + "-REF2" }, count.Select(r => (string)r["TICKET_REF_NO"]).OrderBy(x => x));
                JArray extract = (JArray)JObject.Parse(Host.Post(api, "api/Reports/GetTaskDataExtractReport", model))["data"];
                Assert.Equal(new[] { tag + " first task", tag + " second task" }, extract.Select(r => (string)r["TASK_DESCRIPTION"]).OrderBy(x => x));
                JArray percentage = (JArray)JObject.Parse(Host.Post(api, "api/Reports/GetTaskPercentageReport", model))["data"];
                // The percentage route must return a single row, for the tagged ISM, with a count
                // of 2 covering both tickets.
                Assert.Equal(tag + " Ism", (string)percentage.Single()["ISM_NAME"]);
                Assert.Equal(2m, (decimal)percentage.Single()["ISM_COUNT"]);
            }
        }

        [Fact]
        public void BillDetailReportAnswersItsBlankQuery()
        {
            using (var api = Host.BearerClient())
            {
                var answer = JObject.Parse(Host.Post(api, "api/Reports/GetBillDetailReport", new { OrgId = "1", DateFrom = "01-Jan-2024", ToDate = "31-Dec-2024" }));
                // The route's answer carries its query text, which must be blank after trimming,
                // and an empty data array.
                Assert.Equal("", ((string)answer["query"]).Trim());
                Assert.Empty((JArray)answer["data"]);
            }
        }

        [Fact]
        public void PaymentApprovalShowsTheSettlements()
        {
            // Settlement numbers n, n + 1 and n + 2 are added by the database. All three share
            // reference '{T}-POL', but the third is in organisation 2.
            Sql("insert into IL_DOC_SETTLEMENT_HD_T (ORG_ID, BRANCH_ID, SETT_NO, SETT_DATE, PMD_REF_NO, PMD_REF_NO_KEY, SETT_REMARKS, SETT_AMOUNT) values " +
                "(1, 1, {N}, date '2024-07-01', '{T}-POL', '{T}', '{T} first', 111), (1, 1, {N} + 1, date '2024-07-02', '{T}-POL', '{T}', '{T} second', 222), " +
                "(2, 1, {N} + 2, date '2024-07-03', '{T}-POL', '{T}', '{T} other org', 333)");
            using (var api = Host.BearerClient())
            {
                // the organisation's settlements only, with and without a date range
                foreach (string from in new[] { "01-Jul-2024", "" })
                {
                    // The loop runs once with a range and once with both dates empty; ToDate
                    // follows DateFrom and is empty whenever DateFrom is.
                    JArray data = (JArray)JObject.Parse(Host.Post(api, "api/Reports/GetPaymentApprovalReport",
                        new { OrgId = "1", DateFrom = from, ToDate = from == "" ? "" : "31-Jul-2024", Membership = tag + "-POL" }))["data"];
                    // Only the two organisation 1 remarks may come back; the organisation 2 row
                    // must stay out in both runs.
                    Assert.Equal(new[] { tag + " first", tag + " second" }, data.Select(r => (string)r["REMARKS"]).OrderBy(x => x));
                }
            }
        }

        [Fact]
        public void GeneralLedgerReportsShowTheVoucher()
        {
            Sql("insert into CHART_OF_ACCOUNT_GL_T (ORG_ID, COA_CODE, COA_DESC) values (1, '{T}', '{T} Account')");
            // A voucher of type JV in fiscal year 2024 with status 'A'.
            Sql("insert into GL_VOUCHER_HEADER_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, VOUCHER_DATE, VOUCHER_STATUS, VOUCHER_DESCRIPTION) values " +
                "(1, 1, 'JV', '2024', '{T}', date '2024-05-10', 'A', '{T} voucher')");
            // Two balanced lines of 500 on the tagged account.
            Sql("insert into GL_VOUCHER_DETAIL_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, DETAIL_SR_NO, COST_CENTER_CODE, COA_CODE, ROW_DESCRIPTION, " +
                "DEBIT_BASE_CURR, CREDIT_BASE_CURR) values (1, 1, 'JV', '2024', '{T}', 1, '01', '{T}', '{T} debit', 500, 0), (1, 1, 'JV', '2024', '{T}', 2, '01', '{T}', '{T} credit', 0, 500)");
            // p1 carries the fiscal year and p3 and p4 the range. p21 and p22 both carry the tag,
            // which is the account's COA_CODE.
            var p = new Dictionary<string, string> { { "o", "1" }, { "p1", "2024" }, { "p2", "8" }, { "p3", "01-May-2024" }, { "p4", "31-May-2024" }, { "p5", "" },
                { "p6", "0" }, { "p7", "" }, { "p17", "1" }, { "p18", "N" }, { "p19", "01" }, { "p20", "01" }, { "p21", tag }, { "p22", tag } };
            // p8 to p16 are sent empty, filling the gap between p7 and p17.
            for (int i = 8; i <= 16; i++) p["p" + i] = "";
            using (var api = Host.BearerClient())
            {
                JArray data = (JArray)JObject.Parse(Host.Post(api, "api/Reports/GetGLReportWithDimension", p))["data"];
                // After sorting, the credit line comes before the debit line.
                Assert.Equal(new[] { tag + " credit", tag + " debit" }, data.Select(r => (string)r["ROW_DESCRIPTION"]).OrderBy(x => x));
                // GetGLReport is only checked for an answer whose query text contains "select".
                Assert.Contains("select", (string)JObject.Parse(Host.Post(api, "api/Reports/GetGLReport", p))["query"]);
            }
        }

        [Fact]
        public void GeneralLedgerReportAsksForTheFiscalYear()
        {
            // p1 "0" in place of a fiscal year must be answered with the message asking for one.
            using (var api = Host.BearerClient())
                Assert.Equal("Please Select Fiscal Year", Host.Message(Host.Post(api, "api/Reports/GetGLReport",
                    new { o = "1", p1 = "0", p3 = "01-May-2024", p4 = "31-May-2024", p6 = "0" })));
        }

        [Fact]
        public void RetakafulExportHoldsTheAllocations()
        {
            // Transaction type n, named "{T} Type".
            Sql("insert into IL_ALLOC_TRANS_TYPE_T (ORG_ID, TYPE_CODE, TYPE_DESC, ACTIVE) values (1, {N}, '{T} Type', 'Y')");
            Sql("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_YEAR, " +
                "DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, DOC_REFERENCE_NO, DOC_REFERENCE_KEY, COMM_DATE, POLICY_TERM) values " +
                "(1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', '{T}-POL', '{T}-KEY', date '2024-01-15', 10)");
            // Two allocations of type n on the document, with net contributions 123 and 124.
            Sql("insert into IL_DOC_ALLOC_DTL_REINS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, TRANSACTION_DATE, TRANSACTION_TYPE, RIDER_CODE, SUM_COVERED, NET_CONTRIBUTION) values " +
                "(1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', date '2024-03-20', {N}, 0, 50000, 123), " +
                "(1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}', '1', '0', date '2024-04-20', {N}, 0, 50000, 124)");
            using (var api = Host.BearerClient())
            {
                // A GET with the document key '{T}-KEY' as p3; p1 and p2 carry the two ends of the
                // range.
                var r = api.GetAsync("api/Reports/RetakafulExportToExcel?o=RTR&p1=31-12-2024&p2=01-01-2024&p3=" + tag + "-KEY").Result;
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                // The response body is loaded into an EPPlus workbook through a memory stream.
                using (var book = new ExcelPackage(new MemoryStream(r.Content.ReadAsByteArrayAsync().Result)))
                {
                    var sheet = book.Workbook.Worksheets[1];
                    // Row 1 is skipped. Enumerable.Range(2, End.Row - 1) yields rows 2 to End.Row,
                    // for example 2 and 3 when End.Row is 3. Columns 2, 8 and 20 are joined with
                    // "|".
                    var rows = Enumerable.Range(2, sheet.Dimension.End.Row - 1).Select(i => sheet.Cells[i, 2].Text + "|" + sheet.Cells[i, 8].Text + "|" + sheet.Cells[i, 20].Text).ToList();
                    // The sheet must hold exactly this key's two rows, each with the policy, the
                    // type's name and its contribution.
                    Assert.Equal(new[] { tag + "-POL|" + tag + " Type|123", tag + "-POL|" + tag + " Type|124" }, rows.OrderBy(x => x));
                }
            }
        }

        [Fact]
        public void BundleRoutesShowTheBundle()
        {
            long b = n / 10; // the route reads the bundle as an int
            // B replaces {B} with b before Sql replaces {T} and {N}.
            Func<string, string> B = q => q.Replace("{B}", b.ToString());
            // The report codes are b and b followed by 1. For b = 123456789 the second is
            // 1234567891, which equals n + 1.
            Sql(B("insert into DOC_PRINTING_SETUP_T (ORG_ID, APPLICATION_ID, DOC_PRINTING_CODE, DOC_PRINTING_DESC) values (1, '13', '{B}', '{T} Report'), (1, '13', '{B}1', '{T} Other')"));
            // The bundle lists report b as active and report b1 as inactive; the route must show
            // them as YES and NO.
            Sql(B("insert into IL_RPT_BUNDLE_T (ORG_ID, APP_ID, BUNDLE_ID, REPORT_ID, ACTIVE_TAG) values (1, 13, {B}, {B}, 'Y'), (1, 13, {B}, {B}1, 'N')"));
            // Setup b of application 13 is named ATTACHMENT TYPE. Its code 1 has abbreviation b
            // and the tagged description the attachment route must show.
            Sql(B("insert into GEN_PARAM_SETUPHD_T (ORG_ID, APPLICATION_ID, SETUP_ID, SETUP_NAME, ACTIVE) values (1, 13, {B}, 'ATTACHMENT TYPE', 'Y')"));
            Sql(B("insert into GEN_PARAM_SETUP_DTL_T (ORG_ID, APPLICATION_ID, SETUP_ID, CODE, ABBREVIATION, DESCRIPTION, ACTIVE) values (1, 13, {B}, 1, '{B}', '{T} Attachment', 'Y')"));
            // The attachment row names type b, matching the setup's abbreviation, with owner type
            // 'M', which must be shown as Member.
            Sql(B("insert into IL_BUNDLE_ATTACHEMENT_T (ORG_ID, APP_ID, BUNDLE_ID, ATTACHMENT_TYPE, OWNER_TYPE, ACTIVE_TAG) values (1, 13, {B}, {B}, 'M', 'Y')"));
            using (var api = Host.BearerClient())
            {
                // The bundle id goes in p3 for the report setup and in p2 for the attachments.
                JArray reports = JArray.Parse(Host.Post(api, "api/Reports/GetReportBundleSetup", new { o = "1", p1 = "13", p3 = b.ToString() }));
                Assert.Equal(new[] { tag + " Other|NO", tag + " Report|YES" }, reports.Select(r => (string)r["REPORT_NAME"] + "|" + (string)r["ACTIVE_TAG_DISP"]).OrderBy(x => x));
                JArray attachments = JArray.Parse(Host.Post(api, "api/Reports/GetAttachmentBundle", new { o = "1", p1 = "13", p2 = b.ToString() }));
                Assert.Equal(tag + " Attachment", (string)attachments.Single()["ATTACHMENT_TYPE_DISP"]);
                Assert.Equal("Member", (string)attachments.Single()["OWNER_TYPE_DISP"]);
            }
        }

        [Fact]
        public void FlashReportShowsThePartnersFigures()
        {
            Sql("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME) values (1, {N}, '{T} Partner')");
            // A quotation and a policy of partner n, both submitted and starting on the same day
            // within the requested month.
            Sql("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_YEAR, " +
                "DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, PARTNER_ID, SUBMIT_TAG, SUBMIT_DATE, COMM_DATE) values " +
                "(1, 1, '1', 1, 1, 'F', 'Q', 'O', '2024', '{T}-Q', '1', '0', {N}, 'Y', date '2024-06-10', date '2024-06-10'), " +
                "(1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}-P', '1', '0', {N}, 'Y', date '2024-06-10', date '2024-06-10')");
            // The policy's two allocated instalments of 700 and 300 add up to the 1000 expected as
            // the year-to-date figure.
            Sql("insert into IL_DOC_INSTALLMENTS_ALLOC_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, " +
                "DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO, INSTALLMENT_NO, DUE_DATE, TOTAL_CONTRIBUTION_MODAL) values " +
                "(1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}-P', '1', '0', 1, date '2024-06-10', 700), (1, 1, '1', 1, 1, 'F', 'P', 'O', '2024', '{T}-P', '1', '0', 2, date '2024-06-20', 300)");
            using (var api = Host.BearerClient())
            {
                // The route covers every partner, so the tagged partner's single row is picked out
                // by name.
                var mine = JArray.Parse(Host.Post(api, "api/Reports/GetFlashReportData", new { OrgId = 1, DateFrom = "01-06-2024", ToDate = "30-06-2024" }))
                    .Single(r => (string)r["PARTNER_NAME"] == tag + " Partner");
                // Of the two submitted documents, exactly one must count as a proposal for the
                // current month.
                Assert.Equal(1m, (decimal)mine["NO_OF_PROPOSAL_CURRENT_MONTH"]);
                Assert.Equal(1000m, (decimal)mine["YEAR_TO_DATE_CURRENT_YEAR_F"]);
            }
        }
    }
}
