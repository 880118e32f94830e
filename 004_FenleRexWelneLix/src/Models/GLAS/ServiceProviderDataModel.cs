/*
 * Service provider record built on TakafulDocDataModel. It keys documents by SP_CODE, has an empty
 * document-type field name, and maps to table GLAS_SERVICE_PROVIDER_T.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class ServiceProviderDataModel : TakafulDocDataModel
    {

        public string SP_CODE { get; set; }

        public string SP_REFERENCE_NO { get; set; }
        /// <summary>
        /// Key and field name are both SP_CODE, so SP_REFERENCE_NO does not take part in
        /// document-number lookups.
        /// </summary>
        public override string DocNoKey
        {
            get
            {
                return "SP_CODE";
            }
        }

        public override string DocNoFieldName
        {
            get
            {
                return "SP_CODE";
            }
        }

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
                return "GLAS_SERVICE_PROVIDER_T";
            }
        }
    }
}
