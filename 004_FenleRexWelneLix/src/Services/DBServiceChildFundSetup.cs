/*
 * Blocks a change to a fund's PRICE_TYPE once price history exists for the fund. BeforeUpdate
 * reads the stored type first. Only when the incoming value differs does it call
 * ValidatePriceTypeChange, which throws CustomException if any IL_FUND_PRICE_HISTORY_T row exists
 * for this organisation and fund.
 */
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Services.CyveNo;
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildFundSetup : DBService
    {
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string previousPriceType=GetPreviousFundPriceType(record, command);

            if (previousPriceType != GetColumnValue(record, "PRICE_TYPE"))
            {
                ValidatePriceTypeChange(record, command);
            }
        }

        /// <summary>
        /// Returns an empty string when no fund row is found or the column is null. In that case
        /// any non-empty incoming PRICE_TYPE counts as a change and runs the history check.
        /// </summary>
        public string GetPreviousFundPriceType(SaveDataModel record, OracleCommand command)
        {
            string priceType=string.Empty;
            string SQL = $"select PRICE_TYPE from FUND_SETUP_T where ORG_ID=:ORG_ID AND FUND_CODE=:FUND_CODE";
            OracleParameter[] parameters = new OracleParameter[2]
                {
                    new OracleParameter("ORG_ID",GetColumnValue(record,"ORG_ID")),
                    new OracleParameter("FUND_CODE",GetColumnValue(record,"FUND_CODE"))
                };

            DataTable dt = new DataTable();
            dt = DB.ExecuteQuery(SQL.ToString(), parameters, command);

            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    priceType = dt.Rows[0][0].ToString();
            }
            return priceType;
        }


        public void ValidatePriceTypeChange(SaveDataModel record, OracleCommand command)
        {
            string SQL = $"select count(*) from IL_FUND_PRICE_HISTORY_T where ORG_ID=:ORG_ID AND FUND_CODE=:FUND_CODE";
            OracleParameter[] parameters = new OracleParameter[2]
                {
                    new OracleParameter("ORG_ID",GetColumnValue(record,"ORG_ID")),
                    new OracleParameter("FUND_CODE",GetColumnValue(record,"FUND_CODE"))
                };

            DataTable dt = new DataTable();
            dt = DB.ExecuteQuery(SQL.ToString(), parameters, command);

            // COUNT always yields one row, so this reads its single cell; a single history row is
            // enough to refuse the change.
            if (dt.Rows[0][0].ToString().ToInt32() > 0)
            {
                   throw new CustomException("Can not change Price Type because Fund Price History already exists against this fund.");
                
            }
        }

    }
}
