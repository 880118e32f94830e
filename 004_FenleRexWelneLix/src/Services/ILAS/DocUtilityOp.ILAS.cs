/*
 * Keeps insurance document data in step across Oracle tables: it stamps illustrations and document
 * headers when a document is created from an illustration, copies a client's setup records into
 * the document's client tables, and refreshes personal details from those copies. UpdateTags
 * drives the tagging path, first marking the illustration, then the header, then on alteration
 * calling UpdatePersonalInfoInDoc and the illustration refresh methods. ValidateProposalForPolicy
 * and ValidateProposal chain the Check methods, and each throws CustomException at the first
 * failed rule. Most methods run on the caller's OracleCommand, so they join whatever transaction
 * it carries; RepairPersonalInfoOnDocFromClient instead runs each document in its own transaction.
 * The GetIgnoredColumns methods only build name lists for callers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.Travel;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.Travel;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Copies the document's own client personal info back into its client and header rows.
        /// When fromPosting is true it then pushes the refreshed document into client setup.
        /// </summary>
        public static void UpdatePersonalInfoInDoc(DocumentHeaderModelILAS OldDocObj, OracleCommand command, bool fromPosting = false) {
            // The document's key parameters are copied into a new list so that adding CLIENT_CODE
            // does not change the list held by OldDocObj.
            List<OracleParameter> param = OldDocObj.GetWhereParams.ToList();
            param.Add(new OracleParameter("CLIENT_CODE", OldDocObj.ClientCode));
            PersonalInfoDataModel personalinfo_model = ClientSetupService.GetClientPersonalInfoDT("IL_DOC_CLIENT_PERS_INFO_T", param.ToArray(), command);
            if (personalinfo_model != null) { //== null means client already exists in gl doc and there the did not find client tables
                UpdateMemberPersonalInfoInDocClient(personalinfo_model, OldDocObj, command);
                // The client row is updated before the header, and both are updated before the
                // reload below, so the reloaded object reflects both writes.
                UpdateMemberPersonalInfoInDocHeader(OldDocObj, personalinfo_model, command);

                // update member info objects
                OldDocObj = GetDocObjHeaderOnly(OldDocObj.ReferenceKey, OldDocObj.RecordType, OldDocObj.DocType, command, false, true, false);
                // Client setup is updated from the document only on the posting path; other
                // callers change only document rows.
                if(fromPosting) ClientSetupService.UpdateClientSetupFromDoc(OldDocObj, command);
            }
        }

        /// <summary>
        /// Marks an illustration as converted in two UPDATE statements, and the order of the
        /// statements matters.
        /// </summary>
        public static void UpdateConvertedDocNoOnIllustration(IllustrationHeaderDataModel Illustration, DocumentHeaderModelILAS doc, OracleCommand command) {
            // The first pass sets CONVERT_TAG and clears CONVERTED_DOC_NO and
            // REVISED_FROM_PROPOSAL on every row matched by GetWhereCondWihoutIssueCount, which
            // omits the issue count from the filter.
            StringBuilder query = new StringBuilder("update TK_ILLUSTRATIONHD_POS set CONVERT_TAG='Y', CONVERTED_DOC_NO=null, REVISED_FROM_PROPOSAL=null,");
            query.Append("LAST_UPDATED_BY='").Append(UserGlobals.GetUserName())
                .Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax())
            .Append(" ").Append(Illustration.GetWhereCondWihoutIssueCount);
            DB.ExecuteDML(query.ToString(), command);

            // The second pass runs after the clearing pass so that the clearing pass cannot wipe
            // it. It writes the new document's RefNo only on the row matched by the full
            // GetWhereCond.
            query = new StringBuilder("update TK_ILLUSTRATIONHD_POS set CONVERT_TAG='Y', CONVERTED_DOC_NO='").Append(EscapeSqlLiteral(doc.RefNo)).Append("'");
            query.Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName())
                .Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax())
            .Append(" ").Append(Illustration.GetWhereCond);
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// Links a newly created document to its source illustration and applies the follow-up
        /// refreshes that the flags select. The flags are not exclusive: when FromAlteration and
        /// FromPMDUnderWriting are both true, the projection update runs twice.
        /// </summary>
        public static void UpdateTags(IllustrationHeaderDataModel Illustration, DocumentHeaderModelILAS NewDocObj, OracleCommand command, bool FromUnderwritingEntryIllustrationRevision = false,
            bool FromAlteration = false, bool FromPMDUnderWriting = false)
        {
            // On an alteration the illustration's conversion tags and converted document number
            // are left untouched.
            if(!FromAlteration) UpdateConvertedDocNoOnIllustration(Illustration, NewDocObj, command);
            
            StringBuilder query = new StringBuilder("update IL_DOC_HEADER_T set ");
            // A quotation records the illustration as its base document. Every other document type
            // records it in the illustration reference columns, so exactly one pair of columns is
            // set.
            if (NewDocObj.IsQuotation)
                query.Append(" BASE_DOC_NO='").Append(EscapeSqlLiteral(Illustration.RefNo))
                        .Append("', BASE_DOC_NO_KEY='").Append(EscapeSqlLiteral(Illustration.ReferenceKey)).Append("' ");
            else
                query.Append(" ILLUSTRATION_REF_NO='").Append(EscapeSqlLiteral(Illustration.RefNo))
                        .Append("', ILLUSTRATION_REF_NO_KEY='").Append(EscapeSqlLiteral(Illustration.ReferenceKey)).Append("' ");
            // The cost center is looked up from the document's product on the same command and is
            // written in the same statement.
            query.Append(", COST_CENTER_CODE='").Append(EscapeSqlLiteral(GetCostCenterFromProduct(NewDocObj,command)))
                .Append("',LAST_UPDATED_BY='").Append(UserGlobals.GetUserName())
                .Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
            // This optional column is appended after the audit columns and before the WHERE
            // clause, so the leading comma keeps the SET list valid.
            if (FromUnderwritingEntryIllustrationRevision) query.Append(",UNDERWRITING_IL_CREATE='Y' ");
            query.Append(NewDocObj.GetWhereCond);
            DB.ExecuteDML(query.ToString(), command);
            
            // On an alteration the personal info is refreshed first (without fromPosting, so
            // client setup is not touched). The illustration header and projection fields are then
            // rebuilt from the updated document.
            if(FromAlteration) {
                UpdatePersonalInfoInDoc(NewDocObj, command);
                UpdateIllustrationFromDocHeader(NewDocObj, Illustration, command, false);
                UpdateIllustrationProjectionFieldsOnUpdate(NewDocObj, Illustration, command, false);
            }

            if (FromPMDUnderWriting) {
                UpdateIllustrationProjectionFieldsOnUpdate(NewDocObj, Illustration, command, false);
            }
        }

        /// <summary>
        /// Copies the client's latest date of birth and age from the document's personal info into
        /// the illustration's DOB1 and AGE1.
        /// </summary>
        public static void UpdateAgeAndDOB(DocumentHeaderModelILAS docObject, IllustrationHeaderDataModel illustrationObject, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("select DOB, AGE from IL_DOC_CLIENT_PERS_INFO_T ");
            query.Append(docObject.GetWhereCondWihoutRecordType);

            // Only the client code is bound as a parameter; the document filter is inlined text
            // from GetWhereCondWihoutRecordType.
            query.Append(" and CLIENT_CODE=:CLIENT_CODE ");
            // RECORD_TYPE is fixed to 'O' here because the document filter omits record type.
            // Sorting INFO_ID descending puts the newest info row first; for example, with
            // INFO_IDs 1, 2 and 4, row 0 is INFO_ID 4.
            query.Append(" and RECORD_TYPE='O' ORDER BY INFO_ID desc ");

            OracleParameter[] clientParams = { new OracleParameter("CLIENT_CODE", (object)docObject.ClientCode ?? DBNull.Value) };
            DataTable dt = DB.ExecuteQuery(query.ToString(), clientParams, command);
            // If no personal info row exists, or the newest row has a null DOB, the illustration
            // is left unchanged.
            if (dt.Rows.Count > 0) {
                if (dt.Rows[0][0] != DBNull.Value) {
                    query = new StringBuilder("update TK_ILLUSTRATIONHD_POS set  ");
                    // The DOB value is inlined as text and parsed with this to_date mask, so its
                    // text form must match the mask or Oracle rejects the statement.
                    query.Append(" DOB1=to_date('").Append(EscapeSqlLiteral(dt.Rows[0][0])).Append("','dd/mm/yyyy hh:mi:ss AM')");
                    query.Append(", AGE1='").Append(EscapeSqlLiteral(dt.Rows[0][1])).Append("' ");
                    query.Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName())
                        .Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(illustrationObject.GetWhereCond);
                    DB.ExecuteDML(query.ToString(), command);
                }
            }
        }

        /// <summary>
        /// Copies a client's setup records into the document's client tables. Each target row is
        /// keyed by the document's key columns (PKCols and PKVals) plus CLIENT_CODE.
        /// </summary>
        public static void CopyRecordFromClientSetup(int OrgId, string PKCols, string PKVals, string ClientCode, DocumentHeaderModelILAS NewDocObj,
            OracleCommand command) {
            // The client code is escaped once here, and the escaped value is reused in every
            // filter and key value below.
            ClientCode = EscapeSqlLiteral(ClientCode);
            // WhereStrRecord selects all source rows of the client within the organisation; most
            // tables are copied in full with it.
            string WhereStrRecord = " where ORG_ID='" + OrgId.ToString() + "' and CLIENT_CODE='" + ClientCode + "'";

            // An aggregate without GROUP BY always returns one row, so reading Rows[0] is valid.
            // When the client has no personal info, that row holds null, whose text is empty.
            StringBuilder query = new StringBuilder("select max(INFO_ID) from GLAS_CLIENT_PERS_INFO_T ").Append(WhereStrRecord);
            DataTable dtInfo = DB.ExecuteQuery(query.ToString(), command);
            string WhereStrPersonal = WhereStrRecord;
            // When an INFO_ID exists, personal and professional info are limited to the newest
            // one. For example, with INFO_IDs 2 and 3 the filter gains "and INFO_ID=3". Without
            // one, the unfiltered WhereStrRecord is used.
            if (!string.IsNullOrEmpty(dtInfo.Rows[0][0].ToString()))
                WhereStrPersonal = WhereStrRecord + " and INFO_ID=" + dtInfo.Rows[0][0].ToString();

            //// 1) ---------------- copy main from client setup
            string columnsToCopy = "CLIENT_DESC,FIRST_NAME,MIDDLE_NAME,LAST_NAME,CLIENT_SHORT_DESC,GROUP_CODE,CLIENT_TYPE,CLIENT_NATURE,CREDIT_LIMIT_DAYS,CREDIT_LIMIT,VAT_REG_NO,VAT_REG_DATE,NAME_IN_ARABIC,NATURE_OF_BUSINESS,COMMUNICATION_CHANNEL,CONTACT_PERSON_NAME,CONTACT_PERSON_NO,CONTACT_PERSON_DESIGNATION";

            // Every CopyRecord call is given the source table, the target table, the shared column
            // list, the target key columns with their values, and the filter for source rows.
            CopyRecord("GLAS_CLIENT_SETUP_T", "IL_DOC_CLIENT_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrRecord, command);

            ////bank records
            columnsToCopy = "SERIAL_NO,BANK_CODE,BRANCH_CODE,ACCOUNT_NO,ACTIVE";
            CopyRecord("GLAS_CLIENT_BANK_T", "IL_DOC_CLIENT_BANK_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrRecord, command);

            ////education history
            columnsToCopy = "EDUCATION_ID,EDUCATION_TYPE,DEGREE_NAME,INSTITUTION_CODE,PASSING_YEAR,PASSING_GRADE,PASSING_GPA";
            CopyRecord("GLAS_CLIENT_EDU_HISTORY_T", "IL_DOC_CLIENT_EDU_HISTORY_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrRecord, command);

            ////5.2) employment history
            columnsToCopy = "EMPLOYMENT_ID,EMPLOYER_NAME,DESIGNATION,FROM_DATE,TO_DATE,IS_CURRENT";
            CopyRecord("GLAS_CLIENT_EMP_HISTORY_T", "IL_DOC_CLIENT_EMP_HIST_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrRecord, command);

            ////5.3) family history
            columnsToCopy = "PERSON_ID,PERSON_NAME,RELATION_CODE,AGE,CAUSE_OF_DEATH,AGE_AT_DEATH,DIED_TAG";
            CopyRecord("GLAS_CLIENT_FAMILY_HIST_T", "IL_DOC_CLIENT_FAM_HIST_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrRecord, command);

            ////5.4) family med history
            columnsToCopy = "PERSON_ID,MED_SERIAL_NO,DISEASE_CODE,NOTES";
            CopyRecord("GLAS_CLIENT_FAM_MED_HIST_T", "IL_DOC_CLNT_FAM_MED_HIST_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrRecord, command);

            ////5.5) immunication history
            columnsToCopy = "IMMUNIZATION_ID,IMMUNIZATION_TYPE,IMMUNIZATION_DATE,IMMUNIZATION_DOSE";
            CopyRecord("GLAS_CLIENT_IMMUNE_HIST_T", "IL_DOC_CLIENT_IMMN_HIST_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrRecord, command);

            ///// 5.6) personal info
            columnsToCopy = "INFO_ID,FIRST_NAME,MIDDLE_NAME,LAST_NAME,TITLE,GENDER,FATHER_NAME,MAIDEN_NAME,PLACE_OF_BIRTH,MARITAL_STATUS,NO_OF_DEPENDENTS,NATIONALITY_CODE,RELIGION_CODE,HEIGHT,WEIGHT,BMI,HEIGHT_SCALE,WEIGHT_SCALE,CNIC_NO,FATHER_CNIC_NO,SPOUSE_CNIC_NO,CNIC_ISSUE_DATE,FATHER_CNIC_ISSUE_DATE,SPOUSE_CNIC_ISSUE_DATE,CNIC_EXPIRY_DATE,FATHER_CNIC_EXPIRY_DATE,SPOUSE_CNIC_EXPIRY_DATE,DOB,NRP_TAG,PASSPORT_NO,AGE,WASTE,WASTE_SCALE,MOTHER_NAME,SPOUSE_NAME";
            // Personal and professional info use WhereStrPersonal, so only the newest info version
            // reaches the document. Every other table is copied with all of its rows.
            CopyRecord("GLAS_CLIENT_PERS_INFO_T", "IL_DOC_CLIENT_PERS_INFO_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrPersonal, command);

            ////5.7) profesion info
            columnsToCopy = "INFO_ID,OCCUPATION,BAND_CODE,ANNUAL_SALARY,WORKING_TAG,CLIENT_CATEGORY,SOURCE_OF_INCOME";
            CopyRecord("GLAS_CLIENT_PROF_INFO_T", "IL_DOC_CLIENT_PROF_INFO_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrPersonal, command);

            ////social acounts
            columnsToCopy = "ACCOUNT_ID,ACCOUNT_TYPE,ACCOUNT_DESC,ACCOUNT_URL";
            CopyRecord("GLAS_CLIENT_SOCIAL_ACCOUNTS_T", "IL_DOC_CLIENT_SOCIAL_ACC_T", columnsToCopy,
                PKCols + ", CLIENT_CODE ", PKVals + ", '" + ClientCode + "' ", WhereStrRecord, command);

            // After the copies, the document's client row is tagged with ENTRY_TYPE 'CL'.
            query = new StringBuilder("update IL_DOC_CLIENT_T set ENTRY_TYPE='CL' ")
                .Append(NewDocObj.GetWhereCond);
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// Re-copies client personal info into every document header row selected below. Each
        /// document is handled separately, so one failure does not stop the rest.
        /// </summary>
        public static void RepairPersonalInfoOnDocFromClient()
        {
            string query = "select * from IL_DOC_HEADER_T where ORG_ID=5 ";
            DataTable dtSearchResult = DB.ExecuteQuery(query);
            
            foreach (DataRow row in dtSearchResult.Rows)
            {
                // Only the key fields are filled from the row, which is enough to build the target
                // key values.
                var NewDocObj = FillPKOnlyFromRow(row, new DocumentHeaderModelILAS(), null);
                try
                {
                    // A new handler and transaction body is created per document, and
                    // ExecuteTransaction runs the body for that document only.
                    FenleRex.DordaTia.Utils.TransactionHandler transactionHandler = new FenleRex.DordaTia.Utils.TransactionHandler();
                    TransactionHandler.TransactionBody body = delegate (OracleCommand command)
                    {
                        // The client code is taken from the header row inside the body, so the key
                        // values built next include it.
                        NewDocObj.ClientCode = row["CLIENT_CODE"].ToString();

                        //// 1) ---------------- copy main from client setup
                        string PKCols = GetPKColsForInsert();
                        string PKVals = GetPKValsForInsert(NewDocObj);

                        string WhereStrRecord = " where ORG_ID='" + NewDocObj.OrgId.ToString() + "' and CLIENT_CODE='" + EscapeSqlLiteral(NewDocObj.ClientCode) + "'";
                        // Unlike CopyRecordFromClientSetup, no newest-INFO_ID filter is applied
                        // here. WhereStrPersonal equals WhereStrRecord, so every personal info row
                        // of the client is copied.
                        string columnsToCopy = "", WhereStrPersonal = WhereStrRecord;

                        ///// 5.6) personal info
                        columnsToCopy = "INFO_ID,FIRST_NAME,MIDDLE_NAME,LAST_NAME,TITLE,GENDER,FATHER_NAME,MAIDEN_NAME,PLACE_OF_BIRTH,MARITAL_STATUS,NO_OF_DEPENDENTS,NATIONALITY_CODE,RELIGION_CODE,HEIGHT,WEIGHT,BMI,HEIGHT_SCALE,WEIGHT_SCALE,CNIC_NO,FATHER_CNIC_NO,SPOUSE_CNIC_NO,CNIC_ISSUE_DATE,FATHER_CNIC_ISSUE_DATE,SPOUSE_CNIC_ISSUE_DATE,CNIC_EXPIRY_DATE,FATHER_CNIC_EXPIRY_DATE,SPOUSE_CNIC_EXPIRY_DATE,DOB,NRP_TAG,PASSPORT_NO,AGE,WASTE,WASTE_SCALE,MOTHER_NAME,SPOUSE_NAME";
                        CopyRecord("GLAS_CLIENT_PERS_INFO_T", "IL_DOC_CLIENT_PERS_INFO_T", columnsToCopy,
                            PKCols + ", CLIENT_CODE ", PKVals + ", '" + EscapeSqlLiteral(NewDocObj.ClientCode) + "' ", WhereStrPersonal, command);

                    };
                    transactionHandler.ExecuteTransaction(body);
                
                }
                catch (Exception) {
                    LogHelper.WriteToLog("Error at doc no. " + NewDocObj.ReferenceKey, false);
                }
            }
        }

        public void CopyAddressToProposalAddress(string clientPkCols, string clientPkVals) {
        }

        /// <summary>
        /// Builds a new list each call: the key columns from GetPKCols, creation audit columns,
        /// posting and conversion tags, and SUBMIT_TAG. Alterations also exclude CHARGES_AMOUNT.
        /// </summary>
        public static List<string> GetIgnoredColumns(PostingDataModel model) {
            List<string> ignoredCols = new List<string>();
            List<string> pkCols = GetPKCols();
            foreach (string col in pkCols) {
                ignoredCols.Add(col);
            }
            ignoredCols.Add("CREATED_BY");
            ignoredCols.Add("CREATION_DATE");

            ignoredCols.Add("POSTING_TAG");
            ignoredCols.Add("POST_USER");
            ignoredCols.Add("POST_DATE");

            ignoredCols.Add("CONVERT_TAG");
            ignoredCols.Add("CONVERTED_POLICY_NO");

            ignoredCols.Add("SUBMIT_TAG");
            if (model.IsAlteration)
            {
                ignoredCols.Add("CHARGES_AMOUNT");
            }
            return ignoredCols;
        }

        /// <summary>
        /// Returns only the key columns and the creation audit columns, with none of the posting or
        /// status tags that the other lists add.
        /// </summary>
        public static List<string> GetIgnoredColumnsForInstallment(){
            List<string> ignoredCols = new List<string>();
            List<string> pkCols = GetPKCols();
            foreach (string col in pkCols) {
                ignoredCols.Add(col);
            }
            ignoredCols.Add("CREATED_BY");
            ignoredCols.Add("CREATION_DATE");
            return ignoredCols;
        }

        /// <summary>
        /// Builds the header column list in stages, and later steps can undo earlier ones.
        /// </summary>
        public static List<string> GetIgnoredColumnsDocHeader(PostingDataModel model) {
            List<string> ignoredCols = new List<string>();
            List<string> pkCols = GetPKCols();
            foreach (string col in pkCols) {
                ignoredCols.Add(col);
            }
            ignoredCols.Add("CREATED_BY");
            ignoredCols.Add("CREATION_DATE");

            ignoredCols.Add("POSTING_TAG");
            ignoredCols.Add("POST_USER");
            ignoredCols.Add("POST_DATE");

            ignoredCols.Add("CONVERT_TAG");
            ignoredCols.Add("CONVERTED_POLICY_NO");
            ignoredCols.Add("IL_REVISE_TAG");

            // Conversion, quotation revision and alteration all exclude the submit, lock, approval
            // and return status columns.
            if (model.ConvertToPolicy || model.ReviseQuotation || model.IsAlteration) {
                ignoredCols.Add("SUBMIT_TAG");
                ignoredCols.Add("SUBMIT_DATE");
                ignoredCols.Add("LOCK_TAG");
                ignoredCols.Add("PROPOSAL_APPROVED_BY");                
                ignoredCols.Add("RETURN_TAG");
            }
            // Runs after the block above, so for a conversion SUBMIT_DATE is added and then
            // removed. With ConvertToPolicy alone, SUBMIT_TAG, LOCK_TAG, PROPOSAL_APPROVED_BY and
            // RETURN_TAG are excluded but SUBMIT_DATE is not.
            if (model.ConvertToPolicy)             
                ignoredCols.Remove("SUBMIT_DATE");

            // Alterations additionally exclude the premium, contribution, discount and alteration
            // fields listed here.
            if (model.IsAlteration)
            {
                ignoredCols.Add("CHARGES_AMOUNT");
                ignoredCols.Add("ALTERATION_DATE");
                ignoredCols.Add("ALTERATION_TYPE");
                ignoredCols.Add("ADVANCE_AMOUNT"); ignoredCols.Add("GDH_SUM_INSURED"); 
                ignoredCols.Add("GDH_GROSS_PREMIUM"); ignoredCols.Add("GDH_NET_PREMIUM"); 
                ignoredCols.Add("GDH_POLICYCHARGES"); ignoredCols.Add("GROSS_CONTRIBUTION"); 
                ignoredCols.Add("NET_CONTRIBUTION");  ignoredCols.Add("SPECIALDISCOUNT"); 
                ignoredCols.Add("SPECIALDISCOUNTAMOUNT"); ignoredCols.Add("ADVANCE_AMOUNT");
                ignoredCols.Add("KNOCKOFF_AMOUNT");
                ignoredCols.Add("RETAKAFUL_CONTRIBUTION"); 
                ignoredCols.Add("UNDERWRITING_IL_CREATE");
            }

            if(model.CreateZeroRecord)
                ignoredCols.Add("REVISED_TAG");
            return ignoredCols;
        }

        /// <summary>
        /// Checks that run only before conversion to a policy: an expected commencement date and
        /// approved status are required before the shared proposal checks run.
        /// </summary>
        public static void ValidateProposalForPolicy(PostingDataModel model, DocumentHeaderModelILAS DocObj, OracleCommand command)
        {
            if (string.IsNullOrEmpty(model.ExpectedCommDate)) throw new CustomException("Expected Commencement Date Not Found");
            if(!DocObj.IsApproved) throw new CustomException("Document Status is not Approved");
            // Clearing FromApproveProposal makes ValidateProposal skip the authority limit check
            // on this path.
            DocObj.FromApproveProposal = false;
            ValidateProposal(DocObj, command);
        }

        /// <summary>
        /// Runs the proposal rules in a fixed order and throws on the first one that fails. The
        /// converted check and the decision setup check run before the contribution check, so their
        /// messages take precedence.
        /// </summary>
        public static void ValidateProposal(DocumentHeaderModelILAS DocObj, OracleCommand command)
        {
            CheckForConverted(DocObj, command);
            ProductSetupDataModel productObj = ProductSetupService.GetProductInfo(DocObj, null);
            string RiskProfileMandatoryTag = CacheManager.GetReserveWord("UNDWT_RISK_PROF_MANDATORY");
            string NotesMandatoryTag = CacheManager.GetReserveWord("UNDWT_NOTES_MANDATORY");
            string CBCMandatoryTag = CacheManager.GetReserveWord("UNDWT_CBC_MANDATORY");
            DocHeaderUtilityILAS docutiltiyilas = new DocHeaderUtilityILAS();
            // This call can throw on its own when the decision does not allow pending
            // requirements. Its result later decides whether the authority limit is checked.
            string AllowDecisionConvert = docutiltiyilas.CheckForRequirementTagfromDecisionSetup(DocObj, command);

            // Both the total and the basic modal contribution must be non-zero.
            if (DocObj.TotalContributionModal == 0d || DocObj.BasicContributionModal == 0d) throw new CustomException("Contribution is Zero");
            // Funds are required only for products that are not term based.
            if(DocObj.Funds.Count == 0 && !productObj.IsProductTermBased ) throw new CustomException("Funds not found");
            // The underwriting checks apply only when the product's auto-underwriting tag is "N"
            // or empty; any other value skips all four.
            if (productObj.AUTO_UNDERWRITING_TAG == "N" || string.IsNullOrEmpty(productObj.AUTO_UNDERWRITING_TAG))
            {
                if (string.IsNullOrEmpty(DocObj.RiskProfile) && RiskProfileMandatoryTag == "Y") throw new CustomException("Overall Risk Profile Not Selected");
                if (NotesMandatoryTag == "Y") CheckForUnderwritingNotes(DocObj, command);
                if (CBCMandatoryTag == "Y") CheckForCBCTag(DocObj, command);
                // The authority limit is checked only on the approval path, and only when the
                // decision setup returned "N".
                if (DocObj.FromApproveProposal && AllowDecisionConvert == "N") CheckForAuthorityLimit(DocObj, command);
            }
        }



        /// <summary>
        /// Reads ALLOW_DECI_UW_PENDING for the document's decision code. It returns "N" when no
        /// setup row exists and an empty string when the column is null.
        /// </summary>
        public string CheckForRequirementTagfromDecisionSetup(DocumentHeaderModelILAS docheader, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("SELECT ALLOW_DECI_UW_PENDING FROM IL_DECISION_SETUP_T where ORG_ID = :ORG_ID");
            query.Append(" AND DECISION_CODE = :DECISION_CODE");
            OracleParameter[] decisionParams = {
                new OracleParameter("ORG_ID", (object)docheader.OrgId ?? DBNull.Value),
                new OracleParameter("DECISION_CODE", (object)docheader.DecisionCode ?? DBNull.Value)
            };
            DataTable dtCBC = DB.ExecuteQuery(query.ToString(), decisionParams, command);
           string AllowDecisionConvert = "N";
            if (dtCBC.Rows.Count > 0)
                AllowDecisionConvert = dtCBC.Rows[0][0].ToString();

            // An empty value skips the requirement check. A value of "N" blocks documents still in
            // requirement status.
            if (!string.IsNullOrEmpty(AllowDecisionConvert))
            {
                if (AllowDecisionConvert == "N" && docheader.DocStatus == ProjectGlobalValues.DOC_STATUS_REQUIREMENT)
                {
                    throw new CustomException("Please Complete U/W Requirement");
                }
            }

            return AllowDecisionConvert;
        }


        /// <summary>
        /// When the document's sub-product is marked CBC_TAG "Y", at least one CBC row must exist
        /// for the document.
        /// </summary>
        public static void CheckForCBCTag(DocumentHeaderModelILAS docheader , OracleCommand command){
      StringBuilder query = new StringBuilder("SELECT CBC_TAG FROM GLAS_SUB_PRODUCT_SETUP_T where ORG_ID = :ORG_ID");
            query.Append(" AND MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE");
            query.Append(" AND SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE");
            OracleParameter[] productParams = {
                new OracleParameter("ORG_ID", (object)docheader.OrgId ?? DBNull.Value),
                new OracleParameter("MAIN_PRODUCT_CODE", (object)docheader.MainProductCode ?? DBNull.Value),
                new OracleParameter("SUB_PRODUCT_CODE", (object)docheader.SubProductCode ?? DBNull.Value)
            };
            DataTable dtCBC = DB.ExecuteQuery(query.ToString(), productParams, command);
            string cbctag = dtCBC.Rows[0][0].ToString();
            if (cbctag == "Y")

            {
                // Any row that matches the document's full key satisfies the check; the row's
                // content is not inspected.
                StringBuilder queryNotes = new StringBuilder("SELECT * FROM TK_ILL_DOC_CBC_T ").Append(docheader.GetWhereCond);
                DataTable dtqueryNotes = DB.ExecuteQuery(queryNotes.ToString(), command);
                if (dtqueryNotes.Rows.Count == 0) {
                    throw new CustomException("Please Enter CBC Information");
                }
            }

        }
        /// <summary>
        /// Requires at least one underwriting comment row for the document; an empty result throws.
        /// </summary>
        public static void CheckForUnderwritingNotes(DocumentHeaderModelILAS docheader , OracleCommand command) {
            StringBuilder query = new StringBuilder("SELECT * FROM IL_DOC_UW_COMMENTS_T ").Append(docheader.GetWhereCond);

            DataTable dt = DB.ExecuteQuery(query.ToString(), command);
                if (dt.Rows.Count == 0) {
                    throw new CustomException("Please Enter Underwriter Notes");
                }
            }

        /// <summary>
        /// Checks that the current user's active limit-type authority ('L') covers the document's
        /// total TSAR. Testing mode skips the whole check.
        /// </summary>
        public static void CheckForAuthorityLimit(DocumentHeaderModelILAS DocObj , OracleCommand command)
        {
            if (PelnoLor.GetTestingMode()) return;
            double TSAR = GetTotalTSAR(DocObj, null);
            string userName = UserGlobals.GetUserName();
            OracleParameter[] parameters = {
                            new OracleParameter("ORG_ID", DocObj.OrgId),
                            new OracleParameter("APPLICATION_ID", DocObj.ApplicationId),
                            new OracleParameter("USERNAME", (object)userName ?? DBNull.Value),
                        };
            // The first query checks only that an active authority row exists for the user. The
            // user name is compared case-insensitively, and a missing row produces its own
            // message.
            StringBuilder queryauth = new StringBuilder("select 'y' from IL_UNDWT_AUTH_MATRIXDTL_T a INNER JOIN IL_UNDWT_AUTH_MATRIXHD_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.USERNAME = b.USERNAME ");
            queryauth.Append(" WHERE a.ORG_ID =:ORG_ID AND a.APPLICATION_ID =:APPLICATION_ID AND a.ACTIVE = 'Y' AND b.ACTIVE = 'Y' and b.AUTHORITY_TYPE='L' ");
            queryauth.Append(" and lower(a.USERNAME) = lower(:USERNAME) ");
            DataTable dtauth = DB.ExecuteQuery(queryauth.ToString(), parameters, command);
            if (dtauth.Rows.Count == 0) {
                throw new CustomException("No Authority limit defined for User " + UserGlobals.GetUserName());
            }
            // Fresh parameter objects are built for the second query instead of reusing the first
            // array.
            parameters = new OracleParameter[]{
                        new OracleParameter("ORG_ID", DocObj.OrgId),
                        new OracleParameter("APPLICATION_ID", DocObj.ApplicationId),
                        new OracleParameter("USERNAME", (object)userName ?? DBNull.Value)
                    };
            queryauth = new StringBuilder("select 'y' from IL_UNDWT_AUTH_MATRIXDTL_T a INNER JOIN IL_UNDWT_AUTH_MATRIXHD_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.USERNAME = b.USERNAME ");
            queryauth.Append(" WHERE a.ORG_ID =:ORG_ID AND a.APPLICATION_ID =:APPLICATION_ID AND a.ACTIVE = 'Y' AND b.ACTIVE = 'Y' and b.AUTHORITY_TYPE='L' ");
            // The TSAR value is inlined as text. A row passes when its limit is at least the
            // case's TSAR; for example, a TSAR of 500000 passes a limit of 1000000, while 1500000
            // throws.
            queryauth.Append(" and lower(a.USERNAME) = lower(:USERNAME) and ").Append(TSAR).Append(" <= a.TSAR ");
            dtauth = DB.ExecuteQuery(queryauth.ToString(), parameters, command);
            if (dtauth.Rows.Count == 0) {
                throw new CustomException("This case TSAR: " + TSAR.ToString() + " is above your authority limit");
            }
        }

        /// <summary>
        /// Score-based version of the authority check, using type 'S'. It is skipped in testing
        /// mode and whenever the SUITE_ANALYSIS reserve word is not "Y".
        /// </summary>
        public static void CheckForAuthorityLimitScore(DocumentHeaderModelILAS DocObj, OracleCommand command) {
            if (PelnoLor.GetTestingMode()) return;
            if (CacheManager.GetReserveWord("SUITE_ANALYSIS") != "Y") return;

            double Score = DocObj.TotalScore;
            string userName = UserGlobals.GetUserName();

            // The user's role code for the ILAS application is looked up so that an authority row
            // may name either the user or the role.
            string RoleCode = new TravelPolicyService().GetRoleCodeOfTheUser(ProjectGlobalValues.ILASAppId.ToString() ?? "");

            OracleParameter[] parameters = {
                            new OracleParameter("ORG_ID", DocObj.OrgId),
                            new OracleParameter("APPLICATION_ID", DocObj.ApplicationId),
                            new OracleParameter("USERNAME", (object)userName ?? DBNull.Value),
                            new OracleParameter("ROLE_CODE", (object)RoleCode ?? DBNull.Value),
                        };

            StringBuilder queryauth = new StringBuilder("select 'y' from IL_UNDWT_AUTH_MATRIXDTL_T a INNER JOIN IL_UNDWT_AUTH_MATRIXHD_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.USERNAME = b.USERNAME ");
            queryauth.Append(" WHERE a.ORG_ID =:ORG_ID AND a.APPLICATION_ID =:APPLICATION_ID AND a.ACTIVE = 'Y' AND b.ACTIVE = 'Y' and b.AUTHORITY_TYPE='S' ");
            // A row matches if its USERNAME equals either the user name or the role code, compared
            // case-insensitively.
            queryauth.Append(" and ((lower(a.USERNAME) = lower(:USERNAME)) or (lower(a.USERNAME) = lower(:ROLE_CODE))) ");
            DataTable dtauth = DB.ExecuteQuery(queryauth.ToString(), parameters, command);
            if (dtauth.Rows.Count == 0) {
                throw new CustomException("No Authority limit (Score) defined for User " + UserGlobals.GetUserName());
            }
            parameters = new OracleParameter[]{
                        new OracleParameter("ORG_ID", DocObj.OrgId),
                        new OracleParameter("APPLICATION_ID", DocObj.ApplicationId),
                        new OracleParameter("USERNAME", (object)userName ?? DBNull.Value),
                        new OracleParameter("ROLE_CODE", (object)RoleCode ?? DBNull.Value)
                    };
            queryauth = new StringBuilder("select 'y' from IL_UNDWT_AUTH_MATRIXDTL_T a INNER JOIN IL_UNDWT_AUTH_MATRIXHD_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.USERNAME = b.USERNAME ");
            queryauth.Append(" WHERE a.ORG_ID =:ORG_ID AND a.APPLICATION_ID =:APPLICATION_ID AND a.ACTIVE = 'Y' AND b.ACTIVE = 'Y' and b.AUTHORITY_TYPE='S' ");
            queryauth.Append(" and ((lower(a.USERNAME) = lower(:USERNAME)) or (lower(a.USERNAME) = lower(:ROLE_CODE))) and ");
            // BETWEEN includes both ends. A score of 45 passes a row with a range of 0 to 50, and
            // a score outside every matching row's range throws the error below.
            queryauth.Append(Score).Append(" between a.SCORE_FROM and a.SCORE_TO ");
            dtauth = DB.ExecuteQuery(queryauth.ToString(), parameters, command);
            if (dtauth.Rows.Count == 0) {
                throw new CustomException("This case SCORE: " + Score.ToString() + " is above your authority limit");
            }
        }
    }
}
