using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;
using Xunit.Abstractions;

namespace FenleRex.Tests
{
    /// <summary>
    /// Individual life main chain past the proposal (application 13, plan 1301 of organisation 1): a locked proposal
    /// is submitted to underwriting, its receipt cleared, decided and approved, its policy issued and posted, and part
    /// of the policy's suspense settled, each step over HTTP as the screens call it, checked on the rows and lists its
    /// callers read. Illustration and proposal numbers are the next free ones of organisation 1, branch 1: a test that
    /// makes proposals at the same time (IlasTests) must share this collection, or both may take the same number.
    /// </summary>
    [Collection("Individual life proposals")]
    public class IlasChainTests
    {
        readonly ITestOutputHelper output;
        public IlasChainTests(ITestOutputHelper output) { this.output = output; }

        static readonly Lazy<HttpClient> Client = new Lazy<HttpClient>(() => Host.PageClient(13));
        static HttpClient Http { get { return Client.Value; } }

        string Post(string path, object body)
        {
            var r = Http.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            string s = r.Content.ReadAsStringAsync().Result;
            output.WriteLine(path + " -> " + s);
            return s;
        }

        JArray List(string path, object body)
        {
            string s = Post(path, body);
            Assert.True(s.StartsWith("["), path + ": " + s);
            return JArray.Parse(s);
        }

        static OracleParameter P(string name, object value) { return new OracleParameter(name, value); }

        /// <summary>The posting routes' body for a document as the proposal entry screen sends it: its keys three ways.</summary>
        static object DocBody(string refNo, string[] key)
        {
            return new
            {
                ORG_ID = 1, BRANCH_ID = 1, APPLICATION_ID = 13, REF_NO = refNo,
                COLS = new[] { "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR",
                    "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "DOCUMENT_NO" },
                VALS = key,
                ParamsPost = new { o = key[0], p2 = key[1], p3 = key[2], p12 = key[3], p4 = key[4], p5 = key[5], p7 = key[6], p8 = key[7], p9 = key[8],
                    p10 = key[9], p11 = key[10], p6 = key[11], p13 = refNo }
            };
        }

        /// <summary>The underwriting routes' body: the keys in the underwriting screen's order (p4 the plan, p12 the application).</summary>
        static object UwBody(string refNo, string[] key, string docType, int decision)
        {
            return new
            {
                ORG_ID = 1, BRANCH_ID = 1, APPLICATION_ID = 13, REF_NO = refNo, DOC_TYPE = docType, DECISION_CODE = decision, UNDWT_NOTES = "chain test", Requirements = new object[0], ExpectedCommDate = DateTime.Now.ToString("dd/MM/yyyy"),
                Age = 36, Gender = "M", PaymentMode = "A", BasicContributionModal = 50000, BasicContributionAnnual = 50000,
                COLS = new[] { "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR",
                    "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "DOCUMENT_NO" },
                VALS = key,
                ParamsPost = new { o = key[0], p2 = key[1], p3 = key[2], p4 = key[3], p5 = key[4], p6 = key[5], p7 = key[11], p8 = key[6], p9 = key[7],
                    p10 = key[8], p11 = key[9], p12 = key[10], p13 = refNo }
            };
        }

