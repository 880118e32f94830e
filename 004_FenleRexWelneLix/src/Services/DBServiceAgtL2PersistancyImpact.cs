/*
 * Validates rows of AM_PRS_SLRY_VALID_IMPACT_T before insert and before update. Both hooks require
 * IMPACT to be at most 100 and FIGURE_FROM to be no greater than FIGURE_TO. Inserts must also
 * start above the highest FIGURE_TO already stored for the same org, channel, model and policy, so
 * ranges are added in ascending order. Each failed check throws a CustomException, which stops the
 * save.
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
    public class DBServiceAgtl2PersistancyImpact : DBService
    {


        /// <summary>
        /// The two in-memory checks run first, so the database query in CheckRecordToValue only
        /// runs when both of them pass.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            if ( ! CheckPercentage(record)) // Check Percentage is greater than 100
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Impact Percentage value cannot be greater than 100");
            }

            if (! CheckNumber(record)) // Check Figure From is not greater than Figure To
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Figure To should be greater than Figure From");
            }

            if (!CheckRecordToValue(record, command)) // Check Figure From is greater than previous Figure To
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Figure From should be greater than previous Figure To");
            }
        }
        /// <summary>
        /// Updates skip CheckRecordToValue. An edited row would otherwise be compared with the
        /// table's highest FIGURE_TO, which can be that same row's stored value.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            if (! CheckPercentage(record)) // Check Percentage is greater than 100
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Impact Percentage value cannot be greater than 100");
            }
            if (! CheckNumber(record)) // Check Figure From is not greater than Figure To
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Figure To should be greater than Figure From");
            }
            
        }

        public bool  CheckPercentage(SaveDataModel record)
        {
            // IMPACT must parse as a whole number, so text such as "12.5" throws a
            // FormatException. A value of 100 passes and 101 fails, and negative values pass.
            Int32 SalaryPercentage = Convert.ToInt32(GetColumnValue(record, "IMPACT")); //Check Impacper greater than 100
            if (SalaryPercentage > 100)
            {
                return false ;
            }
            else
                return true ;
        }
        public bool CheckNumber(SaveDataModel record)
        {
            Decimal Figure_From = Convert.ToDecimal(GetColumnValue(record, "FIGURE_FROM"));
            Decimal Figure_To = Convert.ToDecimal(GetColumnValue(record, "FIGURE_TO"));
            // Equal values pass, so a one-point range such as 10 to 10 is accepted.
            if (Figure_From > Figure_To)
            {
                return false ;

            }
            else
                return true ;
        }

        /// <summary>
        /// Returns true when no row matches or when FIGURE_FROM is strictly above the highest
        /// stored FIGURE_TO. Example: stored ranges 0–50 and 51–100 give a highest value of 100, so
        /// a new FIGURE_FROM of 100 is rejected and 101 is accepted. The query is run without the
        /// passed command.
        /// </summary>
        public bool CheckRecordToValue(SaveDataModel record, OracleCommand command)
        {
            int ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            decimal Figure_From = Convert.ToDecimal(GetColumnValue(record, "FIGURE_FROM"));
            // Every row for the same org, channel, model and policy is read, ordered by Figure To
            // descending, and only the first row (the highest Figure To) is compared below.
            StringBuilder sSql = new StringBuilder("SELECT  FIGURE_TO FROM AM_PRS_SLRY_VALID_IMPACT_T WHERE ORG_ID = ").Append(ORG_ID);
            // The IDs are converted to int before they are appended, so non-numeric text throws a
            // FormatException. TO_NUMBER sorts numerically, so "100" ranks above "99". NULLS LAST
            // keeps rows with a null FIGURE_TO off the first row, which would otherwise come first
            // in Oracle's default descending order.
            sSql.Append(" AND CHANNEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "CHANNEL_ID")))
                .Append(" AND MODEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "MODEL_ID")))
                .Append(" AND POLICY_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "POLICY_ID")))
                .Append(" ORDER BY TO_NUMBER(FIGURE_TO) DESC NULLS LAST");
            DataTable Dt= DB.ExecuteQuery(sSql.ToString());
            if (Dt.Rows.Count > 0)
            {
                // If every matching row has a null FIGURE_TO, the first value is an empty string
                // and Convert.ToDecimal throws.
                decimal LastRecord = Convert.ToDecimal(Dt.Rows[0][0].ToString());
                if (LastRecord < Figure_From)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// COUNT always returns exactly one row, so Rows[0] exists. The method returns true when at
        /// least one row matches the same org, channel, model and policy.
        /// </summary>
        public bool CheckRecordCount(SaveDataModel record, OracleCommand command)
        {
            int ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            decimal Figure_From = Convert.ToDecimal(GetColumnValue(record, "FIGURE_FROM"));
            StringBuilder sSql = new StringBuilder("SELECT COUNT(FIGURE_TO) FROM AM_PRS_SLRY_VALID_IMPACT_T WHERE ORG_ID = ").Append(ORG_ID);
            sSql.Append(" AND CHANNEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "CHANNEL_ID")))
                .Append(" AND MODEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "MODEL_ID")))
                .Append(" AND POLICY_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "POLICY_ID")));
            DataTable Dt = DB.ExecuteQuery(sSql.ToString());
            if (Convert.ToInt32( Dt.Rows[0][0]) > 0)
            {
                return true;
              
            }

            return false;
        }

    }
}
