/*
 * Carries a claim registration's identifying keys and details on top of TakafulDocDataModel. The
 * overrides tell code that works through the base type to use CLAIM_REGISTRATION_T, with CLAIM_NO
 * as the number column and DOCUMENT_TYPE as the type column. GetWhereParams builds Oracle
 * parameters for the registration's key columns from this object's values and from OrgId, BranchId
 * and AppId inherited from the base class.
 */
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLAS;

using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.GLAS
{
    /// <summary>
    /// Model for Claim Registration 
    /// </summary>
    public class ClaimRegistrationDataModel : TakafulDocDataModel
    {

        public string SubProductCode { get; set; }
        public string ClaimNo { get; set; }
        public string ClaimRegNo { get; set; }
        public string PolicyNo { get; set; }
        public string EventDate { get; set; }
        public string ReportingDate { get; set; }
        public string InsuredId { get; set; }
        public string CLAIM_YEAR { get; set; }
        public string EndorsementNo { get; set; }
        public string IssueCount { get; set; }
        public string LossType { get; set; }

        public string[] COLS { get; set; }
        public string[] VALS { get; set; }


        /// <summary>
        /// Gives the same key as ClaimIntimationDataModel. Only the table name differs between the
        /// two classes' overrides.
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
            get { return "CLAIM_REGISTRATION_T"; }
        }

        public override string DocTypeFieldName
        {
            get { return "DOCUMENT_TYPE"; }
        }



        /// <summary>
        /// Every read builds a new array of six parameters, named after their columns, from the
        /// current property values. With the default positional binding of an ODP.NET command, the
        /// order ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, APPLICATION_ID, CLAIM_YEAR must
        /// match the placeholders in the statement.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {

                OracleParameter[] parameters = new OracleParameter[] {
                                        new OracleParameter("ORG_ID",OrgId),
                                        new OracleParameter("BRANCH_ID",BranchId),
                                        new OracleParameter("SUB_PRODUCT_CODE",SubProductCode),
                                        new OracleParameter("CLAIM_NO",ClaimNo),
                                        new OracleParameter("APPLICATION_ID",AppId),
                new OracleParameter("CLAIM_YEAR",CLAIM_YEAR),
                                                 };
                return parameters;
            }

        }



    }
}
