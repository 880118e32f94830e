/*
 * Represents an illustration header stored in TK_ILLUSTRATIONHD_POS and supplies the table, column
 * and document-key names its TakafulDocDataModel base asks for. DocNo, DocYear and DocType read
 * and write the base class's DocumentNo, DocumentYear and DocumentType, so both names always refer
 * to the same value. Single-letter code fields are exposed as boolean checks. The eight key
 * columns produce WHERE clauses, with string keys quote-escaped, and matching OracleParameter
 * arrays. ReferenceKey, DocNoKey and GetProposal hand off to IllustrationHeaderUtility and
 * DocHeaderUtilityILAS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class IllustrationHeaderDataModel : TakafulDocDataModel
    {


        public virtual int MainProductCode { get; set; }
        public virtual int SubProductCode { get; set; }
        /// <summary>
        /// There is no backing field here: setting DocNo sets the base DocumentNo, and the reverse
        /// also holds.
        /// </summary>
        public virtual string DocNo { get { return DocumentNo; } set { DocumentNo = value; } }
        public virtual string DocYear { get { return DocumentYear; } set { DocumentYear = value; } }
        public virtual string DocType { get { return DocumentType; } set { DocumentType = value; } }
        public virtual string ApplicationId { get; set; }
        public virtual string IssueCount { get; set; }
        public virtual string IssueDate { get; set; }
        public virtual string CommDate { get; set; }
        public virtual string ExpiryDate { get; set; }
        public virtual string RefNo { get; set; }
        public virtual string CNICNo { get; set; }
        public string CNIC_ISSUE_DATE { get; set; }
        public string CNIC_EXPIRY_DATE { get; set; }

        public string AGE { get; set; }

        public virtual string DOB { get; set; }
        public virtual string TitleCode { get; set; }
        public virtual string TitleDesc { get; set; }
        public virtual string PaymentMode { get; set; }
        public virtual string SmokerTag { get; set; }
        public virtual string ReportType { get; set; }
        public string ReportName { get; set; }
        public virtual int CoverMultiple { get; set; }


        public virtual string Gender { get; set; }
        public virtual string Name1 { get; set; }
        public virtual string MiddleName1 { get; set; }
        public virtual string LastName1 { get; set; }

        /// <summary>
        /// Always joins three parts with two single spaces, and a missing part becomes an empty
        /// string. For example, Name1 "X", a null MiddleName1 and LastName1 "Y" give "X  Y", and
        /// all three null give "  ".
        /// </summary>
        public string FullName
        {
            get { return (string.IsNullOrEmpty(Name1) ? "" : Name1) + " " + (string.IsNullOrEmpty(MiddleName1) ? "" : MiddleName1) + " " + (string.IsNullOrEmpty(LastName1) ? "" : LastName1); }
        }

        public virtual int PolicyTerm { get; set; }
        public virtual string ConvertToProposal { get; set; }
        public virtual int PaymentTerm { get; set; }
        public int BasicBenefitCode { get; set; }
        public int NoOfPersons { get; set; }

        public virtual double SumCoveredModal { get; set; }
        public virtual double BasicContributionModal { get; set; }

        public double BasicContributionAnnual { get; set; }

        public double LoadingContributionModalMainPlan { get; set; }
        public double LoadingContributionAnnualMainPlan { get; set; }

        public double ContributionIndexation { get; set; }
        public double SumCoveredIndexation { get; set; }
        public double TotalContributionModal { get; set; }

        public string IllustrationEntryDate { get; set; }
        public string CreationDate { get; set; }
        public  virtual int Age1 { get; set; }
        public virtual string Gender1 { get; set; }

        public string CalculationType { get; set; }
        public virtual string MobileNo {get;set;}
        public string TaxStatus { get; set; }
        public string RevisedFromProposal { get; set; }
        public string ConvertedDocNo { get; set; }

        public virtual int ChannelId { get; set; }
        public virtual int ModelId { get; set; }
        public virtual int AgentId { get; set; }
        public virtual int PartnerId { get; set; }
        public virtual int PartnerBranchId { get; set; }
        /// <summary>
        /// True only for the exact "Y", so "y", null or "N" all count as not revised.
        /// </summary>
        public bool IsRevisedFromProposal
        {
            get
            {
                return RevisedFromProposal == "Y";
            }
        }
        public string OccupationalIndustry { get; set; }
        public string Occupation { get; set; }
        public double SA { get; set; }
        public double SumCovered { get; set; }
        public double DailyAmount { get; set; }
        public string ErrorRemarks { get; set; }

        public string RevisedTag { get; set; }
        /// <summary>
        /// Reads RevisedTag, which is separate from RevisedFromProposal, and again only "Y" counts.
        /// </summary>
        public bool IsRevised
        {
            get
            {
                return RevisedTag == "Y";
            }
        }
        public List<IllustrationFundsDataModel> Funds { get; set; }
        public List<IllustrationFAPDataModel> FAP { get; set; }
        public List<IllustrationRiderDataModel> Riders { get; set; }

        public BeneficiaryInfo BeneficiaryModel { get; set; }
        /// <summary>
        /// Recomputed by IllustrationHeaderUtility on every read from the current field values, so
        /// it changes whenever the key fields change.
        /// </summary>
        public string ReferenceKey
        {
            get { return IllustrationHeaderUtility.GetReferenceKey(this); }
        }
        /// <summary>
        /// Comes from IllustrationHeaderUtility's static DocNoKey, so every header returns the same
        /// value.
        /// </summary>
        public override string DocNoKey
        {
            get { return IllustrationHeaderUtility.DocNoKey; }
        }

        /// <summary>
        /// DocNoFieldName, DocTypeFieldName and TableName give the base class the column and table
        /// names for this document, and they must match the names used in GetWhereCond.
        /// </summary>
        public override string DocNoFieldName
        {
            get
            {
                return "DOCUMENT_NO";
            }
        }

        public override string TableName
        {
            get
            {
                return "TK_ILLUSTRATIONHD_POS";
            }
        }

        public override string DocTypeFieldName
        {
            get
            {
                return "DOCUMENT_TYPE";
            }
        }

        /// <summary>
        /// Loads the proposal converted from this illustration using OrgId, BranchId and
        /// ConvertedDocNo, so ConvertedDocNo must be set first. The optional command is passed
        /// along unchanged.
        /// </summary>
        public DocumentHeaderModelILAS GetProposal(Oracle.ManagedDataAccess.Client.OracleCommand command = null)
        {

            return DocHeaderUtilityILAS.GetProposalFromIllustration(OrgId, BranchId, ConvertedDocNo, command);
        }
        

        /// <summary>
        /// The payment-mode checks compare PaymentMode with single uppercase codes ("A", "M", "Q",
        /// "F", "H"). At most one of them is true, and a null or empty mode makes all of them
        /// false.
        /// </summary>
        public Boolean IsPaymentModeAnnual
        {
            get
            {
                return !String.IsNullOrEmpty(PaymentMode) && PaymentMode == "A";
            }
        }
        public Boolean IsPaymentModeMonthly
        {
            get
            {
                return !String.IsNullOrEmpty(PaymentMode) && PaymentMode == "M";
            }
        }

        public Boolean IsPaymentModeQuarterly
        {
            get
            {
                return !String.IsNullOrEmpty(PaymentMode) && PaymentMode == "Q";
            }
        }
        public Boolean IsPaymentModeFull
        {
            get
            {
                return !String.IsNullOrEmpty(PaymentMode) && PaymentMode == "F";
            }
        }

        public Boolean IsPaymentModeHalfYearly
        {
            get
            {
                return !String.IsNullOrEmpty(PaymentMode) && PaymentMode == "H";
            }
        }
        
        public String custom_field1 { get; set; }
        public String custom_field2 { get; set; }
        public String custom_field3 { get; set; }
        public String custom_field4 { get; set; }
        public String custom_field5 { get; set; }

        /// <summary>
        /// Filters on all eight key columns. The int keys are appended as they are, and the string
        /// keys go through EscapeLiteral. For example, DocNo "AB'1" becomes DOCUMENT_NO='AB''1'. A
        /// null string key adds nothing between the quotes, so the clause reads DOCUMENT_NO=''.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                StringBuilder sbCond = new StringBuilder(" where ORG_ID='").Append(OrgId).Append("' ");
                sbCond.Append(" and BRANCH_ID='").Append(BranchId).Append("' ");
                sbCond.Append(" and MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
                sbCond.Append(" and SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
                sbCond.Append(" and DOCUMENT_NO='").Append(EscapeLiteral(DocNo)).Append("' ");
                sbCond.Append(" and DOCUMENT_YEAR='").Append(EscapeLiteral(DocYear)).Append("' ");
                sbCond.Append(" and ISSUE_COUNT='").Append(EscapeLiteral(IssueCount)).Append("' ");
                sbCond.Append(" and APPLICATION_ID='").Append(EscapeLiteral(ApplicationId)).Append("' ");
                
                return sbCond.ToString();
            }
        }
        /// <summary>
        /// Uses the same eight names in the same order as GetWhereCond. The string keys are passed
        /// unescaped because parameters need no quote doubling.
        /// </summary>
        public Oracle.ManagedDataAccess.Client.OracleParameter[] GetWhereParams
        {
            get
            {
                Oracle.ManagedDataAccess.Client.OracleParameter[] queryParams = new Oracle.ManagedDataAccess.Client.OracleParameter[] {
                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("BRANCH_ID", BranchId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("MAIN_PRODUCT_CODE", MainProductCode),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_PRODUCT_CODE", SubProductCode),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("DOCUMENT_NO", DocNo),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("DOCUMENT_YEAR", DocYear),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("ISSUE_COUNT", IssueCount),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID", ApplicationId)};
                return queryParams;
            }
        }
        /// <summary>
        /// Uses the same filter as GetWhereCond without ISSUE_COUNT, so it matches the rows for
        /// every issue count of the document.
        /// </summary>
        public string GetWhereCondWihoutIssueCount
        {
            get
            {
                StringBuilder sbCond = new StringBuilder(" where ORG_ID='").Append(OrgId).Append("' ");
                sbCond.Append(" and BRANCH_ID='").Append(BranchId).Append("' ");
                sbCond.Append(" and MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
                sbCond.Append(" and SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
                sbCond.Append(" and DOCUMENT_NO='").Append(EscapeLiteral(DocNo)).Append("' ");
                sbCond.Append(" and DOCUMENT_YEAR='").Append(EscapeLiteral(DocYear)).Append("' ");
                sbCond.Append(" and APPLICATION_ID='").Append(EscapeLiteral(ApplicationId)).Append("' ");

                return sbCond.ToString();
            }
        }
        /// <summary>
        /// The seven-parameter partner of GetWhereCondWihoutIssueCount, again without ISSUE_COUNT.
        /// </summary>
        public Oracle.ManagedDataAccess.Client.OracleParameter[] GetWhereParamsWihoutIssueCount
        {
            get
            {
                Oracle.ManagedDataAccess.Client.OracleParameter[] queryParams = new Oracle.ManagedDataAccess.Client.OracleParameter[] {
                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("BRANCH_ID", BranchId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("MAIN_PRODUCT_CODE", MainProductCode),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_PRODUCT_CODE", SubProductCode),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("DOCUMENT_NO", DocNo),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("DOCUMENT_YEAR", DocYear),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID", ApplicationId)};
                return queryParams;
            }
        }
        /// <summary>
        /// Has the same eight columns and escaping as GetWhereCond, with each column written as
        /// alias.COLUMN. For example, alias "h" gives " where h.ORG_ID='1' ...".
        /// </summary>
        public string GetWhereCondWithAlias(string alias)
        {
            StringBuilder sbCond = new StringBuilder(" where ").Append(alias).Append(".").Append("ORG_ID='").Append(OrgId).Append("' ");
            sbCond.Append(" and ").Append(alias).Append(".").Append("BRANCH_ID='").Append(BranchId).Append("' ");
            sbCond.Append(" and ").Append(alias).Append(".").Append("MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
            sbCond.Append(" and ").Append(alias).Append(".").Append("SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
            sbCond.Append(" and ").Append(alias).Append(".").Append("DOCUMENT_NO='").Append(EscapeLiteral(DocNo)).Append("' ");
            sbCond.Append(" and ").Append(alias).Append(".").Append("DOCUMENT_YEAR='").Append(EscapeLiteral(DocYear)).Append("' ");
            sbCond.Append(" and ").Append(alias).Append(".").Append("ISSUE_COUNT='").Append(EscapeLiteral(IssueCount)).Append("' ");
            sbCond.Append(" and ").Append(alias).Append(".").Append("APPLICATION_ID='").Append(EscapeLiteral(ApplicationId)).Append("' ");
            return sbCond.ToString();
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a SQL string literal, so "O'K"
        /// becomes "O''K". Null stays null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
