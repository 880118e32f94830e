/*
 * Exports the active employees of one payroll calendar, each with their latest salary row, to an
 * Excel sheet, and reads a filled-in sheet back to record salary changes. ExportToExcel writes
 * SalaryIncrementModel rows with EPPlus and adds a drop-down of component descriptions from
 * GetSalaryComponent. UploadExcel reads the same "Sheet1" through LinqToExcel and maps each chosen
 * description back to its abbreviation with GetSalaryTypeAbbreviation. For each row it then closes
 * the employee's previous PER_PAY_SALARY row, inserts a new one and adds a linked
 * per_pay_salary_components row, all inside one transaction body.
 */
using LinqToExcel;
using OfficeOpenXml;
using OfficeOpenXml.DataValidation;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using FenleRex.DordaTia;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.HCM
{
    public class SalaryIncrementService
    {
        public void ExportToExcel(int OrgId, int AppId, int PayRollCalanderID, string FilePath, string FileName)
        {
            // Selects every employee with status 6065 who has an assignment on the given payroll
            // calendar. SALARYID, FROMDATE and SALARY come back as empty columns so the following
            // loop can write each employee's latest salary into them.
            var strsql = @"select '' AS SALARYID,E.EMPLOYEEID,E.ORG_ID,'' AS FROMDATE,'' AS TODATE,'' AS SALARY,c.PAYROLLCALANDERID,C.NAME,E.EMPLOYEENUMBER,E.FIRSTNAME||' '||E.LASTNAME AS EMPLOYEE_NAME 
                            from  EMPLOYEE E  
                            INNER JOIN ASSIGNMENTS B ON E.ORG_ID=B.ORG_ID AND E.EMPLOYEEID=B.EMPLOYEEID AND B.PAYROLLCALANDERID=" + PayRollCalanderID+@"
                            inner join PayRollCalander c on b.org_id=b.org_id and b.payrollcalanderid=c.payrollcalanderid
                            where E.ORG_ID=" + OrgId + @" AND E.EMPLOYEESTATUS=6065";

            DataTable dt = DB.ExecuteQuery(strsql);
            // Runs one query per employee. An employee with no PER_PAY_SALARY row keeps the empty
            // strings.
            foreach (DataRow r in dt.Rows)
            {
                // Picks the row with the highest SALARYID, which is treated as the current salary.
                // FROMDATE comes back as text in DateFormats.DD_MM_YYYY.
                strsql = @"select SALARYID,TO_CHAR(FROMDATE,'" + DateFormats.DD_MM_YYYY + @"')FROMDATE,SALARY from per_pay_salary where employeeid=" + r["EMPLOYEEID"].ToString() + @" AND ORG_ID=" + OrgId + @" AND
                          SALARYID = (SELECT MAX(SALARYID) FROM PER_PAY_SALARY WHERE ORG_ID = " + OrgId + " AND EMPLOYEEID = " + r["EMPLOYEEID"].ToString() + ") ";
                DataTable dt2 = DB.ExecuteQuery(strsql);
                if (dt2.Rows.Count > 0)
                {
                    r["SALARYID"] = dt2.Rows[0]["SALARYID"].ToString();
                    r["FROMDATE"] = dt2.Rows[0]["FROMDATE"].ToString();
                    r["SALARY"] = dt2.Rows[0]["SALARY"].ToString();
                }
            }

            List<SalaryIncrementModel> lstReport = new List<SalaryIncrementModel>();
            foreach (DataRow row in dt.Rows)
            {
                SalaryIncrementModel model = new SalaryIncrementModel();
                // Department carries ORG_ID. UploadExcel compares this column with its OrgId
                // argument and rejects rows that differ.
                model.Department = row["ORG_ID"].ToString();
                model.StartDate = row["FROMDATE"].ToString();
                model.EmployeeID = Convert.ToInt32(row["EMPLOYEEID"].ToString());
                model.EMPLOYEENUMBER = row["EMPLOYEENUMBER"].ToString();
                model.EMPLOYEE_NAME = row["EMPLOYEE_NAME"].ToString();
                // PresentSalary is left unset when the employee has no salary row. Text with a
                // fractional part, such as "1500.5", makes Convert.ToInt32 throw a
                // FormatException.
                if (!string.IsNullOrEmpty(row["SALARY"].ToString()))
                    model.PresentSalary = Convert.ToInt32(row["SALARY"].ToString());


                lstReport.Add(model);
            }



            string filePath = Path.Combine(FilePath, FileName);
            var package = new OfficeOpenXml.ExcelPackage();
            var worksheet = package.Workbook.Worksheets.Add("Sheet1");

            // The list applies to rows 2 to 100 only, since row 1 holds the headers written by
            // LoadFromCollection. The information error style shows a message but still lets the
            // user keep a value that is not in the list.
            var valSalaryType = worksheet.DataValidations.AddListValidation("J2:J100");
            valSalaryType.ShowErrorMessage = true;
            valSalaryType.ErrorStyle = ExcelDataValidationWarningStyle.information;
            valSalaryType.ErrorTitle = "Invalid Value";
            valSalaryType.Error = "Select Value From List";
            valSalaryType.ShowInputMessage = true;
            valSalaryType.Prompt = "Select Value From List";
            valSalaryType.PromptTitle = "Salary Type";

            // The options are the DESCRIPTION texts. UploadExcel maps them back to abbreviations
            // with the same query.
            var salaryTypes = GetSalaryComponent(OrgId, AppId);
            foreach (DataRow s in salaryTypes.Rows)
            {
                valSalaryType.Formula.Values.Add(s["DESCRIPTION"].ToString());
            }
            valSalaryType.AllowBlank = false;
            // Passing true writes the property names as headers in row 1, and each model goes in
            // its own row from row 2. LinqToExcel later matches columns by these header names.
            worksheet.Cells[1, 1].LoadFromCollection(lstReport, true);
            package.SaveAs(new FileInfo(filePath));
        }

        /// <summary>
        /// Returns the detail rows of the 'Component Type' setup. Because of the left join, a
        /// header with no details still yields one row with null ABBREVIATION and DESCRIPTION.
        /// </summary>
        public DataTable GetSalaryComponent(int ORG_ID, int APP_ID)
        {
            string sql = @"SELECT B.Abbreviation,B.DESCRIPTION FROM GEN_PARAM_SETUPHD_T A 
            LEFT JOIN GEN_PARAM_SETUP_DTL_T B ON a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID
            WHERE A.ORG_ID = " + ORG_ID + " AND A.APPLICATION_ID = " + APP_ID + " AND A.SETUP_NAME = 'Component Type'";

            return DB.ExecuteQuery(sql);
        }
        /// <summary>
        /// Does a linear, case-sensitive scan and returns the abbreviation of the first exact
        /// match, or null when no description matches.
        /// </summary>
        public string GetSalaryTypeAbbreviation(DataTable dt, string Description)
        {
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["DESCRIPTION"].ToString() == Description)
                {
                    return dr["ABBREVIATION"].ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Pads the first two slash-separated parts to two digits and copies the third unchanged,
        /// so "3/7/X" becomes "03/07/X". Fewer than three parts throws IndexOutOfRangeException,
        /// and non-numeric parts throw FormatException. Zero and negative values are not padded.
        /// </summary>
        public string GetValidDate(string d)
        {
            string[] dt = d.Split('/');
            string dtgv = "";
            int month = Convert.ToInt32(dt[0]);
            int day = Convert.ToInt32(dt[1]);
            if (month > 0 && month < 10)
            {
                dtgv = "0" + month.ToString();
            }
            else
            {
                dtgv = month.ToString();
            }
            dtgv = dtgv + "/";
            if (day > 0 && day < 10)
            {
                dtgv = dtgv + "0" + day.ToString();
            }
            else
            {
                dtgv = dtgv + day.ToString();
            }
            dtgv = dtgv + "/" + dt[2];
            return dtgv;
        }


        public void UploadExcel(int OrgId, int AppId, DataTable dt, string pathToExcelFile)
        {
            var transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                string dateTimeNowSyntax = DBSyntax.GetSysdateSyntax();

                var sheetName = "Sheet1";

                // LinqToExcel maps each column to the SalaryIncrementModel property with the same
                // name as its header.
                var excel = new ExcelQueryFactory(pathToExcelFile);
                var packageRecords = from a in excel.Worksheet<SalaryIncrementModel>(sheetName) select a;
                DataTable salaryTypes = GetSalaryComponent(OrgId, AppId);

                foreach (var item in packageRecords)
                {
                    // Rows with no employee, salary type or effective date are skipped without any
                    // error.
                    if (item.EmployeeID == 0 || string.IsNullOrEmpty(item.SalaryType) || string.IsNullOrEmpty(item.EffectiveDate))
                        continue;

                    SalaryIncrementModel model = new SalaryIncrementModel();
                    double newSalary = 0;
                    DateTime effectiveDate = new DateTime();
                    // A non-empty StartDate means the export found an earlier salary, so the
                    // change is applied on top of PresentSalary. Otherwise ChangeAmount becomes
                    // the whole new salary.
                    if (!string.IsNullOrEmpty(item.StartDate))
                    {
                        DateTime startDate = item.StartDate.ToDateTime("dd/MM/yyyy").Value;
                        // Keeps only the text before the first space, dropping any time part. The
                        // padded result is parsed as dd/MM/yyyy, so its first part is read as the
                        // day.
                        model.EffectiveDate = GetValidDate(item.EffectiveDate.Split(' ')[0]);
                        effectiveDate = model.EffectiveDate.ToDateTime("dd/MM/yyyy").Value;

                        if (effectiveDate < startDate)
                            throw new CustomException("Effective date must be after start date");

                        model.ChangeAmount = item.ChangeAmount;
                        model.PresentSalary = item.PresentSalary;
                        model.ChangePercentage = item.ChangePercentage;

                        // A non-zero amount takes precedence and the percentage is derived from
                        // it. Only when no amount is given is the amount derived from the
                        // percentage, for example 10 percent of 2000 gives 200.
                        if (model.ChangeAmount != 0 && model.ChangeAmount != null)
                        {
                            model.ChangePercentage = ((model.ChangeAmount / model.PresentSalary) * 100);
                        }
                        else
                        {
                            if (model.ChangePercentage != 0 && model.ChangePercentage != null)
                            {
                                model.ChangeAmount = ((model.ChangePercentage * model.PresentSalary) / 100);
                            }
                            else
                            {
                                throw new CustomException("Please Enter Change Amount or Change Percentage");
                            }
                        }
                        model.SalaryType = GetSalaryTypeAbbreviation(salaryTypes, item.SalaryType);
                        newSalary = Convert.ToDouble(model.PresentSalary) + Convert.ToDouble(model.ChangeAmount);
                    }
                    else
                    {
                        model.EffectiveDate = item.EffectiveDate.Split(' ')[0];
                        effectiveDate = model.EffectiveDate.ToDateTime("dd/MM/yyyy").Value;
                        // A null ChangeAmount makes this cast throw InvalidOperationException.
                        newSalary = (double)item.ChangeAmount;
                        model.ChangePercentage = 0;
                        model.ChangeAmount = item.ChangeAmount;
                        model.SalaryType = GetSalaryTypeAbbreviation(salaryTypes, item.SalaryType);
                    }
                    model.EmployeeID = item.EmployeeID;
                    int department = Convert.ToInt32(item.Department);
                    if (department != OrgId)
                        throw new CustomException("Department does not match the organization");
                    model.Department = department.ToString();

                    /*Per_Pay_Salary*/
                    var sql = string.Format(@"select " + DBSyntax.NVL + "(max(SALARYID),0) FROM PER_PAY_SALARy where org_id={0} and employeeid={1}", model.Department, model.EmployeeID);
                    var maxsal = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
                    // The previous row ends the day before the new one starts, so an effective
                    // date on the 10th closes the earlier row on the 9th.
                    var effdate = effectiveDate.AddDays(-1);
                    // The post-increment matters: the update targets the old maximum, and maxsal
                    // then becomes the new SALARYID for both inserts. For example, a maximum of 4
                    // closes row 4 and inserts row 5. With no earlier row the maximum is 0, so the
                    // update changes nothing and the new row gets SALARYID 1.
                    sql = @" update per_pay_salary set ToDate=" + DBSyntax.GetStringAsDate(effdate.ToString("dd/MM/yyyy").ToLower(), "dd/mm/yyyy") + @" where EmployeeID='" + model.EmployeeID.ToString() + @"' AND org_id= " + model.Department + @" and SALARYID=" + maxsal++;
                    DB.ExecuteDML(sql, command);

                    // Uses OrgId directly, which equals model.Department after the check above.
                    sql = @"INSERT INTO PER_PAY_SALARY(ORG_ID,EMPLOYEEID,SALARYID,FROMDATE,SALARY,CHANGEPERCENTAGE,CHANGEAMOUNT,CREATED_BY,CREATION_DATE)VALUES( ";
                    sql += OrgId;
                    sql += @" ,'" + model.EmployeeID + "'";
                    sql += @" ,'" + maxsal + "'";
                    sql += @" ," + DBSyntax.GetStringAsDate(effectiveDate.ToString("dd/MM/yyyy").ToLower(), "dd/mm/yyyy") + " ";
                    sql += @" ,'"+ newSalary + "'";
                    sql += @",'" + model.ChangePercentage +"'";
                    sql += @" ,'" + model.ChangeAmount + "'";
                    sql += @" ,'" + UserGlobals.GetUserName() + "'";
                    sql += @" , " + dateTimeNowSyntax + " )";
                    DB.ExecuteDML(sql, command);
                    /*Per_Pay_Salary*/

                    /*Per_Pay_Salary_Components*/
                    sql = @" select " + DBSyntax.NVL + "(max(ComponentID),0)+1 from per_pay_salary_components";
                    string componentID = DB.ExecuteQuery(sql).Rows[0][0].ToString();

                    // SalaryID links this row to the salary row just inserted. An unmatched
                    // description leaves SalaryType null, and string concatenation turns that into
                    // an empty quoted value.
                    sql = @" insert into per_pay_salary_components ";
                    sql += @" (ORG_ID,ComponentID,ComponentTypeID ";
                    sql += @" , ComponentChangeAmount ";
                    sql += @" , ComponentChangePercentage ";
                    sql += @" , SalaryID ";
                    sql += @" , EmployeeId ";
                    sql += @" , CREATED_BY ";
                    sql += @" , CREATION_DATE ";
                    sql += @" ) values ('" + model.Department + "','" + componentID + "'";
                    sql += @" ,'" + model.SalaryType + "'";
                    sql += @" ,'" + model.ChangeAmount + "'";
                    sql += @" ,'" + model.ChangePercentage + "'";
                    sql += @" ,'" + maxsal + "'";
                    sql += @" ,'" + model.EmployeeID + "'";
                    sql += @" ,'" + UserGlobals.GetUserName() + "'";
                    sql += @" ," + dateTimeNowSyntax + " ";
                    sql += " ) ";
                    DB.ExecuteDML(sql, command);
                }
            };
            // Runs the body with an OracleCommand supplied by TransactionHandler. All three DML
            // statements for every row go through that command.
            transactionHandler.ExecuteTransaction(transactionBody);
        }
    }
}
