/*
 * Collects everything shown on one employee's salary slip. Header fields hold identity, placement
 * and dates. Integer totals hold gross, earnings, deductions, payable amount and provident fund
 * contributions. Each section of the slip is a list of SalarySlipElement lines, each with a name
 * and paid and entitled amounts.
 */
using System;
using System.Collections.Generic;
using System.Web;


namespace FenleRex.WelneLix.Models.HCM
{
    public class ViewSalarySlipElements
    {

        public string EmployeeNumber { get; set; }
        public string EmployeeName { get; set; }
        public string MonthName { get; set; }
        public string OrganizationName { get; set; }
        public string PositionName { get; set; }
        public string JoiningDate { get; set; }
        public string GradeName { get; set; }
        public int TotalGrossSalary { get; set; }
        public int otherElementSalary { get; set; }
        public int TotalEarnings { get; set; }
        public int TotalDeduction { get; set; }
        public string LocationName { get; set; }
        /// <summary>
        /// DOJ holds the joining date as a DateTime, alongside the text JoiningDate.
        /// </summary>
        public DateTime DOJ { get; set; }
        public decimal WorkingDays { get; set; }
        public int TotalPayable { get; set; }
        public string TotalPayableInWords { get; set; }
        public string Designation { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string LogoName { get; set; }
        public int ProvidentFundEmployeeCont { get; set; }
        public int ProvidentFundEmployerCont { get; set; }
        /// <summary>
        /// No list has an initialiser, so each stays null until assigned. Code that fills one
        /// section must create its list before adding elements, and readers must allow for null
        /// sections.
        /// </summary>
        public List<SalarySlipElement> viewGrossEarning { get; set; }
        public List<SalarySlipElement> viewOtherEarning { get; set; }
        public List<SalarySlipElement> viewDeductions { get; set; }
        public List<SalarySlipElement> viewInformation { get; set; }
        public List<SalarySlipElement> viewGrossEntitledTotal { get; set; }
        public List<SalarySlipElement> viewGrossEarningTotal { get; set; }
        public List<SalarySlipElement> viewOtherEarningTotal { get; set; }
        public List<SalarySlipElement> viewAllEarningTotal { get; set; }
        public List<SalarySlipElement> viewDeductionTotal { get; set; }
        public List<SalarySlipElement> viewNetPayable { get; set; }

        
    }
}
