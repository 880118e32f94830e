/*
 * One underwriting requirement code, with its type, descriptions, remarks and active tag, all
 * stored as strings.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class UWDataModel
    {
        public string ORG_ID { get; set; }

        public string REQ_CODE { get; set; }

        public string REQ_TYPE_CODE { get; set; }

        public string DESCRIPTION { get; set; }

        public string SHORT_DESC { get; set; }

        public string REMARKS { get; set; }

        public string ACTIVE { get; set; }
    }
}
