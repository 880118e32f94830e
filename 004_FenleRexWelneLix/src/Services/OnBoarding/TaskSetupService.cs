/*
 * Reads and writes HCM.TASK_SETUP_T rows. Save picks insert or update from the record's TASK_ID,
 * stamps the login user and a database date expression into the audit columns, and runs one text
 * statement through DB.ExecuteDML. Deletes go through TransactionHandler with a bound TASK_ID
 * parameter. The readers differ only in their ACTIVE filter and sort order.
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
    public class TaskSetupService
    {
        public string GetLoginUser()
        {
            return FenleRex.BelvaVia.Utils.UserGlobals.GetUserName();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. it's is
        /// sent as 'it''s'; a null object becomes an empty string through Convert.ToString.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        public void Save(TaskSetup record)
        {
            string strSysdate = DBSyntax.GetSysdateSyntax();
            string strSysdateOracle = DBSyntax.GetSysdate();
            string strSQL = null;

            // A TASK_ID of 0 marks an unsaved record. The next id is one above the current
            // maximum, e.g. 8 when the highest is 7, or 1 on an empty table because NVL turns the
            // null max into 0. It is written back to record so the caller sees it.
            if (record.TASK_ID == 0)
            {
                strSQL = "select NVL(max(TASK_ID),0)+1 from HCM.TASK_SETUP_T ";
                record.TASK_ID = Convert.ToInt32(DB.ExecuteQuery(strSQL).Rows[0][0].ToString());

                strSQL = "insert into HCM.TASK_SETUP_T (TASK_ID,TASK_DESC,ACTIVE,CREATED_BY,CREATION_DATE) ";
                strSQL = strSQL + " values ('" + record.TASK_ID.ToString() + "','" + EscapeSql(record.TASK_DESC) + "','" + EscapeSql(record.ACTIVE) + "','" + EscapeSql(GetLoginUser()) + "'," + strSysdate + ") ";

            }
            else
            {
                // Only the description, the flag and the last-updated audit columns change.
                // CREATED_BY and CREATION_DATE keep their insert values, and an id that matches no
                // row updates nothing.
                strSQL = "update HCM.TASK_SETUP_T set TASK_DESC='" + EscapeSql(record.TASK_DESC) + "',ACTIVE='" + EscapeSql(record.ACTIVE) + "',LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "',LAST_UPDATE_DATE=" + strSysdate + " ";
                strSQL = strSQL + " where TASK_ID='" + record.TASK_ID.ToString() + "'  ";
            }

            DB.ExecuteDML(strSQL);
        }

        /// <summary>
        /// Removes one task by TASK_ID inside a transaction from TransactionHandler, using a
        /// bound parameter.
        /// </summary>
        public void Delete(TaskSetup record)
        {
            TransactionHandler trx_handler = new TransactionHandler();

            TransactionHandler.TransactionBody trx_body = (command) =>
            {
                Oracle.ManagedDataAccess.Client.OracleParameter[] p = new Oracle.ManagedDataAccess.Client.OracleParameter[] {
                    new Oracle.ManagedDataAccess.Client.OracleParameter("TASK_ID",record.TASK_ID)
                };
                DB.DeleteRecord("HCM.TASK_SETUP_T", p, command);
            };

            trx_handler.ExecuteTransaction(trx_body);
        }

        public void DeleteBulkTask(TaskSetup[] records)
        {
            TransactionHandler trx_handler = new TransactionHandler();

            // Every delete uses the one command the handler passes in, so the whole array is
            // handled in a single transaction body; an empty array issues no delete.
            TransactionHandler.TransactionBody trx_body = (command) =>
            {
                foreach (TaskSetup record in records)
                {
                    Oracle.ManagedDataAccess.Client.OracleParameter[] p = new Oracle.ManagedDataAccess.Client.OracleParameter[] {
                        new Oracle.ManagedDataAccess.Client.OracleParameter("TASK_ID",record.TASK_ID)
                    };
                    DB.DeleteRecord("HCM.TASK_SETUP_T", p, command);
                }
            };

            trx_handler.ExecuteTransaction(trx_body);
        }


        public DataTable GetData()
        {
            string strSQL = "select * from HCM.TASK_SETUP_T order by TASK_ID ";

            return DB.ExecuteQuery(strSQL);
        }

        public DataTable GetDataByDescription()
        {
            string strSQL = "select * from HCM.TASK_SETUP_T where ACTIVE='1' order by TASK_DESC";

            return DB.ExecuteQuery(strSQL);
        }

        public DataTable GetActiveData()
        {
            string strSQL = "select * from HCM.TASK_SETUP_T where ACTIVE='1' order by TASK_ID ";

            return DB.ExecuteQuery(strSQL);
        }
    }
}
