/*
 * Keeps the volume bands of a sub-product's expense-margin rows contiguous. Each header row is
 * identified by HD_CODE, and the previous band is the row whose HD_CODE is one less than
 * record.MaxValue. Before a save, the new upper bound must not fall below the previous one. After
 * the save, the new row's VOLUME_SIZE_FROM is set to the previous upper bound plus one.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProductSetupExpenseMargin : DBService
    {
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // int.Parse throws if VOLUME_SIZE_TO is empty or not a number.
            int currentVolumeSizeTo = int.Parse(GetColumnValue(record, "VOLUME_SIZE_TO"));
            // The helper returns the previous TO plus one, so subtracting one gets back the
            // previous TO. It returns 0 when there is no previous row, which gives -1 here and
            // skips the check. For example, a previous TO of 100 gives 100, so 80 throws while 100
            // or more passes. A previous TO of 0 also skips the check.
            int previousVolumeSizeTo = GetPreviousVolumeSizeTo(record.MaxValue, record, command) - 1;
            if (previousVolumeSizeTo > 0)
            {
                if (currentVolumeSizeTo < previousVolumeSizeTo)
                {
                    throw new CustomException("Volume to Size should greater than previous Volumes");
                }
            }
        }

        /// <summary>
        /// Reads VOLUME_SIZE_TO from the row with HD_CODE one less than HDCode, for the same org
        /// and main and sub product. It returns that value plus one, ready to use as the next
        /// band's start, or 0 when no such row exists.
        /// </summary>
        public int GetPreviousVolumeSizeTo(int HDCode,  SaveDataModel record, OracleCommand command)
        {
            string query = "select VOLUME_SIZE_TO  from GLAS_SUB_PROD_EXP_MARGIN_HD_T  ";
            query += " Where  ";
            query = query + " Org_ID='" + SqlText(GetColumnValue(record, "ORG_ID")) + "'  ";
            query = query + " AND SUB_PRODUCT_CODE= '" + SqlText(GetColumnValue(record, "SUB_PRODUCT_CODE")) + "'  ";
            query = query + " AND MAIN_PRODUCT_CODE ='" + SqlText(GetColumnValue(record, "MAIN_PRODUCT_CODE")) + "'";
            query = query + " and HD_CODE=" + (HDCode - 1).ToString();
            DataTable dtRes = DB.ExecuteQuery(query, command);
            
            if (dtRes.Rows.Count > 0)
            {
                return Convert.ToInt32(dtRes.Rows[0][0].ToString())+1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Relies on record.MaxValue holding the HD_CODE of the row just inserted. If the previous
        /// band ends at 100, the new row's VOLUME_SIZE_FROM becomes 101; the first band gets 0. The
        /// value is written as a quoted string.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string hDCode = record.MaxValue.ToString() ?? "";
            int updatedVolumeSizeFrom = GetPreviousVolumeSizeTo(Convert.ToInt32(hDCode),record, command);
            string updateQuery = " Update GLAS_SUB_PROD_EXP_MARGIN_HD_T";
            updateQuery = updateQuery + " Set VOLUME_SIZE_FROM ='" + updatedVolumeSizeFrom.ToString() + "'";
            updateQuery = updateQuery + " Where Org_ID='" + SqlText(GetColumnValue(record, "ORG_ID")) + "' AND SUB_PRODUCT_CODE= '" + SqlText(GetColumnValue(record, "SUB_PRODUCT_CODE")) + "' AND MAIN_PRODUCT_CODE ='" + SqlText(GetColumnValue(record, "MAIN_PRODUCT_CODE")) + "'";
            updateQuery = updateQuery + " AND HD_CODE=" + hDCode;
            DB.ExecuteDML(updateQuery, command);
        }
    }
}
