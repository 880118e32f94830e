/*
 * Builds a referral letter report for members flagged as over age or over the free cover limit,
 * and renders it in ReportViewer1. On first load, Page_Load reads the posted form fields and finds
 * the latest endorsement number. It then runs one large query for the letter body and binds it to
 * ReferralLetter.rdlc as "ReferralLetterDS". It also attaches a subreport handler. Each time the
 * subreport renders, that handler passes the member's Item_No to the GetMedReq overload, which
 * reads the same form fields again and queries that member's other underwriting requirements.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
namespace FenleRex.WelneLix.Reports.Referral
{
    public partial class Referral : System.Web.UI.Page
    {
        /// <summary>
        /// Runs the SQL through DB.ExecuteQuery and returns the table with every row marked
        /// Unchanged, so callers get a table with no pending edits.
        /// </summary>
        public DataTable GetDataTable(string query)
        {
            DataTable dataTable = DB.ExecuteQuery(query);
            dataTable.AcceptChanges();
            return dataTable;
        }
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value can be placed inside a single-quoted SQL
            // literal; for example O'Neil becomes O''Neil. A null input returns null, which string
            // concatenation then inserts as nothing.
            return value == null ? null : value.Replace("'", "''");
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The query and the handler wiring run only on the first request; a postback leaves
            // the already prepared viewer alone and adds no second SubreportProcessing handler.
            if (!Page.IsPostBack)
            {

                // This list is filled with the main data set and handed to reportModel before
                // PrepareReport is called.
                var listReportDataSources = new List<ReportDataSource>();
                var reportModel = new RdlcReportModel();

                #region Variables

                // Every field must be posted; if a key is missing, Request.Form returns null and
                // ToString throws NullReferenceException.
                string IC = Request.Form["IC"].ToString();
                string OrgId = Request.Form["OrgId"].ToString();
                string MasterRef = Request.Form["MasterRef"].ToString();
                string AppId = Request.Form["AppId"].ToString();
                string Branch = Request.Form["Branch"].ToString();
                string ItemNo = Request.Form["ItemNo"].ToString();

                #endregion

                #region Getting Endorsement to Remove Coverage Id
                // Stays 0 when MAX finds no header rows, because the aggregate then returns one
                // row holding DBNull.
                int endorsement = 0;
                // Finds the highest endorsement for this organisation, master reference and issue
                // count, so that the letter query below reads only the latest endorsement's rows.
                String Endorsement = "select MAX(endorsement_no)   from TK_DOC_HEADER_T a  WHERE a.ORG_ID='" + SqlValue(OrgId) + "' AND a.MASTER_REF_NO ='" + SqlValue(MasterRef) + "'  and a.ISSUE_COUNT = '" + SqlValue(IC) + "' ";
                DataTable dtEndo = GetDataTable(Endorsement);
                if (dtEndo.Rows.Count > 0)
                {
                    if (dtEndo.Rows[0][0] != System.DBNull.Value)
                        endorsement = dtEndo.Rows[0][0].ToString().ToInt32();
                }
                #endregion

                #region Report Query
                // Subject is one string made of the branch, member name, CNIC and certificate ID,
                // with Environment.NewLine placed inside the literal so the letter shows it on two
                // lines. The medical descriptions are filled only when UW_CODE is 3; every other
                // requirement gets '-', and those are listed by the subreport instead.
                string Qry = "SELECT DISTINCT initcap(i.FIRST_NAME) PendingPerName, i.item_no Item_No, ('Re: Group Term Family Takaful Coverage of Pending Requirement, Branch (' || bu.bus_unit_desc || ') " + Environment.NewLine +
                    "Proposed Member: ' || initcap(i.first_name) || ', CNIC No: ' || " + DBSyntax.NVL + "(i.CNIC_NO, '-') || ', Certificate ID: ' || i.item_no   ) Subject, " +
                    DBSyntax.NVL + "(bu.bus_unit_desc, '-') branch, " +
                    DBSyntax.NVL + "(i.CNIC_NO, '-') CNIC_NO, c.SP_DESC, CASE WHEN med.UW_CODE = 3 THEN NVL (medc.description, '-') ELSE '-' END MedDescription, " +
                    "CASE WHEN med.UW_CODE = 3 THEN NVL (u.description, '-') ELSE '-' END Descriptions, " +
                    "initcap(" + DBSyntax.NVL + "(e.contact_name, '-')) ContactPerName, initcap(" + DBSyntax.NVL + "(e.DESIGNATION, '-')) ContactPerDesig, initcap(" + DBSyntax.NVL + "(b.client_desc, '-')) CompanyName, initcap(" + DBSyntax.NVL + "(ea.address1, '-')) CompanyAddress, initcap(" + DBSyntax.NVL + "(ea.address2, '-')) CompanyAddress2, " +
                    "initcap(" + DBSyntax.NVL + "(nob3.description, '-')) ContactPerTitle, initcap(" + DBSyntax.NVL + "(s.state_name, '-')) State, initcap(" + DBSyntax.NVL + "(t.city_name, '-')) City, ";
                // REQ_CODE and REQ_DTL_CODE are nulled on the same UW_CODE = 3 rule, so rows for
                // other requirements sort and group together.
                Qry = Qry + "TST.DESIGNATION DESIGNATION, med.UW_STATUS, i.Item_Status, I.Item_Branch_Id, c.SP_DESC, TST.CONTACT_PERSON, EAS.ADDRESS1 || ' ' || EAS.ADDRESS2 ADDRESS, EAS.PHONE1 || ' ' || EAS.MOBILE_PHONE MOBILE_PHONE, CASE WHEN med.UW_CODE = 3 THEN medc.REQ_CODE ELSE NULL END REQ_CODE, CASE WHEN med.UW_CODE = 3 THEN medc.REQ_DTL_CODE ELSE NULL END REQ_DTL_CODE, e.TITLE_NAME ,i.GENDER ";
                Qry = Qry + "FROM TK_DOC_HEADER_T a ";
                Qry = Qry + "LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE) ";
                Qry = Qry + "left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)";
                Qry = Qry + "LEFT OUTER JOIN GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id AND med.item_no = i.ITEM_NO ) ";
                Qry = Qry + "left outer join GLAS_SERVICE_PROVIDER_T c on (a.ORG_ID=c.ORG_ID and med.SERVICE_PROVIDER= c.SP_CODE  and c.SP_TYPE='MB') ";
                Qry = Qry + "LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) ";
                Qry = Qry + "LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = b.ORG_ID 	AND e.CLIENT_CODE = b.CLIENT_CODE AND e.BUS_UNIT_CODE = BU.BUS_UNIT_CODE) ";
                Qry = Qry + "LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (ea.org_id = i.org_id AND i.item_branch_id = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR') ";
                Qry = Qry + "LEFT OUTER JOIN ENTITY_ADDRESS_T eas ON (eas.org_id = i.org_id AND eas.ENTITY_TYPE  ='SRVPRV' and eas.ENTITY_CODE= med.SERVICE_PROVIDER) ";
                Qry = Qry + "LEFT OUTER JOIN COUNTRY con ON (con.COUNTRY_CODE = ea.COUNTRY_CODE) ";
                Qry = Qry + "LEFT OUTER JOIN COUNTRY_STATE_T s ON (s.STATE_CODE = ea.STATE_CODE) ";
                // Resolves the contact's title abbreviation to its description through the 'CLIENT
                // TITLE' parameter setup of the global parameter application id.
                Qry = Qry + "LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f  where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = e.title_name) ";
                Qry = Qry + "LEFT OUTER JOIN COUNTRY_CITY_T t ON (t.STATE_CODE = ea.STATE_CODE AND t.CITY_CODE = ea.CITY_CODE) ";
                Qry = Qry + "LEFT OUTER JOIN TARIFF_SETUP_T TST on (C.ORG_ID = TST.ORG_ID AND C.SP_CODE =TST.SP_CODE) ";
                Qry = Qry + "LEFT OUTER JOIN glas_undwt_req_setup_t u ON (u.org_id = med.org_id AND u.REQ_CODE = MED.UW_CODE) ";
                Qry = Qry + "LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T medc on (u.ORG_ID = medc.ORG_ID AND u.REQ_CODE = medc.REQ_CODE) ";
                Qry = Qry + "LEFT JOIN GLAS_DOC_MED_DTL_CHLD_T child ON (med.ORG_ID = child.ORG_ID AND med.BRANCH_ID = child.BRANCH_ID AND med.product_code = child.product_code AND med.sub_product_code = child.sub_product_code AND med.takaful_type = child.takaful_type AND med.document_type = child.document_type AND med.record_type = child.record_type AND med.document_no = child.document_no AND med.document_year = child.document_year AND med.issue_count = child.issue_count AND med.endorsement_no = child.endorsement_no AND med.application_id = child.application_id AND med.ITEM_NO = child.item_no AND med.UW_CODE = CHILD.uw_code AND CHILD.uw_code = medc.REQ_CODE AND CHILD.UW_DTL_code = medc.REQ_DTL_CODE) ";
                // The conditions on c.SP_TYPE, eas.ENTITY_TYPE and e.CONTACT_TYPE/CATEGORY reject
                // the NULLs that the left joins give when nothing matches. A member therefore
                // appears only if a service provider of type MB, its address and a primary contact
                // all exist.
                Qry = Qry + "WHERE a.ORG_ID='" + SqlValue(OrgId) + "' AND a.MASTER_REF_NO ='" + SqlValue(MasterRef) + "' and c.SP_TYPE='MB'  and a.Document_type = 'P' and a.ISSUE_COUNT = '" + SqlValue(IC) + "' AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y')) AND eas.ENTITY_TYPE  ='SRVPRV' and e.CONTACT_TYPE = 'P' AND e.CATEGORY = 'P' ";
                // Null statuses are defaulted before comparison: a missing child status counts as
                // 'N' and passes, a missing medical status counts as 'P' and passes, and a missing
                // item status counts as 'N' and passes. Items in status D or E, and requirements
                // in C or W, are dropped.
                Qry = Qry + "AND " + DBSyntax.NVL + "(child.UW_STATUS,'N') NOT IN ('C', 'W') and " + DBSyntax.NVL + "(med.UW_STATUS,'P') <> 'N' and " + DBSyntax.NVL + "(i.Item_Status,'N') <> 'D'  and " + DBSyntax.NVL + "(i.Item_Status,'N') <> 'E'   and a.endorsement_no =" + endorsement;
                // A branch filter applies only when a real branch is chosen and no single item is;
                // for example Branch "12" with ItemNo "0" adds bu.BUS_UNIT_CODE='12'.
                if (Branch != "0" && Branch != "" && ItemNo == "0")
                {
                    Qry = Qry + " and bu.BUS_UNIT_CODE='" + SqlValue(Branch) + "'";
                }
                // When a specific item is chosen, ItemNo is compared with the label "first name,
                // last name - (CNIC) - item number", built the same way in SQL.
                if (ItemNo != "0" && Branch != "")
                {
                    Qry = Qry + " AND NVL(i.first_name,'') || ' ' || NVL(i.LAST_NAME,'') || ' - (' || i.CNIC_NO || ') - ' || i.item_no = '" + SqlValue(ItemNo) + "'";
                }
                // Sorting by item, then requirement code and detail code, keeps each member's rows
                // together for the letter.
                Qry = Qry + "order by i.Item_NO, CASE WHEN med.UW_CODE = 3 THEN medc.REQ_CODE ELSE NULL END , CASE WHEN med.UW_CODE = 3 THEN medc.REQ_DTL_CODE ELSE NULL END ";
                #endregion

                DataTable dt = DB.ExecuteQuery(Qry);
                listReportDataSources.Add(ReportHelper.GetDataSet(dt, "ReferralLetterDS"));
                ReportViewer1.Visible = true;
                // The .rdlc is resolved relative to this page's folder, in the sibling
                // ReferralLetter directory.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../ReferralLetter/ReferralLetter.rdlc");
                reportModel.DataSources = listReportDataSources;

                ReportHelper.PrepareReport(reportModel, ReportViewer1);
                // The handler is attached after PrepareReport and runs once per subreport instance
                // as the viewer renders each member's letter.
                ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetMedReq);
            }
        }
        private void GetMedReq(object sender, SubreportProcessingEventArgs e1)
        {
            // Only the first value of the subreport's Item_No parameter is used.
            string Item_No = e1.Parameters["Item_No"].Values[0];
            System.Data.DataTable pDT = GetMedReq(Item_No);

            // The subreport's data source uses the same name, "ReferralLetterDS", as the main
            // report, so the subreport definition binds to this table.
            Microsoft.Reporting.WebForms.ReportDataSource r1 = new Microsoft.Reporting.WebForms.ReportDataSource("ReferralLetterDS", pDT);
            e1.DataSources.Add(r1);
        }
        /// <summary>
        /// Rebuilds the filter values from the posted form, because the subreport callback receives
        /// only Item_No. It then selects the medical requirements for that one item.
        /// </summary>
        private DataTable GetMedReq(string Item_No)
        {
            string IC = Request.Form["IC"].ToString();
            string OrgId = Request.Form["OrgId"].ToString();
            string MasterRef = Request.Form["MasterRef"].ToString();
            string AppId = Request.Form["AppId"].ToString();
            string Branch = Request.Form["Branch"].ToString();
            string ItemNo = Request.Form["ItemNo"].ToString();
            // Repeats the MAX(endorsement_no) lookup so the subreport reads the same endorsement
            // as the main letter.
            string Endorsement = "select MAX(endorsement_no)   from TK_DOC_HEADER_T a  WHERE a.ORG_ID='" + SqlValue(OrgId) + "' AND a.MASTER_REF_NO ='" + SqlValue(MasterRef) + "' and a.ISSUE_COUNT = '" + SqlValue(IC) + "'";
            DataTable dtEndo = GetDataTable(Endorsement);

            string Qry = " SELECT DISTINCT med.DISPLAY_ORDER, " + DBSyntax.NVL + "(i.item_no,'') item_no, ";
            Qry += DBSyntax.NVL + "(medc.description,'-') MedDescription, " + DBSyntax.NVL + "(u.description , '-') Descriptions ";
            Qry += "FROM TK_DOC_HEADER_T a ";
            Qry += "left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id) ";
            // The med join excludes UW_CODE 3, so this list holds the requirements that the main
            // query blanks out.
            Qry += "LEFT OUTER JOIN GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id AND med.item_no = i.ITEM_NO AND med.UW_CODE <>3) ";
            Qry += "LEFT OUTER JOIN glas_undwt_req_setup_t u ON (u.org_id = med.org_id AND u.REQ_CODE = MED.UW_CODE) ";
            Qry += "LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T medc on (u.ORG_ID = medc.ORG_ID AND u.REQ_CODE = medc.REQ_CODE) ";
            Qry += "LEFT JOIN GLAS_DOC_MED_DTL_CHLD_T child ON (med.ORG_ID = child.ORG_ID AND med.BRANCH_ID = child.BRANCH_ID AND med.product_code = child.product_code AND med.sub_product_code = child.sub_product_code AND med.takaful_type = child.takaful_type AND med.document_type = child.document_type AND med.record_type = child.record_type AND med.document_no = child.document_no AND med.document_year = child.document_year AND med.issue_count = child.issue_count AND med.endorsement_no = child.endorsement_no AND med.application_id = child.application_id AND med.ITEM_NO = child.item_no AND med.UW_CODE = CHILD.uw_code AND CHILD.uw_code = medc.REQ_CODE AND CHILD.UW_DTL_code = medc.REQ_DTL_CODE) ";
            Qry += "WHERE a.ORG_ID='" + SqlValue(OrgId) + "' AND a.MASTER_REF_NO ='" + SqlValue(MasterRef) + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + SqlValue(IC) + "' ";
            // Rows without a requirement description and rows with UW_CODE 5 are also left out.
            Qry += "AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y')) AND i.item_no='" + SqlValue(Item_No) + "' AND u.DESCRIPTION is not null and med.UW_CODE <>5";
            Qry += " AND " + DBSyntax.NVL + "(child.UW_STATUS, 'N') NOT IN ('C', 'W') AND NVL (med.UW_STATUS, 'P') <> 'N' and a.endorsement_no = " + dtEndo.Rows[0][0];
            // Endorsement 0 reads the original record type 'O'; any later endorsement reads 'P'.
            // For example, MAX = 2 gives Record_Type = 'P'.
            if (dtEndo.Rows[0][0].ToString() == "0")
            {
                Qry = Qry + " and a.Record_Type = 'O'";
            }
            else
            {
                Qry = Qry + " and a.Record_Type = 'P'";
            }
            // Ordering by DISPLAY_ORDER within the item fixes the sequence in which the
            // requirements are printed.
            Qry = Qry + " order by Item_NO,med.DISPLAY_ORDER";

            System.Data.DataTable pDT = DB.ExecuteQuery(Qry);
            pDT.AcceptChanges();
            return pDT;
        }

    }
}
