/*
 * Builds a payroll register spreadsheet. ExportToExcel picks either one pay period or every period
 * of a calendar that starts inside a date range. For each period it calls getPayrollRegister to
 * run the HCM.GetPayrollRegister procedure, and FillRow turns each returned row into a
 * ViewPayrollRegister. FillRow copies columns as text, puts "0" in missing amounts, derives three
 * totals and then reformats the amounts through GetNumberWithComma. The rows are numbered in one
 * sequence across all periods and written to one worksheet with a header row, and the result
 * reports whether a file was saved.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.HCM;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using System.Web;

namespace FenleRex.WelneLix.Services.HCM
{
    public class PayrollRegisterService
    {
        /// <summary>
        /// Formats a whole number with group separators and no decimals, so 1234567 becomes
        /// "1,234,567" and 0 stays "0"; the separator follows the current culture.
        /// </summary>
        public string GetNumberWithComma(int number)
        {
            string number1 = string.Format("{0:#,##0.##}", number);
            if (string.IsNullOrEmpty(number1))
                number1 = "0";
            return number1;
        }

        /// <summary>
        /// Uses the same pattern for doubles: at most two decimals, rounded, with trailing zeros
        /// dropped, so 1234.567 gives "1,234.57", 1500.5 gives "1,500.5" and 2000.0 gives "2,000".
        /// </summary>
        public string GetNumberWithComma(double number)
        {
            string number1 = string.Format("{0:#,##0.##}", number);
            if (string.IsNullOrEmpty(number1))
                number1 = "0";
            return number1;
        }

        private void FillRow(ViewPayrollRegister vpr, DataRow dr, int SerialNo)
        {
            vpr.PeriodName = dr["PERIODNAME"].ToString();
            vpr.EmployeeID = dr["EMPLOYEENUMBER"].ToString();
            vpr.Name = dr["EMPLOYEENAME"].ToString();
            // A null joining date leaves DOJ untouched; otherwise the time part is dropped and the
            // date is written as two-digit day, abbreviated month name and four-digit year.
            if (dr["DOJ"] != DBNull.Value)
            {
                DateTime dateTime = Convert.ToDateTime(dr["DOJ"]).Date;
                vpr.DOJ = string.Format("{0:dd-MMM-yyyy}", dateTime);
            }
            vpr.Type = dr["EMPLOYMENTTYPE"].ToString();
            vpr.Email = dr["EMAIL"].ToString();
            vpr.Location = dr["LOCATION"].ToString();
            vpr.Grade = dr["GRADE"].ToString();
            vpr.Department = dr["COMPANY"].ToString();
            vpr.MobileAllowance = "0";
            vpr.SrNo = SerialNo.ToString() ?? "";
            vpr.CostofLivingAllowance = "0";
            vpr.SpecialAllowance = "0";
            vpr.TravelAllowance = "0";
            vpr.Bonus = "0";
            vpr.Arrears = "0";
            vpr.Overtime = "0";
            // Amount columns that come back null become "0" so the sums and the formatting pass
            // below always have a number to parse.
            vpr.PFEmployee = dr["PROVIDENTFUNDEMPLOYEE"] != DBNull.Value ? dr["PROVIDENTFUNDEMPLOYEE"].ToString() : "0";
            vpr.PFEmployer = dr["PROVIDENTFUNDEMPLOYER"] != DBNull.Value ? dr["PROVIDENTFUNDEMPLOYER"].ToString() : "0";
            vpr.EOBIEmployee = dr["EOBI"] != DBNull.Value ? dr["EOBI"].ToString() : "0";
            vpr.EOBIEmployer = dr["EOBIEMPLOYER"] != DBNull.Value ? dr["EOBIEMPLOYER"].ToString() : "0";
            vpr.Loans = dr["LOANDEDUCTION"] != DBNull.Value ? dr["LOANDEDUCTION"].ToString() : "0";
            vpr.Position = dr["POSITION"].ToString();
            // Attendance is kept as a decimal and does not go through the separator formatting
            // applied to the text amounts.
            vpr.Attendance = (dr["ATTENDANCEDAYS"] != DBNull.Value ? Convert.ToDecimal(dr["ATTENDANCEDAYS"]) : 0M);
            vpr.BasicSalary = dr["BASICSALARY"] != DBNull.Value ? dr["BASICSALARY"].ToString() : "0";
            vpr.HouseRent = dr["HOUSERENT"] != DBNull.Value ? dr["HOUSERENT"].ToString() : "0";
            vpr.UtilityAllowance = dr["UTILITYALLOWANCE"] != DBNull.Value ? dr["UTILITYALLOWANCE"].ToString() : "0";
            vpr.VehicleAllowance = dr["VEHICLEALLOWANCE"] != DBNull.Value ? dr["VEHICLEALLOWANCE"].ToString() : "0";
            vpr.CostofLivingAllowance = dr["HOUSERENTALLOWANCE"] != DBNull.Value ? dr["HOUSERENTALLOWANCE"].ToString() : "0";
            vpr.FuelReimbursement = dr["FUELREIMBURSEMENT"] != DBNull.Value ? dr["FUELREIMBURSEMENT"].ToString() : "0";
            vpr.MobileAllowance = dr["MOBILEALLOWANCE"] != DBNull.Value ? dr["MOBILEALLOWANCE"].ToString() : "0";
            vpr.MealAllowance = dr["MEALALLOWANCE"] != DBNull.Value ? dr["MEALALLOWANCE"].ToString() : "0";
            vpr.TravelAllowance = dr["TRAVELALLOWANCE"] != DBNull.Value ? dr["TRAVELALLOWANCE"].ToString() : "0";
            vpr.SpecialAllowance = dr["SPECIALALLOWANCE"] != DBNull.Value ? dr["SPECIALALLOWANCE"].ToString() : "0";
            vpr.IncomeTax = dr["INCOMETAX"] != DBNull.Value ? dr["INCOMETAX"].ToString() : "0";
            vpr.TaxOnIncentive = dr["TAXONINCENTIVE"] != DBNull.Value ? dr["TAXONINCENTIVE"].ToString() : "0";
            vpr.Overtime = dr["OVERTIME"] != DBNull.Value ? dr["OVERTIME"].ToString() : "0";
            vpr.Bonus = dr["BONUS"] != DBNull.Value ? dr["BONUS"].ToString() : "0";
            vpr.Arrears = dr["ARREARS"] != DBNull.Value ? dr["ARREARS"].ToString() : "0";
            vpr.OtherDeduction = dr["OTHERDEDUCTION"] != DBNull.Value ? dr["OTHERDEDUCTION"].ToString() : "0";
            vpr.TotalDeductions = dr["TOTALDEDUCTIONS"] != DBNull.Value ? dr["TOTALDEDUCTIONS"].ToString() : "0";
            vpr.NetPayment = dr["NETPAYABLE"] != DBNull.Value ? dr["NETPAYABLE"].ToString() : "0";
            vpr.ProvidentFundemployeeITD = dr["PROVIDENTFUNDEMPLOYEEITD"] != DBNull.Value ? dr["PROVIDENTFUNDEMPLOYEEITD"].ToString() : "0";
            vpr.ProvidentFundemployerITD = dr["PROVIDENTFUNDEMPLOYERITD"] != DBNull.Value ? dr["PROVIDENTFUNDEMPLOYERITD"].ToString() : "0";
            // Bank and identity fields stay null rather than "0" when the column is null; they are
            // never summed or formatted.
            vpr.BankName = dr["BANKNAME"] != DBNull.Value ? dr["BANKNAME"].ToString() : null;
            vpr.BranchCode = dr["BANKBRANCHCODE"] != DBNull.Value ? dr["BANKBRANCHCODE"].ToString() : null;
            vpr.AccountNumber = dr["ACCOUNTNUMBER"] != DBNull.Value ? dr["ACCOUNTNUMBER"].ToString() : null;
            vpr.CNIC = dr["CNIC"] != DBNull.Value ? dr["CNIC"].ToString() : null;
            // The three totals are computed while the fields still hold the raw column text,
            // before the pass below rewrites the amounts. TotalPayments reads the TotalBasePay and
            // Subtotal strings set on this line and the next, so these three lines must stay in
            // this order.
            vpr.Subtotal = (Convert.ToDouble(vpr.VehicleAllowance) + Convert.ToDouble(vpr.MobileAllowance) + Convert.ToDouble(vpr.FuelReimbursement) + Convert.ToDouble(vpr.SpecialAllowance) + Convert.ToDouble(vpr.MealAllowance) + Convert.ToDouble(vpr.TravelAllowance)).ToString() ?? "";
            // Example: basic 50000, house rent 20000, utility 5000 and 0 in CostofLivingAllowance
            // give TotalBasePay "75000". With Subtotal "10000" and no bonus, arrears or overtime,
            // TotalPayments is "85000", which is shown later as "85,000".
            vpr.TotalBasePay = (Convert.ToDouble(vpr.BasicSalary) + Convert.ToDouble(vpr.HouseRent) + Convert.ToDouble(vpr.UtilityAllowance) + Convert.ToDouble(vpr.CostofLivingAllowance)).ToString() ?? "";
            vpr.TotalPayments = (Convert.ToDouble(vpr.TotalBasePay) + Convert.ToDouble(vpr.Subtotal) + Convert.ToDouble(vpr.Bonus) + Convert.ToDouble(vpr.Arrears) + Convert.ToDouble(vpr.Overtime)).ToString() ?? "";

            // In the formatting pass each listed amount is parsed back from its text and replaced
            // by its separator form, so "75000" becomes "75,000". Attendance and the bank details
            // keep their earlier values.
            vpr.BasicSalary = GetNumberWithComma(Convert.ToDouble(vpr.BasicSalary));
            vpr.PFEmployee = GetNumberWithComma(Convert.ToDouble(vpr.PFEmployee));
            vpr.PFEmployer = GetNumberWithComma(Convert.ToDouble(vpr.PFEmployer));
            vpr.EOBIEmployee = GetNumberWithComma(Convert.ToDouble(vpr.EOBIEmployee));
            vpr.EOBIEmployer = GetNumberWithComma(Convert.ToDouble(vpr.EOBIEmployer));
            vpr.Loans = GetNumberWithComma(Convert.ToDouble(vpr.Loans));
            vpr.HouseRent = GetNumberWithComma(Convert.ToDouble(vpr.HouseRent));
            vpr.UtilityAllowance = GetNumberWithComma(Convert.ToDouble(vpr.UtilityAllowance));
            vpr.VehicleAllowance = GetNumberWithComma(Convert.ToDouble(vpr.VehicleAllowance));
            vpr.CostofLivingAllowance = GetNumberWithComma(Convert.ToDouble(vpr.CostofLivingAllowance));
            vpr.FuelReimbursement = GetNumberWithComma(Convert.ToDouble(vpr.FuelReimbursement));
            vpr.MobileAllowance = GetNumberWithComma(Convert.ToDouble(vpr.MobileAllowance));
            vpr.MealAllowance = GetNumberWithComma(Convert.ToDouble(vpr.MealAllowance));
            vpr.TravelAllowance = GetNumberWithComma(Convert.ToDouble(vpr.TravelAllowance));
            vpr.SpecialAllowance = GetNumberWithComma(Convert.ToDouble(vpr.SpecialAllowance));
            vpr.IncomeTax = GetNumberWithComma(Convert.ToDouble(vpr.IncomeTax));
            vpr.TaxOnIncentive = GetNumberWithComma(Convert.ToDouble(vpr.TaxOnIncentive));
            vpr.Overtime = GetNumberWithComma(Convert.ToDouble(vpr.Overtime));
            vpr.Bonus = GetNumberWithComma(Convert.ToDouble(vpr.Bonus));
            vpr.Arrears = GetNumberWithComma(Convert.ToDouble(vpr.Arrears));
            vpr.OtherDeduction = GetNumberWithComma(Convert.ToDouble(vpr.OtherDeduction));
            vpr.TotalDeductions = GetNumberWithComma(Convert.ToDouble(vpr.TotalDeductions));
            vpr.NetPayment = GetNumberWithComma(Convert.ToDouble(vpr.NetPayment));
            vpr.Subtotal = GetNumberWithComma(Convert.ToDouble(vpr.Subtotal));
            vpr.TotalBasePay = GetNumberWithComma(Convert.ToDouble(vpr.TotalBasePay));
            vpr.TotalPayments = GetNumberWithComma(Convert.ToDouble(vpr.TotalPayments));
        }

        /// <summary>
        /// Returns false without writing a file when no selected period yields a row. Otherwise it
        /// saves the worksheet at FilePath combined with FileName and returns true.
        /// </summary>
        public bool ExportToExcel(int OrgId,            
            int ElementSetID,
            int PayRollCalanderID,
            int PayPeriodsDatesID,
            int EmployeeID,
            string FilePath,
            string FileName,
            string StartDate = null,
            string EndDate = null)
        {
            // An EmployeeID of 0 is sent to the procedure as a null parameter value; any other ID
            // is sent as its decimal text.
            string empIDParamVal = null;
            if (EmployeeID != 0)
                empIDParamVal = EmployeeID.ToString() ?? "";

            // The serial number keeps counting across periods: three rows in the first period and
            // two in the next are numbered 1 to 5.
            int SerialNo = 1;

            List<ViewPayrollRegister> vprList = new List<ViewPayrollRegister>();

            // By default only the given PayPeriodsDatesID is read; when both range ends are given,
            // the periods matching that range replace it.
            List<int> listPayPeriodsDatesID = new List<int>() { PayPeriodsDatesID } ;

            if(!string.IsNullOrEmpty(StartDate) && !string.IsNullOrEmpty(EndDate))
            {
                // The list starts empty here, so a range that matches no period means no procedure
                // call and a false result, even when PayPeriodsDatesID was set.
                listPayPeriodsDatesID = new List<int>();
                StringBuilder stringBuilder1 = new StringBuilder("SELECT ");
                stringBuilder1.Append(" PAYPERIODSDATESID ");
                stringBuilder1.Append(" FROM PayTimePeriodsDates ");
                stringBuilder1.Append("WHERE ORG_ID='").Append(OrgId).Append("' and PAYROLLCALANDERID =" + PayRollCalanderID + " ");
                // Both bounds are parsed as dd/mm/yyyy and compared with the period start after
                // its time is removed, so any period starting from StartDate through EndDate
                // inclusive is picked. Single quotes in the input are doubled to keep the text
                // inside the SQL literal.
                stringBuilder1.Append("AND trunc(STARTDATE) >= to_date('"+ StartDate.Replace("'", "''") + "','dd/mm/yyyy') ");
                stringBuilder1.Append("AND trunc(STARTDATE) <= to_date('"+EndDate.Replace("'", "''")+"','dd/mm/yyyy') ");

                DataTable dataTable1 = DB.ExecuteQuery(stringBuilder1.ToString());
                if (dataTable1.Rows.Count > 0)
                {

                    foreach(DataRow dataRow in dataTable1.Rows)
                    {
                        listPayPeriodsDatesID.Add(ConversionExtensions.ToInt32(dataRow[0].ToString()));
                    }
                }
            }

            foreach (int payperiodsdatesId in listPayPeriodsDatesID)
            {

                DataSet payrollRegister = getPayrollRegister(OrgId
                    , PayRollCalanderID
                    , payperiodsdatesId
                    , empIDParamVal
                    , ElementSetID);


                // Only the first table of the returned DataSet is read. A period with no rows adds
                // nothing and does not advance the serial number.
                if (payrollRegister.Tables[0].Rows.Count > 0)
                {
                    DataTable payrollRegisterData = payrollRegister.Tables[0];
                    foreach (DataRow dr in payrollRegisterData.Rows)
                    {
                        ViewPayrollRegister vpr = new ViewPayrollRegister();
                        FillRow(vpr, dr, SerialNo);

                        vprList.Add(vpr);
                        SerialNo++;
                    }
                }
            }

            if (vprList.Count > 0)
            {
                string Fullfilepath = Path.Combine(FilePath, FileName);
                ExcelPackage excelPackage = new ExcelPackage();
                ExcelWorksheet excelWorksheet = excelPackage.Workbook.Worksheets.Add("Sheet1");
                // With the header flag set, row 1 holds headings taken from the
                // ViewPayrollRegister properties, and the data starts at row 2 in the order the
                // rows were collected.
                excelWorksheet.Cells[1, 1].LoadFromCollection<ViewPayrollRegister>(vprList, true);
                excelPackage.SaveAs(new FileInfo(Fullfilepath));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Passes the period, calendar, employee, element set and organization as inputs, and a
        /// null employeeID is passed unchanged. The procedure's rows come back through the output
        /// ref cursor p_cursor.
        /// </summary>
        public DataSet getPayrollRegister(int OrgId, int payrollID, int payPeriodID, string employeeID, int elementSetID)
        {
            OracleParameter[] parameters = new OracleParameter[6]
            {
        new OracleParameter("@p_payPeriodID", payPeriodID),
        new OracleParameter("@p_payrollID", payrollID),
        new OracleParameter("@p_employeeID", employeeID),
        new OracleParameter("@p_elementSetID", elementSetID),
        new OracleParameter("@p_ORG_ID",OrgId),
        new OracleParameter("p_cursor", OracleDbType.RefCursor, ParameterDirection.Output)
            };
            return DB.SelectProc_Dataset("HCM.GetPayrollRegister", parameters);
        }
    }
}
