/*
 * Creates general-ledger vouchers, checks and totals their lines, and moves them through
 * verification and approval in Oracle tables, adding an approval-history row at each step. The
 * Fill* methods copy a header's key fields into parallel COLS/VALS arrays and a keys dictionary.
 * The GetNew*No and Get*RefNo wrappers hand that model to NumberGenerationService. CreateVoucher
 * runs ValidateVoucher, inserts the header, detail and sub-ledger rows, and then calls
 * PostVoucher, which runs VerifyVoucher and then ApproveVoucher on the same record. Most
 * statements go through the one OracleCommand the caller passes in, and the bound helpers clear
 * its parameters and restore its BindByName flag around each statement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.Setups;
using FenleRex.BelvaVia.Utils;
using System.Runtime.Remoting.Messaging;
using Oracle.ManagedDataAccess.Client;
using System.Text;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.GLApp
{
    /// <summary>
    /// Holds only static members, so its public static fields act as process-wide settings that
    /// every caller reads and can change.
    /// </summary>
    public class VoucherHeaderUtility
    {
        /// <summary>
        /// Precision that ValidateVoucher passes to RoundingExtensions.Round before it compares
        /// debit and credit totals. Because the field is public and mutable, changing it affects
        /// every later validation in the process.
        /// </summary>
        public static int DecimalPlaces = 2;
        /// <summary>
        /// Key that UpdateRefNo passes to GetRefNo when it generates a voucher reference number.
        /// </summary>
        public static string RefNoKey = "VOUCHER_REFERENCE";
        public static string MasterRefNoKey = "";
        public static string DocNoKey = "VOUCHER_NO";

        /// <summary>
        /// Copies the six key fields of a voucher header into parallel arrays, where VALS[i] is the
        /// value for COLS[i]. FillKeys, GetColumnValue and ReplacePlaceHolders all depend on that
        /// pairing, so a column added here needs its value at the same index. VOUCHER_DATE is
        /// copied as the stored text with no change of format.
        /// </summary>
        public static void FillModel(PostingDataModel model, VoucherHeaderModel DocObj)
        {
            string[] cols = { "ORG_ID", "BRANCH_ID", "VOUCHER_TYPE", "FISCAL_YEAR", "VOUCHER_NO", "VOUCHER_DATE" };
            string[] vals = new string[cols.Length];
            vals[0] = DocObj.ORG_ID.ToString() == null ? "" : DocObj.ORG_ID.ToString();
            vals[1] = DocObj.BRANCH_ID.ToString() == null ? "" : DocObj.BRANCH_ID.ToString();
            vals[2] = DocObj.VOUCHER_TYPE;
            vals[3] = DocObj.FISCAL_YEAR;
            vals[4] = DocObj.VOUCHER_NO;
            vals[5] = DocObj.VOUCHER_DATE;

            model.COLS = cols;
            model.VALS = vals;
            // Must come after COLS and VALS are assigned, because FillKeys reads both arrays to
            // build the dictionary.
            FillKeys(model);

        }
        /// <summary>
        /// Same pattern for a provisional receipt header, with key order ORG_ID, BRANCH_ID,
        /// KNOCKOFF_DATE, RECEIPT_NO, PR_YEAR, PR_MONTH. RECEIPT_NO is turned to text with ToString
        /// before it is stored.
        /// </summary>
        public static void FillModelPR(PostingDataModel model, ProvisionalReceiptHeaderModel DocObj)
        {
            string[] cols = { "ORG_ID", "BRANCH_ID", "KNOCKOFF_DATE", "RECEIPT_NO", "PR_YEAR", "PR_MONTH" };
            string[] vals = new string[cols.Length];
            vals[0] = DocObj.ORG_ID.ToString() == null ? "" : DocObj.ORG_ID.ToString();
            vals[1] = DocObj.BRANCH_ID.ToString() == null ? "" : DocObj.BRANCH_ID.ToString();
            vals[2] = DocObj.KNOCKOFF_DATE;
            vals[3] = DocObj.RECEIPT_NO.ToString();
            vals[4] = DocObj.PR_YEAR;
            vals[5] = DocObj.PR_MONTH;
            model.COLS = cols;
            model.VALS = vals;
            FillKeys(model);
        }
        /// <summary>
        /// Agent setups use only two key columns, organisation and agent, so the model built here
        /// has two entries.
        /// </summary>
        public static void FillAgentModel(PostingDataModel model, AgentSetupModel DocObj)
        {
            string[] cols = { "ORG_ID", "AGENT_ID" };       
            string[] vals = new string[cols.Length];
            vals[0] = DocObj.ORG_ID.ToString() == null ? "" : DocObj.ORG_ID.ToString();
            vals[1] = DocObj.AGENT_ID.ToString() == null ? "" : DocObj.AGENT_ID.ToString();

            model.COLS = cols;
            model.VALS = vals;

            FillKeys(model);
        }
        /// <summary>
        /// Eight columns with APPLICATION_ID in third place, so every later field sits one index
        /// further along than in FillModelPR, and RECEIPT_DOC_NO comes last.
        /// </summary>
        public static void FillModelPRIL(PostingDataModel model, ProvisionalReceiptILHeaderModel DocObj)
        {
            string[] cols = { "ORG_ID", "BRANCH_ID","APPLICATION_ID", "KNOCKOFF_DATE", "RECEIPT_NO", "PR_YEAR", "PR_MONTH", "RECEIPT_DOC_NO" };
            string[] vals = new string[cols.Length];
            vals[0] = DocObj.ORG_ID.ToString() == null ? "" : DocObj.ORG_ID.ToString();
            vals[1] = DocObj.BRANCH_ID.ToString() == null ? "" : DocObj.BRANCH_ID.ToString();
            vals[2] = DocObj.APPLICATION_ID.ToString() == null ? "" : DocObj.APPLICATION_ID.ToString();
            vals[3] = DocObj.KNOCKOFF_DATE;
            vals[4] = DocObj.RECEIPT_NO.ToString();
            vals[5] = DocObj.PR_YEAR;
            vals[6] = DocObj.PR_MONTH;
            vals[7] = DocObj.RECEIPT_DOC_NO;

            model.COLS = cols;
            model.VALS = vals;
            FillKeys(model);
        }
        /// <summary>
        /// FillModelPR's six columns followed by RECEIPT_DOC_NO. Both methods take
        /// ProvisionalReceiptHeaderModel, so the caller's choice of method decides whether the
        /// document number is part of the key set.
        /// </summary>
        public static void FillModelPRGL(PostingDataModel model, ProvisionalReceiptHeaderModel DocObj)
        {
            string[] cols = { "ORG_ID", "BRANCH_ID", "KNOCKOFF_DATE", "RECEIPT_NO", "PR_YEAR", "PR_MONTH", "RECEIPT_DOC_NO" };
            string[] vals = new string[cols.Length];
            vals[0] = DocObj.ORG_ID.ToString() == null ? "" : DocObj.ORG_ID.ToString();
            vals[1] = DocObj.BRANCH_ID.ToString() == null ? "" : DocObj.BRANCH_ID.ToString();
            vals[2] = DocObj.KNOCKOFF_DATE;
            vals[3] = DocObj.RECEIPT_NO.ToString();
            vals[4] = DocObj.PR_YEAR;
            vals[5] = DocObj.PR_MONTH;
            vals[6] = DocObj.RECEIPT_DOC_NO;

            model.COLS = cols;
            model.VALS = vals;
            FillKeys(model);
        }
        /// <summary>
        /// Builds a new dictionary from the paired arrays and replaces any earlier model.keys. A
        /// repeated column name makes Dictionary.Add throw ArgumentException. If VALS is shorter
        /// than COLS, the index throws IndexOutOfRangeException. Null values are kept as dictionary
        /// values.
        /// </summary>
        public static void FillKeys(PostingDataModel model)
        {
            Dictionary<String, String> keys = new Dictionary<String, String>();
            int i = 0;
            foreach (string str in model.COLS)
            {
                keys.Add(str, model.VALS[i]);
                i++;
            }
            model.keys = keys;
        }

        /// <summary>
        /// Scans COLS in order with an exact, case-sensitive comparison and returns the value at
        /// the first matching index. A null result can mean the column is absent or that its stored
        /// value is null. For example, with COLS {"ORG_ID","AGENT_ID"} and VALS {"5","12"}, asking
        /// for "AGENT_ID" returns "12" and asking for "agent_id" returns null.
        /// </summary>
        public static string GetColumnValue(PostingDataModel record, string str)
        {
            for (int i = 0; i < record.COLS.Length; i++)
            {
                if (record.COLS[i] == str)
                    return record.VALS[i];
            }
            return null;
        }

        /// <summary>
        /// Builds a PostingDataModel from the voucher and passes it to NumberGenerationService,
        /// then puts the two-digit month of VOUCHER_DATE in front of the result. For example, a
        /// March voucher whose generator result is "0041" returns "030041".
        /// </summary>
        public static string GetNewDocNo(VoucherHeaderModel model, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillModel(dxmodel, model);
            String docnewNo = NumberGenerationService.GetNewNumber(model, dxmodel, command);

            // VOUCHER_DATE must be in dd/MM/yyyy form. The converted result's Value is read
            // without a check, so a value that fails to convert stops the method here.
            DateTime date = model.VOUCHER_DATE.ToDateTime("dd/MM/yyyy").Value;
            int month = date.Month;
            // Pads single-digit months with a leading zero so the prefix is always two characters:
            // month 7 gives "07" and month 11 gives "11".
            if (month < 10)
                docnewNo = "0" + month.ToString() + docnewNo;
            else
                docnewNo = month.ToString() + docnewNo;

            return docnewNo;
        }

        /// <summary>
        /// Replaces every occurrence of each column name in the expression with its value wrapped
        /// in single quotes, working in COLS order, and trims the result. For example, with COLS
        /// {"ORG_ID"} and VALS {"5"}, "ORG_ID = X" becomes "'5' = X". Because replacements run in
        /// sequence, a column name found inside the text of an earlier replacement would be
        /// replaced as well.
        /// </summary>
        public static string ReplacePlaceHolders(PostingDataModel model, string ExpressionValue)
        {
            for (int i = 0; i < model.COLS.Length; i++)
            {
                ExpressionValue = ExpressionValue.Replace(model.COLS[i], "'" + model.VALS[i] + "'");
            }
            return ExpressionValue.Trim();
        }
       
        /// <summary>
        /// Moves one voucher to verified. It first checks that a manual voucher has non-zero detail
        /// amounts, then updates the header status and verifier, and finally adds an
        /// approval-history row with the next sequence number. The status, ACTION_TYPE, ACTION and
        /// ACTION_COMMENTS all come from the record as the caller set them.
        /// </summary>
        public static void VerifyVoucher(VoucherHeaderModel record, OracleCommand command)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();

            // The detail-amount check applies only when CheckManualTag returns true, that is, when
            // the header row exists and its MANUAL_TAG is not 'N'. When there is no matching
            // header row, CheckManualTag returns false, so this check is skipped.
            if (CheckManualTag(record))
            {
                if (!(PreVoucherDetailCheck(record)))
                {
                    throw new CustomException("Cannot Verify Without Any Data");
                }
            }

            StringBuilder sbUpdate = new StringBuilder("Update GL_VOUCHER_HEADER_T  ");
            sbUpdate.Append("  set VOUCHER_STATUS=:P_VOUCHER_STATUS,");
            object verifiedBy;
            // An empty VERIFIED_BY on the record falls back to the current user name, so the
            // header always records a verifier.
            if (String.IsNullOrEmpty(record.VERIFIED_BY))
                verifiedBy = UserGlobals.GetUserName();
            else
                verifiedBy = record.VERIFIED_BY;
            sbUpdate.Append(" VERIFIED_BY=:P_VERIFIED_BY ");
            // The text from DBSyntax.GetSysdateSyntax is spliced into the SQL as an expression,
            // not bound as a value, so the date is worked out when the statement runs.
            sbUpdate.Append("  , VERIFIED_DATE=").Append(sysdate).Append("");
            sbUpdate.Append(record.GetWhereCond);
            ExecuteBoundDML(sbUpdate.ToString(), command,
                Bind("P_VOUCHER_STATUS", record.VOUCHER_STATUS),
                Bind("P_VERIFIED_BY", verifiedBy));

            // Reads the highest history sequence number stored for this voucher key, using the
            // same where clause as the header update.
            StringBuilder sb = new StringBuilder("select " + DBSyntax.NVL + "(max(S_NO),0) S_NO from GL_VOUCHER_APPROVAL_HISTORY_T");
            sb.Append(record.GetWhereCond);
            DataTable rec = DB.ExecuteQuery(sb.ToString(), command);

            // An aggregate query without GROUP BY always returns one row, and NVL turns a missing
            // maximum into 0. A voucher with no history rows therefore gets S_NO 1, and one whose
            // highest S_NO is 3 gets 4.
            int sno = Int32.Parse(rec.Rows[0]["S_NO"].ToString()) + 1;

            InsertApprovalHistory(record.ORG_ID, record.BRANCH_ID, record.VOUCHER_TYPE, record.FISCAL_YEAR, record.VOUCHER_NO, sno, record.ACTION_TYPE, record.ACTION, record.ACTION_COMMENTS, sysdate, command);
        }

        /// <summary>
        /// Returns true only when the sum of base-currency debits plus credits in
        /// GL_VOUCHER_DETAIL_T for this voucher is non-zero. Text keys are quoted through Literal,
        /// and this query is issued without the shared command object.
        /// </summary>
        public static bool PreVoucherDetailCheck(VoucherHeaderModel model)
        {
            StringBuilder sb = new StringBuilder("select SUM(NVL(DEBIT_BASE_CURR, 0)) + SUM(NVL(CREDIT_BASE_CURR, 0)) TOTAL FROM GL_VOUCHER_DETAIL_T");
            sb.Append(" WHERE ORG_ID = '").Append(model.ORG_ID).Append("' AND BRANCH_ID = '").Append(model.BRANCH_ID).Append("' AND VOUCHER_NO ='").Append(Literal(model.VOUCHER_NO)).Append("' AND VOUCHER_TYPE = '").Append(Literal(model.VOUCHER_TYPE)).Append("' AND FISCAL_YEAR = '").Append(Literal(model.FISCAL_YEAR)).Append("'");
            DataTable dt = DB.ExecuteQuery(sb.ToString());
            if(dt.Rows.Count > 0)
            {
                // When no detail rows match, SUM yields a database NULL whose text is empty, so
                // the method returns false, the same answer as a zero total.
                if(!string.IsNullOrEmpty(dt.Rows[0][0].ToString()))
                {
                    // The total is converted to an int before it is compared with zero.
                    int Max = Convert.ToInt32(dt.Rows[0][0]);
                    if (Max == 0)
                    {
                        return false;
                    }
                }
                else
                    return false;
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Returns false when no header row matches or when MANUAL_TAG is 'N', and true otherwise.
        /// As in PreVoucherDetailCheck, the query is issued without the shared command object.
        /// </summary>
        public static bool CheckManualTag(VoucherHeaderModel model)
        {
            // NVL makes a null MANUAL_TAG read as 'Y', so headers with no tag are treated as
            // manual and get the detail-amount check.
            StringBuilder sb = new StringBuilder("select NVL(MANUAL_TAG,'Y') FROM GL_VOUCHER_HEADER_T");
            sb.Append(" WHERE ORG_ID = '").Append(model.ORG_ID).Append("' AND BRANCH_ID = '").Append(model.BRANCH_ID).Append("' AND VOUCHER_NO ='").Append(Literal(model.VOUCHER_NO)).Append("' AND VOUCHER_TYPE = '").Append(Literal(model.VOUCHER_TYPE)).Append("' AND FISCAL_YEAR = '").Append(Literal(model.FISCAL_YEAR)).Append("'");
            DataTable dt = DB.ExecuteQuery(sb.ToString());
            if (dt.Rows.Count > 0)
            {
                string tag = dt.Rows[0][0].ToString();
                if (tag == "N")
                {
                    return false;
                }
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Verifies every voucher listed in record.Details, all or nothing. A first pass checks
        /// that each voucher's base-currency credits equal its debits. Only when all of them
        /// balance does a second pass update each header to status 'V' and add a "Bulk Approval"
        /// history row. With an empty Details array, nothing is queried or changed.
        /// </summary>
        public static void BulkVerifyVoucher(VoucherHeaderModel record, OracleCommand command)
        {
            int iCheck = 0;

            // Only index 0 is written, and it gathers the list of every unbalanced voucher for the
            // single exception message.
            string[] Message = new string[record.Details.Length];

            string sysdate = DBSyntax.GetSysdateSyntax();

            for (int i = 0; i < record.Details.Length; i++)
            {
                string QueryTotal = "select \t" +
                                DBSyntax.NVL + "(sum(CREDIT_BASE_CURR),0) CREDIT_BASE_CURR,\t" +
                                DBSyntax.NVL + "(sum(DEBIT_BASE_CURR),0) DEBIT_BASE_CURR from GL_VOUCHER_DETAIL_T where ORG_ID=:P_ORG_ID and BRANCH_ID=:P_BRANCH_ID and VOUCHER_TYPE=:P_VOUCHER_TYPE and FISCAL_YEAR=:P_FISCAL_YEAR and VOUCHER_NO=:P_VOUCHER_NO";

                DataTable dt = ExecuteBoundQuery(QueryTotal, command,
                    Bind("P_ORG_ID", record.Details[i].ORG_ID),
                    Bind("P_BRANCH_ID", record.Details[i].BRANCH_ID),
                    Bind("P_VOUCHER_TYPE", record.Details[i].VOUCHER_TYPE),
                    Bind("P_FISCAL_YEAR", record.Details[i].FISCAL_YEAR),
                    Bind("P_VOUCHER_NO", record.Details[i].VOUCHER_NO));
                // Both sums are parsed as double and compared exactly, so any difference, however
                // small, marks the voucher as unbalanced.
                double dblCredit_Curr = double.Parse(dt.Rows[0]["CREDIT_BASE_CURR"].ToString());
                double dblDebit_Curr = double.Parse(dt.Rows[0]["DEBIT_BASE_CURR"].ToString());
                if (dblCredit_Curr != dblDebit_Curr)
                {
                    iCheck = 1;
                    // Appends "TYPE-NO , " for each unbalanced voucher, starting from null, which
                    // string concatenation treats as empty. For example, unbalanced vouchers JV-12
                    // and JV-15 leave "JV-12 , JV-15 , ".
                    Message[0] += record.Details[i].VOUCHER_TYPE + "-" + record.Details[i].VOUCHER_NO + " , ";
                }

            }
            // Running the updates only when no voucher failed means a single imbalance leaves
            // every listed voucher unchanged.
            if (iCheck == 0)
            {
                for (int i = 0; i < record.Details.Length; i++)
                {
                    StringBuilder sbUpdate = new StringBuilder("Update GL_VOUCHER_HEADER_T  ");
                    // The status is fixed to 'V' here and is not read from the record or its
                    // details.
                    sbUpdate.Append("  set VOUCHER_STATUS='V'").Append(",");
                    object verifiedBy;
                    // The verifier is worked out the same way on every pass from the outer record,
                    // so all vouchers in the batch get the same VERIFIED_BY.
                    if (String.IsNullOrEmpty(record.VERIFIED_BY))
                    {
                        verifiedBy = UserGlobals.GetUserName();
                    }
                    else
                    {
                        verifiedBy = record.VERIFIED_BY;
                    }
                    sbUpdate.Append(" VERIFIED_BY=:P_VERIFIED_BY ");
                    sbUpdate.Append("  , VERIFIED_DATE=").Append(sysdate).Append("");
                    sbUpdate.Append("  WHERE ORG_ID=:P_ORG_ID");
                    sbUpdate.Append("  and BRANCH_ID=:P_BRANCH_ID");
                    sbUpdate.Append("  and VOUCHER_TYPE=:P_VOUCHER_TYPE");
                    sbUpdate.Append("  and FISCAL_YEAR=:P_FISCAL_YEAR");
                    sbUpdate.Append("  and VOUCHER_NO=:P_VOUCHER_NO");
                    ExecuteBoundDML(sbUpdate.ToString(), command,
                        Bind("P_VERIFIED_BY", verifiedBy),
                        Bind("P_ORG_ID", record.Details[i].ORG_ID),
                        Bind("P_BRANCH_ID", record.Details[i].BRANCH_ID),
                        Bind("P_VOUCHER_TYPE", record.Details[i].VOUCHER_TYPE),
                        Bind("P_FISCAL_YEAR", record.Details[i].FISCAL_YEAR),
                        Bind("P_VOUCHER_NO", record.Details[i].VOUCHER_NO));

                    // The next S_NO is worked out per voucher key, so each voucher's history keeps
                    // its own running sequence.
                    string query = "select " + DBSyntax.NVL + "(max(S_NO),0) S_NO from GL_VOUCHER_APPROVAL_HISTORY_T where ORG_ID=:P_ORG_ID and BRANCH_ID=:P_BRANCH_ID and VOUCHER_TYPE=:P_VOUCHER_TYPE and FISCAL_YEAR=:P_FISCAL_YEAR and VOUCHER_NO=:P_VOUCHER_NO";
                    DataTable rec = ExecuteBoundQuery(query, command,
                        Bind("P_ORG_ID", record.Details[i].ORG_ID),
                        Bind("P_BRANCH_ID", record.Details[i].BRANCH_ID),
                        Bind("P_VOUCHER_TYPE", record.Details[i].VOUCHER_TYPE),
                        Bind("P_FISCAL_YEAR", record.Details[i].FISCAL_YEAR),
                        Bind("P_VOUCHER_NO", record.Details[i].VOUCHER_NO));

                    int sno = Int32.Parse(rec.Rows[0]["S_NO"].ToString()) + 1;
                    // History rows carry the fixed values "Verified ", "V" and "Bulk Approval",
                    // whatever the ACTION fields on the record hold.
                    InsertApprovalHistory(record.Details[i].ORG_ID, record.Details[i].BRANCH_ID, record.Details[i].VOUCHER_TYPE, record.Details[i].FISCAL_YEAR, record.Details[i].VOUCHER_NO, sno, "Verified ", "V", "Bulk Approval", sysdate, command);
                }
            }
            else
            {
                throw new CustomException("Total Debit Amount not equal to Total Credit Amount.." + "Voucher No. : " + Message[0] + " ");
            }
        }
        /// <summary>
        /// Reloads VOUCHER_DATE from the stored header as DD_MM_YYYY text into the record,
        /// generates a new reference number from the refreshed record with RefNoKey, and writes it
        /// back to the header. The record's VOUCHER_REF_NO is also left holding the new value.
        /// </summary>
        public static void UpdateRefNo(VoucherHeaderModel record, OracleCommand command)
        {
            String query = " select to_char(VOUCHER_DATE,'" + DateFormats.DD_MM_YYYY + "') VOUCHER_DATE from GL_VOUCHER_HEADER_T ";
            query += record.GetWhereCond;
            DataTable dtable = DB.ExecuteQuery(query, command);
            // Rows[0] throws IndexOutOfRangeException when no header matches the where clause, so
            // the header must already be inserted.
            record.VOUCHER_DATE = dtable.Rows[0][0].ToString();

            // The reload comes first so that FillModel, inside GetRefNo, sees the date as stored
            // and not whatever text the caller supplied.
            record.VOUCHER_REF_NO = GetRefNo(record, VoucherHeaderUtility.RefNoKey, command);
            query = "update GL_VOUCHER_HEADER_T set VOUCHER_REF_NO=:P_VOUCHER_REF_NO ";
            query += record.GetWhereCond;
            ExecuteBoundDML(query, command, Bind("P_VOUCHER_REF_NO", record.VOUCHER_REF_NO));
        }
        /// <summary>
        /// Sets status, approver and approval date on one voucher header, renumbers its reference
        /// when the record is marked auto, and adds a history row. The approver is always the
        /// current user name, even if the record carries a different verifier.
        /// </summary>
        public static void ApproveVoucher(VoucherHeaderModel record, OracleCommand command, bool CalledFromNonGLModule = false)
        {
            String sysdate = DBSyntax.GetSysdateSyntax();
            // The frozen-period date is looked up for the organisation and branch using the first
            // space-separated part of GetSysdate's text, which is the date without its time.
            String freezedAppDate = AdviceHeaderUtility.GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, DBSyntax.GetSysdate(command).Split(' ')[0], command);
            // Callers outside the GL module get the voucher's own date as the approval date
            // instead of the frozen-period date.
            if(CalledFromNonGLModule)
                freezedAppDate = record.VOUCHER_DATE;
            StringBuilder sbUpdate = new StringBuilder("Update GL_VOUCHER_HEADER_T  ");
            sbUpdate.Append("  set VOUCHER_STATUS=:P_VOUCHER_STATUS,");
            sbUpdate.Append("  APPROVED_BY=:P_APPROVED_BY,");
            // The bound date is converted with DD_MM_YYYY, so whichever value freezedAppDate holds
            // must be text in that format.
            sbUpdate.Append("  APPROVAL_DATE= to_date(:P_APPROVAL_DATE,'"+DateFormats.DD_MM_YYYY+"')");
            sbUpdate.Append(record.GetWhereCond);
            ExecuteBoundDML(sbUpdate.ToString(), command,
                Bind("P_VOUCHER_STATUS", record.VOUCHER_STATUS),
                Bind("P_APPROVED_BY", UserGlobals.GetUserName()),
                Bind("P_APPROVAL_DATE", freezedAppDate));

            // The reference number is renumbered only after the status update, so UpdateRefNo's
            // reload reads the header that has just been approved.
            if(record.IsAutoVoucher)
            {
                UpdateRefNo(record, command);
            }

            // The next sequence number is found the same way as in VerifyVoucher, so when
            // PostVoucher runs both methods, approval gets the number after verification's.
            String query = "select " + DBSyntax.NVL + "(max(S_NO),0) S_NO from GL_VOUCHER_APPROVAL_HISTORY_T";
            query += record.GetWhereCond;
            DataTable rec = DB.ExecuteQuery(query, command);

            int sno = Int32.Parse(rec.Rows[0]["S_NO"].ToString()) + 1;
            InsertApprovalHistory(record.ORG_ID, record.BRANCH_ID, record.VOUCHER_TYPE, record.FISCAL_YEAR, record.VOUCHER_NO, sno, record.ACTION_TYPE, record.ACTION, record.ACTION_COMMENTS, sysdate, command);
        }
        /// <summary>
        /// Applies each detail's VOUCHER_STATUS to its own header row and adds a history row for
        /// each voucher. The outer record's status decides which columns are set. The frozen-period
        /// or voucher date is worked out once, before the loop, from the outer record's
        /// organisation and branch, and every voucher uses that value.
        /// </summary>
        public static void BulkApproveVoucher(VoucherHeaderModel record, OracleCommand command, bool CalledFromNonGLModule = false)
        {
            String sysdate = DBSyntax.GetSysdateSyntax();
            String freezedAppDate = AdviceHeaderUtility.GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, DBSyntax.GetSysdate(command).Split(' ')[0], command);
            if(CalledFromNonGLModule)
                freezedAppDate = record.VOUCHER_DATE;
            for (int i = 0; i < record.Details.Length; i++)
            {
                StringBuilder sbUpdate = new StringBuilder("Update GL_VOUCHER_HEADER_T  ");
                // The parameters are gathered in a list because the "D" branch binds no approver
                // or date, so the parameter set differs between the two branches.
                List<OracleParameter> binds = new List<OracleParameter>();
                sbUpdate.Append("  set VOUCHER_STATUS=:P_VOUCHER_STATUS").Append(",");
                binds.Add(Bind("P_VOUCHER_STATUS", record.Details[i].VOUCHER_STATUS));
                // The status on the outer record, not on each detail, decides the branch. "D"
                // clears all verification and approval fields, while any other value stamps the
                // approver and the frozen-period or voucher date, as in single approval.
                if (record.VOUCHER_STATUS == "D")
                {
                    sbUpdate.Append("  VERIFIED_BY=NULL").Append(",");
                    sbUpdate.Append("  VERIFIED_DATE=NULL").Append(",");
                    sbUpdate.Append("  APPROVED_BY=NULL").Append(",");
                    sbUpdate.Append("  APPROVAL_DATE=NULL").Append("");
                }
                else
                {
                    sbUpdate.Append("  APPROVED_BY=:P_APPROVED_BY,");
                    binds.Add(Bind("P_APPROVED_BY", UserGlobals.GetUserName()));
                    sbUpdate.Append("  APPROVAL_DATE= to_date(:P_APPROVAL_DATE,'"+DateFormats.DD_MM_YYYY+"')");
                    binds.Add(Bind("P_APPROVAL_DATE", freezedAppDate));
                }
                sbUpdate.Append("  WHERE ORG_ID=:P_ORG_ID");
                sbUpdate.Append("  and BRANCH_ID=:P_BRANCH_ID");
                sbUpdate.Append("  and VOUCHER_TYPE=:P_VOUCHER_TYPE");
                sbUpdate.Append("  and FISCAL_YEAR=:P_FISCAL_YEAR");
                sbUpdate.Append("  and VOUCHER_NO=:P_VOUCHER_NO");
                binds.Add(Bind("P_ORG_ID", record.Details[i].ORG_ID));
                binds.Add(Bind("P_BRANCH_ID", record.Details[i].BRANCH_ID));
                binds.Add(Bind("P_VOUCHER_TYPE", record.Details[i].VOUCHER_TYPE));
                binds.Add(Bind("P_FISCAL_YEAR", record.Details[i].FISCAL_YEAR));
                binds.Add(Bind("P_VOUCHER_NO", record.Details[i].VOUCHER_NO));
                // ExecuteBoundDML turns on binding by name, so the order in which parameters were
                // added to the list does not have to follow the SQL text.
                ExecuteBoundDML(sbUpdate.ToString(), command, binds.ToArray());

                string query = "select " + DBSyntax.NVL + "(max(S_NO),0) S_NO from GL_VOUCHER_APPROVAL_HISTORY_T where ORG_ID=:P_ORG_ID and BRANCH_ID=:P_BRANCH_ID and VOUCHER_TYPE=:P_VOUCHER_TYPE and FISCAL_YEAR=:P_FISCAL_YEAR and VOUCHER_NO=:P_VOUCHER_NO";
                DataTable rec = ExecuteBoundQuery(query, command,
                    Bind("P_ORG_ID", record.Details[i].ORG_ID),
                    Bind("P_BRANCH_ID", record.Details[i].BRANCH_ID),
                    Bind("P_VOUCHER_TYPE", record.Details[i].VOUCHER_TYPE),
                    Bind("P_FISCAL_YEAR", record.Details[i].FISCAL_YEAR),
                    Bind("P_VOUCHER_NO", record.Details[i].VOUCHER_NO));

                // The next sequence number is computed for each voucher key on its own, as in
                // BulkVerifyVoucher.
                int sno = Int32.Parse(rec.Rows[0]["S_NO"].ToString()) + 1;
                // The history row always records "Approved ", "A" and "Bulk Approval", whichever
                // branch set the header columns above.
                InsertApprovalHistory(record.Details[i].ORG_ID, record.Details[i].BRANCH_ID, record.Details[i].VOUCHER_TYPE, record.Details[i].FISCAL_YEAR, record.Details[i].VOUCHER_NO, sno, "Approved ", "A", "Bulk Approval", sysdate, command);
            }
        }

        /// <summary>
        /// Runs verification and then approval on the same record, setting ACTION and
        /// ACTION_COMMENTS before each call so each history row gets its own action text. If
        /// VerifyVoucher throws, approval is never reached, but ACTION has already been changed on
        /// the caller's record.
        /// </summary>
        public static void PostVoucher(VoucherHeaderModel record, OracleCommand command, bool CalledFromNonGLModule = false)
        {
            record.ACTION = "V";
            record.ACTION_COMMENTS = "Voucher Verified Auto";
            VerifyVoucher(record, command);
            record.ACTION = "A";
            record.ACTION_COMMENTS = "Voucher Approved Auto";
            ApproveVoucher(record, command, CalledFromNonGLModule);
        }
        /// <summary>
        /// Builds the voucher key model with FillModel and returns the reference number that
        /// NumberGenerationService.GetNewRefNo produces for the given key.
        /// </summary>
        public static String GetRefNo(VoucherHeaderModel model, string key, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillModel(dxmodel, model);
            return NumberGenerationService.GetNewRefNo(model, dxmodel, key);
        }
        /// <summary>
        /// Provisional-receipt form of GetRefNo, using the six-column FillModelPR keys.
        /// </summary>
        public static String GetPRRefNo(ProvisionalReceiptHeaderModel model, string key, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillModelPR(dxmodel, model);
            return NumberGenerationService.GetNewRefNo(model, dxmodel, key);
        }
        /// <summary>
        /// Uses the eight-column FillModelPRIL keys, which include APPLICATION_ID and
        /// RECEIPT_DOC_NO.
        /// </summary>
        public static String GetPRILRefNo(ProvisionalReceiptILHeaderModel model, string key, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillModelPRIL(dxmodel, model);
            return NumberGenerationService.GetNewRefNo(model, dxmodel, key);
        }
        /// <summary>
        /// Like GetPRRefNo, but FillModelPRGL adds RECEIPT_DOC_NO to the key set passed to the
        /// generator.
        /// </summary>
        public static String GetPRGLRefNo(ProvisionalReceiptHeaderModel model, string key, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillModelPRGL(dxmodel, model);
            return NumberGenerationService.GetNewRefNo(model, dxmodel, key);
        }
        /// <summary>
        /// Returns a new provisional-receipt number from NumberGenerationService.GetNewNumber.
        /// Unlike GetNewDocNo, it adds no month prefix.
        /// </summary>
        public static String GetNewPRNo(ProvisionalReceiptHeaderModel model, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillModelPR(dxmodel, model);
            return NumberGenerationService.GetNewNumber(model, dxmodel,  command);
        }
        /// <summary>
        /// Returns a new agent number from the two-column agent key model.
        /// </summary>
        public static String GetNewAgentNo(FenleRex.WelneLix.Models.GLApp.AgentSetupModel model, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillAgentModel(dxmodel, model);
            return NumberGenerationService.GetNewNumber(model, dxmodel,  command);
        }
        /// <summary>
        /// Returns an agent reference number for the given key from the two-column agent key model.
        /// </summary>
        public static String GetAgentRefNo(AgentSetupModel model, string key, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillAgentModel(dxmodel, model);
            return NumberGenerationService.GetNewRefNo(model, dxmodel, key);
        }
        /// <summary>
        /// Returns a new number built from the FillModelPRIL key set.
        /// </summary>
        public static String GetNewPRILNo(ProvisionalReceiptILHeaderModel model, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillModelPRIL(dxmodel, model);
            return NumberGenerationService.GetNewNumber(model, dxmodel, command);
        }
        /// <summary>
        /// Returns a new number built from the FillModelPRGL key set.
        /// </summary>
        public static String GetNewPRGLNo(ProvisionalReceiptHeaderModel model, OracleCommand command)
        {
            FenleRex.WelneLix.Models.GLAS.PostingDataModel dxmodel = new FenleRex.WelneLix.Models.GLAS.PostingDataModel();
            VoucherHeaderUtility.FillModelPRGL(dxmodel, model);
            return NumberGenerationService.GetNewNumber(model, dxmodel, command);
        }
        /// <summary>
        /// Throws CustomException on the first missing header key, on a missing field in a detail
        /// or sub-detail, or on unbalanced foreign-currency totals. Details must not be null, since
        /// the foreach would throw NullReferenceException. Sub-detail amounts are checked for
        /// required fields only and are not added to the totals.
        /// </summary>
        public static void ValidateVoucher(VoucherHeaderModel record)
        {
            // ORG_ID and BRANCH_ID are numeric, so zero stands for a missing value here.
            if (record.ORG_ID == 0)
                throw new CustomException("ORG_ID not found");
            if (record.BRANCH_ID == 0)
                throw new CustomException("BRANCH_ID not found");
            if (String.IsNullOrEmpty(record.VOUCHER_TYPE))
                throw new CustomException("VOUCHER_TYPE not found");
            if (String.IsNullOrEmpty(record.FISCAL_YEAR))
                throw new CustomException("FISCAL_YEAR not found");
            if (String.IsNullOrEmpty(record.VOUCHER_NO))
                throw new CustomException("VOUCHER_NO not found");
            if (String.IsNullOrEmpty(record.VOUCHER_REF_NO))
                throw new CustomException("VOUCHER_REF_NO not found");


            decimal vDrTotal = 0, vCrTotal = 0;

            foreach (var Detail in record.Details)
            {
                // A reversal voucher skips the required-field checks on details and sub-details,
                // but its amounts are still added and balance-checked below.
                if (!(record.ReverseVoucher))
                {
                    if (String.IsNullOrEmpty(Detail.COST_CENTER_CODE))
                        throw new CustomException("Cost Center not found in Voucher Detail");
                    if (String.IsNullOrEmpty(Detail.COA_CODE))
                        throw new CustomException("Chart of Account not found in Voucher Detail");
                    // Only an exchange rate of exactly zero is rejected; negative rates pass.
                    if (Detail.EXCHANGE_RATE == 0d)
                        throw new CustomException("Exchange Rate not found in Voucher Detail");
                    if (String.IsNullOrEmpty(Detail.CURRENCY_CODE))
                        throw new CustomException("Currency not found in Voucher Detail");
                }

                if (Detail.SubDetails != null && Detail.SubDetails.Length > 0)
                {
                    foreach (var SubDetail in Detail.SubDetails)
                    {
                        if (!(record.ReverseVoucher))
                        {
                            if (String.IsNullOrEmpty(SubDetail.COST_CENTER_CODE))
                                throw new CustomException("Cost Center not found in Voucher Detail");
                            if (String.IsNullOrEmpty(SubDetail.COA_CODE))
                                throw new CustomException("Chart of Account not found in Voucher Sub Detail");
                            if (SubDetail.EXCHANGE_RATE == 0d)
                                throw new CustomException("Exchange Rate not found in Voucher Sub Detail");
                            if (String.IsNullOrEmpty(SubDetail.SL_TYPE))
                                throw new CustomException("Sub ledger type not found in Voucher Sub Detail");
                            if (String.IsNullOrEmpty(SubDetail.SL_CODE))
                                throw new CustomException("Sub ledger code not found in Voucher Sub Detail");
                        }
                    }
                }
                // Update Total Values
                vDrTotal += Convert.ToDecimal(Detail.DEBIT_FOREIGN_CURR);
                vCrTotal += Convert.ToDecimal(Detail.CREDIT_FOREIGN_CURR);
            }
            // The totals are logged before and after rounding so that a mismatch that appears or
            // disappears through rounding can be traced.
            LogHelper.WriteToLog("Before Rounding.. Voucher " + record.VOUCHER_REF_NO + ", Total Debit: " + vDrTotal.ToString() + ", Total Credit: " + vCrTotal.ToString(), false);
            
            // Both totals are rounded to DecimalPlaces before they are compared, so the check sees
            // the rounded figures and not the raw sums.
            vDrTotal = RoundingExtensions.Round(vDrTotal, DecimalPlaces);
            vCrTotal = RoundingExtensions.Round(vCrTotal, DecimalPlaces);

            LogHelper.WriteToLog("After Rounding .. Voucher " + record.VOUCHER_REF_NO + ", Total Debit: " + vDrTotal.ToString() + ", Total Credit: " + vCrTotal.ToString(), false);

            string vMV_VOUCHER_DEBIT_CREDIT_CHECK = "Y";
            
            try
            {
                // If the reserve-word lookup throws, the default "Y" stays and the balance check
                // still runs. If it returns anything other than "Y", null included, the check is
                // skipped.
                vMV_VOUCHER_DEBIT_CREDIT_CHECK = CacheManager.GetReserveWord("VOUCHER_DEBIT_CREDIT_CHECK");
            }
            catch (Exception)
            {
            }

            LogHelper.WriteToLog("Voucher Debit Credit Check: " + vMV_VOUCHER_DEBIT_CREDIT_CHECK, false);

            if (vMV_VOUCHER_DEBIT_CREDIT_CHECK == "Y")
            {
                // Any difference left after rounding rejects the voucher and reports both rounded
                // totals.
                if (vDrTotal != vCrTotal)
                    throw new CustomException("Total Debit Amount (" + vDrTotal.ToString() + ") not equal to Total Credit Amount (" + vCrTotal.ToString() + ") ");
                // A voucher whose totals are both zero is rejected too, with the same message,
                // even though the two figures are equal.
                if ((vCrTotal == 0) && (vDrTotal == 0))
                    throw new CustomException("Total Debit Amount (" + vDrTotal.ToString() + ") not equal to Total Credit Amount (" + vCrTotal.ToString() + ") ");
            }
        }
        /// <summary>
        /// Validates the voucher, inserts the header, then one detail row per Details entry with
        /// its sub-ledger rows, and finally verifies and approves through PostVoucher, all on the
        /// caller's command. The same model instance is returned after it has been changed:
        /// VOUCHER_AMOUNT, each SUBLEDGER_FLAG, the ACTION fields, and any INSTRUMENT_DATE whose
        /// dashes were replaced.
        /// </summary>
        public static VoucherHeaderModel CreateVoucher(VoucherHeaderModel model, OracleCommand command, bool CalledFromNonGLModule = false)
        {
            ValidateVoucher(model);
            // The credit total is accumulated alongside the debit total, but only the debit total
            // is written to the header.
            double dblVoucherAmount = 0, dblVoucherCrAmount = 0;
            foreach (var Detail in model.Details)
            {
                dblVoucherAmount = dblVoucherAmount + Detail.DEBIT_BASE_CURR;
                dblVoucherCrAmount = dblVoucherCrAmount + Detail.CREDIT_BASE_CURR;
            }
            // VOUCHER_AMOUNT is the sum of base-currency debits only. For example, details
            // debiting 100 and 50 and crediting 150 give 150.
            model.VOUCHER_AMOUNT = dblVoucherAmount;

            List<OracleParameter> plist = new List<OracleParameter>();
            plist.Add(new OracleParameter("ORG_ID", model.ORG_ID));
            plist.Add(new OracleParameter("BRANCH_ID", model.BRANCH_ID));
            plist.Add(new OracleParameter("VOUCHER_TYPE", model.VOUCHER_TYPE));
            plist.Add(new OracleParameter("FISCAL_YEAR", model.FISCAL_YEAR));
            plist.Add(new OracleParameter("VOUCHER_NO", model.VOUCHER_NO));
            // VOUCHER_DATE text must parse as dd/MM/yyyy to bind as a date.
            plist.Add(new OracleParameter("VOUCHER_DATE", model.VOUCHER_DATE.ToDateTime("dd/MM/yyyy")));
            plist.Add(new OracleParameter("VOUCHER_AMOUNT", model.VOUCHER_AMOUNT));
            plist.Add(new OracleParameter("VOUCHER_DESCRIPTION", model.VOUCHER_DESCRIPTION));
            plist.Add(new OracleParameter("VOUCHER_STATUS", model.VOUCHER_STATUS));
            plist.Add(new OracleParameter("MATRIX_ID", model.MATRIX_ID));
            plist.Add(new OracleParameter("DOC_REF_NO", model.DOC_REF_NO));
            plist.Add(new OracleParameter("VOUCHER_REF_NO", model.VOUCHER_REF_NO));
            if (String.IsNullOrEmpty(model.CREATED_BY))
                plist.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            else
                plist.Add(new OracleParameter("CREATED_BY", model.CREATED_BY));
            // An empty VERIFIED_BY is recorded as the current user at creation, before
            // PostVoucher's own verification runs.
            if (String.IsNullOrEmpty(model.VERIFIED_BY))
                plist.Add(new OracleParameter("VERIFIED_BY", UserGlobals.GetUserName()));
            else
                plist.Add(new OracleParameter("VERIFIED_BY", model.VERIFIED_BY));
            // CREATION_DATE comes from the application's clock through DateTime.Now, while the
            // verification and history dates use the SQL expression from DBSyntax.
            plist.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            plist.Add(new OracleParameter("MANUAL_TAG", model.MANUAL_TAG));

            // The header row is inserted before any detail row, and all inserts share the caller's
            // command.
            DB.InsertRecord("GL_VOUCHER_HEADER_T", plist.ToArray(), command);
            int vDetailSRNO = 1;

            foreach (var Detail in model.Details)
            {
                // The flag is reset on the caller's detail object on each pass, so it reflects
                // only whether sub-details are present now.
                Detail.SUBLEDGER_FLAG = "N";
                if (Detail.SubDetails != null && Detail.SubDetails.Length > 0)
                    Detail.SUBLEDGER_FLAG = "Y";

                plist = new List<OracleParameter>();
                plist.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                plist.Add(new OracleParameter("BRANCH_ID", model.BRANCH_ID));
                plist.Add(new OracleParameter("VOUCHER_TYPE", model.VOUCHER_TYPE));
                plist.Add(new OracleParameter("FISCAL_YEAR", model.FISCAL_YEAR));
                plist.Add(new OracleParameter("VOUCHER_NO", model.VOUCHER_NO));
                // Detail rows are numbered from 1 in list order. For example, three details get
                // DETAIL_SR_NO 1, 2 and 3.
                plist.Add(new OracleParameter("DETAIL_SR_NO", vDetailSRNO));
                plist.Add(new OracleParameter("COST_CENTER_CODE", Detail.COST_CENTER_CODE));
                plist.Add(new OracleParameter("ROW_DESCRIPTION", Detail.ROW_DESCRIPTION));
                plist.Add(new OracleParameter("COA_CODE", Detail.COA_CODE));
                plist.Add(new OracleParameter("DEBIT_BASE_CURR", Detail.DEBIT_BASE_CURR));
                plist.Add(new OracleParameter("CREDIT_BASE_CURR", Detail.CREDIT_BASE_CURR));
                plist.Add(new OracleParameter("CURRENCY_CODE", Detail.CURRENCY_CODE));
                plist.Add(new OracleParameter("EXCHANGE_RATE", Detail.EXCHANGE_RATE));
                plist.Add(new OracleParameter("DEBIT_FOREIGN_CURR", Detail.DEBIT_FOREIGN_CURR));
                plist.Add(new OracleParameter("CREDIT_FOREIGN_CURR", Detail.CREDIT_FOREIGN_CURR));
                plist.Add(new OracleParameter("KNOCKOFF_AMOUNT", Detail.KNOCKOFF_AMOUNT));
                plist.Add(new OracleParameter("REF_DTL_NO", Detail.REF_DTL_NO));
                plist.Add(new OracleParameter("INSTRUMENT_TYPE", Detail.INSTRUMENT_TYPE));
                // The instrument date is left out of the insert when it is empty or is the text
                // "null" in any letter case, so that column gets no value from this row.
                if (!String.IsNullOrEmpty(Detail.INSTRUMENT_DATE) && Detail.INSTRUMENT_DATE.ToLower() != "null") 
                {
                    // Dashes become slashes so that a value written with dash separators matches
                    // the dd/MM/yyyy pattern. The rewritten text is also stored back on the detail
                    // object.
                    Detail.INSTRUMENT_DATE = Detail.INSTRUMENT_DATE.Replace("-", "/");
                    plist.Add(new OracleParameter("INSTRUMENT_DATE", Detail.INSTRUMENT_DATE.ToDateTime("dd/MM/yyyy")));
                }
                plist.Add(new OracleParameter("INSTRUMENT_NUMBER", Detail.INSTRUMENT_NUMBER));
                plist.Add(new OracleParameter("DRAWN_ON", Detail.DRAWN_ON));
                plist.Add(new OracleParameter("MATRIX_ID", Detail.MATRIX_ID));
                plist.Add(new OracleParameter("SUBLEDGER_FLAG", Detail.SUBLEDGER_FLAG));
                plist.Add(new OracleParameter("POLICY_YEAR", Detail.POLICY_YEAR));
                plist.Add(new OracleParameter("POLICY_NO", Detail.POLICY_NO));
                plist.Add(new OracleParameter("ENDORSEMENT_NO", Detail.ENDORSEMENT_NO));
                plist.Add(new OracleParameter("CLAIM_NO", Detail.CLAIM_NO));
                plist.Add(new OracleParameter("BU", Detail.BU));
                plist.Add(new OracleParameter("LOB", Detail.LOB));
                plist.Add(new OracleParameter("LOCATION", Detail.LOCATION));
                plist.Add(new OracleParameter("EMPLOYEE", Detail.EMPLOYEE));
                plist.Add(new OracleParameter("AGENT", Detail.AGENT));
                plist.Add(new OracleParameter("CHANNEL", Detail.CHANNEL));
                // Each detail row takes its creator from the header model and falls back to the
                // current user name, the same way the header did.
                if (String.IsNullOrEmpty(model.CREATED_BY))
                    plist.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                else
                    plist.Add(new OracleParameter("CREATED_BY", model.CREATED_BY));

                DB.InsertRecord("GL_VOUCHER_DETAIL_T", plist.ToArray(), command);

                if (Detail.SubDetails != null)
                {
                    if (Detail.SubDetails.Length > 0)
                    {
                        // Sub-ledger numbering restarts at 1 for each detail. For example, if
                        // detail 1 has three sub-details, its rows are (1,1), (1,2) and (1,3), and
                        // detail 2's first row is (2,1).
                        int vSLSRNO = 1;
                        foreach (var SubDetail in Detail.SubDetails)
                        {
                            plist = new List<OracleParameter>();
                            plist.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                            plist.Add(new OracleParameter("BRANCH_ID", model.BRANCH_ID));
                            plist.Add(new OracleParameter("VOUCHER_TYPE", model.VOUCHER_TYPE));
                            plist.Add(new OracleParameter("FISCAL_YEAR", model.FISCAL_YEAR));
                            plist.Add(new OracleParameter("VOUCHER_NO", model.VOUCHER_NO));
                            plist.Add(new OracleParameter("DETAIL_SR_NO", vDetailSRNO));
                            plist.Add(new OracleParameter("SL_SR_NO", vSLSRNO));
                            // The cost centre comes from the parent detail, not from the
                            // sub-detail, so a sub-detail's own COST_CENTER_CODE is not stored.
                            plist.Add(new OracleParameter("COST_CENTER_CODE", Detail.COST_CENTER_CODE));
                            plist.Add(new OracleParameter("COA_CODE", SubDetail.COA_CODE));
                            plist.Add(new OracleParameter("SL_TYPE", SubDetail.SL_TYPE));
                            plist.Add(new OracleParameter("SL_CODE", SubDetail.SL_CODE));
                            plist.Add(new OracleParameter("SL_DESCRIPTION", SubDetail.SL_DESCRIPTION));
                            plist.Add(new OracleParameter("DEBIT_BASE_CURR", SubDetail.DEBIT_BASE_CURR));
                            plist.Add(new OracleParameter("CREDIT_BASE_CURR", SubDetail.CREDIT_BASE_CURR));
                            plist.Add(new OracleParameter("CURRENCY_CODE", SubDetail.CURRENCY_CODE));
                            plist.Add(new OracleParameter("EXCHANGE_RATE", SubDetail.EXCHANGE_RATE));
                            plist.Add(new OracleParameter("DEBIT_FOREIGN_CURR", SubDetail.DEBIT_FOREIGN_CURR));
                            plist.Add(new OracleParameter("CREDIT_FOREIGN_CURR", SubDetail.CREDIT_FOREIGN_CURR));
                            plist.Add(new OracleParameter("DOCUMENT_REFERENCE", SubDetail.DOCUMENT_REFERENCE));
                            plist.Add(new OracleParameter("KNOCKOFF_AMOUNT", SubDetail.KNOCKOFF_AMOUNT));
                            if (String.IsNullOrEmpty(model.CREATED_BY))
                                plist.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            else
                                plist.Add(new OracleParameter("CREATED_BY", model.CREATED_BY));
                            plist.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                            DB.InsertRecord("GL_SUB_LEDGER_DETAIL_T", plist.ToArray(), command);
                            // The sub-ledger is passed to
                            // AdviceHeaderUtility.CheckAndInsertSubledger only when the header has
                            // a MATRIX_ID.
                            if(!String.IsNullOrEmpty(model.MATRIX_ID))
                                AdviceHeaderUtility.CheckAndInsertSubledger(model.ORG_ID, SubDetail.SL_TYPE, SubDetail.SL_CODE, command);

                            vSLSRNO = vSLSRNO + 1;
                        }
                    }
                }
                vDetailSRNO = vDetailSRNO + 1;
            }

            // Verification and approval run only after every header, detail and sub-ledger row has
            // been inserted, so VerifyVoucher's detail-amount check can see the new rows through
            // the shared command.
            PostVoucher(model, command, CalledFromNonGLModule);
            LogHelper.WriteToLog("New Voucher " + model.VOUCHER_REF_NO + " Created ", false);
            return model;
        }

        /// <summary>
        /// Same insert-then-post sequence as CreateVoucher, but without ValidateVoucher, so
        /// required-field and balance checks are not applied here.
        /// </summary>
        public static VoucherHeaderModel CreateVoucherOnAdviceApproval(VoucherHeaderModel model, OracleCommand command, bool CalledFromNonGLModule = false)
        {
            double dblVoucherAmount = 0, dblVoucherCrAmount = 0;
            foreach (var Detail in model.Details)
            {
                dblVoucherAmount = dblVoucherAmount + Detail.DEBIT_BASE_CURR;
                dblVoucherCrAmount = dblVoucherCrAmount + Detail.CREDIT_BASE_CURR;
            }
            model.VOUCHER_AMOUNT = dblVoucherAmount;

            List<OracleParameter> plist = new List<OracleParameter>();
            plist.Add(new OracleParameter("ORG_ID", model.ORG_ID));
            plist.Add(new OracleParameter("BRANCH_ID", model.BRANCH_ID));
            plist.Add(new OracleParameter("VOUCHER_TYPE", model.VOUCHER_TYPE));
            plist.Add(new OracleParameter("FISCAL_YEAR", model.FISCAL_YEAR));
            plist.Add(new OracleParameter("VOUCHER_NO", model.VOUCHER_NO));
            plist.Add(new OracleParameter("VOUCHER_DATE", model.VOUCHER_DATE.ToDateTime("dd/MM/yyyy")));
            plist.Add(new OracleParameter("VOUCHER_AMOUNT", model.VOUCHER_AMOUNT));
            plist.Add(new OracleParameter("VOUCHER_DESCRIPTION", model.VOUCHER_DESCRIPTION));
            plist.Add(new OracleParameter("VOUCHER_STATUS", model.VOUCHER_STATUS));
            plist.Add(new OracleParameter("MATRIX_ID", model.MATRIX_ID));
            plist.Add(new OracleParameter("DOC_REF_NO", model.DOC_REF_NO));
            plist.Add(new OracleParameter("VOUCHER_REF_NO", model.VOUCHER_REF_NO));
            if (String.IsNullOrEmpty(model.CREATED_BY))
                plist.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            else
                plist.Add(new OracleParameter("CREATED_BY", model.CREATED_BY));
            if (String.IsNullOrEmpty(model.VERIFIED_BY))
                plist.Add(new OracleParameter("VERIFIED_BY", UserGlobals.GetUserName()));
            else
                plist.Add(new OracleParameter("VERIFIED_BY", model.VERIFIED_BY));
            plist.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            plist.Add(new OracleParameter("MANUAL_TAG", model.MANUAL_TAG));

            DB.InsertRecord("GL_VOUCHER_HEADER_T", plist.ToArray(), command);
            int vDetailSRNO = 1;

            foreach (var Detail in model.Details)
            {
                Detail.SUBLEDGER_FLAG = "N";
                if (Detail.SubDetails != null && Detail.SubDetails.Length > 0)
                    Detail.SUBLEDGER_FLAG = "Y";

                plist = new List<OracleParameter>();
                plist.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                plist.Add(new OracleParameter("BRANCH_ID", model.BRANCH_ID));
                plist.Add(new OracleParameter("VOUCHER_TYPE", model.VOUCHER_TYPE));
                plist.Add(new OracleParameter("FISCAL_YEAR", model.FISCAL_YEAR));
                plist.Add(new OracleParameter("VOUCHER_NO", model.VOUCHER_NO));
                plist.Add(new OracleParameter("DETAIL_SR_NO", vDetailSRNO));
                plist.Add(new OracleParameter("COST_CENTER_CODE", Detail.COST_CENTER_CODE));
                plist.Add(new OracleParameter("ROW_DESCRIPTION", Detail.ROW_DESCRIPTION));
                plist.Add(new OracleParameter("COA_CODE", Detail.COA_CODE));
                plist.Add(new OracleParameter("DEBIT_BASE_CURR", Detail.DEBIT_BASE_CURR));
                plist.Add(new OracleParameter("CREDIT_BASE_CURR", Detail.CREDIT_BASE_CURR));
                plist.Add(new OracleParameter("CURRENCY_CODE", Detail.CURRENCY_CODE));
                plist.Add(new OracleParameter("EXCHANGE_RATE", Detail.EXCHANGE_RATE));
                plist.Add(new OracleParameter("DEBIT_FOREIGN_CURR", Detail.DEBIT_FOREIGN_CURR));
                plist.Add(new OracleParameter("CREDIT_FOREIGN_CURR", Detail.CREDIT_FOREIGN_CURR));
                plist.Add(new OracleParameter("KNOCKOFF_AMOUNT", Detail.KNOCKOFF_AMOUNT));
                plist.Add(new OracleParameter("REF_DTL_NO", Detail.REF_DTL_NO));
                plist.Add(new OracleParameter("INSTRUMENT_TYPE", Detail.INSTRUMENT_TYPE));
                // Unlike CreateVoucher, dashes are not replaced here, so INSTRUMENT_DATE must
                // already use slashes to match dd/MM/yyyy, and the detail object's text is left
                // unchanged.
                if (!String.IsNullOrEmpty(Detail.INSTRUMENT_DATE) && Detail.INSTRUMENT_DATE.ToLower() != "null") 
                                            plist.Add(new OracleParameter("INSTRUMENT_DATE", Detail.INSTRUMENT_DATE.ToDateTime("dd/MM/yyyy")));
                plist.Add(new OracleParameter("INSTRUMENT_NUMBER", Detail.INSTRUMENT_NUMBER));
                plist.Add(new OracleParameter("DRAWN_ON", Detail.DRAWN_ON));
                plist.Add(new OracleParameter("MATRIX_ID", Detail.MATRIX_ID));
                plist.Add(new OracleParameter("SUBLEDGER_FLAG", Detail.SUBLEDGER_FLAG));
                plist.Add(new OracleParameter("POLICY_YEAR", Detail.POLICY_YEAR));
                plist.Add(new OracleParameter("POLICY_NO", Detail.POLICY_NO));
                plist.Add(new OracleParameter("ENDORSEMENT_NO", Detail.ENDORSEMENT_NO));
                plist.Add(new OracleParameter("CLAIM_NO", Detail.CLAIM_NO));
                plist.Add(new OracleParameter("BU", Detail.BU));
                plist.Add(new OracleParameter("LOB", Detail.LOB));
                plist.Add(new OracleParameter("LOCATION", Detail.LOCATION));
                plist.Add(new OracleParameter("EMPLOYEE", Detail.EMPLOYEE));
                plist.Add(new OracleParameter("AGENT", Detail.AGENT));
                plist.Add(new OracleParameter("CHANNEL", Detail.CHANNEL));
                if (String.IsNullOrEmpty(model.CREATED_BY))
                    plist.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                else
                    plist.Add(new OracleParameter("CREATED_BY", model.CREATED_BY));

                DB.InsertRecord("GL_VOUCHER_DETAIL_T", plist.ToArray(), command);

                if (Detail.SubDetails != null)
                {
                    if (Detail.SubDetails.Length > 0)
                    {
                        int vSLSRNO = 1;
                        foreach (var SubDetail in Detail.SubDetails)
                        {
                            plist = new List<OracleParameter>();
                            plist.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                            plist.Add(new OracleParameter("BRANCH_ID", model.BRANCH_ID));
                            plist.Add(new OracleParameter("VOUCHER_TYPE", model.VOUCHER_TYPE));
                            plist.Add(new OracleParameter("FISCAL_YEAR", model.FISCAL_YEAR));
                            plist.Add(new OracleParameter("VOUCHER_NO", model.VOUCHER_NO));
                            plist.Add(new OracleParameter("DETAIL_SR_NO", vDetailSRNO));
                            plist.Add(new OracleParameter("SL_SR_NO", vSLSRNO));
                            plist.Add(new OracleParameter("COST_CENTER_CODE", Detail.COST_CENTER_CODE));
                            plist.Add(new OracleParameter("COA_CODE", SubDetail.COA_CODE));
                            plist.Add(new OracleParameter("SL_TYPE", SubDetail.SL_TYPE));
                            plist.Add(new OracleParameter("SL_CODE", SubDetail.SL_CODE));
                            plist.Add(new OracleParameter("SL_DESCRIPTION", SubDetail.SL_DESCRIPTION));
                            plist.Add(new OracleParameter("DEBIT_BASE_CURR", SubDetail.DEBIT_BASE_CURR));
                            plist.Add(new OracleParameter("CREDIT_BASE_CURR", SubDetail.CREDIT_BASE_CURR));
                            plist.Add(new OracleParameter("CURRENCY_CODE", SubDetail.CURRENCY_CODE));
                            plist.Add(new OracleParameter("EXCHANGE_RATE", SubDetail.EXCHANGE_RATE));
                            plist.Add(new OracleParameter("DEBIT_FOREIGN_CURR", SubDetail.DEBIT_FOREIGN_CURR));
                            plist.Add(new OracleParameter("CREDIT_FOREIGN_CURR", SubDetail.CREDIT_FOREIGN_CURR));
                            plist.Add(new OracleParameter("DOCUMENT_REFERENCE", SubDetail.DOCUMENT_REFERENCE));
                            plist.Add(new OracleParameter("KNOCKOFF_AMOUNT", SubDetail.KNOCKOFF_AMOUNT));
                            if (String.IsNullOrEmpty(model.CREATED_BY))
                                plist.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            else
                                plist.Add(new OracleParameter("CREATED_BY", model.CREATED_BY));
                            plist.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                            DB.InsertRecord("GL_SUB_LEDGER_DETAIL_T", plist.ToArray(), command);
                            if (!String.IsNullOrEmpty(model.MATRIX_ID))
                                AdviceHeaderUtility.CheckAndInsertSubledger(model.ORG_ID, SubDetail.SL_TYPE, SubDetail.SL_CODE, command);

                            vSLSRNO = vSLSRNO + 1;
                        }
                    }
                }
                vDetailSRNO = vDetailSRNO + 1;
            }

            // Posting also runs VerifyVoucher here, so a manual voucher whose detail amounts total
            // zero still throws at this point, after the rows are inserted.
            PostVoucher(model, command, CalledFromNonGLModule);
            LogHelper.WriteToLog("New Voucher " + model.VOUCHER_REF_NO + " Created ", false);
            return model;
        }

        /// <summary>
        /// Turns a C# null into DBNull.Value so the parameter carries a database NULL and is not
        /// treated as having no value set.
        /// </summary>
        private static OracleParameter Bind(string name, object value)
        {
            return new OracleParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, so "A'B"
        /// becomes "A''B". A null input stays null, which StringBuilder.Append writes as nothing.
        /// </summary>
        private static string Literal(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs one statement on the shared command with the given parameters and returns
        /// ExecuteNonQuery's count of affected rows. The parameter list is cleared both before and
        /// after the call, so nothing is left over from earlier statements on the same command or
        /// passed on to later ones.
        /// </summary>
        private static int ExecuteBoundDML(string sql, OracleCommand command, params OracleParameter[] parameters)
        {
            bool bindByName = command.BindByName;
            command.CommandText = sql;
            // Binding by name matches :P_ placeholders to parameters by name, not by position, so
            // callers may add them in any order.
            command.BindByName = true;
            command.Parameters.Clear();
            command.Parameters.AddRange(parameters);
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                // The finally block restores the caller's BindByName setting and empties the
                // parameters even when the statement throws.
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }

        /// <summary>
        /// Same command handling as ExecuteBoundDML, but the reader's results are loaded into a new
        /// DataTable that the caller gets back.
        /// </summary>
        private static DataTable ExecuteBoundQuery(string sql, OracleCommand command, params OracleParameter[] parameters)
        {
            bool bindByName = command.BindByName;
            command.CommandText = sql;
            command.BindByName = true;
            command.Parameters.Clear();
            command.Parameters.AddRange(parameters);
            try
            {
                DataTable dt = new DataTable();
                // The reader is disposed once the table is loaded, before the finally block resets
                // the command.
                using (OracleDataReader reader = command.ExecuteReader())
                {
                    dt.Load(reader);
                }
                return dt;
            }
            finally
            {
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }

        /// <summary>
        /// Adds one row to GL_VOUCHER_APPROVAL_HISTORY_T. The keys are typed as object so both
        /// numeric and text fields can be bound. ACTION_BY is always the current user name,
        /// whatever verifier or approver the voucher records.
        /// </summary>
        private static void InsertApprovalHistory(object orgId, object branchId, object voucherType, object fiscalYear, object voucherNo, int sno, object actionType, object action, object actionComments, string sysdate, OracleCommand command)
        {
            String sql = " Insert into GL_VOUCHER_APPROVAL_HISTORY_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, S_NO, ACTION_TYPE, ACTION, ACTION_BY, ACTION_DATE, ACTION_COMMENTS)";
            // The date is spliced in as the SQL expression passed in as sysdate, while every other
            // value is bound through a named parameter.
            sql += " Values (:P_ORG_ID, :P_BRANCH_ID, :P_VOUCHER_TYPE, :P_FISCAL_YEAR, :P_VOUCHER_NO, :P_S_NO, :P_ACTION_TYPE, :P_ACTION, :P_ACTION_BY, " + sysdate + ", :P_ACTION_COMMENTS)";
            ExecuteBoundDML(sql, command,
                Bind("P_ORG_ID", orgId),
                Bind("P_BRANCH_ID", branchId),
                Bind("P_VOUCHER_TYPE", voucherType),
                Bind("P_FISCAL_YEAR", fiscalYear),
                Bind("P_VOUCHER_NO", voucherNo),
                Bind("P_S_NO", sno),
                Bind("P_ACTION_TYPE", actionType),
                Bind("P_ACTION", action),
                Bind("P_ACTION_BY", UserGlobals.GetUserName()),
                Bind("P_ACTION_COMMENTS", actionComments));
        }
    }
}
