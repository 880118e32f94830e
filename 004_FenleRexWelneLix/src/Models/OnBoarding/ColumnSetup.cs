/*
 * Defines a column by id, description and type. VALUE_SET_ID is nullable, so a column need not
 * link a value set.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class ColumnSetup
    {
        public int COLUMN_ID { get; set; }
        public string COLUMN_DESC { get; set; }
        public string COLUMN_TYPE { get; set; }
        public string ACTIVE { get; set; }
        public int? VALUE_SET_ID { get; set; }
    }
}
