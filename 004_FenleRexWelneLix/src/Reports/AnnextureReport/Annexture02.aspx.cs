/*
 * Builds an annex report inside the page itself. It reads a client code from the posted form or
 * the query string, then joins the annex rows with beneficiary, personal-information and
 * document-header tables. The result becomes the Annexture02 data source of an RDLC model handed
 * to ReportHelper.PrepareReport. Any exception is logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Reports.AnnextureReport
{
    public partial class Annexture02 : System.Web.UI.Page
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
                //Report RDLC Code
                string ClientCode = string.Empty;
                List<ReportDataSource> DataList = new List<ReportDataSource>();
                // The posted form wins whenever it has any field; the query string is read only
                // when the form is empty, and there a missing CLIENT_CODE leaves null instead of
                // throwing.
                if (Request.Form.Count != 0)
                {
                    // Single quotes are doubled so the code fits inside the quoted SQL literal
                    // below, e.g. AB'1 becomes AB''1.
                    ClientCode = Request.Form["CLIENT_CODE"].ToString().Replace("'", "''");
                }
                else if (Request.QueryString.Count != 0)
                {
                    ClientCode = Request.QueryString["CLIENT_CODE"]?.Replace("'", "''");
                }

                DocumentHeaderModelILAS objDocHeader = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                StringBuilder query = new StringBuilder(@" SELECT a.*,b.BENEFICIARY_NAME NAME_OF_BENEFICIARY2, ");
                query.Append(@" c.FIRST_NAME  ||' '||c.MIDDLE_NAME||' '||c.LAST_NAME AS NAME_OF_INSURED2 ,");
                query.Append(@" c.dob BIRTHDATE,d.DOC_REFERENCE_NO APPLICATION_NO2 FROM IL_DOC_CLIENT_ANNX_04_T a");
                query.Append(@" left join IL_DOC_BENEFICIARY_T b ON " + DocHeaderUtilityILAS.GetRelationWhere("a", "b"));
                // Only the requested client's personal-information row is joined, so rows of other
                // clients on the same document are left out.
                query.Append(@" left join IL_DOC_CLIENT_PERS_INFO_T c ON " + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + @" and c.CLIENT_CODE='" + ClientCode + "'");
                // The filter from GetWhereParams goes right after the last join, and the same
                // collection is passed to ExecuteQuery, so clause text and values come from one
                // object.
                query.Append(@" left join IL_DOC_HEADER_T d ON " + DocHeaderUtilityILAS.GetRelationWhere("a", "d")
                    + DB.GetWhereFromParamWithAlias(objDocHeader.GetWhereParams, "a"));

                DataTable dt = DB.ExecuteQuery(query.ToString(), objDocHeader.GetWhereParams);

                DataList.Add(ReportHelper.GetDataSet(dt, "Annexture02"));


                RdlcReportModel reportRDLCData = new RdlcReportModel();

                reportRDLCData.ReportPath = Server.MapPath("../AnnextureReport/Annexture02.rdlc");
                reportRDLCData.DataSources = DataList;

                ReportHelper.PrepareReport(reportRDLCData, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }

    }
}
