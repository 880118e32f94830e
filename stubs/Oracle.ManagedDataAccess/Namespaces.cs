// Stand-in for Oracle's ODP.NET, handing on to Npgsql (PostgreSQL with the orafce extension).
// The project's code imports these two namespaces without using a type from them; each holds
// one internal marker so that the namespace exists.
namespace Oracle.ManagedDataAccess.Types { internal static class NamespaceMarker { } }
namespace OracleInternal.Common { internal static class NamespaceMarker { } }
