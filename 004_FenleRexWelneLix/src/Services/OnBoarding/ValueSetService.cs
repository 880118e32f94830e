/*
 * Keeps HCM.VALUE_SETS_T rows in step with ValueSet records. Save inserts when VALUE_SET_ID is 0
 * and updates otherwise, filling the created or last-updated audit columns from the login user and
 * a database date expression. Delete and Save each send one concatenated statement to
 * DB.ExecuteDML. The readers return DataTables, either filtered on ACTIVE='1' or not, and ordered
 * by id or description.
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
    public class ValueSetService
    {
        public string GetLoginUser()
        {
            return FenleRex.BelvaVia.Utils.UserGlobals.GetUserName();
        }

        /// <summary>
        /// Doubles single quotes so text stays inside its quoted literal: a description of it's is
        /// sent as 'it''s'.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        public void Save(ValueSet record)
        {
            string strSysdate = DBSyntax.GetSysdateSyntax();
            string strSysdateOracle = DBSyntax.GetSysdate();
            string strSQL = null;

            if (record.VALUE_SET_ID == 0)
            {
                strSQL = "select NVL(max(VALUE_SET_ID),0)+1 from HCM.VALUE_SETS_T ";
                // The new id is NVL(max,0)+1, so an empty table yields 1; it is stored back on
                // record for the caller.
                record.VALUE_SET_ID = Convert.ToInt32(DB.ExecuteQuery(strSQL).Rows[0][0].ToString());

                strSQL = "insert into HCM.VALUE_SETS_T (VALUE_SET_ID,VALUE_SET_DESC,ACTIVE,CREATED_BY,CREATION_DATE) ";
                strSQL = strSQL + " values ('" + record.VALUE_SET_ID.ToString() + "','" + EscapeSql(record.VALUE_SET_DESC) + "','" + EscapeSql(record.ACTIVE) + "','" + EscapeSql(GetLoginUser()) + "'," + strSysdate + ") ";

            }
            else
            {
                strSQL = "update HCM.VALUE_SETS_T set VALUE_SET_DESC='" + EscapeSql(record.VALUE_SET_DESC) + "',ACTIVE='" + EscapeSql(record.ACTIVE) + "',LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "',LAST_UPDATE_DATE=" + strSysdate + " ";
                strSQL = strSQL + " where VALUE_SET_ID='" + record.VALUE_SET_ID.ToString() + "'  ";
            }

            DB.ExecuteDML(strSQL);
        }

        /// <summary>
        /// Runs as its own statement through DB.ExecuteDML, with no TransactionHandler; an id with
        /// no matching row deletes nothing.
        /// </summary>
        public void Delete(ValueSet record)
        {
            string strSQL = null;
            strSQL = "DELETE FROM HCM.VALUE_SETS_T ";
            strSQL = strSQL + " where VALUE_SET_ID='" + record.VALUE_SET_ID.ToString() + "'  ";

            DB.ExecuteDML(strSQL);
        }


        public DataTable GetData()
        {
            string strSQL = "select * from HCM.VALUE_SETS_T order by VALUE_SET_ID ";

            return DB.ExecuteQuery(strSQL);
        }


        public DataTable GetDataByDescription()
        {
            string strSQL = "select * from HCM.VALUE_SETS_T where ACTIVE='1' order by VALUE_SET_DESC ";

            return DB.ExecuteQuery(strSQL);
        }

        public DataTable GetActiveData()
        {
            string strSQL = "select * from HCM.VALUE_SETS_T where ACTIVE='1' order by VALUE_SET_ID ";

            return DB.ExecuteQuery(strSQL);
        }


    }
}
