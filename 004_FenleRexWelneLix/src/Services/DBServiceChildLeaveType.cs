/*
 * Before a leave type is inserted or updated, turns the type ids selected in MappingValues1 into
 * two comma-separated columns. CONSECUTIVE holds the ids, and CONSECUTIVE_VALUES holds each id's
 * NAME from LM_LEAVETYPE_T for the same org. DBServiceChildLeaveRequest later splits CONSECUTIVE
 * on commas to find the types that may not directly precede a new request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildLeaveType : DBService
    {
        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String ORG_ID = GetColumnValue(record, "ORG_ID");
            String[] c = record.MappingValues1;
            // The ids ["3","5"] give "3,5". An empty array gives an empty string, and the loop
            // below runs no lookups.
            String ch = String.Join(",", c);
            SetColumnValue(record, "CONSECUTIVE", ch);



            List<string> NAME = new List<string> { };
            // The ids are looked up in order, so the Nth name in CONSECUTIVE_VALUES belongs to the
            // Nth id in CONSECUTIVE.
            for (int i = 0; i < c.Length; i++)
            {

                String LQuery = " select NAME ";
                LQuery += " from LM_LEAVETYPE_T ";
                LQuery += "where ORG_ID='" + ORG_ID.Replace("'", "''") + "' and LEAVETYPE_ID='" + c[i].Replace("'", "''") + "'";

                DataTable dt = DB.ExecuteQuery(LQuery, command);
                // An id with no row for this org makes Rows[0] throw, which stops the save.
                DataRow row1 = dt.Rows[0];
                NAME.Add(row1["NAME"].ToString());
            }
            var name = String.Join(",", NAME);
            SetColumnValue(record, "CONSECUTIVE_VALUES", name);


        }
        /// <summary>
        /// Does the same as BeforeSave, so an edit rebuilds both columns from the current
        /// selection.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String[] c = record.MappingValues1;
            String ch = String.Join(",", c);
            SetColumnValue(record, "CONSECUTIVE", ch);

            String ORG_ID = GetColumnValue(record, "ORG_ID");


            List<string> NAME = new List<string> { };
            for (int i = 0; i < c.Length; i++)
            {

                String LQuery = " select NAME ";
                LQuery += " from LM_LEAVETYPE_T ";
                LQuery += "where ORG_ID='" + ORG_ID.Replace("'", "''") + "' and LEAVETYPE_ID='" + c[i].Replace("'", "''") + "'";

                DataTable dt = DB.ExecuteQuery(LQuery, command);
                DataRow row1 = dt.Rows[0];
                NAME.Add(row1["NAME"].ToString());
            }
            var name = String.Join(",", NAME);
            SetColumnValue(record, "CONSECUTIVE_VALUES", name);
        }



        public void CheckMultiraterExist(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String ORG_ID = GetColumnValue(record, "ORG_ID");
        }
    }
}
