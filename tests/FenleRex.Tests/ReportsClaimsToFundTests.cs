/*
 * Tests a second block of report pages and one report API. In each test the class signs in with
 * its own client, inserts tagged rows, and opens or posts to the report. It then checks the page
 * or answer for data source row counts and the inserted values. Insert takes each delete condition
 * explicitly and records it before the insert; Dispose hands back every recorded delete in reverse
 * order, with :TAG and :CODE both bound. InsertGroupPolicies and InsertGroupMembers build group
 * policies, InsertIlPolicy with IlKeys and IlValues builds individual life rows, and IlDocument
 * and LetterForm give the fields the pages take. Day produces dates relative to today, so every
 * date window moves with the day the tests run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The report pages of Reports/ClaimsInvestigationRegister to Reports/FundWiseSummary: each parameter page (and each
    /// report page on the menu) opens signed in, and each report shows rows this test inserted, sent to it as its
    /// parameter page (or the screen that opens it) sends them.
    /// Its individual life rows have text document numbers in the numbered year: it shares the proposals' collection.
    /// </summary>
    [Collection("Individual life proposals")]
    public class ReportsClaimsToFundTests : IDisposable
    {
        /// <summary>
        /// Unlike the other report class, each instance builds its own client from Host.PageClient.
        /// </summary>
        readonly HttpClient http = Host.PageClient(34);
        // Test rows are marked with this tag; the code is an agent, client, partner or provider code.
        readonly string tag = "G3T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        /// <summary>
        /// A nine-digit value from 900000000 to 999999998, drawn per test. Second rows use code + 1
        /// or code + 2.
        /// </summary>
        readonly int code = new Random().Next(900000000, 999999999);
        /// <summary>
        /// Delete statements in the order their tables were first inserted into, one per distinct
        /// statement.
        /// </summary>
        readonly List<string> deletes = new List<string>();

        public void Dispose()
        {
            // Reversing the list removes later inserts, such as claim details or allocations,
            // before the rows inserted ahead of them.
            deletes.Reverse();
            // Both parameters are bound to every statement: TAG as the tag followed by %, for like
            // conditions, and CODE as the number, for equality or arithmetic conditions.
            foreach (string delete in deletes)
                Db.Execute(delete, new OracleParameter("TAG", tag + "%"), new OracleParameter("CODE", code));
        }

        /// <summary>Inserts a row and remembers how to delete it (a condition on :TAG or :CODE).</summary>
        void Insert(string table, string where, string columns, string values, params OracleParameter[] p)
        {
            // The delete is recorded before the insert runs, so a table keeps its place in the
            // delete order even when its insert throws.
            string delete = "delete from " + table + " where " + where;
            if (!deletes.Contains(delete)) deletes.Add(delete);
            // The column list and values list are wrapped in parentheses here. Values may mix bind
            // names, quoted literals and SQL expressions such as trunc(sysdate) - 20.
            Db.Execute("insert into " + table + " (" + columns + ") values (" + values + ")", p);
        }

        /// <summary>
        /// Shorthand for the named bind parameters used throughout.
        /// </summary>
        static OracleParameter P(string name, object value) { return new OracleParameter(name, value); }

        static string Day(int offset, string format)
        {
            // Uses the invariant culture, so dd-MMM-yyyy always gives English month abbreviations
            // whatever the machine's culture. An offset of -30 gives the date thirty days before
            // today.
            return DateTime.Today.AddDays(offset).ToString(format, CultureInfo.InvariantCulture);
        }

        string Get(string path)
        {
            // Blocks on .Result and returns the body whatever the HTTP status, so an error page
            // still reaches the Contains checks.
            return http.GetAsync(path).Result.Content.ReadAsStringAsync().Result;
        }

        string Post(string path, Dictionary<string, string> form)
        {
            // Sends the fields URL-encoded, as an HTML form does, and returns the body the same
            // way.
            return http.PostAsync(path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Most parameter pages are expected to name their report in data-open and post to it. The
        /// POS data extract names an API route in data-route instead.
        /// </summary>
        [Theory]
        [InlineData("Reports/ClaimsInvestigationRegister/ClaimsInvestigationRegisterParams.aspx", "data-open=\"Reports/ClaimsInvestigationRegister/ClaimsInvestigationRegisterRe.aspx\" data-method=\"post\"")]
        [InlineData("Reports/Commission/CommissionParams.aspx", "data-open=\"Reports/Commission/CommissionReport.aspx\" data-method=\"post\"")]
        [InlineData("Reports/CommissionSummary/CommissionSummaryParam.aspx", "data-open=\"Reports/CommissionSummary/CommissionSummary.aspx\"")]
        [InlineData("Reports/ContributionPaymentHistory/ContributionPaymentHistory_Param.aspx", "data-open=\"Reports/ContributionPaymentHistory/ContributionPaymentHistory.aspx\" data-method=\"post\"")]
        [InlineData("Reports/CustomerMasterGL/CustomerMasterParam.aspx", "data-open=\"Reports/CustomerMasterGL/CustomerMaster.aspx\"")]
        [InlineData("Reports/CustomerRegisterFormatGL/CustomerRegisterFormatGLParam.aspx", "data-open=\"Reports/CustomerRegisterFormatGL/CustomerRegisterFormatGL.aspx\"")]
        [InlineData("Reports/DeclinedFCL/FenleRex.WelneLix.Reports.DeclinedFCL.DeclinedFCLParam.aspx", "data-open=\"Reports/DeclinedFCL/DeclinedFCL.aspx\" data-method=\"post\"")]
        [InlineData("Reports/DeclinedLetter/DeclinedLetterParam.aspx", "data-open=\"Reports/DeclinedLetter/DeclinedLetter.aspx\" data-method=\"post\"")]
        [InlineData("Reports/DoctorSupport/DoctorSupportParam.aspx", "data-open=\"Reports/DoctorSupoort/DoctorSupport.aspx\" data-method=\"post\"")]
        [InlineData("Reports/DraftCreditLetter_GH/DraftCreditLetter_GHparams.aspx", "data-open=\"Reports/DraftCreditLetter_GH/DraftCreditLetter_GH.aspx\" data-method=\"post\"")]
        [InlineData("Reports/DataExtract/POSDataExtract.aspx", "data-route=\"api/Reports/GetPOSDataExtract\"")]
        // Report pages on the menu, opened from it without parameters.
        [InlineData("Reports/CommissionDetail/Commission_Detail.aspx", "Commission_Detail (")]
        [InlineData("Reports/CommissionWiseReport/CommissionWiseReport.aspx", "CommissionWiseReport (1 row)")]
        [InlineData("Reports/CounterLetter/CounterLetter.aspx", "DeclinedFCL1 (0 rows)")]
        [InlineData("Reports/DailyBusinessReportILUND/DailyBusinessReportILUNDRe.aspx", "DailyBusinessReportILUNDRe")]
        [InlineData("Reports/DocProposalReport/FenleRex.WelneLix.Reports.DocProposalReport.DocProposalReport.aspx", "ClientDetailsDS (0 rows)")]
        [InlineData("Reports/DateOfBrith/DateOfBrithRe.aspx", "Unable to Open Report")]
        [InlineData("Reports/DemotionLetter/DemotionLetterRe.aspx", "Unable to Open Report")]
        [InlineData("Reports/DocSupport/DocSupport.rdlc.aspx", "DoctorSupport (0 rows)")]
        [InlineData("Reports/FlashReport/FlashReport.aspx", "Unable to Open Report")]
        [InlineData("Reports/FlashReport/FlashReportN.aspx", "Unable to Open Report")]
        [InlineData("Reports/FundWiseSummary/FWS.aspx", "Unable to Open Report")]
        public void PageOpensSignedIn(string path, string expected)
        {
            // A substring check: for some pages only a data source name and an opening bracket are
            // required, whatever the row count.
            Assert.Contains(expected, Host.OpenPage(http, path));
        }

        [Fact]
        public void ClaimsInvestigationRegisterShowsTheInsertedClaims()
        {
            // The investigator and the benefit are keyed by the code, and their deletes go by the
            // same key.
            Insert("GLAS_SERVICE_PROVIDER_T", "SP_CODE = :CODE", "ORG_ID, SP_CODE, SP_DESC, SP_TYPE", "1, :CODE, :NAME, 'IN'", P("CODE", code), P("NAME", tag + " Investigator"));
            Insert("GLAS_BENEFIT_SETUP_T", "BENEFIT_CODE = :CODE", "ORG_ID, APPLICATION_ID, BENEFIT_CODE, BENEFIT_DESC", "1, '1', :CODE, :NAME", P("CODE", code), P("NAME", tag + " Benefit"));
            // Claims tag1 and tag2 each get an intimation, a benefit, assessment k, and an
            // investigator appointed ten days ago who submitted two days ago with status S.
            for (int k = 1; k <= 2; k++)
            {
                var claim = P("CLAIM", tag + k);
                Insert("TK_CLAIM_INTIMATION_T", "CLAIM_NO like :TAG", "ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, CLAIM_REFERENCE_NO, " +
                    "POLICY_NO, EVENT_DATE, REPORTING_DATE", "1, 1, 1, '1', :CLAIM, '2026', :REF, :POL, trunc(sysdate) - 20, trunc(sysdate) - 19",
                    claim, P("REF", tag + "-REF" + k), P("POL", tag + "-POL"));
                Insert("TK_CLAIM_BENEFITS_T", "CLAIM_NO like :TAG", "ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, CLAIM_AMOUNT",
                    "1, 1, 1, 1, :CLAIM, '2026', :CODE, 5000", claim, P("CODE", code));
                Insert("TK_CLAIM_ASSESSMENT_T", "CLAIM_NO like :TAG", "ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, ASSESSMENT_ID",
                    "1, 1, '1', 1, :CLAIM, '2026', :CODE, :K", claim, P("CODE", code), P("K", k));
                Insert("TK_CLAIM_INVESTIGATOR_T", "CLAIM_NO like :TAG", "ORG_ID, BRANCH_ID, APPLICATION_ID, SUB_PRODUCT_CODE, CLAIM_NO, CLAIM_YEAR, BENEFIT_CODE, " +
                    "ASSESSMENT_ID, INVESTIGATOR_CODE, SERIAL_CODE, APPOINTMENT_DATE, SUBMISSION_DATE, SUBMISSION_STATUS",
                    "1, 1, '1', 1, :CLAIM, '2026', :CODE, :K, :INV, 1, trunc(sysdate) - 10, trunc(sysdate) - 2, 'S'", claim, P("CODE", code), P("K", k), P("INV", code.ToString()));
            }
            // The appointment window runs from eleven to nine days ago in day/month/year,
            // enclosing the appointment ten days ago. With ALL references, the investigator code
            // and status S, both claims are expected to appear.
            var form = new Dictionary<string, string> { { "OrgId", "1" }, { "BranchId", "1" }, { "AppId", "1" }, { "CLAIMREFERENCENO", "ALL" },
                { "INVESTIGATOR_STATUSS", "S" }, { "InvestigatorCode", code.ToString() }, { "SearchOnBasisOf", "APPOINTMENT_DATE" },
                { "DateFrom", Day(-11, "dd/MM/yyyy") }, { "DateTo", Day(-9, "dd/MM/yyyy") } };
            string page = Post("Reports/ClaimsInvestigationRegister/ClaimsInvestigationRegisterRe.aspx", form);
            Assert.Contains(tag + "-REF1", page);
            Assert.Contains(tag + "-REF2", page);
            Assert.Contains(tag + " Investigator", page);
            Assert.Contains(tag + " Benefit", page);
        }

        [Fact]
        public void ClaimsInvestigationRegisterWithoutItsFieldsShowsTheCodesMessage()
        {
            // Only OrgId is posted, so the page's other fields are missing and it answers with its
            // error text.
            string page = Post("Reports/ClaimsInvestigationRegister/ClaimsInvestigationRegisterRe.aspx", new Dictionary<string, string> { { "OrgId", "1" } });
            Assert.Contains("Unable to Open Report, Please Refer logs", page);
        }

        [Fact]
        public void CommissionDetailShowsTheInsertedCommissions()
        {
            // The agent's ID is the code as text, and its agent code is tag-AGT.
            Insert("AM_AGENT_T", "AGENT_NAME like :TAG", "ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME, AGENT_STATUS, AGENT_TYPE", "1, :ID, :AC, :NAME, 'A', 'P'",
                P("ID", code.ToString()), P("AC", tag + "-AGT"), P("NAME", tag + " Agent"));
            for (int k = 1; k <= 2; k++)
            {
                var doc = P("DOC", tag + k);
                // keys and vals line up one to one, twelve entries each; :DOC is bound to tag + k
                // for each policy.
                const string keys = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO";
                const string vals = "1, 1, '13', 13, 1301, 'I', 'P', :DOC, 'O', '2026', '1', '0'";
                // Each header names the code as its agent and tag-POL1 or tag-POL2 as its
                // reference.
                Insert("IL_DOC_HEADER_T", "DOCUMENT_NO like :TAG", keys + ", MASTER_REF_NO, AGENT_ID", vals + ", :REF, :AGENT", doc, P("REF", tag + "-POL" + k), P("AGENT", code));
                // Each policy has one allocation paying 2500 and a commission line of 250 at rate
                // 10, both under allocation 1 and sub serial 1.
                Insert("IL_DOC_ALLOCATIONDTL_T", "DOCUMENT_NO like :TAG", keys + ", ALLOCATION_ID, SUB_SERIAL_NO, CONTRIBUTION_PAID_AMT", vals + ", 1, 1, 2500", doc);
                Insert("IL_DOC_ALLOC_DTL_COMM_T", "DOCUMENT_NO like :TAG", keys + ", ALLOCATION_ID, SUB_SERIAL_NO, COMMISSION_RATE, COMMISSION_AMOUNT", vals + ", 1, 1, 10, 250", doc);
            }
            // Nothing is posted, so the test's two policies and agent are expected among whatever
            // else the report lists.
            string page = Get("Reports/CommissionDetail/Commission_Detail.aspx");
            Assert.Contains(tag + "-POL1", page);
            Assert.Contains(tag + "-POL2", page);
            Assert.Contains(tag + " Agent", page);
        }

        /// <summary>Two posted group policies of the test's agent and participant, issued and commencing 30 days ago.</summary>
        void InsertGroupPolicies()
        {
            // The agent and the participant share the code, and each policy names it as both
            // producer and party code.
            Insert("AM_AGENT_T", "AGENT_NAME like :TAG", "ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME, AGENT_STATUS, AGENT_TYPE", "1, :ID, :AC, :NAME, 'A', 'P'",
                P("ID", code.ToString()), P("AC", tag + "-AGT"), P("NAME", tag + " Agent"));
            Insert("GLAS_CLIENT_SETUP_T", "CLIENT_DESC like :TAG", "ORG_ID, CLIENT_CODE, CLIENT_DESC", "1, :CODE, :NAME", P("CODE", code), P("NAME", tag + " Participant"));
            // Both policies are posted (POSTING_TAG Y), issued and commencing thirty days ago, and
            // expiring 335 days ahead. Reports can therefore find them by a window around either
            // date.
            for (int k = 1; k <= 2; k++)
                Insert("TK_DOC_HEADER_T", "DOCUMENT_NO like :TAG", "ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, MASTER_REF_NO, GDH_DOC_REFERENCE_NO, POSTING_TAG, PRODUCER_CODE, " +
                    "PPS_PARTY_CODE, GDH_ISSUE_DATE, GDH_COMM_DATE, GDH_EXPIRY_DATE, PAYMENT_MODE, GDH_GROSS_PREMIUM",
                    "1, 1, 11, '11', '1101', 'G', 'P', 'O', :DOC, '2026', 1, 0, :REF, :REF, 'Y', :CODE, :CODE, trunc(sysdate) - 30, trunc(sysdate) - 30, " +
                    "trunc(sysdate) + 335, 'M', 1234.5", P("DOC", tag + k), P("REF", tag + "-POL" + k), P("CODE", code));
        }

        [Fact]
        public void CommissionSummaryShowsTheInsertedAgentsPolicies()
        {
            InsertGroupPolicies();
            // The window of 31 to 29 days ago encloses the issue date, and the agent is selected
            // by its ID, the code.
            string summary = "Reports/CommissionSummary/CommissionSummary.aspx?OrgId=1&CHANNEL_ID=0&AGENT_ID=" + code + "&GDH_DOC_REFERENCE_NO=All&DateFrom=" +
                Day(-31, "dd-MMM-yyyy") + "&DateTo=" + Day(-29, "dd-MMM-yyyy") + "&Policy_Type=&SelectedChannel=&SelectedAgent=" + tag;
            string page = Get(summary);
            // One row for the agent, although the agent has two policies.
            Assert.Contains("CommissionWiseReport (1 row)", page);
            Assert.Contains(tag + " Agent", page);
            // a commission cycle line of no gross contribution
            Insert("GLAS_DOC_COMMISSION_CYCLE_T", "DOCUMENT_NO like :TAG", "ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, " +
                "DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, AGENCY_TYPE, GROSS_CONTRIBUTION, CONTRIBUTION_RECEIVED, " +
                "COMMISSION_AMOUNT, COMM_SETTLED", "1, 1, '11', '11', 1101, 'G', 'P', 'O', :DOC, '2026', '1', '0', 'P', 0, 0, 50, 0", P("DOC", tag + "1"));
            // After a zero-contribution commission line is added to policy tag1, the summary is
            // expected to keep exactly one row for the agent.
            page = Get(summary);
            Assert.Contains("CommissionWiseReport (1 row)", page);
            Assert.Contains(tag + " Agent", page);
        }

        [Fact]
        public void CustomerMasterShowsTheInsertedPolicies()
        {
            InsertGroupPolicies();
            // This window, 334 to 336 days ahead, encloses the policies' expiry date rather than
            // their issue date.
            string page = Get("Reports/CustomerMasterGL/CustomerMaster.aspx?OrgId=1&RegionID=All&CHANNEL_ID=All&AGENT_ID=" + code + "&Participant=All" +
                "&GDH_DOC_REFERENCE_NO=All&PolicyType=All&DateFrom=" + Day(334, "dd-MMM-yyyy") + "&DateTo=" + Day(336, "dd-MMM-yyyy") +
                "&SelectedRegion=&SelectedChannel=&SelectedAgent=&SelectedParticipate=");
            // Two rows, one for each inserted policy.
            Assert.Contains("CM (2 rows)", page);
            Assert.Contains(tag + "-POL1", page);
            Assert.Contains(tag + "-POL2", page);
            Assert.Contains(tag + " Participant", page);
        }

        [Fact]
        public void CustomerRegisterFormatShowsTheInsertedPolicies()
        {
            InsertGroupPolicies();
            // The window encloses the issue date, as in the commission summary, but this register
            // lists each policy, so two rows are expected.
            string page = Get("Reports/CustomerRegisterFormatGL/CustomerRegisterFormatGL.aspx?OrgId=1&CHANNEL_ID=0&AGENT_ID=" + code +
                "&GDH_DOC_REFERENCE_NO=All&DateFrom=" + Day(-31, "dd-MMM-yyyy") + "&DateTo=" + Day(-29, "dd-MMM-yyyy") + "&CHANNEL_NAME=&AGENT_NAME=");
            // One row per inserted policy.
            Assert.Contains("PolicyActivationReport (2 rows)", page);
            Assert.Contains(tag + "-POL1", page);
            Assert.Contains(tag + "-POL2", page);
            Assert.Contains(tag + " Agent", page);
        }

        [Fact]
        public void DocProposalReportShowsTheInsertedProposal()
        {
            InsertGroupPolicies();
            // r carries the first policy's reference, tag-POL1.
            string page = Get("Reports/DocProposalReport/FenleRex.WelneLix.Reports.DocProposalReport.DocProposalReport.aspx?r=" + tag + "-POL1&a=11&o=1&DPC=PKR&IC=1&DT=P");
            // Its insured items join reads every item of the product, so the rows repeat with other policies' items.
            Assert.Contains("ClientDetailsDS (", page);
            Assert.Contains(tag + "-POL1", page);
            Assert.Contains(tag + " Agent", page);
            Assert.Contains(tag + " Participant", page);
        }

        [Fact]
        public void CommissionWiseReportAndDraftCreditLetterShowTheirData()
        {
            // Nothing is inserted here; the test depends on rows the database already holds for
            // one row in each data source.
            Assert.Contains("CommissionWiseReport (1 row)", Get("Reports/CommissionWiseReport/CommissionWiseReport.aspx"));
            string page = Post("Reports/DraftCreditLetter_GH/DraftCreditLetter_GH.aspx", new Dictionary<string, string> { { "OrgId", "1" }, { "AppId", "11" } });
            Assert.Contains("Satteldata (1 row)", page);
            Assert.Contains("OrgDataSet (1 row)", page);
        }

        [Fact]
        public void DemotionLetterShowsTheInsertedLevelChange()
        {
            for (int k = 1; k <= 2; k++)
            {
                // Agents code + 1 and code + 2 both belong to level change code. The two change
                // tables are deleted by that same LEVEL_CHANGE_ID.
                Insert("AM_AGENT_T", "AGENT_NAME like :TAG", "ORG_ID, AGENT_ID, AGENT_CODE, AGENT_NAME, AGENT_STATUS", "1, :ID, :AC, :NAME, 'A'",
                    P("ID", (code + k).ToString()), P("AC", tag + "-AGT" + k), P("NAME", tag + " Agent " + k));
                Insert("AM_AGENT_LEVEL_CHANGE_T", "LEVEL_CHANGE_ID = :CODE", "ORG_ID, AGENT_ID, LEVEL_CHANGE_ID, LEVEL_CHANGE_DATE", "1, :ID, :CODE, sysdate",
                    P("ID", code + k), P("CODE", code));
                Insert("AM_LEVEL_CHANNEL_MODEL_T", "LEVEL_CHANGE_ID = :CODE", "ORG_ID, AGENT_ID, LEVEL_CHANGE_ID, CREATION_DATE", "1, :ID, :CODE, sysdate",
                    P("ID", code + k), P("CODE", code));
            }
            // Posting the level change ID is expected to return both agents, one row each.
            string page = Post("Reports/DemotionLetter/DemotionLetterRe.aspx", new Dictionary<string, string> { { "OrgId", "1" }, { "LevelChangeId", code.ToString() } });
            Assert.Contains("DateofBData (2 rows)", page);
            Assert.Contains(tag + "-AGT1", page);
            Assert.Contains(tag + "-AGT2", page);
        }

        /// <summary>The key fields of the test's individual life document, as a screen posts them to its report.</summary>
        Dictionary<string, string> IlDocument(string docNo)
        {
            // The values repeat IlValues as strings, so a posted form names the row inserted under
            // docNo.
            return new Dictionary<string, string> { { "ORG_ID", "1" }, { "BRANCH_ID", "1" }, { "APPLICATION_ID", "13" }, { "MAIN_PRODUCT_CODE", "13" },
                { "SUB_PRODUCT_CODE", "1301" }, { "TAKAFUL_TYPE", "I" }, { "DOCUMENT_TYPE", "P" }, { "RECORD_TYPE", "O" }, { "DOCUMENT_NO", docNo },
                { "DOCUMENT_YEAR", "2026" }, { "ISSUE_COUNT", "1" }, { "ENDORSEMENT_NO", "0" } };
        }

        /// <summary>
        /// Twelve key columns, in the same order as the twelve values in IlValues. Every insert
        /// built from them must bind :DOC.
        /// </summary>
        const string IlKeys = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, " +
            "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO";
        const string IlValues = "1, 1, '13', 13, 1301, 'I', 'P', :DOC, 'O', '2026', '1', '0'";

        /// <summary>A posted individual life policy (document number = the tag, membership number = tag-POL) and its holder.</summary>
        void InsertIlPolicy()
        {
            // The reference key lists the header's values in an order that ends with the
            // application and the document number. The row is created now and commences sixty days
            // back.
            Insert("IL_DOC_HEADER_T", "DOCUMENT_NO like :TAG", IlKeys + ", DOC_REFERENCE_NO, MASTER_REF_NO, DOC_REFERENCE_KEY, UNDWT_STATUS, POSTING_TAG, " +
                "COMM_DATE, CNIC_NO, NAME1, PAYMENT_MODE, CLIENT_CODE, CREATION_DATE", IlValues + ", :REF, :REF, :KEY, 8, 'Y', trunc(sysdate) - 60, '4210100000001', " +
                ":NAME, 'M', :CODE, sysdate", P("DOC", tag), P("REF", tag + "-POL"), P("KEY", "1,1,13,1301,I,P,O,2026,1,0,13," + tag), P("NAME", tag + " Holder"), P("CODE", code));
        }

        [Fact]
        public void ContributionPaymentHistoryShowsTheInsertedInstallments()
        {
            InsertIlPolicy();
            // Installment k is due on "1" + k + "/01/2026", read as dd/mm/yyyy, which gives
            // 11/01/2026 and 12/01/2026. Only the first is posted.
            for (int k = 1; k <= 2; k++)
                Insert("IL_DOC_INSTALLMENTS_ALLOC_T", "DOCUMENT_NO like :TAG", IlKeys + ", INSTALLMENT_NO, DUE_DATE, BASIC_CONTRIBUTION_MODAL, RIDER_CONTRIBUTION_MODAL, " +
                    "TOTAL_CONTRIBUTION_MODAL, POSTING_TAG", IlValues + ", :K, to_date(:DUE, 'dd/mm/yyyy'), 1000, 234, 1234, :POSTED",
                    P("DOC", tag), P("K", k), P("DUE", "1" + k + "/01/2026"), P("POSTED", k == 1 ? "Y" : "N"));
            var form = IlDocument(tag);
            // The membership number is the header's reference, tag-POL.
            form["MEMBERSHIP_NO"] = tag + "-POL";
            string page = Post("Reports/ContributionPaymentHistory/ContributionPaymentHistory.aspx", form);
            Assert.Contains("InstallmentDetail (2 rows)", page);
            // Cells run due date, basic 1000, rider 234, total 1234 (1000 + 234), then a status.
            // The posted installment is expected as PAID and the unposted one as DUE.
            Assert.Matches("<td[^>]*>11/01/2026</td><td[^>]*>1000</td><td[^>]*>234</td><td[^>]*>1234</td><td[^>]*>PAID</td>", page);
            Assert.Matches("<td[^>]*>12/01/2026</td><td[^>]*>1000</td><td[^>]*>234</td><td[^>]*>1234</td><td[^>]*>DUE</td>", page);
            Assert.Contains(tag + "-POL", page);
        }

        [Fact]
        public void ContributionPaymentHistoryOfNoDocumentShowsTheCodesMessage()
        {
            // Nothing is inserted and the tag is new to this test, so no header has this document
            // number.
            var form = IlDocument(tag);
            form["MEMBERSHIP_NO"] = tag + "-POL";
            Assert.Contains("Document Not Found", Post("Reports/ContributionPaymentHistory/ContributionPaymentHistory.aspx", form));
        }

        [Fact]
        public void DateOfBirthLetterShowsTheInsertedPolicy()
        {
            InsertIlPolicy();
            // The client row has the same document keys as the policy.
            Insert("IL_DOC_CLIENT_T", "DOCUMENT_NO like :TAG", IlKeys + ", ENTRY_TYPE, CLIENT_CODE, FIRST_NAME, LAST_NAME", IlValues + ", 'CL', :CODE, :NAME, 'Holder'",
                P("DOC", tag), P("CODE", code.ToString()), P("NAME", tag));
            string page = Post("Reports/DateOfBrith/DateOfBrithRe.aspx", IlDocument(tag));
            Assert.Contains("DateofBData (1 row)", page);
            Assert.Contains(tag + "-POL", page);
        }

        [Fact]
        public void DocSupportShowsTheInsertedParticipantsOfTheProvider()
        {
            InsertIlPolicy();
            // The provider row is keyed by the code, which the medical detail below names as its
            // service provider.
            Insert("GLAS_SERVICE_PROVIDER_T", "SP_CODE = :CODE", "ORG_ID, SP_CODE, SP_DESC, SP_TYPE", "1, :CODE, :NAME, 'MB'", P("CODE", code), P("NAME", tag + " Clinic"));
            // One medical detail row ties the document to the provider code, with underwriting
            // status P.
            Insert("IL_DOC_MED_DTL_T", "DOCUMENT_NO like :TAG", IlKeys + ", SERIAL_NO, SERVICE_PROVIDER, UW_STATUS", IlValues + ", 1, :CODE, 'P'", P("DOC", tag), P("CODE", code));
            // Two clients, code + 1 and code + 2, are on the same document, named tag 1 and tag 2.
            for (int k = 1; k <= 2; k++)
                Insert("IL_DOC_CLIENT_T", "DOCUMENT_NO like :TAG", IlKeys + ", ENTRY_TYPE, CLIENT_CODE, FIRST_NAME, LAST_NAME", IlValues + ", 'CL', :CODE, :NAME, 'Client'",
                    P("DOC", tag), P("CODE", (code + k).ToString()), P("NAME", tag + " " + k));
            var form = IlDocument(tag);
            // SPCode selects the provider whose participants are listed.
            form["SPCode"] = code.ToString();
            string page = Post("Reports/DocSupport/DocSupport.rdlc.aspx", form);
            // Two rows, one for each client of the document.
            Assert.Contains("DoctorSupport (2 rows)", page);
            Assert.Contains(tag + " 1", page);
            Assert.Contains(tag + " 2", page);
            Assert.Contains(tag + " Clinic", page);
        }

        [Fact]
        public void FundWiseSummaryShowsTheInsertedFundAllocations()
        {
            // The policy's illustration (read for the report) and two allocations of the test's fund.
            Insert("IL_DOC_HEADER_T", "DOCUMENT_NO like :TAG", IlKeys + ", DOC_REFERENCE_NO, MASTER_REF_NO, DOC_REFERENCE_KEY, UNDWT_STATUS, POSTING_TAG, " +
                "COMM_DATE, NAME1, PAYMENT_MODE, CLIENT_CODE, POLICY_TERM, BASIC_CONTRIBUTION_MODAL, ILLUSTRATION_REF_NO, ILLUSTRATION_REF_NO_KEY", IlValues +
                ", :REF, :REF, :KEY, 8, 'Y', trunc(sysdate) - 60, 'Holder', 'M', :CODE, 10, 1000, :ILL, :ILLKEY", P("DOC", tag), P("REF", tag + "-POL"),
                P("KEY", "1,1,13,1301,I,P,O,2026,1,0,13," + tag), P("CODE", code), P("ILL", tag + "-ILL"), P("ILLKEY", "1,1,13,1301,2026,1,13," + tag));
            // The illustration carries tag-ILL, the same text the header holds in
            // ILLUSTRATION_REF_NO.
            Insert("TK_ILLUSTRATIONHD_POS", "DOCUMENT_NO like :TAG", "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DOCUMENT_NO, " +
                "DOCUMENT_YEAR, ISSUE_COUNT, DOC_REFERENCE_NO, AGE1, POLICY_TERM, PAYMENT_TERM, SUM_COVERED_MODAL, BASIC_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION",
                "1, 1, '13', 13, 1301, :DOC, '2026', '1', :ILL, 30, 10, 10, 100000, 1000, 12000", P("DOC", tag), P("ILL", tag + "-ILL"));
            // The fund, transaction type and allocation type are each keyed by the code in their
            // own table, each with its own delete.
            Insert("FUND_SETUP_T", "FUND_CODE = :CODE", "ORG_ID, FUND_CODE, FUND_DESC", "1, :CODE, :NAME", P("CODE", code), P("NAME", tag + " Fund"));
            Insert("IL_ALLOC_TRANS_TYPE_T", "TYPE_CODE = :CODE", "ORG_ID, TYPE_CODE, TYPE_DESC, DEDUCTION_TYPE", "1, :CODE, 'Allocation', 'A'", P("CODE", code));
            Insert("IL_ALLOC_TYPE_SETUP_T", "TYPE_CODE = :CODE", "ORG_ID, TYPE_CODE, TYPE_DESC", "1, :CODE, 'Regular'", P("CODE", code));
            // Two allocations, k = 1 and 2, of 1000 and 2000 at unit price 10, which gives 100 and
            // 200 units. Both use the code as fund, transaction type and allocation type.
            for (int k = 1; k <= 2; k++)
                Insert("IL_DOC_ALLOC_DTL_BREAKUP_T", "DOCUMENT_NO like :TAG", IlKeys + ", ALLOCATION_ID, SUB_SERIAL_NO, FUND_CODE, FUND_SHARE, TOTAL_NET_AMOUNT, " +
                    "UNIT_PRICE, NO_OF_UNITS, TRANSACTION_TYPE, ALLOCATION_TYPE, TRANSACTION_DATE, CREATION_DATE", IlValues + ", :K, 1, :CODE, 100, :AMOUNT, 10, :UNITS, " +
                    ":CODE, :CODE, trunc(sysdate) - 30, sysdate", P("DOC", tag), P("K", k), P("CODE", code), P("AMOUNT", 1000 * k), P("UNITS", 100 * k));
            // The key fields are posted together with OrgID, AppId and BranchID, added under those
            // names.
            var form = IlDocument(tag);
            form["OrgID"] = "1";
            form["AppId"] = "13";
            form["BranchID"] = "1";
            string page = Post("Reports/FundWiseSummary/FWS.aspx", form);
            Assert.Contains("WL (1 row)", page);
            // Two rows, one for each allocation of the test's fund.
            Assert.Contains("FWS (2 rows)", page);
            Assert.Contains(tag + " Fund", page);
            Assert.Contains(tag + "-POL", page);
        }

        [Fact]
        public void PosDataExtractListsTheInsertedPartnersPolicies()
        {
            // The partner is keyed by the code and deleted by the same key.
            Insert("AM_PARTNER_T", "PARTNER_ID = :CODE", "ORG_ID, PARTNER_ID, PARTNER_NAME", "1, :CODE, :NAME", P("CODE", code), P("NAME", tag + " Partner"));
            for (int k = 1; k <= 2; k++)
            {
                var doc = P("DOC", tag + k);
                // Two proposals dated three days ago, each with the code as partner and as client.
                Insert("IL_DOC_HEADER_T", "DOCUMENT_NO like :TAG", IlKeys + ", DOC_REFERENCE_NO, MASTER_REF_NO, DOC_REFERENCE_KEY, PARTNER_ID, CLIENT_CODE, " +
                    "PROPOSAL_DATE, NAME1", IlValues + ", :REF, :REF, :KEY, :CODE, :CODE, trunc(sysdate) - 3, :NAME", doc, P("REF", tag + "-POL" + k),
                    P("KEY", "1,1,13,1301,I,P,O,2026,1,0,13," + tag + k), P("CODE", code), P("NAME", tag + " Holder"));
                // Each proposal gets a correspondence address under the same client code.
                Insert("IL_DOC_ADDRESS_T", "DOCUMENT_NO like :TAG", IlKeys + ", CLIENT_CODE, CORRESPONDENCE_TAG, ADDRESS_DESCRIPTION", IlValues + ", :CODE, 'Y', 'Street 1'",
                    doc, P("CODE", code));
            }
            // The PROPOSAL_DATE window runs from five days ago to today, so it encloses both
            // proposals.
            string answer = Host.Post(http, "api/Reports/GetPOSDataExtract", new Dictionary<string, object> { { "OrgId", 1 }, { "PartnerId", code },
                { "DateType", "PROPOSAL_DATE" }, { "StatusType", "Y" }, { "DateFrom", Day(-5, "dd-MMM-yyyy") }, { "DateTo", Day(0, "dd-MMM-yyyy") } });
            // The answer is checked as text for both references.
            Assert.Contains(tag + "-POL1", answer);
            Assert.Contains(tag + "-POL2", answer);
        }

        /// <summary>
        /// A group policy (reference tag-POL) of the test's company, with two members of its branch (items 1 and 2, each with
        /// the given free cover limit and over-age tag) and two benefits, each given the underwriting decision.
        /// </summary>
        void InsertGroupMembers(string decision, int fcl, string overAge)
        {
            const string keys = "ORG_ID, BRANCH_ID, APPLICATION_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_NO, " +
                "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO";
            const string values = "1, 1, '11', '11', '1101', 'G', 'P', 'O', :DOC, '2026', '1', '0'";
            // The policy is posted, issued and commencing today, and expires 364 days later.
            Insert("TK_DOC_HEADER_T", "DOCUMENT_NO like :TAG", keys + ", MASTER_REF_NO, GDH_DOC_REFERENCE_NO, POSTING_TAG, PPS_PARTY_CODE, GDH_ISSUE_DATE, " +
                "GDH_COMM_DATE, GDH_EXPIRY_DATE", values + ", :REF, :REF, 'Y', :CODE, trunc(sysdate), trunc(sysdate), trunc(sysdate) + 364",
                P("DOC", tag), P("REF", tag + "-POL"), P("CODE", code));
            // The company, its business unit and its contact all use the code, so the members
            // below, whose ITEM_BRANCH_ID is the code, belong to that unit.
            Insert("GLAS_CLIENT_SETUP_T", "CLIENT_DESC like :TAG", "ORG_ID, CLIENT_CODE, CLIENT_DESC", "1, :CODE, :NAME", P("CODE", code), P("NAME", tag + " Company"));
            Insert("GLAS_CLIENT_BUS_UNIT_T", "BUS_UNIT_DESC like :TAG", "ORG_ID, BUS_UNIT_CODE, CLIENT_CODE, BUS_UNIT_DESC", "1, :CODE, :CODE, :NAME",
                P("CODE", code), P("NAME", tag + " Branch"));
            Insert("GLAS_CLIENT_CONTACTPERSON_T", "CONTACT_NAME like :TAG", "ORG_ID, BUS_UNIT_CODE, CLIENT_CODE, CONTACT_TYPE, CATEGORY, CONTACT_NAME, DESIGNATION",
                "1, :CODE, :CODE, 'P', 'P', :NAME, 'Manager'", P("CODE", code), P("NAME", tag + " Contact"));
            // Benefit code has type B and display order 1; benefit code + 1 has type R and display
            // order 2.
            for (int b = 0; b <= 1; b++)
            {
                var benefit = P("BEN", code + b);
                Insert("GLAS_BENEFIT_SETUP_T", "BENEFIT_DESC like :TAG", "ORG_ID, APPLICATION_ID, BENEFIT_CODE, BENEFIT_DESC", "1, '11', :BEN, :NAME", benefit, P("NAME", tag + " Benefit " + b));
                Insert("GLAS_DOC_BENEFIT_T", "DOCUMENT_NO like :TAG", keys + ", BENEFIT_CODE, BENEFIT_TYPE", values + ", :BEN, :TYPE",
                    P("DOC", tag), benefit, P("TYPE", b == 0 ? "B" : "R"));
                // BENEFIT_CODE - :CODE in (0, 1) matches exactly the two mapped codes, code and
                // code + 1.
                Insert("GLAS_SUB_PROD_BENEFIT_MAP_T", "BENEFIT_CODE - :CODE in (0, 1)", "ORG_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, BENEFIT_CODE, DISPLAY_ORDER",
                    "1, 11, 1101, :BEN, :B", benefit, P("B", b + 1));
            }
            // Members 1 and 2 have CNICs tag-1 and tag-2, age 40, a sum insured of 500000, and the
            // given FCL and over-age tag.
            for (int k = 1; k <= 2; k++)
            {
                Insert("GLAS_DOC_INSURED_ITEMS_T", "DOCUMENT_NO like :TAG", keys + ", ITEM_NO, ITEM_BRANCH_ID, FIRST_NAME, CNIC_NO, GENDER, AGE, FCL, SUM_INSURED, " +
                    "OVER_AGE_TAG, OVER_FCL_TAG", values + ", :K, :CODE, :NAME, :CNIC, 'M', 40, :FCL, 500000, :OVER, 'N'",
                    P("DOC", tag), P("K", k), P("CODE", code), P("NAME", tag + " Member " + k), P("CNIC", tag + "-" + k), P("FCL", fcl), P("OVER", overAge));
                // Each member gets both benefits with the same decision, four underwriting rows in
                // all.
                for (int b = 0; b <= 1; b++)
                    Insert("GLAS_DOC_INSURED_BENEFIT_UW_T", "DOCUMENT_NO like :TAG", keys + ", ITEM_NO, BENEFIT_CODE, DECISION_CODE, EFFECTIVE_DATE, GROSS_CONTRIBUTION, " +
                        "TOTAL_GROSS_CONTRIBUTION", values + ", :K, :BEN, :DECISION, trunc(sysdate), 100, 100", P("DOC", tag), P("K", k), P("BEN", code + b), P("DECISION", decision));
            }
        }

        [Fact]
        public void CounterLetterShowsTheInsertedMembersBenefits()
        {
            InsertGroupMembers("standard", 400000, "N");
            // INO is posted as 1. The test expects two rows naming both benefits and member 1's
            // CNIC.
            string page = Get("Reports/CounterLetter/CounterLetter.aspx?r=" + tag + "-POL&o=1&IC=1&INO=1");
            Assert.Contains("DeclinedFCL1 (2 rows)", page);
            Assert.Contains(tag + " Benefit 0", page);
            Assert.Contains(tag + " Benefit 1", page);
            Assert.Contains(tag + "-1", page);
        }

        Dictionary<string, string> LetterForm()
        {
            // The letters name the document by its master reference, tag-POL; the other values
            // stay fixed across every letter test.
            return new Dictionary<string, string> { { "OrgId", "1" }, { "AppId", "11" }, { "MasterRef", tag + "-POL" }, { "IC", "1" }, { "Branch", "0" },
                { "ItemNo", "0" }, { "EndorsementNo", "All" } };
        }

        [Fact]
        public void DeclinedFclShowsTheInsertedDeclinedMembers()
        {
            // Both members are declined on both benefits, with an FCL of 400000.
            InsertGroupMembers("declined", 400000, "N");
            string page = Post("Reports/DeclinedFCL/DeclinedFCL.aspx", LetterForm());
            // Four rows: two members times two benefits.
            Assert.Contains("DeclinedFCL1 (4 rows)", page);
            Assert.Contains(tag + "-1", page);
            Assert.Contains(tag + "-2", page);
        }

        [Fact]
        public void DeclinedLetterShowsTheInsertedDeclinedMembers()
        {
            // The same declined members, but with an FCL of 0.
            InsertGroupMembers("declined", 0, "N");
            string page = Post("Reports/DeclinedLetter/DeclinedLetter.aspx", LetterForm());
            // Only two rows are expected here, one for each member, against four with an FCL of
            // 400000.
            Assert.Contains("DeclinedFCL1 (2 rows)", page);
            Assert.Contains(tag + "-1", page);
            Assert.Contains(tag + "-2", page);
        }

        [Fact]
        public void DoctorSupportShowsTheInsertedPendingMembers()
        {
            // The members are standard but tagged over age.
            InsertGroupMembers("standard", 400000, "Y");
            var form = LetterForm();
            // The doctor support page is posted without EndorsementNo.
            form.Remove("EndorsementNo");
            string page = Post("Reports/DoctorSupoort/DoctorSupport.aspx", form);
            Assert.Contains("DoctorSupport (2 rows)", page);
            Assert.Contains(tag + "-1", page);
            Assert.Contains(tag + "-2", page);
        }

        [Theory]
        [InlineData("Reports/FlashReport/FlashReport.aspx")]
        [InlineData("Reports/FlashReport/FlashReportN.aspx")]
        public void FlashReportShowsTheInsertedPartnersProposals(string path)
        {
            Insert("AM_PARTNER_T", "PARTNER_ID = :CODE", "ORG_ID, PARTNER_ID, PARTNER_NAME", "1, :CODE, :NAME", P("CODE", code), P("NAME", tag + " Partner"));
            // Two proposals of document type Q, submitted five days ago under the code as partner,
            // each using its document number as its reference.
            for (int k = 1; k <= 2; k++)
                Insert("IL_DOC_HEADER_T", "DOCUMENT_NO like :TAG", "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, " +
                    "DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, DOC_REFERENCE_NO, PARTNER_ID, SUBMIT_TAG, SUBMIT_DATE, COMM_DATE",
                    "1, 1, '13', 13, 1301, 'I', 'Q', :DOC, 'O', '2026', '1', '0', :DOC, :CODE, 'Y', trunc(sysdate) - 5, trunc(sysdate) - 5",
                    P("DOC", tag + k), P("CODE", code));
            // The window from ten days ago to today encloses the submission, and year is the
            // current year.
            var form = new Dictionary<string, string> { { "OrgId", "1" }, { "ddlDateFrom", Day(-10, "dd-MM-yyyy") }, { "ddlDateTo", Day(0, "dd-MM-yyyy") },
                { "PartnerId", code.ToString() }, { "PartnerName", tag + " Partner" }, { "year", Day(0, "yyyy") } };
            string page = Post(path, form);
            Assert.Contains("FlashReport (1 row)", page);
            // The partner's one row is expected to show its code and name, then 2 in each of the
            // next two cells.
            Assert.Matches("<td[^>]*>" + code + "</td><td[^>]*>" + tag + " Partner</td><td[^>]*>2</td><td[^>]*>2</td>", page);
        }
    }
}
