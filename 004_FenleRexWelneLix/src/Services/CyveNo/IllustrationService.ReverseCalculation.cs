/*
 * Reads top-up projections and selected funds for an illustration, runs a reverse (goal-seek)
 * calculation against a target cash value, checks that calculation's outcome, rebuilds the medical
 * underwriting requirements, and checks riders for repeated group codes.
 * RunReverseCalculationProcess builds a header model from the calculation record and gets the
 * target from GetTargetCashValue, which throws if no target exists. It then passes that target to
 * GOAL_SEEK_CALCULATOR_P and calls DeleteAndInsertMedicalRequirements. All of these share one
 * OracleCommand, so the procedure call and the requirement rows belong to the same transaction.
 * ValidateReverseCalculation reuses GetTargetCashValue and compares it with the last monthly
 * CASH_VALUE2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using static FenleRex.DordaTia.Utils.TransactionHandler;

namespace FenleRex.WelneLix.Services.CyveNo
{

    public partial class IllustrationService
    {
        /// <summary>
        /// Reads from the monthly detail table. Subquery b sums top-up contribution and allocation
        /// per policy year, so each year shows its yearly total beside the month-12 values of row
        /// a. Years below 10, every fifth year and the policy-term year are returned; for a term of
        /// 22 that gives years 1 to 9, 10, 15, 20 and 22.
        /// </summary>
        public DataTable GetIllustrationTopUpData(IllustrationHeaderDataModel model)
        {

            String sqlqry = "select a.POLICY_YEAR, round(b.TOPUP_CONTRIBUTON,6) TOPUP_CONTRIBUTON,  a.TOPUP_CUMULATIVE, round(b.TOPUP_ALLOCATION_CONTRIBUTION,6) TOPUP_ALLOCATION_CONTRIBUTION, a.TOPUP_CASH_VALUE1,  a.TOPUP_CASH_VALUE2, a.TOPUP_CASH_VALUE3 \r\n" +
                "                , a.TOPUP_CASH_VALUE1 + a.CASH_VALUE1 * (1-NVL(a.SURRENDER_CHARGE_RATE,0)) total_CASH_VALUE1,  a.TOPUP_CASH_VALUE2 + a.CASH_VALUE2 * (1-NVL(a.SURRENDER_CHARGE_RATE,0)) total_CASH_VALUE2\r\n" +
                "                , a.TOPUP_CASH_VALUE3 + a.CASH_VALUE3 * (1-NVL(a.SURRENDER_CHARGE_RATE,0)) total_CASH_VALUE3\r\n" +
                "                FROM TK_ILLUSTRATIONDTL_MONTHLY_T a, \r\n" +
                "                (\r\n\t            SELECT\r\n\t\t            POLICY_YEAR,\r\n\t\t            round(sum(TOPUP_ALLOCATION_CONTRIBUTION), 2) TOPUP_ALLOCATION_CONTRIBUTION,\r\n\t\t            round(sum(TOPUP_CONTRIBUTON), 2) TOPUP_CONTRIBUTON\r\n\t            FROM\r\n\t\t            TK_ILLUSTRATIONDTL_MONTHLY_T " + model.GetWhereCond +
                " group by POLICY_YEAR) b\r\n" +
                "                " + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a") + " AND a.policy_year = b.policy_year AND  (MOD(a.POLICY_YEAR ,5) = 0 OR a.POLICY_YEAR < 10 or a.POLICY_YEAR = '" + model.PolicyTerm.ToString().ToInt32() + "') and a.POLICY_MONTH = 12 ORDER BY a.POLICY_YEAR";

            // Both the outer query and subquery b filter on the model's key, and their bind values
            // come from GetWhereParams.
            return DB.ExecuteQuery(sqlqry, model.GetWhereParams);

        }
        /// <summary>
        /// Reads the yearly POS detail table, so it needs no month filter or yearly sum. It applies
        /// the same year selection and net cash value totals as the monthly query.
        /// </summary>
        public DataTable GetIllustrationTopUpDataYearly(IllustrationHeaderDataModel model)
        {

            String sqlqry = "select POLICY_YEAR,TOPUP_CONTRIBUTON,   TOPUP_CUMULATIVE, TOPUP_CASH_VALUE1,  TOPUP_CASH_VALUE2, TOPUP_CASH_VALUE3 \r\n" +
                "                , TOPUP_CASH_VALUE1 + CASH_VALUE1 * (1-NVL(SURRENDER_CHARGE_RATE,0)) total_CASH_VALUE1,  TOPUP_CASH_VALUE2 + CASH_VALUE2 * (1-NVL(SURRENDER_CHARGE_RATE,0)) total_CASH_VALUE2\r\n" +
                "                , TOPUP_CASH_VALUE3 + CASH_VALUE3 * (1-NVL(SURRENDER_CHARGE_RATE,0)) total_CASH_VALUE3\r\n" +
                "                FROM TK_ILLUSTRATIONDTL_POS  " + DB.GetWhereFromParam(model.GetWhereParams) + "  AND  (MOD(POLICY_YEAR ,5) = 0 OR POLICY_YEAR < 10 or POLICY_YEAR = '" + model.PolicyTerm.ToString().ToInt32() + "')  ORDER BY POLICY_YEAR";

            return DB.ExecuteQuery(sqlqry, model.GetWhereParams);

        }
        /// <summary>
        /// Builds the same query and binds the same parameters as the one-argument overload.
        /// </summary>
        public DataTable GetIllustrationTopUpDataYearly(IllustrationHeaderDataModel model, string illustration_Create_Date)
        {

            String sqlqry = "select POLICY_YEAR,TOPUP_CONTRIBUTON,   TOPUP_CUMULATIVE, TOPUP_CASH_VALUE1,  TOPUP_CASH_VALUE2, TOPUP_CASH_VALUE3 \r\n" +
                "                , TOPUP_CASH_VALUE1 + CASH_VALUE1 * (1-NVL(SURRENDER_CHARGE_RATE,0)) total_CASH_VALUE1,  TOPUP_CASH_VALUE2 + CASH_VALUE2 * (1-NVL(SURRENDER_CHARGE_RATE,0)) total_CASH_VALUE2\r\n" +
                "                , TOPUP_CASH_VALUE3 + CASH_VALUE3 * (1-NVL(SURRENDER_CHARGE_RATE,0)) total_CASH_VALUE3\r\n" +
                "                FROM TK_ILLUSTRATIONDTL_POS  " + DB.GetWhereFromParam(model.GetWhereParams) + "  AND  (MOD(POLICY_YEAR ,5) = 0 OR POLICY_YEAR < 10 or POLICY_YEAR = '" + model.PolicyTerm.ToString().ToInt32() + "')  ORDER BY POLICY_YEAR";

            return DB.ExecuteQuery(sqlqry, model.GetWhereParams);

        }


        /// <summary>
        /// The left outer join keeps every fund share row even when FUND_SETUP_T has no matching
        /// fund; FundDesc and Other_language are then null.
        /// </summary>
        public DataTable GetIllustrationSelectedFunds(IllustrationHeaderDataModel model)
        {

            String sqlqry = "SELECT a.FUND_SHARE AS FundDistribution, f.FUND_DESC  AS  FundDesc,f.OTHER_LANG_DESC  AS Other_language   FROM TK_ILL_POS_FUNDS a\r\n" +
    "            LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE)  " + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a") + " ";

            return DB.ExecuteQuery(sqlqry, model.GetWhereParams);

        }

        /// <summary>
        /// Opens its own transaction and runs the command-based overload inside it, so the
        /// goal-seek procedure and the requirement rows are committed or rolled back together.
        /// </summary>
        public void RunReverseCalculationProcess(IllustrationCalculationDataModel record)
        {

            var transactionHandler = new TransactionHandler();

            TransactionBody body = (OracleCommand command) =>
            {
                RunReverseCalculationProcess(record, command);
            };
            transactionHandler.ExecuteTransaction(body);

        }

        /// <summary>
        /// Needs a command that is already part of a transaction. The steps run in order: find the
        /// target, run the goal-seek procedure, then rebuild the medical requirements from the
        /// header as it stands afterwards.
        /// </summary>
        public void RunReverseCalculationProcess(IllustrationCalculationDataModel record, OracleCommand command)
        {


            // Numeric record fields become strings through + "". This model holds only keys, so
            // GetTargetCashValue reloads the full header when CreationDate is empty.
            var model = new IllustrationHeaderDataModel { OrgId = record.OrgId, BranchId = record.BranchId, MainProductCode = record.MainProductCode, SubProductCode = record.SubProductCode, DocNo = record.DocNo, DocYear = record.DocYear + "", IssueCount = record.IssueCount + "", ApplicationId = record.ApplicationId + "", RefNo = record.RefNo };

            // Throws before the procedure runs when no target is configured, so the procedure
            // never receives a missing target.
            var targetCashValue = GetTargetCashValue(record, model, command);

            String sp = "GOAL_SEEK_CALCULATOR_P";

            // Every value, including the target, goes to the procedure as a string. The search
            // always starts from 0.
            OracleParameter[] spParams =

                {

                        new OracleParameter("@P_ORG_ID", model.OrgId + ""),
                        new OracleParameter("@P_BRANCH_ID", model.BranchId + ""),
                        new OracleParameter("@P_MAIN_PRODUCT_CODE", model.MainProductCode + ""),
                        new OracleParameter("@P_SUB_PRODUCT_CODE", model.SubProductCode + ""),
                        new OracleParameter("@P_ISSUE_COUNT", model.IssueCount + ""),
                        new OracleParameter("@P_DOCUMENT_NO", model.DocNo + ""),
                        new OracleParameter("@P_DOCUMENT_YEAR",model.DocYear + ""),
                        new OracleParameter("@P_APPLICATION_ID", model.ApplicationId + ""),
                        new OracleParameter("@P_TARGET_CASH_VALUE",targetCashValue.Value +""),
                        new OracleParameter("@P_STARTING_VALUE ","0"),


                };

            DB.ExecuteSP(sp, spParams, "update", command);
            // The same command is reused for the text queries that follow, so its type is set back
            // to Text after the procedure call.
            command.CommandType = CommandType.Text;

            DeleteAndInsertMedicalRequirements(model, command);

        }
        /// <summary>
        /// The target year is the database's current year plus POLICY_TERM; with a term of 20 it is
        /// the current year plus 20. That year is used to look up the year-wise target cash value
        /// rate. Returns a value or throws, so it never returns null.
        /// </summary>
        public static double? GetTargetCashValue(IllustrationCalculationDataModel record, IllustrationHeaderDataModel model, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("POLICY_TERM", record.PolicyTerm) };

#pragma warning disable CS0618 // Type or member is obsolete
            String sqlqry = "select to_char(" + DBSyntax.GetSysdateSyntax() + ",'YYYY') + :POLICY_TERM from dual";
#pragma warning restore CS0618 // Type or member is obsolete


            int targetYear = DB.ExecuteQuery(sqlqry, parameters, command).Rows[0][0].ToString().ToInt32();

            // Models built only from keys have no CreationDate, so the full header is loaded by
            // ReferenceKey to get the benefit code and dates.
            if (string.IsNullOrEmpty(model.CreationDate)) model = IllustrationHeaderUtility.GetDocObj(model.ReferenceKey, command);

            var allocObj = new AllocationProcessDataModel
            {
                BasicBenefitCode = model.BasicBenefitCode,

                PolicyYear = targetYear,

                IssueDate = string.IsNullOrEmpty(model.IllustrationEntryDate) ? model.CreationDate : model.IllustrationEntryDate

            };

            // Only the first cell of the returned rate table is read below.
            var (annualRate, ratesTable) = RatingService.GetProductWiseRateWithDT(model.OrgId, model.MainProductCode, model.SubProductCode, allocObj, ProjectGlobalValues.RATE_TYPE_YEAR_WISE_TARGET_CASH_VALUE, command);

            double? targetCashValue = null;

            // An empty rate table or a null first cell leaves the target null, which leads to the
            // exception below naming the target year.
            if (ratesTable.Rows.Count > 0)
            {
                if (ratesTable.Rows[0][0] != DBNull.Value)
                    targetCashValue = ratesTable.Rows[0][0].ToString().ToDouble();
            }

            if (!targetCashValue.HasValue)
                throw new CustomException("Reverse calculation process failed. Target value not found for target year: " + targetYear);

            return targetCashValue;
        }

        /// <summary>
        /// Does nothing unless the calculation type is "A" and the product allows auto or reverse
        /// calculation. It throws if the final monthly cash value is below the target, or if
        /// GOAL_SEEK_LOG_T holds no row for the document.
        /// </summary>
        public static void ValidateReverseCalculation(IllustrationHeaderDataModel model, OracleCommand command)
        {
            var productDetails = ProductSetupService.GetProductInfo(model, command);
            if (model.CalculationType == "A" && (productDetails.AUTO_CALCULATION_TAG == "Y" || productDetails.ALLOW_REVERSE_CALC == "Y"))
            {
                // String key fields are turned into integers so the shared target lookup can be
                // reused.
                var record = new IllustrationCalculationDataModel { OrgId = model.OrgId, BranchId = model.BranchId, MainProductCode = model.MainProductCode, SubProductCode = model.SubProductCode, DocNo = model.DocNo, DocYear = model.DocYear.ToInt32(), IssueCount = model.IssueCount.ToInt32(), ApplicationId = model.ApplicationId.ToInt32(), RefNo = model.RefNo, PolicyTerm = model.PolicyTerm };

                var targetCashValue = GetTargetCashValue(record, model, command);

                var lastCashValue2 = GetLastCashValue(model, command);

                // A last value equal to the target passes. With a target of 500000, a last value
                // of 480000 fails.
                if (lastCashValue2 < targetCashValue.Value)
                    throw new CustomException("Reverse Calculation Failed");

                // A row in GOAL_SEEK_LOG_T for this document is the evidence that the goal-seek
                // procedure ran.
                StringBuilder stb = new StringBuilder(" select 'y' from GOAL_SEEK_LOG_T ");
                stb.Append(model.GetWhereCond);
                var tb2 = DB.ExecuteQuery(stb.ToString(), command);

                if (tb2.Rows.Count == 0)
                    throw new CustomException("Reverse Calculation Failed");
            }
        }

        /// <summary>
        /// Sorts by year and month descending and keeps one row, so it returns CASH_VALUE2 of the
        /// latest month, with null read as 0. If the document has no monthly rows, it throws.
        /// </summary>
        private static double GetLastCashValue(IllustrationHeaderDataModel model, OracleCommand command)
        {
            double lastCashValue = 0;
            StringBuilder stb = new StringBuilder(" select " + DBSyntax.NVL + "(CASH_VALUE2,0) from TK_ILLUSTRATIONDTL_MONTHLY_T ");
            stb.Append(model.GetWhereCond);
            stb.Append(" order by POLICY_YEAR desc,POLICY_MONTH desc fetch next 1 rows only");
            var dsLastCashValue = DB.ExecuteQuery(stb.ToString(), command);

            if (dsLastCashValue.Rows.Count == 0)
                throw new CustomException("Reverse Calculation Failed");

            lastCashValue = Convert.ToDouble(dsLastCashValue.Rows[0][0].ToString());
            return lastCashValue;
        }

        /// <summary>
        /// Reloads the full header by ReferenceKey, so only that key is taken from the model passed
        /// in. It deletes the document's existing medical requirement rows and inserts the current
        /// treaty requirements in their place.
        /// </summary>
        public static void DeleteAndInsertMedicalRequirements(IllustrationHeaderDataModel model, OracleCommand command)
        {

            model = IllustrationHeaderUtility.GetDocObj(model.ReferenceKey, command);

            ProposalEntryService proposalEntryService = new ProposalEntryService();

            DocumentHeaderModelILAS docModel = new DocumentHeaderModelILAS();
            docModel.OrgId = model.OrgId;
            docModel.MainProductCode = model.MainProductCode;
            docModel.SubProductCode = model.SubProductCode;
            docModel.ApplicationId = model.ApplicationId;
            docModel.Age1 = model.Age1;
            docModel.SumCoveredModal = model.SumCoveredModal;
            docModel.CNICNo = model.CNICNo;

            String clientCode = "";
            // A null CNIC is bound as DBNull. CNIC_NO = NULL is never true in Oracle, so no client
            // code is found and ClientCode stays unset.
            OracleParameter[] clientParams = { new OracleParameter("ORG_ID", model.OrgId.ToString()), new OracleParameter("CNIC_NO", (object)model.CNICNo ?? DBNull.Value) };
            StringBuilder stb = new StringBuilder("SELECT ORG_ID, CLIENT_CODE, INFO_ID, HEADER_ID, CNIC_NO FROM GLAS_CLIENT_PERS_INFO_T where ORG_ID=:ORG_ID and CNIC_NO=:CNIC_NO ");
            var data = DB.ExecuteQuery(stb.ToString(), clientParams, command);
            if (data.Rows.Count > 0)
            {
                clientCode = data.Rows[0]["CLIENT_CODE"].ToString();
                docModel.ClientCode = clientCode;
            }

            // Removing the old rows first means a rerun replaces the requirements instead of
            // adding them again.
            DB.DeleteRecord("IL_POS_MED_DTL_T", model.GetWhereParams, command);

            // The item number is never incremented, so every inserted requirement gets item 1 and
            // rows are told apart by UW_CODE and serial number.
            int itemNo = 1;
            int treatyCode = proposalEntryService.GetTreatyCode(docModel, command);

            string docNo;
            // The treaty lookup receives an empty document number.
            UnderwritingMedicalRequirementsDataModel[] treatyRequirements = new UnderwritingMedicalRequirementsService().GetTreatyRequirements(docModel, docNo = "", treatyCode, command, true);


            string pkCols = String.Join(",", IllustrationHeaderUtility.GetPKCols());
            string pkVals = IllustrationHeaderUtility.GetPKValsForInsert(model);

            foreach (var item in treatyRequirements)
            {
                item.ItemNo = itemNo.ToString();
                item.Status = "Y";
                item.HeaderILAS = docModel;

                // The next serial is the highest existing serial for this item and code plus one,
                // or 1 when there is none. After the delete above, a code gets serial 2 only if
                // the treaty list contains it twice.
                stb = new StringBuilder("select " + DBSyntax.NVL + "(max(SERIAL_NO),0)+1 from IL_POS_MED_DTL_T ").Append(model.GetWhereCond);
                stb.Append(" and ITEM_NO=:ITEM_NO ");
                stb.Append(" and UW_CODE=:UW_CODE ");
                OracleParameter[] serialParams = { new OracleParameter("ITEM_NO", item.ItemNo + ""), new OracleParameter("UW_CODE", item.Code + "") };
                int serialNo = Convert.ToInt32(DB.ExecuteQuery(stb.ToString(), serialParams, command).Rows[0][0].ToString());
                // This text is kept when the requirement matched neither sum covered nor age.
                string detailText = "Auto Requirements Added During Convert to Proposal";


                if (item.SumAssuredMatched && item.AgeMatched)  //req coverd on both SMa and age
                    detailText = "Due to Sum Covered (" + item.SumAssured.ToString() + ") and Age (" + item.Age.ToString() + ")";

                else if (item.SumAssuredMatched) // req coved only on Sum Assured
                    detailText = "Due to Sum Covered (" + item.SumAssured.ToString() + ") ";
                else if (item.AgeMatched)    // req covered only on age
                    detailText = "Due to Age (" + item.Age.ToString() + ") ";


                // Each row is inserted with status 'P', the current user as creator and the
                // database time as creation date.
                stb = new StringBuilder("insert into IL_POS_MED_DTL_T (");
                stb.Append(pkCols).Append(",ITEM_NO,UW_CODE,SERIAL_NO,UW_STATUS,REQ_TYPE_CODE,CREATED_BY,CREATION_DATE,REQUIREMENT_NOTES");
                stb.Append(") values (").Append(pkVals).Append(",'").Append(item.ItemNo).Append("','").Append(item.Code).Append("','").Append(serialNo).Append("','P','")
                    .Append(item.RequirementType).Append("','").Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax() + ",'")
                    .Append(detailText).Append("')");
                DB.ExecuteDML(stb.ToString(), command);
            }
        }

        /// <summary>
        /// Runs in its own transaction. Riders are read from custom_field1 as a JSON array, and the
        /// method returns true when two riders map to the same non-empty group code. An empty
        /// custom_field1 returns false.
        /// </summary>
        public bool CheckForDuplicateRiderGroupCode(IllustrationHeaderDataModel model)
        {

            bool duplicateFound = false;

            var transactionHandler = new TransactionHandler();

            TransactionBody body = (OracleCommand command) =>
            {
                DBServiceChildPOSCreate UWService1 = new DBServiceChildPOSCreate();

                UWService1.InitializeOtherServices();

                var groupCodes = new List<string>();

                if (!string.IsNullOrEmpty(model.custom_field1))
                {
                    var riders = JsonConvert.DeserializeObject<POSRiders[]>(model.custom_field1);

                    foreach (var item in riders)
                    {
                        string grpCode = IllustrationHeaderUtility.GetGroupCode(model, item.RiderCode.ToString(), command);
                        // Null or empty group codes are added to the list but never count as
                        // duplicates. Codes G1, G2, G1 set the flag on the third rider, and the
                        // loop carries on.
                        if (grpCode != null && grpCode != "" && groupCodes.Contains(grpCode))
                            duplicateFound = true;
                        groupCodes.Add(grpCode);

                    }

                }
            };
            transactionHandler.ExecuteTransaction(body);
            return duplicateFound;
        }


    }
}
