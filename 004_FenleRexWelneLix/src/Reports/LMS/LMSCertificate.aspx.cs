/*
 * Builds a course completion certificate for one learner as an RDLC report. PrepareReport reads
 * the org, course and person ids from the posted form. It loads the learner's name, the course
 * name and the latest module-tracking date, then loads the organisation's setup row for the logo
 * image parameter. Both results feed one RdlcReportModel handed to ReportHelper, which fills
 * ReportViewer1 or writes to Response. Any failure, from a missing form field to an empty result,
 * is logged and reported through the catch block instead of escaping the page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Microsoft.Reporting.WebForms;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.LMS
{
    public partial class LMSCertificate : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        public string ImagePath = "";
		protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        /// <summary>
        /// Runs only on the first request, so postbacks raised by the viewer's own controls leave
        /// the prepared report alone.
        /// </summary>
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
                string pOrgId = "";
                string pCourseId = "";
                string pPersonId = "";
                List<ReportDataSource> reportDataSource = new List<ReportDataSource>();

                // A missing form field makes ToString throw a NullReferenceException, which the
                // catch block below logs and writes out.
                pOrgId = Request.Form["ORG_ID"].ToString();
                pCourseId = Request.Form["COURSE_ID"].ToString();
                pPersonId = Request.Form["PERSON_ID"].ToString();

                DocumentHeaderModelILAS docHeaderILAS = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                LogHelper.WriteToLog(docHeaderILAS.DocNo);

                if (Request.Form["ReferenceKey"] != null)
                    docHeaderILAS.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(docHeaderILAS).BENEFIT_CODE;

                string pEx_Code = Request.Form["Ex_Code"];
                string subProdId = Request.Form["SUB_PRODUCT_ID"];
                string pType = Request.Form["TYPE"] ?? string.Empty;
                StringBuilder query = new StringBuilder();
                query.Append("SELECT ");
                // TRIM only strips the ends, so FirstName "Ana", no MiddleName and LastName "Lee"
                // yields "Ana  Lee" with two inner spaces. The same expression is repeated in
                // GROUP BY so the select stays valid alongside the MAX aggregate.
                query.Append("TRIM(COALESCE(c.FirstName, '') || ' ' || COALESCE(c.MiddleName, '') || ' ' || COALESCE(c.LastName, '')) AS MemberName, ");
                query.Append("b.COURSE_NAME AS CourseNames, ");
                // MAX takes the latest tracking date for this learner and course. With no tracking
                // rows, the left join leaves it null.
                query.Append("TO_CHAR(MAX(d.CREATION_DATE), '" + DateFormats.DD_MON_YYYY_DASH + "') AS CREATIONDATE ");
                query.Append("FROM LMS_COURSE_TEAM_T a ");
                query.Append("LEFT OUTER JOIN LMS_COURSE_T b ON a.ORG_ID = b.ORG_ID AND a.COURSE_ID = b.COURSE_ID ");
                query.Append("LEFT OUTER JOIN Employee c ON a.ORG_ID = c.ORG_ID AND a.PERSON_ID = c.EMPLOYEEID ");
                query.Append("LEFT OUTER JOIN LMS_LEARNER_MODULE_TRACK_T d ON a.ORG_ID = d.ORG_ID AND a.COURSE_ID = d.COURSE_ID AND a.PERSON_ID = d.PERSON_ID ");
                query.Append("WHERE a.ORG_ID = :OrgId AND a.COURSE_ID = :CourseId AND a.PERSON_ID = :PersonId ");
                query.Append("GROUP BY ");
                query.Append("TRIM(COALESCE(c.FirstName, '') || ' ' || COALESCE(c.MiddleName, '') || ' ' || COALESCE(c.LastName, '')), ");
                query.Append("b.COURSE_NAME"); 
                List<OracleParameter> parameters = new List<OracleParameter>
                {
                    new OracleParameter(":OrgId", OracleDbType.Int32) { Value = Convert.ToInt32(pOrgId) },
                    new OracleParameter(":CourseId", OracleDbType.Int32) { Value = Convert.ToInt32(pCourseId) },
                    new OracleParameter(":PersonId", OracleDbType.Int32) { Value = Convert.ToInt32(pPersonId) }
                };

                DataTable dt = DB.ExecuteQuery(query.ToString(), parameters.ToArray());

                reportDataSource.Add(ReportHelper.GetDataSet(dt, "Certificate"));

                var imgQuery = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = :OrgId";
                OracleParameter[] imgParameters = new OracleParameter[]
                {
                    new OracleParameter(":OrgId", OracleDbType.Int32) { Value = Convert.ToInt32(pOrgId) }
                };
                DataTable orgLogoDataTable = DB.ExecuteQuery(imgQuery, imgParameters);

                ReportsService.SetImagePath(orgLogoDataTable);

                List<ReportParameter> reportParameter = new List<ReportParameter>();
                // ImageData is not in the select list above, so this read must come after
                // SetImagePath has processed the table. An org id with no setup row makes Rows[0]
                // throw.
                reportParameter.Add(new ReportParameter("ImagePath", orgLogoDataTable.Rows[0]["ImageData"].ToString()));

                RdlcReportModel parameter = new RdlcReportModel();
                parameter.ReportPath = Server.MapPath(@"LMSCertificate.rdlc");
                parameter.DataSources = reportDataSource;
                parameter.ReportParameters = reportParameter.ToArray();
                // TYPE defaults to empty when absent, so only a non-empty TYPE value switches on
                // PDF-only rendering.
                parameter.RenderPDFOnly = !string.IsNullOrEmpty(pType);
                ReportHelper.PrepareReport(parameter, ReportViewer1, Response);
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteError(ex);
                WelneLix.CalvoVio.ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
