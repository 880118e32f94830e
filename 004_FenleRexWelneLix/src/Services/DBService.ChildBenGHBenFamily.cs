/*
 * Guards inserts and updates of relation-wise family benefit limits. BeforeSave refuses a second
 * row for the same benefit, relation and plan. Both hooks then run ValidateFamilyBenefitLimit,
 * which adds up three amounts and compares the total with that benefit's PERIL_LIMIT: the other
 * family limits, the incoming limit, and the per-member BENEFIT_LIMIT from GHAS_DOC_BENEFIT_T.
 * Every query runs on the caller's OracleCommand and starts its WHERE clause with the document key
 * from CyveNo.PMDService.GetDocPK.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Globalization;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBenGHBenFamily : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Check if this Relation is not already mapped
            string q = " select count(*) from GHAS_DOC_BENEFIT_FAM_LIMIT_T ";
            q += " Where  ";
            q = q + CyveNo.PMDService.GetDocPK(record);
            q = q + " AND GH_BENEFIT_CODE= '" + SqlText(GetColumnValue(record, "GH_BENEFIT_CODE")) + "'  ";
            q = q + " AND RELATION_CODE= '" + SqlText(GetColumnValue(record, "RELATION_CODE")) + "'  ";
            q = q + " AND PLAN_CODE= '" + SqlText(GetColumnValue(record, "PLAN_CODE")) + "'  ";
            
            var count = DB.ExecuteQuery(q, command);
            // count(*) always yields one row, so Rows[0] exists. Any count above zero means this
            // benefit, relation and plan triple is already mapped for the document, and the limit
            // check is never reached.
            if (Convert.ToInt32(count.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Benefit Limit is already applied to this relation.");
            }

            ValidateFamilyBenefitLimit(record, command);

        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateFamilyBenefitLimit(record, command);
        }

        /// <summary>
        /// Throws when GHAS_DOC_BENEFIT_T holds a non-empty BENEFIT_LIMIT for this benefit and
        /// plan. If there is no row, or the limit is a database null (which ToString turns into an
        /// empty string), it returns quietly.
        /// </summary>
        public void IsPerMemberLimitExist(SaveDataModel record, OracleCommand command) 
        {
            string query = " select BENEFIT_LIMIT from GHAS_DOC_BENEFIT_T ";
            query += " Where  ";
            query = query + CyveNo.PMDService.GetDocPK(record);
            query = query + " AND GH_BENEFIT_CODE= '" + SqlText(GetColumnValue(record, "GH_BENEFIT_CODE")) + "'  ";
            query = query + " AND PLAN_CODE= '" + SqlText(GetColumnValue(record, "PLAN_CODE")) + "'  ";
            var memberLimit = DB.ExecuteQuery(query, command);
            if (memberLimit.Rows.Count > 0)
            {
                var benefitLimit = memberLimit.Rows[0][0]?.ToString();
                if (!string.IsNullOrEmpty(benefitLimit))
                {
                    throw new CustomException("Per Member Benefit Limit is already applied. Please delete it before processing relation wise benefit limit mapping.");

                }
            }

        }

        /// <summary>
        /// Sums the other family rows' limits, the incoming FAM_BENEFIT_LIMIT and the per-member
        /// limit. Example: other rows 300, incoming 200 and member limit 100 give 600. A peril
        /// limit of 500 throws, while 600 passes because only a strictly greater total fails.
        /// </summary>
        public void ValidateFamilyBenefitLimit(SaveDataModel record, OracleCommand command)
        {
            string planCode = GetColumnValue(record, "PLAN_CODE");
            string benefitCode = GetColumnValue(record, "GH_BENEFIT_CODE");
            string detailCode = GetColumnValue(record, "DETAIL_CODE");
            StringBuilder sb = new StringBuilder("select nvl(sum(fam_benefit_limit),0) from GHAS_DOC_BENEFIT_FAM_LIMIT_T where ").Append(CyveNo.PMDService.GetDocPK(record));
            // DETAIL_CODE <> keeps the edited row out of the sum, so on update its old limit is
            // not counted beside the new one.
            sb.Append(" and plan_code=" + SqlNumber(planCode) + " and  GH_BENEFIT_CODE=" + SqlNumber(benefitCode) + " AND DETAIL_CODE<>" + SqlNumber(detailCode));
            var benefitLimitChart = DB.ExecuteQuery(sb.ToString(), command);
            double sumOfExistingBenefitLimits = benefitLimitChart.Rows[0][0].ToString().ToDouble();
            double currentBenefitLimit = GetColumnValue(record, "FAM_BENEFIT_LIMIT").ToDouble();

            double perMemberLimit = GetMemberLimit(record, command);
            double totalLimit = sumOfExistingBenefitLimits + currentBenefitLimit + perMemberLimit;
            double perilLimit = GetPerilLimit(record,  command);
            if (totalLimit > perilLimit) {
                throw new CustomException($"Sum of all family benefit limit and member limit i-e {totalLimit} can not exceed Peril Limit {perilLimit}.");
            }
        }

        

        /// <summary>
        /// Returns 0 when there is no row or the value is a database null, so a benefit without a
        /// per-member limit adds nothing to the total.
        /// </summary>
        public double GetMemberLimit(SaveDataModel record, OracleCommand command)
        {
            double memberLimit = 0;
            string query = " select BENEFIT_LIMIT from GHAS_DOC_BENEFIT_T ";
            query += " Where  ";
            query = query + CyveNo.PMDService.GetDocPK(record);
            query = query + " AND GH_BENEFIT_CODE= '" + SqlText(GetColumnValue(record, "GH_BENEFIT_CODE")) + "'  ";
            query = query + " AND PLAN_CODE= '" + SqlText(GetColumnValue(record, "PLAN_CODE")) + "'  ";
            var benefitLimit = DB.ExecuteQuery(query, command);
            if (benefitLimit.Rows.Count > 0 && benefitLimit.Rows[0][0]!=DBNull.Value)
            {
                memberLimit = benefitLimit.Rows[0][0].ToString().ToDouble();
            }
            return memberLimit;
        }

        /// <summary>
        /// Same lookup as GetMemberLimit, but on PERIL_LIMIT and with the same fallback to 0. A
        /// missing peril limit therefore makes any positive total fail ValidateFamilyBenefitLimit.
        /// </summary>
        public double GetPerilLimit(SaveDataModel record, OracleCommand command)
        {
            double memberLimit = 0;
            string query = " select PERIL_LIMIT from GHAS_DOC_BENEFIT_T ";
            query += " Where  ";
            query = query + CyveNo.PMDService.GetDocPK(record);
            query = query + " AND GH_BENEFIT_CODE= '" + SqlText(GetColumnValue(record, "GH_BENEFIT_CODE")) + "'  ";
            query = query + " AND PLAN_CODE= '" + SqlText(GetColumnValue(record, "PLAN_CODE")) + "'  ";
            var benefitLimit = DB.ExecuteQuery(query, command);
            if (benefitLimit.Rows.Count > 0 && benefitLimit.Rows[0][0] != DBNull.Value)
            {
                memberLimit = benefitLimit.Rows[0][0].ToString().ToDouble();
            }
            return memberLimit;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal and maps null to an empty
        /// string; for example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Parses with the invariant culture and float style, then prints the decimal back
        /// invariantly, so "1e3" becomes 1000. Null, empty or non-numeric input throws
        /// CustomException.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (!decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                throw new CustomException("Invalid numeric value.");
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }

    }
}
