using System.Data;

namespace FenleRex.WelneLix.ReportsWeb
{
    /// <summary>
    /// The report pages' dataset. The viewers look a table up in it by the posted table name and then
    /// fill that table from the posted query, so it starts with no tables of its own.
    /// </summary>
    public class DataSet1 : DataSet
    {
        public DataSet1()
        {
            DataSetName = "DataSet1";
        }
    }
}
