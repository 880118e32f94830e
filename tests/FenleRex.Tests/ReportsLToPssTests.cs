/*
 * Runs xUnit tests against the report pages of application 34, through an HTTP client signed in by
 * Host.PageClient. Each test inserts database rows, opens a report with its parameters through
 * Report or a Host call, and checks the returned HTML or JSON for the inserted values and the
 * data-set row counts. All inserted rows share the instance's tag in their text keys and the
 * number keys n to n + 9. Sql and Report replace the {T} and {N} placeholders with these values.
 * xUnit creates a new class instance for each test and disposes it afterwards, so every test gets
 * its own tag and keys, and Dispose deletes its rows. InsertGroupPolicy and InsertIlPolicy build
 * the shared fixtures, and InsertClaims adds claims on top of the group policy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The report pages of Reports/LCM to Reports/PSSSAMPLE, opened signed in through the host that start.sh runs
    /// (application 34, Reports): each menu entry opens, and each report shows the rows the test inserted.
    /// Its individual life rows have text document numbers in the numbered year: it shares the proposals' collection.
    /// </summary>
    [Collection("Individual life proposals")]
    public class ReportsLToPssTests : IDisposable
    {
        /// <summary>
        /// Signed-in client for application 34, used by every request in the class; Dispose closes
        /// it only after all cleanup deletes have run.
        /// </summary>
        readonly HttpClient http = Host.PageClient(34);
        // Test rows carry this tag in their text keys; number keys are n to n + 9.
        readonly string tag = "G5T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        /// <summary>
        /// Random.Next returns 100000000 to 199999999, and multiplying by 10L gives a long multiple
        /// of ten (123456789 becomes 1234567890), so one instance's keys n to n + 9 never partly
        /// overlap another instance's block.
        /// </summary>
        readonly long n = new Random().Next(100000000, 200000000) * 10L;

        /// <summary>
        /// Runs after each test whether or not that test inserted into a given table; a delete that
        /// matches no row does nothing, so one fixed list covers every test.
        /// </summary>
        public void Dispose()
        {
            // Quoted LIKE pattern for the tag followed by any text, so it matches every tagged key
            // form used below, such as {T}-POL, {T}1, {T}IL or {T}L2.
            string t = "'" + tag + "%'";
            // Only the rows these tests insert, by tag or exact key: screens tested in parallel number theirs max + 1, just above n.
            foreach (string sql in new[] {
                "delete from TK_DOC_HEADER_T where DOCUMENT_NO like " + t,
                "delete from GLAS_CLIENT_SETUP_T where CLIENT_DESC like " + t,
                "delete from GLAS_DOC_INSURED_ITEMS_T where DOCUMENT_NO like " + t,
                "delete from GLAS_CLIENT_CATEGORY_T where CATEGORY_DESC like " + t,
                "delete from GLAS_BENEFIT_SETUP_T where BENEFIT_DESC like " + t,
                "delete from GLAS_DOC_BENEFIT_T where DOCUMENT_NO like " + t,
                "delete from GLAS_RELATION_SETUP_T where RELATION_CODE in (" + (n + 1) + ", " + (n + 2) + ")",
                "delete from GHAS_DOC_PLANS_T where DOCUMENT_NO like " + t,
                "delete from GHAS_DOC_SUB_BENEFIT_MAP_T where DOCUMENT_NO like " + t,
                "delete from GLAS_CLIENT_BUS_UNIT_T where BUS_UNIT_DESC like " + t,
                "delete from GLAS_DOC_ITEM_BRANCH_INSTMT_T where DOCUMENT_NO like " + t,
                "delete from GLAS_CLIENT_CONTACTPERSON_T where CLIENT_CODE = " + n,
                "delete from GLAS_SERVICE_PROVIDER_T where SP_DESC like " + t,
                "delete from GLAS_DOC_MED_DTL_T where DOCUMENT_NO like " + t,
                "delete from GLAS_DOC_INSTALLMENTS_T where DOCUMENT_NO like " + t,
                "delete from TK_CLAIM_INTIMATION_T where CLAIM_NO like " + t,
                "delete from TK_CLAIM_BENEFITS_T where CLAIM_NO like " + t,
                "delete from IL_DOC_HEADER_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_CLIENT_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_ADDRESS_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_HISTORY_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_INSTALLMENTS_ALLOC_T where DOCUMENT_NO like " + t,
                "delete from IL_DOC_BENEFICIARY_T where DOCUMENT_NO like " + t,
                "delete from TK_ILL_DOC_RIDERS where DOCUMENT_NO like " + t,
                "delete from TK_ILL_DOC_LOADING where DOCUMENT_NO like " + t,
                "delete from TK_ILLUSTRATIONHD_POS where DOCUMENT_NO like " + t,
                "delete from EMPLOYEE where FIRSTNAME like " + t,
                "delete from LMS_COURSE_T where COURSE_NAME like " + t,
                "delete from LMS_COURSE_TEAM_T where COURSE_ID = " + n,
                "delete from LMS_LEARNER_MODULE_TRACK_T where COURSE_ID = " + n,
                "delete from HCM.LOAN_REQUEST_T where REMARKS like " + t,
                "delete from SM_ROLE_SETUP_T where ROLE_DESC like " + t,
                "delete from SM_APP_MENU_ROLE_MAPPING_T where ROLE_ID = " + n,
                "delete from SM_RESTRICTIONS_T where RESTRICTION_DESC like " + t,
                "delete from SM_RESTRICTIONS_ROLE_MAPPING_T where RESTRICTION_ID in (" + n + ", " + (n + 1) + ")" })
                Db.Execute(sql);
            // Disposed last so that no request can still need the client while cleanup runs.
            http.Dispose();
        }

        /// <summary>Runs the SQL with {T} as the tag and {N} as the first number key.</summary>
        void Sql(string sql)
        {
            // Plain text replacement before the database sees the SQL: "{N} + 1" becomes for
            // example "1234567890 + 1" and is added by the database. The tag is built from letters
            // and hex digits only and contains no quote, so it fits inside the quoted literals.
            Db.Execute(sql.Replace("{T}", tag).Replace("{N}", n.ToString()));
        }

        /// <summary>Opens a report page as its parameter page does: fields in the query string, or posted as a form.</summary>
        string Report(string path, bool post, params string[] fields)
        {
            // Fields come as name, value pairs, so an odd count throws at fields[i + 1]. A
            // repeated name keeps its last value, and names differing only in case stay separate.
            var form = new Dictionary<string, string>();
            // Only the values get the {T} and {N} replacement; names go through as written.
            for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1].Replace("{T}", tag).Replace("{N}", n.ToString());
            // The post flag decides whether Host.OpenReport sends the fields as a form or in the
            // query string.
            return Host.OpenReport(http, path, form, post);
        }

        /// <summary>
        /// Formats today plus offset days with the invariant culture, so MMM gives English month
        /// abbreviations on any machine. Day(-60, "dd-MMM-yyyy") is the due date of the first
        /// branch instalment.
        /// </summary>
        static string Day(int offset, string format)
        {
            return DateTime.Today.AddDays(offset).ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Pairs of a page path under Reports/ and a piece of text the opened page must contain;
        /// the theory below runs once for each pair.
        /// </summary>
        public static IEnumerable<object[]> Pages()
        {
            // Parameter pages are expected to contain a data-open attribute that points into
            // Reports/.
            foreach (string p in new[] {
                "LifeDisabilityClaimsServiceReport/LifeDisabilityClaimsServiceReportParams.aspx", "LifeDisabilityPendingClaimsReport/LifeDisabilityPendingClaimsReportParams.aspx",
                "ListOfCMContribution/ListOfCMContribution.aspx", "ListOfCoveredMembersGH/ListOfCoveredMembersGH.aspx",
                "ListofCMContributionWise/ListofCMContributionWiseParam.aspx", "ListofCoveredMembers/ListofCoveredMembersParam.aspx",
                "ListofPendingMemberGL/ListofPendingMemberParam.aspx", "LossRatioReport/LossRatioReportParam.aspx", "MedicalBillingReportGL/MedicalBRGL_Param.aspx" })
                yield return new object[] { p, "data-open=\"Reports/" };
            // This page is checked for its data-route to the medical cards API, which
            // MedicalCardsShowTheMemberAndDependent also calls directly.
            yield return new object[] { "MedicalCardsFormatGH/MedicalCardsFormatGH.aspx", "data-route=\"api/Reports/GetMedicalCardsFormatGH\"" };
            yield return new object[] { "PMD/PMDCoverLetterParam.aspx", "PMD Cover Letter" };
            // Only a title is checked for POS, so any rendered page passes.
            yield return new object[] { "POS/POS.aspx", "<title>" };
            // report pages with a menu entry of their own that show without a posted form
            foreach (string p in new[] {
                "Lapsed/LapsedLetterandFeedbackForm.aspx", "ListOfRoleWithPermissionAndRestrictionDetails/ListOfRoleWithPermissionAndRestrictionDetailsRe.aspx",
                "ListOfRolesWithRights/ListOfRolesWithRightsRe.aspx", "MMDReport/MMD.aspx", "PSSSAMPLE/PSSS.aspx" })
                yield return new object[] { p, "<div id=\"ReportViewer1\">" };
            // letters that their screens post a document to: opened bare they answer the code's own error
            foreach (string p in new[] {
                "LMS/LMSCertificate.aspx", "LapseLetter/LapseLetter.aspx", "LoanRequest/LoanRequest.aspx", "MembershipReinstatement/MembershipReinstatementRe.aspx",
                "ModeOfContribution/ModeOfContributionRe.aspx", "NonPaymentOfOverdueContribution/NonPaymentOfOverdueContribution.aspx",
                "OccupationalAcceptance/AcceptanceLetter.aspx", "OutOfFlpCancellation/OutOfFlpCancellationRe.aspx", "PSS/PSS.aspx", "PSSGBA/PSSGBA.aspx" })
                yield return new object[] { p, "\"status\":\"error\"" };
        }

        /// <summary>
        /// Opens each page with no inserted data, so Dispose finds nothing to delete.
        /// </summary>
        [Theory]
        [MemberData(nameof(Pages))]
        public void PageOpensFromTheMenu(string page, string form)
        {
            // The path from Pages is relative to Reports/, so the prefix is added here.
            Assert.Contains(form, Host.OpenPage(http, "Reports/" + page));
        }

        /// <summary>
        /// A posted group policy of a tagged participant (organisation 1, document {T}, policy {T}-POL) with two members in a
        /// branch {T} Branch, their category, benefit, relations, plan, branch instalments, contact person and hospital.
        /// </summary>
        void InsertGroupPolicy()
        {
            // Twelve key columns, with twelve values in doc, shared by every document table below
            // so each row carries the same document key as the header.
            string keys = "ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO";
            string doc = "1, 1, '11', 'GL', '1', 'G', 'P', 'O', '{T}', '2024', '1', '0'";
            // Client {N} is the participant; the header's PRODUCER_CODE and PPS_PARTY_CODE point
            // to it, and the reports find it as "{T} Participant".
            Sql("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC, CLIENT_TYPE) values (1, {N}, '{T} Participant', 'CO')");
            // Issued and commencing 60 days ago and expiring in 300 days, so the tests' ranges
            // from 70 days ago to today include the policy.
            Sql("insert into TK_DOC_HEADER_T (" + keys + ", MASTER_REF_NO, GDH_DOC_REFERENCE_NO, POSTING_TAG, PRODUCER_CODE, PPS_PARTY_CODE, GDH_ISSUE_DATE, " +
                "GDH_COMM_DATE, GDH_EXPIRY_DATE, PAYMENT_MODE) values (" + doc + ", '{T}-POL', '{T}-POL', 'Y', {N}, {N}, trunc(sysdate) - 60, trunc(sysdate) - 60, trunc(sysdate) + 300, 'M')");
            // Item 1 and item 2, with relation codes {N} + 1 and {N} + 2, category {N} and branch
            // {N}, all matched by rows inserted below. Sums insured of 100000 and 90000 are over
            // the FCL of 80000, and OVER_FCL_TAG is 'Y' on both.
            Sql("insert into GLAS_DOC_INSURED_ITEMS_T (" + keys + ", ITEM_NO, FIRST_NAME, LAST_NAME, PLAN_CODE, AGE, GENDER, RELATION_CODE, SUM_INSURED, FCL, " +
                "GROSS_CONTRIBUTION, BASIC_CONTRIBUTION, DATE_OF_BIRTH, CNIC_NO, CATEGORY_CODE, PERSONAL_ID, ITEM_BRANCH_ID, OVER_FCL_TAG) values " +
                "(" + doc + ", 1, '{T} Member One', 'X', '1', 30, 'M', {N} + 1, 100000, 80000, 1200, 1000, date '1994-01-01', '4210100000001', {N}, '1001', {N}, 'Y'), " +
                "(" + doc + ", 2, '{T} Member Two', 'Y', '1', 28, 'F', {N} + 2, 90000, 80000, 900, 800, date '1996-01-01', '4210100000002', {N}, '1001', {N}, 'Y')");
            Sql("insert into GLAS_CLIENT_CATEGORY_T (ORG_ID, ACTIVE, CATEGORY_CODE, CATEGORY_DESC, CLIENT_CODE) values (1, 'Y', {N}, '{T} Category', {N})");
            Sql("insert into GLAS_BENEFIT_SETUP_T (ORG_ID, APPLICATION_ID, ACTIVE, BENEFIT_CODE, BENEFIT_DESC) values (1, '11', 'Y', {N}, '{T} Benefit')");
            // Benefit {N} on the document; its gross contribution of 2100 is 1200 + 900, the two
            // members' gross contributions.
            Sql("insert into GLAS_DOC_BENEFIT_T (" + keys + ", BENEFIT_CODE, BENEFIT_TYPE, GROSS_CONTRIBUTION, GROSS_RATE, LOADING_PERCENT) values (" + doc + ", {N}, 'B', 2100, 2.5, 0)");
            // Relation codes here match the members' RELATION_CODE values, giving them the
            // descriptions Self and Spouse.
            Sql("insert into GLAS_RELATION_SETUP_T (ORG_ID, ACTIVE, RELATION_CODE, RELATION_DESC) values (1, 'Y', {N} + 1, 'Self'), (1, 'Y', {N} + 2, 'Spouse')");
            // Plan '1' matches both members' PLAN_CODE and shows as "{T} Plan" in the
            // covered-members summary.
            Sql("insert into GHAS_DOC_PLANS_T (" + keys + ", PLAN_CODE, PLAN_DESCRIPTION, ACTIVE) values (" + doc + ", '1', '{T} Plan', 'Y')");
            Sql("insert into GHAS_DOC_SUB_BENEFIT_MAP_T (" + keys + ", PLAN_CODE, GH_BENEFIT_CODE, SUB_BEN_LIMIT) values (" + doc + ", 1, 19, 7500)");
            // Business unit {N} is the members' ITEM_BRANCH_ID, named "{T} Branch", which several
            // reports use as the branch.
            Sql("insert into GLAS_CLIENT_BUS_UNIT_T (ORG_ID, BUS_UNIT_CODE, BUS_UNIT_DESC, CLIENT_CODE) values (1, {N}, '{T} Branch', {N})");
            // Two posted instalments for branch {N}: serial 1 is due 60 days ago and posted 50
            // days ago for 1500, and serial 2 is due 30 days ago and posted 20 days ago for 1700.
            // Together they make the 3200 that the contribution-wise test expects.
            Sql("insert into GLAS_DOC_ITEM_BRANCH_INSTMT_T (" + keys + ", ITEM_BRANCH_ID, SERIAL_NO, DUE_DATE, PERIOD_END_DATE, POSTING_TAG, POST_DATE, GROSS_CONT_AFTER_DISC) values " +
                "(" + doc + ", {N}, 1, trunc(sysdate) - 60, trunc(sysdate) + 30, 'Y', trunc(sysdate) - 50, 1500), " +
                "(" + doc + ", {N}, 2, trunc(sysdate) - 30, trunc(sysdate) + 60, 'Y', trunc(sysdate) - 20, 1700)");
            // Contact person of client {N} in business unit {N}, shown as "{T} Contact" by the
            // pending claims report and the lapsed letter.
            Sql("insert into GLAS_CLIENT_CONTACTPERSON_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, CONTACT_TYPE, CATEGORY, CONTACT_NAME, DESIGNATION) values " +
                "(1, {N}, {N}, 'P', 'P', '{T} Contact', '{T} Manager')");
            Sql("insert into GLAS_SERVICE_PROVIDER_T (ORG_ID, SP_CODE, SP_DESC, ACTIVE) values (1, {N}, '{T} Hospital', 'Y')");
            // Both items are linked to service provider {N}, the hospital inserted just above,
            // which the medical billing report is opened with.
            Sql("insert into GLAS_DOC_MED_DTL_T (" + keys + ", ITEM_NO, SERVICE_PROVIDER, UW_CODE, UW_STATUS) values (" + doc + ", 1, {N}, 1, 'Y'), (" + doc + ", 2, {N}, 1, 'Y')");
        }

        [Fact]
        public void ListOfCoveredMembersShowsTheMembersWithTheirContribution()
        {
            InsertGroupPolicy();
            // Opened through the query string; the policy reference {T}-POL is passed as r, and
            // the other short field names go through as the page expects them.
            string html = Report("Reports/LCM/ListofCoveredMembersContribution.aspx", false, "o", "1", "a", "1", "U", "admin", "r", "{T}-POL", "DT", "P", "IC", "1", "DPC", "");
            // The rendered page names each data set with its row count; 2 rows are the two
            // inserted members.
            Assert.Contains("ListofCoveredMembersContributionDS (2 rows)", html);
            Assert.Contains(tag + " Member One", html);
            Assert.Contains(tag + " Member Two", html);
            Assert.Contains(tag + " Participant", html);
        }

        [Fact]
        public void CoveredMembersContributionShowsTheBranchsMembers()
        {
            InsertGroupPolicy();
            // BranchCode receives the branch description "{T} Branch", not the number {N}.
            string html = Report("Reports/ListOfCMContribution/ListOfCmViewer.aspx", true, "OrgId", "1", "BranchCode", "{T} Branch");
            Assert.Contains("DataSet1 (2 rows)", html);
            Assert.Contains(tag + " Member One", html);
            Assert.Contains(tag + " Member Two", html);
            Assert.Contains(tag + " Category", html);
            Assert.Contains(tag + " Benefit", html);
        }

        [Fact]
        public void CoveredMembersGHShowsTheMembersAndTheirSummary()
        {
            InsertGroupPolicy();
            // pps_code {N} is the header's PPS_PARTY_CODE, and MasterRef is its MASTER_REF_NO.
            string html = Report("Reports/ListOfCoveredMembersGH/ListOfCoveredMembers.aspx", true, "OrgId", "1", "App_id", "11", "pps_code", "{N}",
                "pps_name", "{T} Participant", "MasterRef", "{T}-POL");
            Assert.Contains("ListOfCoveredMembers (2 rows)", html);
            Assert.Contains(tag + " Member One", html);
            Assert.Contains(tag + " Member Two", html);
            Assert.Contains("ListOfCoveredMembersSummary (1 row)", html);
            Assert.Contains(tag + " Plan", html);
        }

        [Fact]
        public void ContributionWiseShowsThePostedBranchInstalments()
        {
            InsertGroupPolicy();
            // The range starts 70 days ago, so both due dates (60 and 30 days ago) fall inside it
            // and HeaderDetails has one row per instalment.
            string html = Report("Reports/ListofCMContributionWise/ListofCMContributionWise.aspx", true, "OrgId", "1", "AppId", "11", "MasterRef", "{T}-POL",
                "IC", "1", "EndorsementNo", "All", "Branch", "0", "BranchName", "", "ItemNo", "1", "DateFrom", Day(-70, "dd/MM/yyyy"), "DateTo", Day(0, "dd/MM/yyyy"));
            Assert.Contains("HeaderDetails (2 rows)", html);
            // the grand total of the member's policy: 1,500 and 1,700
            Assert.Contains("GrandTotal (1 row)", html);
            // 1500 + 1700 = 3200, written as a bare number between tags.
            Assert.Contains(">3200<", html);
            // The branch name is immediately followed by each instalment's due date in dd-MMM-yyyy
            // form.
            Assert.Contains(tag + " Branch" + Day(-60, "dd-MMM-yyyy"), html);
            Assert.Contains(tag + " Branch" + Day(-30, "dd-MMM-yyyy"), html);
            Assert.Contains("Sub-report (BranchName = " + tag + " Branch", html);
            // the branch total runs to each instalment's date by the calendar, not by the date's text
            Sql("update GLAS_DOC_ITEM_BRANCH_INSTMT_T set DUE_DATE = date '2024-01-20' + 15 * (SERIAL_NO - 1), POST_DATE = date '2024-01-21' + 15 * (SERIAL_NO - 1) where DOCUMENT_NO = '{T}'");
            // ItemNo 0 and a range from 01/01/2024 to 29/02/2024 (2024 is a leap year) cover both
            // moved instalments.
            html = Report("Reports/ListofCMContributionWise/ListofCMContributionWise.aspx", true, "OrgId", "1", "AppId", "11", "MasterRef", "{T}-POL",
                "IC", "1", "EndorsementNo", "All", "Branch", "0", "BranchName", "", "ItemNo", "0", "DateFrom", "01/01/2024", "DateTo", "29/02/2024");
            // The negative lookahead keeps each match inside one div block, and . does not cross
            // line breaks. The 20-Jan section must show 1500 as its branch grand total.
            Assert.Matches("QuarterStartDate = 20-Jan-2024\\)</h4>((?!</div>).)*data-source=\"BranchGrandTotal\"((?!</div>).)*<td[^>]*>1500</td>", html);
            // The 04-Feb section must show 3200 = 1500 + 1700. As text, "04-Feb" would sort before
            // "20-Jan" and give 1700 and then 3200.
            Assert.Matches("QuarterStartDate = 04-Feb-2024\\)</h4>((?!</div>).)*data-source=\"BranchGrandTotal\"((?!</div>).)*<td[^>]*>3200</td>", html);
        }

        [Fact]
        public void PendingMembersShowTheMembersOverTheirCover()
        {
            InsertGroupPolicy();
            // Both members count as pending, since each has a sum insured over its FCL of 80000
            // and OVER_FCL_TAG 'Y'.
            string html = Report("Reports/ListofPendingMemberGL/ListofPendingMember.aspx", true, "OrgId", "1", "AppId", "11", "AsAtDate", Day(0, "dd-MMM-yyyy"),
                "Category", "Policy Holder Wise", "MASTER_REF_NO", "{T}-POL", "AGENT_ID", "", "AGENT_NAME", "All", "PolicyHolderID", "", "PolicyHolderName", "All");
            Assert.Contains("ListofPMAgentWise (2 rows)", html);
            Assert.Contains(tag + " Participant", html);
            // the route for an agent without policies answers with empty tables, not a database error
            var none = Newtonsoft.Json.Linq.JObject.Parse(Host.Post(http, "api/CommonParamsGLAS/ListOfPendingMemberExcelReport", new { o = "1", b = "1", a = "11",
                p1 = Day(0, "dd-MMM-yyyy"), p2 = "Select", p3 = "Nobody", p4 = "-1", p5 = "All", p6 = "0", p7 = "Agent Wise" }));
            // Each table must be present as a JSON array and have no entries.
            Assert.Empty((Newtonsoft.Json.Linq.JArray)none["ListofPMAgentWise"]);
            Assert.Empty((Newtonsoft.Json.Linq.JArray)none["ListofPMAgentWiseSummary"]);
        }

        [Fact]
        public void MedicalBillingShowsTheHospitalsMembers()
        {
            InsertGroupPolicy();
            // Both members get decision code ACC before the medical billing report is opened.
            Sql("update GLAS_DOC_INSURED_ITEMS_T set DECISION_CODE = 'ACC' where DOCUMENT_NO = '{T}'");
            // HospitalId {N} is the service provider linked to both items; the date range includes
            // the policy's issue 60 days ago.
            string html = Report("Reports/MedicalBillingReportGL/MedicalBillingReportGL.aspx", true, "OrgId", "1", "HospitalId", "{N}", "HospitalName", "{T} Hospital",
                "DateFrom", Day(-70, "dd-MMM-yyyy"), "DateTo", Day(0, "dd-MMM-yyyy"));
            Assert.Contains("MedicalBRGL (2 rows)", html);
            Assert.Contains(tag + "-POL", html);
            Assert.Contains(tag + " Hospital", html);
        }

        [Fact]
        public void MedicalBillingWithAWrongHospitalShowsTheCodesMessage()
        {
            // A non-numeric hospital id with no inserted rows; the page answers with a JSON
            // message instead of a report.
            string html = Report("Reports/MedicalBillingReportGL/MedicalBillingReportGL.aspx", true, "OrgId", "1", "HospitalId", "none", "HospitalName", "",
                "DateFrom", Day(-70, "dd-MMM-yyyy"), "DateTo", Day(0, "dd-MMM-yyyy"));
            Assert.Contains("\"message\":\"Unable to Open Report, Please Refer logs\"", html);
        }

        [Fact]
        public void MedicalCardsShowTheMemberAndDependent()
        {
            InsertGroupPolicy();
            // p1 is the participant's client code {N} as text, and p2 the policy reference.
            string answer = Host.Post(http, "api/Reports/GetMedicalCardsFormatGH", new { o = "1", p1 = n.ToString(), p2 = tag + "-POL" });
            // Item 1 is returned as the employee and item 2 as the first dependent.
            Assert.Contains("\"EMPLOYEENAME\":\"" + tag + " Member One\"", answer);
            Assert.Contains("\"DEPENDENT1\":\"" + tag + " Member Two\"", answer);
            Assert.Contains("\"PARTICIPENTNAME\":\"" + tag + " Participant\"", answer);
        }

        /// <summary>Two claims on the group policy's members, reported ten days ago, their benefits in the given statuses.</summary>
        void InsertClaims(string status1, string status2)
        {
            // Claims need the group policy, its members and its benefit {N}, so the policy is
            // inserted first.
            InsertGroupPolicy();
            // Claims {T}1 and {T}2 are on insured items 1 and 2 of {T}-POL, with the event 20 days
            // ago and the report 10 days ago, inside the tests' 30-day ranges.
            Sql("insert into TK_CLAIM_INTIMATION_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, CLAIM_REFERENCE_NO, POLICY_NO, POLICY_HOLDER, " +
                "INSURED_ID, ENDORSEMENT_NO, ISSUE_COUNT, EVENT_DATE, REPORTING_DATE) values " +
                "(1, 1, 11, '1', '{T}1', '2026', '{T}-CLM-1', '{T}-POL', '{N}', 1, '0', '1', trunc(sysdate) - 20, trunc(sysdate) - 10), " +
                "(1, 1, 11, '1', '{T}2', '2026', '{T}-CLM-2', '{T}-POL', '{N}', 2, '0', '1', trunc(sysdate) - 20, trunc(sysdate) - 10)");
            // Each claim gets benefit {N} with the status given by the caller, placed into the SQL
            // literal as written, and amounts of 5000 and 6000.
            Sql("insert into TK_CLAIM_BENEFITS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, CLAIM_BENEFIT_STATUS, " +
                "CLAIM_AMOUNT, INTIMATION_AMOUNT) values (1, 1, 11, 1, '{T}1', '2026', {N}, '" + status1 + "', 5000, 5000), (1, 1, 11, 1, '{T}2', '2026', {N}, '" + status2 + "', 6000, 6000)");
        }

        [Fact]
        public void ClaimsServiceReportShowsTheCancelledAndDeclinedClaims()
        {
            // Statuses C and D; the report must list both claims.
            InsertClaims("C", "D");
            string html = Report("Reports/LifeDisabilityClaimsServiceReport/LifeDisabilityClaimsServiceReport.aspx", true, "OrgId", "1", "BranchId", "1", "AppId", "11",
                "DateFrom", Day(-30, "dd/MM/yyyy"), "DateTo", Day(0, "dd/MM/yyyy"));
            Assert.Contains(tag + "-CLM-1", html);
            Assert.Contains(tag + "-CLM-2", html);
            // The member's first and last names appear joined with a space: "{T} Member One" and
            // "X".
            Assert.Contains(tag + " Member One X", html);
            Assert.Contains(tag + " Benefit", html);
        }

        [Fact]
        public void PendingClaimsReportShowsTheClaims()
        {
            // Statuses P and CD; both claims must appear, along with the participant's contact
            // person.
            InsertClaims("P", "CD");
            string html = Report("Reports/LifeDisabilityPendingClaimsReport/LifeDisabilityPendingClaimsReport.aspx", true, "OrgId", "1", "BranchId", "1", "AppId", "11",
                "DateFrom", Day(-30, "dd/MM/yyyy"), "DateTo", Day(0, "dd/MM/yyyy"));
            Assert.Contains(tag + "-CLM-1", html);
            Assert.Contains(tag + "-CLM-2", html);
            Assert.Contains(tag + " Contact", html);
        }

        [Fact]
        public void LossRatioShowsThePolicysInstalments()
        {
            // The report's SQL reads organisation 5, branch 14, application 11 only.
            Sql("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC) values (5, {N}, '{T} Participant')");
            // Header and instalments use organisation 5 and branch 14, even though the page is
            // asked for organisation 1.
            Sql("insert into TK_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, " +
                "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, GDH_DOC_REFERENCE_NO, POSTING_TAG, PRODUCER_CODE, PPS_PARTY_CODE, GDH_COMM_DATE, GDH_EXPIRY_DATE) " +
                "values (5, 14, 11, 'GL', '1', 'G', 'P', 'O', '{T}', '2024', 1, 0, '{T}-POL', '{T}-POL', 'Y', {N}, {N}, trunc(sysdate) - 60, trunc(sysdate) + 300)");
            // Two instalments of 1000, due 40 and 10 days ago, inside the range starting 50 days
            // ago; 500 has been received on the second.
            Sql("insert into GLAS_DOC_INSTALLMENTS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, " +
                "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, SERIAL_NO, DUE_DATE, GROSS_CONT_AFTER_DISC, RECEIVED_AMOUNT) values " +
                "(5, 14, '11', 'GL', 1, 'G', 'P', 'O', '{T}', '2024', '1', '0', 1, trunc(sysdate) - 40, 1000, 0), (5, 14, '11', 'GL', 1, 'G', 'P', 'O', '{T}', '2024', '1', '0', 2, trunc(sysdate) - 10, 1000, 500)");
            // Opened through the query string with every filter set to All or empty, except the
            // policy reference {T}-POL.
            string html = Report("Reports/LossRatioReport/LossRatioReport.aspx", false, "OrgId", "1", "AppId", "11", "BranchID", "1", "DateFrom", Day(-50, "dd-MMM-yyyy"),
                "DateTo", Day(0, "dd-MMM-yyyy"), "PolicyType", "All", "IC", "All", "GDH_DOC_REFERENCE_NO", "{T}-POL", "CHANNEL_ID", "All", "SelectedChannel", "",
                "AGENT_ID", "0", "SelectedAgent", "", "Participant", "All", "SelectedParticipate", "", "RegionID", "All", "SelectedRegion", "", "BillType", "");
            // CM must hold 2 rows, as many as the inserted instalments.
            Assert.Contains("CM (2 rows)", html);
            Assert.Contains(tag + " Participant", html);
        }

        [Fact]
        public void LapsedLetterShowsTheParticipantsContacts()
        {
            InsertGroupPolicy();
            // A second contact of type S for the same client and unit, next to the P contact from
            // InsertGroupPolicy; the letter must show both.
            Sql("insert into GLAS_CLIENT_CONTACTPERSON_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, CONTACT_TYPE, CATEGORY, CONTACT_NAME, DESIGNATION) values (1, {N}, {N}, 'S', 'S', '{T} Second', 'Clerk')");
            string html = Report("Reports/Lapsed/LapsedLetterandFeedbackForm.aspx", false, "r", "{T}-POL", "o", "1");
            // The row count is not checked, only that the data set is present.
            Assert.Contains("ClientDetailsDS (", html);
            Assert.Contains(tag + " Contact", html);
            Assert.Contains(tag + " Second", html);
        }

        [Fact]
        public void RolesWithRightsShowTheRolesMenus()
        {
            // Role {N} of application 34; Dispose deletes it by its tagged description.
            Sql("insert into SM_ROLE_SETUP_T (ROLE_ID, ROLE_DESC, ACTIVE, APPLICATION_ID) values ({N}, '{T} Role', '1', 34)");
            // Copies the menu ids of the POS and PSS report pages from the menu table. If either
            // URL has no menu row, nothing is inserted for it and the matching assertion fails.
            Sql("insert into SM_APP_MENU_ROLE_MAPPING_T (APPLICATION_ID, ROLE_ID, MENU_ID, CONTROL_VIEW, CONTROL_ADD, CONTROL_UPDATE, CONTROL_DELETE) " +
                "select APPLICATION_ID, {N}, MENU_ID, 'Y', 'N', 'N', 'N' from SM_APPLICATION_MENU_T where APPLICATION_ID = 34 and MENU_URL = 'Reports/POS/POS.aspx' " +
                "union all select APPLICATION_ID, {N}, MENU_ID, 'Y', 'Y', 'N', 'N' from SM_APPLICATION_MENU_T where APPLICATION_ID = 34 and MENU_URL = 'Reports/PSS/PSS.aspx'");
            string html = Report("Reports/ListOfRolesWithRights/ListOfRolesWithRightsRe.aspx", false);
            // The role and the menu name must sit in adjacent cells of one row.
            Assert.Matches("<td[^>]*>" + tag + " Role</td><td[^>]*>POS</td>", html);
            Assert.Matches("<td[^>]*>" + tag + " Role</td><td[^>]*>PSS</td>", html);
        }

        [Fact]
        public void RolesWithRestrictionsShowTheRestrictions()
        {
            // Restrictions {N} and {N} + 1, removed by Dispose through their tagged descriptions
            // and ids.
            Sql("insert into SM_RESTRICTIONS_T (APPLICATION_ID, ACTIVE, RESTRICTION_DESC, RESTRICTION_ID, RESTRICTION_TYPE) values ('34', 'Y', '{T} One', {N}, 'X'), ('34', 'Y', '{T} Two', {N} + 1, 'X')");
            // Both restrictions are mapped to role 1, which this class does not insert; Dispose
            // removes only these mappings, by restriction id.
            Sql("insert into SM_RESTRICTIONS_ROLE_MAPPING_T (APPLICATION_ID, ROLE_ID, RESTRICTION_ID) values (34, 1, {N}), (34, 1, {N} + 1)");
            string html = Report("Reports/ListOfRoleWithPermissionAndRestrictionDetails/ListOfRoleWithPermissionAndRestrictionDetailsRe.aspx", false);
            Assert.Contains(tag + " One", html);
            Assert.Contains(tag + " Two", html);
        }

        [Fact]
        public void LmsCertificateShowsTheLearnersCourse()
        {
            // The first name is the tag itself, so the full name reads "{T} Learner Person", and
            // Dispose finds the row by FIRSTNAME.
            Sql("insert into EMPLOYEE (ORG_ID, EMPLOYEEID, FIRSTNAME, MIDDLENAME, LASTNAME) values (1, {N}, '{T}', 'Learner', 'Person')");
            Sql("insert into LMS_COURSE_T (ORG_ID, COURSE_ID, COURSE_NAME) values (1, {N}, '{T} Course')");
            Sql("insert into LMS_COURSE_TEAM_T (ORG_ID, COURSE_ID, PERSON_ID) values (1, {N}, {N})");
            // Two completed modules, on 10 Jan 2026 and 10 Feb 2026; the certificate must show the
            // later date, 10-Feb-2026.
            Sql("insert into LMS_LEARNER_MODULE_TRACK_T (ORG_ID, COURSE_ID, PERSON_ID, MODULE_ID, COMPLETED, CREATION_DATE) values " +
                "(1, {N}, {N}, 1, 'Y', date '2026-01-10'), (1, {N}, {N}, 2, 'Y', date '2026-02-10')");
            // Course and person are both {N}, matching the team and tracking rows.
            string html = Report("Reports/LMS/LMSCertificate.aspx", true, "ORG_ID", "1", "COURSE_ID", "{N}", "PERSON_ID", "{N}");
            Assert.Contains("Certificate (1 row)", html);
            Assert.Contains(tag + " Learner Person", html);
            Assert.Contains(tag + " Course", html);
            Assert.Contains("10-Feb-2026", html);
        }

        [Fact]
        public void LoanRequestShowsTheEmployeesLoans()
        {
            Sql("insert into EMPLOYEE (ORG_ID, EMPLOYEEID, FIRSTNAME, MIDDLENAME, LASTNAME) values (1, {N}, '{T}', 'Loan', 'Person')");
            // Loans {N} and {N} + 1 of employee {N}; Dispose deletes them by their tagged remarks.
            Sql("insert into HCM.LOAN_REQUEST_T (ORG_ID, LOAN_REQ_ID, EMPLOYEE_ID, LOAN_AMOUNT, LOAN_START_DATE, PAY_BACK_DATE, REMARKS) values " +
                "(1, {N}, {N}, 50000, date '2026-01-01', date '2026-12-31', '{T} Loan One'), (1, {N} + 1, {N}, 25000, date '2026-02-01', date '2026-12-31', '{T} Loan Two')");
            // App_id 21 and loan_req_id 0 are passed as given; LoanApproveDataSet must then hold
            // both loans of employee {N}.
            string html = Report("Reports/LoanRequest/LoanRequest.aspx", true, "org_id", "1", "App_id", "21", "loan_req_id", "0", "EMPLOYEENAME", "{T} Loan Person",
                "FullEmpID", "EMP-{N}", "employee_id", "{N}");
            Assert.Contains("LoanApproveDataSet (2 rows)", html);
            Assert.Contains(tag + " Loan One", html);
            Assert.Contains(tag + " Loan Two", html);
        }

        /// <summary>
        /// A posted individual policy {T}IL (reference {T}-DOC, policy {T}-POL) of member {N} with a correspondence address, its
        /// illustration {T}ILL and two riders; returns the document's posted key fields.
        /// </summary>
        string[] InsertIlPolicy()
        {
            // Key column order for the individual life tables; DOCUMENT_YEAR comes before
            // DOCUMENT_NO, unlike the group key list.
            string keys = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO";
            string doc = "1, 1, '13', 13, 1301, 'I', 'P', 'O', '2026', '{T}IL', '1', '0'";
            // DOC_REFERENCE_KEY and ILLUSTRATION_REF_NO_KEY hold comma-joined key values.
            // PssShowsThePolicyAndItsRiders passes these exact strings as ReferenceKey and
            // IllustrationRefNo, so both places must change together.
            Sql("insert into IL_DOC_HEADER_T (" + keys + ", MASTER_REF_NO, DOC_REFERENCE_NO, DOC_REFERENCE_KEY, CLIENT_CODE, PAYER_SAME_TAG, COMM_DATE, ISSUE_DATE, " +
                "PAYMENT_MODE, TOTAL_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION_MODAL, POLICY_TERM, UNDWT_STATUS, POSTING_TAG, ILLUSTRATION_REF_NO, ILLUSTRATION_REF_NO_KEY) values " +
                "(" + doc + ", '{T}-POL', '{T}-DOC', '1,1,13,1301,I,P,O,2026,1,0,13,{T}IL', {N}, 'Y', trunc(sysdate) - 400, trunc(sysdate) - 400, 'M', 1000, 900, 10, 20, 'Y', " +
                "'{T}-ILL', '1,1,13,1301,2026,1,13,{T}ILL')");
            // The client code is stored as text '{N}'; the letters find the member as "{T}
            // Member".
            Sql("insert into IL_DOC_CLIENT_T (" + keys + ", CLIENT_CODE, CLIENT_DESC, ENTRY_TYPE, FIRST_NAME, LAST_NAME) values (" + doc + ", '{N}', '{T} Member', 'CL', '{T}', 'Holder')");
            // Two addresses of the same client; only the one with CORRESPONDENCE_TAG 'Y', "{T}
            // Street", may appear in the letters.
            Sql("insert into IL_DOC_ADDRESS_T (" + keys + ", CLIENT_CODE, ENTRY_TYPE, CORRESPONDENCE_TAG, ADDRESS_DESCRIPTION) values " +
                "(" + doc + ", '{N}', 'CL', 'Y', '{T} Street'), (" + doc + ", '{N}', 'CL', 'N', '{T} Old Street')");
            // Illustration {T}ILL with reference {T}-ILL, the value of ILLUSTRATION_REF_NO on the
            // header.
            Sql("insert into TK_ILLUSTRATIONHD_POS (ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, APPLICATION_ID, " +
                "DOC_REFERENCE_NO, NAME1, LAST_NAME1, AGE1, POLICY_TERM, PAYMENT_TERM, SUM_COVERED_MODAL, BASIC_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION, NO_OF_PERSONS, PAYMENT_MODE) " +
                "values (1, 1, 13, 1301, '{T}ILL', '2026', '1', '13', '{T}-ILL', '{T}', 'Illustrated', 30, 10, 10, 100000, 1000, 12000, 1, 'M')");
            // Rider benefits {N} + 3 and {N} + 4 for application 13, so they do not collide with
            // the group benefit {N}.
            Sql("insert into GLAS_BENEFIT_SETUP_T (ORG_ID, APPLICATION_ID, ACTIVE, BENEFIT_CODE, BENEFIT_DESC) values (1, '13', 'Y', {N} + 3, '{T} Rider One'), (1, '13', 'Y', {N} + 4, '{T} Rider Two')");
            Sql("insert into TK_ILL_DOC_RIDERS (" + keys + ", BENEFIT_CODE, SUM_ASSURED, CONTRIBUTION_MODAL, REMARKS) values " +
                "(" + doc + ", {N} + 3, 100000, 50, '{T} Remark One'), (" + doc + ", {N} + 4, 200000, 70, '{T} Remark Two')");
            // Name, value pairs for Report that still hold {T}. DOCUMENT_NO comes last so a caller
            // can replace its value as the last element.
            return new[] { "ORG_ID", "1", "BRANCH_ID", "1", "MAIN_PRODUCT_CODE", "13", "SUB_PRODUCT_CODE", "1301", "TAKAFUL_TYPE", "I", "DOCUMENT_TYPE", "P", "RECORD_TYPE", "O",
                "DOCUMENT_YEAR", "2026", "ISSUE_COUNT", "1", "ENDORSEMENT_NO", "0", "APPLICATION_ID", "13", "DOCUMENT_NO", "{T}IL" };
        }

        [Fact]
        public void PolicyLettersShowTheMembersAddress()
        {
            // The same key fields open all four letters.
            string[] doc = InsertIlPolicy();
            foreach (string page in new[] { "MembershipReinstatement/MembershipReinstatementRe.aspx", "ModeOfContribution/ModeOfContributionRe.aspx",
                "OutOfFlpCancellation/OutOfFlpCancellationRe.aspx", "NonPaymentOfOverdueContribution/NonPaymentOfOverdueContribution.aspx" })
            {
                string html = Report("Reports/" + page, true, doc);
                Assert.Contains(tag + "-POL", html);
                Assert.Contains(tag + " Street", html);
                // The address with CORRESPONDENCE_TAG 'N' must not be used.
                Assert.DoesNotContain(tag + " Old Street", html);
                Assert.Contains(tag + " Member", html);
            }
        }

        [Fact]
        public void PolicyLetterOfAnUnknownDocumentShowsTheCodesMessage()
        {
            // Copied to a list so the last value, the document number, can be replaced.
            var doc = new List<string>(InsertIlPolicy());
            // Points the request at document {T}XX, which is never inserted; Report turns {T} into
            // the tag.
            doc[doc.Count - 1] = "{T}XX";
            string html = Report("Reports/MembershipReinstatement/MembershipReinstatementRe.aspx", true, doc.ToArray());
            Assert.Contains("\"message\":\"Document Not Found\"", html);
            // The collection initializer appends the lapse letter's own fields to a copy that
            // keeps the wrong document number; OrgId is kept apart from ORG_ID because the
            // dictionary compares names by case.
            html = Report("Reports/LapseLetter/LapseLetter.aspx", true, new List<string>(doc) { "OrgId", "1", "FromDate", "", "ToDate", "", "IsDocumentNo", "true", "Reference No", "{T}-DOC" }.ToArray());
            Assert.Contains("\"message\":\"Document Not Found\"", html);
        }

        [Fact]
        public void AcceptanceLetterShowsTheRiders()
        {
            // A must hold 2 rows, one for each inserted rider.
            string html = Report("Reports/OccupationalAcceptance/AcceptanceLetter.aspx", true, InsertIlPolicy());
            Assert.Contains("A (2 rows)", html);
            Assert.Contains(tag + " Rider One", html);
            Assert.Contains(tag + " Rider Two", html);
            Assert.Contains(tag + " Street", html);
        }

        [Fact]
        public void LapseLetterShowsTheMemberAndLastStatus()
        {
            var doc = new List<string>(InsertIlPolicy());
            string keys = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO";
            string vals = "1, 1, '13', 13, 1301, 'I', 'P', 'O', '2026', '{T}IL', '1', '0'";
            // Two status rows, serial 1 on 1 Mar 2026 and serial 2 on 15 Apr 2026; the letter must
            // show the later date as 15-04-2026.
            Sql("insert into IL_DOC_HISTORY_T (" + keys + ", SERIAL_NO, STATUS_DATE) values (" + vals + ", 1, date '2026-03-01'), (" + vals + ", 2, date '2026-04-15')");
            // IsDocumentNo true with Reference No {T}-DOC selects the document by its reference
            // rather than by a date range.
            doc.AddRange(new[] { "OrgId", "1", "FromDate", "", "ToDate", "", "IsDocumentNo", "true", "Reference No", "{T}-DOC" });
            string html = Report("Reports/LapseLetter/LapseLetter.aspx", true, doc.ToArray());
            Assert.Contains("WL (1 row)", html);
            Assert.Contains(tag + " Member", html);
            Assert.Contains(tag + " Street", html);
            Assert.Contains("LapseLetter (1 row)", html);
            Assert.Contains("15-04-2026", html);
        }

        [Fact]
        public void LapseLettersOfADateRangeShowEachMembershipsOwnDueContribution()
        {
            // two lapsed memberships of organisation 5 (the range's); the first changed status twice in February 1998
            string keys = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO";
            // Documents {T}L1 and {T}L2 with reference keys {T}K1 and {T}K2, all in organisation 5
            // and year 1998.
            for (int d = 1; d <= 2; d++)
            {
                string vals = "5, 1, '13', 13, 1301, 'I', 'P', 'O', '1998', '{T}L" + d + "', '1', '0'";
                Sql("insert into IL_DOC_HEADER_T (" + keys + ", DOC_REFERENCE_KEY, UNDWT_STATUS) values (" + vals + ", '{T}K" + d + "', 20)");
                // Allocations of 100 * d and 200 * d: document 1 totals 100 + 200 = 300, and
                // document 2 totals 200 + 400 = 600.
                Sql("insert into IL_DOC_INSTALLMENTS_ALLOC_T (" + keys + ", TOTAL_CONTRIBUTION_MODAL) values (" + vals + ", " + 100 * d + "), (" + vals + ", " + 200 * d + ")");
                // Only document 1 gets a second status row, on 1998-02-20, so it has two history
                // rows inside the range.
                Sql("insert into IL_DOC_HISTORY_T (" + keys + ", SERIAL_NO, STATUS_DATE) values (" + vals + ", 1, date '1998-02-10')" + (d == 1 ? ", (" + vals + ", 2, date '1998-02-20')" : ""));
            }
            // A date range covering February 1998 with IsDocumentNo false, so the letters are
            // chosen by status date rather than by reference.
            string html = Report("Reports/LapseLetter/LapseLetter.aspx", true, "OrgId", "1", "FromDate", "01/02/1998", "ToDate", "28/02/1998", "IsDocumentNo", "false");
            // K1 must still show 300, not a larger figure, even though it has two history rows.
            Assert.Matches(">300</td><td[^>]*>" + tag + "K1<", html);
            Assert.Matches(">600</td><td[^>]*>" + tag + "K2<", html);
        }

        [Fact]
        public void PssShowsThePolicyAndItsRiders()
        {
            InsertIlPolicy();
            foreach (string page in new[] { "PSS/PSS.aspx", "PSSGBA/PSSGBA.aspx" })
            {
                // The same comma-joined keys stored in DOC_REFERENCE_KEY and
                // ILLUSTRATION_REF_NO_KEY by InsertIlPolicy.
                string html = Report("Reports/" + page, true, "OrgId", "1", "ReferenceKey", "1,1,13,1301,I,P,O,2026,1,0,13,{T}IL", "IllustrationRefNo", "1,1,13,1301,2026,1,13,{T}ILL");
                // PSSN has one row for the policy; BEN has two rows for the riders.
                Assert.Contains("PSSN (1 row)", html);
                Assert.Contains(tag + "-POL", html);
                Assert.Contains("BEN (2 rows)", html);
                Assert.Contains(tag + " Rider One", html);
                Assert.Contains(tag + " Rider Two", html);
            }
        }

        [Fact]
        public void PssSampleShowsTheSamplePolicysBeneficiaries()
        {
            // The page's SQL reads policy IL/2022/P/00297 only.
            string keys = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_YEAR, DOCUMENT_NO, ISSUE_COUNT, ENDORSEMENT_NO";
            // Stored under {T}PS so Dispose removes it, while MASTER_REF_NO carries the fixed
            // policy number the page reads.
            string doc = "1, 1, '13', 13, 1301, 'I', 'P', 'O', '2026', '{T}PS', '1', '0'";
            Sql("insert into IL_DOC_HEADER_T (" + keys + ", MASTER_REF_NO, COMM_DATE, POLICY_TERM, PAYMENT_MODE, TOTAL_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION, SUM_COVERED) " +
                "values (" + doc + ", 'IL/2022/P/00297', trunc(sysdate) - 30, 10, 'M', 100, 1000, 50000)");
            Sql("insert into IL_DOC_CLIENT_T (" + keys + ", CLIENT_CODE, CLIENT_DESC, AGE, CREATION_DATE) values (" + doc + ", '{N}', '{T} Person', 30, trunc(sysdate) - 30)");
            // Two beneficiaries of the sample document; both names must appear.
            Sql("insert into IL_DOC_BENEFICIARY_T (" + keys + ", BENEFICIARY_NAME) values (" + doc + ", '{T} Beneficiary One'), (" + doc + ", '{T} Beneficiary Two')");
            Sql("insert into TK_ILL_DOC_LOADING (" + keys + ", LOADING_TYPE, LOADING_CONTRIBUTION) values (" + doc + ", 'OC', 25)");
            // Opened with no fields, since the page chooses its own policy.
            string html = Report("Reports/PSSSAMPLE/PSSS.aspx", false);
            Assert.Contains(tag + " Beneficiary One", html);
            Assert.Contains(tag + " Beneficiary Two", html);
            Assert.Contains(tag + " Person", html);
        }
    }
}
