/*
 * Builds SQL text for a per-user task register table, runs it through DB, and returns query
 * results as DataTables. SaveData either opens a new register row with the next ID for the
 * organization or, for an existing ID, stamps its closing time through CloseTask. UpdateSummary
 * edits the summary and an optional time-out. The two query methods read history filtered by date,
 * month or year, or read the rows created today. Text values pass through EscapeSql and month or
 * year values through SqlNumber before being concatenated in.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using TeldaNex.Models;

namespace TeldaNex.Services
{
    public class TaskRegisterService
    {
        /// <summary>
        /// Holds the database's current-time expression text, fetched once per instance and
        /// concatenated unquoted into statements.
        /// </summary>
        string DateNow = DBSyntax.GetSysdateSyntax();

        public void SaveData(TaskRegisterSetupModel record)
        {
            // A registerId of 0 means no row exists yet, so a new one is inserted. Any other value
            // closes the existing row.
            if (record.registerId == 0)
            {
                // The next ID is the organization's highest ID plus one. For example, a maximum of
                // 7 gives 8, and NVL turns an empty organization into 0, so its first ID is 1.
                String TotalrecId = "select " + DBSyntax.NVL + "(Max(REGISTER_ID),0)REGISTERID from TASK_REGISTER_MAIN_T where ORG_ID=" + record.orgId.ToString();
                DataTable TotalrecIdDataTable = new DataTable();
                TotalrecIdDataTable = DB.ExecuteQuery(TotalrecId);
                int registerId = int.Parse(TotalrecIdDataTable.Rows[0]["REGISTERID"].ToString()) + 1;
                String sql = "Insert into TASK_REGISTER_MAIN_T (ORG_ID, REGISTER_ID,CREATED_BY,T_DATE,CREATION_DATE,TIME_IN)";
                // T_DATE, CREATION_DATE and TIME_IN all receive the current time. TIME_OUT stays
                // unset until CloseTask runs.
                sql = sql + " Values  (" + record.orgId.ToString() + "," + registerId.ToString() + ",'" + EscapeSql(UserGlobals.GetUserName()) + "'," + DateNow + "," + DateNow + "," + DateNow + ")";
                DB.ExecuteDML(sql);
            }
            else
            {
                CloseTask(record);
            }
        }

        public void UpdateSummary(TaskRegisterSetupModel record)
        {
            String sql = "UPDATE TASK_REGISTER_MAIN_T SET TASK_SUMMARY='" + EscapeSql(record.TASK_SUMMARY) + "'";
            // TIME_OUT is changed only when supplied, and is parsed with an hour-minute format
            // such as "17:30".
            if (record.TIME_OUT != null)
            {
                sql = sql + " ,TIME_OUT=to_timestamp('" + EscapeSql(Convert.ToString(record.TIME_OUT)) + "','HH24:MI ')";
            }

            sql =sql+ " ,LAST_UPDATED_BY ='" + EscapeSql(UserGlobals.GetUserName()) + "',LAST_UPDATE_DATE=" + DateNow + " where REGISTER_ID=" + record.registerId.ToString() + " AND ORG_ID=" + record.orgId.ToString();


            DB.ExecuteDML(sql);
        }
        public void CloseTask(TaskRegisterSetupModel record)
        {
            // Overwrites TIME_OUT with the current time each time it is called, including on a row
            // that was already closed.
            String sql = "UPDATE TASK_REGISTER_MAIN_T SET TIME_OUT=" + DateNow + ",LAST_UPDATED_BY='" + EscapeSql(UserGlobals.GetUserName()) + "',LAST_UPDATE_DATE=" + DateNow + " where REGISTER_ID=" + record.registerId.ToString() + " and ORG_ID=" + record.orgId.ToString();

            DB.ExecuteDML(sql);
        } 

        public DataTable GetDailyHistoryData(TaskRegisterSetupModel model)
        {
            String columnstr = "to_char(T_DATE,'" + DateFormats.DD_MM_YYYY + "') T_DATE";
            columnstr += ",to_char(TIME_IN,'HH12:MI:SS AM') TIME_IN,to_char(TIME_IN,'HH24:MI:SS') ENTER_TIME";
            columnstr += ",to_char(TIME_OUT,'HH12:MI:SS AM') TIME_OUT";
            columnstr += ",TASK_SUMMARY,ORG_ID,REGISTER_ID";


            String tablestr = "TASK_REGISTER_MAIN_T";

           
            String whereclause = "WHERE ORG_ID=" + model.orgId.ToString() + " and CREATED_BY='" + EscapeSql(model.CURRENT_USER) + "'";

            // A specific date wins over month and year. Year filters only when a month is also
            // given.
            if (!string.IsNullOrEmpty(model.TASK_DATE))
            {
                whereclause = whereclause + "and to_char(T_DATE,'" + DateFormats.DD_MM_YYYY + "')='" + EscapeSql(model.TASK_DATE) + "'";
            }
            else
            {
                if (!string.IsNullOrEmpty(model.TASK_MONTH))
                {
                    // A non-numeric month becomes NULL, and a comparison with NULL matches no
                    // rows.
                    whereclause = whereclause + "AND extract(month from T_DATE) =" + SqlNumber(model.TASK_MONTH);
                    if (!string.IsNullOrEmpty(model.TASK_YEAR))
                        whereclause = whereclause + "AND extract(year from T_DATE) =" + SqlNumber(model.TASK_YEAR);
                }
            }
            

            whereclause += " ORDER BY T_DATE DESC";

            String selection = new StringBuilder("select ").Append(columnstr.ToString()).
            Append(" from ").Append(tablestr.ToString()).
            Append(" ").Append(whereclause.ToString()).ToString();






            return DB.ExecuteQuery(selection);

        }

        public DataTable GetLastTaskRegisterData(TaskRegisterSetupModel model)
        {
            String sql = "SELECT REGISTER_ID,TASK_SUMMARY,to_char (TIME_OUT , 'HH12:MI:SS AM')TIME_OUT,to_char(TIME_IN,'HH12:MI:SS AM')TIME_IN,to_char(T_DATE,'dd/mm/yyyy' )T_DATE";
            sql += " FROM TASK_REGISTER_MAIN_T";
            // TRUNC drops the time of day, so only rows whose creation day equals the database's
            // current day are returned.
            sql = sql + " where ORG_ID = " + model.orgId.ToString() + " and CREATED_BY ='" + EscapeSql(model.CURRENT_USER) + "' and TRUNC(CREATION_DATE)=TRUNC(SYSDATE)";
            return DB.ExecuteQuery(sql);
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil inside the literal. Null is
            // returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            int number;
            // "12" stays "12", while "abc" or an empty value becomes the SQL literal NULL.
            return int.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
