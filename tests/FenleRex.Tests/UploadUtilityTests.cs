using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using OfficeOpenXml;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The upload utility: each setup that ZealUploadUtilityService.UploadItems offers takes a one-row workbook through
    /// api/ZealUploadUtility/ExcelUpload (appending, organisation 1), answers "Uploaded Successfully" and leaves its
    /// row in its tables; the test then deletes those rows by their exact keys. The setups are listed in the partial
    /// files UploadUtilityTests.*.cs.
    /// </summary>
    public partial class UploadUtilityTests
    {
        /// <summary>One setup's upload: its sheet (the header row, then the rows), the DataObj fields besides Org,
        /// SetupName, SheetName and AppendRecords, and the rows it leaves (a table and its key's columns and values).</summary>
        public sealed class Setup
        {
            public string Name;
            public object[][] Sheet;
            public Dictionary<string, object> Data = new Dictionary<string, object>();
            public List<KeyValuePair<string, object[]>> Leaves = new List<KeyValuePair<string, object[]>>();
            public string FirstName;
            public object[][] FirstSheet;

            public Setup(string name, params object[][] sheet) { Name = name; Sheet = sheet; }

            /// <summary>A row the upload leaves in the table, by key: column, value, column, value ...</summary>
            public Setup Row(string table, params object[] key) { Leaves.Add(new KeyValuePair<string, object[]>(table, key)); return this; }

            public Setup With(string field, object value) { Data[field] = value; return this; }

            /// <summary>Another setup's sheet uploaded before this one in the same workbook and transaction (the
            /// utility's multi-sheet upload, each sheet named after its setup), for rows this setup looks up.</summary>
            public Setup After(string setup, params object[][] sheet) { FirstName = setup; FirstSheet = sheet; return this; }
        }

        internal static object[] R(params object[] cells) { return cells; }

        static readonly Lazy<Dictionary<string, Setup>> all = new Lazy<Dictionary<string, Setup>>(() =>
            typeof(UploadUtilityTests).GetMethods(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Where(m => m.Name.StartsWith("Setups") && m.ReturnType == typeof(IEnumerable<Setup>))
                .SelectMany(m => (IEnumerable<Setup>)m.Invoke(null, null)).ToDictionary(s => s.Name));

        public static IEnumerable<object[]> Names { get { return all.Value.Keys.Select(n => new object[] { n }); } }

        internal static string Where(object[] key, List<OracleParameter> p)
        {
            var cond = new List<string>();
            for (int i = 0; i < key.Length; i += 2)
            {
                cond.Add(key[i] + " = :K" + i);
                p.Add(new OracleParameter("K" + i, key[i + 1]));
            }
            return string.Join(" and ", cond);
        }

        internal static KeyValuePair<string, object[][]> Sheet(string setup, params object[][] rows) { return new KeyValuePair<string, object[][]>(setup, rows); }

        /// <summary>
        /// Posts a workbook to the upload utility (organisation 1, appending, with the given DataObj fields): one sheet
        /// ("Sheet1"), or several in one transaction (the multi-sheet upload, each sheet named after its setup).
        /// </summary>
        internal static HttpResponseMessage Upload(HttpClient http, string setup, Dictionary<string, object> extra, params KeyValuePair<string, object[][]>[] sheets)
        {
            var data = new Dictionary<string, object>(extra ?? new Dictionary<string, object>()) { { "Org", "1" }, { "SetupName", setup }, { "SheetName", "Sheet1" }, { "AppendRecords", "Y" } };
            if (sheets.Length > 1)
            {
                data["MultiSheetsUpload"] = true;
                data["SheetNames"] = sheets.Select(x => x.Key).ToArray();
            }
            byte[] workbook;
            using (var package = new ExcelPackage())
            {
                foreach (var named in sheets)
                {
                    var sheet = package.Workbook.Worksheets.Add(sheets.Length > 1 ? named.Key : "Sheet1");
                    for (int r = 0; r < named.Value.Length; r++)
                        for (int c = 0; c < named.Value[r].Length; c++)
                            sheet.Cells[r + 1, c + 1].Value = named.Value[r][c];
                }
                workbook = package.GetAsByteArray();
            }
            var form = new MultipartFormDataContent();
            form.Add(new StringContent(JsonConvert.SerializeObject(data)), "DataObj");
            var file = new ByteArrayContent(workbook);
            file.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
            form.Add(file, "file", "upload-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xlsx");
            return http.PostAsync("api/ZealUploadUtility/ExcelUpload", form).Result;
        }

        [Theory]
        [MemberData(nameof(Names))]
        public void SetupUploadsItsRow(string name)
        {
            var s = all.Value[name];
            try
            {
                var sheets = s.FirstSheet == null ? new[] { Sheet(s.Name, s.Sheet) } : new[] { Sheet(s.FirstName, s.FirstSheet), Sheet(s.Name, s.Sheet) };
                var r = Upload(Host.BearerClient(), s.Name, s.Data, sheets);
                string answer = r.Content.ReadAsStringAsync().Result;
                Assert.True(r.StatusCode == HttpStatusCode.OK && answer.Contains("Uploaded Successfully"), name + ": " + answer);
                foreach (var row in s.Leaves)
                {
                    var p = new List<OracleParameter>();
                    string sql = "select count(*) from " + row.Key + " where " + Where(row.Value, p);
                    Assert.True(Db.Scalar(sql, p.ToArray()) != "0", name + ": no row in " + row.Key);
                }
            }
            finally
            {
                foreach (var row in Enumerable.Reverse(s.Leaves))
                {
                    var p = new List<OracleParameter>();
                    Db.Execute("delete from " + row.Key + " where " + Where(row.Value, p), p.ToArray());
                }
            }
        }

        /// <summary>A single voucher uploaded twice in append mode: the second upload's lines are numbered after the first's.</summary>
        [Fact]
        public void SingleVoucherAppendedTwiceKeepsItsLineNumbers()
        {
            var s = all.Value["Single_Voucher"];
            var data = new Dictionary<string, object>(s.Data) { ["ExtraUploadValues"] = "1,1,129706,JV,2026" };
            const string key = " where org_id = 1 and branch_id = 1 and voucher_type = 'JV' and fiscal_year = '2026' and voucher_no = '129706'";
            try
            {
                for (int i = 0; i < 2; i++)
                    Assert.Contains("Uploaded Successfully", Upload(Host.BearerClient(), s.Name, data, Sheet(s.Name, s.Sheet)).Content.ReadAsStringAsync().Result);
                Assert.Equal("4/4", Db.Scalar("select count(distinct detail_sr_no) || '/' || count(*) from gl_voucher_detail_t" + key));
            }
            finally
            {
                Db.Execute("delete from gl_sub_ledger_detail_t" + key);
                Db.Execute("delete from gl_voucher_detail_t" + key);
            }
        }
    }
}
