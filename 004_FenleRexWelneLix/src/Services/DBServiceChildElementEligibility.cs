/*
 * Maintains element eligibility records and their single detail row. Save and update both require
 * at least one of location, organization, grade, payroll or employee confirmation to be chosen.
 * Save also refuses a second eligibility record for the same element within an org. After either
 * save or update, InsertDetail wipes this eligibility id's detail rows and writes one fresh row
 * holding the comma lists as given, all on the caller's command.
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
    public class DBServiceChildElementEligibility : DBService
    {
        public void CheckMapping(SaveDataModel record)
        {
            string LocationIDs = GetColumnValue(record, "LocationIDs");
            string OrganizationIDs = GetColumnValue(record, "OrganizationIDs");
            string GradeIDs = GetColumnValue(record, "GradeIDs");
            string PayrollIDs = GetColumnValue(record, "PayrollIDs");
            string EMPLOYEE_CONFIRMATION = GetColumnValue(record, "EMPLOYEE_CONFIRMATION");
            // This throws only when all five fields are empty; one filled field, such as GradeIDs
            // alone, is enough.
            if (string.IsNullOrEmpty(LocationIDs) && string.IsNullOrEmpty(OrganizationIDs) && string.IsNullOrEmpty(GradeIDs) && string.IsNullOrEmpty(PayrollIDs) && string.IsNullOrEmpty(EMPLOYEE_CONFIRMATION))
            {
                throw new CustomException("Please Select Location or Organization or Grade or Payroll or Assignment");
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckMapping(record);
            // Any returned row means the element already has eligibility in this org. This check
            // runs only on save, not on update.
            String q = "select 'y' from ElementEligibility where ElementID=:ELEMENT_ID and ORG_ID=:ORG_ID";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("ELEMENT_ID", GetColumnValue(record, "ElementID")),
                                                        new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                                                        };
            if (DB.ExecuteQuery(q, p, command).Rows.Count > 0)
            {
                //exist
                throw new CustomException("Record already Exists with Selected Element");
            }

        }
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            InsertDetail(record, command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            InsertDetail(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckMapping(record);
        }
        /// <summary>
        /// This runs after the header is written. It deletes first and then inserts, so repeated
        /// updates leave one detail row per eligibility id instead of piling rows up.
        /// </summary>
        public void InsertDetail(SaveDataModel model, OracleCommand command)
        {
            String LocationIDs, GradeIDs, ORG_ID, OrganizationIDs, PayrollIDs, ElementEligibilityID;
            LocationIDs = GetColumnValue(model, "LocationIDs");
            GradeIDs = GetColumnValue(model, "GradeIDs");
            ORG_ID = GetColumnValue(model, "ORG_ID");
            OrganizationIDs = GetColumnValue(model, "OrganizationIDs");
            PayrollIDs = GetColumnValue(model, "PayrollIDs");
            ElementEligibilityID = GetColumnValue(model, "ElementEligibilityID");
            // The delete uses bound parameters through ExecuteBoundDML, while the insert below
            // goes as plain text through PrepareInsertQuery and DB.ExecuteDML.
            String q = " delete from ELEMENTELIGIBILITYDETAIL where ElementEligibilityID=:ELEMENT_ELIGIBILITY_ID and ORG_ID=:ORG_ID";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("ELEMENT_ELIGIBILITY_ID", ElementEligibilityID),
                                                        new OracleParameter("ORG_ID", ORG_ID)
                                                        };
            ExecuteBoundDML(q, p, command);

            DBService s = new DBService();
            SaveDataModel newmodel = new SaveDataModel();
            newmodel.Columns = new String[] { "ELEMENTELIGIBILITYDTLID", "ELEMENTELIGIBILITYID", "LOCATIONIDS", "GRADEIDS", "ORGANIZATIONIDS", "PAYROLLIDS", "ACTIVE", "ORG_ID" };
            // The key value is left blank here. The same column is named as snofield, and MaxValue
            // is fetched from GetMaxValue just below for PrepareInsertQuery to use. A null
            // ElementEligibilityID becomes an empty string, and ACTIVE is always 1.
            newmodel.Values = new String[] { "", ElementEligibilityID ?? "", LocationIDs, GradeIDs, OrganizationIDs, PayrollIDs, "1", ORG_ID };
            newmodel.TableName = "ELEMENTELIGIBILITYDETAIL";
            newmodel.snofield = "ELEMENTELIGIBILITYDTLID";
            newmodel.datefields = "";
            newmodel.MaxValue = s.GetMaxValue(newmodel, command);
            q = s.PrepareInsertQuery(newmodel);
            DB.ExecuteDML(q, command);
        }
        /// <summary>
        /// Runs one parameterised statement on the shared command with name binding on. In finally
        /// it clears the parameters and restores the earlier BindByName setting, even if the
        /// statement throws, so later users of the command find it as it was.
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
    }
}
