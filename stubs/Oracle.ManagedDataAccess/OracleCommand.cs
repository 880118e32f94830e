// Stand-in for Oracle's ODP.NET, handing on to Npgsql (PostgreSQL with the orafce extension).
// Text commands: the SQL goes through SqlRewriter, then its :NAME placeholders are bound by name
// (or by position, as Oracle does without BindByName, when only that fits).
// Stored procedures: "PKG.NAME" is the PostgreSQL routine NAME in schema PKG (or NAME on the
// search path). A procedure runs as CALL, a function as SELECT * FROM; RefCursor out parameters
// are fetched (FETCH ALL) in the same transaction and become the result sets.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleCommand : DbCommand
    {
        OracleConnection conn;
        OracleTransaction tx;
        readonly OracleParameterCollection parameters = new OracleParameterCollection();

        public OracleCommand() { }
        public OracleCommand(string cmdText) { CommandText = cmdText; }
        public OracleCommand(string cmdText, OracleConnection conn) { CommandText = cmdText; this.conn = conn; }

        public bool BindByName { get; set; }
        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; } // 0: no limit, as in Oracle
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OracleConnection Connection { get { return conn; } set { conn = value; } }
        protected override DbConnection DbConnection { get { return conn; } set { conn = (OracleConnection)value; } }
        public new OracleParameterCollection Parameters { get { return parameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        // Oracle runs every command of a connection in that connection's transaction
        public new OracleTransaction Transaction { get { return (conn != null ? conn.CurrentTransaction : null) ?? tx; } set { tx = value; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { tx = (OracleTransaction)value; } }

        /// <summary>
        /// Cancel does nothing in this stub, so a running statement is never interrupted, unlike
        /// ODP.NET, which asks the server to cancel it.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OracleParameter(); }

        public override int ExecuteNonQuery()
        {
            if (CommandType == CommandType.StoredProcedure) { using (RunProcedure(CommandBehavior.Default)) return -1; }
            using (var c = Build()) return Exec(() => c.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            using (var r = ExecuteReader())
                return r.Read() && r.FieldCount > 0 ? r.GetValue(0) : null;
        }

        public new OracleDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }

        public new OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            if (CommandType == CommandType.StoredProcedure) return RunProcedure(behavior);
            var c = Build();
            NpgsqlDataReader r;
            try { r = Exec(() => c.ExecuteReader()); }
            catch { c.Dispose(); throw; }
            // Of the behavior flags, only CloseConnection is used, and nothing else reaches
            // Npgsql; ODP.NET also honours others such as SchemaOnly.
            return new OracleDataReader(r, conn, (behavior & CommandBehavior.CloseConnection) != 0, c.Dispose);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }

        void CheckOpen()
        {
            if (conn == null || (conn.State & ConnectionState.Open) == 0)
                throw new InvalidOperationException("Connection must be open for this operation");
        }

        T Exec<T>(Func<T> run)
        {
            conn.BeforeStatement();
            try { return run(); }
            catch (NpgsqlException e) { conn.StatementFailed(); throw OracleException.From(e); }
        }

        // ------------------------------------------------------------------ text commands

        NpgsqlCommand Build()
        {
            CheckOpen();
            string sql = SqlRewriter.Rewrite(CommandText);
            const string DoHead = "DO $orastub$ ", DoTail = " $orastub$";
            bool isDo = sql.StartsWith(DoHead, StringComparison.Ordinal);
            var toks = SqlRewriter.Tokenize(isDo ? sql.Substring(DoHead.Length, sql.Length - DoHead.Length - DoTail.Length) : sql);
            var holes = toks.Where(t => t.K == TK.Param).ToList();
            var all = parameters.List;

            bool positional = false;
            // With BindByName false, ODP.NET always binds by position. Here binding stays by name
            // unless the placeholder and parameter counts match and either a parameter name
            // repeats or some placeholder has no parameter of its name. For example, ":A, :B" with
            // parameters added as B then A binds by name here, where ODP.NET would give :A the
            // value of B.
            if (!BindByName && holes.Count > 0 && holes.Count == all.Count)
            {
                var keys = all.Select(p => p.Key).ToList();
                positional = keys.Distinct().Count() != keys.Count || holes.Any(h => !keys.Contains(OracleParameter.NormalName(h.T)));
            }

            var cmd = new NpgsqlCommand { Connection = conn.Npg, CommandTimeout = CommandTimeout };
            var names = new Dictionary<string, string>();
            var sb = new StringBuilder();
            int k = 0;
            foreach (var t in toks)
            {
                if (t.K != TK.Param) { sb.Append(t.T); continue; }
                OracleParameter p;
                string key = positional ? "#" + k : OracleParameter.NormalName(t.T);
                if (positional) p = all[k++];
                else
                {
                    p = all.FirstOrDefault(x => x.Key == key);
                    if (p == null) { cmd.Dispose(); throw OracleException.Make(1008, "not all variables bound (" + t.T + ")"); }
                }
                if (isDo) { sb.Append(p.Literal()); continue; }
                string nm;
                if (!names.TryGetValue(key, out nm))
                {
                    nm = "p" + (names.Count + 1);
                    names[key] = nm;
                    cmd.Parameters.Add(p.ToNpgsql(nm));
                }
                sb.Append('@').Append(nm);
            }
            cmd.CommandText = isDo ? DoHead + sb + DoTail : sb.ToString();
            return cmd;
        }

        // ------------------------------------------------------------------ stored procedures

        sealed class Routine
        {
            public string Name;
            public bool IsProc, ReturnsCursor;
            public List<string> ArgNames = new List<string>(), ArgModes = new List<string>(), ArgTypes = new List<string>();
        }

        static readonly ConcurrentDictionary<string, List<Routine>> Routines = new ConcurrentDictionary<string, List<Routine>>();

        const string RoutineSql = @"
SELECT quote_ident(n.nspname) || '.' || quote_ident(p.proname), p.prokind = 'p', p.prorettype = 'refcursor'::regtype,
       coalesce(p.proargmodes::text[], array_fill('i'::text, ARRAY[p.pronargs::int])),
       coalesce(p.proargnames, array_fill(''::text, ARRAY[coalesce(array_length(p.proallargtypes, 1), p.pronargs)::int])),
       ARRAY(SELECT format_type(u.t, NULL) FROM unnest(coalesce(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY u(t, o) ORDER BY u.o)
FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
WHERE p.prokind IN ('f', 'p') AND p.proname = lower(@name)
  AND CASE WHEN @schema = '' THEN n.nspname = ANY (current_schemas(false)) ELSE n.nspname = lower(@schema) END
ORDER BY array_position(current_schemas(false), n.nspname)";

        List<Routine> LookUp()
        {
            string text = CommandText.Trim();
            return Routines.GetOrAdd(conn.ConnectionString + "|" + text.ToUpperInvariant(), _ =>
            {
                int dot = text.LastIndexOf('.');
                var list = new List<Routine>();
                using (var c = new NpgsqlCommand(RoutineSql, conn.Npg))
                {
                    c.Parameters.AddWithValue("name", text.Substring(dot + 1).Trim('"'));
                    c.Parameters.AddWithValue("schema", dot < 0 ? "" : text.Substring(0, dot).Trim('"'));
                    using (var r = c.ExecuteReader())
                        while (r.Read())
                        {
                            var rt = new Routine { Name = r.GetString(0), IsProc = r.GetBoolean(1), ReturnsCursor = r.GetBoolean(2) };
                            var modes = (string[])r.GetValue(3); var nms = (string[])r.GetValue(4); var types = (string[])r.GetValue(5);
                            for (int i = 0; i < modes.Length; i++)
                            {
                                if (modes[i] == "t") continue; // a RETURNS TABLE column
                                rt.ArgModes.Add(modes[i]); rt.ArgNames.Add(i < nms.Length ? nms[i] : ""); rt.ArgTypes.Add(types[i]);
                            }
                            list.Add(rt);
                        }
                }
                if (list.Count == 0) throw OracleException.Make(6550, "PLS-00201: identifier '" + text + "' must be declared");
                return list;
            });
        }

        OracleDataReader RunProcedure(CommandBehavior behavior)
        {
            CheckOpen();
            var all = parameters.List;
            var candidates = LookUp();
            var rt = candidates.FirstOrDefault(x => x.ArgModes.Count == all.Count)
                     ?? candidates.FirstOrDefault(x => x.ArgModes.Count(m => m != "o") == all.Count(p => p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput))
                     ?? candidates[0];

            // which Oracle parameter goes with which argument
            var byArg = new OracleParameter[rt.ArgModes.Count];
            OracleParameter result = null;
            bool byName = BindByName && all.All(p => rt.ArgNames.Any(a => a.Equals(p.Key, StringComparison.OrdinalIgnoreCase)));
            for (int j = 0; j < all.Count; j++)
            {
                int a = byName ? rt.ArgNames.FindIndex(x => x.Equals(all[j].Key, StringComparison.OrdinalIgnoreCase)) : j;
                if (a >= 0 && a < byArg.Length && all[j].Direction != ParameterDirection.ReturnValue) byArg[a] = all[j];
                else if (all[j].Direction != ParameterDirection.Input) result = all[j]; // the function's own result
                else throw OracleException.Make(6550, "PLS-00306: wrong number or types of arguments in call to '" + CommandText + "'");
            }

            var cmd = new NpgsqlCommand { Connection = conn.Npg, CommandTimeout = CommandTimeout };
            bool named = rt.ArgNames.All(x => x.Length > 0);
            var args = new List<string>();
            for (int a = 0; a < byArg.Length; a++)
            {
                var p = byArg[a];
                string mode = rt.ArgModes[a];
                if (mode == "o" && !rt.IsProc) continue; // functions take no OUT arguments in the call
                string val;
                if (p != null && (mode == "i" || mode == "b" || mode == "v") && p.Direction != ParameterDirection.Output)
                {
                    string nm = "p" + (cmd.Parameters.Count + 1);
                    cmd.Parameters.Add(p.ToNpgsql(nm));
                    val = "@" + nm + "::" + rt.ArgTypes[a];
                }
                else if (p == null && named && mode != "o") continue; // left to its default
                else val = "NULL::" + rt.ArgTypes[a];
                args.Add(named ? "\"" + rt.ArgNames[a] + "\" => " + val : val);
            }
            cmd.CommandText = (rt.IsProc ? "CALL " : "SELECT * FROM ") + rt.Name + "(" + string.Join(", ", args) + ")";

            bool cursors = all.Any(p => p.OracleDbType == OracleDbType.RefCursor && p.Direction != ParameterDirection.Input);
            NpgsqlTransaction local = null;
            var tables = new List<DataTable>();
            try
            {
                if (cursors && conn.CurrentTransaction == null) local = conn.Npg.BeginTransaction();
                else conn.BeforeStatement();

                var outArgs = Enumerable.Range(0, byArg.Length).Where(a => rt.ArgModes[a] == "o" || rt.ArgModes[a] == "b").ToList();
                var cursorNames = new List<string>();
                DataTable direct;
                using (cmd)
                using (var r = cmd.ExecuteReader())
                    direct = Load(r);
                if (outArgs.Count > 0)
                {
                    for (int i = 0; i < outArgs.Count && direct.Rows.Count > 0 && i < direct.Columns.Count; i++)
                    {
                        var p = byArg[outArgs[i]];
                        if (p == null || p.Direction == ParameterDirection.Input) continue;
                        p.Value = direct.Rows[0][i];
                        if (p.OracleDbType == OracleDbType.RefCursor && p.Value is string) cursorNames.Add((string)p.Value);
                    }
                    direct = null;
                }
                else if (result != null && rt.ReturnsCursor)
                {
                    result.Value = direct.Rows.Count > 0 ? direct.Rows[0][0] : DBNull.Value;
                    if (result.Value is string) cursorNames.Add((string)result.Value);
                    direct = null;
                }
                foreach (var name in cursorNames)
                {
                    string q = "\"" + name.Replace("\"", "\"\"") + "\"";
                    using (var f = new NpgsqlCommand("FETCH ALL FROM " + q + "; CLOSE " + q, conn.Npg) { CommandTimeout = CommandTimeout })
                    using (var r = f.ExecuteReader())
                        tables.Add(Load(r));
                }
                if (direct != null) tables.Add(direct);
                if (local != null) local.Commit();
            }
            catch (NpgsqlException e)
            {
                if (local != null) { try { local.Rollback(); } catch (Exception) { } } else conn.StatementFailed();
                throw OracleException.From(e);
            }
            finally { if (local != null) local.Dispose(); }

            if (tables.Count == 0) tables.Add(new DataTable());
            return new OracleDataReader(new DataTableReader(tables.ToArray()), conn, (behavior & CommandBehavior.CloseConnection) != 0, null);
        }

        // reads a whole result into a table, with Oracle's names and types
        static DataTable Load(DbDataReader r)
        {
            var o = new OracleDataReader(r, null, false, null);
            var t = new DataTable();
            for (int i = 0; i < o.FieldCount; i++)
            {
                string name = o.GetName(i), unique = name;
                for (int n = 1; t.Columns.Contains(unique); n++) unique = name + n;
                t.Columns.Add(unique, o.GetFieldType(i));
            }
            var vals = new object[o.FieldCount];
            while (o.Read()) { o.GetValues(vals); t.Rows.Add(vals); }
            return t;
        }
    }
}
