/*
 * Handles alteration documents tied to a policy. It finds the latest endorsement, creates the next
 * one, deletes one, and rebuilds a policy's insured items from its endorsed copy. The latest
 * endorsement is the highest ENDORSEMENT_NO under the document's where condition. That
 * endorsement's record must be posted before another alteration can proceed. CreateAlteration and
 * RefreshFCLFromEndorsement do their writes inside a TransactionHandler body, so every step shares
 * one OracleCommand.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class AlterationService
    {
        /// <summary>
        /// Loads the document for the posting's reference and deletes it through DocHeaderUtility.
        /// </summary>
        public static void DeleteAlteration(PostingDataModel model)
        {
            DocumentHeaderModel AlterationDoc = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO);
            DocHeaderUtility.DeleteDocument(AlterationDoc);
        }
        /// <summary>
        /// Returns the highest ENDORSEMENT_NO among the document's records, using a where condition
        /// that leaves out the endorsement number.
        /// </summary>
        public static int GetLastAlterationDocNo(DocumentHeaderModel model)
        {
            string strQry = " select MAX(ENDORSEMENT_NO) from TK_DOC_HEADER_T " + model.GetWhereCondWihoutEndorsement;
            DataTable dt = DB.ExecuteQuery(strQry);
            if (dt.Rows.Count > 0)
            {
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            }
            return 0;
        }
        /// <summary>
        /// Returns the reference number of the record holding that endorsement number. It throws if
        /// that record is not posted, and a missing POSTING_TAG counts as N. Returns null when no
        /// record matches.
        /// </summary>
        public static string GetLastAlterationRefNo(DocumentHeaderModel model, int MaxEndorsementNo)
        {
            string MaxDocId = null;
            string strQry = " select GDH_DOC_REFERENCE_NO, " + DBSyntax.NVL + "(POSTING_TAG,'N') POSTING_TAG from TK_DOC_HEADER_T " + model.GetWhereCondWihoutEndorsement + " and ENDORSEMENT_NO='" + MaxEndorsementNo.ToString() + "' ";
            DataTable dt = DB.ExecuteQuery(strQry);
            if (dt.Rows.Count > 0)
            {
                MaxDocId = dt.Rows[0][0].ToString();
                bool alt_posted = dt.Rows[0]["POSTING_TAG"].ToString() == "Y";
                if (!alt_posted)
                    throw new CustomException("Unable to Proceed, Last Alteration is not Posted");
            }
            return MaxDocId;
        }
        /// <summary>
        /// Changes the model: REF_NO is repointed to the latest alteration's reference, and
        /// NewEndorsementNo becomes the maximum plus one, e.g. max 2 gives 3. When the new number
        /// is above 1, the document is reloaded with record type "P".
        /// </summary>
        public static DocumentHeaderModel GetLastAlteration(PostingDataModel model)
        {
            DocumentHeaderModel AlterationDoc = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO);
            int MaxEndorsementNo = GetLastAlterationDocNo(AlterationDoc);
            string MaxDocRefNo = GetLastAlterationRefNo(AlterationDoc, MaxEndorsementNo);
            model.REF_NO = MaxDocRefNo;
            model.IsAlteration = true;
            model.NewEndorsementNo = MaxEndorsementNo + 1;
            model.NewDocNo = AlterationDoc.DocNo;
            DocumentHeaderModel objAlteration = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO);
            if (model.IsAlteration && Convert.ToInt32(model.NewEndorsementNo) > 1)
                objAlteration = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "P");
            return objAlteration;
        }
        /// <summary>
        /// The lookups and the posted check run before the transaction. Inside it, two documents
        /// are created from the latest reference: first a record type "P" copy with COVER_TYPE WD,
        /// then the returned type "O" copy with COVER_TYPE WHD. Keep the order, because the second
        /// call overwrites the model fields the first call used.
        /// </summary>
        public static DocumentHeaderModel CreateAlteration(PostingDataModel model)
        {
            DocumentHeaderModel AlterationDoc = null;
            DocumentHeaderModel PolicyDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "O", null, false, model.APPLICATION_ID);
            int MaxEndorsementNo = GetLastAlterationDocNo(PolicyDocObj);
            string MaxDocRefNo = GetLastAlterationRefNo(PolicyDocObj, MaxEndorsementNo);
            TransactionHandler TxnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TxnBody = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                model.REF_NO = MaxDocRefNo;
                model.IsAlteration = true;
                model.NewEndorsementNo = MaxEndorsementNo + 1;
                model.NewDocNo = PolicyDocObj.DocNo;
                model.NewRecordType = "P";
                model.COVER_TYPE = "WD";
                DocHeaderUtility.CreateDocument(model, command);
                model.NewRecordType = "O";
                model.COVER_TYPE = "WHD";
                // Pairs each swapped column with a literal, so the "O" copy's ITEM_STATUS is
                // written as 'E'.
                model.SwappingCols = new string[] { "ITEM_STATUS" };
                model.WithSwappingCols = new string[] { "'E'" };
                AlterationDoc = DocHeaderUtility.CreateDocument(model, command);
            };
            TxnHandler.ExecuteTransaction(TxnBody);
            return AlterationDoc;
        }

        /// <summary>
        /// Replaces the "O" document's insured items with those of the "P" document under the same
        /// reference. Steps: check posting, delete derived item data and the items, copy the
        /// endorsed items, mark them ITEM_STATUS 'U', then rerun the alteration calculation. All
        /// steps share one command.
        /// </summary>
        internal static void RefreshFCLFromEndorsement(CommonParamsDataModel model)
        {
            TransactionHandler TxnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TxnBody = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                InsuredItemsUploadService svc = new InsuredItemsUploadService();
                InsuredCalculationService calculationService = new InsuredCalculationService();
                DocumentHeaderModel doc = svc.GetDocObj(Convert.ToInt32(model.OrgId), Convert.ToInt32(model.BranchId), model.RefNo, RecordType: "O");
                DocumentHeaderModel docEndorsed = svc.GetDocObj(Convert.ToInt32(model.OrgId), Convert.ToInt32(model.BranchId), model.RefNo, RecordType: "P");
                // The posting check runs before anything is deleted.
                DocHeaderUtility.CheckForPosted(doc, command);

                string whereCond = doc.GetWhereCond;
                calculationService.DeleteItemData(whereCond, command);


                string strDel = "delete from GLAS_DOC_INSURED_ITEMS_T " + whereCond;
                DB.ExecuteDML(strDel, command);

                string exCondition = " ";
                // Primary key columns and the creation audit columns are kept out of the copied
                // column set.
                List<string> exCols = DocHeaderUtility.GetPKCols();
                exCols.Add("CREATED_BY");
                exCols.Add("CREATION_DATE");
                DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_ITEMS_T", exCondition, exCols, docEndorsed, doc, command, null);
                string strUpdateItemStatus = " update GLAS_DOC_INSURED_ITEMS_T set ITEM_STATUS ='U'  " + DB.GetWhereFromParam(doc.GetWhereParams);
                DB.ExecuteDML(strUpdateItemStatus, doc.GetWhereParams, command);

                // The calculation uses the refreshed "O" document's org, branch, reference,
                // occupational class and issue count.
                RunCalculationDataModel CalmodeParams = new RunCalculationDataModel();
                CalmodeParams.Org = Convert.ToInt32(doc.OrgId);
                CalmodeParams.BranchId = Convert.ToInt32(doc.BranchId);
                CalmodeParams.RefNo = doc.RefNo;
                CalmodeParams.Occupational_Class = doc.OccupationalClass;
                CalmodeParams.Issue_Count = doc.IssueCount;
                calculationService.CalculationProcessForAlteration(CalmodeParams, command);


            };
            TxnHandler.ExecuteTransaction(TxnBody);
        }
    }
}
