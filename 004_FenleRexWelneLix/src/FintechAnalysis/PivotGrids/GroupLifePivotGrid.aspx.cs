/*
 * Serves a group life pivot report. A submit runs a two-part Oracle UNION ALL over posted
 * installments in a date range, caches the resulting DataTable per user under "GLPG-" plus the
 * session USER_ID, and binds it to ASPxPivotGridGLAS. Later postbacks rebind the pivot from that
 * cache instead of querying again, and the back button clears the entry. Clicking a pivot cell
 * writes the cell's column and row index into two hidden inputs and fires a 'D' grid callback,
 * which builds drill-down rows for ASPxGridView1 from those indexes. Page_Load runs before the
 * click handlers, so the hidden values it copies are the ones btnSubmit_Click hands to
 * InitialiseDropDrill.
 */
using DevExpress.Data.Filtering;
using DevExpress.Web;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.XtraPivotGrid;
using System;
using System.Configuration;
using System.Data;
using FenleRex.WelneLix.FintechAnalysis.Handlers;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.FintechAnalysis.Models;
using FenleRex.WelneLix.FintechAnalysis.Helper;
using System.Data.Common;
using FenleRex.DordaTia.Utils;
using System.Text;

namespace FenleRex.WelneLix.FintechAnalysis.PivotGrids
{
    public partial class GroupLifePivotGrid : System.Web.UI.Page
    {
        private int LoadCount = 0;
        /// <summary>
        /// Copies of the hidden ColumnIndex and RowIndex inputs, refreshed on every Page_Load and
        /// passed to InitialiseDropDrill by btnSubmit_Click.
        /// </summary>
        private string ColumnIndexValue = "";
        private string RowIndexValue = "";
        /// <summary>
        /// Guards BindGridView so the drill-down grid is bound at most once per request; each
        /// request gets a new page instance, so it starts at false.
        /// </summary>
        private bool bounded = false;
        readonly PivotGridHelper PivotGridHelper = new PivotGridHelper();
        readonly PivotGridExportHelper PivotGridExportHelper = new PivotGridExportHelper();
        /// <summary>
        /// Stores the per-user table under the "GLPG-" key used by Page_Load, btnSubmit_Click and
        /// BtnBack_Click; if USER_ID is missing, the ?. yields null and the key is just "GLPG-".
        /// </summary>
        readonly DECacheHandler CacheHandler = new DECacheHandler();

        /// <summary>
        /// Without Session["USER_INFO_INSTANCE"] every request is sent to the login page; otherwise
        /// it reads the cached table, captures the hidden drill-down indexes and, on postbacks
        /// only, rebinds the pivot.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Condition to check session is available or not
            if (Session["USER_INFO_INSTANCE"] != null)
            {
                ASPxPivotGridGLAS.OptionsCustomization.FilterPopupWindowMinWidth = 400;
                ASPxPivotGridGLAS.OptionsCustomization.FilterPopupWindowMinHeight = 300;

                //BINDING CACHE DATA INTO VARIABLE
                DataTable cacheFetchDataTable = CacheHandler.GetDataTableFromCache("GLPG-" + Session["USER_ID"]?.ToString());

                // Export Clicked Handling Row Column Index

                ColumnIndexValue = ColumnIndex.Value;
                // After the closing script has run, both hidden inputs hold empty strings.
                RowIndexValue = RowIndex.Value;

                // On the first GET nothing is bound, so the pivot has no data until Submit fills
                // the cache; a postback with no cache entry also leaves it unbound.
                if (IsPostBack)
                {
                    //Pivot Grid Binding with cache value
                    if (cacheFetchDataTable != null)
                    {
                        // Rebinding from the cache gives the drill-down callback data to work on
                        // without running GetSourceData again.
                        ASPxPivotGridGLAS.DataSource = cacheFetchDataTable;
                        ASPxPivotGridGLAS.DataBind();
                    }
                }
            }
            else
            {
                //Relocating Login Page when session close 
                Response.Redirect("~/Login.aspx");
            }
        }


