/*
 * Fills the inherited ReportModel for the covered-members report from posted form values.
 * PrepareModel builds a CommonParamsDataModel from the organisation, party code and master
 * reference, loads a DataSet through ReportsService, and binds its first and third tables plus the
 * organisation logo row as data sources. It then sets the report parameters, the RDLC path, and
 * whether only a PDF is rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using Url = System.Web.HttpContext;

namespace FenleRex.WelneLix.Reports.ListOfCoveredMembersGH
{
    public class ReportForWebFormChildListOfCoveredMembersGH : ReportDataModelForWebForm
    {
        public override void PrepareModel(System.Collections.Specialized.NameValueCollection Form, string RDLCPath)
        {
            List<Microsoft.Reporting.WebForms.ReportDataSource> dataSet = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

            // Except for App_id, each field is dereferenced with ToString, so a missing field
            // throws a NullReferenceException here rather than being defaulted.
            string OrgID = Form["OrgId"].ToString();
            string App_id = Form["App_id"];
            string pps_code = Form["pps_code"].ToString();
            string pps_name = Form["pps_name"].ToString();
            string MasterRef = Form["MasterRef"].ToString();
            string userid = UserGlobals.GetLoggedUserName();

            ReportsService ReportService = new ReportsService();
            
            // The query is keyed by organisation, PPS party code and master reference only.
            CommonParamsDataModel obj = new CommonParamsDataModel
            {
                OrgId = OrgID.ToInt32(),
                PPSPartyCode = pps_code.ToInt32(),
                MasterRefNo = MasterRef.ToString(),

            };

            System.Data.DataSet ds = ReportService.GetListofAllCoveredMembersGH(obj);
            // Only tables 0 and 2 are read, so the returned DataSet must contain at least three
            // tables.
            System.Data.DataTable DT = ds.Tables[0];
            System.Data.DataTable DT_SUMMARY = ds.Tables[2];

            dataSet.Add(ReportHelper.GetDataSet(DT, "ListOfCoveredMembers"));
            dataSet.Add(ReportHelper.GetDataSet(DT_SUMMARY, "ListOfCoveredMembersSummary"));

            StringBuilder sbLogo = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            // The organisation id is concatenated as an integer after ToInt32.
            sbLogo.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + OrgID.ToInt32() + "");
            System.Data.DataTable LogoDT = DB.ExecuteQuery(sbLogo.ToString());
            dataSet.Add(ReportHelper.GetDataSet(LogoDT, "OrgDataSet"));
            ReportsService.SetImagePath(LogoDT); ;
            // A missing TYPE field becomes an empty string, so it counts as not set for
            // RenderPDFOnly below.
            string Type = Form["TYPE"] ?? string.Empty;

            ReportModel = new RdlcReportModel();
            List<Microsoft.Reporting.WebForms.ReportParameter> parameter = new List<Microsoft.Reporting.WebForms.ReportParameter>();
            // The report parameter named pps_code is given the display name pps_name, while the
            // numeric code went only into the query model.
            parameter.Add(new Microsoft.Reporting.WebForms.ReportParameter("pps_code", pps_name));
            parameter.Add(new Microsoft.Reporting.WebForms.ReportParameter("MasterRef", MasterRef));
            parameter.Add(new Microsoft.Reporting.WebForms.ReportParameter("userid", userid));
            // The SELECT above has no ImageData column, so this read depends on the table as it
            // stands after SetImagePath. An organisation with no row makes Rows[0] throw.
            parameter.Add(new Microsoft.Reporting.WebForms.ReportParameter("ImagePath", LogoDT.Rows[0]["ImageData"].ToString()));
            ReportModel.ReportPath = RDLCPath;
            ReportModel.DataSources = dataSet;
            ReportModel.ReportParameters = parameter.ToArray();
            // Any non-empty TYPE value switches the model to PDF-only output.
            ReportModel.RenderPDFOnly = !String.IsNullOrEmpty(Type);
        }
    }
}
