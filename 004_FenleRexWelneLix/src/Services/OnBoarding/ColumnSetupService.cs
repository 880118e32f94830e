/*
 * Saves and reads column definitions in HCM.COLUMN_SETUP_T through SQL strings run by the DB
 * helper. Save picks insert or update from COLUMN_ID, fills the audit columns with the logged-in
 * user and the database date expression, and writes SQL NULL when no value set is linked. GetData
 * returns every row and GetActiveData only rows with ACTIVE '1', both ordered by COLUMN_ID.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;

namespace FenleRex.WelneLix.Services.OnBoarding
{

    public class ColumnSetupService
    {
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        /// <summary>
        /// Doubles embedded single quotes and wraps the result in quotes; null becomes ''.
        /// </summary>
        private static string Quote(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        public void Save(ColumnSetup record)
        {
            string SysDate = DBSyntax.GetSysdateSyntax();
            string SysDateTime = DBSyntax.GetSysdate();
            // VALUE_SET_ID is nullable. Without a value, the bare word null is put into the SQL so
            // the column is cleared on both insert and update; a value of 5 becomes '5'.
            string VALUE_SET_ID="null";
            if(record.VALUE_SET_ID.HasValue)
            {
               VALUE_SET_ID="'"+record.VALUE_SET_ID.ToString()+"'";
            }
            string sql = null;
            if (record.COLUMN_ID == 0)
            {
                // A new ID is the current maximum plus one, or 1 on an empty table, and it is
                // stored back on the record for the caller.
                sql = "select NVL(max(COLUMN_ID),0)+1 from HCM.COLUMN_SETUP_T ";
                record.COLUMN_ID = System.Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
                sql = "insert into HCM.COLUMN_SETUP_T (COLUMN_ID,COLUMN_DESC,ACTIVE,COLUMN_TYPE,VALUE_SET_ID,CREATED_BY,CREATION_DATE) ";
                sql += " values ('" + record.COLUMN_ID.ToString() + "','" + (record.COLUMN_DESC ?? "").Replace("'", "''") + "'," + Quote(System.Convert.ToString(record.ACTIVE)) + "," + Quote(System.Convert.ToString(record.COLUMN_TYPE)) + "," + VALUE_SET_ID + ",'" + GetLoginUser() + "'," + SysDate + ") ";
            }
            else
            {
                // The update is built one column at a time and leaves CREATED_BY and CREATION_DATE
                // as they are.
                sql = "update HCM.COLUMN_SETUP_T set COLUMN_DESC='" + (record.COLUMN_DESC ?? "").Replace("'", "''") + "'";
                sql += ",ACTIVE=" + Quote(System.Convert.ToString(record.ACTIVE));
                sql += ",COLUMN_TYPE=" + Quote(System.Convert.ToString(record.COLUMN_TYPE));
                sql += ",VALUE_SET_ID=" + VALUE_SET_ID + "";
                sql += ",LAST_UPDATED_BY='" + GetLoginUser() + "'";
                sql += ",LAST_UPDATE_DATE=" + SysDate + " ";
                sql += " where COLUMN_ID='" + record.COLUMN_ID.ToString() + "'  ";
            }

            DB.ExecuteDML(sql);


        }

        public System.Data.DataTable GetData()
        {

            string sql = "select * from HCM.COLUMN_SETUP_T order by COLUMN_ID ";

            return DB.ExecuteQuery(sql);
        }
        public System.Data.DataTable GetActiveData()
        {
            string sql = "select * from HCM.COLUMN_SETUP_T where ACTIVE='1' order by COLUMN_ID ";

            return DB.ExecuteQuery(sql);
        }
    }
}
