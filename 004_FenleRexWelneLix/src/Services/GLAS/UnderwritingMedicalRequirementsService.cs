/*
 * Looks up underwriting requirements, first from a decision-code mapping and then from treaty
 * mappings banded by sum at risk and age. GetTreatyRequirements queries the base-plan treaty
 * tables, then repeats the query per rider against the benefit tables. It uses one shared list of
 * requirement codes so that each code appears at most once across plan and riders. Both methods
 * run their queries on the OracleCommand the caller passes in, and each returns an array that is
 * empty when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using System.Data;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using System.Text;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class UnderwritingMedicalRequirementsService
    {
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Maps every IL_DECISION_REQ_MAP_T row for the organisation and decision code to a
        /// requirement holding only Code and RequirementType. Duplicate codes are not removed here.
        /// </summary>
        public UnderwritingMedicalRequirementsDataModel[] GetDecisionRequirements(int OrgId, int DecisionCode, OracleCommand command)
        {
            List<UnderwritingMedicalRequirementsDataModel> resList = new List<UnderwritingMedicalRequirementsDataModel>();
            string sql = "select * from IL_DECISION_REQ_MAP_T where ORG_ID='" + OrgId.ToString() + "' and DECISION_CODE='" + DecisionCode.ToString() + "' ";
            DataTable dt = DB.ExecuteQuery(sql, command);
            foreach (DataRow dr in dt.Rows)
            {
                UnderwritingMedicalRequirementsDataModel res = new UnderwritingMedicalRequirementsDataModel();
                res.Code = dr["REQ_CODE"].ToString();
                res.RequirementType = dr["REQ_TYPE_CODE"].ToString();
                resList.Add(res);
            }
            return resList.ToArray();
        }

        /// <summary>
        /// Returns the requirements whose sum-insured band contains the total sum at risk and whose
        /// age band contains Age1. Base-plan rows come first, then rider rows, and the first
        /// occurrence of a code wins.
        /// </summary>
        public UnderwritingMedicalRequirementsDataModel[] GetTreatyRequirements(DocumentHeaderModelILAS model, string MEdicalBody, int TreatyDetailCode, OracleCommand command, bool FromIllustration = false)
        {
            List<UnderwritingMedicalRequirementsDataModel> resList = new List<UnderwritingMedicalRequirementsDataModel>();
            List<string> added = new List<string>();
            double TSARTOT = DocHeaderUtilityILAS.GetTotalTSAR(model, command);
            // For an illustration, the case's own modal cover is added to the total. For example,
            // a total of 400000 with SumCoveredModal 100000 is matched as 500000 against the
            // bands.
            if (FromIllustration)
                TSARTOT += model.SumCoveredModal;
            int age = model.Age1;
            StringBuilder sql = new StringBuilder(" select c.REQ_CODE, c.REQ_TYPE_CODE,a.SUM_INSURED_FROM, a.SUM_INSURED_TO,b.AGE_FROM,b.AGE_TO  ");
            sql.Append(" from GLAS_TREATY_REQ_MAP_T a, GLAS_TREATY_REQ_DTL_MAP_T b, GLAS_UNDWT_REQ_SETUP_T c");
            sql.Append(" where a.ORG_ID = b.ORG_ID ");
            sql.Append(" and b.ORG_ID = c.ORG_ID ");
            sql.Append(" and a.TREATY_CODE = b.TREATY_CODE ");
            sql.Append(" and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE ");
            sql.Append(" and a.HD_CODE = b.HD_CODE and b.UW_CODE = c.REQ_CODE ");
            // BETWEEN is inclusive, so a total exactly on SUM_INSURED_FROM or SUM_INSURED_TO
            // matches that band. The same holds for the age bounds.
            sql.Append(" and " + TSARTOT + " between  a.SUM_INSURED_FROM and  a.SUM_INSURED_TO  ");
            sql.Append(" and " + age + " between  b.AGE_FROM AND b.AGE_TO");
            sql.Append(" and a.TREATY_DETAIL_CODE =" + TreatyDetailCode);
            sql.Append(" and a.ORG_ID =" + model.OrgId);

            DataTable dt = DB.ExecuteQuery(sql.ToString(), command);
            foreach (DataRow dr in dt.Rows)
            {
                // A code already added, from an earlier row or from the base plan, is skipped. Its
                // band values therefore come from the first matching row.
                if (added.Contains(dr["REQ_CODE"].ToString()))
                {
                }
                else
                {
                    added.Add(dr["REQ_CODE"].ToString());
                    UnderwritingMedicalRequirementsDataModel res = new UnderwritingMedicalRequirementsDataModel();
                    res.Code = dr["REQ_CODE"].ToString();
                    res.RequirementType = dr["REQ_TYPE_CODE"].ToString();
                    // SumAssured records the case's modal cover, not the band total used in the
                    // match. Rider rows below record the same value.
                    res.SumAssured = model.SumCoveredModal;
                    res.Age = age;
                    // A null bound is left at the model's default instead of being converted.
                    if (!(dr["SUM_INSURED_FROM"] == DBNull.Value))
                        res.SumAssuredFrom = Convert.ToDouble(dr["SUM_INSURED_FROM"].ToString());
                    if (!(dr["SUM_INSURED_TO"] == DBNull.Value))
                        res.SumAssuredTo = Convert.ToDouble(dr["SUM_INSURED_TO"].ToString());
                    if (!(dr["AGE_FROM"] == DBNull.Value))
                        res.AgeFrom = Convert.ToInt32(dr["AGE_FROM"].ToString());
                    if (!(dr["AGE_TO"] == DBNull.Value))
                        res.AgeTo = Convert.ToInt32(dr["AGE_TO"].ToString());
                    resList.Add(res);
                }
            }

            //rider

            if (model.Riders != null)
            {
                foreach (IllustrationRiderDataModel rider in model.Riders)
                {
                    OracleParameter[] prm = new OracleParameter[] {
                                                             new OracleParameter("ORG_ID", model.OrgId),
                                                             new OracleParameter("APPLICATION_ID", model.ApplicationId),
                                                             new OracleParameter("BENEFIT_CODE", rider.RiderCode)
                                                             };
                    // Each rider is matched on its own sum at risk from GetRiderTSAR, which
                    // replaces the base total. The illustration addition is not applied to this
                    // figure.
                    TSARTOT = DocHeaderUtilityILAS.GetRiderTSAR(model, rider);
                    sql = new StringBuilder(" select c.REQ_CODE, c.REQ_TYPE_CODE,a.SUM_INSURED_FROM, a.SUM_INSURED_TO,b.AGE_FROM,b.AGE_TO  ");
                    sql.Append(" from GLAS_TREATY_BEN_REQ_MAP_T a, GLAS_TREATY_BEN_REQ_DTL_MAP_T b, GLAS_UNDWT_REQ_SETUP_T c");
                    sql.Append(" where a.ORG_ID = b.ORG_ID ");
                    sql.Append(" and b.ORG_ID = c.ORG_ID ");
                    sql.Append(" and a.TREATY_CODE = b.TREATY_CODE ");
                    sql.Append(" and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE ");
                    sql.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE ");
                    sql.Append(" and a.HD_CODE = b.HD_CODE and b.UW_CODE = c.REQ_CODE ");
                    sql.Append(" and " + TSARTOT + " between  a.SUM_INSURED_FROM and  a.SUM_INSURED_TO  ");
                    sql.Append(" and " + age + " between  b.AGE_FROM AND b.AGE_TO");
                    sql.Append(" and a.TREATY_DETAIL_CODE =" + TreatyDetailCode);
                    // The rider code is the one quoted, escaped value in this query. The other
                    // values are numbers written into the SQL text directly.
                    sql.Append(" and a.BENEFIT_CODE ='" + SqlText(rider.RiderCode) + "'");
                    sql.Append(" and a.ORG_ID =" + model.OrgId);

                    dt = DB.ExecuteQuery(sql.ToString(), command);
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (added.Contains(dr["REQ_CODE"].ToString()))
                        {
                        }
                        else
                        {
                            // Codes from riders share the same added list, so a code already
                            // required by the base plan or an earlier rider is not repeated.
                            added.Add(dr["REQ_CODE"].ToString());
                            UnderwritingMedicalRequirementsDataModel res = new UnderwritingMedicalRequirementsDataModel();
                            res.Code = dr["REQ_CODE"].ToString();
                            res.RequirementType = dr["REQ_TYPE_CODE"].ToString();
                            res.SumAssured = model.SumCoveredModal;
                            res.Age = age;
                            if (!(dr["SUM_INSURED_FROM"] == DBNull.Value))
                                res.SumAssuredFrom = Convert.ToDouble(dr["SUM_INSURED_FROM"].ToString());
                            if (!(dr["SUM_INSURED_TO"] == DBNull.Value))
                                res.SumAssuredTo = Convert.ToDouble(dr["SUM_INSURED_TO"].ToString());
                            if (!(dr["AGE_FROM"] == DBNull.Value))
                                res.AgeFrom = Convert.ToInt32(dr["AGE_FROM"].ToString());
                            if (!(dr["AGE_TO"] == DBNull.Value))
                                res.AgeTo = Convert.ToInt32(dr["AGE_TO"].ToString());
                            resList.Add(res);
                        }
                    }
                }
            }
            return resList.ToArray();
        }
    }
}
