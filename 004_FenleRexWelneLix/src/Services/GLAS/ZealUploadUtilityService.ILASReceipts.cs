/*
 * Bulk-loads a table of receipt rows as provisional receipts, running every statement on the one
 * OracleCommand passed in. For each row it resolves the drawn bank and the bank branch/account,
 * chooses document type "P" or "Q" by checking whether the policy has a posted converted policy,
 * and then reads the client, sub-ledger and document reference key. A row that fails a lookup gets
 * one row in IL_PR_UPLOAD_LOG_T with an error message and is skipped. A row that passes gets a
 * header row in IL_PR_HEADER_T and detail rows in IL_PR_DETAIL_T copied from the matching document
 * header. When the row's clear tag is "Y", it also adds the amounts to the document header, sends
 * the clearance messages, creates a clearance voucher and marks the receipt header cleared.
 */
using DevExpress.XtraPrinting.Drawing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Controllers;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;

using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;
using System.Globalization;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        //PRIL
        public void BulkReceiptUploadPRIL(String OrgId, String ExtraUploadValues, DataTable dt,bool AppendRecords, OracleCommand command)
        {
            // A failure on any row stops the whole loop: rows processed before it have already
            // been written on the command and are not undone here, and the error is rethrown as a
            // CustomException.
            try
            {
                // Read once before the loop; this type goes only into the clearance model, while
                // the header's VOUCHER_TYPE column comes from the reserve word read per row.
                string PROVISIONAL_RECEIPT_VOUCHER_TYPE = new SiteMasterDataModel().ProvisionalReceiptVoucherType;
                // BranchId and Application_Id stay "0" unless ExtraUploadValues supplies them.
                // Client_Name, Sub_Ledger and DUE_DATE are declared outside the loop and are not
                // reset per row, so a row whose lookup returns nothing keeps the previous row's
                // value.
                String BranchId = "0";
                String Application_Id = "0";
                string GDH_DOC_REF_NO = "";
                string Client_Code = "";
                string Client_Name = "";
                string Sub_Ledger = "";
                string DUE_DATE = "";
                string doc_type = "Q";
                // An ExtraUploadValues of "3,12,7" gives OrgId "3", BranchId "12" and
                // Application_Id "7", overriding the OrgId argument. The Int32 round trip turns
                // "05" into "5". Fewer than three parts throws, which aborts the upload.
                if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
                {
                    var extraValues = ExtraUploadValues.Split(',');
                    OrgId = Convert.ToInt32(extraValues[0]).ToString();
                    BranchId = Convert.ToInt32(extraValues[1]).ToString();
                    Application_Id = Convert.ToInt32(extraValues[2]).ToString();
                }

                // Expected column order: 0 receipt date, 1 policy, 2 drawn bank, 3 drawn branch, 4
                // instrument type, 5 instrument number, 6 instrument date, 7 bank account code, 8
                // regular amount, 9 top-up amount, 10 remarks, 11 clear tag, 12 clear comments.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The first row with an empty receipt date ends the upload, and any filled
                    // rows after it are ignored.
                    if (string.IsNullOrEmpty(dt.Rows[i][0].ToString()))
                    {
                        break;
                    }
                    System.Globalization.CultureInfo CURRENT_CULTURE_INFO = new System.Globalization.CultureInfo("en-US");
                    // This parse uses the thread's current culture, not the en-US culture created
                    // above. A whitespace-only date gets past the empty check and throws here.
                    DateTime drDate = Convert.ToDateTime(dt.Rows[i][0].ToString().Trim());
                    DateTime? PrDate = null;
                    if (!string.IsNullOrEmpty(dt.Rows[i][0].ToString().Trim()))
                    {
                        // Because the emptiness check above has already passed, PrDate always
                        // holds the same value as drDate at this point.
                        PrDate = Convert.ToDateTime(drDate, CURRENT_CULTURE_INFO);
                    }

                    // Month is zero-padded to two digits, so March gives "3", which becomes "03".
                    // Year and month later feed receipt numbering and the detail key.
                    String PR_MONTH = drDate.Month.ToString();
                    String PR_YEAR = drDate.Year.ToString();
                    string res = PR_MONTH;
                    if (res.Length == 1)
                    {
                        PR_MONTH = res.PadLeft(2, '0');
                    }

                    // Kept untrimmed and parsed again with en-US rules only for the log row's
                    // PR_DATE.
                    String Receipt_Date = dt.Rows[i][0].ToString();
                    String Policy_No = dt.Rows[i][1].ToString().Trim();
                    String Drawn_Bank = dt.Rows[i][2].ToString().Trim();
                    string Drawn_Branch = dt.Rows[i][3].ToString().Trim();
                    String Instrument_Type = dt.Rows[i][4].ToString().Trim().ToUpper();
                    String Instrument_No = dt.Rows[i][5].ToString().Trim();
                    String Instrument_Date = dt.Rows[i][6].ToString().Trim();
                    String Bank_Account_Code = dt.Rows[i][7].ToString().Trim();
                    // Carries org, sheet bank account code and drawn bank abbreviation into both
                    // bank lookups, whose results are checked further down.
                    CommonParamsDataModel commonPrams = new CommonParamsDataModel( );
                    commonPrams.OrgId = Convert.ToInt32(OrgId.ToString());
                    commonPrams.BankAccountCode = Bank_Account_Code;
                    commonPrams.BankAbbreviation = Drawn_Bank;
                    DataTable BankIdDT = iLASService.GetBankId(commonPrams);
                    DataTable BranchCode = iLASService.GetBankBranchCode(commonPrams);
                    // Bank_Account is still empty when it is added to the log parameters, so log
                    // rows always record an empty BANK_ACCOUNT.
                    String Bank_Code = "";
                    String Branch_Code = "";
                    String Bank_Account = "";
                    // An empty or non-numeric amount cell throws and aborts the upload. Example: a
                    // regular amount of 1000 and a top-up of 250 give an instrument amount of
                    // 1250.
                    Double Regular_Amount = Convert.ToDouble(dt.Rows[i][8].ToString().Trim());
                    Double Topup_Amount = Convert.ToDouble(dt.Rows[i][9].ToString().Trim());
                    Double Amount = Regular_Amount + Topup_Amount;
                    String Remarks = dt.Rows[i][10].ToString().Trim();
                    String Clear_tag = dt.Rows[i][11].ToString().Trim();
                    String Clear_comments = dt.Rows[i][12].ToString().Trim();
                    String CLEAR = "Clear";
                    String CLEAR_BY = BelvaVia.Utils.UserGlobals.GetUserName();
                    // Blanked for rows that are not to be cleared, so their header row carries an
                    // empty VOUCHER_TYPE.
                    String VOUCHER_TYPE_CLEAR = CacheManager.GetReserveWord("PROV_RECEIPT_VOUCHER_TYPE");
                    String LOCK_CHECK = "Y";

                    DateTime? InstrumentDate = null;
                    if (!string.IsNullOrEmpty(Instrument_Date))
                    {
                        InstrumentDate = Convert.ToDateTime(Instrument_Date, CURRENT_CULTURE_INFO);
                    }

                    // Next log id is max+1, and 1 when the table is empty. It is computed for
                    // every row, but only rows that fail a lookup write a log row.
                    DataTable nextIdDT = DB.ExecuteQuery("SELECT " + DBSyntax.NVL + "(max(RECORD_ID),0)+1 FROM IL_PR_UPLOAD_LOG_T", command);
                    int RECORD_ID = Convert.ToInt32(nextIdDT.Rows[0][0].ToString());

                    // Log-row parameters are built before any lookup, so each failure branch only
                    // has to append ERROR_MESSAGE and insert.
                    List<OracleParameter> detays = new List<OracleParameter>();
                    detays.Add(new OracleParameter("ORG_ID", OrgId));
                    detays.Add(new OracleParameter("RECORD_ID", RECORD_ID));
                    detays.Add(new OracleParameter("POLICY_NO", Policy_No));
                    detays.Add(new OracleParameter("DRAWN_BANK", Drawn_Bank));
                    detays.Add(new OracleParameter("DRAWN_BRANCH", Drawn_Branch));
                    detays.Add(new OracleParameter("INSTRUMENT_NUMBER", Instrument_No));
                    detays.Add(new OracleParameter("INSTRUMENT_TYPE", Instrument_Type));
                    // Date columns are left out of the log insert when their cells are empty.
                    if (!string.IsNullOrEmpty(Receipt_Date))
                        detays.Add(new OracleParameter("PR_DATE", Convert.ToDateTime(Receipt_Date, CURRENT_CULTURE_INFO)));
                    if (!string.IsNullOrEmpty(Instrument_Date))
                        detays.Add(new OracleParameter("INSTRUMENT_DATE", Convert.ToDateTime(Instrument_Date, CURRENT_CULTURE_INFO)));
                    detays.Add(new OracleParameter("BANK_ACCOUNT", Bank_Account));
                    detays.Add(new OracleParameter("REGULAR_AMOUNT", Regular_Amount));
                    detays.Add(new OracleParameter("TOPUP_AMOUNT", Topup_Amount));
                    detays.Add(new OracleParameter("REMARKS", Remarks));
                    detays.Add(new OracleParameter("CLEAR_TAG", Clear_tag));
                    detays.Add(new OracleParameter("CLEAR_COMMENTS", Clear_comments));
                    detays.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    detays.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string upDetailsResult = "";

                    // Drawn_Bank is replaced by the id found, and that id goes to DRAWN_ON_BANK in
                    // the header. The log row keeps the sheet abbreviation because it was added
                    // earlier.
                    if (BankIdDT.Rows.Count > 0)
                        Drawn_Bank = BankIdDT.Rows[0][0].ToString().Trim();
                    else
                    {
                        // Failure pattern shared by every skip: append the message, insert the log
                        // row, move to the next row.
                        detays.Add(new OracleParameter("ERROR_MESSAGE", "Drawn Bank Not Found"));
                        upDetailsResult = DB.GetInsertQueryFromParam("IL_PR_UPLOAD_LOG_T", detays.ToArray());
                        ExecuteQuery(upDetailsResult.ToString(), detays.ToArray(), command);
                        continue;
                    }
                    // The first result row supplies bank code, branch code and bank account, in
                    // columns 0, 1 and 2.
                    if (BranchCode.Rows.Count > 0)
                    {
                        Bank_Code = BranchCode.Rows[0][0].ToString().Trim();
                        Branch_Code = BranchCode.Rows[0][1].ToString().Trim();
                        Bank_Account = BranchCode.Rows[0][2].ToString().Trim();
                    }
                    else
                    {
                        detays.Add(new OracleParameter("ERROR_MESSAGE", "Bank Account Not Found"));
                        upDetailsResult = DB.GetInsertQueryFromParam("IL_PR_UPLOAD_LOG_T", detays.ToArray());
                        ExecuteQuery(upDetailsResult.ToString(), detays.ToArray(), command);
                        continue;
                    }

                    // A clear tag of "N", empty, or the literal text "null" blanks the clearance
                    // fields. Any other value keeps them, but the clearance step below runs only
                    // for exactly "Y".
                    if (Clear_tag == "N" || Clear_tag == "" || Clear_tag == "null")
                    {
                        CLEAR = "";
                        CLEAR_BY = "";
                        VOUCHER_TYPE_CLEAR = "";
                        Clear_comments = "";
                    }
                    // Looks for a proposal-type header for this policy that has a converted policy
                    // number and is posted; finding one switches the document type to "P".
                    StringBuilder instrumentSql = new StringBuilder(" select CONVERTED_POLICY_NO from IL_DOC_HEADER_T  ");
                    instrumentSql.Append(" where ORG_ID= '").Append(OrgId).Append("'  ");
                    instrumentSql.Append(" and MASTER_REF_NO= '").Append(EscapeSqlText(Policy_No)).Append("'  ");
                    instrumentSql.Append(" and DOCUMENT_TYPE ='").Append(ProjectGlobalValues.DOC_TYPE_PROPOSAL).Append("'");
                    instrumentSql.Append(" and CONVERTED_POLICY_NO IS NOT NULL");
                    instrumentSql.Append(" and " + DBSyntax.NVL + "(POLICY_POSTED,'N') = 'Y'");
                    DataTable instrumentSqlDT = DB.ExecuteQuery(instrumentSql.ToString(), command);
                    // Reset per row so one row's "P" does not carry over to the next.
                    doc_type = "Q";
                    if (instrumentSqlDT.Rows.Count > 0)
                    {
                        doc_type = "P";
                        
                    }
                    // Matches the sheet value against either MASTER_REF_NO or DOC_REFERENCE_NO,
                    // restricted to this org, branch and document type.
                    StringBuilder docUpdtParam = new StringBuilder(" where ORG_ID= '").Append(OrgId)
                        .Append("' and BRANCH_ID = '").Append(BranchId).Append("' and (MASTER_REF_NO = '")
                        .Append(EscapeSqlText(Policy_No)).Append("' OR DOC_REFERENCE_NO = '").Append(EscapeSqlText(Policy_No)).Append("') ")
                        .Append("and DOCUMENT_TYPE = '")
                    .Append(doc_type).Append("'")
                        ;
                    // The first matching row supplies client code and reference key. Policy_No is
                    // replaced by MASTER_REF_NO, so a sheet entry holding a document reference
                    // number is converted, and every later query uses the master number.
                    StringBuilder docRefSql = new StringBuilder("SELECT CLIENT_CODE,DOC_REFERENCE_KEY,MASTER_REF_NO FROM IL_DOC_HEADER_T ").Append(docUpdtParam);
                    DataTable docRefDT = DB.ExecuteQuery(docRefSql.ToString(), command);
                    Client_Code = "";
                    GDH_DOC_REF_NO = "";
                    if (docRefDT.Rows.Count > 0)
                    {
                        Client_Code = docRefDT.Rows[0][0].ToString();
                        GDH_DOC_REF_NO = docRefDT.Rows[0][1].ToString();
                        Policy_No = docRefDT.Rows[0][2].ToString();
                    }
                    // Runs even when Client_Code is empty; in that case no row is expected and
                    // Client_Name keeps its previous value.
                    StringBuilder paramSql = new StringBuilder(" where ORG_ID= '").Append(OrgId).Append("' and CLIENT_CODE = '")
                        .Append(Client_Code).Append("'");
                    StringBuilder paySql = new StringBuilder("SELECT CLIENT_DESC FROM GLAS_CLIENT_SETUP_T ").Append(paramSql);
                    DataTable payDT = DB.ExecuteQuery(paySql.ToString(), command);
                    if (payDT.Rows.Count > 0)
                    {
                        Client_Name = payDT.Rows[0][0].ToString();
                    }

                    // A row with no reference key goes to the log branch at the end of this if.
                    if (!string.IsNullOrEmpty(GDH_DOC_REF_NO))
                    {
                        // The key must have at least twelve comma-separated parts. Parts 2 to 11
                        // are matched against MAIN_PRODUCT_CODE through DOCUMENT_NO, and part 5
                        // (DOCUMENT_TYPE) also selects the due-date source. A shorter key throws
                        // and aborts the upload.
                        string[] arrRefKey = GDH_DOC_REF_NO.Split(',');
                        // Takes the first distinct non-null sub-ledger type of the
                        // POLICY_CONTRIBUTION matrix; with several, the query sets no order.
                        StringBuilder accSql = new StringBuilder("SELECT distinct SUBLEDGER_TYPE FROM GL_ACCOUNT_MATRIX_DTL_T  where matrix_id = 'POLICY_CONTRIBUTION' and SUBLEDGER_TYPE is not null");
                        DataTable accDT = DB.ExecuteQuery(accSql.ToString(), command);
                        if (accDT.Rows.Count > 0)
                        {
                            Sub_Ledger = accDT.Rows[0][0].ToString();
                        }
                        // Fallback used only when the bank lookup returned an empty account. The
                        // branch must map to exactly one account: two or more, or none, is logged
                        // and the row is skipped.
                        if (string.IsNullOrEmpty(Bank_Account))
                        {
                            StringBuilder accParamSql = new StringBuilder(" where ORG_ID= '").Append(OrgId).Append("' and BRANCH_CODE = '")
                        .Append(Branch_Code).Append("'");
                            StringBuilder accountSql = new StringBuilder("SELECT ACCOUNT_CODE FROM Gl_BANK_ACCOUNT_T ").Append(accParamSql);
                            DataTable accountDT = DB.ExecuteQuery(accountSql.ToString(), command);
                            if (accountDT.Rows.Count > 1)
                            {
                                detays.Add(new OracleParameter("ERROR_MESSAGE", "Multiple Account Code Found Against Branch Code: " + Branch_Code + "..Please Enter Manually in Excel"));
                                upDetailsResult = DB.GetInsertQueryFromParam("IL_PR_UPLOAD_LOG_T", detays.ToArray());
                                ExecuteQuery(upDetailsResult.ToString(), detays.ToArray(), command);
                                continue;
                            }
                            if (accountDT.Rows.Count == 0)
                            {
                                detays.Add(new OracleParameter("ERROR_MESSAGE", "Bank Account Not Found"));
                                upDetailsResult = DB.GetInsertQueryFromParam("IL_PR_UPLOAD_LOG_T", detays.ToArray());
                                ExecuteQuery(upDetailsResult.ToString(), detays.ToArray(), command);
                                continue;
                            }
                            Bank_Account = accountDT.Rows[0][0].ToString();
                        }
                        // KNOCKOFF_DATE is formatted in the current culture. PR_YEAR and PR_MONTH
                        // must be set before the two numbering calls below, which receive this
                        // model.
                        var VoucherModel = new ProvisionalReceiptILHeaderModel() { ORG_ID = Convert.ToInt32(OrgId), BRANCH_ID = Convert.ToInt32(BranchId), KNOCKOFF_DATE = drDate.ToString(), APPLICATION_ID = Convert.ToInt32(Application_Id) };
                        VoucherModel.PR_YEAR = PR_YEAR;
                        VoucherModel.PR_MONTH = PR_MONTH;

                        // Receipt number comes first, and the reference number is generated from
                        // the same model.
                        VoucherModel.RECEIPT_NO = Convert.ToInt32(VoucherHeaderUtility.GetNewPRILNo(VoucherModel, command));
                        VoucherModel.PR_REF_NO = VoucherHeaderUtility.GetPRILRefNo(VoucherModel, "IL_PR_REFERENCE", command);

                        // Header insert parameters. BANK_ACCOUNT is the resolved account, while
                        // BANK_ACCOUNT_CODE keeps the sheet value; INSTRUMENT_AMOUNT is the
                        // regular plus top-up total.
                        List<OracleParameter> colParams = new List<OracleParameter>();

                        colParams.Add(new OracleParameter("RECEIPT_NO", VoucherModel.RECEIPT_NO));
                        colParams.Add(new OracleParameter("ORG_ID", OrgId));
                        colParams.Add(new OracleParameter("BRANCH_ID", BranchId));
                        colParams.Add(new OracleParameter("APPLICATION_ID", Application_Id));
                        colParams.Add(new OracleParameter("SL_TYPE", Sub_Ledger));
                        colParams.Add(new OracleParameter("SL_CODE", Client_Code));
                        colParams.Add(new OracleParameter("KNOCKOFF_DATE", PrDate));
                        colParams.Add(new OracleParameter("BANK_CODE", Bank_Code));
                        colParams.Add(new OracleParameter("BRANCH_CODE", Branch_Code));
                        colParams.Add(new OracleParameter("BANK_ACCOUNT", Bank_Account));
                        colParams.Add(new OracleParameter("INSTRUMENT_TYPE", Instrument_Type));
                        colParams.Add(new OracleParameter("INSTRUMENT_NUMBER", Instrument_No));
                        colParams.Add(new OracleParameter("INSTRUMENT_DATE", InstrumentDate));
                        colParams.Add(new OracleParameter("LOCK_CHECK", LOCK_CHECK));
                        colParams.Add(new OracleParameter("INSTRUMENT_AMOUNT", Amount));
                        colParams.Add(new OracleParameter("VOUCHER_TYPE", VOUCHER_TYPE_CLEAR));
                        colParams.Add(new OracleParameter("BANK_ACCOUNT_CODE", Bank_Account_Code));
                        colParams.Add(new OracleParameter("COMMENTS", Clear_comments));
                        colParams.Add(new OracleParameter("DRAWN_ON", Drawn_Branch));
                        colParams.Add(new OracleParameter("LOCK_DATE", DateTime.Now));
                        colParams.Add(new OracleParameter("LOCK_BY", UserGlobals.GetUserName()));
                        colParams.Add(new OracleParameter("POLICY", Policy_No));
                        colParams.Add(new OracleParameter("DRAWN_ON_BANK", Drawn_Bank));
                        colParams.Add(new OracleParameter("REMARKS", Remarks));
                        colParams.Add(new OracleParameter("PR_YEAR", VoucherModel.PR_YEAR));
                        colParams.Add(new OracleParameter("PR_MONTH", VoucherModel.PR_MONTH));
                        colParams.Add(new OracleParameter("PR_REF_NO", VoucherModel.PR_REF_NO));
                        colParams.Add(new OracleParameter("PR_TYPE", "S"));
                        colParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        colParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                        // Builds the header insert from the parameter list, and the same list is
                        // then bound when it runs.
                        string headerSql = DB.GetInsertQueryFromParam("IL_PR_HEADER_T", colParams.ToArray());


                        // The header is written before the detail because the detail's S_NO and
                        // key columns refer to this receipt number, year and month.
                        ExecuteQuery(headerSql.ToString(), colParams.ToArray(), command);
                        //GETTING DUE_DATE FROM IL_DOC_INSTALLMENTS_T OR IL_DOC_HEADER_T
                        if (arrRefKey[5] != "P")
                        {
                            // For a document type other than "P", the due date is the header's
                            // COMM_DATE, ignoring rows whose POSTING_TAG is 'Y'. If nothing
                            // matches, DUE_DATE keeps its previous value.
                            StringBuilder docCommSql = new StringBuilder("select  to_char(COMM_DATE, 'DD-MM-yyyy')  AS DUE_DATE from IL_DOC_HEADER_T ");
                            docCommSql.Append("Where  BRANCH_ID = " + BranchId + " and ORG_ID = '" + OrgId + "'  ")
                                    .Append("AND MAIN_PRODUCT_CODE = '" + arrRefKey[2] + "' ")
                                    .Append("and SUB_PRODUCT_CODE = '" + arrRefKey[3] + "' ")
                                    .Append("and TAKAFUL_TYPE = '" + arrRefKey[4] + "' and DOCUMENT_TYPE = '" + arrRefKey[5] + "' and RECORD_TYPE = '" + arrRefKey[6] + "' and DOCUMENT_YEAR = '" + arrRefKey[7] + "' ")
                                    .Append("and ISSUE_COUNT = '" + arrRefKey[8] + "' and ENDORSEMENT_NO = '" + arrRefKey[9] + "' and APPLICATION_ID = '" + arrRefKey[10] + "' and DOCUMENT_NO = '" + arrRefKey[11] + "' ")
                                    .Append(" and " + DBSyntax.NVL + "(POSTING_TAG, 'N') <> 'Y' ");
                            DataTable docCommDT = DB.ExecuteQuery(docCommSql.ToString(), command);
                            if (docCommDT.Rows.Count > 0)
                            {
                                DUE_DATE = docCommDT.Rows[0][0].ToString();
                            }

                        }
                        else
                        {
                            // For "P", the due date is the earliest unposted installment. min()
                            // always returns one row, so with no installment the value read is
                            // DBNull and DUE_DATE becomes an empty string.
                            StringBuilder docInstSql = new StringBuilder("select  to_char(min(DUE_DATE), 'DD-MM-yyyy') AS DUE_DATE from IL_DOC_INSTALLMENTS_T ");
                            docInstSql.Append("Where  BRANCH_ID = " + BranchId + " and ORG_ID = '" + OrgId + "'  ")
                                    .Append("AND MAIN_PRODUCT_CODE = '" + arrRefKey[2] + "' ")
                                    .Append("and SUB_PRODUCT_CODE = '" + arrRefKey[3] + "' ")
                                    .Append("and TAKAFUL_TYPE = '" + arrRefKey[4] + "' and DOCUMENT_TYPE = '" + arrRefKey[5] + "' and RECORD_TYPE = '" + arrRefKey[6] + "' and DOCUMENT_YEAR = '" + arrRefKey[7] + "' ")
                                    .Append("and ISSUE_COUNT = '" + arrRefKey[8] + "' and ENDORSEMENT_NO = '" + arrRefKey[9] + "' and APPLICATION_ID = '" + arrRefKey[10] + "' and DOCUMENT_NO = '" + arrRefKey[11] + "'")
                                    .Append(" and " + DBSyntax.NVL + "(POSTING_TAG, 'N') <> 'Y' ");
                            DataTable docInstDT = DB.ExecuteQuery(docInstSql.ToString(), command);
                            if (docInstDT.Rows.Count > 0)
                            {
                                DUE_DATE = docInstDT.Rows[0][0].ToString();
                            }
                        }

                        // Next serial within this receipt, year and month; it is 1 when the
                        // receipt has no detail rows yet.
                        StringBuilder detailMaxSql = new StringBuilder("select " + DBSyntax.NVL + "(max(S_NO),0)+1 from IL_PR_DETAIL_T where ORG_ID='").Append(OrgId).Append("' and BRANCH_ID='")
                       .Append(BranchId).Append("' and RECEIPT_NO='").Append(VoucherModel.RECEIPT_NO).Append("' and PR_MONTH='").Append(VoucherModel.PR_MONTH)
                       .Append("' and PR_YEAR='").Append(VoucherModel.PR_YEAR).Append("' ")
                               ;
                        int detailMaxSno = Convert.ToInt32(DB.ExecuteQuery(detailMaxSql.ToString(), command).Rows[0][0].ToString());

                        // INSERT ... SELECT writes one detail row per matching document header row
                        // and none when nothing matches, without raising an error. Header
                        // TOPUP_AMOUNT lands in ADVANCE_AMOUNT_ADHOC, and the sheet amounts fill
                        // RECEIVED_AMOUNT and RECEIVED_AMOUNT_ADHOC.
                        string docRefUpdtDetailQ = " insert into IL_PR_DETAIL_T (S_NO,ORG_ID, BRANCH_ID,APPLICATION_ID, RECEIPT_NO, PR_YEAR,PR_MONTH, DOCUMENT_NO, DOCUMENT_TYPE, ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO, ADVANCE_AMOUNT, ADVANCE_AMOUNT_ADHOC, ISSUE_COUNT, MASTER_REF_NO,RECEIVED_AMOUNT,RECEIVED_AMOUNT_ADHOC,GDH_DOC_REF_NO_KEY,DUE_DATE)";
                        docRefUpdtDetailQ = docRefUpdtDetailQ + "SELECT " + detailMaxSno.ToString() + ",'" + OrgId + "', '" + BranchId + "','" + Application_Id + "', '" + VoucherModel.RECEIPT_NO.ToString() + "', '" + VoucherModel.PR_YEAR + "', '" + VoucherModel.PR_MONTH + "',DOCUMENT_NO,DOCUMENT_TYPE, ENDORSEMENT_NO,";
                        // DUE_DATE is a dd-mm-yyyy string from the queries above and is converted
                        // back to a date with the matching format.
                        docRefUpdtDetailQ = docRefUpdtDetailQ + "DOC_REFERENCE_NO, ADVANCE_AMOUNT, TOPUP_AMOUNT, ISSUE_COUNT, MASTER_REF_NO,'" + Regular_Amount.ToString() + "','" + Topup_Amount.ToString() + "','" + GDH_DOC_REF_NO + "', " + DBSyntax.GetStringAsDate(DUE_DATE, DateFormats.DD_MM_YYYY);
                        docRefUpdtDetailQ = docRefUpdtDetailQ + " FROM IL_DOC_HEADER_T Where MASTER_REF_NO  = '" + EscapeSqlText(Policy_No) + "' and BRANCH_ID = " + BranchId + " and ORG_ID = '" + OrgId + "'  ";
                        docRefUpdtDetailQ = docRefUpdtDetailQ + "AND MAIN_PRODUCT_CODE='" + arrRefKey[2] + "' and SUB_PRODUCT_CODE='" + arrRefKey[3] + "' and TAKAFUL_TYPE='" + arrRefKey[4] + "' and DOCUMENT_TYPE='" + arrRefKey[5] + "' and RECORD_TYPE='" + arrRefKey[6] + "' and DOCUMENT_YEAR='" + arrRefKey[7] + "' and ISSUE_COUNT='" + arrRefKey[8] + "' and ENDORSEMENT_NO='" + arrRefKey[9] + "' and APPLICATION_ID='" + arrRefKey[10] + "' and DOCUMENT_NO='" + arrRefKey[11] + "' ";

                        DB.ExecuteDML(docRefUpdtDetailQ, command);

                        // Clearance step: only an exact "Y" reaches it, and CLEAR, CLEAR_BY and
                        // VOUCHER_TYPE_CLEAR are therefore still set to their non-blank values.
                        if (Clear_tag =="Y")
                        {
                            //receiptClearTableUpdate

                            String sysDateSql = DBSyntax.GetSysdateSyntax();

                            // Dates are passed as dd/MM/yyyy strings. The clearance date is always
                            // today, not the receipt date.
                            ProvisionalReceiptILHeaderModel clearanceModel = new ProvisionalReceiptILHeaderModel();
                            clearanceModel.ORG_ID = Convert.ToInt32(OrgId);
                            clearanceModel.BRANCH_ID = Convert.ToInt32(BranchId);
                            clearanceModel.APPLICATION_ID = Convert.ToInt32(Application_Id);
                            clearanceModel.PR_YEAR = VoucherModel.PR_YEAR;
                            clearanceModel.PR_MONTH = VoucherModel.PR_MONTH;
                            clearanceModel.CLEARENCE_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                            clearanceModel.VOUCHER_TYPE = PROVISIONAL_RECEIPT_VOUCHER_TYPE;
                            clearanceModel.POLICY_HOLDER_NAME = Client_Name;
                            clearanceModel.INSTRUMENT_AMOUNT = Amount;
                            clearanceModel.BANK_CODE = Bank_Code;
                            clearanceModel.BRANCH_CODE = Branch_Code;
                            clearanceModel.INSTRUMENT_TYPE = Instrument_Type;
                            clearanceModel.BANK_ACCOUNT_CODE = Bank_Account_Code;
                            if (InstrumentDate.HasValue)
                                clearanceModel.INSTRUMENT_DATE = InstrumentDate.Value.ToString("dd/MM/yyyy");
                            clearanceModel.INSTRUMENT_NUMBER = Instrument_No;
                            clearanceModel.DRAWN_ON = Drawn_Branch;
                            clearanceModel.RECEIPT_NO = VoucherModel.RECEIPT_NO;
                            ProvisionalReceiptILService provisionalReceiptService = new ProvisionalReceiptILService();
                            // The document header object is rebuilt from the reference key for the
                            // SMS and e-mail call below.
                            DocumentHeaderModelILAS ilasDocHeaderRow = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(GDH_DOC_REF_NO);

                            // Adds the regular amount to ADVANCE_AMOUNT and the top-up to
                            // TOPUP_AMOUNT on the base issue only (ISSUE_COUNT 1, endorsement 0).
                            // NVL makes a null balance count as 0, so null plus 1000 gives 1000.
                            StringBuilder recUpdtSql = new StringBuilder(" UPDATE IL_DOC_HEADER_T SET  ");
                            recUpdtSql.Append(" ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+").Append(Regular_Amount).Append("  ");
                            recUpdtSql.Append(" ,TOPUP_AMOUNT   = " + DBSyntax.NVL + "(TOPUP_AMOUNT,0)+").Append(Topup_Amount).Append("  ");
                            recUpdtSql.Append(" ,LAST_UPDATED_BY='").Append(BelvaVia.Utils.UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(sysDateSql);
                            recUpdtSql.Append(" where ORG_ID=").Append(OrgId).Append("  ");
                            recUpdtSql.Append(" and BRANCH_ID=").Append(BranchId).Append("  ");
                            recUpdtSql.Append(" AND MASTER_REF_NO='").Append(EscapeSqlText(Policy_No)).Append("'  ");
                            recUpdtSql.Append(" AND DOCUMENT_TYPE='").Append(arrRefKey[5]).Append("'  ");
                            recUpdtSql.Append(" AND ISSUE_COUNT = 1 AND endorsement_no=0 ");
                            DB.ExecuteDML(recUpdtSql.ToString(), command);
                            // The message receives only the regular amount, not the top-up.
                            DocMessagingService.SendReceiptClearanceSMSAndEMail(ilasDocHeaderRow, Convert.ToDouble(Regular_Amount), VoucherModel.RECEIPT_NO.ToString(), command);
                            VoucherHeaderModel voucherHeaderModel = provisionalReceiptService.CreateClearanceVoucher(clearanceModel, command, true);

                            // Marks this exact receipt, located by org, receipt number, branch,
                            // application, year, month and reference number, with status "Clear",
                            // CLEARENCE_CHECK "Y" and the current user.
                            StringBuilder headerUpdtSql = new StringBuilder("UPDATE IL_PR_HEADER_T SET STATUS='").Append(CLEAR)
                            .Append("',CLEARENCE_CHECK='").Append(Clear_tag).Append("',CLEAR_BY='")
                            .Append(CLEAR_BY).Append("' WHERE");
                            headerUpdtSql.Append(" ORG_ID=").Append(OrgId).Append(" AND RECEIPT_NO=")
                                      .Append(VoucherModel.RECEIPT_NO).Append(" AND BRANCH_ID=").Append(BranchId)
                                      .Append(" AND APPLICATION_ID=").Append(Application_Id)
                                      .Append(" AND PR_YEAR='").Append(VoucherModel.PR_YEAR).Append("' AND PR_MONTH='")
                                      .Append(VoucherModel.PR_MONTH).Append("' AND PR_REF_NO='").Append(VoucherModel.PR_REF_NO).Append("'");
                            DB.ExecuteDML(headerUpdtSql.ToString(), command);
                            // Logs the new voucher as type-fiscal year-number.
                            LogHelper.WriteToLog("New Voucher Created " + voucherHeaderModel.VOUCHER_TYPE + "-" + voucherHeaderModel.FISCAL_YEAR.Trim() + "-" + voucherHeaderModel.VOUCHER_NO, false);
                        }
                    }
                    else
                    {
                        // Reached when the document header query found no reference key for the
                        // policy.
                        detays.Add(new OracleParameter("ERROR_MESSAGE", "DOC REFERENCE KEY Not Found For The Selected Policy"));
                        upDetailsResult = DB.GetInsertQueryFromParam("IL_PR_UPLOAD_LOG_T", detays.ToArray());
                        ExecuteQuery(upDetailsResult.ToString(), detays.ToArray(), command);
                        continue;
                    }
                }
            }
            catch (Exception e)
            {
                // The full exception is logged here. Only its message is carried into the new
                // exception, so the caller does not get the original stack trace.
                FenleRex.DordaTia.Utils.LogHelper.WriteError(e);

                throw new CustomException("Error.. " + e.Message);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, for example
        /// O'Brien becomes O''Brien; null is returned unchanged.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

}
