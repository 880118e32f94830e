/*
 * Builds the change-in-name report for one document. It reads the document key from the request,
 * loads the address-and-name table, and queries the header for date, contribution amount and
 * payment months. Both tables go with the RDLC path to ReportHelper, which shows them in
 * ReportViewer1. The query's WHERE text and its bound values come from the same parameter list.
 * Errors are logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.CSChangeInName
{
    public partial class CSChangeInName : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built on first load only; a postback from the viewer skips it.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }


        public void PrepareReport()
        {
            try
            {
                List<Microsoft.Reporting.WebForms.ReportDataSource> lReportDataSources = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

                // The model from the request provides the WHERE parameters used by both queries
                // here.
                DocumentHeaderModelILAS lDocHeaderModel = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                DataTable table1 = ReportsService.GetAddressAndName(lDocHeaderModel);
                lReportDataSources.Add(ReportHelper.GetDataSet(table1, "WL"));


                // Each matching header row gives one row. Datee is text formatted by to_char after
                // trunc drops the time. Months maps PAYMENT_MODE to a string: 'H' gives '6', while
                // an unlisted code or null falls to ELSE and gives '12'.
                string q = @"  SELECT 
                                     to_char(trunc(hd.ALTERATION_DATE),'" + DateFormats.DD_MON_YYYY_DASH + @"')  AS Datee,
                                     hd.basic_contribution Amount,
                                     CASE hd.PAYMENT_MODE  
                                    WHEN 'M' THEN '1'  
                                    WHEN 'Q' THEN '3'  
                                    WHEN 'H' THEN '6'  
                                    ELSE '12' END AS Months
                                     FROM
									IL_DOC_HEADER_T hd " + DB.GetWhereFromParamWithAlias(lDocHeaderModel.GetWhereParams, "hd");


                // Binds the same parameter list whose WHERE text was appended to the query.
                DataTable dt1 = DB.ExecuteQuery(q, lDocHeaderModel.GetWhereParams);

                // Registered as "CIN"; the report definition must read the table under that name.
                lReportDataSources.Add(ReportHelper.GetDataSet(dt1, "CIN"));

                RdlcReportModel lReportRDCLDataModel = new RdlcReportModel();
                lReportRDCLDataModel.ReportPath = Server.MapPath("../CSChangeInName/ChangeInName.rdlc");
                lReportRDCLDataModel.DataSources = lReportDataSources;

                ReportHelper.PrepareReport(lReportRDCLDataModel, ReportViewer1);


            }
            catch (Exception lException)
            {
                LogHelper.WriteError(lException);
                // The exception goes to the response after being logged, replacing the report
                // output.
                ReportHelper.WriteError(Response, lException);

            }

        }


    }
}
