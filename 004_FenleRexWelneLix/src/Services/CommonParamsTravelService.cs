using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Lookups of the travel plan and benefit setup screens.
    /// </summary>
    public class CommonParamsTravelService
    {
        /// <summary>
        /// The travel benefits set up for the organisation and branch.
        /// </summary>
        public DataTable GetBenefits(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId)
            };
            string query = "select * from TRAVEL_BENEFIT_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID order by TRAVEL_BENEFIT_ID";
            return DB.ExecuteQuery(query, _params);
        }

        /// <summary>
        /// The benefits mapped to one travel plan (TP_ID), with each benefit's description, in display order.
        /// </summary>
        public DataTable CustomPlanBenefitQuery(CommonParamsDataModel model, string PlanId)
        {
            OracleParameter[] _params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("TP_ID", PlanId),
                new OracleParameter("BRANCH_ID", model.BranchId)
            };
            string query = "select b.BENEFIT_DESC, pb.* from PLAN_BENEFIT_MAPPING_T pb"
                + " left join TRAVEL_BENEFIT_T b on (pb.ORG_ID = b.ORG_ID and pb.TRAVEL_BENEFIT_ID = b.TRAVEL_BENEFIT_ID and pb.BRANCH_ID = b.BRANCH_ID)"
                + " where pb.ORG_ID=:ORG_ID and pb.TP_ID=:TP_ID and pb.BRANCH_ID=:BRANCH_ID order by pb.DISPLAY_ORDER";
            return DB.ExecuteQuery(query, _params);
        }
    }
}
