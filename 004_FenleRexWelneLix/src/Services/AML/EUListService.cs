/*
 * Downloads the EU sanctions XML, flattens it into nine in-memory tables that mirror the AML_EU_*
 * database tables, and replaces the stored list with them; it also runs filtered searches over the
 * stored list. ParseEUList builds the empty DataSet, passes each top-level element to the
 * recursive ParseXML, then hands the filled DataSet to BulkInsert. ParseXML carries an entity's
 * logicalId down the element tree as header_id, so every child row links back to its header row,
 * and it routes each element to a table by its local name. GetEUList reads from the same tables
 * that BulkInsert fills, so table and column names must stay in step across all of these methods.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FenleRex.DordaTia.Utils;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.AML
{
    /// <summary>
    /// Has no fields; every method works only on its arguments, the app settings and the database,
    /// so separate calls share nothing in memory.
    /// </summary>
    public class EUListService
    {
        /// <summary>
        /// Runs the full refresh: load, parse, store. Returns true when the database load succeeds
        /// and false when it throws, after logging the exception. Errors while downloading or
        /// parsing the XML are not caught here and reach the caller; in that case the database is
        /// left as it was, because BulkInsert has not started.
        /// </summary>
        public bool ParseEUList()
        {
            // Uses a fixed address when the aml_eu_list_url app setting is missing. XDocument.Load
            // fetches and parses the whole document into memory before any table is touched.
            var linkURL = System.Configuration.ConfigurationManager.AppSettings["aml_eu_list_url"] ?? "https://webgate.ec.europa.eu/fsd/fsf/public/files/xmlFullSanctionsList_1_1/content?token=dG9rZW4tMjAxNw";
            XDocument myXML = XDocument.Load(linkURL);

            DataSet ds = new DataSet();
            ds.DataSetName = "EU List";

            // Each table name must equal the destination database table, and each column name the
            // destination column, because BulkInsert maps columns by identical name and ParseXML
            // finds tables by these names. header_id is the link column shared by every table.
            DataTable dt_header = new DataTable();
            dt_header.TableName = "AML_EU_ENTITY_HEADER_T";
            dt_header.Columns.Add(new DataColumn("header_id", typeof(int)));
            dt_header.Columns.Add(new DataColumn("designationDate", typeof(string)));
            dt_header.Columns.Add(new DataColumn("designationDetails", typeof(string)));
            dt_header.Columns.Add(new DataColumn("unitedNationId", typeof(string)));
            dt_header.Columns.Add(new DataColumn("euReferenceNumber", typeof(string)));
            dt_header.Columns.Add(new DataColumn("remarks", typeof(string)));

            DataTable dt_Regulation = new DataTable();
            dt_Regulation.TableName = "AML_EU_REGULATION_T";
            dt_Regulation.Columns.Add(new DataColumn("regulationId", typeof(int)));
            dt_Regulation.Columns.Add(new DataColumn("header_id", typeof(int)));
            dt_Regulation.Columns.Add(new DataColumn("regulationType", typeof(string)));
            dt_Regulation.Columns.Add(new DataColumn("organisationType", typeof(string)));
            dt_Regulation.Columns.Add(new DataColumn("publicationDate", typeof(string)));
            dt_Regulation.Columns.Add(new DataColumn("entryIntoForceDate", typeof(string)));
            dt_Regulation.Columns.Add(new DataColumn("numberTitle", typeof(string)));
            dt_Regulation.Columns.Add(new DataColumn("programme", typeof(string)));
            dt_Regulation.Columns.Add(new DataColumn("publicationUrl", typeof(string)));

            DataTable dt_SubjectType = new DataTable();
            dt_SubjectType.TableName = "AML_EU_SUBJECT_TYPE_T";
            dt_SubjectType.Columns.Add(new DataColumn("header_id", typeof(int)));
            dt_SubjectType.Columns.Add(new DataColumn("code", typeof(string)));
            dt_SubjectType.Columns.Add(new DataColumn("classificationCode", typeof(string)));

            DataTable dt_NameAlias = new DataTable();
            dt_NameAlias.TableName = "AML_EU_ALIAS_T";
            dt_NameAlias.Columns.Add(new DataColumn("aliasId", typeof(int)));
            dt_NameAlias.Columns.Add(new DataColumn("header_id", typeof(int)));
            dt_NameAlias.Columns.Add(new DataColumn("firstName", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("middleName", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("lastName", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("wholeName", typeof(string)));
            // ParseXML writes the attributes function, strong and number into the prefixed columns
            // a_function, a_strong and i_number. Every other attribute goes to the column of its
            // own name, so a new attribute in the feed needs a matching column here.
            dt_NameAlias.Columns.Add(new DataColumn("a_function", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("gender", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("title", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("nameLanguage", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("a_strong", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("regulationLanguage", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("regulationType", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("publicationDate", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("numberTitle", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("publicationUrl", typeof(string)));
            dt_NameAlias.Columns.Add(new DataColumn("remarks", typeof(string)));

            DataTable dt_DateOfBirth = new DataTable();
            dt_DateOfBirth.TableName = "AML_EU_DATE_OF_BIRTH_T";
            dt_DateOfBirth.Columns.Add(new DataColumn("dateOfBirthId", typeof(int)));
            dt_DateOfBirth.Columns.Add(new DataColumn("header_id", typeof(int)));
            dt_DateOfBirth.Columns.Add(new DataColumn("circa", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("calendarType", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("city", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("zipCode", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("yearRangeFrom", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("yearRangeTo", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("birthdate", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("dayOfMonth", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("monthOfYear", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("year", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("region", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("place", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("countryIso2Code", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("countryDescription", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("regulationLanguage", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("regulationType", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("publicationDate", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("numberTitle", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("publicationUrl", typeof(string)));
            dt_DateOfBirth.Columns.Add(new DataColumn("remarks", typeof(string)));

            DataTable dt_Citizenship = new DataTable();
            dt_Citizenship.TableName = "AML_EU_CITIZENSHIP_T";
            dt_Citizenship.Columns.Add(new DataColumn("citizenshipId", typeof(int)));
            dt_Citizenship.Columns.Add(new DataColumn("header_id", typeof(int)));
            dt_Citizenship.Columns.Add(new DataColumn("region", typeof(string)));
            dt_Citizenship.Columns.Add(new DataColumn("countryIso2Code", typeof(string)));
            dt_Citizenship.Columns.Add(new DataColumn("countryDescription", typeof(string)));
            dt_Citizenship.Columns.Add(new DataColumn("regulationLanguage", typeof(string)));
            dt_Citizenship.Columns.Add(new DataColumn("regulationType", typeof(string)));
            dt_Citizenship.Columns.Add(new DataColumn("publicationDate", typeof(string)));
            dt_Citizenship.Columns.Add(new DataColumn("numberTitle", typeof(string)));
            dt_Citizenship.Columns.Add(new DataColumn("publicationUrl", typeof(string)));
            dt_Citizenship.Columns.Add(new DataColumn("remarks", typeof(string)));

            DataTable dt_Identification = new DataTable();
            dt_Identification.TableName = "AML_EU_IDENTIFICATION_T";
            dt_Identification.Columns.Add(new DataColumn("identificationId", typeof(int)));
            dt_Identification.Columns.Add(new DataColumn("header_id", typeof(int)));
            dt_Identification.Columns.Add(new DataColumn("diplomatic", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("knownExpired", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("knownFalse", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("reportedLost", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("revokedByIssuer", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("issueDate", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("issuedBy", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("latinNumber", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("nameOnDocument", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("i_number", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("validFrom", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("validTo", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("region", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("identificationTypeCode", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("identificationTypeDescription", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("countryIso2Code", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("countryDescription", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("regulationLanguage", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("regulationType", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("publicationDate", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("numberTitle", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("publicationUrl", typeof(string)));
            dt_Identification.Columns.Add(new DataColumn("remarks", typeof(string)));

            DataTable dt_Address = new DataTable();
            dt_Address.TableName = "AML_EU_ADDRESS_T";
            dt_Address.Columns.Add(new DataColumn("addressId", typeof(int)));
            dt_Address.Columns.Add(new DataColumn("header_id", typeof(int)));
            dt_Address.Columns.Add(new DataColumn("city", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("street", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("poBox", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("zipCode", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("region", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("place", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("asAtListingTime", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("countryIso2Code", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("countryDescription", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("regulationLanguage", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("regulationType", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("publicationDate", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("numberTitle", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("publicationUrl", typeof(string)));
            dt_Address.Columns.Add(new DataColumn("remarks", typeof(string)));

            DataTable dt_ContactInfo = new DataTable();
            dt_ContactInfo.TableName = "AML_EU_CONTACT_INFO_T";
            // The first column is filled from the logicalId of the enclosing element, not from the
            // contact entry itself, which ties each contact entry to its address row.
            dt_ContactInfo.Columns.Add(new DataColumn("addressId", typeof(int)));
            dt_ContactInfo.Columns.Add(new DataColumn("header_id", typeof(int)));
            dt_ContactInfo.Columns.Add(new DataColumn("key", typeof(string)));
            dt_ContactInfo.Columns.Add(new DataColumn("value", typeof(string)));

            // BulkInsert reloads the tables in the order they are added here, so the header table
            // is always written first.
            ds.Tables.Add(dt_header);
            ds.Tables.Add(dt_Regulation);
            ds.Tables.Add(dt_SubjectType);
            ds.Tables.Add(dt_NameAlias);
            ds.Tables.Add(dt_DateOfBirth);
            ds.Tables.Add(dt_Citizenship);
            ds.Tables.Add(dt_Identification);
            ds.Tables.Add(dt_Address);
            ds.Tables.Add(dt_ContactInfo);

            // Every direct child of the root is parsed with headerID 0. This lets each
            // sanctionEntity take its own logicalId as the header id instead of inheriting one
            // from an earlier entity.
            var x = myXML.Root?.Elements().ToList();
            foreach (var element in x)
            {
                ParseXML(element, ds, 0);
            }

            try
            {
                // Only the database step is inside the try. A false result therefore always means
                // the delete-and-reload failed, and LogHelper has written the exception.
                BulkInsert(ds);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                return false;
            }

        }

        /// <summary>
        /// Searches the stored list by subject classification and by alias name. It returns header
        /// and subject-type columns, plus alias columns when a name is given. An entityType of "A"
        /// means no classification filter, and an empty entityType behaves the same. Because the
        /// joins are inner, an entity appears once for each combination of subject-type row and
        /// matching alias row, and it is absent if it has no subject-type row.
        /// </summary>
        public DataTable GetEUList(string entityType, string nameSearch)
        {
            // Single quotes are doubled because both values are placed inside quoted SQL literals
            // below. For example, nameSearch "d'or" becomes d''or and the filter reads
            // upper('%d''or%'). Null values stay null and count as empty in the checks that
            // follow.
            entityType = entityType?.Replace("'", "''");
            nameSearch = nameSearch?.Replace("'", "''");
            string query = "SELECT * FROM AML_EU_ENTITY_HEADER_T eh ";
            query += "INNER JOIN AML_EU_SUBJECT_TYPE_T st ON eh.header_id = st.header_id ";
            // The alias join is added only for a name search, because wholeName is in the alias
            // table; without a name the result carries no alias columns.
            if (!string.IsNullOrEmpty(nameSearch)) query += "INNER JOIN AML_EU_ALIAS_T a ON eh.header_id = a.header_id ";
            // Four cases are possible: type only, name only, both, or neither. With neither, or
            // with type "A" and no name, no WHERE clause is added and every joined header and
            // subject-type row is returned.
            if (!string.IsNullOrEmpty(entityType) && string.IsNullOrEmpty(nameSearch))
            {
                if (entityType != "A")
                {
                    query += "WHERE st.classificationCode = '" + entityType + "' ";
                }
            }
            else if (string.IsNullOrEmpty(entityType) && !string.IsNullOrEmpty(nameSearch))
            {
                // The match is a case-insensitive substring test on wholeName; a name of "ali"
                // matches any alias that contains ALI in any case.
                query += "WHERE upper(wholeName) like upper('%" + nameSearch + "%')";
            }
            else if (!string.IsNullOrEmpty(nameSearch) && !string.IsNullOrEmpty(entityType))
            {
                // When a name is given, type "A" drops the classification condition and keeps only
                // the name filter, which gives the same query as a name-only search.
                if (entityType != "A")
                {
                    query += "WHERE upper(wholeName) like upper('%" + nameSearch + "%') AND st.classificationCode = '" + entityType + "' ";
                }
                else
                {
                    query += "WHERE upper(wholeName) like upper('%" + nameSearch + "%')";
                }
            }

            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }


        /// <summary>
        /// Recursively turns one XML element into one DataRow, and turns its child elements into
        /// rows of their own tables. headerID is 0 only on a top-level call: the sanctionEntity
        /// fixes it from logicalId, and every recursive call passes it down unchanged, so all
        /// descendant rows share the entity's header_id. The element's own row is added only after
        /// all its children have been processed.
        /// </summary>
        private static void ParseXML(XElement entity, DataSet ds, int headerID)
        {
            if ((entity.Name.LocalName.ToString().Equals("sanctionEntity")) && headerID == 0)
            {
                // int.Parse throws on a missing or non-numeric logicalId, and that exception ends
                // the whole parse, because ParseEUList does not catch errors thrown while parsing.
                headerID = int.Parse(entity.Attribute("logicalId").Value);
            }

            // Maps the element's local name to its DataTable. A publicationUrl element gets a
            // table only when its parent is a regulation. Any name not listed is used as the table
            // name directly, so every element that reaches this method must name one of the tables
            // built in ParseEUList.
            string tableName = "";
            if (entity.Name.LocalName.ToString().Equals("sanctionEntity"))
            {
                tableName = "AML_EU_ENTITY_HEADER_T";
            }
            else if (entity.Name.LocalName.ToString().Equals("nameAlias"))
            {
                tableName = "AML_EU_ALIAS_T";
            }
            else if (entity.Name.LocalName.ToString().Equals("birthdate"))
            {
                tableName = "AML_EU_DATE_OF_BIRTH_T";
            }
            else if (entity.Name.LocalName.ToString().Equals("publicationUrl"))
            {
                if (entity.Parent.Name.LocalName.ToString().Equals("regulation"))
                {
                    tableName = "AML_EU_REGULATION_T";
                }
            }
            else if (entity.Name.LocalName.ToString().Equals("regulation"))
            {
                tableName = "AML_EU_REGULATION_T";
            }
            else if (entity.Name.LocalName.ToString().Equals("subjectType"))
            {
                tableName = "AML_EU_SUBJECT_TYPE_T";
            }
            else if (entity.Name.LocalName.ToString().Equals("citizenship"))
            {
                tableName = "AML_EU_CITIZENSHIP_T";
            }
            else if (entity.Name.LocalName.ToString().Equals("address"))
            {
                tableName = "AML_EU_ADDRESS_T";
            }
            else if (entity.Name.LocalName.ToString().Equals("identification"))
            {
                tableName = "AML_EU_IDENTIFICATION_T";
            }
            else if (entity.Name.LocalName.ToString().Equals("contactInfo"))
            {
                tableName = "AML_EU_CONTACT_INFO_T";
            }
            else
            {
                tableName = entity.Name.LocalName.ToString();
            }

            DataTable dt = ds.Tables[tableName];
            DataRow dr = dt.NewRow();

            // Everything in this block, including setting header_id, runs only for elements that
            // carry attributes; an element without attributes gets a row with no header_id.
            if (entity.HasAttributes)
            {
                var attr = entity.Attributes().ToList();
                var zz = entity.Elements().ToList();

                var xmlAttributes = entity.Attributes().ToList();

                foreach (var newAttribute in xmlAttributes)
                {
                    // logicalId becomes the row's key column. For sanctionEntity it fills
                    // header_id, and birthdate uses dateOfBirthId. Otherwise the column name is
                    // the element name with "name" removed, lowercased, plus "Id": nameAlias gives
                    // alias, then aliasId, and regulation gives regulationId.
                    if (newAttribute.Name.LocalName.Equals("logicalId"))
                    {
                        if (entity.Name.LocalName.ToString().Equals("sanctionEntity"))
                        {
                            dr["header_id"] = headerID;
                        }
                        else if (entity.Name.LocalName.ToString().Equals("birthdate"))
                        {
                            dr["dateOfBirthId"] = newAttribute.Value;
                        }
                        else
                        {
                            dr[entity.Name.LocalName.ToString().Replace("name", "").ToLower() + "Id"] = newAttribute.Value;

                        }
                    }
                    else if (newAttribute.Name.LocalName.Equals("function"))
                    {
                        // Attributes with empty values are skipped in every branch, which leaves
                        // the column as DBNull rather than an empty string.
                        if (newAttribute.Value != "" && newAttribute.Value != null)
                        {
                            dr["a_function"] = newAttribute.Value;
                        }
                    }
                    else if (newAttribute.Name.LocalName.Equals("strong"))
                    {
                        if (newAttribute.Value != "" && newAttribute.Value != null)
                        {
                            dr["a_strong"] = newAttribute.Value;
                        }
                    }
                    else if (newAttribute.Name.LocalName.Equals("number"))
                    {
                        if (newAttribute.Value != "" && newAttribute.Value != null)
                        {
                            dr["i_number"] = newAttribute.Value;
                        }
                    }
                    else
                    {
                        if (newAttribute.Value != "" && newAttribute.Value != null)
                        {
                            // Any other attribute is written to the column of the same name.
                            // DataRow's string indexer throws when no such column exists, so an
                            // attribute missing from the table schema stops the parse.
                            dr[newAttribute.Name.ToString()] = newAttribute.Value;
                        }
                    }
                }

                // A sanctionEntity row already got header_id from its logicalId above; every other
                // element takes the inherited header id here.
                if (!entity.Name.LocalName.ToString().Equals("sanctionEntity"))
                {
                    dr["header_id"] = headerID;
                }

                if (entity.Name.LocalName.ToString() == "contactInfo")
                {
                    var parent = entity.Parent;
                    dr["addressId"] = parent.Attribute("logicalId").Value;
                }
            }
            // Child elements are handled in one of four ways. publicationUrl fills a column of
            // this row. remark texts are joined into this row's remarks. regulationSummary
            // attributes are copied onto this row. Anything else becomes a row of its own through
            // recursion with the same headerID.
            if (entity.HasElements)
            {
                var childNodes = entity.Elements().ToList();
                string remarks = "";
                foreach (var ele in childNodes)
                {
                    if (ele.Name.LocalName.ToString() == "publicationUrl")
                    {
                        dr[ele.Name.LocalName.ToString()] = entity.Value;
                    }
                    else if (ele.Name.LocalName.ToString() == "remark")
                    {
                        // Each remark is appended with a "; " separator, so two remarks "a" and
                        // "b" build "a; b; ".
                        remarks += ele.Value + "; ";
                    }
                    else if (ele.Name.LocalName.ToString() == "regulationSummary")
                    {
                        var des = ele.DescendantNodes().ToList();
                        var newAttributes = ele.Attributes().ToList();
                        foreach (var newAttribute in newAttributes)
                        {
                            // Each regulationSummary attribute is written to the column of the
                            // same name on the current row, so every table that receives these
                            // rows needs a column for each attribute name.
                            dr[newAttribute.Name.LocalName.ToString()] = newAttribute.Value;
                        }
                    }
                    else
                    {
                        ParseXML(ele, ds, headerID);
                    }


                }
                // The trailing separator is cut off only when at least one remark was seen, so "a;
                // b; " is stored as "a; b". Rows without remarks keep DBNull.
                if (childNodes.Exists(x => x.Name.LocalName.ToString() == "remark"))
                {
                    remarks = remarks.Substring(0, remarks.Length - 2);
                    dr["remarks"] = remarks;
                }
            }

            // Because the row is added after the recursion, an entity's child rows are already in
            // their tables before the entity's own row is added.
            dt.Rows.Add(dr);

            return;
        }

        /// <summary>
        /// Replaces the contents of each database table with the matching DataTable, one table at a
        /// time over a single connection. Columns are mapped by identical name, so every DataTable
        /// column must exist in the destination table. The connection string comes from
        /// ProjectGlobalValues, and the using block disposes the connection even when a step
        /// throws.
        /// </summary>
        public static void BulkInsert(DataSet ds)
        {
            var connString = ProjectGlobalValues.GetConnectionString();
            using (var conn = new OracleConnection(connString))
            {
                conn.Open();
                foreach (DataTable table in ds.Tables)
                {
                    var bulkCopy = new OracleBulkCopy(conn);
                    bulkCopy.DestinationTableName = table.TableName;
                    foreach (DataColumn column in table.Columns)
                    {
                        bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                    }

                    // Each table is emptied before its rows are copied in, so a run replaces the
                    // stored list rather than adding to it. No transaction is opened here, so
                    // tables already processed are not restored if a later table fails.
                    var sql = "DELETE FROM " + table.TableName;
                    var comm = new OracleCommand(sql, conn);
                    comm.ExecuteNonQuery();

                    bulkCopy.WriteToServer(table);
                }
                conn.Close();
            }
        }
    }
}
