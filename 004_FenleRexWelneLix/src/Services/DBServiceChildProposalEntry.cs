/*
 * Hooks the update of an ILAS document header to validate alteration requests and write their side
 * data. BeforeUpdate reloads the stored header and swaps in the incoming ALTERATION_TYPE. It then
 * runs the checks for that type and fills derived record columns such as PAYMENT_TERM,
 * ALTERATION_ISSUE_DATE and the sum covered. For a fund change or unit adjustment, it also
 * replaces the fund rows from JSON held in the record's custom fields. AfterUpdate reloads the
 * header, applies type-specific updates such as the renewal top-up tag or riders, and then revises
 * benefits and installments when a financial change is found. The IsAlterationTypeSelected field
 * carries one fact from BeforeUpdate to AfterUpdate, so both must run on the same instance, in
 * that order, for each save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services
{
    // DBService class
    public class DBServiceChildProposalEntry : DBService
    {
        /// <summary>
        /// Starts true on a new instance. BeforeUpdate sets it false when the header, as stored
        /// before this update, had no alteration type. AfterUpdate reads it to decide whether old
        /// contributions are refreshed and whether the financial revision block runs.
        /// </summary>
        public bool IsAlterationTypeSelected = true;
        // BeforeUpdate
        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // Only the key fields come from the record. GetDocObj then reloads the full header
            // through the same command, so AlterationType in the check below is the value stored
            // before this update.
            DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType,
                model.DocType, command, false, true, false, false, null);

            if (string.IsNullOrEmpty(model.AlterationType))
            {
                IsAlterationTypeSelected = false;
            }

            // From here on AlterationType holds the value being saved, while the other loaded
            // fields still hold the stored values.
            model.AlterationType = GetColumnValue(record, "ALTERATION_TYPE");

            DocHeaderUtilityILAS.CheckForPosted(model, command, false);
            DocHeaderUtilityILAS.CheckForDuplicateBankRefNo(model, 
                GetColumnValue(record, "BANK_REF_NO"), command);

            // Every check below applies only to alteration documents; other documents leave
            // BeforeUpdate after just the posted and bank reference checks above.
            if (model.IsAlteration)
            {
                DocHeaderUtilityILAS.CheckForPreviousAlterationDate(model,
                    GetColumnValue(record, "ALTERATION_DATE"), command);

                var IndexationType = GetColumnValue(record, "INDEX_CHANGE_TYPE");

                // Adding a renewal top-up when the old tag is already Y, or removing it when the
                // old tag is N, would change nothing, so both are rejected.
                if (model.IsAlterationTypeRenewalTopupAddition
                    && model.AutoRenewalTopupTagOld == "Y")
                {
                    throw new CustomException("No changes found");
                }
                if (model.IsAlterationTypeRenewalTopupRemoval
                    && model.AutoRenewalTopupTagOld == "N")
                {
                    throw new CustomException("No changes found");
                }
                // An indexation decrease is rejected only when the record sends no
                // INDEX_CHANGE_TYPE and both stored indexation amounts are 0; any one of the three
                // being set lets it through.
                if (model.IsAlterationTypeIndexationDecrease
                    && string.IsNullOrEmpty(IndexationType)
                    && model.SumCoveredIndexationOld == 0
                    && model.ContributionIndexationOld == 0)
                {
                    throw new CustomException("Not a Valid Alteration Type, Indexation Not Found on Document");
                }

                if (model.IsAlterationTypeAssigneeInformationDelete)
                {
                    CheckAssigneeInformationOnHeader(model, command);
                }

                // Only a financial alteration reads the term, contribution and sum covered fields
                // back from the record below.
                if (DocHeaderUtilityILAS.IsFinancialAlteration(model, command))
                {
                    // This flag is set by a policy term increase or decrease, not by a payment
                    // term change; it keeps the payment term in step with a changed policy term.
                    var IsPaymentDecrease = model.IsAlterationTypePolicyTermIncrease || model.IsAlterationTypePolicyTermDecrease;

                    ProductSetupDataModel productModel = ProductSetupService.GetProductInfo(model, command);

                    // The payment term follows the new policy term when the product has PAY_TERM Y
                    // or the stored payment and policy terms are equal. Example: stored terms of
                    // 10 and 10 with a new POLICY_TERM of 15 set PAYMENT_TERM to 15 in the record,
                    // so the read of PAYMENT_TERM below picks up 15.
                    if (IsPaymentDecrease &&
                        (productModel.PAY_TERM == "Y" || 
                        model.PaymentTerm == model.PolicyTerm))
                    {
                        model.PaymentTerm = Convert.ToInt32(GetColumnValue(record, "POLICY_TERM"));
                        SetColumnValue(record, "PAYMENT_TERM", model.PaymentTerm.ToString() ?? "");
                    }

                    model.PaymentTerm = Convert.ToInt32(GetColumnValue(record, "PAYMENT_TERM"));
                    model.PolicyTerm = Convert.ToInt32(GetColumnValue(record, "POLICY_TERM"));
                    model.BasicContributionModal = Convert.ToDouble(GetColumnValue(record, "BASIC_CONTRIBUTION_MODAL"));
                    model.SumCoveredModal = Convert.ToDouble(GetColumnValue(record, "SUM_COVERED_MODAL"));
                    model.FaceValueIncreaseFromContributionAlteration = GetColumnValue(record, "FACE_VALUE_INCREASE_TAG");

                    // The cover multiple is checked only when a financial change is found and the
                    // type allows a face value change. EnhanceFaceValue chooses between
                    // recomputing the sum covered and checking the derived cover multiple.
                    if (DocHeaderUtilityILAS.IsFinancialChangeFound(model, command))
                    {
                        bool EnhanceFaceValue = model.FaceValueIncreaseFromContributionAlteration == "Y";
                        if (model.IsAlterationTypeValidForFaceValueChange)
                            CheckForCalculatedCoverMultiple(record, model, EnhanceFaceValue, command);
                    }
                }

                if (model.IsAlterationTypePMDRelease
                    || model.IsAlterationTypeReinstatement
                    || model.IsAlterationTypeFundChange
                    )
                {
                    // The issue date is the freeze-period date returned for today, passed as
                    // dd/MM/yyyy text, and it is written into the record before the row is saved.
                    var FreezedDateForIssue = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.OrgId,
                        model.BranchId,
                        Convert.ToInt32(model.ApplicationId),
                        DateTime.Now.ToString("dd/MM/yyyy"), command);

                    SetColumnValue(record, "ALTERATION_ISSUE_DATE", FreezedDateForIssue);
                }

                // At most one of these branches runs; the order decides which one when several
                // type flags are true.
                if (model.IsAlterationTypeFundChange)
                    InsertFunds(record, model, command);
                else if (model.IsAlterationTypeUnitAdjustment)
                    InsertUnitNAVAdjustments(record, model, command);
                else if (model.IsAlterationTypeReinstatement)
                    DocHeaderUtilityILAS.CheckForValidStatuForReinstatement(model, command);
                else if (model.IsAlterationTypePMDRelease)
                    DocHeaderUtilityILAS.CheckForValidStatuForPMDRelease(model, command);

                // On a lapsed document only non-financial alterations and reinstatement get
                // through. IssueCount and EndorsementNo are set on the model before
                // IsFinancialAlteration is called, so that call sees them.
                if (model.IsStatusLapsed && !model.IsAlterationTypeReinstatement)
                {
                    model.IssueCount = "1";
                    model.EndorsementNo = "0";

                    var _IsFinancialAlteration = DocHeaderUtilityILAS.IsFinancialAlteration(model, command);

                    if (_IsFinancialAlteration)
                        throw new CustomException("PMD is Lapsed, Only Reinstatement Alteration is Allowed");
                }
                // The same rule applies to a document on hold, where PMD release is the one
                // exception.
                if (model.IsStatusHold && !model.IsAlterationTypePMDRelease)
                {
                    model.IssueCount = "1";
                    model.EndorsementNo = "0";

                    var _IsFinancialAlteration = DocHeaderUtilityILAS.IsFinancialAlteration(model, command);

                    if (_IsFinancialAlteration)
                        throw new CustomException("PMD status is Hold, Only PMD Release Alteration is Allowed");
                }
            }
        }

        // AfterUpdate
        public override void AfterUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // The labels let the payment term error below name the field by its label text.
            CommonLabelsDataModel cmlbl = new CommonLabelsDataModel();
            String fieldNamePayTerm = cmlbl.PaymentTerm;
            String fieldNamePolicyTerm = cmlbl.PolicyTerm;

            // The header is reloaded through the same command, so it reflects whatever this
            // command has written so far, including the new alteration type.
            DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType,
                model.DocType, command, false, true, false, false, null);

            if (model.IsAlteration)
            {
                // When the header had no alteration type before this save, the old contribution
                // values are refreshed here, and the financial revision block below is skipped
                // because it also requires this flag.
                if (!IsAlterationTypeSelected)
                    DocHeaderUtilityILAS.UpdateOldContributionOnAlteration(model, command);

                // Only the first matching type in this chain runs its type-specific step.
                if (model.IsAlterationTypeCancellation)
                {
                    DocHeaderUtilityILAS.ValidateCancellationRequestDate(model);
                }
                else if (model.IsAlterationTypeRenewalTopupAddition)
                {
                    DocHeaderUtilityILAS.UpdateRenewalPopupTag("Y", model, command);
                }
                else if (model.IsAlterationTypeRenewalTopupRemoval)
                {
                    DocHeaderUtilityILAS.UpdateRenewalPopupTag("N", model, command);
                }
                else if (model.IsAlterationTypeFundChange)
                {
                    DocHeaderUtilityILAS.IsUnProcessedFundChangeAlterationFound(model, command);
                }
                else if (model.IsAlterationTypeAdditionOfRider ||
                    model.IsAlterationTypeDeletionOfRider)
                {
                    // True when at least one item in Riders has IsRider set.
                    var IsRidersAvailable = model.Riders.Where(r => r.IsRider)
                                                        .ToList()
                                                        .Count > 0;

                    // Deleting a rider requires one to exist; adding riders is allowed when there
                    // are none.
                    if (!IsRidersAvailable && model.IsAlterationTypeDeletionOfRider)
                        throw new CustomException("No Riders Found, Not a Valid Alteration Type");

                    // custom_field1 holds the rider grid as a JSON array. When it is null or
                    // empty, no rider rows are saved and no error is raised.
                    if (!String.IsNullOrEmpty(record.custom_field1))
                    {
                        IllustrationRiderDataModel[] grid_data =
                                Newtonsoft.Json.JsonConvert.DeserializeObject<IllustrationRiderDataModel[]>
                                (
                                    record.custom_field1
                                );

                        DocHeaderUtilityILAS.SaveRidersFromAlteration(model, grid_data, command);
                    }
                }
                else if (model.IsAlterationTypeIncreaseInRiderTerm ||
                    model.IsAlterationTypeDecreaseInRiderTerm)
                {
                    var IsRidersAvailable = model.Riders.Where(r => r.IsRider)
                                                        .ToList()
                                                        .Count > 0;

                    // Changing a rider term needs at least one rider, in either direction.
                    if (!IsRidersAvailable)
                        throw new CustomException("No Riders Found, Not a Valid Alteration Type");

                    if (!String.IsNullOrEmpty(record.custom_field1))
                    {
                        IllustrationRiderDataModel[] grid_data =
                                Newtonsoft.Json.JsonConvert.DeserializeObject<IllustrationRiderDataModel[]>
                                (
                                    record.custom_field1
                                );

                        DocHeaderUtilityILAS.UpdateRidersFromAlteration(model, grid_data, command);
                    }
                }

                // IsFinancialActivity is computed first, and the non-short-circuit | below means
                // IsUnderwritingDocument is also called every time, so both calls run for every
                // alteration.
                bool IsFinActivity = DocHeaderUtilityILAS.IsFinancialActivity(model, command);
                if (DocHeaderUtilityILAS.IsUnderwritingDocument(model, command) | IsFinActivity)
                {
                    // The payment term rule applies only when a non-financial sub-activity code is
                    // present: a product with PAY_TERM Y rejects any payment term increase or
                    // decrease.
                    if (!String.IsNullOrEmpty(model.NonFinancialSubActivityCode))
                    {
                        var IsPaymentDecrease = model.IsAlterationTypePaymentTermIncrease || model.IsAlterationTypePaymentTermDecrease;

                        ProductSetupDataModel productModel = ProductSetupService.GetProductInfo(model, command);

                        if (productModel.PAY_TERM == "Y")
                        {
                            if (IsPaymentDecrease)
                                throw new CustomException(fieldNamePayTerm + " Change is not Allowed on Product");

                        }
                    }

                    // Benefits and installments are revised only when a financial change is found
                    // and the header already had an alteration type before this save. The steps
                    // run in this order: update the basic benefit, validate, then revise
                    // installments from ALTERATION_DATE.
                    if (DocHeaderUtilityILAS.IsFinancialChangeFound(model, command) && IsAlterationTypeSelected)
                    {
                        DocHeaderUtilityILAS.UpdateBasicBenefit(model, command);
                        DocHeaderUtilityILAS.ValidateFinancialAlteration(model, command);
                        DocHeaderUtilityILAS.CheckAndReviseInstallments(model,
                            GetColumnValue(record, "ALTERATION_DATE"), command);

                        // IsChangeSA is true for a face value increase or decrease.
                        // FACE_VALUE_INCREASE_TAG is copied from the record onto the reloaded
                        // model before the cover multiple check uses it.
                        bool IsChangeSA = model.IsAlterationTypeFaceValueIncrease || model.IsAlterationTypeFaceValueDecrease;
                        model.FaceValueIncreaseFromContributionAlteration = GetColumnValue(record, "FACE_VALUE_INCREASE_TAG");
                        bool EnhanceFaceValue = model.FaceValueIncreaseFromContributionAlteration == "Y";

                        if (model.IsAlterationTypeValidForFaceValueChange)
                            CheckForCalculatedCoverMultiple(record, model, EnhanceFaceValue, command);

                        if (IsChangeSA)
                        {
                            // The cover multiple is bounded only when the product's minimum and
                            // maximum for this member age differ; equal bounds skip both checks.
                            // Example: with a minimum of 5 and a maximum of 10, a CM of 4 throws,
                            // while a CM of 4 with both bounds at 5 passes.
                            int CM = model.CoverMultiple;

                            var _DocAllocationService = new DocAllocationService();
                            var MemberAge = _DocAllocationService.GetCurrentMemberAge(model,
                                DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);

                            var MinimumCoverMultiple = DocHeaderUtilityILAS.GetMinimumCoverMultiple(model, CM, MemberAge, command);
                            var MaximumCoverMultiple = DocHeaderUtilityILAS.GetMaximumCoverMultiple(model, CM, MemberAge, command);

                            if (MinimumCoverMultiple != MaximumCoverMultiple)
                            {
                                if (CM < MinimumCoverMultiple)
                                {
                                    throw new CustomException("Not A Valid Contribution, Cover Multiple Value (" + CM + ") Not Allowed in Product with Member Age " + MemberAge);
                                }
                                if (CM > MaximumCoverMultiple)
                                {
                                    throw new CustomException("Not A Valid Contribution, Cover Multiple Value (" + CM + ") Not Allowed in Product with Member Age " + MemberAge);
                                }
                            }
                        }
                    }
                }
            }
        }


        // InsertFunds
        private void InsertFunds(SaveDataModel record, DocumentHeaderModelILAS doc, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // BeforeUpdate calls this for fund change alterations. FUND_CHANGE_TAG must be set
            // even when no fund grid is sent.
            String sysdateSyntax = DBSyntax.GetSysdateSyntax();
            List<int> fundsTracker = new List<int>();
            if (String.IsNullOrEmpty(GetColumnValue(record, "FUND_CHANGE_TAG")))
            {
                throw new CustomException("Please Select Charges Applicable");
            }
            // custom_field2 holds the fund grid as JSON. When it is empty, the stored fund rows
            // are left as they are; otherwise all of them are deleted and the grid is inserted in
            // their place.
            if (!String.IsNullOrEmpty(record.custom_field2))
            {
                DeleteFunds(doc, command);

                // create grid data objects array using json string
                IllustrationFundsDataModel[] grid_data =
                        Newtonsoft.Json.JsonConvert.DeserializeObject<IllustrationFundsDataModel[]>
                        (
                            record.custom_field2
                        );

                double Total = 0;
                double Diff = 0;
                foreach (IllustrationFundsDataModel funds in grid_data)
                {
                    // A fund code may appear only once; a repeat throws after the rows before it
                    // have already been inserted through this command.
                    if (fundsTracker.Contains(funds.FundCode))
                        throw new CustomException("Duplicate Fund Found");

                    fundsTracker.Add(funds.FundCode);

                    // Each value is spliced into the SQL text as a quoted literal after SqlText
                    // doubles any single quote; the key columns and their values come from
                    // DocHeaderUtilityILAS.
                    StringBuilder sbInsert = new StringBuilder("insert into TK_ILL_DOC_FUNDS (");
                    sbInsert.Append(DocHeaderUtilityILAS.GetPKColsForInsert());
                    sbInsert.Append(",FUND_CODE");
                    sbInsert.Append(",SERIAL_NO");
                    sbInsert.Append(",FUND_SHARE");
                    sbInsert.Append(",FUND_SHARE_DIFF");
                    sbInsert.Append(",FUND_SHARE_NEW");
                    sbInsert.Append(",FUND_SHARE_OLD");
                    sbInsert.Append(",NO_OF_UNITS");
                    sbInsert.Append(",NO_OF_UNITS_OLD");
                    sbInsert.Append(",NO_OF_UNITS_NEW");
                    sbInsert.Append(",NO_OF_UNITS_DIFF");
                    sbInsert.Append(",CASH_VALUE");
                    sbInsert.Append(",CASH_VALUE_OLD");
                    sbInsert.Append(",CASH_VALUE_NEW");
                    sbInsert.Append(",CASH_VALUE_DIFF");
                    sbInsert.Append(",BID_PRICE");
                    sbInsert.Append(",CREATION_DATE");
                    sbInsert.Append(",CREATED_BY");
                    sbInsert.Append(") values (");
                    sbInsert.Append(DocHeaderUtilityILAS.GetPKValsForInsert(doc));
                    sbInsert.Append(", '").Append(SqlText(funds.FundCode)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.SerialNo)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.FundShare)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.FundShareDiff)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.FundShareNew)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.FundShareOld)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.NoOfUnits)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.NoOfUnitsOld)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.NoOfUnitsNew)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.NoOfUnitsDiff)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.CashValue)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.CashValue)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.CashValueNew)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.CashValueDiff)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(funds.BidPrice)).Append("'");
                    sbInsert.Append(", ").Append(sysdateSyntax);
                    sbInsert.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                    sbInsert.Append(")");

                    Total = Total + Convert.ToDouble(funds.FundShareNew);
                    Diff = Diff + Convert.ToDouble(funds.FundShareDiff);

                    // execute sql
                    DB.ExecuteDML(sbInsert.ToString(), command);
                }
                // A failure on either total throws after every row of the grid has been inserted
                // through this command.
                if (Diff != 0)
                    throw new CustomException("Total Difference must be equal to 0");

                if (Total != 100)
                    throw new CustomException("Total Distribution (New) must be equal to 100");
            }
        }

        // InsertUnitNAVAdjustments
        private void InsertUnitNAVAdjustments(SaveDataModel record, DocumentHeaderModelILAS doc, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // The regular grid (custom_field3) and the ad hoc grid (custom_field4) are handled
            // independently. When present, each replaces only its own ALLOCATION_TYPE rows, and an
            // empty field leaves that type's rows untouched.
            String sysdateSyntax = DBSyntax.GetSysdateSyntax();
            // Separate trackers let the same fund appear once in each grid but not twice in one
            // grid.
            List<int> fundsTracker = new List<int>();
            List<int> adhocFundsTracker = new List<int>();

            if (!String.IsNullOrEmpty(record.custom_field3))
            {
                DeleteUnitNAVRegularAdjustments(doc, command);

                // create grid data objects array using json string
                UnitNAVAdjustmentDataModel[] grid_data =
                        Newtonsoft.Json.JsonConvert.DeserializeObject<UnitNAVAdjustmentDataModel[]>
                        (
                            record.custom_field3
                        );

                foreach (UnitNAVAdjustmentDataModel unitNAV in grid_data)
                {
                    if (fundsTracker.Contains(unitNAV.FUND_CODE))
                        throw new CustomException("Duplicate Fund Found");

                    fundsTracker.Add(unitNAV.FUND_CODE);

                    StringBuilder sbInsert = new StringBuilder("insert into TK_ILL_UNIT_MOVING (");
                    sbInsert.Append(DocHeaderUtilityILAS.GetPKColsForInsert());
                    sbInsert.Append(",FUND_CODE");
                    sbInsert.Append(",NIV");
                    sbInsert.Append(",CREATION_DATE");
                    sbInsert.Append(",CREATED_BY");
                    sbInsert.Append(",ALLOCATION_TYPE");
                    sbInsert.Append(") values (");
                    sbInsert.Append(DocHeaderUtilityILAS.GetPKValsForInsert(doc));
                    sbInsert.Append(", '").Append(SqlText(unitNAV.FUND_CODE)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(unitNAV.FUND_NIV)).Append("'");
                    sbInsert.Append(", ").Append(sysdateSyntax);
                    sbInsert.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                    // ALLOCATION_TYPE 1 marks these as regular rows.
                    // DeleteUnitNAVRegularAdjustments removes rows by
                    // ALLOCATION_TYPE_REGULAR_CONTRIBUTION, so both must name the same value for a
                    // rerun to replace rows rather than add them.
                    sbInsert.Append(", 1");
                    sbInsert.Append(")");

                    // execute sql
                    DB.ExecuteDML(sbInsert.ToString(), command);
                }
            }

            if (!String.IsNullOrEmpty(record.custom_field4))
            {
                DeleteUnitNAVAdhocAdjustments(doc, command);

                // create grid data objects array using json string
                UnitNAVAdjustmentDataModel[] grid_data =
                        Newtonsoft.Json.JsonConvert.DeserializeObject<UnitNAVAdjustmentDataModel[]>
                        (
                            record.custom_field4
                        );

                foreach (UnitNAVAdjustmentDataModel unitNAV in grid_data)
                {
                    if (adhocFundsTracker.Contains(unitNAV.FUND_CODE))
                        throw new CustomException("Duplicate Fund Found");

                    adhocFundsTracker.Add(unitNAV.FUND_CODE);

                    StringBuilder sbInsert = new StringBuilder("insert into TK_ILL_UNIT_MOVING (");
                    sbInsert.Append(DocHeaderUtilityILAS.GetPKColsForInsert());
                    sbInsert.Append(",FUND_CODE");
                    sbInsert.Append(",NIV");
                    sbInsert.Append(",CREATION_DATE");
                    sbInsert.Append(",CREATED_BY");
                    sbInsert.Append(",ALLOCATION_TYPE");
                    sbInsert.Append(") values (");
                    sbInsert.Append(DocHeaderUtilityILAS.GetPKValsForInsert(doc));
                    sbInsert.Append(", '").Append(SqlText(unitNAV.FUND_CODE)).Append("'");
                    sbInsert.Append(", '").Append(SqlText(unitNAV.FUND_NIV)).Append("'");
                    sbInsert.Append(", ").Append(sysdateSyntax);
                    sbInsert.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                    // ALLOCATION_TYPE 2 marks ad hoc rows, which DeleteUnitNAVAdhocAdjustments
                    // removes by ALLOCATION_TYPE_ADHOC_CONTRIBUTION.
                    sbInsert.Append(", 2");
                    sbInsert.Append(")");

                    // execute sql
                    DB.ExecuteDML(sbInsert.ToString(), command);
                }
            }
        }

        // Escapes a value for use inside a quoted SQL literal
        private static String SqlText(object value)
        {
            // Null becomes an empty string and every single quote is doubled. Example: it's
            // becomes it''s, which the surrounding quotes in the insert turn back into it's.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        // Check if the value is provided in Assignee Information Header
        public void CheckAssigneeInformationOnHeader(DocumentHeaderModelILAS model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // NVL turns a null ASSIGNEE_TAG into N, so both null and N reject an assignee
            // information delete. Rows[0] is read without a check, so when no header row matches,
            // an IndexOutOfRangeException is raised instead.
            var sqlQuery = new StringBuilder("select " + DBSyntax.NVL + 
                "(ASSIGNEE_TAG,'N') as ASSIGNEE_TAG from IL_DOC_HEADER_T " + model.GetWhereCond);
            DataTable dtTagCheck = DB.ExecuteQuery(sqlQuery.ToString());

            String tag = dtTagCheck.Rows[0][0].ToString();

            if (String.IsNullOrEmpty(tag) || tag == "N")
                throw new CustomException("Assignee Information Not Found, Not a Valid Alteration Type.");
        }

        // DeleteFunds
        public void DeleteFunds(DocumentHeaderModelILAS model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // Removes every fund row matched by the document's where condition; InsertFunds calls
            // it before inserting the new grid.
            String sqlQuery = "delete from TK_ILL_DOC_FUNDS " + model.GetWhereCond;

            // execute sql
            DB.ExecuteDML(sqlQuery, command);
        }

        // DeleteUnitNAVRegularAdjustments
        public void DeleteUnitNAVRegularAdjustments(DocumentHeaderModelILAS model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // Only rows of the regular contribution allocation type are removed, so ad hoc rows
            // stay in place.
            String sqlQuery = new StringBuilder("delete from TK_ILL_UNIT_MOVING ").Append(model.GetWhereCond)
                .Append(" and ALLOCATION_TYPE = ")
                .Append(DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION).ToString();

            // execute sql
            DB.ExecuteDML(sqlQuery, command);
        }

        // DeleteUnitNAVAdhocAdjustments
        public void DeleteUnitNAVAdhocAdjustments(DocumentHeaderModelILAS model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // This is the ad hoc counterpart, removing only ALLOCATION_TYPE_ADHOC_CONTRIBUTION
            // rows.
            String sqlQuery = new StringBuilder("delete from TK_ILL_UNIT_MOVING ").Append(model.GetWhereCond)
                .Append(" and ALLOCATION_TYPE = ")
                .Append(DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION).ToString();

            // execute sql
            DB.ExecuteDML(sqlQuery, command);
        }

        /// <summary>
        /// Keeps the sum covered and the cover multiple consistent with the record's
        /// BASIC_CONTRIBUTION_MODAL, scaled by GetPaymentModeVal. With EnhanceFaceValue, the sum
        /// covered is recomputed from the stored cover multiple. Otherwise the cover multiple is
        /// derived from the sum covered, raised to the product minimum if lower, and rejected if
        /// above the maximum.
        /// </summary>
        private void CheckForCalculatedCoverMultiple(SaveDataModel record, DocumentHeaderModelILAS doc,
            bool EnhanceFaceValue, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var BasicContribution = Convert.ToDouble(GetColumnValue(record, "BASIC_CONTRIBUTION_MODAL"));

            if (EnhanceFaceValue)
            {
                // Example: a contribution of 1000, a payment mode value of 12 and a cover multiple
                // of 5 give 60000. That value is written to both sum covered columns, the model
                // and the basic benefit.
                var NewSumCovered = BasicContribution * DocHeaderUtilityILAS.GetPaymentModeVal(doc) * doc.CoverMultiple;
                SetColumnValue(record, "SUM_COVERED", NewSumCovered.ToString() ?? "");
                SetColumnValue(record, "SUM_COVERED_MODAL", NewSumCovered.ToString() ?? "");
                doc.SumCoveredModal = NewSumCovered;
                DocHeaderUtilityILAS.UpdateBasicBenefitSAOnly(doc, NewSumCovered, command);
            }
            else
            {
                // Example: a sum covered of 60000 divided by 1000 times 12 gives a CM of 5. A zero
                // contribution yields Infinity, or NaN when the sum covered is also 0, because
                // double division does not throw.
                double CM = doc.SumCoveredModal / (BasicContribution * DocHeaderUtilityILAS.GetPaymentModeVal(doc));

                var _DocAllocationService = new DocAllocationService();
                var MemberAge = _DocAllocationService.GetCurrentMemberAge(doc,
                    DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);

                var MinimumCoverMultiple = DocHeaderUtilityILAS.GetMinimumCoverMultiple(doc, CM, MemberAge, command);
                var MaximumCoverMultiple = DocHeaderUtilityILAS.GetMaximumCoverMultiple(doc, CM, MemberAge, command);

                // As in AfterUpdate, the bounds apply only when they differ. Example: with a
                // minimum of 6, a CM of 5 is raised to 6 and the sum covered becomes 72000.
                if (MinimumCoverMultiple != MaximumCoverMultiple)
                {
                    if (CM < MinimumCoverMultiple)
                    {
                        // CM is raised to the minimum, and the new sum covered is computed from
                        // the raised CM.
                        CM = MinimumCoverMultiple;
                        var NewSumCovered = BasicContribution * DocHeaderUtilityILAS.GetPaymentModeVal(doc) * CM;
                        SetColumnValue(record, "SUM_COVERED", NewSumCovered.ToString() ?? "");
                        SetColumnValue(record, "SUM_COVERED_MODAL", NewSumCovered.ToString() ?? "");
                        doc.SumCoveredModal = NewSumCovered;
                    }

                    // The raise above leaves CM at the minimum, so only a CM that started above
                    // the maximum reaches this throw.
                    if (CM > MaximumCoverMultiple) throw new CustomException("Not A Valid Contribution, Cover Multiple Value (" + CM + ") Not Allowed in Product with Member Age " + MemberAge);
                }

                // COVER_MULTIPLE receives the double as text in the current culture's format, so a
                // derived value such as 5.5 is written with its fraction.
                SetColumnValue(record, "COVER_MULTIPLE", CM.ToString() ?? "");
            }
        }
    }
}
