/*
 * Describes a number column; isExpression is true only when COLUMN_TYPE is exactly "E", so "e"
 * gives false.
 */
namespace FenleRex.WelneLix.Models.GLApp
{
    public class NumberGenerationDataModel
    {
        public string COLUMN_ID { get; set; }
        public string COLUMN_TYPE { get; set; }

        public bool isExpression { get { return !string.IsNullOrEmpty(COLUMN_TYPE) && COLUMN_TYPE == "E"; } }
    }
}
