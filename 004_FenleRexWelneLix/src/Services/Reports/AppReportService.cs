/*
 * Produces report PDFs from a document header model. Only the "Illustration" report type is
 * handled: it writes fixed header fields onto the model and hands the model to ReportZipService.
 * The call also passes the illustration page path and an OrgId parameter.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.Reports
{
    public class AppReportService
    {
        public ReportPDFFile GenerateReportPDF(DocumentHeaderModelILAS model)
        {
            var pdfFile = new ReportPDFFile();

            // Any other ReportType, including null, skips this branch and returns the empty
            // ReportPDFFile created above.
            if (model.ReportType == "Illustration")
            {
                pdfFile = GenerateIllustrationReportPDF(model);
            }
            return pdfFile;
        }

        public static ReportPDFFile GenerateIllustrationReportPDF(DocumentHeaderModelILAS model)
        {
            Dictionary<string, string> Parameters = new Dictionary<string, string> { { "OrgId", model.OrgId.ToString() } };

            // These fixed values are written onto the model itself before it is passed to the
            // renderer, so they replace whatever the caller had set.
            model.InsuType = "D";
            model.RecordType = "O";
            model.DocType = "Q";
            model.EndorsementNo = "0";
            model.IssueCount = "1";

            // The OrgId entry in Parameters is the only extra value passed besides the model and
            // the report type.
            return ReportZipService.GetPDFFromRDLC(model, model.ReportType, "/FenleRexTest/Reports/Illustration/", "Illustration.aspx", true, Parameters);
        }
    }
}
