/*
 * Groups six keys, ORG_ID through ILLUSTRATION_ID, all typed as int, unlike the string keys in
 * PostingTagModel.
 */
using System.Web;

namespace FenleRex.WelneLix.Models
{
    public class IllustrationDataModel
    {
        public int ORG_ID { get; set; }
        public int B_CLASS_CODE { get; set; }
        public int MAIN_PRODUCT_CODE { get; set; }
        public int SUB_PRODUCT_CODE { get; set; }
        public int SUB_CLASS_CODE { get; set; }
        public int ILLUSTRATION_ID { get; set; }
    }
}
