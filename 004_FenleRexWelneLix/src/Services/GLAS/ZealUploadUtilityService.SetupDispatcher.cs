/*
 * Routes worksheet rows to import routines by setup name, reads worksheets through OLE DB, and
 * checks colon-separated name and value lists against lookup tables. The overload without a
 * command picks a connection string from the file extension and opens a transaction. Inside it,
 * the code sets the model's sheet and setup names, fills model.dt through GetData, and then calls
 * the overload that takes a command. That overload passes the same command to the chosen routine.
 * The model is changed in place between these calls, and the RowCounter field set by the routines
 * is read when an error is reported. CheckTaxCode and CheckMandatoryDimensions run their queries
 * through a command supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using System.Linq.Expressions;
using System.IO;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.GLApp;
using System.Globalization;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// These instance fields are shared by every part of this partial class. Their initializers
        /// run each time the service is constructed, so one new service also creates one instance
        /// of each helper service below.
        /// </summary>
        CultureInfo culture = new CultureInfo("en-US");
        /// <summary>
        /// The helper services are created once per service instance, not once per call. Successive
        /// uploads on the same instance reuse the same helper objects.
        /// </summary>
        GLAdviceService AdviceService = new GLAdviceService();
        ProvisionalReceiptILService PrIlService = new ProvisionalReceiptILService();
        ProvisionalReceiptService PrGlService = new ProvisionalReceiptService();
        CommonParamsILASService iLASService = new CommonParamsILASService();
        IllustrationService _IllustrationService = new IllustrationService();

        /// <summary>
        /// Sends one worksheet's rows to the import routine chosen by setup name. Every routine
        /// receives the caller's command, so all of them write inside the same transaction.
        /// </summary>
        public void UploadItems(UploadUtilityDataModel model, OracleCommand command)
        {
            // The model is copied into locals on entry. The overload below changes
            // model.SetupName, SheetName and dt between calls and then calls this method again, so
            // each dispatch sees the values set just before it.
            var org = model.Org;
            // Only the exact string "Y" turns on append mode. Null, lower-case "y" or any other
            // value means false.
            var appendRecords = model.AppendRecords == "Y" ? true : false;
            var setupName = model.SetupName;
            // ExtraUploadValues is passed on without parsing, and each routine splits it in its
            // own way. For example, the rating header upload reads "main,sub" product codes, while
            // the rating bands upload needs four parts.
            var ExtraUploadValues = model.ExtraUploadValues;
            // Only dt is handed to the routines below. A second table read into model.dt_1 is not
            // among the arguments passed here.
            var dt = model.dt;

            // Setup names are matched exactly, case and spacing included. The sheet name is used
            // as the setup name in multi-sheet uploads, so a name with no branch here is skipped
            // silently and nothing fails.
            if (setupName == "Voucher Type")
            {
                // Routines with no extra context take the org, table, append flag and command.
                // Others also take ExtraUploadValues, which some branches pass second and others
                // pass last, after the command.
                UploadVoucherType(org, dt, appendRecords, command);
            }
            else if (setupName == "Claim Required Documents")
            {
                UploadClaimRequiredDocuments(org, dt, appendRecords, command);
            }
            else if (setupName == "Claim Live Data")
            {
                UploadCLaimLiveData(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Claim Benefit Live Data")
            {
                UploadClaimBenefitLiveData(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Claim Retention Live")
            {
                UploadClaimRetentionLiveData(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Claim Assessment Live Data")
            {
                UploadClaimAssessmentLiveData(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Claim Settlement Live Data")
            {
                UploadClaimSettlementLiveData(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Agent Partner Branch")
            {
                // This is the only branch that takes ids straight from the model, here the partner
                // and agent ids, rather than from ExtraUploadValues.
                UploadAgentPartnerBranch(org, model.PartnerId, model.AgentId, dt, appendRecords, command);
            }
            else if (setupName == "Advice Type")
            {
                UploadAdviceType(org, dt, appendRecords, command);
            }
            else if (setupName == "Competency List")
            {
                UploadCompetencyDetail(org, dt, appendRecords, command);
            }
            else if (setupName == "Regime Setup")
            {
                UploadRegimeSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Tax Setup")
            {
                UploadTaxSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Tax Jusrisdictions Setup")
            {
                // Names are compared ordinally, so this spelling, like "Claim Cancallation Reason
                // Setup" and "Attendence Machine Log", must appear exactly so in the setup name or
                // sheet tab.
                UploadTaxJusrisdictionsSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Tax Detail Setup")
            {
                UploadTaxDetailSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Cost Center Setup")
            {
                UploadCostCenterSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Sub Ledger Type")
            {
                UploadSubLedgerTypeSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Client Setup")
            {
                UploadClientSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Client Profile Setup")
            {
                UploadClientProfileSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Bank Setup")
            {
                UploadBankSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Branch Setup")
            {
                UploadBranchSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Bank Account Setup")
            {
                UploadBankAccountSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Cheque Series Setup")
            {
                UploadChequeSeriesSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Chart of Account Setup")
            {
                UploadChartofAccountSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Occupation Setup")
            {
                UploadOccupationSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Benefit Mapping Occupation Setup")
            {
                UploadBenefitMappingOccupationSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Document Reference Setup Detail")
            {
                UploadDRSetupDetail(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Vehicle Model Setup")
            {
                UploadVMSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Service Provider Setup")
            {
                UploadServiceProviderSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Medical Test Tariff")
            {
                // Here ExtraUploadValues comes after the command. The partner setups, bulk
                // knock-off, bulk illustration, bulk PR and filer list branches use the same
                // argument order.
                UploadMedicalTestTarifSetup(org, dt, appendRecords, command, ExtraUploadValues);
            }
            else if (setupName == "Relation Setup")
            {
                UploadRelationSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Disease Setup")
            {
                UploadDiseaseSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Benefit Setup")
            {
                UploadBenefitSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Scheme Setup")
            {
                UploadSchemeSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Charges Setup")
            {
                UploadChargesSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Income Band Setup")
            {
                UploadIncomeBandSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Fund Setup")
            {
                UploadFundSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Fund Detail Setup")
            {
                UploadFundDetailSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Document Type Setup")
            {
                UploadDocumentTypeSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Takaful Type Setup")
            {
                UploadTakafulTypeSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Currency Setup")
            {
                UploadCurrencySetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Country Setup")
            {
                UploadCountrySetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Loss Type Setup")
            {
                UploadLossTypeSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Tariff Setup")
            {
                UploadTariffSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Claim Reopen Setup")
            {
                UploadClaimReopenSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Claim Cancallation Reason Setup")
            {
                UploadClaimCancallationReasonSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Claim Reporting Channel Setup")
            {
                UploadClaimReportingChannelSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Medical Expense Setup")
            {
                UploadMedicalExpenseSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Expense Margin Setup")
            {
                UploadExpenseMarginSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Payment Mode Loading Setup")
            {
                UploadPaymentModeLoadingSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Exclusion Setup")
            {
                UploadExclusionSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Condition Setup")
            {
                UploadConditionSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Rate Type Setup")
            {
                UploadRateTypeSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Mortality Rate Setup")
            {
                UploadMortalityRateSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Rider Setup")
            {
                UploadRiderSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Reinsurer Setup")
            {
                UploadReinsurerSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Accounting Matrix Setup")
            {
                UploadAccountingMatrixSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Account Detail Setup")
            {
                UploadAccountDetailSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Value Set Setup")
            {
                UploadValueSetSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Requirement Setup")
            {
                UploadRequirementSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Requirement Detail Setup")
            {
                UploadRequirementDetailsSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Agency Setup")
            {
                UploadAgencySetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Agency Structure Setup")
            {
                UploadAgencyStructureSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "City Setup")
            {
                UploadCitySetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Line Of Buiseness Setup")
            {
                UploadLOBSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "INSURANCE NEED SETUP")
            {
                // This name is entirely upper case. Because matching is case-sensitive, a tab
                // named "Insurance Need Setup" would match no branch.
                UploadINSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Check List Question Setup")
            {
                UploadCLQSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Checklist Factor Setup")
            {
                UploadCFSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Document Status Setup (Status Setup)")
            {
                // These two names differ only in the bracketed suffix, and each one goes to its
                // own routine.
                UploadDSSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Document Status Setup (Transaction Type Mapping)")
            {
                UploadDSMappingSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Allocation Transaction Type")
            {
                UploadATTSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Decision Setup")
            {
                UploadDecisionSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Doc Printing Setup")
            {
                UploadDPSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "ICD Setup")
            {
                UploadICDSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Insured Items")
            {
                // The insured-items routines receive an empty string in place of the organisation.
                UploadInsuredItems("", ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Insured Items Monthly")
            {
                UploadInsuredItemsMonthly("", ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "GH Insured Items")
            {
                UploadGHInsuredItems("", ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Benefit Contribution")
            {
                UploadBenefitContribution(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Branchwise Discount")
            {
                UploadBranchWiseDiscount(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Global Benefit Contribution")
            {
                UploadGlobalBenefitContribution(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Bulk Acceptance")
            {
                // This branch calls a process routine rather than an Upload method. It gets the
                // same arguments and the caller's command, so its writes fall in the same
                // transaction as the other sheets.
                BulkAcceptanceProcess(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Agent Setup")
            {
                UploadAgentSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Agent Hierarchy Setup")
            {
                UploadAgentHierarchySetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Sub Product Setup")
            {
                UploadSubProductSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Benefit Mapping Setup")
            {
                UploadBenefitMappingSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Benefit Rates Setup")
            {
                UploadBenefitRatesSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Exclusion Mapping Setup")
            {
                UploadExclusionMappingSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Condition Mapping Setup")
            {
                UploadConditionMappingSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Charges Mapping Setup")
            {
                UploadChargesMappingSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Payment Mode Setup")
            {
                UploadPaymentModeSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Cover Map Setup")
            {
                UploadCoverMapSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Fund Mapping Setup")
            {
                UploadFundMappingSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Takaful Rates Setup")
            {
                UploadTakafulRatesSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Service Params Detail Setup")
            {
                UploadGenParamsDetail(org, dt, appendRecords, command);
            }
            else if (setupName == "Rating Class Setup")
            {
                UploadRatingSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Header")
            {
                // The voucher entry names are short tokens such as "Header", "SL" and
                // "Single_Detail". In a multi-sheet workbook, a tab with one of these exact names
                // is dispatched as a voucher entry.
                BulkUploadVoucherEntryHeader(org, dt, appendRecords, command);
            }
            else if (setupName == "Bulk_Voucher")
            {
                BulkUploadVoucherEntryHeaderDetailSL(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Single_Voucher")
            {
                BulkUploadVoucherEntryDetailSL(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "SL")
            {
                BulkUploadVoucherEntrySL(org, dt, appendRecords, command);
            }
            else if (setupName == "Single_Detail")
            {
                SingleUploadVoucherEntryDetail(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Single_SL")
            {
                SingleUploadVoucherEntrySL(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Benefit Mortality Rate Setup")
            {
                UploadBenefitMortalityRateSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Benefit Mortality Rate Setup With Indexation")
            {
                UploadBenefitMortalityRateSetupWithIndexation(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Extra Mortality Rate Occupational Class Loading")
            {
                UploadExtraMortalityRateOccupationalClassLoadingSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Extra Mortality Rate Rating Class Wise Loading")
            {
                UploadExtraMortalityRateRatingClassWiseLoadingSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Extra Mortality Rate Country Wise Loading")
            {
                UploadExtraMortalityRateCountryWiseLoadingSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Product Wise Rates")
            {
                UploadProductWiseRatesSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Indexation Rate Contribution Rate")
            {
                UploadIndexationRateContributionRateSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Indexation Rate Sum Assured Rate")
            {
                UploadIndexationRateSumAssuredRateSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Commission Wise Rates Detail")
            {
                UploadSubProductCommissionWiseRatesDetail(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Age Wise Rate Setups")
            {
                UploadAgeWiseRates(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Treaty Medical Requirement")
            {
                UploadTreatyMedicalRequirementSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Product Setup Medical Requirement")
            {
                // UploadProductSetupMedicalRequirementSetup reads the first two comma parts of
                // ExtraUploadValues as main and sub product codes. Its replace mode deletes only
                // the rows for that pair.
                UploadProductSetupMedicalRequirementSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Course Team")
            {
                UploadCourseTeam(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Quizz Question")
            {
                UploadQuizzQuestion(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Question Answers")
            {
                UploadQuestionAnswer(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Question Bank Questions")
            {
                UploadQuestionBankQuestion(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Question Bank Answers")
            {
                UploadQuestionBankAnswer(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Rating Header")
            {
                // The three rating setups build on each other. Rating Header creates header ids.
                // Rating Bands takes an existing header id and benefit code from
                // ExtraUploadValues, and Rating Sub Detail also takes a band id from there, so the
                // extra values must name rows that already exist.
                UploadRatingHeader(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Rating Bands")
            {
                UploadRatingBands(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Rating Sub Detail")
            {
                UploadRatingSubDetail(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Employment Setup")
            {
                // The employment routine uses all of ExtraUploadValues, unsplit, as the employment
                // class id.
                UploadEmploymentSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Attendence Machine Log")
            {
                // When the model's setup name is still this value after the transaction, the
                // overload below also runs the attendance update procedure.
                UploadAttendenceMachineLog(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Leave Count Setup")
            {
                UploadLeaveCount(org, dt, appendRecords, command);
            }
            else if (setupName == "Advice Detail")
            {
                SingleUploadAdviceEntryDetail(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Advice SL")
            {
                SingleUploadAdviceEntrySL(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Bulk Receipt GL")
            {
                // Receipt and clearance uploads come in two routines each. Names ending in "GL" go
                // to the PRGL routines, and the plain names go to the PRIL routines.
                BulkReceiptUploadPRGL(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Bulk Receipt")
            {
                BulkReceiptUploadPRIL(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Bulk Clearance")
            {
                BulkClearanceUploadPRIL(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Bulk Clearance GL")
            {
                BulkClearanceUploadPRGL(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Partner Branches Setup")
            {
                UploadPartnerBranches(org, dt, appendRecords, command, ExtraUploadValues);
            }
            else if (setupName == "Partner Group Setup")
            {
                UploadPartnerGroup(org, dt, appendRecords, command, ExtraUploadValues);
            }
            else if (setupName == "Partner Region Setup")
            {
                UploadPartnerRegion(org, dt, appendRecords, command, ExtraUploadValues);
            }
            else if (setupName == "Partner Area Setup")
            {
                UploadPartnerArea(org, dt, appendRecords, command, ExtraUploadValues);
            }
            else if (setupName == "Bulk KnockOff")
            {
                UploadBulkKnockOff(org, dt, appendRecords, command, ExtraUploadValues);
            }
            else if (setupName == "Document Reference No Setup")
            {
                UploadDRNSetup(org, ExtraUploadValues, dt, appendRecords, command);
            }
            else if (setupName == "Alteration Type Setup")
            {
                UploadATSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Occupation Group")
            {
                UploadOccupationGroupSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Medical Test Setup")
            {
                UploadMedicalTestSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Industry Setup")
            {
                UploadIndustrySetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Financial Setup")
            {
                UploadFinancialSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Process Reason Setup")
            {
                UploadProcessReasonSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Financial Priorities Setup")
            {
                UploadFinancialPrioritiesSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Settlement Type Setup")
            {
                UploadSettlementTypeSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Deduction Type Setup")
            {
                UploadDeductionTypeSetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Non Financial Activity Setup")
            {
                UploadNonFinancialActivitySetup(org, dt, appendRecords, command);
            }
            else if (setupName == "Partner Referee Setup")
            {
                UploadPartnerReferee(org, dt, appendRecords, command, ExtraUploadValues);
            }
            else if (setupName == "Bulk Illustration")
            {
                // "Bulk Illustration" is handled by UploadBulkPos, so the routine name does not
                // follow the setup name here.
                UploadBulkPos(org, dt, appendRecords, command, ExtraUploadValues);
            }
            else if (setupName == "Bulk PR")
            {
                UploadBulkPR(org, dt, appendRecords, command, ExtraUploadValues);
            }
            else if (setupName == "Upload Filer List")
            {
                // No else branch follows this last test, so a name that matches nothing returns
                // without touching the table or the command.
                UploadFilerList(org, dt, appendRecords, command, ExtraUploadValues);
            }
        }

        /// <summary>
        /// Reads one worksheet, named by model.SheetName, into a DataTable using the given OLE DB
        /// connection string. Callers set SheetName before each call, and the returned table
        /// replaces model.dt or model.dt_1.
        /// </summary>
        public DataTable GetData(UploadUtilityDataModel model, string conString)
        {
            // This empty table is overwritten by the reader's result, so the method returns
            // whatever ExcelSheetReader produced.
            DataTable dt = new DataTable();
            // The sheet name is placed inside square brackets in the OLE DB query, so a bracket in
            // the name would end the identifier early. Such names are rejected before any
            // connection is opened.
            if (model.SheetName != null && model.SheetName.IndexOfAny(new[] { '[', ']' }) >= 0)
            {
                throw new CustomException("Invalid sheet name: " + model.SheetName);
            }
            // A null SheetName skips the bracket check and reaches the reader unchanged.
            dt = ExcelSheetReader.ReadSheetFromOleDb(conString, model.SheetName);

            return dt;
        }

        /// <summary>
        /// Builds the workbook connection string and runs every sheet in one Oracle transaction. A
        /// failure in any sheet therefore leaves none of them committed. The error reports the
        /// sheet being read and the last row counter value.
        /// </summary>
        public void UploadItems(UploadUtilityDataModel model)
        {
            // These locals are taken before the transaction. Only CurrentSheetName changes later.
            // The check after the transaction reads model.SetupName, not setupName, because the
            // body rewrites the model.
            var org = model.Org;
            var appendRecords = model.AppendRecords == "Y" ? true : false;
            var setupName = model.SetupName;
            var ExtraUploadValues = model.ExtraUploadValues;
            var dt = model.dt;
            var CurrentSheetName = model.SheetName;
            string conString = String.Empty;
            // Path.GetExtension keeps the dot and the file's own letter case. For example,
            // "BOOK.XLSX" gives ".XLSX", which matches neither ordinal check below.
            string Extension = Path.GetExtension(model.filePath);
            conString = string.Empty;
            // The provider string is picked by file extension. Any extension other than ".xls" or
            // ".xlsx" leaves conString empty, so GetData fails when it opens the connection.
            if (Extension == ".xls")
            {
                // This line sits outside the try block. If the named entry is missing from
                // configuration, the indexer returns null, reading ConnectionString throws, and
                // the error escapes without the sheet and row message.
                conString = System.Configuration.ConfigurationManager.ConnectionStrings["Excel03ConString"].ConnectionString;
                // The configured connection string must contain a {0} placeholder for the file
                // path.
                conString = string.Format(conString, model.filePath);
            }
            // This is a separate if rather than an else-if. An extension is a single value, so at
            // most one of the two blocks runs.
            if (Extension == ".xlsx")
            {
                conString = System.Configuration.ConfigurationManager.ConnectionStrings["Excel07ConString"].ConnectionString;
                conString = string.Format(conString, model.filePath);
            }
            try
            {
                // The body is a delegate that receives its command from ExecuteTransaction. Every
                // GetData call and every dispatch inside it uses that one command.
                TransactionHandler zth = new TransactionHandler();
                TransactionHandler.TransactionBody tb = delegate (OracleCommand command)
                {
                    // SheetNames is processed in order. A sheet that depends on rows inserted by
                    // an earlier sheet in the same transaction must therefore come after it in the
                    // list.
                    if (model.MultiSheetsUpload)
                    {

                        // Each sheet name also becomes the setup name, so every sheet tab must be
                        // named exactly after a branch in the dispatcher.
                        foreach (string sheet in model.SheetNames)
                        {
                            // AppendRecords and ExtraUploadValues are not changed per sheet. Every
                            // sheet is imported with the same append flag and the same extra
                            // values.
                            CurrentSheetName = sheet;
                            model.SetupName = sheet;
                            model.SheetName = sheet;
                            // CurrentSheetName is updated before this read, so a failure while
                            // reading a sheet is reported against that sheet.
                            model.dt = GetData(model, conString);
                            // This calls the dispatcher overload, which copies the model again, so
                            // the setup name just assigned decides the routine.
                            UploadItems(model, command);
                        }
                    }
                    // This check is not an else-if of the multi-sheet block. The inner guard in
                    // the else branch stops a multi-sheet upload from importing model.SheetName a
                    // second time.
                    if (model.MultiDataSetUpload)
                    {
                        // A multi-dataset upload needs at least two sheet names. The first sheet
                        // names the setup and fills dt; the second fills dt_1. Both tables are
                        // passed to a single dispatch call.
                        CurrentSheetName = model.SheetNames[0].ToString();
                        model.SetupName = model.SheetNames[0].ToString();
                        model.SheetName = model.SheetNames[0].ToString();
                        model.dt = GetData(model, conString);
                        // model.SheetName is left pointing at the second sheet after this call.
                        model.SheetName = model.SheetNames[1].ToString();
                        model.dt_1 = GetData(model, conString);
                        // Dispatch happens once, after both reads. If the second sheet cannot be
                        // read, this branch has imported nothing from the first.
                        UploadItems(model, command);
                    }
                    else
                    {
                        if (!model.MultiSheetsUpload && !model.MultiDataSetUpload)
                        {
                            CurrentSheetName = model.SheetName;
                            // In single-sheet mode, model.SetupName comes from the caller and is
                            // not replaced by the sheet name. The tab can therefore have any name.
                            model.dt = GetData(model, conString);
                            UploadItems(model, command);
                        }

                    }
                };

                // The delegate runs inside ExecuteTransaction. An exception thrown by any import
                // routine reaches the catch below with CurrentSheetName still set to the failing
                // sheet.
                zth.ExecuteTransaction(tb);
                // This procedure runs after the upload transaction and on its own call rather than
                // through the upload command. In a multi-sheet upload, model.SetupName holds the
                // last sheet name, so the procedure runs only when that sheet is the attendance
                // log.
                if (model.SetupName == "Attendence Machine Log")
                    DB.ExecuteSP("HCM.UPDATE_ATTENDANCE_DATA_P", new OracleParameter("P_ORG_ID", Convert.ToInt32(model.Org)));
            }
            catch (Exception ex)
            {
                // Failures from the procedure call above also land here, including Convert.ToInt32
                // on a non-numeric org. They are reported with the last sheet and row even though
                // ExecuteTransaction has already returned.
                LogHelper.WriteError(ex);
                // RowCounter is an instance field that the import routines update. Reusing one
                // service instance carries the last value into the next upload's message.
                LogHelper.WriteError("Error.. in Sheet: " + CurrentSheetName + " at Row No:" + RowCounter + " " + ex.Message);
                // The new exception carries only message text, for example "Error.. in Sheet:
                // Rating Bands at Row No:3 ...". The stack of the caught exception survives only
                // in the first log entry.
                throw new CustomException("Error.. in Sheet: " + CurrentSheetName + " at Row No:" + RowCounter + " " + ex.Message);

            }
        }

        /// <summary>
        /// Validates a list shaped like "TYPE:GLCODE,TYPE:GLCODE" against the chart of accounts for
        /// the organisation. Every entry must contain a colon, or indexing [1] throws. An empty GL
        /// code is not checked. Example: "WHT:1001,GST:" looks up only 1001. If 1001 is absent, the
        /// result is "|WHT is invalid". An empty builder means every given code exists.
        /// </summary>
        public StringBuilder CheckTaxCode(int Org_Id, string TaxCode, OracleCommand command)
        {
            StringBuilder errMessage = new StringBuilder();
            // A null TaxCode throws here. An empty string splits into one empty entry, which has
            // no part [1], so it throws on the next lines.
            String[] TaxCodeandGLCode = TaxCode.Split(',');
            for (int i = 0; i < TaxCodeandGLCode.Length; i++)
            {
                String[] TaxLineDetail = TaxCodeandGLCode[i].Split(':');
                // Entries are not trimmed. For example, "WHT: 1001" looks up " 1001" with a
                // leading space, which matches only a code stored with that space.
                var tax_type = TaxLineDetail[0].ToString();
                // Anything after a second colon is ignored, because only parts 0 and 1 are read.
                // "WHT:1001:X" checks 1001.
                var GLCode = TaxLineDetail[1].ToString();
                if (!String.IsNullOrEmpty(GLCode))
                {
                    // Single quotes in the code are doubled so the value stays inside the SQL
                    // literal.
                    DataTable dt = DB.ExecuteQuery("SELECT COA_CODE,COA_DESC FROM CHART_OF_ACCOUNT_GL_T WHERE ORG_ID=" + Org_Id.ToString() + " AND COA_CODE='" + GLCode.Replace("'", "''") + "'", command);
                    // This is an existence test only: any row for this org and code passes,
                    // whatever its description.
                    if (dt.Rows.Count == 0)
                    {
                        // Each failure adds a "|" prefixed message, so callers can split the text
                        // on "|".
                        errMessage = errMessage.Append("|" + tax_type + " is invalid");
                    }

                }
            }
            // The builder is returned whether or not it is empty. A Length of zero means no listed
            // GL code was missing.
            return errMessage;
        }

        /// <summary>
        /// Takes the same "NAME:VALUE,NAME:VALUE" shape as tax codes and throws on the first
        /// problem. A dimension flagged mandatory must have a non-empty value. A non-empty BU, LOB,
        /// LOCATION, EMPLOYEE, CHANNEL or AGENT value must exist in its lookup table.
        /// </summary>
        public void CheckMandatoryDimensions(string Dimensions, OracleCommand command)
        {
            // This query has no organisation filter, so the mandatory flags are the same for every
            // org. It runs through the caller's command before the input is split.
            DataTable dt = DB.ExecuteQuery("SELECT DIMENSION_NAME FROM DIMENSION_SETUP_T dst WHERE MANDATORY_TAG='Y'", command);
            String[] DimenstionDetail = Dimensions.Split(',');
            // The value lookups sit inside this loop, so they repeat once per mandatory dimension
            // row. When no dimension is flagged mandatory, no value is checked at all.
            foreach (DataRow dr in dt.Rows)
            {
                for (int i = 0; i < DimenstionDetail.Length; i++)
                {
                    // An entry without a colon has only Values[0], so reading Values[1] below
                    // throws IndexOutOfRangeException instead of a CustomException.
                    String[] Values = DimenstionDetail[i].Split(':');
                    String DBDimensionValue = dr[0].ToString();
                    String ExcelDimensionValue = Values[0].ToString();
                    // Only the database name is upper-cased, so names in the sheet must already be
                    // upper case to match. For example, "bu:X" is neither treated as mandatory nor
                    // looked up.
                    if (DBDimensionValue.ToUpper() == ExcelDimensionValue)
                    {
                        // Only emptiness is tested. A value made of spaces counts as present and
                        // then goes on to the lookup below.
                        if (String.IsNullOrEmpty(Values[1].ToString()))
                        {
                            throw new CustomException(Values[0].ToString() + " is empty while it is mandatory");
                        }
                    }
                    // This lookup runs for every non-empty entry, whether or not its dimension is
                    // mandatory. An unknown BU therefore fails even when BU is optional.
                    if (!String.IsNullOrEmpty(Values[1].ToString()))
                    {
                        // Quotes are doubled before the value is placed in the SQL literals below.
                        string dimensionValue = Values[1].ToString().Replace("'", "''");
                        // Names not listed here are accepted without a lookup.
                        switch (ExcelDimensionValue)
                        {
                            case "BU":
                                // The lookup has no organisation filter, so a BU reference that
                                // exists under any org passes. The LOB, channel and agent lookups
                                // below behave the same way.
                                DataTable dt1 = DB.ExecuteQuery("SELECT * FROM BUSINESS_UNIT_T WHERE BU_REF = '" + dimensionValue + "' ", command);
                                if (dt1.Rows.Count == 0)
                                {
                                    throw new CustomException("Please check BU value");
                                }
                                break;
                            case "LOB":
                                DataTable dt2 = DB.ExecuteQuery("SELECT * FROM  LINE_OF_BUSINESS_T WHERE LOB_REF ='" + dimensionValue + "'", command);
                                if (dt2.Rows.Count == 0)
                                {
                                    throw new CustomException("Please check LOB value");
                                }
                                break;
                            case "LOCATION":
                                // LOCATION and EMPLOYEE are both checked against subledger codes,
                                // so any existing SL code passes either one.
                                DataTable dt3 = DB.ExecuteQuery("SELECT * FROM  GL_SUBLEDGER_ACCOUNTS WHERE SL_CODE='" + dimensionValue + "'", command);
                                if (dt3.Rows.Count == 0)
                                {
                                    throw new CustomException("Please check Location value");
                                }
                                break;
                            case "EMPLOYEE":
                                DataTable dt4 = DB.ExecuteQuery("SELECT * FROM  GL_SUBLEDGER_ACCOUNTS WHERE SL_CODE ='" + dimensionValue + "'", command);
                                if (dt4.Rows.Count == 0)
                                {
                                    throw new CustomException("Please check Employee value");
                                }
                                break;
                            case "CHANNEL":
                                DataTable dt5 = DB.ExecuteQuery("SELECT * FROM  AM_DISTRIBUTION_CHANNEL_T WHERE CHANNEL_SHORT_CODE = '" + dimensionValue + "'", command);
                                if (dt5.Rows.Count == 0)
                                {
                                    throw new CustomException("Please check Channel value");
                                }
                                break;
                            // Each failing case throws at once. A bad AGENT value therefore stops
                            // the whole check, and later entries in the list are never examined.
                            case "AGENT":
                                DataTable dt6 = DB.ExecuteQuery("SELECT * FROM  AM_AGENT_T WHERE AGENT_CODE = '" + dimensionValue + "'", command);
                                if (dt6.Rows.Count == 0)
                                {
                                    throw new CustomException("Please check Agent value");
                                }
                                break;

                        }

                    }
                }
            }
        }
    }
}
