/*
 * Carries what an RDLC report needs for rendering with the ReportViewer web-forms types: the
 * report file path, parameters and data sources, sub-report tables keyed by name, and a byte array
 * for PDF output.
 */
using Microsoft.Reporting.WebForms;
using System.Collections.Generic;
using System.Data;

namespace FenleRex.WelneLix.Models.Reports
{
    public class RdlcReportModel
    {
        public string ReportPath { get; set; }
        public ReportParameter[] ReportParameters { get; set; }
        public List<ReportDataSource> DataSources { get; set; }
        public string ClientCode { get; set; }
        public Dictionary<string, DataTable> DataTablesSubReport { get; set; }
        public string SubReportParameterName { get; set; }
        public string SecondSubReportParameterName { get; set; }
        public bool RenderPDFOnly { get; set; }
        public byte[] ReportPdfByte { get; set; }
    }
}
