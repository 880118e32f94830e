/*
 * Fills ReportModel for an annex page from a posted form. One query joins the document header with
 * the client's personal record, the annex 03 table, the client record and a client-title lookup. A
 * second query fetches organisation details and logo, and both tables, an ImagePath parameter and
 * a PDF-only flag go into the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.AnnextureReport
{
    public class ReportForWebFormChildAnnexture04 : ReportDataModelForWebForm
    {
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            //Report Data Code
            string ClientCode = string.Empty;
            string member = string.Empty;
            // Any non-empty TYPE makes RenderPDFOnly true; a missing field yields an empty string
            // and false.
            string Type = Form["TYPE"] ?? string.Empty;
            List<ReportDataSource> DataList = new List<ReportDataSource>();
            List<ReportParameter> ReportParameters = new List<ReportParameter>();
            // CLIENT_CODE and MEMBER are expected whenever any field is posted, and their quotes
            // are doubled to fit the quoted literals in the query.
            if (Form.Count != 0)
            {
                ClientCode = Form["CLIENT_CODE"].ToString().Replace("'", "''");
                member = Form["MEMBER"].ToString().Replace("'", "''");
            }

            DocumentHeaderModelILAS objDocHeader = DocHeaderUtilityILAS.GetDocObjForReport(Form);

            // APPLICATION_NO falls back to 0 when Master_ref_No is null; FULLNAME joins the three
            // name parts with single spaces, e.g. Ana, B, Cruz gives Ana B Cruz.
            StringBuilder query = new StringBuilder(@"SELECT a.*,"+DBSyntax.NVL+"(a.Master_ref_No, 0) APPLICATION_NO,"+DBSyntax.NVL+"(clnt.first_name, '')|| ' ' || "+DBSyntax.NVL+"(clnt.middle_name, '')|| ' '|| "+DBSyntax.NVL+"(clnt.last_name, '') FULLNAME,");
            // These columns are unqualified, so each name must exist in exactly one joined table
            // or the query fails as ambiguous.
            query.Append(@"MEMBER_BEARER, POLITICAL_LEADER, POLITICAL_INVOLVEMENT, POLITICAL_DISCUSSION, CONTRIBUTION, PETITION, TRAVEL_FREQUENCY, COURT_OF_LAW, ARM_GUARDS, ATTEMPT,");
            // nob3 turns the client's title code into its description by matching CLIENT TITLE
            // parameter rows on organisation, the global parameter application id and c.title;
            // being an outer join, a client without a title still yields a row with a null Title.
            // The trailing AND on CLIENT_CODE needs the parameter clause before it to have opened
            // a WHERE.
            query.Append(" nob3.description Title,'"+member+"' MEMBEROWNER,orgname,titlepositionheld,termofoffice FROM   il_doc_header_t a "
                + " LEFT JOIN il_doc_client_pers_info_t c " + " ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.client_code = '" + ClientCode + @"')"
                + " LEFT JOIN il_doc_client_annx_03_t d " + " ON ( " + DocHeaderUtilityILAS.GetRelationWhere("a", "d") + " )"
                + " LEFT OUTER JOIN IL_DOC_CLIENT_T clnt " + " ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.CLIENT_CODE = '" + ClientCode + @"')"
                + " LEFT OUTER JOIN (SELECT p.application_id,p.org_id,abbreviation,description FROM gen_param_setuphd_t p,gen_param_setup_dtl_t f "
                + " WHERE  p.org_id = f.org_id AND p.application_id = f.application_id AND p.setup_id = f.setup_id AND p.setup_name = 'CLIENT TITLE') nob3 " + " ON ( nob3.org_id = a.org_id"
                + " AND nob3.application_id = '" + ProjectGlobalValues.GlobalParameterAppId + @"' AND nob3.abbreviation = c.title ) "
                + DB.GetWhereFromParamWithAlias(objDocHeader.GetWhereParams, "a")
                + " AND a.CLIENT_CODE ='" + ClientCode + @"' ");

            DataTable dt = DB.ExecuteQuery(query.ToString(), objDocHeader.GetWhereParams);
            DataList.Add(ReportHelper.GetDataSet(dt, "Annexture04"));
            //Organization logo code
            StringBuilder orgQry = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            // The organisation comes from the header's OrgId and must return a row, because
            // Rows[0] is read below.
            orgQry.Append(@" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + objDocHeader.OrgId);
            DataTable orgDateTable = DB.ExecuteQuery(orgQry.ToString());
            DataList.Add(ReportHelper.GetDataSet(orgDateTable, "OrgDataSet"));
            ReportsService.SetImagePath(orgDateTable);

                ReportParameters.Clear();
                // ImageData is not a selected column, so it is read only after SetImagePath has
                // been given the table.
                ReportParameters.Add(new ReportParameter("ImagePath", orgDateTable.Rows[0]["ImageData"].ToString()));
                ReportModel = new RdlcReportModel();
                ReportModel.ReportPath = RDLCPath;
                ReportModel.DataSources = DataList;
                ReportModel.ReportParameters = ReportParameters.ToArray();
                ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(Type);
            }
        }
}
