/*
 * Drives the individual life screens and controllers over HTTP and checks what they answer or
 * write. A theory opens every page in Pages and checks its markup. Each fact posts JSON to
 * controller routes, reads the result back through a list route or straight from the database, and
 * deletes its rows in a finally block. Every call goes through one lazily built client shared by
 * the whole class, and Post blocks with .Result, so the steps inside a test run strictly in order.
 * Unique names, GUID-based CNICs and random numbers from 800000000 to 899999999 keep each run's
 * rows apart, and every clean-up statement keys on those same values.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using FenleRex.DordaTia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// Individual life (ILAS, application 13): every screen of ILAS, DocIssuance, Operations and KnockOffPolicy
    /// opened signed in, and the jobs of their controllers over HTTP on organisation 1, branch 1, with input each
    /// test makes with a unique name.
    /// </summary>
    [Collection("Individual life proposals")]
    public class IlasTests
    {
        /// <summary>
        /// Lazy builds the client on the first use of Http and then hands the same instance to
        /// every test in the class. The xUnit collection attribute keeps the tests of this
        /// collection from running in parallel with one another.
        /// </summary>
        static readonly Lazy<HttpClient> Client = new Lazy<HttpClient>(() => Host.PageClient(13));
        static HttpClient Http { get { return Client.Value; } }

        /// <summary>
        /// Serializes the body with Json.NET and returns the raw response text whatever the status
        /// code. Callers therefore compare it with quoted JSON strings such as "\"Loading Saved
        /// Successfully\"", or parse it themselves.
        /// </summary>
        static string Post(string path, object body)
        {
            // .Result blocks until the response arrives, and an exception from the request
            // surfaces as an AggregateException that fails the test.
            var r = Http.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Expects a JSON array. An error object or a plain message makes JArray.Parse throw, which
        /// fails the test at the call.
        /// </summary>
        static JArray List(string path, object body) { return JArray.Parse(Post(path, body)); }

        /// <summary>
        /// Appends the first 8 hex digits of a new GUID in "N" form. For example, "uw" becomes "uw"
        /// followed by 8 hex characters, which gives 16^8 possible suffixes per prefix.
        /// </summary>
        static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>The lock route's body for a proposal as the proposal entry screen sends it: its keys three ways.</summary>
        static object LockBody(JObject proposal, string[] key)
        {
            // COLS and VALS pair by position, so key must hold at least 12 parts in
            // DOC_REFERENCE_KEY's order, or indexing throws IndexOutOfRangeException. ParamsPost
            // carries the same values under p-names that do not follow column order: p12 takes
            // key[3] (SUB_PRODUCT_CODE) and p6 takes key[11] (DOCUMENT_NO).
            return new
            {
                REF_NO = (string)proposal["DOC_REFERENCE_NO"],
                COLS = new[] { "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR",
                    "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "DOCUMENT_NO" },
                VALS = key,
                ParamsPost = new { o = key[0], p2 = key[1], p3 = key[2], p12 = key[3], p4 = key[4], p5 = key[5], p7 = key[6], p8 = key[7], p9 = key[8],
                    p10 = key[9], p11 = key[10], p6 = key[11], p13 = (string)proposal["DOC_REFERENCE_NO"] }
            };
        }

        /// <summary>
        /// Each entry becomes one case of PageOpensWithItsForm through PagePaths, so adding a path
        /// here adds a test.
        /// </summary>
        static readonly string[] Pages =
        {
            "DocIssuance/CBCInquiry.aspx", "DocIssuance/ILProposalViewer.aspx", "DocIssuance/ProposalEntry.aspx",
            "DocIssuance/UWScreenInquiry.aspx", "ILAS/AgentReinstationInquiry.aspx", "ILAS/AgentTerminationInquiry.aspx",
            "ILAS/AgentView.aspx", "ILAS/BulkDocPosting.aspx", "ILAS/BulkPMDPostingEntry.aspx",
            "ILAS/BulkPMDPostingInquiry.aspx", "ILAS/BulkPRUpload.aspx", "ILAS/BulkPSS.aspx", "ILAS/CNICInquiry.aspx",
            "ILAS/ClientView.aspx", "ILAS/CommisionCycleProcessHoldingULIP.aspx",
            "ILAS/CommissionUnitProcessEntryIL.aspx", "ILAS/CommissionUnitProcessInquiryIL.aspx",
            "ILAS/CustomerApi.aspx", "ILAS/DayEndProcessLog.aspx", "ILAS/DuplicatePMDEntryIL.aspx",
            "ILAS/DuplicatePMDInquiryIL.aspx", "ILAS/ILDigitalConsultForm.aspx", "ILAS/ILDigitalConsultFormMail.aspx",
            "ILAS/ILPolicyLapseInquiry.aspx", "ILAS/ILRenewalInquiry.aspx", "ILAS/IssuedPoliciesInquiry.aspx",
            "ILAS/MessageInquiry.aspx", "ILAS/MonxMontView.aspx", "ILAS/NonFinancialAcivity.aspx",
            "ILAS/PMDInquiry.aspx", "ILAS/PolicyHoldRelease.aspx", "ILAS/PolicyHoldReleaseInquiry.aspx",
            "ILAS/ProvisionalReceiptEntryULIP.aspx", "ILAS/ProvisionalReceiptILSingleEntry.aspx",
            "ILAS/ProvisionalReceiptInquiryIL.aspx", "ILAS/ReportBundleInquiry.aspx", "ILAS/ReportBundleSetup.aspx",
            "ILAS/SettlementEntryIL.aspx", "ILAS/SettlementInquiryIL.aspx", "ILAS/SuitabilityScoreSetup.aspx",
            "ILAS/UnderwritingEntry.aspx", "ILAS/UnderwritingEntryNew.aspx", "ILAS/UnitNAVAdjustmentEntryIL.aspx",
            "ILAS/UnitNAVAdjustmentInquiryIL.aspx", "ILAS/UnitTesting.aspx", "ILAS/MoneyTransfer/ILMoneyTransfer.aspx",
            "ILAS/MoneyTransfer/ILMoneyTransferInquiry.aspx", "ILAS/TopUpRequest/ILTopUpRequest.aspx",
            "ILAS/TopUpRequest/ILTopUpRequestInquiry.aspx", "ILAS/Setups/AllocationTransactionTypeSetup.aspx",
            "ILAS/Setups/AllocationTypeSetup.aspx", "ILAS/Setups/CBCReasonSetup.aspx", "ILAS/Setups/CBCStatusSetup.aspx",
            "ILAS/Setups/ChecklistFactorSetup.aspx", "ILAS/Setups/ChecklistQuestionSetup.aspx",
            "ILAS/Setups/DecisionReasonSetup.aspx", "ILAS/Setups/DecisionSetup.aspx",
            "ILAS/Setups/DeductionTypeSetup.aspx", "ILAS/Setups/DocumentStatusSetup.aspx", "ILAS/Setups/EventSetup.aspx",
            "ILAS/Setups/FinancialPriorities.aspx", "ILAS/Setups/FinancialSetup.aspx",
            "ILAS/Setups/ILCommissionCycleInquiry.aspx", "ILAS/Setups/ILCommissionCycleProcess.aspx",
            "ILAS/Setups/ILCommissionCycleProcessInquiry.aspx", "ILAS/Setups/ILCommissionCycleSetup.aspx",
            "ILAS/Setups/ILIFRS17GroupSetup.aspx", "ILAS/Setups/ILIFRSPortfolioTagging.aspx",
            "ILAS/Setups/InsuranceNeeds.aspx", "ILAS/Setups/MedicalTestSetup.aspx",
            "ILAS/Setups/ProcessReasonSetup.aspx", "ILAS/Setups/ProcessRequestSetup.aspx",
            "ILAS/Setups/RatingClassSetup.aspx", "ILAS/Setups/SettlementTypeSetup.aspx",
            "ILAS/Setups/UnderwritingAuthorityMatrixScoreSetup.aspx",
            "ILAS/Setups/UnderwritingAuthorityMatrixSetup.aspx", "ILAS/Setups/UnderwritingProcessTypeSetup.aspx",
            "Operations/ViewCommisionCycleProcess.aspx", "KnockOffPolicy/KnockOffPolicy.aspx",
            "KnockOffPolicy/KnockOffPolicyInquiry.aspx"
        };

        /// <summary>
        /// Copies Pages into TheoryData so that xUnit reports every page as its own case.
        /// </summary>
        public static TheoryData<string> PagePaths()
        {
            var data = new TheoryData<string>();
            foreach (string p in Pages) data.Add(p);
            return data;
        }

        [Theory]
        [MemberData(nameof(PagePaths))]
        public void PageOpensWithItsForm(string path)
        {
            // OpenPage gets the shared client, so the page is fetched with whatever state that
            // client carries from earlier tests.
            string html = Host.OpenPage(Http, path);
            // Both checks are plain substring tests. Any page with a data-screen attribute and at
            // least one named hidden input passes.
            Assert.Contains("data-screen", html);
            Assert.Contains("<input type=\"hidden\" name=\"", html);
        }

        [Fact]
        public void BulkPrUploadHeaderIsSavedAndRead()
        {
            string remarks = Unique("ilas pr ");
            // Expects the save route to answer with the new header id as plain text.
            // Convert.ToInt32 throws, failing the test, on anything else.
            int id = Convert.ToInt32(Post("api/BulkPR/SaveHeader", new { OrgId = 1, ProcessRemarks = remarks, ApplicationId = "13" }));
            // The try starts only after the save succeeded. The clean-up deletes by the unique
            // remarks, so it removes the header even if the id read back differs.
            try
            {
                // Single fails the test unless the list route returns exactly one row for the id.
                var row = List("api/BulkPR/GetHeaderRecord", new { o = "1", p1 = id.ToString() }).Single();
                Assert.Equal(remarks, (string)row["REMARKS"]);
            }
            finally { Db.Execute("delete from bulk_pr_hd_t where remarks = :R", new OracleParameter("R", remarks)); }
        }

        [Fact]
        public void BulkPosHeaderIsSavedAndRead()
        {
            string remarks = Unique("ilas pos ");
            int id = Convert.ToInt32(Post("api/BulkPos/SaveHeader", new { OrgId = 1, ProcessRemarks = remarks, ApplicationId = "13", MainProductCode = 1, SubProductCode = 1, BranchId = 1 }));
            try
            {
                var row = List("api/BulkPos/GetHeaderRecord", new { o = "1", p1 = id.ToString() }).Single();
                Assert.Equal(remarks, (string)row["REMARKS"]);
            }
            finally { Db.Execute("delete from bulk_poshd_t where remarks = :R", new OracleParameter("R", remarks)); }
        }

        [Fact]
        public void CommissionUnitProcessHeaderIsSavedAndRead()
        {
            // Today's date in dd/MM/yyyy is sent as text and later compared as text, so
            // GetSavedHeader must return PROCESS_DATE in the same format.
            string date = DateTime.Now.ToString("dd/MM/yyyy");
            // No text in this header is unique, so the clean-up deletes by the returned process
            // id.
            int id = Convert.ToInt32(Post("api/CommissionUnitProcess/SaveHeader", new { ORG_ID = 1, BRANCH_ID = 1, PROCESS_DATE = date }));
            try
            {
                var row = List("api/CommissionUnitProcess/GetSavedHeader", new { o = "1", p1 = "1", p2 = id.ToString() }).Single();
                Assert.Equal(date, (string)row["PROCESS_DATE"]);
            }
            finally { Db.Execute("delete from il_comm_unit_process_hd_t where org_id = 1 and process_id = :P", new OracleParameter("P", id)); }
        }

        [Fact]
        public void UnderwritingAuthorityIsSavedAndListed()
        {
            string user = Unique("uw");
            // Posts a one-element array with only AuthorityLimit varying. TSAR 500000 and SCORE_TO
            // 40 are what the listing check reads back.
            Func<double, string> save = limit => Post("api/UnderwritingAuthorityMatrix/SaveMatrix", new[] { new
                { OrgId = 1, AppId = 13, Active = "Y", Username = user, AuthorityType = "S", LoadingType = "P", AuthorityLimit = limit, TSAR = 500000, SCORE_FROM = 0, SCORE_TO = 40 } });
            // A limit of 0 against loading type "P" is refused with a JSON object carrying a
            // message. This call comes first so that only the accepted limit of 25 is expected to
            // be stored.
            Assert.Equal("Please select a valid limit against selected loading.", (string)JObject.Parse(save(0))["message"]);
            Assert.Equal("\"Loading Saved Successfully\"", save(25));
            try
            {
                // The lookup filters by application "13", authority type "S" and the unique user
                // name, so Single finds only this test's row.
                var row = List("api/UnderwritingAuthorityMatrix/GetUnderwritingMatrix", new { o = "1", p1 = "13", p2 = "S", p3 = user }).Single();
                // JSON numbers are read as double. The int literals 500000 and 40 convert
                // implicitly, so the comparison is numeric.
                Assert.Equal(500000, (double)row["TSAR"]);
                Assert.Equal(40, (double)row["SCORE_TO"]);
            }
            finally
            {
                // The save writes to both the detail and the history table, so both are cleared by
                // user name.
                Db.Execute("delete from il_undwt_auth_matrixdtl_t where username = :U", new OracleParameter("U", user));
                Db.Execute("delete from il_undwt_auth_matrix_hist_t where username = :U", new OracleParameter("U", user));
            }
        }

        [Fact]
        public void ProposalIsMadeFromAnIllustrationAndTakesAReceipt()
        {
            // The CNIC is "ILT-" plus 10 hex digits of a GUID. Every lookup and clean-up below
            // finds this test's illustration, proposal and client by it.
            string cnic = "ILT-" + Guid.NewGuid().ToString("N").Substring(0, 10), name = Unique("Ilas ");
            // The contribution fills the modal, annual and total fields alike, and SumCoveredModal
            // is contribution × CoverMultiple. For example, 50000 gives 250000, which the proposal
            // later shows as SUM_COVERED.
            Func<double, JObject> save = contribution => JObject.Parse(Post("api/Illustration/SaveIllustrationHeader", new
            {
                OrgId = 1, BranchId = 1, ApplicationId = "13", MainProductCode = 13, SubProductCode = 1301, Name1 = name, LastName1 = "Tester", CNICNo = cnic,
                DOB = "01/01/1990", Age1 = 36, Gender1 = "M", MobileNo = "03001234567", PolicyTerm = 10, PaymentTerm = 10, PaymentMode = "A",
                BasicContributionModal = contribution, BasicContributionAnnual = contribution, TotalContributionModal = contribution, CoverMultiple = 5,
                SumCoveredModal = contribution * 5, CommDate = DateTime.Now.ToString("dd/MM/yyyy"), ChannelId = 1, ModelId = 1, AgentId = 1, PartnerId = 1,
                PartnerBranchId = 1, NoOfPersons = 1, TaxStatus = "N", TitleCode = "1"
            }));
            JObject proposal = null;
            // The random receipt number is fixed before the try so that the finally block can
            // delete the receipt detail by it.
            int receipt = new Random().Next(800000000, 899999999);
            try
            {
                // the plan's annual payment mode takes 10,000 to 5,000,000 (seed)
                Assert.Equal("| Basic Contribution cannot be Greater Than Payment Mode wise Max Contribution (5000000)", (string)save(6000000)["ErrorRemarks"]);
                // The accepted save returns RefNo, DocYear and DocNo. DocYear and DocNo are the
                // keys for the conversion, the top-up save and the FAP read below.
                var illustration = save(50000);
                string refNo = (string)illustration["RefNo"];
                // The illustration lookup by CNIC must return exactly one row, whose reference is
                // the one the save returned.
                var row = List("api/Illustration/GetLookUp", new { o = "1", p1 = "13", p2 = cnic }).Single();
                Assert.Equal(refNo, (string)row["DOC_REFERENCE_NO"]);
                Assert.Equal(name, (string)List("api/Illustration/GetAdhocClient", new { o = "1", p1 = cnic }).Single()["NAME"]);

                // the proposal made from it, listed by the proposal entry screen
                Post("api/Illustration/ConvertToProposal", new { ParamsPost = new { o = "1", p1 = "13", p3 = "1", p4 = "13",
                    p5 = (string)illustration["DocYear"], p6 = (string)illustration["DocNo"], p7 = "1", p8 = "1301" } });
                // The proposal lookup is given today as both date bounds (p22 and p23). Without
                // them the route answers with a message instead of rows, as the last test shows.
                string today = DateTime.Now.ToString("dd/MM/yyyy");
                // p1 "Q" selects proposals, the document type that the clean-up also deletes by.
                // p10 narrows the list to this test's CNIC.
                proposal = (JObject)List("api/ProposalEntry/GetLookUp", new { o = "1", p1 = "Q", p2 = "1", p3 = "13", p4 = "13", p5 = "D", p10 = cnic,
                    p11 = "0", p12 = "0", p13 = "0", p15 = "0", p16 = "0", p22 = today, p23 = today }).Single();
                // BASE_DOC_NO links the proposal back to the illustration it was converted from.
                Assert.Equal(refNo, (string)proposal["BASE_DOC_NO"]);
                // 250000 is the 50000 contribution times the cover multiple of 5.
                Assert.Equal(250000, (double)proposal["SUM_COVERED"]);

                // locking it for underwriting asks for the details the proposal still lacks (its tabs, which IlasChainTests fills
                // from the proposal entry screen and locks)
                string[] key = ((string)proposal["DOC_REFERENCE_KEY"]).Split(',');
                // Only part of the answer is checked. It must contain the occupation message, so a
                // lock without the proposal's tabs is refused.
                Assert.Contains("Please fill Occupation details.", Post("api/ProposalEntry/LockDocument", LockBody(proposal, key)));

                // a provisional receipt's detail for the proposal, read back by the receipt screen
                Assert.Equal("\"Add To Receipt Sucessfully\"", Post("api/ProvisionalReceiptIL/SaveProvisonalReceiptDetail", new
                {
                    ORG_ID = 1, BRANCH_ID = 1, APPLICATION_ID = 13, RECEIPT_NO = receipt, PR_YEAR = "2026", PR_MONTH = "12",
                    Details = new[] { new { DOCUMENT_NO = key[11], DOCUMENT_TYPE = "Q", ENDORSEMENT_NO = 0, GDH_DOC_REFERENCE_NO = (string)proposal["DOC_REFERENCE_NO"],
                        GDH_DOC_REF_NO_KEY = (string)proposal["DOC_REFERENCE_KEY"], MASTER_REF_NO = (string)proposal["MASTER_REF_NO"], ISSUE_COUNT = 1,
                        GDH_GROSS_PREMIUM = 50000, ADVANCE_AMOUNT = 50000, DUE_DATE = DateTime.Now.ToString("dd-MM-yyyy") } }
                }));
                // The receipt detail is read back by receipt number, month "12" and year "2026",
                // matching PR_MONTH and PR_YEAR sent with the save. The save took key[11], the
                // proposal's DOCUMENT_NO, as the detail's document number.
                var detail = List("api/ProvisionalReceiptIL/GetDataFromProvisionalDetail", new { o = "1", a = "13", p1 = "1", p2 = receipt.ToString(), p3 = "12", p4 = "2026" }).Single();
                Assert.Equal((string)proposal["DOC_REFERENCE_NO"], (string)detail["GDH_DOC_REFERENCE_NO"]);
                // The advance of 50000 equals the proposal's gross premium sent with the detail.
                Assert.Equal(50000, (double)detail["ADVANCE_AMOUNT"]);

                // a top-up in year 2: the plan sets no maximum adhoc contribution (seed), so the top-up tab saves it and reads it back
                Post("api/Illustration/SaveIllustrationTopUps", new { OrgId = 1, BranchId = 1, ApplicationId = "13", MainProductCode = 13, SubProductCode = 1301,
                    DocNo = (string)illustration["DocNo"], DocYear = (string)illustration["DocYear"], IssueCount = "1", FAP = new[] { new { Year = 2, Amount = 10000 } } });
                // The FAP lookup uses the same p-keys as the conversion call, with the
                // illustration's year and number.
                var fap = List("api/Illustration/GetSavedFAP", new { o = "1", p1 = "13", p3 = "1", p4 = "13", p5 = (string)illustration["DocYear"],
                    p6 = (string)illustration["DocNo"], p7 = "1", p8 = "1301" }).Single();
                // Year 2 and 10000 are the single FAP entry posted just above.
                Assert.Equal(2, (int)fap["FAP_YEAR"]);
                Assert.Equal(10000, (double)fap["FAP_AMOUNT"]);
            }
            finally
            {
                // the proposal by the test's CNIC (also when the test stopped before reading it from the list)
                var made = Db.Query("select document_no, client_code from il_doc_header_t where cnic_no = :C and sub_product_code = 1301 and document_type = 'Q'",
                    new OracleParameter("C", cnic));
                // The proposal rows are deleted only if a header for the CNIC exists, and only the
                // first row's document number and client code are used.
                if (made.Rows.Count > 0)
                {
                    // The same parameter object carries the document number into each delete of
                    // the loop.
                    var n = new OracleParameter("N", made.Rows[0][0].ToString());
                    // Deletes the proposal's rows from six tables by document type 'Q' and
                    // document number. The table name is concatenated from the fixed list, never
                    // from input.
                    foreach (string t in new[] { "il_doc_header_t", "il_doc_client_t", "il_doc_client_pers_info_t", "il_doc_contact_t", "tk_ill_doc_riders", "tk_ill_doc_loading" })
                        Db.Execute("delete from " + t + " where main_product_code::text = '13' and document_type = 'Q' and document_no = :N", n);
                    // The client made with the proposal is removed by its client code from three
                    // client tables.
                    var c = new OracleParameter("C", made.Rows[0][1].ToString());
                    foreach (string t in new[] { "glas_client_setup_t", "glas_client_pers_info_t", "glas_client_records_header_t" })
                        Db.Execute("delete from " + t + " where org_id = 1 and client_code::text = :C", c);
                }
                Db.Execute("delete from tk_ill_pos_fap f where exists (select 1 from tk_illustrationhd_pos h where h.cnic_no = :C and h.org_id = f.org_id " +
                    "and h.sub_product_code = f.sub_product_code and h.document_no = f.document_no and h.document_year = f.document_year)", new OracleParameter("C", cnic));
                Db.Execute("delete from tk_illustrationhd_pos where cnic_no = :C", new OracleParameter("C", cnic));
                Db.Execute("delete from tk_ill_adhoc_client_t where cnic_no = :C", new OracleParameter("C", cnic));
                // The receipt detail goes by the random receipt number alone.
                Db.Execute("delete from il_pr_detail_t where receipt_no = :R", new OracleParameter("R", receipt));
            }
        }

        [Fact]
        public void PolicyKnockOffDetailIsAddedAndDeleted()
        {
            // The knock-off number is random and the document number unique, so the detail query
            // and the clean-up touch only this test's row.
            int no = new Random().Next(800000000, 899999999);
            string doc = Unique("KO");
            // The same body is sent to both the save and the delete route, so the delete finds the
            // row by the keys it was saved with.
            var header = new
            {
                ORG_ID = 1, BRANCH_ID = 1, KNOCKOFF_NO = no, Details = new[] { new { DOCUMENT_NO = doc, DOCUMENT_TYPE = "P", GDH_DOC_REFERENCE_NO = doc + "-REF",
                    ISSUE_COUNT = 1, ITEM_BRANCH_ID = 1, CLIENT_CODE = 1, GDH_GROSS_PREMIUM = 5000, KNOCKOFF_AMOUNT = 4000, INSTALLMENT_NO = 1, DUE_DATE = "14/12/2026" } }
            };
            // Returns the first row as "amount|dd/mm/yyyy", or null when none exists. For example,
            // the saved detail reads "4000|14/12/2026", built from KNOCKOFF_AMOUNT and DUE_DATE.
            Func<string> rows = () => Db.Query("select knockoff_amount || '|' || to_char(due_date, 'dd/mm/yyyy') from policy_knockoff_detail_t where knockoff_no = :N",
                new OracleParameter("N", no)).Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString()).FirstOrDefault();
            try
            {
                Assert.Equal("\"Add To KnockOff Detail Successfully\"", Post("api/PolicyKnockOff/SavePolicyKnockOffDetail", header));
                Assert.Equal("4000|14/12/2026", rows());
                // The delete's answer is not checked. Only the row's absence afterwards is
                // asserted.
                Post("api/PolicyKnockOff/DeleteFromPolicyKnockOffDetail", header);
                Assert.Null(rows());
            }
            finally { Db.Execute("delete from policy_knockoff_detail_t where knockoff_no = :N", new OracleParameter("N", no)); }
        }

        [Fact]
        public void CommissionCycleDetailIsAddedToItsBatch()
        {
            // The batch number is random, and the clean-up deletes every detail of that batch.
            int batch = new Random().Next(800000000, 899999999);
            string doc = Unique("CC");
            try
            {
                // This route answers with the same "Add To Receipt Sucessfully" text as the
                // receipt save.
                Assert.Equal("\"Add To Receipt Sucessfully\"", Post("api/CommisionCycleProcess/SaveCommisionCycleDetail", new
                {
                    ORG_ID = 1, BRANCH_ID = 1, BATCH_NO = batch, Details = new[] { new { AGENT_CODE = "1", ORG_ID = 1, BRANCH_ID = 1, COMMISSION_CYCLE_ID = 1,
                        DOCUMENT_TYPE = "P", GDH_DOC_REFERENCE_NO = doc, INSTALLMENT_NO = 1, TAKAFUL_TYPE = "D", COMMISSION_RATE = 5, COMMISSION_AMOUNT = 250,
                        DOCUMENT_NO = doc, ISSUE_COUNT = 1, APPLICATION_ID = 13, ALLOCATION_TYPE = 1, MAIN_PRODUCT_CODE = 13, SUB_PRODUCT_CODE = 1301,
                        ALLOCATION_ID = 1, RECORD_TYPE = "O", DOCUMENT_YEAR = "2026" } }
                }));
                // Rows[0] throws if the detail was not written. The amount must read back as
                // "250", the COMMISSION_AMOUNT sent.
                Assert.Equal("250", Db.Query("select commission_amount from comm_cycle_detail_t where batch_no = :B and document_no = :D",
                    new OracleParameter("B", batch), new OracleParameter("D", doc)).Rows[0][0].ToString());
            }
            finally { Db.Execute("delete from comm_cycle_detail_t where batch_no = :B", new OracleParameter("B", batch)); }
        }

        [Fact]
        public void ProposalLookupWithoutDatesShowsTheCodesMessage()
        {
            // Without the p22/p23 date bounds, the lookup answers with a JSON object holding a
            // message rather than an array, so it is parsed with JObject.
            var answer = JObject.Parse(Post("api/ProposalEntry/GetLookUp", new { o = "1", a = "13", b = "1" }));
            Assert.Equal("Please Enter From and To Date", (string)answer["message"]);
        }
    }
}
