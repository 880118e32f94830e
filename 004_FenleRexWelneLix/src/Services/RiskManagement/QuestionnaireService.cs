/*
 * Loads risk-profile questionnaire definitions and saves checklist answers. Questions come from
 * PF_RISK_PROF_QUESTION_SETUP_T, joined to their risk factor and value set, and are linked to a
 * product, to a process type, or to nothing. GetCheckList packs the factors, the questions and the
 * active values of each question's value set into one DataSet. Answers live in CHECKLIST_ANSWERS_T
 * under a checklist key: SaveChecklist uses the plain key, SaveChecklistIH uses key~ITEM_NO, and
 * GetSavedChecklist reads both forms.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using FenleRex.DordaTia.Utils;
using System.Web.UI;
using FenleRex.WelneLix.Models.RiskManagement;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using System.Collections.Generic;
using System.Linq;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.RiskManagement
{
    public class QuestionnaireService
    {
        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal, so it's becomes
        /// it''s. Null is returned as null, which appends as empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds a UNION of up to three selects. All of them are keyed to the main and sub product
        /// codes and limited to active questions of type EntryType under active factors. A product
        /// row links a question when it names either the question's own ID or its child question's
        /// ID.
        /// </summary>
        public DataTable GetProductBasedQuestions(string EntryType, string mainProducCode, string subProductCode, int orgId = 0, string DocReferenceKey = null)
        {

            //Get Questionare Here filtered by EntryType
            StringBuilder sb = new StringBuilder(@" SELECT RPQ.QUESTION_ID,RPQ.QUESTION_DESC,RPQ.RISK_PROFILE_FACTOR_ID,RPF.FACTOR_DESC, ");
            sb.Append(@" RPQ.MAXIMUM_SCORE,RPQ.VALUESET_ID,VALUESET_DESC,RPQ.ACTIVE, RPQ.QUESTION_TYPE, RPQ.REMARKS_ON, A.DISPLAY_ORDER ");
            sb.Append(@" , RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR, RPQ.CHILD_QUESTION_ON, RPQ.CHILD_QUESTION_ID, RPQ.QUESTION_DISPLAY_TYPE,RPQ.DB_FEILD_NAME ");
            sb.Append(@" FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ  ");
            sb.Append(@" join GLAS_SUB_PROD_QUESTIONS_T A ON (A.ORG_ID=RPQ.ORG_ID AND ((A.QUESTION_ID=RPQ.QUESTION_ID) or (A.QUESTION_ID=RPQ.CHILD_QUESTION_ID)))  ");
            sb.Append(@" left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID) ");
            sb.Append(@" , PF_RISK_PROFILE_FACTOR_T RPF  ");
            sb.Append(@" where RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID  ");
            sb.Append(@" and RPQ.ACTIVE='Y' and RPF.active='Y'  ");
            sb.Append(@" and RPQ.QUESTION_TYPE='").Append(SqlText(EntryType)).Append("' ");
            sb.Append(@" AND A.MAIN_PRODUCT_CODE='").Append(SqlText(mainProducCode)).Append("'  ");
            sb.Append(@" AND A.SUB_PRODUCT_CODE='").Append(SqlText(subProductCode)).Append("' ");
            // Questions listed for this product in GLAS_SUB_PROD_BENF_QUES_T are rider-specific,
            // so they are kept out of this branch. They can only come back through the third
            // branch.
            sb.Append(@" AND not exists (  ");
            sb.Append(@" select 'y' from GLAS_SUB_PROD_BENF_QUES_T  ");
            sb.Append(@" where MAIN_PRODUCT_CODE='").Append(SqlText(mainProducCode)).Append("'  ");
            sb.Append(@" and SUB_PRODUCT_CODE='").Append(SqlText(subProductCode)).Append("' ");
            sb.Append(@" and QUESTION_ID=RPQ.QUESTION_ID ) ");
            // The orgId filter is added to this first branch only; 0 means no org filter at all.
            if (orgId != 0)
                sb.Append(@" and RPQ.ORG_ID=").Append(orgId);

            // This second branch returns the child question of each matching parent. The active
            // and type checks apply to the parent RPQ, while the rider exclusion below is tested
            // on the child's QUESTION_ID. Factor columns come from the parent's factor and
            // DISPLAY_ORDER from the product link row.
            sb.Append(@" UNION SELECT ");
            sb.Append(@" RPQ_CHILD.QUESTION_ID,RPQ_CHILD.QUESTION_DESC,RPQ_CHILD.RISK_PROFILE_FACTOR_ID,RPF.FACTOR_DESC, ");
            sb.Append(@" RPQ_CHILD.MAXIMUM_SCORE,RPQ_CHILD.VALUESET_ID,VALUESET_DESC,RPQ_CHILD.ACTIVE, RPQ_CHILD.QUESTION_TYPE, RPQ_CHILD.REMARKS_ON,A.DISPLAY_ORDER ");
            sb.Append(@" , RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR, RPQ_CHILD.CHILD_QUESTION_ON, RPQ_CHILD.CHILD_QUESTION_ID, RPQ_CHILD.QUESTION_DISPLAY_TYPE,RPQ_CHILD.DB_FEILD_NAME ");
            sb.Append(@" FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ ");
            sb.Append(@" join GLAS_SUB_PROD_QUESTIONS_T A ON (A.ORG_ID=RPQ.ORG_ID AND ((A.QUESTION_ID=RPQ.QUESTION_ID) or (A.QUESTION_ID=RPQ.CHILD_QUESTION_ID))) ");
            sb.Append(@" LEFT OUTER JOIN PF_VALUESETS_T VS ON (RPQ.VALUESET_ID = VS.VALUESET_ID) ");
            sb.Append(@" , PF_RISK_PROFILE_FACTOR_T RPF ");
            sb.Append(@" ,PF_RISK_PROF_QUESTION_SETUP_T RPQ_CHILD where RPQ.ORG_ID = RPQ_CHILD.ORG_ID AND RPQ.CHILD_QUESTION_ID = RPQ_CHILD.QUESTION_ID ");
            sb.Append(@" and RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID  ");
            sb.Append(@" and RPQ.ACTIVE='Y' and RPF.active='Y'  ");
            sb.Append(@" and RPQ.QUESTION_TYPE='").Append(SqlText(EntryType)).Append("' ");
            sb.Append(@" AND A.MAIN_PRODUCT_CODE='").Append(SqlText(mainProducCode)).Append("' AND A.SUB_PRODUCT_CODE='").Append(SqlText(subProductCode)).Append("' ");
            sb.Append(@" AND not exists (  ");
            sb.Append(@" select 'y' from GLAS_SUB_PROD_BENF_QUES_T  ");
            sb.Append(@" where MAIN_PRODUCT_CODE='").Append(SqlText(mainProducCode)).Append("'  ");
            sb.Append(@" and SUB_PRODUCT_CODE='").Append(SqlText(subProductCode)).Append("' ");
            sb.Append(@" and QUESTION_ID=RPQ_CHILD.QUESTION_ID ) ");

            // The rider branch is added only for a non-empty DocReferenceKey whose document has at
            // least one rider. Otherwise the query keeps its two branches.
            if (!string.IsNullOrEmpty(DocReferenceKey))
            {
                DocumentHeaderModelILAS _currentDoc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(DocReferenceKey);
                List<IllustrationRiderDataModel> benefList = DocHeaderUtilityILAS.GetRiders(_currentDoc, null);
                if (benefList.Count > 0)
                {
                    sb.Append(@" union ");
                    sb.Append(@" SELECT RPQ.QUESTION_ID,RPQ.QUESTION_DESC,RPQ.RISK_PROFILE_FACTOR_ID,RPF.FACTOR_DESC, ");
                    sb.Append(@" RPQ.MAXIMUM_SCORE,RPQ.VALUESET_ID,VALUESET_DESC,RPQ.ACTIVE, RPQ.QUESTION_TYPE, RPQ.REMARKS_ON, A.DISPLAY_ORDER ");
                    sb.Append(@" , RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR, RPQ.CHILD_QUESTION_ON, RPQ.CHILD_QUESTION_ID, RPQ.QUESTION_DISPLAY_TYPE,RPQ.DB_FEILD_NAME ");
                    sb.Append(@" from PF_RISK_PROF_QUESTION_SETUP_T RPQ ");
                    sb.Append(@" inner join GLAS_SUB_PROD_BENF_QUES_T A ON (A.ORG_ID=RPQ.ORG_ID AND ((A.QUESTION_ID=RPQ.QUESTION_ID) or (A.QUESTION_ID=RPQ.CHILD_QUESTION_ID)))  ");
                    sb.Append(@" left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID) ");
                    sb.Append(@" , PF_RISK_PROFILE_FACTOR_T RPF  ");
                    sb.Append(@" where RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID  ");
                    sb.Append(@" and RPQ.ACTIVE='Y' and RPF.active='Y'  ");
                    sb.Append(@" and RPQ.QUESTION_TYPE='").Append(SqlText(EntryType)).Append("' ");
                    sb.Append(@" AND A.MAIN_PRODUCT_CODE='").Append(SqlText(mainProducCode)).Append("'  ");
                    sb.Append(@" AND A.SUB_PRODUCT_CODE='").Append(SqlText(subProductCode)).Append("' ");
                    sb.Append(@" AND exists (  ");
                    sb.Append(@" select 'y' from GLAS_SUB_PROD_BENF_QUES_T  ");
                    sb.Append(@" where MAIN_PRODUCT_CODE='").Append(SqlText(mainProducCode)).Append("'  ");
                    sb.Append(@" and SUB_PRODUCT_CODE='").Append(SqlText(subProductCode)).Append("' ");
                    // Rider codes are joined with commas into the IN list, so this branch returns
                    // only questions tied to benefits present on the document.
                    sb.Append(@" and QUESTION_ID=RPQ.QUESTION_ID and BENEFIT_CODE in (").Append(string.Join(",", benefList.Select(r => r.RiderCode).ToList())).Append(")) ");
                }
            }

            // Position 1 is QUESTION_ID. UNION also drops rows that come out identical from more
            // than one branch.
            sb.Append(@" order by 1 asc");

            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Same two-branch shape as the start of GetProductBasedQuestions, but questions are linked
        /// through IL_UND_PROCESS_TYPE_QUESTION_T for one org and process type. There is no rider
        /// exclusion and no DB_FEILD_NAME column.
        /// </summary>
        public DataTable GetProcessTypeQuestions(string EntryType, int OrgId, int ProcessTypeId)
        {

            //Get Questionare Here filtered by EntryType
            StringBuilder sb = new StringBuilder(" SELECT ");
            sb.Append(" RPQ.QUESTION_ID,RPQ.QUESTION_DESC,RPQ.RISK_PROFILE_FACTOR_ID,RPF.FACTOR_DESC, ");
            sb.Append(" RPQ.MAXIMUM_SCORE,RPQ.VALUESET_ID,VALUESET_DESC,RPQ.ACTIVE, RPQ.QUESTION_TYPE, RPQ.REMARKS_ON,A.DISPLAY_ORDER ");
            sb.Append(" , RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR, RPQ.CHILD_QUESTION_ON, RPQ.CHILD_QUESTION_ID, RPQ.QUESTION_DISPLAY_TYPE ");
            sb.Append(" FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ ");
            sb.Append(" join IL_UND_PROCESS_TYPE_QUESTION_T A ON (A.ORG_ID=RPQ.ORG_ID AND ((A.QUESTION_ID=RPQ.QUESTION_ID) or (A.QUESTION_ID=RPQ.CHILD_QUESTION_ID))) ");
            sb.Append(" left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID)");
            sb.Append(" , PF_RISK_PROFILE_FACTOR_T RPF  ");
            sb.Append(" where RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and RPF.active='Y' and RPQ.QUESTION_TYPE='").Append(SqlText(EntryType)).Append("' ");
            sb.Append(" AND A.ORG_ID='").Append(OrgId).Append("' AND A.PROCESS_TYPE_ID='").Append(ProcessTypeId).Append("' ");

                // The child branch repeats the org and process type filter against the same link
                // row A, so a child appears only when its parent's link matches.
                sb.Append(" UNION SELECT ");
            sb.Append(" RPQ_CHILD.QUESTION_ID,RPQ_CHILD.QUESTION_DESC,RPQ_CHILD.RISK_PROFILE_FACTOR_ID,RPF.FACTOR_DESC, ");
            sb.Append(" RPQ_CHILD.MAXIMUM_SCORE,RPQ_CHILD.VALUESET_ID,VALUESET_DESC,RPQ_CHILD.ACTIVE, RPQ_CHILD.QUESTION_TYPE, RPQ_CHILD.REMARKS_ON,A.DISPLAY_ORDER ");
            sb.Append(" , RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR, RPQ_CHILD.CHILD_QUESTION_ON, RPQ_CHILD.CHILD_QUESTION_ID, RPQ_CHILD.QUESTION_DISPLAY_TYPE ");
            sb.Append(" FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ ");
            sb.Append(" join IL_UND_PROCESS_TYPE_QUESTION_T A ON (A.ORG_ID=RPQ.ORG_ID AND ((A.QUESTION_ID=RPQ.QUESTION_ID) or (A.QUESTION_ID=RPQ.CHILD_QUESTION_ID))) ");
            sb.Append(" LEFT OUTER JOIN PF_VALUESETS_T VS ON (RPQ.VALUESET_ID = VS.VALUESET_ID) ");
            sb.Append(" , PF_RISK_PROFILE_FACTOR_T RPF ");
            sb.Append(" ,PF_RISK_PROF_QUESTION_SETUP_T RPQ_CHILD where RPQ.ORG_ID = RPQ_CHILD.ORG_ID AND RPQ.CHILD_QUESTION_ID = RPQ_CHILD.QUESTION_ID ");
            sb.Append(" and RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and RPF.active='Y' and RPQ.QUESTION_TYPE='").Append(SqlText(EntryType)).Append("' ");
            sb.Append(" AND A.ORG_ID='").Append(OrgId).Append("' AND A.PROCESS_TYPE_ID='").Append(ProcessTypeId).Append("' ");
            sb.Append(" order by 1 asc");
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Unlinked list used by GetCheckList for the underwriting page: every active question of
        /// EntryType. DISPLAY_ORDER is taken from the question itself rather than from a product
        /// link, and an orgId of 0 skips the org filter.
        /// </summary>
        public DataTable GetQuestions(string EntryType, int orgId = 0)
        {
            //Get Questionare Here filtered by EntryType
            StringBuilder sb = new StringBuilder(" SELECT RPQ.QUESTION_ID,RPQ.QUESTION_DESC,RPQ.RISK_PROFILE_FACTOR_ID,RPF.FACTOR_DESC, ");
            sb.Append(" RPQ.MAXIMUM_SCORE,RPQ.VALUESET_ID,RPQ.CHILD_QUESTION_ON,RPQ.CHILD_QUESTION_ID,VALUESET_DESC,RPQ.ACTIVE ");
            sb.Append(" , RPQ.QUESTION_TYPE, RPQ.REMARKS_ON, RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR, RPQ.DISPLAY_ORDER, RPQ.CHILD_QUESTION_ON, RPQ.CHILD_QUESTION_ID, RPQ.QUESTION_DISPLAY_TYPE,RPQ.DB_FEILD_NAME ");
            sb.Append(" FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ  ");
            sb.Append(" left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID), ");
            sb.Append(" PF_RISK_PROFILE_FACTOR_T RPF where RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID  ");
            sb.Append(" and RPQ.ACTIVE='Y' and RPF.active='Y'  ");
            sb.Append(" and RPQ.QUESTION_TYPE='").Append(SqlText(EntryType)).Append("' ");
            if (orgId != 0)
                sb.Append(" and RPQ.ORG_ID=").Append(orgId);

            sb.Append(" order by QUESTION_ID asc");

            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Matches both storage forms of a checklist key: for key ABC, rows keyed ABC and ABC~3 are
        /// returned but ABCD is not. Passing command lets the read run on an already open command.
        /// </summary>
        public DataTable GetSavedChecklist(ChecklistDataModel record, OracleCommand command = null)
        {
            string strQry = "select * from CHECKLIST_ANSWERS_T where ";
            strQry += @" ORG_ID='" + record.OrgId.ToString() + "' ";
            strQry += @" and (CHECKLIST_KEY = '" + SqlText(record.ChecklistKey) + "' or CHECKLIST_KEY like '" + SqlText(record.ChecklistKey) + "~%') ";

            return DB.ExecuteQuery(strQry, command);
        }

        /// <summary>
        /// Replaces the per-item answers of a checklist inside one transaction. It deletes the
        /// org's rows keyed ChecklistKey~anything, then inserts each question under
        /// ChecklistKey~ITEM_NO, such as ABC~2.
        /// </summary>
        public void SaveChecklistIH(ChecklistDataModel record)
        {

            TransactionHandler transactionHandler = new TransactionHandler();

            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody((command) =>
            {
                string sysDateSyntax = DBSyntax.GetSysdateSyntax();

                StringBuilder strQry = new StringBuilder("delete from CHECKLIST_ANSWERS_T where ");
                strQry.Append(" ORG_ID='").Append(record.OrgId).Append("' ");
                // Only suffixed keys match this delete, so answers stored under the plain key by
                // SaveChecklist stay in place.
                strQry.Append(" and CHECKLIST_KEY like '").Append(SqlText(record.ChecklistKey)).Append("~%' ");
                DB.ExecuteDML(strQry.ToString(), command);

                foreach (var question in record.Questions)
                {
                   
                    // Values go in as parameters through DB.InsertRecord. REMARKS is not written
                    // on this path, unlike in InsertAnswer.
                    OracleParameter[] oracleParameters = new OracleParameter[] {
                            new OracleParameter("ORG_ID", record.OrgId),
                            new OracleParameter("CHECKLIST_KEY", record.ChecklistKey + "~" + question.ITEM_NO),
                            new OracleParameter("QUESTION_ID", question.QUESTION_ID),
                            new OracleParameter("ANSWER", question.ANSWER),
                            new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                            new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject())
                        };
                    DB.InsertRecord("CHECKLIST_ANSWERS_T", oracleParameters, command);
                }

            });

            // The delete and all inserts share the command the handler passes into the body, so
            // they run as one unit.
            transactionHandler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Inserts one answer under the plain ChecklistKey, with no ~ITEM_NO suffix. CREATION_DATE
        /// is set from the database sysdate expression passed in. Both branches of SaveChecklist
        /// use it.
        /// </summary>
        private static void InsertAnswer(ChecklistDataModel record, ChecklistQuestionDataModel question, string sysDateSyntax, OracleCommand command)
        {
            //Insert Our Qestion Answer
            StringBuilder sb = new StringBuilder(" INSERT INTO CHECKLIST_ANSWERS_T ( ");
            sb.Append(" ORG_ID ");
            sb.Append(" ,CHECKLIST_KEY ");
            sb.Append(" ,QUESTION_ID ");
            sb.Append(" ,ANSWER ");
            sb.Append(" ,REMARKS ");
            sb.Append(" ,CREATED_BY ");
            sb.Append(" ,CREATION_DATE ");
            sb.Append(" ) values ( ");
            sb.Append(" '").Append(record.OrgId).Append("' ");
            sb.Append(" ,'").Append(SqlText(record.ChecklistKey)).Append("' ");
            sb.Append(" ,'").Append(question.QUESTION_ID).Append("' ");
            sb.Append(" ,'").Append(SqlText(question.ANSWER)).Append("' ");
            sb.Append(" ,'").Append(SqlText(question.REMARKS)).Append("' ");
            sb.Append(" ,'").Append(UserGlobals.GetUserName()).Append("' ");
            sb.Append(" ,").Append(sysDateSyntax);
            sb.Append(" )  ");
            DB.ExecuteDML(sb.ToString(), command);
        }

        /// <summary>
        /// Upserts answers stored under the plain key. It first reads the existing rows inside the
        /// transaction, then inserts or updates each question by QUESTION_ID. For SUITE_ANALYSIS
        /// checklists it then recomputes TOTAL_SCORE on the document header.
        /// </summary>
        public void SaveChecklist(ChecklistDataModel record)
        {

            TransactionHandler transactionHandler = new TransactionHandler();

            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody((command) =>
            {
                string sysDateSyntax = DBSyntax.GetSysdateSyntax();


                StringBuilder strQry = new StringBuilder("Select * from CHECKLIST_ANSWERS_T where ");
                strQry.Append(" ORG_ID='").Append(record.OrgId).Append("' ");
                strQry.Append(" and CHECKLIST_KEY='").Append(SqlText(record.ChecklistKey)).Append("' ");
                DataTable dtbl = DB.ExecuteQuery(strQry.ToString(), command);

                //No record are available, does insert operation
                if (dtbl.Rows.Count == 0)
                {
                    // No saved rows exist for this key, so every question is inserted.
                    foreach (var question in record.Questions)
                        InsertAnswer(record, question, sysDateSyntax, command);

                    // The score is read after the answers are written, using the same command. It
                    // is stored on the IL_DOC_HEADER_T row matched without issue count and
                    // endorsement.
                    if(record.ChecklistType == "SUITE_ANALYSIS"){
                        DocumentHeaderModelILAS _currentDoc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(record.ReferenceKey);
                        List<OracleParameter> _toUpdateParams = new List<OracleParameter>()
                            {
                                new OracleParameter("TOTAL_SCORE", DocHeaderUtilityILAS.GetTotalScore(_currentDoc, command)),
                                new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("LAST_UPDATE_DATE", DateTime.Now),
                            };
                        DB.UpdateRecord("IL_DOC_HEADER_T", _toUpdateParams.ToArray(), _currentDoc.GetWhereParamsWihoutIssueCountAndEndorsement, command);
                    }
                }
                else
                {
                    foreach (var question in record.Questions)
                    {
                        // IDs are compared as strings, so a numeric column value of 14 matches a
                        // model ID of 14. A question with no saved row is inserted instead of
                        // updated, and the loop moves on.
                        if (!dtbl.Rows.Cast<DataRow>().Any(r => Convert.ToString(r["QUESTION_ID"]) == Convert.ToString(question.QUESTION_ID)))
                        {
                            InsertAnswer(record, question, sysDateSyntax, command);
                            continue;
                        }
                        //Update Our Qestion Answer
                        StringBuilder sb = new StringBuilder(" UPDATE CHECKLIST_ANSWERS_T SET ");
                        sb.Append(" ANSWER = '").Append(SqlText(question.ANSWER)).Append("' ");
                        sb.Append(" ,REMARKS = '").Append(SqlText(question.REMARKS)).Append("' ");
                        sb.Append(" ,LAST_UPDATED_BY = '").Append(UserGlobals.GetUserName()).Append("' ");
                        sb.Append(" ,LAST_UPDATE_DATE = ").Append(sysDateSyntax);
                        sb.Append(" WHERE ORG_ID = '").Append(record.OrgId).Append("' ");
                        sb.Append(" AND CHECKLIST_KEY = '").Append(SqlText(record.ChecklistKey)).Append("' ");
                        sb.Append(" AND QUESTION_ID = '").Append(question.QUESTION_ID).Append("' ");
                        DB.ExecuteDML(sb.ToString(), command);
                    }

                    // Same score refresh as on the insert path. It runs after the loop so the
                    // total includes every updated answer.
                    if (record.ChecklistType == "SUITE_ANALYSIS")
                    {
                        DocumentHeaderModelILAS _currentDoc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(record.ReferenceKey);
                        List<OracleParameter> _toUpdateParams = new List<OracleParameter>()
                            {
                                new OracleParameter("TOTAL_SCORE", DocHeaderUtilityILAS.GetTotalScore(_currentDoc, command)),
                                new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("LAST_UPDATE_DATE", DateTime.Now),
                            };
                        DB.UpdateRecord("IL_DOC_HEADER_T", _toUpdateParams.ToArray(), _currentDoc.GetWhereParamsWihoutIssueCountAndEndorsement, command);
                    }

                }

            });

            transactionHandler.ExecuteTransaction(transactionBody);
        }


        /// <summary>
        /// Returns a DataSet of three tables in this order: RiskProfileFactor, Question and Answer.
        /// FromUnderwritingPage must be exactly the string "true" to use the unlinked question
        /// list. Any other value, including null, takes the product-based list with org filter 0.
        /// </summary>
        public DataSet GetCheckList(string EntryType, string MainProductCode, string SubProductCode, string FromUnderwritingPage, string DocReferenceKey = null)
        {


            //Get Riskprofile factor
            RiskProfileFactorService rpfService = new RiskProfileFactorService();

            //Get Valueset Value
            PFValueSetValueService pvsvService = new PFValueSetValueService();

            DataSet dsSet = new DataSet();

            //Get Risk Profile Factor
            DataTable dtblProfileFactor = rpfService.GetActiveData();
            // These table names are how the three tables are told apart in the returned DataSet.
            dtblProfileFactor.TableName = "RiskProfileFactor";

            //Get Questionare Here filtered by EntryType
            DataTable dtblQuestions = new DataTable();
            if (FromUnderwritingPage == "true")
            {
                dtblQuestions = GetQuestions(EntryType);
            }
            else
            {
                dtblQuestions = GetProductBasedQuestions(EntryType, MainProductCode, SubProductCode, 0, DocReferenceKey);
            }

            dtblQuestions.TableName = "Question";

            //Create Dynamic Answer DataTable
            DataTable dtblAnswer = new DataTable();
            dtblAnswer.TableName = "Answer";
            // Columns added by name only are string typed. Each value-set table must contain all
            // seven of these columns, or copying a row fails.
            string[] arrayColumns = { "VALUE_ID", "VALUE_DESC", "VALUE_SCORE", "VALUESET_ID", "VALUE_FROM", "VALUE_TO", "VALUE_CODE" };
            foreach (string colName in arrayColumns)
            {
                dtblAnswer.Columns.Add(colName);
            }

            //For Caching Valueset
            Dictionary<int, DataTable> htValueSet = new Dictionary<int, DataTable>();

            //Adding Tables to Dataset
            dsSet.Tables.Add(dtblProfileFactor);
            dsSet.Tables.Add(dtblQuestions);

            for (int i = 0; i < dtblQuestions.Rows.Count; i++)
            {
                DataRow row = dtblQuestions.Rows[i];
                // Index 5 is VALUESET_ID in both question queries. Questions without a value set
                // add no answers.
                if (!(Convert.IsDBNull(row[5])))
                {
                    int ValueSetID = Convert.ToInt32(row[5]);

                    //Get Our Valueset DataTable
                    DataTable dtblValues = new DataTable();
                    // A cache hit means this value set's rows were already copied, so continue
                    // skips them. For value sets 7, 7 and 9, Answer gets set 7's values once, then
                    // set 9's. Answer rows link back to questions only through VALUESET_ID.
                    if (htValueSet.ContainsKey(ValueSetID))
                    {
                        dtblValues = htValueSet[ValueSetID];
                        continue;
                    }
                    else
                    {
                        dtblValues = pvsvService.GetActiveData(ValueSetID);
                        htValueSet.Add(ValueSetID, dtblValues);
                    }

                    //Adding Data For Specific Valueset
                    foreach (DataRow valueRow in dtblValues.Rows)
                    {
                        DataRow objNewRow = dtblAnswer.NewRow();
                        foreach (string colName in arrayColumns)
                        {
                            objNewRow[colName] = valueRow[colName];
                        }
                        dtblAnswer.Rows.Add(objNewRow);
                    }
                }
            }

            // Answer is added after it is filled, so it is always the third table.
            dsSet.Tables.Add(dtblAnswer);

            return dsSet;

        }
    }
}
