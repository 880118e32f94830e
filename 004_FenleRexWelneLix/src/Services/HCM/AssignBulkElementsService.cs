/*
 * Moves bulk pay element entries between the database and an Excel sheet for one payroll calendar,
 * pay period and element. ExportToExcel reads the employees listed in ElementEntriesHeader and
 * fills one UnitReportModel per employee from ElementEntriesDetail and Employee. It writes that
 * list to Sheet1 with EPPlus. UploadExcel reads Sheet1 back into UnitReportModel objects through
 * LinqToExcel. Inside one TransactionHandler transaction it inserts or updates unprocessed detail
 * rows, and stops at any row whose period CheckPayrollRun reports as already run.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using HtmlAgilityPack;
using FenleRex.WelneLix.Models.HCM;
using static FenleRex.DordaTia.Utils.DBSyntax;
using System.Data;

namespace FenleRex.WelneLix.Services.HCM
{
    public class AssignBulkElementsService
    {
        public void ExportToExcel(int OrgId,int ElementID,int PayRollCalanderID,int PayPeriodsDatesID,string FilePath,string FileName)
        {
            // The ids are ints, so their text holds only digits and an optional minus sign, and
            // goes into the SQL without escaping.
            string sql = "select * from ElementEntriesHeader where PayRollCalanderID = '" + PayRollCalanderID.ToString() + "' and PeriodNumber = '" + PayPeriodsDatesID.ToString() + "' and ORG_ID='"+OrgId.ToString()+"' ";
            var dt = DB.ExecuteQuery(sql);

            string sql4 = "select * from PayRollCalander where PayRollCalanderID='" + PayRollCalanderID.ToString() + "' and ORG_ID='" + OrgId.ToString() + "' ";
            var dt4 = DB.ExecuteQuery(sql4);
            // Calendar, element and period names stay empty when no row matches; each one is
            // copied onto every exported row.
            string PayrollName = "";
            if (dt4.Rows.Count > 0) PayrollName = dt4.Rows[0]["Name"].ToString();
            string sql5 = "select * from PayElements where ElementID='"+ElementID.ToString()+"' and ORG_ID='" + OrgId.ToString() + "' ";
            var dt5 = DB.ExecuteQuery(sql5);
            string PayElementName = "";
            if (dt5.Rows.Count > 0) PayElementName = dt5.Rows[0]["ElementName"].ToString();

            string sql6 = "select * from PayTimePeriodsDates where PayPeriodsDatesID='" + PayPeriodsDatesID.ToString() + "' and ORG_ID='" + OrgId.ToString() + "' ";
            var dt6 = DB.ExecuteQuery(sql6);
            string PeriodName = "";
            if (dt6.Rows.Count > 0) PeriodName = dt6.Rows[0]["PeriodName"].ToString();

            List<UnitReportModel> list = new List<UnitReportModel>();
            foreach (DataRow row in dt.Rows)
            {
                UnitReportModel model = new UnitReportModel();
                model.PayRollCalanderID = PayRollCalanderID;
                model.PayPeriodsDatesID = PayPeriodsDatesID;
                model.ElementID = ElementID;
                model.PeriodName = PeriodName;
                model.ElementName = PayElementName;
                model.PayrollName = PayrollName;
                // One model is built per header row, so an employee listed twice in the header is
                // exported twice.
                int EmployeeID = Convert.ToInt32(row["EmployeeID"].ToString());
                string sql1 = "select ELEMENTVALUE,OVERWRITEVALUE,ENDDATE,ATTRIBUTE12 from ElementEntriesDetail where PayRollCalanderID='" + PayRollCalanderID.ToString() + "' and PayPeriodsDatesID='" + PayPeriodsDatesID.ToString() + "' and ElementID='" + ElementID.ToString() + "' and EmployeeID='" + EmployeeID.ToString() + "' and ORG_ID='" + OrgId.ToString() + "'";
                var ds = DB.ExecuteQuery(sql1);

                // Only the first detail row is read; with none, value, override, end date and
                // comments keep the model defaults. The mixed-case column names below still
                // resolve because DataTable column lookup falls back to a case-insensitive match.
                if (ds.Rows.Count > 0)
                {
                    DataRow rows = ds.Rows[0];
                    if (rows["ELEMENTVALUE"] != System.DBNull.Value) model.ElementValue = Convert.ToDecimal(rows["ELEMENTVALUE"].ToString());
                    if (rows["OverwriteValue"] != System.DBNull.Value) model.OverrideValue = Convert.ToDecimal(rows["OverwriteValue"].ToString());
                    if (rows["EndDate"] != System.DBNull.Value)
                    {
                        DateTime dd = Convert.ToDateTime(rows["EndDate"].ToString()).Date;
                        // The end date becomes text as day, abbreviated month and year under the
                        // current culture, and UploadExcel parses it back with Convert.ToDateTime.
                        model.EndDate = string.Format("{0:dd-MMM-yyyy}", dd);

                    }
                    if(rows["Attribute12"] != System.DBNull.Value)
                    {
                        model.Comments = rows["Attribute12"].ToString();
                    }
                    

                }

                string sql2 = "select * from Employee where EmployeeID='" + EmployeeID.ToString() + "' and ORG_ID='" + OrgId.ToString() + "' ";
                var dr1 = DB.ExecuteQuery(sql2);
                // Rows[0] assumes the employee exists in this organisation; with no match it
                // throws, and no file is written.
                var dr = dr1.Rows[0];
                model.EmployeeID = Convert.ToInt32(dr["EmployeeID"].ToString());
                model.OldEmployeeNo = dr["OldEmployeeNumber"].ToString();
                model.EmployeeNumber = dr["EmployeeNumber"].ToString();
                // The middle name is included only when its column is not null, giving 'First
                // Middle Last' or 'First Last'.
                if (dr["MiddleName"] == System.DBNull.Value)
                    model.EmployeeName = dr["FirstName"].ToString() + " " + dr["LastName"].ToString();
                else
                    model.EmployeeName = dr["FirstName"].ToString() + " " + dr["MiddleName"].ToString() + " " + dr["LastName"].ToString();
                list.Add(model);
            }

            string pathToExcel = Path.Combine(FilePath, FileName);
            var excel = new OfficeOpenXml.ExcelPackage();
            OfficeOpenXml.ExcelWorksheet wsDt = excel.Workbook.Worksheets.Add("Sheet1");
            // Passing true writes a header row at A1 built from the model's members, so data
            // starts on row 2, in header-query order.
            wsDt.Cells[1, 1].LoadFromCollection(list, true);

            // Path.Combine returns FileName alone when it is an absolute path, so FilePath is then
            // ignored.
            excel.SaveAs(new FileInfo(pathToExcel));
        }


        /// <summary>
        /// True when a period row for this calendar and period has PayrollRunStatus 1, which
        /// UploadExcel treats as already run. The query runs without the transaction command.
        /// </summary>
        public bool CheckPayrollRun(int OrgId,int PayrollCalanderID,int PaytimePeriodID)
        {
            string sql = "select * from PayTimePeriodsDates where ORG_ID= " + OrgId.ToString() + " and PayRollCalanderID=" + PayrollCalanderID.ToString() + " and PayPeriodsDatesID=" + PaytimePeriodID.ToString() + " and PayrollRunStatus=1 ";
            bool status = DB.ExecuteQuery(sql).Rows.Count > 0;
            return status;
        }
        /// <summary>
        /// The whole upload runs as one delegate passed to ExecuteTransaction. Statements given
        /// command run on that transaction.
        /// </summary>
        public void UploadExcel(int OrgId, DataTable dt, String pathToExcelFile)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command) {

                string curDate = DBSyntax.GetSysdateSyntax();

                dt.Columns[10].Caption = "Attribute12";
                
                var WorkSheetName = "Sheet1";
                var excelFile = new LinqToExcel.ExcelQueryFactory(pathToExcelFile);
                var importList = (from a in excelFile.Worksheet<UnitReportModel>(WorkSheetName) select a);

                // The next id is read once as max+1, and NVL makes an empty table start at 1. It
                // is then counted up locally: if the max is 41, inserts get 42, 43 and so on, and
                // updates use none. This read runs without command.
                string sql1 = "select " + NVL + "(max(ElementEntriesDetailID),0)+1 from ElementEntriesDetail";
                DataTable dt1 = DB.ExecuteQuery(sql1);
                int ElementEntryID = Convert.ToInt32(dt1.Rows[0][0].ToString());
                foreach (UnitReportModel row in importList)
                {
                    // Rows with any of the four ids at 0 are skipped without an error.
                    if(row.PayRollCalanderID != 0 && row.PayPeriodsDatesID != 0 && row.ElementID != 0 && row.EmployeeID != 0)
                    {
                        ElementEntriesDetail model = new ElementEntriesDetail();
                        model.PayRollCalanderID = row.PayRollCalanderID;
                        model.PayPeriodsDatesID = row.PayPeriodsDatesID;
                        model.ElementID = row.ElementID;
                        // For a period that has already run, CustomException leaves the delegate
                        // and ends the upload at this row.
                        if (CheckPayrollRun(OrgId, model.PayRollCalanderID, model.PayPeriodsDatesID))
                        {
                            throw new CustomException("Payroll already run,Please Rollback Payroll");
                        }
                        model.EmployeeID = row.EmployeeID;
                        model.OverwriteValue = row.OverrideValue;
                        model.Attribute12 = row.Comments;
                        model.ElementValue = row.ElementValue;
                        // An empty EndDate leaves the value null. That becomes NULL on insert and
                        // clears EndDate on update.
                        if (!string.IsNullOrEmpty(row.EndDate))
                            model.EndDate = Convert.ToDateTime(row.EndDate);

                        // NVL(ProcessedFlag,0)<>1 counts null flags as unprocessed, so only
                        // entries with flag 1 are passed over. A key that has only processed
                        // entries gets a fresh insert.
                        string sql = "select * from ElementEntriesDetail where ORG_ID= "+OrgId.ToString()+" and PayRollCalanderID='" + row.PayRollCalanderID.ToString() + "' and PayPeriodsDatesID='" + row.PayPeriodsDatesID.ToString() + "' and ElementID='" + row.ElementID.ToString() + "' and EmployeeID='" + row.EmployeeID.ToString() + "' and "+NVL+"(ProcessedFlag,0)<>1";
                        var table = DB.ExecuteQuery(sql, command);
                        if (table.Rows.Count == 0)
                        {
                            string sql2 = "insert into ElementEntriesDetail ";
                            sql2 += "(ELEMENTENTRIESDETAILID,PayRollCalanderID, PayPeriodsDatesID, ElementID,EmployeeID,OVERWRITEVALUE,EndDate,Comments,Attribute12,ElementValue,CREATED_BY, CREATION_DATE,ProcessedFlag, ORG_ID) values (";
                            sql2 += " " + ElementEntryID.ToString() + "";
                            sql2 += " ,'" + model.PayRollCalanderID.ToString() + "'";
                            sql2 += " ,'" + model.PayPeriodsDatesID.ToString() + "'";
                            sql2 += " ,'" + model.ElementID.ToString() + "'";
                            sql2 += " ,'" + model.EmployeeID.ToString() + "'";
                            sql2 += " ,'" + model.OverwriteValue.ToString() + "'";
                            // The date is rebuilt as dd/MM/yyyy text and converted back in SQL
                            // with the matching mask, so any time of day is dropped.
                            if (model.EndDate.HasValue)
                                sql2 += " ," + GetStringAsDate(model.EndDate.Value.ToString("dd/MM/yyyy").ToLower(), "dd/mm/yyyy") + " ";
                            else
                                sql2 += " , NULL ";

                            // The comment text is stored in both Comments and Attribute12. The
                            // update below changes only Attribute12, which is also the column
                            // export reads.
                            sql2 += " ,'"+Escape(model.Attribute12)+"'";
                            sql2 += " ,'"+Escape(model.Attribute12)+"'";
                            sql2 += " ,'" + model.ElementValue.ToString() + "'";
                            sql2 += " ,'" + Escape(UserGlobals.GetUserName()) + "'";
                            // curDate is SQL syntax for the database's current date and is added
                            // unquoted. New rows start with ProcessedFlag 0, meaning unprocessed.
                            sql2 += " , " + curDate + " ";
                            sql2 += ",0,"+OrgId.ToString()+")";
                            DB.ExecuteDML(sql2, command);
                            ElementEntryID += 1;


                        }
                        else
                        {
                            DataRow dr = table.Rows[0];

                            string sqlU = " update ElementEntriesDetail set OverwriteValue='" + model.OverwriteValue.ToString() + "', Attribute12='" + Escape(row.Comments) + "', ElementValue='" + row.ElementValue.ToString() + "', LAST_UPDATED_BY='" + Escape(UserGlobals.GetUserName()) + "', LAST_UPDATE_DATE=" + curDate + "";
                            if (model.EndDate.HasValue)
                                sqlU += " ,EndDate=" + GetStringAsDate(model.EndDate.Value.ToString("dd/MM/yyyy").ToLower(), "dd/mm/yyyy") + " ";
                            else
                                sqlU += " ,EndDate=null";
                            // Update matches the keys of unprocessed entries only, as the select
                            // above, so processed entries for the same keys stay as they are.
                            sqlU += " where ORG_ID= "+OrgId.ToString()+" and PayRollCalanderID = '" + row.PayRollCalanderID.ToString() + "' and PayPeriodsDatesID = '" + row.PayPeriodsDatesID.ToString() + "' and ElementID = '" + row.ElementID.ToString() + "' and EmployeeID = '" + row.EmployeeID.ToString() + "' and "+NVL+"(ProcessedFlag,0)<>1";
                            DB.ExecuteDML(sqlU, command);
                        }
                    }
                    
                }
                
            };
            handler.ExecuteTransaction(body);
        }

        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }

}
