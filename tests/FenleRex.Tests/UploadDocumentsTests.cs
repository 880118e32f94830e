using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;
using static FenleRex.DordaTia.Utils.ZealEncryption;
using static FenleRex.Tests.UploadUtilityTests;

namespace FenleRex.Tests
{
    /// <summary>
    /// The upload utility's setups that work on a document or a receipt: what they need is first entered
    /// through the program's own routes (the generic save of the screens with their child classes, the period and
    /// upload routes), then one workbook row goes through api/ZealUploadUtility/ExcelUpload, the rows it leaves are
    /// checked, and everything is deleted again by its exact key.
    /// </summary>
    [Collection("Individual life proposals")]
    public class UploadDocumentsTests
    {
        const int GroupLife = 11;
        static readonly string Year = DateTime.Today.Year.ToString();

        static int Count(string table, params object[] key)
        {
            var p = new List<OracleParameter>();
            return Convert.ToInt32(Db.Scalar("select count(*) from " + table + " where " + Cleanup.Where(key, p), p.ToArray()));
        }

        /// <summary>A screen's generic save (api/DB/SaveDataSecure) of one row through its child class; gives the message.</summary>
        static string Save(HttpClient http, string table, string childClass, Dictionary<string, string> cols, string dateFields = null, string customField1 = null)
        {
            return Host.Message(Host.Post(http, "api/DB/SaveDataSecure", new
            {
                TableName = Encrypt(table),
                child_class = childClass == null ? null : Encrypt("FenleRex.WelneLix.Services." + childClass),
                Columns = cols.Keys, Values = cols.Values, datefields = dateFields, custom_field1 = customField1
            }));
        }

        /// <summary>A screen's generic update (api/DB/UpdateDataSecure) of the row its where clause names.</summary>
        static string Update(HttpClient http, string table, string childClass, Dictionary<string, string> cols, string where)
        {
            return Host.Message(Host.Post(http, "api/DB/UpdateDataSecure", new
            {
                TableName = Encrypt(table),
                child_class = childClass == null ? null : Encrypt("FenleRex.WelneLix.Services." + childClass),
                Columns = cols.Keys, Values = cols.Values, ExtraClause = where
            }));
        }

        /// <summary>The message of the upload utility's answer to a workbook (UploadUtilityTests.Upload).</summary>
        static string Upload(HttpClient http, string setup, Dictionary<string, object> extra, params KeyValuePair<string, object[][]>[] sheets)
        {
            return Host.Message(UploadUtilityTests.Upload(http, setup, extra, sheets).Content.ReadAsStringAsync().Result);
        }

        /// <summary>The key of a document as the upload's ExtraUploadValues give it (PostingDataModel).</summary>
        static Dictionary<string, object> DocExtra(string refNo)
        {
            string extra = JsonConvert.SerializeObject(new { COLS = new[] { "ORG_ID", "BRANCH_ID", "REF_NO" }, VALS = new[] { "1", "1", refNo },
                ORG_ID = 1, BRANCH_ID = 1, REF_NO = refNo, APPLICATION_ID = GroupLife });
            return new Dictionary<string, object> { { "ExtraUploadValues", extra } };
        }

