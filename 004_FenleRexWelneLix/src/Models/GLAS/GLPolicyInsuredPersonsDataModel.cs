/*
 * One insured person's row for a policy document. Salary is an int, while sum insured is a double.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class GLPolicyInsuredPersonsDataModel
    {
        public string FIRSTNAME { get; set; }
        public string CNIC { get; set; }
        public int SALARY { get; set; }
        public string Gender { get; set; }
        public double SUMINSURED { get; set; }
        public string SMOKERTYPE { get; set; }
        public int Age { get; set; }

    }
}
