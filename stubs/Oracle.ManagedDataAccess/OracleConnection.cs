// Stand-in for Oracle's ODP.NET, handing on to Npgsql (PostgreSQL with the orafce extension).
// The connection string is Oracle's, "Data Source=host[:port]/database;User ID=..;Password=..": its Data Source
// goes to Npgsql as Host, Port and Database; User ID and Password Npgsql reads as they are.
using System;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : DbConnection
    {
        internal readonly NpgsqlConnection Npg;
        internal OracleTransaction CurrentTransaction;
        bool savepointOpen;

        public OracleConnection() { Npg = new NpgsqlConnection(); }
        public OracleConnection(string connectionString) { Npg = new NpgsqlConnection(ToNpgsql(connectionString)); }

        /// <summary>
        /// Reading the property back gives the converted Npgsql form rather than the Oracle string
        /// that was set, unlike ODP.NET, which returns the string as it was set. For example, Data
        /// Source=db:5433/app comes back as Host=db, Port=5433 and Database=app.
        /// </summary>
        public override string ConnectionString { get { return Npg.ConnectionString; } set { Npg.ConnectionString = ToNpgsql(value); } }

        static string ToNpgsql(string connectionString)
        {
            var b = new DbConnectionStringBuilder { ConnectionString = connectionString ?? "" };
            object source;
            if (!b.TryGetValue("Data Source", out source)) return connectionString;
            b.Remove("Data Source");
            string host = Convert.ToString(source);
            int slash = host.IndexOf('/');
            if (slash >= 0) { b["Database"] = host.Substring(slash + 1); host = host.Substring(0, slash); }
            int colon = host.LastIndexOf(':');
            if (colon >= 0) { b["Port"] = host.Substring(colon + 1); host = host.Substring(0, colon); }
            b["Host"] = host;
            return b.ConnectionString;
        }

        public override string Database { get { return Npg.Database; } }
        public override string DataSource { get { return Npg.DataSource; } }
        /// <summary>
        /// Reports the PostgreSQL server's version string, where ODP.NET reports the Oracle
        /// database's version.
        /// </summary>
        public override string ServerVersion { get { return Npg.ServerVersion; } }
        public override ConnectionState State { get { return Npg.State; } }

        public override void Open()
        {
            try { Npg.Open(); }
            catch (NpgsqlException e) { throw OracleException.From(e); }
        }

        public override void Close()
        {
            CurrentTransaction = null;
            savepointOpen = false;
            Npg.Close();
        }

        public override void ChangeDatabase(string databaseName) { Npg.ChangeDatabase(databaseName); }

        public new OracleCommand CreateCommand() { return new OracleCommand { Connection = this }; }
        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        public new OracleTransaction BeginTransaction() { return BeginTransaction(IsolationLevel.ReadCommitted); }
        public new OracleTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            var tx = new OracleTransaction(this, Npg.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel));
            CurrentTransaction = tx;
            savepointOpen = false;
            return tx;
        }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return BeginTransaction(isolationLevel); }

        internal void TransactionEnded(OracleTransaction tx)
        {
            if (CurrentTransaction == tx) { CurrentTransaction = null; savepointOpen = false; }
        }

        // Oracle undoes only the failing statement and keeps the transaction; PostgreSQL aborts the
        // whole transaction. Inside a transaction each statement therefore runs after a savepoint.
        internal void BeforeStatement()
        {
            if (CurrentTransaction == null) return;
            using (var c = new NpgsqlCommand(savepointOpen ? "RELEASE SAVEPOINT orastub_stmt; SAVEPOINT orastub_stmt" : "SAVEPOINT orastub_stmt", Npg))
                c.ExecuteNonQuery();
            savepointOpen = true;
        }

        internal void StatementFailed()
        {
            if (CurrentTransaction == null || !savepointOpen || Npg.State != ConnectionState.Open) return;
            try
            {
                using (var c = new NpgsqlCommand("ROLLBACK TO SAVEPOINT orastub_stmt", Npg)) c.ExecuteNonQuery();
            }
            catch (Exception) { savepointOpen = false; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { CurrentTransaction = null; Npg.Dispose(); }
            base.Dispose(disposing);
        }
    }

    public sealed class OracleTransaction : DbTransaction
    {
        readonly OracleConnection conn;
        readonly NpgsqlTransaction tx;
        bool done;

        internal OracleTransaction(OracleConnection c, NpgsqlTransaction t) { conn = c; tx = t; }

        public new OracleConnection Connection { get { return done ? null : conn; } }
        protected override DbConnection DbConnection { get { return Connection; } }
        public override IsolationLevel IsolationLevel { get { return tx.IsolationLevel; } }

        public override void Commit()
        {
            if (done) throw new InvalidOperationException("The transaction has already been committed or rolled back.");
            try { tx.Commit(); }
            catch (NpgsqlException e) { throw OracleException.From(e); }
            finally { done = true; conn.TransactionEnded(this); }
        }

        public override void Rollback()
        {
            if (done) throw new InvalidOperationException("The transaction has already been committed or rolled back.");
            try { tx.Rollback(); }
            catch (NpgsqlException e) { throw OracleException.From(e); }
            finally { done = true; conn.TransactionEnded(this); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !done)
            {
                done = true;
                conn.TransactionEnded(this);
                try { tx.Dispose(); } catch (Exception) { }
            }
            base.Dispose(disposing);
        }
    }
}
