/*
 * Static helpers for claim intimation. They check that the claim period is open, read values from
 * a record's parallel COLS/VALS arrays, and obtain claim and reference numbers. For numbering, a
 * PostingDataModel is filled with five fixed claim columns and handed to NumberGenerationService
 * together with the claim model. The static key fields name the numbering series that callers pass
 * in.
 */
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.Setups;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class ClaimIntimationUtility
    {
        public static string RefNoKey = "";
        public static string MasterRefNoKey = "";
        public static string DocNoKey = "CLAIM_NO";

        #region PERIOD

        /// <summary>
        /// This Method Is For Getting Period Information 
        /// </summary>
        public static PeriodSetupDataModel GetPeriodInfo(int OrgId, int BranchId, int ApplicationId, string IssueDate, OracleCommand command)
        {
            return DocHeaderUtility.GetPeriodInfo(OrgId, BranchId, ApplicationId, IssueDate, command);
        }

        /// <summary>
        /// Throws when the period is closed for claims or claims have not yet started.
        /// </summary>
        public static void CheckForPeriodOpen(PeriodSetupDataModel model)
        {
            if (model.IsClaimClosed || model.IsClaimNotStarted)
                throw new CustomException("Claim Period is either closed or not started");
        }

        /// <summary>
        /// Reads the period for the given organisation, branch, application and date, then applies
        /// the check above.
        /// </summary>
        public static void CheckForPeriodOpen(int OrgId, int BranchId, int ApplicationId, string IssueDate, OracleCommand command)
        {
            PeriodSetupDataModel PeriodInfo = GetPeriodInfo(OrgId, BranchId, ApplicationId, IssueDate, command);
            CheckForPeriodOpen(PeriodInfo);
        }
        #endregion

        #region COLUMNS

        /// <summary>
        /// COLS and VALS are parallel arrays. The first exact, case-sensitive name match returns
        /// the value at the same index, and no match returns null.
        /// </summary>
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
            // The position of each name must match the value filled at the same index below. Note
            // that CLAIM_REFERENCE_NO is filled from ClaimRegNo.
            string[] normalCols = new string[] { "ORG_ID", "BRANCH_ID", "SUB_PRODUCT_CODE", "CLAIM_NO", "CLAIM_REFERENCE_NO" };

            string[] normalVals = new string[normalCols.Length];
            normalVals[0] = DocObj.OrgId.ToString();
            normalVals[1] = DocObj.BranchId.ToString();
            normalVals[2] = DocObj.SubProductCode;
            normalVals[3] = DocObj.ClaimNo;
            normalVals[4] = DocObj.ClaimRegNo;

            model.COLS = normalCols;
            model.VALS = normalVals;
        }

        public static string GetNewDocNo(ClaimRegistrationDataModel model, OracleCommand command)
        {
            // A new posting model is built on every call, so the numbering columns always reflect
            // the model's current fields.
            PostingDataModel postingModel = new PostingDataModel();
            FillModel(postingModel, model);
            return NumberGenerationService.GetNewNumber(model, postingModel, command);
        }

        public static string GetRefNo(ClaimRegistrationDataModel model, string key)
        {
            PostingDataModel postingModel = new PostingDataModel();
            FillModel(postingModel, model);
            return NumberGenerationService.GetNewRefNo(model, postingModel, key);
        }


        #endregion

        #region COMMON

        /// <summary>
        /// Each column name found in the expression is replaced by its value as a quoted literal,
        /// working in COLS order. For example, COLS ["CLAIM_NO"] and VALS ["C'1"] turn "X =
        /// CLAIM_NO" into "X = 'C''1'". A null value becomes an empty literal. A name that also
        /// occurs inside a longer name is replaced there too.
        /// </summary>
        public static string ReplacePlaceHolders(ClaimRegistrationDataModel model, string ExpressionValue)
        {
            for (int i = 0; i < model.COLS.Length; i++)
                ExpressionValue = ExpressionValue.Replace(model.COLS[i], "'" + (model.VALS[i] ?? "").Replace("'", "''") + "'");

            return ExpressionValue.Trim();
        }
        #endregion
    }
}
