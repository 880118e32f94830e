/*
 * Keeps volume discount slabs in GLAS_TREATY_VOL_DISC_T contiguous and increasing for one ORG_ID,
 * TREATY_CODE and TREATY_DETAIL_CODE. Before a save or update, a slab is rejected if its
 * NO_OF_LIVES_TO already exists or if any slab with a larger NO_OF_LIVES_TO exists, so new slabs
 * can only be added at the top. After a save, NO_OF_LIVES_FROM of the new row is set to one above
 * the highest lower NO_OF_LIVES_TO, so the caller supplies only the upper bound.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Data;
using System.Linq;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildVolumeDiscount : DBService
    {
        /// <summary>
        /// Returns the highest NO_OF_LIVES_TO below the record's, plus one. With slabs ending at 10
        /// and 25 and a record ending at 40, the result is 26, and with no lower slab the NVL
        /// yields 0 and the result is 1. The aggregate query always returns one row.
        /// </summary>
        public int PreviousNoOfLives(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            string strQryPre = "select " + DBSyntax.NVL + "(MAX(NO_OF_LIVES_TO), 0)"  + "  NO_OF_LIVES_TO from GLAS_TREATY_VOL_DISC_T  ";
            strQryPre += " Where  ";
            strQryPre += " Org_ID=:ORG_ID  ";
            strQryPre += " AND TREATY_CODE=:TREATY_CODE  ";
            strQryPre += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQryPre += " and NO_OF_LIVES_TO < :NO_OF_LIVES_TO";
            var paramArray = new[] {
                new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")),
                new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")),
                new OracleParameter("NO_OF_LIVES_TO", GetColumnValue(record, "NO_OF_LIVES_TO"))
            };
            DataTable dtPre = DB.ExecuteQuery(strQryPre, paramArray, command);
            if (dtPre.Rows.Count > 0)
            {
                return Convert.ToInt32(dtPre.Rows[0][0].ToString()) + 1;
            }

            return 0;

        }


        /// <summary>
        /// record.MaxValue is used as the DISCOUNT_CODE of the row just saved, and Convert.ToInt32
        /// throws if it is not numeric.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string DISCOUNT_CODE = record.MaxValue.ToString() ?? "";    
            int Previoslives = PreviousNoOfLives(Convert.ToInt32(DISCOUNT_CODE), record, command);
         
            //UPDATE
            string strQryU = " Update GLAS_TREATY_VOL_DISC_T";
            // The computed lower bound is written as a quoted string. The key values are
            // concatenated with their single quotes doubled rather than bound as parameters.
            strQryU += " Set NO_OF_LIVES_FROM ='" + Previoslives.ToString() + "'";
            strQryU += " Where  ";
            strQryU += " Org_ID='" + (GetColumnValue(record, "ORG_ID") ?? "").Replace("'", "''") + "'  ";
            strQryU += " AND TREATY_CODE='" + (GetColumnValue(record, "TREATY_CODE") ?? "").Replace("'", "''") + "'  ";
            strQryU += " AND TREATY_DETAIL_CODE= '" + (GetColumnValue(record, "TREATY_DETAIL_CODE") ?? "").Replace("'", "''") + "'  ";
            // Narrowing by DISCOUNT_CODE limits the update to the saved slab within its treaty
            // detail.
            strQryU += " AND DISCOUNT_CODE=" + DISCOUNT_CODE;
            DB.ExecuteDML(strQryU, command);
        }
  

       /// <summary>
       /// Runs two checks in order. A slab with the same NO_OF_LIVES_TO fails with "This
       /// Combination already exists", and then any slab with a larger NO_OF_LIVES_TO fails with
       /// "Bigger slab already exists". With slabs ending at 10 and 25, a new slab ending at 20 or
       /// 25 is rejected and one ending at 40 passes.
       /// </summary>
       public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string strQry = "select *   from GLAS_TREATY_VOL_DISC_T  ";
            strQry += " Where  ";
            strQry += " Org_ID=:ORG_ID  ";
            strQry += " AND TREATY_CODE=:TREATY_CODE  ";
            strQry += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQry += " and NO_OF_LIVES_TO = :NO_OF_LIVES_TO";
            var paramArray = new[] {
                new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")),
                new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")),
                new OracleParameter("NO_OF_LIVES_TO", GetColumnValue(record, "NO_OF_LIVES_TO"))
            };
            DataTable dt = DB.ExecuteQuery(strQry, paramArray, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            strQry = "select count(*) ROWCOUNT from GLAS_TREATY_VOL_DISC_T  ";
            strQry += " Where  ";
            strQry += " Org_ID=:ORG_ID  ";
            strQry += " AND TREATY_CODE=:TREATY_CODE  ";
            strQry += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQry += " and NO_OF_LIVES_TO > :NO_OF_LIVES_TO";
            paramArray = new[] {
                new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")),
                new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")),
                new OracleParameter("NO_OF_LIVES_TO", GetColumnValue(record, "NO_OF_LIVES_TO"))
            };
            dt = DB.ExecuteQuery(strQry, paramArray, command);
            if (dt.Rows.Count > 0)
            {
                // count(*) always returns one row, so the result is judged by its ROWCOUNT value
                // rather than by Rows.Count.
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }

         /// <summary>
         /// Runs the same two checks as BeforeSave, but the row being edited is excluded by
         /// DISCOUNT_CODE, so saving a slab with its own unchanged NO_OF_LIVES_TO passes. Only the
         /// top slab can be edited without error: with slabs ending at 10 and 25, editing the 10
         /// slab fails because 25 is larger.
         /// </summary>
         public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string strQry = "select *   from GLAS_TREATY_VOL_DISC_T  ";
            strQry += " Where  ";
            strQry += " Org_ID=:ORG_ID  ";
            strQry += " AND TREATY_CODE=:TREATY_CODE  ";
            strQry += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";      
            strQry += " and NO_OF_LIVES_TO = :NO_OF_LIVES_TO";
            strQry += " and DISCOUNT_CODE != :DISCOUNT_CODE";
            var paramArray = new[] {
                new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")),
                new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")),
                new OracleParameter("NO_OF_LIVES_TO", GetColumnValue(record, "NO_OF_LIVES_TO")),
                new OracleParameter("DISCOUNT_CODE", GetColumnValue(record, "DISCOUNT_CODE"))
            };
            DataTable dt = DB.ExecuteQuery(strQry, paramArray, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            strQry = "select count(*) ROWCOUNT from GLAS_TREATY_VOL_DISC_T  ";
            strQry += " Where  ";
            strQry += " Org_ID=:ORG_ID  ";
            strQry += " AND TREATY_CODE=:TREATY_CODE  ";
            strQry += " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            strQry += " and NO_OF_LIVES_TO > :NO_OF_LIVES_TO";
            strQry += " and DISCOUNT_CODE != :DISCOUNT_CODE";
            paramArray = new[] {
                new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")),
                new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")),
                new OracleParameter("NO_OF_LIVES_TO", GetColumnValue(record, "NO_OF_LIVES_TO")),
                new OracleParameter("DISCOUNT_CODE", GetColumnValue(record, "DISCOUNT_CODE"))
            };
            dt = DB.ExecuteQuery(strQry, paramArray, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }
    }
}
