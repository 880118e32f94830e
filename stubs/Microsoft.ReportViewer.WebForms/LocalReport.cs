// Stand-in for Microsoft.Reporting.WebForms.Report and LocalReport of Microsoft.ReportViewer.WebForms.
// No .rdlc layout is read (the project's layouts are missing): a report is what the page hands over, its
// parameters, its data sources and the data its sub-report handler supplies, shown plainly.
//
// Sub-reports: a layout would place a sub-report inside a table or list of the main data set and bind the
// sub-report's parameters to fields of that row. The project's handlers read e.Parameters["NAME"].Values[0]
// where NAME is a column of the report's first data source (BranchName, PR_REF_NO, Item_No, DocNo, ...), and
// none reads e.ReportPath. So SubreportProcessing fires once for each row of the first data source, with
// e.Parameters holding that row's columns (then the report's own parameters) as strings; a name is matched
// ignoring case, then ignoring case and underscores ("ItemNo" finds ITEM_NO). Rows whose values for the names
// the handler read on its first call repeat an earlier row are skipped, a handler that reads no parameter is
// called once, and at most MaxSubreportCalls calls are made. With no data source, or an empty first one, it
// fires once with the report's parameters. e.ReportPath is the report's name followed by "_Subreport".
// A handler that throws is shown as "Sub-report could not be shown" with the reason, as the real viewer does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.Reporting.WebForms
{
    public abstract class Report
    {
        private string displayName;

        /// <summary>The report's title; defaults to the file name of the report path.</summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(displayName)) return displayName;
                return DefaultName();
            }
            set { displayName = value; }
        }

        internal abstract string DefaultName();
    }

    public sealed class LocalReport : Report
    {
        /// <summary>Most sub-report handler calls made for one rendering.</summary>
        internal const int MaxSubreportCalls = 200;

        private readonly List<ReportParameter> parameters = new List<ReportParameter>();

        internal LocalReport()
        {
            DataSources = new ReportDataSourceCollection();
        }

        /// <summary>Path of the .rdlc file; only its name is used (as the default title).</summary>
        public string ReportPath { get; set; }

        public ReportDataSourceCollection DataSources { get; private set; }

        /// <summary>Kept for the pages; images are shown as the data hands them over either way.</summary>
        public bool EnableExternalImages { get; set; }

        public event SubreportProcessingEventHandler SubreportProcessing;

        /// <summary>Sets (or replaces, by name) the report's parameters.</summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            if (parameters == null) throw new ArgumentNullException("parameters");
            foreach (ReportParameter p in parameters)
            {
                if (p == null) continue;
                if (string.IsNullOrEmpty(p.Name)) throw new ArgumentException("A report parameter has no name.");
                this.parameters.RemoveAll(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
                this.parameters.Add(p);
            }
        }

        /// <summary>Nothing is cached: the data is read each time the report is shown or rendered.</summary>
        public void Refresh()
        {
        }

        /// <summary>Renders the report. Only "PDF" is written; deviceInfo is ignored.</summary>
        public byte[] Render(string format, string deviceInfo)
        {
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("The report stand-in renders only PDF, not '" + format + "'.");
            return PdfWriter.Write(Process());
        }

        internal override string DefaultName()
        {
            if (!string.IsNullOrEmpty(ReportPath))
            {
                try { return Path.GetFileNameWithoutExtension(ReportPath.Replace('\\', '/').Split('/').Last()); }
                catch (ArgumentException) { return ReportPath; }
            }
            return "Report";
        }

        /// <summary>True when the page has handed over anything to show.</summary>
        internal bool HasContent
        {
            get { return !string.IsNullOrEmpty(ReportPath) || DataSources.Count > 0 || parameters.Count > 0; }
        }

        /// <summary>Reads the data sources and fires the sub-report events: what the writers show.</summary>
        internal ReportContent Process()
        {
            var content = new ReportContent();
            content.Title = DisplayName;
            foreach (ReportParameter p in parameters)
                content.Parameters.Add(new KeyValuePair<string, string>(p.Name, string.Join(", ", p.Values.Cast<string>())));
            foreach (ReportDataSource ds in DataSources)
                content.Tables.Add(PlainTable.From(ds.Name, ds.Value));

            SubreportProcessingEventHandler handler = SubreportProcessing;
            if (handler != null)
                FireSubreports(handler, content);
            return content;
        }

        private void FireSubreports(SubreportProcessingEventHandler handler, ReportContent content)
        {
            PlainTable main = content.Tables.Count > 0 ? content.Tables[0] : null;
            List<object[]> rows = main != null && main.Rows.Count > 0 ? main.Rows : new List<object[]> { null };
            string subName = DisplayName + "_Subreport";
            List<string> keyNames = null;
            var seen = new HashSet<string>();
            int calls = 0;

            foreach (object[] row in rows)
            {
                ReportParameterInfoCollection infos = BuildParameters(main, row);
                if (keyNames != null)
                {
                    if (keyNames.Count == 0) break;
                    string key = Key(infos, keyNames);
                    if (!seen.Add(key)) continue;
                }
                if (calls == MaxSubreportCalls)
                {
                    content.Notes.Add("Sub-reports stopped after " + MaxSubreportCalls + " calls.");
                    break;
                }
                calls++;

                var args = new SubreportProcessingEventArgs(subName, infos);
                var section = new SubreportSection();
                try
                {
                    handler(this, args);
                }
                catch (Exception ex)
                {
                    Exception inner = ex;
                    while (inner is System.Reflection.TargetInvocationException && inner.InnerException != null)
                        inner = inner.InnerException;
                    section.Error = "Sub-report could not be shown: " + inner.Message;
                    if (infos.Missing.Count > 0)
                        section.Error += " (no column of the first data source and no report parameter is named "
                            + string.Join(", ", infos.Missing) + ")";
                }

                if (keyNames == null)
                {
                    keyNames = new List<string>(infos.Read);
                    seen.Add(Key(infos, keyNames));
                }
                section.Label = "Sub-report" + (keyNames.Count == 0 ? "" :
                    " (" + string.Join(", ", keyNames.Select(n => n + " = " + (infos.Find(n) == null ? "?" : string.Join(", ", infos.Find(n).Values)))) + ")");
                foreach (ReportDataSource ds in args.DataSources)
                    section.Tables.Add(PlainTable.From(ds.Name, ds.Value));
                content.Subreports.Add(section);

                if (section.Error != null && infos.Missing.Count > 0)
                    break; // the same names are missing on every row
            }
        }

        private static string Key(ReportParameterInfoCollection infos, List<string> names)
        {
            return string.Join("\u0001", names.Select(n => string.Join("\u0002", infos.Find(n) == null ? new string[0] : infos.Find(n).Values)));
        }

        private ReportParameterInfoCollection BuildParameters(PlainTable main, object[] row)
        {
            var list = new List<ReportParameterInfo>();
            if (main != null && row != null)
            {
                for (int i = 0; i < main.Columns.Count; i++)
                    list.Add(new ReportParameterInfo(main.Columns[i], new[] { PlainTable.ParameterText(row[i]) }));
            }
            foreach (ReportParameter p in parameters)
                list.Add(new ReportParameterInfo(p.Name, p.Values.Cast<string>().ToList()));

            return new ReportParameterInfoCollection(list, name => Match(list, name));
        }

        private static ReportParameterInfo Match(List<ReportParameterInfo> list, string name)
        {
            if (name == null) return null;
            ReportParameterInfo found = list.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (found != null) return found;
            string bare = Bare(name);
            return list.FirstOrDefault(x => Bare(x.Name) == bare);
        }

        private static string Bare(string name)
        {
            return new string((name ?? "").Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
        }
    }
}
