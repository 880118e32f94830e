/*
 * Refuses to insert a mobile model setup when GLAS_M_APP_MODAL_HD_T already has a row for the same
 * org and CONTAINER_ID, and raises a CustomException. Only the insert hook runs this check.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildMobileModelSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String OrgId = GetColumnValue(record, "ORG_ID");
            CheckForDuplicateContainerId( OrgId,  command, GetColumnValue(record, "CONTAINER_ID"));
        }

        public static void CheckForDuplicateContainerId(string OrgId, Oracle.ManagedDataAccess.Client.OracleCommand command,string conatinerId)
        {
            // A null OrgId is replaced with an empty string before its quotes are doubled.
            StringBuilder query = new StringBuilder("select 'y' from GLAS_M_APP_MODAL_HD_T where ORG_ID ='" + (OrgId ?? "").Replace("'", "''") + "'");
            
            // With an empty container id no filter is added, so any existing row for the org
            // counts as a duplicate and the insert fails.
            if(!string.IsNullOrEmpty(conatinerId))
                query.Append(" and CONTAINER_ID = '"+ conatinerId.Replace("'", "''") + "'");

            System.Data.DataTable ResultTable = DB.ExecuteQuery(query.ToString(), command);
            if (ResultTable.Rows.Count > 0)
            {
                throw new CustomException("Conatiner Id Already Exits !");
            }
        }
    }
}
