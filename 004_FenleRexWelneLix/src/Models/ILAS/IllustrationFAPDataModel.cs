/*
 * Holds an amount for a given year, ordered by SerialNo.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class IllustrationFAPDataModel
    {

        public int SerialNo { get; set; }
        public int Year { get; set; }
        public double Amount { get; set; }
    }
}
