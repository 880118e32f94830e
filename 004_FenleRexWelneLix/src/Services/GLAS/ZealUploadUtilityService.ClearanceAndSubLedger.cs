/*
 * Writes the rows of an uploaded DataTable into Oracle tables, with one method for each kind of
 * upload. The receipt-status method looks up each provisional receipt header and its bank codes,
 * then passes a status model to PrGlService.ClearReceipt. The sub-ledger methods insert one
 * GL_SUB_LEDGER_DETAIL_T line per sheet row. The setup methods insert rating classes, competency
 * list entries, leave counts and partner branches, with IDs that continue from the current MAX.
 * Apart from the bank-code lookup, all database work runs on the OracleCommand passed in, and
 * reads go through QueryWithParams. Every method except the receipt-status one sets RowCounter to
 * the 1-based sheet row before handling that row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Each sheet row names a provisional receipt by "PR NO" and gives a two-letter status tag.
        /// "CL" sends the receipt with all its detail lines to ClearReceipt. "DO", "CN" and "HL"
        /// send the header alone with status Disowner, Cancel or Hold. Any other tag writes
        /// nothing, but its header and bank lookups still run first. AppendRecords is not read.
        /// </summary>
        public void BulkClearanceUploadPRGL(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // Read once per upload; only the "CL" branch puts it on the model.
            string VOUCHER_TYPE = new SiteMasterDataModel().ProvisionalReceiptVoucherType;
            string BranchId = "0";
            // A non-empty value other than "0" is split on commas: part 0 replaces OrgId and part
            // 1 goes to BranchId. For example "5,12" gives OrgId "5" and BranchId "12".
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] valuesarr = ExtraUploadValues.Split(',');
                OrgId = valuesarr[0];
                BranchId = valuesarr[1];
            }
            foreach (DataRow dr in dt.Rows)
            {
                // Columns are read by header name here, not by position, so the sheet's column
                // order does not matter. A missing header makes the DataRow indexer throw
                // ArgumentException.
                string PR_REF_NO = dr["PR NO"].ToString();
                string Comment = dr["Status Comment"].ToString();
                string TAG = dr["Status Tag"].ToString();
                OracleParameter[] paramPRNO =
                        {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("PR_REF_NO", PR_REF_NO)
                };

                ProvisionalReceiptHeaderModel model1 = new ProvisionalReceiptHeaderModel();
                // The six selected columns are later read by index 0 to 5 (org, branch, receipt
                // number, month, year, bank account), so this column list and those indexes must
                // stay in step.
                StringBuilder sqlgetId = new StringBuilder("SELECT ORG_ID,BRANCH_ID,RECEIPT_NO,PR_MONTH,PR_YEAR,BANK_ACCOUNT_CODE FROM PROVISIONAL_RECEIPT_HEADER_T");
                sqlgetId.Append(" WHERE ORG_ID=:ORG_ID AND PR_REF_NO=:PR_REF_NO");
                // Only Rows[0] is used. A PR NO with no header for this org makes Rows[0] throw,
                // and the upload stops at that row.
                DataTable prHeaderdt = QueryWithParams(sqlgetId.ToString(), paramPRNO, command);
                CommonParamsDataModel cpm = new CommonParamsDataModel();
                // OrgId must be numeric text, because Convert.ToInt32 throws FormatException
                // otherwise.
                cpm.OrgId = Convert.ToInt32(OrgId.ToString());
                // The header's bank account code is the key for the bank lookup. The lookup's
                // first row gives the bank code in column 0 and the branch code in column 1, and
                // both are trimmed before use.
                cpm.BankAccountCode = prHeaderdt.Rows[0][5].ToString();
                DataTable dtBankCode = iLASService.GetBankBranchCode(cpm);
                // The comparison is exact and case-sensitive, so "cl" falls through to the switch
                // below and matches none of its cases.
                if (TAG == "CL")
                {
                    // The header keys are set before GetProvisionalDetailData is called, because
                    // that call receives model1 to find the receipt's detail lines.
                    model1.ORG_ID = Convert.ToInt32(prHeaderdt.Rows[0][0].ToString() ?? "0");
                    model1.BranchId = Convert.ToInt32(prHeaderdt.Rows[0][1].ToString() ?? "0");
                    model1.RECEIPT_NO = Convert.ToInt32(prHeaderdt.Rows[0][2].ToString() ?? "0");
                    model1.PR_MONTH =prHeaderdt.Rows[0][3].ToString();
                    model1.PR_YEAR = prHeaderdt.Rows[0][4].ToString();
                    model1.VOUCHER_TYPE = VOUCHER_TYPE;
                    model1.STATUS = "Clear";
                    // The "dd/MM/yyyy" format gives a numeric month here. The status branch below
                    // uses "dd/MMM/yyyy", which gives an abbreviated month name. Both use the
                    // server's local clock.
                    model1.CLEARENCE_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                    model1.COMMENTS = Comment;
                    model1.BANK_ACCOUNT_CODE = prHeaderdt.Rows[0][5].ToString();
                    model1.BANK_CODE = dtBankCode.Rows[0][0].ToString().Trim();
                    model1.BRANCH_CODE = dtBankCode.Rows[0][1].ToString().Trim();
                    // The detail lines are fetched on the same command as the header query, so
                    // both reads see the same connection state.
                    DataTable PRDetailModels = PrGlService.GetProvisionalDetailData(model1, command);
                    foreach (DataRow item in PRDetailModels.Rows)
                    {
                        // Detail fields are copied by column name from the fetched row.
                        ProvisionalReceiptDetailModel detailModel = new ProvisionalReceiptDetailModel();
                        detailModel.ORG_ID = Convert.ToInt32(item["ORG_ID"].ToString() ?? "0");
                        // Branch, due date, month, year, receipt number and ad-hoc advance are set
                        // to fixed zeros instead of being read from the detail row.
                        detailModel.BRANCH_ID = 0;
                        detailModel.DOCUMENT_NO = item["DOCUMENT_NO"].ToString()??"0";
                        detailModel.DOCUMENT_TYPE = item["DOCUMENT_TYPE"].ToString()??"0";
                        detailModel.ENDORSEMENT_NO = Convert.ToInt32(item["ENDORSEMENT_NO"].ToString() ?? "0");
                        detailModel.GDH_DOC_REFERENCE_NO = item["GDH_DOC_REFERENCE_NO"].ToString() ?? "0";
                        detailModel.GDH_GROSS_PREMIUM = Convert.ToDouble(item["GDH_GROSS_PREMIUM"].ToString() ?? "0");
                        detailModel.ADVANCE_AMOUNT = Convert.ToDouble(item["ADVANCE_AMOUNT"].ToString() ?? "0");
                        detailModel.RECEIVED_AMOUNT = Convert.ToDouble(item["RECEIVED_AMOUNT"].ToString() ?? "0");
                        detailModel.ISSUE_COUNT = Convert.ToInt32(item["ISSUE_COUNT"].ToString() ?? "0");
                        detailModel.MASTER_REF_NO = item["MASTER_REF_NO"].ToString() ?? "0";
                        detailModel.DUE_DATE = "0";
                        detailModel.PR_MONTH = "0";
                        detailModel.PR_YEAR = "0";
                        detailModel.RECEIPT_NO = 0;
                        detailModel.ADVANCE_AMOUNT_ADHOC = 0.0;

                        // The first detail creates a one-element array. Each later detail is
                        // copied into an array one longer, with the new item last. Three detail
                        // rows give lengths 1, 2 and 3, in query order.
                        if (model1.Details == null)
                        {
                            model1.Details = new ProvisionalReceiptDetailModel[] { detailModel };
                        }
                        else
                        {
                            var arr = new ProvisionalReceiptDetailModel[model1.Details.Length + 1];
                            Array.Copy(model1.Details, arr, model1.Details.Length);
                            arr[arr.Length - 1] = detailModel;
                            model1.Details = arr;
                        }

                    }
                    // ClearReceipt runs once, after the loop, with every detail gathered. If the
                    // header has no detail rows, it is called with no details attached.
                    model1.Details = model1.Details ?? new ProvisionalReceiptDetailModel[0];
                    PrGlService.ClearReceipt(model1, command);
                }
                else
                {
                    // STATUS stays null for any tag outside these three cases, and the check below
                    // then skips the write.
                    string STATUS = null;
                    switch (TAG)
                    {
                        case "DO":
                            STATUS = "Disowner";
                            break;
                        case "CN":
                            STATUS = "Cancel";
                            break;
                        case "HL":
                            STATUS = "Hold";
                            break;
                    }

                    if (!string.IsNullOrEmpty(STATUS))
                    {

                        // The same header columns as in the "CL" branch, but VOUCHER_TYPE is not
                        // set and no Details are attached.
                        model1.ORG_ID = Convert.ToInt32(prHeaderdt.Rows[0][0].ToString() ?? "0");
                        model1.BranchId = Convert.ToInt32(prHeaderdt.Rows[0][1].ToString() ?? "0");
                        model1.RECEIPT_NO = Convert.ToInt32(prHeaderdt.Rows[0][2].ToString() ?? "0");
                        model1.PR_MONTH = prHeaderdt.Rows[0][3].ToString();
                        model1.PR_YEAR = prHeaderdt.Rows[0][4].ToString();
                        model1.STATUS = STATUS;
                        model1.CLEARENCE_DATE = DateTime.Now.ToString("dd/MMM/yyyy");
                        model1.COMMENTS =Comment;
                        model1.BANK_ACCOUNT_CODE = prHeaderdt.Rows[0][5].ToString();
                        model1.BANK_CODE = dtBankCode.Rows[0][0].ToString().Trim();
                        model1.BRANCH_CODE = dtBankCode.Rows[0][1].ToString().Trim();
                        // One ClearReceipt call per sheet row, so a PR NO that appears twice is
                        // processed twice.
                        PrGlService.ClearReceipt(model1, command);
                    }
                }
            }
        }
        /// <summary>
        /// Loads the sub-ledger lines of a single voucher. The voucher's keys come from
        /// ExtraUploadValues and are the same for every row, and the sheet holds only line data in
        /// columns 0 to 14.
        /// </summary>
        public void SingleUploadVoucherEntrySL(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string BranchId = "0";
            string Voucher_Type = "";
            string Voucher_No = "";
            string Fiscal_Year = "";
            string Narration = "";

            // The comma list is expected to hold at least five parts, in the order org, branch,
            // voucher number, voucher type, fiscal year. For example "a,b,c,d,e" gives OrgId a,
            // BranchId b, Voucher_No c, Voucher_Type d and Fiscal_Year e. Without the list, the
            // three voucher keys stay "".
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] valuesarr = ExtraUploadValues.Split(',');
                OrgId = valuesarr[0];
                BranchId = valuesarr[1];
                Voucher_No = valuesarr[2];
                Voucher_Type = valuesarr[3];
                Fiscal_Year = valuesarr[4];
            }

            // In replace mode, the voucher's existing lines are removed once before any insert. An
            // empty sheet deletes nothing, so the existing lines survive.
            if (!AppendRecords && dt.Rows.Count > 0)
            {
                OracleParameter[] param =
                                        {
                                            new OracleParameter("ORG_ID", OrgId),
                                            new OracleParameter("BRANCH_ID", BranchId),
                                            new OracleParameter("VOUCHER_TYPE", Voucher_Type),
                                            new OracleParameter("VOUCHER_NO", Voucher_No),
                                            new OracleParameter("FISCAL_YEAR", Fiscal_Year)
                                        };
                DB.DeleteRecord("GL_SUB_LEDGER_DETAIL_T", param, command);
            }
            int SrNo = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                SrNo++;
                RowCounter = i + 1;
                // Every cell is trimmed. Column 0 is the detail serial number and column 1 is the
                // sub-ledger serial number, and both are taken from the sheet rather than counted
                // here.
                string DETAIL_SR_NO = dt.Rows[i][0].ToString().Trim();
                string SL_SR_NO = dt.Rows[i][1].ToString().Trim();
                string COST_CENTER_CODE = dt.Rows[i][2].ToString().Trim();
                string COA_CODE = dt.Rows[i][3].ToString().Trim();
                string SL_TYPE = dt.Rows[i][4].ToString().Trim();
                string SL_CODE = dt.Rows[i][5].ToString().Trim();
                string SL_DESCRIPTION = dt.Rows[i][6].ToString().Trim();
                // Only the trimmed text is tested. A blank cell becomes "0", but a non-blank cell
                // is bound untrimmed, so " 150 " is sent with its spaces.
                string DEBIT_BASE_CURR = dt.Rows[i][7].ToString().Trim() != "" ? dt.Rows[i][7].ToString() : "0";
                string CREDIT_BASE_CURR = dt.Rows[i][8].ToString().Trim() != "" ? dt.Rows[i][8].ToString() : "0";
                string CURRENCY_CODE = dt.Rows[i][9].ToString().Trim();
                string EXCHANGE_RATE = dt.Rows[i][10].ToString().Trim();
                // The foreign-currency amounts, the exchange rate and the knock-off amount get no
                // "0" default, so a blank cell is bound as "".
                string DEBIT_FOREIGN_CURR = dt.Rows[i][11].ToString().Trim();
                string CREDIT_FOREIGN_CURR = dt.Rows[i][12].ToString().Trim();
                string DOCUMENT_REFERENCE = dt.Rows[i][13].ToString().Trim();
                string KNOCKOFF_AMOUNT = dt.Rows[i][14].ToString().Trim();
                
                // GetInsertQueryFromParam gets the same parameter set that ExecuteQuery then
                // binds. Adding a column therefore takes one more Add here, and no SQL edit.
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("BRANCH_ID", BranchId));
                param.Add(new OracleParameter("VOUCHER_TYPE", Voucher_Type));
                param.Add(new OracleParameter("FISCAL_YEAR", Fiscal_Year));
                param.Add(new OracleParameter("VOUCHER_NO", Voucher_No));
                param.Add(new OracleParameter("DETAIL_SR_NO", DETAIL_SR_NO));
                param.Add(new OracleParameter("SL_SR_NO", SL_SR_NO));
                param.Add(new OracleParameter("COST_CENTER_CODE", COST_CENTER_CODE));
                param.Add(new OracleParameter("COA_CODE", COA_CODE));
                param.Add(new OracleParameter("SL_TYPE", SL_TYPE));
                param.Add(new OracleParameter("SL_CODE", SL_CODE));
                param.Add(new OracleParameter("SL_DESCRIPTION", SL_DESCRIPTION));
                param.Add(new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR));
                param.Add(new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR));
                param.Add(new OracleParameter("CURRENCY_CODE", CURRENCY_CODE));
                param.Add(new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE));
                param.Add(new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR));
                param.Add(new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR));
                param.Add(new OracleParameter("DOCUMENT_REFERENCE", DOCUMENT_REFERENCE));
                param.Add(new OracleParameter("KNOCKOFF_AMOUNT", KNOCKOFF_AMOUNT));
                // The audit values are taken per row, so rows in one upload can carry slightly
                // different CREATION_DATE values.
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string sql = DB.GetInsertQueryFromParam("GL_SUB_LEDGER_DETAIL_T", param.ToArray());
                ExecuteQuery(sql, param.ToArray(), command);
            }
        }

        /// <summary>
        /// Like the single-voucher load, but each row carries its own voucher keys. The OrgId
        /// argument is replaced by each row's column 0.
        /// </summary>
        public void BulkUploadVoucherEntrySL(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            string BranchId = "0";
            string Voucher_Type = "";
            string Voucher_No = "";
            string Fiscal_Year = "";
            string Narration = "";

            // Replace mode deletes the sub-ledger lines of every voucher named in the sheet.
            for (int d = 0; !AppendRecords && d < dt.Rows.Count; d++)
            {
                // The key columns are org 0, branch 1, voucher type 2, fiscal year 3 and voucher
                // number 4. The voucher number sits after the type here, while in
                // ExtraUploadValues it comes before it. All deletes finish before the first
                // insert, so a voucher named on several rows never loses lines inserted by this
                // same upload.
                OrgId = dt.Rows[d][0].ToString().Trim();
                BranchId = dt.Rows[d][1].ToString().Trim();
                Voucher_No = dt.Rows[d][4].ToString().Trim();
                Voucher_Type = dt.Rows[d][2].ToString().Trim();
                Fiscal_Year = dt.Rows[d][3].ToString().Trim();
                OracleParameter[] param =
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("BRANCH_ID", BranchId),
                    new OracleParameter("VOUCHER_TYPE", Voucher_Type),
                    new OracleParameter("VOUCHER_NO", Voucher_No),
                    new OracleParameter("FISCAL_YEAR", Fiscal_Year)
                };
                DB.DeleteRecord("GL_SUB_LEDGER_DETAIL_T", param, command);
            }
            int SrNo = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                SrNo++;
                RowCounter = i + 1;
                // The keys are read again per row, so one sheet can load lines for many vouchers.
                OrgId = dt.Rows[i][0].ToString().Trim();
                BranchId = dt.Rows[i][1].ToString().Trim();
                Voucher_No = dt.Rows[i][4].ToString().Trim();
                Voucher_Type = dt.Rows[i][2].ToString().Trim();
                Fiscal_Year = dt.Rows[i][3].ToString().Trim();
                // The line columns are the single-voucher layout shifted right by five: sheet
                // column 5 here matches column 0 there.
                string DETAIL_SR_NO = dt.Rows[i][5].ToString().Trim();
                string SL_SR_NO = dt.Rows[i][6].ToString().Trim();
                string COST_CENTER_CODE = dt.Rows[i][7].ToString().Trim();
                string COA_CODE = dt.Rows[i][8].ToString().Trim();
                string SL_TYPE = dt.Rows[i][9].ToString().Trim();
                string SL_CODE = dt.Rows[i][10].ToString().Trim();
                string SL_DESCRIPTION = dt.Rows[i][11].ToString().Trim();
                // Blank base-currency amounts become "0", and non-blank ones are bound untrimmed,
                // as in the single-voucher load.
                string DEBIT_BASE_CURR = dt.Rows[i][12].ToString().Trim() != "" ? dt.Rows[i][12].ToString() : "0";
                string CREDIT_BASE_CURR = dt.Rows[i][13].ToString().Trim() != "" ? dt.Rows[i][13].ToString() : "0";
                string CURRENCY_CODE = dt.Rows[i][14].ToString().Trim();
                string EXCHANGE_RATE = dt.Rows[i][15].ToString().Trim();
                string DEBIT_FOREIGN_CURR = dt.Rows[i][16].ToString().Trim();
                string CREDIT_FOREIGN_CURR = dt.Rows[i][17].ToString().Trim();
                string DOCUMENT_REFERENCE = dt.Rows[i][18].ToString().Trim();
                string KNOCKOFF_AMOUNT = dt.Rows[i][19].ToString().Trim();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("BRANCH_ID", BranchId));
                param.Add(new OracleParameter("VOUCHER_TYPE", Voucher_Type));
                param.Add(new OracleParameter("FISCAL_YEAR", Fiscal_Year));
                param.Add(new OracleParameter("VOUCHER_NO", Voucher_No));
                param.Add(new OracleParameter("DETAIL_SR_NO", DETAIL_SR_NO));
                param.Add(new OracleParameter("SL_SR_NO", SL_SR_NO));
                param.Add(new OracleParameter("COST_CENTER_CODE", COST_CENTER_CODE));
                param.Add(new OracleParameter("COA_CODE", COA_CODE));
                param.Add(new OracleParameter("SL_TYPE", SL_TYPE));
                param.Add(new OracleParameter("SL_CODE", SL_CODE));
                param.Add(new OracleParameter("SL_DESCRIPTION", SL_DESCRIPTION));
                param.Add(new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR));
                param.Add(new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR));
                param.Add(new OracleParameter("CURRENCY_CODE", CURRENCY_CODE));
                param.Add(new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE));
                param.Add(new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR));
                param.Add(new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR));
                param.Add(new OracleParameter("DOCUMENT_REFERENCE", DOCUMENT_REFERENCE));
                param.Add(new OracleParameter("KNOCKOFF_AMOUNT", KNOCKOFF_AMOUNT));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string sql=DB.GetInsertQueryFromParam("GL_SUB_LEDGER_DETAIL_T", param.ToArray());
                ExecuteQuery(sql, param.ToArray(), command);
            }
        }
        /// <summary>
        /// Inserts rating classes numbered from the org's current maximum RATING_CLASS_CODE.
        /// </summary>
        public void UploadRatingSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            // Replace mode clears the org's rows in IL_SUB_PRODUCT_RTC_LOADING_T first, and then
            // its rating classes.
            if (!AppendRecords)
            {
                DeleteWithOrgOnly("IL_SUB_PRODUCT_RTC_LOADING_T", OrgId, command);
                DeleteWithOrgOnly("IL_RATING_CLASS_SETUP_T", OrgId, command);
            }

            // MAX with a 0 fallback through DBSyntax.NVL gives the last code in use. After a
            // replace-mode delete on the same command it reads 0, so codes restart at 1.
            string sqlpms = "SELECT to_number(" + DBSyntax.NVL + "(MAX(RATING_CLASS_CODE),0)) FROM IL_RATING_CLASS_SETUP_T where ORG_ID= :ORG_ID";
            OracleParameter[] paramOrg = { new OracleParameter("ORG_ID", OrgId) };
            DataTable dtt = QueryWithParams(sqlpms, paramOrg, command);
            // If the maximum is 7 and the sheet has three rows, the rows get codes 8, 9 and 10.
            int Record_Counter = int.Parse(dtt.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Record_Counter = Record_Counter + 1;
                RowCounter = i + 1;

                // Each row's ORG_ID comes from sheet column 0, while the starting code was read
                // for the OrgId argument. Column 1 is not read.
                string ORG_ID = dt.Rows[i][0].ToString();
                string RATING_CLASS_DESC = dt.Rows[i][2].ToString();
                string ACTIVE = dt.Rows[i][3].ToString();

                List<OracleParameter> paramModel = new List<OracleParameter>();

                paramModel.Add(new OracleParameter("ORG_ID", ORG_ID));
                paramModel.Add(new OracleParameter("RATING_CLASS_CODE", Record_Counter));
                paramModel.Add(new OracleParameter("RATING_CLASS_DESC", RATING_CLASS_DESC));
                paramModel.Add(new OracleParameter("ACTIVE", ACTIVE));
                paramModel.Add(new OracleParameter("CREATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                paramModel.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string sql = DB.GetInsertQueryFromParam("IL_RATING_CLASS_SETUP_T", paramModel.ToArray());
                ExecuteQuery(sql, paramModel.ToArray(), command);
            }
        }

        /// <summary>
        /// Inserts list entries under one competency. The org and the competency come from the
        /// first sheet row only, so columns 0 and 1 of later rows are ignored.
        /// </summary>
        public void UploadCompetencyDetail(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            // An empty sheet makes Rows[0] throw before anything is deleted or inserted.
            OrgId = dt.Rows[0][0].ToString().Trim();
            string COMPETENCY_ID = dt.Rows[0][1].ToString().Trim();

            StringBuilder extCondition = new StringBuilder(" where ORG_ID= :ORG_ID and COMPETENCY_ID = :COMPETENCY_ID");
            // Replace mode removes only this competency's entries, not the whole org's.
            if (!AppendRecords)
            {
                OracleParameter[] Param =
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("COMPETENCY_ID", COMPETENCY_ID)
                };
                DB.DeleteRecord("HR_COMPETENCY_LIST_T", Param, command);
            }
            // The query takes MAX(COMPETENCY_LIST_ID), the column the insert writes to.
            StringBuilder sqlpms = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(to_number(COMPETENCY_LIST_ID)),0)) FROM HR_COMPETENCY_LIST_T ").Append(extCondition);
            OracleParameter[] paramCondition =
            {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("COMPETENCY_ID", COMPETENCY_ID)
            };
            DataTable dtt = QueryWithParams(sqlpms.ToString(), paramCondition, command);
            // Numbering is per org and competency. If the entries for that competency top out at
            // 4, the new rows get 5, 6 and so on.
            int Record_Counter = int.Parse(dtt.Rows[0][0].ToString());
            string COMPETENCY_LIST_NAME = "";
            string COMPETENCY_LIST_DESCRIPTION = "";
            string COMPETENCY_LIST_STATUS = "";

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Record_Counter = Record_Counter + 1;
                // The name, description and status are in columns 3, 4 and 5, and column 2 is not
                // read. The three holders are reused on every pass and overwritten before each
                // insert.
                COMPETENCY_LIST_NAME = dt.Rows[i][3].ToString().Trim();
                RowCounter = i + 1;
                COMPETENCY_LIST_DESCRIPTION = dt.Rows[i][4].ToString().Trim();
                COMPETENCY_LIST_STATUS = dt.Rows[i][5].ToString().Trim();

                List<OracleParameter> paramModel = new List<OracleParameter>();

                paramModel.Add(new OracleParameter("ORG_ID", OrgId));
                paramModel.Add(new OracleParameter("COMPETENCY_ID", COMPETENCY_ID));
                paramModel.Add(new OracleParameter("COMPETENCY_LIST_ID", Record_Counter));
                paramModel.Add(new OracleParameter("COMPETENCY_LIST_NAME", COMPETENCY_LIST_NAME));
                paramModel.Add(new OracleParameter("COMPETENCY_LIST_DESCRIPTION", COMPETENCY_LIST_DESCRIPTION));
                paramModel.Add(new OracleParameter("COMPETENCY_LIST_STATUS", COMPETENCY_LIST_STATUS));
                paramModel.Add(new OracleParameter("CREATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                paramModel.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string sql = DB.GetInsertQueryFromParam("HR_COMPETENCY_LIST_T", paramModel.ToArray());
                ExecuteQuery(sql, paramModel.ToArray(), command);
            }
        }

        /// <summary>
        /// Inserts leave counts for the OrgId argument, with LEAVECOUNT_ID continuing from the
        /// org's maximum.
        /// </summary>
        public void UploadLeaveCount(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            // Replace mode deletes every leave-count row of the org, whatever employees the sheet
            // lists.
            if (!AppendRecords)
            {
                DeleteWithOrgOnly("LM_LeaveCount_T", OrgId, command);
            }
            StringBuilder sqlpms = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(LEAVECOUNT_ID),0)) FROM LM_LeaveCount_T ").Append(" where ORG_ID= :ORG_ID");
            OracleParameter[] paramOrg = { new OracleParameter("ORG_ID", OrgId) };
            DataTable dtt = QueryWithParams(sqlpms.ToString(), paramOrg, command);
            // An empty table or a replace-mode delete gives 0 here, so IDs start at 1.
            int Record_Counter = int.Parse(dtt.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Record_Counter = Record_Counter + 1;
                RowCounter = i + 1;
                // Columns 0, 2, 4 and 5 are read untrimmed, and columns 1 and 3 are skipped.
                string EMPLOYEE_ID = dt.Rows[i][0].ToString();
                string LEAVE_TYPE = dt.Rows[i][2].ToString();
                string LEAVE_YEAR = dt.Rows[i][4].ToString();
                string LEAVE_COUNT = dt.Rows[i][5].ToString();
                List<OracleParameter> paramString = new List<OracleParameter>();
                // ORG_ID comes from the argument, not from the sheet.
                paramString.Add(new OracleParameter("ORG_ID", OrgId));
                paramString.Add(new OracleParameter("LEAVECOUNT_ID", Record_Counter));
                paramString.Add(new OracleParameter("EMPLOYEE_ID", EMPLOYEE_ID));
                paramString.Add(new OracleParameter("LEAVE_TYPE", LEAVE_TYPE));
                paramString.Add(new OracleParameter("LEAVE_YEAR", LEAVE_YEAR));
                paramString.Add(new OracleParameter("LEAVE_COUNT", LEAVE_COUNT));
                paramString.Add(new OracleParameter("CREATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                paramString.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string sql=DB.GetInsertQueryFromParam("LM_LeaveCount_T", paramString.ToArray());
                ExecuteQuery(sql.ToString(), paramString.ToArray(), command);
            }
        }
        /// <summary>
        /// Inserts branches for the partner named in the first row's column 0. All rows go under
        /// that partner, and ExtraUploadValues is not read.
        /// </summary>
        public void UploadPartnerBranches(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command,string ExtraUploadValues)
        {

            // An empty sheet throws here.
            string AM_PARTNER_ID = dt.Rows[0][0].ToString();
            // Replace mode deletes only this partner's branches in the org.
            if (!AppendRecords)
            {
                OracleParameter[] Param =
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter( "PARTNER_ID", AM_PARTNER_ID),
                };
                DB.DeleteRecord("AM_PARTNER_BRANCHES_T", Param, command);
            }
            StringBuilder sqlpms = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(PARTNER_BRANCH_ID),0)) FROM AM_PARTNER_BRANCHES_T ").Append("where ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID");
            OracleParameter[] paramPartner =
            {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("PARTNER_ID", AM_PARTNER_ID)
            };
            DataTable dtt = QueryWithParams(sqlpms.ToString(), paramPartner, command);
            // Branch IDs continue per org and partner. If the partner's highest branch ID is 3,
            // the next rows get 4, 5 and so on.
            int Record_Counter = int.Parse(dtt.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Record_Counter = Record_Counter + 1;
                RowCounter = i + 1;
                // RowCounter is already set, so it holds the failing row's number if the check
                // below throws.
                string PARTNER_BRANCH_NAME = dt.Rows[i][1].ToString();
                // An empty or null name stops the upload with CustomException, and rows inserted
                // before it have already been executed on the command. A name made only of spaces
                // passes the check.
                if (string.IsNullOrEmpty(PARTNER_BRANCH_NAME))
                    throw new CustomException("Branch Name is mandatory,please enter");
                string ORG_BRANCH_ID = dt.Rows[i][2].ToString();
                string EXTRA_INFORMATION = dt.Rows[i][3].ToString();
                string AGENCY_BRANCH_ID = dt.Rows[i][4].ToString();
                string GROUP_ID = dt.Rows[i][5].ToString();
                string REGION_ID = dt.Rows[i][6].ToString();
                string AREA_ID = dt.Rows[i][7].ToString();
                string BRANCH_MANUAL_CODE = dt.Rows[i][8].ToString();
                string BANCA_BRANCH_CATEGORY = dt.Rows[i][9].ToString();
                string BRANCH_RM_CODE = dt.Rows[i][10].ToString();
                string BRANCH_RM_NAME = dt.Rows[i][11].ToString();
                // Columns 1 to 12 map to the fields in sheet order and are bound untrimmed.
                string DEFAULT_TAG = dt.Rows[i][12].ToString();
                List<OracleParameter> paramString = new List<OracleParameter>();

                paramString.Add(new OracleParameter("ORG_ID", OrgId));
                paramString.Add(new OracleParameter("PARTNER_ID", AM_PARTNER_ID));
                paramString.Add(new OracleParameter("PARTNER_BRANCH_ID", Record_Counter));
                paramString.Add(new OracleParameter("PARTNER_BRANCH_NAME", PARTNER_BRANCH_NAME));
                paramString.Add(new OracleParameter("ORG_BRANCH_ID", ORG_BRANCH_ID));
                paramString.Add(new OracleParameter("REGION_ID", REGION_ID));
                paramString.Add(new OracleParameter("AGENCY_BRANCH_ID", AGENCY_BRANCH_ID));
                paramString.Add(new OracleParameter("EXTRA_INFORMATION ", EXTRA_INFORMATION));
                paramString.Add(new OracleParameter("GROUP_ID", GROUP_ID));
                paramString.Add(new OracleParameter("AREA_ID", AREA_ID));
                paramString.Add(new OracleParameter("CREATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                paramString.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                paramString.Add(new OracleParameter("BRANCH_MANUAL_CODE ", BRANCH_MANUAL_CODE));
                paramString.Add(new OracleParameter("BANCA_BRANCH_CATEGORY", BANCA_BRANCH_CATEGORY));
                paramString.Add(new OracleParameter("BRANCH_RM_CODE", BRANCH_RM_CODE));
                paramString.Add(new OracleParameter("BRANCH_RM_NAME", BRANCH_RM_NAME));
                paramString.Add(new OracleParameter("DEFAULT_TAG", DEFAULT_TAG));
                string sql = DB.GetInsertQueryFromParam("AM_PARTNER_BRANCHES_T", paramString.ToArray());
                ExecuteQuery(sql.ToString(), paramString.ToArray(), command);
            }
        }

        /// <summary>
        /// Runs a parameterised SELECT on the shared command and returns the whole result as a
        /// DataTable.
        /// </summary>
        private static DataTable QueryWithParams(string sql, OracleParameter[] param, OracleCommand command)
        {
            // The caller's binding mode is saved so that it can be put back in the finally block.
            bool bindByName = command.BindByName;
            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            // ODP.NET binds by position by default. Binding by name matches :ORG_ID and the other
            // placeholders to parameter names, whatever order the array is in.
            command.BindByName = true;
            command.Parameters.Clear();
            // Parameters left from any earlier statement are cleared first, so only this query's
            // values are bound.
            command.Parameters.AddRange(param);
            try
            {
                DataTable result = new DataTable();
                // The adapter fills the table from the command as it is set up above.
                new OracleDataAdapter(command).Fill(result);
                return result;
            }
            finally
            {
                // This runs even when Fill throws. It detaches this query's parameters and
                // restores BindByName, but CommandText and CommandType keep this query's values.
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }
    }
}
