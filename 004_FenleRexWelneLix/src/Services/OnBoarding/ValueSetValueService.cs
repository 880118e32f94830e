/*
 * Stores and reads the values that belong to a value set in HCM.VALUE_SET_VALUES_T. Save inserts
 * when VALUE_ID is 0 and updates otherwise, building one SQL string that DB.ExecuteDML runs, with
 * the login user and a database date expression in the audit columns. The readers fetch one set's
 * values, with or without the ACTIVE='1' filter, or every active value across all sets.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Web.Configuration;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class ValueSetValueService
    {
        public string GetLoginUser()
        {
            return FenleRex.BelvaVia.Utils.UserGlobals.GetUserName();
        }

        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        public void Save(ValueSetValue record)
        {
            string strSysdate = DBSyntax.GetSysdateSyntax();
            string strSysdateOracle = DBSyntax.GetSysdate();
            string strSQL = null;

            if (record.VALUE_ID == 0)
            {
                // The next VALUE_ID is one above the highest in the whole table, not within the
                // set: with ids 1 to 5 spread over two sets, a new value in either set gets 6.
                strSQL = "select NVL(max(VALUE_ID),0)+1 from HCM.VALUE_SET_VALUES_T ";
                record.VALUE_ID = Convert.ToInt32(DB.ExecuteQuery(strSQL).Rows[0][0].ToString());

                strSQL = "insert into HCM.VALUE_SET_VALUES_T (VALUE_ID,VALUE_DESC,VALUE_SCORE,VALUE_SET_ID,ACTIVE,CREATED_BY,CREATION_DATE) ";
                strSQL = strSQL + " values ('" + record.VALUE_ID.ToString() + "','" + EscapeSql(record.VALUE_DESC) + "','" + record.VALUE_SCORE.ToString() + "','" + record.VALUE_SET_ID.ToString() + "','" + EscapeSql(record.ACTIVE) + "','" + EscapeSql(GetLoginUser()) + "'," + strSysdate + ") ";

            }
            else
            {
                // VALUE_SET_ID is matched in the WHERE clause but never set, so Save cannot move a
                // value to another set. A record whose set id differs from the stored one changes
                // no row.
                strSQL = "update HCM.VALUE_SET_VALUES_T set VALUE_DESC='" + EscapeSql(record.VALUE_DESC) + "',ACTIVE='" + EscapeSql(record.ACTIVE) + "',VALUE_SCORE='" + record.VALUE_SCORE.ToString() + "',LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "',LAST_UPDATE_DATE=" + strSysdate + " ";
                strSQL = strSQL + " where VALUE_ID='" + record.VALUE_ID.ToString() + "' and VALUE_SET_ID='" + record.VALUE_SET_ID.ToString() + "'  ";
            }

            DB.ExecuteDML(strSQL);
        }
        

        public DataTable GetData(int ValueSetId)
        {
            string strSQL = "select * from HCM.VALUE_SET_VALUES_T where VALUE_SET_ID='" + ValueSetId.ToString() + "' order by VALUE_ID ";
            return DB.ExecuteQuery(strSQL);
        }

        public DataTable GetActiveData(int ValueSetId)
        {
            string strSQL = "select * from HCM.VALUE_SET_VALUES_T where ACTIVE='1' and VALUE_SET_ID='"+ValueSetId.ToString()+ "' order by VALUE_ID ";
            return DB.ExecuteQuery(strSQL);
        }

        public DataTable GetActiveDataAll()
        {
            // Sorting by set and then by value keeps each set's values together.
            string strSQL = "select * from HCM.VALUE_SET_VALUES_T where ACTIVE='1' order by VALUE_SET_ID,VALUE_ID ";
            return DB.ExecuteQuery(strSQL);
        }
    }
}
