/*
 * Keeps the sum-insured slabs of a treaty benefit's rate rows in step, where each row covers a
 * band from SUM_INSURED_FROM up to SUM_INSURED_TO. Before an insert or update, the checks throw a
 * CustomException if an active row with the same ORG_ID, TREATY_CODE, TREATY_DETAIL_CODE and
 * BENEFIT_CODE already has the same upper limit or a higher one. After an insert, the saved row's
 * lower limit is worked out from the highest upper limit below its own. Every query runs on the
 * OracleCommand the caller passes in, alongside the save itself.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Data;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceTreatySumInusredAsgeWiseChild : DBService
    {
        /// <summary>
        /// Returns the start of the next band: one more than the largest SUM_INSURED_TO below the
        /// record's own limit, or 0 when no lower slab exists. For example, with existing limits
        /// 100000 and 200000 and a new limit of 300000, MAX gives 200000 and the method returns
        /// 200001. RATE_CODE is not used in the query.
        /// </summary>
        public int PreviousSumIsnuredTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            // MAX is wrapped with 0 as its fallback, so a key with no lower slab yields the string
            // "0", not an empty cell.
            string strQuery = "select " + DBSyntax.NVL + "(MAX(SUM_INSURED_TO), 0)   SUM_INSURED_TO from GLAS_TREATY_BENEFIT_RATES_T  ";
            strQuery += " Where  ";
            strQuery += " Org_ID=:ORG_ID  ";
            strQuery += " AND TREATY_CODE=:TREATY_CODE  ";
            strQuery += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQuery += " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            strQuery += " and SUM_INSURED_TO < :SUM_INSURED_TO";

            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "SUM_INSURED_TO");

            DataTable dtSumInsuredRate = DB.ExecuteQuery(strQuery, parameters, command);

            if (dtSumInsuredRate.Rows.Count > 0)
            {
                // The 0 fallback is returned as is rather than incremented, so the first slab
                // starts at 0 and not at 1.
                if (dtSumInsuredRate.Rows[0]["SUM_INSURED_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(dtSumInsuredRate.Rows[0][0].ToString()) + 1;
                }
            }
            else
                return 0;

        }

        /// <summary>
        /// Uses record.MaxValue as the RATE_CODE of the row that was just written, then sets that
        /// row's SUM_INSURED_FROM from the previous slab. It needs the row's own SUM_INSURED_TO in
        /// the record.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // The value is turned into a string so it can be both parsed for the helper call and
            // appended into the WHERE clause.
            var rateCode = record.MaxValue + "";
            int FromAmount = PreviousSumIsnuredTo(Convert.ToInt32(rateCode), record, command);

            string strQuery = " Update GLAS_TREATY_BENEFIT_RATES_T";
            strQuery += " Set SUM_INSURED_FROM ='" + FromAmount + "'";
            strQuery += " Where  ";
            strQuery += " Org_ID=:ORG_ID  ";
            strQuery += " AND TREATY_CODE=:TREATY_CODE  ";
            strQuery += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQuery += " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            strQuery += " AND RATE_CODE=" + rateCode + "";
            // Only the four key columns are bound here; the rate code is already part of the query
            // text.
            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE");
            DB.ExecuteDML(strQuery, parameters, command);
        }
        /// <summary>
        /// Slabs may only be added in rising order. A new active row is rejected if its upper limit
        /// matches an existing one ("This Combination already exists") or if any existing row has a
        /// higher limit ("Bigger slab already exists").
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string strQuery = "select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            strQuery += " Where  ";
            strQuery += " Org_ID=:ORG_ID  ";
            strQuery += " AND TREATY_CODE=:TREATY_CODE  ";
            strQuery += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQuery += " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            strQuery += " and SUM_INSURED_TO = :SUM_INSURED_TO";
            strQuery += " and ACTIVE = :ACTIVE";
            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "ACTIVE");

            DataTable dtSumInsuredRate = DB.ExecuteQuery(strQuery, parameters, command);

            if (dtSumInsuredRate.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }


            // COUNT(*) always returns one row, so the check is made on the ROWCOUNT value and not
            // on the row count.
            strQuery = "select count(*) ROWCOUNT from GLAS_TREATY_BENEFIT_RATES_T  ";
            strQuery += " Where  ";
            strQuery += " Org_ID=:ORG_ID  ";
            strQuery += " AND TREATY_CODE=:TREATY_CODE  ";
            strQuery += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQuery += " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            strQuery += " and ACTIVE = :ACTIVE";
            strQuery += " and SUM_INSURED_TO > :SUM_INSURED_TO";
            parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "ACTIVE", "SUM_INSURED_TO");

            dtSumInsuredRate = DB.ExecuteQuery(strQuery, parameters, command);

            if (dtSumInsuredRate.Rows.Count > 0)
            {
                if (dtSumInsuredRate.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }
        /// <summary>
        /// Runs the same two checks as BeforeSave, but leaves out the row being edited through
        /// RATE_CODE, so keeping the row's own limit unchanged does not clash with itself.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string strQuery = "select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            strQuery += " Where  ";
            strQuery += " Org_ID=:ORG_ID  ";
            strQuery += " AND TREATY_CODE=:TREATY_CODE  ";
            strQuery += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQuery += " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            strQuery += " and SUM_INSURED_TO = :SUM_INSURED_TO";
            strQuery += " and RATE_CODE != :RATE_CODE";
            strQuery += " and ACTIVE = :ACTIVE";
            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "RATE_CODE", "ACTIVE");
            DataTable dtSumInsuredRate = DB.ExecuteQuery(strQuery, parameters, command);

            if (dtSumInsuredRate.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }


            strQuery = "select count(*) ROWCOUNT from GLAS_TREATY_BENEFIT_RATES_T  ";
            strQuery += " Where  ";
            strQuery += " Org_ID=:ORG_ID  ";
            strQuery += " AND TREATY_CODE=:TREATY_CODE  ";
            strQuery += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQuery += " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            strQuery += " and SUM_INSURED_TO > :SUM_INSURED_TO";
            strQuery += " and ACTIVE = :ACTIVE";
            // Without this exclusion, an edit that lowers a row's limit would be rejected because
            // of that row's own old, higher value.
            strQuery += " and RATE_CODE != :RATE_CODE";
            parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "ACTIVE", "RATE_CODE");
            dtSumInsuredRate = DB.ExecuteQuery(strQuery, parameters, command);

            if (dtSumInsuredRate.Rows.Count > 0)
            {
                if (dtSumInsuredRate.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }
    }
}
