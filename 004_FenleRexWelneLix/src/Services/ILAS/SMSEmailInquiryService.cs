/*
 * Lists queued SMS and email messages for inquiry and changes their hold or reject flags. The two
 * lookups build SELECTs from the filter model, run them through DB.ExecuteQuery, and then rewrite
 * each returned row in memory before returning the DataTable. That rewrite fills REF_NO_DISPLAY
 * and swaps other-language message text for a filled-in template. It then resolves every reference
 * to a document number through one batched GetRefNos query. Four update methods run a single
 * UPDATE for one or more message IDs through TransactionHandler, with strings passed through
 * EscapeSqlValue and IDs through ToNumericIdList before concatenation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using System.Globalization;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Models;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class SMSEmailInquiryService
    {
        /// <summary>
        /// Returns SMS messages that match the model's filters, with display fields filled in.
        /// Status "R" keeps messages not on hold and "H" keeps held ones. GroupCode "0",
        /// CategoryCode "0" and EventCode 0 each mean no filter on that column. The inner join to
        /// MESSAGE_STATUS_SETUP_T drops any message whose STATUS_ID has no setup row.
        /// </summary>
        public DataTable GetSMSLookUp(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder(@"SELECT ");
            query.Append(" a.MESSAGE_ID, a.MESSAGE_TEXT,a.MOBILE_NO,b.STATUS_DESCRIPTION,a.RETRY_COUNT,a.REASON,a.REJECT_TAG,");
            query.Append("a.CREATED_BY,a.CREATION_DATE,a.LAST_UPDATED_BY,a.LAST_UPDATE_DATE,a.REF_NO,a.HOLD_TAG");
            query.Append(",idht.DOC_REFERENCE_NO,a.OTHER_LANG_TAG,a.TEMPLATE_ID ");
            // EFFECTIVE_DATE falls back to CREATION_DATE when null and comes back as text in the
            // DD_MM_YYYY format.
            query.Append(" ,to_char(").Append(DBSyntax.NVL).Append("(a.EFFECTIVE_DATE,a.CREATION_DATE) ");
            query.Append(" ,'").Append(DateFormats.DD_MM_YYYY).Append("') EFFECTIVE_DATE ");
            // REF_NO_DISPLAY is selected as an empty placeholder so the row loop below has a
            // column to write into.
            query.Append(" ,EVENT.DESCRIPTION EVENT_DESCRIPTION, '' REF_NO_DISPLAY ");
            query.Append(" FROM SMS_MESSAGES_T a ");
            query.Append(" inner join  MESSAGE_STATUS_SETUP_T b  ON (a.STATUS_ID = b.STATUS_ID) ");
            query.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T idht ON (a.REF_NO = idht.DOC_REFERENCE_KEY)  ");
            query.Append(" LEFT JOIN IL_EVENT_SETUP_T EVENT ON a.EVENT_CODE = EVENT.EVENT_CODE AND a.GROUP_CODE = EVENT.GROUP_CODE AND a.CATEGORY_CODE = EVENT.CATEGORY_CODE WHERE ");
            if (model.Status == "R")
                query.Append(" a.HOLD_TAG = 'N' ");
            if (model.Status == "H")
                query.Append(" a.HOLD_TAG = 'Y' ");
            // Both bounds are compared against the truncated creation date, so whole days at each
            // end are included. FromDate and ToDate must be strings in the DD_MM_YYYY format, or
            // TO_DATE fails in the database.
            if (model.IsVoucherDateSelected)
                query.Append(" AND trunc(a.CREATION_DATE) between  TO_DATE('").Append(EscapeSqlValue(model.FromDate)).Append("', '").Append(DateFormats.DD_MM_YYYY).Append("') and TO_DATE('").Append(EscapeSqlValue(model.ToDate)).Append("', '").Append(DateFormats.DD_MM_YYYY).Append("')  ");
            if(model.GroupCode != "0")
                query.Append(" and a.GROUP_CODE = '").Append(EscapeSqlValue(model.GroupCode)).Append("' ");
            // EventCode is a number compared with 0, so it is appended bare, without quotes or
            // escaping.
            if (model.EventCode != 0)
                query.Append(" and a.EVENT_CODE = ").Append(model.EventCode).Append(" ");
            if (model.CategoryCode != "0")
                query.Append(" and a.CATEGORY_CODE = '").Append(EscapeSqlValue(model.CategoryCode)).Append("' ");
            query.Append(" order by a.MESSAGE_ID DESC");

            DataTable dt = DB.ExecuteQuery(query.ToString());
            // Templates for the org are fetched once, before the row loop, and then searched for
            // each tagged row.
            List<EmailMessageDataModel> messages = ZealMessageUtility.GetUrduMessages(model.OrgId.ToString());
            List<String> refNos = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                // A REF_NO holding both a comma and a dash is cut at its first dash; for example
                // "K1,K2-9" displays as "K1,K2". Any other REF_NO, including an empty one, is
                // copied unchanged.
                if (!String.IsNullOrEmpty(row["REF_NO"].ToString()) && row["REF_NO"].ToString().Contains(",") && row["REF_NO"].ToString().Contains("-"))
                    row["REF_NO_DISPLAY"] = row["REF_NO"].ToString().Split('-')[0];
                else
                    row["REF_NO_DISPLAY"] = row["REF_NO"].ToString();
                // Every display value, including empty and repeated ones, is collected for the
                // single GetRefNos call after the loop.
                refNos.Add(row["REF_NO_DISPLAY"].ToString());
                if (row["OTHER_LANG_TAG"].ToString() == "Y")
                {
                    foreach (EmailMessageDataModel ms in messages)
                    {
                        // TEMPLATE_ID must parse as an Int32, or Convert.ToInt32 throws for this
                        // row. A row whose ID matches no template keeps its stored text.
                        if (ms.TEMPLATE_ID == Convert.ToInt32(row["TEMPLATE_ID"].ToString()))
                        {
                            // For tagged rows, MESSAGE_TEXT holds a JSON object mapping
                            // placeholder to value, and each key is replaced in the template body.
                            // For example, body "Paid {AMT}" with {"{AMT}":"500"} becomes "Paid
                            // 500".
                            Dictionary<string, string> detail =
                            JsonConvert.DeserializeObject<Dictionary<string, string>>(row["MESSAGE_TEXT"].ToString());
                            String body = ms.BODY;
                            foreach (var d in detail)
                            {
                                body = body.Replace(d.Key, d.Value);
                            }
                            row["MESSAGE_TEXT"] = body;
                        }
                    }
                }
            }
            // Resolves all display references in one batch: a value found in the map, as either a
            // document key or a document number, becomes that document number, and unmatched
            // values stay as they are. The Count check also keeps GetRefNos from building a query
            // whose condition is empty.
            if (refNos.Count > 0)
            {
                Dictionary<String, String> refMap = GetRefNos(refNos);
                foreach (DataRow row in dt.Rows)
                {
                    if (refMap.ContainsKey(row["REF_NO_DISPLAY"].ToString()))
                        row["REF_NO_DISPLAY"] = refMap[row["REF_NO_DISPLAY"].ToString()];
                }
            }
            return dt;
        }

        /// <summary>
        /// Maps document references to their DOC_REFERENCE_NO, accepting either keys or numbers as
        /// input. Input is split into chunks of at most 999 values because Oracle rejects IN lists
        /// of more than 1000 expressions; for example, 2500 values give chunks of 999, 999 and 502.
        /// An empty input leaves nothing inside the WHERE parentheses, so callers pass at least one
        /// value.
        /// </summary>
        public Dictionary<string, string> GetRefNos(List<string> RefNos)
        {
            List<string> refs = new List<string>();
            List<List<string>> list = new List<List<string>>();
            int j = 0;
            for (int i = 0; i < RefNos.Count; i++)
            {
                // The counter is checked before each add, so a full chunk is stored only when the
                // 1000th value arrives. The last partial chunk is stored after the loop.
                if (j == 999)
                {
                    j = 0;
                    list.Add(refs);
                    refs = new List<string>();
                }
                refs.Add(RefNos[i]);
                j++;
            }
            if (refs.Count > 0)
            {
                j = 0;
                list.Add(refs);
                refs = new List<string>();
            }

            Dictionary<String, String> refMap = new Dictionary<string, string>();

            StringBuilder query = new StringBuilder("select DOC_REFERENCE_NO,DOC_REFERENCE_KEY from IL_DOC_HEADER_T where ");
            query.Append(" (");
            j = 0;
            foreach(List<string> l in list)
            {
                // The first chunk opens the condition and later chunks are joined with OR. Every
                // chunk is then searched again against DOC_REFERENCE_NO, so a row matches when any
                // input equals either its key or its number.
                if (j == 0)
                    query.Append(" ( DOC_REFERENCE_KEY in ('").Append(string.Join("','", l.Select(r => EscapeSqlValue(r)))).Append("')) ");
                else
                    query.Append(" or ( DOC_REFERENCE_KEY in ('").Append(string.Join("','", l.Select(r => EscapeSqlValue(r)))).Append("')) ");
                j++;
            }
            foreach (List<string> l in list)
            {
                query.Append(" or ( DOC_REFERENCE_NO in ('").Append(string.Join("','", l.Select(r => EscapeSqlValue(r)))).Append("')) ");
            }
            query.Append(" )");
            DataTable dt = DB.ExecuteQuery(query.ToString());
            foreach (DataRow row in dt.Rows)
            {
                // Column 0 is DOC_REFERENCE_NO and column 1 is DOC_REFERENCE_KEY. The number maps
                // to itself and the key maps to the number. When a string appears more than once,
                // the first row read keeps its mapping.
                String key = row[0].ToString();
                String value = row[1].ToString();
                if (!refMap.ContainsKey(key))
                    refMap.Add(key, key);
                if (!refMap.ContainsKey(value))
                    refMap.Add(value, key);
            }
            return refMap;
        }

        /// <summary>
        /// Follows the same flow as GetSMSLookUp over EMAIL_MESSAGES_T. Besides the shared columns,
        /// it returns sender, recipients, subject and attachment path.
        /// </summary>
        public DataTable GetEmailLookUp(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder(@"SELECT ");
            query.Append("MESSAGE_ID,MESSAGE_TEXT,a.STATUS_ID,RETRY_COUNT,REASON,SUBJECT,FROMEMAIL,TOEMAIL,BCCEMAIL,a.REJECT_TAG,a.HOLD_TAG");
            query.Append(",EMAIL_TYPE_ID,EMAIL_CC,EMAIL_BCC,a.CREATED_BY,a.CREATION_DATE,a.LAST_UPDATED_BY,a.LAST_UPDATE_DATE,a.REF_NO ");
            query.Append(" ,to_char(").Append(DBSyntax.NVL).Append("(a.EFFECTIVE_DATE,a.CREATION_DATE)");
            query.Append(",'").Append(DateFormats.DD_MM_YYYY).Append("') EFFECTIVE_DATE, a.ATTACHMENT_PATH ");
            query.Append(" ,b.DOC_REFERENCE_NO,EVENT.DESCRIPTION EVENT_DESCRIPTION, '' REF_NO_DISPLAY,a.OTHER_LANG_TAG,a.TEMPLATE_ID ");
            query.Append(" ,st.STATUS_DESCRIPTION ");
            query.Append(" FROM EMAIL_MESSAGES_T a ");
            query.Append(" inner join  MESSAGE_STATUS_SETUP_T st  ON (a.STATUS_ID = st.STATUS_ID) ");
            query.Append(" left outer join IL_DOC_HEADER_T b on (a.REF_NO = b.DOC_REFERENCE_KEY) ");
            query.Append(" LEFT JOIN IL_EVENT_SETUP_T EVENT ON a.EVENT_CODE = EVENT.EVENT_CODE AND a.GROUP_CODE = EVENT.GROUP_CODE AND a.CATEGORY_CODE = EVENT.CATEGORY_CODE ");
            // A null RPT_GENERATED_TAG counts as 'Y', so only rows tagged with some other value
            // are excluded. This condition always opens the WHERE clause, so each optional filter
            // below starts with AND.
            query.Append(" WHERE ").Append(DBSyntax.NVL).Append("(RPT_GENERATED_TAG,'Y')='Y' ");
            
            if (model.Status == "R")
                query.Append(" and a.HOLD_TAG = 'N' ");
            if (model.Status == "H")
                query.Append(" and a.HOLD_TAG = 'Y' ");
            if (model.IsVoucherDateSelected)
                query.Append(" AND trunc(a.CREATION_DATE) between TO_DATE('").Append(EscapeSqlValue(model.FromDate)).Append("', '").Append(DateFormats.DD_MM_YYYY).Append("') and TO_DATE('").Append(EscapeSqlValue(model.ToDate)).Append("', '").Append(DateFormats.DD_MM_YYYY).Append("')  ");
            if (model.GroupCode != "0")
                query.Append(" and a.GROUP_CODE = '").Append(EscapeSqlValue(model.GroupCode)).Append("' ");
            if (model.EventCode != 0)
                query.Append(" and a.EVENT_CODE = ").Append(model.EventCode).Append(" ");
            if (model.CategoryCode != "0")
                query.Append(" and a.CATEGORY_CODE = '").Append(EscapeSqlValue(model.CategoryCode)).Append("' ");
            query.Append(" order by MESSAGE_ID DESC");

            DataTable dt = DB.ExecuteQuery(query.ToString());
            List<EmailMessageDataModel> messages = ZealMessageUtility.GetUrduMessages(model.OrgId.ToString());
            List<String> refNos = new List<string>();
            // REF_NO trimming, template substitution and reference resolution work exactly as in
            // GetSMSLookUp.
            foreach (DataRow row in dt.Rows)
            {
                if (!String.IsNullOrEmpty(row["REF_NO"].ToString()) && row["REF_NO"].ToString().Contains(",") && row["REF_NO"].ToString().Contains("-"))
                    row["REF_NO_DISPLAY"] = row["REF_NO"].ToString().Split('-')[0];
                else
                    row["REF_NO_DISPLAY"] = row["REF_NO"].ToString();
                refNos.Add(row["REF_NO_DISPLAY"].ToString());
                if(row["OTHER_LANG_TAG"].ToString() == "Y")
                {
                    foreach(EmailMessageDataModel ms in messages)
                    {
                        if(ms.TEMPLATE_ID == Convert.ToInt32(row["TEMPLATE_ID"].ToString()))
                        {
                            Dictionary<string, string> detail =
                            JsonConvert.DeserializeObject<Dictionary<string, string>>(row["MESSAGE_TEXT"].ToString());
                            String body = ms.BODY;
                            foreach (var d in detail)
                            {
                                body = body.Replace(d.Key, d.Value);
                            }
                            row["MESSAGE_TEXT"] = body;
                        }
                    }
                }
            }
            if (refNos.Count > 0)
            {
                Dictionary<String, String> refMap = GetRefNos(refNos);
                foreach (DataRow row in dt.Rows)
                {
                    if (refMap.ContainsKey(row["REF_NO_DISPLAY"].ToString()))
                        row["REF_NO_DISPLAY"] = refMap[row["REF_NO_DISPLAY"].ToString()];
                }
            }
            return dt;
        }

        /// <summary>
        /// Takes SMS messages off hold by clearing HOLD_TAG and stamping the current user and the
        /// database sysdate. The UPDATE runs on the OracleCommand that
        /// TransactionHandler.ExecuteTransaction passes into the delegate.
        /// </summary>
        public void ReleaseMessage(SMSEmailInquiryModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();

            var tedBody = new TransactionHandler.TransactionBody(delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                StringBuilder query = new StringBuilder("update SMS_MESSAGES_T SET ");
                query.Append(" HOLD_TAG='N' ,LAST_UPDATED_BY='").Append(EscapeSqlValue(BelvaVia.Utils.UserGlobals.GetUserName())).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                // MESSAGE_ID may be a single ID, a comma-separated string or a collection.
                // ToNumericIdList turns it into a numeric IN list such as "12,7".
                query.Append(" where MESSAGE_ID IN (").Append(ToNumericIdList(record.MESSAGE_ID)).Append(")");
                DB.ExecuteDML(query.ToString(), command);
            });
            transactionHandler.ExecuteTransaction(tedBody);
        }

        /// <summary>
        /// Does the same as ReleaseMessage, for EMAIL_MESSAGES_T.
        /// </summary>
        public void ReleaseEmail(SMSEmailInquiryModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();

            var tedBody = new TransactionHandler.TransactionBody(delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                StringBuilder query = new StringBuilder("update EMAIL_MESSAGES_T SET ");
                query.Append(" HOLD_TAG='N' ,LAST_UPDATED_BY='").Append(EscapeSqlValue(BelvaVia.Utils.UserGlobals.GetUserName())).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                query.Append(" where MESSAGE_ID IN (").Append(ToNumericIdList(record.MESSAGE_ID)).Append(")");
                DB.ExecuteDML(query.ToString(), command);
            });
            transactionHandler.ExecuteTransaction(tedBody);
        }

        /// <summary>
        /// Marks SMS messages rejected, writing the user to both LAST_UPDATED_BY and Rejected_by
        /// and sysdate to both the update date and the reject date. HOLD_TAG is left unchanged.
        /// </summary>
        public void RejectMessage(SMSEmailInquiryModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();

            var tedBody = new TransactionHandler.TransactionBody(delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                StringBuilder query = new StringBuilder("update SMS_MESSAGES_T SET ");
                query.Append(" REJECT_TAG='Y' ,LAST_UPDATED_BY='").Append(EscapeSqlValue(BelvaVia.Utils.UserGlobals.GetUserName())).Append("',Rejected_by='").Append(EscapeSqlValue(BelvaVia.Utils.UserGlobals.GetUserName())).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(", Reject_Date=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                query.Append(" where MESSAGE_ID IN (").Append(ToNumericIdList(record.MESSAGE_ID)).Append(")");
                DB.ExecuteDML(query.ToString(), command);
            });
            transactionHandler.ExecuteTransaction(tedBody);
        }

        /// <summary>
        /// Does the same as RejectMessage, for EMAIL_MESSAGES_T.
        /// </summary>
        public void RejectEmail(SMSEmailInquiryModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();

            var tedBody = new TransactionHandler.TransactionBody(delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                StringBuilder query = new StringBuilder("update EMAIL_MESSAGES_T SET ");
                query.Append(" REJECT_TAG='Y' ,LAST_UPDATED_BY='").Append(EscapeSqlValue(BelvaVia.Utils.UserGlobals.GetUserName())).Append("',Rejected_by='").Append(EscapeSqlValue(BelvaVia.Utils.UserGlobals.GetUserName())).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(", Reject_Date=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                query.Append(" where MESSAGE_ID IN (").Append(ToNumericIdList(record.MESSAGE_ID)).Append(")");
                DB.ExecuteDML(query.ToString(), command);
            });
            transactionHandler.ExecuteTransaction(tedBody);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// it's becomes it''s. Null returns null, which StringBuilder.Append adds as nothing.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// A string is checked before IEnumerable because a string is itself enumerable and would
        /// otherwise be taken apart character by character. Each item is trimmed, parsed as a
        /// decimal with invariant culture and written back, so " 12, 7" becomes "12,7". An empty or
        /// non-numeric item makes Convert.ToDecimal throw a FormatException.
        /// </summary>
        private static string ToNumericIdList(object ids)
        {
            IEnumerable<object> items = ids is string text
                ? text.Split(',')
                : ids is System.Collections.IEnumerable list ? list.Cast<object>() : new object[] { ids };
            return string.Join(",", items.Select(id => Convert.ToDecimal(id.ToString().Trim(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
        }
    }
}
