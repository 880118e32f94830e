/*
 * Prints a lapsed letter and feedback form for one document. On first load it reads the org and
 * reference number from the query string and selects client, contact, address and company
 * signatory rows through DB.ExecuteQuery. It then binds them to ReportViewer1 under
 * ClientDetailsDS. GetDataSet clears the viewer's data sources, so Page_Load calls it before
 * adding the new source.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using NameTable = System.Xml.NameTable;
using ReportDataSource = Microsoft.Reporting.WebForms.ReportDataSource;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.Lapsed
{
    public partial class LapsedLetterandFeedbackForm : System.Web.UI.Page
    {
        /// <summary>
        /// DataSetName names the ReportDataSource and must match the dataset declared in the RDLC.
        /// DataTableName only labels the DataTable. The viewer's existing sources are cleared here,
        /// so callers add the returned source afterwards.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            dt.AcceptChanges();
            ReportDataSource rds = new ReportDataSource();
            ReportViewer1.LocalReport.DataSources.Clear();

            rds.Name = DataSetName;
            rds.Value = dt;
            return rds;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is set up only on the first request, not on postbacks.
            if (!this.Page.IsPostBack)
            {
                var pps_no = Request.QueryString["r"];
                var client_branch = Request.QueryString["a"];
                var org_id = Request.QueryString["o"];
                var dpc = Request.QueryString["DPC"];
                var IC = Request.QueryString["IC"];
                var DT = Request.QueryString["DT"];

                #region query
                // Only org and reference number filter these rows. Several contact persons,
                // several addresses or several mapping rows for the document type each repeat the
                // document. The address falls back to '-' through DBSyntax.NVL.
                string getproposaldetails = "\tSELECT \r\n                A.GDH_DOC_REFERENCE_NO DOC_NO,\r\n\t            b.CLIENT_DESC  CLIENT_NAME,\r\n                e.DESIGNATION DESIGNATION,\r\n                e.contact_name name,\r\n\t            " + DBSyntax.NVL + "(d.ADDRESS1,'-') Address,\r\n\t            dpp.PERSON_NAME COMPANY_PERSON_NAME,\r\n\t            dpp.DESIGNATION  COMPany_DESIGNATION\r\n\t            FROM TK_DOC_HEADER_T a \r\n                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)\r\n\t            LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID \tAND e.CLIENT_CODE = b.CLIENT_CODE )\r\n\t            LEFT OUTER JOIN  ENTITY_ADDRESS_T d ON (d.ENTITY_TYPE='CLT' AND d.ENTITY_CODE = a.PPS_PARTY_CODE AND d.ORG_ID = a.ORG_ID)\r\n                LEFT OUTER JOIN DOC_PRINTING_DOC_MAPPING_T dpp ON (a.ORG_ID = dpp.ORG_ID and a.DOCUMENT_TYPE = dpp.doctype_code)\r\n\t            WHERE a.ORG_ID='" + EscapeSqlLiteral(org_id) + "' AND a.GDH_DOC_REFERENCE_NO ='" + EscapeSqlLiteral(pps_no) + "'";
                #endregion

                // The viewer is made visible before it is configured, and setup continues on the
                // lines below.
                this.ReportViewer1.Visible = true;
                ReportDataSource rptclientdetailsDS = GetDataSet(getproposaldetails, "ClientDetailsDS", "ClientDetailsDT");
                // The path climbs out of Lapsed and back in, so it resolves to the RDLC beside
                // this page.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../Lapsed/LapsedLetterandFeedbackForm.rdlc");
                // Because GetDataSet cleared the list just before, this is the only data source
                // the report sees.
                ReportViewer1.LocalReport.DataSources.Add(rptclientdetailsDS);
            }
        }

        /// <summary>
        /// Null becomes empty text and each single quote is doubled, so a'b becomes a''b and stays
        /// inside its quotes.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
