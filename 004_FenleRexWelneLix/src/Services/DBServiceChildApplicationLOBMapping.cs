/*
 * Allows one SM_APPLICATION_LOB_MAP_T mapping per org and application. BeforeSave counts the
 * existing rows for that pair and throws when there is one.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Dynamic;
using System.Linq;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildApplicationLOBMapping : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            if (CheckMappingExist(record, command))
            {
                throw new CustomException("Line of business mapping already exist for this application ");
            }
        }
        /// <summary>
        /// The empty override means no after-update work runs for this service, since the base
        /// method is not called.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
        }

        /// <summary>
        /// Filters on org and application only, not on the line of business itself, so a second
        /// mapping with a different line of business is also refused. Returns true for a count of
        /// one or more.
        /// </summary>
        public bool CheckMappingExist(SaveDataModel record, OracleCommand command)
        {
            var ORG_ID = base.GetColumnValue(record, "ORG_ID");
            var APPLICATION_ID = base.GetColumnValue(record, "APPLICATION_ID");

            string query = "select count(*) from SM_APPLICATION_LOB_MAP_T where ORG_ID=:ORG_ID AND APPLICATION_ID=:APPLICATION_ID";
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", ORG_ID), new OracleParameter("APPLICATION_ID", APPLICATION_ID) };

            int rec_count = Convert.ToInt32(DB.ExecuteQuery(query, parameters, command).Rows[0][0].ToString());
            if (rec_count >= 1)
                return true;
            else
                return false;
        }
    }
}
