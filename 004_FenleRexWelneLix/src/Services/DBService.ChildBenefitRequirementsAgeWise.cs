/*
 * Keeps age slabs in GLAS_TREATY_BEN_REQ_DTL_MAP_T consistent within one org, treaty, treaty
 * detail, benefit, HD_CODE and UW_CODE. Before a save or update it rejects a row with the same
 * AGE_TO. It then rejects any row when a slab with a higher AGE_TO exists, so slabs are entered
 * from youngest to oldest. After a save, UpdateAgeFrom sets the new row's AGE_FROM to one more
 * than the highest AGE_TO below it, leaving neither gap nor overlap between neighbouring slabs. On
 * update, both checks exclude the row's own DTL_CODE.
 */
using System.Globalization;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Data;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBenefitRequirementsAgeWise : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            UpdateAgeFrom(record, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForSameCombination(record, command);
            CheckForBiggerSlab(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForSameCombination(record, command, true);
            CheckForBiggerSlab(record, command, true);
        }

        /// <summary>
        /// Runs after save, once the inserted row exists, and uses record.MaxValue as that row's
        /// DTL_CODE. Example: slabs ending at 30 and 45 plus a new slab with AGE_TO 60 give
        /// AGE_FROM 46.
        /// </summary>
        void UpdateAgeFrom(SaveDataModel record,
           OracleCommand command)
        {
            var DTL_CODE = record.MaxValue.ToString() ?? "";

            // The AGE_TO < filter in PreviousAgeFrom keeps the new row out of its own maximum.
            var AGE_FROM = PreviousAgeFrom(Convert.ToInt32(DTL_CODE), record,command);


            StringBuilder sb = new
              StringBuilder(" Update GLAS_TREATY_BEN_REQ_DTL_MAP_T");

            sb.Append(" Set AGE_FROM ='"+ AGE_FROM + "'");
            sb.Append(" Where  ");
            sb.Append(" Org_ID=" + SqlNumber(GetColumnValue(record, "ORG_ID")) + "  ");
            sb.Append(" AND TREATY_CODE=" + SqlNumber(GetColumnValue(record, "TREATY_CODE")) + "  ");
            sb.Append(" AND TREATY_DETAIL_CODE= " + SqlNumber(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ");
            sb.Append(" AND BENEFIT_CODE= " + SqlNumber(GetColumnValue(record, "BENEFIT_CODE")) + "  ");
            sb.Append(" AND HD_CODE= " + SqlNumber(GetColumnValue(record, "HD_CODE")) + "  ");
            // DTL_CODE comes from MaxValue rather than from a record column, together with the
            // org, treaty, benefit and HD_CODE filters above.
            sb.Append(" AND DTL_CODE=" + DTL_CODE);
            DB.ExecuteDML(sb.ToString(), command);

        }

        /// <summary>
        /// Counts slabs with a higher AGE_TO under the same HD_CODE and UW_CODE. A nonzero count
        /// throws, so each new slab must top the existing ones.
        /// </summary>
        void CheckForBiggerSlab(SaveDataModel record,
           OracleCommand command, bool UpdateMode = false)
        {
            StringBuilder sb = new
                StringBuilder("select count(*) ROWCOUNT from GLAS_TREATY_BEN_REQ_DTL_MAP_T  ");
            sb.Append(" Where  ");
            sb.Append(" Org_ID=" + SqlNumber(GetColumnValue(record, "ORG_ID")) + "  ");
            sb.Append(" AND TREATY_CODE=" + SqlNumber(GetColumnValue(record, "TREATY_CODE")) + "  ");
            sb.Append(" AND TREATY_DETAIL_CODE= " + SqlNumber(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ");
            sb.Append(" AND BENEFIT_CODE= " + SqlNumber(GetColumnValue(record, "BENEFIT_CODE")) + "  ");
            sb.Append(" and AGE_TO > " + SqlNumber(GetColumnValue(record, "AGE_TO")));
            sb.Append(" and HD_CODE = '" + SqlText(GetColumnValue(record, "HD_CODE")) + "'");
            sb.Append(" AND UW_CODE= '" + SqlText(GetColumnValue(record, "UW_CODE")) + "' ");
            // On update the edited row is left out by its DTL_CODE, so its own stored AGE_TO does
            // not count.
            if (UpdateMode) sb.Append(" and DTL_CODE != '" + SqlText(GetColumnValue(record, "DTL_CODE")) + "'");


            DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new DordaTia.Utils.CustomException("Bigger slab already exists");
                }
            }
        }


        /// <summary>
        /// Any row with the same keys, AGE_TO, HD_CODE and UW_CODE throws.
        /// </summary>
        void CheckForSameCombination(SaveDataModel record,
           OracleCommand command, bool UpdateMode = false)
        {
            StringBuilder sb = new
                StringBuilder("select *   from GLAS_TREATY_BEN_REQ_DTL_MAP_T  ");
            sb.Append(" Where  ");
            sb.Append(" Org_ID=" + SqlNumber(GetColumnValue(record, "ORG_ID")) + "  ");
            sb.Append(" AND TREATY_CODE=" + SqlNumber(GetColumnValue(record, "TREATY_CODE")) + "  ");
            sb.Append(" AND TREATY_DETAIL_CODE= " + SqlNumber(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ");
            sb.Append(" AND BENEFIT_CODE= " + SqlNumber(GetColumnValue(record, "BENEFIT_CODE")) + "  ");
            sb.Append(" and AGE_TO = '" + SqlText(GetColumnValue(record, "AGE_TO")) + "'");
            sb.Append(" and HD_CODE = '" + SqlText(GetColumnValue(record, "HD_CODE")) + "'");
            sb.Append(" AND UW_CODE= '" + SqlText(GetColumnValue(record, "UW_CODE")) + "' ");
            if (UpdateMode) sb.Append(" and DTL_CODE != '" + SqlText(GetColumnValue(record, "DTL_CODE")) + "'");


            DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                throw new DordaTia.Utils.CustomException("This Combination already exists ");
            }
        }

        /// <summary>
        /// The NVL value 0 still goes through the +1, so the first slab starts at age 1, not 0.
        /// UW_CODE is in this filter, so only slabs of the same underwriting code set the start.
        /// </summary>
        public int PreviousAgeFrom(int RATE_CODE, SaveDataModel record,
           OracleCommand command)
        {
            StringBuilder sb = new
                StringBuilder("select " + DBSyntax.NVL + "(MAX(AGE_TO), 0)   AGE_TO from GLAS_TREATY_BEN_REQ_DTL_MAP_T  ");
            sb.Append(" Where  ");
            sb.Append(" Org_ID=" + SqlNumber(GetColumnValue(record, "ORG_ID")) + "  ");
            sb.Append(" AND TREATY_CODE=" + SqlNumber(GetColumnValue(record, "TREATY_CODE")) + "  ");
            sb.Append(" AND TREATY_DETAIL_CODE= " + SqlNumber(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ");
            sb.Append(" AND BENEFIT_CODE= " + SqlNumber(GetColumnValue(record, "BENEFIT_CODE")) + "  ");
            sb.Append(" AND HD_CODE= " + SqlNumber(GetColumnValue(record, "HD_CODE")) + "  ");
            sb.Append(" and AGE_TO < " + SqlNumber(GetColumnValue(record, "AGE_TO")));
            sb.Append(" AND UW_CODE= '" + SqlText(GetColumnValue(record, "UW_CODE")) + "' ");

            DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                // Example: if the highest lower AGE_TO is 45, this returns 46. A fractional AGE_TO
                // would make Convert.ToInt32 throw.
                return Convert.ToInt32(dt.Rows[0][0].ToString())+1;
            }

            return 0;
        }

        /// <summary>
        /// Doubles single quotes and maps null to an empty string for use inside a quoted literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Returns the number in invariant form, or throws CustomException when the text does not
        /// parse.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (!decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                throw new DordaTia.Utils.CustomException("Invalid numeric value.");
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
