/*
 * Drives the claims, AML, investment and travel screens end to end over HTTP and checks the
 * results through JSON answers and rows read back from the Oracle database. Most tests open a
 * screen's page, lift its hidden fields and data-body templates with regular expressions (Save,
 * Body), post what the screen would post, and assert on the answers. Rows a test needs are
 * inserted directly (NewPolicy, a few copies) and removed by key afterwards, through actions
 * registered on the per-test Cleanup before the data exists, or in a finally block in the nested
 * individual life class. One HttpClient per application id is cached in a static dictionary and
 * shared by every test here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// Claims, AML, investment and travel screens opened from the menu, and their jobs over HTTP signed in
    /// as admin: generic saves through the screen's own hidden fields, the area routes, and the code's own messages.
    /// </summary>
    public class ClaimsAmlTests : IDisposable
    {
        /// <summary>
        /// Application ids. Page_opens_from_the_menu_with_its_form matches them against
        /// sm_application_menu_t.application_id, Client caches one HttpClient under each, and the
        /// claims value 30 is the APPLICATION_ID the group claim saves and NewPolicy use.
        /// </summary>
        const int Claims = 30, Aml = 31, Investment = 32, Travel = 33;

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// Cleanup and Dispose runs that test's actions when it ends. Tests register an action
        /// before the rows it deletes exist, so a test that fails half way still removes what it
        /// made.
        /// </summary>
        readonly Cleanup undo = new Cleanup();

        /// <summary>Deletes the rows the test made, by their exact key, the last made first.</summary>
        public void Dispose()
        {
            undo.Run();
        }

        /// <summary>
        /// Theory data as (application id, menu url) pairs: 8 claims, 13 AML, 13 investment and 5
        /// travel screens, 39 in all. Outside the claims group each name gets its folder prefix and
        /// ".aspx", e.g. "UNList" becomes "AML/UNList.aspx". The menu query compares menu_url for
        /// equality, so each path must match the stored URL exactly, case included.
        /// </summary>
        public static IEnumerable<object[]> Pages()
        {
            foreach (var p in new[] { "ClaimEntity/ClaimRegistration.aspx", "ClaimEntity/ClaimProcessing.aspx", "ClaimEntity/DocumentClaimInsuredEntity.aspx",
                "ILClaim/ILClaimRegistration.aspx", "ILClaim/ILClaimProcessing.aspx", "GHCLaims/GHClaimRegistration.aspx", "GHCLaims/GHClaimProcessing.aspx",
                "ClaimLiveUtility/ClaimLiveUploadUtility.aspx" })
                yield return new object[] { Claims, p };
            foreach (var p in new[] { "ListSelect", "UNList", "EUList", "UKList", "USList", "PEPList", "NACTAList", "EntityDetails", "EntityDetails_EU",
                "EntityDetails_UK", "EntityDetails_US", "EntityDetails_PEP", "WebCrawlingTest" })
                yield return new object[] { Aml, "AML/" + p + ".aspx" };
            foreach (var p in new[] { "ShareIssuingCompanySetup", "MutualFundSetup", "OrderEntry", "OrderExecution", "MyPortfolios", "PledgeEntry", "TFCEntry",
                "DividendReceipt", "BonusRightCertificateSetup", "DistinctiveCertificateNumbersEntry", "InvestmentOpeningBalances", "DueCouponlistInquiry",
                "MaturityListInquiry" })
                yield return new object[] { Investment, "Investment/" + p + ".aspx" };
            foreach (var p in new[] { "BenefitSetup", "PlanSetup", "TravelInvoiceProcess", "TravelInvoiceInquiry", "TravelPaymentReceipt" })
                yield return new object[] { Travel, "TravelSetups/" + p + ".aspx" };
        }

        /// <summary>
        /// Shared by every test instance in this file, the nested IndividualLife class included;
        /// that class sits in its own collection and may run in parallel with the outer tests,
        /// which is why Client locks.
        /// </summary>
        static readonly Dictionary<int, HttpClient> clients = new Dictionary<int, HttpClient>();

        /// <summary>
        /// Returns the cached client for the application, creating it through Host.PageClient on
        /// first use. The lock makes the lookup and the insert one step, so two parallel tests
        /// never both create a client for the same id.
        /// </summary>
        static HttpClient Client(int app)
        {
            lock (clients)
            {
                HttpClient http;
                if (!clients.TryGetValue(app, out http)) clients[app] = http = Host.PageClient(app);
                return http;
            }
        }

        /// <summary>Each screen is in its application's menu and opens with its form: fields and a route to call.</summary>
        [Theory, MemberData(nameof(Pages))]
        public void Page_opens_from_the_menu_with_its_form(int app, string path)
        {
            // Db.Scalar answers text, so the count is compared with "0": the screen must have at
            // least one menu row for this application with exactly this URL.
            Assert.NotEqual("0", Db.Scalar("select count(*) from sm_application_menu_t where application_id = :A and menu_url = :U",
                new OracleParameter("A", app), new OracleParameter("U", path)));
            // The three checks below look for markers in the page HTML: a data-screen attribute,
            // at least one input, select or textarea carrying a name, and a data-route or
            // data-source whose value starts with "api/".
            string html = Host.OpenPage(Client(app), path);
            Assert.Contains("data-screen", html);
            Assert.Matches("<(input|select|textarea)[^>]+name=", html);
            Assert.Matches("data-(route|source)=\"api/", html);
        }

        /// <summary>
        /// The prefix plus the first 8 of the 32 hex digits of a new GUID, e.g. "GLP-" gives
        /// "GLP-3f2a9c1b". Names and keys made this way keep parallel or repeated runs from meeting
        /// each other's rows, and the cleanup deletes by them.
        /// </summary>
        static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// Blocks on the async calls. The body is read before the status check so that a non-200
        /// answer fails with its status code and its text in the message.
        /// </summary>
        static string Get(HttpClient http, string route)
        {
            var r = http.GetAsync(route).Result;
            string text = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, route + " answered " + (int)r.StatusCode + ": " + text);
            return text;
        }

        /// <summary>
        /// The generic save of a screen (api/DB/SaveDataSecure) with the hidden fields the page carries (encrypted table,
        /// child class, serial, duplicate and mandatory checks, date fields; "hidden" names another encrypted table field
        /// of the page) and the given columns; answers the column values as the save left them (its numbers put in).
        /// </summary>
        static JObject Save(HttpClient http, string page, string tableField, params string[] columns)
        {
            // Only hidden inputs written with type, name and value in that order and in double
            // quotes match the pattern below; of those, just the seven listed names are copied
            // into the body, HTML-decoded.
            string html = Host.OpenPage(http, page);
            var body = new Dictionary<string, object>();
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"(\\w+)\" value=\"([^\"]*)\""))
                if (new[] { "child_class", "snofield", "duplicate_name_field", "mandatory_check", "container_id", "datefields", "IncludeAuditCols" }.Contains(m.Groups[1].Value))
                    body[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // The table is read from the input named by tableField, hidden or not; if the page has
            // no such input the group is empty and TableName is sent empty.
            body["TableName"] = WebUtility.HtmlDecode(Regex.Match(html, "name=\"" + tableField + "\" value=\"([^\"]*)\"").Groups[1].Value);
            // For a second table of the page (e.g. PlanSetup's "MapTable") the main table's child
            // class and duplicate check are dropped and the first column becomes the serial field:
            // "PB_MAP_ID=" makes snofield "PB_MAP_ID".
            if (tableField != "TableName") { body.Remove("child_class"); body.Remove("duplicate_name_field"); body["snofield"] = columns[0].Split('=')[0]; }
            // Each column is "NAME=value" split at its first '=', so a value may itself hold '='
            // and "CLAIM_NO=" sends an empty value for the save to fill in. A column without '='
            // would send its whole text as both name and value.
            body["Columns"] = columns.Select(c => c.Split('=')[0]).ToArray();
            body["Values"] = columns.Select(c => c.Substring(c.IndexOf('=') + 1)).ToArray();
            // The answer carries the message and, under "data", a JSON string that is parsed a
            // second time to reach the columns and values as saved.
            var answer = JObject.Parse(Host.Post(http, "api/DB/SaveDataSecure", body));
            var saved = JObject.Parse((string)answer["data"]);
            // Columns and Values are paired by index into the result beside message and MaxValue,
            // so numbers the save assigned (claim number, year, registration number) are read as
            // result["CLAIM_NO"] and so on.
            var result = new JObject { ["message"] = answer["message"], ["MaxValue"] = saved["MaxValue"] };
            var cols = saved["Columns"].Select(c => (string)c).ToArray();
            var vals = saved["Values"].Select(v => (string)v).ToArray();
            for (int i = 0; i < cols.Length; i++) result[cols[i]] = vals[i];
            return result;
        }

        /// <summary>
        /// The JSON that a screen posts to a route (the data-body of its button, select or table bound to that route), with
        /// each {FIELD} filled as screen.js does from the page's hidden fields and the given field values (empty if none).
        /// </summary>
        internal static string Body(string html, string route, params string[] fields)
        {
            // All hidden inputs are taken here, not just the ones Save keeps, since a data-body
            // may name any of them.
            var values = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"(\\w+)\" value=\"([^\"]*)\""))
                values[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // Given fields are applied after the hidden ones, so a field the caller passes
            // replaces a hidden field of the same name; a later field of the same name replaces an
            // earlier one.
            foreach (string f in fields) values[f.Split('=')[0]] = f.Substring(f.IndexOf('=') + 1);
            // The route must match exactly (it is escaped), and the data-body must follow it
            // inside the same tag, in single quotes and after a space; [^>]*? stops at the end of
            // the tag.
            Match body = Regex.Match(html, "data-(?:route|source)=\"" + Regex.Escape(route) + "\"[^>]*? data-body='([^']*)'");
            Assert.True(body.Success, route + " has no data-body on the page");
            // Each {NAME} is replaced with its value as plain text, and names with no value become
            // empty: with POLICY_NO=GLP-1a2b3c4d, a template {"p7":"{POLICY_NO}","p9":"{X}"}
            // becomes {"p7":"GLP-1a2b3c4d","p9":""}.
            return Regex.Replace(WebUtility.HtmlDecode(body.Groups[1].Value), "\\{(\\w+)\\}", m => values.ContainsKey(m.Groups[1].Value) ? values[m.Groups[1].Value] : "");
        }

        /// <summary>
        /// A posted group life policy of the claims application with one insured member and one benefit, as document
        /// issuance leaves it (TK_DOC_HEADER_T, GLAS_DOC_INSURED_ITEMS_T, GLAS_DOC_BENEFIT_T, GLAS_DOC_INSURED_BENEFIT_T),
        /// cover around today; DropPolicy removes it.
        /// </summary>
        static void NewPolicy(string policyNo, string docNo, int benefit, decimal sumAssured)
        {
            // Cover runs from 200 days back to 165 days ahead, 365 days in all, so the event dates
            // the claims use (10 days back, or today) fall inside it.
            var from = new OracleParameter("F", DateTime.Today.AddDays(-200));
            var to = new OracleParameter("T", DateTime.Today.AddDays(165));
            // Header of the posted document: master_ref_no and gdh_doc_reference_no both carry the
            // policy number the screens search by, posting_tag is 'Y', issue count and endorsement
            // are 0, and party 501 is the POLICY_HOLDER the claim saves send. Each placeholder
            // gets its own parameter even when a value repeats (P and P2, F and F2), so the list
            // matches the placeholders one for one, in order.
            Db.Execute("insert into tk_doc_header_t (org_id, branch_id, application_id, product_code, sub_product_code, takaful_type, document_type, document_no, " +
                "document_year, record_type, issue_count, endorsement_no, master_ref_no, gdh_doc_reference_no, gdh_comm_date, gdh_expiry_date, gdh_issue_date, pps_party_code, posting_tag) " +
                "values (1, 1, 30, '1', '101', 'D', 'P', :D, '2026', 'O', 0, 0, :P, :P2, :F, :T, :F2, 501, 'Y')",
                new OracleParameter("D", docNo), new OracleParameter("P", policyNo), new OracleParameter("P2", policyNo), from, to, new OracleParameter("F2", DateTime.Today.AddDays(-200)));
            // One insured member, item 1, effective from the start of cover; the claims refer to
            // it as INSURED_ID=1.
            Db.Execute("insert into glas_doc_insured_items_t (org_id, branch_id, application_id, product_code, sub_product_code, takaful_type, document_type, document_no, " +
                "document_year, record_type, issue_count, endorsement_no, item_no, first_name, last_name, effective_date, item_type) " +
                "values (1, 1, '30', '1', '101', 'D', 'P', :D, '2026', 'O', '0', 0, 1, 'Amir', 'Khan', :F, 'N')",
                new OracleParameter("D", docNo), new OracleParameter("F", DateTime.Today.AddDays(-200)));
            // The document's single benefit, whose code the caller chooses; the claim tests use
            // code 1.
            Db.Execute("insert into glas_doc_benefit_t (org_id, branch_id, application_id, product_code, sub_product_code, takaful_type, document_type, document_no, " +
                "document_year, record_type, issue_count, endorsement_no, benefit_code) values (1, 1, '30', '1', 101, 'D', 'P', :D, '2026', 'O', '0', '0', :B)",
                new OracleParameter("D", docNo), new OracleParameter("B", benefit));
            // The member's cover under that benefit; this sum assured is what the intimation later
            // takes as the benefit's claim amount.
            Db.Execute("insert into glas_doc_insured_benefit_t (org_id, branch_id, application_id, product_code, sub_product_code, takaful_type, document_type, document_no, " +
                "document_year, record_type, issue_count, endorsement_no, item_no, benefit_code, sum_assured) " +
                "values (1, 1, '30', '1', 101, 'D', 'P', :D, '2026', 'O', '0', '0', 1, :B, :S)",
                new OracleParameter("D", docNo), new OracleParameter("B", benefit), new OracleParameter("S", sumAssured));
        }

        static void DropPolicy(string docNo)
        {
            // Deletes by application '30' and document number from the four tables NewPolicy fills
            // and the underwriting copy the first claim test adds; tables with no matching row are
            // simply left as they are.
            foreach (var table in new[] { "tk_doc_header_t", "glas_doc_insured_items_t", "glas_doc_benefit_t", "glas_doc_insured_benefit_t", "glas_doc_insured_benefit_uw_t" })
                Db.Execute("delete from " + table + " where application_id = '30' and document_no = :D", new OracleParameter("D", docNo));
        }

        /// <summary>
        /// Deletes the claims registered against the policy in the application and product, by their numbers: the registration
        /// with its requested benefits, and the intimation with its benefits, reserve, assessments, their history and settlement.
        /// </summary>
        static void DropClaims(string app, string product, string policy)
        {
            // Common filter for every claim table: org 1, branch 1, the application and the sub
            // product, with the claim's own key appended per statement.
            const string claim = " where org_id = 1 and branch_id = 1 and application_id = :A and sub_product_code = :S";
            // Builds new parameter objects on each call, so each query gets its own and no
            // parameter object is shared between commands.
            Func<OracleParameter[]> ps = () => new[] { new OracleParameter("A", app), new OracleParameter("S", product), new OracleParameter("P", policy) };
            // Claim number and year come back as text and are cast to string. Within each claim
            // the request benefits are deleted before the registration row.
            foreach (DataRow r in Db.Query("select claim_no, claim_year from claim_registration_t" + claim + " and policy_no = :P", ps()).Rows)
                foreach (var table in new[] { "tk_claim_request_benefits_t", "claim_registration_t" })
                    Db.Execute("delete from " + table + claim + " and claim_no = :N and claim_year = :Y", new OracleParameter("A", app), new OracleParameter("S", product),
                        new OracleParameter("N", (string)r[0]), new OracleParameter("Y", (string)r[1]));
            // For each intimation of the policy, its detail tables are cleared in the listed order
            // and the intimation row itself last.
            foreach (DataRow r in Db.Query("select claim_no, claim_year from tk_claim_intimation_t" + claim + " and policy_no = :P", ps()).Rows)
            {
                foreach (var table in new[] { "tk_claim_benefits_t", "tk_claim_assessment_t", "tk_claim_assessment_history_t", "tk_claim_settlement_t", "tk_gh_assessment_sub_benefit", "tk_claim_intimation_t" })
                    Db.Execute("delete from " + table + claim + " and claim_no = :N and claim_year = :Y", new OracleParameter("A", app), new OracleParameter("S", product),
                        new OracleParameter("N", (string)r[0]), new OracleParameter("Y", (string)r[1]));
                // the reserve carries the claim's number and no year
                Db.Execute("delete from tk_claim_reserve_t" + claim + " and claim_no = :N", new OracleParameter("A", app), new OracleParameter("S", product),
                    new OracleParameter("N", (string)r[0]));
            }
        }

        /// <summary>
        /// ClaimEntity: a claim registered on the claim registration screen against a posted policy with no earlier claim
        /// (the screen's policy list, claim and reference numbers from the setup), the benefit its loss lists saved,
        /// transferred to intimation, and assessed from the processing screen's button, each with the JSON the screen
        /// posts: the processing list shows the claim, and the assessment list its approved status and amount.
        /// </summary>
        [Fact]
        public void Claim_is_registered_against_a_policy_processed_and_shows_status_and_amounts()
        {
            // The two cleanup actions go in before the policy is inserted, so they run even if an
            // assertion fails; the claims are removed before the policy.
            var http = Client(Claims);
            string policy = Unique("GLP-"), doc = Db.FreeDocNo("tk_doc_header_t");
            undo.Then(() => DropPolicy(doc));
            undo.Then(() => DropClaims("30", "101", policy));
            NewPolicy(policy, doc, 1, 20000);
            // Dates are posted as dd/MM/yyyy, the format the screens send: the event 10 days back
            // and the report 2 days back, both inside the policy's cover.
            string ev = DateTime.Today.AddDays(-10).ToString("dd/MM/yyyy"), rep = DateTime.Today.AddDays(-2).ToString("dd/MM/yyyy");
            string page = Host.OpenPage(http, "ClaimEntity/ClaimRegistration.aspx");
            // What a user has picked on the screen so far; Body fills the {FIELD} slots of each
            // route's template from these, and fields are added as the claim moves on.
            var fields = new List<string> { "APPLICATION_ID=30", "SUB_PRODUCT_CODE=101", "POLICY_HOLDER=501", "EVENT_DATE=" + ev, "INSURED_ID=1", "LOSS_TYPE=1", "LOSS_NATURE=N", "POLICY_NO=" + policy };
            // The screen's policy list for these picks must hold this policy exactly once; Single
            // fails on none or two.
            var chosen = JArray.Parse(Host.Post(http, "api/ClaimEntity/GetPolicyNumber", Body(page, "api/ClaimEntity/GetPolicyNumber", fields.ToArray())))
                .Single(p => (string)p["MASTER_REF_NO"] == policy);
            // The endorsement and issue count come from the chosen policy row, as picking it on
            // the screen would set them.
            fields.AddRange(new[] { "ENDORSEMENT_NO=" + (string)chosen["ENDORSEMENT_NO"], "ISSUE_COUNT=" + (string)chosen["ISSUE_COUNT"] });
            // Claim number, year and registration number go in empty so the generic save fills
            // them; they are read back from the result below. The initial amount, 25000, is above
            // the 20000 sum assured.
            var claim = Save(http, "ClaimEntity/ClaimRegistration.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=30", "SUB_PRODUCT_CODE=101",
                "CLAIM_NO=", "CLAIM_YEAR=", "CLAIM_REGISTRATION_NO=", "POLICY_NO=" + policy, "POLICY_HOLDER=501", "ENDORSEMENT_NO=" + (string)chosen["ENDORSEMENT_NO"], "INSURED_ID=1",
                "EVENT_DATE=" + ev, "REPORTING_DATE=" + rep, "LOSS_TYPE=1", "LOSS_NATURE=N", "INITIAL_CLAIM_AMOUNT=25000");
            Assert.Equal("Record Saved Successfully", (string)claim["message"]);
            string no = (string)claim["CLAIM_NO"], year = (string)claim["CLAIM_YEAR"], reg = (string)claim["CLAIM_REGISTRATION_NO"];
            // The registration number the save generated carries the "CLM-" prefix.
            Assert.StartsWith("CLM-", reg);
            Assert.Contains(reg, Host.Post(http, "api/ClaimRegistration/GetLookUp", new { o = "1", p1 = "1", p2 = "101", p3 = "30", p7 = policy }));
            // The benefit list for the claimed member and loss holds exactly the one benefit
            // NewPolicy gave the document.
            var benefit = JArray.Parse(Host.Post(http, "api/ClaimRegistration/GetBenefitDetail", Body(page, "api/ClaimRegistration/GetBenefitDetail", fields.ToArray()))).Single();
            Assert.Equal("Death benefit", (string)benefit["BENEFIT_DESC"]);

            string code = (string)benefit["BENEFIT_CODE"];
            // From here the templates also need the claim's key and the chosen benefit code.
            fields.AddRange(new[] { "CLAIM_NO=" + no, "CLAIM_YEAR=" + year, "BENEFIT_CODE=" + code });
            Assert.Contains("Claim Benefit(s) saved successfully.", Host.Post(http, "api/ClaimRegistration/SaveClaimRequestBenefits/",
                Body(page, "api/ClaimRegistration/SaveClaimRequestBenefits/", fields.ToArray())));
            Assert.Contains("Transferred to Claim Intimation Successfully", Host.Post(http, "api/ClaimRegistration/SaveClaimIntimation/",
                Body(page, "api/ClaimRegistration/SaveClaimIntimation/", fields.ToArray())));

            // The processing list by policy holds exactly one intimation, pending ("P"), pointing
            // back to the registration number. Its claim number and year are read from the
            // intimation and used from then on.
            var processing = JArray.Parse(Host.Post(http, "api/ClaimProcessing/GetLookUp", new { o = "1", a = "30", p1 = "1", p2 = "101", p6 = policy }));
            var intimation = processing.Single();
            Assert.Equal("P", (string)intimation["CLAIM_STATUS"]);
            Assert.Equal(reg, (string)intimation["CLAIM_REQUEST_NO"]);
            string claimNo = (string)intimation["CLAIM_NO"], claimYear = (string)intimation["CLAIM_YEAR"];
            // The intimated benefit's claim amount is 20000, the member's sum assured from
            // NewPolicy, not the 25000 entered on the registration.
            Assert.Equal("20000", Db.Scalar("select claim_amount from tk_claim_benefits_t where claim_no = :C and claim_year = :Y and application_id = 30 and sub_product_code = 101",
                new OracleParameter("C", claimNo), new OracleParameter("Y", claimYear)));
            // Updates the intimation through the generic update route; ExtraClause carries the
            // where clause that picks this claim's row, and the remark is then read back from the
            // table.
            Assert.Equal("Record Updated Successfully", HcmTests.Save(http, "ClaimEntity/ClaimProcessing.aspx", "api/DB/UpdateDataSecure", new[] { "ORG_ID=1", "BRANCH_ID=1",
                "APPLICATION_ID=30", "SUB_PRODUCT_CODE=101", "CLAIM_NO=" + claimNo, "CLAIM_YEAR=" + claimYear, "POLICY_NO=" + policy, "INSURED_ID=1", "EVENT_DATE=" + ev,
                "REPORTING_DATE=" + rep, "LOSS_TYPE=1", "LOSS_NATURE=N", "TOTAL_DAYS=", "REMARKS=Checked" }, new Dictionary<string, string> { { "ExtraClause",
                "where CLAIM_NO=" + claimNo + " and CLAIM_YEAR=" + claimYear + " and ORG_ID=1 and BRANCH_ID=1 and SUB_PRODUCT_CODE=101" } }));
            Assert.Equal("Checked", Db.Scalar("select remarks from tk_claim_intimation_t where claim_no = :C and claim_year = :Y and application_id = 30 and sub_product_code = '101'",
                new OracleParameter("C", claimNo), new OracleParameter("Y", claimYear)));

            // The assessment posted through the processing screen's template answers "1": 18000 of
            // the 20000 approved, all of it as retention, with no quota share or excess.
            Assert.Equal("1", Host.Post(http, "api/ClaimEntity/SaveAssessment", Body(Host.OpenPage(http, "ClaimEntity/ClaimProcessing.aspx"), "api/ClaimEntity/SaveAssessment",
                "APPLICATION_ID=30", "SUB_PRODUCT_CODE=101", "CLAIM_NO=" + claimNo, "CLAIM_YEAR=" + claimYear, "POLICY_NO=" + policy, "INSURED_ID=1", "BENEFIT_CODE=" + code,
                "ASSESSMENT_DATE=" + DateTime.Today.ToString("dd/MM/yyyy"), "ASSESSMENT_AMOUNT=18000", "ASSESSMENT_STATUS=A", "NOTES=approved",
                "RETENTION_CLAIM_AMOUNT=18000", "QUOTA_SHARE_SA=0", "QUOTA_SHARE_AMOUNT=0", "EXCESS_AMOUNT=0")));
            // Status "A" is shown as "Approved", and the claim amount reads 18000, the assessed
            // figure.
            var assessment = JArray.Parse(Host.Post(http, "api/ClaimEntity/GetClaimAssessment", new { o = "1", a = "30", b = "1", p1 = "101", p2 = claimNo, p3 = code, p4 = claimYear })).Single();
            Assert.Equal("A", (string)assessment["ASSESSMENT_STATUS"]);
            Assert.Equal("Approved", (string)assessment["STATUS"]);
            Assert.Equal(18000m, (decimal)assessment["ASSESSMENT_AMOUNT"]);
            Assert.Equal(18000m, (decimal)assessment["CLAIM_AMOUNT"]);
            // The IL processing routes read the same group claim: its assessment is approved and
            // the benefit's status has become "A".
            var il = JArray.Parse(Host.Post(http, "api/ILClaimProcessing/GetILClaimAssessment", new { o = "1", a = "30", b = "1", p1 = "101", p2 = claimNo, p3 = code, p4 = claimYear })).Single();
            Assert.Equal("Approved", (string)il["STATUS"]);
            var ilBenefit = JArray.Parse(Get(http, "api/ILClaimProcessing/CustomQueryForBenefit?o=1&a=30&b=1&p1=101&p2=" + claimNo + "&p3=" + claimYear)).Single();
            Assert.Equal("A", (string)ilBenefit["CLAIM_BENEFIT_STATUS"]);
            // The claim history for the policy and insured lists only this claim.
            var history = JArray.Parse(Host.Post(http, "api/ClaimProcessing/GetClaimHistoryData", new { o = "1", p1 = "1", p2 = "101", p3 = policy, p4 = "1", p5 = "30" }));
            Assert.Equal(claimNo, (string)history.Single()["CLAIM_NO"]);
            // the benefit's waiting period is read for the document's year
            Db.Execute("update glas_doc_benefit_t set waiting_period_days = 30 where application_id = '30' and document_no = :D", new OracleParameter("D", doc));
            // p1 to p9 carry the same values, in the same order, as NewPolicy's key columns from
            // product_code to endorsement_no; only the document number changes from policy to
            // policy.
            var waiting = JArray.Parse(Host.Post(http, "api/ClaimEntity/GetBenefitCompensationData", new { o = "1", a = "30", b = "1", p1 = "1", p2 = "101",
                p3 = "D", p4 = "P", p5 = doc, p6 = "O", p7 = "2026", p8 = "0", p9 = "0", p10 = "1" })).Single();
            Assert.Equal(30m, (decimal)waiting["WAITING_PERIOD_DAYS"]);
            // the insured's benefits, as issued and as underwritten, are read by the document's key: a document number with a stray apostrophe finds none
            Db.Execute("insert into glas_doc_insured_benefit_uw_t (org_id, branch_id, application_id, product_code, sub_product_code, takaful_type, document_type, document_no, " +
                "document_year, record_type, issue_count, endorsement_no, item_no, benefit_code, sum_assured) select org_id, branch_id, application_id, product_code, " +
                "sub_product_code, takaful_type, document_type, document_no, document_year, record_type, issue_count, endorsement_no, item_no, benefit_code, sum_assured " +
                "from glas_doc_insured_benefit_t where application_id = '30' and document_no = :D", new OracleParameter("D", doc));
            foreach (var route in new[] { "api/ClaimEntity/GetInsuredBenefits", "api/ClaimEntity/GetInsuredBenefitsUW" })
            {
                var insured = JArray.Parse(Host.Post(http, route, new { o = "1", a = "30", b = "1", p1 = "1", p2 = "101", p3 = "D", p4 = "P", p5 = doc, p6 = "O", p7 = "2026",
                    p8 = "0", p9 = "0", p10 = "1" })).Single();
                // Both routes answer the benefit's description and the 20000 sum assured set by
                // NewPolicy.
                Assert.Equal("Death benefit", (string)insured["BENEFIT_DESC"]);
                Assert.Equal(20000m, (decimal)insured["SUM_ASSURED"]);
                // The answer must be the exact text "[]": the altered key matches no row and the
                // route answers an empty list.
                Assert.Equal("[]", Host.Post(http, route, new { o = "1", a = "30", b = "1", p1 = "1", p2 = "101", p3 = "D", p4 = "P", p5 = doc + "'", p6 = "O", p7 = "2026",
                    p8 = "0", p9 = "0", p10 = "1" }));
            }
            // so are the insured's underwriting decision and the policy's exclusions; the sub benefits saved on an assessment are read by the claim's number
            Assert.Equal("Amir", (string)JArray.Parse(Host.Post(http, "api/ClaimEntity/GetUnderwritingDecision", new { o = "1", a = "30", b = "1", p1 = "1", p2 = "101", p3 = "D",
                p4 = "P", p5 = doc, p6 = "O", p7 = "2026", p8 = "0", p9 = "0", p10 = "1" })).Single()["FIRST_NAME"]);
            // GetDocExclusionMapping is checked only with the altered key, which must answer an
            // empty list like the underwriting route.
            foreach (var route in new[] { "api/ClaimEntity/GetUnderwritingDecision", "api/ClaimEntity/GetDocExclusionMapping" })
                Assert.Equal("[]", Host.Post(http, route, new { o = "1", a = "30", b = "1", p1 = "1", p2 = "101", p3 = "D", p4 = "P", p5 = doc + "'", p6 = "O", p7 = "2026",
                    p8 = "0", p9 = "0", p10 = "1" }));
            // The same object saves the sub benefits and then serves as the query that reads them
            // back; it holds one sub benefit, code 2, claimed at 1000 and approved at 900.
            var sub = new { OrgId = 1, BranchId = 1, AppId = 30, SubProductCode = "101", ClaimNo = claimNo, CLAIM_YEAR = claimYear, BENEFIT_CODE = code, ASSESSMENT_ID = 1,
                SelectedBenefitList = new[] { new { BENEFIT_CODE = 2, TotalDays = 3, ClaimAmount = 1000, ApprovedAmount = 900 } } };
            // Host.Message takes the message out of the answer; the text is compared exactly as
            // the route writes it.
            Assert.Equal("Sub Benefits saved successfuly", Host.Message(Host.Post(http, "api/ClaimProcessing/SaveClaimSubBenefitsAssessments", sub)));
            Assert.Equal(900m, (decimal)JArray.Parse(Host.Post(http, "api/ClaimProcessing/GetSaveClaimBenefits", sub)).Single()["APPROVED_AMOUNT"]);
            // The same query with a quote appended to the claim number must answer an empty list.
            Assert.Equal("[]", Host.Post(http, "api/ClaimProcessing/GetSaveClaimBenefits", new { OrgId = 1, BranchId = 1, AppId = 30, SubProductCode = "101",
                ClaimNo = claimNo + "'", CLAIM_YEAR = claimYear, BENEFIT_CODE = code, ASSESSMENT_ID = 1 }));
        }

        /// <summary>
        /// ClaimEntity: the claimed member endorsed (endorsement 1) with no benefit rows of its own after the claim's benefit was
        /// saved: the claim is transferred to intimation, its benefit at nil (no insured benefit on the endorsement), not failed.
        /// </summary>
        [Fact]
        public void Claim_of_a_member_endorsed_without_benefits_is_transferred_to_intimation()
        {
            // Same set-up as the first claim test, but the claim is saved with endorsement 0
            // directly instead of being picked from the policy list.
            var http = Client(Claims);
            string policy = Unique("GLP-"), doc = Db.FreeDocNo("tk_doc_header_t"), ev = DateTime.Today.AddDays(-10).ToString("dd/MM/yyyy");
            undo.Then(() => DropPolicy(doc));
            undo.Then(() => DropClaims("30", "101", policy));
            NewPolicy(policy, doc, 1, 20000);
            var claim = Save(http, "ClaimEntity/ClaimRegistration.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=30", "SUB_PRODUCT_CODE=101",
                "CLAIM_NO=", "CLAIM_YEAR=", "CLAIM_REGISTRATION_NO=", "POLICY_NO=" + policy, "POLICY_HOLDER=501", "ENDORSEMENT_NO=0", "INSURED_ID=1",
                "EVENT_DATE=" + ev, "REPORTING_DATE=" + ev, "LOSS_TYPE=1", "LOSS_NATURE=N", "INITIAL_CLAIM_AMOUNT=25000");
            string page = Host.OpenPage(http, "ClaimEntity/ClaimRegistration.aspx");
            // Benefit code 1 is the one NewPolicy gave the document; the claim's key comes from
            // the save's result.
            string[] fields = { "APPLICATION_ID=30", "SUB_PRODUCT_CODE=101", "POLICY_NO=" + policy, "INSURED_ID=1", "EVENT_DATE=" + ev, "BENEFIT_CODE=1",
                "CLAIM_NO=" + (string)claim["CLAIM_NO"], "CLAIM_YEAR=" + (string)claim["CLAIM_YEAR"] };
            // The benefit is saved while only endorsement 0 exists, so it is found under the
            // member's original cover.
            Assert.Contains("Claim Benefit(s) saved successfully.", Host.Post(http, "api/ClaimRegistration/SaveClaimRequestBenefits/",
                Body(page, "api/ClaimRegistration/SaveClaimRequestBenefits/", fields)));
            // Adds endorsement 1 of the same document as record type 'P', a copy of the header
            // with everything else unchanged.
            Db.Execute("insert into tk_doc_header_t (org_id, branch_id, application_id, product_code, sub_product_code, takaful_type, document_type, document_no, document_year, " +
                "record_type, issue_count, endorsement_no, master_ref_no, gdh_doc_reference_no, gdh_comm_date, gdh_expiry_date, gdh_issue_date, pps_party_code, posting_tag) " +
                "select org_id, branch_id, application_id, product_code, sub_product_code, takaful_type, document_type, document_no, document_year, 'P', issue_count, 1, " +
                "master_ref_no, gdh_doc_reference_no, gdh_comm_date, gdh_expiry_date, gdh_issue_date, pps_party_code, posting_tag from tk_doc_header_t where application_id = 30 and document_no = :D",
                new OracleParameter("D", doc));
            // Copies the insured member onto endorsement 1 as well, but no benefit rows: the
            // endorsement has the member with no benefit under it.
            Db.Execute("insert into glas_doc_insured_items_t (org_id, branch_id, application_id, product_code, sub_product_code, takaful_type, document_type, document_no, " +
                "document_year, record_type, issue_count, endorsement_no, item_no, first_name, last_name, effective_date, item_type) select org_id, branch_id, application_id, " +
                "product_code, sub_product_code, takaful_type, document_type, document_no, document_year, 'P', issue_count, 1, item_no, first_name, last_name, effective_date, " +
                "item_type from glas_doc_insured_items_t where application_id = '30' and document_no = :D", new OracleParameter("D", doc));
            // The transfer must still succeed against the endorsed member.
            Assert.Contains("Transferred to Claim Intimation Successfully", Host.Post(http, "api/ClaimRegistration/SaveClaimIntimation/",
                Body(page, "api/ClaimRegistration/SaveClaimIntimation/", fields)));
            // The intimated benefit's claim amount is "0"; the subquery finds the claim number
            // through the policy's single intimation.
            Assert.Equal("0", Db.Scalar("select claim_amount from tk_claim_benefits_t where application_id = 30 and sub_product_code = 101 and claim_no = (select claim_no " +
                "from tk_claim_intimation_t where application_id = 30 and sub_product_code = '101' and policy_no = :P)", new OracleParameter("P", policy)));
        }

        /// <summary>The IL claim's policy is carried from a proposal, numbered as IlasChainTests numbers its own: so it shares their collection.</summary>
        [Collection("Individual life proposals")]
        public class IndividualLife
        {
            /// <summary>
            /// ILClaim: a proposal carried to a posted individual life policy of plan 1301 (in force, as the posting leaves it)
            /// is picked from the IL claim registration screen's policy list for today's event, claimed there (its benefit list,
            /// for a death loss, shows the plan's basic benefit), listed, transferred to intimation (the benefit's claim amount
            /// from the rider), assessed on the IL processing screen: the processing list shows the claim in process, its
            /// benefit approved and the assessment its status and amount.
            /// </summary>
            [Fact]
            public void IL_claim_is_registered_against_a_posted_policy_processed_and_shows_status_and_amounts()
            {
                // This class has no Cleanup of its own; the finally block below removes what the
                // test makes.
                var http = Client(Claims);
                // The chain policy supplies the document number, client, key text and Clean used
                // below.
                var pol = new IlasOtherTests.ChainPolicy();
                // Stays null until the policy is found, so the finally block drops claims only
                // when there is a policy number to drop them by.
                string policy = null;
                try
                {
                    // Today's date is the event date, and the screen lists policies in force on
                    // it; the row with the chain's document number gives the policy number
                    // (MASTER_REF_NO).
                    string html = Host.OpenPage(http, "ILClaim/ILClaimRegistration.aspx"), today = DateTime.Today.ToString("dd/MM/yyyy");
                    policy = (string)JArray.Parse(Host.Post(http, "api/ILClaimRegistration/GetPolicyAgainstEventDate", Body(html,
                        "api/ILClaimRegistration/GetPolicyAgainstEventDate", "APPLICATION_ID=13", "EVENT_DATE=" + today))).Single(r => (string)r["DOCUMENT_NO"] == pol.DocNo)["MASTER_REF_NO"];
                    // "Insured of the policy", then a click on the insured's row: screen.js fills each field of the page that the row names.
                    var chosen = new List<string> { "APPLICATION_ID=13", "EVENT_DATE=" + today, "POLICY_NO=" + policy };
                    // Exactly one insured is expected for the policy.
                    var insured = (JObject)JArray.Parse(Host.Post(http, "api/ILClaimRegistration/GetCNICAgainstPolicy", Body(html, "api/ILClaimRegistration/GetCNICAgainstPolicy",
                        chosen.ToArray()))).Single();
                    // Copies each cell of the insured row into the field of the same name on the
                    // page, ignoring case, as the row click does: a cell named insured_id fills
                    // INSURED_ID. Fields the row does not name are left as they are.
                    foreach (Match f in Regex.Matches(html, "<(?:input|select)[^>]* name=\"(\\w+)\""))
                    {
                        var cell = insured.Properties().FirstOrDefault(c => string.Equals(c.Name, f.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                        if (cell != null) chosen.Add(f.Groups[1].Value + "=" + (string)cell.Value);
                    }
                    // The loss codes the group claim tests use as well.
                    chosen.AddRange(new[] { "LOSS_TYPE=1", "LOSS_NATURE=N" });
                    // For this loss the plan's benefit list holds exactly one benefit, its basic
                    // death benefit.
                    var planBenefit = JArray.Parse(Host.Post(http, "api/ILClaimRegistration/GetILBenefits", Body(html, "api/ILClaimRegistration/GetILBenefits", chosen.ToArray()))).Single();
                    Assert.Equal("Basic death benefit", (string)planBenefit["BENEFIT_DESC"]);

                    // As in the group claims, the key and registration number go in empty for the
                    // save to fill; the policy holder is the chain's client and the initial amount
                    // is 250000.
                    var claim = Save(http, "ILClaim/ILClaimRegistration.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=13", "SUB_PRODUCT_CODE=1301",
                        "CLAIM_NO=", "CLAIM_YEAR=", "CLAIM_REGISTRATION_NO=", "POLICY_NO=" + policy, "POLICY_HOLDER=" + pol.Client, "INSURED_ID=1", "EVENT_DATE=" + today,
                        "REPORTING_DATE=" + today, "LOSS_TYPE=1", "LOSS_NATURE=N", "INITIAL_CLAIM_AMOUNT=250000");
                    Assert.Equal("Record Saved Successfully", (string)claim["message"]);
                    string no = (string)claim["CLAIM_NO"], year = (string)claim["CLAIM_YEAR"];
                    // The IL lookup by claim number and year must list this claim under its
                    // policy.
                    Assert.Equal(policy, (string)JArray.Parse(Host.Post(http, "api/ILClaimRegistration/GetILClaimLookUp", new { o = "1", b = "1", a = "13", p2 = "1301", p3 = no, p4 = year })).Single()["POLICY_NO"]);
                    // The transfer gets the claim's key and the benefit picked from the plan's
                    // list, not the screen's template.
                    Assert.Contains("Transferred to Claim Intimation Successfully", Host.Post(http, "api/ILClaimRegistration/SaveILClaimIntimation",
                        new { OrgId = 1, BranchId = 1, AppId = 13, SubProductCode = "1301", ClaimNo = no, CLAIM_YEAR = year, SelectedBenefitList = new[] { new { BENEFIT_CODE = (string)planBenefit["BENEFIT_CODE"] } } }));

                    // The processing list for plan 1301 is filtered to this policy; the claim
                    // shows as "IP".
                    var intimation = JArray.Parse(Host.Post(http, "api/ILClaimProcessing/GetILClaimProcessingLookUp", new { o = "1", b = "1", a = "13", p2 = "1301" })).Single(r => (string)r["POLICY_NO"] == policy);
                    Assert.Equal("IP", (string)intimation["CLAIM_STATUS"]);
                    string claimNo = (string)intimation["CLAIM_NO"], claimYear = (string)intimation["CLAIM_YEAR"];
                    // Before assessment the benefit carries the 250000 claimed and status "P".
                    var benefit = JArray.Parse(Get(http, "api/ILClaimProcessing/CustomQueryForBenefit?o=1&a=13&b=1&p1=1301&p2=" + claimNo + "&p3=" + claimYear)).Single();
                    Assert.Equal(250000m, (decimal)benefit["CLAIM_AMOUNT"]);
                    Assert.Equal("P", (string)benefit["CLAIM_BENEFIT_STATUS"]);

                    // The assessment approves 240000 of the 250000 and is tied to the policy
                    // document by the chain's key text; the route answers "1".
                    Assert.Equal("1", Host.Post(http, "api/ILClaimProcessing/SaveAssessment", new
                    {
                        OrgId = 1, BranchId = 1, AppId = 13, SubProductCode = "1301", ClaimNo = claimNo, CLAIM_YEAR = claimYear, PolicyNo = policy, BENEFIT_CODE = 1,
                        ASSESSMENT_DATE = today, ASSESSMENT_AMOUNT = 240000, ASSESSMENT_STATUS = "A", NOTES = "approved", DOC_REFERENCE_KEY = pol.KeyText
                    }));
                    // Benefit code "1" is the code the assessment was saved under.
                    var assessment = JArray.Parse(Host.Post(http, "api/ILClaimProcessing/GetILClaimAssessment", new { o = "1", a = "13", b = "1", p1 = "1301", p2 = claimNo, p3 = "1", p4 = claimYear })).Single();
                    Assert.Equal("Approved", (string)assessment["STATUS"]);
                    Assert.Equal(240000m, (decimal)assessment["ASSESSMENT_AMOUNT"]);
                    Assert.Equal("A", (string)JArray.Parse(Get(http, "api/ILClaimProcessing/CustomQueryForBenefit?o=1&a=13&b=1&p1=1301&p2=" + claimNo + "&p3=" + claimYear)).Single()["CLAIM_BENEFIT_STATUS"]);
                }
                finally
                {
                    // Claims go before the policy they refer to.
                    if (policy != null) DropClaims("13", "1301", policy);
                    pol.Clean();
                }
            }
        }

        /// <summary>
        /// A claim's document uploaded on the insured's claim documents screen is read back by its download route, and
        /// the claim live upload utility stores a claim attachment; its required attachments list answers.
        /// </summary>
        [Fact]
        public void Claim_documents_are_uploaded_and_read_back()
        {
            var http = Client(Claims);
            // The claim number is "9" followed by 8 hex digits; the content starts with a PDF
            // header and carries the claim number, so the download can be compared byte for byte.
            string claimNo = Unique("9"), content = "%PDF-1.4 claim " + claimNo;
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(Encoding.ASCII.GetBytes(content)), "file", "form.pdf");
            // The claim number and "1" travel in the route's path; the file goes in the "file"
            // part under the name the download asks for.
            Assert.Contains("Uploaded Successfully", http.PostAsync("api/ClaimEntity/" + claimNo + "/1/UploadAttachment", form).Result.Content.ReadAsStringAsync().Result);
            Assert.Equal(content, Get(http, "api/ClaimEntity/DownloadRequiredAttachment?FileName=form.pdf&ClaimNo=" + claimNo));
            var live = new MultipartFormDataContent();
            // The live utility reads the claim's number (p1) and year (p2) from the UploadDataObj
            // part as JSON.
            live.Add(new StringContent("{\"p1\":\"" + claimNo + "\",\"p2\":\"2026\"}"), "UploadDataObj");
            live.Add(new ByteArrayContent(Encoding.ASCII.GetBytes(content)), "file", "live.pdf");
            Assert.Contains("Claim Attachment Uploaded Successfully", http.PostAsync("api/Attachment/Upload/ClaimIntimationAttachment", live).Result.Content.ReadAsStringAsync().Result);
            // The claim has no required attachments listed, so the list answers empty.
            Assert.Equal("[]", Host.Post(http, "api/ClaimEntity/CustomQueryRequiredAttachment", new { o = "1", a = "30", p1 = claimNo, p2 = "2026" }));
        }

        /// <summary>RiskManagement: a value set and one of its values are saved and listed.</summary>
        [Fact]
        public void Risk_value_set_and_its_value_are_saved_and_listed()
        {
            var http = Client(Claims);
            // Both descriptions are unique, so the cleanup can delete by description alone.
            string set = Unique("Risk level "), value = Unique("High ");
            undo.Then(() => Db.Execute("delete from pf_valuesets_t where valueset_desc = :S", new OracleParameter("S", set)));
            undo.Then(() => Db.Execute("delete from pf_valueset_values_t where value_desc = :V", new OracleParameter("V", value)));
            // VALUESET_ID 0 saves a new value set; its id is then found by description in the full
            // list.
            Assert.Contains("Saved Successfully", Host.Post(http, "api/RiskManagement/SaveValueSet", new { VALUESET_ID = 0, VALUESET_DESC = set, ACTIVE = "Y" }));
            // The id comes back as a JSON number and is turned into text for the next body and the
            // route path.
            string id = ((int)JArray.Parse(Get(http, "api/RiskManagement/GetValueSetDataAll")).Single(v => (string)v["VALUESET_DESC"] == set)["VALUESET_ID"]).ToString();
            // The value is tied to the new set by its id and scored 5.
            Assert.Contains("Saved Successfully", Host.Post(http, "api/RiskManagement/SaveValueSetValue", new { VALUE_ID = 0, VALUESET_ID = id, VALUE_DESC = value, VALUE_SCORE = 5, ACTIVE = "Y" }));
            Assert.Contains(value, Get(http, "api/RiskManagement/" + id + "/GetValueSetValueDataAll"));
        }

        /// <summary>A claim without its event date gets the code's own message.</summary>
        [Fact]
        public void Claim_without_event_date_shows_the_codes_message()
        {
            // A policy number that no policy carries; cleanup is registered anyway, so a claim
            // saved against it would still be removed.
            string policy = Unique("GLP-");
            undo.Then(() => DropClaims("30", "101", policy));
            // EVENT_DATE is sent empty while everything else the save checks is present, so the
            // event date check is the one that answers.
            var claim = Save(Client(Claims), "ClaimEntity/ClaimRegistration.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=30",
                "SUB_PRODUCT_CODE=101", "CLAIM_NO=", "CLAIM_YEAR=", "POLICY_NO=" + policy, "INSURED_ID=1", "EVENT_DATE=",
                "REPORTING_DATE=" + DateTime.Today.ToString("dd/MM/yyyy"), "LOSS_TYPE=1");
            Assert.Equal("Please Enter Event Date", (string)claim["message"]);
        }

        /// <summary>
        /// AML: the UN list loaded from the copy set in the settings (a local page holding two entries, an individual
        /// and an entity), then a name screened on the list selection screen: the UN list counts one match and the
        /// others none, the UN search shows the matching entry (found by its alias too), and the entity type filter the other.
        /// </summary>
        [Fact]
        public void Name_screened_against_a_list_with_two_entries_shows_the_match()
        {
            var http = Client(Aml);
            // The load route is posted an empty JSON object and answers its own text on success.
            Assert.Contains("XML Converted SuccessFully!", Host.Post(http, "api/ParseUNList", "{}"));
            // The count is over the whole table, so it is 2 only if the load leaves just the local
            // page's two entries.
            Assert.Equal("2", Db.Scalar("select count(*) from aml_entity_header_t"));
            // The answer is one Key/Value pair per list, the value being that list's number of
            // matches for the name.
            var counts = JArray.Parse(Get(http, "api/GetListCount?nameSearch=korvan"));
            Assert.Equal(1, (int)counts.Single(c => (string)c["Key"] == "UNSC_List")["Value"]);
            Assert.Equal(0, (int)counts.Single(c => (string)c["Key"] == "PEP_List")["Value"]);
            // The search term is part of the individual's alias, not of its first name, yet the
            // search finds the entry.
            var found = JArray.Parse(Get(http, "api/GetUNList?entityType=&nameSearch=zeltari")).Single();
            Assert.Equal("KORVAN", (string)found["FIRST_NAME"]);
            Assert.Equal("Korvan Zeltari", (string)found["ALIAS_NAME"]);
            // Entity type 2 with no name lists only the entity entry.
            Assert.Equal("MERIDUX TRADING COMPANY", (string)JArray.Parse(Get(http, "api/GetUNList?entityType=2&nameSearch=")).Single()["FIRST_NAME"]);
        }

        /// <summary>
        /// AML: the EU, UK, US, PEP and NACTA lists loaded from the copies set in the settings (local pages holding two
        /// entries each), then a name screened on the list selection screen counts one match on that list, and the
        /// list's search or entity details route shows the entry (the EU person searched as Person, and not as Enterprise).
        /// </summary>
        [Theory]
        [InlineData("EU", "quelstar", "EU_List", "api/GetEUList?entityType=P&nameSearch=quelstar", "Drovan Quelstar", "api/GetEUList?entityType=E&nameSearch=quelstar")]
        [InlineData("UK", "haskelvin", "UK_List", "api/GetUKList?group_type=&nameSearch=haskelvin", "Tormund")]
        [InlineData("US", "toskarin", "US_List", "api/GetAKA_US?headerID=9100001", "TOSKARIN")]
        [InlineData("PEP", "marrowynd", "PEP_List", "api/GetAliases_PEP?header_id=Q9300001", "Ysolde Marrowynd")]
        [InlineData("NACTA", "velith", "NACTA_List", "api/GetNACTAList?nameSearch=velith", "Omrik Velith")]
        public void Name_screened_after_a_list_load_shows_the_match(string list, string name, string key, string details, string shown, string other = null)
        {
            var http = Client(Aml);
            // The load route is built from the list name, e.g. "EU" gives "api/ParseEUList".
            Assert.Contains("XML Converted SuccessFully!", Host.Post(http, "api/Parse" + list + "List", "{}"));
            var counts = JArray.Parse(Get(http, "api/GetListCount?nameSearch=" + name));
            // The key names the list's count in the GetListCount answer, e.g. "EU_List".
            Assert.Equal(1, (int)counts.Single(c => (string)c["Key"] == key)["Value"]);
            // The details route is a search or an alias lookup, depending on the list; its answer
            // must contain the shown text.
            Assert.Contains(shown, Get(http, details));
            // Only the EU row gives a second route: the enterprise search must not show the
            // person.
            if (other != null) Assert.DoesNotContain(shown, Get(http, other));
        }

        /// <summary>AML: the web crawling job reads the news search set in the settings (a local page) and flags the negative news.</summary>
        [Fact]
        public void Web_crawling_reads_the_local_news_page_and_flags_negative_news()
        {
            // A unique keyword, so the history rows this run writes are counted and deleted alone.
            string keyword = Unique("trading");
            undo.Then(() => Db.Execute("delete from aml_search_history where search_term = :K", new OracleParameter("K", keyword)));
            // The keyword and the user name "admin" travel in the route's path; the answer is the
            // list of news items found.
            var news = JArray.Parse(Get(Client(Aml), "api/GetCrawlingData/" + keyword + "/admin"));
            Assert.Equal(2, news.Count);
            // Each headline is picked by a word in it; the one about an arrest must be flagged
            // negative and the one about a new office not.
            Assert.True((bool)news.Single(n => ((string)n["Headline"]).Contains("arrested"))["IsNegative"]);
            Assert.False((bool)news.Single(n => ((string)n["Headline"]).Contains("new office"))["IsNegative"]);
            // The search history holds two rows for the keyword, as many as the news items.
            Assert.Equal("2", Db.Scalar("select count(*) from aml_search_history where search_term = :K", new OracleParameter("K", keyword)));
        }

        /// <summary>
        /// Investment: a share issuing company saved (a duplicate name gets the code's message), an order entered and
        /// executed at its price, and the portfolio holding the company shows it.
        /// </summary>
        [Fact]
        public void Share_order_is_entered_executed_and_the_portfolio_shows_it()
        {
            var http = Client(Investment);
            string company = Unique("Shares ");
            undo.Then(() => Db.Execute("delete from inv_shareissuing_setup_t where company_name = :N", new OracleParameter("N", company)));
            // COMPANY_CODE goes in empty so the save numbers the company; the code is read back
            // from the table by name.
            var saved = Save(http, "Investment/ShareIssuingCompanySetup.aspx", "TableName", "COMPANY_CODE=", "COMPANY_NAME=" + company);
            Assert.Equal("Record Saved Successfully", (string)saved["message"]);
            // A second save with the same name answers the duplicate message, which names the
            // value.
            Assert.Equal("Record Exists with Value: " + company, (string)Save(http, "Investment/ShareIssuingCompanySetup.aspx", "TableName", "COMPANY_CODE=", "COMPANY_NAME=" + company)["message"]);
            string code = Db.Scalar("select company_code from inv_shareissuing_setup_t where company_name = :N", new OracleParameter("N", company));
            Assert.Contains(company, Host.Post(http, "api/INVCommonController/GetCompanyData", "{}"));

            // Random.Next excludes its upper bound, so the price runs from 1000.25 to 9998.25,
            // e.g. "4321.25"; the order is found by this price, since the save's answer does not
            // give the order number.
            string price = new Random().Next(1000, 9999) + ".25";
            Assert.Contains("Record Saved Successfully", Host.Post(http, "api/INVCommonController/SaveOrderDetails",
                new { OrgId = 1, ApplicationId = 32, TradeType = "Ready", TransactionType = "Buy", Quantity = "500", Price = price, OrderDate = DateTime.Today.ToString("yyyy/MM/dd") }));
            // Cleanup for the order is registered as soon as its number is known.
            string order = Db.Scalar("select order_no from inv_orderentry_setup_t where price = :P", new OracleParameter("P", price));
            undo.Then(() => Db.Execute("delete from inv_orderentry_setup_t where org_id = 1 and order_no = :O", new OracleParameter("O", order)));
            // Only the suffix changes: "4321.25" becomes "4321.75"; the update executes 450 of the
            // 500 ordered at that price.
            string executed = price.Replace(".25", ".75");
            Assert.Contains("Record Updated Successfully", Host.Post(http, "api/INVCommonController/UpdateOrderDetails",
                new { OrgId = 1, ApplicationId = 32, Order_No = order, TradeType = "Ready", TransactionType = "Buy", Quantity = "450", Price = executed, OrderDate = DateTime.Today.ToString("dd/MM/yyyy") }));
            // The order list, found by the executed price, shows the executed quantity.
            var orders = JArray.Parse(Get(http, "api/INVCommonController/GetOrderDetails"));
            Assert.Equal("450", (string)orders.Single(o => (string)o["PRICE"] == executed)["QUANTITY"]);

            // The first key in the fund key list is used for both the mutual fund and the
            // portfolio holding.
            string fund = Unique("Fund "), key = (string)JArray.Parse(Get(http, "api/INVCommonController/GetFundKeysAll")).First()["FUND_KEY"];
            undo.Then(() => Db.Execute("delete from mutual_fund_setup_t where fund_name = :N", new OracleParameter("N", fund)));
            Assert.Equal("Record Saved Successfully", (string)Save(http, "Investment/MutualFundSetup.aspx", "TableName", "FUND_ID=" + key, "FUND_NAME=" + fund)["message"]);
            Assert.Contains(JArray.Parse(Get(http, "api/INVCommonController/GetPFPortfolioHeaderDataAll")), f => (string)f["FUND_NAME"] == fund);
            // The fund row goes as soon as it has been listed; the cleanup registered for it then
            // finds nothing left.
            Db.Execute("delete from mutual_fund_setup_t where fund_name = :N", new OracleParameter("N", fund));
            // The portfolio holding is keyed by company code and fund id, so its cleanup can be
            // registered before SaveTicker makes it.
            undo.Then(() => Db.Execute("delete from mf_portfolio_hd_t where org_id = 1 and company_code = :C and mutual_fund_id = :F", new OracleParameter("C", code), new OracleParameter("F", key)));
            Assert.Contains("Record Saved Successfully", Host.Post(http, "api/INVCommonController/SaveTicker", new { OrgId = 1, FUND_ID = key, COMPANYCODE = code }));
            Assert.Contains(JArray.Parse(Get(http, "api/INVCommonController/GetDetails")), h => (string)h["COMPANY_NAME"] == company);
        }

        /// <summary>Travel: a benefit saved and mapped to a new plan; an empty benefit and a duplicate get the code's messages.</summary>
        [Fact]
        public void Travel_benefit_and_plan_are_saved_and_checked()
        {
            var http = Client(Travel);
            string benefit = Unique("Medical "), plan = Unique("Gold ");
            undo.Then(() => Db.Execute("delete from travel_benefit_t where org_id = 1 and branch_id = 1 and benefit_desc = :B", new OracleParameter("B", benefit)));
            undo.Then(() => Db.Execute("delete from travel_plan_t where org_id = 1 and branch_id = 1 and plan_name = :P", new OracleParameter("P", plan)));
            // An empty description answers the mandatory field message that names the field.
            Assert.Equal("Please Enter Value for: Benefit", (string)Save(http, "TravelSetups/BenefitSetup.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "TRAVEL_BENEFIT_ID=", "BENEFIT_DESC=")["message"]);
            var saved = Save(http, "TravelSetups/BenefitSetup.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "TRAVEL_BENEFIT_ID=", "BENEFIT_DESC=" + benefit);
            Assert.Equal("Record Saved Successfully", (string)saved["message"]);
            Assert.Equal("Record Exists with Value: " + benefit, (string)Save(http, "TravelSetups/BenefitSetup.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "TRAVEL_BENEFIT_ID=", "BENEFIT_DESC=" + benefit)["message"]);
            // MaxValue is the id the save gave the new benefit, used for the mapping below.
            string benefitId = (string)saved["MaxValue"];
            Assert.Contains(benefit, Host.Post(http, "api/CommonParamsTravel/GetBenefits", new { o = "1", p1 = "1" }));

            // The plan covers ages 1 to 70; its new id comes back as MaxValue.
            var planSaved = Save(http, "TravelSetups/PlanSetup.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "TP_ID=", "PLAN_NAME=" + plan, "AGE_FROM=1", "AGE_TO=70");
            string planId = (string)planSaved["MaxValue"];
            undo.Then(() => Db.Execute("delete from plan_benefit_mapping_t where org_id = 1 and branch_id = 1 and tp_id = :P and travel_benefit_id = :B",
                new OracleParameter("P", planId), new OracleParameter("B", benefitId)));
            // "MapTable" makes Save use the page's mapping table with PB_MAP_ID as its serial
            // field; the benefit is mapped with a limit of 50000.
            Assert.Equal("Record Saved Successfully", (string)Save(http, "TravelSetups/PlanSetup.aspx", "MapTable", "PB_MAP_ID=", "ORG_ID=1", "BRANCH_ID=1", "TP_ID=" + planId,
                "TRAVEL_BENEFIT_ID=" + benefitId, "BENEFIT_TYPE=Limit", "BENEFIT_LIMIT=50000", "DISPLAY_ORDER=1")["message"]);
            // The plan's benefit query lists only the mapped benefit.
            var mapped = JArray.Parse(Host.Post(http, "api/CommonParamsTravel/CustomPlanBenefitQuery", new { o = "1", a = "33", b = "1", p1 = planId })).Single();
            Assert.Equal(benefit, (string)mapped["BENEFIT_DESC"]);
            Assert.Equal(plan, (string)JArray.Parse(Host.Post(http, "api/TravelPolicy/GetPlanInformation", new { o = "1", p1 = planId, p2 = "1" })).Single()["PLAN_NAME"]);
            // The agent authority plan list must include the new plan.
            Assert.Contains(JArray.Parse(Get(http, "api/AgentAuthority/GetPlans/1/1")), p => (string)p["PLAN_NAME"] == plan);
        }

        /// <summary>
        /// Travel: an agent's invoice processed (header, a policy in its detail, posted), and its payment receipt entered,
        /// applied to the invoice, posted and cleared: the receipt shows posted and settled, the invoice settled.
        /// </summary>
        [Fact]
        public void Travel_invoice_is_processed_and_its_payment_receipt_entered()
        {
            var http = Client(Travel);
            string policy = Unique("TP-"), today = DateTime.Today.ToString("dd/MM/yyyy");
            // The first approved agent in the list; its numeric user id is sent as text.
            string agent = ((int)JArray.Parse(Host.Post(http, "api/TravelPolicy/GetApprovedAgents", new { o = "1", p1 = "1" })).First()["USERID"]).ToString();
            // Header with 10000 contribution and 9000 payable, neither locked nor posted; the save
            // numbers the invoice and answers the number as MaxValue.
            var invoice = Save(http, "TravelSetups/TravelInvoiceProcess.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "INVOICE_NO=", "INVOICE_DATE=" + today, "AGENT=" + agent,
                "COMMISSION_TYPE=P", "FROM_DATE=" + DateTime.Today.AddDays(-30).ToString("dd/MM/yyyy"), "TO_DATE=" + today, "TOTAL_CONTRIBUTION=10000", "TOTAL_PAYABLE=9000",
                "LOCK_FLAG=N", "POST_FLAG=N");
            Assert.Equal("Record Saved Successfully", (string)invoice["message"]);
            string invoiceNo = (string)invoice["MaxValue"];
            // The invoice's detail rows are deleted before its header.
            undo.Then(() =>
            {
                foreach (var table in new[] { "travel_invoice_detail_t", "travel_invoice_header_t" })
                    Db.Execute("delete from " + table + " where org_id = 1 and branch_id = 1 and invoice_no = :I", new OracleParameter("I", invoiceNo));
            });
            // The detail matches the header: 10 percent commission on 10000 is 1000, leaving 9000
            // payable.
            Assert.Contains("Add to Detail Sucessfully", Host.Post(http, "api/TravelPolicy/SaveTravelInvoiceDetail", new
            {
                OrgId = 1, BranchId = 1, INVOICE_NO = invoiceNo,
                InvoiceDetails = new[] { new { ORG_ID = 1, POLICY_NUMBER = policy, TOTAL_CONTRIBUTION = 10000, AGENT_COMMISSION = 10, AGENT_AMOUNT = 1000, TOTAL_PAYABLE = 9000, AGENT = agent, CREATED_BY = "admin" } }
            }));
            Assert.Equal(policy, (string)JArray.Parse(Host.Post(http, "api/TravelPolicy/LoadTravelInvoiceDetailGrid", new { o = "1", b = "1", p1 = invoiceNo })).Single()["POLICY_NUMBER"]);
            // After posting, the saved header shows POST_FLAG "Y".
            Assert.Contains("Posted Sucessfully", Host.Post(http, "api/TravelPolicy/UpdateInvoicePostTag", new { OrgId = 1, BranchId = 1, INVOICE_NO = invoiceNo }));
            Assert.Equal("Y", (string)JArray.Parse(Host.Post(http, "api/TravelPolicy/GetSavedInvoiceHeader", new { o = "1", p1 = invoiceNo, p2 = "1" })).Single()["POST_FLAG"]);

            // A payment receipt for the invoice by cheque, for the 9000 payable, with a unique
            // instrument number.
            var receipt = Save(http, "TravelSetups/TravelPaymentReceipt.aspx", "TableName", "ORG_ID=1", "BRANCH_ID=1", "PR_NO=", "PR_DATE=" + today, "AGENT=" + agent,
                "INVOICE_NO=" + invoiceNo, "INSTRUMENT_TYPE=CHQ", "INSTRUMENT_NUMBER=" + Unique("CH-"), "INSTRUMENT_DATE=" + today, "INSTRUMENT_AMOUNT=9000");
            Assert.Equal("Record Saved Successfully", (string)receipt["message"]);
            string prNo = (string)receipt["MaxValue"];
            // Receipt detail rows are deleted before the receipt header.
            undo.Then(() =>
            {
                foreach (var table in new[] { "travel_pr_detail_t", "travel_pr_header_t" })
                    Db.Execute("delete from " + table + " where org_id = 1 and branch_id = 1 and pr_no = :R", new OracleParameter("R", prNo));
            });
            // Before any receipt detail is saved, the whole 9000 is still payable on the invoice.
            Assert.Equal("9000", (string)JArray.Parse(Host.Post(http, "api/TravelPolicy/GetTravelReceiptDataAgainstAgent", new { o = "1", b = "1", p1 = agent, p2 = invoiceNo, p3 = prNo })).Single()["PAYABLE_LEFT"]);
            // Applies the receipt's 9000 to the invoice; the detail grid then shows that amount.
            Assert.Contains("Add to Detail Sucessfully", Host.Post(http, "api/TravelPolicy/SaveTravelPRDetail", new
            {
                OrgId = 1, BranchId = 1, PR_NO = prNo,
                PRDetails = new[] { new { ORG_ID = 1, INVOICE_NO = invoiceNo, TOTAL_CONTRIBUTION = 10000, TOTAL_PAYABLE = 9000, INSTRUMENT_AMOUNT = "9000", CREATED_BY = "admin" } }
            }));
            Assert.Equal(9000m, (decimal)JArray.Parse(Host.Post(http, "api/TravelPolicy/LoadTravelPRDetailGrid", new { o = "1", b = "1", p1 = prNo, p2 = invoiceNo })).Single()["INSTRUMENT_AMOUNT"]);
            // The receipt is posted, then cleared against the invoice for the same 9000.
            Assert.Contains("Posted Sucessfully", Host.Post(http, "api/TravelPolicy/UpdateTravelPolicyPRTag", new { OrgId = 1, BranchId = 1, PR_NO = prNo }));
            Assert.Contains("Invoice setteled Successfuly", Host.Post(http, "api/TravelPolicy/ClearPR", new { OrgId = 1, BranchId = 1, PR_NO = prNo, INVOICE_NO = invoiceNo, INSTRUMENT_AMOUNT = "9000" }));
            // The receipt shows posted and settled, and the invoice header in the table is marked
            // settled.
            var pr = JArray.Parse(Host.Post(http, "api/TravelPolicy/GetSavedPRHeader", new { o = "1", b = "1", p1 = prNo })).Single();
            Assert.Equal("Y", (string)pr["POST_FLAG"]);
            Assert.Equal("Y", (string)pr["SETTLED_TAG"]);
            Assert.Equal("Y", Db.Scalar("select settled_tag from travel_invoice_header_t where org_id = 1 and branch_id = 1 and invoice_no = :I", new OracleParameter("I", invoiceNo)));
        }
    }
}
