/*
 * Builds a group life bill support report from values posted by a parameter form and shows it in
 * the ReportViewer on the first request only. The posted fields go into a UWReportParamDataModel.
 * UWReportService turns that model into report definitions keyed by name, and the ReportParam
 * field picks one of them. That definition's query is run, and the result is bound, with four
 * report parameters, through ReportHelper.PrepareReport. Any failure is logged and written to the
 * response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.BillDetailStatement
{
    public partial class GroupLifeBillSupport : System.Web.UI.Page
    {
        string IC = string.Empty;
        string OrgId = string.Empty;
        string FromDate = string.Empty;
        string DateTo = string.Empty;
        string MasterRefNo = string.Empty;
        string AppId = string.Empty;
        string Branch = string.Empty;
        string BranchName = string.Empty;
        string EndorsementNo = string.Empty;
        string CID = string.Empty;        
        List<ReportDataSource> DataSources = new List<ReportDataSource>();        
        RdlcReportModel Reportmodel = new RdlcReportModel();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the rebuild, so the viewer keeps the report it was given on the first
            // load.
            if(!IsPostBack)
            {
                getdata();
            }
        }
        public void getdata()
        {
            try
            {
                List<ReportDataSource> DataSources = new List<ReportDataSource>();
                RdlcReportModel Reportmodel = new RdlcReportModel();
                List<ReportParameter> ReportParameters = new List<ReportParameter>();

                UWReportService UWservice = new UWReportService();
                UWReportParamDataModel modelprodsum = new UWReportParamDataModel();
                // Calling ToString on a form field that was not posted throws a
                // NullReferenceException, which the catch below turns into an error response.
                modelprodsum.IC = Request.Form["IC"].ToString();
                modelprodsum.OrgId = Request.Form["OrgId"].ToString();
                modelprodsum.DateFrom = Request.Form["DateFrom"].ToString();
                modelprodsum.DateTo = Request.Form["DateTo"].ToString();
                modelprodsum.MasterRefNo = Request.Form["MasterRef"].ToString();
                modelprodsum.AppId = Request.Form["AppId"].ToString();
                modelprodsum.Branch = Request.Form["Branch"].ToString();
                modelprodsum.BranchName = Request.Form["BranchName"].ToString();
                modelprodsum.EndorsementNo = Request.Form["EndorsementNo"].ToString();
                // The CID value is taken from the posted "ItemNo" field, not from a field named
                // CID.
                modelprodsum.CID = Request.Form["ItemNo"].ToString();   
                modelprodsum.ReportParam = Request.Form["ReportParam"].ToString();

                Dictionary<string, ReportQueryModel> dictionary = UWservice.GetReportObject(modelprodsum);
                // The posted ReportParam must be a key that the service returned; otherwise the
                // indexer throws KeyNotFoundException.
                ReportQueryModel ProdSumModel = dictionary[modelprodsum.ReportParam];
                Reportmodel.ReportPath = Server.MapPath(ProdSumModel.ReportPath);

                // The query text comes from the service and is run as it stands, with no
                // parameters.
                DataTable dtProdSum = DB.ExecuteQuery(ProdSumModel.query);
                // The name "GLBCommEndSummary" is what the report definition sees this data under.
                DataSources.Add(ReportHelper.GetDataSet(dtProdSum, "GLBCommEndSummary"));

                Reportmodel.DataSources = DataSources;
                // A session without USERNAME throws here, before the report is prepared.
                ReportParameters.Add(new ReportParameter("UserName", (string)Session["USERNAME"].ToString()));
                ReportParameters.Add(new ReportParameter("FromDate", modelprodsum.DateFrom));
                ReportParameters.Add(new ReportParameter("ToDate", modelprodsum.DateTo));
                ReportParameters.Add(new ReportParameter("EndNo", modelprodsum.EndorsementNo));
                // Four parameters were just added, so this condition always holds here.
                if (ReportParameters.Count > 0) Reportmodel.ReportParameters = ReportParameters.ToArray();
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
