/*
 * Drives the group life and group health jobs end to end over HTTP and checks both the answers and
 * the database rows they leave. Most tests start from NewDoc, which sets up a client, a sub
 * product and a document through the document entry's save, optionally with a benefit and a
 * member. Each test then calls the routes under test with the Doc's key, in the shapes those
 * routes read: a posting model, numbered lookup parameters or form fields. Every key a test
 * generates is registered with AtEnd before its rows are written, so Dispose can remove them even
 * when an assertion fails halfway.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// Group life: the GLAS controllers' jobs over HTTP signed in with the admin's bearer
    /// token, each on a group life document the test enters itself through the document entry's save (a client and a
    /// sub product of its own), with benefit and member rows where the job needs them. Dispose deletes every row the
    /// test made or its jobs wrote, by the keys the test generated.
    /// </summary>
    public class GlasTests : IDisposable
    {
        /// <summary>
        /// The application id, kept as text because it is placed straight into key arrays, form
        /// fields and lookup parameters.
        /// </summary>
        const string App = "11";
        /// <summary>
        /// The twelve document key columns in the order the tables and the save expect; Doc.Vals
        /// and the form and insert builders depend on this exact order.
        /// </summary>
        static readonly string[] KeyCols = { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE",
            "DOCUMENT_NO", "RECORD_TYPE", "DOCUMENT_YEAR", "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID" };

        /// <summary>A group life document's key as the document table holds it.</summary>
        sealed class Doc
        {
            /// <summary>
            /// Every part of the key is text, whether it comes from a database row or from a value
            /// the test generated.
            /// </summary>
            public string Sub, Type, No, Year, Issue, Endorsement, Ref, Master, Client;
            /// <summary>
            /// Lines up one to one with KeyCols: organisation, branch and product are fixed,
            /// takaful type is "G", record type is "O" and the application is App. Index 7 is
            /// RECORD_TYPE, which is why a caller changes that slot to address the base record. The
            /// getter builds a new array on every call, so a caller can change its copy without
            /// touching the Doc.
            /// </summary>
            public string[] Vals { get { return new[] { "1", "1", "11", Sub, "G", Type, No, "O", Year, Issue, Endorsement, App }; } }
            public string InsertCols { get { return string.Join(", ", KeyCols); } }
            /// <summary>
            /// Each value is inlined as a quoted literal, so every key column receives text,
            /// including the numeric ones; this is only used with digits and values the test read
            /// back.
            /// </summary>
            public string InsertVals { get { return string.Join(", ", Vals.Select(v => "'" + v + "'")); } }
            /// <summary>The posting model the posting routes read (DocHeaderUtility.FillKeys).</summary>
            public object Posting(object extra = null)
            {
                // Carries both the named fields and the COLS/VALS pair. Merge adds the caller's
                // extra fields or overrides fields already present, for example COVER_TYPE "WD"
                // for a conversion, IsAlteration for an alteration, or ITEM_NO for adding a
                // member.
                var m = JObject.FromObject(new { ORG_ID = 1, BRANCH_ID = 1, APPLICATION_ID = 11, SUB_PRODUCT_CODE = int.Parse(Sub), TAKAFUL_TYPE = "G",
                    REF_NO = Ref, MASTER_REF_NO = Master, DOC_TYPE = Type, IssueCount = Issue, COLS = KeyCols, VALS = Vals });
                if (extra != null) m.Merge(JObject.FromObject(extra));
                return m;
            }
            /// <summary>The document as the lookups' common parameters carry it (DocumentEntryService.GetDocObjFromCommonParams).</summary>
            public Dictionary<string, string> Params()
            {
                // The numbering does not follow KeyCols: p9 is the endorsement, p10 the
                // application, p11 the issue count and p12 the sub product. Callers add p13 (item
                // number) and p14 (requirement code) on the returned dictionary.
                return new Dictionary<string, string> { { "p1", "1" }, { "p2", "1" }, { "p3", "11" }, { "p12", Sub }, { "p4", "G" }, { "p5", Type }, { "p6", No },
                    { "p7", "O" }, { "p8", Year }, { "p9", Endorsement }, { "p10", App }, { "p11", Issue } };
            }
        }

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so each test has
        /// its own list of deletes.
        /// </summary>
        readonly Cleanup undo = new Cleanup();

        /// <summary>Deletes the rows the test made, by their exact key, the last made first.</summary>
        public void Dispose()
        {
            // Undoes everything this test registered through AtEnd, including rows written by the
            // server jobs under the generated sub product.
            undo.Run();
        }

        /// <summary>Runs the delete, with the values (keys the test made) as :V and :W, when the test ends.</summary>
        void AtEnd(string delete, object value, object value2 = null)
        {
            // The parameter names must match :V and :W in the delete text. When value2 is null
            // only V is bound, so a delete that uses :W must be given a non-null second value.
            undo.Then(() => Db.Execute(delete, value2 == null ? new[] { new OracleParameter("V", value) } : new[] { new OracleParameter("V", value), new OracleParameter("W", value2) }));
        }

        // ---- helpers ----

        static string Digits(int n) { return string.Concat(Guid.NewGuid().ToByteArray().Select(b => (b % 10).ToString())).Substring(0, n); }

        /// <summary>
        /// Expects the answer to be a JSON array and throws on anything else, which makes an error
        /// answer fail the test at this point.
        /// </summary>
        static JArray Rows(string answer) { return JArray.Parse(answer); }

        /// <summary>A form post, as the underwriting routes read their values from the request's form.</summary>
        static string Form(HttpClient http, string route, Doc d, Dictionary<string, string> values)
        {
            // Copies the caller's values so the key columns are not added to a dictionary the
            // caller reuses, as the underwriting test does between posts.
            var form = new Dictionary<string, string>(values);
            // Key fields override any value of the same name the caller passed.
            for (int i = 0; i < KeyCols.Length; i++) form[KeyCols[i]] = d.Vals[i];
            var r = http.PostAsync(route, new FormUrlEncodedContent(form)).Result;
            string text = r.Content.ReadAsStringAsync().Result;
            // Checks the status before reading the message, so a failure shows the route, the
            // status code and the raw body.
            Assert.True(r.StatusCode == HttpStatusCode.OK, route + " answered " + (int)r.StatusCode + ": " + text);
            return Host.Message(text);
        }

        /// <summary>
        /// Takes the original record with the highest document number for the sub product, type and
        /// endorsement. Each test has its own sub product, so that row is the document this test
        /// just made or converted.
        /// </summary>
        static Doc Find(string sub, string type, string endorsement = "0")
        {
            var dt = Db.Query("select sub_product_code, document_type, document_no, document_year, issue_count, endorsement_no, gdh_doc_reference_no, master_ref_no, pps_party_code " +
                "from tk_doc_header_t where sub_product_code = :S and document_type = :T and record_type = 'O' and endorsement_no = :E order by document_no desc",
                new OracleParameter("S", sub), new OracleParameter("T", type), new OracleParameter("E", endorsement));
            // Fails with a readable message instead of an index error when the job created
            // nothing.
            Assert.True(dt.Rows.Count > 0, "no " + type + " document of sub product " + sub);
            var r = dt.Rows[0];
            // The column positions follow the select list: sub product, type, number, year, issue,
            // endorsement, reference, master reference, then client.
            return new Doc { Sub = r[0].ToString(), Type = r[1].ToString(), No = r[2].ToString(), Year = r[3].ToString(), Issue = r[4].ToString(),
                Endorsement = r[5].ToString(), Ref = r[6].ToString(), Master = r[7].ToString(), Client = r[8].ToString() };
        }

        /// <summary>
        /// Enters a group life document of the given type through the document entry's save (the generic secure save with the
        /// document's child class), for a client and sub product of its own; with cover, it gets a basic benefit at 2.5 per
        /// thousand (through the generic secure save with the benefit's child class) and one member of sum insured 500,000.
        /// When the test ends, the client, the sub product and every document row of the sub product are deleted (this year's
        /// periods, which other tests open too, stay).
        /// </summary>
        Doc NewDoc(HttpClient http, string type, bool cover)
        {
            // The client is 8 digits and the sub product is "8" followed by 5 digits (for example
            // "812345"), which keeps this test's document rows apart from other tests' rows.
            string year = DateTime.Today.Year.ToString(), client = Digits(8), sub = "8" + Digits(5);
            // Deletes are registered before any row exists, so a failure later in this method or
            // in the test still removes what was made.
            AtEnd("delete from glas_client_setup_t where org_id = 1 and client_code = :V", client);
            AtEnd("delete from glas_sub_product_setup_t where org_id = 1 and main_product_code = 11 and sub_product_code = :V", sub);
            AtEnd("delete from glas_sub_prod_benefit_map_t where org_id = 1 and main_product_code = 11 and sub_product_code = :V", sub);
            // These tables hold rows keyed by product '11' and the generated sub product that the
            // save and the calculation, posting, underwriting and commission jobs write. Rows a
            // test inserts into them directly are removed by this loop too.
            foreach (string table in new[] { "tk_doc_header_t", "glas_doc_benefit_t", "glas_doc_insured_items_t", "glas_doc_insured_benefit_t", "glas_doc_insured_benefit_uw_t",
                "glas_doc_installments_t", "glas_doc_item_installments_t", "glas_doc_item_benefit_instmt_t", "glas_doc_item_branch_instmt_t", "glas_doc_med_dtl_t",
                "glas_doc_med_dtl_chld_t", "glas_doc_commission_cycle_t", "ghas_doc_plans_t", "ghas_doc_benefit_t", "ghas_doc_ben_age_limit_t", "ghas_benefit_contribution_t",
                "tk_run_calculation_logs_t" })
                AtEnd("delete from " + table + " where org_id = 1 and product_code = '11' and sub_product_code = :V", sub);
            // Makes sure the current year has periods. The answer is not checked because another
            // test may already have generated them, and in that case the route answers that they
            // exist.
            Host.Post(http, "api/GLASPeriods/GenerateGLASPeriods", new { ORG_ID = "1", BRANCH_ID = "1", APPLICATION_ID = App, FISCAL_YEAR = year, FROM_DATE = "01-Jan-" + year });
            // Opens underwriting and claims for the year's periods so that the document jobs
            // accept dates in it.
            Db.Execute("update tk_period_setup_t set undwt_status = 'O', claim_status = 'O' where org_id = 1 and branch_id = 1 and application_id = 11 and fiscal_year = :Y",
                new OracleParameter("Y", year));
            // The client and the sub product are inserted directly into setup tables; the save
            // below refers to them through PPS_PARTY_CODE and SUB_PRODUCT_CODE.
            Db.Execute("insert into glas_client_setup_t (org_id, client_code, client_desc) values (1, :C, :D)", new OracleParameter("C", client), new OracleParameter("D", "Group " + client));
            Db.Execute("insert into glas_sub_product_setup_t (org_id, application_id, main_product_code, sub_product_code, description, cost_center_code, age_basis, active) " +
                "values (1, '11', 11, :P, 'Group Term Life', '01', 'N', 'Y')", new OracleParameter("P", sub));
            // Uses day/month/year, matching how the date columns named in datefields are sent.
            string today = DateTime.Today.ToString("dd/MM/yyyy");
            // Number, year, issue, endorsement, reference, master reference and cost center are
            // left empty for the save to fill; Find reads back the values it assigned. The expiry
            // is one year from today less one day, so the cover ends the day before the same date
            // next year.
            var cols = new Dictionary<string, string> { { "ORG_ID", "1" }, { "BRANCH_ID", "1" }, { "APPLICATION_ID", App }, { "PRODUCT_CODE", "11" },
                { "SUB_PRODUCT_CODE", sub }, { "TAKAFUL_TYPE", "G" }, { "DOCUMENT_TYPE", type }, { "RECORD_TYPE", "O" }, { "DOCUMENT_NO", "" },
                { "DOCUMENT_YEAR", "" }, { "ISSUE_COUNT", "" }, { "ENDORSEMENT_NO", "" }, { "GDH_DOC_REFERENCE_NO", "" }, { "MASTER_REF_NO", "" },
                { "COST_CENTER_CODE", "" }, { "GDH_ISSUE_DATE", today }, { "GDH_COMM_DATE", today }, { "GDH_EXPIRY_DATE", DateTime.Today.AddYears(1).AddDays(-1).ToString("dd/MM/yyyy") },
                { "PPS_PARTY_CODE", client }, { "PAYMENT_MODE", "A" }, { "MAX_AGE_LIMIT", "64" } };
            // The table and child class are encrypted the way a page sends them; the document
            // entry class answers with the new reference in its message.
            string saved = Host.Message(Host.Post(http, "api/DB/SaveDataSecure", new
            {
                TableName = FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("TK_DOC_HEADER_T"),
                child_class = FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildDocumentEntry"),
                Columns = cols.Keys, Values = cols.Values, datefields = "GDH_ISSUE_DATE,GDH_COMM_DATE,GDH_EXPIRY_DATE"
            }));
            // Reads the created document first because the expected answer contains the reference
            // the save assigned.
            var d = Find(sub, type);
            Assert.Equal("Ref No. " + d.Ref + " Created Successfully", saved);
            if (cover)
            {
                // Benefit 1 of type "B" covers ages 18 to 64 at a gross rate of 2.5 per thousand
                // (net 2), with sum insured basis 1, salary factor 10 and free cover limit
                // 1,000,000. The benefit list shows basis 1 as "Salary Multiple".
                Assert.Equal("Record Saved Successfully", Host.Message(Host.Post(http, "api/DB/SaveDataSecure", new
                {
                    TableName = FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("GLAS_DOC_BENEFIT_T"),
                    child_class = FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceDocBenefitChild"),
                    Columns = KeyCols.Concat(new[] { "BENEFIT_CODE", "BENEFIT_TYPE", "AGE_FROM", "AGE_TO", "TREATY_DETAIL_CODE", "TREATY_TYPE", "NET_RATE", "GROSS_RATE",
                        "SUM_INSURED_BASIS", "SALARY_FACTOR", "FREE_COVER_LIMIT" }),
                    Values = d.Vals.Concat(new[] { "1", "B", "18", "64", "1", "F", "2", "2.5", "1", "10", "1000000" })
                })));
                // One member aged 40 with sum insured 500,000, which is salary 50,000 times the
                // salary factor 10; at 2.5 per thousand that gives 1,250. The CNIC is "35201" plus
                // 8 random digits, 13 digits in total.
                Db.Execute("insert into glas_doc_insured_items_t (" + d.InsertCols + ", item_no, first_name, age, gender, sum_insured, salary, date_of_birth, cnic_no) " +
                    "values (" + d.InsertVals + ", 1, 'Member One', 40, 'M', 500000, 50000, date '1986-01-01', :C)", new OracleParameter("C", "35201" + Digits(8)));
                // Maps benefit 1 to the sub product so that the jobs find it for the document.
                Db.Execute("insert into glas_sub_prod_benefit_map_t (org_id, main_product_code, sub_product_code, benefit_code, display_order) values (1, 11, :S, 1, 1)",
                    new OracleParameter("S", sub));
                // Benefit setup 1 is shared, so it is inserted only when no row exists and no
                // delete is registered for it.
                if (Db.Scalar("select count(*) from glas_benefit_setup_t where org_id = 1 and application_id = '11' and benefit_code = 1") == "0")
                    Db.Execute("insert into glas_benefit_setup_t (org_id, application_id, benefit_code, benefit_desc) values (1, '11', 1, 'Death Benefit')");
            }
            // The returned Doc holds the key read back from the header, so the tests use the
            // values the save actually assigned.
            return d;
        }

        /// <summary>
        /// A group health document's medical entity is mapped to a plan once: the generic save through DBServiceChildGHMedEntity
        /// keeps the mapping (with the audit columns the save writes), and the same entity on the same plan is refused.
        /// </summary>
        [Fact]
        public void Medical_entity_is_mapped_to_a_plan_of_a_document_once()
        {
            // The bearer client's user is the one the save writes into the audit column checked
            // below.
            var http = Host.BearerClient();
            // year 2000: a text document number outside the year the documents are numbered in
            string no = "ME" + Digits(6);
            // Sub product 1101, a policy document with a text number that no other test uses.
            var keys = new[] { "1", "1", "11", "1101", "G", "P", no, "O", "2000", "0", "0", App };
            object body = new
            {
                TableName = FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("GHAS_MED_ENTITY_PLAN_MAP_T"),
                child_class = FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildGHMedEntity"),
                Columns = KeyCols.Concat(new[] { "PLAN_CODE", "MEDICAL_ENTITY_CATEGORY" }), Values = keys.Concat(new[] { "1", "H" })
            };
            // Deletes through finally instead of AtEnd, because the key is only the document
            // number and year.
            try
            {
                // The first save keeps the mapping and writes created_by.
                Assert.Equal("Record Saved Successfully", Host.Message(Host.Post(http, "api/DB/SaveDataSecure", body)));
                Assert.Equal("admin", Db.Scalar("select created_by from ghas_med_entity_plan_map_t where document_no = :D", new OracleParameter("D", no)));
                // The identical body, with the same entity category on the same plan, is refused
                // by the child class's duplicate check.
                Assert.Equal("This Medical Entity already exists.", Host.Message(Host.Post(http, "api/DB/SaveDataSecure", body)));
            }
            finally
            {
                Db.Execute("delete from ghas_med_entity_plan_map_t where org_id = 1 and document_year = '2000' and document_no = :D", new OracleParameter("D", no));
            }
        }

        // ---- document entry, calculation, posting ----

        /// <summary>
        /// A quotation with a benefit and a member is converted to a policy: the conversion runs the group life calculation
        /// on the new policy (500,000 at 2.5 per thousand gives 1,250); the policy's benefit and member lists and the
        /// document inquiry show it.
        /// </summary>
        [Fact]
        public void Quotation_is_converted_to_a_policy_with_its_contribution_calculated()
        {
            var http = Host.BearerClient();
            var q = NewDoc(http, "Q", true);
            // COVER_TYPE is merged into the posting model; the conversion creates the policy under
            // the same sub product and calculates it.
            Assert.Equal("Quotation Converted to Policy Successfully", Host.Message(Host.Post(http, "api/DocumentEntry/ConvertToPolicy", q.Posting(new { COVER_TYPE = "WD" }))));
            // The policy is the newest "P" document of the quotation's sub product.
            var p = Find(q.Sub, "P");
            // Single also asserts that the conversion copied exactly one benefit.
            var benefit = Rows(Host.Post(http, "api/DocumentEntry/GetDocBenefits", p.Params())).Single();
            Assert.Equal("Salary Multiple", (string)benefit["SUMINSUREDESC"]);
            var member = p.Params();
            // p13 selects the member by item number 1.
            member["p13"] = "1";
            var cover = Rows(Host.Post(http, "api/DocumentEntry/GetDocInsuredBenefits", member)).Single();
            Assert.Equal(500000m, (decimal)cover["SUM_ASSURED"]);
            // 500,000 at 2.5 per thousand is 500,000 × 2.5 / 1,000 = 1,250.
            Assert.Equal(1250m, (decimal)cover["GROSS_CONTRIBUTION"]);
            // The document inquiry is filtered by the quotation's client (p7); the policy row is
            // then picked out by its reference.
            var list = Rows(Host.Post(http, "api/DocumentEntry/GetLookUp", new { o = "1", p1 = "P", p2 = "1", p3 = "11", p4 = App, p5 = "G", p6 = "O", p7 = q.Client }));
            Assert.Equal(1250m, (decimal)list.Single(r => (string)r["GDH_DOC_REFERENCE_NO"] == p.Ref)["GDH_GROSS_PREMIUM"]);
            // The quotation records the policy it was converted to.
            Assert.Equal(p.Ref, Db.Scalar("select converted_policy_no from tk_doc_header_t where gdh_doc_reference_no = :R", new OracleParameter("R", q.Ref)));
        }

        /// <summary>The conversion refuses a quotation that has no benefits with the calculation's own message.</summary>
        [Fact]
        public void Quotation_without_benefits_is_not_converted()
        {
            var http = Host.BearerClient();
            // Without cover there is no benefit row, so the conversion stops with the
            // calculation's message.
            var q = NewDoc(http, "Q", false);
            Assert.Equal("Unable to Convert Ref No. " + q.Ref + ", No Benefits Found", Host.Message(Host.Post(http, "api/DocumentEntry/ConvertToPolicy", q.Posting(new { COVER_TYPE = "WD" }))));
        }

        /// <summary>
        /// The calculation process answers at once and hands the document to the integration service (stubs/IntegrationService),
        /// which runs the group life calculation and logs the run: the member's benefit then shows 1,250 (500,000 at 2.5 per thousand).
        /// </summary>
        [Fact]
        public void Calculation_process_calculates_the_members_contribution_and_logs_its_run()
        {
            var http = Host.BearerClient();
            var p = NewDoc(http, "P", true);
            // The route answers before the calculation has finished, so the member's contribution
            // is checked only after the run has been logged.
            Assert.Equal("Calculation Process Executed Successfully", Host.Message(Host.Post(http, "api/DocumentEntry/RunCalculationProcess",
                new { Org = 1, ApplicationId = 11, BranchId = 1, RefNo = p.Ref, Issue_Count = p.Issue })));
            string status = null;
            // Polls once a second, up to 120 times, until a log row for this sub product has an
            // end date; the sleep runs in the loop's step after each check that finds nothing.
            for (int i = 0; i < 120 && status == null; i++, System.Threading.Thread.Sleep(1000))
                status = Db.Scalar("select status_message from tk_run_calculation_logs_t where sub_product_code = :S and process_end_date is not null", new OracleParameter("S", p.Sub));
            // The log's status is "success" only when the integration service's run completed.
            Assert.Equal("success", status);
            var member = p.Params();
            member["p13"] = "1";
            // Same arithmetic as the conversion: 500,000 at 2.5 per thousand gives 1,250.
            Assert.Equal(1250m, (decimal)Rows(Host.Post(http, "api/DocumentEntry/GetDocInsuredBenefits", member)).Single()["GROSS_CONTRIBUTION"]);
        }

        /// <summary>A quotation is copied and revised: each gives a new reference number with the document's rows.</summary>
        [Theory]
        [InlineData("api/DocumentEntry/CopyDocument")]
        [InlineData("api/DocumentEntry/ReviseQuote")]
        public void Quotation_is_copied_to_a_new_reference(string route)
        {
            var http = Host.BearerClient();
            var q = NewDoc(http, "Q", false);
            // Both routes are called with the same posting model and answer in the same format.
            string answer = Host.Message(Host.Post(http, route, q.Posting()));
            Assert.Matches("^New Ref\\. No\\. \\S+ Created Successfully$", answer);
            // In "New Ref. No. X Created Successfully" the words split on spaces into "New",
            // "Ref.", "No.", then X at index 3; the regex above ensures X contains no space.
            string newRef = answer.Split(' ')[3];
            Assert.NotEqual(q.Ref, newRef);
            // The new reference must have exactly one header under this test's sub product, so its
            // rows are removed at the end along with the others.
            Assert.Equal("1", Db.Scalar("select count(*) from tk_doc_header_t where gdh_doc_reference_no = :R and sub_product_code = :S",
                new OracleParameter("R", newRef), new OracleParameter("S", q.Sub)));
        }

        /// <summary>
        /// A policy is posted (its posting tag set), posting it again shows the code's message, and an endorsement is added
        /// under its own reference number: the member's endorsement list then holds the inception and the endorsement, and
        /// the endorsement is deleted again.
        /// </summary>
        [Fact]
        public void Policy_is_posted_once_and_endorsed()
        {
            var http = Host.BearerClient();
            var p = NewDoc(http, "P", true);
            // Posting sets the header's posting tag to "Y", which the next assertion reads.
            Assert.Equal("Document " + p.Ref + " Posted Successfully", Host.Message(Host.Post(http, "api/DocumentEntry/PostDocument", p.Posting())));
            Assert.Equal("Y", Db.Scalar("select posting_tag from tk_doc_header_t where gdh_doc_reference_no = :R", new OracleParameter("R", p.Ref)));
            // A second post of the same document is refused because the tag is already set.
            Assert.Equal("Unable to Process, Document is Posted", Host.Message(Host.Post(http, "api/DocumentEntry/PostDocument", p.Posting())));

            // IsAlteration is merged into the posting model; the alteration is created as
            // endorsement 1 of the policy.
            string answer = Host.Message(Host.Post(http, "api/DocumentEntry/CreateAlteration", p.Posting(new { IsAlteration = true })));
            // Reads the endorsement record, whose reference differs from the policy's.
            var e = Find(p.Sub, "P", "1");
            Assert.Equal("New Alteration No. " + e.Ref + " Created Successfully", answer);
            Assert.NotEqual(p.Ref, e.Ref);
            // Lists the endorsements of the policy's key; p11 is "1" in this lookup.
            var list = Rows(Host.Post(http, "api/DocumentEntry/GetEndorsementNumber", new { o = "1", p1 = "1", p2 = "11", p3 = p.Sub, p4 = "G", p5 = "P", p6 = p.No, p7 = "O", p8 = p.Year, p9 = p.Issue, p10 = App, p11 = "1" }));
            // The list holds the inception as endorsement 0 and the new alteration as 1, sorted so
            // the order of the answer does not matter.
            Assert.Equal(new[] { 0m, 1m }, list.Select(r => (decimal)r["ENDORSEMENT_NO"]).OrderBy(n => n).ToArray());
            Assert.Contains(list, r => (string)r["ALTERATION_TYPE"] == "Policy Inception");
            // a member of the alteration's base record with a retirement date is added to it with both dates as they are
            var baseVals = e.Vals;
            // Index 7 is RECORD_TYPE; "P" addresses the alteration's base record. Vals returns a
            // fresh array, so e itself still refers to the original record.
            baseVals[7] = "P";
            // Values are inlined as quoted text; the member is item 2 and has both an effective
            // date and a retirement date.
            Db.Execute("insert into glas_doc_insured_items_t (" + e.InsertCols + ", item_no, first_name, age, gender, effective_date, retirement_date) values ('" +
                string.Join("', '", baseVals) + "', 2, 'Member Two', 40, 'M', date '2026-02-01', date '2040-06-30')");
            // The person is copied from the base record into the alteration's original record.
            Assert.Equal("Person Added Successfully", Host.Message(Host.Post(http, "api/DocumentEntry/AddToAlteration", e.Posting(new { ITEM_NO = "2" }))));
            // Both dates are formatted day/month/year and joined with "|", so one scalar checks
            // that both came through unchanged.
            Assert.Equal("01/02/2026|30/06/2040", Db.Scalar("select to_char(effective_date, 'dd/mm/yyyy') || '|' || to_char(retirement_date, 'dd/mm/yyyy') " +
                "from glas_doc_insured_items_t where sub_product_code = :S and record_type = 'O' and endorsement_no = '1' and item_no = 2", new OracleParameter("S", e.Sub)));
            // Deleting the alteration removes its original header, which the count below confirms.
            Assert.Equal("Alteration " + e.Ref + " Deleted Successfully", Host.Message(Host.Post(http, "api/DocumentEntry/DeleteAlteration", e.Posting())));
            Assert.Equal("0", Db.Scalar("select count(*) from tk_doc_header_t where gdh_doc_reference_no = :R and record_type = 'O'", new OracleParameter("R", e.Ref)));
        }

        /// <summary>A posted policy near expiry is listed for renewal and renewed: a renewal quotation for the next year follows it.</summary>
        [Fact]
        public void Policy_near_expiry_is_renewed()
        {
            var http = Host.BearerClient();
            var p = NewDoc(http, "P", true);
            // Only posted policies are offered for renewal; the answer is not checked here.
            Host.Post(http, "api/DocumentEntry/PostDocument", p.Posting());
            // The lookup is filtered by this test's client, so the policy must appear among the
            // documents due.
            var due = Rows(Host.Post(http, "api/PolicyRenewal/GetLookUp", new { o = "1", p1 = "1", p2 = "G", p3 = "11", p4 = p.Client, p5 = "400", a = App }));
            Assert.Contains(due, r => (string)r["GDH_DOC_REFERENCE_NO"] == p.Ref);
            Assert.Equal("Policy Renewed Successfuly", Host.Message(Host.Post(http, "api/PolicyRenewal/RenewPolicy", p.Posting())));
            var q = Find(p.Sub, "Q");
            // The renewal quotation is the newest quotation of the sub product and points back to
            // the policy through base_doc_no.
            Assert.Equal(p.Ref, Db.Scalar("select base_doc_no from tk_doc_header_t where gdh_doc_reference_no = :R", new OracleParameter("R", q.Ref)));
            Assert.Equal("Y", Db.Scalar("select is_renewal_document from tk_doc_header_t where gdh_doc_reference_no = :R", new OracleParameter("R", q.Ref)));
            // The renewal begins in the following calendar year.
            Assert.Equal(DateTime.Today.AddYears(1).Year.ToString(), Db.Scalar("select to_char(gdh_comm_date, 'yyyy') from tk_doc_header_t where gdh_doc_reference_no = :R", new OracleParameter("R", q.Ref)));
        }

        /// <summary>The placeholders of a document header give its issue count and endorsement number, each its own.</summary>
        [Fact]
        public void Placeholders_of_a_document_give_its_issue_count_and_endorsement()
        {
            // Calls the service directly with no HTTP or database involved.
            var m = new FenleRex.WelneLix.Services.GLAS.InsuredCalculationService().GetPlaceHolders(
                new FenleRex.WelneLix.Models.CyveNo.DocumentHeaderModel { Year = "2024", IssueCount = "1", EndorsementNo = "3" });
            // Joining the three values with "|" shows in one comparison that each placeholder took
            // its own field.
            Assert.Equal("2024|1|3", m["DOCUMENT_YEAR"] + "|" + m["ISSUE_COUNT"] + "|" + m["ENDORSEMENT_NO"]);
        }

        /// <summary>The point of sale sends a policy document to a quotation of the same client.</summary>
        [Fact]
        public void Point_of_sale_sends_a_document_to_quotation()
        {
            var http = Host.BearerClient();
            var p = NewDoc(http, "P", false);
            // A document without cover is enough; the route makes a quotation under the same sub
            // product.
            Assert.Equal("Quotation Created Successfully", Host.Message(Host.Post(http, "api/POS/SendToQuotation", p.Posting())));
            // The quotation carries the policy's client.
            Assert.Equal(p.Client, Find(p.Sub, "Q").Client);
        }

        /// <summary>
        /// The group health calculation prices a member from the plan's contribution table: the member, its benefit, the
        /// installment and the document take the plan's 10,000.
        /// </summary>
        [Fact]
        public void Group_health_calculation_prices_a_member_from_the_plan()
        {
            // The member has no group life benefit; its price comes only from the group health
            // rows inserted below.
            var http = Host.BearerClient();
            var d = NewDoc(http, "P", false);
            string k = d.InsertCols, v = d.InsertVals;
            // Plan A, with a limit of 300,000.
            Db.Execute("insert into ghas_doc_plans_t (" + k + ", plan_code, plan_description, plan_limit, active) values (" + v + ", 'A', 'Plan A', 300000, 'Y')");
            // Benefit 7 of plan A, limit 100,000; the member's benefit takes this limit as its sum
            // assured.
            Db.Execute("insert into ghas_doc_benefit_t (" + k + ", plan_code, gh_benefit_code, benefit_type, benefit_limit, ben_payment_basis) values (" + v + ", 'A', 7, 'M', 100000, 'C')");
            // Relation 1 at ages 18 to 64 admits the member below, who is 40.
            Db.Execute("insert into ghas_doc_ben_age_limit_t (" + k + ", plan_code, gh_benefit_code, relation, min_age, max_age, detail_code) values (" + v + ", 'A', '7', 1, 18, 64, 1)");
            // For relation 1, males aged 18 to 64: benefit contribution 9,000 plus wakala 1,000
            // gives the gross 10,000, with commission 500.
            Db.Execute("insert into ghas_benefit_contribution_t (" + k + ", plan_code, gh_benefit_code, relation, gender, age_from, age_to, ben_contribution, wakala_amount, " +
                "gross_contribution_amount, commission_amount, detail_code) values (" + v + ", 'A', '7', 1, 'M', 18, 64, 9000, 1000, 10000, 500, 1)");
            // Relation 1, male, aged 40, on plan A, effective today, which falls inside the
            // periods NewDoc opened.
            Db.Execute("insert into glas_doc_insured_items_t (" + k + ", item_no, first_name, age, gender, relation_code, plan_code, date_of_birth, effective_date) " +
                "values (" + v + ", 1, 'Member One', 40, 'M', 1, 'A', date '1986-01-01', current_date)");
            Assert.Equal("Calculation Process Executed Successfully", Host.Message(Host.Post(http, "api/DocumentEntry/RunGHCalculationProcess",
                new { Org = 1, ApplicationId = 11, BranchId = 1, RefNo = d.Ref, Issue_Count = d.Issue })));
            // Builds a new parameter for each query so no parameter object is handed to two
            // commands.
            var S = new Func<OracleParameter>(() => new OracleParameter("S", d.Sub));
            // Gross 10,000 is the table's gross amount and net 9,000 is its benefit contribution,
            // which is 10,000 minus the 1,000 wakala.
            Assert.Equal("10000 9000", Db.Scalar("select round(gross_contribution) || ' ' || round(net_contribution) from glas_doc_insured_items_t where sub_product_code = :S", S()));
            // Sum assured 100,000 is the benefit limit, and the gross is the plan's 10,000.
            Assert.Equal("100000 10000", Db.Scalar("select sum_assured || ' ' || gross_contribution from glas_doc_insured_benefit_t where sub_product_code = :S and benefit_code = 7", S()));
            // The installment and the header each carry the full 10,000.
            Assert.Equal("10000", Db.Scalar("select round(gross_contribution) from glas_doc_installments_t where sub_product_code = :S", S()));
            Assert.Equal("10000", Db.Scalar("select gdh_gross_premium from tk_doc_header_t where sub_product_code = :S", S()));

            // an age limit with no maximum age (the calculation's own query lets it through) prices the member the same
            Db.Execute("update ghas_doc_ben_age_limit_t set max_age = null where sub_product_code = :S", S());
            // The same run after the change must give the same price.
            Assert.Equal("Calculation Process Executed Successfully", Host.Message(Host.Post(http, "api/DocumentEntry/RunGHCalculationProcess",
                new { Org = 1, ApplicationId = 11, BranchId = 1, RefNo = d.Ref, Issue_Count = d.Issue })));
            Assert.Equal("10000 9000", Db.Scalar("select round(gross_contribution) || ' ' || round(net_contribution) from glas_doc_insured_items_t where sub_product_code = :S", S()));
        }

        /// <summary>
        /// A member's underwritten benefit is recalculated on a changed sum assured (600,000 at 2.5 per thousand gives 1,500);
        /// a line without its effective date shows the code's message.
        /// </summary>
        [Fact]
        public void Underwritten_benefit_is_recalculated_on_a_changed_sum_assured()
        {
            var http = Host.BearerClient();
            var d = NewDoc(http, "P", true);
            // The underwriting line starts at 500,000 for member 1 and benefit 1.
            Db.Execute("insert into glas_doc_insured_benefit_uw_t (" + d.InsertCols + ", item_no, benefit_code, sum_assured) values (" + d.InsertVals + ", 1, 1, 500000)");
            // The reference and issue count are part of the route itself and are not sent in the
            // body.
            string route = "api/DocumentEntry/1/1/" + d.Ref + "/1/" + d.Issue + "/ReCalculateItems";
            var line = new { ITEM_NO = 1, BENEFIT_CODE = 1, DECISION_CODE = "standard", CHANGED_SA = 600000, ITEM_AGE = 40, EffectiveDate = "" };
            // With an empty effective date the line is rejected before any calculation; the
            // message ends in a space.
            Assert.Equal("Effective Date cannot be empty. ", Host.Message(Host.Post(http, route, new[] { line })));
            // The same line rebuilt with today's date, day/month/year.
            Assert.Equal("Calculation Process Executed Successfully", Host.Message(Host.Post(http, route, new[] { new { line.ITEM_NO, line.BENEFIT_CODE, line.DECISION_CODE, line.CHANGED_SA,
                line.ITEM_AGE, EffectiveDate = DateTime.Today.ToString("dd/MM/yyyy") } })));
            // 600,000 at 2.5 per thousand is 1,500; the sum assured and the decision code are
            // stored as sent.
            Assert.Equal("600000 1500 standard", Db.Scalar("select sum_assured || ' ' || total_gross_contribution || ' ' || decision_code from glas_doc_insured_benefit_uw_t " +
                "where sub_product_code = :S", new OracleParameter("S", d.Sub)));
            // The member's gross contribution follows the recalculated benefit.
            Assert.Equal("1500", Db.Scalar("select round(gross_contribution) from glas_doc_insured_items_t where sub_product_code = :S", new OracleParameter("S", d.Sub)));
        }

        // ---- underwriting ----

        /// <summary>
        /// A member's medical requirement is added with its details, completed, and a counter offer made: the document's
        /// requirement lists show them and the member carries the underwriting and counter offer marks.
        /// </summary>
        [Fact]
        public void Underwriting_requirement_is_added_completed_and_offered()
        {
            var http = Host.BearerClient();
            var d = NewDoc(http, "P", true);
            // Form copies these values and adds the document key; requirement 7 for item 1 as a
            // new entry with no service provider.
            var item = new Dictionary<string, string> { { "uw_code", "7" }, { "item_no", "1" }, { "is_update", "false" }, { "service_provider", "" } };
            // The first call adds the requirement and the second adds its detail rows; both answer
            // with the same text, including the double space.
            Assert.Equal("Medical Requirement Status Updated  Successfully", Form(http, "api/UnderWriting/AddUWRequirement", d, item));
            Assert.Equal("Medical Requirement Status Updated  Successfully", Form(http, "api/UnderWriting/InsertChildRecords", d, item));
            var p = d.Params();
            p["p13"] = "1";
            // p13 selects the member; the member has exactly one requirement, still pending.
            var req = Rows(Host.Post(http, "api/DocumentEntry/GetDocMedicalRequirements", p)).Single();
            Assert.Equal("Medical Examination", (string)req["DESCRIPTION"]);
            Assert.Equal("Pending", (string)req["SATUSDESC"]);
            p["p14"] = "7";
            // p14 selects requirement 7; its details are sorted so the order of the answer does
            // not matter.
            Assert.Equal(new[] { "Blood Test", "ECG" }, Rows(Host.Post(http, "api/DocumentEntry/GetDocMedicalRequirementsDetails", p)).Select(r => (string)r["DESCRIPTION"]).OrderBy(s => s).ToArray());

            // The same values with a status added; Form does not change this dictionary.
            item["uw_status"] = "N";
            // The answer is not checked; the list below shows the new status.
            Form(http, "api/UnderWriting/UpdateParentStatus", d, item);
            Assert.Equal("Completed", (string)Rows(Host.Post(http, "api/DocumentEntry/GetDocMedicalRequirements", p)).Single()["UW_STATUS"]);
            Assert.Equal("Genrate Counter Letter  Successfully", Form(http, "api/UnderWriting/GenerateCounterOffer", d, item));
            // The member's status becomes "U" and its counter offer tag "Y".
            Assert.Equal("U Y", Db.Scalar("select item_status || ' ' || counter_offer_tag from glas_doc_insured_items_t where sub_product_code = :S", new OracleParameter("S", d.Sub)));
        }

        // ---- commission ----

        /// <summary>A document's commission cycle is posted once its shares are settled; before that the code refuses it.</summary>
        [Fact]
        public void Commission_cycle_is_posted_when_its_share_is_zero()
        {
            var http = Host.BearerClient();
            var d = NewDoc(http, "P", false);
            // Seven digits always fit in an Int32. The row needs no delete of its own because the
            // commission cycle table is in NewDoc's list for the sub product.
            int cycle = int.Parse(Digits(7));
            // A share of 10 and an amount of 100 on the document.
            Db.Execute("insert into glas_doc_commission_cycle_t (" + d.InsertCols + ", commission_cycle_id, serial_no, gdh_doc_reference_no, agent_code, comm_percent_share, commission_amount) " +
                "values (" + d.InsertVals + ", :C, 1, :R, '1', 10, 100)", new OracleParameter("C", cycle), new OracleParameter("R", d.Ref));
            var post = new { COMMISSION_CYCLE_ID = cycle, POSTED_DATE = DateTime.Today.ToString("dd/MM/yyyy"), ORG_ID = "1", BRANCH_ID = "1", PRODUCT_CODE = "11",
                SUB_PRODUCT_CODE = d.Sub, TAKAFUL_TYPE = "G", DOCUMENT_TYPE = "P", DOCUMENT_NO = d.No, RECORD_TYPE = "O", DOCUMENT_YEAR = d.Year, ISSUE_COUNT = d.Issue,
                APPLICATION_ID = App, ENDORSEMENT_NO = d.Endorsement };
            // Posting is refused while the share is not zero; the message ends in a space.
            Assert.Equal("COMM_PERCENT_SHARE Must be Zero Then Posting ", Host.Message(Host.Post(http, "api/CommissionCycle/PostRecord", post)));
            // Setting the share to zero makes the same request post.
            Db.Execute("update glas_doc_commission_cycle_t set comm_percent_share = 0 where commission_cycle_id = :C", new OracleParameter("C", cycle));
            Assert.Equal("Posted Sucessfully", Host.Message(Host.Post(http, "api/CommissionCycle/PostRecord", post)));
            // Posting sets the tag to "Y" and records the bearer client's user.
            Assert.Equal("Y admin", Db.Scalar("select posting_tag || ' ' || posted_by from glas_doc_commission_cycle_t where commission_cycle_id = :C", new OracleParameter("C", cycle)));
            // The cycle lookup shows the document's master reference.
            Assert.Contains(Rows(Host.Post(http, "api/CommissionCycle/GetLookUp", new { o = "1", a = App })), r => (string)r["MASTER_REF_NO"] == d.Master);
        }

        /// <summary>
        /// A commission line is held (locking it then shows the code's message), released, and added to a receipt batch:
        /// the entry list offers it, and the batch's detail and the batch list show it.
        /// </summary>
        [Fact]
        public void Commission_is_held_released_and_added_to_a_batch()
        {
            var http = Host.BearerClient();
            var d = NewDoc(http, "P", false);
            // Seven-digit identifiers fit in an Int32; the agent is nine digits kept as text.
            int cycle = int.Parse(Digits(7)), batch = int.Parse(Digits(7));
            string agent = Digits(9);
            AtEnd("delete from am_agent_t where org_id = 1 and agent_id = :V", agent);
            AtEnd("delete from comm_cycle_proc_hold_history_t where org_id = 1 and commission_cycle_id = :V", cycle);
            AtEnd("delete from comm_cycle_header_t where org_id = 1 and batch_no = :V", batch);
            // The detail row is deleted by batch and cycle together, so both values are bound, as
            // :V and :W.
            AtEnd("delete from comm_cycle_detail_t where org_id = 1 and batch_no = :V and commission_cycle_id = :W", batch, cycle);
            Db.Execute("insert into am_agent_t (org_id, agent_id, agent_name) values (1, :A, :N)", new OracleParameter("A", agent), new OracleParameter("N", "Agent " + agent));
            // The serial number takes the cycle value too; the same value is bound twice, once for
            // each placeholder. Commission 125 on a gross of 1,250, all of it received.
            Db.Execute("insert into glas_doc_commission_cycle_t (" + d.InsertCols + ", commission_cycle_id, serial_no, installment_no, gdh_doc_reference_no, agent_code, " +
                "commission_amount, gross_contribution, contribution_received) values (" + d.InsertVals + ", :C, :C2, 1, :R, :A, 125, 1250, 1250)",
                new OracleParameter("C", cycle), new OracleParameter("C2", cycle), new OracleParameter("R", d.Ref), new OracleParameter("A", agent));
            // The line sent to every hold, lock and batch route; its amounts match the inserted
            // row, with 125 payable and 125 still pending.
            var line = new { SERIAL_NO = cycle, COMMISSION_CYCLE_ID = cycle, PRODUCT_CODE = 11, SUB_PRODUCT_CODE = int.Parse(d.Sub), RECORD_TYPE = "O", INSTALLMENT_NO = 1,
                TAKAFUL_TYPE = "G", ISSUE_COUNT = 1, ENDORSEMENT_NO = 0, APPLICATION_ID = 11, DOCUMENT_YEAR = d.Year, DOCUMENT_NO = d.No, DOCUMENT_TYPE = "P",
                GDH_DOC_REFERENCE_NO = d.Ref, AGENT_CODE = agent, COMMISSION_AMOUNT = 125, GROSS_CONTRIBUTION = 1250, RECEIVED_AMOUNT = 1250, COMM_PAYBLE = 125, COMM_PENDING = 125 };

            // HOLD_STATUS "Y" holds the line and writes a history row.
            Assert.Equal("Document Hold Sucessfully", Host.Message(Host.Post(http, "api/CommissionCycleProcessHold/Update", new { ORG_ID = 1, BRANCH_ID = 1, HOLD_STATUS = "Y", HOLD_COMMENT = "check", Details = new[] { line } })));
            // The lock check refuses a line that is on hold.
            Assert.Equal("Document Is Hold Commision Cannot Be Lock!", Host.Message(Host.Post(http, "api/CommissionCycleProcess/CheckHoldFlagOnLock", new { ORG_ID = 1, BRANCH_ID = 1, Details = new[] { line } })));
            // HOLD_STATUS "N" releases it and writes a second history row.
            Assert.Equal("Document Release Sucessfully", Host.Message(Host.Post(http, "api/CommissionCycleProcessHold/Update", new { ORG_ID = 1, BRANCH_ID = 1, HOLD_STATUS = "N", RELEASE_COMMENT = "ok", Details = new[] { line } })));
            // The history, in s_no order, must read hold then release.
            Assert.Equal("Hold Release", string.Join(" ", Db.Query("select action_type from comm_cycle_proc_hold_history_t where commission_cycle_id = :C order by s_no",
                new OracleParameter("C", cycle)).Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString())));

            // Once released, the line is offered for entry into a batch.
            Assert.Contains(Rows(Host.Post(http, "api/CommissionCycleProcess/GetLookUpForEntry", new { o = "1", p1 = "1" })), r => (string)r["GDH_DOC_REFERENCE_NO"] == d.Ref);
            // The batch header is inserted directly; SaveDetail adds the line under it.
            Db.Execute("insert into comm_cycle_header_t (org_id, branch_id, batch_no, batch_name, description, batch_date) values (1, 1, :B, :N, 'Receipt batch', current_date)",
                new OracleParameter("B", batch), new OracleParameter("N", "Batch " + batch));
            Assert.Equal("Add To Receipt Sucessfully", Host.Message(Host.Post(http, "api/CommissionCycleProcess/SaveDetail", new { ORG_ID = 1, BRANCH_ID = 1, BATCH_NO = batch, Details = new[] { line } })));
            // Single also asserts that the batch holds only this line, joined to the agent's name.
            var saved = Rows(Host.Post(http, "api/CommissionCycleProcess/GetSavedDetail", new { o = "1", p1 = "1", p2 = batch.ToString() })).Single();
            Assert.Equal(d.Ref, (string)saved["GDH_DOC_REFERENCE_NO"]);
            Assert.Equal("Agent " + agent, (string)saved["AGENT_NAME"]);
            // the detail keeps the document number as sent, so the receipt's amount update finds the row
            Assert.Equal(d.No, (string)saved["DOCUMENT_NO"]);
            // The update finds the detail by document number, type, agent, installment and
            // reference, and sets its payment to 100.
            Assert.Equal("Received Amount Updated", Host.Message(Host.Post(http, "api/CommissionCycleProcess/UpdateDetail", new { ORG_ID = 1, BRANCH_ID = 1, BATCH_NO = batch,
                Details = new[] { new { line.DOCUMENT_NO, line.DOCUMENT_TYPE, line.AGENT_CODE, line.INSTALLMENT_NO, line.GDH_DOC_REFERENCE_NO, PAYMENT_AMOUNT = 100 } } })));
            Assert.Equal("100", Db.Scalar("select payment_amount from comm_cycle_detail_t where org_id = 1 and batch_no = :B", new OracleParameter("B", batch)));
            // The batch list answers BATCH_NO as a number, which is compared with the int batch.
            Assert.Contains(Rows(Host.Post(http, "api/CommissionCycleProcess/GetLookUp", new { o = "1", p1 = "1" })), r => (decimal)r["BATCH_NO"] == batch);
        }

        // ---- settlement and money transfer ----

        /// <summary>
        /// A settlement without a document is refused by the validation with the code's message; it is unlocked and
        /// cancelled, and the settlement inquiry and the saved header show it so.
        /// </summary>
        [Fact]
        public void Settlement_is_validated_unlocked_and_cancelled()
        {
            var http = Host.BearerClient();
            // Eight digits kept as text; the lookup later matches it as a number.
            string sett = Digits(8);
            AtEnd("delete from tk_doc_settlement_hd_t where org_id = 1 and branch_id = 1 and sett_no = :V", sett);
            // The settlement is locked and unposted, with an amount of 500 and no document lines.
            Db.Execute("insert into tk_doc_settlement_hd_t (org_id, branch_id, sett_no, sett_date, sett_amount, sett_remarks, lock_flag, post_flag) " +
                "values (1, 1, :N, current_date, 500, 'Group settlement', 'Y', 'N')", new OracleParameter("N", sett));
            var key = new { ORG_ID = 1, BRANCH_ID = 1, SETT_NO = sett };
            // Validation refuses a settlement that has no document lines.
            Assert.Equal("PMD Not Found on Settlement", Host.Message(Host.Post(http, "api/SettlementEntryGL/ValidateSettlement", key)));
            // The unlock message ends in a space.
            Assert.Equal("Settlement UnLocked Successfully ", Host.Message(Host.Post(http, "api/SettlementEntryGL/UnLockSettlement", key)));
            Assert.Equal("Settlement Cancelled Successfully", Host.Message(Host.Post(http, "api/SettlementInquiryGL/CancelSettlement", key)));
            // The saved header shows that unlocking cleared the lock flag.
            var head = Rows(Host.Post(http, "api/SettlementEntryGL/GetHeaderSavedData", new { o = "1", b = "1", p1 = sett })).Single();
            Assert.Equal("N", (string)head["LOCK_FLAG"]);
            string today = DateTime.Today.ToString("dd/MM/yyyy");
            // The inquiry covers today to today; rows come back with a numeric SETT_NO, so the
            // text key is parsed (for example "00123456" becomes 123456).
            var row = Rows(Host.Post(http, "api/SettlementInquiryGL/GetLookUp", new { o = "1", p1 = "1", p2 = App, p3 = today, p4 = today, p5 = "Y" }))
                .Single(r => (decimal)r["SETT_NO"] == decimal.Parse(sett));
            Assert.Equal("Y", (string)row["CANCEL_FLAG"]);
            Assert.Equal(500m, (decimal)row["SETT_AMOUNT"]);
        }

        /// <summary>A money transfer is listed, and posting it from a document without that much suspense shows the code's message.</summary>
        [Fact]
        public void Money_transfer_is_listed_and_refused_without_suspense()
        {
            var http = Host.BearerClient();
            // The document's master reference is both the transfer's target and its source.
            var d = NewDoc(http, "P", false);
            string id = Digits(8);
            AtEnd("delete from tk_money_transfer_header_t where org_id = 1 and branch_id = 1 and money_transfer_id = :V", id);
            // Only the header is inserted; the details are sent with the post.
            Db.Execute("insert into tk_money_transfer_header_t (org_id, branch_id, money_transfer_id, transfer_to_doc_no, transfer_to_amount, money_transfer_desc, transfer_date) " +
                "values (1, 1, :I, :D, 100, 'Transfer to group policy', current_date)", new OracleParameter("I", id), new OracleParameter("D", d.Master));
            var head = Rows(Host.Post(http, "api/GLMoneyTransfer/GetSavedHeader", new { o = "1", p1 = "1", p2 = id })).Single();
            Assert.Equal(d.Master, (string)head["TRANSFER_TO_DOC_NO"]);
            Assert.Contains(Rows(Host.Post(http, "api/GLMoneyTransfer/GetLookUp", new { o = "1", p1 = "1" })), r => (string)r["MONEY_TRANSFER_ID"] == id);
            // Transfers 100 from the document's own underwriting balance, of which the new
            // document has none.
            string answer = Host.Message(Host.Post(http, "api/GLMoneyTransfer/PostRecord", new { ORG_ID = "1", BRANCH_ID = "1", MONEY_TRANSFER_ID = id, TRANSFER_TO_AMOUNT = 100,
                TRANSFER_TO_DOC_NO = d.Master, MoneyTransferDetails = new[] { new { TRANSFER_FROM_DOC_NO = d.Master, TRANSFER_FROM_AMOUNT = 100, SOURCE = "UW" } } }));
            // The expected text is spelled exactly as the code answers it.
            Assert.Equal("sufficient suspense amount not available for transfer in doucment no. " + d.Master, answer);
        }

        // ---- periods, setups, inquiries ----

        /// <summary>
        /// The group life periods of a fiscal year are generated and listed, generating them again shows the code's message,
        /// and deleting them empties the list.
        /// </summary>
        [Fact]
        public void Group_life_periods_are_generated_listed_and_deleted()
        {
            var http = Host.BearerClient();
            // A fiscal year between 2200 and 2899, far from the years in use, picked from 700
            // values at random.
            string year = (2200 + new Random().Next(0, 700)).ToString();
            var setup = new { ORG_ID = "1", BRANCH_ID = "1", APPLICATION_ID = App, FISCAL_YEAR = year, FROM_DATE = "01-Jan-" + year };
            // Removes the periods even if the test fails before its own delete.
            AtEnd("delete from tk_period_setup_t where org_id = 1 and branch_id = 1 and application_id = 11 and fiscal_year = :V", year);
            // Clears any periods left from an earlier run, so the first generation below is a
            // fresh one; the answer is not checked.
            Host.Post(http, "api/GLASPeriods/DeletePeriods", setup);
            Assert.Equal("Periods for fiscal year generated", Host.Message(Host.Post(http, "api/GLASPeriods/GenerateGLASPeriods", setup)));
            // A second generation for the same year is refused.
            Assert.Equal("Periods already generated for that fiscal year", Host.Message(Host.Post(http, "api/GLASPeriods/GenerateGLASPeriods", setup)));
            var periods = Rows(Host.Post(http, "api/GLASPeriods/GetPeriodsDetailData", new { o = "1", p1 = App, p2 = year, p3 = "1" }));
            // A fiscal year is split into 12 periods.
            Assert.Equal(12, periods.Count);
            // Sorted by period number (the column name as the lookup spells it), the first period
            // starts on the first of January of that year.
            Assert.Equal("01/01/" + year, (string)periods.OrderBy(r => (decimal)r["PERIOND_NUMBER"]).First()["FROM_DATE"]);
            Assert.Equal("Periods for fiscal year deleted", Host.Message(Host.Post(http, "api/GLASPeriods/DeletePeriods", setup)));
            // After the delete the lookup answers an empty array.
            Assert.Empty(Rows(Host.Post(http, "api/GLASPeriods/GetPeriodsDetailData", new { o = "1", p1 = App, p2 = year, p3 = "1" })));
        }

        /// <summary>The occupation setup lists the group life benefits and an occupation's benefit mapping.</summary>
        [Fact]
        public void Occupation_setup_lists_benefits_and_an_occupations_mapping()
        {
            var http = Host.BearerClient();
            // Both codes lie between 100,000 and 199,999, away from the low codes that shared
            // setups use.
            int benefit = 100000 + int.Parse(Digits(5)), occupation = 100000 + int.Parse(Digits(5));
            string name = "Benefit " + benefit;
            AtEnd("delete from glas_benefit_setup_t where org_id = 1 and application_id = '11' and benefit_code = :V", benefit);
            AtEnd("delete from il_oc_benefit_mapping_t where org_id = 1 and application_id = '11' and occupation_code = :V and benefit_code = :W", occupation, benefit);
            Db.Execute("insert into glas_benefit_setup_t (org_id, application_id, benefit_code, benefit_desc) values (1, '11', :B, :N)",
                new OracleParameter("B", benefit), new OracleParameter("N", name));
            // Occupation and benefit are mapped at a loading of 15.
            Db.Execute("insert into il_oc_benefit_mapping_t (org_id, application_id, occupation_code, benefit_code, serial_no, loading_rate, effective_start_date) " +
                "values (1, '11', :O, :B, 1, 15, date '2026-01-01')", new OracleParameter("O", occupation), new OracleParameter("B", benefit));
            Assert.Contains(Rows(Host.Post(http, "api/OccupationSetup/GetBenefitType", new { o = "1", p1 = App })), r => (string)r["BENEFIT_DESC"] == name);
            // The mapping query is keyed by the occupation as its group code, and it answers
            // exactly this one mapping.
            var map = Rows(Host.Post(http, "api/OccupationSetup/CustomQueryForBenefitSetup", new { OrgId = 1, OccupationGroupCode = occupation, AppId = 11 })).Single();
            Assert.Equal(name, (string)map["BENEFIT_DESC"]);
            // The lookup formats the start date as day/month/year.
            Assert.Equal("01/01/2026", (string)map["EFFECTIVE_START_DATE"]);
        }

        /// <summary>The group life lookups the jobs read list their setup rows (underwriting requirements, treaties, alteration types, payment modes).</summary>
        [Theory]
        [InlineData("api/CommonParamsGLAS/GetRequirements", "{\"o\":\"1\",\"p1\":\"11\"}", "DESCRIPTION", "Medical Examination")]
        [InlineData("api/CommonParamsGLAS/GetTreaty", "{\"o\":\"1\",\"a\":\"11\",\"p1\":\"F\",\"p2\":\"dd/MM/yyyy\"}", "TREATYDETAILDESCRIPTION", "Group Life Treaty 2026")]
        [InlineData("api/CommonParamsGLAS/GetAlterationTypes", "{\"o\":\"1\",\"p1\":\"11\"}", "DESCRIPTIONS", "Addition of Insured Persons : (Financial)")]
        [InlineData("api/CommonParamsGLAS/GetPaymentMode", "{\"o\":1,\"a\":12}", "DESCRIPTION", "Semi Annual")]
        public void Lookup_lists_its_setup_rows(string route, string body, string column, string value)
        {
            var http = Host.BearerClient();
            // The bodies are parsed into objects and posted as JSON; the expected rows must
            // already exist in setup, since this test inserts none.
            Assert.Contains(Rows(Host.Post(http, route, JObject.Parse(body))), r => (string)r[column] == value);
        }

        /// <summary>A branch's currencies list with their names.</summary>
        [Fact]
        public void Branch_currencies_list_with_their_names()
        {
            // A branch id with no other rows; the route is given it as a number.
            string branch = Digits(8);
            AtEnd("delete from branch_currency_mapping_t where org_id = 1 and branch_id = :V", branch);
            Db.Execute("insert into branch_currency_mapping_t (org_id, branch_id, currency_code, default_tag) values (1, :B, 'PKR', 'Y')", new OracleParameter("B", branch));
            var row = Rows(Host.Post(Host.BearerClient(), "api/CommonParamsGLAS/GetBranchCurrency", new { o = 1, b = int.Parse(branch) })).Single();
            // The name comes from the currency's own setup row, joined to the mapping.
            Assert.Equal("Pakistani Rupee", (string)row["CURRENCY_NAME"]);
        }

        /// <summary>The clients for reports are the clients of the type with a document of a master reference, each once.</summary>
        [Fact]
        public void Clients_for_reports_are_those_with_a_policy()
        {
            // A client type of its own, so only this test's two clients match the filter.
            string with = Digits(8), without = Digits(8), type = "T" + Digits(6);
            // Both clients are removed through a single delete with :V and :W.
            AtEnd("delete from glas_client_setup_t where org_id = 1 and client_code in (:V, :W)", with, without);
            AtEnd("delete from tk_doc_header_t where org_id = 1 and pps_party_code = :V", with);
            Db.Execute("insert into glas_client_setup_t (org_id, client_code, client_desc, client_type) values (1, :C, 'Insured', :T), (1, :D, 'Prospect', :T)",
                new OracleParameter("C", with), new OracleParameter("D", without), new OracleParameter("T", type));
            // Two headers with different master references for the same client; that client must
            // still be listed once.
            Db.Execute("insert into tk_doc_header_t (org_id, pps_party_code, master_ref_no) values (1, :C, 'M1'), (1, :C, 'M2')", new OracleParameter("C", with));
            var rows = Rows(Host.Post(Host.BearerClient(), "api/CommonParamsGLAS/GetClientforReports", new { o = "1", p1 = type }));
            // The client without a document is left out, and the one with two documents appears
            // once.
            Assert.Equal(new[] { "Insured" }, rows.Select(r => (string)r["CLIENT_DESC"]));
        }

        /// <summary>The AML inquiry finds a member's documents by the member's CNIC.</summary>
        [Fact]
        public void Aml_inquiry_finds_a_member_by_cnic()
        {
            var http = Host.BearerClient();
            // The CNIC is "35" plus 11 random digits, 13 digits in total.
            string cnic = "35" + Digits(11), doc = "AML" + Digits(8);
            // The same key columns, in the same order, for the header insert and the client
            // insert.
            string keys = "org_id, branch_id, application_id, main_product_code, sub_product_code, takaful_type, document_type, document_no, record_type, document_year, issue_count, endorsement_no, client_code";
            // year 2000: the text document number stays out of the year whose numbers the individual life code takes as max + 1
            string vals = "1, 1, '13', 77, 77, 'I', 'P', :D, 'O', '2000', 1, 0, 1";
            foreach (string table in new[] { "il_doc_header_t", "il_doc_client_t" })
                AtEnd("delete from " + table + " where org_id = 1 and application_id = '13' and main_product_code = 77 and sub_product_code = 77 and document_no = :V and document_year = '2000'", doc);
            // With a policy term of 10, the expected expiry below is the day before the tenth
            // anniversary of the commencement date.
            Db.Execute("insert into il_doc_header_t (" + keys + ", cnic_no, doc_reference_no, issue_date, comm_date, policy_term) values (" + vals + ", :C, :D2, current_date, date '2026-01-01', 10)",
                new OracleParameter("D", doc), new OracleParameter("C", cnic), new OracleParameter("D2", doc));
            // Entry type "CL" marks the row as the policy's client, carrying the same CNIC.
            Db.Execute("insert into il_doc_client_t (" + keys + ", entry_type, cnic_no, first_name, last_name) values (" + vals + ", 'CL', :C, 'Amina', 'Raza')",
                new OracleParameter("D", doc), new OracleParameter("C", cnic));
            // The answer is a single object with member and director arrays, not a plain array, so
            // it is parsed directly.
            var found = JObject.Parse(Host.Post(http, "api/AMLInquiry/GetLookUp", new { o = "1", p1 = cnic }));
            var member = ((JArray)found["MemberInformation"]).Single();
            Assert.Equal(doc, (string)member["DOC_REFERENCE_NO"]);
            // The expiry is worked out from the commencement date and the term and formatted
            // day/month/year.
            Assert.Equal("31/12/2035", (string)member["EXPIRY_DATE"]);
            // A member-only CNIC gives no director rows.
            Assert.Empty((JArray)found["DirectorInformation"]);
        }

        /// <summary>The upload utility hands out a sample workbook by name, and an upload without a file shows the code's message.</summary>
        [Fact]
        public void Upload_utility_gives_a_sample_and_needs_a_file()
        {
            var http = Host.BearerClient();
            // The sample is fetched by file name with a GET.
            var r = http.GetAsync("api/ZealUploadUtility/DownloadSample/Insured_person_Template.xlsx").Result;
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            byte[] book = r.Content.ReadAsByteArrayAsync().Result;
            // An .xlsx workbook is a ZIP archive, and ZIP files begin with the bytes "PK".
            Assert.Equal("PK", Encoding.ASCII.GetString(book, 0, 2));
            var form = new MultipartFormDataContent();
            // Only the DataObj part is sent, with no file part, so the upload stops at the missing
            // file.
            form.Add(new StringContent(JsonConvert.SerializeObject(new { SetupName = "Cost Center Setup", Org = "1", AppendRecords = "Y" })), "DataObj");
            string answer = Host.Message(http.PostAsync("api/ZealUploadUtility/ExcelUpload", form).Result.Content.ReadAsStringAsync().Result);
            // The answer must be the shared label's text, so the test follows any change to that
            // label.
            Assert.Equal(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected, answer);
        }
    }
}
