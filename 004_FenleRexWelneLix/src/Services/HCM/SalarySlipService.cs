/*
 * Builds one employee's salary slip for a pay period and lists the periods the signed-in user may
 * pick. GetSalarySlip reads the month name and attendance with plain queries and calls
 * getSalarySlip for eleven cursor tables. It turns each table into SalarySlipElement lists with
 * GetValue, appends a PF balance row, sums the totals with GetTotalAmount and spells the net
 * payable with ConvertNumbertoWords. GetPayPeriodDates first calls GetPayRollParams to find the
 * user's calendar and joining date.
 */
#region using
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.HCM;

using HtmlAgilityPack;

using Oracle.ManagedDataAccess.Client;

using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Services.HCM;
using System;

#endregion
namespace FenleRex.WelneLix.Services.HCM
{
    public class SalarySlipService
    {
        /// <summary>
        /// Passes four input ids and eleven RefCursor outputs. GetSalarySlip reads the returned
        /// tables by index 0 to 10, relying on them arriving in the order the output parameters are
        /// declared here, so reordering these changes what each slip section shows.
        /// </summary>
        public DataSet getSalarySlip(int OrgId, int prcID, int ptpdID, int empID)
        {
            OracleParameter[] GetParams = new[]
            {
                new OracleParameter("@p_payperiodid", ptpdID),
                new OracleParameter("@p_payrollid", prcID),
                new OracleParameter("@p_employeeid", empID),
                new OracleParameter("@p_ORG_ID", OrgId),
                new OracleParameter("p_employee_information", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_gross_earning", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_other_earning", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_deductions", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_information", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_gross_entitled_total", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_gross_earning_total", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_other_earning_total", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_all_earning_total", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_deduction_total", OracleDbType.RefCursor, ParameterDirection.Output),
                new OracleParameter("p_net_payable", OracleDbType.RefCursor, ParameterDirection.Output)
            };

            var procName = "HCM.GetSalarySlip";

            return DB.SelectProc_Dataset(procName, GetParams);
        }
        /// <summary>
        /// Turns each row into one SalarySlipElement, so an empty table gives an empty list.
        /// PAYVALUE and ENTITLED are read only when their columns exist, and null becomes 0. A row
        /// whose read throws, such as a multi-column table without REPORTINGNAME, is logged and
        /// still added with whatever was set before the failure.
        /// </summary>
        public List<SalarySlipElement> GetValue(DataTable dt )
        {
            var Elements = new List<SalarySlipElement>();
            var totalColumns = 0;
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    var Element = new SalarySlipElement();
                    totalColumns = dr.ItemArray.Length;
                    try
                    {

                        if(dt.Columns.Contains("PAYVALUE"))
                            Element.PAYVALUE = dr["PAYVALUE"] != DBNull.Value ? Convert.ToInt32(dr["PAYVALUE"]) : 0;

                        // When OVERWRITEVALUE exists and is not null it replaces PAYVALUE, so a
                        // table carrying both columns ends up with the overwrite when one is set.
                        if (dt.Columns.Contains("OVERWRITEVALUE") && dr["OVERWRITEVALUE"] != DBNull.Value)
                            Element.PAYVALUE = Convert.ToInt32(dr["OVERWRITEVALUE"]);
                        // A one-column table yields elements carrying only PAYVALUE; ENTITLED and
                        // REPORTINGNAME are read only when the row has more than one column.
                        if (totalColumns > 1)
                        {

                            if (dt.Columns.Contains("ENTITLED"))
                                Element.ENTITLED = dr["ENTITLED"] != DBNull.Value ? Convert.ToInt32(dr["ENTITLED"]) : 0;
                            Element.ELEMENTNAME = dr["REPORTINGNAME"].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(ex);
                    }   
                    Elements.Add(Element);
                }

            }
            return Elements;

        }
        /// <summary>
        /// Sums PAYVALUE over the list, giving 0 when it is empty. GetValue has already applied
        /// OVERWRITEVALUE, so values 100 and 250, with the second overwritten to 300, total 400.
        /// </summary>
        public int GetTotalAmount(List<SalarySlipElement> Elements)
        {
            var TotalAmount = 0;
            foreach (var Element in Elements)
            {
                TotalAmount = TotalAmount + Element.PAYVALUE;
            }
            return TotalAmount;
        }
        public ViewSalarySlipElements GetSalarySlip(int OrgId, int PayrollCalenderID, int PayTimePeriodDatesID, int EmployeeID)
        {
            // Oracle's 'MONTH' format gives the month in upper case, padded with blanks to a fixed
            // width. If no period row matches, Rows[0] throws and the slip is not built.
            var query = "SELECT to_char(STARTDATE,'MONTH') FROM PayTimePeriodsDates WHERE PAYROLLCALANDERID =" + PayrollCalenderID.ToString() + " AND PAYPERIODSDATESID =" + PayTimePeriodDatesID.ToString() + " and ORG_ID=" + OrgId.ToString() + "";
            var monthName = DB.ExecuteQuery(query).Rows[0][0].ToString();

            // Working days are the attendance element's OverwriteValue for this employee and
            // period, with coalesce turning null into 0; when no entry row exists the count stays
            // 0.
            query = "select coalesce(eed.OverwriteValue,0) from ElementEntriesDetail eed where eed.ElementID=(select elementid from PayElements where lower(elementname)='attendance' and org_id=" + OrgId.ToString() + ") ";
            query = query + "and eed.EmployeeID=" + EmployeeID.ToString() + " and eed.PayPeriodsDatesID=" + PayTimePeriodDatesID.ToString() + " and eed.ORG_ID=" + OrgId.ToString() + "";
            var exe = DB.ExecuteQuery(query);
            var workingDays = 0;
            if (exe.Rows.Count > 0)
            {
                if (exe.Rows[0][0] != DBNull.Value)
                    workingDays = Convert.ToInt32(exe.Rows[0][0].ToString());
            }
            var dataset = getSalarySlip(OrgId, PayrollCalenderID, PayTimePeriodDatesID, EmployeeID);
            var model = new ViewSalarySlipElements();
            model.viewGrossEarning = GetValue(dataset.Tables[1]);
            model.viewOtherEarning = GetValue(dataset.Tables[2]);
            model.viewDeductions = GetValue(dataset.Tables[3]);
            // Sums attribute15 over the employee and employer PF contribution entries of non-gross
            // elements for this period and returns it as text with group separators. nvl turns an
            // empty sum into 0, and the aggregate without GROUP BY yields one row.
            StringBuilder strSql = new StringBuilder(" SELECT  TO_CHAR(nvl(sum(eed.attribute15),0),'999,999,999,999,999,999') as PF_EMPLOYER_CONTRIBUTION_ITD ");
            strSql.Append(" FROM payelements pe, elemententriesdetail eed ");
            strSql.Append(" WHERE pe.elementid = eed.elementid AND pe.org_id = eed.org_id  ");
            strSql.Append(" AND pe.org_id =").Append(OrgId).Append("  AND NVL(pe.grosselement, 0) = 0 AND pe.reportingname in ('PF Employee Contribution' ,'PF Employer Contribution')  ");
            strSql.Append(" AND eed.payperiodsdatesid = ").Append(PayTimePeriodDatesID).Append(" AND eed.payrollcalanderid = ").Append(PayrollCalenderID).Append(" AND eed.employeeid = ").Append(EmployeeID);

            var dsPF = DB.ExecuteQuery(strSql.ToString());
            if (dsPF.Rows.Count > 0)
            {
                if (dsPF.Rows[0][0] != DBNull.Value)
                {

                    // The PF row is added to table 4 before GetValue reads it, so the information
                    // list ends with a "PF Balance" element. PAYVALUE and OVERWRITEVALUE get the
                    // same text, so GetValue sees that figure whichever column it reads.
                    var dr = dataset.Tables[4].NewRow();
                    dr["REPORTINGNAME"] = "PF Balance";
                    dr["PAYVALUE"] = dsPF.Rows[0][0].ToString();
                    dr["OVERWRITEVALUE"] = dsPF.Rows[0][0].ToString();
                    dataset.Tables[4].Rows.Add(dr);
                }
            }
            model.viewInformation = GetValue(dataset.Tables[4]);
            model.viewGrossEntitledTotal = GetValue(dataset.Tables[5]);
            model.viewGrossEarningTotal = GetValue(dataset.Tables[6]);
            model.viewOtherEarningTotal = GetValue(dataset.Tables[7]);
            model.viewAllEarningTotal = GetValue(dataset.Tables[8]);
            model.viewDeductionTotal = GetValue(dataset.Tables[9]);
            model.viewNetPayable = GetValue(dataset.Tables[10]);
            var dt = dataset.Tables[0];
            var dr1 = dt.Rows[0];
            model.EmployeeNumber = dr1["EMPLOYEENUMBER"].ToString();
            model.EmployeeName = dr1["EMPLOYEENAME"].ToString();
            model.MonthName = monthName;
            model.DOJ = Convert.ToDateTime(dr1["DOJ"]);
            var y = model.DOJ.Year;
            var m = model.DOJ.Month;
            var d = model.DOJ.Day;
            // The joining date is built from its parts without zero padding, so 5 March 2021
            // becomes "5/3/2021".
            model.JoiningDate =  d.ToString() + "/" + m.ToString() + "/" + y.ToString();
            model.Email = dr1["EMAIL"].ToString();
            model.OrganizationName = dr1["ORGANIZATION"].ToString();
            model.GradeName = dr1["GRADE"].ToString();
            model.PositionName = dr1["POSITION"].ToString();
            model.LocationName = dr1["LOCATION"].ToString();
            model.WorkingDays = workingDays;
            model.TotalGrossSalary = GetTotalAmount(model.viewGrossEarningTotal);
            model.otherElementSalary = GetTotalAmount(model.viewOtherEarningTotal);
            model.TotalEarnings = GetTotalAmount(model.viewAllEarningTotal);
            model.TotalDeduction = GetTotalAmount(model.viewDeductionTotal);
            model.TotalPayable = GetTotalAmount(model.viewNetPayable);
            model.TotalPayableInWords = ConvertNumbertoWords(model.TotalPayable);
            return model;
        }
        /// <summary>
        /// Uses the first row of GetPayRollParams for the payroll calendar and joining date. It
        /// keeps only periods with PUBLISHSALARY '1' that end on or after the joining date and adds
        /// the 'Period Type' description whose ABBREVIATION equals the period type as text. Results
        /// are sorted by status, end date and period number, all descending. Only ORG_ID is bound
        /// as a parameter.
        /// </summary>
        public DataTable GetPayPeriodDates(string OrgId)
        {
            var dt = GetPayRollParams();
            OracleParameter[] sqlParams = { new OracleParameter("ORG_ID", OrgId) };
            StringBuilder strSql = new StringBuilder(" select ");
            strSql.Append(" PayPeriodsDatesID,PeriodName,PeriodNumber,PeriodType,Status ");
            strSql.Append(" ,to_char(StartDate,'").Append(DateFormats.DD_MM_YYYY).Append("') StartDate ");
            strSql.Append(" , trim(TO_CHAR(StartDate, 'Month'))||'-'||TO_CHAR(StartDate, 'yyyy') StartDateMonth ");
            strSql.Append(" , to_char(StartDate,'mon-yyyy') StartDateMonth ");
            strSql.Append(" , to_char(EndDate,'").Append(DateFormats.DD_MM_YYYY).Append("') EndDate ");
            strSql.Append(" , c.DESCRIPTION PeriodTypeDesc ");
            strSql.Append(" from PayTimePeriodsDates a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ");
            strSql.Append(" where PayrollCalanderID='").Append(dt.Rows[0]["PAYROLLCALANDERID"].ToString()).Append("'  ");
            strSql.Append(" AND b.ORG_ID=:ORG_ID and b.ORG_ID = c.ORG_ID and b.APPLICATION_ID = c.APPLICATION_ID ");
            strSql.Append(" and b.SETUP_ID = c.SETUP_ID and c.ABBREVIATION = TO_CHAR(a.PeriodType) ");
            strSql.Append(" and b.SETUP_NAME='Period Type' and (a.PUBLISHSALARY='1' ) ");

            // DATEOFJOINING arrives as text in DateFormats.DD_MM_YYYY from GetPayRollParams, so
            // to_date with the same format turns it back into a date.
            strSql.Append(" AND a.ENDDATE>=to_date('").Append(dt.Rows[0]["DATEOFJOINING"]).Append("','").Append(DateFormats.DD_MM_YYYY).Append("')");
            strSql.Append(" order by a.Status desc,a.EndDate desc,a.PeriodNumber desc ");


            return DB.ExecuteQuery(strSql.ToString(), sqlParams);
        }
        /// <summary>
        /// Finds the signed-in user's employee by matching the user's email to the employee's
        /// OFFICIALEMAIL, joined to assignments for the payroll calendar; no match throws a
        /// CustomException. An employee with several assignments returns several rows, and
        /// GetPayPeriodDates uses only the first.
        /// </summary>
        public DataTable GetPayRollParams()
        {
            OracleParameter[] sqlParams = { new OracleParameter("USERNAME", UserGlobals.GetUserName()) };
            var strSql = "select a.payrollcalanderid,e.EMPLOYEEID,extract(month from dateofjoining)JOINING_MONTH,extract(year from dateofjoining)JOINING_YEAR,to_char(dateofjoining,'"+DateFormats.DD_MM_YYYY+"')DATEOFJOINING from employee e,sm_users_t u,assignments a  where u.email=e.OFFICIALEMAIL and u.USERNAME=:USERNAME and e.EMPLOYEEID=a.employeeid";
            DataTable dt = DB.ExecuteQuery(strSql, sqlParams);
            if (dt.Rows.Count == 0)
                throw new CustomException("User email does not match with employee email");
                return dt;
        }

