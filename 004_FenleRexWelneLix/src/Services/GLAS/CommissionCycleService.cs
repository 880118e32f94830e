/*
 * Posts commission-cycle rows and reads them back for screens. Both posting methods run a check
 * and then an update through the same OracleCommand inside one TransactionHandler body. A set of
 * unposted rows can be posted only when its share column adds up to exactly zero. Posting stamps
 * POSTING_TAG='Y', the posted date and the current user on rows where POSTING_TAG is still null.
 * The read methods join GLAS_DOC_COMMISSION_CYCLE_T to agent, document-type and parameter-setup
 * tables and return DataTables.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class CommissionCycleService
    {

        /// <summary>
        /// Posts the rows of one document and commission cycle, identified by the thirteen key
        /// columns. Only rows whose POSTING_TAG is still null are posted. The sum check and the
        /// update share the command that TransactionHandler passes in, so both run inside the same
        /// transaction.
        /// </summary>
        public void PostRecord(CommissionCycleHeaderDataModel posting)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (OracleCommand command) =>
            {
                var com_share = 0.0;

                // Adds up COMM_PERCENT_SHARE over the unposted rows that match the key. An
                // aggregate without GROUP BY returns one row even when nothing matches.
                StringBuilder query1 = new StringBuilder("Select sum(COMM_PERCENT_SHARE) AS COMM_PERCENT_SHARE " +
               "FROM GLAS_DOC_COMMISSION_CYCLE_T  ");
                query1.Append(PostingWhereClause);
                query1.Append("AND POSTING_TAG IS NULL ");

                DataTable rt = DB.ExecuteQuery(query1.ToString(), GetPostingParams(posting), command);

                DataRow dr;
                if (rt.Rows.Count > 0)
                {
                    dr = rt.Rows[0];
                    com_share = Convert.ToDouble(dr["COMM_PERCENT_SHARE"].ToString());

                }

                // Posting needs the unposted percent shares to cancel out. For example, +40 and
                // -40 give 0 and the rows post, while +40 and -30 give 10 and posting is refused.
                if (com_share != 0)
                {
                    throw new CustomException("COMM_PERCENT_SHARE Must be Zero Then Posting ");
                }




                // The statement has the same where clause and the same POSTING_TAG IS NULL filter
                // as the check, so it updates exactly the rows that were summed. Rows posted
                // earlier are left untouched.
                StringBuilder query = new StringBuilder("UPDATE GLAS_DOC_COMMISSION_CYCLE_T  SET  ");
                query.Append("POSTING_TAG='Y', ");
                // POSTED_DATE is written as a date literal built from posting.POSTED_DATE, which
                // is read with the DD_MM_YYYY format.
                query.Append("POSTED_DATE=").Append(DBSyntax.GetStringAsDate(posting.POSTED_DATE, DateFormats.DD_MM_YYYY)).Append(",  ");
                query.Append("POSTED_BY=:POSTED_BY  ");
                query.Append(PostingWhereClause);
                query.Append("AND POSTING_TAG IS NULL ");

                // POSTED_BY is the first placeholder in the statement, so its parameter goes at
                // index 0. The where-clause parameters are copied in after it, in the order the
                // clause uses them.
                OracleParameter[] whereParams = GetPostingParams(posting);
                OracleParameter[] updateParams = new OracleParameter[whereParams.Length + 1];
                updateParams[0] = new OracleParameter("POSTED_BY", (object)UserGlobals.GetUserName() ?? DBNull.Value);
                Array.Copy(whereParams, 0, updateParams, 1, whereParams.Length);

                DB.ExecuteDML(query.ToString(), updateParams, command);
            };

            trans.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Key that picks the rows of one document in one commission cycle. It ends in spaces so
        /// that appended text such as "AND POSTING_TAG IS NULL" follows cleanly. A key value bound
        /// as DBNull never compares equal in SQL, so a null key field matches no rows.
        /// </summary>
        private const string PostingWhereClause =
            "where  ORG_ID=:ORG_ID  " +
            "and BRANCH_ID=:BRANCH_ID  " +
            "AND COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID  " +
            "AND PRODUCT_CODE=:PRODUCT_CODE  " +
            "AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  " +
            "AND TAKAFUL_TYPE=:TAKAFUL_TYPE  " +
            "AND DOCUMENT_TYPE=:DOCUMENT_TYPE  " +
            "AND DOCUMENT_NO=:DOCUMENT_NO  " +
            "AND RECORD_TYPE=:RECORD_TYPE  " +
            "AND DOCUMENT_YEAR=:DOCUMENT_YEAR  " +
            "AND ISSUE_COUNT=:ISSUE_COUNT  " +
            "AND APPLICATION_ID=:APPLICATION_ID  " +
            "AND ENDORSEMENT_NO=:ENDORSEMENT_NO  ";

        /// <summary>
        /// Builds a new parameter array on each call, with names and order that mirror
        /// PostingWhereClause. Null model values become DBNull.Value.
        /// </summary>
        private static OracleParameter[] GetPostingParams(CommissionCycleHeaderDataModel posting)
        {
            return new OracleParameter[] {
                new OracleParameter("ORG_ID", (object)posting.ORG_ID ?? DBNull.Value),
                new OracleParameter("BRANCH_ID", (object)posting.BRANCH_ID ?? DBNull.Value),
                new OracleParameter("COMMISSION_CYCLE_ID", (object)posting.COMMISSION_CYCLE_ID ?? DBNull.Value),
                new OracleParameter("PRODUCT_CODE", (object)posting.PRODUCT_CODE ?? DBNull.Value),
                new OracleParameter("SUB_PRODUCT_CODE", (object)posting.SUB_PRODUCT_CODE ?? DBNull.Value),
                new OracleParameter("TAKAFUL_TYPE", (object)posting.TAKAFUL_TYPE ?? DBNull.Value),
                new OracleParameter("DOCUMENT_TYPE", (object)posting.DOCUMENT_TYPE ?? DBNull.Value),
                new OracleParameter("DOCUMENT_NO", (object)posting.DOCUMENT_NO ?? DBNull.Value),
                new OracleParameter("RECORD_TYPE", (object)posting.RECORD_TYPE ?? DBNull.Value),
                new OracleParameter("DOCUMENT_YEAR", (object)posting.DOCUMENT_YEAR ?? DBNull.Value),
                new OracleParameter("ISSUE_COUNT", (object)posting.ISSUE_COUNT ?? DBNull.Value),
                new OracleParameter("APPLICATION_ID", (object)posting.APPLICATION_ID ?? DBNull.Value),
                new OracleParameter("ENDORSEMENT_NO", (object)posting.ENDORSEMENT_NO ?? DBNull.Value)
            };
        }

        /// <summary>
        /// Works like PostRecord, but the check is on the SHARES column. The where clause comes
        /// from DB.GetWhereFromParam over posting.GetWhereParams, and the same parameter list is
        /// bound to both statements.
        /// </summary>
        public void PostRecordWithBusinessShare(CommissionCycleHeaderDataModel posting)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (OracleCommand command) =>
            {
                var shres = 0.0;

                // Sum of SHARES over the matching unposted rows. It must be exactly zero before
                // the rows can be posted.
                StringBuilder query1 = new StringBuilder("Select sum(SHARES) AS SHARES FROM GLAS_DOC_COMMISSION_CYCLE_T  ");
                query1.Append(DB.GetWhereFromParam(posting.GetWhereParams));
                query1.Append(" AND POSTING_TAG IS NULL ");
                DataTable rt = DB.ExecuteQuery(query1.ToString(), posting.GetWhereParams, command);
                DataRow dr;
                if (rt.Rows.Count > 0)
                {
                    dr = rt.Rows[0];
                    shres = Convert.ToDouble(dr["SHARES"].ToString());

                }

                if (shres != 0)
                {
                    throw new CustomException("SHARES Must be Zero Then Posting ");

                }


                StringBuilder query = new StringBuilder("UPDATE GLAS_DOC_COMMISSION_CYCLE_T  SET  ");
                query.Append("POSTING_TAG='Y', ");
                query.Append("POSTED_DATE=").Append(DBSyntax.GetStringAsDate(posting.POSTED_DATE, DateFormats.DD_MM_YYYY)).Append(",  ");
                // POSTED_BY is written into the SQL text, not bound, so only
                // posting.GetWhereParams is bound. Single quotes in the user name are doubled so
                // the name stays one SQL string literal, and a null name becomes an empty literal.
                query.Append("POSTED_BY='").Append((UserGlobals.GetUserName() ?? "").Replace("'", "''")).Append("' ");
                query.Append(DB.GetWhereFromParam(posting.GetWhereParams));
                query.Append(" AND POSTING_TAG IS NULL ");

                DB.ExecuteDML(query.ToString(), posting.GetWhereParams, command);
            };

            trans.ExecuteTransaction(transactionBody);
        }


        /// <summary>
        /// Lists the distinct document-header fields for documents that have original-record ('O')
        /// commission rows in the given organisation and application. The join matches reference
        /// number, issue count and record type.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            OracleParameter[] x = {
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("APPLICATION_ID",model.AppId)

            };
            string tab = "GLAS_DOC_COMMISSION_CYCLE_T c , tk_doc_header_t dh";
            string colomb = " distinct dh.master_ref_no,dh.document_year,dh.issue_count,dh.DOCUMENT_TYPE ";
            string where = " where c.gdh_doc_reference_no = dh.gdh_doc_reference_no  and c.issue_count=dh.issue_count and c.record_type=dh.record_type and c.record_type='O' and c.ORG_ID= :ORG_ID AND C.APPLICATION_ID=:APPLICATION_ID ";
            String cQry = new StringBuilder("select ").Append(colomb).Append(" from ").Append(tab).Append(" ").Append(where).ToString();
            return DB.ExecuteQuery(cQry, x);
        }

        /// <summary>
        /// Returns the commission rows for one cycle, with the agent name and the document-type
        /// description added. Because the joins are inner joins, rows with no matching agent or
        /// document-type setup are left out.
        /// </summary>
        public DataTable GetShareData(CommonParamsDataModel model)
        {
            StringBuilder qry = new StringBuilder(); 
            qry.Append(" select SERIAL_NO,COMMISSION_CYCLE_ID, DOCUMENT_NO,a.DOCUMENT_TYPE,a.ORG_ID,d.DESCRIPTION,AGENT_CODE,AGENCY_TYPE,a.SHARES,b.AGENT_NAME,a.PRODUCT_CODE" +
                        ",a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.COMMISSION_RATE" +
                        ", a.COMMISSION_FLAT_AMT,a.COMMISSION_AMOUNT,a.AGENCY_TYPE,a.COMMISSION_CYCLE_ID,a.BRANCH_ID,GROSS_CONTRIBUTION");
            qry.Append(" from GLAS_DOC_COMMISSION_CYCLE_T a inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID) INNER JOIN DOCUMENT_TYPE_SETUP_T d on (a.DOCUMENT_TYPE=d.DOCUMENT_TYPE and a.ORG_ID=d.ORG_ID)");
            qry.Append(" where a.COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID");

            OracleParameter[] prms = {
            new OracleParameter("COMMISSION_CYCLE_ID", (object)model.AgentId ?? DBNull.Value)
            };

            return DB.ExecuteQuery(qry.ToString(), prms);
        }

        /// <summary>
        /// Returns the original-record rows of one cycle and organisation for commission screens.
        /// The agency-type description comes from the parameter setup named 'AGENCY TYPE'.
        /// </summary>
        public DataTable GetShareDataforCommission(CommonParamsDataModel model)
        {
            StringBuilder qry = new StringBuilder();
            qry.Append(" select SERIAL_NO,A.COMMISSION_CYCLE_ID,a.GDH_DOC_REFERENCE_NO, A.DOCUMENT_NO,a.DOCUMENT_TYPE,a.ORG_ID,d.DESCRIPTION," +
               "A.AGENT_CODE,A.AGENCY_TYPE,f.DESCRIPTION,a.SHARES,b.AGENT_NAME,a.PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE" +
               ",a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.COMMISSION_RATE, a.COMMISSION_FLAT_AMT,a.COMMISSION_AMOUNT,a.AGENCY_TYPE,a.BRANCH_ID" +
               ",A.GROSS_CONTRIBUTION ,A.ACTIVITY_TYPE, A.GDH_DOC_REFERENCE_NO,case A.POSTING_TAG when 'Y' then 'Yes' when 'N' then 'No' end POSTING_TAG," +
               "A.COMM_PERCENT_SHARE,TO_CHAR(A.ACTIVITY_DATE, '"+DateFormats.DD_MON_YYYY_DASH+"') ACTIVITY_DATE , TO_CHAR(A.POSTED_DATE, '"+DateFormats.DD_MON_YYYY_DASH+"') POSTED_DATE," +
               "A.POSTED_BY , A.INSTALLMENT_NO ");
            qry.Append(" from GLAS_DOC_COMMISSION_CYCLE_T a inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID) INNER JOIN DOCUMENT_TYPE_SETUP_T d " +
                "on (a.DOCUMENT_TYPE=d.DOCUMENT_TYPE and a.ORG_ID=d.ORG_ID) ");
            qry.Append(" inner join GEN_PARAM_SETUPHD_T c on (c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID = a.APPLICATION_ID AND C.SETUP_NAME='AGENCY TYPE') ");
            qry.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T f ON (    f.Org_id = c.Org_id AND f.APPLICATION_ID = c.APPLICATION_ID and f.SETUP_ID=c.SETUP_ID AND f.ABBREVIATION = a.AGENCY_TYPE ) ");
            // Newest ACTIVITY_DATE comes first.
            qry.Append(" where a.COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID AND a.ORG_ID=:ORG_ID and a.record_type='O' order by Activity_date desc");

            OracleParameter[] prms = {
            new OracleParameter("COMMISSION_CYCLE_ID", (object)model.CommissionCycleId ?? DBNull.Value),
            new OracleParameter("ORG_ID", model.OrgId.ToString())
            };

            return DB.ExecuteQuery(qry.ToString(), prms);
        }

        /// <summary>
        /// Same columns and joins as GetShareDataforCommission, with no ordering. It keeps only
        /// rows whose ACTIVITY_TYPE is 'A', and a null ACTIVITY_TYPE counts as 'A'.
        /// </summary>
        public DataTable GetDataforAgency(CommonParamsDataModel model)
        {
            StringBuilder qry = new StringBuilder();
            qry.Append(" select SERIAL_NO,A.COMMISSION_CYCLE_ID,a.GDH_DOC_REFERENCE_NO, A.DOCUMENT_NO,a.DOCUMENT_TYPE,a.ORG_ID,d.DESCRIPTION,A.AGENT_CODE,A.AGENCY_TYPE,f.DESCRIPTION," +
                "a.SHARES,b.AGENT_NAME,a.PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT," +
                "a.ENDORSEMENT_NO,a.APPLICATION_ID,a.COMMISSION_RATE, a.COMMISSION_FLAT_AMT,a.COMMISSION_AMOUNT,a.AGENCY_TYPE,a.COMMISSION_CYCLE_ID,a.BRANCH_ID,A.GROSS_CONTRIBUTION," +
                "A.ACTIVITY_TYPE,a.COMM_PERCENT_SHARE,A.GDH_DOC_REFERENCE_NO,case A.POSTING_TAG when 'Y' then 'Yes' when 'N' then 'No' end POSTING_TAG,A.COMM_PERCENT_SHARE," +
                "TO_CHAR(A.ACTIVITY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "')ACTIVITY_DATE , TO_CHAR(A.POSTED_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "')POSTED_DATE,"+
                "A.POSTED_BY, A.INSTALLMENT_NO ");
            qry.Append(" from GLAS_DOC_COMMISSION_CYCLE_T a inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID) INNER JOIN DOCUMENT_TYPE_SETUP_T d " +
                "on (a.DOCUMENT_TYPE=d.DOCUMENT_TYPE and a.ORG_ID=d.ORG_ID) ");
            qry.Append(" inner join GEN_PARAM_SETUPHD_T c on (c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID = a.APPLICATION_ID AND C.SETUP_NAME='AGENCY TYPE') ");
            qry.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T f ON (    f.Org_id = c.Org_id AND f.APPLICATION_ID = c.APPLICATION_ID and f.SETUP_ID=c.SETUP_ID " +
                "AND f.ABBREVIATION = a.AGENCY_TYPE ) ");
            qry.Append(" where a.COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID  AND a.ORG_ID=:ORG_ID  and a.record_type='O'" +
                "  and nvl(ACTIVITY_TYPE,'A')='A'");

            OracleParameter[] prms = {
            new OracleParameter("COMMISSION_CYCLE_ID", (object)model.CommissionCycleId ?? DBNull.Value),
            new OracleParameter("ORG_ID", model.OrgId.ToString())
            };

            return DB.ExecuteQuery(qry.ToString(), prms);
        }



    }
}
