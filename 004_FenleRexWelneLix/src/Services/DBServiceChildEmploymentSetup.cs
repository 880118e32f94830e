/*
 * Keeps employment class names unique within an org. Before both save and update,
 * CheckEmploymentExist counts other EMPLOYMENT_CLASS_T rows with the same org and EMPLOYMENT_CLASS
 * but a different EMPLOYMENT_CLASS_ID, and throws if any exist.
 */
using System;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildEmploymentSetup : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckEmploymentExist(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckEmploymentExist(record, command);
        }
        public void CheckEmploymentExist(SaveDataModel record, OracleCommand command)
        {
            String ORG_ID = GetColumnValue(record, "ORG_ID");
            string employment_class_id = GetColumnValue(record, "EMPLOYMENT_CLASS_ID");
            string employment_class = GetColumnValue(record, "EMPLOYMENT_CLASS");

            // Excluding the record's own id lets an update keep its unchanged name. Renaming a
            // class to a name another class in the same org already uses gives count 1 and is
            // refused, while the same name in another org passes.
            String q = "select count(*) from EMPLOYMENT_CLASS_T WHERE ORG_ID=:ORG_ID AND employment_class_id!=:EMPLOYMENT_CLASS_ID AND EMPLOYMENT_CLASS=:EMPLOYMENT_CLASS";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("ORG_ID", ORG_ID),
                                                        new OracleParameter("EMPLOYMENT_CLASS_ID", employment_class_id),
                                                        new OracleParameter("EMPLOYMENT_CLASS", employment_class)
                                                        };
            int count = Convert.ToInt32(DB.ExecuteQuery(q, p, command).Rows[0][0].ToString());
            if (count > 0) throw new CustomException("This Employment Class already exist");

        }
    }
}
