/*
 * Maintains the COUNTRY, COUNTRY_STATE_T and COUNTRY_CITY_T setup tables and reads them back for
 * display. Every save or update first runs a case-insensitive duplicate-name check that throws a
 * CustomException, and only then builds and runs its statement. New codes come from the current
 * maximum plus one. Text values pass through SqlText before they are placed in quoted SQL
 * literals, and the creation and update stamps come from UserGlobals and
 * DBSyntax.GetSysdateSyntax.
 */
using System;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;

namespace FenleRex.WelneLix.Services.SystemParameters
{
    public class CountrySetupService
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; O'Brien
        /// becomes O''Brien. A null input returns null, which string concatenation turns into empty
        /// text, so a null field is stored as ''.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        public DataTable GetAllCountries()
        {
           
            string query = @"select COUNTRY_CODE,COUNTRY_DESC,COUNTRY_PREFIX,DIALING_CODE from country CNT  order by COUNTRY_DESC";
            return DB.ExecuteQuery(query);
        }

        
        /// <summary>
        /// The duplicate check has to run before the insert, because it is the only thing that
        /// stops two states in one country from having the same name.
        /// </summary>
        public void SaveState(StateSetup record)
        {
            CheckForDuplicateStateName(record); 
            string sysdate =DBSyntax.GetSysdateSyntax();
            var countryID = "select " + DBSyntax.NVL + "(max(STATE_CODE),0) STATE_CODE from COUNTRY_STATE_T ";
            var countryIDTable = DB.ExecuteQuery(countryID);
            // STATE_CODE is numbered across the whole table, not per country, and is inserted
            // without quotes as a number.
            int cCode = int.Parse(countryIDTable.Rows[0]["STATE_CODE"].ToString()) + 1;
            string query = "Insert into COUNTRY_STATE_T (COUNTRY_CODE, STATE_CODE, STATE_NAME,SHORT_CODE,ACTIVE,CREATED_BY, CREATION_DATE)";
            query += "values ('" + SqlText(record.COUNTRY_CODE) + "'," + cCode.ToString() + ",'" + SqlText(record.STATE_NAME) + "','"
                                   + SqlText(record.SHORT_CODE) + "','" + SqlText(record.ACTIVE) + "','" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'," + sysdate + ")";
            
            DB.ExecuteDML(query);
        }


        /// <summary>
        /// Works like SaveState, except that CITY_CODE is numbered across the whole city table and
        /// its new value is inserted inside quotes.
        /// </summary>
        public void SaveCity(CitySetup record)
        {
            CheckForDuplicateCityName(record);
            string sysdate = DBSyntax.GetSysdateSyntax();
            var countryID = "select " + DBSyntax.NVL + "(max(CITY_CODE),0) CITY_CODE from COUNTRY_CITY_T ";
            var countryIDTable = DB.ExecuteQuery(countryID);
            int cCode = int.Parse(countryIDTable.Rows[0]["CITY_CODE"].ToString()) + 1;
            string query = "Insert into COUNTRY_CITY_T (COUNTRY_CODE, STATE_CODE, CITY_CODE,CITY_NAME,ACTIVE, SERVICE_PROVIDER,CREATED_BY, CREATION_DATE)";
            query += "values ('" + SqlText(record.COUNTRY_CODE) + "','" + SqlText(record.STATE_CODE) + "','" + cCode.ToString() + "','" + SqlText(record.CITY_NAME) + "','" + SqlText(record.ACTIVE) + "','" + SqlText(record.SERVICE_PROVIDER) + "','" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'," + sysdate + ")";

            DB.ExecuteDML(query);
        }

        public void UpdateCIty(CitySetup record)
        {
            // The check leaves out this row's own CITY_CODE, so saving a city under its current
            // name does not count as a duplicate.
            CheckForDuplicateCityName(record);
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query = "Update COUNTRY_CITY_T ";
            query += "Set CITY_NAME= '" + SqlText(record.CITY_NAME) + "', LAST_UPDATED_BY ='"+ FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "', LAST_UPDATE_DATE =" + sysdate +
                ",  ACTIVE ='" + SqlText(record.ACTIVE) + "',  SERVICE_PROVIDER ='" + SqlText(record.SERVICE_PROVIDER) + "'";
            // All three key columns are needed, because a city is identified by its country, state
            // and city codes together.
            query += " where  COUNTRY_CODE= '" + SqlText(record.COUNTRY_CODE) + "' and STATE_CODE ='" + SqlText(record.STATE_CODE) + "' and CITY_CODE ='" + SqlText(record.CITY_CODE) + "'";
            DB.ExecuteDML(query);
        }

