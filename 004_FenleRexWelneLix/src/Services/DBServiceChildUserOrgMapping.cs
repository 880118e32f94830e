/*
 * Refuses to save a user-organization mapping when the user already has any row in
 * SM_USER_ORG_MAPPING_T, so each user holds at most one organization. BeforeSave runs the check
 * through the caller's OracleCommand.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Data;
using System.Linq;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildUserOrgMapping : DBService
    {
        public void CheckForOrganization(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var SQLOrgMapping = " select count(*) from SM_USER_ORG_MAPPING_T " +
                                 " where USERID=:USERID ";
            var paramArray = new[] {
                new OracleParameter("USERID", GetColumnValue(record, "USERID"))
            };
            DataTable dtChecking = DB.ExecuteQuery(SQLOrgMapping, paramArray, command);
            
            // Any existing row for USERID blocks the save, whatever its organization, so saving
            // the same organization again for that user is rejected too.
            if (Convert.ToInt32(dtChecking.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Unable to Save. Only one Organization can be assigned to a user.");
            }


        }
        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            CheckForOrganization(record, command);
        }
    }
}
