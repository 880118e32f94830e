using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Models.CyveNo
{
    /// <summary>
    /// Header of a group document (quotation, policy or alteration) in TK_DOC_HEADER_T. Codes and
    /// dates are held as text as the table gives them; dates are dd/MM/yyyy.
    /// </summary>
    public class DocumentHeaderModel : TakafulDocDataModel
    {
        /// <summary>
        /// Record types of the refund (D) and addition (A) copies made for a financial alteration.
        /// </summary>
        public enum TransAltType { D, A }

        public string MainProductCode { get; set; }
        public string SubProductCode { get; set; }
        public string InsuType { get; set; }
        public string DocType { get; set; }
        /// <summary>
        /// DocNo and Year are the DocumentNo and DocumentYear of the base class under their
        /// shorter names.
        /// </summary>
        public string DocNo { get { return DocumentNo; } set { DocumentNo = value; } }
        public string Year { get { return DocumentYear; } set { DocumentYear = value; } }
        public string IssueCount { get; set; }
        public string EndorsementNo { get; set; }
        public string ApplicationId { get; set; }
        /// <summary>
        /// The DOCUMENT_NO as one screen posts it, kept apart from DocNo.
        /// </summary>
        public string DOCUMENT_NUMBER { get; set; }

        public string RefNo { get; set; }
        public string MasterRefNo { get; set; }
        public string BaseDocNo { get; set; }
        public string PartyCode { get; set; }
        public string FolioCode { get; set; }
        public int ClientCode { get; set; }
        public string ClientDesc { get; set; }
        public string ClientShortDesc { get; set; }

        public string IssueDate { get; set; }
        public string CommDate { get; set; }
        public string ExpiryDate { get; set; }
        public string EffectiveDate { get; set; }
        public string AlterationDate { get; set; }
        public string AlterationType { get; set; }
        public double DocumentDays { get; set; }
        public string MonthId { get; set; }

        public string PeriodType { get; set; }
        public string PaymentMode { get; set; }
        public string OccupationalClass { get; set; }
        public string OccupationalClassBasedOn { get; set; }
        public string CostCenterCode { get; set; }
        public string CurrencyCode { get; set; }
        public string ConvertTag { get; set; }
        public string PostingTag { get; set; }
        public string BranchWiseDiscountTag { get; set; }
        public string CreditSheildTag { get; set; }
        public bool IsRenewalDocument { get; set; }

        public double SumInsured { get; set; }
        public double GrossPremium { get; set; }
        public double NetPremium { get; set; }
        public double PolicyCharges { get; set; }
        public double AdvanceAmount { get; set; }
        public double DiscountWithNoWakala { get; set; }

        /// <summary>
        /// Item, plan and benefit a single call works on; ItemNo 0 means all items.
        /// </summary>
        public int ItemNo { get; set; }
        public string CNIC_NO { get; set; }
        public string ItemBranchName { get; set; }
        public string PlanCode { get; set; }
        public string BenefitCode { get; set; }
        public string GHBenefitCode { get; set; }
        public int UnderwritingCode { get; set; }
        public string GLClaimRegNo { get; set; }

        public DimensionDataModel Dimensions { get; set; }

        /// <summary>
        /// Point-of-sale fields posted by the POS client: org, location, department and business
        /// class codes, and the product, items and perils of the policy.
        /// </summary>
        public string Org { get; set; }
        public string Loc { get; set; }
        public string Dept { get; set; }
        public string BClass { get; set; }
        public ProductHeaderModel Product { get; set; }
        public ItemHeaderModel[] Items { get; set; }
        public ActionDetailModel[] PerilsAndOtherItems { get; set; }

        public override string DocNoKey
        {
            get { return DocHeaderUtility.DocNoKey; }
        }
        public override string DocNoFieldName
        {
            get { return "DOCUMENT_NO"; }
        }
        public override string DocTypeFieldName
        {
            get { return "DOCUMENT_TYPE"; }
        }
        public override string TableName
        {
            get { return "TK_DOC_HEADER_T"; }
        }

        public bool IsQuotation { get { return DocType == "Q"; } }
        public bool IsPolicy { get { return DocType == "P"; } }
        public bool IsPosted { get { return PostingTag == "Y"; } }
        public bool IsCreditSheildProduct { get { return CreditSheildTag == "Y"; } }
        public bool IsPeriodTypeAnnual { get { return PeriodType == "A"; } }
        public bool IsPaymentModeAnnual { get { return PaymentMode == "A"; } }
        public bool IsPaymentModeHalfYearly { get { return PaymentMode == "H"; } }
        public bool IsPaymentModeQuarterly { get { return PaymentMode == "Q"; } }
        public bool IsPaymentModeMonthly { get { return PaymentMode == "M"; } }
        public bool IsPaymentModeFull { get { return PaymentMode == "F"; } }

        /// <summary>
        /// An alteration is any endorsement after the first (EndorsementNo above 0).
        /// </summary>
        public bool IsAlteration
        {
            get
            {
                int endorsementNo;
                return int.TryParse(EndorsementNo, out endorsementNo) && endorsementNo > 0;
            }
        }
        public bool IsAlterationTypeFinancial { get { return AlterationType == "FINANCIAL"; } }
        public bool IsAlterationTypeNonFinancialChange { get { return AlterationType == "ALT_NF"; } }
        public bool IsAlterationTypeNonFinancialBenefitChange { get { return AlterationType == "ALT_UPD_BF"; } }
        public bool IsAlterationTypeAdditionOfInsuredPerson { get { return AlterationType == "ALT_ADD"; } }
        public bool IsAlterationTypeUpdateOfInsuredPerson { get { return AlterationType == "ALT_MODIFY"; } }
        public bool IsAlterationTypeInception { get { return AlterationType == "ALT_INC"; } }
        public bool IsAlterationTypeProrata { get { return AlterationType == "ALT_PRO"; } }
        public bool IsAlterationTypeProrataNonRefundable { get { return AlterationType == "ALT_PRO_NR"; } }
        public bool IsAlterationTypeUnderwritingDecision { get { return AlterationType == "ALT_UNDWT"; } }
        /// <summary>
        /// No other code in this tree names these two alteration codes: ADD_REM_EX is the one the
        /// individual header uses for the same alteration, and ALT_DEL_FAM is assumed.
        /// </summary>
        public bool IsAlterationTypeAdditionOrRemoveExcCond { get { return AlterationType == "ADD_REM_EX"; } }
        public bool IsAlterationTypeDeleteOfFamily { get { return AlterationType == "ALT_DEL_FAM"; } }

        /// <summary>
        /// True when the cover from CommDate to ExpiryDate takes in a 29 February, so a full year
        /// of it is 366 days.
        /// </summary>
        public bool IsLeapYearPolicy
        {
            get
            {
                DateTime from, to;
                if (!TryParseDate(CommDate, out from) || !TryParseDate(ExpiryDate, out to))
                    return false;
                for (int year = from.Year; year <= to.Year; year++)
                {
                    if (DateTime.IsLeapYear(year))
                    {
                        DateTime leapDay = new DateTime(year, 2, 29);
                        if (leapDay >= from.Date && leapDay <= to.Date)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Literal filters on the document key (ORG_ID to APPLICATION_ID), each beginning with
        /// " where "; the Wihout forms leave the named columns out, and the Original forms fix
        /// RECORD_TYPE to 'O'.
        /// </summary>
        public string GetWhereCond { get { return BuildWhereCond(null, true, true, true, true, RecordType); } }
        public string GetWhereCondWihoutRecordType { get { return BuildWhereCond(null, true, false, true, true, null); } }
        public string GetWhereCondWihoutEndorsement { get { return BuildWhereCond(null, true, true, true, false, RecordType); } }
        public string GetWhereCondWihoutRecordTypeAndEndorsement { get { return BuildWhereCond(null, true, false, true, false, null); } }
        public string GetWhereCondWihoutIssueCountAndEndorsement { get { return BuildWhereCond(null, true, true, false, false, RecordType); } }
        public string GetOriginalWhereCond { get { return BuildWhereCond(null, true, true, true, true, "O"); } }

        /// <summary>
        /// With withoutWhere the filter starts with the first column, for callers that wrote
        /// WHERE or AND themselves.
        /// </summary>
        public string GetWhereCondWithAlias(string alias, bool withoutWhere = false)
        {
            return BuildWhereCond(alias, !withoutWhere, true, true, true, RecordType);
        }
        public string GetWhereCondWihoutEndorsementWithAlias(string alias)
        {
            return BuildWhereCond(alias, true, true, true, false, RecordType);
        }
        public string GetWhereCondWihoutRecordTypeAndEndorsementWithAlias(string alias)
        {
            return BuildWhereCond(alias, true, false, true, false, null);
        }
        public string GetOriginalWhereCondWithAlias(string alias)
        {
            return BuildWhereCond(alias, true, true, true, true, "O");
        }

        /// <summary>
        /// The same key as bind parameters named after the columns, for DB.GetWhereFromParam.
        /// GetWhereParamsList is a new list on each read, so callers may add to it.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {
                return new OracleParameter[] {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("BRANCH_ID", BranchId),
                    new OracleParameter("PRODUCT_CODE", MainProductCode),
                    new OracleParameter("SUB_PRODUCT_CODE", SubProductCode),
                    new OracleParameter("TAKAFUL_TYPE", InsuType),
                    new OracleParameter("DOCUMENT_TYPE", DocType),
                    new OracleParameter("DOCUMENT_NO", DocNo),
                    new OracleParameter("RECORD_TYPE", RecordType),
                    new OracleParameter("DOCUMENT_YEAR", Year),
                    new OracleParameter("ISSUE_COUNT", IssueCount),
                    new OracleParameter("ENDORSEMENT_NO", EndorsementNo),
                    new OracleParameter("APPLICATION_ID", ApplicationId)
                };
            }
        }
        public List<OracleParameter> GetWhereParamsList
        {
            get { return new List<OracleParameter>(GetWhereParams); }
        }

        private string BuildWhereCond(string alias, bool withWhere, bool withRecordType, bool withIssueCount, bool withEndorsement, string recordType)
        {
            string prefix = string.IsNullOrEmpty(alias) ? "" : alias + ".";
            StringBuilder sb = new StringBuilder(withWhere ? " where " : " ");
            sb.Append(prefix).Append("ORG_ID='").Append(OrgId).Append("' ");
            AppendAnd(sb, prefix, "BRANCH_ID", BranchId.ToString());
            AppendAnd(sb, prefix, "PRODUCT_CODE", MainProductCode);
            AppendAnd(sb, prefix, "SUB_PRODUCT_CODE", SubProductCode);
            AppendAnd(sb, prefix, "TAKAFUL_TYPE", InsuType);
            AppendAnd(sb, prefix, "DOCUMENT_TYPE", DocType);
            AppendAnd(sb, prefix, "DOCUMENT_NO", DocNo);
            if (withRecordType)
                AppendAnd(sb, prefix, "RECORD_TYPE", recordType);
            AppendAnd(sb, prefix, "DOCUMENT_YEAR", Year);
            if (withIssueCount)
                AppendAnd(sb, prefix, "ISSUE_COUNT", IssueCount);
            if (withEndorsement)
                AppendAnd(sb, prefix, "ENDORSEMENT_NO", EndorsementNo);
            AppendAnd(sb, prefix, "APPLICATION_ID", ApplicationId);
            return sb.ToString();
        }

        private static void AppendAnd(StringBuilder sb, string prefix, string column, string value)
        {
            sb.Append(" and ").Append(prefix).Append(column).Append("='")
              .Append(value == null ? "" : value.Replace("'", "''")).Append("' ");
        }

        private static bool TryParseDate(string value, out DateTime date)
        {
            return DateTime.TryParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }
    }
}
