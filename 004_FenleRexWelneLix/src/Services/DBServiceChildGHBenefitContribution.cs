/*
 * Prepares and validates group-health benefit contribution bands, which are grouped by plan,
 * benefit, relation and gender. Each query opens its WHERE clause with the fragment returned by
 * PMDService.GetDocPK(record) and adds plan and benefit filters. Before a save, AGE_FROM is
 * derived from the band below, the new upper age is checked against existing bands, and then the
 * wakala, gross and commission figures are computed. These figures are written back into the
 * record with SetColumnValue so they are stored with the row. Updates skip the AGE_FROM step.
 */
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Services.CyveNo;
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using System.Text;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildGHBenefitContribution : DBService
    {
        /// <summary>
        /// AGE_FROM is set first, and the contribution figures are computed after validation, so a
        /// rejected band never gets its amounts filled in.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string AgeFrom = PreviousAgeTo(record, command).ToString();
            SetColumnValue(record, "AGE_FROM", AgeFrom);
            ValidateRelationWiseAgeBand(record, command);
            double grossDistributionAmount = GetGrossDistributionAmount(record, command);
            SetColumnValue(record, "GROSS_CONTRIBUTION_AMOUNT", grossDistributionAmount.ToString());
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateRelationWiseAgeBand(record, command);
            double grossDistributionAmount = GetGrossDistributionAmount(record, command);
            SetColumnValue(record, "GROSS_CONTRIBUTION_AMOUNT", grossDistributionAmount.ToString());
        }

        /// <summary>
        /// Rejects the record when its AGE_TO falls inside an existing band for the same plan,
        /// benefit, relation and gender, with both ends inclusive. The record's own DETAIL_CODE is
        /// excluded. Example: with a band of 0 to 17 present, AGE_TO 17 is rejected and 30 passes.
        /// Only AGE_TO is tested against existing ranges.
        /// </summary>
        public void ValidateRelationWiseAgeBand(SaveDataModel record, OracleCommand command)
        {
            var SQL = new StringBuilder($"select count(*) from GHAS_BENEFIT_CONTRIBUTION_T where ");
            SQL.Append(CyveNo.PMDService.GetDocPK(record));
            SQL.Append(" and PLAN_CODE=:PLAN_CODE and GH_BENEFIT_CODE=:GH_BENEFIT_CODE and DETAIL_CODE<>:DETAIL_CODE and RELATION=:RELATION ");
            SQL.Append(" and :AGE_TO between AGE_FROM and AGE_TO and GENDER=:GENDER");
            OracleParameter[] parameters = GetParameters(record, "PLAN_CODE", "GH_BENEFIT_CODE", "DETAIL_CODE", "RELATION", "AGE_TO", "GENDER");
            DataTable dt = DB.ExecuteQuery(SQL.ToString(), parameters, command);
            if (dt.Rows[0][0].ToString().ToInt32() > 0)
            {
                throw new CustomException("Age band for this relation already exists.");
            }
        }
        /// <summary>
        /// Takes the highest AGE_TO below the new one for the same plan, benefit, gender and
        /// relation, and adds one. Example: with bands ending at 17 and 40, a new AGE_TO of 60
        /// gives an AGE_FROM of 41. When there is no lower band, NVL yields 0 and the result stays
        /// 0 rather than becoming 1.
        /// </summary>
        public int PreviousAgeTo(SaveDataModel record, OracleCommand command)
        {
            var SQL = new StringBuilder($"select {DBSyntax.NVL}(MAX(AGE_TO), 0)   AGE_TO from GHAS_BENEFIT_CONTRIBUTION_T  WHERE ");
            SQL.Append(CyveNo.PMDService.GetDocPK(record));
            SQL.Append(" AND PLAN_CODE= :PLAN_CODE  ");
            SQL.Append(" AND GH_BENEFIT_CODE= :GH_BENEFIT_CODE  ");
            SQL.Append(" AND GENDER= :GENDER  ");
            SQL.Append(" AND RELATION= :RELATION  ");
            SQL.Append(" and AGE_TO < :AGE_TO");
            OracleParameter[] parameters = GetParameters(record, "PLAN_CODE", "GH_BENEFIT_CODE", "GENDER", "RELATION", "AGE_TO");

            DataTable dt = DB.ExecuteQuery(SQL.ToString(), parameters, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["AGE_TO"].ToString() == "0")
                    return 0;
                else
                    return Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Example: BEN_CONTRIBUTION 1000 with wakala at 10% gives a wakala amount of 100 and a
        /// gross of 1100; commission at 5% of the gross then gives 55. WAKALA_AMOUNT and
        /// COMMISSION_AMOUNT are written into the record here, and the gross is returned for the
        /// caller to store.
        /// </summary>
        public double GetGrossDistributionAmount(SaveDataModel record, OracleCommand command)
        {
            double WakalaAmount = GetWakalaAmount(record, command);
            SetColumnValue(record, "WAKALA_AMOUNT", WakalaAmount.ToString());
            double GrossDistributionAmount = WakalaAmount + Convert.ToDouble(GetColumnValue(record, "BEN_CONTRIBUTION"));
            double commissionAmount = GetCommissionAmount(record, GrossDistributionAmount, command);
            SetColumnValue(record, "COMMISSION_AMOUNT", commissionAmount.ToString());

            return GrossDistributionAmount;
        }

        /// <summary>
        /// Returns 0 when the benefit has no row in GHAS_DOC_BENEFIT_T, which makes the wakala
        /// amount 0.
        /// </summary>
        public double GetWakalaPercentage(SaveDataModel record, OracleCommand command)
        {
            string SQL = $"select WAKALA_PERCENTAGE from GHAS_DOC_BENEFIT_T WHERE ";
            SQL += CyveNo.PMDService.GetDocPK(record);
            SQL = SQL + " AND PLAN_CODE=:PLAN_CODE";
            SQL = SQL + " AND GH_BENEFIT_CODE=:GH_BENEFIT_CODE";

            DataTable dt = DB.ExecuteQuery(SQL, GetParameters(record, "PLAN_CODE", "GH_BENEFIT_CODE"), command);
            double WakalaPercentage = 0;
            if (dt.Rows.Count > 0)
                WakalaPercentage = Convert.ToDouble(dt.Rows[0][0].ToString());
            return WakalaPercentage;
        }

        /// <summary>
        /// Returns 0 when no matching benefit row exists, so no commission is charged.
        /// </summary>
        public double GetCommissionPercentage(SaveDataModel record, OracleCommand command)
        {
            string SQL = $"select COMMISSION_PERCENTAGE from GHAS_DOC_BENEFIT_T WHERE ";
            SQL += CyveNo.PMDService.GetDocPK(record);
            SQL = SQL + " AND PLAN_CODE=:PLAN_CODE";
            SQL = SQL + " AND GH_BENEFIT_CODE=:GH_BENEFIT_CODE";

            DataTable dt = DB.ExecuteQuery(SQL, GetParameters(record, "PLAN_CODE", "GH_BENEFIT_CODE"), command);
            double CommissionPercentage = 0;
            if (dt.Rows.Count > 0)
            {
                CommissionPercentage = Convert.ToDouble(DB.ExecuteQuery(SQL, GetParameters(record, "PLAN_CODE", "GH_BENEFIT_CODE"), command).Rows[0][0].ToString());
            }
            return CommissionPercentage;
        }


        public double GetWakalaAmount(SaveDataModel record, OracleCommand command)
        {
            double WakalaPercentage = GetWakalaPercentage(record, command);
            double GrossContributionAmount = Convert.ToDouble(GetColumnValue(record, "BEN_CONTRIBUTION"));
            double WakalaAmount = (GrossContributionAmount * WakalaPercentage / 100);
            return WakalaAmount;
        }

        /// <summary>
        /// The commission applies to the gross passed in, which is the contribution plus the wakala
        /// amount, not to BEN_CONTRIBUTION alone.
        /// </summary>
        public double GetCommissionAmount(SaveDataModel record, double grossContribution, OracleCommand command)
        {
            double CommissionPercentage = GetCommissionPercentage(record, command);
            double CommissionAmount = (grossContribution * CommissionPercentage / 100);
            return CommissionAmount;
        }

    }
}
