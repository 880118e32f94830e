/*
 * Holds the header of a commission cycle posting, with its document identifiers as strings, and
 * builds Oracle parameters for selecting it. GetWhereParams covers every field except POSTED_DATE.
 */
using Oracle.ManagedDataAccess.Client;
namespace FenleRex.WelneLix.Models.GLApp
{
    public class CommissionCycleHeaderDataModel
    {

        /// <summary>
        /// COMMISSION_CYCLE_ID is the one int field, so its parameter carries a number while the
        /// rest carry strings or null.
        /// </summary>
        public int COMMISSION_CYCLE_ID { get; set; }
        public string POSTED_DATE { get; set; }
        public string ORG_ID { get; set; }
        public string BRANCH_ID { get; set; }
        public string PRODUCT_CODE { get; set; }
        public string SUB_PRODUCT_CODE { get; set; }
        public string TAKAFUL_TYPE { get; set; }
        public string DOCUMENT_TYPE { get; set; }
        public string DOCUMENT_NO { get; set; }
        public string RECORD_TYPE { get; set; }
        public string DOCUMENT_YEAR { get; set; }
        public string ISSUE_COUNT { get; set; }
        public string APPLICATION_ID { get; set; }
        public string ENDORSEMENT_NO { get; set; }




        /// <summary>
        /// Each read builds a new array of thirteen new OracleParameter objects, so two commands
        /// never share a parameter instance.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {
                // Names match the column names. The order puts ENDORSEMENT_NO before
                // APPLICATION_ID and COMMISSION_CYCLE_ID last. This matters when a command binds
                // by position, the ODP.NET default, because the SQL placeholders must then follow
                // this order.
                OracleParameter[] WhereParams = { new OracleParameter("ORG_ID", ORG_ID),
                                                  new OracleParameter("BRANCH_ID", BRANCH_ID),
                                                  new OracleParameter("PRODUCT_CODE", PRODUCT_CODE),
                                                  new OracleParameter("SUB_PRODUCT_CODE", SUB_PRODUCT_CODE),
                                                  new OracleParameter("TAKAFUL_TYPE", TAKAFUL_TYPE),
                                                  new OracleParameter("DOCUMENT_TYPE", DOCUMENT_TYPE),
                                                  new OracleParameter("DOCUMENT_NO", DOCUMENT_NO),
                                                  new OracleParameter("RECORD_TYPE", RECORD_TYPE),
                                                  new OracleParameter("DOCUMENT_YEAR", DOCUMENT_YEAR),
                                                  new OracleParameter("ISSUE_COUNT", ISSUE_COUNT),
                                                  new OracleParameter("ENDORSEMENT_NO", ENDORSEMENT_NO),
                                                  new OracleParameter("APPLICATION_ID", APPLICATION_ID),
                                                  new OracleParameter("COMMISSION_CYCLE_ID", COMMISSION_CYCLE_ID),
                                                };
                return WhereParams;
            }
        }

    }
}
