/*
 * Read-only queries over HCM.TASK_TYPE_SETUP_T, returning every row as a DataTable sorted by id or
 * by description.
 */
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Web.Configuration;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class TaskTypeService
    {
        public DataTable GetData()
        {
            string strSQL = "select * from HCM.TASK_TYPE_SETUP_T order by TASK_TYPE_ID ";

            return DB.ExecuteQuery(strSQL);
        }


        /// <summary>
        /// No ACTIVE filter is applied here, so every row is returned, only reordered.
        /// </summary>
        public DataTable GetDataByDescription()
        {
            string strSQL = "select * from HCM.TASK_TYPE_SETUP_T order by TASK_TYPE_DESC ";

            return DB.ExecuteQuery(strSQL);
        }
      
    }
}
