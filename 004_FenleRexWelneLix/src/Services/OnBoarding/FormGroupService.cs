/*
 * Keeps the rows of HCM.FORM_GROUP_T, the groups that FormSetupService maps forms to. Save inserts
 * when GROUP_ID is 0 and updates otherwise. The readers return all groups, or only those with
 * ACTIVE='1', ordered by GROUP_ID.
 */
using System;
using System.Linq;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.BelvaVia.Services.NewSecurity;


namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class FormGroupService
    {
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }
        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal; null returns
        /// null, which concatenation adds as nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        public void Save(FormGroup record)
        {
            string Sysdate = DBSyntax.GetSysdateSyntax();
            string sysdate = DBSyntax.GetSysdate();
            string sql = null;
            if (record.GROUP_ID == 0)
            {
                // The new ID is one past the current maximum, or 1 for an empty table through nvl.
                // It is written back into record so the caller sees it.
                sql = "select nvl(max(GROUP_ID),0)+1 from HCM.FORM_GROUP_T ";
                record.GROUP_ID = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
                sql = "insert into HCM.FORM_GROUP_T (GROUP_ID,GROUP_DESC,ACTIVE,CREATED_BY,CREATION_DATE) ";
                sql += " values ('" + record.GROUP_ID.ToString() + "','" + EscapeSql(record.GROUP_DESC) + "','" + EscapeSql(Convert.ToString(record.ACTIVE)) + "','" + GetLoginUser() + "'," + Sysdate + ") ";
            }
            else
            {
                // An update leaves CREATED_BY and CREATION_DATE as they are and fills only the
                // last-update columns.
                sql = "update HCM.FORM_GROUP_T set GROUP_DESC='" + EscapeSql(record.GROUP_DESC) + "'";
                sql += ",ACTIVE='" + EscapeSql(Convert.ToString(record.ACTIVE)) + "'";
                sql += ",LAST_UPDATED_BY='" + GetLoginUser() + "'";
                sql += ",LAST_UPDATE_DATE=" + Sysdate + " ";
                sql += " where GROUP_ID='" + record.GROUP_ID.ToString() + "'  ";
            }
            DB.ExecuteDML(sql);
        }
        public DataTable GetData()
        {
            string sql = " select * from HCM.FORM_GROUP_T order by GROUP_ID ";
            return DB.ExecuteQuery(sql);
        }
        public DataTable GetActiveData()
        {
            string sql = " select * from HCM.FORM_GROUP_T where ACTIVE='1' order by GROUP_ID ";
            return DB.ExecuteQuery(sql);
        }
    }
}
