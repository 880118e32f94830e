/*
 * Drives the running service end to end over HTTP and checks the results both in the answers and
 * in Oracle through Db. Every API call goes through one shared bearer client, and answers are read
 * either as raw text or as JSON arrays. Rows made through the API get unique names from Unique,
 * and their deletions are queued on the Cleanup instance, which Dispose runs after each test. Rows
 * inserted straight into the database are removed in finally blocks, or by a clean action run both
 * before and after the test, so leftovers from an aborted run do not break the next one. The
 * generic save goes through Save, which encrypts the table name and the child service name as the
 * screens do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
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
    /// The task register, user projects, ticketing and the common routes (attachments, the generic DB save,
    /// the mobile application lookups, PMD inquiry, the WhatsApp hook) over HTTP, signed in with the admin's
    /// bearer token, on organisation 1 and input each test makes with a unique name.
    /// </summary>
    public class CommonJobsTests : IDisposable
    {
        /// <summary>
        /// One client is shared by every test in the class and is created once, when the type is
        /// first used; all calls below reuse its base address and bearer header.
        /// </summary>
        static readonly HttpClient Http = Host.BearerClient();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own Cleanup; deletions
        /// queued with Then run only when Dispose is called.
        /// </summary>
        readonly Cleanup undo = new Cleanup();

        /// <summary>Deletes the rows the test made, by their exact key, the last made first.</summary>
        public void Dispose()
        {
            // xUnit disposes the instance after every test, including failed ones, so queued
            // deletions still run after an assertion throws.
            undo.Run();
        }

        /// <summary>
        /// Returns the response text whatever the status code, so error messages can be asserted
        /// the same way as success messages; the call blocks on Result, so callers get the answer
        /// synchronously.
        /// </summary>
        static string Post(string path, object body)
        {
            var r = Http.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// The response must be a JSON array; an error object or a plain message makes JArray.Parse
        /// throw, which fails the test at this call.
        /// </summary>
        static JArray List(string path, object body) { return JArray.Parse(Post(path, body)); }

        /// <summary>
        /// Appends the first eight hex digits of a new GUID, e.g. "ct task " becomes "ct task
        /// 3f9a0c1b", so names do not clash with other runs or with leftovers from earlier ones.
        /// </summary>
        static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>api/DB/SaveDataSecure as the DB screens call it: table and child service encrypted.</summary>
        static string Save(string table, string child, object fields)
        {
            // The anonymous object's Columns, Values and option fields are copied into the request
            // unchanged; only the two name fields below are added.
            var body = JObject.FromObject(fields);
            // The table name and the child service's full type name are sent encrypted with
            // ZealEncryption rather than as plain text.
            body["TableName"] = ZealEncryption.Encrypt(table);
            body["child_class"] = ZealEncryption.Encrypt(child);
            // Only the message field of the JSON answer is returned, and callers compare it with
            // the success, duplicate or mandatory-field text.
            return (string)JObject.Parse(Post("api/DB/SaveDataSecure", body))["message"];
        }

        /// <summary>
        /// Returns the first column of the first row as text; when there are no rows, Rows[0]
        /// throws, so a missing record fails the test here.
        /// </summary>
        static string One(string sql, params OracleParameter[] p) { return Db.Query(sql, p).Rows[0][0].ToString(); }

        [Fact]
        public void TaskRegisterIsStartedSummarisedListedAndClosed()
        {
            // The unique summary lets the test pick out its own row from the day's history, even
            // when other registers exist.
            string summary = Unique("ct summary ");
            // registerId 0 starts today's register; the same call with an existing id closes it at
            // the end of the test.
            Assert.Equal("\"Today's Register Started\"", Post("api/TaskRegister/SaveData", new { orgId = 1, registerId = 0 }));
            // The register just started is taken to be admin's row with the highest REGISTER_ID.
            int id = List("api/TaskRegister/GetLastTaskRegisterData", new { o = "1", p1 = "admin" }).Max(r => (int)r["REGISTER_ID"]);
            // The deletion is queued as soon as the id is known, so the register is removed even
            // if a later step fails.
            undo.Then(() => Db.Execute("delete from task_register_main_t where org_id = 1 and register_id = :I", new OracleParameter("I", id)));
            Assert.Equal("\"Summary for your task updated\"", Post("api/TaskRegister/UpdateSummary",
                new { orgId = 1, registerId = id, TASK_SUMMARY = summary, TIME_OUT = "17:45" }));
            // History is requested for today, in dd/MM/yyyy form, for user admin.
            var day = List("api/TaskRegister/GetDailyHistoryData", new { o = "1", p1 = DateTime.Now.ToString("dd/MM/yyyy"), p4 = "admin" });
            // The TIME_OUT sent as 17:45 in 24-hour form comes back in 12-hour form with seconds,
            // as 05:45:00 PM.
            Assert.Equal("05:45:00 PM", (string)day.Single(r => (string)r["TASK_SUMMARY"] == summary)["TIME_OUT"]);
            Assert.Equal("\"Today's Register Closed\"", Post("api/TaskRegister/SaveData", new { orgId = 1, registerId = id }));
        }

        [Fact]
        public void ProjectTaskIsSavedListedUpdatedAndClosed()
        {
            string project = Unique("ct project "), task = Unique("ct task ");
            // PROJECT_ID is left empty and named as snofield, with snofield_qei limiting it to org
            // 1; PROJECT_START_DATE is listed as a date field, and PROJECT_NAME is the field
            // checked for duplicates.
            var fields = new
            {
                Columns = new[] { "ORG_ID", "PROJECT_ID", "PROJECT_NAME", "PROJECT_DESC", "PROJECT_TYPE", "PROJECT_START_DATE" },
                Values = new[] { "1", "", project, "test project", "PB", "01/12/2026" },
                snofield = "PROJECT_ID", snofield_qei = "where ORG_ID=1", datefields = "PROJECT_START_DATE", duplicate_name_field = "PROJECT_NAME"
            };
            Assert.Equal("Record Saved Successfully", Save("USER_PROJECT_T", "FenleRex.WelneLix.Services.DBServiceChildUserProjectSetup", fields));
            // The save's answer holds no id, so the new project's number is read back by its
            // unique name.
            int projectId = Convert.ToInt32(One("select project_id from user_project_t where project_name = :N", new OracleParameter("N", project)));
            undo.Then(() =>
            {
                // Task updates, tasks and team rows are deleted before the project row, which
                // comes last in the list.
                foreach (var t in new[] { "zp_user_task_update_t", "task_manager_t", "zp_project_team_t", "user_project_t" })
                    Db.Execute("delete from " + t + " where org_id = 1 and project_id = :P", new OracleParameter("P", projectId));
            });
            Assert.Contains(List("api/UserProject/GetUserProjects", new { o = "1", p1 = "1" }), r => (string)r["PROJECT_NAME"] == project);

            // TASK_ID 0 creates a new task; the raw answer text is then used as the new task's id
            // in mail subjects and in later calls.
            string taskId = Post("api/UserProject/SaveTask", new
            {
                ORG_ID = 1, PROJECT_ID = projectId, TASK_ID = 0, TASK_NAME = task, TASK_DESC = "test task", TASK_PRIORITY = "H",
                TASK_START_DATE = "14/12/2026", TASK_TARGET_DATE = "20/12/2026", TASK_CATEGORY = "D", TASK_STATUS = "IP", TASK_ASSIGNEE = 1, CC_USER = ""
            });
            // the task's mails: created, updated and closed
            undo.Then(() =>
            {
                // Each mail is found by a subject built from "Task # ", the id, the event and the
                // task name, and is deleted from both the message table and the email table.
                foreach (var mail in new[] { "created", "updated", "closed" })
                    foreach (var t in new[] { "email_messages_t", "email" })
                        Db.Execute("delete from " + t + " where subject = :S", new OracleParameter("S", "Task # " + taskId + " " + mail + ": " + task));
            });
            // The created mail must already be queued, with the expected recipient, by the time
            // SaveTask returns.
            Assert.Equal("admin@example.com", One("select toemail from email_messages_t where subject = :S", new OracleParameter("S", "Task # " + taskId + " created: " + task)));
            // The project is new, so Single holds: exactly one open task of user 1 exists in it.
            var mine = List("api/UserProject/GetMyTasksData", new { o = "1", a = "12", p1 = "1", p2 = "open", p3 = projectId.ToString() }).Single();
            // Codes come back as labels, category D as Development and priority H as High; the
            // four values are joined with | so one assertion shows all of them.
            Assert.Equal(task + "|" + taskId + "|Development|High", mine["TASK_NAME"] + "|" + mine["TASK_ID"] + "|" + mine["CATEGORY"] + "|" + mine["PRIORITY"]);
            // all users' open tasks, of the users chosen (p4)
            Assert.Contains(List("api/UserProject/GetTasksData", new { o = "1", a = "12", p1 = "1", p2 = "1", p3 = "true", p4 = "1", p5 = "true" }), r => (string)r["TASK_NAME"] == task);

            // The same update body is posted twice, once before closing and once after, so the
            // second post checks the closed-task rule; UPADTE_DESC is sent under that exact name.
            var update = new { ORG_ID = 1, PROJECT_ID = projectId, TASK_ID = Convert.ToInt32(taskId), TASK_UPDATE_ID = 0, UPDATE_SUMMARY = "half done", UPADTE_DESC = "worked on it", FILE_PATH = "" };
            Assert.Equal("\"Saved Successfully\"", Post("api/UserProject/SaveTaskUpdate", update));
            Assert.Equal("half done", (string)List("api/UserProject/GetTaskUpdateData", new { o = "1", p1 = projectId.ToString(), p2 = taskId, p3 = "false" }).Single()["UPDATE_SUMMARY"]);
            // Closing must happen before the second update post for the refusal below to apply.
            Assert.Equal("\"Task Closed\"", Post("api/UserProject/CloseTask", new { ORG_ID = 1, PROJECT_ID = projectId, TASK_ID = Convert.ToInt32(taskId), TASK_ASSIGNEE = 1, TASK_NAME = task, CREATED_BY = "admin", TASK_CLOSED_BY = "admin" }));
            // Only the refusal text is checked, not the whole answer.
            Assert.Contains("Updates can't be inserted for Completed/Closed tasks .", Post("api/UserProject/SaveTaskUpdate", update));

            // a second project of the same name: the DB save's own duplicate check
            Assert.Equal("Record Exists with Value: " + project, Save("USER_PROJECT_T", "FenleRex.WelneLix.Services.DBServiceChildUserProjectSetup", fields));
        }

        [Fact]
        public void TicketTypeNeedsATitleAndIsListed()
        {
            string title = Unique("ct type ");
            // Builds the save body from a given title, so the empty title and the real one go
            // through identical fields, with mandatory_check and container_id set for the
            // required-field check.
            Func<string, object> fields = t => new
            {
                Columns = new[] { "ORG_ID", "TICKET_TYPE_ID", "TICKET_TYPE_TITLE" }, Values = new[] { "1", "", t },
                snofield = "TICKET_TYPE_ID", snofield_qei = "where ORG_ID=1", duplicate_name_field = "TICKET_TYPE_TITLE",
                mandatory_check = "yes", container_id = "TicketTypeSetup"
            };
            const string child = "FenleRex.WelneLix.Services.DBServiceChildTicketType";
            // The deletion is queued before the first save, so the row goes even if a later
            // assertion fails.
            undo.Then(() => Db.Execute("delete from ticket_type_t where org_id = 1 and ticket_type_title = :T", new OracleParameter("T", title)));
            // An empty title is refused with a message naming the field by its label.
            Assert.Equal("Please Enter Value for: Ticket Type Title", Save("TICKET_TYPE_T", child, fields("")));
            Assert.Equal("Record Saved Successfully", Save("TICKET_TYPE_T", child, fields(title)));
            Assert.Contains(List("api/Ticket/GetTicketType", new { o = "1" }), r => (string)r["TICKET_TYPE_TITLE"] == title);
            // Saving the same title again returns the duplicate message, which includes the value.
            Assert.Equal("Record Exists with Value: " + title, Save("TICKET_TYPE_T", child, fields(title)));
        }

        [Fact]
        public void TicketIsRaisedOnAPolicyAndListed()
        {
            // The policy number is CT followed by eight random digits, so it is new for this run.
            string type = Unique("ct type "), sub = Unique("ct sub "), policy = "CT" + new Random().Next(10000000, 99999999);
            // These are the values for the first four columns of the plan insert below, spliced
            // into its select list.
            const string product = "1, 13, 9811, 9811";
            undo.Then(() =>
            {
                // The sub type is deleted before its type.
                Db.Execute("delete from ticket_sub_type_t where org_id = 1 and ticket_sub_title = :S", new OracleParameter("S", sub));
                Db.Execute("delete from ticket_type_t where org_id = 1 and ticket_type_title = :T", new OracleParameter("T", type));
            });
            Assert.Equal("Record Saved Successfully", Save("TICKET_TYPE_T", "FenleRex.WelneLix.Services.DBServiceChildTicketType", new
            {
                Columns = new[] { "ORG_ID", "TICKET_TYPE_ID", "TICKET_TYPE_TITLE" }, Values = new[] { "1", "", type },
                snofield = "TICKET_TYPE_ID", snofield_qei = "where ORG_ID=1", duplicate_name_field = "TICKET_TYPE_TITLE"
            }));
            // The type's id, as text, serves as the sub type's parent key and also goes into its
            // snofield_qei, so sub type ids are numbered within this type.
            string typeId = One("select ticket_type_id from ticket_type_t where ticket_type_title = :T", new OracleParameter("T", type));
            Assert.Equal("Record Saved Successfully", Save("TICKET_SUB_TYPE_T", "FenleRex.WelneLix.Services.DBServiceChildTicketSubType", new
            {
                Columns = new[] { "ORG_ID", "TICKET_TYPE_ID", "TICKET_SUB_TYPE_ID", "TICKET_SUB_TITLE", "OPERATION_MODE", "RESPONSIBLE_PERSON", "TURN_AROUND_TIME" },
                Values = new[] { "1", typeId, "", sub, "S", "admin", "3" },
                snofield = "TICKET_SUB_TYPE_ID", snofield_qei = "where ORG_ID=1 and TICKET_TYPE_ID=" + typeId, duplicate_name_field = "TICKET_SUB_TITLE"
            }));
            // The type is new, so Single holds: its only sub type is the one just saved.
            string subId = List("api/Ticket/GetTicketSubType", new { o = "1", p1 = typeId }).Single()["TICKET_SUB_TYPE_ID"].ToString();

            // the policy the ticket is raised on: an issued document of a plan with its basic benefit, its master reference and
            // reference as the policy's issue gives them (030_ilas.sql); year 2000: the text policy number stays out of the year
            // whose numbers the individual life code takes as max + 1
            string key = "1,1,9811,9811,D,P,O,2000,1,0,13," + policy;
            // The header is written straight to the table and removed in the finally block rather
            // than through Cleanup.
            Db.Execute("insert into il_doc_header_t (org_id, branch_id, main_product_code, sub_product_code, takaful_type, document_type, record_type, document_year, " +
                "issue_count, endorsement_no, application_id, document_no, master_ref_no, doc_reference_no, doc_reference_key, comm_date, issue_date, agent_id) values " +
                "(1, 1, 9811, 9811, 'D', 'P', 'O', '2000', '1', '0', '13', :P, :M, :R, :K, date '2026-01-15', date '2026-01-15', 9811)", new OracleParameter("P", policy),
                new OracleParameter("M", "ILM/" + policy + "/2000"), new OracleParameter("R", "ILM/" + policy + "/2000-1"), new OracleParameter("K", key));
            // the plan and its benefit, removed again when this test put them in
            if (Db.Execute("insert into glas_sub_product_setup_t (org_id, application_id, main_product_code, sub_product_code, description, active) select " + product + ", 'ct plan', 'Y' " +
                "where not exists (select 1 from glas_sub_product_setup_t where org_id = 1 and main_product_code = 9811 and sub_product_code = 9811)") == 1)
                undo.Then(() => Db.Execute("delete from glas_sub_product_setup_t where org_id = 1 and main_product_code = 9811 and sub_product_code = 9811 and description = 'ct plan'"));
            // The plan row and the benefit row are inserted only when missing, and a deletion is
            // queued only when Execute reports one row inserted, so rows that existed before the
            // test are left in place.
            if (Db.Execute("insert into glas_sub_prod_benefit_map_t (org_id, main_product_code, sub_product_code, mapping_type, benefit_code) select 1, 9811, 9811, 'B', 1 " +
                "where not exists (select 1 from glas_sub_prod_benefit_map_t where org_id = 1 and main_product_code = 9811 and sub_product_code = 9811)") == 1)
                undo.Then(() => Db.Execute("delete from glas_sub_prod_benefit_map_t where org_id = 1 and main_product_code = 9811 and sub_product_code = 9811 and mapping_type = 'B' and benefit_code = 1"));
            // The try covers every step that needs the header row, so the row is deleted even when
            // a lookup fails.
            try
            {
                // the ticket names the policy as the ticket screen's policy list offers it
                string docNo = (string)List("api/Ticket/GetPolicies", new { o = "1" }).Single(r => (string)r["DOC_REFERENCE_KEY"] == key)["POLICYNUMBER"];
                // the ticket screen's document lookup by agent, for a user (admin) with no agent of their own
                Assert.Equal(key, (string)List("api/Ticket/GetILDocument", new { o = "1", p1 = "13", p2 = "1", p3 = "P", p4 = "D", p5 = policy, p7 = "9811" }).Single()["DOC_REFERENCE_KEY"]);
                // This deletion is queued only once docNo is known, because tickets and their
                // updates are found by it.
                undo.Then(() =>
                {
                    foreach (var t in new[] { "hcm_ticket_update_t", "ticket_t" })
                        Db.Execute("delete from " + t + " where org_id = 1 and document_no = :D", new OracleParameter("D", docNo));
                });
                Assert.Equal("Record Saved Successfully", Save("TICKET_T", "FenleRex.WelneLix.Services.Ticket.DBServiceChildTicketing", new
                {
                    Columns = new[] { "ORG_ID", "APPLICATION_ID", "TICKET_ID", "TICKET_TYPE", "TICKET_SUB_TYPE", "DOCUMENT_NO", "DOCUMENT_TYPE", "TICKET_DETAIL", "TICKET_STATUS", "TICKET_REF_NO" },
                    Values = new[] { "1", "13", "", typeId, subId, docNo, "P", "ct detail", "O", "" },
                    snofield = "TICKET_ID", snofield_qei = "where ORG_ID=1"
                }));
                // The policy is new, so only this ticket names it and Single holds.
                var ticket = List("api/Ticket/CustomQueryForTicket", new { o = "1", p1 = docNo, p2 = "P" }).Single();
                string ticketId = (string)ticket["TICKET_ID"];
                // Operation mode S is shown as Single, while the responsible person and the detail
                // come back as they were saved.
                Assert.Equal(type + "|" + sub + "|Single|admin|ct detail", ticket["TICKET_TYPE_TITLE"] + "|" + ticket["TICKET_SUB_TITLE_DESC"] + "|" + ticket["OP_MODE"] + "|" + ticket["RESPONSIBLE_PERSON"] + "|" + ticket["TICKET_DETAIL"]);
                // TICKET_REF_NO was sent empty and comes back as TKT- plus the id padded to six
                // digits; e.g. ticket 42 gives TKT-000042.
                Assert.Equal("TKT-" + int.Parse(ticketId).ToString("D6"), (string)ticket["TICKET_REF_NO"]);
                Assert.Equal(docNo, (string)List("api/Ticket/GetTicketLookUp", new { o = "1", p1 = typeId, p2 = subId }).Single()["DOCUMENT_NO"]);
                Assert.Contains(List("api/Ticket/GetTicketsForManagerDashboard", new { o = "1" }), r => (string)r["DOCUMENT_NO"] == docNo);

                // closed by the responsible user with a completion attachment, which downloads again
                byte[] bytes = Encoding.ASCII.GetBytes("%PDF-1.4\n" + docNo + "\n%%EOF\n");
                var form = new MultipartFormDataContent();
                // Each entry is split on = into a form field's name and its value.
                foreach (var f in new[] { "ORG_ID=1", "TICKET_ID=" + ticketId, "DOCUMENT_NO=" + docNo, "DOCUMENT_TYPE=P", "Comments=ct done" })
                    form.Add(new StringContent(f.Split('=')[1]), f.Split('=')[0]);
                form.Add(new ByteArrayContent(bytes), "file", policy + ".pdf");
                // Uploading the completion attachment also completes the ticket, which the status
                // C checked below confirms.
                Assert.Equal("\"Ticket Marked Complete\"", Http.PostAsync("api/Ticket/UploadTicketCompletionAttachment", form).Result.Content.ReadAsStringAsync().Result);
                // The download path is made of org, ticket, type and sub type.
                Assert.Equal(bytes, Http.GetByteArrayAsync("api/Ticket/DownloadTicketCompleteAttachment/1/" + ticketId + "/" + typeId + "/" + subId).Result);
                Assert.Equal("C", (string)List("api/Ticket/CustomQueryForTicket", new { o = "1", p1 = docNo, p2 = "P" }).Single()["TICKET_STATUS"]);
            }
            finally { Db.Execute("delete from il_doc_header_t where org_id = 1 and document_no = :P", new OracleParameter("P", policy)); }
        }

        [Fact]
        public void AttachmentIsUploadedAndDownloadedAgain()
        {
            // The file name is unique, so the download by name finds this upload.
            string name = Unique("ct") + ".pdf";
            byte[] bytes = Encoding.ASCII.GetBytes("%PDF-1.4\n" + name + "\n%%EOF\n");
            // Posts the form with UploadDataObj setting p1 to 1, with or without the file part.
            Func<bool, string> upload = withFile =>
            {
                var form = new MultipartFormDataContent();
                form.Add(new StringContent("{\"p1\":\"1\"}"), "UploadDataObj");
                if (withFile) form.Add(new ByteArrayContent(bytes), "file", name);
                return Http.PostAsync("api/Attachment/Upload/Files", form).Result.Content.ReadAsStringAsync().Result;
            };
            // Without a file part, the upload is refused with a message.
            Assert.Contains("No file selected. Please select a file to upload.", upload(false));
            Assert.Equal("\"Files Attachment Update Successfully\"", upload(true));
            // The file is fetched by its name in p1 and by 1 in p2, matching the p1 sent in
            // UploadDataObj.
            Assert.Equal(bytes, Http.GetByteArrayAsync("api/Attachment/Download/Files?p1=" + name + "&p2=1").Result);
        }

        [Fact]
        public void MobileApplicationListsTheCategories()
        {
            // Random.Next excludes its upper bound, so the code falls between 900000 and 999998.
            int code = new Random().Next(900000, 999999);
            Db.Execute("insert into glas_m_app_category_setup_t (org_id, category_code, category_desc, active) values (1, :C, 'ct category', 'Y')", new OracleParameter("C", code));
            try
            {
                // OrgId goes in the query string, and the posted body is an empty object.
                Assert.Contains(List("api/MobileApplication/GetCategories?OrgId=1", new { }), r => (int)r["CATEGORY_CODE"] == code && (string)r["CATEGORY_DESC"] == "ct category");
            }
            finally { Db.Execute("delete from glas_m_app_category_setup_t where org_id = 1 and category_code = :C", new OracleParameter("C", code)); }
        }

        [Fact]
        public void PolicyProvisionalReceiptsAreListed()
        {
            // All rows go under org 9811 with fixed keys, so clean can remove them by those keys.
            const int org = 9811;
            // Detail rows are deleted before their headers, then the client and bank rows.
            Action clean = () =>
            {
                foreach (var t in new[] { "provisional_receipt_detail_t", "provisional_receipt_header_t" })
                    Db.Execute("delete from " + t + " where org_id = " + org + " and branch_id = 1 and receipt_no in (1, 2)");
                Db.Execute("delete from glas_client_setup_t where org_id = " + org + " and client_code = 7");
                Db.Execute("delete from gl_bank_account_t where org_id = " + org + " and bank_code = 1 and branch_code = '1' and account_code = 'A1'");
                Db.Execute("delete from gl_bank_branch_setup_t where org_id = " + org + " and bank_code = '1' and branch_code = '1'");
                Db.Execute("delete from gl_bank_setup_t where org_id = " + org + " and bank_code = 1");
            };
            // The first run of clean removes leftovers from an aborted earlier run before the
            // inserts.
            clean();
            try
            {
                Db.Execute("insert into gl_bank_setup_t (org_id, bank_code, bank_name) values (" + org + ", 1, 'ct bank')");
                Db.Execute("insert into gl_bank_branch_setup_t (org_id, bank_code, branch_code, branch_name) values (" + org + ", '1', '1', 'ct branch')");
                Db.Execute("insert into gl_bank_account_t (org_id, bank_code, branch_code, account_code, account_title) values (" + org + ", 1, '1', 'A1', 'ct account')");
                Db.Execute("insert into glas_client_setup_t (org_id, client_code, client_desc) values (" + org + ", 7, 'ct client')");
                // Receipts 1 and 2 are knocked off two months apart; each string supplies the
                // receipt number and the knock-off date for the header insert.
                foreach (var r in new[] { "1, date '2026-01-10'", "2, date '2026-03-10'" })
                {
                    Db.Execute("insert into provisional_receipt_header_t (org_id, branch_id, receipt_no, knockoff_date, pr_month, pr_year, bank_code, branch_code, bank_account, sl_code, status, instrument_amount) " +
                        "values (" + org + ", 1, " + r + ", '01', '2026', 1, '1', 'A1', '7', 'Clear', 500)");
                    // r.Split(',')[0] keeps only the receipt number for the detail row, and both
                    // details carry CTPOL, the reference the inquiry asks for.
                    Db.Execute("insert into provisional_receipt_detail_t (org_id, branch_id, receipt_no, pr_month, pr_year, master_ref_no, received_amount) values (" + org + ", 1, " + r.Split(',')[0] + ", '01', '2026', 'CTPOL', 500)");
                }
                // newest knock-off first (SELECT DISTINCT ordered by RECEIPT_NO*1, rewritten by the stand-in)
                var rows = List("api/PMDInquiryGTAS/GetPolicyPR", new { o = org.ToString(), p1 = "1", p2 = "CTPOL" });
                // Receipt 2, the later knock-off, must come first, with dates in dd-MM-yyyy and
                // the client description found through sl_code 7.
                Assert.Equal("2:10-03-2026:ct client|1:10-01-2026:ct client", string.Join("|", rows.Select(r => r["RECEIPT_NO"] + ":" + r["KNOCKOFF_DATE"] + ":" + r["CLIENT_DESC"])));
            }
            finally { clean(); }
        }

        [Fact]
        public void UnitReportsListThePeriodsPolicyHoldersAndClosingUnits()
        {
            // Both the header and the client row fill these same key columns with the values in
            // doc.
            const string keys = "org_id, branch_id, main_product_code, sub_product_code, takaful_type, document_type, record_type, document_year, issue_count, endorsement_no, application_id, document_no, client_code";
            // Org 9812, year 1987 and document CTSCR are fixed, so clean can delete by them.
            const string doc = "9812, 1, 1, 1, 'D', 'P', 'O', '1987', '1', '0', '13', 'CTSCR', '7'";
            string last = Unique("holder");
            Action clean = () =>
            {
                foreach (var t in new[] { "il_doc_client_t", "il_doc_header_t" })
                    Db.Execute("delete from " + t + " where org_id = 9812 and document_year = '1987' and document_no = 'CTSCR'");
            };
            clean();
            try
            {
                Db.Execute("insert into il_doc_header_t (" + keys + ", comm_date, issue_date) values (" + doc + ", date '1987-03-15', date '1987-03-15')");
                Db.Execute("insert into il_doc_client_t (" + keys + ", first_name, last_name) values (" + doc + ", 'ct', :L)", new OracleParameter("L", last));
                // The screening period is the month around the issue date, given as dd-MM-yyyy.
                var rows = List("api/ClosingUnit/GetClientPeriodicScreeningData", new { p6 = "01-03-1987", p7 = "31-03-1987" });
                // The row is picked by the unique last name, since other documents may fall in the
                // same period.
                var row = rows.Single(r => ((string)r["NAME"]).Contains(last));
                // NAME comes back as the first and last name separated by two spaces, and
                // MAX_ENDORSEMENT is 0, from endorsement_no '0'.
                Assert.Equal("ct  " + last + "|0|15-03-1987", row["NAME"] + "|" + row["MAX_ENDORSEMENT"] + "|" + row["ISSUE_DATE"]);
                // the closing units workbook of a day, named as 'dd-Mon-yyyy' (read with 'dd-mm-yyyy' too, as Oracle does)
                var book = Http.GetAsync("api/ClosingUnit/ExportToExcel?o=CU&p1=31-Mar-1987").Result;
                // An xlsx workbook is a zip archive, so its first two bytes are PK.
                Assert.Equal("PK", Encoding.ASCII.GetString(book.Content.ReadAsByteArrayAsync().Result, 0, 2));
            }
            finally { clean(); }
        }

        [Fact]
        public void WhatsAppHookAnswersItsChallengeAndTakesMessages()
        {
            // A separate client with no bearer header, so the hook is reached without the admin's
            // sign-in.
            var plain = new HttpClient { BaseAddress = new Uri(Host.Url) };
            // The subscribe check returns hub.challenge as plain text when the verify token
            // matches.
            Assert.Equal("4711", plain.GetStringAsync("api/WhatsApp/Hook?hub.mode=subscribe&hub.challenge=4711&hub.verify_token=YOUR_WHATSAPP_VERIFY_TOKEN").Result);
            // A wrong verify token gets 400 instead of the challenge.
            Assert.Equal(HttpStatusCode.BadRequest, plain.GetAsync("api/WhatsApp/Hook?hub.mode=subscribe&hub.challenge=4711&hub.verify_token=wrong").Result.StatusCode);
            // An event with an empty entry list is still acknowledged.
            var r = plain.PostAsync("api/WhatsApp/Hook", new StringContent("{\"object\":\"whatsapp_business_account\",\"entry\":[]}", Encoding.UTF8, "application/json")).Result;
            Assert.Equal("\"Message Received\"", r.Content.ReadAsStringAsync().Result);
        }
    }
}
