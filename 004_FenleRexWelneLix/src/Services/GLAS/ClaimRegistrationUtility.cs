/*
 * Static helpers for claim registration and intimation. They cover the period-open check, column
 * lookup and claim numbering. Numbering builds a PostingDataModel that depends on the claim. Group
 * health claims get seven columns ending in CLAIM_YEAR. Other claims get eight, with LOSS_TYPE set
 * to "DT" or "DS" according to a database lookup of whether the loss type maps to a death benefit.
 * That model and a numbering key are passed to NumberGenerationService.
 */
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.Setups;
using Oracle.ManagedDataAccess.Client;
namespace FenleRex.WelneLix.Services.GLAS
{
    public class ClaimRegistrationUtility
    {
        /// <summary>
        /// Keys that callers pass to GetRefNo to choose a reference-number series.
        /// </summary>
        public static string RefNoKey = "CLAIM_REFERENCE";
        public static string GHRefNoKey = "GH_CLAIM_REFERENCE";
        public static string MasterRefNoKey = "";
        public static string DocNoKey = "CLAIM_NO";
        public static string ILRefNoKey = "IL_CLAIM_REFERENCE";

        #region PERIOD

        /// <summary>
        /// This Method Is For Getting Period Information 
        /// </summary>
        public static PeriodSetupDataModel GetPeriodInfo(int OrgId, int BranchId, int ApplicationId, string IssueDate, OracleCommand command)
        {
            return DocHeaderUtility.GetPeriodInfo(OrgId, BranchId, ApplicationId, IssueDate, command);
        }

        public static void CheckForPeriodOpen(PeriodSetupDataModel model)
        {
            if (model.IsClaimClosed || model.IsClaimNotStarted)
                throw new CustomException("Claim Period is either closed or not started");
        }

        public static void CheckForPeriodOpen(int OrgId, int BranchId, int ApplicationId, string IssueDate, OracleCommand command)
        {
            PeriodSetupDataModel PeriodInfo = GetPeriodInfo(OrgId, BranchId, ApplicationId, IssueDate, command);
            CheckForPeriodOpen(PeriodInfo);
        }
        #endregion

        #region COLUMNS

        public static string GetColumnValue(ClaimRegistrationDataModel record, string str)
        {
            for (int i = 0; i < record.COLS.Length; i++)
            {
                if (record.COLS[i] == str) return record.VALS[i];
            }

            return null;
        }
        #endregion

        #region REFNO

        public static void FillModel(PostingDataModel model, ClaimRegistrationDataModel DocObj)
        {
            string[] normalCols = new string[] { "ORG_ID", "BRANCH_ID", "SUB_PRODUCT_CODE", "CLAIM_NO", "CLAIM_REGISTRATION_NO", "APPLICATION_ID", "LOSS_TYPE", "CLAIM_YEAR" };
            string[] Letermcols = new string[] { "ORG_ID", "BRANCH_ID", "SUB_PRODUCT_CODE", "CLAIM_NO", "CLAIM_REGISTRATION_NO", "APPLICATION_ID", "CLAIM_YEAR" };
            // The first six values are the same for both layouts. Index 6 holds CLAIM_YEAR for
            // group health and LOSS_TYPE otherwise.
            int count = DocObj.IsGroupHealth ? Letermcols.Length : normalCols.Length;
            string[] normalVals = new string[count];
            normalVals[0] = DocObj.OrgId.ToString();
            normalVals[1] = DocObj.BranchId.ToString();
            normalVals[2] = DocObj.SubProductCode;
            normalVals[3] = DocObj.ClaimNo;
            normalVals[4] = DocObj.ClaimRegNo;
            normalVals[5] = DocObj.AppId.ToString();
            if (DocObj.IsGroupHealth)
                normalVals[6] = DocObj.CLAIM_YEAR;
            else
            {
                // LossType must parse as an integer. Each fill runs the death-benefit query, so
                // filling a non-group-health claim costs one database call.
                if (IsDeathBenefit(DocObj.OrgId, DocObj.AppId, Convert.ToInt32(DocObj.LossType)))
                    normalVals[6] = "DT";
                else
                    normalVals[6] = "DS";

                normalVals[7] = DocObj.CLAIM_YEAR;

            }


            // The same flag picks both the column array and the value count, which keeps COLS and
            // VALS the same length.
            model.COLS = DocObj.IsGroupHealth ? Letermcols : normalCols;
            model.VALS = normalVals;
        }

