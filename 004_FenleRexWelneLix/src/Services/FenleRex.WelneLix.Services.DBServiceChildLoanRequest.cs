/*
 * Checks loan eligibility before a loan request is saved, using three lookups run through the
 * save's command: the employee's person type and joining date, the highest salary doubled, and the
 * pay-back date and status of the employee's latest request. All three queries run before any
 * rule, each rule throws a CustomException, and a missing lookup row skips its rule.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildLoanRequest : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)

        {

            string orgID = GetColumnValue(record, "ORG_ID")?.Replace("'", "''");
            string employeeId = GetColumnValue(record, "EMPLOYEE_ID")?.Replace("'", "''");
            string loanAmount = GetColumnValue(record, "LOAN_AMOUNT");
            string aprovalStatus = GetColumnValue(record, "APROVAL_STATUS");
            // Dates come back as dd/MM/yyyy text and are parsed with the same pattern below, so
            // the two formats must stay aligned.
            string getEmployeetype = @" select  nvl(PERSONTYPE,0) PERSONTYPE, to_char(DATEOFJOINING,'dd/MM/yyyy') DATEOFJOINING";
            getEmployeetype += " from HCM.EMPLOYEE ";
            getEmployeetype = getEmployeetype + "where ORG_ID='" + orgID + "' and EMPLOYEEID='" + employeeId + "'";
            DataTable EmployeetypeResult = DB.ExecuteQuery(getEmployeetype, command);
            
            // SALARY*2 makes the limit twice the largest salary row; with a top salary of 50,000
            // the cap is 100,000.
            string getGrosSalary= @" select SALARY*2 AS SALARY";
            getGrosSalary += " from HCM.per_pay_salary ";
            getGrosSalary = getGrosSalary + " where ORG_ID='" + orgID + "' and EMPLOYEEID='" + employeeId + "' ";
            getGrosSalary += " ORDER  BY SALARY DESC FETCH FIRST 1 ROWS ONLY ";
            DataTable getGrosSalaryResult = DB.ExecuteQuery(getGrosSalary, command);

            string getlaoanbackdate= @" select  to_char(PAY_BACK_DATE,'dd/MM/yyyy') PAY_BACK_DATE,APROVAL_STATUS ";
            getlaoanbackdate += " from HCM.LOAN_REQUEST_T ";
            getlaoanbackdate += " where ORG_ID='" + orgID + "' and EMPLOYEE_ID='" + employeeId + "' ";
            // Sorting by LOAN_REQ_ID descending makes Rows[0] below the most recent request for
            // this employee.
            getlaoanbackdate += " ORDER  BY LOAN_REQ_ID DESC  ";
            DataTable getlaoanbackdateResult = DB.ExecuteQuery(getlaoanbackdate, command);


            if (EmployeetypeResult.Rows.Count > 0)
            {
                DataRow dr = EmployeetypeResult.Rows[0];
                string personType = dr["PERSONTYPE"].ToString();
                string joinDate = dr["DATEOFJOINING"].ToString();
                // Convert the string to DateTime
                DateTime joining = joinDate.ToDateTime("dd/MM/yyyy").Value;

                // Add one year to the joining date
                DateTime oneYearAfterJoining = joining.AddYears(1);
                // The limit is the joining date plus one year; on that anniversary day the check
                // passes, and the day before it throws.
                if (DateTime.Today < oneYearAfterJoining)
                {
                    throw new CustomException("Cannot Apply Loan Request. You have not completed 1 year from the date of joining yet.");
                }
                // PERSONTYPE "2" is refused; nvl in the query turns a null type into 0, which
                // passes.
                if (personType=="2")
                {
                    throw new CustomException("Cannot Apply Loan Request. You are a Contractual Employee.");
                }
            }
            if (getGrosSalaryResult.Rows.Count > 0)
            {
                DataRow dr = getGrosSalaryResult.Rows[0];
                string salaryDate = dr["SALARY"].ToString();
                // LOAN_AMOUNT is compared as a decimal with the doubled salary, so a loan equal to
                // the cap is allowed and only a larger one throws.
                if(Convert.ToDecimal(loanAmount)> Convert.ToDecimal(salaryDate))
                {
                    throw new CustomException("Sorry you cannot apply more than 2 Gross salaries.");
                }
            }
            if (getlaoanbackdateResult.Rows.Count > 0)
            {
                DataRow dr = getlaoanbackdateResult.Rows[0];
                // Only a latest request with status "PA" or "APRV" can block; any other status
                // leaves the new request free.
                if (dr["APROVAL_STATUS"].ToString() == "PA" || dr["APROVAL_STATUS"].ToString() == "APRV"){ 
                    string PAY_BACK_DATE = dr["PAY_BACK_DATE"].ToString();
                // Convert the string to DateTime
                DateTime laonpaibackdate = PAY_BACK_DATE.ToDateTime("dd/MM/yyyy").Value;

                // The block lasts through the pay-back date itself; from the next day a new
                // request passes.
                if (DateTime.Today <= laonpaibackdate)
                {
                    throw new CustomException("Cannot Apply Another Loan Request before the end of all Installment of previous Loan Request.");
                }
                }
            }
        }
    }
}
