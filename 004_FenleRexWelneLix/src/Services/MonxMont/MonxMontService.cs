/*
 * Builds the lines of a partner file from contributions that are due, and takes in a file the
 * partner returns, for one partner identified by ORG_ID and PARTNER_ID. GetPrdData selects
 * unposted original documents whose contributions fall in a date range and can total them into a
 * header row. FillPostingModel and GetNewRefNo then turn each row into a formatted line, using the
 * partner's rows in AM_MONXMONT_FORMAT_DTL_T. UploadMont works the other way: SaveMontHeader
 * stores the file's first line in IL_MONT_FILE_HEADER_T, each later line becomes a PENDING row in
 * IL_PRC_DATA, and BulkUploadMontPr turns the pending rows into provisional receipts and marks
 * them POSTED. Both paths read partner settings from GetPartnerDetails by column position, and
 * UpdatePartnerSerial writes back the serial number that GetPartnerDetails increments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.MonxMont;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.GLAS;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Web.UI;
using System.Web;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.DordaTia;
using static FenleRex.WelneLix.CalvoVio.ProjectGlobalValues;
using static FenleRex.WelneLix.Services.ILAS.DocHeaderUtilityILAS;

namespace FenleRex.WelneLix.Services.MonxMont
{
    /// <summary>
    /// Every query goes through the static DB helper. Methods that take an OracleCommand run their
    /// statements on it, while GetNewRefNo, GetPartnerDetails and the download queries call DB
    /// without one.
    /// </summary>
    public class MonxMontService : DBService
    {
        #region Get Data For PRC File
        /// <summary>
        /// Returns the formatted lines for one file: the header line first when the header is
        /// included, then one line per selected data row. record must carry PARTNER_ID, ORG_ID,
        /// FROM_DATE and TO_DATE on entry. Its fields are overwritten as rows are read, so
        /// afterwards it holds the last data row. All queries and the serial update run inside one
        /// handler.ExecuteTransaction call, on the command that call passes in.
        /// </summary>
        public List<string> GetPrdData(MonxMontDataModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            // Filled inside the transaction body and returned after ExecuteTransaction finishes.
            // If the body throws, the exception leaves this method and no list is returned.
            List<string> NewRefNo = new List<string>();
            TransactionHandler.TransactionBody del = new TransactionHandler.TransactionBody(command =>
            {
                // Partner settings, read by position below: 0 VERSION_NO (the literal 1), 1
                // SERIAL_NO already incremented, 2 BANK_ACCOUNT, 3 TEXT_SEPERATOR, 4 PMD_TYPE, 5
                // DOC_TYPE, 6 IS_HEADER_INCLUDE, 7 MERGE_INSTALLMENT, 8 OS_NET_OFF_SUSPENSE. A
                // failed read returns null, and the first Rows access below then throws inside the
                // transaction body.
                DataTable getMaxHeader = GetPartnerDetails(record.PARTNER_ID, record.ORG_ID); 
                // Single quotes are doubled because both dates are placed inside SQL string
                // literals. Oracle converts those literals to dates with the session date format
                // when it compares them with DATE columns, so the strings must match that format.
                string fromDate = record.FROM_DATE?.Replace("'", "''");
                string toDate = record.TO_DATE?.Replace("'", "''");
                // The column aliases built here are the names the loop near the end reads from
                // each row. Renaming one means changing both places.
                System.Text.StringBuilder PrdDataQuery = new System.Text.StringBuilder("SELECT 1 AS VERSION_NO,");
                PrdDataQuery.Append("IDHT.MASTER_REF_NO,IDHT.PARTNER_ID,1 AS ROW_COUNT," +
                   "TO_CHAR (IDHT.ISSUE_DATE, '"+DateFormats.DD_MM_YYYY+"') AS ISSUE_DATE," +
                   "CASE WHEN idht.document_type = 'Q' THEN");
                // For type Q documents BASIC_CONTRIBUTION is the header value. For other types it
                // is the sum of the joined installment rows. CUSTOMER_ACC_NO uses the account
                // number and falls back to the IBAN only when the account number is null.
                // PARTNER_ACC_NO is the partner's BANK_ACCOUNT written in as a literal.
                PrdDataQuery.Append(" NVL (IDHT.BASIC_CONTRIBUTION, 0) ELSE sum(I.TOTAL_CONTRIBUTION_MODAL *1) END BASIC_CONTRIBUTION," +
                    "IDHT.CURRENCY_CODE,IDHT.PAYMENT_MODE,CASE WHEN IDCB.IBAN IS NULL THEN IDCB.ACCOUNT_NO WHEN IDCB.ACCOUNT_NO IS NULL THEN IDCB.IBAN ELSE IDCB.ACCOUNT_NO END AS CUSTOMER_ACC_NO," +
                    "'" + getMaxHeader.Rows[0][2].ToString() + "' AS PARTNER_ACC_NO,");
                // POLICY_TERM is RENEWAL when the earliest joined due date is at least 12 months
                // after COMM_DATE, and NEW otherwise. For example, with COMM_DATE on day 5 of
                // month 1, a due date on day 5 of month 13 gives RENEWAL and one in month 12 gives
                // NEW. Payment modes A, H, Q and M map to 1, 2, 4 and 12 installments; any other
                // mode yields null.
                PrdDataQuery.Append(" '" + getMaxHeader.Rows[0][3].ToString() + "' AS TEXT_SEPERATOR,CASE WHEN min(I.DUE_DATE) >= ADD_MONTHS( IDHT.COMM_DATE,12 )  THEN 'RENEWAL' ELSE  'NEW' END AS POLICY_TERM," +
                    "SQRY.PARTNER_BRANCH_NAME,SQRY.GROUP_NAME,SQRY.PARTNER_REGION_NAME,SQRY.PARTNER_AREA_NAME," +
                    "CASE WHEN IDHT.PAYMENT_MODE ='A' THEN 1 " +
                    "WHEN IDHT.PAYMENT_MODE ='H' THEN 2 WHEN IDHT.PAYMENT_MODE ='Q' THEN 4 " +
                    "WHEN IDHT.PAYMENT_MODE ='M' THEN 12 END AS NO_OF_INSTALLMENT,GCST.CLIENT_DESC AS OWNER_NAME,");
                // When MERGE_INSTALLMENT is Y, each document gives one row dated by its earliest
                // due installment. Otherwise I.DUE_DATE is added to the GROUP BY further down, so
                // each due date becomes its own row with its own date.
                if (getMaxHeader.Rows[0][7].ToString() == "Y")
                {
                PrdDataQuery.Append("CASE WHEN idht.document_type = 'Q' THEN TO_CHAR(IDHT.COMM_DATE , '" + DateFormats.DD_MM_YYYY + "') ELSE TO_CHAR(MIN(I.DUE_DATE),'" + DateFormats.DD_MM_YYYY + "') END AS MIN_DUE_DATE," +
                        "APT.PMD_TYPE,APT.CONTRIBUTION_TYPE,");
                }
                else
                {
                PrdDataQuery.Append("CASE WHEN idht.document_type = 'Q' THEN TO_CHAR(IDHT.COMM_DATE , '" + DateFormats.DD_MM_YYYY + "') ELSE TO_CHAR(I.DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') END AS MIN_DUE_DATE," +
                        "APT.PMD_TYPE,APT.CONTRIBUTION_TYPE,");
                }
                // For type Q, DUE_PREMIUM is the modal total plus the initial top-up minus the
                // advance. For example, 1000 + 200 - 300 gives 900. Other types use the summed
                // installment totals.
                PrdDataQuery.Append(" CASE WHEN idht.document_type = 'Q' " +
                    "THEN NVL(IDHT.TOTAL_CONTRIBUTION_MODAL,0) + NVL(IDHT.INITIAL_TOPUP,0)- nvl(idht.advance_amount,0) " +
                    "ELSE SUM(nvl(I.TOTAL_CONTRIBUTION_MODAL,0) * 1)");
                // This text lands inside the ELSE branch before END, so with OS_NET_OFF_SUSPENSE
                // set to Y the advance also comes off installment-based rows. For example,
                // installments of 400 and 400 with an advance of 100 give 700.
                if (getMaxHeader.Rows[0][8].ToString() == "Y")
                {
                    PrdDataQuery.Append(" - nvl(idht.advance_amount,0)");
                }
                PrdDataQuery.Append(" END AS DUE_PREMIUM");
                PrdDataQuery.Append(",SQRY.BRANCH_MANUAL_CODE,IDHT.SUB_PRODUCT_CODE FROM IL_DOC_HEADER_T IDHT");
                // The client row is joined on the full document key. Its ENTRY_TYPE must be PY
                // when PAYER_SAME_TAG is N, and CL otherwise, so only one client entry per
                // document takes part.
                PrdDataQuery.Append(" LEFT JOIN IL_DOC_CLIENT_T IDCT ON (IDHT.ORG_ID = IDCT.ORG_ID");
                PrdDataQuery.Append(" AND IDHT.BRANCH_ID = IDCT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDCT.MAIN_PRODUCT_CODE" +
                    " AND IDHT.SUB_PRODUCT_CODE = IDCT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDCT.TAKAFUL_TYPE" +
                    " AND IDHT.DOCUMENT_TYPE = IDCT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDCT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDCT.RECORD_TYPE" +
                    " AND IDHT.DOCUMENT_YEAR = IDCT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT" +
                    " = IDCT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDCT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDCT.APPLICATION_ID" +
                    " AND IDCT.ENTRY_TYPE = CASE WHEN IDHT.PAYER_SAME_TAG = 'N' THEN 'PY' ELSE 'CL' END)");
                // The bank row must belong to that same client code. IBAN and ACCOUNT_NO are both
                // in the GROUP BY, so a client with several bank rows yields one output row per
                // bank row.
                PrdDataQuery.Append(" LEFT JOIN IL_DOC_CLIENT_BANK_T IDCB ON (IDCB.ORG_ID = IDCT.ORG_ID AND IDCB.BRANCH_ID = IDCT.BRANCH_ID" +
                    " AND IDCB.MAIN_PRODUCT_CODE = IDCT.MAIN_PRODUCT_CODE AND IDCB.SUB_PRODUCT_CODE = IDCT.SUB_PRODUCT_CODE AND IDCB.TAKAFUL_TYPE = IDCT.TAKAFUL_TYPE" +
                    " AND IDCB.DOCUMENT_TYPE = IDCT.DOCUMENT_TYPE AND IDCB.DOCUMENT_NO = IDCT.DOCUMENT_NO AND IDCB.RECORD_TYPE = IDCT.RECORD_TYPE");
                PrdDataQuery.Append(" AND IDCB.DOCUMENT_YEAR = IDCT.DOCUMENT_YEAR AND IDCB.ISSUE_COUNT = IDCT.ISSUE_COUNT AND IDCB.ENDORSEMENT_NO = IDCT.ENDORSEMENT_NO" +
                    " AND IDCB.APPLICATION_ID = IDCT.APPLICATION_ID AND IDCB.CLIENT_CODE = IDCT.CLIENT_CODE)");
                // The installment join is a LEFT JOIN, so type Q documents with no installment
                // rows still qualify. The WHERE below uses their ISSUE_DATE instead of a due date.
                PrdDataQuery.Append(" LEFT JOIN GLAS_CLIENT_SETUP_T GCST ON IDCT.ORG_ID=GCST.ORG_ID AND IDCT.CLIENT_CODE=GCST.CLIENT_CODE" +
                   " left join IL_DOC_INSTALLMENTS_ALLOC_T i on");
                PrdDataQuery.Append(" (IDHT.ORG_ID = i.ORG_ID AND IDHT.BRANCH_ID = i.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = i.MAIN_PRODUCT_CODE" +
                    " AND IDHT.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = i.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = i.DOCUMENT_TYPE");
                PrdDataQuery.Append(" AND IDHT.DOCUMENT_NO = i.DOCUMENT_NO AND IDHT.RECORD_TYPE = i.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = i.DOCUMENT_YEAR" +
                    " AND IDHT.ISSUE_COUNT = i.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = i.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = i.APPLICATION_ID)");
                // Joins the partner branch to its group, region and area names through the group,
                // region and area ids, then matches the result to the document's
                // PARTNER_BRANCH_ID.
                PrdDataQuery.Append(" LEFT JOIN (SELECT APBT.*,APGT.GROUP_NAME,APRT.PARTNER_REGION_NAME,APAT.PARTNER_AREA_NAME FROM AM_PARTNER_BRANCHES_T APBT");
                PrdDataQuery.Append(" LEFT JOIN AM_PARTNER_GROUP_T APGT ON APBT.ORG_ID=APGT.ORG_ID AND APBT.PARTNER_ID = APGT.PARTNER_ID" +
                    " AND APBT.GROUP_ID=APGT.PARTNER_GROUP_ID");
                PrdDataQuery.Append(" LEFT JOIN AM_PARTNER_REGION_T APRT ON APBT.ORG_ID=APRT.ORG_ID AND APBT.PARTNER_ID = APRT.PARTNER_ID" +
                    " AND APBT.GROUP_ID=APRT.PARTNER_GROUP_ID AND APBT.REGION_ID=APRT.PARTNER_REGION_ID");
                PrdDataQuery.Append(" LEFT JOIN AM_PARTNER_AREA_T APAT ON APBT.ORG_ID=APAT.ORG_ID AND APBT.PARTNER_ID = APAT.PARTNER_ID" +
                    " AND APBT.GROUP_ID=APAT.PARTNER_GROUP_ID AND");
                PrdDataQuery.Append(" APBT.REGION_ID=APAT.PARTNER_REGION_ID AND APBT.AREA_ID=APAT.PARTNER_AREA_ID) SQRY ON IDHT.ORG_ID=SQRY.ORG_ID AND IDHT.PARTNER_ID=SQRY.PARTNER_ID AND IDHT.PARTNER_BRANCH_ID=SQRY.PARTNER_BRANCH_ID");
                PrdDataQuery.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID=APT.ORG_ID AND IDHT.PARTNER_ID=APT.PARTNER_ID ");
                // Partner and org ids are written in as numbers. Type Q documents are kept by
                // ISSUE_DATE and all other types by installment DUE_DATE, with both ends of the
                // range included.
                PrdDataQuery.Append(" WHERE " +
                    " IDHT.PARTNER_ID = " + record.PARTNER_ID + " AND IDHT.ORG_ID =" + record.ORG_ID + "" +
                    "AND CASE WHEN idht.DOCUMENT_TYPE='Q' THEN IDHT.ISSUE_DATE ELSE i.DUE_DATE END BETWEEN '" + fromDate + "' AND '" + toDate + "'");
                // Only RECORD_TYPE O documents with ENDORSEMENT_NO 0 that are not yet marked
                // POLICY_POSTED take part.
                PrdDataQuery.Append(" AND IDHT.RECORD_TYPE='O' AND IDHT.ENDORSEMENT_NO = 0 AND " + DBSyntax.NVL + "(IDHT.POLICY_POSTED,'N') <>'Y' ");
                // This is a row-level filter applied before grouping. With OS_NET_OFF_SUSPENSE set
                // to Y, a row stays only while the advance is below its own amount. Otherwise a
                // type Q row needs a positive remaining balance, and non-Q rows always pass
                // because their branch is 1.
                if (getMaxHeader.Rows[0][8].ToString() == "Y")
                {
                    PrdDataQuery.Append(" AND NVL(idht.advance_amount,0) <  CASE  WHEN idht.document_type = 'Q' " +
                        "THEN NVL (IDHT.TOTAL_CONTRIBUTION_MODAL, 0) + NVL(IDHT.INITIAL_TOPUP,0)  ELSE I.TOTAL_CONTRIBUTION_MODAL * 1 END");
                }
                else
                {
                    PrdDataQuery.Append(" AND CASE  WHEN idht.document_type = 'Q' " +
                        "THEN NVL (IDHT.TOTAL_CONTRIBUTION_MODAL, 0)  + NVL(IDHT.INITIAL_TOPUP,0) - NVL(idht.advance_amount,0) ELSE 1 END > 0");
                }
                // A non-Q row must join an installment whose number is among the document's
                // installments that are not posted, not waived and due inside the same date range.
                PrdDataQuery.Append(" and (idht.document_type = 'Q' OR i.INSTALLMENT_NO IN (SELECT ins.INSTALLMENT_NO " +
                    "FROM  IL_DOC_INSTALLMENTS_ALLOC_T ins WHERE IDHT.ORG_ID = ins.ORG_ID");
                PrdDataQuery.Append(" AND IDHT.BRANCH_ID = ins.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = ins.MAIN_PRODUCT_CODE" +
                    " AND IDHT.SUB_PRODUCT_CODE = ins.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = ins.TAKAFUL_TYPE" +
                    " AND IDHT.DOCUMENT_TYPE = ins.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = ins.DOCUMENT_NO AND IDHT.RECORD_TYPE = ins.RECORD_TYPE" +
                    " AND IDHT.DOCUMENT_YEAR = ins.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = ins.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = ins.ENDORSEMENT_NO" +
                    " AND IDHT.APPLICATION_ID = ins.APPLICATION_ID AND " + DBSyntax.NVL + "(ins.POSTING_TAG, 'N') <> 'Y' AND " + DBSyntax.NVL + "(ins.WAIVED_TAG, 'N') <> 'Y'" +
                    " AND ins.DUE_DATE BETWEEN '" + fromDate + "' AND '" + toDate + "'))");
                // Documents with UNDWT_STATUS 19, 20 or 23 drop out once more than 60 days have
                // passed since LAST_UPDATE_DATE. Other statuses are not aged.
                PrdDataQuery.Append(" AND CASE WHEN IDHT.UNDWT_STATUS IN (19,20,23) THEN SYSDATE-IDHT.LAST_UPDATE_DATE ELSE 0 END <= 60");
                // The document status must appear in the partner's status map. A partner with no
                // mapped statuses therefore gets no rows.
                PrdDataQuery.Append(" AND IDHT.UNDWT_STATUS IN (SELECT STATUS_CODE FROM AM_PARTNER_DOC_STATUS_MAP_T APDSM WHERE" +
                    " APDSM.ORG_ID=").Append(record.ORG_ID).Append(" AND " +
                    " APDSM.PARTNER_ID=").Append(record.PARTNER_ID).Append(")");
                // An empty DOC_TYPE also keeps both document types.
                if (!string.IsNullOrEmpty(getMaxHeader.Rows[0][5].ToString()) && getMaxHeader.Rows[0][5].ToString() != "B")//if B have to generate both else generate the particular
                {
                    PrdDataQuery.Append(" AND IDHT.DOCUMENT_TYPE = '").Append(getMaxHeader.Rows[0][5].ToString()).Append("'");
                }
                // Every non-aggregated header, client, bank and partner column is listed here, so
                // a row is one document and bank-row pair, or one due date of that pair when
                // installments are not merged.
                PrdDataQuery.Append(" GROUP BY VERSION_NO,MASTER_REF_NO,IDHT.PARTNER_ID,ISSUE_DATE,BASIC_CONTRIBUTION,CURRENCY_CODE,PAYMENT_MODE,TEXT_SEPERATOR," +
                    "POLICY_TERM,PARTNER_BRANCH_NAME,GROUP_NAME,PARTNER_REGION_NAME,PARTNER_AREA_NAME," +
                    "APT.PMD_TYPE,APT.CONTRIBUTION_TYPE,BRANCH_MANUAL_CODE,IDHT.SUB_PRODUCT_CODE,idht.advance_amount,idht.document_type,IDHT.TOTAL_CONTRIBUTION_MODAL,IDHT.INITIAL_TOPUP " +
                    ",IDCB.IBAN,IDCB.ACCOUNT_NO,IDHT.COMM_DATE,IDHT.PAYMENT_MODE,GCST.CLIENT_DESC");
                // Without merging, the due date is grouped, which splits a document into one row
                // per due date.
                if (getMaxHeader.Rows[0][7].ToString() == "N")
                {
                    PrdDataQuery.Append(",I.DUE_DATE");
                }
                // HAVING 1 = 1 lets each optional condition below start with AND.
                PrdDataQuery.Append(" HAVING 1 = 1 ");
                // After grouping, the advance is compared with the summed installments. For
                // example, installments of 300 and 300 with an advance of 500 stay (500 < 600),
                // while an advance of 600 drops the row.
                if (getMaxHeader.Rows[0][8].ToString() == "Y")
                {
                    PrdDataQuery.Append(" AND NVL(idht.advance_amount,0) <  CASE  WHEN idht.document_type = 'Q' THEN NVL (IDHT.TOTAL_CONTRIBUTION_MODAL, 0)  + NVL(IDHT.INITIAL_TOPUP,0) ELSE SUM(I.TOTAL_CONTRIBUTION_MODAL * 1) END ");
                }
                else
                {
                    PrdDataQuery.Append(" AND CASE  WHEN idht.document_type = 'Q' THEN NVL (IDHT.TOTAL_CONTRIBUTION_MODAL, 0)  + NVL(IDHT.INITIAL_TOPUP,0) - NVL(idht.advance_amount,0) ELSE 1 END > 0");
                }
                // PMD_TYPE Renewal or New keeps only that POLICY_TERM, using MIN(I.DUE_DATE) when
                // merged and the grouped due date otherwise. Any other value keeps both terms.
                if (!string.IsNullOrEmpty(getMaxHeader.Rows[0][4].ToString()) && getMaxHeader.Rows[0][4].ToString() == "Renewal")
                {
                    if (getMaxHeader.Rows[0][7].ToString() == "Y")
                    {
                        PrdDataQuery.Append(" AND CASE WHEN MIN(I.DUE_DATE) >= ADD_MONTHS( IDHT.COMM_DATE,12 ) THEN 'RENEWAL' ELSE 'NEW' END='RENEWAL'");
                    }
                    else
                    {
                        PrdDataQuery.Append(" AND CASE WHEN I.DUE_DATE >= ADD_MONTHS( IDHT.COMM_DATE,12 ) THEN 'RENEWAL' ELSE 'NEW' END='RENEWAL'");
                    }
                }
                else if (!string.IsNullOrEmpty(getMaxHeader.Rows[0][4].ToString()) && getMaxHeader.Rows[0][4].ToString() == "New")
                {
                    if (getMaxHeader.Rows[0][7].ToString() == "Y")
                    {
                        PrdDataQuery.Append(" AND CASE WHEN MIN(I.DUE_DATE) >= ADD_MONTHS( IDHT.COMM_DATE,12 ) THEN 'RENEWAL' ELSE 'NEW' END='NEW'");
                    }
                    else
                    {
                        PrdDataQuery.Append(" AND CASE WHEN I.DUE_DATE >= ADD_MONTHS( IDHT.COMM_DATE,12 ) THEN 'RENEWAL' ELSE 'NEW' END='NEW'");
                    }
                }
                //Check the Format Settings to see if Header is required or not
                DataTable DtPrdData = DB.ExecuteQuery(PrdDataQuery.ToString(), command);
                // The header is built unless IS_HEADER_INCLUDE is exactly N, so a null or any
                // other value includes it.
                if (getMaxHeader.Rows[0][6].ToString() != "N")
                {
                    // Wraps the grouped per-document amounts in an outer SELECT. NO_OF_POLICIES
                    // counts the grouped rows and TOTAL_CONTRIBUTION sums them. SERIAL_NO is the
                    // incremented partner serial, so a stored value of 41 puts 42 here. With no
                    // matching rows, COUNT gives 0 and the NVL around SUM gives 0.
                    System.Text.StringBuilder PrdHeaderQuery = new System.Text.StringBuilder("SELECT " + getMaxHeader.Rows[0][1]?.ToString() + " AS SERIAL_NO," + getMaxHeader.Rows[0][0]?.ToString() + " AS VERSION_NO,'" + fromDate + "' AS FROM_DATE,'" + toDate + "' AS TO_DATE," + DBSyntax.NVL + "(COUNT(*),0) NO_OF_POLICIES,NVL(SUM(TOTAL_CONTRIBUTION),0) TOTAL_CONTRIBUTION,'" + getMaxHeader.Rows[0][3].ToString() + "' AS TEXT_SEPERATOR FROM (");
                    // For type Q the amount is the modal total plus the initial top-up. Other
                    // types use the summed installments.
                    PrdHeaderQuery.Append(" SELECT CASE WHEN idht.document_type = 'Q' THEN " + DBSyntax.NVL + "(IDHT.TOTAL_CONTRIBUTION_MODAL, 0) + NVL(IDHT.INITIAL_TOPUP,0)" +
                         " ELSE SUM(nvl(I.TOTAL_CONTRIBUTION_MODAL,0) * 1) END");
                    // This text is appended after END, so with OS_NET_OFF_SUSPENSE set to Y the
                    // advance comes off both the type Q amount and the installment total.
                    if (getMaxHeader.Rows[0][8].ToString() == "Y")
                    {
                        PrdHeaderQuery.Append(" - nvl(idht.advance_amount,0) ");
                    }
                    PrdHeaderQuery.Append(" TOTAL_CONTRIBUTION FROM IL_DOC_HEADER_T IDHT");
                    PrdHeaderQuery.Append(" LEFT JOIN IL_DOC_CLIENT_T IDCT ON (IDHT.ORG_ID = IDCT.ORG_ID");
                    PrdHeaderQuery.Append(" AND IDHT.BRANCH_ID = IDCT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDCT.MAIN_PRODUCT_CODE" +
                        " AND IDHT.SUB_PRODUCT_CODE = IDCT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDCT.TAKAFUL_TYPE" +
                        " AND IDHT.DOCUMENT_TYPE = IDCT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDCT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDCT.RECORD_TYPE" +
                        " AND IDHT.DOCUMENT_YEAR = IDCT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT" +
                        " = IDCT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDCT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDCT.APPLICATION_ID" +
                        " AND IDCT.ENTRY_TYPE = CASE WHEN IDHT.PAYER_SAME_TAG = 'N' THEN 'PY' ELSE 'CL' END) ");
                    PrdHeaderQuery.Append(" LEFT JOIN IL_DOC_CLIENT_BANK_T IDCB ON (IDCB.ORG_ID = IDCT.ORG_ID AND IDCB.BRANCH_ID = IDCT.BRANCH_ID" +
                        " AND IDCB.MAIN_PRODUCT_CODE = IDCT.MAIN_PRODUCT_CODE AND IDCB.SUB_PRODUCT_CODE = IDCT.SUB_PRODUCT_CODE AND IDCB.TAKAFUL_TYPE = IDCT.TAKAFUL_TYPE" +
                        " AND IDCB.DOCUMENT_TYPE = IDCT.DOCUMENT_TYPE AND IDCB.DOCUMENT_NO = IDCT.DOCUMENT_NO AND IDCB.RECORD_TYPE = IDCT.RECORD_TYPE");
                    PrdHeaderQuery.Append(" AND IDCB.DOCUMENT_YEAR = IDCT.DOCUMENT_YEAR AND IDCB.ISSUE_COUNT = IDCT.ISSUE_COUNT AND IDCB.ENDORSEMENT_NO = IDCT.ENDORSEMENT_NO" +
                        " AND IDCB.APPLICATION_ID = IDCT.APPLICATION_ID AND IDCB.CLIENT_CODE = IDCT.CLIENT_CODE)");
                    PrdHeaderQuery.Append(" LEFT JOIN GLAS_CLIENT_SETUP_T GCST ON IDCT.ORG_ID=GCST.ORG_ID AND IDCT.CLIENT_CODE=GCST.CLIENT_CODE" +
                        " left join IL_DOC_INSTALLMENTS_ALLOC_T i on");
                    PrdHeaderQuery.Append(" (IDHT.ORG_ID = i.ORG_ID AND IDHT.BRANCH_ID = i.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = i.MAIN_PRODUCT_CODE" +
                        " AND IDHT.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = i.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = i.DOCUMENT_TYPE");
                    PrdHeaderQuery.Append(" AND IDHT.DOCUMENT_NO = i.DOCUMENT_NO AND IDHT.RECORD_TYPE = i.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = i.DOCUMENT_YEAR" +
                        " AND IDHT.ISSUE_COUNT = i.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = i.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = i.APPLICATION_ID)");
                    PrdHeaderQuery.Append(" LEFT JOIN (SELECT APBT.*,APGT.GROUP_NAME,APRT.PARTNER_REGION_NAME,APAT.PARTNER_AREA_NAME FROM AM_PARTNER_BRANCHES_T APBT");
                    PrdHeaderQuery.Append(" LEFT JOIN AM_PARTNER_GROUP_T APGT ON APBT.ORG_ID=APGT.ORG_ID AND APBT.PARTNER_ID = APGT.PARTNER_ID" +
                        " AND APBT.GROUP_ID=APGT.PARTNER_GROUP_ID");
                    PrdHeaderQuery.Append(" LEFT JOIN AM_PARTNER_REGION_T APRT ON APBT.ORG_ID=APRT.ORG_ID AND APBT.PARTNER_ID = APRT.PARTNER_ID" +
                        " AND APBT.GROUP_ID=APRT.PARTNER_GROUP_ID AND APBT.REGION_ID=APRT.PARTNER_REGION_ID");
                    PrdHeaderQuery.Append(" LEFT JOIN AM_PARTNER_AREA_T APAT ON APBT.ORG_ID=APAT.ORG_ID AND APBT.PARTNER_ID = APAT.PARTNER_ID" +
                        " AND APBT.GROUP_ID=APAT.PARTNER_GROUP_ID AND");
                    PrdHeaderQuery.Append(" APBT.REGION_ID=APAT.PARTNER_REGION_ID AND APBT.AREA_ID=APAT.PARTNER_AREA_ID) SQRY ON IDHT.ORG_ID=SQRY.ORG_ID AND IDHT.PARTNER_ID=SQRY.PARTNER_ID AND IDHT.PARTNER_BRANCH_ID=SQRY.PARTNER_BRANCH_ID");
                    PrdHeaderQuery.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID=APT.ORG_ID AND IDHT.PARTNER_ID=APT.PARTNER_ID ");
                    // Uses the same partner, org and date-range conditions as the data query, so
                    // both queries select from the same documents.
                    PrdHeaderQuery.Append(" WHERE " +
                   " IDHT.PARTNER_ID = " + record.PARTNER_ID.ToString() + " AND IDHT.ORG_ID = " + record.ORG_ID.ToString() + "" +
                   " AND CASE WHEN idht.DOCUMENT_TYPE='Q' THEN IDHT.ISSUE_DATE ELSE i.DUE_DATE END BETWEEN '" + fromDate + "' AND '" + toDate + "'");
                    PrdHeaderQuery.Append(" AND IDHT.RECORD_TYPE='O' AND IDHT.ENDORSEMENT_NO = 0 AND " + DBSyntax.NVL + "(IDHT.POLICY_POSTED,'N') <>'Y' ");
                    // Here the row-level advance check applies only when OS_NET_OFF_SUSPENSE is Y,
                    // and for type Q it compares against the modal total without the top-up.
                    if (getMaxHeader.Rows[0][8].ToString() == "Y")
                    {
                        PrdHeaderQuery.Append(" AND NVL(idht.advance_amount,0) <  CASE  WHEN idht.document_type = 'Q' THEN NVL (IDHT.TOTAL_CONTRIBUTION_MODAL, 0)  ELSE I.TOTAL_CONTRIBUTION_MODAL * 1 END");
                    }
                    PrdHeaderQuery.Append(" and (idht.document_type = 'Q' OR i.INSTALLMENT_NO IN (SELECT ins.INSTALLMENT_NO FROM" +
                        " IL_DOC_INSTALLMENTS_ALLOC_T ins WHERE IDHT.ORG_ID = ins.ORG_ID");
                    PrdHeaderQuery.Append(" AND IDHT.BRANCH_ID = ins.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = ins.MAIN_PRODUCT_CODE" +
                        " AND IDHT.SUB_PRODUCT_CODE = ins.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = ins.TAKAFUL_TYPE" +
                        " AND IDHT.DOCUMENT_TYPE = ins.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = ins.DOCUMENT_NO AND IDHT.RECORD_TYPE = ins.RECORD_TYPE" +
                        " AND IDHT.DOCUMENT_YEAR = ins.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = ins.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = ins.ENDORSEMENT_NO" +
                        " AND IDHT.APPLICATION_ID = ins.APPLICATION_ID AND " + DBSyntax.NVL + "(ins.POSTING_TAG, 'N') <> 'Y' AND " + DBSyntax.NVL + "(ins.WAIVED_TAG, 'N') <> 'Y'" +
                        " AND ins.DUE_DATE BETWEEN '" + fromDate + "' AND '" + toDate + "'))");
                    // In the header query only statuses 19 and 20 are aged by the 60-day rule.
                    PrdHeaderQuery.Append(" AND CASE WHEN IDHT.UNDWT_STATUS IN (19,20) THEN SYSDATE-IDHT.LAST_UPDATE_DATE ELSE 0 END <= 60");
                    PrdHeaderQuery.Append(" AND IDHT.UNDWT_STATUS IN (SELECT STATUS_CODE FROM AM_PARTNER_DOC_STATUS_MAP_T APDSM WHERE" +
                        " APDSM.ORG_ID=").Append(record.ORG_ID).Append(" AND " +
                        " APDSM.PARTNER_ID=").Append(record.PARTNER_ID).Append(")");
                    if (!string.IsNullOrEmpty(getMaxHeader.Rows[0][5].ToString()) && getMaxHeader.Rows[0][5].ToString() != "B")//if B have to generate both else generate the particular
                    {
                        PrdHeaderQuery.Append(" AND IDHT.DOCUMENT_TYPE = '").Append(getMaxHeader.Rows[0][5].ToString()).Append("'");
                    }
                    PrdHeaderQuery.Append(" GROUP BY VERSION_NO,MASTER_REF_NO,IDHT.PARTNER_ID,ISSUE_DATE,BASIC_CONTRIBUTION,CURRENCY_CODE,PAYMENT_MODE,TEXT_SEPERATOR," +
                        "POLICY_TERM,PARTNER_BRANCH_NAME,GROUP_NAME,PARTNER_REGION_NAME,PARTNER_AREA_NAME," +
                        "APT.PMD_TYPE,APT.CONTRIBUTION_TYPE,BRANCH_MANUAL_CODE,IDHT.SUB_PRODUCT_CODE,idht.advance_amount,idht.document_type,IDHT.TOTAL_CONTRIBUTION_MODAL,IDHT.INITIAL_TOPUP " +
                        ",IDCB.IBAN,IDCB.ACCOUNT_NO,IDHT.COMM_DATE,IDHT.PAYMENT_MODE,GCST.CLIENT_DESC");
                    if (getMaxHeader.Rows[0][7].ToString() == "N")
                    {
                        PrdHeaderQuery.Append(",I.DUE_DATE");
                    }
                    // Only the OS_NET_OFF_SUSPENSE condition is added to this HAVING. The term
                    // filter follows.
                    PrdHeaderQuery.Append(" HAVING 1=1 ");
                    if (getMaxHeader.Rows[0][8].ToString() == "Y")
                    {
                        PrdHeaderQuery.Append("AND NVL(idht.advance_amount,0) <  CASE  WHEN idht.document_type = 'Q' THEN NVL (IDHT.TOTAL_CONTRIBUTION_MODAL, 0)  + NVL(IDHT.INITIAL_TOPUP,0) ELSE SUM(I.TOTAL_CONTRIBUTION_MODAL * 1) END ");
                    }
                    if (!string.IsNullOrEmpty(getMaxHeader.Rows[0][4].ToString()) && getMaxHeader.Rows[0][4].ToString() == "Renewal")
                    {
                        if (getMaxHeader.Rows[0][7].ToString() == "Y")
                        {
                            PrdHeaderQuery.Append(" AND CASE WHEN MIN(I.DUE_DATE) >= ADD_MONTHS( IDHT.COMM_DATE,12 ) THEN 'RENEWAL' ELSE 'NEW' END='RENEWAL'");
                        }
                        else
                        {
                            PrdHeaderQuery.Append(" AND CASE WHEN I.DUE_DATE >= ADD_MONTHS( IDHT.COMM_DATE,12 ) THEN 'RENEWAL' ELSE 'NEW' END='RENEWAL'");
                        }
                    }
                    else if (!string.IsNullOrEmpty(getMaxHeader.Rows[0][4].ToString()) && getMaxHeader.Rows[0][4].ToString() == "New")
                    {
                        if (getMaxHeader.Rows[0][7].ToString() == "Y")
                        {
                            PrdHeaderQuery.Append(" AND CASE WHEN MIN(I.DUE_DATE) >= ADD_MONTHS( IDHT.COMM_DATE,12 ) THEN 'RENEWAL' ELSE 'NEW' END='NEW'");
                        }
                        else
                        {
                            PrdHeaderQuery.Append(" AND CASE WHEN I.DUE_DATE >= ADD_MONTHS( IDHT.COMM_DATE,12 ) THEN 'RENEWAL' ELSE 'NEW' END='NEW'");
                        }
                    }
                    // Closes the inner grouped query that the outer COUNT and SUM read from.
                    PrdHeaderQuery.Append(")");
                    DataTable DtPrdHeader = DB.ExecuteQuery(PrdHeaderQuery.ToString(), command);
                    // The header values are copied into record before GetPrdHeaderRefNo, because
                    // FillPostingModel reads them from there. FROM_DATE and TO_DATE keep the
                    // caller's values.
                    if (DtPrdHeader != null)
                    {
                        if (DtPrdHeader.Columns.Count > 1)
                        {
                            DataRow row = DtPrdHeader.Rows[0];
                            record.VERSION_NO = Convert.ToInt32(row["VERSION_NO"].ToString());
                            record.SERIAL_NO = Convert.ToInt32(row["SERIAL_NO"].ToString());
                            record.NO_OF_POLICIES = Convert.ToDouble(row["NO_OF_POLICIES"].ToString());
                            record.TOTAL_CONTRIBUTION = Convert.ToDouble(row["TOTAL_CONTRIBUTION"].ToString());
                            record.TEXT_SEPERATOR = row["TEXT_SEPERATOR"].ToString();
                            string HeaderRefNoString = GetPrdHeaderRefNo(record, command);
                            NewRefNo.Add(HeaderRefNoString);
                        }
                    }
                }
                // Writes the incremented serial back to AM_PARTNER_T on the same command whether
                // or not a header was built, so each call moves the serial forward by one.
                UpdatePartnerSerial(record.PARTNER_ID, record.ORG_ID, getMaxHeader.Rows[0][1].ToString(), command);

                // Each row overwrites the record fields and then builds its own line. Fields not
                // set here, such as SERIAL_NO, keep whatever the header step left.
                if (DtPrdData != null)
                {
                    if (DtPrdData.Columns.Count > 1)
                    {
                        for (int i = 0; i < DtPrdData.Rows.Count; i++)
                        {
                            DataRow row = DtPrdData.Rows[i];
                            record.VERSION_NO = Convert.ToInt32(row["VERSION_NO"].ToString());
                            record.MASTER_REF_NO = row["MASTER_REF_NO"].ToString();
                            record.ROW_COUNT = Convert.ToInt32(row["ROW_COUNT"].ToString());
                            record.ISSUE_DATE = row["ISSUE_DATE"].ToString();
                            record.BASIC_CONTRIBUTION = Convert.ToDouble(row["BASIC_CONTRIBUTION"].ToString());
                            record.CURRENCY_CODE = row["CURRENCY_CODE"].ToString();
                            record.CUSTOMER_ACC_NO = row["CUSTOMER_ACC_NO"].ToString();
                            record.PARTNER_ACC_NO = row["PARTNER_ACC_NO"].ToString();
                            record.TEXT_SEPERATOR = row["TEXT_SEPERATOR"].ToString();
                            record.POLICY_TERM = row["POLICY_TERM"].ToString();
                            record.PARTNER_BRANCH_NAME = row["PARTNER_BRANCH_NAME"].ToString();
                            record.GROUP_NAME = row["GROUP_NAME"].ToString();
                            record.PARTNER_REGION_NAME = row["PARTNER_REGION_NAME"].ToString();
                            record.PARTNER_AREA_NAME = row["PARTNER_AREA_NAME"].ToString();
                            record.NO_OF_INSTALLMENT = row["NO_OF_INSTALLMENT"].ToString();
                            record.MIN_DUE_DATE = row["MIN_DUE_DATE"].ToString();
                            record.OWNER_NAME = row["OWNER_NAME"].ToString();
                            record.BRANCH_MANUAL_CODE = row["BRANCH_MANUAL_CODE"].ToString();
                            record.DUE_PREMIUM = row["DUE_PREMIUM"].ToString();
                            record.PRODUCT_CODE = row["SUB_PRODUCT_CODE"].ToString();
                            record.PMD_TYPE = row["PMD_TYPE"].ToString();
                            record.CONTRIBUTION_TYPE = row["CONTRIBUTION_TYPE"].ToString();
                            record.PAYMENT_MODE = row["PAYMENT_MODE"].ToString();
                            string DataRefNoString = GetPrdDataRefNo(record, command);
                            NewRefNo.Add(DataRefNoString);
                        }
                    }
                }
                else
                {
                    // A null data table aborts the transaction body. An empty table with columns
                    // simply adds no data lines.
                    throw new CustomException("Records Not Found Against Selected Parameters..");
                }
            });
            handler.ExecuteTransaction(del);
            return NewRefNo;
        }
        #endregion
        #region Get New Reference No
        /// <summary>
        /// Joins the pieces given by the partner's PRD format rows, in DISPLAY_ORDER. A DB row
        /// evaluates an SQL expression, an F row adds its literal text, and an S row adds the value
        /// of the named column. For example, rows F "AB", S "MASTER_REF_NO" and F "Z" with
        /// separator "|" and reference R1 give "AB|R1|Z".
        /// </summary>
        public static string GetNewRefNo(MonxMontDataModel model, PostingDataModel post_model, string FormatType)
        {
            string RetVal = "";
            string PostFix = "";
            int i = 0;
            // FormatType chooses between the DATA and HEADER format rows. The same PostFix
            // variable is reused later for each DB expression query.
            switch (FormatType)
            {
                case "Data":
                    {
                        PostFix = "SELECT EXPRESSION_TYPE, EXPRESSION_VALUE FROM AM_MONXMONT_FORMAT_DTL_T WHERE ORG_ID=" + model.ORG_ID.ToString() + " AND Partner_ID=" + model.PARTNER_ID.ToString() + " AND FORMAT_TYPE='DATA' AND FORMAT_CATEGORY='PRD' ORDER BY DISPLAY_ORDER";
                        break;
                    }
                case "Header":
                    {
                        PostFix = "SELECT EXPRESSION_TYPE, EXPRESSION_VALUE FROM AM_MONXMONT_FORMAT_DTL_T WHERE ORG_ID=" + model.ORG_ID.ToString() + " AND Partner_ID=" + model.PARTNER_ID.ToString() + " AND FORMAT_TYPE='HEADER' AND FORMAT_CATEGORY='PRD'  ORDER BY DISPLAY_ORDER";
                        break;
                    }
            }
            DataTable DtFormatExpression = DB.ExecuteQuery(PostFix);
            if (DtFormatExpression.Rows.Count > 0)
            {
                foreach (DataRow row in DtFormatExpression.Rows)
                {
                    string ExpressionValue = row["EXPRESSION_VALUE"].ToString().Trim();
                    i++;
                    // Column names in the expression are replaced with quoted values, the result
                    // is wrapped in a select from dual, and it is passed through
                    // RestApiHandler.GetDecodedValue. The first cell of the result is appended.
                    if (row["EXPRESSION_TYPE"].ToString() == "DB")
                    {
                        ExpressionValue = ReplacePlaceHolders(post_model, ExpressionValue);
                        PostFix = "select " + ExpressionValue + " from dual ";
                        PostFix = RestApiHandler.GetDecodedValue(PostFix);
                        RetVal += DB.ExecuteQuery(PostFix).Rows[0][0].ToString();
                    }
                    else if (row["EXPRESSION_TYPE"].ToString() == "F")
                    {
                        RetVal += ExpressionValue;
                    }
                    else if (row["EXPRESSION_TYPE"].ToString() == "S")
                    {
                        // When the column name matches nothing, GetColumnValueFromPostModel
                        // returns null and the concatenation adds no text.
                        RetVal += GetColumnValueFromPostModel(post_model, ExpressionValue);
                    }
                    // The separator goes only between pieces, never after the last one. A piece
                    // that adds no text still gets its separator.
                    if (i < DtFormatExpression.Rows.Count)
                    {
                        RetVal += model.TEXT_SEPERATOR;
                    }
                }
            }
            // A partner with no format rows raises "Reference number not configured". A format
            // whose pieces all come out empty raises the second error.
            if (DtFormatExpression.Rows.Count == 0 || DtFormatExpression == null)
            { throw new CustomException("Reference number not configured"); }
            if (string.IsNullOrEmpty(RetVal)) throw new CustomException("Reference No. Format is not Configured Correctly.. ");
            return RetVal;
        }
        #endregion
        #region Get Prd Ref No
        /// <summary>
        /// Copies the data-row fields into a new PostingDataModel, then formats them with the DATA
        /// rows. GetNewRefNo runs its queries without the command.
        /// </summary>
        public static string GetPrdDataRefNo(MonxMontDataModel model, OracleCommand command)
        {
            PostingDataModel post_model = new PostingDataModel();
            FillPostingModel(post_model, model, "Data");
            return GetNewRefNo(model, post_model,"Data");
        }
        /// <summary>
        /// Builds the header line from the header fields and the HEADER format rows.
        /// </summary>
        public static string GetPrdHeaderRefNo(MonxMontDataModel model, OracleCommand command)
        {
            PostingDataModel post_model = new PostingDataModel();
            FillPostingModel(post_model, model, "Header");
            return GetNewRefNo(model, post_model, "Header");
        }
        #endregion
        #region Fill Posting Model
        /// <summary>
        /// Fills model.COLS and model.VALS as parallel arrays, where the name at index n belongs to
        /// the value at index n. FillKeys then builds the lookup dictionary from them. A FormatType
        /// other than Data or Header leaves both arrays empty.
        /// </summary>
        public static void FillPostingModel(PostingDataModel model, MonxMontDataModel DocObj, string FormatType)
        {
            string[] COLS = new string[] { };
            switch (FormatType)
            {
                case "Data":
                    COLS = new string[] {
                    "VERSION_NO",
                    "MASTER_REF_NO",
                    "ROW_COUNT",
                    "ISSUE_DATE",
                    "BASIC_CONTRIBUTION",
                    "CURRENCY_CODE",
                    "CUSTOMER_ACC_NO",
                    "PARTNER_ACC_NO",
                    "TEXT_SEPERATOR",
                    "POLICY_TERM",
                    "PARTNER_BRANCH_NAME",
                    "GROUP_NAME",
                    "PARTNER_REGION_NAME",
                    "PARTNER_AREA_NAME",
                    "NO_OF_INSTALLMENT",
                    "MIN_DUE_DATE",
                    "OWNER_NAME",
                    "DUE_PREMIUM",
                    "BRANCH_MANUAL_CODE",
                    "PRODUCT_CODE"
                    ,"PMD_TYPE"
                    ,"CONTRIBUTION_TYPE"
                    ,"PAYMENT_MODE"};
                    break;
                case "Header":
                    COLS = new string[] {
                    "VERSION_NO",
                    "SERIAL_NO",
                    "FROM_DATE",
                    "NO_OF_POLICIES",
                    "TOTAL_CONTRIBUTION",
                    "TO_DATE",
                    "TEXT_SEPERATOR" };
                    break;
            }
            string[] VALS = new string[COLS.Length];

            // Each VALS index must match its position in COLS above. For example, DUE_PREMIUM is
            // 17 and BRANCH_MANUAL_CODE is 18 in both, so a new column needs the same index in
            // both places.
            if (FormatType == "Data")
            {
                VALS[0] = DocObj.VERSION_NO.ToString() ?? "";
                VALS[1] = DocObj.MASTER_REF_NO ?? "";
                VALS[2] = DocObj.ROW_COUNT.ToString() ?? "";
                VALS[3] = DocObj.ISSUE_DATE ?? "";
                VALS[4] = DocObj.BASIC_CONTRIBUTION.ToString() ?? "";
                VALS[5] = DocObj.CURRENCY_CODE ?? "";
                VALS[6] = DocObj.CUSTOMER_ACC_NO ?? "";
                VALS[7] = DocObj.PARTNER_ACC_NO ?? "";
                VALS[8] = DocObj.TEXT_SEPERATOR ?? "";
                VALS[9] = DocObj.POLICY_TERM ?? "";
                VALS[10] = DocObj.PARTNER_BRANCH_NAME ?? "";
                VALS[11] = DocObj.GROUP_NAME ?? "";
                VALS[12] = DocObj.PARTNER_REGION_NAME ?? "";
                VALS[13] = DocObj.PARTNER_AREA_NAME ?? "";
                VALS[14] = DocObj.NO_OF_INSTALLMENT ?? "";
                VALS[15] = DocObj.MIN_DUE_DATE ?? "";
                VALS[16] = DocObj.OWNER_NAME ?? "";
                VALS[17] = DocObj.DUE_PREMIUM ?? "";
                VALS[18] = DocObj.BRANCH_MANUAL_CODE??"";
                VALS[19] = DocObj.PRODUCT_CODE ?? "";
                VALS[20] = DocObj.PMD_TYPE ?? "";
                VALS[21] = DocObj.CONTRIBUTION_TYPE ?? "";
                VALS[22] = DocObj.PAYMENT_MODE ?? "";
            }
            else if (FormatType == "Header")
            {
                VALS[0] = DocObj.VERSION_NO.ToString() ?? "";
                VALS[1] = DocObj.SERIAL_NO.ToString() ?? "";
                VALS[2] = DocObj.FROM_DATE ?? "";
                VALS[3] = DocObj.NO_OF_POLICIES.ToString() ?? "";
                VALS[4] = DocObj.TOTAL_CONTRIBUTION.ToString() ?? "";
                VALS[5] = DocObj.TO_DATE ?? "";
                VALS[6] = DocObj.TEXT_SEPERATOR ?? "";
            }
                model.COLS = COLS;
            model.VALS = VALS;
            FillKeys(model);
        }
        /// <summary>
        /// Pairs COLS and VALS by index into model.keys. Dictionary.Add throws on a repeated column
        /// name, and a VALS array shorter than COLS throws IndexOutOfRangeException.
        /// </summary>
        public static void FillKeys(PostingDataModel model)
        {
            Dictionary<string, string> ModelDict = new Dictionary<string, string>();
            int cntr = 0;
            foreach (string str in model.COLS)
            {
                ModelDict.Add(str, model.VALS[cntr]);
                ++cntr;
            }
            model.keys = ModelDict;
        }
        #endregion
        #region Mont File Upload
        /// <summary>
        /// Stores the header line, inserts one IL_PRC_DATA row per data line, then posts the
        /// pending rows, all on the given command. Each data line is split by the partner's
        /// separator and matched to the PRC DATA format rows by position.
        /// </summary>
        public string UploadMont(UploadUtilityDataModel model, OracleCommand command)
        {
            try
            {
                bool Pass;
                // SaveMontHeader returns false on any exception, including the duplicate-serial
                // error, so every header failure ends up as the message below.
                Pass = SaveMontHeader(model, command);//Saving File Name
                if (Pass)
                {
                    string str;
                    PostingDataModel post_model = new PostingDataModel();

                    // TEXT_SEPERATOR (column 3) must be exactly one character, because
                    // Convert.ToChar on a string throws otherwise.
                    DataTable getMaxHeader = GetPartnerDetails(Convert.ToInt32(model.PartnerId), Convert.ToInt32(model.OrgId));
                    // Opens the file again from the start, and the first line is skipped because
                    // SaveMontHeader already stored it.
                    StreamReader reader = new StreamReader(model.filePath);//reading file to save
                    reader.ReadLine();//skipping the header line

                    string PostFix = "SELECT EXPRESSION_TYPE, EXPRESSION_VALUE,PREFIX,POSTFIX FROM AM_MONXMONT_FORMAT_DTL_T WHERE ORG_ID=" + model.OrgId + " AND Partner_ID=" + model.PartnerId + " AND FORMAT_TYPE='DATA' AND FORMAT_CATEGORY='PRC' ORDER BY DISPLAY_ORDER";
                    DataTable DtFormatExpression = DB.ExecuteQuery(PostFix, command);
                    if (DtFormatExpression.Rows.Count > 0 && DtFormatExpression != null)
                    {
                        // The column list ends with a comma after each DB column. The value list
                        // therefore starts with ORG_ID, the SerialNo that SaveMontHeader took from
                        // the header line, and PartnerId, each followed by a comma, and the DB
                        // values are added after them.
                        string SQL = GetColumnForPrcData(DtFormatExpression) + model.OrgId + "," + model.SerialNo + "," + model.PartnerId + ",";
                        while ((str = reader.ReadLine()) != null)
                        {
                            // For example, format rows DB MASTER_REF_NO, F "," and DB
                            // BASIC_CONTRIBUTION with separator "," read line "P1,250" as
                            // ["P1","250"]. The first DB row takes index 0, the F row matches the
                            // separator and takes nothing, and the second DB row takes index 1.
                            post_model.VALS = str.Split(Convert.ToChar(getMaxHeader.Rows[0][3].ToString()));
                            int cntr = 0;
                            string ArrangedData = "";
                            // Lines that split into one field or none, such as a blank line, are
                            // skipped without an insert.
                            if (DtFormatExpression.Rows.Count > 0 && post_model.VALS.Length > 1)
                            {
                                foreach (DataRow row in DtFormatExpression.Rows)
                                {
                                    string ExpressionValue = row["EXPRESSION_VALUE"].ToString().Trim();
                                    // An F row whose literal equals the separator uses up no
                                    // field. Any other literal skips one field of the line.
                                    if (row["EXPRESSION_TYPE"].ToString() == "F")
                                    {
                                        if (ExpressionValue != getMaxHeader.Rows[0][3].ToString())
                                        {
                                            ++cntr;
                                        }
                                    }
                                    else if (row["EXPRESSION_TYPE"].ToString() == "DB")
                                    {
                                        // PREFIX and POSTFIX are wrapped around the value only
                                        // when the value is non-empty. An empty field becomes null
                                        // with no prefix or postfix. Each value is HTML-decoded
                                        // and has its quotes doubled.
                                        if (!string.IsNullOrEmpty(row["PREFIX"].ToString()) && !string.IsNullOrEmpty(post_model.VALS[cntr]))
                                        {
                                            ArrangedData += row["PREFIX"].ToString();
                                        }
                                        if (!string.IsNullOrEmpty(post_model.VALS[cntr]))
                                        {
                                            ArrangedData += "'" + System.Web.HttpUtility.HtmlDecode(post_model.VALS[cntr]).Replace("'", "''") + "'";
                                        }
                                        else { ArrangedData += "null"; }
                                        if (!string.IsNullOrEmpty(row["POSTFIX"].ToString()) && !string.IsNullOrEmpty(post_model.VALS[cntr]))
                                        {
                                            ArrangedData += row["POSTFIX"].ToString();
                                        }
                                        ArrangedData += ",";
                                        ++cntr;
                                    }

                                }
                                // The closing values match CREATED_BY, CREATION_DATE and STATUS.
                                // Every row starts as PENDING, which is the status
                                // BulkUploadMontPr picks up.
                                string FinalSQL = SQL + ArrangedData + "'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ",'PENDING')";

                                DB.ExecuteDML(FinalSQL, command);
                            }
                        }
                        // ExtraUploadValues is passed in as the branch id under which the receipts
                        // are created.
                        BulkUploadMontPr(model.OrgId, model.PartnerId, model.ExtraUploadValues, model.ApplicationId, command);
                        return "Uploaded Sucessfully";
                    }
                    else
                    {
                        throw new CustomException("Format not configured against this selected partners");
                    }
                }
                else
                {
                    throw new CustomException("Please check file already uploaded");
                }
            }
            catch (CustomException ex)
            {
                // A CustomException is logged and thrown again with the same message. Any other
                // exception is logged and replaced by the general message from
                // PelnoLor.GetGeneralErrorMessage.
                LogHelper.WriteError(ex);
                throw new CustomException(ex.Message);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                throw new Exception(PelnoLor.GetGeneralErrorMessage(ex));
            }
        }
        /// <summary>
        /// Runs the upload inside handler.ExecuteTransaction, using the command it supplies. The
        /// inner result is ignored, and this returns its own success text whenever no exception
        /// escapes.
        /// </summary>
        public string UploadMont(UploadUtilityDataModel model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody tr = new TransactionHandler.TransactionBody(oracleCommand =>
            {
                UploadMont(model, oracleCommand);
            });
            handler.ExecuteTransaction(tr);
            return "File Uploaded Successfully";
        }
        /// <summary>
        /// Replaces every occurrence of each column name, in COLS order, with the value in single
        /// quotes. For example, "SUBSTR(MASTER_REF_NO,1,3)" with value AB123 becomes
        /// "SUBSTR('AB123',1,3)". A name that appears inside longer text is replaced there as well.
        /// </summary>
        public static string ReplacePlaceHolders(PostingDataModel model, string ExpressionValue) {
            for (int i = 0; i < model.COLS.Length; ++i)
            {
                ExpressionValue = ExpressionValue.Replace(model.COLS[i], "'" + model.VALS[i] + "'");
            }
            return ExpressionValue.Trim();
        }
        /// <summary>
        /// Returns the value of the first column whose name matches exactly, with case counting, or
        /// null when none matches.
        /// </summary>
        public static string GetColumnValueFromPostModel(PostingDataModel record,string str)
        {
                for (int i = 0; i < record.COLS.Length; ++i)
                {
                    if (record.COLS[i] == str) return record.VALS[i];
                }
            return null;
        }
        /// <summary>
        /// Adds each DB expression as a column, each followed by a comma, so the fixed columns
        /// CREATED_BY, CREATION_DATE and STATUS can follow directly.
        /// </summary>
        public static string GetColumnForPrcData(DataTable table)
        {
            string sql = "insert into IL_PRC_DATA (ORG_ID,SERIAL_NO,PARTNER_ID,";
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                        string ExpressionValue = row["EXPRESSION_VALUE"].ToString().Trim();
                    if (row["EXPRESSION_TYPE"].ToString() == "DB")
                    {
                        sql += ExpressionValue;
                        sql += ",";
                    }
                }
            }
            return sql += "CREATED_BY,CREATION_DATE,STATUS) Values (";
        }
        /// <summary>
        /// Returns the partner row with SERIAL_NO already increased in memory. NVL turns a null
        /// serial into 0, so the first file gets 1. Any exception, including no row for the
        /// partner, returns null.
        /// </summary>
        public DataTable GetPartnerDetails(int? PartnerId, int? OrgId)//SerialNo which is from AM_PARTNER_T runing serial to generate the file
        {
            try
            {
                string PartnerSql = "SELECT 1 AS VERSION_NO,NVL(SERIAL_NO,0) SERIAL_NO,BANK_ACCOUNT,TEXT_SEPERATOR,PMD_TYPE,DOC_TYPE,IS_HEADER_INCLUDE,NVL(MERGE_INSTALLMENT,'N') MERGE_INSTALLMENT,OS_NET_OFF_SUSPENSE " +
                    " FROM AM_PARTNER_T WHERE ORG_ID=" + OrgId + " AND PARTNER_ID=" + PartnerId;
                DataTable DtPartnerDetails = DB.ExecuteQuery(PartnerSql);

                // Only the in-memory copy changes here. UpdatePartnerSerial stores the new value.
                DtPartnerDetails.Rows[0][1] = Convert.ToInt32(DtPartnerDetails.Rows[0][1]) + 1;
                return DtPartnerDetails;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Writes SerialNo into AM_PARTNER_T for the row matching PARTNER_ID and ORG_ID, on the
        /// caller's command.
        /// </summary>
        public void UpdatePartnerSerial(int? PartnerId, int? OrgId,string SerialNo, OracleCommand command)
        {
            OracleParameter[] valuesToUpdate = new OracleParameter[] {
new OracleParameter("SERIAL_NO",SerialNo)
            };

            OracleParameter[] whereParams = new OracleParameter[]
            {
                new OracleParameter("PARTNER_ID",PartnerId),
                new OracleParameter("ORG_ID",OrgId)
            };
            DB.UpdateRecord("AM_PARTNER_T", valuesToUpdate, whereParams, command);
        }
        #endregion
        #region Bulk Upload
        /// <summary>
        /// For each PENDING row, works out the amount due now, records a provisional receipt header
        /// and detail under branch BranchId, and marks the row POSTED. A pending row without a
        /// document reference key throws and stops the remaining rows.
        /// </summary>
        public void BulkUploadMontPr(string OrgId,string PartnerId, string BranchId, string ApplicationId,OracleCommand command)
        {
            // Reads every PENDING row. Column 0 is the reference and column 1 is the uploaded
            // amount.
            DataTable DtPremiumValues = DB.ExecuteQuery("SELECT MASTER_REF_NO,BASIC_CONTRIBUTION FROM IL_PRC_DATA WHERE STATUS='PENDING'", command);
            // Partner bank details. BANK_CODE, BRANCH_CODE and BANK_ACCOUNT (columns 2 to 4) go
            // into each receipt and the bank account code lookup.
            System.Text.StringBuilder BankQuery = new System.Text.StringBuilder("SELECT PARTNER_ID,PARTNER_NAME,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT FROM AM_PARTNER_T WHERE ORG_ID=");
            BankQuery.Append(OrgId + " AND PARTNER_ID=").Append(PartnerId ?? "");
            DataTable DtBankValues = DB.ExecuteQuery(BankQuery.ToString(), command);
            string BID= BranchId;
            for (int i = 0; i < DtPremiumValues.Rows.Count; i++)
            {
                string docReferenceKey = string.Empty;
                string SL_CODE = string.Empty;
                string SL_TYPE = string.Empty;
                string AccountCode = string.Empty;
                string DocumentType = "Q";
                string CustomerCode = string.Empty;
                CultureInfo culture = new CultureInfo("en-US");
                // The receipt month and year come from the current time. The month is padded, so 3
                // becomes "03".
                DateTime dtm = DateTime.Now;
                DateTime dtmDB = Convert.ToDateTime(dtm, culture);
                string inst_month = dtmDB.Month.ToString();
                string inst_Year = dtmDB.Year.ToString();

                string mnth = inst_month;
                if (mnth.Length == 1)
                {
                    inst_month = mnth.PadLeft(2, '0');
                }
                // Quotes are removed from the reference because it is written into SQL literals
                // below.
                string polNumVal = DtPremiumValues.Rows[i][0].ToString().Trim();
                if (polNumVal.Contains("'"))
                {
                    polNumVal = polNumVal.Replace("'", "");
                }
                string EffectiveDate = null;
                DateTime? EffectiveDateDateTime = null;
                if (!string.IsNullOrEmpty(EffectiveDate))
                {
                    EffectiveDateDateTime = Convert.ToDateTime(EffectiveDate, culture);
                }
                // The due amount as of today is the modal total for type Q, or the sum of
                // unposted, unwaived installments due by today for other types, minus the advance.
                // For example, 250 + 250 due with an advance of 100 gives 400. With no matching
                // document, InstAmt stays "0".
                System.Text.StringBuilder DueBalanceQuery = new System.Text.StringBuilder("SELECT NVL(CASE WHEN idht.document_type = 'Q' THEN NVL(IDHT.TOTAL_CONTRIBUTION_MODAL, 0)  ELSE SUM (NVL(I.TOTAL_CONTRIBUTION_MODAL,0) * 1) END - NVL(idht.advance_amount,0),0) TOTAL_CONTRIBUTION");//Name confusing but used to store the modal premium
                DueBalanceQuery.Append(" FROM IL_DOC_HEADER_T IDHT LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T i ON (IDHT.ORG_ID = i.ORG_ID AND IDHT.BRANCH_ID = i.BRANCH_ID");
                DueBalanceQuery.Append(" AND IDHT.MAIN_PRODUCT_CODE = i.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = i.TAKAFUL_TYPE ");
                DueBalanceQuery.Append(" AND IDHT.DOCUMENT_TYPE = i.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = i.DOCUMENT_NO AND IDHT.RECORD_TYPE = i.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = i.DOCUMENT_YEAR");
                DueBalanceQuery.Append(" AND IDHT.ISSUE_COUNT = i.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = i.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = i.APPLICATION_ID) ");
                DueBalanceQuery.Append(" WHERE IDHT.PARTNER_ID =" + PartnerId + " AND IDHT.ORG_ID = " + OrgId + " AND CASE WHEN idht.DOCUMENT_TYPE='Q' THEN IDHT.ISSUE_DATE ELSE i.DUE_DATE end <= sysdate");
                DueBalanceQuery.Append(" AND IDHT.RECORD_TYPE='O' AND IDHT.ENDORSEMENT_NO = 0 AND IDHT.MASTER_REF_NO='" + polNumVal + "'AND NVL(IDHT.POLICY_POSTED,'N')<>'Y' AND ");
                DueBalanceQuery.Append(" (idht.document_type = 'Q' OR  i.INSTALLMENT_NO IN (SELECT ins.INSTALLMENT_NO FROM IL_DOC_INSTALLMENTS_ALLOC_T ins WHERE IDHT.ORG_ID = ins.ORG_ID ");
                DueBalanceQuery.Append(" AND IDHT.BRANCH_ID = ins.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = ins.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = ins.SUB_PRODUCT_CODE ");
                DueBalanceQuery.Append(" AND IDHT.TAKAFUL_TYPE = ins.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = ins.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = ins.DOCUMENT_NO AND IDHT.RECORD_TYPE = ins.RECORD_TYPE ");
                DueBalanceQuery.Append(" AND IDHT.DOCUMENT_YEAR = ins.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = ins.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = ins.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = ins.APPLICATION_ID ");
                DueBalanceQuery.Append(" AND NVL(ins.POSTING_TAG, 'N') <> 'Y' AND NVL(ins.WAIVED_TAG, 'N') <> 'Y' AND ins.DUE_DATE <= sysdate)) GROUP BY Idht.advance_amount,idht.document_type,IDHT.TOTAL_CONTRIBUTION_MODAL,IDHT.INITIAL_TOPUP");
                DataTable DtPremiumAmount = DB.ExecuteQuery(DueBalanceQuery.ToString(), command);//INSTRUMENT AMOUNT
                string InstAmt = "0";
                if (DtPremiumAmount.Rows.Count > 0)
                {
                    InstAmt = DtPremiumAmount.Rows[0][0].ToString().Trim() ?? "0";
                }
                string MonthlyPremiumValue = DtPremiumValues.Rows[i][1].ToString().Trim();
                // The uploaded amount minus the due amount. For example, 500 uploaded against 400
                // due gives 100, and 300 gives -100. Both strings must parse as numbers.
                double AdvanceAmount = double.Parse(MonthlyPremiumValue) - double.Parse(InstAmt);
                string BankCode = DtBankValues.Rows[0][2].ToString().Trim();
                string BranchCode = DtBankValues.Rows[0][3].ToString().Trim();
                string BankAccount = DtBankValues.Rows[0][4].ToString().Trim();
                string INSTRUMENT_AMOUNT = InstAmt;//Premium Amount
                string AdvanceAmt = AdvanceAmount.ToString();//Advance Amount
                // With CLEARENCE_CHECK fixed at N, the branch below blanks STATUS, LockBy,
                // VoucherType and COMMENTS.
                string CLEARENCE_CHECK = "N";
                string COMMENTS = "-";
                string STATUS = "Clear";
                string LockBy = UserGlobals.GetUserName();
                string VoucherType = CacheManager.GetReserveWord("PROV_RECEIPT_VOUCHER_TYPE");
                string ApplicationNeedToClear = "Y";
                if (CLEARENCE_CHECK == "N" || CLEARENCE_CHECK == "" || CLEARENCE_CHECK == "null")
                {
                    STATUS = "";
                    LockBy = "";
                    VoucherType = "";
                    COMMENTS = "";
                }
                // If a proposal with this reference has been converted and posted, processing
                // continues with its converted policy number and document type P.
                System.Text.StringBuilder CheckPolicyQry = new System.Text.StringBuilder(" select CONVERTED_POLICY_NO from IL_DOC_HEADER_T  ");
                CheckPolicyQry.Append(" where ORG_ID= '").Append(OrgId).Append("'  ");
                CheckPolicyQry.Append(" and MASTER_REF_NO= '").Append(polNumVal).Append("'  ");
                CheckPolicyQry.Append(" and DOCUMENT_TYPE ='").Append(WelneLix.CalvoVio.ProjectGlobalValues.DOC_TYPE_PROPOSAL).Append("'");
                CheckPolicyQry.Append(" and CONVERTED_POLICY_NO IS NOT NULL");
                CheckPolicyQry.Append(" and "+DBSyntax.NVL+"(POLICY_POSTED,'N') = 'Y'");
                DataTable DtConvertedPolicyRecord = DordaTia.Utils.DB.ExecuteQuery(CheckPolicyQry.ToString(), command);
                if (DtConvertedPolicyRecord.Rows.Count > 0)
                {
                    polNumVal = DtConvertedPolicyRecord.Rows[0][0].ToString();
                    DocumentType = "P";
                }
                // Looks up the document in branch BID by MASTER_REF_NO or DOC_REFERENCE_NO. The
                // first row supplies the client code, the reference key and the master reference
                // that is used from here on.
                System.Text.StringBuilder SubLedgerQuery1 = new System.Text.StringBuilder(" where ORG_ID= '").Append(OrgId).Append("' and BRANCH_ID = '").Append(BID).Append("' and (MASTER_REF_NO = '").Append(polNumVal).Append("' OR DOC_REFERENCE_NO = '").Append(polNumVal).Append("') and DOCUMENT_TYPE = '").Append(DocumentType).Append("'");
                System.Text.StringBuilder SubLedgerQuery = new System.Text.StringBuilder("SELECT CLIENT_CODE,DOC_REFERENCE_KEY,MASTER_REF_NO FROM IL_DOC_HEADER_T ").Append(SubLedgerQuery1);
                DataTable DtSubLedgerCode = DB.ExecuteQuery(SubLedgerQuery.ToString(), command);
                if (DtSubLedgerCode.Rows.Count > 0)
                {
                    CustomerCode = DtSubLedgerCode.Rows[0][0].ToString();
                    docReferenceKey = DtSubLedgerCode.Rows[0][1].ToString();
                    polNumVal = DtSubLedgerCode.Rows[0][2].ToString();
                }
                if (!string.IsNullOrEmpty(docReferenceKey))
                {
                    // The reference key is comma-separated, and positions 2 to 11 give the
                    // document key parts used to pick the row for the detail insert.
                    string[] referenceKey = docReferenceKey.Split(',');
                    DocumentHeaderModelILAS document = GetDocObjFromReferenceKey(docReferenceKey);
                    // SL_TYPE is the first non-null subledger type of the POLICY_CONTRIBUTION
                    // matrix. It stays empty when there is none.
                    System.Text.StringBuilder Qry100 = new System.Text.StringBuilder("SELECT distinct SUBLEDGER_TYPE FROM GL_ACCOUNT_MATRIX_DTL_T  where matrix_id = 'POLICY_CONTRIBUTION' and SUBLEDGER_TYPE is not null");
                    DataTable DtType = DB.ExecuteQuery(Qry100.ToString(), command);
                    if (DtType.Rows.Count > 0)
                    {
                        SL_TYPE = DtType.Rows[0][0].ToString();
                    }
                    // Finds the GL bank account code for the partner's bank, branch and account.
                    // AccountCode stays empty when there is no match.
                    System.Text.StringBuilder BankAccCodeQry = new System.Text.StringBuilder(" where ORG_ID= '").Append(OrgId).Append("' AND BANK_CODE ='").Append(BankCode).Append("' and BRANCH_CODE ='").Append(BranchCode).Append("' AND ACCOUNT_CODE='").Append(BankAccount).Append("'");
                    System.Text.StringBuilder BankAccCode = new System.Text.StringBuilder("SELECT BANK_ACCOUNT_CODE FROM Gl_BANK_ACCOUNT_T ").Append(BankAccCodeQry);
                    DataTable dtBankCode = DB.ExecuteQuery(BankAccCode.ToString(), command);
                    if (dtBankCode.Rows.Count > 0)
                    {
                        AccountCode = dtBankCode.Rows[0][0].ToString();
                    }
                    // The receipt number and reference come from VoucherHeaderUtility on this
                    // command, and both are stored as the IL_PR_HEADER_T row.
                    ProvisionalReceiptILHeaderModel PRILModel = new ProvisionalReceiptILHeaderModel()
                    {
                        ORG_ID = Convert.ToInt32(OrgId),
                        BRANCH_ID = Convert.ToInt32(BID),
                        KNOCKOFF_DATE = dtmDB.ToString()

                    };
                    PRILModel.PR_YEAR = inst_Year;
                    PRILModel.PR_MONTH = inst_month;
                    PRILModel.RECEIPT_NO = Convert.ToInt32(VoucherHeaderUtility.GetNewPRILNo(PRILModel, command));
                    PRILModel.PR_REF_NO = VoucherHeaderUtility.GetPRILRefNo(PRILModel, "IL_PR_REFERENCE", command);
                    OracleParameter[] parameters = new OracleParameter[] {
                                    new OracleParameter("RECEIPT_NO",PRILModel.RECEIPT_NO),new OracleParameter("ORG_ID",OrgId),new OracleParameter("APPLICATION_ID",ApplicationId),
                                    new OracleParameter("BRANCH_ID",BID),new OracleParameter("SL_TYPE",SL_TYPE),new OracleParameter("SL_CODE",CustomerCode),new OracleParameter("KNOCKOFF_DATE",dtmDB),
                                    new OracleParameter("BANK_CODE",BankCode),new OracleParameter("BRANCH_CODE",BranchCode),new OracleParameter("BANK_ACCOUNT",BankAccount),
                                    new OracleParameter("LOCK_CHECK",ApplicationNeedToClear),new OracleParameter("INSTRUMENT_AMOUNT",INSTRUMENT_AMOUNT),
                                    new OracleParameter("CLEARENCE_CHECK",CLEARENCE_CHECK),new OracleParameter("VOUCHER_TYPE",VoucherType),new OracleParameter("BANK_ACCOUNT_CODE",AccountCode),new OracleParameter("COMMENTS",COMMENTS),
                                    new OracleParameter("LOCK_DATE",DateTime.Now),new OracleParameter("LOCK_BY",UserGlobals.GetUserName()),
                                    new OracleParameter("POLICY",polNumVal),new OracleParameter("PR_YEAR",PRILModel.PR_YEAR),new OracleParameter("PR_MONTH",PRILModel.PR_MONTH),
                                    new OracleParameter("PR_REF_NO",PRILModel.PR_REF_NO),new OracleParameter("PR_TYPE","S"),new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                                    new OracleParameter("CREATION_DATE",DateTime.Now)
                                };
                    DB.InsertRecord("IL_PR_HEADER_T", parameters, command);
                    string DueDate = string.Empty;
                    // The detail due date is the header COMM_DATE for documents that are not
                    // policies, and the earliest installment due date for policies. It is
                    // formatted as DD-MM-yyyy and turned back into a date with
                    // DBSyntax.GetStringAsDate.
                    if (!document.IsPolicy)
                    {
                        SubLedgerQuery1 = new System.Text.StringBuilder("select  to_char(COMM_DATE, 'DD-MM-yyyy')  AS DUE_DATE from IL_DOC_HEADER_T ");
                        SubLedgerQuery1.Append(DB.GetWhereFromParam(document.GetWhereParams));
                        DataTable dt = DB.ExecuteQuery(SubLedgerQuery1.ToString(), document.GetWhereParams, command);
                        if (dt.Rows.Count > 0) { DueDate = dt.Rows[0][0].ToString(); }
                    }
                    else
                    {
                        SubLedgerQuery1 = new System.Text.StringBuilder("select  to_char(min(DUE_DATE), 'DD-MM-yyyy') AS DUE_DATE from IL_DOC_INSTALLMENTS_T ");
                        SubLedgerQuery1.Append(DB.GetWhereFromParam(document.GetWhereParams));
                        DataTable dt = DB.ExecuteQuery(SubLedgerQuery1.ToString(), document.GetWhereParams, command);
                        if (dt.Rows.Count > 0) { DueDate = dt.Rows[0][0].ToString(); }
                    }

                    // The next S_NO within this receipt: the highest existing value plus one, or 1
                    // when the receipt has no details.
                    System.Text.StringBuilder SNoStr = new System.Text.StringBuilder("select " + DBSyntax.NVL + "(max(S_NO),0)+1 from IL_PR_DETAIL_T where ORG_ID='").Append(OrgId).Append("' and BRANCH_ID='").Append(BID).Append("' and RECEIPT_NO='").Append(PRILModel.RECEIPT_NO).Append("' and PR_MONTH='").Append(PRILModel.PR_MONTH).Append("' and PR_YEAR='").Append(PRILModel.PR_YEAR).Append("' ");
                    int SNo = Convert.ToInt32(DB.ExecuteQuery(SNoStr.ToString(), command).Rows[0][0].ToString());
                    // Copies the document's identifying columns from IL_DOC_HEADER_T into one
                    // detail row. RECEIVED_AMOUNT is the due amount and RECEIVED_AMOUNT_ADHOC is
                    // the difference from the uploaded amount.
                    string InsertQry = "insert into IL_PR_DETAIL_T (S_NO,ORG_ID, BRANCH_ID,APPLICATION_ID, RECEIPT_NO, PR_YEAR,PR_MONTH, DOCUMENT_NO, DOCUMENT_TYPE, ENDORSEMENT_NO,"
                        + "GDH_DOC_REFERENCE_NO, ADVANCE_AMOUNT, ADVANCE_AMOUNT_ADHOC, ISSUE_COUNT, MASTER_REF_NO,RECEIVED_AMOUNT,RECEIVED_AMOUNT_ADHOC,GDH_DOC_REF_NO_KEY,DUE_DATE)";
                    InsertQry += "SELECT " + SNo + ",'" + OrgId + "', '" + BID + "','" + ApplicationId + "', '" + PRILModel.RECEIPT_NO + "', '" + PRILModel.PR_YEAR + "', '" + PRILModel.PR_MONTH + "',DOCUMENT_NO,DOCUMENT_TYPE, ENDORSEMENT_NO,"
                        + "DOC_REFERENCE_NO, ADVANCE_AMOUNT, TOPUP_AMOUNT, ISSUE_COUNT, MASTER_REF_NO,'" + InstAmt + "','" + AdvanceAmt + "','" + docReferenceKey + "', " + DBSyntax.GetStringAsDate(DueDate, DateFormats.DD_MM_YYYY);
                    InsertQry += " FROM IL_DOC_HEADER_T Where MASTER_REF_NO  = '" + polNumVal + "' and BRANCH_ID = " + BID + " and ORG_ID = '" + OrgId + "'  AND MAIN_PRODUCT_CODE='" + referenceKey[2] + "' and SUB_PRODUCT_CODE='" + referenceKey[3] + "' and TAKAFUL_TYPE='" + referenceKey[4] + "' and DOCUMENT_TYPE='" + referenceKey[5] + "' and RECORD_TYPE='" + referenceKey[6] + "' and DOCUMENT_YEAR='" + referenceKey[7] + "' and ISSUE_COUNT='" + referenceKey[8] + "' and ENDORSEMENT_NO='" + referenceKey[9] + "' and APPLICATION_ID='" + referenceKey[10] + "' and DOCUMENT_NO='" + referenceKey[11] + "' ";
                    DB.ExecuteDML(InsertQry, command);
                    // Marks the pending rows POSTED by the reference that processing ended with,
                    // which may be the master reference found in the lookup above.
                    System.Text.StringBuilder MontUpdate = new System.Text.StringBuilder("UPDATE IL_PRC_DATA SET STATUS='POSTED' WHERE MASTER_REF_NO=").Append("'"+polNumVal+"'");
                    DB.ExecuteDML(MontUpdate.ToString(), command);
                    // This branch fills a clearance model, sends the receipt messages, creates a
                    // clearance voucher, calls the matrix, sets the receipt header status and logs
                    // the voucher number.
                    if (CLEARENCE_CHECK == "Y")
                    {
                        string sysDate = DBSyntax.GetSysdateSyntax();
                        ProvisionalReceiptILHeaderModel headerModel = new ProvisionalReceiptILHeaderModel();
                        headerModel.ORG_ID = Convert.ToInt32(OrgId);
                        headerModel.BRANCH_ID = Convert.ToInt32(BID);
                        headerModel.PR_YEAR = PRILModel.PR_YEAR;
                        headerModel.PR_MONTH = PRILModel.PR_MONTH;
                        headerModel.CLEARENCE_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                        headerModel.VOUCHER_TYPE = CacheManager.GetReserveWord("PROV_RECEIPT_VOUCHER_TYPE");
                        headerModel.POLICY_HOLDER_NAME = null;
                        headerModel.INSTRUMENT_AMOUNT = 0;
                        headerModel.BANK_CODE = BankCode;
                        headerModel.BRANCH_CODE = BranchCode;
                        headerModel.INSTRUMENT_TYPE = null;
                        if (EffectiveDateDateTime.HasValue) headerModel.INSTRUMENT_DATE = ((DateTime)EffectiveDateDateTime).ToString("dd/MM/yyyy");
                        headerModel.INSTRUMENT_NUMBER = null;
                        headerModel.DRAWN_ON = null;
                        headerModel.RECEIPT_NO = PRILModel.RECEIPT_NO;

                        ProvisionalReceiptILService PRILService = new ProvisionalReceiptILService();
                        string Status = "No";
                        DocumentHeaderModelILAS DocObj = GetDocObjFromReferenceKey(docReferenceKey);
                        if (DocObj.IsQuotation) Status = PRILService.GetQuotationStatus(OrgId??"",polNumVal,command);

                        // Builds a statement that adds INSTRUMENT_AMOUNT to ADVANCE_AMOUNT for the
                        // issue-count-1, endorsement-0 header of this reference and document type.
                        System.Text.StringBuilder UpdateDocHeader = new System.Text.StringBuilder("UPDATE IL_DOC_HEADER_T SET  ");
                        UpdateDocHeader.Append(" ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+").Append(INSTRUMENT_AMOUNT).Append("  ");
                        UpdateDocHeader.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(sysDate);
                        UpdateDocHeader.Append(" where ORG_ID=").Append(OrgId).Append("  ");
                        UpdateDocHeader.Append(" and BRANCH_ID=").Append(BID).Append("  ");
                        UpdateDocHeader.Append(" AND MASTER_REF_NO='").Append(polNumVal).Append("'  ");
                        UpdateDocHeader.Append(" AND DOCUMENT_TYPE='").Append(referenceKey[5]).Append("'  ");
                        UpdateDocHeader.Append(" AND ISSUE_COUNT = 1 AND endorsement_no=0 ");
                        DB.ExecuteDML(SNoStr.ToString(), command);

                        //Send messages to client
                        if (String.IsNullOrEmpty(INSTRUMENT_AMOUNT)) INSTRUMENT_AMOUNT = "0";//to avoid exception
                        DocMessagingService.SendReceiptClearanceSMSAndEMail(document, Convert.ToDouble(INSTRUMENT_AMOUNT), PRILModel.RECEIPT_NO.ToString() ?? "",command);

                        VoucherHeaderModel vouhead = PRILService.CreateClearanceVoucher(headerModel, command, true);

                        PRILService.CallMatrix(headerModel,command);

                        System.Text.StringBuilder UpdateReceiptHeader = new System.Text.StringBuilder("UPDATE IL_PR_HEADER_T SET STATUS='").Append(STATUS).Append("',CLEARENCE_CHECK='").Append(CLEARENCE_CHECK).Append("',CLEAR_BY='").Append(LockBy).Append("' WHERE");
                        UpdateReceiptHeader.Append(" ORG_ID=").Append(OrgId).Append(" AND RECEIPT_NO=").Append(PRILModel.RECEIPT_NO).Append(" AND BRANCH_ID=").Append(BID).Append(" AND PR_YEAR='").Append(PRILModel.PR_YEAR).Append("' AND PR_MONTH='");
                        UpdateReceiptHeader.Append(PRILModel.PR_MONTH).Append("' AND PR_REF_NO='").Append(PRILModel.PR_REF_NO).Append("'");
                        DB.ExecuteDML(UpdateReceiptHeader.ToString(), command);
                        LogHelper.WriteToLog("New Voucher Created " + vouhead.VOUCHER_TYPE + "-" + vouhead.FISCAL_YEAR.Trim() + "-" + vouhead.VOUCHER_NO, false);
                    }
                }
                else
                {
                    throw new CustomException("DOC REFERENCE KEY Not Found For The Selected Policy");
                }
            }
        }
        #endregion
        #region Mont File Save Header
        /// <summary>
        /// Inserts the file's first line into IL_MONT_FILE_HEADER_T, mapped by the partner's PRC
        /// HEADER format rows, and sets model.SerialNo for the data rows that follow. Returns false
        /// on any exception. Returns true even when no header format rows exist, in which case
        /// nothing is inserted.
        /// </summary>
        internal bool SaveMontHeader(UploadUtilityDataModel model,OracleCommand command)
        {
            try
            {
                string str;

                StreamReader reader = new StreamReader(model.filePath);
                string FileName = Path.GetFileName(model.filePath);
                str = reader.ReadLine();

                PostingDataModel post_model = new PostingDataModel();
                DataTable getMaxHeader = GetPartnerDetails(Convert.ToInt32(model.PartnerId), Convert.ToInt32(model.OrgId));
                string[] HeaderValues = str.Split(Convert.ToChar(getMaxHeader.Rows[0][3].ToString()));

                string PostFix = "SELECT EXPRESSION_TYPE, EXPRESSION_VALUE,PREFIX,POSTFIX FROM AM_MONXMONT_FORMAT_DTL_T WHERE ORG_ID=" + model.OrgId + " AND Partner_ID=" + model.PartnerId + " AND FORMAT_TYPE='HEADER' AND FORMAT_CATEGORY='PRC' ORDER BY DISPLAY_ORDER";
                DataTable DtFormatExpression = DB.ExecuteQuery(PostFix,command);
                if (DtFormatExpression.Rows.Count > 0 && DtFormatExpression != null)
                {
                    int i = 1;
                    // The line is split by the partner's single-character separator. Fields are
                    // used up by the same F and DB rules that UploadMont applies to data lines.
                    post_model.VALS = str.Split(Convert.ToChar(getMaxHeader.Rows[0][3].ToString()));
                    int cntr = 0;
                    string ArrangedData = "";
                    if (DtFormatExpression.Rows.Count > 0 && post_model.VALS.Length > 1)
                    {
                        // i counts every format row, F rows included, so it can tell when the last
                        // row has been reached.
                        i = 1;
                        foreach (DataRow row in DtFormatExpression.Rows)
                        {
                            string ExpressionValue = row["EXPRESSION_VALUE"].ToString().Trim();
                            if (row["EXPRESSION_TYPE"].ToString() == "F")
                            {
                                if (ExpressionValue != getMaxHeader.Rows[0][3].ToString())
                                {
                                    ++cntr;
                                }
                            }
                            else if(row["EXPRESSION_TYPE"].ToString() == "DB")
                            {
                                // The SERIAL_NO field is stored in model.SerialNo for the data
                                // inserts, and it is checked against earlier uploads. A duplicate
                                // throws, the catch below turns that into false, and UploadMont
                                // reports the file as already uploaded.
                                if(ExpressionValue == "SERIAL_NO")
                                {
                                    model.SerialNo=post_model.VALS[cntr];
                                    CheckMontHeader(Convert.ToInt32(model.SerialNo), model.OrgId, model.PartnerId, FileName,command);//Duplicate Check
                                    ArrangedData += "'" + post_model.VALS[cntr].Replace("'", "''") + "'";
                                    if (i < DtFormatExpression.Rows.Count)
                                    {
                                        ArrangedData += ",";
                                    }
                                    ++cntr;
                                }
                                else
                                {
                                    // Unlike the data lines, the header adds PREFIX and POSTFIX
                                    // even when the field is empty.
                                    if (!string.IsNullOrEmpty(row["PREFIX"].ToString()))
                                    {
                                        ArrangedData += row["PREFIX"].ToString();
                                    }
                                    if (!string.IsNullOrEmpty(post_model.VALS[cntr]))
                                    {
                                        ArrangedData += "'" + post_model.VALS[cntr].Replace("'", "''") + "'";
                                    }
                                    else { ArrangedData += "null"; }
                                    if (!string.IsNullOrEmpty(row["POSTFIX"].ToString()))
                                    {
                                        ArrangedData += row["POSTFIX"].ToString();
                                    }
                                    // A comma follows a value only when more format rows remain.
                                    // GetColumnForMontHeader applies the same rule, so the column
                                    // list and the value list line up.
                                    if (i < DtFormatExpression.Rows.Count)
                                    {
                                        ArrangedData += ",";
                                    }
                                    ++cntr;
                                }
                            }
                            ++i;
                        }
                        string SQL = GetColumnForMontHeader(DtFormatExpression);
                        // The values closing the list match the columns that
                        // GetColumnForMontHeader appends: CREATED_BY, CREATED_DATE, FILE_NAME,
                        // ORG_ID and PARTNER_ID, in that order.
                        string FinalSQL = SQL + ArrangedData + ",'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ",'" + FileName.Replace("'", "''") + "'," + model.OrgId + "," + model.PartnerId + ")";
                        DB.ExecuteDML(FinalSQL,command);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Lists each DB expression as a column, adding a comma only when more format rows remain,
        /// then adds the fixed columns starting with ",CREATED_BY".
        /// </summary>
        public static string GetColumnForMontHeader(DataTable table)
        {
            int i = 1;
            string sql = "insert into IL_MONT_FILE_HEADER_T (";
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    string ExpressionValue = row["EXPRESSION_VALUE"].ToString().Trim();
                    if (row["EXPRESSION_TYPE"].ToString() == "DB")
                    {
                        sql += ExpressionValue;
                        if (i < table.Rows.Count)
                        {
                            sql += ",";
                        }
                    }
                    ++i;
                }
            }
            return sql += ",CREATED_BY,CREATED_DATE,FILE_NAME,ORG_ID,PARTNER_ID) Values (";
        }
        /// <summary>
        /// Throws "Duplicate File Found" when a header with the same org, partner and serial number
        /// already exists, whatever the file name.
        /// </summary>
        public void CheckMontHeader(int SerialNo, string OrgId,string PartnerId, string FileName, OracleCommand command)
        {
            System.Text.StringBuilder CheckHeaders = new System.Text.StringBuilder("SELECT * FROM IL_MONT_FILE_HEADER_T WHERE ORG_ID=").Append(OrgId).Append(" AND PARTNER_ID=").Append(PartnerId).Append(" AND SERIAL_NO=").Append(SerialNo);
            DataTable DtCheckHeaders = DB.ExecuteQuery(CheckHeaders.ToString(), command);
            if (DtCheckHeaders.Rows.Count > 0)
            {
                throw new CustomException("Duplicate File Found");
            }
        }
            #endregion
            #region Download Mont File and Returns
            /// <summary>
            /// Returns the headers created today for the partner, found by comparing CREATED_DATE
            /// and SYSDATE as dd-MM-yyyy strings.
            /// </summary>
            public DataTable GetMontHeaders(CommonParamsDataModel model)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder("SELECT FILE_NAME,SERIAL_NO,FROM_DATE,TO_DATE,NO_OF_POLICIES,TOTAL_CONTRIBUTION,CREATED_BY,TO_CHAR(CREATED_DATE,'dd-MM-yyyy') AS CREATED_DATE FROM IL_MONT_FILE_HEADER_T");
            query.Append(" WHERE ORG_ID=" + model.OrgId.ToString() + " AND PARTNER_ID=" + model.PartnerId.ToString() + " AND TO_CHAR(CREATED_DATE,'dd-MM-yyyy') = TO_CHAR(SYSDATE,'dd-MM-yyyy')");
            DataTable dtDownloadMaster = DB.ExecuteQuery(query.ToString());
            return dtDownloadMaster;
        }

        /// <summary>
        /// Returns every stored header for the partner, with no date limit.
        /// </summary>
        public DataTable GetMontHistoryRecord(CommonParamsDataModel model)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder("SELECT FILE_NAME,SERIAL_NO,FROM_DATE,TO_DATE,NO_OF_POLICIES,TOTAL_CONTRIBUTION,CREATED_BY,TO_CHAR(CREATED_DATE,'dd-MM-yyyy') AS CREATED_DATE FROM IL_MONT_FILE_HEADER_T");
            query.Append(" WHERE ORG_ID=" + model.OrgId.ToString() + " AND PARTNER_ID=" + model.PartnerId.ToString());
            DataTable dtDownloadMaster = DB.ExecuteQuery(query.ToString());
            return dtDownloadMaster;
        }
        /// <summary>
        /// The name is FILE_PREFIX, or MONT when the prefix is empty, then the eight-digit day,
        /// month and year, then FILE_EXTENSION. For example, an empty prefix and extension ".txt"
        /// give "MONT" + date + ".txt". A null table gives "MONT" + date.
        /// </summary>
        public string GetMontFileName(string PartnerId, string OrgId)
        {
            System.Text.StringBuilder PrefixQuery = new System.Text.StringBuilder("SELECT FILE_PREFIX,FILE_EXTENSION FROM AM_PARTNER_T WHERE ORG_ID=").Append(OrgId).Append(" AND PARTNER_ID=").Append(PartnerId);
            DataTable Prefix = DB.ExecuteQuery(PrefixQuery.ToString());
            string ddmmyyyy = DateTime.Now.ToString("ddMMyyyy");//ddmmyy
            if (Prefix != null)
            {
                string DefaultExt = Prefix.Rows[0][0].ToString() != "" ? Prefix.Rows[0][0].ToString() : "MONT";
                string Ext = Prefix.Rows[0][1].ToString() != "" ? Prefix.Rows[0][1].ToString() : "";
                string FileName = DefaultExt + ddmmyyyy + Ext;
                return FileName;
            }
            else
            {
                string FileName = "MONT" + ddmmyyyy;
                return FileName;
            }
        }
        /// <summary>
        /// Lists the id and name of every partner of the org.
        /// </summary>
        public DataTable LoadPartners(CommonParamsDataModel record)
        {
            System.Text.StringBuilder ft = new System.Text.StringBuilder("Select a.PARTNER_ID,a.PARTNER_NAME ");
            ft.Append(" from AM_PARTNER_T a ");
            ft.Append(" where a.ORG_ID='" + record.OrgId.ToString() + "'");
            return DB.ExecuteQuery(ft.ToString());
        }
        #endregion
        private ProvisionalReceiptILService _ProvisionalRecieptILService = new ProvisionalReceiptILService();
    }
}
