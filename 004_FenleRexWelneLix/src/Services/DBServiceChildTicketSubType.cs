/*
 * Refuses to delete a ticket sub type while TICKET_T still holds tickets of it. A ticket matches
 * only when its ORG_ID, TICKET_TYPE and TICKET_SUB_TYPE all equal the record's values, so the sub
 * type is identified together with its parent type.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTicketSubType : DBService
    {
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string subTypeId = GetColumnValue(record, "TICKET_SUB_TYPE_ID");
            string ticketTypeId = GetColumnValue(record, "TICKET_TYPE_ID");

            // TICKET_T keeps these ids in its TICKET_TYPE and TICKET_SUB_TYPE columns, while the
            // record carries them as TICKET_TYPE_ID and TICKET_SUB_TYPE_ID.
            string checkCount = "select count(*) from TICKET_T where ORG_ID='" + SqlValue(orgId) + "' AND TICKET_TYPE='" + SqlValue(ticketTypeId) + "' and TICKET_SUB_TYPE='" + SqlValue(subTypeId) + "' ";

            var dataTable = DB.ExecuteQuery(checkCount, command);
            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("You can not delete this Ticket Sub Type. This is already being used in Ticket Setup. Please delete the reference first.");
            }

        }
    }
}
