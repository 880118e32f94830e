/*
 * Imports spreadsheet rows of bank receipts as provisional receipts, and applies bulk status
 * changes to existing IL provisional receipts. BulkReceiptUploadPRGL resolves each row's bank,
 * document and client, inserts a receipt header and detail lines, and for rows flagged "Y" raises
 * the document's advance amount and creates a clearance voucher. BulkClearanceUploadPRIL finds
 * each receipt by its reference number, loads its detail lines, and hands the header to
 * PrIlService.ClearReceipt with status Clear, Disowner, Cancel or Hold. Every query and write in
 * both methods runs on the caller's OracleCommand, so they share its connection and any
 * transaction it carries. An exception stops processing at that row, and earlier rows have already
 * been written through that command.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using Oracle.ManagedDataAccess.Client;

using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models.GLApp;

using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// This class represents a service for importing uploaded files
    /// </summary>
    public partial class ZealUploadUtilityService 
    {
           #region General Utility Methods     

        /// <summary>
        /// Reads each row by column position: 0 knock-off date, 1 policy or master ref, 2 drawn-on
        /// bank abbreviation, 3 drawn-on branch, 4 instrument type, 5 instrument number, 6
        /// instrument date, 7 bank account code, 8 amount, 10 clearance flag and 11 comments.
        /// Column 9 is never read. Every lookup that fails throws a CustomException, which ends the
        /// upload at that row.
        /// </summary>
        public void BulkReceiptUploadPRGL(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // The site's provisional receipt voucher type is used only as the voucher type of the
            // clearance voucher. The header insert takes its voucher type from the reserved word
            // read inside the loop.
            SiteMasterDataModel siteObj = new SiteMasterDataModel();
            string VoucherType = siteObj.ProvisionalReceiptVoucherType;

            // These are declared outside the row loop. A value set for one row stays in place for
            // the next row when that row's lookup returns nothing, as with debitBranchCode, slType
            // and dueDate.
            string branchId = "0";
            string debitBranchCode = "";
            string slType = "";
            string accountCode = "";
            string dueDate = "";
            string DocType = "";

            // ExtraUploadValues is read as "org,branch". For example, "12,3" sets OrgId to "12"
            // and branchId to "3". A value with a single part throws when index 1 is read.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] extra = ExtraUploadValues.Split(',');
                OrgId = extra[0];
                branchId = extra[1];
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                CultureInfo provider = new CultureInfo("en-US");
                // A blank first cell ends the whole upload through return, not only this row.
                // Later rows are never read, so a trailing blank row ends the import quietly.
                if (string.IsNullOrEmpty(dt.Rows[i][0].ToString())) return;
                // The string is parsed with the current culture. knockDate ends up holding the
                // same date and feeds the KNOCKOFF_DATE parameter.
                DateTime KNOckOffDate = Convert.ToDateTime(dt.Rows[i][0].ToString().Trim());
                DateTime? knockDate = null;
                if (!string.IsNullOrEmpty(dt.Rows[i][0].ToString().Trim()))
                {

                    knockDate = Convert.ToDateTime(KNOckOffDate, provider);
                }
                // The receipt's year and month come from the knock-off date. A single-digit month
                // is padded, so month 3 becomes "03", and it then matches the PR_MONTH values used
                // in the numbering and detail queries.
                string month = KNOckOffDate.Month.ToString();
                string year = KNOckOffDate.Year.ToString();

                string zero = month;
                if (zero.Length == 1)
                {
                    month = zero.PadLeft(2, '0');
                }

                string policyNo = dt.Rows[i][1].ToString().Trim();
                // Single quotes are doubled so the policy number can sit inside SQL string
                // literals, turning A'B into A''B. The raw policyNo is used for the POLICY
                // parameter and for error messages.
                string policyNoSql = policyNo.Replace("'", "''");
                string drawnOnBankRef = dt.Rows[i][2].ToString().Trim();
                string drawnOnBranchRef = dt.Rows[i][3].ToString().Trim();
                // The instrument type is upper-cased before it is stored, so "chq" and "CHQ" are
                // saved the same way.
                string InstruUploadType = dt.Rows[i][4].ToString().Trim().ToUpper();
                string instrumentNo = dt.Rows[i][5].ToString().Trim();
                string instrumentDateExcel = dt.Rows[i][6].ToString().Trim();
                DateTime? instrumentDate = null;
                // An empty instrument date leaves the value null. The header then stores a null
                // INSTRUMENT_DATE, and the clearance header leaves its instrument date unset.
                if (!string.IsNullOrEmpty(instrumentDateExcel))
                {
                    instrumentDate = Convert.ToDateTime(instrumentDateExcel, provider);
                }
                string bankAccountCodeExcel = dt.Rows[i][7].ToString().Trim();

                // The same lookup model, keyed by organisation, bank account code and drawn-on
                // bank abbreviation, drives both the branch lookup and the bank lookup.
                CommonParamsDataModel comA = new CommonParamsDataModel()
                {
                    OrgId = Convert.ToInt32(OrgId.ToString()),
                    BankAccountCode = bankAccountCodeExcel,
                    BankAbbreviation = drawnOnBankRef
                };

                DataTable branchCode = iLASService.GetBankBranchCode(comA);
                DataTable bankCode = iLASService.GetBankId(comA);

                // The drawn-on abbreviation from the sheet is replaced by the first column of the
                // bank lookup. The stored DRAWN_ON_BANK is therefore the resolved value, and a
                // missing bank aborts the upload.
                if (bankCode.Rows.Count > 0)
                {
                    drawnOnBankRef = bankCode.Rows[0][0].ToString().Trim();
                }
                else
                {
                    throw new DordaTia.Utils.CustomException("Drawn Bank Not Found");
                }
                // The first row of the branch lookup supplies the bank code, branch code and bank
                // account. An empty bank account is resolved later from the GL bank account table.
                string bankRef = branchCode.Rows[0][0].ToString().Trim();
                string branchRef = branchCode.Rows[0][1].ToString().Trim();
                string bankAccount = branchCode.Rows[0][2].ToString().Trim();
                // The amount is parsed with the current culture. amount and amountDouble hold the
                // same value: amount is used for the inserts and the voucher, and amountDouble for
                // the advance update.
                double amountDouble = Convert.ToDouble(dt.Rows[i][8].ToString().Trim());
                double amount = amountDouble;
                string ClearanceChk = dt.Rows[i][10].ToString().Trim();
                string comments = dt.Rows[i][11].ToString().Trim();

                // These are the defaults for a cleared row: status "Clear", the current user as
                // clearer, and the reserved voucher type. A flag of "N", empty or the literal text
                // "null" blanks all four, including the comments. Any other flag, such as "X",
                // keeps the defaults, but only an exact "Y" performs the clearance below.
                string status = "Clear";
                string clearedby = UserGlobals.GetUserName();
                string vouType = CacheManager.GetReserveWord("PROV_RECEIPT_VOUCHER_TYPE");
                string lockChk = "Y";
                if (ClearanceChk == "N" || ClearanceChk == "" || ClearanceChk == "null")
                {
                    status = "";
                    clearedby = "";
                    vouType = "";
                    comments = "";
                }

                string appId = "";

                // Finds the document by master reference number within the organisation. Only the
                // first row is used: document type, party code (used later as both subledger code
                // and client code) and document reference number (appId).
                StringBuilder sqlQry = new StringBuilder(" select DISTINCT DOCUMENT_TYPE, PPS_PARTY_CODE,GDH_DOC_REFERENCE_NO from TK_DOC_HEADER_T  ");
                sqlQry.Append(" where ORG_ID= '" + OrgId + "'  ");
                sqlQry.Append(" and MASTER_REF_NO= '" + policyNoSql + "'  ");
                DataTable dtPPS = DB.ExecuteQuery(sqlQry.ToString(), command);
                if (dtPPS.Rows.Count > 0)
                {
                    DocType = dtPPS.Rows[0][0].ToString();
                    accountCode = dtPPS.Rows[0][1].ToString();
                    appId = dtPPS.Rows[0][2].ToString();
                }               
                else
                {
                    throw new CustomException("Invalid Documment No: " + policyNo);
                }

                // The document model built from organisation, branch and appId supplies DocType
                // and GetWhereCond. These decide the due-date query and filter the advance update.
                DocumentHeaderModel doc = new InsuredItemsUploadService().GetDocObj(Convert.ToInt32(OrgId), Convert.ToInt32(branchId), appId);

                // The client description found for the party code is kept in debitBranchCode and
                // later sent as POLICY_HOLDER_NAME on the clearance header. When no client row
                // exists, the previous value stays.
                StringBuilder clientcond = new StringBuilder(" where ORG_ID= '" + OrgId + "' and CLIENT_CODE = '" + accountCode + "'");
                StringBuilder sqlClient = new StringBuilder("SELECT CLIENT_DESC FROM GLAS_CLIENT_SETUP_T ");
                sqlClient.Append(clientcond);
                DataTable dtClient = DB.ExecuteQuery(sqlClient.ToString(), command);
                if (dtClient.Rows.Count > 0)
                {
                    debitBranchCode = dtClient.Rows[0][0].ToString();
                }

                // A document without a reference number goes to the else branch and aborts the
                // upload with a CustomException.
                if (!string.IsNullOrEmpty(appId))
                {                   
                    // The subledger type is the first non-null SUBLEDGER_TYPE of the
                    // POLICY_CONTRIBUTION matrix, and this query is not filtered by organisation.
                    StringBuilder sqlQryClient = new StringBuilder("SELECT distinct SUBLEDGER_TYPE FROM GL_ACCOUNT_MATRIX_DTL_T  where matrix_id = 'POLICY_CONTRIBUTION' and SUBLEDGER_TYPE is not null");
                    DataTable dtClientType = DB.ExecuteQuery(sqlQryClient.ToString(), command);
                    if (dtClientType.Rows.Count > 0) { slType = dtClientType.Rows[0][0].ToString(); }

                    // When the branch lookup gives no bank account, the account is looked up by
                    // organisation and branch code. More than one match aborts and asks for the
                    // account in the sheet, and a single match is used directly.
                    if (string.IsNullOrEmpty(bankAccount))
                    {
                        StringBuilder sqlCondBA = new StringBuilder(" where ORG_ID= '" + OrgId + "' and BRANCH_CODE = '" + branchRef + "'");
                        StringBuilder sqlBankAccount = new StringBuilder("SELECT ACCOUNT_CODE FROM Gl_BANK_ACCOUNT_T ").Append(sqlCondBA);
                        DataTable dtBankAccount = DB.ExecuteQuery(sqlBankAccount.ToString(), command);

                        if (dtBankAccount.Rows.Count > 1)
                        {
                            throw new CustomException("Multiple Account Code Found Against Branch Code: " + branchRef + "..Please Enter Manually in Excel");
                        }
                        else
                        {
                            bankAccount = dtBankAccount.Rows[0][0].ToString();
                        }
                    }

                    // The receipt number is fetched first and stored on prHeader. The same header,
                    // now carrying year, month and receipt number, is then passed when the
                    // PR_REFERENCE reference number is requested.
                    ProvisionalReceiptHeaderModel prHeader = new ProvisionalReceiptHeaderModel() { ORG_ID = Convert.ToInt32(OrgId), BRANCH_ID = Convert.ToInt32(branchId), KNOCKOFF_DATE = KNOckOffDate.ToString() };
                    prHeader.PR_YEAR = year;
                    prHeader.PR_MONTH = month;
                    prHeader.RECEIPT_NO = Convert.ToInt32(VoucherHeaderUtility.GetNewPRGLNo(prHeader, command));
                    prHeader.PR_REF_NO = VoucherHeaderUtility.GetPRGLRefNo(prHeader, "PR_REFERENCE", command);

                    // Parameter names match the header table's column names and are used to build
                    // the insert. LOCK_CHECK is always "Y", PR_TYPE always "S", and both LOCK_BY
                    // and CREATED_BY are the current user.
                    List<OracleParameter> prHeaderparam = new List<OracleParameter>();
                    prHeaderparam.Add(new OracleParameter("RECEIPT_NO", prHeader.RECEIPT_NO));
                    prHeaderparam.Add(new OracleParameter("ORG_ID", OrgId));
                    prHeaderparam.Add(new OracleParameter("BRANCH_ID", branchId));
                    prHeaderparam.Add(new OracleParameter("SL_TYPE", slType));
                    prHeaderparam.Add(new OracleParameter("SL_CODE", accountCode));
                    prHeaderparam.Add(new OracleParameter("KNOCKOFF_DATE", knockDate));
                    prHeaderparam.Add(new OracleParameter("BANK_CODE", bankRef));
                    prHeaderparam.Add(new OracleParameter("BRANCH_CODE", branchRef));
                    prHeaderparam.Add(new OracleParameter("BANK_ACCOUNT", bankAccount));
                    prHeaderparam.Add(new OracleParameter("INSTRUMENT_TYPE", InstruUploadType));
                    prHeaderparam.Add(new OracleParameter("INSTRUMENT_NUMBER", instrumentNo));
                    prHeaderparam.Add(new OracleParameter("INSTRUMENT_DATE", instrumentDate));
                    prHeaderparam.Add(new OracleParameter("LOCK_CHECK", lockChk));
                    prHeaderparam.Add(new OracleParameter("INSTRUMENT_AMOUNT", amount));
                    prHeaderparam.Add(new OracleParameter("CLEARENCE_CHECK", ClearanceChk));

                    prHeaderparam.Add(new OracleParameter("VOUCHER_TYPE", vouType));
                    // STATUS is inserted empty. Only a "Y" row later updates it to "Clear" after
                    // its voucher is created, so other rows keep an empty status.
                    prHeaderparam.Add(new OracleParameter("STATUS", ""));
                    prHeaderparam.Add(new OracleParameter("COMMENTS", comments));
                    prHeaderparam.Add(new OracleParameter("DRAWN_ON", drawnOnBranchRef));
                    prHeaderparam.Add(new OracleParameter("CLEAR_BY", clearedby));
                    prHeaderparam.Add(new OracleParameter("LOCK_DATE", DateTime.Now));
                    prHeaderparam.Add(new OracleParameter("LOCK_BY", UserGlobals.GetUserName()));
                    prHeaderparam.Add(new OracleParameter("POLICY", policyNo));
                    prHeaderparam.Add(new OracleParameter("DRAWN_ON_BANK", drawnOnBankRef));
                    prHeaderparam.Add(new OracleParameter("PR_YEAR", prHeader.PR_YEAR));
                    prHeaderparam.Add(new OracleParameter("PR_MONTH", prHeader.PR_MONTH));
                    prHeaderparam.Add(new OracleParameter("PR_REF_NO", prHeader.PR_REF_NO));
                    prHeaderparam.Add(new OracleParameter("PR_TYPE", "S"));
                    prHeaderparam.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    prHeaderparam.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    prHeaderparam.Add(new OracleParameter("BANK_ACCOUNT_CODE", bankAccountCodeExcel));

                    string s = DB.GetInsertQueryFromParam("PROVISIONAL_RECEIPT_HEADER_T", prHeaderparam.ToArray());

                    // The generated insert runs through this class's ExecuteQuery, using the same
                    // parameter array, on the shared command.
                    ExecuteQuery(s.ToString(), prHeaderparam.ToArray(), command);

                    // For a document type other than "P", the due date is the header's COMM_DATE
                    // on rows not marked as converted. For "P", it is the earliest DUE_DATE among
                    // installments not yet posted. Both are formatted DD-MM-yyyy, and NVL treats a
                    // null tag as 'N'.
                    if (doc.DocType != "P")
                    {
                        StringBuilder sqlQryDue = new StringBuilder("select  to_char(COMM_DATE, 'DD-MM-yyyy')  AS DUE_DATE from TK_DOC_HEADER_T ");
                        sqlQryDue.Append(doc.GetWhereCond);
                        sqlQryDue.Append("  and " + DBSyntax.NVL + "(CONVERT_TAG, 'N') <> 'Y' ");

                        DataTable dtDueDate = DB.ExecuteQuery(sqlQryDue.ToString(), command);
                        if (dtDueDate.Rows.Count > 0) { dueDate = dtDueDate.Rows[0][0].ToString(); }
                    }
                    else
                    {
                        StringBuilder sqlQryDue = new StringBuilder("select  to_char(min(DUE_DATE), 'DD-MM-yyyy') AS DUE_DATE from GLAS_DOC_INSTALLMENTS_T ");
                        sqlQryDue.Append(doc.GetWhereCond);
                        sqlQryDue.Append(" and " + DBSyntax.NVL + "(POSTING_TAG, 'N') <> 'Y' ");

                        DataTable dtDueDate = DB.ExecuteQuery(sqlQryDue.ToString(), command);
                        if (dtDueDate.Rows.Count > 0) { dueDate = dtDueDate.Rows[0][0].ToString(); }
                    }


                    // The next detail serial is the largest S_NO for this receipt plus one. A new
                    // receipt has no rows, so NVL(null,0)+1 gives 1, and existing serials 1 and 2
                    // give 3.
                    StringBuilder sbDpSLNo = new StringBuilder("select " + DBSyntax.NVL + "(max(S_NO),0)+1 from PROVISIONAL_RECEIPT_DETAIL_T where ORG_ID='").Append(OrgId).
                        Append("' and BRANCH_ID='").Append(branchId).
                        Append("' and RECEIPT_NO='").Append(prHeader.RECEIPT_NO).
                        Append("' and PR_MONTH='").Append(prHeader.PR_MONTH).
                        Append("' and PR_YEAR='").Append(prHeader.PR_YEAR).
                        Append("' ");
                    int sno = Convert.ToInt32(DB.ExecuteQuery(sbDpSLNo.ToString(), command).Rows[0][0].ToString());

                    // Copies the document header rows for this policy's base issue (endorsement 0,
                    // issue count 1) in this organisation and branch into the receipt detail.
                    // RECEIVED_AMOUNT is set to the uploaded amount, and every copied row gets the
                    // same serial sno.
                    string insertDetailSql = "insert into PROVISIONAL_RECEIPT_DETAIL_T (S_NO,ORG_ID, BRANCH_ID, RECEIPT_NO, PR_YEAR,PR_MONTH, DOCUMENT_NO, DOCUMENT_TYPE, ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO, GDH_GROSS_PREMIUM, ADVANCE_AMOUNT, RECEIVED_AMOUNT, ISSUE_COUNT, MASTER_REF_NO)";
                    insertDetailSql = insertDetailSql + "SELECT "+sno.ToString()+",'" + OrgId + "', '" + branchId + "', '" + prHeader.RECEIPT_NO.ToString() + "', '" + prHeader.PR_YEAR + "', '" + prHeader.PR_MONTH + "',DOCUMENT_NO,DOCUMENT_TYPE, ENDORSEMENT_NO,";
                    insertDetailSql = insertDetailSql + "GDH_DOC_REFERENCE_NO, GDH_GROSS_PREMIUM, ADVANCE_AMOUNT, '" + amount.ToString() + "', ISSUE_COUNT, MASTER_REF_NO ";
                    insertDetailSql = insertDetailSql + " FROM TK_DOC_HEADER_T Where MASTER_REF_NO  = '" + policyNoSql + "' and BRANCH_ID = " + branchId + " and ORG_ID = '" + OrgId + "' and ENDORSEMENT_NO=0 AND ISSUE_COUNT=1 ";
                    DB.ExecuteDML(insertDetailSql, command);

                    // Only an exact "Y" clears the receipt. "N", blank and other values leave just
                    // the header and detail rows.
                    if (ClearanceChk == "Y")
                    {
                        string nowSyntax = DBSyntax.GetSysdateSyntax();
                        // The clearance header reuses the new receipt's keys and instrument data.
                        // Its clearance date is today in dd/MM/yyyy, and its voucher type is the
                        // site value rather than the reserved word.
                        ProvisionalReceiptHeaderModel header = new ProvisionalReceiptHeaderModel();
                        header.ORG_ID = Convert.ToInt32(OrgId);
                        header.BRANCH_ID = Convert.ToInt32(branchId);
                        header.PR_YEAR = prHeader.PR_YEAR;
                        header.PR_MONTH = prHeader.PR_MONTH;
                        header.CLEARENCE_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                        header.VOUCHER_TYPE = VoucherType;
                        header.POLICY_HOLDER_NAME = debitBranchCode;
                        header.INSTRUMENT_AMOUNT = amount;
                        header.BANK_CODE = bankRef;
                        header.BRANCH_CODE = branchRef;
                        header.INSTRUMENT_TYPE = InstruUploadType;
                        header.BANK_ACCOUNT_CODE = bankAccountCodeExcel;
                        if (instrumentDate.HasValue)
                            header.INSTRUMENT_DATE = instrumentDate.Value.ToString("dd/MM/yyyy");
                        header.INSTRUMENT_NUMBER = instrumentNo;
                        header.DRAWN_ON = drawnOnBranchRef;
                        header.RECEIPT_NO = prHeader.RECEIPT_NO;

                        ProvisionalReceiptService vs = new ProvisionalReceiptService();

                        // Adds the uploaded amount to ADVANCE_AMOUNT on the base issue rows of the
                        // policy, filtered by the document's type. NVL treats a null advance as 0,
                        // so null plus 500 gives 500 and 200 plus 500 gives 700.
                        StringBuilder sb = new StringBuilder("UPDATE TK_DOC_HEADER_T SET  ");
                        sb.Append(" ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+").Append(amountDouble).Append("  ");
                        sb.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(nowSyntax);
                        sb.Append(" where ORG_ID=").Append(OrgId).Append("  ");
                        sb.Append(" and BRANCH_ID=").Append(branchId).Append("  ");
                        sb.Append(" AND MASTER_REF_NO='").Append(policyNoSql).Append("'  ");
                        sb.Append(" AND DOCUMENT_TYPE='").Append(doc.DocType).Append("'  ");
                        sb.Append(" AND ISSUE_COUNT = 1 AND endorsement_no=0 ");
                        DB.ExecuteDML(sb.ToString(), command);

                        // The voucher is created first. Then the receipt header row matched by the
                        // clearance header's key parameters gets the row's status, normally
                        // "Clear", and the new voucher's type, fiscal year and number are logged.
                        VoucherHeaderModel glheader = vs.CreateClearanceVoucher(header, command);
                        DB.UpdateRecord("PROVISIONAL_RECEIPT_HEADER_T", new[] { new OracleParameter("STATUS", status) }, header.GetWhereParams, command);

                        DordaTia.Utils.LogHelper.WriteToLog("New Voucher Created " + glheader.VOUCHER_TYPE + "-" + glheader.FISCAL_YEAR.Trim() + "-" + glheader.VOUCHER_NO, false);
                    }
                }
                else
                {
                    throw new CustomException("DOC REFERENCE KEY Not Found For The Selected Policy");
                }
            }
        }
    
        /// <summary>
        /// Reads each row by column name: "PR NO", "Status Comment" and "Status Tag".
        /// ExtraUploadValues is read as "org,branch,application", so "12,3,5" sets all three, and
        /// fewer than three parts throws.
        /// </summary>
        public void BulkClearanceUploadPRIL(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            SiteMasterDataModel siteObj = new SiteMasterDataModel();
            string VoucherType = siteObj.ProvisionalReceiptVoucherType;
            string branchId = "0";
            string applicationId = "0"; 
            
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] extra = ExtraUploadValues.Split(',');
                OrgId = extra[0];
                branchId = extra[1];
                applicationId = extra[2];
            }

            foreach (DataRow dr in dt.Rows)
            {
                string prRefNo = dr["PR NO"].ToString();
                string statusComments = dr["Status Comment"].ToString();
                string statustag = dr["Status Tag"].ToString();
                ProvisionalReceiptILHeaderModel prHeader = new ProvisionalReceiptILHeaderModel();
                // Looks up the IL receipt header by organisation, branch, application and
                // reference number, with the number's quotes doubled. Both branches read only the
                // first row returned.
                StringBuilder sql = new StringBuilder(@"SELECT ORG_ID,BRANCH_ID,RECEIPT_NO,PR_MONTH,PR_YEAR,BANK_ACCOUNT_CODE FROM IL_PR_HEADER_T");
                sql.Append(" WHERE ORG_ID=").Append(Convert.ToInt32(OrgId)).Append(" AND BRANCH_ID =").Append(Convert.ToInt32(branchId)).Append(" AND APPLICATION_ID = ").Append(Convert.ToInt32(applicationId)).Append(" AND PR_REF_NO='").Append(prRefNo.Replace("'", "''")).Append("'");
                DataTable dtData = DB.ExecuteQuery(sql.ToString(), command);
                // "CL" clears the receipt. Its header carries status Clear, today's date, the site
                // voucher type and the sheet comment, and its detail lines are loaded before
                // ClearReceipt is called.
                if (statustag == "CL")
                {
                    prHeader.ORG_ID = Convert.ToInt32(dtData.Rows[0][0].ToString() ?? "0");
                    prHeader.BranchId = Convert.ToInt32(dtData.Rows[0][1].ToString() ?? "0");
                    prHeader.RECEIPT_NO = Convert.ToInt32(dtData.Rows[0][2].ToString() ?? "0");
                    prHeader.PR_MONTH = dtData.Rows[0][3].ToString();
                    prHeader.PR_YEAR = dtData.Rows[0][4].ToString();
                    prHeader.VOUCHER_TYPE = VoucherType;
                    prHeader.STATUS = "Clear";
                    prHeader.CLEARENCE_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                    prHeader.COMMENTS = statusComments;
                    prHeader.BANK_ACCOUNT_CODE = dtData.Rows[0][5].ToString();
                    prHeader.APPLICATION_ID = Convert.ToInt32(applicationId);
                    DataTable prdetail = PrIlService.GetProvisionalDetailData(prHeader, command);
                    // Each detail row is copied into a model. Its branch, due date, month, year,
                    // receipt number and ad hoc advance are set to zero values rather than read
                    // from the row.
                    foreach (DataRow drPRDetails in prdetail.Rows)
                    {
                        ProvisionalReceiptDetailModel details = new ProvisionalReceiptDetailModel();
                        details.ORG_ID = Convert.ToInt32(drPRDetails["ORG_ID"].ToString() ?? "0");
                        details.BRANCH_ID = 0;
                        details.APPLICATION_ID = Convert.ToInt32(drPRDetails["APPLICATION_ID"].ToString() ?? "0");
                        details.DOCUMENT_NO = drPRDetails["DOCUMENT_NO"].ToString() ?? "0";
                        details.DOCUMENT_TYPE = drPRDetails["DOCUMENT_TYPE"].ToString() ?? "0";
                        details.ENDORSEMENT_NO = Convert.ToInt32(drPRDetails["ENDORSEMENT_NO"].ToString() ?? "0");
                        details.GDH_DOC_REFERENCE_NO = drPRDetails["GDH_DOC_REFERENCE_NO"].ToString() ?? "0";
                        details.GDH_DOC_REF_NO_KEY = drPRDetails["GDH_DOC_REF_NO_KEY"].ToString() ?? "0";
                        details.GDH_GROSS_PREMIUM = Convert.ToDouble(drPRDetails["GDH_GROSS_PREMIUM"].ToString() ?? "0");
                        details.ADVANCE_AMOUNT = Convert.ToDouble(drPRDetails["ADVANCE_AMOUNT"].ToString() ?? "0");
                        details.RECEIVED_AMOUNT = Convert.ToDouble(drPRDetails["RECEIVED_AMOUNT"].ToString() ?? "0");
                        details.RECEIVED_AMOUNT_ADHOC = Convert.ToDouble(drPRDetails["RECEIVED_AMOUNT_ADHOC"].ToString() ?? "0");
                        details.ISSUE_COUNT = Convert.ToInt32(drPRDetails["ISSUE_COUNT"].ToString() ?? "0");
                        details.MASTER_REF_NO = drPRDetails["MASTER_REF_NO"].ToString() ?? "0";
                        details.DUE_DATE = "0";
                        details.PR_MONTH = "0";
                        details.PR_YEAR = "0";
                        details.RECEIPT_NO = 0;
                        details.ADVANCE_AMOUNT_ADHOC = 0;
                        // The array grows by one for each detail row, copying the earlier entries
                        // each time. Three detail rows end as an array of three.
                        if (prHeader.Details == null)
                        {
                            prHeader.Details = new ProvisionalReceiptDetailModel[] { details };
                        }
                        else
                        {
                            ProvisionalReceiptDetailModel[] newArray = new ProvisionalReceiptDetailModel[prHeader.Details.Length + 1];
                            Array.Copy(prHeader.Details, newArray, prHeader.Details.Length);
                            newArray[newArray.Length - 1] = details;
                            prHeader.Details = newArray;
                        }
                    }
                    // A receipt with no detail rows leaves Details null, so ClearReceipt is not
                    // called and the row has no effect.
                    if (prHeader.Details != null)
                        PrIlService.ClearReceipt(prHeader, command);

                }
                else
                {
                    string statusProvi = null;
                    // The other tags map DO to Disowner, CN to Cancel and HL to Hold. Any unknown
                    // tag leaves statusProvi null, and the row is skipped.
                    switch (statustag)
                    {
                        case "DO": // DO – Disowner
                            statusProvi = "Disowner";
                            break;
                        case "CN": // CN – Cancel
                            statusProvi = "Cancel";
                            break;
                        case "HL": // HL -- Hold
                            statusProvi = "Hold";
                            break;
                        default:
                            break;
                    }
                    if (!string.IsNullOrEmpty(statusProvi))
                    {
                        // The same keys are read as for "CL", but VOUCHER_TYPE is never set here.
                        // ClearReceipt therefore gets the status change without the site voucher
                        // type.
                        prHeader.ORG_ID = Convert.ToInt32(dtData.Rows[0][0].ToString() ?? "0");
                        prHeader.BranchId = Convert.ToInt32(dtData.Rows[0][1].ToString() ?? "0");
                        prHeader.RECEIPT_NO =  Convert.ToInt32(dtData.Rows[0][2].ToString() ?? "0");
                        prHeader.PR_MONTH = dtData.Rows[0][3].ToString();
                        prHeader.PR_YEAR = dtData.Rows[0][4].ToString();
                        prHeader.STATUS = statusProvi;
                        prHeader.CLEARENCE_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                        prHeader.COMMENTS = statusComments;
                        prHeader.BANK_ACCOUNT_CODE = dtData.Rows[0][5].ToString();
                        prHeader.APPLICATION_ID = Convert.ToInt32(applicationId);
                        // ClearReceipt's accounting (CallMatrix) and the Disowner messages read the receipt's detail lines
                        DataTable prdetailStatus = PrIlService.GetProvisionalDetailData(prHeader, command);
                        // Each detail model carries only the document reference key and received
                        // amount. With no detail rows the array is empty rather than null, so
                        // ClearReceipt is still called, unlike the "CL" path.
                        prHeader.Details = new ProvisionalReceiptDetailModel[prdetailStatus.Rows.Count];
                        for (int i = 0; i < prdetailStatus.Rows.Count; i++)
                            prHeader.Details[i] = new ProvisionalReceiptDetailModel { GDH_DOC_REF_NO_KEY = prdetailStatus.Rows[i]["GDH_DOC_REF_NO_KEY"].ToString(),
                                RECEIVED_AMOUNT = Convert.ToDouble(prdetailStatus.Rows[i]["RECEIVED_AMOUNT"].ToString()) };
                        PrIlService.ClearReceipt(prHeader, command);
                    }
                }
            }
        }

        #endregion 
    }
}
