/*
 * Builds one Oracle SQL report of insurance documents for an organisation and returns it as a
 * DataTable. The method first settles a date window, either from the organisation's default
 * fiscal-year setup row or from a requested fiscal year counted back a number of years. It then
 * joins the document header to client, partner-hierarchy, installment, status and agent tables,
 * and adds correlated subqueries for settlements, receipts and pending dues. Both queries quote
 * the organisation id through the shared literal helper, while the two window dates are spliced in
 * as DD-MM-YYYY text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Returns one row per document group whose issue date, or lock date when there is no issue
        /// date, falls in the resolved window, ordered by master reference number. Settlement
        /// lists, receipt totals, pending dues and cash values are computed per row by the database
        /// rather than in C#.
        /// </summary>
        public DataTable GetDailyBusinessBancaQuery(ReportParamDataModel model) {
            string dateFrom = string.Empty;
            string dateTo = string.Empty;
            // Falls back to the default fiscal year when either input is missing; otherwise the
            // window spans whole calendar years worked out from the inputs.
            if (string.IsNullOrEmpty(model.FiscalYear) || string.IsNullOrEmpty(model.NoOfYears.ToString()))
            {
                // The DD-MM-YYYY output mask matches the TO_DATE masks in the main WHERE clause,
                // so these strings can be spliced in unchanged.
                StringBuilder DateSQl = new StringBuilder("SELECT TO_CHAR(DATE_FROM,'DD-MM-YYYY') DATE_FROM,TO_CHAR(DATE_TO,'DD-MM-YYYY') DATE_TO FROM GL_FISCAL_YEAR_SETUP_T WHERE DEFAULT_TAG='Y'").Append(" AND ORG_ID=").Append(ToDailyBancaSqlLiteral(model.OrgId));
                var datasrow = DordaTia.Utils.DB.ExecuteQuery(DateSQl.ToString());
                // Only the first default row is read; if the organisation has no row tagged 'Y',
                // Rows[0] throws.
                dateFrom = datasrow.Rows[0][0].ToString();
                dateTo = datasrow.Rows[0][1].ToString();
            }
            else
            {
                // Counts back from the requested year, for example FiscalYear "2024" with
                // NoOfYears 3 gives 2024, 2023, 2022. A FiscalYear that is not numeric makes
                // Convert.ToInt32 throw.
                List<int> fiscalyearlist = new List<int>();
                for (int i = 0; i < model.NoOfYears; i++)
                {
                    fiscalyearlist.Add((Convert.ToInt32(model.FiscalYear) - i));
                }
                // With NoOfYears of zero or less the list stays empty and Min throws. For 2024,
                // 2023, 2022 the minimum is 2022 and the maximum 2024, giving 01-01-2022 to
                // 31-12-2024.
                int minimumyear = fiscalyearlist.Min();
                int maximumyear = fiscalyearlist.Max();
                DateTime mindatefrom = new DateTime(minimumyear, 1, 1);
                DateTime maxdateto = new DateTime(maximumyear, 12, 31);
                // "dd-MM-yyyy" here produces the same layout as the SQL side's DD-MM-YYYY mask;
                // the hyphen is a literal in .NET custom formats.
                dateFrom = mindatefrom.ToString("dd-MM-yyyy");
                dateTo = maxdateto.ToString("dd-MM-yyyy");
            }
            StringBuilder sb = new StringBuilder();
            // The CTE finds, per document (the twelve key columns), the lowest installment number
            // that is neither posted nor waived, that is, the earliest outstanding installment.
            // NVL makes a null tag count as 'N', so such rows stay outstanding.
            sb.Append("WITH min_installment AS (SELECT insta.ORG_ID, insta.BRANCH_ID, insta.MAIN_PRODUCT_CODE, insta.SUB_PRODUCT_CODE, insta.TAKAFUL_TYPE, insta.DOCUMENT_TYPE, insta.RECORD_TYPE, insta.DOCUMENT_YEAR, insta.ISSUE_COUNT, insta.ENDORSEMENT_NO, insta.APPLICATION_ID, insta.DOCUMENT_NO, MIN(insta.INSTALLMENT_NO) INSTALLMENT_NO ");
            sb.Append("FROM IL_DOC_INSTALLMENTS_ALLOC_T insta ");
            sb.Append("WHERE NVL(insta.POSTING_TAG, 'N') <> 'Y' AND NVL(insta.WAIVED_TAG, 'N') <> 'Y' GROUP BY insta.ORG_ID, insta.BRANCH_ID, insta.MAIN_PRODUCT_CODE, insta.SUB_PRODUCT_CODE, insta.TAKAFUL_TYPE, insta.DOCUMENT_TYPE, insta.RECORD_TYPE, insta.DOCUMENT_YEAR, insta.ISSUE_COUNT, insta.ENDORSEMENT_NO, insta.APPLICATION_ID, insta.DOCUMENT_NO) ");
            sb.Append("SELECT DH.BANK_REPRESENTATIVE_CODE BranchRMCode, DH.BANK_REPRESENTATIVE_NAME BranchRMName, ");
            // Policy_No is filled only for 'P' documents; other types show a single space.
            sb.Append("CASE WHEN DH.DOCUMENT_Type = 'P' THEN DH.master_ref_no ELSE ' ' END AS Policy_No, ");
            sb.Append("APRT5.PARTNER_REGION_NAME pillarregion, idit1.TOTAL_CONTRIBUTION_MODAL InstallmentAmount, ");
            sb.Append("CASE WHEN DH.GENDER1 = 'M' THEN 'Male' WHEN DH.GENDER1 = 'F' THEN 'Female' ELSE ' ' END AS GENDER, ");
            // Each listagg column joins the net settlement amounts of one group of settlement
            // types, comma-separated in settlement-number order, for the document's master
            // reference, org and branch. Types 3, 4, 6, 8 feed Refundreceivedtopup; 1, 2, 5, 7
            // feed Refundcontribution.
            sb.Append("pers_info.AGE, (SELECT listagg(b.NET_SETTLEMENT_AMOUNT, ', ') WITHIN GROUP(ORDER BY b.SETT_NO) FROM IL_DOC_SETTLEMENT_HD_T b WHERE b.SETT_TYPE IN (3, 4, 6, 8) AND b.PMD_REF_NO = DH.master_ref_no AND b.ORG_ID = DH.ORG_ID AND b.BRANCH_ID = DH.BRANCH_ID) Refundreceivedtopup, ");
            sb.Append("(SELECT listagg(a.NET_SETTLEMENT_AMOUNT, ', ') WITHIN GROUP(ORDER BY a.SETT_NO) FROM IL_DOC_SETTLEMENT_HD_T a WHERE a.SETT_TYPE IN (1, 2, 5, 7) AND a.PMD_REF_NO = DH.master_ref_no AND a.ORG_ID = DH.ORG_ID AND a.BRANCH_ID = DH.BRANCH_ID) Refundcontribution, ");
            // Totals every installment of this document that is still unposted and unwaived, not
            // just the next one.
            sb.Append("(SELECT sum(instp.TOTAL_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T instp WHERE DH.ORG_ID = instp.ORG_ID AND DH.BRANCH_ID = instp.BRANCH_ID AND DH.MAIN_PRODUCT_CODE = instp.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = instp.SUB_PRODUCT_CODE AND DH.TAKAFUL_TYPE = instp.TAKAFUL_TYPE AND DH.DOCUMENT_TYPE = instp.DOCUMENT_TYPE AND DH.DOCUMENT_NO = instp.DOCUMENT_NO AND DH.RECORD_TYPE = instp.RECORD_TYPE AND DH.DOCUMENT_YEAR = instp.DOCUMENT_YEAR AND DH.ISSUE_COUNT = instp.ISSUE_COUNT AND DH.ENDORSEMENT_NO = instp.ENDORSEMENT_NO AND DH.APPLICATION_ID = instp.APPLICATION_ID AND NVL(instp.POSTING_TAG, 'N') <> 'Y' AND NVL(instp.WAIVED_TAG, 'N') <> 'Y') Pendingduescontribution, ");
            sb.Append("DH.ORG_ID, DH.AGENT_ID, DH.MODEL_ID, DH.CHANNEL_ID, DH.PARTNER_ID, TO_CHAR(DH.FIRST_SUBMISSION_DATE, 'dd-Mon-yyyy') SUBMIT_DATE, TO_CHAR(DH.LOCK_DATE, 'dd-Mon-yyyy') LOCK_DATE, TO_CHAR(idit1.POST_DATE, 'dd-Mon-yyyy') POST_DATE, TO_CHAR(idit.DUE_DATE, 'dd-Mon-yyyy') AS NextDue,");
            // Picks the contribution of the specific installment joined as idit, the earliest
            // outstanding one, with the same unposted and unwaived conditions.
            sb.Append("(SELECT instp.TOTAL_CONTRIBUTION_MODAL FROM IL_DOC_INSTALLMENTS_ALLOC_T instp WHERE DH.ORG_ID = instp.ORG_ID AND DH.BRANCH_ID = instp.BRANCH_ID AND DH.MAIN_PRODUCT_CODE = instp.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = instp.SUB_PRODUCT_CODE AND DH.TAKAFUL_TYPE = instp.TAKAFUL_TYPE AND DH.DOCUMENT_TYPE = instp.DOCUMENT_TYPE AND DH.DOCUMENT_NO = instp.DOCUMENT_NO AND DH.RECORD_TYPE = instp.RECORD_TYPE AND DH.DOCUMENT_YEAR = instp.DOCUMENT_YEAR AND DH.ISSUE_COUNT = instp.ISSUE_COUNT AND DH.ENDORSEMENT_NO = instp.ENDORSEMENT_NO AND DH.APPLICATION_ID = instp.APPLICATION_ID AND instp.INSTALLMENT_NO = idit.INSTALLMENT_NO AND NVL(instp.POSTING_TAG, 'N') <> 'Y' AND NVL(instp.WAIVED_TAG, 'N') <> 'Y') AS NextDueInstallment, ");
            // Takes the post date of the installment before idit1, falling back to idit1's own
            // post date. Example: earliest outstanding installment 5 means idit1 is 4, and this
            // looks up installment 3.
            sb.Append("idit1.INSTALLMENT_NO, NVL((SELECT TO_CHAR(idiat.POST_DATE, 'dd-Mon-yyyy') FROM IL_DOC_INSTALLMENTS_ALLOC_T idiat WHERE DH.ORG_ID = idiat.ORG_ID AND DH.BRANCH_ID = idiat.BRANCH_ID AND DH.MAIN_PRODUCT_CODE = idiat.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = idiat.SUB_PRODUCT_CODE AND DH.TAKAFUL_TYPE = idiat.TAKAFUL_TYPE AND DH.DOCUMENT_TYPE = idiat.DOCUMENT_TYPE AND DH.RECORD_TYPE = idiat.RECORD_TYPE AND DH.DOCUMENT_YEAR = idiat.DOCUMENT_YEAR AND DH.ISSUE_COUNT = idiat.ISSUE_COUNT AND DH.ENDORSEMENT_NO = idiat.ENDORSEMENT_NO AND DH.APPLICATION_ID = idiat.APPLICATION_ID AND DH.DOCUMENT_NO = idiat.DOCUMENT_NO AND idiat.INSTALLMENT_NO = idit1.INSTALLMENT_NO - 1), TO_CHAR(idit1.POST_DATE, 'dd-Mon-yyyy')) AS PERIOD_END_DATE, ");
            // Certificateyear stays null while the status is 1, 9 or 2 or there is no status;
            // otherwise it is the issue year. The SUM here is the aggregate that makes the GROUP
            // BY below necessary.
            sb.Append("DH.master_ref_no ProposalNo, amt.PARTNER_NAME PartnerName, SUM(idit.TOTAL_CONTRIBUTION_MODAL) Pendingduescontribution, CASE WHEN dss.STATUS_CODE IN (1, 9, 2) THEN NULL WHEN dss.STATUS_CODE IS NULL THEN NULL ELSE TO_CHAR(EXTRACT(YEAR FROM DH.ISSUE_DATE), '9999') END AS Certificateyear, ");
            // Adds ad hoc received amounts from receipt details joined to their headers; unlike
            // Receivedcontribution, there is no filter on the header status.
            sb.Append("(SELECT SUM(NVL(IPDT.RECEIVED_AMOUNT_ADHOC, 0)) FROM IL_PR_DETAIL_T IPDT INNER JOIN IL_PR_HEADER_T ipht ON (IPDT.ORG_ID = IPHT.ORG_ID AND IPDT.BRANCH_ID = IPHT.BRANCH_ID AND IPDT.PR_MONTH = IPHT.PR_MONTH AND IPDT.PR_YEAR = IPHT.PR_YEAR AND IPDT.RECEIPT_NO = IPHT.RECEIPT_NO) WHERE ipdt.MASTER_REF_NO = DH.MASTER_REF_NO) Receivedtopupamount, ");
            // The cash-value function is called twice with 1 and 2 to give the regular and top-up
            // values, both as of today's truncated date.
            sb.Append("DH.ADVANCE_AMOUNT CreditBalance, get_policy_cashvalue_f(DH.ORG_ID, DH.master_ref_no, 1, TRUNC(sysdate)) Cashvalue, get_policy_cashvalue_f(DH.ORG_ID, DH.master_ref_no, 2, TRUNC(sysdate)) TopupCashvalue, TO_CHAR(DH.DOC_DISPATCH_DATE, 'dd-Mon-yyyy') DispatchDate, DH.CONSIGNMENT_NO CNNO, DH.COVER_MULTIPLE CoverMultiple, TO_CHAR(DH.DOC_RECEIVE_DATE, 'dd-Mon-yyyy') Documentdeliverydate, TO_CHAR(DH.RECEIVE_ACK_DATE, 'dd-Mon-yyyy') ReceiveacknowledgementDate, DH.ADVANCE_AMOUNT CreditBalanceRegular, DH.CANCEL_DATE PolicyCancellationDate, TO_CHAR(DH.COMM_DATE, 'dd-Mon-yyyy') CommencementDate, ");
            // Payment-mode codes A, H, M and Q become labels, and any other code shows '-'.
            sb.Append("DH.CNIC_NO MemberCNIC, DH.POLICY_TERM Contributionterm, DH.PAYMENT_TERM BenefitTerm, DH.TOPUP_AMOUNT TopUpContribution, CASE WHEN DH.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN DH.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN DH.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN DH.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS PremiumMode, DH.TOTAL_CONTRIBUTION_MODAL AS TotContribution, ");
            // MaturityDate adds POLICY_TERM years in months to the commencement date, for example
            // term 10 gives COMM_DATE plus 120 months, and is null under the same status rule as
            // Certificateyear.
            sb.Append("CASE WHEN DH.DOCUMENT_TYPE = 'Q' THEN NULL ELSE to_char(DH.ISSUE_DATE, 'dd-Mon-yyyy') END IssuedDate, to_char(DH.DOB1, 'dd-Mon-yyyy') DateofBirth, TO_CHAR(DH.CREATION_DATE, 'dd-Mon-yyyy') SubmissionDate, DH.SUM_COVERED_MODAL SumCovered, TO_CHAR(DH.NEXT_DUE_DATE, 'dd-Mon-yyyy') AS NextDueDate, TO_CHAR(DH.APPROVED_DATE, 'dd-Mon-yyyy') AS Approved_by_UND_Date, CASE WHEN dss.STATUS_CODE IN (1, 9, 2) THEN NULL WHEN dss.STATUS_CODE IS NULL THEN NULL ELSE TO_CHAR(ADD_MONTHS(DH.COMM_DATE, DH.POLICY_TERM * 12), 'dd-Mon-yyyy') END MaturityDate, ");
            // Oracle treats '' as NULL, so the middle-name CASE adds the middle name plus a space
            // only when one exists. Name and age come from pers_info (payer side), while CNIC and
            // father name come from pers_infos (client side).
            sb.Append("GSPST.DESCRIPTION PRODUCT_TYPE, nvl(pers_info.first_name, '') || ' ' || (CASE WHEN nvl(pers_info.middle_name, '') IS NULL THEN '' ELSE pers_info.middle_name || ' ' END) || nvl(pers_info.last_name, '') AS Certificateownername, pers_infos.CNIC_NO CNICNo, pers_infos.FATHER_NAME FatherName, APBT.PARTNER_BRANCH_NAME Branchname, APGT.GROUP_NAME Groups, APRT.PARTNER_REGION_NAME RegionName, APAT.PARTNER_AREA_NAME Area, IDST.DECISION_DESC, ");
            // A status-1 'Q' document with both lock and submit tags 'Y' reads as submitted to
            // underwriter, and a missing status reads as not submitted. Receivedcontribution
            // counts only receipts whose header status trims to 'Clear'.
            sb.Append("CASE WHEN dss.STATUS_CODE = '1' AND NVL(DH.LOCK_TAG, 'N') = 'Y' AND NVL(DH.SUBMIT_TAG, 'N') = 'Y' AND DH.DOCUMENT_TYPE = 'Q' THEN 'Submitted To Underwriter' WHEN dss.STATUS_DESC IS NULL THEN 'Not Submitted' ELSE dss.STATUS_DESC END AS Policystatus, DH.CONSIGNMENT_NO, DH.BASIC_CONTRIBUTION_MODAL Basic_Contribution, (SELECT sum(nvl(IPDT.RECEIVED_AMOUNT, 0)) FROM IL_PR_DETAIL_T ipdt INNER JOIN IL_PR_HEADER_T ipht ON IPDT.ORG_ID = IPHT.ORG_ID AND IPDT.BRANCH_ID = IPHT.BRANCH_ID AND IPDT.PR_MONTH = IPHT.PR_MONTH AND IPDT.PR_YEAR = IPHT.PR_YEAR AND IPDT.RECEIPT_NO = IPHT.RECEIPT_NO WHERE TRIM(BOTH ' ' FROM ipht.STATUS) = 'Clear' AND ipdt.MASTER_REF_NO = DH.MASTER_REF_NO) Receivedcontribution, ");
            sb.Append("nvl(DH.CONTRIBUTION_INDEX, 0) Contribution_Indexation, idit.BASIC_CONTRIBUTION_MODAL, nvl(CH.first_name, '') || ' ' || (CASE WHEN nvl(CH.middle_name, '') IS NULL THEN '' ELSE CH.middle_name || ' ' END) || nvl(CH.last_name, '') AS AGENT_NAME FROM il_doc_header_t DH ");
            sb.Append("LEFT OUTER JOIN glas_sub_product_setup_t GSPST ON DH.org_id = GSPST.org_id AND DH.main_product_code = GSPST.main_product_code AND DH.sub_product_code = GSPST.sub_product_code ");
            // IDCT is the document's own client entry, type 'CL' and matching CLIENT_CODE.
            sb.Append("LEFT OUTER JOIN IL_DOC_CLIENT_T IDCT ON DH.ORG_ID=idct.ORG_ID and DH.BRANCH_ID=idct.BRANCH_ID and DH.MAIN_PRODUCT_CODE=idct.MAIN_PRODUCT_CODE and DH.SUB_PRODUCT_CODE=idct.SUB_PRODUCT_CODE and DH.TAKAFUL_TYPE=idct.TAKAFUL_TYPE and DH.DOCUMENT_TYPE=idct.DOCUMENT_TYPE and DH.RECORD_TYPE=idct.RECORD_TYPE and DH.DOCUMENT_YEAR=idct.DOCUMENT_YEAR and DH.ISSUE_COUNT=idct.ISSUE_COUNT and DH.ENDORSEMENT_NO=idct.ENDORSEMENT_NO and DH.APPLICATION_ID=idct.APPLICATION_ID and DH.DOCUMENT_NO=idct.DOCUMENT_NO AND DH.CLIENT_CODE=idct.CLIENT_CODE AND IDCT.ENTRY_TYPE = 'CL' ");
            // IDCTs selects the payer: the 'CL' entry when PAYER_SAME_TAG is 'Y' or null, else the
            // 'PY' entry.
            sb.Append("LEFT OUTER JOIN IL_DOC_CLIENT_T IDCTs ON DH.ORG_ID=idcts.ORG_ID and DH.BRANCH_ID=idcts.BRANCH_ID and DH.MAIN_PRODUCT_CODE=idcts.MAIN_PRODUCT_CODE and DH.SUB_PRODUCT_CODE=idcts.SUB_PRODUCT_CODE and DH.TAKAFUL_TYPE=idcts.TAKAFUL_TYPE and DH.DOCUMENT_TYPE=idcts.DOCUMENT_TYPE and DH.RECORD_TYPE=idcts.RECORD_TYPE and DH.DOCUMENT_YEAR=idcts.DOCUMENT_YEAR and DH.ISSUE_COUNT=idcts.ISSUE_COUNT and DH.ENDORSEMENT_NO=idcts.ENDORSEMENT_NO and DH.APPLICATION_ID=idcts.APPLICATION_ID and DH.DOCUMENT_NO=idcts.DOCUMENT_NO AND IDCTs.ENTRY_TYPE = CASE WHEN nvl(DH.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END ");
            sb.Append("LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON idcts.ORG_ID = pers_info.ORG_ID AND idcts.BRANCH_ID = pers_info.BRANCH_ID AND idcts.MAIN_PRODUCT_CODE = pers_info.MAIN_PRODUCT_CODE AND idcts.SUB_PRODUCT_CODE = pers_info.SUB_PRODUCT_CODE AND idcts.TAKAFUL_TYPE = pers_info.TAKAFUL_TYPE AND idcts.DOCUMENT_TYPE = pers_info.DOCUMENT_TYPE AND idcts.RECORD_TYPE = pers_info.RECORD_TYPE AND idcts.DOCUMENT_YEAR = pers_info.DOCUMENT_YEAR AND idcts.ISSUE_COUNT = pers_info.ISSUE_COUNT AND idcts.ENDORSEMENT_NO = pers_info.ENDORSEMENT_NO AND idcts.APPLICATION_ID = pers_info.APPLICATION_ID AND idcts.DOCUMENT_NO = pers_info.DOCUMENT_NO AND idcts.CLIENT_CODE = pers_info.CLIENT_CODE ");
            sb.Append("LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_infos ON IDCT.ORG_ID = pers_infos.ORG_ID AND IDCT.BRANCH_ID = pers_infos.BRANCH_ID AND IDCT.MAIN_PRODUCT_CODE = pers_infos.MAIN_PRODUCT_CODE AND IDCT.SUB_PRODUCT_CODE = pers_infos.SUB_PRODUCT_CODE AND IDCT.TAKAFUL_TYPE = pers_infos.TAKAFUL_TYPE AND IDCT.DOCUMENT_TYPE = pers_infos.DOCUMENT_TYPE AND IDCT.RECORD_TYPE = pers_infos.RECORD_TYPE AND IDCT.DOCUMENT_YEAR = pers_infos.DOCUMENT_YEAR AND IDCT.ISSUE_COUNT = pers_infos.ISSUE_COUNT AND IDCT.ENDORSEMENT_NO = pers_infos.ENDORSEMENT_NO AND IDCT.APPLICATION_ID = pers_infos.APPLICATION_ID AND IDCT.DOCUMENT_NO = pers_infos.DOCUMENT_NO AND IDCT.CLIENT_CODE = pers_infos.CLIENT_CODE ");
            sb.Append("LEFT OUTER JOIN AM_CHANNEL_MODEL_T MOD ON (DH.ORG_ID = MOD.ORG_ID AND DH.CHANNEL_ID = MOD.CHANNEL_ID AND DH.MODEL_ID = MOD.MODEL_ID) ");
            sb.Append("LEFT OUTER JOIN AM_PARTNER_T amt ON (DH.ORG_ID = amt.ORG_ID AND DH.partner_id = amt.partner_id) ");
            sb.Append("LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (DH.ORG_ID = apbt.ORG_ID AND DH.partner_id = apbt.partner_id AND DH.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID) ");
            // Group, region and area are reached through the partner branch, so a document without
            // a matching branch leaves all three null.
            sb.Append("LEFT OUTER JOIN AM_PARTNER_GROUP_T APGT ON (apbt.ORG_ID = APGT.ORG_ID AND apbt.PARTNER_ID = APGT.PARTNER_ID AND apbt.GROUP_ID = APGT.PARTNER_GROUP_ID) ");
            sb.Append("LEFT OUTER JOIN AM_PARTNER_REGION_T APRT ON (apbt.ORG_ID = APRT.ORG_ID AND apbt.PARTNER_ID = APRT.PARTNER_ID AND apbt.GROUP_ID = APRT.PARTNER_GROUP_ID AND apbt.REGION_ID = APRT.PARTNER_REGION_ID) ");
            sb.Append("LEFT OUTER JOIN AM_PARTNER_AREA_T APAT ON (apbt.ORG_ID = APAT.ORG_ID AND apbt.PARTNER_ID = APAT.PARTNER_ID AND apbt.GROUP_ID = APAT.PARTNER_GROUP_ID AND apbt.REGION_ID = APAT.PARTNER_REGION_ID AND apbt.AREA_ID = APAT.PARTNER_AREA_ID) ");
            // Attaching the CTE per document lets the next join pick exactly the earliest
            // outstanding installment as idit.
            sb.Append("LEFT OUTER JOIN min_installment iditm ON (DH.ORG_ID = iditm.ORG_ID AND DH.BRANCH_ID = iditm.BRANCH_ID AND DH.MAIN_PRODUCT_CODE = iditm.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = iditm.SUB_PRODUCT_CODE AND DH.TAKAFUL_TYPE = iditm.TAKAFUL_TYPE AND DH.DOCUMENT_TYPE = iditm.DOCUMENT_TYPE AND DH.RECORD_TYPE = iditm.RECORD_TYPE AND DH.DOCUMENT_YEAR = iditm.DOCUMENT_YEAR AND DH.ISSUE_COUNT = iditm.ISSUE_COUNT AND DH.ENDORSEMENT_NO = iditm.ENDORSEMENT_NO AND DH.APPLICATION_ID = iditm.APPLICATION_ID AND DH.DOCUMENT_NO = iditm.DOCUMENT_NO) ");
            sb.Append("LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T idit ON (iditm.ORG_ID = idit.ORG_ID AND iditm.BRANCH_ID = idit.BRANCH_ID AND iditm.MAIN_PRODUCT_CODE = idit.MAIN_PRODUCT_CODE AND iditm.SUB_PRODUCT_CODE = idit.SUB_PRODUCT_CODE AND iditm.TAKAFUL_TYPE = idit.TAKAFUL_TYPE AND iditm.DOCUMENT_TYPE = idit.DOCUMENT_TYPE AND iditm.RECORD_TYPE = idit.RECORD_TYPE ");
            sb.Append("AND iditm.DOCUMENT_YEAR = idit.DOCUMENT_YEAR AND iditm.ISSUE_COUNT = idit.ISSUE_COUNT AND iditm.ENDORSEMENT_NO = idit.ENDORSEMENT_NO AND iditm.APPLICATION_ID = idit.APPLICATION_ID AND iditm.DOCUMENT_NO = idit.DOCUMENT_NO AND iditm.Installment_no = idit.Installment_no) ");
            // idit1 is the installment just before idit; when a document has no outstanding
            // installment, idit is null and idit1 finds no match.
            sb.Append("LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T idit1 ON (DH.ORG_ID=idit1.ORG_ID and DH.BRANCH_ID=idit1.BRANCH_ID and DH.MAIN_PRODUCT_CODE=idit1.MAIN_PRODUCT_CODE and DH.SUB_PRODUCT_CODE=idit1.SUB_PRODUCT_CODE and DH.TAKAFUL_TYPE=idit1.TAKAFUL_TYPE and DH.DOCUMENT_TYPE=idit1.DOCUMENT_TYPE and DH.RECORD_TYPE=idit1.RECORD_TYPE ");
            sb.Append("and DH.DOCUMENT_YEAR=idit1.DOCUMENT_YEAR and DH.ISSUE_COUNT=idit1.ISSUE_COUNT and DH.ENDORSEMENT_NO=idit1.ENDORSEMENT_NO and DH.APPLICATION_ID=idit1.APPLICATION_ID and DH.DOCUMENT_NO=idit1.DOCUMENT_NO AND idit1.Installment_no=idit.Installment_no -1 ) ");
            sb.Append("LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON (DH.org_id = IDST.ORG_ID AND DH.UNDWT_DECISION = IDST.DECISION_CODE) ");
            sb.Append("LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (DH.ORG_ID = dss.ORG_ID AND DH.undwt_status = dss.STATUS_CODE) ");
            sb.Append("LEFT OUTER JOIN am_agent_t ch ON (DH.ORG_ID = ch.ORG_ID AND DH.AGENT_ID = ch.AGENT_ID) ");
            // AMT5 is any partner of the organisation with IS_PARTNER = 0. Its branch is matched
            // through the banca branch's AGENCY_BRANCH_ID, and that branch's region becomes
            // pillarregion.
            sb.Append("LEFT OUTER JOIN AM_PARTNER_T AMT5 ON (DH.ORG_ID = amt5.ORG_ID AND AMT5.IS_PARTNER = 0) ");
            sb.Append("LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt5 ON (amt5.ORG_ID = apbt5.ORG_ID AND amt5.partner_id = apbt5.partner_id AND APBT5.PARTNER_BRANCH_ID = APBT.AGENCY_BRANCH_ID) ");
            sb.Append("LEFT OUTER JOIN AM_PARTNER_REGION_T APRT5 ON (apbt5.ORG_ID = APRT5.ORG_ID AND apbt5.PARTNER_ID = APRT5.PARTNER_ID AND apbt5.GROUP_ID = APRT5.PARTNER_GROUP_ID AND apbt5.REGION_ID = APRT5.PARTNER_REGION_ID) ");
            // BETWEEN includes both ends, and truncation drops the time part, so documents dated
            // on the last day of the window are kept.
            sb.Append("WHERE DH.ORG_ID=" + ToDailyBancaSqlLiteral(model.OrgId) + " AND nvl(trunc(DH.ISSUE_DATE), TRUNC(DH.LOCK_DATE)) BETWEEN TO_DATE('" + dateFrom + "', 'DD-MM-YYYY') AND TO_DATE('" + dateTo + "', 'DD-MM-YYYY') ");
            // Every non-aggregated column used in the select list is listed here because of the
            // SUM on idit; a column added to the select list must also be added here or Oracle
            // rejects the query.
            sb.Append("GROUP BY DH.BANK_REPRESENTATIVE_CODE, DH.BANK_REPRESENTATIVE_NAME, DH.APPROVED_DATE, APRT5.PARTNER_REGION_NAME, idit1.TOTAL_CONTRIBUTION_MODAL, DH.GENDER1, pers_info.AGE, DH.LOCK_TAG, DH.MODEL_ID, DH.CHANNEL_ID, DH.PARTNER_ID, dh.agent_id, DH.ORG_ID, DH.AGENT_ID, DH.CHANNEL_ID, DH.PARTNER_ID, DH.MODEL_ID, DH.AGENT_ID, dh.MODEL_ID, dh.CHANNEL_ID, dh.NET_CONTRIBUTION, APBT.BRANCH_MANUAL_CODE, CH.AGENT_CODE, CH.first_name, CH.middle_name, CH.last_name, DH.CONSIGNMENT_NO, DH.SUBMIT_TAG, DH.CONTRIBUTION_INDEX, DH.BASIC_CONTRIBUTION, DH.LOCK_DATE, DH.FIRST_SUBMISSION_DATE, DH.DOC_RECEIVE_DATE, DH.RECEIVE_ACK_DATE, dss.STATUS_CODE, DH.ORG_ID, DH.master_ref_no, amt.PARTNER_NAME, DH.ISSUE_DATE, idit.INSTALLMENT_NO, idit.BASIC_CONTRIBUTION_MODAL, idit.POST_DATE, idit.DUE_DATE, DH.INITIAL_TOPUP, DH.SUM_COVERED, DH.TOPUP_AMOUNT, DH.CREATION_DATE, DH.DOB1, DH.TOTAL_CONTRIBUTION_MODAL, DH.BASIC_CONTRIBUTION_MODAL, DH.PAYMENT_MODE, DH.PAYMENT_TERM, DH.POLICY_TERM, DH.CNIC_NO, DH.COMM_DATE, DH.CANCEL_DATE, DH.ADVANCE_AMOUNT, DH.DOC_RECEIVE_DATE, DH.DOC_DISPATCH_DATE, DH.COVER_MULTIPLE, DH.CONSIGNMENT_NO, DH.NEXT_DUE_DATE, DH.SUM_COVERED_MODAL, GSPST.DESCRIPTION, pers_infos.CNIC_NO, pers_info.first_name, pers_info.middle_name, pers_infos.FATHER_NAME, pers_info.last_name, APBT.PARTNER_ID, APBT.PARTNER_BRANCH_NAME, APGT.GROUP_NAME, APRT.PARTNER_REGION_NAME, APAT.PARTNER_AREA_NAME, IDST.DECISION_DESC, dss.STATUS_DESC, DH.BRANCH_ID, DH.MAIN_PRODUCT_CODE, DH.SUB_PRODUCT_CODE, DH.TAKAFUL_TYPE, DH.DOCUMENT_TYPE, DH.RECORD_TYPE, DH.DOCUMENT_YEAR, DH.ISSUE_COUNT, DH.ENDORSEMENT_NO, DH.APPLICATION_ID, DH.DOCUMENT_NO, idit1.POST_DATE, idit1.INSTALLMENT_NO, idit.DUE_DATE ");
            sb.Append("ORDER BY DH.master_ref_no");
            // The DataTable from the shared DB helper is returned as-is, with column names taken
            // from the SQL aliases.
            var query = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sb.ToString());
            return query;
        }

        /// <summary>
        /// Wraps any value in single quotes and doubles embedded quotes, for example 12 becomes
        /// '12' and ab'c becomes 'ab''c'. A null value converts to an empty string, giving ''.
        /// </summary>
        private static string ToDailyBancaSqlLiteral(object value)
        {
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }
    }
}
