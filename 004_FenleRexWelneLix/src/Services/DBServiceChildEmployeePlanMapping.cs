/*
 * Before a plan mapping is deleted, removes its rows from HR_PLAN_MAPPING_ENTRIES_T for the same
 * org and plan setup id. This runs on the caller's command, so the cleanup goes through the same
 * command as the delete.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Data;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildEmployeePlanMapping : DBService
    {
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string PLAN_SETUP_ID = GetColumnValue(record, "PLAN_SETUP_ID");
            // Removes every entry of this plan in this org. With no entries the statement affects
            // nothing and raises no error.
            String q = "delete from HR_PLAN_MAPPING_ENTRIES_T where org_id=:ORG_ID and plan_setup_id=:PLAN_SETUP_ID";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("ORG_ID", ORG_ID),
                                                        new OracleParameter("PLAN_SETUP_ID", PLAN_SETUP_ID)
                                                        };
            ExecuteBoundDML(q, p, command);
        }
        /// <summary>
        /// Binds the parameters by name for this one statement. In finally it clears them and puts
        /// BindByName back as it was, even if the delete throws, so the shared command is ready for
        /// the next statement.
        /// </summary>
        private static void ExecuteBoundDML(string q, OracleParameter[] p, OracleCommand command)
        {
            bool bindByName = command.BindByName;
            command.Parameters.Clear();
            command.CommandText = q;
            command.CommandType = CommandType.Text;
            command.BindByName = true;
            command.Parameters.AddRange(p);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }
    }
}
