/*
 * Builds an appointment letter for a claim as an RDLC report shown in ReportViewer1. On the first
 * request PrepareReport reads the organisation id and claim reference from the posted form, runs
 * one query for the letter details and one for the organisation header, and adds each table as a
 * named data source. The organisation table then goes through ReportsService.SetImagePath before
 * its first row supplies the ImagePath report parameter. Any failure along the way is logged and
 * written to the response instead of the report.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.CaseAppointmentLetter
{
    public partial class CaseAppointmentLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the initial request. Postbacks skip PrepareReport and
            // leave the viewer as it was set up then.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // long.Parse accepts only integer text, so a value such as "12abc" throws and ends
                // in the catch block. The parsed number is turned back into text for the SQL
                // below. A missing form field gives null here, and the call on it also ends in the
                // catch.
                string orgId = long.Parse(Request.Form["OrgId"].ToString()).ToString();
                string claimRefNo = Request.Form["ClaimRefernceNo"].ToString();
                string application = Request.Form["AppId"].ToString();

                List<ReportDataSource> ListDataSources = new List<ReportDataSource>();
                RdlcReportModel model = new RdlcReportModel();

                // Every join hangs off the claim intimation row chosen by reference number. All
                // joins are left outer, so that row still appears, with nulls, when no
                // investigator, reimbursement or address exists. The policy header must have
                // record type 'O' for endorsement 0 and 'P' otherwise, and the event date (time
                // dropped by TRUNC) must fall between its commencement and expiry dates. Several
                // investigator, tariff or reimbursement rows for one claim each multiply the
                // output rows. Single quotes in the reference are doubled so the value stays
                // inside the quoted literal, e.g. O'BRIEN becomes O''BRIEN.
                string queryRequirementLetterData = @"SELECT
			                      tst.CONTACT_PERSON AS Name,
				                  tst.DESIGNATION AS designation,
				                  GSP.SP_DESC AS service_provider,
			                      addr.ADDRESS1 AS address_1,
				                  addr.ADDRESS2 AS address_2,
				                  city.CITY_NAME AS city,
			                      addr.MOBILE_PHONE AS mobile_no,
				                  addr.EMAIL AS Email_Address,
				                  cit.CLAIM_REFERENCE_NO AS CLAIM_No,
				                  abc.CLAIM_AMOUNT AS Claim_Amount,
				                  abc.APPROVE_AMOUNT AS Approve_Amount,
				                  abc.PAYEE_NAME AS payee_name
				    
                         FROM TK_CLAIM_INTIMATION_T cit
							
					   LEFT OUTER JOIN TK_DOC_HEADER_T A
							
							    ON A.ORG_ID=cit.ORG_ID 
							    AND A.BRANCH_ID=cit.BRANCH_ID 
							    AND A.SUB_PRODUCT_CODE=cit.SUB_PRODUCT_CODE 
							    AND A.MASTER_REF_NO=cit.POLICY_NO 
							    AND A.ENDORSEMENT_NO=cit.ENDORSEMENT_NO 
							    AND A.APPLICATION_ID=cit.APPLICATION_ID
							    AND A.RECORD_TYPE = CASE WHEN A.endorsement_no=0 THEN 'O' ELSE 'P' END 
							    AND TRUNC(cit.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)

						
						LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON 
						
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
                           and i.ITEM_NO=cit.INSURED_ID)
				LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T cs on (a.ORG_ID = cs.ORG_ID AND a.PPS_PARTY_CODE = cs.CLIENT_CODE and CIT.POLICY_HOLDER= cs.CLIENT_CODE)
				LEFT OUTER JOIN  GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = cs.ORG_ID 	AND e.CLIENT_CODE = cs.CLIENT_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)	    
							    
							    
							    
						LEFT OUTER JOIN tk_claim_investigator_t tki ON

                                            tki.ORG_ID=cit.ORG_ID 
                                        and tki.application_id=cit.application_id
                                        AND tki.BRANCH_ID=cit.BRANCH_ID 
                                        AND tki.SUB_PRODUCT_CODE=cit.SUB_PRODUCT_CODE 
                                        AND tki.CLAIM_NO=cit.CLAIM_NO
                                       -- and tki.benefit_code=DCS.benefit_code
								  
					    LEFT OUTER JOIN  GLAS_SERVICE_PROVIDER_T GSP ON

                                    tki.ORG_ID=GSP.ORG_ID 
                                and tki.INVESTIGATOR_CODE=GSP.SP_CODE
				
                      LEFT OUTER JOIN TK_INVEST_Reimbursement_T abc ON 
				      
				     			     abc.ORG_ID = cit.ORG_ID
								AND abc.BRANCH_ID = cit.BRANCH_ID
								AND abc.SUB_PRODUCT_CODE = cit.SUB_PRODUCT_CODE
								AND abc.CLAIM_NO = cit.CLAIM_NO

							    
						LEFT OUTER JOIN  ENTITY_ADDRESS_T addr ON 
						
						                    addr.entity_type='SRVPRV'
						                AND addr.ORG_ID = GSP.org_id 
						                AND addr.ENTITY_CODE = GSP.Sp_Code
						                
						LEFT OUTER JOIN  TARIFF_SETUP_T TST ON 
						
						               
						   tst.ORG_ID = gsp.ORG_ID 
						  AND tst.sp_code = GSP.Sp_Code
    
					LEFT OUTER JOIN  COUNTRY_city_t city ON
					      
					                    city.COUNTRY_CODE = addr.COUNTRY_CODE 
						            AND city.STATE_CODE =  addr.STATE_CODE 
						            AND city.CITY_CODE =  addr.CITY_CODE

                where cit.CLAIM_REFERENCE_NO='" + claimRefNo.Replace("'", "''") + @"' ";


                DataTable tableApprovedLetterData = DB.ExecuteQuery(queryRequirementLetterData);
                // The name passed here is the dataset name the report definition binds this table
                // to.
                ListDataSources.Add(ReportHelper.GetDataSet(tableApprovedLetterData, "RequirementLetter"));

                string queryOrgData = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + orgId;
                DataTable tableOrgData = DB.ExecuteQuery(queryOrgData);
                ListDataSources.Add(ReportHelper.GetDataSet(tableOrgData, "OrgDataSet"));
                // SetImagePath must run before the next line, because the organisation query does
                // not itself return an ImageData column.
                ReportsService.SetImagePath(tableOrgData);

                List<ReportParameter> paramList = new List<ReportParameter>();
                // Only the first row is read. An organisation id with no row makes Rows[0] throw,
                // and the catch turns that into an error response.
                paramList.Add(new ReportParameter("ImagePath", tableOrgData.Rows[0]["ImageData"].ToString()));

                // The relative path is resolved from this page's folder to the report definition
                // file.
                model.ReportPath = Server.MapPath("../CaseAppointmentLetter/CaseAppointmentLetter.rdlc");
                model.DataSources = ListDataSources;
                model.ReportParameters = paramList.ToArray();

                ReportHelper.PrepareReport(model, this.ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged first and then reported to the caller through the response.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }


    }
}
