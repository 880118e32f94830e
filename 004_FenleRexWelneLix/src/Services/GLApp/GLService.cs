/*
 * Provides the general-ledger operations behind vouchers, advices, fiscal periods and bank setup
 * on an Oracle database. It covers saving, updating, verifying, approving, cancelling and deleting
 * voucher records, and reversing a voucher by creating a mirror voucher with debits and credits
 * swapped. It also generates and deletes monthly periods for the GL and underwriting tables,
 * copies advice lines, checks that advices balance, and guards against duplicate bank entries.
 * Each public entry point opens a TransactionHandler and hands it a delegate that receives the
 * OracleCommand, so every statement of one call runs on that command; the overloads and helpers
 * that take an OracleCommand join the caller's transaction instead, which is how advice reversal
 * combines voucher reversal with advice cancellation. Writes go through ExecuteBoundDML, which
 * binds by name and clears parameters around each statement so one command can carry many
 * statements in turn, and DateNow is the only instance state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services.GLApp
{
    /// <summary>
    /// Instances carry only DateNow, so one instance can serve any number of calls; the static
    /// checks and ExecuteBoundDML need no instance at all.
    /// </summary>
    public class GLService
    {
        #region Variables
        /// <summary>
        /// Holds the current-date SQL text from DBSyntax, fetched once per instance; it is
        /// concatenated into statements rather than bound, so the date written is whatever the
        /// database makes of that text when each statement runs.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();
        #endregion

        /// <summary>
        /// Runs one insert, update or delete with named binds on a command shared with the rest of
        /// the transaction. Parameters are cleared first so leftovers from an earlier statement on
        /// the same command cannot attach, and cleared again afterwards so the next statement
        /// starts empty. Binding by name lets callers build the parameter list in any order, which
        /// the advice copy methods rely on when they append optional binds after the fixed ones.
        /// </summary>
        private static void ExecuteBoundDML(string sql, IEnumerable<OracleParameter> parameters, OracleCommand command)
        {
            command.Parameters.Clear();
            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            command.BindByName = true;
            foreach (OracleParameter parameter in parameters)
            {
                // A null Value is replaced with DBNull.Value so the column receives SQL NULL;
                // callers can pass unset model fields directly, and the parameter object they
                // built is modified in place.
                if (parameter.Value == null) parameter.Value = DBNull.Value;
                command.Parameters.Add(parameter);
            }
            // The affected row count is discarded, so an update or delete that matches no row
            // completes without any error.
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }

        /// <summary>
        /// Inserts a new voucher header with status 'D' under a freshly issued number. The number
        /// is issued by VoucherHeaderUtility.GetNewDocNo on the same command as the insert, so
        /// issuing it and writing the row belong to one transaction. VOUCHER_DATE is set from
        /// DateNow, not from any date on the record, and no detail rows are written here.
        /// </summary>
        public void SaveVouhcerHeader(VoucherHeaderModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                // Must come before the statement is built because the result is bound as
                // VOUCHER_NO; the whole record is passed to GetNewDocNo.
                string docno = VoucherHeaderUtility.GetNewDocNo(record, command);
                StringBuilder query = new StringBuilder("Insert into GL_VOUCHER_HEADER_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, VOUCHER_DATE, VOUCHER_AMOUNT, VOUCHER_DESCRIPTION, VOUCHER_STATUS,CREATED_BY, CREATION_DATE)");
                // The value list has to stay position for position with the column list above:
                // VOUCHER_DATE and CREATION_DATE take the DateNow text, VOUCHER_STATUS takes the
                // literal 'D', and every other column is a named bind.
                query.Append("Values (")
                    .Append(":ORG_ID, ")
                    .Append(":BRANCH_ID, ")
                    .Append(":VOUCHER_TYPE,")
                    .Append(":FISCAL_YEAR,")
                    .Append(":VOUCHER_NO,")
                    .Append(DateNow).Append(",")
                    .Append(":VOUCHER_AMOUNT,")
                    .Append(":VOUCHER_DESCRIPTION,") // voucher_Status
                    .Append("'D'")
                    .Append(",")
                    .Append(":CREATED_BY,")
                    .Append(DateNow).Append(")");

                // Only the bind names matter, not the array order, because ExecuteBoundDML binds
                // by name; CREATED_BY is the current user from UserGlobals rather than anything on
                // the record.
                OracleParameter[] parameters =
                {
                    new OracleParameter("ORG_ID", record.ORG_ID),
                    new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                    new OracleParameter("VOUCHER_TYPE", record.VOUCHER_TYPE),
                    new OracleParameter("FISCAL_YEAR", record.FISCAL_YEAR),
                    new OracleParameter("VOUCHER_NO", docno),
                    new OracleParameter("VOUCHER_AMOUNT", record.VOUCHER_AMOUNT),
                    new OracleParameter("VOUCHER_DESCRIPTION", record.VOUCHER_DESCRIPTION),
                    new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                };
                ExecuteBoundDML(query.ToString(), parameters, command);
            };

            transaction.ExecuteTransaction(transBody);
        }

        /// <summary>
        /// Reverses one voucher in a transaction of its own by running the command-taking overload
        /// inside it. The result is captured through the closure variable, so the caller gets the
        /// model the overload built, whose ReverseVoucher flag tells whether a reversal was
        /// actually written.
        /// </summary>
        public VoucherHeaderModel ReverseVouhcerHeader(VoucherHeaderModel record)
        {
            VoucherHeaderModel NewVoucherModel = null;
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                NewVoucherModel = ReverseVouhcerHeader(record, command);
            };

            transaction.ExecuteTransaction(transBody);
            return NewVoucherModel;
        }
        /// <summary>
        /// Does the reversal work on the caller's command so it can join a larger transaction, as
        /// CheckAdvicesInDetail and ReverseReceiptAdviceBulk do. The order is: guard against a
        /// second reversal, date the reversal in its period, read the original header and lines,
        /// build a mirror voucher with debits and credits swapped, undo knock-off adjustments on
        /// referenced advices, create the new voucher, then tag the original as reversed. The
        /// returned model has ReverseVoucher true when written and false when the original was
        /// already reversed.
        /// </summary>
        public VoucherHeaderModel ReverseVouhcerHeader(VoucherHeaderModel record, OracleCommand command)
        {
            VoucherHeaderModel NewVoucherModel = null;
            // Created once and reused for every sub-ledger line whose advice adjustment has to be
            // undone.
            KnockOffPaymentService service = new KnockOffPaymentService();
            // The caller's record is changed in place: its VOUCHER_NO becomes REVERSAL_REF_VCH_NO
            // before any query or description is built from it, so that field, not the incoming
            // VOUCHER_NO, picks the original voucher.
            record.VOUCHER_NO = record.REVERSAL_REF_VCH_NO;
            // Only the keys are copied at this point; the new voucher's type is
            // REVERSE_VOUCHER_TYPE, and its fiscal year is filled in later from the period of the
            // reversal date.
            NewVoucherModel = new VoucherHeaderModel()
            {
                ORG_ID = record.ORG_ID,
                BRANCH_ID = record.BRANCH_ID,
                VOUCHER_TYPE = record.REVERSE_VOUCHER_TYPE,
            };

            // CheckReverseTag finds a row only after the final update of this method has stamped
            // REVERSED_TAG 'R' on the original, so a repeated call for the same voucher falls to
            // the else branch and writes nothing.
            bool ReverseTag = CheckReverseTag(record, command);

            if (ReverseTag == false)
            {
                // The reversal is dated with the date GetFreezedPeriodDate returns for the
                // original VOUCHER_DATE, and the period of that date supplies the fiscal year;
                // this has to precede numbering because GetNewDocNo is only called once
                // FISCAL_YEAR is set.
                var d = AdviceHeaderUtility.GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, record.VOUCHER_DATE, command);
                var periodinfo = AdviceHeaderUtility.GetPeriodInfo(record.ORG_ID, record.BRANCH_ID, d, command);
                // Runs before anything is read for or written to the new voucher, so the period
                // check comes ahead of number issue and every insert.
                PeriodSetupService.CheckForPeriodOpenFinancials(periodinfo);
                NewVoucherModel.FISCAL_YEAR = periodinfo.FISCAL_YEAR;

                string sql = "select ";
                sql += " VOUCHER_DATE, VOUCHER_AMOUNT, VOUCHER_DESCRIPTION, VOUCHER_STATUS,CREATED_BY  ";
                sql += " from GL_VOUCHER_HEADER_T " + record.GetWhereCond;
                // Only VOUCHER_AMOUNT is used from this row; if no header matches, Rows[0] throws
                // before a number is issued or anything is written.
                var dt = DB.ExecuteQuery(sql, command);
                NewVoucherModel.VOUCHER_DATE = d;
                NewVoucherModel.VOUCHER_AMOUNT = Convert.ToDouble(dt.Rows[0]["VOUCHER_AMOUNT"].ToString());
                // With type T, number N and year Y on the original this yields "(Reversal of
                // T-N-Y)", where N is the number copied from REVERSAL_REF_VCH_NO above.
                NewVoucherModel.VOUCHER_DESCRIPTION = "(Reversal of " + record.VOUCHER_TYPE + "-" + record.VOUCHER_NO + "-" + record.FISCAL_YEAR + ")";
                NewVoucherModel.VOUCHER_STATUS = "A";
                NewVoucherModel.MANUAL_TAG = "N";
                // Called only once ORG_ID, BRANCH_ID, VOUCHER_TYPE and FISCAL_YEAR are in place,
                // and before GetRefNo so that the reference is built from a model that already has
                // its new VOUCHER_NO.
                NewVoucherModel.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(NewVoucherModel, command);
                NewVoucherModel.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(NewVoucherModel, VoucherHeaderUtility.RefNoKey, command);
                NewVoucherModel.CREATED_BY = UserGlobals.GetUserName();
                // The reversal is recorded as created and verified by the same current user,
                // together with status 'A' and MANUAL_TAG 'N' set above.
                NewVoucherModel.VERIFIED_BY = UserGlobals.GetUserName();


                sql = "select  ";
                sql += " DETAIL_SR_NO, COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE , DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE ";
                // NVL on KNOCKOFF_AMOUNT means that column never comes back as DBNull, so the
                // KNOCKOFF_AMOUNT copy further down always runs and carries 0 for an empty
                // original.
                sql += " ,EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, " + DBSyntax.NVL + "(KNOCKOFF_AMOUNT,0) KNOCKOFF_AMOUNT,DOCUMENT_REFERENCE   ";
                sql += " ,POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,LOB,LOCATION,EMPLOYEE,CHANNEL,AGENT   ";
                sql += " from GL_VOUCHER_DETAIL_T ";
                sql += record.GetWhereCond;
                // Ordering by DETAIL_SR_NO keeps the reversal's lines in the original order, since
                // the list built below goes to CreateVoucher in the order it was filled.
                sql += " order by DETAIL_SR_NO ";
                var dtl = DB.ExecuteQuery(sql, command);
                List<VoucherDetailModel> dtlList = new List<VoucherDetailModel>();
                for (int i = 0; i < dtl.Rows.Count; i++)
                {
                    DataRow dr = dtl.Rows[i];
                    var model = new VoucherDetailModel();
                    model.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                    model.DOCUMENT_REFERENCE = dr["DOCUMENT_REFERENCE"].ToString();
                    model.ROW_DESCRIPTION = dr["ROW_DESCRIPTION"].ToString();
                    model.COA_CODE = dr["COA_CODE"].ToString();
                    model.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                    // ToString on a DBNull cell gives an empty string, so empty dimension columns
                    // arrive as empty strings on the new line rather than null.
                    model.POLICY_YEAR = dr["POLICY_YEAR"].ToString() ?? "";
                    model.POLICY_NO = dr["POLICY_NO"].ToString() ?? "";
                    model.ENDORSEMENT_NO = dr["ENDORSEMENT_NO"].ToString() ?? "";
                    model.CLAIM_NO = dr["CLAIM_NO"].ToString() ?? "";
                    model.BU = dr["BU"].ToString() ?? "";
                    model.LOB = dr["LOB"].ToString() ?? "";
                    model.LOCATION = dr["LOCATION"].ToString() ?? "";
                    model.EMPLOYEE = dr["EMPLOYEE"].ToString() ?? "";
                    model.CHANNEL = dr["CHANNEL"].ToString() ?? "";
                    model.AGENT = dr["AGENT"].ToString() ?? "";
                    // Debit and credit are swapped here and in the next lines: an original line of
                    // debit 100 and credit 0 comes out as debit 0 and credit 100, which is what
                    // makes the new voucher offset the old one. The foreign-currency pair is
                    // swapped the same way, while EXCHANGE_RATE and KNOCKOFF_AMOUNT are copied
                    // unchanged.
                    if (dr["CREDIT_BASE_CURR"] != DBNull.Value) model.DEBIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                    if (dr["DEBIT_BASE_CURR"] != DBNull.Value) model.CREDIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                    if (dr["EXCHANGE_RATE"] != DBNull.Value) model.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                    if (dr["DEBIT_FOREIGN_CURR"] != DBNull.Value) model.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                    if (dr["CREDIT_FOREIGN_CURR"] != DBNull.Value) model.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());
                    if (dr["KNOCKOFF_AMOUNT"] != DBNull.Value) model.KNOCKOFF_AMOUNT = Convert.ToDouble(dr["KNOCKOFF_AMOUNT"].ToString());
                    sql = "select  ";
                    sql += " ORG_ID,  BRANCH_ID , VOUCHER_TYPE, FISCAL_YEAR, COST_CENTER_CODE, COA_CODE, SL_TYPE, SL_CODE, SL_DESCRIPTION, DEBIT_BASE_CURR,";
                    sql += " CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE ";
                    sql += " , " + DBSyntax.NVL + "(KNOCKOFF_AMOUNT,0) KNOCKOFF_AMOUNT, CREATED_BY, CREATION_DATE  ";
                    sql += "  from GL_SUB_LEDGER_DETAIL_T";
                    // Sub-ledger rows are fetched per detail line by its DETAIL_SR_NO; that serial
                    // is used only for this filter and is not copied onto the new line model.
                    sql += record.GetWhereCond + " AND DETAIL_SR_NO=" + dr["DETAIL_SR_NO"].ToString();
                    var subdtl = DB.ExecuteQuery(sql, command);
                    // Detail lines without sub-ledger rows leave SubDetails unassigned.
                    if (subdtl.Rows.Count > 0)
                    {
                        VoucherSubDetailModel[] sbmodel = new VoucherSubDetailModel[subdtl.Rows.Count];
                        for (int j = 0; j < subdtl.Rows.Count; j++)
                        {
                            DataRow subdr = subdtl.Rows[j];
                            VoucherSubDetailModel subModel = new VoucherSubDetailModel();
                            subModel.COST_CENTER_CODE = subdr["COST_CENTER_CODE"].ToString();
                            subModel.COA_CODE = subdr["COA_CODE"].ToString();
                            subModel.CURRENCY_CODE = subdr["CURRENCY_CODE"].ToString();
                            subModel.SL_TYPE = subdr["SL_TYPE"].ToString();
                            subModel.SL_CODE = subdr["SL_CODE"].ToString();
                            subModel.SL_DESCRIPTION = subdr["SL_DESCRIPTION"].ToString();
                            subModel.DOCUMENT_REFERENCE = subdr["DOCUMENT_REFERENCE"].ToString();
                            // Same swap as for the detail line, in base and foreign currency, so
                            // each sub-ledger entry mirrors its original.
                            if (subdr["DEBIT_BASE_CURR"] != DBNull.Value) subModel.CREDIT_BASE_CURR = Convert.ToDouble(subdr["DEBIT_BASE_CURR"].ToString());
                            if (subdr["CREDIT_BASE_CURR"] != DBNull.Value) subModel.DEBIT_BASE_CURR = Convert.ToDouble(subdr["CREDIT_BASE_CURR"].ToString());
                            if (subdr["EXCHANGE_RATE"] != DBNull.Value) subModel.EXCHANGE_RATE = Convert.ToDouble(subdr["EXCHANGE_RATE"].ToString());
                            if (subdr["DEBIT_FOREIGN_CURR"] != DBNull.Value) subModel.CREDIT_FOREIGN_CURR = Convert.ToDouble(subdr["DEBIT_FOREIGN_CURR"].ToString());
                            if (subdr["CREDIT_FOREIGN_CURR"] != DBNull.Value) subModel.DEBIT_FOREIGN_CURR = Convert.ToDouble(subdr["CREDIT_FOREIGN_CURR"].ToString());
                            if (subdr["KNOCKOFF_AMOUNT"] != DBNull.Value) subModel.KNOCKOFF_AMOUNT = Convert.ToDouble(subdr["KNOCKOFF_AMOUNT"].ToString());

                            if (model.REF_DTL_NO == 0)
                            {
                                // The amount handed back to the advice is the swapped debit,
                                // falling back to the swapped credit when that debit is 0: an
                                // original sub-ledger row of debit 0 and credit 250 yields 250
                                // from DEBIT_BASE_CURR, and one of debit 250 and credit 0 yields
                                // 250 from CREDIT_BASE_CURR.
                                var dtlknockoffamout = subModel.DEBIT_BASE_CURR;
                                if (subModel.DEBIT_BASE_CURR == 0 && subModel.CREDIT_BASE_CURR != 0) dtlknockoffamout = subModel.CREDIT_BASE_CURR;
                                // Only references containing '~' are passed on as advice
                                // references; the adjustment is undone on the same command, so it
                                // belongs to the same transaction as the reversal.
                                if (!string.IsNullOrEmpty(subModel.DOCUMENT_REFERENCE) && subModel.DOCUMENT_REFERENCE.Contains("~")) service.ReverseAdjustedAmountOnAdvice(subModel.DOCUMENT_REFERENCE, dtlknockoffamout, command);
                            }
                            sbmodel[j] = subModel;

                        }
                        model.SubDetails = sbmodel;
                    }
                    dtlList.Add(model);
                }
                // ReverseVoucher true travels with the model into CreateVoucher and back to the
                // caller as the sign that a reversal was written.
                NewVoucherModel.Details = dtlList.ToArray();
                NewVoucherModel.ReverseVoucher = true;
                // The new voucher is written before the original is tagged, so the tag below can
                // record the new voucher's final type, number and fiscal year.
                VoucherHeaderUtility.CreateVoucher(NewVoucherModel, command, false);

                // REVERSED_TAG 'R' is the value CheckReverseTag looks for, and REVERSAL_REF_VCH_NO
                // is stored as type-number-year of the new voucher; both are written with the
                // current user as REVERSED_BY.
                string sqls = " Update GL_VOUCHER_HEADER_T  ";
                sqls += " set  REVERSED_TAG='R',";
                sqls += " REVERSAL_REF_VCH_NO =  :REVERSAL_REF_VCH_NO,";
                sqls += "  REVERSED_BY=:REVERSED_BY,";
                sqls += "  REVERAL_DATE=" + DateNow;
                sqls += record.GetWhereCond;
                OracleParameter[] updateParameters =
                {
                    new OracleParameter("REVERSAL_REF_VCH_NO", NewVoucherModel.VOUCHER_TYPE + "-" + NewVoucherModel.VOUCHER_NO + "-" + NewVoucherModel.FISCAL_YEAR),
                    new OracleParameter("REVERSED_BY", UserGlobals.GetUserName()),
                };
                ExecuteBoundDML(sqls, updateParameters, command);
            }
            else
            {
                // Already reversed: nothing is written and the caller gets a model holding only
                // organisation, branch and type, flagged false.
                NewVoucherModel.ReverseVoucher = false;
            }
            return NewVoucherModel;
        }

        /// <summary>
        /// Returns true when the header chosen by record.GetWhereCond already carries REVERSED_TAG
        /// 'R'. A record that matches no header also returns false, so absence is not told apart
        /// from not yet reversed.
        /// </summary>
        public bool CheckReverseTag(VoucherHeaderModel record, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("SELECT REVERSED_TAG from GL_VOUCHER_HEADER_T ");
            query.Append(record.GetWhereCond);
            query.Append(" AND REVERSED_TAG = 'R'");
            var dt = DB.ExecuteQuery(query.ToString(), command);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Reverses a batch of vouchers inside one transaction on one command; the returned model
        /// is the one built for the last element only, and null when the array is empty.
        /// </summary>
        public VoucherHeaderModel ReverseReceiptBulk(VoucherHeaderModel[] record)
        {
            VoucherHeaderModel NewVoucherModel = null;
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                NewVoucherModel = ReverseReceiptBulk(record, command);
            };

            transaction.ExecuteTransaction(transBody);
            return NewVoucherModel;
        }
        /// <summary>
        /// Repeats the single-voucher reversal for each element, with two differences: the
        /// element's own VOUCHER_NO finds the original, REVERSAL_REF_VCH_NO is not consulted, and
        /// the new model starts out carrying that VOUCHER_NO until a freshly issued number replaces
        /// it. Elements already reversed are skipped with ReverseVoucher false and the loop carries
        /// on with the next.
        /// </summary>
        public VoucherHeaderModel ReverseReceiptBulk(VoucherHeaderModel[] record, OracleCommand command)
        {
            VoucherHeaderModel NewVoucherModel = null;

            foreach (VoucherHeaderModel model in record)
            {
                // A fresh knock-off service per element, used only for that element's sub-ledger
                // lines.
                KnockOffPaymentService service = new KnockOffPaymentService();
                NewVoucherModel = new VoucherHeaderModel()
                {
                    ORG_ID = model.ORG_ID,
                    BRANCH_ID = model.BRANCH_ID,
                    VOUCHER_TYPE = model.REVERSE_VOUCHER_TYPE,
                    VOUCHER_NO = model.VOUCHER_NO,
                };
                // Each element is checked separately, so a batch may mix reversed and unreversed
                // vouchers; a voucher named twice is reversed once, because the tag written on the
                // first pass is visible on the same command to the second check.
                bool ReverseTag = CheckReverseTag(model, command);
                if (ReverseTag == false)
                {
                    // As in the single reversal, the reversal date and fiscal year come from the
                    // period of the element's VOUCHER_DATE, checked before any write for this
                    // element.
                    var d = AdviceHeaderUtility.GetFreezedPeriodDate(model.ORG_ID, model.BRANCH_ID, model.VOUCHER_DATE, command);
                    var periodinfo = AdviceHeaderUtility.GetPeriodInfo(model.ORG_ID, model.BRANCH_ID, d, command);
                    PeriodSetupService.CheckForPeriodOpenFinancials(periodinfo);
                    NewVoucherModel.FISCAL_YEAR = periodinfo.FISCAL_YEAR;

                    string sql = "select ";
                    sql += " VOUCHER_DATE, VOUCHER_AMOUNT, VOUCHER_DESCRIPTION, VOUCHER_STATUS,CREATED_BY  ";
                    sql += " from GL_VOUCHER_HEADER_T " + model.GetWhereCond;
                    var dt = DB.ExecuteQuery(sql, command);
                    NewVoucherModel.VOUCHER_DATE = d;
                    NewVoucherModel.VOUCHER_AMOUNT = Convert.ToDouble(dt.Rows[0]["VOUCHER_AMOUNT"].ToString());
                    // The description uses the element's VOUCHER_NO, the same number that located
                    // the original header.
                    NewVoucherModel.VOUCHER_DESCRIPTION = "(Reversal of " + model.VOUCHER_TYPE + "-" + model.VOUCHER_NO + "-" + model.FISCAL_YEAR + ")";
                    NewVoucherModel.VOUCHER_STATUS = "A";
                    NewVoucherModel.MANUAL_TAG = "N";
                    NewVoucherModel.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(NewVoucherModel, command);
                    NewVoucherModel.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(NewVoucherModel, VoucherHeaderUtility.RefNoKey, command);
                    NewVoucherModel.CREATED_BY = UserGlobals.GetUserName();
                    NewVoucherModel.VERIFIED_BY = UserGlobals.GetUserName();


                    sql = "select  ";
                    sql += " DETAIL_SR_NO, COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE , DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE ";
                    sql += " ,EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, " + DBSyntax.NVL + "(KNOCKOFF_AMOUNT,0) KNOCKOFF_AMOUNT,DOCUMENT_REFERENCE   ";
                    sql += " ,POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,LOB,LOCATION,EMPLOYEE,CHANNEL,AGENT   ";
                    sql += " from GL_VOUCHER_DETAIL_T ";
                    sql += model.GetWhereCond;
                    // Lines are read in DETAIL_SR_NO order and mirrored exactly as in the single
                    // reversal: each debit becomes a credit and each credit a debit, in base and
                    // foreign currency.
                    sql += " order by DETAIL_SR_NO ";
                    var dtl = DB.ExecuteQuery(sql, command);
                    List<VoucherDetailModel> dtlList = new List<VoucherDetailModel>();
                    for (int i = 0; i < dtl.Rows.Count; i++)
                    {
                        DataRow dr = dtl.Rows[i];
                        var dtlmodel = new VoucherDetailModel();
                        dtlmodel.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                        dtlmodel.DOCUMENT_REFERENCE = dr["DOCUMENT_REFERENCE"].ToString();
                        dtlmodel.ROW_DESCRIPTION = dr["ROW_DESCRIPTION"].ToString();
                        dtlmodel.COA_CODE = dr["COA_CODE"].ToString();
                        dtlmodel.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                        dtlmodel.POLICY_YEAR = dr["POLICY_YEAR"].ToString() ?? "";
                        dtlmodel.POLICY_NO = dr["POLICY_NO"].ToString() ?? "";
                        dtlmodel.ENDORSEMENT_NO = dr["ENDORSEMENT_NO"].ToString() ?? "";
                        dtlmodel.CLAIM_NO = dr["CLAIM_NO"].ToString() ?? "";
                        dtlmodel.BU = dr["BU"].ToString() ?? "";
                        dtlmodel.LOB = dr["LOB"].ToString() ?? "";
                        dtlmodel.LOCATION = dr["LOCATION"].ToString() ?? "";
                        dtlmodel.EMPLOYEE = dr["EMPLOYEE"].ToString() ?? "";
                        dtlmodel.CHANNEL = dr["CHANNEL"].ToString() ?? "";
                        dtlmodel.AGENT = dr["AGENT"].ToString() ?? "";
                        if (dr["CREDIT_BASE_CURR"] != DBNull.Value) dtlmodel.DEBIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                        if (dr["DEBIT_BASE_CURR"] != DBNull.Value) dtlmodel.CREDIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                        if (dr["EXCHANGE_RATE"] != DBNull.Value) dtlmodel.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                        if (dr["DEBIT_FOREIGN_CURR"] != DBNull.Value) dtlmodel.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                        if (dr["CREDIT_FOREIGN_CURR"] != DBNull.Value) dtlmodel.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());
                        if (dr["KNOCKOFF_AMOUNT"] != DBNull.Value) dtlmodel.KNOCKOFF_AMOUNT = Convert.ToDouble(dr["KNOCKOFF_AMOUNT"].ToString());
                        sql = "select  ";
                        sql += " ORG_ID,  BRANCH_ID , VOUCHER_TYPE, FISCAL_YEAR, COST_CENTER_CODE, COA_CODE, SL_TYPE, SL_CODE, SL_DESCRIPTION, DEBIT_BASE_CURR,";
                        sql += " CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE ";
                        sql += " , " + DBSyntax.NVL + "(KNOCKOFF_AMOUNT,0) KNOCKOFF_AMOUNT, CREATED_BY, CREATION_DATE  ";
                        sql += "  from GL_SUB_LEDGER_DETAIL_T";
                        // The original line's DETAIL_SR_NO is concatenated into the filter so only
                        // that line's sub-ledger rows come back.
                        sql += model.GetWhereCond + " AND DETAIL_SR_NO=" + dr["DETAIL_SR_NO"].ToString();
                        var subdtl = DB.ExecuteQuery(sql, command);
                        if (subdtl.Rows.Count > 0)
                        {
                            VoucherSubDetailModel[] sbmodel = new VoucherSubDetailModel[subdtl.Rows.Count];
                            for (int j = 0; j < subdtl.Rows.Count; j++)
                            {
                                DataRow subdr = subdtl.Rows[j];
                                VoucherSubDetailModel subModel = new VoucherSubDetailModel();
                                subModel.COST_CENTER_CODE = subdr["COST_CENTER_CODE"].ToString();
                                subModel.COA_CODE = subdr["COA_CODE"].ToString();
                                subModel.CURRENCY_CODE = subdr["CURRENCY_CODE"].ToString();
                                subModel.SL_TYPE = subdr["SL_TYPE"].ToString();
                                subModel.SL_CODE = subdr["SL_CODE"].ToString();
                                subModel.SL_DESCRIPTION = subdr["SL_DESCRIPTION"].ToString();
                                subModel.DOCUMENT_REFERENCE = subdr["DOCUMENT_REFERENCE"].ToString();
                                if (subdr["DEBIT_BASE_CURR"] != DBNull.Value) subModel.CREDIT_BASE_CURR = Convert.ToDouble(subdr["DEBIT_BASE_CURR"].ToString());
                                if (subdr["CREDIT_BASE_CURR"] != DBNull.Value) subModel.DEBIT_BASE_CURR = Convert.ToDouble(subdr["CREDIT_BASE_CURR"].ToString());
                                if (subdr["EXCHANGE_RATE"] != DBNull.Value) subModel.EXCHANGE_RATE = Convert.ToDouble(subdr["EXCHANGE_RATE"].ToString());
                                if (subdr["DEBIT_FOREIGN_CURR"] != DBNull.Value) subModel.CREDIT_FOREIGN_CURR = Convert.ToDouble(subdr["DEBIT_FOREIGN_CURR"].ToString());
                                if (subdr["CREDIT_FOREIGN_CURR"] != DBNull.Value) subModel.DEBIT_FOREIGN_CURR = Convert.ToDouble(subdr["CREDIT_FOREIGN_CURR"].ToString());
                                if (subdr["KNOCKOFF_AMOUNT"] != DBNull.Value) subModel.KNOCKOFF_AMOUNT = Convert.ToDouble(subdr["KNOCKOFF_AMOUNT"].ToString());

                                if (dtlmodel.REF_DTL_NO == 0)
                                {
                                    // Same fallback as in the single reversal: swapped debit
                                    // first, swapped credit when the debit is 0, and only '~'
                                    // references reach ReverseAdjustedAmountOnAdvice.
                                    var dtlknockoffamout = subModel.DEBIT_BASE_CURR;
                                    if (subModel.DEBIT_BASE_CURR == 0 && subModel.CREDIT_BASE_CURR != 0) dtlknockoffamout = subModel.CREDIT_BASE_CURR;
                                    if (!string.IsNullOrEmpty(subModel.DOCUMENT_REFERENCE) && subModel.DOCUMENT_REFERENCE.Contains("~")) service.ReverseAdjustedAmountOnAdvice(subModel.DOCUMENT_REFERENCE, dtlknockoffamout, command);
                                }


                                sbmodel[j] = subModel;

                            }
                            dtlmodel.SubDetails = sbmodel;
                        }
                        dtlList.Add(dtlmodel);
                    }
                    NewVoucherModel.Details = dtlList.ToArray();
                    NewVoucherModel.ReverseVoucher = true;


                    // Creating the reversal precedes the tag update so the tag can record the new
                    // voucher's number.
                    VoucherHeaderUtility.CreateVoucher(NewVoucherModel, command, false);

                    string sqls = " Update GL_VOUCHER_HEADER_T  ";
                    sqls += " set  REVERSED_TAG='R',";
                    sqls += " REVERSAL_REF_VCH_NO =  :REVERSAL_REF_VCH_NO,";
                    sqls += "  REVERSED_BY=:REVERSED_BY,";
                    sqls += "  REVERAL_DATE=" + DateNow;
                    sqls += model.GetWhereCond;
                    OracleParameter[] updateParameters =
                    {
                        new OracleParameter("REVERSAL_REF_VCH_NO", NewVoucherModel.VOUCHER_TYPE + "-" + NewVoucherModel.VOUCHER_NO + "-" + NewVoucherModel.FISCAL_YEAR),
                        new OracleParameter("REVERSED_BY", UserGlobals.GetUserName()),
                    };
                    // Tags this element's original with 'R', which is also what stops a later
                    // element naming the same voucher from reversing it again in this batch.
                    ExecuteBoundDML(sqls, updateParameters, command);
                }
                else
                {
                    NewVoucherModel.ReverseVoucher = false;
                }

            }
            // Only the last element's model is returned, so outcomes of earlier elements are not
            // reported to the caller.
            return NewVoucherModel;
        }

        /// <summary>
        /// Runs VoucherHeaderUtility.VerifyVoucher for one voucher; this method adds only a
        /// transaction of its own around that call.
        /// </summary>
        public void UpdateVoucherVerifyStatus(VoucherHeaderModel recoord)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                VoucherHeaderUtility.VerifyVoucher(recoord, command);
            };

            transaction.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Same transaction wrapper around BulkVerifyVoucher, which is handed a single header
        /// model.
        /// </summary>
        public void BulkUpdateHeaderVerify(VoucherHeaderModel recoord)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                VoucherHeaderUtility.BulkVerifyVoucher(recoord, command);
            };

            transaction.ExecuteTransaction(transBody);
        }

        /// <summary>
        /// Returns the zero-based position of key in the dictionary's enumeration, or -1 when
        /// absent. With the month tables below the empty key sits at 0, so "Jan" gives 1 and "Apr"
        /// gives 4; matching is exact and case-sensitive, so "APR" gives -1.
        /// </summary>
        public int GetDictKeyPos(Dictionary<string, string> d, string key)
        {

            for (int i = 0; i < d.Count; i++)
            {
                // ElementAt enumerates from the start on every call, so the work grows with the
                // square of the count; for the thirteen-entry month tables this is negligible.
                if (d.ElementAt(i).Key == key)
                    return i;
            }
            return -1;

        }


        /// <summary>
        /// Reports whether any voucher of the period's organisation and branch, dated within the
        /// period, still has status 'D' or 'V'; any other status does not count. The bounds are the
        /// text GetPeriods produced with DateFormats.DD_MON_YYYY_DASH, quoted for the database to
        /// convert, and both ends are inclusive.
        /// </summary>
        public bool UnPostedVouchersExists(PeriodSetupDataModel PeriodInfo, OracleCommand command)
        {
            var sql = "SELECT voucher_No, VOUCHER_STATUS FROM GL_VOUCHER_HEADER_T  ";
            sql += " where   ";
            // trunc drops the time of day, so a voucher stamped late on the last day still falls
            // within TO_DATE.
            sql += " trunc(voucher_date) between '" + PeriodInfo.FROM_DATE + "' and '" + PeriodInfo.TO_DATE + "'  ";
            sql += " And ORG_ID =" + PeriodInfo.ORG_ID + "  ";
            sql += " AND BRANCH_ID = " + PeriodInfo.BRANCH_ID;
            var vhdRows = DB.ExecuteQuery(sql, command);
            int count = 0;
            foreach (DataRow dr in vhdRows.Rows)
            {
                // The status filter is applied in C# over all of the period's vouchers; one
                // matching row is enough for the result to be true.
                if (dr["VOUCHER_STATUS"].ToString() == "D" || dr["VOUCHER_STATUS"].ToString() == "V")
                {
                    count++;
                }
            }
            return count > 0 ? true : false;
        }

        /// <summary>
        /// Same test on advice headers: true when any advice of the period's organisation and
        /// branch dated between the period bounds has ADVICE_STATUS 'D' or 'V'.
        /// </summary>
        public bool UnPostedAdviceExists(PeriodSetupDataModel PeriodInfo, OracleCommand command)
        {
            var sql = "SELECT ADVICE_NO, ADVICE_STATUS FROM GL_ADVICE_HEADER_T   ";
            sql += " where   ";
            sql += " advice_date between '" + PeriodInfo.FROM_DATE + "' and '" + PeriodInfo.TO_DATE + "'   ";
            sql += " And ORG_ID =" + PeriodInfo.ORG_ID + "   ";
            sql += " AND BRANCH_ID = " + PeriodInfo.BRANCH_ID;
            var ahdRows = DB.ExecuteQuery(sql, command);
            int count = 0;
            foreach (DataRow dr in ahdRows.Rows)
            {
                if (dr["ADVICE_STATUS"].ToString() == "D" || dr["ADVICE_STATUS"].ToString() == "V")
                {
                    count++;
                }
            }
            return count > 0 ? true : false;

        }

        /// <summary>
        /// Loads the GL periods of one organisation, branch and fiscal year with bound filters.
        /// Dates come back as text in DateFormats.DD_MON_YYYY_DASH, the form the two unposted
        /// checks then quote into their own SQL. There is no ORDER BY, so the order of the list is
        /// whatever the database returns.
        /// </summary>
        public List<PeriodSetupDataModel> GetPeriods(string OrgId, string BranchId, string FiscalYear, OracleCommand command)
        {

            List<PeriodSetupDataModel> listPeriods = new List<PeriodSetupDataModel>();
            StringBuilder query = new StringBuilder("select ")
                .Append(" ORG_ID,BRANCH_ID,FISCAL_YEAR,PERIOND_NUMBER,START_PERIOD,STATUS,FREEZE_TAG, to_char(FROM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') FROM_DATE, to_char(TO_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') TO_DATE ")
                .Append(" From GL_PERIOD_SETUP_T where ORG_ID= :ORG_ID and BRANCH_ID = :BRANCH_ID And FISCAL_YEAR=:FISCAL_YEAR ");

            OracleParameter[] parameters =
            {
                new OracleParameter("ORG_ID", OrgId),
                 new OracleParameter("BRANCH_ID", BranchId),
                new OracleParameter("FISCAL_YEAR", FiscalYear),
            };

            var result = DB.ExecuteQuery(query.ToString(), parameters, command);
            // An empty result is an error rather than an empty list, so DeletePeriods fails with
            // this message for a year without periods.
            if (result.Rows.Count == 0) throw new CustomException("No GL period found ");

            foreach (DataRow dr in result.Rows)
            {
                PeriodSetupDataModel model = new PeriodSetupDataModel();
                model.ORG_ID = dr["ORG_ID"].ToString();
                model.BRANCH_ID = dr["BRANCH_ID"].ToString();
                model.FISCAL_YEAR = dr["FISCAL_YEAR"].ToString();
                model.PERIOND_NUMBER = dr["PERIOND_NUMBER"].ToString();
                model.START_PERIOD = dr["START_PERIOD"].ToString();
                // STATUS and FREEZE_TAG land in GL_STATUS and GL_FREEZE_TAG; GetPeriodsGLAS fills
                // the same two fields from the underwriting columns.
                model.GL_STATUS = dr["STATUS"].ToString();
                model.GL_FREEZE_TAG = dr["FREEZE_TAG"].ToString();
                model.FROM_DATE = dr["FROM_DATE"].ToString();
                model.TO_DATE = dr["TO_DATE"].ToString();
                listPeriods.Add(model);
            }
            return listPeriods;
        }

        /// <summary>
        /// Underwriting counterpart of GetPeriods, reading TK_PERIOD_SETUP_T and additionally
        /// filtered and keyed by APPLICATION_ID. The select aliases UNDWT_STATUS and
        /// UNDWT_FREEZE_TAG to STATUS and FREEZE_TAG so the mapping matches GetPeriods; claim
        /// status columns are not read.
        /// </summary>
        public List<PeriodSetupDataModel> GetPeriodsGLAS(string OrgId, string BranchId, string FiscalYear, string ApplicationId, OracleCommand command)
        {

            List<PeriodSetupDataModel> listPeriods = new List<PeriodSetupDataModel>();
            StringBuilder query = new StringBuilder("select ")
                .Append(" ORG_ID,BRANCH_ID,FISCAL_YEAR,PERIOND_NUMBER,START_PERIOD,UNDWT_STATUS STATUS,UNDWT_FREEZE_TAG FREEZE_TAG, to_char(FROM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') FROM_DATE, to_char(TO_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') TO_DATE,APPLICATION_ID ")
                .Append(" From TK_PERIOD_SETUP_T where ORG_ID= :ORG_ID and BRANCH_ID = :BRANCH_ID And FISCAL_YEAR=:FISCAL_YEAR and APPLICATION_ID=:APPLICATION_ID ");

            OracleParameter[] parameters =
            {
                new OracleParameter("ORG_ID", OrgId),
                 new OracleParameter("BRANCH_ID", BranchId),
                new OracleParameter("FISCAL_YEAR", FiscalYear),
                new OracleParameter("APPLICATION_ID", ApplicationId),
            };

            var result = DB.ExecuteQuery(query.ToString(), parameters, command);
            // As with GetPeriods, no rows is an error, so DeleteGLASPeriods stops with this
            // message when nothing was generated.
            if (result.Rows.Count == 0) throw new CustomException("No Underwriting period found ");

            foreach (DataRow dr in result.Rows)
            {
                PeriodSetupDataModel model = new PeriodSetupDataModel();
                model.ORG_ID = dr["ORG_ID"].ToString();
                model.BRANCH_ID = dr["BRANCH_ID"].ToString();
                model.FISCAL_YEAR = dr["FISCAL_YEAR"].ToString();
                model.PERIOND_NUMBER = dr["PERIOND_NUMBER"].ToString();
                model.START_PERIOD = dr["START_PERIOD"].ToString();
                model.GL_STATUS = dr["STATUS"].ToString();
                model.GL_FREEZE_TAG = dr["FREEZE_TAG"].ToString();
                model.FROM_DATE = dr["FROM_DATE"].ToString();
                model.TO_DATE = dr["TO_DATE"].ToString();
                model.APPLICATION_ID = dr["APPLICATION_ID"].ToString();
                listPeriods.Add(model);
            }
            return listPeriods;
        }

        /// <summary>
        /// Removes all GL periods of a fiscal year, but only after every period passes both
        /// unposted checks. The checks run first and throw on the first period holding a voucher or
        /// advice with status 'D' or 'V', naming its period number, so nothing is deleted in that
        /// case; the delete itself uses GetWhereCondforGLWithoutPeriodNo.
        /// </summary>
        public void DeletePeriods(PeriodSetupDataModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                // GetPeriods throws when the year has no periods, so deleting an ungenerated year
                // fails with that message instead of deleting nothing.
                var periods = GetPeriods(record.ORG_ID, record.BRANCH_ID, record.FISCAL_YEAR, command);
                foreach (var PeriodInfo in periods)
                {
                    bool doc1 = UnPostedVouchersExists(PeriodInfo, command);
                    bool doc2 = UnPostedAdviceExists(PeriodInfo, command);
                        // Both checks have already run for this period, so either finding alone is
                        // enough to stop before the delete.
                        if ( doc1 | doc2)
                            throw new CustomException("Period Cannot be closed because unposted vouchers/advices found in period no. " + PeriodInfo.PERIOND_NUMBER);

                }

                string query = "delete from GL_PERIOD_SETUP_T " + record.GetWhereCondforGLWithoutPeriodNo;
                DB.ExecuteDML(query, command);
            };

            transaction.ExecuteTransaction(transBody);
        }

        /// <summary>Refuses a fiscal year whose periods the organisation and branch already have.</summary>
        private static void CheckPeriodsNotGenerated(PeriodSetupDataModel record, OracleCommand command)
        {
            string query = "select *   from GL_PERIOD_SETUP_T where FISCAL_YEAR= :FISCAL_YEAR AND ORG_ID=:ORG_ID AND BRANCH_ID =:BRANCH_ID";
            OracleParameter[] selectParameters =
            {
                new OracleParameter("FISCAL_YEAR", record.FISCAL_YEAR),
                new OracleParameter("ORG_ID", record.ORG_ID),
                new OracleParameter("BRANCH_ID", record.BRANCH_ID),
            };
            DataTable dt = DB.ExecuteQuery(query, selectParameters, command);
            // Any existing row blocks generation, so a partly generated year has to be deleted
            // before it can be generated again.
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("Periods already generated for that fiscal year");
            }
        }

        /// <summary>
        /// Creates the twelve monthly GL periods of a fiscal year in one transaction, after
        /// CheckPeriodsNotGenerated. Every period is derived from record.FROM_DATE, which has to be
        /// text in DateFormats.DD_MM_YYYY: period n starts n-1 months after it and ends the day
        /// before n months after it. All periods start with STATUS 'N'.
        /// </summary>
        public void GeneratePeriods(PeriodSetupDataModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                CheckPeriodsNotGenerated(record, command);


                // i runs from 0 to 11 and the period number j is i+1; only period 1 is marked as
                // the start period.
                for (int i = 0; i < 12; i++)
                {

                    string startperiod = "N";
                    if (i == 0)
                    {
                        startperiod = "Y";
                    }
                    int j = i + 1;
                    string query = "Insert into GL_PERIOD_SETUP_T (ORG_ID, BRANCH_ID, FISCAL_YEAR, PERIOND_NUMBER, FROM_DATE, TO_DATE, STATUS, CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,START_PERIOD)";
                    query += "values (:ORG_ID,:BRANCH_ID,:FISCAL_YEAR," + j.ToString();
                    // Worked example with FROM_DATE on the first of a month M: i = 0 gives the
                    // first to the last day of M, and i = 11 gives the first of the month eleven
                    // months later to the day before the first of M in the following year.
                    // ADD_MONTHS handles month lengths, so February gets 28 or 29 days without any
                    // leap-year code here.
                    query += ",trunc(ADD_MONTHS(TO_DATE(:FROM_DATE,'" + DateFormats.DD_MM_YYYY + "')," + i.ToString() + ")), trunc(ADD_MONTHS(TO_DATE(:FROM_DATE_TO,'" + DateFormats.DD_MM_YYYY + "')," + j.ToString() + ")-1) ,'N','" + UserGlobals.GetUserName() + "'," + DateNow + ",'" + UserGlobals.GetUserName() + "'," + DateNow + ",'" + startperiod + "')";
                    // FROM_DATE and FROM_DATE_TO carry the same value, one for each of the two
                    // TO_DATE conversions in the statement.
                    OracleParameter[] insertParameters =
                    {
                        new OracleParameter("ORG_ID", record.ORG_ID),
                        new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                        new OracleParameter("FISCAL_YEAR", record.FISCAL_YEAR),
                        new OracleParameter("FROM_DATE", record.FROM_DATE),
                        new OracleParameter("FROM_DATE_TO", record.FROM_DATE),
                    };
                    ExecuteBoundDML(query, insertParameters, command);
                }

            };

            transaction.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Builds the twelve GL periods from a month table instead of date arithmetic. The second
        /// dash-separated part of record.FROM_DATE has to be one of the three-letter keys below
        /// exactly as written, such as "Apr". Each period runs from the 1st to the table's last day
        /// of its month, with February given 29 days in leap years, and all values are concatenated
        /// into the SQL rather than bound.
        /// </summary>
        public void GeneratePeriodsBK(PeriodSetupDataModel record) //Backup
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                // Keys are month abbreviations and values day counts; with the empty key at
                // position 0, January sits at position 1.
                Dictionary<string, string> months = new Dictionary<string, string>();
                months.Add("", "31");
                months.Add("Jan", "31");
                months.Add("Feb", "28");
                months.Add("Mar", "31");
                months.Add("Apr", "30");
                months.Add("May", "31");
                months.Add("Jun", "30");
                months.Add("Jul", "31");
                months.Add("Aug", "31");
                months.Add("Sep", "30");
                months.Add("Oct", "31");
                months.Add("Nov", "30");
                months.Add("Dec", "31");

                // finalmonths ends up holding the twelve months in fiscal order after its own
                // empty entry at position 0, each valued as "days-year"; the insert loop reads
                // positions 1 to 12 as period numbers 1 to 12.
                Dictionary<string, string> finalmonths = new Dictionary<string, string>();
                finalmonths.Add("", "");
                // For a FROM_DATE laid out like "01-Apr-..." this gives "Apr"; any other layout
                // leaves the month lookups below without a match.
                string monthkey = record.FROM_DATE.Split('-')[1];
                var monthval = months.FirstOrDefault(x => x.Key == monthkey).Value;
                finalmonths.Add(monthkey, monthval + "-" + record.FISCAL_YEAR);
                // Months from the start month to December are stamped with FISCAL_YEAR and those
                // before it, from January, with FISCAL_YEAR + 1. With a start of Apr and fiscal
                // year Y, Apr to Dec get Y and Jan to Mar get Y+1; the empty entry at position 0
                // is already present and is skipped.
                var indexpos = GetDictKeyPos(months, monthkey);
                for (int i = indexpos; i < months.Count; i++)
                {
                    var month = months.ElementAt(i);
                    if (finalmonths.ContainsKey(month.Key))
                    {

                    }
                    else
                    {
                        finalmonths.Add(month.Key, month.Value + "-" + record.FISCAL_YEAR);
                    }
                }
                for (int i = 0; i < indexpos; i++)
                {
                    var month = months.ElementAt(i);
                    if (finalmonths.ContainsKey(month.Key))
                    {

                    }
                    else
                    {
                        // FISCAL_YEAR has to parse as an integer here, since the months preceding
                        // the start month take the following year.
                        finalmonths.Add(month.Key, month.Value + "-" + (int.Parse(record.FISCAL_YEAR) + 1).ToString());
                    }
                }
                // The existing-period check runs after the month table is built but before the
                // first insert.
                CheckPeriodsNotGenerated(record, command);

                for (int i = 1; i < finalmonths.Count; i++)
                {

                    string query = "Insert into GL_PERIOD_SETUP_T (ORG_ID, BRANCH_ID, FISCAL_YEAR, PERIOND_NUMBER, FROM_DATE, TO_DATE, STATUS, CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,START_PERIOD)";
                    var val = finalmonths.ElementAt(i);
                    string startperiod = "Y";
                    if (i > 1)
                    {
                        startperiod = "N";
                    }
                    var mnth = val.Value.Split('-');
                    bool leapyear = false;
                    // Gregorian leap-year rule on the month's own year: divisible by 4 and not by
                    // 100, or divisible by 400. A February in a year divisible by 4 but not 100
                    // therefore ends on the 29th, while one in a year divisible by 100 but not 400
                    // keeps 28.
                    if (((int.Parse(mnth[1]) % 4 == 0) && (int.Parse(mnth[1]) % 100 != 0)) || (int.Parse(mnth[1]) % 400 == 0))
                    {
                        leapyear = true;
                    }
                    var ldate = mnth[0] + "-" + val.Key + "-" + mnth[1];
                    if (leapyear && val.Key == "Feb")
                    {
                        ldate = "29-" + val.Key + "-" + mnth[1];
                    }
                    // Both dates go in as quoted text like "01-Apr-Y" and "30-Apr-Y", left to the
                    // database to convert.
                    var fdate = "01-" + val.Key + "-" + mnth[1];
                    query += "values (" + record.ORG_ID + "," + record.BRANCH_ID + ",'" + record.FISCAL_YEAR + "'," + i.ToString();
                    query += ",'" + fdate + "','" + ldate + "','N','" + UserGlobals.GetUserName() + "'," + DateNow + ",'" + UserGlobals.GetUserName() + "'," + DateNow + ",'" + startperiod + "')";

                    DB.ExecuteDML(query, command);
                }

            };

            transaction.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Removes all underwriting periods of a fiscal year and application after checking that no
        /// period holds unposted documents. A document counts when its issue date lies within the
        /// period bounds, its record_type is 'O' and its POSTING_TAG is not 'Y', a missing tag
        /// being treated as 'N' through NVL. The first offending period stops the whole operation
        /// before the delete runs.
        /// </summary>
        public void DeleteGLASPeriods(PeriodSetupDataModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                var periods = GetPeriodsGLAS(record.ORG_ID, record.BRANCH_ID, record.FISCAL_YEAR, record.APPLICATION_ID, command);
                foreach (var PeriodInfo in periods)
                {
                    // The period bounds are the DD_MON_YYYY_DASH text from GetPeriodsGLAS quoted
                    // into the SQL; organisation, application and branch are concatenated
                    // unquoted.
                    StringBuilder query1 = new StringBuilder("SELECT GDH_DOC_REFERENCE_NO ROWCOUNT FROM TK_DOC_HEADER_T where GDH_ISSUE_DATE between '")
                   .Append(PeriodInfo.FROM_DATE).Append("' and '")
                       .Append(PeriodInfo.TO_DATE).Append("' And ORG_ID =")
                       .Append(PeriodInfo.ORG_ID).Append(" AND APPLICATION_ID =")
                       .Append(PeriodInfo.APPLICATION_ID).Append(" AND BRANCH_ID =")
                        .Append(PeriodInfo.BRANCH_ID)
                        .Append(" and record_type='O' and  " + DBSyntax.NVL + "(POSTING_TAG,'N') <> 'Y'");
                    var dtResult = DB.ExecuteQuery(query1.ToString(), command);
                    if (dtResult.Rows.Count > 0)
                        throw new CustomException("Unposted Documents Exists in period no. " + PeriodInfo.PERIOND_NUMBER);
                }
                // Deletes the rows matching record.GetWhereCondWithoutPeriodNo, the same filter
                // GenerateGLASPeriods uses to detect existing periods.
                string query = "delete from TK_PERIOD_SETUP_T " + record.GetWhereCondWithoutPeriodNo;
                DB.ExecuteDML(query, command);
            };

            transaction.ExecuteTransaction(transBody);
        }

        /// <summary>
        /// Creates the twelve underwriting periods of a fiscal year with the same month-table
        /// method as GeneratePeriodsBK, but in TK_PERIOD_SETUP_T. ORG_ID, FISCAL_YEAR,
        /// APPLICATION_ID and BRANCH_ID are bound, and both CLAIM_STATUS and UNDWT_STATUS start at
        /// 'N'. It refuses to run when record.GetWhereCondWithoutPeriodNo already matches any row.
        /// </summary>
        public void GenerateGLASPeriods(PeriodSetupDataModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string query = "select *   from TK_PERIOD_SETUP_T " + record.GetWhereCondWithoutPeriodNo;
                DataTable dt = DB.ExecuteQuery(query, command);
                if (dt.Rows.Count > 0)
                {
                    throw new CustomException("Periods already generated for that fiscal year");
                }

                Dictionary<string, string> months = new Dictionary<string, string>();
                months.Add("", "31");
                months.Add("Jan", "31");
                months.Add("Feb", "28");
                months.Add("Mar", "31");
                months.Add("Apr", "30");
                months.Add("May", "31");
                months.Add("Jun", "30");
                months.Add("Jul", "31");
                months.Add("Aug", "31");
                months.Add("Sep", "30");
                months.Add("Oct", "31");
                months.Add("Nov", "30");
                months.Add("Dec", "31");

                Dictionary<string, string> finalmonths = new Dictionary<string, string>();
                finalmonths.Add("", "");
                // The second dash-separated part of record.FROM_DATE has to be a key below such as
                // "Jan"; otherwise GetDictKeyPos returns -1 and ElementAt(-1) in the first loop
                // throws ArgumentOutOfRangeException.
                string monthkey = record.FROM_DATE.Split('-')[1];
                var monthval = months.FirstOrDefault(x => x.Key == monthkey).Value;
                finalmonths.Add(monthkey, monthval + "-" + record.FISCAL_YEAR);
                // Example with start month Oct and fiscal year Y: positions 10 to 12 (Oct, Nov,
                // Dec) get Y and positions 1 to 9 (Jan to Sep) get Y+1, so periods 1 to 12 run Oct
                // through Sep.
                var indexpos = GetDictKeyPos(months, monthkey);
                for (int i = indexpos; i < months.Count; i++)
                {
                    var month = months.ElementAt(i);
                    if (!finalmonths.ContainsKey(month.Key))
                    {
                        finalmonths.Add(month.Key, month.Value + "-" + record.FISCAL_YEAR);
                    }
                }
                for (int i = 0; i < indexpos; i++)
                {
                    var month = months.ElementAt(i);
                    if (!finalmonths.ContainsKey(month.Key))
                    {
                        finalmonths.Add(month.Key, month.Value + "-" + (int.Parse(record.FISCAL_YEAR) + 1).ToString());
                    }
                }

                // Positions 1 to 12 of finalmonths become period numbers 1 to 12, and only period
                // 1 gets START_PERIOD 'Y', which GetPeriodsData later looks for.
                for (int i = 1; i < finalmonths.Count; i++)
                {

                    // The query variable from the existence check is reused and overwritten for
                    // each insert.
                    query = "Insert into TK_PERIOD_SETUP_T (ORG_ID, FISCAL_YEAR, PERIOND_NUMBER, FROM_DATE, TO_DATE, CLAIM_STATUS, UNDWT_STATUS, CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,START_PERIOD, APPLICATION_ID, BRANCH_ID)";
                    var val = finalmonths.ElementAt(i);
                    string startperiod = "Y";
                    if (i > 1)
                    {
                        startperiod = "N";
                    }
                    var mnth = val.Value.Split('-');
                    bool leapyear = false;
                    // Same leap-year rule as GeneratePeriodsBK; only the February end date is
                    // affected.
                    if (((int.Parse(mnth[1]) % 4 == 0) && (int.Parse(mnth[1]) % 100 != 0)) || (int.Parse(mnth[1]) % 400 == 0))
                    {
                        leapyear = true;
                    }
                    var ldate = mnth[0] + "-" + val.Key + "-" + mnth[1];
                    if (leapyear && val.Key == "Feb")
                    {
                        ldate = "29-" + val.Key + "-" + mnth[1];
                    }
                    // Dates go in as quoted text such as "01-Feb-Y" with "28-Feb-Y" or "29-Feb-Y";
                    // the user name and date text are concatenated too, while the four keys are
                    // bound by name.
                    var fdate = "01-" + val.Key + "-" + mnth[1];
                    query += "values (:ORG_ID,:FISCAL_YEAR," + i.ToString();
                    query += ",'" + fdate + "','" + ldate + "','N','N','" + UserGlobals.GetUserName() + "'," + DateNow + ",'" + UserGlobals.GetUserName() + "'," + DateNow + ",'" + startperiod + "',:APPLICATION_ID,:BRANCH_ID)";
                    OracleParameter[] insertParameters =
                    {
                        new OracleParameter("ORG_ID", record.ORG_ID),
                        new OracleParameter("FISCAL_YEAR", record.FISCAL_YEAR),
                        new OracleParameter("APPLICATION_ID", record.APPLICATION_ID),
                        new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                    };
                    ExecuteBoundDML(query, insertParameters, command);
                }

            };

            transaction.ExecuteTransaction(transBody);
        }


        /// <summary>
        /// Approval wrapper: passes the model and false to VoucherHeaderUtility.ApproveVoucher
        /// inside a transaction of its own and adds nothing else.
        /// </summary>
        public void UpdateVoucherApproveStatus(VoucherHeaderModel recoord)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                VoucherHeaderUtility.ApproveVoucher(recoord, command, false);
            };

            transaction.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Bulk counterpart of the approval wrapper, handing a single header model and false to
        /// BulkApproveVoucher.
        /// </summary>
        public void BulksUpdateHeaderApproval(VoucherHeaderModel recoord)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                VoucherHeaderUtility.BulkApproveVoucher(recoord, command, false);
            };

            transaction.ExecuteTransaction(transBody);
        }

        /// <summary>
        /// Sets the header to the caller's VOUCHER_STATUS with canceller and date, then appends a
        /// row to the approval history in the same transaction. The status value is whatever the
        /// record carries, and ACTION_TYPE, ACTION and ACTION_COMMENTS also come from the caller.
        /// </summary>
        public void UpdateVoucherCancelSatus(VoucherHeaderModel recoord)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string query = "Update GL_VOUCHER_HEADER_T  ";
                query += "  set VOUCHER_STATUS=:VOUCHER_STATUS,";
                query += "  CANCELED_BY=:CANCELED_BY,";
                query += "  CANCEL_DATE=" + DateNow;
                query += recoord.GetWhereCond;
                OracleParameter[] updateParameters =
                {
                    new OracleParameter("VOUCHER_STATUS", recoord.VOUCHER_STATUS),
                    new OracleParameter("CANCELED_BY", UserGlobals.GetUserName()),
                };
                ExecuteBoundDML(query, updateParameters, command);

                // History serials run per voucher: NVL turns no earlier rows into 0, so the first
                // entry gets S_NO 1 and one following an existing maximum of 3 gets 4.
                string sql = "select " + DBSyntax.NVL + "(max(S_NO),0) S_NO from GL_VOUCHER_APPROVAL_HISTORY_T";
                sql += recoord.GetWhereCond;
                var dt = DB.ExecuteQuery(sql, command);
                // Rows[0] always exists because an aggregate without GROUP BY returns one row;
                // reading the maximum and inserting the next value happen on the same command in
                // one transaction.
                int SNO = int.Parse(dt.Rows[0]["S_NO"].ToString()) + 1;
                string insert = " Insert into GL_VOUCHER_APPROVAL_HISTORY_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, S_NO, ACTION_TYPE, ACTION, ACTION_BY, ACTION_DATE, ACTION_COMMENTS)";
                insert += " Values (:ORG_ID,:BRANCH_ID,:VOUCHER_TYPE,:FISCAL_YEAR,:VOUCHER_NO,:S_NO,:ACTION_TYPE,:ACTION,:ACTION_BY," + DateNow + ",:ACTION_COMMENTS)";
                OracleParameter[] insertParameters =
                {
                    new OracleParameter("ORG_ID", recoord.ORG_ID),
                    new OracleParameter("BRANCH_ID", recoord.BRANCH_ID),
                    new OracleParameter("VOUCHER_TYPE", recoord.VOUCHER_TYPE),
                    new OracleParameter("FISCAL_YEAR", recoord.FISCAL_YEAR),
                    new OracleParameter("VOUCHER_NO", recoord.VOUCHER_NO),
                    new OracleParameter("S_NO", SNO),
                    new OracleParameter("ACTION_TYPE", recoord.ACTION_TYPE),
                    new OracleParameter("ACTION", recoord.ACTION),
                    new OracleParameter("ACTION_BY", UserGlobals.GetUserName()),
                    new OracleParameter("ACTION_COMMENTS", recoord.ACTION_COMMENTS),
                };

                ExecuteBoundDML(insert, insertParameters, command);
            };

            transaction.ExecuteTransaction(transBody);
        }

        /// <summary>
        /// Appends one line to an advice in GL_ADVICE_DETAIL_T with the next DETAIL_SR_NO and the
        /// current user as creator. A dimension field holding the text "null" is written as a NULL
        /// literal; any other value, including a real null, is bound, and ExecuteBoundDML turns a
        /// real null into DBNull.
        /// </summary>
        public void CopyAndInsertAdviceDetail(AdviceDetailModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string SQL = "select " + DBSyntax.NVL + "(max(DETAIL_SR_NO),0)+1 from GL_ADVICE_DETAIL_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and ADVICE_NO=:ADVICE_NO and  ADVICE_TYPE=:ADVICE_TYPE ";
                OracleParameter[] keyParameters =
                {
                    new OracleParameter("ORG_ID", record.ORG_ID),
                    new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                    new OracleParameter("ADVICE_NO", record.ADVICE_NO),
                    new OracleParameter("ADVICE_TYPE", record.ADVICE_TYPE),
                };
                // The query returns one row even for an advice with no lines, as an aggregate
                // without GROUP BY does, so Rows[0][0] is always there.
                Int32 det_Sr_No = Convert.ToInt32(DB.ExecuteQuery(SQL, keyParameters, command).Rows[0][0].ToString());
                string date = DBSyntax.GetSysdateSyntax();
                List<OracleParameter> parameters = new List<OracleParameter>
                {
                    new OracleParameter("DETAIL_SR_NO", det_Sr_No),
                    new OracleParameter("ORG_ID", record.ORG_ID),
                    new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                    new OracleParameter("ADVICE_NO", record.ADVICE_NO),
                    new OracleParameter("ADVICE_TYPE", record.ADVICE_TYPE),
                    new OracleParameter("FISCAL_YEAR", record.FISCAL_YEAR),
                    new OracleParameter("DEBIT_BASE_CURR", record.DEBIT_BASE_CURR),
                    new OracleParameter("CREDIT_BASE_CURR", record.CREDIT_BASE_CURR),
                    new OracleParameter("CURRENCY_CODE", record.CURRENCY_CODE),
                    new OracleParameter("DEBIT_FOREIGN_CURR", record.DEBIT_FOREIGN_CURR),
                    new OracleParameter("CREDIT_FOREIGN_CURR", record.CREDIT_FOREIGN_CURR),
                    new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                };
                SQL = "insert into GL_ADVICE_DETAIL_T (";
                SQL += "DETAIL_SR_NO";
                SQL += ",ORG_ID";
                SQL += ", BRANCH_ID";
                SQL += ", ADVICE_NO";
                SQL += ", ADVICE_TYPE";
                SQL += ", FISCAL_YEAR";
                SQL += ", DEBIT_BASE_CURR";
                SQL += ", CREDIT_BASE_CURR";
                SQL += ", CURRENCY_CODE";
                SQL += ", DEBIT_FOREIGN_CURR";
                SQL += ", CREDIT_FOREIGN_CURR";
                SQL += ", CREATED_BY";
                SQL += ", CREATION_DATE";
                SQL += ", POLICY_YEAR";
                SQL += ", POLICY_NO";
                SQL += ", ENDORSEMENT_NO";
                SQL += ", CLAIM_NO";
                SQL += ", BU";
                SQL += ", CHANNEL";
                SQL += ", LOB";
                SQL += ", LOCATION";
                SQL += ", EMPLOYEE";
                SQL += ", AGENT";
                SQL += ", COA_CODE";
                SQL += ", COST_CENTER_CODE";
                SQL += ", EXCHANGE_RATE";
                SQL += ", ROW_DESCRIPTION";
                SQL += ") values (";
                SQL += " :DETAIL_SR_NO";
                SQL += ", :ORG_ID";
                SQL += ", :BRANCH_ID";
                SQL += ", :ADVICE_NO";
                SQL += ", :ADVICE_TYPE";
                SQL += ", :FISCAL_YEAR";
                SQL += ", :DEBIT_BASE_CURR";
                SQL += ", :CREDIT_BASE_CURR";
                SQL += ", :CURRENCY_CODE";
                SQL += ", :DEBIT_FOREIGN_CURR";
                SQL += ", :CREDIT_FOREIGN_CURR";
                SQL += ", :CREATED_BY";
                // CREATION_DATE takes the text from DBSyntax.GetSysdateSyntax, fetched afresh here
                // rather than taken from DateNow.
                SQL += ", " + date + " ";
                // From POLICY_YEAR to AGENT each value is appended in the same order as its column
                // above, so a column added or moved in the list must be added or moved here too;
                // its bind can be added anywhere, since binding is by name.
                if (record.POLICY_YEAR == "null")
                {
                    SQL += " ,NULL ";
                }
                else
                {
                    SQL += ", :POLICY_YEAR";
                    parameters.Add(new OracleParameter("POLICY_YEAR", record.POLICY_YEAR));
                }
                if (record.POLICY_NO == "null")
                {
                    SQL += " ,NULL ";
                }
                else
                {
                    SQL += ", :POLICY_NO";
                    parameters.Add(new OracleParameter("POLICY_NO", record.POLICY_NO));
                }
                if (record.ENDORSEMENT_NO == "null")
                {
                    SQL += " ,NULL ";
                }
                else
                {
                    SQL += ", :ENDORSEMENT_NO";
                    parameters.Add(new OracleParameter("ENDORSEMENT_NO", record.ENDORSEMENT_NO));
                }
                if (record.CLAIM_NO == "null")
                {
                    SQL += " ,NULL ";
                }
                else
                {
                    SQL += ", :CLAIM_NO";
                    parameters.Add(new OracleParameter("CLAIM_NO", record.CLAIM_NO));
                }
                if (record.BU == "null")
                {
                    SQL += " ,NULL ";
                }
                else
                {
                    SQL += ", :BU";
                    parameters.Add(new OracleParameter("BU", record.BU));
                }
                if (record.CHANNEL == "null")
                {
                    SQL += " , NULL ";
                }
                else
                {
                    SQL += ", :CHANNEL";
                    parameters.Add(new OracleParameter("CHANNEL", record.CHANNEL));
                }
                if (record.LOB == "null")
                {
                    SQL += " ,  NULL ";
                }
                else
                {
                    SQL += ", :LOB";
                    parameters.Add(new OracleParameter("LOB", record.LOB));
                }
                if (record.LOCATION == "null")
                {
                    SQL += " ,  NULL ";
                }
                else
                {
                    SQL += ", :LOCATION";
                    parameters.Add(new OracleParameter("LOCATION", record.LOCATION));
                }
                if (record.EMPLOYEE == "null")
                {
                    SQL += " ,  NULL ";
                }
                else
                {
                    SQL += ", :EMPLOYEE";
                    parameters.Add(new OracleParameter("EMPLOYEE", record.EMPLOYEE));
                }
                if (record.AGENT == "null")
                {
                    SQL += " ,  NULL ";
                }
                else
                {
                    SQL += ", :AGENT";
                    parameters.Add(new OracleParameter("AGENT", record.AGENT));
                }
                // These four values line up with COA_CODE, COST_CENTER_CODE, EXCHANGE_RATE and
                // ROW_DESCRIPTION at the end of the column list.
                SQL += ", :COA_CODE";
                SQL += ", :COST_CENTER_CODE";
                SQL += ", :EXCHANGE_RATE";
                SQL += ", :ROW_DESCRIPTION";
                SQL += ") ";
                parameters.Add(new OracleParameter("COA_CODE", record.COA_CODE));
                parameters.Add(new OracleParameter("COST_CENTER_CODE", record.COST_CENTER_CODE));
                parameters.Add(new OracleParameter("EXCHANGE_RATE", record.EXCHANGE_RATE));
                parameters.Add(new OracleParameter("ROW_DESCRIPTION", record.ROW_DESCRIPTION));

                ExecuteBoundDML(SQL, parameters, command);

            };

            transaction.ExecuteTransaction(transBody);
        }


        /// <summary>
        /// Returns a one-row table with the latest FROM_DATE among the START_PERIOD 'Y'
        /// underwriting periods of the organisation, application and branch, formatted 'DD-Mon-YY';
        /// since GenerateGLASPeriods marks only period 1, this is the first day of the latest
        /// generated year. MAX without GROUP BY always yields a row, so with no period the table
        /// still has one row and FROM_DATE is DBNull. It runs without a transaction command.
        /// </summary>
        public DataTable GetPeriodsData(PeriodSetupDataModel model)
        {
            OracleParameter[] parameters =
              {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("APPLICATION_ID", model.APPLICATION_ID),
                 new OracleParameter("BRANCH_ID", model.BRANCH_ID),

            };

            StringBuilder query = new StringBuilder("select to_char(MAX(FROM_DATE), 'DD-Mon-YY') FROM_DATE");
            query.Append(" FROM TK_PERIOD_SETUP_T");
            query.Append(" where org_Id =:ORG_ID and START_PERIOD ='Y' and Application_Id=:APPLICATION_ID AND BRANCH_ID =:BRANCH_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        /// <summary>
        /// Sub-ledger counterpart of CopyAndInsertAdviceDetail: appends one row to
        /// GL_ADVICE_SUB_LEDGER_T with the next SL_SR_NO and also writes LEDGER_DESCRIPTION,
        /// SL_TYPE and SL_CODE. The "null" text rule differs by field: POLICY_YEAR to CLAIM_NO are
        /// written as NULL, while BU, CHANNEL, LOB, LOCATION, EMPLOYEE and AGENT are written as the
        /// literal ''.
        /// </summary>
        public void CopyAndInsertAdviceSubLedger(AdviceDetailModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {

                // Sub-ledger serials are counted separately from detail serials, per organisation,
                // branch, advice number and type, and NVL makes the first row 1.
                string SQL = "select " + DBSyntax.NVL + "(max(SL_SR_NO),0)+1 from GL_ADVICE_SUB_LEDGER_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and ADVICE_NO=:ADVICE_NO and  ADVICE_TYPE=:ADVICE_TYPE  ";
                OracleParameter[] keyParameters =
                {
                    new OracleParameter("ORG_ID", record.ORG_ID),
                    new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                    new OracleParameter("ADVICE_NO", record.ADVICE_NO),
                    new OracleParameter("ADVICE_TYPE", record.ADVICE_TYPE),
                };
                // det_Sr_No here holds the next SL_SR_NO, bound under that name just below.
                Int32 det_Sr_No = Convert.ToInt32(DB.ExecuteQuery(SQL, keyParameters, command).Rows[0][0].ToString());
                string date = DBSyntax.GetSysdateSyntax();
                List<OracleParameter> parameters = new List<OracleParameter>
                {
                    new OracleParameter("SL_SR_NO", det_Sr_No),
                    new OracleParameter("ORG_ID", record.ORG_ID),
                    new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                    new OracleParameter("ADVICE_NO", record.ADVICE_NO),
                    new OracleParameter("ADVICE_TYPE", record.ADVICE_TYPE),
                    new OracleParameter("FISCAL_YEAR", record.FISCAL_YEAR),
                    new OracleParameter("DEBIT_BASE_CURR", record.DEBIT_BASE_CURR),
                    new OracleParameter("CREDIT_BASE_CURR", record.CREDIT_BASE_CURR),
                    new OracleParameter("CURRENCY_CODE", record.CURRENCY_CODE),
                    new OracleParameter("DEBIT_FOREIGN_CURR", record.DEBIT_FOREIGN_CURR),
                    new OracleParameter("CREDIT_FOREIGN_CURR", record.CREDIT_FOREIGN_CURR),
                    new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                };
                SQL = "insert into GL_ADVICE_SUB_LEDGER_T (";
                SQL += "SL_SR_NO";
                SQL += ",ORG_ID";
                SQL += ", BRANCH_ID";
                SQL += ", ADVICE_NO";
                SQL += ", ADVICE_TYPE";
                SQL += ", FISCAL_YEAR";
                SQL += ", DEBIT_BASE_CURR";
                SQL += ", CREDIT_BASE_CURR";
                SQL += ", CURRENCY_CODE";
                SQL += ", DEBIT_FOREIGN_CURR";
                SQL += ", CREDIT_FOREIGN_CURR";
                SQL += ", CREATED_BY";
                SQL += ", CREATION_DATE";
                SQL += ", POLICY_YEAR";
                SQL += ", POLICY_NO";
                SQL += ", ENDORSEMENT_NO";
                SQL += ", CLAIM_NO";
                SQL += ", BU";
                SQL += ", CHANNEL";
                SQL += ", LOB";
                SQL += ", LOCATION";
                SQL += ", EMPLOYEE";
                SQL += ", AGENT";
                SQL += ", COA_CODE";
                SQL += ", COST_CENTER_CODE";
                SQL += ", EXCHANGE_RATE";
                SQL += ", LEDGER_DESCRIPTION";
                SQL += ", SL_TYPE";
                SQL += ", SL_CODE";
                SQL += ") values (";
                SQL += " :SL_SR_NO";
                SQL += ", :ORG_ID";
                SQL += ", :BRANCH_ID";
                SQL += ", :ADVICE_NO";
                SQL += ", :ADVICE_TYPE";
                SQL += ", :FISCAL_YEAR";
                SQL += ", :DEBIT_BASE_CURR";
                SQL += ", :CREDIT_BASE_CURR";
                SQL += ", :CURRENCY_CODE";
                SQL += ", :DEBIT_FOREIGN_CURR";
                SQL += ", :CREDIT_FOREIGN_CURR";
                SQL += ", :CREATED_BY";
                SQL += ", " + date + " ";
                if (record.POLICY_YEAR == "null")
                {
                    SQL += " ,NULL ";
                }
                else
                {
                    SQL += ", :POLICY_YEAR";
                    parameters.Add(new OracleParameter("POLICY_YEAR", record.POLICY_YEAR));
                }
                if (record.POLICY_NO == "null")
                {
                    SQL += " ,NULL ";
                }
                else
                {
                    SQL += ", :POLICY_NO";
                    parameters.Add(new OracleParameter("POLICY_NO", record.POLICY_NO));
                }
                if (record.ENDORSEMENT_NO == "null")
                {
                    SQL += " ,NULL ";
                }
                else
                {
                    SQL += ", :ENDORSEMENT_NO";
                    parameters.Add(new OracleParameter("ENDORSEMENT_NO", record.ENDORSEMENT_NO));
                }
                if (record.CLAIM_NO == "null")
                {
                    SQL += " ,NULL ";
                }
                else
                {
                    SQL += ", :CLAIM_NO";
                    parameters.Add(new OracleParameter("CLAIM_NO", record.CLAIM_NO));
                }
                // From this field on, the text "null" is written as '' rather than NULL; each
                // value still sits in its column's position in the list above.
                if (record.BU == "null")
                {
                    SQL += " ,  '' ";
                }
                else
                {
                    SQL += ", :BU";
                    parameters.Add(new OracleParameter("BU", record.BU));
                }
                if (record.CHANNEL == "null")
                {
                    SQL += " ,  '' ";
                }
                else
                {
                    SQL += ", :CHANNEL";
                    parameters.Add(new OracleParameter("CHANNEL", record.CHANNEL));
                }
                if (record.LOB == "null")
                {
                    SQL += " ,  '' ";
                }
                else
                {
                    SQL += ", :LOB";
                    parameters.Add(new OracleParameter("LOB", record.LOB));
                }
                if (record.LOCATION == "null")
                {
                    SQL += " ,  '' ";
                }
                else
                {
                    SQL += ", :LOCATION";
                    parameters.Add(new OracleParameter("LOCATION", record.LOCATION));
                }
                if (record.EMPLOYEE == "null")
                {
                    SQL += " ,  '' ";
                }
                else
                {
                    SQL += ", :EMPLOYEE";
                    parameters.Add(new OracleParameter("EMPLOYEE", record.EMPLOYEE));
                }
                if (record.AGENT == "null")
                {
                    SQL += " ,  '' ";
                }
                else
                {
                    SQL += ", :AGENT";
                    parameters.Add(new OracleParameter("AGENT", record.AGENT));
                }
                SQL += ", :COA_CODE";
                SQL += ", :COST_CENTER_CODE";
                SQL += ", :EXCHANGE_RATE";
                SQL += ", :LEDGER_DESCRIPTION";
                SQL += ", :SL_TYPE";
                SQL += ", :SL_CODE";
                SQL += ") ";
                parameters.Add(new OracleParameter("COA_CODE", record.COA_CODE));
                parameters.Add(new OracleParameter("COST_CENTER_CODE", record.COST_CENTER_CODE));
                parameters.Add(new OracleParameter("EXCHANGE_RATE", record.EXCHANGE_RATE));
                parameters.Add(new OracleParameter("LEDGER_DESCRIPTION", record.LEDGER_DESCRIPTION));
                parameters.Add(new OracleParameter("SL_TYPE", record.SL_TYPE));
                parameters.Add(new OracleParameter("SL_CODE", record.SL_CODE));
                ExecuteBoundDML(SQL, parameters, command);

            };

            transaction.ExecuteTransaction(transBody);
        }


        /// <summary>
        /// Rewrites amount, description and status of the header rows matched by
        /// record.GetWhereCond and stamps the updater. VOUCHER_DATE is always reset from DateNow,
        /// whatever date the record carries. The description is trimmed before binding, so a null
        /// VOUCHER_DESCRIPTION throws before any statement runs.
        /// </summary>
        public void UpdateVouhcerHeader(VoucherHeaderModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string query = "Update GL_VOUCHER_HEADER_T ";
                query += "set  VOUCHER_DATE = " + DateNow + ", ";
                query += " VOUCHER_AMOUNT = :VOUCHER_AMOUNT, ";
                query += " VOUCHER_DESCRIPTION = :VOUCHER_DESCRIPTION, ";
                query += " LAST_UPDATED_BY =:LAST_UPDATED_BY, ";
                query += " LAST_UPDATE_DATE =" + DateNow + ", ";
                query += " VOUCHER_STATUS =:VOUCHER_STATUS ";
                query += record.GetWhereCond;

                OracleParameter[] parameters =
                {
                    new OracleParameter("VOUCHER_AMOUNT", record.VOUCHER_AMOUNT),
                    new OracleParameter("VOUCHER_DESCRIPTION", record.VOUCHER_DESCRIPTION.Trim()),
                    new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                    new OracleParameter("VOUCHER_STATUS", record.VOUCHER_STATUS),
                };
                ExecuteBoundDML(query, parameters, command);
            };

            transaction.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Rewrites account, cost centre, description and amount columns of the detail rows matched
        /// by record.GetWhereCond; dimension columns and sub-ledger rows stay as they are.
        /// ROW_DESCRIPTION is trimmed before binding, so a null one throws before the update.
        /// </summary>
        public void UpdateVoucherDetail(VoucherDetailModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string query = "Update GL_VOUCHER_DETAIL_T ";
                query += "set  COST_CENTER_CODE = :COST_CENTER_CODE, ";
                query += " COA_CODE = :COA_CODE, ";
                query += " ROW_DESCRIPTION = :ROW_DESCRIPTION, ";
                query += " DEBIT_BASE_CURR =:DEBIT_BASE_CURR, ";
                query += " CREDIT_BASE_CURR =:CREDIT_BASE_CURR, ";
                query += " CURRENCY_CODE =:CURRENCY_CODE, ";
                query += " EXCHANGE_RATE =:EXCHANGE_RATE, ";
                query += " DEBIT_FOREIGN_CURR =:DEBIT_FOREIGN_CURR, ";
                query += " CREDIT_FOREIGN_CURR =:CREDIT_FOREIGN_CURR,  ";
                query += " LAST_UPDATED_BY =:LAST_UPDATED_BY,  ";
                query += " LAST_UPDATE_DATE =" + DateNow + "  ";
                query += record.GetWhereCond;

                OracleParameter[] parameters =
                {
                    new OracleParameter("COST_CENTER_CODE", record.COST_CENTER_CODE),
                    new OracleParameter("COA_CODE", record.COA_CODE),
                    new OracleParameter("ROW_DESCRIPTION", record.ROW_DESCRIPTION.Trim()),
                    new OracleParameter("DEBIT_BASE_CURR", record.DEBIT_BASE_CURR),
                    new OracleParameter("CREDIT_BASE_CURR", record.CREDIT_BASE_CURR),
                    new OracleParameter("CURRENCY_CODE", record.CURRENCY_CODE),
                    new OracleParameter("EXCHANGE_RATE", record.EXCHANGE_RATE),
                    new OracleParameter("DEBIT_FOREIGN_CURR", record.DEBIT_FOREIGN_CURR),
                    new OracleParameter("CREDIT_FOREIGN_CURR", record.CREDIT_FOREIGN_CURR),
                    new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                };
                ExecuteBoundDML(query, parameters, command);
            };

            transaction.ExecuteTransaction(transBody);
        }

        /// <summary>
        /// Deletes the detail rows matched by record.GetWhereCond; this statement removes no
        /// sub-ledger rows.
        /// </summary>
        public void DeleteVoucheretail(VoucherDetailModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string query = "delete from  GL_VOUCHER_DETAIL_T ";
                query += record.GetWhereCond;

                DB.ExecuteDML(query, command);

            };

            transaction.ExecuteTransaction(transBody);

        }

        /// <summary>
        /// Deletes the header rows matched by record.GetWhereCond; this statement removes no detail
        /// or sub-ledger rows.
        /// </summary>
        public void DeleteVoucherHeader(VoucherHeaderModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string query = "Delete from  GL_VOUCHER_HEADER_T ";
                query += record.GetWhereCond;

                DB.ExecuteDML(query, command);
            };

            transaction.ExecuteTransaction(transBody);
        }


        /// <summary>
        /// Checks that an advice balances, first in total and then per dimension. Detail and
        /// sub-ledger rows are pooled so both tables count toward one debit sum and one credit sum.
        /// When the totals match, each dimension in the fixed list is checked in turn and the first
        /// unbalanced one decides the response; otherwise the response reports the total mismatch
        /// and no dimension is checked.
        /// </summary>
        public ZealRestApiResponseDataModel VerifySumDebitAndCreditOfAdvice(AdviceHeaderModel model)
        {
            ZealRestApiResponseDataModel response = new ZealRestApiResponseDataModel();
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string[] Dimentions = { "BU", "POLICY_YEAR", "POLICY_NO", "ENDORSEMENT_NO", "CLAIM_NO", "LOB", "LOCATION", "EMPLOYEE", "CHANNEL", "AGENT" };

                // NVL counts a missing debit or credit as 0, and UNION ALL keeps identical rows
                // from both tables instead of merging them.
                string sql = "select  sum(" + DBSyntax.NVL + "(debit_base_curr,0)) debit_sum , sum(" + DBSyntax.NVL + "(credit_base_curr,0)) credit_sum from  ( select debit_base_curr , credit_base_curr from GL_ADVICE_DETAIL_T " + model.GetWhereCond;
                sql += "union all select  debit_base_curr , credit_base_curr from GL_ADVICE_SUB_LEDGER_T  " + model.GetWhereCond + ") ";
                var dt = DB.ExecuteQuery(sql, command);
                // SUM over no rows gives NULL, mapped to 0 here, so an advice with no lines counts
                // as balanced; a detail debit of 500 against a sub-ledger credit of 500 gives 500
                // = 500 and passes.
                decimal debit = dt.Rows[0]["debit_sum"] == DBNull.Value ? 0 : Convert.ToDecimal(dt.Rows[0]["debit_sum"]);
                decimal credit = dt.Rows[0]["credit_sum"] == DBNull.Value ? 0 : Convert.ToDecimal(dt.Rows[0]["credit_sum"]);
                if (debit == credit)
                {
                    response.status = "true";
                    response.message = "Debit Credit matched";
                    // Each call replaces the response, so afterwards it holds the first failing
                    // dimension's result because of the break, or the last dimension's result when
                    // all pass.
                    foreach (var DimensionName in Dimentions)
                    {
                        response = ValidateDimensionBasisSumAdvice(DimensionName, command, model);
                        if (response.status == "false") break;
                    }
                }
                else
                {
                    response.status = "false";
                    response.message = "Debit Credit mis matched";
                }
            };

            transaction.ExecuteTransaction(transBody);
            return response;
        }

        /// <summary>
        /// Groups the advice's detail and sub-ledger rows by the value of one dimension column and
        /// requires each group's debits to equal its credits. DimensionName is concatenated as a
        /// column name, so it has to be a real column of both tables, as every entry of the fixed
        /// list in VerifySumDebitAndCreditOfAdvice is. Rows whose dimension is null are left out,
        /// and no rows at all counts as matched.
        /// </summary>
        public ZealRestApiResponseDataModel ValidateDimensionBasisSumAdvice(string DimensionName, OracleCommand command, AdviceHeaderModel model)
        {
            ZealRestApiResponseDataModel response = new ZealRestApiResponseDataModel();

            string sql = "select DimensionValue, sum(" + DBSyntax.NVL + "(debit_base_curr,0)) debit_sum , sum(" + DBSyntax.NVL + "(credit_base_curr,0)) credit_sum from ";
            sql += " ( select " + DimensionName + " as DimensionValue, debit_base_curr , credit_base_curr from GL_ADVICE_DETAIL_T " + model.GetWhereCond + " and " + DimensionName + " is not null ";
            // Example for BU: rows with BU X totalling debit 300 and credit 200 form one group
            // that fails with "Debit(300)/Credit(200) not matched on Dimension Level (BU).", while
            // a group with debit 150 and credit 150 passes.
            sql += "union all select " + DimensionName + " as DimensionValue,  debit_base_curr , credit_base_curr from GL_ADVICE_SUB_LEDGER_T  " + model.GetWhereCond + " and " + DimensionName + " is not null )  group by DimensionValue ";
            var dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count != 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    double debitSum = Convert.ToDouble(row["debit_sum"]);
                    double creditSum = Convert.ToDouble(row["credit_sum"]);
                    if (!string.IsNullOrEmpty(row["debit_sum"].ToString()) && !string.IsNullOrEmpty(row["credit_sum"].ToString()))
                    {
                        // The equality test uses decimal; the double copies read above serve only
                        // the message text.
                        if (Convert.ToDecimal(row["debit_sum"]) != Convert.ToDecimal(row["credit_sum"]))
                        {
                            response.status = "false";
                            response.message = "Debit(" + debitSum.ToString() + ")/Credit(" + creditSum.ToString() + ") not matched on Dimension Level (" + DimensionName + ").";
                        }
                        else
                        {
                            response.status = "true";
                            response.message = "Debit(" + debitSum.ToString() + ")/Credit(" + creditSum.ToString() + ") matched ";
                        }
                    }
                    else
                    {
                        response.status = "false";
                        response.message = "Debit(" + debitSum.ToString() + ")/Credit(" + creditSum.ToString() + ") not matched on Dimension Level (" + DimensionName + ").";
                    }
                    // The first unbalanced group ends the loop, so the message names only that
                    // group's sums; when every group balances the response is the last group's.
                    if (response.status == "false") break;
                }
            }
            else
            {
                response.status = "true";
                response.message = "Debit/Credit matched";
            }
            return response;
        }


        /// <summary>
        /// Runs the database procedure FINANCE_YEAR_END_PROCESS_P for an organisation and fiscal
        /// year, but only once every GL period of that year is closed. Any period whose STATUS is
        /// not 'C', a missing status counting as 'N', stops the run; the check spans all branches
        /// because no BRANCH_ID filter is applied.
        /// </summary>
        public void RunYearEndProcess(string OrgId, string FiscalYear)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string query = "SELECT * FROM GL_PERIOD_SETUP_T WHERE ORG_ID =  :ORG_ID AND " + DBSyntax.NVL + "(STATUS,'N') <> 'C' and FISCAL_YEAR = :FISCAL_YEAR";
                OracleParameter[] queryParameters =
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("FISCAL_YEAR", FiscalYear),
                };
                DataTable dt = DB.ExecuteQuery(query, queryParameters, command);
                if (dt.Rows.Count > 0)
                {
                    throw new CustomException("All Periods Must be Closed Before Running Year End Process.");
                }

                OracleParameter[] parameters = {
                    new OracleParameter("@P_ORG_ID", OrgId),
                    new OracleParameter("@P_FISCAL_YEAR", FiscalYear)
                };
                // The procedure is called through DB.ExecuteSP without the transaction's command,
                // with parameters named @P_ORG_ID and @P_FISCAL_YEAR.
                DB.ExecuteSP("FINANCE_YEAR_END_PROCESS_P", parameters);

            };

            transaction.ExecuteTransaction(transBody);
        }

        /// <summary>
        /// Sets YEAR_END_FLAG to 'Y' for the organisation's fiscal year in GL_FISCAL_YEAR_SETUP_T.
        /// It checks nothing else, so ordering it after RunYearEndProcess is left to the caller.
        /// </summary>
        public void CloseFiscalYear(string OrgId, string FiscalYear)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string query = "Update GL_FISCAL_YEAR_SETUP_T ";
                query += "set YEAR_END_FLAG = 'Y'";
                query += " WHERE FISCAL_YEAR=:FISCAL_YEAR";
                query += " AND ORG_ID=:ORG_ID";
                OracleParameter[] parameters =
                {
                    new OracleParameter("FISCAL_YEAR", FiscalYear),
                    new OracleParameter("ORG_ID", OrgId),
                };
                ExecuteBoundDML(query, parameters, command);
            };

            transaction.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Marks one advice as cancelled ('C') and reversed ('Y') with the current user and date,
        /// on the caller's command so it belongs to the same transaction as the voucher reversal.
        /// The keys come from OrgId and BranchId rather than ORG_ID and BRANCH_ID, plus ADVICE_NO,
        /// ADVICE_TYPE and FISCAL_YEAR. Advices mark reversal with 'Y', whereas voucher headers use
        /// 'R'.
        /// </summary>
        public void UpdateReverseTagOnAdvice(AdviceHeaderModel model, OracleCommand command)
        {
            string query = "Update GL_ADVICE_HEADER_T  ";
            query += "  set ADVICE_STATUS='C',";
            query += "  REVERSED_TAG='Y',";
            query += "  CANCELED_BY=:CANCELED_BY,";
            query += "  CANCEL_DATE=" + DateNow;
            query += " WHERE ORG_ID =  :ORG_ID" +
                " and BRANCH_ID = :BRANCH_ID" +
                " and ADVICE_NO = :ADVICE_NO" +
                " and ADVICE_TYPE=:ADVICE_TYPE" +
                " and FISCAL_YEAR=:FISCAL_YEAR";
            OracleParameter[] parameters =
            {
                new OracleParameter("CANCELED_BY", UserGlobals.GetUserName()),
                new OracleParameter("ORG_ID", model.OrgId.ToString()),
                new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                new OracleParameter("ADVICE_NO", model.ADVICE_NO),
                new OracleParameter("ADVICE_TYPE", model.ADVICE_TYPE),
                new OracleParameter("FISCAL_YEAR", model.FISCAL_YEAR),
            };
            ExecuteBoundDML(query, parameters, command);
        }

        /// <summary>
        /// Returns true when the advice appears in a knock-off payment whose voucher has not been
        /// reversed. It takes the first knock-off detail row for the advice, reads that knock-off's
        /// header VOUCHER_REF_NO, and splits it on '-' into type, fiscal year and number. If that
        /// voucher is tagged 'R' and its description mentions "KnockOff Payment no. " with the
        /// knock-off id, the knock-off counts as undone and the result is false; no knock-off row
        /// or no voucher reference also gives false.
        /// </summary>
        public bool AdviceUsedInKnockOff(AdviceHeaderModel model, OracleCommand command = null)
        {
            int KnockOffId = 0;
            string VoucherRefNo = "";
            string[] vcrtype = { };
            StringBuilder query = new StringBuilder("SELECT KNOCKOFF_ID FROM KNOCKOFF_PAYMENTS_DETAIL_T WHERE ORG_ID = :ORG_ID")
            .Append(" and BRANCH_ID = :BRANCH_ID")
             .Append(" and ADVICE_NO = :ADVICE_NO")
            .Append(" and ADVICE_TYPE=:ADVICE_TYPE")
            .Append(" and FISCAL_YEAR=:FISCAL_YEAR");
            OracleParameter[] parameters =
            {
                new OracleParameter("ORG_ID", model.OrgId.ToString()),
                new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                new OracleParameter("ADVICE_NO", model.ADVICE_NO),
                new OracleParameter("ADVICE_TYPE", model.ADVICE_TYPE),
                new OracleParameter("FISCAL_YEAR", model.FISCAL_YEAR),
            };
            var dt = DB.ExecuteQuery(query.ToString(), parameters, command);
            if (dt.Rows.Count > 0)
            {
                // Only the first matching knock-off is examined when the advice appears in
                // several.
                KnockOffId = Convert.ToInt32(dt.Rows[0]["KNOCKOFF_ID"].ToString());
                query = new StringBuilder("SELECT VOUCHER_REF_NO FROM KNOCKOFF_PAYMENTS_HEADER_T  WHERE ORG_ID =  '")
                    .Append(model.OrgId)
                    .Append("' and BRANCH_ID = '")
                    .Append(model.BranchId)
                    .Append("' and KNOCKOFF_ID  = ")
                    .Append(KnockOffId)
                    .Append(" and VOUCHER_REF_NO is not null ");
                dt = DB.ExecuteQuery(query.ToString(), command);
                if (dt.Rows.Count > 0)
                {
                    VoucherRefNo = dt.Rows[0]["VOUCHER_REF_NO"].ToString();
                    // A reference "T-Y-N" gives type T, fiscal year Y and number N, and fewer than
                    // three parts makes the indexing below throw. This order differs from
                    // REVERSAL_REF_VCH_NO, which the reversal code writes as type-number-year.
                    vcrtype = VoucherRefNo.Split('-');
                    query = new StringBuilder("SELECT VOUCHER_NO FROM GL_VOUCHER_HEADER_T  where VOUCHER_TYPE='")
                        .Append(vcrtype[0])
                        .Append("'  and FISCAL_YEAR='")
                        .Append(vcrtype[1])
                        .Append("'  and VOUCHER_NO = '")
                        .Append(vcrtype[2])
                        .Append("'  AND REVERSED_TAG = 'R' AND VOUCHER_DESCRIPTION LIKE '%KnockOff Payment no. ")
                        .Append(KnockOffId).Append("%'");
                    dt = DB.ExecuteQuery(query.ToString(), command);
                    if (dt.Rows.Count > 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the advice's sub-ledger ADJUSTED_AMOUNT values sum to anything other than
        /// zero. NVL makes an advice without sub-ledger rows sum to 0, giving false, and amounts of
        /// +100 and -100 also sum to 0 and give false.
        /// </summary>
        public bool AdjustedAmountNotZero(AdviceHeaderModel model, OracleCommand command = null)
        {
            string query = "SELECT " + DBSyntax.NVL + "(sum(ADJUSTED_AMOUNT),0) ADJUSTED_AMOUNT from GL_ADVICE_SUB_LEDGER_T WHERE ORG_ID =  :ORG_ID" +
                " and BRANCH_ID = :BRANCH_ID" +
                " and ADVICE_NO = :ADVICE_NO" +
                " and ADVICE_TYPE=:ADVICE_TYPE" +
                " and FISCAL_YEAR=:FISCAL_YEAR";
            OracleParameter[] parameters =
            {
                new OracleParameter("ORG_ID", model.OrgId.ToString()),
                new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                new OracleParameter("ADVICE_NO", model.ADVICE_NO),
                new OracleParameter("ADVICE_TYPE", model.ADVICE_TYPE),
                new OracleParameter("FISCAL_YEAR", model.FISCAL_YEAR),
            };
            var dt = DB.ExecuteQuery(query, parameters, command);
            if (dt.Rows.Count > 0)
            {
                // The aggregate always returns one row, so this is in effect a test of the sum
                // alone.
                if (Convert.ToDecimal(dt.Rows[0]["ADJUSTED_AMOUNT"]) != 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether an advice may be reversed, without writing anything. The knock-off check
        /// runs first and the adjusted-amount check only when it passes; a failure is kept in
        /// locals and thrown after ExecuteTransaction returns, so the caller receives it as a
        /// CustomException from this method.
        /// </summary>
        public void CheckSelectedAdvice(AdviceHeaderModel model)
        {
            bool ErrorFound = false;
            string ErrorMessage = "";
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                if (AdviceUsedInKnockOff(model, command))
                {
                    ErrorFound = true;
                    ErrorMessage = "Advice Used In KnockOff Payment.";
                }
                else if (AdjustedAmountNotZero(model, command))
                {
                    ErrorFound = true;
                    ErrorMessage = "Sum Of Adjusted Amount Is Not Zero for this Advice.";
                }
            };
            transaction.ExecuteTransaction(transBody);
            if (ErrorFound)
                throw new CustomException(ErrorMessage);
        }


        /// <summary>
        /// Runs the same two checks as CheckSelectedAdvice and, when both pass, reverses the
        /// advice's voucher and cancels the advice in one transaction. The voucher header model
        /// copies the advice's keys, and because the reversal overload takes VOUCHER_NO from
        /// REVERSAL_REF_VCH_NO, that field of the advice picks the voucher. Returns the reversal
        /// model, or throws after the transaction when a check failed.
        /// </summary>
        public VoucherHeaderModel CheckAdvicesInDetail(AdviceHeaderModel model)
        {
            bool ErrorFound = false;
            string ErrorMessage = "";
            VoucherHeaderModel ResponseModel = null;
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                if (AdviceUsedInKnockOff(model, command))
                {
                    ErrorFound = true;
                    ErrorMessage = "Advice Used In KnockOff Payment.";
                }
                else if (AdjustedAmountNotZero(model, command))
                {
                    ErrorFound = true;
                    ErrorMessage = "Sum Of Adjusted Amount Is Not Zero for this Advice.";
                }
                else
                {
                    VoucherHeaderModel voucherHeaderModel = new VoucherHeaderModel()
                    {
                        ORG_ID = model.ORG_ID,
                        BRANCH_ID = model.BRANCH_ID,
                        VOUCHER_DATE = model.VOUCHER_DATE,
                        REVERSAL_REF_VCH_NO = model.REVERSAL_REF_VCH_NO,
                        FISCAL_YEAR = model.FISCAL_YEAR,
                        REVERSE_VOUCHER_TYPE = model.REVERSE_VOUCHER_TYPE,
                        VOUCHER_TYPE = model.VOUCHER_TYPE
                    };
                    ResponseModel = ReverseVouhcerHeader(voucherHeaderModel, command);
                    // The advice is cancelled even when the voucher was already reversed and
                    // ReverseVouhcerHeader wrote nothing; ResponseModel.ReverseVoucher tells the
                    // two cases apart.
                    UpdateReverseTagOnAdvice(model, command);
                }
            };
            transaction.ExecuteTransaction(transBody);
            if (ErrorFound)
                throw new CustomException(ErrorMessage);
            return ResponseModel;
        }

        /// <summary>
        /// Reverses each advice's voucher and cancels each advice in one transaction, without the
        /// knock-off and adjusted-amount checks. The returned model is that of the last advice, and
        /// null for an empty array.
        /// </summary>
        public VoucherHeaderModel ReverseReceiptAdviceBulk(AdviceHeaderModel[] model)
        {
            VoucherHeaderModel ResponseModel = null;
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                foreach (AdviceHeaderModel AdviceHeaderModel in model)
                {
                    VoucherHeaderModel voucherHeaderModel = new VoucherHeaderModel()
                    {
                        ORG_ID = AdviceHeaderModel.ORG_ID,
                        BRANCH_ID = AdviceHeaderModel.BRANCH_ID,
                        VOUCHER_DATE = AdviceHeaderModel.VOUCHER_DATE,
                        REVERSAL_REF_VCH_NO = AdviceHeaderModel.REVERSAL_REF_VCH_NO,
                        FISCAL_YEAR = AdviceHeaderModel.FISCAL_YEAR,
                        REVERSE_VOUCHER_TYPE = AdviceHeaderModel.REVERSE_VOUCHER_TYPE,
                        VOUCHER_TYPE = AdviceHeaderModel.VOUCHER_TYPE
                    };
                    ResponseModel = ReverseVouhcerHeader(voucherHeaderModel, command);
                    UpdateReverseTagOnAdvice(AdviceHeaderModel, command);
                }
            };
            transaction.ExecuteTransaction(transBody);
            return ResponseModel;
        }

        /// <summary>
        /// Throws the bank setup label message when GL_BANK_SETUP_T already has a row with exactly
        /// this BANK_NAME; the name is compared by equality against a bound value.
        /// </summary>
        public static void CheckForDuplicateBankName(string BankName, OracleCommand command, string BankCode = null)
        {
            StringBuilder query = new StringBuilder("select 'y' from GL_BANK_SETUP_T where BANK_NAME=:BANK_NAME");
            List<OracleParameter> parameters = new List<OracleParameter> { new OracleParameter("BANK_NAME", BankName) };

            //If we are updating then exclude this bank name from checking duplicity
            if (!string.IsNullOrEmpty(BankCode))
            {
                query.Append(" and BANK_CODE <> :BANK_CODE");
                parameters.Add(new OracleParameter("BANK_CODE", BankCode));
            }
            var dt = DB.ExecuteQuery(query.ToString(), parameters.ToArray(), command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException(Labels.Setups.BankSetup.bank_name_already_message);
            }
        }

        /// <summary>
        /// Requires a four-character abbreviation that no other bank in GL_BANK_SETUP_T uses,
        /// throwing the label message on a clash.
        /// </summary>
        public static void CheckForDuplicateBankAbbreviation(string BankAbbreviation, OracleCommand command, string BankCode = null)
        {
            // Count() counts characters, so exactly four are needed: "AB12" passes, while "ABC"
            // and "ABCDE" fail; a null abbreviation makes Count() throw ArgumentNullException
            // before any query.
            if (BankAbbreviation.Count() != 4)
                throw new CustomException("Bank Code Should Be Four Letter/Digit");

            StringBuilder query = new StringBuilder("select 'y' from GL_BANK_SETUP_T where ABBREVIATION =:ABBREVIATION");
            List<OracleParameter> parameters = new List<OracleParameter> { new OracleParameter("ABBREVIATION", BankAbbreviation) };

            //If we are updating then exclude this abbreviation from checking duplicity
            if (!string.IsNullOrEmpty(BankCode))
            {
                query.Append(" and BANK_CODE <> :BANK_CODE");
                parameters.Add(new OracleParameter("BANK_CODE", BankCode));
            }

            var dt = DB.ExecuteQuery(query.ToString(), parameters.ToArray(), command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException(Labels.Setups.BankSetup.abbr_already_message);
            }
        }

        /// <summary>
        /// Throws when GL_BANK_ACCOUNT_T already holds this BANK_ACCOUNT_CODE. The exclusion for
        /// updates filters on ACCOUNT_CODE, a different column from the one checked, so AccountCode
        /// has to be the row's ACCOUNT_CODE value for the row to exclude itself.
        /// </summary>
        public static void CheckForDuplicateBankAccountCode(string BankAccountCode, OracleCommand command, string AccountCode = null)
        {
            StringBuilder query = new StringBuilder("select BANK_ACCOUNT_CODE from GL_BANK_ACCOUNT_T where BANK_ACCOUNT_CODE =:BANK_ACCOUNT_CODE");
            List<OracleParameter> parameters = new List<OracleParameter> { new OracleParameter("BANK_ACCOUNT_CODE", BankAccountCode) };

            //If we are updating then exclude this acct code from checking duplicity
            if (!string.IsNullOrEmpty(AccountCode))
            {
                query.Append(" and ACCOUNT_CODE <> :ACCOUNT_CODE");
                parameters.Add(new OracleParameter("ACCOUNT_CODE", AccountCode));
            }

            var dt = DB.ExecuteQuery(query.ToString(), parameters.ToArray(), command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("Bank Account Code Already Exits !");
            }
        }

        /// <summary>
        /// Lists the underwriting periods of one fiscal year, organisation, application and branch
        /// in period order. Status codes N, O and C are decoded to "Not Started", "Open" and
        /// "Close" beside the raw codes, and any other code decodes to NULL. Each date comes twice:
        /// 'DD-Mon-YY' under a _DISPLAY name and DateFormats.DD_MM_YYYY under the plain column
        /// name.
        /// </summary>
        public DataTable GetPeriodsDetailData(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder("select distinct  WHT.ORG_ID,WHT.BRANCH_ID, WHT.UNDWT_FREEZE_TAG,wht.CLAIM_FREEZE_TAG, WHT.APPLICATION_ID, FISCAL_YEAR, PERIOND_NUMBER, decode(CLAIM_STATUS, 'N' , 'Not Started', 'O' , 'Open', 'C', 'Close')  CLAIM_DESC, CLAIM_STATUS,  decode(UNDWT_STATUS,'N' , 'Not Started',  'O' , 'Open', 'C', 'Close')  UW_DESC, UNDWT_STATUS   ");
            query.Append(" , to_char(FROM_DATE, 'DD-Mon-YY') FROM_DATE_DISPLAY, to_char(FROM_DATE, '" + DateFormats.DD_MM_YYYY + "') FROM_DATE  ");
            query.Append(" , to_char(TO_DATE, 'DD-Mon-YY') TO_DATE_DISPLAY, to_char(TO_DATE, '" + DateFormats.DD_MM_YYYY + "') TO_DATE  ");
            query.Append(" , to_char(UNDWT_FREEZE_DATE, 'DD-Mon-YY') UNDWT_FREEZE_DATE_DISPLAY, to_char(UNDWT_FREEZE_DATE, '" + DateFormats.DD_MM_YYYY + "') UNDWT_FREEZE_DATE  ");
            query.Append(" , to_char(CLAIM_FREEZE_DATE, 'DD-Mon-YY') CLAIM_FREEZE_DATE_DISPLAY, to_char(CLAIM_FREEZE_DATE, '" + DateFormats.DD_MM_YYYY + "') CLAIM_FREEZE_DATE  ");
            query.Append(" from TK_PERIOD_SETUP_T WHT  ");
            // The four filters are concatenated unquoted, and the query runs without a transaction
            // command.
            query.Append(" where  WHT.FISCAL_YEAR=" + model.FiscalYear.ToString() + " AND WHT.ORG_ID=" + model.OrgId.ToString() + " and WHT.APPLICATION_ID= " + model.AppId.ToString() + " AND  WHT.BRANCH_ID=" + model.BranchId.ToString() + " order by PERIOND_NUMBER ");

            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Lists the GL periods of one fiscal year, organisation and branch with a status
        /// description from the PERIOD STATUS parameter setup of the given application. Both joins
        /// are outer, so a period keeps its row, with DESCRIPTION null, when no setup or no
        /// matching abbreviation exists; FREEZE_TAG defaults to 'N'. Dates come in display and
        /// DD_MM_YYYY forms as in GetPeriodsDetailData.
        /// </summary>
        public DataTable GetPeriodsSetupDetailData(CommonParamsDataModel model)
        {
            string query = "select  WHT.ORG_ID, FISCAL_YEAR, PERIOND_NUMBER, STATUS, b.DESCRIPTION , nvl(FREEZE_TAG ,'N') FREEZE_TAG ";
            query = query + " , to_char(FROM_DATE, 'DD-Mon-YY') FROM_DATE_DISPLAY, to_char(FROM_DATE, '" + DateFormats.DD_MM_YYYY + "') FROM_DATE  ";
            query = query + " , to_char(TO_DATE, 'DD-Mon-YY') TO_DATE_DISPLAY, to_char(TO_DATE, '" + DateFormats.DD_MM_YYYY + "') TO_DATE  ";
            query = query + " , to_char(FREEZE_DATE, 'DD-Mon-YY') FREEZE_DATE_DISPLAY, to_char(FREEZE_DATE, '" + DateFormats.DD_MM_YYYY + "') FREEZE_DATE  ";
            query = query + " from GL_PERIOD_SETUP_T WHT ";
            query = query + " left outer join  GEN_PARAM_SETUPHD_T a on  WHT.ORG_ID = a.ORG_ID and a.APPLICATION_ID='" + model.AppId.ToString() + "' and a.SETUP_NAME='PERIOD STATUS'  ";
            // The description row is the one whose ABBREVIATION equals the period's STATUS code.
            query = query + " left outer join  GEN_PARAM_SETUP_DTL_T  b on  a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and b.ABBREVIATION = WHT.STATUS ";
            query = query + "where  WHT.FISCAL_YEAR='" + model.FiscalYear.ToString() + "' AND WHT.ORG_ID=" + model.OrgId.ToString() + "AND BRANCH_ID =" + model.BranchId.ToString();
            query = query + " order by PERIOND_NUMBER ";
            return DB.ExecuteQuery(query);
        }
    }
}
