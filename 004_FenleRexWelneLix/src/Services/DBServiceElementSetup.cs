/*
 * Rejects a pay element whose ElementName or ReportingName is already used by another element of
 * the same organisation. The check runs before both insert and update. BeforeSave and BeforeUpdate
 * both go through CheckForDuplicateNames, and the only difference is whether the element's own row
 * is excluded.
 */
using System.Collections.Generic;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceElementSetup : DBService
    {
        /// <summary>
        /// Names are compared with upper() on both sides, so 'Basic' and 'BASIC' count as
        /// duplicates. The element name is tested first, and a failure there stops the check before
        /// the reporting name is looked at.
        /// </summary>
        public void CheckForDuplicateNames(SaveDataModel record, OracleCommand command, bool UpdateMode)
        {
            List<OracleParameter> parameters = new List<OracleParameter> { new OracleParameter("ElementName", GetColumnValue(record, "ElementName")), new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")) };
            string sql = "select 'y' from PayElements where upper(ElementName) = upper(:ElementName) and ORG_ID=:ORG_ID";
            if (UpdateMode)
            {
                // In update mode the row being edited is left out by ElementID; otherwise saving
                // an unchanged name would match the row itself and fail.
                sql += " and ElementID <> :ElementID ";
                parameters.Add(new OracleParameter("ElementID", GetColumnValue(record, "ElementID")));
            }
            if (DB.ExecuteQuery(sql, parameters.ToArray(), command).Rows.Count > 0)
            {
                throw new CustomException("Record Exists with Element Name. Please Enter Different Element Name.");
            }

            // A fresh list is built because the first list carries the ElementName parameter,
            // which the second query does not use.
            parameters = new List<OracleParameter> { new OracleParameter("ReportingName", GetColumnValue(record, "ReportingName")), new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")) };
            sql = "select 'y' from PayElements where upper(ReportingName) = upper(:ReportingName) and ORG_ID=:ORG_ID";
            if (UpdateMode)
            {
                sql += " and ElementID <> :ElementID ";
                parameters.Add(new OracleParameter("ElementID", GetColumnValue(record, "ElementID")));
            }
            if (DB.ExecuteQuery(sql, parameters.ToArray(), command).Rows.Count > 0)
            {
                throw new CustomException("Record Exists with Reporting Name. Please Enter Different Reporting Name.");
            }
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string ElementID = GetColumnValue(record, "ELEMENTID");
            string Parent_ELEMENT_f_ = GetColumnValue(record, "PARENT_ELEMENT_f_");

            if (ElementID == Parent_ELEMENT_f_)
            {
            }

            CheckForDuplicateNames(record, command, true);
        }


        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateNames(record, command, false);
        }
    }
}
