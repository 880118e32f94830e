/*
 * Builds the illness requirement letter for one claim on the page's first load. PrepareReport
 * takes the organization id and claim reference from the posted form and runs three SQL queries
 * through DB.ExecuteQuery. Those queries supply the letter header, the list of outstanding
 * documents and the organization details. Each table is added as a named data source, and the
 * organization table, after ReportsService.SetImagePath, also yields the logo parameter.
 * Everything is gathered in an RdlcReportModel that ReportHelper.PrepareReport binds to
 * ReportViewer1. Failures are logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.Reports;

namespace FenleRex.WelneLix.Reports.IllnessRequrimentLetter
{
    public partial class IllnessRequrimentLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Skipped on postbacks, so paging or other viewer round trips reuse the bound report
            // instead of querying again.
            if (!this.Page.IsPostBack)
            {
                this.PrepareReport();

            }
        }

        [Obsolete]
        private void PrepareReport()

        {
            try

            {
                // A missing form field makes the indexer return null and ToString throw, which
                // lands in the catch block with no report rendered.
                string OrgId = Request.Form["OrgId"].ToString();
                string ClaimRefernceNo = Request.Form["ClaimRefernceNo"].ToString();
                string AppId = Request.Form["AppId"].ToString();
                List<ReportDataSource> ReportDataSources = new List<ReportDataSource>();
                RdlcReportModel ZealRdlcGeneric = new RdlcReportModel();

                // Gives the letter header, with the per-row requirement aliased Requirementss. The
                // policy header is taken at its latest endorsement that holds the claimed insured
                // item, using record type O for endorsement 0 and P otherwise. That header's cover
                // period must include the event date. Salutation codes 1 to 6 map to titles, and
                // anything else, including no contact person, gives 'Unknown'. The i.item_no
                // filter drops rows where the insured item was not found.
                string RequirementLetter = @"select cit.CLAIM_REFERENCE_NO ClaimNumber,
                                                              cit.POLICY_NO PolicyNumber,cs.CLIENT_DESC AS participate,
    CASE
    WHEN C.STATUS = 'P' OR C.STATUS IS NULL THEN D.REQUIRED_DOCUMENT
        ELSE NULL
    END AS Requirementss,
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
		    
                LEFT JOIN TK_CLAIM_REQ_DOCUMENTS_T C ON cit.ORG_ID=C.ORG_ID AND cit.BRANCH_ID=C.BRANCH_ID AND cit.SUB_PRODUCT_CODE=C.SUB_PRODUCT_CODE AND cit.APPLICATION_ID=C.APPLICATION_ID AND cit.CLAIM_NO=C.CLAIM_NO
                LEFT JOIN LT_DOCUMENT_REQUIREMENT_MAP_T D ON C.ORG_ID=D.ORG_ID AND C.ATTACHMENT_CODE=D.DOC_REQUIREMENT_CODE AND D.LOSS_TYPE_CODE=cit.LOSS_TYPE
              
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
                WHERE cit.CLAIM_REFERENCE_NO='" + ClaimRefernceNo.Replace("'", "''") + @"' AND  i.item_no IS NOT NULL";


                // Rows repeat the header once per joined document, e.g. two pending requirements
                // give two identical header rows differing only in Requirementss.
                DataTable dtRequirementLetter = DB.ExecuteQuery(RequirementLetter);
                ReportDataSources.Add(ReportHelper.GetDataSet(dtRequirementLetter, "RequirementLetter"));


                // Returns only requirements with status P or null and removes each 'amp;' so
                // '&amp;' becomes '&'. It joins on claim year and application id too, which the
                // header query does not. When the claim has no document rows at all, the outer
                // join still yields one row with a null requirement.
                string RequirementletterDocs = @" SELECT 
   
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


                     WHERE cit.CLAIM_REFERENCE_NO ='" + ClaimRefernceNo.Replace("'", "''") + @"'
                        AND (C.STATUS = 'P' OR C.STATUS IS NULL)";

                DataTable dtRequirementletterDocs = DB.ExecuteQuery(RequirementletterDocs);
                ReportDataSources.Add(ReportHelper.GetDataSet(dtRequirementletterDocs, "RequirementletterDocs"));


                // Doubling single quotes keeps the org id inside the literal; an id of O'1 is sent
                // as 'O''1'.
                string OrganizationDt = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId.Replace("'", "''") + "'";

                DataTable dtOrgSetUpT = DB.ExecuteQuery(OrganizationDt);
                ReportDataSources.Add(ReportHelper.GetDataSet(dtOrgSetUpT, "OrgDataSet"));
                // The query selects no ImageData column, so the parameter below depends on the
                // table after this call.
                ReportsService.SetImagePath(dtOrgSetUpT);

                List<ReportParameter> ReportParameters = new List<ReportParameter>();
                // Reads the first organization row only; an unknown org id leaves the table empty
                // and Rows[0] throws into the catch block.
                ReportParameters.Add(new ReportParameter("ImagePath",dtOrgSetUpT.Rows[0]["ImageData"].ToString()));

                // Resolved relative to this page's folder, so the page and its .rdlc must stay in
                // the same directory layout.
                ZealRdlcGeneric.ReportPath = Server.MapPath("../IllnessRequrimentLetter/IllnessRequrimentLetter.rdlc");
                ZealRdlcGeneric.DataSources = ReportDataSources;
                ZealRdlcGeneric.ReportParameters = ReportParameters.ToArray();
        

                // Must come after the model's path, data sources and parameters are set, as the
                // helper gets the model in one call.
                ReportHelper.PrepareReport(ZealRdlcGeneric, this.ReportViewer1, null);

            }

            catch (Exception ex)

            {
                // Logs the error, then writes it to the response so the user sees it instead of
                // the letter.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
