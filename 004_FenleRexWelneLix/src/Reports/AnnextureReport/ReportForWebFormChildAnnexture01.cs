/*
 * Fills ReportModel for an annex page from a posted form. One query joins the document header with
 * the client's personal, professional, occupation, annex and client records. A second query
 * fetches the organisation's details and logo. Both tables, an ImagePath parameter and a PDF-only
 * flag are then stored in the model.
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
    public class ReportForWebFormChildAnnexture01 : ReportDataModelForWebForm
    {
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            List<ReportDataSource> DataList = new List<ReportDataSource>();
            string ClientCode = string.Empty;
            string member = string.Empty;
            // TYPE is read before the Form.Count check; any non-empty value later sets
            // RenderPDFOnly, e.g. TYPE=PDF gives true and an absent field gives false.
            string Type = Form["TYPE"] ?? string.Empty;
            List<ReportParameter> ReportParameters = new List<ReportParameter>();

            // With any field posted, CLIENT_CODE and MEMBER are both expected; their quotes are
            // doubled because both go into quoted SQL literals.
            if (Form.Count != 0)
            {
                ClientCode = Form["CLIENT_CODE"].ToString().Replace("'", "''");
                member = Form["MEMBER"].ToString().Replace("'", "''");
            }

            DocumentHeaderModelILAS objDocHeader = DocHeaderUtilityILAS.GetDocObjForReport(Form);
            // The aliases do not describe their contents: YEARR holds the name parts joined by
            // single spaces, CITYY the date of birth and COUNTRYY the document reference number.
            StringBuilder query = new StringBuilder(@"SELECT d.*,a.Master_ref_No AS Application_No,"+DBSyntax.NVL+"(clnt.first_name,'')|| ' '||  "+DBSyntax.NVL+"(clnt.middle_name,'')|| ' '||  "+DBSyntax.NVL+"(clnt.last_name,'')  AS YEARR,c.dob CITYY,a.doc_reference_no COUNTRYY,");
                // MEMBER is not a column but a constant repeated on every row as MEMBEROWNER. The
                // trailing AND on CLIENT_CODE needs the parameter clause before it to have opened
                // a WHERE.
                query.Append("'"+member+"'  MEMBEROWNER, c.place_of_birth   PlaceofBirth, g.occupation_desc  OCCUPATION1 FROM il_doc_header_t a "
                + " LEFT JOIN il_doc_client_pers_info_t c " + " ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.client_code = '" + ClientCode + @"') "
                + " LEFT JOIN il_doc_client_prof_info_t oc " + " ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "oc") + " AND oc.client_code = '" + ClientCode + @"')"
                + " LEFT JOIN glas_occupation_setup_t g " + " ON (oc.org_id = g.org_id AND oc.occupation = g.occupation_code) "
                + " LEFT JOIN il_doc_client_annx_01_t  d " + " ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "d") + ")"
                + " LEFT OUTER JOIN IL_DOC_CLIENT_T clnt " + " ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.CLIENT_CODE = '" + ClientCode + @"') "
                + DB.GetWhereFromParamWithAlias(objDocHeader.GetWhereParams, "a")
                + " AND a.CLIENT_CODE ='" + ClientCode + @"'");

            DataTable dt = DB.ExecuteQuery(query.ToString(), objDocHeader.GetWhereParams);
            DataList.Add(ReportHelper.GetDataSet(dt, "AnnextureDS"));

            StringBuilder orgQry = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            // The organisation comes from the header's OrgId, and it must return a row, since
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
