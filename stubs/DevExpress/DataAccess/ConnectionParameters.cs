// Stand-in for DevExpress: not the vendor's code. Connection parameters a page hands the dashboard
// in its ConfigureDataConnection handler, each giving an ADO.NET connection string.
using System.Data.Common;

namespace DevExpress.DataAccess.ConnectionParameters
{
    public abstract class DataConnectionParametersBase
    {
        /// <summary>The connection string the stand-in opens the connection with.</summary>
        public abstract string GetConnectionString();
    }

    /// <summary>A whole connection string, passed on as it is.</summary>
    public class CustomStringConnectionParameters : DataConnectionParametersBase
    {
        public CustomStringConnectionParameters() { }
        public CustomStringConnectionParameters(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; set; }
        public override string GetConnectionString() { return ConnectionString; }
    }

    public enum OracleProviderType { Default, ODPNet, Managed }

    /// <summary>Oracle server and login, joined as "Data Source=..;User ID=..;Password=..".</summary>
    public class OracleConnectionParameters : DataConnectionParametersBase
    {
        public OracleConnectionParameters() { }

        public OracleConnectionParameters(string serverName, string userName, string password)
        {
            ServerName = serverName;
            UserName = userName;
            Password = password;
        }

        public string ServerName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public OracleProviderType ProviderType { get; set; }

        public override string GetConnectionString()
        {
            var b = new DbConnectionStringBuilder();
            if (ServerName != null) b["Data Source"] = ServerName;
            if (UserName != null) b["User ID"] = UserName;
            if (Password != null) b["Password"] = Password;
            return b.ConnectionString;
        }
    }
}

namespace DevExpress.DataAccess.Sql
{
    /// <summary>One query of a dashboard's SQL data source: its name and SQL text.</summary>
    public class CustomSqlQuery
    {
        public CustomSqlQuery() { }
        public CustomSqlQuery(string name, string sql) { Name = name; Sql = sql; }
        public string Name { get; set; }
        public string Sql { get; set; }
    }
}
