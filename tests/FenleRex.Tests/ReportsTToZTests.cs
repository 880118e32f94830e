/*
 * Inserts database rows marked with a per-test tag and numeric code, opens report pages through
 * Host with the form fields each page expects, and checks the returned HTML for data-set row
 * counts, names and runs of table cells. Each test class instance gets its own tag and code, and
 * Dispose deletes everything matching them afterwards. The insert helpers build fixtures that
 * several tests share: tickets, individual life policies and their contributions, fund units,
 * travel policies and group policies. A test always inserts its rows before posting, because the
 * viewer reads them when it answers. Post, Cells and Day turn posted fields, expected cells and
 * relative dates into the strings the pages send and show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The report pages of Reports/TaskCountReport to Reports/uwSheetReport, opened signed in through the host that
    /// start.sh runs: each viewer, posted the fields its parameter page (or the screen that opens it) sends, shows rows
    /// this test inserted (marked with a tag and a code of their own, deleted again in Dispose).
    /// Its individual life rows have text document numbers in the numbered year: it shares the proposals' collection.
    /// </summary>
    [Collection("Individual life proposals")]
    public class ReportsTToZTests : IDisposable
    {
        /// <summary>
        /// "G8" plus the first eight hex digits of a new GUID, upper-cased, gives a ten-character
        /// prefix. Every text key inserted here starts with it, so Dispose can delete by LIKE on
        /// the prefix without touching other data. xUnit builds a new instance for each test, so
        /// each test gets its own tag.
        /// </summary>
        readonly string tag = "G8" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        /// <summary>
        /// Random.Next excludes its upper bound, so the code lies between 800000000 and 899999998.
        /// code + 1, used for a second agent and a second rider, therefore stays within int.
        /// </summary>
        readonly int code = new Random().Next(800000000, 899999999);
        /// <summary>
        /// Stays null until Http is first read, so tests that never post open no client.
        /// </summary>
        HttpClient http;

        /// <summary>
        /// Creates the signed-in client on first use and reuses it for the rest of the test. The 34
        /// matches the application id checked in the menu table by MenuPageOpens.
        /// </summary>
        HttpClient Http { get { return http ?? (http = Host.PageClient(34)); } }

        /// <summary>
        /// Runs after each test and removes rows whether the test passed or failed, so a failure
        /// doesn't leave rows that a later run would count.
        /// </summary>
        public void Dispose()
        {
            // Factories give each statement a fresh parameter object instead of sharing one
            // instance across commands. The trailing % makes the tag a prefix match, so values
            // such as tag + "B" or tag + "-REF" are caught too.
            Func<OracleParameter> t = () => new OracleParameter("T", tag + "%");
            Func<OracleParameter> c = () => new OracleParameter("C", code);
            // Every table here is keyed by DOCUMENT_NO. The helpers below store either the bare
            // tag or tag + "B" there, and both match the prefix.
            foreach (string table in new[] { "IL_DOC_HEADER_T", "IL_TOPUP_SUSPENSE_T", "IL_DOC_DEDUCTION_T", "IL_DOC_INSTALLMENTS_ALLOC_T", "IL_DOC_ALLOCATIONHD_T", "IL_DOC_CLIENT_T", "IL_DOC_CLIENT_PERS_INFO_T", "IL_DOC_ADDRESS_T", "IL_DOC_ALLOC_DTL_BREAKUP_T", "IL_DOC_ALLOC_DTL_REINS_T",
                "TK_ILLUSTRATIONHD_POS", "TK_DOC_HEADER_T", "GLAS_DOC_INSURED_ITEMS_T", "GLAS_DOC_BENEFIT_T", "GLAS_DOC_INSURED_BENEFIT_UW_T" })
                Db.Execute("delete from " + table + " where DOCUMENT_NO like :T", t());
            // Tickets are found by their reference numbers, tag + "-T1" and tag + "-T2", not by
            // document number.
            Db.Execute("delete from TICKET_T where TICKET_REF_NO like :T", t());
            Db.Execute("delete from TKT_RESPONSIBLE_DEPT_T where DEPT_NAME like :T", t());
            Db.Execute("delete from TKT_RESP_DEPT_ISM_T where ISM_DESC like :T", t());
            Db.Execute("delete from USER_PROJECT_T where PROJECT_NAME like :T", t());
            Db.Execute("delete from TASK_MANAGER_T where TASK_NAME like :T", t());
            Db.Execute("delete from IL_DOC_SETTLEMENT_HD_T where PMD_REF_NO like :T", t());
            // These tables carry no tag text, only the numeric application id copied in
            // ProjectReportShowsTheProjectsTasks, so they are matched by code exactly.
            Db.Execute("delete from GEN_PARAM_SETUPHD_T where APPLICATION_ID = :C", c());
            Db.Execute("delete from GEN_PARAM_SETUP_DTL_T where APPLICATION_ID = :C", c());
            Db.Execute("delete from CUST_TAX_SETUP_T where TAX_NAME like :T", t());
            Db.Execute("delete from FUND_SETUP_T where FUND_DESC like :T", t());
            Db.Execute("delete from IL_FUND_PRICE_HISTORY_T where FUND_CODE = :C", c());
            Db.Execute("delete from IL_TOPUP_REQUEST_T where TOPUP_DESC like :T", t());
            Db.Execute("delete from GLAS_BENEFIT_SETUP_T where BENEFIT_DESC like :T", t());
            // Only organisation 5's mapping is removed, which is the only one
            // UwReportExtraMortalityListsTheProposalWithItsMember inserts. The ORG_ID filter keeps
            // other organisations' mappings of a clashing benefit code.
            Db.Execute("delete from GLAS_SUB_PROD_BENEFIT_MAP_T where ORG_ID = 5 and BENEFIT_CODE = :C", c());
            Db.Execute("delete from AM_AGENT_T where AGENT_NAME like :T", t());
            Db.Execute("delete from AM_AGENT_TERMINATION_T where TERMINATION_ID = :C", c());
            Db.Execute("delete from AM_TERMINATION_CHANNEL_MODEL_T where TERMINATED_ID = :C", c());
            Db.Execute("delete from AM_TERMINATION_DOC_DETAIL_T where TERMINATION_ID = :C", c());
            Db.Execute("delete from TRAVLE_POLICY_T where POLICY_NUMBER like :T", t());
            Db.Execute("delete from TRAVEL_PLAN_T where PLAN_NAME like :T", t());
            Db.Execute("delete from PLAN_TERMS_CONDITIONS_T where TERMS_CONDITIONS like :T", t());
            Db.Execute("delete from TRAVEL_INVOICE_HEADER_T where INVOICE_NO = :C", c());
            Db.Execute("delete from TRAVEL_INVOICE_DETAIL_T where INVOICE_NO = :C", c());
            // UserAuditShowsTheUserAndEmployee stores the user name lower-cased, so the pattern is
            // lower-cased as well. Otherwise LIKE would not match it.
            Db.Execute("delete from SM_USERS_T where USERNAME like :T", new OracleParameter("T", tag.ToLowerInvariant() + "%"));
            Db.Execute("delete from EMPLOYEE where EMPLOYEENUMBER like :T", t());
            Db.Execute("delete from AML_SEARCH_HISTORY where SEARCH_TERM like :T", t());
            // Disposes only a client that Http actually created.
            if (http != null) http.Dispose();
        }

        /// <summary>
        /// Supplies one test case per entry, 25 in all, each made into a
        /// "Reports/&lt;folder&gt;/&lt;page&gt;.aspx" path.
        /// </summary>
        public static IEnumerable<object[]> Pages()
        {
            foreach (string page in new[] { "TaskCountReport/TaskCountParams", "TaskDataExtractReport/TaskDataExtractParams",
                "TaskPercentageReport/TaskPercentageParams", "TaskRegister/UserProjectReport", "TaxCertificateIL/TaxCertificateILParams",
                "TravelPolicy/TravelPolicyParam", "ULIPContributionReport/ULIPContributionReport", "UnitReports/UnitReportParam", "uwSheetReport/uwSheetReportParam",
                "TaxCertificate/TaxCertificate", "TerminationLetter/TerminationLetterClientForm", "TerminationLetter/Termination_Letter",
                "TopupAddition/TopupAdditionReportForm", "TravelPolicyInvoiceReport/TravelPolicyInvoiceReport", "UND/UnderWriting",
                "UWDecisionLetter/UWDecisionLetter", "UWReports/UWReport", "UndActivity/UndActivity", "UnitAccountStatement/UnitAccountStatement",
                "UnitAllocationLetter/UnitAllocationLetter", "UserAuditReport/UserAudit", "VELMEBEXIllustartion/VELMEBEXIllustartion",
                "VELMEBEXWelcomeLetter/VELMEBEXWelcomeLetter", "WebSearch/SearchHistory", "WelcomeLetter/Welcome_Letter" })
                yield return new object[] { "Reports/" + page + ".aspx" };
        }

        /// <summary>
        /// Each menu entry of these folders opens: a parameter page shows its form with the button that opens its viewer; a
        /// viewer opened without the fields its screen posts shows its form, or the code's own answer that the report can't open.
        /// </summary>
        [Theory]
        [MemberData(nameof(Pages))]
        public void MenuPageOpens(string path)
        {
            // Uses its own client inside a using block rather than the shared Http, so each theory
            // case opens and closes its own connection.
            using (var client = Host.PageClient(34))
            {
                // The menu check comes after the page has opened, so a failure here names the page
                // that didn't load before it points at a missing menu row.
                string html = Host.OpenPage(client, path);
                // The path must appear exactly once among application 34's menu URLs. Both a
                // missing entry and a duplicate fail.
                Assert.Equal("1", Db.Scalar("select count(*) from SM_APPLICATION_MENU_T where APPLICATION_ID = 34 and MENU_URL = :U", P("U", path)));
                // A page marked data-screen is a screen that hands off to a viewer, so it must
                // carry a data-open link to a Reports .aspx page. Any other page must show a form,
                // or the JSON error status that the viewer's code answers with when it can't open.
                if (html.Contains("data-screen"))
                    Assert.Matches("data-open=\"Reports/[^\"]+\\.aspx\"", html);
                else
                    Assert.True(html.Contains("<form") || html.Contains("\"status\":\"error\""), path + ": " + html);
            }
        }

        /// <summary>
        /// Each field is a "name=value" string split at its first '=' only, so a value may itself
        /// contain '='. "ddlPolicies=" posts an empty value. A field without '=' fails on f[1], and
        /// a repeated name fails in ToDictionary.
        /// </summary>
        string Post(string path, params string[] fields)
        {
            var form = fields.Select(f => f.Split(new[] { '=' }, 2)).ToDictionary(f => f[0], f => f[1]);
            string html = Host.OpenReport(Http, path, form);
            // Every posted report must come back without the error status, so a test fails here,
            // with the page's answer, before its own asserts run.
            Assert.DoesNotContain("\"status\":\"error\"", html);
            return html;
        }

        /// <summary>
        /// Shorthand that keeps the many insert calls short. Each call makes a new parameter.
        /// </summary>
        static OracleParameter P(string name, object value) { return new OracleParameter(name, value); }

        /// <summary>A pattern of table cells (the stand-in viewer's td elements) in a row, one after the other.</summary>
        static string Cells(params object[] values)
        {
            // Each value is turned into text and regex-escaped, so "12.5" or "-" match literally.
            // Consecutive cells must touch, with no whitespace between </td> and the next <td>.
            // The [^>]* allows attributes on each cell.
            return string.Concat(values.Select(v => "<td[^>]*>" + System.Text.RegularExpressions.Regex.Escape(v.ToString()) + "</td>"));
        }

        static string Day(int offset, string format)
        {
            // The invariant culture keeps "dd-MMM-yyyy" month abbreviations and the "/" separator
            // fixed, whatever the machine's locale. Day(-5, "dd-MMM-yyyy") is the date five days
            // ago in the form the viewers print.
            return DateTime.Today.AddDays(offset).ToString(format, CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------- tasks (tickets) and projects

        /// <summary>A department with an issue, and two closed tickets of it made today.</summary>
        void InsertTickets()
        {
            // DEPT_ID and ISM_CODE are stored as text. The tickets below refer to this department
            // by the same code, in both ISM_DEPARTMENT and RESPONSIBLE_DEPT.
            Db.Execute("insert into TKT_RESPONSIBLE_DEPT_T (ORG_ID, DEPT_ID, DEPT_NAME) values (1, :C, :N)", P("C", code.ToString()), P("N", tag + " Dept"));
            Db.Execute("insert into TKT_RESP_DEPT_ISM_T (ORG_ID, DEPT_ID, ISM_CODE, ISM_DESC) values (1, :C, 'I1', :N)", P("C", code.ToString()), P("N", tag + " Issue"));
            // ticket ids are numbers, as the ticket screen numbers them (max + 1 of the organisation's): two free ones above the highest
            long ticket = Convert.ToInt64(Db.Scalar("select nvl(max(to_number(TICKET_ID)), 0) from TICKET_T where ORG_ID = 1 and TICKET_ID ~ '^[0-9]+$'")) + new Random().Next(10, 100);
            // Both tickets are closed ('C') and created now, so a date range of yesterday to
            // tomorrow includes them. Their document numbers, tag + "-D1" and "-D2", are what
            // TaskPercentage links to a policy.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into TICKET_T (ORG_ID, TICKET_ID, TICKET_REF_NO, TICKET_DETAIL, DOCUMENT_NO, TICKET_STATUS, ISM_DEPARTMENT, RESPONSIBLE_DEPT, ISM, " +
                    "CREATED_BY, CREATION_DATE, CLOSED_AT) values (1, :ID, :REF, 'report test', :DOC, 'C', :C, :C, 'I1', 'admin', sysdate, sysdate)",
                    P("ID", (ticket + i).ToString()), P("REF", tag + "-T" + i), P("DOC", tag + "-D" + i), P("C", code.ToString()));
        }

        [Fact]
        public void TaskCountShowsTheDepartmentsTickets()
        {
            InsertTickets();
            // DepartmentName carries the department's code, not its name. The dates run from one
            // day back to one day ahead so that tickets stamped with sysdate fall inside, whatever
            // the time of day.
            string page = Post("Reports/TaskCountReport/Task_Count.aspx", "OrgId=1", "DepartmentName=" + code, "ddlPolicies=", "ddlTot=-1",
                "CHANNEL_ID_md_f_=", "TASK_STATUS=All", "DateFrom=" + Day(-1, "dd/MM/yyyy"), "ToDate=" + Day(1, "dd/MM/yyyy"));
            Assert.Contains("TaskCountInformation (2 rows)", page);
            Assert.Contains(tag + "-T1", page);
            Assert.Contains(tag + "-T2", page);
        }

        [Fact]
        public void TaskDataExtractShowsTheDepartmentsTickets()
        {
            InsertTickets();
            // This viewer is posted both the department code and its tagged name. The empty
            // filters post no restriction.
            string page = Post("Reports/TaskDataExtractReport/TaskDataExtract.aspx", "OrgId=1", "DepartmentCode=" + code, "DepartmentName=" + tag + " Dept",
                "ddlPolicies=", "ASSIGNED_TO=", "ASSIGNED_BY=", "PARTNER=", "GROUP=", "REGION=", "DateFrom=" + Day(-1, "dd/MM/yyyy"), "ToDate=" + Day(1, "dd/MM/yyyy"));
            Assert.Contains("TaskDataExtractInfo (2 rows)", page);
            Assert.Contains(tag + "-T1", page);
            Assert.Contains(tag + "-D2", page);
        }

        [Fact]
        public void TaskPercentageCountsTheDepartmentsTickets()
        {
            InsertTickets();
            string page = Post("Reports/TaskPercentageReport/TaskPercentage.aspx", "OrgId=1", "DepartmentName=" + code, "ddlPolicies=0",
                "DateFrom=" + Day(-1, "dd/MM/yyyy"), "ToDate=" + Day(1, "dd/MM/yyyy"));
            Assert.Contains("TaskPercentageInformation (1 row)", page);
            // One row for the department's issue. Both tickets count, so the issue shows 2, with
            // 100.00 in both percentage cells.
            Assert.Matches(Cells(tag + " Dept", "100.00", 0, tag + " Issue", 2, "100.00"), page);
            // with a policy key: only the ticket on that policy's document (same partner and branch) counts
            Db.Execute("update TICKET_T set PARTNER_ID = :C, PARTNER_BRANCH_ID = :C where TICKET_REF_NO = :R", P("C", code), P("R", tag + "-T1"));
            // The policy header links the key tag + "-KEY" to document reference tag + "-D1", the
            // DOCUMENT_NO of ticket T1. It uses the same partner and branch that the update above
            // gave T1.
            Db.Execute("insert into IL_DOC_HEADER_T (" + IlCols + ", DOC_REFERENCE_NO, DOC_REFERENCE_KEY, PARTNER_ID, PARTNER_BRANCH_ID) values (" + IlVals +
                ", :REF, :KEY, :C, :C)", P("DOC", tag), P("REF", tag + "-D1"), P("KEY", tag + "-KEY"), P("C", code));
            // Posting that key instead of 0 keeps only T1. The issue's count falls from 2 to 1
            // while the percentages stay 100.00, as the next assert checks.
            page = Post("Reports/TaskPercentageReport/TaskPercentage.aspx", "OrgId=1", "DepartmentName=" + code, "ddlPolicies=" + tag + "-KEY",
                "DateFrom=" + Day(-1, "dd/MM/yyyy"), "ToDate=" + Day(1, "dd/MM/yyyy"));
            Assert.Contains("TaskPercentageInformation (1 row)", page);
            Assert.Matches(Cells(tag + " Dept", "100.00", 0, tag + " Issue", 1, "100.00"), page);
        }

        [Fact]
        public void ProjectReportShowsTheProjectsTasks()
        {
            // The project id is the code and the task names start with the tag, which gives
            // Dispose two separate ways to find these rows.
            Db.Execute("insert into USER_PROJECT_T (ORG_ID, PROJECT_ID, PROJECT_NAME, PROJECT_START_DATE) values (1, :C, :N, sysdate)", P("C", code), P("N", tag + " Project"));
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into TASK_MANAGER_T (ORG_ID, PROJECT_ID, TASK_ID, TASK_NAME, TASK_DESC, TASK_CATEGORY, TASK_PRIORITY, TASK_STATUS, TASK_ASSIGNEE, " +
                    "CREATED_BY) values (1, :C, :I, :N, 'report test', 'D', 'H', 'C', '1', 'admin')", P("C", code), P("I", i), P("N", tag + " Task " + i));
            // OrgName is posted an organisation id and ApplicationId picks whose task setups are
            // read. Here that is application 12 of organisation 1.
            string page = Post("Reports/TaskRegister/ProjectReportViewer.aspx", "OrgName=1", "ProjectId=" + code, "ApplicationId=12");
            Assert.Contains("ProjectReport (2 rows)", page);
            Assert.Contains(tag + " Task 1", page);
            Assert.Contains(tag + " Task 2", page);
            Assert.Contains(tag + " Project", page);
            // the same project and tasks in organisation 2, with its own task setups (of an application of the test's code)
            Db.Execute("insert into GEN_PARAM_SETUPHD_T (ORG_ID, APPLICATION_ID, SETUP_ID, SETUP_NAME, ACTIVE) select 2, :C, SETUP_ID, SETUP_NAME, ACTIVE " +
                "from GEN_PARAM_SETUPHD_T where ORG_ID = 1 and APPLICATION_ID = 12 and SETUP_NAME like 'TASK %'", P("C", code));
            // Must follow the header copy. The subquery picks the setup ids just copied under the
            // code, so it finds nothing if run first.
            Db.Execute("insert into GEN_PARAM_SETUP_DTL_T (ORG_ID, APPLICATION_ID, SETUP_ID, ABBREVIATION, DESCRIPTION, ACTIVE) select 2, :C, SETUP_ID, ABBREVIATION, " +
                "DESCRIPTION, ACTIVE from GEN_PARAM_SETUP_DTL_T where ORG_ID = 1 and APPLICATION_ID = 12 and SETUP_ID in (select SETUP_ID from GEN_PARAM_SETUPHD_T where APPLICATION_ID = :C)", P("C", code));
            // Moves the project and its tasks to organisation 2. The post below then finds its two
            // rows only through organisation 2 and the copied setups.
            Db.Execute("update USER_PROJECT_T set ORG_ID = 2 where PROJECT_NAME like :T", P("T", tag + "%"));
            Db.Execute("update TASK_MANAGER_T set ORG_ID = 2 where TASK_NAME like :T", P("T", tag + "%"));
            Assert.Contains("ProjectReport (2 rows)", Post("Reports/TaskRegister/ProjectReportViewer.aspx", "OrgName=2", "ProjectId=" + code, "ApplicationId=" + code));
        }

        // ---------------------------------------------------------------- individual life letters

        const string IlCols = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, " +
            "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO";
        /// <summary>
        /// Values for IlCols in the same order. :DOC is bound on each call, so the same values
        /// serve the tag's header and every child row of that document.
        /// </summary>
        const string IlVals = "1, 1, '13', 13, 1301, 'I', 'P', :DOC, 'O', '2026', '1', '0'";

        /// <summary>
        /// The same values as IlVals in a different order, with the application id and the document
        /// number last, joined by commas. Tests post this as RefKey and ReferenceKey, and
        /// InsertPolicy stores it as DOC_REFERENCE_KEY.
        /// </summary>
        string Key { get { return "1,1,13,1301,I,P,O,2026,1,0,13," + tag; } }

        /// <summary>
        /// The document's key columns as "name=value" fields, holding the same values as IlVals,
        /// for viewers posted a document column by column.
        /// </summary>
        string[] DocFields
        {
            get
            {
                return new[] { "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=13", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "TAKAFUL_TYPE=I",
                    "DOCUMENT_TYPE=P", "DOCUMENT_NO=" + tag, "RECORD_TYPE=O", "DOCUMENT_YEAR=2026", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0" };
            }
        }

        /// <summary>A policy of plan 13/1301 in force, its holder named with the tag.</summary>
        void InsertPolicy(string more = "", string moreVals = "", params OracleParameter[] ps)
        {
            // REF is bound twice, as DOC_REFERENCE_NO and MASTER_REF_NO, so both hold tag +
            // "-REF". CLIENT_CODE gets the numeric code.
            var all = new List<OracleParameter> { P("DOC", tag), P("REF", tag + "-REF"), P("KEY", Key), P("NAME", tag + " Holder"), P("CC", code) };
            // Extra parameters come from the caller, for placeholders it puts in moreVals.
            all.AddRange(ps);
            // more and moreVals are appended right after CREATION_DATE and sysdate. Each must
            // begin with a comma and name as many columns as values, for example ", AGENT_ID" with
            // ", :AGENT". Commencement and issue are both 30 days ago. With the defaults nothing
            // is added.
            Db.Execute("insert into IL_DOC_HEADER_T (" + IlCols + ", DOC_REFERENCE_NO, MASTER_REF_NO, DOC_REFERENCE_KEY, NAME1, CNIC_NO, UNDWT_STATUS, POSTING_TAG, " +
                "PAYMENT_MODE, CLIENT_CODE, COMM_DATE, ISSUE_DATE, CREATION_DATE" + more + ") values (" + IlVals + ", :REF, :REF, :KEY, :NAME, '4210188877766', 8, 'Y', 'A', " +
                ":CC, trunc(sysdate) - 30, trunc(sysdate) - 30, sysdate" + moreVals + ")", all.ToArray());
        }

        /// <summary>Two contributions of the policy, posted: 1000 due 20 days ago and 2000 due 10 days ago.</summary>
        void InsertPaidInstallments()
        {
            // i = 1 gives instalment 1 of 1000, due 30 − 10 = 20 days ago. i = 2 gives instalment
            // 2 of 2000, due 10 days ago. Both are posted ('Y'), for a total of 3000.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into IL_DOC_INSTALLMENTS_ALLOC_T (" + IlCols + ", INSTALLMENT_NO, DUE_DATE, BASIC_CONTRIBUTION_MODAL, TOTAL_CONTRIBUTION_MODAL, " +
                    "POSTING_TAG) values (" + IlVals + ", :I, trunc(sysdate) - " + (30 - 10 * i) + ", :A, :A, 'Y')", P("DOC", tag), P("I", i), P("A", 1000 * i));
        }

        [Fact]
        public void TaxCertificateShowsThePolicyHolder()
        {
            InsertPolicy();
            InsertPaidInstallments();
            // the posted settlement, numbered as the code numbers them
            int sett = Convert.ToInt32(Db.Scalar("select nvl(max(SETT_NO),0)+1 from IL_DOC_SETTLEMENT_HD_T"));
            Db.Execute("insert into IL_DOC_SETTLEMENT_HD_T (ORG_ID, BRANCH_ID, SETT_NO, PMD_REF_NO, REQUEST_DATE, SETT_DATE, SETT_AMOUNT) values (1, 1, :S, :REF, " +
                "trunc(sysdate) - 5, trunc(sysdate) - 2, 4321)", P("S", sett), P("REF", tag + "-REF"));
            // The settlement number is added to the document's key fields.
            string page = Post("Reports/TaxCertificate/TaxCertificate.aspx", DocFields.Concat(new[] { "SettNo=" + sett }).ToArray());
            Assert.Contains(">A (1 row)", page);
            // The request date, the settlement date (5 and 2 days ago) and the amount, in adjacent
            // cells.
            Assert.Matches(Cells(Day(-5, "dd-MMM-yyyy"), Day(-2, "dd-MMM-yyyy"), 4321), page);
            Assert.Contains("WL (1 row)", page);
            Assert.Contains(tag + " Holder", page);
            Assert.Contains(tag + "-REF", page);
        }

        [Fact]
        public void TaxCertificateILSumsTheContributionsOfTheTaxYear()
        {
            InsertPolicy();
            InsertPaidInstallments();
            // The tax year runs from 100 days back to 100 days ahead, which covers both due dates
            // (20 and 10 days ago).
            Db.Execute("insert into CUST_TAX_SETUP_T (ORG_ID, TAX_ID, TAX_NAME, FROMDATE, TODATE) values (1, :C, :N, trunc(sysdate) - 100, trunc(sysdate) + 100)",
                P("C", code.ToString()), P("N", tag + " Tax year"));
            string page = Post("Reports/TaxCertificateIL/TaxCertificateIL.aspx", "RefKey=" + Key, "TaxYears=" + code);
            Assert.Contains(tag + " Holder", page);
            Assert.Contains("A (1 row)", page);
            // 1000 + 2000 = 3000 summed over the year, followed by the year's bounds.
            Assert.Matches(Cells(3000, Day(-100, "dd-MMM-yyyy"), Day(100, "dd-MMM-yyyy")), page);
        }

        [Fact]
        public void UnderwritingLetterShowsTheIllustrationsParticipant()
        {
            InsertPolicy();
            // The illustration's CONVERTED_DOC_NO is the policy's reference number, tag + "-REF".
            // That is the DocRef posted below.
            Db.Execute("insert into TK_ILLUSTRATIONHD_POS (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DOCUMENT_NO, DOCUMENT_YEAR, " +
                "ISSUE_COUNT, DOC_REFERENCE_NO, CONVERTED_DOC_NO, NAME1, MIDDLE_NAME1, LAST_NAME1) values (1, 1, '13', 13, 1301, :DOC, '2026', '1', :ILL, :REF, :N, 'M', 'Last')",
                P("DOC", tag), P("ILL", tag + "-ILL"), P("REF", tag + "-REF"), P("N", tag + " First"));
            string page = Post("Reports/UND/UnderWriting.aspx", DocFields.Concat(new[] { "OrgId=1", "DocRef=" + tag + "-REF" }).ToArray());
            Assert.Contains("UND (1 row)", page);
            // The first, middle and last names joined with single spaces.
            Assert.Contains(tag + " First M Last", page);
            Assert.Contains(tag + "-ILL", page);
        }

        [Fact]
        public void DecisionAndWelcomeLettersShowThePolicyHolder()
        {
            InsertPolicy();
            InsertPaidInstallments();
            // All three letters are posted the same document fields and must show the holder's
            // row.
            foreach (string path in new[] { "Reports/UWDecisionLetter/UWDecisionLetter.aspx", "Reports/WelcomeLetter/Welcome_Letter.aspx",
                "Reports/VELMEBEXWelcomeLetter/VELMEBEXWelcomeLetter.aspx" })
            {
                string page = Post(path, DocFields.Concat(new[] { "OrgId=1" }).ToArray());
                Assert.Contains("WL (1 row)", page);
                Assert.Contains(tag + " Holder", page);
            }
            // Posting the reference key alone, with no key columns, gives a separate one-row data
            // set.
            Assert.Contains("Other (1 row)", Post("Reports/WelcomeLetter/Welcome_Letter.aspx", "OrgId=1", "ReferenceKey=" + Key));
        }

        [Fact]
        public void TopupAdditionShowsTheTopup()
        {
            InsertPolicy();
            // The top-up is tied to the policy only through TOPUP_DOC_NO_KEY = Key. The viewer is
            // posted the top-up id alone and must still find the holder.
            Db.Execute("insert into IL_TOPUP_REQUEST_T (ORG_ID, BRANCH_ID, TOP_UP_ID, TOPUP_AMOUNT, TOPUP_DESC, TOPUP_DOC_NO_KEY, TRANSFER_DATE) values " +
                "(1, 1, :C, 7654, :N, :KEY, trunc(sysdate))", P("C", code), P("N", tag + " Topup"), P("KEY", Key));
            string page = Post("Reports/TopupAddition/TopupAdditionReportForm.aspx", "OrgId=1", "BranchId=1", "TopUpId=" + code);
            Assert.Contains(tag + " Holder", page);
            // The amount next to today's transfer date.
            Assert.Matches(Cells(7654, Day(0, "dd-MMM-yyyy")), page);
        }

        // ---------------------------------------------------------------- units

        /// <summary>
        /// A fund named with the tag, its price today, and the policy's regular contribution allocated to it: 10 units on
        /// each of two days.
        /// </summary>
        void InsertUnits()
        {
            // Inserts the policy itself, so tests that call InsertUnits don't call InsertPolicy as
            // well.
            InsertPolicy();
            Db.Execute("insert into FUND_SETUP_T (ORG_ID, FUND_CODE, FUND_DESC, PRICE_TYPE, ACTIVE) values (1, :C, :N, 'B', 'Y')", P("C", code), P("N", tag + " Fund"));
            // Two price rows of 12.5, 40 days ago and today, give a price for any date from the
            // policy's start onward.
            Db.Execute("insert into IL_FUND_PRICE_HISTORY_T (ORG_ID, FUND_CODE, SERIAL_NO, BID_PRICE, TRANSACTION_DATE) values (1, :C, 1, 12.5, trunc(sysdate) - 40)", P("C", code));
            Db.Execute("insert into IL_FUND_PRICE_HISTORY_T (ORG_ID, FUND_CODE, SERIAL_NO, BID_PRICE, TRANSACTION_DATE) values (1, :C, 2, 12.5, trunc(sysdate))", P("C", code));
            // Two breakups of 10 units at 10 each (net 100), dated 20 and 10 days ago, under
            // allocation 1, month 1. They differ only in SUB_SERIAL_NO.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into IL_DOC_ALLOC_DTL_BREAKUP_T (" + IlCols + ", ALLOCATION_ID, ALLOCATION_TYPE, MONTH_NO, SUB_SERIAL_NO, FUND_CODE, FUND_SHARE, " +
                    "NO_OF_UNITS, UNIT_PRICE, TOTAL_NET_AMOUNT, TRANSACTION_TYPE, TRANSACTION_DATE) values (" + IlVals + ", 1, 1, 1, :I, :C, 100, 10, 10, 100, 2, " +
                    "trunc(sysdate) - " + (30 - 10 * i) + ")", P("DOC", tag), P("I", i), P("C", code));
        }

        [Fact]
        public void UnitAllocationLetterShowsTheFundsUnits()
        {
            InsertUnits();
            // Only the tag's fund is allocated, so the fund summary has one row.
            string page = Post("Reports/UnitAllocationLetter/UnitAllocationLetter.aspx", DocFields.Concat(new[] { "OrgId=1" }).ToArray());
            Assert.Contains("FundWiseSummaryNew (1 row)", page);
            Assert.Contains(tag + " Fund", page);
            Assert.Contains(tag + " Holder", page);
        }

        [Fact]
        public void UnitReportShowsTheFundsIssuedUnits()
        {
            InsertUnits();
            // The range of 25 days back to today covers both transactions, at 20 and 10 days ago,
            // so both appear.
            string page = Post("Reports/UnitReports/UnitReport.aspx", "OrgId=1", "ReportParam=UIP", "DateFrom=" + Day(-25, "dd-MMM-yyyy"), "DateTo=" + Day(0, "dd-MMM-yyyy"));
            Assert.Contains("UnitReports (2 rows)", page);
            Assert.Matches(Cells(tag + " Fund", tag + "-REF"), page);
        }

        [Fact]
        public void UnitReportWithoutAReportSaysSo()
        {
            // No rows are inserted. The page's own message is expected, and Post still checks that
            // no error status came back.
            string page = Post("Reports/UnitReports/UnitReport.aspx", "OrgId=1", "ReportParam=", "DateFrom=" + Day(-25, "dd-MMM-yyyy"), "DateTo=" + Day(0, "dd-MMM-yyyy"));
            Assert.Contains("Please select Report from Report DropDown", page);
        }

        [Fact]
        public void UnitAccountStatementShowsTheAllocations()
        {
            InsertUnits();
            // 60 days back to today includes both allocations. SendSMSUnitStatement=N is posted as
            // the screen sends it.
            string page = Post("Reports/UnitAccountStatement/UnitAccountStatement.aspx", DocFields.Concat(new[] { "OrgId=1", "AllocType=1",
                "DateFrom=" + Day(-60, "dd/MM/yyyy"), "ToDate=" + Day(0, "dd/MM/yyyy"), "SendSMSUnitStatement=N" }).ToArray());
            // both allocations fall in the policy's first month: one row of 20 units
            Assert.Contains("AllocationFundBreakup (1 row)", page);
            // Fund code, fund name, allocation type 1, month 1, share 100 and the price 12.5.
            Assert.Matches(Cells(code, tag + " Fund", 1, 1, 100, "12.5"), page);
            // 10 + 10 units summed into the single row, printed with six decimals.
            Assert.Contains(">20.000000<", page);
        }

        [Fact]
        public void UlipContributionShowsTheRidersOfThePolicy()
        {
            InsertPolicy();
            for (int i = 0; i < 2; i++)
            {
                // Two rider benefits with codes code and code + 1 and short names CI and ADD.
                Db.Execute("insert into GLAS_BENEFIT_SETUP_T (ORG_ID, APPLICATION_ID, BENEFIT_CODE, BENEFIT_DESC, SHORT_NAME) values (1, '13', :C, :N, :S)",
                    P("C", code + i), P("N", tag + " Rider " + i), P("S", i == 0 ? "CI" : "ADD"));
                // Transaction type 23 with cover of 100000 and 200000 and net contributions 1234
                // and 1235, dated 5 days ago. That is inside the 10-day range posted below.
                Db.Execute("insert into IL_DOC_ALLOC_DTL_REINS_T (" + IlCols + ", TRANSACTION_TYPE, RIDER_CODE, SUB_SERIAL_NO, TRANSACTION_DATE, SUM_COVERED, " +
                    "QUOTA_SHARE_SA, NET_CONTRIBUTION) values (" + IlVals + ", 23, :C, :I, trunc(sysdate) - 5, :S, 5000, :N)", P("DOC", tag), P("C", code + i),
                    P("I", i + 1), P("S", 100000 * (i + 1)), P("N", 1234 + i));
            }
            string page = Post("Reports/ULIPContributionReport/ULIPContribution.aspx", "OrgId=1", "ReportType=S",
                "ddlDateFrom=" + Day(-10, "dd-MMM-yyyy"), "ddlDateTo=" + Day(0, "dd-MMM-yyyy"));
            Assert.Contains(tag + "-REF", page);
            Assert.Contains(">1234<", page);
            Assert.Contains(">1235<", page);
        }

        /// <summary>The UW report page as its form posts it, over the last 31 days, for every channel, partner and region.</summary>
        string UwReport(string kind, string status, string agent = "All")
        {
            // The field names, including Channal, are posted as they stand. Empty and "All" values
            // leave those filters open, and the dates run from 31 days back to today.
            return Post("Reports/UWReports/UWReport.aspx", "OrgId=1", "ReportParam=" + kind, "Policies=", "Status=" + status, "StatusDesc=All", "Channal=All", "Model=",
                "Agent=" + agent, "AgentDesc=All", "Partner=All", "Region=All", "RegionDesc=All", "Partner_branch=All", "Partner_branchDesc=All",
                "Department_name=", "Country_Code=", "STATE_NAME=", "CITY_NAME=", "DateFrom=" + Day(-31, "dd-MMM-yyyy"), "DateTo=" + Day(0, "dd-MMM-yyyy"),
                "Commission=", "Fund=", "CRSF=", "CV=");
        }

        [Fact]
        public void UwReportListsThePoliciesDeposits()
        {
            // Sets the policy's agent to the code so that the Agent filter selects only this
            // policy.
            InsertPolicy(", AGENT_ID", ", :AGENT", P("AGENT", code));
            InsertPaidInstallments();
            // "DL" with an empty status lists one row per posted contribution, 2 rows, including
            // the one due 10 days ago.
            string page = UwReport("DL", "", code.ToString());
            Assert.Contains("undreports (2 rows)", page);
            Assert.Contains(tag + "-REF", page);
            Assert.Contains(Day(-10, "dd-MMM-yyyy"), page);
        }

        /// <summary>
        /// The document delivery report lists the issued policy with its acknowledgement date; the premium register lists its
        /// two contributions (the policy's allocation made 5 days ago).
        /// </summary>
        [Fact]
        public void UwReportDeliveryAndPremiumRegisterListThePolicy()
        {
            // The acknowledgement 7 days ago is what the delivery report prints.
            InsertPolicy(", RECEIVE_ACK_DATE", ", trunc(sysdate) - 7");
            InsertPaidInstallments();
            // The allocation header 5 days ago supplies the register's allocation date.
            Db.Execute("insert into IL_DOC_ALLOCATIONHD_T (" + IlCols + ", ALLOCATION_ID, TRANSACTION_DATE) values (" + IlVals + ", 1, trunc(sysdate) - 5)", P("DOC", tag));
            string delivery = UwReport("DD", "8");
            Assert.Contains("undreports (1 row)", delivery);
            Assert.Contains(tag + "-REF", delivery);
            Assert.Contains(Day(-7, "dd-MMM-yyyy"), delivery);
            // The register lists the two contributions with the earlier due date (20 days ago) and
            // the allocation date.
            string register = UwReport("PR Report", "8");
            Assert.Contains("undreports (2 rows)", register);
            Assert.Contains(Day(-20, "dd-MMM-yyyy"), register);
            Assert.Contains(Day(-5, "dd-MMM-yyyy"), register);
        }

        [Fact]
        public void UwReportWelcomeCallListsTheSubmittedProposal()
        {
            // IlVals with DOCUMENT_TYPE 'Q' in place of 'P'. The key below uses Q too, so this
            // proposal stays apart from any policy.
            string q = "1, 1, '13', 13, 1301, 'I', 'Q', :DOC, 'O', '2026', '1', '0'";
            // A submitted proposal (SUBMIT_TAG 'Y') with underwriting status 1, matching Status=1
            // in the post below, and its agent set to the code.
            Db.Execute("insert into IL_DOC_HEADER_T (" + IlCols + ", DOC_REFERENCE_NO, MASTER_REF_NO, DOC_REFERENCE_KEY, NAME1, UNDWT_STATUS, SUBMIT_TAG, AGENT_ID, " +
                "PAYMENT_MODE, ISSUE_DATE) values (" + q + ", :REF, :REF, :KEY, :N, 1, 'Y', :C, 'A', trunc(sysdate) - 30)",
                P("DOC", tag), P("REF", tag + "-Q"), P("KEY", "1,1,13,1301,I,Q,O,2026,1,0,13," + tag), P("N", tag + " Proposer"), P("C", code));
            // the proposer as client, with a correspondence address
            Db.Execute("insert into IL_DOC_CLIENT_T (" + IlCols + ", CLIENT_CODE, ENTRY_TYPE, CLIENT_DESC) values (" + q + ", :C, 'CL', :N)", P("DOC", tag), P("C", tag), P("N", tag + " Proposer"));
            Db.Execute("insert into IL_DOC_CLIENT_PERS_INFO_T (" + IlCols + ", CLIENT_CODE, CNIC_NO) values (" + q + ", :C, '4210177766655')", P("DOC", tag), P("C", tag));
            // The correspondence address (CORRESPONDENCE_TAG 'Y') of the proposer's CL entry. Its
            // text is checked on the page.
            Db.Execute("insert into IL_DOC_ADDRESS_T (" + IlCols + ", CLIENT_CODE, ENTRY_TYPE, CORRESPONDENCE_TAG, ADDRESS_DESCRIPTION) values (" + q + ", :C, 'CL', 'Y', :A)",
                P("DOC", tag), P("C", tag), P("A", tag + " Street"));
            // Two unposted ('N') contributions due 20 and 10 days ago. The page shows the earlier
            // due date.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into IL_DOC_INSTALLMENTS_ALLOC_T (" + IlCols + ", INSTALLMENT_NO, DUE_DATE, TOTAL_CONTRIBUTION_MODAL, POSTING_TAG) values (" + q +
                    ", :I, trunc(sysdate) - " + (30 - 10 * i) + ", 1000, 'N')", P("DOC", tag), P("I", i));
            string page = UwReport("WC", "1", code.ToString());
            Assert.Contains("undreports (1 row)", page);
            Assert.Contains(tag + "-Q", page);
            Assert.Contains(tag + " Street", page);
            Assert.Contains(Day(-20, "dd-MMM-yyyy"), page);
        }

        [Fact]
        public void UwReportExtraMortalityListsTheProposalWithItsMember()
        {
            string q = "1, 1, '13', 13, 1301, 'I', 'Q', :DOC, 'O', '2026', '1', '0'";
            // A proposal under underwriting status 1 with decision 2, whose CLIENT_CODE (the code)
            // leads to the member rows below.
            Db.Execute("insert into IL_DOC_HEADER_T (" + IlCols + ", DOC_REFERENCE_NO, MASTER_REF_NO, DOC_REFERENCE_KEY, ILLUSTRATION_REF_NO, CLIENT_CODE, UNDWT_STATUS, " +
                "UNDWT_DECISION, ISSUE_DATE) values (" + q + ", :REF, :REF, :KEY, :ILL, :C, 1, 2, trunc(sysdate) - 30)",
                P("DOC", tag), P("REF", tag + "-Q"), P("KEY", "1,1,13,1301,I,Q,O,2026,1,0,13," + tag), P("ILL", tag + "-ILL"), P("C", code));
            // the member (read through the client joined as "b")
            Db.Execute("insert into IL_DOC_CLIENT_T (" + IlCols + ", CLIENT_CODE, ENTRY_TYPE, CLIENT_DESC) values (" + q + ", :C, 'CL', :N)", P("DOC", tag), P("C", code.ToString()), P("N", tag + " Member"));
            // The member's first and last names show as tag + " First Mortal".
            Db.Execute("insert into IL_DOC_CLIENT_PERS_INFO_T (" + IlCols + ", CLIENT_CODE, FIRST_NAME, LAST_NAME) values (" + q + ", :C, :F, 'Mortal')",
                P("DOC", tag), P("C", code.ToString()), P("F", tag + " First"));
            // the report's basic benefits are those mapped in organisation 5
            Db.Execute("insert into GLAS_SUB_PROD_BENEFIT_MAP_T (ORG_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, BENEFIT_CODE, MAPPING_TYPE) values (5, 13, 1301, :C, 'B')", P("C", code));
            // No agent is posted, so "All" applies and the organisation 5 mapping of the code's
            // benefit has to match.
            string page = UwReport("EM", "1");
            Assert.Contains(tag + "-ILL", page);
            Assert.Contains(tag + " First Mortal", page);
        }

        [Fact]
        public void UwReportMmdShowsThePolicysTopup()
        {
            // TOTAL_CONTRIBUTION_MODAL is added through InsertPolicy's extra columns.
            InsertPolicy(", TOTAL_CONTRIBUTION_MODAL", ", 5000");
            Db.Execute("insert into IL_TOPUP_SUSPENSE_T (" + IlCols + ", SERIAL_NO, TOPUP_AMOUNT, TOPUP_DATE) values (" + IlVals + ", 1, 4321.6, trunc(sysdate))", P("DOC", tag));
            // Counts cells whose whole text is the tag, the document number. Each of the page's
            // rows for this policy holds one.
            Func<string, int> rows = html => System.Text.RegularExpressions.Regex.Matches(html, "<td[^>]*>" + tag + "</td>").Count;
            string page = UwReport("MMD", "8");
            // Endorsement 0, the document number and "-" in adjacent cells. The top-up of 4321.6
            // is printed as 4321.
            Assert.Matches(Cells(0, tag, "-"), page);
            Assert.Contains(">4321<", page);
            // The count before endorsing is the baseline for the check after the second post.
            int listed = rows(page);
            // once endorsed, the policy is still listed once in each of the page's data sets, at its endorsement
            Db.Execute("insert into IL_DOC_HEADER_T (" + IlCols + ", DOC_REFERENCE_NO, DOC_REFERENCE_KEY, UNDWT_STATUS, POSTING_TAG, TOTAL_CONTRIBUTION_MODAL, " +
                "ISSUE_DATE) values (1, 1, '13', 13, 1301, 'I', 'P', :DOC, 'P', '2026', '1', '1', :REF, :KEY, 8, 'Y', 5000, trunc(sysdate) - 30)",
                P("DOC", tag), P("REF", tag + "-REF"), P("KEY", "1,1,13,1301,I,P,P,2026,1,1,13," + tag));
            page = UwReport("MMD", "8");
            // The same number of cells as before shows that the endorsement replaced the original
            // rows rather than adding to them. The endorsement number 1 now shows.
            Assert.Equal(listed, rows(page));
            Assert.Matches(Cells(1, tag, "-"), page);
        }

        [Fact]
        public void UwReportOflpCountsEachTopupAndDeductionOnce()
        {
            // A cancelled policy (CANCEL_TAG 'Y', alteration ALT_CN), acknowledged 29 days ago and
            // cancelled 5 days ago.
            InsertPolicy(", CANCEL_TAG, ALTERATION_TYPE, RECEIVE_ACK_DATE, CANCEL_DATE", ", 'Y', 'ALT_CN', trunc(sysdate) - 29, trunc(sysdate) - 5");
            InsertPaidInstallments();
            // Top-ups of 100 and 200 and deductions of 10 and 20, under serial numbers 1 and 2.
            for (int i = 1; i <= 2; i++)
            {
                Db.Execute("insert into IL_TOPUP_SUSPENSE_T (" + IlCols + ", SERIAL_NO, TOPUP_AMOUNT, TOPUP_DATE) values (" + IlVals + ", :I, :A, trunc(sysdate))", P("DOC", tag), P("I", i), P("A", 100 * i));
                Db.Execute("insert into IL_DOC_DEDUCTION_T (" + IlCols + ", SERIAL_NO, DEDUCTION_AMOUNT) values (" + IlVals + ", :I, :A)", P("DOC", tag), P("I", i), P("A", 10 * i));
            }
            string page = UwReport("OFLP", "8");
            // posted contributions 3000, plus top-ups 100 + 200, less deductions 10 + 20
            Assert.Matches(Cells(3000, 3270, "OFLP") + "(?:(?!</tr>).)*" + Cells(tag + "-REF"), page);
        }

        // ---------------------------------------------------------------- illustration

        [Fact]
        public void VelmebexIllustrationShowsTheParticipantAndAgent()
        {
            // The agent id is the code as text. The illustration below refers to it.
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_NAME, AGENT_STATUS) values (1, :C, :N, 'A')", P("C", code.ToString()), P("N", tag + " Agent"));
            Db.Execute("insert into TK_ILLUSTRATIONHD_POS (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DOCUMENT_NO, DOCUMENT_YEAR, " +
                "ISSUE_COUNT, DOC_REFERENCE_NO, NAME1, AGENT_ID, PAYMENT_MODE, POLICY_TERM, PAYMENT_TERM, TOTAL_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION_MODAL, " +
                "BASIC_CONTRIBUTION, SUM_COVERED_MODAL, AGE1, CREATION_DATE, COMM_DATE) values (1, 1, '13', 13, 1301, :DOC, '2026', '1', :ILL, :N, :C, 'M', 10, 10, " +
                "1000, 1000, 12000, 100000, 36, trunc(sysdate), trunc(sysdate))",
                P("DOC", tag), P("ILL", tag + "-ILL"), P("N", tag + " Participant"), P("C", code));
            // The key is organisation, branch, main product, sub product, year, issue count,
            // application and document number, comma-separated, matching the values inserted
            // above.
            string page = Post("Reports/VELMEBEXIllustartion/VELMEBEXIllustartion.aspx", "IllustrationRefNo=1,1,13,1301,2026,1,13," + tag);
            Assert.Contains("Illustration_BasicDetails (1 row)", page);
            // The page prints the agent's name and id joined by " - ".
            Assert.Contains(tag + " Agent - " + code, page);
            Assert.Contains(tag + "-ILL", page);
        }

        // ---------------------------------------------------------------- agents

        [Fact]
        public void TerminationLettersShowTheAgents()
        {
            // A terminated agent ('T', id code) and an active one ('A', id code + 1). The
            // termination's documents are moved to the active one.
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME, AGENT_STATUS) values (1, :C, :AC, :N, 'T')", P("C", code.ToString()), P("AC", code.ToString()), P("N", tag + " Old"));
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME, AGENT_STATUS) values (1, :C, :AC, :N, 'A')", P("C", (code + 1).ToString()), P("AC", (code + 1).ToString()), P("N", tag + " New"));
            // The termination and its channel model both use the code, as termination id and as
            // agent id.
            Db.Execute("insert into AM_AGENT_TERMINATION_T (ORG_ID, TERMINATION_ID, AGENT_ID, TERMINATION_DATE, CREATED_BY) values (1, :C, :C, trunc(sysdate), 'admin')", P("C", code));
            Db.Execute("insert into AM_TERMINATION_CHANNEL_MODEL_T (ORG_ID, TERMINATED_ID, AGENT_ID) values (1, :C, :C)", P("C", code));
            Db.Execute("insert into AM_TERMINATION_DOC_DETAIL_T (ORG_ID, TERMINATION_ID, DOC_REF_NO, DOC_TYPE, TRANSFER_TO_AGENT) values (1, :C, :REF, 'P', :NEW)",
                P("C", code), P("REF", tag + "-REF"), P("NEW", (code + 1).ToString()));
            // the posted document's participant title: of that document only, not of every other document header
            InsertPolicy();
            // A second header, tag + "B", with the same key columns except the document number.
            // The letter must still show one row, not one per header. Dispose's prefix match
            // removes it as well.
            Db.Execute("insert into IL_DOC_HEADER_T (" + IlCols + ") values (" + IlVals + ")", P("DOC", tag + "B"));
            // The termination fields come before the document's key fields.
            string[] fields = new[] { "OrgId=1", "TerminationId=" + code }.Concat(DocFields).ToArray();
            string letter = Post("Reports/TerminationLetter/Termination_Letter.aspx", fields);
            Assert.Contains("TerminationLetterReport (1 row)", letter);
            Assert.Contains("TerminationLetterReport1 (1 row)", letter);
            Assert.Contains(tag + " Old", letter);
            string client = Post("Reports/TerminationLetter/TerminationLetterClientForm.aspx", fields);
            Assert.Contains("AgentTransferLetters (1 row)", client);
            Assert.Contains("TerminationLetterReport1 (1 row)", client);
            // Document reference, old agent id and name, today's termination date, then the new
            // agent's id and name.
            Assert.Matches(Cells(tag + "-REF", code, tag + " Old", Day(0, "dd/MM/yyyy"), code + 1, tag + " New"), client);
        }

        // ---------------------------------------------------------------- travel

        /// <summary>A travel plan named with the tag, its terms, and a policy on it (branch 1).</summary>
        void InsertTravelPolicy()
        {
            Db.Execute("insert into TRAVEL_PLAN_T (ORG_ID, BRANCH_ID, TP_ID, PLAN_NAME) values (1, 1, :C, :N)", P("C", code), P("N", tag + " plan"));
            Db.Execute("insert into PLAN_TERMS_CONDITIONS_T (ORG_ID, BRANCH_ID, TP_ID, TERMS_CONDITIONS) values (1, 1, :C, :N)", P("C", code), P("N", tag + " terms"));
            // The policy starts today and runs 10 days. Its PLAN column holds the plan id, the
            // code.
            Db.Execute("insert into TRAVLE_POLICY_T (ORG_ID, BRANCH_ID, POLICY_NUMBER, FULL_NAME, PLAN, START_DATE, NM_OF_DAYS, DATE_OF_BIRTH, AGE_AT_ENTRY, AGE_TYPE, " +
                "CONTRIBUTION_AMOUNT, CREATED_BY, CREATION_DATE) values (1, 1, :POL, :N, :C, trunc(sysdate), 10, date '1990-01-01', '36', 'Y', 2500, 'admin', sysdate)",
                P("POL", tag + "-TP"), P("N", tag + " Traveller"), P("C", code));
        }

        [Fact]
        public void TravelPolicyShowsThePolicyAndItsTerms()
        {
            InsertTravelPolicy();
            // The policy number selects the policy, and AppId=12 is posted as its screen sends it.
            string page = Post("Reports/TravelPolicy/TravelPolicySD.aspx", "OrgId=1", "BranchId=1", "PolicyNumber=" + tag + "-TP", "AppId=12");
            Assert.Contains("TRAVELPOLICYINFORMATION (1 row)", page);
            Assert.Contains(tag + " Traveller", page);
            // The end date, the start date plus NM_OF_DAYS, 10 days from today.
            Assert.Contains(Day(10, "dd-MMM-yyyy"), page);
            // The terms are printed numbered, "1." followed by two spaces.
            Assert.Contains("1.  " + tag + " terms", page);
        }

        [Fact]
        public void TravelPolicyInvoiceShowsTheInvoicedPolicy()
        {
            InsertTravelPolicy();
            // Invoice number is the code, dated now. The date range posted below runs from
            // yesterday to tomorrow.
            Db.Execute("insert into TRAVEL_INVOICE_HEADER_T (ORG_ID, BRANCH_ID, INVOICE_NO, AGENT, INVOICE_DATE) values (1, 1, :C, 'admin', sysdate)", P("C", code));
            Db.Execute("insert into TRAVEL_INVOICE_DETAIL_T (ORG_ID, BRANCH_ID, INVOICE_NO, SERIAL_NO, POLICY_NUMBER, TOTAL_CONTRIBUTION, AGENT_COMMISSION, AGENT_AMOUNT) " +
                "values (1, 1, :C, 1, :POL, 2500, '10', 250)", P("C", code), P("POL", tag + "-TP"));
            // Filters on both invoice number and date range.
            string page = Post("Reports/TravelPolicyInvoiceReport/TravelPolicyInvoiceReport.aspx", "OrgId=1", "BranchId=1", "InvoiceNo=" + code,
                "DateFrom=" + Day(-1, "dd-MMM-yyyy"), "DateTo=" + Day(1, "dd-MMM-yyyy"));
            Assert.Contains("TRAVELPOLICYINVOICEINFORMATION (1 row)", page);
            Assert.Contains(tag + " Traveller", page);
            Assert.Matches(Cells(tag + " Traveller", Day(0, "dd-MMM-yyyy")), page);
            // Contribution 2500, commission 10, agent amount 250, net 2500 − 250 = 2250, then the
            // policy's end date.
            Assert.Matches(Cells(2500, 10, 250, 2250, Day(10, "dd-MMM-yyyy")), page);
        }

        // ---------------------------------------------------------------- group life underwriting

        const string GlCols = "ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, " +
            "ISSUE_COUNT, ENDORSEMENT_NO";
        /// <summary>
        /// Values for GlCols in the same order. These documents use application and product 11.
        /// </summary>
        const string GlVals = "1, 1, '11', '11', 1, 'G', 'P', 'O', :DOC, '2026', '1', '0'";

        /// <summary>A group policy of the tag's agent, commenced today, with two members accepted as standard on benefit 1.</summary>
        void InsertGroupPolicy()
        {
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_NAME, AGENT_STATUS) values (1, :C, :N, 'A')", P("C", code.ToString()), P("N", tag + " Agent"));
            // The master reference is tag + "-GL" and the producer is the code. It commences today
            // and expires 364 days later.
            Db.Execute("insert into TK_DOC_HEADER_T (" + GlCols + ", MASTER_REF_NO, GDH_DOC_REFERENCE_NO, POSTING_TAG, PRODUCER_CODE, GDH_COMM_DATE, GDH_EXPIRY_DATE, " +
                "PAYMENT_MODE) values (" + GlVals + ", :REF, :GREF, 'Y', :C, trunc(sysdate), trunc(sysdate) + 364, 'A')", P("DOC", tag), P("REF", tag + "-GL"),
                P("GREF", tag + "-GL-1-0"), P("C", code));
            Db.Execute("insert into GLAS_DOC_BENEFIT_T (" + GlCols + ", BENEFIT_CODE, BENEFIT_TYPE) values (" + GlVals + ", 1, 'B')", P("DOC", tag));
            for (int i = 1; i <= 2; i++)
            {
                // Members 1 and 2 get CNICs made from a fixed prefix plus the item number (…0001
                // and …0002), both accepted as standard today, with benefit 1 decided the same way
                // below.
                Db.Execute("insert into GLAS_DOC_INSURED_ITEMS_T (" + GlCols + ", ITEM_NO, FIRST_NAME, LAST_NAME, CNIC_NO, DATE_OF_BIRTH, AGE, DECISION_CODE, " +
                    "EFFECTIVE_DATE) values (" + GlVals + ", :I, :N, 'Member', :CNIC, date '1986-01-01', 40, 'standard', trunc(sysdate))",
                    P("DOC", tag), P("I", i), P("N", tag + " M" + i), P("CNIC", "42101000000" + i));
                Db.Execute("insert into GLAS_DOC_INSURED_BENEFIT_UW_T (" + GlCols + ", ITEM_NO, BENEFIT_CODE, DECISION_CODE, EFFECTIVE_DATE) values (" + GlVals +
                    ", :I, 1, 'standard', trunc(sysdate))", P("DOC", tag), P("I", i));
            }
        }

        [Fact]
        public void UnderwritingActivityShowsTheAgentsMembers()
        {
            InsertGroupPolicy();
            // The agent filter is the producer code, with a date range of yesterday to tomorrow
            // around today's decisions.
            string page = Post("Reports/UndActivity/UndActivity.aspx", "OrgId=1", "Policy=", "Agent=" + code, "DateFrom=" + Day(-1, "dd-MMM-yyyy"),
                "DateTo=" + Day(1, "dd-MMM-yyyy"));
            Assert.Contains("UndActivity (2 rows)", page);
            // The master reference, "-" and item number 1 in adjacent cells.
            Assert.Matches(Cells(tag + "-GL", "-", 1), page);
            Assert.Contains("421010000001", page);
            Assert.Contains("421010000002", page);
            Assert.Contains(tag + " Agent", page);
        }

        [Fact]
        public void UnderwritingSheetShowsTheMemberAndTheGivenBmi()
        {
            InsertGroupPolicy();
            // ItemNo is posted as the member's name, the CNIC in parentheses and the item number,
            // separated by " - ". Height, weight and BMI are posted as given and are not worked
            // out from each other here.
            string page = Post("Reports/uwSheetReport/uwSheetReport.aspx", "OrgId=1", "Branch=1", "AppId=11", "MasterRef=" + tag + "-GL", "IC=1",
                "EndorsementNo=0", "ItemNo=" + tag + " M2 Member - (421010000002) - 2", "height_feet=5", "height_inches=8", "weight_kg=71", "bmi=23.8",
                "bmi_remarks=" + tag + " normal");
            Assert.Contains("genInfo (1 row)", page);
            Assert.Contains(tag + " Agent", page);
            Assert.Contains("421010000002", page);
            Assert.Contains(tag + " normal", page);
            Assert.Contains("totalLives (1 row)", page);
        }

        // ---------------------------------------------------------------- users and searches

        [Fact]
        public void UserAuditShowsTheUserAndEmployee()
        {
            string user = tag.ToLowerInvariant();
            // One above the highest user id, plus a random step of 1000 to 8999, keeps clear of
            // ids that other tests may take.
            int id = Convert.ToInt32(Db.Scalar("select nvl(max(USERID),0)+1 from SM_USERS_T")) + new Random().Next(1000, 9000);
            Db.Execute("insert into SM_USERS_T (USERID, USERNAME, FIRST_NAME, LAST_NAME, EMAIL, ACTIVE, CREATION_DATE) values (:ID, :U, 'Audit', 'User', :E, '1', sysdate)",
                P("ID", id), P("U", user), P("E", user + "@example.com"));
            Db.Execute("insert into EMPLOYEE (EMPLOYEEID, ORG_ID, EMPLOYEENUMBER, FIRSTNAME, LASTNAME, OFFICIALEMAIL) values (:C, 1, :T, :F, 'Auditor', :E)",
                P("C", code), P("T", tag + "-E"), P("F", tag + " First"), P("E", user + "@example.com"));
            // Opened without posting, so the page lists its data unfiltered and the test's user
            // must be among the rows.
            string page = Host.OpenPage(Http, "Reports/UserAuditReport/UserAudit.aspx");
            Assert.Contains("rv-title\">UserAudit</h3>", page);
            // The employee's first and last names, then the user name, email and employee number,
            // in adjacent cells.
            Assert.Matches(Cells(tag + " First Auditor", user, user + "@example.com", tag + "-E"), page);
        }

        [Fact]
        public void SearchHistoryShowsTheSearches()
        {
            // Serial numbers code + 1 and code + 2, one search term, and two results that can be
            // told apart.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into AML_SEARCH_HISTORY (SERIAL_NO, SEARCH_TERM, SEARCH_RESULT, USER_ID, DATETIMESTAMP) values (:C, :T, :R, 'admin', sysdate)",
                    P("C", code + i), P("T", tag + " term"), P("R", tag + " result " + i));
            // Opened without posting. Both results must be listed.
            string page = Host.OpenPage(Http, "Reports/WebSearch/SearchHistory.aspx");
            Assert.Contains(tag + " result 1", page);
            Assert.Contains(tag + " result 2", page);
        }
    }
}
