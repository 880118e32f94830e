/*
 * Drives the agency, group life and general ledger web applications end to end. xUnit theories and
 * facts sign in through Host clients, open .aspx pages and post what a page's screen would post.
 * They check the answers against messages, JSON text and rows read back with Db. Rows the tests
 * need are made through the screens themselves or by direct inserts, with most keys and names made
 * unique per run by Unique or Digits. Most tests register deletes with AtEnd or undo.Then for
 * Dispose to run; a few delete in a finally block instead. Screen and Press turn a page's markup
 * plus "NAME=value" strings into the body the page's own script would send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// Agency management, group life, general ledger and their dashboards: every screen opened from the
    /// menu, and the jobs over HTTP signed in as admin, each on rows the test makes itself. Screens post what their
    /// markup holds (the generic save takes the page's own hidden fields: encrypted table, child class, serial field).
    /// </summary>
    public class AgencyGlTests : IDisposable
    {
        /// <summary>
        /// These application ids pick the signed-in client through Host.PageClient and must match
        /// sm_application_menu_t.application_id. The group life rows below also carry 11 as their
        /// application_id, the same number as GroupLife.
        /// </summary>
        const int Gl = 8, GroupLife = 11, Agency = 20;

        /// <summary>
        /// xUnit builds a new instance of the class for every test case and disposes it afterwards,
        /// so this list only ever holds the deletes of one test.
        /// </summary>
        readonly Cleanup undo = new Cleanup();

        /// <summary>Deletes the rows the test made, by their exact key, the last made first.</summary>
        public void Dispose()
        {
            // xUnit calls Dispose after the test whether its assertions passed or threw, so rows
            // made before a failing assert are still removed.
            undo.Run();
        }

        /// <summary>Runs the delete, with the value (a key or a unique name the test made) as :V, when the test ends.</summary>
        void AtEnd(string delete, string value)
        {
            // The lambda keeps the statement and the value until cleanup runs. The statement must
            // name its bind variable :V, because that is the only parameter supplied.
            undo.Then(() => Db.Execute(delete, new OracleParameter("V", value)));
        }

        /// <summary>Removes, when the test ends, the agent of the CNIC with its designation, hierarchy and level changes and log.</summary>
        void MadeAgent(string cnic)
        {
            // The agent row's delete is registered first. With cleanup running the last registered
            // first, the six child deletes below then run while am_agent_t still holds the CNIC
            // their subselect uses to find the agent_id.
            AtEnd("delete from am_agent_t where org_id = 1 and cnic = :V", cnic);
            // Each table name is joined into the SQL text, while the CNIC stays a bound value. The
            // list covers the designation, hierarchy change, level change, channel model and
            // hierarchy log rows tied to the agent.
            foreach (string t in new[] { "am_agent_designation_t", "am_agent_hierarchy_change_t", "am_hierarchy_channel_model_t", "am_agent_level_change_t",
                "am_level_channel_model_t", "am_agt_hierarchy_log_t" })
                AtEnd("delete from " + t + " where org_id = 1 and agent_id in (select agent_id from am_agent_t where org_id = 1 and cnic = :V)", cnic);
        }

        /// <summary>
        /// Each row is (application id, page path relative to the signed-in client). The path must
        /// equal menu_url exactly, since the menu query compares them with =.
        /// </summary>
        public static IEnumerable<object[]> Pages()
        {
            // Agency screens live under AgencyManagment/, so that prefix is added to every name
            // here, including the nested report parameter page.
            foreach (var p in new[] { "AgentAdminPortal", "AgentAuthoritySetup", "AgentChangeHierarchyProcess", "AgentChangeHierarchyProcessInquiry",
                "AgentCommissionTransferInquiry", "AgentCommissionTransferSetup", "AgentCompensationSetup", "AgentLevelChange", "AgentLevelChangeProcess",
                "AgentLevelChangeProcessInquiry", "AgentLv1PersistencyBonusInquiry", "AgentLv1PersistencyBonusSetup", "AgentLv1ProductionBonusInquiry",
                "AgentLv1ProductionBonusSetup", "AgentLv1SalaryValidationInquiry", "AgentLv1SalaryValidationSetup", "AgentMemberShipTransferInquiry",
                "AgentMemberShipTransferSetup", "AgentReinstateReasonSetup", "AgentReinstationSetup", "AgentSetup", "AgentTerminationSetup", "ChannelSetup",
                "CompensationSetup", "CompensationTypeSetup", "Designation", "HierarchyChangeReason", "KPITypeSetup", "PartnerSetup",
                "PersistancyCalculationInquiry", "PersistancyCalculationProcess", "PolicyLookUp", "ProductionComissionInquiry", "ProductionComissionProcess",
                "SurplusProcessEntry", "SurplusProcessInquiry", "TerminatonReason", "TransferReason", "TravelPolicyVerification", "VehicleRegistration",
                "Report/AMReportParameter/AMReportParameter" })
                yield return new object[] { Agency, "AgencyManagment/" + p + ".aspx" };
            // These three agency dashboards sit under the FintechAnalysis viewer folder instead of
            // AgencyManagment/, but are still checked under the agency application.
            foreach (var p in new[] { "AMAgentViewer", "AMProductsViewer", "AMRegionViewer" })
                yield return new object[] { Agency, "FintechAnalysis/DashboardViewers/" + p + ".aspx" };
            // These names already carry their folder, so only the .aspx extension is added; all of
            // them are checked under the ledger application id.
            foreach (var p in new[] { "GLAPP/KnockOff", "GLAPP/VoucherEntry", "GLAPP/VoucherEntryNew", "GLAPP/VoucherEntryReport", "GLAPP/VoucherInquiry",
                "Analysis/TakafulVariableSetup", "FintechAnalysis/DashboardViewers/ExecutiveDashboardViewer", "FintechAnalysis/DashboardViewers/ILBussinessViewer",
                "FintechAnalysis/DashboardViewers/ILClaimsDataViewer", "FintechAnalysis/PivotGrids/ClaimRegisterPivotGrid",
                "FintechAnalysis/SpreadsheetViewers/ILSpreadSheetViewer" })
                yield return new object[] { Gl, p + ".aspx" };
            // A single group life page is checked, under its own application id.
            yield return new object[] { GroupLife, "FintechAnalysis/PivotGrids/GroupLifePivotGrid.aspx" };
        }

        /// <summary>Each screen is in its application's menu and opens signed in with its form.</summary>
        [Theory, MemberData(nameof(Pages))]
        public void Page_opens_from_the_menu_with_its_form(int app, string path)
        {
            // The menu is queried first, so a page that opens by URL but is absent from its
            // application's menu still fails. The count is compared as the text "0".
            Assert.NotEqual("0", Db.Scalar("select count(*) from sm_application_menu_t where application_id = :A and menu_url = :U",
                new OracleParameter("A", app), new OracleParameter("U", path)));
            string html = Host.OpenPage(Host.PageClient(app), path);
            Assert.Contains("<form", html);
            // Any one of these counts as a rendered screen: a data-screen block, a named input,
            // markup with a dx- prefix, or a table.
            Assert.Matches("data-screen|<input[^>]+name=|dx-|<table", html);
            // The word Exception anywhere in the page, for instance in a rendered error, fails the
            // test even when the form is present.
            Assert.DoesNotContain("Exception", html);
        }

        // ---- helpers ----

        static string Unique(string prefix) { return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// Each of the 16 bytes of a new GUID gives one digit as byte % 10; a byte of 167 gives
        /// "7". The string therefore has 16 digits, and n can be at most 16. Several callers put a
        /// fixed leading digit in front of the result.
        /// </summary>
        static string Digits(int n) { return string.Concat(Guid.NewGuid().ToByteArray().Select(b => (b % 10).ToString())).Substring(0, n); }

        /// <summary>
        /// What the page's screen script posts for a button of the n-th screen: its fields by name (data-column fields also
        /// as Columns/Values, data-template fields filled in), with the given values put in.
        /// </summary>
        static Dictionary<string, object> Screen(string html, int screen, Dictionary<string, string> values)
        {
            // Splitting on the opening of each screen div leaves the markup before the first
            // screen at index 0, so screen 1 is the first data-screen block. Each part runs up to
            // the next screen, and the last part runs to the end of the page, so fields after the
            // last screen count as its own.
            string part = Regex.Split(html, "<div data-screen")[screen];
            var data = new Dictionary<string, object>();
            var columns = new List<string>();
            var vals = new List<string>();
            var templates = new Dictionary<string, string>();
            // Group 1 holds the tag name and group 2 the raw attribute text. Textarea and button
            // elements are not matched, so they never reach the posted body.
            foreach (Match m in Regex.Matches(part, "<(input|select)\\b([^>]*)>"))
            {
                string a = m.Groups[2].Value;
                var name = Regex.Match(a, "\\bname=\"([^\"]+)\"");
                // Fields without a name are skipped. So are names starting with two underscores,
                // which covers ASP.NET's own hidden state fields such as __VIEWSTATE.
                if (!name.Success || name.Groups[1].Value.StartsWith("__")) continue;
                string n = name.Groups[1].Value;
                var v = Regex.Match(a, "\\bvalue=\"([^\"]*)\"");
                // A value the caller passed wins. Otherwise an input takes its value attribute
                // with HTML entities decoded, and anything else is empty. A select never takes a
                // default, since its chosen option is not read.
                string value = values.ContainsKey(n) ? values[n] : v.Success && m.Groups[1].Value == "input" ? WebUtility.HtmlDecode(v.Groups[1].Value) : "";
                // A multi-select is posted as a string array, so "1,2," gives ["1","2"]. The
                // continue skips the column and template handling for it.
                if (a.Contains(" multiple")) { data[n] = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries); continue; }
                // Every data-column field is recorded even when its value is empty, so Columns and
                // Values stay the same length and pair up by position.
                if (a.Contains("data-column")) { columns.Add(n); vals.Add(value); }
                // Empty values are left out of the by-name fields, so the server sees them as
                // absent rather than as empty strings.
                if (value != "") data[n] = value;
                // The template is only read here and filled after the loop, since it may refer to
                // fields that come later in the screen.
                var t = Regex.Match(a, "data-template=\"([^\"]*)\"");
                if (t.Success) templates[n] = WebUtility.HtmlDecode(t.Groups[1].Value);
            }
            // Values the caller passed for names the screen lacks are added too, so a test can
            // post a field the markup does not show, such as an id from an earlier step. Empty
            // ones are again left out.
            foreach (var kv in values) if (!data.ContainsKey(kv.Key) && kv.Value != "") data[kv.Key] = kv.Value;
            if (columns.Count > 0) { data["Columns"] = columns; data["Values"] = vals; }
            // Each {NAME} in a template becomes that field's posted value, or nothing when it has
            // none; with A=5 and no B, "{A}/{B}" becomes "5/". The result overwrites the field's
            // own value.
            foreach (var kv in templates)
                data[kv.Key] = Regex.Replace(kv.Value, "\\{(\\w+)\\}", m => data.ContainsKey(m.Groups[1].Value) ? data[m.Groups[1].Value].ToString() : "");
            return data;
        }

        /// <summary>Opens the page and presses a button of its n-th screen with the given field values.</summary>
        static string Press(HttpClient http, string page, int screen, string route, params string[] values)
        {
            // Each argument is split at its first '=', so "p1=a=b" gives p1 the value "a=b". An
            // argument without '=', or a name given twice, throws before anything is posted.
            var v = values.ToDictionary(s => s.Substring(0, s.IndexOf('=')), s => s.Substring(s.IndexOf('=') + 1));
            // The page is opened again for every press, so the hidden fields posted are the ones
            // the page renders at that moment for this client.
            return Host.Post(http, route, Screen(Host.OpenPage(http, page), screen, v));
        }

        /// <summary>
        /// The lookup filters by CNIC alone, without org_id. The callers' CNICs come fresh from
        /// Digits(13), so a single row is expected.
        /// </summary>
        static string AgentId(string cnic) { return Db.Scalar("select agent_id from am_agent_t where cnic = :C", new OracleParameter("C", cnic)); }

        // ---- agency management ----

        public static IEnumerable<object[]> Setups()
        {
            // Each row is (application id, setup page, name field, table). The name field is both
            // the field posted on screen 1 and the column the cleanup deletes by.
            yield return new object[] { Agency, "AgencyManagment/ChannelSetup.aspx", "CHANNEL_NAME", "am_distribution_channel_t" };
            yield return new object[] { Agency, "AgencyManagment/Designation.aspx", "DESIGNATION_NAME", "am_designation_t" };
            yield return new object[] { Agency, "AgencyManagment/HierarchyChangeReason.aspx", "DESCRIPTION", "am_agent_hierarchy_reason_t" };
            yield return new object[] { Agency, "AgencyManagment/TerminatonReason.aspx", "DESCRIPTION", "am_termination_reason_t" };
            yield return new object[] { Agency, "AgencyManagment/TransferReason.aspx", "DESCRIPTION", "am_agent_transfer_reason_t" };
            yield return new object[] { Agency, "AgencyManagment/AgentReinstateReasonSetup.aspx", "DESCRIPTION", "am_agent_reinstate_reason_t" };
            yield return new object[] { Agency, "AgencyManagment/KPITypeSetup.aspx", "KPI_DESCRIPTION", "am_kpi_type_t" };
            yield return new object[] { Agency, "AgencyManagment/CompensationTypeSetup.aspx", "COMPENSATION_TYPE_NAME", "am_compensation_type_t" };
            yield return new object[] { Agency, "AgencyManagment/VehicleRegistration.aspx", "MAKE_NAME", "am_vehicle_make_t" };
            yield return new object[] { Agency, "AgencyManagment/PartnerSetup.aspx", "PARTNER_NAME", "am_partner_t" };
            yield return new object[] { Gl, "Analysis/TakafulVariableSetup.aspx", "VARIABLE_NAME", "tk_variable_setup_t" };
        }

        /// <summary>A setup screen saves a new name, lists it, and refuses the same name again with the code's message.</summary>
        [Theory, MemberData(nameof(Setups))]
        public void Setup_saves_lists_and_refuses_a_duplicate(int app, string page, string nameField, string table)
        {
            var http = Host.PageClient(app);
            string name = Unique("T");
            // The delete is registered before the save, so a failure at any later step still
            // removes the row.
            AtEnd("delete from " + table + " where org_id = 1 and " + nameField + " = :V", name);
            // The first save must succeed with only the name supplied; the screen's own defaults
            // fill the rest.
            Assert.Equal("Record Saved Successfully", Host.Message(Press(http, page, 1, "api/DB/SaveDataSecure", nameField + "=" + name)));
            // The list press posts only the screen's defaults, and the new name must appear
            // somewhere in its answer.
            Assert.Contains(name, Press(http, page, 1, "api/DB/GetDataNewSecure"));
            // The same name is posted a second time, and the answer must be the refusal that names
            // the value rather than a second save.
            Assert.Equal("Record Exists with Value: " + name, Host.Message(Press(http, page, 1, "api/DB/SaveDataSecure", nameField + "=" + name)));
        }

        /// <summary>Agent setup checks its required name and a CNIC already taken, with the code's own messages.</summary>
        [Fact]
        public void Agent_setup_shows_the_codes_messages_for_an_empty_name_and_a_taken_cnic()
        {
            var http = Host.PageClient(Agency);
            const string page = "AgencyManagment/AgentSetup.aspx";
            string cnic = Digits(13);
            MadeAgent(cnic);
            // The first press leaves AGENT_NAME out, so the expected answer is the required-field
            // message for the agent name.
            Assert.Equal("Please Enter Value for: Agent Name", Host.Message(Press(http, page, 1, "api/DB/SaveDataSecure", "CNIC=" + cnic)));
            // The second press supplies both fields and saves. The generated agent_code is then
            // read back by CNIC and must start with AGT-.
            Assert.Equal("Record Saved Successfully", Host.Message(Press(http, page, 1, "api/DB/SaveDataSecure", "AGENT_NAME=" + Unique("Agent"), "CNIC=" + cnic)));
            Assert.StartsWith("AGT-", Db.Scalar("select agent_code from am_agent_t where cnic = :C", new OracleParameter("C", cnic)));
            // A third press with a different name but the same CNIC must be refused with the
            // message that names the CNIC.
            Assert.Equal("Agent found on CNIC No. " + cnic, Host.Message(Press(http, page, 1, "api/DB/SaveDataSecure", "AGENT_NAME=" + Unique("Agent"), "CNIC=" + cnic)));
        }

        /// <summary>
        /// An agent set up under a manager, moved to another manager by a hierarchy change (header, line, post),
        /// and the agent's hierarchy log shows the move; the agent's designation is read back for the partner, channel and model.
        /// </summary>
        [Fact]
        public void Agent_is_set_up_under_a_manager_and_moved_in_the_hierarchy()
        {
            var http = Host.PageClient(Agency);
            const string setup = "AgencyManagment/AgentSetup.aspx", change = "AgencyManagment/AgentChangeHierarchyProcess.aspx";
            // The channel is made through its own setup screen and its id is read back by the
            // unique name.
            string channel = Unique("Channel");
            AtEnd("delete from am_distribution_channel_t where org_id = 1 and channel_name = :V", channel);
            Press(http, "AgencyManagment/ChannelSetup.aspx", 1, "api/DB/SaveDataSecure", "CHANNEL_NAME=" + channel);
            string channelId = Db.Scalar("select channel_id from am_distribution_channel_t where channel_name = :N", new OracleParameter("N", channel));
            // The new channel gets a model row with id 1 named Direct, which the designation rows
            // below post as MODEL_ID=1.
            Db.Execute("insert into am_channel_model_t (org_id, channel_id, model_id, model_name) values (1, :C, 1, 'Direct')", new OracleParameter("C", Convert.ToDecimal(channelId)));
            AtEnd("delete from am_channel_model_t where org_id = 1 and channel_id = :V and model_id = 1", channelId);
            var ids = new List<string>();
            // Two managers and the agent are made the same way, each with its own CNIC registered
            // for cleanup before the save.
            foreach (var who in new[] { "Manager A", "Manager B", "Agent" })
            {
                string cnic = Digits(13);
                MadeAgent(cnic);
                Assert.Equal("Record Saved Successfully", Host.Message(Press(http, setup, 1, "api/DB/SaveDataSecure", "AGENT_NAME=" + Unique(who), "CNIC=" + cnic)));
                ids.Add(AgentId(cnic));
            }
            // ids holds the three in the order made: managers at 0 and 1, the agent at 2.
            string managerA = ids[0], managerB = ids[1], agent = ids[2];
            // Screen 2 of agent setup writes each designation row. Both managers get SUPERVISOR_ID
            // 0, and the agent is placed under manager A, all on partner 1, the new channel, model
            // 1 and designation 1.
            foreach (var (id, sup) in new[] { (managerA, "0"), (managerB, "0"), (agent, managerA) })
                Assert.Equal("Record Saved Successfully", Host.Message(Press(http, setup, 2, "api/DB/SaveDataSecure", "AGENT_ID=" + id, "PARTNER_ID=1",
                    "CHANNEL_ID=" + channelId, "MODEL_ID=1", "DESIGNATION_ID=1", "SUPERVISOR_ID=" + sup)));

            // Screen 1 of the change page makes the header for today with reason 1. Its change id
            // is then taken as the largest one for this agent, who is new, so only this header can
            // match.
            Press(http, change, 1, "api/DB/SaveDataSecure", "AGENT_ID=" + agent, "CHANGE_DATE=" + DateTime.Today.ToString("yyyy-MM-dd"), "CHANGE_REASON=1");
            string changeId = Db.Scalar("select max(change_id) from am_agent_hierarchy_change_t where agent_id = :A", new OracleParameter("A", Convert.ToDecimal(agent)));
            // Screen 2 saves the line that moves the agent from manager A to manager B. The
            // expected text must match the service's message exactly.
            Assert.Equal("Hirarchy Has Been Changed", Host.Message(Press(http, change, 2, "api/AgentChangeHierarchy/SaveChildRecords", "ChangeId=" + changeId,
                "AgentId=" + agent, "PartnerId=1", "ChannelId=" + channelId, "ModelId=1", "PreviousSupervisorId=" + managerA, "NewSupervisorId=" + managerB)));
            // Posting sets POST_FLAG to Y on the change; the designation row is checked after this
            // step.
            Assert.Equal("Record Has Been Posted", Host.Message(Press(http, change, 2, "api/AgentChangeHierarchy/UpdateHierarchyFlag", "ChangeId=" + changeId,
                "RecordType=POST_FLAG", "DocType=Y")));

            // The agent's designation row must now name manager B as supervisor.
            Assert.Equal(managerB, Db.Scalar("select supervisor_id from am_agent_designation_t where agent_id = :A", new OracleParameter("A", agent)));
            // Screen 3 asks for the agent's hierarchy log on the new channel and model 1, as p1 to
            // p3.
            string log = Press(http, setup, 3, "api/AgentSetup/GetAgentHierarchy", "p1=" + agent, "p2=" + channelId, "p3=1");
            Assert.Contains("\"NEW_SUPERVISOR\":", log);
            // CREATION_DATE is expected as today with a two-digit day, an English three-letter
            // month and a two-digit year. It is written with the invariant culture so the month
            // name does not follow the machine's locale.
            Assert.Contains("\"CREATION_DATE\":\"" + DateTime.Today.ToString("dd-MMM-yy", System.Globalization.CultureInfo.InvariantCulture) + "\"", log);
            // The log must also contain manager B's name as read from am_agent_t.
            Assert.Contains(Db.Scalar("select agent_name from am_agent_t where agent_id = :A", new OracleParameter("A", managerB)), log);
            // The inquiry lookup, posted with the screen's defaults only, must list the change id.
            Assert.Contains(changeId, Press(http, "AgencyManagment/AgentChangeHierarchyProcessInquiry.aspx", 1, "api/AgentChangeHierarchy/GetHierarchyInquiryLookup"));
            // the agent's designation for the partner, channel and model
            Assert.Equal("1", (string)JArray.Parse(Host.Post(http, "api/AgentChangeHierarchy/GetAgentDesignationId", new { o = "1", p1 = agent, p2 = "1", p3 = channelId, p4 = "1" }))
                .Single()["DESIGNATION_ID"]);
        }

        /// <summary>
        /// Production commission: a deferred commission of an agent's policy is read, a process is saved for it, its lines
        /// are saved and calculated, and the process and its lines are listed.
        /// </summary>
        [Fact]
        public void Agent_commission_is_processed()
        {
            var http = Host.PageClient(Agency);
            // The document number is "T" plus nine digits, and the agent id is "2" plus seven
            // digits, an eight-figure number not expected to match an existing agent.
            string doc = "T" + Digits(9), agent = "2" + Digits(7);
            // Each statement below gets a fresh parameter object for the document number from this
            // factory rather than sharing one.
            Func<string, OracleParameter> d = v => new OracleParameter("D", v);
            // keys and keyValues list the same twelve key columns in the same order. Every insert
            // below therefore writes one policy's key the same way, and the later deletes by year
            // and document number find all its rows.
            string keys = "org_id, branch_id, application_id, main_product_code, sub_product_code, takaful_type, document_type, document_no, record_type, " +
                "document_year, issue_count, endorsement_no";
            // year 2000: the text document number stays out of the year whose numbers the individual life code takes as max + 1
            string keyValues = "1, 1, '13', 1, 1, 'I', 'P', :D, 'O', '2000', '1', '0'";
            AtEnd("delete from am_agent_t where org_id = 1 and agent_id = :V", agent);
            foreach (string t in new[] { "il_doc_header_t", "il_doc_allocationdtl_t", "il_doc_alloc_dtl_comm_t", "il_prod_comm_process_dtl_t" })
                AtEnd("delete from " + t + " where org_id = 1 and application_id = '13' and document_year = '2000' and document_no = :V", doc);
            AtEnd("delete from il_production_comm_process_t where org_id = 1 and agent_id = :V", agent);
            Db.Execute("insert into am_agent_t (org_id, agent_id, agent_name) values (1, :A, :N)", new OracleParameter("A", agent), new OracleParameter("N", "Agent " + agent));
            // The header also sets master_ref_no to the document number, with channel, model and
            // partner 1. The agent id goes into the SQL text as plain digits.
            Db.Execute("insert into il_doc_header_t (" + keys + ", master_ref_no, agent_id, channel_id, model_id, partner_id) values (" + keyValues + ", :D, " + agent + ", 1, 1, 1)", d(doc));
            // One allocation line with 1000 paid; the commission row below refers to it through
            // allocation_id 1 and sub_serial_no 1.
            Db.Execute("insert into il_doc_allocationdtl_t (" + keys + ", allocation_id, sub_serial_no, contribution_paid_amt, allocation_type) values (" + keyValues + ", 1, 1, 1000, 1)", d(doc));
            // The commission row is deferred (deferred_tag Y) and dated today, for the test agent
            // at designation level 1. Its rate of 10 and amount of 100 agree, as 10 percent of the
            // 1000 paid.
            Db.Execute("insert into il_doc_alloc_dtl_comm_t (" + keys + ", allocation_id, sub_serial_no, serial_no, agent_id, designation_id, designation_level, " +
                "commission_rate, commission_amount, transaction_date, month_no, allocation_type, transaction_type, deferred_tag, agency_type, installment_no, " +
                "bus_credit_regular) values (" + keyValues + ", 1, 1, 1, " + agent + ", 1, 1, 10, 100, trunc(sysdate), 1, 1, '1', 'Y', 'P', 1, 100)", d(doc));
            const string page = "AgencyManagment/ProductionComissionProcess.aspx";
            // The window runs from yesterday to tomorrow, so a row dated trunc(sysdate) falls
            // inside it at any time of day. This screen takes its dates as dd-MM-yyyy.
            string from = DateTime.Today.AddDays(-1).ToString("dd-MM-yyyy"), to = DateTime.Today.AddDays(1).ToString("dd-MM-yyyy");

            // SaveProcessMaster answers with the new process id alone, so the whole answer must be
            // digits.
            string process = Press(http, page, 1, "api/ProductionCommisionProcess/SaveProcessMaster", "DateFrom=" + from, "DateTo=" + to,
                "DesignationLevel=1", "AgentId=" + agent, "ProductionType=P", "ProductionPartner=1", "PersistencyType=A");
            Assert.Matches("^\\d+$", process);
            // The deferred commission query is posted directly, for org 1, partner 1 and the test
            // agent over the same window with production type P. Exactly one row, the one inserted
            // above, must come back.
            var rows = JArray.Parse(Host.Post(http, "api/ProductionCommisionProcess/GetDefferedProposal",
                new { o = "1", p1 = "1", p2 = agent, p6 = from, p7 = to, p9 = "P", StringRecord = new[] { "1" } }));
            Assert.Single(rows);
            // The returned rows are posted back unchanged as the process's lines.
            // UpdateProcessChild then calculates them for level 1 and persistency type A.
            Assert.Equal("Record Has Been Saved", Host.Message(Host.Post(http, "api/ProductionCommisionProcess/SaveProcessChild", new { OrgId = 1, ProcessTypeId = process, dtRecords = rows })));
            Assert.Equal("Process has been completed", Host.Message(Host.Post(http, "api/ProductionCommisionProcess/UpdateProcessChild",
                new { OrgId = 1, ProcessTypeId = process, DesignationLevel = 1, PersistencyType = "A" })));
            // The process's lines must now include the document number.
            Assert.Contains(doc, Host.Post(http, "api/ProductionCommisionProcess/GetChildRecords", new { o = "1", p1 = process }));
            // The inquiry takes its dates with slashes instead of dashes, and its JSON must carry
            // the process id as a bare number.
            Assert.Contains("\"PROCESS_ID\":" + process, Press(http, "AgencyManagment/ProductionComissionInquiry.aspx", 1, "api/ProductionCommissionInquiry/GetLookUp",
                "p1=" + DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), "p2=" + DateTime.Today.AddDays(1).ToString("dd/MM/yyyy")));

            // the agency report's commission detail, from its parameter page's form
            string form = Host.OpenPage(http, "AgencyManagment/Report/AMReportParameter/AMReportParameter.aspx");
            // The regex needs type, name and value in exactly that order, so only text and hidden
            // inputs written that way are copied. ToDictionary throws if a name repeats.
            var fields = Regex.Matches(form, "<input type=\"(?:text|hidden)\" name=\"(\\w+)\" value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // ReportParam is set to CD, and the answer is later expected to contain
            // Commission_Detail. The dates are a two-digit day, a month abbreviation in the
            // current culture and a four-digit year, lower-cased.
            fields["ReportParam"] = "CD";
            fields["DateFrom"] = DateTime.Today.AddDays(-1).ToString("dd-MMM-yyyy").ToLower();
            fields["DateTo"] = DateTime.Today.AddDays(1).ToString("dd-MMM-yyyy").ToLower();
            // The fields are posted as a plain form to AMReport.aspx rather than as a postback of
            // the parameter page. Blocking on Result keeps the test synchronous.
            string report = http.PostAsync("AgencyManagment/Report/AMReportParameter/AMReport.aspx", new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("Commission_Detail", report);
            Assert.Contains(doc, report);
            // with no dates, another channel's commission leaves the document (channel 1) out
            fields["DateFrom"] = fields["DateTo"] = "";
            fields["Channel"] = "2";
            report = http.PostAsync("AgencyManagment/Report/AMReportParameter/AMReport.aspx", new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("Commission_Detail", report);
            Assert.DoesNotContain(doc, report);
        }

        /// <summary>
        /// The bonus, salary validation, persistency and surplus processes each save a process and their inquiry lists it.
        /// </summary>
        [Theory]
        [InlineData("AgentLv1PersistencyBonusSetup", "AgtLv1PersistencyBonusSetup", "AgentLv1PersistencyBonusInquiry", "AgtLv1PersistencyBonusSetup", "AM_LV1_PERS_BONUS_HEADER_T")]
        [InlineData("AgentLv1ProductionBonusSetup", "AgtLv1ProductionBonusSetup", "AgentLv1ProductionBonusInquiry", "AgtLv1ProductionBonusSetup", "AM_LV1_PROD_BONUS_HEADER_T")]
        [InlineData("AgentLv1SalaryValidationSetup", "AgtLv1SalaryValidSetup", "AgentLv1SalaryValidationInquiry", "AgtLv1SalaryValidSetup", "AM_LV1_SLRY_HEADER_T")]
        [InlineData("PersistancyCalculationProcess", "PersistancyCalculationProcess", "PersistancyCalculationInquiry", "PersistancyCalculationProcess", "AM_PERSISTANCY_PROCESS_T")]
        public void Agency_process_is_saved_and_listed(string page, string controller, string inquiry, string lookupController, string table)
        {
            var http = Host.PageClient(Agency);
            // This screen and its inquiry both take dd/MM/yyyy, one day either side of today.
            string from = DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), to = DateTime.Today.AddDays(1).ToString("dd/MM/yyyy");
            // The largest process id before the save is remembered, because the new row has no key
            // the test chooses.
            string last = Db.Scalar("select max(process_id) from " + table + " where org_id = 1");
            // At cleanup the largest id is read again. Only when it differs from the remembered
            // one is the row with that id deleted, so a failed save deletes nothing.
            undo.Then(() =>
            {
                string made = Db.Scalar("select max(process_id) from " + table + " where org_id = 1");
                if (made != last) Db.Execute("delete from " + table + " where org_id = 1 and process_id = :V", new OracleParameter("V", made));
            });
            // All four processes post the same set of fields to their own controller's
            // SaveProcessMaster.
            string answer = Host.Message(Press(http, "AgencyManagment/" + page + ".aspx", 1, "api/" + controller + "/SaveProcessMaster", "FromDate=" + from, "ToDate=" + to,
                "AsAtDate=" + DateTime.Today.ToString("dd/MM/yyyy"), "PartnerId=1", "ChannelId=1", "ModelId=1", "AgentId=1", "PersistencyType=A"));
            Assert.Equal("Record Has Been Saved", answer);
            // The new process is taken as the largest id after the save.
            string id = Db.Scalar("select max(process_id) from " + table + " where org_id = 1");
            // The lookup writes the id with a trailing .0, so an id of 15 is expected as
            // "PROCESS_ID":15.0.
            Assert.Contains("\"PROCESS_ID\":" + id + ".0", Press(http, "AgencyManagment/" + inquiry + ".aspx", 1, "api/" + lookupController + "/GetLookUp", "p1=" + from, "p2=" + to));
        }

        /// <summary>The surplus process checks its as-at date, then saves a process that its inquiry lists.</summary>
        [Fact]
        public void Surplus_process_is_saved_and_listed()
        {
            var http = Host.PageClient(Agency);
            const string page = "AgencyManagment/SurplusProcessEntry.aspx";
            // The amount is "7" plus five digits and is also the value the cleanup deletes by.
            string today = DateTime.Today.ToString("dd/MM/yyyy"), amount = "7" + Digits(5);
            AtEnd("delete from il_doc_surplus_process_hd_t where org_id = 1 and total_amount = :V", amount);
            // The first press leaves p1 out and must get the as-at date message, so p1 carries the
            // as-at date. The second press adds p1 and saves.
            Assert.Equal("Please Select As At Date.", Host.Message(Press(http, page, 1, "api/SurplusProcess/SaveProcessMaster", "p7=" + today, "p2=A", "p3=" + amount)));
            Assert.Equal("Record Saved Successfully", Host.Message(Press(http, page, 1, "api/SurplusProcess/SaveProcessMaster", "p1=" + today, "p7=" + today, "p2=A", "p3=" + amount)));
            // The inquiry's window is p5 to p6, one day either side of today, and the saved amount
            // must appear as a bare number.
            Assert.Contains("\"TOTAL_AMOUNT\":" + amount, Press(http, "AgencyManagment/SurplusProcessInquiry.aspx", 1, "api/SurplusProcess/GetLookUp",
                "p5=" + DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), "p6=" + DateTime.Today.AddDays(1).ToString("dd/MM/yyyy")));
        }

        /// <summary>Terminations, reinstatements, membership and commission transfers, compensation and authority rows save and list.</summary>
        [Theory]
        [InlineData("AgentTerminationSetup", "TERMINATION_DATE", "TERMINATION_REASON=1", "TERMINATION_TYPE=T", "am_agent_termination_t")]
        [InlineData("AgentReinstationSetup", "REINSTATE_DATE", "REINSTATE_REASON=1", "LOCK_FLAG=N", "am_agent_reinstate_header_t")]
        [InlineData("AgentMemberShipTransferSetup", "TRANSFER_DATE", "TRANSFER_REASON=1", "TRANSFER_TYPE=M", "am_agent_transfer_t")]
        [InlineData("AgentCommissionTransferSetup", "TRANSFER_DATE", "TRANSFER_REASON=1", "TRANSFER_TO_AGENT=1", "am_agent_com_transfer_t")]
        public void Agent_movement_is_saved_and_listed(string page, string dateField, string reason, string other, string table)
        {
            var http = Host.PageClient(Agency);
            // The agent id is "6" plus six digits and is never made in am_agent_t. It only keys
            // the movement row and its cleanup.
            string agent = "6" + Digits(6);
            AtEnd("delete from " + table + " where org_id = 1 and agent_id = :V", agent);
            // Each screen gets the agent, its own date field set to today as yyyy-MM-dd, its
            // reason field and one more field from the InlineData row.
            Assert.Equal("Record Saved Successfully", Host.Message(Press(http, "AgencyManagment/" + page + ".aspx", 1, "api/DB/SaveDataSecure", "AGENT_ID=" + agent,
                dateField + "=" + DateTime.Today.ToString("yyyy-MM-dd"), reason, other)));
            // The list press posts only the screen's defaults, and the agent id must appear as a
            // bare number.
            Assert.Contains("\"AGENT_ID\":" + agent, Press(http, "AgencyManagment/" + page + ".aspx", 1, "api/DB/GetDataNewSecure"));
        }

        /// <summary>A level change: header, the agent's line with the new designation, posted; the agent has the new designation.</summary>
        [Fact]
        public void Agent_level_change_is_posted()
        {
            var http = Host.PageClient(Agency);
            const string page = "AgencyManagment/AgentLevelChangeProcess.aspx";
            var designations = new List<string>();
            // Two designations, at levels 1 and 2, are made through the designation screen, and
            // each id is read back by its unique name.
            foreach (var level in new[] { "1", "2" })
            {
                string name = Unique("Level " + level);
                AtEnd("delete from am_designation_t where org_id = 1 and designation_name = :V", name);
                Press(http, "AgencyManagment/Designation.aspx", 1, "api/DB/SaveDataSecure", "DESIGNATION_NAME=" + name, "DESIGNATION_LEVEL=" + level);
                designations.Add(Db.Scalar("select designation_id from am_designation_t where designation_name = :N", new OracleParameter("N", name)));
            }
            string cnic = Digits(13);
            MadeAgent(cnic);
            // The agent is set up and then given the level 1 designation with no supervisor.
            Press(http, "AgencyManagment/AgentSetup.aspx", 1, "api/DB/SaveDataSecure", "AGENT_NAME=" + Unique("Agent"), "CNIC=" + cnic);
            string agent = AgentId(cnic);
            Press(http, "AgencyManagment/AgentSetup.aspx", 2, "api/DB/SaveDataSecure", "AGENT_ID=" + agent, "PARTNER_ID=1", "CHANNEL_ID=1", "MODEL_ID=1",
                "DESIGNATION_ID=" + designations[0], "SUPERVISOR_ID=0");
            // Screen 1 saves the level change header for today with type P. Its id is the largest
            // one for this new agent.
            Press(http, page, 1, "api/DB/SaveDataSecure", "AGENT_ID=" + agent, "LEVEL_CHANGE_DATE=" + DateTime.Today.ToString("yyyy-MM-dd"), "LEVEL_CHANGE_TYPE=P");
            string id = Db.Scalar("select max(level_change_id) from am_agent_level_change_t where agent_id = :A", new OracleParameter("A", Convert.ToDecimal(agent)));
            // The line moves the agent from the level 1 designation to the level 2 one.
            Assert.Equal("Level Has Been Changed", Host.Message(Press(http, page, 2, "api/AgentLevelChangeProcess/SaveChildRecords", "LevelChangeId=" + id, "AgentId=" + agent,
                "PartnerId=1", "ChannelId=1", "ModelId=1", "PreviousLevelId=" + designations[0], "NewLevelId=" + designations[1], "LevelType=P")));
            Assert.Equal("Record Has Been Posted", Host.Message(Press(http, page, 2, "api/AgentLevelChangeProcess/UpdateLevelFlag", "LevelChangeId=" + id, "RecordType=POST_FLAG", "DocType=Y")));
            // After posting, the agent's designation row must hold the level 2 designation.
            Assert.Equal(designations[1], Db.Scalar("select designation_id from am_agent_designation_t where agent_id = :A", new OracleParameter("A", agent)));
            // The inquiry row must list LEVEL_CHANGE_ID, ORG_ID and AGENT_ID first and in that
            // order, each number ending in .0, with POST_FLAG Y later in the same object. [^}]*
            // keeps the match inside one row.
            Assert.Matches("\"LEVEL_CHANGE_ID\":" + id + "\\.0,\"ORG_ID\":1\\.0,\"AGENT_ID\":" + agent + "\\.0,[^}]*\"POST_FLAG\":\"Y\"",
                Press(http, "AgencyManagment/AgentLevelChangeProcessInquiry.aspx", 1, "api/AgentLevelChangeProcess/GetLevelInquiryLookup"));
        }

        /// <summary>An agent compensation (validation) policy saves and its channel and model list it.</summary>
        [Fact]
        public void Agent_compensation_policy_is_saved_and_listed()
        {
            var http = Host.PageClient(Agency);
            const string page = "AgencyManagment/AgentCompensationSetup.aspx";
            // The model id is "4" plus five digits, so the list for channel 1 and this model is
            // expected to hold this policy.
            string text = Unique("Policy"), model = "4" + Digits(5);
            AtEnd("delete from am_agt_validation_policy_t where org_id = 1 and policy_description = :V", text);
            // The policy runs from the first to the last day of the current year, in dd/MM/yyyy,
            // and is active.
            Assert.Equal("Record Has Been Saved", Host.Message(Press(http, page, 1, "api/CompensationSetup/SaveRecord", "CHANNEL_ID=1", "MODEL_ID=" + model,
                "POLICY_DESCRIPTION=" + text, "POLICY_START_DATE=01/01/" + DateTime.Today.Year, "POLICY_END_DATE=31/12/" + DateTime.Today.Year, "ACTIVE_TAG=Y")));
            // The list is asked for channel 1 as p1 and the same model as p2.
            Assert.Contains(text, Press(http, page, 1, "api/CompensationSetup/GetAllValidationPolicies", "p1=1", "p2=" + model));
        }

        /// <summary>Travel policy verification asks for both numbers with its own message, then finds the policy by them.</summary>
        [Fact]
        public void Travel_policy_is_verified_by_policy_and_passport_number()
        {
            string policy = "TPV" + Digits(8), passport = "P" + Digits(8);
            // The policy is inserted straight into the table the screen searches, after its delete
            // is registered.
            AtEnd("delete from travle_policy_t where org_id = 1 and policy_number = :V", policy);
            Db.Execute("insert into travle_policy_t (org_id, branch_id, policy_number, passport_no, full_name) values (1, 1, :P, :N, 'Traveller')",
                new OracleParameter("P", policy), new OracleParameter("N", passport));
            var http = Host.PageClient(Agency);
            const string path = "AgencyManagment/TravelPolicyVerification.aspx";
            // Each search opens the page afresh and posts it back with both boxes and the Search
            // button, then returns the page text.
            Func<string, string, string> search = (p, n) => Host.PostBack(http, path, Host.OpenPage(http, path), new Dictionary<string, string>
                { { "POLICY_NUMBER", p }, { "PASSPORT_NUMBER", n }, { "btnSearch", "Search" } }).Content.ReadAsStringAsync().Result;
            // A blank passport number must bring the page's message, and the full pair must show
            // the policy number in a table cell.
            Assert.Contains("Please Enter Policy Number and Passport Number", search(policy, ""));
            Assert.Contains("<td>" + policy + "</td>", search(policy, passport));
        }

        // ---- general ledger ----

        /// <summary>A journal voucher with two lines is entered, balanced, and shows in the voucher inquiry with its lines.</summary>
        [Fact]
        public void Journal_voucher_with_two_lines_is_balanced_and_shows_in_the_inquiry()
        {
            var http = Host.PageClient(Gl);
            const string page = "GLAPP/VoucherEntry.aspx";
            // The unique description is the cleanup's only handle, since the voucher number comes
            // from the save.
            string year = DateTime.Today.Year.ToString(), text = Unique("JV");
            string debit = "9" + Digits(7), credit = "8" + Digits(7);
            AtEnd("delete from gl_voucher_header_t where org_id = 1 and voucher_description = :V", text);
            // The detail, sub-ledger and approval rows are found through headers with this
            // description, matched on org, branch, type, fiscal year and number. They are
            // registered after the header delete, so with last-registered-first cleanup they run
            // while the header still exists.
            foreach (string t in new[] { "gl_voucher_detail_t", "gl_sub_ledger_detail_t", "gl_voucher_approval_history_t" })
                AtEnd("delete from " + t + " where (org_id, branch_id, voucher_type, fiscal_year, voucher_no::text) in (select org_id, branch_id, voucher_type, " +
                    "fiscal_year, voucher_no from gl_voucher_header_t where org_id = 1 and voucher_description = :V)", text);
            foreach (var coa in new[] { debit, credit })
                AtEnd("delete from chart_of_account_gl_t where org_id = 1 and coa_code = :V", coa);
            // Two active level-4 accounts are inserted, one to debit and one to credit, after
            // their deletes are registered.
            foreach (var coa in new[] { debit, credit })
                Db.Execute("insert into chart_of_account_gl_t (org_id, coa_code, coa_desc, coa_level, coa_active) values (1, :C, :D, 4, 'Y')",
                    new OracleParameter("C", coa), new OracleParameter("D", "Account " + coa));
            // The header is a JV dated today in the current fiscal year, with an amount of 250.
            Assert.Equal("Voucher Header Saved Successfully", Host.Message(Press(http, page, 1, "api/GLApp/SaveHeader", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year,
                "VOUCHER_DATE=" + DateTime.Today.ToString("dd/MM/yyyy"), "VOUCHER_DESCRIPTION=" + text, "VOUCHER_AMOUNT=250")));
            // The voucher number is read back by the unique description.
            string no = Db.Scalar("select voucher_no from gl_voucher_header_t where voucher_description = :D", new OracleParameter("D", text));
            // Two lines: 250 debit on the first account and 250 credit on the second, both in PKR
            // at rate 1, so each side totals 250.
            foreach (var line in new[] { new[] { debit, "250", "0" }, new[] { credit, "0", "250" } })
                Press(http, page, 2, "api/VoucherEntry/AddVoucherDetail", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year, "VOUCHER_NO=" + no, "COA_CODE=" + line[0],
                    "COST_CENTER_CODE=01", "ROW_DESCRIPTION=" + text, "DEBIT_BASE_CURR=" + line[1], "CREDIT_BASE_CURR=" + line[2], "CURRENCY_CODE=PKR", "EXCHANGE_RATE=1");
            Assert.Equal("Debit/Credit matched", Host.Message(Press(http, page, 1, "api/VoucherEntry/VerifySumDebitAndCredit", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year, "VOUCHER_NO=" + no)));
            // Loading the details must give exactly two rows.
            Assert.Equal(2, JArray.Parse(Press(http, page, 2, "api/VoucherEntry/LoadVoucherDetail", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year, "VOUCHER_NO=" + no)).Count);
            // The inquiry is filtered by year (p3) and voucher type (p4). It must show both the
            // description and the voucher number as a quoted string.
            string inquiry = Press(http, "GLAPP/VoucherInquiry.aspx", 1, "api/VoucherEntry/GetLookUp", "p3=" + year, "p4=JV");
            Assert.Contains(text, inquiry);
            Assert.Contains("\"VOUCHER_NO\":\"" + no + "\"", inquiry);
            // a line of 0.40 more on the debit side leaves the voucher out of balance by a fraction
            Press(http, page, 2, "api/VoucherEntry/AddVoucherDetail", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year, "VOUCHER_NO=" + no, "COA_CODE=" + debit,
                "COST_CENTER_CODE=01", "ROW_DESCRIPTION=" + text, "DEBIT_BASE_CURR=0.40", "CREDIT_BASE_CURR=0", "CURRENCY_CODE=PKR", "EXCHANGE_RATE=1");
            // After the third line the debits total 250.40 against 250 of credits, so the check
            // must report the mismatch.
            Assert.Equal("Debit/Credit mis matched", Host.Message(Press(http, page, 1, "api/VoucherEntry/VerifySumDebitAndCredit", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year, "VOUCHER_NO=" + no)));
        }

        /// <summary>A knock-off payment header saves and lists; the chart of accounts lists an account.</summary>
        [Fact]
        public void Knock_off_payment_is_saved_and_listed()
        {
            var http = Host.PageClient(Gl);
            // The amount is "3" plus five digits and keys the cleanup; the account code is "7"
            // plus seven digits.
            string amount = "3" + Digits(5), coa = "7" + Digits(7);
            AtEnd("delete from knockoff_payments_header_t where org_id = 1 and instrument_amount = :V", amount);
            AtEnd("delete from chart_of_account_gl_t where org_id = 1 and coa_code = :V", coa);
            // The knock-off header is dated today, for a JV, sub-ledger type AGT and code 1.
            Assert.Equal("Record Saved Successfully", Host.Message(Press(http, "GLAPP/KnockOff.aspx", 1, "api/DB/SaveDataSecure", "KNOCKOFF_DATE=" + DateTime.Today.ToString("yyyy-MM-dd"),
                "VOUCHER_TYPE=JV", "SL_TYPE=AGT", "SL_CODE=1", "INSTRUMENT_AMOUNT=" + amount)));
            // The list press posts only the screen's defaults, and the amount must appear as a
            // bare number.
            Assert.Contains("\"INSTRUMENT_AMOUNT\":" + amount, Press(http, "GLAPP/KnockOff.aspx", 1, "api/DB/GetDataNewSecure"));
            // The account is inserted at level 1. It must then appear, as a quoted code, among the
            // codes GetCoaCode returns for org 1.
            Db.Execute("insert into chart_of_account_gl_t (org_id, coa_code, coa_desc, coa_level) values (1, :C, 'Cash', 1)", new OracleParameter("C", coa));
            Assert.Contains("\"COA_CODE\":\"" + coa + "\"", Host.Post(http, "api/COASetupGL/GetCoaCode", new { o = "1" }));
        }

        /// <summary>The list routes of the group life and ledger controllers without a screen answer a list.</summary>
        [Theory]
        [InlineData("api/CommissionCycle/GetLookUp", "{\"o\":\"1\",\"a\":\"11\"}")]
        [InlineData("api/CommissionCycleProcess/GetLookUp", "{\"o\":\"1\",\"p1\":\"1\"}")]
        [InlineData("api/CommissionCycleProcessHold/GetLookUp", "{\"o\":\"1\",\"p1\":\"1\"}")]
        [InlineData("api/GLMoneyTransfer/GetLookUp", "{\"o\":\"1\",\"p1\":\"1\"}")]
        [InlineData("api/SettlementInquiryGL/GetLookUp", "{\"o\":\"1\",\"p1\":\"1\",\"p2\":\"11\"}")]
        [InlineData("api/PolicyRenewal/GetLookUp", "{\"o\":\"1\",\"a\":\"11\",\"p1\":\"1\",\"p2\":\"G\",\"p3\":\"11\",\"p5\":\"400\"}")]
        [InlineData("api/OccupationSetup/GetBenefitType", "{\"o\":\"1\",\"p1\":\"1\"}")]
        [InlineData("api/GLASPeriods/GetPeriodsDetailData", "{\"o\":\"1\",\"p1\":\"1\",\"p2\":\"11\"}")]
        [InlineData("api/ProvisionalReceipt/GetLookUp", "{\"o\":\"1\",\"p1\":\"1\",\"p11\":\"2026\"}")]
        [InlineData("api/BulkKnockOffPayment/GetLookUp", "{\"o\":\"1\",\"p1\":\"1\",\"p2\":\"8\"}")]
        public void List_route_answers_a_list(string route, string body)
        {
            // Every route, the ledger ones included, is posted with the group life client, using
            // the raw JSON body from its InlineData row.
            var http = Host.PageClient(GroupLife);
            var r = http.PostAsync(route, new StringContent(body, Encoding.UTF8, "application/json")).Result;
            string text = r.Content.ReadAsStringAsync().Result;
            // The failure text carries the route, the status and the body, so a failing row shows
            // what the server answered.
            Assert.True(r.StatusCode == HttpStatusCode.OK, route + " answered " + (int)r.StatusCode + ": " + text);
            // A JSON array is recognised by its first character only.
            Assert.StartsWith("[", text);
        }

        // ---- group life ----

        /// <summary>The sample workbooks the upload screens offer download, each with its header row.</summary>
        [Theory]
        [InlineData("api/DocumentEntry/UploadItems/DownloadSample", "CNIC No")]
        [InlineData("api/DocumentEntry/UploadItems/DownloadGHSample", "Plan Code")]
        [InlineData("api/BankSetup/UploadItems/DownloadSample", "Bank Name")]
        public void Sample_workbook_downloads(string route, string header)
        {
            // The sample is fetched with a plain GET.
            var r = Host.PageClient(GroupLife).GetAsync(route).Result;
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            // The answer's bytes are opened in memory as an EPPlus workbook.
            using (var package = new ExcelPackage(new MemoryStream(r.Content.ReadAsByteArrayAsync().Result)))
            {
                var sheet = package.Workbook.Worksheets[1];
                // Row 1 is read from column 1 to the sheet's last used column, and one of its
                // cells must hold the header text exactly.
                Assert.Contains(header, Enumerable.Range(1, sheet.Dimension.End.Column).Select(c => sheet.Cells[1, c].Text));
            }
        }

        /// <summary>
        /// A group life document is entered (the periods of its year generated and the month opened) and its members are
        /// uploaded from the sample workbook that DownloadSample gives; the document's insured persons list them.
        /// </summary>
        [Fact]
        public void Group_life_document_gets_its_members_from_the_sample_workbook()
        {
            var http = Host.PageClient(GroupLife);
            // Fresh client and sub-product codes let the document's rows be found and deleted by
            // them.
            string year = DateTime.Today.Year.ToString(), client = Digits(8), product = "9" + Digits(5);
            AtEnd("delete from glas_client_setup_t where org_id = 1 and client_code = :V", client);
            AtEnd("delete from glas_sub_product_setup_t where org_id = 1 and application_id = '11' and main_product_code = 11 and sub_product_code = :V", product);
            foreach (string t in new[] { "tk_doc_header_t", "glas_doc_insured_items_t" })
                AtEnd("delete from " + t + " where org_id = 1 and application_id = '11' and sub_product_code = :V", product);
            // Periods for the current year are generated from 1 January. Every period of that year
            // then has undwt_status and claim_status set to O directly.
            Host.Post(http, "api/GLASPeriods/GenerateGLASPeriods", new { ORG_ID = "1", BRANCH_ID = "1", APPLICATION_ID = "11", FISCAL_YEAR = year, FROM_DATE = "01-Jan-" + year });
            Db.Execute("update tk_period_setup_t set undwt_status = 'O', claim_status = 'O' where org_id = 1 and branch_id = 1 and application_id = 11 and fiscal_year = :Y",
                new OracleParameter("Y", year));
            // A client and an active sub-product are inserted for the document header to refer to.
            Db.Execute("insert into glas_client_setup_t (org_id, client_code, client_desc) values (1, :C, :D)", new OracleParameter("C", client), new OracleParameter("D", Unique("Group")));
            Db.Execute("insert into glas_sub_product_setup_t (org_id, application_id, main_product_code, sub_product_code, description, cost_center_code, age_basis, active) " +
                "values (1, '11', 11, :P, 'Group Term Life', '01', 'N', 'Y')", new OracleParameter("P", product));
            string today = DateTime.Today.ToString("dd/MM/yyyy");
            // Columns and values for the header. Document number, year, issue count, endorsement
            // and references go empty, and the expiry is one year after today less a day.
            var cols = new Dictionary<string, string> { { "ORG_ID", "1" }, { "BRANCH_ID", "1" }, { "APPLICATION_ID", "11" }, { "PRODUCT_CODE", "11" },
                { "SUB_PRODUCT_CODE", product }, { "TAKAFUL_TYPE", "G" }, { "DOCUMENT_TYPE", "P" }, { "RECORD_TYPE", "O" }, { "DOCUMENT_NO", "" },
                { "DOCUMENT_YEAR", "" }, { "ISSUE_COUNT", "" }, { "ENDORSEMENT_NO", "" }, { "GDH_DOC_REFERENCE_NO", "" }, { "MASTER_REF_NO", "" },
                { "COST_CENTER_CODE", "" }, { "GDH_ISSUE_DATE", today }, { "GDH_COMM_DATE", today }, { "GDH_EXPIRY_DATE", DateTime.Today.AddYears(1).AddDays(-1).ToString("dd/MM/yyyy") },
                { "PPS_PARTY_CODE", client }, { "PAYMENT_MODE", "A" }, { "MAX_AGE_LIMIT", "64" } };
            // The body carries what a page's hidden fields would: the table and child class,
            // encrypted with ZealEncryption, plus Columns and Values. Both come from one
            // dictionary, whose Keys and Values enumerate in matching order. datefields names the
            // fields sent as dates.
            string saved = Host.Message(Host.Post(http, "api/DB/SaveDataSecure", new
            {
                TableName = FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("TK_DOC_HEADER_T"),
                child_class = FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildDocumentEntry"),
                Columns = cols.Keys, Values = cols.Values, datefields = "GDH_ISSUE_DATE,GDH_COMM_DATE,GDH_EXPIRY_DATE"
            }));
            // The answer is expected as "Ref No. X Created Successfully", with X being the
            // reference. Any other answer leaves the capture empty, which the next assert refuses.
            string refNo = Regex.Match(saved, "^Ref No\\. (\\S+) Created Successfully$").Groups[1].Value;
            Assert.NotEqual("", refNo);

            // The downloaded sample workbook itself is uploaded, so its member rows are the ones
            // expected on the document.
            byte[] sample = http.GetAsync("api/DocumentEntry/UploadItems/DownloadSample").Result.Content.ReadAsByteArrayAsync().Result;
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(sample), "file", "members.xlsx");
            // ExtraUploadValues is a JSON string nested in the DataObj JSON. It pairs COLS with
            // VALS and repeats them as properties, tying each uploaded row to org 1, branch 1 and
            // the new reference.
            string extra = Newtonsoft.Json.JsonConvert.SerializeObject(new { COLS = new[] { "ORG_ID", "BRANCH_ID", "REF_NO" }, VALS = new[] { "1", "1", refNo }, ORG_ID = 1, BRANCH_ID = 1, REF_NO = refNo });
            // The upload uses the Insured Items setup and appends its records (AppendRecords Y).
            form.Add(new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new { SetupName = "Insured Items", Org = "1", AppendRecords = "Y", ExtraUploadValues = extra })), "DataObj");
            Assert.Equal("Uploaded Successfully", Host.Message(http.PostAsync("api/ZealUploadUtility/ExcelUpload", form).Result.Content.ReadAsStringAsync().Result));

            // The document number and year are read back by the reference and passed as p6 and p8
            // alongside the rest of the key.
            string docNo = Db.Scalar("select document_no from tk_doc_header_t where gdh_doc_reference_no = :R", new OracleParameter("R", refNo));
            string members = Host.Post(http, "api/DocumentEntry/GetDocInsuredPersons", new { p1 = 1, p2 = 1, p3 = "11", p12 = product, p4 = "G", p5 = "P", p6 = docNo, p7 = "O",
                p8 = Db.Scalar("select document_year from tk_doc_header_t where gdh_doc_reference_no = :R", new OracleParameter("R", refNo)), p9 = "0", p10 = "11", p11 = "1" });
            // The test expects these two values, from the sample workbook's rows, among the
            // document's insured persons.
            Assert.Contains("3520112345671", members);
            Assert.Contains("3520112345672", members);
        }

        /// <summary>The group life pivot grid shows a posted contribution of a member made for it, for the posting dates chosen.</summary>
        [Fact]
        public void Group_life_pivot_grid_shows_a_posted_contribution()
        {
            string doc = "PVT" + Digits(8), client = Digits(8);
            // Twelve key columns and values in the same order, with sub-product 1101 and document
            // year 2000.
            string keys = "org_id, branch_id, application_id, product_code, sub_product_code, takaful_type, document_type, document_no, record_type, document_year, issue_count, endorsement_no";
            // year 2000: the text document number stays out of the year whose policies the group life issue numbers max + 1
            string values = "1, 1, '11', '11', '1101', 'G', 'P', :D, 'O', '2000', '1', '0'";
            // Each statement gets a new parameter object for the document number from this
            // factory.
            Func<OracleParameter> d = () => new OracleParameter("D", doc);
            Db.Execute("insert into glas_client_setup_t (org_id, client_code, client_desc) values (1, :C, :N)", new OracleParameter("C", client), new OracleParameter("N", "Group " + doc));
            // The document started 30 days ago and ends in 300 days. The client code goes into the
            // SQL text as plain digits.
            Db.Execute("insert into tk_doc_header_t (" + keys + ", master_ref_no, pps_party_code, gdh_comm_date, gdh_expiry_date, payment_mode) values (" + values +
                ", :D, " + client + ", trunc(sysdate) - 30, trunc(sysdate) + 300, 'A')", d());
            Db.Execute("insert into glas_doc_insured_items_t (" + keys + ", item_no, first_name, age) values (" + values + ", 1, :D, 40)", d());
            // The installment row has a gross contribution of 1234, posted today with posting_tag
            // Y, which the grid's yesterday-to-tomorrow window covers.
            Db.Execute("insert into glas_doc_item_benefit_instmt_t (" + keys + ", item_no, benefit_code, serial_no, gross_contribution, posting_tag, post_date) values (" +
                values + ", 1, 1, 1, 1234, 'Y', trunc(sysdate))", d());
            Db.Execute("insert into glas_doc_insured_benefit_t (" + keys + ", item_no, benefit_code, sum_assured) values (" + values + ", 1, 1, 500000)", d());
            Db.Execute("insert into glas_doc_item_installments_t (" + keys + ", item_no, serial_no, posting_tag) values (" + values + ", 1, 1, 'Y')", d());
            Db.Execute("insert into glas_doc_benefit_t (" + keys + ", benefit_code) values (" + values + ", 1)", d());
            // The benefit setup row is inserted only when none exists for benefit 1. It is not
            // among the rows deleted in finally.
            if (Db.Scalar("select count(*) from glas_benefit_setup_t where org_id = 1 and application_id = '11' and benefit_code = 1") == "0")
                Db.Execute("insert into glas_benefit_setup_t (org_id, application_id, benefit_code, benefit_desc) values (1, '11', 1, 'Death Benefit')");
            // Cleanup here is a finally block that deletes by the same key, rather than deletes
            // registered with AtEnd.
            try
            {
                var http = Host.PageClient(GroupLife);
                const string path = "FintechAnalysis/PivotGrids/GroupLifePivotGrid.aspx";
                // The postback sets deStart and deEnd as yyyy-MM-dd and presses Submit.
                var r = Host.PostBack(http, path, Host.OpenPage(http, path), new Dictionary<string, string> {
                    { "deStart", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") }, { "deEnd", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") }, { "btnSubmit", "Submit" } });
                string page = r.Content.ReadAsStringAsync().Result;
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                Assert.Contains("dx-pivotgrid", page);
                Assert.Contains(doc, page);
            }
            finally
            {
                // The six document tables are cleared by org, application 11, year 2000 and the
                // document number, and the client row after them.
                foreach (string table in new[] { "tk_doc_header_t", "glas_doc_insured_items_t", "glas_doc_item_benefit_instmt_t", "glas_doc_insured_benefit_t", "glas_doc_item_installments_t", "glas_doc_benefit_t" })
                    Db.Execute("delete from " + table + " where org_id = 1 and application_id = '11' and document_year = '2000' and document_no = :D", d());
                Db.Execute("delete from glas_client_setup_t where org_id = 1 and client_code = :C", new OracleParameter("C", client));
            }
        }

        // ---- dashboards ----

        /// <summary>Each dashboard shows the rows this test made for it.</summary>
        [Fact]
        public void Dashboards_show_the_rows_made_for_them()
        {
            // tag fills the name and status text fields, so each dashboard can be checked for a
            // cell holding exactly that text. The other ids are fresh digits.
            string tag = "DSH" + Digits(8), agent = Digits(9), sub = Digits(7), region = Digits(7);
            try
            {
                Db.Execute("insert into am_agent_t (org_id, agent_id, agent_name, agent_status) values (1, :A, :N, :S)",
                    new OracleParameter("A", agent), new OracleParameter("N", tag), new OracleParameter("S", tag));
                // The policy row uses tag as both document type and number, with main product 77,
                // a gross contribution of 500 and an issue date of now.
                Db.Execute("insert into il_doc_header_t (org_id, branch_id, application_id, main_product_code, sub_product_code, document_type, document_no, " +
                    "record_type, agent_id, partner_id, partner_branch_id, gross_contribution, issue_date) values (1, 1, '13', 77, :S, :T, :T, 'O', 1, 1, 1, 500, sysdate)",
                    new OracleParameter("S", sub), new OracleParameter("T", tag));
                Db.Execute("insert into am_partner_region_t (org_id, partner_id, partner_region_id, partner_region_name) values (1, 1, :R, :T)",
                    new OracleParameter("R", region), new OracleParameter("T", tag));
                // A claim with tag as its number and status, of type D.
                Db.Execute("insert into tk_claim_intimation_t (org_id, branch_id, application_id, claim_no, claim_status, claim_type) values (1, 1, 13, :T, :T, 'D')",
                    new OracleParameter("T", tag));
                var agency = Host.PageClient(Agency);
                var gl = Host.PageClient(Gl);
                // Each of these viewers is expected to render the tag as the whole text of a table
                // cell.
                Assert.Contains("<td>" + tag + "</td>", Host.OpenPage(agency, "FintechAnalysis/DashboardViewers/AMRegionViewer.aspx"));
                // The products viewer is checked for 500 between tags rather than for the tag.
                Assert.Contains(">500<", Host.OpenPage(agency, "FintechAnalysis/DashboardViewers/AMProductsViewer.aspx"));
                string executive = Host.OpenPage(gl, "FintechAnalysis/DashboardViewers/ExecutiveDashboardViewer.aspx");
                Assert.Contains("<td>" + tag + "</td>", executive);
                Assert.Contains("<td>" + tag + "</td>", Host.OpenPage(gl, "FintechAnalysis/DashboardViewers/ILBussinessViewer.aspx"));
                Assert.Contains("<td>" + tag + "</td>", Host.OpenPage(gl, "FintechAnalysis/DashboardViewers/ILClaimsDataViewer.aspx"));
                // The spreadsheet viewer is only checked for the text AGENT_NAME.
                Assert.Contains("AGENT_NAME", Host.OpenPage(gl, "FintechAnalysis/SpreadsheetViewers/ILSpreadSheetViewer.aspx"));
            }
            finally
            {
                // Each delete uses the same key values as its insert; the policy row is found by
                // sub-product, document type and number.
                Db.Execute("delete from am_agent_t where org_id = 1 and agent_id = :A", new OracleParameter("A", agent));
                Db.Execute("delete from il_doc_header_t where org_id = 1 and sub_product_code = :S and document_type = :T and document_no = :T",
                    new OracleParameter("S", sub), new OracleParameter("T", tag));
                Db.Execute("delete from am_partner_region_t where org_id = 1 and partner_id = 1 and partner_region_id = :R", new OracleParameter("R", region));
                Db.Execute("delete from tk_claim_intimation_t where org_id = 1 and branch_id = 1 and claim_no = :T", new OracleParameter("T", tag));
            }
        }
    }
}
