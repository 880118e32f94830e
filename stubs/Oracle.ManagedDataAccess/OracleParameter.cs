// Stand-in for Oracle's ODP.NET, handing on to Npgsql (PostgreSQL with the orafce extension).
// Parameters, their collection and the OracleDbType names the project uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        /// <summary>
        /// Only a subset of ODP.NET's OracleDbType members exists here, so code that names others,
        /// such as BinaryDouble or XmlType, does not compile against this stub.
        /// </summary>
        Blob, Char, Clob, Date, Decimal, Double, Int16, Int32, Int64, NVarchar2, Raw, RefCursor, TimeStamp, Varchar2
    }

    public sealed class OracleParameter : DbParameter
    {
        string name = "";
        OracleDbType type = OracleDbType.Varchar2;

        public OracleParameter() { }
        public OracleParameter(string parameterName, object obj) { ParameterName = parameterName; Value = obj; }
        public OracleParameter(string parameterName, OracleDbType oraType) { ParameterName = parameterName; OracleDbType = oraType; }
        public OracleParameter(string parameterName, OracleDbType oraType, ParameterDirection direction)
        { ParameterName = parameterName; OracleDbType = oraType; Direction = direction; }
        public OracleParameter(string parameterName, OracleDbType oraType, object obj, ParameterDirection direction)
        { ParameterName = parameterName; OracleDbType = oraType; Value = obj; Direction = direction; }

        public OracleDbType OracleDbType { get { return type; } set { type = value; } }
        public override string ParameterName { get { return name; } set { name = value ?? ""; } }
        public override object Value { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override int Size { get; set; }
        public override DbType DbType { get; set; } = DbType.String;
        public override bool IsNullable { get; set; } = true;
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override void ResetDbType() { DbType = DbType.String; }

        // the name as the SQL text writes it: no ':' or '@' in front, case-insensitive
        internal string Key { get { return NormalName(name); } }
        internal static string NormalName(string n) { return (n ?? "").TrimStart(':', '@').ToUpperInvariant(); }

        // Values go as 'unknown' text where that lets the server convert as Oracle would
        // (varchar_col = 5 and number_col = '5' both work); dates go as timestamps; an empty
        // string is NULL, as in Oracle.
        internal NpgsqlParameter ToNpgsql(string npgName)
        {
            // The Npgsql type comes from the runtime value alone, and OracleDbType is not read,
            // whereas ODP.NET binds as the OracleDbType that was set. So a string set as Clob and
            // an int set as Varchar2 both go as unknown text.
            var p = new NpgsqlParameter { ParameterName = npgName };
            object v = Value;
            if (v == null || v is DBNull || (v is string && ((string)v).Length == 0)) { p.NpgsqlDbType = NpgsqlDbType.Unknown; p.Value = DBNull.Value; }
            else if (v is DateTime) { p.NpgsqlDbType = NpgsqlDbType.Timestamp; p.Value = v; }
            else if (v is DateTimeOffset) { p.NpgsqlDbType = NpgsqlDbType.TimestampTz; p.Value = v; }
            else if (v is TimeSpan) { p.NpgsqlDbType = NpgsqlDbType.Interval; p.Value = v; }
            else if (v is byte[]) { p.NpgsqlDbType = NpgsqlDbType.Bytea; p.Value = v; }
            else { p.NpgsqlDbType = NpgsqlDbType.Unknown; p.Value = Text(v); }
            return p;
        }

        internal static string Text(object v)
        {
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is Enum) return Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            if (v is double) return ((double)v).ToString("R", CultureInfo.InvariantCulture);
            if (v is float) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
            var f = v as IFormattable;
            return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString();
        }

        // a SQL literal, for the few places where no bind variable can go (anonymous blocks)
        internal string Literal()
        {
            object v = Value;
            if (v == null || v is DBNull || (v is string && ((string)v).Length == 0)) return "NULL";
            if (v is DateTime) return "TIMESTAMP '" + ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture) + "'";
            return "'" + Text(v).Replace("'", "''") + "'";
        }
    }

    public sealed class OracleParameterCollection : DbParameterCollection
    {
        readonly List<OracleParameter> list = new List<OracleParameter>();

        internal List<OracleParameter> List { get { return list; } }

        public OracleParameter Add(OracleParameter value) { list.Add(value); return value; }
        public OracleParameter Add(string name, OracleDbType dbType) { return Add(new OracleParameter(name, dbType)); }
        public OracleParameter Add(string name, object val) { return Add(new OracleParameter(name, val)); }
        public override int Add(object value) { list.Add((OracleParameter)value); return list.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) list.Add((OracleParameter)v); }

        public new OracleParameter this[int index] { get { return list[index]; } set { list[index] = value; } }
        public new OracleParameter this[string parameterName] { get { return (OracleParameter)GetParameter(parameterName); } set { SetParameter(parameterName, value); } }

        public override int Count { get { return list.Count; } }
        public override object SyncRoot { get { return ((ICollection)list).SyncRoot; } }
        public override void Clear() { list.Clear(); }
        public override bool Contains(object value) { return list.Contains(value as OracleParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        public override int IndexOf(object value) { return list.IndexOf(value as OracleParameter); }
        public override int IndexOf(string parameterName)
        {
            string k = OracleParameter.NormalName(parameterName);
            return list.FindIndex(p => p.Key == k);
        }
        public override void Insert(int index, object value) { list.Insert(index, (OracleParameter)value); }
        public override void Remove(object value) { list.Remove(value as OracleParameter); }
        public override void RemoveAt(int index) { list.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { int i = IndexOf(parameterName); if (i >= 0) list.RemoveAt(i); }
        protected override DbParameter GetParameter(int index) { return list[index]; }
        protected override DbParameter GetParameter(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0) throw new IndexOutOfRangeException("No parameter named " + parameterName);
            return list[i];
        }
        protected override void SetParameter(int index, DbParameter value) { list[index] = (OracleParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value)
        {
            int i = IndexOf(parameterName);
            if (i < 0) list.Add((OracleParameter)value); else list[i] = (OracleParameter)value;
        }
    }
}
