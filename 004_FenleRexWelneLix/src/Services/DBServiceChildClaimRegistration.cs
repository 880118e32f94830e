/*
 * Handles the save, update and delete hooks of a claim registration row. BeforeSave builds a
 * ClaimRegistrationDataModel from the record and validates the event and reporting dates. It may
 * swap the reporting date for one from the frozen-period lookup and checks that the period is
 * open. It then derives CLAIM_YEAR, the claim number and the registration reference number,
 * writing all three back onto the record. AfterSave and AfterUpdate rebuild the model, validate
 * the dates again, seed required-document rows only when the claim has none, and update the issue
 * count. BeforeDelete removes the claim's benefit and document child rows through the same
 * command.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.ClaimEntity;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.Setups;
using System;
using System.Linq;
using System.Text;
using System.Web;

using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Utils;


namespace FenleRex.WelneLix.Services {
    public class DBServiceChildClaimRegistration : DBService {

        /// <summary>
        /// Shared by the after-save and after-update paths for seeding required attachments and
        /// updating the issue count.
        /// </summary>
        ClaimUtilityService utilService = new ClaimUtilityService();

        public override void BeforeSave(SaveDataModel record, OracleCommand command) {

            ClaimRegistrationDataModel claimRegistration = ClaimRegistrationService.GetDocObjForDBService(record);

            claimRegistration.EventDate = GetColumnValue(record, "EVENT_DATE");

            claimRegistration.ReportingDate = GetColumnValue(record, "REPORTING_DATE");

            // Runs before any period lookup, so a missing or reversed date stops the save before
            // numbers are generated.
            ValidateEventAndReportingDate(claimRegistration.EventDate, claimRegistration.ReportingDate);

            string dueDateAndReportingDate =
            PeriodSetupService.GetFreezedPeriodDateClaim(claimRegistration.OrgId, claimRegistration.BranchId, claimRegistration.AppId, claimRegistration.ReportingDate, command);

            // A non-empty result replaces the reporting date on the model, so the period check,
            // claim year and numbers below all use it; an empty result keeps the entered date.
            if (!string.IsNullOrEmpty(dueDateAndReportingDate))
                claimRegistration.ReportingDate = dueDateAndReportingDate;

            PeriodSetupDataModel PeriodData = DocHeaderUtility.GetPeriodInfo(claimRegistration.OrgId, claimRegistration.BranchId,

               claimRegistration.AppId, claimRegistration.ReportingDate, command);

            ClaimRegistrationUtility.CheckForPeriodOpen(PeriodData);

            // Takes the year part of the dd/MM/yyyy reporting date as a string; CLAIM_YEAR is set
            // on the model before GetNewDocNo receives it.
            claimRegistration.CLAIM_YEAR = claimRegistration.ReportingDate.ToDateTime("dd/MM/yyyy").Value.Year.ToString() ?? "";

            SetColumnValue(record, "CLAIM_YEAR", claimRegistration.CLAIM_YEAR);

            claimRegistration.ClaimNo = ClaimRegistrationUtility.GetNewDocNo(claimRegistration, command);

            string refKey = string.Empty;
            // Group health is tested first, then individual takaful, so a claim flagged as both
            // uses the group health key; any other claim uses the general key.
            if (claimRegistration.IsGroupHealth) refKey = ClaimRegistrationUtility.GHRefNoKey;
            else if (claimRegistration.IsIndividualTakaful) refKey = ClaimRegistrationUtility.ILRefNoKey;
            else refKey = ClaimRegistrationUtility.RefNoKey;

            claimRegistration.ClaimRegNo = ClaimRegistrationUtility.GetRefNo(claimRegistration, refKey);

            // The generated numbers are copied onto the record so the row being saved carries
            // them.
            SetColumnValue(record, "CLAIM_NO", claimRegistration.ClaimNo);


            SetColumnValue(record, "CLAIM_REGISTRATION_NO", claimRegistration.ClaimRegNo);
        }

        //After Save
        public override void AfterSave(SaveDataModel record, OracleCommand command) {

            ClaimRegistrationDataModel claimRegistration = ClaimRegistrationService.GetDocObjForDBService(record);

            claimRegistration.EventDate = GetColumnValue(record, "EVENT_DATE");

            claimRegistration.ReportingDate = GetColumnValue(record, "REPORTING_DATE");

            ValidateEventAndReportingDate(claimRegistration.EventDate, claimRegistration.ReportingDate);

            claimRegistration.PolicyNo = GetColumnValue(record, "POLICY_NO");

            claimRegistration.InsuredId = GetColumnValue(record, "INSURED_ID");

            claimRegistration.LossType = GetColumnValue(record, "LOSS_TYPE");

            // Uses the POLICY_NO, INSURED_ID and LOSS_TYPE read just above; document rows are
            // added only when none exist yet for the claim.
            SaveClaimRequiredDocuments(claimRegistration, command);

            this.utilService.UpdateIssueCount("CLAIM_REGISTRATION_T", claimRegistration, command);
        }

        //After Update

        public override void AfterUpdate(SaveDataModel record, OracleCommand command) {

            ClaimRegistrationDataModel claimRegistration = ClaimRegistrationService.GetDocObjForDBService(record);

            claimRegistration.EventDate = GetColumnValue(record, "EVENT_DATE");

            claimRegistration.ReportingDate = GetColumnValue(record, "REPORTING_DATE");

            ValidateEventAndReportingDate(claimRegistration.EventDate, claimRegistration.ReportingDate);

            claimRegistration.PolicyNo = GetColumnValue(record, "POLICY_NO");

            claimRegistration.InsuredId = GetColumnValue(record, "INSURED_ID");

            claimRegistration.LossType = GetColumnValue(record, "LOSS_TYPE");

            // Because SaveClaimRequiredDocuments skips claims that already have document rows,
            // repeated updates do not add them twice.
            SaveClaimRequiredDocuments(claimRegistration, command);

            this.utilService.UpdateIssueCount("CLAIM_REGISTRATION_T", claimRegistration, command);

        }

        //Before Delete

        public override void BeforeDelete(SaveDataModel record, OracleCommand command) {

            ClaimRegistrationDataModel claimRegistration = ClaimRegistrationService.GetDocObjForDBService(record);

            // Child benefit and document rows are removed with the claim's key parameters, inside
            // the same command, in the before-delete hook.
            DB.DeleteRecord("TK_CLAIM_REQUEST_BENEFITS_T", claimRegistration.GetWhereParams, command);

            DB.DeleteRecord("TK_CLAIM_REGIS_DOCUMENTS_T", claimRegistration.GetWhereParams, command);


        }

        public void SaveClaimRequiredDocuments(ClaimRegistrationDataModel record, OracleCommand command) {

            StringBuilder query = new StringBuilder("select * from TK_CLAIM_REGIS_DOCUMENTS_T ");

            // The where clause and the bound values both come from GetWhereParams, so they name
            // the same claim key.
            query.Append(DB.GetWhereFromParam(record.GetWhereParams));

            DataTable table = DB.ExecuteQuery(query.ToString(), record.GetWhereParams, command);


            if (table.Rows.Count == 0) {

                ClaimIntimationDataModel claimIntt = new ClaimIntimationDataModel();

                claimIntt.OrgId = record.OrgId;

                claimIntt.BranchId = record.BranchId;

                claimIntt.AppId = record.AppId;

                claimIntt.ClaimNo = record.ClaimNo;

                claimIntt.CLAIM_YEAR = record.CLAIM_YEAR;

                claimIntt.SubProductCode = record.SubProductCode;

                // Convert.ToInt32 turns a null LOSS_TYPE into 0 and throws FormatException on
                // non-numeric text.
                claimIntt.LOSS_TYPE = Convert.ToInt32(record.LossType);

                utilService.SaveRequiredAttachments(claimIntt, command, "TK_CLAIM_REGIS_DOCUMENTS_T");

            }
        }

        public void ValidateEventAndReportingDate(string EventDate, string ReportingDate) {

            if (string.IsNullOrEmpty(EventDate))
                throw new CustomException("Please Enter Event Date");

            if (string.IsNullOrEmpty(ReportingDate))
                throw new CustomException("Please Enter Reporting Date");

            // Only an event date strictly later than the reporting date fails, so equal dates
            // pass; both strings are read as dd/MM/yyyy.
            if (EventDate.ToDateTime("dd/MM/yyyy").Value > ReportingDate.ToDateTime("dd/MM/yyyy").Value)
                throw new CustomException("Reporting Date can't be before event date");
        }
    }
}