        /// <summary>
        /// A group life document of a sub product of its own (saved through the product screen's generic save), entered
        /// as the document entry screen saves it (DBServiceChildDocumentEntry numbers it), in an open underwriting
        /// period of application 11 (generated and opened through the period routes when the year has none).
        /// Gives the document's key columns and registers every row for deletion.
        /// </summary>
        internal static Dictionary<string, string> Document(HttpClient http, Cleanup cleanup, string subProduct, bool creditShield, Action productSetup = null, string docType = "P")
        {
            // the underwriting period of today
            var periods = new { ORG_ID = "1", BRANCH_ID = "1", APPLICATION_ID = "11", FISCAL_YEAR = Year, FROM_DATE = "01-Jan-" + Year };
            if (Count("tk_period_setup_t", "org_id", 1, "branch_id", 1, "application_id", GroupLife, "fiscal_year", Year) == 0)
            {
                Assert.Equal("Periods for fiscal year generated", Host.Message(Host.Post(http, "api/GLASPeriods/GenerateGLASPeriods", periods)));
                // deleted again through the period screen's route (it refuses while a document of the year is unposted:
                // then another test's document uses them)
                cleanup.Then(() => Host.Post(http, "api/GLASPeriods/DeletePeriods", periods));
            }
            // today's period opened for underwriting and claims as the period screen saves it (all its fields), and put back afterwards
            string period = DateTime.Today.Month.ToString(), where = " where ORG_ID=1 and BRANCH_ID=1 and APPLICATION_ID=11 and FISCAL_YEAR=" + Year + " and PERIOND_NUMBER=" + period;
            var status = Db.Query("select undwt_status, claim_status from tk_period_setup_t where org_id = 1 and branch_id = 1 and application_id = 11 and fiscal_year = :Y and periond_number = :P",
                new OracleParameter("Y", Year), new OracleParameter("P", Convert.ToInt32(period))).Rows[0];
            Func<string, string, Dictionary<string, string>> periodFields = (undwt, claim) => new Dictionary<string, string> { { "ORG_ID", "1" }, { "BRANCH_ID", "1" },
                { "APPLICATION_ID", "11" }, { "FISCAL_YEAR", Year }, { "PERIOND_NUMBER", period }, { "UNDWT_STATUS", undwt }, { "CLAIM_STATUS", claim },
                { "UNDWT_FREEZE_TAG", "N" }, { "UNDWT_FREEZE_DATE", "" }, { "CLAIM_FREEZE_TAG", "N" }, { "CLAIM_FREEZE_DATE", "" } };
            if (status[0].ToString() != "O")
            {
                Assert.Equal("Record Updated Successfully", Update(http, "TK_PERIOD_SETUP_T", "DBServiceChildPeriodGLAS", periodFields("O", "O"), where));
                cleanup.Then(() => Update(http, "TK_PERIOD_SETUP_T", "DBServiceChildPeriodGLAS", periodFields(status[0].ToString(), status[1].ToString()), where));
            }

            Assert.Equal("Record Saved Successfully", Save(http, "GLAS_SUB_PRODUCT_SETUP_T", null, new Dictionary<string, string> { { "ORG_ID", "1" }, { "APPLICATION_ID", "11" },
                { "MAIN_PRODUCT_CODE", "11" }, { "SUB_PRODUCT_CODE", subProduct }, { "DESCRIPTION", "Upload test 9 group term life " + subProduct }, { "SHORT_DESC", "UT9" },
                { "COST_CENTER_CODE", "01" }, { "AGE_BASIS", "N" }, { "ACTIVE", "Y" }, { "CREDIT_SHIELD", creditShield ? "Y" : "N" } }));
            cleanup.Add("glas_sub_product_setup_t", "org_id", 1, "main_product_code", 11, "sub_product_code", Convert.ToInt32(subProduct));
            if (productSetup != null)
                productSetup();

            string today = DateTime.Today.ToString("dd/MM/yyyy");
            var cols = new Dictionary<string, string> { { "ORG_ID", "1" }, { "BRANCH_ID", "1" }, { "APPLICATION_ID", "11" }, { "PRODUCT_CODE", "11" },
                { "SUB_PRODUCT_CODE", subProduct }, { "TAKAFUL_TYPE", "G" }, { "DOCUMENT_TYPE", docType }, { "RECORD_TYPE", "O" }, { "DOCUMENT_NO", "" },
                { "DOCUMENT_YEAR", "" }, { "ISSUE_COUNT", "" }, { "ENDORSEMENT_NO", "" }, { "GDH_DOC_REFERENCE_NO", "" }, { "MASTER_REF_NO", "" },
                { "COST_CENTER_CODE", "" }, { "GDH_ISSUE_DATE", today }, { "GDH_COMM_DATE", today }, { "GDH_EXPIRY_DATE", DateTime.Today.AddYears(1).AddDays(-1).ToString("dd/MM/yyyy") },
                { "PPS_PARTY_CODE", "9901" }, { "PAYMENT_MODE", "M" }, { "MAX_AGE_LIMIT", "64" } };
            string saved = Save(http, "TK_DOC_HEADER_T", "DBServiceChildDocumentEntry", cols, "GDH_ISSUE_DATE,GDH_COMM_DATE,GDH_EXPIRY_DATE");
            string refNo = Regex.Match(saved, "^Ref No\\. (\\S+) Created Successfully$").Groups[1].Value;
            Assert.True(refNo != "", saved);
            var doc = Db.Query("select document_no, document_year, master_ref_no from tk_doc_header_t where org_id = 1 and branch_id = 1 and gdh_doc_reference_no = :R", new OracleParameter("R", refNo)).Rows[0];
            var key = new Dictionary<string, string> { { "REF_NO", refNo }, { "SUB_PRODUCT_CODE", subProduct }, { "DOCUMENT_NO", doc[0].ToString() }, { "DOCUMENT_YEAR", doc[1].ToString() },
                { "MASTER_REF_NO", doc[2].ToString() } };
            foreach (string table in new[] { "tk_doc_header_t", "tk_doc_header_month_t", "glas_doc_benefit_t", "glas_doc_charges_t", "glas_doc_exculusion_map_t",
                "glas_doc_conditions_map_t", "glas_doc_insured_items_t", "glas_doc_ins_items_monthly_t", "glas_doc_installments_t", "glas_doc_insured_benefit_t",
                "glas_doc_insured_benefit_uw_t", "glas_doc_item_benefit_instmt_t", "glas_doc_item_branch_instmt_t", "glas_doc_item_installments_t",
                "glas_doc_med_dtl_chld_t", "glas_doc_med_dtl_t", "glas_doc_coinsurer_t", "glas_doc_agent_t", "glas_doc_expense_margin_t", "branch_wise_discount_t",
                "glas_doc_commission_cycle_t", "glas_doc_benefit_cat_t", "glas_doc_benefit_cat_salary_t", "glas_doc_client_t" })
                // every document of the test's own sub product (a converted quotation's policy too: the conversion copies these)
                cleanup.Add(table, "org_id", 1, "product_code", "11", "sub_product_code", Convert.ToInt32(subProduct));
            return key;
        }

        /// <summary>
        /// Insured Items Monthly: a credit shield document's policy months are opened through the policy month
        /// screen's update (DBServiceChildPolicyMonth), then a member is uploaded into the open month.
        /// </summary>
        [Fact]
        public void Insured_items_monthly_upload_into_the_open_policy_month()
        {
            var http = Host.PageClient(GroupLife);
            var cleanup = new Cleanup();
            try
            {
                var doc = Document(http, cleanup, "99091", true);
                Assert.Equal("12", Db.Scalar("select count(*) from tk_doc_header_month_t where org_id = 1 and document_no = :D and document_year = :Y and sub_product_code = 99091",
                    new OracleParameter("D", doc["DOCUMENT_NO"]), new OracleParameter("Y", doc["DOCUMENT_YEAR"])));
                Assert.Equal("Record Updated Successfully", Update(http, "TK_DOC_HEADER_MONTH_T", "DBServiceChildPolicyMonth", new Dictionary<string, string> { { "ORG_ID", "1" },
                    { "BRANCH_ID", "1" }, { "TAKAFUL_TYPE", "G" }, { "PRODUCT_CODE", "11" }, { "SUB_PRODUCT_CODE", "99091" }, { "ISSUE_COUNT", "1" }, { "DOCUMENT_TYPE", "P" },
                    { "DOCUMENT_NO", doc["DOCUMENT_NO"] }, { "RECORD_TYPE", "O" }, { "DOCUMENT_YEAR", doc["DOCUMENT_YEAR"] }, { "ENDORSEMENT_NO", "0" }, { "APPLICATION_ID", "11" }, { "STATUS", "O" } },
                    " where ORG_ID=1 and BRANCH_ID=1 and APPLICATION_ID=11 and SUB_PRODUCT_CODE=99091 and DOCUMENT_NO=" + doc["DOCUMENT_NO"] + " and DOCUMENT_YEAR=" + doc["DOCUMENT_YEAR"] + " and MONTH_ID=1"));
                string answer = Upload(http, "Insured Items Monthly", DocExtra(doc["REF_NO"]), Sheet("Insured Items Monthly",
                    R("First Name", "Last Name", "Father Name", "Gender", "Date of Birth", "Nationality Code", "Designation Code", "Category Code", "Item Branch", "Salary",
                        "Sum Covered", "Perosnal Id", "Smoker Type", "Employee Email Address", "Employee Contact", "CNIC No", "Occupational Class", "UW Mandatory",
                        "Joining Date", "Effective Date", "Retirement Date", "CNIC Issue Date", "CNIC Expiry Date"),
                    R("Upload test 9 monthly", "Member", "Father", "M", "01/15/1990", "1", "1", "1", "1", "50000", "500000", "UT9M1", "N", "ut9@example.com", "0300",
                        "4210199090911", "1", "N", "", "", "", "", "")));
                Assert.Equal("Uploaded Successfully", answer);
                Assert.Equal(1, Count("glas_doc_ins_items_monthly_t", "org_id", 1, "application_id", "11", "sub_product_code", 99091, "document_no", doc["DOCUMENT_NO"],
                    "document_year", doc["DOCUMENT_YEAR"], "month_id", 1, "cnic_no", "4210199090911"));
            }
            finally { cleanup.Run(); }
        }

