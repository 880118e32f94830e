/*
 * Adds checks and follow-up updates to the generic DBService save, update and delete hooks for
 * tariff effective-date rows. Before a delete, it refuses when medical test tariff rows still use
 * the same org and effective-date code. Before a save or update, it refuses a second row with the
 * same org, tariff and date. After a save, it stamps the current database time as the end date of
 * the effective-date row just before the new one. Every query is built as text and run on the
 * command the caller passes in.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;

using FenleRex.DordaTia;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildEffectiveDate : DBService
    {
        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, and turns null
        /// into an empty string; for example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// count(*) always returns exactly one row, so reading cell [0][0] is safe here. Any
        /// non-zero count throws a CustomException, which stops the delete.
        /// </summary>
        public void CheckForRelatedMedicalTest(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from MEDICAL_TEST_TARIFF_T ";
            query = query + " where ORG_ID='" + SqlText(GetColumnValue(record, "ORG_ID")) + "' ";
            query = query + " and EFFECTIVE_DATE_CODE='" + SqlText(GetColumnValue(record, "EFFECTIVE_DATE_CODE")) + "' ";

            DataTable dtRes = DB.ExecuteQuery(query, command);
            if (Convert.ToInt32(dtRes.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The selected record has Medical Test Tariff records too. Please delete the related Medical Test Tariff records first.");
            }
        }

        /// <summary>
        /// The record's own EFFECTIVE_DATE_CODE is excluded, so updating a row without changing its
        /// date does not match the row itself.
        /// </summary>
        public void CheckForDuplicateEffectiveDate(SaveDataModel record, OracleCommand command)
        {
            // Quotes are doubled before DBSyntax.GetStringAsDate turns the text into a date
            // expression using the lowercased global input format. The result is appended without
            // quotes, so it must already be a complete SQL expression.
            string idate = DBSyntax.GetStringAsDate(GetColumnValue(record, "EFFECTIVE_DATE").Trim().Replace("'", "''"), PelnoLor.GetGlobalInputDateFormat().ToLower());
            string query = " select count(*) from TARIFF_EFFECTIVE_DATE_T ";
            query = query + " where ORG_ID='" + SqlText(GetColumnValue(record, "ORG_ID")) + "' ";
            query = query + " and EFFECTIVE_DATE=" + idate;
            query = query + " and TARIFF_CODE='" + SqlText(GetColumnValue(record, "TARIFF_CODE")) + "' ";
            query = query + " and EFFECTIVE_DATE_CODE<>'" + SqlText(GetColumnValue(record, "EFFECTIVE_DATE_CODE")) + "' ";

            DataTable dtRes = DB.ExecuteQuery(query, command);
            if (Convert.ToInt32(dtRes.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Effective Date already exists against this Service Provider / Tariff. Please enter some other date.");
            }
        }


        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            CheckForRelatedMedicalTest(record, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateEffectiveDate(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateEffectiveDate(record, command);
        }

        /// <summary>
        /// Closes the previous period for the same org and tariff. The subquery sorts the lower
        /// codes in descending order, and rownum = 1 then picks the highest one below the new code.
        /// For example, with existing codes 1, 2 and 4 and a new code of 5, only row 4 gets
        /// EFFECTIVE_END_DATE = sysdate. If no lower code exists, the subquery returns no row and
        /// nothing is updated.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            // The code is parsed to an int and inserted as a bare number, so it needs no quoting
            // in the comparison.
            int effectiveDateCode = GetColumnValue(record, "EFFECTIVE_DATE_CODE").ToInt32();
            string tariffCode = GetColumnValue(record, "TARIFF_CODE");

            StringBuilder query = new StringBuilder("update TARIFF_EFFECTIVE_DATE_T set EFFECTIVE_END_DATE=sysdate ");
            query.Append(" where ORG_ID='" + SqlText(orgId) + "' AND TARIFF_CODE='" + SqlText(tariffCode) + "' ");
            query.Append(string.Format("and EFFECTIVE_DATE_CODE=(SELECT * FROM (select NVL(effective_date_code,0) from TARIFF_EFFECTIVE_DATE_T where ORG_ID='{0}' AND TARIFF_CODE='{1}' and effective_date_code<{2} order by effective_date_code desc) where rownum = 1) ", SqlText(orgId), SqlText(tariffCode), effectiveDateCode));

            OracleParameter[] parameters = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", orgId),
                    new OracleParameter("TARIFF_CODE", tariffCode),
                    new OracleParameter("EFFECTIVE_DATE_CODE", effectiveDateCode)
                };

            DB.ExecuteQuery(query.ToString(), command);
        }
    }
}
