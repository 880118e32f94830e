/*
 * Describes one query column by name, value and type, all stored as strings.
 */
namespace FenleRex.WelneLix.Models
{
    public class ZealQueryColumn
    {
        public string COLUMN_NAME { get; set; }
        public string COLUMN_VALUE { get; set; }
        public string COLUMN_TYPE { get; set; }
    }
}
