/*
 * Builds Oracle SQL text for claim lookups and two claim writes, runs it through DB, and returns
 * the raw DataTable or nothing. The lookups cover insured items in force on a policy at the event
 * date, reopen and cancellation reasons, a policy's data type, benefit waiting periods, treaty
 * retakaful mappings and required-document checks. Every model value placed inside a quoted
 * literal first goes through ToSqlText. SaveInvestigator and MarkRequiredDocCompleted build their
 * statements inside a TransactionHandler body and run them on the command handed to that lambda.
 * ValidateAttachmentFiles instead takes its command from the caller, so its reads share the
 * caller's transaction.
 */
using FenleRex.DordaTia.Utils;
using System;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.BelvaVia.Utils;
using FenleRex.BelvaVia.Services;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using Newtonsoft.Json;
using System.Text;
using FenleRex.DordaTia.Services;
using System.Linq;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public partial class ClaimProcessingService
    {
        /// <summary>
        /// Turns any value into text for use between single quotes: null gives an empty string, and
        /// anything else is ToString with every ' doubled, so O'Neil becomes O''Neil and the quote
        /// does not end the literal. It adds no surrounding quotes, so callers must write them.
        /// </summary>
        private static string ToSqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Lists the insured items on master policy PolicyNo that were in force on EventDate. The
        /// inline view ranks the rows of each ITEM_NO by ENDORSEMENT_NO descending, and the outer
        /// query keeps rank 1. An item seen on endorsements 0 and 3 therefore returns only its row
        /// from 3. Only the base issue (endorsement 0) and ALT_ADD or ALT_NF endorsements count.
        /// NOT EXISTS then drops items that an ALT_MODIFY endorsement marked ITEM_STATUS 'D' by
        /// that date.
        /// </summary>
        public DataTable GetInsuredId(ClaimModel model)
        {
            // A credit shield policy also needs an open month row (status 'O') whose start and end
            // cover the event date, and items with ITEM_STATUS 'E' are excluded.
            bool creditShield = claimUtilityService.IsCreditShield(model);
            StringBuilder sqlStr = new StringBuilder(" select * ");
            sqlStr.Append(" from ( SELECT DISTINCT rank() ");
            // rank() gives tied rows the same rank. Two rows of one item on the same top
            // endorsement both survive, and DISTINCT merges them only when every selected column
            // matches.
            sqlStr.Append(" over (partition by a.item_no order by a.endorsement_no desc) rnk");
            sqlStr.Append(" , a.ITEM_NO, a.EMPLOYEE_EMAIL_ADDRESS,a.PLAN_CODE, a.RELATION_CODE,a.cnic_no,a.endorsement_no,a.FOLIO_NO, a.PERSONAL_ID,");
            sqlStr.Append(" (SELECT CASE WHEN R.SELF_RELATION = 'Y' THEN 'Y' ELSE 'N' END  AS IS_SELF_RELATION FROM GLAS_RELATION_SETUP_T R ");
            sqlStr.Append(" WHERE R.ORG_ID = '").Append(ToSqlText(model.OrgId)).Append("' ");
            sqlStr.Append(" AND r.relation_code = a.relation_code) AS IS_SELF_RELATION,");
            // Display text is PERSONAL_ID, first and last name, then the CNIC in brackets, e.g.
            // "P12 Ali Khan(12345)".
            sqlStr.Append(" (a.PERSONAL_ID || ' '|| a.FIRST_NAME || ' ' || a.LAST_NAME|| '(' || a.CNIC_NO || ')') AS ITEM_NAME");
            sqlStr.Append(" FROM GLAS_DOC_INSURED_ITEMS_T a, TK_DOC_HEADER_T b");
            // The extra table joined here is constrained only by the conditions appended in the
            // matching creditShield block below, so the two blocks must change together.
            if (creditShield)
                sqlStr.Append(" ,TK_DOC_HEADER_MONTH_T M ");
            sqlStr.Append(" WHERE a.ORG_ID = b.ORG_ID   AND a.BRANCH_ID = b.BRANCH_ID  AND a.PRODUCT_CODE = b.PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE");
            sqlStr.Append(" AND a.TAKAFUL_TYPE = b.TAKAFUL_TYPE  AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE  AND a.DOCUMENT_NO = b.DOCUMENT_NO AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR");
            sqlStr.Append(" AND a.RECORD_TYPE = b.RECORD_TYPE   AND a.BRANCH_ID = b.BRANCH_ID AND a.ISSUE_COUNT = b.ISSUE_COUNT    AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO");
            if (creditShield)
            {
                sqlStr.Append(" AND m.ORG_ID = A.ORG_ID AND m.BRANCH_ID = A.BRANCH_ID AND m.PRODUCT_CODE = A.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE AND  ");
                sqlStr.Append(" m.TAKAFUL_TYPE = A.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = A.DOCUMENT_TYPE AND m.DOCUMENT_NO = A.DOCUMENT_NO AND m.RECORD_TYPE = A.RECORD_TYPE  ");
                sqlStr.Append(" AND m.DOCUMENT_YEAR = A.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = A.ENDORSEMENT_NO AND m.ISSUE_COUNT = A.ISSUE_COUNT AND m.APPLICATION_ID = A.APPLICATION_ID");
                sqlStr.Append(" and nvl(A.ITEM_STATUS,'N') <> 'E' and m.status='O'  ");
                // TO_DATE has no format mask here or below, so EventDate must be text in the
                // session's default date format.
                sqlStr.Append(" AND  TRUNC(TO_DATE('").Append(ToSqlText(model.EventDate)).Append("')) BETWEEN  trunc(m.month_start) and Trunc(m.month_end)");
            }
            sqlStr.Append(" AND a.BRANCH_ID = '").Append(ToSqlText(model.BranchId)).Append("' ");
            sqlStr.Append(" AND a.ORG_ID = '").Append(ToSqlText(model.OrgId)).Append("' ");
            sqlStr.Append(" AND a.SUB_PRODUCT_CODE = '").Append(ToSqlText(model.SubProductCode)).Append("'  ");
            sqlStr.Append(" AND b.MASTER_REF_NO = '").Append(ToSqlText(model.PolicyNo)).Append("' ");
            // Rows from other alteration types, such as ALT_MODIFY, never supply an insured row.
            sqlStr.Append(" AND (NVL (B.ALTERATION_TYPE, '') = 'ALT_ADD' OR NVL (B.ALTERATION_TYPE, '') = 'ALT_NF' OR B.ENDORSEMENT_NO = 0)");
            sqlStr.Append(" AND b.record_type = 'O' ");
            sqlStr.Append(" AND TRUNC (A.EFFECTIVE_DATE) <= TRUNC (TO_DATE ('").Append(ToSqlText(model.EventDate)).Append("')) ");
            sqlStr.Append(" AND TRUNC (TO_DATE ('").Append(ToSqlText(model.EventDate)).Append("')) ");
            sqlStr.Append(" BETWEEN TRUNC (B.GDH_COMM_DATE)AND TRUNC (B.GDH_EXPIRY_DATE)) insured ");
            // The rank filter sits outside the inline view because an analytic column cannot be
            // tested in the WHERE of the same query level.
            sqlStr.Append(" WHERE insured.RNK = 1");
            // The deletion check is correlated on both item number and CNIC. A deleted row with
            // the same ITEM_NO but a different CNIC does not hide the item.
            sqlStr.Append(" and not exists (SELECT 'a' FROM GLAS_DOC_INSURED_ITEMS_T a1, TK_DOC_HEADER_T b1");
            sqlStr.Append(" WHERE a1.ORG_ID = b1.ORG_ID   AND a1.BRANCH_ID = b1.BRANCH_ID");
            sqlStr.Append(" AND a1.PRODUCT_CODE = b1.PRODUCT_CODE   AND a1.SUB_PRODUCT_CODE = b1.SUB_PRODUCT_CODE AND a1.TAKAFUL_TYPE = b1.TAKAFUL_TYPE     AND a1.DOCUMENT_TYPE = b1.DOCUMENT_TYPE");
            sqlStr.Append(" AND a1.DOCUMENT_NO = b1.DOCUMENT_NO    AND a1.DOCUMENT_YEAR = b1.DOCUMENT_YEAR  AND a1.RECORD_TYPE = b1.RECORD_TYPE   AND a1.BRANCH_ID = b1.BRANCH_ID");
            sqlStr.Append(" AND a1.ISSUE_COUNT = b1.ISSUE_COUNT    AND a1.ENDORSEMENT_NO = b1.ENDORSEMENT_NO");
            sqlStr.Append(" AND a1.BRANCH_ID = '").Append(ToSqlText(model.BranchId)).Append("'  ");
            sqlStr.Append(" AND a1.ORG_ID = '").Append(ToSqlText(model.OrgId)).Append("'");
            sqlStr.Append(" AND a1.SUB_PRODUCT_CODE = '").Append(ToSqlText(model.SubProductCode)).Append("' ");
            sqlStr.Append(" AND b1.MASTER_REF_NO = '").Append(ToSqlText(model.PolicyNo)).Append("'");
            sqlStr.Append(" AND (NVL (B1.ALTERATION_TYPE, '') = 'ALT_MODIFY' ) AND b1.record_type = 'O' ");
            sqlStr.Append(" AND A1.ITEM_STATUS='D' ");
            sqlStr.Append(" AND TRUNC (A1.EFFECTIVE_DATE) <= TRUNC (TO_DATE ('").Append(ToSqlText(model.EventDate)).Append("'))");
            sqlStr.Append(" AND TRUNC (TO_DATE ('").Append(ToSqlText(model.EventDate)).Append("')) BETWEEN TRUNC (B1.GDH_COMM_DATE) ");
            sqlStr.Append(" AND TRUNC (B1.GDH_EXPIRY_DATE) and a1.item_no=insured.item_No and a1.cnic_no=insured.cnic_no)");
            // For the general takaful application, all the text built above is thrown away. This
            // variant has no event-date check and no endorsement ranking. It returns ITEM_NO as
            // both id and name and skips items with ITEM_STATUS 'D'; a null status counts as 'N'
            // and is kept.
            if(model.AppId == ProjectGlobalValues.GeneralTakafulAppId)
            {
                sqlStr = new StringBuilder("select ");
                sqlStr.Append(" distinct a.ITEM_NO,a.ITEM_NO as ITEM_NAME ");
                sqlStr.Append(" from GLAS_DOC_INSURED_ITEMS_T a ");
                sqlStr.Append(" , TK_DOC_HEADER_T b where a.ORG_ID=b.ORG_ID and a.BRANCH_ID=b.BRANCH_ID and a.PRODUCT_CODE=b.PRODUCT_CODE and a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE ");
                sqlStr.Append(" and a.TAKAFUL_TYPE=b.TAKAFUL_TYPE and a.DOCUMENT_TYPE=b.DOCUMENT_TYPE and a.DOCUMENT_NO=b.DOCUMENT_NO and a.DOCUMENT_YEAR=b.DOCUMENT_YEAR  and a.RECORD_TYPE=b.RECORD_TYPE");
                sqlStr.Append(" and a.BRANCH_ID=b.BRANCH_ID and a.ISSUE_COUNT=b.ISSUE_COUNT AND a.ENDORSEMENT_NO=b.ENDORSEMENT_NO ");
                sqlStr.Append(" and a.BRANCH_ID='").Append(ToSqlText(model.BranchId)).Append("' ");
                sqlStr.Append(" and a.ORG_ID='").Append(ToSqlText(model.OrgId)).Append("' ");
                sqlStr.Append(" and a.SUB_PRODUCT_CODE='").Append(ToSqlText(model.SubProductCode)).Append("' ");
                sqlStr.Append(" and b.MASTER_REF_NO='").Append(ToSqlText(model.PolicyNo)).Append("' ");
                sqlStr.Append(" and nvl(a.ITEM_STATUS,'N')<>'D' AND b.record_type='O' ");
            }
            return DB.ExecuteQuery(sqlStr.ToString());
        }

        /// <summary>
        /// Returns the reopen reason codes and titles set up for the organisation, or an empty
        /// table when there are none.
        /// </summary>
        public DataTable GetClaimReopenReason(string OrgId)
        {
            string sqlStr = "SELECT CLAIM_REOPEN_CODE,TITLE FROM CLAIM_REOPEN_REASON_SETUP_T WHERE ORG_ID='" + ToSqlText(OrgId) + "'";
            return DB.ExecuteQuery(sqlStr);
        }
        public DataTable GetClaimCancellationReason(string OrgId)
        {
            string sqlStr = "SELECT CLAIM_CANCELLATION_CODE,TITLE FROM CLAIM_CANCE_REASONS_SETUP_T WHERE ORG_ID='" + ToSqlText(OrgId) + "'";
            return DB.ExecuteQuery(sqlStr);
        }
        /// <summary>
        /// Reads claim-side insured items rather than policy items, and matches the header by
        /// GDH_DOC_REFERENCE_NO instead of MASTER_REF_NO. The join leaves out endorsement and issue
        /// count, so one item pairs with every header row that shares the other keys.
        /// </summary>
        public DataTable GetSummaryInsuredId(ClaimModel model)
        {
            StringBuilder sqlStr3 = new StringBuilder("SELECT ");
            sqlStr3.Append(" a.ITEM_NO");
            sqlStr3.Append(" , (a.FIRST_NAME || ' ' || a.LAST_NAME) as ITEM_NAME ");
            sqlStr3.Append(" FROM CL_DOC_CLAIM_INSURED_ITEMS_T a , TK_DOC_HEADER_T b");
            sqlStr3.Append(" where a.ORG_ID=b.ORG_ID and a.BRANCH_ID=b.BRANCH_ID and a.PRODUCT_CODE=b.PRODUCT_CODE and a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE ");
            sqlStr3.Append(" and a.TAKAFUL_TYPE=b.TAKAFUL_TYPE and a.DOCUMENT_TYPE=b.DOCUMENT_TYPE and a.DOCUMENT_NO=b.DOCUMENT_NO and a.DOCUMENT_YEAR=b.DOCUMENT_YEAR");
            sqlStr3.Append(" and a.RECORD_TYPE=b.RECORD_TYPE");
            sqlStr3.Append(" and a.BRANCH_ID='").Append(ToSqlText(model.BranchId)).Append("' ");
            sqlStr3.Append(" and a.ORG_ID='").Append(ToSqlText(model.OrgId)).Append("' ");
            sqlStr3.Append(" and a.SUB_PRODUCT_CODE='").Append(ToSqlText(model.SubProductCode)).Append("' ");
            sqlStr3.Append(" and b.GDH_DOC_REFERENCE_NO='").Append(ToSqlText(model.PolicyNo)).Append("' ");
            sqlStr3.Append(" And a.ITEM_TYPE<>'D'");
            return DB.ExecuteQuery(sqlStr3.ToString());
        }
        /// <summary>
        /// DATA_TYPE of one exact header version, picked by policy, endorsement number and issue
        /// count; the numbers are compared as quoted text.
        /// </summary>
        public DataTable GetPolicyDataType(ClaimModel model)
        {
            StringBuilder sqlStr2 = new StringBuilder(" select ");
            sqlStr2.Append(" a.DATA_TYPE ");
            sqlStr2.Append(" from TK_DOC_HEADER_T a ");
            sqlStr2.Append(" where a.BRANCH_ID='").Append(ToSqlText(model.BranchId)).Append("' ");
            sqlStr2.Append(" and a.ORG_ID='").Append(ToSqlText(model.OrgId)).Append("' ");
            sqlStr2.Append(" and a.SUB_PRODUCT_CODE='").Append(ToSqlText(model.SubProductCode)).Append("'");
            sqlStr2.Append(" and a.MASTER_REF_NO='").Append(ToSqlText(model.PolicyNo)).Append("' ");
            sqlStr2.Append(" AND a.ENDORSEMENT_NO='").Append(ToSqlText(model.EndorsmentNo)).Append("' ");
            sqlStr2.Append(" and a.ISSUE_COUNT='").Append(ToSqlText(model.IssueCount)).Append("' ");
            return DB.ExecuteQuery(sqlStr2.ToString());
        }
        /// <summary>
        /// Fetches WAITING_PERIOD_DAYS for one benefit on one exact document version. All document
        /// key parts, plus application id and BENEFIT_CODE, come from the model.
        /// </summary>
        public DataTable GetBenefitCompensationData(ClaimModel model)
        {
            StringBuilder sqlStr3 = new StringBuilder("select ");
            sqlStr3.Append(" WAITING_PERIOD_DAYS ");
            sqlStr3.Append(" from GLAS_DOC_BENEFIT_T a  ");
            sqlStr3.Append(" where ");
            sqlStr3.Append(" a.ORG_ID='").Append(ToSqlText(model.OrgId)).Append("' ");
            sqlStr3.Append(" AND a.BRANCH_ID='").Append(ToSqlText(model.BranchId)).Append("' ");
            sqlStr3.Append(" AND a.PRODUCT_CODE='").Append(ToSqlText(model.ProductCode)).Append("' ");
            sqlStr3.Append(" AND a.SUB_PRODUCT_CODE='").Append(ToSqlText(model.SubProductCode)).Append("' ");
            sqlStr3.Append(" AND a.TAKAFUL_TYPE='").Append(ToSqlText(model.TakafulType)).Append("' ");
            sqlStr3.Append(" AND a.DOCUMENT_TYPE='").Append(ToSqlText(model.DocumentType)).Append("'  ");
            sqlStr3.Append(" AND a.DOCUMENT_NO='").Append(ToSqlText(model.DocumentNo)).Append("' ");
            sqlStr3.Append(" AND a.RECORD_TYPE='").Append(ToSqlText(model.RecordType)).Append("' ");
            sqlStr3.Append(" AND a.DOCUMENT_YEAR='").Append(ToSqlText(model.DocumentYear)).Append("' ");
            sqlStr3.Append(" AND a.ISSUE_COUNT='").Append(ToSqlText(model.IssueCount)).Append("' ");
            sqlStr3.Append(" AND a.ENDORSEMENT_NO='").Append(ToSqlText(model.EndorsmentNo)).Append("' ");
            sqlStr3.Append(" AND a.APPLICATION_ID='").Append(ToSqlText(model.AppId)).Append("'  ");
            sqlStr3.Append(" and a.BENEFIT_CODE='").Append(ToSqlText(model.BENEFIT_CODE)).Append("'");
            return DB.ExecuteQuery(sqlStr3.ToString());
        }
        /// <summary>
        /// The reinsurer setup is left-joined, so a mapping with no reinsurer row still returns,
        /// with a null DESCRIPTION. DESCRIPTION comes first and is followed by every mapping
        /// column.
        /// </summary>
        public DataTable GetTreatyMappedRetakaful(ClaimModel model)
        {
            StringBuilder sqlStr = new StringBuilder("SELECT ");
            sqlStr.Append(" B.DESCRIPTION,A.* ");
            sqlStr.Append(" FROM GLAS_TREATY_INSU_POOL_MAP_T A ");
            sqlStr.Append(" LEFT JOIN GLAS_REINSURER_SETUP_T B ON(A.ORG_ID = B.ORG_ID AND A.REINSURER_CODE = B.REINSURER_CODE)");
            sqlStr.Append("WHERE A.ORG_ID ='").Append(ToSqlText(model.OrgId)).Append("' ");
            sqlStr.Append(" AND A.TREATY_DETAIL_CODE = '").Append(ToSqlText(model.TREATY_CODE)).Append("'");
            return DB.ExecuteQuery(sqlStr.ToString());
        }

        /// <summary>
        /// Inserts a new investigator appointment when SERIAL_CODE is 0, and otherwise updates the
        /// row that matches the full claim key plus SERIAL_CODE. Either way, exactly one statement
        /// runs on the transaction's command.
        /// </summary>
        public void SaveInvestigator(ClaimModel model)
        {
            string query = "";
            int serial_code = -1;
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody(command =>
            {
                if (model.SERIAL_CODE == 0)
                {
                    // A count of one or more stops the insert with a CustomException before any
                    // statement runs.
                    if (GetActiveInvestigatorCount(model) >= 1)
                    {
                        throw new CustomException("Already has a active investigator");
                    }
                    // The new serial is one more than the value GetMaxInvestigatorId reads on the
                    // same command, e.g. 3 gives 4.
                    serial_code = GetMaxInvestigatorId(model, command) + 1;
                    query = "insert into TK_CLAIM_INVESTIGATOR_T (ORG_ID,CLAIM_YEAR,APPLICATION_ID,BENEFIT_CODE,ASSESSMENT_ID,BRANCH_ID,SUB_PRODUCT_CODE,CLAIM_NO,SERIAL_CODE,SUBMISSION_STATUS,INVESTIGATOR_CODE,APPOINTMENT_DATE,FILE_NAME";
                    query += ",CREATED_BY,CREATION_DATE) VALUES(";
                    query += "'" + ToSqlText(model.OrgId) + "'" + "," + "'" + ToSqlText(model.CLAIM_YEAR) + "'" + "," + "'" + ToSqlText(model.APPLICATION_ID) + "'" + "," + "'" + ToSqlText(model.BENEFIT_CODE) + "'" + "," + "'" + ToSqlText(model.ASSESSMENT_ID) + "'" + ",'" + ToSqlText(model.BranchId) + "'" + ",'" + ToSqlText(model.SubProductCode) + "'" + ",'" + ToSqlText(model.ClaimNo) + "'" + ",";
                    // APPOINTMENT_DATE is parsed with the DD_MM_YYYY mask, so the model text must
                    // follow that layout.
                    query += serial_code.ToString() + "," + "'" + ToSqlText(model.SUBMISSION_STATUS) + "'" + "," + "'" + ToSqlText(model.INVESTIGATOR_CODE) + "'" + "," + "to_date(" + "'" + ToSqlText(model.APPOINTMENT_DATE) + "'" + ",'" + DateFormats.DD_MM_YYYY + "')";
                    query += "," + "'" + ToSqlText(model.FILE_NAME) + "'";
                    query += "," + "'" + ToSqlText(UserGlobals.GetUserName()) + "'";
                    // DateNow is appended without quotes, so it must already be SQL date text or
                    // an expression.
                    query += "," + DateNow + ")";
                }
                else
                {
                    query = "update TK_CLAIM_INVESTIGATOR_T set";
                    query += " INVESTIGATOR_CODE=" + "'" + ToSqlText(model.INVESTIGATOR_CODE) + "'";
                    query += ", APPOINTMENT_DATE=to_date(" + "'" + ToSqlText(model.APPOINTMENT_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";
                    // A non-empty FILE_NAME stores the file, sets SUBMISSION_STATUS to 'S' and
                    // stamps SUBMISSION_DATE, all in one step. Only "" skips this block; a null
                    // FILE_NAME still enters it.
                    if (model.FILE_NAME != "")
                    {
                        query += ", FILE_NAME='" + ToSqlText(model.FILE_NAME) + "'";
                        query += ", SUBMISSION_STATUS='S'";
                        query += ", SUBMISSION_DATE=" + DBSyntax.GetSysdateSyntax();
                    }
                    query += ", LAST_UPDATED_BY='" + ToSqlText(UserGlobals.GetUserName()) + "'";
                    query += ", LAST_UPDATE_DATE=" + DateNow;
                    query += " where ORG_ID=" + "'" + ToSqlText(model.OrgId) + "'";
                    query += " and BRANCH_ID= " + "'" + ToSqlText(model.BranchId) + "'";
                    query += " and SUB_PRODUCT_CODE=" + "'" + ToSqlText(model.SubProductCode) + "'";
                    query += " and APPLICATION_ID=" + "'" + ToSqlText(model.APPLICATION_ID) + "'";
                    query += " and BENEFIT_CODE=" + "'" + ToSqlText(model.BENEFIT_CODE) + "'";
                    query += " and ASSESSMENT_ID=" + "'" + ToSqlText(model.ASSESSMENT_ID) + "'" + " and CLAIM_YEAR=" + "'" + ToSqlText(model.CLAIM_YEAR) + "'";
                    // SERIAL_CODE is appended as a bare number, so it selects exactly the row
                    // written by the insert path.
                    query += " and CLAIM_NO=" + "'" + ToSqlText(model.ClaimNo) + "'" + " AND SERIAL_CODE=" + model.SERIAL_CODE.ToString();
                }
                DB.ExecuteDML(query, command);
            });

            transactionHandler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Returns true when the claim has no pending ('P') mandatory document for its loss type.
        /// When one is pending, it returns true only if the 'Bulk Upload' requirement row has
        /// status 'W' or 'C'.
        /// </summary>
        public bool ValidateAttachmentFiles(ClaimModel model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder sqlDocStr = new StringBuilder("select COUNT(*) from TK_CLAIM_REQ_DOCUMENTS_T B");
            // The WHERE tests columns of A, so document rows with no requirement mapping drop out
            // as if the join were inner.
            sqlDocStr.Append(" LEFT JOIN LT_DOCUMENT_REQUIREMENT_MAP_T A  ON A.ORG_ID=B.ORG_ID AND A.DOC_REQUIREMENT_CODE=B.ATTACHMENT_CODE");
            sqlDocStr.Append(" where A.LOSS_TYPE_CODE='").Append(ToSqlText(model.LOSS_TYPE_CODE)).Append("' ");
            sqlDocStr.Append(" AND B.ORG_ID='").Append(ToSqlText(model.OrgId)).Append("' ");
            sqlDocStr.Append(" and B.BRANCH_ID='").Append(ToSqlText(model.BranchId)).Append("' ");
            sqlDocStr.Append(" AND B.CLAIM_NO='").Append(ToSqlText(model.ClaimNo)).Append("' ");
            sqlDocStr.Append(" and B.APPLICATION_ID='").Append(ToSqlText(model.AppId)).Append("' ");
            sqlDocStr.Append(" and B.SUB_PRODUCT_CODE='").Append(ToSqlText(model.SubProductCode)).Append("' ");
            sqlDocStr.Append(" AND B.STATUS='P' ");
            sqlDocStr.Append(" AND B.CLAIM_YEAR='").Append(ToSqlText(model.CLAIM_YEAR)).Append("' ");
            sqlDocStr.Append(" and A.IS_MANDATORY='Y'");
            DataTable dtDoc = DB.ExecuteQuery(sqlDocStr.ToString(), command);
            // COUNT(*) always yields one row, so a zero count falls through to the final true.
            if (dtDoc.Rows.Count > 0)
            {
                if (Convert.ToInt32(dtDoc.Rows[0][0].ToString()) > 0)
                {
                    // Check if Bulk Upload required.
                    sqlDocStr = new StringBuilder("select ");
                    sqlDocStr.Append(" b.status from TK_CLAIM_REQ_DOCUMENTS_T B ");
                    sqlDocStr.Append(" LEFT JOIN LT_DOCUMENT_REQUIREMENT_MAP_T A  ON A.ORG_ID=B.ORG_ID AND A.DOC_REQUIREMENT_CODE=B.ATTACHMENT_CODE");
                    sqlDocStr.Append(" where A.LOSS_TYPE_CODE='").Append(ToSqlText(model.LOSS_TYPE_CODE)).Append("' ");
                    sqlDocStr.Append(" AND B.ORG_ID='").Append(ToSqlText(model.OrgId)).Append("' ");
                    sqlDocStr.Append(" and B.BRANCH_ID='").Append(ToSqlText(model.BranchId)).Append("' ");
                    sqlDocStr.Append(" AND B.CLAIM_NO='").Append(ToSqlText(model.ClaimNo)).Append("' ");
                    sqlDocStr.Append(" and B.APPLICATION_ID='").Append(ToSqlText(model.AppId)).Append("' ");
                    sqlDocStr.Append(" and B.SUB_PRODUCT_CODE='").Append(ToSqlText(model.SubProductCode)).Append("' ");
                    sqlDocStr.Append(" and b.claim_year='").Append(ToSqlText(model.CLAIM_YEAR)).Append("' ");
                    // This query does not filter on STATUS or IS_MANDATORY, and only the status of
                    // the first row returned is read.
                    sqlDocStr.Append(" AND A.REQUIRED_DOCUMENT='Bulk Upload'");
                    dtDoc = DB.ExecuteQuery(sqlDocStr.ToString(), command);
                    if (dtDoc.Rows.Count > 0)
                    {
                        if (dtDoc.Rows[0][0].ToString() == "W" || dtDoc.Rows[0][0].ToString() == "C")
                            return true;
                    }
                    // No Bulk Upload row, or any status other than 'W' or 'C', makes the claim
                    // fail validation.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Marks the claim's outstanding required documents received, then calls ChangeClaimStatus
        /// with "I". Both steps run on one command inside a single transaction body.
        /// </summary>
        public void MarkRequiredDocCompleted(ClaimModel model)
        {

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody(command =>
            {
                // Rows already at 'C' or 'W' keep their status and dates. The updater name comes
                // from the current web request's identity.
                string query = " update TK_CLAIM_REQ_DOCUMENTS_T set STATUS='C',RECEIVE_DATE=SYSDATE,LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + ",LAST_UPDATED_BY='" + ToSqlText(System.Web.HttpContext.Current.User.Identity?.Name) + "'  WHERE ORG_ID='" + ToSqlText(model.OrgId) + "' and BRANCH_ID='" + ToSqlText(model.BranchId) + "' AND SUB_PRODUCT_CODE='" + ToSqlText(model.SubProductCode) + "' AND CLAIM_NO='" + ToSqlText(model.ClaimNo) + "' AND APPLICATION_ID='" + ToSqlText(model.AppId) + "' and CLAIM_YEAR='" + ToSqlText(model.CLAIM_YEAR) + "' and status not in ('C','W')";
                DB.ExecuteDML(query, command);
                // This runs after the update on the same command, so the status change follows the
                // document update inside the same transaction.
                ChangeClaimStatus(model, command, "I");
            });

            transactionHandler.ExecuteTransaction(transactionBody);
        }
    }
}
