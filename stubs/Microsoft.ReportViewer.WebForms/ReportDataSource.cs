// Stand-in for Microsoft.Reporting.WebForms.ReportDataSource and ReportDataSourceCollection of
// Microsoft.ReportViewer.WebForms: a named data set (a DataTable, DataView, DataSet or any IEnumerable of objects)
// that a page hands to a report or to a sub-report.
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WebForms
{
    public sealed class ReportDataSource
    {
        public ReportDataSource()
        {
        }

        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
        internal ReportDataSourceCollection()
        {
        }
    }
}
