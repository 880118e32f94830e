/*
 * Holds one claim's fields for the TK_CLAIM_INTIMATION_T table and builds the Oracle parameter
 * sets used to find that claim. It extends TakafulDocDataModel, overriding the table and
 * document-number names the base class asks for, and takes OrgId, BranchId and AppId from it. The
 * two parameter properties share their first six values; the benefit version adds BENEFIT_CODE to
 * narrow the match to one benefit. A few read-only flags turn single-letter codes in ClaimType and
 * ASSESSMENT_STATUS into booleans.
 */
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Models.Claim
{
	public class ClaimModel : TakafulDocDataModel
	{
		public int GlobalParamAppId { get; set; }	
        public string APPLICATION_ID { get; set; }
        public string ClaimNo { get; set; }
        public string ProductCode { get; set; }
        public string TakafulType { get; set; }
        public string DocumentType { get; set; }
        public string DocumentNo { get; set; }
        public string RecordType { get; set; }
        public string ClaimStatus { get; set; }
        public string PlanCode { get; set; }
        public string DOC_REFERENCE_KEY { get; set; }
        public string DocumentYear { get; set; }
        public string PartnerBranchId { get; set; }
        public string MainProductCode { get; set; }
        public string SubProductCode { get; set; }
        public string PolicyNo { get; set; }
        public int SERIAL_CODE { get; set; }
        public int TREATY_CODE { get; set; }
        public int BENEFIT_CODE { get; set; }
        public int ASSESSMENT_ID { get; set; }
        /// <summary>
        /// The nullable numbers here stay null until set, so null means no value was given, not
        /// zero.
        /// </summary>
        public int? TotalDays { get; set; }
        public string ADDITIONAL_PAYMENT { get; set; }
        public int? CLAIM_CANCELLATION_REASON { get; set; }
        public int? PAYCON_NO { get; set; }
        public double? EXCESS_AMOUNT { get; set; }
        public double? RETENTION_CLAIM_AMOUNT { get; set; }
        public double? QUOTA_SHARE_AMOUNT { get; set; }
        public double? RETENTION_SA { get; set; }
        public double? QUOTA_SHARE_SA { get; set; }
        public string INSTALLMENT_TYPE { get; set; }
        public string PREVIOUS_INSTALLMENT_TYPE { get; set; }
        public string INVESTIGATOR_CODE { get; set; }
        public string APPOINTMENT_DATE { get; set; }
        public string FILE_NAME { get; set; }
        public string SUBMISSION_STATUS { get; set; }
        public string ClaimRegistrationNo { get; set; }
        public string ClaimIntimationNo { get; set; }
        public string AssessmentDescription { get; set; }
        public int InitialClaimAmount { get; set; }
        public string ASSESSMENT_DATE { get; set; }
        public string NOTES { get; set; }
        public string CLAIM_YEAR { get; set; }
        public string LossNature { get; set; }
        public string INSURED_REPORTED { get; set; }
        public int LOSS_TYPE_CODE { get; set; }
        public string PREVIOUS_NOTES { get; set; }
        public string REPORTING_DATE { get; set; }
        public double? PreviouslyApprovedAmount { get; set; }
        public double? ASSESSMENT_AMOUNT { get; set; }
        public int? PREVIOUS_ASSESSMENT_AMOUNT { get; set; }
        public double? SumInsuredAmount { get; set; }
        public string ASSESSMENT_STATUS { get; set; }
        public string PREVIOUS_ASSESSMENT_STATUS { get; set; }
        public string REOPEN_REASON { get; set; }
        public int SETTLEMENT_ID { get; set; }
        public int RESERVE_ID { get; set; }

        public int EmployeeId { get; set; }
        public double INTIMATION_AMOUNT { get; set; }
        public double RETENTION_INTIMATION_AMOUNT { get; set; }
        public double QUOTA_INTIMATION_AMOUNT { get; set; }
        public string IssueCount { get; set; }
        public int EndorsmentNo { get; set; }
        public int PolicyHolderId { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string RelationCode { get; set; }
        /// <summary>
        /// Explicitly false, which is also the default for bool.
        /// </summary>
        public bool IsEmployeeLimit { get; set; } = false;


        public string ClaimType { get; set; }
        public string ClaimPool { get; set; }
        /// <summary>
        /// Exact, case-sensitive match, so a null ClaimType or a value of "n" makes this and
        /// IsClaimPoolBased both false.
        /// </summary>
        public bool IsClaimNormal { get { return ClaimType == "N"; } }
        public bool IsClaimPoolBased { get { return ClaimType == "P"; } }


        /// <summary>
        /// True only for the exact value "A"; null or any other status reads as not approved.
        /// </summary>
        public bool IsAssessmentApproved { get { return ASSESSMENT_STATUS == "A"; } }


        /// <summary>
        /// Same six values as GetWhereParams plus BENEFIT_CODE last. ODP.NET binds by position
        /// unless the command sets BindByName, so this order must match the placeholders in the SQL
        /// that uses it.
        /// </summary>
        public OracleParameter[] GetWhereParamsWithBenefits
        {
            get
            {
                // Each read of the property builds new OracleParameter objects, so callers do not
                // share one array between commands.
                var Params = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("BRANCH_ID", BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", SubProductCode),
                    new OracleParameter("CLAIM_NO", ClaimNo),
                    new OracleParameter("CLAIM_YEAR", CLAIM_YEAR),
                    new OracleParameter("APPLICATION_ID", AppId),
                    new OracleParameter("BENEFIT_CODE", BENEFIT_CODE)
                };

                return Params;
            }
        }



        /// <summary>
        /// Keys for one claim across organisation, branch, sub-product, claim number and claim
        /// year, without any benefit filter.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {
                var Params = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("BRANCH_ID", BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", SubProductCode),
                    new OracleParameter("CLAIM_NO", ClaimNo),
                    new OracleParameter("CLAIM_YEAR", CLAIM_YEAR),
                    new OracleParameter("APPLICATION_ID", AppId)
                };

                return Params;
            }
        }



        public string SearchOnBasisOf { get; set; }

        public List<BenefitModel> SelectedBenefitList { get; set; }
        public List<int> SelectedValidationCheckList { get; set; }

        public List<int> Benefits { get; set; }

        /// <summary>
        /// Key name and column name are both CLAIM_NO for claims.
        /// </summary>
        public override string DocNoKey { get { return "CLAIM_NO"; } }
        public override string DocNoFieldName { get { return "CLAIM_NO"; } }
        public override string DocTypeFieldName { get { return string.Empty; } }
        public override string TableName { get { return "TK_CLAIM_INTIMATION_T"; } }
    }
}
