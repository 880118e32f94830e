/*
 * Manages commission cycle batches for one organisation and branch. It lists batch headers and the
 * commission lines that are still outstanding, stores chosen lines as batch detail rows and
 * records a payment amount on each line. It then posts a batch into general ledger advices and
 * vouchers. Reads return DataTables from Oracle queries; some bind :ORG_ID, :BRANCH_ID and
 * :BATCH_NO, others splice values into the SQL text through EscapeSqlText. Every write runs inside
 * a TransactionHandler body, so all statements of one call go through the same command. PostRecord
 * works from the PAYMENT_AMOUNT values on the details it is given, adds them to COMM_SETTLED,
 * marks the header and calls CreateAdvice once for the non-negative group and once for the
 * negative group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Operations;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// Stateless service: no fields, so each method builds its own SQL from the
    /// CommisionCycleProcessHeader it receives and, for writes, its own TransactionHandler.
    /// </summary>
    public class CommissionCycleProcessService
    {
        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, for example
        /// AB'C becomes AB''C. A null value becomes an empty string, so a null key field compares
        /// against '' rather than NULL.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Lists every batch header of the given org and branch with the total of its detail
        /// PAYMENT_AMOUNT values as COMM_PAYBLE, newest batch number first.
        /// </summary>
        public DataTable GetLookUp(CommisionCycleProcessHeader record)
        {
            // Only ORG_ID and BRANCH_ID are bound; BATCH_NO is not used here, so all batches of
            // the branch come back.
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID",record.ORG_ID),
                new OracleParameter("BRANCH_ID",record.BRANCH_ID)
            };

            StringBuilder queryBuilder = new StringBuilder();
            // The left outer join keeps headers that have no detail rows; for them SUM over no
            // matches gives NULL for COMM_PAYBLE, not zero. BATCH_DATE is returned twice, as
            // DD-MM-yyyy and as yyyy-MM-DD in BATCH_DATE_DISPLAY.
            queryBuilder.Append("SELECT ")
                .Append("SUM(A.PAYMENT_AMOUNT) AS COMM_PAYBLE, ")
                .Append("R.BATCH_NO, ")
                .Append("R.BATCH_NAME, ")
                .Append("R.DESCRIPTION, ")
                .Append("to_char(R.BATCH_DATE, 'DD-MM-yyyy') AS BATCH_DATE, ")
                .Append("to_char(R.BATCH_DATE, 'yyyy-MM-DD') AS BATCH_DATE_DISPLAY, ")
                .Append("R.LOCK_FLAG, ")
                .Append("R.POST_FLAG, ")
                .Append("to_char(R.CREATION_DATE, 'yyyy-MM-DD') AS CREATION_DATE, ")
                .Append("R.POSTED_USER_NAME, ")
                .Append("to_char(R.POST_DATE, 'yyyy-MM-DD') AS POST_DATE, ")
                .Append("R.CREATED_BY ")
                .Append("FROM COMM_CYCLE_HEADER_T R ")
                .Append("LEFT OUTER JOIN COMM_CYCLE_DETAIL_T A ON ")
                .Append("R.ORG_ID = A.ORG_ID ")
                .Append("AND R.BRANCH_ID = A.BRANCH_ID ")
                .Append("AND R.BATCH_NO = A.BATCH_NO ")
                .Append("WHERE R.ORG_ID = :ORG_ID ")
                .Append("AND R.BRANCH_ID = :BRANCH_ID ")
                .Append("GROUP BY ")
                .Append("R.BATCH_NO, ")
                .Append("R.BATCH_NAME, ")
                .Append("R.DESCRIPTION, ")
                .Append("R.BATCH_DATE, ")
                .Append("to_char(R.BATCH_DATE, 'yyyy-MM-DD'), ")
                .Append("R.LOCK_FLAG, ")
                .Append("R.POST_FLAG, ")
                .Append("R.CREATION_DATE, ")
                .Append("R.POSTED_USER_NAME, ")
                .Append("R.POST_DATE, ")
                .Append("R.CREATED_BY ")
                .Append("ORDER BY R.BATCH_NO DESC");

            // The bound parameters fill :ORG_ID and :BRANCH_ID in the WHERE text above.
            return DB.ExecuteQuery(queryBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns the open commission lines an agent could still be paid for, with payable and
        /// outstanding amounts computed in SQL. When the record carries a batch number, lines whose
        /// SERIAL_NO is already in that batch are left out.
        /// </summary>
        public DataTable GetLookUpForEntry(CommisionCycleProcessHeader record)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                                new OracleParameter("ORG_ID",record.ORG_ID),
                                     new OracleParameter("BRANCH_ID",record.BRANCH_ID)
                                     };

            // Despite the names, whereClause holds the FROM list with its joins and joinClause1
            // holds the WHERE text; the final query is select + selectClause + from + whereClause
            // + joinClause1.
            string whereClause = "GLAS_DOC_COMMISSION_CYCLE_T a inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID) INNER JOIN DOCUMENT_TYPE_SETUP_T d on (a.DOCUMENT_TYPE=d.DOCUMENT_TYPE and a.ORG_ID=d.ORG_ID) ";
            // rownum numbers the result rows as sr_no in the order Oracle returns them.
            string selectClause = "rownum as sr_no,a.SERIAL_NO, a.COMMISSION_CYCLE_ID,a.PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT";
            selectClause += "  ,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.INSTALLMENT_NO,a.AGENT_CODE,a.COMMISSION_RATE,a.COMMISSION_FLAT_AMT,a.COMMISSION_AMOUNT," + DBSyntax.NVL + "(a.HOLD_FLAG,'N') HOLD_FLAG,a.HOLD_COMMENT,a.RELEASE_COMMENT";
            // COMM_PAYBLE is the commission share earned by the contribution received so far,
            // rounded to whole units, and Comm_OS subtracts what is already settled. Example:
            // commission 1000, received 600, gross 2000 gives round(1000*600/2000) = 300 payable;
            // with 100 settled, Comm_OS is 200.
            selectClause += ",a.AGENCY_TYPE,a.SHARES,a.GROSS_CONTRIBUTION,a.ACTIVITY_TYPE,a.COMM_PERCENT_SHARE,b.AGENT_NAME,a.GDH_DOC_REFERENCE_NO,a.COMM_SETTLED,a.CONTRIBUTION_RECEIVED,round((" + DBSyntax.NVL + "(a.COMMISSION_AMOUNT ,0)* " + DBSyntax.NVL + "(a.CONTRIBUTION_RECEIVED,0))/" + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0),0) COMM_PAYBLE,round((" + DBSyntax.NVL + "(a.COMMISSION_AMOUNT ,0)* " + DBSyntax.NVL + "(a.CONTRIBUTION_RECEIVED,0))/" + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0),0)- " + DBSyntax.NVL + "(a.COMM_SETTLED,0) Comm_OS";

            // Keeps record type 'O' lines with non-zero gross contribution and a non-zero
            // outstanding amount, so fully settled lines drop out. The gross test sits in the same
            // WHERE as the division.
            string joinClause1 = "where a.ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and a.record_type='O' and " + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0)<>0 and round((" + DBSyntax.NVL + "(a.COMMISSION_AMOUNT ,0)* " + DBSyntax.NVL + "(a.CONTRIBUTION_RECEIVED,0))/" + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0),0)- " + DBSyntax.NVL + "(a.COMM_SETTLED,0) <>0";



            // A zero BATCH_NO means no batch is being edited, so the plain filter above is used as
            // it stands.
            if (record.BATCH_NO != 0)
            {
                whereClause = "GLAS_DOC_COMMISSION_CYCLE_T a inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID) INNER JOIN DOCUMENT_TYPE_SETUP_T d on (a.DOCUMENT_TYPE=d.DOCUMENT_TYPE and a.ORG_ID=d.ORG_ID) ";
                selectClause = "rownum as sr_no,a.SERIAL_NO, a.COMMISSION_CYCLE_ID,a.PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT";
                selectClause += "  ,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.INSTALLMENT_NO,a.AGENT_CODE,a.COMMISSION_RATE,a.COMMISSION_FLAT_AMT,a.COMMISSION_AMOUNT," + DBSyntax.NVL + "(a.HOLD_FLAG,'N') HOLD_FLAG,a.HOLD_COMMENT,a.RELEASE_COMMENT";
                selectClause += ",a.AGENCY_TYPE,a.SHARES,a.GROSS_CONTRIBUTION,a.ACTIVITY_TYPE,a.COMM_PERCENT_SHARE,b.AGENT_NAME,a.GDH_DOC_REFERENCE_NO,a.COMM_SETTLED," +
                    "a.CONTRIBUTION_RECEIVED, round((a.COMMISSION_AMOUNT * a.CONTRIBUTION_RECEIVED)/a.GROSS_CONTRIBUTION,0) COMM_PAYBLE" +
                    ",round((" + DBSyntax.NVL + "(a.COMMISSION_AMOUNT ,0)* " + DBSyntax.NVL + "(a.CONTRIBUTION_RECEIVED,0))/" + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0),0)- " + DBSyntax.NVL + "(a.COMM_SETTLED,0) Comm_OS";


                // The NOT EXISTS clause hides any line whose SERIAL_NO already has a
                // COMM_CYCLE_DETAIL_T row in this batch, so it is not offered twice. BATCH_NO is
                // written into the SQL text; ORG_ID and BRANCH_ID stay bound.
                joinClause1 = "where a.ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and a.record_type='O' and " + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0)<>0 and round((" + DBSyntax.NVL + "(a.COMMISSION_AMOUNT ,0)* " + DBSyntax.NVL + "(a.CONTRIBUTION_RECEIVED,0))/" + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0),0)- " + DBSyntax.NVL + "(a.COMM_SETTLED,0) <>0 AND NOT EXISTS (SELECT 'X' FROM COMM_CYCLE_DETAIL_T RD WHERE RD.ORG_ID=a.ORG_ID AND RD.BRANCH_ID=a.BRANCH_ID AND a.SERIAL_NO=RD.SERIAL_NO AND  "+ 
					"RD.BATCH_NO=" +record.BATCH_NO.ToString() + ")";
            }

             


            string SQRY = new StringBuilder("select ").Append(selectClause).Append(" from ").Append(whereClause).Append(" ").Append(joinClause1).ToString();

            // Only the :ORG_ID and :BRANCH_ID placeholders appear in this query, matching the two
            // parameters supplied.
            return DB.ExecuteQuery(SQRY, parameters);
        }

        /// <summary>
        /// Loads the saved header of one batch, with its dates formatted by DateFormats.DD_MM_YYYY
        /// and a null LOCK_FLAG shown as 'N'.
        /// </summary>
        public DataTable GetSavedHeaderData(CommisionCycleProcessHeader record)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                                new OracleParameter("ORG_ID",record.ORG_ID),
                                     new OracleParameter("BRANCH_ID",record.BRANCH_ID),
                new OracleParameter("BATCH_NO",record.BATCH_NO)
                                     };
            StringBuilder builder = new StringBuilder("select ");
            builder.Append("rownum as sr_no");
            builder.Append(",BATCH_NO");
            builder.Append(",to_char(FROM_DATE,'"+ DateFormats.DD_MM_YYYY + "') FROM_DATE");
            builder.Append(",to_char(TO_DATE,'" + DateFormats.DD_MM_YYYY + "') TO_DATE");
            builder.Append(",to_char(BATCH_DATE,'" + DateFormats.DD_MM_YYYY + "') BATCH_DATE");
            builder.Append(",DESCRIPTION,"+ DBSyntax.NVL + "(LOCK_FLAG,'N') LOCK_FLAG,BATCH_NAME from COMM_CYCLE_HEADER_T");
            // The filter text comes from DB.GetWhereFromParam, given the ORG_ID, BRANCH_ID and
            // BATCH_NO parameters that are also passed to the query.
            builder.Append(DB.GetWhereFromParam(parameters));
            return DB.ExecuteQuery(builder.ToString(), parameters);
        }

        /// <summary>
        /// Loads the saved detail lines of one batch with each agent's name. The amounts are read
        /// as stored at save time, not recomputed.
        /// </summary>
        public DataTable GetSavedDetail(CommisionCycleProcessHeader record)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                                new OracleParameter("ORG_ID",record.ORG_ID),
                                     new OracleParameter("BRANCH_ID",record.BRANCH_ID),
                new OracleParameter("BATCH_NO",record.BATCH_NO)
                                     };




            // As in GetLookUpForEntry, whereClause is the FROM part and joinClause1 is the WHERE
            // part.
            string whereClause = "COMM_CYCLE_DETAIL_T a inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID)";
            string selectClause = "rownum as sr_no,a.BATCH_NO,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.DOCUMENT_YEAR,a.ENDORSEMENT_NO,a.GDH_DOC_REFERENCE_NO,INSTALLMENT_NO, b.AGENT_NAME,a.GROSS_CONTRIBUTION,a.COMMISSION_RATE,a.COMMISSION_FLAT_AMT,COMMISSION_AMOUNT,AGENCY_TYPE,a.AGENT_CODE,RECEIVED_AMOUNT,COMM_PAYBLE,COMM_SETTLED,COMM_PENDING,PAYMENT_AMOUNT";
            // Only record type 'O' rows of the requested batch are returned; the inner join also
            // drops rows whose agent has no AM_AGENT_T entry for the org.
            string joinClause1 = " where a.ORG_ID=:ORG_ID and a.BRANCH_ID=:BRANCH_ID and a.record_type='O'  AND a.BATCH_NO=:BATCH_NO ";
            string SQRY = new StringBuilder("select ").Append(selectClause).Append(" from ").Append(whereClause).Append(" ").Append(joinClause1).ToString();



            return DB.ExecuteQuery(SQRY, parameters);
        }

        /// <summary>
        /// Inserts one COMM_CYCLE_DETAIL_T row per entry in record.Details under record.BATCH_NO.
        /// All inserts go through the one command of a single transaction body.
        /// </summary>
        public void SaveDetail(CommisionCycleProcessHeader record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                // Finds the highest S_NO already used in this batch; NVL turns an empty batch into
                // 0.
                string maxSrNoSql = "select to_number(" + DBSyntax.NVL + "(max(S_NO),0)) from COMM_CYCLE_DETAIL_T  where org_id= '" + record.ORG_ID.ToString() + "' and branch_id='" + record.BRANCH_ID.ToString() + "' AND BATCH_NO=" + record.BATCH_NO.ToString();

                DataTable maxSrNoDt = DB.ExecuteQuery(maxSrNoSql, command);
                // Starts numbering one past that maximum. Example: an existing maximum of 7 gives
                // the new rows 8, 9 and 10; an empty batch starts at 1.
                int maxSrNo = int.Parse(maxSrNoDt.Rows[0][0].ToString());
                maxSrNo++;

                // An empty Details collection inserts nothing; only the S_NO lookup runs.
                foreach (CommmisionCycleProcessDetailModel r in record.Details)
                {
                    StringBuilder _insertDetailBuilder = new StringBuilder("insert into COMM_CYCLE_DETAIL_T ( ");
                    _insertDetailBuilder.Append("S_NO ");
                    _insertDetailBuilder.Append(",ORG_ID ");
                    _insertDetailBuilder.Append(",BRANCH_ID ");
                    _insertDetailBuilder.Append(",DOCUMENT_NO ");
                    _insertDetailBuilder.Append(",DOCUMENT_TYPE ");
                    _insertDetailBuilder.Append(",COMMISSION_CYCLE_ID ");
                    _insertDetailBuilder.Append(",GDH_DOC_REFERENCE_NO ");
                    _insertDetailBuilder.Append(",INSTALLMENT_NO ");
                    _insertDetailBuilder.Append(",TAKAFUL_TYPE ");
                    _insertDetailBuilder.Append(",COMMISSION_RATE ");
                    _insertDetailBuilder.Append(",COMMISSION_FLAT_AMT ");
                    _insertDetailBuilder.Append(",COMMISSION_AMOUNT ");
                    _insertDetailBuilder.Append(",ISSUE_COUNT ");
                    _insertDetailBuilder.Append(",SERIAL_NO ");
                   
                    _insertDetailBuilder.Append(",AGENT_CODE ");

                    _insertDetailBuilder.Append(",ENDORSEMENT_NO ");
                    _insertDetailBuilder.Append(",APPLICATION_ID ");
                    _insertDetailBuilder.Append(",COMM_PAYBLE ");
                    _insertDetailBuilder.Append(",COMM_SETTLED ");
                    _insertDetailBuilder.Append(",RECEIVED_AMOUNT ");
                    _insertDetailBuilder.Append(",COMM_PENDING ");
                    _insertDetailBuilder.Append(",GROSS_CONTRIBUTION ");
                    _insertDetailBuilder.Append(",PRODUCT_CODE ");
                    _insertDetailBuilder.Append(",SUB_PRODUCT_CODE ");
                    _insertDetailBuilder.Append(",RECORD_TYPE ");
                    _insertDetailBuilder.Append(",DOCUMENT_YEAR ");
                    _insertDetailBuilder.Append(",CREATED_BY ");

                    _insertDetailBuilder.Append(",CREATION_DATE ");
                    _insertDetailBuilder.Append(",BATCH_NO )");

                    _insertDetailBuilder.Append(" values (  ");
                    // S_NO, ORG_ID, BRANCH_ID and BATCH_NO are written as quoted literals, while
                    // the numeric amounts further down are appended bare, so they take the text
                    // form that .NET gives the value.
                    _insertDetailBuilder.Append("'").Append(maxSrNo).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(record.ORG_ID).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(record.BRANCH_ID).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.DOCUMENT_NO)).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.DOCUMENT_TYPE)).Append("'  ");
                    // COMMISSION_CYCLE_ID, the rates, amounts, ISSUE_COUNT and SERIAL_NO are
                    // appended unquoted; SERIAL_NO is what GetLookUpForEntry later checks to hide
                    // lines already in the batch.
                    _insertDetailBuilder.Append(",").Append(r.COMMISSION_CYCLE_ID).Append("  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.GDH_DOC_REFERENCE_NO)).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.INSTALLMENT_NO)).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.TAKAFUL_TYPE)).Append("'  ");
                    _insertDetailBuilder.Append(",").Append(r.COMMISSION_RATE).Append("  ");
                    _insertDetailBuilder.Append(",").Append(r.COMMISSION_FLAT_AMT).Append("  ");
                    _insertDetailBuilder.Append(",").Append(r.COMMISSION_AMOUNT).Append("  ");
                    _insertDetailBuilder.Append(",").Append(r.ISSUE_COUNT).Append("  ");
                    _insertDetailBuilder.Append(",").Append(r.SERIAL_NO).Append("  ");
                   
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.AGENT_CODE)).Append("'  ");

                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.ENDORSEMENT_NO)).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.APPLICATION_ID)).Append("'  ");
                    _insertDetailBuilder.Append(",").Append(r.COMM_PAYBLE).Append("  ");
                    _insertDetailBuilder.Append(",").Append(r.COMM_SETTLED).Append("  ");
                    _insertDetailBuilder.Append(",").Append(r.RECEIVED_AMOUNT).Append("  ");
                    _insertDetailBuilder.Append(",").Append(r.COMM_PENDING).Append("  ");
                    _insertDetailBuilder.Append(",").Append(r.GROSS_CONTRIBUTION).Append("  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.PRODUCT_CODE)).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.SUB_PRODUCT_CODE)).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.RECORD_TYPE)).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.DOCUMENT_YEAR)).Append("'  ");
                    _insertDetailBuilder.Append(",'").Append(EscapeSqlText(r.CREATED_BY)).Append("'  ");
                  
                    // CREATION_DATE takes the database clock through DBSyntax.GetSysdateSyntax
                    // rather than a .NET time.
                    _insertDetailBuilder.Append(",").Append(DBSyntax.GetSysdateSyntax()).Append("");
                    _insertDetailBuilder.Append(",'").Append(record.BATCH_NO).Append("'  ");

                    _insertDetailBuilder.Append(")");
                    DB.ExecuteDML(_insertDetailBuilder.ToString(), command);
                    // The counter moves after every insert, so each row in this call gets a
                    // distinct S_NO above the earlier maximum.
                    maxSrNo++;


                }


            };
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Removes a whole batch: first its detail rows, then its header row. Both deletes run on
        /// the same command inside one transaction body.
        /// </summary>
        public void DeleteCommissionCycleHeaderAndDetail(CommisionCycleProcessHeader record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                // The keys go into the SQL unquoted and are treated as numbers.
                StringBuilder dlt1 = new StringBuilder("delete from COMM_CYCLE_DETAIL_T  WHERE ORG_ID=");
                dlt1.Append(record.ORG_ID).Append(" AND BRANCH_ID=");
                dlt1.Append(record.BRANCH_ID).Append(" AND BATCH_NO=");
                dlt1.Append(record.BATCH_NO);

                DB.ExecuteDML(dlt1.ToString(), command);

                dlt1 = new StringBuilder("delete from COMM_CYCLE_HEADER_T  WHERE ORG_ID=");
                dlt1.Append(record.ORG_ID).Append(" AND BRANCH_ID=");
                dlt1.Append(record.BRANCH_ID).Append(" AND BATCH_NO=");
                dlt1.Append(record.BATCH_NO);

                DB.ExecuteDML(dlt1.ToString(), command);


            };
            handler.ExecuteTransaction(body);
        }


        /// <summary>
        /// Deletes the detail rows of the batch that match the keys of the first entry in
        /// record.Details only. The caller must pass at least one detail, since indexing an empty
        /// Details fails before any SQL runs.
        /// </summary>
        public void DeleteDetail(CommisionCycleProcessHeader record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                StringBuilder dlt = new StringBuilder("delete from COMM_CYCLE_DETAIL_T  ");
                dlt.Append("where ORG_ID=").Append(record.ORG_ID).Append("  ");
                dlt.Append("and BATCH_NO=").Append(record.BATCH_NO).Append("  ");
                // Agent, document type, document reference, installment and document number
                // together pick out the line; every matching row in the batch is removed.
                dlt.Append("and AGENT_CODE='").Append(EscapeSqlText(record.Details[0].AGENT_CODE)).Append("'  ");
                dlt.Append("and BRANCH_ID=").Append(record.BRANCH_ID).Append("  ");
                dlt.Append("and DOCUMENT_TYPE='").Append(EscapeSqlText(record.Details[0].DOCUMENT_TYPE)).Append("'  ");
                dlt.Append("and GDH_DOC_REFERENCE_NO='").Append(EscapeSqlText(record.Details[0].GDH_DOC_REFERENCE_NO)).Append("'  ");
                dlt.Append("and INSTALLMENT_NO='").Append(EscapeSqlText(record.Details[0].INSTALLMENT_NO)).Append("'  ");
                dlt.Append("AND DOCUMENT_NO='").Append(EscapeSqlText(record.Details[0].DOCUMENT_NO)).Append("'");

                DB.ExecuteDML(dlt.ToString(), command);
            };
            handler.ExecuteTransaction(body);
        }




        /// <summary>
        /// Writes each detail's PAYMENT_AMOUNT into its saved batch row and stamps the updater and
        /// the database time. Rows are matched on batch, document number, agent, document type,
        /// installment and document reference.
        /// </summary>
        public void UpdateDetail(CommisionCycleProcessHeader record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                foreach (CommmisionCycleProcessDetailModel r in record.Details)
                {
                    StringBuilder _updDetailBuilder = new StringBuilder("UPDATE COMM_CYCLE_DETAIL_T SET  ");
                    // PAYMENT_AMOUNT is appended bare, so a negative amount is written as a
                    // negative number; PostRecord later splits lines on this sign.
                    _updDetailBuilder.Append("PAYMENT_AMOUNT=").Append(r.PAYMENT_AMOUNT).Append(" , ");
                    _updDetailBuilder.Append("LAST_UPDATED_BY='").Append(EscapeSqlText(r.LAST_UPDATED_BY)).Append("' , ");
                    _updDetailBuilder.Append("LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                    _updDetailBuilder.Append("where ORG_ID=").Append(record.ORG_ID).Append("  ");
                    _updDetailBuilder.Append("and BATCH_NO=").Append(record.BATCH_NO).Append("  ");
                    _updDetailBuilder.Append("and BRANCH_ID=").Append(record.BRANCH_ID).Append("  ");
                    _updDetailBuilder.Append("AND DOCUMENT_NO='").Append(EscapeSqlText(r.DOCUMENT_NO)).Append("'  ");
                    _updDetailBuilder.Append("AND AGENT_CODE='").Append(EscapeSqlText(r.AGENT_CODE)).Append("'  ");
                    _updDetailBuilder.Append("AND DOCUMENT_TYPE='").Append(EscapeSqlText(r.DOCUMENT_TYPE)).Append("'  ");
                    _updDetailBuilder.Append("and INSTALLMENT_NO='").Append(EscapeSqlText(r.INSTALLMENT_NO)).Append("'  ");
                    _updDetailBuilder.Append("AND GDH_DOC_REFERENCE_NO='").Append(EscapeSqlText(r.GDH_DOC_REFERENCE_NO)).Append("'  ");

                    // A detail with no matching saved row updates nothing, and the statement runs
                    // without raising an error.
                    DB.ExecuteDML(_updDetailBuilder.ToString(), command);
                }
            };
            handler.ExecuteTransaction(body);
        }



        /// <summary>
        /// Creates one GL advice per agent key in CommCycleRecords, with one detail line and one
        /// subledger line per commission record. It then sets the advice amount and creates a
        /// voucher from the advice. Everything runs on the caller's transaction command. With
        /// negative false, detail lines debit the payable GL code and subledger lines credit the
        /// receivable GL code; with negative true the sides swap. An empty dictionary creates
        /// nothing.
        /// </summary>
        public void CreateAdvice(
            CommisionCycleProcessHeader CommCycleHeader,
             Dictionary<string, List<CommmisionCycleProcessDetailModel>> CommCycleRecords, bool negative, OracleCommand transaction)
        {
           
            int org = CommCycleHeader.ORG_ID;
            int branch = CommCycleHeader.BRANCH_ID;
           
            // GL codes, the agent subledger type and both advice types come from reserve words in
            // CacheManager and are shared by every agent's advice.
            string GLCodePhysical = CacheManager.GetReserveWord("GL_CODE_COMMISSION_CYCLE_PAYABLE");
            string GLCodeWritten = CacheManager.GetReserveWord("GL_CODE_COMMISSION_CYCLE_RECEIVABLE");
            string agentSLType = CacheManager.GetReserveWord("SL_TYPE_AGENT");
			
			string AdviceTypeCredit = CacheManager.GetReserveWord("ADV_TYPE_COMM_CYCLE_RECEIVABLE");
            string AdviceTypeDebit = CacheManager.GetReserveWord("ADV_TYPE_COMM_CYCLE_PAYABLE");
            
			
			
			
            foreach (string agent_code in CommCycleRecords.Keys)
            {
                List<CommmisionCycleProcessDetailModel> cycleRecords = CommCycleRecords[agent_code];

                    // Keeps only the date part of the database sysdate text, cut at the first
                    // space. It is later converted with the dd/MM/yyyy pattern for the header
                    // insert.
                    string adviceDate = DBSyntax.GetSysdate(transaction).Split(' ')[0];
                    // The fiscal year is the current year on the application server's clock, not
                    // on the database clock.
                    string fiscal = DateTime.Now.Year.ToString() ?? "";
                    string batchname = CommCycleHeader.BATCH_NAME;
                    // This text is used as the advice description and DOC_REF_NO, and is the
                    // prefix of each line's reference.
                    string remarks = "Commission Cycle Batch No: " + CommCycleHeader.BATCH_NO.ToString() + ", Batch Name :" + batchname+", Agent id :"+ agent_code;

                    bool isCredit = false;
                    bool isDebit = true;
                    string adviceType = AdviceTypeDebit;
                    // A negative group swaps the sides: isCredit drives the subledger lines to
                    // debit and the advice type becomes the receivable type.
                    if (negative)
                    {
                        isCredit = true;
                        isDebit = false;
                        adviceType = AdviceTypeCredit;
                    }

                   

                    AdviceHeaderModel newAdvice = new AdviceHeaderModel();
                    newAdvice.ORG_ID = org;
                    newAdvice.BRANCH_ID = branch;
                    newAdvice.ADVICE_DATE = adviceDate;
                    newAdvice.ADVICE_TYPE = adviceType;
                    newAdvice.ADVICE_DESCRIPTION = remarks;
                    newAdvice.FISCAL_YEAR = fiscal ?? "";
                    // The advice number is requested from AdviceHeaderUtility on the same
                    // transaction before the header row is inserted.
                    newAdvice.ADVICE_NO = AdviceHeaderUtility.GetNewDocNo(newAdvice, transaction);
                    newAdvice.DOC_REF_NO = remarks;
                    newAdvice.CREATED_BY = UserGlobals.GetUserName();
                    newAdvice.VERIFIED_BY = UserGlobals.GetUserName();

                    string advTypeSQL = "select * from GL_ADVICE_TYPE_T where ORG_ID='" + org + "' and ADVICE_TYPE='" + newAdvice.ADVICE_TYPE + "'";
                    DataTable dtAdviceType = DB.ExecuteQuery(advTypeSQL, transaction);
                    // The advice type must exist in GL_ADVICE_TYPE_T for the org. Otherwise a
                    // CustomException is thrown before anything is inserted for this agent.
                    if (dtAdviceType.Rows.Count == 0) throw new CustomException("Advice Type " + newAdvice.ADVICE_TYPE + " not found ");

                    // The header is written with status "A", and the current user is recorded as
                    // creator, verifier and approver, all with the application server's current
                    // time.
                    OracleParameter[] parameters = new OracleParameter[] {
                                        new OracleParameter("ORG_ID",newAdvice.ORG_ID),
                                        new OracleParameter("BRANCH_ID",newAdvice.BRANCH_ID),
                                        new OracleParameter("ADVICE_TYPE",newAdvice.ADVICE_TYPE),
                                        new OracleParameter("FISCAL_YEAR",newAdvice.FISCAL_YEAR),
                                        new OracleParameter("ADVICE_NO",newAdvice.ADVICE_NO),
                                        new OracleParameter("ADVICE_DATE", newAdvice.ADVICE_DATE.ToDateTime("dd/MM/yyyy")),
                                        new OracleParameter("ADVICE_DESCRIPTION",newAdvice.ADVICE_DESCRIPTION),
                                        new OracleParameter("ADVICE_STATUS","A"),
                                        new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                                        new OracleParameter("VERIFIED_BY",UserGlobals.GetUserName()),
                                        new OracleParameter("APPROVED_BY",UserGlobals.GetUserName()),
                                        new OracleParameter("CREATION_DATE",  DateTime.Now),
                                        new OracleParameter("VERIFIED_DATE",  DateTime.Now),
                                        new OracleParameter("APPROVAL_DATE",  DateTime.Now)
                                    };



                    DB.InsertRecord("GL_ADVICE_HEADER_T", parameters, transaction);



                    // totalAmt sums the debit side of both loops and becomes ADVICE_AMOUNT; count
                    // numbers the detail lines from 1 within this advice.
                    double totalAmt = 0;
                    double totalAmtDr = 0;
                    int count = 1;
                    foreach (CommmisionCycleProcessDetailModel detRow in cycleRecords)
                    {
                        // The cost centre, currency and dimensions of each line come from the
                        // original document found by its GDH_DOC_REFERENCE_NO and record type "O".
                        DocumentHeaderModel docHeader = new InsuredItemsUploadService().GetDocObj(org, branch, detRow.GDH_DOC_REFERENCE_NO, "O", transaction);
                        string conid = DocHeaderUtility.GetCostCenterFromProduct(docHeader, transaction);
                        // A document whose product gives no cost centre aborts the whole posting
                        // with a CustomException.
                        if (string.IsNullOrEmpty(conid))
                            throw new CustomException("Cost Center Not Found on Product");


                        string rowDetailo = null;
                        string stroic = remarks + "-" + detRow.GDH_DOC_REFERENCE_NO;

                        string glcodeo = null;
                        string currency = docHeader.CurrencyCode;
                        if (string.IsNullOrEmpty(currency)) throw new CustomException("Currency not found");
                        // The exchange rate is the literal "1", so each base-currency amount
                        // equals its foreign-currency amount.
                        string exchngRateObj = "1";
                        if (string.IsNullOrEmpty(exchngRateObj)) throw new CustomException("Exchange Rate not found");
                        double debitBaseCurr = 0;
                        double creditBaseCurr = 0;
                        double debitForignCurr = 0;
                        double creditForignCurr = 0;

                        glcodeo = GLCodePhysical;
                        // Amounts are taken as absolute values, so negative payments also produce
                        // positive debit or credit figures. Example: payments 100 and 50 in a
                        // non-negative group give debits of 100 and 50 and a totalAmt of 150.
                        if (isDebit)
                        {
                            creditForignCurr = 0;
                            creditBaseCurr = 0;
                            debitForignCurr = Math.Abs((detRow.PAYMENT_AMOUNT));
                            debitBaseCurr = debitForignCurr * Convert.ToDouble(exchngRateObj);
                            totalAmt = totalAmt + debitBaseCurr;
                        }
                        else
                        {
                            debitBaseCurr = 0;
                            debitForignCurr = 0;
                            creditForignCurr = Math.Abs(detRow.PAYMENT_AMOUNT);
                            creditBaseCurr = creditForignCurr * Convert.ToDouble(exchngRateObj);
                            totalAmtDr = totalAmtDr + creditBaseCurr;
                        }




                        // Each detail line carries the payable GL code, the document's dimensions,
                        // and the agent as SL_TYPE and SL_CODE.
                        OracleParameter[] detparams = new OracleParameter[] {
                                            new OracleParameter("ORG_ID",newAdvice.ORG_ID),
                                            new OracleParameter("BRANCH_ID",newAdvice.BRANCH_ID),
                                            new OracleParameter("ADVICE_TYPE",newAdvice.ADVICE_TYPE),
                                            new OracleParameter("FISCAL_YEAR",newAdvice.FISCAL_YEAR),
                                            new OracleParameter("ADVICE_NO",newAdvice.ADVICE_NO),
                                            new OracleParameter("DETAIL_SR_NO",count),
                                            new OracleParameter("ROW_DESCRIPTION",rowDetailo),
                                            new OracleParameter("COST_CENTER_CODE",conid),
                                            new OracleParameter("COA_CODE",glcodeo),
                                            new OracleParameter("DEBIT_BASE_CURR",debitBaseCurr),
                                            new OracleParameter("CREDIT_BASE_CURR",creditBaseCurr),
                                            new OracleParameter("CURRENCY_CODE",currency),
                                            new OracleParameter("EXCHANGE_RATE",exchngRateObj),
                                            new OracleParameter("DEBIT_FOREIGN_CURR",debitForignCurr),
                                            new OracleParameter("CREDIT_FOREIGN_CURR",creditForignCurr),
                                            new OracleParameter("DOCUMENT_REFERENCE",stroic),
                                            new OracleParameter("POLICY_YEAR",docHeader.Dimensions.POLICY_YEAR),
                                            new OracleParameter("POLICY_NO",docHeader.Dimensions.POLICY_NO),
                                            new OracleParameter("ENDORSEMENT_NO",docHeader.Dimensions.ENDORSEMENT_NO),
                                            new OracleParameter("BU",docHeader.Dimensions.BU),
                                            new OracleParameter("LOB",docHeader.Dimensions.LOB),
                                            new OracleParameter("LOCATION",docHeader.Dimensions.LOCATION),
                                            new OracleParameter("AGENT",docHeader.Dimensions.AGENT),
                                            new OracleParameter("CHANNEL",docHeader.Dimensions.CHANNEL),
                                            new OracleParameter("SL_TYPE",agentSLType),
                                            new OracleParameter("SL_CODE",detRow.AGENT_CODE),
                                            new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                                            new OracleParameter("CREATION_DATE",DateTime.Now)
                                        };

                        DB.InsertRecord("GL_ADVICE_DETAIL_T", detparams, transaction);
                        count++;
                    }






                    // The second pass writes the matching subledger lines on the receivable GL
                    // code, numbered by count2 from 1, so every detail line has an opposite-side
                    // subledger line of the same amount.
                    int count2 = 1;
                    foreach (CommmisionCycleProcessDetailModel detRow in cycleRecords)
                    {
                        DocumentHeaderModel docHeader = new InsuredItemsUploadService().GetDocObj(org, branch, detRow.GDH_DOC_REFERENCE_NO, "O", transaction);



                        // Called for each agent before its subledger line is written, on the same
                        // transaction.
                        AdviceHeaderUtility.CheckAndInsertSubledger(org, agentSLType, detRow.AGENT_CODE, transaction);
                        string slCode = detRow.AGENT_CODE;
                        string conid = DocHeaderUtility.GetCostCenterFromProduct(docHeader, transaction);
                        if (string.IsNullOrEmpty(conid))
                            throw new CustomException("Cost Center Not Found on Product");


                        string strSubledger = remarks + "-" + detRow.GDH_DOC_REFERENCE_NO;

                        string glcodeo = null;
                        string docTypeo = agentSLType;
                        string docRefo = detRow.GDH_DOC_REFERENCE_NO;
                        string currency = docHeader.CurrencyCode;
                        if (string.IsNullOrEmpty(currency)) throw new CustomException("Currency not found");
                        string exchngRateObj = "1";
                        if (string.IsNullOrEmpty(exchngRateObj)) throw new CustomException("Exchange Rate not found");
                        double debitBaseCurr = 0;
                        double creditBaseCurr = 0;
                        double debitForignCurr = 0;
                        double creditForignCurr = 0;

                        glcodeo = GLCodeWritten;
                        // In a negative group isCredit is true, so the subledger lines become
                        // debits and add to totalAmt. Example: a payment of -20 gives a credit of
                        // 20 on the detail line and a debit of 20 here, so ADVICE_AMOUNT is 20.
                        if (isCredit)
                        {
                            creditForignCurr = 0;
                            creditBaseCurr = 0;
                            debitForignCurr = Math.Abs((detRow.PAYMENT_AMOUNT));
                            debitBaseCurr = debitForignCurr * Convert.ToDouble(exchngRateObj);
                            totalAmt = totalAmt + debitBaseCurr;
                        }
                        else
                        {
                            debitBaseCurr = 0;
                            debitForignCurr = 0;
                            creditForignCurr = Math.Abs((detRow.PAYMENT_AMOUNT));
                            creditBaseCurr = creditForignCurr * Convert.ToDouble(exchngRateObj);
                            totalAmtDr = totalAmtDr + creditBaseCurr;
                        }

                        OracleParameter[] detparams = new OracleParameter[] {
                                            new OracleParameter("ORG_ID",newAdvice.ORG_ID),
                                            new OracleParameter("BRANCH_ID",newAdvice.BRANCH_ID),
                                            new OracleParameter("ADVICE_TYPE",newAdvice.ADVICE_TYPE),
                                            new OracleParameter("FISCAL_YEAR",newAdvice.FISCAL_YEAR),
                                            new OracleParameter("ADVICE_NO",newAdvice.ADVICE_NO),
                                            new OracleParameter("SL_SR_NO",count2),
                                            new OracleParameter("COST_CENTER_CODE",conid),
                                            new OracleParameter("COA_CODE",glcodeo),
                                            new OracleParameter("SL_TYPE",docTypeo),
                                            new OracleParameter("SL_CODE",slCode),
                                             new OracleParameter("SL_DESCRIPTION",strSubledger),
                                            new OracleParameter("DEBIT_BASE_CURR",debitBaseCurr),
                                            new OracleParameter("CREDIT_BASE_CURR",creditBaseCurr),
                                            new OracleParameter("CURRENCY_CODE",currency),
                                            new OracleParameter("EXCHANGE_RATE",exchngRateObj),
                                            new OracleParameter("DEBIT_FOREIGN_CURR",debitForignCurr),
                                            new OracleParameter("CREDIT_FOREIGN_CURR",creditForignCurr),
                                            new OracleParameter("DOCUMENT_REFERENCE",docRefo),
                                            new OracleParameter("POLICY_YEAR",docHeader.Dimensions.POLICY_YEAR),
                                            new OracleParameter("POLICY_NO",docHeader.Dimensions.POLICY_NO),
                                            new OracleParameter("ENDORSEMENT_NO",docHeader.Dimensions.ENDORSEMENT_NO),
                                             new OracleParameter("BU",docHeader.Dimensions.BU),
                                            new OracleParameter("LOB",docHeader.Dimensions.LOB),
                                            new OracleParameter("LOCATION",docHeader.Dimensions.LOCATION),
                                            new OracleParameter("AGENT",docHeader.Dimensions.AGENT),
                                            new OracleParameter("CHANNEL",docHeader.Dimensions.CHANNEL),
                                            new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                                            new OracleParameter("CREATION_DATE",DateTime.Now)
                                        };

                        DB.InsertRecord("GL_ADVICE_SUB_LEDGER_T", detparams, transaction);
                        count2++;
                    }


                    // After both passes the header gets its final DOC_REF_NO and ADVICE_AMOUNT,
                    // the sum of the debit side, with the condition text from newAdvice appended
                    // after the SET list.
                    string callSProcUpdSQL = "Update GL_ADVICE_HEADER_T ";
                    callSProcUpdSQL += " set DOC_REF_NO = '" + EscapeSqlText(remarks) + "' ";
                    callSProcUpdSQL += " , ADVICE_AMOUNT='" + totalAmt.ToString() + "' ";
                    callSProcUpdSQL += newAdvice.GetWhereCond;


                    DB.ExecuteDML(callSProcUpdSQL, transaction);
                    LogHelper.WriteToLog("New Advice Created " + newAdvice.ADVICE_TYPE + "-" + newAdvice.FISCAL_YEAR.Trim() + "-" + newAdvice.ADVICE_NO, false);

                    // The voucher is built from the completed advice on the same transaction; the
                    // advice and voucher numbers are then logged.
                    VoucherHeaderModel voucher = AdviceHeaderUtility.CreateVoucherOnAdvice(newAdvice, transaction, true);
                    LogHelper.WriteToLog("New Voucher Created " + voucher.VOUCHER_TYPE + "-" + newAdvice.FISCAL_YEAR.Trim() + "-" + voucher.VOUCHER_NO, false);

                

            }
        }

   

        /// <summary>
        /// Posts a batch in one transaction body. For each detail it checks the hold flag, adds the
        /// payment to COMM_SETTLED on the source commission line and sorts the detail into a group
        /// by agent and by payment sign. It then updates the header's post fields and creates the
        /// advices. A held document throws a CustomException partway through the loop.
        /// </summary>
        public void PostRecord(CommisionCycleProcessHeader record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {



                // Both dictionaries are keyed by AGENT_CODE, so CreateAdvice produces one advice
                // per agent per sign. Example: agent A with payments 100, -20 and 50 gives
                // positive {A: [100, 50]} and negative {A: [-20]}.
                Dictionary<string, List<CommmisionCycleProcessDetailModel>> d_PosCommCycleRecords = new Dictionary<string, List<CommmisionCycleProcessDetailModel>>();
                Dictionary<string, List<CommmisionCycleProcessDetailModel>> d_NegCommCycleRecords = new Dictionary<string, List<CommmisionCycleProcessDetailModel>>();

                foreach (CommmisionCycleProcessDetailModel r in record.Details)
                {
                    String holdFlag = "";
                    StringBuilder queryBuilder = new StringBuilder("Select ").Append(DBSyntax.NVL).Append("(HOLD_FLAG,'N') AS HOLD_FLAG FROM GLAS_DOC_COMMISSION_CYCLE_T  ");

                    queryBuilder.Append("where ORG_ID=").Append(record.ORG_ID).Append("  ");

                    queryBuilder.Append("and BRANCH_ID=").Append(record.BRANCH_ID).Append("  ");
                    queryBuilder.Append("AND GDH_DOC_REFERENCE_NO='").Append(EscapeSqlText(r.GDH_DOC_REFERENCE_NO)).Append("'  ");
                    queryBuilder.Append("AND INSTALLMENT_NO='").Append(EscapeSqlText(r.INSTALLMENT_NO)).Append("'  ");
                    queryBuilder.Append("AND DOCUMENT_TYPE='").Append(EscapeSqlText(r.DOCUMENT_TYPE)).Append("'  ");
                    queryBuilder.Append("AND ENDORSEMENT_NO='").Append(EscapeSqlText(r.ENDORSEMENT_NO)).Append("'  ");
                    queryBuilder.Append("AND AGENT_CODE='").Append(EscapeSqlText(r.AGENT_CODE)).Append("'  ");

                    // When no source row matches, holdFlag stays empty and the line is treated as
                    // not held.
                    DataTable dt = DB.ExecuteQuery(queryBuilder.ToString(), command);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        holdFlag = dr["HOLD_FLAG"].ToString();
                    }
                    // Any held line stops the posting; lines already processed in this body are on
                    // the same command as the failing one.
                    if (holdFlag == "Y")
                    {
                        throw new CustomException("Document Is Hold Commision Cannot Be Posted ");
                    }


                    StringBuilder _insertBuilder = new StringBuilder("update GLAS_DOC_COMMISSION_CYCLE_T SET ");
                    // Adds the payment to the settled amount, treating NULL as 0. Example: settled
                    // 100 plus a payment of 200 gives 300, which lowers Comm_OS in
                    // GetLookUpForEntry. Unlike the hold check, this match does not include
                    // ENDORSEMENT_NO.
                    _insertBuilder.Append("COMM_SETTLED=").Append(DBSyntax.NVL).Append("(COMM_SETTLED,0)+").Append(r.PAYMENT_AMOUNT).Append("  ");
                    _insertBuilder.Append("where ORG_ID=").Append(record.ORG_ID).Append("  ");
                    _insertBuilder.Append("and BRANCH_ID=").Append(record.BRANCH_ID).Append("  ");
                    _insertBuilder.Append("AND GDH_DOC_REFERENCE_NO='").Append(EscapeSqlText(r.GDH_DOC_REFERENCE_NO)).Append("'  ");
                    _insertBuilder.Append("AND INSTALLMENT_NO='").Append(EscapeSqlText(r.INSTALLMENT_NO)).Append("'  ");
                    _insertBuilder.Append("AND DOCUMENT_TYPE='").Append(EscapeSqlText(r.DOCUMENT_TYPE)).Append("'  ");
                    _insertBuilder.Append("AND AGENT_CODE='").Append(EscapeSqlText(r.AGENT_CODE)).Append("'  ");

                    DB.ExecuteDML(_insertBuilder.ToString(), command);


                    // A zero payment falls into the non-negative group.
                    if (r.PAYMENT_AMOUNT < 0)
                    {
                        string key = r.AGENT_CODE;
                        List<CommmisionCycleProcessDetailModel> cycleVal = new List<CommmisionCycleProcessDetailModel>();
                        // The list is taken out of the dictionary and put back with the new record
                        // added, so all of an agent's records stay in one list in input order.
                        if (d_NegCommCycleRecords.ContainsKey(key))
                        {
                            cycleVal = d_NegCommCycleRecords[key];
                            d_NegCommCycleRecords.Remove(key);
                        }
                        cycleVal.Add(r);
                        d_NegCommCycleRecords.Add(key, cycleVal);
                    }
                    else
                    {
                        string key = r.AGENT_CODE;
                        List<CommmisionCycleProcessDetailModel> cycleVal = new List<CommmisionCycleProcessDetailModel>();
                        if (d_PosCommCycleRecords.ContainsKey(key))
                        {
                            cycleVal = d_PosCommCycleRecords[key];
                            d_PosCommCycleRecords.Remove(key);
                        }
                        cycleVal.Add(r);
                        d_PosCommCycleRecords.Add(key, cycleVal);
                    }





                }
                
                //Update Header

                StringBuilder builder = new StringBuilder("UPDATE COMM_CYCLE_HEADER_T  SET  ");
                // The post user, post date, lock flag and post flag are copied from the record.
                // POST_DATE is converted from text using the DD_MM_YYYY format.
                builder.Append("POSTED_USER_NAME='").Append(EscapeSqlText(record.POSTED_USER_NAME)).Append("', ");
                builder.Append("POST_DATE=").Append(DBSyntax.GetStringAsDate(record.POST_DATE, DateFormats.DD_MM_YYYY)).Append(",  ");
                builder.Append("LOCK_FLAG='").Append(EscapeSqlText(record.LOCK_FLAG)).Append("',  ");
                builder.Append("POST_FLAG='").Append(EscapeSqlText(record.POST_FLAG)).Append("'  ");
                builder.Append("where ORG_ID=").Append(record.ORG_ID).Append("  ");
                builder.Append("and BRANCH_ID=").Append(record.BRANCH_ID).Append("  ");
                builder.Append("AND BATCH_NO=").Append(record.BATCH_NO).Append("  ");

                DB.ExecuteDML(builder.ToString(), command);

                // The non-negative group is posted first, then the negative group. Each agent with
                // both signs gets two separate advices and vouchers.
                CreateAdvice(record, d_PosCommCycleRecords, false, command);
                CreateAdvice(record, d_NegCommCycleRecords, true, command);



            };
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Checks, before a batch is locked, that none of its details points to a held commission
        /// line. It throws on the first held one and otherwise changes nothing. A detail with no
        /// matching source row passes the check.
        /// </summary>
        public void CheckHoldFlagOnLock(CommisionCycleProcessHeader record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {

                foreach (CommmisionCycleProcessDetailModel r in record.Details)
                {
                    string holdFlag = "";
                    // Same hold lookup as in PostRecord, matched on document reference,
                    // installment, document type, endorsement and agent.
                    string SQRY = "Select " + DBSyntax.NVL + "(HOLD_FLAG,'N') AS HOLD_FLAG FROM GLAS_DOC_COMMISSION_CYCLE_T  ";

                    SQRY = SQRY + "where ORG_ID=" + record.ORG_ID.ToString() + "  ";

                    SQRY = SQRY + "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                    SQRY = SQRY + "AND GDH_DOC_REFERENCE_NO='" + EscapeSqlText(r.GDH_DOC_REFERENCE_NO) + "'  ";
                    SQRY = SQRY + "AND INSTALLMENT_NO='" + EscapeSqlText(r.INSTALLMENT_NO) + "'  ";
                    SQRY = SQRY + "AND DOCUMENT_TYPE='" + EscapeSqlText(r.DOCUMENT_TYPE) + "'  ";
                    SQRY = SQRY + "AND ENDORSEMENT_NO='" + EscapeSqlText(r.ENDORSEMENT_NO) + "'  ";
                    SQRY = SQRY + "AND AGENT_CODE='" + EscapeSqlText(r.AGENT_CODE) + "'  ";

                    DataTable dt = DB.ExecuteQuery(SQRY, command);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        holdFlag = dr["HOLD_FLAG"].ToString();
                    }
                    if (holdFlag == "Y")
                    {
                        throw new CustomException("Document Is Hold Commision Cannot Be Lock!");
                    }





                }

            };
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Clears the lock on a batch header by setting LOCK_FLAG to 'N'. It leaves POST_FLAG and
        /// the details as they are.
        /// </summary>
        public void UnlockRecord(CommisionCycleProcessHeader record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                string postSQRY = "update COMM_CYCLE_HEADER_T SET ";
                postSQRY += "LOCK_FLAG='N' ";
                postSQRY = postSQRY + "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                postSQRY = postSQRY + "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                // BATCH_NO is compared as a quoted literal here, while the other batch queries in
                // this class compare it as a number or a bound parameter.
                postSQRY = postSQRY + "AND BATCH_NO='" + record.BATCH_NO.ToString() + "'  ";
                DB.ExecuteDML(postSQRY, command);
            };

            handler.ExecuteTransaction(body);

        }
        
        /// <summary>
        /// Reads the provisional receipt lines stored under the same org, branch and batch number,
        /// returning document type, document reference and received amount.
        /// </summary>
        public DataTable GetDataFromProvisionalDetail(CommisionCycleProcessHeader record)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                                new OracleParameter("ORG_ID",record.ORG_ID),
                                     new OracleParameter("BRANCH_ID",record.BRANCH_ID),
                new OracleParameter("BATCH_NO",record.BATCH_NO)
                                     };
                                     


            // Here joinClause1 holds the table name and whereClause the filter, the reverse of the
            // naming in GetLookUpForEntry.
            string joinClause1 = "PROVISIONAL_RECEIPT_DETAIL_T ";
            string whereClause = "where  ORG_ID =:ORG_ID  and BRANCH_ID=:BRANCH_ID AND BATCH_NO=:BATCH_NO ";

            string selectClause = "DOCUMENT_TYPE, GDH_DOC_REFERENCE_NO,RECEIVED_AMOUNT";



            string SQRY = new StringBuilder("select ").Append(selectClause).Append(" from ").Append(joinClause1).Append(" ").Append(whereClause).ToString();

            return DB.ExecuteQuery(SQRY, parameters);
        }






    }





}
