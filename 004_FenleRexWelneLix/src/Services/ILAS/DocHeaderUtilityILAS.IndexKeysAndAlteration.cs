/*
 * Holds the key names that CreateDocument passes to GetRefNo for proposal and policy reference
 * numbers. It also holds the alteration step that records a document's pre-alteration contribution
 * and sum covered on its header.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.DordaTia.Services;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        #region DocIndexGetterKeys

        /// <summary>
        /// CreateDocument passes these names to GetRefNo to choose the proposal or policy numbering
        /// for reference and master reference numbers.
        /// </summary>
        public static string ProposalRefNoKey = "IL_PROPOSAL_REF";
        public static string PolicyRefNoKey = "IL_POLICY_REFERENCE";
        public static string PolicyMasterRefNoKey = "IL_POL_MASTER_REF";
        public static string ProposalMasterRefNoKey = "IL_MASTER_REF";
        public static string DocNoKey = "IL_PROPOSAL_NO";

        #endregion
        public IllustrationHeaderUtility IllustrationUtil = new IllustrationHeaderUtility();
        static Dictionary<string, string> _StringColsForHeader = null;

        #region Alteration
        public static void UpdateOldContributionOnAlteration(DocumentHeaderModelILAS AlterationDoc, OracleCommand command)
        {
            // The old values come from the issue-count-one version of the base document, which is
            // loaded through the alteration's BaseDocNoKey.
            DocumentHeaderModelILAS baseDoc = GetDocObj(AlterationDoc.BaseDocNoKey, "O", AlterationDoc.DocType, command, false, true, false).GetDocOnIssueCountOne(command);

            List<DocInstallmentDataModel> insts = GetInstallments(baseDoc, command, true);

            double grosCont = AlterationDoc.BasicContributionModal;
            double annualCont = AlterationDoc.BasicContributionAnnual;
            double sumCov = AlterationDoc.SumCoveredAnnual;

            PaymentModeDataModel payMode = new PaymentModeDataModel(baseDoc.PaymentMode);

            // The earliest unposted installment by serial number is preferred, or the one whose
            // due date equals the alteration date. With no unposted installment, the last posted
            // one is used. With no installments at all, the alteration document's own values stay
            // in force.
            if (insts.Exists(d => !d.IsPosted))
            {
                DocInstallmentDataModel inst = insts.OrderBy(d => d.SERIAL_NO).Where(d => !d.IsPosted).First();

                if (!string.IsNullOrEmpty(AlterationDoc.AlterationDate) && insts.Exists(d => d.DUE_DATE == AlterationDoc.AlterationDate))
                {
                    inst = insts.Where(d => d.DUE_DATE == AlterationDoc.AlterationDate).First();
                }

                grosCont = inst.GROSS_CONTRIBUTION;
                sumCov = inst.SUM_COVERED;
                // The annual figure is the modal contribution times the payment-mode value,
                // rounded to whole units. For example, 500 with a mode value of 12 gives 6000.
                annualCont = (RoundingExtensions.Round(grosCont * payMode.GetPaymentModeVal(), 0));
            }
            else if (insts.Exists(d => d.IsPosted))
            {
                DocInstallmentDataModel inst = insts.OrderBy(d => d.SERIAL_NO).Where(d => d.IsPosted).Last();

                grosCont = inst.GROSS_CONTRIBUTION;
                sumCov = inst.SUM_COVERED;
                annualCont = (RoundingExtensions.Round(grosCont * payMode.GetPaymentModeVal(), 0));
            }






            // The same sum covered is written to both the annual and modal old columns. The filter
            // comes from AlterationDoc.GetWhereParamsWihoutRecordType.
            StringBuilder sb = new StringBuilder("update IL_DOC_HEADER_T ");
            sb.Append(" set BASIC_CONTRIBUTION_MODAL_OLD = ").Append(grosCont).Append(" ");
            sb.Append(" ,BASIC_CONTRIBUTION_OLD = ").Append(annualCont).Append(" ");
            sb.Append(" ,SUM_COVERED_OLD = ").Append(sumCov).Append(" ");
            sb.Append(" ,SUM_COVERED_MODAL_OLD = ").Append(sumCov).Append(" ");
            sb.Append(DB.GetWhereFromParam(AlterationDoc.GetWhereParamsWihoutRecordType));

            DB.ExecuteDML(sb.ToString(), AlterationDoc.GetWhereParamsWihoutRecordType, command);
        }
        #endregion
    }
}
