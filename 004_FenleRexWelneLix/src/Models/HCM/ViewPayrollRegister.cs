/*
 * Holds one employee's row in a payroll register, from identity and placement through earnings,
 * deductions, net pay, employer contributions and bank details. Apart from the numeric Attendance,
 * every amount is a string, so the formatting is fixed by whatever fills the row. DisplayName
 * attributes give readable headers to code that reads System.ComponentModel metadata, such as grid
 * or export builders; properties without the attribute fall back to the property name.
 */
using System;
using System.Web;
using System.ComponentModel;

namespace FenleRex.WelneLix.Models.HCM
{
    public class ViewPayrollRegister
    {
        public string SrNo { get; set; }
        public string PeriodName { get; set; }
        /// <summary>
        /// Any component that reads DisplayName shows "Employee ID" as the header instead of the
        /// property name.
        /// </summary>
        [DisplayName("Employee ID")]
        public string EmployeeID { get; set; }
        public string Name { get; set; }
        public string Position { get; set; }
        public string Email { get; set; }
        public string DOJ { get; set; }
        public string Grade { get; set; }
        public string Type { get; set; }
        public string Department { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Attendance is the only numeric field here, so it keeps its decimal value rather than a
        /// preformatted text.
        /// </summary>
        public decimal Attendance { get; set; }
        [DisplayName("Basic Salary ")]
        public string BasicSalary { get; set; }
        [DisplayName("House Rent Allowance")]
        public string HouseRent { get; set; }
        [DisplayName("Utility Allowance")]
        public string UtilityAllowance { get; set; }
        [DisplayName("Cost of Living Allowance")]
        public string CostofLivingAllowance { get; set; }
        [DisplayName("Total Base Pay")]
        public string TotalBasePay { get; set; }
        [DisplayName("Vehicle Allowance")]
        public string VehicleAllowance { get; set; }
        [DisplayName("Mobile Allowance")]
        public string MobileAllowance { get; set; }
        [DisplayName("Fuel Reimbursement")]
        public string FuelReimbursement { get; set; }
        [DisplayName("Special Allowance")]
        public string SpecialAllowance { get; set; }
        [DisplayName("Travel Allowance")]
        public string TravelAllowance { get; set; }
        [DisplayName("Meal Allowance")]
        public string MealAllowance { get; set; }
        [DisplayName("Sub total")]
        public string Subtotal { get; set; }
        /// <summary>
        /// The header text differs from the property name, so anything that matches columns by
        /// header must use "SIS/Bonus".
        /// </summary>
        [DisplayName("SIS/Bonus")]
        public string Bonus { get; set; }
        public string Arrears { get; set; }
        public string Overtime { get; set; }
        [DisplayName("Total Payments")]
        public string TotalPayments { get; set; }
        [DisplayName("Income Tax")]
        public string IncomeTax { get; set; }
        /// <summary>
        /// The property is named TaxOnIncentive, but its header reads "Tax on Bonus".
        /// </summary>
        [DisplayName("Tax on Bonus")]
        public string TaxOnIncentive { get; set; }
        [DisplayName("PF Employee")]
        public string PFEmployee { get; set; }
        [DisplayName("EOBI Employee")]
        public string EOBIEmployee { get; set; }
        public string Loans { get; set; }
        [DisplayName("Other Deduction")]
        public string OtherDeduction { get; set; }
        [DisplayName("Total Deductions")]
        public string TotalDeductions { get; set; }
        [DisplayName("Net Payment")]
        public string NetPayment { get; set; }
        [DisplayName("EOBI Employer")]
        public string EOBIEmployer { get; set; }
        [DisplayName("PF Employer")]
        public string PFEmployer { get; set; }
        /// <summary>
        /// ITD contribution headers name the employer and employee explicitly, while the property
        /// names differ only by case.
        /// </summary>
        [DisplayName("PF Employer Contribution ITD")]
        public string ProvidentFundemployerITD { get; set; }
        [DisplayName("PF Employee Contribution ITD")]
        public string ProvidentFundemployeeITD { get; set; }
        [DisplayName("Bank Name")]
        public string BankName { get; set; }
        [DisplayName("Branch Code")]
        public string BranchCode { get; set; }
        [DisplayName("Account Number")]
        public string AccountNumber { get; set; }
        public string CNIC { get; set; }
    }
}
