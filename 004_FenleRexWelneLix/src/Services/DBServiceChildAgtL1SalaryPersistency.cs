/*
 * Blocks inserting a row into AM_AGT_L1_PERS_BONUS_T when a row with exactly the same
 * PERSISTENCY_RATIO_FROM and PERSISTENCY_RATIO_TO already exists for the same org, channel, model
 * and policy. Only inserts are checked.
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
   public class DBServiceChildAgtL1SalaryPersistency:DBService
    {

       public override void BeforeSave (SaveDataModel record, OracleCommand command)
       {
          
            if (!CheckRecordToValue(record, command)) // Check same ratio range already exists
              {
                throw new FenleRex.DordaTia.Utils.CustomException("Same Ratio From And To Already Exists");
            }
        }
       public override void BeforeUpdate (SaveDataModel record, OracleCommand command)
       {

       }
       /// <summary>
       /// Returns false on a duplicate. Only exact matches count, so an existing 80–90 and a new
       /// 85–95 both pass even though they overlap.
       /// </summary>
       public bool CheckRecordToValue(SaveDataModel record, OracleCommand command)
        {
            int ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            decimal Ratio_From = Convert.ToDecimal(GetColumnValue(record, "PERSISTENCY_RATIO_FROM"));
            decimal Ratio_To = Convert.ToDecimal(GetColumnValue(record, "PERSISTENCY_RATIO_TO"));
            StringBuilder sSql = new StringBuilder("SELECT * FROM AM_AGT_L1_PERS_BONUS_T WHERE ORG_ID = ").Append(ORG_ID);
            // The IDs are converted to int and the ratios are appended unquoted as decimal values,
            // so the columns are compared numerically.
            sSql.Append(" AND CHANNEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "CHANNEL_ID")))
                .Append(" AND MODEL_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "MODEL_ID")))
                .Append(" AND POLICY_ID = ").Append(Convert.ToInt32(GetColumnValue(record, "POLICY_ID")))
                .Append("  AND  PERSISTENCY_RATIO_FROM =").Append(Ratio_From).Append(" AND PERSISTENCY_RATIO_TO =").Append(Ratio_To)
            ;
            // The query runs without the passed command.
            DataTable Dt = DB.ExecuteQuery(sSql.ToString());
            if (Dt.Rows.Count > 0)
                    return false;
                return true;
        }
    }
}
