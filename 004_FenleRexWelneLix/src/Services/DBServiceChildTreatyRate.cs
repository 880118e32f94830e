/*
 * Enforces uniqueness rules on rows of GEN_PARAM_SETUP_DTL_T that share an ORG_ID, APPLICATION_ID
 * and SETUP_ID. Before a save or update, the record is rejected when another row with a different
 * CODE in that group has the same DESCRIPTION or the same ABBREVIATION. After the save or update,
 * the rows tagged DEFAULT_TAG 'Y' in the group are counted, and more than one raises an error. The
 * default check runs after the write so the count includes the row just stored. All queries are
 * built as text and run on the caller's command.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Services;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTreatyRate : DBService
    {
        /// <summary>
        /// Counts default-tagged rows in the group. Up to one is allowed. For example, an existing
        /// default plus a newly saved default gives 2 and throws.
        /// </summary>
        public void CheckForDefaultValue(SaveDataModel record, OracleCommand command)
        {
            string sql = " select count(*) from GEN_PARAM_SETUP_DTL_T ";
            sql = sql + " where ORG_ID='" + SqlText(GetColumnValue(record, "ORG_ID")) + "' ";
            sql = sql + " and APPLICATION_ID='" + SqlText(GetColumnValue(record, "APPLICATION_ID")) + "' ";
            sql = sql + " and SETUP_ID='" + SqlText(GetColumnValue(record, "SETUP_ID")) + "' ";
            sql += " and DEFAULT_TAG='Y' ";

            System.Data.DataTable dt = DB.ExecuteQuery(sql, command);
            // count(*) always returns exactly one row, so Rows[0][0] is safe to read.
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 1)
            {
                throw new CustomException("Unable to Save/Update, only one value can be set as default.");
            }
        }

        /// <summary>
        /// Matching on CODE &lt;&gt; the record's code keeps the row being edited from counting
        /// against itself. Any count above zero is a duplicate.
        /// </summary>
        public void CheckForAbbreviation(SaveDataModel record, OracleCommand command)
        {
            string sql = " select count(*) from GEN_PARAM_SETUP_DTL_T ";
            sql = sql + " where ORG_ID='" + SqlText(GetColumnValue(record, "ORG_ID")) + "' ";
            sql = sql + " and APPLICATION_ID='" + SqlText(GetColumnValue(record, "APPLICATION_ID")) + "' ";
            sql = sql + " and SETUP_ID='" + SqlText(GetColumnValue(record, "SETUP_ID")) + "' ";
            sql = sql + " and ABBREVIATION='" + SqlText(GetColumnValue(record, "ABBREVIATION")) + "' ";
            sql = sql + " AND CODE <>'" + SqlText(GetColumnValue(record, "CODE")) + "' ";

            System.Data.DataTable dt = DB.ExecuteQuery(sql, command);
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The record already exists with the same Abbreviation.");
            }
        }

        /// <summary>
        /// This works like the abbreviation check but compares DESCRIPTION, which the message calls
        /// the name.
        /// </summary>
        public void CheckForName(SaveDataModel record, OracleCommand command)
        {
            string sql = " select count(*) from GEN_PARAM_SETUP_DTL_T ";
            sql = sql + " where ORG_ID='" + SqlText(GetColumnValue(record, "ORG_ID")) + "' ";
            sql = sql + " and APPLICATION_ID='" + SqlText(GetColumnValue(record, "APPLICATION_ID")) + "' ";
            sql = sql + " and SETUP_ID ='" + SqlText(GetColumnValue(record, "SETUP_ID")) + "' ";
            sql = sql + " AND DESCRIPTION='" + SqlText(GetColumnValue(record, "DESCRIPTION")) + "' ";
            sql = sql + " AND CODE <>'" + SqlText(GetColumnValue(record, "CODE")) + "' ";
            System.Data.DataTable dt = DB.ExecuteQuery(sql, command);
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The record already exists with the same Name.");
            }
        }

        /// <summary>
        /// Running after the insert means the newly written row is part of the default count.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDefaultValue(record, command);
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForDefaultValue(record, command);
        }

        /// <summary>
        /// The name check runs before the abbreviation check, so a record that fails both reports
        /// the name error.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForName(record, command);
            CheckForAbbreviation(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForName(record, command);
            CheckForAbbreviation(record, command);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal. A null
        /// passes through and concatenates as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