        /// <summary>
        /// Returns one row per posted benefit installment in the date range by joining two SELECTs
        /// with UNION ALL; both must keep the same column count and order, and rows are not
        /// de-duplicated. DateFrom and DateTo are written into the SQL text as TO_DATE arguments
        /// with the mask 'dd-mm-yyyy'.
        /// </summary>
        public DataTable GetSourceData(string DateFrom, string DateTo)
        {
            // First branch: every document except ALT_UNDWT alterations, with rates taken as
            // stored from GLAS_DOC_INSURED_BENEFIT_T.
            StringBuilder sb = new StringBuilder("SELECT i.POLICY_ITEM IS_COMMISSION_ITEM_R,CL.CLIENT_DESC CLIENT_DESCRIPTION_R,dh.master_ref_no POLICY_NUMBER_R_DD,dh.alteration_type ALTERATION_TYPE_R,dh.record_type RECORD_TYPE_N,i.item_No ITEM_NUMBER_N,");
            // Date columns come back as text formatted by DateFormats.DD_MON_YYYY_DASH, so the
            // DataTable holds strings rather than dates for them.
            sb.Append(" i.first_name FIRST_NAME_R,i.cnic_no CNIC_NUMBER_R,TO_CHAR(i.date_of_birth,'"+DateFormats.DD_MON_YYYY_DASH+"') DOB_R,i.age AGE_R,TO_CHAR(dh.gdh_comm_date,'" + DateFormats.DD_MON_YYYY_DASH + "') POLICY_START_DATE_R, TO_CHAR(dh.gdh_expiry_date,'" + DateFormats.DD_MON_YYYY_DASH + "') POLICY_END_DATE_R, TO_CHAR(i.effective_date,'" + DateFormats.DD_MON_YYYY_DASH + "') CONTRACT_START_DATE_R, TO_CHAR(dh.gdh_expiry_date,'" + DateFormats.DD_MON_YYYY_DASH + "') CONTRACT_END_DATE_R,");
            sb.Append(" dh.payment_mode PAYMENT_MODE_R,dh.endorsement_no ENDORSEMENT_NUMBER_R_DD,b.LOADING_PERCENT LOADING_PERCENT_R,bs.BENEFIT_DESC BENEFIT_DESCRIPTION_C,");
            sb.Append(" ibs.SUM_ASSURED SUM_ASSURED_D,ibs.NET_RATE NET_RATE_R,ibs.GROSS_RATE GROSS_RATE_D,ibs.RETENTION_SA RETENTION_SA_D,ibs.QUOTA_SHARE_SA QUOTA_SHARE_SA_D,ib.SERIAL_NO INSTALLMENT_NUMBER_R,TO_CHAR(ib.DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') INSTALLMENT_DATE_FROM_R, TO_CHAR(ib.PERIOD_END_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') INSTALLMENT_DATE_TO_R,");
            sb.Append(" ib.INSTALLMENT_DAYS INSTALLMENT_DAYS_R,ib.GROSS_CONTRIBUTION GROSS_CONTRIBUTION_D,ib.WAKALA_AMOUNT WAKALA_AMOUNT_D,ib.SPECIAL_DISCOUNT SPECIAL_DISCOUNT_D,ib.GROSS_CONT_AFTER_DISC GROSS_CONTRIBUTION_DISCOUNT_D,");
            // In this branch, the posting tag, user and date are read from the installment table
            // ibo, not from ib.
            sb.Append(" ib.QUOTA_SHARE_CONTRIBUTION QUOTA_SHARE_CONTRIBUTION_D,ib.OSF OSF_R,ib.PTF PTF_R,ibo.POSTING_TAG POSTING_TAG_R,ibo.POST_USER POST_USER_R,TO_CHAR(ibo.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') POST_DATE_R FROM tk_doc_header_t dh INNER JOIN GLAS_DOC_INSURED_ITEMS_T i");
            sb.Append(" ON (dh.org_id = i.org_id AND dh.branch_id = i.branch_id AND dh.product_code = i.product_code AND dh.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE");
            sb.Append(" AND dh.TAKAFUL_TYPE = i.TAKAFUL_TYPE AND dh.DOCUMENT_TYPE = i.DOCUMENT_TYPE AND dh.DOCUMENT_NO = i.DOCUMENT_NO AND dh.record_type = i.record_type");
            sb.Append(" AND dh.DOCUMENT_YEAR = i.DOCUMENT_YEAR AND dh.ISSUE_COUNT = i.ISSUE_COUNT AND dh.ENDORSEMENT_NO = i.ENDORSEMENT_NO AND dh.APPLICATION_ID = i.APPLICATION_ID)");
            sb.Append(" INNER JOIN GLAS_DOC_ITEM_BENEFIT_INSTMT_T ib ON (    i.org_id = ib.org_id AND i.branch_id = ib.branch_id AND i.product_code = ib.product_code");
            sb.Append(" AND i.SUB_PRODUCT_CODE = ib.SUB_PRODUCT_CODE AND i.TAKAFUL_TYPE = ib.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = ib.DOCUMENT_TYPE AND i.DOCUMENT_NO = ib.DOCUMENT_NO");
            sb.Append(" AND i.record_type = ib.record_type AND i.DOCUMENT_YEAR = ib.DOCUMENT_YEAR AND i.ISSUE_COUNT = ib.ISSUE_COUNT AND i.ENDORSEMENT_NO = ib.ENDORSEMENT_NO");
            sb.Append(" AND i.APPLICATION_ID = ib.APPLICATION_ID AND i.item_no = ib.item_no) INNER JOIN GLAS_DOC_INSURED_BENEFIT_T ibs ON (ib.org_id = ibs.org_id");
            sb.Append(" AND ib.branch_id = ibs.branch_id AND ib.product_code = ibs.product_code AND ib.SUB_PRODUCT_CODE = ibs.SUB_PRODUCT_CODE AND ib.TAKAFUL_TYPE = ibs.TAKAFUL_TYPE");
            sb.Append(" AND ib.DOCUMENT_TYPE = ibs.DOCUMENT_TYPE AND ib.DOCUMENT_NO = ibs.DOCUMENT_NO AND ib.record_type = ibs.record_type AND ib.DOCUMENT_YEAR = ibs.DOCUMENT_YEAR");
            sb.Append(" AND ib.ISSUE_COUNT = ibs.ISSUE_COUNT AND ib.ENDORSEMENT_NO = ibs.ENDORSEMENT_NO AND ib.APPLICATION_ID = ibs.APPLICATION_ID AND ib.item_no = ibs.item_no");
            sb.Append(" AND ib.benefit_code = ibs.benefit_code) INNER JOIN GLAS_DOC_ITEM_INSTALLMENTS_T ibo ON (ib.org_id = ibo.org_id AND ib.branch_id = ibo.branch_id");
            sb.Append(" AND ib.product_code = ibo.product_code AND ib.SUB_PRODUCT_CODE = ibo.SUB_PRODUCT_CODE AND ib.TAKAFUL_TYPE = ibo.TAKAFUL_TYPE");
            // The installment row is matched on the same key plus serial number, but always with
            // record type 'O' rather than the benefit row's own record type.
            sb.Append(" AND ib.DOCUMENT_TYPE = ibo.DOCUMENT_TYPE AND ib.DOCUMENT_NO = ibo.DOCUMENT_NO AND  ibo.record_type ='O' AND ib.DOCUMENT_YEAR = ibo.DOCUMENT_YEAR");
            sb.Append(" AND ib.ISSUE_COUNT = ibo.ISSUE_COUNT AND ib.ENDORSEMENT_NO = ibo.ENDORSEMENT_NO AND ib.APPLICATION_ID = ibo.APPLICATION_ID");
            sb.Append(" AND ib.item_no = ibo.item_no and IB.SERIAL_NO = ibo.SERIAL_NO) INNER JOIN GLAS_DOC_BENEFIT_T b ON (ibs.org_id = b.org_id");
            sb.Append(" AND ibs.branch_id = b.branch_id AND ibs.product_code = b.product_code AND ibs.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND ibs.TAKAFUL_TYPE = b.TAKAFUL_TYPE");
            sb.Append(" AND ibs.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND ibs.DOCUMENT_NO = b.DOCUMENT_NO AND ibs.record_type = b.record_type AND ibs.DOCUMENT_YEAR = b.DOCUMENT_YEAR");
            sb.Append(" AND ibs.ISSUE_COUNT = b.ISSUE_COUNT AND ibs.ENDORSEMENT_NO = b.ENDORSEMENT_NO AND ibs.APPLICATION_ID = b.APPLICATION_ID AND ibs.benefit_code = b.benefit_code)");
            sb.Append(" INNER JOIN GLAS_BENEFIT_SETUP_T bs ON (bs.org_id = b.org_id and bs.application_id=b.application_id AND bs.benefit_code = b.benefit_code )");
            // Keeps original documents (endorsement 0) and endorsements that carry an alteration
            // type.
            sb.Append(" INNER JOIN GLAS_CLIENT_SETUP_T cl ON (dh.org_id=cl.org_id and dh.pps_party_code = cl.client_code) WHERE (dh.endorsement_no = 0 OR dh.alteration_type IS NOT NULL)");
            // A FINANCIAL header with record type 'O' compares 'O' with '-' and is dropped; every
            // other row compares its record type with itself and passes unless it is null. NVL
            // turns a null alteration type into 'N', so such rows stay in this branch.
            sb.Append(" and dh.record_type = case when NVL(dh.alteration_type,'N')='FINANCIAL' and dh.record_type ='O' THEN '-' ELSE DH.RECORD_TYPE END AND DH.document_type = 'P'and NVL(dh.alteration_type,'N')<>'ALT_UNDWT'");
            // Only rows with POSTING_TAG 'Y' on the benefit installment count; the date test
            // closes this branch before UNION ALL.
            sb.Append(" AND ib.POSTING_TAG  ='Y' AND TO_CHAR(ib.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') BETWEEN TO_DATE('" + DateFrom+ "', 'dd-mm-yyyy') and TO_DATE('" + DateTo + "', 'dd-mm-yyyy')  union all");
            // Second branch: only ALT_UNDWT documents, with benefits read from
            // GLAS_DOC_INSURED_BENEFIT_uw_T and posting fields from ib; the two opposite NVL tests
            // keep the branches disjoint.
            sb.Append(" SELECT i.POLICY_ITEM IS_COMMISSION_ITEM_R,CL.CLIENT_DESC CLIENT_DESCRIPTION_R,dh.master_ref_no POLICY_NUMBER_R_DD,dh.alteration_type ALTERATION_TYPE_R,dh.record_type RECORD_TYPE_N,i.item_No ITEM_NUMBER_N,i.first_name FIRST_NAME_R,");
            sb.Append(" i.cnic_no CNIC_NUMBER_R,TO_CHAR(i.date_of_birth,'" + DateFormats.DD_MON_YYYY_DASH + "') DOB_R,i.age AGE_R,TO_CHAR(dh.gdh_comm_date,'" + DateFormats.DD_MON_YYYY_DASH + "') POLICY_START_DATE_R, TO_CHAR(dh.gdh_expiry_date,'" + DateFormats.DD_MON_YYYY_DASH + "') POLICY_END_DATE_R, TO_CHAR(i.effective_date,'" + DateFormats.DD_MON_YYYY_DASH + "') CONTRACT_START_DATE_R, TO_CHAR(dh.gdh_expiry_date,'" + DateFormats.DD_MON_YYYY_DASH + "') CONTRACT_END_DATE_R,");
            sb.Append(" dh.payment_mode PAYMENT_MODE_R,dh.endorsement_no ENDORSEMENT_NUMBER_R_DD,b.LOADING_PERCENT LOADING_PERCENT_R,bs.BENEFIT_DESC BENEFIT_DESCRIPTION_C,");
            // Each rate adds the underwriting loading to the base rate, with NVL counting a
            // missing part as 0: a null loading and a base of 1.5 give 1.5, where a plain sum
            // would be null.
            sb.Append(" ibs.SUM_ASSURED SUM_ASSURED_D,nvl(ibs.UW_LOADING_NET_RATE,0) + nvl(ibs.NET_RATE ,0) NET_RATE_R,nvl(ibs.UW_LOADING_GROSS_RATE,0) + nvl(ibs.GROSS_RATE ,0) GROSS_RATE_D,");
            sb.Append(" ibs.RETENTION_SA RETENTION_SA_D,ibs.QUOTA_SHARE_SA QUOTA_SHARE_SA_D,ib.SERIAL_NO INSTALLMENT_NUMBER_R,TO_CHAR(ib.DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') INSTALLMENT_DATE_FROM_R, TO_CHAR(ib.PERIOD_END_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') INSTALLMENT_DATE_TO_R,ib.INSTALLMENT_DAYS INSTALLMENT_DAYS_R,");
            sb.Append(" ib.GROSS_CONTRIBUTION GROSS_CONTRIBUTION_D,ib.WAKALA_AMOUNT WAKALA_AMOUNT_D,ib.SPECIAL_DISCOUNT SPECIAL_DISCOUNT_D,ib.GROSS_CONT_AFTER_DISC GROSS_CONTRIBUTION_DISCOUNT_D,ib.QUOTA_SHARE_CONTRIBUTION QUOTA_SHARE_CONTRIBUTION_D,ib.OSF OSF_R,ib.PTF PTF_R,ib.POSTING_TAG POSTING_TAG_R,");
            sb.Append(" ib.POST_USER POST_USER_R,TO_CHAR(ib.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') POST_DATE_R FROM tk_doc_header_t dh INNER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (dh.org_id = i.org_id AND dh.branch_id = i.branch_id");
            sb.Append(" AND dh.product_code = i.product_code AND dh.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE AND dh.TAKAFUL_TYPE = i.TAKAFUL_TYPE  AND dh.DOCUMENT_TYPE = i.DOCUMENT_TYPE");
            sb.Append(" AND dh.DOCUMENT_NO = i.DOCUMENT_NO AND dh.record_type = i.record_type AND dh.DOCUMENT_YEAR = i.DOCUMENT_YEAR AND dh.ISSUE_COUNT = i.ISSUE_COUNT");
            sb.Append(" AND dh.ENDORSEMENT_NO = i.ENDORSEMENT_NO AND dh.APPLICATION_ID = i.APPLICATION_ID) INNER JOIN GLAS_DOC_ITEM_BENEFIT_INSTMT_T ib");
            sb.Append(" ON (i.org_id = ib.org_id AND i.branch_id = ib.branch_id AND i.product_code = ib.product_code AND i.SUB_PRODUCT_CODE = ib.SUB_PRODUCT_CODE");
            sb.Append(" AND i.TAKAFUL_TYPE = ib.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = ib.DOCUMENT_TYPE AND i.DOCUMENT_NO = ib.DOCUMENT_NO AND i.record_type = ib.record_type");
            sb.Append(" AND i.DOCUMENT_YEAR = ib.DOCUMENT_YEAR AND i.ISSUE_COUNT = ib.ISSUE_COUNT AND i.ENDORSEMENT_NO = ib.ENDORSEMENT_NO AND i.APPLICATION_ID = ib.APPLICATION_ID");
            sb.Append(" AND i.item_no = ib.item_no) INNER JOIN GLAS_DOC_INSURED_BENEFIT_uw_T ibs ON (ib.org_id = ibs.org_id AND ib.branch_id = ibs.branch_id");
            sb.Append(" AND ib.product_code = ibs.product_code AND ib.SUB_PRODUCT_CODE = ibs.SUB_PRODUCT_CODE AND ib.TAKAFUL_TYPE = ibs.TAKAFUL_TYPE AND ib.DOCUMENT_TYPE = ibs.DOCUMENT_TYPE");
            sb.Append(" AND ib.DOCUMENT_NO = ibs.DOCUMENT_NO AND ib.record_type = ibs.record_type AND ib.DOCUMENT_YEAR = ibs.DOCUMENT_YEAR AND ib.ISSUE_COUNT = ibs.ISSUE_COUNT");
            sb.Append(" AND ib.ENDORSEMENT_NO = ibs.ENDORSEMENT_NO AND ib.APPLICATION_ID = ibs.APPLICATION_ID AND ib.item_no = ibs.item_no AND ib.benefit_code = ibs.benefit_code)");
            sb.Append(" INNER JOIN GLAS_DOC_BENEFIT_T b ON (ibs.org_id = b.org_id AND ibs.branch_id = b.branch_id AND ibs.product_code = b.product_code");
            sb.Append(" AND ibs.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND ibs.TAKAFUL_TYPE = b.TAKAFUL_TYPE AND ibs.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND ibs.DOCUMENT_NO = b.DOCUMENT_NO");
            sb.Append(" AND ibs.record_type = b.record_type AND ibs.DOCUMENT_YEAR = b.DOCUMENT_YEAR AND ibs.ISSUE_COUNT = b.ISSUE_COUNT AND ibs.ENDORSEMENT_NO = b.ENDORSEMENT_NO");
            sb.Append(" AND ibs.APPLICATION_ID = b.APPLICATION_ID AND ibs.benefit_code = b.benefit_code) INNER JOIN GLAS_BENEFIT_SETUP_T bs");
            sb.Append(" ON (bs.org_id = b.org_id and bs.application_id=b.application_id AND bs.benefit_code = b.benefit_code ) INNER JOIN GLAS_CLIENT_SETUP_T cl");
            sb.Append(" ON (dh.org_id=cl.org_id and dh.pps_party_code = cl.client_code)  WHERE (dh.endorsement_no = 0 OR dh.alteration_type IS NOT NULL)");
            // Unlike the first branch, there is no record-type CASE filter here beyond the joins.
            sb.Append(" AND DH.document_type = 'P' and NVL(dh.alteration_type,'N')='ALT_UNDWT' AND ib.POSTING_TAG  ='Y' AND TO_CHAR(ib.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')");
            sb.Append(" BETWEEN TO_DATE('" + DateFrom + "', 'dd-mm-yyyy') and TO_DATE('" + DateTo + "', 'dd-mm-yyyy')");
            // Runs the finished text through DB.ExecuteQuery and returns its table as is.
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Builds the client cell-click script. It stores e.ColumnIndex and e.RowIndex in the
        /// hidden inputs, found by ClientID because rendered ids can differ from server ids. It
        /// then sends 'D', the value ASPxGridView1_CustomCallback tests for, and calls
        /// ShowDrillDown. Doubled braces escape string.Format.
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
        /// Builds the popup-closing script, which empties both hidden inputs and hides GridView, so
        /// the next request does not carry the closed cell's indexes.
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
        /// Fills ASPxGridView1 with the pivot's drill-down rows for one cell; for example, "2" and
        /// "0" give the source records behind column 2, row 0. Int32.Parse throws on an empty or
        /// non-numeric index, such as the empty strings the closing script writes.
        /// </summary>
        protected void BindGridView(string columnIndex, string rowIndex)
        {

            // A second call in the same request returns without rebinding.
            if (bounded) return;
            bounded = true;

            ASPxGridView1.DataSource = ASPxPivotGridGLAS.CreateDrillDownDataSource(Int32.Parse(columnIndex), Int32.Parse(rowIndex));
            ASPxGridView1.DataBind();
        }

        protected void ASPxGridView1_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            // Only the part before the first '|' picks the action, so "D" and "D|anything" both
            // bind.
            string[] args = e.Parameters.Split('|');
            if (args[0] == "D")
            {

                BindGridView(ColumnIndex.Value, RowIndex.Value);
                // Resets to the first page, so a new cell's rows do not open at the previous
                // cell's page.
                ASPxGridView1.PageIndex = 0;
                // The flag is set only when the whole parameter is exactly "D"; "D|x" binds but
                // leaves it unset.
                if (e.Parameters == "D") ASPxPivotGridGLAS.JSProperties["cpShowDrillDownWindow"] = true;
            }
        }

