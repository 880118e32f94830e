// Part of the stand-in for Microsoft.ReportViewer.WebForms: writes a report plainly as HTML (a title, a table
// of the parameters, one table for each data source, then the sub-report sections).
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Microsoft.Reporting.WebForms
{
    /// <summary>
    /// Builds a report's HTML as one string with inline styles, passing all text through
    /// HttpUtility.HtmlEncode and turning line breaks in parameter values and cells into br tags.
    /// Each table gets a heading with its row count, and a table with no columns gets only that
    /// heading. A cell value that PlainTable.ImageBytes recognises is embedded as a base64 data-URI
    /// image, and a row shorter than the column list is read as null for the missing columns.
    /// </summary>
    internal static class HtmlWriter
    {
        private const string TableStyle = "border-collapse:collapse;margin:4px 0 12px 0;font-size:12px";
        private const string CellStyle = "border:1px solid #999;padding:2px 6px;vertical-align:top";
        private const string HeadStyle = CellStyle + ";background:#eee;font-weight:bold";

        public static string Write(ReportContent report)
        {
            var sb = new StringBuilder();
            sb.Append("<div class=\"rv-report\" style=\"font-family:sans-serif\">");
            sb.Append("<h3 class=\"rv-title\">").Append(Enc(report.Title)).Append("</h3>");

            if (report.Parameters.Count > 0)
            {
                sb.Append("<table class=\"rv-parameters\" style=\"").Append(TableStyle).Append("\">");
                sb.Append("<tr><th style=\"").Append(HeadStyle).Append("\">Parameter</th><th style=\"")
                  .Append(HeadStyle).Append("\">Value</th></tr>");
                foreach (KeyValuePair<string, string> p in report.Parameters)
                    sb.Append("<tr><td style=\"").Append(CellStyle).Append("\">").Append(Enc(p.Key))
                      .Append("</td><td style=\"").Append(CellStyle).Append("\">").Append(Enc(p.Value).Replace("\n", "<br/>")).Append("</td></tr>");
                sb.Append("</table>");
            }

            foreach (PlainTable t in report.Tables) WriteTable(sb, t, "h4");

            foreach (SubreportSection s in report.Subreports)
            {
                sb.Append("<div class=\"rv-subreport\" style=\"margin-left:16px\">");
                sb.Append("<h4>").Append(Enc(s.Label)).Append("</h4>");
                if (s.Error != null)
                    sb.Append("<p class=\"rv-error\" style=\"color:#a00\">").Append(Enc(s.Error)).Append("</p>");
                foreach (PlainTable t in s.Tables) WriteTable(sb, t, "h5");
                sb.Append("</div>");
            }

            foreach (string note in report.Notes)
                sb.Append("<p class=\"rv-note\">").Append(Enc(note)).Append("</p>");
            sb.Append("</div>");
            return sb.ToString();
        }

        private static void WriteTable(StringBuilder sb, PlainTable t, string heading)
        {
            sb.Append('<').Append(heading).Append('>').Append(Enc(t.Name)).Append(" (").Append(t.Rows.Count)
              .Append(t.Rows.Count == 1 ? " row" : " rows").Append(")</").Append(heading).Append('>');
            if (t.Columns.Count == 0) return;
            sb.Append("<table class=\"rv-table\" data-source=\"").Append(Enc(t.Name)).Append("\" style=\"")
              .Append(TableStyle).Append("\"><thead><tr>");
            foreach (string c in t.Columns)
                sb.Append("<th style=\"").Append(HeadStyle).Append("\">").Append(Enc(c)).Append("</th>");
            sb.Append("</tr></thead><tbody>");
            foreach (object[] row in t.Rows)
            {
                sb.Append("<tr>");
                for (int i = 0; i < t.Columns.Count; i++)
                {
                    object v = i < row.Length ? row[i] : null;
                    sb.Append("<td style=\"").Append(CellStyle).Append("\">");
                    string mime;
                    byte[] image = PlainTable.ImageBytes(v, out mime);
                    if (image != null)
                        sb.Append("<img style=\"max-height:80px\" alt=\"\" src=\"data:").Append(mime).Append(";base64,")
                          .Append(Convert.ToBase64String(image)).Append("\"/>");
                    else
                        sb.Append(Enc(PlainTable.CellText(v)).Replace("\n", "<br/>"));
                    sb.Append("</td>");
                }
                sb.Append("</tr>");
            }
            sb.Append("</tbody></table>");
        }

        private static string Enc(string s)
        {
            return HttpUtility.HtmlEncode(s ?? "");
        }
    }
}
