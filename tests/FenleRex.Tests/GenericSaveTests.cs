using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;
using FenleRex.DordaTia.Utils;

namespace FenleRex.Tests
{
    /// <summary>
    /// The generic-save child classes that no page names: each case saves through api/DB/SaveDataSecure
    /// (UpdateDataSecure, DeleteDataSecure) with its table and child class encrypted as the pages encrypt them,
    /// checks the code's answer and the rows, tries the refusal its class makes, and deletes its rows by exact key.
    /// The cases stand in the partial files GenericSaveTests.*.cs (static methods named Cases*). The cases of the parts
    /// that make proposals, numbered max + 1 as the Ilas tests' are, share their collection; the others run beside it
    /// (GenericSaveTests.Beside).
    /// </summary>
    [Collection("Individual life proposals")]
    public partial class GenericSaveTests
    {
        public sealed class Case
        {
            public string Name;
            public Action<HttpClient> Run;
            public Case(string name, Action<HttpClient> run) { Name = name; Run = run; }
        }

        /// <summary>The Cases* methods whose cases make proposals or policies.</summary>
        static readonly string[] proposalParts = { "CasesGroupHealthToPersonal", "CasesPlanToReTakaful", "CasesUnderwritingToIndividualLife" };

        /// <summary>The Cases* methods (or, with GENERIC_SAVE_CASES set, the one it names) of the proposal parts or of the others.</summary>
        static IEnumerable<System.Reflection.MethodInfo> Parts(bool proposals)
        {
            return typeof(GenericSaveTests).GetMethods(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Where(m => m.Name.StartsWith("Cases") && m.ReturnType == typeof(IEnumerable<Case>) && proposalParts.Contains(m.Name) == proposals)
                .Where(m => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GENERIC_SAVE_CASES")) || m.Name == Environment.GetEnvironmentVariable("GENERIC_SAVE_CASES"));
        }

        static readonly Lazy<Dictionary<string, Case>> all = new Lazy<Dictionary<string, Case>>(() =>
            Parts(true).Concat(Parts(false)).SelectMany(m => (IEnumerable<Case>)m.Invoke(null, null)).ToDictionary(c => c.Name));

        static IEnumerable<object[]> NamesOf(bool proposals)
        {
            return Parts(proposals).SelectMany(m => (IEnumerable<Case>)m.Invoke(null, null)).Select(c => new object[] { c.Name });
        }

        public static IEnumerable<object[]> Names { get { return NamesOf(true); } }

        [Theory]
        [MemberData(nameof(Names))]
        public void ChildClassSaves(string name)
        {
            all.Value[name].Run(Host.PageClient(1));
        }

        /// <summary>The cases of the parts that make no proposal, beside the proposals' collection.</summary>
        public class Beside
        {
            public static IEnumerable<object[]> Names { get { return NamesOf(false); } }

            [Theory]
            [MemberData(nameof(Names))]
            public void ChildClassSaves(string name)
            {
                all.Value[name].Run(Host.PageClient(1));
            }
        }

        /// <summary>The request a page posts: encrypted table and child class (short names under FenleRex.WelneLix.Services),
        /// the columns in order, and the options (snofield, datefields, duplicate_name_field, ExtraClause ...).</summary>
        internal static Dictionary<string, object> Body(string childClass, string table, string[] columns, object options)
        {
            var body = new Dictionary<string, object>
            {
                { "TableName", ZealEncryption.Encrypt(table) },
                { "child_class", ZealEncryption.Encrypt(childClass.StartsWith("FenleRex.") ? childClass : "FenleRex.WelneLix.Services." + childClass) },
                { "Columns", columns.Select(c => c.Split('=')[0]).ToArray() },
                { "Values", columns.Select(c => c.Substring(c.IndexOf('=') + 1)).ToArray() }
            };
            foreach (var o in Options(options)) body[o.Key] = o.Value;
            return body;
        }

        /// <summary>The options of an anonymous object (or a dictionary) as name and value.</summary>
        static Dictionary<string, object> Options(object options)
        {
            return options as Dictionary<string, object> ?? (options == null ? new Dictionary<string, object>()
                : options.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(options)));
        }

        /// <summary>Posts to a generic route (Save, Update or Delete) and gives the answer's message; "data" gets the
        /// record as the save left it (its MaxValue and column values).</summary>
        internal static string Send(HttpClient http, string route, string childClass, string table, string[] columns, object options, out JObject data)
        {
            var answer = JObject.Parse(Host.Post(http, "api/DB/" + route + "DataSecure", Body(childClass, table, columns, options)));
            data = answer["data"] != null && answer["data"].Type == JTokenType.String ? JObject.Parse((string)answer["data"]) : null;
            return (string)answer["message"];
        }

        internal static string Save(HttpClient http, string childClass, string table, object options, params string[] columns)
        {
            JObject data;
            return Send(http, "Save", childClass, table, columns, options, out data);
        }

        /// <summary>Saves and gives the serial (snofield) the save numbered; the answer must be the expected message.</summary>
        internal static int SaveNumbered(HttpClient http, string expected, string childClass, string table, object options, params string[] columns)
        {
            JObject data;
            Assert.Equal(expected, Send(http, "Save", childClass, table, columns, options, out data));
            return (int)data["MaxValue"];
        }

        /// <summary>Saves through the generic route with no child class (the plain DBService), as a screen saves a table
        /// that no class guards.</summary>
        internal static string SavePlain(HttpClient http, string table, object options, params string[] columns)
        {
            var body = Body("DBService", table, columns, options);
            body.Remove("child_class");
            return Host.Message(Host.Post(http, "api/DB/SaveDataSecure", body));
        }

        internal static string Update(HttpClient http, string childClass, string table, string where, object options, params string[] columns)
        {
            JObject data;
            var o = Options(options);
            o["ExtraClause"] = where;
            return Send(http, "Update", childClass, table, columns, o, out data);
        }

        internal static string Delete(HttpClient http, string childClass, string table, string where, params string[] columns)
        {
            JObject data;
            return Send(http, "Delete", childClass, table, columns, new Dictionary<string, object> { { "ExtraClause", where } }, out data);
        }

        /// <summary>The rows of a table with the key: column, value, column, value ...</summary>
        internal static int Count(string table, params object[] key)
        {
            var p = new List<OracleParameter>();
            return Convert.ToInt32(Db.Scalar("select count(*) from " + table + " where " + UploadUtilityTests.Where(key, p), p.ToArray()));
        }

        /// <summary>A column of the row with the key.</summary>
        internal static string Value(string table, string column, params object[] key)
        {
            var p = new List<OracleParameter>();
            return Db.Scalar("select " + column + " from " + table + " where " + UploadUtilityTests.Where(key, p), p.ToArray());
        }

        /// <summary>Deletes the rows with the key.</summary>
        internal static void Remove(string table, params object[] key)
        {
            var p = new List<OracleParameter>();
            Db.Execute("delete from " + table + " where " + UploadUtilityTests.Where(key, p), p.ToArray());
        }

        /// <summary>A free Int32 key of a table's numeric column: above its highest, with room for the tests beside it.</summary>
        internal static int FreeKey(string table, string column)
        {
            return Convert.ToInt32(Db.Scalar("select nvl(max(" + column + "), 0) from " + table)) + new Random().Next(1000, 90000);
        }

        internal static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }
    }
}
