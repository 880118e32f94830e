/*
 * Renders a doctor-support RDLC report for one master document reference in a ReportViewer, with a
 * subreport for each item that lists its other medical requirements. On the first load, Page_Load
 * reads the posted org, reference, issue count, branch and item values and finds the latest
 * endorsement number. It then builds one SQL string over the document header, insured item,
 * medical detail and service-provider tables, and binds the result as the DoctorSupport data
 * source. When the viewer processes a subreport it raises SubreportProcessing. The GetMedReq
 * handler takes the Item_No parameter and runs a second query with the same header filters,
 * restricted to requirement codes other than 3. Both queries inline posted values into their WHERE
 * clauses after passing them through EscapeSql.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using System.Data;
using System.Web.UI.HtmlControls;
using FenleRex.WelneLix.CalvoVio;
using System.Net.Mail;
using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.DoctorSupoort
{
    public partial class DoctorSupport : System.Web.UI.Page
    {
        #region Fields
        DataTable dtPart2, subreportdt;
        #endregion

        #region Methods
        /// <summary>
        /// Runs the query, names the table and wraps it in a ReportDataSource under DataSetName,
        /// since the report matches sources by that name. It also clears every data source already
        /// attached to the viewer's local report. The returned source must therefore be added after
        /// this call, or it is lost with the rest.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
          {
              DataTable dtds = DB.ExecuteQuery(query);
              dtds.TableName = DataTableName;
              dtds.AcceptChanges();
              ReportDataSource ds;
              ReportViewer1.LocalReport.DataSources.Clear();
              ds = new ReportDataSource();
              ds.Name = DataSetName;
              ds.Value = dtds;
              return ds;
          }

          /// <summary>
          /// Runs the same query-to-table path as GetDataSet but leaves the viewer alone.
          /// AcceptChanges marks every loaded row as unchanged.
          /// </summary>
          public DataTable GetDataTable(string query)
          {
              DataTable dtds = DB.ExecuteQuery(query);              
              dtds.AcceptChanges();
              return dtds;
          }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            // Handlers belong to the page instance, so this is attached on every request,
            // postbacks included, for the viewer to find subreport data whenever it processes the
            // report.
            ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetMedReq);
            // The main query and data binding run only on the first request; a postback does
            // neither.
            if (!Page.IsPostBack)
            {
                List<ReportDataSource> lreport_data = new List<ReportDataSource>();
                RdlcReportModel obj_rdlc_dat = new RdlcReportModel();
                // Request.Form returns null for a missing field, so each ToString here throws if
                // IC, OrgId, MasterRef, AppId, Branch or ItemNo was not posted.
                string instCount = EscapeSql(Request.Form["IC"].ToString());
                string OrgId = EscapeSql(Request.Form["OrgId"].ToString());
                string Doc_ref = EscapeSql(Request.Form["MasterRef"].ToString());
                string App_Id = Request.Form["AppId"].ToString();
                string Branch_Id = EscapeSql(Request.Form["Branch"].ToString());
                string ItemNo = EscapeSql(Request.Form["ItemNo"].ToString());

                // MAX always yields exactly one row, so Rows[0] exists; both the endorsement
                // filter and the record-type choice below read it.
                string qry = "select MAX(endorsement_no) " +
                    "  from TK_DOC_HEADER_T a " +
                    " WHERE a.ORG_ID='" + OrgId + "' " +
                    " AND a.MASTER_REF_NO ='" + Doc_ref + "' and a.ISSUE_COUNT = '" + instCount + "'";
                DataTable dtRef = GetDataTable(qry);


                string qrySP = "";
                // The requirement columns (MedDescription, Descriptions, REQ_CODE, REQ_DTL_CODE)
                // are filled only when the medical row's UW_CODE is 3; for any other code they
                // come out as '-' or null, and the subreport lists those requirements. The
                // salutation is Mr. for gender M and Ms. for every other value, including null.
                qrySP = "SELECT distinct ee.CONTACT_PERSON, ee.DESIGNATION"
                                + ", " + DBSyntax.NVL + "(A.MASTER_REF_NO , '-') DocRef "
                                + ", " + DBSyntax.NVL + "(c.SP_DESC , '-') ServiceProvider "
                                + ", " + DBSyntax.NVL + "(eas.ADDRESS1 ||' ' || eas.ADDRESS2 ,'-') ServiceAddress "
                                + ", " + DBSyntax.NVL + "(eas.phone1, '-') ServicePhone "
                                + ", " + DBSyntax.NVL + "(i.item_no , 0) CertificateNo  "
                                + ", " + DBSyntax.NVL + "(i.CNIC_NO, '-') Cnic "
                                + ", " + "case when med.UW_CODE = 3 then " + DBSyntax.NVL + "(medc.description, '-') " +
                                " else '-' end" +
                                " MedDescription " +
                                ", CASE I.GENDER when 'M' then 'Mr.' || ' ' || " + DBSyntax.NVL + "(initcap(i.FIRST_NAME) , '-')" +
                                " else 'Ms.' || ' ' || " + DBSyntax.NVL + "(initcap(i.FIRST_NAME) , '-') End " +
                                " PendingPerName, ";
                // DOB is turned into text with the DateFormats pattern, and '-' stands in when it
                // is missing.
                qrySP = qrySP
                                + DBSyntax.NVL + "(to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + "') " + ", '-') DOB "
                                + ", " + "case when med.UW_CODE = 3 then " + DBSyntax.NVL + "(u.description, '-') " +
                                " else '-' end" +
                                " Descriptions "
                                + ", i.Item_no "
                                + ", " + "case when med.UW_CODE = 3 then medc.REQ_CODE else null end REQ_CODE "
                                + ", " + "case when med.UW_CODE = 3 then medc.REQ_DTL_CODE else null end REQ_DTL_CODE "
                                + ", i.Item_Branch_Id ";

                qrySP += "FROM TK_DOC_HEADER_T a ";

                // Items match the header on the full document key, endorsement and issue count
                // included, so only people on that exact endorsement join.
                qrySP += "left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and " +
                    "a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and " +
                    "a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id) ";

                // Ties each item's branch to the client's business unit; the Branch filter further
                // down tests this join.
                qrySP += "LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID " +
                    "AND i.item_branch_id = bu.BUS_UNIT_CODE " +
                    "AND a.pps_party_code = bu.CLIENT_CODE) ";

                // Medical rows are keyed by the document key plus item number, so one item can
                // produce several rows, one per requirement.
                qrySP += "LEFT OUTER JOIN GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code " +
                    "and a.sub_product_code = med.sub_product_code and " +
                    "a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type and a.document_no = med.document_no and " +
                    "a.document_year = med.document_year and a.issue_count = med.issue_count and " +
                    "a.endorsement_no = med.endorsement_no and a.application_id = med.application_id AND med.item_no = i.ITEM_NO " +
                    ") ";

                // Only providers of type MB join; for any other type, c and the tables joined
                // through it stay null and the NVL defaults print '-'.
                qrySP += "Left outer join GLAS_SERVICE_PROVIDER_T c on (a.ORG_ID=c.ORG_ID " +

                  " and med.SERVICE_PROVIDER= c.SP_CODE  " +
                  "and c.SP_TYPE='MB') ";
                qrySP += "LEFT OUTER JOIN TARIFF_SETUP_T ee ON (ee.ORG_ID = a.ORG_ID " +

                 "	AND ee.SP_CODE = c.SP_CODE) ";

                // The provider's address and phone come from address rows with entity type SRVPRV.
                qrySP += "LEFT OUTER JOIN ENTITY_ADDRESS_T eas ON (eas.org_id = i.org_id AND eas.ENTITY_TYPE  ='"
                      + "SRVPRV"
                      + "' and eas.ENTITY_CODE= c.SP_CODE) ";

                // No column of nob3 appears in the select list.
                qrySP +=
                    "LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,"
                   + "DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID "
                   + "and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID"
                   + " and p.SETUP_NAME='" + "SERVICE PROVIDER TYPE" + "' ) "
                   + " nob3 ON (nob3.ORG_ID = a.org_id "
                    + " AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' "
                   + " AND nob3.ABBREVIATION = c.SP_TYPE) ";

                // u is the requirement header for the medical row's UW_CODE and medc holds its
                // detail lines, so one requirement fans out into a row per detail line.
                qrySP += "LEFT OUTER JOIN glas_undwt_req_setup_t u ON (u.org_id = med.org_id " +
                  "AND u.REQ_CODE = MED.UW_CODE) ";

                qrySP += "LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T medc on (u.ORG_ID = medc.ORG_ID " +
                  "AND u.REQ_CODE = medc.REQ_CODE) ";

                // Added to use sub-reqs
                qrySP += "LEFT JOIN GLAS_DOC_MED_DTL_CHLD_T child " +
                    "ON " +
                    "(med.ORG_ID = child.ORG_ID AND med.BRANCH_ID = child.BRANCH_ID AND med.product_code = child.product_code AND med.sub_product_code = child.sub_product_code AND med.takaful_type = child.takaful_type " +
                    "AND med.document_type = child.document_type AND med.record_type = child.record_type AND med.document_no = child.document_no AND med.document_year = child.document_year AND med.issue_count = child.issue_count "
                    + "AND med.endorsement_no = child.endorsement_no AND med.application_id = child.application_id AND med.ITEM_NO = child.item_no AND med.UW_CODE = CHILD.uw_code "
                    + "AND CHILD.uw_code = medc.REQ_CODE AND CHILD.UW_DTL_code = medc.REQ_DTL_CODE) ";


                // Only items tagged over age or over FCL qualify. Because these tests read i,
                // header rows with no matching item drop out despite the outer join. Child rows
                // with status C or W are excluded, while a missing child defaults to N and is
                // kept.
                qrySP +=
                    "WHERE a.ORG_ID='" + OrgId + "' "
                    + "AND a.MASTER_REF_NO ='" + Doc_ref + "' " +
                    " and a.Document_type = 'P' and a.ISSUE_COUNT = '" + instCount + "'  AND " +
                    "((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y'))"
                    + " AND " + DBSyntax.NVL + "(child.UW_STATUS,'N') NOT IN ('C', 'W') ";

                // Null statuses get defaults so that missing rows pass: a null medical status
                // becomes P, which is not N, and a null item status becomes N, which is neither D
                // nor E.
                qrySP +=
                "and " + DBSyntax.NVL + "(med.UW_STATUS,'P') <> 'N'"
                + " and " + DBSyntax.NVL + "(i.Item_Status,'N') <> 'D' " +
                " and " + DBSyntax.NVL + "(i.Item_Status,'N') <> 'E'"
                + " and a.endorsement_no =" + dtRef.Rows[0][0].ToString();


                // For example, a latest endorsement of 0 selects record type O, while a latest
                // endorsement of 2 selects record type P on endorsement 2.
                if (dtRef.Rows[0][0].ToString() == "0")
                {
                    qrySP += " and a.Record_Type = 'O'";
                }
                else
                {
                    qrySP += " and a.Record_Type = 'P'";
                }

                // Branch filtering applies only when a real branch is posted and ItemNo is 0,
                // which stands for all items.
                if (Branch_Id != "0" && Branch_Id != "" && ItemNo == "0")
                {
                    qrySP += " and bu.BUS_UNIT_CODE='" + Branch_Id + "'";
                }
                // A chosen item is matched by its whole label: first name, last name, CNIC and
                // item number, joined as 'First Last - (CNIC) - 12'. ItemNo must carry that full
                // text exactly.
                if (ItemNo != "0" && Branch_Id != "")
                {
                    qrySP += " AND NVL(i.first_name,'') || ' ' || NVL(i.LAST_NAME,'') || ' - (' || i.CNIC_NO || ') - ' || i.item_no = '" + ItemNo + "' ";
                }

                // Sorting by item and then by the code-3 requirement codes keeps each person's
                // rows together in requirement order.
                qrySP += "order by i.Item_NO, "
                             + "case when med.UW_CODE = 3"
                              + " then medc.REQ_CODE else null end "
                            + ",case when med.UW_CODE = 3"
                            + " then medc.REQ_DTL_CODE else null end ";


                // The rows become the report's DoctorSupport dataset, and the RDLC must declare a
                // dataset with that name.
                DataTable quotationDataTable = DB.ExecuteQuery(qrySP);
                lreport_data.Add(ReportHelper.GetDataSet(quotationDataTable, "DoctorSupport"));

                ReportViewer1.Visible = true;
                // Server.MapPath resolves the RDLC path relative to this page's folder.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../DoctorSupport/DoctorSupport.rdlc");

                obj_rdlc_dat.DataSources = lreport_data;

                ReportHelper.PrepareReport(obj_rdlc_dat, ReportViewer1, null);
            }
        }

        /// <summary>
        /// Runs for each subreport instance the viewer renders, so its query executes once per item
        /// shown. It takes the first value of the Item_No parameter and adds the matching rows
        /// under the name DoctorSupport.
        /// </summary>
        private void GetMedReq(Object sender, SubreportProcessingEventArgs e)
        {
            string ItemNo = e.Parameters["Item_No"].Values[0];
            DataTable myDt = GetMedReq(ItemNo);
            var myCertDts = new ReportDataSource("DoctorSupport", myDt);
            e.DataSources.Add(myCertDts);
        }

        /// <summary>
        /// Returns the medical requirements with codes other than 3 for one item on the latest
        /// endorsement, repeating the main query's header and status filters.
        /// </summary>
        private DataTable GetMedReq(string ItemNo)
        {

            // Page_Load's locals are out of reach here, so the posted fields are read again from
            // the current request, and each call looks up the latest endorsement anew.
            string OrgId = EscapeSql(Request.Form["OrgId"].ToString());
            string Doc_ref = EscapeSql(Request.Form["MasterRef"].ToString());
            string instCount = EscapeSql(Request.Form["IC"].ToString());
            string qry = "select MAX(endorsement_no) " +
                 "  from TK_DOC_HEADER_T a " +
                 " WHERE a.ORG_ID='" + OrgId + "' " +
                 " AND a.MASTER_REF_NO ='" + Doc_ref + "' and a.ISSUE_COUNT = '" + instCount + "'";
            DataTable dtRef = GetDataTable(qry);


            String qrySP = "";

            // DISPLAY_ORDER is selected because a DISTINCT query can only sort on columns in its
            // select list.
            qrySP = "SELECT  DISTINCT "
                            + DBSyntax.NVL + "(medc.description,'-') MedDescription "
                            + ", " + DBSyntax.NVL + "(u.description , '-') Descriptions "
                            + ", i.Item_no "
                            + ", med.DISPLAY_ORDER  ";


            qrySP += "FROM TK_DOC_HEADER_T a ";

            qrySP += "left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and " +
                    "a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and " +
                    "a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id) ";


            // Code 3 is excluded inside the join condition. An item with only code-3 requirements
            // therefore still returns one row, with null medical columns printed as '-'.
            qrySP += "LEFT OUTER JOIN GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code " +
                    "and a.sub_product_code = med.sub_product_code and " +
                    "a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type and a.document_no = med.document_no and " +
                    "a.document_year = med.document_year and a.issue_count = med.issue_count and " +
                    "a.endorsement_no = med.endorsement_no and a.application_id = med.application_id AND med.item_no = i.ITEM_NO " +
                     "AND med.UW_CODE <>3" +
                    ") ";

            qrySP += "LEFT OUTER JOIN glas_undwt_req_setup_t u ON (u.org_id = med.org_id " +
                  "AND u.REQ_CODE = MED.UW_CODE) ";

            qrySP += "LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T medc on (u.ORG_ID = medc.ORG_ID " +
              "AND u.REQ_CODE = medc.REQ_CODE) ";

            // Added to use sub-reqs
            qrySP += "LEFT JOIN GLAS_DOC_MED_DTL_CHLD_T child " +
                "ON " +
                "(med.ORG_ID = child.ORG_ID AND med.BRANCH_ID = child.BRANCH_ID AND med.product_code = child.product_code AND med.sub_product_code = child.sub_product_code AND med.takaful_type = child.takaful_type " +
                "AND med.document_type = child.document_type AND med.record_type = child.record_type AND med.document_no = child.document_no AND med.document_year = child.document_year AND med.issue_count = child.issue_count "
                + "AND med.endorsement_no = child.endorsement_no AND med.application_id = child.application_id AND med.ITEM_NO = child.item_no AND med.UW_CODE = CHILD.uw_code "
                + "AND CHILD.uw_code = medc.REQ_CODE AND CHILD.UW_DTL_code = medc.REQ_DTL_CODE) ";


            // The item number from the subreport parameter is escaped and compared as text with
            // i.item_no.
            qrySP +=
                "WHERE a.ORG_ID='" + OrgId + "' "
                + "AND a.MASTER_REF_NO ='" + Doc_ref + "' " +
                " and a.Document_type = 'P' and a.ISSUE_COUNT = '" + instCount + "'  AND " +
                "((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y')) "
                 + "and " + DBSyntax.NVL + "(med.UW_STATUS,'P') <> 'N'"
                + " and " + DBSyntax.NVL + "(i.Item_Status,'N') <> 'D' " +
                " and " + DBSyntax.NVL + "(i.Item_Status,'N') <> 'E'"
                    + " AND i.item_no = '" + EscapeSql(ItemNo) + "' "
                + " AND " + DBSyntax.NVL + "(child.UW_STATUS, 'N') NOT IN ('C', 'W') "
                + " and a.endorsement_no = " + dtRef.Rows[0][0].ToString();


            // Makes the same record-type choice as Page_Load: O when the latest endorsement is 0,
            // P otherwise.
            if (dtRef.Rows[0][0].ToString() == "0")
            {
                qrySP += " and a.Record_Type = 'O'";
            }
            else
            {
                qrySP += " and a.Record_Type = 'P'";
            }

            // Within each item, requirements appear in their DISPLAY_ORDER.
            qrySP += " order by i.Item_NO," 
                                + "med.DISPLAY_ORDER " ;


            DataTable quotationDataTable = DB.ExecuteQuery(qrySP);

            quotationDataTable.AcceptChanges();
            return quotationDataTable;

        }
        #endregion
    }
}
