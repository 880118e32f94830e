/*
 * Blocks deletion of a rating scale while HR_RATING_SCALE_DETAILS_T still has rows for the same
 * ORG_ID and RATING_ID, by throwing CustomException from BeforeDelete.
 */
using System;
using System.Web;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using Microsoft.AspNet.Identity;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using System.Linq;



using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildRatingScale : DBService
    {      

        /// <summary>
        /// Runs the count on a new command from the caller's connection, with parameters matched by
        /// name.
        /// </summary>
        private DataTable QueryTable(string sql, OracleParameter[] param, OracleCommand command)
        {
            using (OracleCommand cmd = command.Connection.CreateCommand())
            {
                cmd.BindByName = true;
                cmd.CommandText = sql;
                cmd.Parameters.AddRange(param);
                using (OracleDataAdapter da = new OracleDataAdapter(cmd))
                {
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
            }
        }

        public void CheckForForeignKeyRelation(SaveDataModel record, OracleCommand command)
        {
            // The WHERE clause fixes RATING_ID to a bound value, so count(RATING_ID) equals the
            // number of matching detail rows. Any count above zero refuses the delete, so the
            // details must be removed first for the delete to pass.
            string query = " select count(RATING_ID) from HR_RATING_SCALE_DETAILS_T ";
            query += " where ORG_ID=:ORG_ID ";
            query += " and RATING_ID=:RATING_ID ";
            OracleParameter[] param = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
            ,new OracleParameter("RATING_ID", GetColumnValue(record, "RATING_ID"))
            };

            System.Data.DataTable dt = QueryTable(query, param, command);
            if ( Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("You cannot delete this Record.");
            }
        }
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            CheckForForeignKeyRelation(record, command);
        }
       
    }
}
