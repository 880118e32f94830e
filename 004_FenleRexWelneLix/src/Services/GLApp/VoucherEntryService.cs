/*
 * Builds Oracle SQL text for general-ledger vouchers and runs it through DB: header lists and
 * searches, detail and sub-ledger rows, attachments, approval history, balance checks and print
 * data. Read methods concatenate a SELECT and return the DataTable from DB.ExecuteQuery. Write
 * methods put their statements in a TransactionHandler body that receives one OracleCommand, so
 * every statement of one call runs on that command under a single ExecuteTransaction. New serial
 * numbers (DETAIL_SR_NO, SL_SR_NO, ATTACHMENT_NO) come from a max+1 query on the same command just
 * before the insert. AddVoucherDetail chains the static helpers: delete the old row, validate
 * dimensions, insert the detail, then an optional sub-ledger line and an optional offset row that
 * points back through REFRENCE_SR_NO.
 */
using System; 
using System.Collections.Generic; 
using System.Data; 
using System.Linq; 
using System.Text; 
using System.Web; 
using System.Transactions;
using FenleRex.WelneLix.Models; 
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.BelvaVia.Utils; 
using FenleRex.BelvaVia.Services; 
using FenleRex.DordaTia.Utils; 
using FenleRex.DordaTia.Models; 
using Oracle.ManagedDataAccess.Client;
using System.Runtime.Remoting.Messaging;


namespace FenleRex.WelneLix.Services.GLApp

{
    /// <summary>
    /// Holds no state besides the timestamp fragment below, so one instance can serve many calls.
    /// Each public write method opens its own transaction, and the static helpers expect the
    /// caller's OracleCommand so they join that transaction.
    /// </summary>
    public class VoucherEntryService {
        public VoucherEntryService() { }
        /// <summary>
        /// SQL fragment from DBSyntax.GetSysdateSyntax, captured when the instance is built. It is
        /// appended unquoted, so it enters statements as an SQL expression and not as a quoted
        /// literal.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();

        /// <summary>
        /// Turns a value into text for a quoted SQL literal by doubling every single quote, e.g.
        /// O'Neil becomes O''Neil, so the literal ends at the intended quote. Null stays null;
        /// StringBuilder.Append(null) adds nothing, so a null property becomes '' in the statement,
        /// which Oracle stores as NULL.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
      
        /// <summary>
        /// Lists the manual vouchers of one organisation and branch, newest created first. The
        /// inner joins to the voucher type and to the 'VOUCHER STATUS' setup for model.AppId drop
        /// any header whose type or status code has no setup row.
        /// </summary>
        public DataTable GetVoucherHeaders(CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder("select STH.VOUCHER_PAYMENT_TYPE, WHT.ORG_ID, WHT.BRANCH_ID,WHT.VOUCHER_TYPE,WHT.FISCAL_YEAR, wht.VOUCHER_STATUS, WHT.VOUCHER_NO  ");
            // The date is returned twice: once in DateFormats.DD_MM_YYYY for editing and once as
            // yyyy/mm/dd in VOUCHER_DATE_Display. Because the second form puts the year first, it
            // also sorts correctly as plain text.
            sb.Append(" , WHT.VOUCHER_AMOUNT,to_char(WHT.VOUCHER_DATE, '" + DateFormats.DD_MM_YYYY + "') VOUCHER_DATE,to_char(WHT.VOUCHER_DATE, 'yyyy/mm/dd') VOUCHER_DATE_Display ");
            // When REVERSED_TAG is 'R' the status text is replaced by 'Reversed', whatever
            // VOUCHER_STATUS holds. A null tag counts as 'N' and shows the setup description.
            sb.Append(" , STH.VOUCHER_DESCRIPTION  TYPEDESCRIPTION,  WHT.VOUCHER_DESCRIPTION VOUCHER_DESCRIPTION,CASE WHEN NVL(WHT.REVERSED_TAG,'N')='R' THEN 'Reversed' ELSE det1.DESCRIPTION END AS VOUCHER_STATUS_DESC ");
 
            // REFVOUCHERNO shows '-' when there is no reversal reference. VOUCHER_REF_NO falls
            // back to the internal VOUCHER_NO, so the column is never null for a stored voucher.
            sb.Append(" , " + DBSyntax.NVL + "(REVERSAL_REF_VCH_NO,'-') REFVOUCHERNO, MANUAL_TAG, " + DBSyntax.NVL + "(VOUCHER_REF_NO ,wht.VOUCHER_NO) VOUCHER_REF_NO  ");

            sb.Append(" from GL_VOUCHER_HEADER_T WHT ");
            sb.Append(" Inner join GL_VOUCHER_TYPE_T STH on STH.ORG_ID = WHT.ORG_ID AND WHT.VOUCHER_TYPE = STH.VOUCHER_TYPE");
            sb.Append(" Inner join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = " + model.AppId + "and STH1.SETUP_NAME = 'VOUCHER STATUS'");
            sb.Append(" Inner join  GEN_PARAM_SETUP_DTL_T  det1 on DET1.ORG_ID = STH1.ORG_ID and det1.APPLICATION_ID = STH1.APPLICATION_ID  and det1.SETUP_ID = STH1.SETUP_ID and det1.ABBREVIATION = WHT.VOUCHER_STATUS   ");
            // A null MANUAL_TAG counts as 'Y', so rows written without the tag still appear here.
            // OrgId and BranchId are spliced unquoted, as numbers.
            sb.Append(" where " + DBSyntax.NVL + "(WHT.MANUAL_TAG,'Y')='Y' AND WHT.ORG_ID = " + model.OrgId + " AND  WHT.BRANCH_ID=" + model.BranchId + " order by WHT.CREATION_DATE desc ");
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Returns the attachment rows of one voucher. The whole WHERE clause comes from
        /// VoucherHeader.GetWhereCond, so that model's key values decide which voucher's
        /// attachments are read.
        /// </summary>
        public DataTable GetOtherAttachmentFiling(CommonParamsDataModel model)
        { 
            StringBuilder sqlstring = new StringBuilder(" select a.ATTACHMENT_NO,a.DESCRIPTION,a.ATTACHMENT,a.ORG_ID,a.BRANCH_ID,a.VOUCHER_TYPE,FISCAL_YEAR, VOUCHER_NO from GL_VOUCHER_ATTACHMENT_T a ")
                .Append(model.VoucherHeader.GetWhereCond);           
            return DB.ExecuteQuery(sqlstring.ToString());
        }

        /// <summary>
        /// Reads every detail row of one voucher with display names for cost centre, account,
        /// currency, instrument type and the dimension columns, ordered by DETAIL_SR_NO. Currency
        /// and chart-of-account are inner joins, so a row whose currency or COA code has no match
        /// is left out; all other lookups are left joins and give null names.
        /// </summary>
        public DataTable GetVoucherDetail(CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" WHT.POLICY_YEAR,WHT.POLICY_NO,WHT.ENDORSEMENT_NO,WHT.CLAIM_NO,SA.SL_DESC,WHT.BU,BU.BU_NAME,WHT.LOB,LOB.LOB_NAME,WHT.LOCATION,WHT.EMPLOYEE,WHT.CHANNEL,WHT.AGENT,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,A.AGENT_NAME, WHT.ORG_ID, WHT.BRANCH_ID, WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR, WHT.VOUCHER_NO,WHT.DETAIL_SR_NO, " + DBSyntax.NVL + "(WHT.MANUAL_TAG,'Y') MANUAL_TAG,  ");

            // Missing instrument date, number and narration come back as a single space instead of
            // null. CopyAndInsertVoucherDetail checks INSTRUMENT_DATE for exactly that single
            // space before deciding to write no date.
            sb.Append(" WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, coa.COA_DESC,  wht.COST_CENTER_CODe,    wht.COA_CODE, wht.DEBIT_BASE_CURR,   wht.CREDIT_BASE_CURR, wht.CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, WHT.INSTRUMENT_TYPE,  CREDIT_FOREIGN_CURR,  " + DBSyntax.NVL + "(TO_CHAR(wht.INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "'), ' ')  INSTRUMENT_DATE , " + DBSyntax.NVL + "(INSTRUMENT_NUMBER, ' ') INSTRUMENT_NUMBER," + DBSyntax.NVL + "( INSTRUMENT_NARRATION, ' ') INSTRUMENT_NARRATION, det2.DESCRIPTION INSTRUMENTTYPEDESC ,CURRENCY_NAME  ");
            sb.Append(" from  GL_VOUCHER_DETAIL_T   WHT ");
            sb.Append(" left outer  join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID and STH.COST_CENTER_CODE = wht.COST_CENTER_CODE ");
            // The instrument-type setup row is looked up per organisation and model.AppId. Being a
            // left join, a detail without an instrument type keeps its row with a null
            // INSTRUMENTTYPEDESC.
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = " + model.AppId + "and STH1.SETUP_NAME = 'INSTRUMENT TYPE' ");
            sb.Append(" left outer join  GEN_PARAM_SETUP_DTL_T  det2 on det2.ORG_ID = sth1.ORG_ID and det2.Application_Id = sth1.Application_Id and det2.SETUP_ID = sth1.SETUP_ID  and det2.ABBREVIATION = WHT.INSTRUMENT_TYPE ");
            sb.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = WHT.CURRENCY_CODE");

            sb.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
            sb.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB");
            sb.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=WHT.ORG_ID AND BS.SL_CODE=WHT.LOCATION and BS.SL_TYPE='LOC' ");
            // CHANNEL_ID and AGENT_ID are converted with to_char here, so the match against the
            // detail's CHANNEL and AGENT columns is made on text. LoadVoucherDetail and GetPDFData
            // compare the same columns directly.
            sb.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND to_char(DC.CHANNEL_ID)=WHT.CHANNEL");
            sb.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND to_char(A.AGENT_ID)=WHT.AGENT ");
            sb.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=WHT.ORG_ID AND SA.SL_CODE=WHT.EMPLOYEE and SA.SL_TYPE='EMP' ");
            sb.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on   COA.ORG_ID = WHT.ORG_ID and  coa.COA_CODE = wht.COA_CODE ");

            // The key filter comes from VoucherHeader.GetWhereCondWithAlias with the alias WHT, so
            // it must produce column references that fit the detail table's alias.
            sb.Append(model.VoucherHeader.GetWhereCondWithAlias("WHT"));

            sb.Append(" order by DETAIL_SR_NO ");
            return DB.ExecuteQuery(sb.ToString());
        }
        /// <summary>
        /// Reads the sub-ledger lines selected by VoucherDetail's WHERE clause. The three inner
        /// joins (sub-ledger type setup for model.AppId, sub-ledger account, chart of account) mean
        /// a line whose type, account or COA code has no match is not returned.
        /// </summary>
        public DataTable GetVoucherSubDetail(CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder("select  ");
            sb.Append(" WHT.ORG_ID, WHT.BRANCH_ID, WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR, WHT.VOUCHER_NO, WHT.DETAIL_SR_NO, WHT.SL_SR_NO, WHT.COST_CENTER_CODE, ");
            sb.Append(" WHT.COA_CODE, WHT.DEBIT_BASE_CURR,  det1.DESCRIPTION SUBLEDGER_DESC, WHT.SL_TYPE, wht.SL_CODE,  SL_DESC SL_DESCRIPTION ,  WHT.CREDIT_BASE_CURR, DEBIT_BASE_CURR, WHT.CURRENCY_CODE, WHT.EXCHANGE_RATE, WHT.DEBIT_FOREIGN_CURR, WHT.CREDIT_FOREIGN_CURR");
            sb.Append(" from GL_SUB_LEDGER_DETAIL_T   WHT ");
            sb.Append(" Inner join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = " + model.AppId + " and STH.SETUP_NAME = 'SUBLEDGER TYPE' ");
            sb.Append("  Inner join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = WHT.SL_TYPE ");
            sb.Append(" Inner join  GL_SUBLEDGER_ACCOUNTS  det3 on  det3.ORG_ID = WHT.ORG_ID and  det3.SL_TYPE = WHT.SL_TYPE and   det3.SL_CODE = WHT.SL_CODE");
            sb.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on coa.ORG_ID = WHT.ORG_ID and  coa.coa_code = wht.COa_COde ");
            sb.Append(model.VoucherDetail.GetWhereCondWithAlias("WHT"));
            return DB.ExecuteQuery(sb.ToString());
        }
        /// <summary>
        /// Adds or replaces one attachment of a voucher inside a transaction. A positive
        /// attachment_no updates that row's description, file path and audit columns; zero or a
        /// negative number inserts a new row. int.Parse throws for null or non-numeric text before
        /// any SQL runs.
        /// </summary>
        public void SaveVoucherAttachment(VoucherHeaderModel model, string attachment_no,string file_path)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {
                if (int.Parse(attachment_no)>0)
                {                    
                    StringBuilder sb1 = new StringBuilder("Update GL_VOUCHER_ATTACHMENT_T  ");
                    // The attachment description is taken from the header model's
                    // VOUCHER_DESCRIPTION; there is no separate attachment description parameter.
                    sb1.Append("  set DESCRIPTION='").Append(SqlText(model.VOUCHER_DESCRIPTION)).Append("',");
                    sb1.Append("  ATTACHMENT='").Append(SqlText(file_path)).Append("',");
                    sb1.Append("  LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',");
                    sb1.Append("  LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax()); 
                    // GetWhereCond must end in a complete WHERE clause, since the attachment
                    // number is joined to it with a bare 'and'. An update that matches no row
                    // changes nothing and raises no error here.
                    sb1.Append(model.GetWhereCond).Append(" and ATTACHMENT_NO='").Append(SqlText(attachment_no)).Append("'");
                    DB.ExecuteDML(sb1.ToString(), command);
                }
                else
                {

                    // The new number is the highest ATTACHMENT_NO of this voucher plus one; NVL
                    // turns an empty result into 0, so the first attachment gets 1. Example:
                    // existing numbers 1, 2 and 5 give 6. The query runs on the transaction's
                    // command before the insert.
                    StringBuilder sb1 = new StringBuilder("select "+DBSyntax.NVL+"(max(ATTACHMENT_NO),0) ATTACHMENT_NO from GL_VOUCHER_ATTACHMENT_T");
                    sb1.Append(model.GetWhereCond);
                    DataTable dt_list1 = DB.ExecuteQuery(sb1.ToString(), command);

                   
                    string temp_attachment_no = (int.Parse(dt_list1.Rows[0]["ATTACHMENT_NO"].ToString()) + 1).ToString();
                    StringBuilder sqlsb = new StringBuilder(" Insert into GL_VOUCHER_ATTACHMENT_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO,ATTACHMENT_NO, DESCRIPTION, ATTACHMENT, CREATED_BY, CREATION_DATE )");
                    sqlsb.Append(" Values ('").Append(SqlText(model.ORG_ID)).Append("','").Append(SqlText(model.BRANCH_ID)).Append("','");
                    sqlsb.Append(SqlText(model.VOUCHER_TYPE)).Append("','").Append(SqlText(model.FISCAL_YEAR)).Append("','").Append(SqlText(model.VOUCHER_NO)).Append("',");
                    sqlsb.Append(temp_attachment_no).Append(",'").Append(SqlText(model.VOUCHER_DESCRIPTION)).Append("','").Append(SqlText(file_path)).Append("','");  
                    sqlsb.Append(UserGlobals.GetUserName()).Append("',").Append(DateNow).Append(")");
                    DB.ExecuteDML(sqlsb.ToString(), command);
                }
            });
            transaction.ExecuteTransaction(body);
        }

