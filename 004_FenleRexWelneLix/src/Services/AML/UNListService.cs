/*
 * Downloads a sanctions list as XML, flattens it into eleven in-memory tables, and replaces the
 * rows of the same-named database tables, all but the entity type table. It also answers name and
 * type searches over the stored header and alias rows. ParseUNList builds the DataSet and walks
 * the document through the recursive ParseXML_UNList, which routes each nested element to a child
 * table by its lowercased name, then hands the DataSet to BulkInsertUNList. Designation keys come
 * from a static counter that ParseUNList resets at the start of each run, so every instance shares
 * it. GetUNList composes a parameterized query that ExecuteSearch runs on a fresh connection.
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
    /// Parsing and searching are instance methods. The recursive parser and the bulk copy are
    /// static and work only on the DataSet they are passed plus the static counters below.
    /// </summary>
    public class UNListService
    {
        /// <summary>
        /// Key for designation rows. ParseXML_UNList stores its current value and then advances it.
        /// Being static, the count is shared by all instances and carries over between runs until
        /// ParseUNList sets it back to 1.
        /// </summary>
        private static int designation_id = 1;
        private static int alias_id = 1;

        /// <summary>
        /// Returns true when BulkInsertUNList completes and false when it throws, after logging the
        /// exception. Errors while loading or walking the XML are not caught and reach the caller,
        /// for example a DATAID whose text is not a number.
        /// </summary>
        public bool ParseUNList()
        {

            // The load is synchronous, over the network, and reads the whole document into memory
            // before parsing starts.
            // The list's address is the setting aml_un_list_url (Web.config), else the UN's own.
            XDocument xDoc = XDocument.Load(System.Configuration.ConfigurationManager.AppSettings["aml_un_list_url"] ?? "https://scsanctions.un.org/resources/xml/en/consolidated.xml");

            /*STEP 1 : Parse UNList Tables */
            DataSet ds = new DataSet();
            // Each DataTable name and column name also serves as the Oracle destination table and
            // column name in BulkInsertUNList, which maps every column by its own name. A name
            // changed here needs the same name in the database.
            ds.DataSetName = "UNSC List";
            DataTable aml_entity_type_t;
            DataTable aml_entity_header_t;
            DataTable aml_designation_t;
            DataTable aml_address_t;
            DataTable aml_alias_t;
            DataTable aml_date_of_birth_t;
            DataTable aml_document_t;
            DataTable aml_nationality_t;
            DataTable aml_place_of_birth_t;
            DataTable aml_title_t;
            DataTable aml_update_history_t;

            /*---Header---*/
            aml_entity_type_t = new DataTable();
            aml_entity_type_t.TableName = "AML_ENTITY_TYPE_T";
            // No parse step adds rows to this table, and BulkInsertUNList skips it by name.
            aml_entity_type_t.Columns.Add(new DataColumn("entity_type_id", typeof(Int32)));
            aml_entity_type_t.Columns.Add(new DataColumn("entity_type", typeof(string)));
            aml_entity_type_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_entity_type_t.Columns.Add(new DataColumn("creation_date", typeof(string)));


            /*---Header---*/
            aml_entity_header_t = new DataTable();
            aml_entity_header_t.TableName = "AML_ENTITY_HEADER_T";
            // Filled from each entry's DATAID element. The same id is copied into the header_id
            // column of that entry's child rows as the link back to it.
            aml_entity_header_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            // Set to 1 for an INDIVIDUAL element and 2 for an ENTITY element, compared in lower
            // case. GetUNList filters on these values.
            aml_entity_header_t.Columns.Add(new DataColumn("entity_type_id", typeof(Int32)));
            aml_entity_header_t.Columns.Add(new DataColumn("versionnum", typeof(string)));
            // Columns are lower case because ParseXML_UNList lowercases each element name before
            // the lookup. An element FIRST_NAME fills first_name, and a leaf with no matching
            // column is only printed to the console.
            aml_entity_header_t.Columns.Add(new DataColumn("first_name", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("second_name", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("third_name", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("fourth_name", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("un_list_type", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("reference_number", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("listed_on", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("gender", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("name_original_script", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("comments1", typeof(string)));
            // Filled from a LIST_TYPE element that has child elements, using the joined text of
            // its descendants.
            aml_entity_header_t.Columns.Add(new DataColumn("list_type", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("sort_key", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("sort_key_last_mod", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("submitted_by", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_entity_header_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*---Designation---*/
            aml_designation_t = new DataTable();
            aml_designation_t.TableName = "AML_DESIGNATION_T";
            // Numbered from the static designation_id counter, starting at 1 in each run.
            aml_designation_t.Columns.Add(new DataColumn("designation_id", typeof(Int32)));
            aml_designation_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_designation_t.Columns.Add(new DataColumn("value", typeof(string)));
            aml_designation_t.Columns.Add(new DataColumn("note", typeof(string)));
            aml_designation_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_designation_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*---Address---*/
            aml_address_t = new DataTable();
            aml_address_t.TableName = "AML_ADDRESS_T";
            aml_address_t.Columns.Add(new DataColumn("address_id", typeof(Int32)));
            aml_address_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_address_t.Columns.Add(new DataColumn("street", typeof(string)));
            aml_address_t.Columns.Add(new DataColumn("city", typeof(string)));
            aml_address_t.Columns.Add(new DataColumn("state_province", typeof(string)));
            aml_address_t.Columns.Add(new DataColumn("country", typeof(string)));
            aml_address_t.Columns.Add(new DataColumn("zip_code", typeof(string)));
            aml_address_t.Columns.Add(new DataColumn("note", typeof(string)));
            aml_address_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_address_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*---Alias---*/
            aml_alias_t = new DataTable();
            aml_alias_t.TableName = "AML_ALIAS_T";
            aml_alias_t.Columns.Add(new DataColumn("alias_id", typeof(Int32)));
            aml_alias_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_alias_t.Columns.Add(new DataColumn("quality", typeof(string)));
            aml_alias_t.Columns.Add(new DataColumn("alias_name", typeof(string)));
            aml_alias_t.Columns.Add(new DataColumn("date_of_birth", typeof(string)));
            aml_alias_t.Columns.Add(new DataColumn("city_of_birth", typeof(string)));
            aml_alias_t.Columns.Add(new DataColumn("country_of_birth", typeof(string)));
            aml_alias_t.Columns.Add(new DataColumn("note", typeof(string)));
            aml_alias_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_alias_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*---Date of Birth---*/
            aml_date_of_birth_t = new DataTable();
            aml_date_of_birth_t.TableName = "AML_DATE_OF_BIRTH_T";
            aml_date_of_birth_t.Columns.Add(new DataColumn("date_of_birth_id", typeof(Int32)));
            aml_date_of_birth_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_date_of_birth_t.Columns.Add(new DataColumn("type_of_date", typeof(string)));
            aml_date_of_birth_t.Columns.Add(new DataColumn("date_value", typeof(string)));
            aml_date_of_birth_t.Columns.Add(new DataColumn("year_value", typeof(string)));
            aml_date_of_birth_t.Columns.Add(new DataColumn("from_year", typeof(string)));
            aml_date_of_birth_t.Columns.Add(new DataColumn("to_year", typeof(string)));
            aml_date_of_birth_t.Columns.Add(new DataColumn("note", typeof(string)));
            aml_date_of_birth_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_date_of_birth_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*---Document---*/
            aml_document_t = new DataTable();
            aml_document_t.TableName = "AML_DOCUMENT_T";
            aml_document_t.Columns.Add(new DataColumn("document_id", typeof(Int32)));
            aml_document_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_document_t.Columns.Add(new DataColumn("type_of_document", typeof(string)));
            aml_document_t.Columns.Add(new DataColumn("type_of_document2", typeof(string)));
            aml_document_t.Columns.Add(new DataColumn("doc_number", typeof(string)));
            aml_document_t.Columns.Add(new DataColumn("issuing_country", typeof(string)));
            aml_document_t.Columns.Add(new DataColumn("city_of_issue", typeof(string)));
            aml_document_t.Columns.Add(new DataColumn("country_of_issue", typeof(string)));
            aml_document_t.Columns.Add(new DataColumn("date_of_issue", typeof(string)));
            aml_document_t.Columns.Add(new DataColumn("note", typeof(string)));
            aml_document_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_document_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*---Nationality---*/
            aml_nationality_t = new DataTable();
            aml_nationality_t.TableName = "AML_NATIONALITY_T";
            aml_nationality_t.Columns.Add(new DataColumn("nationality_id", typeof(Int32)));
            aml_nationality_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_nationality_t.Columns.Add(new DataColumn("value", typeof(string)));
            aml_nationality_t.Columns.Add(new DataColumn("note", typeof(string)));
            aml_nationality_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_nationality_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*---Place of Birth---*/
            aml_place_of_birth_t = new DataTable();
            aml_place_of_birth_t.TableName = "AML_PLACE_OF_BIRTH_T";
            aml_place_of_birth_t.Columns.Add(new DataColumn("place_of_birth_id", typeof(Int32)));
            aml_place_of_birth_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_place_of_birth_t.Columns.Add(new DataColumn("city", typeof(string)));
            aml_place_of_birth_t.Columns.Add(new DataColumn("state_province", typeof(string)));
            aml_place_of_birth_t.Columns.Add(new DataColumn("country", typeof(string)));
            aml_place_of_birth_t.Columns.Add(new DataColumn("note", typeof(string)));
            aml_place_of_birth_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_place_of_birth_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*---Title---*/
            aml_title_t = new DataTable();
            aml_title_t.TableName = "AML_TITLE_T";
            aml_title_t.Columns.Add(new DataColumn("title_id", typeof(Int32)));
            aml_title_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_title_t.Columns.Add(new DataColumn("value", typeof(string)));
            aml_title_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_title_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*---Last Day Updated---*/
            aml_update_history_t = new DataTable();
            aml_update_history_t.TableName = "AML_UPDATE_HISTORY_T";
            aml_update_history_t.Columns.Add(new DataColumn("update_history_id", typeof(Int32)));
            aml_update_history_t.Columns.Add(new DataColumn("header_id", typeof(Int32)));
            aml_update_history_t.Columns.Add(new DataColumn("value", typeof(string)));
            aml_update_history_t.Columns.Add(new DataColumn("note", typeof(string)));
            aml_update_history_t.Columns.Add(new DataColumn("created_by", typeof(string)));
            aml_update_history_t.Columns.Add(new DataColumn("creation_date", typeof(string)));

            /*Add all tables to DataSet*/
            ds.Tables.Add(aml_entity_type_t);
            ds.Tables.Add(aml_entity_header_t);
            ds.Tables.Add(aml_designation_t);
            ds.Tables.Add(aml_address_t);
            ds.Tables.Add(aml_alias_t);
            ds.Tables.Add(aml_date_of_birth_t);
            ds.Tables.Add(aml_document_t);
            ds.Tables.Add(aml_nationality_t);
            ds.Tables.Add(aml_place_of_birth_t);
            ds.Tables.Add(aml_title_t);
            ds.Tables.Add(aml_update_history_t);

            // Two levels are walked here. Each child of the root is treated as a group, and each
            // element inside a group starts a header row with hdr_id 0 until its own DATAID is
            // read.
            var nodes = xDoc.Root?.Elements().ToList();
            // The counters are static, so without this reset a second run in the same process
            // would continue numbering where the previous run stopped.
            designation_id = 1;
            alias_id = 1;
            foreach (var node in nodes)
            {
                var nested_nodes = node.Elements().ToList();

                foreach (var item in nested_nodes)

                {
                    // Every element at this level goes to the header table. Its nested container
                    // elements are routed to child tables from inside the recursion.
                    ParseXML_UNList(item, ds.Tables["AML_ENTITY_HEADER_T"], 0, ds);
                }

            }

            /*STEP 2 : Save all the elements to Temporary tables  */
            try
            {
                // Only the database step sits inside the try, so a failure here is logged and
                // returned as false.
                BulkInsertUNList(ds);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                return false;
            }

        }
        /// <summary>
        /// Builds one row of dt from node and adds it, recursing into each child element that has
        /// children of its own. hdr_id is passed by value and becomes the entry's id once a DATAID
        /// leaf is read. Only container elements that come after DATAID in the entry receive that
        /// id; earlier ones are parsed while it is still 0 and keep an empty header_id. Example:
        /// DATAID 101 followed by two INDIVIDUAL_ALIAS elements gives two alias rows with header_id
        /// 101.
        /// </summary>
        private static void ParseXML_UNList(XElement node, DataTable dt, int hdr_id, DataSet ds)
        {
            // The row is created first but added only at the end, so child rows reach their tables
            // before the row of their parent.
            DataRow dr = dt.NewRow();

            /* Seeting a unique key for Designation table before inserting */
            if (dt.TableName == "AML_DESIGNATION_T")
            {
                // Post-increment: the row takes the counter's current value and the counter moves
                // on, so the first such row in a fresh run gets 1. The string is converted to the
                // Int32 column when stored.
                dr["designation_id"] = (designation_id++).ToString() ?? "";
            }

            /* Seeting a unique key for Alias table before inserting */
            if (dt.TableName == "AML_ALIAS_T")
            {
                dr["alias_id"] = (designation_id++).ToString() ?? "";
            }

            // A node with child elements is a record whose leaves become columns. A node without
            // them is a single value. Only the top-level loop can pass such a node, because
            // recursive calls are made only for elements that have children.
            var nested_nodes = node.Elements().ToList();
            if (nested_nodes.Count > 0)
            {
                /*Parsing xml data for Entity Type Start */
                if (node.Name.ToString().ToLower() == "individual")
                {
                    dr["entity_type_id"] = 1;
                }
                else if (node.Name.ToString().ToLower() == "entity")
                {
                    dr["entity_type_id"] = 2;
                }


                /*Parsing xml data for Entity Type End */
                foreach (var nested_node in nested_nodes)
                {
                    /*When the node has elements inside it -  recursively parse xml */
                    if (nested_node.HasElements)
                    {
                        // Each recognised container element starts a row in its own table,
                        // carrying the hdr_id known so far. Names are compared in lower case and
                        // the first matching branch wins.
                        if (nested_node.Name.ToString().ToLower() == "designation")
                        {
                            ParseXML_UNList(nested_node, ds.Tables["AML_DESIGNATION_T"], hdr_id, ds);
                        }
                        else if (nested_node.Name.ToString().ToLower() == "nationality")
                        {
                            ParseXML_UNList(nested_node, ds.Tables["AML_NATIONALITY_T"], hdr_id, ds);
                        }
                        else if (nested_node.Name.ToString().ToLower() == "individual_address" || nested_node.Name.ToString().ToLower() == "entity_address")
                        {
                            ParseXML_UNList(nested_node, ds.Tables["AML_ADDRESS_T"], hdr_id, ds);
                        }
                        else if (nested_node.Name.ToString().ToLower().Contains("alias"))
                        {
                            // Uses Contains rather than equality, so INDIVIDUAL_ALIAS,
                            // ENTITY_ALIAS and any other name containing alias all go to the alias
                            // table.
                            ParseXML_UNList(nested_node, ds.Tables["AML_ALIAS_T"], hdr_id, ds);
                        }
                        else if (nested_node.Name.ToString().ToLower() == "individual_date_of_birth")
                        {
                            ParseXML_UNList(nested_node, ds.Tables["AML_DATE_OF_BIRTH_T"], hdr_id, ds);
                        }
                        else if (nested_node.Name.ToString().ToLower() == "individual_document")
                        {
                            ParseXML_UNList(nested_node, ds.Tables["AML_DOCUMENT_T"], hdr_id, ds);
                        }

                        else if (nested_node.Name.ToString().ToLower() == "individual_place_of_birth")
                        {
                            ParseXML_UNList(nested_node, ds.Tables["AML_PLACE_OF_BIRTH_T"], hdr_id, ds);
                        }
                        else if (nested_node.Name.ToString().ToLower() == "title")
                        {
                            ParseXML_UNList(nested_node, ds.Tables["AML_TITLE_T"], hdr_id, ds);
                        }
                        else if (nested_node.Name.ToString().ToLower() == "last_day_updated")
                        {
                            ParseXML_UNList(nested_node, ds.Tables["AML_UPDATE_HISTORY_T"], hdr_id, ds);
                        }

                        else if (nested_node.Name.ToString().ToLower() == "list_type") /*treated as a value node*/
                        {
                            // XElement.Value joins the text of all descendants with no separator.
                            // One child with text X gives X; two children X and Y give XY.
                            dr[nested_node.Name.ToString().ToLower()] = nested_node.Value.ToString();
                        }
                        else
                        {
                            // An unrecognised container element is dropped. Only a marker line and
                            // the current header id are printed.
                            Console.WriteLine("*******************************");
                            Console.WriteLine("Header ID: " + hdr_id);
                        }
                    }
                    else
                    {

                        /* setting header id for the currently parsing node */
                        if (nested_node.Name.ToString().ToLower() == "dataid")
                        {
                            // Int32.Parse throws FormatException on non-numeric text, and nothing
                            // above catches it. From here on, hdr_id carries this entry's id into
                            // the container elements that follow in the same entry.
                            hdr_id = Int32.Parse(nested_node.Value);
                            dr["header_id"] = Int32.Parse(nested_node.Value);
                        }
                        else
                        {

                            // The lookup uses the lowercased element name. A leaf with no matching
                            // column is printed unless it is an empty element, and its value is
                            // not stored.
                            if (dt.Columns.Contains(nested_node.Name.ToString().ToLower()))
                            {
                                dr[nested_node.Name.ToString().ToLower()] = nested_node.Value.ToString();
                            }
                            else
                            {
                                if (!nested_node.IsEmpty)
                                {
                                    Console.WriteLine(nested_node.Name.ToString() + " : " + nested_node.Value.ToString());
                                }
                            }

                        }

                    }
                }
            }
            else
            {

                /* inserting row to the data table */
                if (dt.Columns.Contains(node.Name.ToString().ToLower()))
                {
                    // Reached only from the top-level loop, for an entry element without children.
                    // Its own text goes into the column of its name if one exists, and the row is
                    // still added below.
                    dr[node.Name.ToString().ToLower()] = node.Value.ToString();
                }
                else
                {
                    Console.WriteLine(node.Name.ToString() + " : " + node.Value.ToString());
                }
            }
            // DBNull.Value.ToString() is an empty string, so this fills header_id only when the
            // row has none yet. That gives child rows the id passed down from their entry; with
            // hdr_id 0 the column stays empty.
            if (hdr_id != 0 && dr["header_id"].ToString() == "") { dr["header_id"] = hdr_id; }
            // Added unconditionally, so even an element whose data matched no column yields a row.
            dt.Rows.Add(dr);
        }
        /// <summary>
        /// Replaces the contents of each destination table, except the entity type lookup table
        /// that the parse never fills, with the matching DataTable. The whole
        /// run uses one connection and no transaction. If a table fails, tables already processed
        /// keep their new data, and the failing table may already be emptied.
        /// </summary>
        public static void BulkInsertUNList(DataSet ds)
        {
            /*Get Connection String from the Database*/
            string connectionString = ProjectGlobalValues.GetConnectionString();
            // One connection serves every table. The using disposes it even when a table fails
            // midway.
            using (OracleConnection con = new OracleConnection(connectionString))
            {
                con.Open();

                /*loop all tables in the dataset and save to corresponding temporary tables*/
                foreach (DataTable dt in ds.Tables)
                {
                    if (dt.TableName == "AML_ENTITY_TYPE_T") { continue; }
                    // A new OracleBulkCopy is created for each table, bound to the connection that
                    // is already open.
                    OracleBulkCopy bulkCopy = new OracleBulkCopy(con);
                    bulkCopy.DestinationTableName = dt.TableName;

                    /*Setting column mapping if required.
                 * Truncate destination tables before inserting*/
                    foreach (DataColumn datacolumn in dt.Columns)
                    {
                        // Columns map to destination columns of identical name, so every DataTable
                        // column must exist in the destination table.
                        bulkCopy.ColumnMappings.Add(datacolumn.ColumnName, datacolumn.ColumnName);
                    }
                    // Removes all existing rows before the copy, so each run replaces the table's
                    // contents. An empty DataTable leaves its destination empty. The table name
                    // comes from the fixed names set in ParseUNList.
                    string truncate_query = "DELETE FROM " + dt.TableName;
                    OracleCommand command = new OracleCommand(truncate_query, con);
                    command.ExecuteNonQuery();

                    bulkCopy.WriteToServer(dt);


                }
                con.Close();
            }
        }

        /*Search Service - Start*/
        public DataTable GetUNList(string entityType, string nameSearch)
        {
            // Returns header rows left-joined to their aliases, filtered by entityType (1 or 2 as
            // the parse stores them), by a name fragment, or by both; with both empty there is no
            // WHERE clause and every row returns. ROW_NUMBER numbers the joined rows of each
            // header from 1. A header with three aliases appears three times with rn 1, 2 and 3,
            // and a header with none appears once with rn 1 and a null alias_name.
            string query = @"SELECT eh.header_id,entity_type_id,a.alias_name,first_name,second_name,third_name,fourth_name,un_list_type,reference_number,listed_on,ROW_NUMBER() OVER (PARTITION BY eh.header_id ORDER BY eh.header_id DESC) AS rn FROM AML_ENTITY_HEADER_T eh left outer join AML_ALIAS_T a on a.header_id = eh.header_id ";

            // Case-insensitive substring match on the four name parts and the alias name. The
            // :nameSearch placeholder appears five times; because ExecuteSearch binds by name, the
            // one parameter added below fills all five. The % and _ characters in the search text
            // keep their LIKE meaning.
            string sqlForName = " upper(first_name) like upper('%' || :nameSearch || '%') ";
            sqlForName += "or upper(second_name) like upper('%' || :nameSearch || '%') ";
            sqlForName += "or upper(third_name) like upper('%' || :nameSearch || '%') ";
            sqlForName += "or upper(fourth_name) like upper('%' || :nameSearch || '%') ";
            sqlForName += "or upper(a.alias_name) like upper('%' || :nameSearch || '%') ";

            using (OracleCommand command = new OracleCommand())
            {
                if (!string.IsNullOrEmpty(entityType) && string.IsNullOrEmpty(nameSearch))
                {
                    if (entityType != "")
                    {
                        query += "where eh.entity_type_id = :entityType";
                        // entityType is bound as a string and compared with entity_type_id in the
                        // database.
                        command.Parameters.Add("entityType", OracleDbType.Varchar2).Value = entityType;
                    }
                }
                else if (string.IsNullOrEmpty(entityType) && !string.IsNullOrEmpty(nameSearch))
                {
                    query += "WHERE " + sqlForName;
                    command.Parameters.Add("nameSearch", OracleDbType.Varchar2).Value = nameSearch;

                }
                else if (!string.IsNullOrEmpty(nameSearch) && !string.IsNullOrEmpty(entityType))
                {
                    if (entityType != "")
                    {
                        // Example: entityType "2" with nameSearch "ali" returns only rows of
                        // entities whose name parts or alias contain ali in any case. The
                        // parentheses keep the type condition applying to all five name
                        // alternatives.
                        query += "WHERE eh.entity_type_id = :entityType ";
                        query += "AND (" + sqlForName + ")";
                        command.Parameters.Add("entityType", OracleDbType.Varchar2).Value = entityType;
                        command.Parameters.Add("nameSearch", OracleDbType.Varchar2).Value = nameSearch;
                    }
                    else
                    {
                        query += "WHERE " + sqlForName;
                        command.Parameters.Add("nameSearch", OracleDbType.Varchar2).Value = nameSearch;
                    }


                }

                command.CommandText = query;
                DataTable dt = ExecuteSearch(command);
                return dt;
            }


        }

        /// <summary>
        /// Runs command on a new connection. Fill opens the closed connection and closes it again,
        /// and the using then disposes it; the command itself stays owned and disposed by the
        /// caller.
        /// </summary>
        private static DataTable ExecuteSearch(OracleCommand command)
        {
            using (OracleConnection con = new OracleConnection(ProjectGlobalValues.GetConnectionString()))
            {
                command.Connection = con;
                // Needed because the name filter repeats its placeholder. Binding by name lets a
                // single parameter serve every occurrence, whereas positional binding would expect
                // one parameter per placeholder.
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
