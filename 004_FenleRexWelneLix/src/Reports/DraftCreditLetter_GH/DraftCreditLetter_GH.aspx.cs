/*
 * Renders the DraftCreditLetter_GH RDLC report on the first request. PrepareReport reads OrgId
 * from the posted form and binds a one-row DUAL result as Satteldata and the organization's
 * details as OrgDataSet. It lets ReportsService.SetImagePath process the organization table, then
 * passes its ImageData value as the ImagePath parameter to ReportHelper.PrepareReport. Any failure
 * is logged and written to the response.
 */
using System;
using Microsoft.Reporting.WebForms;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.DraftCreditLetter_GH
{
    public partial class DraftCreditLetter_GH : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // A missing form field makes ToString throw on null, and the catch below reports
                // it.
                string OrgId = Request.Form["OrgId"].ToString();
                string AppId = Request.Form["AppId"].ToString();

                List<ReportDataSource> DataSources = new List<ReportDataSource>();

                RdlcReportModel Reportmodel = new RdlcReportModel();

                // DUAL always returns exactly one row.
                var SQLQuery = $@"select * from dual";


                DataTable dtSataltedata = DB.ExecuteQuery(SQLQuery);

                DataSources.Add(ReportHelper.GetDataSet(dtSataltedata, "Satteldata"));

                // Quotes in OrgId are doubled to keep the value inside its SQL literal.
                var orgQuery = $@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '{OrgId.Replace("'", "''")}'";

                var orgdt = DB.ExecuteQuery(orgQuery);

                DataSources.Add(ReportHelper.GetDataSet(orgdt, "OrgDataSet"));

                ReportsService.SetImagePath(orgdt);


                List<ReportParameter> param = new List<ReportParameter>();

                // ImageData is not among the selected columns, so this read depends on
                // SetImagePath running first. If the org id matches no row, Rows[0] throws.
                param.Add(new ReportParameter("ImagePath", orgdt.Rows[0]["ImageData"].ToString()));

                Reportmodel.ReportPath = Server.MapPath("../DraftCreditLetter_GH/DraftCreditLetter_GH.rdlc");
                Reportmodel.DataSources = DataSources;
                Reportmodel.ReportParameters = param.ToArray();
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