        /// <summary>
        /// GH Insured Items: the self relation is entered as the relation screen saves it (DBServiceChildGHRelation, one
        /// relation marked self), then an employee (relation self) is uploaded onto a group document.
        /// </summary>
        [Fact]
        public void GH_insured_items_upload_an_employee_as_self()
        {
            var http = Host.PageClient(GroupLife);
            var cleanup = new Cleanup();
            try
            {
                string self = Db.Scalar("select relation_code from glas_relation_setup_t where org_id = 1 and self_relation = 'Y'");
                if (self == null)
                {
                    self = "909";
                    Assert.Equal("Record Saved Successfully", Save(http, "GLAS_RELATION_SETUP_T", "DBServiceChildGHRelation", new Dictionary<string, string> { { "ORG_ID", "1" },
                        { "RELATION_CODE", self }, { "RELATION_DESC", "Upload test 9 self" }, { "ACTIVE", "Y" }, { "GENDER", "" }, { "MARITAL_STATUS", "" },
                        { "ALLOW_MULTIPLE", "N" }, { "SELF_RELATION", "Y" } }));
                    cleanup.Add("glas_relation_setup_t", "org_id", 1, "relation_code", 909);
                }
                var doc = Document(http, cleanup, "99092", false);
                string answer = Upload(http, "GH Insured Items", DocExtra(doc["REF_NO"]), Sheet("GH Insured Items",
                    R("First Name", "Gender", "Date of Birth", "Nationality", "Plan Code", "Personal Id", "CNIC", "CNIC Issue Date", "CNIC Expiry Date", "Relation Code",
                        "Marital Status", "Branch Id", "Effective Date", "Bank Name", "Account No", "Salary", "Designation", "Contact", "Email Address", "Joining Date", "Status", "Item No"),
                    R("Upload test 9 employee", "M", "15/01/1990", "1", "1", "UT9E1", "4210199090921", "01/01/2020", "01/01/2030", self, "M", "1", "", "Upload test 9 bank",
                        "9909", "50000", "1", "0300", "ut9@example.com", "01/01/2020", "N", "")));
                Assert.Equal("Uploaded Successfully", answer);
                Assert.Equal(1, Count("glas_doc_insured_items_t", "org_id", 1, "application_id", "11", "sub_product_code", 99092, "document_no", doc["DOCUMENT_NO"],
                    "document_year", doc["DOCUMENT_YEAR"], "cnic_no", "4210199090921", "relation_code", self, "personal_id", "UT9E1"));
            }
            finally { cleanup.Run(); }
        }

        /// <summary>
        /// Bulk Receipt GL and Bulk Clearance GL: the drawn-on bank and the receiving bank account are uploaded first
        /// ("Bank Setup" and "Bank Account Setup" in one multi-sheet workbook: the receipt upload looks them up outside its
        /// own transaction), then a receipt for a group life document is uploaded, and its PR number is put on hold by
        /// the clearance upload; given its primary agent and its application's line of business, the held receipt is then
        /// cleared by the clearance upload (status Clear, the clearance voucher); a second receipt uploaded with Clearance "Y"
        /// is cleared at once in the same way.
        /// </summary>
        [Fact]
        public void Bulk_receipt_and_clearance_of_a_group_life_document()
        {
            var http = Host.PageClient(GroupLife);
            var cleanup = new Cleanup();
            try
            {
                var doc = Document(http, cleanup, "99093", false);
                cleanup.Add("gl_bank_setup_t", "org_id", 1, "abbreviation", "UT99");
                cleanup.Add("gl_bank_account_t", "org_id", 1, "bank_account_code", "UT9901");
                Assert.Equal("Uploaded Successfully", Upload(http, "Bank Setup", null,
                    Sheet("Bank Setup", R("Bank name", "Abbreviation"), R("Upload test 9 bank", "UT99")),
                    Sheet("Bank Account Setup", R("Bank", "Branch", "Account", "IBAN", "Bank account code", "Title", "Type", "Status", "COA code"),
                        R(9901, "9901", "9901", "PK00UT990100000000000001", "UT9901", "Upload test 9 account", "C", "A", "1301001"))));

                cleanup.Add("provisional_receipt_header_t", "org_id", 1, "policy", doc["MASTER_REF_NO"]);
                cleanup.Add("provisional_receipt_detail_t", "org_id", 1, "master_ref_no", doc["MASTER_REF_NO"]);
                string today = DateTime.Today.ToString("yyyy-MM-dd");
                Assert.Equal("Uploaded Successfully", Upload(http, "Bulk Receipt GL", new Dictionary<string, object> { { "ExtraUploadValues", "1,1" } }, Sheet("Bulk Receipt GL",
                    R("Knock Off Date", "Policy No", "Drawn On Bank", "Drawn On Branch", "Instrument Type", "Instrument No", "Instrument Date", "Bank Account Code", "Amount",
                        "Payer", "Clearance", "Comments"),
                    R(today, doc["MASTER_REF_NO"], "UT99", "Upload test 9 branch", "CHQ", "99010001", today, "UT9901", 9901, "", "N", "Upload test 9 receipt"))));
                Assert.Equal(1, Count("provisional_receipt_header_t", "org_id", 1, "policy", doc["MASTER_REF_NO"], "bank_account_code", "UT9901", "instrument_number", "99010001"));
                Assert.Equal(1, Count("provisional_receipt_detail_t", "org_id", 1, "master_ref_no", doc["MASTER_REF_NO"], "document_no", doc["DOCUMENT_NO"], "received_amount", 9901));

                string prNo = Db.Scalar("select pr_ref_no from provisional_receipt_header_t where org_id = 1 and policy = :P", new OracleParameter("P", doc["MASTER_REF_NO"]));
                Assert.Equal("Uploaded Successfully", Upload(http, "Bulk Clearance GL", new Dictionary<string, object> { { "ExtraUploadValues", "1,1" } }, Sheet("Bulk Clearance GL",
                    R("PR NO", "Status Comment", "Status Tag"), R(prNo, "Upload test 9 hold", "HL"))));
                // the code writes the status as "Hold " (ProvisionalReceiptService.ClearReceipt)
                Assert.Equal(1, Count("provisional_receipt_header_t", "org_id", 1, "pr_ref_no", prNo, "trim(status)", "Hold", "comments", "Upload test 9 hold"));

                // the held receipt is cleared: its voucher needs the document's primary agent (the document's agent tab, saved
                // through its child class) and the line of business of application 11 (the application LOB mapping screen);
                // the cost centre comes from the sub product and the business unit from the seeded branch
                Assert.Equal("Record Saved Successfully", Save(http, "GLAS_DOC_AGENT_T", "DBServiceChildAgentComission", new Dictionary<string, string> { { "ORG_ID", "1" },
                    { "BRANCH_ID", "1" }, { "PRODUCT_CODE", "11" }, { "SUB_PRODUCT_CODE", "99093" }, { "TAKAFUL_TYPE", "G" }, { "DOCUMENT_TYPE", "P" }, { "RECORD_TYPE", "O" },
                    { "DOCUMENT_YEAR", doc["DOCUMENT_YEAR"] }, { "ISSUE_COUNT", "1" }, { "ENDORSEMENT_NO", "0" }, { "APPLICATION_ID", "11" }, { "DOCUMENT_NO", doc["DOCUMENT_NO"] },
                    { "AGENT_CODE", "1" }, { "AGENCY_TYPE", "P" }, { "COMMISION_TYPE", "P" }, { "COMMISSION_RATE", "10" }, { "PARTNER_ID", "1" }, { "CHANNEL_ID", "1" },
                    { "MODEL_ID", "1" }, { "DESIGNATION_ID", "101" } }, customField1: "1"));
                if (Count("sm_application_lob_map_t", "org_id", 1, "application_id", GroupLife) == 0)
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "SM_APPLICATION_LOB_MAP_T", "DBServiceChildApplicationLOBMapping", new Dictionary<string, string> {
                        { "ORG_ID", "1" }, { "APPLICATION_ID", "11" }, { "LOB", "GL" } }));
                    cleanup.Add("sm_application_lob_map_t", "org_id", 1, "application_id", GroupLife, "lob", "GL");
                }
                bool policyLedger = Count("gl_subledger_accounts", "org_id", 1, "sl_code", doc["MASTER_REF_NO"]) == 0;
                cleanup.Then(() =>
                {
                    IlasChainTests.DeleteVouchers(prNo);
                    if (policyLedger)
                        Db.Execute("delete from gl_subledger_accounts where org_id = 1 and sl_code = :S", new OracleParameter("S", doc["MASTER_REF_NO"]));
                });
                Assert.Equal("Uploaded Successfully", Upload(http, "Bulk Clearance GL", new Dictionary<string, object> { { "ExtraUploadValues", "1,1" } }, Sheet("Bulk Clearance GL",
                    R("PR NO", "Status Comment", "Status Tag"), R(prNo, "Upload test 9 clear", "CL"))));
                Assert.Equal(1, Count("provisional_receipt_header_t", "org_id", 1, "pr_ref_no", prNo, "trim(status)", "Clear", "comments", "Upload test 9 clear"));
                // the voucher: the bank account's ledger code debited and the policy suspense credited with the amount received
                Assert.Equal("9901|9901|1301001", Db.Scalar("select sum(d.debit_base_curr) || '|' || sum(d.credit_base_curr) || '|' || max(case when d.debit_base_curr > 0 " +
                    "then d.coa_code end) from gl_voucher_header_t h join gl_voucher_detail_t d on d.org_id = h.org_id and d.branch_id = h.branch_id and d.voucher_type = h.voucher_type " +
                    "and d.fiscal_year = h.fiscal_year and d.voucher_no = h.voucher_no where h.org_id = 1 and h.doc_ref_no = :PR", new OracleParameter("PR", prNo)));

