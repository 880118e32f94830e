/*
 * Builds and runs Oracle SQL text for insurance document headers and their child tables. It covers
 * five jobs: creating a new document by copying an existing one, deleting a document from every
 * child table, inserting insured members, checking member relations, and posting through
 * accounting matrices. Most methods take a DocumentHeaderModel, whose where-clause properties
 * select the rows, and an OracleCommand passed on to every statement. Key values travel in
 * PostingDataModel: the Fill*PostingModel methods load parallel COLS/VALS arrays, and FillKeys
 * turns them into the keys dictionary read by number generation and matrix placeholders. Copying
 * depends on GetPKColsArray and GetPKValsForInsert listing the same columns in the same order,
 * with GetMainCols supplying every other column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.Setups;
using FenleRex.DordaTia;
using System.Text;
using Newtonsoft.Json;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Models.RecruitmentApplication;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// Every member is static. The two reference keys below are the only values shared across
    /// calls; all other state arrives through the model and command arguments.
    /// </summary>
    public class DocHeaderUtility
    {
        /// <summary>
        /// Key passed through GetRefNo to NumberGenerationService.GetNewRefNo when CreateDocument
        /// builds the new document's RefNo, later written to GDH_DOC_REFERENCE_NO.
        /// </summary>
        public static string RefNoKey = "POLICY_REFERENCE";
        /// <summary>
        /// Takes the same route as RefNoKey but produces MasterRefNo, which CreateDocument writes
        /// to MASTER_REF_NO.
        /// </summary>
        public static string MasterRefNoKey = "MASTER_REFERENCE";
        public static string DocNoKey = "POLICY_NO";

        /// <summary>
        /// Copies rows with one INSERT ... SELECT. PKCols are set from the literal PKVals, MainCols
        /// are copied from the source rows chosen by WhereCond, and CREATED_BY and CREATION_DATE
        /// get the current user and database sysdate. PKVals must already be quoted SQL literals
        /// and WhereCond must start with WHERE. MainCols must not include the key or audit columns,
        /// or the column list would name them twice. Example: MainCols "A,B", PKCols "K" and PKVals
        /// "'7'" give: Insert into T (K,A,B,CREATED_BY,CREATION_DATE) select '7',A,B,'user',sysdate
        /// from S where ...
        /// </summary>
        public static void CopyRecord(string FromTableName, string ToTableName, string MainCols, string PKCols, string PKVals, string WhereCond, OracleCommand command, bool ConvertToPolicy = false, PostingDataModel model = null)
        {
            // Working copy of the select list. The insert column list always keeps the original
            // MainCols.
            var MainColsChanged = MainCols;
            StringBuilder Sql = new StringBuilder(" Insert into ").Append(ToTableName).Append(" (").Append(PKCols).Append(",").Append(MainCols).Append(",CREATED_BY,CREATION_DATE) select ").Append(PKVals).Append(",").Append(MainCols).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax() + " from ").Append(FromTableName).Append(" ").Append(WhereCond);
            // Swapping rewrites only the SELECT side, so a target column can receive another
            // source column's value. Example: SwappingCols {"A"} and WithSwappingCols {"C"} turn
            // the select list "A,B" into "C,B" while the column list stays "A,B", so target column
            // A receives source column C. The loop runs over WithSwappingCols, so SwappingCols
            // needs at least as many entries.
            if (ConvertToPolicy || (model != null && model.WithSwappingCols != null && model.WithSwappingCols.Length > 0))
            {
                // Replacements run in array order, and each works on the result of the one before.
                for (int i = 0; i < model.WithSwappingCols.Length; i++)
                {
                    MainColsChanged = MainColsChanged.Replace(model.SwappingCols[i], model.WithSwappingCols[i]);
                }
                // The statement is rebuilt with the swapped select list. In this branch the first
                // build is replaced.
                Sql = new StringBuilder(" Insert into ").Append(ToTableName).Append(" (").Append(PKCols).Append(",").Append(MainCols).Append(",CREATED_BY,CREATION_DATE) select ").Append(PKVals).Append(",").Append(MainColsChanged).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax() + " from ").Append(FromTableName).Append(" ").Append(WhereCond);
            }

            // The caller's command is passed along, so all the copies CreateDocument makes go
            // through the same command.
            DB.ExecuteDML(Sql.ToString(), command);
        }

        /// <summary>
        /// Rejects a CNIC already held by another item of the same document in the same month. The
        /// ITEM_NO&lt;&gt;InsuredId term leaves the item being saved out of the count, so saving an
        /// unchanged item again passes. A count of one or more from any other item throws
        /// CustomException.
        /// </summary>
        public static void ValidateInsuredMonthlyCNIC(DocumentHeaderModel model, OracleCommand command)
        {
            String cond = "select count(*)  from GLAS_DOC_INS_ITEMS_MONTHLY_T " + model.GetWhereCond + " and month_id=" + model.MonthId + " and CNIC_NO='" + SqlText.Literal(model.CNIC_NO) + "' and ITEM_NO<>" + model.InsuredId.ToString();
            // A count(*) query returns exactly one row, which is why Rows[0][0] is read without
            // checking the row count.
            if (Convert.ToInt32(DB.ExecuteQuery(cond, command).Rows[0][0].ToString()) > 0)
                throw new DordaTia.Utils.CustomException("CNIC already exist in the same month");
        }

        /// <summary>
        /// Linear lookup in the parallel COLS/VALS arrays. It returns the VALS entry at the index
        /// of the first exact, case-sensitive match of str in COLS, or null when nothing matches.
        /// Example: COLS {"ORG_ID","ISSUE_COUNT"}, VALS {"1","2"} and str "ISSUE_COUNT" give "2".
        /// VALS must be at least as long as COLS.
        /// </summary>
        public static string GetColumnValue(PostingDataModel record, String str)
        {
            for (int i = 0; i < record.COLS.Length; i++)
            {
                if (record.COLS[i] == str)
                    return record.VALS[i];
            }
            return null;
        }

        /// <summary>
        /// Loads the header's key columns into a new PostingDataModel so NumberGenerationService
        /// can read them through its keys, then returns the number generated for the document. The
        /// header's fields must be final before this call, since they make up the keys.
        /// </summary>
        public static string GetNewDocNo(DocumentHeaderModel model, OracleCommand command)
        {
            var rm = new PostingDataModel();
            FillPostingModel(rm, model);
            return NumberGenerationService.GetNewNumber(model, rm, command);
        }

        /// <summary>
        /// Lists every column of TableName except those in IgnoredCols, comma-separated in the
        /// table's column order. The where 1=2 filter matches no rows, so only the column
        /// definitions of the result are used. Names are upper-cased before the check, so
        /// IgnoredCols entries must be upper case to match. Example: columns ORG_ID, NAME and
        /// CREATED_BY, with ORG_ID and CREATED_BY ignored, give "NAME". A table whose columns are
        /// all ignored gives an empty string.
        /// </summary>
        public static string GetMainCols(string TableName, List<String> IgnoredCols, OracleCommand command)
        {
            string sqlTop = new StringBuilder(" select * from ").Append(TableName).Append(" where 1=2 ").ToString();

            DataTable dt = DB.ExecuteQuery(sqlTop, command);
            string MainCols = "";
            foreach (DataColumn dc in dt.Columns)
            {
                if (IgnoredCols.Contains(dc.ColumnName.ToUpper()))
                    continue;
                // A comma goes in front of every name after the first, so the result has no
                // leading or trailing comma.
                if (MainCols.Length > 0)
                    MainCols += ",";
                MainCols += dc.ColumnName;
            }
            return MainCols;
        }



        /// <summary>
        /// Replaces each COLS name found in the expression with its VALS entry wrapped in single
        /// quotes, in COLS order, then trims the result. Example: COLS {"ORG_ID"} and VALS {"1"}
        /// turn " ORG_ID = X " into "'1' = X".
        /// </summary>
        public static String ReplacePlaceHolders(PostingDataModel model, String ExpressionValue)
        {
            for (int i = 0; i < model.COLS.Length; i++)
            {
                ExpressionValue = ExpressionValue.Replace(model.COLS[i], "'" + model.VALS[i] + "'");
            }
            return ExpressionValue.Trim();
        }

        /// <summary>
        /// Same pattern as GetNewDocNo, but keyed on the service provider's ORG_ID and SP_CODE.
        /// </summary>
        public static String GetNewSPNo(ServiceProviderDataModel model, OracleCommand command)
        {
            var rm = new PostingDataModel();
            FillSPPostingModel(rm, model);
            return NumberGenerationService.GetNewNumber(model, rm, command);
        }

        /// <summary>
        /// Returns a reference number for the service provider under the given key. The keys come
        /// from FillSPPostingModel, so they also carry GDH_DOC_REFERENCE_NO from the posting
        /// model's REF_NO.
        /// </summary>
        public static String GetNewSPRef(ServiceProviderDataModel model, string key)
        {
            var rm = new PostingDataModel();
            FillSPPostingModel(rm, model);
            return NumberGenerationService.GetNewRefNo(model, rm, key);
        }

        /// <summary>
        /// Interview counterpart of GetNewSPNo: the number is keyed on ORG_ID and INTERVIEW_ID.
        /// </summary>
        public static String GetNewInterviewNumber(RecInterviewModel model, OracleCommand command)
        {
            var rm = new PostingDataModel();
            FillInterviewPostingModel(rm, model);
            return NumberGenerationService.GetNewNumber(model, rm, command);
        }

        /// <summary>
        /// Interview counterpart of GetNewSPRef. The generator receives the key name and the
        /// posting model but no command.
        /// </summary>
        public static String GetNewInterviewRef(RecInterviewModel model, string key)
        {
            var rm = new PostingDataModel();
            FillInterviewPostingModel(rm, model);
            return NumberGenerationService.GetNewRefNo(model, rm, key);
        }

        /// <summary>
        /// Loads ORG_ID and SP_CODE as the posting columns, with a null SP_CODE becoming an empty
        /// string. It then rebuilds keys through FillKeys, which also adds the model's REF_NO, so
        /// any earlier COLS, VALS and keys on the model are replaced.
        /// </summary>
        public static void FillSPPostingModel(PostingDataModel model, ServiceProviderDataModel sp_model)
        {

            String[] cols = { "ORG_ID", "SP_CODE" };
            String[] vals = { sp_model.OrgId.ToString() ?? "", sp_model.SP_CODE ?? "" };

            model.COLS = cols;
            model.VALS = vals;
            FillKeys(model);
        }
        /// <summary>
        /// Same shape as FillSPPostingModel, with INTERVIEW_ID in place of SP_CODE. A null
        /// INTERVIEW_ID becomes an empty string.
        /// </summary>
        public static void FillInterviewPostingModel(PostingDataModel model, RecInterviewModel rec_model)
        {

            String[] cols = { "ORG_ID", "INTERVIEW_ID" };
            String[] vals = { rec_model.OrgId.ToString() ?? "", rec_model.INTERVIEW_ID ?? "" };

            model.COLS = cols;
            model.VALS = vals;
            FillKeys(model);
        }

        /// <summary>
        /// Reads DATA_TYPE from the header matching org, branch, sub-product and policy reference
        /// number. If no header matches, Rows[0] throws. A null DATA_TYPE comes back as an empty
        /// string, because DBNull.ToString returns "".
        /// </summary>
        public static string GetPolicyDataType(ClaimIntimationDataModel model, OracleCommand command)
        {
            string sql = "select DATA_TYPE from TK_DOC_HEADER_T where ORG_ID='" + model.OrgId.ToString() + "' and BRANCH_ID='" + model.BranchId.ToString() + "' and SUB_PRODUCT_CODE='" + model.SubProductCode + "' and GDH_DOC_REFERENCE_NO='" + model.PolicyNo + "' ";
            return DB.ExecuteQuery(sql, command).Rows[0][0].ToString();
        }

        /// <summary>
        /// Same lookup for claim registration. Instead of throwing, it returns an empty string when
        /// no header matches or DATA_TYPE is null.
        /// </summary>
        public static string GetPolicyDataType(ClaimRegistrationDataModel model, OracleCommand command)
        {
            string PolicyDataType = string.Empty;
            string sql = "select DATA_TYPE from TK_DOC_HEADER_T where ORG_ID='" + model.OrgId.ToString() + "' and BRANCH_ID='" + model.BranchId.ToString() + "' and SUB_PRODUCT_CODE='" + model.SubProductCode + "' and GDH_DOC_REFERENCE_NO='" + model.PolicyNo + "' ";
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    PolicyDataType = DB.ExecuteQuery(sql, command).Rows[0][0].ToString();
            }
            return PolicyDataType;
        }

        /// <summary>
        /// Passes the arguments straight to PeriodSetupService.GetPeriodInfoTakaful. IssueDate
        /// stays text and is not parsed here.
        /// </summary>
        public static PeriodSetupDataModel GetPeriodInfo(int OrgId,int BranchId,int ApplicationId ,string IssueDate, OracleCommand command)
        {
            return PeriodSetupService.GetPeriodInfoTakaful(OrgId,  BranchId,  ApplicationId, IssueDate, command);
        }

        /// <summary>
        /// Builds a reference number for the header under key; CreateDocument passes RefNoKey and
        /// MasterRefNoKey. The header's key columns and ISSUE_DATE, plus the posting model's
        /// REF_NO, make up the placeholders the generator receives.
        /// </summary>
        public static string GetRefNo(DocumentHeaderModel model, String key, OracleCommand command)
        {
            var rm = new PostingDataModel();
            FillPostingModel(rm, model);
            return NumberGenerationService.GetNewRefNo(model, rm, key);
        }
        /// <summary>
        /// Throws CustomException for the first empty header key, checked in a fixed order: zero
        /// OrgId, zero BranchId, then null or empty product, type, record, year, issue count,
        /// endorsement and application fields. Only the first failure is reported. CheckForPosted
        /// runs this before building its where clause.
        /// </summary>
        public static void CheckForMandatoryValues(DocumentHeaderModel model)
        {
            if (model.OrgId == 0)
            {
                throw new CustomException("Org not found");
            }

            if (model.BranchId == 0)
            {
                throw new CustomException("BranchId not found");
            }

            if (string.IsNullOrEmpty(model.MainProductCode))
            {
                throw new CustomException("MainProductCode not found");
            }
            if (string.IsNullOrEmpty(model.SubProductCode))
            {
                throw new CustomException("SubProductCode not found");
            }
            if (string.IsNullOrEmpty(model.InsuType))
            {
                throw new CustomException("InsuType not found");
            }
            if (string.IsNullOrEmpty(model.DocType))
            {
                throw new CustomException("DocType not found");
            }
            if (string.IsNullOrEmpty(model.RecordType))
            {
                throw new CustomException("RecordType not found");
            }
            if (string.IsNullOrEmpty(model.Year))
            {
                throw new CustomException("Year not found");
            }
            if (string.IsNullOrEmpty(model.IssueCount))
            {
                throw new CustomException("Issue Count not found");
            }
            // EndorsementNo "0" is not empty and passes; only null or "" fail.
            if (string.IsNullOrEmpty(model.EndorsementNo))
            {
                throw new CustomException("Endorsement No not found");
            }
            if (string.IsNullOrEmpty(model.ApplicationId))
            {
                throw new CustomException("Application Id not found");
            }
        }

        /// <summary>
        /// Throws when any insured item of the document has an effective date after today. Both
        /// sides are truncated to the day, so an effective date of today passes.
        /// </summary>
        public static void ValidateEffectiveDate(DocumentHeaderModel model, OracleCommand command)
        {
            StringBuilder Sql = new StringBuilder(" SELECT COUNT(*) FROM  GLAS_DOC_INSURED_ITEMS_T ").Append(model.GetWhereCond).Append("  and trunc(effective_date)>trunc(sysdate)");
            if (Convert.ToInt32(DB.ExecuteQuery(Sql.ToString(), command).Rows[0][0]) > 0)
                throw new CustomException("Effective date can't be future date");
        }

        /// <summary>
        /// Guards changes to a document: throws when its header's POSTING_TAG or CONVERT_TAG is
        /// 'Y'. When PelnoLor.GetTestingMode() is true, the whole check is skipped, including the
        /// mandatory-key check.
        /// </summary>
        public static void CheckForPosted(DocumentHeaderModel model, OracleCommand command)
        {
            if (!PelnoLor.GetTestingMode())
            {
                CheckForMandatoryValues(model);
                // DBSyntax.IsNull reads null tags as 'N', so only an explicit 'Y' blocks the
                // change.
                String cond = "select " + DBSyntax.IsNull("POSTING_TAG", "'N'") + " POSTING_TAG, " + DBSyntax.IsNull("CONVERT_TAG", "'N'") + " CONVERT_TAG from TK_DOC_HEADER_T " + model.GetWhereCond;
                DataTable dt = DB.ExecuteQuery(cond, command);
                // When no header row matches, the check passes without error.
                if (dt.Rows.Count > 0)
                {
                    bool IsPosted = dt.Rows[0]["POSTING_TAG"].ToString() == "Y";
                    bool IsConverted = dt.Rows[0]["CONVERT_TAG"].ToString() == "Y";
                    // Posted is checked before converted, so a document that is both reports the
                    // posted message. CreateDocument sets CONVERT_TAG on a converted source, which
                    // is what makes this check reject later changes to it.
                    if (IsPosted)
                        throw new CustomException("Unable to Process, Document is Posted");
                    if (IsConverted)
                        throw new CustomException("Unable to Process, Document is Converted to Policy");
                }
            }
        }

        /// <summary>
        /// Loads thirteen header key columns and their values into the parallel COLS/VALS arrays,
        /// then rebuilds keys through FillKeys. Unlike GetPKColsArray, this list includes
        /// ISSUE_DATE before DOCUMENT_NO, so the two lists are not interchangeable. Null text
        /// fields stay null in VALS. CreateDocument reads the source's DOCUMENT_TYPE and
        /// ISSUE_COUNT back from these arrays, and CallMatrix uses the resulting keys as matrix
        /// placeholders.
        /// </summary>
        public static void FillPostingModel(PostingDataModel model, DocumentHeaderModel DocObj)
        {
            String[] cols = { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR", "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "ISSUE_DATE", "DOCUMENT_NO" };

            String[] vals = {
            DocObj.OrgId.ToString() ?? "",
            DocObj.BranchId.ToString() ?? "",
            DocObj.MainProductCode,
                DocObj.SubProductCode,
                DocObj.InsuType,
                DocObj.DocType,
                DocObj.RecordType,
                DocObj.Year,
                DocObj.IssueCount,
                DocObj.EndorsementNo,
                DocObj.ApplicationId,
                DocObj.IssueDate,
                DocObj.DocNo
            };

            model.COLS = cols;
            model.VALS = vals;
            FillKeys(model);
        }

        /// <summary>
        /// Claim variant: twelve claim columns, with numeric fields turned into text through
        /// ToString. After FillKeys the GDH_DOC_REFERENCE_NO entry is removed, so claim
        /// placeholders carry no document reference number.
        /// </summary>
        public static void FillClaimRequestPostingModel(PostingDataModel model, FenleRex.WelneLix.Models.Claim.ClaimModel claimModel)
        {

            String[] cols = { "ORG_ID", "BRANCH_ID", "SUB_PRODUCT_CODE","CLAIM_NO","APPLICATION_ID","CLAIM_YEAR","ASSESSMENT_ID","BENEFIT_CODE","SETTLEMENT_ID","SERIAL_CODE","INVESTIGATOR_CODE","TREATY_CODE" };

            String[] vals = {
                            claimModel.OrgId.ToString() ?? "",
                            claimModel.BranchId.ToString() ?? "",
                            claimModel.SubProductCode,
                            claimModel.ClaimNo,
                            claimModel.AppId.ToString(),
                            claimModel.CLAIM_YEAR.ToString(),
                            claimModel.ASSESSMENT_ID.ToString(),
                            claimModel.BENEFIT_CODE.ToString(),
                             claimModel.SETTLEMENT_ID.ToString(),
                            claimModel.SERIAL_CODE.ToString(),
                            claimModel.INVESTIGATOR_CODE,
                            claimModel.TREATY_CODE.ToString()
            };

            model.COLS = cols;
            model.VALS = vals;
            FillKeys(model);
            model.keys.Remove("GDH_DOC_REFERENCE_NO");
        }
        /// <summary>
        /// Builds a new keys dictionary from COLS and VALS by index, then adds GDH_DOC_REFERENCE_NO
        /// from REF_NO. Dictionary.Add throws on a repeated key, so COLS must hold no duplicates
        /// and must not contain GDH_DOC_REFERENCE_NO itself. VALS must be at least as long as COLS.
        /// Example: COLS {"ORG_ID","SP_CODE"} give three entries, the third holding REF_NO, which
        /// may be null.
        /// </summary>
        public static void FillKeys(PostingDataModel model)
        {
            var dict = new Dictionary<string, string>();
            int i = 0;
            foreach (var x in model.COLS)
            {
                dict.Add(x, model.VALS[i]);
                i++;
            }
            dict.Add("GDH_DOC_REFERENCE_NO", model.REF_NO);
            model.keys = dict;
        }

        /// <summary>
        /// True when at least one expense margin row exists for the document. Row presence alone
        /// decides; the amounts are not read.
        /// </summary>
        public static bool IsWakalaFeesFound(DocumentHeaderModel docHeader, OracleCommand command)
        {
            String SqlCommand = "select 'y' from GLAS_DOC_EXPENSE_MARGIN_T " + docHeader.GetWhereCond;
            return (DB.ExecuteQuery(SqlCommand, command).Rows.Count > 0);
        }

        /// <summary>
        /// True when the document has at least one agent row.
        /// </summary>
        public static bool IsAgentFound(DocumentHeaderModel docHeader, OracleCommand command)
        {
            String SqlCommand = "select 'y' from GLAS_DOC_AGENT_T " + docHeader.GetWhereCond;
            return (DB.ExecuteQuery(SqlCommand, command).Rows.Count > 0);
        }

        /// <summary>
        /// True when any insured item has a gross contribution that is null or zero, since NVL
        /// turns null into 0 before the comparison.
        /// </summary>
        public static bool IsDocMemberContributionZero(DocumentHeaderModel docHeader, OracleCommand command)
        {
            StringBuilder Sql = new StringBuilder("select 'y' from GLAS_DOC_INSURED_ITEMS_T  ").Append(docHeader.GetWhereCond).Append(" AND ").Append(DBSyntax.NVL).Append("(GROSS_CONTRIBUTION,0)=0");
            return (DB.ExecuteQuery(Sql.ToString(), command).Rows.Count > 0);
        }

        /// <summary>
        /// Sums CHARGES_AMOUNT with nulls read as 0, and the outer NVL turns an empty sum into 0,
        /// so a document without charges returns false. The result is true only for a nonzero
        /// total. Example: charges of 100 and -100 sum to 0 and return false.
        /// </summary>
        public static bool IsChargesFound(DocumentHeaderModel docHeader, OracleCommand command)
        {
            String SqlCommand = "select " + DBSyntax.NVL + "(sum(" + DBSyntax.NVL + "(CHARGES_AMOUNT,0)),0) from GLAS_DOC_CHARGES_T " + docHeader.GetWhereCond;
            DataTable dt = DB.ExecuteQuery(SqlCommand, command);
            return (dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value && Convert.ToDouble(dt.Rows[0][0].ToString()) != 0);
        }

        /// <summary>
        /// Throws if any header in the same org and branch has BASE_DOC_NO equal to the posting
        /// model's REF_NO, a hyphen and the source's issue count. Example: REF_NO "R1" with
        /// IssueCount "2" searches for BASE_DOC_NO 'R1-2'.
        /// </summary>
        public static void CheckForAlreadyConverted(DocumentHeaderModel OldDocObj, PostingDataModel model, OracleCommand command)
        {
            String SqlCommand = "select 'y' from TK_DOC_HEADER_T where ORG_ID='" + model.ORG_ID.ToString() + "' and BRANCH_ID='" + model.BRANCH_ID.ToString() + "' and BASE_DOC_NO='" + model.REF_NO + "-" + OldDocObj.IssueCount + "'  ";
            DataTable dt = DB.ExecuteQuery(SqlCommand, command);
            if (dt.Rows.Count > 0)
                throw new CustomException(" Quotation Already Converted to Policy ");
        }
        

        /* ################################ DB Service String Functions ######################################*/
        public static String[] GetPKColsArray()
        {
            // Twelve key columns, in the order GetPKValsForInsert emits its values. The two lists
            // must change together, or copied rows and inserted items put values in the wrong
            // columns. ISSUE_DATE is not part of this key.
            String[] PKCols = { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR", "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID","DOCUMENT_NO"};
            return PKCols;
        }

        /// <summary>
        /// List form, used by the ignored-column builders so the key columns are never copied from
        /// a source row.
        /// </summary>
        public static List<String> GetPKCols()
        {
            return GetPKColsArray().ToList();
        }

        /// <summary>
        /// The key columns joined with commas, e.g. "ORG_ID,BRANCH_ID,...,DOCUMENT_NO", for an
        /// INSERT column list.
        /// </summary>
        public static string GetPKColsForInsert()
        {
            return String.Join(",", GetPKColsArray());
        }

        /// <summary>
        /// Quotes every key value and joins them, so each becomes a string literal. Example: OrgId
        /// 1, BranchId 2 and product "GL" start the result as '1','2','GL',... A null field joins
        /// as an empty string and yields ''.
        /// </summary>
        public static string GetPKValsForInsert(DocumentHeaderModel DocObj)
        {
            String[] PKVals = { DocObj.OrgId.ToString() ?? "", DocObj.BranchId.ToString() ?? "", DocObj.MainProductCode, DocObj.SubProductCode, DocObj.InsuType, DocObj.DocType, DocObj.RecordType, DocObj.Year, DocObj.IssueCount, DocObj.EndorsementNo, DocObj.ApplicationId, DocObj.DocNo };
            return "'" + String.Join("','", PKVals) + "'";
        }

        /// <summary>
        /// Rebuilds a header key from a SaveDataModel through DBService.GetColumnValue, then reads
        /// the sub-product's CREDIT_SHIELD flag. Convert.ToInt32 turns a null string into 0, so a
        /// record without ORG_ID or BRANCH_ID gives 0 rather than throwing. The setup query is
        /// called without a command argument.
        /// </summary>
        public static DocumentHeaderModel GetDocObjForDBService(SaveDataModel record)
        {
            LogHelper.WriteToLog("record: " + JsonConvert.SerializeObject(record), false);
            DBService service = new DBService();
            DocumentHeaderModel DocObj = new DocumentHeaderModel();
            DocObj.OrgId = Convert.ToInt32(service.GetColumnValue(record, "ORG_ID"));
            DocObj.BranchId = Convert.ToInt32(service.GetColumnValue(record, "BRANCH_ID"));
            DocObj.Year = service.GetColumnValue(record, "DOCUMENT_YEAR");
            DocObj.DocType = service.GetColumnValue(record, "DOCUMENT_TYPE");
            DocObj.SubProductCode = service.GetColumnValue(record, "SUB_PRODUCT_CODE");
            DocObj.MainProductCode = service.GetColumnValue(record, "PRODUCT_CODE");
            DocObj.InsuType = service.GetColumnValue(record, "TAKAFUL_TYPE");
            DocObj.RecordType = service.GetColumnValue(record, "RECORD_TYPE");
            DocObj.ApplicationId = service.GetColumnValue(record, "APPLICATION_ID");
            DocObj.IssueCount = service.GetColumnValue(record, "ISSUE_COUNT");
            DocObj.EndorsementNo = service.GetColumnValue(record, "ENDORSEMENT_NO");
            DocObj.DocNo = service.GetColumnValue(record, "DOCUMENT_NO");

            // nvl turns a null flag into 'N'. When no setup row exists, CreditSheildTag keeps the
            // value the new model started with.
            String SqlCommand = "select nvl(CREDIT_SHIELD,'N') CREDIT_SHIELD from GLAS_SUB_PRODUCT_SETUP_T where ORG_ID = '" + DocObj.OrgId.ToString() + "' and MAIN_PRODUCT_CODE= '" + DocObj.MainProductCode + "' and SUB_PRODUCT_CODE= '" + DocObj.SubProductCode + "'  ";
            DataTable dt = DB.ExecuteQuery(SqlCommand);
            if (dt.Rows.Count > 0)
            {
                DocObj.CreditSheildTag = dt.Rows[0][0].ToString();
            }
            return DocObj;
        }

        /// <summary>
        /// Shortcut overload: builds the header key from the saved record, including the
        /// credit-shield lookup, then quotes its key values as
        /// GetPKValsForInsert(DocumentHeaderModel) does.
        /// </summary>
        public static string GetPKValsForInsert(SaveDataModel record)
        {
            DocumentHeaderModel DocObj = GetDocObjForDBService(record);
            return GetPKValsForInsert(DocObj);
        }

        /// <summary>
        /// For any relation other than self, requires that the same employee already has a self row
        /// in the document. On an endorsement the search covers record types 'O' and 'P' of the
        /// document through GetGHConditionForAlteration; otherwise it uses the current where
        /// clause. Example: with a setup self code of 1, an item with relation 3 for employee E
        /// counts rows with RELATION_CODE '1' and PERSONAL_ID 'E', and a count of 0 throws.
        /// </summary>
        public static void DependentToSelfValidation(DocumentHeaderModel DocObj, InsuredPersonDataModel item, OracleCommand command)
        {
            string RelationCode = item.Relation;
            string EmployeeNumber = item.PersonalId;
            int SelfRelCode = GetRelationCodeForSelfRelation(DocObj.OrgId.ToString(), command);
            // An EndorsementNo above 0 switches the search to the two-record-type condition; "0"
            // keeps the document's own where clause.
            bool IsEndorsement = DocObj.EndorsementNo.ToInt32() > 0;

            // If the organisation has no self relation set up, SelfRelCode is 0, so every relation
            // code other than "0" goes through the check.
            if (RelationCode != SelfRelCode.ToString())
            {
                string Sql = "select count(*) from GLAS_DOC_INSURED_ITEMS_T  ";
                if (IsEndorsement)
                {
                    Sql += GetGHConditionForAlteration(DocObj);
                }
                else
                    Sql += DocObj.GetWhereCond;

                Sql = Sql + string.Format(" and RELATION_CODE='{0}' and PERSONAL_ID='", SelfRelCode) + SqlText.Literal(EmployeeNumber) + "' ";
                DataTable dt = DB.ExecuteQuery(Sql, command);
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) == 0)
                {
                    throw new CustomException("Self for Employee " + EmployeeNumber + " not found.");
                }
            }
        }

        /// <summary>
        /// Throws when the relation setup fixes a gender for the item's relation and the item's
        /// gender differs. A blank or null setup gender places no restriction.
        /// </summary>
        public static void ValidateRelationGender(DocumentHeaderModel DocObj, InsuredPersonDataModel item, OracleCommand command)
        {
            string Gender = item.Gender;
            string RelationCode = item.Relation;
            string EmployeeNumber = item.PersonalId;
            int SelfRelCode = GetRelationCodeForSelfRelation(DocObj.OrgId.ToString(), command);
            bool IsEndorsement = DocObj.EndorsementNo.ToInt32() > 0;
           
            // The comparison is exact, so setup and item must use the same gender codes and letter
            // case.
            string relationGender=GetRelationGender(DocObj.OrgId.ToString(), RelationCode, command);
            if (!string.IsNullOrEmpty(relationGender))
            {
                if (Gender != relationGender)
                {
                    throw new CustomException("Selected gender for " + item.FirstName + " (" + EmployeeNumber + ") does not match with relation's gender " + relationGender);
                }
            }
        }

        /// <summary>
        /// Runs only for relation code "2". It reads the gender of the same employee's self row,
        /// across both record types on an endorsement, and throws if it equals the item's gender.
        /// If no self row matches, reading Rows[0] throws.
        /// </summary>
        public static void ValidateSpouseSelfGender(DocumentHeaderModel DocObj, InsuredPersonDataModel item, OracleCommand command)
        {
            string Gender = item.Gender;
            string RelationCode = item.Relation;
            string EmployeeNumber = item.PersonalId;
            int SelfRelCode = GetRelationCodeForSelfRelation(DocObj.OrgId.ToString(), command);
            bool IsEndorsement = DocObj.EndorsementNo.ToInt32() > 0;

            if (RelationCode == "2")
            {
                string sql = "select GENDER from GLAS_DOC_INSURED_ITEMS_T ";
                if (IsEndorsement)
                    sql += GetGHConditionForAlteration(DocObj);
                else
                    sql += DocObj.GetWhereCond;

                sql = sql + string.Format(" and RELATION_CODE='{0}' and PERSONAL_ID='", SelfRelCode) + SqlText.Literal(EmployeeNumber) + "' ";
                DataTable dt = DB.ExecuteQuery(sql, command);
                string selfGender = dt.Rows[0][0].ToString();
                if (Gender == selfGender)
                {
                    throw new CustomException("Spouse and Self gender must be different for " + EmployeeNumber + " ");
                }
            }
        }

        /// <summary>
        /// Throws when the relation setup fixes a marital status for the relation and the item's
        /// status differs. A blank setup status allows any value.
        /// </summary>
        public static void ValidateSpouseMaritalStatus(DocumentHeaderModel DocObj, InsuredPersonDataModel item, OracleCommand command)
        {
            string RelationCode = item.Relation;
            string MaritalStatus = item.MaritalStatus;

            string EmployeeNumber = item.PersonalId;

      
            string relationMaritalStatus = GetRelationMaritalStatus(DocObj.OrgId.ToString(), RelationCode, command);
            bool IsEndorsement = DocObj.EndorsementNo.ToInt32() > 0;
            if (!string.IsNullOrEmpty(relationMaritalStatus))
            {
                if (MaritalStatus != relationMaritalStatus)
                {
                    throw new CustomException("Selected marital status does not match with relation's marital status " + relationMaritalStatus + " for " + item.FirstName + " (" + EmployeeNumber + ")");
                }
            }
        }

        
        /// <summary>
        /// Where clause for endorsement checks: the document's key without its record type, plus
        /// RECORD_TYPE IN ('O','P'), so rows of both record types are counted.
        /// </summary>
        public static string GetGHConditionForAlteration(DocumentHeaderModel DocObj)
        {
            return DocObj.GetWhereCondWihoutRecordType + " and RECORD_TYPE IN ('O','P')";
        }

        /// <summary>
        /// Reads the relation code flagged self_relation='Y' for the org and returns it as an int.
        /// It returns 0 when there is no row or the code is null. If several rows are flagged, the
        /// first row returned is used. command defaults to null for callers without one.
        /// </summary>
        public static int GetRelationCodeForSelfRelation(string orgId, OracleCommand command = null)
        {
            int selfRelCode = 0;
            string Sql = "select relation_code from GLAS_RELATION_SETUP_T where ORG_ID=" + orgId + " and self_relation='Y' ";
            DataTable dt = DB.ExecuteQuery(Sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    selfRelCode = dt.Rows[0][0].ToString().ToInt32();
            }
            return selfRelCode;
        }

        /// <summary>
        /// Returns the setup gender for the relation, or an empty string when there is no row or
        /// the value is null. ValidateRelationGender treats empty as no restriction.
        /// </summary>
        public static string GetRelationGender(string orgId, string relationCode, OracleCommand command)
        {
            string Gender = string.Empty;
            string Sql = "select GENDER from GLAS_RELATION_SETUP_T where ORG_ID=" + orgId + " and RELATION_CODE='" + SqlText.Literal(relationCode) + "' ";
            DataTable dt = DB.ExecuteQuery(Sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    Gender = dt.Rows[0][0].ToString();
            }
            return Gender;
        }

        /// <summary>
        /// Returns the setup marital status for the relation, or an empty string when there is no
        /// row or the value is null. ValidateSpouseMaritalStatus treats empty as no restriction.
        /// </summary>
        public static string GetRelationMaritalStatus(string orgId, string relationCode, OracleCommand command)
        {
            string MaritalStatus = string.Empty;
            string Sql = "select MARITAL_STATUS from GLAS_RELATION_SETUP_T where ORG_ID=" + orgId + " and RELATION_CODE='" + SqlText.Literal(relationCode) + "' ";
            DataTable dt = DB.ExecuteQuery(Sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    MaritalStatus = dt.Rows[0][0].ToString();
            }
            return MaritalStatus;
        }

        /// <summary>
        /// Counts the employee's rows with relation code '3' or '4', over both record types on an
        /// endorsement. COUNT always yields one row, so the first cell is read directly.
        /// </summary>
        public static int GetEnteredChildCount(DocumentHeaderModel DocObj, string employeeNumber,OracleCommand command)
        {
            bool IsEndorsement = DocObj.EndorsementNo.ToInt32() > 0;
            string Sql = "select COUNT(RELATION_CODE) from GLAS_DOC_INSURED_ITEMS_T ";
            if (IsEndorsement)
                Sql +=GetGHConditionForAlteration(DocObj);
            else
                Sql +=DocObj.GetWhereCond;

            Sql = Sql + " and RELATION_CODE IN ('3','4') and PERSONAL_ID='" + SqlText.Literal(employeeNumber) + "' ";
            int childCount = DB.ExecuteQuery(Sql, command).Rows[0][0].ToString().ToInt32();

            return childCount;
        }

        /// <summary>
        /// Returns ALLOW_MULTIPLE for the relation, or an empty string.
        /// ValidateDuplicateRelationEntries acts only on "N", so empty or any other value allows
        /// repeats.
        /// </summary>
        public static string GetRelationAllowMultipleStatus(string orgId, string relationCode, OracleCommand command)
        {
            string AllowMultiple = string.Empty;
            string Sql = "select ALLOW_MULTIPLE from GLAS_RELATION_SETUP_T where ORG_ID=" + orgId + " and RELATION_CODE='" + SqlText.Literal(relationCode) + "' ";
            DataTable dt = DB.ExecuteQuery(Sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    AllowMultiple = dt.Rows[0][0].ToString();
            }
            return AllowMultiple;
        }

        /// <summary>
        /// whereCondition must start with WHERE. Returns the first matching row's RELATION_CODE as
        /// an int, or 0 when there is no row or the code is null.
        /// </summary>
        public static int GetMemberRelation(string whereCondition, OracleCommand command)
        {
            int relationCode = 0;
            string Sql = "select RELATION_CODE from GLAS_DOC_INSURED_ITEMS_T " + whereCondition;
            DataTable dt = DB.ExecuteQuery(Sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    relationCode = dt.Rows[0][0].ToString().ToInt32();
            }
            return relationCode;
        }

        /// <summary>
        /// Returns every column of the insured items matching whereCondition, which must include
        /// its own WHERE keyword. An empty result is returned as a DataTable with no rows.
        /// </summary>
        public static DataTable GetMemberInfo(string whereCondition, OracleCommand command)
        {
            int relationCode = 0;
            string Sql = "select * from GLAS_DOC_INSURED_ITEMS_T " + whereCondition;
            DataTable dt = DB.ExecuteQuery(Sql, command);
            return dt;
        }

        /// <summary>
        /// Same query as GetMemberInfo. The caller's condition decides whether dependants are
        /// included along with the self row.
        /// </summary>
        public static DataTable GetSelfAndDependants(string whereCondition, OracleCommand command)
        {
            string Sql = "select * from GLAS_DOC_INSURED_ITEMS_T " + whereCondition;
            DataTable dt = DB.ExecuteQuery(Sql, command);
            return dt;
        }

        /// <summary>
        /// Returns the first matching EFFECTIVE_DATE, formatted by the database in the
        /// DateFormats.DD_MM_YYYY pattern, or an empty string when there is no row or the date is
        /// null.
        /// </summary>
        public static string GetItemAdditionDate(string whereCondition, OracleCommand command)
        {
            string AdditionDate = string.Empty;
            string Sql = "select to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_DATE  from GLAS_DOC_INSURED_ITEMS_T " + whereCondition;
            DataTable dt = DB.ExecuteQuery(Sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    AdditionDate = dt.Rows[0][0].ToString();
            }
            return AdditionDate;
        }

        /// <summary>
        /// A self member gets the next folio number; any other member reuses the folio of the same
        /// employee's self row. Returns an empty string when the query returns no row.
        /// </summary>
        public static string GetMaxFolioNo(DocumentHeaderModel docObj, string currentRelationCode, string employeeNo, OracleCommand command)
        {
            string folioNo = string.Empty;
            StringBuilder Sql = new StringBuilder();
            int selfRelCode = GetRelationCodeForSelfRelation(docObj.OrgId.ToString(), command);
            bool IsEndorsement = docObj.EndorsementNo.ToInt32() > 0;
            if (currentRelationCode == selfRelCode.ToString()) //adding self record, generate next folio no
            {
                // Folio numbers are compared as numbers through DBSyntax.GetStringAsNumber, and a
                // document without self rows gives 0+1 = 1. Example: existing self folios 1, 2 and
                // 5 give 6. The search ignores record type, so all record types of the document
                // share one sequence.
                Sql = new StringBuilder("select " + DBSyntax.IsNull("max(" + DBSyntax.GetStringAsNumber("FOLIO_NO") + ")", "0") + "+1  from GLAS_DOC_INSURED_ITEMS_T ");
                Sql.Append(docObj.GetWhereCondWihoutRecordType);
                Sql.Append((string.Format("AND RELATION_CODE={0}", selfRelCode)));
            }
            else //adding non-self record, fetch folio no. of self record with same employee no.
            {
                // On an endorsement the self row is searched across record types 'O' and 'P'. The
                // personal ID match ignores case on both sides.
                Sql = new StringBuilder("SELECT FOLIO_NO FROM GLAS_DOC_INSURED_ITEMS_T ");
                if (IsEndorsement)
                {
                    Sql.Append(GetGHConditionForAlteration(docObj));
                }
                else
                    Sql.Append(docObj.GetWhereCondWihoutRecordType);
                Sql.Append(" AND UPPER(PERSONAL_ID) = UPPER('" + SqlText.Literal(employeeNo) + "') ");
                Sql.Append(string.Format("AND RELATION_CODE={0}", selfRelCode));
            }

            string query = Sql.ToString();

            DataTable dt = DB.ExecuteQuery(query, command);
            if (dt.Rows.Count > 0)
            {
                // When several self rows match, the folio of the first row returned is used.
                folioNo = dt.Rows[0][0].ToString();
            }
            return folioNo;
        }

        /// <summary>
        /// Applies only when the relation's ALLOW_MULTIPLE is "N". It throws if another item of the
        /// same employee already has this relation.
        /// </summary>
        public static void ValidateDuplicateRelationEntries(DocumentHeaderModel DocObj, InsuredPersonDataModel item, OracleCommand command)
        {
            string RelationCode = item.Relation;
            bool IsEndorsement = DocObj.EndorsementNo.ToInt32() > 0;
            string AllowMultiple = GetRelationAllowMultipleStatus(DocObj.OrgId.ToString(), RelationCode, command);
            if (AllowMultiple == "N")
            {
                string EmployeeNumber = item.PersonalId;

                string Sql = "select count(*) from GLAS_DOC_INSURED_ITEMS_T  ";
                if (IsEndorsement)
                {
                    Sql += GetGHConditionForAlteration(DocObj);
                }
                else
                    Sql += DocObj.GetWhereCond;
                // The item_no != term excludes the row being saved, so editing an item does not
                // collide with itself. On an endorsement, rows of both record types count.
                Sql=Sql+" and RELATION_CODE='" + SqlText.Literal(RelationCode) + "' and PERSONAL_ID='" + SqlText.Literal(EmployeeNumber) + "' and item_no!='"+SqlText.Literal(item.ITEM_NO)+"' ";
                DataTable dt = DB.ExecuteQuery(Sql, command);
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                {
                    throw new CustomException("The selected relation for Employee " + EmployeeNumber + " is already preset. Please select some other relation from Relation Dropdown.");
                }
            }
        }

        /// <summary>
        /// Builds one INSERT into GLAS_DOC_INSURED_ITEMS_T: the twelve key columns from the header,
        /// then the member fields in a fixed column order. Values are appended in the same order as
        /// the column list, so adding or moving a column means changing both lists at the same
        /// position. Empty optional text and dates become SQL null. Dates are converted from
        /// dd/mm/yyyy text through DBSyntax.GetStringAsDate.
        /// </summary>
        public static void InsertItem(DocumentHeaderModel DocObj, InsuredPersonDataModel item, OracleCommand command)
        {
            string PKCols = GetPKColsForInsert();
            string PKVals = GetPKValsForInsert(DocObj);

            StringBuilder Sql = new StringBuilder("insert into GLAS_DOC_INSURED_ITEMS_T (");

            Sql.Append(PKCols);
            Sql.Append(",ITEM_NO");
            Sql.Append(",FOLIO_NO");
            Sql.Append(",FIRST_NAME");
            Sql.Append(",LAST_NAME");
            Sql.Append(",FATHER_NAME");
            Sql.Append(",GENDER");
            Sql.Append(",NATIONALITY_CODE");
            Sql.Append(",DATE_OF_BIRTH");
            Sql.Append(",JOINING_DATE");
            Sql.Append(",EFFECTIVE_DATE");
            Sql.Append(",DESIGNATION_CODE");
            Sql.Append(",CATEGORY_CODE");
            Sql.Append(",ITEM_BRANCH_ID");
            Sql.Append(",SALARY");
            Sql.Append(",PERSONAL_ID");
            Sql.Append(",SMOKER_TYPE");
            Sql.Append(",BASIC_CONTRIBUTION");
            Sql.Append(",GROSS_CONTRIBUTION");
            Sql.Append(",IS_OVER_AGE");
            Sql.Append(",OVER_AGE_TAG");
            Sql.Append(",BELOW_AGE_TAG");
            Sql.Append(",FCL");
            Sql.Append(",OVER_FCL_TAG");
            Sql.Append(",RETIREMENT_DATE");
            Sql.Append(",CNIC_ISSUE_DATE");
            Sql.Append(",CNIC_EXPIRY_DATE");
            Sql.Append(",EMPLOYEE_EMAIL_ADDRESS");
            Sql.Append(",EMPLOYEE_CONTACT");
            Sql.Append(",CNIC_NO");
            Sql.Append(",OCCUPATIONAL_CLASS");
            Sql.Append(",ITEM_STATUS");
            Sql.Append(",UW_MANDATORY");
            Sql.Append(",AGE");
            Sql.Append(",POLICY_ITEM");
            Sql.Append(",CREATED_BY");
            Sql.Append(",CREATION_DATE");
            Sql.Append(",PLAN_CODE,BANK_NAME");
            Sql.Append(",RELATION_CODE,ACCOUNT_NO,MARITAL_STATUS");
            Sql.Append(") values ( ");
            Sql.Append(PKVals);

            Sql.Append(" ,'").Append(SqlText.Literal(item.ITEM_NO)).Append("'");
            // A folio of "0" is stored as null; any other value, including an empty one, is stored
            // quoted.
            Sql.Append(" ,").Append((item.FOLIO_NO == "0") ? "null" : "'" + SqlText.Literal(item.FOLIO_NO) + "'");

            Sql.Append(" ,'").Append(SqlText.Literal(item.FirstName)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.LastName)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.FatherName)).Append("'");
            // Gender is trimmed, so a null Gender throws NullReferenceException here, before the
            // statement is sent.
            Sql.Append(" ,'").Append(SqlText.Literal(item.Gender.Trim())).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.NationalityCode)).Append("'");

            if (!string.IsNullOrEmpty(item.DateOfBirth))
            Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.DateOfBirth, "dd/mm/yyyy"));
            else
                Sql.Append(" ,null");
            if (!string.IsNullOrEmpty(item.JoiningDate))
            Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.JoiningDate, "dd/mm/yyyy"));
            else
                Sql.Append(" ,null");
            if (!string.IsNullOrEmpty(item.EffectiveDate))
            Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.EffectiveDate, "dd/mm/yyyy"));
            else
                Sql.Append(" ,null");
            Sql.Append(" ,'").Append(SqlText.Literal(item.DesignationCode)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.CategoryCode)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.ItemBranchId)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.Salary)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.PersonalId)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.SmokerType)).Append("'");

            // Contribution, age tag and FCL values are passed as quoted text; an empty or null
            // value becomes SQL null.
            if (!string.IsNullOrEmpty(item.BasicContribution))
            Sql.Append(" ,'").Append(SqlText.Literal(item.BasicContribution)).Append("'");
            else
                Sql.Append(" ,null");

             if (!string.IsNullOrEmpty(item.GrossContribution))
            Sql.Append(" ,'").Append(SqlText.Literal(item.GrossContribution)).Append("'");
             else
                 Sql.Append(" ,null");

            if (!string.IsNullOrEmpty(item.IsOverAge))
            Sql.Append(" ,'").Append(SqlText.Literal(item.IsOverAge)).Append("'");
            else
                Sql.Append(" ,null");
             if (!string.IsNullOrEmpty(item.OverAgeTag))
            Sql.Append(" ,'").Append(SqlText.Literal(item.OverAgeTag)).Append("'");
             else
                 Sql.Append(" ,null");

             if (!string.IsNullOrEmpty(item.BelowAgeTag))
            Sql.Append(" ,'").Append(SqlText.Literal(item.BelowAgeTag)).Append("'");
             else
                 Sql.Append(" ,null");

             if (!string.IsNullOrEmpty(item.FCL))
            Sql.Append(" ,'").Append(SqlText.Literal(item.FCL)).Append("'");
             else
                 Sql.Append(" ,null");

             if (!string.IsNullOrEmpty(item.OverFCLTag))
            Sql.Append(" ,'").Append(SqlText.Literal(item.OverFCLTag)).Append("'");
             else
                 Sql.Append(" ,null");

             if (!string.IsNullOrEmpty(item.RetirementDate))
            Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.RetirementDate, "dd/mm/yyyy"));
             else
                 Sql.Append(" ,null");

             if (!string.IsNullOrEmpty(item.CNICIssueDate))
            Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.CNICIssueDate, "dd/mm/yyyy"));
             else
                 Sql.Append(" ,null");

             if (!string.IsNullOrEmpty(item.CNICExpiryDate))
            Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.CNICExpiryDate, "dd/mm/yyyy"));
             else
                 Sql.Append(" ,null");

          
            Sql.Append(" ,'").Append(SqlText.Literal(item.EmailAddress)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.ContactNo)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.CNICNo)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.OccupationalClass)).Append("'");

           

            // ITEM_STATUS is null for a document that is not an alteration. For an alteration, a
            // blank status defaults to 'N'.
            if (!DocObj.IsAlteration)
                Sql.Append(" ,null");
            else
            {
                if (!string.IsNullOrEmpty(item.ItemStatus))
                Sql.Append(" ,'").Append(SqlText.Literal(item.ItemStatus)).Append("'");
                else
                    Sql.Append(" ,'N'");
            }
            if (!string.IsNullOrEmpty(item.UWMandatoryFlag))
            Sql.Append(" ,'").Append(SqlText.Literal(item.UWMandatoryFlag)).Append("'");
            else
                Sql.Append(" ,null");

            // ITEM_AGE and POLICY_ITEM are always quoted, so an empty value is stored as ''.
            Sql.Append(" ,'").Append(SqlText.Literal(item.ITEM_AGE)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.POLICY_ITEM)).Append("'");
            // Audit columns: the current user name and the database sysdate.
            Sql.Append(", '" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()).Append("'");
            Sql.Append(", " + FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax());
            // These five values fill PLAN_CODE, BANK_NAME, RELATION_CODE, ACCOUNT_NO and
            // MARITAL_STATUS, in that order; Relation supplies RELATION_CODE.
            Sql.Append(", '" + SqlText.Literal(item.PlanCode) + "','" + SqlText.Literal(item.BankName) + "','" + SqlText.Literal(item.Relation) + "','" + SqlText.Literal(item.AccountNumber) + "','"+SqlText.Literal(item.MaritalStatus)+"'");

            
            

            Sql.Append(") ");


            DB.ExecuteDML(Sql.ToString(), command);
        }

        /// <summary>
        /// Monthly counterpart of InsertItem: writes the member into GLAS_DOC_INS_ITEMS_MONTHLY_T
        /// under the document's open month. It adds MONTH_ID and SUM_INSURED, and has no folio,
        /// plan, bank, relation, account or marital status columns. The same rule holds: value
        /// order must follow the column list.
        /// </summary>
        public static void InserInsuredtItemMonthly(DocumentHeaderModel DocObj, InsuredPersonDataModel item, OracleCommand command)
        {
            string PKCols = GetPKColsForInsert();
            string PKVals = GetPKValsForInsert(DocObj);


            // The open month is looked up before the statement is built, so a document without an
            // open month fails before any insert is sent.
            int? openMonth = GetOpenPolicyMonth(DocObj, command);
            if (!openMonth.IsValidNumber())
            {
                throw new CustomException("No Open Policy Month found. Please open Policy Month.");
            }

            StringBuilder Sql = new StringBuilder("insert into GLAS_DOC_INS_ITEMS_MONTHLY_T (");

            Sql.Append(PKCols);
            Sql.Append(",ITEM_NO");
            Sql.Append(",FIRST_NAME");
            Sql.Append(",LAST_NAME");
            Sql.Append(",FATHER_NAME");
            Sql.Append(",GENDER");
            Sql.Append(",MONTH_ID");
            Sql.Append(",NATIONALITY_CODE");
            Sql.Append(",DATE_OF_BIRTH");
            Sql.Append(",JOINING_DATE");
            Sql.Append(",EFFECTIVE_DATE");
            Sql.Append(",DESIGNATION_CODE");
            Sql.Append(",CATEGORY_CODE");
            Sql.Append(",ITEM_BRANCH_ID");
            Sql.Append(",SALARY");
            Sql.Append(",SUM_INSURED");
            Sql.Append(",PERSONAL_ID");
            Sql.Append(",SMOKER_TYPE");
            Sql.Append(",BASIC_CONTRIBUTION");
            Sql.Append(",GROSS_CONTRIBUTION");
            Sql.Append(",IS_OVER_AGE");
            Sql.Append(",OVER_AGE_TAG");
            Sql.Append(",BELOW_AGE_TAG");
            Sql.Append(",FCL");
            Sql.Append(",OVER_FCL_TAG");
            Sql.Append(",RETIREMENT_DATE");
            Sql.Append(",CNIC_ISSUE_DATE");
            Sql.Append(",CNIC_EXPIRY_DATE");
            Sql.Append(",EMPLOYEE_EMAIL_ADDRESS");
            Sql.Append(",EMPLOYEE_CONTACT");
            Sql.Append(",CNIC_NO");
            Sql.Append(",OCCUPATIONAL_CLASS");
            Sql.Append(",ITEM_STATUS");
            Sql.Append(",UW_MANDATORY");
            Sql.Append(",AGE");
            Sql.Append(",POLICY_ITEM");
            Sql.Append(",CREATED_BY");
            Sql.Append(",CREATION_DATE");
            Sql.Append(") values ( ");
            Sql.Append(PKVals);

            Sql.Append(" ,'").Append(SqlText.Literal(item.ITEM_NO)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.FirstName)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.LastName)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.FatherName)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.Gender.Trim())).Append("'");
            // openMonth is appended unquoted, as a number.
            Sql.Append(" ,").Append(openMonth).Append("");
            Sql.Append(" ,'").Append(SqlText.Literal(item.NationalityCode)).Append("'");
            if (!string.IsNullOrEmpty(item.DateOfBirth))
            Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.DateOfBirth, "dd/mm/yyyy"));
             else
                 Sql.Append(" ,null");
              if (!string.IsNullOrEmpty(item.JoiningDate))
            Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.JoiningDate, "dd/mm/yyyy"));
              else
                  Sql.Append(" ,null");
               if (!string.IsNullOrEmpty(item.EffectiveDate))
            Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.EffectiveDate, "dd/mm/yyyy"));
               else
                   Sql.Append(" ,null");
            Sql.Append(" ,'").Append(SqlText.Literal(item.DesignationCode)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.CategoryCode)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.ItemBranchId)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.Salary)).Append("'");
            // SumCovered fills SUM_INSURED.
            Sql.Append(" ,'").Append(SqlText.Literal(item.SumCovered)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.PersonalId)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.SmokerType)).Append("'");

            if (!string.IsNullOrEmpty(item.BasicContribution))
                Sql.Append(" ,'").Append(SqlText.Literal(item.BasicContribution)).Append("'");
            else
                Sql.Append(" ,null");

            if (!string.IsNullOrEmpty(item.GrossContribution))
                Sql.Append(" ,'").Append(SqlText.Literal(item.GrossContribution)).Append("'");
            else
                Sql.Append(" ,null");

            if (!string.IsNullOrEmpty(item.IsOverAge))
                Sql.Append(" ,'").Append(SqlText.Literal(item.IsOverAge)).Append("'");
            else
                Sql.Append(" ,null");
            if (!string.IsNullOrEmpty(item.OverAgeTag))
                Sql.Append(" ,'").Append(SqlText.Literal(item.OverAgeTag)).Append("'");
            else
                Sql.Append(" ,null");

            if (!string.IsNullOrEmpty(item.BelowAgeTag))
                Sql.Append(" ,'").Append(SqlText.Literal(item.BelowAgeTag)).Append("'");
            else
                Sql.Append(" ,null");

            if (!string.IsNullOrEmpty(item.FCL))
                Sql.Append(" ,'").Append(SqlText.Literal(item.FCL)).Append("'");
            else
                Sql.Append(" ,null");

            if (!string.IsNullOrEmpty(item.OverFCLTag))
                Sql.Append(" ,'").Append(SqlText.Literal(item.OverFCLTag)).Append("'");
            else
                Sql.Append(" ,null");

            if (!string.IsNullOrEmpty(item.RetirementDate))
                Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.RetirementDate, "dd/mm/yyyy"));
            else
                Sql.Append(" ,null");

            if (!string.IsNullOrEmpty(item.CNICIssueDate))
                Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.CNICIssueDate, "dd/mm/yyyy"));
            else
                Sql.Append(" ,null");

            if (!string.IsNullOrEmpty(item.CNICExpiryDate))
                Sql.Append(" ,").Append(DBSyntax.GetStringAsDate(item.CNICExpiryDate, "dd/mm/yyyy"));
            else
                Sql.Append(" ,null");

            Sql.Append(" ,'").Append(SqlText.Literal(item.EmailAddress)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.ContactNo)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.CNICNo)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.OccupationalClass)).Append("'");
            // Same ITEM_STATUS rule as InsertItem: null outside alterations, 'N' for a blank
            // status on an alteration.
            if (!DocObj.IsAlteration)
                Sql.Append(" ,null");
            else
            {
                if (!string.IsNullOrEmpty(item.ItemStatus))
                    Sql.Append(" ,'").Append(SqlText.Literal(item.ItemStatus)).Append("'");
                else
                    Sql.Append(" ,'N'");
            }
            if (!string.IsNullOrEmpty(item.UWMandatoryFlag))
                Sql.Append(" ,'").Append(SqlText.Literal(item.UWMandatoryFlag)).Append("'");
            else
                Sql.Append(" ,null");

            Sql.Append(" ,'").Append(SqlText.Literal(item.ITEM_AGE)).Append("'");
            Sql.Append(" ,'").Append(SqlText.Literal(item.POLICY_ITEM)).Append("'");
            Sql.Append(", '" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()).Append("'");
            Sql.Append(", " + FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax());
            Sql.Append(") ");

            DB.ExecuteDML(Sql.ToString(), command);
        }

        /// <summary>
        /// Returns the MONTH_ID of the first header month with STATUS 'O', or null when no month is
        /// open. A matching row whose MONTH_ID is null throws CustomException instead of returning
        /// null.
        /// </summary>
        public static int? GetOpenPolicyMonth(DocumentHeaderModel model, OracleCommand command)
        {
            StringBuilder Sql = new StringBuilder("select MONTH_ID from TK_DOC_HEADER_MONTH_T ");
            Sql.Append(model.GetWhereCond);
            Sql.Append(" and STATUS='O' ");
            DataTable dt = DB.ExecuteQuery(Sql.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] == DBNull.Value)
                    throw new CustomException("No Open Policy Month found. Please open Policy Month.");
                else
                {
                    return dt.Rows[0][0].ToString().ToInt32();

                }


            }
            return null;
        }

        /// <summary>
        /// cond must carry its own WHERE keyword; with an empty cond the DELETE has no filter.
        /// </summary>
        public static void Delete(String TableName, String cond, OracleCommand command)
        {
            String SQLTop = " delete from " + TableName + " " + cond;
            DB.ExecuteDML(SQLTop, command);
        }

        /// <summary>
        /// Removes a document from every child table and finally from its header, inside one
        /// TransactionHandler body. CheckForPosted runs first with the same command, so posted or
        /// converted documents throw before any delete. Each table is cleared under four
        /// conditions: the key with record type 'A', the key with record type 'D', the current
        /// where clause, and the original where clause.
        /// </summary>
        public static void DeleteDocument(DocumentHeaderModel DocObj)
        {
            TransactionHandler helper = new TransactionHandler();
            // The body is a delegate handed to helper.ExecuteTransaction, which supplies the
            // command used by every statement inside it.
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CheckForPosted(DocObj, command);
                string WhereCond = DocObj.GetWhereCond;
                string WhereCondOriginal = DocObj.GetOriginalWhereCond;
                string WithoutRecordTypeWhereCond=DocObj.GetWhereCondWihoutRecordType;
                string WhereCondAdd = WithoutRecordTypeWhereCond+ " and RECORD_TYPE='A' ";
                string WhereCondDel = WithoutRecordTypeWhereCond + " and RECORD_TYPE='D' ";
                // Child tables come first. TK_DOC_HEADER_T is added last, so the header is removed
                // only after every dependent table.
                List<string> Tables = new List<string>();
                Tables.Add("GLAS_DOC_CONDITIONS_MAP_T");
                Tables.Add("GLAS_DOC_EXCULUSION_MAP_T");
                Tables.Add("GLAS_DOC_EXPENSE_MARGIN_T");
                Tables.Add("GLAS_DOC_AGENT_T");
                Tables.Add("GLAS_DOC_CHARGES_T");

                Tables.Add("GLAS_DOC_CLIENT_BNF_ATT_T");
                Tables.Add("GLAS_DOC_CLIENT_NOM_ATT_T");

                Tables.Add("GLAS_DOC_NOMINEE_T");
                Tables.Add("GLAS_DOC_BENEFICIARY_T");

                Tables.Add("GLAS_DOC_CLIENT_ATTACH_T");

                Tables.Add("GLAS_DOC_CLIENT_IMMN_HIST_T");
                Tables.Add("GLAS_DOC_CLNT_FAM_MED_HIST_T");
                Tables.Add("GLAS_DOC_CLIENT_EMP_HIST_T");
                Tables.Add("GLAS_DOC_CLIENT_EDU_HISTORY_T");
                Tables.Add("GLAS_DOC_CLIENT_SOCIAL_ACC_T");
                Tables.Add("GLAS_DOC_CLIENT_BANK_T");
                Tables.Add("GLAS_DOC_ADDRESS_T");
                Tables.Add("GLAS_DOC_CLIENT_PROF_INFO_T");
                Tables.Add("GLAS_DOC_CLIENT_PERS_INFO_T");
                Tables.Add("GLAS_DOC_CLIENT_T");


                Tables.Add("GLAS_DOC_INSURED_BENEFIT_UW_T");
                Tables.Add("GLAS_DOC_ITEM_BENEFIT_INSTMT_T");
                Tables.Add("GLAS_DOC_ITEM_INSTALLMENTS_T");
                Tables.Add("GLAS_DOC_ITEM_BRANCH_INSTMT_T");
                Tables.Add("GLAS_DOC_INSURED_BENEFIT_T");
                Tables.Add("GLAS_DOC_MED_DTL_CHLD_T");
                Tables.Add("GLAS_DOC_MED_DTL_T");
                Tables.Add("GLAS_DOC_INSURED_ITEMS_T");

                Tables.Add("TK_DOC_HEADER_MONTH_T");

                Tables.Add("GLAS_DOC_INS_ITEMS_MONTHLY_T");
                Tables.Add("GLAS_DOC_BENEFIT_CAT_SALARY_T");
                Tables.Add("GLAS_DOC_BENEFIT_CAT_T");
                Tables.Add("GLAS_DOC_BENEFIT_T");
                Tables.Add("GLAS_DOC_COINSURER_T");
                Tables.Add("GLAS_DOC_INSTALLMENTS_T");
                Tables.Add("GLAS_DOC_COMMISSION_CYCLE_T");

                Tables.Add("GLAS_DOC_POSTING_HISTORY_T");
                Tables.Add("GHAS_DOC_BEN_AGE_LIMIT_T");

                Tables.Add("GHAS_DOC_POOL_T");
                Tables.Add("GHAS_DOC_POOL_DIST_T");
                Tables.Add("GHAS_DOC_POOL_MAX_AGE_T");

                Tables.Add("GHAS_DOC_PLANS_T");
                Tables.Add("GHAS_DOC_BENEFIT_T");
                Tables.Add("GHAS_DOC_BEN_AGE_LIMIT_T");

                Tables.Add("GHAS_DOC_SUB_BENEFIT_MAP_T");
                Tables.Add("GHAS_DOC_SUB_BENEFIT_MAP_T");

                Tables.Add("GHAS_DOC_BEN_EXCLUSION_T");
                Tables.Add("GHAS_DOC_BEN_CONDITION_T");

                Tables.Add("GHAS_BENEFIT_CONTRIBUTION_T");

                Tables.Add("TK_DOC_HEADER_T");


                // Each table gets all four deletes in turn. A condition that matches nothing
                // deletes nothing, so tables without rows of a given record type simply pass.
                foreach (var TableName in Tables)
                {
                    Delete(TableName, WhereCondAdd, command);
                    Delete(TableName, WhereCondDel, command);
                    Delete(TableName, WhereCond, command);
                    Delete(TableName, WhereCondOriginal, command);
                }
            };
            helper.ExecuteTransaction(body);
        }

        /// <summary>
        /// Posts a document through the accounting matrix MatrixId and returns the advice header
        /// produced. DocObj is dynamic: a ClaimModel is filled through FillClaimRequestPostingModel
        /// and uses AppId and ClaimRegistrationNo, while any other object is treated as a
        /// DocumentHeaderModel and uses ApplicationId and RefNo. ORG_ID, BRANCH_ID and MODULE_CODE
        /// must be set on model beforehand, or CustomException is thrown before anything is read.
        /// </summary>
        public static AdviceHeaderModel CallMatrix(PostingDataModel model, dynamic DocObj, String MatrixId, OracleCommand transaction, String docReferenceNo = "")
        {
            LogHelper.WriteToLog(" ******* Calling Matrix: " + MatrixId, false);
            var TypeModel = DocObj.GetType();
            bool FromClaimRequest = false;
            if (TypeModel == typeof(ClaimModel))
                FromClaimRequest = true;

            if (model.ORG_ID == 0)
                throw new CustomException("ORG_ID not found");
            if (model.BRANCH_ID == 0)
                throw new CustomException("BRANCH_ID not found");
            if (string.IsNullOrEmpty(model.MODULE_CODE))
                throw new CustomException("MODULE_CODE not found");

            AccountingMatrixService mService = AccountingMatrixService.GetInstance();
            PostingService pService = new PostingService();

            if (FromClaimRequest)
            {
                FillClaimRequestPostingModel(model, DocObj);
            }
            else
            {
                FillPostingModel(model, DocObj);
            }
            // Document data is read once, after the posting model is filled, and reused for every
            // advice code of the matrix.
            DataTable dtDocData = pService.GetDocData(model, transaction);



            DataTable dtMatrix = mService.GetMatrixHeader(model.ORG_ID.ToString() ?? "", MatrixId, transaction);

            AdviceHeaderModel AdviceHeaderDataModel = new AdviceHeaderModel();
            // One pass per ADVICE_CODE row of the matrix header. Each pass loads its own matrix
            // details, with model.keys as placeholders.
            foreach (DataRow drMatrix in dtMatrix.Rows)
            {
                String AdviceCode = drMatrix["ADVICE_CODE"].ToString();
                AccountingMatrixDataModel matrixModel = new AccountingMatrixDataModel();
                matrixModel.MATRIX_ID = MatrixId;
                matrixModel.ORG_ID = model.ORG_ID;


                if (!FromClaimRequest)
                {
                    matrixModel.DOC_TYPE = DocObj.DocType;
                    matrixModel.TAKAFUL_TYPE = DocObj.InsuType;
                    // ApplicationId is text on the header and is converted to int here; a
                    // non-numeric value throws FormatException.
                    model.APPLICATION_ID = Convert.ToInt32(DocObj.ApplicationId);
                }

                else
                {
                    model.APPLICATION_ID = DocObj.AppId;
                }


                matrixModel.ADVICE_CODE = AdviceCode;

                matrixModel.PlaceHolders = model.keys;
                mService.FillMatrixDetails(matrixModel, transaction);
                // An advice code with no details is skipped. When several advice codes produce
                // advices, the model returned is the last one created; when none do, an empty
                // AdviceHeaderModel is returned.
                if (matrixModel.MatrixDetails != null && matrixModel.MatrixDetails.Length > 0)
                {
                    string RefKey = pService.GetRefKey(model.keys);
                    string PostingDate = pService.GetPostingDate(model, transaction);

                    // Only the year of the dd/MM/yyyy posting date is taken, and it is passed to
                    // CreateAdvice along with the date text.
                    int PostingYear = PostingDate.ToDateTime("dd/MM/yyyy").Value.Year;

                    String _DocNoClaimReg = (FromClaimRequest) ? DocObj.ClaimRegistrationNo : DocObj.RefNo;
                    // Matrix variables are updated with the claim registration number for claims,
                    // or the document ref no otherwise. The same number is passed to CreateAdvice.
                    pService.UpdateMatrixVariables(matrixModel.MatrixDetails, _DocNoClaimReg, transaction);

                    AdviceHeaderDataModel = pService.CreateAdvice(model, matrixModel, PostingYear, PostingDate, RefKey, _DocNoClaimReg, dtDocData, transaction, docReferenceNo);
                    LogHelper.WriteToLog(" ******* Calling Matrix Successfull for " + MatrixId, false);
                }

            }

            return AdviceHeaderDataModel;
        }

        /// <summary>
        /// Entry point for copying, revising, renewing, altering or converting a document in one
        /// transaction. Inside the TransactionHandler body the copy runs through the command
        /// overload. A conversion then recalculates the new policy and, when the source carries an
        /// advance amount, posts it through the PROPOSAL_TO_POLICY_SUSPENSE matrix. CustomException
        /// messages are prefixed with the operation and the source ref no; any other exception is
        /// logged and replaced by PelnoLor's general message.
        /// </summary>
        public static DocumentHeaderModel CreateDocument(PostingDataModel model)
        {
            DocumentHeaderModel NewDoc=null;
            try
            {
                TransactionHandler helper = new TransactionHandler();
                TransactionHandler.TransactionBody body = delegate (OracleCommand command)
                {
                    // A plain copy is never treated as a renewal quotation, whatever the caller
                    // set.
                    if (model.FromCopyDocument)
                        model.IsRenewalQuotation = false;
                    NewDoc = CreateDocument(model, command);

                    if (model.ConvertToPolicy)
                    {
                        // MODULE_CODE must be set before CallMatrix, which throws when it is
                        // empty.
                        model.MODULE_CODE = PostingService.MODULE_UNDERWRITING;

                        // The source proposal is fetched again with record type "O". Its
                        // AdvanceAmount decides whether the suspense posting runs.
                        DocumentHeaderModel OldDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "O", command, false, model.APPLICATION_ID);

                        // COLS and VALS are cleared here. CallMatrix fills them again from
                        // OldDocObj before reading any keys.
                        model.COLS = null;
                        model.VALS = null;
                        RunCalculationDataModel cal = new RunCalculationDataModel();
                        cal.Org = Convert.ToInt32(NewDoc.OrgId);
                        cal.BranchId = Convert.ToInt32(NewDoc.BranchId);
                        cal.RefNo = NewDoc.RefNo;
                        cal.Occupational_Class = NewDoc.OccupationalClass;
                        cal.Issue_Count = NewDoc.IssueCount;
                        cal.ApplicationId = NewDoc.AppId;
                        // Group health documents skip the insured calculation; the suspense
                        // posting below still applies to them.
                        if (NewDoc.IsGroupHealth==false)
                        new InsuredCalculationService().CalculationProcess(cal, command);

                        LogHelper.WriteToLog(" Advance Amount " + OldDocObj.AdvanceAmount.ToString(), false);
                        // Renewal quotations, and sources with a zero advance amount, skip the
                        // suspense posting.
                        if (OldDocObj.AdvanceAmount != 0 && !model.IsRenewalQuotation)
                        {
                            CallMatrix(model, OldDocObj, "PROPOSAL_TO_POLICY_SUSPENSE", command);
                        }
                    }
                };
                helper.ExecuteTransaction(body);
            }
            catch (CustomException qr)
            {
                String msg = "Unable to Create Document, ";
                // The first matching flag picks the prefix: conversion, then copy proposal, then
                // revision; otherwise the generic text is used. Example: converting REF_NO "R1"
                // that fails with message "X" reports "Unable to Convert Ref No. R1, X".
                if (model.ConvertToPolicy)
                    msg = "Unable to Convert Ref No. " + model.REF_NO + ", ";
                else if (model.CopyProposal)
                    msg = "Unable to Copy Proposal Ref No. " + model.REF_NO + ", ";
                else if (model.ReviseQuotation)
                    msg = "Unable to Revise Ref No. " + model.REF_NO + ", ";
                LogHelper.WriteError(qr);
                throw new CustomException(msg + qr.Message);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                // The original exception is only logged; callers see the general message from
                // PelnoLor.
                throw new Exception(PelnoLor.GetGeneralErrorMessage(ex));
            }
            return NewDoc;
        }

        /// <summary>
        /// Returns the COST_CENTER_CODE from the product setup of the header's product.
        /// </summary>
        public static string GetCostCenterFromProduct(DocumentHeaderModel model, OracleCommand command)
        {
            ProductSetupDataModel ProductInfo = ProductSetupService.GetProductInfo(model, command);
            return ProductInfo.COST_CENTER_CODE;

        }


        /// <summary>
        /// Columns left out when copying child tables: all key columns, which CopyRecord sets from
        /// the new header; the audit columns it writes itself; and the posting and conversion
        /// markers, which are therefore not carried over from the source.
        /// </summary>
        public static List<String> GetIgnoredColumns(PostingDataModel model)
        {
            List<String> IgnoredCols = new List<String>();
            List<String> PKCols = DocHeaderUtility.GetPKCols();
            foreach (var pkcol in PKCols)
            {
                IgnoredCols.Add(pkcol);
            }
            IgnoredCols.Add("CREATED_BY");
            IgnoredCols.Add("CREATION_DATE");
            IgnoredCols.Add("POSTING_TAG");
            IgnoredCols.Add("POST_USER");
            IgnoredCols.Add("POST_DATE");
            IgnoredCols.Add("CONVERT_TAG");
            IgnoredCols.Add("CONVERTED_POLICY_NO");
            //when copying charges we should not copy the value of total charges amount, because it is declared as virtual column, which calculate the value from other tables.
            if (model.IsAlteration)
            {
                IgnoredCols.Add("CHARGES_AMOUNT");
            }


            return IgnoredCols;
        }


        /// <summary>
        /// Header variant of GetIgnoredColumns, with the same base list. An alteration also drops
        /// the alteration fields, the advance and knock-off amounts, and all premium and
        /// contribution totals. A renewal quotation drops the advance amount. None of these values
        /// are copied from the source header.
        /// </summary>
        public static List<String> GetIgnoredColumnsDocHeader(PostingDataModel model)
        {
            List<String> IgnoredCols = new List<String>();
            List<String> PKCols = DocHeaderUtility.GetPKCols();
            foreach (var pkcol in PKCols)
            {
                IgnoredCols.Add(pkcol);
            }
            IgnoredCols.Add("CREATED_BY");
            IgnoredCols.Add("CREATION_DATE");
            IgnoredCols.Add("POSTING_TAG");
            IgnoredCols.Add("POST_USER");
            IgnoredCols.Add("POST_DATE");
            IgnoredCols.Add("CONVERT_TAG");
            IgnoredCols.Add("CONVERTED_POLICY_NO");

            if (model.IsAlteration)
            {
                IgnoredCols.Add("CHARGES_AMOUNT");

                IgnoredCols.Add("ALTERATION_DATE");
                IgnoredCols.Add("ALTERATION_TYPE");

                IgnoredCols.Add("ADVANCE_AMOUNT");


                //making null because its not being derived while adding endorsement, hene it will derive later thru procedures

                IgnoredCols.Add("GDH_SUM_INSURED");
                IgnoredCols.Add("GDH_GROSS_PREMIUM");
                IgnoredCols.Add("GDH_NET_PREMIUM");
                IgnoredCols.Add("GDH_POLICYCHARGES");
                IgnoredCols.Add("BASIC_CONTRIBUTION");
                IgnoredCols.Add("GROSS_CONTRIBUTION");
                IgnoredCols.Add("NET_CONTRIBUTION");

                IgnoredCols.Add("SPECIALDISCOUNT");
                IgnoredCols.Add("SPECIALDISCOUNTAMOUNT");

                IgnoredCols.Add("ADVANCE_AMOUNT");
                IgnoredCols.Add("KNOCKOFF_AMOUNT");
                IgnoredCols.Add("RETAKAFUL_CONTRIBUTION");
            }
            if (model.IsRenewalQuotation)
            {
                IgnoredCols.Add("ADVANCE_AMOUNT");
            }


            return IgnoredCols;
        }

        /// <summary>
        /// Overload used by CreateDocument: copies with no extra condition and passes model, so its
        /// ConvertToPolicy flag and swap columns reach CopyRecord.
        /// </summary>
        public static void CopyRecordInternal(string TableName, PostingDataModel model, List<string> IgnoredCols, DocumentHeaderModel OldDocObj, DocumentHeaderModel NewDocObj, OracleCommand command)
        {
            CopyRecordInternal(TableName, null, IgnoredCols, OldDocObj, NewDocObj, command, model);

        }

        /// <summary>
        /// Copies every row of TableName that belongs to OldDocObj into rows keyed by NewDocObj.
        /// SpecialCond is appended directly after the where clause, so it must begin with AND. Key
        /// columns take NewDocObj's values, and every other column not in IgnoredCols is copied
        /// from the source row. IgnoredCols must hold all key and audit columns, since CopyRecord
        /// lists those explicitly.
        /// </summary>
        public static void CopyRecordInternal(string TableName, string SpecialCond, List<string> IgnoredCols, DocumentHeaderModel OldDocObj, DocumentHeaderModel NewDocObj, OracleCommand command, PostingDataModel model = null)
        {
            String WhereCond = OldDocObj.GetWhereCond;
            if (!string.IsNullOrEmpty(SpecialCond))
                WhereCond += SpecialCond;
            string PKCols = GetPKColsForInsert();
            string PKVals = GetPKValsForInsert(NewDocObj);


            // Columns are read from the table definition on each call, so a column added to a
            // table is copied without code changes unless it is ignored.
            string MainCols = GetMainCols(TableName, IgnoredCols, command);
            if (model != null)
                CopyRecord(TableName, TableName, MainCols, PKCols, PKVals, WhereCond, command, model.ConvertToPolicy, model);
            else
                CopyRecord(TableName, TableName, MainCols, PKCols, PKVals, WhereCond, command, false, null);
        }

        /// <summary>
        /// Copies a source document into a new one, choosing the new keys and numbers from the
        /// model's flags, then copies child tables and marks the source. Order matters: the source
        /// and new header objects are settled first, numbers are generated from the final new key,
        /// the header row is copied before the child tables, and the new header gets its reference
        /// numbers last.
        /// </summary>
        public static DocumentHeaderModel CreateDocument(PostingDataModel model, OracleCommand command)
        {
            DocumentHeaderModel OldDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "O", command, false, model.APPLICATION_ID);

            // For the second or later endorsement, or when renewing a document that already has
            // endorsements, the source switches to record type "P". Example: NewEndorsementNo 2
            // reads the "P" record, while NewEndorsementNo 1 keeps "O".
            if (model.IsAlteration && Convert.ToInt32(model.NewEndorsementNo) > 1)
                OldDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "P", command, false, model.APPLICATION_ID);
            else if( model.IsRenewalQuotation &&Convert.ToInt32(OldDocObj.EndorsementNo)>0) // in case of endorsement occurred, takes snap shot of policy as base refno
            {
                OldDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "P", command, false, model.APPLICATION_ID);
            }

            // COLS and VALS now hold the source's keys. GetColumnValue below reads the source's
            // DOCUMENT_TYPE and ISSUE_COUNT from them.
            FillPostingModel(model, OldDocObj);
            // The new header starts as another read of the "O" source and is then re-keyed field
            // by field.
            DocumentHeaderModel NewDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "O", command, false, model.APPLICATION_ID);
            NewDocObj.DocType = GetColumnValue(model, "DOCUMENT_TYPE");
            // The issue date comes from the freezed underwriting period for the date part of the
            // database sysdate, i.e. the text before the first space.
            NewDocObj.IssueDate = PeriodSetupService.GetFreezedPeriodDateUnderwriting(model.ORG_ID, model.BRANCH_ID, Convert.ToInt32(NewDocObj.ApplicationId), DBSyntax.GetSysdate(command).Split(' ')[0], command);
            NewDocObj.IssueCount = GetColumnValue(model, "ISSUE_COUNT");
            if (model.ReviseQuotation)
                NewDocObj.IssueCount = (Convert.ToInt32(GetColumnValue(model, "ISSUE_COUNT")) + 1) + "";
            bool IsRenewal = false;
            // Renewal status comes from the source header's IS_RENEWAL_DOCUMENT, except for plain
            // copies, which never count as renewals.
            if(!model.FromCopyDocument)
                IsRenewal = IsRenewalQuotation(OldDocObj.GetWhereCond, command);
            // A plain copy always restarts at issue count "1", overriding the revision increment
            // above.
            NewDocObj.IssueCount = model.FromCopyDocument?"1": NewDocObj.IssueCount;
            // A renewal quotation becomes a fresh quotation: type "Q", issue count 1, endorsement
            // 0, BaseDocNo set to the source ref no, and the year taken from the third
            // '/'-separated part of the issue date.
            if (model.IsRenewalQuotation)
            {
                NewDocObj.DocType = "Q";
                NewDocObj.IssueCount = "1";
                NewDocObj.BaseDocNo = OldDocObj.RefNo;
                NewDocObj.EndorsementNo = "0";
                NewDocObj.Year = NewDocObj.IssueDate.Split('/')[2];
            }
            
            DocumentHeaderModel BasePolicyDetailsDocObj = new DocumentHeaderModel();
            // Base policy details are read only for renewals; otherwise BasePolicyDetailsDocObj
            // stays an empty model.
            if (IsRenewal)
            {
                BasePolicyDetailsDocObj = GetRenewalBasePolicyDetails(OldDocObj, command);
            }
            
                
            //one proposal can be copied once only
            if(model.ConvertToPolicy)
            {
                // Converting throws if the proposal was already converted, then sets the policy
                // issue count: the base issue count plus 1 for a renewal, otherwise 1. Example: a
                // renewal whose base has issue count 2 gets 3.
                CheckForAlreadyConverted(OldDocObj, model, command);
                NewDocObj.IssueCount = (IsRenewal?BasePolicyDetailsDocObj.IssueCount.ToInt32()+1:1).ToString();
            }

            // A non-empty NEW_DOC_TYPE overrides every document type chosen above.
            if (!string.IsNullOrEmpty(model.NEW_DOC_TYPE))
                NewDocObj.DocType = model.NEW_DOC_TYPE;
            // Document number: an alteration takes the supplied number, endorsement and record
            // type. A renewal that is a policy keeps the base policy's number and year. Every
            // other case generates a new number from the new key.
            if (model.IsAlteration)
            {
                NewDocObj.EndorsementNo = model.NewEndorsementNo.ToString() ?? "";
                NewDocObj.RecordType = model.NewRecordType;
                NewDocObj.DocNo = model.NewDocNo;
            }
            else
            {
                if (!model.ReviseQuotation && !IsRenewal)
                {
                    NewDocObj.DocNo = GetNewDocNo(NewDocObj, command);

                }
                else if (IsRenewal && NewDocObj.IsPolicy)
                {
                    NewDocObj.DocNo = BasePolicyDetailsDocObj.DocNo;
                    NewDocObj.Year = BasePolicyDetailsDocObj.Year;
                }
                else
                {
                    NewDocObj.DocNo = GetNewDocNo(NewDocObj, command);

                }
            }
            
            // Both reference numbers are generated after the key is final, since GetRefNo builds
            // its placeholders from the new header's fields.
            NewDocObj.RefNo = GetRefNo(NewDocObj, DocHeaderUtility.RefNoKey, command);
            NewDocObj.MasterRefNo = GetRefNo(NewDocObj, DocHeaderUtility.MasterRefNoKey, command);

            // Child tables and the header use separate ignore lists, built from the same model
            // flags.
            List<String> IgnoredCols = GetIgnoredColumns(model);
            List<String> IgnoredColsDocHeader = GetIgnoredColumnsDocHeader(model);
            if (model.FromCopyDocument)
                IgnoredColsDocHeader.Add("IS_RENEWAL_DOCUMENT");
            // IS_RENEWAL_DOCUMENT and POLICY_RENEWAL_REFERENCE_NO are left out for every copy, so
            // the new header does not take the source's renewal marking.
            IgnoredColsDocHeader.Add("IS_RENEWAL_DOCUMENT");
            IgnoredColsDocHeader.Add("POLICY_RENEWAL_REFERENCE_NO");
            // The header row is copied first. The coinsurer rows are copied for every kind of new
            // document.
            CopyRecordInternal("TK_DOC_HEADER_T", model, IgnoredColsDocHeader, OldDocObj, NewDocObj, command);
            CopyRecordInternal("GLAS_DOC_COINSURER_T", model, IgnoredCols, OldDocObj, NewDocObj, command);

            // Benefit setups are copied for alterations, WD cover, revisions and renewal
            // quotations.
            if ((model.IsAlteration || model.COVER_TYPE == "WD" || model.ReviseQuotation)||model.IsRenewalQuotation)
            {
                CopyRecordInternal("GLAS_DOC_BENEFIT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_BENEFIT_CAT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_BENEFIT_CAT_SALARY_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
            }
            // Month headers, insured members, their benefits and their medical details are copied
            // for WD cover, proposal copies, alterations, revisions and renewal quotations. The
            // GHAS plan, benefit and pool tables follow only when the source is group health.
            if ((model.COVER_TYPE == "WD" || model.CopyProposal || model.IsAlteration || model.ReviseQuotation)||model.IsRenewalQuotation)
            {
                CopyRecordInternal("TK_DOC_HEADER_MONTH_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_INSURED_ITEMS_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_INS_ITEMS_MONTHLY_T", model, IgnoredCols, OldDocObj, NewDocObj, command);

                CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_UW_T", model, IgnoredCols, OldDocObj, NewDocObj, command);

                CopyRecordInternal("GLAS_DOC_MED_DTL_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_MED_DTL_CHLD_T", model, IgnoredCols, OldDocObj, NewDocObj, command);

                if (OldDocObj.IsGroupHealth)
                {
                    CopyRecordInternal("GHAS_DOC_PLANS_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                    CopyRecordInternal("GHAS_DOC_BENEFIT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                    CopyRecordInternal("GHAS_DOC_SUB_BENEFIT_MAP_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                    CopyRecordInternal("GHAS_DOC_BEN_AGE_LIMIT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                    CopyRecordInternal("GHAS_DOC_BEN_EXCLUSION_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                    CopyRecordInternal("GHAS_DOC_BEN_CONDITION_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                    CopyRecordInternal("GHAS_BENEFIT_CONTRIBUTION_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                    CopyRecordInternal("GHAS_DOC_POOL_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                    CopyRecordInternal("GHAS_DOC_POOL_DIST_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                    CopyRecordInternal("GHAS_DOC_POOL_MAX_AGE_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                }
            }

            // if copy policy save profile details will be copied
            if (model.CopyProposal || model.IsRenewalQuotation)
            {
                // Client profile, history, nominee and beneficiary tables are copied only for
                // proposal copies and renewal quotations.
                CopyRecordInternal("GLAS_DOC_CLIENT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_PERS_INFO_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_PROF_INFO_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_ADDRESS_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_BANK_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_SOCIAL_ACC_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_EDU_HISTORY_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_EMP_HIST_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_FAM_HIST_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLNT_FAM_MED_HIST_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_IMMN_HIST_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_ATTACH_T", model, IgnoredCols, OldDocObj, NewDocObj, command);

                CopyRecordInternal("GLAS_DOC_BENEFICIARY_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_NOMINEE_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_NOM_ATT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_CLIENT_BNF_ATT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
            }
            // Agent, expense margin, exclusion and condition rows are copied in every case.
            CopyRecordInternal("GLAS_DOC_AGENT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
            CopyRecordInternal("GLAS_DOC_EXPENSE_MARGIN_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
            CopyRecordInternal("GLAS_DOC_EXCULUSION_MAP_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
            CopyRecordInternal("GLAS_DOC_CONDITIONS_MAP_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
            // Branch-wise discounts are copied unless this is an alteration.
            if (!model.IsAlteration)
                CopyRecordInternal("BRANCH_WISE_DISCOUNT_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
            // Charges, installments and commission cycles are copied for non-alterations, for
            // alterations whose new record type is not "O", and for renewal quotations.
            if (!model.IsAlteration || model.NewRecordType != "O"||model.IsRenewalQuotation)
            {
                CopyRecordInternal("GLAS_DOC_CHARGES_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_INSTALLMENTS_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
                CopyRecordInternal("GLAS_DOC_COMMISSION_CYCLE_T", model, IgnoredCols, OldDocObj, NewDocObj, command);
            }


            // Checklist answers are moved to the new key before the header update below.
            CopyChecklist(OldDocObj, NewDocObj, command);
            // The new header gets its generated reference numbers, BASE_DOC_NO set to the source
            // REF_NO, and update audit values. Renewal quotations also take new expiry,
            // commencement and issue dates.
            String SQLUpdate = "update TK_DOC_HEADER_T set ";
            SQLUpdate += " GDH_DOC_REFERENCE_NO='" + NewDocObj.RefNo + "' ";
            SQLUpdate += ", MASTER_REF_NO='" + NewDocObj.MasterRefNo + "' ";
            SQLUpdate += ", BASE_DOC_NO='" + model.REF_NO + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ";
            if (model.IsRenewalQuotation)
            {
                SQLUpdate += " ,GDH_EXPIRY_DATE='"+model.NewExpiryDate+"', GDH_COMM_DATE='"+model.NewCommencementDate+"' , GDH_ISSUE_DATE=to_date('"+NewDocObj.IssueDate+"','dd/mm/yyyy hh:mi:ss am') ";
            }
            // The update targets the new header through NewDocObj's where clause, built from the
            // new key values.
            SQLUpdate += "  " + NewDocObj.GetWhereCond;
            DB.ExecuteDML(SQLUpdate, command);

            // Conversion marks the source in two steps. First CONVERT_TAG 'Y' is set under a where
            // clause without issue count and endorsement; then CONERT_PROPOSAL and
            // CONVERTED_POLICY_NO are set on the exact source header. CheckForAlreadyConverted and
            // CheckForPosted later act on these marks.
            if (model.ConvertToPolicy)
            {
                SQLUpdate = "update TK_DOC_HEADER_T set CONVERT_TAG='Y',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + OldDocObj.GetWhereCondWihoutIssueCountAndEndorsement;
                DB.ExecuteDML(SQLUpdate, command);
                SQLUpdate = "update TK_DOC_HEADER_T set CONERT_PROPOSAL ='Y', CONVERTED_POLICY_NO='" + NewDocObj.RefNo + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + OldDocObj.GetWhereCond;
                DB.ExecuteDML(SQLUpdate, command);
            }

            // A revision sets REVISED_TAG on the source header.
            if (model.ReviseQuotation)
            {
                SQLUpdate = "update TK_DOC_HEADER_T set REVISED_TAG='Y',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + OldDocObj.GetWhereCond;
                DB.ExecuteDML(SQLUpdate, command);
            }
            LogHelper.WriteToLog("** New Document Created with Ref. No " + NewDocObj.RefNo, false);
            return NewDocObj;

        }

        /// <summary>
        /// Builds the checklist key from the header's key fields in a fixed order, followed by the
        /// suffix "-AMLCFT_RISK". Example: org 1, branch 2 and product GL start the key as
        /// "1,2,GL," and it ends with the sub-product code and the suffix. The order differs from
        /// GetPKColsArray, with DOCUMENT_NO early and SUB_PRODUCT_CODE last.
        /// </summary>
        public static String GetChecklistKeyForAMLCFTQuestionnaire(DocumentHeaderModel DocObj)
        {
            StringBuilder CheckListKey = new StringBuilder(DocObj.OrgId.ToString() ?? "")
                .Append(",").Append(DocObj.BranchId)
                .Append(",").Append(DocObj.MainProductCode)
                .Append(",").Append(DocObj.InsuType)
                .Append(",").Append(DocObj.DocType)
                .Append(",").Append(DocObj.DocNo)
                .Append(",").Append(DocObj.RecordType)
                .Append(",").Append(DocObj.Year)
                .Append(",").Append(DocObj.EndorsementNo)
                .Append(",").Append(DocObj.ApplicationId)
                .Append(",").Append(DocObj.IssueCount)
                .Append(",").Append(DocObj.SubProductCode).Append("-AMLCFT_RISK");
            return CheckListKey.ToString();
        }



        /// <summary>
        /// Replaces the new document's checklist answers with a copy of the source's. Answers under
        /// NewKey are deleted first, so running this again does not duplicate them. Every row under
        /// OldKey is then inserted under NewKey, with the new org and with the current user and
        /// sysdate as both creator and last updater.
        /// </summary>
        public static void CopyChecklist(DocumentHeaderModel OldDocObj, DocumentHeaderModel NewDocObj, OracleCommand command)
        {
            String OldKey = GetChecklistKeyForAMLCFTQuestionnaire(OldDocObj);
            String NewKey = GetChecklistKeyForAMLCFTQuestionnaire(NewDocObj);

            // The delete must come before the insert; otherwise answers left from an earlier copy
            // would sit beside the new ones.
            DB.ExecuteDML("delete from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='" + NewKey + "' ", command);


            StringBuilder Sql = new StringBuilder("Insert into CHECKLIST_ANSWERS_T (ORG_ID,CHECKLIST_KEY,QUESTION_ID,ANSWER,LAST_UPDATED_BY,LAST_UPDATE_DATE,REMARKS,CREATED_BY,CREATION_DATE)");
            Sql.Append(" select '").Append(NewDocObj.OrgId).Append("', '").Append(NewKey).Append("',  QUESTION_ID,ANSWER, '").Append(UserGlobals.GetUserName()).Append("',"+DBSyntax.GetSysdateSyntax()+",REMARKS,'"+UserGlobals.GetUserName()+"',"+DBSyntax.GetSysdateSyntax()+" from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='").Append(OldKey).Append("' ");
            DB.ExecuteDML(Sql.ToString(), command);
        }

        /// <summary>
        /// True only when the matching header's IS_RENEWAL_DOCUMENT is 'Y'. A null flag is read as
        /// 'N', and no matching header returns false.
        /// </summary>
        public static bool IsRenewalQuotation(string whereCondition, OracleCommand command)
        {
            bool IsRenewal = false;
            string Flag=string.Empty;
            StringBuilder Sql = new StringBuilder("select "+DBSyntax.NVL+"(IS_RENEWAL_DOCUMENT,'N') from tk_doc_header_t ");
            Sql.Append(whereCondition);
            DataTable dt = DB.ExecuteQuery(Sql.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    Flag = dt.Rows[0][0].ToString();
            }
            if (!string.IsNullOrEmpty(Flag))
            {
                IsRenewal = (Flag == "Y") ? true : false;
            }
            return IsRenewal;
        }

        /// <summary>
        /// Looks up the header whose reference number equals model.BaseDocNo and returns its
        /// numbers, year and issue count. Only the reference number filters the row; with no match,
        /// an empty DocumentHeaderModel is returned.
        /// </summary>
        public static DocumentHeaderModel GetRenewalBasePolicyDetails(DocumentHeaderModel model, OracleCommand command)
        {
            DocumentHeaderModel BasedModel=new DocumentHeaderModel();
            StringBuilder Sql = new StringBuilder("select DOCUMENT_NO,GDH_DOC_REFERENCE_NO,DOCUMENT_YEAR, RECORD_TYPE,MASTER_REF_NO,POLICY_RENEWAL_REFERENCE_NO,ISSUE_COUNT from tk_doc_header_t  ");
            Sql.Append("where gdh_doc_reference_no='").Append(model.BaseDocNo).Append("' ");
            DataTable dt = DB.ExecuteQuery(Sql.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                BasedModel.MasterRefNo = dt.Rows[0]["MASTER_REF_NO"].ToString();
                BasedModel.RefNo = dt.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
                BasedModel.DocNo = dt.Rows[0]["DOCUMENT_NO"].ToString();
                BasedModel.Year = dt.Rows[0]["DOCUMENT_YEAR"].ToString();
                BasedModel.IssueCount = dt.Rows[0]["ISSUE_COUNT"].ToString(); 

            }
            return BasedModel;
        }

        /// <summary>
        /// Age in whole 365-day spans between the birth date, given as dd/MM/yyyy text, and now,
        /// truncated toward zero. Example: 7,665 days gives 7665 / 365 = 21, and 7,664 days gives
        /// 20.
        /// </summary>
        public static int CalculateAge(string DateOfBirth)
        {
            CultureInfo provider = CultureInfo.InvariantCulture;
            DateTime birthdate = DateOfBirth.ToDateTime("dd/MM/yyyy").Value;
            DateTime today = DateTime.Now;
            TimeSpan diff = today.Subtract(birthdate);
            int days = (int)diff.TotalDays;
            int Age = days / 365;
            return Age;
        }

        /// <summary>
        /// Writes the header's CostCenterCode and the update audit columns to the header selected
        /// by its where clause.
        /// </summary>
        public static void UpdateCostCenterOnDoc(DocumentHeaderModel docHeader, OracleCommand transaction)
        {
            string Sql = "update TK_DOC_HEADER_T set COST_CENTER_CODE='" + docHeader.CostCenterCode + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + docHeader.GetWhereCond;
            DB.ExecuteDML(Sql, transaction);
        }

        /// <summary>
        /// Builds a header key from the request's posted form fields. A missing ORG_ID or BRANCH_ID
        /// converts to 0, and missing text fields stay null.
        /// </summary>
        public static DocumentHeaderModel GetDocObjForReport(HttpRequest Request)
        {
            DocumentHeaderModel DocObj = new DocumentHeaderModel();
            DocObj.OrgId = Convert.ToInt32(Request.Form["ORG_ID"]);
            DocObj.BranchId = Convert.ToInt32(Request.Form["BRANCH_ID"]);
            DocObj.Year = Request.Form["DOCUMENT_YEAR"];
            DocObj.DocType = Request.Form["DOCUMENT_TYPE"];
            DocObj.SubProductCode = Request.Form["SUB_PRODUCT_CODE"];
            DocObj.MainProductCode = Request.Form["PRODUCT_CODE"];
            DocObj.InsuType = Request.Form["TAKAFUL_TYPE"];
            DocObj.RecordType = Request.Form["RECORD_TYPE"];
            DocObj.ApplicationId = Request.Form["APPLICATION_ID"];
            DocObj.IssueCount = Request.Form["ISSUE_COUNT"];
            DocObj.EndorsementNo = Request.Form["ENDORSEMENT_NO"];
            DocObj.DocNo = Request.Form["DOCUMENT_NO"];
            return DocObj;
        }
    }
}
