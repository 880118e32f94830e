/*
 * Manages policy hold and release requests stored in IL_POLICY_HOLD_T, and their submissions to
 * the underwriting table IL_DOC_HEADER_UNDWT_T. SubmitToUnderwriter reloads the document header,
 * adds an underwriting row through InsertHeader and locks the hold row, all inside one
 * TransactionHandler body. UpdateFlag sets LOCK_FLAG or POST_FLAG on a hold row. When posting, it
 * also copies the request's process type into the document header's POLICY_HOLD_FLAG and, unless
 * the type is hold with de-unitization, stamps PROCESS_TAG through UpdateProcessTag. GetDocObj
 * loads a hold row together with its full document header, and the remaining methods return
 * DataTables for screens.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;
using static FenleRex.DordaTia.Utils.DB;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class PolicyHoldReleaseService
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance in the process. It serializes
        /// InsertHeader's duplicate check and its max+1 PROCESS_ID allocation, so two submissions
        /// in this process cannot read the same maximum and insert the same id.
        /// </summary>
        private static readonly object balanceLock = new object();

        /// <summary>
        /// The model must carry the hold request's ORG_ID in OrgId and its PROCESS_ID in
        /// ReferenceProcessId. Those two values both link the underwriting row and pick the hold
        /// row to lock.
        /// </summary>
        public void SubmitToUnderwriter(DocumentHeaderModelILAS model)
        {
            UnderwritingEntryNewService services = new UnderwritingEntryNewService();
            TransactionHandler _calteLix = new TransactionHandler();
            // Copies only the key fields, converting the numeric codes to int, so that
            // doc.ReferenceKey can be built for the lookup below.
            DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS
            {
                OrgId = Convert.ToInt32(model.OrgId),
                BranchId = Convert.ToInt32(model.BranchId),
                MainProductCode = Convert.ToInt32(model.MainProductCode),
                SubProductCode = Convert.ToInt32(model.SubProductCode),
                InsuType = model.InsuType,
                DocType = model.DocType,
                DocNo = model.DocNo,
                RecordType = model.RecordType,
                Year = model.Year,
                IssueCount = model.IssueCount,
                EndorsementNo = model.EndorsementNo,
                ApplicationId = model.ApplicationId,
                RefNo = model.RefNo
            };
            // Replaces the partial copy with the stored header found by reference key, so
            // InsertHeader receives a fully loaded document.
            doc = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, null, false,true, false, false, null);

            DocumentHeaderModelILAS d = doc.GetDocOnIssueCountOne(null, null);

            // ExecuteTransaction supplies the command, so the underwriting insert and the lock
            // update run on the same command.
            TransactionHandler.TransactionBody _transbody = command =>
            {
                int processTypeId = ProjectGlobalValues.PROCESS_HOLD_RELEASE;
                // InsertHeader throws CustomException when an unreturned submission already
                // exists. The exception leaves the body before the lock update runs.
                int newPorcessId = InsertHeader(doc, model.ReferenceProcessId, processTypeId, command);

                // Marks the hold row as locked, with the current user and the database sysdate,
                // for the row with this org and ReferenceProcessId.
                StringBuilder hqlUpdate = new StringBuilder("UPDATE IL_POLICY_HOLD_T SET LOCK_FLAG='Y',LOCKED_DATE=" + DBSyntax.GetSysdateSyntax() + ",");
                hqlUpdate.Append(" LOCKED_BY='" + UserGlobals.GetUserName() + "' WHERE ORG_ID=" + model.OrgId.ToString() +
                                  " AND PROCESS_ID=" + model.ReferenceProcessId.ToString());
                DB.ExecuteDML(hqlUpdate.ToString(), command);

            };
            _calteLix.ExecuteTransaction(_transbody);

        }

        /// <summary>
        /// Marks a hold row as processed. PostingDate must be in dd/MM/yyyy form, because .Value is
        /// read straight from the parse result. The row is chosen by model.GetWhereParams, and the
        /// caller's command keeps the update inside its transaction.
        /// </summary>
        public static void UpdateProcessTag(PolicyHoldReleaseDataModel model, string PostingDate, OracleCommand command)
        {
            OracleParameter[] parameters =
           {
                 new OracleParameter("PROCESS_BY", (object)UserGlobals.GetUserName()),
                new OracleParameter("PROCESS_TAG", (object)"Y"),
                new OracleParameter("PROCESS_DATE", (object)PostingDate.ToDateTime("dd/MM/yyyy").Value),
                new OracleParameter("LAST_UPDATED_BY", (object)UserGlobals.GetUserName()),
                new OracleParameter("LAST_UPDATE_DATE", (object)System.DateTime.Now),
            };
            DB.UpdateRecord("IL_POLICY_HOLD_T", parameters, model.GetWhereParams, command);
        }


        /// <summary>
        /// Convenience overload that reads the key from a model already holding ORG_ID and
        /// PROCESS_ID.
        /// </summary>
        public static PolicyHoldReleaseDataModel GetDocObj(PolicyHoldReleaseDataModel model, OracleCommand command = null)
        {
            return GetDocObj(model.ORG_ID, model.PROCESS_ID, command);
        }
        /// <summary>
        /// Always returns a model with ORG_ID and PROCESS_ID set. When no hold row matches, the
        /// flag, reference and doc fields are left at their defaults, so callers reading model.doc
        /// must expect that case.
        /// </summary>
        public static PolicyHoldReleaseDataModel GetDocObj(int OrgId, int ProcessId, OracleCommand command = null)
            {
            StringBuilder query = new StringBuilder("select  ");

            query.Append(" DOCUMENT_REF_NO,DOCUMENT_REF_KEY,PROCESS_TYPE ");
            query.Append(" ,LOCK_FLAG,POST_FLAG,PROCESS_TAG ");
            query.Append(" from IL_POLICY_HOLD_T ");
            query.Append(" where org_id = :ORG_ID and PROCESS_ID=:PROCESS_ID");

            OracleParameter[] _params = new OracleParameter[] {

                new OracleParameter("ORG_ID", (object)OrgId), new OracleParameter("PROCESS_ID", (object)ProcessId)

            };
            DataTable resultDataTable = DB.ExecuteQuery(query.ToString(), _params, command);
            PolicyHoldReleaseDataModel model = new PolicyHoldReleaseDataModel();
            model.ORG_ID = OrgId;
            model.PROCESS_ID = ProcessId;

            // Only the first row is used; (ORG_ID, PROCESS_ID) is expected to identify one hold
            // request.
            if (resultDataTable.Rows.Count > 0)
            {
                DataRow _row = resultDataTable.Rows[0];
                model.PROCESS_TYPE = _row["PROCESS_TYPE"].ToString();
                model.DOCUMENT_REF_NO = _row["DOCUMENT_REF_NO"].ToString();
                model.DOCUMENT_REF_KEY = _row["DOCUMENT_REF_KEY"].ToString();
                model.LOCK_FLAG = _row["LOCK_FLAG"].ToString();
                model.POST_FLAG = _row["POST_FLAG"].ToString();
                model.PROCESS_TAG = _row["PROCESS_TAG"].ToString();
                // DOCUMENT_REF_KEY is first parsed into a partial header. The full header is then
                // loaded with the same command, so the read happens inside the caller's
                // transaction.
                DocumentHeaderModelILAS dokDummy = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(_row["DOCUMENT_REF_KEY"].ToString());
                model.doc = DocHeaderUtilityILAS.GetDocObj(dokDummy.ReferenceKey, dokDummy.RecordType, dokDummy.DocType, command, false,true, false, false, null);

            }
            return model;
        }

        /// <summary>
        /// Returns the new PROCESS_ID. The return value is 0 only if the method throws, which never
        /// happens silently, because the duplicate case raises CustomException.
        /// </summary>
        public static int InsertHeader(DocumentHeaderModelILAS model, int ReferenceProcessId, int ProcessTypeId, OracleCommand command)
        {
            int processId = 0;
            lock (balanceLock)
            { //check if already HOLD/RELEASE is submited
             
                // The duplicate check matches org, branch, the hold request id and the document
                // reference key together.
                OracleParameter[] _params = { new OracleParameter("ORG_ID", (object)model.OrgId), new OracleParameter("BRANCH_ID", (object)model.BranchId), 
                    new OracleParameter("PROCESS_ID_REF", (object)ReferenceProcessId),
                                               new OracleParameter("DOC_REFERENCE_KEY", (object)model.ReferenceKey) };
                // A row counts as an active submission when RETURN_TAG is null or 'N'. Once a
                // submission has been returned, the same hold request may be submitted again.
                StringBuilder query = new StringBuilder("select 'y' from IL_DOC_HEADER_UNDWT_T " + DB.GetWhereFromParam(_params) 
                    + " and "+DBSyntax.NVL+"(RETURN_TAG,'N') = 'N' ");
                DataTable processIdNoTable = DB.ExecuteQuery(query.ToString(), _params, command);
                if (processIdNoTable.Rows.Count > 0)
                {
                    throw new CustomException("Already Submitted to Underwriter");
                }
                else
                {
                    // Id allocation is scoped to org and branch only, not to the document, so
                    // PROCESS_ID is a running number per branch.
                    _params = new OracleParameter[] { new OracleParameter("ORG_ID", (object)model.OrgId), new OracleParameter("BRANCH_ID", (object)model.BranchId) };
                    // Reloads the header so that DecisionCode, DocStatus and RiskProfile written
                    // below come from the stored document rather than from the caller's copy.
                    model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command, false,true, false, false, null);
                    // With no rows, NVL turns the null max into 0, giving id 1. If the branch
                    // holds ids 4 and 7, the next id is 8.
                    query = new StringBuilder("select " + DBSyntax.NVL + "(max(PROCESS_ID),0)+1 from IL_DOC_HEADER_UNDWT_T ").Append(DB.GetWhereFromParam(_params));
                    processId = Convert.ToInt32(DB.ExecuteQuery(query.ToString(), _params, command).Rows[0][0].ToString());
                    // The header's key columns become the base columns of the new underwriting
                    // row, and the process and decision fields are appended to them.
                    var parameters = model.GetWhereParams.ToList<OracleParameter>();
                    parameters.Add(new OracleParameter("PROCESS_ID", (object)processId));
                    parameters.Add(new OracleParameter("PROCESS_ID_REF", (object)ReferenceProcessId));
                    parameters.Add(new OracleParameter("PROCESS_TYPE_ID", (object)ProcessTypeId));
                    parameters.Add(new OracleParameter("DOC_REFERENCE_KEY", (object)model.ReferenceKey));
                    parameters.Add(new OracleParameter("UNDWT_DECISION", (object)model.DecisionCode));
                    parameters.Add(new OracleParameter("UNDWT_STATUS", (object)model.DocStatus));
                    parameters.Add(new OracleParameter("RISK_PROFILE", (object)model.RiskProfile));
                    parameters.Add(new OracleParameter("SUBMIT_TAG", (object)"Y"));

                    DB.InsertRecord("IL_DOC_HEADER_UNDWT_T", parameters.ToArray(), command);
                }
            }
            return processId;

        }


        /// <summary>
        /// Lists every hold request for the org, newest PROCESS_ID first, with display strings for
        /// the type and dates.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder("SELECT IPHT.ORG_ID , IPHT.PROCESS_ID, IPHT.PROCESS_TYPE ");
            List<OracleParameter> _params = new List<OracleParameter>();

            // 'H' maps to HOLD and 'D' maps to HOLD WITH DE-UNITIZATION. Any other value,
            // including null, is shown as RELEASE.
            query.Append(",CASE ");
            query.Append("WHEN IPHT.PROCESS_TYPE ='H' THEN 'HOLD' ");
            query.Append("WHEN IPHT.PROCESS_TYPE ='D' THEN 'HOLD WITH DE-UNITIZATION' ");
            query.Append("ELSE 'RELEASE' END AS PROCESS_TYPE_DESC");
            query.Append(", IPHT.DOCUMENT_REF_NO, IPHT.DOCUMENT_REF_KEY, IPHT.PROCESS_COMMENTS, IPHT.LOCK_FLAG, IPHT.LOCKED_DATE, IPHT.POST_FLAG,IPHT.CREATED_BY");
            query.Append(", IPHT.POSTED_DATE, IPHT.PROCESS_DATE");
            // A null PROCESS_TAG is reported as 'N', so screens can treat the tag as a plain Y/N
            // value.
            query.Append(", ").Append(DBSyntax.NVL).Append("(IPHT.PROCESS_TAG,'N') PROCESS_TAG").Append(" ");
            query.Append(",to_char(IPHT.PROCESS_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') PROCESS_DATE_DISP");
            query.Append(", IPHT.REQUEST_DATE, IPHT.RETURN_DATE");
            query.Append(",to_char(IPHT.REQUEST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') REQUEST_DATE_DISP");
            query.Append(", IPHT.RETURN_TAG, IPHT.REJECT_TAG");
            query.Append(", IPHT.REJECT_DATE ");
            query.Append(" FROM IL_POLICY_HOLD_T IPHT ");

            query.Append(" WHERE ORG_ID=" + model.OrgId.ToString());
            // The date filter applies only when both bounds are given; a single bound is ignored.
            // TRUNC drops the time of day, so both end dates are included in full.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                query.Append(" AND TRUNC(IPHT.PROCESS_DATE) BETWEEN ");
                query.Append("TO_DATE(:FROM_DATE, '" + DateFormats.DD_MM_YYYY + "') ");
                query.Append("and TO_DATE(:TO_DATE, '" + DateFormats.DD_MM_YYYY + "')");
                _params.Add(new OracleParameter("FROM_DATE", (object)model.FromDate));
                _params.Add(new OracleParameter("TO_DATE", (object)model.ToDate));
            }
            query.Append(" order by IPHT.PROCESS_ID DESC");
            return DB.ExecuteQuery(query.ToString(), _params.ToArray(), null);

        }

        /// <summary>
        /// RecordType is spliced in as a column name, so it is checked first. It must start with a
        /// letter or underscore and then contain only letters, digits or underscores; null is
        /// rejected.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            if (model.RecordType == null || !Regex.IsMatch(model.RecordType, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new CustomException("Invalid Record Type");
            }
            // Returns the requested column and PROCESS_TYPE for one hold request.
            StringBuilder query = new StringBuilder("Select " + model.RecordType + ",PROCESS_TYPE FROM IL_POLICY_HOLD_T WHERE ORG_ID=" + model.OrgId.ToString() +
                                  " AND PROCESS_ID=" + model.PROCESS_ID.ToString());
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Returns the editable details of one hold request, including its attachment path and post
        /// flag.
        /// </summary>
        public DataTable GetPolicyRecord(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder("Select IPHT.ORG_ID , IPHT.PROCESS_ID, IPHT.PROCESS_TYPE,IPHT.DOCUMENT_REF_NO, IPHT.PROCESS_COMMENTS, IPHT.PROCESS_DATE,IPHT.REQUEST_DATE,IPHT.ATTACHMENT_PATH,IPHT.POST_FLAG,IPHT.DOCUMENT_REF_KEY FROM " +
                " IL_POLICY_HOLD_T IPHT WHERE IPHT.ORG_ID=" + model.OrgId.ToString() +
                                  " AND IPHT.PROCESS_ID=" + model.PROCESS_ID.ToString());
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// The new flag value comes from model.DocType, not from a fixed 'Y'. Locking with DocType
        /// "Y" returns "Record Has Been Locked".
        /// </summary>
        public string UpdateFlag(CommonParamsDataModel model)
        {
            string RecordDate = null;
            string RecordBy = null;
            string msg = null;

            // Only LOCK_FLAG and POST_FLAG are accepted. Each is paired with its own user and date
            // columns, and any other value throws below before a transaction is started.
            switch (model.RecordType)
            {
                case "LOCK_FLAG":
                    RecordBy = "LOCKED_BY";
                    RecordDate = "LOCKED_DATE";
                    msg = "Locked";
                    break;
                case "POST_FLAG":
                    RecordBy = "POSTED_BY";
                    RecordDate = "POSTED_DATE";
                    msg = "Posted";
                    break;
            }

            if (RecordBy == null)
            {
                throw new CustomException("Invalid Record Type");
            }

            TransactionHandler _calteLix = new TransactionHandler();
            TransactionHandler.TransactionBody _transbody = command =>
            {
                // The hold row and its header are read inside the transaction, so the checks and
                // the updates see the same state.
                PolicyHoldReleaseDataModel model2 = GetDocObj(model.OrgId, model.PROCESS_ID, command);

                bool isLock = model.RecordType == "LOCK_FLAG";
                bool isPost = model.RecordType == "POST_FLAG";
                // A hold request cannot be locked while its document header already shows the
                // policy as on hold.
                if (isLock && model2.IsProcessTypeHold && model2.doc.IsPolicyOnHold)
                {
                    throw new CustomException("PMD is already on Hold");
                }

                StringBuilder query = new StringBuilder("UPDATE IL_POLICY_HOLD_T SET ");
                query.Append(model.RecordType);
                query.Append(" = '");
                // Single quotes in DocType are doubled before it is placed in the literal, and a
                // null DocType writes an empty string.
                query.Append((model.DocType ?? string.Empty).Replace("'", "''"));
                query.Append("',");
                query.Append(RecordBy);
                query.Append("='");
                query.Append(UserGlobals.GetUserName());
                query.Append("',");
                query.Append(RecordDate);
                query.Append("=");
                query.Append(DBSyntax.GetSysdateSyntax());
                query.Append(" WHERE ORG_ID=").Append(model.OrgId).Append("");
                query.Append(" AND PROCESS_ID=").Append(model.PROCESS_ID);

                DB.ExecuteDML(query.ToString(), command);

                // Posting copies the request's PROCESS_TYPE (for example 'H', 'D' or 'R') into the
                // document header's POLICY_HOLD_FLAG. GetHoldReleaseILPolicies later filters
                // policies on that flag.
                if (isPost)
                {
                    OracleParameter[] parameters =
                    {
                        new OracleParameter("POLICY_HOLD_FLAG", (object)model2.PROCESS_TYPE),
                        new OracleParameter("LAST_UPDATED_BY", (object)UserGlobals.GetUserName()),
                        new OracleParameter("LAST_UPDATE_DATE", (object)System.DateTime.Now),
                    };
                    DB.UpdateRecord("IL_DOC_HEADER_T", parameters, model2.doc.GetWhereParams, command);
                    // Holds with de-unitization are posted without setting PROCESS_TAG.
                    if (!model2.IsProcessTypeHoldWithDeUnitization)
                    {
                        // The posting date is derived from today's date through the frozen-period
                        // lookup for the document's org, branch and application. It is returned as
                        // dd/MM/yyyy, the form UpdateProcessTag parses.
                        string PostingDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model2.doc.OrgId, model2.doc.BranchId, model2.doc.ApplicationId.ToInt32(), DateTime.Now.ToString("dd/MM/yyyy"), command);

                        UpdateProcessTag(model2, PostingDate, command);
                    }


                }

            };
            _calteLix.ExecuteTransaction(_transbody);

            // DocType "N" always reports "Un Locked", whichever flag was changed.
            if (model.DocType == "N")
                msg = "Un Locked";

            return "Record Has Been " + msg;


        }

        /// <summary>
        /// Selects original policies that are eligible for a hold or release request: issue count
        /// 1, endorsement 0, posted, not cancelled, type 'P', record type 'O', with both the
        /// reference key and master reference set, and POLICY_POSTED not 'Y'.
        /// </summary>
        public DataTable GetHoldReleaseILPolicies(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder("SELECT a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.RECORD_TYPE,a.MASTER_REF_NO FROM IL_DOC_HEADER_T a");
            query.Append(" where a.ORG_ID =").Append(model.OrgId);
            query.Append(" and a.BRANCH_ID=").Append(model.BranchId).Append(" AND a.ISSUE_COUNT=1 and a.ENDORSEMENT_NO =0 and a.MASTER_REF_NO is not null and a.DOC_REFERENCE_KEY is not null");
            query.Append(" AND a.POSTING_TAG ='Y' AND a.DOCUMENT_TYPE = 'P' and " + DBSyntax.NVL + "(a.CANCEL_TAG,'N')='N' and a.APPLICATION_ID=:APPLICATION_ID").Append(" and a.RECORD_TYPE= 'O' AND (" + DBSyntax.NVL + "(POLICY_POSTED,'N')='N') ");
            // The application id is bound as a string, taken from model.AppId.ToString().
            OracleParameter[] _params = { new OracleParameter("APPLICATION_ID", model.AppId.ToString() ?? string.Empty) };

            // For hold requests ('H' or 'D'), POST_FLAG "Y" lists policies that carry any hold
            // flag; otherwise it lists policies that are unflagged or released.
            if (model.POLICY_HOLD_FLAG == "H" || model.POLICY_HOLD_FLAG == "D")
            {
                if (model.POST_FLAG == "Y")
                {
                    query.Append(" AND a.POLICY_HOLD_FLAG IS NOT NULL ");
                }
                else
                {
                    query.Append(" AND nvl(a.POLICY_HOLD_FLAG,'R')='R' ");
                }
            }
            else
            {
                // For release requests, POST_FLAG "Y" lists released policies ('R'); otherwise it
                // lists policies currently on hold ('H'). Policies flagged 'D' are not listed
                // here.
                if (model.POST_FLAG == "Y")
                {
                    query.Append(" AND  NVL(a.POLICY_HOLD_FLAG,'N') = 'R'");
                }
                else
                {
                    query.Append(" AND  NVL(a.POLICY_HOLD_FLAG,'N') = 'H'");
                }

            }
            query.Append(" order by a.DOCUMENT_YEAR,a.DOCUMENT_NO");
            return DB.ExecuteQuery(query.ToString(), _params, null);
        }


        /// <summary>
        /// Returns every attachment row saved against one hold request.
        /// </summary>
        public DataTable GetSavedAttachments(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder("SELECT ");
            query.Append(" * FROM  IL_DOC_ATTACH_POLICY_HOLD_T WHERE ORG_ID = " + model.OrgId.ToString() +
              " AND PROCESS_ID = " + model.PROCESS_ID.ToString() + " ");

            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Rebuilds the reference key from the parsed header as comma-separated fields in a fixed
        /// order, forcing record type 'O' and endorsement 0. Whichever issue's key is passed,
        /// attachments are matched against the key of the original policy.
        /// </summary>
        public DataTable GetSavedAttachmentsforPMD(CommonParamsDataModel model)
        {
            DocumentHeaderModelILAS obj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.ReferenceKey);
            string f = obj.OrgId.ToString() + "," + obj.BranchId.ToString() + "," + obj.MainProductCode.ToString() + "," + obj.SubProductCode.ToString() + "," + obj.InsuType + "," + obj.DocType + ",O," + obj.Year + "," + obj.IssueCount + ",0," + obj.ApplicationId + "," + obj.DocumentNo;

            StringBuilder query = new StringBuilder("SELECT ");
            query.Append(" * FROM  IL_DOC_ATTACH_POLICY_HOLD_T WHERE ORG_ID = " + model.OrgId.ToString() +
              " AND DOCUMENT_REF_KEY = :DOCUMENT_REF_KEY ");
            OracleParameter[] _params = { new OracleParameter("DOCUMENT_REF_KEY", (object)f) };

            return DB.ExecuteQuery(query.ToString(), _params, null);
        }

    }
}
