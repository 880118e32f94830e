/*
 * Counts how many entries in each of six AML lists match a name. GetListCount builds one COUNT
 * query per list, using that list's own name columns, and GetCount runs each query and reads back
 * the single number. The result keeps a fixed order of lists, and an empty name counts every
 * entry.
 */
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using System.Data;
using System;

namespace FenleRex.WelneLix.Services.AML
{
    public class ListSelectService
    {   
        /// <summary>
        /// Returns pairs of list key and count in the order EU, NACTA, PEP, UK, UNSC, US. Single
        /// quotes in the name are doubled because the name is placed inside quoted LIKE literals.
        /// Every comparison upper-cases both sides, so the search is a case-insensitive substring
        /// match: "ali" matches both "Ali" and "KHALID".
        /// </summary>
        public List<KeyValuePair<string, int>> GetListCount(string nameSearch)
        {
            nameSearch = nameSearch?.Replace("'", "''");

            List<KeyValuePair<string, int>> theList = new List<KeyValuePair<string, int>>();
            List<string> dbList = new List<string>();
            dbList.Add("EU_List");
            dbList.Add("NACTA_List");
            dbList.Add("PEP_List");
            dbList.Add("UK_List");
            dbList.Add("UNSC_List");
            dbList.Add("US_List");

            foreach (var db in dbList)
            {
                string query = "";
                if (db == "EU_List")
                {
                    // Lists whose name columns are in a joined table count distinct header ids,
                    // because the join yields one row per matching alias, and an entity with three
                    // matching aliases must still count once.
                    query = "SELECT count(distinct eh.HEADER_ID) FROM AML_EU_ENTITY_HEADER_T eh ";
                    if (!string.IsNullOrEmpty(nameSearch))
                    {
                        // The subject-type join is added only when a name is given; as an inner
                        // join, it also leaves out of the filtered count any entity without a
                        // subject-type row.
                        query += "inner join AML_EU_SUBJECT_TYPE_T st on eh.HEADER_ID = st.HEADER_ID ";
                        query += "inner join AML_EU_ALIAS_T a on eh.HEADER_ID = a.HEADER_ID ";

                        query += "where upper(wholeName) like upper('%" + nameSearch + "%') ";
                    }

                }
                else if (db == "NACTA_List")
                {
                    query = "SELECT COUNT(*) ";
                    query += "FROM AML_NACTA_HEADER_T ";

                    if (!string.IsNullOrEmpty(nameSearch)) query += "WHERE upper(name) like upper('%" + nameSearch + "%')";

                }
                else if (db == "PEP_List")
                {
                    query = "SELECT count(distinct eh.header_id) FROM AML_PEP_ENTITY_HEADER_T eh ";
                    if (!string.IsNullOrEmpty(nameSearch))
                    {

                        // The left outer join keeps entities that have no alias row, so they can
                        // still match on their own name column.
                        query += "left outer join AML_PEP_ALIASES_T a on eh.header_id = a.header_id ";
                        query += "where upper(a.alias) like upper('%" + nameSearch + "%') ";
                        query += "or upper(eh.name) like upper('%" + nameSearch + "%') ";
                    }
                }
                else if (db == "UNSC_List")
                {
                    // UNSC entries match on any of four name parts of the header or on any alias
                    // name.
                    query = "SELECT count(distinct eh.header_id) from AML_ENTITY_HEADER_T eh ";
                    if (!string.IsNullOrEmpty(nameSearch))
                    {
                        query += "left outer join AML_ALIAS_T a on eh.header_id = a.header_id ";
                        query += "where upper(first_name) like upper('%" + nameSearch + "%') ";
                        query += "or upper(second_name) like upper('%" + nameSearch + "%') ";
                        query += "or upper(third_name) like upper('%" + nameSearch + "%') ";
                        query += "or upper(fourth_name) like upper('%" + nameSearch + "%') ";
                        query += "or upper(a.alias_name) like upper('%" + nameSearch + "%') ";
                    }
                }
                else if (db == "UK_List")
                {
                    query = " SELECT count(*) FROM AML_UK_ENTITY_HEADER_T ";
                    if (!string.IsNullOrEmpty(nameSearch))
                    {
                        query += "WHERE upper(name_1) like upper('%" + nameSearch + "%') ";
                        query += "or upper(name_2) like upper('%" + nameSearch + "%') ";
                        query += "or upper(name_3) like upper('%" + nameSearch + "%') ";
                        query += "or upper(name_4) like upper('%" + nameSearch + "%') ";
                        query += "or upper(name_5) like upper('%" + nameSearch + "%') ";
                        query += "or upper(name_6) like upper('%" + nameSearch + "%') ";
                    }
                }
                else if (db == "US_List")
                {
                    query = "SELECT COUNT(distinct eh.header_id) FROM AML_US_ENTITY_HEADER_T eh ";
                    if (!string.IsNullOrEmpty(nameSearch))
                    {
                        query += "left join AML_US_AKA_T a on a.header_id = eh.header_id ";
                        

                        query += "where ";
                        query += "upper(eh.firstName) like upper('%" + nameSearch + "%') ";
                        query += "or upper(eh.lastName) like upper('%" + nameSearch + "%') ";
                        query += "or upper(a.firstName) like upper('%" + nameSearch + "%') ";
                        query += "or upper(a.lastName)  like upper('%" + nameSearch + "%') ";
                    }
                }

                // GetCount runs right away for each list, so one call issues six database queries
                // in sequence.
                theList.Add(new KeyValuePair<string, int>(db, GetCount(db, query)));
            }


            return theList;
        }

        /// <summary>
        /// Reads the first column of the first row and converts it through its string form; for
        /// example, a count returned as 42 becomes the int 42. An empty result gives 0.
        /// </summary>
        public static int GetCount(string dbName, string query)
        {
            int output = 0;
            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count > 0) output = Convert.ToInt32(dt.Rows[0][0].ToString());

            return output;
        }
    }
}
