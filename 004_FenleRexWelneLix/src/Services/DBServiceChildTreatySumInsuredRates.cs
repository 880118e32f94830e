/*
 * Keeps the sum-insured bands of GLAS_TREATY_BENEFIT_RATES_T in ascending, non-overlapping order
 * around the save hooks of DBService. BeforeSave and BeforeUpdate reject a row whose
 * SUM_INSURED_TO equals, or is below, an existing upper bound in the same org, treaty, treaty
 * detail, benefit, ACTIVE, GENDER and SMOKER_TYPE group. AfterSave then fills the new row's
 * SUM_INSURED_FROM through PreviousSumIsnuredTo. Every query runs on the caller's OracleCommand,
 * and values are bound by column name from the record through GetParameters.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Overrides the BeforeSave, BeforeUpdate and AfterSave hooks so each row is checked before it
    /// is written and given its lower bound after insert.
    /// </summary>
    public class DBServiceChildTreatySumInsuredRates : DBService
    {
        /// <summary>
        /// Returns one more than the highest SUM_INSURED_TO strictly below the record's own in the
        /// same org, treaty, detail, benefit, gender and smoker group, or 0 when there is none.
        /// ACTIVE is not filtered here. For example, with bands ending at 1000 and 5000 and a new
        /// upper bound of 10000, the result is 5001.
        /// </summary>
        public int PreviousSumIsnuredTo(int RATE_CODE,
                                          SaveDataModel record,
                                          Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            string sql;

            // MAX over no rows gives NULL, and the NVL wrapper turns it into 0, so the query
            // yields one row even when no earlier band exists.
            sql = "select " + DBSyntax.NVL + "(MAX(SUM_INSURED_TO), 0)   SUM_INSURED_TO from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=:ORG_ID  ";
            sql = sql + " AND TREATY_CODE=:TREATY_CODE  ";
            sql = sql + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            sql = sql + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            sql = sql + " and SUM_INSURED_TO < :SUM_INSURED_TO";
            sql = sql + " and GENDER = :GENDER";
            sql = sql + " and SMOKER_TYPE = :SMOKER_TYPE";

            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "GENDER", "SMOKER_TYPE");

            DataTable dt = DB.ExecuteQuery(sql, parameters, command);

            if (dt.Rows.Count > 0)
            {
                // A zero maximum means no lower band, so the first band starts at 0 rather than 1.
                if (dt.Rows[0]["SUM_INSURED_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    // Convert.ToInt32 throws if the stored value has a fractional part or is
                    // outside the int range.
                    return (Convert.ToInt32(dt.Rows[0][0].ToString()) +1 );
                }
            }

            return 0;
        }

        /// <summary>
        /// Runs after the insert and reads the new row's RATE_CODE from record.MaxValue.
        /// Convert.ToInt32 throws if that value is not an integer.
        /// </summary>
        public override void AfterSave(SaveDataModel record,
                                       Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var rateCode = record.MaxValue.ToString();

            int sumInsuredFrom = PreviousSumIsnuredTo(Convert.ToInt32(rateCode), record, command);

            string sql = " Update GLAS_TREATY_BENEFIT_RATES_T";
            sql = sql + " Set SUM_INSURED_FROM ='" + sumInsuredFrom.ToString() + "'";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=:ORG_ID  ";
            sql = sql + " AND TREATY_CODE=:TREATY_CODE  ";
            sql = sql + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            sql = sql + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            // The update matches only org, treaty, detail, benefit and this RATE_CODE, not gender
            // or smoker type.
            sql = sql + " AND RATE_CODE=" + rateCode;

            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE");

            DB.ExecuteDML(sql, parameters, command);
        }



        /// <summary>
        /// Two checks run in order. An equal upper bound fails first, and then any higher upper
        /// bound in the group fails, so bands can only be added in ascending order. With an
        /// existing band ending at 5000, adding 5000 gives "already exists", 3000 gives "Bigger
        /// slab", and 8000 passes.
        /// </summary>
        public override void BeforeSave(SaveDataModel record,
                                      Oracle.ManagedDataAccess.Client.OracleCommand command)
        {

            string sql;

            DataTable dt1;
            DataTable dt2;
            OracleParameter[] parameters;

            sql = "select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=:ORG_ID  ";
            sql = sql + " AND TREATY_CODE=:TREATY_CODE  ";
            sql = sql + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            sql = sql + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            sql = sql + " and SUM_INSURED_TO = :SUM_INSURED_TO";
            sql = sql + " and ACTIVE = :ACTIVE";
            sql = sql + " and GENDER = :GENDER";
            sql = sql + " and SMOKER_TYPE = :SMOKER_TYPE";

            parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "ACTIVE", "GENDER", "SMOKER_TYPE");

            dt1 = DB.ExecuteQuery(sql, parameters, command);

            if (dt1.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            sql = "select count(*) ROWCOUNT from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=:ORG_ID  ";
            sql = sql + " AND TREATY_CODE=:TREATY_CODE  ";
            sql = sql + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            sql = sql + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            sql = sql + " and SUM_INSURED_TO > :SUM_INSURED_TO";
            sql = sql + " and ACTIVE = :ACTIVE";
            sql = sql + " and GENDER = :GENDER";
            sql = sql + " and SMOKER_TYPE = :SMOKER_TYPE";

            // The count query reuses the same parameter array, because both queries bind the same
            // names.
            dt2 = DB.ExecuteQuery(sql, parameters, command);

            // count(*) always returns one row, so the ROWCOUNT value is what decides the result.
            if (dt2.Rows.Count > 0)
            {
                if (dt2.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }

        }



        /// <summary>
        /// Same two checks as BeforeSave, but RATE_CODE != :RATE_CODE leaves the row being edited
        /// out. This way a row that keeps its own upper bound does not conflict with itself.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record,
                                      Oracle.ManagedDataAccess.Client.OracleCommand command)
        {

            string sql;

            DataTable dt1;
            DataTable dt2;
            OracleParameter[] parameters;

            sql = "select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=:ORG_ID  ";
            sql = sql + " AND TREATY_CODE=:TREATY_CODE  ";
            sql = sql + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            sql = sql + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            sql = sql + " and SUM_INSURED_TO = :SUM_INSURED_TO";
            sql = sql + " and ACTIVE = :ACTIVE";
            sql = sql + " and GENDER = :GENDER";
            sql = sql + " and SMOKER_TYPE = :SMOKER_TYPE";
            sql = sql + " and RATE_CODE != :RATE_CODE";

            parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "ACTIVE", "GENDER", "SMOKER_TYPE", "RATE_CODE");

            dt1 = DB.ExecuteQuery(sql, parameters, command);

            if (dt1.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            sql = "select count(*) ROWCOUNT from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=:ORG_ID  ";
            sql = sql + " AND TREATY_CODE=:TREATY_CODE  ";
            sql = sql + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            sql = sql + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            sql = sql + " and SUM_INSURED_TO > :SUM_INSURED_TO";
            sql = sql + " and ACTIVE = :ACTIVE";
            sql = sql + " and GENDER = :GENDER";
            sql = sql + " and SMOKER_TYPE = :SMOKER_TYPE";
            // Without this exclusion, the edited row could count as a bigger slab against its own
            // new, lower value.
            sql = sql + " and RATE_CODE != :RATE_CODE";

            dt2 = DB.ExecuteQuery(sql, parameters, command);

            if (dt2.Rows.Count > 0)
            {
                if (dt2.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }

        }
    }
}
