/*
 * Copies and checks insurance document headers identified by a twelve-column composite key,
 * working on documents that carry posting, submit, approval and convert flags. GetPKColsArray and
 * GetPKValsArray give that key as matching column and value lists, and the copy routines use them
 * to clone rows from an old document into a new one: CopyRecordInternal builds the column list
 * with GetMainCols and runs the INSERT ... SELECT through CopyRecord, while CopyCharges and
 * CopyChecklist copy default charges and checklist answers. Guard methods throw CustomException
 * when mandatory key fields are missing, the underwriting period is not open, or the header is
 * posted, approved or converted. Every query runs on the OracleCommand the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using System.Security.Cryptography;

using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.Setups;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Fills the nine stored-procedure parameters from the illustration header and runs
        /// GENERATE_IL_DETAIL_MONTHLY_P on the caller's command; it returns nothing, so any result
        /// stays in the database.
        /// </summary>
        public static void GenerateIllustration(IllustrationHeaderDataModel illustration, OracleCommand command)
        {
            // Parameters are positional in this array; the last one, the illustration id, is
            // always the constant 1 and not taken from the model.
            OracleParameter[] oracleParameters = new OracleParameter[9]
            {
                new OracleParameter("@P_ORG_ID", illustration.OrgId),
                new OracleParameter("@P_BRANCH_ID", illustration.BranchId),
                new OracleParameter("@P_MAIN_PRODUCT_CODE", illustration.MainProductCode),
                new OracleParameter("@P_SUB_PRODUCT_CODE", illustration.SubProductCode),
                new OracleParameter("@P_ISSUE_COUNT", illustration.IssueCount),
                new OracleParameter("@P_DOCUMENT_NO", illustration.DocNo),
                new OracleParameter("@P_DOCUMENT_YEAR", illustration.DocYear),
                new OracleParameter("@P_APPLICATION_ID", illustration.ApplicationId),
                new OracleParameter("@P_ILLUSTRATION_ID", 1)
            };

            var strSpName = "GENERATE_IL_DETAIL_MONTHLY_P";
            DB.ExecuteSP(strSpName, oracleParameters, "select", command);
            // Puts the shared command back into Text mode so that later plain SQL sent on the same
            // command is not run as a procedure call; a null command is skipped.
            if (command != null) command.CommandType = CommandType.Text;
        }

        /// <summary>
        /// The order here is the contract for the whole key: GetPKValsArray returns the twelve
        /// values in exactly this order, and CopyRecord pairs the two lists by position, so adding,
        /// removing or reordering a column here needs the same change there.
        /// </summary>
        public static string[] GetPKColsArray()
        {
            string[] strCols = {  "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE",
                                        "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE",
                                        "RECORD_TYPE", "DOCUMENT_YEAR", "ISSUE_COUNT", "ENDORSEMENT_NO",
                                        "APPLICATION_ID", "DOCUMENT_NO"};

            return strCols;
        }

        /// <summary>
        /// Same twelve key columns as a List, for callers that need Contains or list operations.
        /// </summary>
        public static List<string> GetPKCols()
        {
            string[] strCols = GetPKColsArray();
            return strCols.ToList();
        }

        /// <summary>
        /// Comma-joined key columns for the column list of an INSERT, for example
        /// "ORG_ID,BRANCH_ID,...,DOCUMENT_NO".
        /// </summary>
        public static string GetPKColsForInsert()
        {
            string[] strCols = GetPKColsArray();
            return string.Join(",", strCols);
        }

        /// <summary>
        /// Returns the key values of a document in the same order as GetPKColsArray: the InsuType
        /// value goes to TAKAFUL_TYPE, Year to DOCUMENT_YEAR and DocNo, last, to DOCUMENT_NO.
        /// </summary>
        public static string[] GetPKValsArray(DocumentHeaderModelILAS DocObj)
        {
            string[] strVals = { DocObj.OrgId.ToString() ?? "", DocObj.BranchId.ToString() ?? "", DocObj.MainProductCode.ToString() ?? "",
                                 DocObj.SubProductCode.ToString() ?? "", DocObj.InsuType, DocObj.DocType,
                                 DocObj.RecordType, DocObj.Year, DocObj.IssueCount, DocObj.EndorsementNo, DocObj.ApplicationId,
                                 DocObj.DocNo};

            return strVals;
        }

        /// <summary>
        /// Each value has its single quotes doubled and is wrapped as a string literal, so numbers
        /// are sent as text too; for values 1, 2 and a'b the start of the result is '1','2','a''b'.
        /// </summary>
        public static string GetPKValsForInsert(DocumentHeaderModelILAS DocObj)
        {
            string[] strVals = GetPKValsArray(DocObj);
            return "'" + string.Join("','", strVals.Select(v => EscapeSqlValue(v))) + "'";
        }

        /// <summary>
        /// Looks up a value in the posting model's parallel COLS and VALS arrays by exact,
        /// case-sensitive name; the first match wins and null comes back when the name is absent,
        /// so with COLS {ORG_ID, REINSURER_CODE} and VALS {1, R01} the name REINSURER_CODE gives
        /// R01.
        /// </summary>
        public static string GetColumnValue(PostingDataModel record, string str)
        {
            for (int i = 0; i < record.COLS.Length; i++)
            {
                if (record.COLS[i] == str)
                    return record.VALS[i];
            }
            return null;
        }

        /// <summary>
        /// Passes straight through to PeriodSetupService.GetFreezedPeriodDateUnderwriting; the
        /// command is optional here and is forwarded as given, including null.
        /// </summary>
        public static string GetFreezedPeriodDate(int OrgId, int BranchId, int ApplicationId, string EntryDate, OracleCommand command = null)
        {
            return PeriodSetupService.GetFreezedPeriodDateUnderwriting(OrgId, BranchId, ApplicationId, EntryDate, command);
        }

        /// <summary>
        /// Builds a two-column posting model from the reinsurer and lets NumberGenerationService
        /// produce the next number on the caller's command.
        /// </summary>
        public static string GetNewReinsurerNo(ReinsurerDataModel model, OracleCommand command)
        {
            PostingDataModel post_model = new PostingDataModel();
            FillReinsurerPostingModel(post_model, model);

            return NumberGenerationService.GetNewNumber(model, post_model, command);
        }

        /// <summary>
        /// Same posting model as GetNewReinsurerNo, but asks NumberGenerationService for a
        /// reference number under the given key, with no command.
        /// </summary>
        public static string GetNewReinsurerRef(ReinsurerDataModel model, string key)
        {
            PostingDataModel post_model = new PostingDataModel();
            FillReinsurerPostingModel(post_model, model);

            return NumberGenerationService.GetNewRefNo(model, post_model, key);
        }

        /// <summary>
        /// Sets the model's COLS and VALS to ORG_ID and REINSURER_CODE, with a null code replaced
        /// by an empty string, and then hands the filled model to FillKeys, so the arrays must be
        /// set before that call.
        /// </summary>
        public static void FillReinsurerPostingModel(PostingDataModel model, ReinsurerDataModel reinsurer_model)
        {
            string[] strCols = { "ORG_ID", "REINSURER_CODE" };
            string[] strVals = { reinsurer_model.OrgId.ToString() ?? "", reinsurer_model.REINSURER_CODE ?? "" };
            model.COLS = strCols;
            model.VALS = strVals;

            FillKeys(model);
        }

        /// <summary>
        /// Period lookup for the given issue date, delegated to
        /// PeriodSetupService.GetPeriodInfoTakaful.
        /// </summary>
        public static PeriodSetupDataModel GetPeriodInfo(int OrgId, int BranchId, int ApplicationId, string IssueDate, OracleCommand command)
        {
            return PeriodSetupService.GetPeriodInfoTakaful(OrgId, BranchId, ApplicationId, IssueDate, command);
        }

        /// <summary>
        /// Throws when the period is closed for underwriting or has not started yet; the message
        /// quotes EntryDateGiven from the model.
        /// </summary>
        public static void CheckForPeriodOpen(PeriodSetupDataModel model)
        {
            if (model.IsUnderwritingClosed || model.IsUnderwritingNotStarted)
                throw new CustomException("Underwriting Period for Date " + model.EntryDateGiven + " is either closed or not started. Please Check Period Setup.");
        }

        /// <summary>
        /// Convenience form that reads the period for the issue date and applies the open-period
        /// check in one call.
        /// </summary>
        public static void CheckForPeriodOpen(int OrgId, int BranchId, int ApplicationId, string IssueDate, OracleCommand command)
        {
            PeriodSetupDataModel pmodel = GetPeriodInfo(OrgId, BranchId, ApplicationId, IssueDate, command);
            CheckForPeriodOpen(pmodel);
        }

        /// <summary>
        /// Checks the key fields in a fixed order and throws on the first one missing, where a
        /// numeric id of 0 or a null or empty string counts as missing; CheckForPosted and
        /// CheckForConverted run it before they query the header.
        /// </summary>
        public static void CheckForMandatoryValues(DocumentHeaderModelILAS model)
        {
            if (model.OrgId == 0)
                throw new CustomException("Org not found");
            if (model.BranchId == 0)
                throw new CustomException("BranchId not found");
            if (model.MainProductCode == 0)
                throw new CustomException("MainProductCode not found");
            if (model.SubProductCode == 0)
                throw new CustomException("SubProductCode not found");
            if (string.IsNullOrEmpty(model.InsuType))
                throw new CustomException("InsuType not found");
            if (string.IsNullOrEmpty(model.DocType))
                throw new CustomException("DocType not found");
            if (string.IsNullOrEmpty(model.RecordType))
                throw new CustomException("RecordType not found");
            if (string.IsNullOrEmpty(model.Year))
                throw new CustomException("Year not found");
            if (string.IsNullOrEmpty(model.IssueCount))
                throw new CustomException("Issue Count not found");
            if (string.IsNullOrEmpty(model.EndorsementNo))
                throw new CustomException("Issue Count not found");
            if (string.IsNullOrEmpty(model.ApplicationId))
                throw new CustomException("Application Id not found");
        }

        /// <summary>
        /// Overload for copies driven by a posting model: no extra WHERE condition is added, and
        /// the model is passed on so its convert and swap settings reach CopyRecord.
        /// </summary>
        public static void CopyRecordInternal(string TableName, PostingDataModel model,
                                                List<string> IgnoredCols,
                                                DocumentHeaderModelILAS OldDocObj, DocumentHeaderModelILAS NewDocObj,
                                                OracleCommand command)
        {
            CopyRecordInternal(TableName, null, IgnoredCols, OldDocObj, NewDocObj, command, model);
        }
        /// <summary>
        /// Clones the rows of one table from the old document into the same table under the new
        /// document's key: rows are selected with the old document's WHERE condition and inserted
        /// with the new key values in place of the key columns.
        /// </summary>
        public static void CopyRecordInternal(string TableName, string SpecialCond, List<string> IgnoredCols,
                                                DocumentHeaderModelILAS OldDocObj, DocumentHeaderModelILAS NewDocObj,
                                                OracleCommand command, PostingDataModel model = null)
        {
            // SpecialCond is appended to the text as is, with no separator, so a caller must start
            // it with its own leading space and AND.
            string strWhereCond = OldDocObj.GetWhereCond;
            if (!string.IsNullOrEmpty(SpecialCond))
                strWhereCond += SpecialCond;

            // The key columns and the new document's quoted key values go into the insert in front
            // of the copied columns.
            string strPKCols = GetPKColsForInsert();
            string strPKVals = GetPKValsForInsert(NewDocObj);

            // IgnoredCols must hold the key columns and CREATED_BY and CREATION_DATE, because
            // CopyRecord adds those itself; if GetMainCols returned any of them the INSERT would
            // name a column twice and the statement would fail.
            string strMainCols = GetMainCols(TableName, IgnoredCols, command);
            // With a model, the model's ConvertToPolicy flag goes through; without one the copy
            // runs with no column swapping.
            if (model != null)
                CopyRecord(TableName, TableName, strMainCols, strPKCols, strPKVals, strWhereCond, command, model.ConvertToPolicy, model);
            else
                CopyRecord(TableName, TableName, strMainCols, strPKCols, strPKVals, strWhereCond, command, false, null);
        }

        /// <summary>
        /// Builds a checklist key from the document key fields, joined by commas, with
        /// SubProductCode placed last and the suffix -MEMBER; the payer and suitability keys below
        /// differ only in their suffix.
        /// </summary>
        public static string GetChecklistKeyForMedicalQuestionnaireMember(DocumentHeaderModelILAS DocObj)
        {
            StringBuilder strCondition = new StringBuilder(DocObj.OrgId.ToString() ?? "")
                                            .Append(",").Append(DocObj.BranchId)
                                            .Append(",").Append(DocObj.MainProductCode)
                                            .Append(",").Append(DocObj.InsuType)
                                            .Append(",").Append(DocObj.DocType)
                                            .Append(",").Append(DocObj.DocNo)
                                            .Append(",").Append(DocObj.RecordType)
                                            .Append(",").Append(DocObj.Year)
                                            .Append(",").Append(DocObj.IssueCount)
                                            .Append(",").Append(DocObj.EndorsementNo)
                                            .Append(",").Append(DocObj.ApplicationId)
                                            .Append(",").Append(DocObj.SubProductCode)
                                            .Append("-MEMBER");
            return strCondition.ToString();
        }

        public static string GetChecklistKeyForSuitabilityAnalysisQuestionnaire(DocumentHeaderModelILAS DocObj)
        {
            StringBuilder strCondition = new StringBuilder(DocObj.OrgId.ToString() ?? "")
                                            .Append(",").Append(DocObj.BranchId)
                                            .Append(",").Append(DocObj.MainProductCode)
                                            .Append(",").Append(DocObj.InsuType)
                                            .Append(",").Append(DocObj.DocType)
                                            .Append(",").Append(DocObj.DocNo)
                                            .Append(",").Append(DocObj.RecordType)
                                            .Append(",").Append(DocObj.Year)
                                            .Append(",").Append(DocObj.IssueCount)
                                            .Append(",").Append(DocObj.EndorsementNo)
                                            .Append(",").Append(DocObj.ApplicationId)
                                            .Append(",").Append(DocObj.SubProductCode)
                                            .Append("-SU_ANALYSIS");
            return strCondition.ToString();
        }

        public static string GetChecklistKeyForMedicalQuestionnairePayer(DocumentHeaderModelILAS DocObj)
        {
            StringBuilder strCondition = new StringBuilder(DocObj.OrgId.ToString() ?? "")
                                            .Append(",").Append(DocObj.BranchId)
                                            .Append(",").Append(DocObj.MainProductCode)
                                            .Append(",").Append(DocObj.InsuType)
                                            .Append(",").Append(DocObj.DocType)
                                            .Append(",").Append(DocObj.DocNo)
                                            .Append(",").Append(DocObj.RecordType)
                                            .Append(",").Append(DocObj.Year)
                                            .Append(",").Append(DocObj.IssueCount)
                                            .Append(",").Append(DocObj.EndorsementNo)
                                            .Append(",").Append(DocObj.ApplicationId)
                                            .Append(",").Append(DocObj.SubProductCode)
                                            .Append("-PAYER");
            return strCondition.ToString();
        }

        /// <summary>
        /// Unlike the questionnaire keys, this key puts SubProductCode fourth and has no suffix:
        /// with OrgId 1, BranchId 2, MainProductCode 3 and SubProductCode 4 it starts 1,2,3,4,
        /// while the member key starts 1,2,3 and ends ,4-MEMBER.
        /// </summary>
        public static string GetChecklistKeyForUnderwriting(DocumentHeaderModelILAS DocObj)
        {
            StringBuilder strCondition = new StringBuilder(DocObj.OrgId.ToString() ?? "")
                                            .Append(",").Append(DocObj.BranchId)
                                            .Append(",").Append(DocObj.MainProductCode)
                                            .Append(",").Append(DocObj.SubProductCode)
                                            .Append(",").Append(DocObj.InsuType)
                                            .Append(",").Append(DocObj.DocType)
                                            .Append(",").Append(DocObj.DocNo)
                                            .Append(",").Append(DocObj.RecordType)
                                            .Append(",").Append(DocObj.Year)
                                            .Append(",").Append(DocObj.IssueCount)
                                            .Append(",").Append(DocObj.EndorsementNo)
                                            .Append(",").Append(DocObj.ApplicationId);
            return strCondition.ToString();
        }

        /// <summary>
        /// Inserts the product's default charges for the new document, with amounts worked out from
        /// the old document's illustration sums; each charge row found adds one IL_DOC_CHARGES_T
        /// row, and no row is added when the product has no default charges.
        /// </summary>
        public static void CopyCharges(DocumentHeaderModelILAS OldDocObj, DocumentHeaderModelILAS NewDocObj,
                                                OracleCommand command)
        {
            // The illustration supplies the organisation used in the filter and the sum covered
            // and basic contribution that the charge amounts are based on.
            IllustrationHeaderDataModel modelIll = OldDocObj.GetIllustration(command);

            string strPKCols = GetPKColsForInsert();
            string strPKVals = GetPKValsForInsert(NewDocObj);

            // Joins the charge setup with the sub-product charges on organisation and charge code
            // and keeps only rows tagged as default; a missing rate or flat amount is read as 0
            // through NVL.
            StringBuilder strQry = new StringBuilder("select ");
            strQry.Append(" a.CHARGE_CODE ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.CHARGE_RATE,0) CHARGE_RATE");
            strQry.Append(" , ").Append(DBSyntax.NVL).Append("(b.CHARGE_FLAT_AMT, 0) CHARGE_FLAT_AMT");
            strQry.Append(" , a.CHARGE_RATE_TYPE, APPLY_ON, b.DEFAULT_TAG, a.CHARGE_RATE_TYPE, b.MIN_AMOUNT, b.MAX_AMOUNT ");
            strQry.Append(" from TK_CHARGES_SETUP_T a, GLAS_SUB_PRODUCT_CHARGES_T b ");
            strQry.Append(" WHERE a.ORG_ID = b.ORG_ID and a.CHARGE_CODE = b.CHARGE_CODE ");
            strQry.Append(" AND a.ORG_ID ='" + modelIll.OrgId.ToString() + "' ");
            strQry.Append(" AND b.MAIN_PRODUCT_CODE ='" + OldDocObj.MainProductCode.ToString() + "' ");
            strQry.Append(" AND b.SUB_PRODUCT_CODE ='" + OldDocObj.SubProductCode.ToString() + "' ");
            strQry.Append(" AND b.DEFAULT_TAG ='Y' ");

            DataTable dtCharges = DB.ExecuteQuery(strQry.ToString(), command);
            if (dtCharges.Rows.Count > 0) //add
            {
                foreach (DataRow drCharges in dtCharges.Rows)
                {
                    double dblCharges_Amount = 0.0;
                    double dblCharge_Rate = 0.0;
                    string strCharge_Code = drCharges["CHARGE_CODE"].ToString();
                    dblCharge_Rate = ConversionExtensions.ToDouble(drCharges["CHARGE_RATE"].ToString());
                    string strCharge_Rate_Type = drCharges["CHARGE_RATE_TYPE"].ToString();
                    string strApply_On = drCharges["APPLY_ON"].ToString();
                    double dblMin_Amount = ConversionExtensions.ToDouble(drCharges["MIN_AMOUNT"].ToString());
                    double dblMax_Amount = ConversionExtensions.ToDouble(drCharges["MAX_AMOUNT"].ToString());

                    // APPLY_ON S bases the charge on the sum covered and any other value bases it
                    // on the basic contribution; rate type PC divides by 100 and any other type
                    // divides by 1000.
                    if (strApply_On == "S")
                    {
                        if (strCharge_Rate_Type == "PC")
                        {
                            // Example: sum covered 500000 at rate 2 with type PC gives 500000 * 2
                            // / 100 = 10000; the same rate with another type gives 500000 * 2 /
                            // 1000 = 1000.
                            dblCharges_Amount = ConversionExtensions.ToDouble((modelIll.SumCoveredModal * dblCharge_Rate / 100).ToString());
                        }
                        else
                        {
                            dblCharges_Amount = ConversionExtensions.ToDouble((modelIll.SumCoveredModal * dblCharge_Rate / 1000).ToString());
                        }
                    }
                    else // Premium
                    {
                        if (strCharge_Rate_Type == "PC")
                        {
                            dblCharges_Amount = ConversionExtensions.ToDouble((modelIll.BasicContributionModal * dblCharge_Rate / 100).ToString());
                        }
                        else
                        {
                            dblCharges_Amount = ConversionExtensions.ToDouble((modelIll.BasicContributionModal * dblCharge_Rate / 1000).ToString());
                        }
                    }
                    // The amount is rounded with 0 places before the limits are applied, so the
                    // minimum and maximum are compared with the rounded figure.
                    dblCharges_Amount = RoundingExtensions.Round(dblCharges_Amount, 0);
                    // A limit of 0 means no limit, and because of the else only one bound can
                    // apply: a rounded 1000 with minimum 1500 becomes 1500, and 9000 with maximum
                    // 5000 becomes 5000.
                    if (dblMin_Amount != 0 && dblCharges_Amount < dblMin_Amount)
                        dblCharges_Amount = dblMin_Amount;
                    else if (dblMax_Amount != 0 && dblCharges_Amount > dblMax_Amount)
                        dblCharges_Amount = dblMax_Amount;

                    // Each charge row is written with the new document's key, the charge code and
                    // rate, the current user and the database system date as creator, AUTO_INSERT
                    // set to 1, and the computed amount.
                    StringBuilder strQry1 = new StringBuilder("insert into IL_DOC_CHARGES_T (").Append(strPKCols).Append(", CHARGE_CODE,CHARGE_RATE,CREATED_BY,CREATION_DATE,AUTO_INSERT,CHARGES_AMOUNT) ");
                    strQry1.Append(" values (").Append(strPKVals).Append(",'").Append(EscapeSqlValue(strCharge_Code)).Append("',").Append(dblCharge_Rate).Append(",'").Append(EscapeSqlValue(UserGlobals.GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + ",'1',").Append(dblCharges_Amount);
                    strQry1.Append(" ) ");
                    DB.ExecuteDML(strQry1.ToString(), command);
                }
            }
        }

        /// <summary>
        /// Copies checklist answers from the old document to the new one for four key families:
        /// member medical, payer medical, underwriting and suitability analysis.
        /// </summary>
        public static void CopyChecklist(DocumentHeaderModelILAS OldDocObj, DocumentHeaderModelILAS NewDocObj,
                                        OracleCommand command)
        {
            // Keys have single quotes doubled before they are put into the quoted SQL literals.
            string old_key = EscapeSqlValue(GetChecklistKeyForMedicalQuestionnaireMember(OldDocObj));
            string new_key = EscapeSqlValue(GetChecklistKeyForMedicalQuestionnaireMember(NewDocObj));

            // Existing answers under the new key are deleted first, so running the copy again
            // replaces the rows instead of adding duplicates.
            DB.ExecuteDML("delete from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='" + new_key + "' ", command);

            // INSERT ... SELECT keeps the question ids, answers and remarks from the old key,
            // writes them under the new document's organisation and key, and sets both the creator
            // and last-update audit columns to the current user and the system date.
            StringBuilder query = new StringBuilder("Insert into CHECKLIST_ANSWERS_T (ORG_ID,CHECKLIST_KEY,QUESTION_ID,ANSWER,LAST_UPDATED_BY,LAST_UPDATE_DATE,REMARKS,CREATED_BY,CREATION_DATE)");
            query.Append(" select '")
                    .Append(NewDocObj.OrgId).Append("', '")
                    .Append(new_key).Append("',  QUESTION_ID,ANSWER, '")
                    .Append(EscapeSqlValue(UserGlobals.GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + ",REMARKS,'")
                    .Append(EscapeSqlValue(UserGlobals.GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + " from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='")
                    .Append(old_key).Append("' ");
            DB.ExecuteDML(query.ToString(), command);


            old_key = EscapeSqlValue(GetChecklistKeyForMedicalQuestionnairePayer(OldDocObj));
            new_key = EscapeSqlValue(GetChecklistKeyForMedicalQuestionnairePayer(NewDocObj));

            DB.ExecuteDML("delete from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='" + new_key + "' ", command);

            query = new StringBuilder("Insert into CHECKLIST_ANSWERS_T (ORG_ID,CHECKLIST_KEY,QUESTION_ID,ANSWER,LAST_UPDATED_BY,LAST_UPDATE_DATE,REMARKS,CREATED_BY,CREATION_DATE)");
            query.Append(" select '")
                    .Append(NewDocObj.OrgId).Append("', '")
                    .Append(new_key).Append("',  QUESTION_ID,ANSWER, '")
                    .Append(EscapeSqlValue(UserGlobals.GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + ",REMARKS,'")
                    .Append(EscapeSqlValue(UserGlobals.GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + " from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='")
                    .Append(old_key).Append("' ");
            DB.ExecuteDML(query.ToString(), command);


            // The underwriting family uses the unsuffixed key built by
            // GetChecklistKeyForUnderwriting, following the same delete-then-copy steps.
            old_key = EscapeSqlValue(GetChecklistKeyForUnderwriting(OldDocObj));
            new_key = EscapeSqlValue(GetChecklistKeyForUnderwriting(NewDocObj));

            DB.ExecuteDML("delete from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='" + new_key + "' ", command);

            query = new StringBuilder("Insert into CHECKLIST_ANSWERS_T (ORG_ID,CHECKLIST_KEY,QUESTION_ID,ANSWER,LAST_UPDATED_BY,LAST_UPDATE_DATE,REMARKS,CREATED_BY,CREATION_DATE)");
            query.Append(" select '")
                    .Append(NewDocObj.OrgId).Append("', '")
                    .Append(new_key).Append("',  QUESTION_ID,ANSWER, '")
                    .Append(EscapeSqlValue(UserGlobals.GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + ",REMARKS,'")
                    .Append(EscapeSqlValue(UserGlobals.GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + " from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='")
                    .Append(old_key).Append("' ");
            DB.ExecuteDML(query.ToString(), command);

            // The suitability analysis family is the last of the four and follows the same
            // delete-then-copy pattern.
            old_key = EscapeSqlValue(GetChecklistKeyForSuitabilityAnalysisQuestionnaire(OldDocObj));
            new_key = EscapeSqlValue(GetChecklistKeyForSuitabilityAnalysisQuestionnaire(NewDocObj));

            DB.ExecuteDML("delete from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='" + new_key + "' ", command);

            query = new StringBuilder("Insert into CHECKLIST_ANSWERS_T (ORG_ID,CHECKLIST_KEY,QUESTION_ID,ANSWER,LAST_UPDATED_BY,LAST_UPDATE_DATE,REMARKS,CREATED_BY,CREATION_DATE)");
            query.Append(" select '")
                    .Append(NewDocObj.OrgId).Append("', '")
                    .Append(new_key).Append("',  QUESTION_ID,ANSWER, '")
                    .Append(EscapeSqlValue(UserGlobals.GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + ",REMARKS,'")
                    .Append(EscapeSqlValue(UserGlobals.GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + " from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='")
                    .Append(old_key).Append("' ");
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// Reads the table's column names, minus the ignored ones, and returns them as one
        /// comma-separated list in the order the query reports them.
        /// </summary>
        public static string GetMainCols(string TableName, List<string> IgnoredCols, OracleCommand command)
        {
            // The always-false condition 1=2 returns no rows but still brings back the table's
            // column structure.
            string strQry = new StringBuilder(" select * from ").Append(TableName).Append(" where 1=2 ").ToString();
            DataTable dtStruct = DB.ExecuteQuery(strQry, command);
            StringBuilder strColumnNames = new StringBuilder("");
            foreach (DataColumn dc in dtStruct.Columns)
            {
                // Column names are upper-cased before the lookup, so entries in IgnoredCols only
                // match when written in upper case; a null list ignores nothing.
                if (IgnoredCols != null && IgnoredCols.Contains(dc.ColumnName.ToUpper()))
                    continue;
                if (strColumnNames.Length > 0)
                    strColumnNames.Append(",");
                strColumnNames.Append(dc.ColumnName);
            }
            return strColumnNames.ToString();
        }

        /// <summary>
        /// Builds one INSERT ... SELECT that copies the rows matched by WhereCond from
        /// FromTableName into ToTableName, with the given key values in front of MainCols and
        /// creator columns added at the end.
        /// </summary>
        public static void CopyRecord(string FromTableName, string ToTableName, string MainCols, string PKCols, string PKVals, string WhereCond, OracleCommand command, bool ConvertToPolicy = false, PostingDataModel model = null)
        {
            // By default the copy is stamped with the current user name and the database system
            // date as creator.
            string strInsertedFinalString = ",'" + EscapeSqlValue(UserGlobals.GetUserName()) + "'," + DBSyntax.GetSysdateSyntax();

            // For these two tables the source's own CREATED_BY and CREATION_DATE are selected
            // instead, so the copied rows keep their original creator and date.
            if (ToTableName.ToUpper() == "IL_DOC_ATTACH_T" || ToTableName.ToUpper() == "IL_DOC_UW_COMMENTS_T")
                strInsertedFinalString = ",CREATED_BY,CREATION_DATE";

            string strMainColsModified = MainCols;

            // Shape of the statement: insert into the target (key columns, main columns,
            // CREATED_BY, CREATION_DATE) select the key values, the main columns and the creator
            // values from the source where the condition holds.
            StringBuilder strQry = new StringBuilder(" Insert into ").Append(ToTableName)
                                       .Append(" (").Append(PKCols).Append(",")
                                       .Append(MainCols).Append(",CREATED_BY,CREATION_DATE) select ")
                                       .Append(PKVals).Append(",")
                                       .Append(MainCols).Append(strInsertedFinalString)
                                       .Append(" from ").Append(FromTableName).Append(" ")
                                       .Append(WhereCond);

            // Swapping applies when a posting model with a non-empty WithSwappingCols is supplied;
            // only the SELECT list is changed, while the INSERT column list stays MainCols.
            if ((ConvertToPolicy || model != null) && model.WithSwappingCols != null && model.WithSwappingCols.Length > 0)
            {
                for (int i = 0; i < model.WithSwappingCols.Length; i++)
                {
                    // Pairs SwappingCols[i] with WithSwappingCols[i] by index, so SwappingCols
                    // needs at least as many entries; Replace works on substrings of the whole
                    // list, so a name is also replaced where it appears inside a longer column
                    // name.
                    strMainColsModified = strMainColsModified.Replace(model.SwappingCols[i], model.WithSwappingCols[i]);
                }
                strQry = new StringBuilder(" Insert into ").Append(ToTableName)
                                       .Append(" (").Append(PKCols).Append(",")
                                       .Append(MainCols).Append(",CREATED_BY,CREATION_DATE) select ")
                                       .Append(PKVals).Append(",")
                                       .Append(strMainColsModified).Append(strInsertedFinalString)
                                       .Append(" from ").Append(FromTableName).Append(" ")
                                       .Append(WhereCond);
            }

            // The copied row count is returned by ExecuteDML but is not passed on to the caller.
            int rows = DB.ExecuteDML(strQry.ToString(), command);
        }

        /// <summary>
        /// Blocks changes to a document whose header is finalised: with fromunderwriting set an
        /// approved document is rejected, otherwise a posted one is, and a converted one is
        /// rejected in both cases. If no header row matches, nothing is thrown.
        /// </summary>
        public static void CheckForPosted(DocumentHeaderModelILAS model, OracleCommand command, bool fromunderwriting = false)
        {
            CheckForMandatoryValues(model);
            // NULL flags are read as N, so a header with no value in a flag counts as not set.
            StringBuilder strQry = new StringBuilder("select ")
                                        .Append(DBSyntax.IsNull("POSTING_TAG", "'N'")).Append(" POSTING_TAG, ")
                                        .Append(DBSyntax.IsNull("PROPOSAL_APPROVED_BY", "'N'")).Append(" PROPOSAL_APPROVED_BY, ")
                                        .Append(DBSyntax.IsNull("SUBMIT_TAG", "'N'")).Append(" SUBMIT_TAG, ")
                                        .Append("DOCUMENT_TYPE, ")
                                        .Append(DBSyntax.IsNull("CONVERT_TAG", "'N'")).Append(" CONVERT_TAG from IL_DOC_HEADER_T ")
                                        .Append(DB.GetWhereFromParam(model.GetWhereParams));
            DataTable dt = DB.ExecuteQuery(strQry.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                bool postingtag = dt.Rows[0]["POSTING_TAG"].ToString() == "Y" ? true : false;
                bool convert_tag = dt.Rows[0]["CONVERT_TAG"].ToString() == "Y" ? true : false;
                bool isProposal = dt.Rows[0]["DOCUMENT_TYPE"].ToString() == "P" ? true : false;
                bool isQuotation = dt.Rows[0]["DOCUMENT_TYPE"].ToString() == "Q" ? true : false;
                bool submittag = dt.Rows[0]["SUBMIT_TAG"].ToString() == "Y" ? true : false;
                // Any approver value other than N counts as approved, so every non-null
                // PROPOSAL_APPROVED_BY marks the document as approved.
                bool approvedtag = dt.Rows[0]["PROPOSAL_APPROVED_BY"].ToString() != "N" ? true : false;
                if (fromunderwriting)
                {
                    if (approvedtag)
                        throw new CustomException("Unable to Process, Document is Approved");
                }
                else
                {
                    if (postingtag)
                        throw new CustomException("Unable to Process, Document is Posted");
                }
                
                // The convert check runs after either branch, so a converted document is always
                // rejected by this method.
                if (convert_tag)
                    throw new CustomException("Unable to Process, Document is Converted to Policy");
            }
        }

        /// <summary>
        /// Narrower guard that only rejects a document whose header shows it converted to a policy;
        /// posted documents pass.
        /// </summary>
        public static void CheckForConverted(DocumentHeaderModelILAS model, OracleCommand command)
        {
            CheckForMandatoryValues(model);
            StringBuilder strQry = new StringBuilder("select ")
                                        .Append(DBSyntax.IsNull("POSTING_TAG", "'N'")).Append(" POSTING_TAG, ")
                                        .Append(DBSyntax.IsNull("CONVERT_TAG", "'N'")).Append(" CONVERT_TAG from IL_DOC_HEADER_T ")
                                        .Append(DB.GetWhereFromParam(model.GetWhereParams));
            DataTable dt = DB.ExecuteQuery(strQry.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                bool postingtag = dt.Rows[0]["POSTING_TAG"].ToString() == "Y" ? true : false;
                bool convert_tag = dt.Rows[0]["CONVERT_TAG"].ToString() == "Y" ? true : false;
                if (convert_tag)
                    throw new CustomException("Unable to Process, Document is Converted to Policy");
            }
        }

        /// <summary>
        /// Gives the cost center code from the product setup that matches the document.
        /// </summary>
        public static string GetCostCenterFromProduct(DocumentHeaderModelILAS model, OracleCommand command)
        {
            ProductSetupDataModel prodmodel = ProductSetupService.GetProductInfo(model, command);
            return prodmodel.COST_CENTER_CODE;
        }

        /// <summary>
        /// Forwards to the five-argument overload with null in its second position, passing on the
        /// settlement and receipt objects, which default to null.
        /// </summary>
        public static void FillPostingModel(PostingDataModel model, DocumentHeaderModelILAS DocObj, SettlementEntryILDataModel SettObj = null, ProvisionalReceiptILHeaderModel receipt = null)
        {
            FillPostingModel(model, null, DocObj, SettObj, receipt);
        }

        /// <summary>
        /// Doubles every single quote so the value can be placed inside a quoted SQL literal, for
        /// example a'b becomes a''b; null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