        public void DeleteCity(CitySetup record)
        {
            string query = "Delete from COUNTRY_CITY_T where  COUNTRY_CODE= '" + SqlText(record.COUNTRY_CODE) + "' and STATE_CODE ='" + SqlText(record.STATE_CODE) + "'  AND CITY_CODE='" + SqlText(record.CITY_CODE) + "'";
            DB.ExecuteDML(query);
        }

        public void UpdateState(StateSetup record)
        {
            CheckForDuplicateStateName(record);
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query = "Update COUNTRY_STATE_T ";
            query += "Set STATE_NAME= '" + SqlText(record.STATE_NAME) + "', LAST_UPDATED_BY ='"+ FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "', LAST_UPDATE_DATE =" + sysdate + 
                ",  ACTIVE ='" + SqlText(record.ACTIVE) + "', SHORT_CODE ='" + SqlText(record.SHORT_CODE) + "'";
            query += " where  COUNTRY_CODE= '" + SqlText(record.COUNTRY_CODE) + "' and STATE_CODE ='" + SqlText(record.STATE_CODE) + "'";
            DB.ExecuteDML(query);
        }

        public void DeleteStae(StateSetup record)
        {
            string query = "Delete from COUNTRY_STATE_T where  COUNTRY_CODE= '" + SqlText(record.COUNTRY_CODE) + "' and STATE_CODE ='" + SqlText(record.STATE_CODE) + "'";
            DB.ExecuteDML(query);
        }

        

        public void Save(CountrySetup record)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();
            // The check runs before a new code is assigned, so on an insert the code filter is
            // skipped and the name is compared against every country.
            CheckForDuplicateCountryName(record);

            string query = null;
            // An empty or null code means a new country; any other value updates the row that has
            // that code.
            if (record.COUNTRY_CODE == null || record.COUNTRY_CODE == "")
            {
                // The highest existing code is converted with DBSyntax.GetStringAsNumber before
                // the maximum is taken, and an empty table yields 0; if the highest code is 12,
                // the new country gets 13.
                query = "select " + DBSyntax.IsNull("max(" + DBSyntax.GetStringAsNumber("COUNTRY_CODE") +")", "0") + "+1 from  COUNTRY ";
                DataTable tb = DB.ExecuteQuery(query);
                // The new code is written back onto the record, so the insert below and the caller
                // both see it.
                record.COUNTRY_CODE = Convert.ToInt32(tb.Rows[0][0].ToString()).ToString() ?? "";

                query = "insert into COUNTRY ( ";
                query += " COUNTRY_CODE ";
                query += " ,COUNTRY_DESC ";
                query += " ,SEC_ACTIVE_FLAG ";
                query += " ,COUNTRY_PREFIX ";
                query += " ,CIK_LABEL ";
                query += " ,STRUCTURE_CODE ";
                query += " ,COUNTRY_ODER ";
                query += " ,PF_TABS_ALLOW ";
                query += " ,DEFAULT_CURRENCY ";
                query += " ,REGION ";
                query += " ,MARKET_TYPE ";
                query += " ,DIALING_CODE ";
                query += " ,PHONE_NO_LENGTH ";
                query += " ,CREATED_BY ";
                query += " ,CREATION_DATE ";
                query += " ) values ( ";
                query += " '" + SqlText(record.COUNTRY_CODE) + "' ";
                query += " ,'" + SqlText(record.COUNTRY_DESC) + "' ";
                query += " ,'" + SqlText(record.SEC_ACTIVE_FLAG) + "' ";
                query += " ,'" + SqlText(record.COUNTRY_PREFIX) + "' ";                
                query += " ,'" + SqlText(record.CIK_LABEL) + "' ";
                query += " ,'" + SqlText(record.STRUCTURE_CODE) + "' ";
                // COUNTRY_ORDER is written to the column COUNTRY_ODER, both here and in the update
                // branch.
                query += " ,'" + SqlText(record.COUNTRY_ORDER.ToString()) + "' ";
                query += " ,'" + SqlText(record.PF_TABS_ALLOW) + "' ";
                query += " ,'" + SqlText(record.DEFAULT_CURRENCY) + "' ";
                query += " ,'" + SqlText(record.Region) + "' ";
                query += " ,'" + SqlText(record.MarketType) + "' ";
                query += " ,'" + SqlText(record.DIALING_CODE) + "' ";
                query += " ,'" + SqlText(record.PHONE_NO_LENGTH) + "' ";
                query += " ,'" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "' ";
                query += " ," + sysdate + " ";
                query += " ) ";
            }
            else
            {
                query = "update COUNTRY set COUNTRY_DESC='" + SqlText(record.COUNTRY_DESC) + "'";
                query += ",SEC_ACTIVE_FLAG='" + SqlText(record.SEC_ACTIVE_FLAG) + "'";
                query += ",COUNTRY_PREFIX='" + SqlText(record.COUNTRY_PREFIX) + "'";
                query += ",CIK_LABEL='" + SqlText(record.CIK_LABEL) + "'";
                query += ",STRUCTURE_CODE='" + SqlText(record.STRUCTURE_CODE) + "'";
                query += ",COUNTRY_ODER='" + SqlText(record.COUNTRY_ORDER.ToString()) + "'";
                query += ",PF_TABS_ALLOW='" + SqlText(record.PF_TABS_ALLOW) + "'";
                query += ",DEFAULT_CURRENCY='" + SqlText(record.DEFAULT_CURRENCY) + "'";
                query += ",REGION='" + SqlText(record.Region) + "'";
                query += ",MARKET_TYPE='" + SqlText(record.MarketType) + "'";
                query += ",DIALING_CODE='" + SqlText(record.DIALING_CODE) + "'";
                query += ",PHONE_NO_LENGTH='" + SqlText(record.PHONE_NO_LENGTH) + "'";
                query += ",LAST_UPDATED_BY='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'";
                query += ",LAST_UPDATE_DATE=" + sysdate + " ";
                // The update changes everything except the code itself and the creation stamps.
                query += " where COUNTRY_CODE='" + SqlText(record.COUNTRY_CODE) + "'  ";
            }

