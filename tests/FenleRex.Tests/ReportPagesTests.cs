/*
 * Integration tests that sign in to a running web host over HTTP, insert tagged rows straight into
 * Oracle tables, then fetch report, dashboard and pivot-grid pages and check that the inserted
 * values appear in the returned HTML. The constructor signs in, so the cookie container holds a
 * session before any test runs. Each test seeds its own rows, and Dispose deletes rows in the six
 * seeded tables whose keys start with the tag. The tag and numeric code are random for each
 * instance, which keeps each test's rows apart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// A report page (ReportViewer stand-in), a dashboard viewer and a pivot grid (DevExpress stand-in),
    /// opened signed in through the host that start.sh runs, each showing rows this test inserted.
    /// </summary>
    public class ReportPagesTests : IDisposable
    {
        const string Url = Host.Url;
        /// <summary>
        /// Redirects are off so the sign-in post returns its own 302 (Found) status for the
        /// assertion instead of following it; the cookie container carries the session cookie into
        /// later requests.
        /// </summary>
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(Url) };
        // Test rows are marked with this tag; the code is the agent / client / producer code.
        readonly string tag = "RPTT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        /// <summary>
        /// The upper bound is exclusive, so the code runs from 900000000 to 999999998. It serves as
        /// agent id, client code, producer code and party code, which lets the inserted rows match
        /// one another.
        /// </summary>
        readonly int code = new Random().Next(900000000, 999999999);

        public ReportPagesTests()
        {
            // Serialises sign-ins across all test instances that share this lock.
            lock (Host.SignInLock)
            {
                // The login page is fetched first because PostBack takes the page's HTML along
                // with the field values to post.
                string login = Get("Login.aspx");
                Assert.Equal(HttpStatusCode.Found, PostBack("Login.aspx", login, new Dictionary<string, string>
                    { { "txtUsername", "admin" }, { "txtPassword", "Admin@12345" }, { "btnLogin", "Sign in" } }).StatusCode);
                Get("AppSelection.aspx");
            }
        }

        public void Dispose()
        {
            // A fresh parameter is built for each statement instead of reusing one object. The
            // trailing % matches the bare tag and tag-prefixed values such as "-POL", " Agent" and
            // " Participant".
            Func<OracleParameter> p = () => new OracleParameter("TAG", tag + "%");
            Db.Execute("delete from GLAS_DOC_INSTALLMENTS_T where DOCUMENT_NO like :TAG", p());
            Db.Execute("delete from TK_DOC_HEADER_T where DOCUMENT_NO like :TAG", p());
            Db.Execute("delete from AM_AGENT_T where AGENT_NAME like :TAG", p());
            Db.Execute("delete from GLAS_CLIENT_SETUP_T where CLIENT_DESC like :TAG", p());
            Db.Execute("delete from TK_CLAIM_INTIMATION_T where CLAIM_NO like :TAG", p());
            Db.Execute("delete from CLAIM_REGISTRATION_T where CLAIM_NO like :TAG", p());
        }

        string Get(string path)
        {
            // Blocks on Result and never checks the status, so an error page comes back as text
            // and fails only at the later assertions.
            return http.GetAsync(path).Result.Content.ReadAsStringAsync().Result;
        }

        HttpResponseMessage PostBack(string path, string page, Dictionary<string, string> values)
        {
            return Host.PostBack(http, path, page, values);
        }

        /// <summary>An agent, a participant and a posted policy of theirs with one unpaid instalment due 40 days ago.</summary>
        void InsertPolicy()
        {
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_NAME, AGENT_STATUS) values (1, :ID, :NAME, 'A')",
                new OracleParameter("ID", code.ToString()), new OracleParameter("NAME", tag + " Agent"));
            Db.Execute("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC) values (1, :CODE, :NAME)",
                new OracleParameter("CODE", code), new OracleParameter("NAME", tag + " Participant"));
            // The policy header is posted (POSTING_TAG 'Y'), commenced 60 days ago and expires in
            // 300 days.
            Db.Execute("insert into TK_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, " +
                "DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, POSTING_TAG, PRODUCER_CODE, " +
                "PPS_PARTY_CODE, GDH_COMM_DATE, GDH_EXPIRY_DATE, PAYMENT_MODE, GDH_GROSS_PREMIUM) values (1, 1, 1, 'RPT', '1', 'G', 'P', 'O', :DOC, " +
                "'2024', 1, 0, :REF, 'Y', :PRODUCER, :PARTY, trunc(sysdate) - 60, trunc(sysdate) + 300, 'M', 1234.5)",
                new OracleParameter("DOC", tag), new OracleParameter("REF", tag + "-POL"), new OracleParameter("PRODUCER", code), new OracleParameter("PARTY", code));
            // The instalment repeats the header's key columns so it belongs to that document; it
            // fell due 40 days ago and nothing has been received.
            Db.Execute("insert into GLAS_DOC_INSTALLMENTS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, " +
                "DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, DUE_DATE, GROSS_CONT_AFTER_DISC, RECEIVED_AMOUNT) " +
                "values (1, 1, '1', 'RPT', 1, 'G', 'P', 'O', :DOC, '2024', '1', '0', trunc(sysdate) - 40, 1234.5, 0)", new OracleParameter("DOC", tag));
        }

        static string Day(int offset)
        {
            // The invariant culture fixes the English month abbreviation, so the URL text does not
            // depend on the machine's locale.
            return DateTime.Today.AddDays(offset).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void AgingReportShowsTheInsertedPolicy()
        {
            InsertPolicy();
            // The window from 45 to 35 days back brackets the instalment's due date 40 days back,
            // and the agent and policy filters narrow the report to the seeded row.
            string page = Get("Reports/AgingReport/AgingReport.aspx?OrgId=1&CHANNEL_ID=&AGENT_ID=" + code + "&GDH_DOC_REFERENCE_NO=" + tag +
                "-POL&DateFrom=" + Day(-45) + "&DateTo=" + Day(-35) + "&PolicyType=All");
            Assert.Contains("ParticipantDetails (1 row)", page);
            Assert.Contains(tag + "-POL", page);
            Assert.Contains(tag + " Participant", page);
            Assert.Contains("AgentWise (1 row)", page);
            Assert.Contains(tag + " Agent", page);
        }

        [Fact]
        public void AgentDashboardShowsTheInsertedAgent()
        {
            InsertPolicy();
            string page = Get("FintechAnalysis/DashboardViewers/AMAgentViewer.aspx");
            // N0 adds group separators, so 912345678 becomes "912,345,678". The tag holds only
            // letters and digits, so it needs no regex escaping.
            Assert.Matches("<td[^>]*>" + code.ToString("N0", CultureInfo.InvariantCulture) + "</td><td>" + tag + " Agent</td><td>A</td><td[^>]*>1</td>", page);
        }

        [Fact]
        public void ClaimRegisterPivotGridShowsTheInsertedClaim()
        {
            // The page's query reads organisation 5 only.
            Db.Execute("insert into TK_CLAIM_INTIMATION_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, POLICY_NO, CLAIM_STATUS, " +
                "EVENT_DATE, REPORTING_DATE, CAUSE_OF_LOSS) values (5, 1, 1, '1', :CLAIM, :POL, 'I', trunc(sysdate) - 10, trunc(sysdate) - 5, 'Accident')",
                new OracleParameter("CLAIM", tag), new OracleParameter("POL", tag + "-POL"));
            // registered with its provisional amount, not settled yet
            Db.Execute("insert into CLAIM_REGISTRATION_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, INITIAL_CLAIM_AMOUNT) values (5, 1, '1', '1', :CLAIM, 7654.32)",
                new OracleParameter("CLAIM", tag));
            string path = "FintechAnalysis/PivotGrids/ClaimRegisterPivotGrid.aspx";
            // The start and end dates of 11 and 9 days back bracket the claim's event date of 10
            // days back.
            var r = PostBack(path, Get(path), new Dictionary<string, string> {
                { "deStart", DateTime.Today.AddDays(-11).ToString("yyyy-MM-dd") }, { "deEnd", DateTime.Today.AddDays(-9).ToString("yyyy-MM-dd") },
                { "btnSubmit", "Submit" } });
            string page = r.Content.ReadAsStringAsync().Result;
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            Assert.Contains("dx-pivotgrid", page);
            Assert.Contains(tag, page);
            // The amount is expected with a thousands separator and two decimals.
            Assert.Contains("7,654.32", page);
        }
    }
}
