/*
 * Allows at most one benefit type marked as a death benefit per ORG_ID and APPLICATION_ID in
 * BENEFIT_TYPE_T. Save and update both call ValidateDeathBenefit, which counts existing
 * DEATH_BENEFIT = 'Y' rows. It throws only when that count is at least one and the incoming row is
 * also Y.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBenefitSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            //before Save
            ValidateDeathBenefit(record, command);

        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateDeathBenefit(record, command, true);
        }

        public void ValidateDeathBenefit(SaveDataModel record, OracleCommand command,bool UpdateMode = false)
        {
            // Convert.ToInt32 returns 0 for null and throws for non-numeric text in these three
            // columns.
            int orgId = Convert.ToInt32( GetColumnValue(record, "ORG_ID"));
            int applicationId = Convert.ToInt32(GetColumnValue(record, "APPLICATION_ID"));
            int BenefitTypeCode = Convert.ToInt32(GetColumnValue(record, "BENEFIT_TYPE_CODE"));
            string currentValue = GetColumnValue(record, "DEATH_BENEFIT");
         
            int results = GetDeathBenefitCount(orgId, applicationId, BenefitTypeCode, UpdateMode);
            if (results >= 1 && currentValue == "Y")
            {
                throw new CustomException("A Benefit is already saved with Death Benefit = Yes.  Only one Death Benefit is allowed.");
                
            }
        }

        /// <summary>
        /// In update mode the row's own BENEFIT_TYPE_CODE is excluded, so re-saving the current
        /// death benefit counts 0 and passes.
        /// </summary>
        public int GetDeathBenefitCount(int orgId, int applicationId, int BenefitTypeCode, bool UpdateMode)
        {
            string query = "select count(*) from BENEFIT_TYPE_T where ORG_ID='" + orgId.ToString() + "' and application_Id ='" + applicationId.ToString() + "' and DEATH_BENEFIT='Y' ";
            if(UpdateMode) query = query + " and BENEFIT_TYPE_CODE <> '" + BenefitTypeCode.ToString() + "'";
            return Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());
            
        }

    }
}
