/*
 * Runs the day-end steps for settlements and for alterations on a policy, as part of the
 * allocation service. Each method builds an Oracle query for records posted on or before the
 * posting date and not yet day-end processed, optionally narrowed to one document. It then walks
 * the rows in a fixed order and runs allocation on the existing document before the type-specific
 * processing. After each row it writes a success log entry. On the first failure it stops and
 * returns false with an error log model, so later rows wait for another run. The alteration method
 * sets instance flags and fields that other members of this service read during processing, all
 * through the same OracleCommand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;
using System.Text;
using FenleRex.WelneLix.Models.GLAS;
using System.Linq;
using System.Web;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil; a null value returns null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Returns (success, serial number, error log). SerialNo goes up by one for each settlement
        /// processed and is returned on success; on failure the tuple carries false, 0 and a log
        /// model describing the failing settlement.
        /// </summary>
        private (bool, int, DayEndProcessLogDataModel) RunDayEndForSettlements(int OrgId, int SerialNo, DocumentHeaderModelILAS SingleDoc, string PostingDate, OracleCommand command)
        {
            SettlementEntryILService settlementEntryILService = new SettlementEntryILService();

            StringBuilder sb = new StringBuilder("");
            // SETT_DATE is formatted to text in the DD_MM_YYYY pattern, so the row value is read
            // later as an already formatted string rather than a date.
            sb.Append("select ORG_ID, BRANCH_ID, SETT_NO,SETTLEMENT_CATEGORY_CODE, REGULAR_AMOUNT,TOPUP_AMOUNT, SETT_AMOUNT, PMD_REF_NO, SETT_TYPE , to_char(SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE,PMD_REF_NO_KEY from IL_DOC_SETTLEMENT_HD_T ");
            // Picks only this organisation's settlements that are posted (POST_FLAG Y) and not yet
            // processed (PROCESS_TAG null or N), limited to the surrender settlement types listed
            // below.
            sb.Append("where\tORG_ID='" + OrgId + "' and " + DBSyntax.NVL + "(PROCESS_TAG,'N') = 'N' and " + DBSyntax.NVL + "(POST_FLAG,'N') = 'Y' and SETT_TYPE in (");
            sb.Append(ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PARTIAL_SURRENDER);
            sb.Append("," + ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_FULL_SURRENDER);
            sb.Append("," + ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PARTIAL_SURRENDER);
            sb.Append("," + ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_FULL_SURRENDER);
            sb.Append("," + ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_SURRENDER_TO_PMD_SUSPENSE);
            // Rows also need a base document key and a settlement date. The posted date is
            // truncated to the day before the comparison, so a settlement posted at any time on
            // the posting date is included. Cancelled settlements are excluded.
            sb.Append(") AND PMD_REF_NO_KEY IS not NULL AND SETT_DATE IS NOT null and trunc(POSTED_DATE) <= to_date('" + EscapeSqlLiteral(PostingDate) + "','" + DateFormats.DD_MM_YYYY + "') and nvl(CANCEL_FLAG,'N')='N' ");
            // With a single document given, only settlements against that policy reference key are
            // taken.
            if (SingleDoc != null) sb.Append(" and PMD_REF_NO_KEY='").Append(EscapeSqlLiteral(SingleDoc.ReferenceKey)).Append("' ");
            // Settlements are processed in settlement-number order, so older settlements for the
            // same policy run first.
            sb.Append(" ORDER BY SETT_NO ");

            System.Data.DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            LogHelper.WriteInfo($"Day End Process {PostingDate} Checking Settlements... {dt.Rows.Count} Record(s) found.");

            foreach (System.Data.DataRow Row in dt.Rows)
            {
                // Declared outside the try so both catch blocks can report it; if the failure
                // happens before the policy is loaded it is still null and the log gets OrgId 0
                // and a null key.
                DocumentHeaderModelILAS baseDoc = null;
                SettlementEntryILDataModel settlementData = new SettlementEntryILDataModel();
                try
                {
                    // Mandatory columns go through ToString before conversion, so an empty value
                    // throws and is reported through the general catch block.
                    int SettType = Convert.ToInt32(Row["SETT_TYPE"].ToString());
                    double SettAmount = Convert.ToDouble(Row["SETT_AMOUNT"].ToString());
                    string SettDate = Row["SETT_DATE"].ToString();
                    string SettNo = Row["SETT_NO"].ToString();

                    settlementData.SETT_DATE = SettDate;
                    settlementData.SETT_AMOUNT = SettAmount;
                    settlementData.SETT_TYPE = SettType;
                    settlementData.SETT_NO = Convert.ToInt32(SettNo);

                    // The optional columns are set only when the database value is present;
                    // otherwise the model keeps its defaults.
                    if (Row["SETTLEMENT_CATEGORY_CODE"] != System.DBNull.Value)
                        settlementData.SETT_CATEGORY = Convert.ToInt32(Row["SETTLEMENT_CATEGORY_CODE"].ToString());

                    if (Row["REGULAR_AMOUNT"] != System.DBNull.Value)
                        settlementData.REGULAR_AMOUNT = Convert.ToDouble(Row["REGULAR_AMOUNT"].ToString());

                    if (Row["TOPUP_AMOUNT"] != System.DBNull.Value)
                        settlementData.TOPUP_AMOUNT = Convert.ToDouble(Row["TOPUP_AMOUNT"].ToString());

                    string BaseDocNoKey = Row["PMD_REF_NO_KEY"].ToString();

                    // Loads the policy header for the settlement's base key; organisation and
                    // branch on the settlement model are taken from this document rather than from
                    // the settlement row.
                    baseDoc = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(BaseDocNoKey, "O", ProjectGlobalValues.DOC_TYPE_POLICY, null);
                    settlementData.doc = baseDoc;
                    settlementData.ORG_ID = baseDoc.OrgId;
                    settlementData.BRANCH_ID = baseDoc.BranchId;

                    // The returned object replaces the local model, so the checks below use
                    // whatever GetDocObj filled in.
                    settlementData = SettlementEntryILService.GetDocObj(settlementData, command);

                    // For regular partial surrenders the residual value is validated before any
                    // data is written; an exception here lands in the catch blocks and ends the
                    // run.
                    if (settlementData.IsPartialSurrenderRegular)
                        settlementEntryILService.ValidateResidualValue(settlementData);

                    if (settlementData.IsPartialSurrenderRegular)
                    {
                        // The face value change is recorded against the document with issue count
                        // one for the posting date. The remark ties the history row to this
                        // settlement number.
                        DocumentHeaderModelILAS DocOnIssueCountOne = baseDoc.GetDocOnIssueCountOne(command, PostingDate);

                        FaceValueDataModel FaceValModel = DocHeaderUtilityILAS.GetFaceValueFromSurrender(baseDoc
                            , settlementData.SETT_AMOUNT, command);

                        FaceValModel.Remarks = "Changed from Settlement no. " + settlementData.SETT_NO;

                        DocHeaderUtilityILAS.InsertFaceValueHistory(DocOnIssueCountOne, FaceValModel, command);
                    }

                    // Allocation on the existing policy runs before the settlement is processed,
                    // so the settlement works on up-to-date allocations.
                    RunAllocationOnExisting(baseDoc, PostingDate, true, command);

                    // The service passes itself in so the settlement logic can call back into this
                    // allocation service on the same command.
                    settlementEntryILService.ProcessSettlement(settlementData, this, PostingDate, command);

                    // For surrenders moved to PMD suspense, the top-up bundle renewal is told the
                    // outcome. This happens on success and again below on a CustomException.
                    if (settlementData.IsPartialSurrenderAdhocToPMDSuspense)
                        SendAutoRenewalFromTopUpBundle(baseDoc, "success", PostingDate, command);

                    // A success entry is logged per settlement only after every step above has
                    // completed.
                    InsertDayEndLog(baseDoc.OrgId, baseDoc.ReferenceKey, "success", "Process for Ref no. " + baseDoc.RefNo + " - Settlement no. " + settlementData.SETT_NO, PostingDate, command);

                }
                catch (CustomException ex)
                {
                    // Only the CustomException path sends the error outcome to the top-up bundle
                    // renewal; the general Exception path below does not.
                    if (settlementData.IsPartialSurrenderAdhocToPMDSuspense)
                        SendAutoRenewalFromTopUpBundle(baseDoc, "error", PostingDate, command);

                    LogHelper.WriteError(ex);
                    DayEndProcessLogDataModel dayEndProcessLogData = new DayEndProcessLogDataModel()
                    {
                        OrgId = baseDoc == null ? 0 : baseDoc.OrgId,
                        DocReferenceKey = baseDoc == null ? null : baseDoc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "Ref no. " + (baseDoc == null ? null : baseDoc.RefNo) + " - Settlement no. " + settlementData.SETT_NO + ", " + ex.Message,
                        PostingDate = PostingDate
                    };

                    // Returning here ends the whole loop, so the remaining settlements stay
                    // unprocessed until another run picks them up.
                    return (false, 0, dayEndProcessLogData);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    DayEndProcessLogDataModel dayEndProcessLogData = new DayEndProcessLogDataModel()
                    {
                        OrgId = baseDoc == null ? 0 : baseDoc.OrgId,
                        DocReferenceKey = baseDoc == null ? null : baseDoc.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "Ref no. " + (baseDoc == null ? null : baseDoc.RefNo) + " - Settlement no. " + settlementData.SETT_NO + ", " + ex.Message,
                        PostingDate = PostingDate
                    };

                    return (false, 0, dayEndProcessLogData);
                }
                // The serial number goes up only after a settlement completes without an
                // exception.
                SerialNo++;
            }
            return (true, SerialNo, null);
        }

        /// <summary>
        /// Same contract as the settlement method: (success, serial number, error log). It also
        /// clears the alteration flags and fields once every row has been handled.
        /// </summary>
        private (bool, int, DayEndProcessLogDataModel) RundDayEndForAlterations(int OrgId, int SerialNo, DocumentHeaderModelILAS SingleDoc, string PostingDate, OracleCommand command)
        {
            // Holds the reference keys already handled. The join with the fund table can return
            // one header more than once, and each header must be processed once per run.
            List<string> list = new List<string>();

            StringBuilder sb = new StringBuilder("");
            // Selects the whole header plus the client description, the alteration and
            // cancellation dates as DD_MM_YYYY text, and the alteration type description.
            sb.Append("SELECT a.*, f.CLIENT_DESC ");
            sb.Append(" ,to_char(ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE_FORMATTED ");
            sb.Append(" ,to_char(CANCELLATION_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCELLATION_DATE_FORMATTED ");
            sb.Append(" ,DESCRIPTION ALTERATION_DESCRIPTION");
            sb.Append(" from IL_DOC_HEADER_T a ");
            sb.Append("\tleft join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE)  ");
            sb.Append("\tleft join GLAS_ALTERATION_TYPE_SETUP_T alt on (a.ORG_ID = alt.ORG_ID and a.APPLICATION_ID = alt.APPLICATION_ID and a.ALTERATION_TYPE = alt.ALTERATION_TYPE)  ");
            // The fund table is joined through the relation condition from GetRelationWhere, so
            // only headers with fund rows come back.
            sb.Append(" , TK_ILL_DOC_FUNDS b where ");
            sb.Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b"));
            // Only policy documents with a fund change, cancellation, reinstatement or PMD release
            // alteration are taken, and only while their fund rows are still unallocated.
            sb.Append(" and a.DOCUMENT_TYPE='P' and a.ALTERATION_TYPE in ('" +
                ProjectGlobalValues.ALTERATION_TYPE_FUND_CHANGE + "','" + ProjectGlobalValues.ALTERATION_TYPE_CANCELLATION +
                "','" + ProjectGlobalValues.ALTERATION_TYPE_REINSTATEMENT + "','" + ProjectGlobalValues.ALTERATION_TYPE_PMD_RELEASE + "') and " + DBSyntax.NVL + "(b.ALLOCATION_TAG,'N')='N' ");
            sb.Append(" and " + DBSyntax.NVL + "(a.POSTING_TAG,'N')='Y' ");
            sb.Append(" and a.DOC_REFERENCE_KEY IS NOT NULL ");
            // Headers must be posted, keyed, not revised and not yet day-end processed, and posted
            // on or before the posting date.
            sb.Append(" AND a.REVISED_TAG IS NULL  ");
            sb.Append(" and " + DBSyntax.NVL + "(a.DAY_END_PROCESS_TAG,'N')='N'  ");
            sb.Append(" and trunc(POST_DATE) <= to_date('" + EscapeSqlLiteral(PostingDate) + "','" + DateFormats.DD_MM_YYYY + "') ");
            // The document's own where clause is reused by turning its "where" into " and " so it
            // can be appended to this query.
            if (SingleDoc != null) sb.Append(SingleDoc.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("a").Replace("where", " and "));
            // Orders by year and then by the numeric document number, so document 10 comes after
            // document 9 rather than after 1.
            sb.Append("  order by a.DOCUMENT_YEAR,to_number(a.DOCUMENT_NO) ");
            System.Data.DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            LogHelper.WriteInfo($"Day End Process {PostingDate} Checking Alterations... {dt.Rows.Count} Record(s) found.");

            foreach (System.Data.DataRow Row in dt.Rows)
            {
                DocumentHeaderModelILAS model = new DocumentHeaderModelILAS();

                model = DocHeaderUtilityILAS.FillHeader(Row, model, command);

                string BaseDocNoKey = model.ReferenceKey;

                // Duplicate rows for an already handled header are skipped before the try, so they
                // neither log nor increase the serial number.
                if (list.Contains(BaseDocNoKey))
                    continue;

                // Headers whose data is flagged as corrupted are skipped without any log entry or
                // serial increment.
                if (model.IsDataCurrupted)
                    continue;

                try
                {
                    list.Add(BaseDocNoKey);
                    string ReasonForDayEndProcessLog = "";

                    PostingDataModel PostingModel = new PostingDataModel();
                    PostingModel.ORG_ID = model.OrgId;
                    PostingModel.BRANCH_ID = model.BranchId;
                    PostingModel.APPLICATION_ID = model.AppId;

                    // The flags are reset for each row so a type set for the previous alteration
                    // does not carry over.
                    IsAlterationTypeFundChange = false;
                    IsAlterationTypeCancellation = false;
                    AlterationType = Row["ALTERATION_DESCRIPTION"].ToString();

                    // Loads the base policy and takes its issue-count-one document for the posting
                    // date; every branch below changes this document, not the alteration header.
                    DocumentHeaderModelILAS LatestDocOnIssueCountOne = DocHeaderUtilityILAS.GetDocObj(model.BaseDocNoKey, "O", ProjectGlobalValues.DOC_TYPE_POLICY, command).GetDocOnIssueCountOne(command, PostingDate);
                    
                    // The flag is set only after allocation has run, so RunAllocationOnExisting
                    // for this alteration sees it still false.
                    if (model.IsAlterationTypeFundChange)
                    {
                        RunAllocationOnExisting(model, PostingDate, true, command);
                        ReasonForDayEndProcessLog = "Process for Fund Change Alteration no. " + model.RefNo;

                        double OfferSpread = RoundingExtensions.Round((1 - GetOfferSpread(model, command)), 2);

                        IsAlterationTypeFundChange = true;

                        // Switch charges are processed before the fund change itself, and only
                        // when the alteration carries the charges tag Y.
                        if (model.FundSwitchChargesTag == "Y")
                            ProcessForFundSwitchCharges(LatestDocOnIssueCountOne, model, command);

                        ProcessForFundChangeAlteration(LatestDocOnIssueCountOne, model, 0, command);


                        // Marks this alteration's fund rows as allocated, so the fund condition in
                        // the query stops returning them.
                        StringBuilder TK_ILL_DOC_FUNDS_UpdateSB = new StringBuilder("update TK_ILL_DOC_FUNDS set ALLOCATION_TAG='Y' ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                        DB.ExecuteDML(TK_ILL_DOC_FUNDS_UpdateSB.ToString(), model.GetWhereParams, command);
                    }
                    else if (model.IsAlterationTypeCancellation)
                    {
                        IsAlterationTypeCancellation = true;
                        // AlterationEffectiveDate is a service field set before the processing
                        // below, so those calls can read the alteration date.
                        AlterationEffectiveDate = Row["ALTERATION_DATE_FORMATTED"].ToString();
                        RunAllocationOnExisting(model, PostingDate, true, command);
                        ReasonForDayEndProcessLog = "Gain/Loss Process for Cancellation Alteration no. " + model.RefNo;
                        ProcessForCancellationGainAndLoss(LatestDocOnIssueCountOne, PostingDate, command);
                    }
                    else
                    {
                        if (model.IsAlterationTypeReinstatement)
                        {
                            IsAlterationTypeReInstatement = true;
                            AlterationEffectiveDate = Row["ALTERATION_DATE_FORMATTED"].ToString();
                            RunAllocationOnExisting(model, PostingDate, true, command);
                            ReasonForDayEndProcessLog = "Process for Reinstatement Alteration no. " + model.RefNo;

                            // The posting date is parsed as dd/MM/yyyy and moved back one month;
                            // AddMonths moves the day to the last day of the month when the
                            // earlier month is shorter.
                            DateTime? dt1 = ConversionExtensions.ToDateTime(PostingDate, "dd/MM/yyyy");
                            DateTime dt2 = dt1.Value;
                            dt2 = dt2.AddMonths(-1);
                            string months = dt2.ToString("dd/MM/yyyy");
                            // First monthly pass, run for the month before the posting date while
                            // the reinstatement flag is still set.
                            RunMonthlyProcess(LatestDocOnIssueCountOne, months, false, command, false);

                            // Sets the policy to the in-force reinstated status from the
                            // alteration date.
                            DocHeaderUtilityILAS.ChangeDocStatus(LatestDocOnIssueCountOne, "Status Changed From Reinstatement Alteration",
                                    ProjectGlobalValues.DOC_STATUS_INFORCE_REINSTATED, AlterationEffectiveDate, command, false, false);

                            UpdateDecisionOnMainPlan(LatestDocOnIssueCountOne, command);
                            UpdateDecisionOnMainPlan(model, command);
                            

                            LatestDocOnIssueCountOne.DocStatus = ProjectGlobalValues.DOC_STATUS_INFORCE_REINSTATED;
                            LogHelper.WriteToLog("Running Monthly Process After Inforce Reinstated... ");
                            // Reloads the document so the second monthly pass works on the status
                            // and decision just saved instead of the in-memory copy.
                            LatestDocOnIssueCountOne = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(LatestDocOnIssueCountOne.ReferenceKey, LatestDocOnIssueCountOne.RecordType, LatestDocOnIssueCountOne.DocType, command);
                            IsAlterationTypeReInstatement = false;
                            // Switches from the reinstatement flag to the after-process flag
                            // before the monthly pass for the posting date itself.
                            IsAlterationTypeReInstatementAfterProcess = true;


                            RunMonthlyProcess(LatestDocOnIssueCountOne, PostingDate, false, command, false);

                            if (model != null)
                            {
                                // If the monthly processing left a different decision on the
                                // policy, the alteration's decision code is written back.
                                if (model.DecisionCode != LatestDocOnIssueCountOne.DecisionCode)
                                {
                                    LatestDocOnIssueCountOne.DecisionCode = model.DecisionCode;
                                    DocHeaderUtilityILAS.ChangeDocDecision(LatestDocOnIssueCountOne, "Decision Changed From Reinstatement Alteration",
                                         model.DecisionCode, false, "", null, command);
                                }
                            }

                        }
                        else if (model.IsAlterationTypePMDRelease)
                        {
                            // PMD release follows the same two-pass monthly pattern as
                            // reinstatement, but restores a status looked up from history instead
                            // of a fixed one.
                            IsAlterationTypePMDRelease = true;
                            AlterationEffectiveDate = Row["ALTERATION_DATE_FORMATTED"].ToString();
                            RunAllocationOnExisting(model, PostingDate, true, command);
                            ReasonForDayEndProcessLog = "Process for PMD Release Alteration no. " + model.RefNo;

                            DateTime? dt1 = ConversionExtensions.ToDateTime(PostingDate, "dd/MM/yyyy");
                            DateTime dt2 = dt1.Value;
                            dt2 = dt2.AddMonths(-1);
                            string months = dt2.ToString("dd/MM/yyyy");

                            RunMonthlyProcess(LatestDocOnIssueCountOne, months, false, command, false);

                            // The status to restore comes from the status history relative to the
                            // PMD hold status, so the policy returns to the status it held around
                            // that hold.
                            int StatusCode = DocHeaderUtilityILAS.GetLastStatusCodeFromHistory(model, ProjectGlobalValues.DOC_STATUS_PMD_HOLD, command);

                            DocHeaderUtilityILAS.ChangeDocStatus(LatestDocOnIssueCountOne, "Status Changed From PMD Release Alteration",
                                StatusCode, AlterationEffectiveDate, command, false, false);

                            UpdateDecisionOnMainPlan(LatestDocOnIssueCountOne, command);
                            UpdateDecisionOnMainPlan(model, command);

                            LatestDocOnIssueCountOne.DocStatus = StatusCode;
                            LogHelper.WriteToLog("Running Monthly Process After PMD Release... ");
                            LatestDocOnIssueCountOne = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(LatestDocOnIssueCountOne.ReferenceKey, LatestDocOnIssueCountOne.RecordType, LatestDocOnIssueCountOne.DocType, command);
                            IsAlterationTypePMDRelease = false;
                            // The after-process flag is shared with reinstatement, so the second
                            // monthly pass treats both alteration types the same way.
                            IsAlterationTypeReInstatementAfterProcess = true;


                            RunMonthlyProcess(LatestDocOnIssueCountOne, PostingDate, false, command, false);

                            if (model != null)
                            {
                                if (model.DecisionCode != LatestDocOnIssueCountOne.DecisionCode)
                                {
                                    LatestDocOnIssueCountOne.DecisionCode = model.DecisionCode;
                                    DocHeaderUtilityILAS.ChangeDocDecision(LatestDocOnIssueCountOne, "Decision Changed From PMD Release Alteration",
                                         model.DecisionCode, false, "", null, command);
                                }
                            }
                        }


                    }

                    // Marks the alteration header as day-end processed with the database system
                    // date, so the header query no longer selects it.
                    sb = new StringBuilder("update IL_DOC_HEADER_T set DAY_END_PROCESS_TAG='Y', DAY_END_PROCESS_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                    DB.ExecuteDML(sb.ToString(), model.GetWhereParams, command);
                    InsertDayEndLog(model.OrgId, model.ReferenceKey, "success", ReasonForDayEndProcessLog, PostingDate, command);

                }

                catch (CustomException ex)
                {
                    LogHelper.WriteError(ex);

                    // The model is always built before the try, so its organisation, key and
                    // alteration number are available for the error log.
                    DayEndProcessLogDataModel dayEndProcessLogData = new DayEndProcessLogDataModel()
                    {
                        OrgId = model.OrgId,
                        DocReferenceKey = model.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "In Alteration no. " + model.RefNo + ", " + ex.Message,
                        PostingDate = PostingDate
                    };

                    // The first failing alteration ends the run; the flags and fields set for it
                    // are cleared only by a later call that finishes its loop.
                    return (false, 0, dayEndProcessLogData);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    DayEndProcessLogDataModel dayEndProcessLogData = new DayEndProcessLogDataModel()
                    {
                        OrgId = model.OrgId,
                        DocReferenceKey = model.ReferenceKey,
                        ProcessStatus = "error",
                        ProcessMessage = "In Alteration no. " + model.RefNo + ", " + ex.Message,
                        PostingDate = PostingDate
                    };

                    return (false, 0, dayEndProcessLogData);
                }
                SerialNo++;
            }


            // Clears the alteration flags and fields once all rows are done, so later processing
            // in the service does not see the last alteration's state.
            IsAlterationTypeFundChange = false;
            IsAlterationTypeCancellation = false;
            IsAlterationTypeReInstatement = false;
            IsAlterationTypePMDRelease = false;
            IsAlterationTypeReInstatementAfterProcess = false;
            AlterationType = null;
            return (true, SerialNo, null);
        }

    }
}