                // a receipt uploaded with Clearance "Y" is cleared at once: status Clear and its clearance voucher
                Assert.Equal("Uploaded Successfully", Upload(http, "Bulk Receipt GL", new Dictionary<string, object> { { "ExtraUploadValues", "1,1" } }, Sheet("Bulk Receipt GL",
                    R("Knock Off Date", "Policy No", "Drawn On Bank", "Drawn On Branch", "Instrument Type", "Instrument No", "Instrument Date", "Bank Account Code", "Amount",
                        "Payer", "Clearance", "Comments"),
                    R(today, doc["MASTER_REF_NO"], "UT99", "Upload test 9 branch", "CHQ", "99010002", today, "UT9901", 9902, "", "Y", "Upload test 9 cleared"))));
                string clearedNo = Db.Scalar("select pr_ref_no from provisional_receipt_header_t where org_id = 1 and policy = :P and instrument_number = '99010002'",
                    new OracleParameter("P", doc["MASTER_REF_NO"]));
                cleanup.Then(() => IlasChainTests.DeleteVouchers(clearedNo));
                Assert.Equal(1, Count("provisional_receipt_header_t", "org_id", 1, "pr_ref_no", clearedNo, "trim(status)", "Clear"));
                Assert.Equal("9902|9902", Voucher(clearedNo));
            }
            finally { cleanup.Run(); }
        }

        static string Post(HttpClient http, string route, object body) { return Host.Post(http, route, body); }

        static JArray List(HttpClient http, string route, object body)
        {
            string answer = Post(http, route, body);
            Assert.True(answer.StartsWith("["), route + ": " + answer);
            return JArray.Parse(answer);
        }

        static OracleParameter P(string name, object value) { return new OracleParameter(name, value); }

        /// <summary>The debit and credit totals ("debit|credit") of the vouchers whose DOC_REF_NO is the PR number.</summary>
        static string Voucher(string prNo)
        {
            return Db.Scalar("select sum(d.debit_base_curr) || '|' || sum(d.credit_base_curr) from gl_voucher_header_t h join gl_voucher_detail_t d on d.org_id = h.org_id " +
                "and d.branch_id = h.branch_id and d.voucher_type = h.voucher_type and d.fiscal_year = h.fiscal_year and d.voucher_no = h.voucher_no " +
                "where h.org_id = 1 and h.doc_ref_no = :PR", P("PR", prNo));
        }

        /// <summary>
        /// An individual life proposal of plan 1301 as the IL chain makes it (IlasChainTests): an illustration of the house
        /// agent converted to a proposal. Gives the proposal's row of the proposal search list.
        /// </summary>
        static JObject Proposal(HttpClient http, string cnic, string name, string today)
        {
            var illustration = JObject.Parse(Post(http, "api/Illustration/SaveIllustrationHeader", new
            {
                OrgId = 1, BranchId = 1, ApplicationId = "13", MainProductCode = 13, SubProductCode = 1301, Name1 = name, LastName1 = "Tester", CNICNo = cnic,
                DOB = "01/01/1990", Age1 = 36, Gender1 = "M", MobileNo = "03001234567", PolicyTerm = 10, PaymentTerm = 10, PaymentMode = "A",
                BasicContributionModal = 50000, BasicContributionAnnual = 50000, TotalContributionModal = 50000, CoverMultiple = 5,
                SumCoveredModal = 250000, CommDate = today, ChannelId = 1, ModelId = 1, AgentId = 1, PartnerId = 1,
                PartnerBranchId = 1, NoOfPersons = 1, TaxStatus = "N", TitleCode = "1"
            }));
            Post(http, "api/Illustration/ConvertToProposal", new { ParamsPost = new { o = "1", p1 = "13", p3 = "1", p4 = "13",
                p5 = (string)illustration["DocYear"], p6 = (string)illustration["DocNo"], p7 = "1", p8 = "1301" } });
            return (JObject)List(http, "api/ProposalEntry/GetLookUp", new { o = "1", p1 = "Q", p2 = "1", p3 = "13", p4 = "13", p5 = "D", p10 = cnic,
                p11 = "0", p12 = "0", p13 = "0", p15 = "0", p16 = "0", p22 = today, p23 = today }).Single();
        }

        /// <summary>
        /// Bulk Receipt (IL) and Bulk Clearance (IL): the drawn-on bank and the receiving account are uploaded ("Bank Setup",
        /// "Bank Account Setup"); on a proposal of plan 1301 (as the IL chain makes it) one workbook uploads two receipts left
        /// uncleared (clear tag N) and one cleared at once (tag Y: the proposal's suspense and the clearance voucher); the
        /// clearance upload then clears the first (CL) and holds the second (HL).
        /// </summary>
        [Fact]
        public void Bulk_receipt_and_clearance_of_an_individual_life_proposal()
        {
            var http = Host.PageClient(13);
            var cleanup = new Cleanup();
            string cnic = "ILU-" + Guid.NewGuid().ToString("N").Substring(0, 10), name = "Upload " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string today = DateTime.Now.ToString("dd/MM/yyyy"), day = DateTime.Today.ToString("dd-MMM-yyyy");
            // a receipt number that no receipt has, for the IL chain's cleaning steps by receipt number
            int unusedReceiptNo = new Random().Next(800000000, 899999999);
            JObject proposal = null;
            try
            {
                cleanup.Add("gl_bank_setup_t", "org_id", 1, "abbreviation", "UT98");
                cleanup.Add("gl_bank_account_t", "org_id", 1, "bank_account_code", "UT9801");
                Assert.Equal("Uploaded Successfully", Upload(http, "Bank Setup", null,
                    Sheet("Bank Setup", R("Bank name", "Abbreviation"), R("Upload test 9 IL bank", "UT98")),
                    Sheet("Bank Account Setup", R("Bank", "Branch", "Account", "IBAN", "Bank account code", "Title", "Type", "Status", "COA code"),
                        R(9801, "9801", "9801", "PK00UT980100000000000001", "UT9801", "Upload test 9 IL account", "C", "A", "1301001"))));

                proposal = Proposal(http, cnic, name, today);
                string masterRef = (string)proposal["MASTER_REF_NO"], docNo = (string)proposal["DOCUMENT_NO"];
                // the receipts of the proposal, their voucher lines and sub-ledger lines, any upload log row, and the proposal's
                // sub-ledger account that the clearance voucher opens
                bool proposalLedger = Count("gl_subledger_accounts", "org_id", 1, "sl_code", masterRef) == 0;
                cleanup.Then(() =>
                {
                    if (proposalLedger)
                        Db.Execute("delete from gl_subledger_accounts where org_id = 1 and sl_code = :S", P("S", masterRef));
                    foreach (System.Data.DataRow pr in Db.Query("select pr_ref_no from il_pr_header_t where org_id = 1 and policy = :P", P("P", masterRef)).Rows)
                        IlasChainTests.DeleteVouchers(pr[0].ToString());
                    Db.Execute("delete from il_pr_detail_t where org_id = 1 and master_ref_no = :P", P("P", masterRef));
                    Db.Execute("delete from il_pr_header_t where org_id = 1 and policy = :P", P("P", masterRef));
                    Db.Execute("delete from il_pr_upload_log_t where org_id = 1 and policy_no = :P", P("P", masterRef));
                });
                Func<List<System.Data.DataRow>> receipts = () => Db.Query("select h.pr_ref_no, h.instrument_number, h.status, h.comments, d.received_amount from il_pr_header_t h " +
                    "join il_pr_detail_t d on d.org_id = h.org_id and d.branch_id = h.branch_id and d.receipt_no = h.receipt_no and d.pr_year = h.pr_year and d.pr_month = h.pr_month " +
                    "where h.org_id = 1 and h.policy = :P and d.document_no = :N and d.document_type = 'Q' order by h.instrument_number", P("P", masterRef), P("N", docNo))
                    .Rows.Cast<System.Data.DataRow>().ToList();
                Func<string> suspense = () => Db.Scalar("select advance_amount from il_doc_header_t where document_type = 'Q' and document_no = :N and sub_product_code = 1301", P("N", docNo));

                Func<string, int, string, object[]> row = (instrument, amount, tag) => R(day, masterRef, "UT98", "Upload test 9 IL branch", "CHQ", instrument, day, "UT9801",
                    amount, 0, "Upload test 9 IL receipt", tag, tag == "Y" ? "Upload test 9 IL cleared" : "");
                Assert.Equal("Uploaded Successfully", Upload(http, "Bulk Receipt", new Dictionary<string, object> { { "ExtraUploadValues", "1,1,13" } }, Sheet("Bulk Receipt",
                    R("Receipt Date", "Policy No", "Drawn Bank", "Drawn Branch", "Instrument Type", "Instrument No", "Instrument Date", "Bank Account", "Regular Amount",
                        "Topup Amount", "Remarks", "Clear Tag", "Clear Comments"),
                    row("98010001", 1000, "N"), row("98010002", 2000, "N"), row("98010003", 3000, "Y"))));
                var prs = receipts();
                Assert.Equal("98010001||1000,98010002||2000,98010003|Clear|3000", string.Join(",", prs.Select(r => r["INSTRUMENT_NUMBER"] + "|" + r["STATUS"] + "|" + r["RECEIVED_AMOUNT"])));
                Assert.Equal(0, Count("gl_voucher_header_t", "org_id", 1, "doc_ref_no", prs[0]["PR_REF_NO"]));
                // the cleared one: the bank account's ledger code debited and the proposal's suspense credited
                Assert.Equal("3000|3000", Voucher(prs[2]["PR_REF_NO"].ToString()));
                Assert.Equal("3000", suspense());

                Assert.Equal("Uploaded Successfully", Upload(http, "Bulk Clearance", new Dictionary<string, object> { { "ExtraUploadValues", "1,1,13" } }, Sheet("Bulk Clearance",
                    R("PR NO", "Status Comment", "Status Tag"), R(prs[0]["PR_REF_NO"], "Upload test 9 IL clear", "CL"), R(prs[1]["PR_REF_NO"], "Upload test 9 IL hold", "HL"))));
                prs = receipts();
                Assert.Equal("Clear|Upload test 9 IL clear,Hold|Upload test 9 IL hold", string.Join(",", prs.Take(2).Select(r => r["STATUS"] + "|" + r["COMMENTS"])));
                Assert.Equal("1000|1000", Voucher(prs[0]["PR_REF_NO"].ToString()));
                Assert.Equal(0, Count("gl_voucher_header_t", "org_id", 1, "doc_ref_no", prs[1]["PR_REF_NO"]));
                Assert.Equal("4000", suspense());
            }
            finally
            {
                cleanup.Run();
                IlasChainTests.Clean(proposal == null ? null : (string)proposal["DOCUMENT_NO"], proposal == null ? null : (string)proposal["CLIENT_CODE"], cnic, unusedReceiptNo);
            }
        }

        /// <summary>
        /// Bulk Receipt (IL) on a posted policy: the IL chain's policy (IlasOtherTests.ChainPolicy: proposal, receipt,
        /// underwriting, issue and posting through their routes) keeps its proposal's master reference, which the upload
        /// takes as the policy number; with the drawn-on bank and the receiving account uploaded as above, one receipt is
        /// left uncleared (clear tag N) and one cleared at once (tag Y: the policy's suspense and the clearance voucher).
        /// </summary>
        [Fact]
        public void Bulk_receipt_of_a_posted_individual_life_policy()
        {
            var http = Host.PageClient(13);
            var cleanup = new Cleanup();
            string day = DateTime.Today.ToString("dd-MMM-yyyy");
            IlasOtherTests.ChainPolicy policy = null;
            try
            {
                cleanup.Add("gl_bank_setup_t", "org_id", 1, "abbreviation", "UT96");
                cleanup.Add("gl_bank_account_t", "org_id", 1, "bank_account_code", "UT9601");
                Assert.Equal("Uploaded Successfully", Upload(http, "Bank Setup", null,
                    Sheet("Bank Setup", R("Bank name", "Abbreviation"), R("Upload test 9 IL policy bank", "UT96")),
                    Sheet("Bank Account Setup", R("Bank", "Branch", "Account", "IBAN", "Bank account code", "Title", "Type", "Status", "COA code"),
                        R(9601, "9601", "9601", "PK00UT960100000000000001", "UT9601", "Upload test 9 IL policy account", "C", "A", "1301001"))));

                policy = new IlasOtherTests.ChainPolicy();
                string masterRef = Db.Scalar("select master_ref_no from il_doc_header_t where doc_reference_key = :K", P("K", policy.KeyText));
                Assert.Equal(masterRef, Db.Scalar("select master_ref_no from il_doc_header_t where document_type = 'Q' and document_no = :N and sub_product_code = 1301",
                    P("N", policy.DocNo)));
                // the receipts of the policy by their key, their voucher and sub-ledger lines
                Func<List<System.Data.DataRow>> receipts = () => Db.Query("select h.receipt_no, h.pr_year, h.pr_month, h.pr_ref_no, h.instrument_number, h.status, " +
                    "d.received_amount from il_pr_header_t h join il_pr_detail_t d on d.org_id = h.org_id and d.branch_id = h.branch_id and d.receipt_no = h.receipt_no " +
                    "and d.pr_year = h.pr_year and d.pr_month = h.pr_month where h.org_id = 1 and h.policy = :P and d.document_no = :N and d.document_type = 'P' " +
                    "order by h.instrument_number", P("P", masterRef), P("N", policy.DocNo)).Rows.Cast<System.Data.DataRow>().ToList();
                cleanup.Then(() =>
                {
                    foreach (var pr in receipts())
                    {
                        IlasChainTests.DeleteVouchers(pr["PR_REF_NO"].ToString());
                        foreach (string t in new[] { "il_pr_detail_t", "il_pr_header_t" })
                            Db.Execute("delete from " + t + " where org_id = 1 and branch_id = 1 and receipt_no = :R and pr_year = :Y and pr_month = :M",
                                P("R", pr["RECEIPT_NO"]), P("Y", pr["PR_YEAR"]), P("M", pr["PR_MONTH"]));
                    }
                    Db.Execute("delete from il_pr_upload_log_t where org_id = 1 and policy_no = :P", P("P", masterRef));
                });
                Func<string, object[]> row = (tag) => R(day, masterRef, "UT96", "Upload test 9 IL policy branch", "CHQ", tag == "Y" ? "96010002" : "96010001", day, "UT9601",
                    tag == "Y" ? 2000 : 1000, 0, "Upload test 9 IL policy receipt", tag, tag == "Y" ? "Upload test 9 IL policy cleared" : "");
                Assert.Equal("Uploaded Successfully", Upload(http, "Bulk Receipt", new Dictionary<string, object> { { "ExtraUploadValues", "1,1,13" } }, Sheet("Bulk Receipt",
                    R("Receipt Date", "Policy No", "Drawn Bank", "Drawn Branch", "Instrument Type", "Instrument No", "Instrument Date", "Bank Account", "Regular Amount",
                        "Topup Amount", "Remarks", "Clear Tag", "Clear Comments"),
                    row("N"), row("Y"))));
                var prs = receipts();
                Assert.Equal("96010001||1000,96010002|Clear|2000", string.Join(",", prs.Select(r => r["INSTRUMENT_NUMBER"] + "|" + r["STATUS"] + "|" + r["RECEIVED_AMOUNT"])));
                Assert.Equal(0, Count("gl_voucher_header_t", "org_id", 1, "doc_ref_no", prs[0]["PR_REF_NO"]));
                // the cleared one: the bank account's ledger code debited and the policy's suspense credited (50,000 left by the posting)
                Assert.Equal("2000|2000", Voucher(prs[1]["PR_REF_NO"].ToString()));
                Assert.Equal("52000", Db.Scalar("select advance_amount from il_doc_header_t where doc_reference_key = :K", P("K", policy.KeyText)));
            }
            finally
            {
                cleanup.Run();
                if (policy != null)
                    policy.Clean();
            }
        }

        /// <summary>
        /// Bulk KnockOff: a payable advice type that is knocked off ("Advice Type"), a client sub-ledger account ("Sub Ledger
        /// Type") and a line of business for the advice lines ("Line Of Buiseness Setup") are uploaded; an advice of that type
        /// is entered as the advice entry screen saves its header (DBServiceChildAdviceHeader), its lines uploaded ("Advice
        /// Detail": the bank debited, the seeded knock-off payable account credited, on the client's sub-ledger) and approved
        /// (api/GLAdvice/UpdateAdvice, which makes its voucher); the bulk knock-off screen lists the advice's payable line
        /// (GetAdviceData) and saves it as a knock-off line (SaveBulkKnockOff); the knock-off upload then sets the line's
        /// partial amount, payment mode and instrument.
        /// </summary>
        [Fact]
        public void Bulk_knock_off_updates_the_saved_line_of_an_advice()
        {
            var http = Host.PageClient(8);
            var cleanup = new Cleanup();
            string today = DateTime.Today.ToString("dd/MM/yyyy"), docRef = "UT9-KO-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                cleanup.Add("gl_advice_type_t", "org_id", 1, "advice_type", "U9");
                cleanup.Add("gl_subledger_accounts", "org_id", 1, "sl_type", "CLT", "sl_code", "UT9K1");
                cleanup.Add("line_of_business_t", "org_id", 1, "lob_ref", "UT9");
                Assert.Equal("Uploaded Successfully", Upload(http, "Advice Type", null,
                    Sheet("Advice Type", R("Advice Type", "Description", "Target Voucher Type", "Payment Type", "Knockoff Tag", "Auto Tag", "Active"),
                        R("U9", "Upload test 9 knock-off payable", "JV", "P", "Y", "N", "Y")),
                    Sheet("Sub Ledger Type", R("SL Code", "SL Type", "Description", "Auto Tag", "Active"), R("UT9K1", "CLT", "Upload test 9 knock-off client", "N", "Y")),
                    Sheet("Line Of Buiseness Setup", R("Org", "LOB Ref", "LOB Name", "Active"), R(1, "UT9", "Upload test 9 line of business", "Y"))));

                Assert.Equal("Record Saved Successfully", Save(http, "GL_ADVICE_HEADER_T", "DBServiceChildAdviceHeader", new Dictionary<string, string> { { "ORG_ID", "1" },
                    { "BRANCH_ID", "1" }, { "ADVICE_TYPE", "U9" }, { "FISCAL_YEAR", Year }, { "ADVICE_NO", "" }, { "ADVICE_DATE", today }, { "ADVICE_AMOUNT", "9901" },
                    { "ADVICE_DESCRIPTION", "Upload test 9 knock-off advice" }, { "DOC_REF_NO", docRef }, { "ADVICE_STATUS", "N" } }, "ADVICE_DATE"));
                string adviceNo = Db.Scalar("select advice_no from gl_advice_header_t where org_id = 1 and advice_type = 'U9' and doc_ref_no = :D", P("D", docRef));
                Assert.NotNull(adviceNo);
                cleanup.Then(() =>
                {
                    IlasChainTests.DeleteVouchers(docRef);
                });
                foreach (string table in new[] { "gl_advice_header_t", "gl_advice_detail_t", "gl_advice_sub_ledger_t", "gl_advice_approval_history_t" })
                    cleanup.Add(table, "org_id", 1, "branch_id", 1, "advice_type", "U9", "fiscal_year", Year, "advice_no", adviceNo);
                Assert.Equal("Uploaded Successfully", Upload(http, "Advice Detail", new Dictionary<string, object> { { "ExtraUploadValues", "1,1," + adviceNo + ",U9," + Year } },
                    Sheet("Advice Detail", R("COA", "SL Type", "SL Code", "Description", "Debit", "Credit", "Cost Center", "BU", "LOB", "Location", "Employee", "Channel",
                        "Agent", "Offset COA", "Offset SL Type", "Offset SL Code"),
                    R("1301001", "", "", "Upload test 9 knock-off bank", 9901, "", "01", "", "UT9", "", "", "", "", "1301201", "CLT", "UT9K1"),
                    R("1301201", "", "", "Upload test 9 knock-off payable", "", 9901, "01", "", "UT9", "", "", "", "", "", "", ""))));
                Assert.Equal("Advice Approved successfully", Host.Message(Post(http, "api/GLAdvice/UpdateAdvice", new { ORG_ID = 1, BRANCH_ID = 1, ADVICE_TYPE = "U9",
                    FISCAL_YEAR = Year, ADVICE_NO = adviceNo, ADVICE_DATE = today, ADIVCE_STATUS = "A", ACTION_TYPE = "A", ACTION = "Approved", ACTION_COMMENTS = "Upload test 9" })));

                // the screen's list of the client's payable advices to knock off, and the line it saves from it
                var lines = List(http, "api/BulkKnockOffPayment/GetAdviceData", new { o = "1", p1 = "1", p2 = "8", p5 = "CLT", p6 = "UT9K1", p7 = "P", p9 = today });
                var line = (JObject)lines.Single(r => (string)r["ADVICE_NO"] == adviceNo);
                Assert.Equal(9901, (double)line["ADVICE_AMOUNT"]);
                // sent back as the screen's script sends a row: whole numbers without a fraction
                foreach (var f in line.Properties().Where(f => f.Value.Type == JTokenType.Float && (double)f.Value % 1 == 0).ToList()) f.Value = (long)(double)f.Value;
                string knockOff = JsonConvert.DeserializeObject<string>(Post(http, "api/BulkKnockOffPayment/SaveBulkKnockOff", new { OrgId = 1, BranchId = 1,
                    SubledgerType = "CLT", SubledgerAccountCode = "UT9K1", KnockoffDate = today, AdvicePaymentType = "P", VoucherType = "JV",
                    HeaderDescription = "Upload test 9 knock-off", Details = new[] { line } }));
                cleanup.Add("bulk_ko_header_t", "org_id", 1, "knockoff_id", knockOff);
                cleanup.Add("bulk_ko_detail_t", "org_id", 1, "knockoff_id", knockOff);
                Assert.Equal(1, Count("bulk_ko_detail_t", "org_id", 1, "knockoff_id", knockOff, "ko_sr_no", 1, "advice_no", adviceNo, "knockoff_amount", 9901));

                Assert.Equal("Uploaded Successfully", Upload(http, "Bulk KnockOff", new Dictionary<string, object> { { "ExtraUploadValues", "1," + knockOff + ",1" } },
                    Sheet("Bulk KnockOff", R("KO_SR_NO", "SL_TYPE", "SL_CODE", "O/S_AMOUNT (A-B)", "PARTIAL_AMOUNT", "PAYMENT_MODE", "INSTRUMENT_NUMBER",
                        "INCOME_TAX_CODE_1", "INCOME_TAX_VALUE_1", "GST_TAX_CODE_2", "GST_TAX_VALUE_2", "PROVISIONAL_TAX_CODE_3", "PROVISIONAL_TAX_VALUE_3",
                        "GENERAL_COA_ADJ_CODE", "GENERAL_COA_ADJ_VALUE"),
                    R(1, "CLT", "UT9K1", 9901, 5000, "Cheque", "99010001", "", "", "", "", "", "", "", ""))));
                Assert.Equal("5000|5000|Ch|99010001|Y|", Db.Scalar("select partial_amount || '|' || knock_off_amount || '|' || payment_mode || '|' || instrument_number || '|' || " +
                    "validation_flag || '|' || error_msg from bulk_ko_detail_t where org_id = 1 and knockoff_id = :K and ko_sr_no = 1", P("K", knockOff)));
            }
            finally { cleanup.Run(); }
        }

        /// <summary>
        /// Bulk Acceptance: a benefit of application 11 and its mapping onto the document's sub product (the product
        /// screens' generic save) give the document its benefit, which the benefit tab's update puts on the seeded fixed
        /// treaty with a free cover limit below the member's flat sum; a member is uploaded ("Insured Items") and the
        /// quotation converted to a policy (api/DocumentEntry/ConvertToPolicy calculates it), which sends the sum above
        /// the free cover limit to underwriting; the bulk acceptance upload then accepts it as standard.
        /// </summary>
        [Fact]
        public void Bulk_acceptance_accepts_the_underwriting_benefit_of_a_member()
        {
            var http = Host.PageClient(GroupLife);
            var cleanup = new Cleanup();
            try
            {
                var doc = Document(http, cleanup, "99094", false, docType: "Q", productSetup: () =>
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "GLAS_BENEFIT_SETUP_T", null, new Dictionary<string, string> { { "ORG_ID", "1" }, { "APPLICATION_ID", "11" },
                        { "BENEFIT_CODE", "909" }, { "BENEFIT_DESC", "Upload test 9 death benefit" }, { "SHORT_NAME", "UT9" }, { "BENEFIT_TYPE_CODE", "1" }, { "NATURE_CODE", "L" }, { "ACTIVE", "Y" } }));
                    cleanup.Add("glas_benefit_setup_t", "org_id", 1, "application_id", "11", "benefit_code", 909);
                    Assert.Equal("Record Saved Successfully", Save(http, "GLAS_SUB_PROD_BENEFIT_MAP_T", null, new Dictionary<string, string> { { "ORG_ID", "1" },
                        { "MAIN_PRODUCT_CODE", "11" }, { "SUB_PRODUCT_CODE", "99094" }, { "BENEFIT_CODE", "909" }, { "MAPPING_TYPE", "B" }, { "DEFAULT_TAG", "Y" }, { "DISPLAY_ORDER", "1" } }));
                    cleanup.Add("glas_sub_prod_benefit_map_t", "org_id", 1, "main_product_code", 11, "sub_product_code", 99094, "benefit_code", 909);
                });
                string docWhere = " where ORG_ID=1 and BRANCH_ID=1 and APPLICATION_ID=11 and PRODUCT_CODE=11 and SUB_PRODUCT_CODE=99094 and DOCUMENT_NO=" + doc["DOCUMENT_NO"] +
                    " and DOCUMENT_YEAR=" + doc["DOCUMENT_YEAR"] + " and RECORD_TYPE=O and BENEFIT_CODE=909";
                Assert.Equal("Record Updated Successfully", Update(http, "GLAS_DOC_BENEFIT_T", null, new Dictionary<string, string> { { "TREATY_CODE", "1" }, { "TREATY_DETAIL_CODE", "1" },
                    { "TREATY_TYPE", "F" }, { "NET_RATE", "2" }, { "GROSS_RATE", "2" }, { "SUM_INSURED_BASIS", "2" }, { "FLAT_AMOUNT", "500000" }, { "FREE_COVER_LIMIT", "100000" },
                    { "AGE_FROM", "18" }, { "AGE_TO", "64" } }, docWhere));

                string commence = DateTime.Today.ToString("MM/dd/yyyy");
                Assert.Equal("Uploaded Successfully", Upload(http, "Insured Items", DocExtra(doc["REF_NO"]), Sheet("Insured Items",
                    R("First Name", "Last Name", "Father Name", "Gender", "Date of Birth", "CNIC No", "CNIC Issue Date", "CNIC Expiry Date", "Nationality Code", "Designation Code",
                        "Category Code", "Item Branch", "Salary", "Perosnal Id", "Smoker Type", "Employee Email Address", "Employee Contact", "Joining Date", "Effective Date",
                        "Retirement Date", "Occupational Class", "UW Mandatory", "Item No", "Status"),
                    R("Upload test 9 member", "Member", "Father", "M", "01/15/1985", "4210199090941", "01/01/2015", "01/01/2030", "586", "", "", "1", "50000", "UT9B1", "N",
                        "ut9@example.com", "0300", "01/01/2020", commence, "", "", "N", "", ""))));
                // the quotation becomes a policy, which is calculated at once (the calculation route itself hands the work to an
                // outside integration service)
                Assert.Equal("Quotation Converted to Policy Successfully", Host.Message(Host.Post(http, "api/DocumentEntry/ConvertToPolicy",
                    new { ORG_ID = 1, BRANCH_ID = 1, REF_NO = doc["REF_NO"], APPLICATION_ID = GroupLife, COVER_TYPE = "WD" })));
                var policy = Db.Query("select gdh_doc_reference_no, document_no from tk_doc_header_t where org_id = 1 and sub_product_code = '99094' and document_type = 'P'").Rows[0];
                string item = Db.Scalar("select item_no from glas_doc_insured_items_t where org_id = 1 and sub_product_code = '99094' and document_type = 'P' and cnic_no = '4210199090941'");
                Assert.NotNull(item);
                Func<int> uw = () => Count("glas_doc_insured_benefit_uw_t", "org_id", 1, "sub_product_code", 99094, "document_type", "P", "item_no", item, "benefit_code", 909);
                Assert.Equal(1, uw());
                doc["REF_NO"] = policy[0].ToString();
                doc["DOCUMENT_NO"] = policy[1].ToString();

                string effective = DateTime.Today.ToString("dd/MM/yyyy");
                Assert.Equal("Uploaded Successfully", Upload(http, "Bulk Acceptance", DocExtra(doc["REF_NO"]), Sheet("Bulk Acceptance",
                    R("Cert Id", "Effective Date", "Occupation Class", "Age", "Smoker Type", "Gender"), R(item, effective, "", 41, "N", "M"))));
                Assert.Equal(1, Count("glas_doc_insured_benefit_uw_t", "org_id", 1, "sub_product_code", 99094, "document_no", doc["DOCUMENT_NO"], "item_no", item, "benefit_code", 909,
                    "decision_code", "standard"));
            }
            finally { cleanup.Run(); }
        }
    }
}
