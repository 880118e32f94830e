/*
 * Holds one settlement entry for a document: keys, amounts, dates, payment and payee codes, a
 * parallel set of ZAKAT-suffixed fields, surrender and lapse charges, and linked document,
 * proposal, dimension and product models. Its flag properties turn SETT_TYPE into named settlement
 * kinds by comparing it with ProjectGlobalValues constants, and turn LOCK_FLAG and POST_FLAG into
 * booleans. The row key ORG_ID, BRANCH_ID and SETT_NO can be emitted as literal SQL, as aliased
 * literal SQL, or as Oracle bind parameters, so those three must be set before any of them is
 * used.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Web.Configuration;
using FenleRex.BelvaVia;
using FenleRex.DordaTia;
using System.Transactions;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.GLAS;
using System.Web;
using Newtonsoft.Json;
using System.Runtime.InteropServices.ComTypes;
using TeldaNex;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class SettlementEntryILDataModel
    {
        public int ORG_ID { get; set; }

        public int BRANCH_ID { get; set; }
        public int SETT_NO { get; set; }
        public int SETT_TYPE { get; set; }
        public int SETT_CATEGORY { get; set; }
        public int APPLICATION_ID { get; set; }
        /// <summary>
        /// SETT_AMOUNT, NET_SETTLEMENT_AMOUNT and the regular and adhoc splits are all stored
        /// independently; no property here adds the charges or splits together.
        /// </summary>
        public double SETT_AMOUNT { get; set; }
        public double NET_SETTLEMENT_AMOUNT { get; set; }

        #region PMD String
        public string PMD_REF_NO { get; set; }
        public string PMD_REF_NO_KEY { get; set; }
        #endregion PMD String
        public string REQUEST_DATE { get; set; }
        /// <summary>
        /// Dates are kept as strings, including the zakat variants, so formatting and parsing
        /// belong to whoever sets them.
        /// </summary>
        public string REQUEST_DATE_ZAKAT { get; set; }
        public string SETT_DATE { get; set; }
        public string SETT_DATE_ZAKAT { get; set; }


        public string PMD_DOC_TYPE { get; set; }

        public string LOCK_FLAG { get; set; }
        public string POST_FLAG { get; set; }

        public double REGULAR_AMOUNT { get; set; }
        public double TOPUP_AMOUNT { get; set; }
        public double PERCENTAGE { get; set; }
        /// <summary>
        /// The fields ending in ZAKAT form a second set mirroring the payee, payer, category,
        /// payment and amount fields. They are set independently and are not derived from the
        /// unsuffixed ones.
        /// </summary>
        public int SETT_PAYABLE_TO_ZAKAT { get; set; }
        public int PAYER_CODE_ZAKAT { get; set; }
        public int SETT_CATEGORY_CODE_ZAKAT { get; set; }
        public string PAYMENT_TYPE_ZAKAT { get; set; }
        public string BANK_NAME_ZAKAT { get; set; }
        public string BANK_BRANCH_ZAKAT { get; set; }
        public string BANK_ACCOUNT_ZAKAT { get; set; }
        public double REGULAR_AMOUNT_ZAKAT { get; set; }
        public double TOPUP_AMOUNT_ZAKAT { get; set; }
        public double ZAKAT_CHARGES { get; set; }

        public double SURRENDER_CHARGES { get; set; }
        public double SURRENDER_CHARGES_RATE { get; set; }
        public double SURRENDER_PROCESSING_FEE { get; set; }
        public double SETT_AMOUNT_REGULAR { get; set; }
        public double SETT_AMOUNT_ADHOC { get; set; }

        public double LAPSE_CHARGES { get; set; }
        public double LAPSE_CHARGES_RATE { get; set; }

        public string ZAKAT_EXCEMPTION_ZAKAT { get; set; }
        public string ADVICE_KEY { get; set; }


        public string ATTACHMENT_ZAKAT_EXEMPT_ZAKAT { get; set; }
        public string PROCESS_TAG_ZAKAT { get; set; }

        public string ZAKAT_EXCEMPTION { get; set; }
        public string SETT_REASON { get; set; }

        public string PAYMENT_TYPE { get; set; }
        public string SETT_REMARKS { get; set; }
        public string AUTO_TAG { get; set; }

        public int SETT_PAYABLE_TO { get; set; }
        public int PAYER_CODE { get; set; }
        

        public int AMOUNT_TYPE { get; set; }

        public int SETTLEMENT_CATEGORY_CODE { get; set; }

        #region Sub Models
        public DimensionDataModel Dimensions { get; set; }
        /// <summary>
        /// doc and proposal share the DocumentHeaderModelILAS type, while docHeaderModel uses the
        /// header type from the CyveNo namespace.
        /// </summary>
        public DocumentHeaderModelILAS doc { get; set; }
        public DocumentHeaderModelILAS proposal { get; set; }
        public CyveNo.DocumentHeaderModel docHeaderModel { get; set; }

        /// <summary>
        /// Cash values and available units for the regular and adhoc portions are plain settable
        /// figures; nothing in this class recalculates them.
        /// </summary>
        public double DocCashValueRegular { get; set; }
        public double DocAvailableUnitsRegular { get; set; }

        public double DocCashValueAdhoc { get; set; }
        public double DocCashValueAdhocCurrent { get; set; }
        public double DocAvailableUnitsAdhoc { get; set; }

        #endregion Sub Models
        #region Settlement Type Tags for ViewModal Code
        /// <summary>
        /// Each flag compares SETT_TYPE with a single constant, so at most one of these is true
        /// unless two constants share a value.
        /// </summary>
        public bool IsFullSurrenderWithLapse { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_FULL_SURRENDER_WITH_LAPSE; } }

        public bool IsFullSurrenderRegular { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_FULL_SURRENDER; } }
        public bool IsFullSurrenderAdhoc { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_FULL_SURRENDER; } }

        public bool IsPartialSurrenderRegular { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PARTIAL_SURRENDER; } }
        public bool IsPartialSurrenderAdhoc { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PARTIAL_SURRENDER; } }

        public bool IsPartialSurrenderAdhocToPMDSuspense { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_SURRENDER_TO_PMD_SUSPENSE; } }

        public bool IsRegularPMDSuspense { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PMD_SUSPENSE; } }

        public bool IsAdhocPMDSuspense { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PMD_SUSPENSE; } }
        public bool IsRegularProposalSuspense { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PROPOSAL_SUSPENSE; } }

        public bool IsAdhocProposalSuspense { get { return this.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PROPOSAL_SUSPENSE; } }

        /// <summary>
        /// True only for the regular and adhoc proposal and PMD suspense types;
        /// IsPartialSurrenderAdhocToPMDSuspense is not counted.
        /// </summary>
        public bool IsSettTypeSuspense { get { return this.IsRegularProposalSuspense || this.IsRegularPMDSuspense || this.IsAdhocProposalSuspense || this.IsAdhocPMDSuspense; } }
        /// <summary>
        /// These two are set by callers rather than derived from SETT_TYPE.
        /// </summary>
        public bool IsRegularFullSurrenderExists { get; set; }
        public bool IsAdhocFullSurrenderExists { get; set; }
        #endregion Settlement Type Tags for ViewModal Code

        /// <summary>
        /// Only an exact Y counts; null or any other value reads as false.
        /// </summary>
        public bool IsLocked { get { return this.LOCK_FLAG == "Y"; } }
        public bool IsPosted { get { return this.POST_FLAG == "Y"; } }


        public ProductSetupDataModel ProductInfo { get; set; }
        /// <summary>
        /// Starts true, so a document counts as valid for settlement until some code sets it to
        /// false.
        /// </summary>
        public bool IsValidDocumentForSettlement { get; set; } = true;

        public string GetWhereCond
        {
            get
            {
                // The int keys are quoted as text, so ORG_ID 1, BRANCH_ID 2 and SETT_NO 300 give
                // ORG_ID='1', BRANCH_ID='2' and SETT_NO='300', joined by and.
                var oSb = new System.Text.StringBuilder(" where ");
                oSb.Append(" ORG_ID='").Append(this.ORG_ID).Append("' ");
                oSb.Append(" and BRANCH_ID='").Append(this.BRANCH_ID).Append("' ");
                oSb.Append(" and SETT_NO='").Append(this.SETT_NO).Append("' ");
                return oSb.ToString();
            }
        }
        public OracleParameter[] GetWhereParams
        {
            get
            {
                // Parameter order matches the column order in GetWhereCond, which positional
                // binding in ODP.NET depends on.
                var oParams = new OracleParameter[3]{ new OracleParameter("ORG_ID", this.ORG_ID),
                                                                                       new OracleParameter("BRANCH_ID", this.BRANCH_ID),
                                                                                       new OracleParameter("SETT_NO", this.SETT_NO)};
                return oParams;
            }
        }
        /// <summary>
        /// The alias is inserted verbatim, so alias s yields s.ORG_ID, s.BRANCH_ID and s.SETT_NO,
        /// which must match an alias in the caller's query.
        /// </summary>
        public string GetWhereCondWithAlias(string alias)
        {
            var oSb = new System.Text.StringBuilder(" where ");
            oSb.Append(alias).Append(".").Append("ORG_ID='").Append(this.ORG_ID).Append("' ");
            oSb.Append(" and ").Append(alias).Append(".").Append("BRANCH_ID='").Append(this.BRANCH_ID).Append("' ");
            oSb.Append(" and ").Append(alias).Append(".").Append("SETT_NO='").Append(this.SETT_NO).Append("' ");
            return oSb.ToString();
        }
    }
}