        /// <summary>
        /// What ProposalEntry.aspx posts (Scripts/screen.js) from the element of a section that carries the marker (a
        /// button's route, a select's name): the fields outside any section and the section's own, filled from the
        /// proposal's row (a click on it in the search list) and the given values; data-column fields go as Columns and
        /// Values, templates get the field values, and the element's data-body, if any, goes instead with them put in.
        /// </summary>
        internal static string ScreenBody(string html, string section, string marker, JObject row, params string[] given)
        {
            var value = row.Properties().ToDictionary(f => f.Name, f => f.Value.Type == JTokenType.Null ? "" : f.Value.ToString(), StringComparer.OrdinalIgnoreCase);
            foreach (string g in given) value[g.Substring(0, g.IndexOf('='))] = g.Substring(g.IndexOf('=') + 1);
            Func<string, string, string> attr = (tag, name) =>
            {
                var m = Regex.Match(tag, "\\s" + name + "=(\"([^\"]*)\"|'([^']*)')");
                return m.Success ? WebUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
            };
            var data = new JObject();
            var columns = new JArray();
            var values = new JArray();
            var templates = new List<string>();
            string current = null, element = null;
            foreach (Match m in Regex.Matches(html, "<fieldset[^>]*>|</fieldset>|<(input|select|textarea|button)\\b[^>]*>"))
            {
                string tag = m.Value, name = attr(tag, "name");
                if (tag.StartsWith("<fieldset")) { current = attr(tag, "data-section"); continue; }
                if (tag == "</fieldset>") { current = null; continue; }
                if (current == section && (attr(tag, "data-route") == marker || name == marker)) element = tag;
                if (name == null || name.StartsWith("__") || (current != null && current != section)) continue;
                string v = value.ContainsKey(name) ? value[name] : attr(tag, "value") ?? "";
                if (tag.Contains(" data-column")) { columns.Add(name); values.Add(v); }
                if (tag.Contains(" multiple")) data[name] = new JArray(v.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                else if (v != "") data[name] = v;
                if (attr(tag, "data-template") != null) templates.Add(tag);
            }
            if (columns.Count > 0) { data["Columns"] = columns; data["Values"] = values; }
            Func<string, Func<string, string>, string> put = (template, how) => Regex.Replace(template, "\\{(\\w+)\\}", f => how((string)data[f.Groups[1].Value] ?? ""));
            foreach (string tag in templates) data[attr(tag, "name")] = put(attr(tag, "data-template"), v => v);
            Assert.True(element != null, marker + " not in section " + section);
            string body = attr(element, "data-body");
            return body == null ? data.ToString() : put(body, v => JsonConvert.ToString(v).Trim('"'));
        }

        /// <summary>
        /// The proposal's tabs that the lock asks for, each saved from its section of ProposalEntry.aspx (the proposal
        /// chosen in its search list) through the save the screen names: occupation, address, contact (made with the
        /// proposal), fund, beneficiary and the medical questionnaire's answer; the lock then goes from its button.
        /// </summary>
        void FillProposalTabs(JObject proposal)
        {
            string html = Host.OpenPage(Http, "DocIssuance/ProposalEntry.aspx");
            Func<string, string, string, string[], string> save = (section, route, message, given) =>
            {
                string answer = Post(route, JObject.Parse(ScreenBody(html, section, route, proposal, given)));
                Assert.True(Host.Message(answer) == message, section + ": " + answer);
                return answer;
            };
            // a select's first option: its data-source posted with its data-body, the first row's data-value column
            Func<string, string, string[], string> pick = (section, name, given) =>
            {
                string select = Regex.Match(html, "<select name=\"" + name + "\"[^>]*>").Value;
                return (string)List(Regex.Match(select, "data-source=\"([^\"]*)\"").Groups[1].Value, JObject.Parse(ScreenBody(html, section, name, proposal, given)))
                    .First()[Regex.Match(select, "data-value=\"([^\"]*)\"").Groups[1].Value];
            };
            string employmentClass = pick("occupation", "EMPLOYMENT_CLASS", new string[0]);
            save("occupation", "api/DB/SaveDataSecure", "Record Saved Successfully", new[] { "DESIGNATION=Engineer", "ANNUAL_SALARY=1200000", "EMPLOYMENT_CLASS=" + employmentClass,
                "TYPE_OF_EMPLOYMENT=" + pick("occupation", "TYPE_OF_EMPLOYMENT", new[] { "EMPLOYMENT_CLASS=" + employmentClass }),
                "NATURE_OF_BUSINESS=" + pick("occupation", "NATURE_OF_BUSINESS", new string[0]), "OCCUPATION=" + pick("occupation", "OCCUPATION", new string[0]) });
            string country = pick("address", "COUNTRY_CODE", new string[0]), state = pick("address", "STATE_CODE", new[] { "COUNTRY_CODE=" + country });
            save("address", "api/DB/SaveDataSecure", "Record Saved Successfully", new[] { "ADDRESS_TYPE=1", "ADDRESS_DESCRIPTION=1 Test Street", "CORRESPONDENCE_TAG=Y", "CURRENT_ADDRESS=Y",
                "COUNTRY_CODE=" + country, "STATE_CODE=" + state, "CITY_CODE=" + pick("address", "CITY_CODE", new[] { "COUNTRY_CODE=" + country, "STATE_CODE=" + state }) });
            save("contact", "api/DB/UpdateDataSecure", "Record Updated Successfully", new[] { "MOBILE_PHONE=03001234567", "COMMUNICATION_CHANNEL=S" });
            save("funds", "api/DB/SaveDataSecure", "Record Saved Successfully", new[] { "FUND_CODE=1", "FUND_SHARE=100" });
            save("beneficiary", "api/DB/SaveDataSecure", "Record Saved Successfully", new[] { "BENEFICIARY_NAME=Ben Tester", "DOB=01/01/1985", "CNIC_NO=11111-1111111-1", "PERCENTAGE=100", "IS_GUARDIAN=N",
                "RELATION_CODE=" + pick("beneficiary", "RELATION_CODE", new string[0]), "GUARDIAN_RELATION_CODE=" + pick("beneficiary", "GUARDIAN_RELATION_CODE", new string[0]) });
            // the questionnaire's two questions as its select lists them, each answered and saved in turn (the screen saves one
            // answer a time): the second save finds the first's row, and the new question's answer is stored too, not only updated
            var questions = JObject.Parse(Post("api/Checklist/GetChecklist", JObject.Parse(ScreenBody(html, "checklist", "QUESTION_ID", proposal))))["Question"]
                .Select(q => (string)q["QUESTION_ID"]).ToList();
            Assert.Equal(2, questions.Count);
            foreach (string question in questions)
                save("checklist", "api/Checklist/SaveChecklist", "Checklist Saved Successfully", new[] { "QUESTION_ID=" + question, "ANSWER=N" });
            var checklist = JObject.Parse(ScreenBody(html, "checklist", "api/Checklist/SaveChecklist", proposal));
            Func<string> answers = () => string.Join(",", List("api/Checklist/GetSavedChecklist", new { OrgId = checklist["OrgId"], ChecklistKey = checklist["ChecklistKey"] })
                .Select(r => (int)r["QUESTION_ID"] + "=" + r["ANSWER"]).OrderBy(a => a));
            string allAnswered = string.Join(",", questions.Select(q => q + "=N").OrderBy(a => a));
            Assert.Equal(allAnswered, answers());
            // a checklist of numbered items saved under the document's own key (part of the member checklist's key) clears only its own items
            Assert.Equal("Checklist Saved Successfully", Host.Message(Post("api/Checklist/SaveChecklistIH", new { OrgId = checklist["OrgId"],
                ChecklistKey = ((string)checklist["ChecklistKey"]).Replace("-MEMBER", ""), Questions = new[] { new { ITEM_NO = "1", QUESTION_ID = questions[0], ANSWER = "Y" } } })));
            Assert.Equal(allAnswered, answers());
            Assert.Equal("\"Document Locked Successfully\"", Post("api/ProposalEntry/LockDocument", JObject.Parse(ScreenBody(html, null, "api/ProposalEntry/LockDocument", proposal))));
        }

        /// <summary>Deletes a chain's rows: every table's rows of its document number on plan 1301, its receipt and voucher, client and illustration (and its riders).</summary>
        internal static void Clean(string docNo, string client, string cnic, int receipt)
        {
            // a proposal that the test didn't get to read from its list: found by the test's CNIC
            if (docNo == null)
            {
                var made = Db.Query("select document_no, client_code from il_doc_header_t where cnic_no = :C and sub_product_code = 1301 and document_type = 'Q'", P("C", cnic));
                if (made.Rows.Count > 0) { docNo = made.Rows[0][0].ToString(); client = made.Rows[0][1].ToString(); }
            }
            // the questionnaire's answers of its proposal and policy, by their checklist keys (the document's keys and "-MEMBER",
            // or "~" and an item number)
            if (docNo != null)
                Db.Execute("delete from checklist_answers_t a where org_id = 1 and exists (select 1 from (select org_id || ',' || branch_id || ',' || main_product_code || ',' || " +
                    "takaful_type || ',' || document_type || ',' || document_no || ',' || record_type || ',' || document_year || ',' || issue_count || ',' || endorsement_no || " +
                    "',' || application_id || ',' || sub_product_code k from il_doc_header_t where document_no = :N and sub_product_code = 1301) d " +
                    "where a.checklist_key = d.k || '-MEMBER' or a.checklist_key like d.k || '~%')", P("N", docNo));
            if (docNo != null)
                using (var c = new Npgsql.NpgsqlConnection("Host=127.0.0.1;Port=5432;Database=welnelix;Username=welnelix;Password=welnelix"))
                {
                    c.Open();
                    new Npgsql.NpgsqlCommand(@"DO $$ DECLARE r record; BEGIN
                        FOR r IN SELECT c.table_name t, EXISTS (SELECT 1 FROM information_schema.columns s WHERE s.table_schema = 'public' AND s.table_name = c.table_name
                                     AND s.column_name = 'sub_product_code') sub
                                 FROM information_schema.columns c JOIN information_schema.tables b ON b.table_schema = c.table_schema AND b.table_name = c.table_name
                                 AND b.table_type = 'BASE TABLE' WHERE c.column_name = 'document_no' AND c.table_schema = 'public' AND c.data_type LIKE 'char%' LOOP
                            IF r.sub THEN EXECUTE format('DELETE FROM public.%I WHERE document_no = %L AND sub_product_code::text = %L', r.t, '" + docNo + @"', '1301'); END IF;
                        END LOOP; END $$", c).ExecuteNonQuery();
                }
            foreach (string refNo in new[] { "PR-IL-" + receipt, "ST-IL-" + receipt, "IL-COMM-" + receipt })
                DeleteVouchers(refNo);
            Db.Execute("delete from il_pr_header_t where receipt_no = :R", P("R", receipt));
            foreach (string t in new[] { "gl_advice_sub_ledger_t", "gl_advice_detail_t", "gl_advice_header_t" })
                Db.Execute("delete from " + t + " where (org_id, branch_id, advice_type, fiscal_year, advice_no) in (select org_id, branch_id, advice_type, fiscal_year, advice_no " +
                    "from gl_advice_header_t where doc_ref_no = :ST or commission_batch_number = :CB)", P("ST", "ST-IL-" + receipt), P("CB", "IL-COMM-" + receipt));
            Db.Execute("delete from il_comm_cycle_detail where batch_no = :B", P("B", receipt));
            Db.Execute("delete from il_comm_cycle_header_t where batch_no = :B", P("B", receipt));
            Db.Execute("delete from il_doc_settlement_hd_t where org_id = 1 and sett_no = :S", P("S", receipt));
            Db.Execute("delete from il_pr_detail_t where receipt_no = :R", P("R", receipt));
            if (client != null)
                foreach (string t in new[] { "glas_client_setup_t", "glas_client_pers_info_t", "glas_client_records_header_t" })
                    Db.Execute("delete from " + t + " where org_id = 1 and client_code::text = :C", P("C", client));
            if (client != null)
                Db.Execute("delete from entity_address_t where org_id = 1 and entity_type = 'CLT' and entity_code::text = :C", P("C", client));
            Db.Execute("delete from tk_ill_pos_riders where org_id = 1 and sub_product_code = 1301 and (document_no, document_year) in " +
                "(select document_no, document_year from tk_illustrationhd_pos where cnic_no = :C)", P("C", cnic));
            Db.Execute("delete from tk_illustrationhd_pos where cnic_no = :C", P("C", cnic));
            Db.Execute("delete from tk_ill_adhoc_client_t where cnic_no = :C", P("C", cnic));
        }

        /// <summary>
        /// Deletes the ledger vouchers of a document reference (their doc_ref_no) by their key: the sub-ledger lines, approval
        /// history, detail lines and header, and the policies' sub-ledger accounts that the posting made for their lines.
        /// </summary>
        internal static void DeleteVouchers(string refNo)
        {
            const string key = "(org_id, branch_id, voucher_type, fiscal_year, voucher_no::text) in (select org_id, branch_id, voucher_type, fiscal_year, voucher_no " +
                "from gl_voucher_header_t where doc_ref_no = :R)";
            Db.Execute("delete from gl_subledger_accounts where org_id = 1 and sl_type = 'POL' and auto_tag = 'Y' and sl_code in (select sl_code from gl_sub_ledger_detail_t " +
                "where sl_type = 'POL' and " + key + ")", P("R", refNo));
            foreach (string t in new[] { "gl_sub_ledger_detail_t", "gl_voucher_approval_history_t", "gl_voucher_detail_t", "gl_voucher_header_t" })
                Db.Execute("delete from " + t + " where " + key, P("R", refNo));
        }

        static string One(string sql, params OracleParameter[] p) { return Db.Query(sql, p).Rows[0][0].ToString(); }

        /// <summary>
        /// A locked proposal is submitted to underwriting, its receipt cleared (suspense on the proposal, a ledger
        /// voucher), decided and approved by the underwriter, converted to a policy and the policy posted, which the
        /// settlement screen's list of posted policies shows (posting it again shows the code's own message); a
        /// settlement of part of the policy's suspense is cleared into a payable advice; a same-named file too large for its
        /// attachment leaves the attachment it has.
        /// </summary>
        [Fact]
        public void ProposalIsUnderwrittenIssuedPostedAndSettled()
        {
            string cnic = "ILC-" + Guid.NewGuid().ToString("N").Substring(0, 10), name = "Chain " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string today = DateTime.Now.ToString("dd/MM/yyyy");
            int receipt = new Random().Next(800000000, 899999999);
            JObject proposal = null;
            string attachments = null;
            // the agent's ledger account, which the postings make when it is missing, goes with the test's rows
            bool agentLedger = One("select count(*) from gl_subledger_accounts where org_id = 1 and sl_type = 'AGT' and sl_code = '1'") == "0";
            int question = new Random().Next(900000, 999999);
            Assert.Equal("0", One("select count(*) from pf_risk_prof_question_setup_t where question_id = :Q", P("Q", question)));
            try
            {
                // a second medical question of the plan: saved as the checklist question setup saves it, mapped to plan 1301 as the
                // product setup's question tab keeps it (no screen saves that row)
                Assert.Equal("Record Saved Successfully", GenericSaveTests.Save(Http, "DBServiceChecklistQuestionSetup", "PF_RISK_PROF_QUESTION_SETUP_T", new { IncludeAuditCols = false },
                    "ORG_ID=1", "QUESTION_ID=" + question, "QUESTION_DESC=Chain test: any operation?", "QUESTION_TYPE=MEDICAL", "RISK_PROFILE_FACTOR_ID=1", "ACTIVE=Y",
                    "CHILD_QUESTION_ON=N", "REMARKS_ON=N", "DISPLAY_ORDER=2"));
                Db.Execute("insert into glas_sub_prod_questions_t (org_id, display_order, main_product_code, question_id, question_type, sub_product_code, created_by, creation_date) " +
                    "values (1, 2, 13, :Q, 'MEDICAL', 1301, 'admin', sysdate)", P("Q", question));
                var illustration = JObject.Parse(Post("api/Illustration/SaveIllustrationHeader", new
                {
                    OrgId = 1, BranchId = 1, ApplicationId = "13", MainProductCode = 13, SubProductCode = 1301, Name1 = name, LastName1 = "Tester", CNICNo = cnic,
                    DOB = "01/01/1990", Age1 = 36, Gender1 = "M", MobileNo = "03001234567", PolicyTerm = 10, PaymentTerm = 10, PaymentMode = "A",
                    BasicContributionModal = 50000, BasicContributionAnnual = 50000, TotalContributionModal = 50000, CoverMultiple = 5,
                    SumCoveredModal = 250000, CommDate = today, ChannelId = 1, ModelId = 1, AgentId = 1, PartnerId = 1,
                    PartnerBranchId = 1, NoOfPersons = 1, TaxStatus = "N", TitleCode = "1"
                }));
                // its two riders (benefits 2 and 3) calculated from the plan's setup: each covers the plan's default 100 per cent of the
                // main plan's sum covered, its contribution that cover times the rider's rate for the life's age and gender; the
                // illustration's rider tab saves them as the calculation gave them
                var riders = (JArray)JObject.Parse(Post("api/Illustration/CalculationProcess", new { OrgId = 1, BranchId = 1, MainProductCode = 13, SubProductCode = 1301,
                    ApplicationId = 13, DocNo = (string)illustration["DocNo"], DocYear = (string)illustration["DocYear"], IssueCount = 1, Age = 36, Gender = "M", PaymentMode = "A",
                    MainPlanSA = 250000, BasicContributionAnnual = 50000, BasicContributionModal = 50000,
                    Riders = new[] { 2, 3 }.Select(b => new { RiderCode = b, RiderTerm = 10, PaymentTerm = 10, SAPercent = 100 }) }))["Riders"];
                foreach (var rider in riders)
                    Assert.Equal(Math.Round(250000 * Convert.ToDouble(One("select m_rate from glas_sub_prod_mort_rt_t where sub_product_code = 1301 and benefit_code = :B " +
                        "and m_age = 36 and gender = 'M' and m_year = 1", P("B", (int)rider["RiderCode"])))), (double)rider["RiderContribution"]);
                Assert.Equal("true", Post("api/Illustration/SaveDetail", new { o = "1", p1 = "13", p3 = "1", p4 = "13", p5 = (string)illustration["DocYear"], p6 = (string)illustration["DocNo"],
                    p7 = "1", p8 = "1301", p10 = "", p11 = "", p9 = riders.ToString(Formatting.None) }));
                Post("api/Illustration/ConvertToProposal", new { ParamsPost = new { o = "1", p1 = "13", p3 = "1", p4 = "13",
                    p5 = (string)illustration["DocYear"], p6 = (string)illustration["DocNo"], p7 = "1", p8 = "1301" } });
                proposal = (JObject)List("api/ProposalEntry/GetLookUp", new { o = "1", p1 = "Q", p2 = "1", p3 = "13", p4 = "13", p5 = "D", p10 = cnic,
                    p11 = "0", p12 = "0", p13 = "0", p15 = "0", p16 = "0", p22 = today, p23 = today }).Single();
                string refNo = (string)proposal["DOC_REFERENCE_NO"], docNo = (string)proposal["DOCUMENT_NO"];
                // the same illustration converted again: the code's own duplicate message names the proposal
                Assert.Equal("Illustration is Already Converted to Proposal no. " + refNo, (string)JObject.Parse(Post("api/Illustration/ConvertToProposal", new { ParamsPost = new { o = "1", p1 = "13",
                    p3 = "1", p4 = "13", p5 = (string)illustration["DocYear"], p6 = (string)illustration["DocNo"], p7 = "1", p8 = "1301" } }))["message"]);
                string[] key = ((string)proposal["DOC_REFERENCE_KEY"]).Split(',');
                Func<string, string, string> header = (type, cols) => One("select " + cols + " from il_doc_header_t where document_type = :T and document_no = :N and sub_product_code = 1301",
                    P("T", type), P("N", docNo));
                FillProposalTabs(proposal);

                // submitted to underwriting: pending, standard decision
                Assert.StartsWith("{\"message\":\"\",\"data\":{", Post("api/ProposalEntry/PostDocument", DocBody(refNo, key)));
                Assert.Equal("Y|1|1", header("Q", "submit_tag || '|' || undwt_status || '|' || undwt_decision"));
                // the underwriter's customer profile lists the client's documents with it (DocHeaderUtilityILAS.GetCustomerDocuments)
                Assert.Contains("\"" + refNo + "\"", Post("api/UnderwritingEntry/GetCustomerProfile", new { o = key[0], p2 = key[1], p3 = key[2], p4 = key[3], p5 = key[4],
                    p6 = key[5], p7 = key[11], p8 = key[6], p9 = key[7], p10 = key[8], p11 = key[9], p12 = key[10] }));

                // the provisional receipt against the proposal (its header as the receipt screen's save leaves it), its amount
                // received, cleared: the proposal holds it in suspense and the ledger has the receipt's voucher
                Db.Execute("insert into il_pr_header_t (org_id, branch_id, application_id, receipt_no, pr_year, pr_month, pr_ref_no, knockoff_date, " +
                    "bank_account_code, instrument_type, instrument_amount, created_by, creation_date) values (1, 1, '13', :R, '2026', '12', :PR, trunc(sysdate), '1', 'C', 52000, 'admin', sysdate)",
                    P("R", receipt), P("PR", "PR-IL-" + receipt));
                var detail = new { DOCUMENT_NO = docNo, DOCUMENT_TYPE = "Q", ENDORSEMENT_NO = 0, GDH_DOC_REFERENCE_NO = refNo, GDH_DOC_REF_NO_KEY = (string)proposal["DOC_REFERENCE_KEY"],
                    MASTER_REF_NO = (string)proposal["MASTER_REF_NO"], ISSUE_COUNT = 1, GDH_GROSS_PREMIUM = 50000, ADVANCE_AMOUNT = 52000, RECEIVED_AMOUNT = 52000,
                    RECEIPT_NO = receipt, PR_YEAR = "2026", PR_MONTH = "12", DUE_DATE = DateTime.Now.ToString("dd-MM-yyyy") };
                var pr = new { ORG_ID = 1, BRANCH_ID = 1, APPLICATION_ID = 13, RECEIPT_NO = receipt, PR_YEAR = "2026", PR_MONTH = "12", PR_NO = receipt, STATUS = "Clear",
                    CLEARENCE_DATE = today, VOUCHER_TYPE = "JV", BANK_ACCOUNT_CODE = "1", INSTRUMENT_AMOUNT = 52000, POLICY_HOLDER_NAME = name, Details = new[] { detail } };
                Assert.Equal("\"Add To Receipt Sucessfully\"", Post("api/ProvisionalReceiptIL/SaveProvisonalReceiptDetail", pr));
                Assert.Equal("\"Amount Saved Sucessfully\"", Post("api/ProvisionalReceiptIL/UpdateProvisonalReceiptDetail", pr));
                Assert.Equal("\"Record Clear Sucessfully\"", Post("api/ProvisionalReceiptIL/ClearReceipt", pr));
                Assert.Equal("52000", header("Q", "advance_amount"));
                Assert.Equal("52000|1301101", One("select sum(d.credit_base_curr) || '|' || max(d.coa_code) from gl_voucher_header_t h join gl_voucher_detail_t d on d.org_id = h.org_id " +
                    "and d.branch_id = h.branch_id and d.voucher_type = h.voucher_type and d.fiscal_year = h.fiscal_year and d.voucher_no = h.voucher_no " +
                    "where h.doc_ref_no = :PR and d.credit_base_curr > 0", P("PR", "PR-IL-" + receipt)));

                // underwriting: the underwriter's standard decision, then the approval (issuance pending)
                Assert.Equal("\"Status Updated Successfully\"", Post("api/UnderwritingEntry/UpdateDecision", UwBody(refNo, key, "Q", 1)));
                Assert.Equal("\"Proposal Approved Successfully\"", Post("api/UnderwritingEntry/ApproveProposal", UwBody(refNo, key, "Q", 1)));
                Assert.Equal("9|admin", header("Q", "undwt_status || '|' || proposal_approved_by"));

                // the policy issued from it and posted: the settlement screen lists it among the posted policies
                string policyRef = "ILM/" + docNo + "/" + key[7] + "-1";
                Assert.Equal("\"New Ref. No. " + policyRef + " Created Successfully\"", Post("api/ProposalEntry/ConvertToPolicy", UwBody(refNo, key, "Q", 1)));
                string[] policyKey = (string[])key.Clone();
                policyKey[5] = "P";
                Assert.StartsWith("{\"message\":\"\",\"data\":{\"Installments\":[{", Post("api/ProposalEntry/PostPolicy", DocBody(policyRef, policyKey)));
                Assert.Equal("Y|Y", header("P", "posting_tag") + "|" + header("Q", "policy_posted"));
                Assert.Equal("1,2,3", One("select string_agg(benefit_code::text, ',' order by benefit_code) from tk_ill_doc_riders where document_type = 'P' and document_no = :N " +
                    "and sub_product_code = 1301", P("N", docNo)));
                // the posting allocates its first installment from the suspense and puts it in force: the issued-policies inquiry shows it on its first anniversary
                Assert.Equal(name, (string)List("api/IssuedPoliciesInquiry/GetLookUp", new { p1 = header("P", "to_char(add_months(comm_date, 12), 'DD/MM/YYYY')"), p2 = "A", p4 = policyRef })
                    .Single(r => (string)r["DOC_REFERENCE_NO"] == policyRef)["FIRST_NAME"]);
                var posted = List("api/SettlementEntryIL/GetPostedPolicies", new { o = "1", p1 = "1" });
                Assert.Equal(name, (string)posted.Single(r => (string)r["DOC_REFERENCE_NO"] == policyRef)["NAME1"]);
                Assert.Contains("Document Already Posted", (string)JObject.Parse(Post("api/ProposalEntry/PostPolicy", DocBody(policyRef, policyKey)))["message"]);

                // the posting's allocation gave the policy's agent (the house agent, plan 1301's 10 per cent) a commission cycle line: the
                // commission cycle process takes it into a batch (its header as the screen's save leaves it) and posts it, which settles
                // the line and makes the agent's payable advice
                var line = (JObject)List("api/ILCommissionCycleProcess/GetCommissionCycleData", new { o = "1", p1 = "1", p3 = "1", p4 = "1" })
                    .Single(r => (string)r["DOC_REFERENCE_NO"] == policyRef);
                Db.Execute("insert into il_comm_cycle_header_t (org_id, branch_id, batch_no, batch_name, lock_flag, post_flag, created_by, creation_date) " +
                    "values (1, 1, :B, 'chain test', 'N', 'N', 'admin', sysdate)", P("B", receipt));
                // sent back as the screen's script sends a row: whole numbers without a fraction
                foreach (var f in line.Properties().Where(f => f.Value.Type == JTokenType.Float && (double)f.Value % 1 == 0).ToList()) f.Value = (long)(double)f.Value;
                line["PRODUCT_CODE"] = line["MAIN_PRODUCT_CODE"];
                line["PAYMENT_AMOUNT"] = line["COMM_OS"];
                line["DOC_REF_NO_KEY"] = string.Join(",", policyKey);
                Assert.Equal("\"Add To Receipt Sucessfully\"", Post("api/ILCommissionCycleProcess/SaveDetail", new { ORG_ID = 1, BRANCH_ID = 1, BATCH_NO = receipt, Details = new[] { line } }));
                Assert.Equal("\"Posted Sucessfully\"", Post("api/ILCommissionCycleProcess/UpdateILCommisionHeader", new { ORG_ID = 1, BRANCH_ID = 1, BATCH_NO = receipt,
                    BATCH_NAME = "chain test", LOCK_FLAG = "Y", POST_FLAG = "Y", POST_DATE = today, POSTED_USER_NAME = "admin", Details = new[] { line } }));
                Assert.Equal("5085|5085", One("select commission_amount || '|' || nvl(comm_settled, 0) from il_doc_commission_cycle_t where doc_reference_no = :R and agent_code = '1'", P("R", policyRef)));
                Assert.Equal("CP|5085|1301111|5085", One("select h.advice_type || '|' || h.advice_amount || '|' || s.coa_code || '|' || s.credit_base_curr from gl_advice_header_t h " +
                    "join gl_advice_sub_ledger_t s on s.org_id = h.org_id and s.branch_id = h.branch_id and s.advice_type = h.advice_type and s.fiscal_year = h.fiscal_year " +
                    "and s.advice_no = h.advice_no where h.commission_batch_number = :B and s.sl_code = '1'", P("B", "IL-COMM-" + receipt)));

                // a settlement of 1,000 of the policy's regular suspense, payable (its header as the settlement screen's save leaves
                // it), cleared: the policy's suspense goes down by it and the ledger has the payable advice
                string suspense = header("P", "advance_amount");
                Db.Execute("insert into il_doc_settlement_hd_t (org_id, branch_id, sett_no, sett_type, settlement_category_code, sett_amount, regular_amount, " +
                    "net_settlement_amount, amount_type, sett_payable_to, payment_type, request_date, sett_date, lock_flag, pmd_ref_no, pmd_ref_no_key, created_by, creation_date) " +
                    "values (1, 1, :S, 2, 1, 1000, 1000, 1000, 2, 1, 'C', trunc(sysdate), trunc(sysdate), 'Y', :M, :K, 'admin', sysdate)",
                    P("S", receipt), P("M", header("P", "master_ref_no")), P("K", string.Join(",", policyKey)));
                Assert.Equal("\"Settlement Cleared Successfully\"", Post("api/SettlementEntryIL/ClearSettlement", new { ORG_ID = 1, BRANCH_ID = 1, SETT_NO = receipt }));
                Assert.Equal((Convert.ToDouble(suspense) - 1000).ToString(), header("P", "advance_amount"));
                Assert.Equal("Y|1000", One("select s.post_flag || '|' || a.advice_amount from il_doc_settlement_hd_t s join gl_advice_header_t a on a.doc_ref_no = 'ST-IL-' || s.sett_no " +
                    "where s.org_id = 1 and s.branch_id = 1 and s.sett_no = :S", P("S", receipt)));
                Assert.Contains(List("api/SettlementEntryIL/GetSettlement", new { o = "1", p1 = "1", p2 = "13" }), r => (int)r["SETT_NO"] == receipt && (double)r["REGULAR_AMOUNT"] == 1000);

                // the settlement's attachment, then a file of the same name too large to take: the code's message, and the first stays
                Func<byte[], string> attach = bytes =>
                {
                    var form = new MultipartFormDataContent { { new StringContent("1"), "org_id" }, { new StringContent("1"), "BRANCH_ID" }, { new StringContent(receipt.ToString()), "SETT_NO" } };
                    form.Add(new ByteArrayContent(bytes), "file", "settlement.pdf");
                    return Http.PostAsync("api/SettlementEntryIL/SaveAttachment", form).Result.Content.ReadAsStringAsync().Result;
                };
                byte[] first = Encoding.ASCII.GetBytes("settlement " + receipt);
                attachments = System.IO.Directory.GetParent(JsonConvert.DeserializeObject<string>(attach(first))).Parent.Parent.FullName;
                Assert.Contains("The file is larger than the allowed size of 4 MB.", attach(new byte[5 * 1024 * 1024]));
                Assert.Equal(first, Http.GetByteArrayAsync("api/SettlementEntryIL/DownloadAttachment?p1=1&p2=1&p3=" + receipt + "&p4=settlement.pdf").Result);
            }
            finally
            {
                if (attachments != null && System.IO.Directory.Exists(attachments)) System.IO.Directory.Delete(attachments, true);
                Clean(proposal == null ? null : (string)proposal["DOCUMENT_NO"], proposal == null ? null : (string)proposal["CLIENT_CODE"], cnic, receipt);
                if (agentLedger) Db.Execute("delete from gl_subledger_accounts where org_id = 1 and sl_type = 'AGT' and sl_code = '1' and auto_tag = 'Y'");
                Db.Execute("delete from glas_sub_prod_questions_t where org_id = 1 and question_id = :Q", P("Q", question));
                Db.Execute("delete from pf_risk_prof_question_setup_t where org_id = 1 and question_id = :Q", P("Q", question));
            }
        }
    }
}
