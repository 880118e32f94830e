/*
 * Refuses to delete a responsible department while any TICKET_SUB_TYPE_T row in the same ORG_ID
 * names its DEPT_ID in RESPONSIBLE_DEPT. The count runs on the delete's own command, and a
 * non-zero result throws before the row is removed.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTicketResponsibleDepartment : DBService
    {
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string deptId = GetColumnValue(record, "DEPT_ID");

            string checkCount = "select count(*) from TICKET_SUB_TYPE_T where ORG_ID='" + SqlValue(orgId) + "' and RESPONSIBLE_DEPT='" + SqlValue(deptId) + "' ";

            var dataTable = DB.ExecuteQuery(checkCount, command);
            // count(*) always returns exactly one row, with zero when nothing matches, so
            // Rows[0][0] is always present.
            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("You can not delete this Responsible Department. This is already being used in Ticket Sub Type. Please delete the reference first.");
            }

        }
    }
}
