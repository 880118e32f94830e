// Stand-in for Oracle's ODP.NET, handing on to Npgsql (PostgreSQL with the orafce extension).
// The reader gives results the way Oracle does: column names in upper case (unless the SQL
// quoted a mixed-case alias) and every number as decimal, like Oracle's NUMBER.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleDataReader : DbDataReader
    {
        DbDataReader inner;
        readonly OracleConnection conn;
        readonly bool closeConnection;
        readonly Action onClose;
        string[] names;
        bool closed;

        internal OracleDataReader(DbDataReader inner, OracleConnection conn, bool closeConnection, Action onClose)
        {
            this.inner = inner; this.conn = conn; this.closeConnection = closeConnection; this.onClose = onClose;
        }

        internal static string OracleName(string n)
        {
            foreach (char c in n) if (char.IsUpper(c)) return n; // a quoted "Mixed Case" alias stays
            return n.ToUpperInvariant();
        }

        internal static Type OracleType(Type t)
        {
            if (t == typeof(short) || t == typeof(int) || t == typeof(long) || t == typeof(float) || t == typeof(double) || t == typeof(TimeSpan))
                return typeof(decimal);
            return t;
        }

        internal static object OracleValue(object v)
        {
            if (v == null || v is DBNull || v is string || v is decimal || v is DateTime) return v;
            if (v is int) return (decimal)(int)v;
            if (v is long) return (decimal)(long)v;
            if (v is short) return (decimal)(short)v;
            if (v is double || v is float)
            {
                double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                // NaN, infinity and doubles outside decimal's range come back as DBNull here,
                // whereas ODP.NET never turns a non-null column value into DBNull.
                if (double.IsNaN(d) || double.IsInfinity(d)) return DBNull.Value;
                try { return (decimal)d; } catch (OverflowException) { return DBNull.Value; }
            }
            if (v is TimeSpan) return Math.Round((decimal)((TimeSpan)v).Ticks / TimeSpan.TicksPerDay, 10); // date - date: days
            return v;
        }

        T Guard<T>(Func<T> f)
        {
            try { return f(); }
            catch (NpgsqlException e) { Fail(); throw OracleException.From(e); }
        }

        void Fail()
        {
            try { inner.Dispose(); } catch (Exception) { }
            if (conn != null) conn.StatementFailed();
        }

        public override bool Read() { return Guard(() => inner.Read()); }
        public override bool NextResult() { names = null; return Guard(() => inner.NextResult()); }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return closed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override int Depth { get { return 0; } }

        public override string GetName(int ordinal)
        {
            if (names == null || names.Length != inner.FieldCount)
            {
                names = new string[inner.FieldCount];
                for (int i = 0; i < names.Length; i++) names[i] = OracleName(inner.GetName(i));
            }
            return names[ordinal];
        }

        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < FieldCount; i++) if (GetName(i) == name) return i;
            for (int i = 0; i < FieldCount; i++) if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException("No column named " + name);
        }

        public override Type GetFieldType(int ordinal) { return OracleType(inner.GetFieldType(ordinal)); }
        /// <summary>
        /// Gives PostgreSQL type names such as numeric or text, not the Oracle names such as NUMBER
        /// or VARCHAR2 that ODP.NET gives.
        /// </summary>
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override object GetValue(int ordinal) { return Guard(() => OracleValue(inner.GetValue(ordinal))); }
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override bool IsDBNull(int ordinal) { return GetValue(ordinal) is DBNull; }

        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override Guid GetGuid(int ordinal) { var v = GetValue(ordinal); return v is Guid ? (Guid)v : new Guid(v.ToString()); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var b = (byte[])GetValue(ordinal);
            if (buffer == null) return b.Length;
            int n = (int)Math.Max(0, Math.Min(length, b.Length - dataOffset));
            Array.Copy(b, dataOffset, buffer, bufferOffset, n);
            return n;
        }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var s = GetString(ordinal);
            if (buffer == null) return s.Length;
            int n = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        // DataTable.Load asks for this; a plain description of the columns is enough
        public override DataTable GetSchemaTable()
        {
            var t = new DataTable("SchemaTable");
            t.Columns.Add("ColumnName", typeof(string));
            t.Columns.Add("ColumnOrdinal", typeof(int));
            t.Columns.Add("ColumnSize", typeof(int));
            t.Columns.Add("DataType", typeof(Type));
            t.Columns.Add("AllowDBNull", typeof(bool));
            t.Columns.Add("IsKey", typeof(bool));
            t.Columns.Add("IsUnique", typeof(bool));
            t.Columns.Add("IsAutoIncrement", typeof(bool));
            t.Columns.Add("IsReadOnly", typeof(bool));
            for (int i = 0; i < FieldCount; i++)
                t.Rows.Add(GetName(i), i, -1, GetFieldType(i), true, false, false, false, false);
            return t;
        }

        public override void Close()
        {
            if (closed) return;
            closed = true;
            try { inner.Dispose(); }
            finally
            {
                if (onClose != null) onClose();
                if (closeConnection && conn != null) conn.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }
}
