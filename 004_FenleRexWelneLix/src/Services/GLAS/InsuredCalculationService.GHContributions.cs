/*
 * Works out group-health contribution amounts for insured members and rolls them up through the
 * document. The two Calculate methods read one member's benefits with their age-, gender- and
 * relation-banded rates, prorate the amounts by the days left to document expiry, and insert one
 * row per benefit into GLAS_DOC_INSURED_BENEFIT_T under another document's key. A refund row is
 * negative and an addition row is positive. The Update methods then sum those benefit rows into
 * item totals rounded to 2 decimals and into header totals rounded to 0, so they must run after
 * the inserts. The small getters read single aggregates that callers feed back into
 * UpdateWakalaFees and UpdateCharges.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.CyveNo;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using System.Text;
using System.Linq;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.ClaimEntity;
using System.Globalization;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
       

        #region Refund Benefit Items

        /// <summary>
        /// Builds negative, prorated contribution rows for one member (ItemNo) of the document in
        /// model, and writes them under model_D's key. ItemEffectiveDate is the day proration
        /// starts from. Each matching benefit adds one row, and members who already have a claim
        /// are skipped.
        /// </summary>
        public void CalculateRefundValuesForGHItem(string ItemNo, DateTime ItemEffectiveDate, RunCalculationDataModel calculationModel, DocumentHeaderModel model, DocumentHeaderModel model_D,  OracleCommand command)
        {

            PMDService pmdService = new PMDService();

            // The key columns and values come from model_D, not model, so the rows read from one
            // document are inserted into another.
            string docColumnList = DocHeaderUtility.GetPKColsForInsert();
            string docColValue = DocHeaderUtility.GetPKValsForInsert(model_D);


            // MEMBER_EFFECTIVE_DATE is formatted as DD_MM_YYYY text, because the loop copies it
            // into model.EffectiveDate as a string. Single quotes in CommDate are doubled before
            // it is embedded as a literal.
            string sql = "select '" + (model.CommDate ?? "").Replace("'", "''") + "' as INSURED_EFFECTIVE_DATE,ip.AGE,ip.MARITAL_STATUS,ben.IS_MATERNITY,ip.RELATION_CODE,b.ADDITION_CHARGE_BASIS,b.ADDITION_CHARGE_BASIS_NEW_BORN,b.DELETION_REFUND_BASIS,b.BEN_PAYMENT_BASIS AS PAYMENT_BASIS,p.PLAN_CODE, p.PLAN_DESCRIPTION, ip.FIRST_NAME, ip.PERSONAL_ID, ip.ITEM_NO, ip.AGE as INSURED_PERSON_AGE, ip.GENDER AS INSURED_PERSON_GENDER , B.GH_BENEFIT_CODE AS BENEFIT_CODE, BA.MAX_AGE as BENEFIT_MAX_AGE,  BC.BEN_CONTRIBUTION as NET_CONTRIBUTION, BC.WAKALA_AMOUNT, BC.GROSS_CONTRIBUTION_AMOUNT , BC.COMMISSION_AMOUNT ,to_char(ip.EFFECTIVE_DATE, '" + DateFormats.DD_MM_YYYY + "') AS MEMBER_EFFECTIVE_DATE, ";
            // The sum assured depends on benefit type. Type 'M' uses the benefit limit, with null
            // taken as 0. Type 'F' prefers the family limit when the left join found one. Any
            // other type, or an 'F' benefit without a family row, falls back to the benefit limit,
            // which may be null.
            sql += "(case when B.BENEFIT_TYPE='M' THEN nvl(B.BENEFIT_LIMIT,0) ";

            sql += "when b.benefit_type='F' and FAM.FAM_BENEFIT_LIMIT IS NOT NULL THEN FAM.FAM_BENEFIT_LIMIT ELSE B.BENEFIT_LIMIT END) AS BEN_SUM_ASSURED ";
            sql += "from GLAS_DOC_INSURED_ITEMS_T ip join GHAS_DOC_PLANS_T p ";
            sql += " on " + PMDService.GetRelativeCond("ip", "p") + " AND ip.PLAN_CODE=p.PLAN_CODE ";
            sql += " join GHAS_DOC_BENEFIT_T B ";
            sql += "on " + PMDService.GetRelativeCond("ip", "B") + " and p.PLAN_CODE=B.PLAN_CODE ";
            // A left join, so a benefit with no setup row is still returned, just with a null
            // IS_MATERNITY.
            sql += " left join GLAS_BENEFIT_SETUP_T ben on b.org_id=ben.org_id and b.gh_benefit_code=ben.benefit_code and b.application_id=ben.application_id";

            sql += " left join ghas_doc_benefit_fam_limit_t fam ";
            sql += "on " + PMDService.GetRelativeCond("fam", "B") + " and fam.plan_code=b.plan_code and fam.gh_benefit_code=b.gh_benefit_code ";

            // Inner joins: a benefit with no age-limit row for the member's relation, or with no
            // contribution row, yields no output row, and so gets no refund row.
            sql += "JOIN GHAS_DOC_BEN_AGE_LIMIT_T BA ";
            sql += "on " + PMDService.GetRelativeCond("B", "BA") + " and B.PLAN_CODE=BA.PLAN_CODE AND B.GH_BENEFIT_CODE=BA.GH_BENEFIT_CODE AND BA.RELATION=ip.RELATION_CODE ";

            sql += "JOIN GHAS_BENEFIT_CONTRIBUTION_T BC ";
            sql += "on " + PMDService.GetRelativeCond("B", "BC") + " and B.PLAN_CODE=BC.PLAN_CODE AND B.GH_BENEFIT_CODE=BC.GH_BENEFIT_CODE  ";
            // The next fragment starts with AND, so this call must return a complete WHERE clause
            // for the document.
            sql += model.GetWhereCondWithAlias("ip", false);
            // A null MIN_AGE or MAX_AGE leaves that side open. The member must also fall inside
            // the contribution band for their gender and relation. Benefits whose payment basis is
            // 'A' are dropped, while a null basis counts as 'C' and is kept.
            sql += "AND BC.GENDER=ip.GENDER AND BC.RELATION=ip.RELATION_CODE   AND ((BA.MAX_AGE IS NULL OR ip.AGE<=BA.MAX_AGE) and (BA.MIN_AGE IS NULL OR ip.AGE>=BA.MIN_AGE)) ";
            sql += " and (ip.AGE between BC.AGE_FROM AND BC.AGE_TO) AND nvl(B.BEN_PAYMENT_BASIS,'C')<>'A' ";

            // A null ItemNo is replaced before quoting, and embedded quotes are doubled.
            sql += " and ip.item_no = '" + (ItemNo ?? "").Replace("'", "''") + "' ";
            sql += " order by ip.item_no asc ";


            DataRowCollection rows = DB.ExecuteQuery(sql, command).Rows;
            String ipCond = model.GetWhereCondWithAlias("ii", false);
            String occupationClass = model.OccupationalClass;
            String docWhere = model.GetWhereCond;

            foreach (DataRow row in rows)
            {
                bool checkClaimExists = false;
                ClaimRegistrationService csvc = new ClaimRegistrationService();
                // Checked once per benefit row. Because the query is limited to one item, the
                // answer is the same for every row of this call.
                checkClaimExists = csvc.CheckMemberClaimAlreadyExists(model.OrgId, model.BranchId, model.SubProductCode, calculationModel.PolicyHolder, model.MasterRefNo, row["ITEM_NO"].ToString(), model.ApplicationId, command);
                if (checkClaimExists == false)
                {
                    // This changes the caller's model. Later, UpdateGHInsuredContributions uses
                    // model.EffectiveDate for items with no date on endorsements, so the last
                    // member processed decides that value.
                    model.EffectiveDate = row["MEMBER_EFFECTIVE_DATE"].ToString();

                    decimal grossContribution = 0;
                    // A database null leaves the amount at 0. The value goes through ToString and
                    // Convert.ToDecimal, which parses using the current culture.
                    if (row["GROSS_CONTRIBUTION_AMOUNT"] != DBNull.Value)
                        grossContribution = Convert.ToDecimal(row["GROSS_CONTRIBUTION_AMOUNT"].ToString());

                    decimal netContribution = 0;
                    if (row["NET_CONTRIBUTION"] != DBNull.Value)
                        netContribution = Convert.ToDecimal(row["NET_CONTRIBUTION"].ToString());

                    decimal commAmount = 0;
                    if (row["COMMISSION_AMOUNT"] != DBNull.Value)
                        commAmount = Convert.ToDecimal(row["COMMISSION_AMOUNT"].ToString());


                    decimal benefitLimit = 0;
                    if (row["BEN_SUM_ASSURED"] != DBNull.Value)
                        benefitLimit = Convert.ToDecimal(row["BEN_SUM_ASSURED"].ToString());

                    CultureInfo provider = CultureInfo.InvariantCulture;

                    // ExpiryDate must match DD_MM_YYYY exactly, or ParseExact throws. The loop
                    // then stops, and rows already inserted stay on the command.
                    DateTime doctExpiry = DateTime.ParseExact(model.ExpiryDate, DateFormats.DD_MM_YYYY, provider);

                    // Calculate Diff & Contributions for Refund 
                    TimeSpan delta = doctExpiry - ItemEffectiveDate;
                    // The day count includes both ends. Example: effective 01/07, expiry 31/12 of
                    // a non-leap year gives a delta of 183 days, so diff is 184.
                    decimal diff = delta.Days + 1;

                    // The year fraction uses 365.25, so 184 days gives about 0.50376.
                    decimal asPerDays = (diff / Convert.ToDecimal(365.25));

                    // Any term of 365 days or more counts as a full year. Without this, 365 days
                    // would give 0.99932. An effective date after expiry gives a diff of 0 or
                    // less, and so a zero or negative factor.
                    if (diff >= 365)
                        asPerDays = 1;

                    // Example: a gross rate of 1000 × 0.50376 gives about 503.76. Net and
                    // commission are scaled by the same factor.
                    grossContribution = asPerDays * grossContribution;
                    netContribution = asPerDays * netContribution;
                    commAmount = asPerDays * commAmount;
                    // Calculate Diff & Contributions for Refund 

                    // Take undiff contribution in -ve and return as Refundable.
                    grossContribution = -grossContribution;
                    // After negation the row holds -503.76. The sum assured is negated as well, so
                    // the refund row carries it as a negative amount.
                    netContribution = -netContribution;
                    commAmount = -commAmount;
                    benefitLimit = -benefitLimit;
                    // Take undiff contribution in -ve and return as Refundable.

                    string insertSql = "insert into GLAS_DOC_INSURED_BENEFIT_T (";
                    insertSql += docColumnList + ",ITEM_NO,SUM_ASSURED,BENEFIT_CODE,NET_CONTRIBUTION,GROSS_CONTRIBUTION,COMMISSION_AMOUNT,CREATED_BY,CREATION_DATE)";
                    insertSql += " values(" + docColValue + ",";
                    // ITEM_NO and BENEFIT_CODE must parse as Int32, or Convert throws. The
                    // decimals are written as text in the current culture and rounded to 8 places
                    // by the database.
                    insertSql += Convert.ToInt32(row["ITEM_NO"].ToString()) + "," + benefitLimit + "," + Convert.ToInt32(row["BENEFIT_CODE"].ToString()) + ",ROUND(" + netContribution + ",8),ROUND(" + grossContribution + ",8),ROUND(" + commAmount + ",8),'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";

                    int affectedRows = DB.ExecuteDML(insertSql, command);
                }

            }

        }
        #endregion

        #region Addition Benefit Items
        /// <summary>
        /// Mirror of the refund method with the same query, claim check and proration, but the
        /// amounts stay positive and the rows go under model_A's key.
        /// </summary>
        public void CalculateAdditionValuesForGHItem(string ItemNo, DateTime ItemEffectiveDate, RunCalculationDataModel calculationModel, DocumentHeaderModel model, DocumentHeaderModel model_A, OracleCommand command)
        {

            PMDService pmdService = new PMDService();

            string docColumnList = DocHeaderUtility.GetPKColsForInsert();
            string docColValue = DocHeaderUtility.GetPKValsForInsert(model_A);
            

            string sql = "select '" + (model.CommDate ?? "").Replace("'", "''") + "' as INSURED_EFFECTIVE_DATE,ip.AGE,ip.MARITAL_STATUS,ben.IS_MATERNITY,ip.RELATION_CODE,b.ADDITION_CHARGE_BASIS,b.ADDITION_CHARGE_BASIS_NEW_BORN,b.DELETION_REFUND_BASIS,b.BEN_PAYMENT_BASIS AS PAYMENT_BASIS,p.PLAN_CODE, p.PLAN_DESCRIPTION, ip.FIRST_NAME, ip.PERSONAL_ID, ip.ITEM_NO, ip.AGE as INSURED_PERSON_AGE, ip.GENDER AS INSURED_PERSON_GENDER , B.GH_BENEFIT_CODE AS BENEFIT_CODE, BA.MAX_AGE as BENEFIT_MAX_AGE,  BC.BEN_CONTRIBUTION as NET_CONTRIBUTION, BC.WAKALA_AMOUNT, BC.GROSS_CONTRIBUTION_AMOUNT , BC.COMMISSION_AMOUNT ,to_char(ip.EFFECTIVE_DATE, '" + DateFormats.DD_MM_YYYY + "') AS MEMBER_EFFECTIVE_DATE, ";
            sql += "(case when B.BENEFIT_TYPE='M' THEN nvl(B.BENEFIT_LIMIT,0) ";

            sql += "when b.benefit_type='F' and FAM.FAM_BENEFIT_LIMIT IS NOT NULL THEN FAM.FAM_BENEFIT_LIMIT ELSE B.BENEFIT_LIMIT END) AS BEN_SUM_ASSURED ";
            sql += "from GLAS_DOC_INSURED_ITEMS_T ip join GHAS_DOC_PLANS_T p ";
            sql += " on " + PMDService.GetRelativeCond("ip", "p") + " AND ip.PLAN_CODE=p.PLAN_CODE ";
            sql += " join GHAS_DOC_BENEFIT_T B ";
            sql += "on " + PMDService.GetRelativeCond("ip", "B") + " and p.PLAN_CODE=B.PLAN_CODE ";
            sql += " left join GLAS_BENEFIT_SETUP_T ben on b.org_id=ben.org_id and b.gh_benefit_code=ben.benefit_code and b.application_id=ben.application_id";

            sql += " left join ghas_doc_benefit_fam_limit_t fam ";
            sql += "on " + PMDService.GetRelativeCond("fam", "B") + " and fam.plan_code=b.plan_code and fam.gh_benefit_code=b.gh_benefit_code ";

            sql += "JOIN GHAS_DOC_BEN_AGE_LIMIT_T BA ";
            sql += "on " + PMDService.GetRelativeCond("B", "BA") + " and B.PLAN_CODE=BA.PLAN_CODE AND B.GH_BENEFIT_CODE=BA.GH_BENEFIT_CODE AND BA.RELATION=ip.RELATION_CODE ";

            sql += "JOIN GHAS_BENEFIT_CONTRIBUTION_T BC ";
            sql += "on " + PMDService.GetRelativeCond("B", "BC") + " and B.PLAN_CODE=BC.PLAN_CODE AND B.GH_BENEFIT_CODE=BC.GH_BENEFIT_CODE  ";
            sql += model.GetWhereCondWithAlias("ip", false);
            sql += "AND BC.GENDER=ip.GENDER AND BC.RELATION=ip.RELATION_CODE   AND ((BA.MAX_AGE IS NULL OR ip.AGE<=BA.MAX_AGE) and (BA.MIN_AGE IS NULL OR ip.AGE>=BA.MIN_AGE)) ";
            sql += " and (ip.AGE between BC.AGE_FROM AND BC.AGE_TO) AND nvl(B.BEN_PAYMENT_BASIS,'C')<>'A' ";

            sql += " and ip.item_no = '" + (ItemNo ?? "").Replace("'", "''") + "' ";
            sql += " order by ip.item_no asc ";

            DataRowCollection rows = DB.ExecuteQuery(sql, command).Rows;
            String ipCond = model.GetWhereCondWithAlias("ii", false);
            String occupationClass = model.OccupationalClass;
            String docWhere = model.GetWhereCond;

            foreach (DataRow row in rows)
            {
                bool checkClaimExists = false;
                ClaimRegistrationService csvc = new ClaimRegistrationService();
                // As in the refund path, a member with an existing claim gets no addition rows for
                // any benefit.
                checkClaimExists = csvc.CheckMemberClaimAlreadyExists(model.OrgId, model.BranchId, model.SubProductCode, calculationModel.PolicyHolder, model.MasterRefNo, row["ITEM_NO"].ToString(), model.ApplicationId, command); 
                if (checkClaimExists == false)
                {
                    // This also overwrites the caller's model.EffectiveDate with this member's
                    // date.
                    model.EffectiveDate = row["MEMBER_EFFECTIVE_DATE"].ToString();

                    decimal grossContribution = 0;
                    if (row["GROSS_CONTRIBUTION_AMOUNT"] != DBNull.Value)
                        grossContribution = Convert.ToDecimal(row["GROSS_CONTRIBUTION_AMOUNT"].ToString());

                    decimal netContribution = 0;
                    if (row["NET_CONTRIBUTION"] != DBNull.Value)
                        netContribution = Convert.ToDecimal(row["NET_CONTRIBUTION"].ToString());

                    decimal commAmount = 0;
                    if (row["COMMISSION_AMOUNT"] != DBNull.Value)
                        commAmount = Convert.ToDecimal(row["COMMISSION_AMOUNT"].ToString());


                    decimal benefitLimit = 0;
                    if (row["BEN_SUM_ASSURED"] != DBNull.Value)
                        benefitLimit = Convert.ToDecimal(row["BEN_SUM_ASSURED"].ToString());
                    CultureInfo provider = CultureInfo.InvariantCulture;

                    DateTime doctExpiry = DateTime.ParseExact(model.ExpiryDate, DateFormats.DD_MM_YYYY, provider);
                    TimeSpan delta = doctExpiry - ItemEffectiveDate;
                    decimal diff = delta.Days + 1;

                    decimal asPerDays = (diff / Convert.ToDecimal(365.25));

                    if (diff >= 365)
                        asPerDays = 1;

                    // There is no sign flip here, unlike the refund path. Example: a 184-day
                    // addition at a gross rate of 1000 inserts about 503.76.
                    grossContribution = asPerDays * grossContribution;
                    netContribution = asPerDays * netContribution;
                    commAmount = asPerDays * commAmount;


                    string insertSql = "insert into GLAS_DOC_INSURED_BENEFIT_T (";
                    insertSql += docColumnList + ",ITEM_NO,SUM_ASSURED,BENEFIT_CODE,NET_CONTRIBUTION,GROSS_CONTRIBUTION,COMMISSION_AMOUNT,CREATED_BY,CREATION_DATE)";
                    insertSql += " values(" + docColValue + ",";
                    insertSql += Convert.ToInt32(row["ITEM_NO"].ToString()) + "," + benefitLimit + "," + Convert.ToInt32(row["BENEFIT_CODE"].ToString()) + ",ROUND(" + netContribution + ",8),ROUND(" + grossContribution + ",8),ROUND(" + commAmount + ",8),'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";
                    int affectedRows = DB.ExecuteDML(insertSql, command);
                }
            }
        }
        #endregion

        #region Set Over Age to Insured Person

        /// <summary>
        /// Flags one item as over age. DocWhere must be a full WHERE clause, because the item
        /// filter is appended with "and". The row must contain an ITEM_NO column.
        /// </summary>
        public void SetOverAgeToInsuredPerson(DataRow row, string DocWhere, OracleCommand command)
        {
            string item_no = row["ITEM_NO"].ToString();
            string sql = "update GLAS_DOC_INSURED_ITEMS_T  ";
            sql += " set IS_OVER_AGE='1' ";
            sql += DocWhere;
            sql += " and ITEM_NO='" + item_no.Replace("'", "''") + "' ";
            DB.ExecuteDML(sql, command);
        }

        #endregion
        /// <summary>
        /// Sets every item of the document to the sums of its own benefit rows, matched on the full
        /// document key plus ITEM_NO. An item with no benefit rows gets NULL totals, because SUM
        /// over no rows is NULL.
        /// </summary>
        public void UpdateGHInsuredContributions(DocumentHeaderModel model, OracleCommand command)
        {
            string itemJoinWhere = "ib.ORG_ID = ii.ORG_ID and ib.BRANCH_ID = ii.BRANCH_ID and ib.PRODUCT_CODE = ii.PRODUCT_CODE and ib.SUB_PRODUCT_CODE = ii.SUB_PRODUCT_CODE and ib.TAKAFUL_TYPE = ii.TAKAFUL_TYPE and ib.DOCUMENT_TYPE = ii.DOCUMENT_TYPE and ib.DOCUMENT_NO = ii.DOCUMENT_NO and ib.RECORD_TYPE = ii.RECORD_TYPE  and ib.DOCUMENT_YEAR = ii.DOCUMENT_YEAR and ib.ENDORSEMENT_NO = ii.ENDORSEMENT_NO and ib.APPLICATION_ID = ii.APPLICATION_ID and ib.ISSUE_COUNT = ii.ISSUE_COUNT  ";
            string item_cond = itemJoinWhere + " and ib.ITEM_NO = ii.ITEM_NO  ";
            StringBuilder sql = new StringBuilder("");
            string docCond = model.GetWhereCond;

            sql = new StringBuilder("update GLAS_DOC_INSURED_ITEMS_T  ii set  ");
            // On the base document (endorsement "0"), every item's effective date is reset to
            // CommDate. The mask expects a time and an AM/PM part after the date.
            if (model.EndorsementNo == "0")
            {
                sql.Append("EFFECTIVE_DATE=TO_DATE('"+(model.CommDate ?? "").Replace("'", "''") + "','dd/mm/yyyy hh:mi:ss am'), ");
            }
            else
            {
                // On endorsements, an existing date is kept, and only empty dates take
                // model.EffectiveDate, which the Calculate methods may have set.
                sql.Append("EFFECTIVE_DATE=case when EFFECTIVE_DATE is not null then EFFECTIVE_DATE else TO_DATE('" +(model.EffectiveDate ?? "").Replace("'", "''") + "','dd/mm/yyyy hh:mi:ss am') end, ");
            }
            sql.Append("GROSS_CONTRIBUTION = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)),2) from glas_doc_insured_benefit_t ib where " + item_cond + " )");
            sql.Append(",net_contribution  = (select ROUND(sum(" + DBSyntax.NVL + "(NET_CONTRIBUTION,0)),2) from glas_doc_insured_benefit_t ib where " + item_cond + " )");
            sql.Append(",COMMISSION_AMOUNT  = (select ROUND(sum(" + DBSyntax.NVL + "(COMMISSION_AMOUNT,0)),2) from glas_doc_insured_benefit_t ib where " + item_cond + " )");
            // Wakala fee is total gross minus total net. Example: 503.76 − 450.00 gives 53.76.
            sql.Append(",WAKALA_FEE  = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0))-sum(" + DBSyntax.NVL + "(NET_CONTRIBUTION,0)),2) from glas_doc_insured_benefit_t ib where " + item_cond + " )");

            sql.Append(docCond);

            DB.ExecuteDML(sql.ToString(), command);
        }
        /// <summary>
        /// Same item rollup, limited further by itemcond. On endorsements, an existing date is kept
        /// only when record_type is 'O'; every other item gets model.EffectiveDate.
        /// </summary>
        public void UpdateGHItemsContribution(DocumentHeaderModel model,string itemcond, OracleCommand command)
        {
            string itemJoinWhere = "ib.ORG_ID = ii.ORG_ID and ib.BRANCH_ID = ii.BRANCH_ID and ib.PRODUCT_CODE = ii.PRODUCT_CODE and ib.SUB_PRODUCT_CODE = ii.SUB_PRODUCT_CODE and ib.TAKAFUL_TYPE = ii.TAKAFUL_TYPE and ib.DOCUMENT_TYPE = ii.DOCUMENT_TYPE and ib.DOCUMENT_NO = ii.DOCUMENT_NO and ib.RECORD_TYPE = ii.RECORD_TYPE  and ib.DOCUMENT_YEAR = ii.DOCUMENT_YEAR and ib.ENDORSEMENT_NO = ii.ENDORSEMENT_NO and ib.APPLICATION_ID = ii.APPLICATION_ID and ib.ISSUE_COUNT = ii.ISSUE_COUNT  ";
            string item_cond = itemJoinWhere + " and ib.ITEM_NO = ii.ITEM_NO  ";
            StringBuilder sql = new StringBuilder("");
            string docCond = model.GetWhereCond;

            sql = new StringBuilder("update GLAS_DOC_INSURED_ITEMS_T  ii set  ");
            if (model.EndorsementNo == "0")
            {
                sql.Append("EFFECTIVE_DATE=TO_DATE('" + (model.CommDate ?? "").Replace("'", "''") + "','dd/mm/yyyy hh:mi:ss am'), ");
            }
            else
            {
                sql.Append("EFFECTIVE_DATE=case when EFFECTIVE_DATE is not null and record_type='O' then EFFECTIVE_DATE else TO_DATE('" + (model.EffectiveDate ?? "").Replace("'", "''") + "','dd/mm/yyyy hh:mi:ss am') end, ");
            }
            sql.Append("GROSS_CONTRIBUTION = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)),2) from glas_doc_insured_benefit_t ib where " + item_cond + " )");
            sql.Append(",net_contribution  = (select ROUND(sum(" + DBSyntax.NVL + "(NET_CONTRIBUTION,0)),2) from glas_doc_insured_benefit_t ib where " + item_cond + " )");
            sql.Append(",COMMISSION_AMOUNT  = (select ROUND(sum(" + DBSyntax.NVL + "(COMMISSION_AMOUNT,0)),2) from glas_doc_insured_benefit_t ib where " + item_cond + " )");
            sql.Append(",WAKALA_FEE  = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0))-sum(" + DBSyntax.NVL + "(NET_CONTRIBUTION,0)),2) from glas_doc_insured_benefit_t ib where " + item_cond + " )");

            // itemcond is appended right after the document's WHERE clause, so it must start with
            // "and".
            sql.Append(docCond).Append(itemcond);

            DB.ExecuteDML(sql.ToString(), command);
        }
        /// <summary>
        /// Sets header totals from all benefit rows of the document. The join leaves out ITEM_NO,
        /// so each subquery sums the whole document. Values are rounded to whole units, for example
        /// 503.76 + 250.40 = 754.16, stored as 754.
        /// </summary>
        public void UpdateGHDocHeaderContribution(DocumentHeaderModel model, OracleCommand command)
        {

            string itemJoinWhere = "ib.ORG_ID = ii.ORG_ID and ib.BRANCH_ID = ii.BRANCH_ID and ib.PRODUCT_CODE = ii.PRODUCT_CODE and ib.SUB_PRODUCT_CODE = ii.SUB_PRODUCT_CODE and ib.TAKAFUL_TYPE = ii.TAKAFUL_TYPE and ib.DOCUMENT_TYPE = ii.DOCUMENT_TYPE and ib.DOCUMENT_NO = ii.DOCUMENT_NO and ib.RECORD_TYPE = ii.RECORD_TYPE  and ib.DOCUMENT_YEAR = ii.DOCUMENT_YEAR and ib.ENDORSEMENT_NO = ii.ENDORSEMENT_NO and ib.APPLICATION_ID = ii.APPLICATION_ID and ib.ISSUE_COUNT = ii.ISSUE_COUNT  ";
            string item_cond = itemJoinWhere + " and ib.ITEM_NO = ii.ITEM_NO  ";
            StringBuilder sql = new StringBuilder("");
            string docCond = model.GetWhereCond;
            sql = new StringBuilder("update TK_DOC_HEADER_T  ii set  ");
            sql.Append("GROSS_CONTRIBUTION = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)),0) from glas_doc_insured_benefit_t ib where " + itemJoinWhere + " )");
            sql.Append(",GDH_GROSS_PREMIUM  = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)),0) from glas_doc_insured_benefit_t ib where " + itemJoinWhere + " )");
            sql.Append(",COMMISSION_AMOUNT  = (select ROUND(sum(" + DBSyntax.NVL + "(COMMISSION_AMOUNT,0)),0) from glas_doc_insured_benefit_t ib where " + itemJoinWhere + " )");
            sql.Append(",NET_CONTRIBUTION = (select ROUND(sum(" + DBSyntax.NVL + "(NET_CONTRIBUTION,0)),0) from glas_doc_insured_benefit_t ib where " + itemJoinWhere + " )");
            // Unlike the other header columns, the wakala fee is summed from the item table. Its
            // item totals must already be refreshed by one of the item rollups, or this uses stale
            // values.
            sql.Append(",WAKALA_FEE = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0))- sum(" + DBSyntax.NVL + "(NET_CONTRIBUTION,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where " + itemJoinWhere + " )");


            sql.Append(docCond);

             DB.ExecuteDML(sql.ToString(), command);
        }

        /// <summary>
        /// Adds the commission rates of all agent rows of the document, with 0 when there are none.
        /// It takes no command, and the result is parsed with Double.Parse in the current culture.
        /// </summary>
        public double GetCommisionRate(DocumentHeaderModel model)
        {

            string where = model.GetWhereCond;
            string sql = "Select " + DBSyntax.NVL + "(SUM(COMMISSION_RATE),0) from GLAS_DOC_AGENT_T a" + where;
            DataTable dt = DB.ExecuteQuery(sql);
            double oWakala = 0.0;
            if (dt.Rows.Count > 0)
            {
                oWakala = Double.Parse(dt.Rows[0][0].ToString());
            }

            return oWakala;
        }

        /// <summary>
        /// Adds LOADING_PERCENT over the document's expense-margin rows, with 0 when there are
        /// none.
        /// </summary>
        public double GetExpenseMarginLoading(DocumentHeaderModel model, OracleCommand command)
        {

            string where = model.GetWhereCond;
            string sql = "Select " + DBSyntax.NVL + "(SUM(LOADING_PERCENT),0) from GLAS_DOC_EXPENSE_MARGIN_T a" + where;
            DataTable dt = DB.ExecuteQuery(sql, command);
            double oWakala = 0.0;
            if (dt.Rows.Count > 0)
            {
                oWakala = Double.Parse(dt.Rows[0][0].ToString());
            }

            return oWakala;
        }

        /// <summary>
        /// Sets each loading amount to its percent of the given gross, rounded to 2 places.
        /// Example: 5% of 754 gives 37.70. The gross is written into the SQL as current-culture
        /// text.
        /// </summary>
        public void UpdateWakalaFees(DocumentHeaderModel model, OracleCommand command, Double GrossContribution)
        {

            string where = model.GetWhereCond;


            string wakalaQry = " update GLAS_DOC_EXPENSE_MARGIN_T  set LOADING_AMOUNT = round(LOADING_PERCENT*" + GrossContribution.ToString() + "/100,2) " + where;


            DB.ExecuteDML(wakalaQry, command);
        }

        /// <summary>
        /// Reads the header's gross contribution from the first row. It returns 0 when there is no
        /// row or the value is null, and it reflects the header only after
        /// UpdateGHDocHeaderContribution has run.
        /// </summary>
        public double GetGrossContribution(DocumentHeaderModel model, OracleCommand command)
        {
            string where = model.GetWhereCond;


            string sql2 = " select " + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0) GROSS_CONTRIBUTION from TK_DOC_HEADER_T " + where;
            double TotalGrossContribution = 0;
            DataTable dtGHSummary = DB.ExecuteQuery(sql2, command);
            if (dtGHSummary.Rows.Count > 0 && dtGHSummary.Rows[0][0] != DBNull.Value)
            {
                TotalGrossContribution = Convert.ToDouble(dtGHSummary.Rows[0][0].ToString());
            }
            else
            {
                TotalGrossContribution = 0;
            }

            return TotalGrossContribution;
        }

        /// <summary>
        /// Reads SPECIALDISCOUNTAMOUNT from the header, with 0 for no row or a null value.
        /// </summary>
        public double GetSpecialDiscount(DocumentHeaderModel model, OracleCommand command)
        {
            string where = model.GetWhereCond;

            string sql2 = " select " + DBSyntax.NVL + "(SPECIALDISCOUNTAMOUNT,0) SPECIALDISCOUNTAMOUNT from TK_DOC_HEADER_T " + where;
            double SPECIALDISCOUNTAMOUNT = 0;
            DataTable dtGHSummary = DB.ExecuteQuery(sql2, command);
            if (dtGHSummary.Rows.Count > 0 && dtGHSummary.Rows[0][0] != DBNull.Value)
                SPECIALDISCOUNTAMOUNT = Convert.ToDouble(dtGHSummary.Rows[0][0].ToString());
            return SPECIALDISCOUNTAMOUNT;
        }

        /// <summary>
        /// Reads DISCOUNT_AMOUNT_NO_WAKALA from the header, with 0 for no row or a null value.
        /// </summary>
        public double GetDiscountwithNoWakala(DocumentHeaderModel model, OracleCommand command)
        {
            string where = model.GetWhereCond;

            string sql2 = " select " + DBSyntax.NVL + "(DISCOUNT_AMOUNT_NO_WAKALA,0) DISCOUNT_AMOUNT_NO_WAKALA from TK_DOC_HEADER_T " + where;
            double SPECIALDISCOUNTAMOUNT = 0;
            DataTable dtGHSummary = DB.ExecuteQuery(sql2, command);
            if (dtGHSummary.Rows.Count > 0 && dtGHSummary.Rows[0][0] != DBNull.Value)
                SPECIALDISCOUNTAMOUNT = Convert.ToDouble(dtGHSummary.Rows[0][0].ToString());
            return SPECIALDISCOUNTAMOUNT;
        }
        /// <summary>
        /// Sets each charge to its rate percent of the given gross, rounded to 2 places. Example: a
        /// rate of 2 on 754 gives 15.08.
        /// </summary>
        public void UpdateCharges(DocumentHeaderModel model, OracleCommand command, Double GrossContribution)
        {

            string where = model.GetWhereCond;


            string wakalaQry = " update GLAS_DOC_CHARGES_T  set CHARGES_AMOUNT = round(CHARGE_RATE*" + GrossContribution.ToString() + "/100,2) " + where;

            // On an alteration, every charge of the document is set to 0 whatever the gross.
            if (model.IsAlteration)
            {
                wakalaQry = " update GLAS_DOC_CHARGES_T  set CHARGES_AMOUNT = 0 " + where;
            }
            DB.ExecuteDML(wakalaQry, command);
        }

        
    }
}
