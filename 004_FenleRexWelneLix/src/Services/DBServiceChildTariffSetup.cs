/*
 * Two guards for TARIFF_SETUP_T records. Before a save, the title must be unique within the
 * organization; before a delete, no TARIFF_EFFECTIVE_DATE_T rows may still refer to the tariff
 * code. Each guard counts matching rows on the hook's command and throws a CustomException with a
 * user-facing message when the count is above zero.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTariffSetup : DBService
    {
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Excludes the row with the record's own TARIFF_CODE, so saving a tariff under its current
        /// title does not count as a duplicate.
        /// </summary>
        public void CheckForDuplicateTitle(SaveDataModel record, OracleCommand command)
        {
            var occ_qry = " select count(*) from TARIFF_SETUP_T ";
            occ_qry = occ_qry + " where ORG_ID='" + SqlValue(GetColumnValue(record, "ORG_ID")) + "' ";
            occ_qry = occ_qry + " and TITLE='" + SqlValue(GetColumnValue(record, "TITLE")) + "' ";
            occ_qry = occ_qry + " and TARIFF_CODE<>'" + SqlValue(GetColumnValue(record, "TARIFF_CODE")) + "' ";
            var dt1 = DB.ExecuteQuery(occ_qry, command);
            if (Convert.ToInt32(dt1.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Title already exists. Please enter some other title.");
            }
        }

        /// <summary>
        /// The delete is refused rather than cascaded, so the effective-date rows must be removed
        /// first.
        /// </summary>
        public void CheckForRelatedEffectiveSetup(SaveDataModel record, OracleCommand command)
        {
            var occ_qry = " select count(*) from TARIFF_EFFECTIVE_DATE_T ";
            occ_qry = occ_qry + " where ORG_ID='" + SqlValue(GetColumnValue(record, "ORG_ID")) + "' ";
            occ_qry = occ_qry + " and TARIFF_CODE='" + SqlValue(GetColumnValue(record, "TARIFF_CODE")) + "' ";
            var dt1 = DB.ExecuteQuery(occ_qry, command);
            if (Convert.ToInt32(dt1.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The selected record has Effective Date records too. Please delete the related Effective Date records first.");
            }
        }

        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            CheckForRelatedEffectiveSetup(record, command);
        }

        /// <summary>
        /// Only the save hook runs the title check; this class does not override BeforeUpdate.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateTitle(record, command);
        }
    }
}
