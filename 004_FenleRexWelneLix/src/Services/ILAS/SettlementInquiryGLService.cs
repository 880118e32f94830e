/*
 * Lists, validates, unlocks, cancels and posts settlement headers in TK_DOC_SETTLEMENT_HD_T, using
 * SQL text built by concatenation and run through the DB helpers. UnLockSettlement,
 * CancelSettlement and ClearSettlement each wrap their statements in a TransactionHandler delegate
 * that is handed the OracleCommand to use. UpdateSuspenseAmount and ValidateSettlement take the
 * command from their caller instead, so their statements run on that caller's command.
 * ClearSettlement calls UpdateSuspenseAmount first and uses the returned document to fill a
 * posting model and the static PostingServiceILAS settings. It then produces an advice through
 * CallMatrix and marks the header posted with that advice's key.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Holds no instance state; the only shared state it writes is the static CostCenterCode,
    /// Dimensions and PostingDateExternal on PostingServiceILAS, set during ClearSettlement.
    /// </summary>
    public class SettlementInquiryGLService
    {
        /// <summary>
        /// Doubles every single quote so the text can sit between quotes in a SQL literal: ab'c
        /// becomes ab''c. Null gives an empty string. The surrounding quotes are written by each
        /// caller, not added here.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        public void UnLockSettlement(SettlementEntryILDataModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            // Resets LOCK_FLAG to 'N' on the header matched by org, branch and settlement number.
            // ORG_ID and BRANCH_ID are written unquoted, so their ToString output has to read as
            // numbers.
            TransactionHandler.TransactionBody transactionSteps = delegate (OracleCommand command)
            {
                string sqlHead = "";
                sqlHead = "update TK_DOC_SETTLEMENT_HD_T SET ";
                sqlHead += "LOCK_FLAG='N' ";
                sqlHead += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                sqlHead += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                sqlHead += "AND SETT_NO='" + EscapeSql(record.SETT_NO.ToString()) + "'  ";
                DB.ExecuteDML(sqlHead, command);
            };
            transaction.ExecuteTransaction(transactionSteps);
        }
        /// <summary>
        /// Reads the settlement header and copies its formatted date onto record.SETT_DATE. It
        /// builds an ILAS document from the policy document found through PMD_REF_NO and stores it
        /// on record.doc. For regular suspense types it also lowers the advance amount. Returns
        /// null when no header row matches.
        /// </summary>
        public DocumentHeaderModelILAS UpdateSuspenseAmount(SettlementEntryILDataModel record, OracleCommand command)
        {
            string sqlHead = "select SETT_AMOUNT, PMD_REF_NO, SETT_TYPE," +
                "PMD_REF_NO_KEY , to_char(SETT_DATE,'" + DateFormats.DD_MM_YYYY +"') SETT_DATE from TK_DOC_SETTLEMENT_HD_T ";
            sqlHead += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
            sqlHead += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
            sqlHead += "AND SETT_NO='" + EscapeSql(record.SETT_NO.ToString()) + "'  ";
            var dt = DB.ExecuteQuery(sqlHead, command);
            if (dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];
                string masterRefNo = row["PMD_REF_NO"].ToString() ;
                string masterRefNoKey = row["PMD_REF_NO_KEY"].ToString();
                // Both values pass through ToString before converting. An empty SETT_TYPE or
                // SETT_AMOUNT therefore makes Convert throw FormatException here.
                int sett_type = Convert.ToInt32(row["SETT_TYPE"].ToString());
                double sett_amount = Convert.ToDouble(row["SETT_AMOUNT"].ToString());
                string sett_date = row["SETT_DATE"].ToString();
                record.SETT_DATE = sett_date;
                DocumentHeaderModel document = new InsuredItemsUploadService().GetDocObjFromMasterRefNo(record.ORG_ID, record.BRANCH_ID,
                    masterRefNo, command);
                // The cost center is derived from the document's product, not from the settlement
                // row.
                string costCenterCode = DocHeaderUtility.GetCostCenterFromProduct(document, command);

                // Copies the header fields into the ILAS model, converting application and product
                // codes to int. ClearSettlement reads ApplicationId, InsuType, CostCenterCode,
                // Dimensions and MasterRefNo from this object.
                DocumentHeaderModelILAS docEntity = new DocumentHeaderModelILAS();
                docEntity.OrgId = document.OrgId;
                docEntity.AppId = document.ApplicationId.ToInt32();
                docEntity.BranchId = document.BranchId;
                docEntity.MainProductCode = document.MainProductCode.ToInt32();
                docEntity.SubProductCode = document.SubProductCode.ToInt32();
                docEntity.InsuType = document.InsuType;
                docEntity.DocType = document.DocType;
                docEntity.RecordType = document.RecordType;
                docEntity.Year = document.Year;
                docEntity.IssueCount = document.IssueCount;
                docEntity.EndorsementNo = document.EndorsementNo;
                docEntity.ApplicationId = document.ApplicationId;
                docEntity.IssueDate = document.IssueDate;
                docEntity.DocNo = document.DocNo;
                docEntity.BaseDocNo = document.BaseDocNo;
                docEntity.CostCenterCode = costCenterCode;
                docEntity.Dimensions = document.Dimensions;
                docEntity.MasterRefNo = document.MasterRefNo;
                record.doc = docEntity;

                // Only the two regular suspense types touch TK_DOC_HEADER_T. Adhoc and partial
                // surrender types leave it unchanged but still return the built document.
                if (sett_type== ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PMD_SUSPENSE || sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PROPOSAL_SUSPENSE)
                {
                    //Regular
                    sqlHead = "update TK_DOC_HEADER_T set ADVANCE_AMOUNT = " + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)-" + sett_amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + " where MASTER_REF_NO= '" + EscapeSql(masterRefNo) + "' and issue_count=1 and endorsement_no=0  ";

                    // NVL treats a null ADVANCE_AMOUNT as 0, so a null column with a settlement of
                    // 250 becomes -250. InvariantCulture keeps the decimal separator as a dot,
                    // e.g. 1234.5, whatever the thread culture is. Only the first-issue,
                    // unendorsed header row of the master reference is changed.
                    DB.ExecuteDML(sqlHead, command);
                }
                return docEntity;
            }
            else
                return null;
           
        }
        /// <summary>
        /// Throws CustomException on the first rule the settlement breaks and returns normally when
        /// all pass. When no header row matches, nothing is checked and the method simply returns.
        /// </summary>
        public void ValidateSettlement(SettlementEntryILDataModel record, OracleCommand command)
        {
            string sqlHead = "select SETT_AMOUNT, PMD_REF_NO, PMD_REF_NO_KEY, SETT_TYPE from TK_DOC_SETTLEMENT_HD_T ";
            sqlHead += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
            sqlHead += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
            sqlHead += "AND SETT_NO='" + EscapeSql(record.SETT_NO.ToString()) + "'  ";
            var dt = DB.ExecuteQuery(sqlHead, command);
            if (dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];
                // Missing PMD, type or amount are rejected here, before any conversion or document
                // lookup runs.
                if (row["PMD_REF_NO"] == System.DBNull.Value)
                    throw new CustomException("PMD Not Found on Settlement");
                if (row["SETT_TYPE"] == System.DBNull.Value || string.IsNullOrEmpty(row["SETT_TYPE"].ToString()))
                    throw new CustomException("Settlement Type Not Found on Settlement");
                if (row["SETT_AMOUNT"] == System.DBNull.Value || string.IsNullOrEmpty(row["SETT_AMOUNT"].ToString()))
                    throw new CustomException("Settlement Amount Not Found on Settlement");
                string pmd_ref_no = row["PMD_REF_NO_KEY"].ToString();
                int sett_type = Convert.ToInt32(row["SETT_TYPE"].ToString());
                double sett_amount = Convert.ToDouble(row["SETT_AMOUNT"].ToString());

                //Suspense Validationz
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(
                    pmd_ref_no, "O",
                    ProjectGlobalValues.DOC_TYPE_POLICY, command, null);

                DocumentHeaderModelILAS doc_prop = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(
                    pmd_ref_no, "O",
                    ProjectGlobalValues.DOC_TYPE_POLICY, command, null);
                DocAllocationService docAllService = new DocAllocationService();
                // Spread factor is one minus the offer spread, rounded to two places. For example,
                // a spread of 0.05 gives 0.95.
                double spreadFactorBasedOnInvCode = RoundingExtensions.Round(1 - docAllService.GetOfferSpread(doc, command),2);


                // Cash values and units are computed for both regular and adhoc allocations
                // whatever the settlement type. Only the partial surrender checks further down use
                // them.
                CashValueDataModel cashValueReg = docAllService.GetTotalCashValue(doc, spreadFactorBasedOnInvCode,
                    null, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, null);

                CashValueDataModel cashValueAdhoc = docAllService.GetTotalCashValue(doc, spreadFactorBasedOnInvCode,
                    null, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, null);


                double reg_cash = cashValueReg.GrandTotalCashValue;
                double reg_units = cashValueReg.TotalNoOfUnits;
                double adhoc_cash = cashValueAdhoc.GrandTotalCashValue;
                double adhoc_units = cashValueAdhoc.TotalNoOfUnits;

                if (doc.IsPolicy)
                    doc_prop = doc.GetProposal(command).GetDocOnIssueCountOne(command, null);

                // Proposal suspense types are refused on a policy and PMD suspense types on a
                // quotation. These checks run before any amount limit.
                if (doc.IsPolicy && (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PROPOSAL_SUSPENSE
                            || sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PROPOSAL_SUSPENSE))
                {
                    throw new CustomException("cannot select Proposal settlement type on Policy");
                }
                if (doc.IsQuotation && (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PMD_SUSPENSE
                            || sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PMD_SUSPENSE))
                {
                    throw new CustomException("cannot select Policy settlement type on Proposal");
                }

                // Each suspense type is checked only against its own balance, and equality passes.
                // With a regular suspense of 500, an amount of 500 is accepted and 500.01 throws.
                if (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PMD_SUSPENSE
                    && sett_amount > doc.SuspenseAmountRegular)
                    throw new CustomException("Settlement Amount (" + sett_amount.ToString() + ") " +
                        "must be less than or equal to Regular Suspense (" + doc.SuspenseAmountRegular.ToString()+")");
                if (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PROPOSAL_SUSPENSE
                    && sett_amount > doc_prop.SuspenseAmountRegular)
                    throw new CustomException("Settlement Amount (" + sett_amount.ToString() + ") " +
                        "must be less than or equal to Proposal Regular Suspense (" + doc_prop.SuspenseAmountRegular.ToString()+")");

                if (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PMD_SUSPENSE
                    && sett_amount > doc.SuspenseAmountTopUp)
                    throw new CustomException("Settlement Amount (" + sett_amount.ToString() + ") " +
                        "must be less than or equal to Adhoc Suspense ("+ doc.SuspenseAmountTopUp.ToString()+")");
                if (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PROPOSAL_SUSPENSE
                    && sett_amount > doc_prop.SuspenseAmountTopUp)
                    throw new CustomException("Settlement Amount (" + sett_amount.ToString() + ") " +
                        "must be less than or equal to Proposal Adhoc Suspense (" + doc_prop.SuspenseAmountTopUp.ToString()+")");

                //Cash Value and Units Validation
                if (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PARTIAL_SURRENDER
                    && reg_units <= 0)
                    throw new CustomException("Unable to Process, Available Units not found ("+ reg_units .ToString()+ ") ");
                // Like the regular check above it, an adhoc partial surrender needs positive units
                // in its own allocation. Zero or negative units throw before the cash value is
                // compared.
                if (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PARTIAL_SURRENDER
                    && adhoc_units <= 0)
                    throw new CustomException("Unable to Process, Available Units not found ("+ adhoc_units.ToString() + ") ");

                //Cash Value Validatiosn
                if (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PARTIAL_SURRENDER
                    && sett_amount > reg_cash)
                    throw new CustomException("Settlement Amount (" + sett_amount.ToString() + ") " +
                        "must be less than or equal to Cash Value Regular (" + reg_cash.ToString()+")");
                // The amount may not exceed the cash value of the matching allocation. For
                // example, a regular cash value of 1000 with a settlement of 1200 throws.
                if (sett_type == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PARTIAL_SURRENDER
                    && sett_amount > adhoc_cash)
                    throw new CustomException("Settlement Amount (" + sett_amount.ToString() + ") " +
                        "must be less than or equal to Cash Value Adhoc ("+ adhoc_cash.ToString()+")");


            }

        }
        /// <summary>
        /// Returns settlement headers for one org and branch, ordered by SETT_NO, for a lookup
        /// list. SETT_DATE comes back twice, as DD_MM_YYYY text and as a dashed display form.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            var sql = new System.Text.StringBuilder(
                    "select SETT_NO, to_char(SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE," +
                    " to_char(SETT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') SETT_DATE_DISPLAY, " +
                    "SETT_AMOUNT, POST_FLAG, LOCK_FLAG, SETT_REMARKS,CANCEL_FLAG," +
                    "to_char(CANCEL_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCEL_DATE, " +
                    "PMD_REF_NO ");
            // Here the org and branch ids are compared as quoted literals, unlike the numeric
            // comparisons in the other methods.
            sql.Append(" from TK_DOC_SETTLEMENT_HD_T where ORG_ID='").Append(EscapeSql(model.OrgId)).Append("' " +
                "and BRANCH_ID='").Append(EscapeSql(model.BranchId)).Append("' ");

            // With a date range selected, trunc drops the time of day. A settlement made late on
            // ToDate still falls inside the range.
            if (model.IsVoucherDateSelected)
            {
                sql.Append(" AND trunc(SETT_DATE)  between " +
                    " TO_DATE('").Append(EscapeSql(model.FromDate)).Append("', '" + DateFormats.DD_MM_YYYY + "') and " +
                    "TO_DATE('").Append(EscapeSql(model.ToDate)).Append("', '"+DateFormats.DD_MM_YYYY+"')  ");
            }
            sql.Append("order by SETT_NO");
            // No command is passed, so the query runs outside any transaction of this service.
            return DB.ExecuteQuery(sql.ToString());
        }


        /// <summary>
        /// Marks the settlement cancelled, stamping the database's current date and the current
        /// user's name; the row itself is kept.
        /// </summary>
        public void CancelSettlement(SettlementEntryILDataModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionSteps = delegate (OracleCommand command)
            {

                string sqlHead = "";
                sqlHead = "update TK_DOC_SETTLEMENT_HD_T SET ";
                sqlHead += "CANCEL_FLAG= 'Y', ";
                // DBSyntax supplies the database's own current-date expression, so the stamp comes
                // from the server clock rather than the application.
                sqlHead += "CANCEL_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
                sqlHead += "CANCEL_BY='" + EscapeSql(UserGlobals.GetUserName()) + "'  ";
                sqlHead += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                sqlHead += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                sqlHead += "AND SETT_NO='" + EscapeSql(record.SETT_NO.ToString()) + "'  ";
                DB.ExecuteDML(sqlHead, command);
            };
            transaction.ExecuteTransaction(transactionSteps);
        }

        /// <summary>
        /// Posts a settlement in one TransactionHandler body: suspense update, advice creation
        /// through CallMatrix, then the header update. All three use the same command.
        /// </summary>
        public void ClearSettlement(SettlementEntryILDataModel record)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionSteps = delegate (OracleCommand command)
            {

                PostingDataModel postModel = new PostingDataModel();
                postModel.ORG_ID = record.ORG_ID;
                postModel.BRANCH_ID = record.BRANCH_ID;
                postModel.MODULE_CODE = ProjectGlobalValues.MODULE_SETTLEMENT;
                // Must run first, because the reference text, application id, takaful type, cost
                // center and dimensions all come from the document it returns.
                var docEntity = UpdateSuspenseAmount(record, command);
                string refNo = "Corporate Settlement No. " + record.SETT_NO.ToString()+" for document no. " + docEntity.MasterRefNo;
                postModel.REF_NO = refNo;
                postModel.REF_NO_KEY = "ST-GL-" + record.SETT_NO.ToString();
                record.doc = docEntity;
                postModel.APPLICATION_ID = Convert.ToInt32(docEntity.ApplicationId);
                postModel.TAKAFUL_TYPE = docEntity.InsuType;
                // These static settings are set before CallMatrix runs, so the posting it triggers
                // can read them.
                PostingServiceILAS.CostCenterCode = docEntity.CostCenterCode;
                PostingServiceILAS.Dimensions = docEntity.Dimensions;

                AdviceHeaderModel head = DocHeaderUtilityILAS.CallMatrix(postModel, null,
                    "CONTRIBUTION_REFUND", command, false, null, record, null);

                // Joins branch, advice type, trimmed fiscal year and advice number with dashes.
                // For example, branch 3, type JV, year FY1 and advice 17 give 3-JV-FY1-17.
                string adviceKey = head.BRANCH_ID.ToString() + "-" + head.ADVICE_TYPE + "-" + head.FISCAL_YEAR.Trim() + "-" + head.ADVICE_NO;

                // When no external posting date is set, today's date in day/month/year form is
                // used and also left in the static property.
                if (string.IsNullOrEmpty(PostingServiceILAS.PostingDateExternal))
                    PostingServiceILAS.PostingDateExternal = DateTime.Now.ToString("dd/MM/yyyy");

                // SETT_DATE is overwritten with the posting date, so after posting the settlement
                // date and POSTED_DATE match. The advice key links the header to the advice just
                // created.
                string sqlHead = "update TK_DOC_SETTLEMENT_HD_T SET ";
                sqlHead += "SETT_DATE = to_date('" + EscapeSql(PostingServiceILAS.PostingDateExternal)
                    + "','" + DateFormats.DD_MM_YYYY + "'), ";
                sqlHead += "POST_FLAG= 'Y', ";
                sqlHead += "POSTED_DATE=to_date('" + EscapeSql(PostingServiceILAS.PostingDateExternal)
                    + "','" + DateFormats.DD_MM_YYYY + "'),  ";
                sqlHead += "POSTED_BY='" + EscapeSql(UserGlobals.GetUserName()) + "'  ";
                sqlHead += ", ADVICE_KEY='" + EscapeSql(adviceKey) + "'  ";
                sqlHead += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                sqlHead += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                sqlHead += "AND SETT_NO='" + EscapeSql(record.SETT_NO.ToString()) + "'  ";
                DB.ExecuteDML(sqlHead, command);
            };
            transaction.ExecuteTransaction(transactionSteps);
        }


    }
}
