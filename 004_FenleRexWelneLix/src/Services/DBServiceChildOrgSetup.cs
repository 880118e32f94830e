/*
 * Checks an organization's dates before insert or update. DateFrom must not be after DateTo, and
 * when a parent organization is set, DateFrom must not be before the parent's DateFrom in
 * ORGANIZATIONS.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildOrgSetup : DBService
    {

        public void ValidateDates(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String dateFromStr = GetColumnValue(record, "DateFrom");
            String dateToStr = GetColumnValue(record, "DateTo");

            // If either date is empty the range check is skipped; both are parsed as dd/MM/yyyy.
            if (!String.IsNullOrEmpty(dateFromStr) && !String.IsNullOrEmpty(dateToStr))
            {
                DateTime dateFrom = dateFromStr.ToDateTime("dd/MM/yyyy").Value;
                DateTime dateTo = dateToStr.ToDateTime("dd/MM/yyyy").Value;

                // Equal dates pass; only a DateFrom later than DateTo is rejected.
                if (dateFrom > dateTo)
                {
                    throw new CustomException("Date From cannot be greater than Date To");
                }
            }
        }

        public void CheckForParentOrgDate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String ParentOrganizationID = GetColumnValue(record, "ParentOrganizationID");

            if (!String.IsNullOrEmpty(ParentOrganizationID))
            {
                // The parent's DateFrom is requested as text with the mask dd/mm/yyyy and then
                // parsed with the .NET pattern dd/MM/yyyy. The parent id's quotes are doubled.
                String query = "select " + DBSyntax.GetDateAsString("DateFrom", "dd/mm/yyyy") + " from ORGANIZATIONS where OrganizationID='" + ParentOrganizationID.Replace("'", "''") + "' ";
                DataTable dt = DB.ExecuteQuery(query, command);
                // An unknown parent id returns no row, so the check is skipped.
                if (dt.Rows.Count > 0)
                {
                    String ParentDateStr = dt.Rows[0][0].ToString();
                    String DateFrom = GetColumnValue(record, "DateFrom");

                    DateTime PARENT_DATE = ParentDateStr.ToDateTime("dd/MM/yyyy").Value;
                    // Once a parent is found, the record's DateFrom has to be parseable as
                    // dd/MM/yyyy.
                    DateTime DATE_FROM = DateFrom.ToDateTime("dd/MM/yyyy").Value;

                    // A DateFrom equal to the parent's date passes.
                    if (PARENT_DATE > DATE_FROM)
                    {
                        throw new CustomException("Date From should be greater than or equal to Parent Organization Date: " + ParentDateStr);
                    }
                }
            }
        }


        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            ValidateDates(record, command);
            CheckForParentOrgDate(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            ValidateDates(record, command);
            CheckForParentOrgDate(record, command);
        }
    }
}
