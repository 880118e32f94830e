/*
 * Holds one salary record for an employee: an amount, its change as a whole amount and as a
 * percentage, a start date kept as text, and a status.
 */
namespace FenleRex.WelneLix.Models.HCM

{
    public  class EmployeeSalaryModel
    {
        public int ORG_ID { get; set; }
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
