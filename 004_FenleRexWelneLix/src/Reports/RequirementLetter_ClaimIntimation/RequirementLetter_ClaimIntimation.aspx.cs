/*
 * Builds the claim intimation requirement letter on the first request. It runs a distinct
 * claim-and-member query for the posted claim reference number, a query for the claim's pending
 * required documents, and an organization setup query for the posted organization id. Each result
 * becomes a named report data source, and the organization table also provides the ImagePath
 * parameter. The model goes to ReportHelper.PrepareReport with the viewer, and any exception is
 * logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.RequirementLetter_ClaimIntimation
{
    public partial class RequirementLetter_ClaimIntimation : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks to the page skip building the report again; only the first request does
            // it.
            if (!Page.IsPostBack)
            { PrepareReport(); }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // A field missing from the posted form gives a null from the indexer, so ToString
                // throws here and the catch block handles it.
                string orgID = Request.Form["OrgId"].ToString();
                // Single quotes in the claim reference are doubled where it is spliced into both
                // queries, so AB'12 becomes AB''12 inside the SQL literal.
                string REFNo = Request.Form["ClaimRefernceNo"].ToString();
                string AppId = Request.Form["AppId"].ToString();    
                
                List<ReportDataSource> reportDataSourcesList = new List<ReportDataSource>();
                var specificParameters = new Models.Reports.RdlcReportModel();
                // This query has no requirement-document joins and uses distinct, so it returns
                // one row per distinct set of claim, member and participant details. The header
                // used is the one with the highest endorsement number held for the claimed insured
                // item, record type O at endorsement 0 and P otherwise, and cover dates that
                // include the event day. TITLE_NAME 6 gives 'Eng. ' and unmapped codes give
                // Unknown. Address joins address1 and address2 with '-' for a missing part, so
                // null and 'Block 5' give '- Block 5'. Rows with no matched insured item are
                // dropped.
                var claimData = @"
                    select distinct cit.CLAIM_REFERENCE_NO ClaimNumber,
                    cit.POLICY_NO PolicyNumber,cs.CLIENT_DESC AS participate,
                    CASE 
                        WHEN e.TITLE_NAME = 1 THEN 'Mr. '
                        WHEN e.TITLE_NAME = 2 THEN 'Mrs. '
                        WHEN e.TITLE_NAME = 3 THEN 'Ms. '
                        WHEN e.TITLE_NAME = 4 THEN 'Dr. '
                        WHEN e.TITLE_NAME = 5 THEN 'Pr. '
                        WHEN e.TITLE_NAME = 6 THEN 'Eng. '
                        ELSE 'Unknown'
                      END AS TITLE,
                    initcap(nvl(i.FIRST_NAME, '-'))||' '||initcap(nvl(i.LAST_NAME, '')) MembersName, i.item_no CertificateID,nvl(i.CNIC_NO, '-') CnicNo,i.PERSONAL_ID EmployeeID,
                    nvl(e.contact_name, '-') ParticipantName,nvl(e.designation, '-') designation,nvl(ea.address1, '-') || ' ' || nvl(ea.address2, '-') Address,nvl(t.city_name, '-') City,e.MOBILE_NO ContactNumber
                
                    FROM TK_CLAIM_INTIMATION_T cit
                
                   LEFT OUTER JOIN TK_DOC_HEADER_T A ON
    
			                cit.ORG_ID = A.ORG_ID
					    AND cit.BRANCH_ID = A.BRANCH_ID
					    AND cit.sub_product_code = A.sub_product_code
					    AND cit.policy_no = A.MASTER_REF_NO
			    	    AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
					    and A.ENDORSEMENT_NO=(SELECT MAX(H.ENDORSEMENT_NO) FROM GLAS_DOC_INSURED_ITEMS_T H WHERE A.ORG_ID=H.ORG_ID AND A.BRANCH_ID=H.BRANCH_ID 
					    AND A.PRODUCT_CODE=H.PRODUCT_CODE AND A.SUB_PRODUCT_CODE=H.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE=H.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=H.DOCUMENT_TYPE 
					    AND A.DOCUMENT_NO=H.DOCUMENT_NO AND A.RECORD_TYPE=H.RECORD_TYPE AND A.DOCUMENT_YEAR=H.DOCUMENT_YEAR AND A.ISSUE_COUNT=H.ISSUE_COUNT AND A.APPLICATION_ID=H.APPLICATION_ID 
                        AND cit.INSURED_ID=H.ITEM_NO)
					    AND TRUNC(cit.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)
			    
                left outer join  GLAS_DOC_INSURED_ITEMS_T i ON            

                            (a.ORG_ID = i.ORG_ID 
                        and a.BRANCH_ID = i.BRANCH_ID 
                        and a.PRODUCT_CODE = i.product_code 
                        AND a.sub_product_code = i.sub_product_code 
                        and a.takaful_type = i.takaful_type 
                        and a.document_type = i.document_type 
                        and a.record_type = i.record_type
                        and a.document_no = i.document_no 
                        and a.document_year = i.document_year 
                        and a.issue_count = i.issue_count 
                        and a.endorsement_no = i.endorsement_no 
                        and a.application_id = i.application_id
                        and cit.INSURED_ID=i.ITEM_NO)
                      
				LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T cs on (a.ORG_ID = cs.ORG_ID AND a.PPS_PARTY_CODE = cs.CLIENT_CODE and CIT.POLICY_HOLDER= cs.CLIENT_CODE)
				LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = cs.ORG_ID 	AND e.CLIENT_CODE = cs.CLIENT_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)
				LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
				LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE)
	            LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.STATE_CODE = s.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE)
	            LEFT OUTER JOIN COUNTRY con ON (con.country_code = ea.country_code)
                WHERE cit.CLAIM_REFERENCE_NO='" + REFNo.Replace("'", "''") + "' AND  i.item_no IS NOT NULL";

                // Only requirements with status P or null are listed, with 'amp;' removed so
                // '&amp;' shows as '&'. A claim with no requirement rows still returns one row
                // with a null Requirements value, because the unmatched join leaves C.STATUS null.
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

                // A non-numeric OrgId makes long.Parse throw here, before any of the three queries
                // runs.
                string orgDataSet = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + long.Parse(orgID);

                // The three tables are added in order under fixed data source names; an empty
                // claim or requirements table is added as it is, with no check.
                var ClaimData = DB.ExecuteQuery(claimData);
                reportDataSourcesList.Add(ReportHelper.GetDataSet(ClaimData, "RequirementLetter"));

                DataTable reqDocsData = DB.ExecuteQuery(requirementDocs);
                reportDataSourcesList.Add(ReportHelper.GetDataSet(reqDocsData, "RequirementletterDocs"));
        
                DataTable orgDatTable = DB.ExecuteQuery(orgDataSet);
                reportDataSourcesList.Add(ReportHelper.GetDataSet(orgDatTable, "OrgDataSet"));

                // ImageData is not in the organization SELECT, so the parameter read below depends
                // on SetImagePath running first on this table, and an organization with no setup
                // row makes Rows[0] throw.
                ReportsService.SetImagePath(orgDatTable);
              
                List<ReportParameter> parameterList = new List<ReportParameter>();
                parameterList.Add(new ReportParameter("ImagePath", orgDatTable.Rows[0]["ImageData"].ToString()));                
                // The relative path is resolved against this page's folder to reach the RDLC file
                // beside it.
                specificParameters.ReportPath = Server.MapPath("../RequirementLetter_ClaimIntimation/RequirementLetter_ClaimIntimation.rdlc");
                specificParameters.DataSources = reportDataSourcesList;
                specificParameters.ReportParameters = parameterList.ToArray();
                ReportHelper.PrepareReport(specificParameters, ReportViewer1);                
            }
            catch (Exception ex)
            {
                // Every exception from the form reads, parsing, queries or report setup ends here:
                // it is logged, then passed with the response to ReportHelper.WriteError.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }    
       

}
    }
