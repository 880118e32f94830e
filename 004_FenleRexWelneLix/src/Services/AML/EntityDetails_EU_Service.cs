/*
 * Reads the rows of one AML_EU_* table that belong to a single entity. getDataTable translates a
 * short section name into the table name, checks the table name and the sort clause against
 * character patterns, and runs the resulting query.
 */
using System.Data;
using System.Text.RegularExpressions;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.AML
{
    public class EntityDetails_EU_Service
    {
        /// <summary>
        /// Section names not in the list are passed through unchanged, so a caller may also pass a
        /// full table name such as AML_EU_ADDRESS_T. For example, headerId 12 with "address" runs
        /// SELECT * FROM AML_EU_ADDRESS_T WHERE header_id = 12.
        /// </summary>
        public DataTable getDataTable(int headerId, string tableName, string orderBy)
        {
            string table = tableName;
            if (tableName.Equals("entityHeader"))
            {
                table = "AML_EU_ENTITY_HEADER_T";
            }
            else if (tableName.Equals("nameAlias"))
            {
                table = "AML_EU_ALIAS_T";
            }
            else if (tableName.Equals("dateOfBirth"))
            {
                table = "AML_EU_DATE_OF_BIRTH_T";
            }
            else if (tableName.Equals("publicationUrl"))
            {
                table = "AML_EU_REGULATION_T";
            }
            else if (tableName.Equals("regulation"))
            {
                table = "AML_EU_REGULATION_T";
            }
            else if (tableName.Equals("regulation"))
            {
                table = "AML_EU_REGULATION_T";
            }
            else if (tableName.Equals("subjectType"))
            {
                table = "AML_EU_SUBJECT_TYPE_T";
            }
            else if (tableName.Equals("citizenship"))
            {
                table = "AML_EU_CITIZENSHIP_T";
            }
            else if (tableName.Equals("address"))
            {
                table = "AML_EU_ADDRESS_T";
            }
            else if (tableName.Equals("identification"))
            {
                table = "AML_EU_IDENTIFICATION_T";
            }
            else if (tableName.Equals("contactInfo"))
            {
                table = "AML_EU_CONTACT_INFO_T";
            }

            // A table name containing any character other than letters, digits, underscore or dot
            // returns an empty DataTable without querying the database.
            if (!Regex.IsMatch(table, @"^[A-Za-z0-9_.]+$"))
            {
                return new DataTable();
            }

            string query = "SELECT * FROM " + table + " ";
            query += "WHERE header_id = " + headerId.ToString();
            // The sort clause is appended only when it is non-empty and made only of letters,
            // digits, underscores, dots, commas and spaces; otherwise it is dropped without
            // notice.
            if (orderBy != null && orderBy != "" && Regex.IsMatch(orderBy, @"^[A-Za-z0-9_., ]+$"))
            {
                query += "ORDER BY " + orderBy;
            }

            return DB.ExecuteQuery(query);
        }
    }
}
