/*
 * Keeps ElementSetDetail in step with the element ids chosen for an element set. The ids arrive as
 * a comma-separated list in custom_field1. InsertDetail refuses an empty list, deletes every
 * existing detail row for the set and org, and then inserts one row per id. It runs after save and
 * before update, on the caller's command.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Data;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildElementSetSetup : DBService
    {
        public void InsertDetail(SaveDataModel model, OracleCommand command)
        {
            String ElementSetID, ORG_ID, ElementIDs;
            ElementSetID = GetColumnValue(model, "ElementSetID");
            ORG_ID = GetColumnValue(model, "ORG_ID");
            ElementIDs = model.custom_field1;
            // This check comes before the delete, so an empty selection never wipes the existing
            // rows.
            if (string.IsNullOrEmpty(ElementIDs))
            {
                throw new CustomException("Please Select at least 1 Element");
            }
            String q = "delete from ElementSetDetail where ElementSetID=:ELEMENT_SET_ID and ORG_ID= :ORG_ID";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("ELEMENT_SET_ID", ElementSetID),
                                                        new OracleParameter("ORG_ID", ORG_ID)
                                                        };
            ExecuteBoundDML(q, p, command);

            DBService s = new DBService();
            // For example, "4,7,9" yields three rows with ElementID 4, 7 and 9, each sharing the
            // same ElementSetID and ORG_ID.
            String[] s2 = ElementIDs.Split(',');
            foreach (String elementId in s2)
            {
                SaveDataModel newmodel = new SaveDataModel();
                newmodel.Columns = new String[] { "ElementSetDetailID", "ElementSetID", "ElementID", "ORG_ID" };
                newmodel.Values = new String[] { "", ElementSetID, elementId, ORG_ID };
                newmodel.TableName = "ElementSetDetail";
                newmodel.snofield = "ElementSetDetailID";
                // GetMaxValue is called again for every row, after the previous row's insert has
                // run on the same command.
                newmodel.MaxValue = s.GetMaxValue(newmodel, command);
                q = s.PrepareInsertQuery(newmodel);
                DB.ExecuteDML(q, command);
            }
        }
        /// <summary>
        /// Binds by name for this one statement only. In finally it restores the command's empty
        /// parameter list and its former BindByName setting, even when the delete throws.
        /// </summary>
        private static void ExecuteBoundDML(string q, OracleParameter[] p, OracleCommand command)
        {
            bool bindByName = command.BindByName;
            command.Parameters.Clear();
            command.CommandText = q;
            command.CommandType = CommandType.Text;
            command.BindByName = true;
            command.Parameters.AddRange(p);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            InsertDetail(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            InsertDetail(record, command);
        }
    }
}
