// Stand-in for DevExpress: not the vendor's code. A dashboard viewer that reads the SQL data sources
// of the layout XML it is given, asks the page for each connection (ConfigureDataConnection), runs
// the queries and shows each result as an HTML table.
//
// Layout XML read (other elements are ignored):
//   <Dashboard>
//     <Title Text="Agent dashboard" />                          (optional)
//     <DataSources>
//       <SqlDataSource Name="Agents">                           (ComponentName is read when Name is missing)
//         <Connection Name="OracleConn" ConnectionString="..." /> (ConnectionString optional: used when the page's
//                                                                  handler sets no parameters)
//         <Query Name="ByRegion"><Sql>select ...</Sql></Query>   (one or more)
//       </SqlDataSource>
//     </DataSources>
//   </Dashboard>
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;
using DevExpress.StandIn;

namespace DevExpress.DashboardWeb
{
    public delegate void ConfigureDataConnectionWebEventHandler(object sender, ConfigureDataConnectionWebEventArgs e);

    public class ConfigureDataConnectionWebEventArgs : EventArgs
    {
        public ConfigureDataConnectionWebEventArgs(string connectionName, string dataSourceName, DataConnectionParametersBase connectionParameters)
        {
            ConnectionName = connectionName;
            DataSourceName = dataSourceName;
            ConnectionParameters = connectionParameters;
        }

        public string ConnectionName { get; private set; }
        public string DataSourceName { get; private set; }
        /// <summary>Set by the handler; starts as the layout's ConnectionString, if it gives one.</summary>
        public DataConnectionParametersBase ConnectionParameters { get; set; }
    }

    /// <summary>One SQL data source read from the layout.</summary>
    public class DashboardSqlDataSource
    {
        public string Name { get; set; }
        public string ConnectionName { get; set; }
        public string ConnectionString { get; set; }
        public List<CustomSqlQuery> Queries { get; } = new List<CustomSqlQuery>();
    }

    public class ASPxDashboard : WebControl
    {
        /// <summary>
        /// Opens the connection for a data source. Unset, the stand-in creates
        /// Oracle.ManagedDataAccess.Client.OracleConnection (the project's Oracle stand-in) by
        /// reflection and gives it the parameters' connection string.
        /// </summary>
        public static Func<DataConnectionParametersBase, IDbConnection> ConnectionFactory { get; set; }

        const string OracleConnectionType = "Oracle.ManagedDataAccess.Client.OracleConnection, Oracle.ManagedDataAccess";

        string title;
        readonly List<DashboardSqlDataSource> dataSources = new List<DashboardSqlDataSource>();
        DataSet data;

        public ASPxDashboard() : base(HtmlTextWriterTag.Div) { }

        public event ConfigureDataConnectionWebEventHandler ConfigureDataConnection;

        public string DashboardTitle { get { return title; } }
        public IList<DashboardSqlDataSource> DataSources { get { return dataSources; } }

        /// <summary>Reads a layout's title and SQL data sources from its XML text.</summary>
        public void OpenDashboard(string dashboardXml)
        {
            var root = XDocument.Parse(dashboardXml).Root;
            dataSources.Clear();
            data = null;
            var t = root.Element("Title");
            title = t == null ? null : (string)t.Attribute("Text") ?? t.Value;
            var container = root.Element("DataSources");
            if (container == null) return;
            foreach (var ds in container.Elements("SqlDataSource"))
            {
                var conn = ds.Element("Connection");
                var source = new DashboardSqlDataSource
                {
                    Name = (string)ds.Attribute("Name") ?? (string)ds.Attribute("ComponentName") ?? "DataSource" + (dataSources.Count + 1),
                    ConnectionName = conn == null ? null : (string)conn.Attribute("Name"),
                    ConnectionString = conn == null ? null : (string)conn.Attribute("ConnectionString"),
                };
                foreach (var q in ds.Elements("Query"))
                {
                    var sql = q.Element("Sql");
                    source.Queries.Add(new CustomSqlQuery((string)q.Attribute("Name") ?? "Query" + (source.Queries.Count + 1),
                        sql == null ? q.Value : sql.Value));
                }
                dataSources.Add(source);
            }
        }

