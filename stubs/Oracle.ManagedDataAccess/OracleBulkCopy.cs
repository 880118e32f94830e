// Stand-in for Oracle's ODP.NET, handing on to Npgsql (PostgreSQL with the orafce extension).
// WriteToServer sends the rows with COPY ... FROM STDIN in text form; the server converts each
// value to its column's type. Empty strings go as NULL, as in Oracle.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleBulkCopy : IDisposable
    {
        readonly OracleConnection conn;

        public OracleBulkCopy(OracleConnection connection) { conn = connection; }

        public string DestinationTableName { get; set; }
        public OracleBulkCopyColumnMappingCollection ColumnMappings { get; } = new OracleBulkCopyColumnMappingCollection();

        public void WriteToServer(DataTable table)
        {
            var maps = ColumnMappings.Count > 0
                ? ColumnMappings.List
                : table.Columns.Cast<DataColumn>().Select(c => new KeyValuePair<string, string>(c.ColumnName, c.ColumnName)).ToList();
            string copy = "COPY " + DestinationTableName + " (" + string.Join(", ", maps.Select(m => m.Value)) + ") FROM STDIN";
            try
            {
                using (var w = conn.Npg.BeginTextImport(copy))
                {
                    var line = new StringBuilder();
                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState == DataRowState.Deleted) continue;
                        line.Clear();
                        for (int i = 0; i < maps.Count; i++)
                        {
                            if (i > 0) line.Append('\t');
                            line.Append(Field(row[maps[i].Key]));
                        }
                        line.Append('\n');
                        w.Write(line.ToString());
                    }
                }
            }
            catch (NpgsqlException e) { throw OracleException.From(e); }
        }

        static string Field(object v)
        {
            if (v == null || v is DBNull) return "\\N";
            string s = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture) : OracleParameter.Text(v);
            if (s.Length == 0) return "\\N";
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        public void Close() { }
        public void Dispose() { }
    }

    public sealed class OracleBulkCopyColumnMappingCollection
    {
        internal readonly List<KeyValuePair<string, string>> List = new List<KeyValuePair<string, string>>();
        public int Count { get { return List.Count; } }
        /// <summary>
        /// Add returns nothing here, while ODP.NET's collection returns the new
        /// OracleBulkCopyColumnMapping; the mappings are kept only as source-to-destination name
        /// pairs.
        /// </summary>
        public void Add(string sourceColumn, string destinationColumn) { List.Add(new KeyValuePair<string, string>(sourceColumn, destinationColumn)); }
    }
}
