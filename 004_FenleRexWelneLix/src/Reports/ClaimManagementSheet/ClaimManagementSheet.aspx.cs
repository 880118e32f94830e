/*
 * Renders a claim case-management sheet for one claim. PrepareReport reads the organisation id and
 * claim reference from posted form fields. It queries the claim with its policy document, insured
 * member, panel hospital, ICD-10 cause and case-management comments, then queries the
 * organisation's header details. Both tables are added as named data sources, ImagePath is set
 * from the ImageData value prepared by ReportsService.SetImagePath, and ReportHelper.PrepareReport
 * loads ClaimManagementSheet.rdlc into ReportViewer1. Failures are logged and written to the
 * response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.ClaimManagementSheet
    {
        public class ClaimManagementSheet : Page
        {
            protected System.Web.UI.HtmlControls.HtmlForm form2;
            /// <summary>
            /// ASP.NET binds this field to the markup control with this ID. The report is rendered
            /// here.
            /// </summary>
            protected ReportViewer ReportViewer1;

            protected void Page_Load(object sender, EventArgs e)
            {
                // Postbacks from the viewer do not rerun the queries.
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
                    // A missing posted field makes ToString throw on null. The catch block reports
                    // it, so all three fields must be present.
                    string orgId = Request.Form["OrgId"].ToString();
                    string ClaimRefernceNo = Request.Form["ClaimRefernceNo"].ToString();
                    string app_id = Request.Form["AppId"].ToString();

                    // The claim source is added before the organisation source, following the
                    // order the queries run.
                    List<ReportDataSource> ds = new List<ReportDataSource>();
                    RdlcReportModel m = new RdlcReportModel();

                    //Data-Set
                    string sql1 = @"SELECT

                                                    ant.POLICY_NO,
                                                    ant.CLAIM_REFERENCE_NO AS claim_no,
                                                    NVL(TO_CHAR(i.DATE_OF_BIRTH, 'dd/Mon/yyyy'), '-') AS DateOfBirth,
                                                    i.FIRST_Name || ' ' || i.Last_Name AS Member_Name,
                                                    i.FATHER_NAME AS father_name,
                                                    ant.CAUSE_DETAIL AS TRIGGER_POINT_OF_THIS_CASE,
                                                    i.ITEM_NO AS identification_of_patient,
                                                    b.DESCRIPTION AS Proximate_Cause,
                                                    TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy') AS DATE_OF_VISIT,
                                                    TO_CHAR(ant.ADMISSION_DATE, 'dd/Mon/yyyy') AS admission_date,
                                                    TO_CHAR(ant.DISCHARGE_DATE, 'dd/Mon/yyyy') AS discharge_date,
                                                    ant.TOTAL_DAYS AS Expected_length_ofDays,
                                                    GSP.SP_DESC AS hospital_name,
                                                    TCCM.COMMENTS
           
                                                    FROM TK_CLAIM_INTIMATION_T ant
                        
                                                    LEFT OUTER JOIN  TK_DOC_HEADER_T A

                                                    ON A.ORG_ID = ant.ORG_ID 
                                                    AND A.BRANCH_ID = ant.BRANCH_ID 
                                                    AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE 
                                                    AND A.MASTER_REF_NO = ant.POLICY_NO 
                                                    AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO 
                                                    AND A.APPLICATION_ID = ant.APPLICATION_ID
                                                    AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
                                                    AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)        

                                                    LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
                         
                                                            A.ORG_ID = i.ORG_ID
                                                        AND A.BRANCH_ID = i.BRANCH_ID
                                                        AND A.PRODUCT_CODE = i.product_code
                                                        AND A.sub_product_code = i.sub_product_code
                                                        AND A.takaful_type = i.takaful_type
                                                        AND A.document_type = i.document_type
                                                        AND A.record_type = i.record_type
                                                        AND A.document_no = i.document_no
                                                        AND A.document_year = i.document_year
                                                        AND A.issue_count = i.issue_count
                                                        AND A.endorsement_no = i.endorsement_no
                                                        AND A.application_id = i.application_id
                                                        AND ant.INSURED_ID = i.ITEM_NO
                    
                                                    LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T GSP ON
                
                                                              ant.ORG_ID = GSP.ORG_ID
                                                        AND ANT.PANEL_HOSPITAL = GSP.SP_CODE
                                   
	                                            LEFT OUTER JOIN GLAS_ICD10_SETUP b ON

                                                            ant.ORG_ID = b.ORG_ID
                                                        AND ant.PROXIMATE_CAUSE = b.CODE
                  
	                                             LEFT OUTER JOIN  TK_CLAIM_CASE_MANAGEMENT_T TCCM ON
	
	                                                ant.ORG_ID = TCCM.ORG_ID
	                                            AND ant.BRANCH_ID = TCCM.BRANCH_ID
	                                            AND ant.SUB_PRODUCT_CODE = TCCM.SUB_PRODUCT_CODE
	                                            AND ant.APPLICATION_ID = TCCM.APPLICATION_ID
	                                            AND ant.CLAIM_NO = TCCM.CLAIM_NO
	                                            AND ant.CLAIM_YEAR = TCCM.CLAIM_YEAR

                                WHERE ant.CLAIM_REFERENCE_NO = '" + ClaimRefernceNo.Replace("'", "''") + @"'";

                    // The claim is matched by CLAIM_REFERENCE_NO alone. Its document must match on
                    // keys, with record type 'O' for endorsement 0 and 'P' otherwise, and the
                    // truncated event date must lie in the cover period. hospital_name comes from
                    // the service provider whose SP_CODE equals PANEL_HOSPITAL. Proximate_Cause is
                    // the ICD-10 description whose CODE equals the claim's PROXIMATE_CAUSE.
                    // COMMENTS come from case-management rows sharing the claim's number and year.
                    DataTable dt1 = DB.ExecuteQuery(sql1);
                    // Case-management rows are one-to-many. A claim with 3 entries gives 3 rows
                    // that repeat the claim fields and differ only in COMMENTS, while a claim with
                    // none still gives one row with empty COMMENTS.
                    ds.Add(ReportHelper.GetDataSet(dt1, "ClaimManagementSheetDS"));

                    // Only orgId filters this query. The single row expected here supplies the
                    // report header and logo.
                    string sql2 = @"SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + orgId.Replace("'", "''") + "'";

                    DataTable dt2 = DB.ExecuteQuery(sql2);
                    // Added to the report before SetImagePath runs on dt2.
                    ds.Add(ReportHelper.GetDataSet(dt2, "OrgDataSet"));

                    // ImageData is not among the selected columns but is read from dt2 just below,
                    // so this call must stay ahead of that read.
                    ReportsService.SetImagePath(dt2);

                    //Parameters
                    List<ReportParameter> reportParams = new List<ReportParameter>();
                    // An empty dt2 makes Rows[0] throw, which the catch block reports. ImagePath
                    // must match a parameter declared in the .rdlc.
                    reportParams.Add(new ReportParameter("ImagePath", dt2.Rows[0]["ImageData"].ToString()));

                    // MapPath resolves the relative path against this page's folder.
                    m.ReportPath = Server.MapPath("../ClaimManagementSheet/ClaimManagementSheet.rdlc");
                    m.DataSources = ds;
                    m.ReportParameters = reportParams.ToArray();
                    // This runs last, so the model already carries its path, sources and
                    // parameters.
                    ReportHelper.PrepareReport(m, ReportViewer1);
                }
                catch (Exception ex)
                {
                    // The exception is logged first, so it is kept even if writing the response
                    // fails.
                    LogHelper.WriteError(ex);
                    ReportHelper.WriteError(Response, ex);
                }
            }

        }
 }