            DB.ExecuteDML(query);
        }

        public DataTable GetData()
        {
            string query = "select * from COUNTRY order by COUNTRY_CODE";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetStates(string CountryCode)
        {
            string query = "select * from COUNTRY_STATE_T where COUNTRY_CODE='" + SqlText(CountryCode) + "' order by STATE_NAME";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// StateCode is placed unquoted because it is an int, while CountryCode is quoted.
        /// </summary>
        public DataTable GetCities(string CountryCode, int StateCode)
        {
            string query = "select * from COUNTRY_CITY_T where COUNTRY_CODE='" + SqlText(CountryCode) + "' and STATE_CODE=" + StateCode.ToString() + " order by CITY_NAME";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Names are compared in upper case, so "France" and "FRANCE" clash. When a code is present
        /// that row is left out, so an update can keep its own name.
        /// </summary>
        public void CheckForDuplicateCountryName(CountrySetup record)
        {
            string query = "select 'y' from COUNTRY ";
            query += " where upper(COUNTRY_DESC) = upper('" + SqlText(record.COUNTRY_DESC) + "') ";
            if (!string.IsNullOrEmpty(record.COUNTRY_CODE))
                query += " and COUNTRY_CODE<>'" + SqlText(record.COUNTRY_CODE) + "' ";
            DataTable tb = DB.ExecuteQuery(query);
            if (tb.Rows.Count > 0)
            {
                throw new CustomException("Country Exists with Description: " + record.COUNTRY_DESC);
            }
        }

        /// <summary>
        /// The name only has to be unique within the given country and state; a blank country or
        /// state code removes that filter and widens the check.
        /// </summary>
        public void CheckForDuplicateCityName(CitySetup record)
        {
            string query = "select 'y' from COUNTRY_CITY_T ";
            query += " where upper(CITY_NAME) = upper('" + SqlText(record.CITY_NAME) + "') ";
            if (!string.IsNullOrEmpty(record.COUNTRY_CODE))
                query += " and COUNTRY_CODE='" + SqlText(record.COUNTRY_CODE) + "' ";
            if (!string.IsNullOrEmpty(record.STATE_CODE))
                query += " and STATE_CODE='" + SqlText(record.STATE_CODE) + "' ";
            if (!string.IsNullOrEmpty(record.CITY_CODE))
                query += " and CITY_CODE <>'" + SqlText(record.CITY_CODE) + "' ";

            DataTable tb = DB.ExecuteQuery(query);
            if (tb.Rows.Count > 0)
            {
                throw new CustomException("City Exists with Description: " + record.CITY_NAME);
            }
        }

        /// <summary>
        /// Works like the city check: the name is scoped to the country, and the state's own code
        /// is left out when it is present.
        /// </summary>
        public void CheckForDuplicateStateName(StateSetup record)
        {
            string query = "select 'y' from COUNTRY_STATE_T ";
            query += " where upper(STATE_NAME) = upper('" + SqlText(record.STATE_NAME) + "') ";
            if (!string.IsNullOrEmpty(record.COUNTRY_CODE))
                query += " and COUNTRY_CODE='" + SqlText(record.COUNTRY_CODE) + "' ";
            if (!string.IsNullOrEmpty(record.STATE_CODE))
                query += " and STATE_CODE <>'" + SqlText(record.STATE_CODE) + "' ";

            DataTable tb = DB.ExecuteQuery(query);
            if (tb.Rows.Count > 0)
            {
                throw new CustomException("State Exists with Description: " + record.STATE_NAME);
            }
        }

    }
}
