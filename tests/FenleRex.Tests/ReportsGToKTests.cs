/*
 * Integration tests for report pages and report API routes. Each test inserts Oracle rows that
 * carry its own tag and numeric code, opens a viewer page or calls a route, and checks that the
 * inserted values come back in the returned HTML, JSON or PDF. The insert helpers build on one
 * another: InsertClaims first runs InsertGroupPlan, and the IL, illustration and voucher helpers
 * stand alone. xUnit creates a new instance of the class for every test, so each test gets a fresh
 * tag, code and lazily opened page client. Dispose then deletes rows from every table the helpers
 * touch, matching on the tag prefix or the code, whichever test ran.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The report pages of Reports/GLAMLRiskAssessmentForm to Reports/KnockOffReportNew and the viewers directly under
    /// Reports/, opened signed in through the host that start.sh runs, each viewer showing rows this test inserted
    /// (marked with a tag and a code of their own, deleted again in Dispose).
    /// </summary>
    public class ReportsGToKTests : IDisposable
    {
        /// <summary>
        /// Ten characters: "G4" followed by the first eight hex digits of a new GUID, in upper
        /// case. It is used as a document, voucher and employee number, and as the prefix of every
        /// inserted name and reference (for example TAG-POL, TAG-CLM1, TAG1). That prefix lets
        /// Dispose remove everything with a single LIKE tag% per table.
        /// </summary>
        readonly string tag = "G4" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        /// <summary>
        /// Random.Next excludes its upper bound, so the value lies from 900000000 to 999999998.
        /// Tests also use code + 1 and code + 2 (second agent, second investigator, IL client
        /// codes), and these still fit in an int. Some columns receive the value as an int and
        /// others as code.ToString(), depending on what each insert binds.
        /// </summary>
        readonly int code = new Random().Next(900000000, 999999999);
        HttpClient http;

        /// <summary>
        /// The page client is created on first use and kept for the rest of the test. Tests that
        /// use only bearer clients or SQL never create it, so http stays null and Dispose skips
        /// disposing it.
        /// </summary>
        HttpClient Http { get { return http ?? (http = Host.PageClient(34)); } }

        /// <summary>
        /// Runs after every test, whichever helpers it used. A delete that matches no row just
        /// removes nothing, so one fixed list of statements serves all tests.
        /// </summary>
        public void Dispose()
        {
            // The factories hand each delete statement its own new parameter objects instead of
            // sharing one instance across statements. The pattern tag% also covers derived keys
            // such as TAG1, TAG2 and TAG-POL.
            Func<OracleParameter> t = () => new OracleParameter("T", tag + "%");
            Func<OracleParameter> c = () => new OracleParameter("C", code);
            // Document tables keyed by DOCUMENT_NO. The group plan uses the bare tag here, and the
            // periodic screening test uses tag + 1 and tag + 2.
            foreach (string table in new[] { "TK_DOC_HEADER_T", "GLAS_DOC_INSURED_ITEMS_T", "GLAS_DOC_BENEFIT_T", "GLAS_DOC_INSURED_BENEFIT_T",
                "GLAS_DOC_ITEM_BENEFIT_INSTMT_T", "GLAS_DOC_INSTALLMENTS_T", "GLAS_DOC_AGENT_T", "GLAS_DOC_COMMISSION_CYCLE_T", "IL_DOC_HEADER_T", "IL_DOC_CLIENT_T" })
                Db.Execute("delete from " + table + " where DOCUMENT_NO like :T", t());
            // Claim tables. InsertClaims stores CLAIM_NO as tag + 1 and tag + 2, which the prefix
            // pattern matches.
            foreach (string table in new[] { "TK_CLAIM_INTIMATION_T", "TK_CLAIM_BENEFITS_T", "TK_CLAIM_REQ_DOCUMENTS_T", "TK_INVEST_REIMBURSEMENT_T" })
                Db.Execute("delete from " + table + " where CLAIM_NO like :T", t());
            Db.Execute("delete from GLAS_CLIENT_SETUP_T where CLIENT_DESC like :T", t());
            Db.Execute("delete from GLAS_CLIENT_BUS_UNIT_T where BUS_UNIT_DESC like :T", t());
            Db.Execute("delete from GLAS_BENEFIT_SETUP_T where BENEFIT_DESC like :T", t());
            Db.Execute("delete from AM_AGENT_T where AGENT_NAME like :T", t());
            Db.Execute("delete from LT_DOCUMENT_REQUIREMENT_MAP_T where REQUIRED_DOCUMENT like :T", t());
            Db.Execute("delete from GLAS_SERVICE_PROVIDER_T where SP_DESC like :T", t());
            // HrmsLettersShowTheInsertedEmployee stores the tag itself as EMPLOYEENUMBER.
            Db.Execute("delete from EMPLOYEE where EMPLOYEENUMBER like :T", t());
            Db.Execute("delete from LOCATIONS where NAME like :T", t());
            Db.Execute("delete from POSITION where POSITIONNAME like :T", t());
            Db.Execute("delete from ORGANIZATIONS where ORGANIZATIONNAME like :T", t());
            // Assignments and end-of-employment rows carry the employee id as the code's string
            // form and no tag, so they are matched exactly.
            Db.Execute("delete from ASSIGNMENTS where EMPLOYEEID = :C", new OracleParameter("C", code.ToString()));
            Db.Execute("delete from ENDEMPLOYMENT where EMPLOYEEID = :C", new OracleParameter("C", code.ToString()));
            Db.Execute("delete from PROVISIONAL_RECEIPT_HEADER_T where PR_REF_NO like :T", t());
            Db.Execute("delete from IL_PR_HEADER_T where PR_REF_NO like :T", t());
            // Knock-off rows have no tagged column and are found by KNOCKOFF_ID, which the test
            // sets to the code.
            Db.Execute("delete from KNOCKOFF_PAYMENTS_HEADER_T where KNOCKOFF_ID = :C", c());
            Db.Execute("delete from KNOCKOFF_PAYMENTS_DETAIL_T where KNOCKOFF_ID = :C", c());
            Db.Execute("delete from GL_ADVICE_HEADER_T where ADVICE_NO like :T", t());
            Db.Execute("delete from GL_ADVICE_SUB_LEDGER_T where ADVICE_NO like :T", t());
            foreach (string table in new[] { "IL_DOC_ADDRESS_T", "IL_DOC_INSTALLMENTS_ALLOC_T", "IL_DOC_ALLOCATIONDTL_T", "GHAS_DOC_PLANS_T", "GHAS_DOC_SUB_BENEFIT_MAP_T" })
                Db.Execute("delete from " + table + " where DOCUMENT_NO like :T", t());
            Db.Execute("delete from IL_PR_DETAIL_T where GDH_DOC_REFERENCE_NO like :T", t());
            // The settlement key is IlKey(i). It holds the tag near its end, not at its start, so
            // a LIKE tag% test would miss it; both keys are matched exactly instead.
            Db.Execute("delete from IL_DOC_SETTLEMENT_HD_T where PMD_REF_NO_KEY in (:A, :B)", new OracleParameter("A", IlKey(1)), new OracleParameter("B", IlKey(2)));
            Db.Execute("delete from IL_SETTLEMENT_TYPE_SETUP_T where TYPE_DESCRIPTION like :T", t());
            Db.Execute("delete from TK_ILLUSTRATIONHD_POS where DOC_REFERENCE_NO like :T", t());
            Db.Execute("delete from AM_PARTNER_T where PARTNER_NAME like :T", t());
            // The relation setup row is inserted with RELATION_CODE = code and no tagged text.
            Db.Execute("delete from GLAS_RELATION_SETUP_T where RELATION_CODE = :C", c());
            Db.Execute("delete from GL_BANK_SETUP_T where BANK_NAME like :T", t());
            Db.Execute("delete from GL_BANK_BRANCH_SETUP_T where BRANCH_NAME like :T", t());
            Db.Execute("delete from GL_BANK_ACCOUNT_T where ACCOUNT_TITLE like :T", t());
            Db.Execute("delete from GL_VOUCHER_HEADER_T where VOUCHER_NO like :T", t());
            Db.Execute("delete from GL_VOUCHER_DETAIL_T where VOUCHER_NO like :T", t());
            Db.Execute("delete from GL_SUB_LEDGER_DETAIL_T where VOUCHER_NO like :T", t());
            Db.Execute("delete from CHART_OF_ACCOUNT_GL_T where COA_DESC like :T", t());
            Db.Execute("delete from TK_COST_CENTER_SETUP_T where COST_CENTER_DESCRIPTION like :T", t());
            // The period setup row is inserted under a BRANCH_ID equal to the code.
            Db.Execute("delete from GL_PERIOD_SETUP_T where BRANCH_ID = :C", c());
            // Only ReportBundlesListAndDownloadTheirFiles creates this folder. The recursive
            // delete removes the year/month/day subfolders and their files with it.
            if (Directory.Exists(BundleRoot + tag)) Directory.Delete(BundleRoot + tag, true);
            if (http != null) http.Dispose();
        }

        /// <summary>
        /// Blocks on the async calls and returns the body. The assertion message includes the
        /// status code and the body, so a failing page shows its own error text.
        /// </summary>
        string Get(string path)
        {
            var r = Http.GetAsync(path).Result;
            string html = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + " answered " + (int)r.StatusCode + ": " + html);
            return html;
        }

        /// <summary>Posts the fields as the parameter page's data-method="post" button does (a plain form).</summary>
        string Post(string path, Dictionary<string, string> fields)
        {
            // Hands the page client, path and fields to Host.OpenReport and returns its result
            // unchanged.
            return Host.OpenReport(Http, path, fields);
        }

        /// <summary>
        /// Turns alternating name/value arguments into parameters. For example, P("D", tag, "C",
        /// code) gives :D = tag and :C = code. Names must be strings, or the cast throws. An odd
        /// count makes the last read go past the array. Values keep the CLR type they were passed
        /// with.
        /// </summary>
        OracleParameter[] P(params object[] nameValues)
        {
            var list = new List<OracleParameter>();
            // Steps by two, reading the name at i and the value at i + 1.
            for (int i = 0; i < nameValues.Length; i += 2) list.Add(new OracleParameter((string)nameValues[i], nameValues[i + 1]));
            return list.ToArray();
        }

        /// <summary>
        /// The twelve key columns shared by the group plan's document tables. Every row of the plan
        /// is written with the same key so that the reports' joins between these tables line up.
        /// </summary>
        const string DocCols = "ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO";
        /// <summary>
        /// Twelve values, in the order of DocCols. Only :D, the document number, varies; the test
        /// binds it to the tag.
        /// </summary>
        const string DocVals = "1, 1, '1', 'G4', 1, 'G', 'P', 'O', :D, '2024', '1', '0'";

        /// <summary>
        /// A posted group plan (policy TAG-POL of participant CODE, 2024) with two members, one benefit, its instalments and
        /// an agent's commission on them.
        /// </summary>
        void InsertGroupPlan()
        {
            // The participant, with client code equal to the code. The header's PPS_PARTY_CODE and
            // the commission filters point back to it.
            Db.Execute("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC, CLIENT_TYPE) values (1, :C, :N, 'ID')", P("C", code, "N", tag + " Participant"));
            // :R fills both GDH_DOC_REFERENCE_NO and MASTER_REF_NO with TAG-POL. The viewers and
            // routes look the plan up by that reference. POSTING_TAG 'Y' marks the header as
            // posted.
            Db.Execute("insert into TK_DOC_HEADER_T (" + DocCols + ", GDH_DOC_REFERENCE_NO, MASTER_REF_NO, POSTING_TAG, PPS_PARTY_CODE, GDH_COMM_DATE, " +
                "GDH_EXPIRY_DATE, GDH_ISSUE_DATE, PAYMENT_MODE) values (" + DocVals + ", :R, :R, 'Y', :C, date '2024-01-01', date '2024-12-31', date '2024-01-05', 'M')",
                P("D", tag, "R", tag + "-POL", "C", code));
            // The business unit reuses the code as both its own code and its client code.
            Db.Execute("insert into GLAS_CLIENT_BUS_UNIT_T (ORG_ID, BUS_UNIT_CODE, BUS_UNIT_DESC, CLIENT_CODE) values (1, :C, :N, :C)", P("C", code, "N", tag + " Unit"));
            // Two members, items 1 and 2, with contributions of 120 and 240. Their sum, 360,
            // matches each instalment inserted below. Both rows share the one DocVals key.
            Db.Execute("insert into GLAS_DOC_INSURED_ITEMS_T (" + DocCols + ", ITEM_NO, FIRST_NAME, SUM_INSURED, FCL, GROSS_CONTRIBUTION, DATE_OF_BIRTH, AGE, ITEM_BRANCH_ID) values " +
                "(" + DocVals + ", 1, :A, 100000, 50000, 120, date '1990-01-01', 34, :C), (" + DocVals + ", 2, :B, 200000, 50000, 240, date '1985-01-01', 39, :C)",
                P("D", tag, "A", tag + " memberone", "B", tag + " membertwo", "C", code));
            // The benefit whose description the plan summary test looks for.
            Db.Execute("insert into GLAS_BENEFIT_SETUP_T (ORG_ID, APPLICATION_ID, BENEFIT_CODE, BENEFIT_DESC) values (1, '1', :C, :N)", P("C", code, "N", tag + " Death Benefit"));
            // The plan-level benefit row, on the same document key and benefit code.
            Db.Execute("insert into GLAS_DOC_BENEFIT_T (" + DocCols + ", BENEFIT_CODE, AGE_FROM, AGE_TO, GROSS_RATE, FREE_COVER_LIMIT, MONTHLY_MAX_AMOUNT) values " +
                "(" + DocVals + ", :C, 18, 60, 1.5, 500000, 700)", P("D", tag, "C", code));
            // Links each member item to the benefit, with the same sums as the member rows.
            Db.Execute("insert into GLAS_DOC_INSURED_BENEFIT_T (" + DocCols + ", ITEM_NO, BENEFIT_CODE, SUM_ASSURED, NET_RATE, GROSS_RATE) values " +
                "(" + DocVals + ", 1, :C, 100000, 1.2, 1.5), (" + DocVals + ", 2, :C, 200000, 1.2, 1.5)", P("D", tag, "C", code));
            // Per-member benefit instalments, due 5 January 2024 and posted on 6 January.
            // GLDataExtractShowsTheInsertedInstalments asks for exactly 05–06 January.
            Db.Execute("insert into GLAS_DOC_ITEM_BENEFIT_INSTMT_T (" + DocCols + ", ITEM_NO, BENEFIT_CODE, SERIAL_NO, DUE_DATE, POST_DATE, GROSS_CONTRIBUTION) values " +
                "(" + DocVals + ", 1, :C, 1, date '2024-01-05', date '2024-01-06', 120), (" + DocVals + ", 2, :C, 1, date '2024-01-05', date '2024-01-06', 240)", P("D", tag, "C", code));
            // The agent id is bound as a string, as in GLAS_DOC_AGENT_T below, so the two sides
            // match.
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_NAME, AGENT_STATUS) values (1, :C, :N, 'A')", P("C", code.ToString(), "N", tag + " Agent"));
            // Two posted instalments of 360, due 5 January and 5 February; only the first has 100
            // received. That gives the commission tests their figures: billed 720, received 100,
            // outstanding 620.
            Db.Execute("insert into GLAS_DOC_INSTALLMENTS_T (" + DocCols + ", SERIAL_NO, DUE_DATE, GROSS_CONTRIBUTION, GROSS_CONT_AFTER_DISC, RECEIVED_AMOUNT, POSTING_TAG) values " +
                "(" + DocVals + ", 1, date '2024-01-05', 360, 360, 100, 'Y'), (" + DocVals + ", 2, date '2024-02-05', 360, 360, 0, 'Y')", P("D", tag));
            // A single primary ('P') agent on the document. InsertSecondPrimaryAgent adds another
            // later.
            Db.Execute("insert into GLAS_DOC_AGENT_T (" + DocCols + ", AGENCY_TYPE, AGENT_CODE) values (" + DocVals + ", 'P', :C)", P("D", tag, "C", code.ToString()));
            // A 10% rate on each 360 instalment gives a commission of 36 each, 72 in total.
            Db.Execute("insert into GLAS_DOC_COMMISSION_CYCLE_T (" + DocCols + ", AGENCY_TYPE, AGENT_CODE, INSTALLMENT_NO, COMMISSION_RATE, COMMISSION_AMOUNT) values " +
                "(" + DocVals + ", 'P', :C, 1, 10, 36), (" + DocVals + ", 'P', :C, 2, 10, 36)", P("D", tag, "C", code.ToString()));
        }

        /// <summary>Two claims (TAG1, TAG2; reference TAG-CLM1, TAG-CLM2) on the two members of the group plan, each asking for one document.</summary>
        void InsertClaims()
        {
            // The claims need the plan: their POLICY_NO is TAG-POL, and INSURED_ID 1 and 2 are the
            // members' item numbers.
            InsertGroupPlan();
            for (int i = 1; i <= 2; i++)
            {
                // LOSS_TYPE is the code, which is also the LOSS_TYPE_CODE of the requirement
                // mapping below. That is how each claim's requirement reaches the
                // required-document text.
                Db.Execute("insert into TK_CLAIM_INTIMATION_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, CLAIM_REFERENCE_NO, POLICY_NO, " +
                    "POLICY_HOLDER, ENDORSEMENT_NO, INSURED_ID, EVENT_DATE, REPORTING_DATE, LOSS_TYPE, ISSUE_COUNT) values (1, 1, 1, '1', :N, '2024', :R, :P, :C, '0', :I, " +
                    "date '2024-03-01', date '2024-03-05', :C, '1')", P("N", tag + i, "R", tag + "-CLM" + i, "P", tag + "-POL", "C", code.ToString(), "I", i));
                // Intimation amounts are 1000 × i, so 1000 for the first claim and 2000 for the
                // second.
                Db.Execute("insert into TK_CLAIM_BENEFITS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, CLAIM_BENEFIT_STATUS, " +
                    "INTIMATION_AMOUNT) values (1, 1, 1, 1, :N, '2024', :C, 'P', :A)", P("N", tag + i, "C", code, "A", 1000 * i));
                // ATTACHMENT_CODE is the code, matching the mapping's DOC_REQUIREMENT_CODE.
                Db.Execute("insert into TK_CLAIM_REQ_DOCUMENTS_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, ATTACHMENT_CODE, STATUS) " +
                    "values (1, 1, '1', 1, :N, '2024', :C, 'P')", P("N", tag + i, "C", code));
            }
            // Inserted once, after the loop. A second row with the same codes would give each
            // claim two matching documents, and the letters expect one.
            Db.Execute("insert into LT_DOCUMENT_REQUIREMENT_MAP_T (ORG_ID, APPLICATION_ID, DOC_REQUIREMENT_CODE, LOSS_TYPE_CODE, REQUIRED_DOCUMENT) values (1, '1', :C, :C, :N)",
                P("C", code.ToString(), "N", tag + " Death certificate"));
        }

        /// <summary>
        /// Pairs each page path with a piece of text that must appear on it.
        /// </summary>
        public static IEnumerable<object[]> Pages()
        {
            // Parameter pages. Each is expected to carry a data-open attribute that points its
            // print button at a viewer under Reports/.
            foreach (string p in new[] { "GLDataExtractwithReTakaful/GLDataExtractwithReTakafulParam", "GroupCommissionAgentWise/GroupCommissionAgentWiseParam",
                "GroupCommissionSummary/GroupCommissionSummaryParam", "GroupLifeDisabilityClaimsExpForClient/GroupLifeDisabilityClaimsExpForClientParamsPage",
                "HRMSLetter/HRMSLetterParameter", "IL_PeriodicScreening/IL_PeriodicScreeningParam", "IllnessClaimIntimation/IllnessClaimIntimationParams",
                "IllnessRequrimentLetter/IllnessRequrimentLetterParams", "InvestigationSettlementLetter/InvestigationSettlementLetterParams", "KnockOffReportNew/KnockOffParams" })
                yield return new object[] { "Reports/" + p + ".aspx", "data-open=\"Reports/" };
            // The GL dimension page is expected to name its API route in a data-route attribute.
            yield return new object[] { "Reports/GLReport/GLReportDimension1.aspx", "data-route=\"api/Reports/GetGLReportWithDimension\"" };
            // viewers with a menu entry of their own, opened as the menu does (no parameters)
            yield return new object[] { "Reports/GLAMLRiskAssessmentForm/GLAMLRiskAssessmentForm.aspx", "<h3 class=\"rv-title\">GL-AMLRiskAssessmentForm</h3>" };
            // Viewers opened without parameters. The expected row counts reflect what these pages
            // show when given no inserted data.
            yield return new object[] { "Reports/GLB/GroupLifeBill.aspx", "Customer_Details (1 row)" };
            yield return new object[] { "Reports/GLB/GroupLifeBillSupport.aspx", "HeaderDetails (0 rows)" };
            yield return new object[] { "Reports/GLPSS/PSS.aspx", "ParticipantDS (0 rows)" };
            yield return new object[] { "Reports/HierarchyReport/HierarchyReport.aspx", "HierarchyReport (1 row)" };
            yield return new object[] { "Reports/KnockoffViewer.aspx", "id=\"form1\"" };
        }

        [Theory]
        [MemberData(nameof(Pages))]
        public void PageOpensFromTheMenu(string path, string form)
        {
            // Opens the page through Host.OpenPage, as the menu does, and checks that the marker
            // is in the answer.
            Assert.Contains(form, Host.OpenPage(Http, path));
        }

        [Theory]
        [InlineData("Reports/ILBulkReport/BulkORReport.aspx")]
        [InlineData("Reports/ILStatementofUnitAllocation/ILStatementofUnitAllocation.aspx")]
        [InlineData("Reports/Illustration/Illustration.aspx")]
        [InlineData("Reports/Illustration/illustrationRevised.aspx")]
        [InlineData("Reports/Illustration1/Illustration1.aspx")]
        public void ViewerOpenedWithoutItsFormShowsTheCodesMessage(string path)
        {
            // These viewers are opened with no posted form, and the check is that they show this
            // error text.
            Assert.Contains("Unable to Open Report, Please Refer logs", Host.OpenPage(Http, path));
        }

        [Fact]
        public void GroupLifeBillSupportShowsTheInsertedMembers()
        {
            InsertGroupPlan();
            // The plan reference TAG-POL goes in r. The remaining query values are passed as they
            // stand.
            string page = Get("Reports/GLB/GroupLifeBillSupport.aspx?r=" + tag + "-POL&a=1&o=1&DPC=&IC=1&DT=P&CID=&UN=admin");
            // Two rows: one per inserted member.
            Assert.Contains("BillDetail (2 rows)", page);
            Assert.Contains(tag + " Participant", page);
            // The participant name comes back as inserted, but member names come back re-cased.
            // With a tag of G4ABCDEF12, "G4ABCDEF12 memberone" is expected as "G4abcdef12
            // Memberone", so the expected text is rebuilt from the tag the same way.
            Assert.Contains("G4" + tag.Substring(2).ToLowerInvariant() + " Memberone", page);
            Assert.Contains("G4" + tag.Substring(2).ToLowerInvariant() + " Membertwo", page);
        }

        [Fact]
        public void PlanSummaryShowsTheInsertedBenefit()
        {
            InsertGroupPlan();
            string page = Get("Reports/GLPSS/PSS.aspx?r=" + tag + "-POL&a=1&o=1&DPC=&IC=1&DT=P&rp=");
            // With the plan's reference in r, the summary finds one participant row, against the
            // zero rows seen when opened from the menu.
            Assert.Contains("ParticipantDS (1 row)", page);
            Assert.Contains(tag + " Participant", page);
            Assert.Contains(tag + " Death Benefit", page);
            Assert.Contains("TTDComex (1 row)", page);
        }

        [Fact]
        public void GLDataExtractShowsTheInsertedInstalments()
        {
            InsertGroupPlan();
            // The single-day range 05–06 January covers both the due and post dates of the benefit
            // instalments.
            string page = Post("Reports/GLDataExtractwithReTakaful/GLDataExtractwithReTakaful.aspx",
                new Dictionary<string, string> { { "DateFrom", "05-Jan-2024" }, { "DateTo", "06-Jan-2024" } });
            // Member names are checked as inserted, in lower case, unlike the GLB viewer.
            Assert.Contains(tag + " memberone", page);
            Assert.Contains(tag + " membertwo", page);
        }

        /// <summary>
        /// Filters agent and participant by the code and the policy by TAG-POL. January to March
        /// covers both instalments (5 January and 5 February).
        /// </summary>
        Dictionary<string, string> CommissionFields()
        {
            return new Dictionary<string, string> { { "OrgId", "1" }, { "AppId", "34" }, { "DateFrom", "01-Jan-2024" }, { "DateTo", "31-Mar-2024" },
                { "PolicyType", "All" }, { "RegionID", "All" }, { "SelectedRegion", "All" }, { "CHANNEL_ID", "All" }, { "SelectedChannel", "All" },
                { "AGENT_ID", code.ToString() }, { "SelectedAgent", "All" }, { "Participant", code.ToString() }, { "SelectedParticipate", "All" },
                { "GDH_DOC_REFERENCE_NO", tag + "-POL" } };
        }

        [Fact]
        public void GroupCommissionAgentWiseShowsTheInsertedCommission()
        {
            InsertGroupPlan();
            // FormUrlEncodedContent is used here only to build an escaped query string from the
            // fields.
            string page = Get("Reports/GroupCommissionAgentWise/GroupCommissionAgentWise.aspx?" + new FormUrlEncodedContent(CommissionFields()).ReadAsStringAsync().Result);
            // One commission row for the single agent.
            Assert.Contains("CM (1 row)", page);
            // two instalments of 360 billed, 100 received; 10% on each
            Assert.Matches("<td[^>]*>" + tag + " Agent</td>", page);
            // Expected cells include 72 (36 + 36 commission), 720 (2 × 360 billed), 100 received
            // and 620 (720 − 100) outstanding.
            Assert.Matches("<td[^>]*>20</td><td[^>]*>0</td><td[^>]*>72</td><td[^>]*>0</td><td[^>]*>720</td><td[^>]*>100</td><td[^>]*>620</td>", page);
            // with a second primary agent and no agent filter each instalment still counts once
            InsertSecondPrimaryAgent();
            var all = CommissionFields();
            // "0" in place of the agent's code, as the test's comment describes for no agent
            // filter.
            all["AGENT_ID"] = "0";
            page = Get("Reports/GroupCommissionAgentWise/GroupCommissionAgentWise.aspx?" + new FormUrlEncodedContent(all).ReadAsStringAsync().Result);
            // The totals stay at 720, 100 and 620, not 1440, 200 and 1240, even though the
            // document now has two primary agents.
            Assert.Matches("<td[^>]*>720</td><td[^>]*>100</td><td[^>]*>620</td>", page);
        }

        void InsertSecondPrimaryAgent()
        {
            // The second agent has code + 1 and no AM_AGENT_T row. It exists only to add a second
            // agent line on the same document.
            Db.Execute("insert into GLAS_DOC_AGENT_T (" + DocCols + ", AGENCY_TYPE, AGENT_CODE) values (" + DocVals + ", 'P', :C)", P("D", tag, "C", (code + 1).ToString()));
        }

        [Fact]
        public void GroupCommissionSummaryShowsTheInsertedCommission()
        {
            InsertGroupPlan();
            var fields = CommissionFields();
            // The summary page posts batch-range fields as well, set here to "All" with empty
            // numbers.
            fields["SelectedBatchNoFrom"] = "All";
            fields["SelectedBatchNoTo"] = "All";
            fields["BatchNoFrom"] = "";
            fields["BatchNoTo"] = "";
            string page = Post("Reports/GroupCommissionSummary/GroupCommissionSummary.aspx", fields);
            Assert.Contains(tag + " Agent", page);
            Assert.Contains(tag + " Participant", page);
            Assert.Matches("<td[^>]*>720</td><td[^>]*>100</td><td[^>]*>620</td>", page);
            InsertSecondPrimaryAgent();
            fields["AGENT_ID"] = "0";
            // The same fields with AGENT_ID changed and the second agent added. The summary's
            // totals must not double either.
            Assert.Matches("<td[^>]*>720</td><td[^>]*>100</td><td[^>]*>620</td>", Post("Reports/GroupCommissionSummary/GroupCommissionSummary.aspx", fields));
        }

        [Fact]
        public void DisabilityClaimsExperienceShowsTheInsertedClaims()
        {
            InsertClaims();
            // Looks the plan up by TAG-POL and the participant's code, with the other filters set
            // to ALL or left empty.
            string page = Post("Reports/GroupLifeDisabilityClaimsExpForClient/GroupLifeDisabilityClaimsExpForClient.aspx", new Dictionary<string, string> {
                { "OrgId", "1" }, { "BranchId", "1" }, { "AppId", "1" }, { "MasterRef", tag + "-POL" }, { "ParticipantName", code.ToString() }, { "IC", "" },
                { "Branch", "All" }, { "CLAIMREFERENCENO", "ALL" }, { "ClaimStatus", "ALL" }, { "DateFrom", "" }, { "DateTo", "" }, { "SearchOnBasisOf", "" } });
            // One row per inserted claim.
            Assert.Contains("SubmitBusiness (2 rows)", page);
            Assert.Contains(tag + "-CLM1", page);
            Assert.Contains(tag + "-CLM2", page);
            // The required-document text reaches this report through the loss-type mapping.
            Assert.Contains(tag + " Death certificate", page);
        }

        [Theory]
        [InlineData("IllnessClaimIntimation/IllnessClaimIntimation")]
        [InlineData("IllnessRequrimentLetter/IllnessRequrimentLetter")]
        public void IllnessLetterShowsTheClaimsDocuments(string viewer)
        {
            InsertClaims();
            // Asks for the second claim only. Its INSURED_ID 2 points at member two.
            string page = Post("Reports/" + viewer + ".aspx", new Dictionary<string, string> { { "OrgId", "1" }, { "AppId", "1" }, { "ClaimRefernceNo", tag + "-CLM2" } });
            Assert.Contains("RequirementLetter (1 row)", page);
            Assert.Contains(tag + "-CLM2", page);
            // Member two's name comes back re-cased, in the same form as on the GLB viewer.
            Assert.Contains("G4" + tag.Substring(2).ToLowerInvariant() + " Membertwo", page);
            Assert.Contains("RequirementletterDocs (1 row)", page);
            Assert.Contains(tag + " Death certificate", page);
        }

        [Fact]
        public void InvestigationSettlementLetterShowsTheInsertedInvestigations()
        {
            InsertClaims();
            // Two service providers, with codes code and code + 1.
            Db.Execute("insert into GLAS_SERVICE_PROVIDER_T (ORG_ID, SP_CODE, SP_DESC) values (1, :C, :A), (1, :D, :B)",
                P("C", code, "D", code + 1, "A", tag + " Investigator One", "B", tag + " Investigator Two"));
            // Both investigations belong to claim TAG1, the one with reference TAG-CLM1, and each
            // points at one of the providers.
            Db.Execute("insert into TK_INVEST_REIMBURSEMENT_T (ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, INVESTIGATOR_CODE, CLAIM_AMOUNT, " +
                "APPROVE_AMOUNT, REMARKS) values (1, 1, '1', 1, :N, '2024', :C, 3000, 2500, 'one'), (1, 1, '1', 1, :N, '2024', :D, 2000, 1500, 'two')",
                P("N", tag + "1", "C", code.ToString(), "D", (code + 1).ToString()));
            string page = Post("Reports/InvestigationSettlementLetter/InvestigationSettlementLetter.aspx",
                new Dictionary<string, string> { { "OrgId", "1" }, { "AppId", "1" }, { "ClaimRefernceNo", tag + "-CLM1" } });
            // The letter lists both investigations on that claim.
            Assert.Contains("RequirementLetter (2 rows)", page);
            Assert.Contains(tag + " Investigator One", page);
            Assert.Contains(tag + " Investigator Two", page);
            // an approved service-provider payment on the claim, in the claim's organisation and branch
            Db.Execute("insert into GL_VOUCHER_HEADER_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, VOUCHER_STATUS) values (1, 1, 'PV', '2024', :T, 'A')", P("T", tag));
            // The voucher line's CLAIM_NO holds the claim reference TAG-CLM1, not the claim number
            // TAG1. Its instrument number TAG-CHQ is what the letter is expected to print.
            Db.Execute("insert into GL_VOUCHER_DETAIL_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, DETAIL_SR_NO, INSTRUMENT_TYPE, INSTRUMENT_NUMBER, " +
                "INSTRUMENT_DATE, DEBIT_BASE_CURR, CREDIT_BASE_CURR, CLAIM_NO) values (1, 1, 'PV', '2024', :T, 1, 'CHQ', :I, date '2024-03-10', 0, 1000, :N)", P("T", tag, "I", tag + "-CHQ", "N", tag + "-CLM1"));
            // A sub-ledger line of type SER, on the same voucher and line number.
            Db.Execute("insert into GL_SUB_LEDGER_DETAIL_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, DETAIL_SR_NO, SL_TYPE) values (1, 1, 'PV', '2024', :T, 1, 'SER')", P("T", tag));
            // The same request as before, now that the voucher rows exist.
            page = Post("Reports/InvestigationSettlementLetter/InvestigationSettlementLetter.aspx",
                new Dictionary<string, string> { { "OrgId", "1" }, { "AppId", "1" }, { "ClaimRefernceNo", tag + "-CLM1" } });
            Assert.Contains("investinagtionPayment (1 row)", page);
            Assert.Contains(tag + "-CHQ", page);
        }

        [Fact]
        public void HrmsLettersShowTheInsertedEmployee()
        {
            // EMPLOYEEID is the code and EMPLOYEENUMBER the tag. The three dates here, together
            // with those in ENDEMPLOYMENT, are the ones the letters print.
            Db.Execute("insert into EMPLOYEE (EMPLOYEEID, ORG_ID, EMPLOYEENUMBER, FIRSTNAME, MIDDLENAME, LASTNAME, CONFIRMATIONDATE, DATEOFJOINING, PROBATIONENDDATE, GENDER) " +
                "values (:C, 1, :T, 'Letter', 'Middle', 'Employee', date '2024-06-01', date '2024-01-01', date '2024-05-31', 1)", P("C", code, "T", tag));
            Db.Execute("insert into LOCATIONS (ORG_ID, ID, NAME) values (1, :C, :N)", P("C", code.ToString(), "N", tag + " Location"));
            Db.Execute("insert into POSITION (ORG_ID, POSITIONID, POSITIONNAME) values (1, :C, :N)", P("C", code.ToString(), "N", tag + " Position"));
            Db.Execute("insert into ORGANIZATIONS (ORG_ID, ORGANIZATIONID, ORGANIZATIONNAME) values (1, :C, :N)", P("C", code, "N", tag + " Department"));
            // Location and position are looked up by the code's string form, the organisation by
            // the code as a number, matching how each was inserted above.
            Db.Execute("insert into ASSIGNMENTS (ORG_ID, EMPLOYEEID, LOCATIONID, POSITIONID, ORGANIZATIONID, POSITIONTITLE) values (1, :C, :C, :C, :O, 'Officer')",
                P("C", code.ToString(), "O", code));
            Db.Execute("insert into ENDEMPLOYMENT (ORG_ID, EMPLOYEEID, LASTDATE, NOTIFYDATE) values (1, :C, date '2024-12-31', date '2024-12-01')", P("C", code.ToString()));
            // Letter type to expected texts. Type 1 shows the department and confirmation date, 2
            // the department and last date, 3 the position and probation end, and 4 the location
            // and notify date.
            var expected = new Dictionary<string, string[]> {
                { "1", new[] { "ConfirmationLetterData (1 row)", tag + " Department", "01-Jun-2024" } },
                { "2", new[] { "ExperienceLetterData (1 row)", tag + " Department", "31-Dec-2024" } },
                { "3", new[] { "ProbationData (1 row)", tag + " Position", "31-May-2024" } },
                { "4", new[] { "ExpetinseData (1 row)", tag + " Location", "01-Dec-2024" } } };
            foreach (var letter in expected)
            {
                // The employee is chosen by a display text in the form "number - first middle
                // last".
                string page = Post("Reports/HRMSLetter/HRMSLetterPage.aspx", new Dictionary<string, string> { { "OrgId", "1" }, { "TypesOfLetter", letter.Key },
                    { "EmployeeName", tag + " - Letter Middle Employee" }, { "Days", "30" }, { "Enter_Date", "" } });
                foreach (string text in letter.Value) Assert.Contains(text, page);
            }
        }

        [Fact]
        public void PeriodicScreeningShowsTheInsertedClients()
        {
            for (int i = 1; i <= 2; i++)
            {
                // The periodic screening rows use their own key, with CLIENT_CODE included among
                // the shared columns.
                const string cols = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, CLIENT_CODE";
                const string vals = "1, 1, '13', 94, 94, 'F', 'P', 'O', :D, '1999', '1', '0', :C";
                // Client code code + i is bound as a number in the header and as a string in the
                // client row.
                Db.Execute("insert into IL_DOC_HEADER_T (" + cols + ", ISSUE_DATE, COMM_DATE) values (" + vals + ", date '1999-03-03', date '1999-03-03')", P("D", tag + i, "C", code + i));
                Db.Execute("insert into IL_DOC_CLIENT_T (" + cols + ", FIRST_NAME, LAST_NAME) values (" + vals + ", :F, 'Client')", P("D", tag + i, "C", (code + i).ToString(), "F", tag + "-" + i));
            }
            // A single-day range on 3 March 1999, the issue and commencement date of both
            // documents.
            string page = Post("Reports/IL_PeriodicScreening/IL_PeriodicScreeningReport.aspx",
                new Dictionary<string, string> { { "OrgId", "1" }, { "ddlDateFrom", "03-03-1999" }, { "ddlDateTo", "03-03-1999" } });
            Assert.Contains(tag + "-1", page);
            Assert.Contains(tag + "-2", page);
        }

        [Fact]
        public void KnockOffReportsShowTheInsertedReceiptsKnockOffsAndAdvices()
        {
            // Two receipts, one in each receipt table. Both are dated 3 March 1999, the single day
            // the receipt report asks for.
            Db.Execute("insert into PROVISIONAL_RECEIPT_HEADER_T (ORG_ID, BRANCH_ID, RECEIPT_NO, PR_REF_NO, INSTRUMENT_TYPE, INSTRUMENT_AMOUNT, CREATION_DATE) " +
                "values (1, 1, :C, :R, 'CHQ', 1000, date '1999-03-03')", P("C", code, "R", tag + "-PR1"));
            Db.Execute("insert into IL_PR_HEADER_T (ORG_ID, BRANCH_ID, RECEIPT_NO, PR_REF_NO, INSTRUMENT_TYPE, INSTRUMENT_AMOUNT, CREATION_DATE) " +
                "values (1, 1, :C, :R, 'CSH', 2000, date '1999-03-03')", P("C", code, "R", tag + "-PR2"));
            // A posted knock-off, numbered with the code.
            Db.Execute("insert into KNOCKOFF_PAYMENTS_HEADER_T (ORG_ID, BRANCH_ID, KNOCKOFF_ID, KNOCKOFF_DATE, POST_FLAG, VOUCHER_REF_NO) values (1, 1, :C, date '1999-03-03', 'Y', :R)",
                P("C", code, "R", tag + "-V"));
            // The knock-off settles 300 of ADV1 and 400 of ADV2.
            Db.Execute("insert into KNOCKOFF_PAYMENTS_DETAIL_T (ORG_ID, BRANCH_ID, KNOCKOFF_ID, ADVICE_NO, KNOCKOFF_AMOUNT) values (1, 1, :C, :A, 300), (1, 1, :C, :B, 400)",
                P("C", code, "A", tag + "-ADV1", "B", tag + "-ADV2"));
            // The advices owe 500 and 600, with nothing adjusted.
            Db.Execute("insert into GL_ADVICE_SUB_LEDGER_T (ORG_ID, BRANCH_ID, ADVICE_NO, ADVICE_TYPE, FISCAL_YEAR, DEBIT_BASE_CURR, ADJUSTED_AMOUNT) values " +
                "(1, 1, :A, 'G4', '1999', 500, 0), (1, 1, :B, 'G4', '1999', 600, 0)", P("A", tag + "-ADV1", "B", tag + "-ADV2"));
            // Dated 1 March and 1 January 1999. On the as-of date of 31 March they fall into
            // different age columns, as asserted at the end.
            Db.Execute("insert into GL_ADVICE_HEADER_T (ORG_ID, BRANCH_ID, ADVICE_NO, ADVICE_TYPE, FISCAL_YEAR, ADVICE_DATE, ADVICE_DESCRIPTION) values " +
                "(1, 1, :A, 'G4', '1999', date '1999-03-01', :X), (1, 1, :B, 'G4', '1999', date '1999-01-01', :Y)",
                P("A", tag + "-ADV1", "B", tag + "-ADV2", "X", tag + " advice one", "Y", tag + " advice two"));
            // The lambda only posts when called. The cheque voucher inserted after it is therefore
            // present when all four reports run on the next lines. The date range and as-of date
            // are the same for every kind.
            Func<string, string> report = kind => Post("Reports/KnockOffReportNew/KnockOffReportViewer.aspx", new Dictionary<string, string> { { "OrgId", "1" },
                { "ReportParam", kind }, { "DateFrom", "03/03/1999" }, { "DateTo", "03/03/1999" }, { "AsDate", "31/03/1999" } });
            // a paid cheque: an approved voucher with a cheque line to a sub-ledger, dated 5 March 1999
            Db.Execute("insert into GL_VOUCHER_HEADER_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, VOUCHER_DATE, VOUCHER_AMOUNT, VOUCHER_REF_NO, APPROVED_BY) " +
                "values (1, 1, 'BP', '1999', :T, date '1999-03-03', 900, :T, 'admin')", P("T", tag + "-CHQ"));
            // The cheque line's instrument date is 5 March, while the voucher itself is dated 3
            // March.
            Db.Execute("insert into GL_VOUCHER_DETAIL_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, DETAIL_SR_NO, SL_CODE, INSTRUMENT_TYPE, INSTRUMENT_NUMBER, " +
                "INSTRUMENT_DATE, DEBIT_BASE_CURR, CREDIT_BASE_CURR) values (1, 1, 'BP', '1999', :T, 1, :T, 'CHQ', '778899', date '1999-03-05', 900, 0)", P("T", tag + "-CHQ"));
            // The variable names show which report each kind code opens.
            string receipts = report("RR"), knockOffs = report("KR"), advices = report("OS"), cheques = report("CI");
            // The cheque report prints the instrument date, 05/03/1999, and not the voucher date.
            Assert.Matches(tag + "-CHQ</td><td[^>]*>" + tag + "-CHQ</td><td[^>]*>778899</td><td[^>]*>05/03/1999</td>", cheques);
            Assert.Contains(tag + "-PR1", receipts);
            Assert.Contains(tag + "-PR2", receipts);
            Assert.Contains(tag + "-ADV1", knockOffs);
            Assert.Contains(tag + "-ADV2", knockOffs);
            // on 31 March: 500 outstanding for 31 days, 600 for 90 days
            Assert.Matches(tag + " advice one</td><td[^>]*>" + tag + "-ADV1</td><td[^>]*>500</td><td[^>]*></td><td[^>]*></td><td[^>]*>0</td><td[^>]*>500</td>", advices);
            // ADV2's 600 sits one cell further right than ADV1's 500, after an extra 0 cell: the
            // older advice lands in a later age column.
            Assert.Matches(tag + " advice two</td><td[^>]*>" + tag + "-ADV2</td><td[^>]*>600</td><td[^>]*></td><td[^>]*></td><td[^>]*>0</td><td[^>]*>0</td><td[^>]*>600</td>", advices);
        }

        /// <summary>
        /// Key columns for the individual life plan 13/1301 under application '13'. They differ
        /// from DocCols by using MAIN_PRODUCT_CODE.
        /// </summary>
        const string IlCols = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO";
        const string IlVals = "1, 1, '13', 13, 1301, 'F', 'P', 'O', :D, '1999', '1', '0'";

        /// <summary>
        /// The same key values as IlVals, comma-joined in this order, with the document number tag
        /// + i at the end. For example, IlKey(1) is "1,1,13,1301,F,P,O,1999,1,0,13," followed by
        /// the tag and "1". It is stored as DOC_REFERENCE_KEY and used as the settlement key and
        /// the statement's RefKey.
        /// </summary>
        string IlKey(int i) { return "1,1,13,1301,F,P,O,1999,1,0,13," + tag + i; }

        /// <summary>
        /// Two posted individual life policies (documents TAG1, TAG2; reference TAG-IL1, TAG-IL2; membership TAG-M1, TAG-M2)
        /// of plan 13/1301, issued 3 March 1999 through the bank partner CODE and agent CODE, each with its member, the
        /// member's correspondence address and one paid instalment due 10 March 1999.
        /// </summary>
        void InsertIlPolicies(int status)
        {
            // The bank partner and the agent both use the code as their id. The POS and
            // daily-business routes are filtered or grouped by them.
            Db.Execute("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME, IS_PARTNER) values (1, :C, :N, 0)", P("C", code, "N", tag + " Bank"));
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_NAME, AGENT_STATUS) values (1, :C, :N, 'A')", P("C", code.ToString(), "N", tag + " Agent"));
            for (int i = 1; i <= 2; i++)
            {
                // :P fills both PARTNER_ID and AGENT_ID. UNDWT_STATUS takes the caller's status.
                // Contributions are 1000 × i, so 1000 and 2000.
                Db.Execute("insert into IL_DOC_HEADER_T (" + IlCols + ", CLIENT_CODE, ISSUE_DATE, COMM_DATE, PROPOSAL_DATE, SUBMIT_DATE, DOC_REFERENCE_NO, " +
                    "DOC_REFERENCE_KEY, MASTER_REF_NO, PARTNER_ID, AGENT_ID, POSTING_TAG, UNDWT_STATUS, PAYER_SAME_TAG, BASIC_CONTRIBUTION_MODAL, TOTAL_CONTRIBUTION_MODAL, " +
                    "PAYMENT_MODE) values (" + IlVals + ", :C, date '1999-03-03', date '1999-03-03', date '1999-03-01', date '1999-03-02', :R, :K, :M, :P, :P, 'Y', :S, 'Y', " +
                    ":A, :A, 'A')", P("D", tag + i, "C", code + i, "R", tag + "-IL" + i, "K", IlKey(i), "M", tag + "-M" + i, "P", code, "S", status, "A", 1000 * i));
                // The member row, whose client code matches the header's client code as a string.
                Db.Execute("insert into IL_DOC_CLIENT_T (" + IlCols + ", CLIENT_CODE, ENTRY_TYPE, CLIENT_DESC, FIRST_NAME) values (" + IlVals + ", :C, 'CL', :N, 'Member')",
                    P("D", tag + i, "C", (code + i).ToString(), "N", tag + " Member" + i));
                // The correspondence address "TAG Street i", which the POS extracts are checked
                // for.
                Db.Execute("insert into IL_DOC_ADDRESS_T (" + IlCols + ", CLIENT_CODE, ENTRY_TYPE, CORRESPONDENCE_TAG, ADDRESS_DESCRIPTION) values (" + IlVals + ", :C, 'CL', 'Y', :N)",
                    P("D", tag + i, "C", (code + i).ToString(), "N", tag + " Street " + i));
                // One posted instalment per policy, due 10 March 1999, for the policy's
                // contribution. Together they give the 3000 premium of March.
                Db.Execute("insert into IL_DOC_INSTALLMENTS_ALLOC_T (" + IlCols + ", INSTALLMENT_NO, DUE_DATE, POSTING_TAG, BASIC_CONTRIBUTION_MODAL, TOTAL_CONTRIBUTION_MODAL) " +
                    "values (" + IlVals + ", 1, date '1999-03-10', 'Y', :A, :A)", P("D", tag + i, "A", 1000 * i));
            }
        }

        /// <summary>An illustration (document CODE of 1999, reference TAG-ILL) of plan 13/1301, made by agent CODE.</summary>
        string InsertIllustration()
        {
            // The illustration's AGENT_ID points at this agent; the all-illustrations route shows
            // its name.
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_NAME, AGENT_STATUS) values (1, :C, :N, 'A')", P("C", code.ToString(), "N", tag + " Agent"));
            // The document number is the code's string form, and CNIC_NO also receives the
            // reference TAG-ILL.
            Db.Execute("insert into TK_ILLUSTRATIONHD_POS (ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, APPLICATION_ID, " +
                "DOC_REFERENCE_NO, NAME1, LAST_NAME1, CNIC_NO, GENDER1, AGE1, DOB1, POLICY_TERM, PAYMENT_TERM, SUM_COVERED_MODAL, BASIC_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION, " +
                "TOTAL_CONTRIBUTION_MODAL, NO_OF_PERSONS, PAYMENT_MODE, COMM_DATE, ISSUE_DATE, CREATION_DATE, AGENT_ID) values (1, 1, 13, 1301, :C, '1999', '1', '13', :R, :N, " +
                "'Illustrated', :R, 'M', 36, date '1963-01-01', 10, 10, 250000, 50000, 50000, 50000, 1, 'A', date '1999-03-03', date '1999-03-03', date '1999-03-03', :A)",
                P("C", code.ToString(), "R", tag + "-ILL", "N", tag + " Person", "A", code));
            // The key joins organisation, branch, main and sub product, year, issue count,
            // application and document number, using the values just inserted.
            return "1,1,13,1301,1999,1,13," + code;
        }

        /// <summary>An approved journal voucher TAG of 10 February 2024 in organisations 1 and 5, two lines (policies TAG-P1, TAG-P2) on account TAG.</summary>
        void InsertVouchers()
        {
            // The same cost centre, account, voucher and lines go into organisations 1 and 5
            // alike.
            foreach (int org in new[] { 1, 5 })
            {
                Db.Execute("insert into TK_COST_CENTER_SETUP_T (ORG_ID, COST_CENTER_CODE, COST_CENTER_DESCRIPTION) values (:O, :T, :N)", P("O", org, "T", tag, "N", tag + " Centre"));
                // Account code and cost-centre code are both the tag, and the voucher lines point
                // at them.
                Db.Execute("insert into CHART_OF_ACCOUNT_GL_T (ORG_ID, COA_CODE, COA_DESC, COA_LEVEL) values (:O, :T, :N, 5)", P("O", org, "T", tag, "N", tag + " Account"));
                Db.Execute("insert into GL_VOUCHER_HEADER_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, VOUCHER_STATUS, VOUCHER_DATE, VOUCHER_REF_NO) " +
                    "values (:O, 1, 'JV', '2024', :T, 'A', date '2024-02-10', :R)", P("O", org, "T", tag, "R", tag + "-JV"));
                // Two lines on account TAG: a debit of 700 for policy TAG-P1 and a credit of 200
                // for TAG-P2. Net, 500 remains on the debit side.
                Db.Execute("insert into GL_VOUCHER_DETAIL_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, DETAIL_SR_NO, COA_CODE, COST_CENTER_CODE, DEBIT_BASE_CURR, " +
                    "CREDIT_BASE_CURR, POLICY_NO) values (:O, 1, 'JV', '2024', :T, 1, :T, :T, 700, 0, :A), (:O, 1, 'JV', '2024', :T, 2, :T, :T, 0, 200, :B)",
                    P("O", org, "T", tag, "A", tag + "-P1", "B", tag + "-P2"));
            }
        }

        /// <summary>
        /// Opens a bearer client for just this call and disposes it after the answer is parsed,
        /// whatever the route.
        /// </summary>
        static JToken Api(string route, object body)
        {
            using (var bearer = Host.BearerClient())
                return JToken.Parse(Host.Post(bearer, "api/Reports/" + route, body));
        }

        /// <summary>The rows of an answer that hold the text in one of their values.</summary>
        static List<JObject> With(JToken rows, string text)
        {
            // Considers only the object children of the answer and only their string values, so
            // numeric columns never match. The match is a case-sensitive substring test.
            return rows.Children<JObject>().Where(r => r.Properties().Any(p => p.Value.Type == JTokenType.String && ((string)p.Value).Contains(text))).ToList();
        }

        [Fact]
        public void GlVoucherViewerShowsTheInsertedVoucherLines()
        {
            InsertVouchers();
            // Opens the voucher inquiry for the tag's JV voucher in organisation 1 and branch 1.
            string page = Post("Reports/GLReportViewer.aspx", new Dictionary<string, string> { { "Name", "Voucher" }, { "OrgId", "1" }, { "BranchId", "1" },
                { "FISCAL_YEAR", "2024" }, { "VOUCHER_NO", tag }, { "VOUCHER_TYPE", "JV" }, { "AppId", "8" } });
            // Two rows, one per voucher line.
            Assert.Contains("VInquiryDS (2 rows)", page);
            Assert.Contains(tag + "-P1", page);
            Assert.Contains(tag + "-P2", page);
            Assert.Contains("Approved", page);
        }

        [Fact]
        public void GlReportWithDimensionsPagePrintsTheRouteQuerysRowsInItsViewer()
        {
            InsertVouchers();
            // the page's fields as entered (its hidden ones and the application as it stands), run through its route;
            // the answer's query goes into ResulSet (data-answer), and Print posts the fields to the viewer (data-open)
            var fields = Regex.Matches(Get("Reports/GLReport/GLReportDimension1.aspx"), "<input type=\"(?:hidden|text)\" name=\"(\\w+)\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // Each entry is split at its "=" into a field name and the value it overrides. The tag
            // goes into the dimension fields p19 to p22, and February 2024 is set as the period.
            foreach (var f in new[] { "p1=2024", "p3=01/02/2024", "p4=29/02/2024", "p6=0", "p18=N", "p19=" + tag, "p20=" + tag, "p21=" + tag, "p22=" + tag })
                fields[f.Split('=')[0]] = f.Split('=')[1];
            // The route answers with a query text. It is placed in ResulSet before the fields are
            // posted to the viewer, as the page's print does.
            fields["ResulSet"] = (string)JObject.Parse(Host.Post(Http, "api/Reports/GetGLReportWithDimension", fields))["query"];
            string page = Post("Reports/GLReportWithDimensionsViewer.aspx", fields);
            // Both voucher lines come back through the generated query.
            Assert.Contains("GLReportWithDimensions (2 rows)", page);
            Assert.Contains(tag + "-P1", page);
            Assert.Contains(tag + "-P2", page);
        }

        [Fact]
        public void BulkOrReportShowsTheReceiptsPolicies()
        {
            // Posted policies, with status 18.
            InsertIlPolicies(18);
            Db.Execute("insert into GLAS_CLIENT_SETUP_T (ORG_ID, CLIENT_CODE, CLIENT_DESC, CLIENT_TYPE) values (1, :C, :N, 'ID')", P("C", code, "N", tag + " Payer"));
            Db.Execute("insert into GL_BANK_SETUP_T (ORG_ID, BANK_CODE, BANK_NAME) values (1, :C, :N)", P("C", code, "N", tag + " Bank"));
            // Bank code is bound as a string here and as a number in the bank and account rows.
            Db.Execute("insert into GL_BANK_BRANCH_SETUP_T (ORG_ID, BANK_CODE, BRANCH_CODE, BRANCH_NAME) values (1, :C, '94', :N)", P("C", code.ToString(), "N", tag + " Branch"));
            Db.Execute("insert into GL_BANK_ACCOUNT_T (ORG_ID, BANK_CODE, BRANCH_CODE, ACCOUNT_CODE, ACCOUNT_TITLE) values (1, :C, '94', '9401', :N)", P("C", code, "N", tag + " Account"));
            // One receipt of 3000 in cash, with SL_CODE, bank, branch 94 and account 9401 matching
            // the setup rows just inserted.
            Db.Execute("insert into IL_PR_HEADER_T (ORG_ID, BRANCH_ID, RECEIPT_NO, PR_YEAR, PR_MONTH, PR_REF_NO, SL_CODE, BANK_CODE, BRANCH_CODE, BANK_ACCOUNT, INSTRUMENT_TYPE, " +
                "INSTRUMENT_AMOUNT, CREATION_DATE) values (1, 1, :C, '1999', '3', :R, :S, :S, 94, '9401', 'CSH', 3000, date '1999-03-03')", P("C", code, "R", tag + "-PR", "S", code.ToString()));
            // The receipt pays 1000 to TAG-IL1 and 2000 to TAG-IL2, which are the two policies'
            // contributions.
            Db.Execute("insert into IL_PR_DETAIL_T (ORG_ID, BRANCH_ID, RECEIPT_NO, PR_YEAR, PR_MONTH, GDH_DOC_REFERENCE_NO, DOCUMENT_TYPE, RECEIVED_AMOUNT) values " +
                "(1, 1, :C, '1999', '3', :A, 'P', 1000), (1, 1, :C, '1999', '3', :B, 'P', 2000)", P("C", code, "A", tag + "-IL1", "B", tag + "-IL2"));
            // BulkData is a JSON array holding the one receipt reference.
            string page = Post("Reports/ILBulkReport/BulkORReport.aspx", new Dictionary<string, string> { { "OrgId", "1" }, { "BranchId", "1" },
                { "BulkData", "[{\"PR_REF_NO\":\"" + tag + "-PR\"}]" } });
            // Both datasets hold one row per policy paid by the receipt.
            Assert.Contains("AgentTransferLetters (2 rows)", page);
            Assert.Contains("DataSet2 (2 rows)", page);
            Assert.Contains(tag + "-IL1", page);
            Assert.Contains(tag + "-IL2", page);
            Assert.Contains(tag + " Branch", page);
        }

        [Fact]
        public void StatementOfUnitAllocationShowsTheAllocation()
        {
            InsertIlPolicies(18);
            // Two allocations on policy TAG1, sharing ALLOCATION_ID = code: 10000 paid with 9000
            // allocated, and 5000 paid with 4500 allocated, both at rate 0.9.
            Db.Execute("insert into IL_DOC_ALLOCATIONDTL_T (" + IlCols + ", ALLOCATION_ID, TRANSACTION_TYPE, ALLOCATION_TYPE, CONTRIBUTION_PAID_AMT, PIA_AMOUNT, PIA_RATE, " +
                "TRANSACTION_DATE) values (" + IlVals + ", :A, '1', 1, 10000, 9000, 0.9, date '1999-03-05'), (" + IlVals + ", :A, '1', 1, 5000, 4500, 0.9, date '1999-03-05')",
                P("D", tag + "1", "A", code));
            // RefKey picks policy 1 by its key, and AllocationId picks both allocation rows.
            string page = Post("Reports/ILStatementofUnitAllocation/ILStatementofUnitAllocation.aspx", new Dictionary<string, string> { { "OrgId", "1" },
                { "RefKey", IlKey(1) }, { "AllocationId", code.ToString() }, { "SendSMSIssuingUnitStatement", "N" } });
            // One policy row, with member 1's name; the allocation and charges datasets each have
            // one row per allocation.
            Assert.Contains("WL (1 row)", page);
            Assert.Contains(tag + " Member1", page);
            Assert.Contains("AllocationAmount (2 rows)", page);
            Assert.Contains("Charges (2 rows)", page);
        }

        [Theory]
        [InlineData("Illustration/Illustration")]
        [InlineData("Illustration/illustrationRevised")]
        [InlineData("Illustration1/Illustration1")]
        public void IllustrationShowsTheInsertedIllustration(string viewer)
        {
            string key = InsertIllustration();
            // IllustrationRefNo carries the comma-joined key that InsertIllustration returned.
            string page = Post("Reports/" + viewer + ".aspx", new Dictionary<string, string> { { "OrgId", "1" }, { "IllustrationRefNo", key } });
            Assert.Contains("Illustration_BasicDetails (1 row)", page);
            Assert.Contains(tag + " Person", page);
            // The plan name comes from product setup already in the database; no row of this test
            // supplies it.
            Assert.Contains("Individual Savings Plan", page);
        }

        [Fact]
        public void IllustrationRendersAsAPdfHoldingTheIllustration()
        {
            string key = InsertIllustration();
            using (var bearer = Host.BearerClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "OrgId", "1" }, { "IllustrationRefNo", key } });
                // The route answers JSON whose FileByte property holds the PDF as Base64. PdfPig
                // opens it from the decoded bytes.
                var pdf = JObject.Parse(bearer.PostAsync("api/Illustration/GetReportPDF", form).Result.Content.ReadAsStringAsync().Result);
                using (var document = UglyToad.PdfPig.PdfDocument.Open(Convert.FromBase64String((string)pdf["FileByte"])))
                {
                    // the words as they stand (a wide table's cells wrap, so longer values come in pieces)
                    string text = string.Concat(document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
                    // The words are joined with no separators, so the viewer's
                    // "Illustration_BasicDetails (1 row)" is searched without spaces.
                    Assert.Contains("Illustration_BasicDetails(1row)", text);
                    Assert.Contains(tag, text);
                }
            }
        }

        [Fact]
        public void GlReportPageShowsTheCodesMessageWithoutAFiscalYear()
        {
            using (var bearer = Host.BearerClient())
                Assert.Equal("Please Select Fiscal Year", Host.Message(Host.Post(bearer, "api/Reports/GetGLReportWithDimension", new { o = "1", p2 = "8", p17 = "1" })));
        }

        [Fact]
        public void TrialBalanceHoldsTheInsertedVoucher()
        {
            InsertVouchers();
            // The route is sent both DateFrom and FromDate with the same day, along with ToDate,
            // to cover February 2024.
            var rows = With(Api("GetTrialBalanceData", new { OrgId = 1, FiscalYear = 2024, DateFrom = "01/02/2024", FromDate = "01/02/2024", ToDate = "29/02/2024" }), tag);
            // Sorted before comparing, so row order does not matter.
            Assert.Equal(new[] { tag + "-P1", tag + "-P2" }, rows.Select(r => (string)r["POLICY_NO"]).OrderBy(x => x));
            // Each policy line keeps its own side: 700 debit for P1, 200 credit for P2.
            Assert.Equal(700, (double)rows.Single(r => (string)r["POLICY_NO"] == tag + "-P1")["CLOSING_DEBIT"]);
            Assert.Equal(200, (double)rows.Single(r => (string)r["POLICY_NO"] == tag + "-P2")["CLOSING_CREDIT"]);
        }

        [Fact]
        public void TrialBalanceFromTheVouchersDayCountsItOnlyAsMovement()
        {
            InsertVouchers();
            // the fiscal year's period 1 from 1 January, under a branch of this test's own
            Db.Execute("insert into GL_PERIOD_SETUP_T (ORG_ID, BRANCH_ID, FISCAL_YEAR, PERIOND_NUMBER, FROM_DATE, TO_DATE) values (1, :C, 2024, 1, date '2024-01-01', date '2024-01-31')", P("C", code));
            using (var bearer = Host.BearerClient())
            {
                // The range starts on the voucher's own day, 10 February. The voucher then counts
                // as movement, not opening balance: opening 0, debit 700, closing debit 500 (700 −
                // 200).
                var answer = JObject.Parse(Host.Post(bearer, "api/CommonParamsGL/GetTrialBalanceReport", new { o = "1", p1 = code.ToString(), p3 = "2024", p4 = "10/02/2024", p5 = "29/02/2024" }));
                var row = answer["data"].Children<JObject>().Single(r => (string)r["COA_CODE"] == tag);
                Assert.Equal(0, (double)row["OPENING_DEBIT_BASE_CURR"]);
                Assert.Equal(700, (double)row["DEBIT_BASE_CURR"]);
                Assert.Equal(500, (double)row["CLOSING_DEBIT"]);
            }
        }

        [Fact]
        public void GeneralLedgerHoldsTheInsertedVoucherLines()
        {
            InsertVouchers();
            // "TAG-P" matches both policy numbers on the lines.
            var rows = With(Api("GetGeneralLedgerReportData", new { OrgId = 1, BranchId = 1, AppId = 8, FiscalYear = 2024, DateFrom = "01/02/2024", DateTo = "29/02/2024" }), tag + "-P");
            Assert.Equal(2, rows.Count);
            Assert.All(rows, r => Assert.Equal("Approved", (string)r["VOUCHER_STATUS"]));
        }

        [Theory]
        [InlineData("GetAllGeneralLedgerReportData", 500)]               // |700 - 200| for the account
        [InlineData("GetAllGeneralLedgerReportDataWithDimension", 900)]  // |700| + |-200|, one row per policy
        public void AllGeneralLedgerHoldsTheInsertedAccount(string route, double amount)
        {
            InsertVouchers();
            // Only organisation 1 is asked for, although the same voucher also exists in
            // organisation 5.
            var rows = Api(route, new { OrgId = 1 }).Children<JObject>().Where(r => (string)r["COA_CODE"] == tag).ToList();
            Assert.NotEmpty(rows);
            Assert.All(rows, r => Assert.Equal(tag + " Account", (string)r["COA_DESC"]));
            // The sum is the absolute amount per row, totalled: 500 for one account row, 900
            // across the two policy rows.
            Assert.Equal(amount, rows.Sum(r => (double)r["GL_AMOUNT"]));
        }

        [Theory]
        [InlineData("GetPOSDataExtract")]
        [InlineData("GetPOSBankDataExtract")]
        [InlineData("GetPOSDataDumpExtract")]
        [InlineData("GetPOSDataILASExtract")]
        public void PosExtractHoldsTheInsertedPolicies(string route)
        {
            InsertIlPolicies(18);
            // Issue-date range March 1999, filtered by the partner id the policies were inserted
            // with.
            var rows = Api(route, new { OrgId = 1, PartnerId = code, DateType = "ISSUE_DATE", StatusType = "Y", DateFrom = "01-MAR-1999", DateTo = "31-MAR-1999" });
            Assert.NotEmpty(With(rows, tag + "-IL1"));
            Assert.NotEmpty(With(rows, tag + "-IL2"));
            // Member 2's correspondence address is among the rows.
            Assert.NotEmpty(With(rows, tag + " Street 2"));
        }

        [Fact]
        public void LapsedPoliciesHoldTheInsertedPolicies()
        {
            InsertIlPolicies(18);
            var rows = Api("GetLapsedDataQuery", new { OrgId = 1, DateFrom = "01/03/1999", DateTo = "31/03/1999" });
            // Single: each membership reference must appear in exactly one row.
            Assert.Single(With(rows, tag + "-M1"));
            Assert.Single(With(rows, tag + "-M2"));
        }

        [Fact]
        public void SurrenderAndPartialWithdrawalHoldTheInsertedSettlements()
        {
            // Both policies start at status 22. The update below moves the second to status 14, so
            // the two differ for the surrender and withdrawal queries.
            InsertIlPolicies(22);
            Db.Execute("update IL_DOC_HEADER_T set UNDWT_STATUS = 14 where DOCUMENT_NO = :D", P("D", tag + "2"));
            // Settlement type 7 is described as the tag's surrender and type 5 as its partial
            // withdrawal.
            Db.Execute("insert into IL_SETTLEMENT_TYPE_SETUP_T (ORG_ID, TYPE_CODE, TYPE_DESCRIPTION) values (1, 7, :A), (1, 5, :B)", P("A", tag + " Surrender", "B", tag + " Partial"));
            // Policy 1 gets a type 7 settlement (900 gross, 800 net) on 1 April; policy 2 gets a
            // type 5 settlement (300 gross, 250 net) on 2 April. Both are posted and processed.
            Db.Execute("insert into IL_DOC_SETTLEMENT_HD_T (ORG_ID, BRANCH_ID, SETT_NO, SETT_TYPE, SETT_DATE, PMD_REF_NO_KEY, POST_FLAG, PROCESS_TAG, SETT_AMOUNT, " +
                "NET_SETTLEMENT_AMOUNT) values (1, 1, :C, 7, date '1999-04-01', :A, 'Y', 'Y', 900, 800), (1, 1, :C, 5, date '1999-04-02', :B, 'Y', 'Y', 300, 250)",
                P("C", code, "A", IlKey(1), "B", IlKey(2)));
            var surrendered = Api("GetSurrenderReportQuery", new { OrgId = 1, DateFrom = "01/04/1999", DateTo = "30/04/1999" });
            // The surrender report's value is the net 800, not the gross 900.
            Assert.Equal(800, (double)With(surrendered, tag + "-M1").Single()["SURRENDERVALUE"]);
            Assert.Equal(tag + " Surrender", (string)With(surrendered, tag + "-M1").Single()["SETTLEMENT_TYPE"]);
            var withdrawn = Api("GetPartialWithdrawlReportQuery", new { OrgId = 1, DateFrom = "01/04/1999", DateTo = "30/04/1999" });
            // The withdrawal report's amount is the gross 300, not the net 250.
            Assert.Equal(300, (double)With(withdrawn, tag + "-M2").Single()["PARTIALWITHDRAWLAMM"]);
        }

        [Fact]
        public void AllIllustrationsHoldTheInsertedIllustration()
        {
            InsertIllustration();
            // The route takes a fiscal year of 1999 and a span of one year.
            var rows = With(Api("GetAllIllustrationQuery", new { OrgId = "1", AppId = "13", FiscalYear = "1999", NoOfYears = 1 }), tag + "-ILL");
            Assert.Equal(tag + " Agent", (string)rows.Single()["AGENT_NAME"]);
        }

        [Theory]
        [InlineData("GetDailyBusinessPremiumData", 3000)]     // 1,000 + 2,000 due in March
        [InlineData("GetDailyBusinessNoOfPoliciesData", 2)]
        public void DailyBusinessHoldsThePartnersPolicies(string route, double yearToDate)
        {
            InsertIlPolicies(18);
            // Single: exactly one row carries the partner's name, so the two policies are summed
            // onto it.
            var row = With(Api(route, new { OrgId = 1, DateFrom = "01-03-1999", ToDate = "31-03-1999" }), tag + " Bank").Single();
            Assert.Equal(yearToDate, (double)row["YEAR_TO_DATE_CURRENT_YEAR_F"]);
            Assert.Equal(yearToDate, (double)row["FOR_THE_MONTH_CURRENT_YEAR_F"]); // the month starts on the requested date
        }

        /// <summary>In April the March instalments are out of the month's premium but still in the year to date.</summary>
        [Fact]
        public void DailyBusinessYearToDateReachesBackToJanuary()
        {
            InsertIlPolicies(18);
            // The instalments fall due on 10 March, before April, so they count toward the year to
            // date but not toward the month.
            var row = With(Api("GetDailyBusinessPremiumData", new { OrgId = 1, DateFrom = "01-04-1999", ToDate = "30-04-1999" }), tag + " Bank").Single();
            Assert.Equal(0, (double)row["FOR_THE_MONTH_CURRENT_YEAR_F"]);
            Assert.Equal(3000, (double)row["YEAR_TO_DATE_CURRENT_YEAR_F"]);
        }

        [Fact]
        public void PssDataHoldsThePostedPolicies()
        {
            InsertIlPolicies(18);
            // Compares in the route's order, without sorting, for the membership range M1 to M2.
            var rows = Api("GetPSSData", new { o = "1", p1 = "01/03/1999", p2 = "31/03/1999", p3 = tag + "-M1", p4 = tag + "-M2" });
            Assert.Equal(new[] { tag + "-M1", tag + "-M2" }, rows.Select(r => (string)r["MASTER_REF_NO"]));
        }

        [Fact]
        public void BancaDailyBusinessHoldsTheAgentsPolicies()
        {
            InsertIlPolicies(18);
            var rows = Api("GetBancaDailyBusinessBancaReport", new { o = "1", p1 = "1999", p2 = "1" });
            // TOTCONTRIBUTION equals each policy's 1000 × i contribution.
            Assert.Equal(1000, (double)With(rows, tag + "-M1").Single()["TOTCONTRIBUTION"]);
            Assert.Equal(2000, (double)With(rows, tag + "-M2").Single()["TOTCONTRIBUTION"]);
        }

        [Fact]
        public void OsAdviceAgeingHoldsTheInsertedAdvices()
        {
            // ADV2 owes 600 with 100 already adjusted.
            Db.Execute("insert into GL_ADVICE_SUB_LEDGER_T (ORG_ID, BRANCH_ID, ADVICE_NO, ADVICE_TYPE, FISCAL_YEAR, DEBIT_BASE_CURR, ADJUSTED_AMOUNT) values " +
                "(1, 1, :A, 'G4', '1999', 500, 0), (1, 1, :B, 'G4', '1999', 600, 100)", P("A", tag + "-ADV1", "B", tag + "-ADV2"));
            Db.Execute("insert into GL_ADVICE_HEADER_T (ORG_ID, BRANCH_ID, ADVICE_NO, ADVICE_TYPE, FISCAL_YEAR, ADVICE_DATE, ADVICE_DESCRIPTION) values " +
                "(1, 1, :A, 'G4', '1999', date '1999-03-01', 'one'), (1, 1, :B, 'G4', '1999', date '1999-01-01', 'two')", P("A", tag + "-ADV1", "B", tag + "-ADV2"));
            var rows = Api("GetOsAdviceAgeingData", new { OrgId = 1, AsDate = "31/03/1999" });
            // Both show 500 outstanding: 500 − 0 for ADV1 and 600 − 100 for ADV2.
            Assert.Equal(500, (double)With(rows, tag + "-ADV1").Single()["AMOUNT"]);
            Assert.Equal(500, (double)With(rows, tag + "-ADV2").Single()["AMOUNT"]);
        }

        [Fact]
        public void LossRatioHoldsThePlansClaims()
        {
            InsertClaims();
            var rows = Api("GetLossRatioData", new { OrgId = 1, DateFrom = "01-01-2024", ToDate = "31-03-2024" }).Children<JObject>()
                .Where(r => (string)r["POLICYNO"] == tag + "-POL").ToList();
            Assert.Equal(4, rows.Count); // two claims, each against the two instalments
            Assert.All(rows, r => Assert.Equal(tag + " Participant", (string)r["PARTICIPANTNAME"]));
        }

        [Fact]
        public void GroupHealthListsHoldTheCoveredMembers()
        {
            InsertGroupPlan();
            // The plan is changed from the inserted form for the group health lists. The client
            // type becomes CO, and the members receive a relation, plan code 1 and PERSONAL_ID =
            // ITEM_NO + 1000, which gives 1001 and 1002.
            Db.Execute("update GLAS_CLIENT_SETUP_T set CLIENT_TYPE = 'CO' where CLIENT_CODE = :C", P("C", code));
            Db.Execute("update GLAS_DOC_INSURED_ITEMS_T set RELATION_CODE = :C, PLAN_CODE = '1', PERSONAL_ID = ITEM_NO + 1000 where DOCUMENT_NO = :D", P("C", code, "D", tag));
            // The relation row that the members' new RELATION_CODE points at.
            Db.Execute("insert into GLAS_RELATION_SETUP_T (ORG_ID, RELATION_CODE, RELATION_DESC) values (1, :C, 'Self')", P("C", code));
            Db.Execute("insert into GHAS_DOC_PLANS_T (" + DocCols + ", PLAN_CODE, PLAN_DESCRIPTION) values (" + DocVals + ", '1', :N)", P("D", tag, "N", tag + " Plan"));
            // Plan 1 receives one sub-benefit limit on the same document key.
            Db.Execute("insert into GHAS_DOC_SUB_BENEFIT_MAP_T (" + DocCols + ", PLAN_CODE, GH_BENEFIT_CODE, SUB_BEN_LIMIT) values (" + DocVals + ", 1, 19, 5000)", P("D", tag));
            // Both routes get the same body: organisation 1, the participant's code and TAG-POL.
            var body = new { o = "1", p1 = code.ToString(), p2 = tag + "-POL" };
            var members = Api("GetListOfCoveredMembersGH", body)["ListOfAllCoveredMembers"];
            Assert.Equal(2, members.Count());
            Assert.Equal(2, With(members, tag + " Plan").Count);
            var cards = Api("GetMedicalCardsFormatGH", body)["ListOfMedicalCardFormat"];
            // The card numbers come from PERSONAL_ID: 1 + 1000 and 2 + 1000.
            Assert.Equal(new[] { "1001", "1002" }, cards.Select(r => (string)r["EMPLOYEENO"]).OrderBy(x => x));
        }

        [Fact]
        public void ProductSetupExtractHoldsThePlan()
        {
            // No rows are inserted; the test reads product setup already in the database for plan
            // 13/1301.
            var answer = Api("GetProductSetupExtract", new { OrgId = 1, AppId = 13, MainProductCode = 13, SubProductCode = 1301 });
            Assert.Equal("Individual Savings Plan", (string)answer["GetData"].Single()["SUB_PRODUCT_DESCRIPTION"]);
            var all = Api("GetProductSetupExtract", new { OrgId = 1, AppId = 13, MainProductCode = 13, SubProductCode = 0 }); // 0: every sub product
            Assert.NotEmpty(all["GetSubProductBenefit"]);
        }

        /// <summary>
        /// The folder tree under which bundle files are read: a type folder, then year, month and
        /// day.
        /// </summary>
        const string BundleRoot = "/tmp/welnelix/report_bundles/";

        [Fact]
        public void ReportBundlesListAndDownloadTheirFiles()
        {
            // The date 3 March 1999 is laid out as folders 1999/3/3, without leading zeros. The
            // type folder is the tag.
            string day = Path.Combine(BundleRoot + tag, "1999", "3", "3");
            Directory.CreateDirectory(day);
            File.WriteAllText(Path.Combine(day, tag + "-1.pdf"), tag + " one");
            File.WriteAllText(Path.Combine(day, tag + "-2.pdf"), tag + " two");
            // The tag's folder must be listed once among the bundle types.
            Assert.Single(With(Api("GetBundleTypes", new { o = "1" }), tag));
            // The day is given as 03/03/1999, and both files in that day's folder must come back.
            var files = Api("GetBundleFiles", new { o = "1", p1 = tag, p2 = "03/03/1999" });
            Assert.Equal(2, files.Count());
            Assert.Single(With(files, tag + "-2.pdf"));
            // A file in the system temp folder, outside the bundle tree.
            string outside = Path.Combine(Path.GetTempPath(), tag + "-3.pdf");
            File.WriteAllText(outside, tag + " three");
            using (var bearer = Host.BearerClient())
            {
                // The date's slashes are escaped as %2F in the query string.
                Assert.Equal(tag + " two", bearer.GetStringAsync("api/Reports/DownloadBundleFile?p1=" + tag + "&p2=03%2F03%2F1999&p3=" + tag + "-2.pdf").Result);
                // the e-mail attachment download serves the bundle's files and no file outside their folder
                Assert.Equal(tag + " one", bearer.GetStringAsync("api/Attachment/Download/EmailAttachment?p1=" + Uri.EscapeDataString(Path.Combine(day, tag + "-1.pdf"))).Result);
                // Asking for the outside file by its full path must not answer with a success
                // status.
                Assert.False(bearer.GetAsync("api/Attachment/Download/EmailAttachment?p1=" + Uri.EscapeDataString(outside)).Result.IsSuccessStatusCode);
            }
            // Removes the outside file. The tag's bundle folder is removed in Dispose.
            File.Delete(outside);
        }
    }
}
