/*
 * Reinsurer setup record built on TakafulDocDataModel. It points the base's document-number key
 * and field at REINSURER_CODE, has no document-type field, and maps to table
 * GLAS_REINSURER_SETUP_T.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class ReinsurerDataModel : TakafulDocDataModel
    {

        public string REINSURER_CODE { get; set; }

        public string REINSURER { get; set; }

        /// <summary>
        /// COLS and VALS are set independently; nothing here checks that they have the same length.
        /// </summary>
        public string[] COLS { get; set; }

        public string[] VALS { get; set; }
        public override string DocNoKey
        {
            get
            {
                return "REINSURER_CODE";
            }
        }

        public override string DocNoFieldName
        {
            get
            {
                return "REINSURER_CODE";
            }
        }

        /// <summary>
        /// An empty name is returned for the document-type field.
        /// </summary>
        public override string DocTypeFieldName
        {
            get
            {
                return "";
            }
        }

        public override string TableName
        {
            get
            {
                return "GLAS_REINSURER_SETUP_T";
            }
        }
    }
}
