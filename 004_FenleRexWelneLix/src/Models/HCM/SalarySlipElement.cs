/*
 * Holds one named line on a salary slip with its paid and entitled amounts.
 */
namespace FenleRex.WelneLix.Models.HCM
{
    public class SalarySlipElement
    {
        public string ELEMENTNAME { get; set; }
        public int  PAYVALUE { get; set; }
        public int ENTITLED { get; set; }

    }
}
