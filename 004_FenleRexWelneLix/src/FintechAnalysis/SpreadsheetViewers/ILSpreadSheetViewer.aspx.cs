/*
 * On the first request this page reads one agent record, writes the result's column names as
 * styled headers across row 1 of a new workbook, saves it to disk and opens the saved file in the
 * spreadsheet control. Page_Load starts this only when the request is not a postback, so later
 * postbacks keep the document the control already has open. InitializeSpreadSheet sets the work
 * directory first, because both the save path and the open call depend on it, and the header step
 * uses only column names, never row values. Every first load overwrites the same file name.
 */
using System;
using System.Data;
using System.Text;
using DevExpress.Spreadsheet;
using DevExpress.Web;
using DevExpress.Web.ASPxSpreadsheet;
using DevExpress.Web.ASPxSpreadsheet.Internal;
using FenleRex.DordaTia.Utils;


namespace FenleRex.WelneLix.FintechAnalysis.SpreadsheetViewers
{
    public partial class ILSpreadSheetViewer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitializeSpreadSheet();
            }
        }

        public DataTable GetDataFromDb()
        {
            // The filter uses a fixed id, so the result holds only that id's rows, and only its
            // columns matter further on.
            StringBuilder sqlKeyList = new StringBuilder("SELECT AGENT_ID,AGENT_NAME FROM AM_AGENT_T WHERE AGENT_ID=1");
            DataTable dtILRecords = DB.ExecuteQuery(sqlKeyList.ToString());
            return dtILRecords;
        }
        public void InitializeSpreadSheet()
        {
            ILSpreadsheet.WorkDirectory = Server.MapPath("~\\Uploads\\SpreadsheetStorage");
            ((FileManagerSettingsUpload)ILSpreadsheet.SettingsDocumentSelector.UploadSettings).Enabled = true;

            DataTable dtILRecords = GetDataFromDb();

            //--Load Selected Worksheet after Creating the Workseet inside Workbook
            Workbook CurrentWorkbook = new Workbook();
            Worksheet CurrentWorksheet = CurrentWorkbook.Worksheets[0];

            // An empty result still has its columns, so headers are written even when no row
            // matches.
            PrepareSpreadSheetHeaderCells(CurrentWorksheet, dtILRecords);

            //--Save the Workbook to the specified Location--/
            string filePathSpreadsheet = System.IO.Path.Combine(ILSpreadsheet.WorkDirectory, "TestSheet_modified.xlsx");
            // The workbook has to be saved before Open, because the control loads it from this
            // path on disk.
            CurrentWorkbook.SaveDocument(filePathSpreadsheet);
            ILSpreadsheet.Open(filePathSpreadsheet);

        }
        private void PrepareSpreadSheetHeaderCells(Worksheet CurrentWorksheet, DataTable DtRecords)
        {
            //--Create Cell Range 

            CellRange aRange = CurrentWorksheet.Range["A1:Z1"];

            //--Loop through Columns in Record & assign the Column names to the ExcelSpreadColumns

            for (int i = 0; i < DtRecords.Columns.Count; i++)
            {
                DataColumn dc = DtRecords.Columns[i];

                // Column index i maps to the i-th cell of A1:Z1, so column 0 goes to A1 and column
                // 1 goes to B1.
                aRange[i].Value = dc.ColumnName;
                // Width and style are applied to the whole A1:Z1 range on every pass, not just to
                // cell i; if there are zero columns, neither is set.
                aRange.ColumnWidthInCharacters = 25;
                aRange.Style = CurrentWorksheet.Workbook.Styles["Heading 2"];
            }
        }

    }
}
