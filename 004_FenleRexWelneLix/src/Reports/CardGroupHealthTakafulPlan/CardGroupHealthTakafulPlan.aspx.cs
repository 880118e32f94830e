/*
 * Renders a health card for one claim. PrepareReport reads the organisation id and claim reference
 * from posted form fields. It runs one query joining the claim to its policy document, insured
 * member, plans, benefits, sub-benefits and client, and a second query for the organisation's
 * header details. Both tables become named report data sources, and the ImageData value prepared
 * by ReportsService.SetImagePath becomes the ImagePath parameter. ReportHelper.PrepareReport then
 * loads CardGroupHealthTakafulPlan.rdlc into ReportViewer1. This runs only on the first request,
 * and any failure is logged and written to the response.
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

namespace FenleRex.WelneLix.Reports.CardGroupHealthTakafulPlan
    {
        public class CardGroupHealthTakafulPlan : Page
        {
            protected System.Web.UI.HtmlControls.HtmlForm form2;
            /// <summary>
            /// ASP.NET fills this field with the markup control of the same ID. It is the only
            /// output target of PrepareReport.
            /// </summary>
            protected ReportViewer ReportViewer1;

            protected void Page_Load(object sender, EventArgs e)
            {
                // Only the first request builds the report; postbacks from the viewer skip both
                // queries.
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
                    // Values come from the POST body. A missing field makes Request.Form return
                    // null and ToString throw NullReferenceException, which the catch block turns
                    // into a logged error response. So all three fields must be posted.
                    string orgId = Request.Form["OrgId"].ToString();
                    string ClaimRefernceNo = Request.Form["ClaimRefernceNo"].ToString();
                    string app_id = Request.Form["AppId"].ToString();

                    // Sources are added in the order the queries run: claim rows first, then the
                    // organisation row.
                    List<ReportDataSource> ds = new List<ReportDataSource>();
                    RdlcReportModel m = new RdlcReportModel();

                    //Data-Set
                    string sql1 = @"SELECT
                                        ant.CLAIM_REFERENCE_NO AS claim_no,
                                        i.CNIC_NO AS cnic_no,
                                        NVL(TO_CHAR(i.DATE_OF_BIRTH, 'dd/Mon/yyyy'), '-') AS DateOfB,
                                        b.CLIENT_DESC AS participate_name,
                                        ant.POLICY_NO,
                                        TO_CHAR(A.GDH_EXPIRY_DATE, 'dd/Mon/yyyy') AS valid_up_date,
                                        i.ITEM_NO AS membership_no,
                                        GDPT.PLAN_DESCRIPTION AS plan_name,
                                        GDBT.GH_BENEFIT_CODE,
                                        GDSB.SUB_BEN_LIMIT AS room_limit,
                                        i.FIRST_Name || ' ' || i.Last_Name AS Member_Name,
                                        i.AGE AS age,
                                        CASE i.RELATION_CODE
				                            WHEN 1 THEN 'Self'
				                            WHEN 2 THEN 'Spouse'
				                            WHEN 3 THEN 'Son'
				                            WHEN 4 THEN 'Daughter'
				                            WHEN 5 THEN 'Father'
				                            WHEN 6 THEN 'Mother'
				                            WHEN 7 THEN 'Brother'
				                            WHEN 8 THEN 'Grandfather'
				                            WHEN 9 THEN 'Grandmother'
				                            ELSE '-'
				                        END AS RelationName


                                        FROM  TK_CLAIM_INTIMATION_T ant
                        
                                        LEFT OUTER JOIN TK_DOC_HEADER_T A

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
                
                                          LEFT OUTER JOIN  GHAS_DOC_PLANS_T GDPT ON
                         
                                                A.ORG_ID = GDPT.ORG_ID
                                            AND A.BRANCH_ID = GDPT.BRANCH_ID
                                            AND A.PRODUCT_CODE = GDPT.product_code
                                            AND A.sub_product_code = GDPT.sub_product_code
                                            AND A.takaful_type = GDPT.takaful_type
                                            AND A.document_type = GDPT.document_type
                                            AND A.record_type = GDPT.record_type
                                            AND A.document_no = GDPT.document_no
                                            AND A.document_year = GDPT.document_year
                                            AND A.issue_count = GDPT.issue_count
                                            AND A.endorsement_no = GDPT.endorsement_no
                                            AND A.application_id = GDPT.application_id
                    
                                          LEFT OUTER JOIN GHAS_DOC_BENEFIT_T GDbT ON
                         
                                                GDbT.ORG_ID = GDPT.ORG_ID
                                            AND GDbT.BRANCH_ID = GDPT.BRANCH_ID
                                            AND GDbT.PRODUCT_CODE = GDPT.product_code
                                            AND GDbT.sub_product_code = GDPT.sub_product_code
                                            AND GDbT.takaful_type = GDPT.takaful_type
                                            AND GDbT.document_type = GDPT.document_type
                                            AND GDbT.record_type = GDPT.record_type
                                            AND GDbT.document_no = GDPT.document_no
                                            AND GDbT.document_year = GDPT.document_year
                                            AND GDbT.issue_count = GDPT.issue_count
                                            AND GDbT.endorsement_no = GDPT.endorsement_no
                                            AND GDbT.application_id = GDPT.application_id
                                            AND GDbT.PLAN_CODE = GDPT.PLAN_CODE
                    
                                        LEFT OUTER JOIN GHAS_DOC_SUB_BENEFIT_MAP_T GDSB ON
                         
                                                GDbT.ORG_ID = GDSB.ORG_ID
                                            AND GDbT.BRANCH_ID = GDSB.BRANCH_ID
                                            AND GDbT.PRODUCT_CODE = GDSB.product_code
                                            AND GDbT.sub_product_code = GDSB.sub_product_code
                                            AND GDbT.takaful_type = GDSB.takaful_type
                                            AND GDbT.document_type = GDSB.document_type
                                            AND GDbT.record_type = GDSB.record_type
                                            AND GDbT.document_no = GDSB.document_no
                                            AND GDbT.document_year = GDSB.document_year
                                            AND GDbT.issue_count = GDSB.issue_count
                                            AND GDbT.endorsement_no = GDSB.endorsement_no
                                            AND GDbT.application_id = GDSB.application_id
                                            AND GDbT.PLAN_CODE = GDSB.PLAN_CODE
                                            AND GDbT.GH_BENEFIT_CODE = GDSB.GH_BENEFIT_CODE
                       
                    
                                       LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
                            
                                            A.ORG_ID = b.ORG_ID
                                        AND A.PPS_PARTY_CODE = b.CLIENT_CODE   


                                                WHERE ant.CLAIM_REFERENCE_NO ='" + ClaimRefernceNo.Replace("'", "''") + @"'";

                    // The claim is found by CLAIM_REFERENCE_NO alone; orgId plays no part here.
                    // The policy document must match on org, branch, product, policy and
                    // endorsement, with record type 'O' for endorsement 0 and 'P' otherwise. The
                    // event date must also fall in the cover period. TRUNC drops the time of day,
                    // so an event late on the expiry day still matches. RELATION_CODE maps 1 to 9
                    // onto fixed names, so 4 gives 'Daughter' and any other value gives '-'. Every
                    // join is outer, so a claim with no matching document still returns a row with
                    // empty member and plan columns.
                    DataTable dt1 = DB.ExecuteQuery(sql1);
                    // dt1 can hold several rows per claim. Plans are joined on document keys
                    // without a plan code, and benefits and sub-benefits fan out from each plan. A
                    // document with 2 plans of 3 benefits each, one sub-benefit apiece, yields 6
                    // rows. Oracle treats a null name part as empty in ||, so a missing last name
                    // leaves a trailing space in Member_Name.
                    ds.Add(ReportHelper.GetDataSet(dt1, "CardGroupHealth"));

                    // Only orgId filters this query. Its result feeds the OrgDataSet source and,
                    // through dt2, the ImagePath parameter.
                    string sql2 = @"SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + orgId.Replace("'", "''") + "'";

                    // An unknown orgId returns an empty table here rather than failing.
                    DataTable dt2 = DB.ExecuteQuery(sql2);

                    ds.Add(ReportHelper.GetDataSet(dt2, "OrgDataSet"));
                    // ImageData is not among the selected columns, yet it is read from dt2 just
                    // below, so SetImagePath must run on dt2 before that read. The call comes
                    // after dt2 has already been wrapped as OrgDataSet.
                    ReportsService.SetImagePath(dt2);

                    //Parameters
                    List<ReportParameter> reportParams = new List<ReportParameter>();
                    // Rows[0] assumes the organisation exists: an empty dt2 throws
                    // IndexOutOfRangeException, which the catch block handles. The name ImagePath
                    // must match a parameter declared in the .rdlc.
                    reportParams.Add(new ReportParameter("ImagePath", dt2.Rows[0]["ImageData"].ToString()));

                    // MapPath resolves this against the page's own folder, so the path climbs one
                    // level and comes back into the same folder.
                    m.ReportPath = Server.MapPath("../CardGroupHealthTakafulPlan/CardGroupHealthTakafulPlan.rdlc");
                    m.DataSources = ds;
                    m.ReportParameters = reportParams.ToArray();
                    // This is the last step: path, sources and parameters must already be on the
                    // model when ReportHelper loads it into the viewer.
                    ReportHelper.PrepareReport(m, ReportViewer1);
                }
                catch (Exception ex)
                {
                    // The exception is logged before it is written out, so it is recorded even if
                    // writing to the response fails.
                    LogHelper.WriteError(ex);
                    ReportHelper.WriteError(Response, ex);
                }
            }

        }
    }
