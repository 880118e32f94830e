using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using Xunit;
using static FenleRex.DordaTia.Utils.ZealEncryption;
using static FenleRex.Tests.UploadUtilityTests;

namespace FenleRex.Tests
{
    /// <summary>
    /// The upload utility's setups that work on a document or a receipt (issue 28): what they need is first entered
    /// through the program's own routes (the generic save of the screens with their child classes, the period and
    /// upload routes), then one workbook row goes through api/ZealUploadUtility/ExcelUpload, the rows it leaves are
    /// checked, and everything is deleted again by its exact key.
    /// </summary>
    public class UploadDocumentsTests
    {
        const int GroupLife = 11;
        static readonly string Year = DateTime.Today.Year.ToString();

        /// <summary>Rows to delete at the end, latest first: a table and its key (column, value, column, value ...).</summary>
        sealed class Cleanup
        {
            readonly List<Action> steps = new List<Action>();
            public void Add(string table, params object[] key)
            {
                steps.Add(() =>
                {
                    var p = new List<OracleParameter>();
                    Db.Execute("delete from " + table + " where " + Where(key, p), p.ToArray());
                });
            }
            /// <summary>A step of its own (a route that undoes what the test made).</summary>
            public void Then(Action step) { steps.Add(step); }
            public void Run()
            {
                foreach (var step in Enumerable.Reverse(steps))
                    step();
            }
        }

        static string Where(object[] key, List<OracleParameter> p)
        {
            var cond = new List<string>();
            for (int i = 0; i < key.Length; i += 2)
            {
                // compared as text: the document tables give the same key column different types
                cond.Add("cast(" + key[i] + " as varchar) = :K" + i);
                p.Add(new OracleParameter("K" + i, Convert.ToString(key[i + 1])));
            }
            return string.Join(" and ", cond);
        }

        static int Count(string table, params object[] key)
        {
            var p = new List<OracleParameter>();
            return Convert.ToInt32(Db.Scalar("select count(*) from " + table + " where " + Where(key, p), p.ToArray()));
        }

        /// <summary>A screen's generic save (api/DB/SaveDataSecure) of one row through its child class; gives the message.</summary>
        static string Save(HttpClient http, string table, string childClass, Dictionary<string, string> cols, string dateFields = null)
        {
            return Host.Message(Host.Post(http, "api/DB/SaveDataSecure", new
            {
                TableName = Encrypt(table),
                child_class = childClass == null ? null : Encrypt("FenleRex.WelneLix.Services." + childClass),
                Columns = cols.Keys, Values = cols.Values, datefields = dateFields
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
        static Dictionary<string, string> Document(HttpClient http, Cleanup cleanup, string subProduct, bool creditShield, Action productSetup = null, string docType = "P")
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
        /// the clearance upload.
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
