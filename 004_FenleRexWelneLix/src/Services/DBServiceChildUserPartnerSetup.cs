/*
 * Refuses to save a user-partner mapping when USER_PARTNER_MAPPING_T already holds the same
 * ORG_ID, USER_ID and PARTNER_ID. BeforeSave runs the count through the caller's OracleCommand.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Linq;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildUserPartnerSetup : DBService
    {
        public void ValidatePartnerExist(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string userId = GetColumnValue(record, "USER_ID");
            string partnerId = GetColumnValue(record, "PARTNER_ID");
            
            string strQuery = "select count(*) from USER_PARTNER_MAPPING_T WHERE ORG_ID=:ORG_ID AND USER_ID=:USER_ID AND PARTNER_ID=:PARTNER_ID";
            var paramArray = new[] {
                new OracleParameter("ORG_ID", orgId),
                new OracleParameter("USER_ID", userId),
                new OracleParameter("PARTNER_ID", partnerId)
            };

            // Only the exact triple counts as a duplicate, so the same user may be mapped to other
            // partners, or to the same partner in another organization. count(*) always returns
            // one row.
            if (Convert.ToInt32(DB.ExecuteQuery(strQuery, paramArray, command).Rows[0][0].ToString()) > 0)
                throw new CustomException("Partner already exist");
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidatePartnerExist(record, command);
        }
    }
}
