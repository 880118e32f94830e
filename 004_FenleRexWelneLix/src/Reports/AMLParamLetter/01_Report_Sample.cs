/*
 * Builds an AML letter for one membership record and binds it to ReportViewer1. Page_Load calls
 * PrepareReport only on the first request. PrepareReport reads its keys from the posted form and
 * runs the member query. It then runs an organisation query that supplies the logo data. Both
 * tables are collected as named data sources, together with an ImagePath parameter. The AMLTYPE
 * field selects one of three RDLC templates, and ReportHelper.PrepareReport does the rendering.
 * Any exception is logged and also written to the response, so the page never shows a partly built
 * report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.AMLParamLetter
{
    public class AMLParamLetter : System.Web.UI.Page
    {
        protected HtmlForm form2;
        protected ReportViewer ReportViewer1;

        /// <summary>
        /// Postbacks skip the rebuild, so the database is queried only once, when the page is first
        /// requested.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
                this.PrepareReport();
        }

        /// <summary>
        /// 
        ///  retrieve  data from database   and pass  it to the report 
        /// 
        /// </summary>
        [Obsolete]
        void PrepareReport()
        {
            try
            {
                List<ReportDataSource> reportSources = new List<ReportDataSource>();

                // A form field that was not posted yields null, and ToString then throws; the
                // catch block below turns that into a logged error response.
                var IC = Request.Form["IC"].ToString();
                var organizationId = Request.Form["OrgId"].ToString();
                var MasterRef = Request.Form["MasterRef"].ToString();
                var applicationId = Request.Form["AppId"].ToString();
                var EndorsementNo = Request.Form["EndorsementNo"].ToString();
                var template_type = Request.Form["AMLTYPE"].ToString();
                

                RdlcReportModel reportModel = new RdlcReportModel();

                string sql;
                DataTable mainTable;

                // Every join is a LEFT OUTER JOIN, so a header row still appears when the address
                // or city data is missing; NVL then shows '-' for a missing name or city. The keys
                // are quoted as SQL literals with each apostrophe doubled, so a value such as
                // O'Neil becomes O''Neil and stays inside its literal.
                sql = @"SELECT
                    a.GENDER1 Gender, initcap(" + DBSyntax.NVL + @"(b.client_desc, '-')) ParticipantName, ea.ADDRESS1 as Address1, ea.ADDRESS2 Address2, initcap(" + DBSyntax.NVL + @"(t.city_name, '-')) City, a.MASTER_REF_NO MembershipNo, to_char(a.GDH_ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') IssueDate, to_char(a.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ExpiryDate, to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') CommencementDate, a.GROSS_CONTRIBUTION GrossContribution, a.ADVANCE_AMOUNT SuspenseAmount 
                    FROM tk_doc_header_t a
                    LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                    LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                    LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID AND e.CLIENT_CODE = b.CLIENT_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)
                    LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
                    LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE AND s.COUNTRY_CODE = ea.Country_code)
                    LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.STATE_CODE = s.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE AND t.COUNTRY_CODE = ea.COUNTRY_CODE)
                    LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bus ON (bus.ORG_ID = a.ORG_ID AND bus.CLIENT_CODE = a.PPS_PARTY_CODE AND bus.BUS_UNIT_CODE = i.ITEM_BRANCH_ID)
                    WHERE a.ORG_ID = '"+ organizationId.Replace("'", "''") + "' AND a.MASTER_REF_NO ='" + MasterRef.Replace("'", "''") + "' AND a.ISSUE_COUNT = '" + IC.Replace("'", "''") + "' ";

                // When EndorsementNo is empty or "All", no endorsement filter is added, and every
                // endorsement row for that issue count is returned.
                if (!string.IsNullOrEmpty(EndorsementNo) && EndorsementNo != "All") {
                    sql += " AND a.ENDORSEMENT_NO = '" + EndorsementNo.Replace("'", "''") + "'";
                }

                mainTable = DB.ExecuteQuery(sql);

                // The dataset names "RenewalLetter" and "OrgDataSet" must match the dataset names
                // declared in the selected RDLC, or the report cannot bind its data.
                reportSources.Add(ReportHelper.GetDataSet(mainTable, "RenewalLetter"));

                System.Text.StringBuilder sbImage = new System.Text.StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                sbImage.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + organizationId.Replace("'", "''") + "'");
                DataTable dt = DB.ExecuteQuery(sbImage.ToString());

                // adds datasource to report
                reportSources.Add(ReportHelper.GetDataSet(dt, "OrgDataSet"));
                // The organisation query does not select ImageData, so the read below depends on
                // this call having run first on the same table.
                ReportsService.SetImagePath(dt);

                //parameter passed to report
                var reportParameter = new List<ReportParameter>();
                // Rows[0] throws when no organisation row matches OrgId; that exception also
                // reaches the catch block.
                reportParameter.Add(new ReportParameter("ImagePath", dt.Rows[0]["ImageData"].ToString()));

                // binds report with report's rdlc
                if (template_type == "N") {
                    reportModel.ReportPath = Server.MapPath("../AMLParamLetter/AMLParamLetterNGO.rdlc");
                } else if(template_type == "C" ) {
                    reportModel.ReportPath = Server.MapPath("../AMLParamLetter/AMLParamLetterCompany.rdlc");
                } else {
                    reportModel.ReportPath = Server.MapPath("../AMLParamLetter/AMLParamLetterEmbassy.rdlc");
                }

                //binds report with report's data
                reportModel.ReportParameters = reportParameter.ToArray();
                reportModel.DataSources = reportSources;

                // This runs only after the path, the parameters and the data sources are all set
                // on reportModel, because it is the call that consumes them.
                ReportHelper.PrepareReport(reportModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(this.Response, ex);
            }
        }
    }

    /// <summary>
    /// This page has no load logic; it does nothing on the server when it loads.
    /// </summary>
    public class AMLParamLetterParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
