/*
 * Computes a member's sum assured for one benefit, and turns a deleted member's benefit and item
 * rows on an alteration document into negative refund records. CalculateSumAssured picks one of
 * seven bases from SUM_INSURED_BASIS; the slab and category bases hand off to lookups that use the
 * caller's OracleCommand. CalculateRefundValuesForDeletedItem copies the item's benefit rows
 * first. It then sums each benefit's contributions and approved sum assured from earlier
 * endorsements, splits the sum into retention and quota-share parts, and writes all amounts back
 * as negatives. Finally it forces the item's insured amounts negative. GetPlaceHolders maps header
 * fields to fixed keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    
    public partial class InsuredCalculationService
    {
        /// <summary>
        /// Returns the sum assured for one insured row under one benefit. BasicSA is the basic
        /// benefit's amount and is used by bases 4 to 7. Any SUM_INSURED_BASIS value other than "1"
        /// to "7" leaves the result at 0. Basis "6" also gives 0 when BasicSA is 0.
        /// </summary>
        public double CalculateSumAssured(DocumentHeaderModel DocHeader, BenefitDataModel model, DataRow ItemRow, double BasicSA, OracleCommand command)
        {
            double SumAssured = 0;
            double ItemSalary = Convert.ToDouble(ItemRow["SALARY"].ToString());
            if (model.SUM_INSURED_BASIS == "1")
            {
                double SalaryFactor = model.SALARY_FACTOR;
                // Example: salary 10000 with factor 2.5 gives 25000. If SA_FROM were 30000, the
                // result is raised to 30000.
                SumAssured = ItemSalary * SalaryFactor;
                // A bound of 0 disables that side of the clamp. The lower bound is tested first,
                // so the upper bound is only checked when the value is not below SA_FROM.
                if (model.SA_FROM != 0 && SumAssured < model.SA_FROM)
                {
                    SumAssured = model.SA_FROM;
                }
                else if (model.SA_TO != 0 && SumAssured > model.SA_TO)
                {
                    SumAssured = model.SA_TO;
                }
            }
            else if (model.SUM_INSURED_BASIS == "2")
            {
                SumAssured = model.FLAT_AMOUNT;
            }
            else if (model.SUM_INSURED_BASIS == "3")
            {
                // Takes the amount stored on the row as is, so a DBNull SUM_INSURED throws here
                // just as a null salary does.
                SumAssured = Convert.ToDouble(ItemRow["SUM_INSURED"].ToString());
            }
            else if (model.SUM_INSURED_BASIS == "4")
            {
                SumAssured = GetSAFromSalarySlab(DocHeader, model.BENEFIT_CODE.ToString(), ItemSalary, BasicSA, command);
            }
            else if (model.SUM_INSURED_BASIS == "5")
            {
                string CategoryCode = ItemRow["CATEGORY_CODE"].ToString();
                SumAssured = GetSAFromCategory(model.BENEFIT_CODE.ToString(), ItemSalary, CategoryCode, DocHeader, BasicSA, command);
            }
            else if (model.SUM_INSURED_BASIS == "6" && BasicSA != 0)
            {
                double p = model.PERCENT_OF_BASIC;
                // Percentage of the basic sum assured, rounded to whole units. Example: BasicSA
                // 200000 at 37.5 percent gives 75000. The same SA_FROM/SA_TO clamp as basis "1"
                // then applies.
                SumAssured = RoundingExtensions.Round((BasicSA * p) / 100, 0);
                if (model.SA_FROM != 0 && SumAssured < model.SA_FROM)
                {
                    SumAssured = model.SA_FROM;
                }
                else if (model.SA_TO != 0 && SumAssured > model.SA_TO)
                {
                    SumAssured = model.SA_TO;
                }
            }
            else if (model.SUM_INSURED_BASIS == "7")
            {
                string CategoryCode = ItemRow["CATEGORY_CODE"].ToString();
                SumAssured = GetSAFromCategoryAndSalary(model.BENEFIT_CODE.ToString(), CategoryCode, ItemSalary, DocHeader, BasicSA, command);
            }
            return SumAssured;
        }
        /// <summary>
        /// Builds a key-to-value map of the header's identifying fields. Each key is added once, so
        /// Add cannot hit a duplicate. Values are passed through without checks, so a null header
        /// field becomes a null value.
        /// </summary>
        public Dictionary<string, string> GetPlaceHolders(DocumentHeaderModel model)
        {
            Dictionary<string, string> placeHolder = new Dictionary<string, string>();
            placeHolder.Add("ORG_ID", model.OrgId.ToString());
            placeHolder.Add("BRANCH_ID", model.BranchId.ToString());
            placeHolder.Add("PRODUCT_CODE", model.MainProductCode);
            placeHolder.Add("SUB_PRODUCT_CODE", model.SubProductCode);
            placeHolder.Add("TAKAFUL_TYPE", model.InsuType);
            placeHolder.Add("DOCUMENT_TYPE", model.DocType);
            placeHolder.Add("DOCUMENT_NO", model.DocNo);
            placeHolder.Add("DOCUMENT_YEAR", model.Year);
            placeHolder.Add("ISSUE_COUNT", model.IssueCount);
            placeHolder.Add("ENDORSEMENT_NO", model.EndorsementNo);
            placeHolder.Add("APPLICATION_ID", model.ApplicationId);
            return placeHolder;
        }
        /// <summary>
        /// Reverses a deleted member's benefits on the current alteration document (model).
        /// ItemEffectiveDate is where the refund period starts. Contributions from earlier
        /// endorsements are prorated over the remaining days, except for credit-shield products,
        /// which take full sums. The approved sum assured is re-split into retention and quota
        /// share. Every figure is written back negated on this document's benefit rows, and the
        /// item's amounts are negated at the end. All queries and updates run on the same command.
        /// </summary>
        public void CalculateRefundValuesForDeletedItem(string ItemNo, DateTime ItemEffectiveDate, List<string> IgnoredCols, DocumentHeaderModel model, DocumentHeaderModel AlterationDocOriginalObj, BenefitDataModel[] DocBenefits, OracleCommand command)
        {
            DateTime ExpDate = model.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;
            // Inclusive day count from the item's effective date to the expiry date. Example:
            // 01/01 to 31/12 of a 365-day year gives 364 + 1 = 365.
            double ItemDays = (ExpDate - ItemEffectiveDate).TotalDays + 1;
            // Single quotes are doubled so the item number can sit inside the quoted SQL literals
            // built below.
            string SafeItemNo = ItemNo == null ? null : ItemNo.Replace("'", "''");
            string itemWhereCond = " AND ITEM_NO ='" + SafeItemNo + "' ";

            string ApprovedSA = "";
            // Copies the item's benefit rows from the original document into this one before any
            // query or update runs. The UPDATE inside the loop targets this document's rows for
            // the item.
            DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_T", itemWhereCond, IgnoredCols, AlterationDocOriginalObj,
                model, command);


            string ChangedBenefitCode = "";
            double GrossContribution = 0;
            double NetContribution = 0;
            // The same filter is rebuilt with the i alias for the joined queries. The plain form
            // above is used only by the copy and the final updates.
            itemWhereCond = " AND i.ITEM_NO ='" + SafeItemNo + "' ";
                
            StringBuilder sql = new StringBuilder("SELECT BENEFIT_CODE ");
            if (model.IsCreditSheildProduct)
            {
                sql.Append(" ,ROUND (SUM (gross_contribution ),4) GROSS_CONTRIBUTION ");
                sql.Append(" ,ROUND (SUM (net_contribution ),4) NET_CONTRIBUTION ");
            }
            else
            {
                // Prorates each earlier row's contribution by min(ItemDays, total_days) /
                // total_days. Here total_days is counted from that row's own header expiry.
                // Example: gross 1200 over 365 days with ItemDays 100 gives 1200 * 100 / 365 =
                // 328.7671. When ItemDays exceeds total_days, the full 1200 counts.
                sql.Append(", ROUND (SUM (gross_contribution * case when ").Append(ItemDays).Append(" > total_days then total_days else ").Append(ItemDays).Append(" end / total_days),4) GROSS_CONTRIBUTION ");
                sql.Append(", ROUND (SUM (net_contribution * case when ").Append(ItemDays).Append(" > total_days then total_days else ").Append(ItemDays).Append(" end / total_days),4) NET_CONTRIBUTION ");
            }
            // The first branch of the union reads the regular benefit rows. Each is joined to its
            // item row for the effective date and to its header row for the expiry date.
            sql.Append("FROM (SELECT ib.benefit_code ,TRUNC(h.gdh_expiry_date) - i.effective_date +1 total_days, ib.gross_contribution, ib.net_contribution ")
           .Append(" FROM GLAS_DOC_INSURED_BENEFIT_T ib ")
           .Append(" INNER JOIN GLAS_DOC_INSURED_ITEMS_T i ")
           .Append(" ON(i.ORG_ID = IB.ORG_ID AND i.BRANCH_ID = IB.BRANCH_ID AND i.PRODUCT_CODE = IB.PRODUCT_CODE ")
           .Append(" AND i.SUB_PRODUCT_CODE = IB.SUB_PRODUCT_CODE AND i.TAKAFUL_TYPE = IB.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = IB.DOCUMENT_TYPE  ")
           .Append(" AND i.DOCUMENT_NO = IB.DOCUMENT_NO AND i.RECORD_TYPE = IB.RECORD_TYPE AND i.DOCUMENT_YEAR = IB.DOCUMENT_YEAR  AND i.ENDORSEMENT_NO = IB.ENDORSEMENT_NO  ")
           .Append(" AND i.ISSUE_COUNT = IB.ISSUE_COUNT AND i.APPLICATION_ID = IB.APPLICATION_ID AND i.ITEM_NO = IB.ITEM_NO)  ")
           .Append(" INNER JOIN tk_doc_header_t h  ")
           .Append(" ON(i.ORG_ID = h.ORG_ID AND i.BRANCH_ID = h.BRANCH_ID AND i.PRODUCT_CODE = h.PRODUCT_CODE AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND  ")
           .Append(" i.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND i.DOCUMENT_NO = h.DOCUMENT_NO AND i.RECORD_TYPE = h.RECORD_TYPE  ")
           .Append(" AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND i.ISSUE_COUNT = h.ISSUE_COUNT AND i.APPLICATION_ID = h.APPLICATION_ID)  ")
                ;

            //many membership starts
            //join
            if (model.IsCreditSheildProduct)
            {
                sql.Append(" INNER JOIN TK_DOC_HEADER_MONTH_T M ")
               .Append(" ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND  ")
               .Append(" m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE  ")
               .Append(" AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID)  ")
                    ;
            }

            // Takes only endorsements before the current one and ignores the endorsement key in
            // the document match. ALT_UNDWT and ALT_NF rows are left out of the regular table,
            // because the union's second branch supplies the ALT_UNDWT amounts from the
            // underwriting table.
            sql.Append(model.GetWhereCondWihoutEndorsementWithAlias("i")).Append(" AND NVL(ALTERATION_TYPE, '-') NOT IN ( 'ALT_UNDWT',  'ALT_NF' ) AND i.ENDORSEMENT_NO <  ").Append(model.EndorsementNo).Append(itemWhereCond);
            //many membership ends
            if (model.IsCreditSheildProduct)
            {
                // For credit-shield products, a row only counts if its header month is open and
                // that month is also open on the current document.
                sql.Append(" and m.status='O' and m.month_id in ( select ii.month_id from TK_DOC_HEADER_MONTH_T ii ").Append(model.GetWhereCondWithAlias("ii", false)).Append(" and ii.status='O' ) ");
            }


            // The second branch reads underwriting rows, whose totals are named differently, under
            // the same proration and month rules. The outer query groups both branches by benefit
            // code.
            sql.Append(" UNION ALL  ")
                .Append(" SELECT  i.benefit_code , TRUNC(h.gdh_expiry_date) - i.effective_date + 1 total_days, i.total_gross_contribution ,i.total_net_contribution  ")
                .Append(" FROM    GLAS_DOC_INSURED_benefit_uw_T i  ")
                .Append(" INNER JOIN tk_doc_header_t h  ")
                .Append(" ON(i.ORG_ID = h.ORG_ID AND i.BRANCH_ID = h.BRANCH_ID AND i.PRODUCT_CODE = h.PRODUCT_CODE AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE  ")
                .Append(" AND i.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND i.DOCUMENT_NO = h.DOCUMENT_NO AND i.RECORD_TYPE = h.RECORD_TYPE  ")
                .Append(" AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND i.ISSUE_COUNT = h.ISSUE_COUNT AND i.APPLICATION_ID = h.APPLICATION_ID)  ")
                ;

            //many membership starts
            //join
            if (model.IsCreditSheildProduct)
            {
                sql.Append(" INNER JOIN TK_DOC_HEADER_MONTH_T M ")
               .Append(" ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND  ")
               .Append(" m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE  ")
               .Append(" AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID)  ")
                    ;
            }

            sql.Append(model.GetWhereCondWihoutEndorsementWithAlias("i")).Append(" AND NVL(ALTERATION_TYPE, '-') = 'ALT_UNDWT' ").Append(" AND i.ENDORSEMENT_NO < ").Append(model.EndorsementNo).Append(itemWhereCond);
            //many membership ends
            if (model.IsCreditSheildProduct)
            {
                sql.Append(" and m.status='O' and m.month_id in ( select ii.month_id from TK_DOC_HEADER_MONTH_T ii ").Append(model.GetWhereCondWithAlias("ii", false)).Append(" and ii.status='O' ) ");
            }

            // One result row per benefit code, each holding that benefit's summed, rounded gross
            // and net contribution.
            sql.Append(" ) a  group by benefit_code");

            DataTable ItemBenefits = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sql.ToString(), command);

            double SumAssured = 0;
            foreach (DataRow benefitRow in ItemBenefits.Rows)
            {
                // A DBNull column leaves the value from the previous benefit row in place, because
                // these variables are declared outside the loop.
                if (!(benefitRow["BENEFIT_CODE"] == DBNull.Value)) ChangedBenefitCode = benefitRow["BENEFIT_CODE"].ToString();
                if (!(benefitRow["GROSS_CONTRIBUTION"] == DBNull.Value)) GrossContribution = Convert.ToDouble(benefitRow["GROSS_CONTRIBUTION"].ToString());
                if (!(benefitRow["NET_CONTRIBUTION"] == DBNull.Value)) NetContribution = Convert.ToDouble(benefitRow["NET_CONTRIBUTION"].ToString());

                BenefitDataModel matchdBenefit = GetMatchedDocBenefit(DocBenefits, ChangedBenefitCode);
                // Quota share percent, quota share limit and company retention come from the
                // document's matching benefit configuration and drive the split below.
                double quotaSharePercent = (double)matchdBenefit.QUOTA_SHARE;
                double quotaShareLimit = (double)matchdBenefit.QUOTA_SHARE_LIMIT;
                double companyRetention = (double)matchdBenefit.COMPANY_RETENTION;

                //get latest sa and calc
                sql = new StringBuilder("SELECT ROUND (SUM (sum_assured ),2) APPROVED_SA " );
                // Sums this benefit's sum assured for the item across earlier endorsements, using
                // the same two-table union as the contribution query.
                sql.Append("FROM (SELECT SUM(i.sum_assured) sum_assured ")
                .Append(" FROM GLAS_DOC_INSURED_BENEFIT_T i ")
                .Append(" INNER JOIN tk_doc_header_t h  ")
                .Append(" ON(i.ORG_ID = h.ORG_ID AND i.BRANCH_ID = h.BRANCH_ID AND i.PRODUCT_CODE = h.PRODUCT_CODE AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND  ")
                .Append(" i.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND i.DOCUMENT_NO = h.DOCUMENT_NO AND i.RECORD_TYPE = h.RECORD_TYPE  ")
                .Append(" AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND i.ISSUE_COUNT = h.ISSUE_COUNT AND i.APPLICATION_ID = h.APPLICATION_ID)  ")
                    ;

                //many membership starts
                //join
                if (model.IsCreditSheildProduct)
                {
                    sql.Append(" INNER JOIN TK_DOC_HEADER_MONTH_T M ")
                   .Append(" ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND  ")
                   .Append(" m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE  ")
                   .Append(" AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID)  ")
                    ;
                }

                // This branch drops the record-type match from the document filter. Instead it
                // excludes headers of record type P, and headers of record type O whose alteration
                // type is FINANCIAL.
                sql.Append(model.GetWhereCondWihoutRecordTypeAndEndorsementWithAlias("i")).Append(" AND 'Y'=  CASE WHEN H. RECORD_TYPE IN ('P') THEN 'N' WHEN NVL (h.ALTERATION_TYPE, '-') ='FINANCIAL' AND H. RECORD_TYPE IN ('O') THEN 'N' ELSE 'Y' END ")
                    .Append(" AND NVL(ALTERATION_TYPE, '-') NOT IN ( 'ALT_UNDWT',  'ALT_NF' ) and i.benefit_code = ").Append(ChangedBenefitCode).Append(" AND i.ENDORSEMENT_NO <  ").Append(model.EndorsementNo).Append(itemWhereCond);
                //many membership ends
                if (model.IsCreditSheildProduct)
                {
                    sql.Append(" and m.status='O' and m.month_id in ( select ii.month_id from TK_DOC_HEADER_MONTH_T ii ").Append(model.GetWhereCondWithAlias("ii", false)).Append(" and ii.status='O' ) ");
                }

                sql.Append(" UNION ALL  ")
                .Append(" SELECT  SUM(i.sum_assured) sum_assured  ")
                .Append(" FROM    GLAS_DOC_INSURED_benefit_uw_T i  ")
                .Append(" INNER JOIN tk_doc_header_t h  ")
                .Append(" ON(i.ORG_ID = h.ORG_ID AND i.BRANCH_ID = h.BRANCH_ID AND i.PRODUCT_CODE = h.PRODUCT_CODE AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE  ")
                .Append(" AND i.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND i.DOCUMENT_NO = h.DOCUMENT_NO AND i.RECORD_TYPE = h.RECORD_TYPE  ")
                .Append(" AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND i.ISSUE_COUNT = h.ISSUE_COUNT AND i.APPLICATION_ID = h.APPLICATION_ID)  ")
                    ;

                //many membership starts
                //join
                if (model.IsCreditSheildProduct)
                {
                    sql.Append(" INNER JOIN TK_DOC_HEADER_MONTH_T M ")
                   .Append(" ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND  ")
                   .Append(" m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE  ")
                   .Append(" AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID)  ")
                    ;
                }

                sql.Append(model.GetWhereCondWihoutEndorsementWithAlias("i")).Append(" AND NVL(ALTERATION_TYPE, '-') = 'ALT_UNDWT' and i.benefit_code = ").Append(ChangedBenefitCode)
                 .Append(" ").Append(" AND i.ENDORSEMENT_NO < ").Append(model.EndorsementNo).Append(itemWhereCond);
                //many membership ends
                if (model.IsCreditSheildProduct)
                {
                    sql.Append(" and m.status='O' and m.month_id in ( select ii.month_id from TK_DOC_HEADER_MONTH_T ii ").Append(model.GetWhereCondWithAlias("ii", false)).Append(" and ii.status='O' ) ");
                }

                // The outer SUM gives a single row. If no rows match, it returns NULL, which
                // leaves ApprovedSA at "0".
                sql.Append(" ) a  ");

                DataTable ds = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sql.ToString(), command);
                ApprovedSA = "0";
                if (ds.Rows.Count > 0)
                {
                    DataRow ProdBenefitRow = ds.Rows[0];
                    if (!(ProdBenefitRow["APPROVED_SA"] == DBNull.Value)) ApprovedSA = ProdBenefitRow["APPROVED_SA"].ToString();
                }

                SumAssured = Convert.ToDouble(ApprovedSA);
                // companyShare starts as the quota-share percent of the sum assured. Any limit of
                // zero or more replaces it outright, so a limit of 0 gives a company share of 0.
                // Only a negative limit keeps the computed value.
                double companyShare = RoundingExtensions.Round(quotaSharePercent * SumAssured / 100, 4);
                companyShare = quotaShareLimit >= 0 ? quotaShareLimit : companyShare;

                // Retention is the remaining percentage, capped at the company retention. Example:
                // SA 100000, quota 60, retention cap 30000. The computed 40000 is cut to 30000.
                // The reinsured part is then 100000 - 30000 = 70000, limited to the company share.
                double retention = RoundingExtensions.Round((100 - quotaSharePercent) * SumAssured / 100, 4);
                retention = retention > companyRetention ? companyRetention : retention;

                double ReinsuranceApprovedSA = SumAssured - retention;
                ReinsuranceApprovedSA = ReinsuranceApprovedSA > companyShare ? companyShare : ReinsuranceApprovedSA;

                double RetentionApprovedCont = 0;
                // Net contribution is split in proportion to each sum assured, and a zero sum
                // assured leaves both parts at 0 instead of dividing by zero. Example: net 500
                // with retention 30000 and a reinsured 60000 of 100000 gives 150 and 300.
                if (SumAssured != 0) RetentionApprovedCont = RoundingExtensions.Round(NetContribution * retention / SumAssured, 4);

                double ReinsuranceApprovedCont = 0;
                if (SumAssured != 0) ReinsuranceApprovedCont = RoundingExtensions.Round(NetContribution * ReinsuranceApprovedSA / SumAssured, 4);

                // Writes the refund onto this document's row for the item and benefit. Computed
                // amounts are stored negated, and the stored rates have their sign flipped.
                // Because of the flip, running this update twice on the same row restores the
                // original rate signs.
                sql = new StringBuilder("Update GLAS_DOC_INSURED_BENEFIT_T")
                .Append(" Set ")
                .Append("  SUM_ASSURED =  ").Append(ApprovedSA).Append(" *-1  ")
                .Append(", GROSS_RATE = GROSS_RATE *-1")
                .Append(", GR_AS_PER_BSA = GR_AS_PER_BSA *-1")
                .Append(", GROSS_CONTRIBUTION = ").Append(GrossContribution).Append(" *-1")
                .Append(", NET_RATE = NET_RATE*-1")
                .Append(", NET_CONTRIBUTION = ").Append(NetContribution).Append(" *-1")
                .Append(", RETENTION_SA = ").Append(retention).Append(" *-1")
                .Append(", RETENTION_CONTRIBUTION = ").Append(RetentionApprovedCont).Append(" *-1")
                .Append(", QUOTA_SHARE_SA = ").Append(ReinsuranceApprovedSA).Append(" *-1")
                .Append(", QUOTA_SHARE_CONTRIBUTION = ").Append(ReinsuranceApprovedCont).Append(" *-1")
                .Append(model.GetWhereCond)
                .Append(" ANd ITEM_NO='").Append(SafeItemNo).Append("' ")
                .Append(" ANd benefit_code='"+ ChangedBenefitCode + "' ")
                ;
                FenleRex.DordaTia.Utils.DB.ExecuteDML(sql.ToString(), command);
            }

            // Runs once after the loop, even when no benefit rows were found. abs(...) * -1 makes
            // each amount negative whatever its current sign, so repeating this update leaves the
            // values unchanged.
            sql = new StringBuilder("Update GLAS_DOC_INSURED_ITEMS_T")
                .Append(" Set ")
                .Append("  SUM_INSURED = abs(SUM_INSURED ) *-1")
                .Append(", APPROVED_SA = abs(APPROVED_SA) *-1")
                .Append(", APPROVED_UW_SA = abs(APPROVED_UW_SA) *-1")
                .Append(", FCL = abs(FCL) *-1")
                .Append(model.GetWhereCond)
                .Append(" ANd ITEM_NO='").Append(SafeItemNo).Append("' ")
                ;
            FenleRex.DordaTia.Utils.DB.ExecuteDML(sql.ToString(), command);
        }
    }
}
