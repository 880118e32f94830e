/*
 * Stops the same multirater from being assigned twice to one employee's plan, on insert and on
 * update. It counts the other assignment rows that match the record's org, user, plan and
 * multirater, and throws when there are any.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildMultiraterFeedBackAssign : DBService
    {
        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            CheckMultiraterExist(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            CheckMultiraterExist(record, command);
        }


        public void CheckMultiraterExist(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String ORG_ID = GetColumnValue(record, "ORG_ID");
            String USER_ID = GetColumnValue(record, "USER_ID");
            String EMPLOYEE_PLAN_ID = GetColumnValue(record, "EMPLOYEE_PLAN_ID");
            String ASSIGN_ID = GetColumnValue(record, "ASSIGN_ID");
            String MULTIRATOR_ID = GetColumnValue(record, "MULTIRATOR_ID");

            // ASSIGN_ID != leaves out the record being saved, so updating an assignment does not
            // count it against itself.
            String Query = "SELECT COUNT(*) FROM HR_MULTIRATOR_ASSIGN_T WHERE ORG_ID=:ORG_ID AND USER_ID=:USER_ID AND EMPLOYEE_PLAN_ID=:EMPLOYEE_PLAN_ID AND MULTIRATOR_ID=:MULTIRATOR_ID AND ASSIGN_ID!=:ASSIGN_ID";
            // The parameters are in the same order as the placeholders, which matters if the
            // command binds by position.
            Oracle.ManagedDataAccess.Client.OracleParameter[] p = {
                new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", ORG_ID),
                new Oracle.ManagedDataAccess.Client.OracleParameter("USER_ID", USER_ID),
                new Oracle.ManagedDataAccess.Client.OracleParameter("EMPLOYEE_PLAN_ID", EMPLOYEE_PLAN_ID),
                new Oracle.ManagedDataAccess.Client.OracleParameter("MULTIRATOR_ID", MULTIRATOR_ID),
                new Oracle.ManagedDataAccess.Client.OracleParameter("ASSIGN_ID", ASSIGN_ID)
            };
            // COUNT(*) always returns exactly one row, so Rows[0][0] is present even when nothing
            // matches.
            Int32 Count = Convert.ToInt32(DB.ExecuteQuery(Query, p, command).Rows[0][0].ToString());
            if (Count > 0)
            {
                throw new CustomException("Same Multirator can't be added twice");
            }
        }

    }
}
