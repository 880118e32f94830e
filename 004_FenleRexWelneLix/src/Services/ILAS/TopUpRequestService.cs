/*
 * Reads, checks and updates top-up requests stored in IL_TOPUP_REQUEST_T, keyed by org, branch and
 * top-up id. GetDocObj is the common read path: it loads the request row and attaches the document
 * header reached through TOPUP_DOC_NO_KEY, and the validation and posting methods reload the row
 * through it. Posting runs in two phases. First, allocation and monthly processing run through
 * ExecuteTransactionWithRollBack, and only the document status that results is checked. Then a
 * second transaction optionally rewrites the dates, validates the request and sets the posting
 * tag. The remaining methods stamp approve, reject, return or process columns, clear the return
 * tag, and run lookup queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System.Web.Http;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;


namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// The class holds no fields. Its static members take an OracleCommand so they can run inside a
    /// caller's transaction, while the instance lookups and the int-keyed GetDocObj run without
    /// one.
    /// </summary>
    public class TopUpRequestService
    {
        /// <summary>
        /// Only the three key fields are forwarded, so the result is a fresh object read from the
        /// database, and nothing else set on the passed model carries over.
        /// </summary>
        public static ILTopUpRequestModel GetDocObj(ILTopUpRequestModel model, OracleCommand command = null)
        {
            return GetDocObj(model.ORG_ID, model.BRANCH_ID, model.TOP_UP_ID, command);
        }

        /// <summary>
        /// Returns a model that always carries the passed keys. When no row matches, every other
        /// field keeps its default and doc stays null, so a later ValidateTopUpRequest fails on the
        /// empty request date. The header is fetched in two steps: the reference key first resolves
        /// ReferenceKey, RecordType and DocType, and those then load the full header on the
        /// caller's command.
        /// </summary>
        public static ILTopUpRequestModel GetDocObj(string OrgId, string BranchId, string TopUpId, OracleCommand command = null)
        {
            StringBuilder sb = new StringBuilder("select  ");
            sb.Append(DBSyntax.NVL + "(TOPUP_AMOUNT,0) TOPUP_AMOUNT ");
            // Dates come back as DD_MM_YYYY text, which is the form the dd/MM/yyyy parsing in the
            // validation and update methods expects.
            sb.Append(" , to_char(TRANSFER_DATE,'" + DateFormats.DD_MM_YYYY + "') TRANSFER_DATE ");
            sb.Append(" , to_char(REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE ");
            sb.Append(" ,TOPUP_DOC_NO_KEY, SUBMIT_FLAG ");
            sb.Append(" from IL_TOPUP_REQUEST_T ");
            sb.Append(" where org_id = :ORG_ID and branch_id = :BRANCH_ID and TOP_UP_ID=:TOP_UP_ID");

            OracleParameter[] oraParams = new OracleParameter[]{
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("BRANCH_ID", BranchId),
                new OracleParameter("TOP_UP_ID", TopUpId),
            };
            DataTable dt = DB.ExecuteQuery(sb.ToString(), oraParams, command);
            ILTopUpRequestModel topUpObj = new ILTopUpRequestModel();
            topUpObj.ORG_ID = OrgId;
            topUpObj.BRANCH_ID = BranchId;
            topUpObj.TOP_UP_ID = TopUpId;
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                topUpObj.TOPUP_AMOUNT = Convert.ToDouble(dr["TOPUP_AMOUNT"].ToString());
                topUpObj.TRANSFER_DATE = dr["TRANSFER_DATE"].ToString();
                topUpObj.REQUEST_DATE = dr["REQUEST_DATE"].ToString();
                topUpObj.TOPUP_DOC_NO_KEY = dr["TOPUP_DOC_NO_KEY"].ToString();
                topUpObj.SUBMIT_FLAG = dr["SUBMIT_FLAG"].ToString();
                // The reference-key lookup takes no command; only the second, full header read
                // joins the caller's transaction.
                DocumentHeaderModelILAS docObjFromRef = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(dr["TOPUP_DOC_NO_KEY"].ToString());
                topUpObj.doc = DocHeaderUtilityILAS.GetDocObj(docObjFromRef.ReferenceKey, docObjFromRef.RecordType, docObjFromRef.DocType, command);
            }
            return topUpObj;
        }

        public static void ValidateTopUpRequest(ILTopUpRequestModel model, OracleCommand command)
        {
            ValidateTopUpRequest(model.ORG_ID, model.BRANCH_ID, model.TOP_UP_ID, command);
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure with a CustomException.
        /// The order is: request date present, transfer date present, non-zero amount, amount
        /// within the suspense top-up amount, request and top-up dates not before the commencement
        /// date, and finally the status check. The row is re-read on the given command, so dates
        /// written earlier on that command are the ones validated.
        /// </summary>
        public static void ValidateTopUpRequest(string OrgId, string BranchId, string TopUpId, OracleCommand command)
        {
            ILTopUpRequestModel topModel = GetDocObj(OrgId, BranchId, TopUpId, command);
            if (String.IsNullOrEmpty(topModel.REQUEST_DATE)) throw new CustomException("Please Enter Request Date");
            if (String.IsNullOrEmpty(topModel.TRANSFER_DATE)) throw new CustomException("Please Enter Topup Date");
            if (topModel.TOPUP_AMOUNT == 0) throw new CustomException("Please Enter Top Up Amount");
            DocumentHeaderModelILAS DocModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(topModel.TOPUP_DOC_NO_KEY);
            // The suspense amount and commencement date come from the issue-count-one header for
            // record type "O", not from the doc already attached to topModel.
            DocumentHeaderModelILAS currentDocObj = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(DocModel.ReferenceKey, "O", DocModel.DocType, command);
            // Example: an amount of 500 against a suspense amount of 400 throws, and the message
            // ends in 400. An amount equal to the suspense amount passes.
            if (topModel.TOPUP_AMOUNT > currentDocObj.SuspenseAmountTopUp) throw new CustomException("Top Up Amount cannot be greater than Suspense Amount " + currentDocObj.SuspenseAmountTopUp.ToString());
            DateTime RequestDate = topModel.REQUEST_DATE.ToDateTime("dd/MM/yyyy").Value;
            DateTime TopUpDate = topModel.TRANSFER_DATE.ToDateTime("dd/MM/yyyy").Value;
            DateTime CommDate = currentDocObj.CommDate.ToDateTime("dd/MM/yyyy").Value;
            // The comparison is strict, so a request dated on the commencement date itself passes.
            if (RequestDate < CommDate) throw new CustomException("Request Date cannot be less than Commencement Date");
            if (TopUpDate < CommDate) throw new CustomException("Top up Date cannot be less than Commencement Date");
            DocHeaderUtilityILAS.CheckValidStatusForTopUpRequest(currentDocObj, command);
        }

        /// <summary>
        /// Runs the top-up through allocation and monthly processing, then rejects the result if
        /// the document ends up in ANF or a lapsed state. DocModel is the header attached by
        /// GetDocObj, while docObjOne is its issue-count-one version. The top-up is allocated
        /// against DocModel, and the monthly run works on docObjOne.
        /// </summary>
        public static void CheckValidStatusAfterTopUpAllocationInternal(ILTopUpRequestModel model, string PostingDate, OracleCommand command)
        {
            DocAllocationService allocationService = new DocAllocationService();
            // Reassigning the parameter only replaces the local reference; the caller's model
            // variable still points to its own object.
            model = GetDocObj(model, command);
            DocumentHeaderModelILAS DocModel = model.doc;
            DocumentHeaderModelILAS docObjOne = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(DocModel.ReferenceKey, "O", DocModel.DocType, command);

            if (model.TOPUP_AMOUNT > docObjOne.SuspenseAmountTopUp) throw new CustomException("Top Up Amount cannot be greater than Suspense Amount " + docObjOne.SuspenseAmountTopUp.ToString());

            // Allocate Top Up and Run Allocation Process
            DocModel.SuspenseAmountTopUp = model.TOPUP_AMOUNT;
            // The request must be attached to the service before AutoAllocateTopUp and the process
            // run that follows it.
            allocationService.TopUpRequestObj = model;
            allocationService.AutoAllocateTopUp(DocModel, command);
            allocationService.RunAllocationProcessForTopUp(DocModel, true, PostingDate, command);
            // The remaining suspense is the old balance minus the top-up. Example: 1000 - 300
            // stores 700.
            allocationService.UpdateTopUpSuspenseAmount(DocModel, docObjOne.SuspenseAmountTopUp - model.TOPUP_AMOUNT, command);

            allocationService.RunMonthlyProcess(docObjOne, PostingDate, true, command, true);

            // Check Doc Status is not Anf, Lapsed
            docObjOne = DocModel.GetDocOnIssueCountOne(command);// refresh docObj
            if (docObjOne.DocStatus == ProjectGlobalValues.DOC_STATUS_ANF) throw new CustomException("After Allocating Top Up, PMD Status is changed to ANF, Not a Valid PMD Status to Post Top Up Suspense");
            // DOC_STATUS_PAID_UP_AUTO gets the same rejection and message as a lapsed status.
            if (docObjOne.DocStatus == ProjectGlobalValues.DOC_STATUS_PAID_UP_AUTO || docObjOne.IsStatusLapsed) throw new CustomException("After Allocating Top Up, PMD Status is changed to Lapse, Not a Valid PMD Status to Post Top Up Suspense");
        }

        /// <summary>
        /// With a caller's command, the check joins that transaction and returns. Without one, it
        /// runs in its own TransactionHandler through ExecuteTransactionWithRollBack.
        /// </summary>
        public static void CheckValidStatusAfterTopUpAllocation(ILTopUpRequestModel model, string PostingDate, OracleCommand commandExternal)
        {
            if (commandExternal != null)
            {
                CheckValidStatusAfterTopUpAllocationInternal(model, PostingDate, commandExternal);
                return;
            }

            TransactionHandler transactionObj = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CheckValidStatusAfterTopUpAllocationInternal(model, PostingDate, command);
            };
            transactionObj.ExecuteTransactionWithRollBack(body);
        }

        /// <summary>
        /// The status check is passed a null command, so it runs through its own handler first; an
        /// exception thrown there stops the method before any posting transaction starts. The check
        /// receives NewRequestDate directly as its posting date, whereas the posting overload
        /// derives its posting date through GetFreezedPeriodDate.
        /// </summary>
        public static void PostTopUpRequest(ILTopUpRequestModel model, string NewRequestDate)
        {
            CheckValidStatusAfterTopUpAllocation(model, NewRequestDate, null);
            TransactionHandler transactionObj = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                PostTopUpRequest(model, NewRequestDate, command);
            };
            transactionObj.ExecuteTransaction(body);
        }

        /// <summary>
        /// Builds a key model from the header's org and branch plus TopUpId, then reloads the
        /// request to get its REQUEST_DATE. The approval date is the freezed-period date that
        /// GetFreezedPeriodDate returns for that request date, not the current time.
        /// </summary>
        public static void ApproveTopUp(DocumentHeaderModelILAS docObj, string TopUpId, OracleCommand command)
        {
            ILTopUpRequestModel model = new ILTopUpRequestModel { ORG_ID = docObj.OrgId.ToString() ?? "", BRANCH_ID = docObj.BranchId.ToString() ?? "", TOP_UP_ID = TopUpId };
            model = GetDocObj(model, command);
            string PostingDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(Convert.ToInt32(docObj.OrgId), Convert.ToInt32(docObj.BranchId), Convert.ToInt32(docObj.ApplicationId), model.REQUEST_DATE, command);
            OracleParameter[] updateParam = new OracleParameter[]{                    
                    new OracleParameter("APPROVE_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("APPROVE_TAG","Y"),
                    new OracleParameter("APPROVE_DATE",PostingDate.ToDateTime("dd/MM/yyyy").Value )
                };
            // The row is matched by the key model's GetWhereParams, so it updates only the request
            // identified by org, branch and TopUpId.
            DB.UpdateRecord("IL_TOPUP_REQUEST_T", updateParam, model.GetWhereParams, command);
        }
        //Posting will happen on Request Date
        public static void PostTopUpRequest(ILTopUpRequestModel model, string NewRequestDate, OracleCommand command)
        {
            // The first load supplies the document header that provides the org, branch and
            // application id for the posting-date lookup.
            model = GetDocObj(model, command);

            DocumentHeaderModelILAS docObj = model.doc;
            model = GetDocObj(model, command);
            // The posting date is derived from NewRequestDate before any date is rewritten, and it
            // is later written to POST_DATE.
            string PostingDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(docObj.OrgId, docObj.BranchId, Convert.ToInt32(docObj.ApplicationId), NewRequestDate, command);

            // Both REQUEST_DATE and TRANSFER_DATE are overwritten only when a new date is given.
            // ValidateTopUpRequest then re-reads the row on the same command, so it checks the
            // dates written here against the commencement date.
            if (!string.IsNullOrEmpty(NewRequestDate))
            {                
                UpdateTopUpRequestDate(model, NewRequestDate, command);
            }
            ValidateTopUpRequest(model, command);

            // The posting tag is stamped only after validation has returned without throwing.
            UpdatePostingTag(model, PostingDate, command);
        }

        /// <summary>
        /// Raises CustomExceptionYesNo, a confirm-style exception, when REQUEST_DATE falls before
        /// today. A request dated today or later passes; for example, a request dated yesterday
        /// throws.
        /// </summary>
        private static void CheckForBackDatedTopUp(ILTopUpRequestModel model, OracleCommand command)
        {
            int ILASAppId = ProjectGlobalValues.ILASAppId;
            int RestrictionIdBackDated = ProjectGlobalValues.RESTRICTION_IL_BACKDATED;
            SiteMasterDataModel siteModelObj = new SiteMasterDataModel();
            bool IsBackDatedAllowed = siteModelObj.IsRestrictionAllowed(ILASAppId, RestrictionIdBackDated, command);
            DateTime ReqDate = model.REQUEST_DATE.ToDateTime("dd/MM/yyyy").Value;
            DateTime Today = DateTime.Today;
            if (ReqDate < Today) throw new CustomExceptionYesNo("Request Date is Backdated, Are you sure to Post Top Up ?");
        }

        /// <summary>
        /// Marks the request as posted by the current user. POST_DATE is PostingDate parsed as
        /// dd/MM/yyyy, and LAST_UPDATE_DATE takes the current time. The row is matched by
        /// model.GetWhereParams.
        /// </summary>
        public static void UpdatePostingTag(ILTopUpRequestModel model, string PostingDate, OracleCommand command)
        {
            OracleParameter[] updateParam = new OracleParameter[]{
                    new OracleParameter("POST_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("POSTING_TAG","Y"),
                    new OracleParameter("POST_DATE",PostingDate.ToDateTime("dd/MM/yyyy").Value ),                    
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now),
                };
            DB.UpdateRecord("IL_TOPUP_REQUEST_T", updateParam, model.GetWhereParams, command);
        }

        /// <summary>
        /// Follows the same pattern as UpdatePostingTag for the PROCESS_BY, PROCESS_TAG and
        /// PROCESS_DATE columns.
        /// </summary>
        public static void UpdateProcessTag(ILTopUpRequestModel model, string PostingDate, OracleCommand command)
        {
            OracleParameter[] updateParam = new OracleParameter[]{
                    new OracleParameter("PROCESS_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("PROCESS_TAG","Y"),
                    new OracleParameter("PROCESS_DATE",PostingDate.ToDateTime("dd/MM/yyyy").Value ),                    
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now),
                };
            DB.UpdateRecord("IL_TOPUP_REQUEST_T", updateParam, model.GetWhereParams, command);
        }

        /// <summary>
        /// Both dates receive the same parsed value, so after this call the transfer date always
        /// equals the request date.
        /// </summary>
        public static void UpdateTopUpRequestDate(ILTopUpRequestModel model, string NewRequestDate, OracleCommand command)
        {
            OracleParameter[] updateParam = new OracleParameter[]{
                    new OracleParameter("REQUEST_DATE",NewRequestDate.ToDateTime("dd/MM/yyyy").Value ),                    
                    new OracleParameter("TRANSFER_DATE",NewRequestDate.ToDateTime("dd/MM/yyyy").Value ),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now),
                };
            DB.UpdateRecord("IL_TOPUP_REQUEST_T", updateParam, model.GetWhereParams, command);
        }

        /// <summary>
        /// Matches the row by the header's org and branch, with ProcessIdRef as TOP_UP_ID.
        /// REJECTED_DATE is the current time rather than a posting date.
        /// </summary>
        public static void RejectTopUpRequest(DocumentHeaderModelILAS model, int ProcessIdRef, OracleCommand command)
        {
            OracleParameter[] whereParam = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId),
                new OracleParameter("BRANCH_ID",model.BranchId),
                new OracleParameter("TOP_UP_ID",ProcessIdRef)
            };
            OracleParameter[] rejectParam = new OracleParameter[]{
                    new OracleParameter("REJECTED_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("REJECTED_TAG","Y"),
                    new OracleParameter("REJECTED_DATE",DateTime.Now),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now),
                };
            DB.UpdateRecord("IL_TOPUP_REQUEST_T", rejectParam, whereParam, command);
        }

        /// <summary>
        /// Besides stamping the return columns, this sets SUBMIT_FLAG to null, so after a return
        /// the request no longer carries a submit flag.
        /// </summary>
        public static void ReturnTopUpRequest(DocumentHeaderModelILAS model, int ProcessIdRef, OracleCommand command)
        {
            OracleParameter[] whereParam = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId),
                new OracleParameter("BRANCH_ID",model.BranchId),
                new OracleParameter("TOP_UP_ID",ProcessIdRef)
            };
            OracleParameter[] rejectParam = new OracleParameter[]{
                    new OracleParameter("RETURN_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("RETURN_TAG","Y"),
                    new OracleParameter("RETURN_DATE",DateTime.Now),
                    new OracleParameter("SUBMIT_FLAG",DBNull.Value),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now),
                };
            DB.UpdateRecord("IL_TOPUP_REQUEST_T", rejectParam, whereParam, command);
        }

        #region SQL ROW MODIFIERS
        /// <summary>
        /// The WHERE clause is built from model.GetWhereParams with alias a, and the same
        /// parameters are bound.
        /// </summary>
        public DataTable GetILTopUpRequestSubmitFlag(ILTopUpRequestModel model)
        {
            StringBuilder strQry = new StringBuilder();
            strQry.Append("select a.SUBMIT_FLAG FROM IL_TOPUP_REQUEST_T a ");
            strQry.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            return DB.ExecuteQuery(strQry.ToString(), model.GetWhereParams);
        }
        #endregion SQL ROW MODIFIERS

        #region LOOKUPS
        /// <summary>
        /// Builds its WHERE from the three key fields rather than GetWhereParams, and returns the
        /// dates as DD_MM_YYYY text along with the tag columns.
        /// </summary>
        public DataTable GetILTopUpRequest(ILTopUpRequestModel model)
        {
            OracleParameter[] whereParam = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.ORG_ID),
                new OracleParameter("BRANCH_ID",model.BRANCH_ID),
                new OracleParameter("TOP_UP_ID",model.TOP_UP_ID),
            };
            StringBuilder strQry = new StringBuilder();
            strQry.Append("select to_char(a.TRANSFER_DATE,'" + DateFormats.DD_MM_YYYY + "') TRANSFER_DATE,to_char(a.REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE,a.ORG_ID,a.BRANCH_ID,a.TOP_UP_ID,a.TOPUP_DOC_NO,a.TOPUP_AMOUNT,a.TOPUP_DESC,a.SUBMIT_FLAG,a.POSTING_TAG,a.REJECTED_TAG, a.RETURN_TAG FROM IL_TOPUP_REQUEST_T a ");
            strQry.Append(DB.GetWhereFromParamWithAlias(whereParam, "a"));
            return DB.ExecuteQuery(strQry.ToString(), whereParam);
        }

        /// <summary>
        /// Org and branch are always filtered; the other filters apply only when their inputs are
        /// set. Rows come back newest TOP_UP_ID first, with every column plus the creation and
        /// transfer dates in yyyy-MM-DD form as the _H columns.
        /// </summary>
        public DataTable GetLookUp(ILTopUpRequestModel model)
        {
            List<OracleParameter> lookUpParams = new List<OracleParameter>();
            StringBuilder strQry = new StringBuilder();
            strQry.Append("select ");
            strQry.Append(" to_char(a.CREATION_DATE,'yyyy-MM-DD') CREATION_DATE_H");
            strQry.Append(" ,to_char(a.TRANSFER_DATE,'yyyy-MM-DD') TRANSFER_DATE_H");

            strQry.Append(" ,a.* from IL_TOPUP_REQUEST_T a ");
            strQry.Append(" where a.ORG_ID=:ORG_ID ");
            lookUpParams.Add(new OracleParameter("ORG_ID", model.ORG_ID));
            strQry.Append(" and a.BRANCH_ID=:BRANCH_ID ");
            lookUpParams.Add(new OracleParameter("BRANCH_ID", model.BRANCH_ID));
            // The date range applies only when both FromDate and ToDate are set; one of them on
            // its own is ignored.
            if (!String.IsNullOrEmpty(model.FromDate) && !String.IsNullOrEmpty(model.ToDate))
            {
                // trunc drops the time part and between includes both ends, so equal FromDate and
                // ToDate select every row created on that day.
                strQry.Append(" AND trunc(a.CREATION_DATE) between  to_date(:FROM_DATE,'" + DateFormats.DD_MM_YYYY + "') and to_date(:TO_DATE,'" + DateFormats.DD_MM_YYYY + "') ");
                lookUpParams.Add(new OracleParameter("FROM_DATE", model.FromDate));
                lookUpParams.Add(new OracleParameter("TO_DATE", model.ToDate));
            }
            if (!string.IsNullOrEmpty(model.TOPUP_DOC_NO))
            {
                // The document number matches as a substring, so a fragment of it finds every
                // request containing it.
                strQry.Append(" and a.TOPUP_DOC_NO like '%' || :TOPUP_DOC_NO || '%' ");
                lookUpParams.Add(new OracleParameter("TOPUP_DOC_NO", model.TOPUP_DOC_NO));
            }

            strQry.Append(" order by a.TOP_UP_ID DESC");
            return DB.ExecuteQuery(strQry.ToString(), lookUpParams.ToArray());
        }

        /// <summary>
        /// Returns only the header resolved from TOPUP_DOC_NO_KEY, or null when no request matches.
        /// It runs without a command.
        /// </summary>
        public static DocumentHeaderModelILAS GetDocObj(int OrgId, int BranchId, int TopUpId)
        {
            OracleParameter[] whereParam = new OracleParameter[]{
                new OracleParameter("ORG_ID",OrgId),
                new OracleParameter("BRANCH_ID",BranchId),
                new OracleParameter("TOP_UP_ID",TopUpId)
            };
            StringBuilder strQry = new StringBuilder("select TOPUP_DOC_NO_KEY from IL_TOPUP_REQUEST_T ");
            strQry.Append(DB.GetWhereFromParam(whereParam));
            DataTable dt = DB.ExecuteQuery(strQry.ToString(), whereParam);
            if (dt.Rows.Count > 0)
            {
                string DocRef = dt.Rows[0][0].ToString();
                return DocHeaderUtilityILAS.GetDocObjFromReferenceKey(DocRef);
            }
            else return null;
        }

        public DataTable GetSavedAttachments(ILTopUpRequestModel model)
        {
            // The where parameters are copied into a new list, so adding APPLICATION_ID does not
            // change the model's array. The WHERE text is built from the model's parameters alone,
            // which is why the APPLICATION_ID condition is appended separately below.
            List<OracleParameter> attachParams = new List<OracleParameter>(model.GetWhereParams);
            attachParams.Add(new OracleParameter("APPLICATION_ID", model.APPLICATION_ID));
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" a.ORG_ID, a.BRANCH_ID,a.APPLICATION_ID, a.TOP_UP_ID,a.FILE_PATH,a.ATTACHMENT_CODE,a.ATTACHMENT_TYPE ");
            sb.Append(" ,a.ATTACHMENT_DESC,c.DESCRIPTION Attachment_Description,e.DESCRIPTION DocForDescription ");
            sb.Append(" ,e.ABBREVIATION,a.DOCUMENT_FOR,a.CREATED_BY ,to_char(a.CREATION_DATE ,'dd/mm/yyyy hh:mi:ss AM') CREATION_DATE ");
            sb.Append(" from IL_DOC_ATTACH_TOP_UP_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ");
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            sb.Append(" and a.APPLICATION_ID=:APPLICATION_ID ");
            // The setup tables are joined twice, once per setup name, to turn ATTACHMENT_TYPE and
            // DOCUMENT_FOR abbreviations into descriptions. Because these are inner joins, an
            // attachment with no matching setup row is left out of the result.
            sb.Append(" and b.SETUP_NAME='ATTACHMENT TYPE' and b.ORG_ID = a.ORG_ID ");
            sb.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            sb.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ATTACHMENT_TYPE ");
            sb.Append(" and d.SETUP_NAME='DOCUMENT FOR' and d.ORG_ID = a.ORG_ID ");
            sb.Append(" and d.ORG_ID = e.ORG_ID and d.SETUP_ID = e.SETUP_ID ");
            sb.Append(" and d.APPLICATION_ID = e.APPLICATION_ID and e.ABBREVIATION = a.DOCUMENT_FOR ");
            sb.Append(" order by a.ATTACHMENT_CODE");
            return DB.ExecuteQuery(sb.ToString(), attachParams.ToArray());
        }

        public DataTable GetSavedNotes(ILTopUpRequestModel model)
        {
            StringBuilder strQry = new StringBuilder();
            strQry.Append(" select ORG_ID, BRANCH_ID, SERIAL_NO, TOP_UP_ID ");
            // The creation timestamp is split into a DD_MON_YYYY_DASH date column and a separate
            // hh24:mi:ss time column.
            strQry.Append(" ,COMMENTS, CREATED_BY, to_char(CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE,to_char(CREATION_DATE,'hh24:mi:ss') As CREATION_DATE_TIME");
            strQry.Append(" from IL_DOC_TOP_UP_COMMENTS_T ");
            strQry.Append(DB.GetWhereFromParam(model.GetWhereParams));
            strQry.Append(" order by SERIAL_NO ");
            return DB.ExecuteQuery(strQry.ToString(), model.GetWhereParams);
        }
        #endregion LOOKUPS

        /// <summary>
        /// Clears the return columns on the request and then RETURN_TAG on its IL_DOC_HEADER_T row.
        /// model.doc must already be loaded, as GetDocObj does when the row exists; a null doc
        /// throws when its where parameters are read.
        /// </summary>
        public static void ResetReturnTag(ILTopUpRequestModel model, OracleCommand command)
        {
            OracleParameter[] updateParam = new OracleParameter[]{
                    new OracleParameter("RETURN_BY", DBNull.Value ),
                    new OracleParameter("RETURN_TAG",DBNull.Value),
                    new OracleParameter("RETURN_DATE",DBNull.Value ),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now),
                };
            DB.UpdateRecord("IL_TOPUP_REQUEST_T", updateParam, model.GetWhereParams, command);

            updateParam = new OracleParameter[]{
                    new OracleParameter("RETURN_TAG",DBNull.Value),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName() ),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now),
                };
            DB.UpdateRecord("IL_DOC_HEADER_T", updateParam, model.doc.GetWhereParams, command);
        }
    }
}
