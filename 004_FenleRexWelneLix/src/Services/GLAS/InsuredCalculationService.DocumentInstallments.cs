/*
 * Builds a document's installment schedule in three levels, each summed from the level below: per
 * item, then per item branch, then per document. Each method reads the table the previous one
 * fills. insertItemwiseInstallments, insertItemBranchwiseInstallments,
 * UpdateNoWakalOnBranchInstallment and insertDocumentInstallments therefore run in that order for
 * a document, on the same command. At every level OSF is first summed and then recomputed from
 * that level's rounded totals.
 */
using System;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.WelneLix.Models.CyveNo;
using System.Linq;
namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {

        /// <summary>
        /// Drops benefit installments of zero days, then sums the rest into one row per item and
        /// installment serial, rounded to 8 decimals. It does not clear
        /// GLAS_DOC_ITEM_INSTALLMENTS_T before inserting.
        /// </summary>
        public void insertItemwiseInstallments( DocumentHeaderModel model, OracleCommand command)
        {
           string whereCond = model.GetWhereCond;
           // The delete runs before the sum, so zero-day rows never reach the item schedule.
           StringBuilder stb = new StringBuilder (" delete  FROM GLAS_DOC_ITEM_BENEFIT_INSTMT_T " ).Append ( whereCond ).Append ( " and INSTALLMENT_DAYS=0");
           DB.ExecuteDML(stb.ToString(), command);

           stb = new StringBuilder(" INSERT INTO GLAS_DOC_ITEM_INSTALLMENTS_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, "  );
           stb.Append(" ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ITEM_NO, SERIAL_NO, DUE_DATE, PERIOD_END_DATE,INSTALLMENT_DAYS,INSTALLMENT_TYPE,  CREATED_BY, CREATION_DATE,   ");
           stb.Append(" GROSS_CONTRIBUTION, SPECIAL_DISCOUNT, GROSS_CONT_AFTER_DISC, WAKALA_AMOUNT, QUOTA_SHARE_CONTRIBUTION, OSF, PTF, COMMISSION_AMOUNT) ");
           stb.Append(" SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, "  );
           stb.Append(" ITEM_NO, SERIAL_NO, DUE_DATE, PERIOD_END_DATE, INSTALLMENT_DAYS, INSTALLMENT_TYPE, CREATED_BY, ").Append(DBSyntax.GetSysdateSyntax()).Append (" CREATION_DATE,  ");
           stb.Append(" ROUND(sum(GROSS_CONTRIBUTION), 8) GC,ROUND(sum(SPECIAL_DISCOUNT), 8) sd ,ROUND(sum(GROSS_CONT_AFTER_DISC), 8) GCAFTERDS, ROUND(sum(WAKALA_AMOUNT), 8) WAKALA, ");
           stb.Append(" ROUND(sum(QUOTA_SHARE_CONTRIBUTION), 8) QS, ROUND(sum(OSF), 8) OSF, ROUND(sum(PTF), 8) PTF, ROUND(sum(COMMISSION_AMOUNT), 8) COMMISSION_AMOUNT "); 
           stb.Append(" FROM GLAS_DOC_ITEM_BENEFIT_INSTMT_T ").Append ( whereCond );
           stb.Append(" GROUP BY ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ");
           stb.Append("       ITEM_NO, SERIAL_NO, DUE_DATE, PERIOD_END_DATE, INSTALLMENT_DAYS, INSTALLMENT_TYPE, CREATED_BY ");
           stb.Append(" order by serial_no ");
           DB.ExecuteDML(stb.ToString(), command);

           // Item-level OSF is gross after discount less PTF, with nulls read as 0; no discount
           // with no wakala exists at this level.
           stb = new StringBuilder(" UPDATE GLAS_DOC_ITEM_INSTALLMENTS_T i SET OSF = nvl(GROSS_CONT_AFTER_DISC, 0)  - nvl(PTF, 0) ");
           stb.Append( whereCond );
           DB.ExecuteDML(stb.ToString(), command);

        }

        /// <summary>
        /// Sums item installments into one row per item branch and serial, joining each item to
        /// GLAS_DOC_INSURED_ITEMS_T for its ITEM_BRANCH_ID. Amounts are rounded to whole units,
        /// except commission, which keeps 8 decimals.
        /// </summary>
        public void insertItemBranchwiseInstallments(DocumentHeaderModel model, OracleCommand command)
        {
           string whereCond = model.GetWhereCondWithAlias ( "ii" , false );
           StringBuilder stb = new StringBuilder (" Insert into GLAS_DOC_ITEM_BRANCH_INSTMT_T(ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, " );
           stb.Append("      ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ITEM_BRANCH_ID, SERIAL_NO, DUE_DATE, INSTALLMENT_DAYS,PERIOD_END_DATE,INSTALLMENT_TYPE,  CREATED_BY, CREATION_DATE,   ");
           stb.Append("      GROSS_CONTRIBUTION, SPECIAL_DISCOUNT, GROSS_CONT_AFTER_DISC, WAKALA_AMOUNT, QUOTA_SHARE_CONTRIBUTION, OSF, PTF, COMMISSION_AMOUNT) ");
           stb.Append(" SELECT II.ORG_ID,II.BRANCH_ID,II.PRODUCT_CODE,II.SUB_PRODUCT_CODE,II.TAKAFUL_TYPE,II.DOCUMENT_TYPE,II.DOCUMENT_NO,II.RECORD_TYPE,II.DOCUMENT_YEAR,II.ISSUE_COUNT, " );
           stb.Append(" II.ENDORSEMENT_NO,II.APPLICATION_ID,I.ITEM_BRANCH_ID, II.SERIAL_NO,   ");
           string alterationDate = ToSqlStringLiteralContent(model.AlterationDate);
           // For installment type 'A', the due date is the header's alteration date, which must
           // match DateFormats.DD_MM_YYYY. The days then run inclusively from that date to the
           // period end, e.g. 10 March to 31 March gives 22. Other types take the group's earliest
           // due date and largest day count.
           stb.Append("  case when ii.INSTALLMENT_TYPE = 'A' then to_date('").Append ( alterationDate).Append("','" + DateFormats.DD_MM_YYYY + "') else min(II.DUE_DATE) end ,  ");
           stb.Append("  case when ii.INSTALLMENT_TYPE = 'A' then ( II.PERIOD_END_DATE - to_date('").Append( alterationDate).Append("','" + DateFormats.DD_MM_YYYY + "') +1 ) else max(II.INSTALLMENT_DAYS) end ,  ");
           stb.Append("  II.PERIOD_END_DATE,  II.INSTALLMENT_TYPE,II.CREATED_BY, ").Append(DBSyntax.GetSysdateSyntax() ).Append( " CREATION_DATE,  ");
           stb.Append("      ROUND(sum(ii.GROSS_CONTRIBUTION),0) GC,ROUND(sum(ii.SPECIAL_DISCOUNT),0) sd ,ROUND(sum(ii.GROSS_CONT_AFTER_DISC),0) GCAFTERDS, ROUND(sum(ii.WAKALA_AMOUNT),0) WAKALA, ");
           stb.Append("      ROUND(sum(ii.QUOTA_SHARE_CONTRIBUTION),0) QS, ROUND(sum(ii.OSF),0) OSF, ROUND(sum(ii.PTF),0) PTF, ROUND(sum(ii.COMMISSION_AMOUNT), 8) COMMISSION_AMOUNT  ");
           stb.Append(" FROM GLAS_DOC_ITEM_INSTALLMENTS_T ii, GLAS_DOC_INSURED_ITEMS_T i  ").Append( whereCond );
           stb.Append("      and i.ORG_ID = ii.ORG_ID and i.BRANCH_ID = ii.BRANCH_ID and i.PRODUCT_CODE = ii.PRODUCT_CODE and i.SUB_PRODUCT_CODE = ii.SUB_PRODUCT_CODE and i.TAKAFUL_TYPE = ii.TAKAFUL_TYPE ");
           stb.Append("      and i.DOCUMENT_TYPE = ii.DOCUMENT_TYPE and i.DOCUMENT_NO = ii.DOCUMENT_NO and i.RECORD_TYPE = ii.RECORD_TYPE  and i.DOCUMENT_YEAR = ii.DOCUMENT_YEAR and i.ENDORSEMENT_NO = ii.ENDORSEMENT_NO ");
           stb.Append("      and i.APPLICATION_ID = ii.APPLICATION_ID and i.ISSUE_COUNT = ii.ISSUE_COUNT and i.ITEM_NO = ii.ITEM_NO ");
           stb.Append(" GROUP BY ii.ORG_ID, ii.BRANCH_ID, ii.PRODUCT_CODE, ii.SUB_PRODUCT_CODE, ii.TAKAFUL_TYPE, ii.DOCUMENT_TYPE, ii.DOCUMENT_NO, ii.RECORD_TYPE, ii.DOCUMENT_YEAR, ii.ISSUE_COUNT, ii.ENDORSEMENT_NO, ");
           stb.Append("     ii.APPLICATION_ID, i.item_branch_id, ii.SERIAL_NO,  ii.PERIOD_END_DATE,  ii.INSTALLMENT_TYPE,ii.CREATED_BY ");
           stb.Append(" order by  i.item_branch_id, ii.INSTALLMENT_TYPE,serial_no ");
           DB.ExecuteDML(stb.ToString(), command);

           // OSF adds DISCOUNT_WITH_NO_WAKALA back. UpdateNoWakalOnBranchInstallment later moves
           // an amount from GROSS_CONT_AFTER_DISC into that column, so this sum stays the same.
           stb = new StringBuilder(" UPDATE GLAS_DOC_ITEM_BRANCH_INSTMT_T ii SET OSF = nvl(GROSS_CONT_AFTER_DISC, 0) + nvl(DISCOUNT_WITH_NO_WAKALA, 0) - nvl(PTF, 0) ");
           stb.Append( whereCond );
           DB.ExecuteDML(stb.ToString(), command);

        }

        /// <summary>
        /// Convert.ToString gives an empty string for null; otherwise each single quote is doubled
        /// so the text can sit inside a quoted SQL literal.
        /// </summary>
        private static string ToSqlStringLiteralContent(object value)
        {
            string text = Convert.ToString(value);
            return text == null ? string.Empty : text.Replace("'", "''");
        }
        

       /// <summary>
       /// Spreads a discount given with no wakala across the document's branch installments, in
       /// proportion to each row's gross after discount. It throws a CustomException when any
       /// wakala exists. It changes nothing when the discount or the total gross is 0.
       /// </summary>
       public void UpdateNoWakalOnBranchInstallment( double DiscountwihtNoWakala, DocumentHeaderModel model, OracleCommand command  )
        {
            string whereCond = model.GetWhereCond;
            double itemNetOwnRetention = 0;
            double wakalaAmount = 0;
            string strQuery = "SELECT sum(" + DBSyntax.NVL  +  "(GROSS_CONT_AFTER_DISC,0)) GROSS_CONTRIBUTION,sum(WAKALA_AMOUNT) WAKALA_AMOUNT FROM GLAS_DOC_ITEM_BRANCH_INSTMT_T " + model.GetWhereCond;
            DataTable dt = DB.ExecuteQuery(strQuery, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != System.DBNull.Value)
                    itemNetOwnRetention = Convert.ToDouble (dt.Rows[0][0].ToString());
                  if (dt.Rows[0][1] != System.DBNull.Value)
                    wakalaAmount = Convert.ToDouble (dt.Rows[0][1].ToString());
            }

            // This check comes before any update, so a rejected call leaves the rows untouched.
            if (wakalaAmount != 0 && (DiscountwihtNoWakala != 0  ))
            {
                throw new CustomException("cannot use Discount with No Wakala if Wakala exists. ");
            }

            if (itemNetOwnRetention != 0 && DiscountwihtNoWakala  != 0)
            {
                string strQueryupdt = " update GLAS_DOC_ITEM_BRANCH_INSTMT_T ";
                // Both SET expressions read the row's value before the update, so the share that
                // is stored is the same one subtracted. Each row is rounded to whole units
                // separately: a discount of 100 over a total of 1000 gives a row of 250 a share of
                // 25, leaving it at 225. The rounded shares may not add up to the discount
                // exactly.
                strQueryupdt += "  set DISCOUNT_WITH_NO_WAKALA = round(" + DiscountwihtNoWakala.ToString() + " * GROSS_CONT_AFTER_DISC / " + itemNetOwnRetention.ToString() + ",0)";
                strQueryupdt += "  , GROSS_CONT_AFTER_DISC = GROSS_CONT_AFTER_DISC - round(" + DiscountwihtNoWakala.ToString() + " * GROSS_CONT_AFTER_DISC / " + itemNetOwnRetention.ToString() + ",0)";                
                strQueryupdt += model.GetWhereCond;
                DB.ExecuteDML(strQueryupdt, command);
            }
        }

        /// <summary>
        /// Sums the branch installments into one document row per serial, rounded to 1 decimal,
        /// taking the earliest due date and the largest day count. It also only inserts.
        /// </summary>
        public void insertDocumentInstallments(DocumentHeaderModel model, OracleCommand command)
        {
          

           string whereCond = model.GetWhereCond;
           StringBuilder stb = new StringBuilder (" INSERT INTO GLAS_DOC_INSTALLMENTS_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, " );
           stb.Append(" ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, SERIAL_NO, DUE_DATE, PERIOD_END_DATE,INSTALLMENT_DAYS,INSTALLMENT_TYPE,  CREATED_BY, CREATION_DATE,   ");
           stb.Append(" GROSS_CONTRIBUTION, SPECIAL_DISCOUNT, GROSS_CONT_AFTER_DISC, WAKALA_AMOUNT, QUOTA_SHARE_CONTRIBUTION, OSF, PTF,DISCOUNT_WITH_NO_WAKALA,COMMISSION_AMOUNT) ");
           stb.Append(" SELECT ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ");
           stb.Append("  SERIAL_NO, min(DUE_DATE), PERIOD_END_DATE, max(INSTALLMENT_DAYS), INSTALLMENT_TYPE, CREATED_BY, ").Append ( DBSyntax.GetSysdateSyntax() ).Append ( " CREATION_DATE,  ");
           stb.Append(" ROUND(sum(GROSS_CONTRIBUTION), 1) GC,ROUND(sum(SPECIAL_DISCOUNT), 1) sd ,ROUND(sum(GROSS_CONT_AFTER_DISC), 1) GCAFTERDS, ROUND(sum(WAKALA_AMOUNT), 1) WAKALA, ");
           stb.Append(" ROUND(sum(QUOTA_SHARE_CONTRIBUTION), 1) QS, ROUND(sum(OSF), 1) OSF, ROUND(sum(PTF), 1) PFT, ROUND(sum(DISCOUNT_WITH_NO_WAKALA), 1) DISCOUNT_WITH_NO_WAKALA ");
           stb.Append(" ,ROUND(sum(COMMISSION_AMOUNT), 1) COMMISSION_AMOUNT ");
           stb.Append(" FROM GLAS_DOC_ITEM_BRANCH_INSTMT_T ").Append ( whereCond );
           stb.Append(" GROUP BY ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ");
           stb.Append("        SERIAL_NO, PERIOD_END_DATE, INSTALLMENT_TYPE, CREATED_BY ");
           stb.Append(" order by serial_no ");
           DB.ExecuteDML(stb.ToString(), command);

           // Recomputes document-level OSF from the rounded totals with the same formula as the
           // branch level.
           stb = new StringBuilder(" UPDATE GLAS_DOC_INSTALLMENTS_T i SET OSF = nvl(GROSS_CONT_AFTER_DISC, 0) + nvl(DISCOUNT_WITH_NO_WAKALA, 0) - nvl(PTF, 0) ");
           stb.Append( whereCond );
           DB.ExecuteDML(stb.ToString(), command);

        }

    }


}
