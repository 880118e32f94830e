/*
 * Prepares the paid-up letter for the document named in the request, binding four data sets to
 * ReportViewer1. These are address and name (WL), the earliest outstanding installment due date
 * (DueDate), the latest history status date (StatusDate) and the organization row (OrgDataSet),
 * plus the logo path as the ImagePath parameter. The two document queries share the where
 * parameters from the document header, and any exception is logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.PaidUpLetter
{
    public partial class PaidUpLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is prepared on the initial request only; postbacks do not requery.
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
                dsList.Add(ReportHelper.GetDataSet(dt, "WL"));

                // Takes the earliest due date among installments neither posted nor waived, with
                // no limit to past dates, formatted dd-mm-yyyy. Because it is an aggregate without
                // grouping, no remaining installments still give one row holding null.
                StringBuilder sbDueDate = new StringBuilder("SELECT TO_CHAR(min(i.DUE_DATE),'dd-mm-yyyy') DUE_DATE");
                sbDueDate.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T i");
                sbDueDate.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParams, "i") + " AND NVL(i.POSTING_TAG,'N')<>'Y' AND NVL(i.WAIVED_TAG, 'N')<>'Y' ");

                DataTable dtDueDate = DB.ExecuteQuery(sbDueDate.ToString(), doc.GetWhereParams);
                dsList.Add(ReportHelper.GetDataSet(dtDueDate, "DueDate"));

                StringBuilder sbStatusDt = new StringBuilder(" SELECT to_char(A.STATUS_DATE,'dd-mm-yyyy') as Status_Date");
                sbStatusDt.Append(" FROM IL_DOC_HISTORY_T A");
                sbStatusDt.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParams, "A") + " ");
                // Sorting by SERIAL_NO descending and keeping one row picks the latest history
                // entry. A document with no history yields an empty table rather than a null row.
                sbStatusDt.Append(" ORDER BY SERIAL_NO DESC FETCH NEXT 1 ROWS ONLY");

                DataTable dtStsDt = DB.ExecuteQuery(sbStatusDt.ToString(), doc.GetWhereParams);
                dsList.Add(ReportHelper.GetDataSet(dtStsDt, "StatusDate"));

                StringBuilder sbImage = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                sbImage.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + doc.OrgId.ToString());
                DataTable dtImage = DB.ExecuteQuery(sbImage.ToString());
                dsList.Add(ReportHelper.GetDataSet(dtImage, "OrgDataSet"));
                ReportsService.SetImagePath(dtImage);


                RdlcReportModel reportset = new RdlcReportModel();

                List<ReportParameter> reportParam = new List<ReportParameter>();
                // ImageData is added by SetImagePath above, so the order of those calls matters.
                // Rows[0] throws into the catch if the organization has no setup row.
                reportParam.Add(new ReportParameter("ImagePath", dtImage.Rows[0]["ImageData"].ToString()));
                reportset.ReportPath = Server.MapPath("../PaidUpLetter/PaidUpLetter.rdlc");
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
