/*
 * Renders a declined letter for the members of one policy issue whose underwriting decision is
 * declined and whose fcl is zero. Page_Load reads keys from the posted form and builds the main
 * query. It binds the result to ReportViewer1 as DeclinedFCL1 and hooks GetMedReq to the viewer's
 * SubreportProcessing event. Each subreport instance then gets that item's medical remarks from a
 * second query, which uses IC, OrgId and MasterRef kept in ViewState from the first load. The
 * handler is attached again on postbacks because event subscriptions do not survive between
 * requests.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;

namespace FenleRex.WelneLix.Reports.DeclinedLetter
{
    public partial class DeclinedLetter : System.Web.UI.Page
    {
        #region "Write Functions"

        /// <summary>
        /// Runs the query and wraps the table as a ReportDataSource named DataSetName. It also
        /// clears every data source already on ReportViewer1's local report, so the caller must add
        /// the returned source after this call, as Page_Load does.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dt = (DataTable)(DB.ExecuteQuery(query));
            // The table name is set from DataTableName; only the ReportDataSource name ties the
            // data to the report.
            dt.TableName = DataTableName;
            dt.AcceptChanges();
            ReportDataSource ds = new ReportDataSource();

            ReportViewer1.LocalReport.DataSources.Clear();

            ds.Name = DataSetName;
            ds.Value = dt;

            return ds;
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {

                // Single quotes are doubled so each value fits inside a quoted SQL literal, e.g.
                // O'Neil becomes O''Neil. A field missing from the post gives null, and ToString
                // then throws.
                string IC = Request.Form["IC"].ToString().Replace("'", "''");
                string OrgId = Request.Form["OrgId"].ToString().Replace("'", "''");
                string MasterRef = Request.Form["MasterRef"].ToString().Replace("'", "''");
                string AppId = Request.Form["AppId"].ToString();
                string Branch = Request.Form["Branch"].ToString().Replace("'", "''");
                string ItemNo = Request.Form["ItemNo"].ToString().Replace("'", "''");
                string EndorsementNo = Request.Form["EndorsementNo"].ToString().Replace("'", "''");
                // Kept in ViewState because GetMedReq reads these three keys back on later
                // requests, when this branch does not run.
                ViewState["IC"] = IC;
                ViewState["OrgId"] = OrgId;
                ViewState["MasterRef"] = MasterRef;


                // Gives one row per insured item, with NVL defaults of '-' for text and 0 for
                // numbers, the client's contact person and the contact's branch address.
                // Approved_Takaful_Sum takes fcl when the sum insured exceeds it, otherwise the
                // summed sum insured. Because the WHERE keeps only fcl = 0, any positive sum
                // insured makes it 0.
                string str = @"	select
DISTINCT 
                               i.item_no,
                               initcap(" + DBSyntax.NVL + @"(i.FIRST_NAME, '-')) Name_Of_Member,
                               " + DBSyntax.NVL + @"(i.CNIC_NO, '-') CNIC_Ref_No,
                               " + DBSyntax.NVL + @"(to_char(i.DATE_OF_BIRTH, 'dd-Mon-yyyy'), '-') DOB,
	                           " + DBSyntax.NVL + @"(i.GENDER, '-') Gender,
                               " + DBSyntax.NVL + @"(a.GDH_DOC_REFERENCE_NO, '-') GDH_DOC_REFERENCE_NO,
	                           " + DBSyntax.NVL + @"(i.age, 0) Age,
                               initcap(" + DBSyntax.NVL + @"(e.contact_name, '-')) ContactPerName,
                               initcap(" + DBSyntax.NVL + @"(e.DESIGNATION, '-')) ContactPerDesig,
                               initcap(" + DBSyntax.NVL + @"(nob3.description, '-')) ContactPerTitle,
	                           initcap(" + DBSyntax.NVL + @"(b.client_desc, '-')) CompanyName,
	                           initcap(" + DBSyntax.NVL + @"(ea.address1, '-')) CompanyAddress,
	                           initcap(" + DBSyntax.NVL + @"(ea.address2, '-')) CompanyAddress2,
                               initcap(" + DBSyntax.NVL + @"(s.state_name, '-')) State,
                               initcap(" + DBSyntax.NVL + @"(t.city_name, '-')) City,
                               " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(i.fcl), '999,999,999,999,999')),0) fcl,
                               " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(i.SUM_INSURED), '999,999,999,999,999')),0) Requested_Takaful_Sum,
                               CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN TRIM(TO_CHAR(to_number(" + DBSyntax.NVL + @"(i.FCL,0)), '999,999,999,999,999'))  ELSE " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(sum(i.SUM_INSURED)), '999,999,999,999,999')),0) END AS Approved_Takaful_Sum
	                           FROM TK_DOC_HEADER_T a
	                           left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
                               a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
                               and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                               left outer join  GLAS_DOC_INSURED_BENEFIT_UW_T ib ON (ib.ORG_ID = a.ORG_ID and ib.BRANCH_ID = a.BRANCH_ID and ib.product_code = a.product_code and
                               ib.sub_product_code = a.sub_product_code and ib.takaful_type = a.takaful_type and ib.document_type = a.document_type and ib.record_type = a.record_type
                               and ib.document_no = a.document_no and ib.document_year = a.document_year and ib.issue_count = a.issue_count and ib.endorsement_no = a.endorsement_no and ib.application_id = a.application_id
                               AND ib.item_no = i.ITEM_NO)
                               LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                               LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
	                           LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)
                               LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
	                           LEFT OUTER JOIN COUNTRY_STATE_T s ON ( a.org_id = ea.org_id AND s.STATE_CODE = ea.STATE_CODE)
	                           LEFT OUTER JOIN COUNTRY_CITY_T t ON (a.org_id = ea.org_id AND t.STATE_CODE = s.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE)
                               LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f
				where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID
				and p.SETUP_NAME='CLIENT TITLE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '12' AND nob3.ABBREVIATION = e.title_name)
	                           WHERE a.ORG_ID='" + OrgId + "' AND a.MASTER_REF_NO ='" + MasterRef + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + IC + "'  AND ib.decision_code = 'declined' and i.fcl= 0";

                // The branch filter applies only when no single item is chosen, so a given ItemNo
                // overrides Branch. Both "0" and empty mean no filter.
                if (Branch != "0" && Branch != "" && (ItemNo == "0" || ItemNo == ""))
                {
                    str = str + " and bu.BUS_UNIT_CODE='" + Branch + "'";
                }

                // An ItemNo narrows the letter to that one member.
                if (ItemNo != "0" && ItemNo != "")
                {
                    str = str + " and i.item_No='" + ItemNo + "'";
                }
                // Skipped for "0" or "All". An empty value is not skipped and filters on
                // Endorsement_No = ''.
                if (EndorsementNo != "0" && EndorsementNo != "All")
                {
                    str = str + " and a.Endorsement_No='" + EndorsementNo + "'";
                }

                // Lists every non-aggregated select column, which the sum() in
                // Approved_Takaful_Sum requires. It must come after all WHERE filters have been
                // appended.
                str += @"	GROUP BY		

nob3.description,
ea.address2,
i.item_no
                           ,i.FIRST_NAME,i.CNIC_NO,i.DATE_OF_BIRTH,i.GENDER,a.GDH_DOC_REFERENCE_NO,i.age,e.contact_name,e.DESIGNATION,	b.client_desc,	ea.address1,s.state_name,t.city_name,i.fcl,i.SUM_INSURED";

                // DeclinedFCL1 must match the dataset name in DeclinedLetter.rdlc.
                ReportDataSource ds = GetDataSet(str, "DeclinedFCL1", "DeclinedFCLDT1");
                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../DeclinedLetter/DeclinedLetter.rdlc");
                ReportViewer1.LocalReport.DataSources.Add(ds);
                // Subreports in the letter ask this handler for their rows while the report is
                // processed.
                ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetMedReq);

            }
            else
            {
                // Re-attached on every postback so subreports still get data whenever the viewer
                // processes the report again.
                ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetMedReq);
            }
        }

        /// <summary>
        /// Takes the first value of the subreport's ItemNo parameter and supplies that item's
        /// remarks under the name DeclinedFCL1, which the subreport must also declare.
        /// </summary>
        private void GetMedReq(object sender, SubreportProcessingEventArgs e)
        {
            string ItemNo = e.Parameters["ItemNo"].Values[0];
            DataTable dt = GetMedReq(ItemNo);
            ReportDataSource ds = new ReportDataSource("DeclinedFCL1", dt);
            e.DataSources.Add(ds);
        }
        private DataTable GetMedReq(string ItemNo)
        {
            // These are set only on the first load. On a request without that state they are null,
            // and ToString throws.
            string IC = ViewState["IC"].ToString();
            string OrgId = ViewState["OrgId"].ToString();
            string MasterRef = ViewState["MasterRef"].ToString();

            // Returns distinct medical remarks for the item. NVL turns a null remark into 'N', so
            // the <> 'N' test drops null remarks and any remark that trims to N. ItemNo has its
            // quotes doubled here because it comes from the report parameter, not the form.
            string str = @"SELECT  
            DISTINCT 
	       	med.remarks MedInfo
	       	FROM TK_DOC_HEADER_T a
            inner join  GLAS_DOC_MED_DTL_CHLD_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and
           	a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type
            and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id
            ), GLAS_DOC_INSURED_ITEMS_T i
            WHERE a.ORG_ID='" + OrgId + "' AND a.MASTER_REF_NO ='" + MasterRef + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + IC + @"' 
            AND med.item_no = '" + (ItemNo ?? string.Empty).Replace("'", "''") + @"' 
            AND " + DBSyntax.NVL + "(trim(med.remarks),'N')<>'N' ";

            DataTable dt = DB.ExecuteQuery(str);
            // Marks the freshly loaded rows as unchanged before they are handed to the subreport.
            dt.AcceptChanges();

            return dt;
        }
    }
}
