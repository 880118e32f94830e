/*
 * Fills the policy confirmation letter on the first load. It reads the policy reference and the
 * organisation from the query string and runs one client-and-contact query. The resulting table
 * goes to ReportViewer1's local report as dataset ClientDetailsDS. GetDataSet both runs the query
 * and clears the viewer's data sources, so it must run before the Add that follows it.
 */
using System;
using System.Web.UI;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.PolicyConfirmationReportGL
{
    public partial class PolicyConfirmationReportGL : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ReportViewer ReportViewer1;
        /// <summary>
        /// Names the table and accepts its changes so the rows read as unmodified, then wraps it as
        /// a ReportDataSource. Clearing the viewer's sources here drops any that were added
        /// earlier.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, String DataTableName)
        {
            var dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            dt.AcceptChanges();
            ReportDataSource RDS = new ReportDataSource();
            ReportViewer1.LocalReport.DataSources.Clear();
            RDS.Name = DataSetName;
            RDS.Value = dt;
            return RDS;
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted literal, and leaves null as
        /// null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // r and o become the reference-number and organisation filters. A missing key
                // yields null, which is inserted as empty quotes.
                string DocRefrenceNumber = Request.QueryString["r"];
                string ApplicationCode = Request.QueryString["a"];
                string OrgID = Request.QueryString["o"];
                string DPC = Request.QueryString["DPC"];
                string IC = Request.QueryString["IC"];
                string DT = Request.QueryString["DT"];

                // The WHERE conditions on e turn its outer join into a filter. Only clients with a
                // contact of type 'P' and category 'P' produce rows, one per such contact. Title
                // maps codes 1, 2 and 3 and leaves any other code null.
                string query = @"	SELECT 
                A.MASTER_REF_NO gdh_doc_reference_no,
	            b.CLIENT_DESC  CLIENT_NAME,
                e.DESIGNATION DESIGNATION,
                e.CONTACT_NAME name,
	            " + DBSyntax.NVL + @"(d.ADDRESS1,'-') || ' ' || " + DBSyntax.NVL + @"(d.ADDRESS2,'-') company_address,
	            dpp.PERSON_NAME NAME_OF_COMPANY,
	            dpp.DESIGNATION  COMPany_DESIGNATION,case e.TITLE_NAME when '1' then 'Mr'   when '2' then 'Mrs' when '3' then 'Ms' end Title,ct.CITY_NAME
	            FROM TK_DOC_HEADER_T a 
                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
	            LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE )
	            LEFT OUTER JOIN  ENTITY_ADDRESS_T d ON (d.ENTITY_TYPE='CLT' AND d.ENTITY_CODE = a.PPS_PARTY_CODE AND d.ORG_ID = a.ORG_ID)
                LEFT OUTER JOIN COUNTRY_CITY_T ct ON (ct.CITY_CODE=d.CITY_CODE) 
                LEFT OUTER JOIN DOC_PRINTING_DOC_MAPPING_T dpp ON (a.ORG_ID = dpp.ORG_ID and a.DOCUMENT_TYPE = dpp.doctype_code)
	            WHERE a.ORG_ID='" + EscapeSql(OrgID) + @"' AND a.GDH_DOC_REFERENCE_NO ='" + EscapeSql(DocRefrenceNumber) + @"' and e.CONTACT_TYPE='P' and e.CATEGORY='P'";

                ReportDataSource ClientDetailst = GetDataSet(query, "ClientDetailsDS", "ClientDetailsDT");

                // The path and data source are set directly on LocalReport here rather than
                // through ReportHelper.
                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.ReportPath = Server.MapPath(@"../PolicyConfirmationReportGL/PolicyConfirmationReportGL.rdlc");
                ReportViewer1.LocalReport.DataSources.Add(ClientDetailst);
            }
        }
    }
}
