/*
 * Builds an RDLC report on the page's first load from values posted in the request form.
 * PrepareReport copies the form fields into a UWReportParamDataModel and asks UWReportService for
 * a dictionary of report definitions. It checks that the chosen key is in that dictionary, loads
 * the organization header row and runs the chosen report's query. It then binds the results and
 * parameters to ReportViewer1 through ReportHelper. Any exception is logged and written to the
 * response instead of being shown through the viewer.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Reports.UWReports
{
    public partial class UWReport : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
           
            // The report is built only on the first request, so postbacks do not re-read the form
            // or run the queries again.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSources = new List<ReportDataSource>();
                RdlcReportModel modelRDCL = new RdlcReportModel();
                List<ReportParameter> reoprtParam = new List<ReportParameter>();
                List<ReportParameter> reoprtParam1 = new List<ReportParameter>();
                List<ReportParameter> reoprtParam2 = new List<ReportParameter>();
                UWReportService repService = new UWReportService();
                UWReportParamDataModel model = new UWReportParamDataModel();

                // These reads call ToString on the form value directly, so a missing field throws
                // a NullReferenceException; the catch block then logs it and writes it out as the
                // error.
                model.ReportParam = Request.Form["ReportParam"].ToString();
                model.Policies = Request.Form["Policies"].ToString();
                model.Status = Request.Form["Status"].ToString();
                model.StatusDesc = Request.Form["StatusDesc"].ToString();
                model.Channal = Request.Form["Channal"].ToString();
                model.Model = Request.Form["Model"].ToString();
                model.Agent = Request.Form["Agent"].ToString();
                model.AgentDesc = Request.Form["AgentDesc"].ToString();
                model.Partner = Request.Form["Partner"].ToString();
                model.Region = Request.Form["Region"].ToString();
                model.RegionDesc = Request.Form["RegionDesc"].ToString();
                model.PartnerBranch = Request.Form["Partner_branch"].ToString();
                model.Partner_branchDesc = Request.Form["Partner_branchDesc"].ToString();
                model.Departmentname = Request.Form["Department_name"].ToString();
                model.CountryCode = Request.Form["Country_Code"].ToString();
                model.State = Request.Form["STATE_NAME"].ToString();
                model.City = Request.Form["CITY_NAME"].ToString();
                model.DateFrom = Request.Form["DateFrom"].ToString();
                model.DateTo = Request.Form["DateTo"].ToString();
                model.WCommission = Request.Form["Commission"].ToString();
                model.WFund = Request.Form["Fund"].ToString();
                model.OrgId = Request.Form["OrgId"].ToString();
                // CRSF and CV use the null-conditional operator, so only these two fields may be
                // absent and simply stay null.
                model.CRSF = Request.Form["CRSF"]?.ToString();
                model.CV = Request.Form["CV"]?.ToString();

                // The dictionary is built before the key checks below, so it is fetched even for
                // an empty or unknown selection.
                Dictionary<string, ReportQueryModel> reportObject = repService.GetReportObject(model);

                if (string.IsNullOrEmpty(model.ReportParam)) throw new Exception("Please Select Report from Report Dropdown ");
                if (!reportObject.ContainsKey(model.ReportParam)) throw new Exception("Not a Valid Report Selection ");

                StringBuilder sb = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");

                long orgId;
                // The id is parsed as a long before being put into the SQL text, so only a valid
                // number ever reaches the query, and a value such as "12a" ends the request with
                // this error.
                if (!long.TryParse(model.OrgId, out orgId)) throw new Exception("Not a Valid Organization ");
                sb.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + orgId);

                var dtOrg = DB.ExecuteQuery(sb.ToString());

                dataSources.Add(ReportHelper.GetDataSet(dtOrg, "ORG_DATASET")); // ORG_DATASET is dataset used in the RDLC.
                // This is called after the table is wrapped as ORG_DATASET; the ImageData column
                // read later from its first row comes from this table.
                ReportsService.SetImagePath(dtOrg);  // For Image path Coversion

                // The key was checked with ContainsKey above, so this lookup cannot throw
                // KeyNotFoundException.
                ReportQueryModel reportData = reportObject[model.ReportParam]; // Assign Report File, Paramater and Query with the help of Key
                RdlcReportModel itemZealRDLC = new RdlcReportModel();
                itemZealRDLC.ReportPath = Server.MapPath(reportData.ReportPath);

                //Common Query for all Report to asisgn
                DataTable dt = DB.ExecuteQuery(reportData.query);
                // Only the SBR report cleans the Rider column: each value is HTML-decoded, and any
                // "amp;" still left is removed.
                if (model.ReportParam == "SBR")
                {
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            string t = row["Rider"].ToString();
                            t = HttpUtility.HtmlDecode(t);
                            // For example, "A &amp;amp; B" decodes to "A &amp; B", and the replace
                            // turns it into "A & B". Only rows whose decoded text still holds
                            // "amp;" are written back.
                            if (t.Contains("amp;"))
                            {
                                row["Rider"] = t.Replace("amp;", "");
                            }
                        }
                    }
                }

                // The same table is registered under four dataset names, so an RDLC file that
                // declares any one of them gets the rows.
                dataSources.Add(ReportHelper.GetDataSet(dt, "undreports"));   // undreports is dataset used in the RDLC
                dataSources.Add(ReportHelper.GetDataSet(dt, "MMDReportInfo"));   // MMDReportInfo is dataset used in the RDLC
                dataSources.Add(ReportHelper.GetDataSet(dt, "PA"));
                dataSources.Add(ReportHelper.GetDataSet(dt, "DailyBusinessDD"));


                itemZealRDLC.DataSources = dataSources;

                // PA and DBR(UND) take only the date range and logo path, while every other report
                // also gets the status, region, branch and agent descriptions.
                if (model.ReportParam == "PA")
                {

                    reoprtParam1.Add(new ReportParameter("DateFrom", model.DateFrom));
                    reoprtParam1.Add(new ReportParameter("DateTo", model.DateTo));
                    // Rows[0] needs the organization query to have returned a row; if it returned
                    // none, indexing throws and the catch reports the error.
                    reoprtParam1.Add(new ReportParameter("ImagePath", dtOrg.Rows[0]["ImageData"].ToString()));
                    if (reoprtParam1.Count > 0) itemZealRDLC.ReportParameters = reoprtParam1.ToArray();
                }
                else if(model.ReportParam == "DBR(UND)")
                {
                    
                    reoprtParam2.Add(new ReportParameter("DateFrom", model.DateFrom));
                    reoprtParam2.Add(new ReportParameter("DateTo", model.DateTo));
                    reoprtParam2.Add(new ReportParameter("ImagePath", dtOrg.Rows[0]["ImageData"].ToString()));

                    if (reoprtParam2.Count > 0) itemZealRDLC.ReportParameters = reoprtParam2.ToArray();
                }
                else
                {

                    reoprtParam.Add(new ReportParameter("DateFrom", model.DateFrom));
                    reoprtParam.Add(new ReportParameter("DateTo", model.DateTo));
                    reoprtParam.Add(new ReportParameter("StatusDesc", model.StatusDesc));
                    reoprtParam.Add(new ReportParameter("RegionDesc", model.RegionDesc));
                    reoprtParam.Add(new ReportParameter("Partner_branchDesc", model.Partner_branchDesc));
                    reoprtParam.Add(new ReportParameter("ImagePath", dtOrg.Rows[0]["ImageData"].ToString()));
                    // The dropdown's "Select" placeholder is passed to the report as "All", so an
                    // unfiltered agent choice prints as All.
                    if (model.AgentDesc == "Select") model.AgentDesc = "All";
                    reoprtParam.Add(new ReportParameter("AgentDesc", model.AgentDesc));
                    if (reoprtParam.Count > 0) itemZealRDLC.ReportParameters = reoprtParam.ToArray();
                }

                ReportHelper.PrepareReport(itemZealRDLC, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged first and then written to the Response, so the user sees the
                // message in place of the report.
                LogHelper.WriteError(ex);

                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
