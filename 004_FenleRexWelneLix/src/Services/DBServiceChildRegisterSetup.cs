/*
 * Allows a user at most one register/task summary per day for each org and register. BeforeSave
 * counts that user's rows in TASK_REGISTER_SUMMARY_T created today and throws a CustomException if
 * any exist, which stops the save.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildRegisterSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string registerId = GetColumnValue(record, "REGISTER_ID");
            string detailId = GetColumnValue(record, "DETAIL_ID");
            string createdBy = UserGlobals.GetUserName();

            // trunc removes the time part on both sides, so a row created at any time today
            // matches.
            string sql = "select count(DETAIL_ID) from TASK_REGISTER_SUMMARY_T where ORG_ID='"+Quote(orgId)+"' and REGISTER_ID='"+Quote(registerId)
                +"' and CREATED_BY='"+Quote(createdBy)+"' and trunc(CREATION_DATE)=trunc(sysdate)";
            int count = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());

            if(count>0)
            {
                throw new CustomException("Only one Register/Task Summary can be saved per day.");
            }
        }

        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
