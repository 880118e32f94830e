/*
 * Downloads a sanctions list as XML and flattens each sdnEntry into a header row plus rows in six
 * child tables. It then replaces the rows of the seven same-named database tables, and it also
 * runs type and name searches over the stored headers and their aka rows. ParseUSList builds the
 * DataSet and passes each sdnEntry to the recursive ParseXML, which keeps the entry's uid as
 * header_id and routes the items of each list element to a table chosen from the list's name.
 * BulkInsert clears and refills every table, and GetUSList composes a parameterized query that
 * ExecuteSearch runs on its own connection.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;



namespace FenleRex.WelneLix.Services.AML
{
	/// <summary>
	/// Keeps no static state. Every method works only on what it is passed or builds itself.
	/// </summary>
	public class USListService
    {
        /// <summary>
        /// Returns true once BulkInsert completes and false if it throws; that exception is
        /// discarded without logging. Errors from loading the XML or from parsing a non-numeric uid
        /// are not caught and reach the caller.
        /// </summary>
        public bool ParseUSList()
        {

            // The address comes from the aml_us_list_url app setting, or the built-in one when the
            // setting is absent. The whole document is loaded into memory before parsing starts.
            XDocument xDoc = XDocument.Load(System.Configuration.ConfigurationManager.AppSettings["aml_us_list_url"] ?? "https://www.treasury.gov/ofac/downloads/consolidated/consolidated.xml");

            /*STEP 1 : Parse USList Tables */
            DataSet ds = new DataSet();
            ds.DataSetName = "US List";
            DataTable aml_us_entity_header_t;
            DataTable aml_us_identity_t;
            DataTable aml_us_aka_t;
            DataTable aml_us_address_t;
            DataTable aml_us_dob_t;
            DataTable aml_us_place_of_birth_t;
            DataTable aml_us_citizen_t;

            /*US entry Header*/
            aml_us_entity_header_t = new DataTable();
            aml_us_entity_header_t.TableName = "AML_US_ENTITY_HEADER_T";
            // These names serve as destination table and column names in BulkInsert. ParseXML also
            // matches them against element local names without lowercasing, so each column is
            // spelled as its element is, e.g. firstName.
            aml_us_entity_header_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_us_entity_header_t.Columns.Add(new DataColumn("firstName", typeof(string)));
            aml_us_entity_header_t.Columns.Add(new DataColumn("lastName", typeof(string)));
            // GetUSList filters on this column with its groupType argument.
            aml_us_entity_header_t.Columns.Add(new DataColumn("sdnType", typeof(string)));
            aml_us_entity_header_t.Columns.Add(new DataColumn("remarks", typeof(string)));
            // Filled with the joined text of the entry's programList element.
            aml_us_entity_header_t.Columns.Add(new DataColumn("program", typeof(string)));
            /*US Identity*/
            aml_us_identity_t = new DataTable();
            aml_us_identity_t.TableName = "AML_US_IDENTITY_T";
            aml_us_identity_t.Columns.Add(new DataColumn("record_id", typeof(Int32)));
            aml_us_identity_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_us_identity_t.Columns.Add(new DataColumn("idType", typeof(string)));
            aml_us_identity_t.Columns.Add(new DataColumn("idNumber", typeof(string)));
            aml_us_identity_t.Columns.Add(new DataColumn("idCountry", typeof(string)));
            /*US AKA*/
            aml_us_aka_t = new DataTable();
            aml_us_aka_t.TableName = "AML_US_AKA_T";
            aml_us_aka_t.Columns.Add(new DataColumn("record_id", typeof(Int32)));
            aml_us_aka_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_us_aka_t.Columns.Add(new DataColumn("type", typeof(string)));
            aml_us_aka_t.Columns.Add(new DataColumn("category", typeof(string)));
            aml_us_aka_t.Columns.Add(new DataColumn("firstName", typeof(string)));
            aml_us_aka_t.Columns.Add(new DataColumn("lastName", typeof(string)));
            /*US Address*/
            aml_us_address_t = new DataTable();
            aml_us_address_t.TableName = "AML_US_ADDRESS_T";
            aml_us_address_t.Columns.Add(new DataColumn("record_id", typeof(Int32)));
            aml_us_address_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_us_address_t.Columns.Add(new DataColumn("address1", typeof(string)));
            aml_us_address_t.Columns.Add(new DataColumn("address2", typeof(string)));
            aml_us_address_t.Columns.Add(new DataColumn("address3", typeof(string)));
            aml_us_address_t.Columns.Add(new DataColumn("city", typeof(string)));
            aml_us_address_t.Columns.Add(new DataColumn("postalCode", typeof(string)));
            aml_us_address_t.Columns.Add(new DataColumn("stateOrProvince", typeof(string)));
            aml_us_address_t.Columns.Add(new DataColumn("country", typeof(string)));
            /*US DOB*/
            aml_us_dob_t = new DataTable();
            aml_us_dob_t.TableName = "AML_US_DOB_T";
            aml_us_dob_t.Columns.Add(new DataColumn("record_id", typeof(Int32)));
            aml_us_dob_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_us_dob_t.Columns.Add(new DataColumn("dateOfBirth", typeof(string)));
            aml_us_dob_t.Columns.Add(new DataColumn("mainEntry", typeof(string)));
            /*US Place Of Birth*/
            aml_us_place_of_birth_t = new DataTable();
            aml_us_place_of_birth_t.TableName = "AML_US_PLACE_OF_BIRTH_T";
            aml_us_place_of_birth_t.Columns.Add(new DataColumn("record_id", typeof(Int32)));
            aml_us_place_of_birth_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_us_place_of_birth_t.Columns.Add(new DataColumn("placeOfBirth", typeof(string)));
            aml_us_place_of_birth_t.Columns.Add(new DataColumn("mainEntry", typeof(string)));
            /*US Citizen*/
            aml_us_citizen_t = new DataTable();
            aml_us_citizen_t.TableName = "AML_US_CITIZEN_T";
            aml_us_citizen_t.Columns.Add(new DataColumn("record_id", typeof(Int32)));
            aml_us_citizen_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_us_citizen_t.Columns.Add(new DataColumn("country", typeof(string)));
            aml_us_citizen_t.Columns.Add(new DataColumn("mainEntry", typeof(string)));

            /*Add all tables to DataSet*/
            ds.Tables.Add(aml_us_entity_header_t);
            ds.Tables.Add(aml_us_identity_t);
            ds.Tables.Add(aml_us_aka_t);
            ds.Tables.Add(aml_us_address_t);
            ds.Tables.Add(aml_us_dob_t);
            ds.Tables.Add(aml_us_place_of_birth_t);
            ds.Tables.Add(aml_us_citizen_t);

            /*End */

            var nodes = xDoc.Root?.Elements().ToList();

            foreach (var node in nodes)
            {
                // Only root children named sdnEntry become entries; other root children are
                // skipped. LocalName ignores any XML namespace on the element.
                if (node.Name.LocalName == "sdnEntry") { ParseXML(node, ds.Tables["AML_US_ENTITY_HEADER_T"], ds); }

            }


            /*STEP 2 : Save all the elements to Temporary tables  */
            try
            {
                // Only the database step is inside the try.
                BulkInsert(ds);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one row of dt from node, but adds it only when node has child elements, so a leaf
        /// passed here yields no row. header_id is passed by value and becomes the entry's uid once
        /// that leaf is read. List items parsed before uid in an entry receive 0 and keep an empty
        /// header_id. Example: an sdnEntry with uid 36 followed by an akaList of two aka elements
        /// gives two AML_US_AKA_T rows with header_id 36, and the header row is added after them.
        /// </summary>
        private static void ParseXML(XElement node, DataTable dt, DataSet ds, int header_id = 0)
        {
            DataRow dr = dt.NewRow();

            // Child rows get the entry id passed down. The header's own call starts at 0 and sets
            // the id when it reads the uid leaf.
            if (header_id != 0)
            {
                dr["header_id"] = header_id;
            }

            /* Parsing nested nodes */

            var nested_nodes = node.Elements().ToList();
            if (nested_nodes.Count > 0)
            {
                foreach (var nested_node in nested_nodes)
                {
                    if (nested_node.HasElements)
                    {
                        /* Parsing Program List */
                        if (nested_node.Name.LocalName.ToString() == "programList")
                        {
                            // XElement.Value joins the text of all descendants with no separator,
                            // so two programs X and Y are stored as XY.
                            dr["program"] = nested_node.Value;
                        }
                        else
                        {
                            /*parsing nested nodes to save records into diff tables - Start */
                            var tableRecords = nested_node.Elements().ToList();

                            // Each item of a list element, such as each aka inside akaList,
                            // becomes its own row in the table chosen below. It carries the
                            // header_id known so far.
                            foreach (var it in tableRecords)
                            {
                                // Derives the key from the list element's name by removing "List"
                                // and "Item", e.g. "akaList" becomes "aka" and "idList" becomes
                                // "id". A name that is not mapped below has no table in ds, and
                                // its records are skipped.
                                string tableName = nested_node.Name.LocalName.ToString().Replace("List", "").Replace("Item", "");
                                LogHelper.WriteToLog(" tableName before " + tableName, false);

                                // The derived key entityHeader maps to the header table itself.
                                if (tableName == "aka") tableName = "AML_US_AKA_T";
                                else if (tableName == "address") tableName = "AML_US_ADDRESS_T";
                                else if (tableName == "dateOfBirth")
                                    tableName = "AML_US_DOB_T";
                                else if (tableName == "placeOfBirth") tableName = "AML_US_PLACE_OF_BIRTH_T";
                                else if (tableName == "citizenship") tableName = "AML_US_CITIZEN_T";
                                else if (tableName == "entityHeader") tableName = "AML_US_ENTITY_HEADER_T";
                                else if (tableName == "id") tableName = "AML_US_IDENTITY_T";


                                LogHelper.WriteToLog(" tableName after " + tableName, false);
                                if (ds.Tables[tableName] == null) continue;

                                // Passes the header_id known at this point, which is 0 if the
                                // entry's uid has not been read yet.
                                ParseXML(it, ds.Tables[tableName], ds, header_id);
                            }
                        }
                        /*parsing nested nodes to save records into diff tables - End */
                    }
                    else
                    {
                        /*Recording header_id to all child nodes in a record*/
                        if (node.Name.LocalName.ToString() == "sdnEntry" && nested_node.Name.LocalName.ToString().ToLower() == "uid")
                        {
                            // Only a uid directly under sdnEntry is taken as the entry id.
                            // Int32.Parse throws on non-numeric text, and ParseUSList does not
                            // catch it there.
                            header_id = Int32.Parse(nested_node.Value);
                            dr["header_id"] = header_id;
                        }
                        else if (dt.Columns.Contains(nested_node.Name.LocalName.ToString()))
                        {

                            if (nested_node.Name.LocalName.ToString().ToLower() == "uid")
                            {
                                dr["record_id"] = Int32.Parse(nested_node.Value);
                            }
                            else
                            {
                                // The element's local name is used as the column name exactly as
                                // written.
                                dr[nested_node.Name.LocalName.ToString()] = nested_node.Value;
                            }
                        }
                        else
                        {
                            // A leaf with no matching column is printed and its value dropped.
                            Console.WriteLine("COLUMN MISSING : " + nested_node.Name.LocalName.ToString());
                        }
                    }
                }
                // Added after all children, so child rows reach their tables before the row of
                // their parent.
                dt.Rows.Add(dr);
            }

        }
        /// <summary>
        /// Unlike the UN version, every table in the DataSet is cleared and refilled, in DataSet
        /// order, over one connection with no transaction. A failure leaves earlier tables already
        /// replaced and may leave the failing table emptied.
        /// </summary>
        public static void BulkInsert(DataSet ds)
        {
            /*Get Connection String from the Database*/
            string connectionString = ProjectGlobalValues.GetConnectionString();
            using (OracleConnection con = new OracleConnection(connectionString))
            {
                con.Open();

                /*loop all tables in the dataset and save to corresponding temporary tables*/
                foreach (DataTable dt in ds.Tables)
                {
                    OracleBulkCopy bulkCopy = new OracleBulkCopy(con);
                    bulkCopy.DestinationTableName = dt.TableName;

                    /*Setting column mapping if required.
                 * Truncate destination tables before inserting*/
                    foreach (DataColumn datacolumn in dt.Columns)
                    {
                        // Columns map to destination columns of identical name, so every DataTable
                        // column must exist in its destination table.
                        bulkCopy.ColumnMappings.Add(datacolumn.ColumnName, datacolumn.ColumnName);
                    }
                    // Removes all existing rows first, so each run replaces the contents. An empty
                    // DataTable leaves its destination table empty.
                    string truncate_query = "DELETE FROM " + dt.TableName;
                    OracleCommand command = new OracleCommand(truncate_query, con);
                    command.ExecuteNonQuery();

                    // Copies every row of dt to the destination table.
                    bulkCopy.WriteToServer(dt);


                }
                con.Close();
            }
        }

        /*Search Service - Start*/
        public DataTable GetUSList(string groupType, string nameSearch)
        {

            // With both arguments empty, this base query returns every header row. It ends with a
            // space so that appended text can begin with eh, which becomes the alias of the header
            // table in the joins below.
            string query = @"SELECT * FROM AML_US_ENTITY_HEADER_T ";

            using (OracleCommand command = new OracleCommand())
            {
                // groupType alone filters on sdnType, with no join.
                if (!string.IsNullOrEmpty(groupType) && string.IsNullOrEmpty(nameSearch))
                {
                    query += "WHERE sdnType = :groupType";
                    command.Parameters.Add("groupType", OracleDbType.Varchar2).Value = groupType;
                }
                else if (string.IsNullOrEmpty(groupType) && !string.IsNullOrEmpty(nameSearch))
                {
                    // SELECT * now includes the aka columns, and a header appears once per joined
                    // aka row; a header with no aka rows is kept with null aka columns. No upper()
                    // is applied, unlike the UN search, so case follows the database's comparison
                    // rules. The four :nameSearch placeholders are filled by one parameter under
                    // BindByName.
                    query += "eh left join AML_US_AKA_T a on a.header_id = eh.header_id where eh.firstName like '%' || :nameSearch || '%' or eh.lastName like '%' || :nameSearch || '%' or a.firstName like '%' || :nameSearch || '%' or a.lastName  like '%' || :nameSearch || '%'";
                    command.Parameters.Add("nameSearch", OracleDbType.Varchar2).Value = nameSearch;
                }
                else if (!string.IsNullOrEmpty(groupType) && !string.IsNullOrEmpty(nameSearch))
                {
                    // The parentheses keep the sdnType condition applying to all four name
                    // alternatives.
                    query += "eh left join AML_US_AKA_T a on a.header_id = eh.header_id where (eh.firstName like '%' || :nameSearch || '%' or eh.lastName like '%' || :nameSearch || '%' or a.firstName like '%' || :nameSearch || '%' or a.lastName  like '%' || :nameSearch || '%') and eh.sdnType = :groupType";
                    command.Parameters.Add("nameSearch", OracleDbType.Varchar2).Value = nameSearch;
                    command.Parameters.Add("groupType", OracleDbType.Varchar2).Value = groupType;
                }

                command.CommandText = query;
                DataTable dt = ExecuteSearch(command);
                return dt;
            }
        }

        /// <summary>
        /// Same as the UN search: a fresh connection per call and binding by name. Fill opens and
        /// closes the connection itself.
        /// </summary>
        private static DataTable ExecuteSearch(OracleCommand command)
        {
            using (OracleConnection con = new OracleConnection(ProjectGlobalValues.GetConnectionString()))
            {
                command.Connection = con;
                // The name filters repeat :nameSearch, so binding by name lets one parameter fill
                // every occurrence.
                command.BindByName = true;
                DataTable dt = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(command))
                {
                    adapter.Fill(dt);
                }
                return dt;
            }
        }

        /*Search Service - End*/
    }
}
