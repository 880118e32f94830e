/*
 * Inserts one rate row into TK_B_CLASS_PROD_RATE_T, made of six fixed model columns followed by
 * any extra name/value fields. The one-argument Save opens its own transaction, while the
 * two-argument Save runs on a command the caller supplies.
 */
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;

namespace FenleRex.WelneLix.Services.CyveNo
{
    public class TakafulRateService
    {
        public void Save(TakafulRateDataModel model)
        {
            TransactionHandler txHandler = new TransactionHandler();
            TransactionHandler.TransactionBody txBody = command => Save(model, command);
            txHandler.ExecuteTransaction(txBody);
        }

        public void Save(TakafulRateDataModel model, OracleCommand command)
        {
            SaveDataModel record = new SaveDataModel();
            // SortedList keeps the extra fields ordered by name, and a duplicate FIELD_NAME makes
            // Add throw.
            SortedList<string, string> fields = new SortedList<string, string>();
            foreach (var field in model.Fields)
            {
                fields.Add(field.FIELD_NAME, field.FIELD_VALUE);
            }
            // initialcount is both the number of fixed columns and the next write index for the
            // extra fields.
            int initialcount = 6;
            record.Columns = new string[fields.Count + initialcount];
            record.Values = new string[record.Columns.Length];
            //Default
            record.Columns[0] = "SERIAL_NO";
            record.Columns[1] = "COMPANY_CODE";
            record.Columns[2] = "PRODUCT_CODE";
            record.Columns[3] = "B_CLASS_CODE";
            record.Columns[4] = "RATE_ACTUAL";
            record.Columns[5] = "RATE_DISCOUNTED";

            record.Values[0] = model.SERIAL_NO.ToString();
            record.Values[1] = model.COMPANY_CODE.ToString();
            record.Values[2] = model.PRODUCT_CODE.ToString();
            record.Values[3] = model.B_CLASS_CODE.ToString();
            record.Values[4] = model.RATE_ACTUAL.ToString();
            record.Values[5] = model.RATE_DISCOUNTED.ToString();

            // Extra fields follow in key order; for example, fields Z=1 and A=2 become columns 6
            // and 7 as A and Z.
            foreach (string key in fields.Keys)
            {
                record.Columns[initialcount] = key;
                record.Values[initialcount] = fields[key];
                initialcount++;
            }

            record.TableName = "TK_B_CLASS_PROD_RATE_T";
            record.snofield = "SERIAL_NO";
            // MaxValue is read on the same command before the insert is prepared, together with
            // snofield naming SERIAL_NO.
            record.MaxValue = new DBService().GetMaxValue(record, command);

            string query = new DBService().PrepareInsertQuery(record);
            DB.ExecuteDML(query, command);
        }
    }
}
