/*
 * Reads one US-list entity by header_id from its separate AML_US_* tables, with one query per
 * section: header, birth dates, aliases, addresses, birthplaces, citizenships and identity
 * documents. The id is an int, so it is appended without quoting, and every method runs its query
 * through GetDataTable.
 */
using FenleRex.DordaTia.Utils;
using System.Data;

namespace FenleRex.WelneLix.Services.AML
{
    public class EntityDetails_US_Service
    {
        /// <summary>
        /// Every section table uses header_id as its link back to the header row.
        /// </summary>
        public DataTable getEntityDetails_US(int header_id)
        {
            string query = "SELECT * FROM AML_US_ENTITY_HEADER_T WHERE header_id = " + header_id.ToString();

            return GetDataTable(query);
        }
        public DataTable getDOB_US(int header_id)
        {
            string query = "SELECT * FROM AML_US_DOB_T WHERE header_id = " + header_id.ToString();
            return GetDataTable(query);
        }

        public DataTable GetAKA_US(int header_id)
        {
            string query = "SELECT * FROM AML_US_AKA_T WHERE header_id = " + header_id.ToString(); ;

            return GetDataTable(query);
        }

        public DataTable GetAddress_US(int header_id)
        {
            string query = "SELECT * FROM AML_US_ADDRESS_T WHERE header_id = " + header_id.ToString(); ;

            return GetDataTable(query);
        }

        public DataTable GetPOB_US(int header_id)
        {
            string query = "SELECT * FROM AML_US_PLACE_OF_BIRTH_T WHERE header_id = " + header_id.ToString(); ;

            return GetDataTable(query);
        }

        public DataTable GetCitizenship_US(int header_id)
        {
            string query = "SELECT * FROM AML_US_CITIZEN_T WHERE header_id = " + header_id.ToString(); ;

            return GetDataTable(query);
        }

        public DataTable GetID_US(int header_id)
        {
            string query = "SELECT * FROM AML_US_IDENTITY_T WHERE header_id = " + header_id.ToString(); ;

            return GetDataTable(query);
        }

        /// <summary>
        /// Runs the given SQL text unchanged and returns the result table; the section methods
        /// differ only in the table they name.
        /// </summary>
        public DataTable GetDataTable(string query)
        {
            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }
    }
}
