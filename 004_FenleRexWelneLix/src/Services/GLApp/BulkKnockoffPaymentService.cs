/*
 * Manages bulk knock-off payments, which settle many open advice sub-ledger lines in one batch,
 * using hand-built Oracle SQL run through DB. GetAdviceData finds advice lines that are still
 * open. SaveBulkKnockOff writes a BULK_KO_HEADER_T row and its BULK_KO_DETAIL_T rows.
 * UpdateRecord, UpdateHeader, VerifyRecord, UpdateFlag, CancelKnockOff and the unlock and unverify
 * methods change the header afterwards. PostRecord adds each knocked-off amount to
 * GL_ADVICE_SUB_LEDGER_T.ADJUSTED_AMOUNT and calls CreateKnockOffVoucher, which builds one voucher
 * per subledger account, with tax and bank lines. Writes that must succeed or fail together run
 * inside a TransactionHandler body and share its OracleCommand.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using static FenleRex.WelneLix.Models.GLApp.VoucherHeaderModel;
namespace FenleRex.WelneLix.Services.GLApp
{
    /// <summary>
    /// Service for the bulk knock-off screens. Every query and DML statement goes through DB, and
    /// methods that take an OracleCommand run on the caller's command so that they join the
    /// caller's TransactionHandler body.
    /// </summary>
    public class BulkKnockoffPaymentService : DBService
    {
        /// <summary>
        /// Used only in CreateKnockOffVoucher, to look up the GL account behind a bank account code
        /// for the bank credit line.
        /// </summary>
        KnockOffPaymentService KnockOffService = new KnockOffPaymentService();
        /// <summary>
        /// Lists the single knock-off payment headers in KNOCKOFF_PAYMENTS_HEADER_T for one org and
        /// branch, newest KNOCKOFF_ID first. InstrumentAmount is the header's own instrument amount
        /// plus the sum of its bank detail rows. For example, a header amount of 500 with bank rows
        /// of 200 and 300 gives 1000. The voucher is matched on DOC_REF_NO equal to the knock-off
        /// id as text, with NVL turning a null reference into 'N'.
        /// </summary>
        public DataTable GetKnockoffPaymentLookUp(CommonParamsDataModel model)
        {
            //Related Table Joins       
            StringBuilder tableJoins = new StringBuilder("KNOCKOFF_PAYMENTS_HEADER_T R " +
                                    " Inner join gl_subledger_accounts SUB on (SUB.SL_TYPE = R.SL_TYPE and SUB.SL_CODE = R.SL_CODE and R.org_id=sub.org_id) " +
                                    " LEFT JOIN GL_VOUCHER_HEADER_T VH ON " + DBSyntax.NVL + "(VH.DOC_REF_NO, 'N' ) = TO_CHAR(R.KNOCKOFF_ID)  and r.voucher_type=vh.voucher_type ");

            // These are left joins, so a header with no bank rows or no setup description is still
            // listed. det1 supplies the description of the subledger type, found by matching its
            // ABBREVIATION against R.SL_TYPE under the 'SUBLEDGER TYPE' setup of this application.
            tableJoins.Append(" left join KNOCKOFF_BANK_DETAILS bk on bk.KNOCKOFF_ID=R.KNOCKOFF_ID AND bk.ORG_ID=R.ORG_ID AND bk.BRANCH_ID=R.BRANCH_ID " +
                              " left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = R.ORG_ID and STH.Application_id = " + model.AppId + " and STH.SETUP_NAME = 'SUBLEDGER TYPE' " +
                              " left outer join GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID" +
                              " and det1.ABBREVIATION = R.SL_TYPE "); //Left Join as for new records sub account has not been selected


            //If query used for advice no selection then additional tables need to be joined for criteria
            if (model.IsAdviceNoSelected == true)
            {
                // The detail table is joined only when filtering by advice number, because only
                // that filter refers to D. Without this join, the D.ADVICE_NO condition added
                // further down would name an unknown alias.
                tableJoins.Append("LEFT join KNOCKOFF_PAYMENTS_DETAIL_T D on D.KNOCKOFF_ID=R.KNOCKOFF_ID AND D.ORG_ID=R.ORG_ID AND D.BRANCH_ID=R.BRANCH_ID AND D.SL_TYPE =R.SL_TYPE AND D.SL_CODE = R.SL_CODE ");
            }

            //selected column
            StringBuilder columns = new StringBuilder("" + DBSyntax.NVL + "(R.INSTRUMENT_AMOUNT,0)+ SUM(" + DBSyntax.NVL + "(bk.INSTRUMENT_AMOUNT,0)) as InstrumentAmount,R.ORG_ID,R.BRANCH_ID,R.KNOCKOFF_ID,R.VOUCHER_TYPE,to_char(R.KNOCKOFF_DATE,'" + DateFormats.DD_MM_YYYY + "') KNOCKOFF_DATE,to_char(R.KNOCKOFF_DATE,'yyyy/mm/dd') KNOCKOFF_DATE_DISPLAY,R.POST_FLAG,R.LOCK_FLAG, R.BANK_CODE, R.MULTI_BANK, R.SL_TYPE, R.SL_CODE, R.VOUCHER_TYPE,SUB.SL_DESC," + DBSyntax.NVL + "(VH.REVERSED_TAG,'N') REVERSED_TAG," + DBSyntax.NVL + "(R.VERIFIED_FLAG,'N') VERIFIED_FLAG," + DBSyntax.NVL + "(R.CANCEL_FLAG,'N') CANCEL_FLAG,R.CREATED_BY,R.VERIFIED_BY,det1.DESCRIPTION SUBLEDGER_TYPE_DESC");

            //Where Conditions
            StringBuilder whereConditions = new StringBuilder(" where R.ORG_ID='" + model.OrgId + "' and R.BRANCH_ID='" + model.BranchId + "' ");

            // The From/To dates are expected as DD_MM_YYYY text and are checked inclusively
            // against the knock-off date.
            if (model.IsVoucherDateSelected == true)
            {
                whereConditions.Append(" AND trim(R.KNOCKOFF_DATE)  between  TO_DATE('" + model.FromDate + "', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('" + model.ToDate + "', '" + DateFormats.DD_MM_YYYY + "')  ");
            }
            if (model.IsAdviceNoSelected == true)
            {
                // The advice number goes in unquoted, so it must be numeric text. It depends on
                // the D join appended above under the same flag.
                whereConditions.Append(" AND D.ADVICE_NO =" + model.AdviceNo + "");
            }
            if (model.IsSubledgerSelected == true)
            {
                // Filters on the subledger account code exactly.
                whereConditions.Append(" AND R.SL_CODE ='" + model.SubledgerAccountCode + "'");
            }
            if (model.IsSubledgerNameSelected == true)
            {
                // The value in SubledgerAccountName is compared with R.SL_TYPE, not with a
                // description column.
                whereConditions.Append(" AND R.SL_TYPE ='" + model.SubledgerAccountName + "'");
            }
            
            // GROUP BY is needed because InstrumentAmount uses SUM over bank rows. Every
            // non-aggregated selected column has to appear here, so a new column added to the
            // select list must also be added here.
            whereConditions.Append(" GROUP BY  R.ORG_ID, R.BRANCH_ID, R.KNOCKOFF_ID, R.VOUCHER_TYPE, KNOCKOFF_DATE, R.POST_FLAG, R.LOCK_FLAG, R.BANK_CODE, R.MULTI_BANK, R.SL_TYPE, R.SL_CODE, R.VOUCHER_TYPE, SUB.SL_DESC, VH.REVERSED_TAG, r.VERIFIED_FLAG, r.CANCEL_FLAG, r.INSTRUMENT_AMOUNT,R.CREATED_BY,R.VERIFIED_BY,det1.DESCRIPTION ");

            //Sorting Criteria
            whereConditions.Append(" ORDER BY R.KNOCKOFF_ID DESC ");


            // Final Query
            StringBuilder query = new StringBuilder("select ")
                                .Append(columns)
                                .Append(" from ")
                                .Append(tableJoins)
                                .Append(" ")
                                .Append(whereConditions);
            // The query runs without an OracleCommand, so it is not part of any caller's
            // transaction.
            return DB.ExecuteQuery(query.ToString());
        }
        /// <summary>
        /// Returns the advice sub-ledger lines that a new bulk knock-off may take. The advice type
        /// must carry KNOCKOFF_TAG 'Y', the advice must have status 'A', the line must not be fully
        /// adjusted, and the line must not already sit in an unposted bulk knock-off. Optional
        /// filters come from the model, and rows are ordered by subledger type, code, advice type,
        /// advice number and line number.
        /// </summary>
        public DataTable GetAdviceData(BulkKnockOffModel model)
        {
            //Related Table Joins       
            StringBuilder tableJoins = new StringBuilder("GL_ADVICE_HEADER_T  WHT Inner join GL_ADVICE_SUB_LEDGER_T  SB on (  ");
            // Header and sub-ledger line are matched on the full advice key: org, branch, advice
            // type, fiscal year and advice number.
            tableJoins.Append(" SB.ORG_ID = WHT.ORG_ID AND WHT.BRANCH_ID = SB.BRANCH_ID AND WHT.ADVICE_TYPE = SB.ADVICE_TYPE AND WHT.FISCAL_YEAR = SB.FISCAL_YEAR AND WHT.ADVICE_NO = SB.ADVICE_NO ) ");
            tableJoins.Append(" Inner join gl_subledger_accounts SUB on SUB.SL_TYPE = SB.SL_TYPE AND SUB.SL_CODE=SB.SL_CODE and sub.org_id=wht.org_id ");
            tableJoins.Append(" Inner join gl_advice_type_t  AT on AT.ORG_ID = WHT.ORG_ID AND WHT.ADVICE_TYPE=AT.ADVICE_TYPE and at.org_id=wht.org_id");
            tableJoins.Append(" Inner join CHART_OF_ACCOUNT_GL_T  AC on AC.COA_CODE = SB.COA_CODE and AC.ORG_ID=WHT.ORG_ID");
            tableJoins.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = SB.ORG_ID AND STH.COST_CENTER_CODE = SB.COST_CENTER_CODE and STH.org_id=wht.org_id ");
            // A left join, because a subledger account may have no detail record. The CNIC, NTN,
            // payment mode and taxpayer columns then come back null.
            tableJoins.Append(" LEFT OUTER JOIN GL_SUBLEDGER_ACC_DETAIL_T GSA ON GSA.ORG_ID=SB.ORG_ID AND GSA.SL_TYPE=SB.SL_TYPE AND GSA.SL_CODE=SB.SL_CODE");


            tableJoins.Append(" LEFT OUTER JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=SB.ORG_ID AND BU.BU_REF=SB.BU and bu.org_id=wht.org_id ");
            tableJoins.Append(" LEFT OUTER JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=SB.ORG_ID AND LOB.LOB_REF=SB.LOB and lob.org_id=wht.org_id ");
            // The location and employee descriptions come from GL_SUBLEDGER_ACCOUNTS rows of type
            // 'LOC' and 'EMP', matched on the line's LOCATION and EMPLOYEE codes.
            tableJoins.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=SB.ORG_ID AND BS.SL_CODE=SB.LOCATION and BS.SL_TYPE='LOC'  ");
            tableJoins.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=SB.ORG_ID AND DC.CHANNEL_ID=SB.CHANNEL and dc.org_id=wht.org_id");
            tableJoins.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=SB.ORG_ID AND SA.SL_CODE=SB.EMPLOYEE and SA.SL_TYPE='EMP'  ");


            // The agent table is joined only for 'AGT' searches. The AG columns appended further
            // down depend on this same condition.
            if (model.SubledgerType == "AGT")
            {
                tableJoins.Append(" LEFT OUTER JOIN AM_AGENT_T AG ON AG.ORG_ID=SB.ORG_ID AND AG.AGENT_ID=SB.SL_CODE");
            }


            //selected column
            StringBuilder columns = new StringBuilder("DISTINCT rownum as sr_no, ");
            columns.Append(" WHT.ORG_ID,WHT.BRANCH_ID,WHT.ADVICE_NO, WHT.ADVICE_TYPE,WHT.FISCAL_YEAR ");
            // A null ADJUSTED_AMOUNT is returned as 0, so callers can subtract it directly.
            columns.Append(" ,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION," + DBSyntax.NVL + "(SB.ADJUSTED_AMOUNT,0) ADJUSTED_AMOUNT ");
            // ADVICE_AMOUNT is the absolute difference between debit and credit, so debit and
            // credit lines both give a positive amount. For example, debit 0 and credit 1200 give
            // 1200.
            columns.Append(" , 1 DETAIL_SR_NO,SB.SL_SR_NO,WHT.ADVICE_DESCRIPTION, ABS(" + DBSyntax.NVL + "(SB.DEBIT_BASE_CURR,0)-" + DBSyntax.NVL + "(SB.CREDIT_BASE_CURR,0)) ADVICE_AMOUNT ");
            columns.Append(" ,TO_CHAR(WHT.ADVICE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ADVICE_DATE,TO_CHAR(WHT.ADVICE_DATE, 'YYYY/MM/DD') ADVICE_DATE_DISPLAY ");
            columns.Append(" ,SB.SL_CODE");
            // For agents, SL_CODE holds the AGENT_ID, and this subquery swaps it for the agent's
            // AGENT_CODE. Other subledger types keep their own code.
            columns.Append(" ,CASE WHEN SB.SL_TYPE='AGT' THEN (SELECT AGT.AGENT_CODE FROM AM_AGENT_T AGT WHERE SB.ORG_ID=AGT.ORG_ID AND SB.SL_CODE=AGT.AGENT_ID ) ELSE SB.SL_CODE END SL_CODE_NEW");
            columns.Append(" ,SB.SL_TYPE,SB.COA_CODE,SUB.SL_DESC AS LEDGER_DESCRIPTION,AC.COA_DESC," + DBSyntax.NVL + "(SB.DOCUMENT_REFERENCE,'') DOCUMENT_REFERENCE, SB.CURRENCY_CODE ");
            columns.Append(" ,STH.COST_CENTER_CODE, SB.POLICY_YEAR, SB.POLICY_NO, SB.ENDORSEMENT_NO, SB.BU, SB.LOB, SB.LOCATION, SB.AGENT,SB.CHANNEL ");
            columns.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,SA.SL_DESC,SB.EMPLOYEE,DC.CHANNEL_SHORT_CODE CHANNEL_CODE");
            // Maps the one-letter ENTITY_TYPE to a label. Any other value gives null.
            columns.Append(" ,CASE GSA.ENTITY_TYPE WHEN 'C'THEN 'COMPANY' WHEN 'I'THEN 'INDIVIDUAL' END TAX_PAYER_STATUS");
            columns.Append(" ,CASE FILER_TYPE WHEN 'F'THEN 'FILER' WHEN 'N'THEN 'NON-FILER' END TAX_PAYER_TYPE,GSA.PAYMENT_MODE,AT.ADVICE_PAYMENT_TYPE,GSA.CNIC,GSA.NTN");

            if (model.SubledgerType == "AGT")
            {
                // These columns are valid only with the AM_AGENT_T join added for 'AGT'. The two
                // conditions must stay the same.
                columns.Append(" ,AG.AGENT_NAME,AG.AGENT_CODE");
            }
            columns.Append(",SB.CLAIM_NO");


            //Where Conditions
            StringBuilder whereConditions = new StringBuilder(" where  ");
            // The org id goes in unquoted. Every other filter is appended with a leading AND after
            // this one.
            whereConditions.Append(" WHT.ORG_ID = " + model.OrgId + "  ");

            if (!string.IsNullOrEmpty(model.SubledgerType))
            {
                whereConditions.Append(" AND SB.SL_TYPE='" + model.SubledgerType + "'  ");
            }


            // Both models start empty and are replaced only when RefNo is given. The reference
            // filter further down is also added only in that case, so the empty models are never
            // read.
            DocumentHeaderModelILAS _RefDocHeaderModel, _DocHeaderModel;
            _RefDocHeaderModel = new DocumentHeaderModelILAS();
            _DocHeaderModel = new DocumentHeaderModelILAS();
            if (!string.IsNullOrEmpty(model.RefNo))
            {

                // Resolves the reference key into document type and record type, then loads the
                // full document, whose RefNo is used in the LIKE filter.
                _RefDocHeaderModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.RefNo);
                _DocHeaderModel = DocHeaderUtilityILAS.GetDocObj(model.RefNo, _RefDocHeaderModel.RecordType, _RefDocHeaderModel.DocType, null, false, true, false, false, null);
            }

            // The literal text "null" is treated the same as an empty code.
            if (!string.IsNullOrEmpty(model.SubledgerAccountCode) && model.SubledgerAccountCode != "null")
            {
                whereConditions.Append(" AND SB.SL_CODE ='" + model.SubledgerAccountCode + "' ");
            }

            // Only advice types flagged for knock-off and advices with status 'A' are offered.
            whereConditions.Append(" AND AT.KNOCKOFF_TAG='Y' AND WHT.ADVICE_STATUS='A'");
            // Leaves out lines that are already fully adjusted. Debit 0, credit 1000 and adjusted
            // 1000 is excluded. Adjusted 400 is still offered.
            whereConditions.Append(" and " + DBSyntax.NVL + "(sb.DEBIT_BASE_CURR,0) + " + DBSyntax.NVL + "(sb.CREDIT_BASE_CURR,0) <> " + DBSyntax.NVL + "(sb.ADJUSTED_AMOUNT,0) ");

            // The date range is used only when both ends are given. One date on its own is
            // ignored.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                whereConditions.Append(" AND trunc(WHT.ADVICE_DATE) between ");
                whereConditions.Append(" TO_DATE('" + model.FromDate + "',' dd/mm/yyyy') AND TO_DATE('" + model.ToDate + "', '" + DateFormats.DD_MM_YYYY + "')");
            }
            // No advice dated after the knock-off date can be picked, because the knock-off cannot
            // settle a later advice.
            if (!string.IsNullOrEmpty(model.KnockoffDate.ToString()))
                whereConditions.Append(" AND trunc(WHT.ADVICE_DATE) <= TO_DATE('" + model.KnockoffDate + "', '" + DateFormats.DD_MM_YYYY + "')");
            // Partial match against the reference number of the resolved document, not the raw
            // RefNo key.
            if (!string.IsNullOrEmpty(model.RefNo))
                whereConditions.Append(" AND SB.DOCUMENT_REFERENCE like '%" + _DocHeaderModel.RefNo + "%' ");
            if (!string.IsNullOrEmpty(model.AdviceNumber))
                whereConditions.Append(" AND WHT.ADVICE_NO='" + model.AdviceNumber + "' ");
            // "A" means all payment types, so no filter is added. Any other value must match
            // ADVICE_PAYMENT_TYPE exactly.
            if (model.AdvicePaymentType != "A")
                whereConditions.Append(" AND AT.ADVICE_PAYMENT_TYPE='" + model.AdvicePaymentType + "' ");
            // An advice group is expanded to every advice type in that group.
            if (!string.IsNullOrEmpty(model.AdviceGroup))
                whereConditions.Append(" AND WHT.ADVICE_TYPE IN (SELECT ADVICE_TYPE FROM GL_ADVICE_TYPE_T WHERE ADVICE_GROUP='" + model.AdviceGroup + "') ");
            if (!string.IsNullOrEmpty(model.VoucherRefNo))
                whereConditions.Append(" AND WHT.VOUCHER_REF_NO='" + model.VoucherRefNo + "'");
            if (!string.IsNullOrEmpty(model.AdviceType))
                whereConditions.Append(" AND WHT.ADVICE_TYPE='" + model.AdviceType + "'");
            // The batch number is stored on the advice with the 'IL-COMM-' prefix, so the prefix
            // is added before comparing.
            if (!string.IsNullOrEmpty(model.BatchNumber))
                whereConditions.Append(" AND WHT.COMMISSION_BATCH_NUMBER='IL-COMM-" + model.BatchNumber + "'");

            // Leaves out a line that already appears in a bulk knock-off whose header is not
            // posted and still has an amount left to knock off. This keeps the same line out of
            // two open batches.
            whereConditions.Append("AND NOT EXISTS (SELECT 'X' FROM BULK_KO_DETAIL_T b "); //Past KO Amount
            whereConditions.Append(" LEFT join BULK_KO_HEADER_T  PH on (PH.ORG_ID = b.ORG_ID and PH.BRANCH_ID=b.BRANCH_ID and b.KNOCKOFF_ID=PH.KNOCKOFF_ID) ");
            whereConditions.Append(" INNER join GL_ADVICE_SUB_LEDGER_T  GAST on (GAST.ORG_ID = b.ORG_ID and GAST.BRANCH_ID=b.BRANCH_ID and GAST.ADVICE_NO=B.ADVICE_NO and");
            // GAST is joined on line number and BU together, so the remaining amount is read from
            // the same sub-ledger line that the bulk detail row refers to.
            whereConditions.Append(" GAST.ADVICE_TYPE = b.ADVICE_TYPE and GAST.SL_SR_NO=b.SL_SR_NO and GAST.BU=b.BU)"); //Join because of Jumbled Sl_sr_no

            whereConditions.Append(" WHERE SB.ORG_ID = b.ORG_ID  ");
            whereConditions.Append(" and SB.BRANCH_ID = b.BRANCH_ID  ");
            whereConditions.Append(" and SB.ADVICE_NO = b.ADVICE_NO  ");
            whereConditions.Append(" and SB.ADVICE_TYPE = b.ADVICE_TYPE  ");
            whereConditions.Append(" and SB.FISCAL_YEAR =b.FISCAL_YEAR  ");
            // A line counts as taken only while the advice amount in the bulk detail is greater
            // than the current adjusted amount on the sub-ledger line.
            whereConditions.Append(" and NVL(b.ADVICE_AMOUNT,0)-NVL(GAST.ADJUSTED_AMOUNT,0) > 0 ");
            // A bulk detail row with no matching header also counts as unposted, because NVL turns
            // the missing POST_FLAG into 'N'.
            whereConditions.Append(" and SB.SL_SR_NO = b.SL_SR_NO AND " + DBSyntax.NVL + "(PH.POST_FLAG,'N')='N' )  ");
            // Rows that matched only an ended subledger detail record are dropped. Rows with no
            // detail record at all still pass, because the left join leaves EFFECTIVE_END_DATE
            // null. The GL account must also be flagged for knock-off.
            whereConditions.Append(" and GSA.EFFECTIVE_END_DATE IS NULL AND AC.KNOCKOFF_TAG='Y'");
            whereConditions.Append(" order by SB.SL_TYPE, SL_CODE, WHT.ADVICE_TYPE, WHT.ADVICE_NO,SB.SL_SR_NO");

            // Final Query
            StringBuilder query = new StringBuilder(" select ")
                                .Append(columns)
                                .Append(" from ")
                                .Append(tableJoins)
                                .Append(whereConditions);
            return DB.ExecuteQuery(query.ToString());
        }
        /// <summary>
        /// Saves a bulk knock-off in one transaction. A KnockOffId of 0 creates a new header and
        /// its details. A non-zero id only inserts details under the existing header, which is how
        /// UpdateRecord's deleted details get written again. The method returns the new id as text,
        /// or "0" when the id was already set.
        /// </summary>
        public string SaveBulkKnockOff(BulkKnockOffModel model)
        {

            int MaxKnockOffNumber = 0;

            TransactionHandler _objTransactionHandler = new TransactionHandler();
            // The lambda writes MaxKnockOffNumber from the enclosing scope, so the id is still
            // available after ExecuteTransaction returns.
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {
                if (model.KnockOffId != 0)
                {
                    SaveBulkKnockOffDetail(model.KnockOffId, model, command);
                }
                else
                {
                    // The header must be inserted first, because its id keys every detail row.
                    MaxKnockOffNumber = SaveBulkKnockOffHeader(model, command);
                    SaveBulkKnockOffDetail(MaxKnockOffNumber, model, command);
                }
            };

            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);
            return MaxKnockOffNumber.ToString();

        }
        /// <summary>
        /// Inserts one BULK_KO_HEADER_T row and returns its id. The id is the current maximum plus
        /// one, read on the same command, so an empty table gives 1 and a maximum of 41 gives 42.
        /// Dates must be dd/MM/yyyy text, because ToDateTime(...).Value is read directly.
        /// </summary>
        public int SaveBulkKnockOffHeader(BulkKnockOffModel model, OracleCommand command)
        {
            int MaxKnockOffNumber = 0;
            string Datenow = DBSyntax.GetSysdateSyntax();
            //Get Max Number of KnockOff Header to be inserted
            DataTable GetMaxNumberOfKnockOffHeader = DB.ExecuteQuery("SELECT " + DBSyntax.NVL + "(max(KNOCKOFF_ID),0)+1 FROM BULK_KO_HEADER_T", command);
            MaxKnockOffNumber = Convert.ToInt32(GetMaxNumberOfKnockOffHeader.Rows[0][0].ToString());

            // Parameter names match BULK_KO_HEADER_T column names, and the list is passed to
            // GetInsertQueryFromParam together with the values. Optional values are added only
            // when non-empty, so those columns are simply absent from the insert.
            List<OracleParameter> _objQueryParams = new List<OracleParameter>
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("KNOCKOFF_ID", MaxKnockOffNumber),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("SL_TYPE", model.SubledgerType),
                new OracleParameter("SL_CODE", model.SubledgerAccountCode),
                new OracleParameter("KNOCKOFF_DATE", model.KnockoffDate.ToDateTime("dd/MM/yyyy").Value),

            };
            // FROM_DATE and TO_DATE are stored only as a pair.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                _objQueryParams.Add(new OracleParameter("FROM_DATE", model.FromDate.ToDateTime("dd/MM/yyyy").Value));
                _objQueryParams.Add(new OracleParameter("TO_DATE", model.ToDate.ToDateTime("dd/MM/yyyy").Value));
            }
            // FILTER stores the advice payment type chosen on screen ("A", "P" or "R").
            // GetBulkKnockOffHeader returns it under the same name.
            _objQueryParams.Add(new OracleParameter("FILTER", model.AdvicePaymentType));
            _objQueryParams.Add(new OracleParameter("VOUCHER_TYPE", model.VoucherType));
            if (!string.IsNullOrEmpty(model.BankAccountCode))
                _objQueryParams.Add(new OracleParameter("BANK_ACCOUNT_CODE", model.BankAccountCode));
            if (!string.IsNullOrEmpty(model.InstrumentDate))
                _objQueryParams.Add(new OracleParameter("INSTRUMENT_DATE", model.InstrumentDate.ToDateTime("dd/MM/yyyy").Value));
            // A new header always starts unposted, unlocked, not cancelled and not reversed.
            _objQueryParams.Add(new OracleParameter("POST_FLAG", 'N'));
            _objQueryParams.Add(new OracleParameter("LOCK_FLAG", 'N'));
            _objQueryParams.Add(new OracleParameter("CANCEL_FLAG", 'N'));
            _objQueryParams.Add(new OracleParameter("REVERSE_FLAG", 'N'));
            _objQueryParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            _objQueryParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            if (!string.IsNullOrEmpty(model.VoucherRefNo))
                _objQueryParams.Add(new OracleParameter("VOUCHER_REF_NO", model.VoucherRefNo));
            if (!string.IsNullOrEmpty(model.AdviceGroup))
                _objQueryParams.Add(new OracleParameter("ADVICE_GROUP", model.AdviceGroup));
            if (!string.IsNullOrEmpty(model.HeaderDescription))
                _objQueryParams.Add(new OracleParameter("HEADER_DESCRIPTION", model.HeaderDescription));
            if (!string.IsNullOrEmpty(model.AdviceType))
                _objQueryParams.Add(new OracleParameter("ADVICE_TYPE", model.AdviceType));
            if (!string.IsNullOrEmpty(model.AdviceNumber))
                _objQueryParams.Add(new OracleParameter("ADVICE_NUMBER", model.AdviceNumber));
            if (!string.IsNullOrEmpty(model.BatchNumber))
                _objQueryParams.Add(new OracleParameter("BATCH_NUMBER", model.BatchNumber));


            string query = DB.GetInsertQueryFromParam("BULK_KO_HEADER_T", _objQueryParams.ToArray());
            // Goes through the class's own ExecuteQuery, which turns a unique-key violation into a
            // readable CustomException.
            ExecuteQuery(query.ToString(), _objQueryParams.ToArray(), command);
            return MaxKnockOffNumber;
        }
        /// <summary>
        /// Inserts one BULK_KO_DETAIL_T row for each entry in model.Details under the given
        /// knock-off id, all on the caller's command.
        /// </summary>
        public void SaveBulkKnockOffDetail(int MaxKnockOffNumber, BulkKnockOffModel model, OracleCommand command)
        {

            String Datenow = DBSyntax.GetSysdateSyntax();
            foreach (AdviceDetailModel DetailRows in model.Details)
            {
                // KO_SR_NO numbers the detail rows within one knock-off. Each insert runs on the
                // same command before the next query, so the first row gets 1, the next 2, and so
                // on. Rows added later for an existing knock-off continue after the current
                // maximum.
                StringBuilder SlSrNoStr = new StringBuilder(@"select " + DBSyntax.NVL + "(max(KO_SR_NO),0)+1 from BULK_KO_DETAIL_T where ORG_ID='" + DetailRows.ORG_ID + "'"
                                        + @" and BRANCH_ID='" + DetailRows.BRANCH_ID + "' and KNOCKOFF_ID='" + MaxKnockOffNumber + "' ");
                int KOSlSrNo = Convert.ToInt32(DB.ExecuteQuery(SlSrNoStr.ToString(), command).Rows[0][0].ToString());

                // The amount still open on the advice line is the one to knock off. For example,
                // advice 5000 with 1200 already adjusted gives 3800.
                double KOAmount = DetailRows.ADVICE_AMOUNT - DetailRows.ADJUSTED_AMOUNT;
                // Convert.ToInt32 drops the fractional part of the exchange rate, so the column
                // only ever receives a whole number.
                int conversionrate = Convert.ToInt32(DetailRows.EXCHANGE_RATE);
                StringBuilder query = new StringBuilder(@"INSERT INTO BULK_KO_DETAIL_T (ORG_ID,KNOCKOFF_ID,BRANCH_ID,KO_SR_NO,ADVICE_TYPE,FISCAL_YEAR,ADVICE_NO,SL_SR_NO,COST_CENTER_CODE,");
                query.Append(@"COA_CODE,SL_TYPE,SL_CODE,DEBIT_BASE_CURR,CREDIT_BASE_CURR,CURRENCY_CODE,EXCHANGE_RATE,DEBIT_FOREIGN_CURR,CREDIT_FOREIGN_CURR,DOCUMENT_REFERENCE,KNOCKOFF_AMOUNT,CREATED_BY,");
                query.Append(@"CREATION_DATE,LEDGER_DESCRIPTION,POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,LOB,LOCATION,EMPLOYEE,CHANNEL,AGENT,ROW_DESCRIPTION,ADVICE_AMOUNT,ADJUSTED_AMOUNT,TAX_PAYER_STATUS,TAX_PAYER_TYPE,PAYMENT_MODE,ADVICE_PAYMENT_TYPE) VALUES");
                // Values must stay in the same order as the column list above. Org id, branch id
                // and numeric amounts go in unquoted, and the rest go in as quoted text.
                query.Append(@" (" + DetailRows.ORG_ID + "," + MaxKnockOffNumber.ToString() + "," + DetailRows.BRANCH_ID + "," + KOSlSrNo.ToString() + ",'" + DetailRows.ADVICE_TYPE + "','" + DetailRows.FISCAL_YEAR + "','" + DetailRows.ADVICE_NO + "'," + DetailRows.SL_SR_NO.ToString() + ",'" + DetailRows.COST_CENTER_CODE + "',");
                query.Append(@"'" + DetailRows.COA_CODE + "','" + DetailRows.SL_TYPE + "','" + DetailRows.SL_CODE + "'," + DetailRows.DEBIT_BASE_CURR.ToString() + "," + DetailRows.CREDIT_BASE_CURR.ToString() + ",'" + DetailRows.CURRENCY_CODE + "'," + conversionrate.ToString() + "," + DetailRows.DEBIT_FOREIGN_CURR.ToString() + "," + DetailRows.CREDIT_FOREIGN_CURR.ToString() + ",");
                query.Append(@"'" + DetailRows.DOCUMENT_REFERENCE + "'," + KOAmount.ToString() + ",'" + UserGlobals.GetUserName() + "'," + Datenow + ",'" + DetailRows.LEDGER_DESCRIPTION + "','" + DetailRows.POLICY_YEAR + "','" + DetailRows.POLICY_NO + "','" + DetailRows.ENDORSEMENT_NO + "','" + DetailRows.CLAIM_NO + "',");
                query.Append(@"'" + DetailRows.BU + "','" + DetailRows.LOB + "','" + DetailRows.LOCATION + "','" + DetailRows.EMPLOYEE + "','" + DetailRows.CHANNEL + "','" + DetailRows.AGENT + "','" + DetailRows.COA_DESC + "'," + DetailRows.ADVICE_AMOUNT.ToString() + "," + DetailRows.ADJUSTED_AMOUNT.ToString() + ",'" + DetailRows.TAX_PAYER_STATUS + "','" + DetailRows.TAX_PAYER_TYPE + "','" + DetailRows.PAYMENT_MODE + "','" + DetailRows.ADVICE_PAYMENT_TYPE + "')");
                DB.ExecuteDML(query.ToString(), command);
            }
        }
        /// <summary>
        /// Loads every detail row of one bulk knock-off for display. Agent rows show the agent code
        /// in place of the agent id. The four tax codes are given descriptions from the chart of
        /// accounts, and the payment mode is turned into a readable label. The result is captured
        /// inside the transaction body and returned after it completes.
        /// </summary>
        public DataTable GetKnockOffDetailRecordById(BulkKnockOffModel model)
        {
            DataTable DtDetailRecords = null;
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {
                DataTable SubAgentType = DB.ExecuteQuery(@"SELECT SL_TYPE FROM BULK_KO_HEADER_T WHERE ORG_ID=" + model.OrgId + " AND KNOCKOFF_ID=" + model.KnockOffId.ToString(), command);
                StringBuilder query = new StringBuilder(@"SELECT BKDT.ADVICE_TYPE,BKDT.FISCAL_YEAR,BKDT.ADVICE_NO,BKDT.SL_SR_NO,BKDT.COST_CENTER_CODE,BKDT.COA_CODE,BKDT.SL_TYPE,CASE WHEN BKDT.SL_TYPE='AGT'");
                query.Append(@" THEN (SELECT AGT.AGENT_CODE FROM AM_AGENT_T AGT WHERE BKDT.ORG_ID=AGT.ORG_ID AND BKDT.SL_CODE=AGT.AGENT_ID ) ELSE BKDT.SL_CODE END SL_CODE,");
                query.Append(@"BKDT.DEBIT_BASE_CURR,BKDT.CREDIT_BASE_CURR,BKDT.CURRENCY_CODE,BKDT.EXCHANGE_RATE,BKDT.KO_SR_NO,BKDT.DEBIT_FOREIGN_CURR,BKDT.CREDIT_FOREIGN_CURR,BKDT.DOCUMENT_REFERENCE,BKDT.KNOCKOFF_AMOUNT");
                query.Append(@",BKDT.CREATED_BY,BKDT.CREATION_DATE,BKDT.LEDGER_DESCRIPTION,BKDT.POLICY_YEAR,BKDT.POLICY_NO,BKDT.ENDORSEMENT_NO,BKDT.CLAIM_NO,BKDT.BU,BKDT.LOB,BKDT.LOCATION,BKDT.PARTIAL_AMOUNT,BKDT.KNOCK_OFF_AMOUNT,");
                query.Append(@"BKDT.EMPLOYEE,BKDT.CHANNEL,BKDT.AGENT,BKDT.ROW_DESCRIPTION,BKDT.ADVICE_AMOUNT,BKDT.ADJUSTED_AMOUNT,BKDT.TAX_PAYER_STATUS,BKDT.TAX_PAYER_TYPE,BKDT.TAX_CODE1,BKDT.TAX_VALUE1,ADCT.CHANNEL_SHORT_CODE CHANNEL_CODE,");
                // AGENT_CODE is 'NIL' for rows that are not agents, so the column always has a
                // value.
                query.Append(@"CASE WHEN BKDT.SL_TYPE='AGT' THEN (SELECT AGENT_CODE FROM AM_AGENT_T WHERE BKDT.ORG_ID=ORG_ID AND BKDT.SL_CODE=AGENT_ID) ELSE 'NIL' END AS AGENT_CODE,");
                query.Append(@"BKDT.TAX_CODE2,BKDT.TAX_VALUE2,BKDT.TAX_CODE3,BKDT.TAX_VALUE3,BKDT.TAX_CODE4,BKDT.TAX_VALUE4,BKDT.ERROR_MSG,COA_1.COA_DESC TAX_DESC1,COA_2.COA_DESC TAX_DESC2,COA_3.COA_DESC TAX_DESC3,COA_4.COA_DESC TAX_DESC4,");
                // 'O' and 'Ch' become 'Online' and 'Cheque'. Any other mode gives null.
                query.Append(@" CASE BKDT.PAYMENT_MODE WHEN 'O' THEN 'Online' WHEN 'Ch' THEN 'Cheque' END PAYMENT_MODE,ADVICE_PAYMENT_TYPE,GSA.CNIC,GSA.NTN,BKDT.INSTRUMENT_NUMBER FROM BULK_KO_DETAIL_T BKDT");
                // Each of the four tax codes gets its own alias of CHART_OF_ACCOUNT_GL_T, so the
                // four descriptions can be returned side by side.
                query.Append(@" LEFT OUTER JOIN CHART_OF_ACCOUNT_GL_T COA_1 ON BKDT.TAX_CODE1=COA_1.COA_CODE AND BKDT.ORG_ID=COA_1.ORG_ID LEFT OUTER JOIN CHART_OF_ACCOUNT_GL_T COA_2 ON BKDT.TAX_CODE2=COA_2.COA_CODE AND BKDT.ORG_ID=COA_2.ORG_ID");
                query.Append(@" LEFT OUTER JOIN CHART_OF_ACCOUNT_GL_T COA_3 ON BKDT.TAX_CODE3=COA_3.COA_CODE AND BKDT.ORG_ID=COA_3.ORG_ID LEFT OUTER JOIN CHART_OF_ACCOUNT_GL_T COA_4 ON BKDT.TAX_CODE4=COA_4.COA_CODE AND BKDT.ORG_ID=COA_4.ORG_ID");
                query.Append(@" LEFT OUTER JOIN GL_SUBLEDGER_ACC_DETAIL_T GSA ON GSA.ORG_ID=BKDT.ORG_ID AND GSA.SL_TYPE=BKDT.SL_TYPE AND GSA.SL_CODE=BKDT.SL_CODE");
                query.Append(@" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON BKDT.ORG_ID=ADCT.ORG_ID AND BKDT.CHANNEL=ADCT.CHANNEL_ID WHERE BKDT.ORG_ID=" + model.OrgId + " AND KNOCKOFF_ID=" + model.KnockOffId.ToString());
                query.Append(@" ORDER BY BKDT.SL_TYPE,BKDT.SL_CODE,BKDT.COA_CODE");

                DtDetailRecords = DB.ExecuteQuery(query.ToString(), command);

            };
            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);

            return DtDetailRecords;
        }
        /// <summary>
        /// Runs a parameterised DML statement on the caller's command. Every failure is logged
        /// first. Oracle's unique-constraint error is turned into "Record Already Exists", and any
        /// other exception is rethrown unchanged.
        /// </summary>
        public void ExecuteQuery(string query, OracleParameter[] query_params, OracleCommand command)
        {
            try
            {
                DB.ExecuteDML(query.ToString(), query_params, command);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                if (ex.Message.Contains("ORA-00001"))
                {
                    throw new CustomException("Record Already Exists");
                }
                else
                {
                    // A bare throw keeps the original exception and its stack trace.
                    throw;
                }
            }
        }
        /// <summary>
        /// Returns id, voucher type, status flags and subledger type for every bulk knock-off
        /// header of the org, run on the caller's command.
        /// </summary>
        public DataTable GetInquiryLookup(CommonParamsDataModel model, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(@"SELECT KNOCKOFF_ID,VOUCHER_TYPE,POST_FLAG,LOCK_FLAG,CANCEL_FLAG,REVERSE_FLAG,SL_TYPE FROM BULK_KO_HEADER_T BKHT");
            query.Append(@" WHERE ORG_ID=" + model.OrgId);
            DataTable result = DB.ExecuteQuery(query.ToString(), command);
            return result;
        }
        /// <summary>
        /// Lists bulk knock-off headers for one org and branch with their totals. The derived table
        /// DTLQRY sums detail rows by knock-off and advice payment type. Recoverable ('R') rows
        /// contribute KNOCKOFF_AMOUNT, all other rows contribute KNOCK_OFF_AMOUNT, and the four tax
        /// values are added up in each group. Because the grouping includes the payment type, a
        /// knock-off with both kinds yields two DTLQRY rows, which the outer SUMs fold together.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            //Related table Joins
            StringBuilder tableJoins = new StringBuilder(@"BULK_KO_HEADER_T R LEFT JOIN (SELECT BKDT.KNOCKOFF_ID,BKDT.ORG_ID,NVL(SUM(TAX_VALUE1) ,0)+NVL(SUM(TAX_VALUE2) ,0)+NVL(SUM(TAX_VALUE3),0)+NVL(SUM(TAX_VALUE4),0)AS TOTAL_TAXES,");
            tableJoins.Append(@"CASE WHEN GADT.ADVICE_PAYMENT_TYPE='R' THEN NVL(SUM(KNOCKOFF_AMOUNT),0) END AS RECOVERABLE_AMOUNT,CASE WHEN GADT.ADVICE_PAYMENT_TYPE!='R'");
            tableJoins.Append(@" THEN NVL(SUM(KNOCK_OFF_AMOUNT),0) END AS PAYABLE_AMOUNT FROM BULK_KO_DETAIL_T BKDT INNER JOIN GL_ADVICE_TYPE_T GADT ON BKDT.ORG_ID=GADT.ORG_ID");
            tableJoins.Append(@" AND BKDT.ADVICE_TYPE=GADT.ADVICE_TYPE GROUP BY BKDT.KNOCKOFF_ID,BKDT.ORG_ID,GADT.ADVICE_PAYMENT_TYPE) DTLQRY ON R.ORG_ID=DTLQRY.ORG_ID AND R.KNOCKOFF_ID=DTLQRY.KNOCKOFF_ID");


            //Selected Column
            StringBuilder columns = new StringBuilder("R.ORG_ID,R.BRANCH_ID,R.KNOCKOFF_ID,R.VOUCHER_TYPE,to_char(R.KNOCKOFF_DATE,'" + DateFormats.DD_MM_YYYY + "') KNOCKOFF_DATE,to_char(R.KNOCKOFF_DATE,'yyyy/mm/dd') KNOCKOFF_DATE_DISPLAY,R.POST_FLAG,R.LOCK_FLAG, R.SL_TYPE, R.SL_CODE, R.VOUCHER_TYPE," + DBSyntax.NVL + "(R.REVERSE_FLAG,'N') REVERSE_TAG," + DBSyntax.NVL + "(R.VERIFIED_FLAG,'N') VERIFIED_FLAG," + DBSyntax.NVL + "(R.CANCEL_FLAG,'N') CANCEL_FLAG,R.CREATED_BY,R.VERIFIED_BY");
            // DEBIT_AMOUNT is the total payable. CREDIT_AMOUNT is the total recoverable plus all
            // taxes. For example, an 'R' group of 300 with 10 tax and a 'P' group of 1000 with 40
            // tax give debit 1000 and credit 350.
            columns.Append(@",R.HEADER_DESCRIPTION, NVL(SUM(DTLQRY.PAYABLE_AMOUNT),0) DEBIT_AMOUNT,NVL(SUM(DTLQRY.RECOVERABLE_AMOUNT),0)+NVL(SUM(DTLQRY.TOTAL_TAXES),0) AS CREDIT_AMOUNT,R.REVERSE_FLAG");

            //Where Conditions
            StringBuilder whereConditions = new StringBuilder(" where R.ORG_ID='" + model.OrgId + "' and R.BRANCH_ID='" + model.BranchId + "' ");

            if (model.IsVoucherDateSelected == true)
            {
                whereConditions.Append(" AND trim(R.KNOCKOFF_DATE)  between  TO_DATE('" + model.FromDate + "', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('" + model.ToDate + "', '" + DateFormats.DD_MM_YYYY + "')  ");
            }
            if (model.IsAdviceNoSelected == true)
            {
                // Most of the filters below work through a KNOCKOFF_ID IN (...) subquery over the
                // detail rows. A header is kept when at least one of its details matches.
                whereConditions.Append(" AND R.KNOCKOFF_ID IN (SELECT PH.KNOCKOFF_ID FROM BULK_KO_DETAIL_T b LEFT join BULK_KO_HEADER_T PH on (PH.ORG_ID = b.ORG_ID and PH.BRANCH_ID=b.BRANCH_ID and b.KNOCKOFF_ID=PH.KNOCKOFF_ID) WHERE ADVICE_NO='" + model.AdviceNo + "')");
            }
            if (model.IsSlAccountCodeSelected == true)
            {
                // Filters on the subledger account code held on the header.
                whereConditions.Append(" AND R.SL_CODE ='" + model.SubledgerAccountCode + "'");
            }
            if (model.IsSubledgerNameSelected == true)
            {
                // As in the other lookup, the subledger name value is compared with SL_TYPE.
                whereConditions.Append(" AND R.SL_TYPE ='" + model.SubledgerAccountName + "'");
            }
            if (model.IsAdviceGroupSelected == true)
            {
                whereConditions.Append(" AND R.KNOCKOFF_ID IN (SELECT PH.KNOCKOFF_ID FROM BULK_KO_DETAIL_T b LEFT join BULK_KO_HEADER_T PH on (PH.ORG_ID = b.ORG_ID and PH.BRANCH_ID=b.BRANCH_ID and b.KNOCKOFF_ID=PH.KNOCKOFF_ID) WHERE b.ADVICE_TYPE IN (SELECT ADVICE_TYPE FROM GL_ADVICE_TYPE_T WHERE ADVICE_GROUP='" + model.AdviceGroup + "'))");
            }
            if (model.IsAdviceTypeSelected == true)
            {
                // "A" means every advice nature, so no condition is added even when the flag is
                // set.
                if (model.AdviceNature != "A")
                {
                    whereConditions.Append(" AND R.KNOCKOFF_ID IN (SELECT PH.KNOCKOFF_ID FROM BULK_KO_DETAIL_T b LEFT join BULK_KO_HEADER_T PH on (PH.ORG_ID = b.ORG_ID and PH.BRANCH_ID=b.BRANCH_ID and b.KNOCKOFF_ID=PH.KNOCKOFF_ID)");
                    whereConditions.Append(" Inner join gl_advice_type_t  AT on AT.ORG_ID = b.ORG_ID AND b.ADVICE_TYPE=AT.ADVICE_TYPE and at.org_id=b.org_id WHERE AT.ADVICE_PAYMENT_TYPE='" + model.AdviceNature + "')");
                }
            }
            if (model.IsCnicCodeSelected == true)
            {
                // CNIC and NTN are held on the subledger detail record. The match uses each detail
                // row's own subledger type and code.
                whereConditions.Append(" AND R.KNOCKOFF_ID IN (SELECT PH.KNOCKOFF_ID FROM BULK_KO_DETAIL_T b LEFT join BULK_KO_HEADER_T PH on (PH.ORG_ID = b.ORG_ID and PH.BRANCH_ID=b.BRANCH_ID and b.KNOCKOFF_ID=PH.KNOCKOFF_ID) INNER JOIN GL_SUBLEDGER_ACC_DETAIL_T GST ON B.ORG_ID=GST.ORG_ID AND B.SL_TYPE=GST.SL_TYPE");
                whereConditions.Append(" AND B.SL_CODE=GST.SL_CODE WHERE GST.CNIC='" + model.CNIC + "')");
            }
            if (model.IsNtnCodeSelected == true)
            {
                whereConditions.Append(" AND R.KNOCKOFF_ID IN (SELECT PH.KNOCKOFF_ID FROM BULK_KO_DETAIL_T b LEFT join BULK_KO_HEADER_T PH on (PH.ORG_ID = b.ORG_ID and PH.BRANCH_ID=b.BRANCH_ID and b.KNOCKOFF_ID=PH.KNOCKOFF_ID) INNER JOIN GL_SUBLEDGER_ACC_DETAIL_T GST ON B.ORG_ID=GST.ORG_ID AND B.SL_TYPE=GST.SL_TYPE");
                whereConditions.Append(" AND B.SL_CODE=GST.SL_CODE WHERE GST.NTN='" + model.NTN + "')");
            }
            if (model.IsActualAdviceTypeSelected == true)
            {
                whereConditions.Append(" AND R.KNOCKOFF_ID IN (SELECT PH.KNOCKOFF_ID FROM BULK_KO_DETAIL_T b LEFT join BULK_KO_HEADER_T PH on (PH.ORG_ID = b.ORG_ID and PH.BRANCH_ID=b.BRANCH_ID and b.KNOCKOFF_ID=PH.KNOCKOFF_ID)");
                whereConditions.Append(" WHERE b.ADVICE_TYPE='" + model.AdviceType + "')");
            }
            if (model.IsVoucherReferenceNumberSelected == true)
            {
                // The voucher reference is matched against the advice header of each detail row,
                // not against the knock-off itself.
                whereConditions.Append(" AND R.KNOCKOFF_ID IN (SELECT PH.KNOCKOFF_ID FROM BULK_KO_DETAIL_T b LEFT join BULK_KO_HEADER_T PH on (PH.ORG_ID = b.ORG_ID and PH.BRANCH_ID=b.BRANCH_ID and b.KNOCKOFF_ID=PH.KNOCKOFF_ID) INNER JOIN GL_ADVICE_HEADER_T GST ON B.ORG_ID=GST.ORG_ID AND B.ADVICE_TYPE=GST.ADVICE_TYPE AND B.ADVICE_NO=GST.ADVICE_NO AND B.FISCAL_YEAR=GST.FISCAL_YEAR WHERE gst.VOUCHER_REF_NO='" + model.VoucherRefNo + "')");
            }
            if (model.IsBatchNumberSelected == true)
            {
                // The batch number is compared with the header's BATCH_NUMBER exactly as given,
                // with no prefix added.
                whereConditions.Append(" AND R.BATCH_NUMBER ='" + model.BatchNumber + "'");
            }
            // Every selected header column must be listed here, because the select list uses SUM.
            whereConditions.Append(" GROUP BY  R.ORG_ID, R.BRANCH_ID, R.KNOCKOFF_ID, R.VOUCHER_TYPE, KNOCKOFF_DATE, R.POST_FLAG, R.LOCK_FLAG, R.BANK_CODE, R.MULTI_BANK, R.SL_TYPE, R.SL_CODE, R.VOUCHER_TYPE, r.REVERSE_FLAG, r.VERIFIED_FLAG, r.CANCEL_FLAG,R.CREATED_BY,R.VERIFIED_BY,r.HEADER_DESCRIPTION");
            //Sorting Criteria
            whereConditions.Append(" ORDER BY R.KNOCKOFF_ID DESC ");
            // Final Query
            StringBuilder query = new StringBuilder("select ")
                                .Append(columns)
                                .Append(" from ")
                                .Append(tableJoins)
                                .Append(" ")
                                .Append(whereConditions);
            return DB.ExecuteQuery(query.ToString());
        }
        /// <summary>
        /// Rewrites the editable header fields of an existing knock-off and deletes all of its
        /// detail rows in one transaction. The details stay empty until SaveBulkKnockOff is called
        /// with the same non-zero KnockOffId and inserts them again.
        /// </summary>
        public void UpdateRecord(BulkKnockOffModel model)
        {
            string DateNow = DBSyntax.GetSysdateSyntax();
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {
                StringBuilder query = new StringBuilder(@"UPDATE BULK_KO_HEADER_T SET SL_TYPE='" + model.SubledgerType + "',");
                // The stored dates are changed only when both From and To are given.
                if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
                {
                    query.Append(@"FROM_DATE=to_date('" + model.FromDate + "','dd/mm/yyyy hh:mi:ss'),TO_DATE=to_date('" + model.ToDate + "','dd/mm/yyyy hh:mi:ss'),");
                }
                // The dates are parsed with 'dd/mm/yyyy hh:mi:ss'. Oracle's to_date accepts a
                // plain dd/mm/yyyy string for this mask and leaves the time at midnight.
                query.Append(@"VOUCHER_TYPE='" + model.VoucherType + "',ADVICE_GROUP='" + model.AdviceGroup + "',KNOCKOFF_DATE=to_date('" + model.KnockoffDate + "','dd/mm/yyyy hh:mi:ss'),BATCH_NUMBER='" + model.BatchNumber + "',");
                query.Append(@"FILTER='" + model.AdvicePaymentType + "',BANK_ACCOUNT_CODE='" + model.BankAccountCode + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "',LAST_UPDATE_DATE=" + DateNow);
                query.Append(@" WHERE KNOCKOFF_ID=" + model.KnockOffId.ToString() + " AND ORG_ID=" + model.OrgId + "");
                DB.ExecuteDML(query.ToString(), command);

                // The delete runs after the header update on the same command.
                StringBuilder query1 = new StringBuilder(@"DELETE FROM BULK_KO_DETAIL_T WHERE ORG_ID=" + model.OrgId + " AND KNOCKOFF_ID=" + model.KnockOffId.ToString());
                DB.ExecuteDML(query1.ToString(), command);
            };
            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);
        }
        /// <summary>
        /// Reads the saved header fields of one knock-off to fill the edit screen.
        /// </summary>
        public DataTable GetBulkKnockOffHeader(BulkKnockOffModel model)
        {
            StringBuilder query = new StringBuilder(@"SELECT SL_TYPE,SL_CODE,KNOCKOFF_DATE,FROM_DATE,TO_DATE,FILTER,VOUCHER_TYPE,BANK_ACCOUNT_CODE,HEADER_DESCRIPTION,VOUCHER_REF_NO,");
            query.Append(@" POST_FLAG,LOCK_FLAG,CANCEL_FLAG,REVERSE_FLAG,ADVICE_GROUP,BANK_ACCOUNT_CODE,INSTRUMENT_DATE,BATCH_NUMBER FROM BULK_KO_HEADER_T WHERE ORG_ID=" + model.OrgId + " AND KNOCKOFF_ID=" + model.KnockOffId.ToString());
            DataTable result = DB.ExecuteQuery(query.ToString());
            return result;
        }
        /// <summary>
        /// Summarises one knock-off for each subledger account and payment mode: the recoverable
        /// total, the payable total and the four tax totals. For agents, SL_CODE is swapped for the
        /// agent code, the same way as elsewhere.
        /// </summary>
        public DataTable GetKnockOffSummary(BulkKnockOffModel model)
        {

            StringBuilder query = new StringBuilder(@"SELECT DISTINCT SL_TYPE,CASE WHEN SL_TYPE='AGT' THEN (SELECT AGT.AGENT_CODE FROM AM_AGENT_T AGT WHERE ORG_ID=AGT.ORG_ID AND SL_CODE=AGT.AGENT_ID) ELSE SL_CODE END SL_CODE,LEDGER_DESCRIPTION,NVL(SUM(RECOVERABLE_AMOUNT),0) RECOVERABLE_AMOUNT,NVL(SUM(PAYABLE_AMOUNT),0) PAYABLE_AMOUNT,NVL(SUM(TAX_VALUE1),0) TAX_VALUE1");
            query.Append(@",NVL(SUM(TAX_VALUE2),0) TAX_VALUE2,NVL(SUM(TAX_VALUE3),0) TAX_VALUE3,NVL(SUM(TAX_VALUE4),0) TAX_VALUE4,PAYMENT_MODE FROM (");
            // The inner query groups by account, payment mode, advice payment type and tax codes.
            // Recoverable and payable amounts therefore land in separate inner rows, which the
            // outer GROUP BY then adds up.
            query.Append(@"SELECT SL_TYPE,SL_CODE,LEDGER_DESCRIPTION,TAX_CODE1,SUM(TAX_VALUE1) TAX_VALUE1,TAX_CODE2,SUM(TAX_VALUE2) TAX_VALUE2,TAX_CODE3,SUM(TAX_VALUE3)");
            query.Append(@"TAX_VALUE3,TAX_CODE4,SUM(TAX_VALUE4) TAX_VALUE4,CASE WHEN GADT.ADVICE_PAYMENT_TYPE='R' THEN SUM(KNOCKOFF_AMOUNT) END AS RECOVERABLE_AMOUNT,CASE WHEN GADT.ADVICE_PAYMENT_TYPE!='R' THEN SUM(KNOCK_OFF_AMOUNT) END AS PAYABLE_AMOUNT");
            query.Append(@" ,CASE WHEN BKDT.PAYMENT_MODE='Ch' THEN 'Cheque' WHEN BKDT.PAYMENT_MODE='O' THEN 'Online' END AS PAYMENT_MODE");
            query.Append(@" FROM BULK_KO_DETAIL_T BKDT INNER JOIN GL_ADVICE_TYPE_T GADT ON BKDT.ORG_ID=GADT.ORG_ID AND BKDT.ADVICE_TYPE=GADT.ADVICE_TYPE WHERE BKDT.KNOCKOFF_ID=" + model.KnockOffId.ToString() + " AND BKDT.ORG_ID=" + model.OrgId + " GROUP BY BKDT.SL_TYPE, BKDT.SL_CODE, BKDT.PAYMENT_MODE, BKDT.LEDGER_DESCRIPTION, GADT.ADVICE_PAYMENT_TYPE,");
            query.Append(@"TAX_CODE1,TAX_CODE2,TAX_CODE3,TAX_CODE4 ORDER BY SL_TYPE, SL_CODE ) GROUP BY  SL_TYPE,SL_CODE,LEDGER_DESCRIPTION,PAYMENT_MODE");
            query.Append(@" ORDER BY SL_TYPE,SL_CODE");

            DataTable result = DB.ExecuteQuery(query.ToString());
            return result;
        }

        /// <summary>
        /// Lists advice types and voucher reference numbers of active advices whose type allows
        /// knock-off. The list is limited to 'P' or 'R' when one of those is chosen, and any other
        /// value leaves it unfiltered.
        /// </summary>
        public DataTable GetVoucherRefNoByAdvType(BulkKnockOffModel model)
        {
            StringBuilder query = new StringBuilder(@"SELECT GADHT.ADVICE_TYPE,GADHT.VOUCHER_REF_NO,GAT.ADVICE_PAYMENT_TYPE FROM GL_ADVICE_HEADER_T GADHT");
            query.Append(@" INNER JOIN gl_advice_type_t GAT ON GADHT.ORG_ID=GAT.ORG_ID AND GADHT.ADVICE_TYPE=GAT.ADVICE_TYPE");
            query.Append(@" WHERE GAT.KNOCKOFF_TAG='Y'");
            if (!string.IsNullOrEmpty(model.AdvicePaymentType) && model.AdvicePaymentType == "P")
            {
                query.Append(@" AND ADVICE_PAYMENT_TYPE='P'");
            }
            else if (!string.IsNullOrEmpty(model.AdvicePaymentType) && model.AdvicePaymentType == "R")
            {
                query.Append(@" AND ADVICE_PAYMENT_TYPE='R'");
            }
            query.Append(@" AND GADHT.ADVICE_STATUS='A' AND GAT.ORG_ID=" + model.OrgId);
            DataTable result = DB.ExecuteQuery(query.ToString());
            return result;
        }


        /// <summary>
        /// Returns true only when no detail row of the knock-off carries an ERROR_MSG. Any row with
        /// a message makes it false.
        /// </summary>
        public bool PreLockCheck(BulkKnockOffModel model)
        {
            bool CheckResponse = false;
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {
                DataTable result = DB.ExecuteQuery(@"SELECT * FROM BULK_KO_DETAIL_T WHERE ERROR_MSG IS NOT NULL AND ORG_ID=" + model.OrgId + " AND KNOCKOFF_ID=" + model.KnockOffId.ToString(), command);
                if (result.Rows.Count > 0)
                {
                    CheckResponse = false; //Check Failure
                }
                else if (result.Rows.Count == 0)
                {
                    CheckResponse = true; // No issue found
                }
            };

            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);

            return CheckResponse;
        }
        /// <summary>
        /// Sets one status column on a bulk knock-off header, together with who set it and when.
        /// RecordType must be "LOCK_FLAG" or "POST_FLAG", because any other value leaves the by and
        /// date column names empty in the statement. The new flag value comes from model.DocType.
        /// </summary>
        public bool UpdateFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;

            string RecordBy = null;
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordBy = "LOCKED_BY";
                    RecordDate = "LOCKED_DATE";
                    break;
                case "POST_FLAG":
                    RecordBy = "POSTED_BY";
                    RecordDate = "POSTED_DATE";
                    break;
            }
            bool issave = false;
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {

                StringBuilder Query = new StringBuilder("UPDATE BULK_KO_HEADER_T SET ").Append(model.RecordType).Append("='").Append(model.DocType)
                    .Append("',").Append(RecordBy).Append("='").Append(UserGlobals.GetUserName()).Append("',").Append(RecordDate).Append("=")
                    .Append(DBSyntax.GetSysdateSyntax()).Append(" WHERE ORG_ID=").Append(model.OrgId).Append("");
                // TerminationId carries the knock-off id for this update.
                Query.Append(" AND KNOCKOFF_ID=").Append(model.TerminationId);

                DB.ExecuteDML(Query.ToString(), command);
            };

            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);
            // Returns true whenever ExecuteTransaction returns without throwing.
            issave = true;
            return issave;
        }
        /// <summary>
        /// Cancels a knock-off in one transaction. All its detail rows are deleted, then the header
        /// is marked with CANCEL_FLAG 'Y', the user and sysdate. The header row itself is kept.
        /// </summary>
        public void CancelKnockOff(BulkKnockOffModel model)
        {
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {
                StringBuilder delquery = new StringBuilder(@"DELETE FROM BULK_KO_DETAIL_T WHERE ORG_ID=" + model.OrgId + " AND KNOCKOFF_ID=" + model.KnockOffId.ToString());
                DB.ExecuteDML(delquery.ToString(), command);

                StringBuilder query = new StringBuilder(@"UPDATE BULK_KO_HEADER_T SET CANCEL_FLAG='Y',CANCEL_BY='" + UserGlobals.GetUserName() + "',CANCEL_DATE=sysdate");
                query.Append(@" WHERE KNOCKOFF_ID='" + model.KnockOffId.ToString() + "' AND ORG_ID=" + model.OrgId + "");
                DB.ExecuteDML(query.ToString(), command);
            };
            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);
        }
        /// <summary>
        /// Marks a header as verified and records the current user and the database time.
        /// </summary>
        public void VerifyRecord(BulkKnockOffModel record)
        {
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {
                string Query = "update BULK_KO_HEADER_T SET ";
                Query += "VERIFIED_FLAG= 'Y', ";

                Query += "VERIFIED_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
                Query += "VERIFIED_BY='" + UserGlobals.GetUserName() + "'  ";
                Query += "where ORG_ID=" + record.OrgId + "  ";
                Query += "and BRANCH_ID=" + record.BranchId + "  ";
                Query += "AND KNOCKOFF_ID='" + record.KnockOffId + "'  ";



                DB.ExecuteDML(Query, command);


            };

            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);


        }
        /// <summary>
        /// Clears the lock flag. LOCKED_BY and LOCKED_DATE are overwritten with the user who
        /// unlocked and the time of the unlock.
        /// </summary>
        public void UnlockRecord(BulkKnockOffModel record)
        {
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {

                string Query = "update BULK_KO_HEADER_T SET ";
                Query += "LOCK_FLAG= 'N', ";
                Query += "LOCKED_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
                Query += "LOCKED_BY='" + UserGlobals.GetUserName() + "'  ";
                Query += "where ORG_ID=" + record.OrgId + "  ";
                Query += "and BRANCH_ID=" + record.BranchId + "  ";
                Query += "AND KNOCKOFF_ID='" + record.KnockOffId + "'  ";

                DB.ExecuteDML(Query, command);


            };

            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);


        }
        /// <summary>
        /// Clears the verified flag. VERIFIED_BY and VERIFIED_DATE are overwritten with the user
        /// who undid it and the time.
        /// </summary>
        public void UnVerifyRecord(BulkKnockOffModel record)
        {
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {

                string Query = "update BULK_KO_HEADER_T SET ";
                Query += "VERIFIED_FLAG= 'N', ";

                Query += "VERIFIED_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
                Query += "VERIFIED_BY='" + UserGlobals.GetUserName() + "'  ";
                Query += "where ORG_ID=" + record.OrgId + "  ";
                Query += "and BRANCH_ID=" + record.BranchId + "  ";
                Query += "AND KNOCKOFF_ID='" + record.KnockOffId + "'  ";

                DB.ExecuteDML(Query, command);


            };

            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);
        }

        /// <summary>
        /// Builds and saves GL vouchers for a bulk knock-off, one for each distinct subledger
        /// account group in record. record must be the detail-with-header table loaded by
        /// PostRecord, since columns are read both by position and by name. Each voucher gets one
        /// line per detail row, one credit line per non-empty tax code, and a bank credit for any
        /// remaining payable amount. Each detail row is stamped with the voucher's reference
        /// number. The method returns a new, empty VoucherHeaderModel, not the vouchers it created.
        /// </summary>
        public VoucherHeaderModel CreateKnockOffVoucher(DataTable record, OracleCommand command)
        {
            // In PostRecord's select list, position 21 is ORG_ID and position 20 is BRANCH_ID. The
            // freeze-period date is worked out from today's database date without the time part.
            string BackDateUpto = AdviceHeaderUtility.GetFreezedPeriodDate(Convert.ToInt32(record.Rows[0][21].ToString()), Convert.ToInt32(record.Rows[0][20].ToString()), DBSyntax.GetSysdate(command).Split(' ')[0], command);
            string isCurrentDateAllowed = CacheManager.GetReserveWord("KNOCKOFF_VOUCHER_ON_CURRENT_DATE");
            string knockoffDate;
            // Voucher type, bank account and instrument date are read from the first row only, and
            // are then used for every voucher built below.
            string vouchertype = record.Rows[0]["VOUCHER_TYPE"].ToString();
            string bankaccountcode = record.Rows[0]["BANK_ACCOUNT_CODE"].ToString();
            string instrumentDate = record.Rows[0]["INSTRUMENT_DATE"].ToString();
            // The reserve word KNOCKOFF_VOUCHER_ON_CURRENT_DATE decides the voucher date. "Y" uses
            // the freeze-period date worked out above. Any other value uses the knock-off date,
            // which is position 23 of the select list and is formatted as DD_MM_YYYY.
            if (isCurrentDateAllowed == "Y")
            {
                knockoffDate = BackDateUpto;
            }
            else
            {
                knockoffDate = record.Rows[0][23].ToString();
            }

            // The chosen date must fall in a period open for financials, or
            // CheckForPeriodOpenFinancials stops the whole posting. The period's fiscal year is
            // also stamped on every voucher.
            PeriodSetupDataModel _validatePeriod = AdviceHeaderUtility.GetPeriodInfo(Convert.ToInt32(record.Rows[0][21].ToString()), Convert.ToInt32(record.Rows[0][20].ToString()), knockoffDate, command);
            PeriodSetupService.CheckForPeriodOpenFinancials(_validatePeriod);
            // Distinct on an anonymous type compares all of its properties by value. A group is
            // therefore one combination of subledger code and type, org, branch, creator,
            // verifier, knock-off id, bank account and instrument number.
            var groupedRows = record.AsEnumerable()
                            .Select(row => new
                            {
                                sl_code = row.Field<string>("SL_CODE"),
                                sl_type = row.Field<string>("SL_TYPE"),
                                org_id = row.Field<decimal>("ORG_ID"),
                                branch_id = row.Field<decimal>("BRANCH_ID"),
                                verified_by = row.Field<string>("VERIFIED_BY"),
                                created_by = row.Field<string>("CREATED_BY"),
                                knockoff_id = row.Field<decimal>("KNOCKOFF_ID"),
                                bank_account_code = row.Field<string>("BANK_ACCOUNT_CODE"),
                                instrument_no = row.Field<string>("INSTRUMENT_NUMBER")
                            })
                            .Distinct();

            if (groupedRows.Any())
            {
                foreach (var row in groupedRows)
                {
                    // Every voucher is created as type "MPVO", with status "A" and the manual tag
                    // set.
                    VoucherHeaderModel VoucherHeader = new VoucherHeaderModel()
                    {
                        ORG_ID = Convert.ToInt32(row.org_id),
                        BRANCH_ID = Convert.ToInt32(row.branch_id),
                        VOUCHER_TYPE = "MPVO",
                        FISCAL_YEAR = _validatePeriod.FISCAL_YEAR
                    };
                    VoucherHeader.VERIFIED_BY = row.verified_by;
                    VoucherHeader.CREATED_BY = row.created_by;
                    VoucherHeader.VOUCHER_DATE = knockoffDate;
                    VoucherHeader.VOUCHER_DESCRIPTION = "Paid to " + row.sl_code + " via Bulk KnockOff Payment no. " +
                        row.knockoff_id + " On " + knockoffDate;
                    VoucherHeader.VOUCHER_STATUS = "A";
                    VoucherHeader.MANUAL_TAG = "Y";
                    // "BKO-" plus the knock-off id links the voucher back to this bulk knock-off.
                    VoucherHeader.DOC_REF_NO = "BKO-" + row.knockoff_id;
                    // The number and reference are taken before the lines are built, because the
                    // reference is written onto each detail row inside the loop below.
                    VoucherHeader.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(VoucherHeader, command);
                    VoucherHeader.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(VoucherHeader, VoucherHeaderUtility.RefNoKey, command);

                    
                    // Picks every detail row of this group's subledger code and type. The matching
                    // uses only these two fields, not the other fields of the group key.
                    var SelectedRows = record.AsEnumerable().Where(DetailRows =>
                       DetailRows.Field<string>("SL_CODE") == row.sl_code &&
                       DetailRows.Field<string>("SL_TYPE") == row.sl_type);
                    // The distinct payment modes of the group's rows. Only the first one decides
                    // whether the bank line below is a cheque.
                    var paymentmodes = SelectedRows
                        .Select(item => item.Field<string>("PAYMENT_MODE"))
                        .Distinct();
                    List<VoucherDetailModel> details = new List<VoucherDetailModel>();
                    // These totals track foreign-currency amounts. Their difference is the amount
                    // the bank has to pay.
                    double DrTotalAmount = 0;
                    double CrTotalAmount = 0;
                    foreach (DataRow dr in SelectedRows)
                    {
                        VoucherDetailModel VoucherDetails = new VoucherDetailModel();
                        VoucherDetails.COA_CODE = dr["COA_CODE"].ToString();
                        VoucherDetails.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                        VoucherDetails.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                        VoucherDetails.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                        // A recoverable ('R') row is a credit of KNOCKOFF_AMOUNT. A payable ('P')
                        // row is a debit of KNOCK_OFF_AMOUNT. A row with any other type gets
                        // neither amount set.
                        if (dr["ADVICE_PAYMENT_TYPE"].ToString() == "R")
                            VoucherDetails.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["KNOCKOFF_AMOUNT"].ToString());
                        if (dr["ADVICE_PAYMENT_TYPE"].ToString() == "R")
                            VoucherDetails.CREDIT_BASE_CURR = Convert.ToDouble(dr["KNOCKOFF_AMOUNT"].ToString());
                        if (dr["ADVICE_PAYMENT_TYPE"].ToString() == "P")
                            VoucherDetails.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["KNOCK_OFF_AMOUNT"].ToString());
                        if (dr["ADVICE_PAYMENT_TYPE"].ToString() == "P")
                            VoucherDetails.DEBIT_BASE_CURR = Convert.ToDouble(dr["KNOCK_OFF_AMOUNT"].ToString());
                        // The line description names the advice as type-number-fiscal year.
                        VoucherDetails.ROW_DESCRIPTION = "Paid Against " + dr["ADVICE_TYPE"].ToString() +
                            "-" + dr["ADVICE_NO"].ToString() + "-" + dr["FISCAL_YEAR"].ToString();
                        
                        VoucherDetails.POLICY_NO = dr["POLICY_NO"].ToString();
                        VoucherDetails.ENDORSEMENT_NO = dr["ENDORSEMENT_NO"].ToString();
                        VoucherDetails.POLICY_YEAR = dr["POLICY_YEAR"].ToString();
                        VoucherDetails.CLAIM_NO = dr["CLAIM_NO"].ToString();
                        VoucherDetails.LOB = dr["LOB"].ToString();
                        VoucherDetails.BU = dr["BU"].ToString();
                        VoucherDetails.LOCATION = dr["LOCATION"].ToString();
                        VoucherDetails.EMPLOYEE = dr["EMPLOYEE"].ToString();
                        VoucherDetails.AGENT = dr["AGENT"].ToString();
                        VoucherDetails.CHANNEL = dr["CHANNEL"].ToString();
                        details.Add(VoucherDetails);

                        // Each line's debit and credit are added to the group totals before any
                        // tax lines for that row are added.
                        DrTotalAmount += VoucherDetails.DEBIT_FOREIGN_CURR;
                        CrTotalAmount += VoucherDetails.CREDIT_FOREIGN_CURR;

                        // Each non-empty tax code from TAX_CODE1 to TAX_CODE4 becomes its own
                        // credit line, carrying the matching TAX_VALUE1 to TAX_VALUE4.
                        string TaxDeductedAccountGL1 = dr["TAX_CODE1"].ToString();

                        string TaxDeductedAccountGL2 = dr["TAX_CODE2"].ToString();

                        string TaxDeductedAccountGL3 = dr["TAX_CODE3"].ToString();

                        string TaxDeductedAccountGL4 = dr["TAX_CODE4"].ToString();



                        // The subledger sub-detail is attached only when the group has both code
                        // and type. It repeats the line's accounts and amounts for that subledger.
                        if (!string.IsNullOrEmpty(row.sl_code) && !string.IsNullOrEmpty(row.sl_type))
                        {
                            VoucherSubDetailModel[] SubDetail = new VoucherSubDetailModel[1];
                            VoucherSubDetailModel sub = new VoucherSubDetailModel();
                            sub.COST_CENTER_CODE = VoucherDetails.COST_CENTER_CODE;
                            sub.COA_CODE = VoucherDetails.COA_CODE;
                            sub.CURRENCY_CODE = VoucherDetails.CURRENCY_CODE;
                            sub.SL_TYPE = row.sl_type;
                            sub.SL_CODE = row.sl_code;
                            // The document reference is org~branch~advice type~fiscal year~advice
                            // number~line number. The fiscal year comes from the validated period,
                            // not from the detail row.
                            sub.DOCUMENT_REFERENCE = row.org_id + "~" + row.branch_id + "~" + dr["ADVICE_TYPE"].ToString() + "~" + _validatePeriod.FISCAL_YEAR + "~" + dr["ADVICE_NO"].ToString() + "~" + dr["SL_SR_NO"].ToString();
                            sub.DEBIT_BASE_CURR = VoucherDetails.DEBIT_BASE_CURR;
                            sub.CREDIT_BASE_CURR = VoucherDetails.CREDIT_BASE_CURR;
                            sub.EXCHANGE_RATE = VoucherDetails.EXCHANGE_RATE;
                            sub.DEBIT_FOREIGN_CURR = VoucherDetails.DEBIT_FOREIGN_CURR;
                            sub.CREDIT_FOREIGN_CURR = VoucherDetails.CREDIT_FOREIGN_CURR;
                            sub.SL_SR_NO = Convert.ToInt32(dr["SL_SR_NO"].ToString());
                            sub.SL_DESCRIPTION = "ADVICE NO:" + dr["ADVICE_NO"].ToString();


                            SubDetail[0] = sub;

                            VoucherDetails.SubDetails = SubDetail;

                        }

                        // Tax lines are always in PKR at rate 1, and carry the dimensions of the
                        // detail row that produced them. Each tax credit is added to
                        // CrTotalAmount, which lowers the bank payment.
                        if (!string.IsNullOrEmpty(TaxDeductedAccountGL1))
                        {
                            VoucherDetailModel TaxDeductedTDS = new VoucherDetailModel();
                            TaxDeductedTDS.COA_CODE = TaxDeductedAccountGL1;
                            TaxDeductedTDS.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                            TaxDeductedTDS.EXCHANGE_RATE = 1;
                            TaxDeductedTDS.CURRENCY_CODE = "PKR";
                            TaxDeductedTDS.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["TAX_VALUE1"].ToString());
                            TaxDeductedTDS.CREDIT_BASE_CURR = Convert.ToDouble(dr["TAX_VALUE1"].ToString());
                            TaxDeductedTDS.DEBIT_FOREIGN_CURR = 0;
                            TaxDeductedTDS.ROW_DESCRIPTION = "Tax Deducted via Bulk Knockoff Payment No:" + row.knockoff_id +
                                " On " + knockoffDate;
                            TaxDeductedTDS.POLICY_YEAR = dr["POLICY_YEAR"].ToString();
                            
                            TaxDeductedTDS.CLAIM_NO = dr["CLAIM_NO"].ToString();
                            TaxDeductedTDS.LOB = dr["LOB"].ToString();
                            TaxDeductedTDS.BU = dr["BU"].ToString();
                            TaxDeductedTDS.LOCATION = dr["LOCATION"].ToString();
                            TaxDeductedTDS.EMPLOYEE = dr["EMPLOYEE"].ToString();
                            TaxDeductedTDS.AGENT = dr["AGENT"].ToString();
                            TaxDeductedTDS.CHANNEL = dr["CHANNEL"].ToString();
                            TaxDeductedTDS.POLICY_NO = dr["POLICY_NO"].ToString();


                            CrTotalAmount += TaxDeductedTDS.CREDIT_FOREIGN_CURR;

                            details.Add(TaxDeductedTDS);
                        }

                        // Same as the first tax line, for TAX_CODE2 and TAX_VALUE2.
                        if (!string.IsNullOrEmpty(TaxDeductedAccountGL2))
                        {
                            VoucherDetailModel TaxDeductedST = new VoucherDetailModel();
                            TaxDeductedST.COA_CODE = TaxDeductedAccountGL2;
                            TaxDeductedST.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                            TaxDeductedST.EXCHANGE_RATE = 1;
                            TaxDeductedST.CURRENCY_CODE = "PKR";
                            TaxDeductedST.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["TAX_VALUE2"].ToString());
                            TaxDeductedST.CREDIT_BASE_CURR = Convert.ToDouble(dr["TAX_VALUE2"].ToString());
                            TaxDeductedST.DEBIT_FOREIGN_CURR = 0;
                            TaxDeductedST.ROW_DESCRIPTION = "Tax Deducted via Bulk Knockoff Payment No:" + row.knockoff_id +
                                " On " + knockoffDate;
                            TaxDeductedST.POLICY_YEAR = dr["POLICY_YEAR"].ToString();
                            
                            TaxDeductedST.CLAIM_NO = dr["CLAIM_NO"].ToString();
                            TaxDeductedST.LOB = dr["LOB"].ToString();
                            TaxDeductedST.BU = dr["BU"].ToString();
                            TaxDeductedST.LOCATION = dr["LOCATION"].ToString();
                            TaxDeductedST.EMPLOYEE = dr["EMPLOYEE"].ToString();
                            TaxDeductedST.AGENT = dr["AGENT"].ToString();
                            TaxDeductedST.CHANNEL = dr["CHANNEL"].ToString();
                            TaxDeductedST.POLICY_NO = dr["POLICY_NO"].ToString();
                            CrTotalAmount += TaxDeductedST.CREDIT_FOREIGN_CURR;

                            details.Add(TaxDeductedST);
                        }
                        // Same again, for TAX_CODE3 and TAX_VALUE3.
                        if (!string.IsNullOrEmpty(TaxDeductedAccountGL3))
                        {
                            VoucherDetailModel TaxDeductedSales = new VoucherDetailModel();
                            TaxDeductedSales.COA_CODE = TaxDeductedAccountGL3;
                            TaxDeductedSales.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                            TaxDeductedSales.EXCHANGE_RATE = 1;
                            TaxDeductedSales.CURRENCY_CODE = "PKR";
                            TaxDeductedSales.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["TAX_VALUE3"].ToString());
                            TaxDeductedSales.CREDIT_BASE_CURR = Convert.ToDouble(dr["TAX_VALUE3"].ToString());
                            TaxDeductedSales.DEBIT_FOREIGN_CURR = 0;
                            TaxDeductedSales.ROW_DESCRIPTION = "Tax Deducted via Bulk Knockoff Payment No:" + row.knockoff_id +
                                " On " + knockoffDate;
                            TaxDeductedSales.POLICY_YEAR = dr["POLICY_YEAR"].ToString();
                            TaxDeductedSales.CLAIM_NO = dr["CLAIM_NO"].ToString();
                            TaxDeductedSales.LOB = dr["LOB"].ToString();
                            TaxDeductedSales.BU = dr["BU"].ToString();
                            TaxDeductedSales.LOCATION = dr["LOCATION"].ToString();
                            TaxDeductedSales.EMPLOYEE = dr["EMPLOYEE"].ToString();
                            TaxDeductedSales.AGENT = dr["AGENT"].ToString();
                            TaxDeductedSales.CHANNEL = dr["CHANNEL"].ToString();
                            TaxDeductedSales.POLICY_NO = dr["POLICY_NO"].ToString();
                            CrTotalAmount += TaxDeductedSales.CREDIT_FOREIGN_CURR;

                            details.Add(TaxDeductedSales);
                        }
                        // Same again, for TAX_CODE4 and TAX_VALUE4.
                        if (!string.IsNullOrEmpty(TaxDeductedAccountGL4))
                        {
                            VoucherDetailModel TaxDeductedOther = new VoucherDetailModel();
                            TaxDeductedOther.COA_CODE = TaxDeductedAccountGL4;
                            TaxDeductedOther.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                            TaxDeductedOther.EXCHANGE_RATE = 1;
                            TaxDeductedOther.CURRENCY_CODE = "PKR";
                            TaxDeductedOther.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["TAX_VALUE4"].ToString());
                            TaxDeductedOther.CREDIT_BASE_CURR = Convert.ToDouble(dr["TAX_VALUE4"].ToString());
                            TaxDeductedOther.DEBIT_FOREIGN_CURR = 0;
                            TaxDeductedOther.ROW_DESCRIPTION = "Tax Deducted via Bulk Knockoff Payment No:" + row.knockoff_id +
                                " On " + knockoffDate;
                            TaxDeductedOther.POLICY_YEAR = dr["POLICY_YEAR"].ToString();
                            TaxDeductedOther.CLAIM_NO = dr["CLAIM_NO"].ToString();
                            TaxDeductedOther.LOB = dr["LOB"].ToString();
                            TaxDeductedOther.BU = dr["BU"].ToString();
                            TaxDeductedOther.LOCATION = dr["LOCATION"].ToString();
                            TaxDeductedOther.EMPLOYEE = dr["EMPLOYEE"].ToString();
                            TaxDeductedOther.AGENT = dr["AGENT"].ToString();
                            TaxDeductedOther.CHANNEL = dr["CHANNEL"].ToString();
                            TaxDeductedOther.POLICY_NO = dr["POLICY_NO"].ToString();
                            CrTotalAmount += TaxDeductedOther.CREDIT_FOREIGN_CURR;

                            details.Add(TaxDeductedOther);
                        }
                        // Stamps the voucher reference on the bulk detail rows for this row's
                        // advice. It runs once for each detail row, on the same command.
                        UpdateReferenceVoucherNumber(dr, VoucherHeader.VOUCHER_REF_NO, command);
                    }

                    // For example, a payable row of 1000 with a tax of 50 gives debits of 1000 and
                    // credits of 50. The bank line then credits 950, and the voucher balances at
                    // 1000 on each side.
                    double AmounttoPay = DrTotalAmount - CrTotalAmount;
                    CommonParamsDataModel paramsModel = new CommonParamsDataModel();
                    paramsModel.OrgId = Convert.ToInt32(row.org_id);
                    paramsModel.BankAccountCode = row.bank_account_code;
                    // No bank line is added when credits equal or exceed debits, as happens when
                    // the group holds only recoverable rows.
                    if (AmounttoPay > 0)
                    {
                        VoucherDetailModel BankPayment = new VoucherDetailModel();
                        // Uses the first GL account returned for the header's bank account code.
                        BankPayment.COA_CODE = KnockOffService.GetBankAccountGLAccount(paramsModel).Rows[0][0].ToString();
                        // The bank line always uses cost centre "FIN", BU "IT" and location "KHO",
                        // in PKR at rate 1.
                        BankPayment.COST_CENTER_CODE = "FIN";
                        BankPayment.EXCHANGE_RATE = 1;
                        BankPayment.CURRENCY_CODE = "PKR";
                        BankPayment.CREDIT_FOREIGN_CURR = AmounttoPay;
                        BankPayment.CREDIT_BASE_CURR = AmounttoPay;
                        BankPayment.DEBIT_FOREIGN_CURR = 0;
                        BankPayment.ROW_DESCRIPTION = "Bank";
                        BankPayment.BU = "IT";
                        BankPayment.LOCATION = "KHO";
                        //Cheque Info
                        if (paymentmodes.FirstOrDefault() == "Ch")
                        {
                            // A cheque payment uses the instrument number saved on the detail
                            // rows. Without one, the next number is taken from the bank account's
                            // cheque series.
                            BankPayment.INSTRUMENT_TYPE = "CHQ";
                            if (!string.IsNullOrEmpty(row.instrument_no))
                            {
                                BankPayment.INSTRUMENT_NUMBER = row.instrument_no;
                            }
                            else
                            {
                                // UpdateChequeSeries also moves the series forward on the same
                                // command, so the number is used up even if a later step of the
                                // posting throws.
                                BankPayment.INSTRUMENT_NUMBER = UpdateChequeSeries(bankaccountcode, vouchertype, paramsModel.OrgId.ToString(), command);

                            }
                            BankPayment.INSTRUMENT_DATE = instrumentDate;
                        }
                        else
                        {
                            // Any payment mode other than "Ch", including none, is posted as
                            // online.
                            BankPayment.INSTRUMENT_TYPE = "ONL";
                        }
                        details.Add(BankPayment);
                    }

                    VoucherHeader.Details = details.ToArray();


                    // The voucher and its lines are saved on the caller's command, so they share
                    // the posting's transaction.
                    VoucherHeaderUtility.CreateVoucher(VoucherHeader, command, false);
                }
            }

            return new VoucherHeaderModel();
        }

        /// <summary>
        /// Posts one bulk knock-off in a single transaction. The header must not already be posted.
        /// For each detail row, the amount is added to the advice line's ADJUSTED_AMOUNT, unless
        /// the line is already covered, in which case posting stops. The vouchers are then created
        /// and the header is marked posted. The return value is the one from CreateKnockOffVoucher.
        /// </summary>
        public VoucherHeaderModel PostRecord(BulkKnockOffModel record)
        {
            VoucherHeaderModel NewVoucher = null;
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {

                // A header that is already posted makes the posting throw, further down.
                StringBuilder query = new StringBuilder(@"SELECT KNOCKOFF_ID FROM BULK_KO_HEADER_T WHERE ORG_ID=" + record.OrgId + " AND KNOCKOFF_ID=" + record.KnockOffId.ToString() + " AND POST_FLAG='Y'");
                DataTable result = DB.ExecuteQuery(query.ToString(), command);

                if (result.Rows.Count == 0)
                {
                    //Get Details for Voucher
                    StringBuilder query1 = new StringBuilder(@"SELECT BKDT.ADVICE_TYPE,BKDT.FISCAL_YEAR,BKDT.ADVICE_NO,BKDT.SL_SR_NO,BKDT.COST_CENTER_CODE,BKDT.COA_CODE,BKDT.SL_TYPE,BKDT.SL_CODE,BKDT.TAX_CODE1,BKDT.TAX_VALUE1,BKDT.TAX_CODE2,BKDT.TAX_VALUE2,");
                    // Positions matter here, because dr[n] further down and in
                    // CreateKnockOffVoucher read by index. 16 is KNOCK_OFF_AMOUNT, 19 KO_SR_NO, 20
                    // BRANCH_ID, 21 ORG_ID, 22 KNOCKOFF_ID and 23 the formatted knock-off date. 29
                    // to 37 are POLICY_YEAR, POLICY_NO, CLAIM_NO, BU, LOB, LOCATION, EMPLOYEE,
                    // CHANNEL and AGENT, and 45, 46 and 47 are ADVICE_AMOUNT, ADJUSTED_AMOUNT and
                    // ADVICE_PAYMENT_TYPE.
                    query1.Append("BKDT.TAX_CODE3,BKDT.TAX_VALUE3,BKDT.TAX_CODE4,BKDT.TAX_VALUE4,BKDT.KNOCK_OFF_AMOUNT,BKDT.ADVICE_PAYMENT_TYPE,BKDT.PAYMENT_MODE,BKDT.KO_SR_NO,BKDT.BRANCH_ID,BKDT.ORG_ID,BKDT.KNOCKOFF_ID,to_char(BKHT.KNOCKOFF_DATE,'" + DateFormats.DD_MM_YYYY + "'),to_char(BKHT.INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE,");
                    // EXCHANGE_RATE 1 and CURRENCY_CODE 'PKR' are fixed values in the select, not
                    // read from the detail row.
                    query1.Append("BKHT.BANK_ACCOUNT_CODE,BKHT.VOUCHER_TYPE,BKHT.VERIFIED_BY,BKHT.CREATED_BY,BKDT.POLICY_YEAR,BKDT.POLICY_NO,BKDT.CLAIM_NO,BKDT.BU,BKDT.LOB,BKDT.LOCATION,BKDT.EMPLOYEE,BKDT.CHANNEL,BKDT.AGENT,BKDT.ROW_DESCRIPTION,1 AS EXCHANGE_RATE,'PKR' CURRENCY_CODE,");
                    query1.Append("BKDT.CREDIT_FOREIGN_CURR,BKDT.DEBIT_FOREIGN_CURR,BKDT.ENDORSEMENT_NO,BKDT.KNOCKOFF_AMOUNT,BKDT.ADVICE_AMOUNT,BKDT.ADJUSTED_AMOUNT,BKDT.ADVICE_PAYMENT_TYPE,BKDT.SL_SR_NO,BKDT.INSTRUMENT_NUMBER FROM BULK_KO_DETAIL_T BKDT INNER JOIN BULK_KO_HEADER_T BKHT ON BKDT.ORG_ID=BKHT.ORG_ID AND");
                    query1.Append(" BKDT.KNOCKOFF_ID=BKHT.KNOCKOFF_ID  WHERE BKHT.ORG_ID=" + record.OrgId + " AND BKHT.KNOCKOFF_ID=" + record.KnockOffId.ToString());
                    DataTable dataTable = DB.ExecuteQuery(query1.ToString(), command);


                    if (dataTable != null) //Check if Details Exists
                    {
                        //Updation of Advice Sub Ledger Total Adjusted Amount being Table
                        for (int i = 0; i < dataTable.Rows.Count; i++)
                        {
                            DataRow dr = dataTable.Rows[i];
                            string KnockOffAmount = "0";
                            // Key fields left blank fall back to "0", so the WHERE clauses below
                            // always have a value.
                            string ORG_ID = dr[21].ToString().Trim() != "" ? dr[21].ToString().Trim() : "0";
                            string BRANCH_ID = dr[20].ToString().Trim() != "" ? dr[20].ToString().Trim() : "0";
                            string KO_NO = dr[22].ToString().Trim() != "" ? dr[22].ToString().Trim() : "0";
                            string ADVICE_NO = dr[2].ToString().Trim() != "" ? dr[2].ToString().Trim() : "0";
                            string ADVICE_TYPE = dr[0].ToString().Trim() != "" ? dr[0].ToString().Trim() : "0";
                            string FISCAL_YEAR = dr[1].ToString().Trim() != "" ? dr[1].ToString().Trim() : "0";
                            string SL_SR_NO = dr[3].ToString().Trim() != "" ? dr[3].ToString().Trim() : "0";
                            string KO_SR_NO = dr[19].ToString().Trim() != "" ? dr[19].ToString().Trim() : "0";
                            // Position 45 is the advice amount and position 46 is the adjusted
                            // amount saved when the detail row was created.
                            string PartialAmount = dr[45].ToString().Trim() != "" ? dr[45].ToString().Trim() : "0";
                            string KnockOffSrAmount = dr[46].ToString().Trim() != "" ? dr[46].ToString().Trim() : "0";
                            string AdvicePaymentType = dr[47].ToString().Trim();

                            // A payable row adds its KNOCK_OFF_AMOUNT. Any other row adds whatever
                            // was still open when the row was saved. For example, advice 1000 with
                            // 200 already adjusted adds 800.
                            if (AdvicePaymentType == "P")
                            {
                                KnockOffAmount = dr[16].ToString().Trim() != "" ? dr[16].ToString().Trim() : "0";
                            }
                            else
                            {
                                KnockOffAmount = (Convert.ToDouble(PartialAmount) - Convert.ToDouble(KnockOffSrAmount)).ToString();
                            }
                            string bu = dr[32].ToString().Trim();
                            string LOCATION = dr[34].ToString().Trim();
                            string policy_year = dr[29].ToString().Trim();
                            string claim_no = dr[31].ToString().Trim();
                            string lob = dr[33].ToString().Trim();
                            string employee = dr[35].ToString().Trim();
                            string agent = dr[37].ToString().Trim();
                            string channel = dr[36].ToString().Trim();
                            string POLICY_NO = dr[30].ToString().Trim();

                            // The update and the check query below are built together, so both
                            // match the same advice line.
                            StringBuilder query6 = new StringBuilder(@"UPDATE GL_ADVICE_SUB_LEDGER_T SET ADJUSTED_AMOUNT =" + DBSyntax.NVL + "(ADJUSTED_AMOUNT,0)+" + KnockOffAmount + "");
                            query6.Append(" WHERE ORG_ID=" + ORG_ID + " AND BRANCH_ID=" + BRANCH_ID + " AND ADVICE_TYPE='" + ADVICE_TYPE + "' AND FISCAL_YEAR='" + FISCAL_YEAR + "' AND ADVICE_NO='" + ADVICE_NO + "'");

                            StringBuilder query4 = new StringBuilder(@"SELECT DEBIT_BASE_CURR,CREDIT_BASE_CURR,ADJUSTED_AMOUNT FROM GL_ADVICE_SUB_LEDGER_T WHERE SL_SR_NO=" + SL_SR_NO + " AND");
                            query4.Append(" ORG_ID=" + ORG_ID + " AND BRANCH_ID=" + BRANCH_ID + " AND ADVICE_TYPE='" + ADVICE_TYPE + "' AND FISCAL_YEAR='" + FISCAL_YEAR + "' AND ADVICE_NO='" + ADVICE_NO + "'");
                            // Each dimension is matched only when the detail row has a value. A
                            // blank dimension places no limit on the sub-ledger line.
                            if (!string.IsNullOrEmpty(bu))
                            {
                                query6.Append(" AND BU='" + bu + "'");
                                query4.Append(" AND BU='" + bu + "'");
                            }
                            if (!string.IsNullOrEmpty(POLICY_NO))
                            {
                                query6.Append(" AND POLICY_NO='" + POLICY_NO + "'");
                                query4.Append(" AND POLICY_NO='" + POLICY_NO + "'");
                            }
                            if (!string.IsNullOrEmpty(policy_year))
                            {
                                query6.Append(" AND POLICY_YEAR='" + policy_year + "'");
                                query4.Append(" AND POLICY_YEAR='" + policy_year + "'");
                            }
                            if (!string.IsNullOrEmpty(claim_no))
                            {
                                query6.Append(" AND CLAIM_NO='" + claim_no + "'");
                                query4.Append(" AND CLAIM_NO='" + claim_no + "'");
                            }
                            if (!string.IsNullOrEmpty(LOCATION))
                            {
                                query6.Append(" AND LOCATION='" + LOCATION + "'");
                                query4.Append(" AND LOCATION='" + LOCATION + "'");
                            }
                            if (!string.IsNullOrEmpty(lob))
                            {
                                query6.Append(" AND LOB='" + lob + "'");
                                query4.Append(" AND LOB='" + lob + "'");
                            }
                            if (!string.IsNullOrEmpty(employee))
                            {
                                query6.Append(" AND EMPLOYEE='" + employee + "'");
                                query4.Append(" AND EMPLOYEE='" + employee + "'");
                            }
                            if (!string.IsNullOrEmpty(agent))
                            {
                                query6.Append(" AND AGENT='" + agent + "'");
                                query4.Append(" AND AGENT='" + agent + "'");
                            }
                            if (!string.IsNullOrEmpty(channel))
                            {
                                query6.Append(" AND CHANNEL='" + channel + "'");
                                query4.Append(" AND CHANNEL='" + channel + "'");
                            }
                           
                            // SL_SR_NO defaults to "0" above and is never empty, so this line
                            // number filter is always added.
                            if (!string.IsNullOrEmpty(SL_SR_NO))
                            {
                                query6.Append(" AND SL_SR_NO='" + SL_SR_NO + "'");
                                query4.Append(" AND SL_SR_NO='" + SL_SR_NO + "'");
                            }
                            // Reads the line's current amounts before updating. When nothing
                            // matches, the row is skipped without error.
                            DataTable SubLedger = DB.ExecuteQuery(query4.ToString(), command);

                            if (SubLedger.Rows.Count > 0)
                            {
                                string DebitAmount = SubLedger.Rows[0][0].ToString().Trim() != "" ? SubLedger.Rows[0][0].ToString().Trim() : "0";
                                string CreditAmount = SubLedger.Rows[0][1].ToString().Trim() != "" ? SubLedger.Rows[0][1].ToString().Trim() : "0";
                                string AdjustedAmount = SubLedger.Rows[0][2].ToString().Trim() != "" ? SubLedger.Rows[0][2].ToString().Trim() : "0";
                                // The line counts as already knocked off when debit plus credit is
                                // no more than the current adjusted amount plus the adjusted
                                // amount saved on the detail row. For example, credit 1000 with
                                // 200 now adjusted and 200 saved gives 1000 against 400, so it
                                // updates. If 800 is now adjusted, it gives 1000 against 1000, so
                                // it throws.
                                double AmountAdvice = Convert.ToDouble(DebitAmount) + Convert.ToDouble(CreditAmount);
                                double AmountAdvice2 = Convert.ToDouble(AdjustedAmount) + Convert.ToDouble(KnockOffSrAmount);
                                if (AmountAdvice <= AmountAdvice2)
                                {
                                    throw new CustomException("Advice Number " + ADVICE_NO + " already knockoff please remove it from process then proceed");

                                }
                                else
                                {
                                    // Applies the increase built above. Because each row runs its
                                    // update before the next row's check, later rows of the same
                                    // advice see the new amount.
                                    DB.ExecuteDML(query6.ToString(), command);
                                }
                            }

                        }

                        // Vouchers are created only after every sub-ledger line has been updated,
                        // all on the same command.
                        NewVoucher = CreateKnockOffVoucher(dataTable, command);

                    }

                    // The header is marked posted last, after the sub-ledger updates and the
                    // vouchers, in the same transaction body.
                    string Query = "update BULK_KO_HEADER_T SET ";
                    Query += "POST_FLAG='Y', ";
                    Query += "POSTED_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
                    Query += "POSTED_BY='" + UserGlobals.GetUserName() + "'  ";
                    Query += "where ORG_ID=" + record.OrgId + "  ";
                    Query += "and BRANCH_ID=" + record.BranchId + "  ";
                    Query += "AND KNOCKOFF_ID='" + record.KnockOffId + "'  ";

                    DB.ExecuteDML(Query, command);
                }
                else
                {
                    // Posting twice is refused before anything is changed.
                    throw new CustomException("KnockOff already posted");
                }


            };

            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);
            return NewVoucher;
        }

        /// <summary>
        /// Hands out the next cheque number for a bank account and voucher type, and records it in
        /// GL_CHEQUE_SERIES_T. It returns an empty string when either argument is empty. The bank
        /// account must exist for the org, because its ACCOUNT_CODE is read from the first row.
        /// </summary>
        public string UpdateChequeSeries(string BankAccountCode, string VoucherType, string OrgId, OracleCommand command)
        {
            if (!string.IsNullOrEmpty(BankAccountCode) && !string.IsNullOrEmpty(VoucherType))
            {
                string CheckSeries = "";
                StringBuilder query = new StringBuilder(@"SELECT ACCOUNT_CODE FROM GL_BANK_ACCOUNT_T WHERE BANK_ACCOUNT_CODE='" + BankAccountCode + "'");
                query.Append(" AND ORG_ID=" + OrgId);
                DataTable result = DB.ExecuteQuery(query.ToString(), command);
                // Only series with no end date are considered, in CHEQUE_SERIES_NO order. The
                // return inside the loop means only the first of them is ever used.
                StringBuilder query1 = new StringBuilder(@"SELECT STARTING_NO,ENDING_NO,CURRENT_NO,CHEQUE_SERIES_NO FROM GL_CHEQUE_SERIES_T WHERE");
                query1.Append(" VOUCHER_CODE='" + VoucherType + "' AND ACCOUNT_CODE=" + result.Rows[0][0].ToString() + " AND EFFECITVE_END_DATE IS NULL");
                query1.Append(" ORDER BY CHEQUE_SERIES_NO");
                DataTable ChequeSeries = DB.ExecuteQuery(query1.ToString(), command);
                if (ChequeSeries != null)
                {
                        for (int i = 0; i < ChequeSeries.Rows.Count; i++)
                        {
                            string StartingNumber = ChequeSeries.Rows[i][0].ToString();
                            string EndingNumber = ChequeSeries.Rows[i][1].ToString();
                            string CurrentNumber = ChequeSeries.Rows[i][2].ToString();
                            string ChequeSeriesNumber = ChequeSeries.Rows[i][3].ToString();

                            // A series already in use moves on by one. For example, start 100, end
                            // 150 and current 149 give 150.
                            if (!string.IsNullOrEmpty(CurrentNumber))
                            {
                                int CurNumber = Convert.ToInt32(CurrentNumber) + 1;

                                // Later active series for this account, used to decide whether the
                                // current book may be closed.
                                var remainingSeries = ChequeSeries.AsEnumerable().Where(row => row.Field<decimal>("CHEQUE_SERIES_NO") > Convert.ToDecimal(ChequeSeriesNumber));

                                if (CurNumber <= Convert.ToInt32(EndingNumber))
                                {
                                    CheckSeries = CurNumber.ToString();
                                    StringBuilder SeriesQuery = new StringBuilder();
                                    // When the last number is handed out and a later series
                                    // exists, this series gets an end date, so the next call picks
                                    // the later series. With no later series it stays open, and
                                    // the next call reaches the exhausted error.
                                    if (CurNumber == Convert.ToInt32(EndingNumber) && remainingSeries.Any())
                                    {
                                        //If Cheque Book Exhausted then terminate current series
                                        SeriesQuery = new StringBuilder(@"UPDATE GL_CHEQUE_SERIES_T SET CURRENT_NO='" + CheckSeries + "',EFFECITVE_END_DATE=sysdate  WHERE");
                                        SeriesQuery.Append(" VOUCHER_CODE='" + VoucherType + "' AND ACCOUNT_CODE=" + result.Rows[0][0].ToString());
                                        SeriesQuery.Append(" AND CHEQUE_SERIES_NO=" + ChequeSeriesNumber + " ");
                                    }
                                    else
                                    {
                                        SeriesQuery = new StringBuilder(@"UPDATE GL_CHEQUE_SERIES_T SET CURRENT_NO='" + CheckSeries + "'  WHERE");
                                        SeriesQuery.Append(" VOUCHER_CODE='" + VoucherType + "' AND ACCOUNT_CODE=" + result.Rows[0][0].ToString());
                                        SeriesQuery.Append(" AND CHEQUE_SERIES_NO=" + ChequeSeriesNumber + " ");

                                    }
                                    DB.ExecuteDML(SeriesQuery.ToString(), command);


                                }
                                else
                                {
                                    // For example, current 150 with end 150 gives 151, which is
                                    // past the end of the book.
                                    throw new CustomException("Current cheque series has been exhausted");
                                }
                            }
                            else
                            {
                                // A series never used before starts at its starting number.
                                CheckSeries = StartingNumber;
                                StringBuilder SeriesQuery = new StringBuilder(@"UPDATE GL_CHEQUE_SERIES_T SET CURRENT_NO='" + CheckSeries + "' WHERE");
                                SeriesQuery.Append(" VOUCHER_CODE='" + VoucherType + "' AND ACCOUNT_CODE=" + result.Rows[0][0].ToString() + " AND EFFECITVE_END_DATE IS NULL");
                                SeriesQuery.Append(" AND CHEQUE_SERIES_NO=" + ChequeSeriesNumber);
                                DB.ExecuteDML(SeriesQuery.ToString(), command);
                            }
                            return CheckSeries;
                        }
                }
            }
            else
            {
                return string.Empty;
            }
            // Reached when no active series exists, and returns null.
            return null;
        }

        /// <summary>
        /// Lists active advice types that allow knock-off for the org. The list is limited by
        /// payment type unless "A" is chosen.
        /// </summary>
        public DataTable GetAdviceType(BulkKnockOffModel model)
        {
            StringBuilder query = new StringBuilder(@"SELECT ADVICE_DESCRIPTION,ADVICE_TYPE,ADVICE_PAYMENT_TYPE FROM GL_ADVICE_TYPE_T WHERE KNOCKOFF_TAG='Y' AND ACTIVE='Y'");
            query.Append(" AND ORG_ID=" + model.OrgId + "");
            if (model.AdvicePaymentType != "A")
            {
                query.Append(@" AND ADVICE_PAYMENT_TYPE='" + model.AdvicePaymentType + "'");
            }
            DataTable result = DB.ExecuteQuery(query.ToString());
            return result;
        }

        /// <summary>
        /// Updates only the fields that can still change after saving: knock-off and instrument
        /// dates, voucher type, bank account and description. The detail rows are left untouched.
        /// </summary>
        public void UpdateHeader(BulkKnockOffModel model)
        {
            string DateNow = DBSyntax.GetSysdateSyntax();
            TransactionHandler _objTransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody _objTransactionBody = (OracleCommand command) =>
            {
                StringBuilder query = new StringBuilder(@"UPDATE BULK_KO_HEADER_T SET");
                // Both dates are written on every call, so the model must carry both as dd/mm/yyyy
                // text.
                query.Append(" KNOCKOFF_DATE=to_date('" + model.KnockoffDate + "','dd/mm/yyyy hh:mi:ss'),INSTRUMENT_DATE=to_date('" + model.InstrumentDate + "','dd/mm/yyyy hh:mi:ss'),");
                query.Append(@"VOUCHER_TYPE='" + model.VoucherType + "',BANK_ACCOUNT_CODE='" + model.BankAccountCode + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "',LAST_UPDATE_DATE=" + DateNow + ",HEADER_DESCRIPTION='" + model.HeaderDescription + "'");
                query.Append(@" WHERE KNOCKOFF_ID=" + model.KnockOffId.ToString() + " AND ORG_ID=" + model.OrgId + "");
                DB.ExecuteDML(query.ToString(), command);

            };
            _objTransactionHandler.ExecuteTransaction(_objTransactionBody);
        }

        /// <summary>
        /// Lists the commission batches of the org for the batch-number filter.
        /// </summary>
        public DataTable GetBatchNumber(Models.DTO.BaseDTO model)
        {
            StringBuilder query = new StringBuilder(@"SELECT BATCH_NO,BATCH_NAME from il_comm_cycle_header_t WHERE");
            query.Append(" ORG_ID=" + model.OrgId);
            DataTable result = DB.ExecuteQuery(query.ToString());
            return result;
        }

        /// <summary>
        /// Writes the voucher reference onto every BULK_KO_DETAIL_T row of the knock-off that has
        /// the same advice type, number and fiscal year as the given row. Other lines of the same
        /// advice are therefore stamped too.
        /// </summary>
        public void UpdateReferenceVoucherNumber(DataRow _DataRow, string ReferenceVoucherNumber, OracleCommand command)
        {
            string orgid = _DataRow["ORG_ID"].ToString();
            string branchid = _DataRow["BRANCH_ID"].ToString();
            string knockoffid = _DataRow["KNOCKOFF_ID"].ToString();
            string adviceno = _DataRow["ADVICE_NO"].ToString();
            string advicetype = _DataRow["ADVICE_TYPE"].ToString();
            string fiscalyear = _DataRow["FISCAL_YEAR"].ToString();

            StringBuilder VoucherRef = new StringBuilder("UPDATE BULK_KO_DETAIL_T SET VOUCHER_REF_NO='").Append(ReferenceVoucherNumber)
                .Append("' WHERE ORG_ID=").Append(orgid);
            VoucherRef.Append(" AND BRANCH_ID=").Append(branchid)
                .Append(" AND KNOCKOFF_ID=").Append(knockoffid).Append(" AND ADVICE_TYPE='");
            VoucherRef.Append(advicetype).Append("' AND ADVICE_NO='")
                .Append(adviceno).Append("' AND FISCAL_YEAR='").Append(fiscalyear)
                .Append("'");

            DB.ExecuteDML(VoucherRef.ToString(), command);
        }
    }
}
