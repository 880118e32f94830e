/*
 * Copies a document's insured-benefit, underwriting, medical-detail and installment rows into rows
 * marked with record type 'O', then sets the 'O' figures from the 'D' and 'A' rows. It also sets
 * the header special discount, works out an FCL amount from treaty bands, checks a benefit's age
 * range and finds the service provider for an item branch. Each statement is SQL text with the
 * model's filter clauses appended, run by DB on the caller's OracleCommand, so it joins whatever
 * transaction that command carries. Statements run in sequence, and later ones read or update 'O'
 * rows written by earlier ones.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Data.OleDb;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.CyveNo;
using System.Text;
namespace FenleRex.WelneLix.Services.GLAS
{
	public partial class InsuredCalculationService 
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal
        /// without ending it early; a null value is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// The order of statements matters: the two benefit inserts must run before the MERGE,
        /// because the MERGE only updates 'O' benefit rows that already exist and has no WHEN NOT
        /// MATCHED branch. The items update touches only 'O' rows in GLAS_DOC_INSURED_ITEMS_T, and
        /// this method inserts none there, so those rows must already exist.
        /// </summary>
        public void updateDatainOrignalRecord(DocumentHeaderModel model,OracleCommand command)
        {
            // Appended straight after a table alias, so the clause from GetWhereCond has to carry
            // its own WHERE keyword; the same holds for GetWhereCondWihoutRecordType, which later
            // statements extend with "and" or "AND".
            string strToUse = model.GetWhereCond;
            // Copies each benefit row that strToUse selects, changing only RECORD_TYPE to 'O'. The
            // INSERT column list and the SELECT list are matched by position, so a column added to
            // one list must go in the same place in the other.
            StringBuilder sbSQL = new StringBuilder(" insert into GLAS_DOC_INSURED_BENEFIT_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, ");
            sbSQL.Append(" SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ITEM_NO, ");
            sbSQL.Append(" BENEFIT_CODE,CREATED_BY,CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE,SUM_ASSURED, BASIC_CONTRIBUTION, GROSS_CONTRIBUTION, CALCULATED_SA, ");
            sbSQL.Append(" NET_RATE, NET_CONTRIBUTION,GROSS_RATE, RETENTION_SA, RETENTION_CONTRIBUTION,QUOTA_SHARE_SA, QUOTA_SHARE_CONTRIBUTION, ACTUAL_RI_RATE, BASIC_SA, ");
            sbSQL.Append(" GR_AS_PER_BSA, ITEM_EFFECTIVE_DAYS,DOC_TOTAL_DAYS,COMMISSION_AMOUNT) ");
            sbSQL.Append(" SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE,");
            sbSQL.Append(" DOCUMENT_NO, 'O' RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID,  ");
            sbSQL.Append(" ITEM_NO, BENEFIT_CODE, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE,  ");
            sbSQL.Append(" SUM_ASSURED, BASIC_CONTRIBUTION, GROSS_CONTRIBUTION, CALCULATED_SA, NET_RATE, NET_CONTRIBUTION,  ");
            sbSQL.Append(" GROSS_RATE, RETENTION_SA, RETENTION_CONTRIBUTION, QUOTA_SHARE_SA, QUOTA_SHARE_CONTRIBUTION, ACTUAL_RI_RATE,  ");
            sbSQL.Append(" BASIC_SA, GR_AS_PER_BSA, ITEM_EFFECTIVE_DAYS, DOC_TOTAL_DAYS ,COMMISSION_AMOUNT ");
            sbSQL.Append(" FROM GLAS_DOC_INSURED_BENEFIT_T insBen " + strToUse);

            DB.ExecuteDML(sbSQL.ToString(), command);


            // Adds 'O' rows for 'D' benefit rows that have no 'A' row with the same key, with
            // SUM_ASSURED forced to 0. For example, if item 3 has benefit Y only as 'D', it gets
            // an 'O' row with sum assured 0; if benefit X has both 'D' and 'A' rows, this
            // statement skips it.
            sbSQL = new StringBuilder(" insert into GLAS_DOC_INSURED_BENEFIT_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, ");
            sbSQL.Append(" SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ITEM_NO, ");
            sbSQL.Append(" BENEFIT_CODE,CREATED_BY,CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE,SUM_ASSURED, BASIC_CONTRIBUTION, GROSS_CONTRIBUTION, CALCULATED_SA, ");
            sbSQL.Append(" NET_RATE, NET_CONTRIBUTION,GROSS_RATE, RETENTION_SA, RETENTION_CONTRIBUTION,QUOTA_SHARE_SA, QUOTA_SHARE_CONTRIBUTION, ACTUAL_RI_RATE, BASIC_SA, ");
            sbSQL.Append(" GR_AS_PER_BSA, ITEM_EFFECTIVE_DAYS,DOC_TOTAL_DAYS,COMMISSION_AMOUNT) ");
            sbSQL.Append(" SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE,");
            sbSQL.Append(" DOCUMENT_NO, 'O' RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID,  ");
            sbSQL.Append(" ITEM_NO, BENEFIT_CODE, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE,  ");
            sbSQL.Append(" 0 SUM_ASSURED, BASIC_CONTRIBUTION, GROSS_CONTRIBUTION, CALCULATED_SA, NET_RATE, NET_CONTRIBUTION,  ");
            sbSQL.Append(" GROSS_RATE, RETENTION_SA, RETENTION_CONTRIBUTION, QUOTA_SHARE_SA, QUOTA_SHARE_CONTRIBUTION, ACTUAL_RI_RATE,  ");
            sbSQL.Append(" BASIC_SA, GR_AS_PER_BSA, ITEM_EFFECTIVE_DAYS, DOC_TOTAL_DAYS ,COMMISSION_AMOUNT ");
            sbSQL.Append(" FROM GLAS_DOC_INSURED_BENEFIT_T insBen " + model.GetWhereCondWihoutRecordType + " and RECORD_TYPE='D' AND NOT EXISTS ");
            // The correlated check matches on every key column except RECORD_TYPE, which is fixed
            // to 'A'. Dropping any column here would let an 'A' row for another item or benefit
            // block the copy.
            sbSQL.Append(" (select 'x' from GLAS_DOC_INSURED_BENEFIT_T insBena   ");
            sbSQL.Append(" WHERE     insBena.ORG_ID = insBen.ORG_ID ");
            sbSQL.Append(" AND insBena.BRANCH_ID = insBen.BRANCH_ID ");
            sbSQL.Append(" AND insBena.PRODUCT_CODE = insBen.PRODUCT_CODE ");
            sbSQL.Append(" AND insBena.SUB_PRODUCT_CODE = insBen.SUB_PRODUCT_CODE ");
            sbSQL.Append(" AND insBena.TAKAFUL_TYPE = insBen.TAKAFUL_TYPE ");
            sbSQL.Append(" AND insBena.DOCUMENT_TYPE = insBen.DOCUMENT_TYPE ");
            sbSQL.Append(" AND insBena.DOCUMENT_NO = insBen.DOCUMENT_NO ");
            sbSQL.Append(" AND insBena.RECORD_TYPE = 'A' ");
            sbSQL.Append(" AND insBena.DOCUMENT_YEAR = insBen.DOCUMENT_YEAR ");
            sbSQL.Append(" AND insBena.ISSUE_COUNT = insBen.ISSUE_COUNT ");
            sbSQL.Append(" AND insBena.ENDORSEMENT_NO = insBen.ENDORSEMENT_NO ");
            sbSQL.Append(" AND insBena.APPLICATION_ID = insBen.APPLICATION_ID ");
            sbSQL.Append(" AND insBena.ITEM_NO = insBen.ITEM_NO ");
            sbSQL.Append(" AND insBena.BENEFIT_CODE = insBen.BENEFIT_CODE) ");

            DB.ExecuteDML(sbSQL.ToString(), command);

            // Copies the underwriting benefit rows selected by strToUse as 'O', including the
            // loading, decision and observation columns. There is no 'D'-only step here, unlike
            // the plain benefit table.
            sbSQL = new StringBuilder(" insert into GLAS_DOC_INSURED_BENEFIT_UW_T (ORG_ID, BRANCH_ID, PRODUCT_CODE,  ");
            sbSQL.Append(" SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ITEM_NO, ");
            sbSQL.Append(" BENEFIT_CODE,CREATED_BY,CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE,SUM_ASSURED, BASIC_CONTRIBUTION, GROSS_CONTRIBUTION, CALCULATED_SA, ");
            sbSQL.Append(" NET_RATE, NET_CONTRIBUTION,GROSS_RATE, RETENTION_SA, RETENTION_CONTRIBUTION,QUOTA_SHARE_SA, QUOTA_SHARE_CONTRIBUTION,  ");
            sbSQL.Append(" UW_LOADING_RATE, UW_LOADING_CONTRIBUTION, TOTAL_GROSS_CONTRIBUTION, TOTAL_NET_CONTRIBUTION,  ");
            sbSQL.Append(" DECISION_CODE, ACTUAL_RI_RATE, EFFECTIVE_DATE, GR_AS_PER_BSA, ITEM_EFFECTIVE_DAYS, DOC_TOTAL_DAYS,  ");
            sbSQL.Append(" OBSERVATION, UW_LOADING_NET_RATE, UW_LOADING_NET_CONTRIBUTION,UW_LOADING_GROSS_RATE )");
            sbSQL.Append(" SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE,");
            sbSQL.Append(" DOCUMENT_NO, 'O' RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID,  ");
            sbSQL.Append(" ITEM_NO, BENEFIT_CODE, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE,  ");
            sbSQL.Append(" SUM_ASSURED, BASIC_CONTRIBUTION, GROSS_CONTRIBUTION, CALCULATED_SA, NET_RATE, NET_CONTRIBUTION,  ");
            sbSQL.Append(" GROSS_RATE, RETENTION_SA, RETENTION_CONTRIBUTION, QUOTA_SHARE_SA, QUOTA_SHARE_CONTRIBUTION, ");
            sbSQL.Append(" UW_LOADING_RATE, UW_LOADING_CONTRIBUTION, TOTAL_GROSS_CONTRIBUTION, TOTAL_NET_CONTRIBUTION,  ");
            sbSQL.Append(" DECISION_CODE, ACTUAL_RI_RATE, EFFECTIVE_DATE, GR_AS_PER_BSA, ITEM_EFFECTIVE_DAYS, DOC_TOTAL_DAYS,  ");
            sbSQL.Append(" OBSERVATION, UW_LOADING_NET_RATE, UW_LOADING_NET_CONTRIBUTION,UW_LOADING_GROSS_RATE ");
            sbSQL.Append(" FROM GLAS_DOC_INSURED_BENEFIT_UW_T insBen " + strToUse);
            DB.ExecuteDML(sbSQL.ToString(), command);




            // Copies the medical detail rows selected by strToUse as 'O', keeping UW code, status,
            // display order and service provider.
            sbSQL = new StringBuilder(" insert into GLAS_DOC_MED_DTL_T ( ");
            sbSQL.Append(" ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR,  ");
            sbSQL.Append(" ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ITEM_NO, UW_CODE, UW_STATUS, CREATED_BY, CREATION_DATE,  DISPLAY_ORDER, SERVICE_PROVIDER ");
            sbSQL.Append(" )");
            sbSQL.Append(" SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE,");
            sbSQL.Append(" DOCUMENT_NO, 'O' RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID,  ");
            sbSQL.Append(" ITEM_NO,  UW_CODE, UW_STATUS, CREATED_BY, CREATION_DATE,  DISPLAY_ORDER, SERVICE_PROVIDER ");
            sbSQL.Append(" FROM GLAS_DOC_MED_DTL_T insBen " + strToUse);
            DB.ExecuteDML(sbSQL.ToString(), command);



            // Joins an inner row ib to the outer row ii on the document key; only strToUse2 is
            // used, and it adds ITEM_NO and RECORD_TYPE 'A' so that each scalar subquery reads the
            // 'A' row of the same item. In Oracle, a scalar subquery that returns more than one
            // row raises an error, so at most one 'A' row per item may exist.
            string subQuery = "ib.ORG_ID = ii.ORG_ID and ib.BRANCH_ID = ii.BRANCH_ID and ib.PRODUCT_CODE = ii.PRODUCT_CODE and ib.SUB_PRODUCT_CODE = ii.SUB_PRODUCT_CODE and ib.TAKAFUL_TYPE = ii.TAKAFUL_TYPE and ib.DOCUMENT_TYPE = ii.DOCUMENT_TYPE and ib.DOCUMENT_NO = ii.DOCUMENT_NO and ib.DOCUMENT_YEAR = ii.DOCUMENT_YEAR and ib.ENDORSEMENT_NO = ii.ENDORSEMENT_NO and ib.APPLICATION_ID = ii.APPLICATION_ID and ib.ISSUE_COUNT = ii.ISSUE_COUNT  ";
            string strToUse2 = subQuery + " and ib.ITEM_NO = ii.ITEM_NO  and ib.RECORD_TYPE = 'A' ";
            sbSQL = new StringBuilder("update GLAS_DOC_INSURED_ITEMS_T  ii set  ");
            // NVL turns a missing 'A' row into 0 for every column except AGE, which has no NVL.
            // For example, an 'O' item with no 'A' counterpart ends up with SUM_INSURED 0, FCL 0
            // and AGE null.
            sbSQL.Append("SUM_INSURED = ").Append(DBSyntax.NVL).Append("( (select SUM_INSURED from GLAS_DOC_INSURED_ITEMS_T ib where " + strToUse2 + " ) ,0)");
            sbSQL.Append(",AGE =  (select AGE from GLAS_DOC_INSURED_ITEMS_T ib where " + strToUse2 + " ) ");
            sbSQL.Append(",OVER_AGE_TAG = ").Append(DBSyntax.NVL).Append("( (select OVER_AGE_TAG from GLAS_DOC_INSURED_ITEMS_T ib where " + strToUse2 + " ) ,0)");
            sbSQL.Append(",BELOW_AGE_TAG = ").Append(DBSyntax.NVL).Append("( (select BELOW_AGE_TAG from GLAS_DOC_INSURED_ITEMS_T ib where " + strToUse2 + " ) ,0)");
            sbSQL.Append(",OVER_FCL_TAG = ").Append(DBSyntax.NVL).Append("( (select OVER_FCL_TAG from GLAS_DOC_INSURED_ITEMS_T ib where " + strToUse2 + " ) ,0)");
            sbSQL.Append(",FCL = ").Append(DBSyntax.NVL).Append("( (select FCL from GLAS_DOC_INSURED_ITEMS_T ib where " + strToUse2 + " ) ,0)");
            sbSQL.Append(",APPROVED_SA = ").Append(DBSyntax.NVL).Append("( (select APPROVED_SA from GLAS_DOC_INSURED_ITEMS_T ib where " + strToUse2 + " ) ,0)");
            // This filter applies to the outer ii rows, so only 'O' items of the document are
            // changed.
            sbSQL.Append(model.GetWhereCondWihoutRecordType + " AND RECORD_TYPE = 'O' ");
            DB.ExecuteDML(sbSQL.ToString(), command);


            // Sums the 'D' and 'A' rows per benefit key and writes the totals onto the matching
            // 'O' row. For example, a benefit with 'D' gross contribution 100 and 'A' gross
            // contribution 40 gets 140 on its 'O' row. Only the five summed columns change;
            // SUM_ASSURED and the rates keep the values copied earlier.
            sbSQL = new StringBuilder("MERGE INTO GLAS_DOC_INSURED_BENEFIT_T insBen ");
            // The literal 'O' in the source lets the ON clause match the target row's RECORD_TYPE
            // against it, so only 'O' rows are updated.
            sbSQL.Append(" USING(SELECT ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,'O' RECORD_TYPE,DOCUMENT_YEAR, ");
            sbSQL.Append(" ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,ITEM_NO,BENEFIT_CODE, ");
            sbSQL.Append(" SUM(GROSS_CONTRIBUTION) GROSS_CONTRIBUTION,SUM(NET_CONTRIBUTION) NET_CONTRIBUTION,SUM(COMMISSION_AMOUNT) COMMISSION_AMOUNT, ");
            sbSQL.Append(" SUM(RETENTION_CONTRIBUTION) RETENTION_CONTRIBUTION,SUM(QUOTA_SHARE_CONTRIBUTION) QUOTA_SHARE_CONTRIBUTION ");
            sbSQL.Append(" FROM GLAS_DOC_INSURED_BENEFIT_T " + model.GetWhereCondWihoutRecordType + " AND RECORD_TYPE IN('D', 'A') ");
            sbSQL.Append(" GROUP BY ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,DOCUMENT_YEAR,  ");
            sbSQL.Append(" ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,ITEM_NO,BENEFIT_CODE) s_data  ");
            sbSQL.Append(" ON(insBen.ORG_ID = s_data.ORG_ID AND insBen.BRANCH_ID = s_data.BRANCH_ID  ");
            sbSQL.Append(" AND insBen.PRODUCT_CODE = s_data.PRODUCT_CODE AND insBen.SUB_PRODUCT_CODE = s_data.SUB_PRODUCT_CODE  ");
            sbSQL.Append(" AND insBen.TAKAFUL_TYPE = s_data.TAKAFUL_TYPE AND insBen.DOCUMENT_TYPE = s_data.DOCUMENT_TYPE  ");
            sbSQL.Append(" AND insBen.DOCUMENT_NO = s_data.DOCUMENT_NO AND insBen.RECORD_TYPE = s_data.RECORD_TYPE  ");
            sbSQL.Append(" AND insBen.DOCUMENT_YEAR = s_data.DOCUMENT_YEAR AND insBen.ENDORSEMENT_NO = s_data.ENDORSEMENT_NO  ");
            sbSQL.Append(" AND insBen.ISSUE_COUNT = s_data.ISSUE_COUNT AND insBen.ITEM_NO = s_data.ITEM_NO  ");
            sbSQL.Append(" AND insBen.BENEFIT_CODE = s_data.BENEFIT_CODE             )  ");
            sbSQL.Append(" WHEN MATCHED THEN ");
            sbSQL.Append(" UPDATE SET ");
            sbSQL.Append(" GROSS_CONTRIBUTION = S_DATA.GROSS_CONTRIBUTION, ");
            sbSQL.Append(" NET_CONTRIBUTION = S_DATA.NET_CONTRIBUTION, ");
            sbSQL.Append(" COMMISSION_AMOUNT = S_DATA.COMMISSION_AMOUNT, ");
            sbSQL.Append(" RETENTION_CONTRIBUTION = S_DATA.RETENTION_CONTRIBUTION, ");
            sbSQL.Append(" QUOTA_SHARE_CONTRIBUTION = S_DATA.QUOTA_SHARE_CONTRIBUTION ");
            DB.ExecuteDML(sbSQL.ToString(), command);

            // Builds one 'O' installment row for each group of 'D' and 'A' rows with the same
            // schedule key (serial number, due date, period end, type), summing every amount
            // column. INSTALLMENT_DAYS comes from 'A' rows only: a group with 'D' days 30 and 'A'
            // days 31 gets 31, and a group with only 'D' rows gets 0.
            sbSQL = new StringBuilder(" INSERT INTO GLAS_DOC_INSTALLMENTS_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, ");
            sbSQL.Append(" DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID,  ");
            sbSQL.Append(" SERIAL_NO, DUE_DATE, PERIOD_END_DATE, INSTALLMENT_DAYS,  INSTALLMENT_TYPE,  ");
            sbSQL.Append(" GROSS_CONTRIBUTION, SPECIAL_DISCOUNT, GROSS_CONT_AFTER_DISC ,WAKALA_AMOUNT,QUOTA_SHARE_CONTRIBUTION, OSF, PTF,COMMISSION_AMOUNT)  ");
            sbSQL.Append(" SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, ");
            sbSQL.Append(" DOCUMENT_NO, 'O' RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ");
            sbSQL.Append(" SERIAL_NO, DUE_DATE, PERIOD_END_DATE, max(case when RECORD_TYPE = 'A' then INSTALLMENT_DAYS else 0 end )INSTALLMENT_DAYS,  INSTALLMENT_TYPE, ");
            sbSQL.Append(" SUM(GROSS_CONTRIBUTION) GROSS_CONTRIBUTION, SUM(SPECIAL_DISCOUNT) SPECIAL_DISCOUNT, SUM(GROSS_CONT_AFTER_DISC) GROSS_CONT_AFTER_DISC , ");
            sbSQL.Append(" SUM(WAKALA_AMOUNT) WAKALA_AMOUNT,SUM(QUOTA_SHARE_CONTRIBUTION) QUOTA_SHARE_CONTRIBUTION, SUM(OSF) OSF, SUM(PTF) PTF, SUM(COMMISSION_AMOUNT) COMMISSION_AMOUNT ");
            sbSQL.Append(" FROM GLAS_DOC_INSTALLMENTS_T insBen " + model.GetWhereCondWihoutRecordType + " AND RECORD_TYPE IN('D', 'A') ");
            sbSQL.Append(" GROUP BY ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ");
            sbSQL.Append(" ENDORSEMENT_NO, APPLICATION_ID,  SERIAL_NO, DUE_DATE, PERIOD_END_DATE,  INSTALLMENT_TYPE ");
            DB.ExecuteDML(sbSQL.ToString(), command);
            // Same aggregation for the item-branch schedule, with ITEM_BRANCH_ID added to the
            // grouping so that each branch keeps its own 'O' row per installment.
            sbSQL = new StringBuilder(" INSERT INTO GLAS_DOC_ITEM_BRANCH_INSTMT_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, ");
            sbSQL.Append(" DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID,  ");
            sbSQL.Append(" ITEM_BRANCH_ID, SERIAL_NO, DUE_DATE, PERIOD_END_DATE, INSTALLMENT_DAYS,  INSTALLMENT_TYPE,  ");
            sbSQL.Append(" GROSS_CONTRIBUTION, SPECIAL_DISCOUNT, GROSS_CONT_AFTER_DISC ,WAKALA_AMOUNT,QUOTA_SHARE_CONTRIBUTION, OSF, PTF, COMMISSION_AMOUNT)  ");
            sbSQL.Append(" SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, ");
            sbSQL.Append(" DOCUMENT_NO, 'O' RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ");
            sbSQL.Append(" ITEM_BRANCH_ID, SERIAL_NO, DUE_DATE, PERIOD_END_DATE,  max(case when RECORD_TYPE = 'A' then INSTALLMENT_DAYS else 0 end ) INSTALLMENT_DAYS,  INSTALLMENT_TYPE, ");
            sbSQL.Append(" SUM(GROSS_CONTRIBUTION) GROSS_CONTRIBUTION, SUM(SPECIAL_DISCOUNT) SPECIAL_DISCOUNT, SUM(GROSS_CONT_AFTER_DISC) GROSS_CONT_AFTER_DISC , ");
            sbSQL.Append(" SUM(WAKALA_AMOUNT) WAKALA_AMOUNT,SUM(QUOTA_SHARE_CONTRIBUTION) QUOTA_SHARE_CONTRIBUTION, SUM(OSF) OSF, SUM(PTF) PTF, SUM(COMMISSION_AMOUNT) COMMISSION_AMOUNT ");
            sbSQL.Append(" FROM GLAS_DOC_ITEM_BRANCH_INSTMT_T insBen " + model.GetWhereCondWihoutRecordType + " AND RECORD_TYPE IN('D', 'A') ");
            sbSQL.Append(" GROUP BY ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ");
            sbSQL.Append(" ENDORSEMENT_NO, APPLICATION_ID, ITEM_BRANCH_ID, SERIAL_NO, DUE_DATE, PERIOD_END_DATE,   INSTALLMENT_TYPE ");
            DB.ExecuteDML(sbSQL.ToString(), command);
            // Same aggregation again for the per-item schedule, grouped by ITEM_NO in place of the
            // branch.
            sbSQL = new StringBuilder(" INSERT INTO GLAS_DOC_ITEM_INSTALLMENTS_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, ");
            sbSQL.Append(" DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID,  ");
            sbSQL.Append(" ITEM_NO, SERIAL_NO, DUE_DATE, PERIOD_END_DATE, INSTALLMENT_DAYS,  INSTALLMENT_TYPE,  ");
            sbSQL.Append(" GROSS_CONTRIBUTION, SPECIAL_DISCOUNT, GROSS_CONT_AFTER_DISC ,WAKALA_AMOUNT,QUOTA_SHARE_CONTRIBUTION, OSF, PTF, COMMISSION_AMOUNT)  ");
            sbSQL.Append(" SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, ");
            sbSQL.Append(" DOCUMENT_NO, 'O' RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ");
            sbSQL.Append(" ITEM_NO, SERIAL_NO, DUE_DATE, PERIOD_END_DATE,  max(case when RECORD_TYPE = 'A' then INSTALLMENT_DAYS else 0 end ) INSTALLMENT_DAYS,  INSTALLMENT_TYPE, ");
            sbSQL.Append(" SUM(GROSS_CONTRIBUTION) GROSS_CONTRIBUTION, SUM(SPECIAL_DISCOUNT) SPECIAL_DISCOUNT, SUM(GROSS_CONT_AFTER_DISC) GROSS_CONT_AFTER_DISC , ");
            sbSQL.Append(" SUM(WAKALA_AMOUNT) WAKALA_AMOUNT,SUM(QUOTA_SHARE_CONTRIBUTION) QUOTA_SHARE_CONTRIBUTION, SUM(OSF) OSF, SUM(PTF) PTF , SUM(COMMISSION_AMOUNT) COMMISSION_AMOUNT ");
            sbSQL.Append(" FROM GLAS_DOC_ITEM_INSTALLMENTS_T insBen " + model.GetWhereCondWihoutRecordType + " AND RECORD_TYPE IN('D', 'A') ");
            sbSQL.Append(" GROUP BY ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, DOCUMENT_YEAR, ISSUE_COUNT, ");
            sbSQL.Append(" ENDORSEMENT_NO, APPLICATION_ID, ITEM_NO, SERIAL_NO, DUE_DATE, PERIOD_END_DATE,   INSTALLMENT_TYPE ");
            DB.ExecuteDML(sbSQL.ToString(), command);
        }
        /// <summary>
        /// Sets the header's SPECIALDISCOUNTAMOUNT on the rows GetWhereCond selects and stamps the
        /// current user and the database sysdate.
        /// </summary>
        public void UpdateSpecialDiscount(DocumentHeaderModel model, OracleCommand command)
        {
            string strToUse = model.GetWhereCond;
            // Treats SPECIALDISCOUNT as a percentage of GROSS_CONTRIBUTION, rounded to whole
            // units. For example, 5 on 12,345 gives 617.25, stored as 617. When the percentage is
            // null or 0, the existing amount is kept.
            string strSQL = " update TK_DOC_HEADER_T  set SPECIALDISCOUNTAMOUNT = case when " + DBSyntax.NVL + "(SPECIALDISCOUNT,0) <>0 then  round(SPECIALDISCOUNT*GROSS_CONTRIBUTION/100,0) else SPECIALDISCOUNTAMOUNT end,LAST_UPDATED_BY='" + EscapeSql(UserGlobals.GetUserName()) + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + strToUse;
            // For an alteration, the statement built above is replaced by one that sets the
            // discount amount to 0 whatever the percentage.
            if (model.IsAlteration)
            {
                strSQL = " update TK_DOC_HEADER_T  set SPECIALDISCOUNTAMOUNT = 0,LAST_UPDATED_BY='" + EscapeSql(UserGlobals.GetUserName()) + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + strToUse;
            }
            DB.ExecuteDML(strSQL, command);
        }
        /// <summary>
        /// Finds the treaty band whose LIVES_FROM to LIVES_TO range contains the insured count and
        /// returns the rounded per-person sum assured times FACTOR, capped at MAX_LIMIT. For
        /// example, SA 1,000,000 over 40 persons gives 25,000; with factor 3 that is 75,000, capped
        /// to 60,000 when MAX_LIMIT is 60,000. The result is 0 when no band matches or FACTOR is
        /// null.
        /// </summary>
        public double CalculateFCL(int TotalInsuredPerson, double SA, DocumentHeaderModel model, OracleCommand command)
        {
            double calculateFLC = 0;
            // Prefixes the document filter with alias "a" so the benefit table can be joined to
            // the treaty table by appending "and" conditions.
            string strToUse = model.GetWhereCondWithAlias("a", false);
            string strSQL = " select b.LIVES_FROM,b.LIVES_TO,b.FACTOR,b.MAX_LIMIT from GLAS_DOC_BENEFIT_T a ";

            strSQL += " ,GLAS_TREATY_FCL_T b ";
            strSQL += strToUse;
            strSQL += " and a.ORG_ID = b.ORG_ID ";
            strSQL += " and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE ";
            // Only the benefit with BENEFIT_TYPE 'B' supplies the treaty link. If several rows
            // come back, only the first is used below.
            strSQL += " and a.BENEFIT_TYPE='B' ";
            // Both band ends are inclusive: with bands 1–50 and 51–100, a count of 50 falls in the
            // first band.
            strSQL = strSQL + " and to_number('" + TotalInsuredPerson.ToString() + "') between b.LIVES_FROM and b.LIVES_TO ";

            DataTable dt = DB.ExecuteQuery(strSQL, command);
            if (dt.Rows.Count > 0)
            {
                // The TotalInsuredPerson > 0 check keeps the division below from dividing by zero;
                // a count of 0 or less returns 0.
                if (dt.Rows[0]["FACTOR"] != System.DBNull.Value && TotalInsuredPerson > 0)
                {
                    // A fractional FACTOR is converted to a whole number by Convert.ToInt32 before
                    // the multiplication.
                    int factor = Convert.ToInt32(dt.Rows[0]["FACTOR"]);
                    double maxLimit = Convert.ToDouble(dt.Rows[0]["MAX_LIMIT"]);
                    // The per-person share is passed through RoundingExtensions.Round with 0
                    // decimals before the factor is applied, so the cap is compared against a
                    // whole-unit amount times the factor.
                    double currentValue = RoundingExtensions.Round(SA / TotalInsuredPerson, 0);
                    calculateFLC = currentValue * factor;
                    if (calculateFLC > maxLimit)
                        calculateFLC = maxLimit;
                }
            }
            return calculateFLC;
        }
        /// <summary>
        /// Both age bounds are inclusive: with AGE_FROM 18 and AGE_TO 60, ages 18 and 60 qualify
        /// and 61 does not.
        /// </summary>
        public bool IsBenefitQualified(int ItemAge, BenefitDataModel model)
        {
            return ItemAge >= model.AGE_FROM && ItemAge <= model.AGE_TO;
        }
        /// <summary>
        /// Looks up the client's business unit for the item branch to get its country, state and
        /// city, then reads the SERVICE_PROVIDER for that city. It returns null when either lookup
        /// finds no row. Only the first row of each result is used.
        /// </summary>
        public string GetMedicalBody(string ItemBranchId, DocumentHeaderModel model, OracleCommand command)
        {
            // PartyCode and ItemBranchId go through EscapeSql so that a quote inside them cannot
            // end the SQL literal.
            string strSQL = " select COUNTRY_CODE, STATE_CODE, CITY_CODE from GLAS_CLIENT_BUS_UNIT_T where ORG_ID='" + model.OrgId.ToString() + "' and CLIENT_CODE='" + EscapeSql(model.PartyCode) + "' and BUS_UNIT_CODE='" + EscapeSql(ItemBranchId) + "'  ";
            DataTable dt = DB.ExecuteQuery(strSQL, command);
            if (dt.Rows.Count > 0)
            {
                string countryCode = dt.Rows[0][0].ToString();
                string stateCode = dt.Rows[0][1].ToString();
                string cityCode = dt.Rows[0][2].ToString();
                // The location codes read in the first query are escaped again before being placed
                // in the second query's text.
                strSQL = "select SERVICE_PROVIDER from COUNTRY_CITY_T where COUNTRY_CODE='" + EscapeSql(countryCode) + "' and STATE_CODE='" + EscapeSql(stateCode) + "' and CITY_CODE='" + EscapeSql(cityCode) + "' ";
                DataTable dt2 = DB.ExecuteQuery(strSQL, command);
                if (dt2.Rows.Count > 0)
                {
                    return dt2.Rows[0][0].ToString();
                }
            }
            return null;
        }
    }
}
