/*
 * Reads, validates and updates settlement header rows keyed by organisation, branch and settlement
 * number. Every statement is built as SQL text, with string values passed through SqlText before
 * they are placed inside quotes. UnLockSettlement and CancelSettlement each run a single UPDATE
 * inside a transaction opened by TransactionHandler. ValidateSettlement runs on an OracleCommand
 * that the caller supplies. The lookup and read methods return a DataTable with dates already
 * formatted by to_char in the DateFormats layouts. Only GetLookUp reads GL_DOC_SETTLEMENT_HD_T;
 * every other method uses TK_DOC_SETTLEMENT_HD_T.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class SettlementEntryGLService
    {
        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL literal by doubling each quote, so
        /// O'Neil becomes O''Neil. A null value becomes an empty string, which gives '' in the
        /// query.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Sets LOCK_FLAG to N on the matching settlement. If no row matches the keys, the update
        /// changes nothing and raises no error.
        /// </summary>
        public void UnLockSettlement(SettlementEntryILDataModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            // The body gets its OracleCommand from TransactionHandler, so the UPDATE runs inside
            // the transaction that ExecuteTransaction manages.
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string sql = "update TK_DOC_SETTLEMENT_HD_T SET ";
                sql += "LOCK_FLAG='N' ";
                // ORG_ID and BRANCH_ID are written as bare numbers here, while SETT_NO is quoted
                // and escaped.
                sql += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                sql += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                sql += "AND SETT_NO='" + SqlText(record.SETT_NO) + "'  ";
                DB.ExecuteDML(sql,command);
            };

            transactionHandler.ExecuteTransaction(transBody);
        }

        /// <summary>
        /// Checks a stored settlement against the suspense held on its document. It throws
        /// CustomException on the first rule broken. If no row matches the keys, nothing is checked
        /// and no error is raised.
        /// </summary>
        public void ValidateSettlement(SettlementEntryILDataModel record, OracleCommand command)
        {
            string query = "select SETT_AMOUNT, PMD_REF_NO, SETT_TYPE from TK_DOC_SETTLEMENT_HD_T ";
            query += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
            query += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
            query += "AND SETT_NO='" + SqlText(record.SETT_NO) + "'  ";
            DataTable dt = DB.ExecuteQuery(query, command);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // The checks run in a fixed order: reference, type, then amount. A row with
                // several blank fields therefore reports only the missing reference.
                if (dr["PMD_REF_NO"] == DBNull.Value)
                    throw new CustomException("PMD Not Found on Settlement");

                if (dr["SETT_TYPE"] == DBNull.Value || String.IsNullOrEmpty(dr["SETT_TYPE"].ToString()))
                    throw new CustomException("Settlement Type Not Found on Settlement");

                if (dr["SETT_AMOUNT"] == DBNull.Value || string.IsNullOrEmpty(dr["SETT_AMOUNT"].ToString()))
                    throw new CustomException("Settlement Amount Not Found on Settlement");

                string PMD_REF_NO = dr["PMD_REF_NO"].ToString();
                // These conversions throw a FormatException if the stored text is not numeric.
                // That exception is not a CustomException.
                int SETT_TYPE = Convert.ToInt32(dr["SETT_TYPE"].ToString());
                double SETT_AMOUNT = Convert.ToDouble(dr["SETT_AMOUNT"].ToString());
                DocumentHeaderModelILAS docr = DocHeaderUtilityILAS.GetDocObjGL(record.ORG_ID, record.BRANCH_ID, PMD_REF_NO, "O", command);
                // docrp starts out as the same document as docr. For a policy it is replaced by
                // the document named in BaseDocNo. The proposal suspense checks below therefore
                // use the base document for a policy, and the document itself otherwise.
                DocumentHeaderModelILAS docrp = DocHeaderUtilityILAS.GetDocObjGL(record.ORG_ID, record.BRANCH_ID, PMD_REF_NO, "O", command);
                if (docr.IsPolicy)
                    docrp = DocHeaderUtilityILAS.GetDocObjGL(record.ORG_ID, record.BRANCH_ID, docr.BaseDocNo, "O", command);

                // The type must fit the document kind before any amount is compared.
                if (docr.IsPolicy && (SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PROPOSAL_SUSPENSE || SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PROPOSAL_SUSPENSE))
                {
                    throw new CustomException("cannot select Proposal settlement type on Policy");
                }
                if (docr.IsQuotation && (SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PMD_SUSPENSE || SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PMD_SUSPENSE))
                {
                    throw new CustomException("cannot select Policy settlement type on Proposal");
                }

                // The comparison uses >, so an amount equal to the suspense passes. For example,
                // an amount of 1500 against a regular suspense of 1200 throws, while 1200 against
                // 1200 passes. Each settlement type is checked against exactly one suspense
                // figure.
                if (SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PMD_SUSPENSE && SETT_AMOUNT > docr.SuspenseAmountRegular)
                    throw new CustomException("Settlement Amount (" + SETT_AMOUNT.ToString() + ") must be less than or equal to Regular Suspense (" + docr.SuspenseAmountRegular.ToString() + ")");
                if (SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PROPOSAL_SUSPENSE && SETT_AMOUNT > docrp.SuspenseAmountRegular)
                    throw new CustomException("Settlement Amount (" + SETT_AMOUNT.ToString() + ") must be less than or equal to Proposal Regular Suspense (" + docrp.SuspenseAmountRegular.ToString() + ")");

                // The adhoc types are compared against SuspenseAmountTopUp, not
                // SuspenseAmountRegular.
                if (SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PMD_SUSPENSE && SETT_AMOUNT > docr.SuspenseAmountTopUp)
                    throw new CustomException("Settlement Amount (" + SETT_AMOUNT.ToString() + ") must be less than or equal to Adhoc Suspense (" + docr.SuspenseAmountTopUp.ToString() + ")");
                if (SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PROPOSAL_SUSPENSE && SETT_AMOUNT > docrp.SuspenseAmountTopUp)
                    throw new CustomException("Settlement Amount (" + SETT_AMOUNT.ToString() + ") must be less than or equal to Proposal Adhoc Suspense (" + docrp.SuspenseAmountTopUp.ToString() + ")");
            }
        }

        /// <summary>
        /// Lists settlements for the organisation and branch ordered by SETT_NO, giving both a
        /// DD_MM_YYYY date and a display date. The date range is applied only when
        /// IsVoucherDateSelected is set.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            string query = "select SETT_NO, to_char(SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE, to_char(SETT_DATE,'" + DateFormats.DD_MON_YYYY_DASH +
                "') SETT_DATE_DISPLAY, SETT_AMOUNT, POST_FLAG, LOCK_FLAG, SETT_REMARKS,CANCEL_FLAG,to_char(CANCEL_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCEL_DATE, PMD_REF_NO ";
            // OrgId and BranchId are compared here as quoted string literals.
            query += " from GL_DOC_SETTLEMENT_HD_T where ORG_ID='" + model.OrgId.ToString() + "' and BRANCH_ID='" + model.BranchId.ToString() + "' ";
            
            if (model.IsVoucherDateSelected)
            {//Sett Date
                // Truncating SETT_DATE makes the range inclusive of whole days at both ends.
                query += " AND trunc(SETT_DATE)  between  TO_DATE('" + SqlText(model.FromDate) + "', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('" + SqlText(model.ToDate) + "', '" + DateFormats.DD_MM_YYYY + "')  ";
            }
            query += "order by SETT_NO";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Lists posted settlements (POST_FLAG = 'Y') together with the description of their
        /// settlement type. The LEFT JOIN keeps settlements whose SETT_TYPE has no setup row; for
        /// those, TYPE_CODE and the description come back null.
        /// </summary>
        public DataTable GetLookUpPaymentReciepts(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder("select SETTIN.SETT_NO "); ;
            query.Append(" , to_char(SETTIN.SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE ");
            query.Append(" , SETTIN.SETT_AMOUNT, SETTIN.POST_FLAG,SETTIN.CREATED_BY,SETTIN.LOCK_FLAG,SETTIN.SETT_REMARKS,SETTIN.CANCEL_FLAG,to_char(SETTIN.CANCEL_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCEL_DATE ");
            query.Append(" , SETTIN.PMD_REF_NO, SETTIN.SETT_TYPE ");
            query.Append(" ,SETTSETUP.TYPE_CODE, SETTSETUP.TYPE_DESCRIPTION SETTLEMENT_TYPE_DESCRIPTION ");
            query.Append(" FROM TK_DOC_SETTLEMENT_HD_T SETTIN LEFT JOIN IL_SETTLEMENT_TYPE_SETUP_T SETTSETUP ON SETTIN.SETT_TYPE = SETTSETUP.TYPE_CODE where SETTIN.ORG_ID='");
            query.Append(model.OrgId).Append("' and SETTIN.BRANCH_ID='").Append(model.BranchId).Append("' and POST_FLAG ='Y'");
            if (model.IsVoucherDateSelected)
            {//Sett Date
                // As in GetLookUp, SETT_DATE is truncated so rows timed late on ToDate still fall
                // inside the inclusive range.
                query.Append(" AND trunc(SETTIN.SETT_DATE)  between  TO_DATE('").Append(SqlText(model.FromDate)).Append("', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('")
                    .Append(SqlText(model.ToDate)).Append("', '" + DateFormats.DD_MM_YYYY + "')  ");
            }
            // A document-number filter takes precedence: when DocNo is set, SETT_NO is ignored.
            // The LIKE with % on both sides matches the text anywhere in PMD_REF_NO.
            if (!string.IsNullOrEmpty(model.DocNo))
            {//PMDREF NO
                query.Append(" and SETTIN.PMD_REF_NO like '%").Append(SqlText(model.DocNo)).Append("%' ");
            }
            else if (model.SETT_NO!=0)
            {
                // Here SETT_NO is compared to the type code, not to the settlement number. Because
                // the condition is on the joined table, settlements with no setup row drop out
                // whenever this filter applies.
                query.Append(" and SETTSETUP.TYPE_CODE='").Append(model.SETT_NO).Append("' ");
            }
            query.Append("order by SETTIN.SETT_NO");

            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Marks the matching settlement cancelled inside its own transaction. It records the
        /// database's current date from DBSyntax and the name returned by UserGlobals.GetUserName.
        /// </summary>
        public void CancelSettlement(SettlementEntryILDataModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string sql = "update TK_DOC_SETTLEMENT_HD_T SET ";
                sql += "CANCEL_FLAG= 'Y', ";
                sql += "CANCEL_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
                sql += "CANCEL_BY='" + SqlText(UserGlobals.GetUserName()) + "'  ";
                sql += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                sql += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                sql += "AND SETT_NO='" + SqlText(record.SETT_NO) + "'  ";
                DB.ExecuteDML(sql, command);
            };

            transactionHandler.ExecuteTransaction(transBody);
        }

        /// <summary>
        /// Returns the stored header for one settlement. The result has one row for an existing key
        /// and is empty otherwise. POSTED_DATE is returned unformatted, unlike SETT_DATE and
        /// REQUEST_DATE.
        /// </summary>
        public DataTable GetHeaderSavedData(CommonParamsDataModel record)
        {
            StringBuilder query = new StringBuilder("SELECT ORG_ID,BRANCH_ID,SETT_NO,to_char(SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE,to_char(REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE,SETT_TYPE,SETT_AMOUNT,SETT_REMARKS,PMD_REF_NO,LOCK_FLAG,POST_FLAG,POSTED_DATE,POSTED_BY from TK_DOC_SETTLEMENT_HD_T ");
            query.Append(" where  Org_id ='"+ SqlText(record.OrgId) + "'  and BRANCH_ID='"+SqlText(record.BranchId)+ "' AND SETT_NO='"+ SqlText(record.SETT_NO)+"'");
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Returns only LOCK_FLAG for the keyed settlement. An empty table means no such settlement
        /// exists, so callers must check the row count before reading the flag.
        /// </summary>
        public DataTable CheckLockFlag(CommonParamsDataModel record)
        {
            StringBuilder query = new StringBuilder("SELECT LOCK_FLAG from TK_DOC_SETTLEMENT_HD_T ");
            query.Append(" where  Org_id ='" + SqlText(record.OrgId) + "'  and BRANCH_ID='" + SqlText(record.BranchId) + "' AND SETT_NO='" + SqlText(record.SETT_NO) + "'");
            return DB.ExecuteQuery(query.ToString());
        }
    }
}
