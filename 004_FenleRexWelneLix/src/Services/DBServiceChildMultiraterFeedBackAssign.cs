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

            String Query = "SELECT COUNT(*) FROM HR_MULTIRATOR_ASSIGN_T WHERE ORG_ID=:ORG_ID AND USER_ID=:USER_ID AND EMPLOYEE_PLAN_ID=:EMPLOYEE_PLAN_ID AND MULTIRATOR_ID=:MULTIRATOR_ID AND ASSIGN_ID!=:ASSIGN_ID";
            Int32 Count;
            using (var checkCommand = new Oracle.ManagedDataAccess.Client.OracleCommand(Query, command.Connection))
            {
                checkCommand.BindByName = true;
                checkCommand.Parameters.Add("ORG_ID", ORG_ID);
                checkCommand.Parameters.Add("USER_ID", USER_ID);
                checkCommand.Parameters.Add("EMPLOYEE_PLAN_ID", EMPLOYEE_PLAN_ID);
                checkCommand.Parameters.Add("MULTIRATOR_ID", MULTIRATOR_ID);
                checkCommand.Parameters.Add("ASSIGN_ID", ASSIGN_ID);
                Count = Convert.ToInt32(checkCommand.ExecuteScalar());
            }
            if (Count > 0)
            {
                throw new JaldaTec("Same Multirator can't be added twice");
            }
        }

    }
}
