/*
 * Runs jobs over HTTP as admin and checks the rows that statements built from parameter lists
 * write, reading them straight from the database by fixed test keys. Made registers a clean-up
 * statement with the Cleanup before it runs its insert, so even a failing insert leaves its delete
 * queued. Dispose runs the queue after each test. Post and PostForm open a fresh bearer client per
 * call and fail the test on any non-200 answer, naming the route, status and body. Single asserts
 * that a query returns exactly one row. Keys built from 9808 (980801, 98081, 98082) are shared
 * across tests, so each clean-up is scoped to the test's table and key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// Statements that the code builds from a parameter list (DB.InsertRecord, DB.UpdateRecord, DB.GetInsertQueryFromParam:
    /// the column list is the parameters' names), outside the upload utility: each job run over HTTP as admin
    /// on rows the test makes itself (keys 9808...), and the row it writes read back by its key. Dispose deletes
    /// every row the test made or the job wrote, in reverse order.
    /// </summary>
    public class ParamStatementsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class per test, so each test gets its own clean-up
        /// list, and Dispose runs it once that test ends.
        /// </summary>
        readonly Cleanup undo = new Cleanup();

        public void Dispose()
        {
            undo.Run();
        }

        static OracleParameter P(string name, object value) { return new OracleParameter(name, value); }

        /// <summary>Runs a statement now and a clean-up statement on Dispose.</summary>
        void Made(string sql, string cleanup, params OracleParameter[] p)
        {
            // The clean-up is queued before the insert runs and copies each parameter's name and
            // value into a new OracleParameter. It therefore does not reuse the objects bound to
            // the insert command.
            undo.Then(() => Db.Execute(cleanup, p.Select(x => P(x.ParameterName, x.Value)).ToArray()));
            // A null statement queues only the clean-up. The tests use this for rows that the job
            // under test writes itself.
            if (sql != null) Db.Execute(sql, p);
        }

        /// <summary>
        /// The using block disposes each client after one request, so no connection state carries
        /// over between calls.
        /// </summary>
        static string Post(string route, object body)
        {
            using (var http = Host.BearerClient())
            {
                var r = http.PostAsync(route, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
                string text = r.Content.ReadAsStringAsync().Result;
                // The failure message includes the response body, so a server error shows its text
                // in the test output.
                Assert.True(r.StatusCode == HttpStatusCode.OK, route + " answered " + (int)r.StatusCode + ": " + text);
                return text;
            }
        }

        /// <summary>
        /// Sends form-url-encoded fields, for routes and pages that read form values rather than a
        /// JSON body.
        /// </summary>
        static string PostForm(string path, Dictionary<string, string> fields)
        {
            using (var http = Host.BearerClient())
            {
                var r = http.PostAsync(path, new FormUrlEncodedContent(fields)).Result;
                string text = r.Content.ReadAsStringAsync().Result;
                Assert.True(r.StatusCode == HttpStatusCode.OK, path + " answered " + (int)r.StatusCode + ": " + text);
                return text;
            }
        }

        /// <summary>
        /// Assert.Single fails with the row count when the query returns zero rows or several.
        /// </summary>
        static DataRow Single(string sql, params OracleParameter[] p)
        {
            return Assert.Single(Db.Query(sql, p).Rows.Cast<DataRow>());
        }

        /// <summary>
        /// Locking a surplus process, an agent termination, a hierarchy change, an agent transfer or a commission transfer
        /// sets the flag and LOCKED_BY / LOCKED_DATE: the column names come from RecordType, so no SQL text names them.
        /// </summary>
        [Theory]
        [InlineData("api/SurplusProcess/UpdateProcessFlag", "IL_DOC_SURPLUS_PROCESS_HD_T", "PROCESS_ID", "ProcessTypeId")]
        [InlineData("api/AgentTerminationSetup/UpdateTerminationFlag", "AM_AGENT_TERMINATION_T", "TERMINATION_ID", "TerminationId")]
        [InlineData("api/AgentChangeHierarchy/UpdateHierarchyFlag", "AM_AGENT_HIERARCHY_CHANGE_T", "CHANGE_ID", "ChangeId")]
        [InlineData("api/AgentTransferSetup/UpdateTransferFlag", "AM_AGENT_TRANSFER_T", "TRANSFER_ID", "TRANSFER_ID")]
        [InlineData("api/AgentCommissionSetup/UpdateTransferFlag", "AM_AGENT_COM_TRANSFER_T", "PROCESS_ID", "PROCESS_ID")]
        public void Locking_a_record_writes_who_locked_it(string route, string table, string keyColumn, string keyField)
        {
            // Table and key column come from the InlineData and are concatenated into the SQL. The
            // inserted row has only ORG_ID and the key, so the job must set the lock columns
            // itself.
            const int id = 980801;
            Made("insert into " + table + " (ORG_ID, " + keyColumn + ") values (1, :ID)", "delete from " + table + " where ORG_ID = 1 and " + keyColumn + " = :ID", P("ID", id));
            // A dictionary is used because the key's field name differs per route. RecordType
            // names the flag column, and DocType is the value expected back in LOCK_FLAG.
            var body = new Dictionary<string, object> { { "OrgId", 1 }, { keyField, id }, { "RecordType", "LOCK_FLAG" }, { "DocType", "Y" } };
            Post(route, body);
            var row = Single("select LOCK_FLAG, LOCKED_BY, LOCKED_DATE from " + table + " where ORG_ID = 1 and " + keyColumn + " = :ID", P("ID", id));
            Assert.Equal("Y", row["LOCK_FLAG"].ToString());
            Assert.Equal("admin", row["LOCKED_BY"].ToString());
            // Only the date part is compared, since LOCKED_DATE may carry a time of day.
            Assert.Equal(DateTime.Today, Convert.ToDateTime(row["LOCKED_DATE"]).Date);
        }

        /// <summary>A course without self enrolment takes an enrolment request, stamped with who asked and when.</summary>
        [Fact]
        public void Course_enrolment_request_is_recorded()
        {
            // SELF_ENROLL_ENABLE 'N' makes the course one that takes a request rather than a
            // direct enrolment.
            Made("insert into LMS_COURSE_T (ORG_ID, COURSE_ID, COURSE_NAME, SELF_ENROLL_ENABLE) values (1, :C, 'Param test 8 course', 'N')",
                "delete from LMS_COURSE_T where ORG_ID = 1 and COURSE_ID = :C", P("C", 98081));
            // The request row is written by the route, so only its delete is queued, keyed by
            // course 98081 and person 98082.
            Made(null, "delete from LMS_COURSE_RQUEST_ENROLL_T where ORG_ID = 1 and COURSE_ID = :C and PERSON_ID = :P", P("C", 98081), P("P", 98082));
            Assert.Contains("Enrollment Request Submitted", Post("api/CommonParamsLMS/RequestForEnroll", new { o = "1", p1 = "98081", p2 = "98082" }));
            var row = Single("select CREATED_BY, CREATION_DATE from LMS_COURSE_RQUEST_ENROLL_T where ORG_ID = 1 and COURSE_ID = :C and PERSON_ID = :P", P("C", 98081), P("P", 98082));
            Assert.Equal("admin", row["CREATED_BY"].ToString());
            Assert.Equal(DateTime.Today, Convert.ToDateTime(row["CREATION_DATE"]).Date);
        }

        /// <summary>A learner of a course with quiz attempts is allowed a retake of a quiz, stamped with who allowed it.</summary>
        [Fact]
        public void Quiz_retake_is_allowed()
        {
            // The learner has MAX_QUIZ_ATTEMPTS 2 on the course team. The retake row itself is
            // written by the route.
            Made("insert into LMS_COURSE_TEAM_T (ORG_ID, COURSE_ID, PERSON_ID, MAX_QUIZ_ATTEMPTS) values (1, :C, :P, 2)",
                "delete from LMS_COURSE_TEAM_T where ORG_ID = 1 and COURSE_ID = :C and PERSON_ID = :P", P("C", 98081), P("P", 98082));
            Made(null, "delete from LMS_LEARNER_ALLOW_RETAKE_T where ORG_ID = 1 and COURSE_ID = :C and PERSON_ID = :P", P("C", 98081), P("P", 98082));
            Assert.Contains("Quizz Retake Allowed", Post("api/CommonParamsLMS/AllowQuizzRetake",
                new { ORG_ID = 1, COURSE_ID = 98081, MODULE_ID = 1, MODULE_MAIN_ID = 1, PERSON_ID = 98082, QUIZZ_ID = 1 }));
            // QUIZZ_ID 1 is the quiz named in the posted body.
            var row = Single("select RETAKE_ALLOWED, CREATED_BY, CREATION_DATE from LMS_LEARNER_ALLOW_RETAKE_T where ORG_ID = 1 and COURSE_ID = :C and PERSON_ID = :P " +
                "and QUIZZ_ID = 1", P("C", 98081), P("P", 98082));
            Assert.Equal("Y", row["RETAKE_ALLOWED"].ToString());
            Assert.Equal("admin", row["CREATED_BY"].ToString());
        }

        /// <summary>A bulk knock-off saves its header with the advice type and number it was given.</summary>
        [Fact]
        public void Bulk_knock_off_header_keeps_the_advice()
        {
            // The description is unique per run. The header is found and deleted by it, since its
            // KNOCKOFF_ID is assigned by the route.
            string text = "Param test 8 knock-off " + Guid.NewGuid().ToString("N").Substring(0, 8);
            Made(null, "delete from BULK_KO_HEADER_T where ORG_ID = 1 and HEADER_DESCRIPTION = :D", P("D", text));
            // The route answers with a JSON string. Deserializing removes the quotes so the id
            // compares with KNOCKOFF_ID as text. Details is empty, so only the header is written.
            string id = JsonConvert.DeserializeObject<string>(Post("api/BulkKnockOffPayment/SaveBulkKnockOff", new { OrgId = 1, BranchId = 1, SubledgerType = "1",
                SubledgerAccountCode = "1", KnockoffDate = DateTime.Today.ToString("dd/MM/yyyy"), AdvicePaymentType = "A", VoucherType = "1",
                HeaderDescription = text, AdviceType = "9801", AdviceNumber = "980801", Details = new object[0] }));
            var row = Single("select KNOCKOFF_ID, ADVICE_TYPE, ADVICE_NUMBER, CREATED_BY, CREATION_DATE from BULK_KO_HEADER_T where ORG_ID = 1 and HEADER_DESCRIPTION = :D", P("D", text));
            Assert.Equal(id, row["KNOCKOFF_ID"].ToString());
            Assert.Equal("9801", row["ADVICE_TYPE"].ToString());
            Assert.Equal("980801", row["ADVICE_NUMBER"].ToString());
            Assert.Equal(DateTime.Today, Convert.ToDateTime(row["CREATION_DATE"]).Date);
        }

        /// <summary>An on-boarding form returned to the employee leaves a history line with the reason.</summary>
        [Fact]
        public void Returned_employee_form_is_in_its_history()
        {
            // No setup row is needed: the route writes the history line, which is deleted by
            // employee 980801 and form 9808.
            Made(null, "delete from EMPLOYEE_FORM_HISTORY_T where EMPLOYEE_ID = :E and FORM_ID = :F", P("E", 980801), P("F", 9808));
            Assert.Contains("Form Returned Successfully", Post("api/EmployeeForm/Return",
                new { EMPLOYEE_ID = "980801", FORM_ID = 9808, USER_ID = 1, RETURN_REASON = "Param test 8 reason", NEW_END_DATE = DateTime.Today.ToString("dd/MM/yyyy") }));
            var row = Single("select RETURN_REASON, RETURN_DATE, CREATED_BY from EMPLOYEE_FORM_HISTORY_T where EMPLOYEE_ID = :E and FORM_ID = :F", P("E", 980801), P("F", 9808));
            Assert.Equal("Param test 8 reason", row["RETURN_REASON"].ToString());
            Assert.Equal(DateTime.Today, Convert.ToDateTime(row["RETURN_DATE"]).Date);
            Assert.Equal("admin", row["CREATED_BY"].ToString());
        }

        /// <summary>
        /// Leaves out DOCUMENT_TYPE so each test can append 'P' or 'Q'. Its values are the ones the
        /// inserts below give in DocKeyCols order.
        /// </summary>
        const string DocKeyWhere = "ORG_ID = 1 and BRANCH_ID = 1 and APPLICATION_ID = '13' and MAIN_PRODUCT_CODE = 13 and SUB_PRODUCT_CODE = 1301 and TAKAFUL_TYPE = 'I' " +
            "and DOCUMENT_NO = '980801' and RECORD_TYPE = 'O' and DOCUMENT_YEAR = '2000' and ISSUE_COUNT = '1' and ENDORSEMENT_NO = '0'";
        const string DocKeyCols = "ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, " +
            "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO";

        /// <summary>An installment of a policy is waived (who and when) and un-waived.</summary>
        [Fact]
        public void Installment_is_waived_and_unwaived()
        {
            // One installment, number 1, of a policy (document type 'P') with the shared test key.
            Made("insert into IL_DOC_INSTALLMENTS_T (" + DocKeyCols + ", INSTALLMENT_NO) values (1, 1, '13', 13, 1301, 'I', 'P', '980801', 'O', '2000', '1', '0', 1)",
                "delete from IL_DOC_INSTALLMENTS_T where " + DocKeyWhere + " and DOCUMENT_TYPE = 'P'");
            // COLS and VALS are empty, so the installment is identified only through ParamsPost,
            // whose values are those of the row inserted above.
            var body = new { COLS = new string[0], VALS = new string[0], ParamsPost = new { o = "1", p2 = "1", p3 = "13", p4 = "I", p5 = "P", p6 = "980801", p7 = "O",
                p8 = "2000", p9 = "1", p10 = "0", p11 = "13", p12 = "1301", p13 = "1" } };
            string sql = "select WAIVED_TAG, WAIVED_BY, WAIVED_DATE, LAST_UPDATED_BY from IL_DOC_INSTALLMENTS_T where " + DocKeyWhere + " and DOCUMENT_TYPE = 'P' and INSTALLMENT_NO = 1";
            Post("api/ProposalEntry/WaiveInstallment", body);
            var row = Single(sql);
            Assert.Equal("Y", row["WAIVED_TAG"].ToString());
            Assert.Equal("admin", row["WAIVED_BY"].ToString());
            Assert.Equal(DateTime.Today, Convert.ToDateTime(row["WAIVED_DATE"]).Date);
            Post("api/ProposalEntry/UnWaiveInstallment", body);
            // The row must still exist after the un-waive. A null WAIVED_BY comes back as DBNull,
            // whose ToString is "", so the check expects the column cleared.
            row = Single(sql);
            Assert.Equal("", row["WAIVED_BY"].ToString());
            Assert.Equal("admin", row["LAST_UPDATED_BY"].ToString());
        }

        /// <summary>
        /// Processing a bulk POS batch submits the needs analysis of a converted row against its proposal, with the row's
        /// recommendation answers (a failed row keeps the error in ERROR_REMARKS instead).
        /// </summary>
        [Fact]
        public void Bulk_pos_processing_saves_the_needs_analysis()
        {
            // PROPOSAL_NO_KEY holds the proposal's 12 key parts in the order ORG, BRANCH, MAIN,
            // SUB, TAKAFUL, DOCTYPE, RECORD, YEAR, ISSUE, ENDORSEMENT, APPLICATION, DOCUMENT_NO.
            // The same document keys make DocKeyWhere with type 'Q' find the need-analysis rows.
            Made("insert into BULK_POSDTL_T (ORG_ID, BULK_POS_ID, DTL_SR_NO, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, DOCUMENT_NO, CONVERT_TO_PROPOSAL, MASTER_REF_NO, " +
                "PROPOSAL_NO_KEY, POLICY_RECOMMENDATION, CONSULTANT_NAME, UNFAVORABLE_DETAIL) values (1, :B, 1, 13, 1301, '980801', 'N', 'ILM-980801', " +
                "'1,1,13,1301,I,Q,O,2000,1,0,13,980801', 'Y', 'Param test 8 consultant', 'none')", "delete from BULK_POSDTL_T where ORG_ID = 1 and BULK_POS_ID = :B", P("B", 980801));
            // The four need-analysis tables are filled by the job, so only their deletes are
            // queued, keyed by the proposal ('Q').
            foreach (string t in new[] { "IL_NEED_ANALYSIS_HD_T", "IL_NA_INSURANCE_NEED_T", "IL_NA_FINANCIAL_PRIORITY_T", "IL_NA_FINANCIAL_T" })
                Made(null, "delete from " + t + " where " + DocKeyWhere + " and DOCUMENT_TYPE = 'Q'");
            // Runs the batch by its id, 980801, the BULK_POS_ID of the inserted row.
            Assert.Contains("Records has been processed", Post("api/BulkPos/GenerateIllustration", new { OrgId = 1, BulkPosId = 980801 }));
            // Checked before the need-analysis row, so a row that failed shows its error text here
            // rather than as a missing row below.
            Assert.Equal("", Db.Scalar("select ERROR_REMARKS from BULK_POSDTL_T where ORG_ID = 1 and BULK_POS_ID = 980801"));
            // The three recommendation answers must come through unchanged from the bulk row into
            // the needs analysis header.
            var row = Single("select POLICY_RECOMMENDATION, CONSULTANT_NAME, UNFAVORABLE_DETAIL, CREATED_BY from IL_NEED_ANALYSIS_HD_T where " + DocKeyWhere + " and DOCUMENT_TYPE = 'Q'");
            Assert.Equal("Y", row["POLICY_RECOMMENDATION"].ToString());
            Assert.Equal("Param test 8 consultant", row["CONSULTANT_NAME"].ToString());
            Assert.Equal("none", row["UNFAVORABLE_DETAIL"].ToString());
        }

        /// <summary>
        /// Adding the details of an underwriting requirement (the seeded requirement 7 with its two details) to a proposal
        /// writes each detail and a history line keyed by the proposal.
        /// </summary>
        [Fact]
        public void Underwriting_requirement_details_are_added_with_their_history()
        {
            // Both tables are written by the route and are cleared by PROCESS_ID 980801.
            foreach (string t in new[] { "IL_DOC_MED_DTL_CHLD_UND_T", "IL_DOC_MED_DTL_HIST_UND_T" })
                Made(null, "delete from " + t + " where ORG_ID = 1 and BRANCH_ID = 1 and PROCESS_ID = :P", P("P", 980801));
            // The form names the proposal key column by column. uw_code 7 is the requirement, and
            // PROCESS_ID 980801 groups what the route writes for the clean-up.
            var form = new Dictionary<string, string> { { "ORG_ID", "1" }, { "BRANCH_ID", "1" }, { "MAIN_PRODUCT_CODE", "13" }, { "SUB_PRODUCT_CODE", "1301" },
                { "TAKAFUL_TYPE", "I" }, { "DOCUMENT_TYPE", "Q" }, { "DOCUMENT_NO", "980801" }, { "RECORD_TYPE", "O" }, { "DOCUMENT_YEAR", "2000" },
                { "ISSUE_COUNT", "1" }, { "APPLICATION_ID", "13" }, { "ENDORSEMENT_NO", "0" }, { "uw_code", "7" }, { "item_no", "1" },
                { "PROCESS_ID", "980801" }, { "uw_serial_no", "1" } };
            Assert.Contains("Medical Requirement Status Updated", PostForm("api/UnderwritingEntryNew/InsertChildRecords", form));
            // Two detail rows are expected, one for each detail of requirement 7.
            Assert.Equal(2, Db.Query("select 1 from IL_DOC_MED_DTL_CHLD_UND_T where ORG_ID = 1 and BRANCH_ID = 1 and PROCESS_ID = 980801").Rows.Count);
            var history = Db.Query("select UW_DTL_CODE, HISTORY_REMARKS, DOCUMENT_NO, DOCUMENT_YEAR, APPLICATION_ID from IL_DOC_MED_DTL_HIST_UND_T " +
                "where ORG_ID = 1 and BRANCH_ID = 1 and PROCESS_ID = 980801 order by UW_DTL_CODE").Rows.Cast<DataRow>().ToList();
            // Sorted by UW_DTL_CODE, the history lines must carry detail codes "1" and "2".
            Assert.Equal(new[] { "1", "2" }, history.Select(r => r["UW_DTL_CODE"].ToString()));
            // Joins four columns with "|" so one assertion checks each history line's remark
            // together with the proposal's number, year and application.
            Assert.All(history, r => Assert.Equal("Added Requirement Details|980801|2000|13",
                r["HISTORY_REMARKS"] + "|" + r["DOCUMENT_NO"] + "|" + r["DOCUMENT_YEAR"] + "|" + r["APPLICATION_ID"]));
        }

        /// <summary>
        /// Sending the unit account statement of a policy whose holder takes letters: the statement event's letter template
        /// (the seeded template 6) goes to the courier queue, with its template, effective date and who queued it.
        /// </summary>
        [Fact]
        public void Unit_account_statement_letter_is_queued_for_the_courier()
        {
            // The courier reference is the policy key in PROPOSAL_NO_KEY's order, with document
            // type 'P'.
            const string key = "1,1,13,1301,I,P,O,2000,1,0,13,980801";
            Made("insert into IL_DOC_HEADER_T (" + DocKeyCols + ", MASTER_REF_NO, CLIENT_CODE, PAYMENT_MODE, COMM_DATE) values " +
                "(1, 1, '13', 13, 1301, 'I', 'P', '980801', 'O', '2000', '1', '0', 'ILP-980801', 980801, 'A', date '2000-01-14')",
                "delete from IL_DOC_HEADER_T where " + DocKeyWhere + " and DOCUMENT_TYPE = 'P'");
            // Maps category 5 and event 3 to letter template '6' with EFFECTIVE_DAYS_AFTER '0'.
            // The test expects the queued message's effective date to be today.
            Made("insert into IL_EVENT_TEMPLATE_MAP_T (ORG_ID, GROUP_CODE, CATEGORY_CODE, EVENT_CODE, TEMPLATE_CODE, TEMPLATE_CODE_SMS, TEMPLATE_CODE_EMAIL, ACTIVE, " +
                "EFFECTIVE_DAYS_AFTER) values (1, 1, 5, 3, '6', 0, 0, 'Y', '0')",
                "delete from IL_EVENT_TEMPLATE_MAP_T where ORG_ID = 1 and GROUP_CODE = 1 and CATEGORY_CODE = 5 and EVENT_CODE = 3 and TEMPLATE_CODE = '6'");
            // The courier message is written by the report page, so only its delete is queued, by
            // the reference key.
            Made(null, "delete from COURIER_MESSAGES_T where REF_NO = :K", P("K", key));
            // The page's answer is not read. PostForm still fails the test unless it answers 200,
            // and the check below reads the queued row.
            PostForm("Reports/UnitAccountStatement/UnitAccountStatement.aspx", new Dictionary<string, string> { { "ORG_ID", "1" }, { "BRANCH_ID", "1" },
                { "APPLICATION_ID", "13" }, { "MAIN_PRODUCT_CODE", "13" }, { "SUB_PRODUCT_CODE", "1301" }, { "TAKAFUL_TYPE", "I" }, { "DOCUMENT_TYPE", "P" },
                { "DOCUMENT_NO", "980801" }, { "RECORD_TYPE", "O" }, { "DOCUMENT_YEAR", "2000" }, { "ISSUE_COUNT", "1" }, { "ENDORSEMENT_NO", "0" },
                { "OrgId", "1" }, { "AllocType", "1" }, { "DateFrom", "01/01/2000" }, { "ToDate", DateTime.Today.ToString("dd/MM/yyyy") }, { "SendSMSUnitStatement", "Y" } });
            var row = Single("select TEMPLATE_ID, EFFECTIVE_DATE, CREATED_BY, CREATION_DATE, CATEGORY_CODE, EVENT_CODE from COURIER_MESSAGES_T where REF_NO = :K", P("K", key));
            Assert.Equal("6", row["TEMPLATE_ID"].ToString());
            Assert.Equal(DateTime.Today, Convert.ToDateTime(row["EFFECTIVE_DATE"]).Date);
            Assert.Equal("admin", row["CREATED_BY"].ToString());
            // Category and event are joined so one assertion confirms the message came from the
            // 5/3 event mapping inserted above.
            Assert.Equal("5|3", row["CATEGORY_CODE"] + "|" + row["EVENT_CODE"]);
        }
    }
}
