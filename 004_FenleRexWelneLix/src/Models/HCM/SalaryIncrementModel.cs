/*
 * Holds an employee's present salary and a proposed increase. The change amount and change
 * percentage are nullable, so either one may be left unset.
 */
namespace FenleRex.WelneLix.Models.HCM

{
    public class SalaryIncrementModel
    {
        public int EmployeeID { get; set; }
        public string EMPLOYEENUMBER { get; set; }
        public string EMPLOYEE_NAME { get; set; }
        public string Department { get; set; }
        public double PresentSalary { get; set; }


        public string StartDate { get; set; }
        public double? ChangeAmount { get; set; }
        public double? ChangePercentage { get; set; }
        public string EffectiveDate { get; set; }
        public string SalaryType { get; set; }

    }


    

}
