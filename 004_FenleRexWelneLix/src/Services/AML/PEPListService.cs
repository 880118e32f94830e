/*
 * Downloads a PEP list as CSV and stores it in five tables: one header row per record, plus one
 * row per alias, email, country code and phone. It can also search the headers by name or alias.
 * ParsePEPList reads each record by position, and AddEach spreads the ';'-separated list fields
 * into child tables keyed by the record's first field. The remaining fields form the header row.
 * BulkInsert then clears and refills every table, in DataSet order, within one transaction.
 * GetPEPList queries the header table and joins aliases only when a search term is given.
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
    public class PEPListService
    {

        /// <summary>
        /// With no search term, every header is returned. With one, headers are outer-joined to
        /// their aliases, so a header can come back once for each alias row that survives the
        /// filter. The LIKE has no upper(), so matching follows the stored case.
        /// </summary>
        public DataTable GetPEPList(string nameSearch)
        {
            string query = "SELECT EH.HEADER_ID, SCHEMA, EH.NAME, BIRTH_DATE, ADDRESSES, IDENTIFIERS, SANCTIONS, DATASET, FIRST_SEEN, LAST_SEEN FROM AML_PEP_ENTITY_HEADER_T EH ";

           

            if (!string.IsNullOrEmpty(nameSearch))
            {
                nameSearch = nameSearch.Replace("'", "''");
                query += "LEFT OUTER JOIN AML_PEP_ALIASES_T a on a.header_id = eh.header_id where a.alias like '%" + nameSearch + "%' or eh.name like '%" + nameSearch + "%'";
            }
            return DB.ExecuteQuery(query);


        }
        public bool ParsePEPList()
        {

            DataSet dataSet = new DataSet();
            dataSet.DataSetName = "PEP List";

            DataTable dt = new DataTable();
            dt.TableName = "AML_PEP_ALIASES_T";
            dt.Columns.Add(new DataColumn("header_id", typeof(System.String)));
            dt.Columns.Add(new DataColumn("alias", typeof(System.String)));

            DataTable dt2 = new DataTable();
            dt2.TableName = "AML_PEP_EMAILS_T";
            dt2.Columns.Add(new DataColumn("header_id", typeof(System.String)));
            dt2.Columns.Add(new DataColumn("email", typeof(System.String)));

            DataTable dt3 = new DataTable();
            dt3.TableName = "AML_PEP_COUNTRIES_T";
            dt3.Columns.Add(new DataColumn("header_id", typeof(System.String)));
            dt3.Columns.Add(new DataColumn("countrycode", typeof(System.String)));

            DataTable dt4 = new DataTable();
            dt4.TableName = "AML_PEP_PHONES_T";
            dt4.Columns.Add(new DataColumn("header_id", typeof(System.String)));
            dt4.Columns.Add(new DataColumn("phone", typeof(System.String)));

            DataTable pep = new DataTable("PEP");
            pep.TableName = "AML_PEP_ENTITY_HEADER_T";
            pep.Columns.Add(new DataColumn("header_id", typeof(System.String)));
            pep.Columns.Add(new DataColumn("schema", typeof(System.String)));
            pep.Columns.Add(new DataColumn("name", typeof(System.String)));
            pep.Columns.Add(new DataColumn("birth_date", typeof(System.String)));
            pep.Columns.Add(new DataColumn("addresses", typeof(System.String)));
            pep.Columns.Add(new DataColumn("identifiers", typeof(System.String)));
            pep.Columns.Add(new DataColumn("sanctions", typeof(System.String)));
            pep.Columns.Add(new DataColumn("dataset", typeof(System.String)));
            pep.Columns.Add(new DataColumn("first_seen", typeof(System.String)));
            pep.Columns.Add(new DataColumn("last_seen", typeof(System.String)));


            // The header table is added first, so BulkInsert deletes and fills it before the child
            // tables.
            dataSet.Tables.Add(pep);
            dataSet.Tables.Add(dt);
            dataSet.Tables.Add(dt2);
            dataSet.Tables.Add(dt3);
            dataSet.Tables.Add(dt4);
       
            // The source URL comes from the aml_pep_list_url app setting and falls back to the
            // built-in address when that setting is missing.
            using (WebClient webClient = new WebClient())
            using (Stream stream = webClient.OpenRead(System.Configuration.ConfigurationManager.AppSettings["aml_pep_list_url"] ?? "https://data.opensanctions.org/datasets/latest/peps/targets.simple.csv"))
            using (StreamReader streamReader = new StreamReader(stream))
            using (var csv = new CsvReader(streamReader, CultureInfo.InvariantCulture))
            {
                // CsvHelper takes field names from the first line. Each dynamic record exposes its
                // values in column order, which the index-based code below depends on.
                var result = csv.GetRecords<dynamic>().ToList();
                foreach (var r in result)
                {
                    IDictionary<string, object> dictObj = (IDictionary<string, object>)r;
                    // Empty fields become null so AddEach skips them and the header gets DBNull.
                    // Position 0 is used as the header id for every child row.
                    var propertyValues = dictObj.Values.Select(a => string.IsNullOrEmpty(a.ToString()) ? null : a).ToList();
                    AddEach(dt, "alias", propertyValues[3], propertyValues[0]);
                    AddEach(dt2, "email", propertyValues[10], propertyValues[0]);
                    AddEach(dt4, "phone", propertyValues[9], propertyValues[0]);
                    AddEach(dt3, "countrycode", propertyValues[5], propertyValues[0]);

                    // Each removal shifts later indexes down. Removing 3, then 9, 4 and 7 takes
                    // out original fields 3, 10, 5 and 9, which are exactly the four list fields
                    // copied above. The remaining order is 0,1,2,4,6,7,8,11,…
                    propertyValues.RemoveAt(3);
                    propertyValues.RemoveAt(9);
                    propertyValues.RemoveAt(4);
                    propertyValues.RemoveAt(7);

                    // The remaining values fill the pep columns by position, from header_id to
                    // last_seen, so their order and count must line up with those ten columns.
                    pep.Rows.Add(propertyValues.ToArray());
                }

            }
     
            
            try
            {
                BulkInsert(dataSet);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                return false;
            }
          
        }

        // one row of the table for each ';'-separated value of the list, under the entity's header
        static void AddEach(DataTable table, string column, object list, object headerId)
        {
            // A null list adds no rows, so records without that field have no children in the
            // table.
            if (list == null) return;
            // The split has no trimming and keeps empty pieces, so "a; b" stores "a" and " b", and
            // "a;;b" also stores an empty value.
            foreach (var value in list.ToString().Split(';'))
            {
                var row = table.NewRow();
                row[column] = value;
                row["header_id"] = headerId;
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Same delete-then-insert routine as in the NACTA service. Each table in the DataSet is
        /// emptied and refilled, in the order it was added, inside one ExecuteTransaction call.
        /// </summary>
        public static void BulkInsert(DataSet ds)
        {

            var handler = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                foreach (DataTable dt in ds.Tables)
                {
                    string sql = "delete from " + dt.TableName;
                    DB.ExecuteDML(sql, command);
                    foreach (DataRow row in dt.Rows)
                    {
                        Dictionary<string, string> insertCols = new Dictionary<string, string>();
                        foreach (DataColumn col in dt.Columns)
                        {
                            // Every value goes into the SQL as text. DBNull values from skipped
                            // fields turn into empty strings.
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
                            // Quotes are doubled inside each literal, so an alias such as O'Brien
                            // is inserted as 'O''Brien'.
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
                            // Rethrowing ends the body at the first failed insert. ParsePEPList
                            // then logs the error again and returns false.
                            throw;
                        }
                    }
                }
            });
            handler.ExecuteTransaction(body);
        }

    }
}
