/*
 * Builds a term-change report on first load. A document header is read from the request, then the
 * holder's name and address, and the document's alteration date and policy term, are each fetched
 * as a table, labelled and bound to a local RDLC report shown in ReportViewer1. Any exception is
 * logged and the page writes a plain error line instead of the report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.CSTermChangePSD
{
    public partial class CSTermChangePSD : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this, so the two queries run only when the page is first requested.
            if (!IsPostBack)
            {
                PrepareReport();
            }
        }
        public void PrepareReport()
        {
            try
            {

                List<ReportDataSource> dataSource = new List<ReportDataSource>();


                DocumentHeaderModelILAS document = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                DataTable nameAndAddress = ReportsService.GetAddressAndName(document);
                dataSource.Add(ReportHelper.GetDataSet(nameAndAddress, "WL"));

                // The WHERE clause is built from the header's own parameters under alias hd, and
                // the same parameters are bound at execution, so both must come from one document
                // object.
                string selectDocumentInfo = @"  SELECT 
                                     to_char(trunc(hd.ALTERATION_DATE),'DD-Mon-YYYY')  AS Datee,
                                    hd.policy_Term Term
                                     FROM
									IL_DOC_HEADER_T hd " + DB.GetWhereFromParamWithAlias(document.GetWhereParams, "hd");


                DataTable docSumInfo = DB.ExecuteQuery(selectDocumentInfo, document.GetWhereParams);
                dataSource.Add(ReportHelper.GetDataSet(docSumInfo, "TCPSD"));


                



                RdlcReportModel reportData = new RdlcReportModel();
                reportData.ReportPath = Server.MapPath("../CSTermChangePSD/TermChangePSD.rdlc");
                reportData.DataSources = dataSource;
                ReportHelper.PrepareReport(reportData, ReportViewer1);
            }
            catch(Exception ex)
            {
                LogHelper.WriteError(ex);
                Response.Write("Error.. Unable to Open Report, Please Refer logs");
            }
            
        }


    }
}
