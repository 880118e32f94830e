/*
 * Builds a policy administration letter as an RDLC report. It runs one SQL query for the member's
 * correspondence address, name and contact details and a second for the organisation's header
 * details, then passes both tables and an image-path parameter to the report. PrepareReport reads
 * its keys from the query string or form and binds the result to ReportViewer1 on first load.
 * GetPolicyAdminLetter takes the same keys from a CommonParamsDataModel and returns the prepared
 * model without binding it. Both methods log any exception and write it to the response instead of
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using System.Data;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Reports.PolicyAdminLetter
{
    public partial class PolicyAdminLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request, so postbacks raised by the viewer's
            // own controls do not run the queries again.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, and string concatenation then adds nothing, leaving an
        /// empty '' literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataList = new List<ReportDataSource>();
                // Subject keeps its "Y" default only when the request has neither query-string nor
                // form values. Otherwise it takes whatever IncludeSubject holds, which may be
                // null.
                string OrgId = string.Empty, BranchID = string.Empty, ApplicationId = string.Empty, IssueCount = string.Empty,
                    DocRefNo = string.Empty, EndorsementNo = string.Empty, MasterRefNo = string.Empty, Reason = string.Empty, Request = string.Empty, Subject = "Y";

                // The query string takes precedence: if it has any key at all, form fields are
                // ignored, and any wanted key missing from the query string stays null.
                if (Page.Request.QueryString.Count != 0)
                {
                    OrgId = Page.Request.QueryString["OrgId"];
                    BranchID = Page.Request.QueryString["BranchID"];
                    ApplicationId = Page.Request.QueryString["APPLICATION_ID"];
                    IssueCount = Page.Request.QueryString["ISSUE_COUNT"];
                    DocRefNo = Page.Request.QueryString["DocRef"];
                    EndorsementNo = Page.Request.QueryString["EndorsementNo"];
                    MasterRefNo = Page.Request.QueryString["MasterRef"];
                    Reason = Page.Request.QueryString["ar"];
                    Request = Page.Request.QueryString["aq"];
                    Subject = Page.Request.QueryString["IncludeSubject"];
                }
                else if (Page.Request.Form.Count != 0)
                {
                    OrgId = Page.Request.Form["OrgId"];
                    BranchID = Page.Request.Form["BranchID"];
                    ApplicationId = Page.Request.Form["APPLICATION_ID"];
                    IssueCount = Page.Request.Form["ISSUE_COUNT"];
                    DocRefNo = Page.Request.Form["DocRef"];
                    EndorsementNo = Page.Request.Form["EndorsementNo"];
                    MasterRefNo = Page.Request.Form["MasterRef"];
                    Reason = Page.Request.Form["ar"];
                    Request = Page.Request.Form["aq"];
                    Subject = Page.Request.Form["IncludeSubject"];
                }

                // A blank reason or request becomes "-" so the letter shows a placeholder. Only
                // this method applies that default; GetPolicyAdminLetter does not.
                if (string.IsNullOrEmpty(Reason))
                    Reason = "-";

                if (string.IsNullOrEmpty(Request))
                    Request = "-";
                
                // The member name is the first, middle and last names joined by single spaces,
                // each wrapped in DBSyntax.NVL with an empty fallback.
                StringBuilder _strQry = new StringBuilder(" SELECT DISTINCT b.address_description AS address_1, " 
                    + DBSyntax.NVL + "(d.name1,'') ||' '||" + DBSyntax.NVL + "(d.middle_name1,'')||' '||" + DBSyntax.NVL + "(d.last_name1,'') AS Member_name,");
                    // A title code of '1' gives 'Mr. ' and '2' gives 'Mrs. '; any other code
                    // leaves DataColumn2 null.
                    _strQry.Append(" a.master_ref_no Membership_number,e.phone1 phone,e.mobile_phone mobile,CASE f.title WHEN '1' THEN 'Mr. ' WHEN '2' THEN 'Mrs. ' END DataColumn2,");
                   // The request text is a template in which every "ref_no" is replaced by the
                   // document reference before quoting, so "Confirm ref_no" with DocRef D100
                   // becomes "Confirm D100". Reason, request and subject come back as the same
                   // constant columns on every row.
                   _strQry.Append(" CTY.CITY_NAME City,'" + SqlText(Reason) + "' as Letter_Reason,'" + SqlText(Request.Replace("ref_no", DocRefNo)) + "' as Letter_Request, '" + SqlText(Subject) + "' as IncludeSubject FROM il_doc_header_t a");
                   _strQry.Append(" LEFT JOIN il_doc_address_t b ON b.org_id =a.org_id AND b.branch_id = a.branch_id AND b.main_product_code = a.main_product_code AND b.sub_product_code =a.sub_product_code AND b.takaful_type = a.takaful_type AND b.document_type =a.document_type AND a.document_no=b.document_no");
                   _strQry.Append(" LEFT JOIN glas_sub_product_setup_t c ON a.org_id=c.org_id AND a.main_product_code=c.main_product_code AND a.sub_product_code=c.sub_product_code");
                   // For documents of type 'Q' the illustration row is matched through
                   // base_doc_no; for all other types it is matched through ILLUSTRATION_REF_NO.
                   _strQry.Append(" LEFT JOIN tk_illustrationhd_pos d on d.org_id =a.org_id and CASE WHEN A.DOCUMENT_TYPE = 'Q' THEN a.base_doc_no ELSE ILLUSTRATION_REF_NO END =d.DOC_REFERENCE_NO ");
                   _strQry.Append(" LEFT JOIN il_doc_contact_t e ON e.org_id = a.org_id AND e.branch_id = a.branch_id AND e.main_product_code = a.main_product_code AND e.sub_product_code =a.sub_product_code AND e.takaful_type = a.takaful_type AND e.document_type =a.document_type AND e.document_no=a.document_no AND e.CLIENT_CODE = a.CLIENT_CODE");
                   _strQry.Append(" LEFT JOIN  il_doc_client_pers_info_t f ON f.org_id =a.org_id AND f.branch_id = a.branch_id AND f.main_product_code = a.main_product_code AND f.sub_product_code =a.sub_product_code AND f.takaful_type = a.takaful_type AND f.document_type =a.document_type AND f.document_no=b.document_no ");
                   _strQry.Append(" LEFT JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE =B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
                // Only correspondence addresses are kept. Of those, the query picks the payer
                // address ('PY') when PAYER_SAME_TAG is 'N' and the client address ('CL')
                // otherwise. All seven document keys must match, and DISTINCT drops rows the joins
                // repeat.
                _strQry.Append(" WHERE a.ORG_ID='" + SqlText(OrgId) + "'  and a.ISSUE_COUNT='" + SqlText(IssueCount) + "' AND A.APPLICATION_ID='" + SqlText(ApplicationId) + "' AND A.MASTER_REF_NO='" + SqlText(MasterRefNo) + "' AND A.ENDORSEMENT_NO='" + SqlText(EndorsementNo) + "' AND A.BRANCH_ID='" + SqlText(BranchID) + "' and A.DOC_REFERENCE_NO='" + SqlText(DocRefNo) + "'  and b.CORRESPONDENCE_TAG='Y' AND b.ENTRY_TYPE = case when a.PAYER_SAME_TAG='N' then 'PY' else 'CL' end  ");

                DataTable LetterDT = DB.ExecuteQuery(_strQry.ToString());
                // ReportViewer matches data sources to report datasets by name, so these names
                // must equal the datasets declared in the .rdlc file.
                dataList.Add(ReportHelper.GetDataSet(LetterDT, "PolicyAdminLetter"));

                StringBuilder _strOrgQry = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                _strOrgQry.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + SqlText(OrgId) + "'");
                DataTable OrgDT = DB.ExecuteQuery(_strOrgQry.ToString());
                dataList.Add(ReportHelper.GetDataSet(OrgDT, "OrgDataSet"));

                // SetImagePath runs on the organisation table before its ImageData column is read
                // for the report parameter.
                ReportsService.SetImagePath(OrgDT);

                List<ReportParameter> reportParams = new List<ReportParameter>();
                // Only the first organisation row is used. If the org query returns no rows,
                // Rows[0] throws and the catch block reports the error.
                reportParams.Add(new ReportParameter("ImagePath", OrgDT.Rows[0]["ImageData"].ToString()));

                RdlcReportModel DataModel = new RdlcReportModel();
                // The relative path resolves against this page's folder and leads back to the
                // .rdlc file that sits beside it.
                DataModel.ReportPath = Server.MapPath("../PolicyAdminLetter/PolicyAdminLetter.rdlc");
                DataModel.ReportParameters = reportParams.ToArray();
                DataModel.DataSources = dataList;
                ReportHelper.PrepareReport(DataModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // After a failure nothing is bound to ReportViewer1; the error text goes to the
                // response instead.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Runs the same two queries as PrepareReport, but takes its keys from DataModel and
        /// returns the filled model for the caller to bind rather than binding it here.
        /// </summary>
        public RdlcReportModel GetPolicyAdminLetter(CommonParamsDataModel DataModel)
        {
            RdlcReportModel ReportDataModel = new RdlcReportModel();
            try
            {
                List<ReportDataSource> dataList = new List<ReportDataSource>();

                StringBuilder _strQry = new StringBuilder(" SELECT DISTINCT b.address_description AS address_1, "
                    + DBSyntax.NVL + "(d.name1,'') ||' '||" + DBSyntax.NVL + "(d.middle_name1,'')||' '||" + DBSyntax.NVL + "(d.last_name1,'') AS Member_name,");
                _strQry.Append(" a.master_ref_no Membership_number,e.phone1 phone,e.mobile_phone mobile,CASE f.title WHEN '1' THEN 'Mr. ' WHEN '2' THEN 'Mrs. ' END DataColumn2,");
                // LetterRequest is used directly, so a null value throws and ends in the catch
                // block. Here the reason and subject get no "-" default.
                _strQry.Append(" CTY.CITY_NAME City,'" + SqlText(DataModel.LetterReason) + "' as Letter_Reason,'" + SqlText(DataModel.LetterRequest.Replace("ref_no", DataModel.RefNo)) + "' as Letter_Request, '" + SqlText(DataModel.Subject) + "' as IncludeSubject FROM il_doc_header_t a");
                _strQry.Append(" LEFT JOIN il_doc_address_t b ON b.org_id =a.org_id AND b.branch_id = a.branch_id AND b.main_product_code = a.main_product_code AND b.sub_product_code =a.sub_product_code AND b.takaful_type = a.takaful_type AND b.document_type =a.document_type AND a.document_no=b.document_no");
                _strQry.Append(" LEFT JOIN glas_sub_product_setup_t c ON a.org_id=c.org_id AND a.main_product_code=c.main_product_code AND a.sub_product_code=c.sub_product_code");
                _strQry.Append(" LEFT JOIN tk_illustrationhd_pos d on d.org_id =a.org_id and CASE WHEN A.DOCUMENT_TYPE = 'Q' THEN a.base_doc_no ELSE ILLUSTRATION_REF_NO END =d.DOC_REFERENCE_NO ");
                _strQry.Append(" LEFT JOIN il_doc_contact_t e ON e.org_id = a.org_id AND e.branch_id = a.branch_id AND e.main_product_code = a.main_product_code AND e.sub_product_code =a.sub_product_code AND e.takaful_type = a.takaful_type AND e.document_type =a.document_type AND e.document_no=a.document_no AND e.CLIENT_CODE = a.CLIENT_CODE");
                _strQry.Append(" LEFT JOIN  il_doc_client_pers_info_t f ON f.org_id =a.org_id AND f.branch_id = a.branch_id AND f.main_product_code = a.main_product_code AND f.sub_product_code =a.sub_product_code AND f.takaful_type = a.takaful_type AND f.document_type =a.document_type AND f.document_no=b.document_no ");
                _strQry.Append(" LEFT JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE =B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
                _strQry.Append(" WHERE a.ORG_ID='" + DataModel.OrgId.ToString() + "'  and a.ISSUE_COUNT='" + DataModel.IssueCount.ToString() + "' AND A.APPLICATION_ID='" + DataModel.ApplicationId.ToString() + "' AND A.MASTER_REF_NO='" + SqlText(DataModel.MasterRefNo) + "' AND A.ENDORSEMENT_NO='" + SqlText(DataModel.EndorsementNo) + "' AND A.BRANCH_ID='" + DataModel.BranchId.ToString() + "' and A.DOC_REFERENCE_NO='" + SqlText(DataModel.RefNo) + "'  and b.CORRESPONDENCE_TAG='Y' AND b.ENTRY_TYPE = case when a.PAYER_SAME_TAG='N' then 'PY' else 'CL' end  ");

                DataTable LetterDT = DB.ExecuteQuery(_strQry.ToString());
                dataList.Add(ReportHelper.GetDataSet(LetterDT, "PolicyAdminLetter"));

                StringBuilder _strOrgQry = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                _strOrgQry.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + DataModel.OrgId.ToString());
                DataTable OrgDT = DB.ExecuteQuery(_strOrgQry.ToString());
                dataList.Add(ReportHelper.GetDataSet(OrgDT, "OrgDataSet"));

                ReportsService.SetImagePath(OrgDT);

                List<ReportParameter> reportParams = new List<ReportParameter>();
                // As in PrepareReport, an empty organisation result makes Rows[0] throw before the
                // model's path and data sources are set.
                reportParams.Add(new ReportParameter("ImagePath", OrgDT.Rows[0]["ImageData"].ToString()));

                ReportDataModel.ReportParameters = reportParams.ToArray();
                ReportDataModel.ReportPath = Server.MapPath("../PolicyAdminLetter/PolicyAdminLetter.rdlc");
                ReportDataModel.DataSources = dataList;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
            // After an exception the model holds only what was set before it failed, which can
            // mean no parameters, path or data sources at all.
            return ReportDataModel;
        }
    }
}
