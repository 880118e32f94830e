/*
 * Holds a key with its ticker, country code and company CIK, plus a validity flag.
 */
namespace FenleRex.WelneLix.Models
{
    public class KeyGenerationModel
    {
        public  string key { get; set; }
        public string ticker { get; set; }
        public string COUNTRY_CODE { get; set; }
        public string COMPANY_CIK { get; set; }
        public bool isValid { get; set; }
    }
}
