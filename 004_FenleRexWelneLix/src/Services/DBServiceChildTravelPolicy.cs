/*
 * Save and update hooks for travel policy records. On save, the contribution is checked against
 * the user's credit limit and the entry age against the plan. Then the next document number is
 * allocated, zero-padded, and written to the record. A policy number is derived from it, and the
 * family and beneficiary child rows are rewritten from pipe-delimited custom fields. On update,
 * the same checks run, and an edit window is also enforced. That window is NUMBER_OF_DAYS in
 * AGENT_AUTHORITY_T, counted from the creation date in custom_field3. Every query is built as text
 * and run on the caller's command.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.Travel;
using FenleRex.WelneLix.Services.Setups;
using FenleRex.WelneLix.Models.Travel;


namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTravelPolicy : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // This runs before POLICY_NUMBER is assigned below. If the column is still empty,
            // GetSumContribution drops its policy-number exclusion and counts every open policy of
            // the user.
            ValidateAmounts(record, command);
            ValidateAgeForPlan(record, command);
            NumberGenerationService svc = new NumberGenerationService();
            TravelModel Tmodel = TravelUtility.GetDocObjForDBService(record);
            // The number length comes from NumberGenerationService for TravelUtility.DocNoKey and
            // sets the zero-padding width.
            int docNoLen = svc.GetNumberLength(Tmodel.OrgId, TravelUtility.DocNoKey);
            string docNo = GetMaxDocumentNo(command,Tmodel.OrgId.ToString(), 
                Tmodel.BranchId.ToString(), docNoLen);
            
            Tmodel.DOCUMENT_NUMBER = docNo;
            SetColumnValue(record, "DOCUMENT_NUMBER", docNo);
            // The document number is read back from the record so the model carries exactly the
            // stored column value before GetRefNo uses it.
            Tmodel.DOCUMENT_NUMBER = GetColumnValue(record, "DOCUMENT_NUMBER");
            string policyNo = TravelUtility.GetRefNo(Tmodel,TravelUtility.RefNoKey, command);
            SetColumnValue(record, "POLICY_NUMBER", policyNo);

            // Both child writers read POLICY_NUMBER and DOCUMENT_NUMBER from the record, so they
            // have to run after those columns are set.
            SavePersonalInfo(record, command);
            SaveBeneficiaryInfo(record, command); 
        }




        /// <summary>
        /// Returns the largest DOCUMENT_NUMBER for the org and branch plus one. NVL turns the empty
        /// case into 1. For example, a max of 41 with length 6 gives "000042". PadLeft never
        /// truncates, and Math.Max stops a negative length from throwing.
        /// </summary>
        public string GetMaxDocumentNo(OracleCommand command,string ORG_ID,string branchId, int numberLength = 0)
        {
            
            string sqlGetMax = "select " + DBSyntax.NVL + "(max(DOCUMENT_NUMBER),0)+1 " +
                "FROM TRAVLE_POLICY_T WHERE ORG_ID='" + SqlText(ORG_ID) +"' and BRANCH_ID='" + SqlText(branchId) + "'";
            DataTable dtMax = DB.ExecuteQuery(sqlGetMax, command);
            // An aggregate query always returns exactly one row, so Rows[0] exists.
            string pageNo = dtMax.Rows[0][0].ToString();
            return pageNo.PadLeft(Math.Max(numberLength, 0), '0');
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string USERNAME= UserGlobals.GetUserName();
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            // GetUserId returns null when the user row is missing. The authority lookups then
            // match no row, and the number of days becomes 0.
            string USERID=GetUserId(USERNAME, command);
            ValidateAgeForPlan(record, command);
            ValidateAmounts(record, command);

            //number of days 
            string creatinDate = record.custom_field3;
            int numberOfDays= GetNumberOfDays(USERID, ORG_ID, branchId, command);
            // custom_field3 holds the creation date as dd/MM/yyyy.
            DateTime lastUpdate = ConversionExtensions.ToDateTime(creatinDate, "dd/MM/yyyy").Value;
            DateTime currentDate = DateTime.Now;
            TimeSpan difference= currentDate.Subtract(lastUpdate);
            // The cast truncates partial days. For example, a policy created 01/03/2024 and edited
            // 05/03/2024 at 10:00 gives 4.
            int diff = (int)difference.TotalDays;
            // Because the comparison is >=, a limit of 5 allows edits only on days 0 to 4. A limit
            // of 0, which includes a missing authority row, rejects every update.
            if(diff >= numberOfDays)
            {
                throw new CustomException("Number of days finished to make changes");
            }

            SavePersonalInfo(record, command);
            SaveBeneficiaryInfo(record, command);

        }

        public void ValidateAgeForPlan(SaveDataModel record, OracleCommand command)
        {
            // Cancelled policies, those with CANCEL_STATUS "C", skip the age check entirely.
            string cancel_status = GetColumnValue(record, "CANCEL_STATUS");
            if (cancel_status != "C")
            {
                string planId = GetColumnValue(record, "Plan");
                string ORG_ID = GetColumnValue(record, "ORG_ID");
                string branchId = GetColumnValue(record, "BRANCH_ID");
                int age_at_entry = Convert.ToInt32(GetColumnValue(record, "AGE_AT_ENTRY"));
                string age_type = GetColumnValue(record, "AGE_TYPE");
                StringBuilder sql = new StringBuilder("SELECT AGE_FROM,AGE_FROM_TYPE,AGE_TO ")
                    .Append("FROM TRAVEL_PLAN_T WHERE ORG_ID='").Append(SqlText(ORG_ID))
                   .Append("' AND TP_ID='").Append(SqlText(planId))
                   .Append("' AND BRANCH_ID='").Append(SqlText(branchId)).Append("'");
                DataTable dt = DB.ExecuteQuery(sql.ToString(), command);
                // If no plan row matches, or its columns are null, the type stays "" and the upper
                // limit stays 0. The guard below then skips the check.
                int age_from = 0;
                int age_to = 0;
                string age_from_type = "";
                if (dt.Rows.Count > 0)
                {

                    if (dt.Rows[0]["AGE_FROM"] != DBNull.Value)
                        age_from = Convert.ToInt32(dt.Rows[0]["AGE_FROM"].ToString());
                    if (dt.Rows[0]["AGE_FROM_TYPE"] != DBNull.Value)
                        age_from_type = dt.Rows[0]["AGE_FROM_TYPE"].ToString();
                    if (dt.Rows[0]["AGE_TO"] != DBNull.Value)
                        age_to = Convert.ToInt32(dt.Rows[0]["AGE_TO"].ToString());
                }

                // The age check never throws. A violation sets OVER_AGE to "Y" and attaches a
                // response with status 11 and a message, and the save continues.
                DBServiceResponseDataModel response = new DBServiceResponseDataModel();
                // The check runs only when the plan defines both an age-from type and a nonzero
                // upper limit.
                if (!(age_from_type == "" || age_to == 0))
                {

                    
                     // The minimum applies only when the units match. For example, a plan starting
                     // at 18 Y with an entry age of 16 Y is flagged.
                     if ((age_from_type == age_type)&& age_at_entry < age_from)
                    {
                        response.status = 11;
                        response.message = "Record saved successfuly. Allowed age for this plan is from " + age_from.ToString() + " " + age_from_type + ".Please contact admin for further processing";
                        SetColumnValue(record, "OVER_AGE", "Y"); 
                    }
                     else if((age_from_type=="Y")&&(age_type == "M"))
                    {
                        response.status = 11;
                        response.message = "Record saved successfuly. Allowed age for this plan is from " + age_from.ToString() + " " + age_from_type + ".Please contact admin for further processing"; 
                        SetColumnValue(record, "OVER_AGE", "Y");
                    }
                    else if (age_at_entry > age_to)
                    {
                        response.status = 11;
                        response.message = "Record saved successfuly. Allowed age limit for this plan is  " + age_to.ToString() + ". Please contact admin for further processing";
                        SetColumnValue(record, "OVER_AGE", "Y");
                    }
                    // The response is attached whenever the check runs, including when no branch
                    // was flagged.
                    record.CustomResponse = response;
                      
                }
                
            }
        }

        /// <summary>
        /// Rejects the policy when its contribution, added to the user's other open contributions,
        /// exceeds the user's maximum amount.
        /// </summary>
        public void ValidateAmounts(SaveDataModel record, OracleCommand command)
        {
            string USERNAME = UserGlobals.GetUserName();
            string org_id = GetColumnValue(record, "ORG_ID");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string policyNo = GetColumnValue(record, "POLICY_NUMBER");
            string policyAmount = GetColumnValue(record, "CONTRIBUTION_AMOUNT");
            if (string.IsNullOrEmpty(policyAmount))
                policyAmount = "0";
            string creditLimit = GetMaxAllowedAmount(GetUserId(USERNAME, command),org_id,branchId, command);
            double _policyAmount = Convert.ToDouble(policyAmount);
            // The credit limit is "unlimited" only when the authority flag is "on". A missing
            // authority row yields "0", so any positive contribution is rejected.
            if(creditLimit != "unlimited")
            {
                // The limit text is converted with Convert.ToInt32.
                int _creditLimit = Convert.ToInt32(creditLimit);
                double inprogressAmount = GetSumContribution(USERNAME, org_id, branchId, policyNo, command);
                double totalAmount = 0;
                totalAmount = inprogressAmount + _policyAmount;
                // Equality passes. For example, with a limit of 10000, open policies of 8000 and a
                // new 2000, the total is 10000 and the save is accepted. A new 2500 gives 10500
                // and throws.
                if (totalAmount > _creditLimit)
                {
                    throw new CustomException("The maximum allowed amount is " + creditLimit +
                        "\\. You have already Policies amount of " +inprogressAmount+
                        "\\. and adding more " + _policyAmount + "\\. will result in " + totalAmount +
                        "\\. which is greater than " + creditLimit + "\\.");
                }
            }
        }

        /// <summary>
        /// Returns the first USERID for the user name, or null when no user row matches.
        /// </summary>
        public string GetUserId(string USERNAME, OracleCommand command)
        {
            string sql = "select USERID FROM SM_USERS_T WHERE USERNAME='" + SqlText(USERNAME) + "'";
            DataTable dt = DB.ExecuteQuery(sql, command);
            if(dt.Rows.Count > 0)
            return dt.Rows[0][0].ToString();
            else
                return null;

        }

        /// <summary>
        /// Reads the user's authority row for the org and branch. A non-empty UNLIMITED_CREDIT of
        /// "on" returns "unlimited", and any other non-empty flag returns MAX_AMOUNT as stored. An
        /// empty flag returns MAX_AMOUNT, or "0" if that is empty too. No row returns "0".
        /// </summary>
        public string GetMaxAllowedAmount(string USERID, string org_id,string BRANCH_ID, OracleCommand command)
        {

            string sql = "SELECT MAX_AMOUNT,UNLIMITED_CREDIT FROM AGENT_AUTHORITY_T WHERE USER_ID='" + SqlText(USERID)
                + "' and ORG_ID='" + SqlText(org_id) + "' AND BRANCH_ID='" + SqlText(BRANCH_ID) + "'";
            
            DataTable dt = DB.ExecuteQuery(sql, command);
            if(dt.Rows.Count > 0)
            {
                string unlimitedCredit=dt.Rows[0][1].ToString();
                string maximumAmount = dt.Rows[0][0].ToString();
                if (!string.IsNullOrEmpty(unlimitedCredit))
                {
                    if (unlimitedCredit == "on")
                        return "unlimited";
                    else
                        return maximumAmount;
                }
                else if (!string.IsNullOrEmpty(maximumAmount))
                    return maximumAmount;
                else
                    return "0";
            }
            else
                return "0";
            
        }

        /// <summary>
        /// Returns the first NUMBER_OF_DAYS for the user, org and branch. It returns 0 when no row
        /// exists or the value is null.
        /// </summary>
        public int GetNumberOfDays(string USERID, string org_id, string BRANCH_ID, OracleCommand command)
        {

            string sql = "SELECT NUMBER_OF_DAYS FROM AGENT_AUTHORITY_T WHERE USER_ID='" + SqlText(USERID) + "' and ORG_ID='" + SqlText(org_id) + "' AND BRANCH_ID='" + SqlText(BRANCH_ID) + "'";
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                string numberOfDays = DB.ExecuteQuery(sql, command).Rows[0][0].ToString();
                if (!string.IsNullOrEmpty(numberOfDays))
                    return Convert.ToInt32(numberOfDays);
                else
                    return 0;
            }
            else
                return 0;

        }

        /// <summary>
        /// Sums CONTRIBUTION_AMOUNT over the user's open policies, meaning POLICY_STATUS is null or
        /// 'N'. Rows are matched by CREATED_BY user name, not user id. The given policy number is
        /// excluded only when it is non-empty.
        /// </summary>
        public double GetSumContribution(string USERNAME, string orgId, string branchId,string policy_number, OracleCommand command)
        {
            string sql = "SELECT SUM(CONTRIBUTION_AMOUNT) FROM TRAVLE_POLICY_T WHERE CREATED_BY='" + SqlText(USERNAME) +
                "' and ORG_ID='" + SqlText(orgId) + "'" + (string.IsNullOrEmpty(policy_number) ? "" : " and policy_number<>'"+SqlText(policy_number)+"'") + " and BRANCH_ID='" + SqlText(branchId) + "' AND (POLICY_STATUS is null or POLICY_STATUS='N') ";
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                string limit = DB.ExecuteQuery(sql, command).Rows[0][0].ToString();
                // SUM over no rows gives a single null, which becomes 0 here.
                if (!string.IsNullOrEmpty(limit))
                    return Convert.ToDouble(limit);
                else
                    return 0;
            }
            else
                return 0;

        }

        /// <summary>
        /// Replaces every beneficiary row of the policy with the rows in custom_field2. Rows are
        /// separated by '|' and fields by ',' as name, relation and percentage.
        /// </summary>
        public void SaveBeneficiaryInfo(SaveDataModel record, OracleCommand command)
        {
            string sqlNow = DBSyntax.GetSysdateSyntax();
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string POLICY_NUMBER = GetColumnValue(record, "POLICY_NUMBER");

            // The old rows are deleted first, so an empty custom_field2 leaves the policy with no
            // beneficiaries.
            DeleteBeneficiaryInfo(ORG_ID,branchId, POLICY_NUMBER, command);
            if (!string.IsNullOrEmpty(record.custom_field2))
            {
                // Beneficiary codes are renumbered from 1 in the order the rows are listed, on
                // every save.
                int counter = 1;

                string[] beneficaryInfoRow = record.custom_field2.Split('|');
                if (beneficaryInfoRow != null && beneficaryInfoRow.Length > 0)
                {

                    foreach (string row in beneficaryInfoRow)
                    {
                        string sql = "insert into INSURED_BENEFICARY_INFO_T( ";
                        sql += "ORG_ID,BRANCH_ID,POLICY_NUMBER,INSURED_BENEFICARY_CODE,NAME,RELATION";
                        // Each row needs at least three fields, or the index throws. The
                        // PERCENTAGE column is included only when the third field is non-empty and
                        // not the text "null". For example, "Ann,Spouse,60|Ben,Son,null" inserts
                        // code 1 with 60 and code 2 with no percentage.
                        if (!string.IsNullOrEmpty(row.Split(',')[2]) && (row.Split(',')[2] != "null"))
                            sql += ",PERCENTAGE";
                        sql += ",CREATED_BY ";
                        sql += ",CREATION_DATE ";
                        sql += ",LAST_UPDATED_BY ";
                        sql += ",LAST_UPDATE_DATE ";
                        sql += ") ";
                        sql += " values ( ";
                        sql += "'" + SqlText(ORG_ID) + "','" + SqlText(branchId) + "','" + SqlText(POLICY_NUMBER) + "'";
                        sql += ",'" + counter++ + "' ";
                        sql += ",'" + SqlText(row.Split(',')[0]) + "' ";
                        sql += ",'" + SqlText(row.Split(',')[1]) + "' ";
                        if (!string.IsNullOrEmpty(row.Split(',')[2]) && (row.Split(',')[2] != "null"))
                            sql += ",'" + SqlText(row.Split(',')[2]) + "' ";
                        sql += ", '" + SqlText(UserGlobals.GetUserName()) + "'";
                        sql += ", " + sqlNow;
                        sql += ", '" + SqlText(UserGlobals.GetUserName()) + "'";
                        sql += ", " + sqlNow;
                        sql += ")";
                        DB.ExecuteDML(sql, command);

                    }
                }
            }
        }

       

        /// <summary>
        /// Replaces the insured family rows of the policy and document with the rows in
        /// custom_field1. Rows are separated by '|' and fields by ',' as name, passport number,
        /// date of birth, gender and relation. Each row needs at least five fields, or the index
        /// throws.
        /// </summary>
        public void SavePersonalInfo(SaveDataModel record, OracleCommand command)
        {
            string sqlNow = DBSyntax.GetSysdateSyntax();
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string POLICY_NUMBER = GetColumnValue(record, "POLICY_NUMBER");
            string DOCUMENT_NUMBER = GetColumnValue(record, "DOCUMENT_NUMBER");
            // Deleting first means an empty custom_field1 removes all family rows for this policy
            // and document.
            DeletePersonalInfo(ORG_ID,  branchId, POLICY_NUMBER, DOCUMENT_NUMBER, command);
            if (!string.IsNullOrEmpty(record.custom_field1))
            {
                int counter = 1;

                string[] personalInfoRow = record.custom_field1.Split('|');
                if (personalInfoRow != null && personalInfoRow.Length > 0)
                {

                    foreach (string row in personalInfoRow)
                    {
                        string sql = "insert into TRAVEL_INSURED_FAMILY_INFO_T( ";
                        sql += "ORG_ID,BRANCH_ID,DOCUMENT_NUMBER,POLICY_NUMBER";
                        sql += ",FAMILY_INFO_CODE ";
                        sql += ",NAME ";
                        sql += ",PASSPORT_NUMBER";
                        sql += ",DATE_OF_BIRTH";
                        sql += ",GENDER ";
                        sql += ",RELATION ";
                        sql += ",CREATED_BY ";
                        sql += ",CREATION_DATE ";
                        sql += ",LAST_UPDATED_BY ";
                        sql += ",LAST_UPDATE_DATE ";
                        sql += ") ";
                        sql += " values ( ";
                        sql += "'" + SqlText(ORG_ID) + "','" + SqlText(branchId) + "','" + SqlText(DOCUMENT_NUMBER) + "','"+ SqlText(POLICY_NUMBER) + "'";
                        // FAMILY_INFO_CODE restarts at 1 and follows the order of the rows.
                        sql += ",'" + counter++ + "' ";
                        sql += ",'" + SqlText(row.Split(',')[0]) + "' ";
                        sql += ",'" + SqlText(row.Split(',')[1]) + "' ";
                        // The database converts the date of birth with TO_DATE, using the pattern
                        // in DateFormats.DD_MM_YYYY.
                        sql += ",TO_DATE('" + SqlText(row.Split(',')[2]) + "','" + DateFormats.DD_MM_YYYY + "') ";
                        sql += ",'" + SqlText(row.Split(',')[3]) + "' ";
                        sql += ",'" + SqlText(row.Split(',')[4]) + "' ";
                        sql += ", '" + SqlText(UserGlobals.GetUserName()) + "'";
                        sql += ", " + sqlNow;
                        sql += ", '" + SqlText(UserGlobals.GetUserName()) + "'";
                        sql += ", " + sqlNow;
                        sql += ")";
                        DB.ExecuteDML(sql, command);

                    }
                }
            }
        }

        /// <summary>
        /// Rows are matched on both POLICY_NUMBER and DOCUMENT_NUMBER. Family rows saved under
        /// another document number are kept.
        /// </summary>
        public void DeletePersonalInfo(string ORG_ID, string branchId,string POLICY_NUMBER, string DOCUMENT_NUMBER, OracleCommand command)
        {
            string sql = "delete from TRAVEL_INSURED_FAMILY_INFO_T ";
            sql += " where ORG_ID='" + SqlText(ORG_ID) + "' and BRANCH_ID='" + SqlText(branchId) + "' AND POLICY_NUMBER='" + SqlText(POLICY_NUMBER) + "' AND DOCUMENT_NUMBER='" + SqlText(DOCUMENT_NUMBER) + "'";
            DB.ExecuteDML(sql, command);

        }

        /// <summary>
        /// Beneficiary rows are matched by policy number alone, not by document number.
        /// </summary>
        public void DeleteBeneficiaryInfo(string ORG_ID, string branchId, string POLICY_NUMBER, OracleCommand command)
        {
            string sql = "delete from INSURED_BENEFICARY_INFO_T ";
            sql += " where ORG_ID='" + SqlText(ORG_ID) + "' and BRANCH_ID='" + SqlText(branchId) + "' AND POLICY_NUMBER='" + SqlText(POLICY_NUMBER) + "'";
            DB.ExecuteDML(sql, command);

        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal. A null
        /// passes through and concatenates as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
