/*
 * Loads a NACTA list from an XML file, turns each person element into one row of
 * AML_NACTA_HEADER_T, and replaces the database table's contents with those rows. It can also
 * search that table by name. ParseNACTAList builds the in-memory DataSet. ParseXML fills one row
 * per person from the child elements whose names match a column. BulkInsert then deletes the table
 * and inserts every row as literal SQL inside one TransactionHandler call. GetList reads the
 * stored rows back, optionally filtered by name.
 */
using CsvHelper;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.AML
{
    public class NACTAListService
    {
        /// <summary>
        /// Returns false only when the database step fails. Errors while loading or parsing the XML
        /// are not caught here and reach the caller.
        /// </summary>
        public bool ParseNACTAList()
        {
            
            // The path comes from the aml_nacta_list_path app setting. The hard-coded path is used
            // only when that setting is absent.
            XDocument XDoc = XDocument.Load(System.Configuration.ConfigurationManager.AppSettings["aml_nacta_list_path"] ?? @"C:\Users\AmlUser\AmlData\NACTA.xml");

            
            DataSet dataSet = new DataSet();
            dataSet.DataSetName = "NACTA List";

            // BulkInsert uses the table name and column names directly as SQL identifiers, so they
            // must match the real table and its columns.
            DataTable dt = new DataTable();
            dt.TableName = "AML_NACTA_HEADER_T";
            dt.Columns.Add(new DataColumn("cnic", typeof(System.String)));
            dt.Columns.Add(new DataColumn("district", typeof(System.String)));
            dt.Columns.Add(new DataColumn("fathername", typeof(System.String)));
            dt.Columns.Add(new DataColumn("name", typeof(System.String)));
            dt.Columns.Add(new DataColumn("province", typeof(System.String)));
            dataSet.Tables.Add(dt);

            // Each direct child of the root is treated as one person and yields exactly one row.
            var people = XDoc?.Root?.Elements().ToList();

            
            foreach (var item in people)
            {
                ParseXML(item, dataSet.Tables["AML_NACTA_HEADER_T"]);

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


        /// <summary>
        /// Adds one row to dt for a person element. Each child whose lower-cased local name is a
        /// column of dt sets that column; other children are skipped.
        /// </summary>
        private static void ParseXML(XElement node, DataTable dt)
        {
            var newrow = dt.NewRow();
            var xElements = node.Elements().ToList();

           

            foreach (var element in xElements)
            {   
                // Matching ignores case by lower-casing the tag, so <CNIC> and <cnic> both fill
                // the cnic column.
                if (dt.Columns.Contains(element.Name.LocalName.ToString().ToLower()))
                {
                    
                  
                    newrow[element.Name.LocalName.ToString().ToLower()] = element.Value.ToString();
                }
                else
                {
                    // Unknown fields that have content are written to the console so they are
                    // visible. Empty ones are dropped silently.
                    if (!element.IsEmpty)
                    {
                        Console.WriteLine(element.Name.ToString()+ " : "+ element.Value.ToString());

                    }
                   
                }
            }
            // The row is added even if no child matched, which leaves every column DBNull.
            dt.Rows.Add(newrow);
        }


        /// <summary>
        /// A null or empty nameSearch returns the whole table. Otherwise it returns the rows whose
        /// name contains the text, matched case-insensitively through upper() on both sides.
        /// </summary>
        public DataTable GetList( string nameSearch)
        {
            string query = "SELECT * FROM AML_NACTA_HEADER_T ";

           

            if (!string.IsNullOrEmpty(nameSearch))
            {
                // Doubling quotes keeps the term inside the SQL literal: O'Neil becomes
                // '%O''Neil%'.
                nameSearch = nameSearch.Replace("'", "''");
                query += "WHERE upper(name) like upper('%" + nameSearch + "%') ";
            }
            return DB.ExecuteQuery(query);

        }

        /// <summary>
        /// For each table in the DataSet, removes all existing rows and then inserts every DataRow.
        /// Everything runs through the single OracleCommand that ExecuteTransaction passes to the
        /// body.
        /// </summary>
        public static void BulkInsert(DataSet ds)
        {

            var handler = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                foreach (DataTable dt in ds.Tables)
                {
                    // The delete runs before the inserts, so after a successful call the table
                    // holds exactly the rows of this DataSet.
                    string sql = "delete from " + dt.TableName;
                    DB.ExecuteDML(sql, command);
                    foreach (DataRow row in dt.Rows)
                    {
                        Dictionary<string, string> insertCols = new Dictionary<string, string>();
                        foreach (DataColumn col in dt.Columns)
                        {
                            // Every value is sent as text. A DBNull becomes an empty string, which
                            // Oracle stores as NULL.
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
                            // Each value is quoted with its quotes doubled: cnic 123 and name
                            // D'Souza give ('123','D''Souza').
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
                            // The error is logged and then rethrown, which stops the remaining
                            // inserts and makes the exception leave the transaction body.
                            throw;
                        }
                    }
                }
            });
            handler.ExecuteTransaction(body);
        }

    }
}
