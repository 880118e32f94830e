/*
 * Validates rows of AM_SALARY_VALID_IMPACT_T before insert and before update. Both hooks require
 * IMPACT to be at most 100 and NUMBER_FROM to be no greater than NUMBER_TO. Inserts must also
 * start above NUMBER_TO of the latest record for the same org, channel, model, policy, designation
 * and impact category. Each failure throws a CustomException; for the sequence check, the message
 * wording depends on IMPACT_CATEGORY.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAgentCompensationSetup : DBService
    {    

        /// <summary>
        /// The two in-memory checks run first, so the database lookup only happens when both pass.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            if (!CheckPercentage(record)) // Check Percentage is greater than 100
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Impact Percentage value cannot be greater than 100");
            }

            if (!CheckNumber(record)) // Check Number From is not greater than Number To
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Number To should be greater than Number From");
            }
            if (!CheckRecordToValue(record, command)) // Check Number From is greater than previous Number To
            {
                // Category "PRD" gets the "Number" wording and every other category gets the
                // "Figure" wording. Both messages report the same failed comparison. The match is
                // exact and case-sensitive.
                if (GetColumnValue(record, "IMPACT_CATEGORY")=="PRD")
                    throw new FenleRex.DordaTia.Utils.CustomException("Number From should be greater than previous Number To");
                else
                    throw new FenleRex.DordaTia.Utils.CustomException("Figure From should be greater than previous Figure To");
            }

        }
        /// <summary>
        /// Updates skip the sequence check, which could otherwise compare the edited row with its
        /// own stored NUMBER_TO.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            if (!CheckPercentage(record)) // Check Percentage is greater than 100
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Impact Percentage value cannot be greater than 100");
            }
            if (!CheckNumber(record)) // Check Number From is not greater than Number To
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Number To should be greater than Number From");
            }
         }
        public bool CheckPercentage(SaveDataModel record)
        {
            // IMPACT must be a whole number, otherwise a FormatException is thrown. 100 passes,
            // 101 fails.
            Int32 SalaryPercentage = Convert.ToInt32(GetColumnValue(record, "IMPACT")); //Check Impacper greater than 100
            if (SalaryPercentage > 100)
            {
                return false;
            }
            else
                return true;
        }
        public bool CheckNumber(SaveDataModel record)
        {
            Decimal NumberFrom = Convert.ToDecimal(GetColumnValue(record, "NUMBER_FROM"));
            Decimal NumberTo = Convert.ToDecimal(GetColumnValue(record, "NUMBER_TO"));
            // Equal values pass, so NUMBER_FROM 5 with NUMBER_TO 5 is allowed.
            if (NumberFrom > NumberTo)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Compares NUMBER_FROM with NUMBER_TO of the latest record, the one with the highest
        /// RECORD_ID, for the same org, channel, model, policy, designation and category.
        /// </summary>
        public bool CheckRecordToValue(SaveDataModel record, OracleCommand command)
        {
            // ORG_ID and the other IDs are converted to int, so only numeric values reach the
            // concatenated SQL.
            int ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            decimal Number_From = Convert.ToDecimal(GetColumnValue(record, "NUMBER_FROM"));
            string IMPACT_CATEGORY = GetColumnValue(record, "IMPACT_CATEGORY");

            // Both the outer query and the MAX subquery filter on DESIGNATION_ID, so the latest
            // record of the same designation is compared.
            StringBuilder sSql = new StringBuilder("SELECT NUMBER_TO FROM AM_SALARY_VALID_IMPACT_T WHERE ORG_ID = ").Append(ORG_ID);
            // The comparison uses the highest RECORD_ID, not the highest NUMBER_TO, so the most
            // recently created range is the one that must be exceeded. Example: RECORD_ID 1 covers
            // 0–100 and RECORD_ID 2 covers 101–200, so a new NUMBER_FROM of 200 is rejected and
            // 201 passes.
            sSql.Append(" AND CHANNEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "CHANNEL_ID")))
                .Append(" AND MODEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "MODEL_ID")))
                .Append(" AND POLICY_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "POLICY_ID")))
                .Append(" AND DESIGNATION_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "DESIGNATION_ID")))
                .Append("  AND  IMPACT_CATEGORY =:IMPACT_CATEGORY AND RECORD_ID = (SELECT MAX(RECORD_ID) FROM AM_SALARY_VALID_IMPACT_T WHERE ORG_ID = ")
                .Append(ORG_ID).Append(" AND IMPACT_CATEGORY =:IMPACT_CATEGORY2")
                .Append(" AND CHANNEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "CHANNEL_ID")))
                .Append(" AND MODEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "MODEL_ID")))
                .Append(" AND POLICY_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "POLICY_ID")))
                .Append(" AND DESIGNATION_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "DESIGNATION_ID")))
                .Append(")")
                ;
            // The category is bound twice under two names, once for the outer query and once for
            // the subquery, because the SQL uses two placeholders.
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("IMPACT_CATEGORY", IMPACT_CATEGORY),
                                                              new OracleParameter("IMPACT_CATEGORY2", IMPACT_CATEGORY) };
            // The caller's command is passed to DB.ExecuteQuery here.
            DataTable Dt = DB.ExecuteQuery(sSql.ToString(), param, command);
            if (Dt.Rows.Count > 0)
            {
                // A null NUMBER_TO on the latest record becomes an empty string, and
                // Convert.ToDecimal throws on it.
                decimal LastRecord = Convert.ToDecimal(Dt.Rows[0][0].ToString());
                if (LastRecord < Number_From)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // No matching row means this is the first range for the key, so the check passes.
            return true;
        }

      

    }

}
