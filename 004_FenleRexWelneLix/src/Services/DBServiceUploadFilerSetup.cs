/*
 * Stops an insert into Upload_filer_l_Payload_T by throwing a CustomException when a row with the
 * same ORG_ID, PAYROLL_ID, PAYROLL_PERIOD_ID and CNIC already exists.
 */
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceUploadFilerSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            var strQuery = "select * from Upload_filer_l_Payload_T where ORG_ID=:ORG_ID and PAYROLL_ID=:PAYROLL_ID and PAYROLL_PERIOD_ID=:PAYROLL_PERIOD_ID and CNIC=:CNIC";
            OracleParameter[] paramters = {
                new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                new OracleParameter("PAYROLL_ID", GetColumnValue(record, "PAYROLL_ID")),
                new OracleParameter("PAYROLL_PERIOD_ID", GetColumnValue(record, "PAYROLL_PERIOD_ID")),
                new OracleParameter("CNIC", GetColumnValue(record, "CNIC")) };
            // Unlike the other save hooks, this lookup is not given the save's OracleCommand. The
            // null check treats a missing table the same as an empty one.
            DataTable dataTable = DB.ExecuteQuery(strQuery, paramters);
            if(dataTable != null && dataTable.Rows.Count > 0)
            {
                throw new FenleRex.DordaTia.Utils.CustomException(" Record Already Exist..");
            }
        }
    }
}
