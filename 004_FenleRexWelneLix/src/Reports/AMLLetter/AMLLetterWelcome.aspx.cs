/*
 * Renders the AML welcome letter. On first load it reads a document reference and an organisation
 * id from the query string, and queries the document's client, contact, address and company person
 * details. It binds them to the AMLLetterWelcome.rdlc report in ReportViewer1. Failures are logged
 * and written to the response through ReportHelper.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.AMLLetter
    {
        public class AMLLetterWelcome : System.Web.UI.Page
        {
            protected System.Web.UI.HtmlControls.HtmlForm form1;
            protected System.Web.UI.ScriptManager ScriptManager1;
            protected ReportViewer ReportViewer1;

            protected void Page_Load(object sender, EventArgs e)
            {
                // Only the first GET prepares the report; postbacks do not rebuild it.
                if (!Page.IsPostBack)
                {
                    PrepareReport();
                }
            }

            public void PrepareReport()
            {
                try
                {
                    // r carries the document reference and o the organisation id; either is null
                    // when absent.
                    string GDH_DOC_REFERENCE_NO = Request.QueryString["r"];
                    string orgId = Request.QueryString["o"];

                    // Both filters are bind variables, so the query-string values never enter the
                    // SQL text. NVL supplies the dialect's null function, so a missing address
                    // shows as '-'. The left joins keep the document row even when client,
                    // contact, address or mapping rows are missing.
                    string SQL_SELECT = @"	SELECT 
                A.GDH_DOC_REFERENCE_NO DOC_NO,
	            b.CLIENT_DESC  CLIENT_NAME,
                e.DESIGNATION DESIGNATION,
                e.contact_name name,
	            " + DBSyntax.NVL + @"(d.ADDRESS1,'-') Address,
	            dpp.PERSON_NAME COMPANY_PERSON_NAME,
	            dpp.DESIGNATION  COMPany_DESIGNATION
	            FROM TK_DOC_HEADER_T a 
                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
	            LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE )
	            LEFT OUTER JOIN  ENTITY_ADDRESS_T d ON (d.ENTITY_TYPE='CLT' AND d.ENTITY_CODE = a.PPS_PARTY_CODE AND d.ORG_ID = a.ORG_ID)
                LEFT OUTER JOIN DOC_PRINTING_DOC_MAPPING_T dpp ON (a.ORG_ID = dpp.ORG_ID and a.DOCUMENT_TYPE = dpp.doctype_code)
	            WHERE a.ORG_ID=:ORG_ID AND a.GDH_DOC_REFERENCE_NO =:GDH_DOC_REFERENCE_NO ";

                    Oracle.ManagedDataAccess.Client.OracleParameter[] parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[] {
                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID",orgId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("GDH_DOC_REFERENCE_NO",GDH_DOC_REFERENCE_NO)
                   };

                    // Resolved with Server.MapPath relative to this page's folder.
                    string reportFile = "../AMLLetter/AMLLetterWelcome.rdlc";

                    // The data source and table names given here must match the dataset that the
                    // rdlc file declares.
                    ReportDataSource clientDetailDS = ReportHelper.GetDataSet(SQL_SELECT, parameters, "ClientDetailsDS", "ClientDetailsDT");

                    RdlcReportModel m = new RdlcReportModel();
                    m.ReportPath = Server.MapPath(reportFile);
                    m.DataSources = new List<ReportDataSource>() { clientDetailDS };
                    ReportHelper.PrepareReport(m, ReportViewer1);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    ReportHelper.WriteError(Response, ex);
                }
            }
        }
    }
