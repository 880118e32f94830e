/*
 * Builds the renewal letter report for one membership. It runs a single query that joins the
 * document header to its insured items, client, contact person, address, state, city and business
 * unit, then feeds the resulting table to RenewalLetter.rdlc. PrepareReport takes the keys from
 * posted form fields on the first load and binds the result to ReportViewer1 itself.
 * GetRenewalReport takes the same keys from a parameter model and returns the filled report model
 * for the caller to render. Both put every value that reaches the SQL text through SqlLiteral, and
 * both log any exception and write it to the response rather than rethrowing it.
 */
using System;
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;
using System.Data;
using System.Web.UI;
using FenleRex.WelneLix.Services;
using System.Linq;
using System.Text;




namespace FenleRex.WelneLix.Reports.RenewalLetter
{
    public partial class RenewalLetter : Page
    {
        /// <summary>
        /// Runs the report only on the first request, so a postback to this page does not repeat
        /// the query.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {

                List<ReportDataSource> ReportDataSources = new List<ReportDataSource>();

                // Each key is read from the posted form. A missing field makes ToString throw a
                // NullReferenceException, which the catch below logs and writes to the response,
                // so nothing is bound to the viewer.
                string issue_count = Request.Form["IC"].ToString();
                string orgId = Request.Form["OrgId"].ToString();
                string membership_no = Request.Form["MasterRef"].ToString();
                string app_id = Request.Form["AppId"].ToString();
                string branchId = Request.Form["Branch"].ToString();
                string item_no = Request.Form["ItemNo"].ToString();
                string endorsement_no = Request.Form["EndorsementNo"].ToString();
                RdlcReportModel RDCLDataModel = new RdlcReportModel();
                // Every join is a left outer join, so the header row is kept even when the insured
                // item, client, contact or address is absent. NVL then turns a missing client name
                // or city into '-', and initcap capitalises each word. The three dates come back
                // as text in the DD_MON_YYYY_DASH format, not as date values.
                string sql = @"SELECT
                    a.GENDER1 Gender, initcap(" + DBSyntax.NVL + "(b.client_desc, '-')) ParticipantName, ea.ADDRESS1 as Address1, ea.ADDRESS2 Address2, initcap(" + DBSyntax.NVL + "(t.city_name, '-')) City, a.MASTER_REF_NO MembershipNo, to_char(a.GDH_ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') IssueDate, to_char(a.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ExpiryDate, to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') CommencementDate, a.GROSS_CONTRIBUTION GrossContribution, a.ADVANCE_AMOUNT SuspenseAmount 
                    FROM tk_doc_header_t a
                    LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                    LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                    LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID AND e.CLIENT_CODE = b.CLIENT_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)
                    LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
                    LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE AND s.COUNTRY_CODE = ea.Country_code)
                    LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.STATE_CODE = s.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE AND t.COUNTRY_CODE = ea.COUNTRY_CODE)
                    LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bus ON (bus.ORG_ID = a.ORG_ID AND bus.CLIENT_CODE = a.PPS_PARTY_CODE AND bus.BUS_UNIT_CODE = i.ITEM_BRANCH_ID)
                    WHERE a.ORG_ID = '" + SqlLiteral(orgId) + "' AND a.MASTER_REF_NO = '" + SqlLiteral(membership_no) + "' AND a.ISSUE_COUNT = '" + SqlLiteral(issue_count) + "' ";
                // With no endorsement number, or with the value "All", no endorsement condition is
                // added, and rows for every endorsement of that issue count come back.
                if (!string.IsNullOrEmpty(endorsement_no) && endorsement_no != "All")
                {
                    sql += @" AND a.ENDORSEMENT_NO = '" + SqlLiteral(endorsement_no) + "'";
                }
                // The query is sent as one finished string with no bound parameters, so its
                // correctness depends on the quoting done by SqlLiteral.
                DataTable dt = DB.ExecuteQuery(sql);

                // The table is registered under the dataset name RenewalLetter, which has to match
                // the dataset name declared in the RDLC file for the viewer to find it.
                ReportDataSources.Add(ReportHelper.GetDataSet(dt, "RenewalLetter"));

                // MapPath resolves this path relative to the page's own folder.
                RDCLDataModel.ReportPath = Server.MapPath(@"../RenewalLetter/RenewalLetter.rdlc");
                RDCLDataModel.DataSources = ReportDataSources;

                // Binding to the viewer happens only here. GetRenewalReport stops before this step
                // and leaves rendering to its caller.
                ReportHelper.PrepareReport(RDCLDataModel, ReportViewer1, null);
            }
            catch (Exception GenEx)
            {
                // The error is logged first and then written into the response, so the request
                // finishes without an unhandled exception.
                LogHelper.WriteError(GenEx);
                ReportHelper.WriteError(Response, GenEx);
            }
        }

        /// <summary>
        /// Runs the same lookup as PrepareReport, but reads the keys from a parameter model. It
        /// joins the two address lines with a space into a single Address column instead of
        /// Address1 and Address2. The model is returned unbound. If the query or anything before it
        /// fails, the model comes back without a report path or data sources, after the error has
        /// been logged and written to the response.
        /// </summary>
        public RdlcReportModel GetRenewalReport(CommonParamsDataModel ParamsModel)
        {
            RdlcReportModel RDCLDataModel = new RdlcReportModel();
            try
            {
                List<ReportDataSource> ReportDataSources = new List<ReportDataSource>();

                string issue_count = ParamsModel.IssueCount.ToString();
                string orgId = ParamsModel.OrgId.ToString();
                // A null MasterRefNo or EndorsementNo is passed to SqlLiteral, which returns null.
                // Concatenation then leaves nothing between the quotes, so the condition compares
                // against an empty literal.
                string membership_no = ParamsModel.MasterRefNo;
                string app_id = ParamsModel.AppId.ToString();
                string branchId = ParamsModel.BranchId.ToString();
                string item_no = ParamsModel.ItemNo;
                string endorsement_no = ParamsModel.EndorsementNo;

                StringBuilder sqlBuilder = new StringBuilder(@"SELECT a.GENDER1 Gender, initcap(" + DBSyntax.NVL + "(b.client_desc, '-')) ParticipantName, ea.ADDRESS1 || ' ' || ea.ADDRESS2 Address, initcap(" + DBSyntax.NVL + "(t.city_name, '-')) City, a.MASTER_REF_NO MembershipNo, to_char(a.GDH_ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') IssueDate, to_char(a.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ExpiryDate, to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') CommencementDate, a.GROSS_CONTRIBUTION GrossContribution, a.ADVANCE_AMOUNT SuspenseAmount");
                sqlBuilder.Append(" FROM tk_doc_header_t a LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)");
                sqlBuilder.Append(" LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)");
                sqlBuilder.Append(" LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID AND e.CLIENT_CODE = b.CLIENT_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)");
                sqlBuilder.Append(" LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')");
                sqlBuilder.Append(" LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE AND s.COUNTRY_CODE = ea.Country_code)");
                sqlBuilder.Append(" LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.STATE_CODE = s.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE AND t.COUNTRY_CODE = ea.COUNTRY_CODE)");
                sqlBuilder.Append(" LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bus ON (bus.ORG_ID = a.ORG_ID AND bus.CLIENT_CODE = a.PPS_PARTY_CODE AND bus.BUS_UNIT_CODE = i.ITEM_BRANCH_ID)");
                sqlBuilder.Append(" WHERE a.ORG_ID = '" + SqlLiteral(orgId) + "' AND a.MASTER_REF_NO = '" + SqlLiteral(membership_no) + "' AND a.ISSUE_COUNT = '" + SqlLiteral(issue_count) + "' ");
                // Uses the same rule as the form-driven path: null, empty or "All" leave the
                // endorsement condition out.
                if (!string.IsNullOrEmpty(endorsement_no) && endorsement_no != "All")
                {
                    sqlBuilder.Append(" AND a.ENDORSEMENT_NO = '" + SqlLiteral(endorsement_no) + "'");
                }
                DataTable dt = DB.ExecuteQuery(sqlBuilder.ToString());

                ReportDataSources.Add(ReportHelper.GetDataSet(dt, "RenewalLetter"));

                RDCLDataModel.ReportPath = Server.MapPath(@"../RenewalLetter/RenewalLetter.rdlc");
                RDCLDataModel.DataSources = ReportDataSources;
            }
            catch (Exception GenEx)
            {
                LogHelper.WriteError(GenEx);
                ReportHelper.WriteError(Response, GenEx);
            }
            // The model is returned in both the success and the failure case; only its contents
            // differ.
            return RDCLDataModel;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the surrounding quoted literal; for
        /// example, a'b becomes a''b. A null value returns null, which string concatenation treats
        /// as empty.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
