/*
 * Deletes an ILAS document's proposal data, copies table rows through a shared column-list helper,
 * and validates proposals and alterations against product and rider limits, client names and CNIC
 * dates. Every database step runs on the OracleCommand the caller passes in, so all deletes and
 * updates share that command; the command-less DeleteDocument overload supplies one through
 * TransactionHandler. Deletion runs CheckForPosted, reloads the document as record type "O",
 * clears each proposal table and the checklist answers, and for endorsement "0" resets the
 * proposal header. ValidateFinancialAlteration runs the product-limit checks before its own
 * direction checks, and IsFinancialChangeFound decides from the first matching alteration type
 * whether anything actually changed.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;
using OracleInternal.Common;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLAS;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Removes every row tied to the document across the proposal tables and checklist answers,
        /// then reopens the base proposal for underwriting. All work uses the caller's command, so
        /// the deletes and the header update commit or fail together with whatever else that
        /// command's transaction holds.
        /// </summary>
        public static void DeleteDocument(DocumentHeaderModelILAS DocObj, OracleCommand command)
        {
            // Runs on the caller's object, before it is replaced by the reload below.
            CheckForPosted(DocObj, command);
            // Reassigns only the local parameter: from here on every where-condition comes from
            // the stored record of type "O", and the caller's reference still points to its own
            // object.
            DocObj = GetDocObj(DocObj.ReferenceKey, "O", DocObj.DocType, command);

            OracleParameter[] origParams =  DocObj.GetWhereParams;
            OracleParameter[] origOriginalParams =  DocObj.GetOriginalWhereParams;
            OracleParameter[] paramsWihoutRecordType = DocObj.GetWhereParamsWihoutRecordType;
            // Two extra parameter sets reuse the document's key without its record type and pin
            // RECORD_TYPE to "A" and to "D", so approve and draft rows are removed along with the
            // current and original rows.
            var paramListApproveOptimization = DocObj.GetWhereParamsWihoutRecordType.ToList();
            paramListApproveOptimization.Add(new OracleParameter("RECORD_TYPE", "A"));
            var paramListDraftOptimization = DocObj.GetWhereParamsWihoutRecordType.ToList();
            paramListDraftOptimization.Add(new OracleParameter("RECORD_TYPE", "D"));

            // A SortedDictionary enumerates its keys in ascending order, so the tables are cleared
            // in the order of their integer keys.
            SortedDictionary<int, string> tables = GetProposalTables();

            foreach(int key in tables.Keys)
            {
                string table = tables[key];
                // Each table gets four deletes, one per parameter set; a set that matches no rows
                // simply deletes nothing.
                Delete(table, paramListApproveOptimization.ToArray(), command);
                Delete(table, paramListDraftOptimization.ToArray(), command);
                Delete(table, origParams, command);
                Delete(table, origOriginalParams, command);
            }
            //Delete Health Questionnaire Details
            var questionParams = new List<OracleParameter>();
            // Checklist answers are keyed only by ORG_ID and a checklist key derived from the
            // document, one delete each for the member questionnaire, the payer questionnaire and
            // the underwriting checklist.
            questionParams.Add(new OracleParameter("ORG_ID", DocObj.OrgId));
            questionParams.Add(new OracleParameter("CHECKLIST_KEY", GetChecklistKeyForMedicalQuestionnaireMember(DocObj)));
            DB.DeleteRecord("CHECKLIST_ANSWERS_T", questionParams.ToArray(), command);

            questionParams = new List<OracleParameter>();
            questionParams.Add(new OracleParameter("ORG_ID", DocObj.OrgId));
            questionParams.Add(new OracleParameter("CHECKLIST_KEY", GetChecklistKeyForMedicalQuestionnairePayer(DocObj)));
            DB.DeleteRecord("CHECKLIST_ANSWERS_T", questionParams.ToArray(), command);

            //Delete Check List 

            questionParams = new List<OracleParameter>();
            questionParams.Add(new OracleParameter("ORG_ID", DocObj.OrgId));
            questionParams.Add(new OracleParameter("CHECKLIST_KEY", GetChecklistKeyForUnderwriting(DocObj)));
            DB.DeleteRecord("CHECKLIST_ANSWERS_T", questionParams.ToArray(), command);

            // The endorsement number is compared as a string, so only the exact value "0" takes
            // this branch.
            if (DocObj.EndorsementNo == "0")
            {
                // The proposal is loaded separately because the update must target its header row
                // rather than the deleted record's.
                DocumentHeaderModelILAS DocObjProposal = DocObj.GetProposal(command);
                // Sets UNDWT_STATUS back to the pending status, clears the conversion, submission
                // and approval columns, and stamps the current user and database sysdate; the
                // where-clause leaves out issue count and endorsement, so every header row
                // matching the remaining key columns is updated.
                var updateStr = new StringBuilder("update IL_DOC_HEADER_T set UNDWT_STATUS='")
                    .Append(ProjectGlobalValues.DOC_STATUS_PENDING)
                    .Append("', CONVERT_TAG=null, CONVERT_PROPOSAL=null,")
                   
                    .Append("CONVERTED_POLICY_NO=null,")
                    .Append("SUBMIT_DATE=null,")
                    .Append("SUBMIT_BY=null,")
                    .Append("PROPOSAL_APPROVED_BY=null,")
                    .Append("LAST_UPDATED_BY='")
                    .Append(UserGlobals.GetUserName())
                    .Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ")
                    .Append(DocObjProposal.GetWhereCondWihoutIssueCountAndEndorsement);
                // Runs on the same command, so a failure here goes through the same transaction as
                // the deletes above.
                DB.ExecuteDML(updateStr.ToString(), command);            
            }
        }

        /// <summary>
        /// Convenience overload: wraps the command-based DeleteDocument in a delegate that
        /// TransactionHandler calls with the command it supplies, so callers without an open
        /// command still get all steps in one transaction.
        /// </summary>
        public static void DeleteDocument(DocumentHeaderModelILAS DocObj)
        {
            TransactionHandler transaction = new TransactionHandler();

            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                DeleteDocument(DocObj, command);
            };

            transaction.ExecuteTransaction(body);
        }

        /// <summary>
        /// Copies rows matching SourceWhereParams back into the same table. The column list comes
        /// from GetMainCols minus IgnoredCols, and PKCols/PKVals are handed to CopyRecord alongside
        /// it for the key columns of the new rows.
        /// </summary>
        public static void CopyRecordGeneral(string TableName, string PKCols, string PKVals, OracleParameter[] SourceWhereParams, List<string> IgnoredCols, OracleCommand command)
        {
            string srcWhereCond = DB.GetWhereCond(SourceWhereParams);
            string mainCols = GetMainCols(TableName, IgnoredCols, command);

            CopyRecord(TableName, TableName, mainCols, PKCols, PKVals, srcWhereCond, command);      
        }

        /// <summary>
        /// Same as CopyRecordGeneral but writes into ToTableName; the column list is read from
        /// FromTableName only and passed for both tables, so the target must have columns of those
        /// names.
        /// </summary>
        public static void CopyRecordGeneralTwoTables(string FromTableName, string ToTableName, string PKCols, string PKVals, OracleParameter[] SourceWhereParams,List<string> IgnoredCols, OracleCommand command)
        {
            string srcWhereCond = DB.GetWhereCond(SourceWhereParams);
            string mainCols = GetMainCols(FromTableName, IgnoredCols, command);

            CopyRecord(FromTableName, ToTableName, mainCols, PKCols, PKVals, srcWhereCond, command);
        }

       
        /// <summary>
        /// Guards against an alteration without a date: only the first returned row is checked, and
        /// when the document's header row is not found no exception is raised.
        /// </summary>
        public static void CheckForAlterationDate(DocumentHeaderModelILAS docHeader, OracleCommand command)
        {
            var query = new StringBuilder("select ALTERATION_DATE from IL_DOC_HEADER_T ")
                .Append(docHeader.GetWhereCond);

            var paramsDT = DB.ExecuteQuery(query.ToString(), command);
            if (paramsDT.Rows.Count > 0)
            {
                // DBNull.Value.ToString() returns an empty string, so a NULL column reaches the
                // exception below.
                string strDate = paramsDT.Rows[0][0].ToString();         
                if (string.IsNullOrEmpty(strDate))
                {
                    throw new CustomException("Alteration Date must not be empty");
                }
            }
        }

        /// <summary>
        /// Validates a document's terms, age, riders and contribution against the product setup,
        /// throwing a CustomException at the first failure. Checks run in a fixed order: zero
        /// values, cover multiple, payment versus policy term, alteration permission, rider limits,
        /// main-plan limits, maturity age, minimum contribution. When CoverMultiple is zero it also
        /// writes to IL_DOC_HEADER_T, so the call is not read-only.
        /// </summary>
        public static void ValidateFinancialValuesFromProduct(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            // Only the two label texts are used, to build the error messages.
            CommonLabelsDataModel labelsModel = new CommonLabelsDataModel();
            string payTerm = labelsModel.PaymentTerm;
            string polTerm = labelsModel.PolicyTerm;
            if (doc.PolicyTerm == 0)
                throw new CustomException(polTerm + " Cannot be Zero ");
            if (doc.PaymentTerm == 0)
                throw new CustomException(payTerm + " Cannot be Zero ");
            if(doc.Age1 == 0)
                throw new CustomException("Age Cannot be Zero ");
            // A zero cover multiple is filled with the policy term, both in the table and on the
            // object; e.g. PolicyTerm 20 stores COVER_MULTIPLE=20.
            if (doc.CoverMultiple == 0)
            {
                var coverMultipleQuery = new StringBuilder("update IL_DOC_HEADER_T set COVER_MULTIPLE=" + doc.PolicyTerm.ToString()).Append(DB.GetWhereFromParam(doc.GetWhereParams));
                DB.ExecuteDML(coverMultipleQuery.ToString(), doc.GetWhereParams,command);
                doc.CoverMultiple = doc.PolicyTerm;
            }
            // E.g. PaymentTerm 25 with PolicyTerm 20 fails; equal terms pass.
            if (doc.PaymentTerm > doc.PolicyTerm)
                throw new CustomException(payTerm + " (" + doc.PaymentTerm.ToString() + ") should be less than or equals to " + polTerm + " (" + doc.PolicyTerm.ToString() + ") ");

            DocAllocationService allocationService = new DocAllocationService();
            // The member age from the allocation service is preferred; a result of 0 falls back to
            // Age1, which was already checked to be non-zero.
            int age = allocationService.GetCurrentMemberAge(doc, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);
            if(age == 0)
                age = doc.Age1;
            var prodInfo = ProductSetupService.GetProductInfo(doc, command);
            // Maximum term is maturity age minus age, e.g. maturity 65 and age 40 gives 25. A
            // base-plan MATURITY_AGE below replaces it, for the maturity check and its message.
            int maxTerm = prodInfo.MAX_MATURITY_AGE - age;
            // A product whose PAY_TERM flag is "Y" rejects any payment-term increase or decrease
            // alteration.
            if ((doc.IsAlterationTypePaymentTermIncrease || doc.IsAlterationTypePaymentTermDecrease) && prodInfo.PAY_TERM == "Y")
                throw new CustomException(payTerm + " Change Not Allowed on Product");
            List<IllustrationRiderDataModel> riders = doc.Riders;
            ProductDTO dto = new ProductDTO();
            dto.OrgId = doc.OrgId;
            dto.AppId = doc.AppId;
            dto.SubProductCode = doc.SubProductCode;
            // Main-plan limits start at 0; a maximum of 0 disables its check, and a minimum of 0
            // always passes because the terms are non-zero and age is not negative.
            int mapParamsMinTerm = 0, mapParamsMaxTerm = 0, mapParamsMinAge = 0, mapParamsMaxAge = 0;
            DataTable toReturnRiders = new CommonParamsILASService().GetProductRiders(dto, command).Tables["RidersData"];
            if (toReturnRiders.Rows.Count > 0)
            {
                foreach (DataRow item in toReturnRiders.Rows)
                {
                    // Rows with MAPPING_TYPE "B" carry the main-plan limits; if several such rows
                    // exist, each non-null column from a later row overwrites the earlier value.
                    if (item["MAPPING_TYPE"].ToString() == "B")
                    {
                        if (item["MIN_TERM"] != DBNull.Value)
                            mapParamsMinTerm = Convert.ToInt32(item["MIN_TERM"].ToString());
                        if (item["MAX_TERM"] != DBNull.Value)
                            mapParamsMaxTerm = Convert.ToInt32(item["MAX_TERM"].ToString());
                        if (item["MIN_AGE"] != DBNull.Value)
                            mapParamsMinAge = Convert.ToInt32(item["MIN_AGE"].ToString());
                        if (item["MAX_AGE"] != DBNull.Value)
                            mapParamsMaxAge = Convert.ToInt32(item["MAX_AGE"].ToString());
                        // A non-zero MATURITY_AGE on the base row replaces the product maximum;
                        // e.g. MATURITY_AGE 60 and age 40 gives maxTerm 20.
                        if (item["MATURITY_AGE"] != DBNull.Value && Convert.ToInt32(item["MATURITY_AGE"]) != 0)
                            maxTerm = Convert.ToInt32(item["MATURITY_AGE"]) - age;
                       
                            }
                            else
                            {
                        // Rider limits are reset to 0 for each row, so one rider's limits never
                        // carry over to the next row.
                        int mapParamsRMinTerm = 0, mapParamsRMaxTerm = 0, mapParamsRMinAge = 0, mapParamsRMaxAge = 0,
                            mapParamsRMinPayTerm = 0, mapParamsRMaxPayTerm = 0;
                        if (item["MIN_PAYMENT_TERM"] != DBNull.Value)
                            mapParamsRMinPayTerm = Convert.ToInt32(item["MIN_PAYMENT_TERM"].ToString());
                        if (item["MAX_PAYMENT_TERM"] != DBNull.Value)
                            mapParamsRMaxPayTerm = Convert.ToInt32(item["MAX_PAYMENT_TERM"].ToString());
                        if (item["MIN_TERM"] != DBNull.Value)
                            mapParamsRMinTerm = Convert.ToInt32(item["MIN_TERM"].ToString());
                        if (item["MAX_TERM"] != DBNull.Value)
                            mapParamsRMaxTerm = Convert.ToInt32(item["MAX_TERM"].ToString());
                        if (item["MIN_AGE"] != DBNull.Value)
                            mapParamsRMinAge = Convert.ToInt32(item["MIN_AGE"].ToString());
                        if (item["MAX_AGE"] != DBNull.Value)
                            mapParamsRMaxAge = Convert.ToInt32(item["MAX_AGE"].ToString());

                        // Only riders whose RiderCode equals the row's BENEFIT_CODE are checked;
                        // rider rows with no matching rider on the document are skipped.
                        foreach (var rider in riders)
                        {
                            if (rider.RiderCode == Convert.ToInt32(item["BENEFIT_CODE"].ToString()))
                            {
                                // The minimum term and both payment-term checks apply only to
                                // chargeable riders, while the maximum rider term and the age
                                // limits apply to every matching rider.
                                if (rider.RiderTerm < mapParamsRMinTerm && mapParamsRMinTerm != 0 && rider.Chargable)
                                    throw new CustomException(new StringBuilder("Minimum Payment Term Allowed on Selected Product Rider ").Append(item["BENEFIT_DESC"].ToString()).Append(" is ").Append(mapParamsRMinTerm).ToString());
                                if (rider.PaymentTerm < mapParamsRMinPayTerm && mapParamsRMinPayTerm != 0 && rider.Chargable)
                                    throw new CustomException(new StringBuilder("Minimum Payment Term Allowed on Selected Product Rider ").Append(item["BENEFIT_DESC"].ToString()).Append(" is ").Append(mapParamsRMinPayTerm).ToString());
                                if (rider.PaymentTerm > mapParamsRMaxPayTerm && mapParamsRMaxPayTerm != 0 && rider.Chargable)
                                    throw new CustomException(new StringBuilder("Maximum Payment Term Allowed on Selected Product Rider ").Append(item["BENEFIT_DESC"].ToString()).Append(" is ").Append(mapParamsRMaxPayTerm).ToString());
                                if (mapParamsRMaxTerm != 0 && rider.RiderTerm > mapParamsRMaxTerm)
                                    throw new CustomException(new StringBuilder("Max Rider Term Allowed on Selected Product Rider ").Append(item["BENEFIT_DESC"].ToString()).Append(" is ").Append(mapParamsRMaxTerm).ToString());
                                // This minimum-age check has no zero guard; a minimum of 0 passes
                                // for any non-negative age.
                                if (age < mapParamsRMinAge)
                                    throw new CustomException(new StringBuilder("Minimum Age Allowed on Selected Product Rider ").Append(item["BENEFIT_DESC"].ToString()).Append(" is ").Append(mapParamsRMinAge).ToString());
                                if (mapParamsRMaxAge != 0 && age > mapParamsRMaxAge)
                                    throw new CustomException(new StringBuilder("Max Age Allowed on Selected Product Rider ").Append(item["BENEFIT_DESC"].ToString()).Append(" is ").Append(mapParamsRMaxAge).ToString());

                            }
                        }
                    }

                }
            }

            // Both the policy term and the payment term are compared against the same MIN_TERM of
            // the base row.
            if (doc.PolicyTerm < mapParamsMinTerm)
                throw new CustomException(new StringBuilder("Minimum " + polTerm + " Allowed on Selected Product Main Plan is ").Append(mapParamsMinTerm).ToString());
            if (doc.PaymentTerm < mapParamsMinTerm)
                throw new CustomException(new StringBuilder("Minimum Payment Term Allowed on Selected Product Main Plan is ").Append(mapParamsMinTerm).ToString());
            if (mapParamsMaxTerm != 0 && doc.PolicyTerm > mapParamsMaxTerm)
                throw new CustomException(new StringBuilder("Max " + polTerm + " Allowed on Selected Product Main Plan is ").Append(mapParamsMaxTerm).ToString());
            
            if (age < mapParamsMinAge)
                throw new CustomException(new StringBuilder("Minimum Age Allowed on Selected Product is ").Append(mapParamsMinAge).ToString());
            if (mapParamsMaxAge != 0 && age > mapParamsMaxAge)
                throw new CustomException(new StringBuilder("Max Age Allowed on Selected Product is ").Append(mapParamsMaxAge).ToString());            
            // maxTerm + age equals the maturity age in use, so the check is skipped only when that
            // age is 0. E.g. maturity 65, age 40, maxTerm 25: PolicyTerm 30 fails, 25 passes.
            if (maxTerm + age != 0 && doc.PolicyTerm > maxTerm)
                throw new CustomException(new StringBuilder("Max " + polTerm + " Allowed as per Maturity Age is ").Append(maxTerm).ToString());
            // BasicContributionModal must reach the product's MIN_CONTRIBUTION; equal values pass.
            if (doc.BasicContributionModal < prodInfo.MIN_CONTRIBUTION)
                throw new CustomException(new StringBuilder("Basic Contribution Modal cannot be less than Minimum Contribution ").Append(prodInfo.MIN_CONTRIBUTION).ToString());
        }
        /// <summary>
        /// Runs the full product validation first, then requires each flagged alteration type to
        /// move its value strictly in the flagged direction. Equal values fail: with
        /// PaymentTermIncrease flagged and old and new payment term both 15, the first check
        /// throws.
        /// </summary>
        public static void ValidateFinancialAlteration(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            CommonLabelsDataModel labelsModel = new CommonLabelsDataModel();
            string payTerm = labelsModel.PaymentTerm;
            string polTerm = labelsModel.PolicyTerm;
            ValidateFinancialValuesFromProduct(doc, command);

            if (doc.IsAlterationTypePaymentTermIncrease && !(doc.PaymentTerm > doc.PaymentTermOld))
                throw new CustomException(new StringBuilder(payTerm +" (").Append(doc.PaymentTerm).Append(") Cannot be less than equals to Old " + payTerm + " (").Append(doc.PaymentTermOld).Append(")").ToString());

            if (doc.IsAlterationTypePaymentTermDecrease && !(doc.PaymentTerm < doc.PaymentTermOld))
                throw new CustomException(new StringBuilder(payTerm + " (").Append(doc.PaymentTerm).Append(") Cannot be greater than or equals to Old " + payTerm +" (").Append(doc.PaymentTermOld).Append(")").ToString());

            if (doc.IsAlterationTypePolicyTermIncrease && !(doc.PolicyTerm > doc.PolicyTermOld))
                throw new CustomException(new StringBuilder( polTerm +" (").Append(doc.PolicyTerm).Append(") Cannot be less than equals to Old " + polTerm + " (").Append(doc.PolicyTermOld).Append(")").ToString());

            if (doc.IsAlterationTypePolicyTermDecrease && !(doc.PolicyTerm < doc.PolicyTermOld))
                throw new CustomException(new StringBuilder(polTerm +" (").Append(doc.PolicyTerm).Append(") Cannot be greater than equals to Old " + polTerm + " (").Append(doc.PolicyTermOld).Append(")").ToString());

            if (doc.IsAlterationTypeContributionIncrease && !(doc.BasicContributionModal > doc.BasicContributionModalOld))
                throw new CustomException(new StringBuilder("Basic Contribution Modal (").Append(doc.BasicContributionModal).Append(") Cannot be less than equals to Old Basic Contribution Modal (").Append(doc.BasicContributionModalOld).Append(")").ToString());

            if (doc.IsAlterationTypeContributionDecrease && !(doc.BasicContributionModal < doc.BasicContributionModalOld))
                throw new CustomException(new StringBuilder("Basic Contribution Modal (").Append(doc.BasicContributionModal).Append(") Cannot be greater than equals to Old Basic Contribution Modal (").Append(doc.BasicContributionModalOld).Append(")").ToString());

            if (doc.IsAlterationTypeFaceValueIncrease && !(doc.SumCoveredModal > doc.SumCoveredModalOld))
                throw new CustomException(new StringBuilder("Sum Covered Modal (").Append(doc.SumCoveredModal).Append(") Cannot be less than equals to Old Sum Covered Modal (").Append(doc.SumCoveredModalOld).Append(")").ToString());

            if (doc.IsAlterationTypeFaceValueDecrease && !(doc.SumCoveredModal < doc.SumCoveredModalOld))
                throw new CustomException(new StringBuilder("Sum Covered Modal (").Append(doc.SumCoveredModal).Append(") Cannot be greater than equals to Old Sum Covered Modal (").Append(doc.SumCoveredModalOld).Append(")").ToString());

        }

        /// <summary>
        /// Reports whether the document's flagged alteration types really changed any value. The
        /// else-if chain stops at the first branch whose condition holds: value-comparing branches
        /// fall through when nothing changed, but the occupation branches are taken on their flag
        /// alone, so flags checked after them are never looked at.
        /// </summary>
        public static bool IsFinancialChangeFound(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            bool IsFinValuesChange = doc.IsAlterationTypePaymentTermIncrease || doc.IsAlterationTypePaymentTermDecrease;
            bool IsPoliTermChange = doc.IsAlterationTypePolicyTermIncrease || doc.IsAlterationTypePolicyTermDecrease;
            bool IsContributionChange = doc.IsAlterationTypeContributionIncrease || doc.IsAlterationTypeContributionDecrease;
            bool IsCoverValueChange = doc.IsAlterationTypeFaceValueIncrease || doc.IsAlterationTypeFaceValueDecrease;
            bool IsLoadingChange = doc.IsAlterationTypeAddLoading || doc.IsAlterationTypeDeleteLoading;
            bool IsIndexationChange = doc.IsAlterationTypeIndexationIncrease || doc.IsAlterationTypeIndexationDecrease;
            bool IsAssigneeChange = doc.IsAlterationTypeAssigneeInformationChange || doc.IsAlterationTypeAssigneeInformationDelete;
            bool IsRiderChange = doc.IsAlterationTypeAdditionOfRider || doc.IsAlterationTypeDeletionOfRider;
            bool IsRiderTermChange = doc.IsAlterationTypeIncreaseInRiderTerm || doc.IsAlterationTypeDecreaseInRiderTerm;
            bool IsExclusionChange = doc.IsAlterationTypeAddRemoveExclusionOrCondition;
            var contribution = doc.BasicContributionModal;

            bool isChangeExist;
            // A flag without an actual difference does not count; e.g. PaymentTermIncrease with
            // PaymentTerm 20 and PaymentTermOld 20 falls through to the next branch.
            if (IsFinValuesChange && doc.PaymentTerm != doc.PaymentTermOld)
                isChangeExist = true;
            else if (IsPoliTermChange && doc.PolicyTerm != doc.PolicyTermOld)
                isChangeExist = true;
            else if (IsContributionChange && doc.BasicContributionModal != doc.BasicContributionModalOld)
                isChangeExist = true;
            else if (IsCoverValueChange && (doc.SumCoveredModal != doc.SumCoveredModalOld || doc.CoverMultiple != doc.CoverMultipleOld))
                isChangeExist = true;
            else if (doc.IsAlterationTypeChangeInGender && (doc.PersonalInfoMember.Gender != doc.Gender1))
                isChangeExist = true;
            else if (doc.IsAlterationTypeChangeInAge && (doc.PersonalInfoMember.Age != doc.Age1Old))
                isChangeExist = true;
            else if (doc.IsAlterationTypeChangeInHeightWeight && ((doc.PersonalInfoMember.Height != doc.PersonalInfoMember.HeightOld || doc.PersonalInfoMember.HeightInches != doc.PersonalInfoMember.HeightInchesOld || doc.PersonalInfoMember.WeightScale != doc.PersonalInfoMember.WeightScaleOld)
                || doc.PersonalInfoMember.Weight != doc.PersonalInfoMember.WeightOld))
                isChangeExist = true;
            else if (doc.IsAlterationTypeChangeInOccupation)
                isChangeExist = IsOccupationDetailsChange(doc.ProfessionalInfoMember);
            else if (doc.IsAlterationTypeChangeInOwnerOccupation)
                isChangeExist = IsOccupationDetailsChange(doc.ProfessionalInfoOwner);
            else if (IsLoadingChange)
                isChangeExist = true;
            else if (doc.IsAlterationTypeChangeInPaymentMode && doc.PaymentMode != doc.PaymentModeOld)
                isChangeExist = true;
            else if (IsIndexationChange)
                isChangeExist = true;
            else if (IsAssigneeChange)
                isChangeExist = true;
            else if (IsExclusionChange)
                isChangeExist = true;
            else if(IsRiderChange)
            {
                // A copy with record type "P" loads the riders currently in force, which are
                // compared with this document's non-deleted riders by count only. E.g. swapping
                // one rider for another keeps both counts at 2 and returns false.
                var currentDoc = GetDocCopy(doc);
                currentDoc.RecordType = "P";
                var currentRiders = GetRiders(currentDoc,command);
                var newRiders = GetRiders(doc, command).Where(r => !r.IsDeleted).ToList();
                if(currentRiders.Count != newRiders.Count)
                    isChangeExist = true;
                else
                    isChangeExist = false;
            }
            else if (IsRiderTermChange)
            {
                // True when any rider code present in both lists has a different RiderTerm; riders
                // found in only one list are ignored.
                var currentDoc = GetDocCopy(doc);
                currentDoc.RecordType = "P";
                var currentRiders = GetRiders(currentDoc, command);
                var newRiders = GetRiders(doc, command).Where(r => !r.IsDeleted).ToList();
                bool found = false;
                foreach(var cRider in currentRiders)
                {
                    foreach(var nRider in newRiders)
                    {
                        if (cRider.RiderCode == nRider.RiderCode)
                        {
                            if (cRider.RiderTerm != nRider.RiderTerm)
                            {
                                found = true;
                            }
                        }
                    }
                }
                isChangeExist = found;
            }
                
            else
                isChangeExist = false;

            return isChangeExist;
        }
        /// <summary>
        /// Returns true when any of the fourteen compared fields differs from its matching Old
        /// field, and false when all are equal.
        /// </summary>
        public static bool IsOccupationDetailsChange(ProfessionalInfoDataModel model)
        {
            bool IsOccupationInfoChange = false;
            if(model.Occupation != model.OccupationOld ||
               model.lengthOfService != model.lengthOfServiceOld ||
               model.retirementAge != model.retirementAgeOld ||
               model.coveredInPensionScheme != model.coveredInPensionSchemeOld ||
               model.employmentClass != model.employmentClassOld ||
               model.typeOfEmployment != model.typeOfEmploymentOld ||
               model.natureOfBusiness != model.natureOfBusinessOld ||
               model.annualSalary != model.annualSalaryOld ||
               model.averageMonthlySalary != model.averageMonthlySalaryOld ||
               model.workingTag != model.workingTagOld ||
               model.clientCategory != model.clientCategoryOld ||
               model.employerDetail != model.employerDetailOld ||
               model.comments != model.commentsOld ||
               model.dailyDuties != model.dailyDutiesOld
               )
            {
                IsOccupationInfoChange = true;
            }
            return IsOccupationInfoChange;
        }
        /// <summary>
        /// True when the product's benefit mapping has a row for this rider with CHARGABLE='Y'; a
        /// missing mapping row gives false. The command is optional and passed straight to
        /// DB.ExecuteQuery.
        /// </summary>
        public static bool IsRiderChargable(IllustrationCalculationDataModel model, OracleCommand command = null)
        {
            var queryParams = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("BENEFIT_CODE", model.RiderCode),
            };
            string query = "select 'y' from GLAS_SUB_PROD_BENEFIT_MAP_T where ORG_ID=:ORG_ID and MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and BENEFIT_CODE=:BENEFIT_CODE and CHARGABLE='Y' ";
            if (DB.ExecuteQuery(query, queryParams, command).Rows.Count > 0)
                return true;
            return false;


        }
        public static void ValidateCNICExpiry(DateTime CNICIssueDate, DateTime CNICExpiryDate)
        {
            // DateTime.Compare includes the time of day, and an expiry equal to the issue date is
            // rejected as well as an earlier one.
            int result = DateTime.Compare(CNICIssueDate, CNICExpiryDate);
            if (result > 0 || result == 0)
            {
                throw new CustomException("CNIC Expiry date must be later than CNIC Issue date.");
            }
        }

        /// <summary>
        /// Requires the proposal's first, middle and last names to match the illustration and then
        /// the client's stored personal info. UpdatePersonalInfoInDoc runs first and the document
        /// is reloaded, so the stored values are compared rather than the caller's object.
        /// Comparisons are exact string equality, so case, spacing or null versus empty all count
        /// as differences.
        /// </summary>
        public static void ValidateNames(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            UpdatePersonalInfoInDoc(doc,command);
            doc = GetDocObj(doc.ReferenceKey, doc.RecordType,doc.DocType, command);
            IllustrationHeaderDataModel illustration = doc.GetIllustration(command);
            if(doc.FirstName1 != illustration.Name1)
            {
                throw new CustomException("Proposal First Name and Illustration Name Must be Same. Please Revise Illustration.");
            }
            if (doc.MiddleName1 != illustration.MiddleName1)
            {
                throw new CustomException("Proposal Middle Name and Illustration Name Must be Same. Please Revise Illustration.");
            }
            if (doc.LastName1 != illustration.LastName1)
            {
                throw new CustomException("Proposal Last Name and Illustration Name Must be Same. Please Revise Illustration.");
            }
            int clientCode = -1;
            if (!string.IsNullOrEmpty(doc.ClientCode))
            {
                clientCode = Convert.ToInt32(doc.ClientCode);
            }
            // The client checks are skipped when no personal info is returned; only the
            // illustration checks then apply.
            PersonalInfoDataModel personalInfo = ClientSetupService.GetClientPersonalInfo(doc.OrgId, doc.ClientCode.ToInt32(), command);
            if (personalInfo != null)
            {
                if (doc.FirstName1 != personalInfo.FirstName)
                {
                    throw new CustomException("Proposal First Name and Client Personal Information First Name Must be Same. Please Check Client Personal Information.");
                }
                if (doc.MiddleName1 != personalInfo.MiddleName)
                {
                    throw new CustomException("Proposal Middle Name and Client Personal Information Middle Name Must be Same. Please Check Client Personal Information.");
                }
                if (doc.LastName1 != personalInfo.LastName)
                {
                    throw new CustomException("Proposal Last Name and Client Personal Information Last Name Must be Same. Please Check Client Personal Information.");
                }
            }
        }
    }
}
