/*
 * Reads one UK-list entity, whose data is spread over several rows of AML_UK_ENTITY_HEADER_T that
 * share a group_id. Each method selects a different slice of those rows, using DISTINCT where a
 * value repeated across rows would otherwise appear more than once.
 */
using FenleRex.DordaTia.Utils;
using System.Data;

namespace FenleRex.WelneLix.Services.AML
{
    public class EntityDetails_UK_Service
    {
        /// <summary>
        /// Returns all rows of the group, ordered by alias_type descending.
        /// </summary>
        public DataTable getEntityDetails_UK(int group_id)
        {
            string query = "SELECT * FROM AML_UK_ENTITY_HEADER_T ";
            query += "WHERE group_id = " + group_id.ToString();
            query += " ORDER BY alias_type DESC";

            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }
        public DataTable getDOB(int group_id)
        {
            string query = "SELECT DISTINCT dob FROM AML_UK_ENTITY_HEADER_T ";
            query += "WHERE group_id = " + group_id.ToString();
            query += " ORDER BY dob";

            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }

        /// <summary>
        /// Returns alias rows only: rows whose alias_type is 'Primary name' are excluded, and
        /// identical name combinations are collapsed into one.
        /// </summary>
        public DataTable GetAKA(int group_id)
        {
            string query = "SELECT DISTINCT name_6, name_1, name_2, name_3, name_4, name_5, title, name_non_latin_script, alias_quality FROM AML_UK_ENTITY_HEADER_T ";
            query += "WHERE group_id = " + group_id.ToString();
            query += "AND alias_type != 'Primary name' ";

            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }

        public DataTable GetAddress(int group_id)
        {
            string query = "SELECT DISTINCT address_1, address_2, address_3, address_4, address_5, address_6  FROM AML_UK_ENTITY_HEADER_T ";
            query += "WHERE group_id = " + group_id.ToString();

            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }
    }
}
