/*
 * Reverses an insured item's earlier cover for a refund and builds a new item's cover for an
 * addition, on an Oracle command that all the queries and updates share. The refund path sums the
 * item's contributions and sum assured per benefit from earlier endorsements, divides the sum
 * assured into retention and quota-share parts, and writes them as negatives. It writes them into
 * the refund document model_D. The addition path works out the sum assured, free cover limit and
 * age for each benefit, then inserts the benefit rows and updates rates. Both paths end by
 * recomputing item contributions and creating benefit installments, so those calls must follow the
 * value writes.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        /// <summary>
        /// Builds the negative refund rows for one item in model_D from what earlier endorsements
        /// of model hold for that item. PolicyItemTag decides whether installments start at the
        /// commencement date or follow the item's own period.
        /// </summary>
        public void CalculateRefundValuesForItem(String ItemNo, DateTime ItemEffectiveDate, String PolicyItemTag,
        DocumentHeaderModel model, DocumentHeaderModel model_D, DocumentHeaderModel CurrentRecordDocObj, BenefitDataModel[] DocBenefits, OracleCommand command)
        {
            DateTime expiryDate = model.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;
            // Days remaining are counted inclusively; for example, an item effective 01/07 against
            // a 31/12 expiry gives 183 + 1 = 184 days.
            double totDays = (expiryDate - ItemEffectiveDate).TotalDays + 1;
            // Parsing to int normalises the item number, so "007" is matched as '7'; text that is
            // not a number throws here.
            string itemNoText = Convert.ToInt32(ItemNo).ToString(CultureInfo.InvariantCulture);
            string CommWhereCond = " AND ITEM_NO ='" + itemNoText + "' ";

            string approvedSa = "";
            double proratedSa = 0;

            var benefitCode = "";
            double grossContribution = 0;
            double netContribution = 0;
            double retSa = 0;
            double qshareSa = 0;
            double sharesAmt = 0;
            double Limit = 0;

            // Overwrites the unaliased filter above with one bound to the items alias i, which
            // every subquery below uses.
            CommWhereCond = " AND i.ITEM_NO ='" + itemNoText + "' ";
            var selectSql = new StringBuilder("SELECT BENEFIT_CODE ");

            // Credit shield contributions are taken whole, because their rows are limited to open
            // months further down rather than prorated by days.
            if (model.IsCreditSheildProduct)
            {
                selectSql.Append(" ,ROUND (SUM (gross_contribution ),4) GROSS_CONTRIBUTION ");
                selectSql.Append(" ,ROUND (SUM (net_contribution ),4) NET_CONTRIBUTION ");
            }
            else
            {
                // Scales each earlier row by min(remaining days, that row's total days) / total
                // days. A row with total_days 365 and gross 730, against 184 remaining days, gives
                // 730 * 184 / 365 = 368, and the factor never exceeds 1.
                selectSql.Append(", ROUND (SUM (gross_contribution * case when ").Append(totDays)
                    .Append(" > total_days then total_days else ").Append(totDays)
                    .Append(" end / total_days),4) GROSS_CONTRIBUTION ");

                selectSql.Append(", ROUND (SUM (net_contribution * case when ").Append(totDays)
                    .Append(" > total_days then total_days else ").Append(totDays)
                    .Append(" end / total_days),4) NET_CONTRIBUTION ");
            }

            // The inner query's total_days is the row's own inclusive span from its effective date
            // to its header's expiry, which is the divisor used above.
            selectSql.Append("FROM (SELECT ib.benefit_code ,TRUNC(h.gdh_expiry_date) - i.effective_date +1 total_days, ib.gross_contribution, ib.net_contribution ")
            .Append(" FROM GLAS_DOC_INSURED_BENEFIT_T ib ")
            .Append(" INNER JOIN GLAS_DOC_INSURED_ITEMS_T i ")
            .Append(" ON(i.ORG_ID = IB.ORG_ID AND i.BRANCH_ID = IB.BRANCH_ID AND i.PRODUCT_CODE = IB.PRODUCT_CODE ")
            .Append(" AND i.SUB_PRODUCT_CODE = IB.SUB_PRODUCT_CODE AND i.TAKAFUL_TYPE = IB.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = IB.DOCUMENT_TYPE  ")
            .Append(" AND i.DOCUMENT_NO = IB.DOCUMENT_NO AND i.RECORD_TYPE = IB.RECORD_TYPE AND i.DOCUMENT_YEAR = IB.DOCUMENT_YEAR")
            .Append(" AND i.ENDORSEMENT_NO = IB.ENDORSEMENT_NO ")
            .Append(" AND i.ISSUE_COUNT = IB.ISSUE_COUNT AND i.APPLICATION_ID = IB.APPLICATION_ID AND i.ITEM_NO = IB.ITEM_NO) ")
            .Append(" INNER JOIN tk_doc_header_t h ")
            .Append(" ON(i.ORG_ID = h.ORG_ID AND i.BRANCH_ID = h.BRANCH_ID AND i.PRODUCT_CODE = h.PRODUCT_CODE AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND ")
            .Append(" i.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND i.DOCUMENT_NO = h.DOCUMENT_NO AND i.RECORD_TYPE = h.RECORD_TYPE ")
            .Append(" AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND i.ISSUE_COUNT = h.ISSUE_COUNT AND i.APPLICATION_ID = h.APPLICATION_ID) ");
            // The month join and the month filter below must be added together, because the filter
            // refers to the m alias.
            if (model.IsCreditSheildProduct)
            {
                selectSql.Append(" INNER JOIN TK_DOC_HEADER_MONTH_T M ")
                .Append(" ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND ")
                .Append(" m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE ")
                .Append(" AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID) ");
            }

            // Only endorsements before the current one count, and underwriting and ALT_NF
            // alterations are left out of the benefit table here. The underwriting ones come from
            // the second branch instead.
            selectSql.Append(model.GetWhereCondWihoutEndorsementWithAlias("i"))
            .Append(" AND NVL(ALTERATION_TYPE, '-') NOT IN ( 'ALT_UNDWT',  'ALT_NF' ) AND i.ENDORSEMENT_NO <  ")
            .Append(model.EndorsementNo).Append(CommWhereCond);

            if (model.IsCreditSheildProduct)
            {
                // Keeps only open months whose ids also appear as open under the current
                // document's own month condition.
                selectSql.Append(" and m.status='O' and m.month_id in ( select ii.month_id from TK_DOC_HEADER_MONTH_T ii ")
                .Append(model.GetWhereCondWithAlias("ii", false)).Append(" and ii.status='O' ) ");
            }

            // UNION ALL rather than UNION keeps rows with equal values, which would otherwise be
            // merged before summing.
            selectSql.Append(" UNION ALL ");

            // Underwriting-alteration rows come from a separate table whose contribution columns
            // are named total_gross_contribution and total_net_contribution. They take the places
            // of gross and net in the union.
            selectSql.Append(" SELECT  i.benefit_code , TRUNC(h.gdh_expiry_date) - i.effective_date + 1 total_days, i.total_gross_contribution ,i.total_net_contribution ")
            .Append(" FROM    GLAS_DOC_INSURED_benefit_uw_T i ")
            .Append(" INNER JOIN tk_doc_header_t h ")
            .Append(" ON(i.ORG_ID = h.ORG_ID AND i.BRANCH_ID = h.BRANCH_ID AND i.PRODUCT_CODE = h.PRODUCT_CODE AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE ")
            .Append(" AND i.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND i.DOCUMENT_NO = h.DOCUMENT_NO AND i.RECORD_TYPE = h.RECORD_TYPE ")
            .Append(" AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND i.ISSUE_COUNT = h.ISSUE_COUNT AND i.APPLICATION_ID = h.APPLICATION_ID) ");
            if (model.IsCreditSheildProduct)
            {
                selectSql.Append(" INNER JOIN TK_DOC_HEADER_MONTH_T M ")
                .Append(" ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND ")
                .Append(" m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE ")
                .Append(" AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID) ");
            }

            selectSql.Append(model.GetWhereCondWihoutEndorsementWithAlias("i"))
            .Append(" AND NVL(ALTERATION_TYPE, '-') = 'ALT_UNDWT' ")
            .Append(" AND i.ENDORSEMENT_NO < ").Append(model.EndorsementNo).Append(CommWhereCond);
            if (model.IsCreditSheildProduct)
            {
                selectSql.Append(" and m.status='O' and m.month_id in ( select ii.month_id from TK_DOC_HEADER_MONTH_T ii ")
                .Append(model.GetWhereCondWithAlias("ii", false)).Append(" and ii.status='O' ) ");
            }
            // The outer query groups the union by benefit, so each result row gives one benefit's
            // summed contributions.
            selectSql.Append(" ) a  group by benefit_code");

            DataTable dt = DB.ExecuteQuery(selectSql.ToString(), command);

            foreach (DataRow dr in dt.Rows)
            {
                if (dr["BENEFIT_CODE"] != DBNull.Value)
                    benefitCode = dr["BENEFIT_CODE"].ToString();

                if (dr["GROSS_CONTRIBUTION"] != DBNull.Value)
                    grossContribution = Convert.ToDouble(dr["GROSS_CONTRIBUTION"].ToString());

                if (dr["NET_CONTRIBUTION"] != DBNull.Value)
                    netContribution = Convert.ToDouble(dr["NET_CONTRIBUTION"].ToString());

                // Quota share rate, quota share limit and company retention are taken from the
                // document's benefit definition, not from the database rows.
                var matchedBenefit = GetMatchedDocBenefit(DocBenefits, benefitCode);
                var qsRate = matchedBenefit.QUOTA_SHARE;
                var quotaShareLimit = matchedBenefit.QUOTA_SHARE_LIMIT;
                var retentionSumAssured = matchedBenefit.COMPANY_RETENTION;

                // Second query per benefit, which sums the sum assured the same benefit carried on
                // earlier endorsements of this item.
                var sql = new StringBuilder("SELECT ROUND (SUM (sum_assured ),2) APPROVED_SA ");
                sql.Append("FROM (SELECT SUM(i.sum_assured) sum_assured ")
                .Append(" FROM GLAS_DOC_INSURED_BENEFIT_T i ")
                .Append(" INNER JOIN tk_doc_header_t h ")
                .Append(" ON(i.ORG_ID = h.ORG_ID AND i.BRANCH_ID = h.BRANCH_ID AND i.PRODUCT_CODE = h.PRODUCT_CODE AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND ")
                .Append(" i.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND i.DOCUMENT_NO = h.DOCUMENT_NO AND i.RECORD_TYPE = h.RECORD_TYPE ")
                .Append(" AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND i.ISSUE_COUNT = h.ISSUE_COUNT AND i.APPLICATION_ID = h.APPLICATION_ID) ");
                if (model.IsCreditSheildProduct)
                {
                    sql.Append(" INNER JOIN TK_DOC_HEADER_MONTH_T M ")
                    .Append(" ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND ")
                    .Append(" m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE ")
                    .Append(" AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID) ");
                }

                // The CASE drops headers of record type P, and headers of record type O whose
                // alteration type is FINANCIAL. Record type is left out of the base condition so
                // that these rules can choose it.
                sql.Append(model.GetWhereCondWihoutRecordTypeAndEndorsementWithAlias("i"))
                .Append(" AND 'Y'=  CASE WHEN H. RECORD_TYPE IN ('P') THEN 'N' WHEN NVL (h.ALTERATION_TYPE, '-') ='FINANCIAL' AND H. RECORD_TYPE IN ('O') THEN 'N' ELSE 'Y' END ")
                .Append(" AND NVL(ALTERATION_TYPE, '-') NOT IN ( 'ALT_UNDWT',  'ALT_NF' ) and i.benefit_code = ").Append(benefitCode)
                .Append(" AND i.ENDORSEMENT_NO <  ").Append(model.EndorsementNo).Append(CommWhereCond);
                if (model.IsCreditSheildProduct)
                {
                    sql.Append(" and m.status='O' and m.month_id in ( select ii.month_id from TK_DOC_HEADER_MONTH_T ii ")
                    .Append(model.GetWhereCondWithAlias("ii", false)).Append(" and ii.status='O' ) ");
                }

                sql.Append(" UNION ALL ");

                // Underwriting-alteration sum assured is added from the separate table under the
                // same endorsement and item limits.
                sql.Append(" SELECT  SUM(i.sum_assured) sum_assured ")
                .Append(" FROM    GLAS_DOC_INSURED_benefit_uw_T i ")
                .Append(" INNER JOIN tk_doc_header_t h ")
                .Append(" ON(i.ORG_ID = h.ORG_ID AND i.BRANCH_ID = h.BRANCH_ID AND i.PRODUCT_CODE = h.PRODUCT_CODE AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE ")
                .Append(" AND i.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND i.DOCUMENT_NO = h.DOCUMENT_NO AND i.RECORD_TYPE = h.RECORD_TYPE ")
                .Append(" AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND i.ISSUE_COUNT = h.ISSUE_COUNT AND i.APPLICATION_ID = h.APPLICATION_ID) ");
                if (model.IsCreditSheildProduct)
                {
                    sql.Append(" INNER JOIN TK_DOC_HEADER_MONTH_T M ")
                    .Append(" ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND ")
                    .Append(" m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE ")
                    .Append(" AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID) ");
                }

                sql.Append(model.GetWhereCondWihoutEndorsementWithAlias("i"))
                .Append(" AND NVL(ALTERATION_TYPE, '-') = 'ALT_UNDWT' and i.benefit_code = ").Append(benefitCode).Append(" ")
                .Append(" AND i.ENDORSEMENT_NO < ").Append(model.EndorsementNo).Append(CommWhereCond);
                if (model.IsCreditSheildProduct)
                {
                    sql.Append(" and m.status='O' and m.month_id in ( select ii.month_id from TK_DOC_HEADER_MONTH_T ii ")
                    .Append(model.GetWhereCondWithAlias("ii", false)).Append(" and ii.status='O' ) ");
                }
                sql.Append(" ) a  ");

                DataTable dt1 = DB.ExecuteQuery(sql.ToString(), command);
                // Defaults to zero when the query returns no row or a null sum, so the split below
                // gives zeros and not an error.
                approvedSa = "0";

                if (dt1.Rows.Count > 0)
                {
                    DataRow amt = dt1.Rows[0];

                    if (amt["APPROVED_SA"] != DBNull.Value)
                        approvedSa = amt["APPROVED_SA"].ToString();
                }
                proratedSa = Convert.ToDouble(approvedSa);

                // The quota share limit is the rate's share of the sum assured, unless the benefit
                // defines a limit of zero or more, which then replaces it.
                Limit = RoundingExtensions.Round((qsRate * proratedSa) / 100, 4);
                Limit = (quotaShareLimit >= 0 ? quotaShareLimit : Limit);
                // Example: sum assured 1,000,000, rate 60, retention 300,000 and no fixed limit.
                // Retention becomes min(400,000, 300,000) = 300,000, and quota share becomes
                // min(700,000, 600,000) = 600,000.
                retSa = RoundingExtensions.Round(((100 - qsRate) * proratedSa) / 100, 4);
                retSa = (retSa > retentionSumAssured ? retentionSumAssured : retSa);
                // Quota share takes what retention leaves but is capped at the limit, so retention
                // plus quota share can be less than the sum assured.
                qshareSa = proratedSa - retSa;
                qshareSa = (qshareSa > Limit ? Limit : qshareSa);
                sharesAmt = 0;
                // Net contribution is shared in proportion to sum assured; continuing the example,
                // 5,000 net gives 1,500 retention and 3,000 quota share. A zero sum assured skips
                // the division and leaves both at zero.
                if (proratedSa != 0)
                    sharesAmt = RoundingExtensions.Round((netContribution * retSa) / proratedSa, 4);
                var qsAmt = 0d;
                if (proratedSa != 0)
                    qsAmt = RoundingExtensions.Round((netContribution * qshareSa) / proratedSa, 4);

                // Computed amounts are written as negatives, while the rate columns are multiplied
                // by -1 in place, so their sign depends on what the row already stores.
                var sql1 = new StringBuilder("Update GLAS_DOC_INSURED_BENEFIT_T")
                .Append(" Set ")
                .Append("  SUM_ASSURED =  ").Append(approvedSa).Append(" *-1  ")
                .Append(", GROSS_RATE = GROSS_RATE *-1")
                .Append(", GR_AS_PER_BSA = GR_AS_PER_BSA *-1")
                .Append(", GROSS_CONTRIBUTION = ").Append(grossContribution).Append(" *-1")
                .Append(", NET_RATE = NET_RATE*-1")
                .Append(", NET_CONTRIBUTION = ").Append(netContribution).Append(" *-1")
                .Append(", RETENTION_SA = ").Append(retSa).Append(" *-1")
                .Append(", RETENTION_CONTRIBUTION = ").Append(sharesAmt).Append(" *-1")
                .Append(", QUOTA_SHARE_SA = ").Append(qshareSa).Append(" *-1")
                .Append(", QUOTA_SHARE_CONTRIBUTION = ").Append(qsAmt).Append(" *-1")
                .Append(model_D.GetWhereCond)
                .Append(" ANd ITEM_NO='").Append(itemNoText).Append("' ")
                .Append(" ANd benefit_code='" + benefitCode + "' ");

                DB.ExecuteDML(sql1.ToString(), command);
            }

            // abs() * -1 makes the item totals negative whatever sign they stored, and the item's
            // effective date is set to the refund effective date.
            var sql2 = new StringBuilder("Update GLAS_DOC_INSURED_ITEMS_T")
            .Append(" Set ")
            .Append("  SUM_INSURED = abs(SUM_INSURED ) *-1")
            .Append(", APPROVED_SA = abs(APPROVED_SA) *-1")
            .Append(", APPROVED_UW_SA = abs(APPROVED_UW_SA) *-1")
            .Append(", FCL = abs(FCL) *-1")
            .Append(", effective_date = to_date('" + ItemEffectiveDate.ToString("dd/MM/yyyy") + "','dd/MM/yyyy') ")
            .Append(model_D.GetWhereCond)
            .Append(" ANd ITEM_NO='").Append(itemNoText).Append("' ");

            DB.ExecuteDML(sql2.ToString(), command);

            #region Update Calculation Upto Benefit installment

            String refund_where_cond = " AND ITEM_NO ='" + itemNoText + "' ";

            DateTime CommDate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;

            //Update Installment Data for Refund Policy Item
            UpdateItemsContribution(model_D, refund_where_cond, command);
            // Gross contribution is read only after the item contributions have been updated, so
            // that the installments are based on the refunded amounts.
            double grossRefundContribution = GetGrossContribution(model_D, command);
            // Installments are created for every benefit in DocBenefits, not just for the benefit
            // codes returned by the refund query.
            foreach (BenefitDataModel doc in DocBenefits)
            {
                // Policy items spread the refund gross contribution from the commencement date;
                // other items get installments over the period from their own effective date.
                if (PolicyItemTag == "Y")
                {
                    //save installment data
                    CreateItemBenefitInstallments(model_D, Convert.ToInt32(ItemNo), doc.BENEFIT_CODE, grossRefundContribution, 0, CommDate, command);
                }
                else
                {
                    //save installment data based on Period
                    CreateBenefitInstallmentsforAdditionItems(model_D, Convert.ToInt32(ItemNo), doc.BENEFIT_CODE, ItemEffectiveDate, command);
                }
            }

            #endregion
        }

        /// <summary>
        /// Builds the benefits, sum assured and installments for one added item in NewDocObj_A from
        /// a source row. The row must provide the date, item, tag and branch columns read below.
        /// </summary>
        public void CalculateAdditionValuesForItem(DocumentHeaderModel model, DocumentHeaderModel NewDocObj_A, BenefitDataModel[] DocBenefits, DataRow row, OracleCommand command)
        {
            DateTime DOB = row["DATE_OF_BIRTH"].ToString().ToDateTime("dd/MM/yyyy").Value;
            // Both dates must be in dd/MM/yyyy form; a value that does not parse makes .Value
            // throw.
            DateTime Eff_Date = row["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;

            int item_No = Convert.ToInt32(row["ITEM_NO"].ToString());
            string policy_item_tag = row["POLICY_ITEM"].ToString();
            string uw_mandatory_tag = row["UW_MANDATORY"].ToString();
            string where_cond = NewDocObj_A.GetWhereCond;

            double totSA = 0;
            double sumAssured = 0;
            double fclLimit = 0;
            double age = 0;

            List<string> header_where_cols = DocHeaderUtility.GetPKCols();
            header_where_cols.Add("CREATED_BY");
            header_where_cols.Add("CREATION_DATE");

            List<string> edit_benefits = new List<string>();

            // Age comes from the current record of this item under the document's original
            // condition, not from the date of birth in the row.
            age = GetItemAgeFromCurrentRecord(item_No.ToString() ?? "", NewDocObj_A.GetOriginalWhereCond);
            foreach (BenefitDataModel doc in DocBenefits)
            {
                // The basic benefit sets the sum assured and free cover limit that the later
                // benefits use. It must therefore come before them in DocBenefits, or they are
                // calculated on zero.
                if (doc.IsBasic)
                {
                    totSA = CalculateSumAssured(model, doc, row, 0, command);
                    fclLimit = doc.FREE_COVER_LIMIT;
                    sumAssured = totSA;
                    // An age outside the benefit's range, or a mandatory underwriting flag,
                    // removes free cover and passes zero as the base to later benefits. The item
                    // is still updated with the full calculated total.
                    if ((age > doc.AGE_TO || age < doc.AGE_FROM) || uw_mandatory_tag == "Y")
                    {
                        fclLimit = 0;
                        sumAssured = 0;
                    }
                    // The age is turned into text and parsed as an int, so it must be a whole
                    // number at this point.
                    UpdateItem(NewDocObj_A, where_cond, totSA, item_No, command, doc.AGE_TO, doc.AGE_FROM, int.Parse(age.ToString()), fclLimit);
                }
                else
                {
                    // Rider benefits are calculated on the basic benefit's sum assured after the
                    // age and underwriting checks.
                    totSA = CalculateSumAssured(model, doc, row, sumAssured, command);
                }
                String item_branch_id = row["ITEM_BRANCH_ID"].ToString();
                // Every benefit is inserted with its own total but with the free cover limit and
                // base sum assured set by the basic benefit.
                InsertItemBenefit(item_No, doc, totSA, doc.NET_RATE, NewDocObj_A, command, item_branch_id, age, fclLimit, edit_benefits, sumAssured, Eff_Date);
            }

            double expenseMarginLoading = GetExpenseMarginLoading(model, command);
            double riderAmt = 0;

            // Net rates are updated for every benefit with no rider amount and the expense margin
            // loading. The free cover limit passed is the one held after the loop.
            UpdateNetRateOnBenefit(NewDocObj_A, command, DocBenefits, riderAmt, expenseMarginLoading, fclLimit);
            String where_cond1 = " ";
            // A blank extra condition means the contribution update is not limited to this item
            // number, unlike the refund path.
            UpdateItemsContribution(NewDocObj_A, where_cond1, command);
            double grossContribution = GetGrossContribution(NewDocObj_A, command);
            // Both installment branches start from the item's effective date here, whereas the
            // refund path starts policy items from the commencement date.
            foreach (BenefitDataModel doc in DocBenefits)
            {
                if (policy_item_tag == "Y")
                {
                    //save installment data
                    CreateItemBenefitInstallments(NewDocObj_A, Convert.ToInt32(item_No), doc.BENEFIT_CODE, grossContribution, 0, Eff_Date, command);
                }
                else
                {
                    //save installment data based on Period
                    CreateBenefitInstallmentsforAdditionItems(NewDocObj_A, Convert.ToInt32(item_No), doc.BENEFIT_CODE, Eff_Date, command);
                }
            }
        }
    }
}