        /// <summary>
        /// Same layout as the registration overload, but for an intimation model, with the loss
        /// type read from LOSS_TYPE.
        /// </summary>
        public static void FillModel(PostingDataModel model, ClaimIntimationDataModel DocObj)
        {
            string[] normalCols = new string[] { "ORG_ID", "BRANCH_ID", "SUB_PRODUCT_CODE", "CLAIM_NO", "CLAIM_REGISTRATION_NO", "APPLICATION_ID", "LOSS_TYPE", "CLAIM_YEAR" };
            string[] Letermcols = new string[] { "ORG_ID", "BRANCH_ID", "SUB_PRODUCT_CODE", "CLAIM_NO", "CLAIM_REGISTRATION_NO", "APPLICATION_ID", "CLAIM_YEAR" };
            int count = DocObj.IsGroupHealth ? Letermcols.Length : normalCols.Length;
            string[] normalVals = new string[count];
            normalVals[0] = DocObj.OrgId.ToString();
            normalVals[1] = DocObj.BranchId.ToString();
            normalVals[2] = DocObj.SubProductCode;
            normalVals[3] = DocObj.ClaimNo;
            normalVals[4] = DocObj.ClaimRegNo;
            normalVals[5] = DocObj.AppId.ToString();
            if (DocObj.IsGroupHealth)
                normalVals[6] = DocObj.CLAIM_YEAR;
            else
            {
                if (IsDeathBenefit(DocObj.OrgId, DocObj.AppId, Convert.ToInt32(DocObj.LOSS_TYPE)))
                    normalVals[6] = "DT";
                else
                    normalVals[6] = "DS";

                normalVals[7] = DocObj.CLAIM_YEAR;

            }


            model.COLS = DocObj.IsGroupHealth ? Letermcols : normalCols;
            model.VALS = normalVals;
        }

        public static bool IsDeathBenefit(int OrgId, int AppId, int Loss_type_code)
        {
            // Counts loss-type-to-benefit mappings whose benefit type, for the same organisation
            // and application, is flagged DEATH_BENEFIT = 'Y'. Any count above zero means a death
            // benefit. This runs through DB.ExecuteQuery without the caller's command.
            string query = @"SELECT COUNT(*) FROM LOSS_TYPE_BENEFIT_TYPE_MAP_T a 
            inner join BENEFIT_TYPE_T b on (a.ORG_ID=B.ORG_ID AND A.BENEFIT_NAME=B.BENEFIT_TYPE_CODE AND B.APPLICATION_ID=" + AppId + @")
            WHERE A.ORG_ID=" + OrgId + " AND A.LOSS_TYPE_CODE=" + Loss_type_code + " AND B.DEATH_BENEFIT='Y' and a.application_id=" + AppId;

            if (Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString()) == 0) return false;
            else return true;
        }

        public static bool IsAnnuityBased(int OrgId, int BenefitCode, int AppId)
        {
            // NVL makes a null ANNUITY_TAG read as 'N', so only an explicit 'Y' returns true. With
            // no matching benefit row, Rows[0] throws.
            string query = "SELECT NVL(ANNUITY_TAG,'N') FROM GLAS_BENEFIT_SETUP_T WHERE ORG_ID='" + OrgId + "' AND BENEFIT_CODE='" + BenefitCode + "' AND APPLICATION_ID='" + AppId + "'";

            if (DB.ExecuteQuery(query).Rows[0][0].ToString() == "Y") return true;
            else return false;
        }

        public static string GetNewDocNo(ClaimRegistrationDataModel model, OracleCommand command)
        {
            PostingDataModel postingModel = new PostingDataModel();
            FillModel(postingModel, model);
            // Builds the column layout for this claim and asks NumberGenerationService for the
            // next document number on the caller's command.
            return NumberGenerationService.GetNewNumber(model, postingModel, command);
        }

        public static string GetNewDocNo(ClaimIntimationDataModel model, OracleCommand command)
        {
            PostingDataModel postingModel = new PostingDataModel();
            FillModel(postingModel, model);
            return NumberGenerationService.GetNewNumber(model, postingModel, command);
        }

        public static string GetRefNo(ClaimRegistrationDataModel model, string key)
        {
            PostingDataModel postingModel = new PostingDataModel();
            FillModel(postingModel, model);
            // The key selects the series, for example RefNoKey or GHRefNoKey, and this call uses
            // no database command.
            return NumberGenerationService.GetNewRefNo(model, postingModel, key);
        }
        public static string GetRefNo(ClaimIntimationDataModel model, string key)
        {
            PostingDataModel postingModel = new PostingDataModel();
            FillModel(postingModel, model);
            return NumberGenerationService.GetNewRefNo(model, postingModel, key);
        }


        #endregion
    }
}
