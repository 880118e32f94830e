/*
 * Builds an AML letter for one document from query-string values. On the first request,
 * PrepareReport runs one parameterised Oracle query that gathers client, contact with title,
 * branch address, city and signatory details. It wraps the rows as a single report data source and
 * passes it, with the AMLLetterNew.rdlc path, to ReportHelper.PrepareReport, which fills
 * ReportViewer1. Exceptions are logged and written to the response instead.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.AMLLetterNew
{
    public class AMLLetterNew : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        /// <summary>
        /// ASP.NET binds this field to the markup control with this ID. PrepareReport renders into
        /// it.
        /// </summary>
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request runs the query; postbacks from the viewer skip it.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
                // A missing key gives null here. The values reach the database only as bind
                // parameters.
                string orgId = Request.QueryString["o"];
                string GDH_DOC_REFERENCE_NO = Request.QueryString["r"];

                // Rows are picked by GDH_DOC_REFERENCE_NO, but DOC_NO shows MASTER_REF_NO. The
                // WHERE clause tests e.CONTACT_TYPE and e.CATEGORY, so a document whose client has
                // no contact with both set to 'P' returns no rows even though e is outer-joined.
                // The address is the 'CLTBR' row for the contact's BUS_UNIT_CODE, and its city is
                // matched on CITY_CODE alone. ContactPerTitle is the 'CLIENT TITLE' setup
                // description whose ABBREVIATION equals the contact's title_name, limited to the
                // application id from ProjectGlobalValues spliced in as a literal.
                string SQL_SELECT = @"	SELECT 
                A.MASTER_REF_NO DOC_NO,
	            b.CLIENT_DESC  CLIENT_NAME,
                e.DESIGNATION DESIGNATION,
                e.contact_name NAME,
	            " + DBSyntax.NVL + @"(d.ADDRESS1,'-') ADDRESS,
                " + DBSyntax.NVL + @"(d.ADDRESS2,'-') ADDRESS2,
                " + DBSyntax.NVL + @"(cct.CITY_NAME , '-') CITY_NAME,
	            dpp.PERSON_NAME COMPANY_PERSON_NAME,
	            dpp.DESIGNATION  COMPany_DESIGNATION,
                nob3.description ContactPerTitle
	            FROM TK_DOC_HEADER_T a 
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
	            LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE )
	            LEFT OUTER JOIN ENTITY_ADDRESS_T d ON (d.ENTITY_TYPE='CLTBR' AND d.ENTITY_CODE = e.BUS_UNIT_CODE AND d.ORG_ID = a.ORG_ID)
                LEFT OUTER JOIN COUNTRY_CITY_T cct on (d.CITY_CODE =cct.CITY_CODE )
                LEFT OUTER JOIN DOC_PRINTING_DOC_MAPPING_T dpp ON (a.ORG_ID = dpp.ORG_ID and a.DOCUMENT_TYPE = dpp.doctype_code)
                LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f
				where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID
				and p.SETUP_NAME='CLIENT TITLE' ) nob3 ON (nob3.ORG_ID = e.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"'  AND nob3.ABBREVIATION = e.title_name)
	            WHERE a.ORG_ID=:ORG_ID AND a.GDH_DOC_REFERENCE_NO =:GDH_DOC_REFERENCE_NO  and e.CONTACT_TYPE ='P' and e.CATEGORY ='P' ";



                // Order and names must stay in step with the :ORG_ID and :GDH_DOC_REFERENCE_NO
                // placeholders.
                Oracle.ManagedDataAccess.Client.OracleParameter[] parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[] {
                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID",orgId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("GDH_DOC_REFERENCE_NO",GDH_DOC_REFERENCE_NO)
                   };

                string reportFile = "../AMLLetterNew/AMLLetterNew.rdlc";

                // Every query row lands in this one source. Two qualifying contacts, or two
                // mapping rows for the document type, give two rows for the same document.
                ReportDataSource clientDetailDS = ReportHelper.GetDataSet(SQL_SELECT, parameters, "ClientDetailsDS", "ClientDetailsDT");

                RdlcReportModel m = new RdlcReportModel();
                // The relative path is resolved against this page's folder by MapPath.
                m.ReportPath = Server.MapPath(reportFile);
                m.DataSources = new List<ReportDataSource>() { clientDetailDS };
                ReportHelper.PrepareReport(m, ReportViewer1);

            }
            catch (Exception ex)
            {
                // Logging comes first, so the exception is kept even if writing the response
                // fails.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
