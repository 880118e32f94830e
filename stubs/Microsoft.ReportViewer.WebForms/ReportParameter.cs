// Stand-in for Microsoft.Reporting.WebForms.ReportParameter of Microsoft.ReportViewer.WebForms:
// a named report parameter with its string values, as the project's report pages build them.
using System.Collections.Specialized;

namespace Microsoft.Reporting.WebForms
{
    public sealed class ReportParameter
    {
        public ReportParameter()
        {
            Values = new StringCollection();
        }

        public ReportParameter(string name, string value) : this()
        {
            Name = name;
            Values.Add(value);
        }

        public string Name { get; set; }

        public StringCollection Values { get; private set; }
    }
}