        /// <summary>
        /// Recaptions every data-area field as its column name plus its current summary type; for
        /// example, SUM_ASSURED_D with Sum becomes "SUM_ASSURED_D (Sum)". Building from the column
        /// name, not the old caption, keeps repeated calls from stacking suffixes. The summary type
        /// itself is only read here.
        /// </summary>
        protected void CbPivotSummaryType_SelectedIndexChanged(object sender, EventArgs e)
        {
#pragma warning disable DX0039 // 'Style' member is obsolete
            foreach (PivotGridField field in ASPxPivotGridGLAS.Fields)
            {
                if (field.Area == PivotArea.DataArea)
                {
#pragma warning disable DX0026 // 'Font' member is obsolete
                    // Header text is set to normal weight, both plain and hovered.
                    field.HeaderStyle.Font.Bold = false;
                    field.HeaderStyle.HoverStyle.Font.Bold = false;
#pragma warning restore DX0026 // 'Font' member is obsolete
                    // The cast expects a column binding; a data field bound any other way would
                    // throw InvalidCastException.
                    field.Caption = string.Format("{0} ({1})", ((DataSourceColumnBinding)field.DataBinding).ColumnName, field.SummaryType.ToString());
                }
            }
        }
#pragma warning restore DX0039 // 'Style' member is obsolete


