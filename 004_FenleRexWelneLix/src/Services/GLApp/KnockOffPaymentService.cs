/*
 * Serves the knock-off payment screen against an Oracle schema. It finds open advice sub-ledger
 * lines to settle, stores knock-off detail, bank and adjustment rows, previews and posts the
 * resulting voucher, and reads saved data back for display. Writes run inside TransactionHandler
 * bodies that hand one OracleCommand to every step, and the private helpers at the end bind
 * parameters by name on that shared command. Posting adds each knocked-off amount to the advice
 * line's ADJUSTED_AMOUNT. GetAdviceData later compares that value with debit plus credit to decide
 * whether a line is still open.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.GLApp
{
    /// <summary>
    /// DB and GetUserName() are reached through DBService. The class keeps no fields of its own, so
    /// every call works only from its arguments and the database.
    /// </summary>
    public class KnockOffPaymentService : DBService
    {
        /// <summary>
        /// Builds one SELECT from three string pieces (join list, column list, WHERE clause), wraps
        /// it as a subquery aliased SB and filters that with NOT EXISTS. The result is the advice
        /// sub-ledger lines of one sub-ledger account that can still be knocked off. queryParams
        /// grows alongside the WHERE text, so each optional filter adds its placeholder and its
        /// parameter together, never one without the other.
        /// </summary>
        public DataTable GetAdviceData(CommonParamsDataModel model)
        {
            List<OracleParameter> queryParams = new List<OracleParameter>();

            // Inner joins keep a line only when its advice header, sub-ledger line, sub-ledger
            // account, advice type, chart-of-account entry and cost center all exist for the same
            // ORG_ID. A missing cost center or account therefore hides the advice line entirely.
            StringBuilder joinStr = new StringBuilder("GL_ADVICE_HEADER_T  WHT Inner join GL_ADVICE_SUB_LEDGER_T  SB on (  ");
            joinStr.Append(" SB.ORG_ID = WHT.ORG_ID AND WHT.BRANCH_ID = SB.BRANCH_ID AND WHT.ADVICE_TYPE = SB.ADVICE_TYPE AND WHT.FISCAL_YEAR = SB.FISCAL_YEAR AND WHT.ADVICE_NO = SB.ADVICE_NO ) ");
            joinStr.Append(" Inner join gl_subledger_accounts SUB on SUB.SL_TYPE = SB.SL_TYPE AND SUB.SL_CODE=SB.SL_CODE and sub.org_id=wht.org_id ");
            joinStr.Append(" Inner join gl_advice_type_t  AT on AT.ORG_ID = WHT.ORG_ID AND WHT.ADVICE_TYPE=AT.ADVICE_TYPE and at.org_id=wht.org_id");
            joinStr.Append(" Inner join CHART_OF_ACCOUNT_GL_T  AC on AC.COA_CODE = SB.COA_CODE and AC.ORG_ID=WHT.ORG_ID");
            joinStr.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = SB.ORG_ID AND STH.COST_CENTER_CODE = SB.COST_CENTER_CODE and STH.org_id=wht.org_id ");
            // The remaining joins are outer, so business unit, line of business, location,
            // channel, employee and agent names are optional and come back empty when the line has
            // no such value. Location and employee are both looked up in GL_SUBLEDGER_ACCOUNTS and
            // are told apart by SL_TYPE 'LOC' and 'EMP'.
            joinStr.Append(" LEFT OUTER JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=SB.ORG_ID AND BU.BU_REF=SB.BU and bu.org_id=wht.org_id ");
            joinStr.Append(" LEFT OUTER JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=SB.ORG_ID AND LOB.LOB_REF=SB.LOB and lob.org_id=wht.org_id ");
            joinStr.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=SB.ORG_ID AND BS.SL_CODE=SB.LOCATION and BS.SL_TYPE='LOC'  ");
            joinStr.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=SB.ORG_ID AND DC.CHANNEL_ID=SB.CHANNEL and dc.org_id=wht.org_id");
            joinStr.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=SB.ORG_ID AND SA.SL_CODE=SB.EMPLOYEE and SA.SL_TYPE='EMP'  ");
            joinStr.Append(" LEFT OUTER JOIN AM_AGENT_T AG ON AG.ORG_ID=SB.ORG_ID AND AG.AGENT_ID=SB.AGENT ");

            // Column list of the inner query. ORG_ID, BRANCH_ID, ADVICE_NO, ADVICE_TYPE,
            // FISCAL_YEAR and SL_SR_NO must stay in this list, because the outer NOT EXISTS sees
            // the inner result only through these column names.
            StringBuilder whereField = new StringBuilder("DISTINCT rownum as sr_no, ");
            whereField.Append(" WHT.ORG_ID,WHT.BRANCH_ID,WHT.ADVICE_NO, WHT.ADVICE_TYPE,WHT.FISCAL_YEAR ");
            whereField.Append(" ,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION," + DBSyntax.NVL + "(SB.ADJUSTED_AMOUNT,0) ADJUSTED_AMOUNT ");
            // ADVICE_AMOUNT is the absolute difference of base-currency debit and credit. A line
            // with debit 0 and credit 750 shows 750, and one with debit 750 and credit 0 also
            // shows 750. DETAIL_SR_NO is always the constant 1.
            whereField.Append(" , 1 DETAIL_SR_NO,SB.SL_SR_NO,WHT.ADVICE_DESCRIPTION, ABS(" + DBSyntax.NVL + "(SB.DEBIT_BASE_CURR,0)-" + DBSyntax.NVL + "(SB.CREDIT_BASE_CURR,0)) ADVICE_AMOUNT ");
            // The advice date is returned twice: once in the DateFormats.DD_MON_YYYY_DASH layout,
            // and once as YYYY/MM/DD under ADVICE_DATE_DISPLAY, whose fixed year-month-day order
            // sorts correctly as plain text.
            whereField.Append(" ,TO_CHAR(WHT.ADVICE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ADVICE_DATE,TO_CHAR(WHT.ADVICE_DATE, 'YYYY/MM/DD') ADVICE_DATE_DISPLAY ");
            whereField.Append(" ,SB.SL_CODE,SB.SL_TYPE,SB.COA_CODE,SUB.SL_DESC,AC.COA_DESC," + DBSyntax.NVL + "(SB.DOCUMENT_REFERENCE,'') DOCUMENT_REFERENCE, SB.CURRENCY_CODE ");
            // Policy, endorsement, claim and dimension codes are returned raw next to their joined
            // names, so the screen can carry the codes into the knock-off detail rows it later
            // saves.
            whereField.Append(" ,STH.COST_CENTER_CODE, SB.POLICY_YEAR, SB.POLICY_NO, SB.ENDORSEMENT_NO, SB.BU, SB.LOB, SB.LOCATION, SB.AGENT,SB.CHANNEL ");
            whereField.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,AG.AGENT_NAME,SA.SL_DESC EMPLOYEE_NAME,SB.EMPLOYEE,SB.CLAIM_NO ");

            // ORG_ID and SL_TYPE are mandatory filters, bound from model.OrgId and
            // model.SubledgerType without any emptiness check.
            StringBuilder whereStr = new StringBuilder(" where  ");
            whereStr.Append(" WHT.ORG_ID = :ORG_ID  ");
            queryParams.Add(new OracleParameter("ORG_ID", model.OrgId));
            whereStr.Append(" AND SB.SL_TYPE=:SL_TYPE  ");
            queryParams.Add(new OracleParameter("SL_TYPE", model.SubledgerType));

            // Both header models start as new instances, so they are never null when the RefNo
            // branches below read them. They are filled only when model.RefNo is non-empty, and
            // agentDocHeaderModel is resolved from the first model's RecordType and DocType.
            DocumentHeaderModelILAS docHeaderModel = new DocumentHeaderModelILAS();
            DocumentHeaderModelILAS agentDocHeaderModel = new DocumentHeaderModelILAS();
            if (!string.IsNullOrEmpty(model.RefNo))
            {
                docHeaderModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.RefNo);
                agentDocHeaderModel = DocHeaderUtilityILAS.GetDocObj(model.RefNo, docHeaderModel.RecordType, docHeaderModel.DocType);
            }

            // Agent accounts with a reference get an extra restriction: the SL_CODE must appear in
            // IL_DOC_AGENT_T under the condition text that docHeaderModel.GetWhereCond supplies.
            if (!string.IsNullOrEmpty(model.RefNo) && model.SubledgerType=="AGT")
                whereStr.Append(" AND SB.SL_CODE in (select AGENT_ID from IL_DOC_AGENT_T " + docHeaderModel.GetWhereCond + " ) ");

            // SL_CODE is always filtered, so every result belongs to a single sub-ledger account
            // of the given type.
            whereStr.Append(" AND SB.SL_CODE =:SL_CODE ");
            queryParams.Add(new OracleParameter("SL_CODE", model.SubledgerAccountCode));
            // Only advice types flagged for knock-off and advices with status 'A' qualify.
            whereStr.Append(" AND AT.KNOCKOFF_TAG='Y' AND WHT.ADVICE_STATUS='A'");
            // Open-amount test: a line stays eligible while debit plus credit, each defaulted to
            // 0, differs from ADJUSTED_AMOUNT. With debit 1000 and adjusted 400 the line is
            // listed. Once PostRecord has raised ADJUSTED_AMOUNT to 1000, the line drops out of
            // this query.
            whereStr.Append(" and " + DBSyntax.NVL + "(sb.DEBIT_BASE_CURR,0) + " + DBSyntax.NVL + "(sb.CREDIT_BASE_CURR,0) <> " + DBSyntax.NVL + "(sb.ADJUSTED_AMOUNT,0) ");

            // The range filter is added only when both FromDate and ToDate are non-empty. With
            // either one missing, no range filter is added. trunc removes the time part of
            // ADVICE_DATE, so an advice on the last day of the range is included.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                whereStr.Append(" AND trunc(WHT.ADVICE_DATE) between ");
                whereStr.Append(" TO_DATE(:DATE_FROM,' dd/mm/yyyy') AND TO_DATE(:DATE_TO, '" + DateFormats.DD_MM_YYYY + "')");
                queryParams.Add(new OracleParameter("DATE_FROM", model.DateFrom));
                queryParams.Add(new OracleParameter("DATE_TO", model.DateTo));
            }
            // A knock-off date excludes advices dated after it, so a knock-off never lists an
            // advice that did not yet exist on its own date.
            if (!string.IsNullOrEmpty(model.KnockoffDate))
            {
                whereStr.Append(" AND trunc(WHT.ADVICE_DATE) <= TO_DATE(:KNOCKOFF_DATE, '" + DateFormats.DD_MM_YYYY + "')");
                queryParams.Add(new OracleParameter("KNOCKOFF_DATE", model.KnockoffDate));
            }
            // With a reference, DOCUMENT_REFERENCE must contain the bound REF_NO value anywhere in
            // its text. The '%' wildcards are concatenated around it inside SQL, not in C#.
            if (!string.IsNullOrEmpty(model.RefNo))
            {
                whereStr.Append(" AND SB.DOCUMENT_REFERENCE like '%' || :REF_NO || '%' ");
                queryParams.Add(new OracleParameter("REF_NO", agentDocHeaderModel.RefNo));
            }
            // The payment-type filter is skipped when AdvicePaymentType is "A", so "A" returns
            // advices of every payment type. Any other value is compared with
            // AT.ADVICE_PAYMENT_TYPE, and a null value then matches no row.
            if (model.AdvicePaymentType != "A")
            {
                whereStr.Append(" AND AT.ADVICE_PAYMENT_TYPE=:ADVICE_PAYMENT_TYPE ");
                queryParams.Add(new OracleParameter("ADVICE_PAYMENT_TYPE", model.AdvicePaymentType));
            }
            // The account itself must also carry the knock-off flag. An account with no flag is
            // treated as 'N' and excluded.
            whereStr.Append(" AND nvl(AC.KNOCKOFF_TAG,'N')='Y'");

            StringBuilder theQuery = new StringBuilder(" select " + whereField + " from " + joinStr + whereStr);

            // Outer filter: drop any line already referenced by a knock-off detail row whose
            // header is not yet posted. The header is left-joined, so a detail row without a
            // header has a null POST_FLAG, which defaults to 'N' and still blocks the line. Lines
            // used by posted knock-offs are not blocked here; they leave the result through the
            // ADJUSTED_AMOUNT test once fully settled.
            StringBuilder whereStrRev = new StringBuilder(" where ");
            whereStrRev.Append("  NOT EXISTS (SELECT 'X' FROM KNOCKOFF_PAYMENTS_DETAIL_T b  ");
            whereStrRev.Append(" LEFT join KNOCKOFF_PAYMENTS_HEADER_T  PH on (PH.ORG_ID = b.ORG_ID and PH.BRANCH_ID=b.BRANCH_ID and b.KNOCKOFF_ID=PH.KNOCKOFF_ID) ");
            whereStrRev.Append("WHERE SB.ORG_ID = b.ORG_ID  ");
            whereStrRev.Append(" and SB.BRANCH_ID = b.BRANCH_ID  ");
            whereStrRev.Append(" and SB.ADVICE_NO = b.ADVICE_NO  ");
            whereStrRev.Append(" and SB.ADVICE_TYPE = b.ADVICE_TYPE  ");
            whereStrRev.Append(" and SB.FISCAL_YEAR =b.FISCAL_YEAR  ");
            whereStrRev.Append(" and SB.SL_SR_NO = b.SL_SR_NO AND " + DBSyntax.NVL + "(PH.POST_FLAG,'N')='N' )  ");

            // The inner query is aliased SB so the correlated conditions written as SB.ORG_ID,
            // SB.SL_SR_NO and so on resolve to the inner result's columns.
            StringBuilder theQueryRev = new StringBuilder(" select * from (" + theQuery.ToString() + " ) SB " + whereStrRev);

            // Parameters were added in the same order their placeholders appear in the final
            // statement text.
            return DB.ExecuteQuery(theQueryRev.ToString(), queryParams.ToArray());
        }
        /// <summary>
        /// Adds one tax row to KNOCKOFF_BANK_DETAILS on the caller's command, so it joins whatever
        /// transaction SaveTaxRow opened. Three statements run in order: a duplicate check, a
        /// serial lookup and the insert.
        /// </summary>
        public void InsertTaxInBankDetail(KnockOffPaymentTaxDataModel model, OracleCommand command)
        {
            // A tax row is unique per knock-off and REF_SR_NO. Any existing row for that pair
            // raises CustomException before anything is written.
            StringBuilder Query = new StringBuilder("select 'y' from KNOCKOFF_BANK_DETAILS ");
            Query.Append(" where  ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID and REF_SR_NO=:REF_SR_NO ");
            DataTable dt = QueryWithParams(Query.ToString(), command,
                BindValue("ORG_ID", model.ORG_ID),
                BindValue("BRANCH_ID", model.BRANCH_ID),
                BindValue("KNOCKOFF_ID", model.KNOCKOFF_ID),
                BindValue("REF_SR_NO", model.REF_SR_NO));
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("Tax Already appplied on this record");
            }

            // The next KO_SR_NO within this knock-off is the highest existing serial plus one, so
            // existing serials 1, 2 and 5 give 6. With no rows, MAX is null, the NVL default turns
            // it into 0, and the first row gets 1. The value is written back to
            // model.TAX_SERIAL_NO, so the caller's model carries the serial after the call.
            Query = new StringBuilder(" select " + DBSyntax.NVL + "(max(KO_SR_NO),0)+1 from KNOCKOFF_BANK_DETAILS ");
            Query.Append(" where  ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID ");
            model.TAX_SERIAL_NO = Convert.ToInt32(QueryWithParams(Query.ToString(), command,
                BindValue("ORG_ID", model.ORG_ID),
                BindValue("BRANCH_ID", model.BRANCH_ID),
                BindValue("KNOCKOFF_ID", model.KNOCKOFF_ID)).Rows[0][0].ToString());
                


            // The column list and the values list are written in the same order. The parameters
            // passed below are matched by name through ExecuteWithParams, so their own order need
            // not follow.
            Query = new StringBuilder(" insert into KNOCKOFF_BANK_DETAILS ( ");
            Query.Append(" ORG_ID ");
            Query.Append(" ,KO_SR_NO ");
            Query.Append(" ,BRANCH_ID ");
            Query.Append(" ,KNOCKOFF_ID ");
            Query.Append(" ,COA_CODE ");
            Query.Append(" ,INSTRUMENT_NUMBER ");
            Query.Append(" ,INSTRUMENT_DATE ");
            Query.Append(" ,INSTRUMENT_AMOUNT ");
            Query.Append(" ,DRAWN_ON ");
            Query.Append(" ,EXCHANGE_RATE ");
            Query.Append(" ,DEBIT_BASE_CURR ");
            Query.Append(" ,DEBIT_FOREIGN_CURR ");
            Query.Append(" ,CREDIT_BASE_CURR ");
            Query.Append(" ,CREDIT_FOREIGN_CURR ");
            Query.Append(" ,POLICY_YEAR ");
            Query.Append(" ,POLICY_NO ");
            Query.Append(" ,ENDORSEMENT_NO ");
            Query.Append(" ,CLAIM_NO ");
            Query.Append(" ,BANK_CODE ");
            Query.Append(" ,BRANCH_CODE ");
            Query.Append(" ,BANK_ACCOUNT ");
            Query.Append(" ,INSTRUMENT_TYPE ");
            Query.Append(" ,COST_CENTER_CODE ");
            Query.Append(" ,CURRENCY_CODE ");
            Query.Append(" ,BU ");
            Query.Append(" ,LOB ");
            Query.Append(" ,LOCATION ");
            Query.Append(" ,EMPLOYEE ");
            Query.Append(" ,AGENT ");
            Query.Append(" ,CHANNEL ");
            Query.Append(" ,INSTRUMENT_NARRATION ");
            Query.Append(" ,REF_SR_NO ");
            Query.Append(" ) values ( ");
            Query.Append(" :ORG_ID ");
            Query.Append(" ,:KO_SR_NO ");
            Query.Append(" ,:BRANCH_ID ");
            Query.Append(" ,:KNOCKOFF_ID ");
            Query.Append(" ,:COA_CODE ");
            Query.Append(" ,:INSTRUMENT_NUMBER ");
            // INSTRUMENT_DATE arrives as text and is converted in SQL with the
            // DateFormats.DD_MM_YYYY pattern, so the model has to hold it in that layout.
            Query.Append(" , to_date(:INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') ");
            Query.Append(" ,:INSTRUMENT_AMOUNT ");
            Query.Append(" ,:DRAWN_ON ");
            Query.Append(" ,:EXCHANGE_RATE ");
            Query.Append(" ,:DEBIT_BASE_CURR ");
            Query.Append(" ,:DEBIT_FOREIGN_CURR ");
            Query.Append(" ,:CREDIT_BASE_CURR ");
            Query.Append(" ,:CREDIT_FOREIGN_CURR ");
            Query.Append(" ,:POLICY_YEAR ");
            Query.Append(" ,:POLICY_NO ");
            Query.Append(" ,:ENDORSEMENT_NO ");
            Query.Append(" ,:CLAIM_NO ");
            Query.Append(" ,:BANK_CODE ");
            Query.Append(" ,:BRANCH_CODE ");
            Query.Append(" ,:BANK_ACCOUNT ");
            Query.Append(" ,:INSTRUMENT_TYPE ");
            Query.Append(" ,:COST_CENTER_CODE ");
            Query.Append(" ,:CURRENCY_CODE ");

            Query.Append(" ,:BU ");
            Query.Append(" ,:LOB ");
            Query.Append(" ,:LOCATION ");
            Query.Append(" ,:EMPLOYEE ");
            Query.Append(" ,:AGENT ");
            Query.Append(" ,:CHANNEL ");
            Query.Append(" ,:INSTRUMENT_NARRATION ");

            Query.Append(" ,:REF_SR_NO ");
            Query.Append(" )");
            // KO_SR_NO is bound from model.TAX_SERIAL_NO, which was set just above. Every other
            // column comes straight from the model, with null properties sent as SQL NULL through
            // BindValue.
            ExecuteWithParams(Query.ToString(), command,
                BindValue("ORG_ID", model.ORG_ID),
                BindValue("KO_SR_NO", model.TAX_SERIAL_NO),
                BindValue("BRANCH_ID", model.BRANCH_ID),
                BindValue("KNOCKOFF_ID", model.KNOCKOFF_ID),
                BindValue("COA_CODE", model.COA_CODE),
                BindValue("INSTRUMENT_NUMBER", model.INSTRUMENT_NUMBER),
                BindValue("INSTRUMENT_DATE", model.INSTRUMENT_DATE),
                BindValue("INSTRUMENT_AMOUNT", model.INSTRUMENT_AMOUNT),
                BindValue("DRAWN_ON", model.DRAWN_ON),
                BindValue("EXCHANGE_RATE", model.EXCHANGE_RATE),
                BindValue("DEBIT_BASE_CURR", model.DEBIT_BASE_CURR),
                BindValue("DEBIT_FOREIGN_CURR", model.DEBIT_FOREIGN_CURR),
                BindValue("CREDIT_BASE_CURR", model.CREDIT_BASE_CURR),
                BindValue("CREDIT_FOREIGN_CURR", model.CREDIT_FOREIGN_CURR),
                BindValue("POLICY_YEAR", model.POLICY_YEAR),
                BindValue("POLICY_NO", model.POLICY_NO),
                BindValue("ENDORSEMENT_NO", model.ENDORSEMENT_NO),
                BindValue("CLAIM_NO", model.CLAIM_NO),
                BindValue("BANK_CODE", model.BANK_CODE),
                BindValue("BRANCH_CODE", model.BRANCH_CODE),
                BindValue("BANK_ACCOUNT", model.BANK_ACCOUNT),
                BindValue("INSTRUMENT_TYPE", model.INSTRUMENT_TYPE),
                BindValue("COST_CENTER_CODE", model.COST_CENTER_CODE),
                BindValue("CURRENCY_CODE", model.CURRENCY_CODE),
                BindValue("BU", model.BU),
                BindValue("LOB", model.LOB),
                BindValue("LOCATION", model.LOCATION),
                BindValue("EMPLOYEE", model.EMPLOYEE),
                BindValue("AGENT", model.AGENT),
                BindValue("CHANNEL", model.CHANNEL),
                BindValue("INSTRUMENT_NARRATION", model.INSTRUMENT_NARRATION),
                BindValue("REF_SR_NO", model.REF_SR_NO));
        }
        /// <summary>
        /// Uses the same three-step pattern as InsertTaxInBankDetail, but against
        /// KNOCKOFF_ADJUSTMENT. That table numbers its rows in SR_NO and stores only amounts,
        /// currency, exchange rate, cost center, account, narration and REF_SR_NO.
        /// </summary>
        public void InsertTaxInAdjustment(KnockOffPaymentTaxDataModel model, OracleCommand command)
        {
            StringBuilder Query = new StringBuilder("select 'y' from KNOCKOFF_ADJUSTMENT ");
            Query.Append(" where  ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID and REF_SR_NO=:REF_SR_NO ");
            DataTable dt = QueryWithParams(Query.ToString(), command,
                BindValue("ORG_ID", model.ORG_ID),
                BindValue("BRANCH_ID", model.BRANCH_ID),
                BindValue("KNOCKOFF_ID", model.KNOCKOFF_ID),
                BindValue("REF_SR_NO", model.REF_SR_NO));
            // A second tax row for the same knock-off and REF_SR_NO is refused with
            // CustomException, and nothing is inserted.
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("Tax Already appplied on this record");
            }            
            
            // SR_NO is counted per knock-off: if this knock-off already has SR_NO 1 and 2, the new
            // row gets 3. The value is stored in model.TAX_SERIAL_NO and bound from there.
            Query = new StringBuilder(" select " + DBSyntax.NVL + "(max(SR_NO),0)+1 from KNOCKOFF_ADJUSTMENT ");
            Query.Append(" where  ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID ");
            model.TAX_SERIAL_NO = Convert.ToInt32(QueryWithParams(Query.ToString(), command,
                BindValue("ORG_ID", model.ORG_ID),
                BindValue("BRANCH_ID", model.BRANCH_ID),
                BindValue("KNOCKOFF_ID", model.KNOCKOFF_ID)).Rows[0][0].ToString());

            Query = new StringBuilder("insert into KNOCKOFF_ADJUSTMENT ( ");
            Query.Append(" SR_NO ");
            Query.Append(" ,BRANCH_ID ");
            Query.Append(" ,ORG_ID ");
            Query.Append(" ,KNOCKOFF_ID ");
            Query.Append(" ,DEBIT_BASE_CURR ");
            Query.Append(" ,CREDIT_BASE_CURR ");
            Query.Append(" ,EXCHANGE_RATE ");
            Query.Append(" ,DEBIT_FOREIGN_CURR ");
            Query.Append(" ,CREDIT_FOREIGN_CURR ");
            Query.Append(" ,COST_CENTER_CODE ");
            Query.Append(" ,COA_CODE ");
            Query.Append(" ,CURRENCY_CODE ");
            Query.Append(" ,INSTRUMENT_NARRATION ");
            Query.Append(" ,REF_SR_NO ");
            Query.Append(" ) values ( ");
            Query.Append(" :SR_NO ");
            Query.Append(" ,:BRANCH_ID ");
            Query.Append(" ,:ORG_ID ");
            Query.Append(" ,:KNOCKOFF_ID ");
            Query.Append(" ,:DEBIT_BASE_CURR ");
            Query.Append(" ,:CREDIT_BASE_CURR ");
            Query.Append(" ,:EXCHANGE_RATE ");
            Query.Append(" ,:DEBIT_FOREIGN_CURR ");
            Query.Append(" ,:CREDIT_FOREIGN_CURR ");
            Query.Append(" ,:COST_CENTER_CODE ");
            Query.Append(" ,:COA_CODE ");
            Query.Append(" ,:CURRENCY_CODE ");
            Query.Append(" ,:INSTRUMENT_NARRATION ");
            Query.Append(" ,:REF_SR_NO ");
            Query.Append(" )");
            // The parameters are bound by name, so their order here differs from the column order
            // without effect.
            ExecuteWithParams(Query.ToString(), command,
                BindValue("SR_NO", model.TAX_SERIAL_NO),
                BindValue("BRANCH_ID", model.BRANCH_ID),
                BindValue("ORG_ID", model.ORG_ID),
                BindValue("KNOCKOFF_ID", model.KNOCKOFF_ID),
                BindValue("DEBIT_BASE_CURR", model.DEBIT_BASE_CURR),
                BindValue("CREDIT_BASE_CURR", model.CREDIT_BASE_CURR),
                BindValue("EXCHANGE_RATE", model.EXCHANGE_RATE),
                BindValue("DEBIT_FOREIGN_CURR", model.DEBIT_FOREIGN_CURR),
                BindValue("CREDIT_FOREIGN_CURR", model.CREDIT_FOREIGN_CURR),
                BindValue("COST_CENTER_CODE", model.COST_CENTER_CODE),
                BindValue("COA_CODE", model.COA_CODE),
                BindValue("CURRENCY_CODE", model.CURRENCY_CODE),
                BindValue("INSTRUMENT_NARRATION", model.INSTRUMENT_NARRATION),
                BindValue("REF_SR_NO", model.REF_SR_NO));
        }
        /// <summary>
        /// Inserts a bank-detail row built from a client record, in its own transaction. Optional
        /// fields may arrive as the literal text "null"; those are written as the empty-string
        /// literal, which Oracle stores as NULL, instead of being bound. Any other value, including
        /// a real C# null, is bound through BindValue.
        /// </summary>
        public void CopyAndInsertKnockOffPaymentBankDetail(KnockOffPaymentTaxDataModel record)
        {
            // The transaction body is built as a delegate first and runs only when
            // ExecuteTransaction is called on the last line, with one command shared by both
            // statements.
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                // The serial here is the highest KO_SR_NO across the whole org and branch plus
                // one, not within one KNOCKOFF_ID as in InsertTaxInBankDetail. With serials up to
                // 40 in the branch, the copy gets 41.
                StringBuilder Query = new StringBuilder("select " + DBSyntax.NVL + "(max(KO_SR_NO),0)+1 from KNOCKOFF_BANK_DETAILS where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID");
                int recNo = Convert.ToInt32(QueryWithParams(Query.ToString(), command,
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID)).Rows[0][0].ToString());
                string SysDate = DBSyntax.GetSysdateSyntax();

                // Column names are appended in a fixed order. Each optional block further down
                // appends exactly one value, either a placeholder or '', so the values stay
                // aligned with these columns. Reordering one side without the other shifts every
                // later value into the wrong column.
                Query = new StringBuilder("insert into KNOCKOFF_BANK_DETAILS (");
                Query.Append("KO_SR_NO");
                Query.Append(",ORG_ID");
                Query.Append(", BRANCH_ID");
                Query.Append(", BANK_CODE");
                Query.Append(", KNOCKOFF_ID");
                Query.Append(", BRANCH_CODE");
                Query.Append(", BANK_ACCOUNT");
                Query.Append(", DEBIT_BASE_CURR");
                Query.Append(", DEBIT_FOREIGN_CURR");
                Query.Append(", CREDIT_BASE_CURR");
                Query.Append(", CREDIT_FOREIGN_CURR");
                Query.Append(", CURRENCY_CODE");
                Query.Append(", DRAWN_ON_BANK");
                Query.Append(", DRAWN_ON");
                Query.Append(", POLICY_YEAR");
                Query.Append(", POLICY_NO");
                Query.Append(", ENDORSEMENT_NO");
                Query.Append(", CLAIM_NO");
                Query.Append(", BU");
                Query.Append(", CHANNEL");
                Query.Append(", LOB");
                Query.Append(", LOCATION");
                Query.Append(", EMPLOYEE");
                Query.Append(", AGENT");
                Query.Append(", COA_CODE");
                Query.Append(", COST_CENTER_CODE");
                Query.Append(", EXCHANGE_RATE");
                Query.Append(", INSTRUMENT_TYPE");
                Query.Append(", INSTRUMENT_DATE");
                Query.Append(", INSTRUMENT_NUMBER");
                Query.Append(", INSTRUMENT_NARRATION");
                Query.Append(", INSTRUMENT_AMOUNT");
                // Parameters for the always-bound columns are collected up front. Optional ones
                // are added only in the blocks below, together with their placeholder.
                List<OracleParameter> parameters = new List<OracleParameter>
                {
                    BindValue("KO_SR_NO", recNo),
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID),
                    BindValue("BANK_CODE", record.BANK_CODE),
                    BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID),
                    BindValue("BRANCH_CODE", record.BRANCH_CODE),
                    BindValue("BANK_ACCOUNT", record.BANK_ACCOUNT),
                    BindValue("DEBIT_BASE_CURR", record.DEBIT_BASE_CURR),
                    BindValue("DEBIT_FOREIGN_CURR", record.DEBIT_FOREIGN_CURR),
                    BindValue("CREDIT_BASE_CURR", record.CREDIT_BASE_CURR),
                    BindValue("CREDIT_FOREIGN_CURR", record.CREDIT_FOREIGN_CURR),
                    BindValue("CURRENCY_CODE", record.CURRENCY_CODE),
                    BindValue("COA_CODE", record.COA_CODE),
                    BindValue("COST_CENTER_CODE", record.COST_CENTER_CODE),
                    BindValue("EXCHANGE_RATE", record.EXCHANGE_RATE),
                    BindValue("INSTRUMENT_TYPE", record.INSTRUMENT_TYPE),
                    BindValue("INSTRUMENT_NUMBER", record.INSTRUMENT_NUMBER),
                    BindValue("INSTRUMENT_AMOUNT", record.INSTRUMENT_AMOUNT)
                };
                Query.Append(") values (");
                Query.Append(" :KO_SR_NO");
                Query.Append(", :ORG_ID");
                Query.Append(", :BRANCH_ID");
                Query.Append(", :BANK_CODE");
                Query.Append(", :KNOCKOFF_ID");
                Query.Append(", :BRANCH_CODE");
                Query.Append(", :BANK_ACCOUNT");
                Query.Append(", :DEBIT_BASE_CURR");
                Query.Append(", :DEBIT_FOREIGN_CURR");
                Query.Append(", :CREDIT_BASE_CURR");
                Query.Append(", :CREDIT_FOREIGN_CURR");
                Query.Append(", :CURRENCY_CODE");

                // DRAWN_ON_BANK holding the text "null" becomes an empty literal, and any other
                // value is bound. The same test repeats for each optional column that follows.
                if (record.DRAWN_ON_BANK == "null")
                {
                    Query.Append(" ,'' ");
                }
                else
                {
                    Query.Append(", :DRAWN_ON_BANK");
                    parameters.Add(BindValue("DRAWN_ON_BANK", record.DRAWN_ON_BANK));
                }
                if (record.DRAWN_ON == "null")
                {
                    Query.Append(" ,'' ");
                }
                else
                {
                    Query.Append(", :DRAWN_ON");
                    parameters.Add(BindValue("DRAWN_ON", record.DRAWN_ON));
                }
                if (record.POLICY_YEAR == "null")
                {
                    Query.Append(" ,'' ");
                }
                else
                {
                    Query.Append(", :POLICY_YEAR");
                    parameters.Add(BindValue("POLICY_YEAR", record.POLICY_YEAR));
                }
                if (record.POLICY_NO == "null")
                {
                    Query.Append(" ,'' ");
                }
                else
                {
                    Query.Append(", :POLICY_NO");
                    parameters.Add(BindValue("POLICY_NO", record.POLICY_NO));
                }
                if (record.ENDORSEMENT_NO == "null")
                {
                    Query.Append(" ,'' ");
                }
                else
                {
                    Query.Append(", :ENDORSEMENT_NO");
                    parameters.Add(BindValue("ENDORSEMENT_NO", record.ENDORSEMENT_NO));
                }
                if (record.CLAIM_NO == "null")
                {
                    Query.Append(" ,'' ");
                }
                else
                {
                    Query.Append(", :CLAIM_NO");
                    parameters.Add(BindValue("CLAIM_NO", record.CLAIM_NO));
                }
                // The dimension blocks follow the same rule. Their order, BU, CHANNEL, LOB,
                // LOCATION, EMPLOYEE, AGENT, must match the column list above.
                if (record.BU == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :BU");
                    parameters.Add(BindValue("BU", record.BU));
                }
                if (record.CHANNEL == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :CHANNEL");
                    parameters.Add(BindValue("CHANNEL", record.CHANNEL));
                }
                if (record.LOB == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :LOB");
                    parameters.Add(BindValue("LOB", record.LOB));
                }
                if (record.LOCATION == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :LOCATION");
                    parameters.Add(BindValue("LOCATION", record.LOCATION));
                }
                if (record.EMPLOYEE == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :EMPLOYEE");
                    parameters.Add(BindValue("EMPLOYEE", record.EMPLOYEE));
                }
                if (record.AGENT == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :AGENT");
                    parameters.Add(BindValue("AGENT", record.AGENT));
                }
                // COA_CODE, COST_CENTER_CODE, EXCHANGE_RATE and INSTRUMENT_TYPE are always bound.
                // Their parameters were added at the start, out of text order, which works because
                // ExecuteWithParams binds by name.
                Query.Append(", :COA_CODE");
                Query.Append(", :COST_CENTER_CODE");
                Query.Append(", :EXCHANGE_RATE");

                Query.Append(", :INSTRUMENT_TYPE");
                // A present INSTRUMENT_DATE is parsed in SQL with the DateFormats.DD_MM_YYYY
                // pattern. The text "null" leaves the column empty.
                if (record.INSTRUMENT_DATE == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(" ,   TO_DATE(:INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') ");
                    parameters.Add(BindValue("INSTRUMENT_DATE", record.INSTRUMENT_DATE));
                }

                Query.Append(", :INSTRUMENT_NUMBER");
                if (record.INSTRUMENT_NARRATION == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :INSTRUMENT_NARRATION");
                    parameters.Add(BindValue("INSTRUMENT_NARRATION", record.INSTRUMENT_NARRATION));
                }
                Query.Append(", :INSTRUMENT_AMOUNT");
                Query.Append(") ");
                // The parameter array holds only the names whose placeholders were appended, so it
                // varies with which optional fields were present.
                ExecuteWithParams(Query.ToString(), command, parameters.ToArray());
            }
            ;

            zealTran.ExecuteTransaction(theTransactionBody);
        }
        /// <summary>
        /// Adjustment counterpart of CopyAndInsertKnockOffPaymentBankDetail, with the same
        /// "null"-text convention and the same per-branch numbering. KNOCKOFF_ADJUSTMENT also takes
        /// policy, claim and dimension fields here, but no ENDORSEMENT_NO or instrument fields
        /// apart from the narration.
        /// </summary>
        public void CopyAndInsertKnockOffPaymentAdjustDetail(KnockOffPaymentTaxDataModel record)
        {
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                // The next SR_NO is counted across every knock-off of the org and branch: with a
                // highest existing SR_NO of 17, the new row gets 18.
                StringBuilder Query = new StringBuilder("select " + DBSyntax.NVL + "(max(SR_NO),0)+1 from KNOCKOFF_ADJUSTMENT where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID");
                int recNo = Convert.ToInt32(QueryWithParams(Query.ToString(), command,
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID)).Rows[0][0].ToString());
                string SysDate = DBSyntax.GetSysdateSyntax();

                // The column order here is mirrored by the values below, optional blocks included.
                // Each block appends exactly one value.
                Query = new StringBuilder("insert into KNOCKOFF_ADJUSTMENT (");
                Query.Append("SR_NO");
                Query.Append(",ORG_ID");
                Query.Append(", BRANCH_ID");
                Query.Append(", KNOCKOFF_ID");
                Query.Append(", DEBIT_BASE_CURR");
                Query.Append(", DEBIT_FOREIGN_CURR");
                Query.Append(", CREDIT_BASE_CURR");
                Query.Append(", CREDIT_FOREIGN_CURR");
                Query.Append(", CURRENCY_CODE");
                Query.Append(", POLICY_YEAR");
                Query.Append(", POLICY_NO");
                Query.Append(", CLAIM_NO");
                Query.Append(", BU");
                Query.Append(", CHANNEL");
                Query.Append(", LOB");
                Query.Append(", LOCATION");
                Query.Append(", EMPLOYEE");
                Query.Append(", AGENT");
                Query.Append(", COA_CODE");
                Query.Append(", COST_CENTER_CODE");
                Query.Append(", INSTRUMENT_NARRATION");
                List<OracleParameter> parameters = new List<OracleParameter>
                {
                    BindValue("SR_NO", recNo),
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID),
                    BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID),
                    BindValue("DEBIT_BASE_CURR", record.DEBIT_BASE_CURR),
                    BindValue("DEBIT_FOREIGN_CURR", record.DEBIT_FOREIGN_CURR),
                    BindValue("CREDIT_BASE_CURR", record.CREDIT_BASE_CURR),
                    BindValue("CREDIT_FOREIGN_CURR", record.CREDIT_FOREIGN_CURR),
                    BindValue("CURRENCY_CODE", record.CURRENCY_CODE),
                    BindValue("COA_CODE", record.COA_CODE),
                    BindValue("COST_CENTER_CODE", record.COST_CENTER_CODE)
                };
                Query.Append(") values (");
                Query.Append(" :SR_NO");
                Query.Append(", :ORG_ID");
                Query.Append(", :BRANCH_ID");
                Query.Append(", :KNOCKOFF_ID");
                Query.Append(", :DEBIT_BASE_CURR");
                Query.Append(", :DEBIT_FOREIGN_CURR");
                Query.Append(", :CREDIT_BASE_CURR");
                Query.Append(", :CREDIT_FOREIGN_CURR");
                Query.Append(", :CURRENCY_CODE");


                // Optional policy and claim values: the text "null" writes '' instead of binding a
                // parameter.
                if (record.POLICY_YEAR == "null")
                {
                    Query.Append(" ,'' ");
                }
                else
                {
                    Query.Append(", :POLICY_YEAR");
                    parameters.Add(BindValue("POLICY_YEAR", record.POLICY_YEAR));
                }
                if (record.POLICY_NO == "null")
                {
                    Query.Append(" ,'' ");
                }
                else
                {
                    Query.Append(", :POLICY_NO");
                    parameters.Add(BindValue("POLICY_NO", record.POLICY_NO));
                }
                if (record.CLAIM_NO == "null")
                {
                    Query.Append(" ,'' ");
                }
                else
                {
                    Query.Append(", :CLAIM_NO");
                    parameters.Add(BindValue("CLAIM_NO", record.CLAIM_NO));
                }

                // The dimension blocks must keep the column-list order BU, CHANNEL, LOB, LOCATION,
                // EMPLOYEE, AGENT.
                if (record.BU == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :BU");
                    parameters.Add(BindValue("BU", record.BU));
                }
                if (record.CHANNEL == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :CHANNEL");
                    parameters.Add(BindValue("CHANNEL", record.CHANNEL));
                }
                if (record.LOB == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :LOB");
                    parameters.Add(BindValue("LOB", record.LOB));
                }
                if (record.LOCATION == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :LOCATION");
                    parameters.Add(BindValue("LOCATION", record.LOCATION));
                }
                if (record.EMPLOYEE == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :EMPLOYEE");
                    parameters.Add(BindValue("EMPLOYEE", record.EMPLOYEE));
                }
                if (record.AGENT == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :AGENT");
                    parameters.Add(BindValue("AGENT", record.AGENT));
                }



                Query.Append(", :COA_CODE");
                Query.Append(", :COST_CENTER_CODE");

                // INSTRUMENT_NARRATION is the last value and must stay last to match the column
                // list.
                if (record.INSTRUMENT_NARRATION == "null")
                {
                    Query.Append(" ,  '' ");
                }
                else
                {
                    Query.Append(", :INSTRUMENT_NARRATION");
                    parameters.Add(BindValue("INSTRUMENT_NARRATION", record.INSTRUMENT_NARRATION));
                }
                Query.Append(") ");
                ExecuteWithParams(Query.ToString(), command, parameters.ToArray());
            }
            ;

            zealTran.ExecuteTransaction(theTransactionBody);
        }
        /// <summary>
        /// Routes a tax row inside one transaction. TAX_SAVE_TYPE "B" goes to the bank-detail
        /// table, and every other value, null included, goes to the adjustment table. Both targets
        /// reject a second row for the same REF_SR_NO.
        /// </summary>
        public void SaveTaxRow(KnockOffPaymentTaxDataModel record)
        {

            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                if (record.TAX_SAVE_TYPE == "B")
                    InsertTaxInBankDetail(record, command);
                else
                    InsertTaxInAdjustment(record, command);
            } ;

            zealTran.ExecuteTransaction(theTransactionBody);
        }
        /// <summary>
        /// Guards against posting twice: a header row for this knock-off that already carries a
        /// VOUCHER_REF_NO raises CustomException quoting that reference. It runs on the caller's
        /// command, so it sees changes made earlier on the same connection.
        /// </summary>
        public void CheckForKnockOffVoucher(KnockOffHeaderDataModel record, OracleCommand command)
        {
            string Sql = "select VOUCHER_REF_NO from KNOCKOFF_PAYMENTS_HEADER_T ";
            Sql = Sql + " where ORG_ID=:ORG_ID  ";
            Sql = Sql + "and BRANCH_ID=:BRANCH_ID  ";
            Sql = Sql + "AND KNOCKOFF_ID=:KNOCKOFF_ID  ";
            Sql = Sql + "AND VOUCHER_REF_NO is not null  ";

            DataTable dtVoucherNo = QueryWithParams(Sql, command,
                BindValue("ORG_ID", record.ORG_ID),
                BindValue("BRANCH_ID", record.BRANCH_ID),
                BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID));
            if (dtVoucherNo.Rows.Count > 0)
            {
                throw new CustomException("Knockoff Already Posted. Voucher No. " + dtVoucherNo.Rows[0][0].ToString() + " exists on this KnockOff.");
            }
        }
        /// <summary>
        /// Builds and saves the GL voucher for a knock-off on the caller's command, and returns the
        /// header it filled. It fixes the date and period first, then the voucher number and
        /// reference, then the detail lines, and VoucherHeaderUtility.CreateVoucher writes them.
        /// </summary>
        public VoucherHeaderModel CreateKnockOffVoucher(KnockOffHeaderDataModel record, OracleCommand command)
        {

            // The freeze-period date is looked up from the database's current date. Only the text
            // before the first space of DBSyntax.GetSysdate is passed on, which drops the time
            // part.
            string freezedPeriodDate = AdviceHeaderUtility.GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, DBSyntax.GetSysdate(command).Split(new char[] { ' ' })[0], command);
            // A reserve word decides the voucher date. "Y" uses the freeze-period date; any other
            // value, including a missing word, keeps the user's KNOCKOFF_DATE.
            string adviceDateToBeMatchedString = CacheManager.GetReserveWord("KNOCKOFF_VOUCHER_ON_CURRENT_DATE");

            string theVoucherDate;

            // Two different fields: VOUCHER_TYPE is stored on the header, while
            // VOUCHER_PAYMENT_TYPE only picks the wording of the description.
            string theVoucherType = record.VOUCHER_TYPE;
            string voucherType = record.VOUCHER_PAYMENT_TYPE;
            if (adviceDateToBeMatchedString == "Y")
            {
                theVoucherDate = freezedPeriodDate;
            }
            else
            {
                theVoucherDate = record.KNOCKOFF_DATE;
            }

            // The period found for the chosen date supplies FISCAL_YEAR. It is passed to
            // CheckForPeriodOpenFinancials before the header is built.
            PeriodSetupDataModel periodDataModel = AdviceHeaderUtility.GetPeriodInfo(record.ORG_ID, record.BRANCH_ID, theVoucherDate, command);

            PeriodSetupService.CheckForPeriodOpenFinancials(periodDataModel);

            // ORG_ID and BRANCH_ID are converted with Convert.ToInt32 for the voucher header, so
            // non-numeric values throw here.
            var headerModel = new VoucherHeaderModel
            {
                ORG_ID = Convert.ToInt32(record.ORG_ID),
                BRANCH_ID = Convert.ToInt32(record.BRANCH_ID),
                VOUCHER_TYPE = theVoucherType,
                FISCAL_YEAR = periodDataModel.FISCAL_YEAR,
            };
            
            headerModel.VERIFIED_BY = record.VERIFIED_BY;
            headerModel.CREATED_BY = record.CREATED_BY;
            headerModel.VOUCHER_DATE = theVoucherDate;
            headerModel.VOUCHER_AMOUNT = record.INSTRUMENT_AMOUNT;            
            // VOUCHER_PAYMENT_TYPE "P" words the description as a payment, "R" as a receipt, and
            // anything else as an adjustment. Each wording names the policy holder, the knock-off
            // id and the voucher date.
            if (voucherType == "P")
            {
                headerModel.VOUCHER_DESCRIPTION = "Paid to " + record.POLICY_HOLDER_NAME + " via KnockOff Payment no. " + record.KNOCKOFF_ID + " On " + theVoucherDate;
            }
            else if (voucherType == "R")
            {
                headerModel.VOUCHER_DESCRIPTION = "Received with Thanks from " + record.POLICY_HOLDER_NAME + " via KnockOff id " + record.KNOCKOFF_ID + " On " + theVoucherDate;
            }
            else
            {
                headerModel.VOUCHER_DESCRIPTION = "Adjustment of entries for " + record.POLICY_HOLDER_NAME + " via KnockOff id " + record.KNOCKOFF_ID + " On " + theVoucherDate;
            }
            headerModel.VOUCHER_STATUS = "A";
            headerModel.MANUAL_TAG = "N";
            // DOC_REF_NO links the voucher back to the knock-off. ReverseAutoVoucher and GetLookUp
            // find the voucher through this value.
            headerModel.DOC_REF_NO = record.KNOCKOFF_ID;
            // The number is set on headerModel before GetRefNo receives the same object.
            headerModel.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(headerModel, command);
            headerModel.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(headerModel, VoucherHeaderUtility.RefNoKey, command);

            // The check comes after numbering but before any line is built. An already-posted
            // knock-off therefore stops here with CustomException, and CreateVoucher never runs.
            CheckForKnockOffVoucher(record, command);


            // Pepare Dtl.....

            var details = new List<VoucherDetailModel>();


            var totDebitForeign = (double)0;
            var totCreditForeign = (double)0;

            // Only lines with a non-zero base debit or base credit become voucher lines. A row
            // with both at 0 is skipped.
            foreach (VoucherDetailModel GridDetailMdl in record.Details)
            {
                if (GridDetailMdl.CREDIT_BASE_CURR != 0 || GridDetailMdl.DEBIT_BASE_CURR  != 0)
                {
                    var detailModel = new VoucherDetailModel();
                    detailModel.COA_CODE = GridDetailMdl.COA_CODE;
                    detailModel.COST_CENTER_CODE = GridDetailMdl.COST_CENTER_CODE;
                    detailModel.CURRENCY_CODE = GridDetailMdl.CURRENCY_CODE;
                    detailModel.EXCHANGE_RATE = GridDetailMdl.EXCHANGE_RATE;
                    detailModel.CREDIT_FOREIGN_CURR = GridDetailMdl.CREDIT_FOREIGN_CURR;
                    detailModel.CREDIT_BASE_CURR = GridDetailMdl.CREDIT_BASE_CURR;
                    detailModel.DEBIT_FOREIGN_CURR = GridDetailMdl.DEBIT_FOREIGN_CURR;
                    detailModel.DEBIT_BASE_CURR = GridDetailMdl.DEBIT_BASE_CURR;
                    detailModel.DOCUMENT_REFERENCE = GridDetailMdl.DOCUMENT_REFERENCE;
                    detailModel.ROW_DESCRIPTION = GridDetailMdl.ROW_DESCRIPTION;
                    detailModel.REF_DTL_NO = GridDetailMdl.REF_DTL_NO;
                    detailModel.INSTRUMENT_TYPE = GridDetailMdl.INSTRUMENT_TYPE;
                    detailModel.INSTRUMENT_NUMBER = GridDetailMdl.INSTRUMENT_NUMBER;
                    detailModel.INSTRUMENT_DATE = GridDetailMdl.INSTRUMENT_DATE;
                    detailModel.POLICY_NO = GridDetailMdl.POLICY_NO;
                    detailModel.ENDORSEMENT_NO = GridDetailMdl.ENDORSEMENT_NO;
                    detailModel.POLICY_YEAR = GridDetailMdl.POLICY_YEAR;
                    detailModel.CLAIM_NO = GridDetailMdl.CLAIM_NO;
                    detailModel.LOB = GridDetailMdl.LOB;
                    detailModel.BU = GridDetailMdl.BU;
                    detailModel.LOCATION = GridDetailMdl.LOCATION;
                    detailModel.EMPLOYEE = GridDetailMdl.EMPLOYEE;
                    detailModel.AGENT = GridDetailMdl.AGENT;
                    detailModel.CHANNEL = GridDetailMdl.CHANNEL;
                    detailModel.TAX_DETAIL_CODE = GridDetailMdl.TAX_DETAIL_CODE;

                    #region Setting sub-ledger details

                    //create subledger details
                    if (GridDetailMdl.TAX_FLAG != null)
                    {
                        // Any non-null TAX_FLAG gives the line exactly one sub-ledger entry. The
                        // entry repeats the line's amounts, account, cost center and currency, but
                        // takes SL_TYPE and SL_CODE from the knock-off header's SL_TYPE and
                        // POLICY_HOLDER_CODE.
                        detailModel.SubDetails = new VoucherSubDetailModel[1];
                        detailModel.SubDetails[0] = new VoucherSubDetailModel
                        {
                            COST_CENTER_CODE = detailModel.COST_CENTER_CODE,
                            COA_CODE = detailModel.COA_CODE,
                            CURRENCY_CODE = detailModel.CURRENCY_CODE,
                            SL_TYPE = record.SL_TYPE,
                            SL_CODE = record.POLICY_HOLDER_CODE,
                            DOCUMENT_REFERENCE = detailModel.DOCUMENT_REFERENCE,
                            DEBIT_BASE_CURR = detailModel.DEBIT_BASE_CURR,
                            CREDIT_BASE_CURR = detailModel.CREDIT_BASE_CURR,
                            EXCHANGE_RATE = detailModel.EXCHANGE_RATE,
                            DEBIT_FOREIGN_CURR = detailModel.DEBIT_FOREIGN_CURR,
                            CREDIT_FOREIGN_CURR = detailModel.CREDIT_FOREIGN_CURR,
                        };
                    }

                    #endregion Setting sub-ledger details

                    details.Add(detailModel);
                    totDebitForeign += detailModel.DEBIT_FOREIGN_CURR;
                    totCreditForeign += detailModel.CREDIT_FOREIGN_CURR;

                }
            }

            // The filtered lines become headerModel.Details. CreateVoucher then receives the
            // header with these lines and the literal false as its last argument.
            headerModel.Details = details.ToArray();

            VoucherHeaderUtility.CreateVoucher(headerModel, command, false);

            // The returned header carries VOUCHER_TYPE, FISCAL_YEAR and VOUCHER_NO, which
            // PostRecord joins into the knock-off header's VOUCHER_REF_NO.
            return headerModel;
        }

        /// <summary>
        /// Subtracts a knock-off amount from one advice sub-ledger line, the opposite of the
        /// addition PostRecord makes. A null AdviceStr does nothing.
        /// </summary>
        public void ReverseAdjustedAmountOnAdvice(string AdviceStr, double KnockOffAmount, OracleCommand command)
        {
            if (AdviceStr != null)
            {
                string[] ary;
                // AdviceStr holds six '~'-separated parts: org, branch, advice type, fiscal year,
                // advice number and sub-ledger serial. For "1~3~ADV~FY~55~2" the update targets
                // advice 55, serial 2. Fewer than six parts throw IndexOutOfRangeException, and a
                // non-numeric sixth part makes Convert.ToInt32 throw FormatException.
                ary = AdviceStr.Split(new char[] { '~' });

                AdviceSubledgerDataModel record = new AdviceSubledgerDataModel
                {
                    ORG_ID = ary[0],
                    BRANCH_ID = ary[1],
                    ADVICE_TYPE = ary[2],
                    FISCAL_YEAR = ary[3],
                    ADVICE_NO = ary[4],
                    SL_SR_NO = Convert.ToInt32(ary[5])
                };

                // The row is selected by the condition text that
                // AdviceSubledgerDataModel.GetWhereCond builds from the six keys. The amount
                // enters the statement text through double.ToString.
                string Query = " update GL_ADVICE_SUB_LEDGER_T set ADJUSTED_AMOUNT = " + DBSyntax.NVL + "(ADJUSTED_AMOUNT,0)-" + KnockOffAmount.ToString() + " " + record.GetWhereCond;
                DB.ExecuteDML(Query.ToString(), command);                
            }
        }
        /// <summary>
        /// Dry run of the voucher. After CheckKnockOffLockFlag, it builds the header and lines that
        /// CreateKnockOffVoucher would build, runs VoucherHeaderUtility.ValidateVoucher on them and
        /// stores the lines as a preview. Its own connection serves the lookups and is always
        /// disposed in the finally block, while the preview is saved through a separate
        /// TransactionHandler transaction.
        /// </summary>
        public void CheckDebitCreditMatch(KnockOffHeaderDataModel record)
        {
            // The command is created straight from this connection, with no TransactionHandler
            // around it.
            string connstring = ProjectGlobalValues.GetConnectionString();
            OracleConnection conn = new OracleConnection(connstring);
            try
            {
            conn.Open();
            OracleCommand command = conn.CreateCommand();

            string adviceDateToBeMatchedString = CacheManager.GetReserveWord("KNOCKOFF_VOUCHER_ON_CURRENT_DATE");
            AdviceHeaderUtility.CheckKnockOffLockFlag(record.ORG_ID.ToString(), record.BRANCH_ID.ToString(), record.KNOCKOFF_ID, command);

            string theVoucherDate;

            // The freeze-period date here is derived from the user's KNOCKOFF_DATE, not from the
            // database date as in CreateKnockOffVoucher. The period, and so FISCAL_YEAR, always
            // comes from that freeze-period date, whichever date the reserve word later picks for
            // VOUCHER_DATE.
            string freezedPeriodDate = AdviceHeaderUtility.GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, record.KNOCKOFF_DATE, command);
            PeriodSetupDataModel periodDataModel = AdviceHeaderUtility.GetPeriodInfo(record.ORG_ID, record.BRANCH_ID, freezedPeriodDate, command);

            string theVoucherType = record.VOUCHER_TYPE;
            string voucherType = record.VOUCHER_PAYMENT_TYPE;
            // ORG_ID and BRANCH_ID are assigned as they are, without the Convert.ToInt32 used in
            // CreateKnockOffVoucher.
            var headerModel = new VoucherHeaderModel
            {
                ORG_ID = record.ORG_ID,
                BRANCH_ID = record.BRANCH_ID,
                VOUCHER_TYPE = theVoucherType,
                FISCAL_YEAR = periodDataModel.FISCAL_YEAR,
            };
            // Same date rule as CreateKnockOffVoucher: "Y" takes the freeze-period date, anything
            // else takes KNOCKOFF_DATE.
            if (adviceDateToBeMatchedString == "Y")
            {
                theVoucherDate = freezedPeriodDate;
            }
            else
            {
                theVoucherDate = record.KNOCKOFF_DATE;
            }

            headerModel.VOUCHER_DATE = theVoucherDate;
            headerModel.VOUCHER_AMOUNT = record.INSTRUMENT_AMOUNT;
            if (voucherType == "P")
            {
                headerModel.VOUCHER_DESCRIPTION = "Paid to " + record.POLICY_HOLDER_NAME + " via KnockOff Payment no. " + record.KNOCKOFF_ID + " On " + theVoucherDate;
            }
            else if (voucherType == "R")
            {
                headerModel.VOUCHER_DESCRIPTION = "Received with Thanks from " + record.POLICY_HOLDER_NAME + " via KnockOff id " + record.KNOCKOFF_ID + " On " + theVoucherDate;
            }
            else
            {
                headerModel.VOUCHER_DESCRIPTION = "Adjustment of entries for " + record.POLICY_HOLDER_NAME + " via KnockOff id " + record.KNOCKOFF_ID + " On " + theVoucherDate;
            }
            headerModel.VOUCHER_STATUS = "A";
            headerModel.MANUAL_TAG = "N";
            headerModel.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(headerModel, command);
            headerModel.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(headerModel, VoucherHeaderUtility.RefNoKey, command);

            // Pepare Dtl.....

            var details = new List<VoucherDetailModel>();


            var totDebitForeign = (double)0;
            var totCreditForeign = (double)0;
            // Every detail row is kept, including rows whose amounts are all zero, which
            // CreateKnockOffVoucher drops. INSTRUMENT_TYPE, INSTRUMENT_NUMBER and INSTRUMENT_DATE
            // are not copied into the preview lines.
            foreach (VoucherDetailModel GridDetailMdl in record.Details)
            {
                var detailModel = new VoucherDetailModel();

                detailModel.COA_CODE = GridDetailMdl.COA_CODE;
                detailModel.COST_CENTER_CODE = GridDetailMdl.COST_CENTER_CODE;
                detailModel.CURRENCY_CODE = GridDetailMdl.CURRENCY_CODE;
                detailModel.EXCHANGE_RATE = GridDetailMdl.EXCHANGE_RATE;
                detailModel.CREDIT_FOREIGN_CURR = GridDetailMdl.CREDIT_FOREIGN_CURR;
                detailModel.CREDIT_BASE_CURR = GridDetailMdl.CREDIT_BASE_CURR;
                detailModel.DEBIT_FOREIGN_CURR = GridDetailMdl.DEBIT_FOREIGN_CURR;
                detailModel.DEBIT_BASE_CURR = GridDetailMdl.DEBIT_BASE_CURR;
                detailModel.DOCUMENT_REFERENCE = GridDetailMdl.DOCUMENT_REFERENCE;
                detailModel.ROW_DESCRIPTION = GridDetailMdl.ROW_DESCRIPTION;
                detailModel.REF_DTL_NO = GridDetailMdl.REF_DTL_NO;
                detailModel.POLICY_NO = GridDetailMdl.POLICY_NO;
                detailModel.ENDORSEMENT_NO = GridDetailMdl.ENDORSEMENT_NO;
                detailModel.POLICY_YEAR = GridDetailMdl.POLICY_YEAR;
                detailModel.CLAIM_NO = GridDetailMdl.CLAIM_NO;
                detailModel.LOB = GridDetailMdl.LOB;
                detailModel.BU = GridDetailMdl.BU;
                detailModel.LOCATION = GridDetailMdl.LOCATION;
                detailModel.EMPLOYEE = GridDetailMdl.EMPLOYEE;
                detailModel.AGENT = GridDetailMdl.AGENT;
                detailModel.CHANNEL = GridDetailMdl.CHANNEL;
                detailModel.TAX_DETAIL_CODE = GridDetailMdl.TAX_DETAIL_CODE;

                #region Setting sub-ledger details

                //create subledger details
                if (GridDetailMdl.TAX_FLAG != null)
                {
                    detailModel.SubDetails = new VoucherSubDetailModel[1];
                    detailModel.SubDetails[0] = new VoucherSubDetailModel
                    {
                        COST_CENTER_CODE = detailModel.COST_CENTER_CODE,
                        COA_CODE = detailModel.COA_CODE,
                        CURRENCY_CODE = detailModel.CURRENCY_CODE,
                        SL_TYPE = record.SL_TYPE,
                        SL_CODE = record.POLICY_HOLDER_CODE,
                        DOCUMENT_REFERENCE = detailModel.DOCUMENT_REFERENCE,
                        DEBIT_BASE_CURR = detailModel.DEBIT_BASE_CURR,
                        CREDIT_BASE_CURR = detailModel.CREDIT_BASE_CURR,
                        EXCHANGE_RATE = detailModel.EXCHANGE_RATE,
                        DEBIT_FOREIGN_CURR = detailModel.DEBIT_FOREIGN_CURR,
                        CREDIT_FOREIGN_CURR = detailModel.CREDIT_FOREIGN_CURR,
                    };
                }

                #endregion Setting sub-ledger details

                details.Add(detailModel);
                totDebitForeign += detailModel.DEBIT_FOREIGN_CURR;
                totCreditForeign += detailModel.CREDIT_FOREIGN_CURR;
            }

            headerModel.Details = details.ToArray();
            // If ValidateVoucher throws, the save below is never reached, and earlier preview rows
            // stay as they were.
            VoucherHeaderUtility.ValidateVoucher(headerModel);
            SaveKnockOffPaymentPreviewVoucher(headerModel, record.KNOCKOFF_ID);
            }
            finally
            {
                conn.Dispose();
            }
        }

        /// <summary>
        /// Wraps the preview write in its own transaction, so the delete and the inserts of
        /// InsertInKnockOffPaymentPreviewVoucher share one command.
        /// </summary>
        public void SaveKnockOffPaymentPreviewVoucher(VoucherHeaderModel record, string KNOCKOFF_ID)
        {

            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                InsertInKnockOffPaymentPreviewVoucher(record, command, KNOCKOFF_ID);
            }
            ;

            zealTran.ExecuteTransaction(theTransactionBody);
        }
        /// <summary>
        /// Replaces the preview: all KO_PAYMENTS_PREVIEW_VOUCHER_T rows for the knock-off id are
        /// deleted, then one row per voucher detail is inserted. The delete is keyed on KNOCKOFF_ID
        /// alone.
        /// </summary>
        public void InsertInKnockOffPaymentPreviewVoucher(VoucherHeaderModel Record, OracleCommand command, string KNOCKOFF_ID)
        {
            string SysDate = DBSyntax.GetSysdateSyntax();
            string SqlStr="delete from KO_PAYMENTS_PREVIEW_VOUCHER_T where KNOCKOFF_ID=:KNOCKOFF_ID";
            ExecuteWithParams(SqlStr, command, BindValue("KNOCKOFF_ID", KNOCKOFF_ID));

            // Each detail gets its own INSERT. An empty Details array leaves no preview rows after
            // the delete.
            foreach (VoucherDetailModel GridDetailMdl in Record.Details)
            {
                StringBuilder Query = new StringBuilder("insert into KO_PAYMENTS_PREVIEW_VOUCHER_T (");
                Query.Append("ORG_ID");
                Query.Append(", BRANCH_ID");
                Query.Append(", KNOCKOFF_ID");
                Query.Append(", COST_CENTER_CODE");
                Query.Append(", COA_CODE");
                Query.Append(", DEBIT_BASE_CURR");
                Query.Append(", CREDIT_BASE_CURR");
                Query.Append(", CURRENCY_CODE");
                Query.Append(", EXCHANGE_RATE");
                Query.Append(", DEBIT_FOREIGN_CURR");
                Query.Append(", CREDIT_FOREIGN_CURR");
                Query.Append(", DOCUMENT_REFERENCE");
                Query.Append(", CREATED_BY");
                Query.Append(", CREATION_DATE");
                Query.Append(", POLICY_YEAR");
                Query.Append(", POLICY_NO");
                Query.Append(", ENDORSEMENT_NO");
                Query.Append(", CLAIM_NO");
                Query.Append(", BU");
                Query.Append(", LOB");
                Query.Append(", LOCATION");
                Query.Append(", EMPLOYEE");
                Query.Append(", CHANNEL");
                Query.Append(", AGENT");
                Query.Append(") values (");
                Query.Append(" :ORG_ID");
                Query.Append(", :BRANCH_ID");
                Query.Append(", :KNOCKOFF_ID");
                Query.Append(", :COST_CENTER_CODE");
                Query.Append(", :COA_CODE");
                Query.Append(", :DEBIT_BASE_CURR");
                Query.Append(", :CREDIT_BASE_CURR");
                Query.Append(", :CURRENCY_CODE");
                Query.Append(", :EXCHANGE_RATE");
                Query.Append(", :DEBIT_FOREIGN_CURR");
                Query.Append(", :CREDIT_FOREIGN_CURR");
                Query.Append(", :DOCUMENT_REFERENCE");
                Query.Append(", :CREATED_BY");
                // CREATION_DATE is the database date expression from DBSyntax.GetSysdateSyntax,
                // written into the SQL text rather than bound, so the server supplies the time.
                Query.Append(", " + SysDate + " ");
                Query.Append(", :POLICY_YEAR");
                Query.Append(", :POLICY_NO");
                Query.Append(", :ENDORSEMENT_NO");
                Query.Append(", :CLAIM_NO");
                Query.Append(", :BU");
                Query.Append(", :LOB");
                Query.Append(", :LOCATION");
                Query.Append(", :EMPLOYEE");
                Query.Append(", :CHANNEL");
                Query.Append(", :AGENT");
                Query.Append(") ");
                // ORG_ID and BRANCH_ID come from the voucher header, all other values from the
                // detail line, and CREATED_BY from GetUserName().
                ExecuteWithParams(Query.ToString(), command,
                    BindValue("ORG_ID", Record.ORG_ID),
                    BindValue("BRANCH_ID", Record.BRANCH_ID),
                    BindValue("KNOCKOFF_ID", KNOCKOFF_ID),
                    BindValue("COST_CENTER_CODE", GridDetailMdl.COST_CENTER_CODE),
                    BindValue("COA_CODE", GridDetailMdl.COA_CODE),
                    BindValue("DEBIT_BASE_CURR", GridDetailMdl.DEBIT_BASE_CURR),
                    BindValue("CREDIT_BASE_CURR", GridDetailMdl.CREDIT_BASE_CURR),
                    BindValue("CURRENCY_CODE", GridDetailMdl.CURRENCY_CODE),
                    BindValue("EXCHANGE_RATE", GridDetailMdl.EXCHANGE_RATE),
                    BindValue("DEBIT_FOREIGN_CURR", GridDetailMdl.DEBIT_FOREIGN_CURR),
                    BindValue("CREDIT_FOREIGN_CURR", GridDetailMdl.CREDIT_FOREIGN_CURR),
                    BindValue("DOCUMENT_REFERENCE", GridDetailMdl.DOCUMENT_REFERENCE),
                    BindValue("CREATED_BY", GetUserName()),
                    BindValue("POLICY_YEAR", GridDetailMdl.POLICY_YEAR),
                    BindValue("POLICY_NO", GridDetailMdl.POLICY_NO),
                    BindValue("ENDORSEMENT_NO", GridDetailMdl.ENDORSEMENT_NO),
                    BindValue("CLAIM_NO", GridDetailMdl.CLAIM_NO),
                    BindValue("BU", GridDetailMdl.BU),
                    BindValue("LOB", GridDetailMdl.LOB),
                    BindValue("LOCATION", GridDetailMdl.LOCATION),
                    BindValue("EMPLOYEE", GridDetailMdl.EMPLOYEE),
                    BindValue("CHANNEL", GridDetailMdl.CHANNEL),
                    BindValue("AGENT", GridDetailMdl.AGENT));
            }
        }

        /// <summary>
        /// Clears LOCK_FLAG on the knock-off header in its own transaction. No other column
        /// changes, and an unknown knock-off updates zero rows without error.
        /// </summary>
        public void UnLockRecord(KnockOffHeaderDataModel record)
        {
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                string Sql = "update KNOCKOFF_PAYMENTS_HEADER_T SET ";
                Sql += "LOCK_FLAG='N' ";
                Sql = Sql + "where ORG_ID=:ORG_ID  ";
                Sql = Sql + "and BRANCH_ID=:BRANCH_ID  ";
                Sql = Sql + "AND KNOCKOFF_ID=:KNOCKOFF_ID  ";

                ExecuteWithParams(Sql, command,
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID),
                    BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID));
            };

            zealTran.ExecuteTransaction(theTransactionBody);
        }

        /// <summary>
        /// Reads only, and nothing is reversed here. It returns the GL voucher headers whose
        /// DOC_REF_NO equals the knock-off id and whose type matches, which is where
        /// CreateKnockOffVoucher records the link.
        /// </summary>
        public DataTable ReverseAutoVoucher(KnockOffHeaderDataModel record)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", record.ORG_ID),
                new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                new OracleParameter("VOUCHER_TYPE", record.VOUCHER_TYPE),
                new OracleParameter("DOC_REF_NO", record.KNOCKOFF_ID)
            };

            string Sql = "select * from GL_VOUCHER_HEADER_T ";
            Sql = Sql + " where ";
            Sql = Sql + " ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and voucher_type=:VOUCHER_TYPE and DOC_REF_NO=:DOC_REF_NO";
            return DB.ExecuteQuery(Sql, queryParams);
        }

        /// <summary>
        /// Posts a knock-off in one transaction body: raise ADJUSTED_AMOUNT on each knocked-off
        /// advice line, create the voucher, then mark the header posted with the voucher reference.
        /// NewVoucher is set inside the delegate and returned after ExecuteTransaction finishes. If
        /// the body throws, the exception leaves this method.
        /// </summary>
        public VoucherHeaderModel PostRecord(KnockOffHeaderDataModel record)
        {
            VoucherHeaderModel NewVoucher = null;
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                #region Update Advice
                // Only non-tax rows linked to an advice change it: AdviceInfo must be set and
                // TAX_FLAG must be exactly "N". A line with 400 already adjusted and a 250
                // knock-off ends at 650, the figure GetAdviceData compares against debit plus
                // credit.
                foreach (VoucherDetailModel GridDetailMdl in record.Details)
                {
                    if (GridDetailMdl.AdviceInfo != null)
                    {
                        if (GridDetailMdl.TAX_FLAG == "N")
                        {
                            double KnockOffAmount = GridDetailMdl.KNOCKOFF_AMOUNT;

                            // The target row comes from AdviceInfo.GetWhereCond, and
                            // ReverseAdjustedAmountOnAdvice applies the opposite change.
                            string Query = " update GL_ADVICE_SUB_LEDGER_T set ADJUSTED_AMOUNT = " + DBSyntax.NVL + "(ADJUSTED_AMOUNT,0)+" + KnockOffAmount.ToString() + " " + GridDetailMdl.AdviceInfo.GetWhereCond;
                            DB.ExecuteDML(Query.ToString(), command);
                        }
                    }
                }
                #endregion

                // The voucher is created after the advice updates and on the same command.
                // CreateKnockOffVoucher itself refuses a knock-off that already has a voucher
                // reference.
                NewVoucher = CreateKnockOffVoucher(record, command);

                // VOUCHER_REF_NO is the voucher type, fiscal year and number joined by hyphens, so
                // type "BP", fiscal year 12 and number 345 give "BP-12-345". This non-null value
                // is what CheckForKnockOffVoucher looks for. POST_FLAG 'Y' stops GetAdviceData
                // from hiding the advice lines this knock-off used.
                string Sql = "update KNOCKOFF_PAYMENTS_HEADER_T SET ";
                Sql += "POST_FLAG='Y', ";
                Sql = Sql + "VOUCHER_REF_NO=:VOUCHER_REF_NO, ";
                Sql = Sql + "POSTED_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
                Sql = Sql + "POSTED_BY=:POSTED_BY  ";
                Sql = Sql + "where ORG_ID=:ORG_ID  ";
                Sql = Sql + "and BRANCH_ID=:BRANCH_ID  ";
                Sql = Sql + "AND KNOCKOFF_ID=:KNOCKOFF_ID  ";

                ExecuteWithParams(Sql, command,
                    BindValue("VOUCHER_REF_NO", NewVoucher.VOUCHER_TYPE + "-" + NewVoucher.FISCAL_YEAR + "-" + NewVoucher.VOUCHER_NO),
                    BindValue("POSTED_BY", BelvaVia.Utils.UserGlobals.GetUserName()),
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID),
                    BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID));
            };

            zealTran.ExecuteTransaction(theTransactionBody);
            return NewVoucher;
        }

        /// <summary>
        /// Cancels in one transaction: removes every detail row of the knock-off, then flags the
        /// header cancelled with the database date and the current user. Only
        /// KNOCKOFF_PAYMENTS_DETAIL_T and the header change here.
        /// </summary>
        public void CancelRecord(KnockOffHeaderDataModel record)
        {
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                // Deleting the detail rows also frees the advice lines from the NOT EXISTS filter
                // in GetAdviceData.
                string Sql = "delete from KNOCKOFF_PAYMENTS_DETAIL_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID ";
                ExecuteWithParams(Sql, command,
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID),
                    BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID));

                Sql = "update KNOCKOFF_PAYMENTS_HEADER_T SET ";
                Sql += "CANCEL_FLAG= 'Y', ";
                Sql = Sql + "CANCEL_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
                Sql = Sql + "CANCEL_BY=:CANCEL_BY  ";
                Sql = Sql + "where ORG_ID=:ORG_ID  ";
                Sql = Sql + "and BRANCH_ID=:BRANCH_ID  ";
                Sql = Sql + "AND KNOCKOFF_ID=:KNOCKOFF_ID  ";

                ExecuteWithParams(Sql, command,
                    BindValue("CANCEL_BY", BelvaVia.Utils.UserGlobals.GetUserName()),
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID),
                    BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID));
            };

            zealTran.ExecuteTransaction(theTransactionBody);
        }

        /// <summary>
        /// Resets VERIFIED_FLAG to 'N' and leaves VERIFIED_DATE and VERIFIED_BY as they were.
        /// </summary>
        public void UnVerifyRecord(KnockOffHeaderDataModel record)
        {
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                string Sql = "update KNOCKOFF_PAYMENTS_HEADER_T SET ";
                Sql += "VERIFIED_FLAG= 'N' ";
                Sql = Sql + "where ORG_ID=:ORG_ID  ";
                Sql = Sql + "and BRANCH_ID=:BRANCH_ID  ";
                Sql = Sql + "AND KNOCKOFF_ID=:KNOCKOFF_ID  ";

                ExecuteWithParams(Sql, command,
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID),
                    BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID));
            };

            zealTran.ExecuteTransaction(theTransactionBody);
        }
        /// <summary>
        /// Sets VERIFIED_FLAG to 'Y' and stamps VERIFIED_DATE with the database date and
        /// VERIFIED_BY with the current user, in one statement.
        /// </summary>
        public void VerifyRecord(KnockOffHeaderDataModel record)
        {
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                string Sql = "update KNOCKOFF_PAYMENTS_HEADER_T SET ";
                Sql += "VERIFIED_FLAG= 'Y', ";
                Sql = Sql + "VERIFIED_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
                Sql = Sql + "VERIFIED_BY=:VERIFIED_BY  ";
                Sql = Sql + "where ORG_ID=:ORG_ID  ";
                Sql = Sql + "and BRANCH_ID=:BRANCH_ID  ";
                Sql = Sql + "AND KNOCKOFF_ID=:KNOCKOFF_ID  ";

                ExecuteWithParams(Sql, command,
                    BindValue("VERIFIED_BY", BelvaVia.Utils.UserGlobals.GetUserName()),
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID),
                    BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID));
            };

            zealTran.ExecuteTransaction(theTransactionBody);
        }

        /// <summary>
        /// Inserts the knock-off's advice-linked, non-tax lines into KNOCKOFF_PAYMENTS_DETAIL_T on
        /// the caller's command. It reads the next KO_SR_NO once and then counts up locally, so the
        /// rows inserted by one call get consecutive serials.
        /// </summary>
        public void InsertInKnockPaymentDetail(KnockOffHeaderDataModel record, OracleCommand command)
        {
            // With existing serials 1 and 2 and three qualifying rows, the new rows get 3, 4 and
            // 5. Skipped rows do not use up a number.
            StringBuilder Query = new StringBuilder("select " + DBSyntax.NVL + "(max(KO_SR_NO),0)+1 from KNOCKOFF_PAYMENTS_DETAIL_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID ");
            int recNo = Convert.ToInt32(QueryWithParams(Query.ToString(), command,
                BindValue("ORG_ID", record.ORG_ID),
                BindValue("BRANCH_ID", record.BRANCH_ID),
                BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID)).Rows[0][0].ToString());

            string SysDate = DBSyntax.GetSysdateSyntax();
            foreach (VoucherDetailModel GridDetailMdl in record.Details)
            {
                // This is the same filter PostRecord applies: AdviceInfo present and TAX_FLAG "N".
                if (GridDetailMdl.AdviceInfo != null)
                {
                    if (GridDetailMdl.TAX_FLAG == "N")
                    {
                        Query = new StringBuilder("insert into KNOCKOFF_PAYMENTS_DETAIL_T (");
                        Query.Append("ORG_ID");
                        Query.Append(", BRANCH_ID");
                        Query.Append(", KNOCKOFF_ID");
                        Query.Append(", KO_SR_NO");
                        Query.Append(", ADVICE_TYPE");
                        Query.Append(", FISCAL_YEAR");
                        Query.Append(", ADVICE_NO");
                        Query.Append(", SL_SR_NO");
                        Query.Append(", COST_CENTER_CODE");
                        Query.Append(", COA_CODE");
                        Query.Append(", SL_TYPE");
                        Query.Append(", SL_CODE");
                        Query.Append(", DEBIT_BASE_CURR");
                        Query.Append(", CREDIT_BASE_CURR");
                        Query.Append(", CURRENCY_CODE");
                        Query.Append(", EXCHANGE_RATE");
                        Query.Append(", DEBIT_FOREIGN_CURR");
                        Query.Append(", CREDIT_FOREIGN_CURR");
                        Query.Append(", DOCUMENT_REFERENCE");
                        Query.Append(", KNOCKOFF_AMOUNT");
                        Query.Append(", CREATED_BY");
                        Query.Append(", CREATION_DATE");
                        Query.Append(", LEDGER_DESCRIPTION");
                        Query.Append(", POLICY_YEAR");
                        Query.Append(", POLICY_NO");
                        Query.Append(", ENDORSEMENT_NO");
                        Query.Append(", CLAIM_NO");
                        Query.Append(", BU");
                        Query.Append(", LOB");
                        Query.Append(", LOCATION");
                        Query.Append(", EMPLOYEE");
                        Query.Append(", CHANNEL");
                        Query.Append(", AGENT");
                        Query.Append(", ROW_DESCRIPTION");
                        Query.Append(", TAX_FLAG");
                        Query.Append(", ADVICE_AMOUNT");
                        Query.Append(", ADJUSTED_AMOUNT");
                        Query.Append(", TAX_CODE");
                        Query.Append(") values (");
                        Query.Append(" :ORG_ID");
                        Query.Append(", :BRANCH_ID");
                        Query.Append(", :KNOCKOFF_ID");
                        Query.Append(", :KO_SR_NO");

                        Query.Append(", :ADVICE_TYPE");
                        Query.Append(", :FISCAL_YEAR");
                        Query.Append(", :ADVICE_NO");
                        Query.Append(", :SL_SR_NO");

                        Query.Append(", :COST_CENTER_CODE");
                        Query.Append(", :COA_CODE");
                        Query.Append(", :SL_TYPE");
                        Query.Append(", :SL_CODE");
                        Query.Append(", :DEBIT_BASE_CURR");
                        Query.Append(", :CREDIT_BASE_CURR");
                        Query.Append(", :CURRENCY_CODE");
                        Query.Append(", :EXCHANGE_RATE");
                        Query.Append(", :DEBIT_FOREIGN_CURR");
                        Query.Append(", :CREDIT_FOREIGN_CURR");
                        Query.Append(", :DOCUMENT_REFERENCE");
                        Query.Append(", :KNOCKOFF_AMOUNT");
                        Query.Append(", :CREATED_BY");
                        Query.Append(", " + SysDate + " ");
                        Query.Append(", :LEDGER_DESCRIPTION");

                        Query.Append(", :POLICY_YEAR");
                        Query.Append(", :POLICY_NO");
                        Query.Append(", :ENDORSEMENT_NO");
                        Query.Append(", :CLAIM_NO");
                        Query.Append(", :BU");
                        Query.Append(", :LOB");
                        Query.Append(", :LOCATION");
                        Query.Append(", :EMPLOYEE");
                        Query.Append(", :CHANNEL");
                        Query.Append(", :AGENT");
                        Query.Append(", :ROW_DESCRIPTION");
                        Query.Append(", :TAX_FLAG");
                        Query.Append(", :ADVICE_AMOUNT");
                        Query.Append(", :ADJUSTED_AMOUNT");
                        Query.Append(", :TAX_CODE");
                        Query.Append(") ");
                        // SL_TYPE and SL_CODE come from the header's SL_TYPE and
                        // POLICY_HOLDER_CODE, not from the line. The advice keys, ADVICE_AMOUNT
                        // and ADJUSTED_AMOUNT are copied from AdviceInfo at save time.
                        // ROW_DESCRIPTION fills both LEDGER_DESCRIPTION and ROW_DESCRIPTION.
                        ExecuteWithParams(Query.ToString(), command,
                            BindValue("ORG_ID", record.ORG_ID),
                            BindValue("BRANCH_ID", record.BRANCH_ID),
                            BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID),
                            BindValue("KO_SR_NO", recNo),
                            BindValue("ADVICE_TYPE", GridDetailMdl.AdviceInfo.ADVICE_TYPE),
                            BindValue("FISCAL_YEAR", GridDetailMdl.AdviceInfo.FISCAL_YEAR),
                            BindValue("ADVICE_NO", GridDetailMdl.AdviceInfo.ADVICE_NO),
                            BindValue("SL_SR_NO", GridDetailMdl.AdviceInfo.SL_SR_NO),
                            BindValue("COST_CENTER_CODE", GridDetailMdl.COST_CENTER_CODE),
                            BindValue("COA_CODE", GridDetailMdl.COA_CODE),
                            BindValue("SL_TYPE", record.SL_TYPE),
                            BindValue("SL_CODE", record.POLICY_HOLDER_CODE),
                            BindValue("DEBIT_BASE_CURR", GridDetailMdl.DEBIT_BASE_CURR),
                            BindValue("CREDIT_BASE_CURR", GridDetailMdl.CREDIT_BASE_CURR),
                            BindValue("CURRENCY_CODE", GridDetailMdl.CURRENCY_CODE),
                            BindValue("EXCHANGE_RATE", GridDetailMdl.EXCHANGE_RATE),
                            BindValue("DEBIT_FOREIGN_CURR", GridDetailMdl.DEBIT_FOREIGN_CURR),
                            BindValue("CREDIT_FOREIGN_CURR", GridDetailMdl.CREDIT_FOREIGN_CURR),
                            BindValue("DOCUMENT_REFERENCE", GridDetailMdl.DOCUMENT_REFERENCE),
                            BindValue("KNOCKOFF_AMOUNT", GridDetailMdl.KNOCKOFF_AMOUNT),
                            BindValue("CREATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()),
                            BindValue("LEDGER_DESCRIPTION", GridDetailMdl.ROW_DESCRIPTION),
                            BindValue("POLICY_YEAR", GridDetailMdl.POLICY_YEAR),
                            BindValue("POLICY_NO", GridDetailMdl.POLICY_NO),
                            BindValue("ENDORSEMENT_NO", GridDetailMdl.ENDORSEMENT_NO),
                            BindValue("CLAIM_NO", GridDetailMdl.CLAIM_NO),
                            BindValue("BU", GridDetailMdl.BU),
                            BindValue("LOB", GridDetailMdl.LOB),
                            BindValue("LOCATION", GridDetailMdl.LOCATION),
                            BindValue("EMPLOYEE", GridDetailMdl.EMPLOYEE),
                            BindValue("CHANNEL", GridDetailMdl.CHANNEL),
                            BindValue("AGENT", GridDetailMdl.AGENT),
                            BindValue("ROW_DESCRIPTION", GridDetailMdl.ROW_DESCRIPTION),
                            BindValue("TAX_FLAG", GridDetailMdl.TAX_FLAG),
                            BindValue("ADVICE_AMOUNT", GridDetailMdl.AdviceInfo.ADVICE_AMOUNT),
                            BindValue("ADJUSTED_AMOUNT", GridDetailMdl.AdviceInfo.ADJUSTED_AMOUNT),
                            BindValue("TAX_CODE", GridDetailMdl.TAX_CODE));
                        // The serial advances only for rows actually inserted.
                        recNo++;
                    }
                }
            }
        }
        /// <summary>
        /// Runs InsertInKnockPaymentDetail in its own transaction. The new rows are added after any
        /// existing ones rather than replacing them.
        /// </summary>
        public void SaveDetail(KnockOffHeaderDataModel record)
        {
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                InsertInKnockPaymentDetail(record, command);
            }
            ;

            zealTran.ExecuteTransaction(theTransactionBody);
        }
        /// <summary>
        /// Replaces the detail set in one transaction body: check the lock, delete every detail row
        /// of the knock-off, then reinsert from record.Details. Because the delete empties this
        /// knock-off's rows first, the reinserted rows are numbered again from 1.
        /// </summary>
        public void UpdateDetail(KnockOffHeaderDataModel record)
        {
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                // CheckKnockOffLockFlag runs before the delete, on the same command.
                AdviceHeaderUtility.CheckKnockOffLockFlag(record.ORG_ID.ToString(), record.BRANCH_ID.ToString() , record.KNOCKOFF_ID, command);
                string Sql = "delete from KNOCKOFF_PAYMENTS_DETAIL_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID ";
                ExecuteWithParams(Sql, command,
                    BindValue("ORG_ID", record.ORG_ID),
                    BindValue("BRANCH_ID", record.BRANCH_ID),
                    BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID));
                InsertInKnockPaymentDetail(record, command);
            }
            ;

            zealTran.ExecuteTransaction(theTransactionBody);
        }
        /// <summary>
        /// Deletes only the listed advice-linked, non-tax rows, one statement per row keyed by its
        /// KO_SR_NO. The remaining rows keep their serials, and the next max-plus-one numbering
        /// continues above the highest one left.
        /// </summary>
        public void DeleteDetail(KnockOffHeaderDataModel record)
        {
            TransactionHandler zealTran = new TransactionHandler();
            TransactionHandler.TransactionBody theTransactionBody = delegate (OracleCommand command)
            {
                foreach (VoucherDetailModel GridDetailMdl in record.Details)
                {
                    if (GridDetailMdl.AdviceInfo != null && GridDetailMdl.TAX_FLAG == "N")
                    {
                        string Sql = "delete from KNOCKOFF_PAYMENTS_DETAIL_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID and KO_SR_NO=:KO_SR_NO  ";
                        ExecuteWithParams(Sql, command,
                            BindValue("ORG_ID", record.ORG_ID),
                            BindValue("BRANCH_ID", record.BRANCH_ID),
                            BindValue("KNOCKOFF_ID", record.KNOCKOFF_ID),
                            BindValue("KO_SR_NO", GridDetailMdl.KO_SR_NO));
                    }
                }
            }
            ;

            zealTran.ExecuteTransaction(theTransactionBody);
        }

        /// <summary>
        /// Search list of saved knock-off headers for one org and branch, newest KNOCKOFF_ID first.
        /// Optional date, advice-number, sub-ledger code and sub-ledger type filters are switched
        /// on by the model's Is...Selected flags.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            List<OracleParameter> queryParams = new List<OracleParameter>();

            // The voucher is matched on DOC_REF_NO against the knock-off id as text and on voucher
            // type. A header without a voucher therefore gets REVERSED_TAG 'N' through the NVL in
            // the select list.
            StringBuilder joinStr = new StringBuilder("KNOCKOFF_PAYMENTS_HEADER_T R  Inner join gl_subledger_accounts SUB on (SUB.SL_TYPE = R.SL_TYPE and SUB.SL_CODE =R.SL_CODE and R.org_id=sub.org_id) LEFT JOIN GL_VOUCHER_HEADER_T VH ON " + DBSyntax.NVL + "(VH.DOC_REF_NO, 'N' ) = TO_CHAR(R.KNOCKOFF_ID)  and r.voucher_type=vh.voucher_type ");
            joinStr.Append(" left join KNOCKOFF_BANK_DETAILS bk on bk.KNOCKOFF_ID=R.KNOCKOFF_ID AND bk.ORG_ID=R.ORG_ID AND bk.BRANCH_ID=R.BRANCH_ID ");
            // APP_ID is added before ORG_ID because its placeholder sits in the join text, which
            // comes ahead of the WHERE clause in the final statement. The sub-ledger type
            // description comes from the setup named 'SUBLEDGER TYPE', matched on its
            // abbreviation.
            joinStr.Append(" left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = R.ORG_ID and STH.Application_id = :APP_ID and STH.SETUP_NAME = 'SUBLEDGER TYPE' ");
            queryParams.Add(new OracleParameter("APP_ID", model.AppId));
            joinStr.Append(" left outer join GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = R.SL_TYPE ");

            // The detail join is added only when filtering by advice number, since only that
            // filter refers to alias D.
            if (model.IsAdviceNoSelected)
            {
                joinStr.Append("LEFT join KNOCKOFF_PAYMENTS_DETAIL_T D on D.KNOCKOFF_ID=R.KNOCKOFF_ID AND D.ORG_ID=R.ORG_ID AND D.BRANCH_ID=R.BRANCH_ID AND D.SL_TYPE =R.SL_TYPE AND D.SL_CODE = R.SL_CODE ");
            }

            // InstrumentAmount is the header amount plus the sum of its bank-detail amounts. A
            // header of 1000 with bank rows of 200 and 300 gives 1500, and a header with no bank
            // rows gives just its own amount.
            StringBuilder whereField = new StringBuilder(DBSyntax.NVL + "(R.INSTRUMENT_AMOUNT,0)" + "+ SUM(" + DBSyntax.NVL + "(bk.INSTRUMENT_AMOUNT,0)) as InstrumentAmount,");
            whereField.Append("R.ORG_ID,R.BRANCH_ID,R.KNOCKOFF_ID,R.VOUCHER_TYPE,to_char(R.KNOCKOFF_DATE,'" + DateFormats.DD_MM_YYYY + "') KNOCKOFF_DATE,to_char(R.KNOCKOFF_DATE,'yyyy/mm/dd') KNOCKOFF_DATE_DISPLAY,R.POST_FLAG,R.LOCK_FLAG, R.BANK_CODE, R.MULTI_BANK,R.INSTRUMENT_TYPE,R.INSTRUMENT_NUMBER,to_char(R.INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE, R.SL_TYPE, R.SL_CODE, R.VOUCHER_TYPE,SUB.SL_DESC," + DBSyntax.NVL + "(VH.REVERSED_TAG,'N') REVERSED_TAG," + DBSyntax.NVL + "(R.VERIFIED_FLAG,'N') VERIFIED_FLAG," + DBSyntax.NVL + "(R.CANCEL_FLAG,'N') CANCEL_FLAG,R.CREATED_BY,R.VERIFIED_BY,det1.DESCRIPTION SUBLEDGER_TYPE_DESC");

            StringBuilder whereStr = new StringBuilder(" where R.ORG_ID=:ORG_ID and R.BRANCH_ID=:BRANCH_ID ");
            queryParams.Add(new OracleParameter("ORG_ID", model.OrgId));
            queryParams.Add(new OracleParameter("BRANCH_ID", model.BranchId));

            // Date filter on KNOCKOFF_DATE in the DateFormats.DD_MM_YYYY layout, with both ends
            // inclusive.
            if (model.IsVoucherDateSelected)
            {
                whereStr.Append(" AND trim(R.KNOCKOFF_DATE)  between  TO_DATE(:DATE_FROM, '" + DateFormats.DD_MM_YYYY + "') and TO_DATE(:DATE_TO, '" + DateFormats.DD_MM_YYYY + "')  ");
                queryParams.Add(new OracleParameter("DATE_FROM", model.FromDate));
                queryParams.Add(new OracleParameter("DATE_TO", model.ToDate));
            }
            if (model.IsAdviceNoSelected)
            {
                whereStr.Append(" AND D.ADVICE_NO =:ADVICE_NO");
                queryParams.Add(new OracleParameter("ADVICE_NO", model.AdviceNo));
            }
            if (model.IsSubledgerSelected)
            {
                whereStr.Append(" AND R.SL_CODE =:SL_CODE");
                queryParams.Add(new OracleParameter("SL_CODE", model.SubledgerAccountCode));
            }
            if (model.IsSubledgerNameSelected)
            {
                whereStr.Append(" AND R.SL_TYPE =:SL_TYPE");
                queryParams.Add(new OracleParameter("SL_TYPE", model.SubledgerAccountName));
            }
            // GROUP BY lists every non-aggregated column so SUM can total the bank rows per
            // header. A column added to the select list has to be added here too.
            whereStr.Append(" GROUP BY  R.ORG_ID, R.BRANCH_ID, R.KNOCKOFF_ID, R.VOUCHER_TYPE, KNOCKOFF_DATE, R.POST_FLAG, R.LOCK_FLAG, R.BANK_CODE, R.MULTI_BANK,R.INSTRUMENT_TYPE,R.INSTRUMENT_NUMBER,R.INSTRUMENT_DATE, R.SL_TYPE, R.SL_CODE, R.VOUCHER_TYPE, SUB.SL_DESC, VH.REVERSED_TAG, r.VERIFIED_FLAG, r.CANCEL_FLAG, r.INSTRUMENT_AMOUNT,R.CREATED_BY,R.VERIFIED_BY,det1.DESCRIPTION ");
            whereStr.Append(" ORDER BY R.KNOCKOFF_ID DESC ");
            // The final statement places the join text before the WHERE text, which fixes the
            // placeholder order: APP_ID, ORG_ID, BRANCH_ID, then the optional filters.
            StringBuilder theQuery = new StringBuilder("select " + whereField + " from " + joinStr + " " + whereStr);
            
            return DB.ExecuteQuery(theQuery.ToString(), queryParams.ToArray());
        }

        /// <summary>
        /// Reads the saved adjustment rows of one knock-off with descriptive names. Inner joins to
        /// the chart of accounts and the cost centers mean a row without a match in either is not
        /// returned. Amounts are defaulted to 0.
        /// </summary>
        public DataTable SetCustomQueryForAdjustment(CommonParamsDataModel model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockoffId),
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("select a.ORG_ID, a.SR_NO, a.BRANCH_ID, a.COST_CENTER_CODE, a.COA_CODE,a.EMPLOYEE ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.DEBIT_BASE_CURR,0) DEBIT_BASE_CURR, " + DBSyntax.NVL + "(a.CREDIT_BASE_CURR,0) CREDIT_BASE_CURR ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.DEBIT_FOREIGN_CURR,0) DEBIT_FOREIGN_CURR, " + DBSyntax.NVL + "(a.CREDIT_FOREIGN_CURR,0) CREDIT_FOREIGN_CURR ");
            sqlQuery.Append(" , a.CURRENCY_CODE, a.EXCHANGE_RATE,a.INSTRUMENT_NARRATION, a.KNOCKOFF_ID, b.COA_DESC, STH.COST_CENTER_DESCRIPTION ");
            sqlQuery.Append(" , a.POLICY_YEAR, a.POLICY_NO, a.ENDORSEMENT_NO, a.BU, a.LOB, a.LOCATION, a.AGENT,a.CHANNEL,SA.SL_DESC ");
            sqlQuery.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,AG.AGENT_NAME,CLAIM_NO ");

            sqlQuery.Append(" from KNOCKOFF_ADJUSTMENT a ");

            sqlQuery.Append(" inner join CHART_OF_ACCOUNT_GL_T b on a.COA_CODE=b.COA_CODE AND a.ORG_ID=b.ORG_ID ");
            sqlQuery.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = a.ORG_ID AND STH.COST_CENTER_CODE = a.COST_CENTER_CODE");
            sqlQuery.Append(" LEFT OUTER JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=a.ORG_ID AND BU.BU_REF=a.BU");
            sqlQuery.Append(" LEFT OUTER JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=a.ORG_ID AND LOB.LOB_REF=a.LOB");
            sqlQuery.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=A.ORG_ID AND BS.SL_CODE=A.LOCATION and BS.SL_TYPE='LOC'  ");
            sqlQuery.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=a.ORG_ID AND DC.CHANNEL_ID=a.CHANNEL");
            sqlQuery.Append(" LEFT OUTER JOIN AM_AGENT_T AG ON AG.ORG_ID=a.ORG_ID AND AG.AGENT_ID=a.AGENT ");
            sqlQuery.Append(" LEFT OUTER JOIN GL_SUBLEDGER_ACCOUNTS SA ON (SA.ORG_ID=a.ORG_ID AND SA.SL_CODE=a.EMPLOYEE ) AND SA.SL_TYPE='EMP' ");

            sqlQuery.Append("WHERE a.ORG_ID=:ORG_ID AND a.BRANCH_ID=:BRANCH_ID and a.KNOCKOFF_ID=:KNOCKOFF_ID ");


            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }

        /// <summary>
        /// Same shape for KNOCKOFF_BANK_DETAILS, adding bank, instrument, drawn-on and
        /// bank-account-code columns. INSTRUMENT_DATE comes back as text in the
        /// DateFormats.DD_MM_YYYY layout, the same layout the insert methods parse.
        /// </summary>
        public DataTable SetCustomQueryForBankDetails(CommonParamsDataModel model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockoffId),
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append(" select a.ORG_ID,a.BRANCH_ID,a.KNOCKOFF_ID, a.KO_SR_NO, a.BANK_CODE, a.BRANCH_CODE, a.BANK_ACCOUNT, a.INSTRUMENT_TYPE, a.INSTRUMENT_NUMBER");
            sqlQuery.Append(" ,to_char(a.INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE,INSTRUMENT_AMOUNT, b.COA_DESC, STH.COST_CENTER_DESCRIPTION ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.CREDIT_BASE_CURR,0) CREDIT_BASE_CURR ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.DEBIT_BASE_CURR,0) DEBIT_BASE_CURR ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.DEBIT_FOREIGN_CURR,0) DEBIT_FOREIGN_CURR ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.CREDIT_FOREIGN_CURR,0) CREDIT_FOREIGN_CURR ");
            sqlQuery.Append(" , a.INSTRUMENT_NARRATION, a.CURRENCY_CODE, a.EXCHANGE_RATE, a.COST_CENTER_CODE, a.DRAWN_ON, a.COA_CODE  ");
            sqlQuery.Append(" , a.POLICY_YEAR, a.POLICY_NO, a.ENDORSEMENT_NO, a.BU, a.LOB, a.LOCATION, a.AGENT,a.CHANNEL,a.EMPLOYEE ");
            sqlQuery.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,AG.AGENT_NAME,SA.SL_DESC ,a.DRAWN_ON_BANK,a.CLAIM_NO,a.BANK_ACCOUNT_CODE ");
            sqlQuery.Append(" from KNOCKOFF_BANK_DETAILS a  ");
            sqlQuery.Append(" inner join CHART_OF_ACCOUNT_GL_T b on a.COA_CODE=b.COA_CODE AND a.ORG_ID=b.ORG_ID ");
            sqlQuery.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = a.ORG_ID AND STH.COST_CENTER_CODE = a.COST_CENTER_CODE");
            sqlQuery.Append(" LEFT OUTER JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=a.ORG_ID AND BU.BU_REF=a.BU");
            sqlQuery.Append(" LEFT OUTER JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=a.ORG_ID AND LOB.LOB_REF=a.LOB");
            sqlQuery.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=A.ORG_ID AND BS.SL_CODE=A.LOCATION and BS.SL_TYPE='LOC'  ");
            sqlQuery.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=a.ORG_ID AND DC.CHANNEL_ID=a.CHANNEL");
            sqlQuery.Append(" LEFT OUTER JOIN GL_SUBLEDGER_ACCOUNTS SA ON (SA.ORG_ID=a.ORG_ID AND SA.SL_CODE=a.EMPLOYEE ) AND SA.SL_TYPE='EMP' ");
            sqlQuery.Append(" LEFT OUTER JOIN AM_AGENT_T AG ON AG.ORG_ID=a.ORG_ID AND AG.AGENT_ID=a.AGENT ");
            sqlQuery.Append(" WHERE a.ORG_ID=:ORG_ID AND a.BRANCH_ID=:BRANCH_ID and a.KNOCKOFF_ID=:KNOCKOFF_ID ");


            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }

        /// <summary>
        /// Variant of the bank-detail read that adds a display agent code and the channel's short
        /// code.
        /// </summary>
        public DataTable GetMultiBankData(KnockOffDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockOffId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("select a.ORG_ID,a.BRANCH_ID,a.KNOCKOFF_ID, a.KO_SR_NO, a.BANK_CODE, a.BRANCH_CODE, a.BANK_ACCOUNT, a.INSTRUMENT_TYPE, a.INSTRUMENT_NUMBER ");
            sqlQuery.Append(" ,to_char(a.INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE,INSTRUMENT_AMOUNT, b.COA_DESC, STH.COST_CENTER_DESCRIPTION ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.CREDIT_BASE_CURR,0) CREDIT_BASE_CURR ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.DEBIT_BASE_CURR,0) DEBIT_BASE_CURR ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.DEBIT_FOREIGN_CURR,0) DEBIT_FOREIGN_CURR ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.CREDIT_FOREIGN_CURR,0) CREDIT_FOREIGN_CURR ");
            sqlQuery.Append(" , a.INSTRUMENT_NARRATION, a.CURRENCY_CODE, a.EXCHANGE_RATE, a.COST_CENTER_CODE, a.DRAWN_ON, a.COA_CODE  ");
            // The agent id is left-padded to seven digits after 'AGT-', so agent 42 becomes
            // 'AGT-0000042'; no agent gives NULL. The raw AGENT and CHANNEL values are returned as
            // well.
            sqlQuery.Append(" , a.POLICY_YEAR, a.POLICY_NO, a.ENDORSEMENT_NO, a.BU, a.LOB, a.LOCATION, case when a.AGENT is not null then 'AGT-'||LPAD(a.AGENT,7,'0') else NULL END AGENT_CODE, A.AGENT,DC.CHANNEL_SHORT_CODE, A.CHANNEL ");
            sqlQuery.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,AG.AGENT_NAME,SA.SL_DESC,a.EMPLOYEE,a.CLAIM_NO,a.BANK_ACCOUNT_CODE   ");
            sqlQuery.Append(" from KNOCKOFF_BANK_DETAILS a  ");
            sqlQuery.Append(" inner join CHART_OF_ACCOUNT_GL_T b on (a.COA_CODE=b.COA_CODE AND a.ORG_ID=b.ORG_ID )");
            sqlQuery.Append(" Inner join TK_COST_CENTER_SETUP_T STH on (STH.ORG_ID = a.ORG_ID AND STH.COST_CENTER_CODE = a.COST_CENTER_CODE)");
            sqlQuery.Append(" LEFT OUTER JOIN BUSINESS_UNIT_T BU on (BU.ORG_ID=a.ORG_ID AND BU.BU_REF=a.BU)");
            sqlQuery.Append(" LEFT OUTER JOIN LINE_OF_BUSINESS_T LOB on (LOB.ORG_ID=a.ORG_ID AND LOB.LOB_REF=a.LOB)");
            sqlQuery.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS on (BS.ORG_ID=a.ORG_ID AND BS.SL_CODE=a.LOCATION and BS.SL_TYPE='LOC'  )");
            sqlQuery.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T DC on (DC.ORG_ID=a.ORG_ID AND DC.CHANNEL_ID=a.CHANNEL)");
            sqlQuery.Append(" LEFT OUTER JOIN AM_AGENT_T AG on (AG.ORG_ID=a.ORG_ID AND AG.AGENT_ID=a.AGENT )");
            sqlQuery.Append("LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA on ((SA.ORG_ID=a.ORG_ID AND SA.SL_CODE=a.EMPLOYEE ) AND SA.SL_TYPE='EMP' ) ");
            sqlQuery.Append(" where a.ORG_ID=:ORG_ID AND a.BRANCH_ID=:BRANCH_ID AND a.KNOCKOFF_ID=:KNOCKOFF_ID ");


            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }

        /// <summary>
        /// Adjustment read that also returns the padded agent code and the channel short code,
        /// joined like GetMultiBankData.
        /// </summary>
        public DataTable GetAdjustmentData(KnockOffDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockOffId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("select a.ORG_ID, a.SR_NO, a.BRANCH_ID, a.COST_CENTER_CODE, a.COA_CODE ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.DEBIT_BASE_CURR,0) DEBIT_BASE_CURR, " + DBSyntax.NVL + "(a.CREDIT_BASE_CURR,0) CREDIT_BASE_CURR ");
            sqlQuery.Append(" , " + DBSyntax.NVL + "(a.DEBIT_FOREIGN_CURR,0) DEBIT_FOREIGN_CURR, " + DBSyntax.NVL + "(a.CREDIT_FOREIGN_CURR,0) CREDIT_FOREIGN_CURR ");
            sqlQuery.Append(" , a.CURRENCY_CODE, a.EXCHANGE_RATE,a.INSTRUMENT_NARRATION, a.KNOCKOFF_ID, b.COA_DESC, STH.COST_CENTER_DESCRIPTION ");
            sqlQuery.Append(" , a.POLICY_YEAR, a.POLICY_NO, a.ENDORSEMENT_NO, a.BU, a.LOB, a.LOCATION, case when a.AGENT is not null then 'AGT-'||LPAD(a.AGENT,7,'0') else NULL END AGENT,  A.AGENT,DC.CHANNEL_SHORT_CODE, A.CHANNEL ");
            sqlQuery.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,AG.AGENT_NAME,SA.SL_DESC,a.EMPLOYEE,a.CLAIM_NO  ");
            sqlQuery.Append(" from KNOCKOFF_ADJUSTMENT a ");
            sqlQuery.Append(" inner join CHART_OF_ACCOUNT_GL_T b on ( a.COA_CODE=b.COA_CODE AND a.ORG_ID=b.ORG_ID )");
            sqlQuery.Append(" Inner join TK_COST_CENTER_SETUP_T STH on ( STH.ORG_ID = a.ORG_ID AND STH.COST_CENTER_CODE = a.COST_CENTER_CODE )");
            sqlQuery.Append(" LEFT OUTER JOIN BUSINESS_UNIT_T BU on ( BU.ORG_ID=a.ORG_ID AND BU.BU_REF=a.BU )");
            sqlQuery.Append(" LEFT OUTER JOIN LINE_OF_BUSINESS_T LOB on ( LOB.ORG_ID=a.ORG_ID AND LOB.LOB_REF=a.LOB )");
            sqlQuery.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS on ( BS.ORG_ID=a.ORG_ID AND BS.SL_CODE=a.LOCATION and BS.SL_TYPE='LOC'   )");
            sqlQuery.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T DC on ( DC.ORG_ID=a.ORG_ID AND DC.CHANNEL_ID=a.CHANNEL )");
            sqlQuery.Append(" LEFT OUTER JOIN AM_AGENT_T AG on ( AG.ORG_ID=a.ORG_ID AND AG.AGENT_ID=a.AGENT  )");
            sqlQuery.Append("LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA on ((SA.ORG_ID=a.ORG_ID AND SA.SL_CODE=a.EMPLOYEE ) AND SA.SL_TYPE='EMP' )");
            sqlQuery.Append(" where a.ORG_ID=:ORG_ID AND a.BRANCH_ID=:BRANCH_ID AND a.KNOCKOFF_ID=:KNOCKOFF_ID ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }

        /// <summary>
        /// Reads the saved detail lines of a knock-off for the policy grid, with account, cost
        /// center and dimension names.
        /// </summary>
        public DataTable GetKnockOffPolicyDetailGrid(KnockOffDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockOffId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            // For sub-ledger type 'AGT' the SL_CODE is shown padded, for example 'AGT-0000042'.
            // Other types keep their code as stored.
            sqlQuery.Append("SELECT KND.ORG_ID, KND.BRANCH_ID, KND.KNOCKOFF_ID,KND.KO_SR_NO, KND.ADVICE_TYPE, KND.FISCAL_YEAR,KND.ADVICE_NO, KND.SL_SR_NO, KND.COST_CENTER_CODE,KND.COA_CODE, KND.SL_TYPE, case WHEN KND.sl_type='AGT' AND KND.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(KND.SL_CODE,7,'0')  ELSE KND.SL_CODE END SL_CODE,");
            sqlQuery.Append("KND.SL_DESCRIPTION, KND.DEBIT_BASE_CURR, KND.CREDIT_BASE_CURR, KND.CURRENCY_CODE, KND.EXCHANGE_RATE, KND.DEBIT_FOREIGN_CURR, KND.CREDIT_FOREIGN_CURR, KND.DOCUMENT_REFERENCE, KND.KNOCKOFF_AMOUNT,");
            sqlQuery.Append("KND.CREATED_BY, KND.CREATION_DATE, KND.LAST_UPDATED_BY, KND.LAST_UPDATE_DATE, KND.LEDGER_DESCRIPTION, KND.POLICY_YEAR, KND.POLICY_NO, KND.ENDORSEMENT_NO, KND.CLAIM_NO, KND.BU, KND.LOB, KND.LOCATION,");
            sqlQuery.Append("KND.EMPLOYEE, DC.CHANNEL_SHORT_CODE, knd.CHANNEL, KND.AGENT AGENT, case when KND.AGENT is not null then 'AGT-'||LPAD(KND.AGENT,7,'0') else NULL END  AGENT_CODE,KND.ROW_DESCRIPTION, KND.TAX_FLAG, KND.TAX_CODE, KND.ADVICE_AMOUNT, KND.ADJUSTED_AMOUNT, KND.DETAIL_SR_NO,");
            sqlQuery.Append("b.COA_DESC,  STH.COST_CENTER_DESCRIPTION ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,AG.AGENT_NAME,KND.EMPLOYEE SL_DESC");
            sqlQuery.Append(" FROM KNOCKOFF_PAYMENTS_DETAIL_T KND");
            sqlQuery.Append(" Inner join TK_COST_CENTER_SETUP_T STH on ( STH.ORG_ID = KND.ORG_ID AND STH.COST_CENTER_CODE = KND.COST_CENTER_CODE )");
            sqlQuery.Append(" inner join CHART_OF_ACCOUNT_GL_T b on ( KND.COA_CODE=b.COA_CODE AND KND.ORG_ID=b.ORG_ID )");
            sqlQuery.Append(" left outer join GL_SUBLEDGER_ACCOUNTS  SA on ( SA.ORG_ID = KND.ORG_ID and  SA.SL_TYPE = 'EMP' and   SA.SL_CODE = KND.EMPLOYEE)");
            sqlQuery.Append(" LEFT OUTER JOIN BUSINESS_UNIT_T BU on ( BU.ORG_ID=KND.ORG_ID AND BU.BU_REF=KND.BU)");
            sqlQuery.Append(" LEFT OUTER JOIN LINE_OF_BUSINESS_T LOB ON ( LOB.ORG_ID=KND.ORG_ID AND LOB.LOB_REF=KND.LOB)");
            sqlQuery.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON ( BS.ORG_ID=KND.ORG_ID AND BS.SL_CODE=KND.LOCATION and BS.SL_TYPE='LOC'  )");
            sqlQuery.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T DC ON ( DC.ORG_ID=KND.ORG_ID AND DC.CHANNEL_ID=KND.CHANNEL )");
            sqlQuery.Append(" LEFT OUTER JOIN AM_AGENT_T AG ON ( AG.ORG_ID=KND.ORG_ID AND AG.AGENT_ID=KND.AGENT )");

            sqlQuery.Append(" WHERE KND.ORG_ID=:ORG_ID AND KND.BRANCH_ID=:BRANCH_ID AND KND.KNOCKOFF_ID=:KNOCKOFF_ID ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Another detail read. Here LOCATION is matched against the branch setup by comparing the
        /// branch id as text, not against 'LOC' sub-ledger accounts as in the other reads.
        /// </summary>
        public DataTable GetAdvicesDetail(KnockOffDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockOffId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("select a.*,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION,b.COA_DESC,BU.BU_NAME, ");
            sqlQuery.Append("LOB.LOB_NAME,BS.BRANCH_DESC,DC.CHANNEL_NAME,e.AGENT_NAME ,a.EMPLOYEE SL_DESC,a.CLAIM_NO ");
            sqlQuery.Append(" from KNOCKOFF_PAYMENTS_DETAIL_T a Inner join TK_COST_CENTER_SETUP_T STH on (STH.ORG_ID = a.ORG_ID AND STH.COST_CENTER_CODE = a.COST_CENTER_CODE) ");
            sqlQuery.Append("inner join CHART_OF_ACCOUNT_GL_T b on (a.COA_CODE=b.COA_CODE AND a.ORG_ID=b.ORG_ID )");
            sqlQuery.Append("LEFT JOIN BUSINESS_UNIT_T BU on (BU.ORG_ID=a.ORG_ID AND BU.BU_REF=a.BU )");
            sqlQuery.Append("LEFT JOIN LINE_OF_BUSINESS_T LOB ON (LOB.ORG_ID=a.ORG_ID AND LOB.LOB_REF=a.LOB )");
            sqlQuery.Append("LEFT JOIN TK_BRANCH_SETUP_T BS ON (BS.ORG_ID=a.ORG_ID AND to_char(BS.BRANCH_ID)=a.LOCATION )");
            sqlQuery.Append("LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON (DC.ORG_ID=a.ORG_ID AND DC.CHANNEL_ID=a.CHANNEL )");
            sqlQuery.Append("LEFT JOIN AM_AGENT_T e ON (e.ORG_ID=a.ORG_ID AND e.AGENT_ID=a.AGENT )");
            sqlQuery.Append("LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON (SA.ORG_ID=a.ORG_ID AND SA.SL_CODE=a.EMPLOYEE AND SA.SL_TYPE='EMP' )");
            sqlQuery.Append(" where a.ORG_ID=:ORG_ID AND a.BRANCH_ID=:BRANCH_ID AND a.KNOCKOFF_ID=:KNOCKOFF_ID ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Lists active accounts of one sub-ledger type, those with no EFFECTIVE_END_DATE, together
        /// with their tax-profile fields.
        /// </summary>
        public DataTable GetSubLedgerAccount(SubLedgerAccountDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("SL_TYPE", model.SubledgerType)
            };

            StringBuilder sqlQuery = new StringBuilder();
            // For type 'AGT' the shown SL_CODE is the agent's AGENT_CODE, found by id through a
            // scalar subquery. Entity and filer codes are turned into words, and an unknown code
            // gives NULL.
            sqlQuery.Append("SELECT DISTINCT CASE WHEN GSA.SL_TYPE='AGT' THEN (SELECT AGENT_CODE FROM AM_AGENT_T WHERE AGENT_ID=GSA.SL_CODE) ELSE GSA.SL_CODE END SL_CODE, GSA.SL_DESC,case sg.ENTITY_TYPE WHEN 'C' THEN 'Company' WHEN 'I' THEN 'Individual' WHEN 'A' THEN 'AOP' END ENTITY_TYPE, case sg.FILER_TYPE when 'F' THEN 'Filer' when 'N' then 'Non Filer' end FILER_TYPE, sg.NTN, sg.SSTN, sg.GSTN ");
            sqlQuery.Append(" FROM GL_SUBLEDGER_ACCOUNTS  GSA left outer join GL_SUBLEDGER_ACC_DETAIL_T sg on (sg.SL_CODE=GSA.SL_CODE and GSA.Org_ID=sg.Org_ID) ");
            sqlQuery.Append(" where GSA.Org_ID=:ORG_ID and GSA.SL_TYPE = :SL_TYPE AND EFFECTIVE_END_DATE IS NULL ORDER BY SL_CODE");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Voucher types a user may pick: active types with AUTO_TAG 'N', sorted by description.
        /// </summary>
        public DataTable GetVoucherTypes(CommonParamsDataModel model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("select VOUCHER_TYPE ABBREVIATION, VOUCHER_DESCRIPTION DESCRIPTION,VOUCHER_PAYMENT_TYPE ");
            sqlQuery.Append(" FROM GL_VOUCHER_TYPE_T ");
            sqlQuery.Append(" where ORG_ID=:ORG_ID and AUTO_TAG='N' AND ACTIVE='Y' order by VOUCHER_DESCRIPTION ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }

        /// <summary>
        /// Like GetVoucherTypes, but keeps active types whatever their AUTO_TAG.
        /// </summary>
        public DataTable GetAllVoucherTypes(CommonParamsDataModel model)
        {
            OracleParameter[] queryParams = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("select VOUCHER_TYPE ABBREVIATION, VOUCHER_DESCRIPTION DESCRIPTION,VOUCHER_PAYMENT_TYPE ");
            sqlQuery.Append(" FROM GL_VOUCHER_TYPE_T ");
            sqlQuery.Append(" where ORG_ID=:ORG_ID and ACTIVE='Y' order by VOUCHER_DESCRIPTION ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Header fields for reloading a saved knock-off, with each date formatted as
        /// DateFormats.DD_MM_YYYY text. The table is empty when no header matches.
        /// </summary>
        public DataTable GetHeaderSavedData(KnockOffDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockOffId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("select ORG_ID,BRANCH_ID,KNOCKOFF_ID,to_char(KNOCKOFF_DATE,'" + DateFormats.DD_MM_YYYY + "') KNOCKOFF_DATE,to_char(FROM_DATE,'" + DateFormats.DD_MM_YYYY + "') FROM_DATE,to_char(TO_DATE,'" + DateFormats.DD_MM_YYYY + "') TO_DATE,SL_TYPE,SL_CODE,FILTER,MULTI_BANK,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT,INSTRUMENT_TYPE,INSTRUMENT_NUMBER,to_char(INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE ,INSTRUMENT_AMOUNT,VOUCHER_TYPE,LOCK_FLAG,POST_FLAG,POSTED_DATE,POSTED_BY,DRAWN_ON,POLICY_NO,POLICY_YEAR,BU,LOB,LOCATION,EMPLOYEE,AGENT,CHANNEL,CLAIM_NO,ENDORSEMENT_NO,COST_CENTER_CODE,DRAWN_ON_BANK,BANK_ACCOUNT_CODE ");
            sqlQuery.Append("FROM KNOCKOFF_PAYMENTS_HEADER_T ");
            sqlQuery.Append("where  Org_id =:ORG_ID  and BRANCH_ID=:BRANCH_ID AND KNOCKOFF_ID=:KNOCKOFF_ID");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Returns LOCK_FLAG for the knock-off header. The table is empty for an unknown id.
        /// </summary>
        public DataTable CheckLockFlag(KnockOffDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockOffId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT LOCK_FLAG ");
            sqlQuery.Append("FROM KNOCKOFF_PAYMENTS_HEADER_T ");
            sqlQuery.Append("where Org_id =:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Returns POST_FLAG for the knock-off header, the flag that PostRecord sets to 'Y'.
        /// </summary>
        public DataTable CheckPostFlag(KnockOffDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockOffId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT POST_FLAG ");
            sqlQuery.Append("FROM KNOCKOFF_PAYMENTS_HEADER_T ");
            sqlQuery.Append("where Org_id =:ORG_ID and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }

        /// <summary>
        /// Returns the bank accounts of one bank branch code within the org.
        /// </summary>
        public DataTable GetBankAccount(CommonParamsDataModel model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_CODE", model.BranchCode)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT ACCOUNT_CODE,ACCOUNT_TITLE ");
            sqlQuery.Append("FROM Gl_BANK_ACCOUNT_T ");
            sqlQuery.Append("where  Org_id = :ORG_ID and BRANCH_CODE= :BRANCH_CODE");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Resolves a bank account to its GL account code and description through an inner join. A
        /// bank account whose COA_CODE is missing from the chart returns no row.
        /// </summary>
        public DataTable GetBankAccountGLAccount(CommonParamsDataModel model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BANK_ACCOUNT_CODE", model.BankAccountCode)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT a.COA_CODE,b.COA_DESC ");
            sqlQuery.Append("FROM Gl_BANK_ACCOUNT_T a ");
            sqlQuery.Append("inner join CHART_OF_ACCOUNT_GL_T b on b.COA_CODE=a.COA_CODE and a.Org_id=b.Org_id ");
            sqlQuery.Append("where  a.Org_id = :ORG_ID  and a.Bank_Account_Code= :ACCOUNT_CODE");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }

        /// <summary>
        /// Detail lines with names for the grid, joined like GetKnockOffPolicyDetailGrid, but
        /// returning every detail column through a.*.
        /// </summary>
        public DataTable LoadKnockOffPolicyDetailGrid(KnockOffDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCK_ID", model.BranchId),
                new OracleParameter("KNOCKOFF_ID", model.KnockOffId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT a.*,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION,b.COA_DESC,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,e.AGENT_NAME ,SA.SL_DESC,a.EMPLOYEE,a.CLAIM_NO ");
            sqlQuery.Append("FROM KNOCKOFF_PAYMENTS_DETAIL_T a Inner join TK_COST_CENTER_SETUP_T STH on (STH.ORG_ID = a.ORG_ID AND STH.COST_CENTER_CODE = a.COST_CENTER_CODE) inner join CHART_OF_ACCOUNT_GL_T b on (a.COA_CODE=b.COA_CODE AND a.ORG_ID=b.ORG_ID ) ");
            sqlQuery.Append("LEFT JOIN BUSINESS_UNIT_T BU on ( BU.ORG_ID=a.ORG_ID AND BU.BU_REF=a.BU) ");
            sqlQuery.Append("LEFT JOIN LINE_OF_BUSINESS_T LOB ON (LOB.ORG_ID=a.ORG_ID AND LOB.LOB_REF=a.LOB) ");
            sqlQuery.Append("LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=A.ORG_ID AND BS.SL_CODE=A.LOCATION and BS.SL_TYPE='LOC' ");
            sqlQuery.Append("LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON (DC.ORG_ID=a.ORG_ID AND DC.CHANNEL_ID=a.CHANNEL) ");
            sqlQuery.Append("LEFT JOIN AM_AGENT_T e ON (e.ORG_ID=a.ORG_ID AND e.AGENT_ID=a.AGENT ) ");
            sqlQuery.Append("LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON (SA.ORG_ID=a.ORG_ID AND SA.SL_CODE=a.EMPLOYEE ) AND SA.SL_TYPE='EMP' ");
            sqlQuery.Append("where a.ORG_ID= :ORG_ID  and a.BRANCH_ID= :BRANCK_ID  AND a.KNOCKOFF_ID= :KNOCKOFF_ID ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Returns the most recent rate row for a currency. CURRENCY_DATE is converted with
        /// 'yyyy-mm-dd', rows are sorted newest first, and only the first is kept; an unknown
        /// currency gives an empty table.
        /// </summary>
        public DataTable GetCurrencyRate(CommonParamsDataModel model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("CURRENCY_CODE", model.CurrencyCode)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT UNIT_PER_USD, USD_PER_UNIT FROM CURRENCY_RATES_HISTORY_T ");
            sqlQuery.Append("WHERE CURRENCY_CODE =:CURRENCY_CODE Order by to_date(CURRENCY_DATE,'yyyy-mm-dd') desc FETCH FIRST 1 ROWS ONLY");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Returns only accounts with COA_TYPE 'D'. The sort key is the first character, a hyphen
        /// and the full code, because substr from position 0 acts as position 1 in Oracle, so
        /// '4101' sorts as '4-4101'.
        /// </summary>
        public DataTable GetCOAData(BaseDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT COA_CODE,COA_DESC,COA_NATURE,COA_SUB_NATURE FROM CHART_OF_ACCOUNT_GL_T ");
            sqlQuery.Append("where  COA_TYPE ='D' and Org_id =:ORG_ID order by substr(COA_CODE,0,1)||'-'||substr(COA_CODE,0,length(COA_CODE)) ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Returns the open periods (STATUS 'O') as 'Mon-YYYY' labels, latest fiscal year first.
        /// </summary>
        public DataTable GetOpenPeriods(BaseDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT to_char(FROM_DATE,'Mon-YYYY') OPEN_MONTH FROM GL_PERIOD_SETUP_T ");
            sqlQuery.Append("where STATUS='O' and ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID order by fiscal_year desc ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Returns the target voucher type set for a voucher type and that target's description,
        /// through a self-join on GL_VOUCHER_TYPE_T. There is no row when no target is set or the
        /// target type does not exist.
        /// </summary>
        public DataTable GetTargetVoucher(CommonParamsDataModel model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("VOUCHER_TYPE", model.VoucherType)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT a.TARGET_VOUCHER_TYPE, b.VOUCHER_DESCRIPTION FROM GL_VOUCHER_TYPE_T a, GL_VOUCHER_TYPE_T b WHERE a.ORG_ID=:ORG_ID AND a.VOUCHER_TYPE=:VOUCHER_TYPE and a.ORG_ID=b.ORG_ID and a.TARGET_VOUCHER_TYPE = b.VOUCHER_TYPE ");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Returns all tax codes and names of the org.
        /// </summary>
        public DataTable GetTaxSetupList(BaseDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT TAX_CODE ,TAX_NAME  FROM GL_TAX_SETUP_T ");
            sqlQuery.Append("where ORG_ID=:ORG_ID");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }
        /// <summary>
        /// Returns the full knock-off header row, all columns, for one id.
        /// </summary>
        public DataTable GetDetailSavedData(CommonParamsDataModel record)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", record.OrgId),
                new OracleParameter("BRANCH_ID", record.BranchId),
                new OracleParameter("KNOCKOFF_ID", record.KnockoffId)
            };

            StringBuilder Query = new StringBuilder("Select * from KNOCKOFF_PAYMENTS_HEADER_T ");
            Query.Append("where  Org_id =:ORG_ID  and BRANCH_ID=:BRANCH_ID and KNOCKOFF_ID=:KNOCKOFF_ID");

            return DB.ExecuteQuery(Query.ToString(), queryParams);
        }
        /// <summary>
        /// Same as GetSubLedgerAccount, but returns the stored SL_CODE for every type, agents
        /// included.
        /// </summary>
        public DataTable GetSubLedgerAccountNew(SubLedgerAccountDTO model)
        {
            OracleParameter[] queryParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("SL_TYPE", model.SubledgerType)
            };

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT DISTINCT GSA.SL_CODE, GSA.SL_DESC,case sg.ENTITY_TYPE WHEN 'C' THEN 'Company' WHEN 'I' THEN 'Individual' WHEN 'A' THEN 'AOP' END ENTITY_TYPE, case sg.FILER_TYPE when 'F' THEN 'Filer' when 'N' then 'Non Filer' end FILER_TYPE, sg.NTN, sg.SSTN, sg.GSTN ");
            sqlQuery.Append(" FROM GL_SUBLEDGER_ACCOUNTS  GSA left outer join GL_SUBLEDGER_ACC_DETAIL_T sg on (sg.SL_CODE=GSA.SL_CODE and GSA.Org_ID=sg.Org_ID) ");
            sqlQuery.Append(" where GSA.Org_ID=:ORG_ID and GSA.SL_TYPE = :SL_TYPE AND EFFECTIVE_END_DATE IS NULL ORDER BY SL_CODE");

            return DB.ExecuteQuery(sqlQuery.ToString(), queryParams);
        }

        /// <summary>
        /// Converts a C# null to DBNull.Value, so an unset property is sent as SQL NULL instead of
        /// leaving the parameter without a value.
        /// </summary>
        private static OracleParameter BindValue(string name, object value)
        {
            return new OracleParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// Runs a SELECT on the shared transaction command and loads the result into a new
        /// DataTable. Many callers pass parameters out of placeholder order, so name binding is
        /// switched on for this call.
        /// </summary>
        private static DataTable QueryWithParams(string sql, OracleCommand command, params OracleParameter[] parameters)
        {
            // The caller's binding mode is remembered so the finally block can put it back.
            bool bindByName = command.BindByName;
            command.CommandText = sql;
            command.CommandType = CommandType.Text;
            command.BindByName = true;
            // Clearing first drops any parameters left on the command by an earlier statement.
            command.Parameters.Clear();
            foreach (OracleParameter parameter in parameters)
                command.Parameters.Add(parameter);
            try
            {
                DataTable table = new DataTable();
                // The reader is closed by the using block before the table is returned, which
                // frees the command for the next statement.
                using (OracleDataReader reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            }
            finally
            {
                // Runs even when the query fails, so the next statement on this command starts
                // with an empty parameter list and the original binding mode.
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }

        /// <summary>
        /// Non-query twin of QueryWithParams, with the same setup and cleanup. The affected-row
        /// count from ExecuteNonQuery is discarded, so an UPDATE or DELETE that matches no row does
        /// not raise an error.
        /// </summary>
        private static void ExecuteWithParams(string sql, OracleCommand command, params OracleParameter[] parameters)
        {
            bool bindByName = command.BindByName;
            command.CommandText = sql;
            command.CommandType = CommandType.Text;
            command.BindByName = true;
            command.Parameters.Clear();
            foreach (OracleParameter parameter in parameters)
                command.Parameters.Add(parameter);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }

    }
}
