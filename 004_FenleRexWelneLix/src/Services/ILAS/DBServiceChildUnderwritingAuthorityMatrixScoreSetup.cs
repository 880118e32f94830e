/*
 * Hooks into the save pipeline for underwriting authority matrix headers, and both of its save
 * hooks do nothing. CheckUsername rejects a record whose org, application and username already
 * appear on an authority row of type 'S' in IL_UNDWT_AUTH_MATRIXHD_T. The hooks here don't call
 * it, so it runs only if something else invokes it with the record and command.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class DBServiceChildUnderwritingAuthorityMatrixScoreSetup : DBService
    {
        #region public override void BeforeSave(SaveDataModel record)
        /// <summary>
        /// BeforeSave trigger
        /// </summary>
        /// <param name="record">SaveDataModel</param>
        /// <param name="command">OracleCommand</param>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
        }

        public void CheckUsername(SaveDataModel record, OracleCommand command)
        {
            // count(*) always returns one row, so the decision rests on the counted value and not
            // on the row count.
            StringBuilder stQuery = new StringBuilder(" select count(*) from IL_UNDWT_AUTH_MATRIXHD_T ");
            stQuery.Append(" Where  ");

            stQuery.Append(" ORG_ID= '").Append((GetColumnValue(record, "ORG_ID") ?? string.Empty).Replace("'", "''")).Append("'  ");
            // Every value has its quotes doubled before being embedded, and a null becomes an
            // empty literal.
            stQuery.Append(" AND APPLICATION_ID='").Append((GetColumnValue(record, "APPLICATION_ID") ?? string.Empty).Replace("'", "''")).Append("'");
            stQuery.Append(" AND USERNAME='").Append((GetColumnValue(record, "USERNAME") ?? string.Empty).Replace("'", "''")).Append("'");
            // Only type 'S' rows are searched, so the same user under another authority type
            // doesn't block.
            stQuery.Append(" AND AUTHORITY_TYPE='S' ");
         
            DataTable dtCount = DB.ExecuteQuery(stQuery.ToString(), command);
            if (dtCount.Rows.Count > 0)
            {
                // A count of 0 passes, and a count of 1 or more throws.
                if(Convert.ToInt32(dtCount.Rows[0][0].ToString()) > 0)
                throw new CustomException("User Already Exits!");
            }

            
        }
        #endregion

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
        }
    }
}
