/*
 * Builds the claim requirement letter on the first request from three queries: claim and member
 * details for the posted claim reference number, the claim's pending required documents, and the
 * setup row for the posted organization id. Each table becomes a named report data source, and the
 * organization table supplies the logo path for the ImagePath parameter. Path, sources and
 * parameters go into one model that ReportHelper.PrepareReport applies to the viewer; any failure
 * is logged and written to the response instead.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.RequirementLetter
{
    public partial class RequirementLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            { PrepareReport(); }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // A missing OrgId, ClaimRefernceNo or AppId field makes the indexer return null,
                // so ToString throws and control goes to the catch block.
                string orgID = Request.Form["OrgId"].ToString();
                // Single quotes in this value are doubled wherever it is spliced into the queries,
                // so AB'12 becomes AB''12 and stays inside the SQL string literal.
                string REFNo = Request.Form["ClaimRefernceNo"].ToString();
                string AppId = Request.Form["AppId"].ToString();    
                
                List<ReportDataSource> reportDataSourcesList = new List<ReportDataSource>();
                var specificParameters = new Models.Reports.RdlcReportModel();
                // The joins to the requirement tables repeat each claim row once per requirement
                // document. The header used is the one with the highest endorsement number held
                // for the claimed insured item, record type O at endorsement 0 and P otherwise,
                // and cover dates that include the event day. TITLE_NAME 1 to 6 map to honorifics
                // and anything else to Unknown, so 2 gives 'Mrs. '. With first name 'ali' and last
                // name 'RAZA', MembersName is 'Ali Raza'. The final filter drops rows with no
                // matched insured item.
                var claimData = @"select cit.CLAIM_REFERENCE_NO ClaimNumber,

     CASE 
                        WHEN e.TITLE_NAME = 1 THEN 'Mr. '
                        WHEN e.TITLE_NAME = 2 THEN 'Mrs. '
                        WHEN e.TITLE_NAME = 3 THEN 'Ms. '
                        WHEN e.TITLE_NAME = 4 THEN 'Dr. '
                        WHEN e.TITLE_NAME = 5 THEN 'Pr. '
                        WHEN e.TITLE_NAME = 6 THEN 'Eng. '
                        ELSE 'Unknown'
                      END AS TITLE,
cit.POLICY_NO PolicyNumber,cs.CLIENT_DESC AS participate,
    CASE
    WHEN C.STATUS = 'P' OR C.STATUS IS NULL THEN D.REQUIRED_DOCUMENT
        ELSE NULL
    END AS Requirements,initcap(" + DBSyntax.NVL + @"(i.FIRST_NAME, '-'))||' '||initcap(" + DBSyntax.NVL + @"(i.LAST_NAME, '')) MembersName, i.item_no CertificateID," + DBSyntax.NVL + @"(i.CNIC_NO, '-') CnicNo,i.PERSONAL_ID EmployeeID,
                " + DBSyntax.NVL + @"(e.contact_name, '-') ParticipantName," + DBSyntax.NVL + @"(e.designation, '-') designation," + DBSyntax.NVL + @"(ea.address1, '-') || ' ' || " + DBSyntax.NVL + @"(ea.address2, '-') Address," + DBSyntax.NVL + @"(t.city_name, '-') City,e.MOBILE_NO ContactNumber
                                    FROM TK_CLAIM_INTIMATION_T cit
                
                                LEFT OUTER JOIN TK_DOC_HEADER_T A ON
    
			                cit.org_id = A.org_id
						    and cit.branch_id = A.branch_id
						    and cit.sub_product_code = A.sub_product_code
						    and cit.policy_no = A.master_ref_no
			    	    	and A.record_type = case when A.endorsement_no = 0 then 'O' else 'P' end
						    and A.endorsement_no=(select max(H.endorsement_no) from glas_doc_insured_items_t H where A.org_id=H.org_id AND A.BRANCH_ID=H.BRANCH_ID 
						    AND A.PRODUCT_CODE=H.PRODUCT_CODE AND A.SUB_PRODUCT_CODE=H.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE=H.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=H.DOCUMENT_TYPE 
						    AND A.DOCUMENT_NO=H.DOCUMENT_NO AND A.RECORD_TYPE=H.RECORD_TYPE AND A.DOCUMENT_YEAR=H.DOCUMENT_YEAR AND A.ISSUE_COUNT=H.ISSUE_COUNT AND A.APPLICATION_ID=H.APPLICATION_ID 
                            and cit.INSURED_ID=H.ITEM_NO)
						    AND TRUNC(cit.EVENT_DATE) BETWEEN TRUNC(A.gdh_comm_date) AND TRUNC(A.gdh_expiry_date)

		    LEFT JOIN TK_CLAIM_REQ_DOCUMENTS_T C ON cit.org_id=C.ORG_ID AND cit.BRANCH_ID=C.BRANCH_ID AND cit.SUB_PRODUCT_CODE=C.SUB_PRODUCT_CODE AND cit.APPLICATION_ID=C.APPLICATION_ID AND cit.CLAIM_NO=C.CLAIM_NO
                LEFT JOIN LT_DOCUMENT_REQUIREMENT_MAP_T D ON C.org_id=D.org_id and C.ATTACHMENT_CODE=D.DOC_REQUIREMENT_CODE AND D.LOSS_TYPE_CODE=cit.LOSS_TYPE
                LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.org_id = i.org_id and a.branch_id = i.branch_id and a.product_code = i.product_code and
                                a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
                                and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id and i.item_no=cit.INSURED_ID)
				LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T cs on (a.org_id = cs.org_id AND a.pps_party_code = cs.client_code and CIT.POLICY_HOLDER= cs.client_code)
				LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.org_id = cs.org_id 	AND e.client_code = cs.client_code AND e.bus_unit_code = i.item_branch_id)
				LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.bus_unit_code = ea.entity_code AND ea.entity_type = 'CLTBR')
				LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.state_code = ea.state_code)
	            LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.state_code = s.state_code AND t.city_code = ea.city_code)
	            LEFT OUTER JOIN COUNTRY con ON (con.country_code = ea.country_code)
                WHERE cit.CLAIM_REFERENCE_NO='" + REFNo.Replace("'", "''") + "' AND  i.item_no IS NOT NULL";

                // Lists requirement documents with status P or null, also matching claim year and
                // application id, and strips 'amp;' so '&amp;' reads '&'. A claim with no
                // requirement rows still yields one row with a null Requirements value, because
                // the unmatched join leaves C.STATUS null.
                var requirementDocs = @" SELECT 
   
                        CASE
                        WHEN C.STATUS = 'P' OR C.STATUS IS NULL THEN REGEXP_REPLACE(D.REQUIRED_DOCUMENT,'amp;', '')
                        ELSE NULL
                        END AS Requirements
                        
                        FROM TK_CLAIM_INTIMATION_T cit
    
                        LEFT JOIN TK_CLAIM_REQ_DOCUMENTS_T  C ON 
                
                              cit.ORG_ID= C.ORG_ID 
                          AND cit.BRANCH_ID= C.BRANCH_ID 
                          AND cit.SUB_PRODUCT_CODE= C.SUB_PRODUCT_CODE 
                          AND cit.APPLICATION_ID= C.APPLICATION_ID 
                          AND cit.CLAIM_NO= C.CLAIM_NO
                          AND cit.CLAIM_YEAR = C.CLAIM_YEAR
                          
                LEFT JOIN LT_DOCUMENT_REQUIREMENT_MAP_T D ON 
                
                            C.ORG_ID=D.ORG_ID 
                        AND C.ATTACHMENT_CODE=D.DOC_REQUIREMENT_CODE 
                        AND D.LOSS_TYPE_CODE=cit.LOSS_TYPE
                        AND C.APPLICATION_ID=D.APPLICATION_ID


                     WHERE cit.CLAIM_REFERENCE_NO ='" + REFNo.Replace("'", "''") + @"'
                        AND (C.STATUS = 'P' OR C.STATUS IS NULL)";

                // long.Parse makes a non-numeric OrgId throw before any query runs.
                string orgDataSet = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + long.Parse(orgID);

                // Each table is added under a fixed data source name even when it has no rows;
                // only the organization table is read directly, so only it can stop the report by
                // being empty.
                var ClaimData = DB.ExecuteQuery(claimData);
                reportDataSourcesList.Add(ReportHelper.GetDataSet(ClaimData, "RequirementLetter"));

                DataTable reqDocsData = DB.ExecuteQuery(requirementDocs);
                reportDataSourcesList.Add(ReportHelper.GetDataSet(reqDocsData, "RequirementletterDocs"));

                DataTable orgDatTable = DB.ExecuteQuery(orgDataSet);
                reportDataSourcesList.Add(ReportHelper.GetDataSet(orgDatTable, "OrgDataSet"));

                // The SELECT has no ImageData column, so the read below relies on SetImagePath
                // running first on this same table, and an organization id with no setup row makes
                // Rows[0] throw.
                ReportsService.SetImagePath(orgDatTable);
              
                List<ReportParameter> parameterList = new List<ReportParameter>();
                parameterList.Add(new ReportParameter("ImagePath", orgDatTable.Rows[0]["ImageData"].ToString()));                
                // MapPath resolves the relative path against this page's folder, giving the
                // physical RDLC file.
                specificParameters.ReportPath = Server.MapPath("../RequirementLetter/RequirementLetter.rdlc");
                specificParameters.DataSources = reportDataSourcesList;
                specificParameters.ReportParameters = parameterList.ToArray();
                ReportHelper.PrepareReport(specificParameters, ReportViewer1);                
            }
            catch (Exception ex)
            {
                // Every failure above, from a missing form field to a database error, is logged
                // first and then passed with the response to ReportHelper.WriteError.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }    
       

}
    }
