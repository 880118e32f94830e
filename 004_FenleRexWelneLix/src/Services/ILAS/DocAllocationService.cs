/*
 * Runs the day-end steps of a partial service class for one organisation. It caches the database
 * date, writes serial-numbered rows to the day-end and auto-renewal logs, and works through
 * pending top-up, surplus, unit/NIV adjustment and hold-with-de-unitization requests. Each Run
 * method queries posted but unprocessed rows, optionally narrowed to one document, and loads each
 * request. It then sets instance fields and calls a processing method for that request type, and
 * finally tags the request as processed. Every database call goes through the caller's
 * OracleCommand. A Run method stops at the first failing request and returns false with an error
 * log model instead of throwing; on success it returns the serial number, advanced once per
 * completed request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.AgencyManagement;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Reads the database date string once per instance and keeps only the text before the
        /// first space; later calls return the cached value and ignore the command passed in.
        /// </summary>
        public string GetSysdate(OracleCommand command)
        {
            if (_Sysdate == null)
                _Sysdate = FenleRex.DordaTia.Utils.DBSyntax.GetSysdate(command).Split(' ')[0];
            return _Sysdate;
        }

        /// <summary>
        /// Cached separately from GetSysdate, so the first call of each fills its own field;
        /// neither is refreshed for the life of the instance.
        /// </summary>
        public DateTime GetSysdateObject(OracleCommand command)
        {
            if (!_SysdateObject.HasValue)
                _SysdateObject = FenleRex.DordaTia.Utils.DBSyntax.GetSysdateObject(command);
            return _SysdateObject.Value;
        }
        /// <summary>
        /// Wraps the loose values into a log model for the overload below; PostingDate must be in
        /// dd/MM/yyyy form because that overload parses it with that pattern.
        /// </summary>
        public void InsertDayEndLog(int OrgId, string DocReferenceKey, string ProcessStatus, string ProcessMessage, string PostingDate, OracleCommand command)
        {
            DayEndProcessLogDataModel model = new DayEndProcessLogDataModel()
            {
                OrgId = OrgId,
                DocReferenceKey = DocReferenceKey,
                ProcessStatus = ProcessStatus,
                ProcessMessage = ProcessMessage,
                PostingDate = PostingDate
            };
            InsertDayEndLog(model, command);
        }
        public void InsertDayEndLog(DayEndProcessLogDataModel model, OracleCommand command)
        {
            // The next serial is computed over the whole table, not per organisation, and NVL
            // makes an empty table start at 1; for example, a current maximum of 41 gives 42.
            StringBuilder sbSql = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from IL_DAY_END_PROCESS_T ");
            int SerialNo = Convert.ToInt32(DB.ExecuteQuery(sbSql.ToString(), command).Rows[0][0].ToString());

            List<OracleParameter> oracleParams = new List<OracleParameter>();
            oracleParams.Add(new OracleParameter("ORG_ID", model.OrgId));
            oracleParams.Add(new OracleParameter("DOC_REFERENCE_KEY", model.DocReferenceKey));
            oracleParams.Add(new OracleParameter("SERIAL_NO", SerialNo));
            // PROCESS_DATE takes the application server clock with time of day, while
            // CREATION_DATE below uses the cached database date, so the two can differ.
            oracleParams.Add(new OracleParameter("PROCESS_DATE", DateTime.Now));
            // The posting date string is parsed with the same dd/MM/yyyy pattern that the Run
            // methods pass to to_date.
            oracleParams.Add(new OracleParameter("DAYEND_DATE", model.PostingDate.ToDateTime("dd/MM/yyyy").Value));
            oracleParams.Add(new OracleParameter("PROCESS_STATUS", model.ProcessStatus));
            oracleParams.Add(new OracleParameter("PROCESS_MESSAGE", model.ProcessMessage));

            oracleParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            oracleParams.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));

            DB.InsertRecord("IL_DAY_END_PROCESS_T", oracleParams.ToArray(), command);
        }

        /// <summary>
        /// Sends the auto-renewal-from-top-up success or failure notice at most once per document,
        /// posting date and event. The message id is the document's reference key, a hyphen and the
        /// posting date, so rerunning day end for the same date finds the earlier message and sends
        /// nothing.
        /// </summary>
        private void SendAutoRenewalFromTopUpBundle(DocumentHeaderModelILAS doc, string ProcessStatus, string PostingDate, OracleCommand command)
        {
            DocMessagingService docMessagingSvc = new DocMessagingService();
            docMessagingSvc.FromDocCache = true;
            var MessageId = doc.ReferenceKey + "-" + PostingDate;
            DocMessagingEventDataModel eventObj = DocMessagingService.POLICY_AUTO_RENEWAL_TOPUP_SUCCESS;
            // Only the exact, case-sensitive status "error" selects the failure event; every other
            // status is treated as success.
            if (ProcessStatus == "error")
                eventObj = DocMessagingService.POLICY_AUTO_RENEWAL_TOPUP_FAIL;

            if (!docMessagingSvc.IsMessageFound(MessageId, eventObj, command))
            {
                LogHelper.WriteInfo("Sending Auto Renewal From Top Up message ");
                if (ProcessStatus == "error")
                    DocMessagingService.SendAutoRenewalFromTopUpFailSMSAndEMail(doc, PostingDate, command);
                else
                    DocMessagingService.SendAutoRenewalFromTopUpSuccessSMSAndEMail(doc, PostingDate, command);
            }
        }


        /// <summary>
        /// Sends the renewal notice before writing the log row, so if sending throws, no row is
        /// inserted; model.doc must be set because the notice reads its reference key. This table
        /// keeps its own serial sequence, separate from IL_DAY_END_PROCESS_T.
        /// </summary>
        public void InsertDayEndLogRenewal(DayEndProcessLogDataModel model, string DueDate, string TopUpEffectiveDate, OracleCommand command)
        {
            SendAutoRenewalFromTopUpBundle(model.doc,model.ProcessStatus,model.PostingDate,command);

            StringBuilder sbSql = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from IL_AUTO_RENEWAL_LOG_T ");

            int SerialNo = Convert.ToInt32(DB.ExecuteQuery(sbSql.ToString(), command).Rows[0][0].ToString());

            List<OracleParameter> oracleParams = new List<OracleParameter>();
            oracleParams.Add(new OracleParameter("ORG_ID", model.OrgId));
            oracleParams.Add(new OracleParameter("DOC_REFERENCE_KEY", model.DocReferenceKey));
            oracleParams.Add(new OracleParameter("SERIAL_NO", SerialNo));
            oracleParams.Add(new OracleParameter("PROCESS_DATE", DateTime.Now));
            oracleParams.Add(new OracleParameter("DAYEND_DATE", model.PostingDate.ToDateTime("dd/MM/yyyy").Value));
            // DueDate and TopUpEffectiveDate are parsed with the same dd/MM/yyyy pattern as the
            // posting date.
            oracleParams.Add(new OracleParameter("DUE_DATE", DueDate.ToDateTime("dd/MM/yyyy").Value));
            oracleParams.Add(new OracleParameter("TOPUP_EFF_DATE", TopUpEffectiveDate.ToDateTime("dd/MM/yyyy").Value));
            oracleParams.Add(new OracleParameter("PROCESS_STATUS", model.ProcessStatus));
            oracleParams.Add(new OracleParameter("PROCESS_MESSAGE", model.ProcessMessage));

            oracleParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            oracleParams.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));

            DB.InsertRecord("IL_AUTO_RENEWAL_LOG_T", oracleParams.ToArray(), command);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal; for example,
        /// A'B becomes A''B. A null input returns null, which string concatenation turns into empty
        /// text.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Processes top-up requests in TOP_UP_ID order, validating each one and then tagging it
        /// processed. The serial number advances once per request. The first failure ends the run
        /// with an error model and serial 0.
        /// </summary>
        private (bool success, int serialNo, DayEndProcessLogDataModel dayEndModel) RunDayEndForTopUpRequests(int OrgId, int SerialNo, DocumentHeaderModelILAS SingleDoc, string PostingDate, OracleCommand command)
        {
            StringBuilder sbSql = new StringBuilder("");
            sbSql.Append(" select ORG_ID, BRANCH_ID, TOP_UP_ID from IL_TOPUP_REQUEST_T ");
            sbSql.Append(" where ORG_ID='").Append(OrgId).Append("'  ");
            // NVL makes a never-set PROCESS_TAG count as unprocessed, while a null POSTING_TAG
            // counts as not posted and excludes the row.
            sbSql.Append(" and ").Append(FenleRex.DordaTia.Utils.DBSyntax.NVL).Append("(PROCESS_TAG,'N') = 'N'  ");
            sbSql.Append(" and ").Append(FenleRex.DordaTia.Utils.DBSyntax.NVL).Append("(POSTING_TAG,'N') = 'Y'  ");
            // The <= with trunc also picks up requests posted on earlier days that no run has
            // processed yet, and ignores the time of day.
            sbSql.Append(" and trunc(POST_DATE) <= to_date('" + EscapeSqlValue(PostingDate) + "','" + DateFormats.DD_MM_YYYY + "')  ");

            if (SingleDoc != null)
                sbSql.Append(" and TOPUP_DOC_NO_KEY='").Append(EscapeSqlValue(SingleDoc.ReferenceKey)).Append("' ");

            sbSql.Append(" ORDER BY TOP_UP_ID ");

            DataTable dtDocObj = DB.ExecuteQuery(sbSql.ToString(), command);

            LogHelper.WriteInfo(string.Format("Day End Process {0} Checking Top Up Requests... {1} Record(s) found.", PostingDate, dtDocObj.Rows.Count));

            DataRow row;
            DocumentHeaderModelILAS doc;
            ILTopUpRequestModel topUpDataModel;

            for (int i = 0; i < dtDocObj.Rows.Count; i++)
            {
                row = dtDocObj.Rows[i];
                doc = null;
                // Only the row keys are filled here; GetDocObj below replaces the model with the
                // fully loaded request.
                topUpDataModel = new ILTopUpRequestModel() { ORG_ID = OrgId.ToString() ?? "", BRANCH_ID = row["BRANCH_ID"].ToString(), TOP_UP_ID = row["TOP_UP_ID"].ToString() };

                try
                {
                    // doc stays null if GetDocObj throws, so the error log below then carries
                    // OrgId 0 and no reference key, while TOP_UP_ID still comes from the row.
                    topUpDataModel = TopUpRequestService.GetDocObj(topUpDataModel, command);
                    doc = topUpDataModel.doc;

                    // The status check runs before UpdateProcessTag, so a request that fails it is
                    // never tagged and is selected again on the next run.
                    TopUpRequestService.CheckValidStatusAfterTopUpAllocation(topUpDataModel, PostingDate, command);

                    // Update Posting / Process Status
                    TopUpRequestService.UpdateProcessTag(topUpDataModel, PostingDate, command);
                }
                catch (CustomException zealEx)
                {
                    LogHelper.WriteError(zealEx);

                    DayEndProcessLogDataModel dayEndModel = new DayEndProcessLogDataModel()
                    {
                        OrgId = doc == null ? 0 : doc.OrgId,
                        DocReferenceKey = doc == null ? null : doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "Ref no. " + (doc == null ? null : doc.RefNo) + " - Top Up Request no. " + topUpDataModel.TOP_UP_ID + ", " + zealEx.Message,
                        PostingDate = PostingDate

                    };

                    // Requests after the failing one are not attempted. Requests already tagged
                    // earlier in this loop were written through the same command, so whether they
                    // stay depends on the caller's transaction.
                    return (false, 0, dayEndModel);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);

                    DayEndProcessLogDataModel dayEndModel = new DayEndProcessLogDataModel()
                    {
                        OrgId = doc == null ? 0 : doc.OrgId,
                        DocReferenceKey = doc == null ? null : doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "Ref no. " + (doc == null ? null : doc.RefNo) + " - Top Up Request no. " + topUpDataModel.TOP_UP_ID + ", " + ex.Message,
                        PostingDate = PostingDate
                    };

                    return (false, 0, dayEndModel);
                }

                // Reached only when the request completed without an exception.
                SerialNo++;
            }

            return (true, SerialNo, null);

        }

        /// <summary>
        /// Processes posted, unprocessed surplus headers in PROCESS_ID order and stops at the first
        /// failure. Each policy is processed at most once per header, even when it appears on
        /// several lines of that header.
        /// </summary>
        public (bool success, int serialNo, DayEndProcessLogDataModel dayEndModel) RunDayEndForSurplusRequests(int OrgId, int SerialNo, DocumentHeaderModelILAS SingleDoc, string PostingDate, OracleCommand command)
        {
            // Holds the reference keys already handled within one header; it is cleared for each
            // header, so the same policy can be processed again under a later header.
            List<string> docIds = new List<string>();

            StringBuilder sbSql = new StringBuilder("");
            sbSql.Append(" select ORG_ID, PROCESS_ID from IL_DOC_SURPLUS_PROCESS_HD_T ");
            sbSql.Append(" where ORG_ID='").Append(OrgId).Append("'  ");
            sbSql.Append(" and ").Append(FenleRex.DordaTia.Utils.DBSyntax.NVL).Append("(PROCESS_TAG,'N') = 'N'  ");
            sbSql.Append(" and ").Append(FenleRex.DordaTia.Utils.DBSyntax.NVL).Append("(POST_FLAG,'N') = 'Y'  ");
            // As with top-ups, <= also catches earlier posted headers that are still unprocessed.
            sbSql.Append(" and trunc(POSTED_DATE) <= to_date('" + EscapeSqlValue(PostingDate) + "','" + DateFormats.DD_MM_YYYY + "')  ");

            sbSql.Append(" ORDER BY PROCESS_ID ");

            DataTable dtDocObj = DB.ExecuteQuery(sbSql.ToString(), command);

            LogHelper.WriteInfo(string.Format("Day End Process {0} Checking Surplus Requests... {1} Record(s) found.", PostingDate, dtDocObj.Rows.Count));

            SurplusProcessDataModel model;
            SurplusProcessDetailDataModel[] details;

            foreach (DataRow surplusRow in dtDocObj.Rows)
            {
                docIds.Clear();
                model = new SurplusProcessDataModel() { ORG_ID = OrgId.ToString() ?? "", PROCESS_ID = surplusRow["PROCESS_ID"].ToString() };
                try
                {
                    model = SurplusProcessService.GetDocObj(model, command);
                    // The loaded header is stored on the instance before any of its lines are
                    // processed below.
                    SurplusProcessObj = model;
                    details = model.Details;

                    // Skipping a header here also bypasses UpdateProcessTag and the serial
                    // increment, so it neither counts nor changes.
                    if (SingleDoc != null && !details.Any(d => d.doc.ReferenceKey == SingleDoc.ReferenceKey))
                        continue;

                    for (int i = 0; i < details.Length; i++)
                    {
                        SurplusProcessDetailDataModel detail = details[i];
                        // The single-document filter is applied per detail line, not in the SQL.
                        // Headers with no line for that document are skipped above and left
                        // unprocessed.
                        if(SingleDoc!=null && SingleDoc.ReferenceKey != detail.doc.ReferenceKey)
                        {
                            continue;
                        }

                        // Holds reference keys within the current header, so a policy already
                        // handled on an earlier line of this header is skipped here.
                        if (docIds.Contains(detail.doc.ReferenceKey))
                        {
                            continue;
                        }
                        docIds.Add(detail.doc.ReferenceKey);
                        // The full policy document is reloaded by key, type and record type, and
                        // its funds are checked next.
                        detail.doc = DocHeaderUtilityILAS.GetDocObj(detail.doc.ReferenceKey, detail.doc.RecordType, detail.doc.DocType, command);

                        // A policy with no funds is skipped. Its key is already recorded, so later
                        // lines of this header will not retry it.
                        if(detail.doc.Funds.Count == 0)
                        {
                            continue;
                        }

                        // Sums every line of this header that has the same reference key, so one
                        // call receives the combined amount; for example, lines of 100 and 50 for
                        // one policy pass 150 once.
                        double totalGroupSurplus = model.Details.Where(d => d.doc.ReferenceKey == detail.doc.ReferenceKey).Select(d => d.SURPLUS_AMOUNT).Sum();

                        ProcessForSurplusProcess(detail.doc, totalGroupSurplus, command, PostingDate);
                    }

                    // Update Posting / Process Status
                    SurplusProcessService.UpdateProcessTag(model, PostingDate, command);

                }
                catch (CustomException zealEx)
                {
                    LogHelper.WriteError(zealEx);

                    // Surplus failures are logged without a document reference key; only the
                    // header PROCESS_ID appears in the message.
                    DayEndProcessLogDataModel dayEndModel = new DayEndProcessLogDataModel()
                    {
                        OrgId = model == null ? 0 : model.ORG_ID.ToInt32(),
                        ProcessStatus = "error",
                        ProcessMessage = "Surplus Request no. " + model.PROCESS_ID + ", " + zealEx.Message,
                        PostingDate = PostingDate

                    };

                    return (false, 0, dayEndModel);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);

                    DayEndProcessLogDataModel dayEndModel = new DayEndProcessLogDataModel()
                    {
                        OrgId = model == null ? 0 : model.ORG_ID.ToInt32(),
                        ProcessStatus = "error",
                        ProcessMessage = "Surplus Request no. " + model.PROCESS_ID + ", " + ex.Message,
                        PostingDate = PostingDate
                    };

                    return (false, 0, dayEndModel);
                }

                SerialNo++;
            }

            return (true, SerialNo, null);

        }

        /// <summary>
        /// Processes unit/NIV adjustment headers in PROCESS_ID order, running the alteration
        /// unit-adjustment processing against the issued policy for each one. The run stops at the
        /// first failure.
        /// </summary>
        private (bool success, int serialNo, DayEndProcessLogDataModel dayEndModel) RunDayEndForUnitAdjustmentRequests(int OrgId, int SerialNo, DocumentHeaderModelILAS SingleDoc, string PostingDate, OracleCommand command)
        {
            StringBuilder sbSql = new StringBuilder("");
            sbSql.Append(" select ORG_ID, BRANCH_ID, PROCESS_ID from IL_NIV_ADJUSTMENT_HD_T ");
            sbSql.Append(" where ORG_ID='").Append(OrgId).Append("'  ");
            sbSql.Append(" and ").Append(FenleRex.DordaTia.Utils.DBSyntax.NVL).Append("(PROCESS_TAG,'N') = 'N'  ");
            sbSql.Append(" and ").Append(FenleRex.DordaTia.Utils.DBSyntax.NVL).Append("(POST_FLAG,'N') = 'Y'  ");
            // Unlike top-ups and surplus, this uses =, so only headers posted on exactly the
            // posting date are selected; older untagged ones are not picked up by later runs.
            sbSql.Append(" and trunc(POSTED_DATE) = to_date('" + EscapeSqlValue(PostingDate) + "','" + DateFormats.DD_MM_YYYY + "')  ");
            if (SingleDoc != null)
                sbSql.Append(" and PMD_REF_NO_KEY='").Append(EscapeSqlValue(SingleDoc.ReferenceKey)).Append("' ");

            sbSql.Append(" ORDER BY PROCESS_ID ");

            DataTable dtDocObj = DB.ExecuteQuery(sbSql.ToString(), command);

            LogHelper.WriteInfo(string.Format("Day End Process {0} Checking Unit Adjustment Requests... {1} Record(s) found.", PostingDate, dtDocObj.Rows.Count));

            DataRow row;
            DocumentHeaderModelILAS doc;
            UnitNAVAdjustmentEntryILModel model;

            for (int i = 0; i < dtDocObj.Rows.Count; i++)
            {
                row = dtDocObj.Rows[i];
                doc = null;
                // BRANCH_ID and PROCESS_ID are read from the row as text and converted to integers
                // for the model's keys.
                model = new UnitNAVAdjustmentEntryILModel() { ORG_ID = OrgId, BRANCH_ID = row["BRANCH_ID"].ToString().ToInt32(), PROCESS_ID = row["PROCESS_ID"].ToString().ToInt32() };

                try
                {
                    model = UnitNAVAdjustmentEntryILService.GetDocObj(model, command);
                    doc = model.doc;
                    // The policy is loaded by the adjustment's reference key with record type "O",
                    // then narrowed by GetDocOnIssueCountOne using the posting date before
                    // processing.
                    var appDoc = DocHeaderUtilityILAS.GetDocObj(model.doc.ReferenceKey, "O", ProjectGlobalValues.DOC_TYPE_POLICY, command);
                    appDoc = appDoc.GetDocOnIssueCountOne(command, PostingDate);
                    // The flag and the current request are set on the instance before
                    // ProcessForAlterationUnitAdjustment is called.
                    IsAlterationTypeUnitAdjustment = true;
                    UnitAdjustmentRequestObj = model;
                    ProcessForAlterationUnitAdjustment(appDoc, command, PostingDate);
                    
                    // Update Posting / Process Status
                    UnitNAVAdjustmentEntryILService.UpdateProcessTag(model, PostingDate, command);

                }
                catch (CustomException zealEx)
                {
                    LogHelper.WriteError(zealEx);

                    DayEndProcessLogDataModel dayEndModel = new DayEndProcessLogDataModel()
                    {
                        OrgId = doc == null ? 0 : doc.OrgId,
                        DocReferenceKey = doc == null ? null : doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "Ref no. " + (doc == null ? null : doc.RefNo) + " - Unit/NIV Adjustment Request no. " + model.PROCESS_ID.ToString() + ", " + zealEx.Message,
                        PostingDate = PostingDate
                    };

                    return (false, 0, dayEndModel);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);

                    DayEndProcessLogDataModel dayEndModel = new DayEndProcessLogDataModel()
                    {
                        OrgId = doc == null ? 0 : doc.OrgId,
                        DocReferenceKey = doc == null ? null : doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "Ref no. " + (doc == null ? null : doc.RefNo) + " - Unit/NIV Adjustment Request no. " + model.PROCESS_ID.ToString() + ", " + ex.Message,
                        PostingDate = PostingDate
                    };

                    // Returning here skips the reset after the loop, so
                    // IsAlterationTypeUnitAdjustment stays true after a failed run.
                    return (false, 0, dayEndModel);
                }

                SerialNo++;
            }

            // Cleared only when every selected header completed; this also runs when no rows were
            // found.
            IsAlterationTypeUnitAdjustment = false;
            return (true, SerialNo, null);

        }
        /// <summary>
        /// Handles hold/release requests posted on exactly the posting date. Only those marked as
        /// hold with de-unitization are de-processed and put into hold status; every selected
        /// request is then tagged processed. The run stops at the first failure.
        /// </summary>
        private (bool success, int serialNo, DayEndProcessLogDataModel dayEndModel) RunDayEndForHoldWithDeUnitizationRequests(int OrgId, int SerialNo, DocumentHeaderModelILAS SingleDoc, string PostingDate, OracleCommand command)
        {
            StringBuilder sbSql = new StringBuilder("");
            sbSql.Append(" select ORG_ID, PROCESS_ID from IL_POLICY_HOLD_T ");
            sbSql.Append(" where ORG_ID='").Append(OrgId).Append("'  ");
            sbSql.Append(" and ").Append(FenleRex.DordaTia.Utils.DBSyntax.NVL).Append("(PROCESS_TAG,'N') = 'N'  ");
            sbSql.Append(" and ").Append(FenleRex.DordaTia.Utils.DBSyntax.NVL).Append("(POST_FLAG,'N') = 'Y'  ");
            // Like unit adjustments, this matches the posting date exactly rather than including
            // earlier days.
            sbSql.Append(" and trunc(POSTED_DATE) = to_date('" + EscapeSqlValue(PostingDate) + "','" + DateFormats.DD_MM_YYYY + "')  ");
            if (SingleDoc != null)
                sbSql.Append(" and DOCUMENT_REF_KEY='").Append(EscapeSqlValue(SingleDoc.ReferenceKey)).Append("' ");

            sbSql.Append(" ORDER BY PROCESS_ID ");

            DataTable dtDocObj = DB.ExecuteQuery(sbSql.ToString(), command);

            LogHelper.WriteInfo(string.Format("Day End Process {0} Checking Hold With De-Unitization Requests... {1} Record(s) found.", PostingDate, dtDocObj.Rows.Count));

            DataRow row;
            DocumentHeaderModelILAS doc;
            PolicyHoldReleaseDataModel model;

            for (int i = 0; i < dtDocObj.Rows.Count; i++)
            {
                row = dtDocObj.Rows[i];
                doc = null;
                model = new PolicyHoldReleaseDataModel() { ORG_ID = OrgId, PROCESS_ID = row["PROCESS_ID"].ToString().ToInt32() };

                try
                {
                    model = PolicyHoldReleaseService.GetDocObj(model, command);
                    doc = model.doc;

                    var appDoc = DocHeaderUtilityILAS.GetDocObj(model.doc.ReferenceKey, "O", ProjectGlobalValues.DOC_TYPE_POLICY, command);
                    appDoc = appDoc.GetDocOnIssueCountOne(command, PostingDate);
                    PolicyHoldWithDeUnitizationRequestObj = model;
                    // Requests of any other process type skip de-processing and the status change,
                    // but are still tagged processed below.
                    if(model.IsProcessTypeHoldWithDeUnitization)
                    {
                        // The freeze date is looked up from the application server's current date,
                        // not from PostingDate, so it follows the day the job actually runs.
                        var freezeDateForDeprocess = DocHeaderUtilityILAS.GetFreezedPeriodDate(doc.OrgId, doc.BranchId, doc.ApplicationId.ToInt32(), DateTime.Now.ToString("dd/MM/yyyy"), command);
                        
                        ProcessForHoldWithDeunitizationDeProcess(appDoc, freezeDateForDeprocess, 0, command);

                        // The status change comes after de-processing and is dated with the same
                        // freeze date that was used for it.
                        DocHeaderUtilityILAS.ChangeDocStatus(model.doc, "Status Changed from Hold/Release Process", ProjectGlobalValues.DOC_STATUS_PMD_HOLD, freezeDateForDeprocess, command);
                    }

                    // Update Posting / Process Status
                    PolicyHoldReleaseService.UpdateProcessTag(model, PostingDate, command);

                }
                catch (CustomException zealEx)
                {
                    LogHelper.WriteError(zealEx);

                    DayEndProcessLogDataModel dayEndModel = new DayEndProcessLogDataModel()
                    {
                        OrgId = doc == null ? 0 : doc.OrgId,
                        DocReferenceKey = doc == null ? null : doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "Ref no. " + (doc == null ? null : doc.RefNo) + " - Hold/Release Request no. " + model.PROCESS_ID.ToString() + ", " + zealEx.Message,
                        PostingDate = PostingDate
                    };

                    return (false, 0, dayEndModel);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);

                    DayEndProcessLogDataModel dayEndModel = new DayEndProcessLogDataModel()
                    {
                        OrgId = doc == null ? 0 : doc.OrgId,
                        DocReferenceKey = doc == null ? null : doc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "Ref no. " + (doc == null ? null : doc.RefNo) + " - Hold/Release Request no. " + model.PROCESS_ID.ToString() + ", " + ex.Message,
                        PostingDate = PostingDate
                    };

                    // A failure before GetDocObj returns leaves doc null, so the log row then has
                    // OrgId 0 and no reference key, while PROCESS_ID still comes from the query
                    // row.
                    return (false, 0, dayEndModel);
                }

                SerialNo++;
            }
            
            // Unlike the unit adjustment run, no instance flag needs resetting here;
            // PolicyHoldWithDeUnitizationRequestObj keeps the last request that was loaded.
            return (true, SerialNo, null);

        }
    }
}
