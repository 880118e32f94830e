/*
 * Renders a referral letter report for one insured item. On first load it reads identifiers from
 * the query string, builds an Oracle query for that item, and hands the result to a local report
 * viewer. GetDataSet runs the query, names the table, clears the viewer's data sources and returns
 * the table wrapped as a ReportDataSource. The caller must add that source only after the call,
 * because GetDataSet empties the collection first. EscapeSql doubles single quotes in the values
 * spliced into the query.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.ReferralLetterforMedicalExaminationAndLabs
{
    public class DoctorSupport : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Builds the report only on the first request, so the data source is added once and
            // not again on every postback.
            if (!this.Page.IsPostBack)
            {
                // Keys r, a, o, IC, DT and CID feed the query. A missing key gives null, and C#
                // concatenates null as an empty string, so the quoted literal becomes ''.
                string quotationNo = EscapeSql(Request.QueryString["r"]);
                string applicationId = EscapeSql(Request.QueryString["a"]);
                string orgId = EscapeSql(Request.QueryString["o"]);
                string dealPropStatus = Request.QueryString["DPC"];
                string issuanceCount = EscapeSql(Request.QueryString["IC"]);
                string docType = EscapeSql(Request.QueryString["DT"]);
                string certificateId = EscapeSql(Request.QueryString["CID"]);


                // Rows qualify only when the item is flagged over age or over FCL. The final
                // med.org_id = u.org_id condition drops rows with no matching medical detail. Null
                // address, phone, CNIC and title show as '-', and birth date is formatted like
                // 05-Jan-1980.
                var reportQuery = @"SELECT 
                A.GDH_DOC_REFERENCE_NO DocRef,
                e.SP_DESC ContactPerName ,
	            nvl(e.ADDRESS ,'-') Address,
	            nvl(e.phone, '-') PhoneNo,
	            i.item_no CertificateNo,
            	nvl(i.CNIC_NO, '-') Cnic,
            	i.FIRST_NAME PendingPerName,
                to_char(i.DATE_OF_BIRTH, 'dd-Mon-yyyy') DOB,
                u.description Descriptions,
                nvl(nob3.description , '-') ContactPerTitle
	            FROM TK_DOC_HEADER_T a 
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
            	a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
            	and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id
            	)
            	LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
	            LEFT OUTER JOIN COUNTRY_CITY_T t ON (bu.STATE_CODE = t.STATE_CODE AND t.CITY_CODE = bu.CITY_CODE AND t.country_CODE = bu.country_CODE)
            	LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T e ON (a.ORG_ID = e.ORG_ID AND e.SP_CODE = t.SERVICE_PROVIDER)
            	LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f
				where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID
				and p.SETUP_NAME='SERVICE PROVIDER TYPE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + applicationId + @"' AND nob3.ABBREVIATION = e.SP_TYPE)
            	LEFT OUTER JOIN glas_undwt_req_setup_t u ON (a.org_id = u.org_id)
            	left outer join  GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and
            	a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type
            	and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id
           		AND i.item_no = med.ITEM_NO and MED.UW_CODE = u.REQ_CODE)
	            WHERE a.ORG_ID='" + orgId + "' AND a.GDH_DOC_REFERENCE_NO ='" + quotationNo + @"'  and a.Document_type = '" + docType + @"' and a.ISSUE_COUNT = '" + issuanceCount + @"'  AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y')) 
                AND i.ITEM_NO ='" + certificateId + "' AND med.org_id = u.org_id";

                // "DoctorSupport" must match the dataset name the .rdlc binds to. The table name
                // only labels the DataTable.
                ReportDataSource reportDataSource = GetDataSet(reportQuery, "DoctorSupport", "DoctorSupportDT");
                this.ReportViewer1.Visible = true;
                // The path is resolved against this page's location: it goes up one folder and
                // back into ReferralLetterforMedicalExaminationAndLabs.
                this.ReportViewer1.LocalReport.ReportPath = Server.MapPath("../ReferralLetterforMedicalExaminationAndLabs/DoctorSupport.rdlc");
                this.ReportViewer1.LocalReport.DataSources.Add(reportDataSource);
            }


        }

        /// <summary>
        /// Runs the query through DB.ExecuteQuery and wraps the table under DataSetName. As a side
        /// effect it clears ReportViewer1's data sources, so any source added before the call is
        /// lost.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            // Marks every loaded row as unchanged.
            dt.AcceptChanges();

            ReportDataSource RDSDataTable = new ReportDataSource();
            ReportViewer1.LocalReport.DataSources.Clear();
            RDSDataTable.Name = DataSetName;
            RDSDataTable.Value = dt;
            return RDSDataTable;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal: O'Neil
        /// becomes O''Neil. Null passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
