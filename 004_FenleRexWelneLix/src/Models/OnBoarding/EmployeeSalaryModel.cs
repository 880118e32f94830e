/*
 * Salary row for an employee and component type, with a whole-number Salary and ChangeAmount and a
 * double ChangePercentage. FromDate and the status are text.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class EmployeeSalaryModel
    {
        public int SalaryID { get; set; }
        public int ComponentTypeId { get; set; }
        public int EmployeeID { get; set; }
        public string FromDate { get; set; }
        public int Salary { get; set; }
        public int ChangeAmount { get; set; }
        public double ChangePercentage { get; set; }
        public string SalaryStatus { get; set; }

    }
}
