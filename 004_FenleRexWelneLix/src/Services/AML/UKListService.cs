/*
 * Downloads a UK sanctions list as CSV into one wide table and replaces the contents of
 * AML_UK_ENTITY_HEADER_T with it. It also searches that table by group type and name. ParseUKList
 * skips the file's first line, maps each record's fields by position onto the 36 columns, and
 * hands the table to BulkInsert. BulkInsert deletes and reinserts all rows in one transaction.
 * GetUKList builds a filtered query restricted to primary-name rows and orders the result by each
 * row's position within its group_id.
 */
using CsvHelper;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.AML
{
    public class UKListService
    {
        public bool ParseUKList()
        {

            // Column order matters because rows are filled by position. The first CSV field lands
            // in name_6, then name_1 through name_5, and so on down to group_id.
            DataTable dt = new DataTable("AML_UK_ENTITY_HEADER_T");
            dt.TableName = "AML_UK_ENTITY_HEADER_T";
            dt.Columns.Add(new DataColumn("name_6", typeof(System.String)));
            dt.Columns.Add(new DataColumn("name_1", typeof(System.String)));
            dt.Columns.Add(new DataColumn("name_2", typeof(System.String)));
            dt.Columns.Add(new DataColumn("name_3", typeof(System.String)));
            dt.Columns.Add(new DataColumn("name_4", typeof(System.String)));
            dt.Columns.Add(new DataColumn("name_5", typeof(System.String)));
            dt.Columns.Add(new DataColumn("title", typeof(System.String)));
            dt.Columns.Add(new DataColumn("name_non_latin_script", typeof(System.String)));
            dt.Columns.Add(new DataColumn("non_latin_script_type", typeof(System.String)));
            dt.Columns.Add(new DataColumn("non_latin_script_language", typeof(System.String)));
            dt.Columns.Add(new DataColumn("dob", typeof(System.String)));
            dt.Columns.Add(new DataColumn("town_of_birth", typeof(System.String)));
            dt.Columns.Add(new DataColumn("country_of_birth", typeof(System.String)));
            dt.Columns.Add(new DataColumn("nationality", typeof(System.String)));
            dt.Columns.Add(new DataColumn("passport_number", typeof(System.String)));
            dt.Columns.Add(new DataColumn("passport_details", typeof(System.String)));
            dt.Columns.Add(new DataColumn("national_id_number", typeof(System.String)));
            dt.Columns.Add(new DataColumn("national_id_details", typeof(System.String)));
            dt.Columns.Add(new DataColumn("position", typeof(System.String)));
            dt.Columns.Add(new DataColumn("address_1", typeof(System.String)));
            dt.Columns.Add(new DataColumn("address_2", typeof(System.String)));
            dt.Columns.Add(new DataColumn("address_3", typeof(System.String)));
            dt.Columns.Add(new DataColumn("address_4", typeof(System.String)));
            dt.Columns.Add(new DataColumn("address_5", typeof(System.String)));
            dt.Columns.Add(new DataColumn("address_6", typeof(System.String)));
            dt.Columns.Add(new DataColumn("post_zip_code", typeof(System.String)));
            dt.Columns.Add(new DataColumn("country", typeof(System.String)));
            dt.Columns.Add(new DataColumn("other_information", typeof(System.String)));
            dt.Columns.Add(new DataColumn("group_type", typeof(System.String)));
            dt.Columns.Add(new DataColumn("alias_type", typeof(System.String)));
            dt.Columns.Add(new DataColumn("alias_quality", typeof(System.String)));
            dt.Columns.Add(new DataColumn("regime", typeof(System.String)));
            dt.Columns.Add(new DataColumn("listed_on", typeof(System.String)));
            dt.Columns.Add(new DataColumn("uk_sanctions_list_date", typeof(System.String)));
            dt.Columns.Add(new DataColumn("last_updated", typeof(System.String)));
            // group_id is the only non-text column. The last CSV field is converted to int when
            // the row is added, and an empty field stays DBNull.
            dt.Columns.Add(new DataColumn("group_id", typeof(int)));




            // The URL comes from the aml_uk_list_url app setting, with the built-in address used
            // only when that setting is not configured.
            using (WebClient webClient = new WebClient())
            using (Stream stream = webClient.OpenRead(System.Configuration.ConfigurationManager.AppSettings["aml_uk_list_url"] ?? "https://ofsistorage.blob.core.windows.net/publishlive/2022format/ConList.csv"))
            using (StreamReader streamReader = new StreamReader(stream))
            {
                // The first line is read and discarded before CsvHelper starts, so the second line
                // of the file is taken as the header row.
                streamReader.ReadLine();
                using (var csv = new CsvReader(streamReader, CultureInfo.InvariantCulture))
                {
                    var result = csv.GetRecords<dynamic>().ToList();
                    foreach (var r in result)
                    {
                        IDictionary<string, object> dictObj = (IDictionary<string, object>)r;
                        // Blank fields become null, which the DataTable stores as DBNull and
                        // BulkInsert later writes as an empty, NULL-valued string.
                        var propertyValues = dictObj.Values.Select(a => string.IsNullOrEmpty(a.ToString()) ? null : a).ToArray();
                        // The record must have no more fields than the table has columns. Each
                        // value goes into the column at the same index.
                        dt.Rows.Add(propertyValues);
                    }
                }

            }



            // Only the database step is guarded. A failed download or a bad record throws to the
            // caller instead of returning false.
            try
            {
                BulkInsert(dt);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                return false;
            }

        }

        /// <summary>
        /// Always limits results to rows whose alias_type is 'Primary name'. A group_type of "All"
        /// or empty means no group filter. A non-empty nameSearch matches any of name_1 to name_6,
        /// case-insensitively.
        /// </summary>
        public DataTable GetUKList(string group_type, string nameSearch)
        {
            // Quotes are doubled before the emptiness checks. A null value stays null through ?.
            // and counts as empty below.
            nameSearch = nameSearch?.Replace("'", "''");
            group_type = group_type?.Replace("'", "''");

            string query = "SELECT  * FROM AML_UK_ENTITY_HEADER_T ";

            query += "WHERE alias_type = 'Primary name' ";

            // This clause is always built but is used only when nameSearch is non-empty. For
            // "ali", each name column is tested with upper(...) like upper('%ali%').
            string whereClouse = " upper(name_1) like upper('%" + nameSearch + "%') ";
            whereClouse += "or upper(name_2) like upper('%" + nameSearch + "%') ";
            whereClouse += "or upper(name_3) like upper('%" + nameSearch + "%') ";
            whereClouse += "or upper(name_4) like upper('%" + nameSearch + "%') ";
            whereClouse += "or upper(name_5) like upper('%" + nameSearch + "%') ";
            whereClouse += "or upper(name_6) like upper('%" + nameSearch + "%') ";

            // Only the group filter applies here. With group_type "All" and no name, every
            // primary-name row is returned.
            if (!string.IsNullOrEmpty(group_type) && string.IsNullOrEmpty(nameSearch))
            {
                if (group_type != "All")
                {
                    query += "AND group_type = '" + group_type + "' ";
                }
            }
            else if (string.IsNullOrEmpty(group_type) && !string.IsNullOrEmpty(nameSearch))
            {

                query += "AND (" + whereClouse + ") ";
                
            }
            else if (!string.IsNullOrEmpty(nameSearch) && !string.IsNullOrEmpty(group_type))
            {
                if (group_type != "All")
                {
                    query += "AND group_type = '" + group_type + "' ";
                    query += "AND (" + whereClouse + ") ";
                }
                else
                {
                    query += "AND (" + whereClouse + ") ";
                }
            }
            // Each row is numbered within its group_id, and rows sort by that number. With group A
            // having 2 rows and group B having 1, the output is A's first, B's first, then A's
            // second. Order among equal numbers is not fixed.
            query += "ORDER BY ROW_NUMBER()";
            query += " OVER (PARTITION BY group_id ORDER BY group_id)";

            return DB.ExecuteQuery(query);


        }

        /// <summary>
        /// Works like the other services' BulkInsert but for a single table: it empties
        /// AML_UK_ENTITY_HEADER_T and inserts every row through the one command passed by
        /// ExecuteTransaction.
        /// </summary>
        public static void BulkInsert(DataTable dt)
        {

            var handler = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                string sql = "delete from " + dt.TableName;
                DB.ExecuteDML(sql, command);
                foreach (DataRow row in dt.Rows)
                {
                    Dictionary<string, string> insertCols = new Dictionary<string, string>();
                    foreach (DataColumn col in dt.Columns)
                    {
                        // The int group_id is written as its text form and quoted like every other
                        // value. DBNull values become empty strings.
                        insertCols.Add(col.ColumnName, row[col.ColumnName].ToString());
                    }

                    string insertQry = "(";
                    string insertValues = "(";
                    int i = 0;
                    foreach (string val in insertCols.Keys)
                    {
                        if (i > 0)
                        {
                            insertQry += ",";
                            insertValues += ",";
                        }
                        insertQry += val;
                        // Doubling quotes keeps values such as O'Hara inside their literal:
                        // 'O''Hara'.
                        insertValues += ("'" + insertCols[val].Replace("'", "''") + "'");
                        i++;
                    }
                    insertQry += ")";
                    insertValues += ")";

                    sql = string.Format("INSERT INTO " + dt.TableName + "{0} VALUES {1}", insertQry, insertValues);
                    try
                    {
                        DB.ExecuteDML(sql, command);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(ex);
                        // Rethrowing stops at the first failed row, and ParseUKList turns the
                        // exception into a logged false result.
                        throw;
                    }
                }
            });
            handler.ExecuteTransaction(body);
        }

    }
}