        /// <summary>
        /// Runs every query of the layout: one table per query, named "DataSource.Query". A query
        /// that fails gives a table named the same with one column, Error, holding the message.
        /// </summary>
        public DataSet FillDataSources()
        {
            if (data != null) return data;
            var set = new DataSet("Dashboard");
            foreach (var ds in dataSources)
            {
                DataConnectionParametersBase parameters = string.IsNullOrEmpty(ds.ConnectionString) ? null : new CustomStringConnectionParameters(ds.ConnectionString);
                var e = new ConfigureDataConnectionWebEventArgs(ds.ConnectionName, ds.Name, parameters);
                OnConfigureDataConnection(e);
                foreach (var q in ds.Queries)
                {
                    string name = ds.Name + "." + q.Name;
                    DataTable table;
                    try
                    {
                        if (e.ConnectionParameters == null)
                            throw new InvalidOperationException("No connection parameters for connection '" + ds.ConnectionName + "'.");
                        table = Run(e.ConnectionParameters, q.Sql);
                    }
                    catch (Exception ex)
                    {
                        var inner = ex.InnerException != null && ex is System.Reflection.TargetInvocationException ? ex.InnerException : ex;
                        table = new DataTable();
                        table.Columns.Add("Error");
                        table.Rows.Add(inner.Message);
                        table.ExtendedProperties["Error"] = true;
                    }
                    table.TableName = name;
                    set.Tables.Add(table);
                }
            }
            return data = set;
        }

        protected virtual void OnConfigureDataConnection(ConfigureDataConnectionWebEventArgs e)
        {
            var handler = ConfigureDataConnection;
            if (handler != null) handler(this, e);
        }

        static DataTable Run(DataConnectionParametersBase parameters, string sql)
        {
            IDbConnection connection;
            var factory = ConnectionFactory;
            if (factory != null) connection = factory(parameters);
            else
            {
                var type = Type.GetType(OracleConnectionType, false);
                if (type == null) throw new InvalidOperationException("The assembly Oracle.ManagedDataAccess is not available to run the dashboard's queries.");
                connection = (IDbConnection)Activator.CreateInstance(type);
                connection.ConnectionString = parameters.GetConnectionString();
            }
            using (connection)
            {
                if (connection.State != ConnectionState.Open) connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    using (var reader = command.ExecuteReader())
                    {
                        var table = new DataTable();
                        table.Load(reader);
                        return table;
                    }
                }
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(title))
            {
                writer.Write("<h3 class=\"dx-dashboard-title\">");
                writer.WriteEncodedText(title);
                writer.Write("</h3>");
            }
            foreach (DataTable table in FillDataSources().Tables)
            {
                writer.Write("<div class=\"dx-dashboard-item\"><h4>");
                writer.WriteEncodedText(table.TableName);
                writer.Write("</h4>");
                if (table.ExtendedProperties.ContainsKey("Error"))
                {
                    writer.Write("<p class=\"dx-dashboard-error\">");
                    writer.WriteEncodedText(Convert.ToString(table.Rows[0][0]));
                    writer.Write("</p></div>");
                    continue;
                }
                var grid = new CellGrid();
                grid.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => new GridCell { Text = c.ColumnName, IsHeader = true }).ToArray());
                grid.HeaderRowCount = 1;
                foreach (DataRow row in table.Rows)
                    grid.Rows.Add(table.Columns.Cast<DataColumn>().Select(c =>
                        new GridCell { Value = row[c] is DBNull ? null : row[c], Text = TableSource.Format(row[c], null) }).ToArray());
                grid.WriteHtml(writer, "dx-dashboard-grid", null);
                writer.Write("</div>");
            }
        }
    }
}
