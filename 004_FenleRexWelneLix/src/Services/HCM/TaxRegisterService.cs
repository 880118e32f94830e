/*
 * Produces a tax register spreadsheet. ExportTaxRegister turns the employee id into the text
 * parameter, and getTaxRegisterData calls HCM.GetTaxRegister and returns its single cursor as
 * table 0. ExportToExcel maps each row into a ViewTaxRegister, writes the list to one worksheet as
 * a styled table with EPPlus and saves it under FilePath and FileName. The result is false, and no
 * file is written, when there are no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Oracle.ManagedDataAccess.Client;
using OfficeOpenXml;
using OfficeOpenXml.Table;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.HCM;
namespace FenleRex.WelneLix.Services.HCM
{
    public class TaxRegisterService
    {
        public Boolean ExportToExcel(DataSet ds, string FilePath, string FileName)
        {
            if (ds.Tables[0].Rows.Count > 0)
            {
                var models = new List<ViewTaxRegister>();

                if (ds.Tables[0].Rows.Count > 0)
                {
                    var dt = ds.Tables[0];

                    foreach (DataRow dr in dt.Rows)
                    {
                        var model = new ViewTaxRegister();

                        model.EmployeeNumber = dr["EMPLOYEENUMBER"].ToString();
                        model.EmployeeName = dr["EMPLOYEENAME"].ToString();
                        // A null DOJ leaves the model's DOJ unset. Otherwise only the date part is
                        // kept and formatted like "05-Mar-2021", with the month abbreviation taken
                        // from the current culture.
                        if (dr["DOJ"] != DBNull.Value)
                        {
                            var dateOfJoining = Convert.ToDateTime(dr["DOJ"]).Date;
                            model.DOJ = string.Format("{0:dd-MMM-yyyy}", dateOfJoining);
                        }
                        model.Email = dr["EMAIL"].ToString();
                        model.Location = dr["LOCATION"].ToString();
                        model.Grade = dr["GRADE"].ToString();
                       
                        // Each numeric column turns null into 0. The names with spaces, "Monthly
                        // Projection" and "Remaining Months", must match the cursor's column
                        // aliases exactly, or the row indexer throws.
                        model.ToDateIncome = dr["FYTDSALARY"] != DBNull.Value ? Convert.ToInt32(dr["FYTDSALARY"]) : 0;                       
                        model.MonthlyProjection = dr["Monthly Projection"] != DBNull.Value ? Convert.ToInt32(dr["Monthly Projection"]) : 0;
                        model.ProjectedMonth = dr["PROJECTEDMONTHS"] != DBNull.Value ? Convert.ToInt32(dr["PROJECTEDMONTHS"]) : 0;
                        model.ProjectedAmount = dr["PROJECTEDAMOUNT"] != DBNull.Value ? Convert.ToInt32(dr["PROJECTEDAMOUNT"]) : 0;
                        model.ExcessPF = dr["EXCESSPF"] != DBNull.Value ? Convert.ToInt32(dr["EXCESSPF"]) : 0;
                        model.VehicleTaxableAmount = dr["VEHICLE_TAXABLE_AMOUNT"] != DBNull.Value ? Convert.ToInt32(dr["VEHICLE_TAXABLE_AMOUNT"]) : 0;
                        model.TotalTaxableIncome = dr["TOTALTAXABLEINCOME"] != DBNull.Value ? Convert.ToInt32(dr["TOTALTAXABLEINCOME"]) : 0;
                        model.TotalTaxliability = dr["TOTALTAXLIABILITY"] != DBNull.Value ? Convert.ToInt32(dr["TOTALTAXLIABILITY"]) : 0;
                        model.TaxAdjustment = dr["TAXADJUSTMENT"] != DBNull.Value ? Convert.ToInt32(dr["TAXADJUSTMENT"]) : 0;
                        model.NetTaxliability = dr["NETTAXLIABILITY"] != DBNull.Value ? Convert.ToInt32(dr["NETTAXLIABILITY"]) : 0;
                        model.IncomeTaxDeductedAmount = dr["INCOMETAXDEDUCTEDAMT"] != DBNull.Value ? Convert.ToInt32(dr["INCOMETAXDEDUCTEDAMT"]) : 0;
                        model.TaxOnIncentiveDeductedAmount = dr["TAXINCENTIVEDEDUCTEDAMOUNT"] != DBNull.Value ? Convert.ToInt32(dr["TAXINCENTIVEDEDUCTEDAMOUNT"]) : 0;
                        model.RemainingTaxliability = dr["REMAININGTAXLIABILITY"] != DBNull.Value ? Convert.ToInt32(dr["REMAININGTAXLIABILITY"]) : 0;
                        model.RemainingMonths = dr["Remaining Months"] != DBNull.Value ? Convert.ToInt32(dr["Remaining Months"]) : 0;
                        model.TaxForTheMonth = dr["TAXFORTHEMONTH"] != DBNull.Value ? Convert.ToInt32(dr["TAXFORTHEMONTH"]) : 0;
                        models.Add(model);
                    }
                }


                ExcelPackage package = new ExcelPackage();
                ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("Sheet1");
                // With headers on, row 1 holds the property names of ViewTaxRegister, and each
                // model fills one row from row 2 onward in property order.
                worksheet.Cells[1, 1].LoadFromCollection(models, true);

                // The table spans the header and all data rows; Dimension is set here because at
                // least one model was written.
                var modelTable = worksheet.Cells[1, 1, worksheet.Dimension.End.Row, worksheet.Dimension.End.Column];
                var table = worksheet.Tables.Add(modelTable, "Table1");
                table.TableStyle = TableStyles.Medium2;

                string format = "##,#";

                // Columns 7 to the last, below the header, get "##,#", which shows 1234567 as
                // 1,234,567. The start column depends on ViewTaxRegister's property order, so
                // adding or moving properties shifts which columns are formatted.
                using (var rng = worksheet.Cells[2, 7, worksheet.Dimension.End.Row, worksheet.Dimension.End.Column])
                {
                    rng.Style.Numberformat.Format = format;
                }

                var excelPath = Path.Combine(FilePath, FileName);

                package.SaveAs(new FileInfo(excelPath));

                return true;
            }
            else
            {
                return false;
            }
        }
        public Boolean ExportTaxRegister(int OrgId, int PayRollCalanderID, int PayPeriodsDatesID, int EmployeeID, string FilePath, string FileName)
        {
            // EmployeeID 0 sends a null employee id to the procedure; any other id is sent as its
            // decimal text.
            string empID = null;
            if (EmployeeID != 0)
                empID = EmployeeID.ToString() ?? "";
            var ds = getTaxRegisterData(OrgId, PayRollCalanderID, PayPeriodsDatesID, empID);

            return ExportToExcel(ds, FilePath, FileName);
        }

        private DataSet getTaxRegisterData(int OrgId, int prcID, int ptpdID, string empID)
        {
            // The inputs are employee, payroll calendar, period and organisation, followed by one
            // output cursor that becomes ds.Tables[0] for ExportToExcel.
            OracleParameter[] GetParams = new[]
            {             
                new OracleParameter("@p_employeeid", empID),
                new OracleParameter("@p_payrollid", prcID),
                new OracleParameter("@p_payperiodid", ptpdID),
                new OracleParameter("@p_ORG_ID", OrgId),
                new OracleParameter("p_cursor", OracleDbType.RefCursor, ParameterDirection.Output),
            };

            var procName = "HCM.GetTaxRegister";

            return DB.SelectProc_Dataset(procName, GetParams);
        }
    }
}
