namespace FenleRex.WelneLix.FintechAnalysis.PivotGrids
{
    public partial class ClaimRegisterPivotGrid
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::DevExpress.Web.ASPxButton BtnBack;

        protected global::DevExpress.Web.ASPxDateEdit deStart;

        protected global::DevExpress.Web.ASPxDateEdit deEnd;

        protected global::DevExpress.Web.ASPxTextBox tbInfo;

        protected global::DevExpress.Web.ASPxButton btnSubmit;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ColumnIndex;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden RowIndex;

        protected global::DevExpress.Web.ASPxPivotGrid.ASPxPivotGrid ASPxPivotGridClaim;

        protected global::DevExpress.Web.ASPxPopupControl ASPxPivotDrillPopup;

        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;

        protected global::DevExpress.Web.ASPxGridView ASPxGridView1;

        protected global::System.Web.UI.WebControls.SqlDataSource OracleSqlClientUAT;

        protected global::DevExpress.Web.ASPxPivotGrid.ASPxPivotGridExporter ASPxPivotGridExporter1;

        protected global::DevExpress.Web.ASPxComboBox PivotExportOption;

        protected global::DevExpress.Web.ASPxButton btnExport;
    }
}
