/*
 * Refuses to insert a GL_ALT_TYPE_MATRIX_MAP_T row when one already exists for the same org,
 * matrix and alteration type; BeforeSave runs the count check before the row is written.
 */
using Newtonsoft.Json;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAlterationTypesMatrixMapping : DBService
    {
        
        /// <summary>
        /// Uses bind parameters rather than spliced text. COUNT(*) returns a single row, and any
        /// count above zero throws CustomException, so a second mapping of one alteration type to a
        /// matrix within an org is refused.
        /// </summary>
        public void CheckForDuplicateAltType(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from GL_ALT_TYPE_MATRIX_MAP_T ";
            query = query + " where ORG_ID=:ORG_ID ";
            query = query + " and MATRIX_ID=:MATRIX_ID ";
            query = query + " and ALTERATION_TYPE=:ALTERATION_TYPE ";
            OracleParameter[] parameters = {
                new OracleParameter("ORG_ID", base.GetColumnValue(record, "ORG_ID")),
                new OracleParameter("MATRIX_ID", base.GetColumnValue(record, "MATRIX_ID")),
                new OracleParameter("ALTERATION_TYPE", base.GetColumnValue(record, "ALTERATION_TYPE"))
            };

            DataTable dt = DB.ExecuteQuery(query, parameters, command);
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Record already exists.");
            }
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateAltType(record, command);
        }
    }
}
