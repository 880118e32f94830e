/*
 * Drives the HR, recruitment and LMS screens of a running host over HTTP, signed in through
 * Host.PageClient, and checks both the answers and the database through Db. Most saves go through
 * Save, which reads a screen's hidden fields from its HTML and posts them with "NAME=value"
 * columns to api/DB/SaveDataSecure. SaveTable and a lambda in the plan test post the same route
 * for tables without a screen, encrypting the table name themselves. Tests register deletes in a
 * per-instance Cleanup through AtEnd and the Made* helpers, and Dispose runs them the last
 * registered first, so child rows go before the parent row their subqueries look up. The leave
 * request test instead cleans up in a finally block, by ids it only learns partway through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// HR screens (attendance, leave, loans, recruitment, candidates, competency templates, LMS) opened from the
    /// menu, and their jobs over HTTP, signed in as admin: generic saves through the screen's own hidden fields
    /// (encrypted table and child class), the area routes, and the code's own messages.
    /// A leave policy saved on LeavePolicy closes the open one that the leave balance reads: HcmTests and HrTests share a collection.
    /// </summary>
    [Collection("Leave policy")]
    public class HrTests : IDisposable
    {
        /// <summary>
        /// Application ids passed to Host.PageClient and matched against
        /// sm_application_menu_t.application_id. The same numbers for Rec and Lms also appear as
        /// the strings "16" and "28" in some route bodies below.
        /// </summary>
        const int Hcm = 22, Rec = 16, Lms = 28;

        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own Cleanup
        /// list and only its own deletes run in Dispose.
        /// </summary>
        readonly Cleanup undo = new Cleanup();

        /// <summary>Deletes the rows the test made, by their exact key, the last made first.</summary>
        public void Dispose()
        {
            // xUnit calls Dispose after every test, including failed ones, so deletes registered
            // before an assertion fails still run.
            undo.Run();
        }

        /// <summary>Runs the delete, with the value (a key or a unique name the test made) as :V, when the test ends.</summary>
        void AtEnd(string delete, string value)
        {
            // The value is bound when this is called, so only values known at that point can be
            // used. Ids learned later need their own registration after they are read, as the loan
            // test does.
            undo.Then(() => Db.Execute(delete, new OracleParameter("V", value)));
        }

        /// <summary>Removes, when the test ends, the course of the name with its modules, feedback, notes and team.</summary>
        void MadeCourse(string name)
        {
            // The course row is registered first, so it is deleted last. The subquery in each
            // child delete still finds the course by name when that child table is cleared.
            foreach (string t in new[] { "lms_course_t", "lms_course_module_main_t", "lms_course_module_t", "lms_course_feedback_t", "lms_course_note_t", "lms_course_team_t" })
                AtEnd("delete from " + t + " where org_id = 1 and course_id in (select course_id from lms_course_t where org_id = 1 and course_name = :V)", name);
        }

        /// <summary>Removes, when the test ends, the question of the text with its answers and course mapping.</summary>
        void MadeQuestion(string question)
        {
            // As with courses, the question row is registered first and so goes last, after the
            // answer and mapping rows that are found through it.
            foreach (string t in new[] { "lms_question_bank_t", "lms_question_bank_answer_t", "lms_question_bank_course_map_t" })
                AtEnd("delete from " + t + " where org_id = 1 and question_id in (select question_id from lms_question_bank_t where org_id = 1 and quest_description = :V)", question);
        }

        /// <summary>Removes, when the test ends, the job opening of the title and the screening, candidate and application of the CNIC.</summary>
        void MadeApplication(string title, string cnic)
        {
            // The job opening is registered first and so is deleted last. The rec_application
            // delete, registered last, runs first while the candidate and job rows its subqueries
            // need still exist.
            AtEnd("delete from rec_job_opening_t where org_id = 1 and posting_title = :V", title);
            AtEnd("delete from applicant_screening_header_t where org_id = 1 and cnic = :V", cnic);
            AtEnd("delete from candidate where org_id = 1 and cnic = :V", cnic);
            // rec_application.cand_name is compared with candidate_id cast to text, while job_name
            // is compared with job_opening_id directly. Two parameters are bound here because the
            // row is found by both the CNIC and the title.
            undo.Then(() => Db.Execute("delete from rec_application where org_id = 1 and cand_name in (select candidate_id::text from candidate where org_id = 1 and cnic = :C) " +
                "and job_name in (select job_opening_id from rec_job_opening_t where org_id = 1 and posting_title = :T)", new OracleParameter("C", cnic), new OracleParameter("T", title)));
        }

        /// <summary>Removes, when the test ends, the interview of the name with its interviewers and their assessments.</summary>
        void MadeInterview(string name)
        {
            // The interview row is registered first so it outlives the interviewer and assessment
            // deletes, which find their rows through its name.
            foreach (string t in new[] { "rec_interview_t", "rec_interviewer_t", "rec_cand_assessment_header_t", "rec_candidate_assessment_ans_t" })
                AtEnd("delete from " + t + " where org_id = 1 and interview_id in (select interview_id from rec_interview_t where org_id = 1 and interview_name = :V)", name);
        }

        /// <summary>
        /// Theory rows of (application id, screen path), one test case each: 18 screens under Hcm,
        /// 5 under Rec and 12 under Lms.
        /// </summary>
        public static IEnumerable<object[]> Pages()
        {
            foreach (var p in new[] { "AttendanceSetup/AttendanceRules.aspx", "AttendanceSetup/ShiftSetup.aspx", "AttendanceSetup/HolidaySetup.aspx",
                "AttendanceSetup/ExceptionSetup.aspx", "AttendanceSetup/HrView1.aspx", "LeaveManagement/LeaveType.aspx", "LeaveManagement/LeaveHierarchy.aspx",
                "LeaveManagement/AuthorityDelegation.aspx", "LeaveManagement/LeaveRequest.aspx", "LeaveManagement/Notifications.aspx",
                "LeaveManagement/NotificationDetails.aspx", "LeaveManagement/LeaveCount.aspx", "LeaveManagement/ManagerView.aspx",
                "LeaveManagement/AdminView.aspx", "LeaveManagement/UploadBulkAL.aspx", "LoanManagement/LoanRequest.aspx",
                "LoanManagement/LoanNotification.aspx", "CompetencyTemplate/CompetencyTemplate.aspx" })
                yield return new object[] { Hcm, p };
            foreach (var p in new[] { "JobOpening/JobOpening.aspx", "JobOpening/ApplyJobForm.aspx", "JobOpening/ViewJob.aspx",
                "Candidate/CandidateSetup.aspx", "Candidate/ApplicationScreeningSetup.aspx" })
                yield return new object[] { Rec, p };
            foreach (var p in new[] { "LMS/CourseSetup.aspx", "LMS/ModuleSetup.aspx", "LMS/CourseModuleSetup.aspx", "LMS/CourseNoteSetup.aspx",
                "LMS/CourseTeamSetup.aspx", "LMS/QustionBankSetup.aspx", "LMS/BulkCourseAssign.aspx", "LMS/CourseDashboardSetup.aspx",
                "LMS/Dashboard.aspx", "LMS/MyCourses.aspx", "LMS/LearnerCourseDashboard.aspx", "LMS/LMSReport.aspx" })
                yield return new object[] { Lms, p };
        }

        /// <summary>Each screen is in the application's menu and opens with its form: fields and a route to call.</summary>
        [Theory, MemberData(nameof(Pages))]
        public void Page_opens_from_the_menu_with_its_form(int app, string path)
        {
            // Db.Scalar gives the count as a string, so "0" means the path is not in that
            // application's menu. The path must match menu_url exactly.
            Assert.NotEqual("0", Db.Scalar("select count(*) from sm_application_menu_t where application_id = :A and menu_url = :U",
                new OracleParameter("A", app), new OracleParameter("U", path)));
            // Each case signs in afresh with the case's application chosen, under Host.SignInLock.
            string html = Host.OpenPage(Host.PageClient(app), path);
            // The three checks are only markers: a data-screen attribute, at least one named
            // input, select or textarea, and a data-route or data-source pointing under api/.
            Assert.Contains("data-screen", html);
            // The field check requires a name attribute inside the same tag.
            Assert.Matches("<(input|select|textarea)[^>]+name=", html);
            // The route check requires an api/ path in a data-route or data-source attribute.
            Assert.Matches("data-(route|source)=\"api/", html);
        }

        /// <summary>
        /// For example Unique("Leave") gives "Leave " followed by the first 8 hex digits of a new
        /// GUID. This keeps names apart across runs and lets cleanups delete by that exact name.
        /// </summary>
        static string Unique(string prefix) { return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// Serialised to a string up front, so Host.Post sends it unchanged instead of serialising
        /// it again.
        /// </summary>
        static string Json(object o) { return Newtonsoft.Json.JsonConvert.SerializeObject(o); }

        /// <summary>
        /// The generic save of a screen (api/DB/SaveDataSecure): its hidden fields (encrypted table, child class,
        /// serial, duplicate and mandatory checks) as the page carries them, and the given columns ("@Name=value": a
        /// member of the model instead, MappingValues* as a comma list).
        /// </summary>
        static string Save(HttpClient http, string page, params string[] columns)
        {
            // The screen is opened with the same signed-in client, so its hidden fields are the
            // ones the server renders for this user and application.
            string html = Host.OpenPage(http, page);
            var body = new Dictionary<string, object>();
            // The pattern needs type, name and value in exactly this order with nothing between
            // them. A hidden field laid out any other way is not picked up and is simply absent
            // from the body. Values are HTML-decoded because the page writes them
            // attribute-encoded.
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"(TableName|child_class|snofield|duplicate_name_field|mandatory_check|container_id|datefields)\" value=\"([^\"]*)\""))
                body[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // Sent as an empty array unless an "@MappingValues1=..." column replaces it below.
            body["MappingValues1"] = new string[0];
            foreach (var c in columns.Where(c => c.StartsWith("@")))
            {
                // The key is the text between "@" and the first "=", and the value is everything
                // after that "=". For example "@custom_field1=1" gives key custom_field1 and value
                // "1".
                string key = c.Substring(1, c.IndexOf('=') - 1), value = c.Substring(c.IndexOf('=') + 1);
                // A MappingValues* value becomes an array. For example "@MappingValues1=1,7" gives
                // ["1","7"]; any other "@" member stays a single string.
                body[key] = key.StartsWith("MappingValues") ? (object)value.Split(',') : value;
            }
            // The "@" entries are removed so that only real columns remain in Columns and Values.
            columns = columns.Where(c => !c.StartsWith("@")).ToArray();
            // Column names end at the first "=".
            body["Columns"] = columns.Select(c => c.Split('=')[0]).ToArray();
            // The value is everything after the first "=", so a value that itself contains "="
            // survives. "LEAVETYPE_ID=" gives an empty string, which is how the tests send the key
            // of a new record.
            body["Values"] = columns.Select(c => c.Substring(c.IndexOf('=') + 1)).ToArray();
            // The posted answer is returned whether it is 200 or 400. Callers look for the code's
            // message text in it.
            return Host.Post(http, "api/DB/SaveDataSecure", Json(body));
        }

        /// <summary>
        /// Reads the seeded admin's employee id by official email, as a string.
        /// </summary>
        static string AdminEmployee() { return Db.Scalar("select employeeid from employee where org_id = 1 and officialemail = 'admin@example.com'"); }

        /// <summary>A leave type is saved and listed; the same name again and an empty name get the code's messages.</summary>
        [Fact]
        public void Leave_type_is_saved_listed_and_checked()
        {
            // Hcm is the application whose menu holds the leave screens.
            var http = Host.PageClient(Hcm);
            string name = Unique("Leave");
            // Registered before the save, so the row is removed even if a later assertion fails.
            AtEnd("delete from lm_leavetype_t where org_id = 1 and name = :V", name);
            Assert.Contains("Record Saved Successfully", Save(http, "LeaveManagement/LeaveType.aspx", "ORG_ID=1", "LEAVETYPE_ID=", "NAME=" + name,
                "TYPE=CL", "APPLICABILITY=CY", "FREQUENCY=Y", "MIN_LEAVES=1", "MAX_LEAVES=10", "CONSECUTIVE=", "CONSECUTIVE_VALUES="));
            // The grid route takes the raw JSON string as its body, and o carries the organisation
            // as "1".
            Assert.Contains(name, Host.Post(http, "api/LeaveType/GetGridData", "{\"o\":\"1\"}"));
            // The same name upper-cased is expected to be reported as existing, with the message
            // echoing the upper-cased value. The duplicate check therefore has to match regardless
            // of case.
            Assert.Contains("Record Exists with Value: " + name.ToUpper(), Save(http, "LeaveManagement/LeaveType.aspx", "ORG_ID=1", "LEAVETYPE_ID=", "NAME=" + name.ToUpper()));
            // With NAME empty, the mandatory check answers with the field's label, "Leave Type
            // Name", rather than the column name.
            Assert.Contains("Please Enter Value for: Leave Type Name", Save(http, "LeaveManagement/LeaveType.aspx", "ORG_ID=1", "LEAVETYPE_ID=", "NAME=", "TYPE=CL"));
        }

        /// <summary>
        /// An employee made on EmployeeSetup, assigned there to payroll 1 under the seeded approver and then moved under
        /// the admin, takes leave of a new type with a one-level supervisor hierarchy and a yearly count: saved,
        /// submitted to the supervisor, approved by the supervisor's notification, and listed approved; the employee's own
        /// user (signed in with a token) sees the type in the leave balance of LeaveRequest, and after the approval the days taken.
        /// </summary>
        [Fact]
        public void Leave_request_of_a_new_employee_is_submitted_and_approved_by_the_supervisor()
        {
            // The admin's page client makes every setup save; only the balance reads go through
            // the employee's own client.
            var http = Host.PageClient(Hcm);
            // number is "E" plus 8 hex digits. It serves as the employee number, the username and
            // the local part of the test email. year is the current year, used as the leave count
            // year.
            string name = Unique("Leave"), number = "E" + Guid.NewGuid().ToString("N").Substring(0, 8), year = DateTime.Today.Year.ToString();
            // request and type start as null so the finally block skips the deletes keyed on them
            // when the test fails before they are read.
            string supervisor = AdminEmployee(), approver = Db.Scalar("select employeeid from employee where org_id = 1 and employeenumber = 'EMP-0002'"), request = null, type = null;
            // A try/finally is used instead of AtEnd because the request and type ids are only
            // known midway, and AtEnd binds its value at registration.
            try
            {
                // The employee is created through the HcmTests helper.
                Assert.Equal("Record Saved Successfully", HcmTests.NewEmployee(http, number, "Leaver"));
                // The first Assign call places the employee under the approver found by employee
                // number EMP-0002.
                Assert.Equal("Record Saved Successfully", HcmTests.Assign(http, number, approver, 1));
                // The assignment id is needed because the next Assign call updates that row
                // instead of adding one.
                string assignment = Db.Scalar("select assignmentid from assignments where org_id = 1 and employeenumber = :N", new OracleParameter("N", number));
                // Passing the assignment id updates the existing row, hence the "Updated" message,
                // and moves the employee under the admin.
                Assert.Equal("Record Updated Successfully", HcmTests.Assign(http, number, supervisor, 1, assignment));
                // emp is the new employee's internal id, used in all the leave rows below.
                string emp = HcmTests.EmployeeId(number);
                // A user login is created whose username is the employee number.
                Assert.Contains("Saved", Host.Post(http, "api/UserSetup/Save", Json(new { USERNAME = number, FIRST_NAME = "Leaver", LAST_NAME = "Tester", EMAIL = number + "@example.com", ACTIVE = "1" })));
                // Sets the password used just below. The answer is only checked to be 200 or 400
                // by Host.Post.
                Host.Post(http, "api/UserSetup/ResetPassword", Json(new { USERNAME = number, PASSWORD = "Leave@1234" }));
                // This client is signed in as the employee rather than the admin.
                var own = SecurityScreensTests.UserClient(number, "Leave@1234");
                // The body for the balance route is taken from the admin's LeaveRequest page by
                // ClaimsAmlTests.Body and then posted with the employee's client.
                string card = ClaimsAmlTests.Body(Host.OpenPage(http, "LeaveManagement/LeaveRequest.aspx"), "api/LeaveCount/GetLeaveBalanceForCard");
                // The lambda captures the variable type, which is read when the lambda runs, so it
                // must be called only after type is set. Single throws if the balance holds no row
                // for the type or more than one.
                Func<string, decimal> balance = column => (decimal)Newtonsoft.Json.Linq.JArray.Parse(Host.Post(own, "api/LeaveCount/GetLeaveBalanceForCard", card)).Single(b => b["LEAVE_TYPE"].ToString() == type)[column];
                Func<decimal> availed = () => balance("AVAILED");

                // The leave type save is not asserted here; the leave type test checks it.
                Save(http, "LeaveManagement/LeaveType.aspx", "ORG_ID=1", "LEAVETYPE_ID=", "NAME=" + name, "TYPE=CL", "APPLICABILITY=CY", "FREQUENCY=Y", "MAX_LEAVES=10");
                // The lookup is by the unique name only, which yields the new type's id.
                type = Db.Scalar("select leavetype_id from lm_leavetype_t where name = :N", new OracleParameter("N", name));
                Assert.Contains("Record Saved Successfully", Save(http, "LeaveManagement/LeaveHierarchy.aspx", "ORG_ID=1", "HIERARCHY_ID=",
                    "HIERARCHY_MODE=Leave_Hierarchy", "LEAVE_TYPE=" + type, "HIERARCHY_SEQUENCE=1", "HIERARCHY_TYPE=SL", "H_LEVEL=1"));
                // Grants the employee 10 days of the new type for this year; this is the starting
                // ACCUMULATED_AL checked below.
                Assert.Contains("Record Saved Successfully", Save(http, "LeaveManagement/LeaveCount.aspx", "ORG_ID=1", "LEAVECOUNT_ID=",
                    "EMPLOYEE_ID=" + emp, "LEAVE_TYPE=" + type, "LEAVE_YEAR=" + year, "LEAVE_COUNT=10"));
                // the type in the open leave policy (no screen maps one)
                Db.Execute("insert into leave_policy_mapping_t (org_id, leave_policy_id, leave_type, leave_count) select 1, leave_policy_id, :T, 10 from leave_policy " +
                    "where org_id = 1 and date_to is null", new OracleParameter("T", type));
                // Start is today and end is tomorrow, in the dd/MM/yyyy format the saves use.
                // DURATION=2 counts both days.
                string start = DateTime.Today.ToString("dd/MM/yyyy"), end = DateTime.Today.AddDays(1).ToString("dd/MM/yyyy");
                Assert.Contains("Record Saved Successfully", Save(http, "LeaveManagement/LeaveRequest.aspx", "ORG_ID=1", "LEAV_REQ_ID=", "EMPLOYEE_ID=" + emp,
                    "ABS_STATUS=O", "ABS_TYPE=" + type, "START_DATE=" + start, "END_DATE=" + end, "DURATION=2", "ABS_REASON=PER"));
                // abs_type is the new type, so exactly this request's row matches.
                request = Db.Scalar("select leav_req_id from leave_request_t where abs_type = :T", new OracleParameter("T", type));
                // Submitting routes the request to the one-level supervisor hierarchy saved above.
                Assert.Contains("Success", Host.Post(http, "api/LeaveRequest/SubmitCustomData", Json(new { ORG_ID = "1", LEAV_REQ_ID = request, EMPLOYEE_ID = emp,
                    ABS_TYPE = type, START_DATE = start, END_DATE = end, DURATION = "2" })));

                // Before approval nothing is availed and the full 10 days are accumulated.
                Assert.Equal(0m, availed());
                Assert.Equal(10m, balance("ACCUMULATED_AL"));
                // Lists the supervisor's notifications (p1), among which the submitted request
                // must be.
                var notes = Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/Notifications/GetGridData", Json(new { o = "1", p1 = supervisor })));
                // Picks the action (ACT) notification of this request; its status must still be PA
                // before the supervisor acts.
                var note = notes.First(n => n["APPLC_ID"].ToString() == request && n["NOTF_TYPEID"].ToString() == "ACT");
                Assert.Equal("PA", note["APPROV_STATUS"].ToString());
                // The supervisor's approval, with the fields the notification screen sends for a
                // leave request.
                Assert.Contains("Success", Host.Post(http, "api/Notifications/SubmitCustomData", Json(new { ORG_ID = "1", NOTIFICATION_ID = note["NOTIFICATION_ID"].ToString(),
                    APPLC_ID = request, APP_TYPE = "Leave Request", NOTF_TYPEID = "ACT", FROM_EMPLOYEEID = emp, TO_EMPLOYEEID = supervisor, ABSENCE_TYPE_ID = type,
                    ABSENCE_TYPE = type, CURRENT_SEQUENCE = 1, START_DATE = start, END_DATE = end, REMARKS = "ok" })));
                // The notification's details must now describe the approval as Approved.
                Assert.Contains("\"APRVL_STATUS_DESC\":\"Approved\"", Host.Post(http, "api/Notifications/GetNotificationDetails", Json(new { o = "1",
                    p1 = note["NOTIFICATION_ID"].ToString(), p2 = "ACT", p3 = request, p4 = "Leave Request" })));
                // Reads the employee's leave requests to check the stored approval status.
                var requests = Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/LeaveCount/GetLeaveRequestData", Json(new { o = "1", p1 = emp })));
                Assert.Equal("APRV", requests.First(r => r["LEAV_REQ_ID"].ToString() == request)["APROVAL_STATUS"].ToString());
                // Approval moves the 2 requested days into AVAILED.
                Assert.Equal(2m, availed());
                // The accumulated balance drops by the same amount: 10 - 2 = 8.
                Assert.Equal(8m, balance("ACCUMULATED_AL"));
            }
            finally
            {
                // Rows that refer to the request go first and the request row last.
                foreach (var sql in new[] { "delete from lm_notifications_t where app_type = 'Leave Request' and applc_id = :K", "delete from employee_level_supervisors_t where hierarchy_mode = 'Leave' and leave_request_id = :K",
                    "delete from leave_request_t where leav_req_id = :K" })
                    if (request != null) Db.Execute(sql, new OracleParameter("K", request));
                // The type's count, hierarchy and policy mapping rows are removed before the type
                // itself.
                foreach (var sql in new[] { "delete from lm_leavecount_t where leave_type = :K", "delete from lm_hierarchy_t where leave_type = :K", "delete from leave_policy_mapping_t where leave_type = :K",
                    "delete from lm_leavetype_t where leavetype_id = :K" })
                    if (type != null) Db.Execute(sql, new OracleParameter("K", type));
                // These run unconditionally because the username is known from the start.
                foreach (var sql in new[] { "delete from sm_user_login_hist_t where username = :K", "delete from sm_user_pass_change_hist_t where username = :K", "delete from sm_users_t where username = :K" })
                    Db.Execute(sql, new OracleParameter("K", number));
                // Email rows sent to or copied to the test address are removed.
                foreach (var sql in new[] { "delete from email_messages_t where toemail = :K or email_cc = :K", "delete from email where toemail = :K or email_cc = :K" })
                    Db.Execute(sql, new OracleParameter("K", number + "@example.com"));
                // The employee is removed last, after every row that refers to it.
                HcmTests.RemoveEmployee(number);
            }
        }

        /// <summary>A course with a module and an item is published, assigned to the admin and shows on the learner's dashboard.</summary>
        [Fact]
        public void Course_is_set_up_assigned_and_on_the_learners_dashboard()
        {
            // Lms is the application whose menu holds the course screens.
            var http = Host.PageClient(Lms);
            string name = Unique("Course"), emp = AdminEmployee();
            // The cleanup is registered before the course exists; it finds the rows by the course
            // name.
            MadeCourse(name);
            // A public course whose end date is one year ahead.
            Assert.Contains("Record Saved Successfully", Save(http, "LMS/CourseSetup.aspx", "ORG_ID=1", "COURSE_ID=", "COURSE_CODE=T1", "COURSE_NAME=" + name,
                "DESCRIPTION=test", "COURSE_ACCESS_TYPE=PU", "SELF_ENROLL_ENABLE=N", "EXTENSION_ALLOWED=N", "COURSE_END_DATE=" + DateTime.Today.AddYears(1).ToString("dd/MM/yyyy")));
            // The id is read back by the unique name for the child saves.
            string course = Db.Scalar("select course_id from lms_course_t where course_name = :N", new OracleParameter("N", name));
            // Unlike the leave type, the duplicate message is checked with the name as given.
            Assert.Contains("Record Exists with Value: " + name, Save(http, "LMS/CourseSetup.aspx", "ORG_ID=1", "COURSE_ID=", "COURSE_NAME=" + name));
            // A module (main) of the course, which the item below belongs to.
            Assert.Contains("Record Saved Successfully", Save(http, "LMS/ModuleSetup.aspx", "ORG_ID=1", "MODULE_MAIN_ID=", "COURSE_ID=" + course,
                "MODULE_NAME=Introduction", "DISPLAY_ORDER=1", "MODULE_LOCK=U"));
            // The course is new, so it has exactly this one module.
            string module = Db.Scalar("select module_main_id from lms_course_module_main_t where course_id = :C", new OracleParameter("C", course));
            // An item of that module, with a duration of 10 and DURATION_TYPE M.
            Assert.Contains("Record Saved Successfully", Save(http, "LMS/CourseModuleSetup.aspx", "ORG_ID=1", "MODULE_ID=", "COURSE_ID=" + course,
                "MODULE_MAIN_ID=" + module, "MODULE_NAME=Video", "DURATION=10", "DURATION_TYPE=M", "MODULE_LOCK=U"));
            // Maps feedback to the course; p2 is sent as "1".
            Assert.Contains("Course Feedback saved", Host.Post(http, "api/CommonParamsLMS/SaveCourseMappedFeedback", Json(new { o = "1", p1 = course, p2 = "1" })));
            // Publishing comes after the module and item are in place.
            Assert.Contains("Course Published", Host.Post(http, "api/CommonParamsLMS/PublishCourse", Json(new { o = "1", p1 = course })));
            // Bulk assigns the course to the admin's employee id.
            Assert.Contains("Mapped", Host.Post(http, "api/CommonParamsLMS/BulkAssignCourse", Json(new { o = "1", p1 = course, p2 = emp })));

            // The three learner views of the admin must show the course and its module.
            Assert.Contains(name, Host.Post(http, "api/CommonParamsLMS/CustomQueryForMyCourses", Json(new { o = "1", p1 = emp })));
            Assert.Contains(name, Host.Post(http, "api/CommonParamsLMS/GetLearnerCourseDetail", Json(new { o = "1", p1 = course, p2 = emp })));
            Assert.Contains("Introduction", Host.Post(http, "api/CommonParamsLMS/GetAgentCourseModule", Json(new { o = "1", p1 = course, p2 = emp })));
        }

        /// <summary>A job opening is posted and listed; an application for it is saved, submitted and listed for screening; a second one is refused.</summary>
        [Fact]
        public void Job_is_posted_and_an_application_for_it_is_listed()
        {
            // Rec is the application whose menu holds the recruitment screens.
            var http = Host.PageClient(Rec);
            // The CNIC is 13 hex digits from a new GUID, unique per run.
            string title = Unique("Clerk"), cnic = Guid.NewGuid().ToString("N").Substring(0, 13);
            // Cleanup is registered for the job, the screening, the candidate and the application
            // by title and CNIC.
            MadeApplication(title, cnic);
            Assert.Contains("Record Saved Successfully", Save(http, "JobOpening/JobOpening.aspx", "ORG_ID=1", "JOB_OPENING_ID=", "POSTING_TITLE=" + title,
                "JOB_OPENING_STATUS=O", "NO_OF_APPLICATION=1", "PUBLISH_DATE=" + DateTime.Today.ToString("dd/MM/yyyy"), "TARGET_DATE=" + DateTime.Today.AddMonths(1).ToString("dd/MM/yyyy")));
            // The job list must show the new posting.
            Assert.Contains(title, Host.Post(http, "api/CommonParamsRecruitment/GetJobPosting", "{\"o\":\"1\"}"));
            // The id is read back by the unique title.
            string job = Db.Scalar("select job_opening_id from rec_job_opening_t where posting_title = :T", new OracleParameter("T", title));

            // The same object is posted twice; the second post must be refused as a repeat
            // application. APPLIED_FOR is sent as a number, parsed from the id string.
            var application = new { ORG_ID = "1", APPLIED_FOR = int.Parse(job), FIRSTNAME = "Test", LAST_NAME = "Applicant", CNIC = cnic, DOB = "01/01/1990",
                CNIC_ISSUE_DATE = "01/01/2015", CNIC_EXPIRY_DATE = "01/01/2030", PERSNL_EMAIL = "applicant@example.com", CANDIDATE_STATUS = "1", GENDER = "M" };
            // The answer is the new candidate's id.
            string candidate = Host.Post(http, "api/JobOpeningSetup/SaveApplicantInfo", Json(application));
            // The id must be a positive integer with no leading zero, for example "42".
            Assert.Matches("^[1-9][0-9]*$", candidate);
            // p2 carries the candidate id from the save.
            Assert.Contains("Application Submitted", Host.Post(http, "api/JobOpeningSetup/SubmitApplication", Json(new { p1 = "1", p2 = candidate })));
            // A file of a type the code does not take is refused as the CV.
            var cv = new MultipartFormDataContent { { new StringContent("1"), "ORG_ID" }, { new StringContent("1"), "ATTACHMENT_TYPE" }, { new StringContent(candidate), "CANDIDATE_ID" } };
            // The file's content is only the title's bytes; the ".exe" name is what the check is
            // expected to refuse.
            cv.Add(new ByteArrayContent(Encoding.ASCII.GetBytes(title)), "File1", "cv.exe");
            // Posted directly, not through Host.Post, so the status code is not checked, only the
            // answer's text.
            Assert.Contains("are not allowed", http.PostAsync("api/JobOpeningSetup/SaveApplicantAttach", cv).Result.Content.ReadAsStringAsync().Result);
            // The screening grid is filtered to this job (p6) and must list the CNIC.
            Assert.Contains(cnic, Host.Post(http, "api/CandidateSetup/GetScreeningGrid", Json(new { o = "1", p2 = "16", p6 = job, p9 = "Y" })));
            // A second post of the same application is refused.
            Assert.Contains("Already applied for this job.", Host.Post(http, "api/JobOpeningSetup/SaveApplicantInfo", Json(application)));
        }

        /// <summary>A job is posted and a candidate applies and submits (the steps above); the application id is returned.</summary>
        string Apply(HttpClient http, string title, string cnic, out string job)
        {
            // Cleanup is registered first, so callers need not register anything for the job or
            // the application.
            MadeApplication(title, cnic);
            // Not asserted; the job test checks these steps.
            Save(http, "JobOpening/JobOpening.aspx", "ORG_ID=1", "JOB_OPENING_ID=", "POSTING_TITLE=" + title, "JOB_OPENING_STATUS=O", "NO_OF_APPLICATION=1",
                "PUBLISH_DATE=" + DateTime.Today.ToString("dd/MM/yyyy"), "TARGET_DATE=" + DateTime.Today.AddMonths(1).ToString("dd/MM/yyyy"));
            // job is returned through the out parameter for later filtering.
            job = Db.Scalar("select job_opening_id from rec_job_opening_t where posting_title = :T", new OracleParameter("T", title));
            string candidate = Host.Post(http, "api/JobOpeningSetup/SaveApplicantInfo", Json(new { ORG_ID = "1", APPLIED_FOR = int.Parse(job), FIRSTNAME = "Test",
                LAST_NAME = "Applicant", CNIC = cnic, DOB = "01/01/1990", CNIC_ISSUE_DATE = "01/01/2015", CNIC_EXPIRY_DATE = "01/01/2030",
                PERSNL_EMAIL = "applicant@example.com", CANDIDATE_STATUS = "1", GENDER = "M" }));
            // The answer is not checked beyond Host.Post's status check.
            Host.Post(http, "api/JobOpeningSetup/SubmitApplication", Json(new { p1 = "1", p2 = candidate }));
            return candidate;
        }

        /// <summary>The generic save of a recruitment table without a screen (its name encrypted as the screens carry it).</summary>
        static string SaveTable(HttpClient http, string table, string sno, params string[] cols)
        {
            // Only TableName, snofield and datefields are sent, with no child class or checks.
            // INTRVIEW_DATE is always named as the date field whatever the table. A null sno is
            // passed for tables saved without a serial field.
            return Host.Post(http, "api/DB/SaveDataSecure", Json(new Dictionary<string, object> {
                { "TableName", FenleRex.DordaTia.Utils.ZealEncryption.Encrypt(table) }, { "snofield", sno }, { "datefields", "INTRVIEW_DATE" },
                { "Columns", cols.Select(c => c.Split('=')[0]).ToArray() }, { "Values", cols.Select(c => c.Substring(c.IndexOf('=') + 1)).ToArray() } }));
        }

        /// <summary>An application is marked irrelevant on the screening, then relevant: it becomes a candidate, listed with its CNIC.</summary>
        [Fact]
        public void Application_is_marked_irrelevant_then_relevant()
        {
            // Rec is the recruitment application.
            var http = Host.PageClient(Rec);
            // job must be declared before Apply is called, which fills it through out.
            string cnic = Guid.NewGuid().ToString("N").Substring(0, 13), job, application = Apply(http, Unique("Typist"), cnic, out job);
            // The same screening filter is posted before and after each mark.
            var screening = Json(new { o = "1", p2 = "16", p6 = job, p9 = "Y" });
            // p1 is the application id that Apply returns.
            Assert.Contains("Candidate Marked Irrelevant Successfuly", Host.Post(http, "api/CandidateSetup/MarkCandidateIrrelevant", Json(new { o = "1", p1 = application })));
            // The job is new and has one application, so Single holds; IS_VALID is "0" once marked
            // irrelevant.
            Assert.Equal("0", Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/CandidateSetup/GetScreeningGrid", screening)).Single()["IS_VALID"].ToString());
            // Marking it relevant again reverses the flag.
            Assert.Contains("Candidate Marked Relevant Successfuly", Host.Post(http, "api/CandidateSetup/MarkCandidateRelevant", Json(new { o = "1", p1 = application })));
            // IS_VALID is back to "1".
            Assert.Equal("1", Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/CandidateSetup/GetScreeningGrid", screening)).Single()["IS_VALID"].ToString());
            // Once relevant, the applicant appears in the candidate grid under its CNIC.
            Assert.Contains(cnic, Host.Post(http, "api/CandidateSetup/GetGridData", Json(new { o = "1", p2 = "16", p11 = "0" })));
        }

        /// <summary>An interview of a relevant candidate for the job is saved and listed with the job's title; the candidate's jobs list it.</summary>
        [Fact]
        public void Interview_is_saved_and_listed()
        {
            // Rec is the recruitment application.
            var http = Host.PageClient(Rec);
            string title = Unique("Driver"), cnic = Guid.NewGuid().ToString("N").Substring(0, 13), interview = Unique("Interview"), job;
            // The application is marked relevant so that a candidate row exists for the interview.
            Host.Post(http, "api/CandidateSetup/MarkCandidateRelevant", Json(new { o = "1", p1 = Apply(http, title, cnic, out job) }));
            // The candidate id is found by the unique CNIC.
            string candidate = Db.Scalar("select candidate_id from candidate where org_id = 1 and cnic = :C", new OracleParameter("C", cnic));
            // Registered after Apply's cleanup, so the interview rows are deleted before the
            // application, candidate and job.
            MadeInterview(interview);
            // CANDIDATE_NAME and POSTING_TITLE carry the candidate and job ids. The interview date
            // is a week ahead, in the field SaveTable declares as a date.
            Assert.Contains("Record Saved Successfully", SaveTable(http, "REC_INTERVIEW_T", "INTERVIEW_ID", "ORG_ID=1", "INTERVIEW_ID=", "INTERVIEW_NAME=" + interview,
                "CANDIDATE_NAME=" + candidate, "POSTING_TITLE=" + job, "INTRVIEW_DATE=" + DateTime.Today.AddDays(7).ToString("dd/MM/yyyy")));
            // Single picks the interview by its unique name.
            var row = Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/RecInterview/GetCustomGridData", "{\"o\":\"1\"}")).Single(r => r["INTERVIEW_NAME"].ToString() == interview);
            // The grid resolves the job id into its title as JOBNAME.
            Assert.Equal(title, row["JOBNAME"].ToString());
            // The candidate's job list must include the job.
            Assert.Contains(title, Host.Post(http, "api/RecInterview/GetJobPosting", Json(new { o = "1", p1 = candidate })));
        }

        /// <summary>
        /// An interviewer's assessment of the candidate is submitted: its answers and the submitted assessment are listed, and the
        /// admin's decision (hired) shows on the assessment dashboard.
        /// </summary>
        [Fact]
        public void Assessment_feedback_is_submitted_and_listed()
        {
            // Rec is the recruitment application.
            var http = Host.PageClient(Rec);
            string title = Unique("Guard"), cnic = Guid.NewGuid().ToString("N").Substring(0, 13), interview = Unique("Interview"), emp = AdminEmployee(), job;
            // The application is marked relevant so that a candidate row exists for the interview.
            Host.Post(http, "api/CandidateSetup/MarkCandidateRelevant", Json(new { o = "1", p1 = Apply(http, title, cnic, out job) }));
            // The candidate id is found by the unique CNIC.
            string candidate = Db.Scalar("select candidate_id from candidate where org_id = 1 and cnic = :C", new OracleParameter("C", cnic));
            MadeInterview(interview);
            // This interview save is setup only, with no date and no assertion.
            SaveTable(http, "REC_INTERVIEW_T", "INTERVIEW_ID", "ORG_ID=1", "INTERVIEW_ID=", "INTERVIEW_NAME=" + interview, "CANDIDATE_NAME=" + candidate, "POSTING_TITLE=" + job);
            // The interview id is read back by its unique name.
            string id = Db.Scalar("select interview_id from rec_interview_t where interview_name = :N", new OracleParameter("N", interview));
            // The admin is added as interviewer for assessment 1 and marked to fill it. A null sno
            // means no serial field is generated for this table.
            Assert.Contains("Record Saved Successfully", SaveTable(http, "REC_INTERVIEWER_T", null, "ORG_ID=1", "INTERVIEW_ID=" + id, "INTERVIEWER=" + emp,
                "ASSESSMENT_ID=1", "FILL_ASSESSMENT_TAG=Y"));
            // One answer to question 1, submitted (SUBMIT Y) with a comment.
            Assert.Contains("Feedback submitted Successfully", Host.Post(http, "api/AssessmentSetup/SaveFeedbackQuestionAnswer", Json(new { ORG_ID = "1", INTERVIEW_ID = id,
                CANDIDATE_ID = candidate, ASSESSMENT_ID = "1", INTERVIEWR_ID = emp, EXTRA_COMMENTS = "fit", SUBMIT = "Y", QuestionList = new[] { new { QUESTION_ID = 1, ANSWER = "Good" } } })));
            // p1 is the assessment id "1", then candidate, interviewer and interview.
            Assert.Contains("\"ANSWER\":\"Good\"", Host.Post(http, "api/AssessmentSetup/GetFeedbackAnswers", Json(new { o = "1", p1 = "1", p2 = candidate, p3 = emp, p4 = id })));
            // The submitted assessment must carry the comment sent above.
            Assert.Contains("\"EXTRA_COMMENTS\":\"fit\"", Host.Post(http, "api/AssessmentSetup/GetSubmittedCandidateAssessment", Json(new { o = "1", p1 = id })));
            // H is the decision code whose dashboard description is checked as "Hired".
            Assert.Contains("Decision Saved.", Host.Post(http, "api/AssessmentSetup/SaveAdminDecision", Json(new { ORG_ID = "1", INTERVIEW_ID = id, ADMIN_DECISION = "H" })));
            // The job is new and has one interview, so Single holds.
            var row = Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/AssessmentSetup/GetAssessmentDashboard", Json(new { o = "1", a = "16", p1 = job }))).Single();
            Assert.Equal("Hired", row["ADMIN_DECISION"].ToString());
            // The offer rate and job age are read for this job only.
            var rate = Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/AssessmentSetup/GetOfferRateAndJobAge", Json(new { o = "1" }))).Single(r => r["JOB_OPENING_ID"].ToString() == job);
            // Expects one offer for the job and an age of 0 for a job published the day of the
            // test, joined as "1|0".
            Assert.Equal("1|0", rate["OFFER_COUNT"] + "|" + rate["AGE"]);
        }

        /// <summary>A referral of someone for a job, by the admin, is saved and listed with its relation and the job's title; an upload without a file gets the code's message.</summary>
        [Fact]
        public void Referral_is_saved_and_listed()
        {
            // Rec is the recruitment application.
            var http = Host.PageClient(Rec);
            string title = Unique("Cook"), name = Unique("Referred"), job;
            // Apply is only used to post a job and register its cleanup; the application is not
            // used.
            Apply(http, title, Guid.NewGuid().ToString("N").Substring(0, 13), out job);
            // REFERRED_BY takes the admin's user id, not the employee id.
            string user = Db.Scalar("select userid from sm_users_t where username = 'admin'");
            // The referral is found by its unique first name.
            AtEnd("delete from rec_referal_t where org_id = 1 and first_name = :V", name);
            // FR is the relationship code whose description is checked below.
            Assert.Contains("Record Saved Successfully", SaveTable(http, "REC_REFERAL_T", null, "ORG_ID=1", "FIRST_NAME=" + name, "LAST_NAME=Person",
                "JOBPOSTING=" + job, "REFERRED_BY=" + user, "RELATIONSHIP=FR"));
            // Single picks the referral by its unique first name.
            var row = Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/ReferralSetup/GetCustomValues", "{\"o\":\"1\"}")).Single(r => r["FIRST_NAME"].ToString() == name);
            // The list resolves FR into the description "Friend" and the job id into its title.
            Assert.Equal("Friend", row["REFERRAL_RELATION_DESC"].ToString());
            Assert.Equal(title, row["JOB_TITLE_DESC"].ToString());
            // A multipart body with only a text field and no file part.
            var noFile = new MultipartFormDataContent();
            noFile.Add(new StringContent("1"), "x");
            // Read without a status check; only the message text is compared.
            Assert.Contains("No file selected. Please select a file to upload.", http.PostAsync("api/ReferralSetup/1/UploadAttachment", noFile).Result.Content.ReadAsStringAsync().Result);
        }
        /// <summary>Shift, exception and holiday are saved and listed; a second active attendance rule is refused with the code's message.</summary>
        [Fact]
        public void Attendance_setups_are_saved_and_listed()
        {
            // Hcm is the application whose menu holds the attendance screens.
            var http = Host.PageClient(Hcm);
            string shift = Unique("Shift"), exception = Unique("Late"), holiday = Unique("Holiday");
            // Each setup is cleaned up by its unique name.
            AtEnd("delete from att_shift_t where org_id = 1 and shift_name = :V", shift);
            AtEnd("delete from exception_t where org_id = 1 and exception_name = :V", exception);
            AtEnd("delete from holiday_t where org_id = 1 and holiday_name = :V", holiday);
            // A shift on duty from 9:00 to 17:00.
            Assert.Contains("Record Saved Successfully", Save(http, "AttendanceSetup/ShiftSetup.aspx", "ORG_ID=1", "SHIFT_ID=", "SHIFT_NAME=" + shift,
                "ON_DUTY_HR=9", "ON_DUTY_MN=0", "OFF_DUTY_HR=17", "OFF_DUTY_MN=0"));
            Assert.Contains(shift, Host.Post(http, "api/ShiftSetup/GetShifts", "{\"o\":\"1\"}"));
            // An exception with only its name.
            Assert.Contains("Record Saved Successfully", Save(http, "AttendanceSetup/ExceptionSetup.aspx", "ORG_ID=1", "EXCP_ID=", "EXCEPTION_NAME=" + exception));
            Assert.Contains(exception, Host.Post(http, "api/HRView/Exceptions", "{\"o\":\"1\"}"));
            // A holiday on a fixed future date, since HOLD_DATE is required.
            Assert.Contains("Record Saved Successfully", Save(http, "AttendanceSetup/HolidaySetup.aspx", "ORG_ID=1", "HOLIDAY_NAME=" + holiday, "HOLD_DATE=25/12/2030"));
            Assert.Contains(holiday, Host.Post(http, "api/HolidaySetup/GridData", "{\"o\":\"1\"}"));
            // an active rule refuses another: one saved here is the only active rule
            if (Save(http, "AttendanceSetup/AttendanceRules.aspx", "ORG_ID=1", "RULE_ID=", "WEEK_START_DAY=2", "IS_ACTIVE=Y", "WEEKEND_SET=", "WEEKEND_SET_VALUES=", "@MappingValues1=1,7")
                .Contains("Record Saved Successfully"))
                AtEnd("delete from att_rules_t where org_id = 1 and rule_id = :V", Db.Scalar("select rule_id from att_rules_t where org_id = 1 and is_active = 'Y'"));
            // Whichever branch ran, an active rule now exists, so an identical save must be
            // refused.
            Assert.Contains("Unable to save record because an Active Attendance Rule already exists.", Save(http, "AttendanceSetup/AttendanceRules.aspx",
                "ORG_ID=1", "RULE_ID=", "WEEK_START_DAY=2", "IS_ACTIVE=Y", "WEEKEND_SET=", "WEEKEND_SET_VALUES=", "@MappingValues1=1,7"));
            // The grid must show an active rule.
            Assert.Contains("\"IS_ACTIVE\":\"Y\"", Host.Post(http, "api/AttendanceRule/GridData", "{\"o\":\"1\"}"));
        }

        /// <summary>The admin's authority is delegated to the supervisor for some days and the delegation is listed.</summary>
        [Fact]
        public void Authority_delegation_is_saved_and_listed()
        {
            // Hcm is the leave application.
            var http = Host.PageClient(Hcm);
            // The delegate is the admin's supervisor from the admin's assignment.
            string emp = AdminEmployee(), supervisor = Db.Scalar("select supervisorno from assignments where org_id = 1 and employeeid = :E", new OracleParameter("E", emp));
            // A random day 100 to 4999 days ahead keeps this one-day delegation apart from those
            // of earlier runs.
            string from = DateTime.Today.AddDays(new Random().Next(100, 5000)).ToString("dd/MM/yyyy");
            // trunc and to_date with the same format match the row by day, whatever time part it
            // was stored with.
            undo.Then(() => Db.Execute("delete from lm_auth_del_t where org_id = 1 and from_emp = :E and to_emp = :S and trunc(from_date) = to_date(:D, 'DD/MM/YYYY')",
                new OracleParameter("E", emp), new OracleParameter("S", supervisor), new OracleParameter("D", from)));
            // FROM_DATE and TO_DATE are the same day.
            Assert.Contains("Record Saved Successfully", Save(http, "LeaveManagement/AuthorityDelegation.aspx", "ORG_ID=1", "FROM_EMP=" + emp, "TO_EMP=" + supervisor,
                "FROM_DATE=" + from, "TO_DATE=" + from));
            // The grid is expected to show FROM_DATE in the same dd/MM/yyyy form as posted.
            Assert.Contains("\"FROM_DATE\":\"" + from + "\"", Host.Post(http, "api/AuthorityDelegation/GetGridData", "{\"o\":\"1\"}"));
        }

        /// <summary>A candidate is saved and listed; a second candidate with the same CNIC gets the code's message.</summary>
        [Fact]
        public void Candidate_is_saved_listed_and_a_repeated_cnic_refused()
        {
            // Rec is the recruitment application.
            var http = Host.PageClient(Rec);
            string cnic = Guid.NewGuid().ToString("N").Substring(0, 13);
            // The candidate is cleaned up by its unique CNIC.
            AtEnd("delete from candidate where org_id = 1 and cnic = :V", cnic);
            Assert.Contains("Record Saved Successfully", Save(http, "Candidate/CandidateSetup.aspx", "ORG_ID=1", "CANDIDATE_ID=", "FIRSTNAME=Test", "LAST_NAME=Candidate",
                "CNIC=" + cnic, "DOB=01/01/1995", "GENDER=F", "CANDIDATE_STATUS=1", "PERSNL_EMAIL=candidate@example.com"));
            // The same candidate grid filter as the screening tests (p2 "16", p11 "0").
            Assert.Contains(cnic, Host.Post(http, "api/CandidateSetup/GetGridData", Json(new { o = "1", p2 = "16", p11 = "0" })));
            // A different first name with the same CNIC must be refused by the CNIC check.
            Assert.Contains("Candidate already exists with same CNIC", Save(http, "Candidate/CandidateSetup.aspx", "ORG_ID=1", "CANDIDATE_ID=", "FIRSTNAME=Other", "CNIC=" + cnic));
        }

        /// <summary>A competency template with a rating scale and a rate formula of the seed is saved and listed, also for plan setup.</summary>
        [Fact]
        public void Competency_template_is_saved_and_listed()
        {
            // Hcm is the application whose menu holds the competency screen.
            var http = Host.PageClient(Hcm);
            string name = Unique("Competency");
            AtEnd("delete from hr_competency_template_t where org_id = 1 and competency_name = :V", name);
            // Rating scale 1 and rate formula 1 are ids from the seed.
            Assert.Contains("Record Saved Successfully", Save(http, "CompetencyTemplate/CompetencyTemplate.aspx", "ORG_ID=1", "COMPETENCY_ID=", "COMPETENCY_NAME=" + name,
                "COMPETENCY_RATING_SCALE=1", "COMPETENCY_RATE_FORMULA=1", "COMPETENCY_STATUS=1"));
            // These two routes are GETs with the organisation in the query string.
            Assert.Contains(name, http.GetStringAsync("api/CompetencyTemplate/GetDataForTable?o=1").Result);
            Assert.Contains(name, http.GetStringAsync("api/PlanSetup/GetCompetencyTemplates?o=1").Result);
        }

        /// <summary>A question of the question bank, mapped to a course, is saved and listed with its type's description.</summary>
        [Fact]
        public void Question_bank_question_is_saved_and_listed()
        {
            // Lms is the application whose menu holds the question bank.
            var http = Host.PageClient(Lms);
            string question = Unique("Question");
            MadeQuestion(question);
            // "@custom_field1=1" is sent as a model member, not a column, and is the question's
            // course mapping.
            Assert.Contains("Record Saved Successfully", Save(http, "LMS/QustionBankSetup.aspx", "ORG_ID=1", "QUESTION_ID=", "QUEST_DESCRIPTION=" + question,
                "QUEST_TYPE=MCQ", "SCORE=1", "DISPLAY_ORDER=1", "ACTIVE=Y", "@custom_field1=1"));
            // a is "28", the Lms application id as a string.
            string list = Host.Post(http, "api/CommonParamsLMS/GetQuestionBank", Json(new { o = "1", a = "28" }));
            Assert.Contains(question, list);
            // MCQ is listed by its description "Multiple choice".
            Assert.Contains("Multiple choice", list);
        }

        /// <summary>A course gets a note and a team member; both are listed.</summary>
        [Fact]
        public void Course_note_and_team_member_are_saved_and_listed()
        {
            // Lms is the application whose menu holds the course screens.
            var http = Host.PageClient(Lms);
            string name = Unique("Course"), note = Unique("Note"), emp = AdminEmployee();
            MadeCourse(name);
            // A private course, saved as setup without an assertion.
            Save(http, "LMS/CourseSetup.aspx", "ORG_ID=1", "COURSE_ID=", "COURSE_CODE=T2", "COURSE_NAME=" + name, "COURSE_ACCESS_TYPE=PR");
            // The id is read back by the unique name for the child saves.
            string course = Db.Scalar("select course_id from lms_course_t where course_name = :N", new OracleParameter("N", name));
            // A note of the course.
            Assert.Contains("Record Saved Successfully", Save(http, "LMS/CourseNoteSetup.aspx", "ORG_ID=1", "NOTE_ID=", "COURSE_ID=" + course, "NOTE_TITLE=" + note, "NOTE_DESCRIPTION=read"));
            Assert.Contains(note, Host.Post(http, "api/CommonParamsLMS/GetCourseNotes", Json(new { o = "1", p1 = course })));
            // The admin is added to the team by employee id.
            Assert.Contains("Record Saved Successfully", Save(http, "LMS/CourseTeamSetup.aspx", "ORG_ID=1", "COURSE_ID=" + course, "PERSON_ID=" + emp,
                "JOINING_DATE=" + DateTime.Today.ToString("dd/MM/yyyy"), "IS_ADMIN=N", "MAX_QUIZ_ATTEMPTS=2"));
            // The team list is expected to show the seeded employee number EMP-0001 for the admin
            // added by id.
            Assert.Contains("EMP-0001", Host.Post(http, "api/CommonParamsLMS/CustomQueryCourseTeam", Json(new { o = "1", p1 = course })));
        }
        /// <summary>
        /// Performance templates and plans, saved through the generic save of their tables (the code's own encryption of
        /// the names): an objective template is listed; a plan is listed, mapped to the employees, published and then
        /// listed on the admin's own performance plan and self appraisal; the manager dashboard tells the admin has no subordinates; a
        /// plan whose appraisal ends before it starts gets the code's message.
        /// </summary>
        [Fact]
        public void Objective_template_and_plan_are_saved_and_listed()
        {
            var http = Host.PageClient(Hcm);
            // SaveTable's body plus a child class, sent as the encrypted full type name under
            // FenleRex.WelneLix.Services, or null when none is given. All five plan date columns
            // are declared as date fields.
            Func<string, string, string, string[], string> save = (table, child, sno, cols) => Host.Post(http, "api/DB/SaveDataSecure", Json(new Dictionary<string, object> {
                { "TableName", FenleRex.DordaTia.Utils.ZealEncryption.Encrypt(table) }, { "snofield", sno },
                { "datefields", "START_DATE,END_DATE,OBJECTIVE_SETTING_END_DATE,APPRAISAL_START_DATE,APPRAISAL_END_DATE" },
                { "child_class", child == null ? null : FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services." + child) },
                { "Columns", cols.Select(c => c.Split('=')[0]).ToArray() }, { "Values", cols.Select(c => c.Substring(c.IndexOf('=') + 1)).ToArray() } }));
            string objective = Unique("Objective"), plan = Unique("Plan"), year = DateTime.Today.Year.ToString();
            // The objective template is cleaned up by its unique name.
            AtEnd("delete from hr_objective_template_t where org_id = 1 and objective_name = :V", objective);
            // The plan row is registered first and deleted last, after the mapping rows found
            // through it.
            foreach (string t in new[] { "hr_plan_setup_t", "hr_employee_plan_mapping_t", "hr_plan_mapping_entries_t" })
                AtEnd("delete from " + t + " where org_id = 1 and plan_setup_id in (select plan_setup_id from hr_plan_setup_t where org_id = 1 and plan_name = :V)", plan);
            // Saved with no child class, using OBJECTIVE_ID as the serial field.
            Assert.Contains("Record Saved Successfully", save("HR_OBJECTIVE_TEMPLATE_T", null, "OBJECTIVE_ID", new[] { "ORG_ID=1", "OBJECTIVE_ID=",
                "OBJECTIVE_NAME=" + objective, "OBJECTIVE_RATING_SCALE=1", "OBJECTIVE_RATE_FORMULA=1", "OBJECTIVE_STATUS=1" }));
            // Unlike the other routes, this list is read without an organisation parameter.
            Assert.Contains(objective, http.GetStringAsync("api/ObjectiveTemplate/GetDataForTable").Result);

            string today = DateTime.Today.ToString("dd/MM/yyyy");
            // Shared by both plan saves: the plan runs from the first to the last day of this
            // year, and objective setting ends and appraisal starts today.
            var dates = new[] { "START_DATE=01/01/" + year, "END_DATE=31/12/" + year, "OBJECTIVE_SETTING_END_DATE=" + today, "APPRAISAL_START_DATE=" + today };
            // Competency and objective percentages are 40 and 60, adding up to 100. The appraisal
            // ends on the last day of the year, after its start today.
            Assert.Contains("Record Saved Successfully", save("HR_PLAN_SETUP_T", "DBServiceChildPlanSetup", "PLAN_SETUP_ID", new[] { "ORG_ID=1", "PLAN_SETUP_ID=",
                "PLAN_NAME=" + plan, "PLAN_YEAR=" + year, "PLAN_STATUS=O", "COMPETENCY_PERCENTAGE=40", "OBJECTIVE_PERCENTAGE=60", "WEIGHTAGE_TYPE=P",
                "APPRAISAL_END_DATE=31/12/" + year }.Concat(dates).ToArray()));
            Assert.Contains(plan, http.GetStringAsync("api/PlanMapping/GetPlans?o=1").Result);
            // The plan id is read back by its unique name.
            string planId = Db.Scalar("select plan_setup_id from hr_plan_setup_t where plan_name = :N", new OracleParameter("N", plan));
            // Maps the plan to employees through its child class; no serial field is named.
            Assert.Contains("Record Saved Successfully", save("HR_EMPLOYEE_PLAN_MAPPING_T", "DBServiceChildEmployeePlanMapping", null, new[] { "ORG_ID=1", "PLAN_SETUP_ID=" + planId }));
            // The organisation and plan id are in the path; the body is an empty JSON object.
            Assert.Contains("Plan published successfuly", Host.Post(http, "api/PlanMapping/PublishPlan/1/" + planId, "{}"));
            // Once published, the plan shows in both of the admin's own views.
            Assert.Contains(plan, http.GetStringAsync("api/MyPerformancePlan/GetPlanTemplates?o=1").Result);
            Assert.Contains(plan, http.GetStringAsync("api/SelfAppraisal/GetPlanTemplates?o=1").Result);
            // Read without a status check. The admin has no subordinates, so the dashboard answers
            // with this message instead of plans.
            Assert.Contains("Employee has no subordinates", http.GetAsync("api/PerformancePlanDashboard/GetPlans?o=1").Result.Content.ReadAsStringAsync().Result);
            // The appraisal starts today (from dates) but is sent to end yesterday, so the save is
            // refused with this message.
            Assert.Contains("Appraisal End date can not be earlier than Appraisal Start date.", save("HR_PLAN_SETUP_T", "DBServiceChildPlanSetup", "PLAN_SETUP_ID",
                new[] { "ORG_ID=1", "PLAN_SETUP_ID=", "PLAN_NAME=" + plan + " 2", "COMPETENCY_PERCENTAGE=40", "OBJECTIVE_PERCENTAGE=60",
                "APPRAISAL_END_DATE=" + DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy") }.Concat(dates).ToArray()));
            // a leave marked in organisation 2 is listed for organisation 2 only
            string marker = Unique("Leave"), leaveId = new Random().Next(900000000, 999999999).ToString();
            // Each delete becomes "delete from <table> where <column> = to_number(:V) and org_id =
            // 2". They run in reverse, so the marking goes first and the employee last.
            foreach (string t in new[] { "employee where employeeid", "lm_leavetype_t where leavetype_id", "leave_marking_t where leave_marking_id" })
                AtEnd("delete from " + t + " = to_number(:V) and org_id = 2", leaveId);
            // Inserted directly so that organisation 2 has an employee, a leave type and a
            // marking, all sharing the one id.
            Db.Execute("insert into employee (employeeid, org_id, employeenumber, firstname, lastname) values (:E, 2, :NO, :N, 'Marked')", new OracleParameter("E", leaveId), new OracleParameter("NO", leaveId), new OracleParameter("N", marker));
            Db.Execute("insert into lm_leavetype_t (org_id, leavetype_id, name) values (2, :E, 'Casual')", new OracleParameter("E", leaveId));
            Db.Execute("insert into leave_marking_t (org_id, leave_marking_id, employee_id, abs_type, duration, start_date, end_date) values (2, :M, :E, :T, 1, sysdate, sysdate)",
                new OracleParameter("M", leaveId), new OracleParameter("E", leaveId), new OracleParameter("T", leaveId));
            // Organisation 2 must list the marking by the employee's unique first name, and
            // organisation 1 must not.
            Assert.Contains(marker, http.GetStringAsync("api/PlanMapping/GetMarkLeaveData?o=2").Result);
            Assert.DoesNotContain(marker, http.GetStringAsync("api/PlanMapping/GetMarkLeaveData?o=1").Result);
        }
        /// <summary>A workbook of questions and their answers is added to the question bank (appended) and listed.</summary>
        [Fact]
        public void Bulk_questions_are_uploaded_to_the_question_bank()
        {
            // Lms is the LMS application.
            var http = Host.PageClient(Lms);
            string question = Unique("Bulk question");
            // The cleanup finds the question by its text, which the upload sets.
            MadeQuestion(question);
            byte[] workbook;
            // The workbook is built in memory with EPPlus and disposed once its bytes are taken.
            using (var package = new OfficeOpenXml.ExcelPackage())
            {
                var q = package.Workbook.Worksheets.Add("Question List");
                var a = package.Workbook.Worksheets.Add("Answer List");
                // Row 1 of each sheet holds the headers.
                string[] qh = { "Question Id", "Question", "Question Type", "Score", "Order", "Course" }, ah = { "Question Id", "Answer", "Is Correct" };
                for (int i = 0; i < qh.Length; i++) q.Cells[1, i + 1].Value = qh[i];
                for (int i = 0; i < ah.Length; i++) a.Cells[1, i + 1].Value = ah[i];
                // One question in row 2 with id "1", type MCQ, score 2 and order 1, and no course.
                q.Cells[2, 1].Value = "1"; q.Cells[2, 2].Value = question; q.Cells[2, 3].Value = "MCQ"; q.Cells[2, 4].Value = "2"; q.Cells[2, 5].Value = "1";
                // Two answers point to question "1" through the id column, one marked correct.
                a.Cells[2, 1].Value = "1"; a.Cells[2, 2].Value = "Yes"; a.Cells[2, 3].Value = "Y";
                a.Cells[3, 1].Value = "1"; a.Cells[3, 2].Value = "No"; a.Cells[3, 3].Value = "N";
                workbook = package.GetAsByteArray();
            }
            var form = new MultipartFormDataContent();
            // The part is named "file", with an .xlsx file name.
            form.Add(new ByteArrayContent(workbook), "file", "questions.xlsx");
            // Append=Y adds to the question bank for organisation 1.
            var r = http.PostAsync("api/BulkQuestion/UploadQuestionBank?OrgId=1&Append=Y", form).Result;
            // The upload's answer text is the failure message.
            Assert.True(r.StatusCode == HttpStatusCode.OK, r.Content.ReadAsStringAsync().Result);
            Assert.Contains(question, Host.Post(http, "api/CommonParamsLMS/GetQuestionBank", Json(new { o = "1", a = "28" })));
            // The question id is found by its unique text.
            string id = Db.Scalar("select question_id from lms_question_bank_t where quest_description = :Q", new OracleParameter("Q", question));
            // Both answer rows of the sheet must be stored for the question.
            Assert.Equal("2", Db.Scalar("select count(*) from lms_question_bank_answer_t where org_id = 1 and question_id = :I", new OracleParameter("I", id)));
        }
        /// <summary>The admin's loan request is saved, submitted to the supervisor (the seed's loan hierarchy), approved and listed as approved.</summary>
        [Fact]
        public void Loan_request_is_submitted_and_approved()
        {
            // Hcm is the application whose menu holds the loan screens.
            var http = Host.PageClient(Hcm);
            // The approver is the admin's supervisor from the admin's assignment.
            string emp = AdminEmployee(), supervisor = Db.Scalar("select supervisorno from assignments where org_id = 1 and employeeid = :E", new OracleParameter("E", emp));
            // The loan started six months ago and is paid back by yesterday.
            string start = DateTime.Today.AddMonths(-6).ToString("dd/MM/yyyy"), payBack = DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy");
            // 1000 in 5 installments gives the monthly 200 sent.
            Assert.Contains("Record Saved Successfully", Save(http, "LoanManagement/LoanRequest.aspx", "ORG_ID=1", "LOAN_REQ_ID=", "EMPLOYEE_ID=" + emp, "LOAN_TYPE=PL",
                "LOAN_REASON_TYPE=MED", "LOAN_AMOUNT=1000", "LOAN_INSTALLMENTS=5", "MONTHLY_INSTALLMENT=200", "LOAN_START_DATE=" + start, "PAY_BACK_DATE=" + payBack));
            // The cast makes max compare numbers, so "10" ranks above "9" and the newest loan's id
            // is read.
            string loan = Db.Scalar("select max(loan_req_id::numeric) from loan_request_t where org_id = 1 and employee_id = :E", new OracleParameter("E", emp));
            // Registered after the id is known. They run in reverse, so notifications and
            // supervisors go before the loan row.
            AtEnd("delete from loan_request_t where org_id = 1 and loan_req_id = :V", loan);
            AtEnd("delete from employee_level_supervisors_t where org_id = 1 and hierarchy_mode = 'Loan' and leave_request_id = :V", loan);
            AtEnd("delete from lm_notifications_t where org_id = 1 and app_type = 'Loan Request' and applc_id = :V", loan);
            // Submitted through the LeaveRequest controller's loan route.
            Assert.Contains("Success", Host.Post(http, "api/LeaveRequest/SubmitLoanRequestData", Json(new { ORG_ID = "1", LOAN_REQ_ID = loan, EMPLOYEE_ID = emp,
                LOAN_TYPE = "PL", LOAN_AMOUNT = "1000", LOAN_START_DATE = start, PAY_BACK_DATE = payBack })));
            // The action notification of this loan sent to the supervisor.
            string note = Db.Scalar("select notification_id from lm_notifications_t where app_type = 'Loan Request' and notf_typeid = 'ACT' and applc_id = :L and to_employeeid = :S",
                new OracleParameter("L", loan), new OracleParameter("S", supervisor));
            // Asserts the notification was found before it is used in the approval.
            Assert.NotNull(note);
            // The supervisor's approval of the loan.
            Assert.Contains("Success", Host.Post(http, "api/Notifications/ApproveLoanRequest", Json(new { ORG_ID = "1", NOTIFICATION_ID = note, APPLC_ID = loan,
                APP_TYPE = "Loan Request", NOTF_TYPEID = "ACT", FROM_EMPLOYEEID = emp, TO_EMPLOYEEID = supervisor, CURRENT_SEQUENCE = 1, START_DATE = start, END_DATE = payBack })));
            var loans = Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/CommonParamsHRMS/GetLoanRequestData", Json(new { o = "1", p1 = emp })));
            // The approved loan is listed with status APRV.
            Assert.Equal("APRV", loans.First(l => l["LOAN_REQ_ID"].ToString() == loan)["APROVAL_STATUS"].ToString());
        }
    }
}
