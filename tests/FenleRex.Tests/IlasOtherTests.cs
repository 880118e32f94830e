/*
 * Drives the individual life back office through its HTTP routes against a live database and
 * checks the reply text, the JSON rows and sometimes the table rows written. Most tests seed a
 * bare policy header with Policy and its Detail rows. Some build a fully posted policy through the
 * proposal routes with ChainPolicy. Each test then calls Post or List and asserts on the answer.
 * Policy instances collect in the static Policy.Made list and every other direct insert pushes its
 * delete onto undo, and xUnit's call to Dispose after each test removes both. ChainPolicy rows sit
 * in neither list, so the tests that build one clean it up in their own finally block.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// Individual life jobs besides the proposal chain (inquiries, hold/release, commission, unit, PMD, money transfer,
    /// top-up, CyveNo, MonxMont, knock-off): each over HTTP with the bearer token, on a policy each test makes itself
    /// (IL_DOC_HEADER_T of plan 13/1301, organisation 1, branch 1, with a unique document number).
    /// </summary>
    [Collection("Individual life proposals")]
    public class IlasOtherTests : IDisposable
    {
        /// <summary>Deletes the policies the test made (Policy) by their exact key, and the other rows it inserted (undo).</summary>
        public void Dispose()
        {
            // For each policy this test made, deletes the header and the five detail tables by org
            // 1, plan 1301, year 2026 and its document number. The header is matched on the
            // policy's own type (P or Q). The detail tables are matched on P, because
            // Policy.Detail always writes P.
            foreach (var pol in Policy.Made)
            {
                foreach (string table in new[] { "IL_DOC_HEADER_T", "IL_DOC_CLIENT_PERS_INFO_T", "IL_DOC_COMMISSION_CYCLE_T", "IL_DOC_HISTORY_T", "IL_DOC_INSTALLMENTS_ALLOC_T", "IL_DOC_MED_DTL_HIST_T" })
                    Db.Execute("delete from " + table + " where ORG_ID = 1 and SUB_PRODUCT_CODE = 1301 and DOCUMENT_YEAR = '2026' and DOCUMENT_NO = :D and DOCUMENT_TYPE = :T",
                        P("D", pol.DocNo), P("T", table == "IL_DOC_HEADER_T" ? pol.DocType : "P"));
            }
            // Made is static and shared by every instance, so it must be emptied here. Otherwise
            // the next test's Dispose would repeat deletes for policies that are already gone.
            Policy.Made.Clear();
            // Runs the registered deletes in the order they were added, not in reverse, so a test
            // that needs a child row gone before its parent registers the child first.
            foreach (Action a in undo) a();
        }

        /// <summary>
        /// Delete actions for rows a test inserted outside Policy. xUnit builds a new class
        /// instance for each test, so this list only ever holds the current test's actions.
        /// </summary>
        readonly System.Collections.Generic.List<Action> undo = new System.Collections.Generic.List<Action>();

        /// <summary>
        /// Seeds an agent whose name is "Agent " plus the id, which the commission tests later
        /// compare with the AGENT_NAME the API joins in. Its delete is queued on undo.
        /// </summary>
        void InsertAgent(string agent)
        {
            Db.Execute("insert into AM_AGENT_T (ORG_ID, AGENT_ID, AGENT_NAME) values (1, :A, :N)", P("A", agent), P("N", "Agent " + agent));
            undo.Add(() => Db.Execute("delete from AM_AGENT_T where ORG_ID = 1 and AGENT_ID = :A", P("A", agent)));
        }

        /// <summary>
        /// Opens a new bearer client for each call, serialises the body as UTF-8 JSON and blocks on
        /// the reply. HttpClient does not throw on an error status, so an error body comes back as
        /// text and fails the caller's assertion with its content visible.
        /// </summary>
        static string Post(string path, object body)
        {
            using (var http = Host.BearerClient())
                return http.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"))
                    .Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Checks that the body starts with "[" before parsing it. When a route answers with a
        /// message or an error page instead of rows, the failure then shows the path and that text
        /// rather than a JSON parse exception.
        /// </summary>
        static JArray List(string path, object body)
        {
            string s = Post(path, body);
            Assert.True(s.StartsWith("["), path + ": " + s);
            return JArray.Parse(s);
        }

        /// <summary>
        /// Takes the first 8 of a new GUID's 32 hex digits, upper-cased, giving a short value that
        /// is distinct for each call, for names, CNICs, classes and remarks.
        /// </summary>
        static string Unique() { return Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper(); }

        /// <summary>
        /// A posted policy in force (status 8), paid annually, commenced on 14-01-2026. Its number is a free one of the 6 digits
        /// that the code numbers the year's proposals and policies with (max + 1); the class's Dispose deletes it.
        /// </summary>
        sealed class Policy
        {
            /// <summary>
            /// Shared by every test instance and read by Dispose. The constructor adds to it before
            /// its insert runs, so a failed insert only leads to a delete that matches nothing.
            /// </summary>
            public static readonly System.Collections.Generic.List<Policy> Made = new System.Collections.Generic.List<Policy>();
            /// <summary>
            /// Cnic is "42101" followed by 8 random digits from 10000000 to 99999998 (upper bound
            /// exclusive), so always 13 digits, for example 4210112345678. A new Random is made for
            /// each policy.
            /// </summary>
            public readonly string DocNo, DocType, RefNo, Key, Cnic = "42101" + new Random().Next(10000000, 99999999);
            /// <summary>
            /// Defaults give a P document in status 8 commencing 14-01-2026. The lapse test passes
            /// 20, and the proposal tests pass status 1 with type "Q".
            /// </summary>
            public Policy(int status = 8, string commDate = "14-01-2026", string docType = "P")
            {
                // The free number is used as DOCUMENT_NO and also as CLIENT_CODE in the insert
                // below. The issued-policies test relies on that to join its client row.
                DocNo = Db.FreeDocNo("IL_DOC_HEADER_T");
                DocType = docType;
                Made.Add(this);
                // The reference "ILP-" + number is bound to both DOC_REFERENCE_NO and
                // MASTER_REF_NO through the single :REF parameter. Inquiries that return either
                // column can therefore be compared with RefNo.
                RefNo = "ILP-" + DocNo;
                // Twelve comma-separated parts: org, branch, main product 13, plan 1301, takaful
                // type I, document type, record O, year 2026, issue 1, endorsement 0, application
                // 13, number. For number 123456 and type P this gives
                // "1,1,13,1301,I,P,O,2026,1,0,13,123456", and tests match DOC_REFERENCE_KEY
                // columns against it.
                Key = "1,1,13,1301,I," + docType + ",O,2026,1,0,13," + DocNo;
                // The header is inserted already posted (POSTING_TAG 'Y') with annual payment mode
                // 'A'. The bulk posting test turns it back to 'N', and the money transfer test
                // adds an advance amount afterwards.
                Db.Execute("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, " +
                    "DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, DOC_REFERENCE_NO, MASTER_REF_NO, " +
                    "DOC_REFERENCE_KEY, UNDWT_STATUS, POSTING_TAG, COMM_DATE, CNIC_NO, NAME1, PAYMENT_MODE, CLIENT_CODE, CREATION_DATE) values " +
                    "(1, 1, '13', 13, 1301, 'I', :DT, :DOC, 'O', '2026', '1', '0', :REF, :REF, :KEY, :ST, 'Y', to_date(:CD, 'dd-mm-yyyy'), :CNIC, " +
                    "'Test Holder', 'A', :CC, sysdate)",
                    P("DT", docType), P("DOC", DocNo), P("CC", DocNo), P("REF", RefNo), P("KEY", Key), P("ST", status), P("CD", commDate), P("CNIC", Cnic));
            }

            /// <summary>A row of a detail table keyed like the header, with more columns.</summary>
            public void Detail(string table, string cols, string vals, params OracleParameter[] more)
            {
                // The caller's cols and vals are appended after the fixed key columns, and any
                // extra placeholders in vals need matching parameters in more. :DOC is supplied
                // here, and the row always carries document type 'P' whatever the header's type.
                var ps = new System.Collections.Generic.List<OracleParameter> { P("DOC", DocNo) };
                ps.AddRange(more);
                Db.Execute("insert into " + table + " (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, " +
                    "DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, " + cols + ") values " +
                    "(1, 1, '13', 13, 1301, 'I', 'P', :DOC, 'O', '2026', '1', '0', " + vals + ")", ps.ToArray());
            }
        }

        /// <summary>
        /// Shorthand for a named Oracle parameter. The provider infers its database type from the
        /// value's .NET type, so ints and strings bind differently.
        /// </summary>
        static OracleParameter P(string name, object value) { return new OracleParameter(name, value); }

        /// <summary>
        /// A policy made and posted through the main chain (IlasChainTests' steps): illustration, proposal, lock, underwriting
        /// submission, its receipt of 100,000 cleared into the proposal's suspense, approval, policy issued and posted (its first
        /// installment of 50,000 allocated from the suspense).
        /// </summary>
        internal sealed class ChainPolicy
        {
            /// <summary>
            /// Cnic and Name carry a fresh Unique value, so the proposal lookup by CNIC finds only
            /// this chain's proposal. RefNo, DocNo and Client are filled in by the constructor from
            /// the lookup row and the policy conversion.
            /// </summary>
            public readonly string Cnic = "ILO-" + Unique(), Name = "Other " + Unique(), RefNo, DocNo, Client;
            /// <summary>
            /// The proposal's key parts, in the same twelve-part order as Policy.Key. The
            /// constructor changes element 5 from Q to P after conversion, so everything read later
            /// through Key or KeyText addresses the policy.
            /// </summary>
            public readonly string[] Key;
            /// <summary>
            /// Random 9-digit receipt number from 800000000 to 899999998. It is used as the receipt
            /// number, the PR number and inside "PR-IL-", and it is passed to Clean so the receipt
            /// rows can be found again.
            /// </summary>
            readonly int receipt = new Random().Next(800000000, 899999999);
            public string KeyText { get { return string.Join(",", Key); } }
            /// <summary>
            /// One application-13 page client shared by every ChainPolicy, built on the first Send.
            /// The chain's routes go through it and not through the bearer client that Post uses.
            /// </summary>
            static readonly Lazy<HttpClient> Client13 = new Lazy<HttpClient>(() => Host.PageClient(13));

            /// <summary>
            /// Same request shape as Post, but sent through the shared page client. The body is
            /// returned whatever the status code.
            /// </summary>
            static string Send(string path, object body)
            {
                return Client13.Value.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
            }

            /// <summary>
            /// VALS pairs the key with COLS position by position. ParamsPost maps the parts to
            /// other names: o and p2 to p5 take parts 0 to 4, p7 to p11 take parts 6 to 10, p12
            /// takes the plan (part 3), p6 takes the number (part 11) and p13 takes the reference.
            /// </summary>
            static object DocBody(string refNo, string[] key)
            {
                return new { ORG_ID = 1, BRANCH_ID = 1, APPLICATION_ID = 13, REF_NO = refNo, COLS = new[] { "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE",
                    "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR", "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "DOCUMENT_NO" }, VALS = key,
                    ParamsPost = new { o = key[0], p2 = key[1], p3 = key[2], p12 = key[3], p4 = key[4], p5 = key[5], p7 = key[6], p8 = key[7], p9 = key[8],
                        p10 = key[9], p11 = key[10], p6 = key[11], p13 = refNo } };
            }

            /// <summary>
            /// Unlike DocBody, p4 here is the plan (part 3), p5 to p6 take parts 4 to 5, p7 is the
            /// number (part 11) and p8 to p12 take parts 6 to 10. The contribution of 50,000 annual
            /// matches the illustration. Key is passed by reference, so a body built after Key[5]
            /// changes carries P.
            /// </summary>
            static object UwBody(string refNo, string[] key)
            {
                return new { ORG_ID = 1, BRANCH_ID = 1, APPLICATION_ID = 13, REF_NO = refNo, DOC_TYPE = "Q", DECISION_CODE = 1, UNDWT_NOTES = "other test", Requirements = new object[0],
                    ExpectedCommDate = DateTime.Now.ToString("dd/MM/yyyy"), Age = 36, Gender = "M", PaymentMode = "A", BasicContributionModal = 50000, BasicContributionAnnual = 50000,
                    COLS = new[] { "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR",
                        "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "DOCUMENT_NO" }, VALS = key,
                    ParamsPost = new { o = key[0], p2 = key[1], p3 = key[2], p4 = key[3], p5 = key[4], p6 = key[5], p7 = key[11], p8 = key[6], p9 = key[7],
                        p10 = key[8], p11 = key[9], p12 = key[10], p13 = refNo } };
            }


            /// <summary>Deletes the chain's rows as IlasChainTests does: the document number's rows on plan 1301, receipt, voucher, client, illustration.</summary>
            public void Clean() { IlasChainTests.Clean(DocNo, Client, Cnic, receipt); }
            /// <summary>
            /// Each step needs what the step before it left: illustration, proposal, detail rows,
            /// lock, post, receipt, clearing, decision, approval, conversion and policy posting.
            /// Any failure runs Clean and then rethrows, so a half-built chain does not stay in the
            /// database.
            /// </summary>
            public ChainPolicy()
            {
                // Today in dd/MM/yyyy is used as the commencement date, the lookup range and the
                // clearance date. The receipt detail's due date uses dd-MM-yyyy instead.
                string today = DateTime.Now.ToString("dd/MM/yyyy");
                try
                {
                // An annual plan of 50,000 with cover multiple 5 gives a sum covered of 250,000 (5
                // × 50,000). The reply's DocYear and DocNo identify the illustration to convert
                // next.
                var ill = JObject.Parse(Send("api/Illustration/SaveIllustrationHeader", new { OrgId = 1, BranchId = 1, ApplicationId = "13", MainProductCode = 13,
                    SubProductCode = 1301, Name1 = Name, LastName1 = "Tester", CNICNo = Cnic, DOB = "01/01/1990", Age1 = 36, Gender1 = "M", MobileNo = "03001234567",
                    PolicyTerm = 10, PaymentTerm = 10, PaymentMode = "A", BasicContributionModal = 50000, BasicContributionAnnual = 50000, TotalContributionModal = 50000,
                    CoverMultiple = 5, SumCoveredModal = 250000, CommDate = today, ChannelId = 1, ModelId = 1, AgentId = 1, PartnerId = 1, PartnerBranchId = 1,
                    NoOfPersons = 1, TaxStatus = "N", TitleCode = "1" }));
                // Converts the illustration to a proposal, addressed by its year (p5) and number
                // (p6).
                Send("api/Illustration/ConvertToProposal", new { ParamsPost = new { o = "1", p1 = "13", p3 = "1", p4 = "13", p5 = (string)ill["DocYear"],
                    p6 = (string)ill["DocNo"], p7 = "1", p8 = "1301" } });
                // Looks up type-Q proposals for today with this chain's CNIC in p10. Single fails
                // if the conversion made none or more than one.
                var q = (JObject)JArray.Parse(Send("api/ProposalEntry/GetLookUp", new { o = "1", p1 = "Q", p2 = "1", p3 = "13", p4 = "13", p5 = "D", p10 = Cnic,
                    p11 = "0", p12 = "0", p13 = "0", p15 = "0", p16 = "0", p22 = today, p23 = today })).Single();
                // qRef is the proposal's reference, used by the lock, the proposal posting and the
                // underwriting calls. Number, client and key come from the same row.
                string qRef = (string)q["DOC_REFERENCE_NO"];
                DocNo = (string)q["DOCUMENT_NO"];
                Client = (string)q["CLIENT_CODE"];
                Key = ((string)q["DOC_REFERENCE_KEY"]).Split(',');
                // Twelve key columns plus client code, bound as :K0 to :K11 and :CC in the order
                // of Key.
                const string cols = "org_id, branch_id, main_product_code, sub_product_code, takaful_type, document_type, record_type, document_year, issue_count, endorsement_no, application_id, document_no, client_code";
                const string vals = ":K0, :K1, :K2, :K3, :K4, :K5, :K6, :K7, :K8, :K9, :K10, :K11, :CC";
                // Builds a new parameter array on each call, so every insert below gets its own
                // OracleParameter objects.
                Func<OracleParameter[]> ps = () => Key.Select((v, i) => P("K" + i, v)).Concat(new[] { P("CC", Client) }).ToArray();
                // Fills the proposal's remaining tabs directly: profession, correspondence
                // address, a single fund at 100 percent and a beneficiary at 100 percent.
                Db.Execute("insert into il_doc_client_prof_info_t (" + cols + ", designation) values (" + vals + ", 'Engineer')", ps());
                Db.Execute("insert into il_doc_address_t (" + cols + ", sr_no, address_description, correspondence_tag) values (" + vals + ", 1, '1 Test Street', 'Y')", ps());
                // The fund table has no client_code, so the column and :CC are cut from the text
                // and only the first 12 parameters, K0 to K11, are bound.
                Db.Execute("insert into tk_ill_doc_funds (" + cols.Replace(", client_code", "") + ", fund_code, fund_share) values (" + vals.Replace(", :CC", "") + ", 1, 100)", ps().Take(12).ToArray());
                Db.Execute("insert into il_doc_beneficiary_t (" + cols + ", beneficiary_name, cnic_no, percentage) values (" + vals + ", 'Ben Tester', '11111-1111111-1', 100)", ps());
                // Sets the proposal's contact row to channel 'S' with a mobile number, matching it
                // on main product, type, number and year from the key.
                Db.Execute("update il_doc_contact_t set communication_channel = 'S', mobile_phone = '03001234567' where main_product_code::text = :K2 and document_type = :K5 and document_no = :K11 and document_year = :K7",
                    P("K2", Key[2]), P("K5", Key[5]), P("K11", Key[11]), P("K7", Key[7]));
                // The checklist key reorders the parts to org, branch, main product, takaful type,
                // type, number, record, year, issue, endorsement, application, plan, then appends
                // "-MEMBER". For example: "1,1,13,I,Q,123456,O,2026,1,0,13,1301-MEMBER".
                Db.Execute("insert into checklist_answers_t (org_id, checklist_key, question_id, answer) values (1, :CK, 1, '0')", P("CK",
                    string.Join(",", Key[0], Key[1], Key[2], Key[4], Key[5], Key[11], Key[6], Key[7], Key[8], Key[9], Key[10], Key[3]) + "-MEMBER"));
                    // The lock must answer with exactly this JSON string before the proposal is
                    // posted.
                    string locked = Send("api/ProposalEntry/LockDocument", DocBody(qRef, Key));
                    Assert.True(locked == "\"Document Locked Successfully\"", locked);
                // A successful posting answers with a JSON object whose message is empty.
                Assert.StartsWith("{\"message\":\"\",\"data\":{", Send("api/ProposalEntry/PostDocument", DocBody(qRef, Key)));
                // Receipt header of 100,000 for December 2026. The receipt number doubles as the
                // PR number inside "PR-IL-".
                Db.Execute("insert into il_pr_header_t (org_id, branch_id, application_id, receipt_no, pr_year, pr_month, pr_ref_no, knockoff_date, bank_account_code, " +
                    "instrument_type, instrument_amount, created_by, creation_date) values (1, 1, '13', :R, '2026', '12', :PR, trunc(sysdate), '1', 'C', 100000, 'admin', sysdate)",
                    P("R", receipt), P("PR", "PR-IL-" + receipt));
                // The detail sets an advance of 100,000 against the proposal (type Q, gross
                // 50,000). The same body is sent to save, update and clear.
                var pr = new { ORG_ID = 1, BRANCH_ID = 1, APPLICATION_ID = 13, RECEIPT_NO = receipt, PR_YEAR = "2026", PR_MONTH = "12", PR_NO = receipt, STATUS = "Clear",
                    CLEARENCE_DATE = today, VOUCHER_TYPE = "JV", BANK_ACCOUNT_CODE = "1", INSTRUMENT_AMOUNT = 100000, POLICY_HOLDER_NAME = Name, Details = new[] { new {
                        DOCUMENT_NO = DocNo, DOCUMENT_TYPE = "Q", ENDORSEMENT_NO = 0, GDH_DOC_REFERENCE_NO = qRef, GDH_DOC_REF_NO_KEY = (string)q["DOC_REFERENCE_KEY"],
                        MASTER_REF_NO = (string)q["MASTER_REF_NO"], ISSUE_COUNT = 1, GDH_GROSS_PREMIUM = 50000, ADVANCE_AMOUNT = 100000, RECEIVED_AMOUNT = 100000,
                        RECEIPT_NO = receipt, PR_YEAR = "2026", PR_MONTH = "12", DUE_DATE = DateTime.Now.ToString("dd-MM-yyyy") } } };
                // The detail is saved and then updated before clearing. Only the clearing reply is
                // checked.
                Send("api/ProvisionalReceiptIL/SaveProvisonalReceiptDetail", pr);
                Send("api/ProvisionalReceiptIL/UpdateProvisonalReceiptDetail", pr);
                Assert.Equal("\"Record Clear Sucessfully\"", Send("api/ProvisionalReceiptIL/ClearReceipt", pr));
                // The decision is recorded before approval, and both use the underwriting body
                // still carrying type Q.
                Assert.Equal("\"Status Updated Successfully\"", Send("api/UnderwritingEntry/UpdateDecision", UwBody(qRef, Key)));
                Assert.Equal("\"Proposal Approved Successfully\"", Send("api/UnderwritingEntry/ApproveProposal", UwBody(qRef, Key)));
                // The policy reference the conversion must report: "ILM/" + number + "/" + year +
                // "-1", for example ILM/123456/2026-1.
                RefNo = "ILM/" + DocNo + "/" + Key[7] + "-1";
                Assert.Equal("\"New Ref. No. " + RefNo + " Created Successfully\"", Send("api/ProposalEntry/ConvertToPolicy", UwBody(qRef, Key)));
                // From here the key describes the policy. PostPolicy and KeyText both rely on this
                // change.
                Key[5] = "P";
                // Posting the policy answers with its installment list, which has at least one
                // entry.
                Assert.StartsWith("{\"message\":\"\",\"data\":{\"Installments\":[{", Send("api/ProposalEntry/PostPolicy", DocBody(RefNo, Key)));
                }
                catch { Clean(); throw; }
            }
        }

        /// <summary>
        /// The hold row's PROCESS_ID is the table's max plus 1, and 1 on an empty table through nvl
        /// (for example, max 41 gives 42). The lock flag is set before the post flag. After that
        /// the held list for H, application 13 and Y shows the policy, and an unknown record type
        /// "X" is refused.
        /// </summary>
        [Fact]
        public void PolicyHoldReleasePostsTheHoldOnThePolicy()
        {
            var pol = new Policy();
            int id = Convert.ToInt32(Db.Query("select nvl(max(PROCESS_ID),0)+1 from IL_POLICY_HOLD_T").Rows[0][0]);
            Db.Execute("insert into IL_POLICY_HOLD_T (ORG_ID, PROCESS_ID, PROCESS_TYPE, DOCUMENT_REF_NO, DOCUMENT_REF_KEY, REQUEST_DATE, PROCESS_DATE) " +
                "values (1, :ID, 'H', :REF, :KEY, sysdate, sysdate)", P("ID", id), P("REF", pol.RefNo), P("KEY", pol.Key));
            undo.Add(() => Db.Execute("delete from IL_POLICY_HOLD_T where ORG_ID = 1 and PROCESS_ID = :ID", P("ID", id)));
            Assert.Contains("Record Has Been Locked", Post("api/PolicyHoldRelease/UpdateFlag", new { OrgId = 1, PROCESS_ID = id, RecordType = "LOCK_FLAG", DocType = "Y" }));
            Assert.Contains("Record Has Been Posted", Post("api/PolicyHoldRelease/UpdateFlag", new { OrgId = 1, PROCESS_ID = id, RecordType = "POST_FLAG", DocType = "Y" }));
            var held = List("api/PolicyHoldRelease/GetHoldReleaseILPolicies", new { o = "1", p1 = "1", p2 = "H", p3 = "13", p4 = "Y" });
            Assert.Contains(held, r => (string)r["DOCUMENT_NO"] == pol.DocNo);
            Assert.Contains("Invalid Record Type", Post("api/PolicyHoldRelease/UpdateFlag", new { OrgId = 1, PROCESS_ID = id, RecordType = "X", DocType = "Y" }));
        }

        /// <summary>
        /// A status-20 policy with a matching history row. The lapse inquiry filters on status 20
        /// (p3) and this number (p4) and must return exactly one row, labelled as a lapse for
        /// non-payment.
        /// </summary>
        [Fact]
        public void PolicyLapseInquiryShowsTheLapsedPolicy()
        {
            var pol = new Policy(20);
            pol.Detail("IL_DOC_HISTORY_T", "STATUS_CODE, STATUS_DATE, SERIAL_NO", "20, sysdate, 1");
            var rows = List("api/ILPolicyLapseInquiry/GetLookUp", new { o = "1", p3 = "20", p4 = pol.DocNo });
            Assert.Equal(pol.RefNo, (string)Assert.Single(rows)["DOC_REFERENCE_NO"]);
            Assert.Equal("Lapse (Non Payment)", (string)rows[0]["POLICY_STATUS"]);
        }

        /// <summary>
        /// The parameters repeat the policy's key parts, with p12 carrying the plan. The single
        /// history row must give exactly one history entry.
        /// </summary>
        [Fact]
        public void DocHistoryShowsTheStatusHistory()
        {
            var pol = new Policy();
            pol.Detail("IL_DOC_HISTORY_T", "STATUS_CODE, STATUS_DATE, SERIAL_NO, HISTORY_DESCRIPTION", "8, sysdate, 1, 'Issued'");
            var rows = List("api/DocHistory/GetStatusHistory", new { o = "1", p2 = "1", p3 = "13", p12 = "1301", p4 = "I", p5 = "P",
                p6 = pol.DocNo, p7 = "O", p8 = "2026", p9 = "1", p10 = "0", p11 = "13" });
            Assert.Single(rows);
        }

        [Fact]
        public void RenewalInquiryShowsTheInstalmentDue()
        {
            var pol = new Policy();
            // plan 1301 (annual) tells 30 days before the due date: the instalment due 13-01-2027 is told on 14-12-2026
            pol.Detail("IL_DOC_INSTALLMENTS_ALLOC_T", "INSTALLMENT_NO, DUE_DATE, TOTAL_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION_MODAL",
                "2, to_date('13-01-2027', 'dd-mm-yyyy'), 50000, 50000");
            // This route answers with an object, not a list. Its UnpaidRenewalInquiry array must
            // hold just this policy when asked on 14/12/2026 for its number.
            var rows = (JArray)JObject.Parse(Post("api/ILRenewalInquiry/GetLookUp", new { o = "1", p4 = "14/12/2026", p6 = pol.DocNo }))["UnpaidRenewalInquiry"];
            Assert.Equal(pol.RefNo, (string)Assert.Single(rows)["DOC_REFERENCE_NO"]);
        }

        /// <summary>
        /// The client row's code equals the number, which Policy also stored as the header's
        /// CLIENT_CODE. The inquiry date 14/01/2027 is one year after the commencement of
        /// 14-01-2026.
        /// </summary>
        [Fact]
        public void IssuedPoliciesInquiryShowsThePolicyOnItsAnniversary()
        {
            var pol = new Policy();
            pol.Detail("IL_DOC_CLIENT_PERS_INFO_T", "CLIENT_CODE, FIRST_NAME", ":CC, 'Test'", P("CC", pol.DocNo));
            var rows = List("api/IssuedPoliciesInquiry/GetLookUp", new { o = "1", p1 = "14/01/2027", p2 = "A", p4 = pol.DocNo });
            Assert.Equal(pol.RefNo, (string)Assert.Single(rows)["DOC_REFERENCE_NO"]);
        }

        /// <summary>
        /// Searching by the policy number in p21 must return one row whose key text equals
        /// Policy.Key exactly.
        /// </summary>
        [Fact]
        public void PmdInquiryFindsThePolicyByItsReference()
        {
            var pol = new Policy();
            var rows = List("api/PMDInquiry/GetLookUp", new { o = "1", p1 = "P", p2 = "1", p3 = "13", p4 = "13", p5 = "I", p11 = "0", p12 = "0",
                p14 = "false", p15 = "0", p16 = "0", p21 = pol.DocNo });
            Assert.Equal(pol.Key, (string)Assert.Single(rows)["DOC_REFERENCE_KEY"]);
        }

        /// <summary>
        /// Message id is max plus 1. The message is held (HOLD_TAG 'Y') and its REF_NO holds the
        /// policy key. The held list must show the policy's reference for this id. After release it
        /// must appear in the list for R.
        /// </summary>
        [Fact]
        public void SmsInquiryReleasesAHeldMessage()
        {
            var pol = new Policy();
            int id = Convert.ToInt32(Db.Query("select nvl(max(MESSAGE_ID),0)+1 from SMS_MESSAGES_T").Rows[0][0]);
            Db.Execute("insert into SMS_MESSAGES_T (MESSAGE_ID, ORG_ID, MESSAGE_TEXT, MOBILE_NO, STATUS_ID, RETRY_COUNT, REF_NO, HOLD_TAG, CREATION_DATE) " +
                "values (:ID, 1, 'Your policy is issued', '03001234567', 1, 0, :KEY, 'Y', sysdate)", P("ID", id), P("KEY", pol.Key));
            undo.Add(() => Db.Execute("delete from SMS_MESSAGES_T where MESSAGE_ID = :ID and REF_NO = :KEY", P("ID", id), P("KEY", pol.Key)));
            var held = List("api/SMSEMAILInquiry/GetSMSLookUp", new { o = "1", p4 = "H" });
            Assert.Equal(pol.RefNo, (string)Assert.Single(held, r => (int)r["MESSAGE_ID"] == id)["DOC_REFERENCE_NO"]);
            Assert.Contains("Message Released Successfully", Post("api/SMSEMAILInquiry/ReleaseMessage", new { ORG_ID = 1, MESSAGE_ID = new[] { id.ToString() } }));
            Assert.Contains(List("api/SMSEMAILInquiry/GetSMSLookUp", new { o = "1", p4 = "R" }), r => (int)r["MESSAGE_ID"] == id);
        }

        /// <summary>
        /// A random 6-digit screen id keeps the mapping apart from existing screens. SaveMapping
        /// takes an array of field rows, and the read-back by screen, view and sub view must return
        /// only CNIC_NO.
        /// </summary>
        [Fact]
        public void ScreenSetupMapsAFieldToASubView()
        {
            int screen = new Random().Next(100000, 999999);
            Assert.Contains("Record has been Save", Post("api/ILScreenSetup/SaveMapping", new[] { new { ORG_ID = 1, SCREEN_ID = screen, VIEW_ID = 1,
                SUB_VIEW_ID = 1, FIELD_ID = "CNIC_NO", COLUMN_STATUS = "TO", ACTIVE_TAG = "Y", DISPLAY_ORDER = 1 } }));
            undo.Add(() => Db.Execute("delete from SM_SCREEN_SUB_VIEW_FIELDS_T where ORG_ID = 1 and SCREEN_ID = :S and VIEW_ID = 1 and SUB_VIEW_ID = 1 and FIELD_ID = 'CNIC_NO'", P("S", screen)));
            var rows = List("api/ILScreenSetup/GetSaveFieldId", new { o = "1", p1 = screen.ToString(), p2 = "1", p3 = "1" });
            Assert.Equal("CNIC_NO", (string)Assert.Single(rows)["FIELD_ID"]);
        }

        /// <summary>
        /// A status-1 proposal (type Q). Saving the consent header creates an auth code in the
        /// table, which is read back and used as the only key to fetch the header.
        /// </summary>
        [Fact]
        public void DigitalConsentFormShowsTheSavedConsent()
        {
            var prop = new Policy(1, "14-01-2026", "Q");
            Assert.Contains("Record Has Been Saved", Post("api/ILDigitalConsultForm/SaveConsentHeader", new { OrgId = 1, ProposalMasterRefNo = prop.RefNo }));
            undo.Add(() => Db.Execute("delete from IL_CONSENT_HEADER_T where ORG_ID = 1 and PROPOSAL_MASTER_REF_NO = :R", P("R", prop.RefNo)));
            string code = Db.Query("select URL_AUTH_CODE from IL_CONSENT_HEADER_T where PROPOSAL_MASTER_REF_NO = :R", P("R", prop.RefNo)).Rows[0][0].ToString();
            var rows = List("api/ILDigitalConsultForm/GetConsentHeader", new { o = "1", p1 = code });
            Assert.Equal(prop.DocNo, (string)Assert.Single(rows)["DOCUMENT_NO"]);
        }

        /// <summary>
        /// Class "C" plus 8 hex keeps the rate row unique. Only RATE_ACTUAL (column 0) is compared,
        /// as 1.5.
        /// </summary>
        [Fact]
        public void TakafulRateSavesTheRateRow()
        {
            string cls = "C" + Unique();
            Assert.Contains("Rates Saved Successfully", Post("api/TakafulRate/SaveAll", new { COMPANY_CODE = "1", PRODUCT_CODE = "13",
                B_CLASS_CODE = cls, RATE_ACTUAL = 1.5, RATE_DISCOUNTED = 1.2, Fields = new object[0] }));
            undo.Add(() => Db.Execute("delete from TK_B_CLASS_PROD_RATE_T where COMPANY_CODE = '1' and PRODUCT_CODE = '13' and B_CLASS_CODE = :C", P("C", cls)));
            var row = Db.Query("select RATE_ACTUAL, RATE_DISCOUNTED from TK_B_CLASS_PROD_RATE_T where B_CLASS_CODE = :C", P("C", cls)).Rows;
            Assert.Equal(1.5m, Convert.ToDecimal(Assert.Single(row.Cast<System.Data.DataRow>())[0]));
        }

        /// <summary>
        /// The year is drawn from 3000 to 8999, so the seeded age-30 row can be picked out of the
        /// chart that the GET with chart_type R returns.
        /// </summary>
        [Fact]
        public void PmdMortalityChartShowsTheReinsurerRates()
        {
            int year = new Random().Next(3000, 9000);
            Db.Execute("insert into TK_MORTALITY_RATE_REINSURER_T (ORG_ID, M_YEAR, M_AGE, M_RATE) values (1, :Y, 30, 0.0012)", P("Y", year));
            undo.Add(() => Db.Execute("delete from TK_MORTALITY_RATE_REINSURER_T where ORG_ID = 1 and M_YEAR = :Y and M_AGE = 30", P("Y", year)));
            using (var http = Host.BearerClient())
            {
                var rows = JArray.Parse(http.GetStringAsync("api/PMD/GetMortalityChart?org=1&chart_type=R").Result);
                Assert.Contains(rows, r => (int)r["YEAR"] == year && (int)r["AGE"] == 30);
            }
        }

        /// <summary>
        /// A random 7-digit knock-off number. The same body is sent to save, update and delete.
        /// After the update the stored received amount must be 600. After the delete no row may
        /// remain, so nothing is queued on undo.
        /// </summary>
        [Fact]
        public void KnockOffPolicyAddsUpdatesAndDeletesADetail()
        {
            int no = new Random().Next(1000000, 9999999);
            var body = new { ORG_ID = 1, BRANCH_ID = 1, KNOCKOFF_NO = no, Details = new[] { new { DOCUMENT_NO = "55", DOCUMENT_TYPE = "P",
                ENDORSEMENT_NO = 0, GDH_DOC_REFERENCE_NO = "GP-55", ISSUE_COUNT = 1, ITEM_BRANCH_ID = 1, CLIENT_CODE = "9", GDH_GROSS_PREMIUM = 1000,
                KNOCKOFF_AMOUNT = 1000, ADVANCE_AMOUNT = 0, INSTALLMENT_NO = 1, DUE_DATE = "14/12/2026", RECEIVED_AMOUNT = 600, LAST_UPDATED_BY = "admin" } } };
            Assert.Contains("Add To KnockOff Detail Successfully", Post("api/PolicyKnockOff/SavePolicyKnockOffDetail", body));
            Assert.Contains("KnockOff Amount Updated", Post("api/PolicyKnockOff/UpdateKnockOffPolicyDetail", body));
            Assert.Equal(600m, Convert.ToDecimal(Db.Query("select RECEIVED_AMOUNT from POLICY_KNOCKOFF_DETAIL_T where KNOCKOFF_NO = :K", P("K", no)).Rows[0][0]));
            Assert.Contains("Record Deleted Successfully", Post("api/PolicyKnockOff/DeleteFromPolicyKnockOffDetail", body));
            Assert.Equal(0, Db.Query("select 1 from POLICY_KNOCKOFF_DETAIL_T where KNOCKOFF_NO = :K", P("K", no)).Rows.Count);
        }

        /// <summary>
        /// The delete is queued before the save, so a failed assertion still removes whatever was
        /// written. Only COMMISSION_AMOUNT of the single row is checked.
        /// </summary>
        [Fact]
        public void CommissionCycleProcessAddsADetailToTheBatch()
        {
            int batch = new Random().Next(1000000, 9999999);
            undo.Add(() => Db.Execute("delete from COMM_CYCLE_DETAIL_T where BATCH_NO = :B", P("B", batch)));
            Assert.Contains("Add To Receipt Sucessfully", Post("api/CommisionCycleProcess/SaveCommisionCycleDetail", new { ORG_ID = 1, BRANCH_ID = 1,
                BATCH_NO = batch, Details = new[] { new { DOCUMENT_NO = "55", DOCUMENT_TYPE = "P", COMMISSION_CYCLE_ID = 1, GDH_DOC_REFERENCE_NO = "GP-55",
                    TAKAFUL_TYPE = "I", COMMISSION_RATE = 10, COMMISSION_AMOUNT = 100, ISSUE_COUNT = 1, SERIAL_NO = 1, AGENT_CODE = "1", APPLICATION_ID = 13,
                    COMM_PAYBLE = 100, RECEIVED_AMOUNT = 40, COMM_PENDING = 100, GROSS_CONTRIBUTION = 1000, CREATED_BY = "admin" } } }));
            var row = Db.Query("select S_NO, COMMISSION_AMOUNT from COMM_CYCLE_DETAIL_T where BATCH_NO = :B", P("B", batch)).Rows;
            Assert.Equal(100m, Convert.ToDecimal(Assert.Single(row.Cast<System.Data.DataRow>())["COMMISSION_AMOUNT"]));
        }

        /// <summary>
        /// SaveHeader answers with the new process id as plain text, and it must be positive. The
        /// detail delete is queued before the header delete, so Dispose runs them in that order.
        /// </summary>
        [Fact]
        public void CommissionUnitProcessSavesHeaderAndDetail()
        {
            var pol = new Policy();
            int id = Convert.ToInt32(Post("api/CommissionUnitProcess/SaveHeader", new { ORG_ID = 1, BRANCH_ID = 1, PROCESS_DATE = "14-12-2026 10:30 A.M.",
                DOC_REFERENCE_NO = pol.RefNo, DOC_REFERENCE_NO_KEY = pol.Key }));
            Assert.True(id > 0);
            foreach (string table in new[] { "IL_COMM_UNIT_PROCESS_DTL_T", "IL_COMM_UNIT_PROCESS_HD_T" })
                undo.Add(() => Db.Execute("delete from " + table + " where ORG_ID = 1 and BRANCH_ID = 1 and PROCESS_ID = :ID", P("ID", id)));
            Assert.Equal(pol.RefNo, (string)Assert.Single(List("api/CommissionUnitProcess/GetSavedHeader", new { o = "1", p1 = "1", p2 = id.ToString() }))["DOC_REFERENCE_NO"]);
            Assert.Contains("Record Save Successfully", Post("api/CommissionUnitProcess/SaveDetail", new { ORG_ID = 1, BRANCH_ID = 1, PROCESS_ID = id,
                Details = new[] { new { ORG_ID = 1, BRANCH_ID = 1, PROCESS_ID = id, ADVICE_NO = "77", ADVICE_TYPE = "CR", FISCAL_YEAR = "2026", DETAIL_SR_NO = 1,
                    SL_SR_NO = 1, COMMISSION_AMOUNT = 250, CREATED_BY = "admin" } } }));
            Assert.Equal(250m, (decimal)Assert.Single(List("api/CommissionUnitProcess/GetSavedDetail", new { o = "1", p1 = "1", p2 = id.ToString() }))["COMMISSION_AMOUNT"]);
        }

        /// <summary>
        /// The seeded agent lets GetSavedDetail show "Agent " plus the id for the batch's single
        /// row with amount 100.
        /// </summary>
        [Fact]
        public void IlCommissionCycleProcessAddsADetailToTheBatch()
        {
            string agent = new Random().Next(100000000, 999999999).ToString();
            InsertAgent(agent);
            int batch = new Random().Next(1000000, 9999999);
            undo.Add(() => Db.Execute("delete from IL_COMM_CYCLE_DETAIL where BATCH_NO = :B", P("B", batch)));
            Assert.Contains("Add To Receipt Sucessfully", Post("api/ILCommissionCycleProcess/SaveDetail", new { ORG_ID = 1, BRANCH_ID = 1, BATCH_NO = batch,
                Details = new[] { new { DOCUMENT_NO = "55", DOCUMENT_TYPE = "P", COMMISSION_CYCLE_ID = 1, DOC_REFERENCE_NO = "ILP-55", INSTALLMENT_NO = 1,
                    TAKAFUL_TYPE = "I", COMMISSION_RATE = 10, COMMISSION_AMOUNT = 100, ISSUE_COUNT = 1, SERIAL_NO = 1, AGENT_CODE = agent, APPLICATION_ID = 13,
                    COMM_PAYBLE = 100, RECEIVED_AMOUNT = 40, GROSS_CONTRIBUTION = 1000, MAIN_PRODUCT_CODE = 13, SUB_PRODUCT_CODE = 1301, RECORD_TYPE = "O",
                    DOCUMENT_YEAR = "2026", CREATED_BY = "admin" } } }));
            var row = Assert.Single(List("api/ILCommissionCycleProcess/GetSavedDetail", new { o = "1", p1 = "1", p2 = batch.ToString() }));
            Assert.Equal("Agent " + agent, (string)row["AGENT_NAME"]);
            Assert.Equal(100m, (decimal)row["COMMISSION_AMOUNT"]);
        }

        /// <summary>
        /// Seeds an agent, a random 6-digit channel with model 1, and a commission cycle row of 500
        /// on the policy with agency type 'P'. The lookup must list the policy, and the cycle query
        /// must show the agent's name and the label "Primary".
        /// </summary>
        [Fact]
        public void CommissionCycleInquiryShowsThePolicyCycle()
        {
            var pol = new Policy();
            string agent = new Random().Next(100000000, 999999999).ToString();
            int channel = new Random().Next(100000, 999999);
            InsertAgent(agent);
            Db.Execute("insert into AM_DISTRIBUTION_CHANNEL_T (ORG_ID, CHANNEL_ID, CHANNEL_NAME) values (1, :C, 'Channel')", P("C", channel));
            Db.Execute("insert into AM_CHANNEL_MODEL_T (ORG_ID, CHANNEL_ID, MODEL_ID, MODEL_NAME) values (1, :C, 1, 'Direct')", P("C", channel));
            undo.Add(() => Db.Execute("delete from AM_DISTRIBUTION_CHANNEL_T where ORG_ID = 1 and CHANNEL_ID = :C", P("C", channel)));
            undo.Add(() => Db.Execute("delete from AM_CHANNEL_MODEL_T where ORG_ID = 1 and CHANNEL_ID = :C", P("C", channel)));
            pol.Detail("IL_DOC_COMMISSION_CYCLE_T", "DOC_REFERENCE_NO, AGENT_CODE, AGENCY_TYPE, CHANNEL_ID, CHANNEL_MODEL_ID, SERIAL_NO, COMMISSION_CYCLE_ID, " +
                "COMMISSION_RATE, COMMISSION_AMOUNT, INSTALLMENT_NO, CYCLE_NATURE", ":REF, :A, 'P', :C, 1, 1, 1, 10, 500, 1, 'B'",
                P("REF", pol.RefNo), P("A", agent), P("C", channel));
            Assert.Contains(List("api/ILCommissionCycleInquiry/GetLookUp", new { o = "1" }), r => (string)r["MASTER_REF_NO"] == pol.RefNo);
            var row = Assert.Single(List("api/ILCommissionCycleInquiry/GetCommissionCycle", new { o = "1", p1 = pol.RefNo, p2 = "1", p3 = "13" }));
            Assert.Equal("Agent " + agent, (string)row["AGENT_NAME"]);
            Assert.Equal("Primary", (string)row["AGENCY_TYPE_DESC"]);
        }

        /// <summary>A top-up request over the policy's top-up suspense, entered in ILTopUpRequest's section: the save shows the code's message and keeps nothing.</summary>
        [Fact]
        public void TopUpRequestOverTheSuspenseIsNotSaved()
        {
            // The delete is keyed on the policy's key, so any request the route might keep is
            // removed as well.
            var pol = new Policy();
            undo.Add(() => Db.Execute("delete from IL_TOPUP_REQUEST_T where TOPUP_DOC_NO_KEY = :K", P("K", pol.Key)));
            string html, today = DateTime.Now.ToString("yyyy-MM-dd");
            // The page's HTML supplies the "request" section that ScreenBody turns into a save
            // body. Policy sets no top-up amount, so the message ends in a suspense of 0. The
            // empty lookup afterwards shows the 9000 request was not stored.
            using (var http = Host.PageClient(13)) html = Host.OpenPage(http, "ILAS/TopUpRequest/ILTopUpRequest.aspx");
            Assert.Equal("Top Up Amount cannot be greater than Suspense Amount 0", Host.Message(Post("api/DB/SaveDataSecure", JObject.Parse(IlasChainTests.ScreenBody(html,
                "request", "api/DB/SaveDataSecure", new JObject(), "TOPUP_DOC_NO_KEY=" + pol.Key, "TOPUP_DOC_NO=" + pol.RefNo, "TOPUP_AMOUNT=9000", "REQUEST_DATE=" + today, "TRANSFER_DATE=" + today)))));
            Assert.Empty(List("api/ILTopUpRequest/GetLookUp", new { o = "1", p1 = "1", p2 = pol.RefNo }));
        }

        /// <summary>
        /// Two proposals (type Q), the source holding an advance of 1000. MONEY_TRANSFER_ID is
        /// stored as text, so the next id uses to_number and is bound as a string.
        /// </summary>
        [Fact]
        public void MoneyTransferShowsTheRequestAndChecksTheSuspense()
        {
            var from = new Policy(1, "14-01-2026", "Q");
            var to = new Policy(1, "14-01-2026", "Q");
            Db.Execute("update IL_DOC_HEADER_T set ADVANCE_AMOUNT = 1000 where DOC_REFERENCE_KEY = :K", P("K", from.Key));
            int id = Convert.ToInt32(Db.Query("select nvl(max(to_number(MONEY_TRANSFER_ID)),0)+1 from IL_MONEY_TRANSFER_HEADER_T").Rows[0][0]);
            Db.Execute("insert into IL_MONEY_TRANSFER_HEADER_T (ORG_ID, BRANCH_ID, MONEY_TRANSFER_ID, TRANSFER_TO_DOC_NO, TRANSFER_TO_REG_AMOUNT, " +
                "TRANSFER_TO_ADHOC_AMOUNT, TRANSFER_DATE, REQUEST_DATE) values (1, 1, :ID, :TO, 5000, 10, sysdate, sysdate)", P("ID", id.ToString()), P("TO", to.RefNo));
            undo.Add(() => Db.Execute("delete from IL_MONEY_TRANSFER_HEADER_T where ORG_ID = 1 and MONEY_TRANSFER_ID = :ID", P("ID", id.ToString())));
            Assert.Equal(to.RefNo, (string)Assert.Single(List("api/ILMoneyTransfer/GetSavedHeader", new { o = "1", p1 = "1", p2 = id.ToString() }))["TRANSFER_TO_DOC_NO"]);
            // The posting asks for 5000 regular plus 10 ad hoc from a source holding 1000, so the
            // refusal must name the source's reference.
            Assert.Contains("sufficient suspense amount not available for transfer in doucment no. " + from.RefNo, Post("api/ILMoneyTransfer/PostRecord", new {
                ORG_ID = "1", BRANCH_ID = "1", MONEY_TRANSFER_ID = id.ToString(), TRANSFER_TO_DOC_NO = to.RefNo, TRANSFER_TO_DOC_NO_KEY = to.Key,
                TRANSFER_TO_REG_AMOUNT = 5000, TRANSFER_TO_ADHOC_AMOUNT = 10, POST_FLAG = "Y", POSTED_USER_NAME = "admin", ILMoneyTransferDetails = new[] { new {
                    SOURCE = "UW", TRANSFER_FROM_DOC_NO = from.RefNo, TRANSFER_FROM_DOC_NO_KEY = from.Key, TRANSFER_FROM_REG_AMOUNT = 5000, TRANSFER_FROM_ADHOC_AMOUNT = 10 } } }));
        }

        /// <summary>
        /// Setting POSTING_TAG to 'N' makes the policy unposted. The header for today's range must
        /// yield one process that lists the policy's key. The same dates again are refused and
        /// still leave a single process. A from date of tomorrow is refused.
        /// </summary>
        [Fact]
        public void BulkPmdPostingCollectsTheUnpostedPolicies()
        {
            var pol = new Policy();
            Db.Execute("update IL_DOC_HEADER_T set POSTING_TAG = 'N' where DOC_REFERENCE_KEY = :K", P("K", pol.Key));
            string today = DateTime.Today.ToString("dd/MM/yyyy");
            Assert.Contains("Record Saved Successfully", Post("api/BulkPMDPosting/SaveProcessHeader", new { o = "1", p1 = today, p2 = today, p3 = today }));
            int id = (int)Assert.Single(List("api/BulkPMDPosting/GetProcessId", new { o = "1" }))["PROCESS_ID"];
            foreach (string table in new[] { "IL_DOC_BLK_PSTNG_DTL_LOG_T", "IL_DOC_BULK_POSTING_HD_T" })
                undo.Add(() => Db.Execute("delete from " + table + " where ORG_ID = 1 and PROCESS_ID = :ID", P("ID", id)));
            Assert.Contains(List("api/BulkPMDPosting/GetUnpostedPolicies", new { o = "1", p4 = id }), r => (string)r["DOC_REFERENCE_KEY"] == pol.Key);
            Assert.Contains("Same Parameter Record Already Exits", Post("api/BulkPMDPosting/SaveProcessHeader", new { o = "1", p1 = today, p2 = today, p3 = today }));
            Assert.Single(List("api/BulkPMDPosting/GetProcessId", new { o = "1" }));
            Assert.Contains("From Date must be Less than or equal to To Date",
                Post("api/BulkPMDPosting/SaveProcessHeader", new { o = "1", p1 = DateTime.Today.AddDays(1).ToString("dd/MM/yyyy"), p2 = today, p3 = today }));
        }

        /// <summary>
        /// SaveHeader answers with the new id as text. The header fetched by that id must carry the
        /// unique remark.
        /// </summary>
        [Fact]
        public void BulkPrUploadSavesTheHeader()
        {
            string remark = "Bulk PR " + Unique();
            int id = Convert.ToInt32(Post("api/BulkPR/SaveHeader", new { OrgId = 1, ProcessRemarks = remark }));
            undo.Add(() => Db.Execute("delete from BULK_PR_HD_T where ORG_ID = 1 and BULK_PR_ID = :ID and REMARKS = :R", P("ID", id), P("R", remark)));
            Assert.Equal(remark, (string)Assert.Single(List("api/BulkPR/GetHeaderRecord", new { o = "1", p1 = id.ToString() }))["REMARKS"]);
        }

        /// <summary>
        /// Three Fetch checks: no SearchType, an unrecognised SearchType "Payer", and "Owner" for a
        /// CNIC the test expects to have no records.
        /// </summary>
        [Fact]
        public void CustomerApiChecksItsInput()
        {
            Assert.Contains("SearchType not found", Post("api/CustomerApi/Fetch", new { CustomerCNIC = "4210100000001" }));
            Assert.Contains("Not a valid SearchType", Post("api/CustomerApi/Fetch", new { CustomerCNIC = "4210100000001", SearchType = "Payer" }));
            Assert.Contains("Records not Found", Post("api/CustomerApi/Fetch", new { CustomerCNIC = "4210100000001", SearchType = "Owner" }));
        }

        /// <summary>
        /// The history row names a file that does not exist on disk. The answer must carry status
        /// code 002 and the no-attachment message, compared joined with "|".
        /// </summary>
        [Fact]
        public void CustomerApiRequirementDownloadWithTheFileMissingFindsNoAttachment()
        {
            var pol = new Policy();
            pol.Detail("IL_DOC_MED_DTL_HIST_T", "ITEM_NO, SERIAL_NO, UW_CODE, UW_DTL_CODE, UW_STATUS, FILE_ATTACHED", "1, 1, 7, '1', 'S', 'not-on-disk.pdf'");
            var answer = JObject.Parse(Post("api/CustomerApi/v2/Requirement/Download", new { PMDNo = pol.RefNo, SerialNo = 1 }));
            Assert.Equal("002|No Attachments Found with Customer Access Yes", (string)answer["status_code"] + "|" + (string)answer["message"]);
        }

        [Fact]
        public void AllocationDiscountRatesReadTheirOwnRateTypes()
        {
            // plan 1301's year-wise gross discount 0.8 and net discount 0.9 for a benefit of its own: the gross (rider) rate's discount is the gross one
            undo.Add(() => Db.Execute("delete from ILAS_SUB_PROD_RATES_SETUP_T where ORG_ID = 1 and SUB_PRODUCT_CODE = 1301 and BENEFIT_CODE = 9753"));
            // Benefit 9753 gets a gross rate of 0.8 and a net rate of 0.9 for policy term 1,
            // effective 2020-01-01, so both apply to a 2026 commencement.
            foreach (var rate in new[] { Tuple.Create(FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.RATE_TYPE_YEAR_WISE_DISCOUNT_GROSS, 0.8),
                Tuple.Create(FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.RATE_TYPE_YEAR_WISE_DISCOUNT_NET, 0.9) })
                Db.Execute("insert into ILAS_SUB_PROD_RATES_SETUP_T (ORG_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, BENEFIT_CODE, RATE_TYPE_ID, POLICY_TERM, RATE, EFFECTIVE_START_DATE) " +
                    "values (1, 13, 1301, 9753, :T, 1, :R, date '2020-01-01')", P("T", rate.Item1), P("R", rate.Item2));
            // The service is called in-process, not over HTTP, for policy year 1. The getters must
            // give 0.8 then 0.9, and a getter reading the other rate type would give 0.9 then 0.8.
            var doc = new FenleRex.WelneLix.Models.ILAS.DocumentHeaderModelILAS { OrgId = 1, MainProductCode = 13, SubProductCode = 1301, IssueDate = "14/01/2026", CommDate = "14/01/2026" };
            var year = new FenleRex.WelneLix.Models.ILAS.AllocationProcessDataModel { BasicBenefitCode = 9753, PolicyYear = 1 };
            var allocation = new FenleRex.WelneLix.Services.ILAS.DocAllocationService();
            Assert.Equal(new[] { 0.8, 0.9 }, new[] { allocation.GetDiscountRate(doc, year, null), allocation.GetDiscountNetRate(doc, year, null) });
        }

        /// <summary>
        /// SaveHeader answers with the new batch id. The seeded detail row must come back with its
        /// name and a description ending in the plan's name. Its e-mail address must put the
        /// batch's master reference in the consent mail list.
        /// </summary>
        [Fact]
        public void BulkPosShowsTheBatchAndItsDetail()
        {
            string remark = "Bulk POS " + Unique();
            int id = Convert.ToInt32(Post("api/BulkPos/SaveHeader", new { OrgId = 1, MainProductCode = 13, SubProductCode = 1301, ProcessRemarks = remark }));
            undo.Add(() => Db.Execute("delete from BULK_POSHD_T where ORG_ID = 1 and BULK_POS_ID = :ID and REMARKS = :R", P("ID", id), P("R", remark)));
            Assert.Equal(remark, (string)Assert.Single(List("api/BulkPos/GetHeaderRecord", new { o = "1", p1 = id.ToString() }))["REMARKS"]);
            // a detail row as the batch's upload leaves it
            string master = "ILM-" + Unique();
            Db.Execute("insert into BULK_POSDTL_T (ORG_ID, BULK_POS_ID, DTL_SR_NO, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, NAME1, MASTER_REF_NO, EMAIL_ADDRESS) " +
                "values (1, :ID, 1, 13, 1301, 'Bulk Holder', :M, 'holder@example.com')", P("ID", id), P("M", master));
            undo.Add(() => Db.Execute("delete from BULK_POSDTL_T where ORG_ID = 1 and BULK_POS_ID = :ID and MASTER_REF_NO = :M", P("ID", id), P("M", master)));
            var row = Assert.Single(List("api/BulkPos/GetBulkPOSDetail", new { o = "1", p1 = id.ToString() }));
            Assert.Equal("Bulk Holder", (string)row["NAME1"]);
            Assert.EndsWith("Individual Savings Plan", (string)row["DESCRIPTION"]);
            // the consent mail screen lists the batch's proposals that have an e-mail address
            Assert.Contains(List("api/ILDigitalConsultFormMail/GetBulkPOSProposal", new { o = "1" }), r => (string)r["MASTER_REF_NO"] == master);
        }

        /// <summary>
        /// The adjustment header's id is max plus 1 within org 1, branch 1, and it is inserted
        /// already locked. Clearing must set POST_FLAG to Y, and the lookup for application 13 must
        /// show this process with the status text "In Force".
        /// </summary>
        [Fact]
        public void UnitNavAdjustmentIsPostedAndListedWithThePolicy()
        {
            var pol = new Policy();
            int id = Convert.ToInt32(Db.Query("select nvl(max(PROCESS_ID),0)+1 from IL_NIV_ADJUSTMENT_HD_T where ORG_ID = 1 and BRANCH_ID = 1").Rows[0][0]);
            Db.Execute("insert into IL_NIV_ADJUSTMENT_HD_T (ORG_ID, BRANCH_ID, PROCESS_ID, ADJUSTMENT_TYPE, PMD_REF_NO, PMD_REF_NO_KEY, PROCESS_DATE, REQUEST_DATE, " +
                "NIV_ADJUSTMENT_AMOUNT_REGULAR, LOCK_FLAG) values (1, 1, :ID, 'A', :REF, :KEY, sysdate, sysdate, 100, 'Y')", P("ID", id), P("REF", pol.RefNo), P("KEY", pol.Key));
            undo.Add(() => Db.Execute("delete from IL_NIV_ADJUSTMENT_HD_T where ORG_ID = 1 and BRANCH_ID = 1 and PROCESS_ID = :ID", P("ID", id)));
            Assert.Contains("Unit NIV Adjustment Cleared Successfully", Post("api/UnitNAVAdjustmentEntryIL/ClearUnitNAVAdjustment", new { ORG_ID = 1, BRANCH_ID = 1, PROCESS_ID = id }));
            Assert.Equal("Y", (string)Assert.Single(List("api/UnitNAVAdjustmentEntryIL/GetHeaderSavedData", new { o = "1", p1 = "1", p2 = id.ToString() }))["POST_FLAG"]);
            var row = Assert.Single(List("api/UnitNAVAdjustmentEntryIL/GetLookUp", new { o = "1", p1 = "1", p2 = "13" }), r => (int)r["PROCESS_ID"] == id);
            Assert.Equal("In Force", (string)row["STATUS_DESC"]);
        }

        /// <summary>
        /// The parameters repeat the policy's key, then p13 and p17 give the reference and p14 the
        /// amount of 2500. The reply's first lookup row and the header column must both show 2500.
        /// </summary>
        [Fact]
        public void UnitTestingUpdatesThePolicySuspense()
        {
            var pol = new Policy();
            var answer = JObject.Parse(Post("api/UnitTesting/UpdateSuspenseAmt", new { o = "1", p2 = "1", p3 = "13", p12 = "1301", p4 = "I", p5 = "P",
                p6 = pol.DocNo, p7 = "O", p8 = "2026", p9 = "1", p10 = "0", p11 = "13", p13 = pol.RefNo, p14 = "2500", p15 = "8", p17 = pol.RefNo }));
            Assert.Equal("Suspense Amount Updated", (string)answer["message"]);
            Assert.Equal(2500m, (decimal)answer["data"]["LookUp"][0]["ADVANCE_AMOUNT"]);
            Assert.Equal(2500m, Convert.ToDecimal(Db.Query("select ADVANCE_AMOUNT from IL_DOC_HEADER_T where DOC_REFERENCE_KEY = :K", P("K", pol.Key)).Rows[0][0]));
        }

        /// <summary>
        /// Two requests on one policy: id with no charges and id + 1 with charges of 1000. The
        /// first is cleared and must be posted.
        /// </summary>
        [Fact]
        public void DuplicatePmdIsClearedAndChecksTheSuspense()
        {
            var pol = new Policy();
            int id = Convert.ToInt32(Db.Query("select nvl(max(PROCESS_ID),0)+1 from IL_DUPLICATE_POLICY_HD_T where ORG_ID = 1 and BRANCH_ID = 1").Rows[0][0]);
            Db.Execute("insert into IL_DUPLICATE_POLICY_HD_T (ORG_ID, BRANCH_ID, PROCESS_ID, PMD_REF_NO, PMD_REF_NO_KEY, CHARGES_TO, SURRENDER_CHARGES, SETT_AMOUNT, REQUEST_DATE) " +
                "values (1, 1, :ID, :REF, :KEY, 'O', 0, 0, sysdate), (1, 1, :ID2, :REF, :KEY, 'O', 1000, 1000, sysdate)",
                P("ID", id), P("REF", pol.RefNo), P("KEY", pol.Key), P("ID2", id + 1));
            undo.Add(() => Db.Execute("delete from IL_DUPLICATE_POLICY_HD_T where ORG_ID = 1 and BRANCH_ID = 1 and PROCESS_ID in (:ID, :ID2)", P("ID", id), P("ID2", id + 1)));
            Assert.Contains("Duplicate PMD Cleared Successfully", Post("api/DuplicatePMDIL/ClearDuplicatePMD", new { ORG_ID = 1, BRANCH_ID = 1, PROCESS_ID = id }));
            Assert.Equal("Y", (string)Assert.Single(List("api/DuplicatePMDIL/GetHeaderSavedData", new { o = "1", p1 = "1", p2 = id.ToString() }))["POST_FLAG"]);
            // the policy holds no suspense for the charges of the second request
            Assert.Contains("Sufficient suspense amount not available to deduct Charges.",
                Post("api/DuplicatePMDIL/ClearDuplicatePMD", new { ORG_ID = 1, BRANCH_ID = 1, PROCESS_ID = id + 1 }));
        }

        /// <summary>
        /// A random 7-digit partner maps status 8 (the policy's status) and writes '|'-separated
        /// text. Its three format rows give a fixed "D", then MASTER_REF_NO, then DUE_PREMIUM. The
        /// instalment due 14-01-2027 falls in January 2027, so the file must be the single line
        /// "D|ILP-&lt;number&gt;|50000".
        /// </summary>
        [Fact]
        public void MontFileListsThePartnersDueInstalment()
        {
            var pol = new Policy();
            int partner = new Random().Next(1000000, 9999999);
            Db.Execute("insert into AM_PARTNER_T (ORG_ID, PARTNER_ID, PARTNER_NAME, SERIAL_NO, BANK_ACCOUNT, TEXT_SEPERATOR, DOC_TYPE, IS_HEADER_INCLUDE, " +
                "MERGE_INSTALLMENT, OS_NET_OFF_SUSPENSE, FILE_PREFIX, FILE_EXTENSION) values (1, :P, 'Partner', 0, '0011223344', '|', 'P', 'N', 'Y', 'N', :F, '.txt')",
                P("P", partner), P("F", "MONT" + partner + "_"));
            Db.Execute("insert into AM_PARTNER_DOC_STATUS_MAP_T (ORG_ID, PARTNER_ID, STATUS_CODE) values (1, :P, 8)", P("P", partner));
            Db.Execute("insert into AM_MONXMONT_FORMAT_DTL_T (ORG_ID, PARTNER_ID, FORMAT_TYPE, FORMAT_CATEGORY, DISPLAY_ORDER, EXPRESSION_TYPE, EXPRESSION_VALUE) values " +
                "(1, :P, 'DATA', 'PRD', 1, 'F', 'D'), (1, :P2, 'DATA', 'PRD', 2, 'S', 'MASTER_REF_NO'), (1, :P3, 'DATA', 'PRD', 3, 'S', 'DUE_PREMIUM')",
                P("P", partner), P("P2", partner), P("P3", partner));
            foreach (string table in new[] { "AM_PARTNER_T", "AM_PARTNER_DOC_STATUS_MAP_T", "AM_MONXMONT_FORMAT_DTL_T" })
                undo.Add(() => Db.Execute("delete from " + table + " where ORG_ID = 1 and PARTNER_ID = :P", P("P", partner)));
            Db.Execute("update IL_DOC_HEADER_T set PARTNER_ID = :P where DOC_REFERENCE_KEY = :K", P("P", partner), P("K", pol.Key));
            pol.Detail("IL_DOC_INSTALLMENTS_ALLOC_T", "INSTALLMENT_NO, DUE_DATE, TOTAL_CONTRIBUTION_MODAL", "2, to_date('14-01-2027', 'dd-mm-yyyy'), 50000");
            using (var http = Host.BearerClient())
            {
                var r = http.GetAsync("api/ILAS/MonxMont/DownloadTxtFile?OrgId=1&PartnerId=" + partner + "&FromDate=01/01/2027&ToDate=31/01/2027").Result;
                Assert.Equal(System.Net.HttpStatusCode.OK, r.StatusCode);
                Assert.Equal("D|" + pol.RefNo + "|50000", r.Content.ReadAsStringAsync().Result.Trim());
            }
        }

        /// <summary>
        /// Everything is cleaned in finally, because ChainPolicy rows are not in Made or undo.
        /// </summary>
        [Fact]
        public void TopUpRequestOfAPostedPolicyIsPosted()
        {
            var pol = new ChainPolicy();
            try
            {
                // the policy in force as the posting leaves it (status 14) with 1,000 of top-up suspense, its fund as the proposal's fund tab leaves it
                Db.Execute("update il_doc_header_t set topup_amount = 1000 where doc_reference_key = :K", P("K", pol.KeyText));
                // A fund row for the P document. ChainPolicy's own fund row was written under the
                // proposal's type Q.
                Db.Execute("insert into tk_ill_doc_funds (org_id, branch_id, application_id, main_product_code, sub_product_code, takaful_type, document_type, record_type, " +
                    "document_year, issue_count, endorsement_no, document_no, fund_code, fund_share) values (1, 1, '13', 13, 1301, :T, 'P', 'O', :Y, '1', '0', :D, 1, 100)",
                    P("T", pol.Key[4]), P("Y", pol.Key[7]), P("D", pol.DocNo));
                // the request entered in the screen's section and saved, then chosen in its list and submitted (the update with SUBMIT_FLAG Y makes its underwriting header)
                string html, today = DateTime.Now.ToString("yyyy-MM-dd");
                using (var http = Host.PageClient(13)) html = Host.OpenPage(http, "ILAS/TopUpRequest/ILTopUpRequest.aspx");
                // Builds a body from the screen's request section with the given field values plus
                // today's request and transfer dates, posts it to the route, and returns
                // Host.Message of the reply.
                Func<string, JObject, string[], string> send = (route, row, given) => Host.Message(Post(route, JObject.Parse(IlasChainTests.ScreenBody(html, "request", route, row,
                    given.Concat(new[] { "REQUEST_DATE=" + today, "TRANSFER_DATE=" + today }).ToArray()))));
                // The policy picker's list for TOPUP_DOC_NO_KEY must include the chain policy. Its
                // DOC_REFERENCE_KEY is what the save stores.
                var policy = List("api/ProposalEntry/GetPolicies", JObject.Parse(IlasChainTests.ScreenBody(html, "request", "TOPUP_DOC_NO_KEY", new JObject()))).Single(r => (string)r["POLICYNUMBER"] == pol.RefNo);
                Assert.Equal("Record Saved Successfully", send("api/DB/SaveDataSecure", new JObject(), new[] { "TOPUP_DOC_NO_KEY=" + policy["DOC_REFERENCE_KEY"], "TOPUP_DOC_NO=" + pol.RefNo, "TOPUP_AMOUNT=1000" }));
                // The saved request is read back, and its row becomes the base of the update that
                // sets SUBMIT_FLAG.
                var request = (JObject)List("api/ILTopUpRequest/GetLookUp", new { o = "1", p1 = "1", p2 = pol.RefNo }).Single();
                Assert.Equal("Record Updated Successfully", send("api/DB/UpdateDataSecure", request, new[] { "SUBMIT_FLAG=Y" }));
                string id = (string)request["TOP_UP_ID"];
                // Submitting must create exactly one underwriting header whose process id and
                // reference match the request's undwt_id and top_up_id.
                Assert.Equal("1", Db.Query("select count(*) from il_doc_header_undwt_t u join IL_TOPUP_REQUEST_T t on u.process_id = t.undwt_id and u.process_id_ref = t.top_up_id " +
                    "where t.top_up_id = :ID and u.doc_reference_key = :K", P("ID", id), P("K", pol.KeyText)).Rows[0][0].ToString());
                // a new request date before the commencement (today) is refused and leaves the request unposted
                Assert.Contains("Request Date cannot be less than Commencement Date", Post("api/ILTopUpRequest/PostRecord", new { o = "1", p1 = "1", p2 = id, p3 = DateTime.Now.AddDays(-1).ToString("dd/MM/yyyy") }));
                // A null posting tag reads as "" here, because DBNull.ToString() gives an empty
                // string.
                Assert.Equal("", Db.Query("select posting_tag from IL_TOPUP_REQUEST_T where TOP_UP_ID = :ID", P("ID", id)).Rows[0][0].ToString());
                Assert.Equal("\"Posted Successfully\"", Post("api/ILTopUpRequest/PostRecord", new { o = "1", p1 = "1", p2 = id, p3 = DateTime.Now.ToString("dd/MM/yyyy") }));
                Assert.Equal("Y", Db.Query("select posting_tag from IL_TOPUP_REQUEST_T where TOP_UP_ID = :ID", P("ID", id)).Rows[0][0].ToString());
            }
            finally
            {
                // the request by its policy's key; pol.Clean() deletes the underwriting header the submit made (its rows carry the policy's document number)
                Db.Execute("delete from IL_TOPUP_REQUEST_T where TOPUP_DOC_NO_KEY = :K", P("K", pol.KeyText));
                pol.Clean();
            }
        }

        [Fact]
        public void MoneyTransferFromAPostedPolicyIsPosted()
        {
            // The chain's policy holds 50,000 of its 100,000 receipt as suspense after its first
            // installment. The target is a plain Policy that Dispose removes. The id is taken
            // before try, so finally can delete by it.
            var from = new ChainPolicy();
            var to = new Policy();
            int id = Convert.ToInt32(Db.Query("select nvl(max(to_number(MONEY_TRANSFER_ID)),0)+1 from IL_MONEY_TRANSFER_HEADER_T").Rows[0][0]);
            try
            {
                Db.Execute("insert into IL_MONEY_TRANSFER_HEADER_T (ORG_ID, BRANCH_ID, MONEY_TRANSFER_ID, TRANSFER_TO_DOC_NO, TRANSFER_TO_REG_AMOUNT, " +
                    "TRANSFER_TO_ADHOC_AMOUNT, TRANSFER_DATE, REQUEST_DATE) values (1, 1, :ID, :TO, 1000, 0, sysdate, sysdate)", P("ID", id.ToString()), P("TO", to.RefNo));
                string master = Db.Query("select master_ref_no from il_doc_header_t where doc_reference_key = :K", P("K", from.KeyText)).Rows[0][0].ToString();
                Assert.Equal("\"Posted Sucessfully\"", Post("api/ILMoneyTransfer/PostRecord", new { ORG_ID = "1", BRANCH_ID = "1", MONEY_TRANSFER_ID = id.ToString(),
                    TRANSFER_TO_DOC_NO = to.RefNo, TRANSFER_TO_DOC_NO_KEY = to.Key, TRANSFER_TO_REG_AMOUNT = 1000, TRANSFER_TO_ADHOC_AMOUNT = 0, TRANSFER_TO_AMOUNT = 1000,
                    POST_FLAG = "Y", POSTED_USER_NAME = "admin", ILMoneyTransferDetails = new[] { new { SOURCE = "UW", TRANSFER_FROM_DOC_NO = master,
                        TRANSFER_FROM_DOC_NO_KEY = from.KeyText, TRANSFER_FROM_REG_AMOUNT = 1000, TRANSFER_FROM_ADHOC_AMOUNT = 0 } } }));
                Func<string, decimal> suspense = key => Convert.ToDecimal(Db.Query("select advance_amount from il_doc_header_t where doc_reference_key = :K", P("K", key)).Rows[0][0]);
                // 50,000 minus the 1,000 transferred leaves 49,000 on the source. The target,
                // which had none, gets 1,000.
                Assert.Equal(49000m, suspense(from.KeyText));
                Assert.Equal(1000m, suspense(to.Key));
                // The header must be posted and its voucher, found by "MT-IL-" plus the id, must
                // have status A.
                Assert.Equal("Y|A", Db.Query("select h.post_flag || '|' || v.voucher_status from IL_MONEY_TRANSFER_HEADER_T h join gl_voucher_header_t v on v.doc_ref_no = 'MT-IL-' || " +
                    "h.money_transfer_id where h.money_transfer_id = :ID", P("ID", id.ToString())).Rows[0][0].ToString());
            }
            finally
            {
                // Vouchers first, then the transfer header, then the chain's own rows.
                IlasChainTests.DeleteVouchers("MT-IL-" + id);
                Db.Execute("delete from IL_MONEY_TRANSFER_HEADER_T where ORG_ID = 1 and MONEY_TRANSFER_ID = :ID", P("ID", id.ToString()));
                from.Clean();
            }
        }

        /// <summary>
        /// Both search types must return the chain's single policy with a regular suspense of
        /// 50,000. Instalments not yet due keep the overdue amount below the total still to be
        /// paid.
        /// </summary>
        [Fact]
        public void CustomerApiFetchesThePostedPolicy()
        {
            var pol = new ChainPolicy();
            try
            {
                foreach (string type in new[] { "Owner", "Insured" })
                {
                    var answer = JObject.Parse(Post("api/CustomerApi/Fetch", new { CustomerCNIC = pol.Cnic, SearchType = type }));
                    Assert.Equal("000", (string)answer["status_code"]);
                    var policy = Assert.Single((JArray)answer["data"]["Policies"]);
                    Assert.Equal(pol.RefNo, (string)policy["PolicyNo"]);
                    Assert.Equal(50000m, (decimal)policy["RegularSuspense"]);
                    // the instalments not yet due are still to be paid, but not overdue
                    Assert.True((decimal)policy["OverDueAmount"] < (decimal)policy["TotalRemainingContribution"]);
                }
            }
            finally { pol.Clean(); }
        }
    }
}
