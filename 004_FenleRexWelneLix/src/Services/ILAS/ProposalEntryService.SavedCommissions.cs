/*
 * Loads, seeds and re-seeds the commission data saved against an ILAS proposal document, and also
 * reads its medical history and receipt vouchers. GetDocCommissions with a refresh flag opens a
 * transaction, reloads the document header and, when asked, clears the hierarchy and agent tables.
 * The command overload then loads product commissions and inserts them when IL_DOC_AGENT_T has no
 * row for the document. Three readers return the current (END_DATE null) rows of the hierarchy,
 * allocation-detail and agent tables, each ordered by designation level. UpdateHierarchy end-dates
 * current rows instead of deleting them before inserting again. The medical and receipt queries
 * embed quoted values through SqlText.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Hosting;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService
    {
        /// <summary>
        /// Returns the current rows of IL_DOC_AGENT_T for the document. Each row carries agent,
        /// channel, model and designation names from the left-joined setup tables, plus the agent's
        /// mobile number from the 'AGT' address row. GetDocCommissions stores this list as
        /// ProductCommissions.
        /// </summary>
        public List<DocCommissionDataModel> GetSavedCommissionsFromProduct(DocumentHeaderModelILAS model, OracleCommand command)
        {
            List<DocCommissionDataModel> answer = new List<DocCommissionDataModel>();
            StringBuilder SqlComm = new StringBuilder("select a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID, COMMISSION_RATE, a.DESIGNATION_ID,a.SERIAL_NO ");
            // The top-up rate goes through the NVL syntax with a 0 default, so a null top-up reads
            // as 0 rather than leaving the field at its default.
            SqlComm.Append(" ,a.POLICY_TERM, ").Append(DBSyntax.NVL).Append("(a.COMMISSION_RATE_TOPUP,0) COMMISSION_RATE_TOPUP ");
            SqlComm.Append(" , a.AGENCY_TYPE, b.AGENT_NAME, agc.CHANNEL_NAME, agd.MODEL_NAME, agds.DESIGNATION_NAME, agds.DESIGNATION_LEVEL, a.COMMISSION_AMOUNT, a.COMMISSION_NATURE, a.JUMP_TAG, a.COMMISSION_TYPE, a.DEFERRED_TAG  ");
            SqlComm.Append(" , a.JUMP_TAG_ADHOC, a.JUMP_TAG_BUS_CREDIT_ADHOC, a.JUMP_TAG_BUS_CREDIT_REGULAR, a.BUS_CREDIT_ADHOC, a.BUS_CREDIT_REGULAR, b.AGENT_CODE, b.EMAIL_ID,ADDRESS.MOBILE_PHONE  ");
            SqlComm.Append(" from IL_DOC_AGENT_T a ");
            SqlComm.Append(" left outer join AM_AGENT_T b on (a.ORG_ID = b.ORG_ID and a.AGENT_ID = b.AGENT_ID) ");
            SqlComm.Append(" left outer join AM_DISTRIBUTION_CHANNEL_T agc on (a.ORG_ID = agc.ORG_ID and a.CHANNEL_ID = agc.CHANNEL_ID) ");
            SqlComm.Append(" left outer join AM_CHANNEL_MODEL_T agd on (a.ORG_ID = agd.ORG_ID and a.CHANNEL_ID = agd.CHANNEL_ID and a.MODEL_ID = agd.MODEL_ID) ");
            SqlComm.Append(" left outer join AM_DESIGNATION_T agds on (a.ORG_ID = agds.ORG_ID and a.DESIGNATION_ID = agds.DESIGNATION_ID) ");
            // If an agent has more than one 'AGT' address row, this join repeats that agent's
            // commission row once per address, and each copy becomes its own list entry.
            SqlComm.Append(" LEFT OUTER JOIN ENTITY_ADDRESS_T address ON (a.ORG_ID = address.ORG_ID AND address.ENTITY_TYPE = 'AGT' AND a.AGENT_ID = ADDRESS.ENTITY_CODE) ");
            // The appended filter starts with "and", so it extends the where text produced for
            // model.GetWhereParams. Only rows with no END_DATE count as current, and Oracle's
            // ascending order puts rows with no designation level last.
            SqlComm.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" and a.END_DATE is null order by agds.DESIGNATION_LEVEL ");
            var DT = DB.ExecuteQuery(SqlComm.ToString(), model.GetWhereParams, command);

            foreach (System.Data.DataRow r in DT.Rows)
            {
                DocCommissionDataModel ADM = new DocCommissionDataModel();
                
                // CHANNEL_ID, MODEL_ID and SERIAL_NO are converted without a DBNull check. A null
                // becomes an empty string, and Convert.ToInt32 throws FormatException on it, so
                // these columns must be filled in every row.
                ADM.CHANNEL_ID = Convert.ToInt32(r["CHANNEL_ID"].ToString());
                ADM.MODEL_ID = Convert.ToInt32(r["MODEL_ID"].ToString());
                // Nullable columns are checked against DBNull first, so a null leaves the model's
                // default value in place instead of throwing.
                if (r["DESIGNATION_ID"] != DBNull.Value) { ADM.DESIGNATION_ID = Convert.ToInt32(r["DESIGNATION_ID"].ToString()); }
                if (r["DESIGNATION_LEVEL"] != DBNull.Value) { ADM.DESIGNATION_LEVEL = Convert.ToInt32(r["DESIGNATION_LEVEL"].ToString()); }
                if (r["COMMISSION_RATE"] != DBNull.Value) { ADM.COMMISSION_RATE = Convert.ToDouble(r["COMMISSION_RATE"].ToString()); }
                if (r["COMMISSION_AMOUNT"] != DBNull.Value) { ADM.COMMISSION_AMOUNT = Convert.ToDouble(r["COMMISSION_AMOUNT"].ToString()); }
                if (r["COMMISSION_RATE_TOPUP"] != DBNull.Value) { ADM.COMMISSION_RATE_TOPUP = Convert.ToDouble(r["COMMISSION_RATE_TOPUP"].ToString()); }
                ADM.SERIAL_NO = Convert.ToInt32(r["SERIAL_NO"].ToString());
                // Text columns whose left join found no match become empty strings through
                // ToString, not null.
                ADM.AGENT_CODE = r["AGENT_CODE"].ToString();
                ADM.EMAIL_ID = r["EMAIL_ID"].ToString();
                if (r["MOBILE_PHONE"] != DBNull.Value) { ADM.AGENT_MOBILE = r["MOBILE_PHONE"].ToString(); }
                ADM.AGENT_NAME = r["AGENT_NAME"].ToString();
                ADM.CHANNEL_NAME = r["CHANNEL_NAME"].ToString();
                ADM.MODEL_NAME = r["MODEL_NAME"].ToString();
                ADM.DESIGNATION_NAME = r["DESIGNATION_NAME"].ToString();
                ADM.AGENCY_TYPE = r["AGENCY_TYPE"].ToString();
                ADM.COMMISSION_NATURE = r["COMMISSION_NATURE"].ToString();
                ADM.JUMP_TAG = r["JUMP_TAG"].ToString();
                ADM.JUMP_TAG_ADHOC = r["JUMP_TAG_ADHOC"].ToString();
                ADM.JUMP_TAG_BUS_CREDIT_ADHOC = r["JUMP_TAG_BUS_CREDIT_ADHOC"].ToString();
                ADM.JUMP_TAG_BUS_CREDIT_REGULAR = r["JUMP_TAG_BUS_CREDIT_REGULAR"].ToString();
                if (r["BUS_CREDIT_REGULAR"] != DBNull.Value) { ADM.BUS_CREDIT_REGULAR = Convert.ToInt32(r["BUS_CREDIT_REGULAR"].ToString()); }
                if (r["BUS_CREDIT_ADHOC"] != DBNull.Value) { ADM.BUS_CREDIT_ADHOC = Convert.ToInt32(r["BUS_CREDIT_ADHOC"].ToString()); }
                ADM.COMMISSION_TYPE = r["COMMISSION_TYPE"].ToString();
                ADM.DEFERRED_TAG = r["DEFERRED_TAG"].ToString();
                
                if (r["AGENT_ID"] != DBNull.Value) { ADM.AGENT_ID = Convert.ToInt32(r["AGENT_ID"].ToString()); }
                if (r["PARTNER_ID"] != DBNull.Value) { ADM.PARTNER_ID = Convert.ToInt32(r["PARTNER_ID"].ToString()); }
                
                if (r["POLICY_TERM"] != DBNull.Value) { ADM.POLICY_TERM = Convert.ToInt32(r["POLICY_TERM"].ToString()); }
                

                answer.Add(ADM);
            }

            return answer;
        }
        /// <summary>
        /// Returns the current IL_DOC_ALLOC_DTL_COMM_T rows with names from the same setup tables,
        /// plus the allocation type description. GetDocCommissions stores the result as
        /// DocCommissions.
        /// </summary>
        public List<DocCommissionDataModel> GetSavedCommissions(DocumentHeaderModelILAS model, OracleCommand command)
        {
            List<DocCommissionDataModel> answer = new List<DocCommissionDataModel>();
            StringBuilder SqlComm = new StringBuilder("select a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID, COMMISSION_RATE, a.DESIGNATION_ID,a.SERIAL_NO ");
            SqlComm.Append(" ,a.POLICY_TERM, ").Append(DBSyntax.NVL).Append("(a.COMMISSION_RATE_TOPUP,0) COMMISSION_RATE_TOPUP ");
            SqlComm.Append(" , a.AGENCY_TYPE, b.AGENT_NAME, agc.CHANNEL_NAME, agd.MODEL_NAME, agds.DESIGNATION_NAME, agds.DESIGNATION_LEVEL ");
            SqlComm.Append(" , a.COMMISSION_AMOUNT, a.COMMISSION_NATURE, a.COMMISSION_TYPE, a.DEFERRED_TAG,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC  ");
            SqlComm.Append(" , a.JUMP_TAG, a.JUMP_TAG_ADHOC, a.JUMP_TAG_BUS_CREDIT_REGULAR, a.JUMP_TAG_BUS_CREDIT_ADHOC, a.BUS_CREDIT_ADHOC, a.BUS_CREDIT_REGULAR  ");
            SqlComm.Append(" from IL_DOC_ALLOC_DTL_COMM_T a ");
            SqlComm.Append(" left outer join AM_AGENT_T b on (a.ORG_ID = b.ORG_ID and a.AGENT_ID = b.AGENT_ID) ");
            SqlComm.Append(" left outer join AM_DISTRIBUTION_CHANNEL_T agc on (a.ORG_ID = agc.ORG_ID and a.CHANNEL_ID = agc.CHANNEL_ID) ");
            SqlComm.Append(" left outer join AM_CHANNEL_MODEL_T agd on (a.ORG_ID = agd.ORG_ID and a.CHANNEL_ID = agd.CHANNEL_ID and a.MODEL_ID = agd.MODEL_ID) ");
            // The trailing comma makes IL_ALLOC_TYPE_SETUP_T an old-style join whose condition
            // sits in the where text below, so it acts as an inner join. A row whose
            // ALLOCATION_TYPE has no setup entry for its ORG_ID is dropped.
            SqlComm.Append(" left outer join AM_DESIGNATION_T agds on (a.ORG_ID = agds.ORG_ID and a.DESIGNATION_ID = agds.DESIGNATION_ID), ");
            SqlComm.Append(" IL_ALLOC_TYPE_SETUP_T alloc_type ");
            SqlComm.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            SqlComm.Append(" and a.ORG_ID = alloc_type.ORG_ID ");
            SqlComm.Append(" and a.ALLOCATION_TYPE = alloc_type.TYPE_CODE ");
            // Rows without an agent are excluded here, so every returned entry has AGENT_ID set.
            SqlComm.Append(" and a.END_DATE is null and a.AGENT_ID is not null order by agds.DESIGNATION_LEVEL ");
            var DT = DB.ExecuteQuery(SqlComm.ToString(), model.GetWhereParams, command);

            foreach (System.Data.DataRow r in DT.Rows)
            {
                DocCommissionDataModel ADM = new DocCommissionDataModel();

                ADM.CHANNEL_ID = Convert.ToInt32(r["CHANNEL_ID"].ToString());
                ADM.MODEL_ID = Convert.ToInt32(r["MODEL_ID"].ToString());
                if (r["DESIGNATION_ID"] != DBNull.Value) { ADM.DESIGNATION_ID = Convert.ToInt32(r["DESIGNATION_ID"].ToString()); }
                if (r["DESIGNATION_LEVEL"] != DBNull.Value) { ADM.DESIGNATION_LEVEL = Convert.ToInt32(r["DESIGNATION_LEVEL"].ToString()); }
                if (r["COMMISSION_RATE"] != DBNull.Value) { ADM.COMMISSION_RATE = Convert.ToDouble(r["COMMISSION_RATE"].ToString()); }
                if (r["COMMISSION_AMOUNT"] != DBNull.Value) { ADM.COMMISSION_AMOUNT = Convert.ToDouble(r["COMMISSION_AMOUNT"].ToString()); }
                if (r["COMMISSION_RATE_TOPUP"] != DBNull.Value) { ADM.COMMISSION_RATE_TOPUP = Convert.ToDouble(r["COMMISSION_RATE_TOPUP"].ToString()); }
                ADM.SERIAL_NO = Convert.ToInt32(r["SERIAL_NO"].ToString());
                ADM.AGENT_NAME = r["AGENT_NAME"].ToString();
                ADM.CHANNEL_NAME = r["CHANNEL_NAME"].ToString();
                ADM.MODEL_NAME = r["MODEL_NAME"].ToString();
                ADM.DESIGNATION_NAME = r["DESIGNATION_NAME"].ToString();
                ADM.AGENCY_TYPE = r["AGENCY_TYPE"].ToString();
                ADM.COMMISSION_NATURE = r["COMMISSION_NATURE"].ToString();
                ADM.JUMP_TAG = r["JUMP_TAG"].ToString();
                ADM.COMMISSION_TYPE = r["COMMISSION_TYPE"].ToString();
                ADM.DEFERRED_TAG = r["DEFERRED_TAG"].ToString();
                
                // A matching setup row always exists for each returned row because of the inner
                // join, but a null description still becomes an empty string.
                ADM.ALLOCATION_TYPE_DESC = r["ALLOCATION_TYPE_DESC"].ToString();
                
                if (r["AGENT_ID"] != DBNull.Value) { ADM.AGENT_ID = Convert.ToInt32(r["AGENT_ID"].ToString()); }
                if (r["PARTNER_ID"] != DBNull.Value) { ADM.PARTNER_ID = Convert.ToInt32(r["PARTNER_ID"].ToString()); }
                if (r["POLICY_TERM"] != DBNull.Value) { ADM.POLICY_TERM = Convert.ToInt32(r["POLICY_TERM"].ToString()); }
               
                answer.Add(ADM);
            }

            return answer;
        }
        /// <summary>
        /// Returns the current hierarchy rows from IL_DOC_COMM_HIERARCHY_T without any rate or
        /// amount columns. GetDocCommissions stores them as Hierarchy.
        /// </summary>
        public List<DocCommissionDataModel> GetSavedHierarchy(DocumentHeaderModelILAS model, OracleCommand command)
        {
            List<DocCommissionDataModel> answer = new List<DocCommissionDataModel>();
            StringBuilder SqlComm = new StringBuilder("select a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID, a.DESIGNATION_ID,a.SERIAL_NO ");
            SqlComm.Append(" , b.AGENT_NAME, agc.CHANNEL_NAME, agd.MODEL_NAME, agds.DESIGNATION_NAME, agds.DESIGNATION_LEVEL, a.JUMP_TAG, a.COMMISSION_TYPE,a.DEFERRED_TAG  ");
            SqlComm.Append(" from IL_DOC_COMM_HIERARCHY_T a ");
            SqlComm.Append(" left outer join AM_AGENT_T b on (a.ORG_ID = b.ORG_ID and a.AGENT_ID = b.AGENT_ID) ");
            SqlComm.Append(" left outer join AM_DISTRIBUTION_CHANNEL_T agc on (a.ORG_ID = agc.ORG_ID and a.CHANNEL_ID = agc.CHANNEL_ID) ");
            SqlComm.Append(" left outer join AM_CHANNEL_MODEL_T agd on (a.ORG_ID = agd.ORG_ID and a.CHANNEL_ID = agd.CHANNEL_ID and a.MODEL_ID = agd.MODEL_ID) ");
            SqlComm.Append(" left outer join AM_DESIGNATION_T agds on (a.ORG_ID = agds.ORG_ID and a.DESIGNATION_ID = agds.DESIGNATION_ID) ");
            SqlComm.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" and a.END_DATE is null order by agds.DESIGNATION_LEVEL ");
            var DT = DB.ExecuteQuery(SqlComm.ToString(), model.GetWhereParams, command);

            foreach (System.Data.DataRow r in DT.Rows)
            {
                // Rows whose designation has no level are skipped, whether the designation join
                // found nothing or the setup row holds no level.
                if (r["DESIGNATION_LEVEL"] == DBNull.Value )
                {
                    continue;
                }
                DocCommissionDataModel ADM = new DocCommissionDataModel();

                ADM.CHANNEL_ID = Convert.ToInt32(r["CHANNEL_ID"].ToString());
                ADM.MODEL_ID = Convert.ToInt32(r["MODEL_ID"].ToString());
                // DESIGNATION_ID is converted without a check because a non-null level means the
                // join matched. The join condition a.DESIGNATION_ID = agds.DESIGNATION_ID cannot
                // match a null id.
                ADM.DESIGNATION_ID = Convert.ToInt32(r["DESIGNATION_ID"].ToString()); 
                ADM.DESIGNATION_LEVEL = Convert.ToInt32(r["DESIGNATION_LEVEL"].ToString());
                ADM.SERIAL_NO = Convert.ToInt32(r["SERIAL_NO"].ToString());
                ADM.AGENT_NAME = r["AGENT_NAME"].ToString();
                ADM.CHANNEL_NAME = r["CHANNEL_NAME"].ToString();
                ADM.MODEL_NAME = r["MODEL_NAME"].ToString();
                ADM.DESIGNATION_NAME = r["DESIGNATION_NAME"].ToString();
                if (r["AGENT_ID"] != DBNull.Value) { ADM.AGENT_ID = Convert.ToInt32(r["AGENT_ID"].ToString()); }
                if (r["PARTNER_ID"] != DBNull.Value) { ADM.PARTNER_ID = Convert.ToInt32(r["PARTNER_ID"].ToString()); }
                ADM.JUMP_TAG = r["JUMP_TAG"].ToString();
                ADM.COMMISSION_TYPE = r["COMMISSION_TYPE"].ToString();
                ADM.DEFERRED_TAG = r["DEFERRED_TAG"].ToString();
                


                answer.Add(ADM);
            }

            return answer;
        }
       
        /// <summary>
        /// Inserts product commissions only when IL_DOC_AGENT_T has no row for the document's where
        /// params; otherwise it just reads the saved rows back. Every call uses the caller's
        /// command.
        /// </summary>
        public DocCommissionViewDataModel GetDocCommissions(DocumentHeaderModelILAS model, OracleCommand command)
        {
            // The check does not filter on END_DATE, so a document whose agent rows have all been
            // end-dated still counts as seeded and is not rebuilt here.
            string commissionCheckSQL = "select 'y' from IL_DOC_AGENT_T " + DB.GetWhereFromParam(model.GetWhereParams);
            var table = DB.ExecuteQuery(commissionCheckSQL, model.GetWhereParams, command);
            if (table.Rows.Count == 0)
            {
                // The product list is loaded once and passed to both inserts. The hierarchy goes
                // in first, with false as its last argument, then the commissions.
                List<DocCommissionDataModel> ProductCommissions = GetCommissionsFromProduct(model, command);
                InsertHierarchy(model, ProductCommissions, command, false);
                InsertCommissions(model, ProductCommissions, command);
            }
            DocCommissionViewDataModel Commissions = new DocCommissionViewDataModel();
            // The three lists are read after any insert on the same command, so freshly inserted
            // rows appear in the result.
            Commissions.Hierarchy = GetSavedHierarchy(model, command);
            Commissions.DocCommissions = GetSavedCommissions(model, command);
            Commissions.ProductCommissions = GetSavedCommissionsFromProduct(model, command);
            return Commissions;
        }

        /// <summary>
        /// Replaces the current commission setup without deleting earlier rows. Open rows in
        /// IL_DOC_AGENT_T and IL_DOC_COMM_HIERARCHY_T get an END_DATE, then product commissions are
        /// loaded and inserted again, with the hierarchy insert taking true as its last argument.
        /// </summary>
        public void UpdateHierarchy(DocumentHeaderModelILAS model, OracleCommand command)
        {
            StringBuilder UpdateSQL = new StringBuilder("update IL_DOC_AGENT_T set END_DATE=").Append(DBSyntax.GetSysdateSyntax());
            UpdateSQL.Append(DB.GetWhereFromParam(model.GetWhereParams));
            // Only rows still open are stamped, so earlier end dates are kept. End-dating runs
            // before the inserts so the readers, which filter on END_DATE null, see only the new
            // set.
            UpdateSQL.Append(" and END_DATE is null ");
            DB.ExecuteDML(UpdateSQL.ToString(), model.GetWhereParams, command);

            UpdateSQL = new StringBuilder("update IL_DOC_COMM_HIERARCHY_T set END_DATE=").Append(DBSyntax.GetSysdateSyntax());
            UpdateSQL.Append(DB.GetWhereFromParam(model.GetWhereParams));
            UpdateSQL.Append(" and END_DATE is null ");
            DB.ExecuteDML(UpdateSQL.ToString(), model.GetWhereParams, command);

            List<DocCommissionDataModel> ProductCommissions = GetCommissionsFromProduct(model, command);
            InsertHierarchy(model, ProductCommissions, command,true);
            InsertCommissions(model, ProductCommissions, command);
        }

        /// <summary>
        /// Converts a value to text and doubles every single quote so it can sit inside a quoted
        /// SQL literal; for example, ab'c becomes ab''c. A null becomes an empty string through
        /// Convert.ToString.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Returns the client's own medical history rows with the disease description from the
        /// left-joined disease setup, so a code without a setup entry gives a null description. The
        /// client code is written into the SQL as a quoted literal, while only the where params are
        /// passed alongside.
        /// </summary>
        public System.Data.DataTable GetSelfMedicalHistoryData(DocumentHeaderModelILAS model)
        {
            string SQL = "select D.disease_desc,M.* from IL_DOC_CLNT_MED_HIST_T m left join GLAS_DISEASE_SETUP_T d on d.ORG_ID = m.ORG_ID AND d.DISEASE_CODE = m.DISEASE_CODE" + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "m") + " and m.CLIENT_CODE='" + SqlText(model.ClientCode) + "'";

            return DB.ExecuteQuery(SQL, model.GetWhereParams);
        }

        /// <summary>
        /// Works like the self history reader but reads the family medical history table and also
        /// filters on model.PersonId.
        /// </summary>
        public System.Data.DataTable GetPayerMedicalHistory(DocumentHeaderModelILAS model)
        {
            string SQL = "select D.disease_desc,M.* from IL_DOC_CLNT_FAM_MED_HIST_T m left join GLAS_DISEASE_SETUP_T d on d.ORG_ID = m.ORG_ID AND d.DISEASE_CODE = m.DISEASE_CODE" + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "m") + " and m.CLIENT_CODE='" + SqlText(model.ClientCode) + "' and m.PERSON_ID='" + SqlText(model.PersonId) + "'";

            return DB.ExecuteQuery(SQL, model.GetWhereParams);
        }

        public System.Data.DataTable GetDocReceipts(DocumentHeaderModelILAS model)
        {
            // The passed model is replaced by a freshly loaded header built only from its
            // ReferenceKey and DocType. Org, branch, app id and master reference therefore come
            // from the loaded document, not from the caller's object.
            model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType);

            StringBuilder SqlComm = new StringBuilder("select ");
            // The NVL calls turn missing policy, endorsement, claim, instrument and narration
            // values into a single space, and a missing MANUAL_TAG into 'Y'.
            SqlComm.Append(" vh.VOUCHER_REF_NO,").Append(DBSyntax.NVL).Append("(WHT.POLICY_YEAR,' ') POLICY_YEAR,").Append(DBSyntax.NVL).Append("(WHT.POLICY_NO, ' ') POLICY_NO,").Append(DBSyntax.NVL).Append("(WHT.ENDORSEMENT_NO,' ') ENDORSEMENT_NO,").Append(DBSyntax.NVL).Append("(WHT.CLAIM_NO,' ') CLAIM_NO,SA.SL_DESC,WHT.BU,BU.BU_NAME,WHT.LOB,LOB.LOB_NAME,WHT.LOCATION,WHT.EMPLOYEE,WHT.CHANNEL,WHT.AGENT,BS.BRANCH_DESC,DC.CHANNEL_NAME,A.AGENT_NAME, WHT.ORG_ID, WHT.BRANCH_ID, WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR, WHT.VOUCHER_NO,WHT.DETAIL_SR_NO, ").Append(DBSyntax.NVL).Append("(WHT.MANUAL_TAG,'Y') MANUAL_TAG,  ");
            SqlComm.Append(" WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, coa.COA_DESC,  wht.COST_CENTER_CODe,    wht.COA_CODE, wht.DEBIT_BASE_CURR,   wht.CREDIT_BASE_CURR, wht.CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, WHT.INSTRUMENT_TYPE,  CREDIT_FOREIGN_CURR,  ").Append(DBSyntax.NVL).Append("(TO_CHAR(wht.INSTRUMENT_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("'), ' ')  INSTRUMENT_DATE , ").Append(DBSyntax.NVL).Append("(INSTRUMENT_NUMBER, ' ') INSTRUMENT_NUMBER,").Append(DBSyntax.NVL).Append("( INSTRUMENT_NARRATION, ' ') INSTRUMENT_NARRATION, det2.DESCRIPTION INSTRUMENTTYPEDESC ,CURRENCY_NAME  ");
            SqlComm.Append(" from  GL_VOUCHER_HEADER_T vh, GL_VOUCHER_DETAIL_T   WHT ");
            SqlComm.Append(" left outer  join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID and STH.COST_CENTER_CODE = wht.COST_CENTER_CODE ");
            SqlComm.Append(" left outer join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = ").Append(model.AppId).Append("and STH1.SETUP_NAME = 'INSTRUMENT TYPE' ");
            SqlComm.Append(" left outer join  GEN_PARAM_SETUP_DTL_T  det2 on det2.ORG_ID = sth1.ORG_ID and det2.Application_Id = sth1.Application_Id and det2.SETUP_ID = sth1.SETUP_ID  and det2.ABBREVIATION = WHT.INSTRUMENT_TYPE ");
            // The inner joins to currency setup and chart of accounts drop any voucher line whose
            // currency or account code has no matching setup row. The other joins are outer and
            // only add descriptions.
            SqlComm.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = WHT.CURRENCY_CODE");
            SqlComm.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
            SqlComm.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB");
            SqlComm.Append(" LEFT JOIN TK_BRANCH_SETUP_T BS ON BS.ORG_ID=WHT.ORG_ID AND BS.BRANCH_ID=WHT.LOCATION");
            SqlComm.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL");
            SqlComm.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ");
            SqlComm.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=WHT.ORG_ID AND SA.SL_CODE=WHT.EMPLOYEE and SA.SL_TYPE='EMP' ");
            SqlComm.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on   COA.ORG_ID = WHT.ORG_ID and  coa.COA_CODE = wht.COA_CODE ");
            // Only voucher type 'OR' lines in the document's org and branch whose POLICY_NO equals
            // the master reference number are returned, each value quoted through SqlText.
            SqlComm.Append(" where WHT.ORG_ID='").Append(SqlText(model.OrgId)).Append("' and WHT.BRANCH_ID='").Append(SqlText(model.BranchId)).Append("' and WHT.VOUCHER_TYPE='OR' and  WHT.POLICY_NO='").Append(SqlText(model.MasterRefNo)).Append("' ");
            // The header is matched on org, branch, type, trimmed fiscal year and voucher number,
            // so padding differences in FISCAL_YEAR do not prevent a match.
            SqlComm.Append(" and vh.ORG_ID = wht.org_id  AND vh.BRANCH_ID = WHT.BRANCH_ID     AND vh.VOUCHER_TYPE = WHT.VOUCHER_TYPE AND trim(vh.FISCAL_YEAR) = trim(WHT.FISCAL_YEAR)   AND vh.VOUCHER_NO = wht.VOUCHER_NO ");
            SqlComm.Append(" order by DETAIL_SR_NO ");

            // No parameters or command are passed; every filter value is already in the text.
            var rTable = DB.ExecuteQuery(SqlComm.ToString());
            
            return rTable;
        }
        /// <summary>
        /// Wraps the commission load in one TransactionHandler transaction. With RefreshComissions
        /// true, it first clears the saved hierarchy and agent rows so the command overload inserts
        /// them again from the product.
        /// </summary>
        public DocCommissionViewDataModel GetDocCommissions(DocumentHeaderModelILAS model, bool RefreshComissions = false)
        {
            DocCommissionViewDataModel Commissions = new DocCommissionViewDataModel();
            TransactionHandler th = new TransactionHandler();
            // The delegate assigns both Commissions and model through the closure, so the value
            // returned after ExecuteTransaction is whatever the delegate last set. If the delegate
            // never reaches that assignment, the empty view model created above is returned.
            TransactionHandler.TransactionBody cm = delegate (OracleCommand command)
            {
                // The header is reloaded with the transaction's command, so the posted flag and
                // where params are read inside the same transaction.
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, command);

                if (RefreshComissions)
                {
                    // A posted document refuses a refresh with a CustomException before any
                    // DeleteRecord call runs.
                    if (model.IsPosted) { throw new CustomException("Not a valid document"); }
                    DB.DeleteRecord("IL_DOC_COMM_HIERARCHY_T", model.GetWhereParams, command);
                    // IL_DOC_AGENT_T is cleared because the overload inserts only when that table
                    // has no row for the document. For example, a refresh on an unposted document
                    // clears both tables, the check then finds 0 rows, and product commissions are
                    // inserted again.
                    DB.DeleteRecord("IL_DOC_AGENT_T", model.GetWhereParams, command);
                }
                Commissions = GetDocCommissions(model, command);
            };
            th.ExecuteTransaction(cm);
            return Commissions;
        }
    }
}
