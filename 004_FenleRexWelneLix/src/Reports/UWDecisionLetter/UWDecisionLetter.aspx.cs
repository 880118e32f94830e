/*
 * Renders the underwriting decision letter when the page first loads. The document header parsed
 * from the request supplies the WL dataset and the org id used to fetch the organisation setup
 * row. That row becomes OrgDataSet and, after ReportsService.SetImagePath, feeds the ImagePath
 * parameter. A non-empty posted TYPE switches the model to PDF-only output, and any exception is
 * logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Models.ILAS;
using System.Data;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Reports.UWDecisionLetter
{
    public partial class UWDecisionLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
                string str3, str = string.Empty, str2 = string.Empty, str5 = string.Empty, str6 = string.Empty, str7 = string.Empty, str8 = string.Empty, str9 = string.Empty;
                // A missing TYPE becomes empty, so RenderPDFOnly below is false; any non-empty
                // value, such as PDF, makes it true.
                str3 = this.Request.Form["TYPE"] ?? string.Empty;
                List<ReportDataSource> list = new List<ReportDataSource>();
                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(this.Request);
                DataTable table = ReportsService.GetAddressAndName(docObj);
                list.Add(ReportHelper.GetDataSet(table, "WL"));
                StringBuilder builder = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                // The org id is an int taken from the parsed header, so it is written into the SQL
                // as a bare number.
                builder.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + docObj.OrgId.ToString());
                DataTable table2 = DB.ExecuteQuery(builder.ToString());
                list.Add(ReportHelper.GetDataSet(table2, "OrgDataSet"));
                ReportsService.SetImagePath(table2);
                List<ReportParameter> list2 = new List<ReportParameter>();
                // ImageData is not among the selected columns, so this read relies on SetImagePath
                // having already run on table2. If no org row is returned, Rows[0] throws and the
                // catch below reports the error.
                list2.Add(new ReportParameter("ImagePath", table2.Rows[0]["ImageData"].ToString()));
              
                RdlcReportModel modal = new RdlcReportModel
                {
                    ReportPath = this.Server.MapPath("../UWDecisionLetter/UWDecisionLetter.rdlc"),
                    DataSources = list,
                    ReportParameters = list2.ToArray(),
                    RenderPDFOnly = !string.IsNullOrEmpty(str3)
                };
                ReportHelper.PrepareReport(modal, this.ReportViewer1, null);
            }
            catch (Exception exception)
            {
                LogHelper.WriteError(exception);
                ReportHelper.WriteError(base.Response, exception);
            }
        }
    }
}
