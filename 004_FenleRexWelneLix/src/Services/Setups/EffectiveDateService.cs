/*
 * Checks that a new effective-dated row starts after the latest existing row matched by a
 * caller-supplied filter, then closes that row by setting its end date to the day before the new
 * start. It reads the latest row by descending key, compares dates parsed as dd/MM/yyyy, throws a
 * CustomException when the new start is not later, and otherwise issues an update. Both statements
 * run on the caller's OracleCommand, so they share its connection and whatever transaction the
 * caller opened on it.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.Setups
{
    public class EffectiveDateService : DBService
    {

       
        /// <summary>
        /// MainCond is appended directly after the table name and later followed by " and ", so it
        /// must begin with its own " where" clause. When no row matches, nothing is checked or
        /// updated.
        /// </summary>
        public void UpdateEndDateonPreviousRecord(string MainCond, string PKFieldName, string TableName, SaveDataModel record, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(" select ").Append(PKFieldName).Append(" ");
            query.Append(" ,").Append(DBSyntax.GetDateAsString("EFFECTIVE_START_DATE", DateFormats.DD_MM_YYYY)).Append(" EFFECTIVE_START_DATE   ");
            query.Append(" from  ").Append(TableName);
            query.Append(MainCond);
            // Descending key order puts the most recently keyed row first, and only row 0 is used.
            query.Append(" order by ").Append(PKFieldName).Append(" desc");

            LogHelper.WriteToLog("effective date previous :" + query?.ToString(), false);
            DataTable tb = DB.ExecuteQuery(query.ToString(), command);
            if (tb.Rows.Count > 0)
            {
                //1. Check current effective date is Greater than previouse effective date
                DateTime CrntEffeStDate = ConversionExtensions.ToDateTime(GetColumnValue(record, "EFFECTIVE_START_DATE"), "dd/MM/yyyy").Value; 
                DateTime PrevEffeStDate = ConversionExtensions.ToDateTime(tb.Rows[0]["EFFECTIVE_START_DATE"].ToString(), "dd/MM/yyyy").Value; 

                // Equal dates are rejected as well, so the new start must be at least one day
                // later.
                if (CrntEffeStDate <= PrevEffeStDate)
                {
                    throw new CustomException("Start Date Should be Greater than last entered start date");
                }
                string PrevRecordId = tb.Rows[0][PKFieldName].ToString();
                // A new start on the first of a month gives the previous row an end date on the
                // last day of the month before.
                string PrevEffeEndDate = CrntEffeStDate.AddDays(-1).ToString("dd-MMM-yyyy");
                
                query = new StringBuilder(" Update ").Append(TableName);
                query.Append(" Set EFFECTIVE_END_DATE ='").Append(PrevEffeEndDate).Append("'");
                query.Append(MainCond).Append(" and ").Append(PKFieldName).Append("='").Append(PrevRecordId).Append("' ");
                
                DB.ExecuteDML(query.ToString(), command);
            }
        }
    }
}
