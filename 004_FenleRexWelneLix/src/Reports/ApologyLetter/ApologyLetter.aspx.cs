/*
 * Renders an apology letter through an RDLC layout from one SQL query built out of request values.
 * On the first, non-postback load, PrepareReport reads seven values from the query string, or from
 * the posted form if the query string is empty. It joins the document header to its address,
 * contact, personal-info and city rows, and wraps the result table as the "PolicyAdminLetter" data
 * source. ReportHelper.PrepareReport then binds that data source and the layout path to
 * ReportViewer1. Any exception is logged and written to the response instead.
 */
using System; 
using System.Collections.Generic; 
using System.Web; 
using System.Web.UI; 
using System.Web.UI.WebControls;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.WelneLix;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Controllers;
using System.Web.UI.HtmlControls;
using static System.Net.WebRequestMethods;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Reports.ApologyLetter
{
    public class ApologyLetter : System.Web.UI.Page
    {
       

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the report; postbacks skip the query entirely.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles every single quote so the value fits inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null stays null, and C# concatenation turns it into an empty string,
        /// so a missing value compares against ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> DataSources = new List<ReportDataSource>();

                string OrgId = string.Empty;
                string BusUnitCode = string.Empty;
                string AppId = string.Empty;
                string IC = string.Empty;
                string DocRef = string.Empty;
                string EndorsementNo = string.Empty;
                string MasterRef = string.Empty;
                string ItemNo = string.Empty;
                string REctype = string.Empty;


                // The query string takes precedence whenever it has any key at all. Form fields
                // are then ignored even if the query string lacks some of these names, and those
                // variables end up null. If neither source has entries, every value stays
                // string.Empty.
                if (Request.QueryString.Count != 0)
                {
                    OrgId = Request.QueryString["OrgId"];
                    BusUnitCode = Request.QueryString["BranchID"];
                    AppId = Request.QueryString["APPLICATION_ID"];
                    IC = Request.QueryString["ISSUE_COUNT"];
                    DocRef = Request.QueryString["DocRef"];
                    EndorsementNo = Request.QueryString["EndorsementNo"];
                    MasterRef = Request.QueryString["MasterRef"];
                }
                else if (Request.Form.Count != 0)
                {
                    OrgId = Request.Form["OrgId"];
                    BusUnitCode = Request.Form["BranchID"];
                    AppId = Request.Form["APPLICATION_ID"];
                    IC = Request.Form["ISSUE_COUNT"];
                    DocRef = Request.Form["DocRef"];
                    EndorsementNo = Request.Form["EndorsementNo"];
                    MasterRef = Request.Form["MasterRef"];
                }


                // Member_name joins three name parts with spaces, each passed through DBSyntax.NVL
                // with '' as the fallback. The title CASE maps only '1' and '2' to salutations and
                // yields null for any other code. Only correspondence addresses are used, and
                // ENTRY_TYPE selects 'PY' when PAYER_SAME_TAG is 'N' and 'CL' otherwise. DISTINCT
                // collapses duplicate rows produced by the left joins.
                var strQuery = @"SELECT DISTINCT
                b.address_description AS address_1,
                  " + DBSyntax.NVL + @"(d.name1,'')
                                ||' '
                                ||" + DBSyntax.NVL + @"(d.middle_name1,'')
                                ||' '
                                ||" + DBSyntax.NVL + @"(d.last_name1,'') AS Member_name,
                a.master_ref_no                   Membership_number,
                e.phone1                          phone,
                e.mobile_phone                    mobile,

                CASE f.title
                                WHEN '1' THEN 'Mr. '
                                WHEN '2' THEN 'Mrs. '
                END datacolumn2,
                CTY.CITY_NAME City
                FROM            il_doc_header_t a
                LEFT JOIN       il_doc_address_t b
                ON              b.org_id =a.org_id
                AND             b.branch_id = a.branch_id
                AND             b.main_product_code = a.main_product_code
                AND             b.sub_product_code =a.sub_product_code
                AND             b.takaful_type = a.takaful_type
                AND             b.document_type =a.document_type
                AND             a.document_no=b.document_no
                LEFT JOIN       glas_sub_product_setup_t c
                ON              a.org_id=c.org_id
                AND             a.main_product_code=c.main_product_code
                AND             a.sub_product_code=c.sub_product_code
                LEFT JOIN       tk_illustrationhd_pos d
                on d.org_id =a.org_id
                 and CASE WHEN A.DOCUMENT_TYPE = 'Q' THEN a.base_doc_no ELSE ILLUSTRATION_REF_NO END =d.DOC_REFERENCE_NO 
                LEFT JOIN       il_doc_contact_t e
                ON              e.org_id = a.org_id
                AND             e.branch_id = a.branch_id
                AND             e.main_product_code = a.main_product_code
                AND             e.sub_product_code =a.sub_product_code
                AND             e.takaful_type = a.takaful_type
                AND             e.document_type =a.document_type
                AND             e.document_no=a.document_no
                AND 		e.CLIENT_CODE = a.CLIENT_CODE 
                LEFT JOIN       il_doc_client_pers_info_t f
                ON              f.org_id =a.org_id
                AND             f.branch_id = a.branch_id
                AND             f.main_product_code = a.main_product_code
                AND             f.sub_product_code =a.sub_product_code
                AND             f.takaful_type = a.takaful_type
                AND             f.document_type =a.document_type
                AND             f.document_no=b.document_no
                LEFT JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE =B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)
                WHERE a.ORG_ID='" + SqlText(OrgId) + "'  and a.ISSUE_COUNT='" + SqlText(IC) + "' AND A.APPLICATION_ID='" + SqlText(AppId) + "' AND A.MASTER_REF_NO='" + SqlText(MasterRef) + @"' AND A.ENDORSEMENT_NO='" + SqlText(EndorsementNo) + "' AND A.BRANCH_ID='" + SqlText(BusUnitCode) + "' and A.DOC_REFERENCE_NO='" + SqlText(DocRef) + @"'  and b.CORRESPONDENCE_TAG='Y' AND b.ENTRY_TYPE = case when a.PAYER_SAME_TAG='N' then 'PY' else 'CL' end  ";
                
                // The whole letter is driven by this single table; no other data source is added.
                DataTable dtTable = DB.ExecuteQuery(strQuery);
                // The name given here is the data set name the report layout is bound to, so the
                // two must stay identical.
                DataSources.Add(ReportHelper.GetDataSet(dtTable, "PolicyAdminLetter"));

                // Preparing report
                RdlcReportModel Reportmodel = new RdlcReportModel();
                // MapPath resolves the path relative to this page's folder, so the layout file
                // sits beside the page.
                Reportmodel.ReportPath = Server.MapPath(@"../ApologyLetter/ApologyLetter.rdlc");
                Reportmodel.DataSources = DataSources;

                // Binds the collected data sources and the layout path to the viewer in one call;
                // the model must be fully filled before this point.
                ReportHelper.PrepareReport(Reportmodel, this.ReportViewer1);

            }
            catch (Exception ex)
            {
                // Failures are both logged and rendered into the response through
                // ReportHelper.WriteError, rather than leaving an empty viewer.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Web Forms populates this field from the markup control with the matching ID.
        /// </summary>
        protected HtmlForm form1;

        /// <summary>
        /// The viewer that ReportHelper.PrepareReport fills; its ID in the markup must match this
        /// field name.
        /// </summary>
        protected ReportViewer ReportViewer1;
    }
}