        /// <summary>
        /// Hands the export format index chosen in PivotExportOption, the name "PivotGrid" and the
        /// exporter control to PivotGridExportHelper.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            PivotGridExportHelper.ExportPivotGrid("PivotGrid", PivotExportOption.SelectedIndex, ASPxPivotGridExporter1);
        }

        /// <summary>
        /// Always queries fresh data for the chosen range. With no cache entry it builds pivot and
        /// drill-down fields from the result. With an entry it replaces it and builds fields only
        /// if the pivot has none. Both paths bind and show the pivot and set up drill-down with the
        /// two client scripts.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            DataTable SourceDataTable = new DataTable();

            //BINDING CACHE DATA INTO VARIABLE
            DataTable cacheFetchDataTable = CacheHandler.GetDataTableFromCache("GLPG-" + Session["USER_ID"]?.ToString());

            //CONDITION WHEN THE CACHE NOT AVAILABLE FIRST TIME.
            if (cacheFetchDataTable == null)
            {
                // The dates go in as day/month/year text taken from the two date editors.
                SourceDataTable = GetSourceData(deStart.Date.ToString("dd/MM/yyyy"), deEnd.Date.ToString("dd/MM/yyyy"));

                //Insert Source Data Table to Cache
                CacheHandler.AddCacheByKey("GLPG-" + Session["USER_ID"]?.ToString(), SourceDataTable);

                //Setting the PivotGrid setting like DropDrill,Value,Column,Drilldown etc
                PivotGridHelper.SetPivotGridField(SourceDataTable, ASPxPivotGridGLAS);
                PivotGridHelper.SetDrillDownGridFields(SourceDataTable, ASPxGridView1);

                //BINDING SOURCE DATA TABLE INTO PIVOTGRID
                ASPxPivotGridGLAS.DataSource = SourceDataTable;
                ASPxPivotGridGLAS.DataBind();
                // The pivot becomes visible only after a Submit has bound data.
                ASPxPivotGridGLAS.Visible = true;
                //LOADING THE DROPDRILL INTO THE PIVOTGRID
                PivotGridHelper.InitialiseDropDrill(ColumnIndexValue, RowIndexValue, ASPxPivotGridGLAS, ASPxPivotDrillPopup, ASPxGridView1, GetJSCellClickHandler(), GetJSPopupClosingHandler());
            }
            // CONDITION WHEN THE CACHE AVAILABLE.
            else
            {
                // Click events arrive on postbacks, so this is the refresh path whenever a cached
                // table already exists.
                if (IsPostBack)
                {
                    //CACHE REMOVE TO REFRESH CURRENT RECORDS.
                    CacheHandler.RemoveCacheByKey("GLPG-" + Session["USER_ID"]?.ToString());

                    // Removing the entry first means the cache ends up holding the table for the
                    // new date range, not the earlier one.
                    SourceDataTable = GetSourceData(deStart.Date.ToString("dd/MM/yyyy"), deEnd.Date.ToString("dd/MM/yyyy"));

                    //Insert Source Data Table to Cache
                    CacheHandler.AddCacheByKey("GLPG-" + Session["USER_ID"]?.ToString(), SourceDataTable);

                    // Fields are created only when the pivot has none, so a repeat Submit keeps
                    // the existing field set and only swaps the data.
                    if (ASPxPivotGridGLAS.Fields.Count == 0)
                    {
                        CacheHandler.AddCacheByKey("GLPG-" + Session["USER_ID"]?.ToString(), SourceDataTable);

                        //Setting the PivotGrid setting like DropDrill,Value,Column,Drilldown etc
                        PivotGridHelper.SetPivotGridField(SourceDataTable, ASPxPivotGridGLAS);
                        PivotGridHelper.SetDrillDownGridFields(SourceDataTable, ASPxGridView1);
                    }
                    //BINDING SOURCE DATA TABLE INTO PIVOTGRID
                    ASPxPivotGridGLAS.DataSource = SourceDataTable;
                    ASPxPivotGridGLAS.DataBind();
                    ASPxPivotGridGLAS.Visible = true;
                    //LOADING THE DROPDRILL INTO THE PIVOTGRID
                    PivotGridHelper.InitialiseDropDrill(ColumnIndexValue, RowIndexValue, ASPxPivotGridGLAS, ASPxPivotDrillPopup, ASPxGridView1, GetJSCellClickHandler(), GetJSPopupClosingHandler());
                }
            }
        }

        /// <summary>
        /// Clears this user's cached table before going to the dashboard, so the next visit starts
        /// with no cache and Submit takes the first-time path.
        /// </summary>
        protected void BtnBack_Click(object sender, EventArgs e)
        {
            //BINDING CACHE DATA INTO VARIABLE
            DataTable cacheFetchDataTable = CacheHandler.GetDataTableFromCache("GLPG-" + Session["USER_ID"]?.ToString());

            if (cacheFetchDataTable != null)
            {
                CacheHandler.RemoveCacheByKey("GLPG-" + Session["USER_ID"]?.ToString());
            }
            Response.Redirect("~/NewSecurity/Dashboard.aspx");
        }
    }
}
