/*
 * Carries the reporting dimensions of one posting as plain strings: policy, endorsement, unit,
 * line, location and sales party.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class DimensionDataModel
    {
        public string POLICY_YEAR { get; set; }
        public string POLICY_NO { get; set; }
        public string ENDORSEMENT_NO { get; set; }
        public string BU { get; set; }
        public string LOB { get; set; }
        public string LOCATION { get; set; }
        public string AGENT { get; set; }
        public string CHANNEL { get; set; }
        public string EMPLOYEE { get; set; }
    }
}
