/*
 * Fetches the stored details of one PEP-list entry by header_id, with one table per call: header,
 * emails, aliases, countries and phones. Every method doubles single quotes in the id and compares
 * header_id with it as a quoted string literal.
 */
using System.Data;
using FenleRex.DordaTia.Utils;


namespace FenleRex.WelneLix.Services.AML
{
    public class EntityDetails_PEP_Service
    {
        public DataTable getEntityDetails_PEP(string id)
        {
            // A null id stays null and concatenates as nothing, which gives the condition
            // header_id = ''.
            id = id?.Replace("'", "''");
            string query = "SELECT * FROM AML_PEP_ENTITY_HEADER_T ";
            query += "WHERE header_id = '" + id + "'";

            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }
        public DataTable getEmails_PEP(string id)
        {
            id = id?.Replace("'", "''");
            string query = "SELECT * FROM AML_PEP_EMAILS_T ";
            query += "WHERE header_id = '" + id + "'";

            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }
        public DataTable getAliases_PEP(string id)
        {
            id = id?.Replace("'", "''");
            string query = "SELECT * FROM AML_PEP_ALIASES_T ";
            query += "WHERE header_id = '" + id + "'";

            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }
        /// <summary>
        /// Returns only country names. Each stored countryCode is matched to COUNTRY_CODES.alpha_2,
        /// so codes with no match there are left out of the result.
        /// </summary>
        public DataTable GetCountries_PEP(string id)
        {
            id = id?.Replace("'", "''");
            string query = "select name as country from AML_PEP_COUNTRIES_T c " +
                "inner join COUNTRY_CODES cc on cc.alpha_2 = c.countryCode where header_id = '" + id + "'";
            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }
        public DataTable GetPhones_PEP(string id)
        {
            id = id?.Replace("'", "''");
            string query = "select * FROM AML_PEP_PHONES_T where header_id = '" + id + "'";
            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }
    }
}
