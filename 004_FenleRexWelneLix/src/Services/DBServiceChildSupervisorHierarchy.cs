/*
 * Guards the user-to-supervisor links in ZP_SUPERVISOR_HIERARCHY_T with checks that throw
 * CustomException and stop the write. A new link must name two different users, end no earlier
 * than it starts, belong to a user with no link still in force, and not reverse an existing link.
 * An update repeats only the same-user and reverse-link checks, so dates and current links are not
 * checked again. Each lookup runs through DB.ExecuteQuery without the hook's command.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSupervisorHierarchy : DBService
    {
        private string date = DateTime.Now.ToString("dd/MMM/yyyy");

        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// The checks run from cheapest to costliest: two in-memory comparisons come before the two
        /// database counts.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string userId = GetColumnValue(record, "USER_ID");
            string startDate = GetColumnValue(record, "EFFECTIVE_START_DATE");
            string endDate = GetColumnValue(record, "EFFECTIVE_END_DATE");
            string supervisorId = GetColumnValue(record, "SUPERVISOR_ID");

            var userandSupervisorCheck = IsUserAndSupervisorSame(userId, supervisorId);
            if (userandSupervisorCheck)
            {
                throw new CustomException("User and Supervisor must be different.");
            }

            var datesValidate = ValidateDates(startDate, endDate);
            if (!datesValidate)
            {
                throw new CustomException("End Date must be after start date");
            }

            // A user counts as already assigned while any row for them has no end date, or an end
            // date of today or later.
            var userCount = GetUserCount(orgId, userId);
            if (userCount > 0)
            {
                throw new CustomException("User already have a supervisor and can't assigned a new supervisor until end date occur.");

            }

            ValidateCyclicData(orgId, userId, supervisorId);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {

            string orgId = GetColumnValue(record, "ORG_ID");
            string userId = GetColumnValue(record, "USER_ID");
            string supervisorId = GetColumnValue(record, "SUPERVISOR_ID");

            var userandSupervisorCheck = IsUserAndSupervisorSame(userId, supervisorId);
            if (userandSupervisorCheck)
            {
                throw new CustomException("User and Supervisor must be different.");
            }

            ValidateCyclicData(orgId, userId, supervisorId);
        }

        /// <summary>
        /// Uses plain C# string equality, so the comparison is ordinal and case-sensitive, and two
        /// nulls count as equal.
        /// </summary>
        public bool IsUserAndSupervisorSame(string userId, string supervisorId)
        {
            if (supervisorId == userId)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Dates are compared with trunc on both sides, so a link ending today still counts as
        /// active. Example: a row whose EFFECTIVE_END_DATE was yesterday is not counted, while one
        /// ending today is.
        /// </summary>
        public int GetUserCount(string orgId, string userId)
        {
            string checkCount = "select count(*) from ZP_SUPERVISOR_HIERARCHY_T where ORG_ID='" + SqlValue(orgId) + "' and USER_ID='" + SqlValue(userId) + "' and (EFFECTIVE_END_DATE is NULL  or trunc(EFFECTIVE_END_DATE)>=trunc(" + DBSyntax.GetSysdateSyntax() + "))";

            var dataTableResult = DB.ExecuteQuery(checkCount);
            int dupCount = Convert.ToInt32(dataTableResult.Rows[0][0].ToString());

            return dupCount;
        }

        /// <summary>
        /// Looks for the reverse pair, where the proposed supervisor already has this user as their
        /// supervisor. Example: an existing row USER_ID=B, SUPERVISOR_ID=A rejects saving
        /// USER_ID=A, SUPERVISOR_ID=B. Only this direct pair is queried.
        /// </summary>
        public void ValidateCyclicData(string orgId, string userId, string supervisorId)
        {
            string checkCount = "select count(*) from ZP_SUPERVISOR_HIERARCHY_T where ORG_ID='" + SqlValue(orgId) + "' and USER_ID='" + SqlValue(supervisorId) + "' and SUPERVISOR_ID='" + SqlValue(userId) + "'";

            var dataTableResult = DB.ExecuteQuery(checkCount);
            int dupCount = Convert.ToInt32(dataTableResult.Rows[0][0].ToString());

            if (dupCount > 0)
            {
                throw new CustomException("There is already relation between User and Supervisor.");
            }
        }

        /// <summary>
        /// Both dates are parsed as dd/MM/yyyy, and an empty end date means an open-ended link and
        /// passes. An end date equal to the start also passes, since only end &lt; start returns
        /// false.
        /// </summary>
        public bool ValidateDates(string startDate, string endDate)
        {
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;

            var start = startDate.ToDateTime("dd/MM/yyyy").Value;

            if (endDate != "")
            {
                var end = endDate.ToDateTime("dd/MM/yyyy").Value;
                if (end < start)
                {
                    return false;
                }
            }

            return true;

        }
    }
}
