/*
 * Renders a tax certificate RDLC report into ReportViewer1 for one document and one tax setup.
 * PrepareReport resolves the document from the posted RefKey and binds its name and address as
 * dataset WL. It sums the posted contributions that fell due within the chosen tax period as
 * dataset A and loads the organization header as OrgDataSet before handing everything to
 * ReportHelper.PrepareReport. Exceptions, including a missing form field, are logged and written
 * to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Text;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using System.Web.Http;
using System.Net.Http;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Reports.TaxCertificateIL
{
    public partial class TaxCertificateIL : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }

        }
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> reportDataSourceCol = new List<ReportDataSource>();
                // RefKey and TaxYears must both be posted, because ToString() on a missing field
                // throws into the catch; TaxYears is used as the CUST_TAX_SETUP_T TAX_ID.
                String RefKey = Request.Form["RefKey"].ToString();
                String taxId = Request.Form["TaxYears"].ToString();
    
                // The document header comes from the reference key, and its where-parameters later
                // filter the IL_DOC_HEADER_T rows under alias a.
                DocumentHeaderModelILAS document = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(RefKey);
                DataTable dtWL = ReportsService.GetAddressAndName(document);
                reportDataSourceCol.Add(ReportHelper.GetDataSet(dtWL, "WL"));



                // Only installment allocations with POSTING_TAG Y count, and WAIVED_TAG must not
                // be Y, with NVL treating null as N, that is, unposted and not waived. The AND
                // after the generated where text forms valid SQL only if that text opens a WHERE
                // clause. Because the WHERE also tests IDI.DUE_DATE and CTS columns, header rows
                // with no matching installment or tax setup drop out. TRUNC drops the time of day,
                // so a due date anywhere on the period's last day still counts. Example: 5,000 and
                // 3,000 posted in the period plus 2,000 waived give CONTRIBUTION 8,000, one row
                // per period and CNIC_NO.
                var queryDetail = @"SELECT
                                            
                                                SUM(IDI.TOTAL_CONTRIBUTION_MODAL) AS CONTRIBUTION,
                                                To_Char(TRUNC(CTS.FROMDATE), '"+ DateFormats.DD_MON_YYYY_DASH + @"') AS FromDate,
                                                To_Char(TRUNC(CTS.TODATE), '"+ DateFormats.DD_MON_YYYY_DASH + @"') AS ToDate,
                                                a.CNIC_NO
                                            FROM 
                                                IL_DOC_HEADER_T a
                                            LEFT OUTER JOIN 
                                                    IL_DOC_INSTALLMENTS_ALLOC_T IDI ON
                                                (IDI.ORG_ID = a.ORG_ID
                                                AND IDI.BRANCH_ID = a.BRANCH_ID
                                                AND IDI.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
                                                AND IDI.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                                                AND IDI.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                                AND IDI.DOCUMENT_TYPE = a.DOCUMENT_TYPE
                                                AND IDI.DOCUMENT_NO = a.DOCUMENT_NO
                                                AND IDI.RECORD_TYPE = a.RECORD_TYPE
                                                AND IDI.DOCUMENT_YEAR = a.DOCUMENT_YEAR
                                                AND IDI.ISSUE_COUNT = a.ISSUE_COUNT
                                                AND IDI.ENDORSEMENT_NO = a.ENDORSEMENT_NO
                                                AND IDI.APPLICATION_ID = a.APPLICATION_ID
                                                AND NVL(IDI.POSTING_TAG,'N') = 'Y'
                                                AND NVL(IDI.WAIVED_TAG,'N') <> 'Y')
                                            LEFT OUTER JOIN 
                                                    CUST_TAX_SETUP_T CTS ON
                                        		(CTS.ORG_ID = a.ORG_ID)" + DB.GetWhereFromParamWithAlias(document.GetWhereParams, "a") + @" AND CTS.TAX_ID = '" + taxId.Replace("'", "''") + @"' AND TRUNC(IDI.DUE_DATE) BETWEEN TRUNC(CTS.FROMDATE) AND TRUNC(CTS.TODATE) 
                                            GROUP BY CTS.FROMDATE,CTS.TODATE,a.CNIC_NO ";

                // document.GetWhereParams is passed with the query text it helped build.
                System.Data.DataTable dtData = DB.ExecuteQuery(queryDetail.ToString(), document.GetWhereParams);
                reportDataSourceCol.Add(ReportHelper.GetDataSet(dtData, "A"));

                // Headers Query
                StringBuilder Headersb = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                // document.OrgId is appended with no quotes around it.
                Headersb.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + document.OrgId.ToString());

                DataTable ds = DB.ExecuteQuery(Headersb.ToString());
                reportDataSourceCol.Add(ReportHelper.GetDataSet(ds, "OrgDataSet"));
                //OrgPath 
                ReportsService.SetImagePath(ds);
                //End


                RdlcReportModel rdlcDataModel = new RdlcReportModel();
                rdlcDataModel.ReportPath = Server.MapPath("../TaxCertificateIL/TaxCertificateIL.rdlc");
                List<ReportParameter> reportParams = new List<ReportParameter>();
                // The header SELECT has no ImageData column, so this value depends on
                // SetImagePath(ds) having run; the logo path is the only report parameter.
                reportParams.Add(new ReportParameter("ImagePath", ds.Rows[0]["ImageData"].ToString()));

                rdlcDataModel.DataSources = reportDataSourceCol;
                rdlcDataModel.ReportParameters = reportParams.ToArray();
                ReportHelper.PrepareReport(rdlcDataModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);

            }
           

        }
    }
}
