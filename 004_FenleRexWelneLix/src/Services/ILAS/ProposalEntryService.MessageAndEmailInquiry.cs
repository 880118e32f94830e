/*
 * Read and refresh helpers for a document's screens. The commission refresh runs in a
 * TransactionHandler transaction and rebuilds agent commission rows for the policy years still to
 * come. Other helpers read top-up and advance amounts, either from the document header or from a
 * settlement minus its advice amount, and list posted first-issue policies. The message and email
 * inquiries gather reference keys for a document; for a policy this also includes its proposal and
 * all endorsements. They return the stored SMS or email rows, rebuilding other-language message
 * text by filling template placeholders from the JSON stored in MESSAGE_TEXT.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService
    {
        /// <summary>
        /// Commission rows for years up to the current policy year are kept. Rows with POLICY_TERM
        /// beyond it are deleted and re-inserted from the product setup, filtered the same way. For
        /// example, with current policy year 3, years 1–3 stay and years 4 onward are replaced. The
        /// hierarchy and commission views are then read back inside the same transaction.
        /// </summary>
        public DocCommissionViewDataModel RefreshDocCommissionsTillPolicyYear(DocumentHeaderModelILAS model)
        {
            DocCommissionViewDataModel Commissions = new DocCommissionViewDataModel();
            TransactionHandler Handler = new TransactionHandler();
            TransactionHandler.TransactionBody Body = (OracleCommand command) =>
            {
                // The document is always reloaded as record type "O", whatever record type the
                // passed model has.
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, command);
                int CurrentPolicyYear = new DocAllocationService().GetCurrentPolicyYear(model, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);
                StringBuilder Qry = new StringBuilder(@"delete from IL_DOC_AGENT_T ");
                Qry.Append(DB.GetWhereFromParam(model.GetWhereParams));
                Qry.Append(" and POLICY_TERM > ").Append(CurrentPolicyYear);
                DB.ExecuteDML(Qry.ToString(), model.GetWhereParams, command);
                // The filter must match the delete above. Otherwise kept years would be inserted
                // twice, or deleted years would not come back.
                List<DocCommissionDataModel> AllCommissions = GetCommissionsFromProduct(model, command).Where(c => c.POLICY_TERM > CurrentPolicyYear).ToList();
                InsertCommissions(model, AllCommissions, command);
                Commissions = new DocCommissionViewDataModel { Hierarchy = GetSavedHierarchy(model, command), DocCommissions = GetSavedCommissions(model, command), ProductCommissions = GetSavedCommissionsFromProduct(model, command) };
            };
            // Commissions is assigned inside the transaction body, so the method returns whatever
            // the body set after ExecuteTransaction returns.
            Handler.ExecuteTransaction(Body);
            return Commissions;
        }

        /// <summary>
        /// Returns "-" when no row matches. Otherwise it returns the top-up of the first-issue,
        /// unendorsed header whose MASTER_REF_NO equals the model's RefNo. Single quotes in RefNo
        /// are doubled before being written into the filter.
        /// </summary>
        public string GetSuspenseTopupAmount(DocumentHeaderModelILAS model)
        {
            string TopUpAmount = "-";
            String SelectedFields = "a.TOPUP_AMOUNT";
            var FromClause = $" IL_DOC_HEADER_T a";
            var WhereClause = $" WHERE a.MASTER_REF_NO='{model.RefNo?.Replace("'", "''")}' and ISSUE_COUNT=1 and ENDORSEMENT_NO=0 ";
            DataTable dt = new DBService().PrepareAndGetData(FromClause, WhereClause, SelectedFields);
            if (dt.Rows.Count > 0)
            {
                TopUpAmount = dt.Rows[0][0].ToString();
            }
            return TopUpAmount;
        }

        /// <summary>
        /// For "ProposalEntry", the key is first rebuilt with record type "O" and endorsement "0".
        /// If that document is a policy, its proposal's key and every endorsement key of the same
        /// document are added. Any other reference type uses model.RefNo alone.
        /// </summary>
        public DataTable GetMessageInquiry(CommonParamsDataModel model, string ReferenceType)
        {
            DataTable dt = new DataTable();
            List<string> RefNos = new List<string>();

            if (ReferenceType == "ProposalEntry")
            {
                DocumentHeaderModelILAS DocObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.RefNo);
                DocObj.RecordType = "O";
                DocObj.EndorsementNo = "0";
                RefNos.Add(DocObj.ReferenceKey);
                DocObj = DocHeaderUtilityILAS.GetDocObj(DocObj.ReferenceKey, DocObj.RecordType, DocObj.DocType);
                // After the reload, EndorsementNo reflects the stored document; the proposal and
                // endorsements are gathered only when it is still the base policy.
                if (DocObj.IsPolicy && DocObj.EndorsementNo == "0")
                {
                    //Add Proposal also for messages
                    DocumentHeaderModelILAS ProposalModel = DocObj.GetProposal();
                    RefNos.Add(ProposalModel.ReferenceKey);

                    // The where-params without endorsement select all versions of the document,
                    // and ENDORSEMENT_NO > 0 keeps only the endorsements.
                    StringBuilder Qry = new StringBuilder(@"select DOC_REFERENCE_KEY from IL_DOC_HEADER_T ");
                    Qry.Append(DB.GetWhereFromParam(DocObj.GetWhereParamsWihoutEndorsement));
                    Qry.Append(" and ENDORSEMENT_NO > 0 ");
                    dt = DB.ExecuteQuery(Qry.ToString(), DocObj.GetWhereParamsWihoutEndorsement);
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            RefNos.Add(dr["DOC_REFERENCE_KEY"].ToString());
                        }
                    }
                }
            }
            else
            {
                RefNos.Add(model.RefNo);
            }

            StringBuilder Sql = new StringBuilder("SELECT ");
            Sql.Append(" a.MESSAGE_ID, a.MESSAGE_TEXT,a.MOBILE_NO,b.STATUS_DESCRIPTION,a.RETRY_COUNT,a.REASON,");
            Sql.Append("a.CREATED_BY,a.CREATION_DATE,a.LAST_UPDATED_BY,a.LAST_UPDATE_DATE,a.REF_NO,a.HOLD_TAG, a.OTHER_LANG_TAG, a.TEMPLATE_ID ");
            Sql.Append(" FROM SMS_MESSAGES_T a ");
            Sql.Append("Left join  MESSAGE_STATUS_SETUP_T b  ON (a.STATUS_ID = b.STATUS_ID) ");
            // A message matches when its REF_NO equals one of the collected keys or contains
            // model.RefNo anywhere. Results are newest first. The left join keeps messages whose
            // status has no setup row.
            Sql.Append("WHERE ((a.REF_NO in ('");
            Sql.Append(string.Join("','", RefNos.Select(r => r?.Replace("'", "''"))));
            Sql.Append("')) or (a.REF_NO like '%").Append(model.RefNo?.Replace("'", "''")).Append("%')) ORDER BY a.MESSAGE_ID DESC ");
            dt = DB.ExecuteQuery(Sql.ToString());


            // For rows tagged OTHER_LANG_TAG 'Y', MESSAGE_TEXT is read as a JSON object of
            // placeholder to value. Each key is replaced in the matching template's BODY, and the
            // result overwrites MESSAGE_TEXT. For example, {"[AMT]":"500"} turns "Paid [AMT]" into
            // "Paid 500". If several templates share the id, the last one wins.
            var MessageTemplates = ZealMessageUtility.GetUrduMessages(model.OrgId.ToString() ?? "");
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["OTHER_LANG_TAG"].ToString() == "Y")
                {
                    foreach (var template in MessageTemplates)
                    {
                        // TEMPLATE_ID is converted once per template compared, so a tagged row
                        // with an empty or non-numeric id throws.
                        if (template.TEMPLATE_ID == Convert.ToInt32(dr["TEMPLATE_ID"].ToString()))
                        {

                            var jsn = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(dr["MESSAGE_TEXT"].ToString());
                            var body = template.BODY;

                            foreach (var k in jsn)
                            {
                                body = body.Replace(k.Key, k.Value);
                            }
                            dr["MESSAGE_TEXT"] = body;

                        }
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Collects reference keys the same way as GetMessageInquiry and rebuilds other-language
        /// text the same way. The differences are that it reads EMAIL_MESSAGES_T, uses an inner
        /// status join that drops emails with no status setup row, and keeps only rows whose
        /// RPT_GENERATED_TAG is null or 'Y'.
        /// </summary>
        public DataTable GetEmailInquiry(CommonParamsDataModel model, string ReferenceType)
        {
            DataTable dt = new DataTable();
            List<string> RefNos = new List<string>();

            if (ReferenceType == "ProposalEntry")
            {
                DocumentHeaderModelILAS DocObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.RefNo);
                DocObj.RecordType = "O";
                DocObj.EndorsementNo = "0";
                RefNos.Add(DocObj.ReferenceKey);
                DocObj = DocHeaderUtilityILAS.GetDocObj(DocObj.ReferenceKey, DocObj.RecordType, DocObj.DocType);
                if (DocObj.IsPolicy && DocObj.EndorsementNo == "0")
                {
                    //Add Proposal also for messages
                    DocumentHeaderModelILAS ProposalModel = DocObj.GetProposal();
                    RefNos.Add(ProposalModel.ReferenceKey);

                    StringBuilder Qry = new StringBuilder(@"select DOC_REFERENCE_KEY from IL_DOC_HEADER_T ");
                    Qry.Append(DB.GetWhereFromParam(DocObj.GetWhereParamsWihoutEndorsement));
                    Qry.Append(" and ENDORSEMENT_NO > 0 ");
                    dt = DB.ExecuteQuery(Qry.ToString(), DocObj.GetWhereParamsWihoutEndorsement);
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            RefNos.Add(dr["DOC_REFERENCE_KEY"].ToString());
                        }
                    }
                }
            }
            else
            {
                RefNos.Add(model.RefNo);
            }

            StringBuilder Sql = new StringBuilder("SELECT ");
            Sql.Append(" a.MESSAGE_ID,a.MESSAGE_TEXT,a.STATUS_ID,a.RETRY_COUNT,a.REASON,a.SUBJECT,a.FROMEMAIL,a.TOEMAIL,a.BCCEMAIL");
            Sql.Append(",a.EMAIL_TYPE_ID,a.EMAIL_CC,a.EMAIL_BCC,a.CREATED_BY,a.CREATION_DATE,a.LAST_UPDATED_BY,a.LAST_UPDATE_DATE ");
            Sql.Append(" ,a.HOLD_TAG,a.OTHER_LANG_TAG,b.STATUS_DESCRIPTION,a.ATTACHMENT_PATH,a.TEMPLATE_ID ");
            Sql.Append(" FROM EMAIL_MESSAGES_T a ");
            Sql.Append(" inner join  MESSAGE_STATUS_SETUP_T b  ON (a.STATUS_ID = b.STATUS_ID) ");
            Sql.Append("WHERE ((a.REF_NO in ('");
            Sql.Append(string.Join("','", RefNos.Select(r => r?.Replace("'", "''"))));
            Sql.Append("')) or (a.REF_NO like '%").Append(model.RefNo?.Replace("'", "''")).Append("%')) and ").Append(DBSyntax.NVL).Append("(a.RPT_GENERATED_TAG,'Y')='Y' ORDER BY a.MESSAGE_ID DESC");
            dt = DB.ExecuteQuery(Sql.ToString());

            var MessageTemplates = ZealMessageUtility.GetUrduMessages(model.OrgId.ToString() ?? "");
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["OTHER_LANG_TAG"].ToString() == "Y")
                {
                    foreach (var template in MessageTemplates)
                    {
                        if (template.TEMPLATE_ID == Convert.ToInt32(dr["TEMPLATE_ID"].ToString()))
                        {

                            var jsn = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(dr["MESSAGE_TEXT"].ToString());
                            var body = template.BODY;

                            foreach (var k in jsn)
                            {
                                body = body.Replace(k.Key, k.Value);
                            }
                            dr["MESSAGE_TEXT"] = body;

                        }
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Lists posted, uncancelled, unrevised first-issue policies (document type 'P',
        /// endorsement 0) of the org and branch for the application id held in the ILAS_APP_ID
        /// reserve word. Status, decision, client and alteration-type lookups are outer joins, so a
        /// missing setup row never hides a policy. The sub-product join is inner, through the WHERE
        /// clause. Rows are ordered by year and document number.
        /// </summary>
        public DataTable GetPostedPoliciesIL(Models.DTO.BaseDTO model)
        {
            var ILAppId = CacheManager.GetReserveWord("ILAS_APP_ID");
            StringBuilder myTableName = new StringBuilder("IL_DOC_HEADER_T a  ");
            myTableName.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE) ");
            myTableName.Append(" left outer join IL_DECISION_SETUP_T d on (a.ORG_ID = d.ORG_ID and a.UNDWT_DECISION = d.DECISION_CODE) ");
            myTableName.Append(" left outer join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            //Alteration Type
            myTableName.Append(" left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID  AND t.application_id = a.application_id and t.ALTERATION_TYPE=a.ALTERATION_TYPE) ");
            myTableName.Append(" , GLAS_SUB_PRODUCT_SETUP_T b");



            StringBuilder wc = new System.Text.StringBuilder("where  a.ORG_ID=b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and  a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.ORG_ID =").Append(model.OrgId);
            wc.Append("  and a.BRANCH_ID=").Append(model.BranchId).Append(" AND a.ISSUE_COUNT=1 and a.ENDORSEMENT_NO =0 and a.MASTER_REF_NO is not null and a.DOC_REFERENCE_KEY is not null  ");
            wc.Append("  AND a.DOCUMENT_TYPE = 'P' AND a.POSTING_TAG = 'Y'  and ").Append(DBSyntax.NVL).Append("(a.CANCEL_TAG,'N')='N' and a.APPLICATION_ID='").Append(ILAppId).Append("' and a.RECORD_TYPE= 'O' AND (").Append(DBSyntax.NVL).Append("(REVISED_TAG, 'N') <> 'Y') ");
            wc.Append(" order by a.DOCUMENT_YEAR,a.DOCUMENT_NO");
            StringBuilder colName = new StringBuilder("a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.REVISED_TAG,a.REJECTED_TAG");
            colName.Append(", a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.BASE_DOC_NO,a.BASE_DOC_NO_KEY");
            colName.Append(",a.POSTING_TAG, a.CLIENT_CODE, a.CNIC_NO, a.APPLICATION_ID, ").Append(DBSyntax.NVL).Append("(a.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG");
            colName.Append(",a.DOC_REFERENCE_NO, b.DESCRIPTION");
            colName.Append(",a.REMARKS, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.CURRENCY_CODE, a.PAYMENT_MODE");
            colName.Append(", a.WAKALA_FEE, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.POLICY_FEE, a.OVERRIDING_RATE, a.EXCHANGE_RATE");
            colName.Append(",a.LOADING_RATE, a.SUB_DOCUMENT_NO, a.ISSUE_COUNT, a.CREATED_BY ");

            colName.Append(",a.SUB_PRODUCT_CODE, a.STANDARD_TREATY ");

            colName.Append(",to_char(NEXT_DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') NEXT_DUE_DATE");
            colName.Append(",to_char(QUOTATION_DATE,'" + DateFormats.DD_MM_YYYY + "') QUOTATION_DATE");
            colName.Append(",to_char(a.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "') CREATION_DATE");
            colName.Append(",to_char(a.DOB1,'" + DateFormats.DD_MM_YYYY + "') DOB1");
            colName.Append(",to_char(a.DOB2,'" + DateFormats.DD_MM_YYYY + "') DOB2");
            colName.Append(",to_char(a.ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') ISSUE_DATE");
            colName.Append(",to_char(a.ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') ISSUE_DATE_DISPLAY");
            colName.Append(",to_char(a.COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') COMM_DATE");
            colName.Append(",to_char(a.COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') COMM_DATE_DISPLAY");
            colName.Append(",to_char(a.PROPOSAL_DATE,'" + DateFormats.DD_MM_YYYY + "') PROPOSAL_DATE");
            colName.Append(",to_char(a.DOC_DISPATCH_DATE,'" + DateFormats.DD_MM_YYYY + "') DOC_DISPATCH_DATE");
            colName.Append(",to_char(a.DOC_RECEIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') DOC_RECEIVE_DATE");
            colName.Append(",to_char(a.RECEIVE_ACK_DATE,'" + DateFormats.DD_MM_YYYY + "') RECEIVE_ACK_DATE");
            colName.Append(",to_char(a.CANCELLATION_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCELLATION_DATE");
            colName.Append(",to_char(a.CANCEL_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCEL_DATE");
            colName.Append(",to_char(a.ALTERATION_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_ISSUE_DATE");
            colName.Append(",to_char(a.ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE");
            // SORT_ID is the creation date as a ddmmyyyy string.
            colName.Append(", to_char(a.CREATION_DATE,'dd')||to_char(a.CREATION_DATE,'mm')||to_char(a.CREATION_DATE,'yyyy') SORT_ID");

            colName.Append(",a.SECOND_LIFE,a.NAME1, a.NAME2, a.AGE1, a.AGE2, a.GENDER1, a.GENDER2, a.POLICY_TERM, a.SUM_COVERED, a.SUM_COVERED_INDEX");
            colName.Append(", a.CONTRIBUTION_INDEX, a.BASIC_CONTRIBUTION, a.GROSS_CONTRIBUTION, a.NET_CONTRIBUTION, a.MASTER_REF_NO MASTER_REF_NO ");
            colName.Append(",a.COVER_MULTIPLE, a.CONT_MARGIN, a.LAST_AGE_INDEX, a.EXPECTED_CLAIM, a.INVESTMENT_INCOME,A.BID_OFFER, a.BASIC_CONTRIBUTION_MODAL");
            colName.Append(", a.SUM_COVERED_MODAL, a.UNDWT_STATUS, c.STATUS_DESC, d.DECISION_DESC, a.CONVERT_TAG, a.CONVERTED_POLICY_NO, a.SUBMIT_TAG");
            colName.Append(", a.UNDWT_DECISION,a.RISK_PROFILE, a.CONTRIBUTION_TYPE, a.RISK_PROFILE_COMMENTS, a.CUSTOMER_PROFILE_COMMENTS, a.ADVANCE_AMOUNT, a.PAYMENT_TERM ");
            colName.Append(", f.CLIENT_DESC, f.CLIENT_TYPE, a.ILLUSTRATION_REF_NO,a.ILLUSTRATION_REF_NO_KEY,a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID,a.TOPUP_AMOUNT,a.TOTAL_CONTRIBUTION_MODAL ");
            //Alteration
            colName.Append(", a.ALTERATION_TYPE,t.DESCRIPTION alteration, a.CANCELLATION_TYPE, a.CHARGEABLE_FROM, a.CHARGEABLE_AMOUNT,a.CANCEL_TAG, a.CANCEL_BY, a.POLICY_POSTED,a.CONSIGNMENT_NO,a.CANCELLATION_REMARKS ");


            var whereQry = new StringBuilder("select ").Append(colName).Append(" from ").Append(myTableName).Append(" ").Append(wc).ToString();

            return DB.ExecuteQuery(whereQry);
        }

        /// <summary>
        /// "UW" and any unrecognised source both read advance and top-up from the document header.
        /// "SET" reads both from the settlement as net settlement amount minus the absolute
        /// adjusted advice amount. For example, net 10000 with adjusted -2500 gives 7500 in both
        /// columns.
        /// </summary>
        public DataTable GetDocumentTopupAndAdvanceAmount(CommonParamsDataModel model)
        {
            bool DocMoneyTransferSource = model.MoneyTransferSource == "UW";
            bool PmdMoneyTransferSource = model.MoneyTransferSource == "SET";

            string FromClause = "IL_DOC_HEADER_T ";
            string WhereClause = $" where ORG_ID='{model.OrgId.ToString()}' and DOC_REFERENCE_KEY='{model.RefNo?.Replace("'", "''")}' ";
            var SelectedFields = "advance_amount, topup_amount";


            if (DocMoneyTransferSource)
            {
                FromClause = "IL_DOC_HEADER_T ";
                WhereClause = $" where ORG_ID='{model.OrgId.ToString()}' and DOC_REFERENCE_KEY='{model.RefNo?.Replace("'", "''")}' ";
                SelectedFields = "advance_amount, topup_amount";
            }
            else if (PmdMoneyTransferSource)
            {
                string SettNo = $"{model.SETT_NO}".Replace("'", "''");
                StringBuilder AdviceAmountQuery = new StringBuilder("");
                // The advice row is found by joining branch, type, fiscal year and number with '-'
                // and comparing the result to the settlement's ADVICE_KEY. With no row, the advice
                // amount stays 0 and the full net amount is returned.
                AdviceAmountQuery = new StringBuilder(" select abs(").Append(DBSyntax.NVL).Append("(adjusted_amount, 0)) balance_amount from gl_advice_sub_ledger_t ");
                AdviceAmountQuery.Append("where ORG_ID=").Append(model.OrgId).Append("  ");
                AdviceAmountQuery.Append("and branch_id|| '-' || advice_type || '-' || fiscal_year || '-' || advice_no= ( ");
                AdviceAmountQuery.Append(" select ADVICE_KEY from IL_DOC_SETTLEMENT_HD_T where ORG_ID=").Append(model.OrgId).Append(" and SETT_NO='").Append(SettNo).Append("' and ADVICE_KEY is not null ) ");

                var dt = DB.ExecuteQuery(AdviceAmountQuery.ToString());
                double AdviceAmount = 0.0;
                if (dt.Rows.Count > 0)
                {
                    AdviceAmount = Convert.ToDouble(dt.Rows[0][0].ToString());
                }

                FromClause = "IL_DOC_SETTLEMENT_HD_T ";

                WhereClause = $" where ORG_ID='{model.OrgId.ToString()}' AND PMD_REF_NO_KEY ='{model.RefNo?.Replace("'", "''")}' and SETT_NO='{SettNo}'  ";
                SelectedFields = $"  " + DBSyntax.NVL + "(NET_SETTLEMENT_AMOUNT,0)-" + AdviceAmount.ToString() + $" topup_amount, " + DBSyntax.NVL + "(NET_SETTLEMENT_AMOUNT,0)-" + AdviceAmount.ToString() + $" advance_amount ";
            }

            StringBuilder Sql = new StringBuilder($"select ").Append(SelectedFields).Append(" from ").Append(FromClause).Append(" ").Append(WhereClause);

            DataTable TopupAndAdvanceAmount = DB.ExecuteQuery(Sql.ToString());

            return TopupAndAdvanceAmount;
        }

        /// <summary>
        /// Forwards to the fuller overload, passing null for its second argument and a fixed false
        /// before FromCurrentRecord.
        /// </summary>
        public TakafulDocSelectedInfoModel GetDocSelectedInfo(DocumentHeaderModelILAS docObj, string UnderwritingProcessId = null,string SettlementDate=null, bool FromCurrentRecord = false)
        {
            return GetDocSelectedInfo(docObj, null, UnderwritingProcessId, SettlementDate, false, FromCurrentRecord);
        }
    }
}
