// Stand-in for the sub-report event types of Microsoft.ReportViewer.WebForms (Microsoft.Reporting.WebForms):
// SubreportProcessingEventHandler, SubreportProcessingEventArgs, ReportParameterInfo and
// ReportParameterInfoCollection. The .rdlc layouts that would name each sub-report and bind its parameters are
// missing, so the stand-in fills e.Parameters from a row of the main data source (see LocalReport's notes).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WebForms
{
    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public class SubreportProcessingEventArgs : EventArgs
    {
        internal SubreportProcessingEventArgs(string reportPath, ReportParameterInfoCollection parameters)
        {
            ReportPath = reportPath;
            Parameters = parameters;
            DataSources = new ReportDataSourceCollection();
        }

        /// <summary>Name given to the sub-report; no handler of the project reads it (see LocalReport).</summary>
        public string ReportPath { get; private set; }

        public ReportParameterInfoCollection Parameters { get; private set; }

        public ReportDataSourceCollection DataSources { get; private set; }
    }

    public sealed class ReportParameterInfo
    {
        internal ReportParameterInfo(string name, IList<string> values)
        {
            Name = name;
            Values = new ReadOnlyCollection<string>(values);
        }

        internal string Name { get; private set; }

        public IList<string> Values { get; private set; }
    }

    public sealed class ReportParameterInfoCollection : ReadOnlyCollection<ReportParameterInfo>
    {
        private readonly Func<string, ReportParameterInfo> lookup;

        internal ReportParameterInfoCollection(IList<ReportParameterInfo> list, Func<string, ReportParameterInfo> lookup)
            : base(list)
        {
            this.lookup = lookup;
        }

        /// <summary>Looks a name up without counting it as read.</summary>
        internal ReportParameterInfo Find(string name)
        {
            return lookup(name);
        }

        /// <summary>Names read by the handler that no column or report parameter answered.</summary>
        internal List<string> Missing = new List<string>();

        /// <summary>Names the handler read, in the order it first read them.</summary>
        internal List<string> Read = new List<string>();

        public ReportParameterInfo this[string name]
        {
            get
            {
                if (!Read.Contains(name)) Read.Add(name);
                ReportParameterInfo found = lookup(name);
                if (found == null)
                {
                    if (!Missing.Contains(name)) Missing.Add(name);
                    // An empty value list: the handler's Values[0] then fails, and the viewer shows which
                    // parameter it could not supply.
                    return new ReportParameterInfo(name, new string[0]);
                }
                return found;
            }
        }
    }
}
