/*
 * Before saving, rejects a target or compensation record when the same ORG_ID and DESIGNATION_ID
 * already has a row in the matching table. A non-null TARGET_ID checks AM_TARGET_AND_VALIDATION_T;
 * otherwise a non-null COMPENSATION_ID checks AM_COMPENSATION_T; with both null nothing is
 * checked.
 */
using System;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildCompensationSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string target_id = GetColumnValue(record, "TARGET_ID");
            string compensation_id = GetColumnValue(record, "COMPENSATION_ID");
            // TARGET_ID wins when both ids are set, so such a record is checked only against
            // targets.
            if(target_id != null)
            {
                if(TargetExist(record) == true )
                {
                    throw new CustomException("Target already exist for this designation ");
                }
            }
            else if(compensation_id != null)
            {
                if (CompensationExist(record) == true)
                {
                    throw new CustomException("Compensation already exist for this designation ");
                }

            }           
        }

        /// <summary>
        /// Counts rows for the org and designation; count(*) returns one row, and any count above
        /// zero means a row exists.
        /// </summary>
        public bool TargetExist(SaveDataModel record)
        {
            string org_id = GetColumnValue(record, "ORG_ID");
            string designation_id = GetColumnValue(record, "DESIGNATION_ID");

            string qry = "select count(*) from AM_TARGET_AND_VALIDATION_T where ORG_ID=:ORG_ID and DESIGNATION_ID=:DESIGNATION_ID";
            OracleParameter[] orclParams = { new OracleParameter("ORG_ID", org_id), new OracleParameter("DESIGNATION_ID", designation_id) };
            int count = Convert.ToInt32(DB.ExecuteQuery(qry, orclParams).Rows[0][0].ToString());
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Same check as TargetExist against the compensation table; the record's own
        /// COMPENSATION_ID is not part of the filter, so any existing row for the designation
        /// counts.
        /// </summary>
        public bool CompensationExist(SaveDataModel record)
        {
            string org_id = GetColumnValue(record, "ORG_ID");
            string designation_id = GetColumnValue(record, "DESIGNATION_ID");
            string qry = "select count(*) from AM_COMPENSATION_T where ORG_ID=:ORG_ID and DESIGNATION_ID=:DESIGNATION_ID";
            OracleParameter[] orclParams = { new OracleParameter("ORG_ID", org_id), new OracleParameter("DESIGNATION_ID", designation_id) };
            int count = Convert.ToInt32(DB.ExecuteQuery(qry, orclParams).Rows[0][0].ToString());
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
