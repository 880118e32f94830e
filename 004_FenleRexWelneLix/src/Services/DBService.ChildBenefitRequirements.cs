/*
 * Keeps sum-insured slabs in GLAS_TREATY_BEN_REQ_MAP_T consistent for one org, treaty, treaty
 * detail and benefit. Before a save or update it rejects a row with the same upper bound and
 * underwriting basis. It then rejects the row if a slab with a higher SUM_INSURED_TO already
 * exists, so slabs must be added from lowest to highest. After a save, UpdateSumAssuredFrom sets
 * the new row's SUM_INSURED_FROM to the highest upper bound below it. On update, both checks leave
 * out the row's own HD_CODE.
 */
using System;
using System.Globalization;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBenefitRequirements : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            UpdateSumAssuredFrom(record, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // The duplicate check runs first, so an exact repeat reports the combination error
            // rather than the slab error.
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
        /// HD_CODE. Example: existing slabs ending at 100000 and 250000 plus a new slab ending at
        /// 500000 give SUM_INSURED_FROM 250000, the previous upper bound with nothing added.
        /// </summary>
        void UpdateSumAssuredFrom(SaveDataModel record,
           OracleCommand command)
        {
                var HD_CODE = record.MaxValue.ToString() ?? "";

                var SUM_INSURED_FROM =  PReviousSumInsuredFrom(Convert.ToInt32(HD_CODE), record, command);


                StringBuilder sb = new
                  StringBuilder(" Update GLAS_TREATY_BEN_REQ_MAP_T");

                sb.Append(" Set SUM_INSURED_FROM ='" + SUM_INSURED_FROM + "'");
                sb.Append(" Where  ");
                sb.Append(" Org_ID=" + SqlNumber(GetColumnValue(record, "ORG_ID")) + "  ");
                sb.Append(" AND TREATY_CODE=" + SqlNumber(GetColumnValue(record, "TREATY_CODE")) + "  ");
                sb.Append(" AND TREATY_DETAIL_CODE= " + SqlNumber(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ");
                sb.Append(" AND BENEFIT_CODE= " + SqlNumber(GetColumnValue(record, "BENEFIT_CODE")) + "  ");
                sb.Append(" AND HD_CODE=" + HD_CODE);
                sb.Append(" and UNDWT_BASIS ='" + SqlText(GetColumnValue(record, "UNDWT_BASIS")) + "'");
                DB.ExecuteDML(sb.ToString(), command);

        }

        /// <summary>
        /// Takes the MAX of SUM_INSURED_TO over slabs strictly below the record's own bound, which
        /// keeps the new row out of its own maximum. NVL gives 0 when no lower slab exists, so the
        /// lowest slab starts from 0.
        /// </summary>
        int PReviousSumInsuredFrom(int RATE_CODE, SaveDataModel record,
           OracleCommand command)
        {
            StringBuilder sb = new
                StringBuilder("select "+DBSyntax.NVL+"(MAX(SUM_INSURED_TO), 0)   SUM_INSURED_TO from GLAS_TREATY_BEN_REQ_MAP_T  ");
            sb.Append(" Where  ");
            sb.Append(" Org_ID=" + SqlNumber(GetColumnValue(record, "ORG_ID")) + "  ");
            sb.Append(" AND TREATY_CODE=" + SqlNumber(GetColumnValue(record, "TREATY_CODE")) + "  ");
            sb.Append(" AND TREATY_DETAIL_CODE= " + SqlNumber(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ");
            sb.Append(" AND BENEFIT_CODE= " + SqlNumber(GetColumnValue(record, "BENEFIT_CODE")) + "  ");
            sb.Append(" and SUM_INSURED_TO < " + SqlNumber(GetColumnValue(record, "SUM_INSURED_TO")));
            sb.Append(" and UNDWT_BASIS ='" + SqlText(GetColumnValue(record, "UNDWT_BASIS")) + "'");
           
            DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            if (dt.Rows.Count > 0)
            {              
                // The result is parsed as an int, so a fractional bound would make Convert.ToInt32
                // throw here.
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            }

            return 0;
        }


        /// <summary>
        /// Any existing row with the same org, treaty, treaty detail, benefit, SUM_INSURED_TO and
        /// UNDWT_BASIS throws.
        /// </summary>
        void CheckForSameCombination(SaveDataModel record,
           OracleCommand command, bool UpdateMode = false)
        {
            StringBuilder sb = new
                StringBuilder("select *   from GLAS_TREATY_BEN_REQ_MAP_T  ");
            sb.Append(" Where  ");
            sb.Append(" Org_ID=" + SqlNumber(GetColumnValue(record, "ORG_ID")) + "  ");
            sb.Append(" AND TREATY_CODE=" + SqlNumber(GetColumnValue(record, "TREATY_CODE")) + "  ");
            sb.Append(" AND TREATY_DETAIL_CODE= " + SqlNumber(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ");
            sb.Append(" AND BENEFIT_CODE= " + SqlNumber(GetColumnValue(record, "BENEFIT_CODE")) + "  ");
            sb.Append(" and SUM_INSURED_TO = '" + SqlText(GetColumnValue(record, "SUM_INSURED_TO")) + "'");
            sb.Append(" and UNDWT_BASIS ='" + SqlText(GetColumnValue(record, "UNDWT_BASIS")) + "'");

            // On update the row would match its own stored values, so it is excluded by its
            // HD_CODE.
            if (UpdateMode) sb.Append(" and HD_CODE != '" + SqlText(GetColumnValue(record, "HD_CODE")) + "'");
          
            DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                throw new DordaTia.Utils.CustomException("This Combination already exists ");
            }
        }

        /// <summary>
        /// Counts slabs with a larger SUM_INSURED_TO, and any nonzero count throws. This filter has
        /// no UNDWT_BASIS term, so larger slabs under any basis count.
        /// </summary>
        void CheckForBiggerSlab(SaveDataModel record,
           OracleCommand command, bool UpdateMode = false)
        {
            StringBuilder sb = new
                StringBuilder("select count(*) ROWCOUNT from GLAS_TREATY_BEN_REQ_MAP_T  ");
            sb.Append(" Where  ");
            sb.Append(" Org_ID=" + SqlNumber(GetColumnValue(record, "ORG_ID")) + "  ");
            sb.Append(" AND TREATY_CODE=" + SqlNumber(GetColumnValue(record, "TREATY_CODE")) + "  ");
            sb.Append(" AND TREATY_DETAIL_CODE= " + SqlNumber(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ");
            sb.Append(" AND BENEFIT_CODE= " + SqlNumber(GetColumnValue(record, "BENEFIT_CODE")) + "  ");
            sb.Append(" and SUM_INSURED_TO > " + SqlNumber(GetColumnValue(record, "SUM_INSURED_TO")) );
            if (UpdateMode) sb.Append(" and HD_CODE != '" + SqlText(GetColumnValue(record, "HD_CODE")) + "'");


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
        /// Doubles single quotes and maps null to an empty string, so the value can sit inside a
        /// quoted literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Normalises a number through an invariant decimal parse, or throws CustomException for
        /// null, empty or non-numeric text.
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
