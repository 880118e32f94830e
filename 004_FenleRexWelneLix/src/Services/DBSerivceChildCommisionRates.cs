/*
 * Validates and links commission slabs in TK_COMMISSION_SLAB_T so each slab starts one above where
 * the previous slab ends. Before a save, the record's TO_SIZE is checked against the TO_SIZE of
 * the slab whose SLAB_ID is one below record.MaxValue. After the save, the same lookup in
 * GetPreviousSlabSize supplies the new slab's FROM_SIZE. Every lookup and the update are keyed by
 * org, sub product and main product, and all run on the caller's OracleCommand.
 */
using System;
using System.Linq;
using System.Data;

using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBSerivceChildCommisionRates : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // int.Parse throws when TO_SIZE is empty or not a whole number, so the save stops
            // before any query runs.
            Int32  Val = int.Parse(GetColumnValue(record, "TO_SIZE"));
            // GetPreviousSlabSize returns the previous TO_SIZE plus one, or 0 when there is no
            // previous slab, so subtracting 1 gives back the previous TO_SIZE, or -1 for the first
            // slab. Example: previous TO_SIZE 500 gives 501 and then PreVal 500, so TO_SIZE 400
            // throws while 500 passes. When the previous TO_SIZE is 0 or less, the check is
            // skipped.
            Int32 PreVal = (GetPreviousSlabSize(record.MaxValue, record, command)-1);
            if (PreVal > 0 && Val < PreVal)
            {
               throw new FenleRex.DordaTia.Utils.CustomException("Commission Rate should be  greater than previous Volumes"); 
            }
        }

        /// <summary>
        /// Reads TO_SIZE of slab Slab_Id - 1 for the same org and products and returns it plus one,
        /// which is the first size the next slab should start at. Returns 0 when that slab does not
        /// exist, for example when Slab_Id is 1.
        /// </summary>
        public int  GetPreviousSlabSize(int Slab_Id,SaveDataModel record, OracleCommand command)
        {
            string ssql = "select TO_SIZE  from TK_COMMISSION_SLAB_T  ";
            ssql = ssql + " Where  ";
            ssql = ssql + " Org_ID=:ORG_ID  ";
            ssql = ssql + " AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            ssql = ssql + " AND MAIN_PRODUCT_CODE =:MAIN_PRODUCT_CODE";
            ssql = ssql + " and SLAB_ID=" + (Slab_Id - 1).ToString();
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                                                              new OracleParameter("SUB_PRODUCT_CODE", GetColumnValue(record, "SUB_PRODUCT_CODE")),
                                                              new OracleParameter("MAIN_PRODUCT_CODE", GetColumnValue(record, "MAIN_PRODUCT_CODE")) };


            System.Data.DataTable dt = DB.ExecuteQuery(ssql, param, command);
            if (dt.Rows.Count > 0)
            {
                // A null TO_SIZE turns into an empty string here, and Convert.ToInt32 throws a
                // FormatException on it.
                return Convert.ToInt32(dt.Rows[0][0].ToString())+1;
            }
            else
                return 0;
        }
        /// <summary>
        /// Sets FROM_SIZE of the slab just saved to the previous slab's TO_SIZE plus one. Example:
        /// the previous slab ends at 500, so the new slab gets FROM_SIZE 501. The first slab gets
        /// 0.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // record.MaxValue is used as the SLAB_ID of the saved row, both for the lookup and in
            // the WHERE clause of the update.
            string SlabIDs = record.MaxValue.ToString() ;
            Int32  PreVal = GetPreviousSlabSize(Convert.ToInt32(SlabIDs), record, command);
            string sql = " Update TK_COMMISSION_SLAB_T";
            sql = sql + " Set FROM_SIZE ='" + PreVal.ToString() + "'";
            sql = sql + " Where Org_ID=:ORG_ID AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE AND MAIN_PRODUCT_CODE =:MAIN_PRODUCT_CODE";
            sql = sql + " AND SLAB_ID="+SlabIDs;
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                                                              new OracleParameter("SUB_PRODUCT_CODE", GetColumnValue(record, "SUB_PRODUCT_CODE")),
                                                              new OracleParameter("MAIN_PRODUCT_CODE", GetColumnValue(record, "MAIN_PRODUCT_CODE")) };
            DB.ExecuteDML(sql, param, command);
        }
    }
}
