/*
 * Checks and completes the sum-insured slabs of benefit rate rows that share one ORG_ID,
 * TREATY_CODE, TREATY_DETAIL_CODE and BENEFIT_CODE. Before an insert or update, two queries check
 * the rows with the same ACTIVE, GENDER and SMOKER_TYPE. The first rejects a row whose
 * SUM_INSURED_TO equals an existing one. The second rejects a row whose SUM_INSURED_TO lies below
 * an existing one, so slabs can only be added in rising order. After an insert,
 * PreviousSumIsnuredTo works out the new row's SUM_INSURED_FROM and AfterSave writes it. Every
 * statement runs through the command the caller passes in.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTreatySumInsuredRates : DBService
    {
        /// <summary>
        /// Returns the lower bound for the record's slab: the largest SUM_INSURED_TO below the
        /// record's own, plus one, or 0 when there is none. For example, with existing limits 10000
        /// and 50000 and a record limit of 100000, MAX gives 50000 and the method returns 50001.
        /// The query covers every ACTIVE, GENDER and SMOKER_TYPE value of the benefit.
        /// </summary>
        public int PreviousSumIsnuredTo(int RATE_CODE,
                                          SaveDataModel record,
                                          Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            string sql;

            // Without GROUP BY the aggregate always yields one row; NVL turns its NULL, which
            // comes from having no smaller limit, into 0.
            sql = "select " + DBSyntax.NVL + "(MAX(SUM_INSURED_TO), 0)   SUM_INSURED_TO from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            sql = sql + " AND TREATY_CODE=" + GetColumnValue(record, "TREATY_CODE") + "  ";
            sql = sql + " AND TREATY_DETAIL_CODE= " + GetColumnValue(record, "TREATY_DETAIL_CODE") + "  ";
            sql = sql + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            sql = sql + " and SUM_INSURED_TO < " + GetColumnValue(record, "SUM_INSURED_TO");

            DataTable dt = DB.ExecuteQuery(sql, command);

            if (dt.Rows.Count > 0)
            {
                // A maximum of 0 means no lower slab, so the range starts at 0 rather than 1.
                if (dt.Rows[0]["SUM_INSURED_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    // Convert.ToInt32 throws if the maximum has a fractional part or does not fit
                    // in an int.
                    return (Convert.ToInt32(dt.Rows[0][0].ToString()) +1 );
                }
            }

            return 0;
        }

        /// <summary>
        /// Runs after the insert, so the new row exists and can be updated in place. It is located
        /// by the RATE_CODE taken from record.MaxValue. If that value is not numeric,
        /// Convert.ToInt32 throws before any update is issued.
        /// </summary>
        public override void AfterSave(SaveDataModel record,
                                       Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var rateCode = record.MaxValue.ToString();

            int sumInsuredFrom = PreviousSumIsnuredTo(Convert.ToInt32(rateCode), record, command);

            string sql = " Update GLAS_TREATY_BENEFIT_RATES_T";
            // The computed bound is written as a quoted literal; for example, 50001 becomes
            // '50001'.
            sql = sql + " Set SUM_INSURED_FROM ='" + sumInsuredFrom.ToString() + "'";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            sql = sql + " AND TREATY_CODE=" + GetColumnValue(record, "TREATY_CODE") + "  ";
            sql = sql + " AND TREATY_DETAIL_CODE= " + GetColumnValue(record, "TREATY_DETAIL_CODE") + "  ";
            sql = sql + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            sql = sql + " AND RATE_CODE=" + rateCode;

            DB.ExecuteDML(sql, command);
        }



        /// <summary>
        /// Both checks must pass before an insert. Any CustomException stops the save with the text
        /// shown.
        /// </summary>
        public override void BeforeSave(SaveDataModel record,
                                      Oracle.ManagedDataAccess.Client.OracleCommand command)
        {

            string sql;

            DataTable dt1;
            DataTable dt2;

            // The first check rejects an exact repeat of this upper limit for the same ACTIVE,
            // GENDER and SMOKER_TYPE.
            sql = "select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            sql = sql + " AND TREATY_CODE=" + GetColumnValue(record, "TREATY_CODE") + "  ";
            sql = sql + " AND TREATY_DETAIL_CODE= " + GetColumnValue(record, "TREATY_DETAIL_CODE") + "  ";
            sql = sql + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            sql = sql + " and SUM_INSURED_TO = " + GetColumnValue(record, "SUM_INSURED_TO");
            sql = sql + " and ACTIVE = '" + GetColumnValue(record, "ACTIVE") + "'";
            sql = sql + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            sql = sql + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";

            dt1 = DB.ExecuteQuery(sql, command);

            if (dt1.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            // The second check counts rows with a higher upper limit. For example, if 50000
            // exists, a new slab ending at 30000 gives a count of 1 and is rejected.
            sql = "select count(*) ROWCOUNT from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            sql = sql + " AND TREATY_CODE=" + GetColumnValue(record, "TREATY_CODE") + "  ";
            sql = sql + " AND TREATY_DETAIL_CODE= " + GetColumnValue(record, "TREATY_DETAIL_CODE") + "  ";
            sql = sql + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            sql = sql + " and SUM_INSURED_TO > " + GetColumnValue(record, "SUM_INSURED_TO");
            sql = sql + " and ACTIVE = '" + GetColumnValue(record, "ACTIVE") + "'";
            sql = sql + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            sql = sql + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";

            dt2 = DB.ExecuteQuery(sql, command);

            if (dt2.Rows.Count > 0)
            {
                // count(*) always returns one row, so the outcome depends on the ROWCOUNT value,
                // not on the row count.
                if (dt2.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }

        }



        /// <summary>
        /// Runs the same two checks as BeforeSave. The added RATE_CODE != condition leaves out the
        /// row being edited, so it is not counted against itself.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record,
                                      Oracle.ManagedDataAccess.Client.OracleCommand command)
        {

            string sql;

            DataTable dt1;
            DataTable dt2;

            sql = "select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            sql = sql + " AND TREATY_CODE=" + GetColumnValue(record, "TREATY_CODE") + "  ";
            sql = sql + " AND TREATY_DETAIL_CODE= " + GetColumnValue(record, "TREATY_DETAIL_CODE") + "  ";
            sql = sql + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            sql = sql + " and SUM_INSURED_TO = " + GetColumnValue(record, "SUM_INSURED_TO");
            sql = sql + " and ACTIVE = '" + GetColumnValue(record, "ACTIVE") + "'";
            sql = sql + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            sql = sql + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";
            sql = sql + " and RATE_CODE != '" + GetColumnValue(record, "RATE_CODE") + "'";

            dt1 = DB.ExecuteQuery(sql, command);

            if (dt1.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            sql = "select count(*) ROWCOUNT from GLAS_TREATY_BENEFIT_RATES_T  ";
            sql = sql + " Where  ";
            sql = sql + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            sql = sql + " AND TREATY_CODE=" + GetColumnValue(record, "TREATY_CODE") + "  ";
            sql = sql + " AND TREATY_DETAIL_CODE= " + GetColumnValue(record, "TREATY_DETAIL_CODE") + "  ";
            sql = sql + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            sql = sql + " and SUM_INSURED_TO > " + GetColumnValue(record, "SUM_INSURED_TO");
            sql = sql + " and ACTIVE = '" + GetColumnValue(record, "ACTIVE") + "'";
            sql = sql + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            sql = sql + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";
            sql = sql + " and RATE_CODE != '" + GetColumnValue(record, "RATE_CODE") + "'";

            dt2 = DB.ExecuteQuery(sql, command);

            if (dt2.Rows.Count > 0)
            {
                if (dt2.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }

        }
    }
}
