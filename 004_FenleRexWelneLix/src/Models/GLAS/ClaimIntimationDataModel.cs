/*
 * Carries a claim intimation's keys and loss details on top of TakafulDocDataModel. Its four
 * overrides hand code that works through the base type this model's table name and the names of
 * its document-number and document-type columns.
 */
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLAS;

using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.GLAS
{
    public class ClaimIntimationDataModel : TakafulDocDataModel
    {
        
        public string SubProductCode { get; set; }
        public string ClaimNo { get; set; }
        public string ClaimRegNo { get; set; }
        public string PolicyNo { get; set; }
        public string EventDate { get; set; }
        public string InsuredId { get; set; }

        public int LOSS_TYPE { get; set; }
        public string CLAIM_YEAR { get; set; }
        public int CAUSE_OF_LOSS { get; set; }


        public string[] COLS { get; set; }
        public string[] VALS { get; set; }

        /// <summary>
        /// Returns the same key as ClaimRegistrationDataModel. Only TableName differs between the
        /// two classes' overrides; both name CLAIM_NO and DOCUMENT_TYPE as their columns.
        /// </summary>
        public override string DocNoKey
        {
            get { return ClaimRegistrationUtility.DocNoKey; }
        }

        public override string DocNoFieldName
        {
            get { return "CLAIM_NO"; }
        }

        public override string TableName
        {
            get { return "TK_CLAIM_INTIMATION_T"; }
        }

        public override string DocTypeFieldName
        {
            get { return "DOCUMENT_TYPE"; }
        }

    }
}
