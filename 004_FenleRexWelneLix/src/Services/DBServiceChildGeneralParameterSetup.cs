/*
 * Validates rows of GEN_PARAM_SETUP_DTL_T around the base DBService save and update hooks. Each
 * check runs a count query through the caller's OracleCommand and throws CustomException to stop
 * the operation. Before a write, the record's DESCRIPTION and then its ABBREVIATION must not
 * already belong to another CODE within the same ORG_ID, APPLICATION_ID and SETUP_ID. After the
 * write, the default-tag count is taken, so the row just written is already included.
 */
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildGeneralParameterSetup: FenleRex.DordaTia.Services.DBService
    {
        /// <summary>
        /// Reads a column from the record, turns null into an empty string and doubles each single
        /// quote so the value fits inside a quoted SQL literal; it's becomes it''s.
        /// </summary>
        private string SqlValue(SaveDataModel record, string columnName)
        {
            return (GetColumnValue(record, columnName) ?? "").ToString().Replace("'", "''");
        }
        /// <summary>
        /// Runs after the write, so one default row in the setup gives a count of 1 and passes,
        /// while a second default gives 2 and throws.
        /// </summary>
        public void CheckForDefaultValue(SaveDataModel record, OracleCommand command)
        {
            //Default Tag
            string query = " select count(*) from GEN_PARAM_SETUP_DTL_T ";
            query += " where ORG_ID='" + SqlValue(record, "ORG_ID") + "' ";
            query += " and APPLICATION_ID='" + SqlValue(record, "APPLICATION_ID") + "' ";
            query += " and SETUP_ID='" + SqlValue(record, "SETUP_ID") + "' ";
            query += " and DEFAULT_TAG='Y' ";

            DataTable dataTable = DB.ExecuteQuery(query, command);

            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 1)
            {
                throw new CustomException("Unable to Save/Update, only one value can be set as default.");
            }
        }
        /// <summary>
        /// Leaving out the record's own CODE lets an update keep its unchanged abbreviation; any
        /// other row with that ABBREVIATION gives a count above 0.
        /// </summary>
        public void CheckForAbbreviation(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from GEN_PARAM_SETUP_DTL_T ";
            query += " where ORG_ID='" + SqlValue(record, "ORG_ID") + "' ";
            query += " and APPLICATION_ID='" + SqlValue(record, "APPLICATION_ID") + "' ";
            query += " and SETUP_ID='" + SqlValue(record, "SETUP_ID") + "' ";
            query += " and ABBREVIATION='" + SqlValue(record, "ABBREVIATION") + "' ";
            query += " AND CODE <>'" + SqlValue(record, "CODE") + "' ";

            DataTable dataTable = DB.ExecuteQuery(query, command);

            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The record already exists with the same Abbreviation.");
            }
        }
        /// <summary>
        /// DESCRIPTION is what the message calls the Name.
        /// </summary>
        public void CheckForName(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from GEN_PARAM_SETUP_DTL_T ";
            query += " where ORG_ID='" + SqlValue(record, "ORG_ID") + "' ";
            query += " and APPLICATION_ID='" + SqlValue(record, "APPLICATION_ID") + "' ";
            query += " and SETUP_ID ='" + SqlValue(record, "SETUP_ID") + "' ";
            query += " AND DESCRIPTION='" + SqlValue(record, "DESCRIPTION") + "' ";
            query += " AND CODE <>'" + SqlValue(record, "CODE") + "' ";

            DataTable dataTable = DB.ExecuteQuery(query, command);

            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The record already exists with the same Name.");
            }
        }
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDefaultValue(record, command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForDefaultValue(record, command);
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Name is checked before abbreviation, so when both clash the Name message is raised.
            CheckForName(record, command);
            CheckForAbbreviation(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForName(record, command);
            CheckForAbbreviation(record, command);
        }
    }
}
