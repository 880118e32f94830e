/*
 * Reads benefit setup data for one organisation and application, passing all filter values as
 * Oracle bind parameters. One method returns every benefit setup row sorted by description. The
 * other returns the benefits mapped to one occupation code together with their descriptions,
 * rates, calculation basis and effective dates.
 */
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using System.Web.UI.WebControls;
using DevExpress.XtraPrinting.Native;
using FenleRex.BelvaVia;
using System.Text;
using System.Data.Common;
using System.Data.SqlClient;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class OccupationSetupService
    {
        public DataTable GetBenefitType(int ORG_ID, int APPLICATION_ID)
        {
            // The names match the placeholders in the SQL, and their order matches the order in
            // which the placeholders appear in it.
            OracleParameter[] parameterCollection = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("APPLICATION_ID", APPLICATION_ID),
            };
            StringBuilder strFromBuilder = new StringBuilder(" GLAS_BENEFIT_SETUP_T a ");
            // The result holds all columns of the setup table, with rows sorted by benefit
            // description.
            StringBuilder strWhereBuilder = new StringBuilder(" where a.ORG_ID=:ORG_ID AND a.APPLICATION_ID=:APPLICATION_ID  order by a.BENEFIT_DESC ");
            string strSelect = " * ";
            string sqlString = new StringBuilder("select ").Append(strSelect).Append(" from ").Append(strFromBuilder).Append(" ").Append(strWhereBuilder).ToString();
            return DB.ExecuteQuery(sqlString, parameterCollection);
        }
        public DataTable CustomQueryForBenefitSetup(int ORG_ID, int OCCUPATIONAL_GROUP_CODE, int APPLICATION_ID)
        {
            OracleParameter[] parameterCollection = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("OCCUPATION_CODE", OCCUPATIONAL_GROUP_CODE),
                new OracleParameter("APPLICATION_ID", APPLICATION_ID),
            };
            StringBuilder strFromBuilder = new StringBuilder("");
            StringBuilder strWhereBuilder = new StringBuilder("");
            StringBuilder strSelectBuilder = new StringBuilder("");
            
            strFromBuilder.Append(" IL_OC_BENEFIT_MAPPING_T a ");
            // The join is written as a left join, but the condition on b.APPLICATION_ID in the
            // where clause drops any mapping row that has no matching setup row.
            strFromBuilder.Append(" LEFT JOIN GLAS_BENEFIT_SETUP_T b ON a.ORG_ID = b.ORG_ID AND a.BENEFIT_CODE = b.BENEFIT_CODE AND a.APPLICATION_ID = b.APPLICATION_ID ");
            
            strWhereBuilder.Append(" where a.ORG_ID=:ORG_ID AND a.OCCUPATION_CODE=:OCCUPATION_CODE AND b.APPLICATION_ID =:APPLICATION_ID order by b.BENEFIT_DESC ");

            strSelectBuilder.Append(" a.OCCUPATION_CODE,a.UNDERWRITING_TYPE, b.benefit_desc,a.benefit_code,a.APPLICATION_ID,a.LOADING_RATE,a.SERIAL_NO, a.CALCULATION_BASIS ");
            // Effective dates are returned as dd/mm/yyyy text rather than as date values.
            strSelectBuilder.Append(", to_char(a.EFFECTIVE_START_DATE,'dd/mm/yyyy') EFFECTIVE_START_DATE  ");
            strSelectBuilder.Append(", to_char(a.EFFECTIVE_END_DATE,'dd/mm/yyyy') EFFECTIVE_END_DATE  ");
            string sqlString = new StringBuilder("select ").Append(strSelectBuilder).Append(" from ").Append(strFromBuilder).Append(" ").Append(strWhereBuilder).ToString();
            return DB.ExecuteQuery(sqlString, parameterCollection);
        }
    }
}