        /// <summary>
        /// Spells a whole number by taking millions, hundred-thousands, thousands and hundreds in
        /// turn and calling itself on each quotient. 0 gives "ZERO" in upper case, and 1234 gives
        /// "One Thousand Two Hundred and Thirty Four". Math.Abs throws OverflowException for
        /// int.MinValue, so that input fails on the minus branch.
        /// </summary>
        public string ConvertNumbertoWords(int number)
        {
        if (number == 0)
            return "ZERO";
        if (number < 0)
            return "minus " + ConvertNumbertoWords(System.Math.Abs(number));
        string words = "";

        if ((number / 1000000) > 0)
        {
            words += ConvertNumbertoWords(number / 1000000) + " Million ";
            number %= 1000000;
        }
            // Here 250000 gives "Two Hundred " and leaves 50000 for the thousands step, ending as
            // "Two Hundred Fifty Thousand ". When nothing is left, as for 200000, " Thousand" is
            // added here because the thousands step will not run.
            if ((number / 100000) > 0)
            {
                words += ConvertNumbertoWords(number / 100000) + " Hundred ";
                number %= 100000;
                if (number == 0)
                    words += " Thousand";
            }
        if ((number / 1000) > 0)
        {
            words += ConvertNumbertoWords(number / 1000) + " Thousand ";
            number %= 1000;
        }
        if ((number / 100) > 0)
        {
            words += ConvertNumbertoWords(number / 100) + " Hundred ";
            number %= 100;
        }
        // The last two digits get "and " when anything came before them. Values below 20 map
        // directly; otherwise a tens word is followed by an optional unit word, so 47 gives "Forty
        // Seven".
        if (number > 0)
        {
            if (words != "")
                words += "and ";
            var unitsMap = new[] { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
            var tensMap = new[] { "Zero", "Ten", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };

            if (number < 20)
                words += unitsMap[number];
            else
            {
                words += tensMap[number / 10];
                if ((number % 10) > 0)
                    words += " " + unitsMap[number % 10];
            }
        }
            // Every call, including each recursive one, overwrites the field. The outermost call
            // writes last, so the field holds the full amount wrapped in "Rupees ... Only", while
            // the return value stays without that wrapping.
            EmpSalaryinNumbers = " Rupees " + words + " Only";
            return words;
        }

        private string EmpSalaryinNumbers = "";
    }
}
