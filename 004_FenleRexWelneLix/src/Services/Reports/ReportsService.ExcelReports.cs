/*
 * Builds report data for export. Each Get…Report method takes SQL text from a query builder, runs
 * it through DB.ExecuteQuery, and pairs the resulting DataTable with a column set from
 * GetExcelColumns. It then derives ExcelData from those two, so the query text, raw rows and
 * export columns travel together in one ReportQueryModel. The task extract cleans description text
 * in the rows before that step. RetakfulReportExcelQuery runs its own contribution query, maps the
 * rows to typed records and writes them straight to an .xlsx file with EPPlus. The two bundle
 * lookups return report and attachment setup rows for one organisation, application and bundle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using System.Web.Http;
using System.Net.Http;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using OfficeOpenXml;
using System.IO;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using System.Data.SqlClient;
using static System.Web.HttpPostedFile;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Returns the task extract rows with TASK_DESCRIPTION reduced to plain text. The export
        /// columns are chosen by the report's dropdown value.
        /// </summary>
        public ReportQueryModel GetTaskDataExtractReport(ReportParamDataModel model)
        {

            // The SQL is built once and the same text is both stored on the model and executed, so
            // the stored query always matches the returned rows.
            string query = GetTaskDataExtractQuery(model);
            var cdsvalue = DB.ExecuteQuery(query);

            if (cdsvalue.Rows.Count > 0)
            {
                // Rows are changed in place in the DataTable before it is wrapped in the model, so
                // both data and ExcelData carry the cleaned text.
                foreach (DataRow innerItem in cdsvalue.Rows)
                {
                    string Task_Description = innerItem["TASK_DESCRIPTION"].ToString();
                    // The raw value is first passed through RestApiHandler.GetDecodedValue. Only
                    // after that are tags and entities stripped.
                    Task_Description = RestApiHandler.GetDecodedValue(Task_Description);
                    // Removes anything between angle brackets and every literal &nbsp;, then
                    // trims. For example, "<p>Call</p>&nbsp;back " becomes "Callback", because
                    // &nbsp; is removed rather than turned into a space.
                    innerItem["TASK_DESCRIPTION"] = Regex.Replace(Task_Description, "<[^>]+>|&nbsp;", "").Trim(); ;
                }
            }

            ReportQueryModel excelModel = new ReportQueryModel()
            {
                query = query,
                data = cdsvalue,
                ExcelColumns = GetExcelColumns(model.ReportDropdownValue)
            };
            // ExcelData is assigned after the initializer because it is computed from the data and
            // ExcelColumns already set on the model.
            excelModel.ExcelData = GetExcelData(excelModel.data, excelModel.ExcelColumns);
            return excelModel;
        }

        /// <summary>
        /// Same shape as the other report methods. The query builder is called twice, once for the
        /// stored text and once for execution, so it must give the same text for the same model.
        /// </summary>
        public ReportQueryModel GetTaskPercentageReport(ReportParamDataModel model)
        {
            ReportQueryModel excelModel = new ReportQueryModel()
            {
                query = GetTaskPercentageQuery(model),
                data = DB.ExecuteQuery(GetTaskPercentageQuery(model)),
                ExcelColumns = GetExcelColumns(model.ReportDropdownValue)
            };
            excelModel.ExcelData = GetExcelData(excelModel.data, excelModel.ExcelColumns);
            return excelModel;
        }

        /// <summary>
        /// Daily business report: the query comes from GetDailyBusinessQuery and the columns from
        /// the dropdown value. Its ExcelData is derived the same way as the other reports.
        /// </summary>
        public ReportQueryModel GetDailyBusinessReport(ReportParamDataModel model)
        {
            ReportQueryModel excelModel = new ReportQueryModel()
            {
                query = GetDailyBusinessQuery(model),
                data = DB.ExecuteQuery(GetDailyBusinessQuery(model)),
                ExcelColumns = GetExcelColumns(model.ReportDropdownValue)
            };
            excelModel.ExcelData = GetExcelData(excelModel.data, excelModel.ExcelColumns);
            return excelModel;
        }
        public ReportQueryModel GetPaymentApprovalReport(ReportParamDataModel model)
        {
            ReportQueryModel excelModel = new ReportQueryModel()
            {
                query = GetPaymentApprovalQuery(model),
                data = DB.ExecuteQuery(GetPaymentApprovalQuery(model)),
                ExcelColumns = GetExcelColumns("PA")
            };
            excelModel.ExcelData = GetExcelData(excelModel.data, excelModel.ExcelColumns);
            return excelModel;
        }

        /// <summary>
        /// Bank revenue report, built with the same query, execute and column steps as the other
        /// dropdown-driven reports.
        /// </summary>
        public ReportQueryModel GetBankRevenueReport(ReportParamDataModel model)
        {
            ReportQueryModel excelModel = new ReportQueryModel()
            {
                query = GetBankRevenueQuery(model),
                data = DB.ExecuteQuery(GetBankRevenueQuery(model)),
                ExcelColumns = GetExcelColumns(model.ReportDropdownValue)
            };
            excelModel.ExcelData = GetExcelData(excelModel.data, excelModel.ExcelColumns);
            return excelModel;
        }

        

        /// <summary>
        /// Sales commission report; the columns again follow the dropdown value.
        /// </summary>
        public ReportQueryModel GetSalesCommissionReport(ReportParamDataModel model)
        {
            ReportQueryModel excelModel = new ReportQueryModel()
            {
                query = GetSalesCommissionQuery(model),
                data = DB.ExecuteQuery(GetSalesCommissionQuery(model)),
                ExcelColumns = GetExcelColumns(model.ReportDropdownValue)
            };
            excelModel.ExcelData = GetExcelData(excelModel.data, excelModel.ExcelColumns);
            return excelModel;
        }

        /// <summary>
        /// Writes the reinsurance contribution rows whose monthly cover period starts between
        /// DateFrom and DateTo to an Excel file at FilePath/FileName. Dates must be in DD-MM-YYYY
        /// form. A policies value of null, empty or "0" means all policies.
        /// </summary>
        public void RetakfulReportExcelQuery(string DateFrom, string DateTo,string FilePath,string FileName, string policies)
        {
            // The cover period is COMM_DATE plus the whole months elapsed up to the transaction
            // date. It ends one month later minus a day, and Cover_Days counts both ends. Example:
            // COMM_DATE 15-01-2023 and transaction 20-03-2023 give floor(2.16)=2, start
            // 15-03-2023, end 14-04-2023, 31 days. Policy_End is COMM_DATE plus 12 × Policy_Term
            // months. Tabarru_Charge takes x.PIA_AMOUNT for the base cover (rider_code 0) and
            // z.CHARGE_AMOUNT for riders, and Wakala adds NET_CONTRIBUTION to it. The inner join
            // to d keeps only headers that have an allocation row with a matching transaction
            // type. Null dates become empty strings and single quotes are doubled before the dates
            // are placed in the literals.
            string query= " SELECT \r\n\t\t\t\t\t\t\t\t\t\tTo_Char(a.TRANSACTION_DATE, 'DD-MM-YYYY') AS TRANSACTION_DATE,\r\n\t\t\t\t\t\t\t\t\t\tb.DOC_REFERENCE_NO AS policy_number,\r\n\t\t\t\t\t\t\t\t\t\tTo_char(b.COMM_DATE, 'DD-MM-YYYY') AS policy_start,\r\n\t\t\t\t\t\t\t\t\t\tTo_char(ADD_MONTHS(b.COMM_DATE, 12 * b.Policy_Term), 'DD-MM-YYYY') AS Policy_End,\r\n\t\t\t\t\t\t\t\t\t\tc.BENEFIT_DESC AS Benefit_Desc,\r\n\t\t\t\t\t\t\t\t\t\tsp.description AS Plan_Desc,\r\n\t\t\t\t\t\t\t\t\t\tADC.CHANNEL_NAME AS Distribution_Channel,\r\n\t\t\t\t\t\t\t\t\t\td.Type_Desc AS transaction_Type,\r\n\t\t\t\t\t\t\t\t\t\tTo_char(ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE))), 'DD-MM-YYYY') Cover_Start,\r\n\t\t\t\t\t\t\t\t\t\tTO_CHAR(ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE)) + 1) - 1, 'DD-MM-YYYY') AS Cover_End,\r\n\t\t\t\t\t\t\t\t\t\t((ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE)) + 1) - 1) - (ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE))))) + 1 AS Cover_Days,\r\n\t\t\t\t\t\t\t\t\t\ta.SUM_COVERED AS Total_Sum_Covered,\r\n\t\t\t\t\t\t\t\t\t\ta.RETENTION_SA AS Retained_SC,\r\n\t\t\t\t\t\t\t\t\t\ta.QUOTA_SHARE_SA AS Ceeded_SC,\r\n\t\t\t\t\t\t\t\t\t\ta.NET_RATE AS BASE_RATE,\r\n\t\t\t\t\t\t\t\t\t\tb.LOADING_RATE AS Loaded_Rate,\r\n\t\t\t\t\t\t\t\t\t\tCASE WHEN a.rider_code = 0 THEN x.PIA_AMOUNT ELSE z.CHARGE_AMOUNT END AS Tabarru_Charge,\r\n\t\t\t\t\t\t\t\t\t\tCASE WHEN a.rider_code = 0 THEN x.PIA_AMOUNT ELSE z.CHARGE_AMOUNT END + a.NET_CONTRIBUTION AS Wakala,\r\n\t\t\t\t\t\t\t\t\t\ta.NET_CONTRIBUTION AS Total_PTF_Amount,\r\n\t\t\t\t\t\t\t\t\t\ta.RETENTION_CONTRIBUTION AS Retained,\r\n\t\t\t\t\t\t\t\t\t\ta.QUOTA_SHARE_CONTRIBUTION AS Ceeded_Contribution\r\n\t\t\t\t\t\t\t\t\t\t--f.LOADING_CONTRIBUTION_MODAL AS loading\r\n\t\t\t\t\t\t\t\t\t FROM \r\n\t\t\t\t\t\t\t\t\t\t\tIL_DOC_HEADER_T b\r\n\t\t\t\t\t\t\t\r\n\t\t\t\t\t\t\t\t\t LEFT OUTER JOIN IL_DOC_ALLOC_DTL_REINS_T a ON\r\n\t\t\t\t\t\t\t\t\t\t\t(b.ORG_ID = a.ORG_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.BRANCH_ID = a.BRANCH_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.TAKAFUL_TYPE = a.TAKAFUL_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.DOCUMENT_TYPE = a.DOCUMENT_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.DOCUMENT_NO = a.DOCUMENT_NO\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.RECORD_TYPE = a.RECORD_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.DOCUMENT_YEAR = a.DOCUMENT_YEAR\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.ISSUE_COUNT = a.ISSUE_COUNT\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.ENDORSEMENT_NO = a.ENDORSEMENT_NO\r\n\t\t\t\t\t\t\t\t\t\t\tAND b.APPLICATION_ID = a.APPLICATION_ID)\r\n\t\t\t\t\t\t\t\t\t LEFT OUTER JOIN IL_DOC_ALLOC_DTL_CHARGES_NEW_T z ON\r\n\t\t\t\t\t\t\t\t\t\t\t(a.ORG_ID = z.ORG_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.BRANCH_ID = z.BRANCH_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.MAIN_PRODUCT_CODE = z.MAIN_PRODUCT_CODE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.SUB_PRODUCT_CODE = z.SUB_PRODUCT_CODE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.TAKAFUL_TYPE = z.TAKAFUL_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.DOCUMENT_TYPE = z.DOCUMENT_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.DOCUMENT_NO = z.DOCUMENT_NO\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.RECORD_TYPE = z.RECORD_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.DOCUMENT_YEAR = z.DOCUMENT_YEAR\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.ISSUE_COUNT = z.ISSUE_COUNT\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.ENDORSEMENT_NO = z.ENDORSEMENT_NO\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.APPLICATION_ID = z.APPLICATION_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.ALLOCATION_TYPE = z.ALLOCATION_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.ALLOCATION_ID = z.ALLOCATION_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.SUB_SERIAL_NO = z.SUB_SERIAL_NO\r\n\t\t\t\t\t\t\t\t\t\t\t--AND a.RI_SR_NO = z.SERIAL_NO\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.TRANSACTION_TYPE = z.TRANSACTION_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.RIDER_CODE = z.RIDER_CODE)\r\n\t\t\t\t\t\t\t\t\t LEFT OUTER JOIN IL_DOC_ALLOCATIONDTL_T x ON\r\n\t\t\t\t\t\t\t\t\t\t\t(a.ORG_ID = x.ORG_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.BRANCH_ID = x.BRANCH_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.MAIN_PRODUCT_CODE = x.MAIN_PRODUCT_CODE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.SUB_PRODUCT_CODE = x.SUB_PRODUCT_CODE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.TAKAFUL_TYPE = x.TAKAFUL_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.DOCUMENT_TYPE = x.DOCUMENT_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.DOCUMENT_NO = x.DOCUMENT_NO\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.RECORD_TYPE = x.RECORD_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.DOCUMENT_YEAR = x.DOCUMENT_YEAR\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.ISSUE_COUNT = x.ISSUE_COUNT\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.ENDORSEMENT_NO = x.ENDORSEMENT_NO\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.APPLICATION_ID = x.APPLICATION_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.ALLOCATION_TYPE = x.ALLOCATION_TYPE\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.ALLOCATION_ID = x.ALLOCATION_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.SUB_SERIAL_NO = x.SUB_SERIAL_NO\r\n\t\t\t\t\t\t\t\t\t\t\tAND a.TRANSACTION_TYPE = x.TRANSACTION_TYPE)\r\n\t\t\r\n\t\t\t\t\t\t\t\t\t LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON\r\n\t\t\t\t\t\t\t\t\t\t\t(sp.ORG_ID = b.ORG_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND sp.APPLICATION_ID = b.APPLICATION_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND sp.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE\r\n\t\t\t\t\t\t\t\t\t\t\tAND sp.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE)\r\n\t\t\t\t\t\t\t\t\t LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T e ON\r\n\t\t\t\t\t\t\t\t\t\t\t(e.ORG_ID = sp.ORG_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND e.MAIN_PRODUCT_CODE = sp.MAIN_PRODUCT_CODE\r\n\t\t\t\t\t\t\t\t\t\t\tAND e.SUB_PRODUCT_CODE = sp.SUB_PRODUCT_CODE\r\n\t\t\t\t\t\t\t\t\t\t\tAND (e.mapping_type = 'B' OR a.rider_code != 0)\r\n\t\t\t\t\t\t\t\t\t\t\tAND (e.benefit_code = a.rider_code OR a.rider_code = 0))\r\n\r\n\t\t\t\t\t\t\t\t\t LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON\r\n\t\t\t\t\t\t\t\t\t\t\t(e.ORG_ID = c.ORG_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND sp.APPLICATION_ID = c.APPLICATION_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND e.BENEFIT_CODE = c.BENEFIT_CODE)\r\n\t\t\t\t\t\t\t\t\t INNER JOIN IL_ALLOC_TRANS_TYPE_T d ON\r\n\t\t\t\t\t\t\t\t\t\t\t(d.ORG_ID = a.ORG_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND d.TYPE_CODE = a.TRANSACTION_TYPE)\r\n\t\t\t\t\t\t\t\t\t LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADC ON\r\n\t\t\t\t\t\t\t\t\t\t\t(ADC.ORG_ID = b.ORG_ID\r\n\t\t\t\t\t\t\t\t\t\t\tAND ADC.CHANNEL_ID = b.CHANNEL_ID)\r\n\t\t\t\t\t\t\t\t\t\t\r\n\t\t\t\t\t\t\t\t\t\tWHERE \r\n\t\t\t\t\t\t\t\t\t\t\r\n\t\t\t\t\t\t\t\t\t\t ADD_MONTHS(b.COMM_DATE, FLOOR(MONTHS_BETWEEN(A.transaction_date, b.COMM_DATE))) BETWEEN to_date('"+(DateFrom ?? "").Replace("'", "''")+"' ,'DD-MM-YYYY')  AND to_date('"+(DateTo ?? "").Replace("'", "''")+"' , 'DD-MM-YYYY')";

            if (!string.IsNullOrEmpty(policies))
            {
                // "0" is treated the same as no policy filter. Any other value restricts the rows
                // to one DOC_REFERENCE_KEY.
                if (policies != "0")
                {
                    query += "and b.DOC_REFERENCE_KEY = '" + policies.Replace("'", "''")+"' ";
                }
            }
            // Runs the query once; all mapping below reads from this DataTable.
            var rsdt = DB.ExecuteQuery(query);

            // Each row becomes one record whose property order and names give the sheet's columns
            // and header row.
            List<WelneLix.Models.RetekafulReportExcel.RetakafulReportExcelModel> data = new List<WelneLix.Models.RetekafulReportExcel.RetakafulReportExcelModel>();
            foreach (DataRow row in rsdt.Rows)
            {
                WelneLix.Models.RetekafulReportExcel.RetakafulReportExcelModel stock = new WelneLix.Models.RetekafulReportExcel.RetakafulReportExcelModel();
                // Unquoted Oracle aliases come back in upper case. These mixed-case lookups still
                // resolve because DataTable column names match case-insensitively when there is no
                // exact match. Every value becomes a string, and DBNull becomes an empty string.
                stock.TransactionDate = row["TRANSACTION_DATE"].ToString();
                stock.PolicyNo = row["policy_number"].ToString();
                stock.PolicyStart = row["policy_start"].ToString();
                stock.PolicyEnd = row["Policy_End"].ToString();
                stock.Benefit = row["Benefit_Desc"].ToString();
                stock.Plan = row["Plan_Desc"].ToString();
                stock.DistributionChannel = row["Distribution_Channel"].ToString();
                stock.Type = row["transaction_Type"].ToString();
                stock.CoverStart = row["Cover_Start"].ToString();
                stock.CoverEnd = row["Cover_End"].ToString();
                stock.CoverDays = row["Cover_Days"].ToString();
                stock.TotalSumCovered = row["Total_Sum_Covered"].ToString();
                stock.RetainedSC = row["Retained_SC"].ToString();
                stock.CeededSC = row["Ceeded_SC"].ToString();
                stock.BaseRate = row["BASE_RATE"].ToString();
                stock.LoadedRate = row["Loaded_Rate"].ToString();
                // Tabarru_Charge lands in the TabarruChange property. The query aliases and these
                // indexer names must stay in step, or the lookup throws.
                stock.TabarruChange = row["Tabarru_Charge"].ToString();
                stock.Wakala = row["Wakala"].ToString();
                stock.TotalPTFAmount = row["Total_PTF_Amount"].ToString();
                stock.Retained = row["Retained"].ToString();
                stock.CeededAmount = row["Ceeded_Contribution"].ToString();
                data.Add(stock);
            }




           
            // Resolves the target folder (the working directory when FilePath is empty) and the
            // file inside it to full paths. The file must lie under the folder. For example,
            // folder C:\out with FileName ..\x.xlsx resolves to C:\x.xlsx, which does not start
            // with C:\out\, so the call throws before anything is written.
            var baseDir = Path.GetFullPath(string.IsNullOrEmpty(FilePath) ? "." : FilePath);
            var newFile = Path.GetFullPath(Path.Combine(baseDir, FileName));
            // The trailing separator stops a sibling folder such as C:\output from passing as
            // being inside C:\out.
            var basePrefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            if (!newFile.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The file name must refer to a file inside the target folder.", nameof(FileName));
            }

            //Create the package and make sure you wrap it in a using statement
            using (var package = new ExcelPackage())
            {
                // add a new worksheet to the empty workbook
                var worksheet = package.Workbook.Worksheets.Add("Sheet1"); //Worksheet name

                //Load the collection with headers into the worksheet
                worksheet.Cells[1, 1].LoadFromCollection(data, true);

                //Save your file
                package.SaveAs(new FileInfo(newFile));
            }

        }

        /// <summary>
        /// Lists the reports in one bundle with their printing-setup names. ACTIVE_TAG is returned
        /// both raw and as YES/NO for display.
        /// </summary>
        public DataTable GetReportBundleSetup(CommonParamsDataModel model)
        {

            string query = "SELECT IRT.ORG_ID,IRT.APP_ID,IRT.BUNDLE_ID,DPT.DOC_PRINTING_DESC REPORT_NAME,CASE WHEN IRT.ACTIVE_TAG='Y' THEN 'YES' ELSE 'NO' END AS ACTIVE_TAG_DISP,IRT.REPORT_ID,IRT.ACTIVE_TAG";
            query += " FROM IL_RPT_BUNDLE_T IRT LEFT JOIN DOC_PRINTING_SETUP_T DPT ON IRT.ORG_ID=DPT.ORG_ID AND IRT.REPORT_ID=DPT.DOC_PRINTING_CODE AND IRT.APP_ID=DPT.APPLICATION_ID";
            // The WHERE clause tests DPT.APPLICATION_ID, so bundle rows with no matching printing
            // setup drop out even though the join is a left join. OrgId is inserted without
            // quotes, while AppId and BundleId are quoted with their single quotes doubled.
            query += " WHERE IRT.ORG_ID=" + model.OrgId.ToString() + " AND DPT.APPLICATION_ID='" + model.AppId.ToString().Replace("'", "''") + "' and IRT.BUNDLE_ID='" + model.BundleId.ToString().Replace("'", "''") + "'";
            return DB.ExecuteQuery(query);
        }


        /// <summary>
        /// Lists the attachment types set up for one bundle. Each row carries a display label for
        /// the type, the owner and the active flag.
        /// </summary>
        public DataTable GetAttachmentBundle(CommonParamsDataModel model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT IBAT.ORG_ID,IBAT.APP_ID,IBAT.BUNDLE_ID,C.DESCRIPTION ATTACHMENT_TYPE_DISP,ATTACHMENT_TYPE,OWNER_TYPE,");
            // Owner codes B, M and O map to Beneficiary, Member and Owner. Any other code gives a
            // null OWNER_TYPE_DISP.
            sbQuery.Append("CASE WHEN IBAT.OWNER_TYPE='B' THEN 'Beneficiary' WHEN IBAT.OWNER_TYPE='M' THEN 'Member'");
            sbQuery.Append(" WHEN IBAT.OWNER_TYPE='O' THEN 'Owner' END OWNER_TYPE_DISP,CASE WHEN IBAT.ACTIVE_TAG='Y' THEN 'YES' ELSE 'NO' END ACTIVE_TAG_DISP,ACTIVE_TAG FROM IL_BUNDLE_ATTACHEMENT_T IBAT " +
                "");
            // The attachment type's description is looked up by matching ATTACHMENT_TYPE to a
            // parameter detail's ABBREVIATION in the same organisation.
            sbQuery.Append(" left join " +
                "GEN_PARAM_SETUP_DTL_T c on " +
                "IBAT.ORG_ID = c.ORG_ID " +
                "and IBAT.ATTACHMENT_TYPE = c.ABBREVIATION");
            // Joining the parameter header and requiring SETUP_NAME 'ATTACHMENT TYPE' limits the
            // description to that one parameter set. It also drops attachment rows that have no
            // such match.
            sbQuery.Append( " left join GEN_PARAM_SETUPHD_T a on c.ORG_ID = a.ORG_ID " +
                "AND c.APPLICATION_ID  = a.APPLICATION_ID " +
                "AND c.SETUP_ID = a.SETUP_ID WHERE IBAT.ORG_ID= " + model.OrgId.ToString() + " AND IBAT.APP_ID='" + model.AppId.ToString().Replace("'", "''") + "' AND IBAT.BUNDLE_ID='" + model.BundleId.ToString().Replace("'", "''") + "' AND a.SETUP_NAME  = 'ATTACHMENT TYPE'");

            // Returns the DataTable as produced by DB.ExecuteQuery. An empty result gives a table
            // with no rows.
            return DB.ExecuteQuery(sbQuery.ToString());
        }

    }
}
