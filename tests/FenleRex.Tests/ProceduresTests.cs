/*
 * Integration tests call the database's stored procedures and functions through the running Web
 * API, in the same way the screens do, and then check the rows or answers that come back. Most
 * tests use the same pattern: seed rows under a numbered test org with raw SQL, call one or more
 * endpoints through the shared bearer client, and compare the results as pipe-joined strings.
 * Cleanup runs in finally blocks. It removes every org-keyed row with DeleteOrg, and rows that
 * carry no org are removed by a unique tag. Helpers Policy and Payroll build fixtures that several
 * tests share, and GenerateAndRun must run after Payroll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using FenleRex.DordaTia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The stored procedures and functions of db/schema/zz_*.sql, each called as its Web API caller calls it,
    /// through the host that start.sh runs, on rows the test inserts under an organisation of its own
    /// (98xx; every table's rows of that org are deleted afterwards), then the rows or answer the caller reads.
    /// </summary>
    public class ProceduresTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test gets a fresh
        /// client from Host.BearerClient.
        /// </summary>
        readonly HttpClient http = Host.BearerClient();

        /// <summary>
        /// Sends a GET when body is null and otherwise POSTs the body as JSON. Any status other
        /// than 200 fails the test, and the failure message includes the path and the response
        /// body.
        /// </summary>
        HttpResponseMessage Send(string path, object body)
        {
            // Blocking on .Result keeps the tests synchronous. Every helper below goes through
            // this method.
            var r = body == null ? http.GetAsync(path).Result
                : http.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + ": " + r.StatusCode + " " + r.Content.ReadAsStringAsync().Result);
            return r;
        }

        /// <summary>
        /// Parses the whole response as a JToken, so callers can index into an object or enumerate
        /// an array.
        /// </summary>
        JToken Api(string path, object body = null) { return JToken.Parse(Send(path, body).Content.ReadAsStringAsync().Result); }

        /// <summary>The first sheet of a downloaded workbook, one string per row (cells joined with |).</summary>
        List<string> Sheet(string path)
        {
            // The downloaded bytes are loaded straight from memory. The package is disposed once
            // the rows have been read into strings.
            using (var p = new ExcelPackage(new MemoryStream(Send(path, null).Content.ReadAsByteArrayAsync().Result)))
            {
                var s = p.Workbook.Worksheets.First();
                // EPPlus rows and columns start at 1, and Dimension.End is taken as the used
                // range. Row 0 of the result is therefore the sheet's header row, which is why
                // tests read index 1 for the first data row.
                return Enumerable.Range(1, s.Dimension.End.Row).Select(r => string.Join("|",
                    Enumerable.Range(1, s.Dimension.End.Column).Select(c => Convert.ToString(s.Cells[r, c].Value)))).ToList();
            }
        }

        /// <summary>
        /// Runs each statement separately and in order, so a later insert can depend on an earlier
        /// one.
        /// </summary>
        static void Sql(params string[] statements) { foreach (var s in statements) Db.Execute(s); }

        /// <summary>
        /// Returns the first column of the first row as an invariant-culture string, so decimals
        /// always use a point. Tests fold several values into this one column with ||.
        /// </summary>
        static string One(string sql) { return Convert.ToString(Db.Query(sql).Rows[0][0], System.Globalization.CultureInfo.InvariantCulture); }

        static string Rows(string sql)
        {
            // Joins columns with | and rows with ;. For example, two rows (1001, 1500, 0) and
            // (3001, 0, 1500) become "1001|1500|0;3001|0|1500".
            return string.Join(";", Db.Query(sql).Rows.Cast<System.Data.DataRow>().Select(r =>
                string.Join("|", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))));
        }

        /// <summary>Deletes the org's rows from every table that has ORG_ID.</summary>
        static void DeleteOrg(int org)
        {
            // Opens a direct PostgreSQL connection instead of going through Db, so the anonymous
            // DO block can run here.
            using (var c = new Npgsql.NpgsqlConnection("Host=127.0.0.1;Port=5432;Database=welnelix;Username=welnelix;Password=welnelix"))
            {
                c.Open();
                new Npgsql.NpgsqlCommand(@"DO $$ DECLARE r record; BEGIN
                    FOR r IN SELECT c.table_schema s, c.table_name t FROM information_schema.columns c JOIN information_schema.tables b
                             ON b.table_schema = c.table_schema AND b.table_name = c.table_name AND b.table_type = 'BASE TABLE'
                             WHERE c.column_name = 'org_id' AND c.table_schema IN ('public', 'hcm') LOOP
                        EXECUTE format('DELETE FROM %I.%I WHERE org_id::text = %L', r.s, r.t, '" + org + @"');
                    END LOOP; END $$", c).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// These twelve columns key one policy document. Every document-level table in these tests
        /// uses them, so the header, allocation, client and illustration rows all join to one
        /// another.
        /// </summary>
        const string DocKeys = "org_id, branch_id, main_product_code, sub_product_code, takaful_type, document_type, document_no, record_type, document_year, issue_count, endorsement_no, application_id";
        /// <summary>
        /// The values follow the order of DocKeys: branch 1, products 1/1, type 'T', document type
        /// 'P', number '1', record 'O', year 2025, issue 1, endorsement 0, application 1. 'P'
        /// appears only once, so Replace("'P'", ...) changes the document type alone.
        /// </summary>
        static string Doc(int org) { return org + ", 1, 1, 1, 'T', 'P', '1', 'O', '2025', '1', '0', '1'"; }

        /// <summary>A posted policy holding 1000 regular and 200 top-up units of fund 1, priced 10 and then 12.5.</summary>
        static void Policy(int org)
        {
            // The header is posted (posting_tag Y) with status 8. Later tests seed an in-force
            // status with code 8, and the cash-value report filters on it. Its reference key
            // KEY-org is what the settlement row and the lookup assertions match on.
            Sql("insert into il_doc_header_t (" + DocKeys + ", master_ref_no, doc_reference_key, posting_tag, undwt_status, client_code, comm_date, issue_date, " +
                    "age1, gender1, policy_term, payment_term, payment_mode, basic_contribution, basic_contribution_modal, sum_covered_modal) " +
                    "values (" + Doc(org) + ", 'PT-" + org + "', 'KEY-" + org + "', 'Y', 8, 1, date '2025-01-15', date '2025-01-15', 30, 'M', 10, 10, 'A', 120000, 120000, 600000)",
                "insert into il_doc_alloc_dtl_breakup_t (" + DocKeys + ", allocation_type, fund_code, no_of_units, transaction_date) values (" +
                    Doc(org) + ", 1, 1, 1000, date '2025-02-01'), (" + Doc(org) + ", 2, 1, 200, date '2025-03-01')",
                "insert into il_fund_price_history_t (org_id, fund_code, serial_no, transaction_date, bid_price) values (" +
                    org + ", 1, 1, date '2025-02-01', 10), (" + org + ", 1, 2, date '2025-06-01', 12.5)");
        }

        [Fact]
        public void SetupCrudProceduresSaveAndListRows()
        {
            // Each run gets eight random hex characters. The currency, value-set and mortality
            // rows below carry no test org, so the finally block removes them by this tag.
            string tag = "proctest-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                // SP_PF_CURRENCY_SETUP_CRUD
                Sql("insert into currency_setup_t (currency_code, currency_name) values ('ZQ9', '" + tag + "')");
                // The currency is inserted directly, so this only checks that the all-currencies
                // read returns it.
                Assert.Contains(Api("api/RiskManagement/GetCurrencyDataAll"), r => (string)r["CURRENCY_NAME"] == tag && (string)r["CURRENCY_CODE"] == "ZQ9");

                // SP_PF_VALUESETS_T_CRUD: insert, update (to inactive), list all / active
                Api("api/RiskManagement/SaveValueSet", new { VALUESET_ID = 0, VALUESET_DESC = tag, ACTIVE = "Y" });
                // VALUESET_ID 0 on save creates a new set. The new id is found by the unique tag
                // because the procedure does not return it.
                int set = (int)Api("api/RiskManagement/GetValueSetData").Single(r => (string)r["VALUESET_DESC"] == tag)["VALUESET_ID"];
                // The insert branch stamps create_user, and the value is read back directly from
                // the table.
                Assert.Equal("admin", One("select create_user from pf_valuesets_t where valueset_id = " + set));
                Api("api/RiskManagement/SaveValueSet", new { VALUESET_ID = set, VALUESET_DESC = tag + "b", ACTIVE = "N" });
                // After the update sets ACTIVE to N, the set must drop out of the active list but
                // still appear, renamed, in the all list.
                Assert.DoesNotContain(Api("api/RiskManagement/GetValueSetData"), r => (int)r["VALUESET_ID"] == set);
                Assert.Contains(Api("api/RiskManagement/GetValueSetDataAll"), r => (int)r["VALUESET_ID"] == set && (string)r["VALUESET_DESC"] == tag + "b");

                // SP_PF_VALUESET_VALUE_T_CRUD: insert, then update; the caller lists with its own SELECT
                Api("api/RiskManagement/SaveValueSetValue", new { VALUE_ID = 0, VALUE_DESC = tag, VALUE_SCORE = 5, VALUESET_ID = set, ACTIVE = "Y" });
                // Single() checks that the set holds exactly one value, the one just inserted.
                var v = Api("api/RiskManagement/" + set + "/GetValueSetValueData").Single();
                Assert.Equal(tag + "|5|Y", v["VALUE_DESC"] + "|" + (int)v["VALUE_SCORE"] + "|" + v["ACTIVE"]);
                Api("api/RiskManagement/SaveValueSetValue", new { VALUE_ID = (int)v["VALUE_ID"], VALUE_DESC = tag + "b", VALUE_SCORE = 7, VALUESET_ID = set, ACTIVE = "N" });
                // Deactivating the value empties the active-only list while the All list keeps it
                // with the new description and score, so the update changed the row rather than
                // adding one.
                Assert.Empty(Api("api/RiskManagement/" + set + "/GetValueSetValueData"));
                v = Api("api/RiskManagement/" + set + "/GetValueSetValueDataAll").Single();
                Assert.Equal(tag + "b|7|N", v["VALUE_DESC"] + "|" + (int)v["VALUE_SCORE"] + "|" + v["ACTIVE"]);

                // get_mortality_chart_p: the company chart, and the org's reinsurer chart for a type R...
                Sql("insert into mortality_rate (mortalityid, year, age, rate, created_by) values (-98571, 1901, 30, 0.0011, '" + tag + "')",
                    "insert into tk_mortality_rate_reinsurer_t (org_id, m_id, m_year, m_age, m_rate) values (9857, 1, 1901, 30, 0.0021), (9857, 2, 1901, 31, 0.0022)");
                // Chart type C reads the company chart, so the 1901 row gives 0.0011.
                Assert.Equal(0.0011m, (decimal)Api("api/PMD/GetMortalityChart?org=9857&chart_type=C").Single(r => (int)r["YEAR"] == 1901)["RATE"]);
                // Chart type R returns the org's reinsurer rows in age order, and the rates are
                // 0.0021 and 0.0022 rather than the company rate.
                Assert.Equal("30:0.0021,31:0.0022", string.Join(",", Api("api/PMD/GetMortalityChart?org=9857&chart_type=R").Select(r => (int)r["AGE"] + ":" + (decimal)r["RATE"])));
            }
            finally
            {
                Sql("delete from currency_setup_t where currency_name = '" + tag + "'", "delete from mortality_rate where created_by = '" + tag + "'");
                // The value rows are deleted before their sets, under both the original and the
                // renamed descriptions, so no value is left pointing at a deleted set.
                Db.Execute("delete from pf_valueset_values_t where value_desc in (:A, :B)", new OracleParameter("A", tag), new OracleParameter("B", tag + "b"));
                Db.Execute("delete from pf_valuesets_t where valueset_desc in (:A, :B)", new OracleParameter("A", tag), new OracleParameter("B", tag + "b"));
                // The reinsurer rows are the only org-keyed rows in this test.
                DeleteOrg(9857);
            }
        }

        [Fact]
        public void CashValueAndAddMonthsInTheReportsThatCallThem()
        {
            const int org = 9851;
            try
            {
                Policy(org);
                // These rows are the ones the withdrawal report joins on: a settlement type 5, a
                // posted settlement of 5000 on KEY-org, the client name, and an in-force status 8
                // that matches the header.
                Sql("insert into il_settlement_type_setup_t (org_id, contribution_type, type_code, type_description) values (" + org + ", 'R', 5, 'proctest withdrawal')",
                    "insert into il_doc_settlement_hd_t (org_id, branch_id, sett_no, sett_type, sett_date, pmd_ref_no_key, post_flag, process_tag, sett_amount) " +
                    "values (" + org + ", 1, " + org + ", 5, date '2025-07-01', 'KEY-" + org + "', 'Y', 'Y', 5000)",
                    "insert into il_doc_client_pers_info_t (" + DocKeys + ", client_code, first_name) values (" + Doc(org) + ", '1', 'proctest client')",
                    "insert into il_doc_status_setup_t (org_id, status_code, status_desc, is_inforce_status, active) values (" + org + ", 8, 'proctest inforce', 'Y', 'Y')");

                // GET_POLICY_CASHVALUE_F: units held up to today times the last bid price, per allocation type
                var row = Api("api/Reports/GetPartialWithdrawlReportQuery", new { OrgId = org.ToString() }).Single(r => (string)r["MEMBERSHIPNUMBER"] == "PT-" + org);
                // Units times the latest bid price: 1000 × 12.5 = 12500 regular and 200 × 12.5 =
                // 2500 top-up.
                Assert.Equal("12500|2500", (double)row["CASH_VALUE_REGULAR"] + "|" + (double)row["CASH_VALUE_TOPUP"]);

                // ADD_MONTHS_F: the policy is due on its yearly anniversary only
                Assert.Contains(Api("api/IssuedPoliciesInquiry/GetLookUp", new { p1 = "15/01/2026", p2 = "A" }), r => (string)r["DOC_REFERENCE_KEY"] == "KEY-" + org);
                Assert.DoesNotContain(Api("api/IssuedPoliciesInquiry/GetLookUp", new { p1 = "16/01/2026", p2 = "A" }), r => (string)r["DOC_REFERENCE_KEY"] == "KEY-" + org);
            }
            finally { DeleteOrg(org); }
        }

        [Fact]
        public void DayEndRunsTheGainLossProcess()
        {
            const int org = 9852;
            try
            {
                Policy(org);
                // An open period covering 2025 is needed for the day-end run to accept the posting
                // date.
                Sql("insert into tk_period_setup_t (org_id, branch_id, application_id, fiscal_year, periond_number, from_date, to_date, undwt_status, claim_status) " +
                    "values (" + org + ", 1, 1, '2025', 1, date '2025-01-01', date '2025-12-31', 'O', 'O')");
                // GAINLOSSDAILYPROCESS: after a full day end (p3 accounting type, p4 posting date), read back as the history screen does
                Assert.Equal("success", (string)Api("api/UnitTesting/RunProcessDayEnd", new { o = org.ToString(), p1 = "1", p2 = "1", p3 = "WTA", p4 = "02/06/2025" })["status"]);
                // Ordering by allocation type makes the comparison independent of the order the
                // history endpoint returns rows in.
                var rows = Api("api/DocHistory/GetGainLossHistory", new { o = org.ToString(), p1 = "PT-" + org }).OrderBy(r => (int)r["ALLOCATION_TYPE"])
                    .Select(r => string.Join("|", ((DateTime)r["PROCESS_DATE"]).ToString("yyyy-MM-dd"), (int)r["ALLOCATION_TYPE"], r["NO_OF_UNTS"], (double)r["LAST_DAY_PRICE"],
                        (double)r["CURRENT_DAY_PRICE"], (double)r["GAINLOSS_AMOUNT"], r["POST_TAG"]));
                // Gain is units × (12.5 − 10): 1000 × 2.5 = 2500 and 200 × 2.5 = 500. Both rows
                // are dated 2025-06-01, the price change, and are still unposted (N).
                Assert.Equal(new[] { "2025-06-01|1|1000|10|12.5|2500|N", "2025-06-01|2|200|10|12.5|500|N" }, rows);
            }
            finally { DeleteOrg(org); }
        }

        /// <summary>
        /// One employee on payroll calendar 1: January closed with recurring Basic Salary 56000 and Income Tax 2800,
        /// February open; Attendance is eligible for everyone.
        /// </summary>
        static void Payroll(int org)
        {
            // Period 1 (January) is closed and period 2 (February) is open, both in element set 1.
            // This makes February the period that GenerateMonthlyElements works on.
            Sql("insert into payrollcalander (org_id, name, payrollcalanderid) values (" + org + ", 'proctest payroll', 1)",
                "insert into paytimeperiodsdates (org_id, payrollcalanderid, payperiodsdatesid, periodname, periodnumber, startdate, enddate, status, payrollrunstatus, elementsetid) " +
                "values (" + org + ", 1, 1, 'Jan-2026', 1, date '2026-01-01', date '2026-01-31', 'Close', 1, 1), (" + org + ", 1, 2, 'Feb-2026', 2, date '2026-02-01', date '2026-02-28', 'Open', 0, 1)",
                "insert into elementsetheader (org_id, active, elementsetid, elementsetname) values (" + org + ", 'Y', 1, 'proctest set')",
                "insert into employee (org_id, employeeid, employeenumber, firstname, lastname, officialemail, dateofjoining) values (" + org + ", 1, '" + org + "1', 'Proc', 'Tester', 'pt@example.com', date '2025-01-01')",
                "insert into assignments (org_id, assignmentid, employeeid, payrollcalanderid, datefrom, locationid, gradeid, organizationid, positionid) values (" + org + ", '1', '1', 1, date '2025-01-01', '1', '1', 1, '1')",
                "insert into locations (org_id, id, name) values (" + org + ", '1', 'proctest location')",
                "insert into grades (org_id, gradeid, name) values (" + org + ", '1', 'proctest grade')",
                "insert into organizations (org_id, organizationid, organizationname) values (" + org + ", 1, 'proctest org')",
                "insert into position (org_id, positionid, positionname) values (" + org + ", '1', 'proctest position')",
                "insert into payelements (org_id, elementid, elementname, reportingname, classification, grosselement, recurringelement, processingperiority) values (" +
                org + ", '1', 'Basic Salary', 'Basic Salary', 1, 1, '1', '1'), (" + org + ", '2', 'Attendance', 'Attendance', 3, 0, '0', '2'), (" + org + ", '3', 'Income Tax', 'Income Tax', 2, 0, '1', '3')",
                "insert into elementeligibility (org_id, elementid, elementeligibilityid) values (" + org + ", '2', 1)",
                "insert into elementeligibilitydetail (org_id, elementeligibilityid, elementeligibilitydtlid, active) values (" + org + ", '1', 1, '1')",
                "insert into elemententriesdetail (elemententriesdetailid, org_id, payrollcalanderid, payperiodsdatesid, employeeid, elementid, elementvalue, processedflag, elementsetid) " +
                "select (select coalesce(max(elemententriesdetailid), 0) from elemententriesdetail) + n, " + org + ", '1', '1', '1', e, v, 1, 1 from (values (1, '1', 56000), (2, '3', 2800)) x(n, e, v)",
                "insert into gen_param_setuphd_t (org_id, application_id, setup_id, setup_name, active) values (" + org + ", 1, 1, 'Element Classification', 'Y')",
                "insert into gen_param_setup_dtl_t (org_id, application_id, setup_id, code, abbreviation, description, active) values (" +
                org + ", 1, 1, 1, '1', 'Earning', 'Y'), (" + org + ", 1, 1, 2, '2', 'Deduction', 'Y'), (" + org + ", 1, 1, 3, '3', 'Information', 'Y')");
        }

        /// <summary>Generates February's entries, enters 14 attendance days of 28 and runs the payroll of the period.</summary>
        JArray GenerateAndRun(int org)
        {
            // Generation is called with org and calendar 1, and must return its success text
            // exactly as written.
            Assert.Equal("Element generated successfuly", (string)Api("api/EmployeeElements/GenerateMonthlyElements/" + org + "/1", new { }));
            var entries = (JArray)Api("api/EmployeeElements/" + org + "/1/1/1/2/GetData");
            // Sorting the name:value strings makes the check order-free. Attendance has no value
            // yet, hence "Attendance:".
            Assert.Equal("Attendance:,Basic Salary:56000,Income Tax:2800", string.Join(",", entries.Select(e => e["ELEMENTNAME"] + ":" + e["ELEMENTVALUE"]).OrderBy(s => s)));
            var att = entries.Single(e => (string)e["ELEMENTNAME"] == "Attendance");
            // Both the overwrite and the entered value are set to 14 for February
            // (PayPeriodsDatesID 2). This is the day count the run prorates by.
            Api("api/EmployeeElements/Update", new { DetailId = (string)att["ELEMENTENTRIESDETAILID"], ORG_ID = org.ToString(), PayRollCalanderID = "1", PayPeriodsDatesID = "2", OverwriteValue = "14", ElementValue = "14", EndDate = "" });
            Assert.Equal("Quick Pay Run Successfully", (string)Api("api/ElementEntries/" + org + "/1/1/1/2/0/RunQuickPay"));
            // Rereads the entries after the run, so callers see PAYVALUE and PROCESSEDFLAG as the
            // run left them.
            return (JArray)Api("api/EmployeeElements/" + org + "/1/1/1/2/GetData");
        }

        [Fact]
        public void PayrollGenerateRunAndRollback()
        {
            const int org = 9853;
            try
            {
                Payroll(org);
                // HCM.GenerateMonthlyElements + HCM.RunQuickPay: basic prorated to 14 of 28 days, tax as entered
                var run = GenerateAndRun(org);
                // Basic is prorated by attendance, 56000 × 14 / 28 = 28000. Tax stays at its
                // entered 2800. Every entry is flagged processed (1).
                Assert.Equal("Attendance:14:1,Basic Salary:28000:1,Income Tax:2800:1", string.Join(",", run.Select(e => e["ELEMENTNAME"] + ":" + e["PAYVALUE"] + ":" + e["PROCESSEDFLAG"]).OrderBy(s => s)));
                // Only February, the period just run, is offered for rollback.
                Assert.Equal("2", (string)Api("api/RollbackRunPayroll/GetOpenPayrolls", new { o = org.ToString() }).Single()["PAYPERIODSDATESID"]);

                // HCM.RollBackMonthlyPayroll: the computed values go, the entered ones stay
                Assert.Equal("Payroll Rollback Successfull", (string)Api("api/RollbackRunPayroll/Rollback?OrgId=" + org + "&ElementID=1&PayRollCalanderID=1&PayPeriodsDatesID=2"));
                Assert.Empty(Api("api/RollbackRunPayroll/GetOpenPayrolls", new { o = org.ToString() }));
                // After rollback, PAYVALUE is empty and PROCESSEDFLAG is back to 0, while the
                // entered values 14, 56000 and 2800 remain.
                Assert.Equal("Attendance:14::0,Basic Salary:56000::0,Income Tax:2800::0", string.Join(",", ((JArray)Api("api/EmployeeElements/" + org + "/1/1/1/2/GetData"))
                    .Select(e => e["ELEMENTNAME"] + ":" + e["ELEMENTVALUE"] + ":" + e["PAYVALUE"] + ":" + e["PROCESSEDFLAG"]).OrderBy(s => s)));
            }
            finally { DeleteOrg(org); }
        }

        [Fact]
        public void SalarySlipAndRegistersOfARunPayroll()
        {
            const int org = 9858;
            try
            {
                Payroll(org);
                GenerateAndRun(org);
                // HCM.GetSalarySlip
                var slip = Api("api/SalarySlip/" + org + "/1/1/2/GetData");
                // Gross is the prorated basic 28000 and deductions are the 2800 tax, so the
                // payable amount is 28000 − 2800 = 25200 over 14 working days.
                Assert.Equal("Proc Tester|proctest grade|proctest location|28000|2800|25200|14", string.Join("|", slip["EmployeeName"], slip["GradeName"], slip["LocationName"],
                    slip["TotalGrossSalary"], slip["TotalDeduction"], slip["TotalPayable"], (int)slip["WorkingDays"]));
                // ENTITLED keeps the full 56000, while PAYVALUE shows the prorated amount.
                Assert.Equal("Basic Salary:28000:56000", string.Join(",", slip["viewGrossEarning"].Select(e => e["ELEMENTNAME"] + ":" + e["PAYVALUE"] + ":" + e["ENTITLED"])));

                // HCM.GetPayrollRegister: one row; attendance, basic, income tax, deductions and net
                var reg = Sheet("api/PayrollRegister/ExportToExcel?OrgId=" + org + "&ElementSetID=1&PayRollCalanderID=1&PayPeriodsDatesID=2&EmployeeID=0");
                // Two sheet rows means the header plus exactly one employee.
                Assert.Equal(2, reg.Count);
                // Amounts in this register come back formatted with thousands separators. The .*
                // gaps skip columns the test does not pin.
                Assert.Matches(@"^1\|Feb-2026\|" + org + @"1\|Proc Tester\|.*\|14\|28,000\|.*\|2,800\|.*\|2,800\|25,200\|", reg[1]);

                // HCM.GetTaxRegister: Feb of the July-June tax year, 4 months left
                var tax = Sheet("api/TaxRegister/ExportTaxRegister?OrgId=" + org + "&PayRollCalanderID=1&PayPeriodsDatesID=2&EmployeeID=0");
                // Projection: 28000 this month plus 4 × 28000 for the remaining months gives
                // 140000. After the 2800 already deducted, 14000 − 2800 = 11200 is left, which
                // over 4 months is 2800.
                Assert.Equal(org + "1|Proc Tester|01-Jan-2025|pt@example.com|proctest location|proctest grade|28000|28000|4|112000|0|0|140000|14000|0|14000|2800|0|11200|4|2800", tax[1]);
            }
            finally { DeleteOrg(org); }
        }

        [Fact]
        public void NewEmployeeGetsACalendarAndUploadedPunchesFillIt()
        {
            const int org = 9854;
            // The current year is used so the new employee's calendar and the holiday fall in the
            // same December the procedure builds.
            int year = DateTime.Now.Year;
            try
            {
                // The assignment gives employee 1 shift 1, which runs from 09:00 to 17:00, and the
                // holiday falls on 25 December.
                Sql("insert into assignments (org_id, assignmentid, employeeid, shiftid, datefrom) values (" + org + ", '1', '1', '1', date '2020-01-01')",
                    "insert into att_shift_t (org_id, shift_id, shift_name, on_duty_hr, on_duty_mn, off_duty_hr, off_duty_mn) values (" + org + ", '1', 'proctest', '09', '00', '17', '00')",
                    "insert into holiday_t (org_id, hold_date, holiday_name) values (" + org + ", date '" + year + "-12-25', 'proctest holiday')");

                // HCM.UPDATE_EMP_CALENDAR_T: after DBServiceChildEmployee saves a new employee (joining on 1 December)
                var saved = Api("api/DB/SaveDataSecure", new
                {
                    TableName = ZealEncryption.Encrypt("Employee"),
                    child_class = ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildEmployee"),
                    Columns = new[] { "ORG_ID", "EmployeeID", "EmployeeNumber", "FirstName", "DateOfJoining" },
                    Values = new[] { org.ToString(), "1", org + "1", "proctest", "01/12/" + year },
                    datefields = "DateOfJoining",
                    IncludeAuditCols = false
                });
                Assert.Equal("success", (string)saved["status"]);
                // 31 rows cover December. The shift id comes from the assignment, and the emp_id
                // is org followed by 1, so 98541 − 98540 = 1.
                Assert.Equal("31|1|1", One("select count(*) || '|' || min(shift_id) || '|' || min(emp_id::numeric - " + org + "0) from hr_employee_attendance_t where org_id = " + org));
                // The holiday date gets its own exception code and a day count of 1.
                Assert.Equal("17|1", One("select exception_code || '|' || day_count from hr_employee_attendance_t where org_id = " + org + " and week_date = date '" + year + "-12-25'"));

                // HCM.UPDATE_ATTENDANCE_DATA_P: after the "Attendence Machine Log" upload; the 2nd has no punch
                byte[] book;
                using (var p = new ExcelPackage())
                {
                    var s = p.Workbook.Worksheets.Add("Sheet1");
                    var cells = new[] { new[] { "Department", "Name", "Code", "Time", "Location", "Emp Id", "Verify", "Card" },
                        new[] { "IT", "proctest", "", "12/01/" + year + " 09:10", "1", org + "1", "FP", "" },
                        new[] { "IT", "proctest", "", "12/01/" + year + " 17:30", "1", org + "1", "FP", "" },
                        new[] { "IT", "proctest", "", "12/03/" + year + " 08:55", "1", org + "1", "FP", "" } };
                    // Cell [r + 1, c + 1] turns the zero-based array into the one-based EPPlus
                    // sheet, with the header in row 1.
                    for (int r = 0; r < cells.Length; r++) for (int c = 0; c < 8; c++) s.Cells[r + 1, c + 1].Value = cells[r][c];
                    book = p.GetAsByteArray();
                }
                var form = new MultipartFormDataContent();
                // The upload reads its settings from a JSON string in the DataObj part. The
                // workbook goes in the file part.
                form.Add(new StringContent(JsonConvert.SerializeObject(new { Org = org.ToString(), SetupName = "Attendence Machine Log", SheetName = "Sheet1", AppendRecords = "Y" })), "DataObj");
                form.Add(new ByteArrayContent(book), "file", "proctest-" + org + ".xlsx");
                var up = http.PostAsync("api/ZealUploadUtility/ExcelUpload", form).Result;
                Assert.True(up.StatusCode == HttpStatusCode.OK, up.Content.ReadAsStringAsync().Result);
                // Day 1: in at 09:10 and out at 17:30, so 500 minutes, 10 late and 30 overtime.
                // Day 2 has no punch, so it is absent with count 0. Day 3 has only an in-punch at
                // 08:55, so it is not late and has no total.
                Assert.Equal("01|0910|1730|500|10|0|30|N|1;02|||||||Y|0;03|0855||0|0||0|N|1", Rows("select to_char(week_date, 'DD'), timein, timeout, total_emp_time, late_arrival_minutes, " +
                    "early_departure_minutes, ot_minutes, absent_flag, day_count from hr_employee_attendance_t where org_id = " + org + " and week_date < date '" + year + "-12-04' order by week_date"));
            }
            finally { DeleteOrg(org); }
        }

        [Fact]
        public void IllustrationDetailsAndReverseCalculation()
        {
            const int org = 9855;
            try
            {
                // No rates set: allocation 100%, no charges, no growth, so the fund is the contributions paid
                Policy(org);
                // The illustration header reuses the document keys with type I: 60000 a year for 5
                // years.
                Sql("insert into tk_illustrationhd_pos (" + DocKeys + ", age1, gender1, policy_term, payment_term, payment_mode, basic_contribution, basic_contribution_modal, " +
                    "sum_covered_modal, proposal_entry_date, creation_date) values (" + Doc(org).Replace("'P'", "'I'") + ", 30, 'M', 5, 5, 'A', 60000, 60000, 300000, date '2025-01-15', date '2025-01-15')",
                    "insert into glas_sub_prod_benefit_map_t (org_id, main_product_code, sub_product_code, mapping_type, benefit_code) values (" + org + ", 1, 1, 'B', 1)",
                    "insert into glas_sub_product_setup_t (org_id, application_id, main_product_code, sub_product_code, description, active, treaty_detail_code) values (" + org + ", 1, 1, 1, 'proctest plan', 'Y', 1)",
                    "insert into ilas_sub_prod_rates_setup_t (org_id, main_product_code, sub_product_code, benefit_code, rate_type_id, policy_term, rate, effective_start_date) " +
                    "values (" + org + ", 1, 1, 1, 8, " + (DateTime.Now.Year + 5) + ", 400000, date '2020-01-01')");

                // GENERATE_IL_DETAIL_NEW_P: the policy document's yearly illustration
                Api("api/Illustration/GenerateDetail", new { OrgId = org, BranchId = 1, MainProductCode = "1", SubProductCode = "1", InsuType = "T", DocType = "P", DocNo = "1", RecordType = "O", Year = "2025" });
                // The policy's 10-year term gives 10 rows from age 30. With no charges or growth,
                // the cash value runs from 120000 to 10 × 120000 = 1200000.
                Assert.Equal("10|30|120000|1200000", One("select count(*) || '|' || min(effective_age) || '|' || min(round(cash_value2)) || '|' || max(round(cash_value2)) from il_doc_illustration_dtl_t where org_id = " + org));

                // GENERATE_IL_DETAIL_POS_P + GENERATE_IL_DETAIL_MONTHLY_P: the illustration's yearly and monthly rows
                var ill = new { ORG_ID = org, BRANCH_ID = 1, MAIN_PRODUCT_CODE = 1, SUB_PRODUCT_CODE = 1, ISSUE_COUNT = 1, DOCUMENT_NO = "1", DOCUMENT_YEAR = 2025, APPLICATION_ID = 1, ILLUSTRATION_ID = 1 };
                Api("api/Illustration/GenerateDetailForPOS", ill);
                // Five yearly rows reach 5 × 60000 = 300000, and 60 monthly rows reach the same
                // final value.
                Assert.Equal("5|300000", One("select count(*) || '|' || max(round(cash_value2)) from tk_illustrationdtl_pos where org_id = " + org));
                Assert.Equal("60|300000", One("select count(*) || '|' || max(round(cash_value2)) from tk_illustrationdtl_monthly_t where org_id = " + org));

                // GOAL_SEEK_CALCULATOR_P: the contribution that reaches the product's target cash value 400000 in 5 years
                Assert.Equal("Success", (string)Api("api/Illustration/CalculateReverseProcess", new { OrgId = org, BranchId = 1, MainProductCode = 1, SubProductCode = 1, IssueCount = 1, DocNo = "1", DocYear = 2025, ApplicationId = 1, PolicyTerm = 5 }));
                // Goal seek needs 400000 / 5 = 80000 a year with no growth. It writes that amount
                // to both contribution columns.
                Assert.Equal("80000|80000", One("select basic_contribution || '|' || basic_contribution_modal from tk_illustrationhd_pos where org_id = " + org));
                // The monthly rows are regenerated at 80000, so they end at 400000. One goal-seek
                // log row is written.
                Assert.Equal("400000|1", One("select (select max(round(cash_value2)) from tk_illustrationdtl_monthly_t where org_id = " + org + ") || '|' || count(*) from goal_seek_log_t where org_id = " + org));
            }
            finally { DeleteOrg(org); }
        }

        [Fact]
        public void YearEndCarriesBalancesAndClosesProfitToRetainedEarnings()
        {
            const int org = 9856;
            try
            {
                // 2024 opens with cash 1000 debit against retained earnings 1000 credit. Then one
                // JV moves 500 into cash from income.
                Sql("insert into gl_period_setup_t (org_id, branch_id, fiscal_year, periond_number, status) values (" + org + ", 1, 2024, 1, 'C')",
                    "insert into chart_of_account_gl_t (org_id, coa_code, coa_desc, coa_type, coa_nature) values (" + org + ", '1001', 'proctest cash', 'D', 'A'), (" +
                    org + ", '4001', 'proctest income', 'D', 'I'), (" + org + ", '3001', 'proctest retained earnings', 'D', 'Q')",
                    "insert into gl_balances_header_t (org_id, branch_id, fiscal_year, period_no, cost_center_code, coa_code, debit_base_curr, credit_base_curr) values (" +
                    org + ", 1, '2024', '0', '1', '1001', 1000, 0), (" + org + ", 1, '2024', '0', '1', '3001', 0, 1000)",
                    "insert into gl_voucher_header_t (org_id, branch_id, voucher_type, fiscal_year, voucher_no, voucher_status) values (" + org + ", 1, 'JV', '2024', '1', 'A')",
                    "insert into gl_voucher_detail_t (org_id, branch_id, voucher_type, fiscal_year, voucher_no, detail_sr_no, cost_center_code, coa_code, debit_base_curr, credit_base_curr) values (" +
                    org + ", 1, 'JV', '2024', '1', 1, '1', '1001', 500, 0), (" + org + ", 1, 'JV', '2024', '1', 2, '1', '4001', 0, 500)");
                // FINANCE_YEAR_END_PROCESS_P: 2025 opens with cash 1500 and the income in retained earnings
                Assert.Equal("Year End Process Run Successfully", (string)Api("api/GLApp/" + org + "/2024/RunYearEndProcess"));
                // 2025's opening balances: cash 1000 + 500 = 1500, and retained earnings 1000 +
                // 500 closed-out income = 1500. The income account gets no opening row.
                Assert.Equal("1001|1500|0;3001|0|1500", Rows("select coa_code, debit_base_curr, credit_base_curr from gl_balances_header_t where org_id = " + org + " and fiscal_year = '2025' and period_no = '0' order by coa_code"));
                // The dimensions table for 2025 holds only the 500 movement from the year's
                // voucher, not the 1000 opening balance.
                Assert.Equal("1001|500|0;3001|0|500", Rows("select coa_code, debit_base_curr, credit_base_curr from gl_balances_dimensions_t where org_id = " + org + " and fiscal_year = '2025' order by coa_code"));
            }
            finally { DeleteOrg(org); }
        }
    }
}
