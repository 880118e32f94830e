/*
 * Finds posted policies that are due for renewal and creates their renewal documents. GetLookUp
 * builds a filtered query over document headers and passes it to DBService. RenewPolicy runs
 * everything inside one TransactionHandler body, so all of its statements share a single
 * OracleCommand. In that body it reads the new dates through GetNewExpiryAndCommencementDate, sets
 * them on the model and then calls DocHeaderUtility.CreateDocument. Two updates follow: one flags
 * the returned header, and one points the source header at the new reference number.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class PolicyRenewalService
    {

        /// <summary>
        /// Builds a table list, a WHERE clause and a column list as strings and hands them to
        /// PrepareAndGetData. The joins tie each header to its sub-product row and to the client
        /// row that supplies PolicyHolder, matched on the same ORG_ID.
        /// </summary>
        public DataTable GetLookUp(DocumentEntryDataModel model)
        {

            string refTable = "TK_DOC_HEADER_T a , GLAS_SUB_PRODUCT_SETUP_T b, GLAS_CLIENT_SETUP_T p";
            string criteria = "where a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE and a.ORG_ID = b.ORG_ID and a.PPS_PARTY_CODE=p.CLIENT_CODE AND a.ORG_ID=p.ORG_ID";


            // EscapeSql doubles single quotes, so a value such as O'Neil is sent as O''Neil inside
            // the quoted literal.
            criteria += " and a.ORG_ID='" + EscapeSql(model.OrgId.ToString()) + "' ";

            criteria += " and a.DOCUMENT_TYPE='P' ";

            criteria += " and a.BRANCH_ID=" + model.BranchId.ToString() + "";
            criteria += " and a.PRODUCT_CODE='" + EscapeSql(model.MainProductCode.ToString()) + "' ";
            criteria += " and a.APPLICATION_ID='" + EscapeSql(model.AppId.ToString()) + "' ";
            criteria += " and a.TAKAFUL_TYPE='" + EscapeSql(Convert.ToString(model.InsuType)) + "' ";
            criteria += " and a.RECORD_TYPE='" + EscapeSql(Convert.ToString(model.RecordType)) + "' ";


            // A null or empty PolicyHolder leaves out the filter, so rows for every party code
            // match.
            if (!string.IsNullOrEmpty(model.PolicyHolder))
                criteria += " and a.PPS_PARTY_CODE='" + EscapeSql(model.PolicyHolder) + "' ";


            // NVL maps a null POSTING_TAG to 'N', so only rows with the tag explicitly set to 'Y'
            // pass.
            criteria += " AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N')='Y' ";

            // Zero turns off the expiry window. With 30, a row passes when its expiry falls after
            // today's truncated date and no later than 30 days on. A negative value makes the
            // window empty.
            if (model.DaysToExpire != 0)
                criteria += " AND a.GDH_EXPIRY_DATE>trunc(" + DBSyntax.GetSysdateSyntax() + ")  AND a.GDH_EXPIRY_DATE<=(trunc(" + DBSyntax.GetSysdateSyntax() + ")+" + model.DaysToExpire + ") ";


            // Keeps only the highest endorsement for each master reference and issue count, so
            // each policy issue appears once, in its latest endorsed form.
            criteria += " AND a.endorsement_no=(select max(endorsement_no) from TK_DOC_HEADER_T dh where dh.master_ref_no=a.master_ref_no and  dh.issue_count=a.issue_count) ";


            // The ORDER BY is appended to the criteria string, so any condition added later must
            // come before this line.
            criteria += " order by DOCUMENT_YEAR,DOCUMENT_NO";


            string column = "to_char(a.IFRS_DATE,'" + DateFormats.DD_MM_YYYY + "') IFRS_DATE,a.POLICY_RENEWAL_REFERENCE_NO, a.CONVERT_TAG,  a.REVISED_TAG, a.OCCUPATIONAL_CLASS, a.COVER_TYPE,a.CONVERTED_POLICY_NO, a.DOCUMENT_DAYS,a.PERIOD_TYPE";
            column += ",  a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO";
            column += ", a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, p.CLIENT_DESC as PolicyHolder";
            column += ",a.POSTING_TAG";
            column += ",a.GDH_DOC_REFERENCE_NO, a.PPS_PARTY_CODE,GDH_SUM_INSURED," + DBSyntax.NVL + "(GDH_GROSS_PREMIUM,0) GDH_GROSS_PREMIUM,GDH_NET_PREMIUM, b.DESCRIPTION";
            column += ",to_char(GDH_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_ISSUE_DATE_DISPLAY";
            column += ",to_char(GDH_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_ISSUE_DATE";
            column += ",to_char(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE_DISPLAY";
            column += ",to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE";

            column += ",to_char(ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE";

            column += ",to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE_DISPLAY";
            column += ",to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE";
            column += ",a.REMARKS, a.MEMBER_ID_TYPE, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.CURRENCY_CODE, a.PAYMENT_MODE, a.PAYER_TYPE, a.RATE_BASED_ON, a.DATA_TYPE";
            column += ",a.MEMBER_ID_LABEL, a.WAKALA_FEE, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.POLICY_FEE, a.OVERRIDING_RATE, a.EXCHANGE_RATE";
            column += ",a.LOADING_RATE, a.SUB_DOCUMENT_NO, a.CREATED_BY, a.SPECIALDISCOUNT, a.SPECIALDISCOUNTAMOUNT, a.BASE_DOC_NO, a.MAX_AGE_LIMIT,a.CLASS_LOAD_BASIS,a.MASTER_REF_NO ";
            column += ",a.SUB_PRODUCT_CODE, a.STANDARD_TREATY ";
            column += ",to_char(NEXT_DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') NEXT_DUE_DATE";
            column += ",to_char(QUOTATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') QUOTATION_DATE";
            column += " ,to_char(a.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE";
            column += " , a.LAST_UPDATED_BY ,to_char(a.LAST_UPDATE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') LAST_UPDATE_DATE";
            // SORT_ID joins day, month and year as digits in that order, so it sorts by day before
            // month or year.
            column += ", to_char(a.CREATION_DATE,'dd')||to_char(a.CREATION_DATE,'mm')||to_char(a.CREATION_DATE,'yyyy') SORT_ID , a.CREATED_BY, a.BASE_DOC_NO, a.ALTERATION_TYPE";


            DBService service = new DBService();
            var response = service.PrepareAndGetData(refTable, criteria, column, null);

            return response;
        }

        /// <summary>
        /// newExpiryDate and newCommDate are declared outside the lambda, so the values read inside
        /// the body carry over to the model assignments that follow.
        /// </summary>
        public void RenewPolicy(PostingDataModel model)
        {
            string newExpiryDate = string.Empty;
            string newCommDate = string.Empty;

            TransactionHandler handler = new TransactionHandler();

            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(command =>
            {
                // Runs on the transaction's command, so this read belongs to the same transaction
                // as the updates below.
                DataTable dt = GetNewExpiryAndCommencementDate(model, command);
                if (dt.Rows.Count > 0)
                {
                    // When several rows match, the last row's dates win. When none match, both
                    // dates stay empty strings.
                    foreach (DataRow dr in dt.Rows)
                    {
                        newExpiryDate = dr["NEW_GDH_EXPIRY_DATE"].ToString();
                        newCommDate = dr["NEW_GDH_COMM_DATE"].ToString();
                    }
                }

                model.IsRenewalQuotation = true;
                model.NewExpiryDate = newExpiryDate;
                model.NewCommencementDate = newCommDate;

                // The returned header supplies the keys for the first update and the RefNo for the
                // second, so both updates must come after this call.
                DocumentHeaderModel refDocumentHeaderModel = DocHeaderUtility.CreateDocument(model, command);

                StringBuilder sql = new StringBuilder("update TK_DOC_HEADER_T set IS_RENEWAL_DOCUMENT='Y' ");
                // Flags the header described by the returned model as a renewal document. It
                // matches on organisation, application, issue count and master reference.
                sql.Append("where ORG_ID=").Append(refDocumentHeaderModel.OrgId).Append(" and APPLICATION_ID=").Append(refDocumentHeaderModel.AppId).Append(" and issue_count=").Append(refDocumentHeaderModel.IssueCount).Append(" and master_ref_no='").Append(EscapeSql(Convert.ToString(refDocumentHeaderModel.MasterRefNo))).Append("' ");
                DB.ExecuteDML(sql.ToString(), command);

                // Clears the builder so that the second statement starts empty and does not append
                // to the first.
                sql.Clear();

                sql.Append("update TK_DOC_HEADER_T set POLICY_RENEWAL_REFERENCE_NO='").Append(EscapeSql(Convert.ToString(refDocumentHeaderModel.RefNo))).Append("' ");
                // Targets the source policy through the keys on the incoming model and stores the
                // new document's RefNo on it as the renewal reference.
                sql.Append("where ORG_ID=").Append(model.ORG_ID).Append(" and APPLICATION_ID=").Append(model.APPLICATION_ID).Append(" and issue_count=").Append(model.IssueCount).Append(" and master_ref_no='").Append(EscapeSql(Convert.ToString(model.MASTER_REF_NO))).Append("' ");
                DB.ExecuteDML(sql.ToString(), command);
            });

            handler.ExecuteTransaction(body);
        }

         /// <summary>
         /// Selects the row whose GDH_DOC_REFERENCE_NO matches model.REF_NO with record_type 'O'.
         /// It shifts both dates forward by twelve months with ADD_MONTHS and formats them as
         /// DD-MON-YY. A null date falls back to the current date, so the result is one year from
         /// today.
         /// </summary>
         public DataTable GetNewExpiryAndCommencementDate(PostingDataModel model, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder("select TO_CHAR(ADD_MONTHS(" + DBSyntax.NVL + "(a.GDH_EXPIRY_DATE," + DBSyntax.GetSysdateSyntax() + "), 12), 'DD-MON-YY') as NEW_GDH_EXPIRY_DATE,  TO_CHAR(ADD_MONTHS(" + DBSyntax.NVL + "(a.GDH_COMM_DATE," + DBSyntax.GetSysdateSyntax() + "), 12), 'DD-MON-YY') as NEW_GDH_COMM_DATE from tk_doc_header_T a ");
            sql.Append(" where ORG_ID=:ORG_ID AND GDH_DOC_REFERENCE_NO=:GDH_DOC_REFERENCE_NO and record_type='O' ");

            List<OracleParameter> parameters = new List<OracleParameter>();

            // Parameters are bound by name to :ORG_ID and :GDH_DOC_REFERENCE_NO.
            parameters.Add(new OracleParameter("ORG_ID", model.ORG_ID));
            parameters.Add(new OracleParameter("GDH_DOC_REFERENCE_NO", model.REF_NO));
         

            return DB.ExecuteQuery(sql.ToString(), parameters.ToArray(),command);
        }

        private static string EscapeSql(string value)
        {
            // A null input returns null. C# string concatenation turns that null into an empty
            // string, so the caller gets an empty quoted literal.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
