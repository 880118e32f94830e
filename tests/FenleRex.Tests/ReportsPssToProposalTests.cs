/*
 * Runs the report pages and report routes of a web host against an Oracle database, each test
 * first inserting rows of its own. A test inserts rows keyed by a random tag and numeric code,
 * sends the form fields, query string or JSON the report expects, and checks the answer for the
 * row-count captions it prints and for the tag's values. Pages supplies MenuPageOpens with one
 * path per theory case. The other tests go through Post, Get or Route, which all end in Answer, so
 * a non-200 status or an error status in the body fails the test. InsertClaim and
 * InsertOrg5Policies build on InsertGroupPolicy, which creates the participant once per
 * organisation, and Dispose later deletes everything by tag prefix or by code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The report pages of Reports/PSS_GH to Reports/ProposalReportGBA, opened signed in through the host that start.sh
    /// runs: each viewer (or report route), sent the fields its parameter page (or the screen that opens it) sends, shows
    /// rows this test inserted (marked with a tag and a code of their own, deleted again in Dispose).
    /// </summary>
    public class ReportsPssToProposalTests : IDisposable
    {
        /// <summary>
        /// "G6" and the first 8 hex digits of a new GUID, upper-cased, giving 10 characters; xUnit
        /// builds a new instance for each test, so each test has its own tag. Every text value
        /// Dispose deletes by must begin with it, because the deletes match "tag%".
        /// </summary>
        readonly string tag = "G6" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        /// <summary>
        /// Next's upper bound is exclusive, so the code runs from 600000000 to 699999998. code + 2
        /// still fits in an int, but code * 10 does not (600000000 * 10 = 6000000000), which is why
        /// PaymentApproval widens to long first.
        /// </summary>
        readonly int code = new Random().Next(600000000, 699999999);
        /// <summary>
        /// Stays null until a test first reads Http, so Dispose only disposes a client that was
        /// actually made.
        /// </summary>
        HttpClient http;

        /// <summary>
        /// Creates the client on first use and shares it for every Post, Get and Route call of this
        /// test; MenuPageOpens opens its own client instead.
        /// </summary>
        HttpClient Http { get { return http ?? (http = Host.PageClient(34)); } }

        /// <summary>
        /// Runs after every test and clears every table any test here writes to, whichever test
        /// ran; a delete that matches nothing removes no rows.
        /// </summary>
        public void Dispose()
        {
            // Factories, so each statement gets a new parameter object rather than one object
            // shared across commands.
            Func<OracleParameter> t = () => new OracleParameter("T", tag + "%");
            Func<OracleParameter> c = () => new OracleParameter("C", code);
            // Document tables keyed by DOCUMENT_NO: group documents are the tag or the tag plus a
            // suffix (P1, P2, A, B, X), memberships are the tag and illustrations the tag plus
            // "I", so all match "tag%".
            foreach (string table in new[] { "TK_DOC_HEADER_T", "GLAS_DOC_INSURED_ITEMS_T", "GLAS_DOC_INSTALLMENTS_T", "GLAS_DOC_AGENT_T",
                "IL_DOC_HEADER_T", "IL_DOC_ADDRESS_T", "IL_DOC_ALLOCATIONHD_T", "TK_ILL_DOC_RIDERS", "IL_DOC_INSTALLMENTS_T", "IL_DOC_HISTORY_T",
                "TK_ILLUSTRATIONHD_POS" })
                Db.Execute("delete from " + table + " where DOCUMENT_NO like :T", t());
            // Claim numbers are the tag (InsertClaim) or the tag plus P1/P2 (InsertOrg5Policies).
            foreach (string table in new[] { "TK_CLAIM_INTIMATION_T", "TK_CLAIM_BENEFITS_T", "TK_CLAIM_ASSESSMENT_T", "TK_CLAIM_SETTLEMENT_T" })
                Db.Execute("delete from " + table + " where CLAIM_NO like :T", t());
            // Participants are named "tag Participant" by InsertGroupPolicy and "tag Client" by
            // the commission test.
            Db.Execute("delete from GLAS_CLIENT_SETUP_T where CLIENT_DESC like :T", t());
            Db.Execute("delete from GLAS_CLIENT_BUS_UNIT_T where BUS_UNIT_DESC like :T", t());
            Db.Execute("delete from GLAS_CLIENT_CONTACTPERSON_T where CONTACT_NAME like :T", t());
            Db.Execute("delete from GLAS_BENEFIT_SETUP_T where BENEFIT_DESC like :T", t());
            Db.Execute("delete from GLAS_SUB_PRODUCT_SETUP_T where DESCRIPTION like :T", t());
            Db.Execute("delete from GLAS_SUB_PROD_BENEFIT_MAP_T where REMARKS like :T", t());
            Db.Execute("delete from AM_AGENT_T where AGENT_NAME like :T", t());
            Db.Execute("delete from AM_DISTRIBUTION_CHANNEL_T where CHANNEL_NAME like :T", t());
            // Channel-model rows carry the tag only in CREATED_BY, which the pending-contracts
            // test sets.
            Db.Execute("delete from AM_AGENT_CHANNEL_MODEL_T where CREATED_BY like :T", t());
            // No text column of agent channels, level changes or level channel models carries the
            // tag, so these three deletes match the numeric code itself.
            Db.Execute("delete from AM_AGENT_CHANNEL_T where AGENT_ID = :C", c());
            Db.Execute("delete from AM_LEVEL_CHANNEL_MODEL_T where LEVEL_CHANGE_ID = :C", c());
            Db.Execute("delete from AM_AGENT_LEVEL_CHANGE_T where LEVEL_CHANGE_ID = :C", c());
            Db.Execute("delete from AM_PARTNER_T where PARTNER_NAME like :T", t());
            // Commission lines carry tag-REF1/tag-REF2, the IL header the tag as batch name, and
            // the IL lines tag-IL1/tag-IL2.
            Db.Execute("delete from COMM_CYCLE_DETAIL_T where GDH_DOC_REFERENCE_NO like :T", t());
            Db.Execute("delete from IL_COMM_CYCLE_HEADER_T where BATCH_NAME like :T", t());
            Db.Execute("delete from IL_COMM_CYCLE_DETAIL where DOC_REFERENCE_NO like :T", t());
            // Settlements are found by their PMD_REF_NO, tag-POL.
            Db.Execute("delete from IL_DOC_SETTLEMENT_HD_T where PMD_REF_NO like :T", t());
            Db.Execute("delete from HR_PLAN_SETUP_T where PLAN_NAME like :T", t());
            // Plan mappings are found through CREATED_BY; employees and assignments through their
            // numbers tag-1 and tag-2.
            Db.Execute("delete from HR_PLAN_MAPPING_ENTRIES_T where CREATED_BY like :T", t());
            Db.Execute("delete from ASSIGNMENTS where EMPLOYEENUMBER like :T", t());
            Db.Execute("delete from EMPLOYEE where EMPLOYEENUMBER like :T", t());
            // Only the lazily made shared client needs disposing; clients made in MenuPageOpens
            // are disposed there.
            if (http != null) http.Dispose();
        }

        /// <summary>
        /// Yields one single-element argument array per path, so xUnit runs MenuPageOpens once for
        /// each of the 26 pages.
        /// </summary>
        public static IEnumerable<object[]> Pages()
        {
            // Paths are written without folder prefix or extension; "PSS_GH/PSS_GHparams" becomes
            // "Reports/PSS_GH/PSS_GHparams.aspx", the form the menu table's MENU_URL is compared
            // with.
            foreach (string page in new[] { "PSS_GH/PSS_GHparams", "PaidUpLetter/PaidUpLetter", "PamentAuthorizationMemo/PamentAuthMemoRG",
                "PamentAuthorizationMemoInvestigation/PamentAuthMemoInviReportParams", "Participant/ParticipantParam",
                "PayConSettlementReport/PayConSettlementReportParams", "PaymentApproval/PaymentApprovalParam",
                "PaymentAuthorizationMethod/PaymentAuthorizationMethod", "PaymentAuthorizationMethodIL/PaymentAuthorizationMethodIL",
                "PendingContractsReport/PendingContractsReport", "PendingReqLetter/PendingReqLetterParam",
                "PerformancePlanReports/HRPerformanceManagementReportParams", "PerformancePlanReports/ManagerPerformanceReportParams",
                "PlanWiseBusinessReport/PlanWiseBusinessReport", "PolicyActivationReport/PolicyActivationReportParam",
                "PolicyActivationReports/PolicyActivationReportGL", "PolicyAdminLetter/PolicyAdminLetter",
                "PolicyConfirmationReportGL/PolicyConfirmationReportGL", "PolicyRenewelReportGL/PolicyRenewelReportGLParam",
                "PreAuthorizationSheet/PreAuthorizationSheetParams", "PremiumRegister/PremiumRegisterParams", "PremiumRegister/PremiumRegisterClubParam",
                "PremiumRegisterIL/PremiumRegisterILParam", "ProductReport/ProductReportParam", "PromotionLetter/PromotionLetterRe",
                "ProposalReportGBA/ProposalReportGBA" })
                yield return new object[] { "Reports/" + page + ".aspx" };
        }

        /// <summary>
        /// Each menu entry of these folders opens: a parameter page shows its form with the button that opens its viewer (or
        /// runs its report route); a viewer opened without the fields its screen posts shows its form, or the code's own
        /// answer that the report can't open.
        /// </summary>
        [Theory]
        [MemberData(nameof(Pages))]
        public void MenuPageOpens(string path)
        {
            // A fresh client for each case, disposed when the case ends, independent of the shared
            // Http.
            using (var client = Host.PageClient(34))
            {
                string html = Host.OpenPage(client, path);
                // Db.Scalar answers as a string, so the count must read exactly "1": the path must
                // be on application 34's menu once, and a missing or duplicated entry fails.
                Assert.Equal("1", Db.Scalar("select count(*) from SM_APPLICATION_MENU_T where APPLICATION_ID = 34 and MENU_URL = :U", P("U", path)));
                // A "data-screen" marker means a parameter page, which must then carry either a
                // data-open to a Reports .aspx viewer or a data-route to an api/ route.
                if (html.Contains("data-screen"))
                    Assert.Matches("data-open=\"Reports/[^\"]+\\.aspx\"|data-route=\"api/[^\"]+\"", html);
                else
                    Assert.True(html.Contains("<form") || html.Contains("\"status\":\"error\""), path + ": " + html);
            }
        }

        /// <summary>
        /// Each field is "name=value", split at the first '=' only, so a value may itself contain
        /// '='. A field without '=' fails on f[1], and a repeated name makes ToDictionary throw.
        /// </summary>
        string Post(string path, params string[] fields)
        {
            var form = fields.Select(f => f.Split(new[] { '=' }, 2)).ToDictionary(f => f[0], f => f[1]);
            // FormUrlEncodedContent encodes the values; .Result blocks until the answer arrives.
            return Answer(path, Http.PostAsync(path, new FormUrlEncodedContent(form)).Result);
        }

        string Get(string path, params string[] fields)
        {
            // Values pass through Uri.EscapeDataString (a space in "tag Agent" becomes %20) but
            // names do not. With no fields the query is empty and the path just ends in "?", as in
            // the plan wise business call.
            string query = string.Join("&", fields.Select(f => f.Split(new[] { '=' }, 2)).Select(f => f[0] + "=" + Uri.EscapeDataString(f[1])));
            return Answer(path, Http.GetAsync(path + "?" + query).Result);
        }

        /// <summary>Posts a report route's model as JSON, as the parameter page's script does.</summary>
        string Route(string route, string json)
        {
            // The JSON goes out as built, as UTF-8 with an application/json content type, so
            // callers must build valid JSON themselves.
            return Answer(route, Http.PostAsync(route, new StringContent(json, Encoding.UTF8, "application/json")).Result);
        }

        /// <summary>
        /// Checks shared by Post, Get and Route; the body is read first so a failed assertion can
        /// show it.
        /// </summary>
        static string Answer(string path, HttpResponseMessage r)
        {
            string html = r.Content.ReadAsStringAsync().Result;
            // Any status but 200 fails, with the code and body in the message.
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + " answered " + (int)r.StatusCode + ": " + html);
            // The error answer that MenuPageOpens accepts is a failure here, which is why the
            // unknown-membership test posts without this helper.
            Assert.DoesNotContain("\"status\":\"error\"", html);
            return html;
        }

        /// <summary>
        /// Shorthand for a named Oracle bind parameter.
        /// </summary>
        static OracleParameter P(string name, object value) { return new OracleParameter(name, value); }

        /// <summary>
        /// Today moved by offset days. The invariant culture keeps "MMM" the English three-letter
        /// month whatever the machine's culture, so "dd-MMM-yyyy" stays in one form.
        /// </summary>
        static string Day(int offset, string format)
        {
            return DateTime.Today.AddDays(offset).ToString(format, CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------- group policies and claims

        const string GlCols = "ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, " +
            "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO";
        /// <summary>
        /// Fixed keys shared by the header, insured item, instalment and agent rows of a group
        /// document: application 11, product GL, sub product 1, type G, document P, record O, year
        /// 2024, issue 1, endorsement 0. Only ORG, BR and DOC vary, and the order must follow
        /// GlCols.
        /// </summary>
        const string GlVals = ":ORG, :BR, 11, 'GL', '1', 'G', 'P', 'O', :DOC, '2024', 1, 0";

        /// <summary>
        /// The tag's participant (client CODE) and a posted group policy of it, document DOC ("tag-POL" its policy no.,
        /// "tag-REF" its reference), sold by agent CODE, with LIVES insured lives of the branch (bus unit) CODE.
        /// </summary>
        void InsertGroupPolicy(int org, int branch, string doc, int lives, string gdhRef = null, string producer = null)
        {
            // The participant is created once per organisation and code, so a second policy in the
            // same organisation reuses it; Scalar's count comes back as the string "0".
            if (Db.Scalar("select count(*) from GLAS_CLIENT_SETUP_T where ORG_ID = :O and CLIENT_CODE = :C", P("O", org), P("C", code)) == "0")
                Db.Execute("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC, VAT_REG_NO) values (:O, :C, :N, 'NTN-1')",
                    P("O", org), P("C", code), P("N", tag + " Participant"));
            // Master ref is doc-POL and reference gdhRef or doc-REF, party is the code, producer
            // is the code unless given. It commenced 60 days ago, expires in 300, and was issued
            // and posted 55 days ago; the tests' date windows bracket these days.
            Db.Execute("insert into TK_DOC_HEADER_T (" + GlCols + ", MASTER_REF_NO, GDH_DOC_REFERENCE_NO, POSTING_TAG, PPS_PARTY_CODE, PRODUCER_CODE, " +
                "GDH_COMM_DATE, GDH_EXPIRY_DATE, GDH_ISSUE_DATE, POST_DATE, PAYMENT_MODE, GDH_GROSS_PREMIUM, NET_CONTRIBUTION, BASIC_CONTRIBUTION) values (" + GlVals +
                ", :POL, :REF, 'Y', :C, :AG, trunc(sysdate) - 60, trunc(sysdate) + 300, trunc(sysdate) - 55, trunc(sysdate) - 55, 'M', 12000, 10000, 9000)",
                P("ORG", org), P("BR", branch), P("DOC", doc), P("POL", doc + "-POL"), P("REF", gdhRef ?? doc + "-REF"), P("C", code), P("AG", producer ?? code.ToString()));
            // Lives are numbered 1 to lives (none when lives is 0), named "tag LifeN" with CNIC
            // "tag-CNICN", all in item branch CODE, the bus unit code the pending-requirements
            // test sets up.
            for (int i = 1; i <= lives; i++)
                Db.Execute("insert into GLAS_DOC_INSURED_ITEMS_T (" + GlCols + ", ITEM_NO, FIRST_NAME, LAST_NAME, CNIC_NO, ITEM_BRANCH_ID, SUM_INSURED, FCL, " +
                    "APPROVED_SA, AGE, OVER_AGE_TAG) values (" + GlVals + ", :I, :N, 'Member', :CNIC, :C, 500000, 300000, 300000, 45, 'Y')",
                    P("ORG", org), P("BR", branch), P("DOC", doc), P("I", i), P("N", tag + " Life" + i), P("CNIC", tag + "-CNIC" + i), P("C", code));
        }

        /// <summary>
        /// Every agent gets AGENT_CODE = tag and status 'A'; the name must start with the tag,
        /// since Dispose deletes agents by name.
        /// </summary>
        void InsertAgent(int org, string id, string name)
        {
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME, AGENT_STATUS) values (:O, :ID, :CODE, :N, 'A')",
                P("O", org), P("ID", id), P("CODE", tag), P("N", name));
        }

        /// <summary>
        /// A claim ("tag-CLM") on the tag's policy in organisation 1 for its first life, with two assessed benefits (16, the
        /// one the continuation settlement report reads, and CODE), and two posted settlements of benefit 16.
        /// </summary>
        void InsertClaim()
        {
            // Document tag, one life, so the claim's policy is tag-POL in organisation 1, branch
            // 1.
            InsertGroupPolicy(1, 1, tag, 1);
            // Claim number is the tag, reference tag-CLM, insured item 1, event 30 days ago and
            // reported 29 days ago.
            Db.Execute("insert into TK_CLAIM_INTIMATION_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, CLAIM_REFERENCE_NO, " +
                "POLICY_NO, INSURED_ID, EMPLOYEE_ID, EVENT_DATE, REPORTING_DATE, ENDORSEMENT_NO, POLICY_HOLDER) values (1, 1, 11, '1', :T, '2024', :CLM, :POL, 1, 1, " +
                "trunc(sysdate) - 30, trunc(sysdate) - 29, '0', :C)", P("T", tag), P("CLM", tag + "-CLM"), P("POL", tag + "-POL"), P("C", code.ToString()));
            // Benefit CODE's description, "tag Benefit", is what the memo tests look for.
            Db.Execute("insert into GLAS_BENEFIT_SETUP_T (ORG_ID, APPLICATION_ID, BENEFIT_CODE, BENEFIT_DESC) values (1, '11', :C, :N)", P("C", code), P("N", tag + " Benefit"));
            // Both benefits get a claim line of 5000 and an assessment of 4000.
            foreach (int benefit in new[] { 16, code })
            {
                Db.Execute("insert into TK_CLAIM_BENEFITS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, CLAIM_AMOUNT, " +
                    "CLAIM_BENEFIT_STATUS) values (1, 1, 11, 1, :T, '2024', :B, 5000, 'A')", P("T", tag), P("B", benefit));
                Db.Execute("insert into TK_CLAIM_ASSESSMENT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, " +
                    "ASSESSMENT_AMOUNT, ASSESSMENT_STATUS, INSTALLMENT_TYPE) values (1, 1, '11', 1, :T, '2024', :B, 4000, 'A', 'M')", P("T", tag), P("B", benefit));
            }
            // Only benefit 16 is settled: ids 1 and 2, each 1000, dated and posted 20 - i days
            // ago, so 19 and 18 days back.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into TK_CLAIM_SETTLEMENT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, SETTLEMENT_ID, " +
                    "SETTLEMENT_AMOUNT, SETTLEMENT_DATE, POST_TAG, POST_DATE) values (1, 1, '11', 1, :T, '2024', 16, :ID, 1000, trunc(sysdate) - " + (20 - i) + ", 'P', " +
                    "trunc(sysdate) - " + (20 - i) + ")", P("T", tag), P("ID", i));
        }

        [Fact]
        public void PaymentAuthorizationMemoShowsTheClaimsBenefits()
        {
            InsertClaim();
            // The memo is found by the claim's reference number in organisation 1, application 11.
            string page = Post("Reports/PamentAuthorizationMemo/PamentAuthorizationMemoRe.aspx", "OrgId=1", "ClaimRefernceNo=" + tag + "-CLM", "AppId=11");
            Assert.Contains("PayAutoMem (3 rows)", page); // benefit 16 once per settlement, and the other benefit
            Assert.Contains(tag + " Participant", page);
            Assert.Contains(tag + " Benefit", page);
        }

        [Fact]
        public void PaymentAuthorizationMemoInvestigationShowsTheClaimsBenefits()
        {
            InsertClaim();
            string page = Post("Reports/PamentAuthorizationMemoInvestigation/PamentAuthorizationMemoInviRe.aspx", "OrgId=1", "ClaimRefernceNo=" + tag + "-CLM", "AppId=11");
            Assert.Contains("PayAutoMem (3 rows)", page); // benefit 16 once per settlement, and the other benefit
            Assert.Contains(tag + "-POL", page);
            Assert.Contains(tag + " Benefit", page);
        }

        [Fact]
        public void PreAuthorizationSheetShowsTheClaim()
        {
            InsertClaim();
            string page = Post("Reports/PreAuthorizationSheet/PreAuthorizationSheet.aspx", "OrgId=1", "ClaimRefernceNo=" + tag + "-CLM", "AppId=11");
            // One participant row for the claim's policy.
            Assert.Contains("Participant_info (1 row)", page);
            Assert.Contains("Member_benefit_historyTwo (2 rows)", page);
            // Compared ignoring case, so the name passes in whatever case the sheet prints it.
            Assert.Contains(tag + " Participant", page, StringComparison.OrdinalIgnoreCase);
            Assert.Contains(tag + "-CNIC1", page);
        }

        [Fact]
        public void PayConSettlementReportShowsTheSettlements()
        {
            InsertClaim();
            // The window from 25 days back to today, in dd/MM/yyyy, holds both settlements (19 and
            // 18 days back), one row each.
            string page = Post("Reports/PayConSettlementReport/PayConSettlementReport.aspx", "OrgId=1", "BranchId=1", "AppId=11", "CLAIMREFERENCENO=ALL",
                "PolicyNo=" + tag + "-POL", "SearchOnBasisOf=SETTLEMENT_DATE", "DateFrom=" + Day(-25, "dd/MM/yyyy"), "DateTo=" + Day(0, "dd/MM/yyyy"));
            Assert.Contains("SubmitBusiness (2 rows)", page);
            Assert.Contains(tag + "-CLM", page);
            // The life's first and last names, "tag Life1" and "Member", joined by a space.
            Assert.Contains(tag + " Life1 Member", page);
        }

        // ---------------------------------------------------------------- group policy reports

        [Fact]
        public void PendingRequirementsLetterShowsTheBranchsPendingLives()
        {
            // Both lives sit in item branch CODE; the bus unit and contact below are given that
            // same code so the branch has a name and a contact.
            InsertGroupPolicy(1, 1, tag, 2);
            Db.Execute("insert into GLAS_CLIENT_BUS_UNIT_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, BUS_UNIT_DESC) values (1, :C, :C, :N)", P("C", code), P("N", tag + " Branch"));
            Db.Execute("insert into GLAS_CLIENT_CONTACTPERSON_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, CONTACT_TYPE, CATEGORY, CONTACT_NAME, DESIGNATION) " +
                "values (1, :C, :C, 'P', 'P', :N, 'Manager')", P("C", code), P("N", tag + " Contact"));
            // Branch=0 and ItemNo=0 with EndorsementNo=All, asking for the whole policy.
            string page = Post("Reports/PendingReqLetter/PendingReqLetter.aspx", "OrgId=1", "MasterRef=" + tag + "-POL", "IC=1", "AppId=11", "Branch=0", "ItemNo=0",
                "EndorsementNo=All");
            // One branch, shown through its sub-report, with both pending lives.
            Assert.Contains("Branches (1 row)", page);
            Assert.Contains("Sub-report (BranchName = " + tag + " Branch)", page);
            Assert.Contains("PendingReqLetter (2 rows)", page);
            Assert.Contains(tag + "-CNIC2", page);
        }

        [Fact]
        public void PolicyConfirmationShowsTheParticipantsContacts()
        {
            InsertGroupPolicy(1, 1, tag, 1);
            // Two contacts of the participant, one row each in the client details.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into GLAS_CLIENT_CONTACTPERSON_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, CONTACT_TYPE, CATEGORY, CONTACT_NAME, DESIGNATION) " +
                    "values (1, :C, :C, 'P', 'P', :N, 'Manager')", P("C", code), P("N", tag + " Contact" + i));
            // The confirmation is opened by GET, with the policy's reference in r.
            string page = Get("Reports/PolicyConfirmationReportGL/PolicyConfirmationReportGL.aspx", "r=" + tag + "-REF", "a=11", "o=1", "DPC=1", "IC=1", "DT=P");
            Assert.Contains("ClientDetailsDS (2 rows)", page);
            Assert.Contains(tag + " Contact2", page);
            Assert.Contains(tag + " Participant", page);
        }

        /// <summary>Two policies of organisation 5, branch 14 (where the report's own SQL looks), each with a claim assessed.</summary>
        void InsertOrg5Policies()
        {
            // Agent id is the code, matching the producer and agent code the policies carry.
            InsertAgent(5, code.ToString(), tag + " Agent");
            for (int p = 1; p <= 2; p++)
            {
                // Documents tagP1 and tagP2, each with two lives in organisation 5, branch 14,
                // both under the same participant.
                string doc = tag + "P" + p;
                InsertGroupPolicy(5, 14, doc, 2);
                // Claim number equals the document number, on the policy's master ref.
                Db.Execute("insert into TK_CLAIM_INTIMATION_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, POLICY_NO, INSURED_ID, " +
                    "EVENT_DATE, ENDORSEMENT_NO, POLICY_HOLDER) values (5, 14, 11, '1', :DOC, '2024', :POL, 1, trunc(sysdate) - 30, '0', :C)",
                    P("DOC", doc), P("POL", doc + "-POL"), P("C", code.ToString()));
                Db.Execute("insert into TK_CLAIM_ASSESSMENT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, ASSESSMENT_AMOUNT, " +
                    "ASSESSMENT_STATUS) values (5, 14, '11', 1, :DOC, '2024', 1, 3000, 'A')", P("DOC", doc));
                // Links each document to agent CODE at a 12.5 commission rate.
                Db.Execute("insert into GLAS_DOC_AGENT_T (" + GlCols + ", AGENT_CODE, AGENCY_TYPE, COMMISSION_RATE) values (" + GlVals + ", :C, 'P', 12.5)",
                    P("ORG", 5), P("BR", 14), P("DOC", doc), P("C", code.ToString()));
            }
        }

        [Fact]
        public void PolicyActivationReportShowsTheAgentsPolicies()
        {
            InsertOrg5Policies();
            // the agent's channel, chosen on the parameter page
            Db.Execute("insert into AM_AGENT_CHANNEL_T (ORG_ID, AGENT_ID, CHANNEL_ID) values (5, :A, :C)", new OracleParameter("A", code), new OracleParameter("C", code));
            // The window from 56 to 54 days back brackets the issue and posting date, 55 days
            // back.
            string page = Get("Reports/PolicyActivationReport/PolicyActivationReport.aspx", "OrgId=5", "CHANNEL_ID=" + code, "AGENT_ID=" + code, "GDH_DOC_REFERENCE_NO=All",
                "DateFrom=" + Day(-56, "dd-MMM-yyyy"), "DateTo=" + Day(-54, "dd-MMM-yyyy"), "CHANNEL_NAME=", "AGENT_NAME=" + tag + " Agent");
            // Two rows for two policies of two lives each, so one row per policy here.
            Assert.Contains("PolicyActivationReport (2 rows)", page);
            Assert.Contains(tag + "P1-POL", page);
            Assert.Contains(tag + "P2-POL", page);
            Assert.Contains(tag + " Participant", page);
        }

        [Fact]
        public void PolicyRenewalReportShowsThePoliciesDueForRenewal()
        {
            InsertOrg5Policies();
            // The window from 299 to 301 days ahead brackets the expiry, 300 days ahead;
            // CHANNEL_ID=0 names no channel.
            string page = Get("Reports/PolicyRenewelReportGL/PolicyRenewelReportGL.aspx", "OrgId=5", "CHANNEL_ID=0", "AGENT_ID=" + code, "GDH_DOC_REFERENCE_NO=All",
                "Participant=", "DateFrom=" + Day(299, "dd-MMM-yyyy"), "DateTo=" + Day(301, "dd-MMM-yyyy"), "SelectedChannel=", "SelectedAgent=", "SelectedParticipate=");
            // The renewal page's dataset carries the activation report's name as well.
            Assert.Contains("PolicyActivationReport (2 rows)", page);
            Assert.Contains(tag + "P2-POL", page);
            Assert.Contains(tag + " Agent", page);
        }

        [Fact]
        public void PolicyActivationReportGLShowsThePolicyAskedFor()
        {
            // The agent, its channel and the channel's name, all keyed by the code in organisation
            // 5.
            InsertAgent(5, code.ToString(), tag + " Agent");
            Db.Execute("insert into AM_AGENT_CHANNEL_T (ORG_ID, AGENT_ID, CHANNEL_ID) values (5, :A, :C)", P("A", code), P("C", code));
            Db.Execute("insert into AM_DISTRIBUTION_CHANNEL_T (ORG_ID, CHANNEL_ID, CHANNEL_NAME) values (5, :C, :N)", P("C", code), P("N", tag + " Channel"));
            InsertGroupPolicy(5, 14, tag, 2);
            // A second policy, tagX (reference tagX-REF, one life), that the request does not
            // name.
            InsertGroupPolicy(5, 14, tag + "X", 1);
            // GDH_DOC_REFERENCE_NO picks the first policy's reference, tag-REF.
            string page = Get("Reports/PolicyActivationReports/PolicyActivationReportGL.aspx", "OrgId=5", "CHANNEL_ID=" + code, "AGENT_ID=" + code,
                "GDH_DOC_REFERENCE_NO=" + tag + "-REF", "DateFrom=" + Day(-56, "dd-MMM-yyyy"), "DateTo=" + Day(-54, "dd-MMM-yyyy"));
            // one row per insured life of the policy asked for; the agent's other policy is not asked for
            Assert.Contains("PolicyActivationReport (2 rows)", page);
            Assert.Contains(tag + "-POL", page);
            Assert.DoesNotContain(tag + "X-POL", page);
            Assert.Contains(tag + " Participant", page);
            Assert.Contains(tag + " Agent", page);
        }

        [Fact]
        public void ParticipantReportShowsTheAgentsPolicies()
        {
            // The agent, bus unit and contact all carry the code in organisation 1.
            InsertAgent(1, code.ToString(), tag + " Agent");
            Db.Execute("insert into GLAS_CLIENT_BUS_UNIT_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, BUS_UNIT_DESC) values (1, :C, :C, :N)", P("C", code), P("N", tag + " Branch"));
            Db.Execute("insert into GLAS_CLIENT_CONTACTPERSON_T (ORG_ID, CLIENT_CODE, BUS_UNIT_CODE, CONTACT_TYPE, CATEGORY, CONTACT_NAME, DESIGNATION) " +
                "values (1, :C, :C, 'P', 'P', :N, 'Manager')", P("C", code), P("N", tag + " Contact"));
            foreach (string doc in new[] { tag + "A", tag + "B" })
            {
                // The first call creates the participant and the second finds it, so both policies
                // share it.
                InsertGroupPolicy(1, 1, doc, 1);
                // A posted instalment of 1500 per policy, due and posted 55 days back.
                Db.Execute("insert into GLAS_DOC_INSTALLMENTS_T (" + GlCols + ", DUE_DATE, GROSS_CONTRIBUTION, POST_DATE, POSTING_TAG) values (" + GlVals +
                    ", trunc(sysdate) - 55, 1500, trunc(sysdate) - 55, 'Y')", P("ORG", 1), P("BR", 1), P("DOC", doc));
            }
            // the agent's code is a number (the report reads it as one)
            string page = Post("Reports/Participant/ParticipantViewer.aspx", "OrgId=1", "Policy=", "Agent=", "DateFrom=" + Day(-61, "dd-MMM-yyyy"),
                "DateTo=" + Day(-59, "dd-MMM-yyyy"));
            Assert.Contains(tag + "A-POL", page);
            Assert.Contains(tag + "B-POL", page);
            Assert.Contains(tag + " Agent", page);
        }

        [Fact]
        public void ParticipantReportWithoutDatesIsEmpty()
        {
            // Oracle reads the empty bounds of "between '' AND ''" as NULL: no rows, where PostgreSQL refused '' as a date
            string page = Post("Reports/Participant/ParticipantViewer.aspx", "OrgId=1", "Policy=", "Agent=", "DateFrom=", "DateTo=");
            Assert.Contains("DataSet1 (0 rows)", page);
        }

        [Fact]
        public void PremiumRegisterShowsThePostedInstalments()
        {
            InsertAgent(1, code.ToString(), tag + " Agent");
            InsertGroupPolicy(1, 1, tag, 1);
            // Instalments due 10 days back and posted 9 and 8 days back (10 - i), each 1500 with
            // 150 wakala.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into GLAS_DOC_INSTALLMENTS_T (" + GlCols + ", DUE_DATE, GROSS_CONTRIBUTION, WAKALA_AMOUNT, POST_DATE, POSTING_TAG) values (" + GlVals +
                    ", trunc(sysdate) - 10, 1500, 150, trunc(sysdate) - " + (10 - i) + ", 'Y')", P("ORG", 1), P("BR", 1), P("DOC", tag));
            // the club register (viewer), by agent
            string page = Post("Reports/PremiumRegister/BillRegisterViewer.aspx", "OrgId=1", "DateFrom=" + Day(-12, "dd-MMM-yyyy"), "DateTo=" + Day(-7, "dd-MMM-yyyy"),
                "Policy=" + tag + "-REF", "Participant=" + code, "Agent=AGS", "ReportType=Detail");
            Assert.Contains("DataSet1 (2 rows)", page); // one row per posting date
            Assert.Contains("DataSet2 (1 row)", page);
            Assert.Contains(tag + " Participant", page);
            // the register (report route), all agents
            string json = Route("api/Reports/GetPremiumRegisterReport", "{\"OrgId\":\"1\",\"AppId\":\"11\",\"DateFrom\":\"" + Day(-12, "dd-MMM-yyyy") +
                "\",\"ToDate\":\"" + Day(-7, "dd-MMM-yyyy") + "\",\"policies\":\"" + tag + "-REF\",\"Agent\":\"ALL\"}");
            // POLICYNO carries the header's master ref, tag-POL.
            Assert.Contains("\"POLICYNO\":\"" + tag + "-POL\"", json);
            Assert.Contains(tag + " Agent", json);
        }

        // ---------------------------------------------------------------- agency and commission

        [Fact]
        public void PaymentAuthorizationMethodShowsTheBatchsCommissions()
        {
            InsertAgent(1, code.ToString(), tag + " Agent");
            // A client of the code; only this test inserts it, since no group policy is made here.
            Db.Execute("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC) values (1, :C, :N)", P("C", code), P("N", tag + " Client"));
            for (int i = 1; i <= 2; i++)
            {
                // Both lines sit in batch CODE, agent CODE, each 1000 gross at 10% for 100
                // commission, one per reference tag-REF1 and tag-REF2.
                Db.Execute("insert into COMM_CYCLE_DETAIL_T (ORG_ID, BRANCH_ID, BATCH_NO, AGENT_CODE, GDH_DOC_REFERENCE_NO, GROSS_CONTRIBUTION, COMMISSION_RATE, " +
                    "COMMISSION_AMOUNT, RECEIVED_AMOUNT, COMM_PAYBLE, PAYMENT_AMOUNT, RECORD_TYPE) values (1, 1, :C, :A, :REF, 1000, 10, 100, 1000, 100, 100, 'O')",
                    P("C", code), P("A", code.ToString()), P("REF", tag + "-REF" + i));
                // The IL lines mirror them under references tag-IL1 and tag-IL2.
                Db.Execute("insert into IL_COMM_CYCLE_DETAIL (ORG_ID, BRANCH_ID, BATCH_NO, AGENT_CODE, DOC_REFERENCE_NO, GROSS_CONTRIBUTION, COMMISSION_RATE, " +
                    "COMMISSION_AMOUNT, RECEIVED_AMOUNT, COMM_PAYABLE, PAYMENT_AMOUNT, RECORD_TYPE) values (1, 1, :C, :A, :REF, 1000, 10, 100, 1000, 100, 100, 'O')",
                    P("C", code), P("A", code.ToString()), P("REF", tag + "-IL" + i));
            }
            // The batch header, named after the tag so Dispose can find it.
            Db.Execute("insert into IL_COMM_CYCLE_HEADER_T (ORG_ID, BRANCH_ID, BATCH_NO, BATCH_NAME) values (1, 1, :C, :T)", P("C", code), P("T", tag));
            // The field is spelled "Orgid", as this page reads it.
            string page = Post("Reports/PaymentAuthorizationMethod/PaymentAuthorizationMethod.aspx", "Orgid=1", "BranchId=1", "BatchNo=" + code);
            Assert.Contains("PaymentAuthorizationMethod (2 rows)", page);
            Assert.Contains(tag + "-REF2", page);
            Assert.Contains(tag + " Client", page);
            // the IL page joins the batch's lines with every commission cycle header of the branch
            page = Post("Reports/PaymentAuthorizationMethodIL/PaymentAuthorizationMethodIL.aspx", "Orgid=1", "BranchId=1", "BatchNo=" + code);
            Assert.Contains(tag + "-IL1", page);
            Assert.Contains(tag + "-IL2", page);
        }

        [Fact]
        public void PendingContractsReportShowsTheAgentsWithoutContract()
        {
            // Agents code+1 and code+2, so two distinct ids from one code.
            for (int i = 1; i <= 2; i++)
            {
                InsertAgent(1, (code + i).ToString(), tag + " Agent" + i);
                // Joined 30 days back, contract sent 10 days back, CREATED_BY the tag for Dispose.
                Db.Execute("insert into AM_AGENT_CHANNEL_MODEL_T (ORG_ID, AGENT_ID, CHANNEL_ID, MODEL_ID, PARTNER_ID, JOINING_DATE, CONTRACT_SENT_DATE, CREATED_BY) " +
                    "values (1, :A, 1, 1, 1, trunc(sysdate) - 30, trunc(sysdate) - 10, :T)", P("A", (code + i).ToString()), P("T", tag));
            }
            string page = Post("Reports/PendingContractsReport/PendingContractsReport.aspx", "OrgId=1");
            Assert.Contains(tag + " Agent1", page);
            Assert.Contains(tag + " Agent2", page);
        }

        [Fact]
        public void PromotionLetterShowsTheLevelChange()
        {
            InsertAgent(1, code.ToString(), tag + " Agent");
            // The level change id equals the agent id (both the code), of type 'P', dated today.
            Db.Execute("insert into AM_AGENT_LEVEL_CHANGE_T (ORG_ID, AGENT_ID, LEVEL_CHANGE_ID, LEVEL_CHANGE_DATE, LEVEL_CHANGE_TYPE) values (1, :C, :C, trunc(sysdate), 'P')",
                P("C", code));
            // The change's model row moves the agent from level 1 to level 2.
            Db.Execute("insert into AM_LEVEL_CHANNEL_MODEL_T (ORG_ID, AGENT_ID, CHANNEL_ID, MODEL_ID, PARTNER_ID, LEVEL_CHANGE_ID, PREVIOUS_LEVEL, NEW_LEVEL, CREATION_DATE) " +
                "values (1, :C, 1, 1, 1, :C, 1, 2, trunc(sysdate))", P("C", code));
            // The letter is found by the level change id alone.
            string page = Post("Reports/PromotionLetter/PromotionLetterRe.aspx", "OrgId=1", "LevelChangeId=" + code);
            Assert.Contains("DateofBData (1 row)", page);
            Assert.Contains(tag + " Agent", page);
        }

        // ---------------------------------------------------------------- individual life (IL) documents

        const string IlCols = "ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, " +
            "ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID";
        /// <summary>
        /// Membership keys: organisation and branch 1, main product 13, sub product 1301, type F,
        /// application 12; they must match IlForm's fields and IlCols' order.
        /// </summary>
        const string IlVals = "1, 1, 13, 1301, 'F', 'P', 'O', :DOC, '2024', '1', '0', '12'";

        /// <summary>
        /// The twelve key fields a membership page is posted with; only DOCUMENT_NO varies.
        /// </summary>
        string[] IlForm(string doc)
        {
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "DOCUMENT_YEAR=2024", "DOCUMENT_TYPE=P", "SUB_PRODUCT_CODE=1301", "MAIN_PRODUCT_CODE=13", "TAKAFUL_TYPE=F",
                "RECORD_TYPE=O", "APPLICATION_ID=12", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "DOCUMENT_NO=" + doc };
        }

        /// <summary>
        /// A membership (IL_DOC_HEADER_T) of product 13/1301 issued 20 days ago from its illustration, with its allocation, rider
        /// and two posted instalments.
        /// </summary>
        void InsertMembership()
        {
            // Membership tag, master ref tag-POL, reference tag-REF, illustration tag-ILL, issued
            // and commenced 20 days back. Its key ends in tagI, the document number of the
            // illustration row below.
            Db.Execute("insert into IL_DOC_HEADER_T (" + IlCols + ", MASTER_REF_NO, DOC_REFERENCE_NO, ILLUSTRATION_REF_NO, ILLUSTRATION_REF_NO_KEY, PAYER_SAME_TAG, " +
                "CLIENT_CODE, ISSUE_DATE, COMM_DATE, UNDWT_STATUS, PAYMENT_MODE, TOTAL_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION_MODAL) values (" + IlVals +
                ", :POL, :REF, :ILL, :KEY, 'Y', :C, trunc(sysdate) - 20, trunc(sysdate) - 20, 1, 'M', 1000, 900)", P("DOC", tag), P("POL", tag + "-POL"),
                P("REF", tag + "-REF"), P("ILL", tag + "-ILL"), P("KEY", "1,1,13,1301,2024,1,12," + tag + "I"), P("C", code));
            // Illustration tagI, reference tag-ILL, owner "tag Owner", created 25 days back, for a
            // term of 10 years.
            Db.Execute("insert into TK_ILLUSTRATIONHD_POS (ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DOCUMENT_YEAR, ISSUE_COUNT, APPLICATION_ID, DOCUMENT_NO, " +
                "DOC_REFERENCE_NO, NAME1, LAST_NAME1, GENDER1, AGE1, POLICY_TERM, PAYMENT_TERM, SUM_COVERED_MODAL, BASIC_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION, TITLE, " +
                "PAYMENT_MODE, CREATION_DATE) values (1, 1, 13, 1301, '2024', '1', '12', :DOC, :ILL, :N, 'Khan', 'M', 30, 10, 10, 100000, 1000, 12000, '1', 'M', trunc(sysdate) - 25)",
                P("DOC", tag + "I"), P("ILL", tag + "-ILL"), P("N", tag + " Owner"));
            // The first allocation, due 15 days back, transacted 14 days back.
            Db.Execute("insert into IL_DOC_ALLOCATIONHD_T (" + IlCols + ", DUE_DATE, TRANSACTION_DATE, INSTALLMENT_NO) values (" + IlVals + ", trunc(sysdate) - 15, trunc(sysdate) - 14, 1)",
                P("DOC", tag));
            // Same key values as IlVals, written as literals, with a rider sum assured of 250000.
            Db.Execute("insert into TK_ILL_DOC_RIDERS (" + IlCols + ", SUM_ASSURED) values ('1', '1', '13', '1301', 'F', 'P', 'O', :DOC, '2024', '1', '0', '12', 250000)", P("DOC", tag));
            // Instalments 1 and 2 are due 14 and 13 days back and end their periods 9 and 8 days
            // back, both posted.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into IL_DOC_INSTALLMENTS_T (" + IlCols + ", DUE_DATE, PERIOD_END_DATE, INSTALLMENT_NO, POSTING_TAG) values (" + IlVals +
                    ", trunc(sysdate) - " + (15 - i) + ", trunc(sysdate) - " + (10 - i) + ", :I, 'Y')", P("DOC", tag), P("I", i));
        }

        [Fact]
        public void PremiumRegisterILShowsTheMembershipsInstalments()
        {
            InsertMembership();
            // The window from 21 days back to today holds the issue date (20 days back) and both
            // instalment due dates.
            string page = Post("Reports/PremiumRegisterIL/PremiumRegisterIL.aspx", "OrgId=1", "Status=All", "MembershipNo=" + tag + "-REF", "Country_Code=", "STATE_NAME=",
                "CITY_NAME=", "DateFrom=" + Day(-21, "dd-MMM-yyyy"), "DateTo=" + Day(0, "dd-MMM-yyyy"));
            Assert.Contains("undreports (2 rows)", page);
            Assert.Contains(tag + "-POL", page);
        }

        [Fact]
        public void PaidUpLetterShowsTheMembership()
        {
            InsertMembership();
            // History serials 1 and 2, dated 4 and 3 days back (5 - i).
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into IL_DOC_HISTORY_T (" + IlCols + ", SERIAL_NO, STATUS_DATE, HISTORY_DESCRIPTION) values (" + IlVals + ", :I, trunc(sysdate) - " + (5 - i) + ", :D)",
                    P("DOC", tag), P("I", i), P("D", tag + " status " + i));
            string page = Post("Reports/PaidUpLetter/PaidUpLetter.aspx", IlForm(tag));
            Assert.Contains("WL (1 row)", page);
            Assert.Contains("StatusDate (1 row)", page);
            Assert.Contains(tag + "-POL", page);
            // Only the later status date, 3 days back, is expected in dd-MM-yyyy, the single
            // StatusDate row.
            Assert.Contains(Day(-3, "dd-MM-yyyy"), page);
        }

        [Fact]
        public void PaidUpLetterAnswersDocumentNotFoundForAnUnknownMembership()
        {
            // Posts directly, because Answer would fail on the error status; no membership is
            // inserted, so the tag's document does not exist. Splitting at every '=' suffices,
            // since no IlForm value holds one.
            var r = Http.PostAsync("Reports/PaidUpLetter/PaidUpLetter.aspx", new FormUrlEncodedContent(IlForm(tag).Select(f => f.Split('='))
                .ToDictionary(f => f[0], f => f[1]))).Result;
            // Only the message is checked, not the status code.
            Assert.Contains("\"message\":\"Document Not Found\"", r.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ProposalReportGBAShowsTheMembership()
        {
            InsertMembership();
            // Partner id is the code, named "tag Partner".
            Db.Execute("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME) values (1, :C, :N)", P("C", code), P("N", tag + " Partner"));
            // A correspondence address of the membership's client, of address type 2.
            Db.Execute("insert into IL_DOC_ADDRESS_T (" + IlCols + ", CLIENT_CODE, ADDRESS_DESCRIPTION, CORRESPONDENCE_TAG, ENTRY_TYPE, ADDRESS_TYPE) values (" + IlVals +
                ", :C, :A, 'Y', 'CL', 2)", P("DOC", tag), P("C", code.ToString()), P("A", tag + " Street"));
            // TYPE is sent empty and PARTNER_ID is the code, giving the partner-logo dataset a
            // row.
            string page = Post("Reports/ProposalReportGBA/ProposalReportGBA.aspx", IlForm(tag).Concat(new[] { "TYPE=", "PARTNER_ID=" + code }).ToArray());
            Assert.Contains("ParticipantDetails (1 row)", page);
            Assert.Contains("Partner_logo (1 row)", page);
            Assert.Contains(tag + "-REF", page);
            // without a partner it shows the membership all the same
            page = Post("Reports/ProposalReportGBA/ProposalReportGBA.aspx", IlForm(tag).Concat(new[] { "TYPE=" }).ToArray());
            Assert.Contains("ParticipantDetails (1 row)", page);
            Assert.Contains(tag + "-REF", page);
        }

        [Fact]
        public void PolicyAdminLetterShowsTheCorrespondenceAddresses()
        {
            InsertMembership();
            // Two correspondence addresses, "tag Street 1" and "tag Street 2".
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into IL_DOC_ADDRESS_T (" + IlCols + ", ADDRESS_DESCRIPTION, CORRESPONDENCE_TAG, ENTRY_TYPE) values (" + IlVals + ", :A, 'Y', 'CL')",
                    P("DOC", tag), P("A", tag + " Street " + i));
            // ar and aq are free texts; IncludeSubject=Y asks for the subject line.
            string page = Get("Reports/PolicyAdminLetter/PolicyAdminLetter.aspx", "OrgId=1", "BranchID=1", "APPLICATION_ID=12", "ISSUE_COUNT=1", "DocRef=" + tag + "-REF",
                "EndorsementNo=0", "MasterRef=" + tag + "-POL", "ar=Change of address", "aq=Request for ref_no", "IncludeSubject=Y");
            // One row per correspondence address.
            Assert.Contains("PolicyAdminLetter (2 rows)", page);
            Assert.Contains(tag + " Street 2", page);
            Assert.Contains(tag + " Owner", page);
            // The assertion expects "ref_no" in aq to come back as the membership's reference,
            // tag-REF.
            Assert.Contains("Request for " + tag + "-REF", page);
        }

        [Fact]
        public void PaymentApprovalShowsTheMembershipsSettlements()
        {
            // Settlement numbers are code * 10 + i, computed in long because they pass int's
            // range. Dated i days back, 1 and 2, both inside the window from 5 days back to today.
            for (int i = 1; i <= 2; i++)
                Db.Execute("insert into IL_DOC_SETTLEMENT_HD_T (ORG_ID, BRANCH_ID, SETT_NO, SETT_DATE, PMD_REF_NO, PMD_REF_NO_KEY, SETT_AMOUNT, NET_SETTLEMENT_AMOUNT, " +
                    "SETT_REMARKS, PAYMENT_TYPE) values (1, 1, :N, trunc(sysdate) - " + i + ", :POL, :KEY, 5000, 4800, :R, 'C')",
                    P("N", (long)code * 10 + i), P("POL", tag + "-POL"), P("KEY", tag + "-KEY"), P("R", tag + " remark " + i));
            // MEMBERSHIP_NO is tag-POL, the settlements' PMD_REF_NO.
            string page = Post("Reports/PaymentApproval/PaymentApproval.aspx", "OrgId=1", "PAYMENT=All", "SETTLEMENT=All", "MEMBERSHIP_NO=" + tag + "-POL",
                "DateFrom=" + Day(-5, "dd-MMM-yyyy"), "DateTo=" + Day(0, "dd-MMM-yyyy"), "STATUS=All", "AGENCY=");
            Assert.Contains("PA (2 rows)", page);
            Assert.Contains(tag + " remark 2", page);
        }

        // ---------------------------------------------------------------- setups, plans and pages over dual

        [Fact]
        public void ProductReportShowsTheSubProductAndItsBenefits()
        {
            // A product code from 100000 to 199999 derived from the code; code 612345678 gives
            // 45678 + 100000 = 145678, used as both main and sub product code.
            int main = code % 100000 + 100000;
            Db.Execute("insert into GLAS_SUB_PRODUCT_SETUP_T (ORG_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DESCRIPTION) values (1, '13', :M, :M, :N)",
                P("M", main), P("N", tag + " Plan"));
            for (int i = 1; i <= 2; i++)
            {
                // Benefits code+1 and code+2 of application 13, named "tag Benefit1" and "tag
                // Benefit2".
                Db.Execute("insert into GLAS_BENEFIT_SETUP_T (ORG_ID, APPLICATION_ID, BENEFIT_CODE, BENEFIT_DESC) values (1, '13', :B, :N)", P("B", code + i), P("N", tag + " Benefit" + i));
                // Maps each benefit to the product with type R, display order i and SAR_ON 'I',
                // which the route returns as "Insured".
                Db.Execute("insert into GLAS_SUB_PROD_BENEFIT_MAP_T (ORG_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, BENEFIT_CODE, MAPPING_TYPE, DISPLAY_ORDER, SAR_ON, REMARKS) " +
                    "values (1, :M, :M, :B, 'R', :I, 'I', :T)", P("M", main), P("B", code + i), P("I", i), P("T", tag));
            }
            // Unlike the premium register route, this model's numbers go unquoted.
            string json = Route("api/Reports/GetProductSetupExtract", "{\"OrgId\":1,\"AppId\":13,\"MainProductCode\":" + main + ",\"SubProductCode\":" + main + "}");
            Assert.Contains(tag + " Plan", json);
            Assert.Contains(tag + " Benefit2", json);
            Assert.Contains("\"SAR_ON\":\"Insured\"", json);
        }

        [Fact]
        public void PerformanceReportsShowThePlansEmployees()
        {
            // Plan id is the code as text, split 40 and 60 between competency and objectives.
            Db.Execute("insert into HR_PLAN_SETUP_T (ORG_ID, PLAN_SETUP_ID, PLAN_NAME, COMPETENCY_PERCENTAGE, OBJECTIVE_PERCENTAGE, OBJECTIVE_SETTING_END_DATE) " +
                "values (1, :C, :N, 40, 60, trunc(sysdate))", P("C", code.ToString()), P("N", tag + " Plan"));
            for (int i = 1; i <= 2; i++)
            {
                // Employees code+1 and code+2, numbered tag-1 and tag-2, first names tag1 and tag2
                // and last name Employee, which the routes join into "tag1 Employee".
                Db.Execute("insert into EMPLOYEE (ORG_ID, EMPLOYEEID, EMPLOYEENUMBER, FIRSTNAME, LASTNAME) values (1, :E, :NO, :N, 'Employee')",
                    P("E", code + i), P("NO", tag + "-" + i), P("N", tag + i));
                // Maps each employee to the plan, with the mapping id equal to the employee id.
                Db.Execute("insert into HR_PLAN_MAPPING_ENTRIES_T (ORG_ID, PLAN_SETUP_ID, EMPLOYEEID, MAPPING_ID, CREATED_BY) values (1, :C, :E, :E, :T)",
                    P("C", code.ToString()), P("E", (code + i).ToString()), P("T", tag));
                // Both assignments have SUPERVISORNO equal to the code.
                Db.Execute("insert into ASSIGNMENTS (ORG_ID, ASSIGNMENTID, EMPLOYEEID, EMPLOYEENUMBER, SUPERVISORNO) values (1, :E, :E, :NO, :S)",
                    P("E", (code + i).ToString()), P("NO", tag + "-" + i), P("S", code.ToString()));
            }
            // p1 is the plan id.
            string hr = Route("api/MyPerformancePlan/GetHRPerformanceReport", "{\"o\":\"1\",\"a\":\"20\",\"p1\":\"" + code + "\"}");
            Assert.Contains("\"EMPLOYEE_NAME\":\"" + tag + "1 Employee\"", hr);
            Assert.Contains("\"EMPLOYEE_NAME\":\"" + tag + "2 Employee\"", hr);
            // p2 carries the same code as the assignments' SUPERVISORNO.
            string manager = Route("api/MyPerformancePlan/GetManagerPerformanceReport", "{\"o\":\"1\",\"a\":\"20\",\"p1\":\"" + code + "\",\"p2\":\"" + code + "\"}");
            Assert.Contains("\"PLAN_NAME\":\"" + tag + " Plan\"", manager);
            Assert.Contains("\"EMPLOYEE_NAME\":\"" + tag + "2 Employee\"", manager);
        }

        /// <summary>PSS GH and the plan wise business report read only DUAL (and the organisation's header).</summary>
        [Fact]
        public void ReportsOverDualShowTheirDataSets()
        {
            // Nothing is inserted here, so nothing is cleaned up.
            string page = Post("Reports/PSS_GH/PSS_GH.aspx", "OrgId=1", "AppId=11");
            Assert.Contains("Satteldata (1 row)", page);
            Assert.Contains("OrgDataSet (1 row)", page);
            // Sent with no fields, so the URL ends in a bare "?".
            page = Get("Reports/PlanWiseBusinessReport/PlanWiseBusinessReport.aspx");
            Assert.Contains("PlanWiseBusinessReport (1 row)", page);
        }
    }
}
