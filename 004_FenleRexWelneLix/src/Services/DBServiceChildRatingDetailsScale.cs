/*
 * Validates rows of HR_RATING_SCALE_DETAILS_T before they are written. A new row is refused once
 * its rating already has five detail rows, and both inserts and updates require SCALE_LEVEL
 * between 1 and 5. Failures surface as a CustomException carrying a message.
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
    public class DBServiceChildRatingDetailsScale : DBService
    {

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

        /// <summary>
        /// Counts the existing rows for the record's ORG_ID and RATING_ID. Because it runs before
        /// the insert, a fifth row is allowed when four are present, and an insert is refused when
        /// five exist, which caps each rating at five.
        /// </summary>
        public void CheckForTotalCount(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from HR_RATING_SCALE_DETAILS_T ";
            query += " where ORG_ID=:ORG_ID ";
            query += " and RATING_ID=:RATING_ID ";
            OracleParameter[] param = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
            ,new OracleParameter("RATING_ID", GetColumnValue(record, "RATING_ID"))
            };

            System.Data.DataTable dt = QueryTable(query, param, command);
            int CANDIDATE_COUNT = Convert.ToInt32(dt.Rows[0][0].ToString());

            if (CANDIDATE_COUNT >=5)
            {
                throw new CustomException("Limit exceed! You cannot insert another record.");
            }
        }

        public void CheckForNumberValidation(SaveDataModel record, OracleCommand command)
        {
            // A missing SCALE_LEVEL converts to 0 and is rejected. Non-numeric text throws
            // FormatException from Convert.ToInt32 rather than CustomException.
            int SCALE_LEVEL = Convert.ToInt32(GetColumnValue(record, "SCALE_LEVEL"));

            if (SCALE_LEVEL <=0 || SCALE_LEVEL >5)
            {
                throw new CustomException("Scale Must be between 1 to 5.");
            }
        }

        /// <summary>
        /// The count is checked before the level, so a rating already at five rows reports the
        /// limit message even when SCALE_LEVEL is also out of range.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForTotalCount(record, command);
            CheckForNumberValidation(record, command);
        }
        /// <summary>
        /// An update does not add a row, so only the level range is checked.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForNumberValidation(record, command);

        }
    }
}
