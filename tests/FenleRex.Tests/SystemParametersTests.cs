/*
 * Drives the application's system-parameter and setup features through the running host. Page
 * tests open each page with a signed-in client and look for its form and a marker text. Route
 * tests send JSON by GET or POST and read the parsed answer. Each test keys its rows on a random
 * suffix or number, so repeated or parallel runs don't collide, and registers their deletion with
 * the Cleanup next to where it makes them. Rows that no route saves are inserted with Db.Execute,
 * and the routes are then checked to list or use them. Api fails on any non-OK status and puts the
 * body in the message; Refused expects a 400 and returns its message field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// System parameters and setups (application 12, and the Security pages CodeUnitTesting, MiscApp and the
    /// OnBoarding gallery pages): each page opened signed in, and each route's job through the host on rows
    /// the test makes with unique names; rows no route saves are inserted with SQL first.
    /// </summary>
    public class SystemParametersTests : IDisposable
    {
        /// <summary>
        /// A client with a bearer token for each test instance; every call below blocks on .Result.
        /// </summary>
        readonly HttpClient http = Host.BearerClient();
        /// <summary>
        /// Static, so every instance of this class shares it; UniqueId locks it because
        /// System.Random is not safe for concurrent use.
        /// </summary>
        static readonly Random Rnd = new Random();
        /// <summary>
        /// Collects delete actions through Then; Dispose runs them through Run.
        /// </summary>
        readonly Cleanup undo = new Cleanup();

        /// <summary>Deletes the rows the test made, by their exact key, the last made first.</summary>
        public void Dispose()
        {
            undo.Run();
        }

        /// <summary>At the test's end: the country of the description with its states and cities.</summary>
        void RemoveCountry(string name)
        {
            // The country code is assigned by the save route, so cleanup looks it up by the unique
            // description when it runs. Cities and states are deleted before the country row.
            undo.Then(() =>
            {
                string code = Db.Scalar("select COUNTRY_CODE from COUNTRY where COUNTRY_DESC = :N", new OracleParameter("N", name));
                // When no country was saved, code is null, and only the country delete runs; it
                // matches no row.
                if (code != null)
                    foreach (var t in new[] { "COUNTRY_CITY_T", "COUNTRY_STATE_T" })
                        Db.Execute("delete from " + t + " where COUNTRY_CODE = :C", new OracleParameter("C", code));
                Db.Execute("delete from COUNTRY where COUNTRY_DESC = :N", new OracleParameter("N", name));
            });
        }

        /// <summary>
        /// Eight hex characters of a new Guid, for example "3f9a1c2e".
        /// </summary>
        static string Unique() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// Random.Next excludes its upper bound, so ids range from 100000 to 999999998.
        /// </summary>
        static int UniqueId() { lock (Rnd) return Rnd.Next(100000, 999999999); }

        HttpResponseMessage Send(string path, object body)
        {
            // A null body means GET; any other body is sent by POST as UTF-8 JSON serialized by
            // Newtonsoft.
            return body == null ? http.GetAsync(path).Result
                : http.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
        }

        JToken Api(string path, object body = null)
        {
            var r = Send(path, body);
            // The body is read before the assertion so that a failure shows the host's answer.
            string text = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + ": " + r.StatusCode + " " + text);
            // Parsed as a JToken because routes answer with arrays, objects or a bare JSON string
            // such as "Saved Successfully", which the tests cast with (string).
            return JToken.Parse(text);
        }

        /// <summary>The code's own message of a checked mistake (RestApiHandler's 400 answer).</summary>
        string Refused(string path, object body)
        {
            var r = Send(path, body);
            Assert.Equal(HttpStatusCode.BadRequest, r.StatusCode);
            // The 400 answer is a JSON object whose "message" holds the text the code raised.
            return (string)JObject.Parse(r.Content.ReadAsStringAsync().Result)["message"];
        }

        static bool Has(JToken rows, string column, string value)
        {
            // A value matches on case-insensitive text or on numeric equality, so a cell reading
            // "12.0" matches "12".
            return rows.Any(r => string.Equals(Convert.ToString(r[column]), value, StringComparison.OrdinalIgnoreCase)
                || (decimal.TryParse(Convert.ToString(r[column]), out var a) && decimal.TryParse(value, out var b) && a == b));
        }

        [Theory]
        [InlineData("CodeUnitTesting/CodeUnitTesting.aspx", "api/CodeUnitTesting/RunUnitTesting")]
        [InlineData("MiscApp/MiscDocEntry.aspx", "Misc Document Entry")]
        [InlineData("EapprovalLORDETRAWebApplication/OnBoarding/Gallery.aspx", "api/MessageSetup/GetImagesAll")]
        [InlineData("EapprovalLORDETRAWebApplication/OnBoarding/NewsEvents.aspx", "api/MessageSetup/GetData")]
        [InlineData("EapprovalLORDETRAWebApplication/OnBoarding/Pages/Videos.aspx", "api/MessageSetup/GetDataByDesc")]
        public void PageOpensWithItsForm(string path, string expected)
        {
            // PageClient(1) is a signed-in client, and OpenPage returns the page's HTML.
            string html = Host.OpenPage(Host.PageClient(1), path);
            Assert.Contains("<form", html);
            Assert.Contains("data-screen", html);
            // For four pages the marker is a route the page's script calls; for MiscDocEntry it is
            // a visible title.
            Assert.Contains(expected, html);
        }

        [Fact]
        public void CountryTwoStatesAndCityAreSavedAndListed()
        {
            string name = "Country " + Unique();
            // Cleanup is registered before the save, so a failure during the save still removes
            // the country.
            RemoveCountry(name);
            Assert.Equal("Saved Successfully", (string)Api("api/RiskManagement/SaveCountrySetup", new { COUNTRY_DESC = name, COUNTRY_PREFIX = "TC", DIALING_CODE = "99" }));
            // The server assigns the code, which is found through the unique description.
            string country = (string)Api("api/RiskManagement/GetCountrySetupDataAll").First(r => (string)r["COUNTRY_DESC"] == name)["COUNTRY_CODE"];
            Assert.True(Has(Api("api/RiskManagement/GetAllCountries"), "COUNTRY_CODE", country));

            foreach (var s in new[] { "North", "South" })
                Assert.Equal("State Saved Successfully", (string)Api("api/RiskManagement/SaveStae", new { COUNTRY_CODE = country, STATE_NAME = s, SHORT_CODE = s.Substring(0, 1), ACTIVE = "Y" }));
            var states = Api("api/RiskManagement/GetStates?CountryCode=" + country);
            // The assertion requires "North" before "South", the order in which they were saved
            // and also alphabetical order.
            Assert.Equal(new[] { "North", "South" }, states.Select(r => (string)r["STATE_NAME"]).ToArray());
            // Codes come back as JSON numbers; the cast through decimal to int gives, say, "5"
            // rather than "5.0" for the string the routes take.
            string state = Convert.ToString((int)(decimal)states[0]["STATE_CODE"]);

            Assert.Equal("City Data Saved Successfully", (string)Api("api/RiskManagement/SaveCity", new { COUNTRY_CODE = country, STATE_CODE = state, CITY_NAME = "Capital", ACTIVE = "Y" }));
            var city = Api("api/RiskManagement/GetCities?CountryCode=" + country + "&StateCode=" + state).Single();
            Assert.Equal("Capital", (string)city["CITY_NAME"]);

            string cityCode = Convert.ToString((int)(decimal)city["CITY_CODE"]);
            // The city is renamed and set inactive, and the state is renamed.
            Api("api/RiskManagement/UpdateCity", new { COUNTRY_CODE = country, STATE_CODE = state, CITY_CODE = cityCode, CITY_NAME = "Harbour", ACTIVE = "N" });
            Api("api/RiskManagement/UpdateState", new { COUNTRY_CODE = country, STATE_CODE = state, STATE_NAME = "Northern", SHORT_CODE = "N", ACTIVE = "Y" });
            // The inactive, renamed city is still listed, so GetCities does not filter on ACTIVE.
            Assert.Equal("Harbour", (string)Api("api/RiskManagement/GetCities?CountryCode=" + country + "&StateCode=" + state).Single()["CITY_NAME"]);
            // The city is deleted before the state that holds it.
            Api("api/RiskManagement/DeleteCity", new { COUNTRY_CODE = country, STATE_CODE = state, CITY_CODE = cityCode });
            Api("api/RiskManagement/DeleteState", new { COUNTRY_CODE = country, STATE_CODE = state });
            Assert.Empty(Api("api/RiskManagement/GetCities?CountryCode=" + country + "&StateCode=" + state));
            // After the delete, only "South" remains.
            Assert.Equal(new[] { "South" }, Api("api/RiskManagement/GetStates?CountryCode=" + country).Select(r => (string)r["STATE_NAME"]).ToArray());
        }

        [Fact]
        public void DuplicateCountryStateAndCityNamesShowTheCodesMessage()
        {
            string name = "Dup " + Unique();
            RemoveCountry(name);
            // The body carries only the description; prefix and dialing code may be left out.
            Api("api/RiskManagement/SaveCountrySetup", new { COUNTRY_DESC = name });
            // The duplicate check ignores case: the upper-cased description is refused, and the
            // message echoes the text as submitted.
            Assert.Equal("Country Exists with Description: " + name.ToUpper(), Refused("api/RiskManagement/SaveCountrySetup", new { COUNTRY_DESC = name.ToUpper() }));
            string country = (string)Api("api/RiskManagement/GetCountrySetupDataAll").First(r => (string)r["COUNTRY_DESC"] == name)["COUNTRY_CODE"];
            Api("api/RiskManagement/SaveStae", new { COUNTRY_CODE = country, STATE_NAME = "West", ACTIVE = "Y" });
            // "west" is refused after "West", and the message shows the lower-case name as posted.
            Assert.Equal("State Exists with Description: west", Refused("api/RiskManagement/SaveStae", new { COUNTRY_CODE = country, STATE_NAME = "west", ACTIVE = "Y" }));
            string state = Convert.ToString((int)(decimal)Api("api/RiskManagement/GetStates?CountryCode=" + country)[0]["STATE_CODE"]);
            Api("api/RiskManagement/SaveCity", new { COUNTRY_CODE = country, STATE_CODE = state, CITY_NAME = "Port" });
            // Within one state, a second city with the same name is refused.
            Assert.Equal("City Exists with Description: Port", Refused("api/RiskManagement/SaveCity", new { COUNTRY_CODE = country, STATE_CODE = state, CITY_NAME = "Port" }));
        }

        [Fact]
        public void CurrenciesAndExchangeRateAreListed()
        {
            // "C" plus five upper-case hex characters, for example "C3F9A1".
            string code = "C" + Unique().Substring(0, 5).ToUpper();
            // Rates are deleted before the currency they belong to.
            undo.Then(() =>
            {
                foreach (var t in new[] { "CURRENCY_RATES_HISTORY_T", "CURRENCY_SETUP_T" })
                    Db.Execute("delete from " + t + " where CURRENCY_CODE = :C", new OracleParameter("C", code));
            });
            Db.Execute("insert into CURRENCY_SETUP_T (CURRENCY_CODE, CURRENCY_NAME) values ('" + code + "', 'Test currency')");
            Db.Execute("insert into CURRENCY_RATES_HISTORY_T (BASE_CURRENCY, CURRENCY_CODE, CURRENCY_DATE, UNIT_PER_USD, USD_PER_UNIT) values "
                + "('USD', '" + code + "', '2026-01-01', '270', '0.0037'), ('USD', '" + code + "', '2026-02-01', '280', '0.0036')");
            Assert.True(Has(Api("api/RiskManagement/GetCurrencyDataAll"), "CURRENCY_CODE", code));
            // Of the two rates, the route returns only the one with the later date, 280.
            Assert.Equal("280", (string)Api("api/RiskManagement/GetExchangeRate/USD/" + code).Single()["UNIT_PER_USD"]);
        }

        [Fact]
        public void GeneralParameterListsActiveValuesOfItsSetup()
        {
            // A random setup id keeps these rows apart from seeded setups under org 1 and
            // application 12.
            int setup = UniqueId();
            string name = "SETUP " + Unique();
            undo.Then(() =>
            {
                foreach (var t in new[] { "GEN_PARAM_SETUP_DTL_T", "GEN_PARAM_SETUPHD_T" })
                    Db.Execute("delete from " + t + " where ORG_ID = 1 and APPLICATION_ID = 12 and SETUP_ID = :S", new OracleParameter("S", setup));
            });
            Db.Execute("insert into GEN_PARAM_SETUPHD_T (ORG_ID, APPLICATION_ID, SETUP_ID, SETUP_NAME, ACTIVE) values (1, 12, " + setup + ", '" + name + "', 'Y')");
            // Three detail rows: two active, and 'Gone' with ACTIVE '0'.
            Db.Execute("insert into GEN_PARAM_SETUP_DTL_T (ORG_ID, APPLICATION_ID, SETUP_ID, CODE, ABBREVIATION, DESCRIPTION, ACTIVE) values "
                + "(1, 12, " + setup + ", 1, 'B', 'Beta', '1'), (1, 12, " + setup + ", 2, 'A', 'Alpha', '1'), (1, 12, " + setup + ", 3, 'X', 'Gone', '0')");
            var rows = Api("api/GenerlaParameter/GetData?AppId=12&SetupName=" + Uri.EscapeDataString(name));
            // The inactive row is left out, and "Alpha" (code 2, abbreviation A) comes before
            // "Beta" (code 1, abbreviation B), so the list is not ordered by code.
            Assert.Equal(new[] { "Alpha", "Beta" }, rows.Select(r => (string)r["DESCRIPTION"]).ToArray());
        }

        [Fact]
        public void QuestionFormIsSavedUpdatedAndListed()
        {
            string name = "Form " + Unique();
            // Both the first description and its renamed form are deleted, since the test renames
            // the form.
            undo.Then(() =>
            {
                foreach (var d in new[] { name, name + " b" })
                    Db.Execute("delete from PF_QUESTION_FORM_SETUP_T where FORM_DESC = :D", new OracleParameter("D", d));
            });
            // With no FORM_ID the route creates a form; with one, as below, it updates it.
            Assert.Equal("Record Saved Successfully", (string)Api("api/QuestionFormSetup/Save", new { FORM_DESC = name, ACTIVE = "1", APP_ID = "12", FORM_TYPE = "R" }));
            int form = (int)(decimal)Api("api/QuestionFormSetup/GetDataAll").First(r => (string)r["FORM_DESC"] == name)["FORM_ID"];
            Assert.True(Has(Api("api/QuestionFormSetup/GetData"), "FORM_DESC", name));
            // The rename also sets the form inactive.
            Assert.Equal("Record Updated Successfully", (string)Api("api/QuestionFormSetup/Save", new { FORM_ID = form, FORM_DESC = name + " b", ACTIVE = "0" }));
            // GetData leaves out the inactive form, while GetDataAll below still lists it.
            Assert.False(Has(Api("api/QuestionFormSetup/GetData"), "FORM_ID", form.ToString()));
            Assert.True(Has(Api("api/QuestionFormSetup/GetDataAll"), "FORM_DESC", name + " b"));
        }

        [Fact]
        public void QuestionFormMappingIsSavedListedAndDeleted()
        {
            int factor = UniqueId(), question = UniqueId();
            string type = "T" + Unique();
            // The question row points at the factor, so it is deleted first.
            undo.Then(() =>
            {
                Db.Execute("delete from PF_RISK_PROF_QUESTION_SETUP_T where ORG_ID = 1 and QUESTION_ID = :Q", new OracleParameter("Q", question));
                Db.Execute("delete from PF_RISK_PROFILE_FACTOR_T where ORG_ID = 1 and FACTOR_ID = :F", new OracleParameter("F", factor));
            });
            Db.Execute("insert into PF_RISK_PROFILE_FACTOR_T (ORG_ID, FACTOR_ID, FACTOR_DESC, ACTIVE) values (1, " + factor + ", 'Factor', 'Y')");
            Db.Execute("insert into PF_RISK_PROF_QUESTION_SETUP_T (ORG_ID, QUESTION_ID, QUESTION_DESC, QUESTION_TYPE, RISK_PROFILE_FACTOR_ID) values (1, " + question + ", 'Smoker?', '" + type + "', " + factor + ")");
            // Filtering by the unique random question type shows the inserted question.
            Assert.True(Has(Api("api/QuestionFormSetup/GetQuestions?q_type=" + type), "QUESTION_ID", question.ToString()));
            string name = "Mapped " + Unique();
            // Registered after the question cleanup, so by the Cleanup's order the mapping and
            // form go before the question and factor they point to.
            undo.Then(() =>
            {
                Db.Execute("delete from PF_QUESTION_FORM_MAPPING_T where QUESTION_ID = :Q", new OracleParameter("Q", question));
                Db.Execute("delete from PF_QUESTION_FORM_SETUP_T where FORM_DESC = :D", new OracleParameter("D", name));
            });
            Api("api/QuestionFormSetup/Save", new { FORM_DESC = name, ACTIVE = "1" });
            int form = (int)(decimal)Api("api/QuestionFormSetup/GetDataAll").First(r => (string)r["FORM_DESC"] == name)["FORM_ID"];

            // Save takes an array, so one call can map several questions.
            Assert.Equal("Records Saved Successfully", (string)Api("api/QuestionFormMapping/Save", new[] { new { FORM_ID = form, QUESTION_ID = question, DISPLAY_ORDER = 1 } }));
            // Each mapping row comes back with its question's and factor's descriptions joined in.
            var row = Api("api/QuestionFormMapping/GetData/" + form).Single();
            Assert.Equal("Smoker?", (string)row["QUESTION_DESC"]);
            Assert.Equal("Factor", (string)row["FACTOR_DESC"]);
            // Delete removes one form and question pair; the mapping is then re-added and
            // DeleteAll clears every mapping of the form.
            Api("api/QuestionFormMapping/Delete", new { FORM_ID = form, QUESTION_ID = question });
            Assert.Empty(Api("api/QuestionFormMapping/GetData/" + form));
            Api("api/QuestionFormMapping/Save", new[] { new { FORM_ID = form, QUESTION_ID = question, DISPLAY_ORDER = 2 } });
            Api("api/QuestionFormMapping/DeleteAll", new { FORM_ID = form });
            Assert.Empty(Api("api/QuestionFormMapping/GetData/" + form));
        }

        [Fact]
        public void ReferenceNumberIsMadeFromItsFormat()
        {
            string code = "REF" + Unique();
            undo.Then(() => Db.Execute("delete from DOC_REF_FORMAT_DTL_T where ORG_ID = 1 and CODE = :C", new OracleParameter("C", code)));
            // The parts are inserted out of order: by DISPLAY_ORDER they give "INV", then "-",
            // then a DB part of ORG_ID.
            Db.Execute("insert into DOC_REF_FORMAT_DTL_T (ORG_ID, CODE, DOC_REF_ID, DISPLAY_ORDER, EXPRESSION_TYPE, EXPRESSION_VALUE) values "
                + "(1, '" + code + "', 1, 2, 'F', '-'), (1, '" + code + "', 1, 1, 'F', 'INV'), (1, '" + code + "', 1, 3, 'DB', 'ORG_ID')");
            // The test expects the DB part to take ORG_ID from the first GL_VOUCHER_HEADER_T row,
            // or to be empty when that table has none; with org 1 the result is "INV-1".
            var first = Db.Query("select ORG_ID from GL_VOUCHER_HEADER_T where rownum = 1");
            string org = first.Rows.Count == 0 ? "" : Convert.ToString(first.Rows[0][0]);
            Assert.Equal("INV-" + org, (string)Api("api/DB/GetReferenceNo?headerCode=" + code));
        }

        [Fact]
        public void MortalityRateIsSavedUpdatedAndDeleted()
        {
            // The random number serves as a year that no seeded row uses, so the rows can be found
            // and deleted by it.
            int year = UniqueId();
            undo.Then(() => Db.Execute("delete from MORTALITY_RATE where YEAR = :Y", new OracleParameter("Y", year)));
            Assert.Equal("Saved Successfully", (string)Api("api/Mortality/SaveMortality", new { Year = year, Age = 30, Rate = 0.0012 }));
            // The save route answers only with a message, so the new MORTALITYID is read with SQL.
            var rows = Db.Query("select MORTALITYID, AGE, RATE from MORTALITY_RATE where YEAR = " + year);
            Assert.Equal(1, rows.Rows.Count);
            int id = Convert.ToInt32(rows.Rows[0]["MORTALITYID"]);
            Api("api/Mortality/UpdateMortality", new { MortalityId = id, Year = year, Age = 31, Rate = 0.002 });
            // Compared as decimal so that 0.002 matches exactly.
            Assert.Equal(0.002m, Convert.ToDecimal(Db.Query("select RATE from MORTALITY_RATE where MORTALITYID = " + id).Rows[0][0]));
            Api("api/Mortality/DeleteMortality", new { MortalityId = id });
            Assert.Equal(0, Db.Query("select 1 from MORTALITY_RATE where YEAR = " + year).Rows.Count);
        }

        [Fact]
        public void NumberGenerationListsTheRequiredColumnsOfATable()
        {
            // Takes any non-nullable column from the catalog, upper-cased, and expects the route
            // to list it under TERM_COLUMN_NAME.
            var col = Db.Query("select upper(table_name) T, upper(column_name) C from information_schema.columns where table_schema = 'public' and is_nullable = 'NO' fetch first 1 rows only").Rows[0];
            Assert.True(Has(Api("api/DB/GetTableColumns?tableName=" + col["T"]), "TERM_COLUMN_NAME", (string)col["C"]));
        }

        [Fact]
        public void CompanyQuestionFormAnswersAreSavedAndListed()
        {
            string symbol = "S" + Unique();
            undo.Then(() => Db.Execute("delete from COMPANY_CCG_CHECKLIST_T where COMPANY_SYMBOL = :S", new OracleParameter("S", symbol)));
            // Answers for questions 1 and 2, "Y" and "N", share one company, year and quarter.
            var answers = new[] { 1, 2 }.Select(q => new { COMPANY_SYMBOL = symbol, COMPANY_CIK = "77", FIN_YEAR = 2026, FIN_QUARTER = "Q1", QUESTION_ID = q, ANSWER = q == 1 ? "Y" : "N" }).ToArray();
            Assert.Equal("Saved Successfully", (string)Api("api/QuestionForm/Save", answers));
            Assert.True(Has(Api("api/QuestionForm/GetDataAll"), "COMPANY_SYMBOL", symbol));
            var saved = Api("api/QuestionForm/GetData", new { COMPANY_SYMBOL = symbol, COMPANY_CIK = "77", FIN_YEAR = 2026, FIN_QUARTER = "Q1" });
            // Sorting by QUESTION_ID makes "Y,N" independent of the route's row order.
            Assert.Equal("Y,N", string.Join(",", saved.OrderBy(r => (decimal)r["QUESTION_ID"]).Select(r => (string)r["ANSWER"])));
        }

        [Fact]
        public void TransactionTypeMappingsAreListedWithTheirTypeNames()
        {
            int type = UniqueId();
            string matrix = "M" + Unique();
            undo.Then(() =>
            {
                // The map tables hold the type as text, while IL_ALLOC_TRANS_TYPE_T holds it as a
                // number, hence the two parameter forms.
                Db.Execute("delete from IL_DOC_STATUS_TRANS_TYPE_MAP_T where ORG_ID = 1 and STATUS_CODE = 77 and TRANSACTION_TYPE = :T", new OracleParameter("T", type.ToString()));
                Db.Execute("delete from IL_TRANS_TYPE_MATRIX_MAP_T where ORG_ID = 1 and MATRIX_ID = :M", new OracleParameter("M", matrix));
                Db.Execute("delete from IL_ALLOC_TRANS_TYPE_T where ORG_ID = 1 and TYPE_CODE = :T", new OracleParameter("T", type));
            });
            Db.Execute("insert into IL_ALLOC_TRANS_TYPE_T (ORG_ID, TYPE_CODE, TYPE_DESC) values (1, " + type + ", 'Type " + matrix + "')");
            Db.Execute("insert into IL_TRANS_TYPE_MATRIX_MAP_T (ORG_ID, MATRIX_ID, TRANSACTION_TYPE, EXECUTION_ORDER) values (1, '" + matrix + "', '" + type + "', '1')");
            Db.Execute("insert into IL_DOC_STATUS_TRANS_TYPE_MAP_T (ORG_ID, STATUS_CODE, TRANSACTION_TYPE) values (1, 77, '" + type + "')");
            var matrixRows = Api("api/TransactionTypeMapping/GetCustomQueryForTransactionTypeMapping", new { o = "1" });
            // Single proves that exactly one row for the matrix comes back, carrying its type's
            // TYPE_DESC.
            Assert.Equal("Type " + matrix, (string)matrixRows.Single(r => (string)r["MATRIX_ID"] == matrix)["TYPE_DESC"]);
            // p1 "77" matches the STATUS_CODE inserted above.
            var statusRows = Api("api/TransactionTypeMapping/GetCustomQueryForTransactionTypeMappingWithStatus", new { o = "1", p1 = "77" });
            Assert.Equal("Type " + matrix, (string)statusRows.Single(r => (string)r["TRANSACTION_TYPE"] == type.ToString())["TYPE_DESC"]);
        }

        /// <summary>A stored test runs the case that its CLASS_NAME and TEST_NAME name, by its stored input and by a given one: the
        /// cash value test passes on a posted policy (where the delete-data test finds no status mapping for its decision).</summary>
        [Fact]
        public void UnitTestRunIsRecorded()
        {
            int test = UniqueId();
            // FreeDocNo gives a document number not yet used in the header table, and the key ends
            // with it, so the header row is unique.
            string doc = Db.FreeDocNo("IL_DOC_HEADER_T"), key = "1,1,13,1301,I,P,O,2026,1,0,13," + doc;
            undo.Then(() =>
            {
                foreach (var t in new[] { "UNIT_TESTING_HISTORY_T", "UNIT_TESTING_T" })
                    Db.Execute("delete from " + t + " where TEST_ID = :T", new OracleParameter("T", test));
                Db.Execute("delete from IL_DOC_HEADER_T where DOC_REFERENCE_KEY = :K", new OracleParameter("K", key));
            });
            // REF is bound for both DOC_REFERENCE_NO and MASTER_REF_NO.
            Db.Execute("insert into IL_DOC_HEADER_T (ORG_ID, BRANCH_ID, APPLICATION_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, " +
                "RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, DOC_REFERENCE_NO, MASTER_REF_NO, DOC_REFERENCE_KEY, UNDWT_STATUS, POSTING_TAG, COMM_DATE, " +
                "NAME1, PAYMENT_MODE, CLIENT_CODE, CREATION_DATE) values (1, 1, '13', 13, 1301, 'I', 'P', :DOC, 'O', '2026', '1', '0', :REF, :REF, :KEY, 8, 'Y', " +
                "date '2026-01-14', 'Test Holder', 'A', 77, sysdate)", new OracleParameter("DOC", doc), new OracleParameter("REF", "ILP-" + doc), new OracleParameter("KEY", key));
            // This object is stored as JSON in VALID_INPUT and sent again below as the given
            // input.
            var input = new { ReferenceKey = key, RecordType = "O", DocType = "P" };
            Db.Execute("insert into UNIT_TESTING_T (ORG_ID, TEST_ID, TEST_NAME, CLASS_NAME, VALID_INPUT) values (1, " + test
                + ", 'GetTotalCashValueTest', 'DocAllocationServiceTests', :I)", new OracleParameter("I", JsonConvert.SerializeObject(input)));
            Assert.True(Has(Api("api/CodeUnitTesting/GetUnitTestingLookUp", new { }), "TEST_ID", test.ToString()));
            // RunUnitTesting runs the stored input; RunTest runs the input posted under
            // test_input.
            Assert.Equal("success", (string)Api("api/CodeUnitTesting/RunUnitTesting", new { p1 = test.ToString() }));
            Assert.Equal("success", (string)Api("api/CodeUnitTesting/RunTest", new { p1 = test.ToString(), test_input = new { input } }));
            // Each run writes one history row with status "success" and an empty message, so the
            // two joined rows read "success,success".
            Assert.Equal("success,success", Db.Scalar("select string_agg(TEST_STATUS || coalesce(STATUS_MESSAGE, ''), ',') from UNIT_TESTING_HISTORY_T where TEST_ID = " + test));
            // The test row's LAST_RUN_STATUS reflects the latest run.
            Assert.Equal("success", Db.Scalar("select LAST_RUN_STATUS from UNIT_TESTING_T where TEST_ID = " + test));
        }
    }
}
