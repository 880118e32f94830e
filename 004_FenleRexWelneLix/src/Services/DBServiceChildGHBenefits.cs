/*
 * Validates a document's insurance benefit rows before they are saved, updated or deleted, and
 * recomputes stored contribution amounts on update. Save checks that the plan and benefit code
 * pair is not already present and that the member limit fits within the peril limit. Update
 * repeats the limit check, then rewrites each matching row in GHAS_BENEFIT_CONTRIBUTION_T. Delete
 * is refused while family limit rows or insured-person links still reference the benefit. Most
 * queries join PMDService.GetDocPK's condition with escaped column values and run on the caller's
 * command.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using System.Data;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.Models.CyveNo;
using Newtonsoft.Json.Linq;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildGHBenefits : DBService
    {
        /// <summary>
        /// The duplicate check runs before the limit check, so a repeated benefit code is reported
        /// even when its limits would also fail.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckBenefitExist(record, command);
            ValidateMemberLimit(record, command);
        }

        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            // Both checks read the single count cell returned by the queries below. Family limit
            // rows are checked first, so their message wins when both kinds of dependents exist.
            DataTable familLimitDT = GetFamilyBenefitLimit(record, command);
            if (Convert.ToInt32(familLimitDT.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Please delete all related Benefit Family Limit.");
            }

            DataTable benefitDT = IsBenefitPresentInInsuredPerson(record, command);
            if (Convert.ToInt32(benefitDT.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("This benefit is being used by Insured Person. Please delete its relation from Insured Person first.");
            }
        }

        /// <summary>
        /// Update skips CheckBenefitExist. After the limit check passes, it recomputes this plan
        /// and benefit's contribution rows from the record's percentages.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateMemberLimit(record, command);
            string benefitLimit = GetColumnValue(record, "BENEFIT_LIMIT");
            UpdateContributionAmount(record, command);

        }

        /// <summary>
        /// Returns a one-row table whose single cell is the number of family limit rows for this
        /// document, plan and benefit code. The caller compares it with zero.
        /// </summary>
        public DataTable GetFamilyBenefitLimit(SaveDataModel record, OracleCommand command)
        {
            string sql = " select count(*) from GHAS_DOC_BENEFIT_FAM_LIMIT_T ";
            sql += " Where  ";
            sql += PMDService.GetDocPK(record);
            sql = sql + " AND PLAN_CODE= '" + EscapeSql(GetColumnValue(record, "PLAN_CODE")) + "'  ";
            sql = sql + " AND GH_BENEFIT_CODE= '" + EscapeSql(GetColumnValue(record, "GH_BENEFIT_CODE")) + "'  ";

            DataTable dt = DB.ExecuteQuery(sql, command);
            return dt;
        }

        /// <summary>
        /// Insured-person benefits keep the code in BENEFIT_CODE, so the record's GH_BENEFIT_CODE
        /// is matched against that column.
        /// </summary>
        public DataTable IsBenefitPresentInInsuredPerson(SaveDataModel record, OracleCommand command)
        {
            string sql = " select count(*) from GLAS_DOC_INSURED_BENEFIT_T ";
            sql += " Where  ";
            sql += PMDService.GetDocPK(record);
            sql = sql + " AND BENEFIT_CODE= '" + EscapeSql(GetColumnValue(record, "GH_BENEFIT_CODE")) + "'  ";

            DataTable dt = DB.ExecuteQuery(sql, command);
            return dt;
        }

        public void CheckBenefitExist(SaveDataModel record, OracleCommand command)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder(" select count(*) from GHAS_DOC_BENEFIT_T ");
            sql.Append(" Where  ");
            sql.Append(PMDService.GetDocPK(record));
            sql.Append(" AND GH_BENEFIT_CODE= '").Append(EscapeSql(GetColumnValue(record, "GH_BENEFIT_CODE"))).Append("'  ");
            sql.Append(" AND PLAN_CODE='").Append(EscapeSql(GetColumnValue(record, "PLAN_CODE"))).Append("'");

            DataTable dt = DB.ExecuteQuery(sql.ToString(), command);
            // count(*) yields a single row; any count above zero means the plan already has this
            // benefit code in the document.
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                    throw new CustomException("Benefit already exist");
            }
        }

        /// <summary>
        /// An empty PERIL_LIMIT skips the check; otherwise it must not exceed the plan limit. For
        /// example, a peril limit of 5000 against a plan limit of 4000 throws.
        /// </summary>
        public void ValidatePerilLimit(SaveDataModel record, OracleCommand command)
        {
            string perilLimit = GetColumnValue(record, "PERIL_LIMIT");
            double planLimit = GetPlanLimit(record, command);
            if (!String.IsNullOrEmpty(perilLimit))
            {
                if (perilLimit.ToDouble() > planLimit)
                {
                    throw new CustomException("Peril limit can not exceed Plan Limit.");
                }
            }
        }

        /// <summary>
        /// A missing plan row or a NULL limit both give 0, so with no plan limit any positive peril
        /// limit fails ValidatePerilLimit.
        /// </summary>
        public double GetPlanLimit(SaveDataModel record, OracleCommand command)
        {
            double planLimit = 0;
            string planCode = GetColumnValue(record, "PLAN_CODE");
            System.Text.StringBuilder sql = new System.Text.StringBuilder("select NVL(PLAN_LIMIT,0) PLAN_LIMIT from GHAS_DOC_PLANS_T where ").Append(PMDService.GetDocPK(record));
            sql.Append(" and PLAN_CODE='" + EscapeSql(planCode) + "' ");

            DataTable dt = DB.ExecuteQuery(sql.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    planLimit = dt.Rows[0][0].ToString().ToDouble();
            }

            return planLimit;
        }

        /// <summary>
        /// For example, with a peril limit of 10000, a member limit of 6000 and family limits
        /// summing to 3000, the total is 9000 and passes; family limits of 5000 give 11000 and
        /// throw. An empty PERIL_LIMIT disables both checks.
        /// </summary>
        public void ValidateMemberLimit(SaveDataModel record, OracleCommand command)
        {
            string perilLimit = GetColumnValue(record, "PERIL_LIMIT");
            double memberLimit = GetColumnValue(record, "BENEFIT_LIMIT").ToDouble();
            if (!String.IsNullOrEmpty(perilLimit))
            {
                if (memberLimit > perilLimit.ToDouble())
                {
                    throw new CustomException("Member Limit can not exceed Peril Limit.");
                }
                else
                {
                    double totalFamilyBenefitLimit = GetTotalFamilyBenefitLimit(record, command);
                    double sum = totalFamilyBenefitLimit + memberLimit;
                    if (sum > perilLimit.ToDouble())
                    {
                        throw new CustomException("Sum of Member Limit and Family Benefit Limit can not exceed Peril Limit.");
                    }
                }
            }
        }

        public double GetTotalFamilyBenefitLimit(SaveDataModel record, OracleCommand command)
        {
            double totalFamilyBenefitLimit = 0;
            // sum() over no rows returns one row holding NULL. The DBNull check turns that into 0,
            // so a benefit without family limits adds nothing.
            string sql = " select sum(FAM_BENEFIT_LIMIT) from GHAS_DOC_BENEFIT_FAM_LIMIT_T ";
            sql += " Where  ";
            sql += PMDService.GetDocPK(record);
            sql = sql + " AND PLAN_CODE= '" + EscapeSql(GetColumnValue(record, "PLAN_CODE")) + "'  ";
            sql = sql + " AND GH_BENEFIT_CODE= '" + EscapeSql(GetColumnValue(record, "GH_BENEFIT_CODE")) + "'  ";

            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                {
                    totalFamilyBenefitLimit = dt.Rows[0][0].ToString().ToDouble();
                }
            }
            return totalFamilyBenefitLimit;
        }

        public void UpdateContributionAmount(SaveDataModel record, OracleCommand command)
        {
            // The document key object supplies the document's where parameters. Plan and benefit
            // codes are added to them to select every contribution row of this benefit.
            DocumentHeaderModel docPK = GLAS.DocHeaderUtility.GetDocObjForDBService(record);

            docPK.PlanCode = GetColumnValue(record, "PLAN_CODE");
            docPK.BenefitCode = GetColumnValue(record, "GH_BENEFIT_CODE");

            List<OracleParameter> whereParamList = docPK.GetWhereParamsList;

            whereParamList.Add(new OracleParameter("PLAN_CODE", docPK.PlanCode));
            whereParamList.Add(new OracleParameter("GH_BENEFIT_CODE", docPK.BenefitCode));

            OracleParameter[] whereParams = whereParamList.ToArray();

            System.Text.StringBuilder sql = new System.Text.StringBuilder("SELECT * FROM GHAS_BENEFIT_CONTRIBUTION_T ")
                    .Append(DB.GetWhereFromParam(whereParams));

            DataTable dt = DordaTia.Utils.DB.ExecuteQuery(sql.ToString(), whereParams);

            if (dt.Rows.Count > 0)
            {
                double wakalaPercentage = Convert.ToDouble(GetColumnValue(record, "WAKALA_PERCENTAGE"));
                double commissionPercentage = Convert.ToDouble(GetColumnValue(record, "COMMISSION_PERCENTAGE"));

                string detailID;
                double gctCont, wakalaCont, commCont, grossCont;
                OracleParameter[] updateParams = new OracleParameter[] { };

                foreach (DataRow dr in dt.Rows)
                {
                    detailID = dr["DETAIL_CODE"].ToString();
                    gctCont = Convert.ToDouble(dr["BEN_CONTRIBUTION"].ToString());

                    // Each row's update is keyed by document, plan, benefit and that row's own
                    // DETAIL_CODE.
                    whereParamList = docPK.GetWhereParamsList;
                    whereParamList.Add(new OracleParameter("PLAN_CODE", docPK.PlanCode));
                    whereParamList.Add(new OracleParameter("GH_BENEFIT_CODE", docPK.BenefitCode));
                    whereParamList.Add(new OracleParameter("DETAIL_CODE", detailID));

                    // For example, a contribution of 1000 with 10% wakala and 5% commission gives
                    // wakala 100, gross 1100 and commission 55. Commission is taken on the gross,
                    // not the base.
                    wakalaCont = gctCont * wakalaPercentage / 100;
                    grossCont = wakalaCont + gctCont;
                    commCont = grossCont * commissionPercentage / 100;

                    updateParams = new OracleParameter[]
                    {
                        new OracleParameter("WAKALA_AMOUNT", wakalaCont),
                        new OracleParameter("COMMISSION_AMOUNT", commCont),
                        new OracleParameter("GROSS_CONTRIBUTION_AMOUNT", grossCont),
                    };

                    DB.UpdateRecord("GHAS_BENEFIT_CONTRIBUTION_T", updateParams, whereParamList.ToArray(), command);

                }
            }
        }

        /// <summary>
        /// Doubles single quotes so values stay inside the quoted literals of the concatenated
        /// queries; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
