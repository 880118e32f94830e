/*
 * Prevents saving a duplicate mapping of a document type to a matrix by counting existing rows
 * with the same org, matrix and document type before the insert and throwing when any are found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix;
using System.Data;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildDocumentTypeMatrixMapping : DBService
    {
        public void CheckForDuplicateDocType(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from GL_DOC_TYPE_MATRIX_MAP_T ";
            query += " where ORG_ID=:orgId ";
            query += " and MATRIX_ID=:matrixId ";
            query += " and DOC_TYPE=:docType ";

            DataTable dt = ExecuteParamQuery(query, command,
                new OracleParameter("orgId", GetColumnValue(record, "ORG_ID")),
                new OracleParameter("matrixId", GetColumnValue(record, "MATRIX_ID")),
                new OracleParameter("docType", GetColumnValue(record, "DOC_TYPE")));
            // count(*) always returns exactly one row, so Rows[0][0] exists; any count of 1 or
            // more is rejected.
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Record already exists.");
            }
        }

        /// <summary>
        /// The duplicate check runs only before an insert; updates pass through unchecked.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateDocType(record, command);
        }

        /// <summary>
        /// Binds by name on a new command over the caller's connection, so parameter order does not
        /// matter.
        /// </summary>
        private static DataTable ExecuteParamQuery(string query, OracleCommand command, params OracleParameter[] parameters)
        {
            using (OracleCommand paramCommand = command.Connection.CreateCommand())
            {
                paramCommand.BindByName = true;
                paramCommand.CommandText = query;
                paramCommand.Parameters.AddRange(parameters);

                DataTable dt = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(paramCommand))
                {
                    adapter.Fill(dt);
                }
                return dt;
            }
        }

    }
}
