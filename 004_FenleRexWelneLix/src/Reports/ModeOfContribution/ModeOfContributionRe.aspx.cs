/*
 * Builds the mode-of-contribution report for the document named in the request. The address and
 * name table is bound as ModeOfCliDSet and the organization setup row as OrgDataSet. The logo path
 * derived from that row is passed as the ImagePath parameter, and ReportHelper then loads the
 * definition into ReportViewer1. Errors at any step are logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.Web.UI;
using System.Web;
using System.Text;
using System.Linq;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.ModeOfContribution
{
    public partial class ModeOfContributionRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first load prepares the report; postbacks leave the viewer as it is and
            // skip the queries.
            if (!Page.IsPostBack)
            {
                this.PrepareReport();
            }
        }
        [Obsolete]
        void PrepareReport()
        {
            try
            {


                List<ReportDataSource> dsList = new List<ReportDataSource>();
              
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjForReport(this.Request);
                DataTable dt = ReportsService.GetAddressAndName(doc);
                // The names given to GetDataSet must match the data set names inside the .rdlc,
                // since ReportViewer binds sources by name.
                dsList.Add(ReportHelper.GetDataSet(dt, "ModeOfCliDSet"));

                StringBuilder sbImage = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                sbImage.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + doc.OrgId.ToString());
                DataTable dtImage = DB.ExecuteQuery(sbImage.ToString());
                dsList.Add(ReportHelper.GetDataSet(dtImage, "OrgDataSet"));
                ReportsService.SetImagePath(dtImage);

                List<ReportParameter> reportParam = new List<ReportParameter>();
                // Rows[0] assumes the organization query found a row; with none it throws and the
                // catch block handles it. The ImageData column exists only after SetImagePath has
                // run.
                reportParam.Add(new ReportParameter("ImagePath", dtImage.Rows[0]["ImageData"].ToString()));

                RdlcReportModel reportset = new RdlcReportModel();
                reportset.ReportPath = Server.MapPath("../ModeOfContribution/ModeOfContributionRe.rdlc");
                reportset.DataSources = dsList;
                reportset.ReportParameters = reportParam.ToArray(); ;
                ReportHelper.PrepareReport(reportset, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

    }
}