        /// <summary>
        /// Deletes one attachment row chosen by the header model's key plus Attachment_no. Other
        /// attachment numbers are not renumbered, so gaps remain and the next insert still uses
        /// max+1.
        /// </summary>
        public void DeleteVoucherAttachment(VoucherHeaderModel model, string Attachment_no)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {
                StringBuilder sb1 = new StringBuilder("delete from GL_VOUCHER_ATTACHMENT_T ");
                    sb1.Append(model.GetWhereCond).Append(" and ATTACHMENT_NO='").Append(SqlText(Attachment_no)).Append("'");
                DB.ExecuteDML(sb1.ToString(), command);                
            });
            transaction.ExecuteTransaction(body);
        }
        /// <summary>
        /// Overwrites the ten dimension columns of the detail rows matched by record.GetWhereCond
        /// and stamps the user and time. Every column is always written, so a null property clears
        /// the stored value: SqlText gives null, the literal becomes '' and Oracle stores NULL.
        /// </summary>
        public void SaveDimensions(VoucherDetailModel record)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {
                StringBuilder sb = new StringBuilder("Update GL_VOUCHER_DETAIL_T ");
                sb.Append("set  POLICY_YEAR = '").Append(SqlText(record.POLICY_YEAR)).Append("', ");
                sb.Append(" POLICY_NO = '").Append(SqlText(record.POLICY_NO)).Append("', ");
                sb.Append(" ENDORSEMENT_NO = '").Append(SqlText(record.ENDORSEMENT_NO)).Append("', ");
                sb.Append(" CLAIM_NO ='").Append(SqlText(record.CLAIM_NO)).Append("', ");
                sb.Append(" BU ='").Append(SqlText(record.BU)).Append("', ");
                sb.Append(" LOB ='").Append(SqlText(record.LOB)).Append("', ");
                sb.Append(" LOCATION ='").Append(SqlText(record.LOCATION)).Append("', ");
                sb.Append(" EMPLOYEE ='").Append(SqlText(record.EMPLOYEE)).Append("',  ");
                sb.Append(" CHANNEL ='").Append(SqlText(record.CHANNEL)).Append("',  ");
                sb.Append(" AGENT ='").Append(SqlText(record.AGENT)).Append("',  ");
                sb.Append(" LAST_UPDATED_BY ='").Append(UserGlobals.GetUserName()).Append("',  ");
                sb.Append(" LAST_UPDATE_DATE =").Append(DateNow).Append("  ");
                sb.Append(record.GetWhereCond);
                DB.ExecuteDML(sb.ToString(), command);
            });
            transaction.ExecuteTransaction(body);
        }


        /// <summary>
        /// Adds a tax row linked to an existing detail row. It first refuses a second tax row with
        /// the same TAX_DETAIL_CODE for the same referenced row, then numbers and inserts the new
        /// row, all on one command so the check and the insert share a transaction.
        /// </summary>
        public void SaveVOouhcerDetail(VoucherDetailModel record)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {

                // Looks for a row of this voucher with the same TAX_DETAIL_CODE whose REF_DTL_NO
                // equals record.DETAIL_SR_NO, the row being taxed. TAX_DETAIL_CODE is appended
                // unquoted, so it must be numeric text.
                StringBuilder sqlstr1 = new StringBuilder("select * from GL_VOUCHER_DETAIL_T WHT where TAX_DETAIL_CODE=").Append(record.TAX_DETAIL_CODE).Append(" AND Voucher_no ='").Append(SqlText(record.VOUCHER_NO)).Append("' AND WHT.ORG_ID='").Append(SqlText(record.ORG_ID)).Append("' AND WHT.BRANCH_ID='").Append(SqlText(record.BRANCH_ID)).Append("' AND WHT.VOUCHER_TYPE='").Append(SqlText(record.VOUCHER_TYPE)).Append("' AND WHT.FISCAL_YEAR='").Append(SqlText(record.FISCAL_YEAR)).Append("' and REF_DTL_NO=").Append(record.DETAIL_SR_NO);
              DataTable dt_str = DB.ExecuteQuery(sqlstr1.ToString(), command);
                if (dt_str.Rows.Count > 0)
                {
                    // Thrown before anything is written, so a duplicate tax request leaves the
                    // voucher unchanged as far as this body is concerned.
                    throw new CustomException("Tax Already appplied on this record");
                }

                // The new row's number is the voucher's highest DETAIL_SR_NO plus one, counted
                // over the full five-part key including fiscal year. Example: rows 1 to 4 give 5;
                // an empty voucher gives 1 because NVL maps the null max to 0.
                sqlstr1 = new StringBuilder("select "+DBSyntax.NVL+"( MAX (DETAIL_SR_NO),0) DETAIL_SR_NO from GL_VOUCHER_DETAIL_T WHT");
                sqlstr1.Append("  where    WHT.ORG_ID ='").Append(SqlText(record.ORG_ID)).Append("' AND WHT.BRANCH_ID='").Append(SqlText(record.BRANCH_ID)).Append("' and  WHT.VOUCHER_TYPE='").Append(SqlText(record.VOUCHER_TYPE));
                sqlstr1.Append("' and  FISCAL_YEAR='").Append(SqlText(record.FISCAL_YEAR)).Append("' and WHT.Voucher_No ='").Append(SqlText(record.VOUCHER_NO)).Append("'");

                DataTable dt_list1 = DB.ExecuteQuery(sqlstr1.ToString(), command);
                int DETAIL_SR_NO = int.Parse(dt_list1.Rows[0]["DETAIL_SR_NO"].ToString()) + 1;
              
                StringBuilder sqlsb = new StringBuilder("Insert into  GL_VOUCHER_DETAIL_T( ");
                sqlsb.Append(" Org_ID ");
                sqlsb.Append(", BRANCH_ID  ");
                sqlsb.Append(", VOUCHER_TYPE  ");
                sqlsb.Append(", FISCAL_YEAR  ");
                sqlsb.Append(", VOUCHER_NO ");


                sqlsb.Append(", DETAIL_SR_NO ");
                sqlsb.Append(", COST_CENTER_CODE ");
                sqlsb.Append(", ROW_DESCRIPTION ");
                sqlsb.Append(", COA_CODE ");


                sqlsb.Append(", DEBIT_BASE_CURR ");
                sqlsb.Append(", CREDIT_BASE_CURR ");
                sqlsb.Append(", CURRENCY_CODE ");
                sqlsb.Append(", EXCHANGE_RATE     ");

                sqlsb.Append(", DEBIT_FOREIGN_CURR  ");
                sqlsb.Append(", CREDIT_FOREIGN_CURR ");
                sqlsb.Append(", CREATED_BY ");
                sqlsb.Append(", CREATION_DATE ");
                sqlsb.Append(", INSTRUMENT_TYPE ");

                sqlsb.Append(", INSTRUMENT_DATE ");
                sqlsb.Append(", INSTRUMENT_NUMBER ");
                sqlsb.Append(", INSTRUMENT_NARRATION ");
                sqlsb.Append(", MANUAL_TAG ");
                sqlsb.Append(", TAX_DETAIL_CODE ");





                sqlsb.Append(", POLICY_YEAR ");
                sqlsb.Append(", POLICY_NO ");
                sqlsb.Append(", ENDORSEMENT_NO ");
                sqlsb.Append(", CLAIM_NO ");
                sqlsb.Append(", BU ");

                sqlsb.Append(", LOB ");
                sqlsb.Append(", LOCATION ");
                sqlsb.Append(", EMPLOYEE ");
                sqlsb.Append(", CHANNEL ");
                sqlsb.Append(", AGENT ");
                // REF_DTL_NO receives record.DETAIL_SR_NO, the number of the row this tax applies
                // to, while the new row itself takes the computed DETAIL_SR_NO. The duplicate
                // check above reads this same link.
                sqlsb.Append(", REF_DTL_NO) ");


                sqlsb.Append(" values ( ");
                sqlsb.Append(" '").Append(SqlText(record.ORG_ID)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.BRANCH_ID)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.VOUCHER_TYPE)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.FISCAL_YEAR)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.VOUCHER_NO)).Append("' ");

                sqlsb.Append(" ,").Append(DETAIL_SR_NO).Append(" ");
                sqlsb.Append(" ,'").Append(SqlText(record.COST_CENTER_CODE)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.ROW_DESCRIPTION)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.COA_CODE)).Append("' ");

                // Amount and rate fields are appended without quotes, so their ToString text goes
                // straight into the statement as numbers.
                sqlsb.Append(" ,").Append(record.DEBIT_BASE_CURR).Append(" ");
                sqlsb.Append(" ,").Append(record.CREDIT_BASE_CURR).Append(" ");
                sqlsb.Append(" ,'").Append(SqlText(record.CURRENCY_CODE)).Append("' ");
                sqlsb.Append(" ,").Append(record.EXCHANGE_RATE).Append(" ");

                sqlsb.Append(" ,"+record.DEBIT_FOREIGN_CURR).Append(" ");
                sqlsb.Append(" ," + record.CREDIT_FOREIGN_CURR).Append(" ");
                
                sqlsb.Append(" ,'").Append(UserGlobals.GetUserName()).Append("' ");
                sqlsb.Append(" ,").Append(DateNow);


                sqlsb.Append(",'").Append(SqlText(record.INSTRUMENT_TYPE)).Append("' ");
                // INSTRUMENT_DATE must be text in DateFormats.DD_MM_YYYY; Oracle's TO_DATE turns
                // an empty string into NULL, so a missing date stores no date.
                sqlsb.Append(" ,TO_DATE('").Append(SqlText(record.INSTRUMENT_DATE)).Append("','"+ DateFormats.DD_MM_YYYY + "') ");
                sqlsb.Append(" ,'").Append(SqlText(record.INSTRUMENT_NUMBER)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.INSTRUMENT_NARRATION)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.MANUAL_TAG)).Append("' ");
                sqlsb.Append(" ," + record.TAX_DETAIL_CODE).Append(" ");


                sqlsb.Append(" ,'").Append(SqlText(record.POLICY_YEAR)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.POLICY_NO)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.ENDORSEMENT_NO)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.CLAIM_NO)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.BU)).Append("' ");


                sqlsb.Append(" ,'").Append(SqlText(record.LOB)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.LOCATION)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.EMPLOYEE)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.CHANNEL)).Append("' ");
                sqlsb.Append(" ,'").Append(SqlText(record.AGENT)).Append("' ");
                sqlsb.Append(" ,").Append(record.DETAIL_SR_NO).Append(" ");
                sqlsb.Append(" )");

                DB.ExecuteDML(sqlsb.ToString(), command);
            });
            transaction.ExecuteTransaction(body);
        }
        
        /// <summary>
        /// Checks that a voucher balances, first in total and then per dimension value. A null sum
        /// (no detail rows) counts as 0, so an empty voucher passes the total check. When totals
        /// match, each name in Dimensions is checked in order and the loop stops at the first
        /// failure.
        /// </summary>
        public ZealRestApiResponseDataModel VerifySumDebitAndCredit(VoucherHeaderModel model)
        {
            ZealRestApiResponseDataModel response = new ZealRestApiResponseDataModel();
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {

                // The fixed order decides which dimension failure is reported: BU is checked first
                // and AGENT last. These strings are spliced into SQL as column names by
                // ValidateDimensionBasisSum.
                string[] Dimensions = new[] { "BU", "POLICY_YEAR", "POLICY_NO", "ENDORSEMENT_NO", "CLAIM_NO", "LOB", "LOCATION", "EMPLOYEE", "CHANNEL", "AGENT" };

                StringBuilder sb1 = new StringBuilder(" SELECT SUM(DEBIT_BASE_CURR)SUM_DEBIT, SUM(CREDIT_BASE_CURR)SUM_CRED "
                    + "FROM   GL_VOUCHER_DETAIL_T ").Append(model.GetWhereCond);

                DataTable dtDimensions = DB.ExecuteQuery(sb1.ToString(),command);

                decimal sumDebit = Convert.IsDBNull(dtDimensions.Rows[0]["SUM_DEBIT"]) ? 0 : Convert.ToDecimal(dtDimensions.Rows[0]["SUM_DEBIT"] ?? 0);
                decimal sumCred = Convert.IsDBNull(dtDimensions.Rows[0]["SUM_CRED"]) ? 0 : Convert.ToDecimal(dtDimensions.Rows[0]["SUM_CRED"] ?? 0);

                // Exact decimal comparison, e.g. 100.50 and 100.5 match, while a difference of
                // 0.01 fails.
                if (sumDebit == sumCred)
                {
                    response.status = "true";
                    response.message = "Debit/Credit matched";
                    foreach (string refactor in Dimensions)
                    {

                        // Each call returns a new response that replaces the earlier one, so on
                        // success the message is the one produced for the last dimension checked,
                        // not "Debit/Credit matched". All dimension queries run on the same
                        // command.
                        response = ValidateDimensionBasisSum(refactor,command,model);
                        if (response.status == "false")
                        {
                            break;
                        }
                    }
                    
                    
                }
                else
                {
                    response.status = "false";
                    response.message = "Debit/Credit mis matched";
                }
            });
            transaction.ExecuteTransaction(body);
            
            return response;
        }

        /// <summary>
        /// Groups this voucher's detail rows by the given dimension column and requires debit equal
        /// credit within every value. Example for BU: A with 100/100 passes, B with 50/30 fails
        /// with "Debit(50)/Credit(30) not matched on Dimension Level (BU)." Rows with a null
        /// dimension are left out, and since Oracle stores '' as NULL, rows written with '' for a
        /// "null" dimension are left out too.
        /// </summary>
        public ZealRestApiResponseDataModel ValidateDimensionBasisSum(string DimensionName,OracleCommand command, VoucherHeaderModel model)
        {
            ZealRestApiResponseDataModel response = new ZealRestApiResponseDataModel();

            // DimensionName is placed into the statement as a column name, so it must be one of
            // the detail table's columns. NVL turns null sums into 0.
            StringBuilder sb1 = new StringBuilder(" SELECT " + DimensionName + " as DimensionValue, "+DBSyntax.NVL+"(SUM(DEBIT_BASE_CURR),0) SUM_DEBIT, "+DBSyntax.NVL+"(SUM(CREDIT_BASE_CURR),0) SUM_CRED "
                    + "FROM   GL_VOUCHER_DETAIL_T ").Append(model.GetWhereCond).Append(" and " + DimensionName +" is not null group by " + DimensionName + " ");
            DataTable dtDimensions = DB.ExecuteQuery(sb1.ToString(), command);
            if (dtDimensions.Rows.Count > 0)
            {
                for (int i = 0; i < dtDimensions.Rows.Count; i++)
                {
                    // The double values are used only to build the message text; the balance
                    // decision itself is made with decimals.
                    double sumDebit = Convert.ToDouble(dtDimensions.Rows[i]["SUM_DEBIT"]);
                    double sumCred = Convert.ToDouble(dtDimensions.Rows[i]["SUM_CRED"]);

                    if (!string.IsNullOrEmpty(dtDimensions.Rows[i]["SUM_DEBIT"].ToString()) && !string.IsNullOrEmpty(dtDimensions.Rows[i]["SUM_CRED"].ToString()))
                    {
                        if (Convert.ToDecimal(dtDimensions.Rows[i]["SUM_DEBIT"]) == Convert.ToDecimal(dtDimensions.Rows[i]["SUM_CRED"]))
                        {
                            // A matching group sets status true and the loop continues, so the
                            // message ends up showing the last matching group's totals when all
                            // groups pass.
                            response.status = "true";
                            response.message = "Debit(" + sumDebit + ")/Credit(" + sumCred + ") matched ";
                        }
                        else
                        {
                            response.status = "false";
                            response.message = "Debit(" + sumDebit + ")/Credit(" + sumCred + ") not matched on Dimension Level (" + DimensionName + ").";
                            break;
                        }
                    }
                    else
                    {
                        response.status = "false";
                        response.message = "Debit(" + sumDebit + ")/Credit(" + sumCred + ") not matched on Dimension Level (" + DimensionName + ").";
                        break;
                    }
                }
                
            }
            else
            {
                // No non-null values for this dimension means there is nothing to balance, so the
                // dimension passes.
                response.status = "true";
                response.message = "Debit/Credit matched";
            }
            return response;
        }
        /// <summary>
        /// Inserts a copy of a detail row under the next free DETAIL_SR_NO, in its own transaction.
        /// The literal string "null" in an optional field means no value: the policy fields then
        /// get SQL NULL and the dimension fields get '', which Oracle also stores as NULL.
        /// </summary>
        public void CopyAndInsertVoucherDetail(VoucherDetailModel record)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => { 
                // The next number is max+1 over organisation, branch, voucher number and voucher
                // type; fiscal year is not part of this filter, unlike SaveVOouhcerDetail. NVL
                // makes the first row of a voucher number 1.
                StringBuilder sb1 = new StringBuilder("select "+DBSyntax.NVL+"(max(DETAIL_SR_NO),0)+1 from GL_VOUCHER_DETAIL_T where ORG_ID='").Append(SqlText(record.ORG_ID)).Append("' and BRANCH_ID='").Append(SqlText(record.BRANCH_ID)).Append("' and VOUCHER_NO='").Append(SqlText(record.VOUCHER_NO)).Append("' and  VOUCHER_TYPE='").Append(SqlText(record.VOUCHER_TYPE)).Append("' ");
                int id = Convert.ToInt32(DB.ExecuteQuery(sb1.ToString(), command).Rows[0][0].ToString());
                string seqsql = DBSyntax.GetSysdateSyntax();
                sb1 = new StringBuilder("insert into GL_VOUCHER_DETAIL_T (");
                sb1.Append("DETAIL_SR_NO");
                sb1.Append(",ORG_ID");
                sb1.Append(", BRANCH_ID");
                sb1.Append(", VOUCHER_NO");
                sb1.Append(", VOUCHER_TYPE");
                sb1.Append(", FISCAL_YEAR");
                sb1.Append(", DEBIT_BASE_CURR");
                sb1.Append(", CREDIT_BASE_CURR");
                sb1.Append(", CURRENCY_CODE");
                sb1.Append(", DEBIT_FOREIGN_CURR");
                sb1.Append(", CREDIT_FOREIGN_CURR");
                sb1.Append(", CREATED_BY");
                sb1.Append(", CREATION_DATE");
                sb1.Append(", POLICY_YEAR");
                sb1.Append(", POLICY_NO");
                sb1.Append(", ENDORSEMENT_NO");
                sb1.Append(", CLAIM_NO");
                sb1.Append(", BU");
                sb1.Append(", CHANNEL");
                sb1.Append(", LOB");
                sb1.Append(", LOCATION");
                sb1.Append(", EMPLOYEE");
                sb1.Append(", AGENT");
                sb1.Append(", COA_CODE");
                sb1.Append(", COST_CENTER_CODE");
                sb1.Append(", EXCHANGE_RATE");
                sb1.Append(", ROW_DESCRIPTION");
                sb1.Append(", INSTRUMENT_TYPE");
                sb1.Append(", INSTRUMENT_DATE");
                sb1.Append(", INSTRUMENT_NUMBER");
                sb1.Append(", INSTRUMENT_NARRATION");
                sb1.Append(", MANUAL_TAG");
                sb1.Append(") values (");
                // Numeric columns are written as quoted literals here, relying on Oracle's
                // implicit conversion from text.
                sb1.Append(" '").Append(id).Append("'");
                sb1.Append(", '").Append(SqlText(record.ORG_ID)).Append("'");
                sb1.Append(", '").Append(SqlText(record.BRANCH_ID)).Append("'");
                sb1.Append(", '").Append(SqlText(record.VOUCHER_NO)).Append("'");
                sb1.Append(", '").Append(SqlText(record.VOUCHER_TYPE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.FISCAL_YEAR)).Append("'");
                sb1.Append(", '").Append(SqlText(record.DEBIT_BASE_CURR)).Append("'");
                sb1.Append(", '").Append(SqlText(record.CREDIT_BASE_CURR)).Append("'");
                sb1.Append(", '").Append(SqlText(record.CURRENCY_CODE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.DEBIT_FOREIGN_CURR)).Append("'");
                sb1.Append(", '").Append(SqlText(record.CREDIT_FOREIGN_CURR)).Append("'");
                sb1.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                sb1.Append(", ").Append(seqsql).Append(" ");

                // Compares with the four-letter text "null", not with a C# null; a C# null takes
                // the else branch and also ends as '' through SqlText.
                if (record.POLICY_YEAR=="null")
                {
                    sb1.Append(" ,NULL ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.POLICY_YEAR)).Append("'");
                }

                if (record.POLICY_NO == "null")
                {
                    sb1.Append(" ,NULL ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.POLICY_NO)).Append("'");
                }

                if (record.ENDORSEMENT_NO == "null")
                {
                    sb1.Append(" ,NULL ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.ENDORSEMENT_NO)).Append("'");
                }

                if (record.CLAIM_NO == "null")
                {
                    sb1.Append(" ,NULL ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.CLAIM_NO)).Append("'");
                }

                if (record.BU == "null")
                {
                    sb1.Append(" ,  '' ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.BU)).Append("'");
                }

                if (record.CHANNEL == "null")
                {
                    sb1.Append(" ,  '' ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.CHANNEL)).Append("'");
                }

                if (record.LOB == "null")
                {
                    sb1.Append(" ,  '' ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.LOB)).Append("'");
                }

                if (record.LOCATION == "null")
                {
                    sb1.Append(" ,  '' ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.LOCATION)).Append("'");
                }

                if (record.EMPLOYEE == "null")
                {
                    sb1.Append(" ,  '' ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.EMPLOYEE)).Append("'");
                }

                if (record.AGENT == "null")
                {
                    sb1.Append(" ,  '' ");
                }
                else
                {
                    sb1.Append(", '").Append(SqlText(record.AGENT)).Append("'");
                }

               

                sb1.Append(", '").Append(SqlText(record.COA_CODE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.COST_CENTER_CODE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.EXCHANGE_RATE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.ROW_DESCRIPTION)).Append("'");
                sb1.Append(", '").Append(SqlText(record.INSTRUMENT_TYPE)).Append("'");

                // A single space is the value GetVoucherDetail returns for a missing instrument
                // date, so a row copied from that result writes '' instead of passing a space to
                // TO_DATE.
                if (record.INSTRUMENT_DATE==" ")
                {
                    sb1.Append(" ,  '' ");
                }
                else
                {
                    sb1.Append(" ,   TO_DATE('").Append(SqlText(record.INSTRUMENT_DATE)).Append("','"+ DateFormats.DD_MM_YYYY + "') ");
                }               
                sb1.Append(", '").Append(SqlText(record.INSTRUMENT_NUMBER)).Append("'");
                sb1.Append(", '").Append(SqlText(record.INSTRUMENT_NARRATION)).Append("'");
                sb1.Append(", '").Append(SqlText(record.MANUAL_TAG)).Append("'");
                
                sb1.Append(") ");
             
                DB.ExecuteDML(sb1.ToString(), command);
            });
            transaction.ExecuteTransaction(body);
        }
        /// <summary>
        /// Copies a sub-ledger line onto a detail row in its own transaction. SL_SR_NO is max+1
        /// across the whole voucher (organisation, branch, number, type), not per detail row, and
        /// DETAIL_SR_NO is taken as given from the record, so the caller decides which detail row
        /// the copy belongs to.
        /// </summary>
        public void CopyAndInsertVoucherSubLedger(VoucherDetailModel record)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {
                StringBuilder sb1 = new StringBuilder("select "+DBSyntax.NVL+"(max(SL_SR_NO),0)+1 from GL_SUB_LEDGER_DETAIL_T where ORG_ID='").Append(SqlText(record.ORG_ID)).Append("' and BRANCH_ID='").Append(SqlText(record.BRANCH_ID)).Append("' and VOUCHER_NO='").Append(SqlText(record.VOUCHER_NO)).Append("' and  VOUCHER_TYPE='").Append(SqlText(record.VOUCHER_TYPE)).Append("'  ");
                int id = Convert.ToInt32(DB.ExecuteQuery(sb1.ToString(), command).Rows[0][0].ToString());
                string seqsql = DBSyntax.GetSysdateSyntax();
                sb1 = new StringBuilder("insert into GL_SUB_LEDGER_DETAIL_T (");
                sb1.Append("SL_SR_NO");
                sb1.Append(",DETAIL_SR_NO");
                sb1.Append(",ORG_ID");
                sb1.Append(", BRANCH_ID");
                sb1.Append(", VOUCHER_NO");
                sb1.Append(", VOUCHER_TYPE");
                sb1.Append(", FISCAL_YEAR");
                sb1.Append(", DEBIT_BASE_CURR");
                sb1.Append(", CREDIT_BASE_CURR");
                sb1.Append(", CURRENCY_CODE");
                sb1.Append(", DEBIT_FOREIGN_CURR");
                sb1.Append(", CREDIT_FOREIGN_CURR");
                sb1.Append(", CREATED_BY");
                sb1.Append(", CREATION_DATE");
                sb1.Append(", COA_CODE");
                sb1.Append(", COST_CENTER_CODE");
                sb1.Append(", EXCHANGE_RATE");
                sb1.Append(", SL_TYPE");
                sb1.Append(", SL_CODE");
                sb1.Append(") values (");
                sb1.Append(" '").Append(id).Append("'");
                // The target detail row number comes from the record unchanged; nothing here
                // checks that such a detail row exists.
                sb1.Append(", '").Append(record.DETAIL_SR_NO).Append("'");
                sb1.Append(", '").Append(SqlText(record.ORG_ID)).Append("'");
                sb1.Append(", '").Append(SqlText(record.BRANCH_ID)).Append("'");
                sb1.Append(", '").Append(SqlText(record.VOUCHER_NO)).Append("'");
                sb1.Append(", '").Append(SqlText(record.VOUCHER_TYPE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.FISCAL_YEAR)).Append("'");
                sb1.Append(", '").Append(SqlText(record.DEBIT_BASE_CURR)).Append("'");
                sb1.Append(", '").Append(SqlText(record.CREDIT_BASE_CURR)).Append("'");
                sb1.Append(", '").Append(SqlText(record.CURRENCY_CODE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.DEBIT_FOREIGN_CURR)).Append("'");
                sb1.Append(", '").Append(SqlText(record.CREDIT_FOREIGN_CURR)).Append("'");
                sb1.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                sb1.Append(", ").Append(seqsql).Append(" ");
                
                sb1.Append(", '").Append(SqlText(record.COA_CODE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.COST_CENTER_CODE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.EXCHANGE_RATE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.SL_TYPE)).Append("'");
                sb1.Append(", '").Append(SqlText(record.SL_CODE)).Append("'");
                sb1.Append(") ");
                DB.ExecuteDML(sb1.ToString(), command);
            });
            transaction.ExecuteTransaction(body);
        }

        /// <summary>
        /// Sets EXCLUDE_TAG, which GetAllVouchers and GetCreatedByUsers filter to 'N' and
        /// GetExludedApprovedVouchers filters to 'Y'. With Details present it updates all vouchers
        /// of one status in bulk; without it, it updates one voucher by its full key.
        /// </summary>
        public void ExcludeVoucher(VoucherHeaderModel recoord)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {
                
                if (recoord.Details != null)
                {
                    // Bulk mode: resets EXCLUDE_TAG to 'N' for every header of the organisation,
                    // branch and fiscal year of the first detail that has the header's
                    // VOUCHER_STATUS. Only Details[0] is read, so an empty collection fails on the
                    // index.
                    string sql = "Update GL_VOUCHER_HEADER_T  ";
                    sql = sql + "  Set EXCLUDE_TAG='N'";
                    sql = sql + "  where ORG_ID='" + SqlText(recoord.Details[0].ORG_ID) + "'";
                    sql = sql + "  and BRANCH_ID='" + SqlText(recoord.Details[0].BRANCH_ID) + "'";
                    sql = sql + "  and FISCAL_YEAR='" + SqlText(recoord.Details[0].FISCAL_YEAR) + "'";
                    
                     sql = sql + "  and VOUCHER_STATUS='" + SqlText(recoord.VOUCHER_STATUS) + "'";
                    DB.ExecuteDML(sql, command);
                    
                }

                else
                {
                    // Single mode: writes the record's own EXCLUDE_TAG to the one voucher matched
                    // by organisation, branch, number, fiscal year and type.
                    string sql = "Update GL_VOUCHER_HEADER_T  ";
                    sql = sql + "  Set EXCLUDE_TAG='" + SqlText(recoord.EXCLUDE_TAG) + "'";
                    sql = sql + "  where ORG_ID='" + SqlText(recoord.ORG_ID.ToString()) + "'";
                    sql = sql + "  and BRANCH_ID='" + SqlText(recoord.BRANCH_ID.ToString()) + "'";
                    sql = sql + "  and VOUCHER_NO='" + SqlText(recoord.VOUCHER_NO) + "'";
                    sql = sql + "  and FISCAL_YEAR='" + SqlText(recoord.FISCAL_YEAR) + "'";
                    sql = sql + "  and VOUCHER_TYPE='" + SqlText(recoord.VOUCHER_TYPE) + "'";

                    DB.ExecuteDML(sql, command);
                }
            });
            transaction.ExecuteTransaction(body);
        }
               
        /// <summary>
        /// Voucher search for one organisation and branch. A filter is added only when its input is
        /// set: empty strings, FiscalYear 0, ChannelId 0 and Status "0" mean no filter. Results
        /// come newest voucher date first.
        /// </summary>
        public DataTable GetLookUp( CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" WHT.ORG_ID, " + DBSyntax.NVL + "(VOUCHER_REF_NO,WHT.VOUCHER_NO) VOUCHER_REF_NO,WHT.VOUCHER_NO, to_char (wht.VOUCHER_DATE, '" + DateFormats.DD_MM_YYYY + "')  VOUCHER_DATE");
            sb.Append(",to_char(WHT.VOUCHER_DATE, 'yyyy/mm/dd') VOUCHER_DATE_Display,WHT.BRANCH_ID,WHT.VOUCHER_TYPE,WHT.MATRIX_ID, WHT.FISCAL_YEAR, " + DBSyntax.NVL + "( WHT.REVERSED_TAG, 'N') REVERSED_TAG");
            sb.Append(",  WHT.VOUCHER_NO, WHT.VOUCHER_AMOUNT,to_char(WHT.VOUCHER_DATE, 'DD-Mon-YY') VOUCHER_DATE, STH.VOUCHER_DESCRIPTION  TYPEDESCRIPTION");
            sb.Append(",  WHT.VOUCHER_DESCRIPTION VOUCHER_DESCRIPTION");

            sb.Append(", CASE WHEN NVL(WHT.REVERSED_TAG,'N')='R' THEN 'Reversed' ELSE det1.DESCRIPTION END AS VOUCHER_STATUS_DESC, WHT.VOUCHER_STATUS, " + DBSyntax.NVL + "(REVERSAL_REF_VCH_NO,'-') REFVOUCHERNO, WHT.CREATED_BY");
            sb.Append(", to_char(WHT.CREATION_DATE, 'YYYY-MM-DD  HH24:MI:SS') CREATION_DATE,STH.AUTO_TAG,WHT .DOC_REF_NO," + DBSyntax.NVL + "(WHT.MANUAL_TAG,'Y') MANUAL_TAG");
            sb.Append(", to_char(WHT.APPROVAL_DATE,'yyyy-mm-dd') APPROVAL_DATE");

            sb.Append(" from GL_VOUCHER_HEADER_T WHT ");
            sb.Append(" Inner join GL_VOUCHER_TYPE_T STH On   STH.ORG_ID = WHT.ORG_ID AND STH.VOUCHER_TYPE = WHT.VOUCHER_TYPE");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = '" + model.AppId + "' and STH1.SETUP_NAME = 'VOUCHER STATUS'");
            sb.Append(" left outer join  GEN_PARAM_SETUP_DTL_T  det1 on  DET1.ORG_ID = STH1.ORG_ID and DET1.Application_id = STH1.Application_id and det1.SETUP_ID = sth1.SETUP_ID  and det1.ABBREVIATION = WHT.VOUCHER_STATUS  ");

            sb.Append(" where WHT.ORG_ID ='" + model.OrgId + "' AND  WHT.BRANCH_ID='" + model.BranchId + "'");
            if (model.FiscalYear != 0)
                sb.Append(" AND  WHT.FISCAL_YEAR= '" + model.FiscalYear + "'");
            if (!string.IsNullOrEmpty(model.VoucherType))
                sb.Append(" AND  WHT.VOUCHER_TYPE= '" + SqlText(model.VoucherType) + "'");

            // Detail-level filters are collected apart from the header filters. Only when at least
            // one exists is an EXISTS subquery added, so a voucher matches when one single detail
            // row meets all of them together, and a search without them never touches the detail
            // table.
            StringBuilder sbDetail = new StringBuilder("");
            if (!string.IsNullOrEmpty(model.COACodeFrom))
                sbDetail.Append("\tand gvdt.COA_CODE='" + SqlText(model.COACodeFrom) + "' ");
            if (!string.IsNullOrEmpty(model.EmployeeIDStr))
                sbDetail.Append(" AND  GVDT.EMPLOYEE= '" + SqlText(model.EmployeeIDStr) + "'");
            if (!string.IsNullOrEmpty(model.PolicyNoFrom))
                sbDetail.Append(" AND  GVDT.POLICY_NO= '" + SqlText(model.PolicyNoFrom) + "'");
            if (!string.IsNullOrEmpty(model.LocationStr))
                sbDetail.Append(" AND  GVDT.LOCATION= '" + SqlText(model.LocationStr) + "'");
            if (model.ChannelId != 0)
                sbDetail.Append(" AND  GVDT.CHANNEL= '" + model.ChannelId + "'");
            if (!string.IsNullOrEmpty(model.AgentId))
                sbDetail.Append(" AND  GVDT.AGENT= '" + SqlText(model.AgentId) + "'");
            if (!string.IsNullOrEmpty(model.ClaimNo))
                sbDetail.Append(" AND  GVDT.CLAIM_NO= '" + SqlText(model.ClaimNo) + "'");


            if (sbDetail.Length > 0)
            {
                sb.Append("\tAND EXISTS (SELECT 'y' FROM GL_VOUCHER_DETAIL_T gvdt WHERE GVDT.ORG_ID = WHT.ORG_ID AND GVDT.BRANCH_ID = WHT.BRANCH_ID AND GVDT.VOUCHER_TYPE = WHT.VOUCHER_TYPE AND GVDT.VOUCHER_NO = WHT.VOUCHER_NO AND GVDT.FISCAL_YEAR = WHT.FISCAL_YEAR ");
                sb.Append(sbDetail.ToString());
                sb.Append(" ) ");
            }

                if (!string.IsNullOrEmpty(model.Status) && model.Status != "0")
                sb.Append(" AND det1.ABBREVIATION='" + SqlText(model.Status) + "' ");

            if (!string.IsNullOrEmpty(model.CREATED_BY))
                sb.Append(" AND  WHT.Created_By= '" + SqlText(model.CREATED_BY) + "'");

            // A date range is applied only when both ends are given; one end alone is ignored. The
            // dates must be in DateFormats.DD_MM_YYYY, and trunc drops the time so the end date is
            // included.
            if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
                sb.Append(" AND trunc(WHT.VOUCHER_DATE)  between  TO_DATE('" + SqlText(model.DateFrom) + "', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('" + SqlText(model.DateTo) + "', '" + DateFormats.DD_MM_YYYY + "')  ");

            if (!string.IsNullOrEmpty(model.AdviceNoFrom) && !string.IsNullOrEmpty(model.AdviceNoTo))
                sb.Append(" AND WHT.ADVICE_NO between '" + SqlText(model.AdviceNoFrom) + "' and '" + SqlText(model.AdviceNoTo) + "' ");

            // Filters on VOUCHER_REF_NO, the displayed reference, not on VOUCHER_NO. As with the
            // advice numbers, both ends are needed.
            if (!string.IsNullOrEmpty(model.VoucherNoFrom) && !string.IsNullOrEmpty(model.VoucherNoTo))
                sb.Append(" AND WHT.VOUCHER_REF_NO between '" + SqlText(model.VoucherNoFrom) + "' and '" + SqlText(model.VoucherNoTo) + "' ");
                
                // VoucherNature "N" keeps vouchers whose MANUAL_TAG is null or 'Y', "Y" keeps
                // those whose MANUAL_TAG is 'N', and any other value keeps both.
                if (model.VoucherNature == "N")
                sb.Append(" AND "+DBSyntax.NVL+"(WHT.MANUAL_TAG,'Y')='Y' ");
            if (model.VoucherNature == "Y")
                sb.Append(" AND WHT.MANUAL_TAG='N' ");

            // The VoucherDescription input is matched as a substring of DOC_REF_NO, not of the
            // description column.
            if (!string.IsNullOrEmpty(model.VoucherDescription))
                sb.Append(" AND WHT.DOC_REF_NO LIKE '%" + SqlText(model.VoucherDescription) + "%'");

            // VOUCHER_NO*1 sorts numbers by value, e.g. 10 before 9 in descending order instead of
            // the text order, which requires every VOUCHER_NO to be numeric text.
            sb.Append(" order by WHT.VOUCHER_DATE desc , WHT.VOUCHER_TYPE, WHT.VOUCHER_NO *1 desc ");
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Builds the voucher print query from three strings (S select list, A FROM clause, B WHERE
        /// and ORDER BY) and returns both the SQL text and its data in a GLReportDataModel. The
        /// result has one row per detail row, or one per sub-ledger line when the detail row has
        /// several.
        /// </summary>
        public GLReportDataModel GetPDFData(VoucherHeaderModel model, int AppId)
        {
            string A = "GL_VOUCHER_DETAIL_T   WHT ";
            // The instrument-type setup is looked up with application id 8, while the status and
            // sub-ledger type lookups below use the AppId parameter.
            A += " LEFT OUTER JOIN GEN_PARAM_SETUPHD_T GPH ON WHT.ORG_ID  = GPH.ORG_ID AND GPH.APPLICATION_ID  = 8 AND GPH.SETUP_NAME  = 'INSTRUMENT TYPE' LEFT JOIN GEN_PARAM_SETUP_DTL_T GPD ON GPH.ORG_ID =GPD.ORG_ID  AND GPH.APPLICATION_ID=GPD.APPLICATION_ID AND GPH.SETUP_ID=GPD.SETUP_ID AND WHT.INSTRUMENT_TYPE = GPD.ABBREVIATION";
            A += " Inner join GL_VOUCHER_HEADER_T VH  on vh.ORG_ID = wht.ORG_ID and VH.BRANCH_ID = WHT.BRANCH_ID  and VH.VOUCHER_TYPE = WHT.VOUCHER_TYPE and VH.FISCAL_YEAR = WHT.FISCAL_YEAR and vh.VOUCHER_NO=wht.VOUCHER_NO ";
            // Left join to the sub-ledger lines of the same detail row: a detail row with three
            // sub-ledger lines appears three times, and one without lines appears once with null
            // sub-ledger columns.
            A += " left outer join GL_SUB_LEDGER_DETAIL_T sd  on sd.ORG_ID = wht.ORG_ID and sd.BRANCH_ID = WHT.BRANCH_ID  and sd.VOUCHER_TYPE = WHT.VOUCHER_TYPE and sd.FISCAL_YEAR = WHT.FISCAL_YEAR and sd.VOUCHER_NO=wht.VOUCHER_NO and sd.DETAIL_SR_NO=wht.DETAIL_SR_NO ";
            A += " left outer join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE";
            A += " Inner join GL_VOUCHER_TYPE_T STH1 on STH1.ORG_ID = WHT.ORG_ID AND STH1.VOUCHER_TYPE = WHT.VOUCHER_TYPE";
            A += " left outer join CHART_OF_ACCOUNT_GL_T coa on  coa.ORG_ID = VH.ORG_ID and coa.coa_code = wht.COa_COde ";
            A += " left outer join GEN_PARAM_SETUPHD_T STH2 on STH2.ORG_ID = WHT.ORG_ID and STH2.Application_id =" + AppId + " and STH2.SETUP_NAME = 'VOUCHER STATUS'";
            A += " left outer join  GEN_PARAM_SETUP_DTL_T  det2 on DET2.ORG_ID = STH2.ORG_ID and det2.Application_id =STH2.Application_id  and det2.SETUP_ID = sth2.SETUP_ID   and det2.ABBREVIATION = vh.VOUCHER_STATUS   ";
            A += " INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = wht.org_id) ";
            A += " left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = " + AppId + " and STH.SETUP_NAME = 'SUBLEDGER TYPE' ";
            A += " left outer join GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = sd.SL_TYPE ";
            A += " left outer join GL_SUBLEDGER_ACCOUNTS  det3 on det3.ORG_ID = wht.ORG_ID and  det3.SL_TYPE = 'EMP' and   det3.SL_CODE = WHT.EMPLOYEE";
            A += " left outer join GL_SUBLEDGER_ACCOUNTS  det4 on det4.ORG_ID = sd.ORG_ID and  det4.SL_TYPE = sd.SL_TYPE and   det4.SL_CODE = sd.SL_CODE";
            A += " LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU";
            A += " LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB";
            A += " LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=WHT.ORG_ID AND BS.SL_CODE=WHT.LOCATION and BS.SL_TYPE='LOC' ";
            A += " LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL";
            A += " LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ";
            // The branch table is joined by comma with no join condition; B restricts it to the
            // model's BRANCH_ID, so each detail row meets just that branch's row and gains its
            // description.
            A += "  ,tk_branch_setup_t br ";

            string B = model.GetWhereCondWithAlias("VH");
            B =B+ " and br.branch_id= '" + SqlText(model.BRANCH_ID) + "'";
            B += " order by WHT.DETAIL_SR_NO";

            // Agent sub-ledger codes are printed as 'AGT-' plus the code left-padded with zeros to
            // seven characters, e.g. 123 becomes AGT-0000123. Other sub-ledger types print the
            // code as stored.
            string S = "br.branch_desc,org.ORG_DESC,WHT.ORG_ID,VH.VOUCHER_REF_NO, VH.VOUCHER_DESCRIPTION, COA_DESC, to_char(VH.VOUCHER_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') VOUCHER_DATE, WHT.BRANCH_ID, WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR,WHT.DETAIL_SR_NO, NVL(WHT.MANUAL_TAG,'Y') MANUAL_TAG, VH.CREATED_BY,  VH.VERIFIED_BY, VH.APPROVED_BY, VH.VERIFIED_BY,  det2.DESCRIPTION VOUCHER_STATUS_DESC,case WHEN sd.sl_type='AGT' AND sd.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(sd.SL_CODE,7,'0')  ELSE sd.SL_CODE END SL_CODE,det4.SL_DESC, ";
            // Amounts prefer the sub-ledger line's values and fall back to the detail row's values
            // when there is no line, so split detail rows print each line's share.
            S += " det1.DESCRIPTION SUBLEDGER_TYPE_DESC,det3.SL_DESC SL_DESCRIPTION , WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION ,STH1.VOUCHER_DESCRIPTION VOUCHER_TYPE_DESCRIPTION,nvl(STH1.PRINT_AUDIT_TRAIL ,'Y') PRINT_AUDIT_TRAIL,   wht.COST_CENTER_CODe,    wht.COA_CODE, nvl(sd.DEBIT_BASE_CURR, wht.DEBIT_BASE_CURR) DEBIT_BASE_CURR,   nvl(sd.CREDIT_BASE_CURR,wht.CREDIT_BASE_CURR) CREDIT_BASE_CURR, nvl(sd.DEBIT_FOREIGN_CURR,wht.DEBIT_FOREIGN_CURR) DEBIT_FOREIGN_CURR,nvl(sd.CREDIT_FOREIGN_CURR,wht.CREDIT_FOREIGN_CURR) CREDIT_FOREIGN_CURR , wht.CURRENCY_CODE, wht.EXCHANGE_RATE, WHT.INSTRUMENT_TYPE,   WHT.DETAIL_SR_NO  ";
            S += ",WHT.BU,WHT.LOB,WHT.LOCATION,WHT.EMPLOYEE,WHT.POLICY_NO,WHT.POLICY_YEAR,WHT.ENDORSEMENT_NO,DC.CHANNEL_SHORT_CODE CHANNEL,case when WHT.AGENT is not null then 'AGT-'||LPAD(WHT.AGENT,7,'0') else NULL END AGENT,WHT.CLAIM_NO";

            S += " ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC LOCATION_NAME,DC.CHANNEL_NAME,A.AGENT_NAME,VH.DOC_REF_NO,to_char(WHT.INSTRUMENT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') INSTRUMENT_DATE, WHT.INSTRUMENT_TYPE, GPD.DESCRIPTION INSTRUMENT_TYPE_DESC, WHT.INSTRUMENT_NUMBER";


            string query = new StringBuilder("select ").Append(S.ToString()).Append(" from ").Append(A.ToString()).Append(" ").Append(B.ToString()).ToString();
            GLReportDataModel obj = new GLReportDataModel();
            // The SQL text is returned next to the data for the caller's use.
            obj.query = query.ToString();
            obj.data = DB.ExecuteQuery(query.ToString());
            return obj;

        }

        /// <summary>
        /// Reads one header by its five-part key: organisation, branch, voucher number, type and
        /// fiscal year. No match gives an empty table.
        /// </summary>
        public DataTable GetVoucherHeader(VoucherHeaderModel model)
        {
            StringBuilder sb = new StringBuilder("select ORG_ID,BRANCH_ID,VOUCHER_TYPE,FISCAL_YEAR,VOUCHER_NO,to_char(VOUCHER_DATE, '"+DateFormats.DD_MM_YYYY+"') VOUCHER_DATE,VOUCHER_AMOUNT,VOUCHER_DESCRIPTION,VOUCHER_STATUS,VOUCHER_REF_NO ");
            sb.Append(" from GL_VOUCHER_HEADER_T");
            sb.Append(" WHERE ORG_ID = '").Append(SqlText(model.ORG_ID)).Append("' AND BRANCH_ID = '").Append(SqlText(model.BRANCH_ID)).Append("' AND VOUCHER_NO ='").Append(SqlText(model.VOUCHER_NO)).Append("' AND VOUCHER_TYPE = '").Append(SqlText(model.VOUCHER_TYPE)).Append("' AND FISCAL_YEAR = '").Append(SqlText(model.FISCAL_YEAR)).Append("'");

            return DB.ExecuteQuery(sb.ToString());
            
        }
        /// <summary>
        /// Adds a detail row, or replaces it when DETAIL_SR_NO is positive, inside one transaction.
        /// Editing deletes the row with its sub-ledger and offset rows and inserts them again with
        /// fresh max+1 numbers, so an edited row can change number: with rows 1, 2 and 3, editing
        /// row 2 yields row 4, while editing row 3 yields 3 again.
        /// </summary>
        public VoucherDetailModel AddVoucherDetail(VoucherDetailModel record)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {

                if (record.DETAIL_SR_NO > 0)
                {
                    DeleteInSubLedger(record, command);
                    DeleteInVoucherDetail(record, command);
                }

                #region SOP Validations and Actions
                // Runs before the validations and inserts, with the record and the transaction's
                // command, so anything it sets on the record is what gets inserted.
                AdviceHeaderUtility.SetForeignCurrencyValues(record, command);
                string orgId = record.ORG_ID;
                string coaCode = record.COA_CODE;
                // Only BU, LOCATION, LOB and EMPLOYEE are passed to the dimension validations;
                // policy, claim, channel and agent are not checked here.
                Dictionary<string, string> coaDimensions = new Dictionary<string, string>();
                coaDimensions.Add("BU", record.BU);
                coaDimensions.Add("LOCATION", record.LOCATION);
                coaDimensions.Add("LOB", record.LOB);
                coaDimensions.Add("EMPLOYEE", record.EMPLOYEE);
                AdviceHeaderUtility.ValidateCOADimensions(orgId, coaCode, coaDimensions, command);
                AdviceHeaderUtility.ValidateMandatoryDimensions(orgId, coaDimensions, command);
                #endregion

                int detail_sr_no = 0, offset_sr_no = 0;

                // The detail row is inserted only when it carries a debit or credit above zero.
                // Otherwise detail_sr_no stays 0, and any sub-ledger or offset rows below are
                // linked to number 0.
                if (record.DEBIT_BASE_CURR > 0 || record.CREDIT_BASE_CURR > 0) { detail_sr_no = InsertInVoucherDetail(record, command); }
                // An empty SL_CODE or the literal "null" means no sub-ledger line. After the line
                // is inserted, UpdateLedgerFlag marks the detail row with SUBLEDGER_FLAG 'Y'.
                if (!string.IsNullOrEmpty(record.SL_CODE) && record.SL_CODE != "null") { InsertInSubLedger(record, detail_sr_no, command); UpdateLedgerFlag(record, detail_sr_no, command); }

                // An offset account adds a mirror row with debit and credit swapped, linked to the
                // main row through REFRENCE_SR_NO. Example: debit 100 on account X with offset Y
                // gives row 1 debit 100 on X and row 2 credit 100 on Y pointing to 1.
                if (!string.IsNullOrEmpty(record.OFFSET_COA_CODE) && record.OFFSET_COA_CODE != "null") { offset_sr_no = InsertInReverseVoucherDetail(record, detail_sr_no, command); }
                // The offset sub-ledger line is attached to the offset row (offset_sr_no) and
                // points back to the main row, and the offset row is then flagged.
                if (!string.IsNullOrEmpty(record.OFFSET_SL_CODE) && record.OFFSET_SL_CODE != "null") { InsertInReverseSubLedger(record, offset_sr_no, detail_sr_no, command); UpdateLedgerFlag(record, offset_sr_no, command); }

            });
            transaction.ExecuteTransaction(body);
            // Returns the same record object that was passed in.
            return record;
        }
        
        /// <summary>
        /// Inserts one detail row on the caller's command and returns its new DETAIL_SR_NO so the
        /// caller can link sub-ledger and offset rows to it. The number is max+1 over organisation,
        /// branch, voucher number and type.
        /// </summary>
        public static int InsertInVoucherDetail(VoucherDetailModel record, OracleCommand command)
        {
            string seqsql = DBSyntax.GetSysdateSyntax();
            StringBuilder sb1 = new StringBuilder("select "+DBSyntax.NVL+"(max(DETAIL_SR_NO),0)+1 from GL_VOUCHER_DETAIL_T where ORG_ID='").Append(SqlText(record.ORG_ID)).Append("' and BRANCH_ID='").Append(SqlText(record.BRANCH_ID)).Append("' and VOUCHER_NO='").Append(SqlText(record.VOUCHER_NO)).Append("' and  VOUCHER_TYPE='").Append(SqlText(record.VOUCHER_TYPE)).Append("' ");
            int id = Convert.ToInt32(DB.ExecuteQuery(sb1.ToString(), command).Rows[0][0].ToString());
            sb1 = new StringBuilder("insert into GL_VOUCHER_DETAIL_T (");
            sb1.Append("DETAIL_SR_NO");
            sb1.Append(",ORG_ID");
            sb1.Append(", BRANCH_ID");
            sb1.Append(", VOUCHER_NO");
            sb1.Append(", VOUCHER_TYPE");
            sb1.Append(", FISCAL_YEAR");
            sb1.Append(", DEBIT_BASE_CURR");
            sb1.Append(", CREDIT_BASE_CURR");
            sb1.Append(", CURRENCY_CODE");
            sb1.Append(", DEBIT_FOREIGN_CURR");
            sb1.Append(", CREDIT_FOREIGN_CURR");
            sb1.Append(", CREATED_BY");
            sb1.Append(", CREATION_DATE");
            sb1.Append(", BU");
            sb1.Append(", LOB");
            sb1.Append(", LOCATION");
            sb1.Append(", EMPLOYEE");
            sb1.Append(", COA_CODE");
            sb1.Append(", SL_TYPE");
            sb1.Append(", SL_CODE");
            sb1.Append(", COST_CENTER_CODE");
            sb1.Append(", EXCHANGE_RATE");
            sb1.Append(", ROW_DESCRIPTION");
            sb1.Append(", OFFSET_COA_CODE");
            sb1.Append(", OFFSET_SL_CODE");
            sb1.Append(", OFFSET_SL_TYPE");
            sb1.Append(", INSTRUMENT_TYPE");
            sb1.Append(", INSTRUMENT_DATE");
            sb1.Append(", INSTRUMENT_NUMBER");
            sb1.Append(") values (");
            sb1.Append(" '").Append(id).Append("'");
            sb1.Append(", '").Append(SqlText(record.ORG_ID)).Append("'");
            sb1.Append(", '").Append(SqlText(record.BRANCH_ID)).Append("'");
            sb1.Append(", '").Append(SqlText(record.VOUCHER_NO)).Append("'");
            sb1.Append(", '").Append(SqlText(record.VOUCHER_TYPE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.FISCAL_YEAR)).Append("'");
            sb1.Append(", '").Append(SqlText(record.DEBIT_BASE_CURR)).Append("'");
            sb1.Append(", '").Append(SqlText(record.CREDIT_BASE_CURR)).Append("'");
            sb1.Append(", '").Append(SqlText(record.CURRENCY_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.DEBIT_FOREIGN_CURR)).Append("'");
            sb1.Append(", '").Append(SqlText(record.CREDIT_FOREIGN_CURR)).Append("'");
            sb1.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
            sb1.Append(", ").Append(seqsql).Append(" ");
          
            // The literal "null" from the client writes '' for the four dimension columns, which
            // Oracle stores as NULL.
            if (record.BU == "null")
            { sb1.Append(" ,  '' "); }
            else { sb1.Append(", '").Append(SqlText(record.BU)).Append("'"); }

            if (record.LOB == "null")
            { sb1.Append(" ,  '' "); }
            else { sb1.Append(", '").Append(SqlText(record.LOB)).Append("'"); }

            if (record.LOCATION == "null")
            { sb1.Append(" ,  '' "); }
            else { sb1.Append(", '").Append(SqlText(record.LOCATION)).Append("'"); }

            if (record.EMPLOYEE == "null")
            { sb1.Append(" ,  '' "); }
            else { sb1.Append(", '").Append(SqlText(record.EMPLOYEE)).Append("'"); }


            sb1.Append(", '").Append(SqlText(record.COA_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.SL_TYPE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.SL_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.COST_CENTER_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.EXCHANGE_RATE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.ROW_DESCRIPTION)).Append("'");
            // The offset account and sub-ledger fields are stored on the main row as well, and
            // GetVoucherDetail1 reads them back with their descriptions.
            sb1.Append(", '").Append(SqlText(record.OFFSET_COA_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.OFFSET_SL_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.OFFSET_SL_TYPE)).Append("'");

            if (record.INSTRUMENT_TYPE == "null")
            { sb1.Append(" ,''"); }
            else {sb1.Append(", '").Append(SqlText(record.INSTRUMENT_TYPE)).Append("'");}

            // "null" means no instrument date; any other text must match DateFormats.DD_MM_YYYY
            // for TO_DATE.
            if (record.INSTRUMENT_DATE == "null")
            { sb1.Append(" ,''"); }
            else { sb1.Append(", TO_DATE('").Append(SqlText(record.INSTRUMENT_DATE)).Append("','"+ DateFormats.DD_MM_YYYY + "')"); }

            if (record.INSTRUMENT_NUMBER == "null")
            { sb1.Append(" ,''"); }
            else { sb1.Append(", '").Append(SqlText(record.INSTRUMENT_NUMBER)).Append("'"); }

            sb1.Append(") ");
            DB.ExecuteDML(sb1.ToString(), command);
            return id;
        }
        /// <summary>
        /// Inserts the offset row for a detail row on the caller's command and returns its number.
        /// Debit and credit are swapped in both base and foreign currency, e.g. debit 100 / credit
        /// 0 becomes debit 0 / credit 100, and the account and sub-ledger come from the OFFSET_
        /// fields.
        /// </summary>
        public static int InsertInReverseVoucherDetail(VoucherDetailModel record, int Detail_SR_NO, OracleCommand command)
        {
            string seqsql = DBSyntax.GetSysdateSyntax();
            StringBuilder sb1 = new StringBuilder("select "+DBSyntax.NVL+"(max(DETAIL_SR_NO),0)+1 from GL_VOUCHER_DETAIL_T where ORG_ID='").Append(SqlText(record.ORG_ID)).Append("' and BRANCH_ID='").Append(SqlText(record.BRANCH_ID)).Append("' and VOUCHER_NO='").Append(SqlText(record.VOUCHER_NO)).Append("' and  VOUCHER_TYPE='").Append(SqlText(record.VOUCHER_TYPE)).Append("' ");
            int id = Convert.ToInt32(DB.ExecuteQuery(sb1.ToString(), command).Rows[0][0].ToString());
            sb1 = new StringBuilder("insert into GL_VOUCHER_DETAIL_T (");
            sb1.Append("DETAIL_SR_NO");
            sb1.Append(",ORG_ID");
            sb1.Append(", BRANCH_ID");
            sb1.Append(", VOUCHER_NO");
            sb1.Append(", VOUCHER_TYPE");
            sb1.Append(", FISCAL_YEAR");
            sb1.Append(", DEBIT_BASE_CURR");
            sb1.Append(", CREDIT_BASE_CURR");
            sb1.Append(", CURRENCY_CODE");
            sb1.Append(", DEBIT_FOREIGN_CURR");
            sb1.Append(", CREDIT_FOREIGN_CURR");
            sb1.Append(", CREATED_BY");
            sb1.Append(", CREATION_DATE");
            sb1.Append(", BU");
            sb1.Append(", LOB");
            sb1.Append(", LOCATION");
            sb1.Append(", EMPLOYEE");
            sb1.Append(", COA_CODE");
            sb1.Append(", SL_TYPE");
            sb1.Append(", SL_CODE");
            sb1.Append(", COST_CENTER_CODE");
            sb1.Append(", EXCHANGE_RATE");
            sb1.Append(", ROW_DESCRIPTION");
            sb1.Append(", REFRENCE_SR_NO");
            sb1.Append(", INSTRUMENT_TYPE");
            sb1.Append(", INSTRUMENT_DATE");
            sb1.Append(", INSTRUMENT_NUMBER");
            sb1.Append(") values (");
            sb1.Append(" '").Append(id).Append("'");
            sb1.Append(", '").Append(SqlText(record.ORG_ID)).Append("'");
            sb1.Append(", '").Append(SqlText(record.BRANCH_ID)).Append("'");
            sb1.Append(", '").Append(SqlText(record.VOUCHER_NO)).Append("'");
            sb1.Append(", '").Append(SqlText(record.VOUCHER_TYPE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.FISCAL_YEAR)).Append("'");
            // CREDIT_BASE_CURR is written to the DEBIT_BASE_CURR column and the reverse; the
            // foreign amounts below are swapped the same way.
            sb1.Append(", '").Append(SqlText(record.CREDIT_BASE_CURR)).Append("'");
            sb1.Append(", '").Append(SqlText(record.DEBIT_BASE_CURR)).Append("'");
            sb1.Append(", '").Append(SqlText(record.CURRENCY_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.CREDIT_FOREIGN_CURR)).Append("'");
            sb1.Append(", '").Append(SqlText(record.DEBIT_FOREIGN_CURR)).Append("'");
            sb1.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
            sb1.Append(", ").Append(seqsql).Append(" ");

            if (record.BU == "null")
            { sb1.Append(" ,  '' "); }
            else { sb1.Append(", '").Append(SqlText(record.BU)).Append("'"); }

            if (record.LOB == "null")
            { sb1.Append(" ,  '' "); }
            else { sb1.Append(", '").Append(SqlText(record.LOB)).Append("'"); }

            if (record.LOCATION == "null")
            { sb1.Append(" ,  '' "); }
            else { sb1.Append(", '").Append(SqlText(record.LOCATION)).Append("'"); }

            if (record.EMPLOYEE == "null")
            { sb1.Append(" ,  '' "); }
            else { sb1.Append(", '").Append(SqlText(record.EMPLOYEE)).Append("'"); }


            // The offset account, type and code go into COA_CODE, SL_TYPE and SL_CODE, in the same
            // order as the column list.
            sb1.Append(", '").Append(SqlText(record.OFFSET_COA_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.OFFSET_SL_TYPE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.OFFSET_SL_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.COST_CENTER_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.EXCHANGE_RATE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.ROW_DESCRIPTION)).Append("'");
            // REFRENCE_SR_NO holds the main row's number; DeleteInVoucherDetail uses this link to
            // remove the offset row together with the main row.
            sb1.Append(", '").Append(Detail_SR_NO).Append("'");

            if (record.INSTRUMENT_TYPE == "null")
            { sb1.Append(" , ''"); }
            else { sb1.Append(", '").Append(SqlText(record.INSTRUMENT_TYPE)).Append("'"); }

            if (record.INSTRUMENT_DATE == "null")
            { sb1.Append(" ,''"); }
            else { sb1.Append(", TO_DATE('").Append(SqlText(record.INSTRUMENT_DATE)).Append("','" + DateFormats.DD_MM_YYYY + "')"); }

            if (record.INSTRUMENT_NUMBER == "null")
            { sb1.Append(" ,''"); }
            else { sb1.Append(", '").Append(SqlText(record.INSTRUMENT_NUMBER)).Append("'"); }

            sb1.Append(") ");

            DB.ExecuteDML(sb1.ToString(), command);
            return id;
        }
        /// <summary>
        /// Inserts a sub-ledger line for a detail row on the caller's command and returns its
        /// SL_SR_NO, numbered max+1 across the voucher. Amounts, account and cost centre are copied
        /// from the detail record, so the line carries the whole detail amount.
        /// </summary>
        public static int InsertInSubLedger(VoucherDetailModel record, int Detail_SR_NO, OracleCommand command)
        {
            StringBuilder sb1 = new StringBuilder("select "+DBSyntax.NVL+"(max(SL_SR_NO),0)+1 from GL_SUB_LEDGER_DETAIL_T where ORG_ID='").Append(SqlText(record.ORG_ID)).Append("' and BRANCH_ID='").Append(SqlText(record.BRANCH_ID)).Append("' and VOUCHER_NO='").Append(SqlText(record.VOUCHER_NO)).Append("' and  VOUCHER_TYPE='").Append(SqlText(record.VOUCHER_TYPE)).Append("'  ");
            int id = Convert.ToInt32(DB.ExecuteQuery(sb1.ToString(), command).Rows[0][0].ToString());
            string seqsql = DBSyntax.GetSysdateSyntax();
            sb1 = new StringBuilder("insert into GL_SUB_LEDGER_DETAIL_T (");
            sb1.Append("SL_SR_NO");
            sb1.Append(",DETAIL_SR_NO");
            sb1.Append(",ORG_ID");
            sb1.Append(", BRANCH_ID");
            sb1.Append(", VOUCHER_NO");
            sb1.Append(", VOUCHER_TYPE");
            sb1.Append(", FISCAL_YEAR");
            sb1.Append(", DEBIT_BASE_CURR");
            sb1.Append(", CREDIT_BASE_CURR");
            sb1.Append(", CURRENCY_CODE");
            sb1.Append(", DEBIT_FOREIGN_CURR");
            sb1.Append(", CREDIT_FOREIGN_CURR");
            sb1.Append(", CREATED_BY");
            sb1.Append(", CREATION_DATE");
            sb1.Append(", COST_CENTER_CODE");
            sb1.Append(", EXCHANGE_RATE");
            sb1.Append(", COA_CODE");
            sb1.Append(", SL_TYPE");
            sb1.Append(", SL_CODE");
            // REFRENCE_SR_NO is set to the same detail number as DETAIL_SR_NO, so
            // DeleteInSubLedger's reference delete also matches this line.
            sb1.Append(", REFRENCE_SR_NO");
            sb1.Append(") values (");
            sb1.Append(" '").Append(id).Append("'");
            sb1.Append(", '").Append(Detail_SR_NO).Append("'");
            sb1.Append(", '").Append(SqlText(record.ORG_ID)).Append("'");
            sb1.Append(", '").Append(SqlText(record.BRANCH_ID)).Append("'");
            sb1.Append(", '").Append(SqlText(record.VOUCHER_NO)).Append("'");
            sb1.Append(", '").Append(SqlText(record.VOUCHER_TYPE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.FISCAL_YEAR)).Append("'");
            // Decimal amounts are appended as text inside quotes, relying on Oracle's conversion
            // from text to number.
            sb1.Append(", '").Append(record.DEBIT_BASE_CURR).Append("'");
            sb1.Append(", '").Append(record.CREDIT_BASE_CURR).Append("'");            
            sb1.Append(", '").Append(SqlText(record.CURRENCY_CODE)).Append("'");
            sb1.Append(", '").Append(record.DEBIT_FOREIGN_CURR).Append("'");
            sb1.Append(", '").Append(record.CREDIT_FOREIGN_CURR).Append("'");
            sb1.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
            sb1.Append(", ").Append(seqsql).Append(" ");
            
            sb1.Append(", '").Append(SqlText(record.COST_CENTER_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.EXCHANGE_RATE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.COA_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.SL_TYPE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.SL_CODE)).Append("'");
            sb1.Append(", '").Append(Detail_SR_NO).Append("'");
            sb1.Append(") ");
            DB.ExecuteDML(sb1.ToString(), command);
            return id;

        }
        /// <summary>
        /// Inserts the sub-ledger line for an offset row. Detail_SR_NO2 is the offset row's number
        /// and becomes DETAIL_SR_NO; Detail_SR_NO is the main row's number and becomes
        /// REFRENCE_SR_NO. Amounts are swapped as in the offset detail row, and account and
        /// sub-ledger come from the OFFSET_ fields.
        /// </summary>
        public static int InsertInReverseSubLedger(VoucherDetailModel record, int Detail_SR_NO2, int Detail_SR_NO, OracleCommand command)
        {
            StringBuilder sb1 = new StringBuilder("select " + DBSyntax.NVL + "(max(SL_SR_NO),0)+1 from GL_SUB_LEDGER_DETAIL_T where ORG_ID='").Append(SqlText(record.ORG_ID)).Append("' and BRANCH_ID='").Append(SqlText(record.BRANCH_ID)).Append("' and VOUCHER_NO='").Append(SqlText(record.VOUCHER_NO)).Append("' and  VOUCHER_TYPE='").Append(SqlText(record.VOUCHER_TYPE)).Append("'  ");
            int id = Convert.ToInt32(DB.ExecuteQuery(sb1.ToString(), command).Rows[0][0].ToString());
            string seqsql = DBSyntax.GetSysdateSyntax();
            sb1 = new StringBuilder("insert into GL_SUB_LEDGER_DETAIL_T (");
            sb1.Append("SL_SR_NO");
            sb1.Append(",DETAIL_SR_NO");
            sb1.Append(",ORG_ID");
            sb1.Append(", BRANCH_ID");
            sb1.Append(", VOUCHER_NO");
            sb1.Append(", VOUCHER_TYPE");
            sb1.Append(", FISCAL_YEAR");
            sb1.Append(", DEBIT_BASE_CURR");
            sb1.Append(", CREDIT_BASE_CURR");
            sb1.Append(", CURRENCY_CODE");
            sb1.Append(", DEBIT_FOREIGN_CURR");
            sb1.Append(", CREDIT_FOREIGN_CURR");
            sb1.Append(", CREATED_BY");
            sb1.Append(", CREATION_DATE");
            sb1.Append(", COST_CENTER_CODE");
            sb1.Append(", EXCHANGE_RATE");
            sb1.Append(", COA_CODE");
            sb1.Append(", SL_TYPE");
            sb1.Append(", SL_CODE");
            sb1.Append(", REFRENCE_SR_NO");
            sb1.Append(") values (");
            sb1.Append(" '").Append(id).Append("'");
            sb1.Append(", '").Append(Detail_SR_NO2).Append("'");
            sb1.Append(", '").Append(SqlText(record.ORG_ID)).Append("'");
            sb1.Append(", '").Append(SqlText(record.BRANCH_ID)).Append("'");
            sb1.Append(", '").Append(SqlText(record.VOUCHER_NO)).Append("'");
            sb1.Append(", '").Append(SqlText(record.VOUCHER_TYPE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.FISCAL_YEAR)).Append("'");
            sb1.Append(", '").Append(record.CREDIT_BASE_CURR).Append("'");
            sb1.Append(", '").Append(record.DEBIT_BASE_CURR).Append("'");            
            sb1.Append(", '").Append(SqlText(record.CURRENCY_CODE)).Append("'");
            sb1.Append(", '").Append(record.CREDIT_FOREIGN_CURR).Append("'");
            sb1.Append(", '").Append(record.DEBIT_FOREIGN_CURR).Append("'");
            sb1.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
            sb1.Append(", ").Append(seqsql).Append(" ");
            
            sb1.Append(", '").Append(SqlText(record.COST_CENTER_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.EXCHANGE_RATE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.OFFSET_COA_CODE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.OFFSET_SL_TYPE)).Append("'");
            sb1.Append(", '").Append(SqlText(record.OFFSET_SL_CODE)).Append("'");
            // Pointing back to the main row lets DeleteInSubLedger remove this line when the main
            // row is deleted, even though it belongs to the offset row.
            sb1.Append(", '").Append(Detail_SR_NO).Append("'");
            sb1.Append(") ");
            DB.ExecuteDML(sb1.ToString(), command);
            return id;

        }
        /// <summary>
        /// Reads the detail rows of one voucher by full key, with header type and status,
        /// sub-ledger and offset descriptions and instrument-type text. The inner joins to header,
        /// cost centre, chart of account and currency drop rows lacking any of them; SL_SR_NO is
        /// always null, and null amounts come back as 0.
        /// </summary>
        public DataTable GetVoucherDetail1(VoucherDetailModel model)
        {
            StringBuilder sb = new StringBuilder("select WHT.ORG_ID, WHT.BRANCH_ID, SA.SL_DESC EMP_DESC, WHT.BU, BU.BU_NAME, WHT.LOB, LOB.LOB_NAME, WHT.LOCATION, WHT.EMPLOYEE, BS.SL_DESC BRANCH_DESC, WHT.FISCAL_YEAR, WHT.VOUCHER_NO, WHT.DETAIL_SR_NO,  NULL AS SL_SR_NO, nvl(WHT.MANUAL_TAG, 'Y') MANUAL_TAG, WHT.ROW_DESCRIPTION, wht.COST_CENTER_CODE, STH.COST_CENTER_DESCRIPTION COST_CENTER_DESCRIPTION,  wht.COA_CODE, coa.COA_DESC, nvl(WHT.SL_TYPE, '') SL_TYPE, nvl(WHT.SL_CODE, '') SL_CODE, SL.SL_DESC, WHT.OFFSET_COA_CODE, OFCOA.COA_DESC OFF_COA_DESC, WHT.OFFSET_SL_TYPE, WHT.OFFSET_SL_CODE, OFSL.SL_DESC OFF_SL_DESC, NVL(wht.DEBIT_BASE_CURR,0) DEBIT_BASE_CURR, NVL(wht.CREDIT_BASE_CURR,0) CREDIT_BASE_CURR, wht.CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, CURRENCY_NAME, VHT.VOUCHER_TYPE, VHT.VOUCHER_STATUS, WHT.REFRENCE_SR_NO, WHT.INSTRUMENT_TYPE, GPD.DESCRIPTION  INSTRUMENT_TYPE_DESC, nvl(TO_CHAR(wht.INSTRUMENT_DATE, '" + DateFormats.DD_MM_YYYY + "'), '') INSTRUMENT_DATE, WHT.INSTRUMENT_NUMBER");
            sb.Append(" from  GL_VOUCHER_DETAIL_T WHT");
            sb.Append(" INNER JOIN GL_VOUCHER_HEADER_T VHT ON WHT.ORG_ID = VHT.ORG_ID AND WHT.BRANCH_ID = VHT.BRANCH_ID AND WHT.VOUCHER_NO = VHT.VOUCHER_NO AND WHT.VOUCHER_TYPE = VHT.VOUCHER_TYPE AND WHT.FISCAL_YEAR = VHT.FISCAL_YEAR");
            sb.Append(" INNER JOIN TK_COST_CENTER_SETUP_T STH ON STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = wht.COST_CENTER_CODE");
            sb.Append(" INNER JOIN CHART_OF_ACCOUNT_GL_T coa ON COA.ORG_ID = WHT.ORG_ID AND coa.COA_CODE = wht.COA_CODE");
            sb.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = WHT.CURRENCY_CODE");

            sb.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
            sb.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB");
            sb.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=WHT.ORG_ID AND BS.SL_CODE=WHT.LOCATION and BS.SL_TYPE='LOC' ");
            sb.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=WHT.ORG_ID AND SA.SL_CODE=WHT.EMPLOYEE and SA.SL_TYPE='EMP' ");
           
            sb.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SL ON WHT.ORG_ID = SL.ORG_ID AND WHT.SL_CODE = SL.SL_CODE AND WHT.SL_TYPE = SL.SL_TYPE");
            sb.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS OFSL ON WHT.ORG_ID = OFSL.ORG_ID AND WHT.OFFSET_SL_CODE = OFSL.SL_CODE AND WHT.OFFSET_SL_TYPE = OFSL.SL_TYPE");
            sb.Append(" LEFT JOIN CHART_OF_ACCOUNT_GL_T OFCOA ON WHT.ORG_ID = OFCOA.ORG_ID AND WHT.OFFSET_COA_CODE = OFCOA.COA_CODE ");

            // The instrument-type setup uses application id 8, the same value the print query
            // uses.
            sb.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T GPH ON WHT.ORG_ID = GPH.ORG_ID AND GPH.APPLICATION_ID = 8 AND GPH.SETUP_NAME = 'INSTRUMENT TYPE' ");
            sb.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T GPD ON GPH.ORG_ID = GPD.ORG_ID AND GPH.APPLICATION_ID = GPD.APPLICATION_ID AND GPH.SETUP_ID = GPD.SETUP_ID AND WHT.INSTRUMENT_TYPE = GPD.ABBREVIATION ");
            
            sb.Append(" WHERE WHT.ORG_ID = '").Append(SqlText(model.ORG_ID)).Append("' AND WHT.BRANCH_ID = '").Append(SqlText(model.BRANCH_ID)).Append("' AND WHT.VOUCHER_NO ='").Append(SqlText(model.VOUCHER_NO)).Append("' AND WHT.VOUCHER_TYPE = '").Append(SqlText(model.VOUCHER_TYPE)).Append("' AND WHT.FISCAL_YEAR = '").Append(SqlText(model.FISCAL_YEAR)).Append("'");

            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Deletes one detail row with its sub-ledger lines and offset rows in one transaction.
        /// Sub-ledger lines go first while the detail number still identifies them; a non-positive
        /// DETAIL_SR_NO skips that step but still runs the detail deletes for that number.
        /// </summary>
        public VoucherDetailModel DeleteVoucherDetail(VoucherDetailModel record)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {
                // check if subledger exists,delete them
                if (record.DETAIL_SR_NO > 0)
                    DeleteInSubLedger(record, command);
                DeleteInVoucherDetail(record, command);               
            });
            transaction.ExecuteTransaction(body);
            return record;
        }
        /// <summary>
        /// Deletes several detail rows in one transaction, in array order, with the same steps as
        /// DeleteVoucherDetail. It returns true once ExecuteTransaction returns.
        /// </summary>
        public bool DeleteSelectedVoucherDetail(VoucherDetailModel[] record)
        {
            var transaction = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) => {
                foreach (VoucherDetailModel detailModel in record)
                {
                    // check if subledger exists,delete them
                    if (detailModel.DETAIL_SR_NO > 0)
                        DeleteInSubLedger(detailModel, command);
                    DeleteInVoucherDetail(detailModel, command);
                }
            });
            transaction.ExecuteTransaction(body);
            return true;
        }

        /// <summary>
        /// Runs two deletes on the caller's command: the row with this DETAIL_SR_NO, then every row
        /// whose REFRENCE_SR_NO points to it, i.e. offset rows from InsertInReverseVoucherDetail.
        /// Matching no row is not an error.
        /// </summary>
        public static void DeleteInVoucherDetail(VoucherDetailModel record, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("DELETE FROM GL_VOUCHER_DETAIL_T");
            sb.Append(" WHERE ORG_ID = '").Append(SqlText(record.ORG_ID)).Append("' AND BRANCH_ID = '").Append(SqlText(record.BRANCH_ID)).Append("' AND  VOUCHER_NO ='").Append(SqlText(record.VOUCHER_NO)).Append("' AND FISCAL_YEAR ='").Append(SqlText(record.FISCAL_YEAR)).Append("' AND VOUCHER_TYPE ='").Append(SqlText(record.VOUCHER_TYPE)).Append("' AND DETAIL_SR_NO=").Append(record.DETAIL_SR_NO);
            DB.ExecuteDML(sb.ToString(), command);

            //delete offset entry
            sb = new StringBuilder("DELETE FROM GL_VOUCHER_DETAIL_T");
            sb.Append(" WHERE ORG_ID = '").Append(SqlText(record.ORG_ID)).Append("' AND BRANCH_ID = '").Append(SqlText(record.BRANCH_ID)).Append("' AND  VOUCHER_NO ='").Append(SqlText(record.VOUCHER_NO)).Append("' AND FISCAL_YEAR ='").Append(SqlText(record.FISCAL_YEAR)).Append("' AND VOUCHER_TYPE ='").Append(SqlText(record.VOUCHER_TYPE));
            sb.Append("' AND REFRENCE_SR_NO=").Append(record.DETAIL_SR_NO);
            DB.ExecuteDML(sb.ToString(), command);
        }
        /// <summary>
        /// Removes the sub-ledger lines of this detail row and all lines whose REFRENCE_SR_NO
        /// equals its number. That second set includes the lines InsertInReverseSubLedger attached
        /// to the offset row, so no offset line survives once the main row is gone.
        /// </summary>
        public static void DeleteInSubLedger(VoucherDetailModel record, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("DELETE FROM GL_SUB_LEDGER_DETAIL_T");
            sb.Append(" WHERE ORG_ID = '").Append(SqlText(record.ORG_ID)).Append("' AND BRANCH_ID = '").Append(SqlText(record.BRANCH_ID)).Append("' AND  VOUCHER_NO ='").Append(SqlText(record.VOUCHER_NO)).Append("' AND FISCAL_YEAR ='").Append(SqlText(record.FISCAL_YEAR)).Append("' AND VOUCHER_TYPE ='").Append(SqlText(record.VOUCHER_TYPE));
            sb.Append("' AND DETAIL_SR_NO=").Append(record.DETAIL_SR_NO);
            DB.ExecuteDML(sb.ToString(), command);

            //delete offset entry
            sb = new StringBuilder("DELETE FROM GL_SUB_LEDGER_DETAIL_T");
            sb.Append(" WHERE ORG_ID = '").Append(SqlText(record.ORG_ID)).Append("' AND BRANCH_ID = '").Append(SqlText(record.BRANCH_ID)).Append("' AND  VOUCHER_NO ='").Append(SqlText(record.VOUCHER_NO)).Append("' AND FISCAL_YEAR ='").Append(SqlText(record.FISCAL_YEAR)).Append("' AND VOUCHER_TYPE ='").Append(SqlText(record.VOUCHER_TYPE));
            sb.Append("' AND REFRENCE_SR_NO=").Append(record.DETAIL_SR_NO);
            DB.ExecuteDML(sb.ToString(), command);
        }
        /// <summary>
        /// Marks one detail row, chosen by the full voucher key plus Detail_SR_NO, with
        /// SUBLEDGER_FLAG 'Y'; LoadVoucherDetail returns this flag. Nothing here ever resets it to
        /// another value.
        /// </summary>
        public static void UpdateLedgerFlag(VoucherDetailModel record,int Detail_SR_NO, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("UPDATE GL_VOUCHER_DETAIL_T SET SUBLEDGER_FLAG = 'Y'");
            sb.Append(" WHERE ORG_ID = '").Append(SqlText(record.ORG_ID)).Append("' AND BRANCH_ID = '").Append(SqlText(record.BRANCH_ID)).Append("' AND  VOUCHER_NO ='").Append(SqlText(record.VOUCHER_NO)).Append("' AND FISCAL_YEAR ='").Append(SqlText(record.FISCAL_YEAR)).Append("' AND VOUCHER_TYPE ='").Append(SqlText(record.VOUCHER_TYPE)).Append("' AND DETAIL_SR_NO=").Append(Detail_SR_NO);
            DB.ExecuteDML(sb.ToString(), command);
        }
        /// <summary>
        /// Lists every voucher type of the organisation. The self left join adds the description of
        /// each type's TARGET_VOUCHER_TYPE as T_VOUCHER_TYPE, null when a type has no target.
        /// </summary>
        public DataTable GetVoucherTypeData(CommonParamsDataModel model)
        {
            string sql = "select (VT.VOUCHER_DESCRIPTION) T_VOUCHER_TYPE,WHT.ORG_ID, WHT.VOUCHER_TYPE, WHT.VOUCHER_DESCRIPTION,WHT.TARGET_VOUCHER_TYPE, WHT.AUTO_TAG, WHT.ACTIVE , WHT.VOUCHER_PAYMENT_TYPE,wht.PRINT_AUDIT_TRAIL  ";
            sql += " from GL_VOUCHER_TYPE_T WHT left join GL_VOUCHER_TYPE_T VT on WHT.ORG_ID=vt.ORG_ID AND WHT.TARGET_VOUCHER_TYPE=VT.VOUCHER_TYPE";

            sql = sql + "   where WHT.Org_Id ='" + model.OrgId.ToString() + "' ";

            return DB.ExecuteQuery(sql);
        }
        /// <summary>
        /// Reads the sub-ledger lines of one detail row. The voucher key is bound through
        /// model.GetWhereParams with alias WHT, and the same parameters are passed to ExecuteQuery;
        /// only DETAIL_SR_NO is added as a quoted literal. The inner join to the 'SUBLEDGER TYPE'
        /// setup for appId drops lines with an unmapped type.
        /// </summary>
        public DataTable GetSubLedger(VoucherHeaderModel model, string appId, string DETAIL_SR_NO)
        {
            StringBuilder sb = new StringBuilder(" Select WHT.ORG_ID, WHT.BRANCH_ID, WHT.SL_SR_NO SL_SR_NO, WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR, WHT.VOUCHER_NO, WHT.DETAIL_SR_NO, WHT.SL_SR_NO, WHT.COST_CENTER_CODE, ");
            sb.Append(" det3.SL_TYPE SL_TYPEDESC, det1.DESCRIPTION SLACCOUNT,     WHT.COA_CODE, WHT.DEBIT_BASE_CURR,  det1.DESCRIPTION SUBLEDGER_DESC, WHT.SL_TYPE, wht.SL_CODE, "); 
            sb.Append(" SL_DESC SL_DESCRIPTION, WHT.CREDIT_BASE_CURR, DEBIT_BASE_CURR, WHT.CURRENCY_CODE, WHT.EXCHANGE_RATE, WHT.DEBIT_FOREIGN_CURR, WHT.CREDIT_FOREIGN_CURR  ");
            sb.Append(" from  GL_SUB_LEDGER_DETAIL_T  WHT  ");
            sb.Append(" Inner join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = '" + SqlText(appId) + "' and STH.SETUP_NAME = 'SUBLEDGER TYPE' ");
            sb.Append("  Inner join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id=STH.Application_id  and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = WHT.SL_TYPE ");
            sb.Append(" left outer join  GL_SUBLEDGER_ACCOUNTS  det3 on det3.ORG_ID = WHT.ORG_ID and  det3.SL_TYPE = wht.SL_TYPE and det3.SL_CODE=WHT.SL_CODE ");
            sb.Append(" left outer join CHART_OF_ACCOUNT_GL_T coa on coa.ORG_ID = WHT.ORG_ID and  coa.coa_code = wht.COa_COde ");
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "WHT"));
            sb.Append(" and  WHT.DETAIL_SR_NO='" + SqlText(DETAIL_SR_NO) + "'");
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }
        
        
        /// <summary>
        /// Reads the detail rows of one voucher using bound parameters, including SUBLEDGER_FLAG,
        /// ordered by DETAIL_SR_NO. Unlike GetVoucherDetail, the cost centre is an inner join, so a
        /// row without a matching cost centre is left out.
        /// </summary>
        public DataTable LoadVoucherDetail(VoucherHeaderModel model)
        {
            StringBuilder sb = new StringBuilder("select WHT.POLICY_YEAR,WHT.POLICY_NO,WHT.ENDORSEMENT_NO,WHT.CLAIM_NO,SA.SL_DESC,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,A.AGENT_NAME,WHT.ORG_ID, WHT.BRANCH_ID, WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR, WHT.VOUCHER_NO,WHT.DETAIL_SR_NO, wht.COA_CODE, coa.COA_DESC COACODEDESC,  ");

            sb.Append(" WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, coa.COA_DESC,  wht.COST_CENTER_CODE,WHT.EMPLOYEE,   wht.COA_CODE, wht.DEBIT_BASE_CURR, ");
            sb.Append(" wht.CREDIT_BASE_CURR, wht.CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, CURRENCY_NAME,WHT.SUBLEDGER_FLAG, ");
            sb.Append(" WHT.INSTRUMENT_TYPE,GPD.DESCRIPTION INSTRUMENT_TYPE_DESC, nvl(TO_CHAR(WHT.INSTRUMENT_DATE, 'dd-mm-yyyy'), ' ') INSTRUMENT_DATE,WHT.INSTRUMENT_NUMBER ");
            sb.Append(" from GL_VOUCHER_DETAIL_T  WHT ");
            sb.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND  STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE");
            sb.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = WHT.CURRENCY_CODE");

            sb.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on  COA.ORG_ID = WHT.ORG_ID and coa.coa_code = wht.COa_COde ");
            sb.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
            sb.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB");
            // Channel and agent ids are compared with the detail columns directly here, not
            // through to_char as in GetVoucherDetail.
            sb.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL");
            sb.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ");
            sb.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=WHT.ORG_ID AND SA.SL_CODE=WHT.EMPLOYEE and SA.SL_TYPE='EMP' ");
            sb.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=WHT.ORG_ID AND BS.SL_CODE=WHT.LOCATION and BS.SL_TYPE='LOC' ");
            sb.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T GPH ON WHT.ORG_ID = GPH.ORG_ID AND GPH.APPLICATION_ID = 8 AND GPH.SETUP_NAME  = 'INSTRUMENT TYPE'");
            sb.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T GPD ON GPH.ORG_ID = GPD.ORG_ID  AND GPH.APPLICATION_ID = GPD.APPLICATION_ID  AND GPH.SETUP_ID = GPD.SETUP_ID AND WHT.INSTRUMENT_TYPE = GPD.ABBREVIATION ");
            
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams,"WHT"));
            sb.Append(" order by DETAIL_SR_NO ");
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Reads a voucher's approval history with each action described through the 'ACTION TYPE'
        /// setup for AppId. The inner join drops entries whose action code has no setup row, and
        /// without an ORDER BY the row order is not fixed by the query.
        /// </summary>
        public DataTable GetVoucherHeaderHistory(VoucherHeaderModel model, string AppId)
        {
            StringBuilder sb = new StringBuilder(" SELECT  Hist.S_NO, ACTION_TYPE,  ACTION_BY, to_char(ACTION_DATE, 'DD-Mon-YY HH24:MI:SS') ACTION_DATE, Action_Date, ACTION_COMMENTS, ACTION_BY, det1.Description VOUCHERSTATUS ");
            sb.Append(" FROM GL_VOUCHER_APPROVAL_HISTORY_T Hist ");
            sb.Append(" Inner join  GEN_PARAM_SETUPHD_T  STH on STH.ORG_ID = Hist.ORG_ID and STH.APPLICATION_ID='" + SqlText(AppId) + "'  and STH.Setup_Name='ACTION TYPE'");
            sb.Append(" Inner join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID And DET1.APPLICATION_ID=STH.APPLICATION_ID  AND det1.Setup_Id = STH.Setup_ID and det1.ABBREVIATION = Hist.ACTION ");
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "Hist"));
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Counts the detail rows of one voucher with bound parameters and returns a single row
        /// with COUNTER, 0 when there are none. trim(fiscal_year) lets a padded stored year match
        /// the bound value.
        /// </summary>
        public DataTable LoadVoucherRows(CommonParamsDataModel model)
        {
            OracleParameter[] theOraParams = new OracleParameter[] { new OracleParameter("org_id", model.OrgId), new OracleParameter("branch_id", model.BranchId), new OracleParameter("voucher_type", model.VoucherType), new OracleParameter("fiscal_year", model.FiscalYear), new OracleParameter("voucher_no", model.VoucherNoFrom) };
            StringBuilder sb1 = new StringBuilder(" Select count(*) COUNTER ");
            sb1.Append(" from gl_voucher_detail_t ");
            sb1.Append(" where org_id =:org_id and branch_id =:branch_id and voucher_type=:voucher_type AND trim(fiscal_year)=:fiscal_year and voucher_no=:voucher_no ");

            return DB.ExecuteQuery(sb1.ToString(), theOraParams);
        }

        /// <summary>
        /// Returns one row with both totals only when the voucher is out of balance; an empty table
        /// means balanced. Without GROUP BY the whole voucher forms one group, e.g. debit 100 and
        /// credit 90 gives one row. A voucher with no rows sums to NULL on both sides, the
        /// comparison is not true, and nothing is returned.
        /// </summary>
        public DataTable LoadVoucherDetailSum(CommonParamsDataModel model)
        {
            OracleParameter[] theOraParams = new OracleParameter[] { new OracleParameter("org_id", model.OrgId), new OracleParameter("branch_id", model.BranchId), new OracleParameter("voucher_type", model.VoucherType), new OracleParameter("fiscal_year", model.FiscalYear), new OracleParameter("voucher_no", model.VoucherNoFrom) };

            StringBuilder sb1 = new StringBuilder(" Select sum(nvl(debit_base_curr,0)) debit_sum , sum(nvl(credit_base_curr,0)) credit_sum  ");
             sb1.Append(" from gl_voucher_detail_t ");
            sb1.Append("where org_id =:org_id and branch_id =:branch_id and voucher_type=:voucher_type AND trim(fiscal_year)=:fiscal_year and voucher_no=:voucher_no ");
            sb1.Append("  HAVING sum(nvl(debit_base_curr,0)) <> sum(nvl(credit_base_curr,0))");

            return DB.ExecuteQuery(sb1.ToString(), theOraParams);
        }

        /// <summary>
        /// Lists detail rows whose own debit plus credit differs from the sum over their sub-ledger
        /// lines, highest row number first. The left join keeps rows without lines, whose line sum
        /// is 0, so a detail of 100 with no sub-ledger lines is reported, while one of 0 is not.
        /// </summary>
        public DataTable LoadLedgerCheck(CommonParamsDataModel model)
        {
            StringBuilder sb1 = new StringBuilder(" Select vd.detail_sr_no,(nvl(vd.debit_base_curr,0)) debit_sum , (nvl(vd.credit_base_curr,0)) credit_sum  ,sum(nvl(sl.debit_base_curr,0)) sl_debit_sum , sum(nvl(sl.credit_base_curr,0)) sl_credit_sum  ");
            sb1.Append(" from gl_voucher_detail_t vd  left outer join  gl_sub_ledger_detail_t  sl on ( ");
            sb1.Append("  sl.org_id =vd.org_id and sl.branch_id =vd.branch_id and sl.voucher_type=vd.voucher_type AND sl.fiscal_year=vd.fiscal_year and sl.voucher_no=vd.voucher_no");
            sb1.Append(" and sl.detail_sr_no = vd.detail_sr_no ) ");
            sb1.Append(" where vd.org_id ='" + SqlText(model.OrgId) + "' and vd.branch_id ='" + SqlText(model.BranchId) + "' and vd.voucher_type='" + SqlText(model.VoucherType) + "' AND trim(vd.fiscal_year)='" + SqlText(model.FiscalYear) + "' and vd.voucher_no='" + SqlText(model.VoucherNoFrom) + "'");
            sb1.Append("  group by vd.detail_sr_no,vd.debit_base_curr , vd.credit_base_curr   ");
            sb1.Append("  HAVING (nvl(vd.debit_base_curr,0) + nvl(vd.credit_base_curr,0)) <> sum(nvl(sl.debit_base_curr,0) + nvl(sl.credit_base_curr,0))");
            sb1.Append("  order by vd.detail_sr_no desc,vd.debit_base_curr asc , vd.credit_base_curr desc");

            return DB.ExecuteQuery(sb1.ToString());
        }
        
        /// <summary>
        /// Same print rows as the other GetPDFData overload, with the voucher key bound from
        /// GetWhereParams and branchId spliced unquoted. This query has no instrument-type columns
        /// and returns only the table, not the SQL text.
        /// </summary>
        public DataTable GetPDFData(VoucherHeaderModel model, string AppId, int branchId)
        {
            StringBuilder sb = new StringBuilder(" SELECT  br.branch_desc,org.ORG_DESC,WHT.ORG_ID,VH.VOUCHER_REF_NO, VH.VOUCHER_DESCRIPTION, COA_DESC, to_char(VH.VOUCHER_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') VOUCHER_DATE, WHT.BRANCH_ID, WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR,WHT.DETAIL_SR_NO, NVL(WHT.MANUAL_TAG,'Y') MANUAL_TAG, VH.CREATED_BY,  VH.VERIFIED_BY, VH.APPROVED_BY, VH.VERIFIED_BY,  det2.DESCRIPTION VOUCHER_STATUS_DESC,case WHEN sd.sl_type='AGT' AND sd.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(sd.SL_CODE,7,'0')  ELSE sd.SL_CODE END SL_CODE,det4.SL_DESC, ");
            sb.Append(" det1.DESCRIPTION SUBLEDGER_TYPE_DESC,det3.SL_DESC SL_DESCRIPTION , WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION ,STH1.VOUCHER_DESCRIPTION VOUCHER_TYPE_DESCRIPTION,nvl(STH1.PRINT_AUDIT_TRAIL ,'Y') PRINT_AUDIT_TRAIL,   wht.COST_CENTER_CODe,    wht.COA_CODE, nvl(sd.DEBIT_BASE_CURR, wht.DEBIT_BASE_CURR) DEBIT_BASE_CURR,   nvl(sd.CREDIT_BASE_CURR,wht.CREDIT_BASE_CURR) CREDIT_BASE_CURR, nvl(sd.DEBIT_FOREIGN_CURR,wht.DEBIT_FOREIGN_CURR) DEBIT_FOREIGN_CURR,nvl(sd.CREDIT_FOREIGN_CURR,wht.CREDIT_FOREIGN_CURR) CREDIT_FOREIGN_CURR , wht.CURRENCY_CODE, wht.EXCHANGE_RATE, WHT.INSTRUMENT_TYPE,   WHT.DETAIL_SR_NO  ");
            sb.Append(" ,WHT.BU,WHT.LOB,WHT.LOCATION,WHT.EMPLOYEE,WHT.POLICY_NO,WHT.POLICY_YEAR,WHT.ENDORSEMENT_NO,DC.CHANNEL_SHORT_CODE CHANNEL,case when WHT.AGENT is not null then 'AGT-'||LPAD(WHT.AGENT,7,'0') else NULL END AGENT,WHT.CLAIM_NO");
            sb.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC LOCATION_NAME,DC.CHANNEL_NAME,A.AGENT_NAME");
            
            
            sb.Append(" from GL_VOUCHER_DETAIL_T   WHT ");
            sb.Append(" Inner join GL_VOUCHER_HEADER_T VH  on vh.ORG_ID = wht.ORG_ID and VH.BRANCH_ID = WHT.BRANCH_ID  and VH.VOUCHER_TYPE = WHT.VOUCHER_TYPE and VH.FISCAL_YEAR = WHT.FISCAL_YEAR and vh.VOUCHER_NO=wht.VOUCHER_NO ");
            sb.Append(" left outer join GL_SUB_LEDGER_DETAIL_T sd  on sd.ORG_ID = wht.ORG_ID and sd.BRANCH_ID = WHT.BRANCH_ID  and sd.VOUCHER_TYPE = WHT.VOUCHER_TYPE and sd.FISCAL_YEAR = WHT.FISCAL_YEAR and sd.VOUCHER_NO=wht.VOUCHER_NO and sd.DETAIL_SR_NO=wht.DETAIL_SR_NO ");
            sb.Append(" left outer join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE");
            sb.Append(" Inner join GL_VOUCHER_TYPE_T STH1 on STH1.ORG_ID = WHT.ORG_ID AND STH1.VOUCHER_TYPE = WHT.VOUCHER_TYPE");
            sb.Append(" left outer join CHART_OF_ACCOUNT_GL_T coa on  coa.ORG_ID = VH.ORG_ID and coa.coa_code = wht.COa_COde ");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T STH2 on STH2.ORG_ID = WHT.ORG_ID and STH2.Application_id ='" + SqlText(AppId) + "' and STH2.SETUP_NAME = 'VOUCHER STATUS'");
            sb.Append(" left outer join  GEN_PARAM_SETUP_DTL_T  det2 on DET2.ORG_ID = STH2.ORG_ID and det2.Application_id =STH2.Application_id  and det2.SETUP_ID = sth2.SETUP_ID   and det2.ABBREVIATION = vh.VOUCHER_STATUS   ");
            sb.Append(" INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = wht.org_id) ");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = '" + SqlText(AppId) + "' and STH.SETUP_NAME = 'SUBLEDGER TYPE' ");
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = sd.SL_TYPE ");
            sb.Append(" left outer join GL_SUBLEDGER_ACCOUNTS  det3 on det3.ORG_ID = wht.ORG_ID and  det3.SL_TYPE = 'EMP' and   det3.SL_CODE = WHT.EMPLOYEE");
            sb.Append(" left outer join GL_SUBLEDGER_ACCOUNTS  det4 on det4.ORG_ID = sd.ORG_ID and  det4.SL_TYPE = sd.SL_TYPE and   det4.SL_CODE = sd.SL_CODE");
            sb.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
            sb.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB");
            sb.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=WHT.ORG_ID AND BS.SL_CODE=WHT.LOCATION and BS.SL_TYPE='LOC' ");
            sb.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL");
            sb.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ");
            sb.Append("  ,tk_branch_setup_t br ");
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "VH"));
            sb.Append(" and br.branch_id= " + branchId + " order by WHT.DETAIL_SR_NO ");

            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Lists vouchers of one organisation and branch that are not excluded (EXCLUDE_TAG null or
        /// 'N'); each is* flag turns its filter on. Dates must be dd/mm/yyyy, and MANUALTAG 'A'
        /// keeps all vouchers while any other char must equal MANUAL_TAG, with null counted as 'Y'.
        /// </summary>
        public DataTable GetAllVouchers(CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder(" select  WHT.ORG_ID, NVL(VOUCHER_REF_NO,WHT.VOUCHER_NO) VOUCHER_REF_NO, to_char (wht.VOUCHER_DATE, 'dd-mm-yyyy')  VOUCHER_DATE,to_char(WHT.VOUCHER_DATE, 'yyyy/mm/dd') VOUCHER_DATE_Display,WHT.BRANCH_ID,WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR, NVL( WHT.REVERSED_TAG, 'N') REVERSED_TAG,  WHT.VOUCHER_NO, WHT.VOUCHER_AMOUNT,to_char(WHT.VOUCHER_DATE, 'DD-Mon-YY') VOUCHER_DATE, STH.VOUCHER_DESCRIPTION  TYPEDESCRIPTION,  WHT.VOUCHER_DESCRIPTION VOUCHER_DESCRIPTION, det1.DESCRIPTION VOUCHER_STATUS_DESC, WHT.VOUCHER_STATUS, nvl(REVERSAL_REF_VCH_NO,'-') REFVOUCHERNO, WHT.CREATED_BY, to_char(WHT.CREATION_DATE, 'YYYY-MM-DD  HH24:MI:SS') CREATION_DATE,STH.AUTO_TAG,WHT .DOC_REF_NO,NVL(WHT.MANUAL_TAG,'Y') MANUAL_TAG ");
            sb.Append(" from GL_VOUCHER_HEADER_T WHT ");
            sb.Append(" Inner join GL_VOUCHER_TYPE_T STH On   STH.ORG_ID = WHT.ORG_ID AND STH.VOUCHER_TYPE = WHT.VOUCHER_TYPE");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = '" + model.AppId + "' and STH1.SETUP_NAME = 'VOUCHER STATUS'");
            sb.Append(" left outer join  GEN_PARAM_SETUP_DTL_T  det1 on  DET1.ORG_ID = STH1.ORG_ID and DET1.Application_id = STH1.Application_id and det1.SETUP_ID = sth1.SETUP_ID  and det1.ABBREVIATION = WHT.VOUCHER_STATUS  ");
            sb.Append(" where WHT.ORG_ID =" + model.OrgId + " AND  WHT.BRANCH_ID=" + model.BranchId);
            if (model.isYearSelected)
            {
                sb.Append(" AND  WHT.FISCAL_YEAR= " + model.FiscalYear);
            }

            if (model.isVoucherStatusSelected)
            {
                sb.Append(" AND det1.ABBREVIATION='" + SqlText(model.Status) + "' ");
            }

            if (model.isVoucherDateSelected)
            {
                sb.Append(" AND trunc(WHT.VOUCHER_DATE)  between  TO_DATE('" + SqlText(model.FromDate) + "', 'dd/mm/yyyy') and TO_DATE('" + SqlText(model.ToDate) + "', 'dd/mm/yyyy')  ");
            }
            if (model.isCreatedBySelected)
            {
                // CREATED_BY is trimmed before the comparison, so stored trailing spaces do not
                // stop a match; the User value itself is not trimmed.
                sb.Append(" AND trim(WHT.CREATED_BY) = '" + SqlText(model.User) + "' ");
            }

            if (model.MANUALTAG != 'A')
            {
                sb.Append(" AND NVL(WHT.MANUAL_TAG,'Y')='" + model.MANUALTAG + "' ");
            }

            sb.Append(" and nvl(wht.EXCLUDE_TAG,'N')='N' ");
            sb.Append(" order by WHT.VOUCHER_DATE desc , WHT.VOUCHER_TYPE, WHT.VOUCHER_NO *1 desc ");
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Distinct creators of non-excluded vouchers with the given status, for the organisation
        /// and branch, using bound parameters; usable as the user list for the isCreatedBySelected
        /// filter of GetAllVouchers.
        /// </summary>
        public DataTable GetCreatedByUsers(CommonParamsDataModel model)
        {
            OracleParameter[] oraParams = new OracleParameter[] { new OracleParameter("OrgId", model.OrgId), new OracleParameter("BranchId", model.BranchId), new OracleParameter("Status", model.Status) };

            StringBuilder sb = new StringBuilder("select DISTINCT WHT.ORG_ID, WHT.CREATED_BY ");
            sb.Append(" from GL_VOUCHER_HEADER_T WHT ");
            sb.Append(" where WHT.ORG_ID =:OrgId  AND  WHT.BRANCH_ID=:BranchId ");
            sb.Append(" and nvl(wht.EXCLUDE_TAG,'N')='N' and wht.VOUCHER_STATUS=:Status ");

            return DB.ExecuteQuery(sb.ToString(), oraParams);

        }
        /// <summary>
        /// Counterpart of GetAllVouchers for vouchers with EXCLUDE_TAG 'Y', the value
        /// ExcludeVoucher writes in single mode. The same year, status, date and manual-tag filters
        /// apply, with no created-by filter; status is filtered only when isVoucherStatusSelected
        /// is set.
        /// </summary>
        public DataTable GetExludedApprovedVouchers(CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder(" Select WHT.ORG_ID, NVL(VOUCHER_REF_NO,WHT.VOUCHER_NO) VOUCHER_REF_NO, to_char (wht.VOUCHER_DATE, 'dd/mm/yyyy')  VOUCHER_DATE,to_char(WHT.VOUCHER_DATE, 'yyyy/mm/dd') VOUCHER_DATE_Display,WHT.BRANCH_ID,WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR, NVL( WHT.REVERSED_TAG, 'N') REVERSED_TAG,  WHT.VOUCHER_NO, WHT.VOUCHER_AMOUNT,to_char(WHT.VOUCHER_DATE, 'DD-Mon-YY') VOUCHER_DATE, STH.VOUCHER_DESCRIPTION  TYPEDESCRIPTION,  WHT.VOUCHER_DESCRIPTION VOUCHER_DESCRIPTION, det1.DESCRIPTION VOUCHER_STATUS_DESC, WHT.VOUCHER_STATUS, nvl(REVERSAL_REF_VCH_NO,'-') REFVOUCHERNO, WHT.CREATED_BY, to_char(WHT.CREATION_DATE, 'YYYY-MM-DD  HH24:MI:SS') CREATION_DATE,STH.AUTO_TAG,WHT .DOC_REF_NO,NVL(WHT.MANUAL_TAG,'Y') MANUAL_TAG ");
            sb.Append(" from GL_VOUCHER_HEADER_T WHT ");
            sb.Append(" Inner join GL_VOUCHER_TYPE_T STH On   STH.ORG_ID = WHT.ORG_ID AND STH.VOUCHER_TYPE = WHT.VOUCHER_TYPE");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = '" + model.AppId + "' and STH1.SETUP_NAME = 'VOUCHER STATUS'");
            sb.Append(" left outer join  GEN_PARAM_SETUP_DTL_T  det1 on  DET1.ORG_ID = STH1.ORG_ID and DET1.Application_id = STH1.Application_id and det1.SETUP_ID = sth1.SETUP_ID  and det1.ABBREVIATION = WHT.VOUCHER_STATUS  ");
            sb.Append(" where WHT.ORG_ID =" + model.OrgId + " AND  WHT.BRANCH_ID=" + model.BranchId);
            if (model.isYearSelected)
            {
                sb.Append(" AND  WHT.FISCAL_YEAR= " + model.FiscalYear);
            }

            if (model.isVoucherStatusSelected)
            {
                sb.Append(" AND det1.ABBREVIATION='" + SqlText(model.Status) + "' ");
            }

            if (model.isVoucherDateSelected)
            {
                sb.Append(" AND trunc(WHT.VOUCHER_DATE)  between  TO_DATE('" + SqlText(model.FromDate) + "', 'dd/mm/yyyy') and TO_DATE('" + SqlText(model.ToDate) + "', 'dd/mm/yyyy')  ");
            }

            if (model.MANUALTAG != 'A')
            {
                sb.Append(" AND NVL(WHT.MANUAL_TAG,'Y')='" + model.MANUALTAG + "' ");
            }

            sb.Append(" and nvl(wht.EXCLUDE_TAG,'N')='Y'");
            sb.Append(" order by WHT.VOUCHER_DATE desc , WHT.VOUCHER_TYPE, WHT.VOUCHER_NO *1 desc ");
            return DB.ExecuteQuery(sb.ToString());
        }
    }
}
