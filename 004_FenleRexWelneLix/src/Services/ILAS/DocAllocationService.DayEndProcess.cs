/*
 * Runs the daily end-of-day batch for investment-linked policy documents. RunProcessDayEnd takes a
 * lock, works out the posting date, and inside one transaction runs a fixed chain of passes:
 * alterations, settlements, top-ups, unit adjustments, holds with de-unitization, surplus, auto
 * renewal from top-up, and finally policies. Each pass gets the running serial number from the
 * pass before and returns a success flag and an error row; a failed pass stops the chain by
 * throwing. Collected error rows are written in a second transaction, status letters are sent, and
 * a full run also calls the gain/loss stored procedure. Class fields such as PostingDateDayEnd,
 * RunProcessWithAcounting and IsAlterationTypeFundChange are set here and carry state between
 * these methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using HtmlAgilityPack;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Checks posted, uncancelled, in-force policies flagged for auto renewal from top-up. For
        /// each one it finds the earliest unposted, non-waived installment. When the days until
        /// that installment's due date equal the configured lead days, it compares the top-up cash
        /// value with the amount due and tries the transfer. Every outcome is written to the
        /// renewal log and raises the fail or success flag. A failure on one document is logged and
        /// the loop moves on, so this method always returns true with a null error row.
        /// </summary>
        private (bool, int, DayEndProcessLogDataModel, bool, bool) RunDayEndForAutoRenewalFromTopup(int OrgId,int SerialNo, DocumentHeaderModelILAS SingleDoc, string PostingDate, OracleCommand command)
        {
            List<String> DocsProcessed = new List<string>();
            AllocationProcessDataModel model = new AllocationProcessDataModel();
            bool MessagesFoundForSuccess = false;
            bool MessagesFoundForFail = false;
            StringBuilder strSql = new StringBuilder("");
            // DAYS_AUTO_RENEWAL_TOPUP is the lead time in days before the due date. It comes from
            // the payment-mode setup, matched on sub-product and payment mode.
            strSql.Append("SELECT a.*, f.CLIENT_DESC, PMODE.DAYS_AUTO_RENEWAL_TOPUP ");
            strSql.Append(" FROM ");
            strSql.Append(" IL_DOC_HEADER_T a  ");
            strSql.Append(" left join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE)  ");
            // This is an inner join, so a document with no payment-mode setup row for its
            // sub-product and payment mode is left out of the result.
            strSql.Append(" INNER JOIN GLAS_SUB_PROD_P_MODE_LOAD_T PMODE ON a.ORG_ID = PMODE.ORG_ID AND a.SUB_PRODUCT_CODE = PMODE.SUB_PRODUCT_CODE AND a.PAYMENT_MODE = PMODE.PAYMENT_MODE ");
            // Only statuses marked in force qualify here. The policy pass further down joins the
            // status table without this condition.
            strSql.Append(" INNER JOIN IL_DOC_STATUS_SETUP_T c ON (a.ORG_ID = c.ORG_ID AND a.UNDWT_STATUS = c.STATUS_CODE AND c.IS_INFORCE_STATUS = 'Y') ");
            strSql.Append(" WHERE a.ORG_ID = ").Append(OrgId).Append(" ");
            strSql.Append(" AND c.MONTHLY_PROCESS_TAG='Y' ");
            strSql.Append(" and a.DOCUMENT_TYPE='P'  ");
            // Takes the base issue (endorsement 0) or a renewal-add alteration, and only rows that
            // are not revised.
            strSql.Append(" AND (a.ENDORSEMENT_NO=0 or a.ALTERATION_TYPE='ALT_RNW_ADD') and a.DOC_REFERENCE_KEY IS NOT NULL AND a.REVISED_TAG IS NULL  ");
            strSql.Append(" and ").Append(DBSyntax.NVL).Append("(a.POSTING_TAG,'N')='Y'  ");
            strSql.Append(" and ").Append(DBSyntax.NVL).Append("(a.CANCEL_TAG,'N')='N' ");
            // PostingDate is already a dd/MM/yyyy string. A row qualifies if either its post date
            // or its alteration date falls on or before that day.
            strSql.Append(" and ((trunc(a.POST_DATE) <= to_date('").Append(PostingDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("')) ");
            strSql.Append(" or (trunc(a.ALTERATION_DATE) <= to_date('").Append(PostingDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("'))) ");
            strSql.Append(" and nvl(a.AUTO_RENEWAL_TOPUP_TAG,'N') = 'Y' ");

            // In a single-document run, the document's own filter is appended. Its leading "where"
            // is swapped for " and " so it joins the existing WHERE clause.
            if (SingleDoc != null)
                strSql.Append(SingleDoc.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("a").Replace("where", " and "));
            
            // DOCUMENT_NO is cast to a number so that document 10 sorts after document 9 within
            // the same year.
            strSql.Append(" order by a.DOCUMENT_YEAR,to_number(a.DOCUMENT_NO) ");
            DataTable dt = DB.ExecuteQuery(strSql.ToString(), command);
            LogHelper.WriteInfo(string.Format("Day End Process {0} Checking Auto Renewal from Top Up Requests... {1} Record(s) found.", PostingDate, dt.Rows.Count));
            foreach (DataRow row in dt.Rows)
            {
                //Get the documents object
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(row["DOC_REFERENCE_KEY"].ToString());
                // The document is reloaded as its issue-count-one version as of the posting date.
                // The checks below read this reloaded object.
                doc = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(doc.ReferenceKey, doc.RecordType, doc.DocType,command, PostingDate);
                string refkey = doc.ReferenceKey;
                // The top-up tag is checked again on the reloaded object, because it can differ
                // from the queried row.
                if (DocsProcessed.Contains(refkey) ||
                    doc.IsDataCurrupted || doc.AutoRenewalTopupTag != "Y")
                    continue;
                try
                {
                    //Get All Unposted Installments from docs-installments table 
                    List<DocInstallmentDataModel> Installments = DocHeaderUtilityILAS.GetInstallments(doc,command,true);
                    // Only documents that still have at least one unposted installment go on to
                    // the renewal check.
                    if (Installments.Exists(d => d.IsPosted == false))
                    {
                        // Takes the unposted, non-waived installment with the lowest SERIAL_NO. If
                        // every unposted installment is waived, First() throws, and the general
                        // catch below logs it as an error for this document.
                        DocInstallmentDataModel Earliest = Installments.OrderBy(d => d.SERIAL_NO).Where(d => d.IsPosted == false && d.IsWaived == false).First();
                        var DueDate = Earliest.DUE_DATE.ToDateTime("dd/MM/yyyy").Value;
                        var PostDate = PostingDateDayEnd.ToDateTime("dd/MM/yyyy").Value;
                        // Whole days from the posting date to the due date. For example, a due
                        // date five days after PostingDateDayEnd gives 5. RunProcessDayEnd sets
                        // PostingDateDayEnd to the same day as PostingDate.
                        var DiffDueDate = (DueDate.Date - PostDate.Date).TotalDays;
                        var DAYS_AUTO_RENEWAL_TOPUP = row["DAYS_AUTO_RENEWAL_TOPUP"].ToString().ToInt32();

                        var IsAmountTransferredFromAdhoc = true;
                        // The comparison is exact, so the renewal fires only on the one day when
                        // the gap equals the lead time. With a lead time of 5, a gap of 6 or 4
                        // does nothing.
                        if (DiffDueDate == DAYS_AUTO_RENEWAL_TOPUP)
                        {
                            // The process model is built in two steps, initial and then surrender.
                            // Its OfferSpread is used to price the adhoc contribution cash value.
                            model = GetInitialProcessModel(doc, command);
                            model = GetProcessModelForSurrender(doc, model, command);
                            CashValueDataModel cashValue = GetTotalCashValue(doc, model.OfferSpread,null,ALLOCATION_TYPE_ADHOC_CONTRIBUTION, PostDate.ToString("dd/MM/yyyy"));
                            // Enough cash value means GrandTotalCashValue is at least the total
                            // due suspense for the earliest installment. For example, 1200 against
                            // 1000 passes; 900 against 1000 goes to the else branch.
                            if (cashValue.GrandTotalCashValue>=doc.TotalDueSuspenseAmount(Earliest, false)){
                                (IsAmountTransferredFromAdhoc, doc) = IsAmountTransferredFromAdhocForAutoRenewalFromTopUp(doc, PostingDateDayEnd,doc.TotalDueSuspenseAmount(Earliest, false), model, command);
                                if (!IsAmountTransferredFromAdhoc){
                                    DayEndProcessLogDataModel TopUpRowTemp = new DayEndProcessLogDataModel
                                    {
                                        doc = doc,
                                        OrgId = doc.OrgId,
                                        DocReferenceKey = doc.ReferenceKey,
                                        ProcessStatus="error",
                                        ProcessMessage = "In Auto Renewal From Top Up, Ref no. " + doc.RefNo + ", Unable to Allocated Top Up due to in sufficient Top Up Cash Value",
                                        PostingDate = PostingDate
                                    };
                                    // Renewal log rows also carry the installment due date and the
                                    // document's auto-renewal effective date.
                                    InsertDayEndLogRenewal(TopUpRowTemp, DueDate.ToString("dd/MM/yyyy"), doc.AutoRenewalTopupEffectiveDate, command);
                                    MessagesFoundForFail = true;
                                }
                                else
                                {
                                    DayEndProcessLogDataModel TopUpRow = new DayEndProcessLogDataModel
                                    {
                                        doc = doc,
                                        OrgId = doc.OrgId,
                                        DocReferenceKey = doc.ReferenceKey,
                                        ProcessStatus = "success",
                                        ProcessMessage = "In Auto Renewal From Top Up Process for Ref no. " + doc.RefNo + " - Installment no. " + Earliest.SERIAL_NO.ToString(),
                                        PostingDate = PostingDate
                                    };

                                    // A success row names the installment that was covered, using
                                    // its SERIAL_NO.
                                    InsertDayEndLogRenewal(TopUpRow, DueDate.ToString("dd/MM/yyyy"), doc.AutoRenewalTopupEffectiveDate, command);
                                    MessagesFoundForSuccess = true;
                                }
                            }
                            else
                            {
                                // This branch runs when the cash value is below the amount due, so
                                // no transfer is attempted at all.
                                DayEndProcessLogDataModel TopUpRowTemp = new DayEndProcessLogDataModel
                                {
                                    doc = doc,
                                    OrgId = doc.OrgId,
                                    DocReferenceKey = doc.ReferenceKey,
                                    ProcessStatus = "error",
                                    ProcessMessage = "In Auto Renewal From Top Up, Ref no. " + doc.RefNo + ", Unable to Allocated Top Up due to in sufficient Top Up Cash Value",
                                    PostingDate = PostingDate
                                };
                                InsertDayEndLogRenewal(TopUpRowTemp, DueDate.ToString("dd/MM/yyyy"), doc.AutoRenewalTopupEffectiveDate, command);
                                MessagesFoundForFail = true;
                            }
                        }
                    }
                }
                catch (CustomException ex)
                {
                    // Exceptions are written with InsertDayEndLog rather than the renewal variant.
                    // Neither message flag is set, and processing continues with the next row.
                    LogHelper.WriteError(ex);

                    DayEndProcessLogDataModel LogRow = new DayEndProcessLogDataModel
                    {
                        doc = doc,
                        OrgId = doc.OrgId,
                        DocReferenceKey = doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "In Auto Renewal From Top Up, Ref no. " + doc.RefNo + "," + ex.Message,
                        PostingDate = PostingDate
                    };
                    InsertDayEndLog(LogRow, command);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    DayEndProcessLogDataModel LogRow = new DayEndProcessLogDataModel
                    {
                        doc = doc,
                        OrgId = doc.OrgId,
                        DocReferenceKey = doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "In Auto Renewal From Top Up, Ref no. " + doc.RefNo + "," + ex.Message,
                        PostingDate = PostingDate
                    };
                    InsertDayEndLog(LogRow, command);
                }
                // Rows skipped by the continue above do not reach this increment. For example, 3
                // rows with one skipped add 2 to SerialNo.
                SerialNo += 1;
            }
            // The first item is always true and the error row is null. The last two items report
            // whether any failure or success rows were logged.
            return (true, SerialNo, null, MessagesFoundForFail, MessagesFoundForSuccess);
        }
        /// <summary>
        /// Runs the unallocated-units allocation and then the monthly process for each posted,
        /// uncancelled base policy. A success log row is written after each step. The first
        /// exception stops the loop and returns false, 0 and an error row, so later documents in
        /// the result are not processed.
        /// </summary>
        private (bool, int, DayEndProcessLogDataModel) RunDayEndForPolicies(int OrgId, int SerialNo, DocumentHeaderModelILAS SingleDoc, string PostingDate, OracleCommand command)
        {
            List<String> DocsProcessed = new List<string>();
            StringBuilder strSql = new StringBuilder("");
            strSql.Append("SELECT a.*, f.CLIENT_DESC ");
            strSql.Append("FROM ");
            strSql.Append("	IL_DOC_HEADER_T a  ");
            strSql.Append("	left join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE)  ");
            // Although this is an outer join, the WHERE filter on c.MONTHLY_PROCESS_TAG keeps only
            // rows that found a matching status row.
            strSql.Append("	left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE)  ");
            strSql.Append(" WHERE a.ORG_ID = ").Append(OrgId).Append(" ");
            strSql.Append(" AND c.MONTHLY_PROCESS_TAG='Y' ");
            strSql.Append(" and a.DOCUMENT_TYPE='P'  ");
            strSql.Append(" AND a.ENDORSEMENT_NO=0 and a.DOC_REFERENCE_KEY IS NOT NULL AND a.REVISED_TAG IS NULL  ");
            strSql.Append(" and ").Append(DBSyntax.NVL).Append("(a.POSTING_TAG,'N')='Y'  ");
            strSql.Append(" and ").Append(DBSyntax.NVL).Append("(a.CANCEL_TAG,'N')='N' ");
            strSql.Append(" and trunc(a.POST_DATE) <= to_date('").Append(PostingDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') ");

            // Unlike the auto-renewal pass, a single-document run here uses the filter variant
            // that includes issue count and endorsement.
            if (SingleDoc != null)
                strSql.Append(SingleDoc.GetWhereCondWithAlias("a").Replace("where", " and "));
            
            strSql.Append(" order by a.DOCUMENT_YEAR,to_number(a.DOCUMENT_NO) ");
            DataTable dt = DB.ExecuteQuery(strSql.ToString(), command);
            LogHelper.WriteInfo(String.Format("Day End Process {0} Running Monthly Process on Policies... {1} Record(s) found.", PostingDate, dt.Rows.Count));
            //Run Monthly Process..
            foreach (DataRow row in dt.Rows)
            {
                //Get the documents object
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS();
                // The header is filled directly from the query row, not reloaded by reference key
                // as in the auto-renewal pass.
                doc = DocHeaderUtilityILAS.FillHeader(row, doc, command);

                string refkey = doc.ReferenceKey;
                if (DocsProcessed.Contains(refkey) || doc.IsDataCurrupted)
                    continue;
                try
                {
                    // The key is recorded before any work, so a repeated row for the same document
                    // later in the result is skipped even if this attempt fails.
                    DocsProcessed.Add(refkey);
                    // IsAlterationTypeFundChange is a class field. It is reset for each document
                    // so a value left by an earlier document or pass does not carry over.
                    IsAlterationTypeFundChange = false; 

                    //Posting data to be passed for the Gain Loss daily process...
                    PostingDataModel PostingData = new PostingDataModel();
                    PostingData.ORG_ID = Convert.ToInt32(row["ORG_ID"].ToString());
                    PostingData.BRANCH_ID = Convert.ToInt32(row["BRANCH_ID"].ToString());
                    PostingData.APPLICATION_ID = Convert.ToInt32(row["APPLICATION_ID"].ToString());

                    // Allocate uninvested amount into funds..
                    RunAllocationOnExisting(doc, PostingDate, true, command);

                    InsertDayEndLog(doc.OrgId, doc.ReferenceKey, "success", "Process for Un-Allocated Units Ref no. " + doc.RefNo, PostingDate, command);

                    RunMonthlyProcess(doc, PostingDate, false, command,false);

                    InsertDayEndLog(doc.OrgId, doc.ReferenceKey, "success", "Process for Day End Ref no. " + doc.RefNo, PostingDate, command);
                }
                catch (CustomException ex)
                {
                    LogHelper.WriteError(ex);

                    DayEndProcessLogDataModel Model = new DayEndProcessLogDataModel
                    {
                        OrgId = doc.OrgId,
                        DocReferenceKey = doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "In Un-Allocated Units, Ref no. " + doc.RefNo + "," + ex.Message,
                        PostingDate = PostingDate
                    };
                    // On failure the serial number is returned as 0. The caller adds the row to
                    // its error list and throws, ending the day-end chain.
                    return (false, 0, Model);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);

                    DayEndProcessLogDataModel Model = new DayEndProcessLogDataModel
                    {
                        OrgId = doc.OrgId,
                        DocReferenceKey = doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "In Un-Allocated Units, Ref no. " + doc.RefNo + "," + ex.Message,
                        PostingDate = PostingDate
                    };
                    return (false, 0, Model);
                }
                SerialNo += 1;
            }
            return (true, SerialNo, null);
        }

        public DocAfterPostDataModel RunProcessDayEnd(int OrgId, int BranchId, int AppId, string AccountingType, string PostingDate, DocumentHeaderModelILAS SingleDoc = null)
        {
            // balanceLock lets only one day-end run proceed at a time through this lock. The cache
            // is cleared first so each run starts from fresh data.
            lock (balanceLock)
            {
                ClearCache();
                List<DayEndProcessLogDataModel> ErrorModels = new List<DayEndProcessLogDataModel>();
                bool MessagesFoundForFail = false;
                bool MessagesFoundForSuccess = false;
                TransactionHandler TransactionHandler = new TransactionHandler();
                TransactionHandler.TransactionBody TransactionBody = command2 =>
                {
                    int SerialNo = 1;
                    RunProcessWithAcounting = true;
                    // Only "WTA" switches accounting off; any other value, including null, keeps
                    // accounting on.
                    if (AccountingType == "WTA") //Without Accounting
                        RunProcessWithAcounting = false;

                    // With no date supplied, today's date in dd/MM/yyyy is used before the
                    // frozen-period adjustment.
                    if (string.IsNullOrEmpty(PostingDate))
                    {
                        DateTime CurDate = DateTime.Now;
                        PostingDate = CurDate.ToString("dd/MM/yyyy");
                    }

                    //GL Posting Date Shouldn’t be allowed for Frozen Period dates.
                    PostingDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(OrgId, BranchId, AppId, PostingDate, command2);

                    //Main Date from where to the process will run... The posting date is same on the day following the date
                    DateTime PDate = PostingDate.ToDateTime("dd/MM/yyyy").Value;
                    // The run processes the day before the adjusted posting date. Day D becomes D
                    // minus one, and the first of a month becomes the last day of the previous
                    // month.
                    PDate = PDate.AddDays(-1);
                    PostingDate = PDate.ToString("dd/MM/yyyy");
                    // Stored in a field that the auto-renewal pass reads for its due-date gap.
                    PostingDateDayEnd = PostingDate;
                    if (SingleDoc != null && FromUnitSimulator)
                    {
                        // When the unit simulator runs a single document, any unposted alteration
                        // stops the run before any pass starts.
                        if (DocHeaderUtilityILAS.IsUnPostedAlterationFound(SingleDoc, command2))
                            throw new CustomException("Un-Posted Alteration Exist, Please Delete Alteration First");
                    }
                    LogHelper.WriteInfo("Day End Process " + PostingDate + " Started by " + UserGlobals.GetUserName() + " ...");

                    // Variables..
                    bool ReturnFlag = false;
                    // Each pass below overwrites this tuple. A false flag puts the returned row in
                    // ErrorModels and throws its message out of the transaction body, so later
                    // passes do not run.
                    DayEndProcessLogDataModel ExceptionRow = new DayEndProcessLogDataModel();

                    // Alteration Processing...
                    (ReturnFlag, SerialNo, ExceptionRow) = RundDayEndForAlterations(OrgId, SerialNo, SingleDoc, PostingDate, command2);
                    if (!ReturnFlag)
                    {
                        ErrorModels.Add(ExceptionRow);
                        throw new CustomException(ExceptionRow.ProcessMessage);
                    }

                    // Settlement Processing...
                    (ReturnFlag, SerialNo, ExceptionRow) = RunDayEndForSettlements(OrgId, SerialNo, SingleDoc, PostingDate, command2);
                    if (!ReturnFlag)
                    {
                        ErrorModels.Add(ExceptionRow);
                        throw new CustomException(ExceptionRow.ProcessMessage);
                    }

                    (ReturnFlag, SerialNo, ExceptionRow) = RunDayEndForTopUpRequests(OrgId, SerialNo, SingleDoc, PostingDate, command2);
                    if (!ReturnFlag)
                    {
                        ErrorModels.Add(ExceptionRow);
                        throw new CustomException(ExceptionRow.ProcessMessage);
                    }

                    (ReturnFlag, SerialNo, ExceptionRow) = RunDayEndForUnitAdjustmentRequests(OrgId, SerialNo, SingleDoc, PostingDate, command2);
                    if (!ReturnFlag)
                    {
                        ErrorModels.Add(ExceptionRow);
                        throw new CustomException(ExceptionRow.ProcessMessage);
                    }

                    (ReturnFlag, SerialNo, ExceptionRow) = RunDayEndForHoldWithDeUnitizationRequests(OrgId, SerialNo, SingleDoc, PostingDate, command2);
                    if (!ReturnFlag)
                    {
                        ErrorModels.Add(ExceptionRow);
                        throw new CustomException(ExceptionRow.ProcessMessage);
                    }

                    (ReturnFlag, SerialNo, ExceptionRow) = RunDayEndForSurplusRequests(OrgId, SerialNo, SingleDoc, PostingDate, command2);
                    if (!ReturnFlag)
                    {
                        ErrorModels.Add(ExceptionRow);
                        throw new CustomException(ExceptionRow.ProcessMessage);
                    }

                    (ReturnFlag, SerialNo, ExceptionRow, MessagesFoundForFail,MessagesFoundForSuccess) = RunDayEndForAutoRenewalFromTopup(OrgId, SerialNo, SingleDoc, PostingDate, command2);
                    if (!ReturnFlag)
                    {
                        ErrorModels.Add(ExceptionRow);
                        throw new CustomException(ExceptionRow.ProcessMessage);
                    }

                    // Policy Processing...
                    (ReturnFlag, SerialNo, ExceptionRow) = RunDayEndForPolicies(OrgId, SerialNo, SingleDoc, PostingDate, command2);
                    if (!ReturnFlag)
                    {
                        ErrorModels.Add(ExceptionRow);
                        throw new CustomException(ExceptionRow.ProcessMessage);
                    }

                    LogHelper.WriteInfo("Day End Process " + PostingDate + " Completed...");
                };
                // The transaction body above only runs here, using the command that
                // ExecuteTransaction supplies.
                TransactionHandler.ExecuteTransaction(TransactionBody);
                // Letters go out after the transaction, for the day-before posting date and the
                // same single-document scope.
                DocMessagingService.SendStatusWiseLetters(PostingDate, SingleDoc);
                // Inserting error in separate transaction
                if (ErrorModels.Count > 0)
                {
                    // Error rows are written in their own transaction so they are recorded apart
                    // from the main day-end transaction.
                    TransactionHandler TransactionHandlerError = new TransactionHandler();
                    TransactionHandler.TransactionBody TransactionBodyError = command2 =>
                    {
                        foreach (DayEndProcessLogDataModel Model in ErrorModels)
                        {
                            InsertDayEndLog(Model, command2);
                        }
                    };
                    TransactionHandlerError.ExecuteTransaction(TransactionBodyError);
                }
                // Gain/loss runs only for a full run, not a single document. Its failures are
                // logged but not rethrown, so the method still returns its result.
                if (SingleDoc == null)
                {
                    //Gain Loss Process in separate transaction
                    try
                    {
                        OracleParameter[] parameters = new OracleParameter[]
                        {
                                    new OracleParameter("@P_ORG_ID",OrgId),
                        };
                        // The stored procedure takes only the organisation id; the posting date is
                        // not passed to it.
                        DB.ExecuteSP("GAINLOSSDAILYPROCESS", parameters);
                    }
                    catch (CustomException ex)
                    {
                        LogHelper.WriteError(ex);
                        // No command is passed here. The reference-key column gets the procedure
                        // name plus the current timestamp instead of a document key.
                        InsertDayEndLog(OrgId, "GAINLOSSDAILYPROCESS " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm"),
                                    "error", "In Gain/Loss Process, " + ex.Message, PostingDate, null);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(ex);
                        InsertDayEndLog(OrgId, "GAINLOSSDAILYPROCESS " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm"),
                                    "error", "In Gain/Loss Process, " + ex.Message, PostingDate,null);
                    }
                }
                // The returned after-post data always carries the success message once this point
                // is reached.
                return new PostingServiceILAS().GetAfterPostData(SingleDoc, "Day End Process Run Successfully");
            }
        }
        /// <summary>
        /// Records a document's pending top-up suspense amount as a new row in the top-up suspense
        /// table. A zero amount returns without writing anything.
        /// </summary>
        public void AutoAllocateTopUp(DocumentHeaderModelILAS model, OracleCommand command)
        {
            if (model.SuspenseAmountTopUp == 0)
                return;
            // The next serial is the document's highest SERIAL_NO plus one, with NVL turning an
            // empty set into 0. The first row gets 1, and existing rows 1 and 2 give 3.
            string GetSerialQry = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from IL_TOPUP_SUSPENSE_T " + DB.GetWhereFromParam(model.GetWhereParams)).ToString();
            int SerialNo = Convert.ToInt32(DB.ExecuteQuery(GetSerialQry, model.GetWhereParams, command).Rows[0][0].ToString());
            // The document's key parameters are copied into a new list so the insert columns can
            // be added after them.
            List<OracleParameter> list = model.GetWhereParams.ToList();
            list.Add(new OracleParameter("SERIAL_NO", SerialNo));
            list.Add(new OracleParameter("TOPUP_AMOUNT", model.SuspenseAmountTopUp));
            // Both the top-up date and the creation date take the database system date from the
            // same command.
            list.Add(new OracleParameter("TOPUP_DATE", GetSysdateObject(command)));
            list.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            list.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));

            DB.InsertRecord("IL_TOPUP_SUSPENSE_T", list.ToArray(), command);
        }
    }
}
