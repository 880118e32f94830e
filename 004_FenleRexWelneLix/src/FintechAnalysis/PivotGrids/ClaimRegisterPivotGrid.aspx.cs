/*
 * Shows a claim register as a DevExpress pivot grid for a chosen event date range, with a popup
 * grid that lists the rows behind a clicked cell. Submitting the dates runs one Oracle query,
 * stores the result in a per-user cache keyed "ClaimRegisterPG-" plus the session user id, and
 * binds it to the pivot. The first submit also builds the pivot fields, drill-down columns and
 * client scripts. On later postbacks Page_Load rebinds the cached table, so drill-down callbacks,
 * summary changes and exports have data to work on. A cell click writes its indexes into two
 * hidden inputs and starts a grid callback with "D", which reads them back to fill the drill-down
 * grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.FintechAnalysis.Handlers;
using FenleRex.WelneLix.FintechAnalysis.Helper;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web;
using DevExpress.XtraPrinting;
using System.Text;

using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.FintechAnalysis.PivotGrids
{
    public partial class ClaimRegisterPivotGrid : System.Web.UI.Page
    {
        private int LoadCount = 0;
        /// <summary>
        /// Holds the hidden column index as posted, copied in Page_Load before any event handler
        /// runs; the first submit hands it to InitialiseDropDrill.
        /// </summary>
        private string columnIndexValue = "";
        private string rowIndexValue = "";
        PivotGridHelper PivotGridHelper = new PivotGridHelper();
        PivotGridExportHelper PivotGridExportHelper = new PivotGridExportHelper();
        /// <summary>
        /// Shared by Page_Load and btnSubmit_Click: the submit writes the table under the per-user
        /// key, and every later postback reads it back from the same key.
        /// </summary>
        DECacheHandler CacheHandler = new DECacheHandler();
        /// <summary>
        /// Guards BindGridView so the drill-down grid gets its data source at most once per
        /// request; as an instance field it starts false again on every request.
        /// </summary>
        private bool bounded;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a session holding the user info entry gets the pivot; any other request goes to
            // the login page.
            if (Session["USER_INFO_INSTANCE"] != null)
            {
                // The filter popup size is applied on every request, postbacks included.
                ASPxPivotGridClaim.OptionsCustomization.FilterPopupWindowMinWidth = 400;
                ASPxPivotGridClaim.OptionsCustomization.FilterPopupWindowMinHeight = 300;
                // The hidden inputs carry the indexes set by the cell-click script, or empty
                // strings once the popup closing script has cleared them.
                columnIndexValue = ColumnIndex.Value;
                rowIndexValue = RowIndex.Value;

                DataTable cacheDT = CacheHandler
                    .GetDataTableFromCache("ClaimRegisterPG-" + Session["USER_ID"]?.ToString());

                // The first GET binds nothing; the pivot gets data only after a submit, and
                // postbacks after that rebind the cached table.
                if (IsPostBack)
                {
                    if (cacheDT != null)
                    {
                        // Binding waits until fields exist, which first happens in
                        // btnSubmit_Click; binding a table to a pivot with no fields would show
                        // nothing useful.
                        if (ASPxPivotGridClaim.Fields.Count > 0)
                        {
                            ASPxPivotGridClaim.DataSource = cacheDT;
                            ASPxPivotGridClaim.DataBind();
                        }
                    }
                }
            }
            else
            {
                Response.Redirect("~/Login.aspx");
            }
        }
        /// <summary>
        /// Doubles each single quote so the value stays inside one SQL string literal: "a'b"
        /// becomes "a''b". A null value stays null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value?.Replace("'", "''");
        }
        /// <summary>
        /// Builds the query text by concatenation and returns the resulting table. Each row starts
        /// from a claim intimation (ant). It is left-joined to the latest-endorsement policy header
        /// in force on the event date, the insured item, settlement, assessment, registration,
        /// client, benefits and the agent, partner, region and channel tables. Because the join to
        /// TK_CLAIM_BENEFITS_T matches on claim number alone, a claim with several benefit rows
        /// appears once per benefit. The dates are formatted with DateFormats.DD_MON_YYYY_DASH, so
        /// the pivot sees them as text.
        /// </summary>
        public DataTable GetSourceData(string DateFrom, string DateTo)
        {
            // Each of the three aging columns is built the same way: whole years are
            // FLOOR(months/12), remaining months are FLOOR(MOD(months,12)), and days are counted
            // from the first date plus the whole months. Example: MONTHS_BETWEEN of 38.2 gives "3
            // Year  2 Months  " followed by the days left after adding 38 months. The amount CASEs
            // split by claim_status. 'A' takes the settlement amount as approved, and 'RJ' takes
            // the initial amount as declined. Every other status, 'C' included, takes the
            // settlement amount as outstanding, so a 'C' claim fills both the outstanding and the
            // cancelled column.
            StringBuilder StrBuild = new StringBuilder(
                        "SELECT" +
                        " to_char(ant.Reporting_Date, '"+ DateFormats.DD_MON_YYYY_DASH + "') AS Activity_Date_R" +
                        ", apct.CHANNEL_NAME AS Channel_R" +
                        ",aprg.PARTNER_REGION_NAME AS Region_R" +
                        ", A.PRODUCER_CODE AS Marketing_Executive_R" +
                        ",initcap(nvl(b.client_desc, '-')) Participant_Name_R" +
                        ",ant.POLICY_NO AS Policy_Number_R" +
                        ",i.FCL AS Free_Cover_Limit_Fcl_" +
                        ", to_char(A.GDH_ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS Policy_Start_Date_R" +
                        ",to_char( A.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS Policy_End_Date_R" +
                        ", CASE WHEN A.GDH_EXPIRY_DATE >= SYSDATE THEN 'ACTIVE' ELSE 'EXPIRED' END AS STATUS_R" +
                        ",ant.CLAIM_NO AS Claim_Code_R" +
                        ", ant.CLAIM_REFERENCE_NO AS System_Claim_R" +
                        ", i.FIRST_Name || ' ' || i.Last_Name Member_Name_R" +
                        ",i.Gender AS Gender_R" +
                        ",to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + "') AS Date_Of_Birth_R" +
                        ", i.AGE Age_R" +
                        ",i.CNIC_NO AS Cnic_R" +
                        ",i.PERSONAL_ID AS E_ID_R" +
                        ",i.ITEM_NO AS Cert_ID_R" +
                        ",i.ITEM_STATUS AS Status_Insured_R" +
                        ", to_char(i.Effective_Date, '" + DateFormats.DD_MON_YYYY_DASH + "') AS Effective_Date_R" +
                        ", FLOOR(MONTHS_BETWEEN( ant.EVENT_DATE, i.Effective_Date) / 12) || ' Year  ' ||" +
                        "FLOOR(MOD(MONTHS_BETWEEN(ant.EVENT_DATE, i.Effective_Date), 12)) || ' Months  ' ||" +
                        "TRUNC(ant.EVENT_DATE - ADD_MONTHS(i.Effective_Date, FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.Effective_Date)))) || ' Days  ' AS Aging_Effective_Event_R" +
                        ",ben.BENEFIT_TYPE_CODE AS Benefit_Code_R" +
                        ",ben.BENEFIT_DESC AS Benefit_Description_R" +
                        ",ant.CAUSE_OF_LOSS AS Cause_of_Event_R" +
                        ",ant.PROXIMATE_CAUSE AS Proximate_Cause_R" +
                        ",to_char(ant.EVENT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS Date_of_Event_R" +
                        ",ant.EVENT_PLACE AS Place_of_Event_R" +
                        ",to_char(ant.REPORTING_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS Claim_Intimation_Date_R" +
                        ",to_char(ant.RE_OPEN_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS Claim_Reopen_Date_R" +
                        ",FLOOR(MONTHS_BETWEEN( ant.REPORTING_DATE, ant.RE_OPEN_DATE) / 12) || ' Year  ' ||" +
                        " FLOOR(MOD(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.RE_OPEN_DATE), 12)) || ' Months  ' ||" +
                        "TRUNC(ant.REPORTING_DATE - ADD_MONTHS(ant.RE_OPEN_DATE, FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.RE_OPEN_DATE)))) || ' Days  ' AS Duration_Intimation_Event_R" +
                        ",ant.CLAIM_STATUS AS Claim_Status" +
                        ",to_char(tcs.Settlement_date, '" + DateFormats.DD_MON_YYYY_DASH + "') AS settlement_date" +
                        ",FLOOR(MONTHS_BETWEEN(tcs.Settlement_date, ant.EVENT_DATE) / 12) || ' Year  ' ||" +
                        "FLOOR(MOD(MONTHS_BETWEEN(tcs.Settlement_date, ant.EVENT_DATE), 12)) || ' Months  ' ||" +
                        "TRUNC(tcs.Settlement_date - ADD_MONTHS(ant.EVENT_DATE, FLOOR(MONTHS_BETWEEN(tcs.Settlement_date, ant.EVENT_DATE)))) || ' Days  ' AS Duration_Decision_Intimation_R" +
                        ",crt.INITIAL_CLAIM_AMOUNT AS Provisional_Amount_D" +
                        ",(SELECT MAX(GCC.DESIGNATION) AS DESIGNATION FROM GLAS_CLIENT_CONTACTPERSON_T GCC" +
                        " WHERE GCC.ORG_ID = A.ORG_ID AND GCC.CLIENT_CODE = A.PPS_PARTY_CODE AND GCC.contact_type = 'P') AS Designation_R" +
                        ", (SELECT MAX(GCC.Email) AS Email" +
                        " FROM GLAS_CLIENT_CONTACTPERSON_T GCC WHERE GCC.ORG_ID = A.ORG_ID AND GCC.CLIENT_CODE = A.PPS_PARTY_CODE AND GCC.contact_type = 'P') AS Email_R" +
                        ",(SELECT MAX(GCC.MOBILE_NO) AS Contact FROM GLAS_CLIENT_CONTACTPERSON_T GCC WHERE GCC.ORG_ID = A.ORG_ID AND GCC.CLIENT_CODE = A.PPS_PARTY_CODE" +
                        " AND GCC.contact_type = 'P') AS Contact_R" +
                        ",(SELECT MAX(GCC.CONTACT_NAME) AS Contact_Person FROM GLAS_CLIENT_CONTACTPERSON_T GCC WHERE" +
                        " GCC.ORG_ID = A.ORG_ID AND GCC.CLIENT_CODE = A.PPS_PARTY_CODE AND GCC.contact_type = 'P') AS Contact_Person_R" +

                        ",CASE" +
                        " WHEN ant.claim_status = 'A' THEN tcs.SETTLEMENT_AMOUNT ELSE 0" +
                        " END AS Approved_Amount_D" +
                        ",CASE WHEN ant.claim_status = 'RJ' THEN crt.INITIAL_CLAIM_AMOUNT" +
                        " ELSE 0 END AS Declined_Amount_R" +
                        ",CASE WHEN ant.claim_status NOT IN ('A', 'RJ') THEN tcs.SETTLEMENT_AMOUNT ELSE 0 END AS Oustanding_Amount_D" +
                        ",CASE WHEN ant.claim_status = 'C' THEN crt.INITIAL_CLAIM_AMOUNT ELSE 0 END AS Cancelled_R" +
                        ",ass.RETENTION_CLAIM_AMOUNT as Retention_Claim_Amount_D" +
                        ",ass.QUOTA_SHARE_AMOUNT as QUOTA_R" +
                        " FROM" +
                        "  TK_CLAIM_INTIMATION_T ant" +
                        " LEFT OUTER JOIN TK_DOC_HEADER_T A" +
                        " ON (ant.ORG_ID = A.ORG_ID" +
                        " AND ant.BRANCH_ID = A.BRANCH_ID" +
                        " AND ant.sub_product_code = A.sub_product_code" +
                        " AND ant.policy_no=A.MASTER_REF_NO" +
                        " AND A.RECORD_TYPE = CASE" +
                        " WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END" +
                        " AND TRUNC(ANT.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)" +
                        " AND A.endorsement_no = (SELECT max(dh.endorsement_no) FROM TK_DOC_HEADER_T dh WHERE dh.MASTER_REF_NO = a.master_ref_no))" +
                        " LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i" +
                        "  ON A.ORG_ID = i.ORG_ID AND A.BRANCH_ID = i.BRANCH_ID AND A.PRODUCT_CODE = i.product_code" +
                        " AND A.sub_product_code = i.sub_product_code AND A.takaful_type = i.takaful_type AND A.document_type = i.document_type" +
                        " AND A.record_type = i.record_type AND A.document_no = i.document_no AND A.document_year = i.document_year AND A.issue_count = i.issue_count" +
                        " AND A.endorsement_no = i.endorsement_no AND A.application_id = i.application_id AND ant.INSURED_ID = i.ITEM_NO" +
                        " LEFT OUTER JOIN" +
                        "  tk_claim_settlement_t tcs" +
                        " ON" +
                        " tcs.ORG_ID = ant.ORG_ID AND tcs.BRANCH_ID = ant.BRANCH_ID AND tcs.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE AND tcs.APPLICATION_ID = ant.APPLICATION_ID" +
                        " AND tcs.CLAIM_NO = ant.CLAIM_NO" +
                        " LEFT OUTER JOIN" +
                        "  TK_CLAIM_ASSESSMENT_T ass ON ass.ORG_ID = ant.ORG_ID AND ass.BRANCH_ID = ant.BRANCH_ID" +
                        " AND ass.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE AND ass.APPLICATION_ID = ant.APPLICATION_ID AND ass.CLAIM_NO = ant.CLAIM_NO" +
                        " LEFT OUTER JOIN claim_Registration_t crt ON ant.ORG_ID = crt.ORG_ID AND ant.BRANCH_ID = crt.BRANCH_ID AND ant.SUB_PRODUCT_CODE = crt.SUB_PRODUCT_CODE" +
                        " AND ant.APPLICATION_ID = crt.APPLICATION_ID AND ant.CLAIM_NO = crt.CLAIM_NO" +

                        " LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)" +

                        " LEFT OUTER JOIN" +
                        " TK_CLAIM_BENEFITS_T  BA" +
                        "  ON BA.ORG_ID = ant.ORG_ID AND " +
                        " BA.BRANCH_ID = ant.BRANCH_ID AND " +
                        " BA.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE AND BA.CLAIM_NO = ant.CLAIM_NO" +
                        "    LEFT OUTER JOIN" +

                        "   glas_benefit_setup_t ben" +
                        "   ON (BA.org_id = ben.org_id AND BA.benefit_code = ben.BENEFIT_CODE)" +
                        "   LEFT OUTER JOIN" +
                        " AM_AGENT_T agtt ON (A.org_id = agtt.org_id" +
                        " AND A.PRODUCER_CODE = agtt.AGENT_Id)" +
                        " LEFT OUTER JOIN" +
                        "  AM_PARTNER_T apr ON (apr.org_id = agtt.org_id" +
                        " AND APR.IS_PARTNER=0)" +
                        " LEFT OUTER JOIN" +
                        "  AM_PARTNER_BRANCHES_T BR ON " +
                        "(BR.ORG_ID=APR.ORG_ID AND BR.PARTNER_ID=APR.PARTNER_ID)" +
                        " LEFT OUTER JOIN" +
                        "  AM_PARTNER_REGION_T aprg ON (BR.org_id = aprg.org_id AND BR.partner_id = aprg.partner_id AND BR.REGION_ID=APRG.PARTNER_REGION_ID)" +
                        " LEFT OUTER JOIN" +
                        "  AM_PARTNER_CHANNEL_T apc ON (apr.org_id = apc.org_id AND apr.partner_id = apc.partner_id)" +
                        "   LEFT OUTER JOIN" +
                        "  AM_DISTRIBUTION_CHANNEL_T apct ON (apct.org_id = apc.org_id" +
                        " AND apct.CHANNEL_ID=apc.CHANNEL_ID)" +
                        " WHERE ant.ORG_ID = 5 AND ant.EVENT_DATE BETWEEN TO_DATE('" + EscapeSqlValue(DateFrom) + "', 'dd-mm-yyyy') and TO_DATE('" + EscapeSqlValue(DateTo) + "', 'dd-mm-yyyy')");

            return DB.ExecuteQuery(StrBuild.ToString());
        }
        /// <summary>
        /// Returns the pivot's cell-click script, which is handed to InitialiseDropDrill. Braces
        /// are doubled because the text passes through string.Format. ClientID supplies the
        /// rendered element ids of the hidden inputs. The 'D' argument is the value that
        /// ASPxGridView1_CustomCallback checks before it binds.
        /// </summary>
        protected string GetJSCellClickHandler()
        {
            return string.Format(@"function (s, e) {{
            var columnIndex = document.getElementById('{0}'),
            rowIndex = document.getElementById('{1}');
            columnIndex.value = e.ColumnIndex;
            rowIndex.value = e.RowIndex;
            GridView.PerformCallback('D');
            ShowDrillDown();
        }}", ColumnIndex.ClientID, RowIndex.ClientID);
        }
        /// <summary>
        /// Returns the popup closing script. It blanks both hidden inputs and hides the grid, so
        /// the next postback reads empty index strings.
        /// </summary>
        protected string GetJSPopupClosingHandler()
        {
            return string.Format(@"function (s, e) {{
            var columnIndex = document.getElementById('{0}'),
            rowIndex = document.getElementById('{1}');
            columnIndex.value = '';
            rowIndex.value = '';
            GridView.SetVisible(false);
        }}", ColumnIndex.ClientID, RowIndex.ClientID);
        }
        /// <summary>
        /// Turns the posted pivot column and row indexes into the rows behind that cell. int.Parse
        /// throws a FormatException on an empty or non-numeric string, for example after the
        /// closing script has blanked the inputs.
        /// </summary>
        protected void BindGridView(string columnIndex, string rowIndex)
        {
            if (bounded) return;
            bounded = true;
            ASPxGridView1.DataSource = ASPxPivotGridClaim
                .CreateDrillDownDataSource(int.Parse(columnIndex), int.Parse(rowIndex));
            ASPxGridView1.DataBind();
        }
        protected void ASPxGridView1_CustomCallback(object sender,
            DevExpress.Web.ASPxGridViewCustomCallbackEventArgs e)
        {
            // Only the first '|' part decides whether to bind. "D" and "D|x" both bind, but only a
            // bare "D" passes the later check that sets the popup flag.
            string[] parameters = e.Parameters.Split('|');
            if (parameters[0] != "D") return;

            BindGridView(ColumnIndex.Value, RowIndex.Value);

            // Resets paging so every new drill-down opens on its first page, not on the page left
            // over from the previous cell.
            ASPxGridView1.PageIndex = 0;

            // JSProperties entries are sent back to the client with the callback, where the page
            // script can read cpShowDrillDownWindow.
            if (e.Parameters == "D")
                ASPxPivotGridClaim.JSProperties["cpShowDrillDownWindow"] = true;
        }
        /// <summary>
        /// Renames every field in the data area to "column (summary type)". For example,
        /// Approved_Amount_D summed becomes "Approved_Amount_D (Sum)", and the header is unbolded.
        /// The cast assumes each data field is bound through DataSourceColumnBinding; any other
        /// binding throws InvalidCastException.
        /// </summary>
        protected void CbPivotSummaryType_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (PivotGridField field in this.ASPxPivotGridClaim.Fields)
            {
                if (field.Area == DevExpress.XtraPivotGrid.PivotArea.DataArea)
                {
                    field.HeaderStyle.Font.Bold = false;
                    field.HeaderStyle.HoverStyle.Font.Bold = false;
                    field.Caption = String.Format("{0} ({1})",
                        ((DataSourceColumnBinding)field.DataBinding).ColumnName, field.SummaryType.ToString());
                }
            }
        }
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // The option selected in the combo box is passed through as an index, and the export
            // helper uses it to choose the output format.
            PivotGridExportHelper
                .ExportPivotGrid("PivotGrid", PivotExportOption.SelectedIndex, ASPxPivotGridExporter1);
        }
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // In a .NET custom format the "/" is replaced by the current culture's date separator,
            // so the text sent to the query depends on the server culture.
            DataTable dtData = GetSourceData(deStart.Date.ToString("dd/MM/yyyy"), deEnd.Date.ToString("dd/MM/yyyy"));
            // On the first load of this page, the pivot fields, drill-down columns and cell-click
            // script are all built from the returned columns. On later loads only the data is
            // swapped, so the query's column list must stay the same between loads.
            if (ASPxPivotGridClaim.Fields.Count == 0)
            {
                // Removing and then adding replaces the old table for this user, so the next
                // postback's Page_Load rebinds the newly chosen date range and not the previous
                // one.
                CacheHandler.RemoveCacheByKey("ClaimRegisterPG-" + Session["USER_ID"]?.ToString());
                CacheHandler.AddCacheByKey("ClaimRegisterPG-" + Session["USER_ID"]?.ToString(), dtData);
                // Pivot fields and drill-down columns are both created from the returned table's
                // columns, which is why this branch runs only while the pivot has no fields.
                PivotGridHelper.SetPivotGridField(dtData, ASPxPivotGridClaim);
                PivotGridHelper.SetDrillDownGridFields(dtData, ASPxGridView1);

                ASPxPivotGridClaim.DataSource = dtData;
                ASPxPivotGridClaim.DataBind();
                ASPxPivotGridClaim.Visible = true;

                // Receives the indexes read in Page_Load and both scripts, which link cell clicks
                // to the popup and the hidden inputs.
                PivotGridHelper.InitialiseDropDrill(columnIndexValue, rowIndexValue
                    , ASPxPivotGridClaim, ASPxPivotDrillPopup, ASPxGridView1,
                    GetJSCellClickHandler(), GetJSPopupClosingHandler());
            }
            else
            {
                // Later submits only refresh the cache and the data; the fields built on the first
                // submit are reused, so they must match the new table's columns.
                CacheHandler.RemoveCacheByKey("ClaimRegisterPG-" + Session["USER_ID"]?.ToString());
                CacheHandler.AddCacheByKey("ClaimRegisterPG-" + Session["USER_ID"]?.ToString(), dtData);
                ASPxPivotGridClaim.DataSource = dtData;
                ASPxPivotGridClaim.DataBind();
                ASPxPivotGridClaim.Visible = true;
            }
        }
        protected void BtnBack_Click(object sender, EventArgs e)
        {
           
        }
    }
}
