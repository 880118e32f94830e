/*
 * Runs a block of report pages through one signed-in HttpClient that the whole class shares. Each
 * test inserts its own rows, then opens a page or posts form fields to a report. It then looks for
 * data source row counts and the inserted values in the returned page text. Every row carries a
 * tag fresh to the test, or a nine-digit code, and Insert records one delete per table and column
 * as it goes; Dispose hands those deletes back in reverse order. InsertPolicy and InsertClaim
 * build the individual life policy and the group claim that most tests need, and return the form
 * fields or claim reference the pages take.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The report pages of Reports/BussinessProgressReport to Reports/ClaimRegisterFinanceParams: each parameter page
    /// (and each report page on the menu) opens signed in, and each report shows rows this test inserted, posted to it
    /// as its parameter page (or the screen that opens it) posts them. Its individual life rows have text document
    /// numbers in the numbered year, which the proposal numbering can't read: it shares the proposals' collection.
    /// </summary>
    [Collection("Individual life proposals")]
    public class ReportsBusinessToClaimRegisterTests : IDisposable
    {
        // One sign-in for the class's tests.
        static readonly Lazy<HttpClient> client = new Lazy<HttpClient>(() => Host.PageClient(34));
        /// <summary>
        /// xUnit builds a new instance for each test, but Lazy creates the client only on first
        /// access, so every instance reads the same HttpClient.
        /// </summary>
        readonly HttpClient http = client.Value;
        // Test rows are marked with this tag; the code is a client, partner or agent code.
        readonly string tag = "G2T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        /// <summary>
        /// Next excludes its upper bound, so code is a nine-digit value from 900000000 to
        /// 999999998, drawn anew for each test. Second rows use code + 1 or code + 2, and those
        /// rows are deleted through a tagged name or description column instead.
        /// </summary>
        readonly int code = new Random().Next(900000000, 999999999);
        /// <summary>
        /// Delete statements, in the order their tables were first inserted into; each statement
        /// appears once.
        /// </summary>
        readonly List<string> deletes = new List<string>();

        public void Dispose()
        {
            // Reversing the list removes rows inserted later before rows inserted earlier, for
            // example beneficiaries before their policy header.
            deletes.Reverse();
            // Every statement gets :TAG bound to the tag followed by %, so a like :TAG condition
            // matches any value that begins with the tag, such as the tag itself, tag + A or tag +
            // " Fund 1".
            foreach (string delete in deletes)
                Db.Execute(delete, new OracleParameter("TAG", tag + "%"));
        }

        /// <summary>Inserts a row and remembers how to delete it: by the tagged column, or the code's column.</summary>
        void Insert(string table, string tagColumn, string sql, params OracleParameter[] p)
        {
            // The table name and column list are joined into the SQL as given; only the values
            // travel as the parameters p.
            Db.Execute("insert into " + table + " " + sql, p);
            // A column name ending in _ID or CODE is matched to the code as a literal, and any
            // other column by tag prefix. For example, AGENT_ID records "delete from
            // AM_AGENT_DESIGNATION_T where AGENT_ID = " followed by the code's digits, while
            // DOCUMENT_NO records "... where DOCUMENT_NO like :TAG". A row is removed only if it
            // holds exactly the code, or a value starting with the tag, in that column.
            string delete = "delete from " + table + " where " + tagColumn + (tagColumn.EndsWith("_ID") || tagColumn.EndsWith("CODE") ? " = " + code : " like :TAG");
            // A loop that inserts several rows into one table builds the same statement each time.
            // Keeping only the first keeps the table at the place of its first insert in the
            // delete order.
            if (!deletes.Contains(delete)) deletes.Add(delete);
        }

        /// <summary>
        /// Builds the named bind parameters that every SQL string below refers to with a colon.
        /// </summary>
        OracleParameter P(string name, object value) { return new OracleParameter(name, value); }

        /// <summary>
        /// Every report call in the class goes through Host.OpenReport with the shared client and
        /// the fields exactly as given.
        /// </summary>
        string Post(string path, Dictionary<string, string> form)
        {
            return Host.OpenReport(http, path, form);
        }

        /// <summary>
        /// Parameter pages are expected to carry a data-open attribute that names the report page
        /// they open.
        /// </summary>
        [Theory]
        [InlineData("Reports/BussinessProgressReport/BussinessProgressReportParameter.aspx", "data-open=\"Reports/BussinessProgressReport/BussinessProgressReport.aspx\"")]
        [InlineData("Reports/CNICExpiryReport/CNICExpiryReportParams.aspx", "data-open=\"Reports/CNICExpiryReport/CNICExpiry.aspx\"")]
        [InlineData("Reports/CardGroupHealthTakafulPlan/CardGroupHealthTakafulPlanParams.aspx", "data-open=\"Reports/CardGroupHealthTakafulPlan/CardGroupHealthTakafulPlan.aspx\"")]
        [InlineData("Reports/CaseAppointmentLetter/CaseAppointmentLetterParams.aspx", "data-open=\"Reports/CaseAppointmentLetter/CaseAppointmentLetter.aspx\"")]
        [InlineData("Reports/ClaimDischarge/ClaimDischargeParams.aspx", "data-open=\"Reports/ClaimDischarge/ClaimDischargeRe.aspx\"")]
        [InlineData("Reports/ClaimManagementSheet/ClaimManagementSheetParams.aspx", "data-open=\"Reports/ClaimManagementSheet/ClaimManagementSheet.aspx\"")]
        [InlineData("Reports/ClaimPaymentProcessingEvaluation/ClaimPaymentProcessingEvaluationParams.aspx", "data-open=\"Reports/ClaimPaymentProcessingEvaluation/ClaimPaymentProcessingEvaluation.aspx\"")]
        [InlineData("Reports/ClaimProcessingSheetTTD/ClaimProcessingSheetTTDParams.aspx", "data-open=\"Reports/ClaimProcessingSheetTTD/ClaimProcessingSheetTTD.aspx\"")]
        [InlineData("Reports/ClaimRegister/ClaimRegisterReportParams.aspx", "data-open=\"Reports/ClaimRegister/ClaimRegisterRe.aspx\"")]
        [InlineData("Reports/ClaimRegisterFinanceParams/ClaimRegisterFinanceParams.aspx", "data-open=\"Reports/ClaimRegisterFinance/ClaimRegisterFinance.aspx\"")]
        // Report pages on the menu, opened without a document: the code's own message, or the report without rows.
        [InlineData("Reports/CSAdditionOfRider/CSAdditionOfRider.aspx", "Document Not Found")]
        [InlineData("Reports/CSBenificiaryDetailsUpdate/CSBenificiaryDetailsUpdate.aspx", "Document Not Found")]
        [InlineData("Reports/CSChangeInName/CSChangeInName.aspx", "Document Not Found")]
        [InlineData("Reports/CSDeletionOfRider/DeletionOfRider.aspx", "Document Not Found")]
        [InlineData("Reports/CSFundTransfer/CSFundTransfer.aspx", "Unable to Open Report")]
        [InlineData("Reports/CSTermChangePSD/CSTermChangePSD.aspx", "Unable to Open Report")]
        [InlineData("Reports/ChangeOfReportingLineLetter/ChangeOfReportingLineLetter.aspx", "Unable to Open Report")]
        [InlineData("Reports/CheckListPreIssuance/CheckList.aspx", "Conditions (0 rows)")]
        [InlineData("Reports/ClaimProcessingSheet/ClaimProcessingReport.aspx", "Unable to Open Report")]
        public void PageOpensSignedIn(string path, string expected)
        {
            // A substring check only: the expected text may appear anywhere in the returned page.
            Assert.Contains(expected, Host.OpenPage(http, path));
        }

        /// <summary>An individual life policy (tag as its document number) with its illustration; the form that posts its keys.</summary>
        Dictionary<string, string> InsertPolicy(string doc)
        {
            // The header takes the code as client code and derives its references from doc:
            // ILP-doc as both reference numbers and ILL-doc as the illustration reference. Its key
            // lists the row's own organisation, branch, product, sub product, year, issue count
            // and application values, in that order, followed by doc. The delete goes by
            // DOCUMENT_NO like :TAG, so doc must begin with the tag.
            Insert("IL_DOC_HEADER_T", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, " +
                "RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, CLIENT_CODE, DOC_REFERENCE_NO, MASTER_REF_NO, NAME1, PAYMENT_MODE, " +
                "POLICY_TERM, COMM_DATE, ALTERATION_DATE, BASIC_CONTRIBUTION, ILLUSTRATION_REF_NO, ILLUSTRATION_REF_NO_KEY) values (1, 1, 13, 1301, 'I', 'P', :DOC, " +
                "'O', '2026', '1', '0', '13', :CODE, :REF, :REF, :NAME, 'M', 15, date '2026-01-14', date '2026-11-01', 1234.5, :ILL, :KEY)",
                P("DOC", doc), P("CODE", code), P("REF", "ILP-" + doc), P("NAME", doc + " Holder"), P("ILL", "ILL-" + doc), P("KEY", "1,1,13,1301,2026,1,13," + doc));
            // The illustration row shares doc and holds ILL-doc as its reference number, the same
            // text the header stores in ILLUSTRATION_REF_NO.
            Insert("TK_ILLUSTRATIONHD_POS", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DOCUMENT_YEAR, ISSUE_COUNT, APPLICATION_ID, " +
                "DOCUMENT_NO, DOC_REFERENCE_NO, NAME1, AGE1, GENDER1, POLICY_TERM, PAYMENT_TERM, SUM_COVERED_MODAL, BASIC_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION, " +
                "PAYMENT_MODE) values (1, 1, 13, 1301, '2026', '1', '13', :DOC, :ILL, :NAME, 35, 'M', 15, 15, 100000, 1234.5, 14814, 'M')",
                P("DOC", doc), P("ILL", "ILL-" + doc), P("NAME", doc + " Holder"));
            // These fields repeat the header's key values as strings, so a report that reads them
            // back names the row just inserted. Callers replace DOCUMENT_NO or add fields before
            // posting.
            return new Dictionary<string, string> { { "ORG_ID", "1" }, { "BRANCH_ID", "1" }, { "MAIN_PRODUCT_CODE", "13" }, { "SUB_PRODUCT_CODE", "1301" },
                { "TAKAFUL_TYPE", "I" }, { "DOCUMENT_TYPE", "P" }, { "DOCUMENT_NO", doc }, { "RECORD_TYPE", "O" }, { "DOCUMENT_YEAR", "2026" },
                { "ISSUE_COUNT", "1" }, { "ENDORSEMENT_NO", "0" }, { "APPLICATION_ID", "13" } };
        }

        [Theory]
        [InlineData("Reports/CSAdditionOfRider/CSAdditionOfRider.aspx", "AOR (1 row)")]
        [InlineData("Reports/CSChangeInName/CSChangeInName.aspx", "CIN (1 row)")]
        [InlineData("Reports/CSDeletionOfRider/DeletionOfRider.aspx", "DOR (1 row)")]
        [InlineData("Reports/CSTermChangePSD/CSTermChangePSD.aspx", "TCPSD (1 row)")]
        public void ServiceLetterShowsThePolicy(string path, string dataSource)
        {
            // Each letter is expected to show the WL source with one row, the policy reference,
            // its own data source, and the header's ALTERATION_DATE as the page formats it.
            string page = Post(path, InsertPolicy(tag));
            Assert.Contains("WL (1 row)", page);
            Assert.Contains("ILP-" + tag, page);
            Assert.Contains(dataSource, page);
            Assert.Contains("01-Nov-2026", page);
        }

        [Fact]
        public void BeneficiaryDetailsUpdateShowsTheBeneficiaries()
        {
            var form = InsertPolicy(tag);
            // Two beneficiaries of 50 percent each, told apart only by the number in their names.
            // One DOCUMENT_NO delete covers both rows.
            foreach (int n in new[] { 1, 2 })
                Insert("IL_DOC_BENEFICIARY_T", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, " +
                    "RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, BENEFICIARY_NAME, CNIC_NO, PERCENTAGE) values (1, 1, 13, 1301, 'I', 'P', " +
                    ":DOC, 'O', '2026', '1', '0', '13', :NAME, '4210100000000', 50)", P("DOC", tag), P("NAME", tag + " Heir " + n));
            string page = Post("Reports/CSBenificiaryDetailsUpdate/CSBenificiaryDetailsUpdate.aspx", form);
            // Two rows means the BDU source reads every beneficiary of the posted document, not
            // just the first.
            Assert.Contains("BDU (2 rows)", page);
            Assert.Contains(tag + " Heir 1", page);
            Assert.Contains(tag + " Heir 2", page);
        }

        [Fact]
        public void FundTransferShowsTheFunds()
        {
            var form = InsertPolicy(tag);
            foreach (int n in new[] { 1, 2 })
            {
                // Fund codes are code + 1 and code + 2, for example 912345679 and 912345680 when
                // code is 912345678. The fund rows are removed through FUND_DESC, which starts
                // with the tag.
                Insert("FUND_SETUP_T", "FUND_DESC", "(ORG_ID, FUND_CODE, FUND_DESC, RISK_PROFILE) values (1, :CODE, :NAME, 'H')", P("CODE", code + n), P("NAME", tag + " Fund " + n));
                // Each policy fund row points at its fund by that code and holds 50 in both share
                // columns.
                Insert("TK_ILL_DOC_FUNDS", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, " +
                    "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, FUND_CODE, FUND_SHARE_OLD, FUND_SHARE_NEW) values (1, 1, 13, 1301, 'I', 'P', :DOC, 'O', " +
                    "'2026', '1', '0', '13', :CODE, 50, 50)", P("DOC", tag), P("CODE", code + n));
            }
            string page = Post("Reports/CSFundTransfer/CSFundTransfer.aspx", form);
            Assert.Contains("FT (2 rows)", page);
            Assert.Contains(tag + " Fund 1", page);
            Assert.Contains(tag + " Fund 2", page);
        }

        [Fact]
        public void ServiceLetterOfAnUnknownPolicyShowsTheCodesMessage()
        {
            var form = InsertPolicy(tag);
            // The policy exists, but the posted number has an extra X, so no header row matches
            // the form and the page answers with its own message.
            form["DOCUMENT_NO"] = tag + "X";
            Assert.Contains("Document Not Found", Post("Reports/CSAdditionOfRider/CSAdditionOfRider.aspx", form));
        }

        [Fact]
        public void CheckListShowsThePolicy()
        {
            var form = InsertPolicy(tag);
            // ClientCode repeats the header's CLIENT_CODE. The comments field is posted text that
            // the page is expected to echo back.
            form["ClientCode"] = code.ToString();
            form["CUSTOMER_PROFILE_COMMENTS"] = tag + " comments";
            string page = Post("Reports/CheckList/CheckList.aspx", form);
            Assert.Contains(tag + " comments", page);
            Assert.Contains("Customer (1 row)", page);
            Assert.Contains("ExistingRecords (1 row)", page);
            Assert.Contains("ILP-" + tag, page);
        }

        [Fact]
        public void CnicExpiryShowsThePoliciesWhoseCnicExpires()
        {
            // Two policies, tag + A and tag + B, share one client code. Each gets a client row and
            // personal details whose CNIC expiry falls inside the month posted below.
            foreach (string doc in new[] { tag + "A", tag + "B" })
            {
                // The returned form is not needed here, because this report is searched by dates
                // only.
                InsertPolicy(doc);
                Insert("IL_DOC_CLIENT_T", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, " +
                    "RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, CLIENT_CODE, ENTRY_TYPE) values (1, 1, 13, 1301, 'I', 'P', :DOC, 'O', " +
                    "'2026', '1', '0', '13', :CODE, 'CL')", P("DOC", doc), P("CODE", code.ToString()));
                Insert("IL_DOC_CLIENT_PERS_INFO_T", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, CLIENT_CODE, FIRST_NAME, LAST_NAME, CNIC_NO, " +
                    "CNIC_EXPIRY_DATE) values (1, 1, 13, 1301, 'I', 'P', :DOC, 'O', '2026', '1', '0', '13', :CODE, :NAME, 'Holder', '4210155555555', " +
                    "date '2031-03-15')", P("DOC", doc), P("CODE", code.ToString()), P("NAME", doc));
            }
            // The page's fields take the dates quoted, as SQL writes them; the report binds them without the quotes.
            string page = Post("Reports/CNICExpiryReport/CNICExpiry.aspx", new Dictionary<string, string>
                { { "OrgId", "1" }, { "ddlDateFrom", "'01-Mar-2031'" }, { "ddlDateTo", "'31-Mar-2031'" } });
            Assert.Contains("ILP-" + tag + "A", page);
            Assert.Contains("ILP-" + tag + "B", page);
            // The expiry inserted as a date literal is expected back as day-month-year with
            // dashes.
            Assert.Contains("15-03-2031", page);
            // Dates typed without the quotes find the same policies.
            page = Post("Reports/CNICExpiryReport/CNICExpiry.aspx", new Dictionary<string, string>
                { { "OrgId", "1" }, { "ddlDateFrom", "01-Mar-2031" }, { "ddlDateTo", "31-Mar-2031" } });
            // Only the second policy is checked here, since the first search already showed both.
            Assert.Contains("ILP-" + tag + "B", page);
        }

        [Fact]
        public void BusinessProgressShowsThePartnersContributions()
        {
            // The partner's ID is the code, and its row is deleted by PARTNER_NAME, which starts
            // with the tag.
            Insert("AM_PARTNER_T", "PARTNER_NAME", "(ORG_ID, PARTNER_ID, PARTNER_NAME) values (1, :CODE, :NAME)", P("CODE", code), P("NAME", tag + " Partner"));
            InsertPolicy(tag);
            // No delete is recorded for this update, because the header row it changes is already
            // removed by its DOCUMENT_NO statement.
            Db.Execute("update IL_DOC_HEADER_T set PARTNER_ID = :CODE where DOCUMENT_NO = :DOC", P("CODE", code), P("DOC", tag));
            // Installments 2 and 3 fall due on the 14th of February and of March, both inside the
            // posted range, and each carries 1234.5.
            foreach (int month in new[] { 2, 3 })
                Insert("IL_DOC_INSTALLMENTS_ALLOC_T", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, INSTALLMENT_NO, DUE_DATE, TOTAL_CONTRIBUTION_MODAL) " +
                    "values (1, 1, 13, 1301, 'I', 'P', :DOC, 'O', '2026', '1', '0', '13', :NO, :DUE, 1234.5)",
                    P("DOC", tag), P("NO", month), P("DUE", new DateTime(2026, month, 14)));
            string page = Post("Reports/BussinessProgressReport/BussinessProgressReport.aspx", new Dictionary<string, string>
                { { "OrgId", "1" }, { "ddlDateFrom", "01-02-2026" }, { "ddlDateTo", "31-03-2026" }, { "PartnerId", code.ToString() } });
            Assert.Contains("BussinessProgressReport (1 row)", page);
            Assert.Contains(tag + " Partner", page);
            // 2469 is the two installments added together: 1234.5 + 1234.5. The partner's single
            // row is expected to show that sum.
            Assert.Contains("2469", page);
        }

        /// <summary>
        /// A group policy (participant, header, insured member) and a claim on it with its benefit; returns the claim reference. Claim
        /// year 2024: the text claim number stays out of the year whose claims the intimation screen numbers max + 1.
        /// </summary>
        string InsertClaim(string claim, DateTime reported)
        {
            // The group policy, participant, insured member and benefit are inserted only on the
            // first call in a test. Once a TK_DOC_HEADER_T delete is recorded, later claims reuse
            // those rows, so every claim in one test sits on policy tag-POL.
            if (!deletes.Exists(d => d.Contains("TK_DOC_HEADER_T")))
            {
                // Participant code, party code and benefit code all use the code, which ties the
                // claim, its policy and its benefit together.
                Insert("GLAS_CLIENT_SETUP_T", "CLIENT_DESC", "(ORG_ID, CLIENT_CODE, CLIENT_DESC) values (1, :CODE, :NAME)", P("CODE", code), P("NAME", tag + " Participant"));
                Insert("TK_DOC_HEADER_T", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, GDH_DOC_REFERENCE_NO, PPS_PARTY_CODE, GDH_COMM_DATE, " +
                    "GDH_EXPIRY_DATE) values (1, 1, 30, '1', '101', 'D', 'P', 'O', :DOC, '2026', 0, 0, :POL, :POL, :CODE, date '2026-01-01', date '2026-12-31')",
                    P("DOC", tag), P("POL", tag + "-POL"), P("CODE", code));
                Insert("GLAS_DOC_INSURED_ITEMS_T", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, ITEM_NO, ITEM_TYPE, FIRST_NAME, LAST_NAME, EFFECTIVE_DATE) values " +
                    "(1, 1, '30', '1', '101', 'D', 'P', 'O', :DOC, '2026', '0', 0, 1, 'N', :NAME, 'Member', date '2026-01-01')", P("DOC", tag), P("NAME", tag));
                Insert("GLAS_BENEFIT_SETUP_T", "BENEFIT_DESC", "(ORG_ID, APPLICATION_ID, BENEFIT_CODE, BENEFIT_DESC) values (1, '30', :CODE, :NAME)",
                    P("CODE", code), P("NAME", tag + " Benefit"));
            }
            // The claim number must begin with the tag for the CLAIM_NO delete to find it. The
            // event is five days before the reported date, which also serves as the issue date,
            // and POLICY_HOLDER is the code as text.
            Insert("TK_CLAIM_INTIMATION_T", "CLAIM_NO", "(ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, CLAIM_REFERENCE_NO, " +
                "CLAIM_STATUS, POLICY_NO, POLICY_HOLDER, ENDORSEMENT_NO, ISSUE_COUNT, INSURED_ID, LOSS_TYPE, LOSS_NATURE, EVENT_DATE, REPORTING_DATE, ISSUE_DATE) " +
                "values (1, 1, 30, '101', :CLAIM, '2024', :REF, 'I', :POL, :CODE, '0', '0', 1, '1', 'N', :EVENT, :REPORTED, :REPORTED)",
                P("CLAIM", claim), P("REF", claim + "-CLM"), P("POL", tag + "-POL"), P("CODE", code.ToString()), P("EVENT", reported.AddDays(-5)), P("REPORTED", reported));
            // One benefit per claim under the test's benefit code, claiming 18000 of a 20000 sum
            // insured.
            Insert("TK_CLAIM_BENEFITS_T", "CLAIM_NO", "(ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, CLAIM_AMOUNT, " +
                "SUM_INSURED, CLAIM_BENEFIT_STATUS) values (1, 1, 30, 101, :CLAIM, '2024', :CODE, 18000, 20000, 'A')", P("CLAIM", claim), P("CODE", code));
            // The returned reference is the claim number plus -CLM, the same text stored in
            // CLAIM_REFERENCE_NO.
            return claim + "-CLM";
        }

        [Theory]
        [InlineData("Reports/CardGroupHealthTakafulPlan/CardGroupHealthTakafulPlan.aspx", "CardGroupHealth (1 row)")]
        [InlineData("Reports/ClaimManagementSheet/ClaimManagementSheet.aspx", "ClaimManagementSheetDS (1 row)")]
        [InlineData("Reports/ClaimPaymentProcessingEvaluation/ClaimPaymentProcessingEvaluation.aspx", "ClaimHistoryDT (1 row)")]
        [InlineData("Reports/ClaimProcessingSheet/ClaimProcessingReport.aspx", "Member_Claim_Information (1 row)")]
        [InlineData("Reports/ClaimProcessingSheetTTD/ClaimProcessingSheetTTD.aspx", "ttdPartdata (1 row)")]
        public void ClaimSheetShowsTheClaim(string path, string dataSource)
        {
            string claim = InsertClaim(tag, new DateTime(2026, 6, 15));
            // The reference is the only claim key posted to these sheets.
            string page = Post(path, new Dictionary<string, string> { { "OrgId", "1" }, { "ClaimRefernceNo", claim }, { "AppId", "34" } });
            Assert.Contains(dataSource, page);
            Assert.Contains(claim, page);
            // The reference is cut out of the page first, so the last check needs the tag from
            // some other field, such as the policy, participant or member name.
            Assert.Contains(tag, page.Replace(claim, ""));
        }

        [Fact]
        public void CaseAppointmentLetterShowsTheReimbursements()
        {
            string claim = InsertClaim(tag, new DateTime(2026, 6, 15));
            // Reimbursements use CLAIM_NO = tag, the claim number InsertClaim was given, with
            // serial codes 1 and 2. The single CLAIM_NO delete covers both.
            foreach (int n in new[] { 1, 2 })
                Insert("TK_INVEST_REIMBURSEMENT_T", "CLAIM_NO", "(ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, SERIAL_CODE, CLAIM_AMOUNT, APPROVE_AMOUNT, " +
                    "PAYEE_NAME) values (1, 1, 101, :CLAIM, '2024', :NO, 5000, 4000, :NAME)", P("CLAIM", tag), P("NO", n), P("NAME", tag + " Payee " + n));
            string page = Post("Reports/CaseAppointmentLetter/CaseAppointmentLetter.aspx", new Dictionary<string, string>
                { { "OrgId", "1" }, { "ClaimRefernceNo", claim }, { "AppId", "34" } });
            Assert.Contains("RequirementLetter (2 rows)", page);
            Assert.Contains(tag + " Payee 1", page);
            Assert.Contains(tag + " Payee 2", page);
        }

        [Fact]
        public void ClaimDischargeShowsTheClaim()
        {
            string claim = InsertClaim(tag, new DateTime(2026, 6, 15));
            // Unlike the claim sheets, discharge is posted the branch, claim number and sub
            // product as well as the reference.
            string page = Post("Reports/ClaimDischarge/ClaimDischargeRe.aspx", new Dictionary<string, string>
                { { "OrgId", "1" }, { "BranchId", "1" }, { "ClaimRefernceNo", claim }, { "ClaimNo", tag }, { "SubProductCode", "101" } });
            Assert.Contains("PayAutoMem (1 row)", page);
            Assert.Contains(claim, page);
            Assert.Contains(tag + "-POL", page);
            // The benefit description comes from the setup row InsertClaim made under the test's
            // benefit code.
            Assert.Contains(tag + " Benefit", page);
        }

        [Theory]
        [InlineData("Reports/ClaimRegister/ClaimRegisterRe.aspx")]
        [InlineData("Reports/ClaimRegisterFinance/ClaimRegisterFinance.aspx")]
        public void ClaimRegisterShowsTheClaimsReportedInTheDates(string path)
        {
            // Claims tag1 and tag2 are reported one day apart. The second call skips the policy
            // rows, so both claims sit on tag-POL.
            string first = InsertClaim(tag + "1", new DateTime(2026, 6, 15)), second = InsertClaim(tag + "2", new DateTime(2026, 6, 16));
            // The day/month/year range runs from the first reporting date to the second. With
            // status ALL and an empty claim number, both claims are expected to be kept.
            string page = Post(path, new Dictionary<string, string> { { "OrgId", "1" }, { "BranchId", "1" }, { "AppId", "34" }, { "PolicyNo", tag + "-POL" },
                { "ClaimNo", "" }, { "ClaimStatus", "ALL" }, { "SearchOnBasisOf", "REPORTING_DATE" }, { "DateFrom", "15/06/2026" }, { "DateTo", "16/06/2026" } });
            Assert.Contains("CliamReportDD (2 rows)", page);
            Assert.Contains(first, page);
            Assert.Contains(second, page);
        }

        [Fact]
        public void ChangeOfReportingLineLetterShowsTheChange()
        {
            // The agent is code (n = 0) and the manager is code + 1 (n = 1), each with the same
            // value as ID and agent code. Both rows are deleted by AGENT_NAME, which starts with
            // the tag.
            foreach (int n in new[] { 0, 1 })
                Insert("AM_AGENT_T", "AGENT_NAME", "(ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME) values (1, :ID, :AC, :NAME)",
                    P("ID", (code + n).ToString()), P("AC", (code + n).ToString()), P("NAME", tag + (n == 0 ? " Agent" : " Manager")));
            // The change moves agent code under supervisor code + 1. CHANGE_ID ends in _ID, so
            // Insert records a delete by CHANGE_ID = code.
            Insert("AM_HIERARCHY_CHANNEL_MODEL_T", "CHANGE_ID", "(ORG_ID, CHANGE_ID, AGENT_ID, NEW_SUPERVISOR_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID) " +
                "values (1, :CODE, :CODE, :SUPERVISOR, 1, 1, 1)", P("CODE", code), P("SUPERVISOR", code + 1));
            Insert("AM_AGENT_HIERARCHY_CHANGE_T", "CHANGE_ID", "(ORG_ID, CHANGE_ID, AGENT_ID, CHANGE_DATE) values (1, :CODE, :CODE, date '2026-07-01')", P("CODE", code));
            // The designation delete goes by AGENT_ID = code, so it covers the agent's rows and
            // leaves the manager's alone.
            Insert("AM_AGENT_DESIGNATION_T", "AGENT_ID", "(ORG_ID, AGENT_ID, PARTNER_ID, CHANNEL_ID, MODEL_ID) values (1, :CODE, 1, 1, 1)", P("CODE", code.ToString()));
            string page = Post("Reports/ChangeOfReportingLineLetter/ChangeOfReportingLineLetter.aspx", new Dictionary<string, string>
                { { "OrgId", "1" }, { "ChangeId", code.ToString() } });
            Assert.Contains("ChangeOfReportingLineLetter (1 row)", page);
            Assert.Contains(tag + " Agent", page);
            Assert.Contains(tag + " Manager", page);
        }

        [Fact]
        public void PreIssuanceCheckListShowsTheConditions()
        {
            // This test builds its own group header, with ISSUE_COUNT 1, instead of calling
            // InsertClaim.
            Insert("TK_DOC_HEADER_T", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                "RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO) values (1, 1, 30, '1', '101', 'D', 'P', 'O', :DOC, " +
                "'2026', 1, 0, :POL)", P("DOC", tag), P("POL", tag + "-POL"));
            foreach (int n in new[] { 1, 2 })
            {
                // Conditions code + 1 and code + 2, each mapped to the document. Their setup rows
                // are deleted through CN_DESC and the maps through DOCUMENT_NO.
                Insert("TK_CONDITION_SETUP_T", "CN_DESC", "(ORG_ID, CN_CODE, CN_DESC, CN_TEXT_POLICY) values (1, :CODE, :NAME, 'text')", P("CODE", code + n), P("NAME", tag + " Condition " + n));
                Insert("GLAS_DOC_CONDITIONS_MAP_T", "DOCUMENT_NO", "(ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, CN_CODE) values (1, 1, '30', '1', 101, 'D', 'P', 'O', :DOC, '2026', '1', " +
                    "'0', :CODE)", P("DOC", tag), P("CODE", code + n));
            }
            // The query string names the same document as the form posted below, in the page's
            // short parameter names.
            string page = Host.OpenPage(http, "Reports/CheckListPreIssuance/CheckList.aspx?IC=1&o=1&MRef=" + tag + "-POL&a=30&BranchID=1&CID=&EndNo=0&DocNo=" +
                tag + "&DocYear=2026&MPC=1&SPC=101");
            Assert.Contains("Conditions (2 rows)", page);
            Assert.Contains(tag + " Condition 1", page);
            Assert.Contains(tag + " Condition 2", page);
            // posted as a form, with the same document
            page = Post("Reports/CheckListPreIssuance/CheckList.aspx", new Dictionary<string, string> { { "IC", "1" }, { "OrgId", "1" }, { "MasterRef", tag + "-POL" },
                { "AppId", "30" }, { "Branch", "1" }, { "ItemNo", "" }, { "EndorsementNo", "0" }, { "DocNo", tag }, { "DocYear", "2026" } });
            Assert.Contains("Conditions (2 rows)", page);
        }
    }
}
