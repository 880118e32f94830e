/*
 * Reads currency setup through the stored procedure named in spName and looks up the latest
 * exchange rate between two currencies.
 */
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.SystemParameters
{
    public class PFCurrencyService
    {
        /// <summary>
        /// Shared by every call; the CRUD type parameter tells the procedure which operation to
        /// perform.
        /// </summary>
        private string spName = "SP_PF_CURRENCY_SETUP_CRUD";
        
        public DataTable GetData()
        {
            string CRUDType = "select";
            OracleParameter[] parameters = GetParameters(new PFCurrency(), CRUDType);
            // The procedure returns its rows through the "prc" ref cursor output parameter.
            return DB.ExecuteSP(spName, parameters, CRUDType);
        }

        public DataTable GetExchangeRate(string FromCurrency , string ToCurrency)
        {
            string fromCurrency = FromCurrency == null ? null : FromCurrency.Replace("'", "''");
            string toCurrency = ToCurrency == null ? null : ToCurrency.Replace("'", "''");
            // Sorting happens in the inner query because Oracle applies rownum before ORDER BY at
            // the same level. The outer filter therefore keeps the row with the newest
            // currency_date, or returns an empty table when no rate exists.
            string query = "select * from (select * from CURRENCY_RATES_HISTORY_T where base_currency='" + fromCurrency + "' and currency_code='" + toCurrency + "' order by currency_date desc) where rownum<=1";
            return DB.ExecuteQuery(query);
        }

        public OracleParameter[] GetParameters(PFCurrency record, string CRUDType)
        {
            DateTime now = DateTime.Now;

            // Only the CRUD type and the output cursor are passed.
            OracleParameter[] parameters = {
                new OracleParameter("@P_CRUD",  CRUDType),
                new OracleParameter("prc",    OracleDbType.RefCursor, ParameterDirection.Output)
            };
            return parameters;
        }
    }
}
