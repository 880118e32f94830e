/*
 * Exercises the HCM and payroll screens of application 22 over HTTP, using clients from Host, and
 * checks the outcomes both in the routes' JSON answers and directly in the tables through Db. Most
 * writes go through Save. Save opens a page, picks the screen that holds the first column, copies
 * that screen's hidden fields and posts them with the column values to a generic DB route,
 * returning only the answer's message. The helpers that make rows (NewElement, MadeEmployee,
 * NewPayroll) and several tests queue deletes on the instance's Cleanup, which Dispose runs; the
 * BSR test and the leave policy test also clean up in finally blocks. Theories draw their cases
 * from Pages, SetupScreens and OnBoardingSetups.
 */
using System;
using System.Collections.Generic;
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
    /// HCM and payroll (HCM, HCM/Setups, the OnBoarding routes) signed in as admin in application 22: every screen
    /// opens from the menu with its form; employees, elements, element sets and entries are made through the
    /// screens' own saves, the payroll of a period runs and its salary slips show the amounts; the code's own
    /// messages for an empty required field and a duplicate name.
    /// A leave policy saved on LeavePolicy closes the open one that the leave balance reads: HcmTests and HrTests share a collection.
    /// </summary>
    [Collection("Leave policy")]
    public class HcmTests : IDisposable
    {
        /// <summary>
        /// Application id handed to Host.PageClient. The routes, bodies and SQL below spell the
        /// same id as the literal 22 or "22", so changing this constant alone does not move them.
        /// </summary>
        const int Hcm = 22;

        /// <summary>
        /// xUnit builds a new instance for each test case, so the deletes queued here with Then
        /// belong to that one test and run in its Dispose.
        /// </summary>
        readonly Cleanup undo = new Cleanup();

        /// <summary>Deletes the rows the test made, by their exact key, the last made first.</summary>
        public void Dispose()
        {
            // xUnit disposes the instance after each case whether it passed or failed, so rows
            // left by a test that stopped half way are still removed.
            undo.Run();
        }

        /// <summary>
        /// Yields one case per screen path relative to the site root, each with the .aspx suffix.
        /// For example, "Events" becomes "HCM/Events.aspx".
        /// </summary>
        public static IEnumerable<object[]> Pages()
        {
            foreach (var p in new[] { "AnnouncementAndMapping", "CoreHR_Reports", "Events", "HRMSDashboard", "HRRemainder", "LeaveMarking",
                "ManageAppraisal", "ReporteeDetails", "SupervisorDetails", "ViewAllEmployees", "ViewAllEmployeesBirthday", "ViewAllPolicies",
                "ViewEmployeeTrainingHistory" })
                yield return new object[] { "HCM/" + p + ".aspx" };
            // The setup screens sit one folder deeper, so they get their own prefix; "LeavePolicy"
            // becomes "HCM/Setups/LeavePolicy.aspx". Each path has to match menu_url exactly for
            // the menu check in the theory.
            foreach (var p in new[] { "AssetSetup", "AssignBulkElements", "BenefitSetup", "BirthdayGreetingSetup", "ClosePeriod",
                "ElementEligibilitySetup", "ElementEntriesSetup", "ElementSetSetup", "ElementSetup", "EmployeeSetup", "EndEmployment",
                "FinalSettlementProcess", "LeavePolicy", "PolicyAndMapping", "SalaryIncrement", "UploadFilerList", "ViewAllAnnouncements" })
                yield return new object[] { "HCM/Setups/" + p + ".aspx" };
        }

        /// <summary>Each screen is in the HCM menu and opens with its form: fields and a route to call.</summary>
        [Theory, MemberData(nameof(Pages))]
        public void Page_opens_from_the_menu_with_its_form(string path)
        {
            // Db.Scalar answers as text, so a count of "0" means no menu entry of application 22
            // points at this path and the screen cannot be reached from the menu.
            Assert.NotEqual("0", Db.Scalar("select count(*) from sm_application_menu_t where application_id = 22 and menu_url = :U", new OracleParameter("U", path)));
            string html = Host.OpenPage(Host.PageClient(Hcm), path);
            // data-screen marks a screen container, the same marker Save splits a page on, so a
            // page without it could not be saved through Save either.
            Assert.Contains("data-screen", html);
            // At least one input, select or textarea with a name attribute, which is how Save
            // finds a column's field.
            Assert.Matches("<(input|select|textarea)[^>]+name=", html);
            // A data-route or data-source attribute whose value starts with api/ shows that the
            // form is wired to a server route.
            Assert.Matches("data-(route|source)=\"api/", html);
        }

        /// <summary>
        /// Eight hex characters of a fresh Guid, e.g. "3f9a0c1b". Appended to names and numbers so
        /// that rows from separate runs don't trip each other's duplicate-name checks and the
        /// cleanups can find a row by exact value.
        /// </summary>
        static string Unique() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

        static string Json(object o) { return Newtonsoft.Json.JsonConvert.SerializeObject(o); }

        /// <summary>
        /// Blocks on .Result so that every test stays synchronous.
        /// </summary>
        static string Send(HttpClient http, HttpMethod method, string route, string json = null)
        {
            var request = new HttpRequestMessage(method, route);
            // Only a call with a body gets content; Get passes null and so sends none.
            if (json != null) request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            var r = http.SendAsync(request).Result;
            string body = r.Content.ReadAsStringAsync().Result;
            // Both 200 and 400 count as answered, so a test can assert on the message of a refused
            // save. Any other status fails the test, with the route, the numeric code and the body
            // in the failure text.
            Assert.True(r.StatusCode == HttpStatusCode.OK || r.StatusCode == HttpStatusCode.BadRequest, route + " answered " + (int)r.StatusCode + ": " + body);
            return body;
        }

        static string Post(HttpClient http, string route, object body) { return Send(http, HttpMethod.Post, route, Json(body)); }

        static string Get(HttpClient http, string route) { return Send(http, HttpMethod.Get, route); }

        /// <summary>
        /// A screen's generic save or update (api/DB/SaveDataSecure, UpdateDataSecure) as the screen sends it: the
        /// hidden fields the page carries (encrypted table and child class, serial, checks) of its first screen
        /// holding the first column, the given columns (each a field of that screen), and extras (custom_field1, ExtraClause).
        /// </summary>
        internal static string Save(HttpClient http, string page, string route, string[] columns, Dictionary<string, string> extra = null)
        {
            string html = Host.OpenPage(http, page);
            // A column is a "Name=Value" string, and the name is the text before the first '='.
            // For example, "ORG_ID=1" gives ORG_ID.
            string first = columns[0].Split('=')[0];
            // The split gives the page text before the first screen, then one chunk per screen.
            // The first chunk holding a field of that name followed by data-column is taken, so on
            // a page with several screens the column placed first decides which screen is saved.
            // If no chunk matches, First throws and the test fails.
            string screen = Regex.Split(html, "<div data-screen").First(s => s.Contains("name=\"" + first + "\" data-column"));
            // Every column has to be a field of that same screen, so a column from another screen
            // fails here instead of being posted.
            foreach (var c in columns) Assert.Contains("name=\"" + c.Split('=')[0] + "\" data-column", screen);
            var body = new Dictionary<string, object>();
            // Copies only the listed hidden fields of the chosen screen, HTML-decoded, into the
            // body. The pattern needs the attributes in the order type, name, value. A name that
            // appears twice in the chunk keeps its last value.
            foreach (Match m in Regex.Matches(screen, "<input type=\"hidden\" name=\"(TableName|child_class|snofield|duplicate_name_field|mandatory_check|container_id|datefields)\" value=\"([^\"]*)\""))
                body[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // Names and values keep the order of the column array, so position i of Columns pairs
            // with position i of Values.
            body["Columns"] = columns.Select(c => c.Split('=')[0]).ToArray();
            // A value is everything after the first '=', so "DATETO=" sends an empty string and
            // "A=b=c" sends "b=c".
            body["Values"] = columns.Select(c => c.Substring(c.IndexOf('=') + 1)).ToArray();
            // Extras go in last, so they replace a hidden field that has the same name.
            if (extra != null) foreach (var e in extra) body[e.Key] = e.Value;
            // The answer has to parse as a JSON object, and only its message field is returned,
            // e.g. "Record Saved Successfully".
            return (string)JObject.Parse(Post(http, route, body))["message"];
        }

        /// <summary>
        /// Saves a new employee with fixed test values; the empty EmployeeID asks for a new row.
        /// The official email is built from the number, and by default the national identifier is
        /// empty. Returns the save message rather than the id, and queues no delete, so callers use
        /// MadeEmployee or call RemoveEmployee themselves.
        /// </summary>
        internal static string NewEmployee(HttpClient http, string number, string first, string cnic = "")
        {
            return Save(http, "HCM/Setups/EmployeeSetup.aspx", "api/DB/SaveDataSecure", new[] { "EmployeeID=", "ORG_ID=1", "EmployeeNumber=" + number,
                "FIRSTNAME=" + first, "LASTNAME=Tester", "OfficialEmail=" + number + "@example.com", "NationalIdentifier=" + cnic,
                "Gender=F", "BirthDate=01/02/1990", "DateOfJoining=01/01/2024", "EmployeeStatus=6065", "Active=Y" });
        }

        /// <summary>
        /// Looks the employee up by org 1 and number and returns the id as text. Callers convert it
        /// with Convert.ToInt32 where a route binds a number.
        /// </summary>
        internal static string EmployeeId(string number) { return Db.Scalar("select employeeid from employee where org_id = 1 and employeenumber = :N", new OracleParameter("N", number)); }

        /// <summary>
        /// The employee's assignment saved (or, with its id, updated) on EmployeeSetup's assignment part through the
        /// code's DBServiceChildEmployeeAssignment: the seeded position, a supervisor and a payroll calendar.
        /// </summary>
        internal static string Assign(HttpClient http, string number, string supervisor, int payroll, string assignment = "")
        {
            // An empty assignment id picks SaveDataSecure and a given id picks UpdateDataSecure.
            // The ExtraClause is sent in both cases, so a save carries "where AssignmentID= and
            // ORG_ID=1". AssignmentID comes first so that Save chooses the assignment screen, even
            // though EmployeeID and EmployeeNumber are also fields there.
            return Save(http, "HCM/Setups/EmployeeSetup.aspx", "api/DB/" + (assignment == "" ? "Save" : "Update") + "DataSecure", new[] { "AssignmentID=" + assignment,
                "ORG_ID=1", "EmployeeID=" + EmployeeId(number), "EmployeeNumber=" + number, "PositionID=1", "SupervisorNo=" + supervisor,
                "PayRollCalanderID=" + payroll, "DATEFROM=01/01/2024", "DATETO=" },
                new Dictionary<string, string> { { "ExtraClause", "where AssignmentID=" + assignment + " and ORG_ID=1" } });
        }

        /// <summary>Removes an employee made by a test, with its assignment and the attendance calendar its save laid out (by exact key).</summary>
        internal static void RemoveEmployee(string number)
        {
            // Attendance rows are found through the employee row's id, so they have to go while
            // the employee still exists. After them the assignments go, and the employee row goes
            // last.
            Db.Execute("delete from hr_employee_attendance_t where org_id = 1 and employee_id = (select employeeid from employee where org_id = 1 and employeenumber = :N)",
                new OracleParameter("N", number));
            Db.Execute("delete from assignments where org_id = 1 and employeenumber = :N", new OracleParameter("N", number));
            Db.Execute("delete from employee where org_id = 1 and employeenumber = :N", new OracleParameter("N", number));
        }

        /// <summary>
        /// Queues the delete before saving, so a save that writes the row but fails the assertion
        /// is still cleaned up. Both the delete and the id lookup go by name, which is why callers
        /// pass a Unique suffix. Classification 1 gives GrossElement=1 and any other value gives 0,
        /// e.g. the payroll test's tax element with classification 2.
        /// </summary>
        string NewElement(HttpClient http, string name, int classification)
        {
            undo.Then(() => Db.Execute("delete from payelements where org_id = 1 and elementname = :N", new OracleParameter("N", name)));
            Assert.Equal("Record Saved Successfully", Save(http, "HCM/Setups/ElementSetup.aspx", "api/DB/SaveDataSecure", new[] { "ElementID=", "ORG_ID=1",
                "ElementName=" + name, "ReportingName=" + name, "Classification=" + classification, "GrossElement=" + (classification == 1 ? 1 : 0),
                "RecurringElement=Y", "OverrideValue=Y", "ProcessingPeriority=1" }));
            return Db.Scalar("select elementid from payelements where org_id = 1 and elementname = :N", new OracleParameter("N", name));
        }

        /// <summary>An employee made on EmployeeSetup (NewEmployee), removed when the test ends.</summary>
        string MadeEmployee(HttpClient http, string number, string first, string cnic = "")
        {
            // Queued before the save, so the employee is removed even if the caller's assertion on
            // the message then fails.
            undo.Then(() => RemoveEmployee(number));
            return NewEmployee(http, number, first, cnic);
        }

        /// <summary>
        /// A payroll calendar of its own with an open and a future month (the payroll screens only run it); when the test ends it
        /// is removed with the element entries and run history on it.
        /// </summary>
        int NewPayroll(string name)
        {
            // The next calendar id is max + 1, e.g. 7 when the highest is 6; an empty table gives
            // 1 through coalesce.
            int cal = Convert.ToInt32(Db.Scalar("select coalesce(max(payrollcalanderid), 0) + 1 from payrollcalander"));
            // Queued before the inserts. It clears this calendar's element entries and run
            // history, which the tests add later, then its periods, then the calendar itself, so
            // children go before the parent.
            undo.Then(() =>
            {
                foreach (string t in new[] { "elemententriesdetail", "runpayrollhistory", "paytimeperiodsdates", "payrollcalander" })
                    Db.Execute("delete from " + t + " where org_id = 1 and payrollcalanderid = :C", new OracleParameter("C", cal));
            });
            // Period ids also start at max + 1. The two months below get P and P + 1, which
            // OpenPeriod and the close check rely on.
            int period = Convert.ToInt32(Db.Scalar("select coalesce(max(payperiodsdatesid), 0) + 1 from paytimeperiodsdates"));
            Db.Execute("insert into payrollcalander (org_id, payrollcalanderid, name) values (1, :C, :N)", new OracleParameter("C", cal), new OracleParameter("N", name));
            // Two rows from generate_series. m=1 gives period P, 1 to 31 January 2026, status
            // Open; m=2 gives P + 1, 1 to 28 February 2026, status Future. The end date is the
            // first of the month plus one month minus one day. Both periods start with run status
            // 0 and publish flag 0.
            Db.Execute("insert into paytimeperiodsdates (org_id, payperiodsdatesid, payrollcalanderid, periodname, periodnumber, periodtype, payrollrunstatus, " +
                "startdate, enddate, status, publishsalary) select 1, :P + m - 1, :C, 'Month ' || m, m, 1, 0, make_date(2026, m, 1), " +
                "(make_date(2026, m, 1) + interval '1 month' - interval '1 day')::date, case m when 1 then 'Open' else 'Future' end, 0 from generate_series(1, 2) m",
                new OracleParameter("P", period), new OracleParameter("C", cal));
            return cal;
        }

        /// <summary>
        /// Expects exactly one Open period for the calendar. Right after NewPayroll that is the
        /// January period P.
        /// </summary>
        static int OpenPeriod(int cal) { return Convert.ToInt32(Db.Scalar("select payperiodsdatesid from paytimeperiodsdates where payrollcalanderid = :C and status = 'Open'", new OracleParameter("C", cal))); }

        /// <summary>An employee is made on EmployeeSetup, listed, edited, and given two elements that its list shows.</summary>
        [Fact]
        public void Employee_is_created_with_two_elements_listed_and_edited()
        {
            var http = Host.PageClient(Hcm);
            string u = Unique(), number = "E" + u;
            // Made through MadeEmployee, so the employee and its attendance rows are removed when
            // the test ends.
            Assert.Equal("Record Saved Successfully", MadeEmployee(http, number, "Ann"));
            string id = EmployeeId(number);
            // The list route takes org and application as the text fields o and a, and the new
            // number has to be somewhere in its answer.
            Assert.Contains(number, Post(http, "api/EmployeeSetup/GetData", new { o = "1", a = "22" }));

            // The update sends only the key, org, number and name columns, plus an ExtraClause
            // that names the row by id and org.
            Assert.Equal("Record Updated Successfully", Save(http, "HCM/Setups/EmployeeSetup.aspx", "api/DB/UpdateDataSecure",
                new[] { "EmployeeID=" + id, "ORG_ID=1", "EmployeeNumber=" + number, "FIRSTNAME=Anna", "LASTNAME=Tester" },
                new Dictionary<string, string> { { "ExtraClause", "where EmployeeID=" + id + " and ORG_ID=1" } }));
            // With p1 set to the employee id, the first row of the answer is read as that
            // employee.
            var row = JArray.Parse(Post(http, "api/EmployeeSetup/GetData", new { o = "1", a = "22", p1 = id }))[0];
            Assert.Equal("Anna", (string)row["FIRSTNAME"]);

            // Element entries need a calendar and a period, so the test makes a calendar of its
            // own and uses its open January period.
            int cal = NewPayroll("Payroll " + u), period = OpenPeriod(cal);
            // Two classification-1 elements with the values 40000 and 5000, each entry ending at
            // the end of 2026. Every save answer has to contain the saved message.
            foreach (var e in new[] { Tuple.Create(NewElement(http, "Basic " + u, 1), 40000), Tuple.Create(NewElement(http, "Fuel " + u, 1), 5000) })
                Assert.Contains("Record Saved Successfully", Post(http, "api/EmployeeElements/Save", new { ORG_ID = 1, PayRollCalanderID = cal,
                    PayPeriodsDatesID = period, EmployeeID = Convert.ToInt32(id), ElementID = Convert.ToInt32(e.Item1), ElementValue = e.Item2, EndDate = "31/12/2026" }));
            // The path carries org, application, employee, calendar and period in that order.
            var elements = JArray.Parse(Get(http, "api/EmployeeElements/1/22/" + id + "/" + cal + "/" + period + "/GetData"));
            // Values arrive as decimals and are cast to int, then paired with the name and sorted,
            // so the order the route returns rows in does not matter. Example: "Basic
            // 3f9a0c1b=40000".
            Assert.Equal(new[] { "Basic " + u + "=40000", "Fuel " + u + "=5000" },
                elements.Select(x => x["ELEMENTNAME"] + "=" + (int)(decimal)x["ELEMENTVALUE"]).OrderBy(x => x).ToArray());
        }

        /// <summary>An empty first name, a duplicate employee number and a duplicate element name get the code's own messages.</summary>
        [Fact]
        public void Empty_required_field_and_duplicate_names_show_the_codes_messages()
        {
            var http = Host.PageClient(Hcm);
            string u = Unique();
            // Refused with the label of the required field. Nothing is written, so the same number
            // is still free for the save that follows.
            Assert.Equal("Please Enter Value for: First Name", NewEmployee(http, "E" + u, ""));
            Assert.Equal("Record Saved Successfully", MadeEmployee(http, "E" + u, "Ann"));
            // The same number with a different first name is refused because of the number, and
            // the message quotes it.
            Assert.Equal("Employee number 'E" + u + "' already exist", NewEmployee(http, "E" + u, "Bob"));
            NewElement(http, "Basic " + u, 1);
            // The second name differs from the first only in letter case ("basic" against "Basic")
            // and has another reporting name, so the refusal shows that the name check ignores
            // case.
            Assert.Equal("Record Exists with Element Name. Please Enter Different Element Name.", Save(http, "HCM/Setups/ElementSetup.aspx",
                "api/DB/SaveDataSecure", new[] { "ElementID=", "ORG_ID=1", "ElementName=basic " + u, "ReportingName=Other " + u, "Classification=1" }));
        }

        /// <summary>
        /// The payroll of a period runs for two employees with an element set (ClosePeriod screen) and their salary
        /// slips show the amounts; the registers export; the run rolls back; published and closed, the next month opens.
        /// </summary>
        [Fact]
        public void Payroll_runs_for_two_employees_and_their_slips_show_the_amounts()
        {
            var http = Host.PageClient(Hcm);
            string u = Unique();
            int cal = NewPayroll("Payroll " + u), period = OpenPeriod(cal);
            // The basic element has classification 1 and the tax element classification 2. The
            // slips below count the first as gross and the second as deduction.
            string basic = NewElement(http, "Basic " + u, 1), tax = NewElement(http, "Tax " + u, 2);
            // custom_field1 carries the set's element ids joined by a comma, e.g. "41,42". The
            // cleanup below removes detail rows by set id as well as the header.
            Assert.Equal("Record Saved Successfully", Save(http, "HCM/Setups/ElementSetSetup.aspx", "api/DB/SaveDataSecure",
                new[] { "ElementSetID=", "ORG_ID=1", "ElementSetName=Set " + u, "Active=1" }, new Dictionary<string, string> { { "custom_field1", basic + "," + tax } }));
            // Found by its unique name alone. The cleanup deletes the detail rows before the
            // header.
            string set = Db.Scalar("select elementsetid from elementsetheader where elementsetname = :N", new OracleParameter("N", "Set " + u));
            undo.Then(() =>
            {
                foreach (string t in new[] { "elementsetdetail", "elementsetheader" })
                    Db.Execute("delete from " + t + " where org_id = 1 and elementsetid = :S", new OracleParameter("S", set));
            });
            // Two employees with a basic of 50000 and of 80000. Each also gets a tax entry of a
            // tenth, 5000 and 8000. Select is lazy, so ToList makes the employees here, once;
            // without it they would be made again on each enumeration.
            var employees = new[] { Tuple.Create("A" + u, 50000), Tuple.Create("B" + u, 80000) }.Select(e =>
            {
                MadeEmployee(http, e.Item1, "Pay");
                string id = EmployeeId(e.Item1);
                foreach (var el in new[] { Tuple.Create(basic, e.Item2), Tuple.Create(tax, e.Item2 / 10) })
                    Post(http, "api/EmployeeElements/Save", new { ORG_ID = 1, PayRollCalanderID = cal, PayPeriodsDatesID = period, EmployeeID = Convert.ToInt32(id),
                        ElementID = Convert.ToInt32(el.Item1), ElementValue = el.Item2, EndDate = "31/12/2026" });
                // Keeps the employee id with its basic, so the slip checks can work out the
                // amounts they expect.
                return Tuple.Create(id, e.Item2);
            }).ToList();

            // Runs the open period of the test's calendar with the element set, so only this
            // calendar's entries are involved.
            Assert.Contains("Payroll Run Successfully", Post(http, "api/Payroll/RunPayroll", new { OrgId = 1, PayrollCalanderID = cal, PaytimePeriodID = period, ElementSetID = Convert.ToInt32(set) }));
            foreach (var e in employees)
            {
                // The path gives org, employee id, calendar and period.
                var slip = JObject.Parse(Get(http, "api/SalarySlip/1/" + e.Item1 + "/" + cal + "/" + period + "/GetData"));
                // For the 80000 employee: gross 80000, deduction 8000, payable 72000. Integer
                // division is exact for both basics, so the casts compare whole numbers.
                Assert.Equal(e.Item2, (int)slip["TotalGrossSalary"]);
                Assert.Equal(e.Item2 / 10, (int)slip["TotalDeduction"]);
                Assert.Equal(e.Item2 - e.Item2 / 10, (int)slip["TotalPayable"]);
            }
            // Both registers come back as xlsx workbooks, which are zip packages and so start with
            // the bytes PK.
            Assert.StartsWith("PK", Get(http, "api/PayrollRegister/ExportToExcel?OrgId=1&ElementSetID=" + set + "&PayRollCalanderID=" + cal + "&PayPeriodsDatesID=" + period + "&EmployeeID=0"));
            Assert.StartsWith("PK", Get(http, "api/TaxRegister/ExportTaxRegister?OrgId=1&PayRollCalanderID=" + cal + "&PayPeriodsDatesID=" + period + "&EmployeeID=0"));

            // Rolls back this calendar's period. Afterwards no entry of the calendar may still
            // hold a pay value, which shows that the run's results are gone.
            Assert.Contains("Payroll Rollback Successfull", Get(http, "api/RollbackRunPayroll/Rollback?OrgId=1&ElementID=0&PayRollCalanderID=" + cal + "&PayPeriodsDatesID=" + period));
            Assert.Equal("0", Db.Scalar("select count(*) from elemententriesdetail where payrollcalanderid = :C and payvalue is not null", new OracleParameter("C", cal)));
            // With the run rolled back, the period cannot be closed, so closing depends on a run
            // existing for the current period.
            Assert.Contains("Run the payroll of the current period before closing it", Post(http, "api/Payroll/CloseCurrentPeriod", new { OrgId = 1, PayrollCalanderID = cal }));

            // Run again, publish, then close, in the order the close needs. These answers are not
            // asserted; the result is checked through the open period.
            Post(http, "api/Payroll/RunPayroll", new { OrgId = 1, PayrollCalanderID = cal, PaytimePeriodID = period, ElementSetID = Convert.ToInt32(set) });
            Post(http, "api/Payroll/PublishSalaryForCurrentPeriod", new { OrgId = 1, PayrollCalanderID = cal });
            Post(http, "api/Payroll/CloseCurrentPeriod", new { OrgId = 1, PayrollCalanderID = cal });
            // Closing moves Open from P to P + 1, the Future February period that NewPayroll laid
            // out.
            Assert.Equal(period + 1, OpenPeriod(cal));
            // The calendar's closed periods now include P.
            Assert.Contains("\"PAYPERIODSDATESID\":" + period, Get(http, "api/Payroll/GetClosedPeriod?o=1&pId=" + cal));
        }

        /// <summary>The signed-in user's own payroll (self-service): the admin's seeded employee record on payroll 1.</summary>
        [Fact]
        public void Self_service_finds_the_signed_in_users_payroll()
        {
            // Sends no parameters, so the route has to work out the payroll from the signed-in
            // user alone.
            var row = JArray.Parse(Get(Host.PageClient(Hcm), "api/SalarySlip/GetPayRollParams"))[0];
            // The row must name the admin's own employee record, which is found here by its
            // official email, on calendar 1.
            Assert.Equal(Db.Scalar("select employeeid from employee where org_id = 1 and officialemail = 'admin@example.com'"), row["EMPLOYEEID"].ToString());
            Assert.Equal("1", row["PAYROLLCALANDERID"].ToString());
        }

        /// <summary>
        /// BSR: a job opening marked BSR on JobOpening is listed by EmployeeSetup's GetBSR; an applicant to it, made an
        /// employee (by CNIC) and assigned to a payroll on EmployeeSetup, is that payroll's BSR employee (Payroll GetCheckingBSR).
        /// </summary>
        [Fact]
        public void Bsr_openings_and_the_payrolls_bsr_employees_are_listed()
        {
            var http = Host.PageClient(Hcm);
            // The CNIC is a fixed prefix plus the unique part. It links the applicant and the
            // employee, and it matches only this run's rows.
            string u = Unique(), cnic = "42101-" + u, candidate = null;
            // The calendar is removed through undo. The employee, the applicant and the opening
            // are removed in the finally block below, whether or not the checks pass.
            int cal = NewPayroll("Payroll " + u);
            try
            {
                Assert.Equal("Record Saved Successfully", Save(http, "JobOpening/JobOpening.aspx", "api/DB/SaveDataSecure", new[] { "ORG_ID=1", "JOB_OPENING_ID=",
                    "POSTING_TITLE=BSR " + u, "JOB_OPENING_STATUS=O", "NO_OF_APPLICATION=1", "IS_BSR=Y" }));
                string job = Db.Scalar("select job_opening_id from rec_job_opening_t where posting_title = :T", new OracleParameter("T", "BSR " + u));
                // The answer body is kept as the candidate id for the cleanup. If the call throws,
                // candidate stays null and that delete is skipped.
                candidate = Post(http, "api/JobOpeningSetup/SaveApplicantInfo", new { ORG_ID = "1", APPLIED_FOR = int.Parse(job), FIRSTNAME = "Bsr", LAST_NAME = "Applicant",
                    CNIC = cnic, DOB = "01/01/1990", CNIC_ISSUE_DATE = "01/01/2015", CNIC_EXPIRY_DATE = "01/01/2030", CANDIDATE_STATUS = "1", GENDER = "M" });
                // NewEmployee rather than MadeEmployee, because the finally block removes this
                // employee with RemoveEmployee, its assignment included.
                NewEmployee(http, "E" + u, "Bsr", cnic);
                // Empty supervisor, on the test's own calendar, so it is the only assignment that
                // calendar has.
                Assert.Equal("Record Saved Successfully", Assign(http, "E" + u, "", cal));

                Assert.Contains("\"POSTING_TITLE\":\"BSR " + u + "\"", Post(http, "api/EmployeeSetup/GetBSR", new { }));
                // Single requires exactly one BSR employee on the fresh calendar, and it has to be
                // this one.
                var bsr = JArray.Parse(Post(http, "api/Payroll/GetCheckingBSR", new { o = "1", p1 = cal.ToString() }));
                Assert.Equal("E" + u, (string)bsr.Single()["EMPLOYEENUMBER"]);
            }
            finally
            {
                RemoveEmployee("E" + u);
                if (candidate != null) Db.Execute("delete from applicant_screening_header_t where org_id = 1 and candidate_id = :C", new OracleParameter("C", candidate));
                Db.Execute("delete from rec_job_opening_t where posting_title = :T", new OracleParameter("T", "BSR " + u));
            }
        }

        /// <summary>
        /// Each case has exactly one column holding the {u} placeholder. The theory uses that
        /// column as the key for the row's delete, so a case with none, or with two, fails on
        /// Single.
        /// </summary>
        public static IEnumerable<object[]> SetupScreens()
        {
            // page, columns ({u}: a unique name), list route (POST body or GET), what the list shows, the table the save writes
            yield return new object[] { "HCM/Setups/AssetSetup.aspx", new[] { "ASSET_ID=", "ORG_ID=1", "ASSET_NAME=Laptop {u}" }, "POST api/CommonParamsHRMS/GetAssets", "Laptop {u}", "HR_ASSET_T" };
            // The same layout as the asset case: an empty id asks for a new row, and the unique
            // name is both the key and the text the list must show.
            yield return new object[] { "HCM/Setups/BenefitSetup.aspx", new[] { "BENEFIT_ID=", "ORG_ID=1", "BENEFIT_NAME=Car {u}" }, "POST api/CommonParamsHRMS/GetBenefits", "Car {u}", "HR_BENEFITS_T" };
            yield return new object[] { "HCM/AnnouncementAndMapping.aspx", new[] { "ANNOUNCEMENT_ID=", "ORG_ID=1", "APPLICATION_ID=22", "ANNOUNCEMENT_NAME=Picnic {u}",
                "DESCRIPTION=Friday", "DATE_FROM=01/01/2026", "DATE_TO=31/12/2026" }, "GET api/AnnouncementAndMapping/GetAnnouncement?o=1&a=22", "Picnic {u}", "ANNOUNCEMENT_T" };
            yield return new object[] { "HCM/Events.aspx", new[] { "EVENT_ID=", "ORG_ID=1", "APPLICATION_ID=22", "EMPLOYEE_ID=0", "EVENT_NAME=Town hall {u}",
                "DATE_FROM=01/01/2026", "DATE_TO=31/12/2026" }, "GET api/AnnouncementAndMapping/GetDataForEventTile?o=1&EmployeeID=0", "Town hall {u}", "MY_EVENTS_T" };
            // The unique value is the CNIC, an F plus the eight characters, e.g. "F3f9a0c1b", and
            // it is also what the list must show.
            yield return new object[] { "HCM/Setups/UploadFilerList.aspx", new[] { "UPLOAD_FILER_ID=", "ORG_ID=1", "PAYROLL_ID=1", "PAYROLL_PERIOD_ID=1", "CNIC=F{u}" },
                "POST api/EmployeeSetup/GetCustomQueryForUploadFiler", "F{u}", "UPLOAD_FILER_L_PAYLOAD_T" };
            // Saved inactive (ACTIVE=N), so this row does not collide with the one-active-template
            // check in the birthday greeting test.
            yield return new object[] { "HCM/Setups/BirthdayGreetingSetup.aspx", new[] { "EMAIL_ID=", "ORG_ID=1", "EMAIL_DESCRIPTION=Wish {u}", "EMAIL_SUBJECT=Happy birthday",
                "EMAIL_BODY=Many happy returns", "ACTIVE=N" }, "POST api/BirthdayGreeting/GetEmailHeader", "Wish {u}", "HR_DOB_EMAIL_TEMPLATE_HD_T" };
            // The list route is a GET with org and application in its path.
            yield return new object[] { "HCM/Setups/PolicyAndMapping.aspx", new[] { "POLICY_ATTACHMENT_ID=", "ORG_ID=1", "APPLICATION_ID=22", "POLICY_NAME=Policy {u}.pdf",
                "DATE_FROM=01/01/2026", "DATE_TO=31/12/2026" }, "GET api/EmployeeSetup/1/GetPolicyMappingData/22", "Policy {u}.pdf", "POLICY_ATTACHMENT_T" };
        }

        /// <summary>A setup screen's generic save, and its list route shows the new row.</summary>
        [Theory, MemberData(nameof(SetupScreens))]
        public void Setup_screen_saves_and_lists(string page, string[] columns, string list, string shows, string table)
        {
            var http = Host.PageClient(Hcm);
            string u = Unique();
            // Split only at the first '=', so "ASSET_NAME=Laptop 3f9a0c1b" gives the column
            // ASSET_NAME and the value "Laptop 3f9a0c1b". That pair keys the delete.
            string[] saved = columns.Single(c => c.Contains("{u}")).Replace("{u}", u).Split(new[] { '=' }, 2);
            // The table and the column come from the case data and are joined into the SQL, while
            // the value is bound. Queued before the save, so the row is removed even if the save's
            // assertion fails.
            undo.Then(() => Db.Execute("delete from " + table + " where ORG_ID = 1 and " + saved[0] + " = :V", new OracleParameter("V", saved[1])));
            Assert.Equal("Record Saved Successfully", Save(http, page, "api/DB/SaveDataSecure", columns.Select(c => c.Replace("{u}", u)).ToArray()));
            // The route is everything after the first space, so "GET api/X?o=1" gives "api/X?o=1".
            string route = list.Substring(list.IndexOf(' ') + 1);
            // An SQL entry runs on the database and joins its first column with commas. A GET
            // entry is sent as it is. Any other entry is posted with both o and OrgId set to org
            // 1, so a list route binding either name gets the org.
            string rows = list.StartsWith("SQL") ? string.Join(",", Db.Query(route).Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString()))
                : list.StartsWith("GET") ? Get(http, route) : Post(http, route, new { o = "1", OrgId = 1 });
            Assert.Contains(shows.Replace("{u}", u), rows);
        }

        /// <summary>The birthday greeting setup keeps one template active: a second active one is refused.</summary>
        [Fact]
        public void Birthday_greeting_setup_keeps_one_template_active()
        {
            var http = Host.PageClient(Hcm);
            string u = Unique();
            // The single like pattern, with a wildcard for the name part, removes both templates
            // of this run, A and B.
            undo.Then(() => Db.Execute("delete from HR_DOB_EMAIL_TEMPLATE_HD_T where ORG_ID = 1 and EMAIL_DESCRIPTION like :V", new OracleParameter("V", "Wish % " + u)));
            // Both saves are active (ACTIVE=Y) and differ only in the name part of the
            // description.
            Func<string, string> save = name => Save(http, "HCM/Setups/BirthdayGreetingSetup.aspx", "api/DB/SaveDataSecure", new[] { "EMAIL_ID=", "ORG_ID=1",
                "EMAIL_DESCRIPTION=Wish " + name + " " + u, "EMAIL_SUBJECT=Happy birthday", "EMAIL_BODY=Many happy returns", "ACTIVE=Y" });
            Assert.Equal("Record Saved Successfully", save("A"));
            // The first template is still active, so the second active one is refused with the
            // code's message.
            Assert.Equal("Only One Email can stay Active!", save("B"));
        }

        /// <summary>
        /// A leave policy saved on LeavePolicy closes the open one the day before it starts; deleting it there opens the
        /// latest remaining policy again, so the admin's leave balance lists the seed's annual leave as before.
        /// </summary>
        [Fact]
        public void Leave_policy_closes_the_open_one_and_its_delete_opens_it_again()
        {
            var http = Host.PageClient(Hcm);
            string page = "HCM/Setups/LeavePolicy.aspx", name = "Policy " + Unique();
            // Captures the policy that is open now (date_to null) before the save. The query
            // expects one such row, and the same parameter is reused for both checks on it.
            var open = new OracleParameter("P", Db.Scalar("select leave_policy_id from leave_policy where org_id = 1 and date_to is null"));
            // The new policy starts on 01/01/2026, so the open one should end the day before.
            Assert.Equal("Record Saved Successfully", Save(http, page, "api/DB/SaveDataSecure", new[] { "LEAVE_POLICY_ID=", "ORG_ID=1", "APPLICATION_ID=22",
                "POLICY_NAME=" + name, "DATE_FROM=01/01/2026" }));
            string id = Db.Scalar("select leave_policy_id from leave_policy where org_id = 1 and policy_name = :N", new OracleParameter("N", name));
            // The delete is in finally, so the seed's policy is reopened even when the date check
            // fails.
            try
            {
                Assert.Equal("31/12/2025", Db.Scalar("select to_char(date_to, 'dd/mm/yyyy') from leave_policy where leave_policy_id = :P", open));
            }
            finally
            {
                // The delete also goes through Save. LEAVE_POLICY_ID comes first to find the
                // screen, and the ExtraClause names the row.
                Assert.Equal("Record Deleted Successfully", Save(http, page, "api/DB/DeleteDataSecure", new[] { "LEAVE_POLICY_ID=" + id, "ORG_ID=1" },
                    new Dictionary<string, string> { { "ExtraClause", "where LEAVE_POLICY_ID=" + id + " and ORG_ID=1" } }));
            }
            // A null date_to reads back as an empty string here, so the old policy is open again.
            Assert.Equal("", Db.Scalar("select date_to from leave_policy where leave_policy_id = :P", open));
            // The balance route's body is taken from the leave request page, in the form that page
            // posts it (ClaimsAmlTests.Body), then parsed and sent back as JSON.
            var balance = JArray.Parse(Post(http, "api/LeaveCount/GetLeaveBalanceForCard",
                JObject.Parse(ClaimsAmlTests.Body(Host.OpenPage(http, "LeaveManagement/LeaveRequest.aspx"), "api/LeaveCount/GetLeaveBalanceForCard"))));
            // With only the seed's policy open, the admin's balance is one line, annual leave with
            // a count of 20.
            Assert.Equal("Annual Leave 20", string.Join(",", balance.Select(b => b["NAME"] + " " + b["LEAVE_COUNT"])));
        }

        /// <summary>
        /// End of employment and final settlement: the ended employee is offered for settlement, whose run tags it
        /// processed (with a quick pay) and whose rollback takes that back.
        /// </summary>
        [Fact]
        public void Employment_ends_and_its_final_settlement_runs_and_rolls_back()
        {
            var http = Host.PageClient(Hcm);
            string u = Unique();
            MadeEmployee(http, "E" + u, "Leaving");
            string id = EmployeeId("E" + u);
            // Queued after MadeEmployee's delete, so with the last-first order these settlement
            // and end-of-employment rows go before the employee.
            undo.Then(() =>
            {
                Db.Execute("delete from final_settlement_process_t where org_id = 1 and employee_id = :E", new OracleParameter("E", id));
                Db.Execute("delete from endemployment where org_id = 1 and employeeid = :E", new OracleParameter("E", id));
            });
            // The employee is ended with a notify date of 01/01/2026 and a last date of
            // 31/01/2026. The empty EndEmploymentID asks for a new row.
            Assert.Equal("Record Saved Successfully", Save(http, "HCM/Setups/EndEmployment.aspx", "api/DB/SaveDataSecure",
                new[] { "EndEmploymentID=", "ORG_ID=1", "EmployeeID=" + id, "NotifyDate=01/01/2026", "LastDate=31/01/2026" }));
            Assert.Contains("E" + u, Post(http, "api/EmployeeSetup/GetEmployeeEnd", new { o = "1" }));
            // The employee was made with status 6065, and saving the end of employment changes it
            // to 6066.
            Assert.Equal("6066", Db.Scalar("select employeestatus from employee where employeeid = :E", new OracleParameter("E", id)));

            // Saved untagged (N); the run below has to set the tag.
            Assert.Equal("Record Saved Successfully", Save(http, "HCM/Setups/FinalSettlementProcess.aspx", "api/DB/SaveDataSecure",
                new[] { "FINAL_SETTLMENT_ID=", "ORG_ID=1", "EMPLOYEE_ID=" + id, "NOTIFY_DATE=01/01/2026", "LAST_DATE=31/01/2026", "REMARKS=" + u, "FINAL_SETTLEMENT_TAG=N" }));
            // The settlement row is found by employee id, which is unique to this run.
            string fs = Db.Scalar("select final_settlment_id from final_settlement_process_t where employee_id = :E", new OracleParameter("E", id));
            // The settlement run needs a calendar and an open period, so they are made only now.
            int cal = NewPayroll("Payroll " + u), period = OpenPeriod(cal);
            // The same parameters serve the run and the rollback: o is org, p1 application, p2
            // calendar, p3 period, p4 employee, p5 "0" and p6 the settlement id.
            var run = new { o = "1", p1 = "22", p2 = cal.ToString(), p3 = period.ToString(), p4 = id, p5 = "0", p6 = fs };
            Post(http, "api/EmployeeSetup/RunFinalSettlementProcess", run);
            // After the run, the employee's end-of-employment record shows the settlement tagged
            // Y.
            Assert.Contains("\"FINAL_SETTLEMENT_TAG\":\"Y\"", Post(http, "api/EmployeeSetup/GetEndEmploymentFS", new { o = "1", p1 = "22", p2 = id }));
            Post(http, "api/EmployeeSetup/RunRollBackProcess", run);
            // After the rollback, the tag reads N again in the table.
            Assert.Equal("N", Db.Scalar("select final_settlement_tag from final_settlement_process_t where final_settlment_id = :F", new OracleParameter("F", fs)));
        }

        /// <summary>Element entries: quick pay of one employee, then purging the element empties the period of it.</summary>
        [Fact]
        public void Element_entries_quick_pay_and_purge()
        {
            var http = Host.PageClient(Hcm);
            string u = Unique();
            int cal = NewPayroll("Payroll " + u), period = OpenPeriod(cal);
            string element = NewElement(http, "Bonus " + u, 1);
            MadeEmployee(http, "E" + u, "Quick");
            string id = EmployeeId("E" + u);
            // A single entry of 1234 for the bonus element in the open period.
            Post(http, "api/EmployeeElements/Save", new { ORG_ID = 1, PayRollCalanderID = cal, PayPeriodsDatesID = period, EmployeeID = Convert.ToInt32(id),
                ElementID = Convert.ToInt32(element), ElementValue = 1234, EndDate = "31/12/2026" });
            // The path order is org, application, element, calendar, period, employee. The answer
            // is not checked; the pay value written is.
            Get(http, "api/ElementEntries/1/22/" + element + "/" + cal + "/" + period + "/" + id + "/RunQuickPay");
            // The pay value equals the 1234 that was entered.
            Assert.Contains("\"PAYVALUE\":1234", Get(http, "api/ElementEntries/1/22/" + element + "/" + cal + "/" + period + "/GetData"));
            // The purge takes its keys in the query string and posts an empty JSON object.
            Assert.Contains("Element Deleted Successfuly", Post(http, "api/PurgeElement/Delete?OrgId=1&ElementID=" + element + "&PayRollCalanderID=" + cal + "&PayPeriodsDatesID=" + period, new { }));
            // An empty JSON array: the period has no entries of the element left.
            Assert.Equal("[]", Get(http, "api/ElementEntries/1/22/" + element + "/" + cal + "/" + period + "/GetData"));
        }

        /// <summary>The bulk element upload of an employee with a processed and an unprocessed entry of the element in the period changes the unprocessed one only.</summary>
        [Fact]
        public void Bulk_element_upload_leaves_the_processed_entry()
        {
            int cal = NewPayroll("Payroll " + Unique()), period = OpenPeriod(cal);
            // Two consecutive detail ids, I = max + 1 and J = I + 1.
            string id = Db.Scalar("select coalesce(max(elemententriesdetailid), 0) + 1 from elemententriesdetail");
            // Written directly: a processed entry (flag 1, value 100) and an unprocessed one (flag
            // 0, value 200), both of element 1 for employee 1. Calendar and period are bound as
            // text.
            Db.Execute("insert into elemententriesdetail (org_id, elemententriesdetailid, payrollcalanderid, payperiodsdatesid, elementid, employeeid, elementvalue, processedflag) " +
                "values (1, :I, :C, :P, '1', '1', 100, 1), (1, :J, :C, :P, '1', '1', 200, 0)", new OracleParameter("I", Convert.ToInt32(id)),
                new OracleParameter("J", Convert.ToInt32(id) + 1), new OracleParameter("C", cal.ToString()), new OracleParameter("P", period.ToString()));
            byte[] book;
            // Builds a one-row workbook in memory with OfficeOpenXml. The headers go in row 1 and
            // the values in row 2, with 1-based cells. The row names the calendar, period, element
            // 1 and employee 1 by id and sets the value 300, leaving the name columns empty.
            using (var p = new OfficeOpenXml.ExcelPackage())
            {
                var s = p.Workbook.Worksheets.Add("Sheet1");
                object[] head = { "PayrollName", "PeriodName", "OldEmployeeNo", "EmployeeNumber", "EmployeeName", "ElementName", "PayRollCalanderID", "PayPeriodsDatesID",
                    "ElementID", "EmployeeID", "ElementValue", "OverrideValue", "EndDate", "Comments" }, row = { "", "", "", "", "", "", cal, period, 1, 1, 300, 0, "", "bulk" };
                for (int c = 0; c < head.Length; c++) { s.Cells[1, c + 1].Value = head[c]; s.Cells[2, c + 1].Value = row[c]; }
                book = p.GetAsByteArray();
            }
            // Sent as multipart, under the field name file with an .xlsx file name, through
            // Host.BearerClient.
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(book), "file", "bulk-elements.xlsx");
            Assert.Contains("Processed Successfully", Host.BearerClient().PostAsync("api/AssignBulkElements/UploadExcel?OrgId=1", form).Result.Content.ReadAsStringAsync().Result);
            // The rows are concatenated in flag order. "0:300|1:100" means the unprocessed entry
            // took the uploaded 300, the processed one kept 100, and no third row was added.
            Assert.Equal("0:300|1:100", Db.Scalar("select string_agg(processedflag || ':' || elementvalue, '|' order by processedflag) from elemententriesdetail where payrollcalanderid = :C",
                new OracleParameter("C", cal.ToString())));
        }

        /// <summary>The salary increment sheet of a payroll is a workbook; the position setup answers its list.</summary>
        [Fact]
        public void Salary_increment_sheet_and_position_list_answer()
        {
            var http = Host.PageClient(Hcm);
            // The increment sheet for calendar 1 is an xlsx workbook, whose zip bytes start with
            // PK.
            Assert.StartsWith("PK", Get(http, "api/SalaryIncrement/ExportToExcel?OrgId=1&AppId=22&PayRollCalanderID=1"));
            // The answer is a JSON array for org 1.
            Assert.StartsWith("[", Get(http, "api/PositionSetup/GetData/1"));
        }

        /// <summary>
        /// Each case gives the save route, a JSON body in which exactly one value holds {u}, the
        /// list route with its verb, and the table. The property holding {u} is also used as the
        /// delete's column, so its JSON name has to be a column of that table.
        /// </summary>
        public static IEnumerable<object[]> OnBoardingSetups()
        {
            yield return new object[] { "api/FormType/Save", "{\"FORM_TYPE_DESC\":\"Type {u}\",\"ACTIVE\":1}", "POST api/FormType/GetDataAll", "FORM_TYPE_SETUP_T" };
            yield return new object[] { "api/FormGroup/Save", "{\"GROUP_DESC\":\"Group {u}\",\"ACTIVE\":\"Y\"}", "POST api/FormGroup/GetDataAll", "FORM_GROUP_T" };
            yield return new object[] { "api/TaskSetup/Save", "{\"TASK_DESC\":\"Task {u}\",\"ACTIVE\":\"Y\"}", "POST api/TaskSetup/GetDataAll", "TASK_SETUP_T" };
            yield return new object[] { "api/MessageSetup/Save", "{\"MESSAGE_TYPE_ID\":1,\"MESSAGE_TITLE\":\"Message {u}\",\"MESSAGE_TEXT\":\"Hello\",\"MESSAGE_START_DATE\":\"01/01/2026\",\"MESSAGE_END_DATE\":\"31/12/2026\"}", "POST api/MessageSetup/GetDataAll", "MESSAGE_SETUP_T" };
            yield return new object[] { "api/ColumnSetup/Save", "{\"COLUMN_DESC\":\"Column {u}\",\"COLUMN_TYPE\":\"T\",\"ACTIVE\":\"Y\"}", "GET api/ColumnSetup/GetDataAll", "COLUMN_SETUP_T" };
            yield return new object[] { "api/CustomTab/Save", "{\"TAB_DESC\":\"Tab {u}\",\"ACTIVE\":1}", "GET api/CustomTab/GetDataAll", "CUSTOM_TAB_T" };
            yield return new object[] { "api/AttachmentSetup/Save", "{\"ATTACHMENT_DESC\":\"Doc {u}\",\"ATTACHMENT_TEXT\":\"Read\",\"ACTIVE\":\"1\"}", "POST api/AttachmentSetup/GetData", "ATTACHMENTS_T" };
            yield return new object[] { "api/FormSetup/Save", "{\"FORM_DESC\":\"Form {u}\",\"DURATION_DAYS\":5,\"DISPLAY_ORDER\":1,\"FORM_TYPE_ID\":1,\"FORM_ENTRY_TYPE_ID\":\"1\",\"ACTIVE\":\"1\",\"FormGroups\":[]}", "POST api/FormSetup/GetDataAll", "FORM_SETUP_T" };
            yield return new object[] { "api/CustomForms/SaveCustomForm", "{\"FORM_DESC\":\"Custom {u}\",\"FORM_TYPE\":\"S\",\"ACTIVE\":\"Y\"}", "POST api/CustomForms/GetCustomForms", "CUSTOM_FORMS_SETUP_T" };
        }

        /// <summary>An OnBoarding setup (Controllers/OnBoarding) saves and its list shows it; a message's uploaded file is viewed only signed in.</summary>
        [Theory, MemberData(nameof(OnBoardingSetups))]
        public void OnBoarding_setup_saves_and_lists(string save, string json, string list, string table)
        {
            // The save, the list and the upload use Host.BearerClient. Only the file view below
            // uses the page client.
            var http = Host.BearerClient();
            string u = Unique();
            // Finds the one property whose value contains the unique text, e.g. TASK_DESC with
            // "Task 3f9a0c1b". Single fails if another value also contained it.
            var saved = JObject.Parse(json.Replace("{u}", u)).Properties().Single(p => p.Value.ToString().Contains(u));
            // Deletes by that property as the column, with no org filter. The table and column are
            // joined into the SQL, while the value is bound.
            undo.Then(() => Db.Execute("delete from " + table + " where " + saved.Name + " = :V", new OracleParameter("V", (string)saved.Value)));
            // The case's JSON is posted as written, not serialized again.
            Assert.Contains("Successfully", Send(http, HttpMethod.Post, save, json.Replace("{u}", u)));
            string route = list.Substring(list.IndexOf(' ') + 1);
            // Only the unique part has to appear in the list. POST lists get o and p1 set to "1".
            Assert.Contains(u, list.StartsWith("GET") ? Get(http, route) : Post(http, route, new { o = "1", p1 = "1" }));
            // Only the message setup goes on to the file check.
            if (table != "MESSAGE_SETUP_T") return;
            // a file uploaded to the message: viewed signed in (the screens' sign-in cookie), refused to a caller not signed in
            string id = Db.Scalar("select message_id from message_setup_t where message_title = :T", new OracleParameter("T", (string)saved.Value));
            // The upload is expected in a folder named Messages_ plus the id, under the configured
            // HCM_UPLOAD_PATH. The cleanup deletes that folder and everything in it if it exists.
            string folder = System.IO.Path.Combine(Db.Scalar("select config_value from sm_application_config_t where config_name = 'HCM_UPLOAD_PATH'"), "Messages_" + id);
            undo.Then(() => { if (System.IO.Directory.Exists(folder)) System.IO.Directory.Delete(folder, true); });
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("note " + u)), "file", "note.csv");
            // A small text file named note.csv is uploaded to the message with the bearer client.
            Assert.Contains("Uploaded Successfully", http.PostAsync("api/MessageSetup/" + id + "/Upload", form).Result.Content.ReadAsStringAsync().Result);
            // With the page client, the view returns the uploaded text as it was sent.
            Assert.Equal("note " + u, Get(Host.PageClient(Hcm), "api/MessageSetup/" + id + "/View?f=note.csv"));
            // A client with only the base address, and no sign-in, is answered 401 for the same
            // file.
            using (var anonymous = new HttpClient { BaseAddress = new Uri(Host.Url) })
                Assert.Equal(HttpStatusCode.Unauthorized, anonymous.GetAsync("api/MessageSetup/" + id + "/View?f=note.csv").Result.StatusCode);
        }
    }
}
