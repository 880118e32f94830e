/*
 * One audit entry holds a serial number, the user id as text, a table name and the SQL query text.
 */
namespace FenleRex.DordaTia.Models
{
    public class AuditLogsModel
    {
        public int SERIAL_NO { get; set; }
        public string USERID { get; set; }
        public string TABLENAME { get; set; }
        public string SQL_QUERY { get; set; }
    }
}
