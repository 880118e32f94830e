// Stand-in for Oracle's ODP.NET, handing on to Npgsql (PostgreSQL with the orafce extension).
// Fill comes from DbDataAdapter: it opens and closes a closed connection itself, and a
// DataSet gets one table per result (per RefCursor of a procedure).
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter() { }
        public OracleDataAdapter(OracleCommand selectCommand) { SelectCommand = selectCommand; }
        public OracleDataAdapter(string selectCommandText, OracleConnection selectConnection)
        {
            SelectCommand = new OracleCommand(selectCommandText, selectConnection);
        }

        public new OracleCommand SelectCommand { get { return (OracleCommand)base.SelectCommand; } set { base.SelectCommand = value; } }

        // numbers always come back as decimal here, so there is nothing to suppress
        public bool SuppressGetDecimalInvalidCastException { get; set; }
    }
}
